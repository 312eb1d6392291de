/*
 * Drives one multiplayer puzzle race as a state machine that advances once per frame. Update
 * switches on mState and walks from loading through a ready handshake and countdown into play.
 * From play it goes through a win or lose message, rank and result dialogs, the point award and
 * the next-game choice, then ends by asking GameStateMain for the next game state and unloading.
 * LoadGameState builds the anchors, MPPuzzleManager, MPTopScreen and MPHudManager and registers
 * this class's handlers on the puzzle manager, so puzzle events such as OnWin, OnForceLose and
 * OnClearBonusFinished move the machine. Each player's progress fraction lives in mPlayerPer by
 * player index; it is merged with the shared R_MultiBF arrays every frame and eased into
 * mNowPlayerPer for display. A reconnect failure in the play or waiting states parks the machine
 * in REJOIN_FAILED until a dialog callback resumes or ends the session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// LoadGameState's stage section spins until StageDataLoadFinished is true, and Start sets it only
/// after applying the static overrides below, so InitStage always sees the overridden stage values.
/// </summary>
public class GameStateMultiPuzzle : GameState
{
	public static bool STAGE_DATA_REQUIRE = true;
	///////////////////////////////
	///
	private static readonly Def.BOOSTER_KIND[] UBA_BOOSTERS = {
		Def.BOOSTER_KIND.WAVE, Def.BOOSTER_KIND.BOMB, Def.BOOSTER_KIND.RAINBOW,
		Def.BOOSTER_KIND.SELECT_ONE, Def.BOOSTER_KIND.RANDOM_THREE, Def.BOOSTER_KIND.SELECT_LINE,
		Def.BOOSTER_KIND.ADD_MOVES, Def.BOOSTER_KIND.FORCE_SWAP, Def.BOOSTER_KIND.COLOR_CRUSH,
	};
	/// <summary>
	/// Tile kinds whose exit counts UBACollectData copies into mUBADropPresentBox; the booster list
	/// above is copied the same way into mUBAUseBooster, one entry per listed kind.
	/// </summary>
	private static readonly Def.TILE_KIND[] UBA_PRESENTS = {
		Def.TILE_KIND.PRESENTBOX0, Def.TILE_KIND.PRESENTBOX1, Def.TILE_KIND.PRESENTBOX2
	};
	/// <summary>
	/// When positive, Start writes this value over the current stage's display number; zero or
	/// below leaves the stage's own number in place.
	/// </summary>
	public static int STAGE_DISPLAY_NUMBER = 0;
	/// <summary>
	/// When positive, Start writes this into the stage's time limit in seconds if its lose
	/// condition is TIME, and into its move limit for every other condition.
	/// </summary>
	public static int STAGE_LIMIT_TIMES_OR_MOVES = 0;
	///////////////////////////////
	///
	public enum STATE
	{
		/// <summary>
		/// Starting state given to the StatusManager constructor; the LOAD_WAIT case leaves it only
		/// when loading and the screen fade have both finished.
		/// </summary>
		LOAD_WAIT = 0,
		UNLOAD_WAIT,
		STAGE_ERROR,
		REPLAY_READY,
		READY,
		READY_TIMEWAIT,
		/// <summary>
		/// Both master and other clients wait here; only the master's branch leaves it on its own,
		/// after every live player has replied.
		/// </summary>
		READY_PLAYERWAIT,
		COUNTDOWN_WAIT,
		START,
		MAIN,
		WIN_WAIT,
		WIN_MESSAGE,
		LOSE_MESSAGE,
		FINISH,
		CONTINUE,
		REPLAY,
		NEXTSTAGE,
		EXIT,
		END,
		/// <summary>
		/// Idle state with no per-frame work; dialog callbacks, RPC handlers or puzzle callbacks
		/// move the machine on from here.
		/// </summary>
		WAIT,
		/// <summary>
		/// Entered from READY_PLAYERWAIT, MAIN, WIN_WAIT or REJOIN_WAIT when the network manager
		/// reports a failed reconnect.
		/// </summary>
		REJOIN_FAILED,
		REJOIN_WAIT,
		AFTER_GAME,
		AFTER_GAME_RANKLIST,
		AFTER_TIMEWAIT,
		AFTER_PLAYERWAIT,
		STVICTORIES,
		WINPOINT,
		NEXTGAME_CONFIRM,
		RANKUP,
		NETWORK_WON,
		NETWORK_LOST,
	}

	/// <summary>
	/// Current race state; several cases use IsChanged to run entry work only once, and
	/// mState.Update is called once at the end of every Update.
	/// </summary>
	StatusManager<STATE> mState = new StatusManager<STATE>(STATE.LOAD_WAIT);
	public bool StageDataLoadFinished { get; private set; }

	/// <summary>
	/// State to resume after a successful rejoin, recorded as the state in which the reconnect
	/// failure was first seen.
	/// </summary>
	STATE mRejoinErrorDialogNextState = STATE.MAIN;
	/// <summary>
	/// Target of Network_OnLost: FINISH sets END, and OnFinishDialogClosed sets REPLAY for YES or
	/// END otherwise.
	/// </summary>
	STATE mNetworkLostNext = STATE.END;
	/// <summary>
	/// Race clock; in SyncVarUpdate the master copies it into R_MultiBF.time and every other client
	/// copies that value back, so non-master clients show the master's clock.
	/// </summary>
	public float mTime = 180.0f;
	/// <summary>
	/// After-game countdown, reset to AFTERGAME_TIME when the point dialog opens; only the master
	/// decrements it, and other clients read it from R_MultiBF in SyncVarUpdate.
	/// </summary>
	public float mCountDownTimer = AFTERGAME_TIME;
	/// <summary>
	/// One timer per tutorial dummy player; the array length of two fixes that player slots 0 and 1
	/// are the ones UpdateTutorialDummyPlayers advances.
	/// </summary>
	float[] tutorialRandomTimers = { 0f, 0f };

	GameStateMain mGameState = null;
	public MPPuzzleManager mMPPuzzleManager = null;
	public MPHudManager mMPHudManager = null;
	public MPTopScreen mMPTopScreen = null;
	SsSprite mBg = null;
	UIAnchor mAnchorCenter = null;
	UIAnchor mAnchorTop = null;
	UIAnchor mAnchorTopLeft = null;
	UIAnchor mAnchorBottom = null;
	UIAnchor mAnchorBottomLeft = null;
	UIAnchor mAnchorBottomRight = null;
	NoInputFilter mNoInputFilter = null;

	MPRankPosition mMPRankPosition = null;
	MPResultPositionDialog mResultPositionDialog = null;
	MPStVContinueDialog mMPStVContinueDialog = null;
	MPWinPointDialog mWinPointDialog = null;
	MPNextGameDialog mMPNextGameDialog = null;
	/// <summary>
	/// Result flag copied from the next-game dialog when it closes; NEXTGAME_CONFIRM acts on it
	/// once mMPNextGameDialog is null, and tutorial games set it directly to RANDOM_GAME.
	/// </summary>
	int mMPNextGameDialog_Result = 0;
	FinishDialog mFinishDialog = null;
	MPLevelStartDialog mStartDialog = null;
	LevelStartDialog mPausetDialog = null;
	ConfirmDialog mConfirmDialog = null;
	ConfirmDialog mRejoinErrorDialog = null;
	ConfirmDialog mGiveUpConfirmDialog = null;
	/// <summary>
	/// Set by ForceCloseGiveupDialog so that OnGiveupDialogClosed ignores the answer of a dialog
	/// that code closed rather than the player.
	/// </summary>
	bool mGiveUpDialogFoeceClosed = false;
	public MapPageData.LEVEL_INFO mLevelInfo = null;
	MessageBar mMessageBar = null;
	RankUpDialog mRankUpDialog = null;
	STATE mRankUpNextState;
	BuyBoosterDialog mBuyBoosterDialog = null;

	bool mSuspend = false;
	/// <summary>
	/// Set by OnClearBonusFinished; MAIN and WIN_WAIT poll it every frame and switch to WIN_MESSAGE
	/// once it is true.
	/// </summary>
	bool mWillWinMessageState = false;
	/// <summary>
	/// -1 while no winner is known; SetGameEndFlag stores the winner here, and progress RPCs from
	/// SyncVarUpdate and REJOIN_WAIT are sent only while it is still -1.
	/// </summary>
	public int mGameEndFlag = -1;
	Def.STAGE_LOSE_REASON mLoseReason = Def.STAGE_LOSE_REASON.NONE;

	/// <summary>
	/// Seconds countdown shared by READY (which arms it for READY_TIMEWAIT) and COUNTDOWN_WAIT;
	/// each sets it to 3 before counting down.
	/// </summary>
	float mWaitTimer = 0;
	JALTAROImage mEventAtlas = null;

	int mResultBasePoint = 0;
	int mResultGetTotalPoint = 0;
	float mResultPUBoostMul = 0.0F;
	/// <summary>
	/// One-based finishing place (rank + 1); it picks the column of WIN_MTX and HRT_MTX and is the
	/// key counted in RankCounts.
	/// </summary>
	int mResultRankingPos = 1;
	int mResultGetHeart = 0;
	/// <summary>
	/// Straight-victory count captured by ShowResultPositionDialog before it changes the count;
	/// STVICTORIES compares the two to spot a streak that just ended.
	/// </summary>
	int mLastStVNum = 0;

	/// <summary>
	/// Non-looping particle system created and stopped in Start; MAIN emits 25000 particles from it
	/// once, guarded by mGame.adrenoParticled.
	/// </summary>
	ParticleSystem mPSforAdreno = null;
	GameObject mMapRoot;
	GameObject mStateRoot;

	/// <summary>
	/// Seconds between progress RPCs; syncPerTime counts down from this in SyncVarUpdate and is
	/// reset to it each time it drops below zero.
	/// </summary>
	private const float SYNC_PER_SPAN = 1.0f;
	private float syncPerTime = SYNC_PER_SPAN;
	public bool syncVarUpdateFlag = false;
	/// <summary>
	/// Upper bound for one frame's easing step in NowDistanceUpdate.
	/// </summary>
	private const float MAX_SPEED = 200.0f;

	/// <summary>
	/// Length in seconds of the after-game countdown the master runs while NEXTGAME_CONFIRM is
	/// active.
	/// </summary>
	public const float	AFTERGAME_TIME = 60.0f;

	/// <summary>
	/// CheckIllegalPer runs its check each time this reaches zero, then resets it to 3; illegalPer
	/// latches after the first detection so the log and kicks happen at most once per state
	/// instance.
	/// </summary>
	private float mIllegalPerTime = 3.0f;
	private bool illegalPer = false;

	/// <summary>
	/// -1 marks the local index as not yet looked up; once a lookup yields another value it is
	/// reused for the rest of this instance.
	/// </summary>
	int cachePlIndex = -1;
	/// <summary>
	/// Local player's slot in all per-player arrays, found by matching the local HiveId in
	/// MPGamePlayerManager on first use.
	/// </summary>
	public int mMyIndex { get {
			if (cachePlIndex == -1) {
				cachePlIndex = MPGamePlayerManager.instance.GetMPGamePlayerInfo (mGame.mPlayer.HiveId).playerIndex;
			}
			return cachePlIndex;
		}	
	}

	/// <summary>
	/// Real progress per player as a fraction; AddPlayerPer and SyncPlayerPer cap it at 1, and
	/// SyncVarUpdate merges it with R_MultiBF.playerPer by keeping the larger value.
	/// </summary>
	public float[] mPlayerPer = new float[NetworkManager.PlayerMaximum];
	public float mMyPer { get { return mPlayerPer[mMyIndex]; } }


	/// <summary>
	/// Displayed progress, moved toward mPlayerPer by NowDistanceUpdate and never above it.
	/// </summary>
	public float[] mNowPlayerPer = new float[ NetworkManager.PlayerMaximum];
	public float mNowMyPer { get{ return mNowPlayerPer[mMyIndex]; } }

	/// <summary>
	/// Sum of the easing steps applied while a player's displayed progress trails the real one; set
	/// back to 0 on any frame where it has caught up.
	/// </summary>
	public float[] mNowPlayerSpeeds = new float[ NetworkManager.PlayerMaximum];
	public float mNowMySpeeds { get{ return mNowPlayerSpeeds[mMyIndex]; } }
	public int mNowMyRank = 0;

	/// <summary>
	/// Seconds between resends of the local response code while some player's reply still differs.
	/// </summary>
	private const float RESPONCE_TIME_SPAN = 0.5f;
	public const int PLAYER_RESPONCE_CODE_NONE = 0;

	/// <summary>
	/// Inclusive code range that IsPlayerResponced_Range can test to see whether another player has
	/// reported a code in the game-end band, for example any of 1 through 10.
	/// </summary>
	public const int PLAYER_RESPONCE_CODE_GAMEEND_RANGESTART = 1;
	public const int PLAYER_RESPONCE_CODE_GAMEEND_RANGEEND = 10;

	/// <summary>
	/// Code this client is currently broadcasting; while it is PLAYER_RESPONCE_CODE_NONE,
	/// UpdatePlayerResponce sends nothing.
	/// </summary>
	public int mPlayerResponceRequested = PLAYER_RESPONCE_CODE_NONE;
	public float mPlayerResponceTime = 0;
	/// <summary>
	/// Last response code received from each player, written by SetResponce and compared against
	/// the request in UpdatePlayerResponce.
	/// </summary>
	public int[] mPlayerResponced = new int[ NetworkManager.PlayerMaximum];

	/// <summary>
	/// Counts calls to IncWinCounter_ForRPC; each call adds one whatever player id is passed.
	/// </summary>
	public int mWinCounter = 0;
	public bool mStageLoseFlag = false;

	/// <summary>
	/// Counts calls to IncLoseCounter_ForRPC, one per call regardless of the player id.
	/// </summary>
	public int mNoMovesCounter = 0;
	public bool mNoMovesFlag = false;

	//UBA関連
	int mUBAMoves;
	/// <summary>
	/// Play statistics filled by UBACollectData from MPPuzzleManager and handed to
	/// mPlayerMetaData.Update; UBAResetData zeroes them and creates fresh dictionaries when a stage
	/// loads.
	/// </summary>
	float mUBATime;
	int mUBAContinue;
	Dictionary<Def.BOOSTER_KIND, int> mUBAUseBooster;
	Dictionary<Def.TILE_KIND, int> mUBADropPresentBox;

	/// <summary>
	/// Power-up booster chosen by each player who is not kicked, keyed by HiveID and filled in
	/// Start; players whose booster value is 0 get no entry.
	/// </summary>
	public Dictionary<string, int> mUsePUBoosters = new Dictionary<string, int>();


	/// <summary>
	/// Override consulted by the base GameState; it returns the fixed name Anchor.
	/// </summary>
	protected override string GetParentGameObjectName()
	{
		return "Anchor";
	}

	/// <summary>
	/// Applies the static stage overrides, runs base.Start, then caches scene objects, the event
	/// atlas and every player's booster choice. StageDataLoadFinished goes false then true around
	/// the overrides so LoadGameState cannot read the stage halfway through.
	/// </summary>
	public override void Start()
	{
		mGame = GameMain.Instance;
		mMapRoot = GameObject.Find("MapRoot");
		mStateRoot = GameObject.Find("StateUIRoot");

		StageDataLoadFinished = false;
		if (STAGE_DISPLAY_NUMBER > 0)
		{
			mGame.mCurrentStage.DisplayStageNumber = STAGE_DISPLAY_NUMBER;
		}
		// The lose condition picks which limit is overwritten: a value of 30 becomes a 30 second
		// limit on a TIME stage and a 30 move limit on any other stage.
		if (STAGE_LIMIT_TIMES_OR_MOVES > 0)
		{
			switch (Def.ToLose(mGame.mCurrentStage.StageType))
			{
			case Def.STAGE_LOSE_CONDITION.TIME:
				mGame.mCurrentStage.OverwriteLimitTimeSec = STAGE_LIMIT_TIMES_OR_MOVES;
				break;
			default:
				mGame.mCurrentStage.OverwriteLimitMoves = STAGE_LIMIT_TIMES_OR_MOVES;
				break;
			}
		}
		StageDataLoadFinished = true;

		base.Start();

		mGameState = GameObject.Find("GameStateMain").GetComponent<GameStateMain>();
		mNoInputFilter = null;

		mMPRankPosition = null;
		mResultPositionDialog = null;
		mMPStVContinueDialog = null;
		mFinishDialog = null;
		mStartDialog = null;
		mConfirmDialog = null;
		mRejoinErrorDialog = null;
		mSuspend = false;
		mWillWinMessageState = false;

		// The dummy particle object is parented under mRoot on its layer at unit scale, set not to
		// loop and stopped at once; MAIN emits from it later.
		GameObject go = SDGraphics.GetParticle("Particles/DummyVerts", null);
		go.transform.parent = mRoot.transform;
		go.layer = mRoot.layer;
		go.transform.localScale = Vector3.one;
		mPSforAdreno = go.GetComponent<ParticleSystem>();
		ParticleSystem.MainModule psMain = mPSforAdreno.main;
		psMain.loop = false;
		mPSforAdreno.transform.localPosition = new Vector3(0, 0, 0);
		mPSforAdreno.Stop();

		// Gives R_MultiBF a static reference to this instance, which later calls through R_MultiBF
		// go through.
		R_MultiBF.stGameStateMultiPuzzle = this;
		
		//イベント画像を取り出す
		string url;
		EventDialogData seData = null;
		// The themed atlas path comes from the season event theme table; a theme not in the table
		// falls back to the general multiplayer atlas path.
		if (SeasonEvent4Dialog.ThemesList.TryGetValue (mGame.mTrialEventInfo.eventBaseInfo.ThemeId, out seData)) {
			url = seData.URL;
		} else {
			url = "Animation/EventGeneralMulti/EventGeneralMultiAtlas";
		}
		mEventAtlas = SDGraphics.LoadImage (Res.IMAGE.EVENT, url);
		
		//各プレイヤーのブースター使用状況を取り出す
		foreach (PhotonPlayer pl in NetworkManager.instance.playerList) {
			// Kicked players are skipped and a booster value of 0 is not stored, so the dictionary
			// holds only players who chose a booster.
			if (!NetworkManager.IsKicked (pl)) {
				int useBooster = NetworkManager.GetPUBooster(pl);
				if (useBooster != 0) {
					mUsePUBoosters [NetworkManager.GetHiveID (pl)] = useBooster;
				}
			}
			
		}
		
	}

	/// <summary>
	/// Releases the event images and switches to UNLOAD_WAIT, whose case waits for isUnloadFinished
	/// before idling in WAIT.
	/// </summary>
	public override void Unload()
	{
		base.Unload();

		SDGraphics.UnloadImages(Res.IMAGE.EVENT);
		mState.Change(STATE.UNLOAD_WAIT);
	}

	/// <summary>
	/// Outside replay the network manager is disconnected and both network singletons are
	/// destroyed. REPLAY and NEXTSTAGE set mReplay to true before reloading MP_PUZZLE, so a rematch
	/// keeps them and only resets R_MultiBF's members.
	/// </summary>
	public void OnDestroy()
	{
		if (!(mGame.mReplay)) {
			if (NetworkManager.instance != null) {
				NetworkManager.instance.DisconnectPhotonCloud();
				NetworkManager.instance.SelfKill ();
			}
			if (MPGamePlayerManager.instance != null) {
				MPGamePlayerManager.instance.SelfKill ();
			}
		} else {
			if (GameMain.mR_MultiBF != null) {
				GameMain.mR_MultiBF.ResetMember();
			}
		}
	}

	/// <summary>
	/// Opens an OK-only error dialog and parks the machine in WAIT so the STAGE_ERROR case runs
	/// only once; the dialog's close callback then moves to END.
	/// </summary>
	void OnStageError()
	{
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
		string description = string.Format(Localization.Get("StageData_Error_Desc"));
		mConfirmDialog.Init(Localization.Get("StageData_Error_Title"), description,
			ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
		mConfirmDialog.SetClosedCallback(OnStageErrorDialogClosed);
		mConfirmDialog.SetBaseDepth(70);

		mState.Change(STATE.WAIT);
	}

	void OnStageErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmDialog = null;
		mState.Change(STATE.END);
	}

	/// <summary>
	/// Callback of the retry dialog: YES clears the failure flag and returns to REJOIN_WAIT to poll
	/// the rejoin again; any other answer removes the input filter and ends the session.
	/// </summary>
	void OnRejoinErrorRetryDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mRejoinErrorDialog = null;

		if (item == ConfirmDialog.SELECT_ITEM.YES)
		{
			NetworkManager.instance.mReconnectingFail = false;
			mState.Change (STATE.REJOIN_WAIT);
		}
		else
		{
			EraseNoInputFilter ();
			mState.Change(STATE.END);
		}
	}


	/// <summary>
	/// Callback of the OK-only rejoin dialog used when no retry is offered; it destroys both
	/// network singletons before removing the filter and ending.
	/// </summary>
	void OnRejoinErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mRejoinErrorDialog = null;

		if( NetworkManager.instance != null ) {
			NetworkManager.instance.DisconnectPhotonCloud ();
			NetworkManager.instance.SelfKill ();
		}
		if (MPGamePlayerManager.instance != null) {
			MPGamePlayerManager.instance.SelfKill ();
		}
		
		EraseNoInputFilter();
		mState.Change(STATE.END);
	}

	/// <summary>
	/// Each frame runs the response resend, then the current state's case, then mState.Update, then
	/// progress sync, the progress check and display easing; those last three therefore run in
	/// every state.
	/// </summary>
	public override void Update()
	{
		UpdateDebugGameState();
		UpdatePlayerResponce();

		switch (mState.GetStatus())
		{
		case STATE.LOAD_WAIT:
			// Both resource loading and the screen fade must be done; a missing current stage
			// diverts to STAGE_ERROR, and a replay passes through REPLAY_READY, which goes
			// straight on to READY.
			if (isLoadFinished() && mGameState.IsFadeFinished)
			{
				if (mGame.mCurrentStage == null)
				{
					mState.Change(STATE.STAGE_ERROR);
					break;
				}

				if (mGame.mReplay)
				{
					mState.Change(STATE.REPLAY_READY);
				}
				else
				{
					mState.Change(STATE.READY);
				}
			}
			break;

		case STATE.UNLOAD_WAIT:
			if (isUnloadFinished())
				mState.Change(STATE.WAIT);
			break;

		case STATE.STAGE_ERROR:
			OnStageError();
			break;

		case STATE.REPLAY_READY:
			mState.Change(STATE.READY);
			break;

		// Clears queued RPCs, starts the stage on R_MultiBF and seeds its shared clock with mTime,
		// then opens the start dialog. OnStartDialogClosed later moves the machine to
		// COUNTDOWN_WAIT independently of the handshake below.
		case STATE.READY:
			GameMain.mR_MultiBF.RemoveRPCs();
			GameMain.mR_MultiBF.StageStart();

			GameMain.mR_MultiBF.time = mTime;//オーナーが時間をデフォ値に合わせる

			//レベル開始画面
			mWaitTimer = 3f;
			mStartDialog = Util.CreateGameObject("StartDialog", mRoot).AddComponent<MPLevelStartDialog>();
			mStartDialog.Init(mEventAtlas);
			mStartDialog.SetClosedCallback(OnStartDialogClosed);	
			mState.Change (STATE.READY_TIMEWAIT);
			break;

		// After 3 seconds each client sends its reply; in tutorial mode a non-master client also
		// sends PUZZLE_START itself before waiting.
		case STATE.READY_TIMEWAIT:
			mWaitTimer -= Time.deltaTime;
			if (mWaitTimer <= 0.0f) {
				GameMain.mR_MultiBF.SendRPC_Reply();
				if (NetworkManager.instance.isMasterClient) {//盟主
					mState.Change(STATE.READY_PLAYERWAIT);
				}
				else {//子
					if (NetworkManager.instance.TutorialMode) {
						GameMain.mR_MultiBF.SendRPC_SendState(R_MultiBF.NWSTATE.PUZZLE_START);
					}
					mState.Change(STATE.READY_PLAYERWAIT);
				}
			}
			break;

		case STATE.READY_PLAYERWAIT:

			//再接続チェック　その場ですぐ接続が帰ってくることもあるかもしれないので、ここに入れとく
			if (NetworkManager.instance != null) {
				// The rejoin check runs before the reply count, so a failure seen here records
				// READY_PLAYERWAIT as the state to resume after a rejoin.
				NetworkManager.instance.CheckConnectAndRejoin ();
				if (NetworkManager.instance.mReconnectingFail == true) {
					mRejoinErrorDialogNextState = mState.GetStatus ();
					mState.Change (STATE.REJOIN_FAILED);
				}
			}

			// Master only: once the reply count reaches the live player count, for example 3
			// replies with 3 live players, it resets the count locally and remotely, broadcasts
			// PUZZLE_START and idles in WAIT.
			if (NetworkManager.instance.isMasterClient) {
				if (GameMain.mR_MultiBF.replyCount >= NetworkManager.instance.GetLivePlayerCount ()) { 
					GameMain.mR_MultiBF.ResetReplyCount ();
					GameMain.mR_MultiBF.SendRPC_ResetReplyCount ();
					GameMain.mR_MultiBF.SendRPC_SendState (R_MultiBF.NWSTATE.PUZZLE_START);
					mState.Change (STATE.WAIT);
				}
			}
			break;
		// Entry work enables SyncVarUpdate, marks the local player's cursor, plays the start
		// countdown effect and arms a 3 second timer; START follows when the timer runs out.
		case STATE.COUNTDOWN_WAIT:
			if (mState.IsChanged ()) {
				syncVarUpdateFlag = true;
				mMPTopScreen.SetPlayerCursour (mMyIndex);
				MPTextEffect.Make (mAnchorCenter.gameObject, "Start321", MPTextEffect.KIND.START321, Vector3.zero, 100, true);
				mWaitTimer = 3f;
			}
			mWaitTimer -= Time.deltaTime;
			if (mWaitTimer <= 0.0f) {
				mState.Change(STATE.START);
			}
			break;

		// Sends the opening log once and starts play. Tutorial games send a tutorial record with
		// flag 10 and create the dummy opponents. In other games only the master client sends the
		// matchmaking record. All paths then count the match, show the give-up control and start
		// the puzzle before entering MAIN.
		case STATE.START:
            {
                int mode = 0;
                if (NetworkManager.instance != null && NetworkManager.instance.isMasterClient)
                {
                    mode = 1;
                }
                // TutorialMode is tested before mode, so a master client in a tutorial sends only
                // the tutorial record.
                if (NetworkManager.instance.TutorialMode)
                {//チュートリアルのログ x 1
                    int commonStageNum = mGame.mCurrentStage.StageNumber;
                    int commonEventId = mGame.mPlayer.TrialEvent2SaveData.ID;
                    string commonNickName = mGame.mPlayer.MPNickName;
                    int commonWoodStockIndex = mGame.mPlayer.MPWoodStockIndex;
                    float commonLong = mGame.mPlayer.MPLng;
                    float commonLat = mGame.mPlayer.MPLat;
                    float commonRad = mGame.mPlayer.MPRad;
                    int eventPoint = 0;//チュートリアルはプレーンのマス目で計算しているので、どこのギミックなのか不明なのでpointで計測
                    int totalEventPoint = (int)mGame.mPlayer.TrialEvent2SaveData.WPoint;
                    int tutorial_flag = 10;
                    int reward_get = 0;//初回ごほうび
                    int myStamina = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
                    int totalstage = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;
                    ServerCram.MPTutorialFinish(commonStageNum, commonEventId, commonNickName, commonWoodStockIndex, commonLong, commonLat, commonRad,
                        eventPoint, totalEventPoint, tutorial_flag, reward_get, myStamina, totalstage);

                    InitTutorialDummyPlayers();////ダミー四人のデータ作成

                }
                else if (mode == 1)
                {//マッチメーキング**サーバーで再生数をcramで記録する
                    int commonStageNum = mGame.mCurrentStage.StageNumber;
                    int commonEventId = mGame.mPlayer.TrialEvent2SaveData.ID;
                    string commonNickName = mGame.mPlayer.MPNickName;
                    int commonWoodStockIndex = mGame.mPlayer.MPWoodStockIndex;
                    float commonLong = mGame.mPlayer.MPLng;
                    float commonLat = mGame.mPlayer.MPLat;
                    float commonRad = mGame.mPlayer.MPRad;
                    int totalEventPoint = (int)mGame.mPlayer.TrialEvent2SaveData.WPoint;
                    int next_game_counter = SeasonEvent4Dialog.NextGameCounter;
                    //ランク順でならべる
                    List<MPGamePlayerInfo> gameRank = new List<MPGamePlayerInfo>();
                    // A failure while sorting is caught and replaced by an empty list, so the
                    // record still goes out with zero players and fully padded fields.
                    try
                    {
                        gameRank = MPGamePlayerManager.instance.GetSortedRankPlayers(GetPlayerResult);
                    }
                    catch
                    {
                        gameRank = new List<MPGamePlayerInfo>();
                    }

                    //共通情報
                    //マッチメイクの相手・フェイスブックIDを取得
                    Dictionary<string, string> hiveFbId = new Dictionary<string, string>();
                    // HiveID to Facebook id map from the friend list; a player not in it, or with
                    // an empty id, is logged with id 0.
                    foreach (MyFriend mf in mGame.mOptions.Friends.Values)
                    {
                        hiveFbId[mf.HiveId] = mf.Fbid;
                    }

                    int playerNum = gameRank.Count;
                    List<string> ranks = new List<string>();
                    List<string> hiveIds = new List<string>();
                    List<string> usedBoosters = new List<string>();
                    List<string> fbIDs = new List<string>();
                    List<string> matchRanks = new List<string>();

                    int matchRankDiff = 0;
                    int myMatchRank = 0;
                   
                    MPGamePlayerInfo my = MPGamePlayerManager.instance.MyMPGamePlayerInfo;
                    if (my != null)
                    {
                        myMatchRank = my.match_rank;
                    }

                    // Builds parallel lists in rank order, logging the zero-based rank as
                    // one-based. matchRankDiff sums each player's absolute match_rank distance
                    // from the local player: at 10 against players at 12 and 7 it is 0 + 2 + 3 =
                    // 5, as the local row adds 0.
                    for (int list_i = 0; list_i < playerNum; list_i++)
                    {//リストをカンマ区切りで文字列にする
                        MPGamePlayerInfo mi = gameRank[list_i];
                        ranks.Add("" + (mi.rank + 1));
                        hiveIds.Add(mi.HiveID);
                        int useBooster = (int)(Def.BOOSTER_KIND.UNKNOWN);
                        // TryGetValue writes 0 into useBooster when the HiveID has no entry, so
                        // such players are logged with booster 0.
                        mUsePUBoosters.TryGetValue(mi.HiveID, out useBooster);

                        usedBoosters.Add("" + useBooster);
                        string fbId = null;//ゲストならFbidは無い
                        if (!hiveFbId.TryGetValue(mi.HiveID, out fbId) || string.IsNullOrEmpty(fbId))
                        {
                            fbId = "0";
                        }
                        fbIDs.Add(fbId);
                        matchRanks.Add(mi.match_rank.ToString());
                        matchRankDiff += Math.Abs(myMatchRank - mi.match_rank);
                    }
                    string commonRanks = string.Join(",", ranks.ToArray());
                    string commonHives = string.Join(",", hiveIds.ToArray());
                    string commonPUBoosters = string.Join(",", usedBoosters.ToArray());
                    string commonFbIDs = string.Join(",", fbIDs.ToArray());
                    string commonMatchRanks = string.Join(",", matchRanks.ToArray());
                    //4人以下の場合が残りを「,」で埋める
                    for (int empty_i = playerNum; empty_i < NetworkManager.PlayerMaximum; empty_i++)
                    {
                        // Adds one comma per empty slot so every field has PlayerMaximum entries:
                        // with a maximum of 4 and two players, ranks 1,2 becomes 1,2,, which
                        // splits into four values.
                        commonRanks += ",";
                        commonHives += ",";
                        commonPUBoosters += ",";
                        commonFbIDs += ",";
                        commonMatchRanks += ",";
                    }
                    int commonMatchType = GameMain.GetMPProfile().MATCHTYPE;

                    int selfStamina = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
                    int selfStageTotal = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;
                    ServerCram.MPMatchMake(commonStageNum, commonEventId, commonNickName, commonWoodStockIndex, commonLong, commonLat, commonRad,
                       totalEventPoint, next_game_counter, playerNum, commonHives, commonPUBoosters, commonFbIDs, commonMatchType, commonMatchRanks, myMatchRank, matchRankDiff, 
										   selfStamina, selfStageTotal);

                }
                // The match count rises on every start, tutorial or not, before play begins;
                // ShowWinPointDialog later sends it as the play count.
                mGame.mPlayer.TrialEvent2SaveData.MatchCount ++;

                mMPTopScreen.SetCrisisEnable(true);//ギブアップの表示をON

                mMPPuzzleManager.SetPlayStart();


                mState.Change(STATE.MAIN);
            }
			break;

		// The emit runs only while mGame.adrenoParticled is false and only if the system is not
		// already playing; the flag is then set, so later frames skip this block.
		case STATE.MAIN:
                if (!mGame.adrenoParticled)
                {
                    if (!mPSforAdreno.isPlaying)
                    {
                        mPSforAdreno.Emit(25000);
                    }

                    mGame.adrenoParticled = true;
                }

                //再接続チェック
                if (NetworkManager.instance != null) {
                    // A reconnect failure during play records MAIN as the state to resume;
                    // tutorial games also advance the dummy players here each frame.
                    NetworkManager.instance.CheckConnectAndRejoin ();
                    if (NetworkManager.instance.mReconnectingFail == true) {
                        mRejoinErrorDialogNextState = mState.GetStatus ();
                        mState.Change (STATE.REJOIN_FAILED);
                    }
                    if (NetworkManager.instance.TutorialMode)
                    {
                        UpdateTutorialDummyPlayers();
                    }
                }
				// OnWin alone only reaches WIN_WAIT; the win message waits for
				// OnClearBonusFinished to set this flag.
				if (mWillWinMessageState) {
						mState.Change (STATE.WIN_MESSAGE);
				}
			break;

		case STATE.REJOIN_FAILED:
        {
            // Runs once on entry, then idles in WAIT. A kicked player, a missing room, or a state
            // or game change gets an OK-only dialog that ends the session, and the connection is
            // dropped at once. A connect failure or any unlisted reason gets a retry dialog. An
            // open give-up dialog is force-closed in every case.
            if (mState.IsChanged())
            {
                bool foceRetry = false;
                string rejoingErrorTitle = null;
                string rejoinErrorDesc = null;

                if (NetworkManager.instance != null)
                {
                    if (NetworkManager.IsKicked(NetworkManager.instance.player))
                    {
                        rejoingErrorTitle = Localization.Get("ME Rejoin Fail Change GameState Title");
                        rejoinErrorDesc = Localization.Get("ME Rejoin Fail Change GameState Desc");
                    }
                    else
                    {
                        switch (NetworkManager.instance.mReconnectingFailReason)
                        {
                            case NetworkManager.RECONNECTFAIL_REASON.CONNECT_FAIL:
                            default:
                                rejoingErrorTitle = Localization.Get("ME Rejoin Fail Retry Title");
                                rejoinErrorDesc = Localization.Get("ME Rejoin Fail Retry Desc");
                                foceRetry = true;
                                break;
                            case NetworkManager.RECONNECTFAIL_REASON.ROOM_NOTEXIST:
                                rejoingErrorTitle = Localization.Get("ME Rejoin Fail NoRoom Title");
                                rejoinErrorDesc = Localization.Get("ME Rejoin Fail NoRoom Desc");
                                break;
                            case NetworkManager.RECONNECTFAIL_REASON.CHANGESTATE:
                            case NetworkManager.RECONNECTFAIL_REASON.CHANGEGAME:
                                rejoingErrorTitle = Localization.Get("ME Rejoin Fail Change GameState Title");
                                rejoinErrorDesc = Localization.Get("ME Rejoin Fail Change GameState Desc");
                                break;
                        }
                    }
                }
                else
                {
                    // Without a network manager the generic failure text is used and no retry is
                    // offered.
                    rejoingErrorTitle = Localization.Get("ME Rejoin Fail Title");
                    rejoinErrorDesc = Localization.Get("ME Rejoin Fail Desc");
                }

                if (foceRetry)
                {
                    mRejoinErrorDialog = Util.CreateGameObject("this.mRejoinErrorDialog", mRoot).AddComponent<ConfirmDialog>();
                    mRejoinErrorDialog.Init(rejoingErrorTitle, rejoinErrorDesc, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_CANCEL, true);
                    mRejoinErrorDialog.SetClosedCallback(OnRejoinErrorRetryDialogClosed);
                    mRejoinErrorDialog.SetBaseDepth(120);
                    ShowNoInputFilter (NoInputFilter.KIND.GRAY);
                }
                else
                {
                    mRejoinErrorDialog = Util.CreateGameObject("this.mRejoinErrorDialog", mRoot).AddComponent<ConfirmDialog>();
                    mRejoinErrorDialog.Init(rejoingErrorTitle, rejoinErrorDesc, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
                    mRejoinErrorDialog.SetClosedCallback(OnRejoinErrorDialogClosed);
                    mRejoinErrorDialog.SetBaseDepth(120);

                    if (NetworkManager.instance != null)
                    {
                        NetworkManager.instance.DisconnectPhotonCloud();
                    }
                }

                ForceCloseGiveupDialog();

                mState.Change(STATE.WAIT);
            }
            break;

        }
		// Polls the rejoin until it fails again, which reopens REJOIN_FAILED, or succeeds.
		// mRejoinErrorDialogNextState is not overwritten here, so repeated failures still return
		// to the first interrupted state.
		case STATE.REJOIN_WAIT:
			if (NetworkManager.instance != null) {
				NetworkManager.instance.CheckConnectAndRejoin ();
				if (NetworkManager.instance.mReconnectingFail == true) {
					mState.Change (STATE.REJOIN_FAILED);
				} else if (NetworkManager.instance.mReconnectingSuccess == true) {
					// On success the local progress is pushed at once, unless a winner is already
					// known, so other players do not wait a full sync span for it.
					if( mGameEndFlag == -1 && NetworkManager.CanRPC_From_R_MultiBF )
					{
						GameMain.mR_MultiBF.SendRPC_SyncPer( mMyIndex, mMyPer );
					}
					EraseNoInputFilter ();
					mState.Change (mRejoinErrorDialogNextState);
				}
			}
			break;

		// The win flag is checked before the rejoin test, so a failure on the same frame overrides
		// the move to WIN_MESSAGE.
		case STATE.WIN_WAIT:
				if (mWillWinMessageState) {
						mState.Change (STATE.WIN_MESSAGE);
				}

			//再接続チェック
			if (NetworkManager.instance != null) {
				NetworkManager.instance.CheckConnectAndRejoin ();
				if (NetworkManager.instance.mReconnectingFail == true) {
					mRejoinErrorDialogNextState = mState.GetStatus ();
					mState.Change (STATE.REJOIN_FAILED);
				}
			}
			break;

		// Entry picks text and sound by how the game ended, with unlisted kinds treated as the
		// local player reaching the goal; GOAL_OTHER names the first player of the sorted ranking.
		// When the bar reports finished it is destroyed and NETWORK_WON records the result.
		case STATE.WIN_MESSAGE:
			if (mState.IsChanged())
			{
				mMessageBar = Util.CreateGameObject("Message", mMPPuzzleManager.mRoot).AddComponent<MessageBar>();

				Color mainColor = Color.white;
				Color bgColor = new Color(0, 0, 0, 0.3f);
				string msg = string.Empty;
				switch (mMPPuzzleManager.mGameEndKind) 
				{
				default:
				case MPPuzzleManager.GAMEENDKIND.GOAL_ME:
					msg = Localization.Get ("Multi Message_WinMe");
					mGame.Sound.PlaySe (Res.SOUND_INDEX.SE_WIN, 3);
					break;
				case MPPuzzleManager.GAMEENDKIND.GOAL_OTHER:
					List<MPGamePlayerInfo> rankingList = GetMPGMISortedRank();
					msg = string.Format (Localization.Get ("Multi Message_WinOther"), rankingList[0].GetColorNickName(Def.DEFAULT_MESSAGE_COLOR));
					mGame.Sound.PlaySe (Res.SOUND_INDEX.SE_LOSE, 3);
					break;
				case MPPuzzleManager.GAMEENDKIND.TIMEUP:
					msg = Localization.Get ("Multi Message_TimeUp");
					break;
				}
				mMessageBar.Init(msg, string.Empty, SDGraphics.LoadImage(Res.IMAGE.MULTIPLAY), "262", mainColor, bgColor);
			}
			else if (mMessageBar.IsFinished())
			{
				GameObject.Destroy(mMessageBar.gameObject);
				mMessageBar = null;

				mState.Change(STATE.NETWORK_WON);
			}
			break;

		// Shows the lose bar once and waits for it to finish, then FINISH sends Network_OnLost on
		// toward END.
		case STATE.LOSE_MESSAGE:
			if (mState.IsChanged())
			{
				mMessageBar = Util.CreateGameObject("Message", mMPPuzzleManager.mRoot).AddComponent<MessageBar>();
				mMessageBar.Init(Localization.Get("Message_Lose"), string.Empty);

				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LOSE_MESSAGE, 3);
			}
			else if (mMessageBar.IsFinished())
			{
				GameObject.Destroy(mMessageBar.gameObject);
				mMessageBar = null;

				mState.Change(STATE.FINISH);
			}
			break;
		// FINISH always points Network_OnLost at END; only OnFinishDialogClosed can pick REPLAY.
		case STATE.FINISH:
			mNetworkLostNext = STATE.END;
			mState.Change (STATE.NETWORK_LOST);
			break;
		case STATE.CONTINUE:
			// なし
			break;

		// Marks the session as a replay and reloads MP_PUZZLE through UNLOAD_WAIT, so OnDestroy
		// keeps the connection and LOAD_WAIT passes through REPLAY_READY.
		case STATE.REPLAY:
			{
				mGame.mReplay = true;
				mGame.Sound.StopMusic();
				mGameState.SetNextGameState(GameStateMain.GAME_STATE.MP_PUZZLE);
				mState.Change(STATE.UNLOAD_WAIT);
			}
			break;

		// Same steps as REPLAY.
		case STATE.NEXTSTAGE:
			{
				mGame.mReplay = true;
				mGame.Sound.StopMusic();
				mGameState.SetNextGameState(GameStateMain.GAME_STATE.MP_PUZZLE);
				mState.Change(STATE.UNLOAD_WAIT);
			}
			break;

		case STATE.EXIT:
			// なし
			break;

		// Stops music, asks for the map state and unloads this one; every path that leaves the
		// race ends here or in REPLAY.
		case STATE.END:
			mGame.Sound.StopMusic();
			mGameState.SetNextGameState(GameStateMain.GAME_STATE.MAP);
			mState.Change(STATE.UNLOAD_WAIT);
			break;

		case STATE.WAIT:
			// なし
			break;
		// Shows the gray input blocker and the rank announcement on the same frame, then polls the
		// announcement in AFTER_GAME_RANKLIST.
		case STATE.AFTER_GAME:
		{
			//ノーインプットフィルター
			ShowNoInputFilter(NoInputFilter.KIND.GRAY2);
			//ランク発表
			ShowRankPosition();
			mState.Change(STATE.AFTER_GAME_RANKLIST);
		}
			break;
		// Waits for the rank animation, then switches the HUD to its after-game layout and opens
		// the result dialog, which also updates the streak count.
		case STATE.AFTER_GAME_RANKLIST:
			if (mMPRankPosition.IsFinised)
			{
				mMPHudManager.SetAfterGame();

				ShowResultPositionDialog();
				mState.Change(STATE.AFTER_TIMEWAIT);
			}
			break;


		case STATE.AFTER_TIMEWAIT:
			mState.Change (STATE.AFTER_PLAYERWAIT);
			break;

		// Moves on once the result dialog is gone, since OnResultPositionDialogClosed nulls it, or
		// reports finished.
		case STATE.AFTER_PLAYERWAIT:
			if (mResultPositionDialog == null || mResultPositionDialog.finished) 
			{
				mState.Change (STATE.STVICTORIES);
			}
			break;

		case STATE.STVICTORIES://ストレートビクトリーズ ホウシュウ
			if (mState.IsChanged ()) {
				// The streak dialog appears only when the count fell below the value captured
				// before this game and that value was above 1, outside tutorials and with straight
				// victories on. Captured 3 and now 0 shows it; captured 1 does not.
				if (mGame.mPlayer.TrialEvent2SaveData.StVectoriesNum < mLastStVNum && mLastStVNum > 1 && !NetworkManager.instance.TutorialMode && GameMain.GetMPProfile().IsEnableStrateVictory ()) {
					ShowStVContinueDialog();
				}
			}
			// The state holds while the streak dialog is open; OnStVContinueDialogClosed nulls it
			// to release WINPOINT.
			if (mMPStVContinueDialog == null)
			{
				mState.Change (STATE.WINPOINT);
			}
			break;

		// Resets the after-game timer and opens the point dialog once; OnWinPointDialogClosed
		// moves on to NEXTGAME_CONFIRM only for YES.
		case STATE.WINPOINT:
			if(mState.IsChanged())
			{
				mCountDownTimer = AFTERGAME_TIME;
				ShowWinPointDialog();
			}
			break;

		case STATE.NEXTGAME_CONFIRM:
            {
                if (mState.IsChanged())
                {
                    // A tutorial marks its first game complete, sends a tutorial record with flag
                    // 12 and forces the RANDOM_GAME result; because no dialog opens, that result
                    // is handled later in this same frame.
                    if (NetworkManager.instance.TutorialMode)
                    {//チュートリアルではランダムの次のゲーム
                        mMPNextGameDialog_Result = (int)MPNextGameDialog.RESULTFLAG.RANDOM_GAME;

                        mGame.mPlayer.TrialEvent2SaveData.SetTutorialComplete(Event4SaveData.TUTORIAL_FLAG.FIRSTGAME, true);
                        mGame.mPlayer.CompleteMultiPlayTutorialFlag(Event4SaveData.TUTORIAL_FLAG.FIRSTGAME);
                        int commonTotalStageNum = mGame.mCurrentStage.StageNumber;
                        int commonTotalEventId = mGame.mPlayer.TrialEvent2SaveData.ID;
                        string commonTotalNickName = mGame.mPlayer.MPNickName;
                        int commonTotalWoodStockIndex = mGame.mPlayer.MPWoodStockIndex;
                        float commonTotalLong = mGame.mPlayer.MPLng;
                        float commonTotalLat = mGame.mPlayer.MPLat;
                        float commonTotalRad = mGame.mPlayer.MPRad;
                        int gettedEventPoint = mResultGetTotalPoint;
                        int totalEventPoint = mGame.mPlayer.TrialEvent2SaveData.WPoint;
                        int tutorial_flag = 12;
                        int reward_get = 0;
                        int myStamina = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
                        int totalstage = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;
                        ServerCram.MPTutorialFinish(commonTotalStageNum, commonTotalEventId, commonTotalNickName, commonTotalWoodStockIndex,
                            commonTotalLong, commonTotalLat, commonTotalRad, gettedEventPoint, totalEventPoint, tutorial_flag,
                            reward_get, myStamina, totalstage);
                    }
                    else
                    {
                        // Once the next-game counter reaches the last index of NGM_MT the session
                        // ends without asking: with 3 entries, counters 0 and 1 open the dialog
                        // and 2 or more end it.
                        if (SeasonEvent4Dialog.NextGameCounter >= GameMain.GetMPProfile().NGM_MT.Count - 1)
                        {
                            // The room is left only when others are still in it.
                            if (NetworkManager.instance.playerList.Length > 1)
                            {
                                NetworkManager.instance.LeaveRoom();
                            }
                            mGame.mReplay = false;

                            mState.Change(STATE.END);
                        }
                        else
                        {
                            if (NetworkManager.instance.isMasterClient)
                            {
                                GameMain.mR_MultiBF.gamestate = R_MultiBF.GAMESTATE.CONTINUE;
                            }
                            mMPNextGameDialog = Util.CreateGameObject("MPNextGameDialog", mRoot).AddComponent<MPNextGameDialog>();
                            mMPNextGameDialog.Init(this, MPGamePlayerManager.instance.mPlayerNum, mEventAtlas, mGame.mPlayer.InfiniteLife);
                            mMPNextGameDialog.SetBaseDepth(70);

                            mMPNextGameDialog.SetClosedCallback(OnCloseMPNextGameDialog);

                        }
                    }
                }
                // A null dialog means a result is ready. IDENTICAL_GAME and MODE_CHANGE both raise
                // the local and network next-game counters, have the master raise the room's game
                // count, and reload through REPLAY. Any other result, including RANDOM_GAME,
                // leaves the room and returns to the map.
                if (mMPNextGameDialog == null)
                {
                    if (mMPNextGameDialog_Result == (int)MPNextGameDialog.RESULTFLAG.IDENTICAL_GAME)
                    {
                        SeasonEvent4Dialog.NextGameCounter++;
                        if (NetworkManager.instance != null)
                        {
                            NetworkManager.instance.mNextGameCounter += 1;
                            if (NetworkManager.instance.isMasterClient)
                            {
                                NetworkManager.IncRoomGameCount(NetworkManager.instance.room);
                            }
                        }
                        mState.Change(STATE.REPLAY);
                        break;
                    }
                    else if (mMPNextGameDialog_Result == (int)MPNextGameDialog.RESULTFLAG.MODE_CHANGE)
                    {
                        SeasonEvent4Dialog.NextGameCounter++;
                        if (NetworkManager.instance != null)
                        {
                            NetworkManager.instance.mNextGameCounter += 1;
                            if (NetworkManager.instance.isMasterClient)
                            {
                                NetworkManager.IncRoomGameCount(NetworkManager.instance.room);
                            }
                        }
                        mState.Change(STATE.REPLAY);
                        break;
                    }
                    else
                    {
                        // A master leaving while others remain hands mastership over before
                        // leaving the room.
                        if (NetworkManager.instance.playerList.Length > 1)
                        {
                            if (NetworkManager.instance.isMasterClient)
                            {
                                NetworkManager.instance.SwitchMaster();
                            }

                            NetworkManager.instance.LeaveRoom();
                        }
                        mGame.mReplay = false;

                        mState.Change(STATE.END);
                    }
                }
            }
            // Runs every frame in this state; only the master client actually decrements the
            // countdown.
            UpdateAfterGameTimer();
			break;

		case STATE.RANKUP:
			mState.Change(STATE.END);
			break;

		case STATE.NETWORK_WON:
			Network_OnWon();

			break;
		case STATE.NETWORK_LOST:
			Network_OnLost();
			break;
		}

		mState.Update();

		// SyncVarUpdate does nothing until COUNTDOWN_WAIT sets syncVarUpdateFlag; the progress
		// check and easing run from the first frame.
		SyncVarUpdate();
		CheckIllegalPer();
		NowDistanceUpdate();
	}

	/// <summary>
	/// Coroutine that hides the map UI, loads the background and preloaded UI animations, builds
	/// anchors and the puzzle and top-screen managers, then waits for StageDataLoadFinished. After
	/// that it initializes the stage, HUD and background, registers puzzle callbacks and calls
	/// LoadGameStateFinished. The yields spread the work over several frames.
	/// </summary>
	public override IEnumerator LoadGameState()
	{
		NGUITools.SetActive (mMapRoot, false);
		NGUITools.SetActive (mStateRoot, false);

		yield return 0;
		//-------------------------------------------
		string bgName = null;
		// Skin 0 passes a null background name; every other skin uses its own bgPath.
		if (mGame.mSkinIndex == 0)
		{
			bgName = null;
		}
		else
		{
			bgName = mGame.mSkinData[mGame.mSkinIndex].bgPath;
		}
		SDGraphics.LoadImage(Res.IMAGE.BACKGROUND, bgName);

		float _start = Time.realtimeSinceStartup;
		yield return Resources.UnloadUnusedAssets();
		if (GameMain.PERFORMANCE_LOG) JALTAROLog.I("@@@ Resources.UnloadUnusedAssets : " + (Time.realtimeSinceStartup - _start).ToString("0.000") + "s");

		//-------------------------------------------
		for (int i = 0; i < Res.AnimationDatas.Length; ++i)
		{
			// Only animations flagged preload and of kind UI, LOCALIZEUI or MULTIPLAY load here,
			// one per frame, each timed when performance logging is on.
			if ((Res.AnimationDatas[i].preload == false) ||
				((Res.AnimationDatas[i].animeKind != Res.ANIMATION_KIND.UI) && 
				(Res.AnimationDatas[i].animeKind != Res.ANIMATION_KIND.LOCALIZEUI) && 
				(Res.AnimationDatas[i].animeKind != Res.ANIMATION_KIND.MULTIPLAY))) continue;

			_start = Time.realtimeSinceStartup;
			SDGraphics.LoadAnimation((Res.ANIMATION_INDEX)i);
			if (GameMain.PERFORMANCE_LOG) JALTAROLog.I(string.Format("@@@ Loaded SS anim ({0}): {1}\t{2}sec  ", i, (Res.ANIMATION_INDEX)i, (Time.realtimeSinceStartup - _start).ToString("0.000")));

			yield return 0;
		}

		// The selected companion's animations are loaded together without yielding between them.
		List<string> animelist = mGame.mCompanionData[mGame.mCompanionIndex].GetAnimeList();
		for (int i = 0, max = animelist.Count; i < max; ++i)
		{
			GameMain.LoadCompanionAnimation(animelist[i]);
		}

		//-------------------------------------------
		//アンカー
		Camera cam = GameObject.Find("Camera").GetComponent<Camera>();
		GameObject anchorRoot = cam.gameObject;
		mAnchorCenter = Util.CreateAnchor("PuzzleAnchorCenter", anchorRoot, UIAnchor.Side.Center, cam);
		mAnchorTop = Util.CreateAnchor("PuzzleAnchorTop", anchorRoot, UIAnchor.Side.Top, cam);
		mAnchorTopLeft = Util.CreateAnchor("PuzzleAnchorTopLeft", anchorRoot, UIAnchor.Side.TopLeft, cam);
		mAnchorBottom = Util.CreateAnchor("PuzzleAnchorBottom", anchorRoot, UIAnchor.Side.Bottom, cam);
		mAnchorBottomLeft = Util.CreateAnchor("PuzzleAnchorBottomLeft", anchorRoot, UIAnchor.Side.BottomLeft, cam);
		mAnchorBottomRight = Util.CreateAnchor("PuzzleAnchorBottomRight", anchorRoot, UIAnchor.Side.BottomRight, cam);

		//PuzzleTopアンカーはpixelOffsetを動かしたままにしておきたいので
		//runOnlyOnceを1回でLateUpdateを止める
		GameStateMultiPuzzle.PuzzleTopAnchorOffset2_1(mAnchorTop);
		// Only the two top anchors get the 2:1 offset.
		GameStateMultiPuzzle.PuzzleTopAnchorOffset2_1(mAnchorTopLeft);

		// All six anchors are set to run only once.
		mAnchorCenter.runOnlyOnce = true;
		mAnchorTop.runOnlyOnce = true;
		mAnchorTopLeft.runOnlyOnce = true;
		mAnchorBottom.runOnlyOnce = true;
		mAnchorBottomLeft.runOnlyOnce = true;
		mAnchorBottomRight.runOnlyOnce = true;

		yield return 0;
		
		//-------------------------------------------
		//MPPuzzleManager
		GameObject go = Util.CreateGameObject("MPPuzzleManager", gameObject);
		mMPPuzzleManager = go.AddComponent<MPPuzzleManager>();
		mMPPuzzleManager.Init(this);

		//-------------------------------------------
		//MPTopScreen
		go = Util.CreateGameObject("MPTopScreen", gameObject);
		mMPTopScreen = go.AddComponent<MPTopScreen> ();
		MPTopScreen.BGKIND backKind = MPTopScreen.BGKIND.JELLY;
		// The event rule picks the top-screen background kind and the camera clear color; JELLY
		// and any unlisted rule keep the JELLY kind and its color.
		switch (mGame.mMPEventRule) {
		case SeasonEvent4Dialog.RULE.JELLY:
		default:
			cam.backgroundColor = new Color (119.0f / 255.0f, 204.0f / 255.0f, 239.0f / 255.0f);
			break;
		case SeasonEvent4Dialog.RULE.COLLECT:
		case SeasonEvent4Dialog.RULE.CAKE:
			backKind = MPTopScreen.BGKIND.COLLECT;
			cam.backgroundColor = new Color (255.0f / 255.0f, 170.0f / 255.0f, 34.0f / 255.0f);
			break;
		case SeasonEvent4Dialog.RULE.HEART:
		case SeasonEvent4Dialog.RULE.GUMMY:
			backKind = MPTopScreen.BGKIND.HEART;
			cam.backgroundColor = new Color (136.0f / 255.0f, 119.0f / 255.0f, 204.0f / 255.0f);
			break;
		}
		mMPTopScreen.Init (MPGamePlayerManager.instance.mPlayerNum, 40, this, backKind);
		yield return 0;
		yield return 0;


		//-------------------------------------------
		//ステージデータロード待ち
		while (StageDataLoadFinished == false)
		{
			// Holds here until Start has applied the static overrides; the stage is read only
			// after this loop.
			yield return 0;
		}

		//読み込み
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.BACKGROUND);

		// Without a current stage this block is skipped, leaving the stage and mBg unset; the
		// LOAD_WAIT case then routes the session to STAGE_ERROR.
		if (mGame.mCurrentStage != null)
		{
			int level = mGame.mCurrentStage.StageNumber;
			UBAResetData(level);

			//今回のレベルプレイごとに新しくカウントをリセット
			DateTime _NowTime = DateTime.Now;

			int _LastPlayLevel = mGame.mPlayer.LastPlayLevel;
			int _LastPlayLevelCount = mGame.mPlayer.LastPlayLevelCount;
			DateTime _LastPlayLevelStartTime = mGame.mPlayer.LastPlayLevelStartTime;
			// Playing the same level again raises LastPlayLevelCount and keeps its first start
			// time; a different level restarts the count at 0 with now as start time. For example,
			// level 12 with count 2 replayed stores 3.
			if (_LastPlayLevel == level)
			{
				_LastPlayLevelCount++;
			}
			else
			{
				_LastPlayLevel = level;
				_LastPlayLevelCount = 0;
				_LastPlayLevelStartTime = _NowTime;

			}

			DateTime _NowDay = DateTime.Now;
			// TodayPlayNum is cleared when the saved last play time lies in the future, or when
			// DateTimeUtil.BetweenDays0 reports at least one day between it and now.
			if (mGame.mPlayer.LastPlayLevelTime > _NowDay)
			{
				mGame.mPlayer.TodayPlayNum = 0;
			}
			else if (DateTimeUtil.BetweenDays0(SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LastPlayLevelTime, _NowDay) >= 1)
			{
				mGame.mPlayer.TodayPlayNum = 0;
			}

			mGame.mPlayer.LastPlayLevel = level;
			mGame.mPlayer.LastPlayLevelTime = _NowTime;
			mGame.mPlayer.LastPlayLevelCount = _LastPlayLevelCount;
			mGame.mPlayer.LastPlayLevelStartTime = _LastPlayLevelStartTime;

			mLevelInfo = mGame.mCurrentStageInfo;

			//初期ブースタ変数セット
			mMPPuzzleManager.InitUseBooster(mGame.mUseBooster0, mGame.mUseBooster1, mGame.mUseBooster2,
				mGame.mDailyPreBoosterExpirationDate, mGame.mFreeBooster0,mGame.mFreeBooster1, mGame.mFreeBooster2, false);

			// InitStage runs before InitialSetGoalFposX, which reads the goal distance from the
			// stage just set up.
			mMPPuzzleManager.InitStage(mLevelInfo, true);
			mMPTopScreen.InitialSetGoalFposX(mMPPuzzleManager.GetGoalFDistance()); //取得にはマスターの力が必要なので、ここでセット

			//プレイ中の　エリアの奴
			mMPPuzzleManager.InitStageCompletePer();

			// The top background sprite is built from the skin's image name and left inactive.
			mBg = Util.CreateGameObject ("BgPage", mAnchorTop.gameObject).AddComponent<SsSprite> ();
			ReplaceBgAnime (mBg, atlas, mGame.mSkinData [mGame.mSkinIndex].upBgSpriteName);
			mBg.transform.localPosition = new Vector3 (0, 0, Def.BG0_Z - 10);
			NGUITools.SetActive (mBg.gameObject, false);
		}
		yield return 0;


		//-------------------------------------------
		//MPHudManager
		go = Util.CreateGameObject("MPHudManager", gameObject);
		mMPHudManager = go.AddComponent<MPHudManager>();
		mMPHudManager.Init(mMPPuzzleManager, this);
		// The pause button's menu: its exit gives up the race (play does not stop for it).
		Util.CreateGameObject("QuickOption", mAnchorBottomRight.gameObject).AddComponent<QuickOption>().SetCallback(() => true, () => true, force => OnGiveUpPushed(), mGame.Sound.ToggleBGM, mGame.Sound.ToggleSE);
		yield return 0;
		yield return 0;
		//-------------------------------------------
		//背景
		// 2:1 のiPad解像度の場合は背景を上端固定に
		if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1) {
			Util.CreateSimpleSprite ("Bg01", mAnchorTop.gameObject, atlas, (int)Res.IMG_BACKGROUND.MULTI_PLAYING_01_BG01,
				UIWidget.Pivot.Top, new Vector3 (0, Def.MP_BG1_Y, Def.BG1_Z), Vector3.one);
			Util.CreateSimpleSprite ("Bg03", mAnchorTop.gameObject, atlas, (int)Res.IMG_BACKGROUND.MULTI_PLAYING_01_BG03,
				UIWidget.Pivot.Top, new Vector3 (0, -1125, Def.BG2_Z), new Vector3 (11.0f, 1.0f, 1.0f));
		}
		else {
			Util.CreateSimpleSprite ("Bg01", mAnchorTop.gameObject, atlas, (int)Res.IMG_BACKGROUND.MULTI_PLAYING_01_BG01,
				UIWidget.Pivot.Top, new Vector3 (0, Def.MP_BG1_Y, Def.BG1_Z), Vector3.one);
		}

		yield return 0;
		
		//-------------------------------------------
		//シグナル化
		mMPPuzzleManager.SetWinCallback(OnWin);
		// These registrations are how puzzle events reach this class, for example win, clear bonus
		// end, forced lose, collection, and booster 6 end.
		mMPPuzzleManager.SetClearBonusFinishedCallback(OnClearBonusFinished);
		mMPPuzzleManager.SetForceLoseCallback(OnForceLose);
		mMPPuzzleManager.SetComboCallback(OnCombo);
		mMPPuzzleManager.SetBoosterEffectCallback(OnBoosterEffect);
		mMPPuzzleManager.SetBoosterEffectEndCallback(OnBoosterEffectEnd);
		mMPPuzzleManager.SetBooster6EffectEndCallback(OnBooster6EffectEnd);
		mMPPuzzleManager.SetHurryCallback(OnHurry);
		mMPPuzzleManager.SetCollectIngredientCallback(OnCollectIngredient);
		mMPPuzzleManager.SetJewelCrushCallback(OnJewelCrush);
		mMPPuzzleManager.SetTutorialArrowCallback(OnTutorialArrow);
		mMPPuzzleManager.SetCollectFindCallback(OnCollectFind);//キラキラコレクトへ
		mMPPuzzleManager.SetForceCloseGiveUpDialogCallback(ForceCloseGiveupDialog);//ギブアップダイアログを閉じる

		// LoadGameStateFinished is reached only after every manager exists and every callback is
		// registered.
		yield return 0;
		//-------------------------------------------
		LoadGameStateFinished();

		yield return 0;
	}

	/// <summary>
	/// Loads the MAP_TOP_DUMMY animation and rewrites its non-root part named change000 to show
	/// atlas image number changeName. The part's UVs come from the atlas offset and size, and its
	/// vertices from the pixel size minus padding. The sprite then gets its own copy of the
	/// material with the atlas texture and is frozen with its component disabled.
	/// </summary>
	public void ReplaceBgAnime(SsSprite sprite, JALTAROImage atlas, string changeName)
	{
		SsAnimation anim = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.MAP_TOP_DUMMY);

		SsPartRes[] partArray = anim.PartList;
		for (int i = 0; i < partArray.Length; ++i)
		{
			if (partArray[i].IsRoot) 
			{
				continue;
			}
			if (partArray[i].Name != "change000") 
			{
				continue;
			}

			//この時点でピクセルで取得
			JALTAROLog.I("ReplaceBgAnime : Find change000 part");
			Vector2 pos2, size2;
			float left, top, right, bottom;

			// changeName must be a decimal integer string, since int.Parse throws otherwise.
			int index = int.Parse(changeName);
			pos2 = atlas.GetOffset(index);
			size2 = atlas.GetSize(index);

			// UV 左下から。
			left   = pos2.x;
			top    = pos2.y;
			right  = pos2.x + size2.x;
			bottom = pos2.y + size2.y;
			// Four UV corners in the order left-bottom, right-bottom, right-top, left-top, with
			// bottom at the offset y plus the image height.
			partArray[i].UVs = new Vector2[] {
				new Vector2(left,  bottom),
				new Vector2(right, bottom),
				new Vector2(right, top),
				new Vector2(left, top)
			};

			// UI.UVRect.xMin は有効な値が入っていないためにサイズはパディングから求める。
			Vector4 padding = atlas.GetPixelPadding(index);
			size2 = atlas.GetPixelSize(index);

			// Vertex x is centered: with pixel width 200 and padding 10 left and 6 right, pos2.x
			// is 100 - 10 = 90 and the width becomes 184, so x spans -90 to 94. Vertex y is
			// measured from the part's origin Y minus the top padding.
			pos2 = new Vector2(partArray[i].OriginX, partArray[i].OriginY);
			pos2.x = size2.x / 2;
			pos2.x -= padding.x;  // left
			pos2.y -= padding.y;  // top
			size2.x -= padding.x + padding.z;  // right
			size2.y -= padding.y + padding.w;  // bottom
			left   = 0 - pos2.x;
			top    = pos2.y;
			right  = size2.x - pos2.x;
			bottom = 0 - (size2.y - pos2.y);
			partArray[i].OrgVertices = new Vector3[] {
				new Vector3(left,  top, 0),
				new Vector3(right, top, 0),
				new Vector3(right, bottom, 0),
				new Vector3(left, bottom, 0),
			};
		}

		sprite.Animation = anim;
		sprite.UpdateAlways();

		MeshRenderer meshRenderer = sprite.GetComponent<MeshRenderer>();
		// Copying the shared material before swapping its texture leaves other renderers that
		// share the original material unchanged.
		Material mat = new Material(meshRenderer.sharedMaterial);
		mat.mainTexture = atlas.Texture;
		meshRenderer.sharedMaterial = mat;

		// One play count, Play and an immediate Pause leave the sprite stopped where playback
		// starts.
		sprite.PlayCount = 1;
		sprite.Play();
		sprite.Pause();
		sprite.enabled = false;	// LateUpdate を止める。静止画と混同しそうなので
	}

	/// <summary>
	/// Destroys the anchors first, then the HUD and mRoot, then stops sounds and unloads
	/// animations, images and the multiplay BGM. It then re-shows the map roots that LoadGameState
	/// hid and reports the unload finished.
	/// </summary>
	public override IEnumerator UnloadGameState()
	{

		Destroy(mAnchorCenter.gameObject);
		Destroy(mAnchorTop.gameObject);
		Destroy(mAnchorTopLeft.gameObject);
		Destroy(mAnchorBottom.gameObject);
		Destroy(mAnchorBottomLeft.gameObject);
		Destroy(mAnchorBottomRight.gameObject);
		mBg = null;

		mAnchorCenter = null;
		mAnchorTop = null;
		mAnchorTopLeft = null;
		mAnchorBottom = null;
		mAnchorBottomLeft = null;
		mAnchorBottomRight = null;

		yield return 0;
		Destroy(mMPHudManager.gameObject);
		yield return 0;
		Destroy(mRoot);
		yield return 0;

		mGame.Sound.StopSeAll();
		SDGraphics.UnloadAnimationAll();
		yield return 0;
		SDGraphics.UnloadImageAll();
		mGame.Sound.UnloadSoundResources(true);

		mGame.Sound.UnloadSoundResoueceForce ("Sound/bgmMultiplayGame.mp3", 0);

		yield return 0;

		NGUITools.SetActive (mMapRoot, true);
		NGUITools.SetActive (mStateRoot, true);

		yield return 0;
		UnloadGameStateFinished();
		yield return 0;
	}

	/// <summary>
	/// Zeroes the play statistics, creates fresh dictionaries and starts a new metadata record for
	/// the stage; LoadGameState calls it before the stage is initialized.
	/// </summary>
	private void UBAResetData(int _stage)
	{
		mUBAMoves = 0;
		mUBATime = 0f;
		mUBAContinue = 0;
		mUBAUseBooster = new Dictionary<Def.BOOSTER_KIND, int>();
		mUBADropPresentBox = new Dictionary<Def.TILE_KIND, int>();

		mGame.mPlayerMetaData.Init(_stage, mGame.mPlayer);
	}

	/// <summary>
	/// Snapshots moves, play time and per-kind booster and exit counts from the puzzle manager,
	/// then passes them with the win flag to mPlayerMetaData.Update. mUBAContinue keeps the 0 set
	/// by UBAResetData.
	/// </summary>
	private void UBACollectData(int _stage, bool isWon)
	{
		mUBAMoves = mMPPuzzleManager.PlayMoves;
		mUBATime = mMPPuzzleManager.PlayTime;

		// ブースタ

		foreach (Def.BOOSTER_KIND kind in UBA_BOOSTERS)
		{
			mUBAUseBooster[kind] = mMPPuzzleManager.GetUseBoosterCount(kind);
		}

		// プレゼントボックス

		foreach (Def.TILE_KIND kind in UBA_PRESENTS)
		{
			mUBADropPresentBox[kind] = mMPPuzzleManager.GetExitCount(kind);
		}

		mGame.mPlayerMetaData.Update(_stage, mUBAMoves, mUBATime, mUBAContinue, mUBAUseBooster, mUBADropPresentBox, mGame.mPlayer, isWon, -1);
	}

	/// <summary>
	/// Always returns the string 0.
	/// </summary>
	private string ToPuzzleTargetMode()
	{
		string targetMode = "0";

		return targetMode;
	}
		
	/// <summary>
	/// Called by MPPuzzleManager when the race is won; it only moves to WIN_WAIT, where the machine
	/// waits for the clear bonus to finish.
	/// </summary>
	public void OnWin()
	{
		JALTAROLog.W("OnWin");
		mState.Change (STATE.WIN_WAIT);
	}

	/// <summary>
	/// Called when the clear bonus ends; raising the flag lets MAIN or WIN_WAIT show the win
	/// message.
	/// </summary>
	public void OnClearBonusFinished()
	{
		JALTAROLog.W("OnClearBonusFinished");
		mWillWinMessageState = true;
	}


	/// <summary>
	/// Destroys any existing filter first, so at most one exists; the new one sits under mRoot at
	/// the origin with depth 50.
	/// </summary>
	void ShowNoInputFilter(NoInputFilter.KIND _kind)
	{
		if (mNoInputFilter != null)
		{
			SDGraphics.SafeDestroy(mNoInputFilter.gameObject);
			mNoInputFilter = null;
		}
		mNoInputFilter = Util.CreateGameObject("NoInputFilter", mRoot).AddComponent<NoInputFilter>();
		string FileName = string.Empty;
		mNoInputFilter.Init (FileName, _kind);
		mNoInputFilter.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		mNoInputFilter.SetBaseDepth(50);
	}

	void EraseNoInputFilter()
	{
		if (mNoInputFilter != null)
		{
			SDGraphics.SafeDestroy(mNoInputFilter.gameObject);
			mNoInputFilter = null;
		}
	}

	/// <summary>
	/// Builds the rank announcement from the local player's name, zero-based rank, player count and
	/// avatar index; AFTER_GAME_RANKLIST polls its IsFinised flag.
	/// </summary>
	void ShowRankPosition()
	{
		MPGamePlayerInfo my = MPGamePlayerManager.instance.MyMPGamePlayerInfo;
		List<MPGamePlayerInfo> playerList = MPGamePlayerManager.instance.GetSortedRankPlayers(GetPlayerResult);

		mMPRankPosition = MPRankPosition.Make(mRoot, "MPRankPosition", my.NickName, my.rank, MPGamePlayerManager.instance.mPlayerNum, my.woodstockIndex,
			new Vector3(0, 0, 0), 80, mEventAtlas);
	}

	void ShowResultPositionDialog()
	{
		mResultPositionDialog = Util.CreateGameObject("MPWinDialog", mRoot).AddComponent<MPResultPositionDialog>();
		mResultPositionDialog.transform.localPosition = new Vector3(0.0f, 400.0f, 0.0f);
		List<MPGamePlayerInfo> playerList = MPGamePlayerManager.instance.GetSortedRankPlayers (GetPlayerResult);
		MPGamePlayerInfo my = MPGamePlayerManager.instance.MyMPGamePlayerInfo;

		// The count is captured before it changes: with straight victories on, first place (rank
		// 0) adds one and any other place resets it to 0.
		mLastStVNum = mGame.mPlayer.TrialEvent2SaveData.StVectoriesNum;
		if (GameMain.GetMPProfile ().IsEnableStrateVictory ()) {
			if (my.rank == 0) {
				mGame.mPlayer.TrialEvent2SaveData.StVectoriesNum++;
			} else {
				mGame.mPlayer.TrialEvent2SaveData.StVectoriesNum = 0;
			}
		}
		mResultPositionDialog.Init(mMPPuzzleManager, this, playerList, mEventAtlas);
		
		mResultPositionDialog.SetClosedCallback(OnResultPositionDialogClosed);
	}

	public int GetPlayerResult( int _pidx )
	{
		Def.STAGE_WIN_CONDITION wc = mMPPuzzleManager.mWinCondition;
		switch (wc) {
		case Def.STAGE_WIN_CONDITION.COLLECT:
			// Collect stages report the goal count times the progress fraction, rounded up: target
			// 30 at 0.5 gives 15, and at 0.51 gives 16.
			return Mathf.CeilToInt( mMPPuzzleManager.mCompleteTarget * mPlayerPer[_pidx]);
		default:
			// Other stages report a percentage rounded up and capped at 100: 0.734 gives 74, and
			// 1.0 gives 100.
			int _score = Mathf.CeilToInt( mPlayerPer[_pidx] * 100);
			if (_score > 100) {
				_score = 100;
			}
			return _score;
		}
	}

	private List<MPGamePlayerInfo> GetMPGMISortedRank()
	{
		return MPGamePlayerManager.instance.GetMPGMISortedRank (GetPlayerResult);
	}

	/// <summary>
	/// Records the finished race. It updates the event brief, collects play stats and saves, and
	/// uploads clear data with serialized metadata when the player is logged in to Facebook. It
	/// then resets the machine to AFTER_GAME, or to END when the client or profile is in
	/// maintenance.
	/// </summary>
	void Network_OnWon()
	{
		int level = mGame.mCurrentStage.StageNumber;
		string userId = mGame.mPlayer.UUID;
		string hiveId = mGame.mPlayer.HiveId;
		string regName = mGame.mOptions.FbName; // （regName = 招待者IDに表示される名前）

		int clearScore = mMPPuzzleManager.mScore;
		int clearStars = mMPPuzzleManager.CheckGotStars(0);		// ダミー
		int clearTime  = 0;										// ダミー
		
		//hive用に変数をいじる///////
		int _evtId = mGame.mEventId;
		SeasonEventBrief evtbrief = mGame.mPlayer.EventArchive.GetBrief (_evtId);
		if (evtbrief != null) 
		{
			evtbrief.UpdateResult (level, clearScore, clearStars);
		}
		else {
			JALTAROLog.W ("Unknown event: " + _evtId);
		}
		//////////
		
		UBACollectData(level, true);

		// Save happens before any upload, so the local record is written even if the upload path
		// fails.
		mGame.Save();

		BIJSNS sns = SocialManager.Instance[SNS.Facebook];
		if (GameMain.IsSNSLogined(sns))
		{
			// clearTime gets the play time only in this logged-in branch; otherwise it stays 0 and
			// is not used.
			clearTime = (int)mUBATime;
			_StageWonInfo wonInfo = new _StageWonInfo();
			wonInfo.ClearScore = clearScore;
			wonInfo.ClearTime = clearTime;
			using (JALTAROMemoryBinaryWriter writer = new JALTAROMemoryBinaryWriter(Constants.METADATA_FILE))
			{
				GameMain.Instance.mPlayerMetaData.Serialize(writer, 1560);
				wonInfo.Metadata = writer.Bytes;
			}
			mGame.Server_SetStageClearData(level, hiveId, userId, regName, wonInfo);
		}

		MPProfile profile = GameMain.GetMPProfile();
		if (GameMain.MaintenanceMode || profile.IsMaintenance())
		{
			mState.Reset(STATE.END, true);
			return;
		}
		mState.Reset(STATE.AFTER_GAME, true);
	}

	public void OnForceLose()
	{
		mState.Change(STATE.LOSE_MESSAGE);
	}

	/// <summary>
	/// Collects stats as a loss, saves, and moves to the state chosen earlier in mNetworkLostNext.
	/// </summary>
	void Network_OnLost()
	{
		int level = mGame.mCurrentStage.StageNumber;
		UBACollectData(level, false);
		
		mGame.Save();
		
		mState.Change(mNetworkLostNext);
	}

	/// <summary>
	/// Computes and shows the points for this race, then books the points, medals, ranking score
	/// and hearts into the save and sends the finish log. The total is base points, plus streak
	/// bonus, plus next-game bonus, plus points from each opponent's booster, all multiplied by the
	/// local player's own booster factor.
	/// </summary>
	void ShowWinPointDialog()
	{
		int playerNum = MPGamePlayerManager.instance.mPlayerNum;
		MPGamePlayerInfo my = MPGamePlayerManager.instance.MyMPGamePlayerInfo;
		//最も高いスコアプレイヤー率
		int maxPer = 0;
		// maxPer is the best score among all players, capped at 100; it scales the base points and
		// gates the heart reward.
		foreach (MPGamePlayerInfo pi in MPGamePlayerManager.instance.mpGMPMArray) {
			if (pi != null) {
				if (pi.score > maxPer) {
					maxPer = pi.score;
				}
			}
		}
		if (maxPer > 100) {
			maxPer = 100;
		}

		MPProfile profile = GameMain.GetMPProfile ();
		//ロタで戦力を求める
		mResultRankingPos = my.rank + 1;
		// The base comes from WIN_MTX by player count and place, scaled by maxPer with integer
		// division and at least 1: 4 players, 2nd place, a table value of 30 and maxPer 80 give 30
		// * 80 / 100 = 24.
		mResultBasePoint = profile.WIN_MTX [playerNum - 1] [mResultRankingPos - 1];
		mResultBasePoint = mResultBasePoint * maxPer / 100;
		if (mResultBasePoint <= 0) {
			mResultBasePoint = 1;//ボロ負けでも1ぐらいはねw
		}
		// Hearts come from HRT_MTX the same way but drop to 0 unless some player reached 100.
		mResultGetHeart = profile.HRT_MTX [playerNum - 1] [mResultRankingPos - 1];
		if (maxPer < 100) {
			mResultGetHeart = 0;//ハート０
		}
		int i = 0;
		// Opponent booster slots are filled in the dictionary's enumeration order; an entry whose
		// HiveID has no player info leaves its slot empty but still uses it up.
		string[] nicknames = new string[MPGamePlayerManager.instance.mPlayerNum];
		int[] getPoints = new int[MPGamePlayerManager.instance.mPlayerNum];	
		//ブースターお仕置き
		foreach (string hiveid in mUsePUBoosters.Keys) {//でかいのはブースターを使ったプレイヤー
			int boosternumber = mUsePUBoosters [hiveid];
			MPGamePlayerInfo pl = MPGamePlayerManager.instance.GetMPGamePlayerInfo (hiveid);
			if (pl != null) {
				nicknames [i] = pl.GetColorNickName (Def.DEFAULT_MESSAGE_COLOR);
				// An opponent who used a known booster adds a share of the base from
				// boosterOmakePerDict, at least 1; the local player's own entry and UNKNOWN add 0.
				// A factor of 0.2 on base 24 adds 4.
				if (boosternumber == (int)Def.BOOSTER_KIND.UNKNOWN || pl.isLocal) {
					getPoints [i] = 0;
				} else {
					getPoints [i] = (int)(SeasonEvent4Dialog.boosterOmakePerDict [(Def.BOOSTER_KIND)boosternumber] * mResultBasePoint);
					if (getPoints [i] <= 0) {
						getPoints [i] = 1;//最弱の１を保証
					}
				}
			}
			i ++;
		}


		//合算//最初のポイント
		mResultGetTotalPoint = mResultBasePoint;

		//連勝点加算
		int stVNum = 0;
		// The streak bonus is the base times the bonus for the current streak count, truncated,
		// with at least 1 once the streak is above 1: base 24 at 0.1 gives 2.
		if (profile.IsEnableStrateVictory ()) {
			stVNum = mGame.mPlayer.TrialEvent2SaveData.StVectoriesNum;
			int addnum = (int)(mResultBasePoint * SeasonEvent4Dialog.GetStraightVictoriesBonus (mGame.mPlayer.TrialEvent2SaveData.StVectoriesNum));
			if (stVNum > 1 && addnum <= 0) {
				addnum = 1;
			}
			mResultGetTotalPoint += addnum;
		}

		//次のゲームお仕置き加算物
		float nextGameBonusPer = SeasonEvent4Dialog.GetNextGameBonus (SeasonEvent4Dialog.NextGameCounter);
		// The next-game bonus follows the same rule, with at least 1 whenever its rate is above
		// zero.
		int nextGameBonus = 0;
		if (nextGameBonusPer > 0.0f) {
			nextGameBonus = (int)(mResultBasePoint * nextGameBonusPer);
			if (nextGameBonus <= 0) {
				nextGameBonus = 1;//最弱の１を保証
			}
		}
		mResultGetTotalPoint += nextGameBonus;

		//プレイヤーお仕置き加算物
		foreach (int op in getPoints) {
			mResultGetTotalPoint += op;
		}

		//自分ブースターお仕置き加算
		int mypuboolInt = (int)(Def.BOOSTER_KIND.UNKNOWN);//無しと同じ=-１
		// The local player's own booster multiplies the whole total when its kind is in
		// boosterPerDict: a total of 30 with factor 1.5 becomes 45; otherwise the factor shown is
		// 1.
		mUsePUBoosters.TryGetValue (my.HiveID, out mypuboolInt);
		if (mypuboolInt >= 0 && SeasonEvent4Dialog.boosterPerDict.ContainsKey ((Def.BOOSTER_KIND)mypuboolInt)) {
			mResultPUBoostMul = SeasonEvent4Dialog.boosterPerDict [(Def.BOOSTER_KIND)mypuboolInt];
			mResultGetTotalPoint = (int)(mResultGetTotalPoint * mResultPUBoostMul);
		} else {
			mResultPUBoostMul = 1.0f;//使ってない
		}


		//勝利ポイントダイアログ表示
		mWinPointDialog = Util.CreateGameObject("MPWinPointDialog", mRoot).AddComponent<MPWinPointDialog>();
		mWinPointDialog.Init(mMPPuzzleManager, this, mEventAtlas, mResultRankingPos, mResultBasePoint, stVNum, SeasonEvent4Dialog.NextGameCounter,
			nicknames, getPoints, mResultPUBoostMul, mResultGetTotalPoint,
			mGame.mPlayer.TrialEvent2SaveData.WPoint, (int)mGame.mPlayer.TrialEvent2SaveData.WPoint + mResultGetTotalPoint, mResultGetHeart);
		mWinPointDialog.SetClosedCallback(OnWinPointDialogCloseStart, OnWinPointDialogClosed);
		mWinPointDialog.transform.localPosition = new Vector3(0.0f, -160.0f, 0.0f);
		// RankCounts counts finishes per one-based place, starting at 1 for a place not yet seen.
		int rankcnt = 0;
		if (mGame.mPlayer.TrialEvent2SaveData.RankCounts.TryGetValue (mResultRankingPos, out rankcnt)) {
			rankcnt ++;
		} else {
			rankcnt = 1;
		}
		mGame.mPlayer.TrialEvent2SaveData.RankCounts [mResultRankingPos] = rankcnt;

		// The old total is kept so medal thresholds crossed by this gain can be found.
		int beforeGainTotalPoint = (int)mGame.mPlayer.TrialEvent2SaveData.WPoint;
		mGame.mPlayer.TrialEvent2SaveData.WPoint +=  mResultGetTotalPoint;
		mGame.mPlayer.AddMuliPlayVictoryPointList (mResultBasePoint);

		int totalRewardGedMedal = 0;
		int rewardGedWPoint = 0;
		// Every threshold above the old total and at or below the new one awards its medals, and
		// the last crossed in list order is remembered: going from 90 to 130 with thresholds at
		// 100 and 120 awards both and records 120.
		if (beforeGainTotalPoint < (int)mGame.mPlayer.TrialEvent2SaveData.WPoint && mGame.mTrialEventInfo.multiPlayInfo.Count > 0
			&& mGame.mTrialEventInfo.multiPlayInfo[0].MedalInfoList != null) {
			foreach (MPMedalRewardInfo mi in mGame.mTrialEventInfo.multiPlayInfo[0].MedalInfoList) {
				if (beforeGainTotalPoint < mi.WPoint && (int)mGame.mPlayer.TrialEvent2SaveData.WPoint >= mi.WPoint) {
					totalRewardGedMedal += mi.MedalGainNum;
					rewardGedWPoint = (int)mi.WPoint;
				}
			}
			//メダル獲得できたら
			if (totalRewardGedMedal > 0) {
				
				//獲得前をセーブ
				mGame.SetBeforeGainMedal ();
				mGame.mPlayer.AddMedal(totalRewardGedMedal,Def.MEDAL_GET_KIND.MULTI_WPOINT);
				
				mGame.mMPLastGainMedal = totalRewardGedMedal;
				mGame.mMPLastGainMedalWPoint = rewardGedWPoint;
			}
		}
			

		//ハイスコア更新
		int mScore = mResultGetTotalPoint;
		int mTotalScore = mGame.mPlayer.TrialEvent2SaveData.WPoint;
		int MatchCount = mGame.mPlayer.TrialEvent2SaveData.MatchCount;

		// A missing event info or ranking record leaves rSaveData null, which skips the ranking
		// update.
		EventRankingSaveData rSaveData = null;
		try {
			string RankingID = mGame.mTrialEventInfo.eventBaseInfo.RankingID;
			rSaveData = mGame.mPlayer.GetEventRankingSaveData (RankingID);
		} catch (Exception) {
			rSaveData = null;
		}
		if (rSaveData != null) {
			rSaveData.appTotalPoint = mTotalScore;
			rSaveData.appPlayCount = MatchCount;
			// Scores are sent only once the total reaches scoreBorderPoint, and the first send
			// carries the whole total instead of this race's gain.
			if (mTotalScore >= rSaveData.scoreBorderPoint)//basepoint
			{
				//まだ一度もスコアを送っていなければ累計を送る
				if (rSaveData.scoreSendCount == 0)
				{
					mScore = mTotalScore;
				}
				
				Server.RankingScore(rSaveData.rankingID, mScore, mTotalScore, MatchCount);
				rSaveData.scoreSendCount++;
			}

			mGame.mPlayer.SetEventRankingSaveData(rSaveData.rankingID, rSaveData);					
		}

		if (mResultGetHeart > 0) {
			mGame.mPlayer.AddLifeCount (mResultGetHeart);
		}

		//ログ追加
		if (NetworkManager.instance.TutorialMode) {//チュートリアルのログ
			// Tutorial games send a tutorial record with flag 11 instead of the normal result log.
			int commonTotalStageNum = mGame.mCurrentStage.StageNumber;
			int commonTotalEventId = mGame.mPlayer.TrialEvent2SaveData.ID;
			string commonTotalNickName = mGame.mPlayer.MPNickName;
			int commonTotalWoodStockIndex = mGame.mPlayer.MPWoodStockIndex;
			float commonTotalLong = mGame.mPlayer.MPLng;
			float commonTotalLat = mGame.mPlayer.MPLat;
			float commonTotalRad = mGame.mPlayer.MPRad;
			int gettedEventPoint = mResultGetTotalPoint;
			int totalEventPoint = mGame.mPlayer.TrialEvent2SaveData.WPoint;
			int tutorial_flag = 11;
			int reward_get = 0;//初回ごほうび
			int myStamina = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
			int totalstage = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;
			ServerCram.MPTutorialFinish(commonTotalStageNum, commonTotalEventId, commonTotalNickName, commonTotalWoodStockIndex,
				commonTotalLong, commonTotalLat, commonTotalRad, gettedEventPoint, totalEventPoint, tutorial_flag, 
				reward_get, myStamina, totalstage);
		} else {//通常を取る
			int commonTotalStageNum = mGame.mCurrentStage.StageNumber;
			int commonTotalEventId = mGame.mPlayer.TrialEvent2SaveData.ID;
			int gameEndKind = 1;//終了原因
			// End kind 1 covers either goal and unlisted kinds, 2 is time-up; OnGiveupDialogClosed
			// sends 0 for a give-up.
			switch (mMPPuzzleManager.mGameEndKind) 
			{
			default:
			case MPPuzzleManager.GAMEENDKIND.GOAL_ME:
			case MPPuzzleManager.GAMEENDKIND.GOAL_OTHER:
				gameEndKind = 1;
				break;
			case MPPuzzleManager.GAMEENDKIND.TIMEUP:
				gameEndKind = 2;
				break;
			}
			
			// The local score is sent as the gauge value, capped at 100.
			int maxGauge = 0;
			int num = MPGamePlayerManager.instance.MyMPGamePlayerInfo.score;
			if( num > 100 )
			{
				num = 100;
			}
			maxGauge = num;
			float tOrigin_LON = mGame.mPlayer.MPLng;
			float tOrigin_LAT = mGame.mPlayer.MPLat;
			float tOrigin_RAD = mGame.mPlayer.MPRad;
			int gettedEventPoint = mResultGetTotalPoint;
			int finishedEventPoint = mGame.mPlayer.TrialEvent2SaveData.WPoint;
			int finishedMatchCount = mGame.mPlayer.TrialEvent2SaveData.MatchCount;
			List<string> winCounts = new List<string>();//それぞれのカウントを「，」区切りるす
			// Finish counts for places 1 through PlayerMaximum, joined with commas; places never
			// reached are sent as 0.
			for (int rank_i = 1; rank_i <= NetworkManager.PlayerMaximum; ++rank_i) {
				int winC = 0;
				mGame.mPlayer.TrialEvent2SaveData.RankCounts.TryGetValue (rank_i, out winC);
				winCounts.Add ("" + winC);
			}
			string finishedWinCounts = string.Join (",", winCounts.ToArray ());
			float finishedWinRate = mGame.mPlayer.WinRate;
			//次のゲーム何個目
			int next_game_counter = SeasonEvent4Dialog.NextGameCounter;
			//ランク順でならべる
			List<MPGamePlayerInfo> gameRank = new List<MPGamePlayerInfo>();
			// The player fields are built as in the START case; a sorting failure yields an empty
			// list and all-empty padded fields.
			try {
				gameRank = MPGamePlayerManager.instance.GetSortedRankPlayers (GetPlayerResult);
			} catch {
				gameRank = new List<MPGamePlayerInfo>();
			}

			//共通情報
			//マッチメイクの相手・フェイスブックIDを取得
			Dictionary<string, string> hiveFbId = new Dictionary<string, string>();
			foreach (MyFriend mf in mGame.mOptions.Friends.Values) {
				hiveFbId [mf.HiveId] = mf.Fbid;
			}
					
			int rankPlayerNum = gameRank.Count;
			List<string> ranks = new List<string> ();
			List<string> hiveIds = new List<string> ();
			List<string> usedBoosters = new List<string> ();
			List<string> fbIDList = new List<string> ();
			
			
			for (int list_i = 0; list_i < rankPlayerNum; list_i++) {//リストをカンマ区切りで文字列にする
				MPGamePlayerInfo mi = gameRank [list_i];
				ranks.Add ("" + (mi.rank + 1));
				hiveIds.Add (mi.HiveID);
						
				int useBooster = (int)Def.BOOSTER_KIND.UNKNOWN;
				mUsePUBoosters.TryGetValue (mi.HiveID, out useBooster);
						
				usedBoosters.Add ("" + useBooster);
				string fbId = null;//ゲストならFbidは無い
				if (!hiveFbId.TryGetValue (mi.HiveID, out fbId) || string.IsNullOrEmpty (fbId)) {
					fbId = "0";
				}
				fbIDList.Add (fbId);
			}
			string commonRanks = string.Join (",", ranks.ToArray ());
			string commonHives = string.Join (",", hiveIds.ToArray ());
			string commonPUBoosters = string.Join (",", usedBoosters.ToArray ());
			string commonFbIDs = string.Join (",", fbIDList.ToArray ());

			//4人以下の場合が残りを「,」で埋める
			for (int empty_i = rankPlayerNum; empty_i < NetworkManager.PlayerMaximum; empty_i++) {
				// Pads each field to PlayerMaximum entries, one comma per missing player.
				commonRanks += ",";
				commonHives += ",";
				commonPUBoosters += ",";
				commonFbIDs += ",";
			}

			int state = 0;	//（最初にはじめたプレイヤーの結果なら1,そうでないなら0）
			if (NetworkManager.instance != null &&  NetworkManager.instance.isMasterClient) {
				state = 1;
			}

			int totalJoinChannel = (int)mGame.mPlayer.TrialEvent2SaveData.LastJoinType;
			int straightVictoriesNum = mGame.mPlayer.TrialEvent2SaveData.StVectoriesNum;
			int selfStamina = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
			int selfStageTotal = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;
			ServerCram.MPEventWinRate(commonTotalStageNum, commonTotalEventId, gameEndKind, maxGauge, tOrigin_LON, tOrigin_LAT, tOrigin_RAD,
				gettedEventPoint, finishedMatchCount, finishedWinCounts, finishedWinRate, finishedEventPoint, next_game_counter, state, rankPlayerNum,
				commonRanks, commonHives, commonPUBoosters, commonFbIDs, totalJoinChannel, straightVictoriesNum,
				selfStamina, selfStageTotal);
		}
		// A second save captures the ranking, medal and heart changes made above.
		mGame.Save();
	}

	/// <summary>
	/// Opens the streak dialog with the captured streak count; STVICTORIES holds until its callback
	/// clears the reference.
	/// </summary>
	void ShowStVContinueDialog()
	{
		mMPStVContinueDialog = Util.CreateGameObject("MPStVContinueDialog", mRoot).AddComponent<MPStVContinueDialog>();
		mMPStVContinueDialog.Init(this, mMPPuzzleManager, mLastStVNum, mEventAtlas);

		mMPStVContinueDialog.SetClosedCallback(OnStVContinueDialogClosed);
	}

	/// <summary>
	/// Copies the dialog's result before dropping the reference, because NEXTGAME_CONFIRM acts only
	/// once the reference is null.
	/// </summary>
	public void OnCloseMPNextGameDialog()
	{
		if (mMPNextGameDialog != null)
		{
			mMPNextGameDialog_Result = mMPNextGameDialog.resultflag;			
		}
		mMPNextGameDialog = null;
	}

	/// <summary>
	/// Starts an effect that flies a collected tile to the HUD, counts it, and marks the puzzle
	/// manager busy until OnCollectEffectFinished clears it.
	/// </summary>
	public void OnCollectIngredient(PuzzleTile candy)
	{
		CollectPresent cp = Util.CreateGameObject("Collect", mRoot).AddComponent<CollectPresent>();
		cp.SetFinishedCallback(OnCollectEffectFinished);
		Def.TILE_KIND kind = candy.getKind();
		// Left and right pair halves are counted as PAIR0, and a PAIR0 adds one to both the PAIR0
		// and PAIR0_L counters.
		if (kind == Def.TILE_KIND.PAIR0_L || kind == Def.TILE_KIND.PAIR0_R)
			kind = Def.TILE_KIND.PAIR0;
		// World position times half of LONG_SIDE_SCREEN_SIZE gives the effect's start point.
		float color_fx = (float)Def.LONG_SIDE_SCREEN_SIZE / 2f * candy.transform.position.x;
		float color_fy = (float)Def.LONG_SIDE_SCREEN_SIZE / 2f * candy.transform.position.y;
		// Present boxes fly to a fixed point at (-280, 390); other tiles fly to their HUD target.
		if (candy.isPresentBox)
		{
			cp.Init(new Vector3(color_fx, color_fy, -2), new Vector3(-280, 390, -2), kind, candy.getForm(), true );
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PRESENTBOX, 2);
		}
		else
		{
			Vector3 targetPos = mMPHudManager.GetCollectTargetPos(kind);
			// When the HUD returns Vector3.zero the effect's Init is skipped, while the sound,
			// counters and busy flag below still apply.
			if (targetPos != Vector3.zero)
			{
				cp.Init (new Vector3(color_fx, color_fy, -2), targetPos, kind, candy.getForm(), false);
			}
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_INGREDIENT, 2);
		}

		if (kind == Def.TILE_KIND.PAIR0)
		{
			mMPPuzzleManager.AddExitCount(Def.TILE_KIND.PAIR0, 1);
			mMPPuzzleManager.AddExitCount(Def.TILE_KIND.PAIR0_L, 1);
			mGame.PuzzleRecord_CollectPieces_Inc((int)Def.TILE_KIND.PAIR0);
			mGame.PuzzleRecord_CollectPieces_Inc((int)Def.TILE_KIND.PAIR0_L);
		}
		else
		{
			mMPPuzzleManager.AddExitCount(kind, 1);
			mGame.PuzzleRecord_CollectPieces_Inc((int)kind);
		}
		mMPPuzzleManager.SetCollectEffectBusy(true);


	}

	/// <summary>
	/// Flies a crushed jewel toward the HUD score point and gives the effect the puzzle manager;
	/// Init is skipped when the target is Vector3.zero.
	/// </summary>
	public void OnJewelCrush(PuzzleTile candy)
	{
		CollectJewel cp = Util.CreateGameObject("CollectJewel", mRoot).AddComponent<CollectJewel>();
		cp.movekind = CollectJewel.MOVEKIND.JEWEL;
		Def.TILE_KIND kind = candy.getKind();
		float color_fx = (float)Def.LONG_SIDE_SCREEN_SIZE / 2f * candy.transform.position.x;
		float color_fy = (float)Def.LONG_SIDE_SCREEN_SIZE / 2f * candy.transform.position.y;
		Vector3 targetPos = mMPHudManager.GetScoreTargetPos();
		if (targetPos != Vector3.zero)
		{
			cp.Init(new Vector3(color_fx, color_fy, -2), targetPos, kind, candy.getForm(),false);
			
		}
		cp.mPuzzleManager = mMPPuzzleManager;

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_MAP_CLEAR, 2);
	}

	/// <summary>
	/// Points the tutorial arrow at the HUD object for the given step, parented to that object's
	/// parent; nothing happens when the HUD has no target.
	/// </summary>
	public void OnTutorialArrow(Def.TUTORIAL_INDEX index , bool vFlip = false)
	{
		// スタートブースター位置にティップを表示
		GameObject target = mMPHudManager.GetTutorialArrowTarget(index);
		if (target != null)
		{
			mGame.mTutorial.SetTutorialArrow(target.transform.parent.gameObject, target, vFlip);
		}
	}

	/// <summary>
	/// Same flow as OnCollectIngredient, but from raw tile data instead of a tile object. Present
	/// boxes here end at z 1, and other tiles also take the given scale and rotation.
	/// </summary>
	public void OnCollectFind(Def.TILE_KIND kind, Def.TILE_FORM form, Vector3 position, Vector2 scale, Quaternion rotate, bool isPresentBox, int imageIndex)
	{
		CollectGummy cp = Util.CreateGameObject("Collect", mRoot).AddComponent<CollectGummy>();
		cp.SetFinishedCallback( OnCollectEffectFinished );
		//ID補正
		if (kind == Def.TILE_KIND.PAIR0_L || kind == Def.TILE_KIND.PAIR0_R)
			kind = Def.TILE_KIND.PAIR0;
		
		float color_fx = (float)Def.LONG_SIDE_SCREEN_SIZE / 2f * position.x;
		float color_fy = (float)Def.LONG_SIDE_SCREEN_SIZE / 2f * position.y;
		if (isPresentBox)
		{
			cp.Init(new Vector3(color_fx, color_fy, -2), new Vector3(-280, 390, 1), kind, form, true );
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PRESENTBOX, 2);
		}
		else
		{
			Vector3 targetPos = mMPHudManager.GetCollectTargetPos(kind);
			if (targetPos != Vector3.zero)
			{
				cp.Init (new Vector3(color_fx, color_fy, -2), targetPos, kind, form, false, imageIndex);
				cp.SetScale (scale);
				cp.SetRotate (rotate);
			}
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_INGREDIENT, 2);
		}
		
		if (kind == Def.TILE_KIND.PAIR0)
		{
			mMPPuzzleManager.AddExitCount(Def.TILE_KIND.PAIR0, 1);
			mMPPuzzleManager.AddExitCount(Def.TILE_KIND.PAIR0_L, 1);
			mGame.PuzzleRecord_CollectPieces_Inc((int)Def.TILE_KIND.PAIR0);
			mGame.PuzzleRecord_CollectPieces_Inc((int)Def.TILE_KIND.PAIR0_L);
		}
		else
		{
			mMPPuzzleManager.AddExitCount(kind, 1);
			mGame.PuzzleRecord_CollectPieces_Inc((int)kind);
		}
		mMPPuzzleManager.SetCollectEffectBusy(true);
	}


	/// <summary>
	/// Clears the busy flag set by the collect effects and the booster 6 fly-in.
	/// </summary>
	public void OnCollectEffectFinished(Def.TILE_KIND kind)
	{
		mMPPuzzleManager.SetCollectEffectBusy(false);
	}

	/// <summary>
	/// During tutorial step BOOSTER_3_3 the tutorial is finished and the usability check is
	/// skipped; otherwise an unusable item stops here, and shuffling always stops it. With no stock
	/// a purchase dialog opens, pausing play and graying out, unless one is already open; with
	/// stock the booster is used at once.
	/// </summary>
	public void OnBooster3()
	{
		if (mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.BOOSTER_3_3)
		{
			mMPPuzzleManager.OnTutorialFinished(Def.TUTORIAL_INDEX.BOOSTER_3_3, TutorialMessageDialog.SELECT_ITEM.TAP);
		}
		else if (!mMPPuzzleManager.IsItemUsable())
			return;
		if (mMPPuzzleManager.Shuffling)
			return;

		if (mGame.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.SELECT_ONE) <= 0)
		{
			if (mBuyBoosterDialog == null)
			{
				mBuyBoosterDialog = Util.CreateGameObject("BuyBoosterDialog", mRoot).AddComponent<BuyBoosterDialog>();
				mBuyBoosterDialog.Place = BuyBoosterDialog.PLACE.PUZZLE;
				mBuyBoosterDialog.SetBaseDepth(70);//Dialogdepth最大値
				mBuyBoosterDialog.Init(Def.BOOSTER_KIND.SELECT_ONE, false);
				mBuyBoosterDialog.SetClosedCallback(OnBuyBoosterClosed);
				mMPPuzzleManager.SetPause(true);
				StartCoroutine("GrayOut");
			}
		}
		else
		{
			mMPPuzzleManager.UseBooster(Def.BOOSTER_KIND.SELECT_ONE);
		}
	}

	/// <summary>
	/// Same flow for RANDOM_THREE but with no tutorial step, so the usability check always applies.
	/// </summary>
	public void OnBooster4()
	{
		if (!mMPPuzzleManager.IsItemUsable())
			return;
		if (mMPPuzzleManager.Shuffling)
			return;

		if (mGame.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.RANDOM_THREE) <= 0)
		{
			if (mBuyBoosterDialog == null)
			{
				mBuyBoosterDialog = Util.CreateGameObject("BuyBoosterDialog", mRoot).AddComponent<BuyBoosterDialog>();
				mBuyBoosterDialog.Place = BuyBoosterDialog.PLACE.PUZZLE;
				mBuyBoosterDialog.SetBaseDepth(70);//Dialogdepth最大値
				mBuyBoosterDialog.Init(Def.BOOSTER_KIND.RANDOM_THREE, false);
				mBuyBoosterDialog.SetClosedCallback(OnBuyBoosterClosed);
				
				mMPPuzzleManager.SetPause(true);
				StartCoroutine("GrayOut");
			}
		}
		else
		{
			mMPPuzzleManager.UseBooster(Def.BOOSTER_KIND.RANDOM_THREE);
		}
	}

	/// <summary>
	/// Same flow for SELECT_LINE, with tutorial step BOOSTER_5_3 skipping the usability check.
	/// </summary>
	public void OnBooster5()
	{
		if (mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.BOOSTER_5_3)
		{
			mMPPuzzleManager.OnTutorialFinished(Def.TUTORIAL_INDEX.BOOSTER_5_3, TutorialMessageDialog.SELECT_ITEM.TAP);
		}
		else if (!mMPPuzzleManager.IsItemUsable())
			return;
		if (mMPPuzzleManager.Shuffling)
			return;

		if (mGame.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.SELECT_LINE) <= 0)
		{
			if (mBuyBoosterDialog == null)
			{
				mBuyBoosterDialog = Util.CreateGameObject("BuyBoosterDialog", mRoot).AddComponent<BuyBoosterDialog>();
				mBuyBoosterDialog.Place = BuyBoosterDialog.PLACE.PUZZLE;
				mBuyBoosterDialog.SetBaseDepth(70);//Dialogdepth最大値
				mBuyBoosterDialog.Init(Def.BOOSTER_KIND.SELECT_LINE, false);
				mBuyBoosterDialog.SetClosedCallback(OnBuyBoosterClosed);
				
				mMPPuzzleManager.SetPause(true);
				StartCoroutine("GrayOut");
			}
		}
		else
		{
			mMPPuzzleManager.UseBooster(Def.BOOSTER_KIND.SELECT_LINE);
		}
	}

	/// <summary>
	/// Same flow for ADD_MOVES, with tutorial step BOOSTER_6_3 skipping the usability check.
	/// </summary>
	public void OnBooster6()
	{

		if (mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.BOOSTER_6_3)
		{
			mMPPuzzleManager.OnTutorialFinished(Def.TUTORIAL_INDEX.BOOSTER_6_3, TutorialMessageDialog.SELECT_ITEM.TAP);
		}
		else
		if (!mMPPuzzleManager.IsItemUsable())
			return;
		if (mMPPuzzleManager.Shuffling)
			return;

		if (mGame.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.ADD_MOVES) <= 0)
		{
			if (mBuyBoosterDialog == null)
			{
				mBuyBoosterDialog = Util.CreateGameObject("BuyBoosterDialog", mRoot).AddComponent<BuyBoosterDialog>();
				mBuyBoosterDialog.Place = BuyBoosterDialog.PLACE.PUZZLE;
				mBuyBoosterDialog.SetBaseDepth(70);//Dialogdepth最大値
				mBuyBoosterDialog.Init(Def.BOOSTER_KIND.ADD_MOVES, false);
				mBuyBoosterDialog.SetClosedCallback(OnBuyBoosterClosed);
				mMPPuzzleManager.SetPause(true);
				StartCoroutine("GrayOut");
			}
		}
		else
		{
			mMPPuzzleManager.UseBooster(Def.BOOSTER_KIND.ADD_MOVES);
		}
	}


	/// <summary>
	/// Same flow for FORCE_SWAP, with tutorial step BOOSTER_7_6 skipping the usability check.
	/// </summary>
	public void OnBooster7()
	{
		if (mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.BOOSTER_7_6)
		{
			mMPPuzzleManager.OnTutorialFinished(Def.TUTORIAL_INDEX.BOOSTER_7_6, TutorialMessageDialog.SELECT_ITEM.TAP);
		}
		else if (!mMPPuzzleManager.IsItemUsable())
			return;
		if (mMPPuzzleManager.Shuffling)
			return;

		if (mGame.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.FORCE_SWAP) <= 0)
		{
			if (mBuyBoosterDialog == null)
			{
				mBuyBoosterDialog = Util.CreateGameObject("BuyBoosterDialog", mRoot).AddComponent<BuyBoosterDialog>();
				mBuyBoosterDialog.Place = BuyBoosterDialog.PLACE.PUZZLE;
				mBuyBoosterDialog.SetBaseDepth(70);//Dialogdepth最大値
				mBuyBoosterDialog.Init(Def.BOOSTER_KIND.FORCE_SWAP, false);
				mBuyBoosterDialog.SetClosedCallback(OnBuyBoosterClosed);
				mMPPuzzleManager.SetPause(true);
				StartCoroutine("GrayOut");
			}
		}
		else
		{
			mMPPuzzleManager.UseBooster(Def.BOOSTER_KIND.FORCE_SWAP);
		}
	}

	/// <summary>
	/// Either answer unpauses play and starts GrayIn; YES then uses the kind that was offered, and
	/// a kind outside the six tested does nothing.
	/// </summary>
	public void OnBuyBoosterClosed(BuyBoosterDialog.SELECT_ITEM i, Def.BOOSTER_KIND kind)
	{
		mBuyBoosterDialog = null;

		if (i == BuyBoosterDialog.SELECT_ITEM.YES)
		{
			mMPPuzzleManager.SetPause(false);
			StartCoroutine("GrayIn");

			if (kind == Def.BOOSTER_KIND.SELECT_ONE)
				mMPPuzzleManager.UseBooster(Def.BOOSTER_KIND.SELECT_ONE);
			else if (kind == Def.BOOSTER_KIND.RANDOM_THREE)
				mMPPuzzleManager.UseBooster(Def.BOOSTER_KIND.RANDOM_THREE);
			else if (kind == Def.BOOSTER_KIND.SELECT_LINE)
				mMPPuzzleManager.UseBooster(Def.BOOSTER_KIND.SELECT_LINE);
			else if (kind == Def.BOOSTER_KIND.ADD_MOVES)
				mMPPuzzleManager.UseBooster(Def.BOOSTER_KIND.ADD_MOVES);
			else if (kind == Def.BOOSTER_KIND.FORCE_SWAP)
				mMPPuzzleManager.UseBooster(Def.BOOSTER_KIND.FORCE_SWAP);
			else if (kind == Def.BOOSTER_KIND.COLOR_CRUSH)
				mMPPuzzleManager.UseBooster(Def.BOOSTER_KIND.COLOR_CRUSH);
		}
		else
		{
			mMPPuzzleManager.SetPause(false);
			StartCoroutine("GrayIn");
		}
	}

	/// <summary>
	/// Unpauses play and reverses the gray-out.
	/// </summary>
	public void OnPurchaseDialogClosed()
	{
		mMPPuzzleManager.SetPause(false);
		StartCoroutine("GrayIn");
	}

	/// <summary>
	/// Reports a combo achievement only when the current combo equals the player's stored MaxCombo.
	/// </summary>
	public void OnCombo()
	{
		if (mMPPuzzleManager.mCombo == mGame.mPlayer.MaxCombo)
		{
			mGame.AchievementCombo(mMPPuzzleManager.mCombo);
		}
	}

	public void OnHurry()
	{
	}

	public void OnBoosterEffect()
	{
	}

	public void OnBoosterEffectEnd()
	{
	}

	/// <summary>
	/// Flies a sprite from the Booster4Button position to the limit board and keeps the puzzle
	/// manager busy. When the flight finishes, OnBooster6WoodstockEffect applies booster 6; with no
	/// button it is applied at once.
	/// </summary>
	public void Booster6WoodstockEffect()
	{
		MoveSprite mv = Util.CreateGameObject("MoveSprite", mRoot).AddComponent<MoveSprite>();
		
		mv.SetFinishedCallback(OnBooster6WoodstockEffect);
		
		UIImageButton button = mMPHudManager.Booster4Button;
		if( button == null )
		{
			OnBooster6WoodstockEffect();
			return;
		}
		
		float color_fx = (float)Def.LONG_SIDE_SCREEN_SIZE / 2f * button.transform.position.x;
		float color_fy = (float)Def.LONG_SIDE_SCREEN_SIZE / 2f * button.transform.position.y;
		Vector3 bPos = mMPHudManager.GetLimitBoardPos();
		if (bPos != Vector3.zero)
		{
			float color_tx = Def.LONG_SIDE_SCREEN_SIZE / 2f * bPos.x;
			float color_ty = Def.LONG_SIDE_SCREEN_SIZE / 2f * bPos.y;
			mv.Init(new Vector3(color_fx, color_fy, -2), new Vector3(color_tx, color_ty, -30), "327", true, true );
		}
		
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_WSP_ROLLING, -1);
		
		mMPPuzzleManager.SetCollectEffectBusy(true);
	}

	/// <summary>
	/// Applies booster 6, runs the HUD effect for the returned timer truncated to an int, and
	/// clears the busy flag.
	/// </summary>
	public void OnBooster6WoodstockEffect()
	{
		if (mMPPuzzleManager != null)
		{
			float timer = mMPPuzzleManager.UseBooster6();
			StartCoroutine(mMPHudManager.Booster6Effect((int)timer));
		}
		mMPPuzzleManager.SetCollectEffectBusy(false);
	}

	/// <summary>
	/// The end of each booster 6 effect starts a new fly-in, which ends in another application.
	/// </summary>
	public void OnBooster6EffectEnd()
	{
		Booster6WoodstockEffect();
	}

	/// <summary>
	/// Destroys the result dialog and nulls it, which releases AFTER_PLAYERWAIT.
	/// </summary>
	public void OnResultPositionDialogClosed(MPResultPositionDialog.SELECT_ITEM i)
	{
		//次のゲームの方へ
		GameObject.Destroy(mResultPositionDialog.gameObject);
		mResultPositionDialog = null;
		
	}

	/// <summary>
	/// When the point dialog starts closing, the rank announcement is flagged for removal and its
	/// reference dropped.
	/// </summary>
	public void OnWinPointDialogCloseStart(MPWinPointDialog.SELECT_ITEM i)
	{
		if (mMPRankPosition != null)
		{
			mMPRankPosition.eraseRequest = true;
			mMPRankPosition = null;
		}
	}

	/// <summary>
	/// Only YES moves on to NEXTGAME_CONFIRM; the dialog object is destroyed either way.
	/// </summary>
	public void OnWinPointDialogClosed(MPWinPointDialog.SELECT_ITEM i)
	{
		if (i == MPWinPointDialog.SELECT_ITEM.YES)
		{//ネクストゲーム選択へ
			mState.Change (STATE.NEXTGAME_CONFIRM);
		}
		UnityEngine.Object.Destroy(mWinPointDialog.gameObject);
	}

	/// <summary>
	/// Nulling the reference releases STVICTORIES.
	/// </summary>
	public void OnStVContinueDialogClosed(MPStVContinueDialog.SELECT_ITEM i)
	{
		mMPStVContinueDialog = null;
	}

	/// <summary>
	/// YES makes Network_OnLost continue to REPLAY, anything else to END; the state change runs
	/// Network_OnLost on the next frame.
	/// </summary>
	public void OnFinishDialogClosed(FinishDialog.SELECT_ITEM i)
	{
		if (i == FinishDialog.SELECT_ITEM.YES)
		{
			mNetworkLostNext = STATE.REPLAY;
		}
		else
		{
			mNetworkLostNext = STATE.END;
		}

		GameObject.Destroy(mFinishDialog.gameObject);
		mState.Change(STATE.NETWORK_LOST);
	}

	/// <summary>
	/// Moves to the countdown and destroys the start dialog.
	/// </summary>
	public void OnStartDialogClosed(MPLevelStartDialog.SELECT_ITEM i)
	{

		mState.Change (STATE.COUNTDOWN_WAIT);
		Destroy (mStartDialog.gameObject);
	}
			
	public void OnGiveupDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		// Acts only when still in MAIN, not force-closed, the puzzle is still playing and the
		// answer is YES. It then logs the give-up, tears down networking and the player manager,
		// resets the streak when enabled, and ends. The dialog reference is cleared in every case.
		if (mState.GetStatus() == STATE.MAIN && !mGiveUpDialogFoeceClosed && mMPPuzzleManager.IsPlaying() && item == ConfirmDialog.SELECT_ITEM.YES)
		{
			// The logs are sent only while a network manager exists, and exactly one of the two
			// records goes out.
			if (NetworkManager.instance != null) {
				if (NetworkManager.instance.TutorialMode)//チュートリアルのログ x 1
				{//チュートリアルの１回目はログとりが特殊パターン
					mGame.mPlayer.TrialEvent2SaveData.SetTutorialComplete(Event4SaveData.TUTORIAL_FLAG.FIRSTGAME, true);
					mGame.mPlayer.CompleteMultiPlayTutorialFlag(Event4SaveData.TUTORIAL_FLAG.FIRSTGAME);
					int commonTotalStageNum = mGame.mCurrentStage.StageNumber;
					int commonTotalEventId = mGame.mPlayer.TrialEvent2SaveData.ID;
					string commonTotalNickName = mGame.mPlayer.MPNickName;
					int commonTotalWoodStockIndex = mGame.mPlayer.MPWoodStockIndex;
					float commonTotalLong = mGame.mPlayer.MPLng;
					float commonTotalLat = mGame.mPlayer.MPLat;
					float commonTotalRad = mGame.mPlayer.MPRad;
					int gettedEventPoint = mResultGetTotalPoint;
					int totalEventPoint = mGame.mPlayer.TrialEvent2SaveData.WPoint;
					int tutorial_flag = 12;//チュートリアルで最後まで完了しなかった。
					int reward_get = 1;//初回ごほうび
					int myStamina = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
					int totalstage = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;
					ServerCram.MPTutorialFinish(commonTotalStageNum, commonTotalEventId, commonTotalNickName, commonTotalWoodStockIndex,
						commonTotalLong, commonTotalLat, commonTotalRad, gettedEventPoint, totalEventPoint, tutorial_flag, 
						reward_get, myStamina, totalstage);
				}

				if (!NetworkManager.instance.TutorialMode) {//通常を取る
					int commonTotalStageNum = mGame.mCurrentStage.StageNumber;
					int commonTotalEventId = mGame.mPlayer.TrialEvent2SaveData.ID;
					// The normal give-up record is built the same way as Network_OnWon's, with end
					// kind 0 and whatever point total the fields hold at this time.
					int gameEndKind = 0;//終了原因　ギブアップは「0」
					int maxGauge = 0;
					int num = MPGamePlayerManager.instance.MyMPGamePlayerInfo.score;
					if (num > 100) {
						num = 100;
					}
					maxGauge = num;
					float tOrigin_LON = mGame.mPlayer.MPLng;
					float tOrigin_LAT = mGame.mPlayer.MPLat;
					float tOrigin_RAD = mGame.mPlayer.MPRad;
					int gettedEventPoint = mResultGetTotalPoint;
					int finishedEventPoint = mGame.mPlayer.TrialEvent2SaveData.WPoint;
					int finishedMatchCount = mGame.mPlayer.TrialEvent2SaveData.MatchCount;
					List<string> winCounts = new List<string> ();//それぞれのカウントを「，」区切りるす
					for (int i = 1; i <= NetworkManager.PlayerMaximum; ++i) {
						int winC = 0;
						mGame.mPlayer.TrialEvent2SaveData.RankCounts.TryGetValue (i, out winC);
						winCounts.Add ("" + winC);
					}
					string finishedWinCounts = string.Join (",", winCounts.ToArray ());
					float finishedWinRate = mGame.mPlayer.WinRate;

					//次のゲーム何個目
					int next_game_counter = SeasonEvent4Dialog.NextGameCounter;
					//ランク順でならべる
					List<MPGamePlayerInfo> gameRank = new List<MPGamePlayerInfo> ();
					try {
						gameRank = MPGamePlayerManager.instance.GetSortedRankPlayers (GetPlayerResult);
					} catch {
						gameRank = new List<MPGamePlayerInfo> ();
					}
					
					//共通情報
					//マッチメイクの相手・フェイスブックIDを取得
					Dictionary<string, string> hiveFbId = new Dictionary<string, string> ();
					foreach (MyFriend mf in mGame.mOptions.Friends.Values) {
						hiveFbId [mf.HiveId] = mf.Fbid;
					}
					
					int playerNum = gameRank.Count;
					List<string> ranks = new List<string> ();
					List<string> hiveIds = new List<string> ();
					List<string> usedBoosters = new List<string> ();
					List<string> fbIDList = new List<string> ();
					
					
					for (int list_i = 0; list_i < playerNum; list_i++) {//リストをカンマ区切りで文字列にする
						MPGamePlayerInfo mi = gameRank [list_i];
						ranks.Add ("" + (mi.rank + 1));
						hiveIds.Add (mi.HiveID);
						
						int useBooster = (int)Def.BOOSTER_KIND.UNKNOWN;
						mUsePUBoosters.TryGetValue (mi.HiveID, out useBooster);
						
						usedBoosters.Add ("" + useBooster);
						string fbId = null;//ゲストならFbidは無い
						if (!hiveFbId.TryGetValue (mi.HiveID, out fbId) || string.IsNullOrEmpty (fbId)) {
							fbId = "0";
						}

						fbIDList.Add (fbId);
					}
					string commonRanks = string.Join (",", ranks.ToArray ());
					string commonHives = string.Join (",", hiveIds.ToArray ());
					string commonPUBoosters = string.Join (",", usedBoosters.ToArray ());
					string commonFbIDs = string.Join (",", fbIDList.ToArray ());
					
					//4人以下の場合が残りを「,」で埋める
					for (int empty_i = playerNum; empty_i < NetworkManager.PlayerMaximum; empty_i++) {
						commonRanks += ",";
						commonHives += ",";
						commonPUBoosters += ",";
						commonFbIDs += ",";
					}
					
					int state = 0;	//（最初にはじめたプレイヤーの結果なら1,そうでないなら0）
					if (NetworkManager.instance != null && NetworkManager.instance.isMasterClient) {
						state = 1;
					}

					int totalJoinChannel = (int)mGame.mPlayer.TrialEvent2SaveData.LastJoinType;
					int straightVictoriesNum = mGame.mPlayer.TrialEvent2SaveData.StVectoriesNum;
					int selfStamina = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
					int selfStageTotal = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;
					ServerCram.MPEventWinRate (commonTotalStageNum, commonTotalEventId, gameEndKind, maxGauge, tOrigin_LON, tOrigin_LAT, tOrigin_RAD,
				                           gettedEventPoint, finishedMatchCount, finishedWinCounts, finishedWinRate, finishedEventPoint, next_game_counter, state, playerNum,
				                           commonRanks, commonHives, commonPUBoosters, commonFbIDs, totalJoinChannel, straightVictoriesNum,
				                           selfStamina, selfStageTotal);
				}

				//切断して抜ける
				NetworkManager.instance.DisconnectPhotonCloud ();
				NetworkManager.instance.SelfKill ();
			}
			// The player manager is destroyed even when no network manager remains.
			if (MPGamePlayerManager.instance != null) {
				MPGamePlayerManager.instance.SelfKill ();
			}
			// Resets the streak and saves, so a give-up breaks a run of straight victories.
			if (GameMain.GetMPProfile ().IsEnableStrateVictory ()) {//イベント専用　ここで連勝記録をリセット
				mGame.mPlayer.TrialEvent2SaveData.StVectoriesNum = 0;
				mGame.Save ();
			}
			mState.Change(STATE.END);
		}
		mGiveUpConfirmDialog = null;
	}
	
	public void OnGiveUpPushed()
	{
		// The dialog opens only in MAIN, with no other dialog from this class open, no reconnect
		// in progress or failed, and the puzzle in PLAY.
		if (mState.GetStatus() != STATE.MAIN)
			return;

		// 既に開いている
		if (mConfirmDialog != null || mBuyBoosterDialog != null || mRejoinErrorDialog != null || mGiveUpConfirmDialog != null)
			return;

		if (NetworkManager.instance.mReconnecting || NetworkManager.instance.mReconnectingFail) {
			return;
		}
		if (mMPPuzzleManager.mState.GetStatus() != PuzzleManager.STATE.PLAY)
			return;

		// The force-close flag is cleared for each new dialog so an earlier forced close does not
		// cancel this one.
		mGiveUpDialogFoeceClosed = false;
		mGiveUpConfirmDialog = Util.CreateGameObject ("GiveupDialog", mRoot).AddComponent<ConfirmDialog> ();
		string description = string.Format (Localization.Get ("ME Giveup Dialog Desc"));
		mGiveUpConfirmDialog.Init (Localization.Get ("ME Giveup Dialog Title"), description,
			ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
		mGiveUpConfirmDialog.SetClosedCallback (OnGiveupDialogClosed);
		mGiveUpConfirmDialog.SetBaseDepth (70);
	}

	/// <summary>
	/// On pause, an open give-up dialog is force-closed, so a reply given to it is ignored; an
	/// exception from the close is only logged.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus && !mSuspend && mMPPuzzleManager != null)
		{
			try {
				ForceCloseGiveupDialog();
			} catch (System.Exception e) {
				JALTAROLog.W("GameStateMultiPuzzle.OnApplicationPause(puaseStatus=true) has exception.", e);
			}
		}
	}

	/// <summary>
	/// Skipped until syncVarUpdateFlag is set or while there is no network manager.
	/// </summary>
	public void SyncVarUpdate() {
		if (NetworkManager.instance == null || !syncVarUpdateFlag) {
			return;
		}
		// Outside tutorials it sends the local progress every SYNC_PER_SPAN seconds while no
		// winner is known. The master pushes the clock and countdown to R_MultiBF and other
		// clients pull them back.
		if( !NetworkManager.instance.TutorialMode )
		{
			syncPerTime -= Time.deltaTime;
			if (syncPerTime < 0.0f) {
				syncPerTime = SYNC_PER_SPAN;
				if( mGameEndFlag == -1 && NetworkManager.CanRPC_From_R_MultiBF )
				{
					GameMain.mR_MultiBF.SendRPC_SyncPer( mMyIndex, mMyPer );
				}
			}



			//time更新

			if (NetworkManager.instance.isMasterClient) {
				GameMain.mR_MultiBF.time = mTime;
			} else {
				mTime = GameMain.mR_MultiBF.time;
			}


			if (NetworkManager.instance.isMasterClient) {
				GameMain.mR_MultiBF.countDownTimer = mCountDownTimer;
			} else {
				mCountDownTimer = GameMain.mR_MultiBF.countDownTimer;
			}

			//playerPer配列の更新
			for (int i = 0, n = mPlayerPer.Length; i < n; ++i) { 
				// Each slot keeps the larger of the local and shared values, so progress never
				// moves back: local 0.40 with shared 0.35 sets shared to 0.40, and shared 0.55
				// raises local to 0.55.
				if ( GameMain.mR_MultiBF.playerPer[i] < mPlayerPer[i]) {
					GameMain.mR_MultiBF.playerPer[i] = mPlayerPer[i];
				} else if (GameMain.mR_MultiBF.playerPer[i] > mPlayerPer[i]) {
					mPlayerPer[i] = GameMain.mR_MultiBF.playerPer[i];
				}
			}
		}
		else
		{
			// Tutorial mode copies local values straight into R_MultiBF without reading back and
			// sends no RPCs.
			GameMain.mR_MultiBF.time = mTime;

			for (int i = 0, n = mPlayerPer.Length; i < n; ++i) {
				GameMain.mR_MultiBF.playerPer[i] = mPlayerPer[i];
			}
		}


	}

	/// <summary>
	/// Every 3 seconds compares the local progress with the completion the puzzle itself reports.
	/// </summary>
	public void CheckIllegalPer() {
		mIllegalPerTime -= Time.deltaTime;
		if (mIllegalPerTime <= 0.0f) {
			mIllegalPerTime = 3;//なるべく密度薄く
			if (mMPPuzzleManager != null) {
				float stageCompletePer = mMPPuzzleManager.GetStageCompletePer ();
				// Progress above the puzzle's own completion is logged once; a master client then
				// closes the connection of each player in the list.
				if (mMyPer > stageCompletePer && illegalPer == false) {//その時点よりクリアが大きくなることはありえない
					illegalPer = true;
					JALTAROLog.E ("Find ILLEGAL PERSENTAGE !!! ERRRRRRRRRRRRRRRRROOOORRRR!!!!!!!!");
					if (NetworkManager.instance != null) {
						if (NetworkManager.instance.isMasterClient) {
							//キックれ
							foreach( PhotonPlayer pl in NetworkManager.instance.playerList )
							{
								JALTAROLog.W("kick pid : " + pl.ID);
								NetworkManager.instance.CloseConnectionFromID (pl.ID);
							}
						}
					}
				}
			}
		}
	}
	//設定取得用
	public void AddPlayerPer( int _pindex, float _adder )
	{
		// Out-of-range indexes are ignored, and the sum is capped at 1: 0.98 plus 0.04 stores 1.0.
		if (_pindex < 0 || _pindex >= mPlayerPer.Length) {
			return;
		}
		mPlayerPer[_pindex] += _adder;
		if (mPlayerPer[_pindex] > 1f) {
			mPlayerPer[_pindex] = 1f;
		}
	}
	/// <summary>
	/// Raises a player's progress to an incoming value capped at 1 and returns the amount gained;
	/// an equal or lower value changes nothing and returns 0. Stored 0.30 with incoming 0.45
	/// returns 0.15.
	/// </summary>
	public float SyncPlayerPer( int _pindex, float _per )
	{

		float _adder = 0f;
		if (_pindex < 0 || _pindex >= mPlayerPer.Length) {
			return _adder;
		}
		if (_per > 1f) {
			_per = 1f;
		}
		if (mPlayerPer[_pindex] < _per) {
			_adder = _per - mPlayerPer[_pindex];
			mPlayerPer[_pindex] = _per;
		}				
		return _adder;
	}
	/// <summary>
	/// Sets the code that UpdatePlayerResponce keeps resending.
	/// </summary>
	public void SetResponceRequest( int _req )
	{
		JALTAROLog.W("SetResponceRequest :" + _req);
		mPlayerResponceRequested = _req;
	}
	/// <summary>
	/// Records a player's reply; out-of-range indexes are ignored.
	/// </summary>
	public void SetResponce( int _pindex, int _responce )
	{
		JALTAROLog.W("SetResponce :" + _pindex + " : " + _responce );
		if (_pindex < 0 || _pindex >= mPlayerResponced.Length) {
			return;
		}
		mPlayerResponced[_pindex] = _responce;
	}

	/// <summary>
	/// Moves each displayed progress toward the real one and tracks the accumulated step in
	/// mNowPlayerSpeeds.
	/// </summary>
	public void NowDistanceUpdate()
	{
		float mBigger = 0;
		for (int i = 0, n = mPlayerPer.Length; i < n; ++i) { 
			if ( mPlayerPer[i] > mNowPlayerPer[i] ) {

				// The step is 7.5 percent of the gap, capped by MAX_SPEED.
				float adder = (mPlayerPer[i] - mNowPlayerPer[i] ) * 0.075f;
				if( adder > MAX_SPEED )
				{
					adder = MAX_SPEED;
				}
				// Steps of 0.1 or less snap straight to the target: with both values between 0 and
				// 1 the gap is at most 1, so the step is at most 0.075 and the value snaps at
				// once.
				if( adder <= 0.1f )
				{
					mNowPlayerPer[i] = mPlayerPer[i];
				}
				else
				{
					mNowPlayerPer[i] += adder;
				}

				// Speeds accumulate while a player trails and return to 0 on the first frame the
				// displayed value has caught up.
				mNowPlayerSpeeds[i] += adder;
			} else {
				mNowPlayerSpeeds[i] = 0;
			}

			if ( mBigger <= mNowPlayerSpeeds[i] ) {
				mBigger = mNowPlayerSpeeds[i];
			}
		}
	}
	//あとちょっとで終わるやつを強制的に終わらせるようにできる
	public void GameEndNowIsPer()
	{
		// Sets real progress to the displayed value and zeroes the speeds, so the bars and results
		// stay where they are shown.
		for (int i = 0, n = mPlayerPer.Length; i < n; ++i) { 
			mPlayerPer[i] = mNowPlayerPer[i];
			mNowPlayerSpeeds[i] = 0;
		}
	}

	/// <summary>
	/// Stores the winner, which stops further progress RPCs, and how the game ended, which
	/// WIN_MESSAGE and the result log read later.
	/// </summary>
	public void SetGameEndFlag( int _winner, MPPuzzleManager.GAMEENDKIND _gameendkind )
	{
		mGameEndFlag = _winner;
		mMPPuzzleManager.mGameEndKind = _gameendkind;
	}

	public void IncWinCounter_ForRPC(int _pid)
	{
		mWinCounter ++;
	}

	public void SetStageLoseFlag(bool _flg)
	{
		mStageLoseFlag = _flg;
	}

	public void IncLoseCounter_ForRPC(int _pid)
	{
		mNoMovesCounter ++;
	}
		
	/// <summary>
	/// Each dummy timer counts down; when it expires, a dummy below 0.95 gains a random 0.01 to
	/// 0.04 with a score effect, and the timer rearms to 0.3 to 8 seconds. The random gain can lift
	/// a dummy from 0.94 up to at most 0.98.
	/// </summary>
	public void UpdateTutorialDummyPlayers()
	{
		for (int i=0; i<tutorialRandomTimers.Length; i++)
		{
			float timer = tutorialRandomTimers[i];
			
			timer -= Time.deltaTime;
			if (timer < 0.0f)
			{
				if (mPlayerPer[i] < 0.95f)
				{
					float adder = UnityEngine.Random.Range(0.01f, 0.04f);
					AddPlayerPer(i, adder);
					mMPTopScreen.StartScoreUpEffect(i, adder);
				}
				timer = UnityEngine.Random.Range(0.3f, 8.0f);
			}
			
			tutorialRandomTimers[i] = timer;
		}
	}
	/// <summary>
	/// Arms every dummy timer with a random 0.3 to 8 seconds; START calls this once for tutorial
	/// games.
	/// </summary>
	public void InitTutorialDummyPlayers()
	{
		for (int i=0; i<tutorialRandomTimers.Length; i++)
		{
			tutorialRandomTimers[i] =  UnityEngine.Random.Range(0.3f, 8.0f);
		}
	}

	void UpdateDebugGameState()
	{
	}

	/// <summary>
	/// Only the master counts down, clamped so the countdown stops at 0.
	/// </summary>
	public void UpdateAfterGameTimer()
	{
		if (NetworkManager.instance != null && NetworkManager.instance.isMasterClient)
		{
			float tDelta = Time.deltaTime;
			mCountDownTimer -= tDelta;
			mCountDownTimer = mCountDownTimer < 0.0f ? 0.0f : mCountDownTimer;
		}
	}

	/// <summary>
	/// Does nothing when disconnected or without a network manager.
	/// </summary>
	private void UpdatePlayerResponce()
	{
		if( NetworkManager.instance == null || !NetworkManager.IsConnected )
		{
			return;
		}

		if( mPlayerResponceRequested != PLAYER_RESPONCE_CODE_NONE ) // リクエストある場合
		{
			// While a code is requested, a reply still missing from any player, the local slot
			// included, triggers a resend every RESPONCE_TIME_SPAN; sending stops once every slot
			// matches.
			mPlayerResponceTime -= Time.deltaTime;
			if( mPlayerResponceTime <= 0f ) { mPlayerResponceTime = 0f; }

			bool _needResponce = false;
			for( int i = 0, n = MPGamePlayerManager.instance.mPlayerNum;  i < n; ++i )
			{
				if( mPlayerResponceRequested != mPlayerResponced[i] ) // 他プレイヤーの返事が返ってない
				{
					_needResponce = true;
					break;
				}
			}

			if( _needResponce == false ) { return; } // 全プレイヤー返事が返ってる

			// The first resend goes out as soon as the timer is at 0, then every half second while
			// replies are missing.
			if( mPlayerResponceTime <= 0f && NetworkManager.CanRPC_From_R_MultiBF ) // 時間が来たら再送
			{
				mPlayerResponceTime = RESPONCE_TIME_SPAN;
				GameMain.mR_MultiBF.SendRPC_SetResponce( mMyIndex, mPlayerResponceRequested );
			}
		}

	}

	/// <summary>
	/// True when any other player's last reply equals the wanted code; the local slot is skipped,
	/// and with no other players it is false.
	/// </summary>
	public bool IsPlayerResponced( int _wantResponce )
	{
		for( int i = 0, n = MPGamePlayerManager.instance.mPlayerNum;  i < n; ++i )
		{
			if( mMyIndex == i ) { continue; } // 自分

			if( mPlayerResponced[i] == _wantResponce ) // １人でも自分以外の誰かが欲しい値
			{
				return true;
			}
		}

		return false;
	}
	/// <summary>
	/// Same test over an inclusive range, for example codes 1 through 10.
	/// </summary>
	public bool IsPlayerResponced_Range( int _wantResponce_rangeStart, int _wantResponce_rangeEnd )
	{
		for( int i = 0, n = MPGamePlayerManager.instance.mPlayerNum;  i < n; ++i )
		{
			if( mMyIndex == i ) { continue; } // 自分

			if( mPlayerResponced[i] >= _wantResponce_rangeStart && mPlayerResponced[i] <= _wantResponce_rangeEnd ) // １人でも自分以外の誰かが欲しい値
			{
				return true;
			}
		}

		return false;
	}

	//ダイアログきえろ
	public void ForceCloseGiveupDialog()
	{
		// Closes only an open dialog and marks it as force-closed so OnGiveupDialogClosed ignores
		// it.
		if (mGiveUpConfirmDialog != null && !mGiveUpConfirmDialog.GetCloseState ()) {
			mGiveUpDialogFoeceClosed = true;
			mGiveUpConfirmDialog.Close ();
		}
	}

	/// <summary>
	/// Lets other objects ask whether the race is in live play.
	/// </summary>
	public bool IsStateMain()
	{
		return mState.GetStatus () == STATE.MAIN;
	}

	/// <summary>
	/// On 2:1 screens only, the anchor's pixel offset y is lowered by half of the screen height
	/// minus 1136 times the ratio of screen height to logical height.
	/// </summary>
	public static void PuzzleTopAnchorOffset2_1(UIAnchor anc)
	{
		// 2:1 のiPad解像度の場合は上端にスペースを作りたい
		if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
		{
			float scale = SDGraphics.ScreenHeight / Util.LogScreenSize().y;
			anc.pixelOffset.Set(anc.pixelOffset.x, anc.pixelOffset.y - (SDGraphics.ScreenHeight - 1136 * scale) / 2f);
		}
	}

	public enum GAMEENDKIND
	{
		GOAL = 0,
		TIMEUP
	}

	/// <summary>
	/// Carries the score, time and serialized metadata passed to Server_SetStageClearData;
	/// GetMetaData returns the same array stored in Metadata.
	/// </summary>
	private class _StageWonInfo : IStageInfo
	{
		public int ClearScore { get; set; }
		public int ClearTime { get; set; }
		public byte[] Metadata { get; set; }
		public byte[] GetMetaData() { return Metadata; }
	}

}
