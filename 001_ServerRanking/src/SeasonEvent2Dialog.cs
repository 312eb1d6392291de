/*
 * Runs a paged event map dialog: Init reads the save data and dialog data to decide which
 * celebration events are pending, Start loads the theme atlas and picks the page to show,
 * BuildDialog creates the fixed UI, and Update drives a state machine that builds the map, starts
 * the music, slides the dialog in and plays each pending event before settling in MAIN. The
 * pending events are coroutines chosen one at a time in EVENT_ROOT from shared mb* flags. Each
 * coroutine clears its own flag and returns to EVENT_ROOT, so the events play in sequence. In MAIN
 * the player flicks between pages, opens stage dialogs through a callback, or opens how-to and
 * special-sale dialogs. Closing slides the dialog out and passes through the TERM states, which
 * fade the music, call the closed callback and destroy the object. Init must run before Start,
 * which reads mEventInfo and mSave, and BuildDialog relies on the atlas and font that Start loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class SeasonEvent2Dialog : DialogBase
{
	/// <summary>
	/// Direction of a page turn. MAIN sets it through UpdatePageNo from the flick direction, and
	/// MAP_CHANGE reads it to start ChangeMap.
	/// </summary>
	private enum CHANGE_TYPE
	{
		PREV = 0,
		NEXT = 1,
	}

	/// <summary>
	/// Chooses whether the alpha curve in CreateFade rises from 0 to 1 or falls from 1 to 0.
	/// </summary>
	private enum FADE_TYPE
	{
		IN = 0,
		OUT = 1,
	}

	public delegate void OnDialogClosed();
	/// <summary>
	/// DispStageDialog calls this with the level's StageNo, ID, LimitTimesOrMoves and
	/// NoticeStageNo, in that order.
	/// </summary>
	public delegate void CreateStageDialog(int stage, int displayStageNumber, int limitTimesOrMoves, int _noticeStageNo);

	/// <summary>
	/// CreateMap divides mRouteRect into a grid of 6 columns by 5 rows. With the 600x500 rect each
	/// cell is 100x100 units, and charms, roads and stage buttons are centred in cells.
	/// </summary>
	private const int ROAD_BLOCK_WIDTH  = 6;
	private const int ROAD_BLOCK_HEIGHT = 5;

	private SeasonEventInfo                   mEventInfo;
	private SeasonEvent2DialogInfo            mDialogInfo;
	private Event2SaveData                   mSave;
	/// <summary>
	/// Index of the page on screen. It can differ from mSave.PlayablePage when the player flicks
	/// back to earlier pages, or while a course-clear event still shows the page just finished.
	/// </summary>
	private int                              mSelectPageNo;
	private GameObject                       mMapBase;
	private GameObject                       mPage;
	private GameObject                       mDifficulty;
	private GameObject                       mInfoObject;
	private UILabel                          mInfoDesc;
	private UILabel                          mStarNum;
	private UISprite                         mStarComp;
	private List<UISprite>                   mPrizeIcon;
	private UISprite                         mStampedPrize;
	private UISprite                         mNextPrize;
	private UISprite                         mArrowPrize;
	private List<UISprite>                   PageBallList;
	private JALTAROImage                         atlas = null;
	private UIFont                           font = null;
	/// <summary>
	/// The flags from here to mbNoGetKeyTutorial mark pending events. Init sets them. EVENT_ROOT
	/// tests them in a fixed priority order, and each event coroutine clears its own flag before it
	/// returns to EVENT_ROOT.
	/// </summary>
	private bool                             mbStageRelief;
	private bool                             mbStarComp;
	private bool                             mbCourseClear;
	private bool                             mbGoal;
	private bool                             mbItemGet;
	private bool                             mbPartnerGet;
	private bool                             mbReliefPartner;
	private bool                             mbNoGetKeyTutorial;
	/// <summary>
	/// Set by NoKeyEvent. The next MAIN frame clears it and opens the stage dialog for the playable
	/// level.
	/// </summary>
	private bool                             mForcePlay;
	/// <summary>
	/// A second lock sprite that CreateMap lays over the newly unlocked stage button during a
	/// relief event. StageReliefEvent flashes it, destroys it and clears this reference.
	/// </summary>
	private UISprite                         mDeleteLock;
	private List<GiftItem>                   mGiftItemList;

    /// <summary>
    /// One-shot request to open the how-to on the first MAIN frame. Init sets it from its firstPlay
    /// argument.
    /// </summary>
    private bool mFirstPlay;
    /// <summary>
    /// True while the reward tutorial is not yet done. MAIN plays NoticeRewardEffect once and
    /// clears the flag.
    /// </summary>
    private bool mNoticeReward;
    /// <summary>
    /// Set by OnSkipPushed. NoticeRewardEffect watches it to end the animation early.
    /// </summary>
    private bool mSkipNoticeReward;

    /// <summary>
    /// True only on MAIN frames where no one-shot action started. UpdateSpecialSaleButton reads it
    /// before it shows or hides the sale button.
    /// </summary>
    private bool mSpecialSaleUpdateEnable;

    private WebViewDialog mHowToDialog;
	private ConfirmDialog mConfirmDialog;
    /// <summary>
    /// Angle from 0 to 90 degrees that drives the slide-in and slide-out curve in MAP_ENTER and
    /// MAP_LEAVE.
    /// </summary>
    private float mEnterAngle;
    private UIImageButton mAppealButton;
	/// <summary>
	/// State machine that Update runs. Most transitions use Change; handlers that interrupt the
	/// flow use Reset.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(SeasonEvent2Dialog.STATE.INIT);
	/// <summary>
	/// Map area in dialog-local units: x from -300, y from 250, 600 wide and 500 high. Its width
	/// also sets how far pages slide in MapChangeEvent.
	/// </summary>
	private Rect mRouteRect = new Rect(-300, 250, 600, 500);
    private Vector3 MAP_BASE_POS = new Vector3(0, -40, 0);
    /// <summary>
    /// Logical screen size cached in Awake. It is used to space the page balls and to size the fade
    /// sprite.
    /// </summary>
    private Vector2 mLogScreen = Vector2.zero;

    /// <summary>
    /// Accumulated horizontal drag in MAIN. A page turn fires once its magnitude passes
    /// mFlickAngleThreshold, and UpdatePageNo resets it.
    /// </summary>
    private float mFlickAngle;
    /// <summary>
    /// Each unit of touch movement adds 0.05, so with the default of 5 a page turns after about 100
    /// units of drag in one direction.
    /// </summary>
    public float mFlickAngleThreshold = 5f;

    private bool mImmediateOpen;

    /// <summary>
    /// Time when the music stop began. INIT_SOUND and TERM_SOUND wait 0.5 s from this point before
    /// they continue.
    /// </summary>
    private float mBgmWaitTime;
    private const int BGM_CHANNEL = 0;

    /// <summary>
    /// The icon mat and icon in the info bar. SetInfoDescText creates them lazily, only while they
    /// are null.
    /// </summary>
    private UISprite NextItemSheet;
    private UISprite NextItem;

    /// <summary>
    /// The normal flow is INIT, MAP_READY, INIT_SOUND, then MAP_ENTER or EVENT_ROOT, the EVENT_*
    /// states, and MAIN. Closing goes MAP_LEAVE, then TERM after OnCloseFinished, then TERM_SOUND
    /// and TERM_END. WAIT, STAGE_READY, REWARD, ANIME_WAIT and the HOWTO states idle until a
    /// callback or coroutine moves on.
    /// </summary>
    public enum STATE
	{
		INIT = 0,
		INIT_SOUND,

        MAIN,
		WAIT,
		ANIME_WAIT,

		STAGE_READY,

		MAP_CHANGE,
		MAP_CHANGING,
		MAP_READY,
        MAP_ENTER,
        MAP_LEAVE,

        EVENT_ROOT,
		EVENT_PLAY,
		EVENT_RELIEF,
		EVENT_STAR_COMP,
		EVENT_COURSE_CLEAR,
		EVENT_RELIEF_PARTNER,
		EVENT_ITEM_GET,
		EVENT_PARTNER_GET,
		EVENT_GOAL,
        EVENT_NOKEY,

        REWARD,

        HOWTO_READY,
		HOWTO_WATCH,
		HOWTO_ERROR,

        TERM,
		TERM_SOUND,
		TERM_END,
    }

    /// <summary>
    /// Called once in TERM_END, just before the dialog destroys itself.
    /// </summary>
    private SeasonEvent2Dialog.OnDialogClosed mCallback = null;
	/// <summary>
	/// Set through SetCreateStageDialogCallback. DispStageDialog invokes it to open the stage
	/// dialog.
	/// </summary>
	private CreateStageDialog mCreateStageDialogCallback = null;
	/// <summary>
	/// Forwarded the result when a stage dialog that SetStageDialogClosedCallback attached to is
	/// closed.
	/// </summary>
	private LevelInfoDialog.OnDialogClosed mStageDialogClosedCallback = null;
	private CHANGE_TYPE mChangeType;
	private UISprite mFade;

    private const float START_EXTEND_BUTTUON_X = 320f;  // 拡張ボタンのベース位置
	private const float START_EXTEND_BUTTUON_Y = 537f;  // 拡張ボタンのベース位置

	/// <summary>
	/// Sprite keys for the page number. CreatePage indexes them with mSelectPageNo+1, so page 0
	/// uses the second entry, and the ten entries cover page indices 0 through 8.
	/// </summary>
	private static string[] PageNoTbl   = { "19", "20", "21", "22", "23", "24", "25", "26", "27", "28" };
	/// <summary>
	/// Sprite keys for the difficulty bar. CreateDifficulty clamps the map's Difficulty to 5 before
	/// indexing, so any higher value reuses the last key.
	/// </summary>
	private static string[] DifficultyTbl = { "46", "46", "47", "48", "49", "50" };

    private SeasonEvent2Animation _seasonEvent2Animation;

	/// <summary>
	/// Releases the shared event animations and the EVENT image group that Start loaded its atlas
	/// into.
	/// </summary>
	void OnDestroy()
	{		
		SeasonEvent2Animation.UnLoadAllAnimation();

		SDGraphics.UnloadImages(Res.IMAGE.EVENT);
	}

	/// <summary>
	/// Sets the inherited immediate-open flag and caches the logical screen size before Start and
	/// BuildDialog use it.
	/// </summary>
	private void Awake()
	{
		mOpenImmediate = true;
		mLogScreen = Util.LogScreenSize();
	}

	/// <summary>
	/// Loads the theme atlas from a path built twice from the theme name: a theme named Foo gives
	/// "Animation/Foo/FooAtlas". It also loads the font and the animation helper, then chooses
	/// mSelectPageNo from the save data before it calls the base Start.
	/// </summary>
	public override void Start()
	{
        EventThemeData event_theme = SingletonMonoBehaviour<GameMain>.Instance.GetEventThemeData(mEventInfo.eventBaseInfo);
        string imageFileName =
                string.Format("Animation/{0}/{1}Atlas",
                                event_theme.Name,
                                event_theme.Name);

        atlas = SDGraphics.LoadImage(Res.IMAGE.EVENT, imageFileName, true);
		font  = SDGraphics.LoadFont();

		_seasonEvent2Animation = new SeasonEvent2Animation(imageFileName);

		// 引数からの情報を元に初期値をセット
		if(mSave != null)
		{
			// On a course clear, Init has already advanced PlayablePage. GetClearStage steps back
			// one level to the page just finished, so that page is shown first and
			// CourseClearEvent can slide on to the new one.
			if(mbCourseClear)
			{
				int ClearPageNo  = 0;
				int ClearStageNo = 0;
				GetClearStage(ref ClearPageNo, ref ClearStageNo);
				mSelectPageNo    = ClearPageNo;
			}
			else
			if(mbStageRelief || !mSave.LastPlayFlag)
			{
				// A stage just unlocked, or no recorded last play: show the page the player can
				// play now.
				mSelectPageNo    = mSave.PlayablePage;
			}
			else
			{
				// Return to the page of the last played stage. The flag is consumed here so the
				// next opening falls back to PlayablePage.
				mSelectPageNo    = mSave.LastPlayPage;
                mSave.LastPlayFlag = false;
            }
		}

		// 親クラスのStartを呼んで終わり
		base.Start();
	}

	/// <summary>
	/// Calls the base update, runs one step of the state machine and then calls mState.Update.
	/// MAP_ENTER and MAP_LEAVE use mState.IsChanged to reset mEnterAngle on their first frame.
	/// </summary>
	public override void Update()
	{
		base.Update();

		switch(mState.GetStatus())
		{
		// Stops the current music at once when opening immediately, or with a 0.5 s fade
		// otherwise. The map is then built in MAP_READY before the event music starts.
		case STATE.INIT:
            mGame.Sound.StopMusic(BGM_CHANNEL, mImmediateOpen ? 0f : 0.5f, true);
            mBgmWaitTime = Time.realtimeSinceStartup;

            mGame.mNeedReplayBGMAtMap = true;
			mState.Change(STATE.MAP_READY);
			break;
        // When the dialog slides in, this waits for the 0.5 s fade to end before it starts the
        // event music. An immediate open skips both the wait and the slide and goes straight to
        // EVENT_ROOT.
        case STATE.INIT_SOUND:
            if (!mImmediateOpen && Time.realtimeSinceStartup - mBgmWaitTime < 0.5f)
            {
                break;
            }

			mGame.Sound.PlayMusic("Sound/event2.mp3", BGM_CHANNEL, true, true);
			mGame.Sound.SetMusicVolume(1.0f, BGM_CHANNEL);

            if(mImmediateOpen)
            {
			    mState.Change(STATE.EVENT_ROOT);
            }
            else
            {
                mState.Change(STATE.MAP_ENTER);
            }
			break;

		// Picks the next pending event in priority order: relief, star complete, item get, partner
		// get, course clear, relief partner, goal, no-key tutorial. Each event returns here after
		// clearing its flag, so all pending events play in that order. Only when none is left is
		// the info bar refreshed and MAIN entered. CourseClearEvent can set mbReliefPartner, which
		// is tested after it, so that event follows next.
		case STATE.EVENT_ROOT:
			if(mbStageRelief)
			{
				mState.Change(STATE.EVENT_RELIEF);
			}
			else
			if(mbStarComp)
			{
				mState.Change(STATE.EVENT_STAR_COMP);
			}
			else
			if(mbItemGet)
			{
				mState.Change(STATE.EVENT_ITEM_GET);
			}
			else
			if(mbPartnerGet)
			{
				mState.Change(STATE.EVENT_PARTNER_GET);
			}
			else
			if(mbCourseClear)
			{
				mState.Change(STATE.EVENT_COURSE_CLEAR);
			}
			else
			if(mbReliefPartner)
			{
				mState.Change(STATE.EVENT_RELIEF_PARTNER);
			}
			else
			if(mbGoal)
			{
				mState.Change(STATE.EVENT_GOAL);
			}
			else
			if(mbNoGetKeyTutorial)
			{
				mState.Change(STATE.EVENT_NOKEY);
			}
			else
			{
                UpdateInfoDesc();
				mState.Change(STATE.MAIN);
			}
			break;

		// Each EVENT_* case switches to EVENT_PLAY before it starts its coroutine, so the
		// coroutine is started exactly once. EVENT_PLAY idles until the coroutine changes the
		// state.
		case STATE.EVENT_RELIEF:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(StageReliefEvent());
			break;

		case STATE.EVENT_STAR_COMP:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(StarCompleteEvent());
			break;

		case STATE.EVENT_COURSE_CLEAR:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(CourseClearEvent());
			break;

		case STATE.EVENT_RELIEF_PARTNER:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(ReliefPartnerEvent());
			break;

		case STATE.EVENT_ITEM_GET:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(ItemGetEvent());
			break;

		case STATE.EVENT_PARTNER_GET:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(PartnerGetEvent());
			break;

		case STATE.EVENT_GOAL:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(GoalEvent());
			break;

		case STATE.EVENT_NOKEY:
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(NoKeyEvent());
			break;

		case STATE.EVENT_PLAY:
			break;

        // At most one one-shot action starts per frame, in this order: how-to, reward notice,
        // forced play. The sale button may show only on a frame where none of them started.
        case STATE.MAIN:
            mSpecialSaleUpdateEnable = false;
            if(mFirstPlay)
            {
                OnHowToButtonPushed(null);
                mFirstPlay = false;
            }
            else
            if(mNoticeReward)
            {
                // NoticeRewardEffect moves the state to ANIME_WAIT itself, so MAIN stops running
                // until the animation ends.
                StartCoroutine("NoticeRewardEffect");
                mNoticeReward = false;
            }
            else
            if(mForcePlay)
			{
				// ステージ起動
				mForcePlay = false;
				// Opens the stage dialog for the playable level on the selected page, as
				// NoKeyEvent requested.
				DispStageDialog(mSave.PlayableLevel);
			}
            else
            {
                mSpecialSaleUpdateEnable = true;
            }

			// フリックでマップページ変更
			if(mGame.mTouchWasDrag)
			{
				// A rightward drag gives a positive diff.x, which lowers mFlickAngle and turns to
				// the previous page. A leftward drag turns to the next page. For example, 120
				// units of rightward drag gives -6, which passes -5 and calls UpdatePageNo(PREV).
				var diff = mGame.mTouchPos - mGame.mTouchPosOld;
				mFlickAngle -= diff.x * 0.05f;
				if(mFlickAngle < -mFlickAngleThreshold)
				{
					if(mSelectPageNo > 0)
					{
						UpdatePageNo(CHANGE_TYPE.PREV);
					}
				}
				else
				if(mFlickAngle > mFlickAngleThreshold)
				{
					// A next page needs the player to have reached page 1 or later. UpdatePageNo
					// still clamps at the last page, where it returns false and the state stays
					// MAIN.
					if(mSave.PlayablePage > 0 && mSelectPageNo < mSave.StageData.Count)
					{
						UpdatePageNo(CHANGE_TYPE.NEXT);
					}
				}
			}
			else
			{
				// Releasing the touch discards any partial flick, so each page turn needs a fresh
				// drag.
				mFlickAngle = 0;
			}
			break;

		// Starts the slide coroutine and parks in MAP_CHANGING. ChangeMap returns the state to
		// MAIN after 0.5 s.
		case STATE.MAP_CHANGE:
			switch(mChangeType)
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

		// Idle states. An external dialog callback or a running coroutine moves them on.
		case STATE.WAIT:
		case STATE.ANIME_WAIT:
		case STATE.STAGE_READY:
		case STATE.MAP_CHANGING:
		case STATE.REWARD:
			break;

		// Builds the map, page label, difficulty, star counter and page balls for mSelectPageNo,
		// destroying any previous map root first, then goes on to start the music.
		case STATE.MAP_READY:
			GameObjectDestroy(ref mMapBase);
			
			mMapBase    = CreateMap();
			mPage       = CreatePage();
			mDifficulty = CreateDifficulty();
			CreateStarCounter();
			CreatePageBall();
			
			mState.Change(STATE.INIT_SOUND);
			break;

        case STATE.MAP_ENTER:
            if(mState.IsChanged())
            {
                mEnterAngle = 0;
            }

            mEnterAngle += Time.deltaTime * 180;
            if(mEnterAngle >= 90)
            {
                mEnterAngle = 90;
			    mState.Change(STATE.EVENT_ROOT);
            }
			// x = (1 - sin(angle)) * -1024. At 0 degrees it is -1024, the off-screen start that
			// Init set; at 45 degrees about -300; at 90 degrees 0. The angle grows 180 degrees per
			// second, so the slide takes 0.5 s.
			float EnterPosX = (1.0f - Mathf.Sin(mEnterAngle * Mathf.Deg2Rad)) * (-1024);
			gameObject.transform.localPosition = new Vector3(EnterPosX, 0, 0);
            break;

        // Runs the slide-in curve backwards from 90 to 0 degrees, in 0.5 s. At 0 degrees it resets
        // to MAIN and calls Close, and OnCloseFinished later moves the state on to TERM.
        case STATE.MAP_LEAVE:
            if(mState.IsChanged())
            {
                mEnterAngle = 90;
            }

            mEnterAngle -= Time.deltaTime * 180;
            if(mEnterAngle <= 0)
            {
                mEnterAngle = 0;
			    mState.Reset(STATE.MAIN, true);
			    Close();
            }

            float LeavePosX = (1.0f - Mathf.Sin(mEnterAngle * Mathf.Deg2Rad)) * (-1024);
			gameObject.transform.localPosition = new Vector3(LeavePosX, 0, 0.1f);
            break;

		// Waits until the web view dialog reports it is open before loading the URL. If that
		// dialog is gone, it goes back to MAIN. The early return also skips mState.Update for that
		// frame.
		case STATE.HOWTO_READY:
			{
				if (mHowToDialog == null)
				{
					mState.Reset(STATE.MAIN, true);
					break;
				}

				if (!mHowToDialog.IsOpend)
				{
					return;
				}

                // Loads the page only after the dialog is open, then parks in HOWTO_WATCH until a
                // close callback returns to MAIN.
                OnHowToWebView();

				mState.Reset(STATE.HOWTO_WATCH, true);
            }
            break;

        case STATE.HOWTO_WATCH:
        case STATE.HOWTO_ERROR:
            break;

        // Fades the music over 0.5 s, waits for the fade in TERM_SOUND, then in TERM_END invokes
        // the closed callback and destroys the dialog.
        case STATE.TERM:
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
			if(mCallback != null)
			{
				mCallback();
			}
            Destroy(gameObject);
            break;
        }

		mState.Update();
	}

	private bool IsPlayEvent()
	{
		return mbStageRelief || mbStarComp || mbCourseClear || mbItemGet;
	}

	/// <summary>
	/// Stores the event data and works out every pending event flag from the save state. Some
	/// branches update the save data itself through UpdatePlayData. It must be called before Start,
	/// and it also places the dialog on screen or off to the left depending on immediateOpen.
	/// </summary>
	public void Init(SeasonEventInfo ev, SeasonEvent2DialogInfo sedi, Event2SaveData  esd, List<GiftItem> giList, bool immediateOpen, bool firstPlay = false)
	{
		mEventInfo  = ev;
		mDialogInfo = sedi;
		mSave       = esd;
		mGiftItemList = giList;

		// The no-key tutorial fires when its save flag is not yet set and the playable level is
		// cleared with fewer keys than its ReliefNo. It also needs the playable page not to be the
		// last page and the playable level not to be the last level of its page.
		if(!mSave.flagTable.IsEnable(Event2SaveData.FLAG_INDEX.Tut_NotGetKey) && mSave.StageData[mSave.PlayablePage][mSave.PlayableLevel].Clear && mSave.StageData[mSave.PlayablePage][mSave.PlayableLevel].Key < mDialogInfo.MapInfoList[mSave.PlayablePage].LevelInfoList[mSave.PlayableLevel].ReliefNo && mSave.PlayablePage != mDialogInfo.MapInfoList.Count-1 && mSave.PlayableLevel != mDialogInfo.MapInfoList[mSave.PlayablePage].LevelInfoList.Count-1)
		{
			mbNoGetKeyTutorial = true;
		}

		// A cleared level with enough keys advances play. If it is not the last level on its page,
		// the next level unlocks with a relief event.
		if(mSave.StageData[mSave.PlayablePage][mSave.PlayableLevel].Clear && mSave.StageData[mSave.PlayablePage][mSave.PlayableLevel].Key >= mDialogInfo.MapInfoList[mSave.PlayablePage].LevelInfoList[mSave.PlayableLevel].ReliefNo)
		{
			if(mSave.PlayableLevel < mDialogInfo.MapInfoList[mSave.PlayablePage].LevelInfoList.Count-1)
			{
				mbStageRelief  = true;
				mSave.UpdatePlayData(mSave.PlayableLevel+1, mSave.PlayablePage);
			}
			else
			if(mSave.PlayablePage < mSave.StageData.Count-1)
			{
				// The last level of a page that is not the final page moves play to level 0 of the
				// next page. For example, clearing level 3 of a 4-level page 1 gives
				// UpdatePlayData(0, 2) and a course-clear event.
				mSave.UpdatePlayData(0, mSave.PlayablePage+1);
				mbCourseClear  = true;
			}
			else
			if(mSave.FirstGoalFlag)
			{
				// The last level of the final page plays the goal event only while FirstGoalFlag
				// is set, and GoalEvent clears that flag.
				mbGoal = true;
			}
		}

		// Star completion for the last played page is celebrated once. StarCompleteEvent sets
		// LastCouseStarCompFlag.
		if(!mSave.LastCouseStarCompFlag && mSave.GetStarCompFlag(mSave.LastPlayPage))
		{
			mbStarComp = true;
		}

		if(mGiftItemList.Count > 0)
		{
			mbItemGet = true;
		}

		// パートナー付きの特殊なボーナスゲット演出発生フラグ
		mbPartnerGet = false;
		// Counts the gifts that are not medals. With a star completion and exactly one such prize,
		// the partner stamp event is skipped. Otherwise IsClearBonusGet decides whether the
		// cleared stage was a page's final reward stage.
		if(mbItemGet)
		{
			int PrizeCount = 0;
			if(mGiftItemList != null)
			{
				foreach(var gift in mGiftItemList)
				{
					if(gift.Kind != (int)Def.GIFT_TYPE.TYPE_MEDAL)
					{
						PrizeCount ++;
					}
				}
			}

			// 1個だけならパートナー付きの演出は無しで
			if(mbStarComp &&  PrizeCount == 1)
			{}
			else
			{
				mbPartnerGet  = IsClearBonusGet();
			}
		}

        // Unless the reward tutorial is done, MAIN later plays NoticeRewardEffect.
        mFirstPlay = firstPlay;
        mNoticeReward = !mSave.RewardTutorialDone;

        mImmediateOpen = immediateOpen;
        // An immediate open starts at the origin. Otherwise the dialog starts at x = -1024 so
        // MAP_ENTER can slide it in.
        if (immediateOpen)
        {
            gameObject.transform.localPosition = Vector3.zero;
        }
        else
        {
            gameObject.transform.localPosition = new Vector3(-1024, 0, 0);
        }
    }

	/// <summary>
	/// Builds the parts that stay fixed across page turns: background, close and how-to buttons,
	/// special-sale button, prize strip and info bar. It then starts the endless pulse on the
	/// playable stage button.
	/// </summary>
	public override void BuildDialog()
	{
		base.BuildDialog();

		UISprite back = Util.CreateSprite("BackGround", gameObject, atlas);
		Util.SetSpriteInfo(back, "17", mBaseDepth-1, new Vector3(0, -20, 0), Vector3.one, false, UIWidget.Pivot.Center);
        back.fillDirection = UISprite.FillDirection.Vertical;

        // 閉じるボタン
        UIImageButton close_button = Util.CreateJellyImageButton("ButtonCancel", gameObject, atlas);
        Util.SetImageButtonInfo(close_button, "10", "10", "10", mBaseDepth + 1, Vector3.zero, Vector3.one);
        Util.AddImageButtonMessage(close_button, gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
		close_button.gameObject.transform.localPosition = new Vector3(210, -440, 0);         
         
		// 説明書き
		UIImageButton howTobutton = Util.CreateJellyImageButton("HowToButton", gameObject, atlas);
        Util.SetImageButtonInfo(howTobutton, "44", "44", "44", mBaseDepth, Vector3.zero, Vector3.one);
        Util.AddImageButtonMessage(howTobutton, gameObject, "OnHowToButtonPushed", UIButtonMessage.Trigger.OnClick);
		howTobutton.gameObject.transform.localPosition = new Vector3(35, -440, 0);
         
        CreateSpecialSaleButton();        
         
		// The prize strip gets one icon for each page whose last level has a reward or gives
		// medals. Indexes follow pages, so a page without a final prize leaves no gap in the
		// strip.
		mPrizeIcon = new List<UISprite>();
		for(int i=0; i<mDialogInfo.MapInfoList.Count;i++)
		{
			MapInfo mi = mDialogInfo.MapInfoList[i];
			int stageEnd = mi.LevelInfoList.Count-1;
			LevelInfo li = mi.LevelInfoList[stageEnd];
			if(li.RewardIndex != 0 || li.GainMedalNum > 0)
			{
				E2RewardData rewardInfo = null;
				if(li.RewardIndex != 0) rewardInfo = mDialogInfo.RewardList[li.RewardIndex];

				JALTAROImage iconAtlas;
				string sprKey;

                // リワードがパートナーなら、パートナーのアトラスを使うため別の定義を使う
                Vector3 ofs_scale = Vector3.one;
                // Partner rewards, GiftSendType 5 with ItemType 2, take their icon from the
                // companion atlas at 0.683 scale. Other prizes use the event atlas at 0.615 scale.
                if (rewardInfo != null && mDialogInfo.RewardList[li.RewardIndex].GiftSendType == 5
                && mDialogInfo.RewardList[li.RewardIndex].ItemType == 2)
                {
                    iconAtlas = SDGraphics.LoadImage(Res.GetCompanionAtrasType(rewardInfo.ItemId));
                    sprKey = mGame.mCompanionData[rewardInfo.ItemId].iconName;
                    ofs_scale = new Vector3(0.683f, 0.683f, 1);
                }
                else
                {
                    iconAtlas = atlas;
                    // The key is 88 plus the page index, so page 2 gives "90". From the sixth page
                    // on, every icon uses "112".
                    sprKey = string.Format("{0}", 88+i);
                    if(i >= 5) sprKey = "112";
                    ofs_scale = new Vector3(0.615f, 0.615f, 1);
                }

				UISprite icon  = Util.CreateSprite("PrizeInfo", gameObject, iconAtlas);
                // This x is a placeholder. Once the count is known, the background layout below
                // repositions every icon.
                Util.SetSpriteInfo(icon, sprKey, mBaseDepth+2, new Vector3(112 + mPrizeIcon.Count * 117, 363, 0), ofs_scale, false, UIWidget.Pivot.Center);

				UISprite stamp = Util.CreateSprite("PrizeInfoGet", icon.gameObject, atlas);
				Util.SetSpriteInfo(stamp, "62", mBaseDepth+4, new Vector3(0, -15, 0), new Vector3(0.75f, 0.75f, 1), false, UIWidget.Pivot.Center);

				UISprite frame = Util.CreateSprite("PrizeInfoFrame", icon.gameObject, atlas);
                Util.SetSpriteInfo(frame, "72", mBaseDepth + 3,  new Vector3(0, 0, 0), new Vector3(0.615f, 0.615f, 1), false, UIWidget.Pivot.Center);

				// Each icon carries a stamp child and a frame child. A cleared final level shows
				// the stamp; otherwise the frame shows.
				bool clearStage = false;
				bool reliefGetPrize = false;
				// ステージクリアフラグが立っているかで判断
				clearStage       = mSave.StageData[i][stageEnd].Clear;
				// アイテム獲得演出中か
				if(mbPartnerGet)
				{
					// While the partner stamp event is pending, the icon for the stage just
					// rewarded is shown as not yet cleared. It is kept in mStampedPrize so
					// PartnerGetEvent can animate the stamp onto it.
					int RewardPage = 0;
					int RewardStage = 0;
					GetClearStageReward(ref RewardPage, ref RewardStage);
					if(RewardPage == i && RewardStage == stageEnd)
					{
						clearStage = false;
						reliefGetPrize = true;
						mStampedPrize = icon;
						NGUITools.SetActive(frame.gameObject, false);
					}
				}

				if(clearStage)
				{
					NGUITools.SetActive(frame.gameObject, false);
				}
				else
				{
					NGUITools.SetActive(stamp.gameObject, false);

					// パートナー獲得演出中以外で、未取得のものなら、最初に見つけたものを記録
					if(!reliefGetPrize && mNextPrize == null && i == mSave.PlayablePage)
					{
						// Only an uncleared icon on the playable page can become mNextPrize, which
						// ReliefPartnerEvent later highlights.
						mNextPrize = icon;
					}
				}

				// GiftItemやマップ管理用に保存
				mPrizeIcon.Add(icon);
			}
		}

		// プレゼントアイコンの背景表示
		if(mPrizeIcon.Count > 0)
		{
			// Layout for 3 icons: unit 80 + 16 = 96, width 3*96 + 100 + 32 = 420. The first icon x
			// is -210 + 100 + 32 - 16 + 40 = -54, then 42 and 138. With more than 5 icons the
			// margin drops to 2 and the width is fixed at 638.
			int lsideMargin = 100;	// プレートの左マージン
			int lofsX		= 16;	// プレートからの位置調整

			int iconW		= 80;	// アイコンの幅
			int iconWMargin = 16;	// アイコン間のマージン
			if(mPrizeIcon.Count > 5)
			{
				iconWMargin = 2;
			}

			int iconWUnit   = iconW + iconWMargin;	// アイコン+マージンのWサイズ
			int bgWidth     = mPrizeIcon.Count * iconWUnit + lsideMargin + lofsX * 2;
			if(mPrizeIcon.Count > 5)
			{
				bgWidth = 638;
			}

			UISprite bg = Util.CreateSprite("PrizeBG", gameObject, atlas);
			Util.SetSpriteInfo(bg, "73", mBaseDepth+1, new Vector3(0, 360, 0), Vector3.one, false, UIWidget.Pivot.Center);
			bg.type = UIBasicSprite.Type.Sliced;
			bg.SetDimensions(bgWidth, 100);

			{
				float iconX = (-bgWidth/2.0f) + lsideMargin + lofsX*2 - iconWMargin + iconW/2.0f;
				for(var i=0; i<mPrizeIcon.Count; i++)
				{
					mPrizeIcon[i].transform.localPosition = new Vector3(iconX + iconWUnit*i, 363, 0);
				}
			}

			// プレートのせておく
            UISprite board = Util.CreateSprite("PrizeInfoPlate", gameObject, atlas);
            // The plate is left-pivoted 16 units inside the left edge of the background, in the
            // left margin reserved above.
            Util.SetSpriteInfo(board, "61", mBaseDepth+3, new Vector3(-bgWidth/2.0f + lofsX, 363, 0), Vector3.one, false, UIWidget.Pivot.Left);
		}

		// Highlights the next prize right away when no stamp, reward notice or course clear will
		// do it later. mbReliefPartner is false here, so ReliefPartnerEvent hides the frame
		// without fading and leaves the state alone.
		if(mNextPrize != null && mStampedPrize == null && !mNoticeReward && !mbCourseClear)
		{
			StartCoroutine(ReliefPartnerEvent());
		}

		// mTitleBoard is declared in the base dialog.
		mTitleBoard = Util.CreateSprite("Title", gameObject, atlas);
		Util.SetSpriteInfo(mTitleBoard, "16", mBaseDepth+1, new Vector3(0, 485, 0), Vector3.one, false, UIWidget.Pivot.Center);

		UISprite info = Util.CreateSprite("GetInfo", gameObject, atlas);
		Util.SetSpriteInfo(info, "31", mBaseDepth+1, new Vector3(20, 250, 0), Vector3.one, false, UIWidget.Pivot.Center);
		info.type = UIBasicSprite.Type.Advanced;
		info.centerType = UIBasicSprite.AdvancedType.Sliced;
		info.leftType   = UIBasicSprite.AdvancedType.Tiled;
		info.topType    = UIBasicSprite.AdvancedType.Tiled;
		info.rightType  = UIBasicSprite.AdvancedType.Tiled;
		info.bottomType = UIBasicSprite.AdvancedType.Tiled;
		info.SetDimensions(470, 70);
        // UpdateInfoDesc and SetInfoDescText later fill this bar with text and an optional icon.
        mInfoObject = info.gameObject;
        mInfoDesc = Util.CreateLabel("InfoDesc", info.gameObject, font);
		Util.SetLabelInfo(mInfoDesc, string.Empty, mBaseDepth+2, new Vector3(-190, 0, 0), 26, 0, 0, UIWidget.Pivot.Left);
		mInfoDesc.color = Def.DEFAULT_MESSAGE_COLOR;
		mInfoDesc.overflowMethod = UILabel.Overflow.ShrinkContent;
		mInfoDesc.SetDimensions(410, 35);

		// 進めるステージを点滅する
		StartCoroutine(AppealCurrentButton());
	}

    /// <summary>
    /// Shows what the next reward is and how far away it is. At the final cleared goal it shows the
    /// goal text instead. Otherwise it walks forward from the playable level across pages and stops
    /// at the first stage with a reward or medals. It does nothing before BuildDialog has created
    /// the label.
    /// </summary>
    private void UpdateInfoDesc()
    {
        if (mInfoDesc == null)
        {
            return;
        }

        if(mSave.PlayablePage + 1 == mDialogInfo.MapInfoList.Count &&
            mSave.PlayableLevel + 1 == mDialogInfo.MapInfoList[mSave.PlayablePage].LevelInfoList.Count &&
            mSave.StageData[mSave.PlayablePage][mSave.PlayableLevel].Clear)
        {
            SetInfoDescText(String.Format(Localization.Get("SeasonEvent2_GetInfoDescGoal"), mDialogInfo.Name), null, null);
            return;
        }

        // StageCounter counts every stage walked, including the playable one. For example,
        // playable level 2 uncleared, level 3 plain and level 4 rewarded gives 3 at level 4.
        int StageCounter = 0;
        for (int pageLoop = mSave.PlayablePage, stageLoop = mSave.PlayableLevel; pageLoop < mDialogInfo.MapInfoList.Count; pageLoop++)
        {
            for (; stageLoop < mDialogInfo.MapInfoList[pageLoop].LevelInfoList.Count; stageLoop++)
            {
                StageCounter++;

                // A playable stage that is already cleared is counted but never reported, so the
                // first reward after it is found at 2 or more.
                if (pageLoop == mSave.PlayablePage && stageLoop == mSave.PlayableLevel && mSave.StageData[pageLoop][stageLoop].Clear)
                {
                    continue;
                }
                
                int rewardIndex = mDialogInfo.MapInfoList[pageLoop].LevelInfoList[stageLoop].RewardIndex;
                int GainMedalNum = mDialogInfo.MapInfoList[pageLoop].LevelInfoList[stageLoop].GainMedalNum;
                // A positive RewardIndex wins over medals. Partner rewards use a generic partner
                // name and the companion atlas; other items use their own name and the HUD atlas.
                if (rewardIndex > 0)
                {
                    if (mDialogInfo.RewardList[rewardIndex].IsPartner)
                    {
                        SetInfoDescText(String.Format(Localization.Get("SeasonEvent2_RewardGetInfo"), StageCounter, Localization.Get("Generic_Partner")),
                                        mDialogInfo.RewardList[rewardIndex].GetSpriteKey(), SDGraphics.LoadImage(Res.GetCompanionAtrasType(mDialogInfo.RewardList[rewardIndex].ItemId)));
                        return;
                    }
                    
                    SetInfoDescText(String.Format(Localization.Get("SeasonEvent2_RewardGetInfo"), StageCounter, mDialogInfo.RewardList[rewardIndex].GetItemName()),
                                    mDialogInfo.RewardList[rewardIndex].GetSpriteKey(), SDGraphics.LoadImage(Res.IMAGE.HUD));
                    return;
                }
                
                if (GainMedalNum > 0)
                {
                    SetInfoDescText(String.Format(Localization.Get("SeasonEvent2_RewardGetInfo"), StageCounter, Localization.Get("Generic_Medal")),
                                    "75", SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD));
                    return; 
                }
            }

            // Pages after the first are walked from their level 0.
            stageLoop = 0;
        }

        // No reward is left ahead, so the bar is cleared.
        SetInfoDescText(string.Empty, null, null);
    }

    /// <summary>
    /// With an icon key and an atlas, it sets the text and creates the icon mat and icon. Otherwise
    /// it re-centres the label at size 30 with no icon.
    /// </summary>
    private void SetInfoDescText(string desc, string img = null, JALTAROImage _imageatlas = null)
    {
        var str = !String.IsNullOrEmpty(desc) ? desc : String.Empty;
        if (!String.IsNullOrEmpty(img) && _imageatlas != null)
        {
            mInfoDesc.text = str;
            // The mat is created once, under the info bar.
            if (NextItemSheet == null && mInfoObject != null)
            {
                UISprite iSheet = Util.CreateSprite("KeyMat", mInfoObject.gameObject, atlas);
                Util.SetSpriteInfo(iSheet, "29", mBaseDepth+2, new Vector3(-235, 0, 0), Vector3.one, false, UIWidget.Pivot.Center);
                NextItemSheet = iSheet;
            }

            // The icon is created only while NextItem is null, so a later call keeps the icon from
            // the first call.
            if(NextItemSheet != null && NextItem == null)
            {
                NGUITools.SetActive(NextItemSheet.gameObject, true);

                NextItem = Util.CreateSprite("nextItem", NextItemSheet.gameObject, _imageatlas);
                Util.SetSpriteInfo(NextItem, img, mBaseDepth+3,new Vector3(0, 0, 0), Vector3.one, false, UIWidget.Pivot.Center);
                NextItem.SetDimensions(60, 60);
            }
        }
        else
        {
            Util.SetLabelInfo(mInfoDesc, str, mInfoDesc.depth, new Vector3(0, 0, 0), 30, 0, 0, UIWidget.Pivot.Center);
            mInfoDesc.color = Def.DEFAULT_MESSAGE_COLOR;
            mInfoDesc.overflowMethod = UILabel.Overflow.ShrinkContent;
            mInfoDesc.SetDimensions(410, 35);
        }
    }

	/// <summary>
	/// Creates the page plate and its number sprite for mSelectPageNo. MapChangeEvent destroys it
	/// and builds it again on every page turn.
	/// </summary>
	private GameObject CreatePage()
	{
		UISprite page = Util.CreateSprite("Page", gameObject, atlas);
		Util.SetSpriteInfo(page, "18", mBaseDepth+1, new Vector3(-250, -300, 0), Vector3.one, false, UIWidget.Pivot.Center);

		UISprite pageNo = Util.CreateSprite("PageNo", page.gameObject, atlas);
		Util.SetSpriteInfo(pageNo, PageNoTbl[mSelectPageNo+1], mBaseDepth+1, new Vector3(70, 0, 0), Vector3.one, false, UIWidget.Pivot.Center);

		return page.gameObject;
	}

	/// <summary>
	/// Shows collected stars against the maximum for the selected page. The maximum is 3 per level,
	/// so 8 levels gives "x/24", and the complete sprite shows once star reaches the limit.
	/// </summary>
	private void CreateStarCounter()
	{
		Vector3 position = new Vector3(-200, -440, 0);			

		UISprite counter = Util.CreateSprite("StarCounter", gameObject, atlas);
		Util.SetSpriteInfo(counter, "40", mBaseDepth+1, position, Vector3.one, false, UIWidget.Pivot.Center);

		int star  = mSave.GetPageTotalStar(mSelectPageNo);
		int limit = mSave.StageData[mSelectPageNo].Count * 3;
		mStarNum = Util.CreateLabel("Number", counter.gameObject, font);
		Util.SetLabelInfo(mStarNum, string.Format("{0}/{1}", star, limit), mBaseDepth+2, new Vector3(14, 0, 0), 28, 0, 0, UIWidget.Pivot.Center);
		mStarNum.color = Def.DEFAULT_MESSAGE_COLOR;
		mStarNum.overflowMethod = UILabel.Overflow.ResizeFreely;

		mStarComp = Util.CreateSprite("StarComp", counter.gameObject, atlas);
		Util.SetSpriteInfo(mStarComp, "41", mBaseDepth+2, new Vector3(-81, 0, 0), Vector3.one, false, UIWidget.Pivot.Center);
		mStarComp.enabled = (star >= limit);
	}

	/// <summary>
	/// Refreshes the same label and sprite after a page turn, without rebuilding them.
	/// </summary>
	private void UpdateStarCounter()
	{
		int star  = mSave.GetPageTotalStar(mSelectPageNo);
		int limit = mSave.StageData[mSelectPageNo].Count * 3;
		if(mStarNum != null)
		{
			mStarNum.text = string.Format("{0}/{1}", star, limit);
		}

		if(mStarComp != null)
		{
			mStarComp.enabled = (star >= limit);
		}
	}

	/// <summary>
	/// Returns null and shows nothing when the page's Difficulty is 0.
	/// </summary>
	private GameObject CreateDifficulty()
	{
		if(mDialogInfo.MapInfoList[mSelectPageNo].Difficulty == 0)
		{
			return null;
		}

		UISprite diff = Util.CreateSprite("Difficulty", gameObject, atlas);
		Util.SetSpriteInfo(diff, "51", mBaseDepth+1, new Vector3(50, -300, 0), Vector3.one, false, UIWidget.Pivot.Center);

		int difficulty = Mathf.Min(mDialogInfo.MapInfoList[mSelectPageNo].Difficulty, DifficultyTbl.Length-1); 
		UISprite bar = Util.CreateSprite("DifficultyBar", diff.gameObject, atlas);
		Util.SetSpriteInfo(bar, DifficultyTbl[difficulty], mBaseDepth+1, new Vector3(160, 0, 0), Vector3.one, false, UIWidget.Pivot.Center);

		return diff.gameObject;
	}

	/// <summary>
	/// Page balls appear only once the player has reached page 1 or later. They are created once,
	/// and UpdatePageBall swaps their sprites after each page turn.
	/// </summary>
	private void CreatePageBall()
	{
		if(mSave.PlayablePage < 1)
		{
			return;
		}

		int pageNum = mSave.StageData.Count;
		// Spacing is at most 70. With a 720-wide screen and 5 pages, (720 - 100) / 4 = 155 is
		// capped to 70, the base sits at x = -140 and the balls run from -140 to 140.
		float ballWidth = (pageNum > 1) ? Mathf.Min(70.0f, (mLogScreen.x-100) / (pageNum-1)) : 70.0f;

		GameObject go = Util.CreateGameObject("PageBallBase", gameObject);
		go.transform.localPosition = new Vector3(-(pageNum-1)*ballWidth/2, -370, 0);
		PageBallList = new List<UISprite>();
		for(int i=0; i<pageNum; i++)
		{
			UISprite spBall = Util.CreateSprite("PageBall_" + i, go, atlas);
			string str = (i == mSelectPageNo) ? "57" : "56";
			Util.SetSpriteInfo(spBall, str, mBaseDepth+1, new Vector3(i*ballWidth, 0, 0), Vector3.one, false,UIWidget.Pivot.Center);
			PageBallList.Add(spBall);
		}
	}

	private void UpdatePageBall()
	{
		if(PageBallList == null)
		{
			return;
		}

		for(int i=0; i<PageBallList.Count; i++)
		{
			string str = (i == mSelectPageNo) ? "57" : "56";
			Util.SetSpriteImageName(PageBallList[i], str, Vector3.one, false);
		}
	}

	/// <summary>
	/// Builds one page's map under a root at MAP_BASE_POS scaled to 0.9: charms, roads under a
	/// Course object, then stage buttons with their balloons, locks, numbers and stars. The result
	/// is returned for the caller to store.
	/// </summary>
	private GameObject CreateMap()
	{
		GameObject go = Util.CreateGameObject("MapBase", gameObject);
		go.transform.localPosition = MAP_BASE_POS;
		go.transform.localScale    = new Vector3(0.9f, 0.9f, 1.0f);

		int width  = (int)(mRouteRect.width  / ROAD_BLOCK_WIDTH);
		int height = (int)(mRouteRect.height / ROAD_BLOCK_HEIGHT);
		UISprite sp_GoalIcon = null;
		UISprite sp_startIcon = null;
		int index = 0;
		foreach(var ri in mDialogInfo.MapInfoList[mSelectPageNo].LayoutList.CharmInfoList)
		{
			// A cell centre is (100 * (X + 0.5), -100 * (Y + 0.5)), then shifted by the rect's
			// xMin and yMin. X = 0, Y = 0 gives (-250, 200).
			Vector3 position = new Vector3(width * (ri.X+0.5f), -height * (ri.Y+0.5f), 0);
			position.x += mRouteRect.xMin;
			position.y += mRouteRect.yMin;

			UISprite charmSprite = Util.CreateSprite(string.Format("Charm_{0}", index++), go, atlas);
			Util.SetSpriteInfo(charmSprite, ri.SpriteName, mBaseDepth+2, position + new Vector3(ri.Offset.X, ri.Offset.Y, 0), Vector3.one, ri.Flip, UIWidget.Pivot.Center);
			// The goal icon and the last start icon found are kept so their depths can be ordered
			// below.
			switch(ri.SpriteName)
			{
				case "71": // ゴールアイコン
					sp_GoalIcon = charmSprite;
					break;
				case "64": // はじまり
				case "65":
				case "66":
				case "67":
				case "68":
					sp_startIcon = charmSprite;
					break;
			}
		}

		// ゴールが先頭よりも上ならゴールを前面に持って行く
		if(sp_startIcon != null && sp_GoalIcon != null)
		{
			// Whichever of the two icons has its bottom edge lower on screen gets the higher
			// depth, so it overlaps the other.
			if((sp_startIcon.transform.localPosition.y - (sp_startIcon.height/2) ) < (sp_GoalIcon.transform.localPosition.y - (sp_GoalIcon.height/2) ))
			{
				sp_startIcon.depth = mBaseDepth+3;
				sp_GoalIcon.depth  = mBaseDepth+2;
			}
			else
			{
				sp_startIcon.depth = mBaseDepth+2;
				sp_GoalIcon.depth  = mBaseDepth+3;
			}
		}

		UISprite sp_Goal = null;
		GameObject course = Util.CreateGameObject("Course", go);
		// The Course object is offset by the rect's minimum, so roads and stage buttons under it
		// use the plain cell formula without adding xMin and yMin.
		course.transform.localPosition = new Vector3(mRouteRect.xMin, mRouteRect.yMin, 0);
		UISprite sp = null;
		foreach(var ri in mDialogInfo.MapInfoList[mSelectPageNo].LayoutList.RoadInfoList)
		{
			sp = CreateRoadSprite(course.gameObject, atlas, ri, width, height, mBaseDepth+1);

			// 表示幅の調整
			if(ri.Type == Ev2RoadType.HORIZONTAL_GL)	// ゴールあるかどうかは下方にて特定
			{
				// The goal marker sits 26 units below the goal road. It takes the start icon's x
				// under the map root when a start icon exists; otherwise it is a child of the road
				// sprite.
				if(sp_startIcon != null)
				{
					UISprite goal = Util.CreateSprite("Goal", go, atlas);
					Util.SetSpriteInfo(goal, "11", mBaseDepth + 2, new Vector3(sp_startIcon.transform.localPosition.x, (course.transform.localPosition.y + sp.transform.localPosition.y - 26), 0), Vector3.one, false, UIWidget.Pivot.Center);
				}
				else
				{
					UISprite goal = Util.CreateSprite("Goal", sp.gameObject, atlas);
					Util.SetSpriteInfo(goal, "11", mBaseDepth + 2, new Vector3(0, -26, 0), Vector3.one, false, UIWidget.Pivot.Center);
				}       
			}

		    //最後に見つかったHORIZONTALを描画のため一時保存する
			if(ri.Type == Ev2RoadType.HORIZONTAL_PT || ri.Type == Ev2RoadType.HORIZONTAL_GL)
			{
				// Keeps the last horizontal road piece seen. The final stage's balloon is attached
				// to it.
				sp_Goal = sp;
			}
		}

        int stage_max_num = mDialogInfo.MapInfoList[mSelectPageNo].LayoutList.StageInfoList.Count - 1;
        bool is_end_page = (mDialogInfo.MapInfoList.Count - 1 == mSelectPageNo);
        for (int i = 0; i < mDialogInfo.MapInfoList[mSelectPageNo].LayoutList.StageInfoList.Count;i++)
		{
			int imageIndex;
            // Image choice in priority order: the cleared last stage of the final page shows its
            // clear image, then the playable stage shows its play image, other cleared stages show
            // clear, and the rest show lock.
            if (is_end_page && stage_max_num == i && mSave.StageData[mSelectPageNo][i].Clear)
            {
                imageIndex = mDialogInfo.MapInfoList[mSelectPageNo].LayoutList.StageInfoList[i].ImgClear;
            }
			else
            if(mSelectPageNo == mSave.PlayablePage && i == mSave.PlayableLevel)
			{
				imageIndex = mDialogInfo.MapInfoList[mSelectPageNo].LayoutList.StageInfoList[i].ImgPlay;
			}
			else
			if(mSave.StageData[mSelectPageNo][i].Clear)
			{
				imageIndex = mDialogInfo.MapInfoList[mSelectPageNo].LayoutList.StageInfoList[i].ImgClear;
			}
			else
			{
				imageIndex = mDialogInfo.MapInfoList[mSelectPageNo].LayoutList.StageInfoList[i].ImgLock;
			}
			string imageName = string.Format("{0}", imageIndex);

			// OnStageButtonPushed parses the index back out of this "Stage_{i}" name, so the name
			// format must stay.
			UIImageButton button = Util.CreateJellyImageButton(string.Format("Stage_{0}", i), course, atlas);
			JellyImageButton jb = button.GetComponent<JellyImageButton>();

			StageInfo info = mDialogInfo.MapInfoList[mSelectPageNo].LayoutList.StageInfoList[i];
			Vector3 position = new Vector3(width * (info.X+0.5f), -height * (info.Y+0.5f), 0);
			Util.SetImageButtonInfo(button, imageName, imageName, imageName, mBaseDepth+2, position + new Vector3(info.Offset.X, info.Offset.Y, 0), Vector3.one);
			// With mJelly present, buttons that are neither cleared nor the playable one are
			// disabled and every other button sends OnStageButtonPushed. Without mJelly every
			// button sends it.
			if(mJelly != null)
			{
				if(!mSave.StageData[mSelectPageNo][i].Clear && (i != mSave.PlayableLevel || mSelectPageNo != mSave.PlayablePage))
				{
					jb.SetEnable(false);
				}
				else
				{
					Util.AddImageButtonMessage(button, gameObject, "OnStageButtonPushed", UIButtonMessage.Trigger.OnClick);
				}
			}

			else
			{
				Util.AddImageButtonMessage(button, gameObject, "OnStageButtonPushed", UIButtonMessage.Trigger.OnClick);
			}

            // The playable stage's button is pulsed by AppealCurrentButton.
            if (mSelectPageNo == mSave.PlayablePage && i == mSave.PlayableLevel)
            {
                mAppealButton = button;
            }
			
			if(i == 0)
			{
				UISprite start = Util.CreateSprite("Start", button.gameObject, atlas);
				Util.SetSpriteInfo(start, "37", mBaseDepth+1, new Vector3(0, 45, 0), Vector3.one, false, UIWidget.Pivot.Center);
			}

			//　イベント報酬バルーンの表示
			if(!mSave.StageData[mSelectPageNo][i].Clear && mDialogInfo.RewardList != null)
			{
				E2RewardData reward_data;
				// Uncleared stages get a balloon: a reward balloon when RewardIndex is a key in
				// RewardList, otherwise a medal-only balloon when the level gives medals. The
				// final stage's balloon hangs from the last horizontal road piece.
				if(mDialogInfo.RewardList.TryGetValue(mDialogInfo.MapInfoList[mSelectPageNo].LevelInfoList[i].RewardIndex, out reward_data))
				{
					var baloon_parent = button.gameObject;
					if(i == mDialogInfo.MapInfoList[mSelectPageNo].LayoutList.StageInfoList.Count-1)
					{
						baloon_parent = sp_Goal.gameObject;
					}
					RallyEventBaloon medal_info = Util.CreateGameObject("Baloon", baloon_parent).AddComponent<RallyEventBaloon>();
					// A negative GainMedalNum is passed as 0.
					medal_info.Init(atlas, mBaseDepth+5, SeasonEvent2Animation, mDialogInfo.MapInfoList[mSelectPageNo].LayoutList.StageInfoList[i].BaloonType, reward_data, mDialogInfo.MapInfoList[mSelectPageNo].LevelInfoList[i].GainMedalNum > 0 ? mDialogInfo.MapInfoList[mSelectPageNo].LevelInfoList[i].GainMedalNum : 0);
					medal_info.transform.localPosition = Vector3.zero + new Vector3(mDialogInfo.MapInfoList[mSelectPageNo].LayoutList.StageInfoList[i].BaloonOffset.X, mDialogInfo.MapInfoList[mSelectPageNo].LayoutList.StageInfoList[i].BaloonOffset.Y);
				}
				else if (mDialogInfo.MapInfoList[mSelectPageNo].LevelInfoList[i].GainMedalNum > 0)
				{
					var baloon_parent = button.gameObject;
					if(i == mDialogInfo.MapInfoList[mSelectPageNo].LayoutList.StageInfoList.Count-1)
					{
						baloon_parent = sp_Goal.gameObject;
					}
					RallyEventBaloon medal_info = Util.CreateGameObject("Baloon", baloon_parent).AddComponent<RallyEventBaloon>();
			  		medal_info.Init(atlas, mBaseDepth+5, SeasonEvent2Animation, mDialogInfo.MapInfoList[mSelectPageNo].LayoutList.StageInfoList[i].BaloonType, null, mDialogInfo.MapInfoList[mSelectPageNo].LevelInfoList[i].GainMedalNum > 0 ? mDialogInfo.MapInfoList[mSelectPageNo].LevelInfoList[i].GainMedalNum : 0);
					medal_info.transform.localPosition = Vector3.zero + new Vector3(mDialogInfo.MapInfoList[mSelectPageNo].LayoutList.StageInfoList[i].BaloonOffset.X, mDialogInfo.MapInfoList[mSelectPageNo].LayoutList.StageInfoList[i].BaloonOffset.Y);
				}
			}

			// && binds tighter than ||, so this locks the later stages on the playable page and
			// every stage on later pages.
			if(mSelectPageNo == mSave.PlayablePage && i > mSave.PlayableLevel || mSelectPageNo > mSave.PlayablePage)
			{
				UISprite lockIcon = Util.CreateSprite("Lock", button.gameObject, atlas);
				Util.SetSpriteInfo(lockIcon, "7", mBaseDepth+4, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
			}

			// ステージ番号を描画する
			if(mDialogInfo.MapInfoList[mSelectPageNo].LayoutList.StageInfoList[i].DrawNo)
			{
				var no = Util.CreateGameObject("Number", button.gameObject).AddComponent<NumberImageString>();
				no.Init(2, i+1, mBaseDepth+3, 1.2f, UIWidget.Pivot.Center, false, false, 0);
			}

			// 解放演出用のフタをつける
			if(mbStageRelief && mSelectPageNo == mSave.PlayablePage && i == mSave.PlayableLevel)
			{
				// During a relief event the newly playable stage gets a second lock on top, which
				// StageReliefEvent removes.
				mDeleteLock = Util.CreateSprite("Lock", button.gameObject, atlas);
				Util.SetSpriteInfo(mDeleteLock , "7", mBaseDepth+4, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
			}

			// 星の表示
			if(mSave.StageData[mSelectPageNo][i].Star > 0)
			{
				// Three slots, with the first Star filled. Star 2 shows filled, filled, empty.
				List<Vector3> StarPosList = new List<Vector3>()
                {
                    new Vector3( -32, -32, 0 ),
                    new Vector3(   0, -40, 0 ),
                    new Vector3(  32, -32, 0 ),
                };

				for(var star=0; star<StarPosList.Count; star++)
				{
					UISprite stars = Util.CreateSprite("Star_" + star, button.gameObject, atlas);
					string starImageName;
					if(star < mSave.StageData[mSelectPageNo][i].Star)
					{
						starImageName = "32";
					}
					else
					{
						starImageName = "33";
					}
					Util.SetSpriteInfo(stars, starImageName, mBaseDepth+4, StarPosList[star], Vector3.one, false, UIWidget.Pivot.Center);
				}
			}
		}


		return go;
	}

	/// <summary>
	/// Makes one road tile at its cell centre relative to the Course object. Straight pieces share
	/// one sprite turned 0 or 90 degrees; corners share another turned 0, 90, 180 or 270. The two
	/// special horizontal pieces are drawn one depth lower and keep their native size.
	/// </summary>
	private UISprite CreateRoadSprite(GameObject parent, JALTAROImage atlas, RoadInfo ri, int width, int height, int depth)
	{
		// The name carries the cell's grid position.
		UISprite sp = Util.CreateSprite(string.Format("Load_{0}_{1}", ri.X, ri.Y), parent, atlas);
		var isRatio = true;

		var pos = new Vector3(width * (ri.X + 0.5f), -height * (ri.Y + 0.5f), 0);
		switch(ri.Type)
		{
		case Ev2RoadType.HORIZONTAL:
		case Ev2RoadType.VERTICAL:
			Util.SetSpriteInfo(sp, "2", depth, pos, Vector3.one, false, UIWidget.Pivot.Center);
			break;

		case Ev2RoadType.BOTTOM_RIGHT:
		case Ev2RoadType.UPPER_RIGHT:
		case Ev2RoadType.UPPER_LEFT:
		case Ev2RoadType.BOTTOM_LEFT:
			Util.SetSpriteInfo(sp, "3", depth, pos, Vector3.one, false, UIWidget.Pivot.Center);
			break;

		case Ev2RoadType.HORIZONTAL_PT:
			Util.SetSpriteInfo(sp, "87", depth-1, pos, Vector3.one, false, UIWidget.Pivot.Center);
			isRatio = false;
			break;

		case Ev2RoadType.HORIZONTAL_GL:
			Util.SetSpriteInfo(sp, "86", depth-1, pos, Vector3.one, false, UIWidget.Pivot.Center);
			isRatio = false;
			break;
		}

		// 回転の調整を行う
		switch(ri.Type)
		{
		case Ev2RoadType.HORIZONTAL:
			sp.transform.localRotation = Quaternion.Euler(Vector3.zero);
			break;

		case Ev2RoadType.VERTICAL:
			sp.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
			break;

		case Ev2RoadType.BOTTOM_RIGHT:
			sp.transform.localRotation = Quaternion.Euler(Vector3.zero);
			break;

		case Ev2RoadType.UPPER_RIGHT:
			sp.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
			break;

		case Ev2RoadType.UPPER_LEFT:
			sp.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
			break;

		case Ev2RoadType.BOTTOM_LEFT:
			sp.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 270));
			break;
		}

        // 他のステージ（青い石板）と同じ並びにするための補正処理
		if(isRatio)
		{
			// Regular tiles are sized 4 units larger than a cell, 104x104 with 100x100 cells, so
			// neighbours overlap.
			sp.SetDimensions(width + 4, height + 4);
		}

		return sp;
	}

	public override void OnOpenFinished()
	{
	}

	public void SetCloseDialogCallback(SeasonEvent2Dialog.OnDialogClosed callback)
	{
		mCallback = callback;
	}

	/// <summary>
	/// Runs after the base close animation and starts the music fade and teardown.
	/// </summary>
	public override void OnCloseFinished()
	{
		mState.Reset(STATE.TERM, true);
	}

	/// <summary>
	/// Also marks the mJelly movement as finished after the base close.
	/// </summary>
	public override void Close()
	{
		base.Close();
		mJelly.SetMoveFinished(true);
	}

	/// <summary>
	/// The back key skips while the reward animation runs; otherwise it acts like the close button.
	/// </summary>
	public override void OnBackKeyPress()
	{
		if(mState.GetStatus() == STATE.ANIME_WAIT)
		{
			OnSkipPushed(null);
		}
		else
		{
			OnCancelPushed(null);
		}
	}

	/// <summary>
	/// Only works in MAIN when not busy. It starts the slide-out, whose end calls Close.
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		if(GetBusy())
		{
			return;
		}

		if(mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		PlaySE(Res.SOUND_INDEX.SE_NEGATIVE);
		mState.Reset(STATE.MAP_LEAVE, true);
	}

    /// <summary>
    /// Only works during ANIME_WAIT. The flag is set once, and the sound plays only for the first
    /// press.
    /// </summary>
    public void OnSkipPushed(GameObject go)
    {
		if(GetBusy())
		{
			return;
		}

		if(mState.GetStatus() != STATE.ANIME_WAIT)
		{
			return;
		}

        if(!mSkipNoticeReward)
        {
            mSkipNoticeReward = true;
            PlaySE(Res.SOUND_INDEX.SE_NEGATIVE);
        }
    }

    /// <summary>
    /// Only works in MAIN when not busy. With a URL it creates the web view dialog and waits in
    /// HOWTO_READY for it to open. With an empty URL it shows a network error confirm instead and
    /// parks in HOWTO_ERROR.
    /// </summary>
    public void OnHowToButtonPushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		GameObject ParentGO = transform.parent.gameObject;
		string url = mDialogInfo.URL;

		bool hasURL = true;
		if (string.IsNullOrEmpty(url))
		{
			hasURL = false;
		}

		if (hasURL)
		{
			mHowToDialog = Util.CreateGameObject("HowToDialog", ParentGO).AddComponent<WebViewDialog>();
			mHowToDialog.Title = Localization.Get("SeasonEvent_HowTo_Title");
			mHowToDialog.SetBaseDepth(mBaseDepth + 9);
			mHowToDialog.SetClosedCallback(OnHowToDialogClosed);
			mHowToDialog.SetPageMovedCallback(OnHowToPageMoved);
			mHowToDialog.SetWebViewType(WebViewDialog.WEBVIEW_TYPE.FULL, 1f);

			mState.Reset(STATE.HOWTO_READY, true);
		}
		else
		{
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", ParentGO).AddComponent<ConfirmDialog>();
			string message = String.Format(Localization.Get("Network_Error_Desc"));
			mConfirmDialog.Init(Localization.Get("Network_Error_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
			mConfirmDialog.transform.localPosition = new Vector3(0, -150, 0);
			mConfirmDialog.SetClosedCallback(OnHowToErrorDialogClosed);
			mConfirmDialog.SetBaseDepth(mBaseDepth + 10);
			
			mState.Reset(STATE.HOWTO_ERROR, true);
		}
	}

    /// <summary>
    /// Appends "?" and the support parameter string only when the parameter dictionary came back
    /// non-empty, so URL U becomes U?params, or stays U.
    /// </summary>
    private void OnHowToWebView()
    {
	    mHowToDialog.SetExternalSpawnMode(WebViewDialog.EXTERNAL_SPAWN_MODE.SPAWN_AT_OUT_OF_DOMAIN);
        string url = mDialogInfo.URL;
		StringBuilder sb = new StringBuilder();
		sb.Append(url);
		Dictionary<string, object> SupportParams = new Dictionary<string, object>();
		string msg = Network.GetSupportParams(SupportParams);
		if (SupportParams.Count > 0)
		{
			sb.Append("?");
			sb.Append(msg);
		}
		JALTAROLog.I("WEBVIEW URL = " + sb.ToString());
		mHowToDialog.LoadURL(sb.ToString());
    }

	/// <summary>
	/// Closes any open error confirm, destroys the web view dialog and returns to MAIN.
	/// </summary>
	private void OnHowToDialogClosed()
	{
		if (mConfirmDialog != null)
		{
			mConfirmDialog.Close();
		}

		Destroy(mHowToDialog.gameObject);
		mHowToDialog = null;

		mState.Reset(STATE.MAIN, true);
	}

	/// <summary>
	/// On success it closes any error confirm and shows the web view. On error it hides the web
	/// view and shows a retry/close confirm.
	/// </summary>
	private void OnHowToPageMoved(bool first, bool error)
	{
		JALTAROLog.I("OnHowToDialogPageMoved: " + first + "  " + error);

		if (!error)
		{
			if (mConfirmDialog != null)
			{
				mConfirmDialog.Close();
			}

			mHowToDialog.ShowWebview(true);
		}
		else
		{
			mHowToDialog.ShowWebview(false);

			GameObject ParentGO = transform.parent.gameObject;
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", ParentGO).AddComponent<ConfirmDialog>();
			string message = String.Format(Localization.Get("Network_Error_Desc"));
			mConfirmDialog.Init(Localization.Get("Network_Error_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.RETRY_CLOSE, true);
			mConfirmDialog.SetClosedCallback(OnHowToViewErrorDialogClosed);
			mConfirmDialog.SetBaseDepth(mBaseDepth + 10);
		}
	}

	/// <summary>
	/// Closing the error shown for an empty URL returns to MAIN.
	/// </summary>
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

	/// <summary>
	/// Retry reloads the page and stays in the how-to. Close closes the web view and returns to
	/// MAIN. The reference is dropped either way.
	/// </summary>
	private void OnHowToViewErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (mHowToDialog != null)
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

	public void SetCreateStageDialogCallback(CreateStageDialog callback)
	{
		mCreateStageDialogCallback = callback;
	}

    /// <summary>
    /// Only works in MAIN when not busy, and only when a stage dialog callback is set.
    /// </summary>
    public void OnStageButtonPushed(GameObject go)
    {
		if(GetBusy())
		{
			return;
		}

		if(mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		if(mCreateStageDialogCallback != null)
		{
			// "Stage_3" splits into "Stage" and "3", giving index 3 on the selected page.
			string[] part = go.name.Split('_');
			int stage = int.Parse(part[1]);

			DispStageDialog(stage);
		}
	}

	/// <summary>
	/// Records the chosen level as the current stage and picks its skin and partner. It then opens
	/// the stage dialog through the callback and stores the play info in the save data.
	/// </summary>
	private void DispStageDialog(int index)
	{
		var dialog = mDialogInfo.MapInfoList[mSelectPageNo].LevelInfoList[index];
		// The level's BoxUnlock string is converted with Enum.Parse, which throws when it names no
		// UNLOCK_TYPE member.
		mGame.mCurrentStageInfo = new MapPageData.LEVEL_INFO()
		{
			boxType = Def.BOX_TYPE.EVENT,
			boxItemIndex = dialog.BoxItemId,
			boxUnlockType = (Def.UNLOCK_TYPE)Enum.Parse(typeof(Def.UNLOCK_TYPE), dialog.BoxUnlock),
			boxUnlockParam = dialog.BoxUnlockParam,
		};

		// The state must be STAGE_READY before the callback, because OnStageDialogClosed ignores
		// results in any other state.
		mState.Reset(STATE.STAGE_READY, true);

        // 置き換えが指定されていたら入れ替え
        if(dialog.AltSkinId != 0)
        {
            mGame.mEventSkinIndex = dialog.AltSkinId;
        }
        else
        {
            mGame.mEventSkinIndex = mEventInfo.eventBaseInfo.SkinId;
        }

        if(dialog.AltPartnerId != 0)
        {
            mGame.mEventCompanionIndex = dialog.AltPartnerId;
        }
        else
        {
            mGame.mEventCompanionIndex = mEventInfo.eventBaseInfo.PartnerId;
        }

		mCreateStageDialogCallback(dialog.StageNo, dialog.ID, dialog.LimitTimesOrMoves, dialog.NoticeStageNo);
		mSave.SetPlayInfo(mSelectPageNo, index, dialog.ReliefNo, dialog.StageNo);
	}

	/// <summary>
	/// Hooks this dialog in front of the stage dialog's close, keeping the given callback to
	/// forward the result to.
	/// </summary>
	public void SetStageDialogClosedCallback(LevelInfoDialog dialog, LevelInfoDialog.OnDialogClosed callback)
	{
		if(dialog != null)
		{
			mStageDialogClosedCallback = callback;
			dialog.SetClosedCallback(OnStageDialogClosed);
		}
	}

    /// <summary>
    /// Handles a result only while in STAGE_READY. It forwards the result first, then parks in WAIT
    /// after PLAY or returns to MAIN for any other choice.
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

		if(selectItem == LevelInfoDialog.SELECT_ITEM.PLAY)
		{
			mState.Reset(STATE.WAIT, true);
		}
		else
		{
			mState.Reset(STATE.MAIN, true);
		}
	}

	/// <summary>
	/// Moves mSelectPageNo one page and requests MAP_CHANGE. At either end it clamps the index and
	/// returns false without changing the state.
	/// </summary>
	private bool UpdatePageNo(CHANGE_TYPE type)
	{
		mChangeType = type;
		mFlickAngle = 0f;	// 再度フリックするまで次のページに行かないように

		switch(mChangeType)
		{
		case CHANGE_TYPE.PREV:
			if(mSelectPageNo > 0)
			{
				mSelectPageNo --;
			}
			else
			{
				mSelectPageNo = 0;
				return false;
			}
			break;

		case CHANGE_TYPE.NEXT:
			if(mSelectPageNo < mSave.StageData.Count-1)
			{
				mSelectPageNo ++;
			}
			else
			{
				mSelectPageNo = mSave.StageData.Count-1;
				return false;
			}
			break;
		}

		mState.Reset(STATE.MAP_CHANGE, true);
		return true;
	}

	private void PlaySE(Res.SOUND_INDEX index, Res.SE_CHANNEL cannel=Res.SE_CHANNEL.AUTO, float vol=1.0f)
	{
		mGame.Sound.PlaySe(index, (int)cannel, vol);
	}

	/// <summary>
	/// Destroys the object and clears the caller's reference through the ref parameter.
	/// </summary>
	private void GameObjectDestroy(ref GameObject go)
	{
		SDGraphics.SafeDestroy(go);
		go = null;
	}

	/// <summary>
	/// Starts the slide in parallel and returns to MAIN after a fixed 0.5 s, while the slide itself
	/// takes about 0.4 s. With no map it returns to MAIN at once.
	/// </summary>
	private IEnumerator ChangeMap(CHANGE_TYPE type)
	{
		if(mMapBase == null)
		{
			mState.Change(STATE.MAIN);
			yield break;
		}

        // Stops the pulse on the old page's button. CreateMap sets it again if the new page is the
        // playable one.
        mAppealButton = null;

		StartCoroutine(MapChangeEvent(type));

		yield return new WaitForSeconds(0.5f);

		mState.Change(STATE.MAIN);
		yield break;
	}

	/// <summary>
	/// Builds the new map beside the old one and slides both across, then destroys the old map and
	/// rebuilds the page label, difficulty, star counter and page balls for the new mSelectPageNo.
	/// </summary>
	private IEnumerator MapChangeEvent(CHANGE_TYPE type)
	{
		if(mMapBase == null)
		{
			yield break;
		}

		GameObjectDestroy(ref mPage);
		GameObjectDestroy(ref mDifficulty);
		PlaySE(Res.SOUND_INDEX.SE_MAP_PAGE);

		float time = 0;
		Vector2 logScreen = Util.LogScreenSize();
		Vector3 MAP_BASE_OFFSET;
		// NEXT brings the new page in from the right. With a 720-wide screen the offset is (720 +
		// 600) / 2 = 660.
		if(type == CHANGE_TYPE.NEXT)
		{
			MAP_BASE_OFFSET = new Vector3((logScreen.x + mRouteRect.width) / 2, 0, 0);
		}
		else
		{
			MAP_BASE_OFFSET = new Vector3(0 - (logScreen.x + mRouteRect.width) / 2, 0, 0);
		}

		GameObject OldMapBase = mMapBase;
		mMapBase = CreateMap();

		while(time < 0.4f)
		{
			// The angle runs from 90 to 180 degrees over 0.4 s, so rate = sin(angle) falls from 1
			// to 0. The new map moves from base + offset to base, and the old map from base to
			// base - offset.
			float angle = 90 + 90 * time/0.4f;
			if(angle > 180)
			{
				angle = 180;
			}

			float rate = Mathf.Sin(angle * Mathf.Deg2Rad);
			mMapBase.transform.localPosition = MAP_BASE_POS + MAP_BASE_OFFSET * rate;
			OldMapBase.transform.localPosition = MAP_BASE_POS - MAP_BASE_OFFSET * (1- rate);
			yield return null;

			time += Time.deltaTime;
		}

		mMapBase.transform.localPosition = MAP_BASE_POS;
		GameObjectDestroy(ref OldMapBase);

		mPage       = CreatePage();
		mDifficulty = CreateDifficulty();

		UpdateStarCounter();
		UpdatePageBall();

		yield break;
	}

	/// <summary>
	/// Without a lock overlay it just clears the flag. Otherwise it fades a glow in over 0.5 s,
	/// removes the lock, fades the glow out over 0.3 s, then pops a message in over 0.3 s, holds it
	/// 0.2 s and fades it over 0.4 s before returning to EVENT_ROOT.
	/// </summary>
	private IEnumerator StageReliefEvent()
	{
		yield return new WaitForSeconds(0.5f);

		if(mDeleteLock == null)
		{
			mbStageRelief = false;
			mState.Change(STATE.EVENT_ROOT);
			yield break;
		}

		PlaySE(Res.SOUND_INDEX.SE_RALLY_UNLOCK);

		// ロードした後のロックアイコンを光らせて消す
		UISprite LockLight    = null;
		UISprite OpenMessage  = null;
		float    timer;
		float    anim_time;

		if(mDeleteLock != null)
		{
			// 光エフェクト
			LockLight    = Util.CreateSprite("LockLight", mDeleteLock.gameObject.transform.parent.gameObject, atlas);

			Util.SetSpriteInfo(LockLight, "38", mBaseDepth+4, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
			LockLight.color = new Color(1, 1, 1, 0);

			// テキストエフェクト
			OpenMessage  = Util.CreateSprite("OpenMessage", mDeleteLock.gameObject.transform.parent.gameObject, atlas);
			Util.SetSpriteInfo(OpenMessage, "53", mBaseDepth+9, new Vector3(0, -30, 0), Vector3.one, false, UIWidget.Pivot.Center);
			OpenMessage.color = new Color(1, 1, 1, 0);

			timer = 0;
			anim_time = 0.5f;
			while(timer < anim_time)
			{
				// The angle only reaches 90 degrees here, so alpha follows sin from 0 to 1. The
				// 180 cap is never hit.
				float angle = 90 * timer / anim_time;
				if(angle > 180)
				{
					angle = 180;
				}
				LockLight.color = new Color(1, 1, 1, Mathf.Sin(angle * Mathf.Deg2Rad));
				yield return null;

				timer += Time.deltaTime;
			}
			LockLight.color = Color.white;

			GameObject.Destroy(mDeleteLock.gameObject);
		}		

		// 光り終わったら光源消す
		if(LockLight != null)
		{
			timer = 0;
			anim_time = 0.3f;
			while(timer < anim_time)
			{
				float angle = 90 * timer / anim_time;
				if(angle > 180)
				{
					angle = 180;
				}
				float rate = Mathf.Sin(angle * Mathf.Deg2Rad);
				LockLight.color = new Color(1, 1, 1, 1-rate);
				yield return null;

				timer += Time.deltaTime;
			}
			GameObject.Destroy(LockLight.gameObject);
		}
		
		// 開けるシーンのテロップを表示する
		if(OpenMessage != null)
		{
			PlaySE(Res.SOUND_INDEX.SE_BINGO_BLINK);

			timer = 0;
			anim_time = 0.3f;
			// 拡大表示
			while(timer < anim_time)
			{
				float angle = 90 * timer / anim_time;
				if(angle > 180)
				{
					angle = 180;
				}
				float rate = Mathf.Sin(angle * Mathf.Deg2Rad);
				OpenMessage.color = new Color(1, 1, 1, rate);
				OpenMessage.transform.localScale = new Vector3(rate, rate, 1);
				yield return null;

				timer += Time.deltaTime;
			}
			OpenMessage.color = Color.white;
			OpenMessage.transform.localScale = Vector3.one;

			// 表示して消すまでのウェイト
			yield return new WaitForSeconds(0.2f);

			timer = 0;
			anim_time = 0.4f;
			// フェード
			while(timer < anim_time)
			{
				float angle = 90 * timer / anim_time;
				if(angle > 180)
				{
					angle = 180;
				}
				OpenMessage.color = new Color(1, 1, 1, 1-Mathf.Sin(angle * Mathf.Deg2Rad));
				yield return null;

				timer += Time.deltaTime;
			}

			GameObject.Destroy(OpenMessage.gameObject);
		}

		mbStageRelief = false;
		mState.Change(STATE.EVENT_ROOT);
		mDeleteLock = null;

		yield break;
	}

	/// <summary>
	/// Returns the level before the playable one. For PlayablePage 2 and PlayableLevel 0, the stage
	/// becomes -1 and wraps to the last level of page 1.
	/// </summary>
	private void GetClearStage(ref int page, ref int stage)
	{
		stage = mSave.PlayableLevel-1;
		page  = mSave.PlayablePage;
		if(stage < 0)
		{
			page -= 1;
			stage = mDialogInfo.MapInfoList[page].LevelInfoList.Count - 1;
		}
	}

	/// <summary>
	/// Like GetClearStage, except that an already cleared playable level counts as the rewarded
	/// stage itself. That happens at the final goal, where Init does not advance play.
	/// </summary>
	private void GetClearStageReward(ref int page, ref int stage)
	{
		stage = mSave.PlayableLevel-1;
		if(mSave.StageData[mSave.PlayablePage][mSave.PlayableLevel].Clear)
		{
			stage = mSave.PlayableLevel;
		}
		page  = mSave.PlayablePage;
		if(stage < 0)
		{
			page -= 1;
			stage = mDialogInfo.MapInfoList[page].LevelInfoList.Count - 1;
		}
	}

	/// <summary>
	/// Shows the star-complete banner, waits 2 s in total, then records the completion in the save
	/// data so it is not shown again.
	/// </summary>
	private IEnumerator StarCompleteEvent()
	{
		yield return new WaitForSeconds(0.5f);

		PlaySE(Res.SOUND_INDEX.SE_RALLY_STAR_COMP);

		// 演出バナー
		StartCoroutine(CreateEventMessage("42", 0.0f));

		yield return new WaitForSeconds(1.5f);

		mbStarComp = false;
		mSave.LastCouseStarCompFlag = true;
		mState.Change(STATE.EVENT_ROOT);

		yield break;
	}

	/// <summary>
	/// Shows the collected gifts in two steps. Non-medal gifts come first, in one dialog; medals
	/// follow, summed into one medal dialog. For example, gifts of 5 medals, 3 medals and one item
	/// show the item first, then a dialog adding 8 medals.
	/// </summary>
	private IEnumerator ItemGetEvent()
	{
		if(mGiftItemList == null)
		{
			mbItemGet = false;
			mState.Change(STATE.EVENT_ROOT);
			yield break;
		}

		if(mGiftItemList.Count == 0)
		{
			mbItemGet = false;
			mState.Change(STATE.EVENT_ROOT);
			yield break;
		}

		// 報酬をアイテムを先に表示して、メダルを後から表示する（メモリ圧迫対策）
		int addMedal = 0;
		List<GiftItem> dispListGift = new List<GiftItem>();
		foreach(var gift in mGiftItemList)
		{
			if(gift.Kind == (int)Def.GIFT_TYPE.TYPE_MEDAL)
			{
				addMedal += gift.Quantity;
			}
			else
			{
				dispListGift.Add(gift);
			}
		}
		
		if (dispListGift.Count > 0)
		{
			bool celebrateDialog_close = false;
			// If any non-medal gift is a partner, only that partner's share dialog is shown;
			// otherwise a celebrate dialog lists them all.
			var partner = dispListGift.FirstOrDefault(gift => mGame.Gift.IsPartner(gift));
			if (partner != null)
			{
				var dialog = Util.CreateGameObject("PartnerShareDialogDialog", this.gameObject.transform.parent.gameObject).AddComponent<PartnerShareDialogDialog>();
				dialog.Init(partner.ItemID, 400, 0);
				dialog.SetClosedCallback(() => celebrateDialog_close = true);
				dialog.SetBaseDepth(mBaseDepth + 10);
			}
			else
			{
				var dialog = Util.CreateGameObject("SeasonEvent2CelebrateDialog", this.gameObject.transform.parent.gameObject).AddComponent<SeasonEventCelebrateDialog>();
				// 最後の判定をfalseにすることで外向け告知をしない
				dialog.Init(dispListGift, false);
				dialog.SetClosedCallback(()=>	celebrateDialog_close = true);
				dialog.SetBaseDepth(mBaseDepth+10);
			}

			while(!celebrateDialog_close)
			{
				yield return null;
			}
		}

		// 獲得演出
		if(addMedal > 0)
		{
			// メダルの達成ステージを取得
			var ClearPageNo  = 0;
			var ClearStageNo = 0;
			// The stage passed to the medal dialog is 1-based, ClearStageNo + 1.
			GetClearStageReward(ref ClearPageNo, ref ClearStageNo);

			var dialog = Util.CreateGameObject("SeasonEvent2MedalGAinDialog", this.gameObject.transform.parent.gameObject).AddComponent<MedalGainDialog>();
			bool gainMedalDialog_close = false;
			dialog.Init((MedalGainDialog.SELECT_ITEM i) => gainMedalDialog_close = true,
				MedalGainDialog.GainType.RallyPresent,
				mGame.mBeforeGainMedal, addMedal,
				0, mGame.mPlayer.Medal, ClearStageNo+1, null);
			dialog.SetBaseDepth(mBaseDepth+10);
			// Adds the medals to the running total once the dialog has been given the previous
			// count.
			mGame.AddBeforeGainMedal(addMedal);

			while(!gainMedalDialog_close)
			{
				yield return null;
			}
		}

		mbItemGet = false;
		mState.Change(STATE.EVENT_ROOT);
		yield break;
	}


	/// <summary>
	/// Animates the stamp onto the prize icon that BuildDialog kept in mStampedPrize. The frame
	/// fades out over 0.5 s, then the stamp plays three scale phases before returning to
	/// EVENT_ROOT.
	/// </summary>
	private IEnumerator PartnerGetEvent()
	{
		// 押された感演出の開始
		UISprite Stamp = null;
		UISprite Frame = null;
		if(mStampedPrize != null)
		{
			var child = mStampedPrize.transform.FindChild("PrizeInfoGet").gameObject;
			if(child != null)
			{
				Stamp = child.GetComponent<UISprite>();
			}

			child = mStampedPrize.transform.FindChild("PrizeInfoFrame").gameObject;
			if(child != null)
			{
				Frame = child.GetComponent<UISprite>();
			}
		}

		if(Frame != null)
		{
			// フレームのフェードを90度から開始
			var angle = 90.0f;
			// The angle falls from 90 at 180 degrees per second, so alpha goes from 1 to 0 over
			// 0.5 s.
			while(angle > 0.0f)
			{
				angle -= Time.deltaTime * 180.0f;
				var alpha = 1.0f * Mathf.Sin(angle * Mathf.Deg2Rad);
				Frame.alpha = alpha;
				yield return null;
			}

			NGUITools.SetActive(Frame.gameObject, false);
		}

		if(Stamp != null)
		{
            PlaySE(Res.SOUND_INDEX.SE_RANKUP);

			NGUITools.SetActive(Stamp.gameObject, true);

			// チェックの小さくなりつつフェードインする演出
			float fTime = 0.0f;
			// Phase 1, 0.35 s: the scale shrinks from 4 to 1 and alpha rises to about 0.72 (0.35 *
			// 2 / 0.975).
			while(fTime < 0.35f)
			{
				var scale = 4.0f - ((fTime / 0.35f) * 3.0f);
				Stamp.gameObject.transform.localScale = new Vector3(scale, scale, 1);
				Stamp.alpha = fTime * 2.0f / 0.975f;
				yield return null;
				fTime += Time.deltaTime;
			}
			// 拡縮をしながらフェードインする演出
			fTime -= 0.35f;
			// Subtracting each phase length carries leftover frame time into the next phase. Phase
			// 2, 0.275 s: the scale grows from 1 to 2 and alpha climbs from about 0.72 toward 1.
			while(fTime < 0.275f)
			{
				var scale = 1.0f + (fTime / 0.275f);
				Stamp.gameObject.transform.localScale = new Vector3(scale, scale, 1);
				Stamp.alpha = fTime + (0.7f / 0.975f);
				yield return null;
				fTime += Time.deltaTime;
			}

			// 拡縮しながら最終サイズまで縮小する演出
			fTime -= 0.275f;
			// Phase 3, 0.165 s: the scale settles from 2 back to 1 at full alpha.
			while(fTime < 0.165f)
			{
				var scale = 2.0f - (fTime / 0.165f);
				Stamp.gameObject.transform.localScale = new Vector3(scale, scale, 1);
				Stamp.alpha = 1.0f;
				yield return null;
				fTime += Time.deltaTime;
			}

			Stamp.gameObject.transform.localScale = new Vector3(1, 1, 1);
			Stamp.alpha = 1.0f;
		}

		mbPartnerGet = false;
		mState.Change(STATE.EVENT_ROOT);

		yield break;
	}

	/// <summary>
	/// Shows the course-clear banner. If the shown page is behind the playable page, as Start
	/// arranged, it slides to the next page and shows the difficulty banner when the page has one,
	/// then a bonus banner. The partner variant is used when the page's final reward is a partner.
	/// </summary>
	private IEnumerator CourseClearEvent()
	{
		yield return new WaitForSeconds(0.5f);

        PlaySE(Res.SOUND_INDEX.SE_RALLY_COURSE_CLEAR);

		// 演出バナー
		StartCoroutine(CreateEventMessage("43", 0.0f));

		yield return new WaitForSeconds(1.5f);

		if(mSelectPageNo < mSave.PlayablePage)
		{
			mSelectPageNo ++;
			
			StartCoroutine(MapChangeEvent(CHANGE_TYPE.NEXT));
			yield return new WaitForSeconds(0.5f);

			PlaySE(Res.SOUND_INDEX.SE_BINGO_REACH);
            // The difficulty banner stays 3 s when GameMain.EN is false and 10 s otherwise, but
            // the coroutine waits only 4.5 s before the next banner either way.
            float staytime;
            if(!GameMain.EN)
            {
                staytime = 3.0f;
            }
            else
            {
                staytime = 10.0f;
            }

            if (mDialogInfo.MapInfoList[mSelectPageNo].Difficulty != 0)
			{
				StartCoroutine(CreateEventMessage("52", 0f, staytime));
				yield return new WaitForSeconds(4.5f);
			}

			if(IsClearBonusPartner(mSelectPageNo))
			{
				StartCoroutine(CreateEventMessage("105", 0f, 3));
				yield return new WaitForSeconds(4.5f);
			}
			else
			{
				StartCoroutine(CreateEventMessage("59", 0f, 3));
				yield return new WaitForSeconds(4.5f);
			}
		}

		// A pending next prize is highlighted by the relief-partner event, which EVENT_ROOT runs
		// next.
		if(mNextPrize)
		{
			mbReliefPartner = true;
		}
		mbCourseClear = false;
		mState.Change(STATE.EVENT_ROOT);

		yield break;
	}

	/// <summary>
	/// Plays the goal banner once. Clearing FirstGoalFlag stops Init from raising it again.
	/// </summary>
	private IEnumerator GoalEvent()
	{
		yield return new WaitForSeconds(0.5f);

		PlaySE(Res.SOUND_INDEX.SE_BINGO_COMP);

		StartCoroutine(CreateEventMessage("55", 0.0f, 1.8f));

		yield return new WaitForSeconds(1.5f);

		mbGoal = false;
		mSave.FirstGoalFlag = false;

		mState.Change(STATE.EVENT_ROOT);

		yield break;
	}

	/// <summary>
	/// Shows the no-key tutorial dialog and waits for it to close. It then requests a forced play
	/// of the playable level and sets the save flag so Init does not raise the tutorial again.
	/// </summary>
	private IEnumerator NoKeyEvent()
	{
		yield return new WaitForSeconds(0.5f);

		var parent = this.gameObject.transform.parent.gameObject;
		var bWait = false;
		var confirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
		confirmDialog.Init(
				Localization.Get("SeasonEvent2_Tut_NoGetKey_Title"),
				string.Format(Localization.Get("SeasonEvent2_Tut_NoGetKey_Message")),
				ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
		confirmDialog.SetClosedCallback((ConfirmDialog.SELECT_ITEM i) => bWait = true);
		confirmDialog.SetBaseDepth(mBaseDepth + 10);

		while(!bWait)
		{
			yield return 0;
		}

		yield return new WaitForSeconds(1.5f);

		mbNoGetKeyTutorial = false;
		mForcePlay = true;
		mSave.flagTable.Set(Event2SaveData.FLAG_INDEX.Tut_NotGetKey);
		mState.Change(STATE.EVENT_ROOT);

		yield break;
	}

	/// <summary>
	/// Pops a banner sprite in over 1.2 s, holds it when StayTime is positive, then fades it out
	/// over 0.2 s and destroys it. Callers start it as a separate coroutine and time their own
	/// waits.
	/// </summary>
	private IEnumerator CreateEventMessage(string spriteName, float ofsY = 0, float StayTime = 0)
	{
		UISprite MsgSprite = Util.CreateSprite("Rally_Message", gameObject, atlas);
		Util.SetSpriteInfo(MsgSprite, spriteName, mBaseDepth+10, Vector3.zero, Vector3.one,false, UIWidget.Pivot.Center);

		MsgSprite.transform.localPosition = new Vector3(0, ofsY, 0);

		float time = 0;
		// The scale angle starts at 65 degrees, so the scale opens at about 1 + 1.2 * 0.906 = 2.09
		// and eases to 1 by about 0.64 s. Alpha reaches 1 at 0.5 s.
		while(time < 1.2f)
		{
			float scale_angle = 65 + 180 * time;
			if(scale_angle > 180)
			{
				scale_angle = 180;
			}
			float scale_rate = 1 + 1.2f * Mathf.Sin(scale_angle * Mathf.Deg2Rad);
			MsgSprite.transform.localScale = Vector3.one * scale_rate;

			float alpha_angle = 180 * time;
			if(alpha_angle > 90)
			{
				alpha_angle = 90;
			}
			float alpha_rate  = Mathf.Sin(alpha_angle * Mathf.Deg2Rad);
			MsgSprite.color = new Color(1, 1, 1, alpha_rate);

			yield return null;

			time += Time.deltaTime;
		}

		// The first 70% of the hold is fixed. A touch-up cuts the remaining 30% short.
		if(StayTime > 0)
		{
			yield return new WaitForSeconds(StayTime*0.7f);
	
			time = 0;
			while(time < StayTime*0.3f)
			{
				if(mGame.mTouchUpTrg)
				{
					break;
				}
				yield return null;

				time += Time.deltaTime;
			}
		}

		time = 0;
		// The alpha angle reaches 180 degrees after 0.18 s, so the banner is fully transparent
		// just before the 0.2 s loop ends, growing slightly to 1.03.
		while(time < 0.2f)
		{
			float scale_rate = 1 + 0.15f * time;
			MsgSprite.transform.localScale = Vector3.one * scale_rate;

			float alpha_angle = 90 + 500 * time;
			if(alpha_angle > 180)
			{
				alpha_angle = 180;
			}
			float alpha_rate  = Mathf.Sin(alpha_angle * Mathf.Deg2Rad);
			MsgSprite.color = new Color(1, 1, 1, alpha_rate);

			yield return null;

			time += Time.deltaTime;
		}

		GameObject.Destroy(MsgSprite.gameObject);

		yield break;
	}

	private IEnumerator CreateFade(FADE_TYPE type)
	{
		mFade = Util.CreateSprite("Fade", gameObject, atlas);
		Util.SetSpriteInfo(mFade, "39", 100, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		mFade.SetDimensions((int)mLogScreen.x, (int)mLogScreen.y);
		mFade.color = new Color(1, 1, 1, 0);

		float time = 0;
		const float ANIM_TIME = 0.6f;
		while(time < ANIM_TIME)
		{
			float angle = 90 * time / ANIM_TIME;
			if(angle > 180)
			{
				angle = 180;
			}

			float rate;
			switch(type)
			{
			case FADE_TYPE.IN:
				rate = Mathf.Sin(angle * Mathf.Deg2Rad);
				break;

			case FADE_TYPE.OUT:
				rate = 1 - Mathf.Sin(angle * Mathf.Deg2Rad);
				break;

			default:
				rate = 0;
				break;
			}
			mFade.color = new Color(1, 1, 1, rate);
			yield return null;

			time += Time.deltaTime;
		}

		yield break;
	}
	
	/// <summary>
	/// Pulses the playable stage's button for the dialog's lifetime. The scale is 1 + (sin + 1) /
	/// 16, between 1 and 1.125, with a 1.8 s period at 200 degrees per second. While no button is
	/// set it waits and restarts from angle 0.
	/// </summary>
	private IEnumerator AppealCurrentButton()
	{
        float angle = 0;
        while(true)
        {
            if(mAppealButton == null)
            {
                angle = 0;
                yield return 0;
                continue;
            }

            angle += Time.deltaTime * 200;
            float scale = 1 + ((Mathf.Sin(angle * Mathf.Deg2Rad) + 1) / 16);
            mAppealButton.target.transform.localScale = new Vector3(scale, scale, 1.0f);

            yield return 0;
        }
    }

	private IEnumerator AppealKey(UISprite sprite)
	{
		float angle;
		while(true)
		{
		    angle = 0;
		    while(angle < 2)
		    {
			    angle += Time.deltaTime;
			    yield return 0;
            }

			angle = 0;
			while(angle < 360)
			{
				angle += Time.deltaTime * 200;
				float scale = Mathf.Cos(angle * Mathf.Deg2Rad);
				sprite.transform.localScale = new Vector3(scale, 1.0f, 1.0f);
				yield return 0;
			}
		}
	}

	/// <summary>
	/// Pulses a prize icon between scale 1 and 1.1. The angle wraps at 180 degrees, so only the
	/// positive half of the sine is used, one swell every 1.8 s at 100 degrees per second.
	/// </summary>
	private IEnumerator AppealPrize(UISprite sprite)
	{
		float angle = 0;
		while(true)
		{
			if(sprite == null)
			{
				angle = 0;
				yield return 0;
				continue;
			}

			angle += Time.deltaTime * 100;
			if (angle > 180)
			{
				angle -= 180;
			}
			float scale = 1 + (0.1f * Mathf.Sin(angle * Mathf.Deg2Rad));
			sprite.transform.localScale = new Vector3(scale, scale, 1.0f);
			yield return 0;
		}
	}

	/// <summary>
	/// True when the page's last level has a partner reward, the same GiftSendType 5 and ItemType 2
	/// test that BuildDialog uses for the prize icons.
	/// </summary>
	private bool IsClearBonusPartner(int page)
	{
		int stage = mDialogInfo.MapInfoList[page].LevelInfoList.Count;
		LevelInfo info = mDialogInfo.MapInfoList[page].LevelInfoList[stage-1];
		return info.RewardIndex != 0 && mDialogInfo.RewardList[info.RewardIndex].GiftSendType == 5
							&& mDialogInfo.RewardList[info.RewardIndex].ItemType == 2;
	}

	/// <summary>
	/// True when the stage from GetClearStageReward is the last level of its page and carries a
	/// reward index.
	/// </summary>
	private bool IsClearBonusGet()
	{
		int page  = 0;
		int stage = 0;

		GetClearStageReward(ref page, ref stage);

		LevelInfo info = mDialogInfo.MapInfoList[page].LevelInfoList[stage];
		return info.RewardIndex != 0 && stage == (mDialogInfo.MapInfoList[page].LevelInfoList.Count - 1);
	}

    /// <summary>
    /// Plays the clear-bonus animation once with a skip button, in ANIME_WAIT so the back key also
    /// skips. After it ends or is skipped, it fades the skip button, marks the reward tutorial
    /// done, saves, returns to MAIN and highlights the next prize.
    /// </summary>
    private IEnumerator NoticeRewardEffect()
    {
        var gameObj = Util.CreateGameObject("NoticeRewardEffect", this.gameObject);
        var anime = gameObj.AddComponent<UISsSpriteP>();
        anime.Position = Vector3.zero;
        anime.Scale = Vector3.one;
        anime.Rotation = new Vector3(0, 0, 0);
		anime.Animation = SeasonEvent2Animation.LoadAnimation(SeasonEvent2Animation.EVENT2_ANIM_INDEX.EVENT2_CLEAR_BONUS);
        anime.PlayCount = 1;
        anime.depth = mBaseDepth + 10;

        var LcHudAtlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
        UIImageButton Skip = Util.CreateJellyImageButton("ButtonSkip", gameObject, LcHudAtlas);
        Util.SetImageButtonInfo(Skip, "1", "1", "1", mBaseDepth+11, Vector3.zero, Vector3.one);
        Util.AddImageButtonMessage(Skip, this.gameObject, "OnSkipPushed", UIButtonMessage.Trigger.OnClick);
		Skip.gameObject.transform.localPosition = new Vector3(0, -520, 0);         

        mState.Reset(STATE.ANIME_WAIT, true);

        yield return null;

        // Waits one frame before polling IsPlaying, then stops on the end of the animation or a
        // skip request.
        while (anime.IsPlaying())
        {
            if(mSkipNoticeReward)
            {
                break;
            }

            yield return null;
        }

		GameObject.Destroy(anime.gameObject);
        StartCoroutine(DisableSkipButton(Skip));

        mSave.RewardTutorialDone = true;
        mGame.Save();

		mState.Reset(STATE.MAIN, true);

        // 未取得報酬をまだ取っていないなら交換演出スタート
        StartCoroutine(ReliefPartnerEvent());
    }

    /// <summary>
    /// Fades the button out over 0.25 s at 360 degrees per second, then destroys it.
    /// </summary>
    private IEnumerator DisableSkipButton(UIImageButton button)
    {
        float angle = 0;
        while(angle < 90)
        {
            angle += Time.deltaTime * 360;
            if(angle > 90)
            {
                angle = 90;
            }

            float rate = 1 - Mathf.Sin(angle * Mathf.Deg2Rad);
            button.target.alpha = rate;
            yield return null;
        }

		GameObject.Destroy(button.gameObject);
        yield break;
    }

    // 報酬交換演出
	private IEnumerator ReliefPartnerEvent()
	{
	    // 押された感演出の開始
        bool isEvent = mbReliefPartner;
        // When started as an event (mbReliefPartner set), the frame of mNextPrize fades over 0.5 s
        // and the state returns to EVENT_ROOT afterwards. When called directly, the frame is
        // hidden at once and the state is left alone.
        if(mNextPrize != null)
        {
            UISprite Frame = null;

            GameObject child = mNextPrize.transform.FindChild("PrizeInfoFrame").gameObject;
            if (child != null)
            {
                Frame = child.GetComponent<UISprite>();
            }

            if (Frame != null)
            {
                // フレームのフェードを90度から開始
                float angle = 90.0f;
                if(!isEvent)
                {
                    angle = 0.0f;
                }

                if (Frame.isVisible)
                {
                    while (angle > 0.0f)
                    {
                        angle -= Time.deltaTime * 180.0f;
                        float alpha = 1.0f * Mathf.Sin(angle * Mathf.Deg2Rad);
                        Frame.alpha = alpha;
                        yield return null;
                    }

                    NGUITools.SetActive(Frame.gameObject, false);
                }
            }

            // The pulse and the arrow are started only once; a set mArrowPrize prevents duplicates
            // on later calls.
            if(mArrowPrize == null)
            {
                StartCoroutine(AppealPrize(mNextPrize));

                Vector3 mNextPrizePos = mNextPrize.transform.localPosition;
                UISprite ArrowPrize = Util.CreateSprite("PrizeArrow", gameObject, atlas);
                Util.SetSpriteInfo(ArrowPrize, "93", mBaseDepth+3, new Vector3(mNextPrizePos.x, mNextPrizePos.y + 54, 0), Vector3.one, false, UIWidget.Pivot.Center);
                ArrowPrize.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));

                mArrowPrize = ArrowPrize;
            }
        }

        if(isEvent)
        {
            mbReliefPartner = false;
            mState.Change(STATE.EVENT_ROOT);
        }

	    yield break;
    }

	/// <summary>
	/// Creates the sale button from the localized HUD atlas. Its visible size is the atlas sprite's
	/// size minus its padding, and it is placed from the right edge adjusted by the safe area. It
	/// then starts the coroutine that shows, hides and animates it.
	/// </summary>
	private void CreateSpecialSaleButton()
	{
		var atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		var button = Util.CreateJellyImageButton("SpecialSale", gameObject, atlas);
		var iconName = ""+mGame.GetSpecialSaleIconName();

        // ボタンのサイズをアトラスから取得する
        UISpriteData SpriteData = button.target.atlas.GetSprite(iconName);
        specialSaleButtunSizeW = SpriteData.width - (SpriteData.paddingLeft + SpriteData.paddingRight);   // ボタンのサイズは左右トリミング分の長さを引いた分とする
        specialSaleButtunSizeH = SpriteData.height - (SpriteData.paddingBottom + SpriteData.paddingTop);  // ボタンのサイズは上下トリミング分の長さを引いた分とする

        // 拡縮の基準位置はボタンの右端からするため、固定値とセーフエリア分を足す
        float posX = -specialSaleButtunSizeW / 2 + START_EXTEND_BUTTUON_X + (0 - SDGraphics.SafeArea.EdgeRightX) - 10;
        // With a visible size of 120x100 and EdgeRightX 0, the button sits at x = -60 + 320 - 10 =
        // 250 and y = -50 + 537 - 10 = 477.
        float posY = -specialSaleButtunSizeH / 2 + START_EXTEND_BUTTUON_Y - 10;

		Util.SetImageButtonInfo(button, iconName, iconName, iconName, mBaseDepth+2, new Vector3(posX, posY, 0), Vector3.one);
        Util.AddImageButtonMessage(button, gameObject, "OnSpecialSalePushed", UIButtonMessage.Trigger.OnClick);

        StartCoroutine(UpdateSpecialSaleButton(button));

        UISprite attention = Util.CreateSprite("SaleAttention", button.gameObject, atlas);
        Util.SetSpriteInfo(attention, "113", mBaseDepth + 3, new Vector3(0, -specialSaleButtunSizeH / 2, 0), Vector3.one, false, UIWidget.Pivot.Center);
	}

	/// <summary>
	/// Default sizes that CreateSpecialSaleButton overwrites from the atlas before any position is
	/// computed.
	/// </summary>
	private float specialSaleButtunSizeW = 120;
	private float specialSaleButtunSizeH = 100;
	/// <summary>
	/// Refreshed every frame by UpdateSpecialSaleButton from IsSpecialStoreEnable.
	/// </summary>
	public bool SpecialSaleButtonEnble { get; private set; }

    /// <summary>
    /// Gives access to the animation helper created in Start. CreateMap passes it to each balloon.
    /// </summary>
    public SeasonEvent2Animation SeasonEvent2Animation
    {
        get { return _seasonEvent2Animation; }
    }

	/// <summary>
	/// Shows, hides and animates the sale button every frame until the button is destroyed.
	/// Visibility changes only on MAIN frames where mSpecialSaleUpdateEnable is true; in any other
	/// state the last visibility is kept.
	/// </summary>
	private IEnumerator UpdateSpecialSaleButton(UIImageButton Button)
	{
		Vector3 BasePos = Button.transform.localPosition;
		int    bound_counter = 0;
		float  velocity      = 0;
		float  y_offset      = 0;
		float  alpha_rate    = 0;
		float  alpha         = 0;
        UISprite btnImage    = Button.target;
        bool rotate_enable   = false;
        float rotate_time    = 0;
		bool is_draw         = false;
		bool is_draw_old     = false;

        while(true)
        {
			if (Button == null)
			{
				yield break;
			}

            SpecialSaleButtonEnble = mGame.IsSpecialStoreEnable();

			// フェードを考慮しているので毎フレームボタンの位置を調整する
        	float posY = -specialSaleButtunSizeH / 2 + START_EXTEND_BUTTUON_Y - 10;
        	BasePos = new Vector3(Button.transform.localPosition.x, posY, Button.transform.localPosition.z);

			is_draw_old = is_draw;
			// While the button is visible, the y position is recomputed each frame from the fixed
			// base, with x and z kept as they are.
			if(mState.GetStatus() == STATE.MAIN && mSpecialSaleUpdateEnable)
			{
				is_draw = SpecialSaleButtonEnble;
			}
	
			// Showing starts a bounce at velocity 55 with two arcs and alpha rising 0.2 per frame,
			// full in 5 frames. Hiding starts one arc with alpha falling 0.15 per frame, so about
			// 7 frames.
			if(is_draw_old != is_draw)
			{
				if(is_draw)
				{
					// 開始時（跳ねて追加する）
					bound_counter = 1;
					velocity      = 55;
					alpha_rate    = 0.2f;
					alpha         = 0; 

					NGUITools.SetActive(Button.gameObject, true);
					Button.transform.localScale    = Vector3.one;
					btnImage.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
					y_offset      = 0;
				}
				else
				{
					// 終了時（フェードして消える）
					bound_counter = 0;
					velocity      = 55;
					alpha_rate    = -0.15f;
					alpha         = 1;
					y_offset      = 0;
				}
			}

			if(bound_counter < 0)
			{
				y_offset = 0;
			}
			else
			{
				// Gravity is 325 units per second squared in scaled units. Each landing reverses
				// velocity at 80% and decrements the counter, and once the counter is below 0 the
				// button stays on its base.
				velocity += -25 * Time.deltaTime * 13;
				y_offset += velocity * Time.deltaTime * 13;

				if(y_offset < 0)
				{
					y_offset = 0;
					bound_counter --;
					velocity = -0.8f * velocity;
				}
				else if(y_offset > 40)
				{
					y_offset = 40;
				}
			}

			Button.transform.localPosition = BasePos + new Vector3(0, y_offset, 0);

			alpha += alpha_rate;
			if(alpha > 1)
			{
				alpha = 1;
			}
			else if(alpha <= 0)
			{
				// Reaching zero alpha also deactivates the button, so a hidden button cannot be
				// pressed.
				alpha = 0;
				if(NGUITools.GetActive(Button.gameObject) == true)
				{
					NGUITools.SetActive(Button.gameObject, false);
				}
			}
			Util.SetImageButtonColor(Button, new Color(1, 1, 1, alpha));

            // 登場から4秒たったら左右に揺れる演出を追加
            if(alpha >= 1 && rotate_enable == false)
            {
                // After 4 s at full alpha a wobble begins: ±8 degrees with a 0.4 s period for 0.8
                // s, two swings. Then the 4 s count starts again.
                rotate_time += Time.deltaTime;
                if(rotate_time > 4.0f)
                {
                    rotate_enable = true;
                    rotate_time = 0;
                }
            }

            if(rotate_enable)
            {
                // 0.4秒周期で0.8秒間揺らす
                float rotate_angle = -8 * Mathf.Sin(2 * Mathf.PI * rotate_time / 0.4f);
                btnImage.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, rotate_angle));

                rotate_time += Time.deltaTime;
                if(rotate_time >= 0.8f)
                {
                    btnImage.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    rotate_enable = false;
                    rotate_time = 0;
                }
            }

			yield return null;
		}
	}

	/// <summary>
	/// Returns true when it opened a dialog. Only works in MAIN, when not busy, with an enabled
	/// button. If the sale has ended it shows a timeout confirm; otherwise it opens the store
	/// dialog. Either dialog brings the state back to MAIN when closed.
	/// </summary>
	public bool OnSpecialSalePushed(GameObject go)
	{
		if (GetBusy())
		{
			return false;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return false;
		}

        if (go == null)
        {
            return false;
        }

        var btn = go.GetComponent<JellyImageButton>();
        if (!btn.IsEnable())
        {
            return false;
        }

        var parent = this.gameObject.transform.parent.gameObject;
        if (!mGame.IsSpecialStoreEnable())
        {
            mState.Reset(STATE.WAIT, true);

            var dialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
            var message = string.Format(Localization.Get("SpotlightSale_TimeOut_Desc"));
            dialog.Init(
                        Localization.Get("SpotlightSale_TimeOut_Title"),
                        message,
                        ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
            dialog.SetClosedCallback(OnSpecialSaleConfrimDialogClosed);
            dialog.SetBaseDepth(mBaseDepth + 10);
            return true;
        }

        mState.Reset(STATE.WAIT, true);

        var storedialog = Util.CreateGameObject("SpecialStoreDialog", parent).AddComponent<SpecialStoreDialog>();
        storedialog.Init(() => mState.Change(STATE.MAIN), SpecialStoreDialog.Route.Event);
        storedialog.SetBaseDepth(mBaseDepth + 10);
        return true;
    }

    /// <summary>
    /// Returns to MAIN after the timeout confirm closes, whatever was selected.
    /// </summary>
    private void OnSpecialSaleConfrimDialogClosed(ConfirmDialog.SELECT_ITEM item)
    {
        mState.Change(STATE.MAIN);
    }
}
