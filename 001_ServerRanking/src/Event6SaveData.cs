/*
 * Stores one player's saved progress for a season event: per-room flags, per-room mission records
 * and per-room stage records, all keyed by room ID, plus tutorial flags and details of the last
 * play. Most queries take a SeasonEvent6DialogInfo that lists the event's rooms and missions;
 * ResetEventSaveData sizes empty records from it, and SyncInfo then attaches each mission record
 * to its room and mission info, which SetClearInfo and the unlock-effect queries read. A stage win
 * goes through SetClearInfo: it updates the stage record, raises mission progress values, and
 * MissionClearCheck moves finished missions to CLEAR. Mission and room unlocking count missions in
 * CLOSE, which this class never sets itself. Serialize and Deserialize write and read the same
 * fields in the same order, each record starting with a short header.
 */
using System.Collections.Generic;

public class Event6SaveData
{
	/// <summary>
	/// Number of leading missions per room that start open; a mission at index i at or above this
	/// unlocks once i - (3 - 1) missions of its room are CLOSE, so index 3 needs 1 and index 5
	/// needs 3.
	/// </summary>
	public const int MISSION_UNLOCK_THR	= 3;


	/// <summary>
	/// Event ID, taken from di.id in ResetEventSaveData; 0 until then.
	/// </summary>
	public int  ID{ get; private set; }
	public int  LastPlayStageNo		{ get; private set; }
	public int  VisitRoomID	{ get; set; }

	/// <summary>
	/// Set by SetWatchedAllClear so IsNeedAllMissionClearEffect reports the event-wide clear only
	/// once; ResetEventSaveData clears it.
	/// </summary>
	public bool WatchedAllClear		{ get; private set; }

	/// <summary>
	/// Flags per room ID; the room accessors index it directly, so a room ID missing from it throws
	/// KeyNotFoundException.
	/// </summary>
	public Dictionary<int,RoomSaveData>	mRoomSaveDatas		{ get; private set; }
	/// <summary>
	/// Mission records per room; a record's list position is its mission index, matching the room's
	/// mMissionIDs order, and event-wide loops reach it through orderID - 1.
	/// </summary>
	public Dictionary<int, List<MissionSaveData>>	mMissionSaveDatas		{ get; private set; }
	/// <summary>
	/// Stage records per room, one per entry of the room's mPuzzleStageIDs and in that order.
	/// </summary>
	public Dictionary<int,List<StageSaveData>>	mStageSaveDatas		{ get; private set; }

	/// <summary>
	/// Only reset, saved and loaded in this class.
	/// </summary>
	public int  mSumRewardGetCount			{ get; set; }

	/// <summary>
	/// CheckTutorialAllComplete tests every member except NONE, so a new member becomes part of the
	/// all-complete check.
	/// </summary>
	public enum TUTORIAL
	{
		NONE = 0,
		TUTO_ROOM = 1,			// ルーム説明
		TUTO_MISSION = 2,		// ミッションタップ
		TUTO_MISSION_HINT = 3,	// ミッション誘導
		TUTO_COMIC = 4,			// 漫画表示
		TUTO_PRE_BOOST = 5,	// プレブースター選択開始
		TUTO_PLAY_BOOST = 6,	// プレイブースターセット後
		TUTO_ROOM_OPEN = 7,	// ルームオープン演出
		TUTO_ROOT_OPEN = 8,	// ルート矢印おんぷ演出
		TUTO_MISSION_IN_PUZZLE = 9,	// 列/行クリアミッション存在する時、1度目のパズルプレイ終了
	}

	public EnumFlagTable<TUTORIAL> mTutorialFlag	{ get; set; }
	/// <summary>
	/// While true, IsTutorialCompleted reports every tutorial done unless the caller passes
	/// skipEnable false; the stored flags stay as they are.
	/// </summary>
	public bool IsSkipTutorial						{ get; set; }

