/*
 * Saves and loads the options, metadata and player data files, and falls back to fresh data in
 * memory when a load fails. It also keeps static caches of map, companion and extra animations,
 * schedules local notifications, and wires up server events. Player data is always written zipped
 * with a password. On load, the file is opened as zipped or plain depending on how it looks on
 * disk. If a player file exists but cannot be read, the new player that replaces it is flagged as
 * a broken save. Map animations are grouped by atlas, and the atlas status in cachedMapAnimeAtlas
 * decides what PreloadMapAnimation and UnloadNoNeedMapAnimation do. InitNetwork and TermNetwork
 * add and remove the same set of handlers, so they are meant to run as a pair.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using UnityEngine;

using Facebook.Unity;

using ICSharpCode.SharpZipLib.Zip;

using System.Linq;
using UnityEngine.Advertisements;

public partial class GameMain : SingletonMonoBehaviour<GameMain>, NetworkInterface
{
	//-----------------------------------------------------------------------------------------------------------------
	// セーブ
	//-----------------------------------------------------------------------------------------------------------------
	public void SaveOptions()
	{
		JALTAROLog.I("Save Options");

		// serverTime stays null when no network profile is loaded; otherwise the profile's Unix
		// timestamp is converted to local time and passed on to Options.Serialize.
		DateTime? serverTime = null;

		if (NetworkProfile != null)
		{
			serverTime = DateTimeUtil.UnixTimeStampToDateTime(GameMain.Instance.NetworkProfile.time).ToLocalTime();
		}

		// Any write failure is only logged, so callers cannot tell whether the options reached the
		// disk.
		try
		{
			using (JALTARODataBinaryWriter writer = new JALTARODataBinaryWriter(Constants.OPTIONS_FILE))
			{
				mOptions.Serialize(writer, serverTime);
				writer.Close();
			}
		}
		catch (Exception e)
		{
			JALTAROLog.W("Could not save options.", e);
		}
	}
	/// <summary>
	/// A read exception and a null result are both treated as failure, and either one replaces
	/// mPlayerMetaData with a new PlayerMetaData.
	/// </summary>
	public void LoadMetadata(bool isCanBoot)
	{
		JALTAROLog.V("Load Metadata");
		bool isLoaded = false;
		
		try
		{
			using (JALTARODataBinaryReader reader = new JALTARODataBinaryReader(Constants.METADATA_FILE))
			{
				// The 1560 argument must match the one SaveMetadata passes to Serialize, or the
				// written file and this reader disagree.
				mPlayerMetaData = PlayerMetaData.Deserialize(reader, 1560);

				reader.Close ();
			}

			isLoaded = (mPlayerMetaData != null);
		}
		catch (Exception e)
		{
			JALTAROLog.W("Load Metadata Failed.", e);
			isLoaded = false;
		}
		
		if (isLoaded == true)
		{
			JALTAROLog.V("Load Metadata Success!!");
			return;
		}
		
		JALTAROLog.I("New Metadata");
		mPlayerMetaData = new PlayerMetaData();

        // With isCanBoot false, the fresh metadata exists only in memory and the file on disk is
        // left as it was.
        if (isCanBoot)
            SaveMetadata();
        else
            JALTAROLog.I("CanBoot:false Metadata not save");
	}


	public void SaveMetadata()
	{
		// If mPlayerMetaData were null, the resulting exception would be caught below and only
		// logged.
		JALTAROLog.I("Save Metadata");
		try
		{
			using (JALTARODataBinaryWriter writer = new JALTARODataBinaryWriter(Constants.METADATA_FILE))
			{
				mPlayerMetaData.Serialize(writer, 1560);
				
				writer.Close();
			}
		}
		catch (Exception e)
		{
			JALTAROLog.W ("Could not save metadata.", e);
		}
	}
	//おまかせリリースではマネージャーを利用できないので.load()関数は使えません。
	public static Player LoadPlayerData(string path, string fileName, string password, bool isCanBoot, ReadOnlyCollection<ComicData> comicDatas, bool isReduceEventArchive = true)
	{
		// Static, and builds everything from its parameters, so it can load a player file without
		// touching instance state. It returns null on any failure and never throws to the caller.
		// The reader is always closed and disposed in finally, and errors raised there are
		// ignored.
		JALTAROBinaryReader reader = null;
		Player player = null;
		
		try
		{
			string filePath = System.IO.Path.Combine( path, fileName );
			// The zipped reader is given the full path plus the password. The plain reader is
			// given only fileName and resolves it itself.
			bool isZipped = BIJIOUtils.IsCompressedFile(filePath);
			if(isZipped)
			{
				reader = new JALTAROZippedOneFileBinaryReader(filePath, password);
			}
			else {
				reader = new JALTARODataBinaryReader(fileName);
			}

			// The global:: qualifier makes this bind to the top-level Player type rather than to a
			// member of GameMain with a similar name.
			player = global::Player.Deserialize( reader, comicDatas, isReduceEventArchive );
		}
		catch (Exception exc)
		{
			JALTAROLog.E("[GameMain] LoadPlayerData() : Load Player Failed.\n", exc);
			player = null;
		}
		finally
		{
			if (reader != null)
			{
				try
				{
					reader.Close();
					reader.Dispose();
				}
				catch ( Exception ) {}
				reader = null;
			}
		}
		
		return player;
	}

	/// <summary>
	/// Returns the file length in bytes, or -1 for a null or empty path, a missing file or any I/O
	/// exception. LoadPlayerData relies on -1 to tell a missing file apart from an unreadable one.
	/// </summary>
	long GetFileSize(string filePath)
	{
		long ret = -1;
		
		try
		{
			if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
			{
				ret = new FileInfo(filePath).Length;
			}
		}
		catch
		{
			ret = -1;
		}
		
		return ret;
	}

	public void LoadPlayerData( bool isCanBoot, bool isReduceEventArchive = true )
	{
		JALTAROLog.V("Load Player");
		
		{
			string passWord = Constants.PLAYER_FILE_HASH;
			
            // mPlayerFilePath is set before the load so that GetFileSize below checks the same
            // file the loader opened.
            mPlayerFilePath = Path.Combine(JALTARODataBinaryReader.GetBasePath()	, Constants.PLAYER_FILE);
			mPlayer = LoadPlayerData(JALTARODataBinaryReader.GetBasePath(), Constants.PLAYER_FILE, passWord, isCanBoot, ComicDatas, isReduceEventArchive );
			mPlayerFileSize = GetFileSize(mPlayerFilePath);
            
			// Load Check
			bool isLoaded = (mPlayer != null);

			
			if (isLoaded == true)
			{
				JALTAROLog.V("Load Player Success!!");
				AfterLoadingUpdatePlayerData();
			}
			else
			{
				// broken is true when the file exists but did not deserialize, and a 0-byte file
				// counts, since its size is 0. A missing file gives -1, which yields an ordinary
				// new player with no broken flag.
				bool broken = mPlayerFileSize >= 0;
				// 新規プレイヤーデータ作成
				CreateNewPlayerData(isCanBoot);
				// プレイヤーデータが壊れていたら情報を引き継ぐ
				if (broken && mPlayer != null)
				{
					// The flag is set after CreateNewPlayerData has already saved, so it reaches
					// disk only with the next SavePlayerData.
					mPlayer.mBrokendSaveData = true;
				}
			}
		}
		
	}

	public void AfterLoadingUpdatePlayerData()
	{
        // Restart-time timers are refreshed first. PlayerPrefs data, the options transfer and the
        // user segment update follow, in that order.
        mPlayer.UpdateInfiniteLifeOnRestart(false);
        // The event booster timer is refreshed only for players that carry TrialEvent2SaveData.
        if (mPlayer != null && mPlayer.TrialEvent2SaveData != null)
        {
            mPlayer.UpdateEvent4PUBoosterTimerOnRestart(false);
        }

		// PlayerPrefs系データ作成
		mPlayer.PlayerPrefsDataExecute();
        
        // playerクラスからoptionsクラスに必要データを移す
        TransferPlayerToOptionsData( mPlayer, mOptions );

		mUsegManager.UpdateUserSegment();
	}

    /// <summary>
    /// Merges rather than replaces. Player entries overwrite option entries with the same key, keys
    /// present only in options stay, and null or empty keys are skipped. A null player or options
    /// makes the call do nothing.
    /// </summary>
    public static void TransferPlayerToOptionsData(Player player, Options options)
    {
        if (player == null || options == null)
        {
            return;
        }
        if (player.LastInviteTime != null && player.LastInviteTime.Count > 0)
        {
            foreach (KeyValuePair<string, DateTime> time in player.LastInviteTime)
            {
                if (string.IsNullOrEmpty(time.Key))
                {
                    continue;
                }
                // The indexer assignment overwrites duplicate keys where Add would throw.
                options.LastInviteTime[time.Key] = time.Value;
            }

        }
        if (player.Friends != null && player.Friends.Count > 0)
        {
            foreach (KeyValuePair<string, MyFriend> friend in player.Friends)
            {
                if (string.IsNullOrEmpty(friend.Key))
                {
                    continue;
                }
                options.Friends[friend.Key] = friend.Value;
            }
        }
    }
	public void CreateNewPlayerData(bool isCanBoot)
	{
		// mPlayer is replaced before saving, so SavePlayerData writes the new player. PlayerPrefs
		// data is cleared only after the save.
		mPlayer = global::Player.CreateForNewPlayer();
		
		//create時にクラス内でSerialize()は実行されたので、ここでは処理しない。
		
		// プレイヤーデータが出来た時点で暗号セーブデータを保存する
        if (isCanBoot)
            SavePlayerData();
        else
            JALTAROLog.I("CanBoot:false Player not save");
		
		// PlayerPrefs系データクリア
		mPlayer.PlayerPrefsDataClear();
	}

	public void SavePlayerData()
	{
		SavePlayerData(mPlayer);
	}

	/// <summary>
	/// Always writes the zipped, password-protected format, which LoadPlayerData reads through its
	/// compressed branch. Failures are logged and swallowed.
	/// </summary>
	public void SavePlayerData(Player player)
	{
		JALTAROLog.V("Save Player Data");
		
		try
		{
			string passWord = Constants.PLAYER_FILE_HASH;
			
            string path = System.IO.Path.Combine(JALTARODataBinaryWriter.GetBasePath(), Constants.PLAYER_FILE);
            using (JALTAROBinaryWriter writer = new JALTAROZippedOneFileBinaryWriter(path, passWord))
			{
                JALTAROLog.I("@@@ SavePlayerData: " + writer.Path);
				player.Serialize(writer);
				writer.Close();
			}
				
		}
		catch (Exception e)
		{
			JALTAROLog.W ("Could not save player data.", e);
		}

	}

	public void Save()
	{
		// Local save only: nothing is uploaded and nothing is forced.
		Save(false, false);
	}

	/// <summary>
	/// Player data is written before metadata, both synchronously. The optional upload finishes
	/// later through the callback.
	/// </summary>
	public void Save(bool saveToServer, bool forceSave)
	{
		JALTAROLog.I(string.Format("Save ({0},{1})", saveToServer, forceSave));

		SavePlayerData();
		
		SaveMetadata();
		
		if( saveToServer )
        {
			TransferDataControl.SaveToServer(forceSave, (bool bSuccess) => {
                // The callback can arrive after shutdown; returning early avoids touching options
                // or flags on a terminated game.
                if (IsTerminated)
                {
                    return;
                }

				if(bSuccess)
				{
					// Both locals read the same flag before it is cleared. A successful upload
					// clears ServerForceSaveRequestByBackup, rewrites the options file only if the
					// flag had been set, and in that case also clears mNeedBackupCheck.
					bool bRequest = mOptions.ServerForceSaveRequestByBackup;
					bool bOldRequest = mOptions.ServerForceSaveRequestByBackup;
					mOptions.ServerForceSaveRequestByBackup = false;

					if(bOldRequest)
						SaveOptions();

                    if (bRequest)
                    {
						mNeedBackupCheck = false;
					}
                }
            });
        }
        // Runs right after the upload is requested, without waiting for its callback, so marketing
        // status is updated even if the upload later fails.
        Dictionary<string, string> allStatus = UniversalProperties();
        SingletonMonoBehaviour<Marketing>.Instance.UpdateUserStatus(allStatus);
    }

	public long GetLifeRecoverSec()
	{
		// The oldest used life comes back LIFE_RECOVER_SEC seconds after OldestLifeUseTime; the
		// gap between now and that moment is measured by DateTimeUtil.BetweenSeconds.
		DateTime oldestUseTime = mPlayer.OldestLifeUseTime.AddSeconds(Constants.LIFE_RECOVER_SEC);
		return DateTimeUtil.BetweenSeconds(DateTime.Now, oldestUseTime);
	}

	// 体力MAXの時刻(使ってない体力では判定できないのでそこは対象外)
	// 回復可能体力が無ければエポック時間が返る
	public DateTime GetFullRecoverDateTime()
	{
		// The epoch is a sentinel for "nothing to wait for", returned both when there is no player
		// and when lives are already full. Callers compare against UnitTimeEpoch.
		if (mPlayer == null)
		{
			JALTAROLog.I("mPlayer is NULL!!!!");
			return DateTimeUtil.UnitTimeEpoch;
		}

		if (mPlayer.NormalLifeCount >= mPlayer.MaxNormalLifeCount)
		{
			return DateTimeUtil.UnitTimeEpoch;
		}
		
		// Every missing life adds one recovery interval. Example: with max 5, current 2 and an
		// interval of R seconds, the result is OldestLifeUseTime plus 3R.
		DateTime recoverTime = mPlayer.OldestLifeUseTime.AddSeconds(Constants.LIFE_RECOVER_SEC * (mPlayer.MaxNormalLifeCount - mPlayer.NormalLifeCount));
		return recoverTime;
	}

	public double GetInfiniteLifeRemainSec()
	{
		return mPlayer.InfiniteLifeTimeSec;
	}

	
	
	void LoadMapPageData()
	{
		// Every TextAsset under Resources/Data/MapPage is deserialized into a MapPageData and
		// appended to mMapPageData. The list is not cleared first, so a second call would add
		// duplicates.
		string searchPath = "Data/MapPage";

		TextAsset[] items = Resources.LoadAll<TextAsset>(searchPath);
		if (items != null && items.Length > 0)
		{
			// Sorting by name with string.CompareTo fixes the list order, and with it which page
			// the lookups below find first. Names compare as text, so "Page10" sorts before
			// "Page2".
			Array.Sort(items, (_x, _y) => { return _x.name.CompareTo(_y.name); });
			
			for (int i = 0; i < items.Length; i++)
			{
				string mapPageName = items[i].name;
				
				JALTAROLog.I("MapPageData ==> " + mapPageName);
				
				using (JALTAROBinaryReader reader = new JALTAROMemoryBinaryReader(items[i].bytes))
				{
					MapPageData item = new MapPageData();
					
					item.deserialize(reader);
					
					mMapPageData.Add(item);
					
					reader.Close();
					
					JALTAROLog.V(mapPageName + ":Loaded");
				}
			}
		}
	}

	public static MapPageData GetPageMapData(int map_no)
	{
		// Linear scan that returns the first page whose pageIndex equals map_no, or null when none
		// does.
		foreach(MapPageData si in SingletonMonoBehaviour<GameMain>.Instance.mMapPageData)
		{
			if(map_no == si.pageIndex)
			{
				return si;
			}
		}
		
		return null;
	}
	
	public static MapPageData GetStageMapData(int _stage)
	{
		foreach(MapPageData si in SingletonMonoBehaviour<GameMain>.Instance.mMapPageData)
		{
			// Both bounds are inclusive: with startLevel 1 and endLevel 20, stage 20 matches. If
			// ranges overlap, the earliest page in sorted order wins.
			if(_stage >= si.startLevel && _stage <= si.endLevel)
			{
				return si;
			}
		}
		
		return null;
	}

	public static NGWord[] LoadNGWords(string name)
	{
		// Loads once and caches in the static mNGWords; later calls ignore name until UnLoadNGWord
		// resets the cache. The resource holds an int count followed by that many NGWord records,
		// each read with its index.
		if(mNGWords == null)
		{
			NGWord[] ngWords = null;
			try
			{
				using (JALTAROResourceBinaryReader reader = new JALTAROResourceBinaryReader(name))
				{
					int num = reader.ReadInt();
					ngWords = new NGWord[num];
					for (ushort i = 0; i < ngWords.Length; ++i)
					{
						ngWords[i] = global::NGWord.Read(reader, i);
					}
				}
			}
			catch
			{
				JALTAROLog.D("LoadingNGWords Error!!!!");
				// On failure the cache stays null, so the next call tries again.
				return null;
			}
			mNGWords = ngWords;
		}
		return mNGWords;
	}
	
	public static void UnLoadNGWord()
	{
		mNGWords = null;
	}
	public static NGWord[] LoadNGWordENs(string name)
	{
		// Same format and caching rules as LoadNGWords, but held in a separate cache, mNGWordENs,
		// cleared by UnLoadNGWordEN.
		if(mNGWordENs == null)
		{
			NGWord[] ngWords = null;
			try
			{
				using (JALTAROResourceBinaryReader reader = new JALTAROResourceBinaryReader(name))
				{
					int num = reader.ReadInt();
					ngWords = new NGWord[num];
					for (ushort i = 0; i < ngWords.Length; ++i)
					{
						ngWords[i] = global::NGWord.Read(reader, i);
					}
				}
			}
			catch
			{
				JALTAROLog.D("LoadingNGWordENs Error!!!!");
				return null;
			}
			mNGWordENs = ngWords;
		}
		return mNGWordENs;
	}
	public static void UnLoadNGWordEN()
	{
		mNGWordENs = null;
	}
	
	public static SsAnimation LoadMapAnimation(AnimeInfosMapPage.ANIMATION_INDEX index)
	{
		return LoadMapAnimation(index, false);
	}
	public static SsAnimation LoadMapAnimation(AnimeInfosMapPage.ANIMATION_INDEX index, bool force)
	{
		// The first request loads from Resources and sets the count to 1; later requests add one.
		// The unload methods reset counts to zero rather than decrementing them.
		if(mMapSsaData[(int)index] == null)
		{
			mMapSsaData[(int)index] = Resources.Load(AnimeInfosMapPage.AnimationDatas[(int)index].GetAnimationPath(), typeof(SsAnimation)) as SsAnimation;
			mMapSsaRefCount[(int)index] = 1;
		}
		else
		{
			++mMapSsaRefCount[(int)index];
		}
		
		return mMapSsaData[(int)index];
	}
	
	
	public static void PreloadMapAnimation(int _atlasNumber)
	{
		GameMain.MAPANIMATIONATLAS_STATUS atlasStatus = GameMain.MAPANIMATIONATLAS_STATUS.NOTEXIST;
		cachedMapAnimeAtlas.TryGetValue(_atlasNumber, out atlasStatus);
		
		// An atlas already tracked, even one marked NONEED, is only set back to EXIST without
		// reloading. That keeps it from being dropped by UnloadNoNeedMapAnimation.
		if(atlasStatus != GameMain.MAPANIMATIONATLAS_STATUS.NOTEXIST)
		{
			cachedMapAnimeAtlas[_atlasNumber] = GameMain.MAPANIMATIONATLAS_STATUS.EXIST;
			return;
		}
		
		// Atlas numbers start at 1: atlas 1 maps to MAP1, and atlas 3 to MAP1 + 2.
		Res.ANIMATION_KIND atlasKind = (Res.ANIMATION_KIND)(Res.ANIMATION_KIND.MAP1 + _atlasNumber - 1);
		
		for(int i = 0; i < AnimeInfosMapPage.AnimationDatas.Length; ++i)
		{
			if(AnimeInfosMapPage.AnimationDatas[i].animeKind != atlasKind)
			{
				continue;
			}
			LoadMapAnimation((AnimeInfosMapPage.ANIMATION_INDEX)i);
		}
		
		cachedMapAnimeAtlas[_atlasNumber] = GameMain.MAPANIMATIONATLAS_STATUS.EXIST;
	}
	
	public static bool UnloadMapAnimation(int _atlasNumber)
	{
		GameMain.MAPANIMATIONATLAS_STATUS atlasStatus = GameMain.MAPANIMATIONATLAS_STATUS.NOTEXIST;
		cachedMapAnimeAtlas.TryGetValue(_atlasNumber, out atlasStatus);
		if(atlasStatus == GameMain.MAPANIMATIONATLAS_STATUS.NOTEXIST)
		{
			return false;
		}
		
		Res.ANIMATION_KIND atlasKind = (Res.ANIMATION_KIND)(Res.ANIMATION_KIND.MAP1 + _atlasNumber - 1);
		
		// AnimationDatas is indexed with mMapSsaData's indices, so the two arrays must line up
		// entry for entry.
		for(int i = 0; i < mMapSsaData.Length; ++i)
		{
			if(AnimeInfosMapPage.AnimationDatas[i].animeKind != atlasKind)
			{
				continue;
			}
			mMapSsaData[i] = null;
			mMapSsaRefCount[i] = 0;
		}
		
		cachedMapAnimeAtlas.Remove(_atlasNumber);
		
		++mapAnimationDustNum;
		
		return true;
	}
	
	public static void UnloadAllMapAnimation()
	{
		for(int i = 0; i < mMapSsaData.Length; ++i)
		{
			mMapSsaData[i] = null;
			mMapSsaRefCount[i] = 0;
		}
		cachedMapAnimeAtlas.Clear();
	}
	
	public static void UnloadNoNeedMapAnimation()
	{
		// Keys are copied first because UnloadMapAnimation removes entries, which would break
		// enumeration of the live key collection.
		int[] atlasKeys = cachedMapAnimeAtlas.Keys.ToArray();
		for(int i = 0; i < atlasKeys.Length; ++i)
		{
			if(cachedMapAnimeAtlas[atlasKeys[i]] == GameMain.MAPANIMATIONATLAS_STATUS.NONEED)
			{
				UnloadMapAnimation(atlasKeys[i]);
			}
		}
	}
	
	public static void SetAllMapAnimationNoNeed()
	{
		int[] atlasKeys = cachedMapAnimeAtlas.Keys.ToArray();
		for(int i = 0; i < atlasKeys.Length; ++i)
		{
			cachedMapAnimeAtlas[atlasKeys[i]] = GameMain.MAPANIMATIONATLAS_STATUS.NONEED;
		}
	}
	
	public static void CheckAndClearMapAnimationDust()
	{
		// Unity's unused-asset unload runs once at least two atlas unloads have been counted. The
		// counter is not reset here, so every later call unloads again.
		if(mapAnimationDustNum >= 2)
		{
			Resources.UnloadUnusedAssets();
		}
	}
	
	
	public static void DebugMapAnimation()
	{
		int[] atlasKeys = cachedMapAnimeAtlas.Keys.ToArray();
		// Logs at error level, one line per tracked atlas status.
		JALTAROLog.E("DebugMapAnimation");
		for(int i = 0; i < atlasKeys.Length; ++i)
		{
			JALTAROLog.E("cachedMapAnimeAtlas[" + atlasKeys[i] + "] = " + cachedMapAnimeAtlas[atlasKeys[i]]);
		}
	}
	

	
	public static SsAnimation LoadCompanionAnimation(string ssaName)
	{
		SsAnimation ret = null;
		// The async loader runs under CoroutineWithData with no owner, and its result is read
		// straight away instead of being waited on.
		CoroutineWithData cd = new CoroutineWithData(null, LoadCompanionAnimationAsync(ssaName));
		ret = cd.result as SsAnimation;
		return ret;
	}

	public static IEnumerator LoadCompanionAnimationAsync(string ssaName)
	{
		SsAnimation anime;
		if (mCompanionSsaData.TryGetValue (ssaName, out anime) && anime != null)
		{
			yield return anime;
			yield break;
		}
		
		ResourceRequest _req = Resources.LoadAsync ("Animation/Companion/" + ssaName + "_ssa", typeof(SsAnimation));
		yield return _req;
		
		anime = _req.asset as SsAnimation;
		if (anime != null)
		{
			mCompanionSsaData [ssaName] = anime;
		}

		yield return anime;
	}

	public static bool IsLoadedCompanionAnimation(string ssaName)
	{
		bool result = false;

		SsAnimation anime;
		if (mCompanionSsaData.TryGetValue(ssaName, out anime))
		{
			result = true;
		}

		return result;
	}

	public static void UnloadCompanionAnimation(string ssaName)
	{
		// Only the cached reference is forgotten; the asset itself is not unloaded here.
		SsAnimation anime;
		if (mCompanionSsaData.TryGetValue(ssaName, out anime))
		{
			mCompanionSsaData.Remove (ssaName);
		}
	}
	
	
	
	public static bool IsEmbeddedCompanion(int companionIndex)
	{
		// Companion index 0 is the embedded one, which PreloadCompanionAnimation also skips.
		return companionIndex == 0;
	}

	public IEnumerator PreloadEmbeddedCompanionAnimation(int companionIndex)
	{
		return PreloadEmbeddedCompanionAnimation(companionIndex, false);
	}
	public IEnumerator PreloadEmbeddedCompanionAnimation(int companionIndex, bool force)
	{
		if(!force && companionIndex == mPreloadCompanionIndex)
		{
			yield return 1;
			yield break;
		}
		
		CompanionData data = mCompanionData[ companionIndex ];
		List<string> animelist = new List<string>(){
			data.idle0, data.idle1, data.idle2
			,data.lose, data.hit, data.hurry
			,data.duck, data.stand
		};

		for (int i = 0, max = animelist.Count; i < max; i++) 
		{
			StartCoroutine( LoadCompanionAnimationAsync( animelist[i] ) );
		}
		
		yield return 1;
	}


	public IEnumerator PreloadCompanionAnimation(int companionIndex)
	{
		return PreloadCompanionAnimation(companionIndex, false);
	}
	public IEnumerator PreloadCompanionAnimation(int companionIndex, bool force)
	{
		if(!force && companionIndex == mPreloadCompanionIndex)
		{
			yield return 1;
			yield break;
		}
	    
		CompanionData data = mCompanionData[ companionIndex ];
		
		// 古いキャッシュを破棄する
		{
			// Keys are copied so values can be nulled while looping.
			List<string> _keys = new List<string>(mPreloadCompanionSsaData.Keys);
			foreach(string key in _keys)
			{
				mPreloadCompanionSsaData[key] = null;
			}
			mPreloadCompanionSsaData.Clear();
			
			yield return 0;
			
			_keys = new List<string>(mPreloadResourceHolder.Keys);
			foreach(string key in _keys)
			{
				JALTAROSsDefaultResolver resolver = mPreloadResourceHolder[key];
				if(resolver != null)
				{
					// Each resolver's Clear is awaited to completion before the resolver is
					// disposed.
					yield return StartCoroutine(resolver.Clear(false, false));
					resolver.Dispose();
				}
				mPreloadResourceHolder[key] = null;
			}
			mPreloadResourceHolder.Clear();
			
			yield return 0;
		}
		
		// 事前ロード
		
		// 胡葉だけの場合はロードする必要がないので終了
		if (companionIndex == 0)
		{
			yield return 1;
			yield break;
		}
		
		// まとめてリクエスト
		List<string> animelist = new List<string>(){
			data.idle0, data.idle1, data.idle2
				,data.lose, data.hit, data.hurry
				,data.duck, data.stand
		};
		
		for(int i = 0; i < animelist.Count;++i)
		{
			string ssaName = animelist[i];
			
			// Empty or "NONE" names are skipped; they do not count as failures.
			if(string.IsNullOrEmpty(ssaName) || "NONE".Equals(ssaName))
			{
				continue;
			}
			
			CoroutineWithData _cwd = new CoroutineWithData(this, GetPreloadCompanionAnimationAsync(ssaName));
			yield return _cwd.coroutine;
			
			SsAnimation anime = _cwd.result as SsAnimation;
			// Stops at the first animation that fails to load. Animations loaded before it stay
			// cached, but mPreloadCompanionIndex keeps its old value.
			if(anime == null)
			{
				yield return 0;
				yield break;
			}
		}
		
		// Recorded only after every animation has loaded, so a failed preload is retried next time
		// even without force.
		mPreloadCompanionIndex = companionIndex;

		yield return 1;
	}
	
	public SsAnimation GetPreloadCompanionAnimation(string ssaName)
	{
		// Returns null for empty or "NONE" names. Otherwise it reads the async loader's result
		// straight away through an ownerless CoroutineWithData.
		if(string.IsNullOrEmpty(ssaName) || "NONE".Equals(ssaName))
		{
			return null;
		}
		
		CoroutineWithData _cwd = new CoroutineWithData(null, GetPreloadCompanionAnimationAsync(ssaName));
		SsAnimation anime = _cwd.result as SsAnimation;
		return anime;
	}
	public IEnumerator GetPreloadCompanionAnimationAsync(string ssaName, JALTAROSsDefaultResolver _resolver = null)
	{
		// A cached animation is reused as is. Otherwise one resolver per root folder of the name
		// is shared through mPreloadResourceHolder. When the caller supplies _resolver, that
		// resolver is used instead, and neither it nor the loaded animation is stored. A failed
		// load ends without yielding an animation.
		SsAnimation anime = null;
		// すでに存在していたらそのまま使う
		if(mPreloadCompanionSsaData.TryGetValue(ssaName, out anime) && anime != null)
		{
		}
		else
		{
			string prefix = PathUtil.GetRootFolder(ssaName);
			
			JALTAROSsDefaultResolver resolver = null;
			if(_resolver == null)
			{
				if(!mPreloadResourceHolder.TryGetValue(prefix, out resolver))
				{
					resolver = new JALTAROSsDefaultResolver(this, System.IO.Path.Combine(JALTAROUnity.getResourceDLPath(), "Companion/" + prefix ));
					mPreloadResourceHolder[prefix] = resolver;
				}
			}
			else
			{
				resolver = _resolver;
			}
			
			if(resolver == null)
			{
				yield break;
			}
			
			// The animation file is expected at the download path under
			// "Companion/<name>_ssa.anim".
			string ssaPath = Path.Combine(JALTAROUnity.getResourceDLPath(), "Companion/" + ssaName + "_ssa.anim");
			IEnumerator iter = JALTAROSsUtil.LoadAsync(ssaPath, (_result, _path, _animRes) => {}, resolver);
			
			CoroutineWithData _cwd = new CoroutineWithData(this, iter);
			yield return _cwd.coroutine;

			anime = _cwd.result as SsAnimation;
			if(anime == null)
			{
				yield break;
			}
			
			if(_resolver == null)
			{
				mPreloadCompanionSsaData[ssaName] = anime;
			}
		}

		yield return anime;
	}
	
	public static bool CheckAsyncResult(object _result)
	{
		bool isOK = false;
		try
		{
			// Success means the result's string form is exactly "1". The int 1 and the string "1"
			// pass; null, 0 and any other object fail.
			isOK = (_result != null && "1".Equals(_result.ToString()));
		}
		catch(Exception)
		{
			isOK = false;
		}
		return isOK;
	}
	
	public static SsAnimation LoadMPWoodStockAnimation(string ssaName)
	{
		// Loads synchronously from "Animation/<name>_ssa" and caches whatever comes back, null
		// included. A missing asset is therefore not retried, and IsLoadedMPWoodStockAnimation
		// reports it as loaded until it is unloaded.
		SsAnimation ret;
		if(!mMPWoodStockSsaData.TryGetValue(ssaName, out ret))
		{
			ret = Resources.Load("Animation/"+ssaName+ "_ssa", typeof(SsAnimation)) as SsAnimation;
			mMPWoodStockSsaData.Add(ssaName, ret);
		}
		return ret;
	}
	public static bool IsLoadedMPWoodStockAnimation(string ssaName)
	{
		bool result = false;
		SsAnimation anime;
		if (mMPWoodStockSsaData.TryGetValue(ssaName, out anime))
		{
			result = true;
		}
		return result;
	}
	public static void UnloadMPWoodStockAnimation(string ssaName)
	{
		SsAnimation anime;
		if (mMPWoodStockSsaData.TryGetValue(ssaName, out anime))
		{
			mMPWoodStockSsaData.Remove(ssaName);
		}
	}

    #region Notification Handler
    void OnNotification_ScheduleLogin()
	{
		// 特に通知項目無し
	}
    void OnNotification_ScheduleStatus()
    {
		// Schedules up to two notifications: when the next roadblock opens, and when lives are
		// full again.
		if (mPlayer == null)
		{
			return;
		}
		
		// 次のステージ/ダンジョンレベルが解放される時間
		{
			// Applies only when the player's roadblock level is the current playable limit and
			// below the maximum level, meaning progress is actually blocked.
			if (mPlayer.RoadblockReachLevel == mPlayer.PlayableMaxLevel && mPlayer.RoadblockReachLevel < mPlayer.MaxLevel)
			{
				if (System.DateTime.Now < mPlayer.LastReachRoadBlockOpenDate)
				{
					// Adding 0.5 before truncating rounds to whole seconds: 2.6 s gives 3, and 0.4
					// s gives 0, which is skipped.
					int diff = (int)((mPlayer.LastReachRoadBlockOpenDate - System.DateTime.Now).TotalSeconds + 0.5);
					if (diff >= 1) // 1秒以上の場合のみ
					{
						string title = Localization.Get("Notification_Title");
						string message;
						// The message key switches to its 01 variant once PlayableMaxLevel exceeds
						// 180.
						if (mPlayer.PlayableMaxLevel > 180)
						{
							message = Localization.Get("Notification_Desc_RoadBlockOpen01");
						}
						else
						{
							message = Localization.Get("Notification_Desc_RoadBlockOpen00");
						}
						
						NotificationManager.scheduleNotificationByID(1, message, title, diff);
					}
				}
			}
		}

		// ライフフル回復通知
		{
			DateTime recover = GetFullRecoverDateTime();
			
			// The epoch means full lives or no player, so there is nothing to schedule.
			if (recover == DateTimeUtil.UnitTimeEpoch)
			{
				return;
			}
			
			int diff = (int)((recover - System.DateTime.Now).TotalSeconds + 0.5);
			
			if (diff < 1)
			{
				return;
			}
			
			string title = Localization.Get("Notification_Title");
			string message;
			if (mPlayer.PlayableMaxLevel > 180)
			{
				message = Localization.Get("Notification_Desc_HeartFullRecover01");
			}
			else
			{
				message = Localization.Get("Notification_Desc_HeartFullRecover00");
			}
			
			// Unlike the roadblock notice, this one is scheduled without an ID.
			NotificationManager.scheduleNotification(message, title, diff);
		}
    }
    #endregion

	void InitNetwork()
	{
		// Constants load first, then cloud transfer, then server event handlers, profiles and the
		// Network instance. TermNetwork must remove each handler added here. The notification
		// switch reads mOptions, so options must be loaded beforehand.
		Network.NetworkConstants = NetworkConstants_Android.Load();

		// クラウド初期化
		TransferDataControl = new TransferPlayerData();
		TransferDataControl.Init();
		
		Server.GetEntryEvent	+= Server_OnGetEnrty;
		
		Server.RegisterToJiveEvent += Server_OnRegisterToJive;
		Server.SendDeviceTokenEvent	+= Server_OnSendDeviceToken;

		Server.GetGameInfoEvent	  += Server_OnGetGameInfo;
		Server.GetEventScheduleEvent  += Server_OnGetEventSchedule;
		
		Server.SetStageClearDataEvent	+= Server_OnSetStageClearData;
		// Normal and event stage clears share one handler.
		Server.SetEventStageClearDataEvent += Server_OnSetStageClearData;
		
		Server.RankingStatusEvent		+= Server_OnRankingStatus;
		Server.RankingGetRankEvent 	+= Server_OnRankingGetRank;

		mNetworkProfile		= new NetworkProfile();
		mUserProfile		= new UserProfile();

		Network.NetworkInterface = this;
		Network.CreateInstance(this.gameObject);

		// iOS/Android
		NotificationManager.IsNotificationEnabled = mOptions.UseNotification;
		NotificationManager.OnLoginSchedule += OnNotification_ScheduleLogin;
		NotificationManager.OnStatusSchedule += OnNotification_ScheduleStatus;
		
		
		// The request intervals are copied into public static properties, so they can be changed
		// at run time without touching Constants.
		GET_GAME_INFO_FREQ		= Constants.GET_GAME_INFO_FREQ;
		GET_SUPPORT_FREQ		= Constants.GET_SUPPORT_FREQ;
		GET_GIFT_FREQ			= Constants.GET_GIFT_FREQ;
		GET_FRIEND_FREQ			= Constants.GET_FRIEND_FREQ;
		GET_SOCIAL_FREQ			= Constants.GET_SOCIAL_FREQ;
		GET_FRIEND_ICON_FREQ	= Constants.GET_FRIEND_ICON_FREQ;
		GET_ONE_ICON_FREQ		= Constants.GET_ONE_ICON_FREQ;
		GET_RANK_REWARD_FREQ    = Constants.GET_RANK_REWARD_FREQ;
	}

	void Server_OnSendDeviceToken(int result)
	{
		JALTAROLog.D("Server_OnSendDeviceToken: " + Server_Result(result));
		// The init wait is released whatever the result, so startup continues even when sending
		// the token fails.
		init_step_wait	= false;
	}

	void TermNetwork()
	{
		// Removes the same handlers InitNetwork added, disposes the transfer control, then
		// forwards application quit to the Network instance when one exists.
		JALTAROLog.I("[TERM]@@@@ TermNetwork");

		Server.GetEntryEvent	-= Server_OnGetEnrty;

		Server.RegisterToJiveEvent -= Server_OnRegisterToJive;
		Server.SendDeviceTokenEvent	-= Server_OnSendDeviceToken;
		
		Server.GetGameInfoEvent       -= Server_OnGetGameInfo;
		Server.GetEventScheduleEvent -= Server_OnGetEventSchedule;
		
		Server.SetStageClearDataEvent     -= Server_OnSetStageClearData;
		Server.SetEventStageClearDataEvent -= Server_OnSetStageClearData;
		
		Server.RankingStatusEvent        -= Server_OnRankingStatus;
		Server.RankingGetRankEvent   -= Server_OnRankingGetRank;
		
		NotificationManager.OnLoginSchedule -= OnNotification_ScheduleLogin;
		NotificationManager.OnStatusSchedule -= OnNotification_ScheduleStatus;
		
		if(TransferDataControl != null)
		{
			TransferDataControl.Dispose();
		}

		JALTAROLog.I("TermNetwork: " + IsQuitting + " " + IsTerminated);
		if(Network.Instance != null)
		{
			Network.Instance.OnApplicationQuit();
		}
	}

	public static string Server_Result(int result)
	{
		return Server.ResultString(result);
	}

	// WEBアクセス禁止かどうか
	public static bool IsResourceDLEnable()
	{
		GameMain gm = GameMain.Instance;
		// Defaults to allowed: downloads are blocked only when a profile exists and
		// resource_dl_flag is 0.
		if (gm.mNetworkProfile != null && gm.mNetworkProfile.resource_dl_flag == 0)
		{
			return false;
		}
		
		return true;
	}
	
	// ブラウザ起動許可
	public static bool IsBrowserEnable()
	{
		GameMain gm = GameMain.Instance;
		// Defaults to denied, unlike downloads: a loaded profile with browser_flag 1 is required.
		if (gm.mNetworkProfile != null && gm.mNetworkProfile.browser_flag == 1)
		{
			return true;
		}
		
		return false;
	}

	public static bool IsSNSInviteEnabled(BIJSNS _sns = null)
	{
		GameMain gm = GameMain.Instance;
		// Enabled only when a loaded profile has sns_inv equal to 1.
		if (gm.mNetworkProfile != null && gm.mNetworkProfile.sns_inv == 1)
		{
			return true;
		}
		
		return false;
	}

	public static bool IsGoogleEnabled()
	{
		GameMain gm = GameMain.Instance;
		// Enabled only when a loaded profile has google_flag equal to 1.
		if (gm.mNetworkProfile != null && gm.mNetworkProfile.google_flag == 1)
		{
			return true;
		}
		
		return false;
	}

	public static bool IsGPEnabled(GameMain.GP_FLAG flag)
	{
		GameMain gm = GameMain.Instance;
		if (gm.mNetworkProfile != null)
		{
			// Bitmask test that is true if any bit of flag is set. Example: gp_flag 5 (binary 101)
			// with flag 4 gives true, with flag 2 gives false.
			return (gm.mNetworkProfile.gp_flag & (int)flag) != 0;
		}
		return false;
	}

	public static bool IsGPGSEnabled(GameMain.GPGS_FLAG flag)
	{
		GameMain gm = GameMain.Instance;
		if (gm.mNetworkProfile != null)
		{
			// Same any-bit test as IsGPEnabled, applied to gpgs_flag; with no profile the result
			// is false.
			return (gm.mNetworkProfile.gpgs_flag & (int)flag) != 0;
		}
		return false;
	}

	public static long GET_GAME_INFO_FREQ
	{
		set; get;
	}
	public static long GET_SUPPORT_FREQ
	{
		set; get;
	}
				
	public static long GET_GIFT_FREQ
	{
		set; get;
	}
				
	public static long GET_FRIEND_FREQ
	{
		set; get;
	}
				
	public static long GET_SOCIAL_FREQ
	{
		set; get;
	}
				
	public static long GET_FRIEND_ICON_FREQ
	{
		set; get;
	}
				
	public static long GET_ONE_ICON_FREQ
	{
		set; get;
	}
		
	public static long GET_RANK_REWARD_FREQ
	{
		set; get;
	}

    public static bool CanCommunication()
	{
        // Requires the game to be playable, a loaded player and at least one cleared level. A
        // brand-new player therefore gets false.
        if (!IsPlayable)
        {
            return false;
        }

		GameMain gm = SingletonMonoBehaviour<GameMain>.Instance;

		if (gm.mPlayer == null)
		{
			return false;
		}

		if (gm.mPlayer.ClearLevel < 1)
		{
			return false;
		}

		return true;
	}

		
	public static DateTime? ServerTime
	{
		// The setter is private, so only GameMain can assign it; until then it is null.
		private set;
		get;
	}
}
