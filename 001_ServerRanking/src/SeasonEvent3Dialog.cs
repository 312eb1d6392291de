/*
 * Drives an event map screen made of a grid of linked maps whose roads, gates, stages, treasure
 * boxes and characters unlock as the saved star total and the derived key count rise. Init must
 * run before BuildDialog, because BuildDialog reads the atlas, save data and dialog info that Init
 * stores. Update runs a state machine: it fades the music, slides the dialog in, and then either
 * plays the reward sequence or idles in MAIN, where taps, drags and arrows are handled. CreateMap
 * builds one map and fills the mChange lists with the pieces that unlocked since the last visit;
 * ReliefAllBlockEvent then animates those pieces and empties the lists. Coroutines hand off
 * through mState and the mEventWait flag, and the collaboration features run only when a
 * CollaboPackage has been set.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Overrides the DialogBase hooks Start, Update, BuildDialog, Close and the open and close
/// callbacks; every other member serves the map, reward and story flows driven from Update.
/// </summary>
public class SeasonEvent3Dialog : DialogBase {
	/// <summary>
	/// Selects which popup PopUpBoardEvent builds; only GET_STAR, GET_TREASURE and GET_STORY also
	/// get animated parts on top of the board.
	/// </summary>
	private enum BOARD_TYPE
	{
		NEW_MAP,
		GET_STAR,
		GET_TREASURE,
		GET_STORY,
		GET_FAIL_STORY,
		FLICK,
		REWARD,
	}

    /// <summary>
    /// Holds the current state and the previous one; the story and post callbacks return through
    /// GetPreStatus, and Update reads IsChanged to reset the slide angle on the first frame of
    /// MAP_ENTER and MAP_LEAVE.
    /// </summary>
    protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);
	/// <summary>
	/// Sum of the per-frame touch deltas since MAP_TOUCH_CHANGING began; it is cleared on release
	/// and whenever a flick starts a map change, so each map change needs a new full threshold of
	/// movement.
	/// </summary>
	private Vector2 mFlickVec = Vector2.zero;
	/// <summary>
	/// Flick thresholds in screen units; the vertical test runs first, so a drag of (50, 35) counts
	/// as vertical even though it also passes the horizontal threshold.
	/// </summary>
	private static float FlickThresholdX = 40.0f;
	private static float FlickThresholdY = 30.0f;
	/// <summary>
	/// Names the neighbouring map to move to; a flick maps to the opposite direction, so dragging
	/// right moves to the LEFT neighbour, as when pulling a page.
	/// </summary>
	private enum CHANGE_TYPE
	{
		UP,
		DOWN,
		LEFT,
		RIGHT,
	}

	//報酬交換用
	private List<SeasonEvent3RewatdData> rewlist = new List<SeasonEvent3RewatdData>();

	//チュートリアル用フラグ
	private bool mGetStoryPlay = false;
	private bool mFailStoryPlay = false;
	/// <summary>
	/// Set by OnCharmPushed when a locked character is tapped; the fail-story board reads it, and
	/// CreateGetFailStoryAnimationList clears it after use.
	/// </summary>
	private Charm mFailStoryTargetCharm = null;
	/// <summary>
	/// Collaboration and story identifiers that are sent with each ServerCram call and exposed
	/// through GetCollaboID and GetStoryNo.
	/// </summary>
	private int mCollaboID = 0;
	private int mStoryNo = 0;
	private UIImageButton mTodoButton = null;
	private UISprite mToDoAttension = null;
	private bool mStopAttention = false;
    private PostDialog mPostDialog = null;
    private OnDialogClosed mCallback = null;
    private CreateStageDialog mCreateStageDialogCallback = null;
	private LevelInfoDialog.OnDialogClosed mStageDialogClosedCallback = null;
	/// <summary>
	/// Anchor for the special sale button: its position is this point minus half the sprite size
	/// minus 10, so a 120 by 100 sprite sits at (250, 467).
	/// </summary>
	private const float START_EXTEND_BUTTUON_X = 320.0f;
	private const float START_EXTEND_BUTTUON_Y = 527.0f;

	//インストール報酬用
	private CollaboPackage mCollaboPackage = null;
	private UIPanel mCollaboPanel = null;
	private UIImageButton mPostButton = null;

	private AddCollaboGift mAddCollaboGiftCallback = null;

	/// <summary>
	/// Where a post or story view was started; GetStoryNo reports the story number only for STORY.
	/// </summary>
	public enum POST_PLACE
	{
		STORY,
		MAP
	}
	private POST_PLACE mPostPlcae = POST_PLACE.STORY;
	/// <summary>
	/// Ids of the treasure and character that started the current story, reported to ServerCram;
	/// both are reset to 0 when a post or the first demo starts.
	/// </summary>
	private int mTapTreasure = 0;
	private int mTapCharm = 0;
	
	public const float BASE_Y = 0.0f;
	/// <summary>
	/// Music channel used for the event BGM; the stop calls and OnStoryDemoFinished pass a literal
	/// 0, so this value and those calls must stay equal.
	/// </summary>
	private const int BGM_CHANNEL = 0;
    private SeasonEventInfo mEventInfo;
    private SeasonEvent3DialogInfo mDialogInfo = null;
	private Event3SaveData mSave;

    /// <summary>
    /// Almost every input handler returns unless the state is MAIN, so any state other than MAIN
    /// acts as a lock while a coroutine, popup or child dialog runs.
    /// </summary>
    public enum STATE
    {
        INIT,
        INIT_SOUND,
        INIT_END,
        TERM,
        TERM_SOUND,
        TERM_END,
        MAIN,
        WAIT,
        ANIME_WAIT,
        STAGE_READY,
        MAP_CHANGING,
        MAP_TOUCH_CHANGING,
        MAP_TOUCH_RELEASE,
        MAP_READY,
        MAP_ENTER,
        MAP_LEAVE,
        EVENT_REWARD,
        EVENT_UNLOCK_EFFECTWAIT,
        EVENT_ITEM_GET,
        EVENT_MORE_CHALLENGE,
        EVENT_COMPLETE,
        REWARD,
        HOWTO_READY,
        HOWTO_WATCH,
        HOWTO_ERROR,
		STORY,
		COLLABO_TODO,
    }

	/// <summary>
	/// Roulette outcome stored in the save; GetScoreBonusRatio turns it into a percentage and
	/// BuildRouletteBonusUI picks its badge sprite from it.
	/// </summary>
	public enum RouletteResultType
	{
		None,
		ScoreUp10,
		ScoreUp30,
		ScoreUp50,
	}

	/// <summary>
	/// Used as an offset from a balloon group's base index in LoadBallonAnimation, so the order
	/// CLOSE, TAP, DOT must match the order of each balloon group in EVENT3_ANIM_INDEX.
	/// </summary>
	private enum STORY_BALLON_TYPE
	{
		CLOSE,
		TAP,
		DOT,
	}

	public delegate void OnDialogClosed();

    /// <summary>
    /// Consumed on the first MAIN frame, where it turns into the star, reward and how-to tutorial
    /// flags; CreateCollaboPackage also reads it during BuildDialog, before MAIN clears it.
    /// </summary>
    private bool mFirstPlay = false;
	/// <summary>
	/// When set, CreateMap adds a tap-me animation to each stage drawn with the unlocked,
	/// not-yet-starred sprite.
	/// </summary>
	private bool mStageTapMe = false;
    private bool mGetStarPlay = false;
    private bool mRewardTutorialPlay = false;
    private bool mHowToPlay = false;
    private bool mGetClearBonusSkip = false;
	/// <summary>
	/// True only on MAIN frames where no tutorial, popup or drag is pending;
	/// UpdateSpecialSaleButton changes the sale button's visibility only on those frames.
	/// </summary>
	private bool mSpecialSaleUpdateEnable = false;
    
    /// <summary>
    /// When set, Init places the dialog at x 0 and INIT_END goes straight to the reward sequence,
    /// skipping the slide-in.
    /// </summary>
    private bool mImmediateOpen = false;
    /// <summary>
    /// Handshake flag: a coroutine sets it, starts PopUpBoardEvent and waits while it stays true;
    /// OnPopupBoardCancelPushed clears it, or PopUpBoardEvent itself clears it when the board has
    /// no tap button.
    /// </summary>
    private bool mEventWait = false;
    /// <summary>
    /// mMapBase is the clipped parent of all map sprites; mCurMap is the root of the map on screen
    /// and is replaced on each CreateMap call.
    /// </summary>
    private GameObject mMapBase = null;
    private GameObject mCurMap = null;

    private int mCurMapNo = 0;
    /// <summary>
    /// Star total read from the save at Init; unlock tests for characters compare against it, while
    /// roads, gates, stages and boxes compare against key counts.
    /// </summary>
    private int mCurStarNum = 0;
    /// <summary>
    /// Maps already built once in this dialog while a key was gained; CreateMap uses the old key
    /// count only on a map's first build, so unlock animations play once per map.
    /// </summary>
    private List<int> mVisitedMapNo = null;
    /// <summary>
    /// Handed to the full map view and to SetPlayInfo, and compared with the save's LastPlayOpenMap
    /// to find a newly opened map.
    /// </summary>
    private List<int> mOpenMapNoList = null;

    private WebViewDialog mHowToDialog = null;
    private ConfirmDialog mConfirmDialog = null;

    /// <summary>
    /// While this is non-null, MAIN does nothing and OnCancelPushed ignores taps; the reward
    /// dialog's close callback clears it.
    /// </summary>
    private DialogBase mRewardDialog = null;

    //リソース
    private Dictionary<EVENT3_ANIM_INDEX, SsAnimation> AnimCache = new Dictionary<EVENT3_ANIM_INDEX, SsAnimation>();
    private JALTAROImage atlas;
    private JALTAROImage atlas_lh = null;
    private JALTAROImage atlas_hud = null;
    private JALTAROImage atlas_fade = null;
    private UIFont font;

    //アロー関係
    private UIImageButton mArrowL = null;
    private UIImageButton mArrowT = null;
    private UIImageButton mArrowR = null;
    private UIImageButton mArrowB = null;
    /// <summary>
    /// Child sprites of the four arrows in the order left, top, right, bottom; EmphaticArrowEvent
    /// nudges them along their local x.
    /// </summary>
    private List<UISprite> mArrowSpriteList = null;
    private UISprite mMapNo = null;
    private UIPanel mFrontPanel = null;
	private UIImageButton mClearStage = null;
    
    /// <summary>
    /// Pieces that unlocked between the key count used to draw the map and the current one;
    /// CreateMap fills them, and ReliefAllBlockEvent or TreasureOpenEvent animates them and sets
    /// each list to null.
    /// </summary>
    private List<UISprite> mChangeGateList = null;
    private List<UISprite> mAppearGateList = null;
    private List<UISprite> mChangeRoadList = null;
    private List<UIImageButton> mChangeStageList = null;
    private List<TresureEventBox> mChangeTreasureList = null;
    private List<UIImageButton> mChangeCharmList = null;

    /// <summary>
    /// Slide angle in degrees from 0 to 90; the dialog's x offset is (1 - sin(angle)) times -1024.
    /// </summary>
    private float mEnterAngle = 0.0f;
    /// <summary>
    /// Real-time stamp used for the 0.5 second waits in the INIT and TERM sound steps.
    /// </summary>
    private float mWaitTime = 0.0f; 

	/// <summary>
	/// Number of keyInfo entries whose ClearStarNum is at or below the last played star total, and
	/// at or below the current total.
	/// </summary>
	private int LastKeyNum = 0;
	private int NowKeyNum = 0;

	/// <summary>
	/// Gifts gained by stars and by keys since the last play, handed in by the caller; a non-empty
	/// key list is what enables the treasure opening sequence.
	/// </summary>
	private List<GiftItem> mStarGiftLst = null;
	private List<GiftItem> mKeyGiftList = null;

	//前回遊んで保存されているかどうかのフラグ
	private bool LastPlay = false;
    private bool bPlayRoulette = false;

    //開始時報酬抽選
    private bool bStampEvent = false;
    private bool bGetCookieEvent = false;
    private bool bGetKey = false;
    private bool bGetStar = false;
    private bool bGetTreasure = false;

    //開始時報酬一覧
    private View_TreasureReward mTreasureReward = null;
	/// <summary>
	/// Star threshold to star reward entry, built by GetStarRewardData; GetNextPartnerStarNum and
	/// StampEvent read it.
	/// </summary>
	SortedDictionary<int, TresureEventStartReward> giftTable = null;
	
	private FadeManager fadeManager = null;
	private Camera mCamera = null;

    /// <summary>
    /// Map number sprite names indexed by MapNo in UpdateMapInfo, so only map numbers 0 to 9 can be
    /// shown.
    /// </summary>
    private static string[] MapNoTbl = new string[]{"51", "52", "53", "54", "55", "56", "57", "58", "59", "60"};

    /// <summary>
    /// Caches the camera used by the flick check; GameObject.Find returns null when no object has
    /// that name, and GetComponent would then throw.
    /// </summary>
    public override void Start()
    {
        base.Start();

        mCamera = GameObject.Find("Camera").GetComponent<Camera>();
    }

    /// <summary>
    /// Clears cached animation references and unloads the EVENT image set that Init loaded the
    /// atlas into.
    /// </summary>
    private void OnDestroy()
    {
        UnLoadAllAnimation();
        SDGraphics.UnloadImages(Res.IMAGE.EVENT);
    }
	
	/// <summary>
	/// Runs one step of the state machine and then ticks mState; HOWTO_READY returns early, so
	/// mState.Update is skipped on frames spent waiting for the web view.
	/// </summary>
	public override void Update()
    {
        base.Update();

        switch(mState.GetStatus())
        {
        case STATE.INIT:
            {
                // Fades the current music out over 0.5 seconds and flags the caller to replay its
                // own BGM after this dialog.
                mGame.Sound.StopMusic(0, 0.5f , true);
                mWaitTime = Time.realtimeSinceStartup;
				mGame.mNeedReplayBGMAtMap = true;
                mState.Change(STATE.INIT_SOUND);
            }
            break;
        case STATE.INIT_SOUND:
            {
                // Waits 0.5 seconds of real time to match the fade; realtimeSinceStartup ignores
                // the time scale.
                if(Time.realtimeSinceStartup - mWaitTime < 0.5f)
                {
                    break;
                }

				string _soundFile = "Sound/event3.mp3";
                mGame.Sound.PlayMusic(_soundFile , BGM_CHANNEL, true, true);
                mGame.Sound.SetMusicVolume(1.0f , BGM_CHANNEL);
                mState.Change(STATE.INIT_END);
                break;
            }
        case STATE.INIT_END:
            {
                // An immediate open skips the slide and plays the reward sequence at once;
                // otherwise MAP_ENTER slides in and starts the rewards when it lands.
                if(mImmediateOpen == true)
                {
                    ChangeRewardState();
                }
                else
                {
                    mState.Change(STATE.MAP_ENTER);
                }
                break;
            }
        
        case STATE.TERM:
            {
                // Closing mirrors INIT: the music fades out, the caller's BGM is flagged for
                // replay, and TERM_END runs after the 0.5 second wait.
                mGame.Sound.StopMusic(0, 0.5f , true);
                mWaitTime = Time.realtimeSinceStartup;
                mGame.mNeedReplayBGMAtMap = true;
                mState.Change(STATE.TERM_SOUND);
                break;
            }
        case STATE.TERM_SOUND:
            {
                if (Time.realtimeSinceStartup - mWaitTime < 0.5f)
                {
                    break;
                }
                mState.Change(STATE.TERM_END);
                break;
            }
        case STATE.TERM_END:
            {
                // Runs the caller's close callback before destroying the dialog, so the callback
                // still sees this object alive.
                if (mCallback != null)
                {
                    mCallback();
                }
                Destroy(gameObject);
                break;
            }
        case STATE.MAIN:
            {
                if (mState.IsChanged())
                {
                }
				// Cleared on every MAIN frame and set again only in the idle branch below, so the
				// sale button updates only when nothing else is pending.
				mSpecialSaleUpdateEnable = false;
                //ポップアップ表示中は何もしない
                if (mRewardDialog != null)
                {
                    break;
                }

                //チュートリアル判定
                if (mFirstPlay == true)
                {
                    mFirstPlay = false;
                    mGetStarPlay = true;
                    mRewardTutorialPlay = true;
                    mHowToPlay = true;
                }

                //かんたんチュートリアルフラグが立っていたら処理
                if (mGetStarPlay == true)
                {
                    // EVENT_MORE_CHALLENGE serves as a busy state while the tutorial coroutine
                    // runs; the coroutine itself sets MAIN when its board closes.
                    mState.Reset(STATE.EVENT_MORE_CHALLENGE, true);
                    StartCoroutine(GetStarTutorialEvent());
                    mGetStarPlay = false;
                }
                //かんたんチュートリアルフラグが立っていたら処理
                else if (mRewardTutorialPlay == true)
                {
                    mState.Reset(STATE.EVENT_MORE_CHALLENGE, true);
                    StartCoroutine(GetRewardTutorialEvent());
                    mRewardTutorialPlay = false;
                }
                //かんたんチュートリアルフラグが立っていたら処理
                else if (mHowToPlay == true)
                {
                    // Called with null here; OnHowToButtonPushed checks that the state is MAIN,
                    // which holds on this path.
                    OnHowToButtonPushed(null);
                    mHowToPlay = false;
                }
                //Todoチュートリアルフラグが立っていたら処理(mStoryNo指定)
                else if (mGetStoryPlay == true)
                {
                    // Story tutorials use COLLABO_TODO as their busy state; mGetStoryPlay is
                    // raised by CheckStoryTutorial and mFailStoryPlay by a tap on a locked
                    // character.
                    mState.Reset(STATE.COLLABO_TODO, true);
                    StartCoroutine(GetStoryTutorialEvent());
                    mGetStoryPlay = false;
                }
                //キャラタップで弾かれた場合も該当のデモを再生する
                else if (mFailStoryPlay == true)
                {
                    mState.Reset(STATE.COLLABO_TODO, true);
                    StartCoroutine(GetFailStoryTutorialEvent());
                    mFailStoryPlay = false;
                }
                //マップ移動用のフリック操作
                //ドラッグ中
                else if (mGame.mTouchWasDrag == true)
                {
                    // A drag in progress switches to flick tracking; the next frames sum the drag
                    // there.
                    mState.Change(STATE.MAP_TOUCH_CHANGING);
                }
				else
				{
					mSpecialSaleUpdateEnable = true;
					break;
				}
                break;
            }

        case STATE.MAP_TOUCH_CHANGING:
            {
                //ドラッグ完了判定
                if(mGame.mTouchWasDrag == false)
                {
                    // Releasing without reaching a threshold discards the drag and returns to MAIN
                    // through MAP_TOUCH_RELEASE.
                    mFlickVec = Vector2.zero;
                    mState.Change(STATE.MAP_TOUCH_RELEASE);
                }
                //ドラッグ加算
                else
                {
                    // Adds this frame's touch movement, so small moves over several frames can
                    // still add up to a flick.
                    mFlickVec += (mGame.mTouchPos - mGame.mTouchPosOld);

                    if (mCamera != null)
                    {
                        //ドラッグベクトルのチェックを行う
                        if(mCamera.ScreenToWorldPoint(mGame.mTouchPosOld).y > -0.5f)
                        {
                            // An upward drag of more than 30 loads the map below, e.g. a total of
                            // (10, 35) gives DOWN; the vertical tests come before the horizontal
                            // ones.
                            if (mFlickVec.y > FlickThresholdY)
                            {//上フリック
                                mState.Change(STATE.MAP_CHANGING);
                                mFlickVec = Vector2.zero;
                                StartCoroutine(ChangeMap(CHANGE_TYPE.DOWN));
                            }
                            else if (mFlickVec.y < -FlickThresholdY)
                            {//下フリック
                                mState.Change(STATE.MAP_CHANGING);
                                mFlickVec = Vector2.zero;
                                StartCoroutine(ChangeMap(CHANGE_TYPE.UP));
                            }
                            else if (mFlickVec.x > FlickThresholdX)
                            {//右フリック
                                mState.Change(STATE.MAP_CHANGING);
                                mFlickVec = Vector2.zero;
                                StartCoroutine(ChangeMap(CHANGE_TYPE.LEFT));
                            }
                            else if (mFlickVec.x < -FlickThresholdX)
                            {//左フリック
                                mState.Change(STATE.MAP_CHANGING);
                                mFlickVec = Vector2.zero;
                                StartCoroutine(ChangeMap(CHANGE_TYPE.RIGHT));
                            }
                        }
                    }
                }
                break;
            }

        // Spends one frame here so the release frame is not read as a new drag by MAIN.
        case STATE.MAP_TOUCH_RELEASE:
            {
                mState.Change(STATE.MAIN);
                break;
            }

        // Passive while ChangeMap or the unlock animation runs; those coroutines set MAIN when
        // they finish.
        case STATE.MAP_CHANGING:
            {
                break;
            }
        case STATE.MAP_ENTER:
            {
                // Starts the slide from angle 0 on the first frame in this state.
                if(mState.IsChanged())
                {
                    mEnterAngle = 0.0f;
                }
                // 180 degrees per second reaches 90 in 0.5 seconds; at 30 degrees the x offset is
                // (1 - 0.5) times -1024, which is -512.
                mEnterAngle += 180.0f * Time.deltaTime;
                if(mEnterAngle >= 90.0f)
                {
                    mEnterAngle = 90.0f;
                    // Reaching 90 starts the reward sequence, which leaves MAP_ENTER, so this
                    // block runs once; collaboration rewards are checked right after it.
                    ChangeRewardState();
                    CheckCollaboReward();
                }
                float x = (1.0f - Mathf.Sin(Mathf.Deg2Rad * mEnterAngle)) * -1024.0f;
                this.gameObject.transform.localPosition = new Vector3(x, 0.0f, 0.0f);
                break;
            }
        case STATE.MAP_LEAVE:
            {
                // Reverse of MAP_ENTER: the angle drops from 90 to 0 in 0.5 seconds and the dialog
                // slides left; z is 0.1 here.
                if(mState.IsChanged())
                {
                    mEnterAngle = 90.0f;
                }       
                mEnterAngle -= 180.0f * Time.deltaTime;
                if(mEnterAngle <= 0.0f)
                {
                    mEnterAngle = 0.0f;
                    // Puts the state back to MAIN before Close, so the leave step does not run
                    // again while the close animation plays.
                    mState.Reset(STATE.MAIN, true);
                    this.Close();
                }
                float x = (1.0f - Mathf.Sin(Mathf.Deg2Rad * mEnterAngle)) * -1024.0f;
                this.gameObject.transform.localPosition = new Vector3(x, 0.0f, 0.1f);
                break;
            }
        case STATE.HOWTO_READY:
            {
                // Without a web view there is nothing to wait for, so the state falls back to
                // MAIN.
                if(mHowToDialog == null)
                {
                    mState.Reset(STATE.MAIN, true);
                }
                else
                {
                    // Waits for the web view dialog to finish opening before loading the URL.
                    if(mHowToDialog.IsOpend == false)
                    {
                        return;
                    }
					OnHowToWebView();
                    mState.Reset(STATE.HOWTO_WATCH, true);
                }
                break;
            }
        // Coroutines or child dialogs own these states and move the state on when they finish.
        case STATE.EVENT_REWARD:
        case STATE.EVENT_UNLOCK_EFFECTWAIT:
        case STATE.EVENT_ITEM_GET:
        case STATE.EVENT_MORE_CHALLENGE:
        case STATE.EVENT_COMPLETE:
        case STATE.HOWTO_WATCH:
        case STATE.HOWTO_ERROR:
		case STATE.STORY:
		case STATE.COLLABO_TODO:
		default:
            {
                //何もしない
                break;
            }        
        }

        mState.Update();
    }

	/// <summary>
	/// Loads an animation using the current event's theme folder.
	/// </summary>
	private SsAnimation LoadAnimation(EVENT3_ANIM_INDEX index)
	{
		return LoadAnimation(index,mGame.GetEventThemeData(mEventInfo.eventBaseInfo));
	}
	
	/// <summary>
	/// Uses the Animation folder named by the theme; the generic folder is used only when data is
	/// null, since an empty theme name still gives the non-empty prefix "Animation/".
	/// </summary>
	private SsAnimation LoadAnimation(EVENT3_ANIM_INDEX index , EventThemeData data)
	{
		string prefix = null;
		if (data != null)
		{
			prefix = "Animation/" + data.Name;
		}
		if (string.IsNullOrEmpty(prefix))
		{
			prefix = "Animation" + "/" + "EventGenericTreasure";
		}

		return LoadAnimation(index,prefix);
	}
	
	/// <summary>
	/// Returns the cached animation or loads it; a failed load is not cached, so a missing asset is
	/// retried on each call and null is returned.
	/// </summary>
	private SsAnimation LoadAnimation(EVENT3_ANIM_INDEX index , string prefix)
	{
		SsAnimation resource;
		if (AnimCache.TryGetValue(index, out resource) == false || resource == null)
		{
			// Builds prefix + "/" + path, e.g. "Animation/X" with the door entry gives
			// "Animation/X/assets/door_open_A_ssa"; the enum value is used as the array index.
			string path = string.Format("{0}{1}", string.IsNullOrEmpty(prefix) ? string.Empty : prefix + "/", EVENT3_ANIM_PATH[(int)index]);
			resource = Resources.Load(path, typeof(SsAnimation)) as SsAnimation;
			if (resource != null)
			{
				AnimCache[index] = resource;
			}
		}
		return resource;
	}
	
	/// <summary>
	/// Only drops the cached references.
	/// </summary>
	private void UnLoadAllAnimation()
    {
        AnimCache.Clear();
    }
    
    /// <summary>
    /// Indexed by EVENT3_ANIM_INDEX values, so the 33 entries must stay in the same order as the
    /// enum values 0 to 32.
    /// </summary>
    private static readonly string[] EVENT3_ANIM_PATH = new string[]
    {
        "assets/box_openA_A_ssa",
        "assets/box_openB_A_ssa",
        "assets/box_openC_A_ssa",
        "assets/box_star_open_A_ssa",
        "assets/efc_BoxReleace_A_ssa",
		"assets/efc_tapAllow_A_ssa",
		"assets/door_open_A_ssa",
		"assets/text_Complete_A_ssa",
		"assets/efc_top_A_ssa",
		"assets/efc_balloon_close_ssa",
		"assets/efc_balloon_tap_ssa",
		"assets/efc_balloon_dot_ssa",
		"assets/efc_balloonB_close_ssa",
		"assets/efc_balloonB_tap_ssa",
		"assets/efc_balloonB_dot_ssa",
		"assets/efc_balloonC_close_ssa",
		"assets/efc_balloonC_tap_ssa",
		"assets/efc_balloonC_dot_ssa",
		"assets/lbl_reward_tap_LB_ssa",
		"assets/lbl_reward_tap_LT_ssa",
		"assets/lbl_reward_tap_RB_ssa",
		"assets/lbl_reward_tap_RT_ssa",
		"assets/lbl_reward_tap_T_ssa",
		"assets/box_idleA_A_ssa",
		"assets/box_idleB_A_ssa",
		"assets/box_idleC_A_ssa",
		"assets/box_star_idle_A_ssa",
		"assets/box_getitem_A_ssa",
		"assets/roulette_main_A_ssa",
		"assets/roulette_ws_A_ssa",
		"assets/roulette_body_get_ssa",
		"assets/roulette_body_idle_ssa",
		"assets/efc_nextOpen_A_ssa",
    };

    /// <summary>
    /// Values 9, 12 and 15 start the three balloon groups, each followed by its TAP and DOT
    /// entries; LoadBallonAnimation adds a STORY_BALLON_TYPE to one of these bases.
    /// </summary>
    enum EVENT3_ANIM_INDEX
    {
		EVENT3_BOX_OPEN_COMMON = 0,
		EVENT3_BOX_OPEN_UNCOMMON,
		EVENT3_BOX_OPEN_RARE,
		EVENT3_BOX_OPEN_STARCOMP,
		EVENT3_BOX_RELEASE,
		EVENT3_BOX_TAP_ME,		
		EVENT3_DOOR_OPEN,
		EVENT3_COMPLETE,
		EVENT3_TOP,
		EVENT3_BALLONA = 9,
		EVENT3_BALLONA_CLOSE = 9,
		EVENT3_BALLONA_TAP,
		EVENT3_BALLONA_DOT,
		EVENT3_BALLONB,
		EVENT3_BALLONB_CLOSE = 12,
		EVENT3_BALLONB_TAP,
		EVENT3_BALLONB_DOT,
		EVENT3_BALLONC,
		EVENT3_BALLONC_CLOSE = 15,
		EVENT3_BALLONC_TAP,
		EVENT3_BALLONC_DOT,
		EVENT3_REWARD_TAP_LB,
		EVENT3_REWARD_TAP_LT,
		EVENT3_REWARD_TAP_RB,
		EVENT3_REWARD_TAP_RT,
		EVENT3_REWARD_TAP_T,
		EVENT3_BOX_IDLE_COMMON,
		EVENT3_BOX_IDLE_UNCOMMON,
		EVENT3_BOX_IDLE_RARE,
		EVENT3_BOX_IDLE_STARCOMP,
		EVENT3_BOX_IDLE_GETED,
		EVENT3_ROULETTE_MAIN,
		EVENT3_ROULETTE_WS,
		EVENT3_ROULETTE_BODY_GET,
		EVENT3_ROULETTE_BODY_IDLE,
		NEXT_GATE,
    };

    /// <summary>
    /// Layout of one piece drawn on a tutorial board: sprite name, depth offset added to the
    /// board's base depth, position on the board's 50-unit grid, and z rotation in degrees.
    /// </summary>
    private struct BoardParts
    {
        public string SpriteName;
		public int DepthOffset;
        public Vector3 Pos;
        public float Rot;
        private BoardParts (string spriteName, int depthOffset, Vector3 pos, float rot)
        {
            Pos = pos;
            SpriteName = spriteName;
			DepthOffset = depthOffset;
            Rot = rot;
        }

		/// <summary>
		/// Each factory returns a new list on each call; PopUpBoardEvent calls the same factory
		/// again to find which parts get a tap-me animation, so the sprite names it tests must
		/// exist here.
		/// </summary>
		public static List<BoardParts> GetStarList()
		{
			List<BoardParts> parts = new List<BoardParts>()
			{
				//道
				new BoardParts("5", 1, new Vector3(-100,50,0), 180),
				new BoardParts("3", 1, new Vector3(-50,50,0), 0),
				new BoardParts("4", 1, new Vector3(0,50,0), 90),
				new BoardParts("68", 1, new Vector3(100, 50,0), 90),
	
				new BoardParts("3", 1, new Vector3(0, 0,0), 90),
				new BoardParts("66", 1, new Vector3(100, 0,0), 90),
				
				new BoardParts("68", 1, new Vector3(-100, -50,0), 180),
				new BoardParts("66", 1, new Vector3(-50, -50,0), 0),
				new BoardParts("69", 1, new Vector3(0, -50,0), -90),
				new BoardParts("66", 1, new Vector3(50, -50,0), 0),
				new BoardParts("67", 1, new Vector3(100, -50,0), 0),
				
				//ステージ
				new BoardParts("10", 2, new Vector3(-100,50,0), 0),
				new BoardParts("10", 2, new Vector3(0,50,0), 0),
				
				new BoardParts("9", 2, new Vector3(-100, -50,0), 0),
				
				//☆入手チュートリアルのみ
				new BoardParts("11", 2, new Vector3(100, 50,0), 0),
				//鍵入手チュートリアルのみ
				new BoardParts("31", 2, new Vector3(0, -50,0), 0),
			};
			return parts;
		}
		
		public static List<BoardParts> GetTreasureList()
		{
			List<BoardParts> parts = new List<BoardParts>()
			{
				//道
				new BoardParts("5", 1, new Vector3(-100,50,0), 180),
				new BoardParts("3", 1, new Vector3(-50,50,0), 0),
				new BoardParts("4", 1, new Vector3(0,50,0), 90),
				new BoardParts("5", 1, new Vector3(100, 50,0), 90),
				
				new BoardParts("3", 1, new Vector3(100, 0,0), 90),
				new BoardParts("3", 1, new Vector3(0, 0,0), 90),
				
				new BoardParts("5", 1, new Vector3(-100, -50,0), 180),
				new BoardParts("3", 1, new Vector3(-50, -50,0), 0),
				new BoardParts("6", 1, new Vector3(0, -50,0), -90),
				new BoardParts("3", 1, new Vector3(50, -50,0), 0),
				new BoardParts("4", 1, new Vector3(100, -50,0), 0),
				
				//宝箱
				new BoardParts("8", 2, new Vector3(-100,50,0), 0),
				new BoardParts("8", 2, new Vector3(0,50,0), 0),
				
				//ステージ
				new BoardParts("10", 2, new Vector3(-100, -50,0), 0),
				//☆入手チュートリアルのみ
				new BoardParts("11", 2, new Vector3(100, 50,0), 0),
				//鍵入手チュートリアルのみ
				new BoardParts("30", 2, new Vector3(0, -50,0), 0),
				//宝箱(アップ)
				new BoardParts("34", 3, new Vector3(-100,50,0), 0),
				new BoardParts("34", 3, new Vector3(0,50,0), 0),
			};
			return parts;
		}
		
		public static List<BoardParts> GetStoryList()
		{
			List<BoardParts> parts = new List<BoardParts>()
			{
				//交換
				new BoardParts("101", 2, new Vector3(0, 0,0), 0),
			};
			return parts;
		}

		public static List<BoardParts> GetFlickList()
		{
			List<BoardParts> parts = new List<BoardParts>()
			{
				//スワイプ
				new BoardParts("73", 3, new Vector3(-100,0,0), 0),
				new BoardParts("20", 3, new Vector3(0,0,0), 0),
				new BoardParts("7", 3, new Vector3(100,0,0), 0),
			};
			return parts;
		}
    }

    /// <summary>
    /// Supplied by the caller through SetAddCollaboGiftCallback; CheckReserveReword calls it once
    /// per reserve reward to get the gifts to grant.
    /// </summary>
    public delegate List<GiftItem> AddCollaboGift(SeasonEvent3DialogInfo d_info, Event3SaveData s_data, int MapNo, int RewardID);

    /// <summary>
    /// Maps a roulette result to a score bonus percentage, e.g. ScoreUp30 gives 30; None and any
    /// other value give 0.
    /// </summary>
    public static int GetScoreBonusRatio(RouletteResultType t)
    {
        int ratio = 0;
        switch (t)
        {
        case RouletteResultType.ScoreUp10:
            ratio = 10;
            break;
        case RouletteResultType.ScoreUp30:
            ratio = 30;
            break;
        case RouletteResultType.ScoreUp50:
            ratio = 50;
            break;
        }
        return ratio;
    }

    /// <summary>
    /// Copies the event data, works out which reward steps to play from the saved last-play values,
    /// preloads all resources and saves the game.
    /// </summary>
    public void Init(SeasonEventInfo ev, SeasonEvent3DialogInfo sedi, Event3SaveData esd, List<GiftItem> StarGiftLst, List<GiftItem> KeyGiftList, bool immediateOpen, bool firstPlay)
    {
		mEventInfo = ev;
		mDialogInfo = sedi;
		mSave =  esd;
        mFirstPlay = firstPlay;
		mStageTapMe = firstPlay;
		mImmediateOpen = immediateOpen;

		mStarGiftLst = StarGiftLst;
		mKeyGiftList = KeyGiftList;
		// Captures and clears LastPlayFlag, so the reward sequence replays only on the first open
		// after a play; the Save at the end persists the cleared flag.
		LastPlay = mSave.LastPlayFlag;
		mSave.LastPlayFlag = false;


		//今回プレイ分の攻略データを破棄する
		mSave.ReSetExtraStage();

        //進行状態を展開
        mCurStarNum = mSave.GetTotalStar();
        // Start map: the last played map if one is saved, else the first map flagged as base, else
        // map 1.
        mCurMapNo = 1;
		if(mSave.LastPlayMapNo > 0)
		{
			mCurMapNo = mSave.LastPlayMapNo;
		}
		else
		{
	        foreach(Map m in mDialogInfo.MapList)
	        {
	            if(m.BaseFlag == true)
	            {
	                mCurMapNo = m.MapNo;
	                break;
	            }
	        }
		}

        mVisitedMapNo = new List<int>();
        mOpenMapNoList = new List<int>();

        //鍵ゲットの進行情報を展開(足し算するのでカウントアップ)
		foreach (TresureKeyInfo ki in mDialogInfo.keyInfo)
        {
            if (ki.ClearStarNum <= mCurStarNum)
            {
                NowKeyNum++;
            }
			
			if( ki.ClearStarNum <= mSave.LastPlayStarNum )
			{
				LastKeyNum++;
			}
        }

		// Reward steps are raised only when a play was recorded and the star total rose since
		// then.
		if( LastPlay && mCurStarNum > mSave.LastPlayStarNum )
		{
			if( mCurStarNum > mSave.LastPlayStarNum )
			{
				bGetCookieEvent = true;
				bGetStar = true;
				if( mStarGiftLst != null && mStarGiftLst.Count > 0 )
				{
					// The stamp step runs when star gifts arrived or a key threshold was crossed.
					bStampEvent = true;
				}
				if( NowKeyNum > LastKeyNum )
				{
					bStampEvent = true;
					bGetKey = true;
				}
			}
			
            // The roulette plays only if the save asks for it and the bonus is still valid; the
            // request is cleared below either way.
            bPlayRoulette = mSave.PlayRoulette && mSave.IsValidRouletteBonus();

			if( mKeyGiftList == null || mKeyGiftList.Count == 0 )
			{
				bGetTreasure = false;
			}
			else
			{
				bGetTreasure = true;
			}
		}
		

		mSave.PlayRoulette = false;
		
		//リソースをロード
		EventThemeData theme_data = SingletonMonoBehaviour<GameMain>.Instance.GetEventThemeData(mEventInfo.eventBaseInfo);
		{
			// The atlas path repeats the theme name, e.g. a theme "X" gives "Animation/X/XAtlas";
			// every animation is then preloaded, and repeated enum values are served from the
			// cache.
			string path = string.Format("Animation/{0}/{1}Atlas", theme_data.Name, theme_data.Name);
			atlas = SDGraphics.LoadImage(Res.IMAGE.EVENT, path, true);
			foreach( EVENT3_ANIM_INDEX an in System.Enum.GetValues(typeof(EVENT3_ANIM_INDEX)) )
			{
				LoadAnimation(an,theme_data);
			}
		}

        atlas_lh = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
        atlas_fade = SDGraphics.LoadImage(Res.IMAGE.FADE);
        atlas_hud = SDGraphics.LoadImage(Res.IMAGE.HUD);
		font = SDGraphics.LoadFont();

        // A dialog that does not open immediately starts one screen width to the left, the
        // position MAP_ENTER slides it from.
        if (mImmediateOpen)
        {
            this.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        }
        else
        {
            this.gameObject.transform.localPosition = new Vector3(-1024.0f, 0.0f, 0.0f);
        }

        //ゲームを保存(プレイ回数カウントなど。)
        SingletonMonoBehaviour<GameMain>.Instance.Save();
    }

    /// <summary>
    /// Builds the fixed UI, the reward list and the first map; the reward list must exist before
    /// CreateMap and the full map view, which use it.
    /// </summary>
    public override void BuildDialog()
    {
        base.BuildDialog();

        {
            // Background is a sliced sprite stretched to 720 by 900 with a looping animation near
            // its top edge.
            UISprite bg = Util.CreateSprite("BackGround", gameObject, atlas);
            Util.SetSpriteInfo(bg, "22", mBaseDepth, new Vector3(0.0f, 115.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
			bg.type = UIBasicSprite.Type.Sliced;
			bg.SetDimensions(720, 900);
			
			UISsSprite AnimTop = Util.CreateGameObject("BackGroundAnim", bg.gameObject).AddComponent<UISsSprite>();
			AnimTop.Animation = this.LoadAnimation(EVENT3_ANIM_INDEX.EVENT3_TOP);
			AnimTop.transform.localPosition = new Vector3( 0.0f , 425.0f , 0.0f );
			AnimTop.depth = mBaseDepth - 1;
			AnimTop.Play();
        }

		float cancelpos = 100.0f;
		float howtopos = -100.0f;
		float scale = 1.0f;
        // A collaboration event without a to-do list shrinks the cancel and how-to buttons and
        // moves them right to leave room for the post button at x -40.
        if( mCollaboEvent == true && mCollaboPackage.HasTodo() == false )
		{
        	howtopos = 80.0f;
			cancelpos = 230.0f;
			scale = 0.9f;
		}
		
        {
            UIImageButton Cancel = Util.CreateJellyImageButton("ButtonCancel", gameObject, atlas);
            Util.SetImageButtonInfo(Cancel, "25", "25", "25", mBaseDepth, Vector3.zero, new Vector3(scale,scale,1));
            Util.AddImageButtonMessage(Cancel, this.gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
            Cancel.gameObject.transform.localPosition = new Vector3(cancelpos, -515.0f, 0.0f);
        }
        {
            UIImageButton butotn = Util.CreateJellyImageButton("HowToButton", gameObject, atlas);
            Util.SetImageButtonInfo(butotn, "26", "26", "26", mBaseDepth, Vector3.zero, new Vector3(scale,scale,1));
            Util.AddImageButtonMessage(butotn, this.gameObject, "OnHowToButtonPushed", UIButtonMessage.Trigger.OnClick);
            butotn.gameObject.transform.localPosition = new Vector3(howtopos, -515.0f, 0.0f);
        }

		CreateSpecialSaleButton();

        {
            mTitleBoard = Util.CreateSprite("Title", gameObject, atlas);
            Util.SetSpriteInfo(mTitleBoard, "21", mBaseDepth + 2, new Vector3(-110.0f, 475.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
        }
		
		// All map sprites go under this panel, clipped to 640 by 620 with no softness, so a map
		// sliding 640 units away leaves the visible area.
		mMapBase = Util.CreateGameObject("MapBase", gameObject);
		mMapBase.transform.localPosition = new Vector3(0.0f, 57.5f, 0.0f);
		UIPanel clippingPanel = mMapBase.AddComponent<UIPanel>();
		clippingPanel.sortingOrder = 290;
        clippingPanel.depth = 1;
		clippingPanel.clipping = UIDrawCall.Clipping.SoftClip;
		clippingPanel.baseClipRegion = new Vector4(0.0f, 0.0f, 640.0f, 620.0f);
		clippingPanel.clipSoftness = new Vector2(0.0f, 0.0f);

        {
			mArrowSpriteList = new List<UISprite>();
			GameObject addBase = Util.CreateGameObject("ButtonBase", gameObject);
			addBase.transform.localPosition = new Vector3(0.0f, 70.0f, 0.0f);
			UIPanel panel = addBase.AddComponent<UIPanel>();
			panel.sortingOrder = 290;
			panel.depth = 3;
			
			// Left and right arrows sit 10 units closer to the centre on 2:1 screens.
			float lrPos = ( Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1 )?290.0f:300.0f;
            mArrowL = Util.CreateJellyImageButton("Arrow_L", addBase, atlas);
            Util.SetImageButtonInfo(mArrowL, "20", "20", "20", mBaseDepth + 4, new Vector3(-lrPos, 0.0f, 0.0f), Vector3.one);
            Util.AddImageButtonMessage(mArrowL, this.gameObject, "OnArrowPushed", UIButtonMessage.Trigger.OnClick);

            mArrowT = Util.CreateJellyImageButton("Arrow_T", addBase, atlas);
            Util.SetImageButtonInfo(mArrowT, "20", "20", "20", mBaseDepth + 4, new Vector3(0.0f, 300.0f, 0.0f), Vector3.one);
            Util.AddImageButtonMessage(mArrowT, this.gameObject, "OnArrowPushed", UIButtonMessage.Trigger.OnClick);
            // All four arrows use the same sprite, rotated by 0, -90, -180 and -270 degrees for
            // left, top, right and bottom.
            mArrowT.transform.localRotation = Quaternion.Euler(new Vector3(0,0,-90));

            mArrowR = Util.CreateJellyImageButton("Arrow_R", addBase, atlas);
            Util.SetImageButtonInfo(mArrowR, "20", "20", "20", mBaseDepth + 4, new Vector3(lrPos, 0.0f, 0.0f), Vector3.one);
            Util.AddImageButtonMessage(mArrowR, this.gameObject, "OnArrowPushed", UIButtonMessage.Trigger.OnClick);
            mArrowR.transform.localRotation = Quaternion.Euler(new Vector3(0,0,-180));

            mArrowB = Util.CreateJellyImageButton("Arrow_B", addBase, atlas);
            Util.SetImageButtonInfo(mArrowB, "20", "20", "20", mBaseDepth + 4, new Vector3(0.0f, -295.0f, 0.0f), Vector3.one);
            Util.AddImageButtonMessage(mArrowB, this.gameObject, "OnArrowPushed", UIButtonMessage.Trigger.OnClick);
            mArrowB.transform.localRotation = Quaternion.Euler(new Vector3(0,0,-270));
			
			mArrowSpriteList.Add(mArrowL.GetComponentInChildren<UISprite>());
            mArrowSpriteList.Add(mArrowT.GetComponentInChildren<UISprite>());
            mArrowSpriteList.Add(mArrowR.GetComponentInChildren<UISprite>());
            mArrowSpriteList.Add(mArrowB.GetComponentInChildren<UISprite>());
        }
        {
            UISprite BoardMapNo = Util.CreateSprite("MapInfo", gameObject, atlas);
            Util.SetSpriteInfo(BoardMapNo, "24", mBaseDepth, new Vector3(-150.0f , 375.0f , 0.0f), Vector3.one, false, UIWidget.Pivot.Center);

            mMapNo= Util.CreateSprite("MapNo", BoardMapNo.gameObject , atlas);
            Util.SetSpriteInfo(mMapNo, "0", mBaseDepth+1 , new Vector3(30.0f, 5.0f,0.0f), Vector3.one, false,UIWidget.Pivot.Center);
        }

		// Shows the bonus badge now only if the roulette is not about to play; otherwise
		// PlayRewardState builds it after the roulette.
		if( mSave.RouletteBonus != RouletteResultType.None && !bPlayRoulette )
		{
			BuildRouletteBonusUI();
		}

        {
            // Front panel at sorting order 300 hosts popups, dialogs and the fade, so they draw
            // above the map panel at 290.
            GameObject ButtonBase = Util.CreateGameObject("FrontPanel", gameObject);
            mFrontPanel = ButtonBase.AddComponent<UIPanel>();
            mFrontPanel.sortingOrder = 300;
            mFrontPanel.depth = 5;

			fadeManager = Util.CreateGameObject("FadeManager", mFrontPanel.gameObject).AddComponent<FadeManager>();
		}

        //今回の報酬全般リスト取得
        bool epic = false;
        bool rare = false;
        bool half = false;
        // When new stars arrived, the reward list is built from the old total so StampEvent can
        // animate the newly reached entries.
        int getStar = mCurStarNum;
        if (bGetCookieEvent == true)
        {
            getStar = mSave.LastPlayStarNum;
        }
        giftTable = GetStarRewardData(getStar, out rewlist);
        // Index of the first unreached entry, or the last index when all are reached; with entries
        // reached as yes, yes, no, no it is 2, and an empty list gives -1.
        int stampedCount = (rewlist.Count - 1);
        for (int i = 0; i < rewlist.Count; i++)
        {
            if (rewlist[i].bStamped == false)
            {
                stampedCount = i;
                break;
            }
        }
        int baseStarNum = mDialogInfo.GetTotalStarNum();
        // rare is set when no partner reward lies above the shown star total.
        if (GetNextPartnerStarNum(getStar) == 0)
        {
            rare = true;
        }

        //報酬一覧
        mTreasureReward = View_TreasureReward.Create(this.gameObject, mDialogInfo, mSave, rewlist, stampedCount, getStar, baseStarNum, epic || half, rare, atlas, mBaseDepth + 5);
        mTreasureReward.transform.localPosition = new Vector3(0, -350, 0);

        CreateCollaboPackage();

        //各種情報をもとにマップ作成
        Map map = mDialogInfo.GetMap(mCurMapNo);
        // The map is built before the full map view and the arrows, since CreateFullMap reads
        // mOpenMapNoList after CreateMap.
        CreateMap(map);

		mTreasureReward.CreateFullMap(NowKeyNum, mOpenMapNoList, mSave);

        //矢印更新
        UpdateArrow(map);

        //マップ情報更新
        UpdateMapInfo(map);
    }

    /// <summary>
    /// Badge sprite depends on the stored roulette result; None and unknown values keep the default
    /// name also used for ScoreUp50.
    /// </summary>
    private void BuildRouletteBonusUI()
    {
        UISprite pi = Util.CreateSprite("RoulletBonus", gameObject, atlas);
        Util.SetSpriteInfo(pi , "212" , mBaseDepth + 0, new Vector3(210,390,0) , Vector3.one , false , UIWidget.Pivot.Center);

        UISprite pin = Util.CreateSprite("RoulletBonusNum", pi.gameObject, atlas);
        string imageName = "201";
        switch(mSave.RouletteBonus)
        {
            case RouletteResultType.ScoreUp10:
                imageName = "203";
                break;
            case RouletteResultType.ScoreUp30:
                imageName = "202";
                break;
            case RouletteResultType.ScoreUp50:
                imageName = "201";
                break;
        }
        Util.SetSpriteInfo(pin, imageName , mBaseDepth + 1, new Vector3(0, 10 ), Vector3.one, false , UIWidget.Pivot.Center);

        //アニメーション
        StartCoroutine(UpdateRouletteBonus(pi));
    }

    /// <summary>
    /// Fades the badge in by 0.2 alpha per frame, so it is opaque after 5 frames; then, every 4
    /// seconds, it wobbles by up to 8 degrees with a 0.4 second period for 0.8 seconds. The loop
    /// ends once the sprite is destroyed.
    /// </summary>
    private IEnumerator UpdateRouletteBonus(UISprite btnImage)
    {
		float alpha = 0;
		float alpha_rate = 0.2f;
		bool  rotate_enable = false;
		float rotate_time = 0;
        while (true)
        {
            if (btnImage == null)
            {
                yield break;
            }
			Color color = Color.white;
			if( alpha < 1.0f )
			{
				alpha += alpha_rate;
				if( alpha > 1.0f )
				{
					alpha = 1.0f;
				}
				color.a = alpha;
            	btnImage.color = color;
			}
			if( alpha >= 1.0f && !rotate_enable )	// done show action?
			{
		        rotate_time += Time.deltaTime;
		        if (rotate_time > 4f)
		        {
		            rotate_enable = true;
					rotate_time = 0;
		        }
			}
			if( rotate_enable )
			{
				float angle = -8 * Mathf.Sin( 2 * Mathf.PI * (rotate_time) / 0.4f );
				btnImage.transform.localRotation = Quaternion.Euler( new Vector3(0, 0, angle) );
	            rotate_time += Time.deltaTime;
	            if (rotate_time >= 0.8f)
	            {
	            	btnImage.transform.localRotation = Quaternion.Euler( new Vector3(0, 0, 0) );
	                rotate_enable = false;
	                rotate_time = 0;
	            }
			}
            yield return null;
        }
    }

    //スタンプ報酬と鍵報酬を分けて加算する
    public SortedDictionary<int,TresureEventStartReward> GetStarRewardData(int starNum,out List<SeasonEvent3RewatdData> rwdlist)
    {
        SortedDictionary<int,TresureEventStartReward> _table = new SortedDictionary<int,TresureEventStartReward>();

        rwdlist = new List<SeasonEvent3RewatdData>();

        //今回の臨時スタンプ報酬と鍵報酬を加算する
        SortedDictionary<int, bool> stampTable = new SortedDictionary<int, bool>();
        for (int i = 0; i < mDialogInfo.keyInfo.Count; i++)
        {
            stampTable.Add(mDialogInfo.keyInfo[i].ClearStarNum, false);
        }
        for (int i = 0; i < mDialogInfo.starReward.Count; i++)
        {
            stampTable.Add(mDialogInfo.starReward[i].ClearStarNum, true);
        }

        //ソート順ごとに判定してリストを作る必要がある
        int startcnt = 0;
        int keycnt = 0;
        int accsgiftcnt = 0;
        foreach (KeyValuePair<int, bool> _pair in stampTable)
        {
            //仮加算
            SeasonEvent3RewatdData data = new SeasonEvent3RewatdData();

            int stampnum = _pair.Key;
            // Key entries carry their 1-based key number; e.g. with keys at 5 and 15, star rewards
            // at 3 and 10 and starNum 12, the order is 3, 5, 10, 15 and the first three are
            // reached.
            if (keycnt < mDialogInfo.keyInfo.Count && mDialogInfo.keyInfo[keycnt].ClearStarNum == stampnum)
            {
                ++keycnt;
                data.Set(starNum >= stampnum, GiftKind.NONE, 0, 0, 0, -1, keycnt , stampnum);
                rwdlist.Add(data);

                if (startcnt < mDialogInfo.starReward.Count
                    && mDialogInfo.starReward[startcnt].ClearStarNum == stampnum)
                {
                    startcnt++;
                }
            }
            else if (startcnt < mDialogInfo.starReward.Count && mDialogInfo.starReward[startcnt].ClearStarNum == stampnum)
            {
                TresureEventStartReward stReward = mDialogInfo.starReward[startcnt];
                _table.Add(stampnum, stReward);

                // A reward found in RewardList gives an item entry; a reward not found there but
                // with medals gives a medal entry; any other entry is added with default data.
                if (mDialogInfo.RewardList.ContainsKey(stReward.RewardID))
                {
                    E2RewardData rewardData = mDialogInfo.RewardList[stReward.RewardID];
                    data.Set(starNum >= stampnum, (GiftKind)rewardData.GiftSendType, rewardData.ItemType, rewardData.ItemId, rewardData.ItemNum, accsgiftcnt, 0 , stampnum);
                    // Only accessory rewards with ItemType 2 advance the accessory counter, so
                    // each such entry gets the next index.
                    if (rewardData.GetGiftKind() == GiftKind.ACCESSORIES && rewardData.ItemType == 2)
                    {
                        accsgiftcnt++;
                    }
                }
                else if (stReward.GainMedalNum > 0)
                {
                    data.Set(starNum >= stampnum, GiftKind.MEDAL, 0, 0, stReward.GainMedalNum, accsgiftcnt, 0 , stampnum);
                }
                rwdlist.Add(data);
                startcnt++;
            }
        }
        return _table;
    }

    /// <summary>
    /// Returns the first open map that was not open at the last play, or 0 when every open map was
    /// already open.
    /// </summary>
    private int GetNewMapNo()
    {
        int No = 0;

        foreach (int mapNo in mOpenMapNoList)
        {
            bool bOld = false;
            foreach (int LasMapNo in mSave.LastPlayOpenMap)
            {
                if (mapNo == LasMapNo)
                {
                    bOld = true;
                    break;
                }
            }
            if (bOld == false)
            {
                No = mapNo;
                break;
            }
        }
        return No;
    }

    /// <summary>
    /// Builds one map under mMapBase and makes it current; pieces unlocked between the drawn key
    /// count and NowKeyNum start locked and are queued in the change lists for animation.
    /// </summary>
    private void CreateMap(Map map)
    {
        UISprite _map = Util.CreateSprite("Map_" + map.MapNo, mMapBase, atlas);
        Util.SetSpriteInfo(_map, "17", mBaseDepth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);

        GameObject root = Util.CreateGameObject("Route", _map.gameObject);
        
        mCurMap = _map.gameObject;
		mClearStage = null;

        mChangeRoadList = new List<UISprite>();
        mChangeGateList = new List<UISprite>();
        mAppearGateList = new List<UISprite>();
        mChangeStageList = new List<UIImageButton>();
        mChangeTreasureList = new List<TresureEventBox>();
        mChangeCharmList = new List<UIImageButton>();

        //地面を配置
        int newKeyNum;
        // On a map's first build in this dialog after a key was gained, the old key count is used
        // so new unlocks are drawn locked; the map is then recorded, and later rebuilds use
        // NowKeyNum.
        if (mVisitedMapNo.IndexOf(map.MapNo) < 0 && bGetKey == true)
        {
            newKeyNum = LastKeyNum;
            mVisitedMapNo.Add(map.MapNo);
        }
        else
        {
            newKeyNum = NowKeyNum;
        }

        int newStarNum;
        // When bGetKey is set the map was just recorded above, so this picks the old star total
        // only when bGetStar is set without bGetKey.
        if (mVisitedMapNo.IndexOf(map.MapNo) < 0 && bGetStar == true)
        {
            newStarNum = mSave.LastPlayStarNum;
        }
        else
        {
            newStarNum = mCurStarNum;
        }

        foreach(Road r in map.RoadList)
        {
            UISprite roadImage = Util.CreateSprite("road_" + r.X + "_" + r.Y,root, atlas);
            string roadSpriteName = string.Empty;
            float angle = 0.0f;
            // Unlocked and locked roads use two sprite families with the same rotations;
            // GetRoadChangeSpriteName maps each locked name to its unlocked one, so both switches
            // must stay in step.
            if(r.OpenNum <= newKeyNum)
            {
                switch(r.Type)
                {
                case RoadType.NONE:
                    roadSpriteName = "1";
                    angle = 0;
                    break;
                case RoadType.CROSS:
                    roadSpriteName = "2";
                    angle = 0;
                    break;
                case RoadType.BAR_H:
                    roadSpriteName = "3";
                    angle = 0;
                    break;
                case RoadType.BAR_V:
                    roadSpriteName = "3";
                    angle = 90;
                    break;
                case RoadType.CORNER_LT:
                    roadSpriteName = "4";
                    angle = 0;
                    break;
                case RoadType.CORNER_TR:
                    roadSpriteName = "4";
                    angle = -90;
                    break;
                case RoadType.CORNER_RB:
                    roadSpriteName = "4";
                    angle = -180;
                    break;
                case RoadType.CORNER_BL:
                    roadSpriteName = "4";
                    angle = -270;
                    break;
                case RoadType.THREE_L:
                    roadSpriteName = "6";
                    angle = 0;
                    break;
                case RoadType.THREE_T:
                    roadSpriteName = "6";
                    angle = -90;
                    break;
                case RoadType.THREE_R:
                    roadSpriteName = "6";
                    angle = -180;
                    break;
                case RoadType.THREE_B:
                    roadSpriteName = "6";
                    angle = -270;
                    break;
                case RoadType.END_L:
                    roadSpriteName = "5";
                    angle = 0;
                    break;
                case RoadType.END_T:
                    roadSpriteName = "5";
                    angle = -90;
                    break;
                case RoadType.END_R:
                    roadSpriteName = "5";
                    angle = -180;
                    break;
                case RoadType.END_B:
                    roadSpriteName = "5";
                    angle = -270;
                    break;
                }
            }
            else
            {
                switch(r.Type)
                {
                case RoadType.NONE:
                    roadSpriteName = "1";
                    angle = 0;
                    break;
                case RoadType.CROSS:
                    roadSpriteName = "65";
                    angle = 0;
                    break;
                case RoadType.BAR_H:
                    roadSpriteName = "66";
                    angle = 0;
                    break;
                case RoadType.BAR_V:
                    roadSpriteName = "66";
                    angle = 90;
                    break;
                case RoadType.CORNER_LT:
                    roadSpriteName = "67";
                    angle = 0;
                    break;
                case RoadType.CORNER_TR:
                    roadSpriteName = "67";
                    angle = -90;
                    break;
                case RoadType.CORNER_RB:
                    roadSpriteName = "67";
                    angle = -180;
                    break;
                case RoadType.CORNER_BL:
                    roadSpriteName = "67";
                    angle = -270;
                    break;
                case RoadType.THREE_L:
                    roadSpriteName = "69";
                    angle = 0;
                    break;
                case RoadType.THREE_T:
                    roadSpriteName = "69";
                    angle = -90;
                    break;
                case RoadType.THREE_R:
                    roadSpriteName = "69";
                    angle = -180;
                    break;
                case RoadType.THREE_B:
                    roadSpriteName = "69";
                    angle = -270;
                    break;
                case RoadType.END_L:
                    roadSpriteName = "68";
                    angle = 0;
                    break;
                case RoadType.END_T:
                    roadSpriteName = "68";
                    angle = -90;
                    break;
                case RoadType.END_R:
                    roadSpriteName = "68";
                    angle = -180;
                    break;
                case RoadType.END_B:
                    roadSpriteName = "68";
                    angle = -270;
                    break;
                }
            }
            Util.SetSpriteInfo(roadImage, roadSpriteName, mBaseDepth + 1 , GetBlockPos(r), Vector3.one, false, UIWidget.Pivot.Center);
            roadImage.transform.localRotation = Quaternion.Euler(new Vector3(0,0,angle));
            
            // Queued when the road opens within the gained keys; e.g. drawn with 1 key, NowKeyNum
            // 2 and OpenNum 2, the road is drawn locked and animated later.
            if (newKeyNum < NowKeyNum && newKeyNum < r.OpenNum && r.OpenNum <= NowKeyNum)
            {
                mChangeRoadList.Add(roadImage);
            }
        }
        foreach(Gate g in map.GateList)
        {
            // Threshold at which a gate becomes visible; below it the gate is hidden.
            int nextStarNum = mDialogInfo.GetReachGateStarNum(map, g);

            UISprite _gate = Util.CreateSprite("gate_" + g.X + "_" + g.Y, root, atlas);
            string _spriteName;

            if(g.OpenNum > newKeyNum)
            {
                _spriteName = "31";
            }
            else
            {
                _spriteName = "30";
            }
            Util.SetSpriteInfo(_gate, _spriteName, mBaseDepth + 3 , GetBlockPos(g), Vector3.one, false, UIWidget.Pivot.Center);

            // Locked gates show the star count returned by GetGateOpenStarlNum for their OpenNum.
            if (g.OpenNum > newKeyNum)
            {
                int numKey = mDialogInfo.GetGateOpenStarlNum(g.OpenNum);
                UILabel NumLabel = Util.CreateLabel("open_num", _gate.gameObject, font);
                Util.SetLabelInfo(NumLabel, "" + numKey, mBaseDepth + 4, new Vector3(10,-32,0), 20, 0, 0, UIWidget.Pivot.Center);
                NumLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
                NumLabel.color = Def.DEFAULT_MESSAGE_COLOR;
                NumLabel.SetDimensions(45, 25);
            }

            // A gate is shown only while reachable and still locked: with a drawn key count of 1,
            // a gate with threshold 1 and OpenNum 2 is shown with its label, while opened gates
            // are hidden.
            if (nextStarNum > newKeyNum || g.OpenNum <= newKeyNum)
            {
                NGUITools.SetActive(_gate.gameObject, false);
            }
            else if (bGetKey == false)
            {
				UISsSprite TapMe = Util.CreateGameObject("TapMeAnim" , _gate.gameObject).AddComponent<UISsSprite>();
				TapMe.Animation = LoadAnimation(EVENT3_ANIM_INDEX.NEXT_GATE);
				TapMe.depth = mBaseDepth + 5;
				TapMe.Play();
            }
			
            // Gates that open within the gained keys go to the open list; gates that only become
            // reachable go to the appear list and fade in later.
            if (newKeyNum < NowKeyNum)
            {
                if (newKeyNum < g.OpenNum && g.OpenNum <= NowKeyNum)
                {
                    mChangeGateList.Add(_gate);
                    if (bGetKey == true)
                    {
						UISsSprite TapMe = Util.CreateGameObject("TapMeAnim" , _gate.gameObject).AddComponent<UISsSprite>();
						TapMe.Animation = LoadAnimation(EVENT3_ANIM_INDEX.NEXT_GATE);
						TapMe.depth = mBaseDepth + 5;
						TapMe.Play();
                    }
                }
                else if (newKeyNum < nextStarNum && nextStarNum <= NowKeyNum)
                {
                    mAppearGateList.Add(_gate);
                    if (bGetKey == true)
                    {
						UISsSprite TapMe = Util.CreateGameObject("TapMeAnim" , _gate.gameObject).AddComponent<UISsSprite>();
						TapMe.Animation = LoadAnimation(EVENT3_ANIM_INDEX.NEXT_GATE);
						TapMe.depth = mBaseDepth + 5;
						TapMe.Play();
                    }
                }
            }
        }
        foreach(Stage s in map.StageList)
        {
            UIImageButton _stage = Util.CreateJellyImageButton("stage_" + s.ID, root, atlas);
			// Save data is indexed by the map's index and the stage's position in StageList, so
			// both orders must match the save layout.
			Event3StageSaveData st_dat = mSave.StageData[mDialogInfo.GetMapIndex(map.MapNo)][map.StageList.IndexOf(s)];
            string _spriteName = string.Empty;
            // Locked stages use one sprite, unlocked stages without stars another, starred stages
            // a third; the button is enabled only when unlocked.
            if (s.OpenNum > newKeyNum)
            {
                _spriteName = "9";
            }
            else
            {
                if (st_dat.Star < 1)
                {
                    _spriteName = "10";
                }
                else
                {
                    _spriteName = "8";
                }
            }
            Util.SetImageButtonInfo(_stage, _spriteName, _spriteName, _spriteName, mBaseDepth + 3 , GetBlockPos(s), Vector3.one);
            Util.AddImageButtonMessage(_stage, this.gameObject, "OnStageButtonPushed", UIButtonMessage.Trigger.OnClick);
            _stage.GetComponent<JellyImageButton>().SetEnable(s.OpenNum <= newKeyNum);

            NumberImageString num = Util.CreateGameObject("ID", _stage.gameObject).AddComponent<NumberImageString>();
            num.Init(2, s.ID, mBaseDepth + 4, 0.85f, UIWidget.Pivot.Center);
            
            //星の表示
            if (st_dat.Star > 0)
            {
                // Star counts above 3 fall to the one-star sprite; this switch reuses _spriteName,
                // so the tap-me test below sees the unplayed-stage name only for stages with no
                // stars.
                switch (st_dat.Star)
                {
                default:
                case 1:
                    _spriteName = "32";
                    break;
                case 2:
                    _spriteName = "33";
                    break;
                case 3:
                    _spriteName = "34";
                    break;
                }

                UISprite _StarLevel = Util.CreateSprite("star", _stage.gameObject, atlas);
                Util.SetSpriteInfo(_StarLevel, _spriteName, mBaseDepth + 5 , Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
            }

			if(newKeyNum < NowKeyNum && newKeyNum < s.OpenNum && s.OpenNum <= NowKeyNum)
			{
				mChangeStageList.Add(_stage);
			}

			// Records the button of the stage played last on this map; StarGain uses it as the
			// origin of the star animation.
			if( bGetCookieEvent || bGetKey )
			{
				if( mSave.LastPlayMapNo == map.MapNo && mSave.LastPlayStageID == s.ID )
				{
					mClearStage = _stage;
				}
			}

            if (mStageTapMe && _spriteName == "10")
            {
				UISsSprite TapMe = Util.CreateGameObject("TapMeAnim" , _stage.gameObject).AddComponent<UISsSprite>();
				TapMe.Animation = LoadAnimation(EVENT3_ANIM_INDEX.EVENT3_BOX_TAP_ME);
				TapMe.depth = mBaseDepth + 5;
				TapMe.Play();
            }
        }
        foreach (Treasure tr in map.TreasureList)
        {
            TresureEventBox _tre = Util.CreateGameObject("treasure_" + tr.ID , root).AddComponent<TresureEventBox>();
            // A box counts as opened once its OpenNum is within the drawn key count; only opened
            // boxes are enabled, and closed ones get their medal count from GetTreasureMedalNum.
            bool bGetTre = (tr.OpenNum <= newKeyNum);
			
			EVENT3_ANIM_INDEX anim;
			if( bGetTre )
			{
				anim = EVENT3_ANIM_INDEX.EVENT3_BOX_IDLE_GETED;
			}
			else
			{
				switch(tr.Rarity)
				{
				default:
				case RarityType.COMMON:
					anim = EVENT3_ANIM_INDEX.EVENT3_BOX_IDLE_COMMON;
					break;
				case RarityType.UNCOMMON:
					anim = EVENT3_ANIM_INDEX.EVENT3_BOX_IDLE_UNCOMMON;
					break;
				case RarityType.RARE:
					anim = EVENT3_ANIM_INDEX.EVENT3_BOX_IDLE_RARE;
					break;
				case RarityType.STARCOMP:
					anim = EVENT3_ANIM_INDEX.EVENT3_BOX_IDLE_STARCOMP;
					break;
				}
			}

            GameObject button = _tre.gameObject;
            button.AddComponent<JellyUIButton>();
			_tre.GetComponent<JellyUIButton>().SetEnable(bGetTre);
			
			E2RewardData data = null;
			int targetrade = 0;
			if(bGetTre == false)
			{
				targetrade = mDialogInfo.GetTreasureMedalNum(tr.OpenNum);
			}
            _tre.Init(atlas, this.LoadAnimation(anim),  mBaseDepth + 3, data, targetrade, tr.Rarity , bGetTre);
            _tre.transform.localPosition = GetBlockPos(tr);

            if (newKeyNum < NowKeyNum && newKeyNum < tr.OpenNum && tr.OpenNum <= NowKeyNum)
            {
                mChangeTreasureList.Add(_tre);
            }
        }
        foreach (Charm c in map.CharmList)
        {
            // Characters with a valid collaboration id become tappable buttons with balloons; the
            // others are plain sprites placed at their cell plus offset.
            if (IsValidCollaboID(c.CollaboID))
            {
                CreatePushedCharm(root, c, c.ID, newStarNum);
            }
            else
            {
                UISprite _chr = Util.CreateSprite("charm_" + c.X + "_" + c.Y, root, atlas);
                Vector3 pos = GetBlockPos(c);
                pos += new Vector3(c.Offset.X, c.Offset.Y);
                Util.SetSpriteInfo(_chr, c.SpriteName, mBaseDepth + 2, pos, GetCharmScale(c), c.Flip, UIWidget.Pivot.Center);
            }
        }
    }
    //タップアクション付のキャラクター生成
    private void CreatePushedCharm(GameObject root, Charm charm, int id, int TargetStarNum)
    {
        bool finished = false;
        bool accessible = finished | charm.OpenNum <= TargetStarNum;
        
        Vector3 pos = GetBlockPos(charm);
        pos += new Vector3(charm.Offset.X, charm.Offset.Y);
		
		JALTAROLog.D("CreateTouchedCharm:CharmID:" + id + " StoryID:" + charm.CollaboID);
        
        UIImageButton _chr = Util.CreateJellyImageButton("charm_" + id + "_" + charm.X + "_" + charm.Y, root, atlas);
        Util.SetImageButtonInfo(_chr, charm.SpriteName, charm.SpriteName, charm.SpriteName, mBaseDepth + 2, pos, GetCharmScale(charm));
        Util.AddImageButtonMessage(_chr, this.gameObject, "OnCharmPushed", UIButtonMessage.Trigger.OnClick);
        UISprite chr = _chr.GetComponentInChildren<UISprite>();
        // A flipped character is mirrored by giving the sprite a negative width.
        if (charm.Flip)
        {
			chr.SetDimensions(-chr.width, chr.height);
        }
        
        JellyImageButton jelly = _chr.GetComponent<JellyImageButton>();
        jelly.SetEnable(accessible);
        
        if (TargetStarNum < mCurStarNum && TargetStarNum < charm.OpenNum && charm.OpenNum <= mCurStarNum)
        {
            mChangeCharmList.Add(_chr);

            //新規入手キャラ判定
            CheckStoryTutorial(id);
        }
        
        UISsSprite TapMe = Util.CreateGameObject("TapMeBaloonAnim" , _chr.gameObject).AddComponent<UISsSprite>();
        if (accessible)
        {
            if (mCollaboPackage.IsPushedCharm(charm.ID))
            {
                TapMe.Animation = LoadBallonAnimation(charm.CollaboID, STORY_BALLON_TYPE.DOT);
            }
            else
            {
                TapMe.Animation = LoadBallonAnimation(charm.CollaboID, STORY_BALLON_TYPE.TAP);
            }
            //新規入手キャラ判定
            CheckStoryTutorial(id);
        }
        else
        {
            TapMe.Animation = TapMe.Animation = LoadBallonAnimation(charm.CollaboID, STORY_BALLON_TYPE.CLOSE);
        }

        TapMe.depth = mBaseDepth + 5;
        TapMe.Play();
        SetBallonAnimationScale(TapMe.gameObject);
        // The balloon is shifted by the character's icon offset and raised by half its height, so
        // its bottom edge sits on that offset.
        TapMe.gameObject.transform.localPosition = new Vector3(TapMe.gameObject.transform.localPosition.x + charm.IconOffset.X,
                                                        TapMe.gameObject.transform.localPosition.y + charm.IconOffset.Y - TapMe.height / 2f,
                                                        TapMe.gameObject.transform.localPosition.z);

        // The collider is added to the character button so a tap on the balloon also reaches
        // OnCharmPushed.
        AddBallonCollider(_chr, TapMe , new Vector2((float)charm.IconOffset.X, (float)charm.IconOffset.Y));
    }

    /// <summary>
    /// Unlocked gate sprite, the same name CreateMap uses for opened gates.
    /// </summary>
    private string GetGateChangeSpriteName()
    {
        string result = "30";
        return result;
    }

    /// <summary>
    /// Swaps a locked road sprite for its unlocked counterpart, keeping the rotation; unknown names
    /// fall back to the empty tile.
    /// </summary>
    private void GetRoadChangeSpriteName(ref UISprite Road)
    {
        string spriteName;
        switch(Road.spriteName)
        {
        case "1":
            spriteName = "1";
            break;
        case "65":
            spriteName = "2";
            break;
        case "66":
            spriteName = "3";
            break;
        case "67":
            spriteName = "4";
            break;
        case "68":
            spriteName = "5";
            break;
        case "69":
            spriteName = "6";
            break;
        default:
            spriteName = "1";
            break;            
        }
        Util.SetSpriteImageName(Road, spriteName, Vector3.one, false);
    }

    private string GetStageChangeSpriteName()
    {
        string result = "10";
        return result;
    }

    /// <summary>
    /// Cells are 50 units apart with cell (0, 0) at (-275, 275); X grows to the right and Y grows
    /// downward, so cell (5, 5) sits at (-25, 25).
    /// </summary>
    private Vector3 GetBlockPos(Block block)
    {
        return new Vector3(-275.0f + 50.0f * block.X, 275.0f - 50.0f * block.Y, 0);
    }

    private Vector3 GetCharmScale(Charm c)
    {
        return new Vector3(c.Scale, c.Scale, 1);
    }

    /// <summary>
    /// Returns the first character sprite name that parses to a number from 101 to 105, or 0 when
    /// none does.
    /// </summary>
    private int GetMapPartnerSpriteID(Map map)
    {
        int _ret = 0;
        foreach(Charm c in map.CharmList)
        {
            int _id;
            if(int.TryParse(c.SpriteName, out _id))
            {
                if(101 <= _id && _id <= 105)
                {
                    _ret = _id;
                    break;
                }
            }
        }
        return _ret;
    }
    
    //4方向の矢印を更新
    private void UpdateArrow(Map map)
    {
        StopCoroutine("EmphaticArrowEvent");

        SetupArrow(mArrowL, mDialogInfo.GetLeftMap(map));
        SetupArrow(mArrowT, mDialogInfo.GetTopMap(map));
        SetupArrow(mArrowR, mDialogInfo.GetRightMap(map));
        SetupArrow(mArrowB, mDialogInfo.GetBottomMap(map));

        StartCoroutine("EmphaticArrowEvent");
    }

    //ボタンに表示するアローを更新
    private void SetupArrow(UIImageButton Arrow, Map Map)
    {
        NGUITools.SetActive(Arrow.gameObject, (Map != null));
        if (Map != null)
        {
            string spriteName;
            if (Map.CheckActiveParts(NowKeyNum))
            {
                spriteName = "20";
            }
            else
            {
                spriteName = "73";
            }
            Util.SetImageButtonGpathic(Arrow, spriteName, spriteName, spriteName);
        }
    }

    private void UpdateMapInfo(Map map)
    {
        if(mMapNo != null)
        {   
            Util.SetSpriteImageName(mMapNo, MapNoTbl[map.MapNo], Vector3.one, false);
        }
    }

	public override void OnOpenFinished ()
	{
	}

    public void SetCloseDialogCallback(OnDialogClosed callback)
    {
        mCallback = callback;
    }

	/// <summary>
	/// The close animation has ended, so TERM fades the music and then destroys the dialog.
	/// </summary>
	public override void OnCloseFinished ()
	{
        mState.Reset(STATE.TERM, true);
	}

    public override void Close()
    {
        base.Close();
        mJelly.SetMoveFinished(true);
    }

	/// <summary>
	/// During ANIME_WAIT the back key skips; in any other state it acts as the cancel button.
	/// </summary>
	public override void OnBackKeyPress()
    {
		if( mState.GetStatus() == STATE.ANIME_WAIT )
		{
        	OnSkipPushed(null);
		}
		else
		{
        	OnCancelPushed(null);
		}
    }
    
    /// <summary>
    /// Cancel is accepted only when not busy, in MAIN and with no reward popup; it then slides the
    /// dialog out, and MAP_LEAVE closes it.
    /// </summary>
    public void OnCancelPushed(GameObject go)
    {
        if(GetBusy() == true)
        {
            return;
        }
        if(mState.GetStatus() != STATE.MAIN)
        {
            return;
        }        
        if(mRewardDialog != null)
        {
            return;
        }
        PlaySE(Res.SOUND_INDEX.SE_NEGATIVE, Res.SE_CHANNEL.AUTO, 1.0f);
        mState.Reset(STATE.MAP_LEAVE, true);
    }

    /// <summary>
    /// Only raises the skip flag once and plays the sound; it acts only during ANIME_WAIT.
    /// </summary>
    public void OnSkipPushed(GameObject go)
    {
        if(GetBusy() == true)
        {
            return;
        }

        if(mState.GetStatus() != STATE.ANIME_WAIT)
        {
            return;
        }

        if(mGetClearBonusSkip == false)
        {   
            mGetClearBonusSkip = true;
            PlaySE(Res.SOUND_INDEX.SE_NEGATIVE, Res.SE_CHANNEL.AUTO, 1.0f);
        }
    }

    /// <summary>
    /// An empty URL shows a network error dialog; otherwise a full-screen web view is created, and
    /// HOWTO_READY loads the page once the view has opened.
    /// </summary>
    public void OnHowToButtonPushed(GameObject go)
    {
        if(GetBusy() == true)
        {
            return;
        }
        if(mState.GetStatus() != STATE.MAIN)
        {
            return;
        }

		string url = mDialogInfo.URL;
		bool connect = true;
        if(string.IsNullOrEmpty(url))
        {	// event not open and data is not download
            connect = false;
        }
        if(connect == true)
        {
            mHowToDialog = Util.CreateGameObject("HowToDialog", mFrontPanel.gameObject).AddComponent<WebViewDialog>();
            mHowToDialog.Title = Localization.Get("SeasonEvent_HowTo_Title");
            mHowToDialog.SetBaseDepth(mBaseDepth + 4);
            mHowToDialog.SetClosedCallback(OnHowToDialogClosed);
            mHowToDialog.SetPageMovedCallback(OnHowToPageMoved);
            mHowToDialog.SetWebViewType(WebViewDialog.WEBVIEW_TYPE.FULL, 1.0f);
			mHowToDialog.transform.localPosition = new Vector3(0.0f, -0.0f, 0.0f);
            mState.Reset(STATE.HOWTO_READY, true);
        }
        else
        {
            mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mFrontPanel.gameObject).AddComponent<ConfirmDialog>();
            string message = string.Format(Localization.Get("Network_Error_Desc"));
            mConfirmDialog.Init(Localization.Get("Network_Error_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);

			mConfirmDialog.transform.localPosition = new Vector3(0.0f, -150.0f, 0.0f);
            mConfirmDialog.SetClosedCallback(OnHowToErrorDialogClosed);
            mConfirmDialog.SetBaseDepth(mBaseDepth + 5);
            
            mState.Reset(STATE.HOWTO_ERROR, true);
        }
    }

    //はじめに
    private void OnHowToWebView()
    {
		mHowToDialog.SetExternalSpawnMode(WebViewDialog.EXTERNAL_SPAWN_MODE.SPAWN_AT_OUT_OF_DOMAIN);
        string url = mDialogInfo.URL;

        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.Append(url);

		Dictionary<string, object> param = new Dictionary<string, object>();
		string assembly = Network.GetSupportParams(param);
		if (param.Count > 0)
		{
			builder.Append("?");
			builder.Append(assembly);
		}

		JALTAROLog.I("WEBVIEW URL = " + builder.ToString());
        mHowToDialog.LoadURL(builder.ToString());
    }

    //はじめにクローズ
    private void OnHowToDialogClosed()
    {
        if(mConfirmDialog != null)
        {
            mConfirmDialog.Close();
        }

        Destroy(mHowToDialog.gameObject);
        mHowToDialog = null;        
        mState.Reset(STATE.MAIN, true);
    }

    /// <summary>
    /// On success any error dialog is closed and the page shown; on error the page is hidden and a
    /// retry or close dialog appears.
    /// </summary>
    private void OnHowToPageMoved(bool first, bool error)
    {
        JALTAROLog.I( "OnHowToDialogPageMoved: " + first + "  " + error );
        if(error == false)
        {
            if(mConfirmDialog != null)
            {
                mConfirmDialog.Close();
            }
            mHowToDialog.ShowWebview(true);            
            return;
        }
        mHowToDialog.ShowWebview(false);            
        mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mFrontPanel.gameObject).AddComponent<ConfirmDialog>();
        string message = string.Format(Localization.Get("Network_Error_Desc")); 
        mConfirmDialog.Init(Localization.Get("Network_Error_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.RETRY_CLOSE, true);
        mConfirmDialog.SetClosedCallback(OnHowToViewErrorDialogClosed);
        mConfirmDialog.SetBaseDepth(mBaseDepth + 5);    
    }

    //はじめにWEBVIEW取得エラークローズ
    private void OnHowToErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
    {
        if (item == ConfirmDialog.SELECT_ITEM.POSITIVE)
        {
            if(mHowToDialog != null)
            {
                mHowToDialog.Close();
            }
        }
        mConfirmDialog = null;
        mState.Reset(STATE.MAIN, true);
    }

    //はじめにWEBVIEW表示エラークローズ
    private void OnHowToViewErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
    {
        if(mHowToDialog != null)
        {
            if (item == ConfirmDialog.SELECT_ITEM.POSITIVE)
            {
                mHowToDialog.Reload();
            }
            else if (item == ConfirmDialog.SELECT_ITEM.NEGATIVE)
            {
                mHowToDialog.Close();
                mState.Reset(STATE.MAIN, true);
            }
        }
        mConfirmDialog = null;
    }

    public delegate void CreateStageDialog(GameObject root, int stage, int displayStageNumber, int limitTimesOrMoves, int _noticeStageNo);

    public void SetCreateStageDialogCallback(CreateStageDialog callback)
    {
        mCreateStageDialogCallback = callback;
    }

    //ステージボタンタップ
    public void OnStageButtonPushed(GameObject go)
    {
        if(GetBusy() == true)
        {
            return;
        }
        
        if(mState.GetStatus() != STATE.MAIN)
        {
            return;
        }

        if(go.GetComponent<JellyImageButton>().IsEnable() == false)
        {
            return;            
        }
        
        if(mCreateStageDialogCallback != null)
        {
            string[] names = go.name.Split('_');
            int id = int.Parse(names[1]);
            Stage _stage = mDialogInfo.GetMap(mCurMapNo).GetStage(id);
            mGame.mCurrentStageInfo = new MapPageData.LEVEL_INFO();
            mState.Reset(STATE.STAGE_READY, true);
			
			if(_stage.AltSkinId != 0)
			{
				mGame.mEventSkinIndex = _stage.AltSkinId;
			}
			else
			{
				mGame.mEventSkinIndex = mEventInfo.eventBaseInfo.SkinId;
			}
			if(_stage.AltPartnerId != 0)
			{
				mGame.mEventCompanionIndex = _stage.AltPartnerId;
			}
			else
			{
				mGame.mEventCompanionIndex = mEventInfo.eventBaseInfo.PartnerId;
			}
			
            mCreateStageDialogCallback(mFrontPanel.gameObject, _stage.StageNo, _stage.ID, _stage.ChangeParam, _stage.NoticeNo);
            mSave.SetPlayInfo(mCurMapNo, _stage.ID, _stage.StageNo, mCurStarNum, mDialogInfo.GetMapIndex(mCurMapNo), mDialogInfo.GetMap(mCurMapNo).StageList.IndexOf(_stage), mOpenMapNoList);
        }
    }
    
    /// <summary>
    /// Wraps the level dialog's close so this dialog can update its state after forwarding the
    /// choice to the caller.
    /// </summary>
    public void SetStageDialogClosedCallback(LevelInfoDialog dialog ,LevelInfoDialog.OnDialogClosed callback)
    {
        if(dialog != null)
        {
            mStageDialogClosedCallback = callback;
            dialog.SetClosedCallback(OnStageDialogClosed);
        }
    }

    /// <summary>
    /// Going to the stage leaves the dialog in WAIT; any other choice drops the recorded play info
    /// and returns to MAIN.
    /// </summary>
    public void OnStageDialogClosed(LevelInfoDialog.SELECT_ITEM selectItem)
    {
        if(mState.GetStatus() != STATE.STAGE_READY)
        {
            return;
        }

		JALTAROLog.I("OnStageDialogClosed");

        if(mStageDialogClosedCallback != null)
        {
            mStageDialogClosedCallback(selectItem);
        }

        if(selectItem == LevelInfoDialog.SELECT_ITEM.GO_STAGE)
        {
            mState.Reset(STATE.WAIT, true);
        }
        else
        {
			mSave.ResetLastPlayFlag();
            mState.Reset(STATE.MAIN, true);
        }
    }

	/// <summary>
	/// Ends the board's tap wait; the button is disabled until PopUpBoardEvent's stay time has
	/// passed, so early taps are ignored.
	/// </summary>
	public void OnPopupBoardCancelPushed(GameObject go)
	{
		if (go.GetComponent<JellyImageButton>().IsEnable() == false)
		{
			return;
		}
		mEventWait = false;
	}

	private void PlaySE(Res.SOUND_INDEX index , Res.SE_CHANNEL cannel = Res.SE_CHANNEL.AUTO, float vol = 1.0f)
    {
        mGame.Sound.PlaySe(index, (int)cannel , vol); 
    }

    /// <summary>
    /// The id comes from the name "charm_&lt;id&gt;_&lt;x&gt;_&lt;y&gt;". A locked character queues
    /// the fail-story tutorial, which MAIN starts on its next frame; otherwise the push is recorded
    /// and saved before the story plays.
    /// </summary>
    public void OnCharmPushed( GameObject go )
    {
        if(mState.GetStatus() != STATE.MAIN)
        {
            return;
        }
		
        string[] names = go.name.Split('_');
        int id = int.Parse(names[1]);

		JALTAROLog.D("OnCharmPushed:CharmID:" + id);
		
		if(go.GetComponent<JellyImageButton>().IsEnable() == false)
		{
			mFailStoryTargetCharm = mDialogInfo.GetMap(mCurMapNo).GetCharm(id);
			mFailStoryPlay = true;
			return;
		}
		
		mCollaboPackage.PushedCharm(id);
		mGame.Save();

        mState.Reset(STATE.EVENT_ITEM_GET , true);
        StartCoroutine(CharmEvent(go, id));
    }

    /// <summary>
    /// The button name selects the direction; an unknown name returns before the state changes.
    /// </summary>
    public void OnArrowPushed(GameObject go)
    {
        if(mState.GetStatus() != STATE.MAIN)
        {
            return;
        }

        if(go.GetComponent<JellyImageButton>().IsEnable() == false)
        {
            return;
        }        
        //次のマップにいけます。
        switch(go.name)
        {
        case "Arrow_L":
            StartCoroutine(ChangeMap(CHANGE_TYPE.LEFT));
            break;
            
        case "Arrow_T":
            StartCoroutine(ChangeMap(CHANGE_TYPE.UP));
            break;

        case "Arrow_R":
            StartCoroutine(ChangeMap(CHANGE_TYPE.RIGHT));
            break;

        case "Arrow_B":
            StartCoroutine(ChangeMap(CHANGE_TYPE.DOWN));
            break;
        
        default:
            return;
        }

        mState.Reset(STATE.MAP_CHANGING, true);
    }



    //戻りの保証をしているので戻りの保証をすれば map ￨ を vector2 などに変更しても良い
    public Stack<int> DepthFirstSearchMap(int RootMapNo , int GoalMapNo)
    {
        List<Map> _pantMap = new List<Map>();

        //Mapリストからマップを拾ってくる
        Stack<int> _Stack = new Stack<int>();//map| | |<-戻りの保証

        _pantMap.Add(mDialogInfo.GetMap(RootMapNo));
        _Stack.Push(RootMapNo);

        while(_Stack.Count > 0)
        {
            int topindex = _Stack.Peek();

            if(topindex == GoalMapNo)
            {
                break;
            }

            Map _nowmap = mDialogInfo.GetMap(topindex);
            Map _leftMap = null;

            for(int i = 0; i < 4; i++)
            {
                switch(i)
                {
                    //左
                case 0:
                default:
                    _leftMap = mDialogInfo.GetLeftMap(_nowmap);
                    break;
                    //上
                case 1:
                    _leftMap = mDialogInfo.GetTopMap(_nowmap);
                    break;
                    //右
                case 2:
                    _leftMap = mDialogInfo.GetRightMap(_nowmap);
                    break;
                    //下
                case 3:
                    _leftMap = mDialogInfo.GetBottomMap(_nowmap);
                    break;
                }
                // The first unvisited neighbour ends the scan; _leftMap is reset after each
                // rejected direction, so null after the loop means a dead end and the search
                // backtracks.
                if(_leftMap != null && _pantMap.IndexOf(_leftMap) == -1)
                {
                    break;
                }
                _leftMap = null;
            }

            if(_leftMap == null)
            {
                _Stack.Pop();
            }
            else
            {
                _pantMap.Add(_leftMap);
                _Stack.Push(_leftMap.MapNo);
            }
        }

        return _Stack;
    }

    /// <summary>
    /// Slides to a neighbouring map: the new map is built 640 units off in the move direction and
    /// both maps move by the opposite amount over 0.5 seconds while the full map pin follows. With
    /// no neighbour the current map only bumps.
    /// </summary>
    private IEnumerator ChangeMap(CHANGE_TYPE type, bool IsChangeState = true)
    {
        float time = 0.0f;
        Vector3 map_pos = Vector3.zero;
        //取得できなかったマップは無視する
        Map TargetMap = mDialogInfo.GetMap(mCurMapNo);
		
		switch (type)
		{
		case CHANGE_TYPE.LEFT:
			TargetMap = mDialogInfo.GetLeftMap(TargetMap);			
			map_pos = new Vector3(-20*32, 0.0f, 0.0f);
			break;
		case CHANGE_TYPE.UP:
			TargetMap = mDialogInfo.GetTopMap(TargetMap);
    		map_pos = new Vector3(0.0f, 20*32, 0.0f);
            break;
		case CHANGE_TYPE.RIGHT:
			TargetMap = mDialogInfo.GetRightMap(TargetMap);
			map_pos = new Vector3(20*32, 0.0f, 0.0f);
            break;
		case CHANGE_TYPE.DOWN:
			TargetMap = mDialogInfo.GetBottomMap(TargetMap);
			map_pos = new Vector3(0.0f, -20*32, 0.0f);
            break;
		}
		
        if (TargetMap != null)
        {
            mCurMapNo = TargetMap.MapNo;
        }
        else
        {
            time = 0.0f;
            while (time < 0.2f)
            {
                // Bump peaks at 5% of 640, i.e. 32 units away from the missing side, at 0.1
                // seconds and returns by 0.2 seconds.
                float rate = Mathf.Sin(Mathf.PI * (time / 0.2f)) * 0.05f;
                Vector3 pos = rate * (Vector3.zero - map_pos);
                mCurMap.transform.localPosition = pos;

                yield return null;
                time += Time.deltaTime;
            }
            mCurMap.transform.localPosition = Vector3.zero;
            //アニメが終了したらメインに遷移する
            if (IsChangeState)
            {
                mState.Change(STATE.MAIN);
            }
            yield break;
        }

        GameObject OldMap = mCurMap;
        // CreateMap replaces mCurMap, so the old root is kept first to slide it out and destroy
        // it.
        CreateMap(mDialogInfo.GetMap(mCurMapNo));

		mCurMap.transform.localPosition = map_pos;
		yield return new WaitForSeconds(0.05f);

        //フルマップへのピン移動用
        Vector3 FullMapBasePos = mTreasureReward.mHereMap.transform.localPosition;
        Vector3 FullMapTargetPos = mTreasureReward.GetFullMapPinPos(TargetMap);
        
        time = 0.0f;
        while (time < 500.0f / 1000.0f)
        {
            // Eased with sin(90 degrees times progress); at 0.25 seconds the rate is about 0.707,
            // so moving right puts the old map at -452 and the new one at 188.
            float rate = Mathf.Sin(Mathf.PI * 0.5f * (time / (500.0f / 1000.0f)));
            Vector3 pos = rate * (Vector3.zero - map_pos);
            OldMap.transform.localPosition = pos;
            mCurMap.transform.localPosition = map_pos + pos;
            mTreasureReward.mHereMap.transform.localPosition = rate * FullMapTargetPos + (1.0f - rate) * FullMapBasePos;

            yield return null;
            time += Time.deltaTime;
        }

        OldMap.transform.localPosition = -map_pos;
        mCurMap.transform.localPosition = Vector3.zero;
        mTreasureReward.mHereMap.transform.localPosition = FullMapTargetPos;

        Destroy(OldMap);

        UpdateArrow(TargetMap);
        UpdateMapInfo(TargetMap);

        //アニメが終了したら解放演出を経てメインに遷移する
        if (IsChangeState)
        {
            // The unlock animation sets the state when it ends; callers passing false keep the
            // state under their own control.
            StartCoroutine(ReliefAllBlockEvent(true, STATE.MAIN));
        }
    }
    //新規マップに飛ぶ用の処理
    private IEnumerator ChangeMap(JALTAROPoint mapPos)
    {
        fadeManager.mBaseDepth = 90;
        fadeManager.FadeOut();

        while (false == fadeManager.IsFadeFinished())
        {
            yield return null;
        }

        // 0.5秒待機
        yield return new WaitForSeconds(0.5f);

        Map TargetMap = mDialogInfo.GetMap(mapPos);
        
		if(TargetMap == null)
		{
			yield break;
		}

        mCurMapNo = TargetMap.MapNo;
        GameObject OldMap = mCurMap;
        CreateMap(mDialogInfo.GetMap(mCurMapNo));
        //フルマップへのピン移動用
        Vector3 FullMapTargetPos = mTreasureReward.GetFullMapPinPos(TargetMap);

        mCurMap.transform.localPosition = Vector3.zero;
        mTreasureReward.mHereMap.transform.localPosition = FullMapTargetPos;

        Destroy(OldMap);

        UpdateArrow(TargetMap);
        UpdateMapInfo(TargetMap);

        // 0.5秒待機
        yield return new WaitForSeconds(0.5f);

        fadeManager.mBaseDepth = 90;
        fadeManager.FadeIn2();

        while (false == fadeManager.IsFadeFinished())
        {
            yield return null;
        }

        yield break;
    }

    //マップ移動解放演出をすべて再生する
    private IEnumerator ReliefMapEvent(CHANGE_TYPE type)
    {
        //0.3秒待ってギミック解放演出スタート
        yield return new WaitForSeconds(0.3f);

        // CalcWaitTime must run before ReliefAllBlockEvent starts, because that coroutine empties
        // the lists before its first yield.
        float wait_time = CalcWaitTime() + 0.3f;

        //解放演出
        StartCoroutine(ReliefAllBlockEvent(false, STATE.MAIN));

        yield return new WaitForSeconds(wait_time);

        yield return StartCoroutine(TreasureOpenEvent());

        //ポップアップ
        mEventWait = true;
        StartCoroutine(PopUpBoardEvent(BOARD_TYPE.NEW_MAP,0,false, STATE.MAIN));

        while (mEventWait)
        {
            yield return null;
        }

        //新マップ説明が終了したら0.3秒待ってマップ移動
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(ChangeMap(type,false));

        //0.6秒待つ
        yield return new WaitForSeconds(0.6f);

        wait_time = CalcWaitTime() + 0.3f;

        //解放演出
        StartCoroutine(ReliefAllBlockEvent(false, STATE.MAIN));

        yield return new WaitForSeconds(wait_time);

        yield return StartCoroutine(TreasureOpenEvent());

        //フリックチュートリアル
        bool bTutorial = mSave.IsTutorialCompleted(Event3SaveData.TUTORIAL_INDEX.FLICK) == false;
        if (bTutorial)
        {
            mEventWait = true;
            StartCoroutine(PopUpBoardEvent(BOARD_TYPE.FLICK, 0, false, STATE.MAIN));

            while (mEventWait)
            {
                yield return null;
            }
            mSave.TutorialComplete(Event3SaveData.TUTORIAL_INDEX.FLICK);
            mGame.Save();
        }

        //演出終了
        yield return new WaitForSeconds(0.3f);
    }

    /// <summary>
    /// Plays the opening of each box queued in mChangeTreasureList, followed by a medal dialog
    /// whose amount comes from the first key gift; the list is then nulled so later calls do
    /// nothing.
    /// </summary>
    private IEnumerator TreasureOpenEvent()
    {
        //宝箱を開けるアニメ
        if (bGetTreasure && mChangeTreasureList != null)
        {
            foreach (TresureEventBox tre in mChangeTreasureList)
            {
                yield return StartCoroutine(ReliefTreasureEvent(tre));
                if (mKeyGiftList.Count > 0)
                {
                    GiftItem gift = mKeyGiftList[0];

                    MedalGainDialog dialog = Util.CreateGameObject("SeasonEventMedalGainDialog", mFrontPanel.gameObject).AddComponent<MedalGainDialog>();
                    bool gainMedalDialogClose = false;
                    // The shown total is capped at the medal limit, e.g. 90 plus 20 against a
                    // limit of 100 shows 100; the medals are added only after the dialog closes.
                    int totalMedal = mGame.mBeforeGainMedal + gift.Quantity;
                    if (totalMedal >= Constants.HAVE_LIMIT_MEDAL)
                    {
                        totalMedal = Constants.HAVE_LIMIT_MEDAL;
                    }
                    dialog.Init((MedalGainDialog.SELECT_ITEM select) => {
                        gainMedalDialogClose = true;
                    }, MedalGainDialog.GainType.TresureBox, mGame.mBeforeGainMedal, gift.Quantity, 0, totalMedal, 0, null);
                    dialog.SetBaseDepth(mBaseDepth + 5);

                    while (!gainMedalDialogClose)
                    {
                        yield return null;
                    }

                    // メダル追加
                    mGame.AddBeforeGainMedal(gift.Quantity);
                }
            }
            mChangeTreasureList = null;
        }
    }

    /// <summary>
    /// Sums the phase waits of ReliefAllBlockEvent: 2 seconds for gates, 1 for roads or appearing
    /// gates, 0.5 for stages, 2 for characters; gates plus stages give 2.5.
    /// </summary>
    private float CalcWaitTime()
    {
        float wait_time = 0.0f;
        if (mChangeGateList != null && mChangeGateList.Count > 0)
        {
            wait_time += 2.0f;  //ドア開く音を再生する場所
        }
        if ((mChangeRoadList != null && mChangeRoadList.Count > 0) ||
            (mAppearGateList != null && mAppearGateList.Count > 0))
        {
            wait_time += 1.0f;
        }
        if (mChangeStageList != null && mChangeStageList.Count > 0)
        {
            wait_time += 0.5f;  //ビンゴ！の音を再生する場所
        }
        if (mChangeCharmList != null && mChangeCharmList.Count > 0)
        {
            wait_time += 2.0f;  //スターコンプの音を再生する場所
        }
        return wait_time;
    }

    //引数なしマップ解放演出
    private IEnumerator ReliefNowMapEvent(bool IsChangeState = true, STATE _nextState = STATE.MAIN)
    {
        float wait_time = CalcWaitTime() + 0.3f;

        StartCoroutine(ReliefAllBlockEvent(false, STATE.MAIN));

        yield return new WaitForSeconds(wait_time);

        //まだ開けられてない鍵があるなら宝箱を全部開ける
        yield return StartCoroutine(TreasureOpenEvent());
    }
    
    //マップ解放演出
    private IEnumerator ReliefAllBlockEvent(bool IsChangeState = true, STATE _nextState = STATE.MAIN)
    {
        //ギミック開放演出
        if (mChangeGateList != null && mChangeGateList.Count > 0)
        {
            foreach (UISprite Gate in mChangeGateList)
            {
                StartCoroutine(ReliefGateEvent(Gate));
            }
            mChangeGateList = null;
            PlaySE(Res.SOUND_INDEX.SE_TREASURE_DOOR_OPEN, Res.SE_CHANNEL.AUTO, 1.0f);
            yield return new WaitForSeconds(2.0f);
        }

        bool wait_flag = false;
        if (mChangeRoadList != null && mChangeRoadList.Count > 0)
        {
            foreach (UISprite Road in mChangeRoadList)
            {
                StartCoroutine(ReliefRoadEvent(Road));
            }
            wait_flag = true;
        }
        if (mAppearGateList != null && mAppearGateList.Count > 0)
        {
            foreach (UISprite Gate in mAppearGateList)
            {
                StartCoroutine(AppearGateEvent(Gate));
            }
            wait_flag = true;
        }
        if (wait_flag)
        {
            mChangeRoadList = null;
            mAppearGateList = null;
            PlaySE(Res.SOUND_INDEX.SE_RALLY_COURSE_CLEAR, Res.SE_CHANNEL.AUTO, 1.0f);
            yield return new WaitForSeconds(1.0f);
        }
        if (mChangeStageList != null && mChangeStageList.Count > 0)
        {
            foreach (UIImageButton Stage in mChangeStageList)
            {
                StartCoroutine(ReliefStageEvent(Stage));
            }
            mChangeStageList = null;
            PlaySE(Res.SOUND_INDEX.SE_BINGO_BINGO, Res.SE_CHANNEL.AUTO, 1.0f);
            yield return new WaitForSeconds(0.5f);
        }

        bool reliefObject = false;
        if (mChangeCharmList != null && mChangeCharmList.Count > 0)
        {
            foreach (UIImageButton charm in mChangeCharmList)
            {
                StartCoroutine(ReliefCharmEvent(charm));
            }
            mChangeCharmList = null;
            reliefObject = true;
        }
        if (reliefObject)
        {
            PlaySE(Res.SOUND_INDEX.SE_RALLY_STAR_COMP, Res.SE_CHANNEL.AUTO, 1.0f);
            yield return new WaitForSeconds(2.0f);
        }

        if (IsChangeState)
        {
            mState.Change(_nextState);
        }
    }

    /// <summary>
    /// Blinks and shakes the last cleared stage; mClearStage must be set, as StarGain expects.
    /// </summary>
    private IEnumerator StageUpdateEvent()
    {
		UIImageButton s = mClearStage;
        PlaySE(Res.SOUND_INDEX.SE_RALLY_UNLOCK, Res.SE_CHANNEL.AUTO, 1.0f);

        UISsSprite Blink = Util.CreateGameObject("BoxReleaseAnim", s.gameObject).AddComponent<UISsSprite>();
		Blink.Animation = LoadAnimation(EVENT3_ANIM_INDEX.EVENT3_BOX_RELEASE);
        Blink.depth = mBaseDepth + 5;
        Blink.PlayCount = 1;
        Blink.Play();

        s.GetComponent<JellyImageButton>().Shake();

        while (Blink.IsAnimationFinished() == false)
        {
            yield return null;
        }
        Destroy(Blink.gameObject);
        yield break;
    }
    
    /// <summary>
    /// Plays the door animation beside the gate, then after one frame swaps the gate for an
    /// unlocked sprite that stays hidden, matching CreateMap, which hides opened gates.
    /// </summary>
    private IEnumerator ReliefGateEvent(UISprite g)
    {
        UISsSprite ga = Util.CreateGameObject("GateOpenAnim", g.transform.parent.gameObject).AddComponent<UISsSprite>();
		ga.Animation = LoadAnimation(EVENT3_ANIM_INDEX.EVENT3_DOOR_OPEN);
		ga.transform.localPosition = g.transform.localPosition;
        ga.depth = mBaseDepth + 5;
        ga.PlayCount = 1;
        ga.Play();
        yield return null;
        UISprite gate = Util.CreateSprite(g.name, g.gameObject.transform.parent.gameObject , atlas);
        string _spriteName = GetGateChangeSpriteName();
        Util.SetSpriteInfo(gate, _spriteName, g.depth, g.transform.localPosition, Vector3.one, false , UIWidget.Pivot.Center);
        Destroy(g.gameObject);
        NGUITools.SetActive(gate.gameObject, false);

        while (ga.IsAnimationFinished() == false)
        {
            yield return null;
        }
        yield return null;
        Destroy(ga.gameObject);
        yield break;
    }

    /// <summary>
    /// A light overlay fades in over 0.6 seconds, the road switches to its unlocked sprite under
    /// it, and the overlay fades out over 0.2 seconds as sin runs from 90 to 180 degrees.
    /// </summary>
    private IEnumerator ReliefRoadEvent(UISprite r)
    {
        //クリア用の光るレイアウトを作成
        UISprite road_light = Util.CreateSprite("road_light", r.gameObject.transform.parent.gameObject, atlas);
        Util.SetSpriteInfo(road_light, "70", r.depth, r.transform.localPosition, Vector3.one, false, UIWidget.Pivot.Center);

        //フェードイン処理
        float time = 0.0f;
        while (time < 0.6f)
        {
            float rate = Mathf.Sin(Mathf.PI * 0.5f * time / 0.6f);
            road_light.color = new Color(1.0f, 1.0f, 1.0f, rate);
            yield return null;
            time += Time.deltaTime;
        }
        road_light.color = Color.white;

        //画像を切り替える
        GetRoadChangeSpriteName(ref r);

        //少しフェードする
        time = 0.0f;
        while (time < 200.0f / 1000.0f)
        {
            float rate = Mathf.Sin(Mathf.Deg2Rad * (90 + 90.0f * (time / (200.0f / 1000.0f))));
            road_light.color = new Color(1.0f, 1.0f, 1.0f, rate);
            yield return null;
            time += Time.deltaTime;
        }
        Destroy(road_light.gameObject);

        yield break;
    }

    //新規ゲートエフェクト
    private IEnumerator AppearGateEvent(UISprite g)
    {
        g.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        NGUITools.SetActive(g.gameObject, true);

        //フェードイン処理
        float time = 0.0f;
        while (time < 0.8f)
        {
            float rate = Mathf.Sin(Mathf.PI * 0.5f * time / 0.8f);
            g.color = new Color(1.0f, 1.0f, 1.0f, rate);
            yield return null;
            time += Time.deltaTime;
        }
        g.color = Color.white;

        yield break;
    }

    /// <summary>
    /// Shrinks the stage to 0.8 scale at about 0.19 seconds, then snaps it to 1 after 0.3 seconds,
    /// switches it to the unlocked sprite and enables it.
    /// </summary>
    private IEnumerator ReliefStageEvent(UIImageButton s)
    {
        float time = 0.0f;
        while (time < 300.0f / 1000.0f)
        {
            float rate = 1.0f - 0.2f * Mathf.Sin(2.0f * 70 * (time / (300.0f / 1000.0f)) * Mathf.Deg2Rad);
            s.transform.localScale = new Vector3(rate, rate, 1.0f);
            yield return null;
            time += Time.deltaTime;
        }
        s.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        //画像を切り替える
        string _spriteName = GetStageChangeSpriteName();
        Util.SetImageButtonGpathic(s, _spriteName, _spriteName, _spriteName);
        s.GetComponent<JellyImageButton>().SetEnable(true);
        yield break;
    }

    /// <summary>
    /// After the blink, the box is hidden while the open animation for its rarity plays, then
    /// returns with the opened idle animation; unknown rarities use the common animation.
    /// </summary>
    private IEnumerator ReliefTreasureEvent(TresureEventBox t)
    {
        UISsSprite Blink = Util.CreateGameObject("BoxReleaseAnim", t.gameObject).AddComponent<UISsSprite>();
        Blink.Animation = LoadAnimation(EVENT3_ANIM_INDEX.EVENT3_BOX_RELEASE);
        Blink.depth = mBaseDepth + 5;
        Blink.PlayCount = 1;
        Blink.Play();

        while (Blink.IsAnimationFinished() == false)
        {
            yield return null;
        }
        Destroy(Blink.gameObject);

		EVENT3_ANIM_INDEX anim_index = EVENT3_ANIM_INDEX.EVENT3_BOX_OPEN_COMMON;
		switch(t._rare)
		{
		case RarityType.COMMON:
			anim_index = EVENT3_ANIM_INDEX.EVENT3_BOX_OPEN_COMMON;
			break;
		case RarityType.UNCOMMON:
			anim_index = EVENT3_ANIM_INDEX.EVENT3_BOX_OPEN_UNCOMMON;
			break;
		case RarityType.RARE:
			anim_index = EVENT3_ANIM_INDEX.EVENT3_BOX_OPEN_RARE;
			break;
		case RarityType.STARCOMP:
			anim_index = EVENT3_ANIM_INDEX.EVENT3_BOX_OPEN_STARCOMP;
			break;
		}
		
        //開けるアニメ
        UISsSprite tre = Util.CreateGameObject("BoxOpenAnim", t.transform.parent.gameObject).AddComponent<UISsSprite>();
		tre.Animation = LoadAnimation(anim_index);
		tre.transform.localPosition = t.transform.localPosition;
        tre.depth = mBaseDepth + 5;
        tre.PlayCount = 1;
        tre.Play();

        PlaySE(Res.SOUND_INDEX.SE_TREASURE_BOX_OPEN, Res.SE_CHANNEL.AUTO, 1.0f);

        NGUITools.SetActive(t.gameObject, false);

        while (tre.IsAnimationFinished() == false)
        {
            yield return null;
        }
		
		t.ChangeCloseAnim(LoadAnimation(EVENT3_ANIM_INDEX.EVENT3_BOX_IDLE_GETED));
        NGUITools.SetActive(t.gameObject, true);
        Destroy(tre.gameObject);
        yield break;
    }

    /// <summary>
    /// After the blink, the character id is read from the button name and its balloon is switched
    /// to TAP, and the button is enabled.
    /// </summary>
    private IEnumerator ReliefCharmEvent(UIImageButton t)
    {
        UISsSprite Blink = Util.CreateGameObject("BoxReleaseAnim", t.gameObject).AddComponent<UISsSprite>();
		Blink.Animation = LoadAnimation(EVENT3_ANIM_INDEX.EVENT3_BOX_RELEASE);
        Blink.depth = mBaseDepth + 5;
        Blink.PlayCount = 1;
        Blink.Play();

        while (Blink.IsAnimationFinished() == false)
        {
            yield return null;
        }
        Destroy(Blink.gameObject);

        string[] name = t.name.Split('_');
        int id = int.Parse(name[1]);
        
        int collaboID = mDialogInfo.GetMap(mCurMapNo).GetCharm(id).CollaboID;
        UISsSprite TapMe = t.GetComponentInChildren<UISsSprite>();
        TapMe.Animation = LoadBallonAnimation(collaboID, STORY_BALLON_TYPE.TAP);
        TapMe.depth = mBaseDepth + 5;
        TapMe.Play();
        t.GetComponent<JellyImageButton>().SetEnable(true);
        yield break;
    }

    /// <summary>
    /// Plays the character's story when it has a valid collaboration id, waits until the story
    /// leaves STORY, then switches the balloon to DOT and returns to MAIN.
    /// </summary>
    private IEnumerator CharmEvent(GameObject go, int ID)
    {
        Charm targetCharm = mDialogInfo.GetMap(mCurMapNo).GetCharm(ID);

        PlaySE(Res.SOUND_INDEX.SE_TREASURE_BOX_OPEN, Res.SE_CHANNEL.AUTO, 1.0f);

        //強制ストーリー
        if (IsValidCollaboID(targetCharm.CollaboID))
        {
            yield return StartCoroutine(StartDemoCoroutine(targetCharm.CollaboID, 0, targetCharm.ID));
        }

        UISsSprite tre = go.GetComponentInChildren<UISsSprite>();
        tre.Animation = LoadBallonAnimation(targetCharm.CollaboID, STORY_BALLON_TYPE.DOT);
        tre.depth = mBaseDepth + 5;
        tre.Play();

        mState.Change(STATE.MAIN);

        yield break;
    }

    //報酬ダイアログ表示終了時
    private void OnSeasonEventRewardDialogClosed()
    {
        if (mSave.GetTotalOpenTreasure() < mDialogInfo.GetTotalTreasureNum())
        {
            mState.Change(STATE.MAIN);
        }
        else
        {
            StartCoroutine(CompleteEvent());
        }
        mRewardDialog = null;
    }

    /// <summary>
    /// After 5 seconds, the arrows bounce in two humps every 0.7 seconds by up to 7 units for
    /// sprite "20" and 4 otherwise, then rest 2.5 seconds. Each arrow's parent is rotated, so it
    /// moves along its own pointing direction.
    /// </summary>
    private IEnumerator EmphaticArrowEvent()
    {
        //アニメをスタート
        float time = 0.0f;
        foreach (UISprite sprite in mArrowSpriteList)
        {
            sprite.transform.localPosition = Vector3.zero;
        }
        yield return new WaitForSeconds(5.0f);

        while (true)
        {
            float rate = Mathf.Abs(Mathf.Sin(2 * Mathf.PI * (time / 0.7f)));
            foreach (UISprite sprite in mArrowSpriteList)
            {
                float orig;
                if (sprite.spriteName == "20")
                {
                    orig = -7.0f;
                }
                else
                {
                    orig = -4.0f;
                }
                sprite.transform.localPosition = new Vector3(orig * rate, 0.0f, 0.0f);
            }
            yield return null;
            time += Time.deltaTime;
            if (time > 0.7f)
            {
                time = 0.0f;
                foreach (UISprite sprite in mArrowSpriteList)
                {
                    sprite.transform.localPosition = Vector3.zero;
                }
                yield return new WaitForSeconds(2.5f);
            }
        }
    }

    /// <summary>
    /// Loops a demo for the flick board: the cursor presses each arrow, then swipes left and right.
    /// The loop stops when the board's sprites are destroyed.
    /// </summary>
    private IEnumerator MapChangeTutorialEvent(UISprite Cursor, UISprite Arrow1, UISprite Arrow2)
    {
        //オフセットの配列に従ってカーソルがアニメーションしながら移動
        Vector3[] Offset = 
        {
            new Vector3( 60.0f, 0.0f, 0.0f),
            new Vector3(-60.0f, 0.0f, 0.0f),
        };
        Vector3 BasePos = Cursor.gameObject.transform.localPosition;

        yield return new WaitForSeconds(1.4f);
        //ループでアニメ
        while (true)
        {
            //矢印ロックアニメ
            int index = 0;
            float time = 0.0f;
            while (index < 2)
            {
                UISprite TargetSprite;
                if (index == 0)
                {
                    TargetSprite = Arrow1;
                }
                else
                {
                    TargetSprite = Arrow2;
                }
                if (Cursor != null)
                {
                    Cursor.gameObject.transform.localPosition = TargetSprite.transform.localPosition;
                    NGUITools.SetActive(Cursor.gameObject, true);
                }
                time = 0.0f;
                while (time < 200.0f / 1000.0f)
                {
                    if (Cursor == null)
                    {
                        yield break;
                    }
                    float rate = 1.0f - 0.1f * Mathf.Sin(Mathf.PI * (time / (200.0f / 1000.0f)));
                    Cursor.gameObject.transform.localScale = new Vector3(rate, rate, 1.0f);

                    yield return null;
                    time += Time.deltaTime;
                }
                if (Cursor != null)
                {
                    Cursor.gameObject.transform.localScale = Vector3.one;
                }
                time = 0.0f;
                while (time < 700.0f / 1000.0f)
                {
                    if (TargetSprite == null)
                    {
                        yield break;
                    }
                    float rate1 = Mathf.Sin(Mathf.PI * (time / (700.0f / 1000.0f)));
                    float rate2 = Mathf.Cos(3.0f * Mathf.PI * (time / (700.0f / 1000.0f)));
                    TargetSprite.gameObject.transform.localScale = new Vector3(1.0f - 0.2f * rate1 * rate2, 1.0f + 0.2f * rate1 * rate2, 1.0f);

                    yield return null;
                    time += Time.deltaTime;
                }
                if (TargetSprite != null)
                {
                    TargetSprite.gameObject.transform.localScale = Vector3.one;
                }

                yield return new WaitForSeconds(0.2f);
                ++index;
            }

            //左右移動アニメ
            index = 0;
            time = 0.0f;
            while (index < Offset.Length)
            {
                if (Cursor != null)
                {
                    Cursor.gameObject.transform.localPosition = BasePos - Offset[index];
                    NGUITools.SetActive(Cursor.gameObject, true);
                }
                yield return new WaitForSeconds(0.1f);

                //指縮む
                time = 0.0f;
                while (time < 100.0f / 1000.0f)
                {
                    if (Cursor == null)
                    {
                        yield break;
                    }
                    float rate = 1.0f - 0.1f * Mathf.Sin(Mathf.Deg2Rad * (90.0f * (time / (100.0f / 1000.0f))));
                    Cursor.gameObject.transform.localScale = new Vector3(rate, rate, 1.0f);

                    yield return null;
                    time += Time.deltaTime;
                }
                yield return new WaitForSeconds(0.1f);

                time = 0.0f;
                while (time < 700.0f / 1000.0f)
                {
                    if (Cursor == null)
                    {
                        yield break;
                    }
                    // The rate rises from 0 to 2, so the cursor moves from BasePos minus the
                    // offset to BasePos plus it, e.g. from -60 to +60 on x.
                    float rate = 2.0f * (1.0f - Mathf.Cos(Mathf.PI * 0.5f * (time / (700.0f / 1000.0f))));
                    Cursor.gameObject.transform.localPosition = BasePos + Offset[index] * (rate - 1.0f);

                    yield return null;
                    time += Time.deltaTime;
                }
                if (Cursor != null)
                {
                    Cursor.gameObject.transform.localScale = Vector3.one;
                    NGUITools.SetActive(Cursor.gameObject, false);
                }
                yield return new WaitForSeconds(0.4f);
                ++index;
            }
        }
    }

    /// <summary>
    /// Sizes the sale button from its atlas sprite minus padding and pins its top-right region to
    /// the anchor constants; 2:1 screens shift it 25 units left.
    /// </summary>
    private void CreateSpecialSaleButton()
    {
        UIImageButton button = Util.CreateJellyImageButton("SpecialSale", gameObject, atlas_lh);

		string spriteName = "";
		spriteName += mGame.GetSpecialSaleIconName();

		UISpriteData sd = button.target.atlas.GetSprite(spriteName);
		specialSaleButtunSizeW = sd.width - (sd.paddingLeft + sd.paddingRight);
		specialSaleButtunSizeH = sd.height - (sd.paddingBottom + sd.paddingTop);

		float posx = - specialSaleButtunSizeW / 2 + START_EXTEND_BUTTUON_X - 10.0f;
		float posy = - specialSaleButtunSizeH / 2 + START_EXTEND_BUTTUON_Y - 10.0f;

        if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
        {
            posx -= 25f;
        }

        Util.SetImageButtonInfo(button, spriteName, spriteName, spriteName, mBaseDepth + 2, new Vector3(posx, posy, 0), Vector3.one);
        Util.AddImageButtonMessage(button, gameObject, "OnSpecialSalePushed", UIButtonMessage.Trigger.OnClick);
        StartCoroutine(UpdateSpecialSaleButton(button));

		UISprite attention = Util.CreateSprite("SaleAttention", button.gameObject, atlas_lh);
		Util.SetSpriteInfo(attention, "113", mBaseDepth + 3, new Vector3(0, -specialSaleButtunSizeH / 2, 0), Vector3.one, false, UIWidget.Pivot.Center);
    }
	
	private float specialSaleButtunSizeW = 120f;
	private float specialSaleButtunSizeH = 100f;

	public bool SpecialSaleButtonEnble { get; private set; }

    /// <summary>
    /// Each frame it decides whether the sale button should show and animates the change. Showing
    /// drops it in with a bounce clamped at 40 units and fades it in at 0.2 alpha per frame; hiding
    /// fades it at 0.15 per frame and deactivates it at zero. It starts hidden, since the first
    /// frames settle with alpha 0.
    /// </summary>
    private IEnumerator UpdateSpecialSaleButton(UIImageButton Button)
    {
        //基準座標
        Vector3 BasePos = Button.transform.localPosition;

        //跳ねる量
        int bound_counter = 0;
        float velocity = 0.0f;
        float y_offset = 0.0f;
        float alpha_rate = 0.0f;
        float alpha = 0.0f;

		UISprite btnImage = Button.target;
		bool rotate_enable = false;
		float rotate_time = 0;
		bool is_draw = false;
		bool is_draw_old = false;
		
        while (true)
        {
            if (Button == null)
            {
                yield break;
            }

			SpecialSaleButtonEnble = mGame.IsSpecialStoreEnable();

			{
				float posy = - specialSaleButtunSizeH / 2 + START_EXTEND_BUTTUON_Y - 10.0f;
				BasePos = new Vector3(Button.transform.localPosition.x, posy, Button.transform.localPosition.z);
			}

			is_draw_old = is_draw;
			
			// Visibility changes only on idle MAIN frames; at other times the last decision holds.
			if(mState.GetStatus() == STATE.MAIN && mSpecialSaleUpdateEnable == true)
			{
				is_draw = SpecialSaleButtonEnble;
			}
			
			if(is_draw_old != is_draw)
			{
				if(is_draw)
				{
					//出現演出
					bound_counter = 1;
					velocity = 55.0f;
					alpha_rate = 0.2f;
					alpha = 0.0f;
					
					NGUITools.SetActive(Button.gameObject, true);
					
					Button.transform.localScale = Vector3.one;
					
					btnImage.transform.localRotation = Quaternion.Euler( new Vector3(0, 0, 0) );	// reset rotation for sale offer appear.
					y_offset = 0.0f;			
				}
				else
				{
					bound_counter = 0;
					velocity = 55.0f;
					alpha_rate = -0.15f;
					alpha = 1.0f;			
					y_offset = 0.0f;
				}
			}
			
            // bound_counter counts the landings left; each landing reverses the velocity at 80%,
            // and a negative count pins the offset at 0.
            if (bound_counter < 0)
            {
                y_offset = 0.0f;
            }
            else
            {
                velocity += -25.0f * Time.deltaTime * 13.0f;
                y_offset += velocity * Time.deltaTime * 13.0f;
                if (y_offset < 0)
                {
                    y_offset = 0.0f;
                    --bound_counter;
                    velocity = -0.8f * velocity;
                }
                else if (y_offset > 40.0f)
                {
                    y_offset = 40.0f;
                }
            }

            Button.transform.localPosition = BasePos + new Vector3(0, y_offset, 0);

            alpha += alpha_rate;
            if (alpha > 1.0f)
            {
                alpha = 1.0f;
            }
            else if (alpha <= 0.0f)
            {
                alpha = 0.0f;
                if (NGUITools.GetActive(Button.gameObject))
                {
                    NGUITools.SetActive(Button.gameObject, false);
                }
            }
            Util.SetImageButtonColor(Button, new Color(1.0f, 1.0f, 1.0f, alpha));
			
			if(alpha >= 1.0f && !rotate_enable)	// done show action?
			{
		        rotate_time += Time.deltaTime;
		        if (rotate_time > 4f)
		        {
		            rotate_enable = true;
					rotate_time = 0;
		        }
			}
			
			if(rotate_enable)
			{
				float angle = -8 * Mathf.Sin( 2 * Mathf.PI * (rotate_time) / 0.4f );
				btnImage.transform.localRotation = Quaternion.Euler( new Vector3(0, 0, angle) );

	            rotate_time += Time.deltaTime;
	            if (rotate_time >= 0.8f)
	            {
	            	btnImage.transform.localRotation = Quaternion.Euler( new Vector3(0, 0, 0) );
	                rotate_enable = false;
	                rotate_time = 0;
	            }
			}
            yield return null;
        }
    }

	/// <summary>
	/// Returns true when the tap was handled. A closed sale shows a timeout notice; otherwise the
	/// store opens in WAIT with the map panel depth lowered to 0, and the store's close delegate
	/// restores it and returns to MAIN.
	/// </summary>
	public bool OnSpecialSalePushed(GameObject go)
	{
        if(GetBusy() == true)
        {
            return false;
        }

        if(mState.GetStatus() != STATE.MAIN)
        {
            return false;
        }

		if(go == null)
		{
			return false;
		}

        JellyImageButton jelly = go.GetComponent<JellyImageButton>();
        if (jelly.IsEnable() == false)
        {
            return false;
        }

        GameObject root = mFrontPanel.gameObject;

		if( mGame.IsSpecialStoreEnable()==false )
		{
			mState.Reset(STATE.WAIT, true);

			ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", root).AddComponent<ConfirmDialog>();
			string message = string.Format(Localization.Get("SpotlightSale_TimeOut_Desc"));
			dialog.Init(Localization.Get("SpotlightSale_TimeOut_Title"), 
							message, 
							ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY,
							true);

			dialog.SetClosedCallback(OnSpecialSaleConfrimDialogClosed);
			dialog.SetBaseDepth(mBaseDepth + 5);

			return true;
		}
	
		mState.Reset(STATE.WAIT, true);
		mMapBase.GetComponent<UIPanel>().depth = 0;

		SpecialStoreDialog dialog2 = Util.CreateGameObject("SpecialStoreDialog", root).AddComponent<SpecialStoreDialog>();
		dialog2.gameObject.transform.localPosition = new Vector3(0,0,0);
		dialog2.Init(
			delegate()
			{
				mState.Change(STATE.MAIN);	
				mMapBase.GetComponent<UIPanel>().depth = 1;
			},
			SpecialStoreDialog.Route.Event
		);
        dialog2.SetDialogPanelDepth(mFrontPanel.depth + 1);
		dialog2.SetBaseDepth(mBaseDepth+5);
		
		return true;

	}

    private void OnSpecialSaleConfrimDialogClosed(ConfirmDialog.SELECT_ITEM item)
    {
        mState.Change(STATE.MAIN);
    }
	
	private static Vector3 ZOOM_RATIO_BALLLON_VEC3 = new Vector3(0.8f,0.8f,1.0f);

	/// <summary>
	/// True whenever a collaboration package was set; every collaboration feature checks it first.
	/// </summary>
	public bool mCollaboEvent
	{
		get
		{
			return (mCollaboPackage != null);
		}
	}

	public void SetAddCollaboGiftCallback(AddCollaboGift callback)
	{
		mAddCollaboGiftCallback = callback;
	}
	
	public void SetCollaboPackage(CollaboPackage collaboPackage)
	{
		mCollaboPackage = collaboPackage;
	}
	
	/// <summary>
	/// Sets up the collaboration package and its panel at sorting order 300 and depth 6, plays the
	/// first story on first play, and adds the to-do and post buttons where enabled.
	/// </summary>
	private void CreateCollaboPackage()
	{
		if(mCollaboPackage == null)
		{
			return;
		}
		
		CollaboSaveData collaboSaveData = mGame.mPlayer.CollaboEvent[mEventInfo.eventBaseInfo.Id];

		mCollaboPackage.Init(mEventInfo, collaboSaveData);
		mCollaboPackage.SetSeasonEvent3Dialog(this);
	
		UIPanel collaboPanel = Util.CreateGameObject("CollaboPanel", gameObject).AddComponent<UIPanel>();
        collaboPanel.sortingOrder = 300;
        collaboPanel.depth = 6;
		mCollaboPanel = collaboPanel;

		//強制ストーリー
		if(mFirstPlay == true)
		{
			StartFirstDemo(0);
		}
		
		CreateTodoButton();

		//post
		if (GameMain.USE_POST && GameMain.IsSNSInviteEnabled(null))
		{
		    UIImageButton button = Util.CreateJellyImageButton("PostButton", gameObject, atlas);
		    Util.SetImageButtonInfo(button, "107", "107", "107", mBaseDepth, Vector3.zero, Vector3.one);
		    Util.AddImageButtonMessage(button, gameObject, "OnSNSPushed", UIButtonMessage.Trigger.OnClick);
		    button.gameObject.transform.localPosition = new Vector3(-125 + 85, -515.0f, 0.0f);
			mPostButton = button;
		}
	}

	/// <summary>
	/// A collaboration id is valid only with a package present, a nonzero id, and link info for
	/// that id in the package.
	/// </summary>
	private bool IsValidCollaboID(int collaboID)
	{
		if(!mCollaboEvent)
		{
			return false;
		}
		if(collaboID == 0)
		{
			return false;
		}
		if(mCollaboPackage.GetLinkInfo(collaboID) == null)
		{
			return false;
		}
		return true;
	}

	//新規入手キャラのストーリーチュートリアル判定
	private void CheckStoryTutorial(int collaboID)
	{
		if(!mCollaboEvent)
		{
			return;
		}
		if(!mCollaboPackage.ShowStoryTutorial())
		{
			return;
		}
		if(mGetStoryPlay)
		{
			return;
		}
		if(!IsValidCollaboID(collaboID))
		{
			return;
		}
		mGetStoryPlay = true;
	}

	/// <summary>
	/// The place and tap ids are reset before the guards, so they change even when the tap is
	/// ignored.
	/// </summary>
	public void OnSNSPushed()
	{
		mTapTreasure = 0;
		mTapCharm = 0;
		mPostPlcae = POST_PLACE.MAP;
		if(GetBusy() == true)
		{
			return;
		}
		if(mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		mState.Reset(STATE.WAIT, true);

		GameObject root = mCollaboPanel.gameObject;
		mPostDialog = Util.CreateGameObject("PostDialog", root).AddComponent<PostDialog>();
		mPostDialog.SetClosedCallback(OnPostDialogClosed);
		mPostDialog.SetBaseDepth(mBaseDepth + 70);
		mPostDialog.PostType = PostDialog.POST_TYPE.COLLABO;
		mPostDialog.SetCollaboPackage(mCollaboPackage);
	}

	/// <summary>
	/// Refreshes the to-do badge and returns to the state that was active before WAIT.
	/// </summary>
	private void OnPostDialogClosed()
	{
		Destroy(mPostDialog.gameObject);
		mPostDialog = null;
		if(mToDoAttension != null)
		{
			NGUITools.SetActive(mToDoAttension.gameObject, IsToDoAttension());
		}
		mState.Change(mState.GetPreStatus());
	}

	/// <summary>
	/// Runs after the slide-in and after each story; it grants install rewards first, then reserved
	/// rewards.
	/// </summary>
	private void CheckCollaboReward()
	{
		if(!mCollaboEvent)
		{
			return;
		}
		CheckInstallReword();
		CheckReserveReword();
	}

	//インストール報酬
	private void CheckInstallReword()
	{
		mCollaboPackage.CheckAppInstallReward();
		if(mToDoAttension != null)
		{
			NGUITools.SetActive(mToDoAttension.gameObject, IsToDoAttension());
		}
	}

	//予約報酬
	private void CheckReserveReword()
	{
		if(!mCollaboEvent)
		{
			return;
		}
		if(mAddCollaboGiftCallback == null)
		{
			return;
		}

		List<CollaboPackage.ReserveReward> reserveList = mCollaboPackage.CheckReserveRewardList(mEventInfo, mSave);
		if(reserveList.Count == 0)
		{
			return;
		}

		List<GiftItem> giftList = new List<GiftItem>();
		foreach(CollaboPackage.ReserveReward reward in reserveList)
		{
			List<GiftItem> gifts = mAddCollaboGiftCallback(mDialogInfo, mSave, mCurMapNo, reward.Id);
			foreach(GiftItem gift in gifts)
			{
				if(!string.IsNullOrEmpty(reward.Description))
				{
					gift.FromName = reward.Description;
				}
				giftList.Add(gift);
			}
		}
		if(giftList.Count == 0)
		{
			return;
		}

		foreach(GiftItem gift in giftList)
		{
			mGame.AddGiftEvent(gift, Def.ITEM_GET_KIND.TREASURE, GetEventID());
		}
		mGame.Save();

		SeasonEventCelebrateDialog dialog = Util.CreateGameObject("SeasonEvent3CelebrateDialog", mFrontPanel.gameObject).AddComponent<SeasonEventCelebrateDialog>();
		dialog.Init(giftList, false);
		dialog.SetClosedCallback(() =>
			{
				mState.Change(STATE.MAIN);
				mRewardDialog = null;
			});
		dialog.SetBaseDepth(65);
		mRewardDialog = dialog;
		mState.Change(STATE.REWARD);
	}
	
	/// <summary>
	/// Plays the package's first story with collaboration id 0, no gray-out and no link handler,
	/// logs the view and enters STORY; the finish callback restores the previous state.
	/// </summary>
	private void StartFirstDemo(int storyID)
	{
		mCollaboID = 0;
		mStoryNo = 0;
		mTapTreasure = 0;
		mTapCharm = 0;
		mPostPlcae = POST_PLACE.STORY;
		mCollaboPackage.SetCollaboID(mCollaboID);
		
		string demoName = mCollaboPackage.GetFirstStoryName();
		CollaboDemoManager mCollaboDemoManager = Util.CreateGameObject("CollaboDemoManager", mCollaboPanel.gameObject).AddComponent<CollaboDemoManager>();
		mCollaboDemoManager.SetParentObject(mCollaboDemoManager.gameObject);
		mCollaboDemoManager.ChangeStoryDemo("Data/CollaboStory/" + demoName + ".bin", demoName, OnStoryFirstDemoFinished);
		mCollaboDemoManager.SetGrayOutEnable(false);
		mCollaboDemoManager.SetLinkPushedCallback(null);
		mCollaboDemoManager.SetCollaboPackage(mCollaboPackage);
		mCollaboDemoManager.SetEventAtlas(atlas);
		mCollaboDemoManager.SetSubTitle(mCollaboPackage.GetStoryTitle(mCollaboID));
		mCollaboDemoManager.SetSkipEnable(true);
		if(mToDoAttension != null)
		{
			mToDoAttension.alpha = 0.0f;
		}
        {
            int _evt_id = GetEventID();
            int _map_no = GetMapNo();
            int _collabo_id = GetCollaboID();
            int _story_no = GetStoryNo();
            int _treasure_no = GetTapTreasure();
            int _charm_no = GetTapCharm();

            int _evt_stars = GetEventTotalStar();
            int _cur_stage = mGame.mPlayer.CurrentLevel;
            int _heart = mGame.mPlayer.LifeCount;
            int _stars = mGame.mPlayer.TotalStarts;

            ServerCram.CollaboViewStory(_evt_id, _map_no, _collabo_id, _story_no, _treasure_no, _charm_no, _evt_stars, _cur_stage, _heart, _stars);
        }

        mState.Reset(STATE.STORY, true);
		mGame.Sound.StopMusic(0, 0.5f , true);
	}

	//NGUIがマルチスレッドで処理していないのでコルーチンを使う場合はここからコルーチンをキックする
	private IEnumerator StartDemoCoroutine(int collaboID, int treasureNo, int charmNo)
	{
		mCollaboID = collaboID;
		mTapTreasure = treasureNo;
		mTapCharm = charmNo;
		mPostPlcae = POST_PLACE.STORY;
		mCollaboPackage.SetCollaboID(mCollaboID);
				
		if(IsValidCollaboID(collaboID) == false)
		{
			yield break;
		}

		string demoName = mCollaboPackage.GetStoryName(collaboID);
		if(string.IsNullOrEmpty(demoName))
		{
			yield break;
		}
		mStoryNo = mCollaboPackage.GetStoryID(collaboID);
		
		CollaboDemoManager mCollaboDemoManager = Util.CreateGameObject("CollaboDemoManager", mCollaboPanel.gameObject).AddComponent<CollaboDemoManager>();
		mCollaboDemoManager.SetParentObject(mCollaboDemoManager.gameObject);
		mCollaboDemoManager.ChangeStoryDemo("Data/CollaboStory/" + demoName + ".bin", demoName, OnStoryDemoFinished);
		mCollaboDemoManager.SetGrayOutEnable(true);
		mCollaboDemoManager.SetLinkPushedCallback(OnLinkPushed);
		mCollaboDemoManager.SetCollaboPackage(mCollaboPackage);
		mCollaboDemoManager.SetEventAtlas(atlas);
		mCollaboDemoManager.SetSubTitle(mCollaboPackage.GetStoryTitle(mCollaboID));
		mCollaboDemoManager.SetSkipEnable(true);
		if(mToDoAttension != null)
		{
			mToDoAttension.alpha = 0.0f;
		}
		
		if(mTodoButton)
			StartCoroutine( ZoomOutButton(mTodoButton) );
		if(mPostButton)
			StartCoroutine( ZoomOutButton(mPostButton) );

        {
            int _evt_id = GetEventID();
            int _map_no = GetMapNo();
            int _collabo_id = GetCollaboID();
            int _story_no = GetStoryNo();
            int _treasure_no = GetTapTreasure();
            int _charm_no = GetTapCharm();

            int _evt_stars = GetEventTotalStar();
            int _cur_stage = mGame.mPlayer.CurrentLevel;
            int _heart = mGame.mPlayer.LifeCount;
            int _stars = mGame.mPlayer.TotalStarts;

			ServerCram.CollaboViewStory(_evt_id, _map_no, _collabo_id, _story_no, _treasure_no, _charm_no, _evt_stars, _cur_stage, _heart, _stars);
		}
                        
        mState.Reset(STATE.STORY, true);
		mGame.Sound.StopMusic(0, 0.5f , true);
		while(mState.GetStatus() == STATE.STORY)
		{
			yield return null;
		}
	}

	private void OnStoryFirstDemoFinished(string key)
	{
        mState.Change(mState.GetPreStatus());
	}

	/// <summary>
	/// Restores the to-do badge, shakes the buttons back in, returns to the earlier state, marks
	/// the story done, checks for new rewards and restarts the event music on channel 0.
	/// </summary>
	private void OnStoryDemoFinished(string key)
	{
		if(mToDoAttension != null)
		{
			mToDoAttension.alpha = 1.0f;
			NGUITools.SetActive(mToDoAttension.gameObject, IsToDoAttension());
		}
		
		PopUpTodoButton();
		if(mPostButton)
			PopUpPostButton();
        mState.Change(mState.GetPreStatus());
		mCollaboPackage.DoneStory(mCollaboID);
		CheckCollaboReward();
		
		mGame.Sound.PlayMusic("Sound/event3.mp3" , 0, true, true);
		mGame.Sound.SetMusicVolume(1.0f , 0);
	}
	
	//ストーリーの何かを押した
	private void OnLinkPushed(string key)
	{
		string url = mCollaboPackage.GetLinkURL(mCollaboID);
		if(string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(mCollaboPackage.GetLinkInfo(mCollaboID).ToDoType))
		{
			return;
		}
		
		mCollaboPackage.CheckLinkReward(mCollaboID);
        
        {
            int _evt_id = GetEventID();
            int _map_no = GetMapNo();
            int _collabo_id = GetCollaboID();
            int _story_no = GetStoryNo();
            int _treasure_no = GetTapTreasure();
            int _charm_no = GetTapCharm();

            int _evt_stars = GetEventTotalStar();
            int _cur_stage = mGame.mPlayer.CurrentLevel;
            int _heart = mGame.mPlayer.LifeCount;
            int _stars = mGame.mPlayer.TotalStarts;
			
			ServerCram.CollaboWebLink(_evt_id, _map_no, _collabo_id, _story_no, _treasure_no, _charm_no, _evt_stars, _cur_stage, _heart, _stars);
		}

		if(string.IsNullOrEmpty(url) == false)
		{
			Application.OpenURL(url);
		}
	}

	/// <summary>
	/// Pushes the current save totals into the package and returns whether any to-do achievement is
	/// pending; each call updates the package as a side effect.
	/// </summary>
	private bool IsToDoAttension()
	{
		mCollaboPackage.UpdateToDoStage(mSave.GetTotalClear());
		mCollaboPackage.UpdateToDoStar(mSave.GetTotalStar());
		mCollaboPackage.UpdateToDoTreasure(mSave.GetTotalOpenTreasure());
		mCollaboPackage.UpdateToDoScore(mSave.GetTotalScore());
		mCollaboPackage.UpdateToDoCombo();
		mCollaboPackage.UpdateToDoStory();
		mCollaboPackage.CheckToDoComp();
		return mCollaboPackage.NoticeToDoAchievement();
	}
	
	private void CreateTodoButton()
	{
		if(mCollaboPackage.HasTodo() == false)
		{
			return;
		}
		
        UIImageButton button = Util.CreateJellyImageButton("TodoButton", gameObject, atlas);
        Util.SetImageButtonInfo(button, "88", "88", "88", mBaseDepth, Vector3.zero, Vector3.one);
        Util.AddImageButtonMessage(button, gameObject, "OnTodoButtonPushed", UIButtonMessage.Trigger.OnClick);
        button.gameObject.transform.localPosition = new Vector3(-200, -515.0f, 0.0f);
		mTodoButton = button;
		
		mToDoAttension = Util.CreateSprite("ToDoAttention", button.gameObject, atlas_hud);
		Util.SetSpriteInfo(mToDoAttension, "192", mBaseDepth + 2, new Vector3(100.0f, -25.0f, 0), Vector3.one, false, UIWidget.Pivot.Center);
		NGUITools.SetActive(mToDoAttension.gameObject, IsToDoAttension());
		
		StartCoroutine(UpdateAttention(mToDoAttension));
	}
	
	private void ShowToDoDialog()
	{
		CollaboTodoDialog dialog = Util.CreateGameObject("CollaboTodoDialog", mCollaboPanel.gameObject).AddComponent<CollaboTodoDialog>();
		dialog.Init(atlas, mCollaboPackage, transform.localPosition);

		//初回表示処理
		if(mCollaboPackage.ShowToDoTutorial())
		{
			dialog.SetTutorial(delegate(){
				//チュートリアルは一回のみ
				mCollaboPackage.DoneToDoTutorial();
			});
		}

        dialog.SetClosedCallback(delegate() {
			PopUpTodoButton();
			PopUpPostButton();
            mState.Change(STATE.MAIN);
        });
	}

	//TodoButtonが押されたときの処理
	private void OnTodoButtonPushed()
	{
        if(mState.GetStatus() != STATE.MAIN)
        {
            return;
        }

		NGUITools.SetActive(mToDoAttension.gameObject, false);
		
		//表示
		ShowToDoDialog();

		StartCoroutine(WaitToDoButtonEffect(false));

		mState.Reset(STATE.WAIT, true);
	}

	/// <summary>
	/// Hops the badge up to 30 units in the first 0.5 seconds of each 2 second cycle, peaking at
	/// 0.25 seconds; the loop ends when the sprite is destroyed.
	/// </summary>
	private IEnumerator UpdateAttention(UISprite Attention)
	{
		float counter = 0.0f;
		float basePosY = Attention.transform.localPosition.y;
		while(true)
		{
			//押したら止める
			while( mStopAttention == true )
			{
				yield return null;
			}

			//参照が消えたら消す
			if(Attention == null)
			{
				yield break;
			}
			
			counter += Time.deltaTime * 360.0f;
			if(counter > 360.0f * 2.0f)
			{
				counter -= 360.0f * 2.0f;
			}
			
			Vector3 pos = Attention.transform.localPosition;
			if(counter < 180.0f)
			{
				pos.y = basePosY + Mathf.Sin(counter * Mathf.Deg2Rad) * 30.0f;				
			}
			else
			{
				pos.y = basePosY;
			}			
			Attention.transform.localPosition = pos;
			
			yield return null;
		}
	}

    /// <summary>
    /// Picks a balloon group from the character's sprite name: "113" uses base 9, "114" base 12,
    /// and anything else base 15, with the balloon type added; e.g. TAP with "114" gives 13. A link
    /// without a to-do type is forced to "114".
    /// </summary>
    private SsAnimation LoadBallonAnimation(int collaboID, STORY_BALLON_TYPE type)
    {
		int anim_type = 15 + (int)type;
		string spriteName = mCollaboPackage.GetTodoSpriteBallonName(collaboID);
        if (string.IsNullOrEmpty(mCollaboPackage.GetLinkInfo(collaboID).ToDoType))
        {
            spriteName = "114";
        }
		if(spriteName == "113")//スポットライトは一個下の風船
		{
			anim_type = 9 + (int)type;
		}
		else if (spriteName == "114")
        {
            anim_type = 12 + (int)type;
        }
		
		return LoadAnimation((EVENT3_ANIM_INDEX)anim_type);
    }
    
	private void SetBallonAnimationScale(GameObject go)//現在倍率変更出力が出ていないため、スクリプトで強制変更
	{
		go.transform.localScale = ZOOM_RATIO_BALLLON_VEC3;
	}
    /// <summary>
    /// Collider covering the balloon, with its centre raised by half the balloon height.
    /// </summary>
    private void AddBallonCollider(GameObject button, UISsSprite ballon)
    {
        BoxCollider collider = button.AddComponent<BoxCollider>();
        collider.center = new Vector3(0, ballon.height / 2f, 0);
        collider.size = new Vector3(ballon.width, ballon.height, 1);
        collider.isTrigger = true;       
    }
    /// <summary>
    /// The centre's y is halved together with the icon offset, so the collider sits between the
    /// character and the balloon.
    /// </summary>
    private void AddBallonCollider(UIImageButton button, UISsSprite ballon, Vector2 offset)
    {
		//まだ未解放なので、描画時に風船のレイアウト数値を取得しColliderを設定する
        BoxCollider collider = button.gameObject.AddComponent<BoxCollider>();
        collider.center = new Vector3(offset.x, (offset.y + ballon.height) / 2, 0);
        collider.size = new Vector3(ballon.width, ballon.height, 1);
        collider.isTrigger = true;       
    }


    
    private string GetTreasureSpriteName(RarityType rarity)
    {
        string spriteName;
        switch (rarity)
        {
        case RarityType.COMMON:
        default:
            spriteName = "11";
            break;
        case RarityType.UNCOMMON:
            spriteName = "12";
            break;
        case RarityType.RARE:
            spriteName = "13";
            break;
        case RarityType.STARCOMP:
            spriteName = "149";
            break;
        }
        return spriteName;
    }


	//A Todo Button Animation
	private IEnumerator ZoomOutButton( UIImageButton button )
	{
		GameObject go 	= button.gameObject;
		
		float angle = 0;
		while( angle < 90 )
		{
            angle += Time.deltaTime * 360f;
            if (angle > 90)
            {
                angle = 90;
            }
			float s = 1 - Mathf.Sin( angle * Mathf.Deg2Rad );
            go.transform.localScale = new Vector3(s,s,1);
			
			yield return 0;
		}
	}
	
	/// <summary>
	/// Outside the tutorial, waits until the to-do button's press animation has ended before
	/// zooming the buttons out.
	/// </summary>
	private IEnumerator WaitToDoButtonEffect(bool isTutorial)
	{
		// wait
		if( isTutorial )
		{
			while (mTodoButton == null)
			{
				yield return 0;
			}
		}
		else
		{
			JellyImageButton link_jelly = mTodoButton.GetComponent<JellyImageButton>();
			while(link_jelly.IsNone() == false)
			{
				yield return 0;
			}
		}
		
		StartCoroutine( ZoomOutButton(mTodoButton) );
		if(mPostButton)
			StartCoroutine( ZoomOutButton(mPostButton) );
		
		yield break;
	}

	private void PopUpTodoButton()
	{
		if(mTodoButton == null)
		{
			return;
		}
			
		JellyImageButton button = mTodoButton.GetComponent<JellyImageButton>();
		button.Shake();
	}

	private void PopUpPostButton()
	{
		if(mPostButton == null)
		{
			return;
		}
			
		JellyImageButton button = mPostButton.GetComponent<JellyImageButton>();
		button.Shake();
	}
	
    public int GetEventID()
    {
        return mEventInfo.eventBaseInfo.Id;
    }
    
    public int GetMapNo()
    {
        return mCurMapNo;
    } 
    
    public int GetCollaboID()
    {
        return mCollaboID;
    }

    public int GetTapTreasure()
    {
        return mTapTreasure;
    }

    public int GetTapCharm()
    {
        return mTapCharm;
    }

    public int GetPostPlace()
    {
        return (int)mPostPlcae;
    }

    /// <summary>
    /// Story number is reported only when the place is STORY; posts from the map report 0.
    /// </summary>
    public int GetStoryNo()
    {
        return mPostPlcae == POST_PLACE.STORY ? mStoryNo : 0;            
    }

    public bool IsPostPlaceStory()
    {
        return (mPostPlcae == POST_PLACE.STORY);
    }

    public int GetEventTotalStar()
    {
        return mSave.GetTotalStar();
    }
	
    #region 開始報酬
    /// <summary>
    /// Enters REWARD and starts the reward sequence, which returns to MAIN at its end.
    /// </summary>
    public void ChangeRewardState()
    {
		mState.Reset(STATE.REWARD, true);
        StartCoroutine(PlayRewardState());
    }

    /// <summary>
    /// Plays the steps recorded by Init in order: star gain, stamps, unlocks on this map, a jump to
    /// the map with a newly opened gate, a guide to the new map, then the roulette. It then clears
    /// all reward flags so later map rebuilds use current counts, and returns to MAIN.
    /// </summary>
    IEnumerator PlayRewardState()
    {
        // 星をくれる(スタンプ取得チュートリアルを第二話として開始するため変更)
        if (bGetCookieEvent == true)
        {
            yield return StartCoroutine(StarGain());

            if (bStampEvent == true)
            {
                yield return StartCoroutine(StampEvent());
            }
        }

		// カギが開く演出
        if(bGetCookieEvent == true || bGetKey == true)
        {
            yield return StartCoroutine(ReliefNowMapEvent(true, STATE.MAIN));
		
			if(bGetKey == true)
			{
                // Finds the first map in MapList with a gate opened at the current key count; if
                // it differs from the current map, the view fades over to it and plays its
                // unlocks.
                int openGateMapNo = mCurMapNo;
                JALTAROPoint mp = new JALTAROPoint();
                foreach (Map m in mDialogInfo.MapList)
                {
                    if (m.ExistOpenGate(NowKeyNum))
                    {
                        openGateMapNo = m.MapNo;
                        mp = m.Pos;
                        break;
                    }
                }

                if (openGateMapNo != mCurMapNo)
                {
                    // 新規解放マップへ移動
                    yield return StartCoroutine(ChangeMap(mp));

                    float wait_time = CalcWaitTime() + 0.3f;

                    //解放演出
                    StartCoroutine(ReliefAllBlockEvent(false, STATE.MAIN));

                    yield return new WaitForSeconds(wait_time);

                    yield return StartCoroutine(TreasureOpenEvent());
                }

                // 新規マップへの案内演出後に新規マップ→今のマップへ移動する演出
                if (mSave.LastPlayOpenMap.Count != 0 && mSave.LastPlayOpenMap.Count < mOpenMapNoList.Count)
                {
                    int NewMapNo = GetNewMapNo();
                    Map TargetMap = mDialogInfo.GetMap(mCurMapNo);
                    Map LeftMap = mDialogInfo.GetLeftMap(TargetMap);
                    Map TopMap = mDialogInfo.GetTopMap(TargetMap);
                    Map RightMap = mDialogInfo.GetRightMap(TargetMap);
                    Map BottomMap = mDialogInfo.GetBottomMap(TargetMap);

                    CHANGE_TYPE change = CHANGE_TYPE.DOWN;
                    bool noChange = false;
                    if (LeftMap != null && LeftMap.MapNo == NewMapNo)
                    {
                        change = CHANGE_TYPE.LEFT;
                    }
                    else if (TopMap != null && TopMap.MapNo == NewMapNo)
                    {
                        change = CHANGE_TYPE.UP;
                    }
                    else if (RightMap != null && RightMap.MapNo == NewMapNo)
                    {
                        change = CHANGE_TYPE.RIGHT;
                    }
                    else if (BottomMap != null && BottomMap.MapNo == NewMapNo)
                    {
                        change = CHANGE_TYPE.DOWN;
                    }
                    else
                    {
                        noChange = true;
                    }

                    if (!noChange)
                    {
                        yield return StartCoroutine(ReliefMapEvent(change));
                    }
                }
			}
		}
		
        if(bPlayRoulette == true)
        {
            yield return StartCoroutine(RouletteEvent());
            BuildRouletteBonusUI();
        }

        bPlayRoulette = false;
        bGetCookieEvent = false;
        bGetKey = false;
	    bStampEvent = false;
	    bGetTreasure = false;
        bGetStar = false;

        mState.Change(STATE.MAIN);
        
        yield break;
    }

    /// <summary>
    /// Runs the roulette until it reports the end, marks its tutorial done on first use, and
    /// destroys it.
    /// </summary>
    IEnumerator RouletteEvent()
    {
        TreasureRoulette Roullette = Util.CreateGameObject("Roulette", mFrontPanel.gameObject).AddComponent<TreasureRoulette>();
        bool bTutorial = (mSave.IsTutorialCompleted(Event3SaveData.TUTORIAL_INDEX.ROULETTE) == false);
        Roullette.Init(mDialogInfo, mSave.RouletteBonus, atlas, mBaseDepth + 5,
					LoadAnimation(EVENT3_ANIM_INDEX.EVENT3_ROULETTE_MAIN),
					LoadAnimation(EVENT3_ANIM_INDEX.EVENT3_ROULETTE_WS),
					LoadAnimation(EVENT3_ANIM_INDEX.EVENT3_ROULETTE_BODY_IDLE),
					LoadAnimation(EVENT3_ANIM_INDEX.EVENT3_ROULETTE_BODY_GET),
					bTutorial);
		yield return new WaitUntil(() => Roullette.IsEnd());

        if (bTutorial)
        {
            mSave.TutorialComplete(Event3SaveData.TUTORIAL_INDEX.ROULETTE);
            mGame.Save();
        }
		
        Destroy(Roullette.gameObject);

        yield break;
   	}

    /// <summary>
    /// Sends one star per new star from the cleared stage to the reward board at evenly spaced
    /// start angles, e.g. 3 stars from 40 degrees start at 40, 160 and 280. Each arrival adds one
    /// to the shown total, and the step waits for all of them. mClearStage must be set.
    /// </summary>
    IEnumerator StarGain()
    {
        int getNum = mCurStarNum - mSave.LastPlayStarNum;
        if (getNum > 0)
        {
			yield return StartCoroutine(StageUpdateEvent());
            Vector3 basePos = mFrontPanel.transform.InverseTransformPoint(mClearStage.transform.position);
            Vector3 targetPos = mFrontPanel.transform.InverseTransformPoint(mTreasureReward.GetStarBord().transform.position);

            mClearStage = null;
			
			int colectNum = 0;
            int StartAngle = Random.Range(0, 360);
            int addAngle = 360 / getNum;
			
            int apperCnt = 0;
			for(int i = 0; i < getNum; i++)
			{
                if (apperCnt == getNum)
                {
                    break;
                }

				Event3MapCollectStar star = Util.CreateGameObject("Star", mFrontPanel.gameObject).AddComponent<Event3MapCollectStar>();
				star.Init(basePos, targetPos, StartAngle + addAngle * i, atlas);
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_SWAPRETURN , -1 , 1.0f);
				star.SetFinishedCallback(
					delegate(){
						colectNum++;
						
						//終了タイミングで星を加算
						mTreasureReward.UpdateStarNum(System.Convert.ToInt32(mSave.LastPlayStarNum + (int)colectNum) );

						mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_CCCOOKIE1, -1, 1.0f);
					}
				);

                apperCnt++;
			}
			
			while(getNum != colectNum)
			{
				yield return null;
			}

			//終了タイミングで星を加算
			mTreasureReward.UpdateStarNum(System.Convert.ToInt32(mSave.LastPlayStarNum + (int)getNum) );

            // When a stamp step follows, it updates the reward text itself, so this step skips it.
            if (!bStampEvent)
            {
                mTreasureReward.UpdateRewardDesc(mSave.LastPlayStarNum + (int)getNum);
            }
        }
    }
    
    /// <summary>
    /// Stamps each reward threshold crossed since the last play, in ascending star order. Each
    /// stamp shows its gift or partner dialog and any medal dialog, then scrolls the list by the
    /// amount returned from Stamp. A threshold repeated across the key and star lists would throw
    /// on Add.
    /// </summary>
    IEnumerator StampEvent()
    {
		float time = 0.0f;
        float oldTime = 0.0f;

        int StarNum = mCurStarNum;
        int LastStarNum = mSave.LastPlayStarNum;
		
		SortedDictionary<int, int> ItemTabel = new SortedDictionary<int, int>();

        for (int i = 0; i < mDialogInfo.keyInfo.Count; i++)
	    {
		    if (LastStarNum < mDialogInfo.keyInfo[i].ClearStarNum && StarNum >= mDialogInfo.keyInfo[i].ClearStarNum)
		    {
				ItemTabel.Add( mDialogInfo.keyInfo[i].ClearStarNum, i + 1);
		    }
	    }
	    for (int i = 0; i < mDialogInfo.starReward.Count; i++)
	    {
		    if (LastStarNum < mDialogInfo.starReward[i].ClearStarNum && StarNum >= mDialogInfo.starReward[i].ClearStarNum)
		    {
				ItemTabel.Add( mDialogInfo.starReward[i].ClearStarNum, 0);
		    }
	    }

        foreach (KeyValuePair<int, int> pair in ItemTabel)
        {
			int rewardIndex = 0;
            int starNum = -1;
            rewardIndex = 0;
            while(rewardIndex < rewlist.Count)
            {
                // Matches the threshold to its position in the reward list; thresholds not in the
                // list are skipped.
                if(rewlist[rewardIndex].starNum == pair.Key)
                {
                    starNum = pair.Key;
                    break;
                }
                rewardIndex++;
            }
            if(starNum < 0)
            {
                continue;
            }

            float moveX = mTreasureReward.RewardList.Stamp(rewardIndex);
			
			yield return new WaitForSeconds(0.5f);
            if (giftTable.ContainsKey(starNum))
            {
                TresureEventStartReward crinfo = giftTable[starNum];
                if (mDialogInfo.RewardList.ContainsKey(crinfo.RewardID))
                {
                    E2RewardData gf = mDialogInfo.RewardList[crinfo.RewardID];
					
                    bool bPartner = gf.IsPartner;
                    // A partner already unlocked outside the last unlock list is swapped for the
                    // alternate reward when one exists; the partner image is still updated from
                    // the original reward's flag.
                    if( bPartner && mGame.mPlayer != null && !mGame.LastUnlockCompanions.Contains(gf.ItemId) && mGame.mPlayer.IsCompanionUnlock(gf.ItemId))
                    {
                        if(mDialogInfo.RewardList.ContainsKey(crinfo.AltRewardID))
                        {
                            gf = mDialogInfo.RewardList[crinfo.AltRewardID];
                        }
                    }
                    {
                        yield return new WaitForSeconds(0.35f);

                        //ここでポップアップ表示
                        bool bStampDialogClosed = false;

                        if (gf.IsPartner)
                        {
                            PartnerShareDialogDialog dialog = Util.CreateGameObject("PartnerShareDialogDialog", mFrontPanel.gameObject).AddComponent<PartnerShareDialogDialog>();
                            dialog.Init(gf.ItemId, 400, 7);
                            dialog.SetClosedCallback(() => 
                                { 
                                    bStampDialogClosed = true; 
                                });
                            dialog.SetBaseDepth(mBaseDepth + 5);
                        }
                        else
                        {
                            List<GiftItem> list = new List<GiftItem>();
                            list.Add(gf.Gift);
                            SeasonEventCelebrateDialog dialog = Util.CreateGameObject("SeasonEventCelebrateDialog", mFrontPanel.gameObject).AddComponent<SeasonEventCelebrateDialog>();

                            dialog.Init(list , Localization.Get("SeasonEvent3_RewardStarTitle"), null, false);
                            dialog.SetBaseDepth(mBaseDepth + 5);
                            dialog.SetClosedCallback(() =>
                                {
                                    bStampDialogClosed = true;
                                });
                        }

                        while (!bStampDialogClosed)
                        {
                            yield return null;
                        }
                        
                    }

                    if (bPartner)
                    {
                        mTreasureReward.UpdatePartnerImage(starNum);
                        if (GetNextPartnerStarNum(starNum) == 0)
                        {
                            mTreasureReward.UpdateCompletePartnerIcon(true);
                        }
                    }
                }

                if (crinfo.GainMedalNum > 0)
                {
                    //メダルも表示させる
                    yield return new WaitForSeconds(0.35f);

                    MedalGainDialog dialog = Util.CreateGameObject("SeasonEventMedalGainDialog", mFrontPanel.gameObject).AddComponent<MedalGainDialog>();
                    bool gainMedalDialogClose = false;
                    int totalMedal = mGame.mBeforeGainMedal + crinfo.GainMedalNum;
                    if (totalMedal >= Constants.HAVE_LIMIT_MEDAL)
                    {
                        totalMedal = Constants.HAVE_LIMIT_MEDAL;
                    }
					
                    dialog.Init((MedalGainDialog.SELECT_ITEM select) =>
                        {
                            gainMedalDialogClose = true;
                        }, MedalGainDialog.GainType.TresureBox, mGame.mBeforeGainMedal, crinfo.GainMedalNum, 0, totalMedal,starNum, null);
                    dialog.SetBaseDepth(mBaseDepth + 5);

                    while (!gainMedalDialogClose)
                    {
                        yield return null;
                    }

                    mGame.AddBeforeGainMedal(crinfo.GainMedalNum);
                }
			}
			mTreasureReward.UpdateRewardDesc(starNum);
			
            // Scrolls in per-frame slices of moveX over 0.2 seconds and applies the remainder at
            // the end, so the total scroll always equals moveX.
            float moveXCount = moveX;
            time = 0.0f;
            oldTime = 0.0f;
	
            while (time < 0.2f)
            {
                if (moveX > 0)
                {
                    float moveXPart = (time - oldTime) / (0.2f) * moveX;
                    mTreasureReward.RewardList.Scroll(-moveXPart);
                    moveXCount -= moveXPart;
                }
                yield return null;
                oldTime = time;
                time += Time.deltaTime;
            }
            mTreasureReward.RewardList.Scroll(-moveXCount);
        }
        mTreasureReward.UpdateRewardDesc(StarNum);
        mTreasureReward.RewardList.EnableTouch(true);
        yield break;
    }

    //臨時担当☆残
    public int GetNextPartnerStarNum(int cookieNum)
    {
        int starNum = 0;
		
        foreach(KeyValuePair<int, TresureEventStartReward> pair in giftTable)
        {
            if (mDialogInfo.RewardList.ContainsKey(pair.Value.RewardID)
                && pair.Key > cookieNum)
            {
                E2RewardData gf = mDialogInfo.RewardList[pair.Value.RewardID];

                if(gf.IsPartner)
                {
                    starNum = pair.Key - cookieNum;
                    break;
                }
            }
        }
        return starNum;
    }

	 //ポップアップ用      

    //NewMapならMapNoを、その他ならIDを入力
    //_Rareなら宝箱の色を指定
    private IEnumerator PopUpBoardEvent(BOARD_TYPE Type, int MapNo = 0, bool IsChangeState = true, STATE _nextState = STATE.MAIN)
    {
        //滞在時間
        const float StayTime = 0.8f;

        UISprite Board = null;
        UIImageButton CancelButton = null;

        switch (Type)
        {
        case BOARD_TYPE.NEW_MAP:
            Board = CreateNewMapBoard(MapNo);
            break;

        case BOARD_TYPE.GET_STAR:
            Board = CreateGetBoard("SeasonEvent3_GetStarTitle", "SeasonEvent3_GetStarDesc", BoardParts.GetStarList(), out CancelButton, false);
            break;

        case BOARD_TYPE.GET_TREASURE:
            Board = CreateGetBoard("SeasonEvent3_GetTreasureTitle", "SeasonEvent3_GetTreasureDesc", BoardParts.GetTreasureList(), out CancelButton, false);
            break;

        case BOARD_TYPE.GET_STORY:
            Board = CreateGetStoryBoard("Collabo_Tutorial_StoryTitle", "Collabo_Tutorial_StoryDesc", BoardParts.GetStoryList(), out CancelButton, false);
			break;

		case BOARD_TYPE.GET_FAIL_STORY:
			Board = CreateGetFailStoryBoard(out CancelButton);
            break;

        case BOARD_TYPE.FLICK:
            Board = CreateFlickBoard(out CancelButton);
            break;

        case BOARD_TYPE.REWARD:
            Board = CreateRewardTutorialBoard(out CancelButton);
            break;

        default:
            break;
        }

        PlaySE(Res.SOUND_INDEX.SE_BINGO_LAMP, Res.SE_CHANNEL.AUTO, 1.0f);

        float time = 0.0f;
        while (time < 1200.0f / 1000.0f)
        {
            float angle = 65.0f + 180.0f * time;
            if (angle > 180.0f)
            {
                angle = 180.0f;
            }
            // Scale starts near 2.09 at 65 degrees, peaks at 2.2 at 90 degrees and settles at 1
            // once the angle clamps at 180 after about 0.64 seconds; alpha is full after 0.5
            // seconds.
            float scale_rate = 1.0f + 1.2f * Mathf.Sin(Mathf.Deg2Rad * angle);
            float alpha_angle = 180.0f * time;
            if (alpha_angle > 90.0f)
            {
                alpha_angle = 90.0f;
            }
            float alpha_rate = Mathf.Sin(Mathf.Deg2Rad * alpha_angle);

            Board.transform.localScale = Vector3.one * scale_rate;
            Board.color = new Color(1.0f, 1.0f, 1.0f, alpha_rate);

            yield return null;
            time += Time.deltaTime;
        }

        if (Type == BOARD_TYPE.REWARD)
        {
            //下矢印
            {
                TutorialArrow dirctionArrow = Util.CreateGameObject("TutorialArrow", Board.gameObject).AddComponent<TutorialArrow>();
                dirctionArrow.Init(TutorialArrow.STYLE.ARROW , gameObject, true , Def.DIR.DOWN);
                dirctionArrow.transform.localPosition = new Vector3(0.0f, -350.0f, 0.0f);
            }
        }

        List<BoardParts> AnimParts = null;
        List<GameObject> AnimObjList = null;

        Vector3 PrevPartsPos = Vector3.zero;

        if (Type == BOARD_TYPE.GET_STAR)
        {
            AnimParts = new List<BoardParts>(BoardParts.GetStarList());
        }
        else if (Type == BOARD_TYPE.GET_TREASURE)
        {
            AnimParts = new List<BoardParts>(BoardParts.GetTreasureList());
        }
        else if (Type == BOARD_TYPE.GET_STORY)
        {
            AnimParts = new List<BoardParts>(BoardParts.GetStoryList());
        }

        // A second copy of the layout marks which parts get tap-me animations; only GET_STORY
        // builds a balloon for its character part.
        if (AnimParts != null)
        {
            AnimObjList = new List<GameObject>();
            foreach (BoardParts p in AnimParts)
            {
                bool Anime = false;
                if (Type == BOARD_TYPE.GET_STAR)
                {
                    if (p.SpriteName == "10")
                    {
                        Anime = true;
                    }
                }
                else if (Type == BOARD_TYPE.GET_TREASURE)
                {
                    if (p.SpriteName == "11")
                    {
                        Anime = true;
                    }
                }
                else if (Type == BOARD_TYPE.GET_STORY)
                {
                    if (p.SpriteName == "101")
                    {
                        UISsSprite ss = CreateGetStoryCharmAnimation(Board, p);
                        if (ss != null)
                        {
                            AnimObjList.Add(ss.gameObject);
                        }
                    }
                    PrevPartsPos = p.Pos;
                }
                if (Anime)
                {
                    UISsSprite TapMe = Util.CreateGameObject("TapMeAnim", Board.gameObject).AddComponent<UISsSprite>();
                    TapMe.Animation = LoadAnimation(EVENT3_ANIM_INDEX.EVENT3_BOX_TAP_ME);
                    TapMe.depth = mBaseDepth + p.DepthOffset + 7;
                    TapMe.transform.localPosition = p.Pos;
                    TapMe.Play();
                    AnimObjList.Add(TapMe.gameObject);
                }
            }
        }

        //ストーリーは再設定
        if (Type == BOARD_TYPE.GET_STORY && AnimObjList != null && AnimObjList.Count == 1)
        {
            Charm charm = GetTutorialCharmInfo();
            if (charm != null)
            {
                UISsSprite ss = AnimObjList[0].GetComponent<UISsSprite>();
                float height = 0.0f;
                if (ss != null)
                {
                    height = ss.height;
                }

                AnimObjList[0].transform.localPosition = new Vector3(0.0f, PrevPartsPos.y, PrevPartsPos.z) +
                    new Vector3(charm.IconOffset.X, charm.IconOffset.Y - height / 2, 0.0f);
            }
            else
            {
                AnimObjList[0].transform.localPosition = new Vector3(0.0f, PrevPartsPos.y, PrevPartsPos.z);
            }
        }

        if (Type == BOARD_TYPE.GET_FAIL_STORY)
        {
            AnimObjList = CreateGetFailStoryAnimationList(Board);
        }

        yield return new WaitForSeconds(StayTime);

        if (CancelButton != null)
        {
            JellyImageButton cancel_jelly = CancelButton.GetComponent<JellyImageButton>();

            //タップ可能に
            cancel_jelly.SetButtonEnable(true);
            cancel_jelly.Shake();

            //タップ待ち
            while (mEventWait == true)
            {
                yield return null;
            }
        }

        //報酬ボタンだとソートが効かないので戻す
        if (Type == BOARD_TYPE.REWARD)
        {
            mTreasureReward.RestTutorialOrder();
            mTreasureReward.transform.parent = transform;
            NGUITools.SetActive(mTreasureReward.gameObject, false);
            NGUITools.SetActive(mTreasureReward.gameObject, true);
        }

        //大きくしながらフェードアウト、アニメは消す

        if (AnimObjList != null)
        {
            foreach (GameObject obj in AnimObjList)
            {
                Destroy(obj);
            }
        }

        time = 0.0f;
        while (time < 200.0f / 1000.0f)
        {
            float scale_rate = 1.0f + 0.15f * time;
            float alpha_rate = 1.0f * Mathf.Sin(Mathf.Deg2Rad * Mathf.Min((90.0f + 500.0f * time), 180.0f));

            Board.transform.localScale = Vector3.one * scale_rate;
            Board.color = new Color(1.0f, 1.0f, 1.0f, alpha_rate);

            yield return null;
            time += Time.deltaTime;
        }
        Destroy(Board.gameObject);

        //終了
        if (IsChangeState)
        {
            mState.Change(_nextState);
        }

        //タップ待ちのないポップアップはここで抜ける
        if (CancelButton == null)
        {
            mEventWait = false;
        }
    }

    //新マップポップアップ
    private UISprite CreateNewMapBoard(int MapNo)
    {
        UISprite Window = Util.CreateSprite("Board", mFrontPanel.gameObject, atlas);
        Util.SetSpriteInfo(Window, "76", mBaseDepth + 6, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		Window.type = UIBasicSprite.Type.Sliced;
		Window.SetDimensions(580, 250);

        UISprite Filter = Util.CreateSprite("Filter", Window.gameObject, atlas_fade);
        Util.SetSpriteInfo(Filter, "2", mBaseDepth + 5, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		Filter.type = UIBasicSprite.Type.Sliced;
		Filter.SetDimensions(3000, 3000);
		Filter.color = new Color(0f, 0f, 0f, 0.5f);
        NGUITools.AddWidgetCollider(Filter.gameObject);

        UILabel Desc = Util.CreateLabel("Desc", Window.gameObject, font);
        Util.SetLabelInfo(Desc, string.Format(Localization.Get("SeasonEvent3_OpenNewMapDescFormat"), MapNo),
            mBaseDepth + 7, Vector3.zero, 30, 0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(Desc);
        Desc.overflowMethod = UILabel.Overflow.ShrinkContent;
        Desc.SetDimensions(500, 40);

        return Window;
    }

    //宝箱などを取ってきたポップアップ
    private UISprite CreateGetBoard(string title_key, string desc_key, List<BoardParts> list, out UIImageButton CancelButton, bool isNext)
    {
        int base_depth = mBaseDepth + 5;
        UISprite Window = Util.CreateSprite("Board", mFrontPanel.gameObject, atlas);
        Util.SetSpriteInfo(Window, "76", base_depth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		Window.type = UIBasicSprite.Type.Sliced;
		Window.SetDimensions(580, 370);

        UISprite Filter = Util.CreateSprite("Filter", Window.gameObject, atlas_fade);
        Util.SetSpriteInfo(Filter, "2", base_depth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		Filter.type = UIBasicSprite.Type.Sliced;
		Filter.SetDimensions(3000, 3000);
		Filter.color = new Color(0f, 0f, 0f, 0.5f);
        NGUITools.AddWidgetCollider(Filter.gameObject);

        //タイトル
        UISprite TitleWindow = Util.CreateSprite("Title", Window.gameObject, atlas);
        Util.SetSpriteInfo(TitleWindow, "77", base_depth + 1, new Vector3(0.0f, 165.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);

        UILabel Title = Util.CreateLabel("Subject", TitleWindow.gameObject, font);
        Util.SetLabelInfo(Title, Localization.Get(title_key), base_depth + 2, Vector3.zero, 34, 0, 0, UIWidget.Pivot.Center);
		Title.color = Color.white;
        Title.overflowMethod = UILabel.Overflow.ShrinkContent;
        Title.SetDimensions(270, 50);
        
        //タップ促進
        CancelButton = Util.CreateJellyImageButton("Tap", Window.gameObject, atlas_lh);

        string spriteName;
        if (isNext)
        {
            spriteName = "89";
        }
        else
        {
            spriteName = "91";
        }

        Util.SetImageButtonInfo(CancelButton, spriteName, spriteName, spriteName, base_depth + 2, new Vector3(0.0f, -220.0f, 0.0f), Vector3.one);
        Util.AddImageButtonMessage(CancelButton, this.gameObject, "OnPopupBoardCancelPushed", UIButtonMessage.Trigger.OnClick);
        CancelButton.GetComponent<JellyImageButton>().SetButtonEnable(false);
        
        //パーツ作成
        if (list != null)
        {
            GameObject itemButtomBase = Util.CreateGameObject("Map", Window.gameObject);

            foreach (BoardParts p in list)
            {
                UISprite item = Util.CreateSprite("Parts" + list.IndexOf(p), itemButtomBase.gameObject, atlas);
                Util.SetSpriteInfo(item, p.SpriteName, base_depth + (int)p.DepthOffset + 1, p.Pos, Vector3.one, false, UIWidget.Pivot.Center);
                item.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, p.Rot));

                // Locked gate parts get a fixed label like the open count shown on real gates.
                if (p.SpriteName == "31")
                {
                    UILabel NumLabel = Util.CreateLabel("open_num", item.gameObject , font);
                    Util.SetLabelInfo(NumLabel, "6", base_depth + 2 + p.DepthOffset, new Vector3(10, -32, 0), 20, 0, 0, UIWidget.Pivot.Center);
                    NumLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
                    NumLabel.color = Def.DEFAULT_MESSAGE_COLOR;
                    NumLabel.SetDimensions(45, 25);
                }
            }
        }

        //説明文作成(編集対象)
        UILabel Desc = Util.CreateLabel("Desc", Window.gameObject, font);
        Util.SetLabelInfo(Desc, Localization.Get(desc_key), base_depth + 2, new Vector3(0.0f, -125.0f, 0.0f), 24, 0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(Desc);
        Desc.overflowMethod = UILabel.Overflow.ShrinkContent;
        Desc.SetDimensions(500, 40);

        return Window;
    }

    /// <summary>
    /// Flick tutorial board with sample arrows and a cursor animated by MapChangeTutorialEvent,
    /// which stops once the board is destroyed.
    /// </summary>
    private UISprite CreateFlickBoard(out UIImageButton CancelButton)
    {
        int base_depth = mBaseDepth + 5;
        UISprite Window = Util.CreateSprite("Board", mFrontPanel.gameObject, atlas);
        Util.SetSpriteInfo(Window, "76", base_depth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		Window.type = UIBasicSprite.Type.Sliced;
		Window.SetDimensions(580, 370);

        UISprite Filter = Util.CreateSprite("Filter", Window.gameObject, atlas_fade);
        Util.SetSpriteInfo(Filter, "2", base_depth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		Filter.type = UIBasicSprite.Type.Sliced;
		Filter.SetDimensions(3000, 3000);
		Filter.color = new Color(0f, 0f, 0f, 0.5f);
        NGUITools.AddWidgetCollider(Filter.gameObject);

        //タイトル
        UISprite TitleWindow = Util.CreateSprite("Title", Window.gameObject, atlas);
        Util.SetSpriteInfo(TitleWindow, "77", base_depth + 1, new Vector3(0.0f, 165.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);

        UILabel Title = Util.CreateLabel("Subject", TitleWindow.gameObject, font);
        Util.SetLabelInfo(Title, Localization.Get("SeasonEvent3_FlickTitle"), base_depth + 2, Vector3.zero, 34, 0, 0, UIWidget.Pivot.Center);
		Title.color = Color.white;
        Title.overflowMethod = UILabel.Overflow.ShrinkContent;
        Title.SetDimensions(270, 50);
        
        //タップ促進
        CancelButton = Util.CreateJellyImageButton("Tap", Window.gameObject, atlas_lh);
        Util.SetImageButtonInfo(CancelButton, "91", "91", "91", base_depth + 2, new Vector3(0.0f, -220.0f, 0.0f), Vector3.one);
        Util.AddImageButtonMessage(CancelButton, this.gameObject, "OnPopupBoardCancelPushed", UIButtonMessage.Trigger.OnClick);
        CancelButton.GetComponent<JellyImageButton>().SetButtonEnable(false);
        
        //スワイプサンプル
        {
            UISprite TapCursor = Util.CreateSprite("TapCursor", Window.gameObject, atlas_hud);
            Util.SetSpriteInfo(TapCursor, "166", base_depth + 3, new Vector3(0.0f, 40.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);

            UISprite Arrow1 = Util.CreateSprite("Arrow1", Window.gameObject, atlas);
            Util.SetSpriteInfo(Arrow1, "73", base_depth + 2, new Vector3(-150.0f, 40.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
            UISprite Arrow2 = Util.CreateSprite("Arrow2", Window.gameObject, atlas);
            Util.SetSpriteInfo(Arrow2, "20", base_depth + 2, new Vector3(150.0f, 40.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
            Arrow2.gameObject.transform.localRotation = Quaternion.Euler(0, 0, 180);

            UISprite Arrow3 = Util.CreateSprite("Arrow3", Window.gameObject, atlas);
            Util.SetSpriteInfo(Arrow3, "73", base_depth + 2, new Vector3(0.0f, 40.0f + 70.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
            Arrow3.gameObject.transform.localRotation = Quaternion.Euler(0, 0, -90);
            UISprite Arrow4 = Util.CreateSprite("Arrow4", Window.gameObject, atlas);
            Util.SetSpriteInfo(Arrow4, "73", base_depth + 2, new Vector3(0.0f, 40.0f - 70.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
            Arrow4.gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);

            StartCoroutine(MapChangeTutorialEvent(TapCursor, Arrow1, Arrow2));
        }
        

        //説明文作成(編集対象)
        UILabel Desc = Util.CreateLabel("Desc", Window.gameObject, font);
        Util.SetLabelInfo(Desc, Localization.Get("SeasonEvent3_FlickDesc"), mBaseDepth + 7, new Vector3(0.0f, -115.0f, 0.0f), 24, 0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(Desc);
        Desc.overflowMethod = UILabel.Overflow.ShrinkContent;
        Desc.SetDimensions(500, 65);

        return Window;
    }

    /// <summary>
    /// Reward tutorial board that moves the reward view under the front panel with sorting order
    /// 305 so it shows above the filter; PopUpBoardEvent puts it back when the board closes.
    /// </summary>
    private UISprite CreateRewardTutorialBoard(out UIImageButton CancelButton)
    {
        int base_depth = mBaseDepth + 5;
        UISprite Window = Util.CreateSprite("Board", mFrontPanel.gameObject, atlas);
        Util.SetSpriteInfo(Window, "76", base_depth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		Window.type = UIBasicSprite.Type.Sliced;
		Window.SetDimensions(580, 250);
        Window.transform.localPosition = new Vector3(0, 50, 0);

        UISprite Filter = Util.CreateSprite("Filter", Window.gameObject, atlas_fade);
        Util.SetSpriteInfo(Filter, "2", base_depth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		Filter.type = UIBasicSprite.Type.Sliced;
		Filter.SetDimensions(3000, 3000);
		Filter.color = new Color(0f, 0f, 0f, 0.5f);
        NGUITools.AddWidgetCollider(Filter.gameObject);

        UISprite TitleWindow = Util.CreateSprite("Title", Window.gameObject, atlas);
        Util.SetSpriteInfo(TitleWindow, "77", base_depth + 1, new Vector3(0.0f, 100.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);

        UILabel Title = Util.CreateLabel("Subject", TitleWindow.gameObject, font);
        Util.SetLabelInfo(Title, Localization.Get("SeasonEvent3_RewardTutorialTitle"), base_depth + 2, Vector3.zero, 34, 0, 0, UIWidget.Pivot.Center);
		Title.color = Color.white;
        Title.overflowMethod = UILabel.Overflow.ShrinkContent;
        Title.SetDimensions(270, 50);

        CancelButton = Util.CreateJellyImageButton("Tap", Window.gameObject, atlas_lh);
        Util.SetImageButtonInfo(CancelButton, "91", "91", "91", base_depth + 2, new Vector3(0.0f, -200.0f, 0.0f), Vector3.one);
        Util.AddImageButtonMessage(CancelButton, this.gameObject, "OnPopupBoardCancelPushed", UIButtonMessage.Trigger.OnClick);
        CancelButton.GetComponent<JellyImageButton>().SetButtonEnable(false);

        UILabel Desc = Util.CreateLabel("Desc", Window.gameObject, font);
        Util.SetLabelInfo(Desc, Localization.Get("SeasonEvent3_RewardTutorialDesc"), mBaseDepth + 7, new Vector3(0.0f, 0.0f, 0.0f), 24, 0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(Desc);
        Desc.overflowMethod = UILabel.Overflow.ShrinkContent;
        Desc.SetDimensions(500, 65);

        mTreasureReward.transform.parent = mFrontPanel.transform;
        mTreasureReward.SetTutorialOrder(305);
        NGUITools.SetActive(mTreasureReward.gameObject, false);
        NGUITools.SetActive(mTreasureReward.gameObject, true);

        return Window;
    }

    //コラボチュートリアル専用
    private UISprite CreateGetStoryBoard(string title_key, string desc_key, List<BoardParts> list, out UIImageButton CancelButton, bool isNext)
    {
        int base_depth = mBaseDepth + 5;
        UISprite Window = Util.CreateSprite("Board", mFrontPanel.gameObject, atlas);
        Util.SetSpriteInfo(Window, "76", base_depth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		Window.type = UIBasicSprite.Type.Sliced;
		Window.SetDimensions(580, 400);

        UISprite Filter = Util.CreateSprite("Filter", Window.gameObject, atlas_fade);
        Util.SetSpriteInfo(Filter, "2", base_depth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		Filter.type = UIBasicSprite.Type.Sliced;
		Filter.SetDimensions(3000, 3000);
		Filter.color = new Color(0f, 0f, 0f, 0.5f);
        NGUITools.AddWidgetCollider(Filter.gameObject);

        //タイトル
        UISprite TitleWindow = Util.CreateSprite("Title", Window.gameObject, atlas);
        Util.SetSpriteInfo(TitleWindow, "77", base_depth + 1, new Vector3(0.0f, 185.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);

        UILabel Title = Util.CreateLabel("Subject", TitleWindow.gameObject, font);
        Util.SetLabelInfo(Title, Localization.Get(title_key), base_depth + 2, Vector3.zero, 34, 0, 0, UIWidget.Pivot.Center);
        Title.color = Color.white;
        Title.overflowMethod = UILabel.Overflow.ShrinkContent;
        Title.SetDimensions(270, 50);

        //タップ促進
        CancelButton = Util.CreateJellyImageButton("Tap", Window.gameObject, atlas_lh);

        string spriteName;
        if (isNext)
        {
            spriteName = "89";
        }
        else
        {
            spriteName = "91";
        }

        Util.SetImageButtonInfo(CancelButton, spriteName, spriteName, spriteName, base_depth + 2, new Vector3(0.0f, -240.0f, 0.0f), Vector3.one);
        Util.AddImageButtonMessage(CancelButton, this.gameObject, "OnPopupBoardCancelPushed", UIButtonMessage.Trigger.OnClick);
        CancelButton.GetComponent<JellyImageButton>().SetButtonEnable(false);
        
        //パーツ作成
        if (list != null)
        {
            GameObject itemButtomBase = Util.CreateGameObject("Map", Window.gameObject);
            List<UISprite> _valList = new List<UISprite>();
            foreach (BoardParts p in list)
            {
                string spriteName2 = p.SpriteName;
                if(p.SpriteName == "101")
                {
                    Charm charm = GetTutorialCharmInfo();
                    if (charm == null)
                    {
                        continue;
                    }
                    spriteName2 = charm.SpriteName;
                }

                UISprite item = Util.CreateSprite("Parts" + list.IndexOf(p), itemButtomBase.gameObject, atlas);
                Util.SetSpriteInfo(item, spriteName2, base_depth + (int)p.DepthOffset + 1, p.Pos, Vector3.one, false, UIWidget.Pivot.Center);
                item.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, p.Rot));
                _valList.Add(item);
            }
            if(_valList.Count == 1)
            {
                _valList[0].transform.localPosition = new Vector3(0,_valList[0].transform.localPosition.y,_valList[0].transform.localPosition.z);
            }
        }
        
        //説明文作成(編集対象)
        UILabel Desc = Util.CreateLabel("Desc", Window.gameObject, font);
        Util.SetLabelInfo(Desc, Localization.Get(desc_key), base_depth + 2, new Vector3(0.0f, -145.0f, 0.0f), 24, 0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(Desc);
        Desc.overflowMethod = UILabel.Overflow.ShrinkContent;
        Desc.SetDimensions(500, 40);

        return Window;
    }

    //タップに失敗した場合専用
    private UISprite CreateGetFailStoryBoard(out UIImageButton CancelButton)
    {
        int base_depth = mBaseDepth + 5;
        UISprite Window = Util.CreateSprite("Board", mFrontPanel.gameObject, atlas);
        Util.SetSpriteInfo(Window, "76", base_depth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		Window.type = UIBasicSprite.Type.Sliced;
		Window.SetDimensions(580, 370);

        UISprite Filter = Util.CreateSprite("Filter", Window.gameObject, atlas_fade);
        Util.SetSpriteInfo(Filter, "2", base_depth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		Filter.type = UIBasicSprite.Type.Sliced;
		Filter.SetDimensions(3000, 3000);
		Filter.color = new Color(0f, 0f, 0f, 0.5f);
        NGUITools.AddWidgetCollider(Filter.gameObject);
        
        //パーツ作成        
        string SpriteName = null;
		int openStar = 0;
		if( mFailStoryTargetCharm != null )
		{
            SpriteName = mFailStoryTargetCharm.SpriteName;
			openStar = mFailStoryTargetCharm.OpenNum;
		}
        UISprite TargetImage = Util.CreateSprite("TargetImage", Window.gameObject, atlas);
        Util.SetSpriteInfo(TargetImage, SpriteName, base_depth + 1, new Vector3(0, 0, 0), Vector3.one, false, UIWidget.Pivot.Center);
        
        //説明文作成(編集対象)
		string param = string.Format(Localization.Get("Collabo_Tutorial_FailStory"), openStar);
        UILabel Desc = Util.CreateLabel("Desc", Window.gameObject, font);
        Util.SetLabelInfo(Desc, param, base_depth + 2, new Vector3(0.0f, -125.0f, 0.0f), 24, 0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(Desc);
        Desc.overflowMethod = UILabel.Overflow.ShrinkContent;
        Desc.SetDimensions(500, 40);

		CancelButton = Util.CreateJellyImageButton("Cansel", Window.gameObject, atlas_lh);
        Util.SetImageButtonInfo(CancelButton, "91", "91", "91", base_depth + 2, new Vector3(0.0f, -220.0f, 0.0f), Vector3.one);
        Util.AddImageButtonMessage(CancelButton, this.gameObject, "OnPopupBoardCancelPushed", UIButtonMessage.Trigger.OnClick);
		CancelButton.GetComponent<JellyImageButton>().SetButtonEnable(false);

        return Window;
    }

	//Tutorial用バルーンアニメ
	private List<GameObject> CreateGetFailStoryAnimationList(UISprite Board)
	{
        int base_depth = mBaseDepth + 5;
        
		List<GameObject> list = new List<GameObject>();
		
		//バルーンの判別のみ他と違う
		int collaboID = 0;
		Vector3 pos = Vector3.zero;

        if (mFailStoryTargetCharm != null)
        {
			collaboID = mFailStoryTargetCharm.CollaboID;
            pos = new Vector3(mFailStoryTargetCharm.IconOffset.X, mFailStoryTargetCharm.IconOffset.Y, 0);
			mFailStoryTargetCharm = null;
        }

		UISsSprite ballon = Util.CreateGameObject("TapMeBaloonAnim" , Board.gameObject).AddComponent<UISsSprite>();
        ballon.Animation = LoadBallonAnimation(collaboID, STORY_BALLON_TYPE.CLOSE);
        ballon.depth = base_depth + 2;
		ballon.transform.localPosition = Vector3.zero + pos - new Vector3(0, (ballon.height / 2.0f), 0);
		SetBallonAnimationScale(ballon.gameObject);
        ballon.Play();

		list.Add( ballon.gameObject );

        return list;
    }

	/// <summary>
	/// Returns the collaboration character with the lowest OpenNum across all maps, keeping the
	/// first on ties; characters with OpenNum 999 or more are never chosen.
	/// </summary>
	private Charm GetTutorialCharmInfo()
    {
		Charm result = null;
		int starnum = 999;
        foreach (Map m in mDialogInfo.MapList)
        {
			foreach(Charm charm in m.CharmList)
			{
				if(charm.CollaboID == 0)
				{
					continue;
				}
				
				if(charm.OpenNum < starnum )
				{
					result = charm;
					starnum = charm.OpenNum;
				}			
			}
		}
        return result;
    }

	private UISsSprite CreateGetStoryCharmAnimation(UISprite Board, BoardParts p)
	{
		UISsSprite ret = null;
        Charm charm = GetTutorialCharmInfo();
        if (charm != null)
        {
            ret = Util.CreateGameObject("TapMeAnim", Board.gameObject).AddComponent<UISsSprite>();
            ret.Animation = LoadBallonAnimation(charm.CollaboID, STORY_BALLON_TYPE.TAP);
            ret.depth = mBaseDepth + (int)p.DepthOffset + 7;
            ret.transform.localPosition = p.Pos + new Vector3(charm.IconOffset.X, charm.IconOffset.Y - ret.height / 2f, 0);
            SetBallonAnimationScale(ret.gameObject);
            ret.Play();            
        }
		return ret;
	}
	
    //星入手チュートリアル
    private IEnumerator GetStarTutorialEvent()
    {
        yield return new WaitForSeconds(0.3f);

        //効果音再生
        mEventWait = true;
        StartCoroutine(PopUpBoardEvent(BOARD_TYPE.GET_STAR, 0, false, STATE.MAIN));

        while (mEventWait)
        {
            yield return null;
        }

        //ボタン押下
        yield return new WaitForSeconds(0.3f);

        mState.Change(STATE.MAIN);
        yield break;
    }

    //報酬ウィンドウチュートリアル
    private IEnumerator GetRewardTutorialEvent()
    {
        yield return new WaitForSeconds(0.3f);

        //効果音再生
        mEventWait = true;
        StartCoroutine(PopUpBoardEvent(BOARD_TYPE.REWARD, 0, false, STATE.MAIN));

        while (mEventWait)
        {
            yield return null;
        }

        //ボタン押下
        yield return new WaitForSeconds(0.3f);

        mState.Change(STATE.MAIN);
        yield break;
    }

	/// <summary>
	/// Fades the button's sprite out over 0.25 seconds and then destroys it.
	/// </summary>
	private IEnumerator DisableSkipButton( UIImageButton button )
	{
		float angle = 0;
		while( angle < 90 )
		{
            angle += Time.deltaTime * 360f;
            if (angle > 90)
            {
                angle = 90;
            }
			float s = 1 - Mathf.Sin( angle * Mathf.Deg2Rad );
            button.target.alpha = s;
			
			yield return 0;
		}

        Destroy(button.gameObject);
	}

    //ストーリー入手チュートリアル
    private IEnumerator GetStoryTutorialEvent()
    {
        yield return new WaitForSeconds(0.3f);

        //効果音再生
        mEventWait = true;
        StartCoroutine(PopUpBoardEvent(BOARD_TYPE.GET_STORY, 0, false, STATE.MAIN));

        while (mEventWait)
        {
            yield return null;
        }
		
        //ボタン押下
        yield return new WaitForSeconds(0.3f);

        mState.Change(STATE.MAIN);
		// Marks the story tutorial done only after the board is closed, so it shows again if the
		// dialog closes before the tap.
		mCollaboPackage.DoneStoryTutorial();
        yield break;
    }

    //失敗した際のストーリー説明チュートリアル
    private IEnumerator GetFailStoryTutorialEvent()
    {
        yield return new WaitForSeconds(0.3f);

        //効果音再生
        mEventWait = true;
        StartCoroutine(PopUpBoardEvent(BOARD_TYPE.GET_FAIL_STORY, 0, false, STATE.MAIN));

        while (mEventWait)
        {
            yield return null;
        }

        //ボタン押下
        yield return new WaitForSeconds(0.3f);

        mState.Change(STATE.MAIN);
        yield break;
    }

    //ゲーム終了時
    private IEnumerator CompleteEvent()
    {
        yield return new WaitForSeconds(0.3f);

        PlaySE(Res.SOUND_INDEX.SE_BINGO_COMP, Res.SE_CHANNEL.AUTO, 1.0f);

        UISsSprite comp = Util.CreateGameObject("GateOpenAnim", mFrontPanel.gameObject).AddComponent<UISsSprite>();
		comp.Animation = LoadAnimation(EVENT3_ANIM_INDEX.EVENT3_COMPLETE);
        comp.depth = mBaseDepth + 5;
        comp.PlayCount = 1;
        comp.Play();

        while (comp.IsAnimationFinished() == false)
        {
            yield return null;
        }
        Destroy(comp.gameObject);

        mState.Change(STATE.MAIN);

        yield break;
    }
    #endregion
}