	/// <summary>
	/// The skip flag wins over the stored flags only when skipEnable is true.
	/// </summary>
	public bool IsTutorialCompleted( TUTORIAL tutorial, bool skipEnable = true ) {
		if (skipEnable && IsSkipTutorial) {
			return true;
		}
		return mTutorialFlag.IsEnable(tutorial);
	}
	/// <summary>
	/// Sets the flag and returns whether every tutorial is now set, which StartPlayBoostTutorial
	/// uses to report the event tutorial as finished.
	/// </summary>
	public bool TutorialComplete( TUTORIAL tutorial ) {
		mTutorialFlag.Set(tutorial);
		return CheckTutorialAllComplete();
	}
	private bool CheckTutorialAllComplete() {
		foreach( TUTORIAL val in System.Enum.GetValues(typeof(TUTORIAL)) ) {
			if( val == TUTORIAL.NONE ) {
				continue;
			}
			if( ! mTutorialFlag.IsEnable(val) ) {
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Clears all flags and the skip flag so every tutorial runs again.
	/// </summary>
	public void TutorialReset() {
		mTutorialFlag = new EnumFlagTable<TUTORIAL>();
		IsSkipTutorial = false;
	}

	/// <summary>
	/// Ignores the skip flag, so the booster shows only after that tutorial has really been marked
	/// done.
	/// </summary>
	public bool IsDispPreLuckyBooster() {
		return IsTutorialCompleted(TUTORIAL.TUTO_PLAY_BOOST,false);
	}

	/// <summary>
	/// Returns true only when this call starts the play-booster tutorial: false if it is already
	/// marked (skip flag ignored) or if the play just won was the first stage cleared in the whole
	/// event. Otherwise it marks the tutorial and, if that completes them all, tells the player
	/// object.
	/// </summary>
	public bool StartPlayBoostTutorial( SeasonEvent6DialogInfo _di, Player player ) {
		if( IsTutorialCompleted(TUTORIAL.TUTO_PLAY_BOOST,false) ) {
			return false;
		}
		if( IsFirstClearPuzzle( _di ) ) {
			return false;
		}
		if( TutorialComplete(TUTORIAL.TUTO_PLAY_BOOST) ) {
			player.EventTutorialComplete( SeasonEventType.MISSIONMANSION );
		}
		return true;
	}

	/// <summary>
	/// Needs SetBeforeClearAllStageNum called before the play: with 0 cleared before and 1 after
	/// this is true; a lost first play gives 0 after and false.
	/// </summary>
	public bool IsFirstClearPuzzle( SeasonEvent6DialogInfo _di ) {
		return GetAllStageClearCount(_di) == 1	&&	BeforePlayClearAllStageNumInRoom == 0;
	}

	public PLAY_RESULT	LastPlayResult	{ get; private set; }
	public bool	LastPlayFlag	{ get; private set; }
	public int	LastPlayLevel	{ get; private set; }
	public int	LastPlayRoomID	{ get; private set; }
	public int	LastPlayStageIndex	{ get; private set; }


	public enum PLAY_RESULT
	{
		NONE = 0,
		WON,
		LOST,
	};
	/// <summary>
	/// Event-wide cleared stage count from GetAllStageClearCount, captured before a play and
	/// compared afterwards.
	/// </summary>
	int BeforePlayClearAllStageNumInRoom = 0;

	/// <summary>
	/// Call before the play starts so IsFirstClearPuzzle can compare counts afterwards.
	/// </summary>
	public void SetBeforeClearAllStageNum( SeasonEvent6DialogInfo _di ) {
		BeforePlayClearAllStageNumInRoom = GetAllStageClearCount(_di);
	}

	/// <summary>
	/// Resets only the result of the last play; the constructor, ResetEventSaveData and Deserialize
	/// all call it.
	/// </summary>
	private void InitWork() {
		LastPlayResult = PLAY_RESULT.NONE;
	}


	/// <summary>
	/// Uses LastPlayRoomID, so SetPlayInfo must have run for this room. Adds one to
	/// ClearUpPlayCount of each mission that is OPEN and not yet cleared; the loop bound comes from
	/// the room info, so the saved list must be at least that long.
	/// </summary>
	public void AddPlayMissionCount( SeasonEvent6DialogInfo _di ) {
		int roomid = LastPlayRoomID;
		List<MissionSaveData> arr = GetMissionSaveDatasFromRoomID( roomid );
		MissionMansionRoomInfo MMRI = _di.GetRoomInfo( roomid );
		int max = MMRI.mMissionIDs.Count;
		for( int i = 0; i < max; ++i ) {
			UnlockStatus status = GetMissionUnlockStatus( roomid, i );
			if( status != UnlockStatus.LOCK  &&
				status != UnlockStatus.NEED_OPEN_EFFECT &&
				! arr[i].IsClear ) {
				++arr[i].ClearUpPlayCount;
			}
		}
	}

	// データの情報と実際の情報をマージする
	public void SyncInfo(SeasonEvent6DialogInfo _di)
	{
		// Expects every room and mission in _di to have a saved record at the same position;
		// GetMissionSaveData logs and returns null otherwise, and the next call then throws. Run
		// after loading or resetting and before SetClearInfo.
		foreach(MissionMansionRoomInfo mmri in _di.mMissionMansionRoomInfo) {
			int midx = 0;
			foreach (int missionid in mmri.mMissionIDs) {
				MissionMansionMissionInfo mmmi = _di.GetMissionInfo(missionid);
				MissionSaveData details = GetMissionSaveData(mmri.id, midx);
				details.SyncMissionInfo(mmri, mmmi, mmri.id, midx );
				++midx;
			}
		}
	}


	/// <summary>
	/// TryGetValue leaves rarr null for an unknown room, so callers must handle null.
	/// </summary>
	public List<MissionSaveData> GetMissionSaveDatasFromRoomID( int _roomid ) {
		List<MissionSaveData> rarr = null;
		mMissionSaveDatas.TryGetValue(_roomid, out rarr);
		return rarr;
	}

	/// <summary>
	/// The loop only returns arr[_midx] when 0 &lt;= _midx &lt; Count; any other index, or an
	/// unknown room, logs an error and returns null.
	/// </summary>
	public MissionSaveData GetMissionSaveData( int _roomid, int _midx ) {
		List<MissionSaveData> arr = GetMissionSaveDatasFromRoomID( _roomid );
		if( arr != null ) {
			int max = arr.Count;
			for( int i = 0; i < max; ++i ) {
				if( _midx == i ) return arr[i];
			}
		}
		JALTAROLog.E("GetMissionSaveData error : Not Exist MissionSaveData: _roomid = " + _roomid + " , _midx = " + _midx );
		return null;
	}

	// ミッションのステータスを返す(lock,モヤ見せ待ち,OPEN)
	public UnlockStatus GetMissionUnlockStatus( int _roomid, int _midx ) {
		// 前3ミッションはクリアしてなくても見せ要素無しでオープンしている
		if( _midx < MISSION_UNLOCK_THR ) {
			// The first three missions are OPEN without reading any record, even for a room with
			// no saved list.
			return UnlockStatus.OPEN;
		}

		// Number of CLOSE missions this index needs, e.g. index 4 gives 4 - 2 = 2. A mission that
		// is CLEAR but not yet CLOSE does not count. Once reached, the mission stays
		// NEED_OPEN_EFFECT until SetWatchedUnlockMission sets its flag.
		int UnlockThr = _midx - (MISSION_UNLOCK_THR-1);

		// ルーム内で開放済みミッション数が、このmissionが開放されるミッション数と同じ?
		if( GetRoomClosedMissionNum( _roomid ) >= UnlockThr ) {
			// 見せ済み
			if( GetMissionSaveData( _roomid, _midx ).watchedOpenEffect ) {
				return UnlockStatus.OPEN;
			}
			// 見せ待ち
			else {
				return UnlockStatus.NEED_OPEN_EFFECT;
			}
		}
		// GetMissionUnlockStatus only yields OPEN, NEED_OPEN_EFFECT or LOCK.
		return UnlockStatus.LOCK;
	}

	/// <summary>
	/// One status per mission ID of the room, in the same order.
	/// </summary>
	public List<UnlockStatus> GetMissionUnlockStatusList( SeasonEvent6DialogInfo _di, int _roomid ) {
		List<UnlockStatus> uslist = new List<UnlockStatus>();
		MissionMansionRoomInfo MMRI = _di.GetRoomInfo( _roomid );
		int max = MMRI.mMissionIDs.Count;
		for( int i = 0; i < max; ++i ) {
			uslist.Add( GetMissionUnlockStatus( _roomid, i ) );
		}
		return uslist;
	}

	/// <summary>
	/// Falls back to NOTCLEAR when the record is missing, after logging.
	/// </summary>
	public MissionSaveData.STATUS GetMissionStatus( int _roomid, int _midx ) {
		MissionSaveData msd = GetMissionSaveData(_roomid,_midx);
		if( msd != null ) return msd.mStatus;
		JALTAROLog.E("GetMissionStatus error : Not Exist MissionSaveData: _roomid = " + _roomid + " , _midx = " + _midx );
		return MissionSaveData.STATUS.NOTCLEAR;
	}

	/// <summary>
	/// Counts CLEAR and CLOSE as cleared; false when the record is missing.
	/// </summary>
	public bool IsMissionClear( int _roomid, int _midx ) {
		MissionSaveData msd = GetMissionSaveData(_roomid,_midx);
		if( msd != null ) return msd.IsClear;
		JALTAROLog.E("IsMissionClear error : Not Exist MissionSaveData: _roomid = " + _roomid + " , _midx = " + _midx );
		return false;
	}

	/// <summary>
	/// True only in CLOSE; false when the record is missing.
	/// </summary>
	public bool IsMissionClosed( int _roomid, int _midx ) {
		MissionSaveData msd = GetMissionSaveData(_roomid,_midx);
		if( msd != null ) return msd.IsClosed;
		JALTAROLog.E("IsMissionClosed error : Not Exist MissionSaveData: _roomid = " + _roomid + " , _midx = " + _midx );
		return false;
	}

	public bool IsMissionNeedOpenEffect( int _roomid, int _midx ) {
		UnlockStatus status = GetMissionUnlockStatus(_roomid,_midx);
		return (status == UnlockStatus.NEED_OPEN_EFFECT);
	}

	/// <summary>
	/// Walks every mission in the event; true if any mission not yet cleared is of a kind that
	/// accepts boosters, whatever its unlock status.
	/// </summary>
	public bool IsExistBoosterValidRequest( SeasonEvent6DialogInfo _di ) {
		foreach( MissionMansionMissionInfo mmmi in _di.mMissionMansionMissionInfo ) {
			if( ! IsMissionClear( mmmi.roomid, mmmi.orderID - 1 ) ) {
				if( mmmi.IsBoosterValidKind() ) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Counts missions in CLEAR or CLOSE across the event.
	/// </summary>
	public int GetAllMissionClearCount( SeasonEvent6DialogInfo _di ) {
		int	clearcnt = 0;
		foreach( MissionMansionMissionInfo mmmi in _di.mMissionMansionMissionInfo ) {
			if( IsMissionClear( mmmi.roomid, mmmi.orderID - 1 ) ) {
				++clearcnt;
			}
		}
		return clearcnt;
	}

	/// <summary>
	/// Counts only CLOSE missions, despite the counter's name.
	/// </summary>
	public int GetAllMissionCloseCount( SeasonEvent6DialogInfo _di ) {
		int	clearcnt = 0;
		foreach( MissionMansionMissionInfo mmmi in _di.mMissionMansionMissionInfo ) {
			if( IsMissionClosed( mmmi.roomid, mmmi.orderID - 1 ) ) {
				++clearcnt;
			}
		}
		return clearcnt;
	}


	// タップしたら次のミッションのロックをガラスを破って開ける
	public void SetWatchedUnlockMission( int _roomid, int _midx ) {
		// Throws when the record is missing, since GetMissionSaveData then returns null.
		GetMissionSaveData( _roomid, _midx ).watchedOpenEffect = true;
	}

	// すべてのミッションが、mission->clear_checkが終わったらOpen演出解禁
	// Open演出後mission->closedでメダルクローズ

	public bool IsNeedAllMissionClearEffect( SeasonEvent6DialogInfo _di) {
		// True once when every mission in the event is CLEAR or CLOSE and SetWatchedAllClear has
		// not run; an event with no missions gives true.
		if( WatchedAllClear ) {
			return false;
		}
		foreach( MissionMansionMissionInfo mmmi in _di.mMissionMansionMissionInfo ) {
			if( ! IsMissionClear( mmmi.roomid, mmmi.orderID - 1 ) ) {
				return false;
			}
		}
		return true;
	}
	public void SetWatchedAllClear() {
		WatchedAllClear = true;
	}
	/// <summary>
	/// False for an unknown room; true for a room whose mission list is empty.
	/// </summary>
	public bool IsRoomAllClosed( int _roomid ) {
		List<MissionSaveData> arr = GetMissionSaveDatasFromRoomID( _roomid );
		if( arr != null ) {
			int max = arr.Count;
			for( int i = 0; i < max; ++i ) {
				if( ! arr[i].IsClosed ) {
					return false;
				}
			}
			return true;
		}
		return false;
	}
	public int GetRoomClosedMissionNum( int _roomid ) {
		int cnt = 0;
		List<MissionSaveData> arr = GetMissionSaveDatasFromRoomID( _roomid );
		if( arr != null ) {
			int max = arr.Count;
			for( int i = 0; i < max; ++i ) {
				if( arr[i].IsClosed ) {
					++cnt;
				}
			}
		}
		return cnt;
	}

	public int GetRoomClearMissionNum( int _roomid ) {
		int cnt = 0;
		List<MissionSaveData> arr = GetMissionSaveDatasFromRoomID( _roomid );
		if( arr != null ) {
			int max = arr.Count;
			for( int i = 0; i < max; ++i ) {
				if( arr[i].IsClear ) {
					++cnt;
				}
			}
		}
		return cnt;
	}

	/// <summary>
	/// Rooms unlock through key missions in other rooms, found by GetMissionIndexExistKey (-1 when
	/// none). The first CLOSE key mission decides: CLEAR if all of this room's missions are CLOSE,
	/// else OPEN once its open effect was watched, else NEED_OPEN_EFFECT.
	/// </summary>
	public UnlockStatus GetRoomUnlockStatus( SeasonEvent6DialogInfo _di, int _roomid ) {
		// 開放ミッションとの関連を調べて開放状態を作る
		bool IsRelationalMissionFound = false;
		foreach( MissionMansionRoomInfo mmri in _di.mMissionMansionRoomInfo ) {
			if( mmri.id != _roomid ) {	// 自分以外のルームで
				int midx = mmri.GetMissionIndexExistKey( _roomid );
				if( midx != -1 ) {		// 目的のキーとなるミッションが存在して
					IsRelationalMissionFound = true;
					if( IsMissionClosed( mmri.id, midx ) ) {	// 目的ミッションが開放済みなら
						if( IsRoomAllClosed( _roomid ) ) {		//	このルーム内ミッションがすべてClosedならクリア
							return UnlockStatus.CLEAR;
						}
						else if( mRoomSaveDatas[_roomid].watchedOpenEffect ){		// 見せ要素済みならオープン済み
							return UnlockStatus.OPEN;
						}
						else {									// 開放していいがまだ見せ要素に飛ばしていない
							return UnlockStatus.NEED_OPEN_EFFECT;
						}
					}
				}
			}
		}
		// Key missions exist but none is CLOSE yet, so the room stays locked.
		if( IsRelationalMissionFound ) {
			return UnlockStatus.LOCK;
		}
		// No other room holds a key for this one, so it counts as open from the start.
		if( IsRoomAllClosed( _roomid ) ) {
			return UnlockStatus.CLEAR;
		}
		return UnlockStatus.OPEN;
	}


	public List<StageSaveData> GetStageSaveDatasFromRoomID( int _roomid ) {
		List<StageSaveData> rarr = null;
		mStageSaveDatas.TryGetValue(_roomid, out rarr);
		return rarr;
	}

	/// <summary>
	/// Same bounds rule as GetMissionSaveData: logs and returns null for an unknown room or an
	/// index outside the list.
	/// </summary>
	public StageSaveData GetStageSaveData( int _roomid, int _sidx ) {
		List<StageSaveData> arr = GetStageSaveDatasFromRoomID( _roomid );
		if( arr != null ) {
			int max = arr.Count;
			for( int i = 0; i < max; ++i ) {
				if( _sidx == i ) return arr[i];
			}
		}
		JALTAROLog.E("GetStageSaveData error : Not Exist StageSaveData: _roomid = " + _roomid + " , _sidx = " + _sidx );
		return null;
	}

	/// <summary>
	/// Replaces a record only when the room exists and _sidx is below the list count; otherwise it
	/// logs and changes nothing.
	/// </summary>
	public void SetStageSaveData( StageSaveData _ssd, int _roomid, int _sidx ) {
		List<StageSaveData> arr = GetStageSaveDatasFromRoomID( _roomid );
		if( arr != null && arr.Count > _sidx ) {
			arr[_sidx] = _ssd;
			return;
		}
		JALTAROLog.E("SetStageSaveData error : Not Exist StageSaveData: _roomid = " + _roomid + " , _sidx = " + _sidx );
	}

	/// <summary>
	/// Expects the room to have a stage list.
	/// </summary>
	public int GetStageClearCount( int _roomid ) {
		List<StageSaveData> arr = GetStageSaveDatasFromRoomID(_roomid);
		int cnt = 0;
		foreach( StageSaveData ssd in arr ) {
			if( ssd.Clear ) {
				++cnt;
			}
		}
		return cnt;
	}

	/// <summary>
	/// Sums cleared stages over the rooms listed in _di.
	/// </summary>
	public int GetAllStageClearCount( SeasonEvent6DialogInfo _di ) {
		int	stagecnt = 0;
		foreach( MissionMansionRoomInfo mmri in _di.mMissionMansionRoomInfo ) {
			stagecnt += GetStageClearCount(mmri.id);
		}
		return stagecnt;
	}

	/// <summary>
	/// Adds stars of cleared stages only.
	/// </summary>
	public int GetStageStarCount( int _roomid ) {
		List<StageSaveData> arr = GetStageSaveDatasFromRoomID(_roomid);
		int cnt = 0;
		foreach( StageSaveData ssd in arr ) {
			if( ssd.Clear ) {
				cnt += ssd.Star;
			}
		}
		return cnt;
	}

	/// <summary>
	/// Returns 1-based stage numbers: with stages at index 0 and 2 uncleared the result is [1, 3].
	/// </summary>
	public List<int> GetStageIndeciesNotClear( int _roomid ) {
		List<StageSaveData> arr = GetStageSaveDatasFromRoomID(_roomid);
		List<int> rarr = new List<int>();
		int max = arr.Count;
		for( int i = 0; i < max; ++i ) {
			StageSaveData ssd = arr[i];
			if( ! ssd.Clear ) {
				rarr.Add(i+1);
			}
		}
		return rarr;
	}



	/// <summary>
	/// Returns false and changes nothing when the stage record is missing. Otherwise it updates the
	/// stage, then the room's mission values, then clear checks, and marks the last play as won.
	/// </summary>
	public bool SetClearInfo(SeasonEvent6DialogInfo _di, int _roomid, int _sidx, int Star, int Score, bool _booster=false) {
		StageSaveData	ssd = GetStageSaveData( _roomid, _sidx );

		if( ssd == null ) return false;
		// Marks the stage cleared before the ALL_STAGE_CLEAR recount below, so this stage is
		// included.
		ssd.UpdateData(Star, Score);
		// ステージの値を参照するミッションの分更新する
		List<MissionSaveData> arr = GetMissionSaveDatasFromRoomID( _roomid );
		if( arr != null ) {
			int max = arr.Count;
			for( int i = 0; i < max; ++i ) {
				UnlockStatus status = GetMissionUnlockStatus(_roomid,i);
				MissionSaveData msd = arr[i];
				// Reads the mission info attached by SyncInfo.
				MissionMansionMissionInfo.KIND type = (MissionMansionMissionInfo.KIND)msd.mMissionMansionMissionInfo.kind;
				switch( type ) {
				case MissionMansionMissionInfo.KIND.ALL_STAGE_CLEAR:
					List<StageSaveData>	ssdarr = GetStageSaveDatasFromRoomID(_roomid);
					int clearcnt = 0;
					foreach( StageSaveData ssd2 in ssdarr ) {
						if( ssd2.Clear ) {
							++clearcnt;
						}
					}
					// With 3 of 5 stages cleared, mValue0 becomes 3 here before any gain below is
					// added.
					msd.mValue0 = clearcnt;
					break;
				default:
					break;
				}
				// Only OPEN missions gain progress; locked ones and ones still awaiting their open
				// effect get nothing from this play.
				if(status == UnlockStatus.OPEN){
					msd.mValue0 += msd.mMissionMansionMissionInfo.GetPuzzleGainValue(_booster);
				}
			}
		}

		// Runs after the values are raised so the clear check sees this play's progress.
		MissionClearCheck( _di, _roomid );

		LastPlayResult = PLAY_RESULT.WON;
		return true;
	}

	/// <summary>
	/// Moves each OPEN, not yet cleared mission whose condition holds to CLEAR. It never sets
	/// CLOSE, so a mission cleared here does not unlock later missions in the same pass.
	/// </summary>
	private void MissionClearCheck( SeasonEvent6DialogInfo _di, int _roomid ) {
		List<MissionSaveData> arr = GetMissionSaveDatasFromRoomID( _roomid );
		MissionMansionRoomInfo MMRI = _di.GetRoomInfo( _roomid );
		int max = MMRI.mMissionIDs.Count;
		for( int i = 0; i < max; ++i ) {
			UnlockStatus status = GetMissionUnlockStatus( _roomid, i );
			if( status != UnlockStatus.LOCK  &&
				status != UnlockStatus.NEED_OPEN_EFFECT &&
				! arr[i].IsClear ) {
				MissionMansionMissionInfo MMMI = _di.GetMissionInfo( MMRI.mMissionIDs[i] );
				if( MMMI.CheckClear( arr[i], false, false ) ) {
					arr[i].mStatus = MissionSaveData.STATUS.CLEAR;
				}
			}
		}
	}


	/// <summary>
	/// Always returns true.
	/// </summary>
	public bool SetLoseInfo() {
		LastPlayResult = PLAY_RESULT.LOST;
		return true;
	}

	/// <summary>
	/// Records the play about to start; the result stays NONE until SetClearInfo or SetLoseInfo
	/// runs.
	/// </summary>
	public void SetPlayInfo(int RoomID, int Stage, int StageNo, int _stageIndex) {
		LastPlayFlag	= true;
		LastPlayLevel	= Stage;
		LastPlayRoomID	= RoomID;
		LastPlayStageNo = StageNo;
		LastPlayStageIndex = _stageIndex;
		LastPlayResult = PLAY_RESULT.NONE;
	}

	/// <summary>
	/// Clears the play flag and result; the room and stage of the cancelled play are kept.
	/// </summary>
	public void SetPlayCanselInfo()
	{
		LastPlayFlag = false;
		LastPlayResult = PLAY_RESULT.NONE;
	}

	/// <summary>
	/// True until SetWatchedTalkInRoom runs for the room; throws for a room missing from
	/// mRoomSaveDatas.
	/// </summary>
	public bool IsNeedTalkInRoom( int _roomid ) {
		if( mRoomSaveDatas[_roomid].watchedTalkInRoom ) {
			return false;
		}
		return true;
	}
	public void SetWatchedTalkInRoom( int _roomid ) {
		mRoomSaveDatas[_roomid].watchedTalkInRoom = true;
	}
	public bool IsWatchedTalkInRoom( int _roomid ) {
		return mRoomSaveDatas[_roomid].watchedTalkInRoom;
	}


	/// <summary>
	/// True when the room's completion talk has not been watched and every mission in the room is
	/// CLOSE; a room with an empty mission list gives true.
	/// </summary>
	public bool IsNeedTalkComplete( int _roomid ) {
		if( mRoomSaveDatas[_roomid].watchedTalkComplete ) {
			return false;
		}
		// 完了済みでないならクリア状況を確認しよう
		List<MissionSaveData> arr = GetMissionSaveDatasFromRoomID( _roomid );
		foreach( MissionSaveData msd in arr ) {
			if( ! msd.IsClosed ) {
				return false;
			}
		}
		return true;
	}
	public void SetWatchedTalkComplete( int _roomid ) {
		mRoomSaveDatas[_roomid].watchedTalkComplete = true;
	}
	public bool IsWatchedTalkComplete( int _roomid ) {
		return mRoomSaveDatas[_roomid].watchedTalkComplete;
	}
	/// <summary>
	/// Collects records in CLEAR from every room, in dictionary enumeration order.
	/// </summary>
	public List<MissionSaveData> GetNeedClosedMissionSaveDatas() {
		List<MissionSaveData> rmsd = new List<MissionSaveData>();
		foreach( KeyValuePair<int, List<MissionSaveData>> kvp in mMissionSaveDatas ) {
			foreach( MissionSaveData msd in kvp.Value ) {
				if( msd.IsNeedClosed ) {
					rmsd.Add(msd);
				}
			}
		}
		return rmsd;
	}

	/// <summary>
	/// Relies on mRoomID and mMissionIndex set by SyncInfo; unsynced records all report room 0.
	/// </summary>
	public List<MissionSaveData> GetNeedUnlockEffectMissionSaveDatas() {
		List<MissionSaveData> rmsd = new List<MissionSaveData>();
		foreach( KeyValuePair<int, List<MissionSaveData>> kvp in mMissionSaveDatas ) {
			foreach( MissionSaveData msd in kvp.Value ) {
				if( GetMissionUnlockStatus(msd.mRoomID,msd.mMissionIndex) == UnlockStatus.NEED_OPEN_EFFECT ) {
					rmsd.Add(msd);
				}
			}
		}
		return rmsd;
	}

	/// <summary>
	/// Null for an unknown room; otherwise a new list of records made by Clone.
	/// </summary>
	public List<MissionSaveData> CloneRoomMissionSaveDatas( int _roomid ) {
		List<MissionSaveData> arr = GetMissionSaveDatasFromRoomID( _roomid );
		if( arr == null ) {
			return null;
		}
		List<MissionSaveData>	rarr = new List<MissionSaveData>();
		foreach( MissionSaveData msd in arr ) {
			rarr.Add(msd.Clone());
		}
		return rarr;
	}


	public bool IsNeedOpenEffectRoom( SeasonEvent6DialogInfo _di, int _roomid ) {
		return GetRoomUnlockStatus( _di, _roomid ) == UnlockStatus.NEED_OPEN_EFFECT;
	}

	/// <summary>
	/// Each room's check scans all rooms again, so cost grows with the square of the room count.
	/// </summary>
	public List<int> GetNeedOpenEffectRooms( SeasonEvent6DialogInfo _di ) {
		List<int> arr = new List<int>();
		foreach( MissionMansionRoomInfo mmri in _di.mMissionMansionRoomInfo) {
			if( GetRoomUnlockStatus( _di, mmri.id ) == UnlockStatus.NEED_OPEN_EFFECT ) {
				arr.Add(mmri.id);
			}
		}
		return arr;
	}
	public void SetWatchedUnlockRoom( int _roomid ) {
		mRoomSaveDatas[_roomid].watchedOpenEffect = true;
	}
	public bool IsWatchedUnlockRoom( int _roomid ) {
		return mRoomSaveDatas[_roomid].watchedOpenEffect;
	}

	public bool IsWatchedUnlockAnyRoom() {
		foreach( KeyValuePair<int,RoomSaveData>kvp in mRoomSaveDatas) {
			if( kvp.Value.watchedOpenEffect ) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Starts with empty dictionaries, so room accessors throw until ResetEventSaveData or
	/// Deserialize fills them; LastPlayRoomID -1 means no play recorded.
	/// </summary>
	public Event6SaveData() {
		ID					= 0;
		LastPlayStageNo = 0;
		LastPlayRoomID = -1;
		LastPlayStageIndex = -1;
		VisitRoomID			= 0;
		WatchedAllClear					= false;
		mRoomSaveDatas		= new Dictionary<int, RoomSaveData>();
		mMissionSaveDatas	= new Dictionary<int, List<MissionSaveData>>();
		mStageSaveDatas		= new Dictionary<int, List<StageSaveData>>();

		mSumRewardGetCount = 0;
		mTutorialFlag = new EnumFlagTable<TUTORIAL>();
		IsSkipTutorial = false;

		InitWork();
	}

	/// <summary>
	/// Rebuilds empty room, mission and stage records sized from di and clears tutorial state; the
	/// last-play fields are kept. Call SyncInfo afterwards so the new mission records get their
	/// info.
	/// </summary>
	public void ResetEventSaveData(SeasonEvent6DialogInfo di) {
		ID					= di.id;
		LastPlayStageNo		= 0;
		VisitRoomID			= 0;
		WatchedAllClear		= false;
		mSumRewardGetCount	= 0;

		mRoomSaveDatas		= new Dictionary<int, RoomSaveData>();
		foreach( MissionMansionRoomInfo mmri in di.mMissionMansionRoomInfo) {
			RoomSaveData	rsd = new RoomSaveData();

			mRoomSaveDatas[mmri.id] = rsd;
		}

		mMissionSaveDatas	= new Dictionary<int, List<MissionSaveData>>();
		foreach( MissionMansionRoomInfo mmri in di.mMissionMansionRoomInfo) {
			List<MissionSaveData>	arr = new List<MissionSaveData>();
			int max = mmri.mMissionIDs.Count;
			for( int i = 0; i < max; ++i ) {
				MissionSaveData	msd = new MissionSaveData();
				arr.Add(msd);
			}
			mMissionSaveDatas[mmri.id] = arr;

			List<StageSaveData>	ssd = new List<StageSaveData>();
			max = mmri.mPuzzleStageIDs.Count;
			for( int i = 0; i < max; ++i ) {
				StageSaveData	s = new StageSaveData();
				ssd.Add(s);
			}
			mStageSaveDatas[mmri.id] = ssd;
		}

		mTutorialFlag = new EnumFlagTable<TUTORIAL>();
		IsSkipTutorial = false;

		InitWork();
	}

	/// <summary>
	/// Serialize the specified data.
	/// </summary>
	/// <param name="data">Data.</param>
	public void Serialize(JALTAROBinaryWriter data)
	{
		// Header read back as version by Deserialize, which reads IsSkipTutorial only when it is
		// at least 1560; 0x618 equals 1560, so output from this method always includes that flag.
		data.WriteShort(0x618);

		data.WriteInt(ID);

		data.WriteInt(LastPlayStageNo);
		data.WriteInt(VisitRoomID);

		data.WriteBool(WatchedAllClear);

		// Each dictionary is written as count, then key and payload per entry; Deserialize must
		// read in this exact order.
		data.WriteInt(mRoomSaveDatas.Count);
		foreach( KeyValuePair<int,RoomSaveData> kvp in mRoomSaveDatas) {
			data.WriteInt(kvp.Key);
			kvp.Value.Serialize(data);
		}

		data.WriteInt(mMissionSaveDatas.Count);
		foreach( KeyValuePair<int,List<MissionSaveData>> kvp in mMissionSaveDatas) {
			data.WriteInt(kvp.Key);
			data.WriteInt(kvp.Value.Count);
			foreach(MissionSaveData val in kvp.Value) {
				val.Serialize(data);
			}
		}

		data.WriteInt(mStageSaveDatas.Count);
		foreach( KeyValuePair<int,List<StageSaveData>> kvp in mStageSaveDatas) {
			data.WriteInt(kvp.Key);
			data.WriteInt(kvp.Value.Count);
			foreach(StageSaveData val in kvp.Value) {
				val.Serialize(data);
			}
		}

		data.WriteInt(mSumRewardGetCount);

		mTutorialFlag.Serialize(data);
		data.WriteBool(IsSkipTutorial);
	}

	/// <summary>
	/// Reads fields in the order Serialize writes them; a repeated key in the stream keeps only its
	/// last payload.
	/// </summary>
	public static Event6SaveData Deserialize(JALTAROBinaryReader data, int reqVersion)
	{
		JALTAROLog.I("Event6SaveData Deserialize 0");
		Event6SaveData	result = new Event6SaveData();

		short version = data.ReadShort();

		result.ID					= data.ReadInt();

		result.LastPlayStageNo		= data.ReadInt();
		result.VisitRoomID			= data.ReadInt();

		result.WatchedAllClear				= data.ReadBool();

		result.mRoomSaveDatas		= new Dictionary<int, RoomSaveData>();
		int count = data.ReadInt();
		for( int i = 0; i < count; ++i ) {
			int key = data.ReadInt();
			result.mRoomSaveDatas[key] = RoomSaveData.Deserialize(data, reqVersion);
		}
		result.mMissionSaveDatas	= new Dictionary<int, List<MissionSaveData>>();
		count = data.ReadInt();
		for( int i = 0; i < count; ++i ) {
			int key = data.ReadInt();
			int mcount = data.ReadInt();
			var rarr = new List<MissionSaveData>();
			for( int j = 0; j < mcount; ++j ) {
				rarr.Add(MissionSaveData.Deserialize(data, reqVersion));
			}
			result.mMissionSaveDatas[key] = rarr;
		}

		result.mStageSaveDatas		= new Dictionary<int, List<StageSaveData>>();
		count = data.ReadInt();
		for( int i = 0; i < count; ++i ) {
			int key = data.ReadInt();
			int scount = data.ReadInt();
			var rarr = new List<StageSaveData>();
			for( int j = 0; j < scount; ++j ) {
				rarr.Add(StageSaveData.Deserialize(data, reqVersion));
			}
			result.mStageSaveDatas[key] = rarr;
		}

		result.mSumRewardGetCount = data.ReadInt();

		result.mTutorialFlag = EnumFlagTable<TUTORIAL>.Deserialize(data);

		// Older headers carry no skip flag, so nothing is read for it.
		if (version >= 1560) {
			result.IsSkipTutorial = data.ReadBool();
		}
		else {	// 旧バージョンから来たときは0で初期化
			result.IsSkipTutorial = false;
		}

		// The last play result is not saved, so it is reset on load.
		result.InitWork();
		return result;
	}

	/// <summary>
	/// Per-room display flags; the room's clear state comes from its mission records.
	/// </summary>
	public class RoomSaveData {
		public bool	watchedTalkInRoom;
		public bool	watchedTalkComplete;

		// ルーム解放演出
		public bool watchedOpenEffect;
		public RoomSaveData(){
		}

		public void Serialize(JALTAROBinaryWriter data)
		{
			data.WriteShort(0x618);

			data.WriteBool(watchedTalkInRoom);
			data.WriteBool(watchedTalkComplete);
			data.WriteBool(watchedOpenEffect);
			// Roomのclear情報はMissionSaveDataで持つ
		}

		public static RoomSaveData Deserialize(JALTAROBinaryReader data, int reqVersion)
		{
			RoomSaveData	result = new RoomSaveData();

			// The header is read and discarded.
			data.ReadShort();

			result.watchedTalkInRoom					= data.ReadBool();
			result.watchedTalkComplete					= data.ReadBool();
			result.watchedOpenEffect					= data.ReadBool();
			return result;
		}
	}

	/// <summary>
	/// A mission moves from NOTCLEAR to CLEAR in MissionClearCheck, and to CLOSE through the public
	/// mStatus field.
	/// </summary>
	public class MissionSaveData {
		public enum STATUS {
			NOTCLEAR,	// クリアしてない
			CLEAR,		// クリアし演出済みでない
			CLOSE,		// クリアし演出済み
		}

		public MissionSaveData(){
		}

		public int	ClearUpPlayCount { get; set; }		// 達成ループ数;

		// ミッションのクリア条件を満たしたときに更新すればクリア演出できる
		public STATUS		mStatus;
		/// <summary>
		/// Progress value tested by CheckClear; SetClearInfo raises or recounts it and
		/// ProgressUpdate overwrites it.
		/// </summary>
		public int 			mValue0;
		// スライドインが終わったときにtrueに更新して演出の必要がないようにする
		public bool			watchedOpenEffect;

		public void Serialize(JALTAROBinaryWriter data)
		{
			data.WriteShort(0x618);

			data.WriteByte((byte)mStatus);
			data.WriteInt( mValue0 );
			data.WriteInt( ClearUpPlayCount );
			data.WriteBool(watchedOpenEffect);
		}

		public static MissionSaveData Deserialize(JALTAROBinaryReader data, int reqVersion)
		{
			MissionSaveData	result = new MissionSaveData();

			// The header is read and discarded.
			data.ReadShort();

			// Stored as one byte, matching Serialize.
			result.mStatus						= (STATUS)data.ReadByte();
			result.mValue0							= data.ReadInt();
			result.ClearUpPlayCount					= data.ReadInt();
			result.watchedOpenEffect				= data.ReadBool();
			return result;
		}

		/// <summary>
		/// Copies status, progress, play count, position and info references into a new record.
		/// </summary>
		public MissionSaveData Clone() {
			return new MissionSaveData(){
				mStatus						= this.mStatus,
				mValue0							= this.mValue0,
				ClearUpPlayCount					= this.ClearUpPlayCount,
				mRoomID						= this.mRoomID,
				mMissionIndex				= this.mMissionIndex,

				mMissionMansionRoomInfo		= this.mMissionMansionRoomInfo,
				mMissionMansionMissionInfo	= this.mMissionMansionMissionInfo,
			};
		}
		public void ProgressUpdate( int _value ) {
			mValue0 = _value;
		}
		/// <summary>
		/// Position and info below are not saved; SyncInfo fills them after each load or reset.
		/// </summary>
		public int					mRoomID;
		public int					mMissionIndex;

		public MissionMansionRoomInfo mMissionMansionRoomInfo;
		public MissionMansionMissionInfo mMissionMansionMissionInfo;
		public void SyncMissionInfo(MissionMansionRoomInfo _mmri, MissionMansionMissionInfo _mmmi, int _roomid, int _midx){
			mRoomID = _roomid;
			mMissionIndex = _midx;
			mMissionMansionRoomInfo = _mmri;
			mMissionMansionMissionInfo = _mmmi;
		}

		public bool IsClear{		// クリア済み
			get{ return (mStatus == STATUS.CLEAR || mStatus == STATUS.CLOSE);		}
		}
		public bool IsNeedClosed {	// クリアしたが表示していない
			get{ return (mStatus == STATUS.CLEAR);		}
		}
		public bool IsClosed {	// クリア後の表示を行い次のミッションを表示する際にこのフラグをtrueにする
			get{ return (mStatus == STATUS.CLOSE);		}
		}

	}

	/// <summary>
	/// Saved result of one puzzle stage.
	/// </summary>
	public class StageSaveData {
		public StageSaveData() {
			Stage = 0;
			Clear = false;
			Star  = 0;
			Score = 0;
		}
		public StageSaveData(int Stage, bool Clear, int Star, int Score){
			this.Stage = Stage;
			this.Clear = Clear;
			this.Star  = Star;
			this.Score = Score;
		}
		/// <summary>
		/// Set only by the four-argument constructor used in Deserialize; the default constructor
		/// leaves 0.
		/// </summary>
		public int Stage { get; private set; }
		public bool Clear { get; private set; }
		public int Star { get; private set; }
		public int Score { get; private set; }

		/// <summary>
		/// Marks the stage cleared and keeps the best of each value separately: stored 2 stars and
		/// 5000 with a new 1 star and 7000 gives 2 stars and 7000.
		/// </summary>
		public void UpdateData(int Star, int Score){
			Clear = true;
			if(this.Star < Star){
				this.Star = Star;
			}
			if(this.Score < Score){
				this.Score = Score;
			}
		}

		public void Serialize(JALTAROBinaryWriter data)
		{
			data.WriteShort(0x618);

			data.WriteInt(this.Stage);
			data.WriteBool(Clear);
			data.WriteInt(Star);
			data.WriteInt(Score);
		}

		public static StageSaveData Deserialize(JALTAROBinaryReader data, int reqVersion)
		{
			// The header is read and discarded.
			data.ReadShort();

			var Stage = data.ReadInt();
			var Clear = data.ReadBool();
			var Star  = data.ReadInt();
			var Score = data.ReadInt();
			StageSaveData result = new StageSaveData(Stage, Clear, Star, Score);
			return result;
		}
	}

	/// <summary>
	/// Missions use LOCK, NEED_OPEN_EFFECT and OPEN; rooms may also be CLEAR. CLOSED has the same
	/// value as LOCK, so comparing with either matches both.
	/// </summary>
	public enum UnlockStatus{
		LOCK = 0,				// 解除条件前
		NEED_OPEN_EFFECT,		// 解除条件後で強制ロック演出前
		OPEN,					// 解除済み
		CLEAR,					// ルーム解放済み
		CLOSED = LOCK
	}
}
