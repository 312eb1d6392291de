/*
 * Boots, drives and shuts down the game's main singleton object. Awake and AwakeSingleton set up
 * the native layer, frame timing and subsystems, and the Start coroutine resets the boot flags,
 * registers with the native layer, loads localization and constants, and then runs BootLoadProc.
 * Each frame, Update shows or hides the networking indicator, advances player timers once boot is
 * done, and turns raw mouse, touch and Escape input into held state plus one-frame triggers.
 * Quitting runs once through a guarded coroutine that tears things down and then ends the process.
 * Pause and resume store and restore timers and contact the server again, and the remaining
 * members handle options, SNS ids, invite rewards and screen locking.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Facebook.MiniJSON;
using Facebook.Unity;


public partial class GameMain : SingletonMonoBehaviour<GameMain>
    , NetworkInterface
{
	#region Unity Engine
	protected override void Awake()
	{
		base.Awake();
		InternetReachability.Init();
		SDNative.Instance.Init();
	}
	void AwakeSingleton()
	{
		FirebasePlugins.Init();
		Application.runInBackground = false;
		Application.targetFrameRate = Def.TARGET_FRAMERATE;
		Time.timeScale = 1.0f;
		// Seconds allowed per frame. A target rate of -1 means the platform default, so the Def
		// rate is used instead; a rate of 60 gives about 0.0167.
		FRAME_MAX_TIME = 1.0f / (Application.targetFrameRate == -1 ? Def.TARGET_FRAMERATE : Application.targetFrameRate);

		Graphics = new SDGraphics();
		Sound = new SDSound(this);
		Gift = new SDGift(this);
		FriendRanking = new SDFriendRanking(this);
		Tips = new SDTips(this);
		MedalStore = new MedalStore(this);
		mTutorial = new TutorialManager(this);
	}

	IEnumerator Start()
	{
		Screen.fullScreen = false;

		// Reset on every start so that code checking the boot state waits for the boot sequence
		// below.
		IsBootLogoFinished = false;
		IsBootLoaded = false;
		IsFirstTitleDisped = false;

		IsFirstPlayFromStartup = true;

		mEventInfo = null;
		mTrialEventInfo = null;
		mStampBonusInfo = null;

		mSlideMenuOpen = true;

		Graphics.InitScreen();

		// The registered GUID is handed to the native layer at setup. Its callback comes back by
		// name to JALTAROUnity_callback, so that method name must not change.
		string ud = Network.RegisteredGUID;

		JALTAROLog.I("@@@ JALTAROUnity.setup: " + gameObject.name);

		JALTAROUnity.setup(this.gameObject.name, "JALTAROUnity_callback", ud);

		// Hides the native temp and data directories from media scanning; a directory that does
		// not exist is skipped.
		CreateNomediaFile(JALTAROUnity.getTempPath());
		CreateNomediaFile(JALTAROUnity.getDataPath(false));

		mInputEnable = true;

		TextAsset locTa = Resources.Load("Localization/Language") as TextAsset;
		Localization.Load(locTa);
		Localization.language = "Language";

		// The yields spread the startup work over several frames before the long BootLoadProc
		// runs.
		yield return null;
		// The cast keeps only the low 32 bits of the tick count, so the seed changes from launch
		// to launch.
		UnityEngine.Random.InitState((int)DateTime.Now.Ticks);
		Constants.Load();

		yield return null;

		yield return null;
		// Start does not finish until BootLoadProc has run to the end.
		yield return StartCoroutine(this.BootLoadProc());
	}

	public void JALTAROUnity_callback()
	{
		// Only logs the locale codes reported by the native layer, then hands setup to the social
		// manager when one exists.
		JALTAROLog.I("@@@ JALTAROUnity.setup callback !!! :: " + GameMain.IsBootLoaded);
		JALTAROLog.I("JALTAROUnity: Language Code: " + JALTAROUnity.getLanguageCode());
		JALTAROLog.I("JALTAROUnity: Country Code: " + JALTAROUnity.getCountryCode());
		JALTAROLog.I("JALTAROUnity: Mobile Country Code: " + JALTAROUnity.getMobileCountryCode());
		if(Network.SocialManager == null)
		{ return; }
		SocialManager.Instance.OnSetup();
	}

	private void Update()
	{
		// Ratio of this frame's real duration to the target frame duration. With a target of 60, a
		// 0.0333 s frame gives 2.0, so per-frame motion can be scaled to match.
		frameDeltaMul = Time.deltaTime / (1.0f / Application.targetFrameRate);

		Graphics.Update();

		if (IsBootLoaded)
		{
			// The indicator appears only after networking has run for more than 0.5 s, measured
			// from mConnectingStart. StartConnectingDisp sets that value only when it first
			// creates the indicator object.
			if (Server.IsNetworking)
			{
				float t = (Time.realtimeSinceStartup - mConnectingStart);
				if (IsConnectingDisp() == false && t > 0.5f)
					StartConnectingDisp();
			}
			else
			{
				if (IsConnectingDisp())
					FinishConnectingDisp();
			}

			// Player timers advance only after boot and only while a player exists. Lives are
			// updated before the over-max check so that check sees this frame's regeneration.
			if (mPlayer != null)
			{
				mPlayer.TotalPlayTime += Time.deltaTime;

				mPlayer.UpdateLifeCount(Time.deltaTime);

				///マックス回復を超えて回復している分を、自然回復中は減らしていく			
				mPlayer.CheckMaxLifeUpLost();

				if (mPlayer.InfiniteLife)				{
					mPlayer.UpdateInfiniteLife(Time.deltaTime);
				}

				mPlayer.UpdateEvent4PUBoosterTimer(Time.deltaTime);

				mPlayer.UpdateLimitedPcoSaveData();

			}

			TransferDataControl.UpdateCacheTime();
		}

		// The triggers last one frame. They are cleared here before InputCheck may set them again,
		// so other code sees a trigger until this object's next Update.
		if (mTouchDownTrg) { mTouchDownTrg = false; }
		if (mTouchUpTrg) { mTouchUpTrg = false; }

		if (mBackKeyTrg) { mBackKeyTrg = false; }

		if (mInputEnable)
		{
			InputCheck();
		}
		else
		{
			// With input disabled, held state is dropped and the old position is synced, so
			// re-enabling input starts with no press and no drag distance.
			mTouchCnd = false;
			mTouchWasDrag = false;
			mTouchTime = 0;
			mTouchTimeSec = 0;
			mTouchPosOld = mTouchPos;
			mBackKeyCnd = false;
		}
	}

	void InputCheck()
	{
		// The UI camera's mouse setting picks mouse polling or touch polling; only one of them
		// runs per frame.
		if (Graphics.mUICamera.useMouse)
		{
			// マウス検知
			if (Input.GetMouseButton(0))
			{
				Vector3 pos = Input.mousePosition;
				mTouchPosOld = mTouchPos;
				mTouchPos = new Vector2(pos.x, pos.y);
				// A press edge sets the down trigger and starts a new press with no drag recorded.
				if (mTouchCnd == false)
				{
					mTouchDownTrg = true;
					mTouchWasDrag = false;
				}
				mTouchCnd = true;
				// mTouchTime counts frames held, and mTouchTimeSec adds up real seconds held.
				mTouchTime++;
				mTouchTimeSec += Time.deltaTime;

				// ドラッグ状態を検知し保持（mTouchWasDrag が true になると送りっぱ）
				if (!mTouchDownTrg && mTouchPosOld != mTouchPos)
					mTouchWasDrag = true;
			}
			else
			{
				// A release edge sets the up trigger only when a press was held on the frame
				// before.
				if (mTouchCnd)
				{
					mTouchUpTrg = true;
				}
				mTouchCnd = false;
				mTouchWasDrag = false;
				mTouchTime = 0;
				mTouchTimeSec = 0;
				mTouchPosOld = mTouchPos;
			}
		}
		else
		{
			// マルチタッチしている数
			mTouchCount = Input.touchCount;

			// Only the first touch is tracked for position and phase; mTouchCount still reports
			// all touches.
			if (Input.touchCount > 0)
			{
				Touch t = Input.GetTouch(0);
				mTouchPosOld = mTouchPos;
				mTouchPos = t.position;

				// タッチ座標の更新
				if (t.phase == TouchPhase.Began)
				{
					mTouchDownTrg = true;
					mTouchCnd = true;
				}
				else if (t.phase == TouchPhase.Ended)
				{
					mTouchUpTrg = true;
					mTouchCnd = false;
					mTouchTime = 0;
					mTouchTimeSec = 0;
				}
				else if (t.phase == TouchPhase.Stationary)
				{
					mTouchCnd = true;
					mTouchTime++;
					mTouchTimeSec += Time.deltaTime;
				}
				else if (t.phase == TouchPhase.Moved)
				{
					// A move counts as a drag only beyond 10 pixels in one frame, and a drag
					// resets the hold timers. For example, (100,100) to (106,108) is exactly 10,
					// so it is still treated as holding.
					float dx = mTouchPosOld.x - mTouchPos.x;
					float dy = mTouchPosOld.y - mTouchPos.y;
					float d = Mathf.Sqrt(dx * dx + dy * dy);
					if (d > 10.0f)
					{
						mTouchCnd = true;
						mTouchWasDrag = true;
						mTouchTime = 0;
						mTouchTimeSec = 0;
					}
					else
					{
						mTouchCnd = true;
						mTouchTime++;
						mTouchTimeSec += Time.deltaTime;
					}
				}
				else
				{
					// The only remaining phase is Canceled, which clears the whole press.
					mTouchCnd = false;
					mTouchWasDrag = false;
					mTouchTime = 0;
					mTouchTimeSec = 0;
				}
			}
			else
			{
				mTouchCnd = false;
				mTouchWasDrag = false;
				mTouchTime = 0;
				mTouchTimeSec = 0;
				mTouchPosOld = mTouchPos;
			}
		}

		// Escape is also what the Android back key reports. It uses the same edge detection as a
		// press, so holding it fires only one trigger.
		if (Input.GetKey(KeyCode.Escape))
		{
			if (!mBackKeyCnd)
			{
				mBackKeyTrg = true;
			}
			mBackKeyCnd = true;
		}
		else
		{
			mBackKeyCnd = false;
		}
	}
	#endregion

	#region UIログイン制御
	#region LockScreen
	public static void DebugLockScreen(float delay, float duration)
	{
		// After delay seconds, shows the marketing lock view with a null argument, then closes it
		// after a further duration seconds.
		Instance.StartCoroutine(DoDebugLockScreen(delay, duration));
	}
	private static IEnumerator DoDebugLockScreen(float delay, float duration)
	{
		JALTAROLog.D("DoDebugLockScreen 1");
		yield return new WaitForSeconds(delay);
		JALTAROLog.D("DoDebugLockScreen 2");
		Instance.OnMarketingViewShow(null);
		JALTAROLog.D("DoDebugLockScreen 3");
		yield return new WaitForSeconds(duration);
		JALTAROLog.D("DoDebugLockScreen 4");
		Instance.OnMarketingViewClose(null);
		JALTAROLog.D("DoDebugLockScreen 5");
	}

	public void LockScreen()
	{
		// Input is disabled in both the game and the native layer. The mask below is created only
		// once, so repeated calls just keep the lock.
		mInputEnable = false;
		JALTAROUnity.enableInput(false);

		if (mInputMaskSprite == null)
		{
			GameObject itemCanvasObject = Camera.main.gameObject;
			JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
			mInputMaskSprite = Util.CreateSprite("Mask", itemCanvasObject, atlas);
			Util.SetSpriteInfo(mInputMaskSprite, "2", 100, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
			mInputMaskSprite.type = UIBasicSprite.Type.Advanced;
			mInputMaskSprite.leftType = mInputMaskSprite.rightType = mInputMaskSprite.topType = mInputMaskSprite.bottomType = mInputMaskSprite.centerType = UIBasicSprite.AdvancedType.Sliced;
			mInputMaskSprite.SetDimensions(Def.FADE_SCREEN_X, Def.FADE_SCREEN_Y);
			// A half-transparent black full-screen sprite with a collider, so touches land on the
			// mask instead of the UI behind it.
			mInputMaskSprite.color = new Color(0f, 0f, 0f, 0.5f);
			NGUITools.AddWidgetCollider(mInputMaskSprite.gameObject);
			BoxCollider bc = mInputMaskSprite.gameObject.GetComponent<BoxCollider>();
			bc.center = new Vector3(bc.center.x, bc.center.y, bc.center.z - 10f);
		}
	}
	public void UnlockScreen()
	{
		// Works even if LockScreen was never called; input is always turned back on.
		if (mInputMaskSprite != null)
		{
			DestroyImmediate(mInputMaskSprite.gameObject);
			mInputMaskSprite = null;
		}

		JALTAROUnity.enableInput(true);
		mInputEnable = true;
	}
	#endregion
	#endregion	

	#region ApplicationQuit
	/// <summary>
	/// Set when the quit sequence starts and never cleared, so later quit requests are ignored.
	/// </summary>
	public static bool IsQuitting
	{
		get;
		private set;
	}
	/// <summary>
	/// Set only after the teardown wait in DelayedQuit, just before the URL is opened and the app
	/// quits.
	/// </summary>
	public static bool IsTerminated
	{
		get;
		private set;
	}
	public static void ApplicationQuit()
	{
		ApplicationQuit(null);
	}
	public static void ApplicationQuit(string openURL)
	{
		Instance.DoApplicationQuit(openURL);
	}
	private void DoApplicationQuit(string openURL)
	{
		// The guard makes repeated quit requests do nothing. Reachability is disposed at once,
		// before the coroutine's first frame.
		if (!IsQuitting)
		{
			IsQuitting = true;

			InternetReachability.Dispose();

			StartCoroutine(DelayedQuit(openURL));
		}
	}
	/// <summary>
	/// Waits one frame, then tears down network, marketing and graphics. It polls every 0.05 s for
	/// up to 0.5 s while IsWaitForQuit stays true, and the pause and resume processes clear that
	/// flag to end the wait early.
	/// </summary>
	IEnumerator DelayedQuit(string openURL)
	{
		JALTAROLog.I("[TERM]@@@@ DelayedQuit");

		IsWaitForQuit = true;

		float waitTime = 0.0f;

		yield return 0;

		TermNetwork();
		TermMarketing();
		if (Graphics != null)
		{
			Graphics.Dispose();
		}

		float startTime = Time.realtimeSinceStartup;
		waitTime = 0.0f;
		do
		{
			yield return new WaitForSeconds(0.05f);
			waitTime = Time.realtimeSinceStartup - startTime;
		}
		while (waitTime < 0.5f && IsWaitForQuit);

		// Marks the app terminated before the optional URL is opened, so OnApplicationQuit does
		// not start a second quit.
		IsTerminated = true;

		if (!string.IsNullOrEmpty(openURL))
		{
			JALTAROLog.I("[TERM]@@@@ DelayedQuit OpenURL=" + openURL);
			Application.OpenURL(openURL);
			yield return 0;
		}

		JALTAROLog.I("[TERM]@@@@ Terminated");

		Application.Quit();
		yield return new WaitForSeconds(0.5f);
		// If Application.Quit has not ended the process within 0.5 s, the thread objects are
		// disposed and the process is killed.
		Process p = Process.GetCurrentProcess();
		ProcessThread[] t = new ProcessThread[p.Threads.Count];
		p.Threads.CopyTo(t, 0);
		for (int i = 0; i < t.Length; i++)
		{
			t[i].Dispose();
		}
		p.Kill();
	}

	#region OnApplicationQuit
	void OnApplicationQuit()
	{
		// The remaining infinite-life time is stored first, whether or not a quit is already
		// running.
		if (mPlayer != null)
			mPlayer.SetInfinitLifeRemainTime();

		var terminate = IsTerminated || IsQuitting;
		JALTAROLog.I("[TERM]@@@@ OnApplicationQuit : " + terminate);
		if (terminate)
		{
			JALTAROLog.I("[TERM]@@@@ OnApplicationQuit was already quited.");
			return;
		}
		else
		{
			ApplicationQuit();
		}
	}
	#endregion
	#endregion

	#region OnApplication{Focus|Pause}
	// iOS ではスクリーンタップでまず OnApplicationFocus ＞ OnApplicationPause で呼ばれる。
	// 逆にサスペンドにするのは OnApplicationPause（true） ＞ OnApplicationFocus（false）
	// それと、ステータスバーをプル引き下げると focus=false 、引き戻すと focus=true、アイコンをフリックでビューの中から削除すると pause=true と挙動が見られる。
	void OnApplicationFocus(bool focusStatus)
	{
	}
	void OnApplicationPause(bool pauseStatus)
	{
		// Offer-wall pause handling and the particle flag reset run even before boot; everything
		// after the boot check does not.
		HandleOfferWallPause(pauseStatus);
		if(pauseStatus == false)
		{
			adrenoParticled = false;
		}

		if (IsBootLoaded == false)
		{ return; }

		JALTAROLog.I("[TERM]@@@@ OnApplicationPause : " + pauseStatus);
		if (pauseStatus)
		{
			// Running CDN downloads are aborted before the pause coroutine starts.
			mCDNDataDownloader.Abort();
			StartCoroutine(SingletonMonoBehaviour<GameMain>.Instance.CommonPauseProcess());
		}
		else
		{
			// サスペンドから解放されて最初の画面が映ってから resume する。（透明状態で通信されても良いことないと思うので。。
			StartCoroutine(SingletonMonoBehaviour<GameMain>.Instance.CommonResumeProcess());
		}
	}

	public IEnumerator CommonPauseProcess()
	{
		// Stores timers and marks the game unplayable. If the time-cheat check passes, it reports
		// server, local, last-play and future-cheat times as Unix seconds. It then records the
		// current local time as the last play time and ends any quit wait.
		JALTAROLog.D("[TERM]CommonPauseProcess");

		if (mPlayer != null)
			mPlayer.SetInfinitLifeRemainTime();
		IsPlayable = false;

		SingletonMonoBehaviour<Marketing>.Instance.SwrveOnPause();

		//時間チート確認
		if (mPlayer.CheckTimeCheatNoPenalty())
		{
			// Stays 0 when no server time is known yet.
			int serverTime = 0;
			if (ServerTime.HasValue)
				serverTime = (int)DateTimeUtil.DateTimeToUnixTimeStamp((DateTime)ServerTime);

			int localTime = (int)DateTimeUtil.DateTimeToUnixTimeStamp(System.DateTime.Now.ToUniversalTime());
			int LastTime = (int)DateTimeUtil.DateTimeToUnixTimeStamp(mPlayer.LastPlayTime.ToUniversalTime());
			int FutureLastPlayLocalCheatTime = (int)DateTimeUtil.DateTimeToUnixTimeStamp(mPlayer.FutureLastPlayLocalCheatTime.ToUniversalTime());

			if (mPlayer.FutureLastPlayLocalCheatTime == DateTimeUtil.UnitTimeEpoch)
				FutureLastPlayLocalCheatTime = 0;	// 1970/01/01を入れる必要がない場合はクリアする

			ServerCram.CheatUserSut(serverTime, localTime, LastTime, FutureLastPlayLocalCheatTime, 1);

		}

		// Stored after the cheat check, so the next check compares against this pause.
		mPlayer.LastPlayTime = System.DateTime.Now;

		IsWaitForQuit = false;
		yield break;
	}
	public IEnumerator CommonResumeProcess()
	{
		// Restores life and booster timers and sends the daily-active report before any loading
		// check. While loading, it returns without setting IsPlayable or IsWaitForQuit again.
		JALTAROLog.D("[TERM]CommonResumeProcess");

		if (mPlayer != null)
		{
			mPlayer.UpdateInfiniteLifeOnRestart(true);
		}

		if (mPlayer!=null && mPlayer.TrialEvent2SaveData!=null)
		{
			mPlayer.UpdateEvent4PUBoosterTimerOnRestart(true);
		}

		//CRAMDAU送信
		ServerCram.ServerCramDauSend(mPlayer.GetIntervalDay());

		if (GameState.isLoading)
		{
			yield break;
		}
		yield return null;

		// The server is contacted again only when resume contact is wanted, the entry check has
		// passed and registration has finished.
		if (IsNeedResumeServerConnect && mEntryCheckDone && IsDoneOfRegisterToJive)
		{
			// 引き継ぎ中はサーバ無いで処理する
			global::Player.TransferSourceState state = mPlayer.NowTransferSourceState;
			if ((state != global::Player.TransferSourceState.None) &&
				(state != global::Player.TransferSourceState.AlreadyTransfered))
			{
				// リジューム前にjive accountがあればトランザクション開始
				Server_RegisterToJive();

				// Waits frame by frame while the registration flag is false, before the game
				// becomes playable.
				while (IsDoneOfRegisterToJive == false)
				{
					yield return null;
				}
			}
			else
			{
				// ファイルリストチェック開始	---	EntryCheckVersion用
				Server_DLFilelistCheck();
				yield return null;


				Server_GetEntry();
				yield return null;

			}

		}


		IsPlayable = true;
		IsWaitForQuit = false;
	}
	#endregion

	#region ローディング/ネットワーク/ペ―ズ制御
	public void StartLoadingDisp()
	{
		JALTAROLog.I("### StartLoading");
		// The loading fade runs only before boot; afterwards only the flag changes.
		if (!IsBootLoaded)
		{
			SingletonMonoBehaviour<LoadingManager>.Instance.Out(LoadingManager.EFFECT.STARTUP);
		}

		_isLoading = true;
	}
	public bool IsLoadingDisp()
	{
		// Stays true until the flag is cleared and the loading fade has also finished.
		return _isLoading || !LoadingManager.Instance.IsFadeFinished();
	}
	public void FinishLoadingDisp()
	{
		JALTAROLog.I("### FinishLoading");
		if (!IsBootLoaded)
		{
			SingletonMonoBehaviour<LoadingManager>.Instance.In(LoadingManager.EFFECT.STARTUP);
		}

		_isLoading = false;
	}

	// ネットワーク処理中
	public void StartConnectingDisp()
	{
		JALTAROLog.I("### StartConnecting");

		// The prefab is created once and then reused. Each call makes it visible again and
		// restarts the connect animation from the start.
		if (mConnecting == null)
		{
			GameObject neko_ani = Resources.Load<GameObject>("Animation/_Connecting");
			mConnecting = GameObject.Instantiate(neko_ani, Vector3.zero, Quaternion.identity) as GameObject;
			mConnecting.name = "_Connecting";
			mConnectingStart = Time.realtimeSinceStartup;
		}

		mConnecting.SetActive(true);
		// コネクト中にアニメ リセットしていた
		Animator animator = mConnecting.GetComponent<Animator>();
		animator.Play("connect");
	}
	public bool IsConnectingDisp()
	{
		return (mConnecting != null && mConnecting.activeSelf);
	}
	public void FinishConnectingDisp()
	{
		JALTAROLog.I("### FinishConnecting");

		if (mConnecting != null)
		{
			mConnecting.SetActive(false);
		}
	}

	public void StartPauseDisp()
	{
		JALTAROLog.I("### StartPause");

		// Created once on first use, then only shown or hidden.
		if (mPause == null)
		{
			GameObject neko_ani = Resources.Load<GameObject>("Animation/_Pause");
			mPause = GameObject.Instantiate(neko_ani, Vector3.zero, Quaternion.identity) as GameObject;
			mPause.name = "_Pause";
		}

		mPause.SetActive(true);
	}
	public bool IsPauseDisp()
	{
		return (mPause != null && mPause.activeSelf);
	}
	public void FinishPauseDisp()
	{
		JALTAROLog.I("### FinishPause");

		if (mPause != null)
		{
			mPause.SetActive(false);
		}
	}

    #endregion

	#region CacheAll
	/// <summary>
	/// Deletes downloaded music files, wallpapers, comic bundles and intermediate marketing files,
	/// in that order.
	/// </summary>
	static public void ClearCacheFiles()
	{
		//マスターDL削除
		MusicDLUtils.DeleteDLFile(MusicDLUtils.DEL_TYPE.AllDLFile);

		//壁紙ダウンロードデータ削除
		Wallpaper.DeleteAllFromLocalStorage();

		//漫画ダウンロードデータ削除
		ComicABundleCache.DeleteAllFilesInStorage();

		//スウィープデータの中間データ削除
		DeleteSwrveIntermediateFiles();
	}
	#endregion

	#region DirectoryHide
	static public void CreateNomediaFile(string directoryPath)
	{
		// Writes a one-byte .nomedia file, the Android convention that keeps media scanners out of
		// a directory. It does nothing when the directory is missing or the file already exists.
		if (System.IO.Directory.Exists(directoryPath) != true)
			return;

		string filepath = System.IO.Path.Combine(directoryPath, ".nomedia");

		if (System.IO.File.Exists(filepath) != true)
			System.IO.File.WriteAllBytes(filepath, new byte[1]);
	}
	#endregion

	#region NetworkInterface
	public IOptions Options { get { return mOptions; } }
	public IPlayer Player { get { return mPlayer; } }
	public NetworkProfile NetworkProfile { get { return mNetworkProfile; } }
	public UserProfile UserProfile { get { return mUserProfile; } }

	public static Options LoadOptions(string path, string fileName)
	{
		// Any failure, including a missing file, is logged and gives null, so callers must treat
		// null as "no saved options".
		Options options = null;
		try
		{
			using (JALTARODataBinaryReader reader = new JALTARODataBinaryReader(System.IO.Path.Combine(path, fileName)))
			{
				options = global::Options.Deserialize(reader);
			}
		}
		catch (Exception e)
		{
			JALTAROLog.W("Load Options Failed.", e);
			options = null;
		}

		return options;
	}

	public void LoadOptions(bool isCanBoot)
	{
		JALTAROLog.V("Load Options");

		// A missing or unreadable file leads to new-player defaults. These are saved only when
		// boot is allowed, and otherwise they live only in memory.
		mOptions = LoadOptions(JALTARODataBinaryReader.GetBasePath(), Constants.OPTIONS_FILE);
		if (mOptions == null)
		{
			JALTAROLog.I("New Options");
			mOptions = global::Options.CreateForNewPlayer();
			if (isCanBoot)
			{
				SaveOptions();
			}
			else
			{
				JALTAROLog.I("CanBoot:false Options not save");
			}
			return;
		}

		JALTAROLog.V("Load Options Success!!");
		return;
	}
	#endregion

	#region SNS
	public static bool UpdateOptions(BIJSNS _sns, string id = "", string name = "")
	{
		// Stores the id and name in the slot for this SNS kind, in memory only. It returns false
		// for a null SNS or an unknown kind, and the default arguments clear the slot to empty
		// strings.
		if (_sns == null)
		{
			return false;
		}

		bool result = true;
		switch (_sns.Kind)
		{
			case SNS.Facebook:
				Instance.mOptions.Fbid = id;
				Instance.mOptions.FbName = name;
				break;
			case SNS.GooglePlus:
				Instance.mOptions.Gpid = id;
				Instance.mOptions.GpName = name;
				break;
			case SNS.GameCenter:
				Instance.mOptions.Gcid = id;
				Instance.mOptions.GcName = name;
				break;
			case SNS.Twitter:
				Instance.mOptions.Twid = id;
				Instance.mOptions.TwName = name;
				break;
			case SNS.GooglePlayGameServices:
				Instance.mOptions.Gpgsid = id;
				Instance.mOptions.GpgsName = name;
				break;
			default:
				result = false;
				break;
		}
		return result;
	}

	public static bool TryGetSNSUserInfo(BIJSNS _sns, out string id, out string name)
	{
		// The outputs stay null whenever false is returned.
		id = null;
		name = null;
		if (_sns == null)
		{
			return false;
		}

		bool result = true;
		switch (_sns.Kind)
		{
			case SNS.Facebook:
				id = Instance.mOptions.Fbid;
				name = Instance.mOptions.FbName;
				break;
			case SNS.GooglePlus:
				id = Instance.mOptions.Gpid;
				name = Instance.mOptions.GpName;
				break;
			case SNS.GameCenter:
				id = Instance.mOptions.Gcid;
				name = Instance.mOptions.GcName;
				break;
			case SNS.Twitter:
				id = Instance.mOptions.Twid;
				name = Instance.mOptions.TwName;
				break;
			case SNS.GooglePlayGameServices:
				id = Instance.mOptions.Gpgsid;
				name = Instance.mOptions.GpgsName;
				break;
			default:
				result = false;
				break;
		}
		return result;
	}

	public static List<string> GetInviteExcludeIds(BIJSNS _sns)
	{
		// Only Facebook is supported; other kinds give null, not an empty list.
		if (_sns.Kind != SNS.Facebook)
		{
			return null;
		}

		// The set removes duplicates between friends and users in cooldown.
		HashSet<string> excludeIds = new HashSet<string>();

		// 既にフレンドのユーザーは除外
		ICollection<KeyValuePair<string, MyFriend>> friends = Instance.mOptions.Friends;
		if (friends != null && friends.Count > 0)
		{
			foreach (KeyValuePair<string, MyFriend> pair in friends)
			{
				if (string.IsNullOrEmpty(pair.Key))
				{
					continue;
				}
				MyFriend friend = pair.Value;
				if (friend == null || string.IsNullOrEmpty(friend.Fbid))
				{
					continue;
				}
				JALTAROLog.I(string.Format("GetInviteExcludeIds: already friend = {0} {1}", friend.Fbid, friend.FbName));
				excludeIds.Add(friend.Fbid);
			}
		}

		// 招待のクールダウン中のユーザーは除外
		if (Instance.mOptions.LastInviteTime != null && Instance.mOptions.LastInviteTime.Count > 0)
		{
			foreach (KeyValuePair<string, DateTime> pair in Instance.mOptions.LastInviteTime)
			{
				if (string.IsNullOrEmpty(pair.Key))
				{
					continue;
				}
				DateTime lastInvite = pair.Value;
				long days = DateTimeUtil.BetweenDays0(lastInvite, DateTime.Now);
				long interval = Constants.INVITE_COOLDOWN_INTERVAL;
				// A non-positive interval turns off the cooldown. For example, with an interval of
				// 3, a day count of 2 from BetweenDays0 excludes the user.
				if (interval > 0L && days < interval)
				{
					JALTAROLog.I(string.Format("GetInviteExcludeIds: cooldown = {0} from {1}", pair.Key, pair.Value.ToString("yyyy/MM/dd")));
					excludeIds.Add(pair.Key);
				}
			}
		}

		return new List<string>(excludeIds);
	}

	public static int ProcessInviteResult(BIJSNS _sns, IBIJSNSPostData _postdata)
	{
		// Returns 1 for a non-Facebook SNS, -1 for missing post data, 0 for no recipients, and
		// otherwise the number of distinct non-empty recipient ids.
		JALTAROLog.I(string.Format("ProcessInviteResult : {0}", _postdata));
		if (_sns.Kind != SNS.Facebook)
		{
			return 1;
		}
		if (_postdata == null || _postdata.ToIDs == null)
		{
			return -1;
		}
		if (_postdata.ToIDs.Length < 1)
		{
			return 0;
		}

		GameMain game = Instance;
		JALTAROLog.I(string.Format("ProcessInviteResult : {0}", _postdata.ToIDs.Length));

		HashSet<string> invitedIds = new HashSet<string>();
		for (int i = 0; i < _postdata.ToIDs.Length; i++)
		{
			string toId = _postdata.ToIDs[i];
			if (string.IsNullOrEmpty(toId))
			{
				continue;
			}
			invitedIds.Add(toId);
			JALTAROLog.I(string.Format("ProcessInviteResult to {0}", toId));
		}

		// For example, recipients "a", "a" and "" give a count of 1, so one item is granted and
		// one invite time is recorded.
		int count = invitedIds.Count;
		if (count > 0)
		{
			// 招待した人数分の報酬を付与
			GiftItem gift = new GiftItem();
			gift.FromName = Localization.Get("Invite_Reward_Title");
			gift.GiftKind = GiftKind.ITEM;
			gift.ItemKind = 1;
			gift.Quantity = count;
			game.AddGiftLocal(gift, Def.ITEM_GET_KIND.UNDEFINED);

			DateTime now = DateTime.Now;
			foreach (string invitedId in invitedIds)
			{
				// Records the invite time used by the cooldown in GetInviteExcludeIds, then saves
				// both game and options.
				game.mOptions.LastInviteTime[invitedId] = now;
			}
			game.Save();
			game.SaveOptions();
		}
		return count;
	}
	#endregion

	#region Screenshot
	/// <summary>
	/// Fixed switches: the debug switches return false and the feature switches are set per
	/// feature.
	/// </summary>
	public static bool PERFORMANCE_LOG { get { return false; } }

	public static bool ALWAYS_WEBVIEW { get { return false; } }
	public static bool SDCHEAT { get { return false; } }
	public static bool ALWAYS_FB_INTRO { get { return false; } }
	public static bool ALWAYS_INVITABLE { get { return false; } }
	public static bool USE_RANKING_INTRO { get { return false; } }

	public static bool USE_DEBUG_PATH { get { return false; } }

	public static bool USE_DEBUG_DL_TEST_LOOP { get { return false; } }

	public static bool USE_DEBUG_MULTIPLAY { get { return false; } }
	public static bool USE_DEBUG_MULTIPLAY_MATCHING { get { return false; } }
	public static bool USE_DEBUG_MULTIPLAY_SKIP_TUTORIAL { get { return false; } }
	public static bool USE_DEBUG_MULTIPLAY_TIMEUP { get { return false; } }

	public static bool USE_HELP { get { return true; } }
	public static bool USE_ANNOUNCE { get { return true; } }
	public static bool USE_EVENT_BUTTON { get { return true; } }
	public static bool USE_FREESD_BUTTON { get { return true; } }
	public static bool USE_EULA_DIALOG { get { return true; } }
	public static bool USE_FACEBOOK { get { return true; } }
	public static bool USE_TWITTER { get { return true; } }
	public static bool USE_INSTAGRAM { get { return true; } }
	public static bool USE_INVITE { get { return true; } }
	public static bool USE_POST { get { return true; } }
	public static bool USE_PRESENT_CODE { get { return true; } }
	public static bool USE_SCREENSHOT { get { return true; } }
	public static bool USE_RESOURCEDL_ERROR_DETAIL { get { return false; } }
	public static bool USE_SEASON_THEME { get { return true; } }
	public static bool USE_SEASON_THEME_PARTICLE { get { return true; } }
	#endregion

	#region WALLPAPER
	public ReadOnlyCollection<Wallpaper> WallpaperDatas
	{
		// A read-only wrapper over the live list: later changes to the list show through, but
		// nothing can be added or removed through it.
		get { return mWallpaperDatas.AsReadOnly(); }
	}
	#endregion
	#region COMIC
	public ReadOnlyCollection<ComicData> ComicDatas
	{
		get { return mComicDatas.AsReadOnly(); }
	}
	#endregion
	#region TIPS
	public ReadOnlyCollection<TipsData> TipsAllDatas
	{
		get { return mTipsAllDatas.AsReadOnly(); }
	}
	public ReadOnlyCollection<TipsCharacterData> TipsCharacterDatas
	{
		get { return mTipsCharacterDatas.AsReadOnly(); }
	}
	#endregion
	public MedalStore MedalStore
	{
		get;
		private set; 
	}

	/// <summary>
	/// NGWord単語セットを読み込む
	/// </summary>
	public static NGWord[] NGWords
	{
		// Every read loads the word file again; the property keeps no cache.
		get
		{
			return LoadNGWords("Data/NGWord.bin");
		}
	}
	public static NGWord[] NGWordENs
	{
		get
		{
			return LoadNGWordENs("Data/NGWord_en.bin");
		}
	}
	public TransferPlayerData TransferDataControl
	{
		get;
		private set;
	}
	public SDGraphics Graphics
	{
		get;
		private set;
	}
	public SDSound Sound
	{
		get;
		private set;
	}
	public SDGift Gift
	{
		get;
		private set;
	}
	public SDFriendRanking FriendRanking
	{
		get;
		private set;
	}
	public SDTips Tips
	{
		get;
		private set;
	}

	public static InvitePHXSetting GetPHXInviteSetting()
	{
		// Null when no event info is loaded.
		if (EventInfo == null)
		{
			return null;
		}
		return EventInfo.InvitePHX;
	}

	#region Bootstrap
	public static bool IsCanBootApp
	{
		// The free-space check on the persistent data path is repeated on every read.
		get { return SDNative.Instance.IsAvailableStrageSpace(Application.persistentDataPath, 10240); }
	}

	public static bool IsBootLogoFinished { get; private set; }
	public static bool IsBootLoaded { get; private set; }
	public static bool IsFirstTitleDisped { get; private set; }

	/// <summary>
	/// The getter also requires the entry check and registration, so setting true can still read
	/// back false. For example, before the entry check passes, IsPlayable stays false.
	/// </summary>
	public static bool IsPlayable
	{
		get { return mIsPlayable && mEntryCheckDone && IsDoneOfRegisterToJive; }
		set { mIsPlayable = value; }
	}
	public static bool IsFirstPlayFromStartup{get;set;}

	#endregion
}
