/*
 * Runs a multiplayer event lobby screen as a per-frame state machine: Update executes the case for
 * the current STATE, and button handlers, child-dialog callbacks and coroutines move mState to
 * another state. Each pass through EVENT_ROOT re-checks the player's prerequisites in a fixed
 * order (HiveId, event profile, introduction, forced help and reward pages, nickname, character,
 * location, tutorials, rank change, medals) and routes to the first one missing, otherwise to
 * MAIN. Ranking refresh runs through RANKING_UPDATE1 and RANKING_UPDATE2 and feeds the rank dialog
 * and the rank badge. Tutorials form a second state machine in TutUpdate, which callbacks advance
 * by raising tutFlag_Ok and tutFlag_Cancel. Start reads mEventInfo, so Init has to run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SeasonEvent4Dialog : DialogBase
{
	/******************************************************
    * enum
    ******************************************************/
	public enum RULE
	{
		/// <summary>
		/// RULE values are produced by casting MPLevelInfo.Rule in OnStageButtonPushed, so these
		/// numbers must match that level data; ALLROOM is assigned directly by
		/// OnAllRoomButtonPushed and is checked in the booster tutorial to choose which progress
		/// step is reported.
		/// </summary>
		JELLY = 0,// オールキャンディ (ジェリー)
		COLLECT,
		HEART,
		CAKE,
		GUMMY,
		ALLROOM = 1000,
	}

	/// <summary>
	/// The value held in mState, switched on once per frame by Update. States whose case is empty
	/// (WAIT, STAGE_READY, REWARD, EVENT_PLAY, HOWTO_WATCH, HOWTO_ERROR) only park the screen until
	/// a callback or coroutine changes the state; most button handlers accept taps only in MAIN.
	/// </summary>
	public enum STATE : int
	{
		INIT = 0,
		MAIN,
		WAIT,
		STAGE_READY,
		MAP_READY,
		MAP_ENTER,
		MAP_LEAVE,
		EVENT_ROOT,
		EVENT_PLAY,
		EVENT_PARTNER_GET,
		REWARD,
		HOWTO_READY,
		HOWTO_WATCH,
		HOWTO_ERROR,
		WOODSTOCK_SELECT,
		NICKNAME,
		TROPHYLIST,
		MEDALGAIN,
		HIVEID_ERROR,
		MPP_ERROR,
		GPS_CONFIRM,
		GPS_DISABLE_ERROR,
		GPS_WAIT,
		TUT_WAIT,
		RANKING_UPDATE1,
		RANKING_UPDATE2,
		FORCE_HOWTO_DIALOG,
		FORCE_REWARD_DIALOG,
	}

	/// <summary>
	/// Invoked by OnCloseFinished just before this object is destroyed.
	/// </summary>
	public delegate void OnDialogClosed();
	/// <summary>
	/// Stored by SetCreateStageDialogCallback and called by OnStageButtonPushed with the chosen
	/// level's StageNo, DispStageNumber, LimitTimesOrMoves and NoticeStageNo.
	/// </summary>
	public delegate void CreateStageDialog(int stage, int displayStageNumber, int limitTimesOrMoves, int _noticeStageNo);
	/// <summary>
	/// Called from OnLevelInfoDialogCloseAllRoom only when the all-room level dialog closes with
	/// MP_JOIN.
	/// </summary>
	public delegate void CreateAllRoomDialog();

	/// <summary>
	/// Picks the direction of the alpha ramp in CreateFade: IN raises the overlay alpha from 0 to
	/// 1, OUT lowers it from 1 to 0.
	/// </summary>
	private enum FADE_TYPE : int
	{
		IN = 0,
		OUT,
	}

	/* const */
	public const int FIRSTSETTEINGFLAG_WS = 1;
	/// <summary>
	/// Bit masks for mGame.mPlayer.MPFirstSettingFlags: bit 1 is set when the character select
	/// first opens, bit 2 once the location choice has been settled; EVENT_ROOT tests each with a
	/// mask against 0 to decide whether to ask.
	/// </summary>
	public const int FIRSTSETTEINGFLAG_LOCATION = 2;

	/// <summary>
	/// Reset to 0 whenever a stage or an all-room game is started from this dialog.
	/// </summary>
	public static int NextGameCounter = 0;

	/// <summary>
	/// Fallback atlas path for Start when ThemesList has no entry for the event's ThemeId;
	/// ThemesList entry 0 also uses it.
	/// </summary>
	public const string DEFAULT_ATLAS = "Animation/EventGeneralMulti/EventGeneralMultiAtlas";

	/******************************************************
	* variable
	******************************************************/
	// Fields
	protected		StatusManager<STATE>				mState = new StatusManager<STATE>(STATE.INIT);


	/// <summary>
	/// Current step of TutUpdate: the top byte is a TUTST_ constant naming the tutorial, and the
	/// lower bits (0x1000, 0x11000 and so on) name the step within it.
	/// </summary>
	public int tutorialState;
	/// <summary>
	/// Both flags are raised by the message, question and web-view callbacks and by button handlers
	/// whose button is the current mArrowTarget; TutUpdate clears them before each new waiting step
	/// so an old tap cannot skip ahead.
	/// </summary>
	public bool tutFlag_Ok;		// オブジェクトのタップ以外にフラグオンになることがある場合に使う
	public bool tutFlag_Cancel;
	public float tutorialTime;

	/// <summary>
	/// Captured in OnStageDialogOpend; the CREATE_ROOM and BOOSTER tutorials restore it with
	/// mState.Change when they end, instead of returning true and going through EVENT_ROOT.
	/// </summary>
	private STATE	tutorialBackUpState;			// Tutorial関連でステートを戻したいときに保管しておく

	// チュートリアル用
	private CharlieMessageListDialog mTutorialMessageDialog;
	/// <summary>
	/// Gray full-screen NoInputFilter behind tutorial messages; MakeTutorialFilter erases the
	/// previous one first, so at most one exists.
	/// </summary>
	private NoInputFilter mTutorialFilter;
	private TutorialArrow mArrow;
	/// <summary>
	/// The object the tutorial finger or arrow points at. Handlers compare taps against it by
	/// reference to decide whether a tap advances the tutorial; EraseTutorialArrow sets it back to
	/// null.
	/// </summary>
	public GameObject mArrowTarget;
	public MPLevelInfoDialog mTutMPLevelInfoDialog;
	public MPLevelInfoDialog.TUTORIALMODE mTutMPLevelInfoDialogMode;
	public MPBuyBoosterDialog mTutMPBuyBoosterDialog;

	/// <summary>
	/// Level panel built by NEWCreateLevels; any previous instance is destroyed before a new one is
	/// made.
	/// </summary>
	private WoodStockRaceStageSelect mStageSelect;

	/// <summary>
	/// Logical screen size read in Awake; it sizes the background and fade sprites and sets the
	/// wrap points in MoveCloud.
	/// </summary>
	private Vector2 mLogScreen = Vector2.zero;

	/// <summary>
	/// Multiplies the 0.5 badge scale in CreateRankBadge, giving 0.5 × 1.3333334 ≈ 0.667.
	/// </summary>
	static public readonly float BadgeModScale = 1.3333334f;

	// メッセージタップなどを行うため、ここで適当に定義しておきます
	private const int TUTST_INIT = 0;
	/// <summary>
	/// Every TUTST_ value keeps its tutorial id in the top byte (1 &lt;&lt; 24 = 0x01000000),
	/// leaving the low 24 bits for step offsets ORed in by TutUpdate, for example TUTST_FIRSTGAME |
	/// 0x1000 = 0x02001000.
	/// </summary>
	private const int TUTST_INTRODUCTION = (1 << 24);		// はじめまして 突然…。　ロミーナに聞いたのね…。　ゲームの説明をするね。
	private const int TUTST_FIRSTGAME = (2 << 24);	// さっそくゲームやってみよう
	private const int TUTST_TROPHY = (3 << 24);	// トロフィーの説明
	private const int TUTST_ALLROOM = (4 << 24);	// オールルーム説明
	private const int TUTST_CREATE_ROOM = (5 << 24);// ユーザールーム説明
	private const int TUTST_BOOSTER = (6 << 24);	// 応援ブースター説明
	private const int TUTST_BOOSTER_TIME = (7 << 24);	// 応援ブースター説明
	private const int TUTST_TROPHY_IN = (8 << 24);	// ランキングの説明

	// vars
	public				TrialEventInfo						mEventInfo;
	/// <summary>
	/// Event map data: level list (MapInfoList), help URL and the sorted reward list used by the
	/// trophy lookups.
	/// </summary>
	public				SeasonEvent4DialogInfo				mDialogInfo;
	/// <summary>
	/// Per-event save record holding tutorial completion, forced-page flags, booster time, points
	/// and streak; changes reach storage only through mGame.Save().
	/// </summary>
	private				Event4SaveData						mSave;

	/// <summary>
	/// All-room level dialog created by OnAllRoomButtonPushed and destroyed in
	/// OnLevelInfoDialogCloseAllRoom.
	/// </summary>
	private LevelInfoDialog mLevelInfo;

	// Resources
	public JALTAROImage							eventAtlas		= null;
	/// <summary>
	/// Loaded in Start; CreateMyInfo and CreateNowBooster build their labels with it.
	/// </summary>
	private UIFont												font			= null;

	// Paremeter
	bool mbPartnerGet = false;
	/// <summary>
	/// Set by RANKING_UPDATE2 when an automatic refresh finds the rank changed; EVENT_ROOT clears
	/// it as it opens TROPHYLIST, so the list opens once per change.
	/// </summary>
	bool mbChangeRank = false;

	// ダイアログボタンの処理を間引くためのクールタイム
	private		float				mButtonDisableTime = 0;


	// Flags
	private				RULE								mSelectRule = RULE.JELLY;

	// Instances
	private				UISprite							mBackGround		= null;
	private				MPUISSWoodStock						mWoodStock		= null;
	/// <summary>
	/// Trophy-list button; CreateRankBadge parents the badge to its sprite and the trophy tutorial
	/// points its finger at it.
	/// </summary>
	private				UIImageButton						mTrophyListUnderButton		= null;		// トロフィー一覧(背景ボタン)
	private				UISprite							mRankBadge		= null;


	// マイデータ
	private				UISprite							mMyInfoFrame	= null;
	private				UISprite							mMyInfoWSFrame	= null;
	private				UILabel								mMyNickNameLabel	= null;
	private				MPWPTNumberImageString				mMyWPointIS	= null;
	private				UILabel								mMyStVictoriesLabel = null;

	// 位置情報利用ボタン
	private				UIImageButton						mLocationButton	= null;

	// ブースター使用中表示
	private				UISprite							mNowBoosterFrame = null;
	/// <summary>
	/// Child label of mNowBoosterFrame; DestroyNowBooster clears both references together.
	/// </summary>
	private				UILabel								mBoosterReminingLabel = null;

	// オールルームボタン
	private				UIImageButton mAllRoomButton = null;	// オールルームボタン

	private List<GiftItem>			mGiftItemList = null;			// ワールド勝利報酬品のリスト
	/// <summary>
	/// Index-aligned with mGiftItemList: entry i is the point cost of gift i.
	/// </summary>
	private List<int>				mGiftItemWPointList = null;		// ワールド勝利報酬品獲得に必要なワールドポイントのリスト

	private	readonly List<GiftItem>	mDisplayGiftItemList = new List<GiftItem>();		// 表示用ワールド勝利報酬品のリスト
	private readonly List<int>		mDisplayGiftItemWPointList = new List<int>();		// 表示用ワールド勝利報酬品獲得に必要なワールドポイントのリスト
	/// <summary>
	/// After a first-play Init, the first MAIN frame keeps the special-sale button from updating.
	/// </summary>
	private bool mFirstPlay = false;

	private WebViewDialog mWVDialog = null;
	private ConfirmDialog mConfirmDialog = null;

	private readonly string					oldRTime					= string.Empty;
	/// <summary>
	/// Help URL stored by DispHowTo and loaded by OnWebView only after the web view reports it is
	/// open.
	/// </summary>
	private string							mWebViewURL					= string.Empty;
	/// <summary>
	/// When true, closing the nickname dialog or the character-select dialog leaves the whole
	/// screen instead of returning to EVENT_ROOT. EVENT_ROOT sets it true for the error states and
	/// a missing nickname and false for the character select; the nickname button clears it.
	/// </summary>
	private bool							mDialogCloseAndExit			= false;

	private MPNickNameDialog				mMPNickNameDialog			= null;

	private MPWoodStockSelectDialog			mMPWoodStockSelectDialog	= null;

	private MPRankDialog					mMPRankDialog				= null;

	private NoInputFilter					mNoInputFilter				= null;

	private CharlieMessageQuestionDialog	mCharlieQuestionDialog		= null;

	// モードセレクトもどき演出用パラメータ
	private float mEnterAngle = 0.0f;
	/// <summary>
	/// When true, MAP_READY builds the level panel at once and skips the MAP_ENTER slide.
	/// </summary>
	private bool mImmediateOpen = false;
	/// <summary>
	/// Also decides where a ranking refresh ends: true goes to TROPHYLIST (an error dialog when
	/// there is no data), false returns to EVENT_ROOT.
	/// </summary>
	private bool mFromPushButton = false;	// ユーザーが押した場合はtrue

	/// <summary>
	/// Rank snapshot shown by TROPHYLIST and FORCE_REWARD_DIALOG; null means there is no successful
	/// response to show, which TROPHYLIST turns into an error dialog and FORCE_REWARD_DIALOG skips.
	/// </summary>
	private EventRankingDispData mDispRankData = null;
	private bool mDispRankIsUp;
	/// <summary>
	/// Both flags go to MPRankDialog.Init; they are set only when the old and new rank differ, and
	/// "up" means the new enum value is greater.
	/// </summary>
	private bool mDispRankIsChanged;

	/// <summary>
	/// True while the trophy or ranking tutorial runs inside TROPHYLIST, which then calls TutUpdate
	/// every frame; cleared when TutUpdate returns true or when the rank or error dialog closes.
	/// </summary>
	private bool mSubTutMode = false;

	/// <summary>
	/// MPProfile taken from GameMain in Start. Its isGPS field is branched on as 0, 1 or 2 through
	/// the location flow, and only the value 2 adds the location toggle button.
	/// </summary>
	private MPProfile mMPP{ get; set; }

	/// <summary>
	/// Recomputed on every MAIN frame; UpdateSpecialSaleButton changes the button's visibility only
	/// while this is true.
	/// </summary>
	private bool mSpecialSaleUpdateEnable;		//スペシャルセール アップデートを実施するか

	// コールバック
	SeasonEvent4Dialog.OnDialogClosed mCallback = null;
	SeasonEvent4Dialog.CreateStageDialog mCreateStageDialogCallback = null;
	/// <summary>
	/// Forwarded by OnStageDialogClosed and OnStageDialogCloseStart; SetStageDialogClosedCallback
	/// stores a new pair for each level dialog it wires up.
	/// </summary>
	LevelInfoDialog.OnDialogClosed mStageDialogClosedCallback = null;
	LevelInfoDialog.OnDialogClosed mStageDialogCloseStartCallback = null;
	SeasonEvent4Dialog.CreateAllRoomDialog mCreateAllRoomDialogCallback = null;

	/// <summary>
	/// Overlay sprite created by CreateFade at fixed depth 100.
	/// </summary>
	private UISprite mFade = null;

	/// <summary>
	/// Anchor for the special-sale button; the Y value also places the hint and all-room buttons,
	/// and each is lowered by the safe-area top cut.
	/// </summary>
	private const float STORE_BUTTUON_X = -245;
	private const float STORE_BUTTUON_Y = -410;

	/******************************************************
	* property
	******************************************************/
	public STATE GetState()
	{
		// Lets owners check, for example, whether the screen is in MAIN or TUT_WAIT before acting.
		return mState.GetStatus();
	}

	/******************************************************
	* function
	******************************************************/
	public void Init(
		TrialEventInfo ev,
		SeasonEvent4DialogInfo sedi,
		Event4SaveData esd,
		List<GiftItem> gi_list,
		List<int> wpoint_list,
		bool immediateOpen,
		bool firstPlay = false
	)
	{
		// Eventを引っ張ったときのデータ
		mEventInfo = ev;
		// EventマップInfo
		mDialogInfo = sedi;
		// パターンセーブデータ
		mSave = esd;
		// gift
		mGiftItemList = gi_list;
		// The display lists are filled index by index from gi_list, so wpoint_list needs at least
		// as many entries as gi_list; any extra point entries are ignored. The display lists are
		// readonly and only appended to, so each Init call adds to what is already there.
		mGiftItemWPointList = wpoint_list;

		// ランキング報酬リストをコピー
		for (int i = 0, n = mGiftItemList.Count; i < n; i++)
		{
			mDisplayGiftItemList.Add(mGiftItemList[i]);
			mDisplayGiftItemWPointList.Add(mGiftItemWPointList[i]);
		}

		// パートナー取得演出なし
		mbPartnerGet = false;
		mFirstPlay = firstPlay;
		// 初期化演出状態を設定
		mImmediateOpen = immediateOpen;
		// Non-immediate opening parks the object 1024 units to the left; MAP_ENTER then sets x to
		// 0 and slides it up from y −1024.
		if (immediateOpen)
		{
			// すぐに表示する
			// マップだけ表示すればよし
			this.gameObject.transform.localPosition = Vector3.zero;
		}
		else
		{
			// モードセレクトのような演出がされます
			this.gameObject.transform.localPosition = new Vector3(-1024,0,0);	// -1024
		}

	}

	// Use this for initialization
	public override void Start()
	{
		// The event atlas is chosen from ThemesList by the event's ThemeId, falling back to
		// DEFAULT_ATLAS. Atlas, font and profile are all assigned before base.Start(), and
		// BuildDialog, CreateMyInfo and Update read them.
		string imagepath;

		EventDialogData data;
		if (ThemesList.TryGetValue(mEventInfo.eventBaseInfo.ThemeId, out data)) {
			imagepath = data.URL;
		}else {
			imagepath = DEFAULT_ATLAS;
		}
		eventAtlas = SDGraphics.LoadImage(Res.IMAGE.EVENT, imagepath, true);

		font = SDGraphics.LoadFont();

		mMPP = GameMain.GetMPProfile();

		base.Start();
	}

	// Update is called once per frame
	public override void Update()
	{
		// Each frame counts down the button cooldown, keeps the booster banner in step with
		// mSave.ReminingTimeBooster while idle in MAIN, runs the current state's case, then calls
		// mState.Update(). Cases that return early (HOWTO_READY while waiting, FORCE_REWARD_DIALOG
		// without rank data) skip that final call for the frame.
		base.Update();

		// ダイアログボタンの処理を間引くためのクールタイム
		if (mButtonDisableTime > 0f) mButtonDisableTime -= Time.deltaTime;

		// ブースター表示
		if (GetBusy() == false &&  mState.GetStatus() == STATE.MAIN)
		{
			// The banner is created on the first idle MAIN frame with time left and destroyed once
			// the time reaches 0; nothing here runs while GetBusy() is true or outside MAIN.
			if (mSave.ReminingTimeBooster > 0)
			{
				if (mNowBoosterFrame != null)
				{
					// ブースター残り時間を更新
					// 1000分の1秒以下は切り捨てで見せているが、表示も減るのが遅くなるので残り時間に非表示用に1秒加算してから表示する
					UpdateNowBoosterRemining();
				}
				else
				{
					// ブースター使用中表示を生成
					CreateNowBooster();
				}
			}
			else 
			{
				// ブースター使用中表示を破棄
				if (mNowBoosterFrame != null)
				{
					DestroyNowBooster();
				}
			}
		}


		// ステート処理
		switch (mState.GetStatus())
		{
		// ************************************
		// INIT
		// ************************************
		case STATE.INIT:
			// デバッグ用pointタップで全部のチュートリアルを終わっていると認識させる
			if (GameMain.USE_DEBUG_MULTIPLAY_SKIP_TUTORIAL) {
				mSave.SetTutorialCompleteAll();
			}

			// With isGPS 0 in the profile or location use switched off, the player's coordinates
			// and radii come from the profile before any matching runs.
			if (mMPP.isGPS == 0 || !mGame.mPlayer.MPUseLocation)
			{
				SetLocation_fromRemote();
			}

			// 全体ダイアログ待ちへ
			mState.Change(STATE.MAP_READY);
			break;

		// ************************************
		// イベントルート
		// ************************************
		case STATE.EVENT_ROOT:
			// HiveIDチェック
			if (string.IsNullOrEmpty(mGame.mPlayer.HiveId))
			{
				// The checks from here down form a priority ladder: the first unmet prerequisite
				// wins, so reordering branches changes which dialog the player meets first.
				// Missing HiveId and missing event profile come first and set mDialogCloseAndExit,
				// so their error dialogs end by leaving the screen.
				mDialogCloseAndExit = true;
				mState.Change(STATE.HIVEID_ERROR);
			}
			else if (GameMain.EventInfo == null || GameMain.EventInfo.mpp == null)
			{
				mDialogCloseAndExit = true;
				mState.Change(STATE.MPP_ERROR);
			}
			else if (!mSave.IsTutorialComplete(Event4SaveData.TUTORIAL_FLAG.INTRODUCTION)) {	// はじめまして
				// Introduction runs before every later check; TUT_WAIT drives TutUpdate and comes
				// back here when it reports the tutorial done.
				tutorialState = TUTST_INTRODUCTION;
				mState.Change(STATE.TUT_WAIT);
			}
			else if (!mSave.flagTable.IsEnable(Event4SaveData.Flag.HowTo)) {
				// The help page and the reward list are forced once each; their flags are saved in
				// the FORCE_ states before the pages open, so returning here moves on even when a
				// page failed or was closed early.
				mState.Change(STATE.FORCE_HOWTO_DIALOG);
			}
			else if (!mSave.flagTable.IsEnable(Event4SaveData.Flag.Reward)) {
				mState.Change(STATE.FORCE_REWARD_DIALOG);
			}
			else if (string.IsNullOrEmpty(mGame.mPlayer.MPNickName))
			{
				// A missing nickname makes the screen leave if the nickname dialog closes without
				// a decision, because mDialogCloseAndExit is true on this path.
				mDialogCloseAndExit = true;
				mState.Change(STATE.NICKNAME);
			}
			else if ((mGame.mPlayer.MPFirstSettingFlags & FIRSTSETTEINGFLAG_WS) == 0)
			{
				// Bit 1 is set by WOODSTOCK_SELECT as the dialog opens, so this branch is taken at
				// most once per player.
				mDialogCloseAndExit = false;
				mState.Change(STATE.WOODSTOCK_SELECT);
			}
			else if (mMPP.isGPS != 0 && (mGame.mPlayer.MPFirstSettingFlags & FIRSTSETTEINGFLAG_LOCATION) == 0)
			{
				// The location question is asked only when the profile has GPS (isGPS not 0) and
				// bit 2 is still clear.
				mState.Change(STATE.GPS_CONFIRM);
			}
			else if (mMPP.isGPS != 0 && mGame.mPlayer.MPUseLocation && GPSManager.isSuccessOnce == false)
			{
				// Location is on but GPSManager has never succeeded, so a fetch runs before the
				// player reaches the menu.
				mState.Change(STATE.GPS_WAIT);
			}
			else if (!mSave.IsTutorialComplete(Event4SaveData.TUTORIAL_FLAG.FIRSTGAME)) {	// はやくいっしょに遊ぼう
				tutorialState = TUTST_FIRSTGAME;
				mState.Change(STATE.TUT_WAIT);
			}
			else if (mbChangeRank) {
				// Cleared as it is consumed so the trophy list opens once for each detected rank
				// change.
				mbChangeRank = false;
				mState.Change(STATE.TROPHYLIST);
			}
			else if (mGame.mMPLastGainMedal > 0)
			{
				// MEDALGAIN zeroes mGame.mMPLastGainMedal as it opens, which ends this branch on
				// the next pass.
				mState.Change(STATE.MEDALGAIN);
			}

			//パートナーシップ取得
			else if (mbPartnerGet)
			{
				mState.Change(STATE.EVENT_PARTNER_GET);
			}
			else if (mSave.IsTutorialComplete(Event4SaveData.TUTORIAL_FLAG.FIRSTGAME) &&
					!mSave.IsTutorialComplete(Event4SaveData.TUTORIAL_FLAG.TROPHY)) {	// トロフィーの説明
				// Reached only when none of the checks above apply, including partner and medal
				// events; MAIN follows when the trophy tutorial is done too.
				tutorialState = TUTST_TROPHY;
				mState.Change(STATE.TUT_WAIT);
			}
			else
			{
				// メインメニューへ
				mState.Change(STATE.MAIN);
			}

			break;

		case STATE.EVENT_PARTNER_GET:
			{
				// 演出処理へ
				mState.Change(STATE.EVENT_PLAY);
				// StartCoroutine runs PartnerGetEvent up to its yield break at once, so
				// mbPartnerGet is cleared and the state is EVENT_ROOT again before this case
				// returns.
				StartCoroutine(PartnerGetEvent());
				break;
			}

		// ************************************
		// EVENT_PLAY
		// ************************************
		case STATE.EVENT_PLAY:
			break;

		// ************************************
		// メインメニュー
		// ************************************
		case STATE.MAIN:
			{
				// Each MAIN frame first clears the sale flag; after a first-play Init the first
				// MAIN frame leaves it false and clears mFirstPlay, and every later MAIN frame
				// sets it true, so the sale button waits at least one frame.
				mSpecialSaleUpdateEnable = false;
				if (mFirstPlay)
				{
					// 初回立ち上げ時とかはtrueにしない
					mFirstPlay = false;
				}
				else 
				{
					mSpecialSaleUpdateEnable = true;
				}

				// Periodic GPS refresh while idle: a fetch starts only when GPSManager says an
				// update is due and it is not already working; OnGetLocationFinished applies the
				// result.
				if (mMPP.isGPS != 0 && mGame.mPlayer.MPUseLocation && GPSManager.IsNeedUpdate())
				{
					if (GPSManager.instance == null)
					{
						GPSManager.Make();
					}

					if (GPSManager.instance.workingstatus == GPSManager.WORKINGSTATUS.NOTWORKING)
					{
						GPSManager.instance.StartGetLocationInfo(OnGetLocationFinished);
					}
				}
			}
			break;

		// ************************************
		// WAIT 何もなし
		// ************************************
		case STATE.WAIT:
			break;

		// ************************************
		// ステージ選択準備
		// ************************************
		case STATE.STAGE_READY:
			break;

		// ************************************
		// ご褒美
		// ************************************
		case STATE.REWARD:
			break;

		// ************************************
		// SETUP1 ダイアログ(Map)作る
		// ************************************
		case STATE.MAP_READY:
		{
			// Immediate opening builds the level panel at LEVEL_OFFSET_Y minus (half the long
			// screen side − SafeArea yMax), then starts a ranking refresh marked as not
			// user-requested, so it ends in EVENT_ROOT.
			if (mImmediateOpen)
			{
				// イベントLoad直後はいっこ下の処理を一瞬でおこなう
				float iPhoneXYCutBottom = Def.LONG_SIDE_SCREEN_SIZE * 0.5f - SDGraphics.SafeArea.Rect.yMax;
				Vector3 pos = new Vector3(0f, LEVEL_OFFSET_Y - iPhoneXYCutBottom, 0);
				NEWCreateLevels(this.gameObject, mBaseDepth + 10, pos, true /*_anime*/, false /*_birthleft*/, 0f /*_delay*/);

				mFromPushButton = false;
				mState.Change(STATE.RANKING_UPDATE1);
			}
			else
			{
				// 普通の処理
				mState.Change(STATE.MAP_ENTER);
			}
			break;
		}

		// ************************************
		// ダイアログ(Map)出して出現演出
		// ************************************
		case STATE.MAP_ENTER:
		{
			// Restarts the slide angle at 0 on entry.
			if (mState.IsChanged())
			{
				mEnterAngle = 0.0f;
			}

			// The angle grows 180 degrees per second, so the slide lasts about 0.5 s. Y is −(1 −
			// sin angle) × 1024: angle 0 gives −1024, 30 gives −512, 90 gives 0, an ease-out rise
			// from below. When 90 is reached the level panel is built and the refresh starts in
			// the same frame, and Y is then computed as exactly 0.
			mEnterAngle += Time.deltaTime * 180f;
			if (mEnterAngle >= 90f)
			{
				mEnterAngle = 90f;

				float iPhoneXYCutBottom = Def.LONG_SIDE_SCREEN_SIZE * 0.5f - SDGraphics.SafeArea.Rect.yMax;
				Vector3 pos = new Vector3(0f, LEVEL_OFFSET_Y - iPhoneXYCutBottom, 0);
				NEWCreateLevels(this.gameObject, mBaseDepth + 10, pos, true /*_anime*/, false /*_birthleft*/, 0f /*_delay*/);

				mFromPushButton = false;
				mState.Change(STATE.RANKING_UPDATE1);
			}

			float pos_y = (1f - Mathf.Sin(mEnterAngle * Mathf.Deg2Rad)) * 1024 * -1;
			this.gameObject.transform.localPosition = new Vector3(0f, pos_y, 0f);
			
			break;
		}

		// ************************************
		// ダイアログ(Map)しまう演出
		// ************************************
		case STATE.MAP_LEAVE:
		{
			if (mState.IsChanged())
			{
				mEnterAngle = 90f;
			}

			// Reverse of MAP_ENTER: the angle falls from 90 to 0 in 0.5 s, sliding down to −1024;
			// at 0 the state is put back to MAIN and Close() starts the dialog's close.
			mEnterAngle -= Time.deltaTime*180f;
			if (mEnterAngle <= 0f)
			{
				mEnterAngle = 0f;
				mState.Reset(STATE.MAIN);
				Close();
			}

			float pos_y = (1f - Mathf.Sin(mEnterAngle * Mathf.Deg2Rad)) * 1024 * -1;
			this.gameObject.transform.localPosition = new Vector3( 0f, pos_y, 0.1f);

			break;
		}


		// ************************************
		// howto ダイアログレディ待ち
		// ************************************
		case STATE.HOWTO_READY:
		{
			// Waits for the web view created by DispHowTo to report IsOpend; a null dialog falls
			// back to MAIN. The URL load starts only after opening, and the early return also
			// skips mState.Update() while waiting.
			if (mWVDialog == null)
			{
				// 異常発生しているのでブレイク
				mState.Reset(STATE.MAIN);
			}
			else
			{
				if (mWVDialog.IsOpend == false)
				{
					// まだ見えてない
					return;
				}

				// URLロード開始
				OnWebView();
				mState.Reset(STATE.HOWTO_WATCH);
			}
			break;
		}

		// ************************************
		// Howto　確認中
		// ************************************
		case STATE.HOWTO_WATCH:
		{
			break;
		}

		// ************************************
		// howto エラー止まる
		// ************************************
		case STATE.HOWTO_ERROR:
		{
			break;
		}

		// ************************************
		// WOODSTOCKをえらぶダイアログ
		// ************************************
		case STATE.WOODSTOCK_SELECT:
		{
			// MPWoodStockSelectDialog.Init gets true only when bit 1 was still clear; this block
			// then sets the bit, so later openings from the character button pass false.
			// OnWoodStockSelectDialogClosed handles the result.
			if (mState.IsChanged())
			{
				mMPWoodStockSelectDialog = Util.CreateGameObject("MPWoodStockSelectDialog", this.gameObject).AddComponent<MPWoodStockSelectDialog>();
				mMPWoodStockSelectDialog.Init(eventAtlas, ((mGame.mPlayer.MPFirstSettingFlags & FIRSTSETTEINGFLAG_WS) == 0));
				mMPWoodStockSelectDialog.transform.localPosition = new Vector3(0f, 0f, 0f);
				mMPWoodStockSelectDialog.SetClosedCallback(OnWoodStockSelectDialogClosed);
				mMPWoodStockSelectDialog.SetBaseDepth(mBaseDepth + 30);

				mGame.mPlayer.MPFirstSettingFlags |= FIRSTSETTEINGFLAG_WS;
			}

			break;
		}

		// ************************************
		// なまえ決めるタイル
		// ************************************
		case STATE.NICKNAME:
		{
			if (mState.IsChanged())
			{
				// Two callbacks are wired: OnNickNameDialogClosed for closing without a decision
				// and OnNickNameDialogDecideClosed for a decided name.
				mMPNickNameDialog = Util.CreateGameObject("MPNickNameDialog", this.gameObject).AddComponent<MPNickNameDialog>();
				mMPNickNameDialog.Init(eventAtlas, string.IsNullOrEmpty(mGame.mPlayer.MPNickName));		// （空のときは入力おすすめダイアログ）

				mMPNickNameDialog.transform.localPosition = new Vector3(0f, -150f, 0f);
				mMPNickNameDialog.SetClosedCallback(OnNickNameDialogClosed);
				mMPNickNameDialog.SetDecideCallback(OnNickNameDialogDecideClosed);
				mMPNickNameDialog.SetBaseDepth(mBaseDepth + 30);
			}
			break;
		}

		// ************************************
		// トロフィー一覧
		// ************************************
		case STATE.TROPHYLIST:
		{
			// The badge is rebuilt first so it reflects the rank the refresh just saved. With rank
			// data the rank dialog opens, and in tutorial mode its changed and up flags are forced
			// true and tutFlag_Ok is raised; without data an OK-only error dialog opens and
			// tutorial mode raises tutFlag_Cancel. Step TUTST_TROPHY | 0x3000 reads these flags.
			if (mState.IsChanged())
			{
				// 前回から順位が変わった場合などに右上の勲章を更新
				CreateRankBadge();

				if (mDispRankData != null)
				{
					if (mSubTutMode) {
						tutFlag_Ok = true;
					}

					mMPRankDialog = Util.CreateGameObject("MRankDialog", this.gameObject).AddComponent<MPRankDialog>();
					mMPRankDialog.Init(
						eventAtlas, 
						mGame.mPlayer.MPNickName,  
						mDispRankData.wPoint,
						mDispRankData.rank,
						mDispRankData.RankDatas,
						(mDispRankIsChanged || mSubTutMode),
						(mDispRankIsUp || mSubTutMode),
						mDispRankData.mbHideBorder);
					if (mSubTutMode) {
						mMPRankDialog.mTutMode = MPRankDialog.TutMode.DefaultTut;
					}

					mMPRankDialog.transform.localPosition = new Vector3(0f, 0f, 0f);
					mMPRankDialog.SetClosedCallback(OnTrophyDialogClosed);
					mMPRankDialog.SetBaseDepth(mBaseDepth + 30);
				}
				else
				{
					mConfirmDialog = Util.CreateGameObject("ConfirmDialog", this.gameObject).AddComponent<ConfirmDialog>();
					string mes = string.Empty;
					string title = string.Empty;

					if (mSubTutMode) {
						mes = Localization.Get("MultiEvent_RankErrorTutMessage");
						title = Localization.Get("MultiEvent_RankErrorTutTitle");
					}
					else
					{
						mes = Localization.Get("MultiEvent_RankErrorMessage");
						title = Localization.Get("MultiEvent_RankErrorTitle");
					}

					mConfirmDialog.Init(title, mes, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
					mConfirmDialog.transform.localPosition = new Vector3(0f, 0f, 0f);
					mConfirmDialog.SetClosedCallback(OnRankErrorDialogClosed);
					mConfirmDialog.SetBaseDepth(mBaseDepth + 30);
					if (mSubTutMode) {
						tutFlag_Cancel = true;	// 通信エラーだとキャンセル
					}
				}
			}

			// While mSubTutMode is set, TutUpdate runs from here rather than from TUT_WAIT, and
			// sub-tutorial mode ends when it returns true.
			if (mSubTutMode) {
				mSubTutMode = !TutUpdate();
			}

			break;
		}

		// ************************************
		// 獲得勲章ダイアログ
		// ************************************
		case STATE.MEDALGAIN:
		{
			if(mState.IsChanged() == true)
			{
				// The last gain is read and then zeroed; the dialog receives mBeforeGainMedal
				// before AddBeforeGainMedal adds this gain, so it gets the total from before the
				// gain. Its close lambda returns to EVENT_ROOT.
				int gain = mGame.mMPLastGainMedal;
				int gainwpoint = mGame.mMPLastGainMedalWPoint;
				// 終わった場合に０にしないと
				// ロビーに戻ったときにマルチ対戦後だといつまでも表示されることになる
				mGame.mMPLastGainMedal = 0;
				mGame.mMPLastGainMedalWPoint = 0;
				// メダル獲得数ダイアログ作成
				MedalGainDialog dialog = Util.CreateGameObject("MultiPlayMedalGAinDialog", this.gameObject).AddComponent<MedalGainDialog>();
				dialog.Init(
					(selectItem) => {
						mState.Change(STATE.EVENT_ROOT);
					},
					MedalGainDialog.GainType.MPPoint,
					mGame.mBeforeGainMedal,
					gain,
					0,
					mGame.mPlayer.Medal,
					gainwpoint
				);
				dialog.SetBaseDepth(mBaseDepth + 30);
				mGame.AddBeforeGainMedal(gain);
			}
			break;
		}

		// ************************************
		// HiveID エラー
		// ************************************
		case STATE.HIVEID_ERROR:
			// OK-only dialog; its close handler asks the server to register and leaves through
			// MAP_LEAVE without waiting.
			if (mState.IsChanged()) {
				mConfirmDialog = Util.CreateGameObject("ConfirmDialog", this.gameObject).AddComponent<ConfirmDialog>();
				string mes = string.Format(Localization.Get("MultiEvent HiveID Missing Desc"));
				mConfirmDialog.Init(Localization.Get("MultiEvent HiveID Missing Title"), mes, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
				mConfirmDialog.transform.localPosition = new Vector3(0f, 0f, 0f);
				mConfirmDialog.SetClosedCallback(OnHiveIDErrorDialogClosed);
				mConfirmDialog.SetBaseDepth(mBaseDepth + 30);
			}
			break;
		case STATE.MPP_ERROR:
			// Same text as the HiveID error, but the close handler only leaves the screen.
			if (mState.IsChanged())
			{
				mConfirmDialog = Util.CreateGameObject("ConfirmDialog", this.gameObject).AddComponent<ConfirmDialog>();
				string mes = string.Format(Localization.Get("MultiEvent HiveID Missing Desc"));
				mConfirmDialog.Init(Localization.Get("MultiEvent HiveID Missing Title"), mes, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
				mConfirmDialog.transform.localPosition = new Vector3(0f, 0f, 0f);
				mConfirmDialog.SetClosedCallback(OnMppErrorDialogClosed);
				mConfirmDialog.SetBaseDepth(mBaseDepth + 30);
			}
			break;

		// ************************************
		// GPS 位置情報使用確認
		// ************************************
		case STATE.GPS_CONFIRM:
			if (mState.IsChanged())
			{
				// Reached from EVENT_ROOT on first setup and from the location button. isGPS 0 or
				// any unlisted value marks bit 2 and uses profile coordinates without asking; 1
				// shows an OK-only notice handled by OnGPSUseDialogClosed; 2 is handled below.
				switch (mMPP.isGPS)
				{
				case 0:
				default:
					mGame.mPlayer.MPFirstSettingFlags |= FIRSTSETTEINGFLAG_LOCATION;
					SetLocation_fromRemote();
					break;
				case 1:
					mConfirmDialog = Util.CreateGameObject("ConfirmDialog", this.gameObject).AddComponent<ConfirmDialog>();
					string mes = string.Format(Localization.Get("MultiEvent GPS Confirm Desc"));
					mConfirmDialog.Init(Localization.Get("MultiEvent GPS Confirm Title"), mes, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
					mConfirmDialog.transform.localPosition = new Vector3(0f, 0f, 0f);
					mConfirmDialog.SetClosedCallback(OnGPSUseDialogClosed);
					mConfirmDialog.SetBaseDepth(mBaseDepth + 30);
					break;
				case 2:
					// isGPS 2 asks OK/Cancel when location is off or bit 2 is clear; otherwise the
					// press switches location off, stops GPSManager, saves, restores profile
					// coordinates and returns to EVENT_ROOT. Bit 2 is set on both paths, so from
					// then on the button asks while location is off and switches it off while on.
					if (!mGame.mPlayer.MPUseLocation || (mGame.mPlayer.MPFirstSettingFlags & FIRSTSETTEINGFLAG_LOCATION) == 0)
					{
						mConfirmDialog = Util.CreateGameObject("ConfirmDialog", this.gameObject).AddComponent<ConfirmDialog>();
						string mes1 = string.Format(Localization.Get("MultiEvent GPS Select Desc") );
						mConfirmDialog.Init(Localization.Get("MultiEvent GPS Select Title"), mes1, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_CANCEL);
						mConfirmDialog.transform.localPosition = new Vector3(0f, 0f, 0f);
						mConfirmDialog.SetClosedCallback(OnGPSUseDialogClosed);
						mConfirmDialog.SetBaseDepth(mBaseDepth + 30);
					}
					else
					{
						if (GPSManager.instance != null)
						{
							GPSManager.instance.SelfKill();
						}
						mGame.mPlayer.MPUseLocation = false;
						mGame.Save();
						UpdateLocationButton();
						SetLocation_fromRemote();

						mState.Reset(STATE.EVENT_ROOT);
					}

					mGame.mPlayer.MPFirstSettingFlags |= FIRSTSETTEINGFLAG_LOCATION;
					break;
				}
			}
			break;

		// ************************************
		// GPS 使用不可エラー
		// ************************************
		case STATE.GPS_DISABLE_ERROR:
			// Shown when GPSManager is not active after a failure; its close handler leaves the
			// screen for isGPS 1 and continues to EVENT_ROOT otherwise.
			if (mState.IsChanged())
			{
				mConfirmDialog = Util.CreateGameObject("ConfirmDialog", this.gameObject).AddComponent<ConfirmDialog>();
				string mes = string.Format(Localization.Get("MultiEvent GPS Disable Desc"));
				mConfirmDialog.Init(Localization.Get("MultiEvent GPS Disable Title"), mes, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
				mConfirmDialog.transform.localPosition = new Vector3(0f, 0f, 0f);
				mConfirmDialog.SetClosedCallback(OnGPSDisableErrorDialogClosed);
				mConfirmDialog.SetBaseDepth(mBaseDepth + 30);
			}
			break;

		// ************************************
		// GPS 位置情報取得処理中
		// ************************************
		case STATE.GPS_WAIT:
			{
				// On entry GPSManager is created if needed, any earlier loading filter is replaced
				// by a gray one that blocks input, and a fetch starts unless one is already
				// running. The result polling below also runs on the entry frame.
				if (mState.IsChanged())
				{
					// Location取得処理開始
					if (GPSManager.instance == null)
					{
						GPSManager.Make();
					}

					if (mNoInputFilter != null) {
						SDGraphics.SafeDestroy(mNoInputFilter.gameObject);
						mNoInputFilter = null;
					}

					mNoInputFilter = Util.CreateGameObject("NoInputFilter", this.gameObject).AddComponent<NoInputFilter>();
					string mes = string.Format(Localization.Get("GPS Loading"));
					mNoInputFilter.Init(mes, NoInputFilter.KIND.GRAY);
					mNoInputFilter.transform.localPosition = new Vector3(0f, 0f, 0f);
					mNoInputFilter.SetBaseDepth(mBaseDepth + 30);


					if (GPSManager.instance.workingstatus == GPSManager.WORKINGSTATUS.NOTWORKING)
					{
						GPSManager.instance.StartGetLocationInfo();
					}
				}

				// キャンセルボタンおしたらキャンセルリクエスト
				if (mGame.mBackKeyTrg)
				{
					// The back key only requests a cancel; the outcome still arrives through
					// GPSManager.instance.result below.
					GPSManager.instance.cancelRequest = true;
				}

				// 位置取得が完了したとき
				switch (GPSManager.instance.result)
				{
				case GPSManager.RESULT.NOT_YET:
					break;
				// Success also sets bit 2 on the isGPS 1 path, where GPS_CONFIRM does not set it.
				case GPSManager.RESULT.SUCCESS:
					if (mNoInputFilter != null) {
						SDGraphics.SafeDestroy(mNoInputFilter.gameObject);
						mNoInputFilter = null;
					}

					mGame.mPlayer.MPUseLocation = true;
					SetLocation_fromGPS();
					UpdateLocationButton();
					// 位置情報使用確認は完了
					mGame.mPlayer.MPFirstSettingFlags |= FIRSTSETTEINGFLAG_LOCATION;

					// メインメニュー処理へ
					mState.Change(STATE.EVENT_ROOT);
					break;
				// Three outcomes: GPSManager inactive gives profile coordinates and
				// GPS_DISABLE_ERROR; no success ever gives profile coordinates, a retry dialog and
				// WAIT until its callback; an earlier success keeps the last GPS data and
				// continues.
				case GPSManager.RESULT.FAILED:
					if (mNoInputFilter != null) {
						SDGraphics.SafeDestroy(mNoInputFilter.gameObject);
						mNoInputFilter = null;
					}

					if (!GPSManager.instance.isActiveAndEnabled)
					{
						SetLocation_fromRemote();
						mState.Change(STATE.GPS_DISABLE_ERROR);
					}
					else if (GPSManager.isSuccessOnce == false)
					{
						mConfirmDialog = Util.CreateGameObject("ConfirmDialog", this.gameObject).AddComponent<ConfirmDialog>();
						string mes2 = string.Format(Localization.Get("MultiEvent GPS Error Desc"));
						mConfirmDialog.Init(Localization.Get("MultiEvent GPS Error Title"), mes2, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_CANCEL);
						mConfirmDialog.transform.localPosition = new Vector3(0f, 0f, 0f);
						mConfirmDialog.SetClosedCallback(OnGPSErrorDialogClosed);
						mConfirmDialog.SetBaseDepth(mBaseDepth + 30);
						SetLocation_fromRemote();
						mState.Change(STATE.WAIT);
					}
					else
					{
						SetLocation_fromGPS();
						mState.Change(STATE.EVENT_ROOT);
					}
					break;
				// Profile coordinates are used meanwhile and the screen parks in WAIT; OK in the
				// dialog retries, and Cancel leaves or continues depending on isGPS.
				case GPSManager.RESULT.USER_CANCEL:
					if (mNoInputFilter != null) {
						SDGraphics.SafeDestroy(mNoInputFilter.gameObject);
						mNoInputFilter = null;
					}

					mConfirmDialog = Util.CreateGameObject("ConfirmDialog", this.gameObject).AddComponent<ConfirmDialog>();
					string mes3 = string.Format(Localization.Get("MultiEvent GPS Cancel Desc"));
					mConfirmDialog.Init(Localization.Get("MultiEvent GPS Cancel Title"), mes3, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_CANCEL);
					mConfirmDialog.transform.localPosition = new Vector3(0f, 0f, 0f);
					mConfirmDialog.SetClosedCallback(OnGPSErrorDialogClosed);
					mConfirmDialog.SetBaseDepth(mBaseDepth + 30);
					SetLocation_fromRemote();
					mState.Change(STATE.WAIT);
					break;
				}
			}
			break;
		
		// ************************************
		// チュートリアル処理
		// ************************************
		case STATE.TUT_WAIT:
			// True from TutUpdate means the tutorial finished or was skipped, and EVENT_ROOT picks
			// the next step; the CREATE_ROOM and BOOSTER tutorials change the state themselves and
			// return false.
			if (TutUpdate()) {
				mState.Change(STATE.EVENT_ROOT);
			}
			break;


		// ************************************
		// データ登録
		// ************************************
		case STATE.RANKING_UPDATE1:
		{
			// Saved ranking data is looked up by the event's RankingID. Missing data (first run or
			// damaged save) is created with the profile's RANK_BASE_POINT as border, saved, and
			// the request is forced through the local fromPushButton.
			EventRankingSaveData rankingSaveData = mGame.mPlayer.GetEventRankingSaveData(mEventInfo.eventBaseInfo.RankingID);
			bool fromPushButton = mFromPushButton;

			if (rankingSaveData == null) {
				// ここに飛んでくるのはデータ破損か初回起動時。初回投稿なのでご登録も兼ねて更新必須
				rankingSaveData = new EventRankingSaveData();
				rankingSaveData.rankingID = mEventInfo.eventBaseInfo.RankingID;
				rankingSaveData.mLasUpdateTime = System.DateTime.Now;
				rankingSaveData.scoreBorderPoint = GameMain.GetMPProfile().RANK_BASE_POINT;		// 初回書き込みを通すために最も低いレートをセットしておく
				// 初回更新強制
				fromPushButton = true;
				mGame.mPlayer.SetEventRankingSaveData(rankingSaveData.rankingID, rankingSaveData);
				mGame.Save();
			}

			// Only a total at or above the border is sent, otherwise 0: with border 1000, a total
			// of 1200 sends 1200 and a total of 800 sends 0. The play count is sent either way.
			int score = 0;
			if (rankingSaveData.appTotalPoint >= rankingSaveData.scoreBorderPoint) {
				// 乗せ良いスコアが出ているときのみ更新する
				score = rankingSaveData.appTotalPoint;
			}
			// False means no request was made. A user-requested refresh then opens TROPHYLIST with
			// null data (error dialog) and an automatic one returns to EVENT_ROOT; the member
			// mFromPushButton, not the forced local copy, picks the route.
			if (mGame.Server_RankingGetRank(rankingSaveData.rankingID, score, rankingSaveData.appPlayCount, fromPushButton) == false) {
				// 必要なし、終了
				if (mFromPushButton) {
					mDispRankData = null;
					mState.Change(STATE.TROPHYLIST);
				} else {
					mState.Change(STATE.EVENT_ROOT);
				}
				break;
			}
			mState.Reset(STATE.RANKING_UPDATE2);		// 戻ってくるうまでにサーバーから情報が返ってくる可能性があるので通常遷移させられない
			break;
		}
		case STATE.RANKING_UPDATE2:
			// Polled every frame until GameMain.mRankingGetRankDone. On a non-error response with
			// local data, the old total and rank are kept, the response is written into the save
			// data, and the display data is built from the old total before the save.
			if (GameMain.mRankingGetRankDone) {
				// ここからRankDialog表示後まで一切Playerスコアを更新してはならない（RankDialogクローズ前に精算が走ると更新されてしまう）
				bool bUpdate = (GameMain.mGetRankResponse != null && GameMain.mGetRankResponse.IsNotError());
				EventRankingSaveData rankingSaveData = null;
				if (bUpdate) {
					// ランキング受信に成功
					rankingSaveData = mGame.mPlayer.GetEventRankingSaveData(mEventInfo.eventBaseInfo.RankingID);	// ローカルPlayerのデータ
				}
				if (bUpdate && rankingSaveData != null) {
					int old_score = rankingSaveData.appTotalPoint;
					Def.MULTIPLAY_PLAYER_RANK old_rank = rankingSaveData.rank;

					GameMain.mGetRankResponse.SetEventRankingSaveData(rankingSaveData);
					EventRankingDispData dispRankData = GameMain.mGetRankResponse.ToEventRankingDispData(old_score, mEventInfo.eventBaseInfo.RankingID);	// ユーザーに見えるランキング情報生成

					mGame.mPlayer.SetEventRankingSaveData(mEventInfo.eventBaseInfo.RankingID, rankingSaveData);
					mGame.Save();

					// ランキングのトロフィー一覧のTutorial（チュートリアルならランクは変わらずOKボタンを押して次のチュートへ）
					if (!mSubTutMode && !mSave.IsTutorialComplete(Event4SaveData.TUTORIAL_FLAG.TROPHY_IN) && mSave.IsTutorialComplete(Event4SaveData.TUTORIAL_FLAG.TROPHY)) {
						mSubTutMode = true;
						tutorialState = TUTST_TROPHY_IN;
					}


					// Flags are cleared on every successful response and set only when the rank
					// differs. The first response always becomes mDispRankData; later automatic
					// ones replace it only on a rank change after the trophy tutorial, while a
					// user refresh always replaces it and opens TROPHYLIST.
					mbChangeRank = false;
					mDispRankIsChanged = false;
					mDispRankIsUp = false;
					if (mDispRankData == null) {
						// はじめて
						mDispRankData = dispRankData;
					}
					if (mFromPushButton) {
						mDispRankData = dispRankData;
						if (old_rank != rankingSaveData.rank) {
							mDispRankIsChanged = true;
							// Direction comes from enum order: a greater new rank value counts as
							// up.
							mDispRankIsUp = old_rank < rankingSaveData.rank;
						}

						mState.Change(STATE.TROPHYLIST);
					} else {

						if (old_rank != rankingSaveData.rank && mSave.IsTutorialComplete(Event4SaveData.TUTORIAL_FLAG.TROPHY)) {
							mDispRankData = dispRankData;
							mbChangeRank = true;
							mDispRankIsChanged = true;
							mDispRankIsUp = old_rank < rankingSaveData.rank;
						}
						
						mState.Change(STATE.EVENT_ROOT);
					}
				} else {
					// Failed or missing response: a user refresh shows the error dialog through
					// TROPHYLIST with null data, while an automatic one keeps the last snapshot
					// and continues silently.
					if (mFromPushButton) {
						mDispRankData = null;
						mState.Change(STATE.TROPHYLIST);
					} else {
						mState.Change(STATE.EVENT_ROOT);
					}
				}
			}
			break;

		// ************************************
		// 必ず開く
		// ************************************
		case STATE.FORCE_HOWTO_DIALOG:
			// The flag is saved before the page opens, so the forced page appears once even if it
			// fails or is closed at once; DispHowTo moves to HOWTO_READY or HOWTO_ERROR.
			if (mState.IsChanged()) {
				mSave.flagTable.Set(Event4SaveData.Flag.HowTo);
				mGame.Save();
				DispHowTo(mDialogInfo.URL);
			}
			break;
		case STATE.FORCE_REWARD_DIALOG:
			// The flag is saved first here too. Without rank data nothing is shown and the ladder
			// resumes; the extra true argument to Init is passed only on this path.
			if (mState.IsChanged()) {
				mSave.flagTable.Set(Event4SaveData.Flag.Reward);
				mGame.Save();
				// ランキング一応作る
				if (mDispRankData == null) {
					mState.Reset(STATE.EVENT_ROOT);
					return;
				} else {
					mMPRankDialog = Util.CreateGameObject("MRankDialog", this.gameObject).AddComponent<MPRankDialog>();
					mMPRankDialog.Init(
						eventAtlas,
						mGame.mPlayer.MPNickName,
						mDispRankData.wPoint,
						mDispRankData.rank,
						mDispRankData.RankDatas,
						(mDispRankIsChanged || mSubTutMode),
						(mDispRankIsUp || mSubTutMode),
						mDispRankData.mbHideBorder,
						true);

					mMPRankDialog.transform.localPosition = new Vector3(0f, 0f, 0f);
					mMPRankDialog.SetClosedCallback(OnTrophyDialogClosed);
					mMPRankDialog.SetBaseDepth(mBaseDepth + 30);
				}
			}
			break;
		}

		mState.Update();
	}

	// チュートリアル処理
	private bool TutUpdate() {

		// Runs one tutorial step per call and returns true when the current tutorial is finished.
		// A step that has set up its UI jumps with goto case into the next waiting step, so setup
		// and the first check share a frame. Waiting steps poll tutFlag_Ok or tutFlag_Cancel,
		// timers, or GameObject.Find results. Each finished tutorial is recorded in mSave and on
		// the player, saved, and reported through TutorialStepCompleteCram with 0 for done or 1
		// for skipped.
		switch (tutorialState) {
		// ゲーム説明
		case TUTST_INTRODUCTION:	// はじめまして 突然…。　ロミーナに聞いたのね…。　ゲームの説明をするね。
			// HOWTOPLAY is reported at once and INTRO after the message closes; the gray filter
			// blocks the screen in between, and since the message offers no skip, only tutFlag_Ok
			// ends it.
			TutorialStepCompleteCram(Def.MULTIPLAY_TUTORIAL_STATUS.HOWTOPLAY, 0);
			MakeTutorialMessage(Localization.Get("SeasonEvent4_Tut0_0"),
			                    this.gameObject, mBaseDepth + 101, 0f, false, false,
			                    OnTutorialMessageDialogClosed);
			MakeTutorialFilter(this.gameObject, mBaseDepth + 100);
			tutFlag_Ok = false;
			tutFlag_Cancel = false;
			tutorialState = (TUTST_INTRODUCTION | 0x11000);
			goto case (TUTST_INTRODUCTION | 0x11000);
		case (TUTST_INTRODUCTION | 0x11000):
			if (tutFlag_Ok) {
				EraseTutorialFilter();
				TutorialStepCompleteCram(Def.MULTIPLAY_TUTORIAL_STATUS.INTRO, 0);
				mSave.SetTutorialComplete(Event4SaveData.TUTORIAL_FLAG.INTRODUCTION, true);
				mGame.mPlayer.CompleteMultiPlayTutorialFlag(Event4SaveData.TUTORIAL_FLAG.INTRODUCTION);
				mGame.Save();
				return true;
			}
			break;

		// 最初のゲーム説明
		case TUTST_FIRSTGAME:	// さっそくゲームやってみよう
		{
			bool first = false;
			// first is true when the player-level flag shows this tutorial was done in an earlier
			// event; such players get a yes/no question so they can skip, where NEGATIVE raises
			// tutFlag_Cancel. Others get a plain message over a filter.
			if (mGame.mPlayer.IsAlreadyCompleteMultiPlayTutorialFlag(Event4SaveData.TUTORIAL_FLAG.FIRSTGAME))
			{
				first = true;
			}
			if (first)
			{
				mCharlieQuestionDialog = Util.CreateGameObject("CharlieQuestionDialog", this.gameObject).AddComponent<CharlieMessageQuestionDialog>();
				string mes = string.Format(Localization.Get("SeasonEvent4_Tut1_1"));
				mCharlieQuestionDialog.Init(mes, CharlieMessageQuestionDialog.CONFIRM_DIALOG_STYLE.YES_NO, "8", "105");
				mCharlieQuestionDialog.transform.localPosition = new Vector3(0f, 0f, 0f);
				mCharlieQuestionDialog.SetClosedCallback(OnTutorialQuestionDialogClosed);
				mCharlieQuestionDialog.SetBaseDepth(mBaseDepth + 30);
			}
			else
			{
				MakeTutorialMessage(Localization.Get("SeasonEvent4_Tut1_0"),
					this.gameObject, mBaseDepth + 101, 0f, false, false,
					OnTutorialMessageDialogClosed);
				MakeTutorialFilter(this.gameObject, mBaseDepth + 100);
			}
			tutFlag_Ok = false;
			tutFlag_Cancel = false;
			tutorialState = (TUTST_FIRSTGAME | 0x1000);
			goto case (TUTST_FIRSTGAME | 0x1000);
		}

		// ゲームに先に進む
		case (TUTST_FIRSTGAME | 0x1000):
			// OK continues to the all-room button. Cancel records FIRSTGAME as done, reports skip
			// 1 and sets SkipedFirstGameTutorial, which later lets the trophy and create-room
			// tutorials be skipped.
			if (tutFlag_Ok) {
				EraseTutorialFilter();
				TutorialStepCompleteCram(Def.MULTIPLAY_TUTORIAL_STATUS.PLACTICE_GAME_INTRO, 0);
				tutorialState = (TUTST_FIRSTGAME | 0x10000);
				goto case (TUTST_FIRSTGAME | 0x10000);
			}
			else if (tutFlag_Cancel) {
				EraseTutorialFilter();
				TutorialStepCompleteCram(Def.MULTIPLAY_TUTORIAL_STATUS.PLACTICE_GAME_INTRO, 1);
				mSave.SetTutorialComplete(Event4SaveData.TUTORIAL_FLAG.FIRSTGAME, true);
				mGame.mPlayer.CompleteMultiPlayTutorialFlag(Event4SaveData.TUTORIAL_FLAG.FIRSTGAME);
				mSave.SkipedFirstGameTutorial = true;
				mGame.Save();
				return true;
			}
			break;
		case (TUTST_FIRSTGAME | 0x10000):
			// OnAllRoomButtonPushed applies mTutMPLevelInfoDialogMode to the new level dialog, so
			// it opens in JOINROOMONLY mode, and it raises tutFlag_Ok because the arrow targets
			// that button.
			mTutMPLevelInfoDialogMode = MPLevelInfoDialog.TUTORIALMODE.JOINROOMONLY;
			mArrowTarget = mAllRoomButton.gameObject;
			SetTutorialArrow(base.gameObject, mArrowTarget, 
			                 mAllRoomButton.target.depth + 10, new Vector3(0f, 12f, 0f),
			                 true, TutorialArrow.STYLE.FINGER);
			tutFlag_Ok = false;
			tutFlag_Cancel = false;
			tutorialState = (TUTST_FIRSTGAME | 0x11000);
			goto case (TUTST_FIRSTGAME | 0x11000);
		case (TUTST_FIRSTGAME | 0x11000):
			if (tutFlag_Ok) {
				EraseTutorialArrow();
				TutorialStepCompleteCram(Def.MULTIPLAY_TUTORIAL_STATUS.CHOICE_CORCE, 0);
				// A 0.5 s pause before looking for the level dialog.
				tutorialTime = 0.5f;
				tutorialState = (TUTST_FIRSTGAME | 0x14000);
				goto case (TUTST_FIRSTGAME | 0x14000);
			}
			break;
		case (TUTST_FIRSTGAME | 0x14000):
			// ちょっと間をあける
			tutorialTime -= Time.deltaTime;
			if (tutorialTime < 0f) {
				tutorialState = (TUTST_FIRSTGAME | 0x15000);
				goto case (TUTST_FIRSTGAME | 0x15000);
			}
			break;
		case (TUTST_FIRSTGAME | 0x15000):
			// The dialog is found by the name OnAllRoomButtonPushed gives it; this step retries
			// every frame until it exists.
			GameObject go = GameObject.Find("StageInfoDialog");
			if (go != null)
			{
				mTutMPLevelInfoDialog = go.GetComponent<MPLevelInfoDialog>();
				mArrowTarget = mTutMPLevelInfoDialog.mJoinRoomButton.gameObject;
				SetTutorialArrow(mArrowTarget.transform.parent.gameObject, mArrowTarget,
					mTutMPLevelInfoDialog.mJoinRoomButton.target.depth + 1, new Vector3(0f, 20f, 0f),
					true, TutorialArrow.STYLE.FINGER);

				tutFlag_Ok = false;
				tutFlag_Cancel = false;
				tutorialState = (TUTST_FIRSTGAME | 0x16000);
				goto case (TUTST_FIRSTGAME | 0x16000);
			}
			break;
		case (TUTST_FIRSTGAME | 0x16000):
			// tutFlag_Ok comes from OnStageDialogCloseStart when the join button is the arrow
			// target. With auto matching the join-button step is skipped and the state goes
			// straight to the idle 0x19000 step.
			if (this.tutFlag_Ok) {
				EraseTutorialArrow();
				tutFlag_Ok = false;
				tutFlag_Cancel = false;

				TutorialStepCompleteCram(Def.MULTIPLAY_TUTORIAL_STATUS.CHOICE_JOIN, 0);
				if (mMPP.IsEnableAutoRoomConnectAutoMatching() == false) {	// 自動マッチングでなければ参加ボタンの説明へ
					tutorialState = (TUTST_FIRSTGAME | 0x17000);
					goto case (TUTST_FIRSTGAME | 0x17000);
				}
				else {
					tutorialState = (TUTST_FIRSTGAME | 0x19000);
				}
			}
			break;
		case (TUTST_FIRSTGAME | 0x17000):
			// The room-list join button is looked up by name every frame until it exists.
			GameObject go2 = GameObject.Find("MPRL_JoinButton");
			if (go2 != null) {
				mArrowTarget = go2;
				UIImageButton btn = go2.GetComponent<UIImageButton>();
				SetTutorialArrow(mArrowTarget.transform.parent.gameObject, mArrowTarget
					, btn.target.depth + 1, new Vector3(0f, -30f, 0f), false, TutorialArrow.STYLE.FINGER);
				tutFlag_Ok = false;
				tutFlag_Cancel = false;
				tutorialState = (TUTST_FIRSTGAME | 0x18000);
				goto case (TUTST_FIRSTGAME | 0x18000);
			}
			break;
		case (TUTST_FIRSTGAME | 0x18000):
			if (tutFlag_Ok) {
				TutorialStepCompleteCram(Def.MULTIPLAY_TUTORIAL_STATUS.JOIN_ROOM, 0);

				EraseTutorialArrow();
				tutFlag_Ok = false;
				tutFlag_Cancel = false;
				tutorialState = (TUTST_FIRSTGAME | 0x19000);
			}
			break;

		// それからの説明
		case (TUTST_FIRSTGAME | 0x19000):
			break;

		// トロフィーの説明
		case TUTST_TROPHY:	// トロフィーの説明
			tutorialTime = 0f;
			// A full skip happens only when the first game tutorial was skipped and the player
			// already finished TROPHY_IN elsewhere: both flags are set and both steps reported
			// with skip 1.
			if (mSave.SkipedFirstGameTutorial && mGame.mPlayer.IsAlreadyCompleteMultiPlayTutorialFlag(Event4SaveData.TUTORIAL_FLAG.TROPHY_IN)) {		// ゲーム説明をスキップしていたらトロフィーの解説もスキップする。
				int skip = 1;

				mSave.SetTutorialComplete(Event4SaveData.TUTORIAL_FLAG.TROPHY, true);
				mGame.mPlayer.CompleteMultiPlayTutorialFlag(Event4SaveData.TUTORIAL_FLAG.TROPHY);
				TutorialStepCompleteCram(Def.MULTIPLAY_TUTORIAL_STATUS.PRIZE_LIST, skip);

				mSave.SetTutorialComplete(Event4SaveData.TUTORIAL_FLAG.TROPHY_IN, true);
				mGame.mPlayer.CompleteMultiPlayTutorialFlag(Event4SaveData.TUTORIAL_FLAG.TROPHY_IN);
				mGame.Save();

				// Log
				TutorialStepCompleteCram(Def.MULTIPLAY_TUTORIAL_STATUS.RANK, skip);

				return true;
			}
			tutorialState = (TUTST_TROPHY | 0x1000);
			goto case (TUTST_TROPHY | 0x1000);
		case (TUTST_TROPHY | 0x1000):
			// tutorialTime was set to 0 above, so the message appears on the first pass.
			tutorialTime -= Time.deltaTime;
			if (tutorialTime <= 0f) {
				MakeTutorialMessage(Localization.Get("SeasonEvent4_Tut6_0"),
					this.gameObject, mBaseDepth + 101, 0f, false, false,
					OnTutorialMessageDialogClosed);
				tutFlag_Ok = false;
				tutFlag_Cancel = false;
				tutorialState = (TUTST_TROPHY | 0x2000);
				goto case (TUTST_TROPHY | 0x2000);
			}
			break;
		case (TUTST_TROPHY | 0x2000):
			if (tutFlag_Ok) {
				// Points at the trophy button; OnTrophyListPushed accepts that tap during TUT_WAIT
				// and switches on mSubTutMode.
				mArrowTarget = mTrophyListUnderButton.gameObject;
				SetTutorialArrow(this.gameObject, mArrowTarget,
					mBaseDepth + 102, new Vector3(0f, 10f, 0f),
					true, TutorialArrow.STYLE.FINGER);
				tutFlag_Ok = false;
				tutFlag_Cancel = false;
				tutorialState = (TUTST_TROPHY | 0x3000);
				goto case (TUTST_TROPHY | 0x3000);
			}
			break;
		case (TUTST_TROPHY | 0x3000):
			// Waits until the refresh reaches TROPHYLIST, which raises the flags: Ok (data shown)
			// moves into the ranking tutorial in the same call, Cancel (error dialog) ends the
			// tutorial here.
			if (mState.GetStatus() == STATE.TROPHYLIST) {
				if (tutFlag_Ok || tutFlag_Cancel) {
					EraseTutorialArrow();
					mSave.SetTutorialComplete(Event4SaveData.TUTORIAL_FLAG.TROPHY, true);
					mGame.mPlayer.CompleteMultiPlayTutorialFlag(Event4SaveData.TUTORIAL_FLAG.TROPHY);
					mGame.Save();
					TutorialStepCompleteCram(Def.MULTIPLAY_TUTORIAL_STATUS.PRIZE_LIST, 0);

					if (tutFlag_Ok) {
						tutorialState = TUTST_TROPHY_IN;
						goto case TUTST_TROPHY_IN;
					}
					else {
						// 通信エラーだと終わり
						return true;
					}
				}
			}
			break;

		// ランキングの解説
		case TUTST_TROPHY_IN:
			// Waits until the rank dialog is open and its rank up/down popup has closed.
			if (mMPRankDialog != null && mMPRankDialog.IsOpeneAndRankUpDownDialogClosed()) {
				MakeTutorialMessage(Localization.Get("SeasonEvent4_Tut6_1"),
					this.gameObject, mBaseDepth + 101, 0f, false, true,
					OnTutorialMessageDialogClosed);

				tutFlag_Ok = false;
				tutFlag_Cancel = false;
				tutorialState = (TUTST_TROPHY_IN | 0x1000);
				goto case (TUTST_TROPHY_IN | 0x1000);
			}
			break;
		case (TUTST_TROPHY_IN | 0x1000):
			if (tutFlag_Ok) {
				// The rank dialog is put into WaitTabTap mode and the arrow points at its reward
				// tab; the next step polls GetTabIndex() for 1.
				mArrowTarget = mMPRankDialog.RewatdTab.gameObject;
				SetTutorialArrow(mArrowTarget.transform.parent.gameObject, mArrowTarget,
					mMPRankDialog.RewatdTab.target.depth + 5, new Vector3(0f, 20f, 0f),
							 true, TutorialArrow.STYLE.FINGER);
				mMPRankDialog.mTutMode = MPRankDialog.TutMode.WaitTabTap;
				tutFlag_Ok = false;
				tutFlag_Cancel = false;
				tutorialState = (TUTST_TROPHY_IN | 0x2000);
				goto case (TUTST_TROPHY_IN | 0x2000);
			}
			break;
		case (TUTST_TROPHY_IN | 0x2000):
			if (mMPRankDialog.GetTabIndex() == 1) {
				EraseTutorialArrow();
				tutFlag_Ok = false;
				tutFlag_Cancel = false;
				MakeTutorialMessage(Localization.Get("SeasonEvent4_Tut6_2"),
					this.gameObject, mBaseDepth + 101, 0f, false, true,
					OnTutorialMessageDialogClosed);
				tutFlag_Ok = false;
				tutFlag_Cancel = false;
				tutorialState = (TUTST_TROPHY_IN | 0x3000);
				goto case (TUTST_TROPHY_IN | 0x3000);
			}
			break;
		case (TUTST_TROPHY_IN | 0x3000):
			// Completion puts the rank dialog back to TutMode.None, and returning true also ends
			// mSubTutMode in TROPHYLIST.
			if (tutFlag_Ok) {
				mSave.SetTutorialComplete(Event4SaveData.TUTORIAL_FLAG.TROPHY_IN, true);
				mGame.mPlayer.CompleteMultiPlayTutorialFlag(Event4SaveData.TUTORIAL_FLAG.TROPHY_IN);
				mGame.Save();

				TutorialStepCompleteCram(Def.MULTIPLAY_TUTORIAL_STATUS.RANK, 0);

				if (mMPRankDialog != null) {
					mMPRankDialog.mTutMode = MPRankDialog.TutMode.None;
				}

				return true;
			}
			break;

		// オールルーム説明
		case TUTST_ALLROOM:		// オールルーム説明
			// A 0.75 s pause, then the message and, if the button exists, an arrow on the all-room
			// button; tutFlag_Ok ends it.
			tutorialTime = 0.75f;
			tutorialState = (TUTST_ALLROOM | 0x1000);
			goto case (TUTST_ALLROOM | 0x1000);
		case (TUTST_ALLROOM | 0x1000):
			tutorialTime -= Time.deltaTime;
			if (tutorialTime <= 0f) {
				MakeTutorialMessage(Localization.Get("SeasonEvent4_Tut3_0"),
				                    this.gameObject, mBaseDepth + 101, 0f, false, true,
				                    OnTutorialMessageDialogClosed);

				if (mAllRoomButton != null) {
					mArrowTarget = mAllRoomButton.gameObject;
					SetTutorialArrow(this.gameObject, mArrowTarget,
					                 mAllRoomButton.target.depth + 1, new Vector3(0f, 0f, 0f),
					                 true, TutorialArrow.STYLE.ARROW);
				}

				tutFlag_Ok = false;
				tutFlag_Cancel = false;
				tutorialState = (TUTST_ALLROOM | 0x2000);
				goto case (TUTST_ALLROOM | 0x2000);
			}
			break;
		case (TUTST_ALLROOM | 0x2000):
			if (tutFlag_Ok) {
				EraseTutorialFilter();
				EraseTutorialArrow();
				mSave.SetTutorialComplete(Event4SaveData.TUTORIAL_FLAG.ALLROOM, true);
				mGame.mPlayer.CompleteMultiPlayTutorialFlag(Event4SaveData.TUTORIAL_FLAG.ALLROOM);
				mGame.Save();

				TutorialStepCompleteCram(Def.MULTIPLAY_TUTORIAL_STATUS.AUTOMATHCING, 0);

				return true;
			}
			break;

		// ユーザールーム説明
		case TUTST_CREATE_ROOM:		// ユーザールーム説明
			GameObject go3 = GameObject.Find("StageInfoDialog");
			if (go3 != null) {
                // Runs after OnStageDialogOpend, with the level dialog found by name. It is
                // skipped silently with skip 1 when the first game was skipped and the player
                // finished this tutorial earlier; it ends by restoring tutorialBackUpState and
                // returning false, so TUT_WAIT does not go to EVENT_ROOT.
                if (mSave.SkipedFirstGameTutorial && mGame.mPlayer.IsAlreadyCompleteMultiPlayTutorialFlag(Event4SaveData.TUTORIAL_FLAG.CREATE_ROOM))
                {
                    int skip = 1;
                    mSave.SetTutorialComplete(Event4SaveData.TUTORIAL_FLAG.CREATE_ROOM, true);
                    mGame.mPlayer.CompleteMultiPlayTutorialFlag(Event4SaveData.TUTORIAL_FLAG.CREATE_ROOM);
                    mGame.Save();

					// Log
					TutorialStepCompleteCram(Def.MULTIPLAY_TUTORIAL_STATUS.MAKE_ROOM, skip);

                    mState.Change(this.tutorialBackUpState);
                    return false;
                }
                mTutMPLevelInfoDialog = go3.GetComponent<MPLevelInfoDialog>();
                // CREATEROOMONLY restricts the level dialog until the end step resets it to NONE.
                // The skip button is offered only to players who have done this before, and both
                // OK and skip finish the tutorial.
                mTutMPLevelInfoDialog.tutorialMode = MPLevelInfoDialog.TUTORIALMODE.CREATEROOMONLY;

				bool showSkip = false;
				if (mGame.mPlayer.IsAlreadyCompleteMultiPlayTutorialFlag(Event4SaveData.TUTORIAL_FLAG.CREATE_ROOM))
				{
					showSkip = true;
				}

				MakeTutorialMessage(Localization.Get("SeasonEvent4_Tut4_0"), 
					this.gameObject, mBaseDepth + 101, 0f, showSkip, true,
					OnTutorialMessageDialogClosed);

				mArrowTarget = mTutMPLevelInfoDialog.mCreateRoomButton.gameObject;
				SetTutorialArrow(mArrowTarget.transform.parent.gameObject, mArrowTarget,
					mTutMPLevelInfoDialog.mCreateRoomButton.target.depth + 1, new Vector3(0f, 20f, 0f),
					true, TutorialArrow.STYLE.ARROW);

				tutFlag_Ok = false;
				tutFlag_Cancel = false;
				tutorialState = (TUTST_CREATE_ROOM | 0x1000);
				goto case (TUTST_CREATE_ROOM | 0x1000);
			}
			break;
		case (TUTST_CREATE_ROOM | 0x1000):
			if (tutFlag_Ok || tutFlag_Cancel) {
				EraseTutorialArrow();
				tutFlag_Ok = false;
				tutFlag_Cancel = false;

				mTutMPLevelInfoDialog.tutorialMode = MPLevelInfoDialog.TUTORIALMODE.NONE;
				mSave.SetTutorialComplete(Event4SaveData.TUTORIAL_FLAG.CREATE_ROOM, true);
				mGame.mPlayer.CompleteMultiPlayTutorialFlag(Event4SaveData.TUTORIAL_FLAG.CREATE_ROOM);
				mGame.Save();

				TutorialStepCompleteCram(Def.MULTIPLAY_TUTORIAL_STATUS.MAKE_ROOM, 0);
				
				mState.Change(tutorialBackUpState);
			}
			break;

		// 応援ブースター
		case TUTST_BOOSTER:		// 応援ブースター使ってみよう
			// Uses the level dialog found by name: DISP_ONLY while the message shows, BOOSTER_ONLY
			// while pointing at the booster button. OnPushBoosterButton and OnBuyBoosterButton
			// raise tutFlag_Ok when their button is the arrow target.
			GameObject go4 = GameObject.Find("StageInfoDialog");
			if (go4 != null) {
				mTutMPLevelInfoDialog = go4.GetComponent<MPLevelInfoDialog>();
				MakeTutorialMessage(Localization.Get("SeasonEvent4_Tut5_0"),
					this.gameObject, mBaseDepth + 101, 120f, false, false,
					OnTutorialMessageDialogClosed);
				mTutMPLevelInfoDialog.tutorialMode = MPLevelInfoDialog.TUTORIALMODE.DISP_ONLY;

				tutFlag_Ok = false;
				tutFlag_Cancel = false;
				tutorialState = (TUTST_BOOSTER | 0x1000);
				goto case (TUTST_BOOSTER | 0x1000);
			}
			break;
		case (TUTST_BOOSTER | 0x1000):
			if (tutFlag_Ok) {
				UIImageButton puButton = mTutMPLevelInfoDialog.GetTutorialPUButton();
				if (puButton != null) {
					mArrowTarget = puButton.gameObject;
					SetTutorialArrow(mArrowTarget.transform.parent.gameObject, mArrowTarget,
						puButton.target.depth + 1, new Vector3(0f, 20f, 0f),
						true, TutorialArrow.STYLE.FINGER);
					mTutMPLevelInfoDialog.tutorialMode = MPLevelInfoDialog.TUTORIALMODE.BOOSTER_ONLY;

					tutFlag_Ok = false;
					tutFlag_Cancel = false;
					tutorialState = (TUTST_BOOSTER | 0x2000);
					goto case (TUTST_BOOSTER | 0x2000);
				}
			}
			break;
		case (TUTST_BOOSTER | 0x2000):
			if (tutFlag_Ok) {
				GameObject go5 = GameObject.Find("MPBuyBoosterDialog");
				if (go5 != null) {
					EraseTutorialArrow();
					MPBuyBoosterDialog buyDialog = go5.GetComponent<MPBuyBoosterDialog>();
					UIImageButton buyButton = buyDialog.mBuyButton;
					if (buyButton != null) {
						mTutMPBuyBoosterDialog = buyDialog;
						// Lets the buy dialog accept the purchase during this tutorial step.
						mTutMPBuyBoosterDialog.tutorial_step = MPBuyBoosterDialog.TUTORIAL_BOOSTER_BUY_STEP.CAN_BUY;
						mArrowTarget = buyButton.gameObject;
						SetTutorialArrow(mArrowTarget.transform.parent.gameObject, mArrowTarget,
							buyButton.target.depth + 1, new Vector3(0f, -10f, 0f),
							false, TutorialArrow.STYLE.FINGER);

						tutFlag_Ok = false;
						tutFlag_Cancel = false;
						tutorialState = (TUTST_BOOSTER | 0x3000);
						goto case (TUTST_BOOSTER | 0x3000);
					}
				}
			}
			break;
		case (TUTST_BOOSTER | 0x3000):
			if (tutFlag_Ok) {
				MakeTutorialMessage(Localization.Get("SeasonEvent4_Tut5_1"),
					this.gameObject, mBaseDepth + 101, 120f, false, true,
					OnTutorialMessageDialogClosed);
				tutFlag_Ok = false;
				tutFlag_Cancel = false;
				tutorialState = (TUTST_BOOSTER | 0x4000);
				goto case (TUTST_BOOSTER | 0x4000);
			}
			break;
		case (TUTST_BOOSTER | 0x4000):
			if (tutFlag_Ok) {
				EraseTutorialArrow();
				tutFlag_Ok = false;
				tutFlag_Cancel = false;

				mTutMPLevelInfoDialog.tutorialMode = MPLevelInfoDialog.TUTORIALMODE.NONE;
				mSave.SetTutorialComplete(Event4SaveData.TUTORIAL_FLAG.BOOSTER, true);
				mGame.mPlayer.CompleteMultiPlayTutorialFlag(Event4SaveData.TUTORIAL_FLAG.BOOSTER);
				mGame.Save();

				// The reported step depends on whether the level dialog came from the all-room
				// button.
				if (mSelectRule == RULE.ALLROOM) {
					TutorialStepCompleteCram(Def.MULTIPLAY_TUTORIAL_STATUS.BOOSTER_AUTO_MATCH, 0);
				}
				else {
					TutorialStepCompleteCram(Def.MULTIPLAY_TUTORIAL_STATUS.BOOSTER_ROOM_CREATE, 0);
				}

				mState.Change(tutorialBackUpState);
			}
			break;

		// ブースター説明
		case TUTST_BOOSTER_TIME:		// 応援ブースター
			// A 0.75 s pause, then the message and an arrow on the booster banner; tutFlag_Ok ends
			// it.
			tutorialTime = 0.75f;
			tutorialState = (TUTST_BOOSTER_TIME | 0x1000);
			goto case (TUTST_BOOSTER_TIME | 0x1000);
		case (TUTST_BOOSTER_TIME | 0x1000):
			tutorialTime -= Time.deltaTime;
			if (tutorialTime <= 0f) {
				MakeTutorialMessage(Localization.Get("SeasonEvent4_Tut5_2"),
					this.gameObject, mBaseDepth + 101, 0f, false, true,
					OnTutorialMessageDialogClosed);

				if (mAllRoomButton != null) {
					mArrowTarget = mNowBoosterFrame.gameObject;
					SetTutorialArrow(this.gameObject, mArrowTarget,
						mNowBoosterFrame.depth + 1, new Vector3(0f, 0f, 0f),
						true, TutorialArrow.STYLE.ARROW);
				}

				tutFlag_Ok = false;
				tutFlag_Cancel = false;
				tutorialState = (TUTST_BOOSTER_TIME | 0x2000);
				goto case (TUTST_BOOSTER_TIME | 0x2000);
			}
			break;
		case (TUTST_BOOSTER_TIME | 0x2000):
			if (tutFlag_Ok) {
				EraseTutorialFilter();
				EraseTutorialArrow();
				mSave.SetTutorialComplete(Event4SaveData.TUTORIAL_FLAG.BOOSTER_TIME, true);
				mGame.mPlayer.CompleteMultiPlayTutorialFlag(Event4SaveData.TUTORIAL_FLAG.BOOSTER_TIME);
				mGame.Save();

				return true;
			}
			break;


		default:
			break;
		}

		return false;
	}

	/// <summary>
	/// Builds the fixed layout. The top and bottom safe-area cuts are half the long screen side
	/// minus SafeArea yMax and plus SafeArea yMin; a long side of 1136 with yMax 540 gives a top
	/// cut of 28. Tiled strips grow by these cuts and the bottom button row moves up by the bottom
	/// cut. mTrophyListUnderButton is set before CreateRankBadge, which parents the badge to it.
	/// </summary>
	public override void BuildDialog()
	{
		base.BuildDialog();

		float iPhoneXYCutTop = Def.LONG_SIDE_SCREEN_SIZE * 0.5f - SDGraphics.SafeArea.Rect.yMax;
		float iPhoneXYCutBottom = Def.LONG_SIDE_SCREEN_SIZE * 0.5f + SDGraphics.SafeArea.Rect.yMin;

		// UI
		// base
		mBackGround = Util.CreateSprite("BackGround", gameObject, eventAtlas);
		Util.SetSpriteInfo(mBackGround, "102", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		mBackGround.type = UIBasicSprite.Type.Sliced;
		mBackGround.fillDirection = UIBasicSprite.FillDirection.Vertical;
		mBackGround.SetDimensions((int)mLogScreen.x, (int)mLogScreen.y);

		UISprite tmp;
		tmp = Util.CreateSprite("bg0", gameObject, eventAtlas);
		Util.SetSpriteInfo(tmp, "100", mBaseDepth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Top);
		tmp.type = UIBasicSprite.Type.Tiled;
		// The top strip is 143 units plus the top cut so it covers the inset area.
		tmp.SetDimensions((int)mLogScreen.x, 143 + (int)iPhoneXYCutTop);
		tmp.transform.localPosition = new Vector3(0f, mBackGround.height / 2 + 17, 0f);

		tmp = Util.CreateSprite("Title", gameObject, eventAtlas);
		Util.SetSpriteInfo(tmp, "112", mBaseDepth + 2, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		tmp.transform.localPosition = new Vector3(0f, (mBackGround.height / 2) - 143 + 50 - iPhoneXYCutTop, 0f);

		tmp = Util.CreateSprite("bg1", gameObject, eventAtlas);
		Util.SetSpriteInfo(tmp, "100", mBaseDepth + 2, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Bottom);
		tmp.type = UIBasicSprite.Type.Tiled;
		tmp.SetDimensions((int)mLogScreen.x, 143 + (int)iPhoneXYCutBottom);
		tmp.transform.localPosition = new Vector3(0f, -(mBackGround.height / 2) - 60, 0f);

		tmp = Util.CreateSprite("cloud1", this.gameObject, eventAtlas);
		Util.SetSpriteInfo(tmp, "229", this.mBaseDepth + 1, new Vector3(-230, 57f, 0f), Vector3.one * 2f, false, UIWidget.Pivot.Center);
		// Each cloud runs its own MoveCloud coroutine, which stops once the sprite is gone.
		StartCoroutine(MoveCloud(tmp));
		tmp = Util.CreateSprite("cloud2", this.gameObject, eventAtlas);
		Util.SetSpriteInfo(tmp, "230", this.mBaseDepth + 1, new Vector3(121f, -345f, 0f), Vector3.one * 2f, false, UIWidget.Pivot.Center);
		StartCoroutine(MoveCloud(tmp));

		// 閉じるボタン
		float ofsx = 0f;
		if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
		{
			ofsx = -15f;
		}

		// close
		UIImageButton close_btn = Util.CreateJellyImageButton("ButtonCancel", gameObject, eventAtlas);
		Util.SetImageButtonInfo(close_btn, "10", "10", "10", mBaseDepth + 3, Vector3.zero, Vector3.one);
		Util.AddImageButtonMessage(close_btn, this.gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
		// The bottom row sits at −height/2 + 61 + the bottom cut; Aspect2_1 screens shift the
		// close button 15 units left.
		close_btn.gameObject.transform.localPosition = new Vector3(230f + ofsx, (-mBackGround.height / 2) + 51 + 10 + iPhoneXYCutBottom, 0f);

		// 使い方ボタン
		UIImageButton help_btn = Util.CreateJellyImageButton("HowToButton", this.gameObject, eventAtlas);
		Util.SetImageButtonInfo(help_btn, "44", "44", "44", mBaseDepth + 3, Vector3.zero, Vector3.one);
		Util.AddImageButtonMessage(help_btn, this.gameObject, "OnHowToButtonPushed", UIButtonMessage.Trigger.OnClick);
		help_btn.gameObject.transform.localPosition = new Vector3(50f, (-mBackGround.height / 2) + 51 + 10 + iPhoneXYCutBottom, 0f);

		// ▼あたり判定修正
		BoxCollider box = help_btn.GetComponent<BoxCollider>();
		// Trims the help button's hit box by 30 units in height.
		box.size = new Vector3(box.size.x, box.size.y - 30, box.size.z);

		// トロフィー一覧ボタン
		UIImageButton trophylist_btn = Util.CreateJellyImageButton("HowToButton", this.gameObject, eventAtlas);
		Util.SetImageButtonInfo(trophylist_btn, "172", "172", "172", mBaseDepth + 3, Vector3.zero, Vector3.one);
		Util.AddImageButtonMessage(trophylist_btn, this.gameObject, "OnTrophyListPushed", UIButtonMessage.Trigger.OnClick);
		trophylist_btn.gameObject.transform.localPosition = new Vector3(-170f, (-mBackGround.height / 2) + 51 + 10 + iPhoneXYCutBottom, 0f);
		mTrophyListUnderButton = trophylist_btn;	// リンク

		// ヒントボタン
		UIImageButton help_btn2 = Util.CreateJellyImageButton("helpbutton", this.gameObject, eventAtlas);
		Util.SetImageButtonInfo(help_btn2, "149", "149", "149", mBaseDepth + 3, Vector3.zero, Vector3.one);
		Util.AddImageButtonMessage(help_btn2, this.gameObject, "OnInfoButtonPushed", UIButtonMessage.Trigger.OnClick);
		help_btn2.gameObject.transform.localPosition = new Vector3(245f, STORE_BUTTUON_Y - iPhoneXYCutTop, 0f);


		// 	オールルームボタン
		if (mMPP.IsEnableAutoRoomConnect())	// オートマッチング使えたとき
		{
			// Any existing all-room button is destroyed so a rebuild never leaves two.
			if (mAllRoomButton != null) {
				SDGraphics.SafeDestroy(mAllRoomButton.gameObject);
			}

			UIImageButton allroom_btn = Util.CreateJellyImageButton("AllRoomButtun", this.gameObject, eventAtlas);
			Util.SetImageButtonInfo(allroom_btn, "148", "148", "148", mBaseDepth + 3, new Vector3(0, STORE_BUTTUON_Y - iPhoneXYCutTop, 0f), Vector3.one);

			Util.AddImageButtonMessage(allroom_btn, this.gameObject, "OnAllRoomButtonPushed", UIButtonMessage.Trigger.OnClick);
			mAllRoomButton = allroom_btn;
		}

		// ランキングによって左側にトロフィー作る
		CreateRankBadge();

		// The sale button is lowered by the top cut, like the other buttons placed at
		// STORE_BUTTUON_Y.
		CreateSpecialSaleButton(-iPhoneXYCutTop);

		// マイデータ
		CreateMyInfo(this.gameObject, mBaseDepth + 10, new Vector3(0f, mBackGround.height / 2 - 290 - iPhoneXYCutTop, 0f));

		// ブースター使用中
		if (mSave.ReminingTimeBooster > 0)
		{
			CreateNowBooster();
		}

	}
	
	// マイデータ枠
	private void CreateMyInfo(GameObject _parent, int _depth, Vector3 _pos)
	{
		// Missing save data or event profile is only logged; building carries on.
		if (mSave == null) JALTAROLog.E("this.mSave = null!!");
		if (GameMain.EventInfo == null)
		{
			JALTAROLog.E("GameMain.EventInfo = null!!");
		}
		else {
			if (GameMain.EventInfo.mpp == null) JALTAROLog.E("GameMain.EventInfo.mpp = null!!");
		}

		//枠（角丸四角形)
		mMyInfoFrame = Util.CreateSprite("MyInfoFrame", _parent, eventAtlas);
		Util.SetSpriteInfo(mMyInfoFrame, "114", _depth, _pos, Vector3.one, false, UIWidget.Pivot.Center);
		mMyInfoFrame.type = UIBasicSprite.Type.Advanced;
		mMyInfoFrame.fillDirection = UIBasicSprite.FillDirection.Radial360;
		// The frame is 600 × 234 at _pos; the character plate sits on its left edge and the name
		// and points to its right.
		mMyInfoFrame.SetDimensions(600, 234);

		// ワールドステッカー
		UISprite sprCharBase = Util.CreateSprite("CharBase", mMyInfoFrame.gameObject, eventAtlas);
		Util.SetSpriteInfo(sprCharBase, "116", _depth + 1, new Vector3(-mMyInfoFrame.width / 2 + 30, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Left);
		mMyInfoWSFrame = sprCharBase;
		mWoodStock = MPUISSWoodStock.Make(mMyInfoWSFrame.gameObject, "WoodStock", mGame.mPlayer.MPWoodStockIndex, new Vector3(mMyInfoWSFrame.width / 2, 0f, 0f), mMyInfoWSFrame.depth + 1, Vector3.one);
		mWoodStock.SetAnime_IdleA();
		UIImageButton btn = Util.CreateJellyImageButton("WoodStockButton", mMyInfoFrame.gameObject, eventAtlas);
		Util.SetImageButtonInfo(btn, "103", "103", "103", _depth + 3, Vector3.zero, Vector3.one);
		Util.AddImageButtonMessage(btn, this.gameObject, "OnWoodStockPushed", UIButtonMessage.Trigger.OnClick);
		btn.gameObject.transform.localPosition = sprCharBase.transform.localPosition + new Vector3(sprCharBase.width / 2, -sprCharBase.height / 2 + 20, 0f);
		btn = Util.CreateJellyImageButton("WoodStockButtonWide", mMyInfoWSFrame.gameObject, eventAtlas);
		Util.SetImageButtonInfo(btn, "116", "116", "116", _depth + 2, Vector3.zero, Vector3.one);
		// Invisible (alpha 0) wide buttons make the whole character plate and name plate tappable
		// with the same handlers as the small buttons.
		btn.target.color = new Color(0f, 0f, 0f, 0f);
		Util.AddImageButtonMessage(btn, this.gameObject, "OnWoodStockPushed", UIButtonMessage.Trigger.OnClick);
		btn.gameObject.transform.localPosition = new Vector3(mMyInfoWSFrame.width / 2, 0f, 0f);

		float posX = -120;
		float posY = 55;
		// ニックネーム
		UISprite sprNN = Util.CreateSprite("NickNameBase", mMyInfoFrame.gameObject, eventAtlas);
		Util.SetSpriteInfo(sprNN, "115", _depth + 1, new Vector3(posX + 15, posY, 0f), Vector3.one, false, UIWidget.Pivot.Left);
		UILabel lab = Util.CreateLabel("NickName", sprNN.gameObject, font);
		Util.SetLabelInfo(lab, mGame.mPlayer.MPNickName, _depth + 2, new Vector3(10, 0f, 0f), 24, 0, 0, UIWidget.Pivot.Left);
		Util.SetLabelColor(lab, Color.white);
		mMyNickNameLabel = lab;
		btn = Util.CreateJellyImageButton("NickNameKeyboard", mMyInfoFrame.gameObject, eventAtlas);
		Util.SetImageButtonInfo(btn, "111", "111", "111", _depth + 4, Vector3.zero, Vector3.one);
		Util.AddImageButtonMessage(btn, this.gameObject, "OnNickNamePushed", UIButtonMessage.Trigger.OnClick);
		btn.gameObject.transform.localPosition = new Vector3(posX + sprNN.width + 10, posY + 5, 0f);
		btn = Util.CreateJellyImageButton("NickNameKeyboardWide", sprNN.gameObject, eventAtlas);
		Util.SetImageButtonInfo(btn, "115", "115", "115", _depth + 3, Vector3.zero, Vector3.one);
		btn.target.color = new Color(0f, 0f, 0f, 0f);
		Util.AddImageButtonMessage(btn, this.gameObject, "OnNickNamePushed", UIButtonMessage.Trigger.OnClick);
		btn.gameObject.transform.localPosition = new Vector3(sprNN.width / 2, 0f, 0f);

		// WPOINT
		posY += -60;
		UISprite sprWPT = Util.CreateSprite("WinPointBase", mMyInfoFrame.gameObject, eventAtlas);
		Util.SetSpriteInfo(sprWPT, "131", _depth + 1, new Vector3(posX, posY, 0f), Vector3.one, false, UIWidget.Pivot.Left);
		MPWPTNumberImageString iss = Util.CreateGameObject("nowPoint", sprWPT.gameObject).AddComponent<MPWPTNumberImageString>();
		float lordscale = 0.85f;
		float lordx = 40;
		// Above 99999, for example 123456, the number is drawn at 0.7 instead of 0.85 and the pt
		// mark offset drops from 40 to 30.
		if (mSave.WPoint > 99999)
		{
			// マイポイントの桁数が6桁になると文字の横サイズが溢れるのでスケールして合わせる
			lordscale = 0.7f;
			// ポイントの文字位置もスケールにあわせて修正
			lordx = 30;
		}
		iss.Init(eventAtlas, 6, mSave.WPoint, _depth + 2,
			lordscale, UIWidget.Pivot.Left, true);
		iss.transform.localPosition = new Vector3(65f, 0f, 0f);
		mMyWPointIS = iss;
		UISprite sprPTl = Util.CreateSprite("pt", mMyWPointIS.gameObject, eventAtlas);
		// The pt mark is placed after the digits using the number string's measured width.
		Util.SetSpriteInfo(sprPTl, "93", _depth + 1, new Vector3(lordx + mMyWPointIS.GetWidth(), -5, 0), new Vector3(0.7f, 0.7f, 1f), false, UIWidget.Pivot.Left);

		// 連勝
		GameObject go = Util.CreateGameObject("stvObj", mMyInfoFrame.gameObject);
		go.transform.localPosition = new Vector3(255, 13, 0);
		UISprite sprHead = Util.CreateSprite("WinPointBase", go, eventAtlas);
		Util.SetSpriteInfo(sprHead, "179", _depth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		sprHead.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
		// 連勝数を表示するパネルを拡大縮小
		TweenUtil.ScaleTo(go, new Vector3(1.05f, 1.05f, 1f), iTween.EaseType.easeInOutSine, iTween.LoopType.pingPong, 0.5f);

		lab = Util.CreateLabel("StrVict", sprHead.gameObject, font);
		Util.SetLabelInfo(lab, GetStarightVictoriesText(mSave.StVectoriesNum), _depth + 2, new Vector3(-sprHead.width / 2 + 60, 0f, 0f), 24, 0, 0, UIWidget.Pivot.Right);
		Util.SetLabelColor(lab, Color.white);
		mMyStVictoriesLabel = lab;

		// 連勝してない場合は見せない
		if (mSave.StVectoriesNum <= 1 || mMPP.IsEnableStrateVictory() == false) {
			NGUITools.SetActive(sprHead.gameObject, false);
			NGUITools.SetActive(mMyStVictoriesLabel.gameObject, false);
		}

		// 位置情報利用設定ボタン
		if (mMPP.isGPS == 2) {
			// The location toggle exists only when isGPS is 2; UpdateLocationButton picks its on
			// or off sprite.
			btn = Util.CreateJellyImageButton("LocationButton", mMyInfoFrame.gameObject, eventAtlas);
			Util.SetImageButtonInfo(btn, "180", "180", "180", _depth + 10, Vector3.zero, Vector3.one);
			Util.AddImageButtonMessage(btn, this.gameObject, "OnLocationPushed", UIButtonMessage.Trigger.OnClick);
			btn.gameObject.transform.localPosition = new Vector3(mMyInfoFrame.width / 2 - 113, -mMyInfoFrame.height / 2, 0);
			mLocationButton = btn;
			UpdateLocationButton();
		}

	}

	/// <summary>
	/// Recreates the character sprite after a new MPWoodStockIndex is saved; it needs
	/// mMyInfoWSFrame from CreateMyInfo.
	/// </summary>
	private void UpdateWoodStock()
	{
		if (mWoodStock != null)
		{
			SDGraphics.SafeDestroy(mWoodStock.gameObject);
			mWoodStock = null;
		}

		mWoodStock = MPUISSWoodStock.Make(mMyInfoWSFrame.gameObject, "WoodStock", mGame.mPlayer.MPWoodStockIndex, new Vector3(mMyInfoWSFrame.width / 2, 0f, 0f), mMyInfoWSFrame.depth + 1, Vector3.one);
		mWoodStock.SetAnime_IdleA();
	}

	/// <summary>
	/// All four button states and the target sprite get one name, one sprite for location on and
	/// another for off; nothing happens when the button was not created.
	/// </summary>
	private void UpdateLocationButton()
	{
		if (mLocationButton != null)
		{
			string sprName;
			if (mGame.mPlayer.MPUseLocation)
			{
				sprName = "181";
			}
			else
			{
				sprName = "180";
			}
			mLocationButton.disabledSprite = sprName;
			mLocationButton.hoverSprite = sprName;
			mLocationButton.normalSprite = sprName;
			mLocationButton.pressedSprite = sprName;
			mLocationButton.target.spriteName = sprName;
		}
	}

	/// <summary>
	/// Replaces the badge on the trophy button with the big image for the player's rank in this
	/// event's RankingID; called from BuildDialog and on entering TROPHYLIST.
	/// </summary>
	private void CreateRankBadge()
	{
		if (mRankBadge != null)
		{
			SDGraphics.SafeDestroy(mRankBadge.gameObject);
			mRankBadge = null;
		}

		mRankBadge = Util.CreateSprite("RankIcon", mTrophyListUnderButton.target.gameObject, eventAtlas);

		// ランキングで得られる称号画像のIDを取得
		string badgeImageName = GetRankBadgeBigImageName(mGame.mPlayer.GetMPRank(mEventInfo.eventBaseInfo.RankingID));

		Util.SetSpriteInfo(mRankBadge, badgeImageName,
			mBaseDepth + 3, Vector3.zero, new Vector3(0.5f * BadgeModScale, 0.5f * BadgeModScale, 1f),
			false, UIWidget.Pivot.Center);
		mRankBadge.transform.localPosition = new Vector3(-80f, 0f, 0f);
		
	}
	/// <summary>
	/// Returns the profile's NGM_MT entry for _cnum, clamped to the last entry: with 4 entries, 7
	/// reads index 3.
	/// </summary>
	public static float GetNextGameBonus(int _cnum)
	{
		MPProfile mpp = GameMain.GetMPProfile();
		int cnum = _cnum;
		if (cnum >= mpp.NGM_MT.Count) cnum = mpp.NGM_MT.Count - 1;
		return mpp.NGM_MT[cnum];
	}

	/// <summary>
	/// Same clamping over STV_MT: with 4 entries, a streak of 9 reads index 3.
	/// </summary>
	public static float GetStraightVictoriesBonus(int _vnum)
	{
		MPProfile mpp = GameMain.GetMPProfile();
		int vnum = _vnum;
		if (vnum >= mpp.STV_MT.Count) vnum = mpp.STV_MT.Count - 1;
		return mpp.STV_MT[vnum];
	}

	// rank => NAME IMAGE NO
	public static string GetRankBadgeBigImageName(Def.MULTIPLAY_PLAYER_RANK rank)
	{
		// Image names count down from the highest rank: base + count − 1 − rank value. With six
		// enum names, value 0 gives 191 + 5 = "196" and value 5 gives "191".
		int rankmax = System.Enum.GetNames(typeof(Def.MULTIPLAY_PLAYER_RANK)).Length;
		int base_no = 191;

		// rank is high order
		// connect spreadsheet ID
		base_no += rankmax - 1 - (int)rank;

		return base_no.ToString();
	}
	/// <summary>
	/// Same formula as the big badge, starting from base 197.
	/// </summary>
	public static string GetRankBadgeSmallImageName(Def.MULTIPLAY_PLAYER_RANK rank)
	{
		int rankmax = System.Enum.GetNames(typeof(Def.MULTIPLAY_PLAYER_RANK)).Length;
		int base_no = 197;

		// rank is high order
		// connect spreadsheet ID
		base_no += rankmax - 1 - (int)rank;

		return base_no.ToString();
	}
	/// <summary>
	/// Same formula as the big badge, starting from base 76.
	/// </summary>
	public static string GetRankBadgeImageNameInMapEfect(Def.MULTIPLAY_PLAYER_RANK rank)
	{
		int rankmax = System.Enum.GetNames(typeof(Def.MULTIPLAY_PLAYER_RANK)).Length;
		int base_no = 76;

		// rank is high order
		// connect spreadsheet ID
		base_no += rankmax - 1 - (int)rank;

		return base_no.ToString();
	}
	

	// ブースター使用中表示を作成
	private void CreateNowBooster()
	{
		// Default placement at (115, 218) with depth mBaseDepth + 15.
		CreateNowBooster(this.gameObject, mBaseDepth + 15, new Vector3(115f, 218, 0f));
	}

	/// <summary>
	/// Any previous banner is destroyed first, so repeated calls leave one. The icon is chosen by
	/// mSave.UseBoosterKind and stays empty for other kinds; the label is set once here and Update
	/// keeps it current through UpdateNowBoosterRemining.
	/// </summary>
	private void CreateNowBooster(GameObject _parent, int _depth, Vector3 _pos)
	{
		// 破棄
		DestroyNowBooster();

		// ブースター使用中表示を作成
		mNowBoosterFrame = Util.CreateSprite("NowBoosterFrame", _parent, eventAtlas);
		Util.SetSpriteInfo(mNowBoosterFrame, "127", _depth, _pos, Vector3.one, false, UIWidget.Pivot.Center);

		// ブースター使用中表示に使うアイコン名を取得
		string booster_icon_name = "";
		switch (mSave.UseBoosterKind)
		{
			case Def.BOOSTER_KIND.MP_POINTUP2: booster_icon_name = "62"; break;
			case Def.BOOSTER_KIND.MP_POINTUP3: booster_icon_name = "64"; break;
			case Def.BOOSTER_KIND.MP_POINTUP5: booster_icon_name = "66"; break;
		}

		// ブースター使用中表示アイコンを作成
		GameObject go = Util.CreateGameObject("iconpt", mNowBoosterFrame.gameObject);
		go.transform.localPosition = new Vector3(-mNowBoosterFrame.width / 2 + 313, 0f, 0f);
		go.transform.localScale = new Vector3(0.65f, 0.65f, 1f);
		UISprite sprIcon = Util.CreateSprite("UseBoosterIcon", go, eventAtlas);
		Util.SetSpriteInfo(sprIcon, booster_icon_name, _depth + 2, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		// 拡大縮小で遊びを作る
		TweenUtil.ScaleTo(go, new Vector3(0.67f, 0.67f, 0f), iTween.EaseType.easeInOutSine, iTween.LoopType.pingPong, 0.5f);

		// ブースター使用中表示の残り時間テキストを作成
		UILabel label = Util.CreateLabel("Remining", mNowBoosterFrame.gameObject, font);
		Util.SetLabelInfo(label, string.Format(Localization.Get("Booster_PUTime_UseTime"), StringUtils.TransTimeDoubleToMMSS(mGame.mPlayer.TrialEvent2SaveData.ReminingTimeBooster)), _depth + 4, new Vector3(-35f, 0f, 0f), 24, 0, 0, UIWidget.Pivot.Left);
		SetDialogLabelEffect(label);
		label.color = Color.white;
		mBoosterReminingLabel = label;
	}

	// ブースター使用中表示の残り時間を更新
	private void UpdateNowBoosterRemining()
	{
		// 1000分の1秒以下は切り捨てて秒単位にして文字列に変換
		string rTime = StringUtils.TransTimeDoubleToMMSS(mSave.ReminingTimeBooster + 1);

		// 前回と文字列が異なっていたらブースター使用中表示を更新
		if (oldRTime != rTime)
		{
			// The label is rewritten from the localized format with the time plus one second: 59.4
			// s left becomes 60.4 and shows as 60 seconds, not 59.
			mBoosterReminingLabel.text = string.Format(Localization.Get("Booster_PUTime_UseTime"), rTime);
		}
	}

	// ブースター使用中表示の破棄
	private void DestroyNowBooster()
	{
		// Clears both references so Update's null check creates the banner again when booster time
		// returns.
		if (mNowBoosterFrame != null)
		{
			SDGraphics.SafeDestroy(mNowBoosterFrame.gameObject);
			mNowBoosterFrame = null;
			mBoosterReminingLabel = null;
		}
	}

	private const float RULE_OFFSET_Y = -480.0f;
	/// <summary>
	/// LEVEL_OFFSET_Y places the level panel in MAP_READY and MAP_ENTER.
	/// </summary>
	private const float LEVEL_OFFSET_Y = 150.0f;


	// メニュー作成
	private void NEWCreateLevels(GameObject _parent, int _depth, Vector3 _pos, bool _anime, bool _birthleft, float _delay) {

		// The panel starts 800 units right of its target and tweens back by 800 over 0.5 s with
		// easeOutBack after _delay.
		float fabpos = 800;		// NEWTOPの影響で左右はみ出そうなので押しておく

		if (mStageSelect != null) {
			SDGraphics.SafeDestroy(mStageSelect.gameObject);
		}

		mStageSelect = Util.CreateGameObject("StageSelect", _parent).AddComponent<WoodStockRaceStageSelect>();
		mStageSelect.Init(this, mDialogInfo, eventAtlas, font, this.gameObject, _depth, _pos, _anime, _birthleft, _delay);
		mStageSelect.gameObject.transform.localPosition = mStageSelect.gameObject.transform.localPosition + new Vector3(fabpos, 0f, 0f);
		TweenUtil.MoveBy(mStageSelect.gameObject, new Vector3(-fabpos, 0, 0f), iTween.EaseType.easeOutBack, iTween.LoopType.none, 0.5f, _delay);
	}

	/*
	 * OpenInit
	 */
	public override void OnOpenFinished()
	{
		// まとめたから使ってない
	}

	/*
	 * SetClosedCallback
	 */
	public void SetCloseDialogCallback(OnDialogClosed callback)
	{
		// Stored and invoked from OnCloseFinished.
		mCallback = callback;
	}


	/*
		 * OnCloseFinished
		 */
	public override void OnCloseFinished()
	{
		// The owner's callback runs before this object is destroyed, so it can still read this
		// dialog.
		if (mCallback != null)
		{
			mCallback();
		}
		UnityEngine.Object.Destroy(gameObject);
	}

	/*
	 * close
	 */
	public override void Close()
	{
		base.Close();

		// スライド中にCloseするとおかしな位置のままダイアログが閉じるのを防ぐために何が何でもclose直前に座標補正をかける
		mJelly.SetMoveFinished(true);
	}

	/*
	 * OnBackKeyPress
	 */
	public override void OnBackKeyPress()
	{
		// The back key acts like the close button, so it works only in MAIN and outside the
		// cooldown.
		OnCancelPushed(null);
	}


	// ボタン判定

	// 戻る
	public void OnCancelPushed(GameObject go)
	{
		// ダイアログ表示中はタッチを抑制
		if (GetBusy() || !CheckPushButtonEnable())
		{
			return;
		}
		// Only MAIN may close; MAP_LEAVE plays the slide-out and then calls Close().
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		SetPushButtonDisableTime();
		PlaySE(Res.SOUND_INDEX.SE_NEGATIVE);
		mState.Reset(STATE.MAP_LEAVE);
	}

	// opepage
	public void OnInfoButtonPushed(GameObject go)
	{
		// ダイアログ表示中はタッチを抑制
		if (GetBusy())
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		// ヒントページを開く
		string url = Constants.MP_HINT_URL;
		// Opens the hint page in the external browser; this handler does not start the 250 ms
		// cooldown.
		Application.OpenURL(url);
	}

	// howto
	public void OnHowToButtonPushed(GameObject go)
	{
		// Goes through OnWVButtonPushed so the help button gets the MAIN and cooldown checks.
		string url = mDialogInfo.URL;
		OnWVButtonPushed(go, url);
	}

	/// <summary>
	/// Opens the help web view on the parent anchor at depth +20 and waits in HOWTO_READY. An empty
	/// URL shows a network-error dialog instead and parks in HOWTO_ERROR until
	/// OnWVErrorDialogClosed returns to EVENT_ROOT.
	/// </summary>
	private void DispHowTo(string _url)
	{
		GameObject anchor = this.gameObject.transform.parent.gameObject;

		bool isInit = true;

		if (string.IsNullOrEmpty(_url))
		{
			isInit = false;
		}

		// HowToダイアログ
		if (isInit)
		{
			mWVDialog = Util.CreateGameObject("HowToDialog", anchor).AddComponent<WebViewDialog>();
			mWVDialog.Title = Localization.Get("SeasonEvent_HowTo_Title");
			mWVDialog.SetBaseDepth(mBaseDepth + 20);
			mWVDialog.SetClosedCallback(OnWVDialogClosed);
			mWVDialog.SetPageMovedCallback(OnWVPageMoved);
			mWVDialog.SetWebViewType(WebViewDialog.WEBVIEW_TYPE.FULL, 1.0f);

			mWebViewURL = _url;

			mState.Reset(STATE.HOWTO_READY);
		}
		else
		{
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", anchor).AddComponent<ConfirmDialog>();
			string mes = string.Format(Localization.Get("Network_Error_Desc"));
			mConfirmDialog.Init(Localization.Get("Network_Error_Title"), mes, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
			mConfirmDialog.transform.localPosition = new Vector3(0f, -150f, 0f);
			mConfirmDialog.SetClosedCallback(OnWVErrorDialogClosed);
			mConfirmDialog.SetBaseDepth(mBaseDepth + 60);

			mState.Reset(STATE.HOWTO_ERROR);
		}
	}

	// WebView
	public void OnWVButtonPushed(GameObject go, string _url)
	{
		// ダイアログ表示中はタッチを抑制
		if (GetBusy() || !CheckPushButtonEnable())
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		SetPushButtonDisableTime();
		DispHowTo(_url);
	}

	/// <summary>
	/// ヘルプダイアログを開いた際に発行するコールバック
	/// </summary>
	private void OnWebView()
	{
		// Out-of-domain links open externally. "?" and the support parameter string are appended
		// only when GetSupportParams filled sup_params; with none the URL loads unchanged.
		mWVDialog.SetExternalSpawnMode(WebViewDialog.EXTERNAL_SPAWN_MODE.SPAWN_AT_OUT_OF_DOMAIN);
		StringBuilder sb = new StringBuilder();
		sb.Append(mWebViewURL);

		Dictionary<string, object> sup_params = new Dictionary<string, object>();
		string supportParamsString = Network.GetSupportParams(sup_params);
		if(sup_params.Count > 0){
			sb.Append("?");
			sb.Append(supportParamsString);
		}

		JALTAROLog.I("WEBVIEW URL = " + sb.ToString());
		mWVDialog.LoadURL(sb.ToString());
	}

	/// <summary>
	/// Closing the page returns to EVENT_ROOT, so the prerequisites run again; the forced help flag
	/// is already saved, so the page does not reopen.
	/// </summary>
	private void OnWVDialogClosed()
	{
		if (mConfirmDialog != null) mConfirmDialog.Close();
		UnityEngine.Object.Destroy(mWVDialog.gameObject);
		mWVDialog = null;

		mState.Reset(STATE.EVENT_ROOT);
	}


	/// <summary>
	/// Each page move either shows the web view and closes any error dialog, or hides it and shows
	/// a retry/close error dialog.
	/// </summary>
	private void OnWVPageMoved(bool first, bool error)
	{
		JALTAROLog.I("OnHowToDialogPageMoved: " + first + "  " + error);
		if (error == false)
		{
			if (mConfirmDialog != null) mConfirmDialog.Close();
			mWVDialog.ShowWebview(true);
		}
		else
		{
			mWVDialog.ShowWebview(false);

			GameObject anchor = this.gameObject.transform.parent.gameObject;
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", anchor).AddComponent<ConfirmDialog>();
			string mes = string.Format(Localization.Get("Network_Error_Desc"));
			mConfirmDialog.Init(Localization.Get("Network_Error_Title"), mes, ConfirmDialog.CONFIRM_DIALOG_STYLE.RETRY_CLOSE);
			mConfirmDialog.SetClosedCallback(OnWVViewErrorDialogClosed);
			mConfirmDialog.SetBaseDepth(mBaseDepth + 60);
		}
	}

	/// <summary>
	/// Handles the empty-URL error; POSITIVE also closes a web view if one exists.
	/// </summary>
	private void OnWVErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (item == ConfirmDialog.SELECT_ITEM.POSITIVE)
		{
			if (mWVDialog != null) mWVDialog.Close();
		}
		mConfirmDialog = null;

		mState.Reset(STATE.EVENT_ROOT);
	}

	/// <summary>
	/// Retry reloads the page, close closes the web view, whose closed callback then moves the
	/// state.
	/// </summary>
	private void OnWVViewErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (mWVDialog != null)
		{
			if (item == ConfirmDialog.SELECT_ITEM.POSITIVE)
			{
				mWVDialog.Reload();
			}
			else if (item == ConfirmDialog.SELECT_ITEM.NEGATIVE)
			{
				mWVDialog.Close();
			}
		}
		mConfirmDialog = null;
	}

	// ウッドスト
	public void OnWoodStockPushed(GameObject go)
	{
		// ダイアログ表示中はタッチを抑制
		if (GetBusy() || !CheckPushButtonEnable())
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		// Ignored while the tapped button is still tweening, so a double tap cannot reopen the
		// dialog.
		iTween tween = go.GetComponent<iTween>();
		if (tween != null && tween.isRunning)
		{
			return;
		}

		SetPushButtonDisableTime();
		PlaySE(Res.SOUND_INDEX.SE_POSITIVE);
		mState.Reset(STATE.WOODSTOCK_SELECT, true);
	}

	//　なまえ
	public void OnNickNamePushed(GameObject go)
	{
		// ダイアログ表示中はタッチを抑制
		if (GetBusy() || !CheckPushButtonEnable())
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		iTween tween = go.GetComponent<iTween>();
		if (tween != null && tween.isRunning)
		{
			return;
		}

		SetPushButtonDisableTime();
		PlaySE(Res.SOUND_INDEX.SE_POSITIVE);
		// Clearing the flag makes a closed nickname dialog return to EVENT_ROOT instead of leaving
		// the screen.
		mDialogCloseAndExit = false;
		mState.Reset(STATE.NICKNAME, true);
	}

	//　GPS使用設定
	public void OnLocationPushed(GameObject go)
	{
		// ダイアログ表示中はタッチを抑制
		if (GetBusy() || !CheckPushButtonEnable())
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		iTween tween = go.GetComponent<iTween>();
		if (tween != null && tween.isRunning)
		{
			return;
		}

		SetPushButtonDisableTime();
		PlaySE(Res.SOUND_INDEX.SE_POSITIVE);
		mState.Reset(STATE.GPS_CONFIRM, true);
	}

	//　トロフィー　チュートリアル中はMAIN以外でも受け付ける
	public void OnTrophyListPushed(GameObject go)
	{
		// During TUT_WAIT the trophy button is accepted only when it is the arrow target; that tap
		// then turns on mSubTutMode so the tutorial continues inside TROPHYLIST.
		bool subtuto = mState.GetStatus() == STATE.TUT_WAIT && mArrowTarget != null && object.ReferenceEquals(mArrowTarget, mTrophyListUnderButton.gameObject);

		// ダイアログ表示中はタッチを抑制
		if (GetBusy() || !CheckPushButtonEnable())
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN && !subtuto)
		{
			return;
		}

		iTween tween = go.GetComponent<iTween>();
		if (tween != null && tween.isRunning)
		{
			return;
		}

		SetPushButtonDisableTime();
		PlaySE(Res.SOUND_INDEX.SE_POSITIVE);
		if (subtuto) {
			mSubTutMode = true;
		}
		mFromPushButton = true;
		// A user-requested refresh: mFromPushButton makes the ranking states end in TROPHYLIST,
		// with an error dialog when there is no data.
		mState.Reset(STATE.RANKING_UPDATE1);
	}

	/// <summary>
	/// Closing without a decision leaves the screen when the nickname was missing
	/// (mDialogCloseAndExit), otherwise returns to EVENT_ROOT.
	/// </summary>
	private void OnNickNameDialogClosed()
	{
		if (mMPNickNameDialog != null)
		{
			mMPNickNameDialog.Close();
		}
		if (mDialogCloseAndExit)
		{
			mState.Reset(STATE.MAP_LEAVE);
		}
		else
		{
			mState.Change(STATE.EVENT_ROOT);
		}
	}

	/// <summary>
	/// Refreshes the name label, reports NAME_INPUT progress when the dialog ran as the tutorial
	/// input, and returns to EVENT_ROOT.
	/// </summary>
	private void OnNickNameDialogDecideClosed()
	{
		if(mMyNickNameLabel != null)
		{
			Util.SetLabelText(mMyNickNameLabel, mGame.mPlayer.MPNickName);
		}

		if (mMPNickNameDialog != null && mMPNickNameDialog.IsTutorialNameInput()) {
			TutorialStepCompleteCram(Def.MULTIPLAY_TUTORIAL_STATUS.NAME_INPUT, 0);
		}

		mState.Change(STATE.EVENT_ROOT);
	}

	/// <summary>
	/// With mDialogCloseAndExit set the whole screen closes directly. Otherwise COLOR_CHOICE
	/// progress is reported for the tutorial dialog, and only resultflag 4 saves the selected index
	/// and rebuilds the character sprite.
	/// </summary>
	private void OnWoodStockSelectDialogClosed()
	{
		if (mDialogCloseAndExit)
		{
			mMPWoodStockSelectDialog = null;

			mState.Reset(STATE.MAIN);
			Close();
		}
		else
		{
			if (mMPWoodStockSelectDialog != null && mMPWoodStockSelectDialog.IsTutorial()) {
				TutorialStepCompleteCram(Def.MULTIPLAY_TUTORIAL_STATUS.COLOR_CHOICE, 0);
			}

			if (mMPWoodStockSelectDialog.resultflag == 4)
			{
				mGame.mPlayer.MPWoodStockIndex = mMPWoodStockSelectDialog.selectData.index;
				mGame.Save();
				UpdateWoodStock();
				mMPWoodStockSelectDialog = null;
				mState.Change(STATE.EVENT_ROOT);
			}
			else
			{
				mMPWoodStockSelectDialog = null;
				mState.Change(STATE.EVENT_ROOT);
			}
		}
	}

	/// <summary>
	/// EVENT_ROOT follows, and clearing mSubTutMode stops TROPHYLIST-driven tutorial updates.
	/// </summary>
	private void OnTrophyDialogClosed()
	{
		mMPRankDialog = null;
		mState.Change(STATE.EVENT_ROOT);
		mSubTutMode = false;
	}

	/// <summary>
	/// The error dialog also ends the sub-tutorial; EVENT_ROOT picks the next step.
	/// </summary>
	private void OnRankErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mState.Change(STATE.EVENT_ROOT);
		mSubTutMode = false;
	}

	// HiveID
	private void OnHiveIDErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		GameMain.Instance.Server_RegisterToJive();
		mState.Reset(STATE.MAP_LEAVE);		// 再登録処理を待たずにダイアログを閉じる
	}
	// MPP
	private void OnMppErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mState.Reset(STATE.MAP_LEAVE);
	}

	/// <summary>
	/// OK starts the GPS fetch; any other choice turns location off, saves, updates the button and
	/// lets the flow continue to the menu.
	/// </summary>
	private void OnGPSUseDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (item == ConfirmDialog.SELECT_ITEM.POSITIVE)
		{
			mState.Reset(STATE.GPS_WAIT);
		}
		else
		{
			mGame.mPlayer.MPUseLocation = false;
			mGame.Save();
			UpdateLocationButton();
			mState.Reset(STATE.EVENT_ROOT);			// GPS使わない選択をしたのでメインメニューに飛べるようにする
		}
	}

	/// <summary>
	/// isGPS 1 leaves the screen; other values continue to EVENT_ROOT.
	/// </summary>
	private void OnGPSDisableErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (mMPP.isGPS == 1)
		{
			mState.Reset(STATE.MAP_LEAVE);
		}
		else 
		{
			mState.Reset(STATE.EVENT_ROOT);
		}
	}

	/// <summary>
	/// POSITIVE retries through GPS_WAIT; otherwise isGPS 1 leaves the screen and other values
	/// continue with the profile coordinates set earlier.
	/// </summary>
	private void OnGPSErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (item == ConfirmDialog.SELECT_ITEM.POSITIVE)
		{
			// リトライ
			mState.Reset(STATE.GPS_WAIT);
		}
		else
		{
			if (mMPP.isGPS == 1)
			{
				mState.Reset(STATE.MAP_LEAVE);
			}
			else
			{
				mState.Reset(STATE.EVENT_ROOT);
			}
		}
	}

	public void SetCreateStageDialogCallback(CreateStageDialog callback)
	{
		mCreateStageDialogCallback = callback;
	}

	/// <summary>
	/// Button names follow "prefix_N": "button_3" gives index 2 in the first map's LevelInfoList. A
	/// name without '_' throws IndexOutOfRangeException and a non-numeric suffix throws
	/// FormatException from Int32.Parse. Rule, skin, companion and course are stored on mGame
	/// before the callback builds the level dialog, and SetPlayInfo runs after it.
	/// </summary>
	public void OnStageButtonPushed(GameObject go)
	{
		// ダイアログ表示中はタッチを抑制
		if (GetBusy() || !CheckPushButtonEnable())
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		SetPushButtonDisableTime();

		if (mCreateStageDialogCallback != null)
		{
			NextGameCounter = 0;

			// ボタンゲームオブジェクトから位置を算出
			string[] tmp = go.name.Split('_');	// name = "button_1"となってる
			int idx = Int32.Parse(tmp[1]) - 1;
			MPLevelInfo sei = mDialogInfo.MapInfoList[0].LevelInfoList[idx];
			mSelectRule = (RULE)(sei.Rule);

			mGame.mCurrentStageInfo = new MapPageData.LEVEL_INFO();
			mGame.mCurrentStageInfo.boxType = Def.BOX_TYPE.EVENT;

			if (mState.GetStatus() != STATE.TUT_WAIT) {
				mState.Reset(STATE.STAGE_READY);
			}

			// 選択レベルに必要な情報を保存しておく
			mGame.mEventSkinIndex = mEventInfo.eventBaseInfo.SkinId;
			mGame.mEventCompanionIndex = mEventInfo.eventBaseInfo.PartnerId;

			mGame.mMPEventRule = (RULE)(sei.Rule);
			mGame.mMPCourseNumber = sei.DispStageNumber;

			mCreateStageDialogCallback((int)sei.StageNo,
				sei.DispStageNumber,
				sei.LimitTimesOrMoves,
				sei.NoticeStageNo
			);

			mSave.SetPlayInfo(sei.StageNo);
		}
	}

	/// <summary>
	/// Routes the level dialog's events through this class: opening triggers tutorials, and
	/// close-start and close check the tutorial arrow target before forwarding to the stored
	/// callbacks.
	/// </summary>
	public void SetStageDialogClosedCallback(MPLevelInfoDialog dialog, MPLevelInfoDialog.OnDialogOpend _callback_opend, LevelInfoDialog.OnDialogClosed callback_start, LevelInfoDialog.OnDialogClosed callback)
	{
		if (dialog != null)
		{
			dialog.SetOpendCallback(OnStageDialogOpend);
			mStageDialogClosedCallback = callback;
			dialog.SetClosedCallback(OnStageDialogClosed);
			mStageDialogCloseStartCallback = callback_start;
			dialog.SetCloseStartCallback(OnStageDialogCloseStart);
			dialog.SetPushBoosterCallback(OnPushBoosterButton);
			dialog.SetBuyBoosterCallback(OnBuyBoosterButton);
		}
	}

	/// <summary>
	/// Backs up the state for the CREATE_ROOM and BOOSTER tutorials and starts neither while
	/// already in TUT_WAIT. All-room dialogs get only the booster tutorial; others get the
	/// create-room tutorial once the first game is done, then the booster one. Booster needs no
	/// active booster, at least 90 points, no MP_POINTUP2 in stock and the tutorial not yet done.
	/// </summary>
	public void OnStageDialogOpend()
	{
		JALTAROLog.W("OnStageDialogOpendStart : nowstate = ");
		tutorialBackUpState = mState.GetStatus();

		// 応援ブースター説明（ブースター未使用・未所持でポイントが90以上のとき）
		if (mState.GetStatus() != STATE.TUT_WAIT) {
			if (mSelectRule == RULE.ALLROOM) {
				if (mSave.ReminingTimeBooster <= 0 && mSave.WPoint >= 90 && mGame.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.MP_POINTUP2) <= 0 && !mSave.IsTutorialComplete(Event4SaveData.TUTORIAL_FLAG.BOOSTER)) {
					tutorialState = TUTST_BOOSTER;
					mState.Change(STATE.TUT_WAIT);
				}
			}
			else {
				if (mSave.IsTutorialComplete(Event4SaveData.TUTORIAL_FLAG.FIRSTGAME) &&
				    !mSave.IsTutorialComplete(Event4SaveData.TUTORIAL_FLAG.CREATE_ROOM)) {
					tutorialState = TUTST_CREATE_ROOM;
					mState.Change(STATE.TUT_WAIT);
				}
				// 応援ブースター説明（ブースター未使用・未所持でポイントが90以上のとき）
				else if (mSave.ReminingTimeBooster <= 0 && mSave.IsTutorialComplete(Event4SaveData.TUTORIAL_FLAG.CREATE_ROOM) && mGame.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.MP_POINTUP2) <= 0 && mSave.WPoint >= 90 && !mSave.IsTutorialComplete(Event4SaveData.TUTORIAL_FLAG.BOOSTER)) {
					tutorialState = TUTST_BOOSTER;
					mState.Change(STATE.TUT_WAIT);
				}
			}
		}
	}

	/// <summary>
	/// Raises tutFlag_Ok only when the arrow points at the level dialog's booster button.
	/// </summary>
	public void OnPushBoosterButton()
	{
		if (mState.GetStatus() == STATE.TUT_WAIT)
		{
			UIImageButton btn = mTutMPLevelInfoDialog != null ? mTutMPLevelInfoDialog.GetTutorialPUButton() : null;
			if (mTutMPLevelInfoDialog != null && btn != null
			    && mArrowTarget != null
				&& object.ReferenceEquals(mArrowTarget, btn.gameObject))
			{
				tutFlag_Ok = true;
			}
		}
	}

	/// <summary>
	/// Raises tutFlag_Ok only when the arrow points at the buy dialog's buy button.
	/// </summary>
	public void OnBuyBoosterButton()
	{
		if (mState.GetStatus() == STATE.TUT_WAIT 
		    && mTutMPBuyBoosterDialog != null && mTutMPBuyBoosterDialog.mBuyButton != null
		    && mArrowTarget != null
		    && object.ReferenceEquals(mArrowTarget, mTutMPBuyBoosterDialog.mBuyButton.gameObject))
		{
			tutFlag_Ok = true;
		}
	}

	/// <summary>
	/// In TUT_WAIT a join tap raises tutFlag_Ok when the join button is the arrow target; the
	/// stored close-start callback is forwarded only in TUT_WAIT.
	/// </summary>
	public void OnStageDialogCloseStart(LevelInfoDialog.SELECT_ITEM selectItem)
	{
		if (mState.GetStatus() == STATE.TUT_WAIT) {
			if (mTutMPLevelInfoDialog != null && mTutMPLevelInfoDialog.mJoinRoomButton != null
			    && mArrowTarget != null
			    && object.ReferenceEquals(mArrowTarget, mTutMPLevelInfoDialog.mJoinRoomButton.gameObject)) {
					tutFlag_Ok = true;
			}

			// Startだと答えが戻るのが先なので別途　呼んであげないと
			if (mStageDialogCloseStartCallback != null) {
				mStageDialogCloseStartCallback(selectItem);
			}
		}
	}

	/// <summary>
	/// Acts only from STAGE_READY or TUT_WAIT. Join or make-room keeps STAGE_READY for the game
	/// start; any other result returns to MAIN, even during a tutorial.
	/// </summary>
	public void OnStageDialogClosed(LevelInfoDialog.SELECT_ITEM selectItem)
	{
		JALTAROLog.I("OnStageDialogClosed 0 mState.GetStatus() = " + mState.GetStatus());
		if (mState.GetStatus() != STATE.STAGE_READY && mState.GetStatus() != STATE.TUT_WAIT)
		{
			return;
		}

		JALTAROLog.I("OnStageDialogClosed");
		if (mStageDialogClosedCallback != null)
		{
			mStageDialogClosedCallback(selectItem);
		}

		if (selectItem == LevelInfoDialog.SELECT_ITEM.MP_JOIN || selectItem == LevelInfoDialog.SELECT_ITEM.MP_MAKEROOM)
		{
			if (mState.GetStatus() != STATE.TUT_WAIT) {
				mState.Reset(STATE.STAGE_READY);
			}
		}
		else
		{
			mState.Reset(STATE.MAIN);
		}

		JALTAROLog.I("OnStageDialogClosed");
	}

	public void SetCreateAllRoomDialogCallback(CreateAllRoomDialog callback)
	{
		mCreateAllRoomDialogCallback = callback;
	}

	/// <summary>
	/// Accepted in MAIN or when the tutorial arrow targets this button. The dialog is named
	/// "StageInfoDialog" because TutUpdate finds it by that name, and its close goes to
	/// OnLevelInfoDialogCloseAllRoom; its depth is fixed at 80 rather than derived from mBaseDepth.
	/// </summary>
	public void OnAllRoomButtonPushed(GameObject go)
	{
		// ダイアログ表示中はタッチを抑制
		if (GetBusy() || !CheckPushButtonEnable())
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN && !object.ReferenceEquals(mArrowTarget, mAllRoomButton.gameObject))
		{
			return;
		}

		SetPushButtonDisableTime();
		PlaySE(Res.SOUND_INDEX.SE_POSITIVE);

		mSelectRule = RULE.ALLROOM;

		GameObject parent = this.gameObject;
		bool infinite_life = mGame.mPlayer.InfiniteLife;
		int dialog_depth = 80;
		int dummy = 0;

		mLevelInfo = Util.CreateGameObject("StageInfoDialog", parent).AddComponent<MPLevelInfoDialog>();
		((MPLevelInfoDialog)mLevelInfo).Init(false, true, null, null,
		                                     infinite_life, mSelectRule, dummy);
		((MPLevelInfoDialog)mLevelInfo).tutorialMode = mTutMPLevelInfoDialogMode;
		((MPLevelInfoDialog)mLevelInfo).eventAtlas = eventAtlas;
		SetStageDialogClosedCallback((MPLevelInfoDialog)mLevelInfo, null, null, OnLevelInfoDialogCloseAllRoom);
		mLevelInfo.SetBaseDepth(dialog_depth);
		
		if (mState.GetStatus() != STATE.TUT_WAIT) {
			mState.Reset(STATE.STAGE_READY);
		}

		if (object.ReferenceEquals(mArrowTarget, mAllRoomButton.gameObject)) {
			tutFlag_Ok = true;
		}
	}

	/// <summary>
	/// Only MP_JOIN starts the all-room flow; every result destroys the dialog and clears
	/// mLevelInfo.
	/// </summary>
	public void OnLevelInfoDialogCloseAllRoom(LevelInfoDialog.SELECT_ITEM selectItem)
	{
		switch (selectItem)
		{
		case LevelInfoDialog.SELECT_ITEM.MP_JOIN:
			if (mCreateAllRoomDialogCallback != null)
			{
				NextGameCounter = 0;
				mCreateAllRoomDialogCallback();

				if (mState.GetStatus() != STATE.TUT_WAIT) {
					mState.Reset(STATE.STAGE_READY);
				}
			}
			break;
		}

		if (this.mLevelInfo != null)
		{
			UnityEngine.Object.Destroy(((MPLevelInfoDialog)this.mLevelInfo).gameObject);
			this.mLevelInfo = null;
		}
	
	}

	public void OnHeartDialogClosed(BuyHeartDialog.SELECT_ITEM i)
	{
	}

	/// <summary>
	/// Called from outside when the all-room dialog closes; only STAGE_READY returns to MAIN.
	/// </summary>
	public void MPAllRoomDialogClosedProcess()
	{
		// ボタンを押して閉じるのは必ずSTAGE_READYになっている
		if (mState.GetStatus() != STATE.STAGE_READY)
		{
			return;
		}

		JALTAROLog.I("OnStageDialogClosed");

		mState.Reset(STATE.MAIN);
	}

	/*
	 * Utility SE
	 */
	private void PlaySE(Res.SOUND_INDEX index, Res.SE_CHANNEL cannel = Res.SE_CHANNEL.AUTO, float vol = 1)
	{
		mGame.Sound.PlaySe(index, (int)cannel, vol);
	}

	/// <summary>
	/// Destroys the object and nulls the caller's variable through the ref parameter.
	/// </summary>
	private void GameObjectDestroy(ref GameObject go)
	{
		SDGraphics.SafeDestroy(go);
		go = null;
	}

	/*
	 * 画像解放
	 */
	void OnDestroy()
	{
		// GPSManager is stopped so no fetch outlives the screen, then the event images loaded in
		// Start are unloaded.
		if (GPSManager.instance != null) {
			GPSManager.instance.SelfKill();
		}

		SDGraphics.UnloadImages(Res.IMAGE.EVENT);
	}

	/// <summary>
	/// Unity calls Awake before Start, so the open mode and logical screen size are ready before
	/// the screen is built.
	/// </summary>
	void Awake()
	{
		mOpenImmediate = true;
		mLogScreen = Util.LogScreenSize();
	} // Awake()

	/// <summary>
	/// StartCoroutine runs this body up to yield break at once, so the state is back at EVENT_ROOT
	/// in the same Update call that set EVENT_PLAY.
	/// </summary>
	private IEnumerator PartnerGetEvent()
	{
		mbPartnerGet = false;

		mState.Change(STATE.EVENT_ROOT);
		yield break;
	}

	private void OnSeasonEventRewardDialogClosed()
	{
		mState.Change(STATE.EVENT_ROOT);
	}

	/// <summary>
	/// Pop-in over 1.2 s: scale is 1 + 1.2 × sin(65 + 180t degrees, capped at 180), about 2.09 at t
	/// 0, 2.2 at t ≈ 0.14 and 1 from t ≈ 0.64; alpha is sin(180t, capped at 90) and is full at t
	/// 0.5. With StayTime it waits 70% of it, then up to 30% more that a touch cuts short. A 0.2 s
	/// fade (alpha angle 90 + 500t) reaches 0 at t 0.18 before the sprite is destroyed.
	/// </summary>
	private IEnumerator CreateEventMessage(string spriteName, float ofsY = 0.0f, float StayTime = 0.0f)
	{
		UISprite MsgSprite = Util.CreateSprite("Rally_Message", this.gameObject, eventAtlas);
		Util.SetSpriteInfo(MsgSprite, spriteName, mBaseDepth + 5, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		MsgSprite.transform.localPosition = new Vector3(0, ofsY, 0);
		float time = 0.0f;
		while (time < 1.2f)
		{
			float scale_angle = 65 + 180 * time;
			if (scale_angle > 180f) { scale_angle = 180f; }
			MsgSprite.transform.localScale = Vector3.one * (1 + 1.2f * Mathf.Sin(scale_angle * Mathf.Deg2Rad));
			float alpha_angle = 180 * time;
			if (alpha_angle > 90.0f) { alpha_angle = 90.0f; }
			MsgSprite.color = new Color(1, 1, 1, Mathf.Sin(alpha_angle * Mathf.Deg2Rad));
			yield return null;
			time += Time.deltaTime;
		}

		if (StayTime > 0.0f)
		{
			yield return new WaitForSeconds(StayTime * 0.7f);
			time = 0.0f;
			while (time < StayTime * 0.3f)
			{
				if (mGame.mTouchUpTrg) { break; }
				yield return null;
				time += Time.deltaTime;
			}
		}
		time = 0.0f;
		while (time < 0.2f)
		{
			MsgSprite.transform.localScale = Vector3.one * (1 + 0.15f * time);
			float alpha_angle = 90 + 500 * time;
			if (alpha_angle > 180.0f) { alpha_angle = 180.0f; }
			MsgSprite.color = new Color(1, 1, 1, Mathf.Sin(alpha_angle * Mathf.Deg2Rad));
			yield return null;
			time += Time.deltaTime;
		}
		UnityEngine.Object.Destroy(MsgSprite.gameObject);
	}

	//**************************************
	// function Fade Sprite
	// フェード 白一色の四角使ってフェードイン・アウト
	private IEnumerator CreateFade(FADE_TYPE type)
	{
		// The angle is 90 × t / 0.6, so it runs 0 to 90 over 0.6 s; IN ramps alpha with sin from 0
		// to 1, OUT with 1 − sin from 1 to 0. The overlay is not destroyed here and stays in
		// mFade.
		mFade = Util.CreateSprite("Fade", this.gameObject, eventAtlas);
		Util.SetSpriteInfo(mFade, "39", 100, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		mFade.SetDimensions((int)mLogScreen.x, (int)mLogScreen.y);
		mFade.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

		float time = 0.0f;
		float ANIM_TIME = 0.6f;
		while (time < ANIM_TIME)
		{
			float angle = 90 * time / ANIM_TIME;
			if (angle > 180.0f ){ angle = 180;}
			float rate;
			if (type == FADE_TYPE.IN) rate = Mathf.Sin(angle * Mathf.Deg2Rad);
			else if (type == FADE_TYPE.OUT) rate = 1.0f - Mathf.Sin(angle * Mathf.Deg2Rad);
			else rate = 0.0f;

			mFade.color = new Color(1.0f, 1.0f, 1.0f, rate);
			yield return null;
			time += Time.deltaTime;
		}
	}
//**************************************


	/*
  * 雲を動かす
  */
	private IEnumerator MoveCloud(UISprite cloud)
	{
		// Moves the cloud 1 unit right per step; at frame rates under 100 fps the 0.01 s wait ends
		// on the next frame, so it is one step per frame. Once the left edge passes the right
		// screen edge it wraps just off the left edge: with a 640-wide screen and a 200-wide cloud
		// it jumps from 420 to −420. It stops when the sprite is destroyed.
		while (true)
		{
			if (cloud == null) yield break;
			Vector3 pos = cloud.transform.localPosition;
			pos.x += 1.0f;
			if (mLogScreen.x / 2 + cloud.width / 2 <= pos.x)
			{
				pos.x = -mLogScreen.x / 2 - cloud.width / 2;
			}
			cloud.transform.localPosition = pos;
			yield return new WaitForSeconds(0.01f);
		}
	}

	// GPS取得処理から返ってくる結果でGPS位置情報か仮の位置情報かを判定
	private void OnGetLocationFinished(GPSManager.RESULT result)
	{
		// GPS coordinates are applied only if location use is still on when the fetch ends and the
		// fetch succeeded; otherwise the previous coordinates stay.
		if (mMPP.isGPS != 0 && mGame.mPlayer.MPUseLocation && result == GPSManager.RESULT.SUCCESS)
		{
			SetLocation_fromGPS();
		}
	}

	// SetLocation関数群でGPS/リモート設定ファイルから位置情報をPlayerに与える
	private void SetLocation_fromGPS()
	{
		// Latitude and longitude come from the last GPS result and the radii always from the
		// profile; nothing changes when GPSManager is gone.
		if (GPSManager.instance != null)
		{
			mGame.mPlayer.MPLat = GPSManager.instance.mLocationData.latitude;
			mGame.mPlayer.MPLng = GPSManager.instance.mLocationData.longitude;
			mGame.mPlayer.MPRad = mMPP.Rad;
			mGame.mPlayer.MPRadAllRoom = mMPP.ARC_Rad;
		}
	}
	/// <summary>
	/// Profile coordinates and radii, used whenever GPS is off, refused or failed.
	/// </summary>
	private void SetLocation_fromRemote()
	{
		mGame.mPlayer.MPLat = mMPP.Lat;
		mGame.mPlayer.MPLng = mMPP.Lng;
		mGame.mPlayer.MPRad = mMPP.Rad;
		mGame.mPlayer.MPRadAllRoom = mMPP.ARC_Rad;
	}

	// 連勝数テキスト
	private string GetStarightVictoriesText(int _num)
	{
		// 0 and 1 give an empty string; other values print the number, so 5 gives "5".
		switch (_num)
		{
		case 0:
		case 1:
			return "";
		default:
			return "" + _num;
		}
	}

	// 次に獲得できるランキングのインデックスを取得
	private int GetNextTrophyIndex()
	{
		// Returns the first reward in the sorted list not yet obtained, or −1 when all are
		// obtained or the list is empty: with three rewards of which the first two are obtained,
		// it returns 1.
		int i = 0;
		for (int n = mDialogInfo.SortedMPRewardInfoList.Count; i < n; ++i)
		{
			MPRewardInfo info = mDialogInfo.SortedMPRewardInfoList[i];
			if (!mSave.IsTropyGot(info.SaveKey))
			{
				break;
			}
		}
		if (mDialogInfo.SortedMPRewardInfoList.Count <= i)
		{
			return -1;
		}
		return i;
	}

	/// <summary>
	/// 次に獲得できるトロフィーのランキングデータを取得
	/// </summary>
	/// <returns></returns>
	private MPRewardInfo GetNextTrophyInfo()
	{
		// Null when GetNextTrophyIndex finds no reward left.
		int i = GetNextTrophyIndex();
		if (i == -1)
		{
			return null;
		}
		return mDialogInfo.SortedMPRewardInfoList[i];
	}

	/// <summary>
	/// Same index as GetNextTrophyInfo, but the reward data comes from GetTrophyFromIndex.
	/// </summary>
	private E2RewardData GetNextTrophyData()
	{
		int i = GetNextTrophyIndex();
		if (i == -1)
		{
			return null;
		}
		return mDialogInfo.GetTrophyFromIndex(i);
	}

	/// <summary>
	/// An open tutorial message is destroyed first, so only one exists; its close callback is what
	/// raises tutFlag_Ok or tutFlag_Cancel.
	/// </summary>
	private void MakeTutorialMessage(string _message, GameObject _parent, int _depth, float ofsetY, bool _showSkip, bool _lastPageEndBtn, CharlieMessageListDialog.OnDialogClosed _callback)
	{
		if (mTutorialMessageDialog != null)
		{
			SDGraphics.SafeDestroy(mTutorialMessageDialog.gameObject);
			mTutorialMessageDialog = null;
		}

		mTutorialMessageDialog = Util.CreateGameObject("TutMessageDialog", _parent).AddComponent<CharlieMessageListDialog>();
		mTutorialMessageDialog.Init(_message, ofsetY, -90f, _showSkip, _lastPageEndBtn);
		mTutorialMessageDialog.SetBaseDepth(_depth);
		mTutorialMessageDialog.SetClosedCallback(_callback);
	}

	/// <summary>
	/// Any existing filter is erased first; the gray filter carries an empty message.
	/// </summary>
	private void MakeTutorialFilter(GameObject _parent, int _depth)
	{
		EraseTutorialFilter();

		mTutorialFilter = Util.CreateGameObject("TutorialFilter", gameObject).AddComponent<NoInputFilter>();
		string mes = string.Empty;		// メッセージは空に
		mTutorialFilter.Init(mes, NoInputFilter.KIND.GRAY);
		mTutorialFilter.transform.localPosition = new Vector3(0f, 0f, 0f);
		mTutorialFilter.SetBaseDepth(_depth);
	}
	private void EraseTutorialFilter()
	{
		if (mTutorialFilter != null)
		{
			SDGraphics.SafeDestroy(mTutorialFilter.gameObject);
			mTutorialFilter = null;
		}
	}
	/// <summary>
	/// Creates the arrow on parent pointing at target and records target as mArrowTarget, the
	/// reference the button handlers compare taps against.
	/// </summary>
	private void SetTutorialArrow(GameObject parent, GameObject target, int _depth,
		Vector3 _ofst, bool vFlip, TutorialArrow.STYLE style)
	{
		mArrow = Util.CreateGameObject("TutorialArrow", parent).AddComponent<TutorialArrow>();
		mArrow.Init3(style, target, _depth, _ofst, vFlip, Def.DIR.NONE);
		mArrowTarget = target;
	}
	/// <summary>
	/// mArrowTarget is cleared only when an arrow exists, so the target and the arrow disappear
	/// together.
	/// </summary>
	private void EraseTutorialArrow()
	{
		if (mArrow != null)
		{
			SDGraphics.SafeDestroy(mArrow.gameObject);
			mArrow = null;
			mArrowTarget = null;
		}
	}

	// 説明ページの表示
	private void OnTutWVDialogClosed()
	{
		// Tutorial variant of OnWVDialogClosed: it raises tutFlag_Ok instead of changing state.
		JALTAROLog.W("OnTutWVDialogClosed");
		if (mConfirmDialog != null) mConfirmDialog.Close();
		UnityEngine.Object.Destroy(mWVDialog.gameObject);
		mWVDialog = null;

		tutFlag_Ok = true;
	}


	/// <summary>
	/// Tutorial variant of OnWVPageMoved; its error dialog reports through
	/// OnTutWVViewErrorDialogClosed.
	/// </summary>
	private void OnTutWVPageMoved(bool first, bool error)
	{
		JALTAROLog.I("OnHowToDialogPageMoved: " + first + "  " + error);
		if (error == false)
		{
			if (mConfirmDialog != null) mConfirmDialog.Close();
			mWVDialog.ShowWebview(true);
		}
		else
		{
			mWVDialog.ShowWebview(false);

			GameObject anchor = this.gameObject.transform.parent.gameObject;
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", anchor).AddComponent<ConfirmDialog>();
			string mes = string.Format(Localization.Get("Network_Error_Desc"));
			mConfirmDialog.Init(Localization.Get("Network_Error_Title"), mes, ConfirmDialog.CONFIRM_DIALOG_STYLE.RETRY_CLOSE);
			mConfirmDialog.SetClosedCallback(OnTutWVViewErrorDialogClosed);
			mConfirmDialog.SetBaseDepth(mBaseDepth + 60);
		}
	}

	/// <summary>
	/// Raises tutFlag_Ok whatever was chosen, after closing the web view on POSITIVE.
	/// </summary>
	private void OnTutWVErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (item == ConfirmDialog.SELECT_ITEM.POSITIVE)
		{
			if (mWVDialog != null) mWVDialog.Close();
		}
		mConfirmDialog = null;
		tutFlag_Ok = true;
	}

	/// <summary>
	/// Retry reloads; close shuts the web view and raises tutFlag_Cancel.
	/// </summary>
	private void OnTutWVViewErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (mWVDialog != null)
		{
			if (item == ConfirmDialog.SELECT_ITEM.POSITIVE)
			{
				mWVDialog.Reload();
			}
			else if (item == ConfirmDialog.SELECT_ITEM.NEGATIVE)
			{
				mWVDialog.Close();
				tutFlag_Cancel = true;
			}
		}
		mConfirmDialog = null;
	}

	/// <summary>
	/// SKIP raises tutFlag_Cancel; any other close raises tutFlag_Ok.
	/// </summary>
	private void OnTutorialMessageDialogClosed(CharlieMessageListDialog.SELECT_ITEM item)
	{
		if (item == CharlieMessageListDialog.SELECT_ITEM.SKIP) {
			tutFlag_Cancel = true;
		}
		else {
			tutFlag_Ok = true;
		}
	}

	/// <summary>
	/// NEGATIVE raises tutFlag_Cancel; any other answer raises tutFlag_Ok.
	/// </summary>
	private void OnTutorialQuestionDialogClosed(CharlieMessageQuestionDialog.SELECT_ITEM item)
	{
		if (item == CharlieMessageQuestionDialog.SELECT_ITEM.NEGATIVE) {
			tutFlag_Cancel = true;
		}
		else {
			tutFlag_Ok = true;
		}
	}

	// ダイアログのpush処理には共通のクールタイムを設置
	private bool CheckPushButtonEnable()
	{
		// True once Update has counted the cooldown from SetPushButtonDisableTime down to 0 or
		// below.
		if (mButtonDisableTime <= 0f) {
			return true;
		}
		else {
			return false;
		}
	}
	private void SetPushButtonDisableTime()
	{
		mButtonDisableTime = 0.25f;		// 250msecさぼる
	}

	// チュートリアルの進捗
	public void TutorialStepCompleteCram(Def.MULTIPLAY_TUTORIAL_STATUS _st, int sk) {
		// 進捗保存
		int val1 = 0;

		// val2:マルチプレイID
		int val2 = mSave.ID;

		// val3:ニックネーム
		string val3 = mGame.mPlayer.MPNickName;

		// val4:キャラ
		int val4 = (int)mGame.mPlayer.MPWoodStockIndex;

		// val5:位置情報
		float val5 = mGame.mPlayer.MPLng;
		// val6:位置情報
		float val6 = mGame.mPlayer.MPLat;
		// val7:位置情報
		float val7 = mGame.mPlayer.MPRad;

		int val8 = 0;
	
		// val9:ポイント
		int val9 = mSave.WPoint;

		// val10:チュートリアル進捗
		int val10 = (int)_st;

		/*1：チュートリアル途中でスキップ、0：チュートリアル完了*/
		int val12 = sk;

		//LIFE
		int val13 = GameMain.Instance.mPlayer.LifeCount;

		// TOTAL CROWN
		int val14 = GameMain.Instance.mPlayer.TotalStarts;

		// Sends one progress record: event save ID, nickname, character index, longitude,
		// latitude, radius, points, tutorial step, skip flag (0 done, 1 skipped), LifeCount and
		// TotalStarts; the first and eighth values are always 0.
		ServerCram.MPTutorialFinish(
			val1,
			val2,
			val3,
			val4,
			val5,
			val6,
			val7,
			val8,
			val9,
			val10,
			val12,
			val13,
			val14
			);
	}

	/// <summary>
	/// The button uses the LOCALIZEHUD atlas and the icon from GetSpecialSaleIconName. Its visible
	/// height is the sprite height minus top and bottom padding, so 120 − (10 + 10) = 100 puts the
	/// attention mark at y −50. Visibility and motion are left to UpdateSpecialSaleButton.
	/// </summary>
	private void CreateSpecialSaleButton(float _offset_y)
	{

		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);

		UIImageButton sp_sale_btn = Util.CreateJellyImageButton("SpecialSale", this.gameObject, atlas);
		string normalSprite = ""+mGame.GetSpecialSaleIconName();
		UISpriteData sdata = sp_sale_btn.target.atlas.GetSprite(normalSprite);
		int height = sdata.height - (sdata.paddingBottom + sdata.paddingTop);
		Util.SetImageButtonInfo(sp_sale_btn, normalSprite, normalSprite, normalSprite, 
			mBaseDepth + 2, new Vector3(STORE_BUTTUON_X, STORE_BUTTUON_Y + _offset_y, 0f), Vector3.one);
		Util.AddImageButtonMessage(sp_sale_btn, this.gameObject, "OnSpecialSalePushed", UIButtonMessage.Trigger.OnClick);

		StartCoroutine(UpdateSpecialSaleButton(sp_sale_btn, _offset_y));


		UISprite tmp;
		tmp = Util.CreateSprite("SaleAttention", sp_sale_btn.gameObject, atlas);
		Util.SetSpriteInfo(tmp, "113", mBaseDepth + 3, new Vector3(0,-height/2, 0f), Vector3.one, false, UIWidget.Pivot.Center);



	}

	/// <summary>
	/// Last IsSpecialStoreEnable() result, refreshed every frame by UpdateSpecialSaleButton.
	/// </summary>
	public bool SpecialSaleButtonEnble { get; private set; }

	/// <summary>
	/// Launch speed, gravity and wiggle angle for the sale button's bounce.
	/// </summary>
	private readonly float move_speed = 55f;
	private readonly float gravity = -25f;
	private readonly float rot_value = -8f;
	/// <summary>
	/// Runs every frame until the button is destroyed. Visibility follows IsSpecialStoreEnable()
	/// but is re-read only in MAIN while mSpecialSaleUpdateEnable is true; leaving MAIN freezes it.
	/// A change to visible launches a bounce and fade-in, a change to hidden fades out.
	/// </summary>
	private IEnumerator UpdateSpecialSaleButton(UIImageButton Button, float _offset_y)
	{

		Vector3 BasePos = Button.transform.localPosition;
		int bound_counter = 0;		// 何回バウンドしたか
		float velocity = 0f;
		float y_offset = 0f;
		float alpha_rate = 0.0f;
		float alpha = 0.0f;
		UISprite btnImage = Button.target;
		bool rotate_enable = false;
		float rotate_time = 0f;

		// trueで表示、falseで非表示
		bool is_draw = false, is_draw_old = false;

		while (true)
		{
			if (Button == null)
			{
				yield break;
			}

			SpecialSaleButtonEnble = mGame.IsSpecialStoreEnable();

			BasePos = new Vector3(Button.transform.localPosition.x, STORE_BUTTUON_Y + _offset_y, Button.transform.localPosition.z);

			is_draw_old = is_draw;

			// スペシャルセール アップデートを実施するか チェック
			if (mState.GetStatus() == STATE.MAIN && mSpecialSaleUpdateEnable) {
				is_draw = SpecialSaleButtonEnble;
			}

			if (is_draw_old != is_draw) {
				if (is_draw) {
					// 描画開始
					bound_counter = 1;
					velocity = move_speed;
					alpha_rate = 0.2f;
					alpha = 0f;
					NGUITools.SetActive(Button.gameObject, true);
					Button.transform.localScale = Vector3.one;
					btnImage.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
					y_offset = 0f;

				}
				else {
					// 描画終了
					bound_counter = 0;
					velocity = move_speed;
					alpha_rate = -0.15f;
					alpha = 1f;
					y_offset = 0f;
				}
			}

			// bound_counter starts at 1 on appear, so the button lands twice (1 to 0, then 0 to
			// −1) before it stops. At 60 fps velocity drops by about 5.42 per frame, the first
			// frame lifts it about 10.7 units, and height is capped at 40; each landing reverses
			// velocity at 80%.
			if (bound_counter < 0) {
				// 描画しない場合
				y_offset = 0;

			}
			else {
				// 移動計算
				velocity += gravity * Time.deltaTime * 13f;
				y_offset += velocity * Time.deltaTime * 13f;

				if (y_offset < 0) {
					y_offset = 0;
					bound_counter--;
					velocity = -0.8f * velocity;
				}
				else if (y_offset > 40) {
					y_offset = 40f;
				}
			}
			Button.transform.localPosition = BasePos + new Vector3(0f, y_offset, 0f);


			// 透明度計算
			alpha += alpha_rate;

			// Fade-in adds 0.2 per frame and is full after 5 frames; fade-out subtracts 0.15 and
			// reaches 0 after 7 frames, when the button is deactivated.
			if (alpha > 1) {
				alpha = 1;
			}
			else if (alpha <= 0.0f) {
				alpha = 0.0f;
				if (NGUITools.GetActive(Button.gameObject)) {
					NGUITools.SetActive(Button.gameObject, false);
				}
			}
			Util.SetImageButtonColor(Button, new Color(1f, 1f, 1f, alpha));


			// 回転
			if (alpha >= 1f && !rotate_enable) {
				// After 4 s at full alpha the button wiggles ±8 degrees with a 0.4 s period for
				// 0.8 s (two swings), then its rotation is reset to 0 and the 4 s count restarts.
				rotate_time += Time.deltaTime;
				if (rotate_time > 4f) {
					rotate_enable = true;
					rotate_time = 0f;
				}
			}
			if (rotate_enable) {
				float rot = rot_value * Mathf.Sin(Mathf.PI * 2 * rotate_time / 0.4f);
				btnImage.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, rot));
				rotate_time += Time.deltaTime;
				if (rotate_time >= 0.8f) {
					// 角度を戻してやる
					btnImage.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
					rotate_enable = false;
					rotate_time = 0f;
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Returns true when it opened a dialog. If the sale ended since the button appeared, a timeout
	/// notice opens instead of the store; either way the state stays WAIT until the dialog's close
	/// returns it to MAIN.
	/// </summary>
	public bool OnSpecialSalePushed(GameObject go)
	{
		// ダイアログ表示中はタッチを抑制
		if (GetBusy())
		{
			return false;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return false;
		}

		if (go == null) return false;

		JellyImageButton poib = go.GetComponent<JellyImageButton>();
		if (poib.IsEnable() == false)
		{
			return false;
		}

		GameObject anchor = this.gameObject.transform.parent.gameObject;

		if (mGame.IsSpecialStoreEnable() == false) {
			mState.Reset(STATE.WAIT);

			ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", anchor).AddComponent<ConfirmDialog>();
			string mes = string.Format(Localization.Get("SpotlightSale_TimeOut_Desc"));
			dialog.Init(Localization.Get("SpotlightSale_TimeOut_Title"), mes, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY);
			dialog.SetClosedCallback((ConfirmDialog.SELECT_ITEM item) => {
				mState.Change(STATE.MAIN);
			});
			dialog.SetBaseDepth(mBaseDepth + 5);
			return true;
		}

		mState.Reset(STATE.WAIT);

		SpecialStoreDialog dialog2 = Util.CreateGameObject("SpecialStoreDialog", anchor).AddComponent<SpecialStoreDialog>();
		dialog2.Init(()=> {
			mState.Change(STATE.MAIN);
		}, SpecialStoreDialog.Route.WoodStockRace);
		dialog2.SetBaseDepth(mBaseDepth + 5);
		return true;
	}

	/// <summary>
	/// Only the three point-up kinds are keys; indexing another kind throws KeyNotFoundException.
	/// </summary>
	public static readonly Dictionary<Def.BOOSTER_KIND, float> boosterPerDict = new Dictionary<Def.BOOSTER_KIND, float> { { Def.BOOSTER_KIND.MP_POINTUP2, 2 }, { Def.BOOSTER_KIND.MP_POINTUP3, 3 }, { Def.BOOSTER_KIND.MP_POINTUP5, 5 } };		//ブースター倍数変換
	public static readonly Dictionary<Def.BOOSTER_KIND, float> boosterOmakePerDict = new Dictionary<Def.BOOSTER_KIND, float> { { Def.BOOSTER_KIND.MP_POINTUP2, 0.1f }, { Def.BOOSTER_KIND.MP_POINTUP3, 0.15f }, { Def.BOOSTER_KIND.MP_POINTUP5, 0.25f } };		//ブースターおまけ配分 変換

	public static readonly float MPRankUpDownScale = 1.3448275f;


	/// <summary>
	/// Keyed by the event's ThemeId in Start; entries 0 and 1 both point at the same atlas path,
	/// and only entry 0 passes the extra true argument.
	/// </summary>
	public static Dictionary<int, EventDialogData> ThemesList = new Dictionary<int, EventDialogData>()
	{
		{0, new EventDialogData(0, DEFAULT_ATLAS, "EventGeneralMulti", true)},
		{1, new EventDialogData(1, "Animation/EventGeneralMulti/EventGeneralMultiAtlas", "EventGeneralMulti")},
	};
}
