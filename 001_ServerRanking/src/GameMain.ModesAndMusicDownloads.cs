/*
 * Holds GameMain's shared helpers: mode checks, pre-booster and present-box bookkeeping, cleanup
 * of leftover cache files, and the music/companion download lists and purchase recording. Mode
 * properties read the current event or trial info only after the matching mode flag is set. The
 * download list lives as JSON in a local data file; it is rebuilt from a bundled resource when
 * missing or too old. A server copy is fetched by a coroutine and parsed into
 * serverMusicDownloadInfo. SetPurchase reports a finished purchase, updates spending segments, and
 * bumps the purchase counter that MakeDeveloperPayload and the journal sequence both build on.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;


public partial class GameMain : SingletonMonoBehaviour<GameMain> , NetworkInterface
{
	#region 情報画面周り
	/// <summary>
	/// 
	/// </summary>
	public bool mTrialMountainMode
	{
		get
		{
			// Every trial-type check here and below opens mTrialEventInfo only after
			// mTrialEventMode is true, so outside a trial event the result is false and the info
			// is not read.
			if (mTrialEventMode == false)
			{
				return false;
			}
			return (mTrialEventInfo.eventBaseInfo.TrialType == TrialEventType.MOUNTAIN);
		}
	}

	/// <summary>
	/// 
	/// </summary>
	public bool mMultiPlayMode
	{
		get
		{
			if (mTrialEventMode == false)
			{
				return false;
			}
			return (mTrialEventInfo.eventBaseInfo.TrialType == TrialEventType.WOODSTOCKRACE);
		}
	}

	/// <summary>
	/// 
	/// </summary>
	public bool mDungeonEventMode
	{
		get
		{
			// Season-event checks guard on mEventMode, not on the trial flag, so a running trial
			// event alone gives false here.
			if (mEventMode == false)
			{
				return false;
			}
			return (mEventInfo.eventBaseInfo.EventType == SeasonEventType.DUNGEON);
		}
	}

	/// <summary>
	/// ミッションマンション：攻略イベントモード取得
	/// </summary>
	public bool mMissionMansionEventMode
	{
		get
		{
			if(mEventMode == false)
			{
				return false;
			}
			return (mEventInfo.eventBaseInfo.EventType == SeasonEventType.MISSIONMANSION);
		}
	}

	/// <summary>
	/// ラリー：イベントモード取得
	/// </summary>
	public bool mRallyEventMode
	{
		get
		{
			if(mEventMode == false)
			{
				return false;
			}
			return (mEventInfo.eventBaseInfo.EventType == SeasonEventType.RALLY);
		}
	}

	/// <summary>
	/// たからさがし：イベントモード取得
	/// </summary>
	public bool mTresureEventMode
	{
		get
		{
			if(mEventMode == false)
			{
				return false;
			}
			return (mEventInfo.eventBaseInfo.EventType == SeasonEventType.TREASURE) ;
		}
	}

	/// <summary>
	/// たからさがし：エキストラステージ：チュートリアルモードかどうか
	/// </summary>
	public bool mExtraStageTutorialMode
	{
		get
		{
			// All three conditions must hold: a treasure event, the save data in an extra stage,
			// and the tutorial flag still on; any one false gives false.
			if (!mTresureEventMode)		
			{
				return false;
			}

			if (!Event3SaveData.IsExtraStage())
			{
				return false;
			}



			return mIsExtraStageTutorial;
		}
	}

	/// <summary>
	/// たからさがし：：エキストラステージ：通常ステージで誘導中、その場合にOFFにする
	/// </summary>
	public bool mIsExtraStageTutorial
	{
		// The getter is private, so other classes can only switch the tutorial flag; reading it
		// from outside goes through mExtraStageTutorialMode with its extra checks.
		private get;set;
	}

	/// <summary>
	/// チャレンジフォー：SPステージモード取得
	/// </summary>
	public bool mSpecialStageEventMode
	{
		get
		{
			if(mTrialEventMode == false)
			{
				return false;
			}
			return (mTrialEventInfo.eventBaseInfo.TrialType == TrialEventType.SPECIALSTAGE) ;
		}
	}

	/// <summary>
	/// チャレンジフォー：惑星を巡る旅モード取得
	/// </summary>
	public bool mPlanetTourEventMode
	{
		get
		{
			if(mTrialEventMode == false)
			{
				return false;
			}
			return (mTrialEventInfo.eventBaseInfo.TrialType == TrialEventType.PLANETTOUR) ;
		}
	}


	/// <summary>
	/// 通常モードを取得
	/// </summary>
	/// <value><c>true</c> if m nomal mode; otherwise, <c>false</c>.</value>
	public bool mNomalMode
	{
		get
		{
			// True only when neither a season event nor a trial event is active; either flag alone
			// makes this false.
			return !mEventMode && !mTrialEventMode;
		}
	}

	/// <summary>
	/// プリブースター使用情報取得
	/// </summary>
	public bool IsUseBooster( int index )
	{
		// There are three paid slots, 0 to 2; any other index reads as not used.
		switch( index )
		{
			case 0:		return mUseBooster0;
			case 1:		return mUseBooster1;
			case 2:		return mUseBooster2;
		}
		return false;
	}

	/// <summary>
	/// プリブースター使用フラグセット
	/// </summary>
	public void SetUseBooster( int index, bool use )
	{
		// An index outside 0 to 2 is ignored and changes no flag.
		switch( index )
		{
			case 0:	mUseBooster0 = use;		break;
			case 1:	mUseBooster1 = use;		break;
			case 2:	mUseBooster2 = use;		break;
		}
	}

	/// <summary>
	/// プリブースター無料使用情報取得
	/// </summary>
	public bool IsUseFreeBooster( int index )
	{
		// This is the free counterpart of IsUseBooster, with the same three slots and the same
		// false for other indexes.
		switch( index )
		{
			case 0:		return mFreeBooster0;
			case 1:		return mFreeBooster1;
			case 2:		return mFreeBooster2;
		}
		return false;
	}

	/// <summary>
	/// プリブースター無料使用フラグセット
	/// </summary>
	public void SetUseFreeBooster( int index, bool use )
	{
		switch( index )
		{
			case 0:	mFreeBooster0 = use;		break;
			case 1:	mFreeBooster1 = use;		break;
			case 2:	mFreeBooster2 = use;		break;
		}
	}

	/// <summary>
	/// プリブースター使用フラグ
	/// </summary>
	public bool IsUsePreBooster()
	{
		// Returns true as soon as any slot has either its paid or its free flag set; for example,
		// only mFreeBooster2 on still gives true.
		for ( int i=0; i<3; i++ )
		{
			if ( IsUseBooster(i) == true )
			{
				return true;
			}
			if ( IsUseFreeBooster(i) == true )
			{
				return true;
			}
		}
		return false;
	}

	///各進行状況をセットする

	/// <summary>
	/// ゴールド更新
	/// </summary>
	public void SetBeforeGainMedal()
	{
		// Takes the player's current medal count as the starting point that AddBeforeGainMedal
		// then adjusts.
		mBeforeGainMedal =  mPlayer.Medal;
	}

	/// <summary>
	/// ゴールド+--
	/// </summary>
	/// <param name="gain">Gain.</param>
	public void AddBeforeGainMedal(int gain)
	{
		mBeforeGainMedal += gain ;
		// The clamp works only upward: with limit L, a count of L-5 plus a gain of 10 ends at L. A
		// negative gain lowers the count with no floor.
		if (mBeforeGainMedal > Constants.HAVE_LIMIT_MEDAL)
		{
			mBeforeGainMedal = Constants.HAVE_LIMIT_MEDAL;
		}
	}

	///ギフトボックスの管理
	/// <summary>
	/// 1試合後の取得ギフト状況のクリア
	/// </summary>
	public void ClearPresentBox()
	{
		// Empties the per-match list of boxes, so the boxes of the last match don't carry over.
		mPresentBoxList.Clear();
	}


	/// <summary>
	/// 1試合後の取得ギフト状況に箱を追加
	/// </summary>
	/// <param name="boxType">箱の種類.</param>
	/// <param name="itemIndex">ごほうびアイテムID</param>
	public void AddPresentBox(Def.BOX_TYPE boxType, int itemIndex)
	{
		PresentBox nBox = new PresentBox(boxType, itemIndex);
		mPresentBoxList.Add(nBox);
	}

	public void RemovePresentBox(int index)
	{
		// Looks up the box object first and then removes by value, so the first equal entry in the
		// list is the one taken out. An index out of range throws from the list indexer.
		PresentBox box = mPresentBoxList[index];
		mPresentBoxList.Remove(box);
	}

	public void RemovePresentBox(PresentBox box)
	{
		mPresentBoxList.Remove(box);
	}

	public int GetPresentBoxIndex(PresentBox box)
	{
		// Gives -1 when the box is not in the list.
		return mPresentBoxList.IndexOf(box);
	}

	///<summary>
	///　登録している箱の数を取得
	///</summary>
	public int GetPresentBoxNum()
	{
		return mPresentBoxList.Count;
	}


	/// <summary>
	/// 登録している箱の数を取得
	/// </summary>
	/// <returns>The present box number.</returns>
	/// <param name="boxType">Box type.</param>
	public int GetPresentBoxNum(Def.BOX_TYPE boxType)
	{
		int num = 0;
		// Counts by box type over the whole list; an empty list gives 0.
		foreach(PresentBox box in mPresentBoxList)
		{
			if(box.boxType == boxType)
			{
				num++;
			}
		}

		return num;
	}

	/// <summary>
	/// 箱を取得
	/// </summary>
	/// <param name="index">Index.</param>
	public PresentBox GetPresentBox(int index)
	{
		return mPresentBoxList[index];
	}


	/// <summary>
	/// タイプ別情数第一のプレゼントBOXを証言
	/// </summary>
	/// <param name="boxType">タイプ.</param>
	/// <param name="inTypeIndex">その中の0-#番目の物.</param>
	public PresentBox GetPresentBox(Def.BOX_TYPE boxType, int inTypeIndex = 0)
	{	
		// index counts only boxes of the asked type, in the order they were added. With types [A,
		// B, A] and inTypeIndex 1 for A, the third entry is returned; asking for a type with too
		// few boxes gives null.
		int index = 0;
		foreach(PresentBox box in mPresentBoxList)
		{
			if(box.boxType == boxType)
			{	
				if(index == inTypeIndex)
				{
					return box;
				}
				index++;
			}
		}

		return null;
	}

	//---------------------------
	// 対戦の進行状況をフィールドにリセットする処理
	public void ResetPuzzleRecord()
	{
		// 点数
		mPuzzleRecord_Score = 0;
		// NATURE
		mPuzzleRecord_Pieces = new Dictionary<int, int>() ;
		// SPECIAL
		mPuzzleRecord_SpecialPieces = new Dictionary<int, int>() ;
		// COLLECT
		mPuzzleRecord_CollectPieces = new Dictionary<int, int>() ;
		// 対戦で記録が変更されている
		mPuzzleRecordChanged = true;

		// The lucky-booster flag is cleared along with the record, so it starts off for each new
		// match.
		mEv6LuckyBoosterEnable = false;

		// Score and the three piece tallies above get fresh dictionaries rather than being
		// cleared, so any dictionary already taken from these fields keeps its old counts.
		mPuzzleRecord_Win = 0;
		mPuzzleRecord_Star = 0;
		mPuzzleRecord_RemainMove = 0;
	}
	#endregion 情報画面周り

	#region Marketing

	/// <summary>
	/// 英語
	/// </summary>
	public static bool EN
	{
		get
		{
			// The getter always returns false, so code that branches on EN never takes the English
			// path.
			return false;
		}
	}

	private void InitMarketing()
	{
		{
			// The handlers are attached to Marketing's static events before the component exists,
			// so events raised during its setup are already caught.
			Marketing.MarketingConstants = Network.NetworkConstants;
			Marketing.OnMessageShow += OnMarketingViewShow;
			Marketing.OnMessageClose += OnMarketingViewClose;
			Marketing.OnDeepLink += OnMarketingViewExecute;
			// The Marketing object is made a child of this GameMain with an identity local
			// transform, so it follows this object's lifetime in the scene.
			var go = new GameObject("Marketing");
			go.transform.parent = gameObject.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.transform.localRotation = Quaternion.identity;
			Marketing ma = go.AddComponent<Marketing>();
			if( Marketing.Instance != ma )
			{
			}
		}
	}

	private void TermMarketing()
	{
		// Detaches the same three handlers InitMarketing attached, then lets a live Marketing
		// instance run its quit handling.
		JALTAROLog.I("[TERM]@@@@ TermMarketing");
		Marketing.OnMessageShow -= OnMarketingViewShow;
		Marketing.OnMessageClose -= OnMarketingViewClose;
		Marketing.OnDeepLink -= OnMarketingViewExecute;

		JALTAROLog.I("TermMarketing: "+IsQuitting+" "+IsTerminated);
		//暫定処置として Marketing っているか確認する
		if(Marketing.Instance != null)
		{		
			Marketing.Instance.OnApplicationQuit();	
		}
	}

	public void CRAMTrackEvent(string eventName)
	{
		// Passes no attributes to the private overload.
		CRAMTrackEvent(eventName, null);
	}

	private void CRAMTrackEvent(string eventName, Dictionary<string,string> attributes)
	{
		// Only the event name is logged, at debug level.
		JALTAROLog.D("TrackEvent: " + eventName);

	}

	void OnMarketingViewShow(Marketing.Command cmd)
	{
	    JALTAROLog.I("GameMain OnMarketingViewShow : " + cmd);

        // Logs each deep link whose command is not NONE. A null command or an empty link list
        // skips the loop, and the screen is locked in every case.
        if (cmd != null && cmd.DeepLinks != null && 0 < cmd.DeepLinks.Count)
        {
            for ( int i=0; i<cmd.DeepLinks.Count; i++ )
            {
                var link = cmd.DeepLinks[i];
                if (link.command == DeepLink.COMMAND.NONE)
                {
                    continue;
                }
                
                JALTAROLog.I("DeepLinking[" + i + "] : " + link);
            }
        }
		
		// The lock here is paired with UnlockScreen in OnMarketingViewClose, so input stays
		// blocked while the marketing view is open.
		LockScreen();
	}
	
	void OnMarketingViewClose(Marketing.Command cmd)
	{
	    JALTAROLog.I("GameMain OnMarketingViewClose : " + cmd);
		UnlockScreen();
	}

	/// <summary>
	/// 外部から起動時の振り分け
	/// </summary>
	public static event Marketing.DeepLinkHandler OnAppDeepLink;
	void OnMarketingViewExecute(DeepLink result)
	{
		JALTAROLog.I("GameMain OnAppDeepLink : "+result);
		// The link is kept in appDeepLink before the static event fires, so it stays readable
		// after listeners have run and when none are attached.
		appDeepLink = result;
		//本体発行してみる。
		if(OnAppDeepLink != null)
		{
			// Raised only when at least one listener is attached.
			OnAppDeepLink(result);
		}
	}
	#endregion Marketing

	#region DeleteSwrveIntermediateFiles

	/// <summary>
	/// Swrveの中間のファイルを削除する
	/// 以下が調査にて判明している削除しても問題ない中間ファイルです（ファイル名に「（ ）」で囲まれた部分は一部文字列排除しています）
	///	「Swrve_JoinedDate（数字ランダム部分）」<- swrve では Swrve_JoinedDate をＩＤとして見なしているので 既存ＵＩＤがある場合は 使わないように
	///	「Swrve_SeqNum（数字ランダム部分）」
	///	「Swrve_DeviceId（数字ランダム部分）」<- swrve では Swrve_DeviceId をＩＤとして見なしているので 既存ＵＩＤがある場合は 使わないように
	///	「cmpg_etag（数字ランダム部分）」
	///	「srcngt2（数字ランダム部分）」
	///	「srcngt2（数字ランダム部分）SGT」
	///	「cmcc2（数字ランダム部分）」
	///	「cmcc2（数字ランダム部分）SGT」
	///	「Swrve_Events（数字ランダム部分）」 <- これは削除しても swrve はイベント発生消失しますが、何かイベントを発生したら Swrve_Events ファイルが作成されていくので、何も原因なかったら削除で問題ないファイル
	///	「Swrve_iOSDeviceToken」
	///	「Swrve_gcmDeviceToken」
	/// 以上の事から
	///	１．上記にある正規表現にマッチする場合
	///	２．Player.dat,Options.dat,BackUp.dat,MetaData.dat,StageMetaData.dat,Purchase.dat,Transfer.dat,ResouceDLFileList.dat,ServerDLFileList.dat,TempDLFileList.dat
	///	　 以外の場合　相当するファイルを今後新たに 別な dat ファイルとして追加した場合、削除してはいけないファイルの一覧として 消す回避している箇所に追加をする事
	/// 両方を満たしていたら 削除する
	/// </summary>
	public static void DeleteSwrveIntermediateFiles()
	{
		// 文書保存用のパスを取得
		string[] filePaths = null;

		try
		{
			// If listing the directory throws, filePaths stays null and the method deletes
			// nothing.
			filePaths = Directory.GetFiles(JALTAROUnity.getDataPath(false));
		}
		catch(Exception)
		{
			
		}

		// 削除してはいけないファイル一覧を作成
		List<string> neverDeleteFileList = new List<string>();
		// Both lists are rebuilt on every call. A file is deleted only if it matches a pattern and
		// is not on the protected list.
		CreateNeverDeleteFileList(neverDeleteFileList);

		// 正規表現リストを作成
		List<Regex> regexList = new List<Regex>();
		CreateRegexList(regexList);

		if (filePaths != null)
		{
			for (int i = 0; i < filePaths.Length; ++i)
			{
				string path = filePaths[i];
				// Empty entries, and names that Path.GetFileName can't produce, are skipped rather
				// than stopping the loop.
				if(string.IsNullOrEmpty(path))
				{
					continue;
				}

				// ファイル名のみ取得
				string fileName = null;
				try
				{
					fileName = Path.GetFileName(path);
				}
				catch(Exception)
				{
					
				}
				
				if(string.IsNullOrEmpty(fileName))
				{
					continue;
				}

				// ファイル名から正規表現にマッチするか、削除してはいけないファイルではないかを判断
				if ((IsMatchSwrveFile(regexList, fileName) == true) &&
				    (IsNotNeverDeleteFile(neverDeleteFileList, fileName) == true)
				)
				{
					// 削除する
					DeleteSwrveFileInner(path);
				}
			}
		}
	}

	/// <summary>
	/// 削除してはいけないファイル一覧を作成
	/// </summary>
	/// <param name="NeverDeleteFileList">Never delete file list.</param>
	static void CreateNeverDeleteFileList(List<string> NeverDeleteFileList)
	{
		// The comparison against these names is exact and case-sensitive, so a protected file
		// shows up here only under its exact name.
		NeverDeleteFileList.Add(Constants.PLAYER_FILE);
		NeverDeleteFileList.Add(Constants.OPTIONS_FILE);
		NeverDeleteFileList.Add(Constants.BACKUP_FILE);
		NeverDeleteFileList.Add(Constants.METADATA_FILE);
		NeverDeleteFileList.Add(Constants.STAGE_METADATA_FILE);
		NeverDeleteFileList.Add(Constants.PURCHASE_FILE);
		NeverDeleteFileList.Add(Constants.TRANSFER_FILE);
		NeverDeleteFileList.Add(Constants.RESOURCEDL_LOCALFILE);
		NeverDeleteFileList.Add(Constants.RESOURCEDL_SERVERFILE);
		NeverDeleteFileList.Add(Constants.RESOURCEDL_TEMPFILE);
	}
	
	/// <summary>
	/// 正規表現リストを作成
	/// </summary>
	/// <param name="regexList">Regex list.</param>
	static void CreateRegexList(List<Regex> regexList)
	{
		// 数字ランダム部分
		string strN = @"\d+";
		// 数字ランダム部分SGT
		string strSGT = @"SGT";

		// The patterns are not anchored, so a match anywhere in the file name counts. For example,
		// "cmcc2123SGT" matches both cmcc2 patterns, and a name with a prefix before "cmcc2123"
		// matches too.
		regexList.Add(new Regex("Swrve_JoinedDate" + strN));
		regexList.Add(new Regex("Swrve_SeqNum" + strN));
		regexList.Add(new Regex("Swrve_DeviceId" + strN));
		regexList.Add(new Regex("cmpg_etag" + strN));
		regexList.Add(new Regex("srcngt2" + strN));
		regexList.Add(new Regex("srcngt2" + strN + strSGT));
		regexList.Add(new Regex("cmcc2" + strN));
		regexList.Add(new Regex("cmcc2" + strN + strSGT));
		regexList.Add(new Regex("Swrve_Events" + strN));
		regexList.Add(new Regex("Swrve_iOSDeviceToken"));
		regexList.Add(new Regex("Swrve_gcmDeviceToken"));
	}

	/// <summary>
	/// ファイル名から正規表現にマッチするか判断
	/// </summary>
	/// <returns><c>true</c>, if matches swrve.file was ised, <c>false</c> otherwise.</returns>
	/// <param name="_regs">_regs.</param>
	/// <param name="_fileName">_file name.</param>
	static bool IsMatchSwrveFile(List<Regex> _regs, string _fileName)
	{
		// An empty name never counts as a match, so it can't be deleted.
		if (string.IsNullOrEmpty(_fileName) == true)
		{
			return false;
		}

		// The check stops at the first pattern that matches; the order of the list does not change
		// the result.
		for (int i = 0; i < _regs.Count; i++)
		{
			// 正規表現にマッチするかを判断
			if (_regs[i].IsMatch(_fileName) == true)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// ファイル名から削除してはいけないファイルではないかを判断
	/// </summary>
	/// <returns><c>true</c>, if not never delete file was ised, <c>false</c> otherwise.</returns>
	/// <param name="_neverDeletes">_never deletes.</param>
	/// <param name="_fileName">_file name.</param>
	static bool IsNotNeverDeleteFile(List<string> _neverDeletes, string _fileName)
	{
		// An empty name is treated as protected.
		if (string.IsNullOrEmpty(_fileName) == true)
		{
			return false;
		}

		// Gives false as soon as the name equals a protected entry, and true if no entry matches.
		for (int i = 0; i < _neverDeletes.Count; i++)
		{
			// 削除してはいけないファイルではないかを判断
			if (_neverDeletes[i].Equals(_fileName) == true)
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Swrveの中間のファイルを削除処理
	/// </summary>
	/// <param name="_path">_path.</param>
	static void DeleteSwrveFileInner(string _path)
	{
		try
		{
			// Any exception from the existence check or the delete is swallowed, so one locked
			// file doesn't stop the loop in DeleteSwrveIntermediateFiles.
			if (File.Exists(_path) == true)
			{
				File.Delete(_path);
			}
		}
		catch
		{

		}
	}
	
	/// <summary>
	/// Swrveの中間のファイルにnoBakupフラグを立てる
	/// </summary>
	static void SetNoBackupFlagSwrveIntermediateFiles()
	{
		// サポートしていないので引き続き削除処理で対応します。
	}
	#endregion DeleteSwrveIntermediateFiles



	#region 音楽ダウンロード実装

	//---------------------------
	// CDN ダウンロードで発生するエラーを作成
	public void CreateMusicDLError( MusicDLInfo a_data, MusicDLErrorInfo.ERROR_CODE a_code, MusicDLErrorInfo.PLACE a_place, string a_message = null )
	{
		JALTAROLog.E( "new ERROR : " + a_code + " : " + a_place + " : " + a_message + " : "  );
		// Only the first error is kept; later errors are logged but not stored until
		// ClearMusicDLErrorInfo resets the field to null.
		if( musicDLErrorInfo == null )
		{
			musicDLErrorInfo = new MusicDLErrorInfo( a_data, a_code, a_place, String.Empty, a_message );
		}
	}

	public void CreateMusicDLError( MusicDLInfo a_data, MusicDLErrorInfo.ERROR_CODE a_code, MusicDLErrorInfo.PLACE a_place, Exception a_e )
	{
		JALTAROLog.E( "new ERROR : " + a_code + " : " + a_place + " : " + ": " + a_e );
		if( musicDLErrorInfo == null )
		{
			// This overload stores the exception instead of a message, under the same keep-first
			// rule.
			musicDLErrorInfo = new MusicDLErrorInfo( a_data, a_code, a_place, String.Empty, a_e );
		}
	}

	public void ClearMusicDLErrorInfo()
	{
		musicDLErrorInfo = null;
	}

	//-----------------------
	//例外エラー時に使用
	public void SetMusicDLErrorName( string a_name )
	{
		// Sets the name on the error already stored, so an error must have been created first.
		musicDLErrorInfo.Name = a_name;
	}

	public static string LoadMusicDownloadInfoFromResources(string fileName, string logMessage = "")
	{
		var result = string.Empty;
		try
		{
			// Reads the whole file through the resource reader and decodes it as UTF-8. Any
			// failure is logged as a warning and gives an empty string.
			using (var br = new JALTAROResourceBinaryReader(fileName))
			{
				var data = br.ReadAll();
				result = System.Text.Encoding.UTF8.GetString(data);
				br.Close();
			}
			JALTAROLog.I(string.Format("Load {0} Succsess. ", logMessage)+result);
		}
		catch (Exception e)
		{
			JALTAROLog.W(string.Format("Load {0} Failed.", logMessage), e);
			result = string.Empty;
		}
		return result;
	}

	public static string LoadMusicDownloadInfo(string fileName, string logMessage = "")
	{
		var result = string.Empty;
		try
		{
			// Same as the resource loader, but it reads from the data directory through
			// JALTARODataBinaryWriter's reader counterpart.
			using (var br = new JALTARODataBinaryReader(fileName))
			{
				var data = br.ReadAll();
				result = System.Text.Encoding.UTF8.GetString(data);
				br.Close();
			}
			JALTAROLog.I(string.Format("Load {0} Succsess. ",logMessage)+result);
		}
		catch (Exception e)
		{
			JALTAROLog.W(string.Format("Load {0} Failed.", logMessage), e);
			result = string.Empty;
		}
		return result;
	}

	public static void SaveMusicDownloadInfo(string jsonString, string logMessage = "")
	{
		try
		{
			// Always writes to the local list file, whatever logMessage says, so the copy helpers
			// below overwrite the local list.
			using (var bw = new JALTARODataBinaryWriter(Constants.RESOURCEDL_LOCALFILE))
			{
				// The text is written as ASCII while the loaders decode it as UTF-8.
				var data = System.Text.Encoding.ASCII.GetBytes(jsonString); 
				bw.WriteAll(data);
				bw.Close();
			}
			JALTAROLog.I(string.Format("Save {0} Succsess. ",logMessage));
		}
		catch( Exception e )
		{
			// A failed save is only logged; the caller gets no signal of it.
			JALTAROLog.I(string.Format("Could not save {0}.", logMessage), e);
		}
	}

	//---------------------------
	// 音楽当ダウンロード用のローカルファイルのロード
	public void LoadLocalMusicDLFileList()
	{
		// Version 0 turns off the version check, so any list that parses is accepted.
		LoadLocalMusicDLFileList(0);
	}

	public void LoadLocalMusicDLFileList(int reqVersion)
	{
		JALTAROLog.I( "Load LocalDLFileList" );
		{			
			MusicDownloadInfo old = null;
			var loaded = false;
			var jsonString = string.Empty;
			try
			{
				// A failed load returns an empty string, which then fails to parse and sends
				// control to the rebuild branch below.
				jsonString = LoadMusicDownloadInfo(Constants.RESOURCEDL_LOCALFILE, "LocalDLFileList");
				JALTAROLog.I( "Load LocalDLFileList 1");
				MusicDownloadInfo data = MusicDownloadInfo.ParseMusicDLJSON( jsonString );
				if( data == null )
				{
					JALTAROLog.I( "Load LocalDLFileList 2");
					throw new Exception();
				}
				if( reqVersion != 0 )
				{
					// A list older than reqVersion is kept in old and rejected with a throw, so
					// its download state can be compared with the rebuilt list. For example, a
					// stored DataVersion of 3 with reqVersion 5 is rebuilt.
					if( data.DataVersion < reqVersion )
					{
						old = data;
						throw new Exception();
					}
				}
				JALTAROLog.I( "Load LocalDLFileList 3"); 
				localMusicDownloadInfo = data;
				JALTAROLog.I( "Load LocalDLFileList Success."+ jsonString );
				loaded = true;
			}
			catch( Exception e )
			{
				JALTAROLog.W( "Load LocalDLFileList Failed." , e );
				loaded = false;
			}

			// loaded is true only when a list parsed and passed the version check; any exception
			// leaves it false.
			if( loaded == true )
			{
				JALTAROLog.W( "Load LocalDLFileList Success!!" );
			}
			else
			{
				// The bundled list is read, written over the local file, and then parsed, so the
				// next launch finds a fresh local file.
				JALTAROLog.W( "New LocalDLFileList" );
				//ローカルのファイルを作り直す。
				jsonString = CopyMusicDLFileListFromResource("Data/DLList/DLfilelist_Android.json");
				try
				{
					MusicDownloadInfo data = MusicDownloadInfo.ParseMusicDLJSON( jsonString );
					if( data == null )
					{
						throw new Exception();
					}
					localMusicDownloadInfo = data;
					// old is set only when the version check rejected a parsed list. A missing or
					// broken file gives no comparison, and every entry keeps its defaults.
					if( old != null )
					{
						//データを更新する。
						//最初のリストに対して
						foreach( var Downloaded in localMusicDownloadInfo.DLList )
						{
							//古いリストの中から、同じ名前で、シリアルが違うものがあったら、必要なダウンロードだと情報を更新する。
							foreach( var old_mdi in old.DLList )
							{
								// An entry is flagged when a same-named old entry has another
								// serial. For example, entry "x" with serial 4 against old serial
								// 3 is flagged; names found only on one side are never flagged.
								if( Downloaded.Name == old_mdi.Name && Downloaded.SerialNo != old_mdi.SerialNo )
								{
									Downloaded.needUpdate = true;
									//DownloadStatusはデフォルト値Defaultのままでよくて、
									//Playerデータを登録するときに、musicDLInfoからコピーされる。
								}
							}
						}
					}
				}
				catch( Exception e )
				{
					//ここで例外にはねられているということは、アプリケーションのデータを壊している、
					//間違ったデータを作ってしまっているということなので、ログに残す。
					JALTAROLog.I( "Default DLFileList is WRONG!!!!!!!!!!", e );
				}
			}
		}
	}

	/// <summary>
	/// ローカルにダウンローフォルダが作成されていない場合の初期値のロード
	/// </summary>
	public string CopyMusicDLFileListFromResource(string _name)
	{
		JALTAROLog.I( "Copy CopyDLFileListFromResource" );
		
		// Reads the bundled list and saves it as the local list, returning the same JSON for the
		// caller to parse.
		string jsonString = LoadMusicDownloadInfoFromResources(_name, "ResouceDLFileList");

		SaveMusicDownloadInfo(jsonString, "ResouceDLFileList");
		
		return jsonString;
	}

	/// <summary>
	/// ローカルにダウンローフォルダが壊れていて、なおかつサーバにあるオリスト情報もよみこめない場合に初期値をコピーするためのロードとコピー ★
	/// </summary>
	public string CopyMusicDLFileListFromServer()
	{
		JALTAROLog.I( "Copy CopyMusicDLFileListFromServer" );
		
		// Copies the last downloaded server list into the local list file, since
		// SaveMusicDownloadInfo always writes there.
		string jsonString = LoadMusicDownloadInfo(Constants.RESOURCEDL_SERVERFILE, "ServerDLFileList");

		SaveMusicDownloadInfo(jsonString, "ServerDLFileList");
		
		return jsonString;
	}
	
	/// <summary>
	/// リリミバ２ : CompanionData を使うように修正
	/// </summary>
	/// <returns>The need dlfile by companion.</returns>
	public static HashSet<string> CreateNeedDLFileByCompanion(List<CompanionData> companionData, PlayerCompanion companionSaveData,List<GiftItem> giftItem,List<MusicDLInfo> forceDLCompanion)
	{
		// A HashSet collects the names, so a companion reached by more than one route below adds
		// its files once.
		var result = new HashSet<string>();

		// Only companions marked true in the save data count. companionData is indexed by the
		// dictionary key, so key n must be the list position of that companion.
		foreach(var pair in companionSaveData.Companions)
		{
			if(pair.Value == false) continue;
			// Key 0 is always skipped, even when it is marked true.
			if(pair.Key == 0)
			{
				continue;
			}
			AddNeedDLFile(result, companionData[pair.Key]);
		}	
		
		//編成に入っていなくても
		//獲得した事があるものも必要
		foreach(var gift in giftItem)
		{
			// A gift counts only with Kind 5 and a COMPANION item kind; its ItemID is used as the
			// index into companionData.
			if(gift.Kind != 5) continue;
			if(gift.ItemKind != (int)PresentItemKind.COMPANION) continue;
			AddNeedDLFile(result, companionData[gift.ItemID]);
		}

		//かつ、絶対に添付走らせたいものも
		foreach(var dlInfo in forceDLCompanion)
		{
			// The forced entry's name is cut to its file name without extension. It is then
			// compared with the part of each companion's idle0 before the first '/'.
			var companionModelName = Util.GetFilePathWithoutExtension(Path.GetFileName(dlInfo.Name));
			// Only companions with a bgmPath other than "NONE" can match here, and the first match
			// is used.
			var target = companionData.Where( t => t.bgmPath != "NONE" && t.idle0.Substring(0, t.idle0.IndexOf('/')) == companionModelName).FirstOrDefault();
			if (target != null)
			{
				AddNeedDLFile(result, target);
			}
		}


		return result;
	}
	
	private static void AddNeedDLFile( HashSet<string> files, CompanionData data )
	{
		// Every companion adds its model file, and adds its BGM path as a second file only when
		// that path isn't "NONE".
		files.Add( ConvertCompanionNameToDLFileName( data.idle0 ) );
		if ( data.bgmPath != "NONE" )
		{
			files.Add( data.bgmPath );
		}
	}

	private static string ConvertCompanionNameToDLFileName(string companionName)
	{
		// Keeps the text before the first '/' and puts "Companion/" in front. For example,
		// "abc/idle" becomes "Companion/abc".
		return String.Format("Companion/{0}", companionName.Substring(0, companionName.IndexOf('/')));
	}
	/// <summary>
	/// Froggy_IOS_ContextBar_044
	/// </summary>
	/// <returns><c>true</c>, if filelist check was servered, <c>false</c> otherwise.</returns>
	bool Server_DLFilelistCheck()
	{
		// mDLFilelistCheckDone goes false at the start and true when the request ends or is
		// refused, so callers can poll it for completion.
		mDLFilelistCheckDone = false;
		// mDLFilelistConnect blocks a second request while one is running; a refused call returns
		// false and reports done at once.
		if( mDLFilelistConnect == true )
		{
			mDLFilelistCheckDone = true;
			JALTAROLog.D("Server_DLFilelistCheck Failed");
			return false;
		}

		// Set before the coroutine starts and cleared in its callback, so the guard covers the
		// whole download.
		mDLFilelistConnect = true;
		StartCoroutine(
			CDN_GetDLFileListDat((bool bSuccess, byte[] raw) => 
			{
				mDLFilelistCheckDone = true;
				mDLFilelistConnect = false;
				// The raw bytes are passed back even on failure. Only a success with data writes
				// the decompressed JSON to the server list file.
				if( bSuccess == true && raw != null )
				{
					try
					{
						using (var bw = new JALTARODataBinaryWriter(Constants.RESOURCEDL_SERVERFILE))
						{
							// The same bytes were already decompressed and parsed in
							// PrepareDLFileList; here they are decompressed again only to save
							// them.
							var jsonString = ZipUtil.DecompressGZip(raw, System.Text.Encoding.UTF8);
							var data = System.Text.Encoding.ASCII.GetBytes(jsonString); 
							bw.WriteAll(data);
						}
					}
					catch( Exception e )
					{
						JALTAROLog.I("Could not save ResouceDLFileList.", e);
					}
				}
			})
		);

		// True means a request was started, not that it succeeded; the outcome comes later through
		// the callback.
		return true;
	}
	
	private IEnumerator CDN_GetDLFileListDat(Action<bool, byte[]> didEnd)
	{
		yield return StartCoroutine(
			mCDNDataDownloader.DownloadAssetData(CDNDataDownloader.DataType.DLFile, (raw) => 
			{
				// While the game is loading, the download result is thrown away and failure is
				// reported.
				if(GameState.isLoading)
				{
					didEnd(false, null);
					return;
				}
				// リリミバ２ : raw でなく解凍した文字列を処理するように : 名前も合わせて Prepare(raw) から PrepareDLFileList(raw) を呼ぶ
				var result = PrepareDLFileList(raw);
				// A list that fails to parse clears the downloader's cached copy of the DLFile
				// data, so a later request doesn't reuse the same bad data.
				if(result == false)
				{
					mCDNDataDownloader.ClearLocalStorageCache(CDNDataDownloader.DataType.DLFile, -1);
				}
				didEnd(result, raw);
			})
		);
	}
	
	// リリミバ２ : raw でなく解凍した文字列を処理するように
	bool PrepareDLFileList(byte[] rawData)
	{
		// Null data gives false without touching serverMusicDownloadInfo.
		if(rawData == null)
		{
			return false;
		}

		try
		{
			// The data is gzip-compressed UTF-8 JSON. A failure to decompress or parse sets
			// serverMusicDownloadInfo to null.
			var jsonString = ZipUtil.DecompressGZip(rawData, System.Text.Encoding.UTF8);
			MusicDownloadInfo data = MusicDownloadInfo.ParseMusicDLJSON( jsonString );
			if( data == null )
			{
				throw new Exception();
			}
			serverMusicDownloadInfo = data;
			JALTAROLog.D( "Server_OnDLFilelistCheck success json = \n" + jsonString  );
		}
		catch( Exception e )
		{
			JALTAROLog.E( "Default DLFileList is WRONG!!!!!!!!!!", e );
			serverMusicDownloadInfo = null;
		}
		
		// The result mirrors whether a parsed server list is now held.
		return (serverMusicDownloadInfo != null);
	}
	#endregion

	#region Purchase
	 private void InitPurchase()
	{
		// Unlike the Marketing object, this GameObject is not made a child of GameMain.
		GameObject go = new GameObject("PurchaseManager") ; 
		mPurchaseManager = go.AddComponent<PurchaseManager>() ;
		mPurchaseManager.InitPItem();		
	}

	/// <summary>
	/// 課金情報を生成
	/// </summary>
	/// <returns>課金情報. 生成できなかった場合はnull</returns>
	public static PurchaseInfo MakePurchaseInfo(PItem pitem, int item_kind = 0, string payload = null, string receiptSignature = null, string receiptDataString = null, byte[] purchaseBytes = null, byte[] receiptBytes = null)
	{
		// A null item gives null. Null signature or receipt strings become empty strings, while
		// null byte arrays are stored as they are.
		if (pitem == null) return null;

		// The purchase time is taken from the local clock when the info is built.
		return new PurchaseInfo()
		{
			IAPNo = PurchaseManager.instance.GetPItemNo(pitem.itemID),
			OrderName = pitem.itemID,
			OrderID = pitem.orderID,
			TierData = pitem,
			ItemKind = item_kind,
			PurchasedTime = DateTime.Now,
			Payload = payload,
			ReceiptSignature = receiptSignature == null ? string.Empty : receiptSignature,
			ReceiptDataString = receiptDataString == null ? string.Empty : receiptDataString,
			PurchaseBytes = purchaseBytes,
			ReceiptBytes = receiptBytes,
		};
	}
	
	/// <summary>
	/// 課金情報を生成(Android)
	/// </summary>
	/// <returns>課金情報. 生成できなかった場合はnull</returns>
	public static PurchaseInfo MakePurchaseInfoAndroid(Prime31.GooglePurchase _gp, PItem _p, int itemKind)
	{
		try
		{
			// Any exception while pulling fields from the purchase or item, such as a null
			// argument, is caught and gives null.
			var item_kind = itemKind;

			byte[] purchaseBytes = null;
			byte[] receiptBytes = null;
			string payload = null;
			string receiptSignature = null;
			string receiptDataString = null;
			payload = _gp.developerPayload;
			receiptSignature = _p.signature;
			receiptDataString = _gp.originalJson;
			// The purchase bytes are the UTF-8 bytes of the purchase's original JSON, and the
			// receipt bytes point to the same array.
			purchaseBytes = System.Text.Encoding.UTF8.GetBytes(receiptDataString);
			receiptBytes = purchaseBytes;

			var info = MakePurchaseInfo(_p, item_kind, payload, receiptSignature, receiptDataString, purchaseBytes, receiptBytes);
			JALTAROLog.I(string.Format("MakePurchaseInfoAndroid({0}): {1}", _gp, info));
			return info;
		}
		catch (Exception e)
		{
			JALTAROLog.W("Android purchase info parse error.", e);
			return null;
		}
	}

    /// <summary>
    /// 購入時のデベロッパーペイロードを作成する
    /// </summary>
    public static string MakeDeveloperPayload()
    {
        // Uses the count the next purchase will have, because PurchaseCount is raised only after
        // SetPurchase finishes.
        var purchaseCount = SingletonMonoBehaviour<GameMain>.Instance.mOptions.PurchaseCount+1;
        return MakeDeveloperPayload(purchaseCount);
    }

    /// <summary>
    /// 課金ペイロードを作る
    /// </summary>
    static string MakeDeveloperPayload(long purchaseCount)
    {
        // The prefix, the player's HiveId and the count are joined in that order, and the text of
        // the BIJMD5 object built from them is returned. The same player and count always give the
        // same payload.
        var prefix = "exampleprefix";
        var uniqueId = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.HiveId;
        var sb = new StringBuilder();
        sb.Append(prefix);
        sb.Append(uniqueId);
        sb.Append(purchaseCount);
        var md5 = new BIJMD5(sb.ToString());
        var str = md5.ToString();
        return str;
    }
	
	public static bool CheckDeveloperPayload(string payloadByReceipt)
    {
        return true;
	}

    /// <summary>
    /// プレイヤーデータに課金情報をセット
    /// </summary>
    public static void SetPurchase(PurchaseInfo _item, long _time = 0)
	{
        // A null item is logged and ignored, with nothing sent or counted.
        if (_item == null)
        {
			JALTAROLog.W("SetPurchase invalid argument: _item=null");
            return ;
        }

        var tier = _item.TierData;

		//サーバーに通達
		ServerCram.ServerSetPurchace(_item, _time);

        // A journal entry is saved only when both byte arrays are present. Its sequence is
        // PurchaseCount+1, the same number MakeDeveloperPayload used for this purchase.
        if(_item.PurchaseBytes != null && _item.ReceiptBytes != null)
        {
        	var journalSeq = SingletonMonoBehaviour<GameMain>.Instance.mOptions.PurchaseCount+1;
            Server.SaveJournal(_item, journalSeq);
        }

		//Crom送信
		var iapNo = _item.IAPNo;
		// A missing tier reports 0 gems.
		var gemNum = tier == null ? 0 : tier.Amount;
		var count = SingletonMonoBehaviour<GameMain>.Instance.mOptions.PurchaseCount;
		var stage = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel;
		var lifecount = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
		var totalstar = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;
		// In a treasure event extra stage, the extra stage number is reported instead of the
		// current level.
		if (SingletonMonoBehaviour<GameMain>.Instance.mTresureEventMode && Event3SaveData.IsExtraStage()) 
		{
			stage = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Event3SaveData.extraStageNo;
		}
		
		var eventvalue = 0;
		var trialeventlifecount = 0;
		var trialeventplaycount = 0;
		var eventID = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentEventID;
		var pcoKind = 0;
		// The event id is sent only while a season or trial event is active; otherwise it stays 0.
		if (SingletonMonoBehaviour<GameMain>.Instance.mEventMode || SingletonMonoBehaviour<GameMain>.Instance.mTrialEventMode)
		{
			eventvalue = SingletonMonoBehaviour<GameMain>.Instance.mEventId;
		}
		// Trial life and play counts are reported only when the saved trial data belongs to the
		// current event; otherwise both stay 0.
		if (SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEventSaveData != null && SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEventSaveData.ID == eventID)
		{
			trialeventlifecount = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEventSaveData.ChallengeLifeCount;
			trialeventplaycount = (int)SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TrialEventSaveData.PlayCount;
		}
		// The pco kind comes from the item; when limited-offer save data exists, it is mapped
		// through that data's segment.
		var limitedTier = tier as PItem;
		if (limitedTier != null)
		{
			pcoKind = (int)limitedTier.pcoKind;
			if (SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LimitedPcoSaveData != null)
			{
				pcoKind = PurchaceItemInfo.CramPcoKindFromLimitedPcoSegmen( pcoKind , SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LimitedPcoSaveData.LimitedPCOSegment );
			}
		}

		int amount = PurchaseManager.instance.GetPrice(_item.TierData.ItemID );
		// The segments are updated with the totals as they will be after this purchase: the amount
		// plus this price, and the count plus one. The values read back below are the ones sent to
		// the server.
		UpdatePurchaseSegment (SingletonMonoBehaviour<GameMain>.Instance.mPlayer.mPurchaseAmount + amount,SingletonMonoBehaviour<GameMain>.Instance.mPlayer.mPurchaseCount + 1,
		                      SingletonMonoBehaviour<GameMain>.Instance.mPlayer.mTotalPurchaseAmount + amount);
		int purchaseSegment = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.mPurchaseSegment;
		int totalAmount = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.mPurchaseAmount;
		int totalArppu = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.mPurchaseArppu;
		int totalPayment = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.mTotalPurchaseAmount;

		UpdateMonthlyPurchaseSegment(SingletonMonoBehaviour<GameMain>.Instance.mPlayer.mMonthlyPurchaseAmount + amount);
		int monthlySegment = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.mMonthlyPurchaseSegment;
		int monthlyAmount = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.mMonthlyPurchaseAmount;

		ServerCram.GetGem(1, iapNo, "0", gemNum, 0, eventvalue, eventID, stage, purchaseSegment, totalAmount, totalArppu, totalPayment, monthlySegment, monthlyAmount, pcoKind);

		System.DateTime now = System.DateTime.Now;
		// The first purchase time is set only while it still holds the epoch value, so later
		// purchases change only the last purchase time.
		if(SingletonMonoBehaviour<GameMain>.Instance.mOptions.FirstPurchasedTime == DateTimeUtil.UnitTimeEpoch)
		{
			SingletonMonoBehaviour<GameMain>.Instance.mOptions.FirstPurchasedTime = now;
		}
		SingletonMonoBehaviour<GameMain>.Instance.mOptions.LastPurchasedTime = now;
		// The counter is raised and saved last, after the journal and payload have used its value
		// plus one.
		SingletonMonoBehaviour<GameMain>.Instance.mOptions.PurchaseCount ++;
		SingletonMonoBehaviour<GameMain>.Instance.SaveOptions();
		
		//課金したよっていう通知を送る
		if(_item.TierData == null)
		{
			// A purchase with no tier data has already been recorded above; only the marketing IAP
			// report is skipped.
			JALTAROLog.W("SetPurchase invalid purchasing: No tier data !!!!");
			return;
		}

		string currencyCode = _item.TierData.CurrencyCode;
		string itemId = _item.TierData.ItemID;
		double cost = _item.TierData.Cost;
		int amount2 = _item.TierData.Amount;

		string receiptDataString = _item.ReceiptDataString;
		string receiptSignature = _item.ReceiptSignature;

		JALTAROLog.D(string.Format("IAP: {0} {1} {2} {3} {4}", itemId, cost, currencyCode, amount2, receiptSignature));
		// Reports the price, currency and receipt to marketing as an IAP that grants amount2 gems.
		SingletonMonoBehaviour<Marketing>.Instance.IAP(1, itemId, cost, currencyCode, receiptDataString, receiptSignature, "Gem", amount2);
	}

    /// <summary>
    /// ドロイドにおいて、ローカルストレージのレシート情報をチェック
    ///結果はOptionsに保存する
    /// </summary>
    /// <param name="lastDays">遡る期日</param>
    /// <returns>不完全なレシートの数</returns>
    public long CheckPurchaseLog(int lastDays)
    {
        long unacknowledged, validMissing, invalidMissing, lost, pending;
        // The out counts are thrown away; only the return value reaches the caller.
        return CheckPurchaseLog(lastDays, out unacknowledged, out validMissing, out invalidMissing, out lost, out pending);
    }
	#endregion
}
