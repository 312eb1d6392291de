/*
 * Keeps one player's progress in a planet tour event and writes it to or reads it from a binary
 * record. Progress covers per-map stage results, keys, reward box flags, segment and win/loss
 * totals. ResetEventSaveData sizes the stage and reward lists from the event info. GetMapNo picks
 * the current map from the goal count and segment, and IsEventChallenge and SetClearInfo use it to
 * index StageData. Serialize and Deserialize must keep the same field order, with each list
 * prefixed by its count.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlanetTourEventSaveData
{
	public enum FLAG_INDEX
	{
		FIRST = 0,
		KEYGET,
		KEYFALL,

		MAXNUM
	}

	public enum SegmentType
	{
		Beginner = 0,
		Expert
	}

	public PlanetTourEventSaveData(){
		ID = 0;
		EnterCount = 0;
		PlayableLevel = 0;
		StageData = new List<List<PlanetTourEventStageSaveData> >();
		GoalCount = 0;
		KeyNum = 0;
		BoxOpenList = new List<bool>();
		GetRewardList = new List<bool>();
		flagTable = new EnumFlagTable<PlanetTourEventSaveData.FLAG_INDEX>();
		Segment = 0;
		ChallengeNum = 0;
		TotalWin = 0;
		TotalLose = 0;
	}

	/// <summary>
	/// The map index is GoalCount, plus one in the Expert segment, capped at 2. For example,
	/// GoalCount 1 in Expert gives 2, and GoalCount 3 in Beginner gives 3, capped to 2.
	/// </summary>
	public int GetMapNo(){
		int MapNo = GoalCount;
		if( PlanetTourEventSaveData.SegmentType.Expert == (PlanetTourEventSaveData.SegmentType)Segment ){
			MapNo ++;
		}
		if( MapNo > 2 ){
			MapNo = 2;
		}
		return MapNo;
	}

	public void UpdatePlayData( short level ){
		PlayableLevel = level;
	}

	public void IncreaseGoalCount(){
		GoalCount ++;
	}

	public void AddKey(){
		KeyNum ++;
	}

	public void SubKey(){
		// The key count never goes below zero, so extra calls leave it at 0.
		KeyNum --;
		if( KeyNum < 0 ){
			KeyNum = 0;
		}
	}

	public void ResetKey(){
		KeyNum = 0;
	}

	public void SetBoxOpen( int index ){
		// The index must fall inside the list that ResetEventSaveData sized to the reward count;
		// otherwise List throws ArgumentOutOfRangeException.
		BoxOpenList[index] = true;
	}

	public void GetReward( int index ){
		GetRewardList[index] = true;
	}

	public void RetryReset(){
		// Only the Clear flag of cleared stages is reset; star and score stay, because
		// ResetClearData touches nothing else.
		for( int i=0; i<StageData.Count; i++ ){
			foreach( PlanetTourEventStageSaveData eventStageData in StageData[i] ){
				if( eventStageData.Clear ){
					eventStageData.ResetClearData();
				}
			}
		}
	}

	public void AddChallenge()
	{
		ChallengeNum++;
	}
	
	public void ResetChallenge()
	{
		ChallengeNum = 0;
	}
	
	// 報酬受取可能なイベント報酬の数
	public int GetRemainRewardNum()
	{
		int count = 0;
		// Counts the false entries, which are rewards not yet taken; an empty list gives 0.
		foreach(bool rewardData in GetRewardList)
		{
			if( ! rewardData )
				count ++;
		}
		return count;
	}
	
	// イベントチャレンジが可能かどうか
	// 可能：true
	// 不可能：false
	public bool IsEventChallenge()
	{
		if( GetRewardList == null ) return false;
		// With no reward left to take, the check ends at false before any stage is looked at.
		if( GetRemainRewardNum() <= 0 ) return false;

		
		int MapNo = GetMapNo();
		
		// 即終了チェック
		bool bIsClear = false;
		if(StageData != null)
		{
			// The result is true only when the first stage of the current map is cleared; a
			// missing map, null list or empty list gives false.
			if(StageData.Count > MapNo) {
				List<PlanetTourEventStageSaveData> LevelList = StageData[ MapNo ];
				if( LevelList != null ){
					if( LevelList.Count > 0 ){
						bIsClear = LevelList[0].Clear;
					}
				}
			}
			
		}
		
		return bIsClear;
	}
	
	public int ID { get; private set; }
	public int EnterCount { get; set; }

	public short PlayableLevel { get; set; }
	
	public List<List<PlanetTourEventStageSaveData> > StageData{ get; private set; }

	public int GoalCount { get; private set; }

	public short KeyNum { get; private set; }
	public List<bool> BoxOpenList { get; private set; }

	public List<bool> GetRewardList{ get; private set; }

	public EnumFlagTable<PlanetTourEventSaveData.FLAG_INDEX> flagTable { get; set; }
	

	public short Segment { get;set; }

	public int ChallengeNum { get;set; }

	public long TotalWin{ get; set; }	// 通算勝利数
	public long TotalLose{ get; set; }	// 通算敗北数

	// 通算勝率取得
	public float GetWinRate()
	{
		// With no games played, returns 0 instead of dividing by zero. For example, 3 wins and 1
		// loss give 3/4 × 100 = 75.
		if( TotalWin + TotalLose < 1 ) return 0;
		double per = (((double)TotalWin) / ((double)(TotalWin + TotalLose)));
		return Convert.ToSingle( per * 100 );
	}
	
	public void Serialize( JALTAROBinaryWriter data ){
		// This fixed number leads the record, and Deserialize reads it back as the version.
		data.WriteShort( 1560 );
		data.WriteInt( ID );
		data.WriteInt( EnterCount );
		data.WriteShort( PlayableLevel );

		// Each outer list and inner list is preceded by its count so the reader knows how many
		// entries follow.
		data.WriteInt( StageData.Count );
		foreach( List<PlanetTourEventStageSaveData> levelList in StageData ){
			data.WriteInt( levelList.Count );
			foreach( PlanetTourEventStageSaveData eveStageData in levelList ){
				data.WriteInt( eveStageData.Index );
				data.WriteInt( eveStageData.Stage );
				data.WriteBool( eveStageData.Clear );
				data.WriteInt( eveStageData.Star );
				data.WriteInt( eveStageData.Score );
			}
		}
		data.WriteInt( GoalCount );
		data.WriteShort( KeyNum );

		data.WriteInt( BoxOpenList.Count );
		foreach( bool openData in BoxOpenList ){
			data.WriteBool( openData );
		}

		data.WriteInt( GetRewardList.Count );
		foreach( bool getData in GetRewardList ){
			data.WriteBool( getData );
		}

		// The flag table writes in its own format, between the reward list and the segment.
		flagTable.Serialize(data);

		data.WriteShort( Segment );
		data.WriteInt( ChallengeNum );
		data.WriteLong( TotalWin );
		data.WriteLong( TotalLose );
	}
	
	public static PlanetTourEventSaveData Deserialize( JALTAROBinaryReader data, int reqVersion ){
		JALTAROLog.I( "PlanetTourEventSaveData Deserialize 0" );
		PlanetTourEventSaveData evetSaveData = new PlanetTourEventSaveData();

		// The version is only logged; the fields after it are read in the same order whatever its
		// value.
		short version = data.ReadShort();
		JALTAROLog.I( "PlanetTourEventSaveData Deserialize " + version );
		evetSaveData.ID = data.ReadInt();
		evetSaveData.EnterCount = data.ReadInt();
		evetSaveData.PlayableLevel = data.ReadShort();

		int outerLevel = data.ReadInt();
		// Every list is rebuilt from the stream, replacing the empty lists the constructor made.
		evetSaveData.StageData = new List<List<PlanetTourEventStageSaveData>>();
		for( int i=0; i<outerLevel; i++){
			int innerLevel = data.ReadInt();
			List<PlanetTourEventStageSaveData> levelList = new List<PlanetTourEventStageSaveData>();
			for( int j=0; j<innerLevel; j++ ){
				int index = data.ReadInt();
				int stage = data.ReadInt();
				bool clear = data.ReadBool();
				int star = data.ReadInt();
				int score = data.ReadInt();
				PlanetTourEventStageSaveData eventStageData = new PlanetTourEventStageSaveData( index, stage, clear, star, score );
				levelList.Add( eventStageData );
			}
			evetSaveData.StageData.Add(levelList);
		}
		evetSaveData.GoalCount = data.ReadInt();
		evetSaveData.KeyNum = data.ReadShort();

		int num = data.ReadInt();
		evetSaveData.BoxOpenList = new List<bool>();
		for( int i=0; i<num; i++ ){
			bool openData = data.ReadBool();
			evetSaveData.BoxOpenList.Add( openData );
		}
		num = data.ReadInt();
		evetSaveData.GetRewardList = new List<bool>();
		for( int i=0; i<num; i++ ){
			bool getData = data.ReadBool();
			evetSaveData.GetRewardList.Add( getData );
		}

		evetSaveData.flagTable = EnumFlagTable<PlanetTourEventSaveData.FLAG_INDEX>.Deserialize(data);

		evetSaveData.Segment = data.ReadShort();
		evetSaveData.ChallengeNum = data.ReadInt();
		evetSaveData.TotalWin = data.ReadLong();
		evetSaveData.TotalLose = data.ReadLong();
		return evetSaveData;
	}

	public void ResetEventSaveData( int id, PlanetTourEventInfo sei )
	{
		ID = id;
		EnterCount = 0;
		PlayableLevel = 0;
		StageData = new List<List<PlanetTourEventStageSaveData>>();
		for( int i=0; i<sei.LevelInfos.Count; i++ ){
			List<PlanetTourEventStageSaveData> infoList = new List<PlanetTourEventStageSaveData>();
			for( int j=0; j<sei.LevelInfos[i].Count; j++ ){
				// Index is the 1-based position and Stage comes from the event info; each stage
				// starts uncleared with zero star and score.
				PlanetTourEventStageSaveData data = new PlanetTourEventStageSaveData( j+1, sei.LevelInfos[i][j].StageNo, false, 0, 0 );
				infoList.Add( data );
			}
			StageData.Add( infoList );
		}
		GoalCount = 0;
		KeyNum = 0;
		BoxOpenList = new List<bool>();
		// The box list and reward list both get one entry per reward, so SetBoxOpen and GetReward
		// share index ranges.
		for( int i=0; i<sei.Rewards.Count; i++ ){
			BoxOpenList.Add( false );
		}
		GetRewardList = new List<bool>();
		for( int i=0; i<sei.Rewards.Count; i++ ){
			GetRewardList.Add( false );
		}
		flagTable = new EnumFlagTable<PlanetTourEventSaveData.FLAG_INDEX>();
		// Expert is chosen only when the player's max playable level is above LevelSegment; an
		// equal level gives Beginner.
		if( PlanetTourEventDialogInfo.LevelSegment < SingletonMonoBehaviour<GameMain>.Instance.mPlayer.PlayableMaxLevel ){
			Segment = (short)PlanetTourEventSaveData.SegmentType.Expert;
		}else{
			Segment = (short)PlanetTourEventSaveData.SegmentType.Beginner;
		}
		ChallengeNum = 0;
		TotalWin = 0;
		TotalLose = 0;
	}

	public bool SetClearInfo( int Star, int Score )
	{
		int MapNo = GetMapNo();
		int level = PlayableLevel;

		// PlayableLevel serves as the zero-based stage index in the current map's list, and an
		// out-of-range value throws. UpdateData can only raise the stored results.
		this.StageData[MapNo][level].UpdateData( true, Star, Score );
		TotalWin++;

		return true;
	}
}

public class PlanetTourEventStageSaveData
{
	public PlanetTourEventStageSaveData(){
		Index = 0;
		Stage = 0;
		Clear = false;
		Star = 0;
		Score = 0;;
	}

	public PlanetTourEventStageSaveData( int Index, int Stage, bool Clear, int Star, int Score ){
		this.Index = Index;
		this.Stage = Stage;
		this.Clear = Clear;
		this.Star = Star;
		this.Score = Score;
	}

	public int Index{ get; private set; }
	public int Stage{ get; private set; }
	public bool Clear{ get; private set; }
	public int Star{ get; private set; }
	public int Score{ get; private set; }

	public void SetData( int Index, int Stage, bool Clear, int Star, int Score ){
		this.Index = Index;
		this.Stage = Stage;
		// Clear stays true once set, and Star and Score only rise. For example, stored Star 2 with
		// incoming 1 keeps 2. Index and Stage are overwritten.
		if( !this.Clear ){
			this.Clear = Clear;
		}
		if( this.Star < Star ){
			this.Star = Star;
		}
		if( this.Score < Score ){
			this.Score = Score;
		}
	}

	public void UpdateData( bool Clear, int Star, int Score ){
		// This is the same merge as SetData, but Index and Stage are left unchanged.
		if( !this.Clear){
			this.Clear = Clear;
		}
		if( this.Star < Star ){
			this.Star = Star;
		}
		if( this.Score < Score ){
			this.Score = Score;
		}
	}

	public void ResetClearData( ){
		// This is the only way Clear goes back to false; star and score keep their best values.
		this.Clear = false;
	}
}
