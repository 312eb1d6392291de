/*
 * Runs a paged dungeon-map dialog for a season event: routes and stages on each page, a cookie
 * reward strip, and the tutorials and reward animations that play when the player returns from a
 * stage. Init reads the save after a play, changes it, and sets one-shot flags such as cookie
 * gain, stamps, route pass, move and clear, and tutorials. BuildDialog and Start then build the
 * HUD and load the atlas and animations. Update drives a StatusManager. INIT stops the music,
 * MAP_READY builds the map view and INIT_SOUND starts the dungeon track, after which EVENT_ROOT
 * picks the first pending flag, starts its coroutine and waits in EVENT_PLAY until that coroutine
 * clears its flag and returns to EVENT_ROOT. When no flag is left the dialog enters MAIN and
 * accepts flicks, arrows, restart and stage taps; closing runs through TERM, TERM_SOUND and
 * TERM_END, which calls the close callback and destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class SeasonEvent5Dialog : DialogBase
{
	/// <summary>
	/// Type of the callback stored by SetCloseDialogCallback; TERM_END calls it just before
	/// destroying this dialog's GameObject.
	/// </summary>
	public delegate void OnDialogClosed();

	/// <summary>
	/// States read by Update. Most EVENT_* states only launch something: Update moves to EVENT_PLAY
	/// at once and starts a coroutine, which later changes the state back to EVENT_ROOT so the next
	/// pending presentation can be picked.
	/// </summary>
	public enum STATE
	{
		INIT,
		INIT_SOUND,
		MAIN,
		WAIT,
		STAGE_READY,
		MAP_CHANGE,
		MAP_CHANGING,
		MAP_READY,
		MAP_ENTER,
		MAP_LEAVE,

		EVENT_ROOT,

		//	ステートマシンによる演出等（外部からの新規での演出追加はここに入るはず）
		EVENT_PLAY,

		EVENT_FIRSTTUTORIAL,
		EVENT_COOKIETUTORIAL,
		EVENT_FIRSTGOALTUTORIAL,
		EVENT_MAPOPENTUTORIAL,
		EVENT_MAPBONUSNTUTORIAL,
		EVENT_FIRSTLOSETUTORIAL,
		EVENT_ROOTCOMPTUTORIAL,
		EVENT_ROOTSELECT,
		EVENT_GETCOOKIE,
		EVENT_GETAFTERCOOKIE,
		EVENT_ROOTPASS,
		EVENT_ROOTMOVE,
		EVENT_ROOTCLEAR,
		EVENT_STAMP,
		EVENT_AUTORESTART,
		EVENT_AFTER_STAMP,
		EVENT_COMP_STAMP,
		HOWTO,
		TERM_WAIT,
		TERM,
		TERM_SOUND,
		TERM_END,
	};

	/// <summary>
	/// Direction of a page change. NONE is what InputMapScrollCheck returns when no flick passed
	/// the threshold this frame.
	/// </summary>
	enum CHANGE_TYPE
	{
		NONE,
		PREV,
		NEXT
	};

	/// <summary>
	/// Called by DidTapStageEvent so the owner opens the stage info dialog; gRoot is the front
	/// panel, so that dialog is parented above the map.
	/// </summary>
	public delegate void CreateStageDialog(int stage, int displayStageNumber, int limitTimesOrMoves, int _noticeStageNo, GameObject gRoot);

	/// <summary>
	/// Each value indexes EVENT5_ANIM_PATH and is also the AnimCache key, so the member order has
	/// to match the array order.
	/// </summary>
	enum EVENT5_ANIM_INDEX
	{
		MAP_OPEN,
		COMPLETE_EFFECT,
		PLAYLEVEL_EFFECT,
	};

	/// <summary>
	/// Outcome written by route taps, arrows and flicks while RootSelectEvent waits; the coroutine
	/// loops until this leaves NONE and then branches on it.
	/// </summary>
	enum ROOTSELECT_RESULT
	{
		NONE,
		SELECTED,
		MAP_CHANGE_L,
		MAP_CHANGE_R,
	};

	Camera mCamera;

	int mSelectPageNo;		//	現在選択しているページ

	/// <summary>
	/// Snapshot of the player's infinite-life state. It picks the restart button art and position,
	/// the restart confirm text and the life values sent with restarts and skips, and it is
	/// refreshed only in InitDisp, on stage dialog cancel and when the special store closes.
	/// </summary>
	bool mTmpInfiniteLife;

	ConfirmDialog mConfirmDialog;

	/// <summary>
	/// Used with the logical screen width in MapChangeEvent to place the incoming page just beside
	/// the visible area.
	/// </summary>
	private const int DLG_WIDTH = 620;

	private SeasonEventInfo mEventInfo;
	private SeasonEvent5DialogInfo mDialogInfo;
	private Event5SaveData mSave;

	/// <summary>
	/// Set by Init on first play, or when page 0 is the only playable page and has no route yet;
	/// EVENT_ROOT checks it before every other flag.
	/// </summary>
	private bool mTutorial;				//	チュートリアル(移動不能)
	private bool mAutoRestartFlag;		//	自動リスタートする

	/// <summary>
	/// Ask StampEvent to stamp reward cells crossed by the puzzle gain (mStampFlag) or by the map
	/// gain (mAfterStampFlag). Both are set in Init and by GetCookieRewardData, and are cleared by
	/// StampEvent.
	/// </summary>
	private bool mStampFlag = false;
	private bool mAfterStampFlag = false;
	/// <summary>
	/// Raised by StampEvent once every cookie gift is complete; CompStampEvent plays the completion
	/// animation and clears it.
	/// </summary>
	private bool mCompStampFlag = false;
	/// <summary>
	/// Passed to the reward view as the completed-wallpaper state. Init clears it when this visit's
	/// map gifts contain a wallpaper piece, and RootClearEvent updates the icon after the wallpaper
	/// dialog closes instead.
	/// </summary>
	private bool mCompWallpaper = false;

	//	チュートリアル管理系
	private bool mCookieTutorial = false;		//	クッキー取得チュートリアル
	private bool mFirstGoalTutorial = false;	//	初クリアチュートリアル
	private bool mMapOpenTutorial = false;		//	マップ解放チュートリアル
	private bool mMapBonusTutorial = false;		//	マップボーナスチュートリアル
	private bool mFirstLoseTutorial = false;	//	敗北チュートリアル
	private bool mRootCompTutorial = false;		//	ルートクリア演出

	/// <summary>
	/// Set by RootClearEvent when it completes the prologue tutorial; the cancel branch of
	/// OnStageDialogClosed consumes it and recolours the restart button.
	/// </summary>
	private bool mUnlockRestart = false;		//	チュートリアル完了時にリスを入りにする

	private bool mRestartFlag = false;			//	リスタートフラグ

	private bool mGetCookieFlag = false;		//	クッキーを取る
	private bool mGetAfterCookieFlag = false;	//	マップでクッキーを取る

	/// <summary>
	/// Makes EVENT_ROOT run RootPassEvent, which redraws the route and then arms mRootMoveFlag for
	/// the avatar walk.
	/// </summary>
	private bool mRootPassFlag;		//	ルートEVENT4にいったかフラグ
	private bool mRootMoveFlag;		//	ルート移動フラグ
	/// <summary>
	/// Set by the SKIP branch of OnStageDialogClosed so RootPassEvent starts the avatar from
	/// mSkipStageNo.
	/// </summary>
	private bool mRootSkipFlag;
	private bool mRootClearFlag;	//	ルートクリアフラグ
	/// <summary>
	/// Asks RootPassEvent to play the unlock effect on the new try stage, and makes MAP_READY start
	/// the map at mClearStageNo.
	/// </summary>
	private bool mStageOpenFlag;
	/// <summary>
	/// Only read in Init, where it turns on mTutorial.
	/// </summary>
	private bool mFirstPlay;		//	最初状況

	/// <summary>
	/// Starts at the pre-play count when a gain is to be animated, and GetCookieEvent adds each
	/// gain only after its animation, so StampEvent reads the count as it stands at that point.
	/// </summary>
	private int mCurrentCookieNum;		// 表示されているクッキー枚数

	private int mGetPuzzleCookieNum;	// ステージクッキー獲得数
	private int mGetMapCookieNum;		// マップクッキー獲得数
	private int mGetMapMedalNum;		// マップメダル獲得数

	/// <summary>
	/// Reward cells only, keyed by cookie threshold and filled by GetCookieRewardData in
	/// BuildDialog; StampEvent and GetNextPartnerCookieNum look rewards up here, so both need
	/// BuildDialog to have run.
	/// </summary>
	private System.Collections.Generic.SortedDictionary<int, CookieReward> giftTable;
	private JALTAROImage atlas;

	private float mFlickAngle = 0.0f;		// flick判定用の累積値
	/// <summary>
	/// Public so it can be tuned from the inspector. With the 0.05 factor in InputMapScrollCheck, a
	/// value of 5 needs more than 100 units of accumulated horizontal touch movement.
	/// </summary>
	public float mFlickAngleThreshold = 5f;
	/// <summary>
	/// Owned by this dialog: aborted when the app pauses and disposed in OnDestroy.
	/// </summary>
	private readonly WallpaperDownloader mWallpaperDownloader = new WallpaperDownloader();

	/// <summary>
	/// When true the slide-in is skipped: music stops without a fade, INIT_SOUND does not wait, and
	/// the flow goes straight to EVENT_ROOT.
	/// </summary>
	private bool mImmediateOpen = false;
	/// <summary>
	/// Real time at which the music was told to stop; INIT_SOUND and TERM_SOUND wait 0.5 seconds
	/// from it so the fade-out ends first.
	/// </summary>
	private float mBgmWaitTime = 0.0f;
	private const int BGM_CHANNEL = 0;

	/// <summary>
	/// Angle in degrees that drives the slide-out in MAP_LEAVE; MAP_ENTER sets it back to 0.
	/// </summary>
	private float mEnterAngle;

	/// <summary>
	/// Panel with sorting order 300 made in InitDisp. Popups, tutorial boards and effects are
	/// parented here, and HUD items are moved onto it during route selection so they draw above the
	/// selection effect.
	/// </summary>
	private UIPanel mFrontPanel;

	// それぞれの表示位置
	private const float DUMMY_PAGE_L_X = 95;
	private const float DUMMY_PAGE_R_X = -95;
	/// <summary>
	/// Offsets of a page that is sliding in or out, added to its off-screen position in
	/// MapChangeEvent.
	/// </summary>
	private const float DUMMY_PAGE_DIFF_Y = -55;
	/// <summary>
	/// Scale of a page at the start of its slide in; RootClearEvent also uses this value as a 0.75
	/// second wait.
	/// </summary>
	private const float DUMMY_SHEET_SCALE = 0.75f;
	/// <summary>
	/// Resting local position of the map view; MapChangeEvent animates around it and snaps the new
	/// view back to it.
	/// </summary>
	private Vector3 BASE_POS = new Vector3(0f, 150f, 0f);

	/// <summary>
	/// Resource paths relative to the theme folder, indexed by EVENT5_ANIM_INDEX.
	/// </summary>
	private readonly string[] EVENT5_ANIM_PATH = new string[]{
		"assets/efc_sn_ccc_A_ssa",
		"assets/text_complete_A_ssa",
		"assets/efc_playlevel_A_ssa"
	};
	/// <summary>
	/// Filled lazily by LoadAnimation and cleared in OnDestroy.
	/// </summary>
	private Dictionary<EVENT5_ANIM_INDEX, SsAnimation> AnimCache = new Dictionary<EVENT5_ANIM_INDEX, SsAnimation>();

	private OnDialogClosed mCloseDialogCallback;
	private CreateStageDialog mCreateStageDialogCallback;
	private LevelInfoDialog.OnDialogClosed mStageDialogClosedCallback;

	/// <summary>
	/// Added to mBaseDepth for every popup this dialog opens so it draws above the map and HUD.
	/// </summary>
	private readonly int DIALOG_DEPTH_OFFSET = 10;

	/// <summary>
	/// Added when HUD items move onto the front panel for route selection and subtracted when they
	/// move back; the two moves must stay paired or the depths drift.
	/// </summary>
	private readonly int SPRITE_DEPTH_OFFSET = 15;

	/// <summary>
	/// Most flying cookie sprites spawned per gain, and the size of the angle table; with an odd
	/// value the last table entry would stay 0.
	/// </summary>
	private readonly int EFFECT_COOKIE_NUM = 20;

	private View_DungeonMap mDungeonMap;
	private View_DungeonReward mDungeonReward;
	private View_SpecialSalleIcon mSpecialSalleIcon;

	private UIImageButton mRestartButton;
	private UIImageButton mCancelButton;
	private UIImageButton mHowToButton;

	private UIImageButton mArrowL;
	private UIImageButton mArrowR;

	private UISprite mArrowLock;

	/// <summary>
	/// State machine for the whole dialog; Update reads it each frame and ends the frame with
	/// mState.Update.
	/// </summary>
	private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);
	/// <summary>
	/// Tap handlers bound to the Did* methods in BuildDialog; the public On* entry points call
	/// through them, so taps before BuildDialog do nothing.
	/// </summary>
	private Action<GameObject> mDidTapRestartEvent;
	private Action<GameObject> mDidTapArrowEvent;
	private Action mDidTapSkipEvent;
	private Action<GameObject> mDidTapCloseEvent;
	private Action<GameObject, GameObject> mDidTapHowToEvent;

	/// <summary>
	/// Set in OnDestroy so wallpaper download and error callbacks that arrive later return early.
	/// </summary>
	private bool isDestroyed;

	/////////////////////

	private SeasonEvent5Dialog.CHANGE_TYPE mChangeType = SeasonEvent5Dialog.CHANGE_TYPE.NONE;

	/// <summary>
	/// mSelectRootNo is the route shown or being chosen, mOldRootNo the route restored on cancel,
	/// and mInvalidRootNo is passed to the map's selection effect; RootSelectStart sets it to the
	/// current route, or to -1 when every route is allowed.
	/// </summary>
	int mSelectRootNo = -1;
	int mOldRootNo = -1;
	int mInvalidRootNo = -1;

	/// <summary>
	/// Route and first unpassed stage chosen by AppealRoot; DecideRoot writes both to the save.
	/// </summary>
	private int mAppealRoot = -1;
	private int mAppealStage = -1;

	/// <summary>
	/// Reward cell index set by Init after a route clear that brought map gifts, and passed to the
	/// map view; MapChangeEvent clears it so only the first page built shows it.
	/// </summary>
	private int mGetMapRewardID = -1;
	/// <summary>
	/// Stage the avatar walks from in RootMoveEvent; -1 makes it leave the map and re-enter at the
	/// route start.
	/// </summary>
	private int mBeforeStageNo = -1;
	/// <summary>
	/// Try stage recorded by DidTapSkip before the try stage is moved on.
	/// </summary>
	private int mSkipStageNo = -1;
	/// <summary>
	/// Try stage cleared in the last play, saved by Init before the try stage advances; -1 when
	/// there is none.
	/// </summary>
	private int mClearStageNo = -1;

	/// <summary>
	/// Replaced by Init with the lists handed in, which may be null. The map list drives
	/// RootClearEvent and the two cookie lists gate gift display in StampEvent.
	/// </summary>
	private List<GiftItem> mMapGiftItemList = new List<GiftItem>();
	private List<GiftItem> mCookieGiftItemList = new List<GiftItem>();
	private List<GiftItem> mAfterCookieGiftItemList = new List<GiftItem>();

	/// <summary>
	/// Strip entries in ascending threshold order, built by GetCookieRewardData; StampEvent finds a
	/// cell's strip index here by its cookie count.
	/// </summary>
	private List<SeasonEvent5RewatdData> rewlist = new List<SeasonEvent5RewatdData>();

	HelpPageController mHowToPage;
	/// <summary>
	/// Handle of the running RootSelectEvent so DidTapClose can stop it.
	/// </summary>
	Coroutine mRootSelectCoroutine;
	private ROOTSELECT_RESULT mRootSelectResult = ROOTSELECT_RESULT.NONE;
	/// <summary>
	/// State to return to after the wallpaper or error dialog, stored as an int.
	/// </summary>
	private int mPrevStatusWallpaper;

	//--------------------------------------------------------------------------

	void OnDestroy()
	{
		// Releases the event atlas loaded in Start.
		SDGraphics.UnloadImages(Res.IMAGE.EVENT);

		AnimCache.Clear();

		// isDestroyed is set here so callbacks still pending from the downloader ignore
		// themselves.
		mWallpaperDownloader.Dispose();
		isDestroyed = true;
	}

	public override void Start()
	{
		// The atlas path is built from the theme name; a theme named X loads Animation/X/XAtlas.
		EventThemeData data = SingletonMonoBehaviour<GameMain>.Instance.GetEventThemeData(mEventInfo.eventBaseInfo);
		String path = string.Format("Animation/{0}/{1}Atlas", data.Name, data.Name);
		atlas = SDGraphics.LoadImage(Res.IMAGE.EVENT, path, true);

		// Every animation index is preloaded with this theme data, so later LoadAnimation calls
		// are served from AnimCache.
		SeasonEvent5Dialog.EVENT5_ANIM_INDEX[] values = Enum.GetValues(typeof(EVENT5_ANIM_INDEX)) as EVENT5_ANIM_INDEX[];
		for (int i = 0; i < values.Length; i++)
		{
			LoadAnimation(values[i], data);
		}

		// Camera InputMapScrollCheck uses to turn touch positions into world points; it is found
		// by name, so a scene object named Camera must exist.
		mCamera = GameObject.Find("Camera").GetComponent<Camera>();
		base.Start();
	}

	public override void Update()
	{
		// The sale icon is turned off every frame and turned back on only in MAIN below, so it
		// reacts only while the dialog is idle.
		if (mSpecialSalleIcon != null)
		{
			mSpecialSalleIcon.UpdateEnable = false;
		}
		base.Update();

		switch (mState.GetStatus())
		{
		case STATE.INIT:
			// With the slide-in the current music fades over 0.5 seconds; an immediate open cuts
			// it.
			if (mImmediateOpen == false)
			{
				mGame.Sound.StopMusic(BGM_CHANNEL, 0.5f, true);
			}
			else
			{
				mGame.Sound.StopMusic(BGM_CHANNEL, 0.0f, true);
			}
			mBgmWaitTime = Time.realtimeSinceStartup;
			// The map music has been stopped here, so the game is told to play it again later.
			mGame.mNeedReplayBGMAtMap = true;
			// The map view is built before the sound state so it is in place when the dungeon
			// track starts.
			mState.Change(STATE.MAP_READY);
			break;

		case STATE.INIT_SOUND:
			if (mImmediateOpen == false)
			{
				// Waits until 0.5 seconds of real time have passed since INIT so the fade-out ends
				// before the new track starts.
				if (Time.realtimeSinceStartup - mBgmWaitTime < 0.5f)
				{
					break;
				}
			}
			mGame.Sound.PlayMusic("Sound/bgmDungeon.mp3", BGM_CHANNEL, true, true);
			mGame.Sound.SetMusicVolume(1.0f, BGM_CHANNEL);

			// An immediate open is already on screen, so it goes straight to event handling;
			// otherwise MAP_ENTER plays the open animation first.
			if (mImmediateOpen == true)
			{
				mState.Change(STATE.EVENT_ROOT);
			}
			else
			{

				mState.Change(STATE.MAP_ENTER);
			}
			break;

		case STATE.EVENT_ROOT:
			// The order of this chain is the play order of the presentations. Each coroutine
			// clears its own flag and changes back here, so the next flag is picked on a later
			// frame, and MAIN is reached only when every flag is clear.
			if (mTutorial)
			{
				mState.Change(STATE.EVENT_FIRSTTUTORIAL);
			}
			else if(mRestartFlag == true
				&& mGetAfterCookieFlag == false
				&& mAfterStampFlag == false
				&& mCompStampFlag == false
				&& mFirstGoalTutorial == false
				&& mRootCompTutorial == false)
			{
				//	クリアした時以外での最初の入力値はなしゲームからの帰還
				//	演出スルーしてきたらリスタートさせない
				mState.Change(STATE.EVENT_ROOTSELECT);
				// The handle is kept so DidTapClose can stop route selection before it ends.
				mRootSelectCoroutine = StartCoroutine(RootSelectEvent());
			}
			else if (mGetCookieFlag == true)
			{
				mState.Change(STATE.EVENT_GETCOOKIE);
			}
			else if (mCookieTutorial == true)
			{
				mState.Change(STATE.EVENT_COOKIETUTORIAL);
			}
			else if (mStampFlag == true)
			{
				mState.Change(STATE.EVENT_STAMP);
			}
			else if(mCompStampFlag == true)
			{
				mState.Change(STATE.EVENT_COMP_STAMP);
			}
			else if (mMapBonusTutorial == true)
			{
				mState.Change(STATE.EVENT_MAPBONUSNTUTORIAL);
			}
			else if (mRootPassFlag == true)
			{
				mState.Change(STATE.EVENT_ROOTPASS);
			}
			else if (mRootMoveFlag == true)
			{
				mState.Change(STATE.EVENT_ROOTMOVE);
			}
			else if (mRootClearFlag == true)
			{
				mState.Change(STATE.EVENT_ROOTCLEAR);
			}
			else if (mGetAfterCookieFlag == true)
			{
				mState.Change(STATE.EVENT_GETAFTERCOOKIE);
			}
			else if (mAfterStampFlag == true)
			{
				mState.Change(STATE.EVENT_AFTER_STAMP);
			}
			else if (mFirstGoalTutorial == true)
			{
				mState.Change(STATE.EVENT_FIRSTGOALTUTORIAL);
			}
			else if (mFirstLoseTutorial == true)
			{
				mState.Change(STATE.EVENT_FIRSTLOSETUTORIAL);
			}
			else if (mRootCompTutorial == true)
			{
				mState.Change(STATE.EVENT_ROOTCOMPTUTORIAL);
			}
			else if (mAutoRestartFlag == true)
			{
				mState.Change(STATE.EVENT_AUTORESTART);
			}
			else if (mMapOpenTutorial == true)
			{
				mState.Change(STATE.EVENT_MAPOPENTUTORIAL);
			}
			else
			{
				// With nothing pending, the per-visit gain counters go back to zero, so later
				// reads such as StampEvent's baseline start from zero.
				mGetPuzzleCookieNum = 0;
				mGetMapCookieNum = 0;
				mGetMapMedalNum = 0;
				mState.Change(STATE.MAIN);
			}
			break;

		case STATE.EVENT_FIRSTTUTORIAL:
			// Each launcher changes to EVENT_PLAY before starting its coroutine so the switch does
			// not start it twice on the next frame.
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(TutoFirstPlayEvent());
			break;

		case STATE.EVENT_COOKIETUTORIAL:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(TutoCookieEvent());
			break;

		case STATE.EVENT_FIRSTGOALTUTORIAL:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(TutoFirstGoalEvent());
			break;

		case STATE.EVENT_MAPOPENTUTORIAL:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(TutoMapOpenEvent());
			break;

		case STATE.EVENT_MAPBONUSNTUTORIAL:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(TutoMapBonusEvent());
			break;

		case STATE.EVENT_FIRSTLOSETUTORIAL:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(TutoFirstLoseEvent());
			break;

		case STATE.EVENT_ROOTCOMPTUTORIAL:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(TutoRootCompEvent());
			break;

		case STATE.EVENT_ROOTSELECT:
			// While RootSelectEvent waits, a flick only records a page-change result; the
			// coroutine restores the HUD and performs the page change itself.
			if (mRestartFlag == true)
			{
				if (mRootSelectResult == ROOTSELECT_RESULT.NONE)
				{
					CHANGE_TYPE changeType = InputMapScrollCheck();
					if (changeType == CHANGE_TYPE.PREV)
					{
						mRootSelectResult = ROOTSELECT_RESULT.MAP_CHANGE_L;
					}
					else if (changeType == CHANGE_TYPE.NEXT)
					{
						mRootSelectResult = ROOTSELECT_RESULT.MAP_CHANGE_R;
					}
				}
			}
			break;

		case STATE.EVENT_GETCOOKIE:
			mState.Change(STATE.EVENT_PLAY);
			// true animates the puzzle cookies and false the cookies picked up on the map.
			StartCoroutine(GetCookieEvent(true));
			break;

		case STATE.EVENT_GETAFTERCOOKIE:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(GetCookieEvent(false));
			break;

		case STATE.EVENT_ROOTPASS:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(RootPassEvent());
			break;

		case STATE.EVENT_ROOTMOVE:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(RootMoveEvent());
			break;

		case STATE.EVENT_ROOTCLEAR:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(RootClearEvent());
			break;

		case STATE.EVENT_STAMP:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(StampEvent(true));
			break;

		case STATE.EVENT_AFTER_STAMP:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(StampEvent(false));
			break;

		case STATE.EVENT_COMP_STAMP:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(CompStampEvent());
			break;

		case STATE.EVENT_AUTORESTART:
			mState.Change(STATE.EVENT_PLAY);
			// AutoRestartEvent runs at once, not as a coroutine. When the page is free,
			// RootSelectStart inside it resets the state to EVENT_ROOT, overriding the EVENT_PLAY
			// set just above.
			AutoRestartEvent();
			break;

		case STATE.EVENT_PLAY:
			// Idle while a coroutine owns the flow.
			break;

		case STATE.MAIN:
			{
				// フリック移動の判定
				CHANGE_TYPE changeType = InputMapScrollCheck();
				if (changeType != CHANGE_TYPE.NONE)
				{
					UpdatePageNo(changeType);
				}

				if (mSpecialSalleIcon != null)
				{
					mSpecialSalleIcon.UpdateEnable = true;
				}
			}
			break;

		case STATE.MAP_CHANGE:
			// Starts the slide once and moves to MAP_CHANGING; ChangeMap changes to EVENT_ROOT
			// when the slide ends.
			switch (mChangeType)
			{
			case CHANGE_TYPE.PREV:
				StartCoroutine(ChangeMap(CHANGE_TYPE.PREV));
				break;

			case CHANGE_TYPE.NEXT:
				StartCoroutine(ChangeMap(CHANGE_TYPE.NEXT));
				break;
			}
			mState.Change(STATE.MAP_CHANGING);
			break;

		case STATE.WAIT:
		// These states are ended by callbacks: stage dialog close, confirm dialogs and wallpaper
		// dialogs.
		case STATE.STAGE_READY:
		case STATE.MAP_CHANGING:
			break;

		case STATE.MAP_READY:
			// Rebuilds the map view for the current page. The start stage is the try stage when a
			// route is chosen, or the last played level after a route clear; an opened stage
			// overrides both, so with mClearStageNo 2 the avatar appears on stage 2 even though
			// Init has already moved the try stage on.
			if (mDungeonMap != null)
			{
				SDGraphics.SafeDestroy(mDungeonMap.gameObject);
				mDungeonMap = null;
			}

			int startStage = -1;
			int appealStage = -1;
			if (mSave.IsOpenSheet(mSelectPageNo) == true && mSave.SelectRootIndexs[mSelectPageNo] >= 0)
			{
				startStage = mSave.GetTryStageIndex(mSelectPageNo);
				if (this.mRootClearFlag == true && appealStage == -1)
				{
					startStage = mSave.LastPlayLevel;
				}
			}
			if (mSave.IsOpenSheet(mSelectPageNo) == true && this.mStageOpenFlag == true && this.mClearStageNo >= 0)
			{
				startStage = this.mClearStageNo;
			}
			appealStage = startStage;
			// Taps on routes and stages come back through DidTapRootEvent and DidTapStageEvent.
			mDungeonMap = View_DungeonMap.Create(gameObject, mDialogInfo, mSave, LoadAnimation(EVENT5_ANIM_INDEX.PLAYLEVEL_EFFECT),
				mSelectPageNo, mSelectRootNo, mGetMapRewardID, startStage, appealStage, atlas, mBaseDepth, DidTapRootEvent, DidTapStageEvent);
			mDungeonMap.transform.localPosition = BASE_POS;

			// The arrows are created only here, so UpdateArrow, DispOffArrow and RootSelectEvent
			// depend on MAP_READY having run.
			CreateArrow();

			mState.Change(STATE.INIT_SOUND);
			break;

		case STATE.MAP_ENTER:
			// MAP_ENTER is reached from INIT_SOUND when the dialog slides in.
			mEnterAngle = 0;
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(MapEnterEvent());
			break;

		case STATE.MAP_LEAVE:
			// IsChanged marks the first frame in this state, where the angle starts at 90.
			if (mState.IsChanged())
			{
				mEnterAngle = 90;
			}
			// The angle falls from 90 to 0 at 180 degrees per second, so the slide takes 0.5
			// seconds; x = (1 - sin(angle)) * -1024 goes from 0 at 90 degrees to -1024 at 0.
			mEnterAngle -= Time.deltaTime * 180;
			if (mEnterAngle <= 0)
			{
				mEnterAngle = 0;
				// Reset to MAIN before Close so this branch does not run again on the next frame.
				mState.Reset(STATE.MAIN, true);
				Close();
			}
			float x = (1 - Mathf.Sin(mEnterAngle * Mathf.Deg2Rad)) * -1024;
			gameObject.transform.localPosition = new Vector3(x, 230, 0.1f);
			break;
		case STATE.HOWTO:
			break;

		case STATE.TERM_WAIT:
			break;

		case STATE.TERM:
			// Entered from OnCloseFinished; the music fades out and TERM_SOUND waits 0.5 seconds
			// before TERM_END.
			mGame.Sound.StopMusic(BGM_CHANNEL, 0.5f, true);
			mBgmWaitTime = Time.realtimeSinceStartup;
			mGame.mNeedReplayBGMAtMap = true;
			mState.Change(STATE.TERM_SOUND);
			break;
		case STATE.TERM_SOUND:
			if (Time.realtimeSinceStartup - mBgmWaitTime < 0.5f)
			{
				break;
			}
			mState.Change(STATE.TERM_END);
			break;

		case STATE.TERM_END:
			// The close callback runs before the GameObject is destroyed, so the owner still sees
			// the dialog inside it.
			if (mCloseDialogCallback != null)
			{
				mCloseDialogCallback();
			}
			GameObject.Destroy(gameObject);
			break;
		}
		// Called once per frame after the switch; MAP_LEAVE relies on IsChanged to spot its first
		// frame.
		mState.Update();
	}

	/// <summary>
	/// Coroutine started from MAP_CHANGE. It plays the page slide and returns to EVENT_ROOT; if the
	/// new page is open and has no decided try stage, it also raises mAutoRestartFlag in the same
	/// frame, so the dispatcher starts route selection there on its next run.
	/// </summary>
	private IEnumerator ChangeMap(CHANGE_TYPE type)
	{
		if (mDungeonMap == null)
		{
			mState.Change(STATE.EVENT_ROOT);
			yield break;
		}
		yield return StartCoroutine(MapChangeEvent(type));
		mState.Change(STATE.EVENT_ROOT);

		if (mSave.IsOpenSheet(mSelectPageNo) == false)
		{
			yield break;
		}

		if (IsFreeRootSelect(mSelectPageNo))
		{
			this.mAutoRestartFlag = true;
		}

		yield break;
	}

	/// <summary>
	/// Builds the view for mSelectPageNo, which must already be updated, and slides it in over 0.3
	/// seconds while the old view slides out to the other side; the old view is destroyed
	/// afterwards. With a logical width of 640, NEXT starts the new page (640 + 620) / 2 - 95 = 535
	/// units to the right and 55 below BASE_POS at 0.75 scale.
	/// </summary>
	private IEnumerator MapChangeEvent(CHANGE_TYPE type)
	{
		if (mDungeonMap == null)
		{
			yield break;
		}

		PlaySE(Res.SOUND_INDEX.SE_MAP_PAGE);

		float time = 0.0f;
		Vector2 logScreen = Util.LogScreenSize();

		// Arrows are hidden during the slide and redrawn by UpdateArrow once the new page is in
		// place.
		DispOffArrow();
		Vector3 MAP_BASE_OFFSET;

		if (type == CHANGE_TYPE.PREV)
		{
			MAP_BASE_OFFSET = new Vector3(-(logScreen.x + DLG_WIDTH) / 2 + DUMMY_PAGE_L_X, 0, 0);
		}
		else if (type == CHANGE_TYPE.NEXT)
		{
			MAP_BASE_OFFSET = new Vector3((logScreen.x + DLG_WIDTH) / 2 + DUMMY_PAGE_R_X, 0, 0);
		}
		else
		{
			MAP_BASE_OFFSET = new Vector3(-(logScreen.x + DLG_WIDTH) / 2 + DUMMY_PAGE_L_X, 0, 0);
		}

		View_DungeonMap OldDungeonMap = mDungeonMap;
		int appealStage = -1;
		int avaterPos = -1;
		// The avatar and highlight use the page's try stage only when the page is open and has a
		// chosen route; otherwise both stay -1.
		if (mSave.IsOpenSheet(mSelectPageNo) == true && mSave.SelectRootIndexs[mSelectPageNo] >= 0)
		{
			appealStage = mSave.GetTryStageIndex(mSelectPageNo);
			avaterPos = appealStage;
		}
		// The reward cell highlight set by Init belongs only to the first page built, so it is
		// cleared before the new view is made.
		mGetMapRewardID = -1;
		mDungeonMap = View_DungeonMap.Create(gameObject, mDialogInfo, mSave, LoadAnimation(EVENT5_ANIM_INDEX.PLAYLEVEL_EFFECT),
			mSelectPageNo, mSave.SelectRootIndexs[mSelectPageNo], mGetMapRewardID, appealStage, avaterPos, atlas, mBaseDepth, DidTapRootEvent, DidTapStageEvent);
		mDungeonMap.transform.localScale = new Vector3(DUMMY_SHEET_SCALE, DUMMY_SHEET_SCALE, 1);


		Vector3 DummyPos = new Vector3(0, DUMMY_PAGE_DIFF_Y, 0);

		while (time < 0.3f)
		{
			float angle = 90.0f + (90.0f * time / 0.3f);
			if (angle > 180.0f)
			{
				angle = 180.0f;
			}

			// rate falls from 1 to 0: the new view moves from its offset to BASE_POS and grows
			// from 0.75 to 1, while the old view moves to the opposite offset and shrinks from 1
			// to 0.75.
			float rate = 1.0f - time / 0.3f;
			mDungeonMap.transform.localPosition = BASE_POS + (MAP_BASE_OFFSET + DummyPos) * rate;
			OldDungeonMap.transform.localPosition = BASE_POS + (-MAP_BASE_OFFSET + DummyPos) * (1 - rate);

			float oldScale = DUMMY_SHEET_SCALE + ((1.0f - DUMMY_SHEET_SCALE) * (1 - rate));
			float newScale = DUMMY_SHEET_SCALE + ((1.0f - DUMMY_SHEET_SCALE) * rate);
			mDungeonMap.transform.localScale = new Vector3(oldScale, oldScale, 1);
			OldDungeonMap.transform.localScale = new Vector3(newScale, newScale, 1);

			// Time is added after the yield, so the loop may end before rate reaches 0; the
			// position and scale are snapped below.
			yield return null;
			time += Time.deltaTime;
		}

		mDungeonMap.transform.localPosition = BASE_POS;
		mDungeonMap.transform.localScale = Vector3.one;

		if (OldDungeonMap != null)
		{
			SDGraphics.SafeDestroy(OldDungeonMap.gameObject);
			OldDungeonMap = null;
		}


		// The arrows and the restart button colour depend on the new page number.
		UpdateArrow();
		UpdateRestartButtonColor(mSelectPageNo);


		yield break;
	}

	//--------------------------------------------------------------------------

	/**
	 * 初期化.
	 */
	public override void BuildDialog()
	{
		// Reads mSave, mDialogInfo and mCurrentCookieNum, which Init sets, so Init has to run
		// first.
		InitDisp();

		//--------------------------
		mDidTapRestartEvent = DidTapRestart;
		mDidTapSkipEvent = DidTapSkip;
		mDidTapArrowEvent = DidTapArrow;
		mDidTapCloseEvent = DidTapClose;
		mDidTapHowToEvent = DidTapHowTo;

		// Besides the reward table, this call can raise mStampFlag or mAfterStampFlag for map-open
		// cells crossed during this visit.
		giftTable = GetCookieRewardData(mCurrentCookieNum, out rewlist);
		// The strip opens at the first entry whose bStamped is false, or at the last entry when
		// every entry is stamped; with stamped, stamped, open it opens at index 2.
		int SetIndex = rewlist.Count - 1;
		for (int i = 0; i < rewlist.Count; ++i)
		{
			if (!rewlist[i].bStamped)
			{
				SetIndex = i;
				break;
			}
		}
		// True when no partner reward is left above the current count.
		bool bMaxCookie = (GetNextPartnerCookieNum(mCurrentCookieNum) == 0) ? true : false;
		mDungeonReward = View_DungeonReward.Create(gameObject, mDialogInfo, mSave, rewlist, SetIndex, mCurrentCookieNum, (mStampFlag || mAfterStampFlag) , bMaxCookie, mCompWallpaper, atlas, mBaseDepth+5, (GameObject go) => DidTapWallpaper(go));
		mDungeonReward.transform.localPosition = new Vector3(0, -600, 0);
	}

	//--------------------------------------------------------------------------

	public void SetCloseDialogCallback(OnDialogClosed callback)
	{
		// Called once by the owner; TERM_END invokes it.
		mCloseDialogCallback = callback;
	}

	//--------------------------------------------------------------------------

	public override void OnCloseFinished()
	{
		// Called after the close animation ends; TERM then fades the music and finishes the
		// teardown.
		mState.Reset(STATE.TERM, true);
	}

	//--------------------------------------------------------------------------

	public override void OnBackKeyPress()
	{
		// The back key follows the close button path, including its state checks.
		OnCancelPushed(null);
	}

	//--------------------------------------------------------------------------

	public void OnCancelPushed(GameObject go)
	{
		if (mDidTapCloseEvent != null)
		{
			mDidTapCloseEvent(go);
		}
	}

	//--------------------------------------------------------------------------

	public void SetCreateStageDialogCallback(CreateStageDialog callback)
	{
		mCreateStageDialogCallback = callback;
	}

	//--------------------------------------------------------------------------

	public void SetStageDialogClosedCallback(LevelInfoDialog dialog, LevelInfoDialog.OnDialogClosed callback)
	{
		// Keeps the owner's callback and points the stage dialog at OnStageDialogClosed, which
		// forwards to it and then updates this dialog's state.
		if (dialog != null)
		{
			mStageDialogClosedCallback = callback;
			dialog.SetClosedCallback(OnStageDialogClosed);
		}
	}

	//--------------------------------------------------------------------------

	public void OnStageDialogClosed(LevelInfoDialog.SELECT_ITEM selectItem)
	{
		// Ignores closes unless the stage dialog was opened from here, which leaves the state in
		// STAGE_READY.
		if (mState.GetStatus() != STATE.STAGE_READY)
		{
			return;
		}
		JALTAROLog.I("OnStageDialogClosed");
		if (mStageDialogClosedCallback != null)
		{
			mStageDialogClosedCallback(selectItem);
		}

		// PLAY waits in WAIT for the owner to start the stage. SKIP sets the pass flags so
		// EVENT_ROOT plays the pass, unlock and avatar walk for the stage DidTapSkip already
		// advanced past.
		if (selectItem == LevelInfoDialog.SELECT_ITEM.PLAY)
		{
			mState.Reset(STATE.WAIT, true);
		}
		else if (selectItem == LevelInfoDialog.SELECT_ITEM.SKIP)
		{
			this.mRootSkipFlag = true;
			this.mRootPassFlag = true;
			this.mStageOpenFlag = true;
			mState.Reset(STATE.EVENT_ROOT, true);
		}
		else
		{
			// The player cancelled. The life state is read again because it may have changed
			// while the stage dialog was open, and the restart button art depends on it.
			mSave.SetPlayCanSelInfo();
			mTmpInfiniteLife = mGame.mPlayer.InfiniteLife;
			string restartButtonName = GetRestartButtonName();
			Util.SetImageButtonInfo(mRestartButton, restartButtonName, restartButtonName, restartButtonName, mBaseDepth + 1, GetRestartButtonPos(), Vector3.one);

			mState.Reset(SeasonEvent5Dialog.STATE.MAIN, true);
			// Consumes the flag set by RootClearEvent so the recolour happens once.
			if (this.mUnlockRestart)
			{
				this.mUnlockRestart = false;
				UpdateRestartButtonColor(mSelectPageNo);
			}
		}
	}

	//--------------------------------------------------------------------------

	public void SetStageDialogSkipedCallback(LevelInfoDialog dialog)
	{
		if (dialog != null)
		{
			dialog.SetLevelSkipedCallback(OnStageDialogSkiped);
		}
	}

	//--------------------------------------------------------------------------

	public void OnStageDialogSkiped()
	{
		// Forwards to DidTapSkip, which only acts in STAGE_READY.
		if (mDidTapSkipEvent != null)
		{
			mDidTapSkipEvent();
		}
	}

	//--------------------------------------------------------------------------

	private IEnumerator RootSelectEvent()
	{
		// Lifts the active arrows, the lock, the close and how-to buttons and the reward board
		// onto the front panel so they draw above the selection effect, waits for a result, then
		// moves each back with the opposite depth change. The active flags are read first so only
		// items that were moved are moved back.
		bool activeArrowL = mArrowL.gameObject.activeSelf;
		bool activeArrowR = mArrowR.gameObject.activeSelf;
		bool activeArrowLockL = mArrowLock.gameObject.activeSelf;

		//	フレームに表示順を変更
		if (activeArrowL)
		{
			this.SetHudParent(mArrowL, mFrontPanel.transform, SPRITE_DEPTH_OFFSET);
		}
		if (activeArrowR)
		{
			this.SetHudParent(mArrowR, mFrontPanel.transform, SPRITE_DEPTH_OFFSET);
		}
		if (activeArrowLockL)
		{
			this.SetHudParent(mArrowLock, mFrontPanel.transform, SPRITE_DEPTH_OFFSET);
		}
		this.SetHudParent(mCancelButton, mFrontPanel.transform, SPRITE_DEPTH_OFFSET);
		this.SetHudParent(mHowToButton, mFrontPanel.transform, SPRITE_DEPTH_OFFSET);

		this.SetCookieRewardParent(true);
		// The same arguments with false turn the selection effect off again below.
		mDungeonMap.SetRootSellectEffect(mFrontPanel.transform, 4, mInvalidRootNo, true, false);

		while (mRootSelectResult == ROOTSELECT_RESULT.NONE)
		{
			yield return null;
		}
		//	フレームの順序を張り直す
		if (activeArrowL)
		{
			this.SetHudParent(mArrowL, gameObject.transform, -SPRITE_DEPTH_OFFSET);
		}
		if (activeArrowR)
		{
			this.SetHudParent(mArrowR, gameObject.transform, -SPRITE_DEPTH_OFFSET);
		}
		if (activeArrowLockL)
		{
			this.SetHudParent(mArrowLock, gameObject.transform, -SPRITE_DEPTH_OFFSET);
		}
		this.SetHudParent(mCancelButton, gameObject.transform, -SPRITE_DEPTH_OFFSET);
		this.SetHudParent(mHowToButton, gameObject.transform, -SPRITE_DEPTH_OFFSET);

		this.SetCookieRewardParent(false);
		mDungeonMap.SetRootSellectEffect(mFrontPanel.transform, 4, mInvalidRootNo, false, false);

		// Cleared so EVENT_ROOT does not enter selection again on its next pass.
		mRestartFlag = false;
		if (mRootSelectResult == ROOTSELECT_RESULT.SELECTED)
		{
			// The chosen route is previewed for 1.5 seconds. A page with a decided try stage costs
			// a life to restart, so the heart confirm opens; a free page only asks to confirm the
			// route.
			AppealRoot();
			yield return new WaitForSeconds(1.5f);
			// EVENT_ROOT is set first because both confirm creators then reset the state to WAIT.
			mState.Change(STATE.EVENT_ROOT);
			if (!IsFreeRootSelect(mSelectPageNo))
			{
				CreateConfrimDispHeartDialog(OnConfrimDispHeartDialogClosed);
			}
			else
			{
				CreateConfrimRootDialog(OnConfrimRootDialogClosed);
			}
		}
		else
		{
			// On a page-change result the old route is restored before the page changes.
			CancelRoot();
			mState.Change(STATE.EVENT_ROOT);
			if (mRootSelectResult == ROOTSELECT_RESULT.MAP_CHANGE_L)
			{
				UpdatePageNo(CHANGE_TYPE.PREV);
			}
			else if (mRootSelectResult == ROOTSELECT_RESULT.MAP_CHANGE_R)
			{
				UpdatePageNo(CHANGE_TYPE.NEXT);

			}
		}
		mRootSelectCoroutine = null;
	}

	/// <summary>
	/// Picks the stage the avatar starts from: the last played level after a route clear, the
	/// skipped stage after a skip, or the stage just cleared. It then redraws the route, plays the
	/// unlock effect on the new try stage when a stage opened, and hands over to RootMoveEvent
	/// through mRootMoveFlag.
	/// </summary>
	private IEnumerator RootPassEvent()
	{
		if (mRootClearFlag)
		{
			mBeforeStageNo = mSave.LastPlayLevel;
		}
		else if (mRootSkipFlag)
		{
			mBeforeStageNo = mSkipStageNo;
		}
		else if (this.mStageOpenFlag == true && this.mClearStageNo >= 0)
		{
			mBeforeStageNo = this.mClearStageNo;
		}

		mDungeonMap.UpdateRoot(mSelectPageNo, mSelectRootNo, mSave.GetTryStageIndex(mSelectPageNo));

		if (mStageOpenFlag)
		{
			mStageOpenFlag = false;
			UIImageButton Button = mDungeonMap.GetStageButton(mSave.GetTryStageIndex(mSelectPageNo));
			if (Button != null)
			{
				OneShotAnime_UI Anim = Util.CreateOneShotAnimeUI("OpenEffect", Res.ANIMATION_INDEX.EFFECT_LEVEL_UNLOCK, null, null, Button.gameObject, Vector3.zero, Vector3.one);
				// The effect is drawn at the stage button's own depth.
				Anim._sprite.depth = Button.target.depth;

				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_UNLOCK);
			}
		}

		mRootPassFlag = false;
		mRootSkipFlag = false;
		mRootMoveFlag = true;
		mState.Change(STATE.EVENT_ROOT);
		yield break;
	}

	/// <summary>
	/// Walks the avatar along the chosen route. With mBeforeStageNo -1, a newly decided route, the
	/// avatar leaves the map and re-enters at the route start; otherwise it starts from the cell of
	/// mBeforeStageNo. It then follows GetRoute up to and including the try stage cell, or the
	/// whole route when no try stage is left.
	/// </summary>
	private IEnumerator RootMoveEvent()
	{
		bool moveFinished = false;

		//	仕込んでない要素が間で動くためにZ値で考える
		mDungeonMap.SetMapMoveDepth();

		if (mBeforeStageNo == -1)
		{
			moveFinished = false;
			mDungeonMap.OutMapAvater(() =>
				{
					moveFinished = true;
				});

			while (!moveFinished)
			{
				yield return null;
			}
		}
		// Stage cells are matched by Type minus 4, as in AppealRoot and Init; with mBeforeStageNo
		// 2 the walk starts from the cell whose Type is 6.
		List<DungeonCell> stages = mDialogInfo.DungeonMap[mSelectPageNo].GetOnRootStageCell(mSelectRootNo);
		DungeonCell startCell = mDialogInfo.DungeonMap[mSelectPageNo].GetStartPoint(mSelectRootNo);
		foreach (DungeonCell cell in stages)
		{
			// Type:EVENT4+Cellの順番
			if ((int)cell.Type == 4 + mBeforeStageNo)
			{
				startCell = cell;
				break;
			}
		}
		if (mBeforeStageNo == -1)
		{
			moveFinished = false;
			mDungeonMap.InMapAvater(startCell, () =>
				{
					moveFinished = true;
				});

			while (!moveFinished)
			{
				yield return null;
			}
		}

		List<DungeonCell> relayCell = new List<DungeonCell>(10);

		List<DungeonCell> routes = mDialogInfo.DungeonMap[mSelectPageNo].GetRoute(startCell);

		int targetStage = mSave.GetTryStageIndex(mSelectPageNo);
		foreach (DungeonCell cell in routes)
		{
			relayCell.Add(cell);
			// A target of -1 means every stage is passed, so the avatar walks the whole route.
			if (targetStage >= 0 && (int)cell.Type == 4 + targetStage)
			{
				break;
			}
		}

		moveFinished = false;
		mDungeonMap.UpdateAvater(relayCell, () =>
			{
				moveFinished = true;
			});

		while (!moveFinished)
		{
			yield return null;
		}

		mDungeonMap.ResetMapMoveDepth();

		int tryStage = mSave.GetTryStageIndex(mSelectPageNo);
		// With a try stage left the stage dialog opens at once, unless the map-open tutorial is
		// pending, which runs first and opens the stage itself. With none left the route is
		// complete and RootClearEvent follows.
		if (tryStage >= 0)
		{
			if (mMapOpenTutorial)
			{
				mState.Reset(STATE.EVENT_ROOT, false);
			}
			else
			{
				// Reset to MAIN is needed because DidTapStageEvent only acts in MAIN.
				mState.Reset(STATE.MAIN, true);
				DidTapStageEvent(tryStage);
			}
		}
		else
		{
			mRootClearFlag = true;
			mState.Change(STATE.EVENT_ROOT);
		}

		mRootMoveFlag = false;
		mClearStageNo = -1;
		yield break;
	}

	/// <summary>
	/// Resets the route by clearing the try stage and the pass marks of its stages, completes the
	/// prologue tutorial the first time (arming mUnlockRestart), and saves. If map gifts arrived it
	/// plays the reward effect and then shows medals, or a celebrate dialog that, for a wallpaper
	/// piece, also downloads the image and opens the wallpaper dialog. Finally it starts route
	/// selection with every route allowed, unless the map-open tutorial is pending.
	/// </summary>
	private IEnumerator RootClearEvent()
	{
		mSave.SetTryStage(mSelectPageNo, -1);
		mSave.StageData[mSelectPageNo].ResetPass(mDialogInfo.DungeonMap[mSelectPageNo].GetOnRootStageIndex(mSelectRootNo));

		if (mSave.IsTutorialCompleted(Event5SaveData.TUTORIAL_INDEX.PROLOGUE) == false)
		{
			mSave.TutorialComplete(Event5SaveData.TUTORIAL_INDEX.PROLOGUE);
			this.mUnlockRestart = true;
		}
		mGame.Save();

		if (mMapGiftItemList != null && mMapGiftItemList.Count > 0)
		{
			mDungeonMap.GetRewardEffect();
			yield return new WaitForSeconds(DUMMY_SHEET_SCALE);

			// Map cookies are animated by GetCookieEvent(false), so this branch shows nothing for
			// them.
			if (mGetMapCookieNum > 0)
			{
			}
			else if(mGetMapMedalNum > 0)
			{
				MedalGainDialog dialog = Util.CreateGameObject("SeasonEventMedalGainDialog", mFrontPanel.gameObject).AddComponent<MedalGainDialog>();
				bool gainMedalDialogClose = false;
				// Dialog表示時のメダル(表示上限に収める)
				int totalMedal = mGame.mBeforeGainMedal + mGetMapMedalNum;
				if (totalMedal >= Constants.HAVE_LIMIT_MEDAL)
				{
					totalMedal = Constants.HAVE_LIMIT_MEDAL;
				}

				dialog.Init((MedalGainDialog.SELECT_ITEM select) =>
				{
					gainMedalDialogClose = true;
				},
					MedalGainDialog.GainType.DungeonAmida, mGame.mBeforeGainMedal, mGetMapMedalNum, 0, totalMedal, 0);
				dialog.SetBaseDepth(mBaseDepth + DIALOG_DEPTH_OFFSET);

				while (!gainMedalDialogClose)
				{
					yield return null;
				}

				// The medals are added to the before-gain total only after the dialog closes, so
				// the dialog shows the total from before this gain.
				mGame.AddBeforeGainMedal(mGetMapMedalNum);
			}
			else
			{
				bool getWallpaperPiece = false;
				int getWallpaperPieceID = 0;
				// If several gifts match, the last one's ItemID wins; only IDs from 1 to 12 count
				// as a wallpaper piece.
				foreach (GiftItem giftItem in mMapGiftItemList)
				{
					if (giftItem.GiftKind == GiftKind.ACCESSORIES && giftItem.ItemKind == 5)
					{
						getWallpaperPieceID = giftItem.ItemID;
					}
					else if (giftItem.GiftKind == GiftKind.CCCOOKIE)
					{
						getWallpaperPieceID = giftItem.ItemID;
					}
				}
				if (getWallpaperPieceID >= 1 && getWallpaperPieceID <= 12)
				{
					getWallpaperPiece = true;
				}

				UISprite rewardIcon = null;
				bool bCelebrateDialogClosed = false;
				SeasonEventCelebrateDialog dialog = Util.CreateGameObject("SeasonEventCelebrateDialog", mFrontPanel.gameObject).AddComponent<SeasonEventCelebrateDialog>();
				string rdesc = string.Empty;
				if (getWallpaperPiece)
				{
					rdesc = Localization.Get("SeasonEvent5_RewardPieceDesc");
				}
				dialog.Init(this.mMapGiftItemList,
				            Localization.Get("SeasonEvent5_RewardRootCompTitle"),
				            rdesc,
				            (UISprite icon) =>
				            {
					// The piece icon is moved onto the front panel, kept in rewardIcon for the
					// wallpaper dialog's gain effect, and destroyed below.
					if (getWallpaperPiece)
					{
						if (icon != null)
						{
							//	SetHudParentによりUIPanelの表示順が変わるのでので呼ばない
							icon.transform.parent = mFrontPanel.transform;
							NGUITools.SetActive(icon.gameObject, false);
							NGUITools.SetActive(icon.gameObject, true);
							rewardIcon = icon;
						}
					}
				});
				dialog.SetBaseDepth(mBaseDepth + DIALOG_DEPTH_OFFSET);
				dialog.SetClosedCallback(
					() =>
					{
						bCelebrateDialogClosed = true;
					}
				);
				while (!bCelebrateDialogClosed)
				{
					yield return null;
				}
				// The image must be downloaded before the wallpaper dialog opens; a failed
				// download skips the dialog and only removes the icon.
				if (getWallpaperPiece)
				{
					bool bDownloadDialogClosed = false;
					bool download = false;
					DownloadWallpaperImage((bool success) =>
					{
						download = success;
						bDownloadDialogClosed = true;
					});

					while (!bDownloadDialogClosed)
					{
						yield return null;
					}
					if (download)
					{
						bool bWallpaperDialogClosed = false;
						bool tutorial = false;
						if (mSave.IsTutorialCompleted(Event5SaveData.TUTORIAL_INDEX.WALLPAPER) == false)
						{
							tutorial = true;
						}
						// Stored so OpenWallpaperDialog picks its depth; with a piece ID the
						// dialog's close resets to EVENT_PLAY, the state this coroutine runs in.
						mPrevStatusWallpaper = (int)mState.GetStatus();
						OpenWallpaperDialog(rewardIcon, getWallpaperPieceID, tutorial,
										()=>
						{
							if (mSave.IsWallpaperCompleted(12))
							{
								mDungeonReward.UpdateCompleteWallpaperIcon(true);
							}
							bWallpaperDialogClosed = true;
						});
						while (!bWallpaperDialogClosed)
						{
							yield return null;
						}
					}
					if (rewardIcon != null && rewardIcon.gameObject != null)
					{
						SDGraphics.SafeDestroy(rewardIcon.gameObject);
					}
					rewardIcon = null;
				}
			}
			// Cleared so a later pass cannot replay these gifts.
			mMapGiftItemList.Clear();
		}

		mRootClearFlag = false;

		// The true argument allows every route after a clear.
		if (!mMapOpenTutorial)
		{
			RootSelectStart(false, true);
		}

		mState.Change(STATE.EVENT_ROOT);
		yield break;
	}

	/// <summary>
	/// On success didEnd(true) is called; on error an OK dialog opens and didEnd(false) is called
	/// when it closes. WallpaperID is used as a 1-based index, hence the minus one.
	/// </summary>
	private void DownloadWallpaperImage(Action<bool> didEnd)
	{
		mWallpaperDownloader.DownloadImg(this.mGame.WallpaperDatas[this.mEventInfo.DungeonWallpaperInfo.WallpaperID - 1],
			() =>
			{
				if (didEnd != null)
				{
					didEnd(true);
				}
			},
			(string titleMsg, string bodyMsg) =>
			{
				DownloadWallpaperErrorDialog(titleMsg, bodyMsg, didEnd);
			}
		);
	}

	private void DownloadWallpaperErrorDialog(string titleMsg, string bodyMsg, Action<bool> didEnd)
	{
		Server.ManualConnecting = false;

		ConfirmDialog dialog = ConfirmDialog.Create(this.mFrontPanel.gameObject, 100,
			(x) =>
			{
				if (didEnd != null)
				{
					didEnd(false);
				}
			}
		);

		dialog.Init(titleMsg, bodyMsg, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
	}

	/// <summary>
	/// Flies cookies from the avatar to the cookie board for the puzzle gain (firstView) or the map
	/// gain. At most EFFECT_COOKIE_NUM sprites spawn, in bursts of 3 or 4 every 0.2 seconds, and
	/// each arrival raises the shown count in proportion. With getNum 50 there are 20 sprites worth
	/// 2.5 each, so from 100, three arrivals show Convert.ToInt32(107.5) = 108.
	/// </summary>
	private IEnumerator GetCookieEvent(bool firstView = true)
	{
		int getNum = 0;
		if (firstView)
		{
			getNum = mGetPuzzleCookieNum;
		}
		else
		{
			getNum = mGetMapCookieNum;
		}

		if (getNum > 0)
		{
			// Both points are converted into the front panel's local space, where the sprites are
			// parented.
			Vector3 basePos = mFrontPanel.transform.InverseTransformPoint(mDungeonMap.GetAvaterPosition());
			Vector3 targetPos = mFrontPanel.transform.InverseTransformPoint(mDungeonReward.GetCookieBord().transform.position);

			int colectNum = 0;
			int createNum = getNum;
			if (createNum > EFFECT_COOKIE_NUM)
			{
				createNum = EFFECT_COOKIE_NUM;
			}

			float[] angleData = GetCookieAngleTabel();
			int apperCnt = 0;

			while (apperCnt != createNum)
			{
				// Random.Range with int bounds excludes the upper one, so each burst is 3 or 4
				// cookies.
				int MAX = UnityEngine.Random.Range(3, 5);

				for (int i = 0; i < MAX; ++i)
				{
					if (apperCnt == createNum)
					{
						break;
					}

					Event5MapCollectCookie CookirName = Util.CreateGameObject("Cookie", mFrontPanel.gameObject).AddComponent<Event5MapCollectCookie>();
					CookirName.Init(basePos, targetPos, angleData[apperCnt], atlas);
					mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_SWAPRETURN);
					CookirName.SetFinishedCallback(() =>
					{
						colectNum++;
						mDungeonReward.UpdateCookieNum(Convert.ToInt32(mCurrentCookieNum + (colectNum * ((float)getNum / createNum))));
						mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_CCCOOKIE1);
					});
					++apperCnt;
				}
				yield return new WaitForSeconds(0.2f);
			}

			// Waits until every spawned cookie has reported its arrival.
			while (createNum != colectNum)
			{
				yield return null;
			}

			// The exact total is set at the end, since the proportional steps can round.
			mDungeonReward.UpdateCookieNum(mCurrentCookieNum + getNum);
			// The reward text is left alone when a stamp animation follows, because StampEvent
			// updates it per stamp.
			if (firstView)
			{
				if (!mStampFlag)
				{
					mDungeonReward.UpdateRewardDesc(mCurrentCookieNum + getNum);
				}
			}
			else
			{
				if (!mAfterStampFlag)
				{
					mDungeonReward.UpdateRewardDesc(mCurrentCookieNum + getNum);
				}
			}
		}

		if (firstView)
		{
			mGetCookieFlag = false;
		}
		else
		{
			mGetAfterCookieFlag = false;
		}

		// The count advances only after the animation, so the StampEvent that runs next sees the
		// new total.
		mCurrentCookieNum += getNum;

		if (mSave.IsTutorialCompleted(Event5SaveData.TUTORIAL_INDEX.INMAPCOOKIE) == false)
		{
			mCookieTutorial = true;
		}
		mState.Change(STATE.EVENT_ROOT);

		yield break;
	}

	/// <summary>
	/// Builds EFFECT_COOKIE_NUM launch angles spaced 360 / N apart. For N = 20 the step is 18: the
	/// first half holds 0 to 162 and the second 180 to 342, each half is shuffled by random swaps,
	/// and the halves are interleaved so consecutive cookies alternate between the two half
	/// circles.
	/// </summary>
	private float[] GetCookieAngleTabel()
	{
		float angleRate = 360f / EFFECT_COOKIE_NUM;
		int setCntMax = EFFECT_COOKIE_NUM / 2;
		float [] min = new float[setCntMax];
		float [] max = new float[setCntMax];

		int indextime = 0;
		for (int i = 0; i < setCntMax; ++i)
		{
			min[i] = indextime * angleRate;
			++indextime;
		}
		for (int i = 0; i < setCntMax; ++i)
		{
			max[i] = indextime * angleRate;
			++indextime;
		}

		for (int i = 0; i < setCntMax; ++i)
		{
			int play = UnityEngine.Random.Range(0, setCntMax);
			float temp = min[(setCntMax - i) - 1];
			min[(setCntMax - i) - 1] = min[play];
			min[play] = temp;
		}
		for (int i = 0; i < setCntMax; ++i)
		{
			int play = UnityEngine.Random.Range(0, setCntMax);
			float temp = max[(setCntMax - i) - 1];
			max[(setCntMax - i) - 1] = max[play];
			max[play] = temp;
		}

		float [] angleData = new float[EFFECT_COOKIE_NUM];
		indextime = 0;
		int setIndex = 0;
		for (int i = 0; i < setCntMax; ++i)
		{
			angleData[indextime] = min[setIndex];
			angleData[indextime + 1] = max[setIndex];
			++setIndex;
			indextime += 2;
		}

		return angleData;
	}

	/// <summary>
	/// Plays the map-open animation with an image replacement of 16 + mapNo (map 2 gives 18),
	/// triggers sounds on the listed keys of the root part, and blocks taps with a 3000 by 3000
	/// collider until the animation finishes.
	/// </summary>
	private IEnumerator MapOpenEvent(int mapNo)
	{
		Dictionary<string, string> changeImageDict = new Dictionary<string, string>()
		{
			{ "change_000", "0" }
		};
		changeImageDict["change000"] = "" + (16 + mapNo);

		BadgeAnimation anime = Util.CreateGameObject("MapOpenAnim", mFrontPanel.gameObject).AddComponent<BadgeAnimation>();
		anime.transform.localPosition = new Vector3(0, -30, 0);
		anime._sprite.depth = mBaseDepth + 10;
		anime.ChangeAnime(LoadAnimation(EVENT5_ANIM_INDEX.MAP_OPEN), atlas, changeImageDict, 1, null);

		Dictionary<string, Res.SOUND_INDEX> dict = new Dictionary<string, Res.SOUND_INDEX>()
			{
				{ "01", Res.SOUND_INDEX.SE_CRUSH_COOKIE1 },
				{ "02", Res.SOUND_INDEX.SE_CRUSH_COOKIE2 },
				{ "03", Res.SOUND_INDEX.SE_CRUSH_COOKIE1 },
				{ "04", Res.SOUND_INDEX.SE_CRUSH_COOKIE2 },
				{ "05", Res.SOUND_INDEX.SE_CRUSH_COOKIE1 },
				{ "00", Res.SOUND_INDEX.SE_GOODJOB },
			};
		anime.AddSoundTrigger("root", dict);

		BoxCollider c = anime.gameObject.AddComponent<BoxCollider>();
		c.center = new Vector3(0f, 0f, 0f);
		c.size = new Vector3(3000f, 3000f, 1f);

		while (anime._sprite.IsAnimationFinished() == false)
		{
			yield return null;
		}
		GameObject.Destroy(anime.gameObject);

		yield break;
	}

	/// <summary>
	/// Puts the dialog at its resting spot and plays the JellyDialog open; without a JellyDialog it
	/// goes on at once.
	/// </summary>
	private IEnumerator MapEnterEvent()
	{
		gameObject.transform.localPosition = new Vector3(0, 230, 0);

		JellyDialog dialog = gameObject.GetComponent<JellyDialog>();
		if (dialog)
		{
			dialog.Open(false);
		}

		while (dialog != null)
		{
			if (dialog.IsMoveFinished() == true)
			{
				break;
			}
			yield return null;
		}

		mState.Change(STATE.EVENT_ROOT);
		yield break;
	}

	/// <summary>
	/// Shows one tutorial board with reward list touch off. A given foreRequestObject is lifted
	/// onto the front panel with +200 sorting order and +10 widget depth so it shows above the
	/// board, and the board's close callback undoes exactly those changes. Wallpaper boards use
	/// mBaseDepth + 20 so they are above the wallpaper dialog.
	/// </summary>
	private IEnumerator CreateTutoBoardEvent(DungeonTutorial.TYPE Type, GameObject foreRequestObject = null, GameObject target = null, float StayTime = 0.5f)
	{
		//	全部ボタンを無効
		mDungeonReward.RewardList.EnableTouch(false);

		yield return new WaitForSeconds(0.3f);

		Transform prevParent = null;

		if (foreRequestObject != null)
		{
			prevParent = foreRequestObject.transform.parent;
			foreRequestObject.transform.parent = mFrontPanel.transform;

			UIPanel[] components = foreRequestObject.GetComponentsInChildren<UIPanel>();
			foreach (UIPanel component in components)
			{
				component.sortingOrder += 200;
			}
			UIWidget[] widgets = foreRequestObject.GetComponentsInChildren<UIWidget>();
			foreach (UIWidget widget in widgets)
			{
				widget.depth += 10;
			}

			// ResetPanelsがprivateなので無理にUpdateさせる
			NGUITools.SetActive(foreRequestObject.gameObject, false);
			NGUITools.SetActive(foreRequestObject.gameObject, true);
		}

		int depth = mBaseDepth + 10;
		if (Type == DungeonTutorial.TYPE.TUTO_WALLPAPER0 || Type == DungeonTutorial.TYPE.TUTO_WALLPAPER1)
		{
			depth = mBaseDepth + 20;
		}

		View_DungeonTutorial view = View_DungeonTutorial.Create(mFrontPanel.gameObject, mDialogInfo, atlas, depth, target,
			(index) =>
				{
				PlaySE((Res.SOUND_INDEX)index);
			}
			,	()=>
				{
				// The first-play board turns the route selection effect on through its second
				// callback.
				if (Type == DungeonTutorial.TYPE.TUTO_FIRSTPLAY1)
				{
					mDungeonMap.SetRootSellectEffect(mFrontPanel.transform, 1, -1, true, true);
				}
			}
			,	()=>
				{
				if (foreRequestObject != null)
				{
					foreRequestObject.transform.parent = prevParent;

					UIPanel[] components = foreRequestObject.GetComponentsInChildren<UIPanel>();
					foreach (UIPanel component in components)
					{
						component.sortingOrder -= 200;
					}
					UIWidget[] widgets = foreRequestObject.GetComponentsInChildren<UIWidget>();
					foreach (UIWidget widget in widgets)
					{
						widget.depth -= 10;
					}
					// ResetPanelsがprivateなので無理にUpdateさせる
					NGUITools.SetActive(foreRequestObject.gameObject, false);
					NGUITools.SetActive(foreRequestObject.gameObject, true);
				}
			});

		yield return StartCoroutine(view.PopUpBoardEvent(Type, StayTime));

		if (!mStampFlag && !mAfterStampFlag)
		{
			//	全部ボタンを無効解除
			mDungeonReward.RewardList.EnableTouch(true);
		}
		yield break;
	}

	/// <summary>
	/// Stamps each strip cell whose threshold lies above the count before this part of the gain and
	/// at or below the current count, in ascending order. A reward cell shows its gift, swapped for
	/// the alternate when the partner is already owned, and any medals; a map cell plays the
	/// map-open animation. Each stamp then scrolls the strip by the distance Stamp returned.
	/// </summary>
	private IEnumerator StampEvent(bool firstView = true)
	{
		float time = 0.0f;
		float oldTime = 0.0f;
		int CookieNum = mCurrentCookieNum;
		int LastCookieNum = mSave.LastCookieNum;

		// For the map part the baseline includes the puzzle cookies, whose stamps are already
		// done. With last 100, puzzle 30 and map 20, the first call covers 101 to 130 and the
		// second 131 to 150.
		if (!firstView)
		{
			LastCookieNum = mSave.LastCookieNum + mGetPuzzleCookieNum;
		}

		System.Collections.Generic.SortedDictionary<int, int> ItemTabel = new System.Collections.Generic.SortedDictionary<int, int>();
		// The last map is skipped, as in GetCookieRewardData, and the value is the 1-based map
		// number, with 0 marking a reward. Thresholds must be unique across both lists, because
		// SortedDictionary.Add throws on a duplicate key.
		for(int i = 0; i < mDialogInfo.DungeonMapInfo.Count - 1; ++i )
		{
			if (LastCookieNum < this.mDialogInfo.DungeonMapInfo[i].ClearCookieNum && CookieNum >= this.mDialogInfo.DungeonMapInfo[i].ClearCookieNum)
			{
				ItemTabel.Add(this.mDialogInfo.DungeonMapInfo[i].ClearCookieNum, i + 1);
			}
		}
		for (int i = 0; i < mDialogInfo.DungeonReward.CookieList.Count; ++i)
		{
			if (LastCookieNum < this.mDialogInfo.DungeonReward.CookieList[i].ClearCookieNum && CookieNum >= this.mDialogInfo.DungeonReward.CookieList[i].ClearCookieNum)
			{
				ItemTabel.Add(this.mDialogInfo.DungeonReward.CookieList[i].ClearCookieNum, 0);
			}
		}

		foreach (KeyValuePair<int, int> item in ItemTabel)
		{
			int rewardIndex = 0;
			int cookieNum = -1;

			//	マスをタッチしたように
			rewardIndex = 0;
			// Cells with no strip entry are skipped.
			while (rewardIndex < rewlist.Count)
			{
				if (rewlist[rewardIndex].cookieNum == item.Key)
				{
					cookieNum = item.Key;
					break;
				}
				++rewardIndex;
			}

			if (cookieNum < 0)
			{
				continue;
			}
			float moveX = mDungeonReward.RewardList.Stamp(rewardIndex);
			yield return new WaitForSeconds(0.5f);

			if (giftTable.ContainsKey(cookieNum)
				&& ((firstView && mCookieGiftItemList != null)
					|| (!firstView && mAfterCookieGiftItemList != null)))
			{
				CookieReward crinfo = giftTable[cookieNum];
				if(mDialogInfo.RewardList.ContainsKey(crinfo.RewardID))
				{
					GiftItem gf = mDialogInfo.RewardList[crinfo.RewardID].Gift;
					bool bPartner = (gf.GiftKind == GiftKind.ACCESSORIES && gf.ItemKind == 2);

					//	PartnerがGETされていたら代替のものを取得させる
					if (bPartner && mGame.mPlayer != null && mGame.LastUnlockCompanions.Contains(gf.ItemID) == false)
					{
						if (mGame.mPlayer.IsCompanionUnlock(gf.ItemID) == true &&
						    mDialogInfo.RewardList.ContainsKey(crinfo.AltRewardID) == true)
						{
							gf = mDialogInfo.RewardList[crinfo.AltRewardID].Gift;
						}
					}

					yield return new WaitForSeconds(0.35f);
					List<GiftItem> giftList = new List<GiftItem>();
					giftList.Add(gf);

					bool bStampDialogClosed = false;
					if (mGame.Gift.IsPartner(gf))
					{
						PartnerShareDialogDialog dialog = Util.CreateGameObject("PartnerShareDialogDialog", mFrontPanel.gameObject).AddComponent<PartnerShareDialogDialog>();
						dialog.Init(gf.ItemID, 400, 0);
						dialog.SetClosedCallback(
							() =>
						{
							bStampDialogClosed = true;
						}
					);
						dialog.SetBaseDepth(mBaseDepth + DIALOG_DEPTH_OFFSET);
					}
					else
					{
						SeasonEventCelebrateDialog dialog = Util.CreateGameObject("SeasonEventCelebrateDialog", mFrontPanel.gameObject).AddComponent<SeasonEventCelebrateDialog>();
						dialog.Init(giftList, Localization.Get("SeasonEvent5_RewardCookieTitle"), null, false);
						dialog.SetBaseDepth(mBaseDepth + DIALOG_DEPTH_OFFSET);
						dialog.SetClosedCallback(
							() =>
						{
							bStampDialogClosed = true;
						}
					);
					}
					while (!bStampDialogClosed)
					{
						yield return null;
					}
					//	パートナーの写真に切り替え
					if (bPartner)
					{
						mDungeonReward.UpdatePartnerImage(cookieNum);
						if (GetNextPartnerCookieNum(cookieNum) == 0)
						{
							mDungeonReward.UpdateCompletePartnerIcon(true);
						}
					}
				}

				if (crinfo.GainMedalNum > 0)
				{
					yield return new WaitForSeconds(0.35f);
					MedalGainDialog dialog = Util.CreateGameObject("SeasonEventMedalGainDialog", mFrontPanel.gameObject).AddComponent<MedalGainDialog>();
					bool gainMedalDialogClose = false;
					// Dialog表示時のメダル(表示上限に収める)
					int totalMedal = mGame.mBeforeGainMedal + crinfo.GainMedalNum;
					if (totalMedal >= Constants.HAVE_LIMIT_MEDAL)
					{
						totalMedal = Constants.HAVE_LIMIT_MEDAL;
					}

					dialog.Init((MedalGainDialog.SELECT_ITEM select) =>
								{
						gainMedalDialogClose = true;
					},
								MedalGainDialog.GainType.DungeonCookie, mGame.mBeforeGainMedal, crinfo.GainMedalNum, 0, totalMedal, cookieNum);
					dialog.SetBaseDepth(mBaseDepth + DIALOG_DEPTH_OFFSET);

					while (!gainMedalDialogClose)
					{
						yield return null;
					}

					mGame.AddBeforeGainMedal(crinfo.GainMedalNum);
				}
			}
			else
			{
				// マップ更新時( * まだ解除できない)
				int mapNo = item.Value;
				if (mapNo > 0 && cookieNum >= this.mDialogInfo.DungeonMapInfo[mapNo - 1].ClearCookieNum)
				{
					// Yielding an IEnumerator makes Unity run it as a nested coroutine and wait
					// for it.
					yield return MapOpenEvent(mapNo);
				}
			}
			mDungeonReward.UpdateRewardDesc(cookieNum);

			//	取ったように動かす
			float MOVE_TIME = 0.2f;
			float moveXCount = moveX;
			time = 0f;
			oldTime = 0f;
			while (time < MOVE_TIME)
			{
				if (moveX > 0f)
				{
					float curMove = (time - oldTime) / MOVE_TIME * moveX;
					mDungeonReward.RewardList.Scroll(-curMove);
					moveXCount -= curMove;
				}
				yield return null;

				oldTime = time;
				time += Time.deltaTime;
			}
			//	誤差を消す
			mDungeonReward.RewardList.Scroll(-moveXCount);
		}
		// Ends on the full current count after the per-stamp updates.
		mDungeonReward.UpdateRewardDesc(CookieNum);

		if (firstView)
		{
			mStampFlag = false;
			if (mCookieGiftItemList != null)
			{
				mCookieGiftItemList.Clear();
			}
		}
		else
		{
			mAfterStampFlag = false;
			if (mAfterCookieGiftItemList != null)
			{
				mAfterCookieGiftItemList.Clear();
			}
		}

		// Touch turns back on only after both stamp passes are done.
		if (!mStampFlag && !mAfterStampFlag)
		{
			//	全部ボタンを無効解除
			mDungeonReward.RewardList.EnableTouch(true);
		}

		if (mStampFlag == false && mAfterStampFlag == false)
		{
			// Completion is checked only after both stamp passes, so the completion animation runs
			// last.
			if (mSave.IsCookieGiftCompleted() == true)
			{
				//	スタンプ押したらご褒美がでるやん
				mCompStampFlag = true;
			}
		}

		mState.Change(STATE.EVENT_ROOT);
		yield break;
	}

	// スタンプ演出
	private IEnumerator CompStampEvent()
	{
		// A 3000 by 3000 collider blocks taps while the completion animation plays once.
		UISsSprite compAnim = Util.CreateGameObject("CompAnim", mFrontPanel.gameObject).AddComponent<UISsSprite>();
		BoxCollider c = compAnim.gameObject.AddComponent<BoxCollider>();
		c.center = new Vector3(0f, 0f, 0f);
		c.size = new Vector3(3000f, 3000f, 1f);

		compAnim.Animation = LoadAnimation(EVENT5_ANIM_INDEX.COMPLETE_EFFECT);
		compAnim.transform.localPosition = Vector3.zero;
		compAnim.depth = mBaseDepth + 10;
		compAnim.PlayCount = 1;
		compAnim.Play();
		PlaySE(Res.SOUND_INDEX.SE_BINGO_COMP, Res.SE_CHANNEL.SPECIAL);

		while (compAnim.IsAnimationFinished() == false)
		{
			yield return null;
		}
		GameObject.Destroy(compAnim.gameObject);

		mCompStampFlag = false;
		mState.Change(STATE.EVENT_ROOT);
		yield break;
	}

	//--------------------------------------------------------------------------

	private void InitDisp()
	{
		// The front panel holds popups; its y of -230 cancels the dialog's own +230 from Init, so
		// popup coordinates are centred on screen.
		mFrontPanel = Util.CreateGameObject("FrontPanel", gameObject).AddComponent<UIPanel>();
		mFrontPanel.sortingOrder = 300;

		mFrontPanel.transform.localPosition = new Vector3(0.0f, -230.0f, 0);		// UIPanel(frontPanel)の座標で指定
		mFrontPanel.depth = 0;			// 面前は0で

		UISprite Title = Util.CreateSprite("Title", gameObject, atlas);
		Util.SetSpriteInfo(Title, "1", mBaseDepth + 1, new Vector3(0f, 273, 0), Vector3.one, false, UIWidget.Pivot.Center);

		mHowToButton = Util.CreateJellyImageButton("HowToButton", gameObject, atlas);
		Util.SetImageButtonInfo(mHowToButton, "3", "3", "3", mBaseDepth, new Vector3(-120f, -745f, 0), Vector3.one);
		Util.AddImageButtonMessage(mHowToButton, gameObject, "OnHowToButtonPushed", UIButtonMessage.Trigger.OnClick);

		mCancelButton = Util.CreateJellyImageButton("CancelButton", gameObject, atlas);
		Util.SetImageButtonInfo(mCancelButton, "2", "2", "2", mBaseDepth, new Vector3(120f, -745f, 0), Vector3.one);
		Util.AddImageButtonMessage(mCancelButton, gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);

		// Must be read before GetRestartButtonName and GetRestartButtonPos, which both depend on
		// it.
		mTmpInfiniteLife = mGame.mPlayer.InfiniteLife;
		mRestartButton = Util.CreateJellyImageButton("RestartButton", gameObject, atlas);
		string buttonNname = GetRestartButtonName();
		Util.SetImageButtonInfo(mRestartButton, buttonNname, buttonNname, buttonNname, mBaseDepth + 8, GetRestartButtonPos(), Vector3.one);
		Util.AddImageButtonMessage(mRestartButton, gameObject, "OnRestartButtonPushed", UIButtonMessage.Trigger.OnClick);

		UpdateRestartButtonColor(mSelectPageNo);

		// The sale icon is placed against the safe area's right edge.
		mSpecialSalleIcon = View_SpecialSalleIcon.Create(gameObject, mGame, mBaseDepth + 2,
			new Vector3(320f - SDGraphics.SafeArea.EdgeRightX, 314, 0), DidTapSaleIcon);
	}

	//--------------------------------------------------------------------------
	string GetRestartButtonName()
	{
		// The sprite name depends on infinite life, and GetRestartButtonPos shifts the button to
		// match it.
		if (this.mTmpInfiniteLife)
		{
			return "62";
		}
		return "61";
	}

	Vector3 GetRestartButtonPos()
	{
		if (this.mTmpInfiniteLife)
		{
			return new Vector3(205f, 180f, 0f);
		}
		return new Vector3(232f, 180f, 0f);
	}

	/// <summary>
	/// Callers pass mSelectPageNo, which is what the check reads; gray marks the same condition
	/// under which DidTapRestart ignores the tap.
	/// </summary>
	private void UpdateRestartButtonColor(int page)
	{
		if (mSave.IsRestartEnable(mSelectPageNo))
		{
			Util.SetImageButtonColor(mRestartButton, Color.white);
		}
		else
		{
			Util.SetImageButtonColor(mRestartButton, Color.gray);
		}
	}

	/// <summary>
	/// The left arrow is the right arrow's sprite turned 180 degrees. Both colliders are shifted by
	/// 5 and then widened by 10 in UpdateArrow, and the lock sprite is a child of the right arrow,
	/// so it hides with it.
	/// </summary>
	private void CreateArrow()
	{
		mArrowL = Util.CreateJellyImageButton("Arrow_L", gameObject, atlas);
		Util.SetImageButtonInfo(mArrowL, "48", "48", "48", mBaseDepth + 8, new Vector3(-285f, -205, 0), Vector3.one);
		Util.AddImageButtonMessage(mArrowL, gameObject, "OnArrowPushed", UIButtonMessage.Trigger.OnClick);
		mArrowL.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -180));
		BoxCollider c = mArrowL.GetComponent<BoxCollider>();
		c.center = new Vector3(5, 0, 0);

		mArrowR = Util.CreateJellyImageButton("Arrow_R", gameObject, atlas);
		Util.SetImageButtonInfo(mArrowR, "48", "48", "48", mBaseDepth + 8, new Vector3(285f, -205, 0), Vector3.one);
		Util.AddImageButtonMessage(mArrowR, gameObject, "OnArrowPushed", UIButtonMessage.Trigger.OnClick);
		c = mArrowR.GetComponent<BoxCollider>();
		c.center = new Vector3(5, 0, 0);

		mArrowLock =Util.CreateSprite("ArrowLock", mArrowR.gameObject, atlas);
		Util.SetSpriteInfo(mArrowLock, "50",mBaseDepth + 9, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);

		UpdateArrow();
	}

	/// <summary>
	/// The left arrow hides on page 0 and the right one on the last page. An arrow pointing past
	/// PlayablePage uses the other sprite, and the lock shows on the last playable page; on page 1
	/// of 3 with PlayablePage 1, both arrows show, the right one with the other sprite and the
	/// lock.
	/// </summary>
	private void UpdateArrow()
	{
		NGUITools.SetActive(mArrowLock.gameObject, false);
		if (mSelectPageNo == 0)
		{
			NGUITools.SetActive(mArrowL.gameObject, false);
		}
		else
		{
			if (mSelectPageNo <= mSave.PlayablePage)
			{
				Util.SetImageButtonGpathic(mArrowL, "48", "48", "48");
			}
			else
			{
				Util.SetImageButtonGpathic(mArrowL, "49", "49", "49");
			}
			NGUITools.SetActive(mArrowL.gameObject, true);
		}

		if (mSelectPageNo + 1 == mDialogInfo.GetPageMax())
		{
			NGUITools.SetActive(mArrowR.gameObject, false);
		}
		else
		{
			if (mSelectPageNo + 1 <= mSave.PlayablePage)
			{
				Util.SetImageButtonGpathic(mArrowR, "48", "48", "48");
			}
			else
			{
				Util.SetImageButtonGpathic(mArrowR, "49", "49", "49");
			}
			NGUITools.SetActive(mArrowR.gameObject, true);
			if (mSelectPageNo == mSave.PlayablePage)
			{
				NGUITools.SetActive(mArrowLock.gameObject, true);
			}
		}

		// The jelly state is reset and the colliders resized because the sprites may have changed.
		mArrowL.GetComponent<JellyImageButton>().Reset();
		mArrowR.GetComponent<JellyImageButton>().Reset();
		mArrowL.GetComponent<BoxCollider>().size = new Vector3(mArrowL.target.width + 10, mArrowL.target.height, 1);
		mArrowR.GetComponent<BoxCollider>().size = new Vector3(mArrowR.target.width + 10, mArrowR.target.height, 1);
	}

	private void DispOffArrow()
	{
		NGUITools.SetActive(mArrowL.gameObject, false);
		NGUITools.SetActive(mArrowR.gameObject, false);
		NGUITools.SetActive(mArrowLock.gameObject, false);
	}

	/// <summary>
	/// Reparents the item and shifts its depth; toggling active makes NGUI pick up the new parent
	/// panel.
	/// </summary>
	private void	SetHudParent(UIImageButton button, Transform targetParent, int addDepth)
	{
		button.transform.parent = targetParent;
		button.target.depth += addDepth;

		NGUITools.SetActive(button.gameObject, false);
		NGUITools.SetActive(button.gameObject, true);
	}

	private void	SetHudParent(UISprite sprite, Transform targetParent, int addDepth)
	{
		sprite.transform.parent = targetParent;
		sprite.depth += addDepth;

		NGUITools.SetActive(sprite.gameObject, false);
		NGUITools.SetActive(sprite.gameObject, true);
	}

	/// <summary>
	/// Moves the reward view onto the front panel with +100 sorting order and +SPRITE_DEPTH_OFFSET
	/// depth, or back with the same amounts subtracted; calls with true and false must alternate.
	/// </summary>
	private void	SetCookieRewardParent(bool isFrontPanel)
	{
		int setOrderAdd = 0;
		int setDepthAdd = 0;

		if (isFrontPanel)
		{
			mDungeonReward.transform.parent = mFrontPanel.transform;

			setOrderAdd = 100;			//	任意
			setDepthAdd = SPRITE_DEPTH_OFFSET;
		}
		else
		{
			mDungeonReward.transform.parent = this.gameObject.transform;

			setOrderAdd = -100;		//	任意
			setDepthAdd = -SPRITE_DEPTH_OFFSET;
		}

		UIPanel[] components = mDungeonReward.GetComponentsInChildren<UIPanel>();
		foreach (UIPanel component in components)
		{
			component.sortingOrder += setOrderAdd;
		}
		UIWidget[] widgets = mDungeonReward.GetComponentsInChildren<UIWidget>();
		foreach (UIWidget widget in widgets)
		{
			widget.depth += setDepthAdd;
		}

		// ResetPanelsがprivateなので無理にUpdateさせる
		NGUITools.SetActive(mDungeonReward.gameObject, false);
		NGUITools.SetActive(mDungeonReward.gameObject, true);
	}

	/// <summary>
	/// Asks the player to confirm a free route and parks the state in WAIT; the callback decides
	/// the next state.
	/// </summary>
	void CreateConfrimRootDialog(System.Action<ConfirmDialog.SELECT_ITEM> didClose)
	{
		ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", mFrontPanel.gameObject).AddComponent<ConfirmDialog>();
		dialog.Init(Localization.Get("SeasonEvent5_RootSelect_Title"), Localization.Get("SeasonEvent5_RootSelect_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
		dialog.SetBaseDepth(mBaseDepth + DIALOG_DEPTH_OFFSET);
		dialog.SetClosedCallback((ConfirmDialog.SELECT_ITEM item) =>
		{
			if (didClose != null)
			{
				didClose(item);
			}
		});
		mState.Reset(STATE.WAIT, true);
	}
	/// <summary>
	/// The text depends on infinite life, and the dialog also gets the flag; the state waits in
	/// WAIT until the callback runs.
	/// </summary>
	void CreateConfrimDispHeartDialog(System.Action<ConfirmDialog.SELECT_ITEM> didClose)
	{
		ConfirmDispHeartDialog dialog = Util.CreateGameObject("ConfirmDialog", mFrontPanel.gameObject).AddComponent<ConfirmDispHeartDialog>();

		if (!this.mTmpInfiniteLife)
		{
			dialog.Init(Localization.Get("SeasonEvent5_Restart_Title"), Localization.Get("SeasonEvent5_Restart_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
		}
		else
		{
			dialog.Init(Localization.Get("SeasonEvent5_Restart_Title"), Localization.Get("SeasonEvent5_Restart_DescInfiniteHeart"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
		}
		dialog.InfiniteLife = this.mTmpInfiniteLife;
		dialog.SetBaseDepth(mBaseDepth + DIALOG_DEPTH_OFFSET);
		dialog.SetClosedCallback((ConfirmDialog.SELECT_ITEM item) =>
		{
			if (didClose != null)
			{
				didClose(item);
			}
		});
		mState.Reset(STATE.WAIT, true);
	}

	/// <summary>
	/// Leaves the state alone, since its caller already runs in WAIT from the heart confirm.
	/// </summary>
	void CreateBuyHeartDialog(System.Action<BuyHeartDialog.SELECT_ITEM> didClose)
	{
		BuyHeartDialog dialog = Util.CreateGameObject("HeartDialog", mFrontPanel.gameObject).AddComponent<BuyHeartDialog>();
		dialog.SetBaseDepth(mBaseDepth + DIALOG_DEPTH_OFFSET);

		// Place
		dialog.Place = (int)ServerCram.AmazonEventRecord.EVENT_PLACE.REBIRTH_EVENT5;

		dialog.SetClosedCallback((BuyHeartDialog.SELECT_ITEM item) =>
		{
			if (didClose != null)
			{
				didClose(item);
			}
		});
	}

	/// <summary>
	/// Public targets of the button messages registered in InitDisp and CreateArrow.
	/// </summary>
	public void OnRestartButtonPushed(GameObject go)
	{
		if (mDidTapRestartEvent != null)
		{
			mDidTapRestartEvent(go);
		}
	}

	public void OnArrowPushed(GameObject go)
	{
		if (mDidTapArrowEvent != null)
		{
			mDidTapArrowEvent(go);
		}
	}

	public void OnHowToButtonPushed(GameObject go)
	{
		if (mDidTapHowToEvent != null)
		{
			mDidTapHowToEvent(go, mFrontPanel.gameObject);
		}
	}

	//--------------------------------------------------------------------------

	private SsAnimation LoadAnimation(EVENT5_ANIM_INDEX index)
	{
		// Looks the theme up on each call; cached entries are returned without it being used.
		return LoadAnimation(index, mGame.GetEventThemeData(mEventInfo.eventBaseInfo));
	}

	private SsAnimation LoadAnimation(EVENT5_ANIM_INDEX index, EventThemeData data)
	{
		string prefix = null;
		if (data != null)
		{
			prefix = "Animation/" + data.Name;
		}
		return LoadAnimation(index, prefix);
	}

	/// <summary>
	/// Returns the cached animation, or loads prefix/path from Resources, or the bare path when
	/// prefix is null or empty. A failed load returns null and is not cached, so the next call
	/// tries again.
	/// </summary>
	private SsAnimation LoadAnimation(EVENT5_ANIM_INDEX index, string prefix)
	{
		SsAnimation anim = null;
		if (!AnimCache.TryGetValue(index, out anim) || anim == null)
		{
			string path = string.Format("{0}{1}", 
				(string.IsNullOrEmpty(prefix) ? String.Empty : (prefix + "/")),
				EVENT5_ANIM_PATH[(int)index]);

			anim = Resources.Load(path, typeof(SsAnimation)) as SsAnimation;
			if (anim != null)
			{
				AnimCache[index] = anim;
			}
		}
		return anim;
	}

	/// <summary>
	/// Aborts a running wallpaper download when the app is paused.
	/// </summary>
	public void OnApplicationPause(bool pause)
	{
		if (pause == true)
		{
			mWallpaperDownloader.Abort();
		}
	}

	/**
	 * 初期化.
	 */
	public void Init(SeasonEventInfo ev, SeasonEvent5DialogInfo se5di, Event5SaveData e5sd,
		List<GiftItem> mapGiftLst, List<GiftItem> cookieGiftList, List<GiftItem> afterCookieGiftList, bool immediateOpen, bool firstPlay)
	{
		// Must run before BuildDialog and the first Update. It changes the save (try stage,
		// playable pages, tutorial marks, last-play markers) and saves at the end.
		this.mEventInfo = ev;

		mDialogInfo = se5di;

		mSave = e5sd;

		mMapGiftItemList = mapGiftLst;
		mCookieGiftItemList = cookieGiftList;
		mAfterCookieGiftItemList = afterCookieGiftList;
		mFirstPlay = firstPlay;

		// The first play, or page 0 with no route chosen, starts with the forced route tutorial.
		if (mFirstPlay == true)
		{
			mTutorial = true;
			mFirstPlay = false;
		}
		else if (mSave.PlayablePage == 0 && mSave.SelectRootIndexs[0] < 0)
		{
			mTutorial = true;
		}

		mGetMapCookieNum = 0;
		mGetMapMedalNum = 0;
		// Map gifts are counted only right after a play: cookies arm the map cookie animation and
		// medals are summed for RootClearEvent.
		if (mSave.LastPlayFlag == true && mMapGiftItemList != null && mMapGiftItemList.Count > 0)
		{
			foreach (GiftItem item in mMapGiftItemList)
			{
				if (item.Kind == (int)GiftKind.CCCOOKIE)
				{
					mGetMapCookieNum += item.Quantity;
					mGetAfterCookieFlag = true;
				}
				else if (item.Kind == (int)GiftKind.MEDAL)
				{
					mGetMapMedalNum += item.Quantity;
				}
			}
		}

		if (mSave.LastPlayFlag == true && mSave.LastCookieNum < mSave.CookieNum)
		{
			//	パズルのCookie得
			if (mSave.LastCookieNum + mGetMapCookieNum < mSave.CookieNum)
			{
				mGetPuzzleCookieNum = mSave.CookieNum - mSave.LastCookieNum - mGetMapCookieNum;
				mGetCookieFlag = true;
			}

			//	パズル前のCookie受け取り
			if (mCookieGiftItemList != null && mCookieGiftItemList.Count > 0)
			{
				mStampFlag = true;
			}

			//	パズル後のCookie受け取り
			if (mAfterCookieGiftItemList != null && mAfterCookieGiftItemList.Count > 0)
			{
				mAfterStampFlag = true;
			}
		}

		// The board starts at the pre-play count whenever a gain is to be animated.
		if (mGetCookieFlag == true || mGetAfterCookieFlag == true)
		{
			mCurrentCookieNum = mSave.LastCookieNum;
		}
		else
		{
			mCurrentCookieNum = mSave.CookieNum;
		}

		// The play counts as passed when the page's current try stage is marked passed.
		if (mSave.LastPassFlag == true
			&& mSave.LastPlayLevel >= 0 && mSave.LastPlayPage >= 0 && mSave.GetTryStageIndex(mSave.LastPlayPage) >= 0
			&& mSave.StageData[mSave.LastPlayPage][mSave.GetTryStageIndex(mSave.LastPlayPage)].Pass == true)
		{
			//	プレイ判定
			mRootPassFlag = true;
			this.mStageOpenFlag = true;
		}

		if (mRootPassFlag == true)
		{
			// A complete route goes to RootClearEvent; otherwise the try stage moves on to the
			// next unpassed stage.
			if (mSave.IsRootComplete(mDialogInfo.DungeonMap[mSave.LastPlayPage], mSave.LastPlayPage, mSave.LastPlayRootNo) == true)
			{
				mRootClearFlag = true;

				if (mSave.IsTutorialCompleted(Event5SaveData.TUTORIAL_INDEX.FIRSTGOAL) == false)
				{
					mFirstGoalTutorial = true;
				}

				if (mMapGiftItemList != null && mMapGiftItemList.Count > 0)
				{
					// The reward cell of the completed route is remembered so the map view can
					// show it.
					mGetMapRewardID = mDialogInfo.DungeonMap[mSave.LastPlayPage].GetOnRootRewardCell(mSave.LastPlayRootNo).Index;
				}
			}
			else
			{
				//	ステージクリア時の処理
				//	初クリア時は初期スタブから再決定させる
				this.mClearStageNo = mSave.GetTryStageIndex(mSave.LastPlayPage);
				mSave.SetTryStage(mSave.LastPlayPage, -1);

				// The first unpassed stage in route order becomes the try stage; if every stage is
				// passed it stays -1.
				List<DungeonCell> stages = mDialogInfo.DungeonMap[mSave.LastPlayPage].GetOnRootStageCell(mSave.LastPlayRootNo);
				foreach (DungeonCell cell in stages)
				{
					int stage = (int)cell.Type - 4;
					if (mSave.StageData[mSave.LastPlayPage][stage].Pass == false)
					{
						mSave.SetTryStage(mSave.LastPlayPage, stage);
						break;
					}
				}
			}
		}

		mCompWallpaper = mSave.IsWallpaperCompleted(12);
		// 最後のページの成功演出はロード復帰で見られなくなるので、それを見た場合はコンプ判定を見送る
		if(mSave.LastOpenFlag == true && mRootClearFlag == true && mCompWallpaper == true)
		{
			foreach (GiftItem item in mMapGiftItemList)
			{
				if(item.GiftKind == GiftKind.ACCESSORIES && item.ItemKind == 5)
				{
					mCompWallpaper = false;
				}
			}
		}

		//	ページの解放
		for (int i = mSave.PlayablePage; i < mSave.StageData.Count - 1; ++i)
		{
			// Each page whose threshold is met unlocks the next one. From PlayablePage 0 with
			// thresholds 50 and 120 and 130 cookies, pages 1 and 2 unlock.
			if ((int)mSave.CookieNum >= mDialogInfo.DungeonMapInfo[i].ClearCookieNum)
			{
				mSave.UpdatePlayData(i + 1);
				
				if (mSave.IsTutorialCompleted(Event5SaveData.TUTORIAL_INDEX.MAPOPEN) == false)
				{
					mMapOpenTutorial = true;
				}
			}
		}

		//	マップ敗北演出
		if (mSave.LastPlayFlag == true
			&& mSave.LastPlayResult == Event5SaveData.PLAY_RESULT.LOST
			&& mSave.RootClearCount[0][0] > 0
			&& mSave.IsTutorialCompleted(Event5SaveData.TUTORIAL_INDEX.FIRSTLOSE) == false)
		{
			mFirstLoseTutorial = true;
		}

		//	マップボーナスチュートリアル
		if (mGetCookieFlag == true
			&& mSave.LastPlayPage == 1
			&& mSave.IsTutorialCompleted(Event5SaveData.TUTORIAL_INDEX.MAPBONUS) == false)
		{
			mMapBonusTutorial = true;
		}

		// The dialog opens on the page of the last play, with that page's saved route.
		mSelectPageNo = mSave.LastPlayPage;
		mSelectRootNo = mSave.SelectRootIndexs[mSelectPageNo];

		// A free page starts route selection by itself, except during the forced first tutorial.
		if (IsFreeRootSelect(mSelectPageNo))
		{
			this.mAutoRestartFlag = true;
		}
		if (mTutorial)
		{
			this.mAutoRestartFlag = false;
		}

		this.mImmediateOpen = immediateOpen;

		// Cleared after every flag above has been derived from them.
		mSave.ResetLastOpenFlag();
		mSave.ResetLastPassFlag();
		mSave.ResetLastPlayFlag();

		if (mRootClearFlag == true)
		{
			mSave.SetTryStage(mSelectPageNo, -1);

			mSave.StageData[mSave.LastPlayPage].ResetPass(mDialogInfo.DungeonMap[mSave.LastPlayPage].GetOnRootStageIndex(mSave.LastPlayRootNo));

			//	ルートクリアチュートリアル
			if (mSave.IsTutorialCompleted(Event5SaveData.TUTORIAL_INDEX.ROOTCOMP) == false)
			{
				// The route-complete tutorial is only for pages 0 and 1, once every route there
				// has been cleared, and it is held back when the map-open tutorial is due.
				if (mSave.LastPlayPage == 0 || mSave.LastPlayPage == 1)
				{
					int Clear = 0;

					foreach (int root in mSave.RootClearCount[mSave.LastPlayPage])
					{
						if (root > 0)
						{
							Clear++;
						}
					}

					if (Clear == mSave.RootClearCount[mSave.LastPlayPage].Count)
					{
						if (this.mMapOpenTutorial == false)
						{
							mRootCompTutorial = true;
						}
					}
				}
			}
		}

		// ロード復帰時、ルートとマップクリア演出直前に生存していた場合の特別演出の名残(ロード復帰判定を雑に理解していた名残)
		if (mSave.IsTutorialCompleted(Event5SaveData.TUTORIAL_INDEX.PROLOGUE) == false && mRootClearFlag == false && mSave.RootClearCount[0][0] > 0)
		{
			mSave.TutorialComplete(Event5SaveData.TUTORIAL_INDEX.PROLOGUE);
		}

		GameMain game = GameMain.Instance;
		game.Save();

		// Without an immediate open the dialog starts at -1024, off screen, where MAP_LEAVE also
		// ends.
		if (immediateOpen == true)
		{
			gameObject.transform.localPosition = new Vector3(0, 230, 0);
		}
		else
		{
			gameObject.transform.localPosition = new Vector3(-1024, 230, 0);
		}
	}

	/// <summary>
	/// Merges map-open thresholds (every map but the last) and reward thresholds into one ascending
	/// table and builds strip entries in that order. Map entries carry their 1-based map number;
	/// reward entries carry the gift from RewardList, or medals, plus a running partner counter.
	/// Map entries crossed during this visit also raise mStampFlag or mAfterStampFlag. Only reward
	/// entries are returned, keyed by threshold.
	/// </summary>
	public SortedDictionary<int, CookieReward> GetCookieRewardData(int cookieNum, out List<SeasonEvent5RewatdData> rwdlist)
	{
		SortedDictionary<int, CookieReward> useCookierewardTbl = new SortedDictionary<int, CookieReward>();
		rwdlist = new List<SeasonEvent5RewatdData>();

		SortedDictionary<int, bool> getTable = new SortedDictionary<int, bool>();
		for(int i = 0; i < mDialogInfo.DungeonMapInfo.Count - 1; ++i )
		{
			getTable.Add(mDialogInfo.DungeonMapInfo[i].ClearCookieNum, false);
		}
		for (int i = 0; i < mDialogInfo.DungeonReward.CookieList.Count; ++i)
		{
			getTable.Add(mDialogInfo.DungeonReward.CookieList[i].ClearCookieNum, true);
		}

		int getIndex = 0;
		int mapIndex = 1;
		int rewardCtrl = 0;

		foreach (var item in getTable)
		{
			SeasonEvent5RewatdData rwd = new SeasonEvent5RewatdData();
			int getTbl = item.Key;

			if (mapIndex < this.mDialogInfo.DungeonMapInfo.Count)
			{
				if (this.mDialogInfo.DungeonMapInfo[mapIndex - 1].ClearCookieNum == getTbl)
				{
					rwd.Set((cookieNum >= getTbl), GiftKind.NONE, 0, 0, 0, -1, mapIndex , getTbl);
					mapIndex++;
					rwdlist.Add(rwd);

					if (getIndex < this.mDialogInfo.DungeonReward.CookieList.Count && mDialogInfo.DungeonReward.CookieList[getIndex].ClearCookieNum == getTbl)
					{
						getIndex++;
					}

					// With last 100, puzzle 30, map 20 and a starting count of 100, a map
					// threshold of 120 lies in the puzzle part and raises mStampFlag, while 140
					// raises mAfterStampFlag.
					if (cookieNum < getTbl && getTbl <= mSave.LastCookieNum + mGetPuzzleCookieNum + mGetMapCookieNum)
					{
						// 獲得枚数とマスの位置からスタンプ演出の判別を行う
						if (getTbl <= mSave.LastCookieNum + mGetPuzzleCookieNum)
						{
							this.mStampFlag = true;
						}
						else
						{
							this.mAfterStampFlag = true;
						}
					}

					continue;
				}
			}
			if (getIndex < this.mDialogInfo.DungeonReward.CookieList.Count && mDialogInfo.DungeonReward.CookieList[getIndex].ClearCookieNum == getTbl)
			{
				//	景品
				CookieReward ck = mDialogInfo.DungeonReward.CookieList[getIndex];
				useCookierewardTbl.Add(getTbl, ck);
				if(mDialogInfo.RewardList.ContainsKey(ck.RewardID))
				{
					E2RewardData rd = mDialogInfo.RewardList[ck.RewardID];
					// rewardCtrl is the number of partner rewards met before this entry.
					rwd.Set((cookieNum >= getTbl), (GiftKind)rd.GiftSendType, rd.ItemType, rd.ItemId, rd.ItemNum, rewardCtrl, 0, getTbl);
					if(rd.IsPartner)
					{
						rewardCtrl++;
					}
				}
				else if(ck.GainMedalNum > 0)
				{
					// A reward with no RewardList entry and no medals is still added with the
					// entry's default values.
					rwd.Set((cookieNum >= getTbl), GiftKind.MEDAL, 0, 0, ck.GainMedalNum, rewardCtrl, 0, getTbl);
				}
				rwdlist.Add(rwd);

				getIndex++;
				continue;
			}
		}
		return useCookierewardTbl;
	}

	//	次のPartnerが現れるのに必要なCookie数
	public int GetNextPartnerCookieNum(int cookieNum)
	{
		// Distance to the next partner reward above cookieNum, or 0 when none is left; partners at
		// 50 and 200 with 80 cookies give 120. giftTable must already be built by BuildDialog.
		int nextNum = 0;

		foreach (var map in giftTable)
		{
			if (map.Key > cookieNum
					&& mDialogInfo.RewardList.ContainsKey(map.Value.RewardID)
			)
			{
				if (mDialogInfo.RewardList[map.Value.RewardID].IsPartner == true)
				{
					nextNum = map.Key - cookieNum;
					break;
				}
			}
		}
		return nextNum;
	}

	//--------------------------------------------------------------------------

	private void PlaySE(Res.SOUND_INDEX index, Res.SE_CHANNEL cannel = Res.SE_CHANNEL.AUTO, float vol = 1f)
	{
		mGame.Sound.PlaySe(index, (int)cannel, vol);
	}

	/// <summary>
	/// A page is free when its try stage is not decided; such pages enter route selection by
	/// themselves.
	/// </summary>
	private bool IsFreeRootSelect(int page)
	{
		return mSave.IsTryStageDecided(page) == false;
	}

	/// <summary>
	/// Moves the page within 0 to StageData.Count - 1 and loads that page's saved route. At either
	/// end it returns false and leaves the state alone; with changeState it resets to MAP_CHANGE,
	/// while tutorials pass false and run MapChangeEvent themselves.
	/// </summary>
	private bool UpdatePageNo(CHANGE_TYPE type, bool changeState = true)
	{
		mChangeType = type;
		mFlickAngle = 0;

		switch (mChangeType)
		{
		case CHANGE_TYPE.PREV:
			if (mSelectPageNo > 0)
			{
				mSelectPageNo--;
			}
			else
			{
				mSelectPageNo = 0;
				return false;
			}
			break;

		case CHANGE_TYPE.NEXT:
			if (mSelectPageNo < mSave.StageData.Count - 1)
			{
				mSelectPageNo++;
			}
			else
			{
				mSelectPageNo = mSave.StageData.Count - 1;
				return false;
			}
			break;
		}

		mSelectRootNo = mSave.SelectRootIndexs[mSelectPageNo];

		if (changeState)
		{
			mState.Reset(STATE.MAP_CHANGE, true);
		}
		return true;
	}

	/// <summary>
	/// Accumulates horizontal drag with the opposite sign scaled by 0.05, so dragging left by 120
	/// units gives +6, past the threshold of 5, and returns NEXT. Drags count only when both touch
	/// points are above world y -0.5, and the sum resets whenever there is no drag.
	/// </summary>
	private CHANGE_TYPE InputMapScrollCheck()
	{
		if (mGame.mTouchWasDrag)
		{
			// フリック判定用に減衰を施してから、判定を行う
			Vector2 moveVector = mGame.mTouchPos - mGame.mTouchPosOld;
			mFlickAngle -= moveVector.x * 0.05f;
			Vector3 touchPos = mCamera.ScreenToWorldPoint(mGame.mTouchPos);
			Vector3 touchPosOld = mCamera.ScreenToWorldPoint(mGame.mTouchPosOld);
			if (touchPos.y > -0.5 && touchPosOld.y > -0.5)
			{
				if (mFlickAngle < -mFlickAngleThreshold)
				{
					if ( mSelectPageNo > 0 )
					{
						return CHANGE_TYPE.PREV;
					}
				}
				else if (mFlickAngle > mFlickAngleThreshold)
				{
					if (mSelectPageNo < mDialogInfo.GetPageMax())
					{
						return CHANGE_TYPE.NEXT;
					}
				}
			}
		}
		else
		{
			// 誤動作防止のため、ドラッグ時以外は判定値をクリアしておく
			mFlickAngle = 0;
		}

		return CHANGE_TYPE.NONE;
	}

	/// <summary>
	/// The flag is cleared either way so it fires once.
	/// </summary>
	private void AutoRestartEvent()
	{
		if (IsFreeRootSelect(mSelectPageNo))
		{
			RootSelectStart(false, true);
		}
		mAutoRestartFlag = false;
	}

	/// <summary>
	/// Arms route selection. Unless this is a reselect, the current route is kept for cancel and
	/// excluded; validAllRoot lifts the exclusion. Resetting to EVENT_ROOT with mRestartFlag set
	/// makes the dispatcher start RootSelectEvent, provided no flag ahead of it in the chain is
	/// set.
	/// </summary>
	private void RootSelectStart(bool reselect = false, bool validAllRoot = false)
	{
		if (!reselect)
		{
			mOldRootNo = mSelectRootNo;
			mInvalidRootNo = mSelectRootNo;
		}
		if (validAllRoot)
		{
			mInvalidRootNo = -1;
		}

		mAppealRoot = -1;
		mAppealStage = -1;
		mState.Reset(STATE.EVENT_ROOT, true);
		mRestartFlag = true;
		mRootSelectResult = ROOTSELECT_RESULT.NONE;
	}

	/// <summary>
	/// Clears the chosen route on this page in both the field and the map view.
	/// </summary>
	private void ResetRoot()
	{
		mSelectRootNo = -1;
		mDungeonMap.ResetRoot(mSelectPageNo, -1);
	}

	/// <summary>
	/// Previews the route with its first unpassed stage; mAppealStage stays -1 when every stage is
	/// passed.
	/// </summary>
	private void AppealRoot()
	{
		mAppealRoot = mSelectRootNo;
		mAppealStage = -1;
		List<DungeonCell> stages = mDialogInfo.DungeonMap[mSelectPageNo].GetOnRootStageCell(mSelectRootNo);
		foreach (DungeonCell cell in stages)
		{
			int stage = (int)cell.Type - 4;
			if (mSave.StageData[mSelectPageNo][stage].Pass == false)
			{
				mAppealStage = stage;
				break;
			}
		}
		mDungeonMap.UpdateRoot(mSelectPageNo, mSelectRootNo, mAppealStage);
	}

	/// <summary>
	/// Writes the previewed route and stage to the save and saves, then arms RootMoveEvent with
	/// mBeforeStageNo -1 so the avatar re-enters at the route start.
	/// </summary>
	private void DecideRoot()
	{
		mSave.SetRoot(mSelectPageNo, mAppealRoot);
		mSave.SetTryStage(mSelectPageNo, mAppealStage);
		mGame.Save();
		mRootMoveFlag = true;
		mBeforeStageNo = -1;
		mState.Change(STATE.EVENT_ROOT);
	}

	/// <summary>
	/// Restores the route from before selection and redraws it with the saved try stage.
	/// </summary>
	private void CancelRoot()
	{
		mSelectRootNo = mOldRootNo;
		mDungeonMap.UpdateRoot(mSelectPageNo, mSelectRootNo, mSave.GetTryStageIndex(mSelectPageNo));
	}

	/// <summary>
	/// Acts only in MAIN and when the page allows a restart; selection starts with the current
	/// route excluded.
	/// </summary>
	private void DidTapRestart(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		if (mSave.IsRestartEnable(mSelectPageNo) == false)
		{
			return;
		}
		RootSelectStart(false, false);
		PlaySE(Res.SOUND_INDEX.SE_POSITIVE);
	}

	/// <summary>
	/// In MAIN, tapping a different route acts as the restart button. During selection the first
	/// tap wins and later taps are ignored until the result is consumed.
	/// </summary>
	private void DidTapRootEvent(int root)
	{
		if (GetBusy())
		{
			return;
		}
		if (mState.GetStatus() != STATE.EVENT_ROOTSELECT)
		{
			if (mState.GetStatus() == STATE.MAIN)
			{
				if (root != mSelectRootNo)
				{
					DidTapRestart(null);
				}
			}
			return;
		}
		if (mRootSelectResult != ROOTSELECT_RESULT.NONE)
		{
			return;
		}

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_UNLOCK);

		mSelectRootNo = root;
		mRootSelectResult = ROOTSELECT_RESULT.SELECTED;
	}

	/// <summary>
	/// Opens a stage only if it is the page's try stage. It sets the stage info, the skin and the
	/// partner (level values override the event defaults when non-zero), asks the owner to create
	/// the stage dialog and records the play info. Any other stage shows why it cannot be played.
	/// </summary>
	private void DidTapStageEvent(int index)
	{
		if (GetBusy())
		{
			return;
		}
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		if (this.mCreateStageDialogCallback != null)
		{
			if (mSave.IsTryStage(mSelectPageNo, index))
			{
				MapPageData.LEVEL_INFO levelInfo = new MapPageData.LEVEL_INFO();
				levelInfo.boxType = Def.BOX_TYPE.EVENT;
				mGame.mCurrentStageInfo = levelInfo;

				// STAGE_READY is set before the owner's callback so OnStageDialogClosed and
				// DidTapSkip accept what follows.
				mState.Reset(SeasonEvent5Dialog.STATE.STAGE_READY, true);

				DungeonStageLevel level = mDialogInfo.DungeonMapInfo[mSelectPageNo].StageLevelList[index];
				if(level.SkinID != 0)
				{
					mGame.mEventSkinIndex = level.SkinID;
				}
				else
				{
					mGame.mEventSkinIndex = mEventInfo.eventBaseInfo.SkinId;
				}

				if(level.PartnerID != 0)
				{
					mGame.mEventCompanionIndex = level.PartnerID;
				}
				else
				{
					mGame.mEventCompanionIndex = mEventInfo.eventBaseInfo.PartnerId;
				}
				mCreateStageDialogCallback(level.StageID, level.ID, level.LimitTimesOrMoves, level.NoticeStageNo, mFrontPanel.gameObject);

				mSave.SetPlayInfo(mSelectPageNo, mSelectRootNo, index, level.NoticeStageNo);
			}
			else
			{
				ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", mFrontPanel.gameObject).AddComponent<ConfirmDialog>();
				List<int> cword = mDialogInfo.DungeonMap[mSelectPageNo].GetOnRootStageIndex(mSelectRootNo);
				string text;
				if (cword.Contains(index))
				{
					// IndexOf returns -1 when the try stage is not on the route, including -1, so
					// every route stage then counts as ahead.
					if (cword.IndexOf(index) > cword.IndexOf(mSave.GetTryStageIndex(mSelectPageNo)))
					{
						text = Localization.Get("SeasonEvent5_CantPlay_SelectRootDesc");
					}
					else
					{
						text = Localization.Get("SeasonEvent5_CantPlay_SelectRootPrevLevelDesc");
					}
				}
				else
				{
					text = Localization.Get("SeasonEvent5_CantPlay_UnselectRootDesc");
				}


				dialog.Init(Localization.Get("SeasonEvent5_CantPlay_Title"), text, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY,
					true);
				dialog.SetClosedCallback((ConfirmDialog.SELECT_ITEM item) =>
				{
					// Returns to MAIN only if nothing else changed the state while the notice was
					// open.
					if (mState.GetStatus() != STATE.WAIT)
					{
						return;
					}
					mState.Reset(STATE.MAIN, true);
				});
				dialog.SetBaseDepth(mBaseDepth + DIALOG_DEPTH_OFFSET);

				mState.Reset(SeasonEvent5Dialog.STATE.WAIT, true);
			}
		}
	}

	/// <summary>
	/// Charges a life at stage skip, reports the skip, and updates the last played level's stage
	/// data. If that completes the route it reports the goal, counts the clear and resets the
	/// route; otherwise the try stage moves on to the next unpassed stage. mSkipStageNo is recorded
	/// before this so RootPassEvent can start the avatar there.
	/// </summary>
	private void DidTapSkip()
	{
		if (mState.GetStatus() != STATE.STAGE_READY)
		{
			return;
		}
		JALTAROLog.I("OnStageDialogSkiped");
		mGame.mPlayer.SubLifeCountAtStageSkip(1, this.mTmpInfiniteLife);

		//	スキップ送信
		int stageno = mSave.LastPlayStageNo;		//	ステージ番号
		int eventno = mSave.ID;		//	イベント番号
		int page = mSave.LastPlayPage;		//	マップ番号
		int root = mSave.LastPlayRootNo;			//	ルート番号
		int lifenum = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
		if(!this.mTmpInfiniteLife)
		{
			ServerCram.EventDungeonSkipStage(stageno, eventno, page, root, 1, lifenum);
		}
		else
		{
			ServerCram.EventDungeonSkipStage(stageno, eventno, page, root, 99, lifenum);
		}

		this.mSkipStageNo = mSave.GetTryStageIndex(page);

		mSave.StageData[page][mSave.LastPlayLevel].UpdateData(0, 0);

		// ルートクリア判定
		if (mSave.IsRootComplete(mDialogInfo.DungeonMap[page], page, root) == true)
		{
			int clear = mSave.RootClearCount[page][root];
			int cookie = mSave.CookieNum;
			ServerCram.EventDungeonGoal(eventno, page, root, clear, cookie);
			mGame.mPlayer.Event5SaveData.RootClearCount[page][root]++;

			mSave.SetTryStage(page, -1);
			mSave.StageData[page].ResetPass(mDialogInfo.DungeonMap[page].GetOnRootStageIndex(root));
		}
		else
		{
			//	初クリア時は初期スタブから再決定させる
			mSave.SetTryStage(page, -1);

			List<DungeonCell> stages = mDialogInfo.DungeonMap[page].GetOnRootStageCell(root);
			foreach (DungeonCell cell in stages)
			{
				int stage = (int)cell.Type - 4;
				if (mSave.StageData[page][stage].Pass == false)
				{
					mSave.SetRoot(page, root);
					mSave.SetTryStage(page, stage);
					break;
				}
			}
		}

		mGame.Save();
	}

	/// <summary>
	/// Accepted in MAIN or while route selection waits for input. The state is stored and held in
	/// WAIT during the download, then the wallpaper or error dialog opens, and each restores the
	/// stored state when it closes.
	/// </summary>
	private void DidTapWallpaper(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}
		if (mState.GetStatus() == STATE.EVENT_ROOTSELECT
		    && mRestartFlag == true
		    && mRootSelectResult == ROOTSELECT_RESULT.NONE)
		{
		}
		else if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		this.mPrevStatusWallpaper = (int)mState.GetStatus();
		mState.Reset(STATE.WAIT, true);
		mWallpaperDownloader.DownloadImg(this.mGame.WallpaperDatas[this.mEventInfo.DungeonWallpaperInfo.WallpaperID - 1],
			() =>
			{
				if (this.isDestroyed)
				{
					return;
				}
				OpenWallpaperDialog();
			},
			(string titleMsg, string bodyMsg) =>
			{
				if (this.isDestroyed)
				{
					return;
				}
				OpenErrorDialog(titleMsg, bodyMsg);
			}
		);
	}

	/// <summary>
	/// The stored state is restored when the OK button closes the dialog.
	/// </summary>
	private void OpenErrorDialog(string titleMsg, string bodyMsg)
	{
		Server.ManualConnecting = false;

		ConfirmDialog dialog = ConfirmDialog.Create(mFrontPanel.gameObject, 100,
			(x) =>
			{
				if (this.isDestroyed)
				{
					return;
				}
				mState.Reset((STATE)mPrevStatusWallpaper, false);
			}
		);

		dialog.Init(titleMsg, bodyMsg, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);

		// During route selection the dialog gets its own panel at sorting order 1000 so it draws
		// above the lifted HUD.
		if (mPrevStatusWallpaper == (int)STATE.EVENT_ROOTSELECT)
		{
			UIPanel panel = dialog.gameObject.AddComponent<UIPanel>();
			panel.sortingOrder = 1000;
			panel.depth = 0;	// 面前は0で
		}
	}

	/// <summary>
	/// pieceID 0 is the view opened by a tap and returns to the stored state. A positive pieceID
	/// plays the piece gain with closing disabled until the effect, and the wallpaper tutorial if
	/// due, ends, and then returns to EVENT_PLAY because RootClearEvent still owns the flow.
	/// </summary>
	private void OpenWallpaperDialog(UISprite pieceSprite = null, int pieceID = 0, bool isTutorial = false, Action didClose = null)
	{
		int addDepth = 0;
		if (mPrevStatusWallpaper == (int)STATE.EVENT_ROOTSELECT)
		{
			addDepth = SPRITE_DEPTH_OFFSET;
		}
		SeasonEvent5WallpaperDialog wallpaperDialog = Util.CreateGameObject("SeasonEvent5WallpaperDialog", mFrontPanel.gameObject).AddComponent<SeasonEvent5WallpaperDialog>();
		wallpaperDialog.SetBaseDepth(mBaseDepth + DIALOG_DEPTH_OFFSET + addDepth);
		wallpaperDialog.Init(mSave, this.mGame.WallpaperDatas[this.mEventInfo.DungeonWallpaperInfo.WallpaperID - 1], atlas,
			(mSave.WallpaperPieces.Count <= this.mDialogInfo.DungeonWallpaperInfo.DefaultPieceIDs.Count)? true : false,
			()=>
			{
				if (didClose != null)
				{
					didClose();
				}

				if (pieceID == 0)
				{
					mState.Reset((STATE)mPrevStatusWallpaper, false);	//	ここがメインになるのはイベント初見の場合のみ
				}
				else
				{
					mState.Reset(STATE.EVENT_PLAY, false);	//	演出はメインに復帰しない
				}
			});

		if (mPrevStatusWallpaper == (int)STATE.EVENT_ROOTSELECT)
		{
			UIPanel panel = wallpaperDialog.gameObject.AddComponent<UIPanel>();
			panel.sortingOrder = 1000;
			panel.depth = 0;	// 面前は0で
		}

		if (pieceID > 0)
		{
			wallpaperDialog.CloseEnable = false;
			wallpaperDialog.PlayGainPieceEffect(pieceSprite, pieceID, LoadAnimation(EVENT5_ANIM_INDEX.COMPLETE_EFFECT),
				()=>
				{
					if (isTutorial)
					{
						StartCoroutine(TutoWallpaperEvent(() =>
						{
							wallpaperDialog.CloseEnable = true;
						}));
					}
					else
					{
						wallpaperDialog.CloseEnable = true;
					}
				});
		}
	}

	/// <summary>
	/// During route selection an arrow only records the page change for RootSelectEvent; in MAIN it
	/// changes the page directly. The buttons are told apart by the names given in CreateArrow.
	/// </summary>
	private void DidTapArrow(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}
		if (go.GetComponent<JellyImageButton>().IsEnable() == false)
		{
			return;
		}

		if (mState.GetStatus() == STATE.EVENT_ROOTSELECT
		    && mRestartFlag == true
		    && mRootSelectResult == ROOTSELECT_RESULT.NONE)
		{
			switch (go.name)
			{
			case "Arrow_L":
				mRootSelectResult = ROOTSELECT_RESULT.MAP_CHANGE_L;
				break;

			case "Arrow_R":
				mRootSelectResult = ROOTSELECT_RESULT.MAP_CHANGE_R;
				break;
			}
			return;
		}
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		switch (go.name)
		{
		case "Arrow_L":
			UpdatePageNo(CHANGE_TYPE.PREV);
			break;

		case "Arrow_R":
			UpdatePageNo(CHANGE_TYPE.NEXT);
			break;
		default:
			return;
		}
	}

	/// <summary>
	/// Allowed in MAIN or while selection waits; in the latter case RootSelectEvent is stopped
	/// first. TERM_WAIT holds until OnCloseFinished resets to TERM.
	/// </summary>
	public void DidTapClose(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}

		if (mState.GetStatus() == STATE.EVENT_ROOTSELECT
		    && mRestartFlag == true
		    && mRootSelectResult == ROOTSELECT_RESULT.NONE)
		{
			if (mRootSelectCoroutine != null)
			{
				StopCoroutine(mRootSelectCoroutine);
			}
		}
		else if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		PlaySE(Res.SOUND_INDEX.SE_NEGATIVE);
		Close();
		mState.Reset(SeasonEvent5Dialog.STATE.TERM_WAIT, true);
	}

	/// <summary>
	/// The help page returns to route selection or to MAIN, depending on where it was opened, and
	/// during selection it gets a front panel at sorting order 1000.
	/// </summary>
	public void DidTapHowTo(GameObject go, GameObject parent)
	{
		if (GetBusy())
		{
			return;
		}

		bool rootSelect = false;
		if (mState.GetStatus() == STATE.EVENT_ROOTSELECT
		    && mRestartFlag == true
		    && mRootSelectResult == ROOTSELECT_RESULT.NONE)
		{
			rootSelect = true;
		}
		else if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		mState.Reset(SeasonEvent5Dialog.STATE.HOWTO, true);
		string titleText = Localization.Get("SeasonEvent_HowTo_Title");
		mHowToPage = HelpPageController.Create(parent, mBaseDepth + 20, titleText, mDialogInfo.url,
			(bool result) =>
			{
				mHowToPage = null;
				if (rootSelect)
				{
					mState.Change(STATE.EVENT_ROOTSELECT);
				}
				else
				{
					mState.Change(STATE.MAIN);
				}
			});
		if (rootSelect)
		{
			UIPanel panel = mHowToPage.gameObject.AddComponent<UIPanel>();
			panel.sortingOrder = 1000;
			panel.depth = 0;	// 面前は0で
		}
	}

	/// <summary>
	/// Only in MAIN with an enabled button. A notice opens when the store is off, otherwise the
	/// store opens; if infinite life was bought while the try stage is decided, the restart button
	/// art is refreshed.
	/// </summary>
	public void DidTapSaleIcon(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		if (go == null)
		{
			return;
		}
		JellyImageButton btn = go.GetComponent<JellyImageButton>();
		if(btn.IsEnable() == false)
		{
			return;
		}

		GameObject parent = mFrontPanel.gameObject;

		if (!mGame.IsSpecialStoreEnable())
		{
			mState.Reset(STATE.WAIT, true);
			ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
			string desc = string.Format(Localization.Get("SpotlightSale_TimeOut_Desc"));
			dialog.Init(Localization.Get("SpotlightSale_TimeOut_Title"), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
			dialog.SetClosedCallback((ConfirmDialog.SELECT_ITEM item) =>
			{
				mState.Change(STATE.MAIN);
			});
			dialog.SetBaseDepth(mBaseDepth + DIALOG_DEPTH_OFFSET);
		}
		else
		{
			mState.Reset(STATE.WAIT, true);
			SpecialStoreDialog dlg = Util.CreateGameObject("SpecialStoreDialog", parent).AddComponent<SpecialStoreDialog>();
			dlg.Init(()=>
			{
				if(this.mTmpInfiniteLife == false && mGame.mPlayer.InfiniteLife == true)
				{
					if(this.IsFreeRootSelect(this.mSelectPageNo) == false)
					{
						this.mTmpInfiniteLife = mGame.mPlayer.InfiniteLife;
						string restartButtonName = GetRestartButtonName();
						Util.SetImageButtonInfo(mRestartButton, restartButtonName, restartButtonName, restartButtonName, mBaseDepth + 1, GetRestartButtonPos(), Vector3.one);
					}
				}
				mState.Change(STATE.MAIN);
			},SpecialStoreDialog.Route.Event);
			dlg.SetBaseDepth(mBaseDepth + DIALOG_DEPTH_OFFSET);
		}
	}

	/// <summary>
	/// BUTTON0 commits the route; anything else restores the old route and reselects with the same
	/// exclusion.
	/// </summary>
	private void OnConfrimRootDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (item == ConfirmDialog.SELECT_ITEM.BUTTON0)
		{
			DecideRoot();
		}
		else
		{
			CancelRoot();
			RootSelectStart(true);
		}
	}

	/// <summary>
	/// Yes with no lives and no infinite life opens the heart shop. Otherwise one life is charged,
	/// the restart is reported with the try stage's notice number (-1 without one), and the route
	/// is committed; No restores the old route and returns to MAIN.
	/// </summary>
	private void OnConfrimDispHeartDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (item == ConfirmDialog.SELECT_ITEM.BUTTON0)
		{
			if (mGame.mPlayer.LifeCount < 1 && !this.mTmpInfiniteLife)
			{
				CreateBuyHeartDialog((select) =>
				{
					OnBuyHeartDialog(select);
				});
			}
			else
			{
				mGame.mPlayer.SubLifeCountAtRootRestart(1, this.mTmpInfiniteLife);

				//	リスタート送信
				int page = this.mSelectPageNo;		//	マップ番号
				int stage = mSave.GetTryStageIndex(page);
				int eventno = mSave.ID;		//	イベント番号
				int nstage = page;			// マップ番号
				int nroot = this.mSelectRootNo;		//	ルート番号
				int lifenum = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
				int stageno = -1;			// 通知している大ステージ番号
				if (page >= 0 && stage >= 0)
				{
					stageno = mDialogInfo.DungeonMapInfo[page].StageLevelList[stage].NoticeStageNo;
				}
				if(!this.mTmpInfiniteLife)
				{
					ServerCram.EventDungeonRestart(stageno, eventno, nstage, nroot, 1, lifenum);
				}
				else
				{
					ServerCram.EventDungeonRestart(stageno, eventno, nstage, nroot, 99, lifenum);
				}

				DecideRoot();
			}
		}
		else
		{
			CancelRoot();
			mState.Reset(STATE.MAIN, true);
		}
	}

	/// <summary>
	/// After a purchase the heart confirm opens again; otherwise selection restarts with the same
	/// exclusion.
	/// </summary>
	private void OnBuyHeartDialog(BuyHeartDialog.SELECT_ITEM item)
	{
		if (item == BuyHeartDialog.SELECT_ITEM.PURCHASED)
		{
			CreateConfrimDispHeartDialog((selectItem) =>
			{
				OnConfrimDispHeartDialogClosed(selectItem);
			});
		}
		else
		{
			RootSelectStart(true);
		}
	}

	/// <summary>
	/// Two boards, then a forced route choice: the screen is dimmed by a filter with a collider, a
	/// finger points at route arrow 0, and the loop waits until a route tap sets SELECTED.
	/// mRestartFlag is not set here, so flicks do not change the page. The route is then committed
	/// without a confirm, and mTutorial is cleared first so EVENT_ROOT moves on to the avatar walk.
	/// </summary>
	private IEnumerator TutoFirstPlayEvent()
	{
		yield return StartCoroutine(CreateTutoBoardEvent(DungeonTutorial.TYPE.TUTO_FIRSTPLAY0));
		yield return StartCoroutine(CreateTutoBoardEvent(DungeonTutorial.TYPE.TUTO_FIRSTPLAY1));

		mState.Reset(STATE.EVENT_ROOTSELECT, true);

		JALTAROImage atlasFade = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UISprite filter = Util.CreateSprite("Filter", mFrontPanel.gameObject, atlasFade);
		Util.SetSpriteInfo(filter, "2", mBaseDepth + 10, new Vector3(0f, 0f, 0), Vector3.one, false);
		filter.type = UIBasicSprite.Type.Sliced;
		filter.SetDimensions(3000, 3000);
		// Black at 35 percent opacity.
		filter.color = new Color(0.0f, 0.0f, 0.0f, 0.35f);
		NGUITools.AddWidgetCollider(filter.gameObject);

		mDungeonMap.SetRootSellectEffect(mFrontPanel.transform, 1, mInvalidRootNo, true, false);
		UIImageButton button = mDungeonMap.GetRootArrow(0);
		SingletonMonoBehaviour<GameMain>.Instance.mTutorial.SetTutorialFinger(button.transform.parent.gameObject, button.gameObject, Def.DIR.NONE, false);
		while (mRootSelectResult != ROOTSELECT_RESULT.SELECTED)
		{
			yield return null;
		}
		mDungeonMap.SetRootSellectEffect(mFrontPanel.transform, 1, mInvalidRootNo, false, false);
		SingletonMonoBehaviour<GameMain>.Instance.mTutorial.DeleteTutorialFinger();
		SDGraphics.SafeDestroy(filter.gameObject);

		AppealRoot();

		mTutorial = false;
		mState.Change(STATE.EVENT_ROOT);
		DecideRoot();
	}

	private IEnumerator TutoCookieEvent()
	{
		yield return StartCoroutine(CreateTutoBoardEvent(DungeonTutorial.TYPE.TUTO_COOKIE0, mDungeonReward.gameObject, mDungeonReward.GetCookieBord().gameObject));
		yield return StartCoroutine(CreateTutoBoardEvent(DungeonTutorial.TYPE.TUTO_COOKIE1, mDungeonReward.gameObject, mDungeonReward.GetCookieRewardBord().gameObject));

		yield return new WaitForSeconds(0.3f);
		// Each tutorial coroutine here marks its tutorial done, saves, clears its flag and returns
		// to EVENT_ROOT.
		mSave.TutorialComplete(Event5SaveData.TUTORIAL_INDEX.INMAPCOOKIE);
		mGame.Save();
		mCookieTutorial = false;
		mState.Change(STATE.EVENT_ROOT);
	}

	private IEnumerator TutoFirstGoalEvent()
	{
		yield return StartCoroutine(CreateTutoBoardEvent(DungeonTutorial.TYPE.TUTO_FIRSTGOAL0));
		yield return StartCoroutine(CreateTutoBoardEvent(DungeonTutorial.TYPE.TUTO_FIRSTGOAL1));

		yield return new WaitForSeconds(0.3f);
		mSave.TutorialComplete(Event5SaveData.TUTORIAL_INDEX.FIRSTGOAL);
		mGame.Save();
		mFirstGoalTutorial = false;
		mState.Change(STATE.EVENT_ROOT);
	}

	/// <summary>
	/// Changes no state; the wallpaper dialog's caller re-enables closing through didEnd.
	/// </summary>
	private IEnumerator TutoWallpaperEvent(Action didEnd)
	{
		yield return StartCoroutine(CreateTutoBoardEvent(DungeonTutorial.TYPE.TUTO_WALLPAPER0));

		yield return new WaitForSeconds(0.3f);
		mSave.TutorialComplete(Event5SaveData.TUTORIAL_INDEX.WALLPAPER);
		mGame.Save();

		if (didEnd != null)
		{
			didEnd();
		}
	}

	/// <summary>
	/// Shows the newly opened page and slides back. UpdatePageNo gets false so MAP_CHANGE does not
	/// run while this coroutine plays MapChangeEvent itself. Afterwards it does what RootMoveEvent
	/// deferred: a free page arms auto restart, otherwise the try stage's dialog opens from MAIN.
	/// </summary>
	private IEnumerator TutoMapOpenEvent()
	{
		UpdatePageNo(CHANGE_TYPE.NEXT, false);
		yield return StartCoroutine(MapChangeEvent(CHANGE_TYPE.NEXT));

		yield return new WaitForSeconds(0.3f);
		yield return StartCoroutine(CreateTutoBoardEvent(DungeonTutorial.TYPE.TUTO_NEWMAP));
		yield return StartCoroutine(CreateTutoBoardEvent(DungeonTutorial.TYPE.TUTO_OLDMAP));

		UpdatePageNo(CHANGE_TYPE.PREV, false);
		yield return StartCoroutine(MapChangeEvent(CHANGE_TYPE.PREV));

		yield return new WaitForSeconds(0.3f);
		mSave.TutorialComplete(Event5SaveData.TUTORIAL_INDEX.MAPOPEN);
		mGame.Save();
		mMapOpenTutorial = false;
		mState.Change(STATE.EVENT_ROOT);

		if (IsFreeRootSelect(mSelectPageNo) == true)
		{
			this.mAutoRestartFlag = true;
		}
		else
		{
			int tryStage = mSave.GetTryStageIndex(mSelectPageNo);
			if (tryStage >= 0)
			{
				mState.Reset(STATE.MAIN, true);
				DidTapStageEvent(tryStage);
			}
		}
	}

	private IEnumerator TutoMapBonusEvent()
	{
		// Lifts the map's page container above the board while it is explained.
		yield return StartCoroutine(CreateTutoBoardEvent(DungeonTutorial.TYPE.TUTO_MAPBONUS0, mDungeonMap.PageContainer, mDungeonMap.PageContainer));
		yield return StartCoroutine(CreateTutoBoardEvent(DungeonTutorial.TYPE.TUTO_MAPBONUS1));

		mSave.TutorialComplete(Event5SaveData.TUTORIAL_INDEX.MAPBONUS);
		mGame.Save();
		mMapBonusTutorial = false;
		mState.Change(STATE.EVENT_ROOT);
	}

	private IEnumerator TutoFirstLoseEvent()
	{
		// Lifts the restart button above both boards while it is explained.
		yield return StartCoroutine(CreateTutoBoardEvent(DungeonTutorial.TYPE.TUTO_FIRSTLOSE0, mRestartButton.gameObject, mRestartButton.gameObject));
		yield return StartCoroutine(CreateTutoBoardEvent(DungeonTutorial.TYPE.TUTO_FIRSTLOSE1, mRestartButton.gameObject, mRestartButton.gameObject));

		yield return new WaitForSeconds(0.3f);
		mSave.TutorialComplete(Event5SaveData.TUTORIAL_INDEX.FIRSTLOSE);
		mGame.Save();
		mFirstLoseTutorial = false;
		mState.Change(STATE.EVENT_ROOT);
	}

	private IEnumerator TutoRootCompEvent()
	{
		// Two boards shown once the routes on page 0 or 1 are all cleared.
		yield return StartCoroutine(CreateTutoBoardEvent(DungeonTutorial.TYPE.TUTO_ROOTCOMP0));
		yield return StartCoroutine(CreateTutoBoardEvent(DungeonTutorial.TYPE.TUTO_ROOTCOMP1));

		yield return new WaitForSeconds(0.3f);
		mSave.TutorialComplete(Event5SaveData.TUTORIAL_INDEX.ROOTCOMP);
		mGame.Save();
		mRootCompTutorial = false;
		mState.Change(STATE.EVENT_ROOT);
	}

}
