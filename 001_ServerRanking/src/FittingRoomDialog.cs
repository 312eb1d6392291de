/*
 * Runs a full-screen partner picker. It lists the game's companion data in pages of a 3 by 4 icon
 * grid, and previews the tapped partner as an animated figure behind a curtain, with its particles
 * and music. It also stores the chosen partner, or random mode, on the player. Init fills the
 * shared static lists and CompanionIndex, and BuildDialog lays out the widgets from them. Update
 * then drives a STATE machine through the music start, the main input phase, page slides and the
 * closing sequence. A page change builds a new UI_PAGE beside the old one, slides both and
 * destroys the old one, so the frame sprites are moved off a page before it is destroyed; most
 * effects keep one coroutine handle and stop the previous run before starting again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

public class FittingRoomDialog : DialogBase
{
	/// <summary>
	/// One page of the grid. gameObject is the root that CreateContents fills with twelve slots and
	/// two arrow buttons: LA sends OnPagePrev and RA sends OnPageNext. Destroying that root also
	/// destroys every child, including any frame sprite still parented to it.
	/// </summary>
	private class UI_PAGE
	{
		public int pageIndex;

		public GameObject gameObject;

		public UIImageButton LA;

		public UIImageButton RA;

		/// <summary>
		/// Keyed by display index, not companion index. PartnerActivate removes an entry once its
		/// partner has been previewed.
		/// </summary>
		public Dictionary<int, UISprite> NEWS;

		public UI_PAGE(int pageIndex)
		{
			NEWS = new Dictionary<int, UISprite>();
			this.pageIndex = pageIndex;
		}

		/// <summary>
		/// Nulls the arrow references and empties the badge map before destroying the root.
		/// gameObject is null afterwards, so a second call only clears the references again.
		/// </summary>
		public void Destroy()
		{
			LA = null;
			RA = null;
			NEWS.Clear();
			if (gameObject != null)
			{
				Object.Destroy(gameObject);
				gameObject = null;
			}
		}
	}

	public delegate void OnDialogClosed();

	/// <summary>
	/// Driven by Update. INIT, INIT_SOUND and INIT_END start the music and wait for the curtain.
	/// MAIN accepts input. Each PAGE_ pair runs one frame of setup and then the slide. WAIT idles
	/// while a tutorial, a confirm dialog or ResetContens has control. TERM to TERM_END shut the
	/// dialog down and destroy it.
	/// </summary>
	public enum STATE
	{
		INIT = 0,
		INIT_SOUND = 1,
		INIT_END = 2,
		MAIN = 3,
		WAIT = 4,
		TERM = 5,
		TERM_SOUND = 6,
		TERM_END = 7,
		PAGE_NEXT = 8,
		PAGE_NEXT_DO = 9,
		PAGE_PREV = 10,
		PAGE_PREV_DO = 11
	}

	/// <summary>
	/// INIT means the curtain has never been played. OnCurtainAnimationFinished turns OPENING into
	/// OPEND and CLOSING into CLOSED, and DoActivateCompanion polls these values to learn when a
	/// play has ended.
	/// </summary>
	private enum CURTAIN_STATE
	{
		INIT = 0,
		OPEND = 1,
		CLOSED = 2,
		OPENING = 3,
		CLOSING = 4
	}

	/// <summary>
	/// Static, so it is shared by every instance of the dialog and rebuilt by ContentsInit. Keys
	/// are positions in mGame.mCompanionData. It holds only entries with a nonzero maskType that
	/// also pass the own-only filter.
	/// </summary>
	private static readonly Dictionary<int, CompanionData> COMPANIONS = new Dictionary<int, CompanionData>();

	/// <summary>
	/// The same entries sorted by order. A display index anywhere in this class is a position in
	/// this list, and slot i of page p shows display index p * NumPerPage + i.
	/// </summary>
	private static readonly List<KeyValuePair<int, CompanionData>> DISP_COMPANIONS = new List<KeyValuePair<int, CompanionData>>();

	/// <summary>
	/// Twelve slot centres relative to the page root, filled row by row by ContentsInit.
	/// </summary>
	private static readonly List<Vector2> ICON_POS = new List<Vector2>();

	/// <summary>
	/// One entry per page. Only its Count is read here, for the page total and to decide whether
	/// paging is possible.
	/// </summary>
	private static readonly List<Vector2> PAGE_POS = new List<Vector2>();

	private const float MAX_COL = 4f;

	private const float MAX_ROW = 3f;

	private const float GRID_W = 140f;

	private const float GRID_H = 135f;

	private const float PAGER_W = 40f;

	private const string PT_PREFIX = "Pt_";

	private const string PP_PREFIX = "Page_";

	/// <summary>
	/// Must match the twelve ICON_POS entries, because display indices are split into pages with
	/// this value while the slots themselves are laid out from ICON_POS.
	/// </summary>
	private static readonly int NumPerPage = 12;

	private const float GRAVITY = 9.80665f;

	/// <summary>
	/// Degrees per second that a slide advances mScrollAngle. Reaching 90 takes 90 / 196.133, about
	/// 0.46 s.
	/// </summary>
	private const float SCROLL_SPEED = 196.133f;

	/// <summary>
	/// Invoked once in TERM_END, just before the dialog object is destroyed.
	/// </summary>
	private OnDialogClosed mCallback;

	private UIAnchor mAnchorTop;

	private UISprite mBgmSign;

	private UISprite mRandomSign;

	private UISsSpriteP mCompanion;

	private UISsSpriteP mCurtain;

	private UILabel mCompanionName;

	private UISprite mActiveFrame;

	private UISprite mSelectFrame;

	private NumberImageString mPageNum;

	private NumberImageString mPageMax;

	private UIImageButton mSelectButton;

	private UIImageButton mSwitchOwnOnlyButton;

	private UISprite mRandomStatus;

	private SsAnimation mCurtainOpenAnimation;

	private bool mDispOwnOnly;

	/// <summary>
	/// Y of the top edge of the grid panel. Set in BuildDialog and reused for every page created
	/// later.
	/// </summary>
	private float mPagePosY;

	private int mPageDepth;

	/// <summary>
	/// The page currently shown. During a slide, mOldPage holds the outgoing page until
	/// OnPageMoveFinish destroys it.
	/// </summary>
	private UI_PAGE mPage;

	private UI_PAGE mOldPage;

	/// <summary>
	/// Display index of the partner marked as the choice by the select frame; -1 when there is
	/// none.
	/// </summary>
	private int mSelect = -1;

	private int mOldSelect = -1;

	/// <summary>
	/// Display index of the partner previewed behind the curtain and marked by the active frame; -1
	/// when there is none.
	/// </summary>
	private int mActivate = -1;

	private int mOldActivate = -1;

	public const int BGM_CHANNEL = 0;

	private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);

	/// <summary>
	/// Real-time stamp taken when music is stopped. INIT_SOUND and TERM_SOUND wait until 0.5 s have
	/// passed since this stamp.
	/// </summary>
	private float mBgmWaitTime;

	/// <summary>
	/// NONE means no tutorial. Any other value makes INIT_END hand control to TutorialStart.
	/// </summary>
	private Def.TUTORIAL_INDEX mPartnerTutorial = Def.TUTORIAL_INDEX.NONE;

	/// <summary>
	/// Looping animation the companion returns to after each tap reaction. It stays null until a
	/// preview loads successfully.
	/// </summary>
	private SsAnimation mCompanionIdle;

	private GameObject mParticleRoot;

	/// <summary>
	/// Particle systems created for the current preview, so StopParticles can destroy them.
	/// </summary>
	private List<ParticleSystem> mParticles;

	/// <summary>
	/// Gate for tap reactions. It is cleared while a preview or a tap reaction runs, and set again
	/// when that run ends or fails to load.
	/// </summary>
	private bool mTapAvailable;

	/// <summary>
	/// Loads the previewed partner's downloaded animation files. It is replaced on each preview,
	/// and cleared then disposed when replaced or when the dialog is destroyed.
	/// </summary>
	private JALTAROSsDefaultResolver mSsResolver;

	/// <summary>
	/// Set once a drag has triggered a page change, so the same drag cannot trigger a second one.
	/// Cleared when the touch ends, on a state change, or when a slide finishes.
	/// </summary>
	private bool mPageMoved;

	private float mScrollSpeed;

	/// <summary>
	/// Has two uses. In MAIN it sums drag distance toward the ±10 threshold. During a slide it is
	/// the 0 to 90 degree angle whose sine sets how far the pages have moved.
	/// </summary>
	private float mScrollAngle;

	/// <summary>
	/// Signed slide distance: the logical screen width times +1 for the next page or -1 for the
	/// previous page.
	/// </summary>
	private float mScrollVolume;

	private Coroutine mUpdatePartsCoroutine;

	/// <summary>
	/// Degrees per second for the sine fade-ins. Going from transparent to opaque takes 90 /
	/// 294.1995, about 0.31 s.
	/// </summary>
	private const float FADE_SPEED = 294.1995f;

	private float mUpdatePartsAngle;

	/// <summary>
	/// The arrow sprites that DoUpdateParts fades in. Set to null by StopUpdateParts.
	/// </summary>
	private List<UISprite> mUpdateSprites;

	private Coroutine mNewEffectCoroutine;

	private Coroutine mActivateCoroutine;

	private int mCompanionDepth;

	private int mCurtainDepth;

	/// <summary>
	/// Read and written both by DoActivateCompanion and by the curtain's finish callback.
	/// </summary>
	private CURTAIN_STATE mCurtainState;

	private Coroutine mCompanionTapCoroutine;

	private Coroutine mActiveFrameCoroutine;

	private float mActiveFrameAngle;

	private Coroutine mSelectButtonEnableCoroutine;

	/// <summary>
	/// True while a DoSetSelectButtonEnable run is pending. OnSelectPushed and OnRandomPushed skip
	/// their button sound while it is set.
	/// </summary>
	private bool mSelectButtonSEBusy;

	private Coroutine mSelectFrameCoroutine;

	private float mSelectFrameAngle;

	/// <summary>
	/// Index into mGame.mCompanionData of the partner chosen in this dialog. mSelect and mActivate,
	/// by contrast, are display indices.
	/// </summary>
	public int CompanionIndex { get; private set; }

	/// <summary>
	/// Track path decided for the previewed partner. It falls back to the default puzzle track when
	/// the partner's bgmPath is empty or NONE.
	/// </summary>
	public string BGMPath { get; private set; }

	public override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Stops every coroutine first, so none of them keeps using the particles, animations or
	/// resolver released below. OnDestroy cannot wait, so the resolver's Clear routine is only
	/// handed to CoroutineWithData before Dispose is called.
	/// </summary>
	public override void OnDestroy()
	{
		StopAllCoroutines();
		StopParticles();
		if (mAnchorTop != null)
		{
			Object.Destroy(mAnchorTop.gameObject);
			mAnchorTop = null;
		}
		if (mCurtain != null)
		{
			mCurtain.Animation = null;
		}
		if (mCurtainOpenAnimation != null)
		{
			mCurtainOpenAnimation = null;
		}
		if (mCompanion != null)
		{
			mCompanion.Animation = null;
		}
		if (mCompanionIdle != null)
		{
			mCompanionIdle = null;
		}
		if (mSsResolver != null)
		{
            new CoroutineWithData(null,mSsResolver.Clear(true));
			mSsResolver.Dispose();
			mSsResolver = null;
		}
		base.OnDestroy();
	}

	public override void Update()
	{
		base.Update();
		switch (mState.GetStatus())
		{
		// Waits until GetBusy is false. It then stops the current music, stamps the time and sets
		// mNeedReplayBGMAtMap.
		case STATE.INIT:
			if (!GetBusy())
			{
				mGame.Sound.StopMusic();
				mBgmWaitTime = Time.realtimeSinceStartup;
				mGame.mNeedReplayBGMAtMap = true;
				mState.Change(STATE.INIT_SOUND);
			}
			break;
		case STATE.INIT_SOUND:
			// Half a second after the stop, plays the previewed partner's track. If mActivate is
			// -1, GetCompanionData returns null and the fallback track plays.
			if (!(Time.realtimeSinceStartup - mBgmWaitTime < 0.5f))
			{
				int companionIndex = 0;
				CompanionData companionData = GetCompanionData(mActivate, out companionIndex);
				if (companionData != null && !string.IsNullOrEmpty(companionData.bgmPath) && companionData.bgmPath != "NONE")
				{
					BGMPath = companionData.bgmPath + ".mp3";
				}
				else
				{
					BGMPath = "Sound/puzzle00.mp3";
				}
				mGame.Sound.PlayMusic(BGMPath, 0);
				mGame.Sound.SetMusicVolume(1f, 0);
				mState.Change(STATE.INIT_END);
			}
			break;
		case STATE.INIT_END:
			// Stays here until the first preview has moved the curtain out of INIT. A pending
			// partner tutorial then takes over in WAIT; otherwise input opens in MAIN.
			if (mCurtainState == CURTAIN_STATE.INIT)
			{
				break;
			}
			if (IsTutorial())
			{
				TutorialStart(mPartnerTutorial);
				mState.Change(STATE.WAIT);
			}
			else
			{
				mState.Change(STATE.MAIN);
			}
			break;
		case STATE.MAIN:
			// CheckScroll may switch the state to PAGE_NEXT or PAGE_PREV by itself.
			if (CheckScroll())
			{
				break;
			}
			break;
		// Setup and animation are split over two states, so OnPageMoveStart runs once before
		// OnPageMoving is polled on each later frame.
		case STATE.PAGE_NEXT:
			OnPageMoveStart(1);
			mState.Change(STATE.PAGE_NEXT_DO);
			break;
		case STATE.PAGE_NEXT_DO:
			if (OnPageMoving())
			{
				OnPageMoveFinish();
				mState.Change(STATE.MAIN);
			}
			break;
		case STATE.PAGE_PREV:
			OnPageMoveStart(-1);
			mState.Change(STATE.PAGE_PREV_DO);
			break;
		case STATE.PAGE_PREV_DO:
			if (OnPageMoving())
			{
				OnPageMoveFinish();
				mState.Change(STATE.MAIN);
			}
			break;
		case STATE.WAIT:
			break;
		// Entered from OnCloseFinished. It stops the music, then waits 0.5 s in TERM_SOUND before
		// TERM_END calls the callback and destroys the dialog.
		case STATE.TERM:
			mGame.Sound.StopMusic();
			mBgmWaitTime = Time.realtimeSinceStartup;
			mGame.mNeedReplayBGMAtMap = true;
			mState.Change(STATE.TERM_SOUND);
			break;
		case STATE.TERM_SOUND:
			if (!(Time.realtimeSinceStartup - mBgmWaitTime < 0.5f))
			{
				mState.Change(STATE.TERM_END);
			}
			break;
		case STATE.TERM_END:
			if (mCallback != null)
			{
				mCallback();
			}
			Object.Destroy(base.gameObject);
			break;
		}
		mState.Update();
	}

	/// <summary>
	/// Resets the selection and the state, then rebuilds the static companion lists. BuildDialog
	/// later turns CompanionIndex into a page and a display index.
	/// </summary>
	public void Init(int companionIndex)
	{
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
		mState.Reset(STATE.INIT, true);
		CompanionIndex = companionIndex;
		mSelect = -1;
		mOldSelect = -1;
		mActivate = -1;
		mOldActivate = -1;
		ContentsInit();
	}

	/// <summary>
	/// Lays out the dialog from top to bottom. num is the y just under the header, and num2 moves
	/// downward as each band is placed: background page, curtain, signs, content belt, name, grid,
	/// counter and buttons. Once the widgets exist, it previews and marks the partner for
	/// CompanionIndex with scroll set, so there is no button sound or music change. It also starts
	/// the arrow fade and the badge wobble, and shows the page number.
	/// </summary>
	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlas2 = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage atlas3 = SDGraphics.LoadImage(Res.IMAGE.BACKGROUND);
		JALTAROImage atlas4 = SDGraphics.LoadImage(Res.IMAGE.MAPHUD);
		UIFont atlasFont = SDGraphics.LoadFont();
		UISprite uISprite = null;
		UISpriteData spriteData = null;
		UIImageButton uIImageButton = null;
		UILabel uILabel = null;
		Vector2 vector = Util.LogScreenSize();
		Camera component = GameObject.Find("Camera").GetComponent<Camera>();
		mAnchorTop = Util.CreateAnchor("FittingRoomAnchorTop", component.gameObject, UIAnchor.Side.Top, component);
		mCurtainOpenAnimation = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.PT_CURTAIN_OPEN);
		string imageNo = "453";
		uISprite = Util.CreateSprite("Background", base.gameObject, atlas);
		Util.SetSpriteInfo(uISprite, imageNo, mBaseDepth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		uISprite.type = UIBasicSprite.Type.Advanced;
		uISprite.fillDirection = UIBasicSprite.FillDirection.Radial360;
		uISprite.SetDimensions((int)vector.x + 2, (int)vector.y + 2);
		CreateHeader("111", atlas, atlas2, true, 182, 9, null);
		// Header height minus 9. num is half the logical screen height minus this value; for
		// example, a height of 1136 and a header of 100 give 91 here and num = 477.
		float headerHeight = GetHeaderHeight() - 9;
		float num = vector.y / 2f - headerHeight;
		float num2 = num + 1f;
		imageNo = "31";
		uISprite = Util.CreateSprite("BgPage", base.gameObject, atlas3);
		Util.SetSpriteInfo(uISprite, imageNo, mBaseDepth + 3, new Vector3(0f, num2, 0f), Vector3.one, false, UIWidget.Pivot.Top);
		spriteData = uISprite.atlas.GetSprite(imageNo);
		// headerHeight is reused to hold the background page sprite's height. num2 then moves to 4
		// units above that sprite's bottom edge, which is where the curtain sits.
		headerHeight = spriteData.height;
		num2 += (0f - headerHeight) + 4f;
		// The curtain starts unplayed with the open animation attached. OnCurtainAnimationFinished
		// advances mCurtainState each time a play ends.
		mCurtain = Util.CreateGameObject("Curtain", base.gameObject).AddComponent<UISsSpriteP>();
		mCurtainState = CURTAIN_STATE.INIT;
		mCurtain.PlayAtStart = false;
		mCurtain.Animation = mCurtainOpenAnimation;
		mCurtain.PlayCount = 1;
		mCurtain.depth = mBaseDepth + 8;
		mCurtain.transform.localPosition = new Vector3(0f, num2, 0f);
		mCurtain.AnimationFinished = OnCurtainAnimationFinished;
		float num3 = 80f;
		float num4 = -160f;
		mParticles = new List<ParticleSystem>();
		mParticleRoot = Util.CreateGameObject("ParticleRoot", mAnchorTop.gameObject);
		mParticleRoot.transform.localPosition = new Vector3(num3, num4, 0f);
		mCompanion = Util.CreateGameObject("Companion", base.gameObject).AddComponent<UISsSpriteP>();
		// The companion sits 12 units above the curtain's position. It is drawn at base depth + 5,
		// below the curtain at + 8, so the closed curtain covers it.
		mCompanion.transform.localPosition = new Vector3(0f, num2 + 16f - 4f, 0f);
		mCompanionDepth = mBaseDepth + 5;
		num2 = num - headerHeight + -6f;
		float num5 = Util.ToLogX(320f);
		imageNo = "464";
		uISprite = Util.CreateSprite("BgmSign", base.gameObject, atlas);
		Util.SetSpriteInfo(uISprite, imageNo, mBaseDepth + 6, new Vector3(num5, num2, 0f), Vector3.one, false, UIWidget.Pivot.Bottom);
		// Hidden until DoActivateCompanion finds that the partner has its own track.
		NGUITools.SetActive(uISprite.gameObject, false);
		mBgmSign = uISprite;
		num2 = num - 40f;
		float num6 = vector.x / 2f;
		uISprite = Util.CreateSprite("Random", base.gameObject, atlas2);
		Util.SetSpriteInfo(uISprite, "200", mBaseDepth + 9, new Vector3(num6, num2, 0f), Vector3.one, false, UIWidget.Pivot.Right);
		// Kept active. UpdateRandomButton shows or hides it through its alpha.
		NGUITools.SetActive(uISprite.gameObject, false);
		mRandomSign = uISprite;
		float num7 = 610f;
		num2 = num - headerHeight + 10f;
		imageNo = "452";
		uISprite = Util.CreateSprite("ContentBelt", base.gameObject, atlas);
		Util.SetSpriteInfo(uISprite, imageNo, mBaseDepth + 10, new Vector3(0f, num2, 0f), Vector3.one, false, UIWidget.Pivot.Top);
		uISprite.type = UIBasicSprite.Type.Advanced;
		uISprite.fillDirection = UIBasicSprite.FillDirection.Radial360;
		uISprite.SetDimensions((int)vector.x + 2, (int)num7);
		imageNo = "454";
		uISprite = Util.CreateSprite("NameBase", base.gameObject, atlas);
		Util.SetSpriteInfo(uISprite, imageNo, mBaseDepth + 11, new Vector3(0f, num2 - 20f, 0f), Vector3.one, false, UIWidget.Pivot.Top);
		uISprite.type = UIBasicSprite.Type.Advanced;
		uISprite.fillDirection = UIBasicSprite.FillDirection.Radial360;
		uISprite.SetDimensions(475, 50);
		uILabel = Util.CreateLabel("Name", base.gameObject, atlasFont);
		string empty = string.Empty;
		Util.SetLabelInfo(uILabel, empty, mBaseDepth + 12, new Vector3(0f, num2 - 45f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
		uILabel.color = Color.black;
		uILabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		uILabel.SetDimensions(400, 40);
		mCompanionName = uILabel;
		mPagePosY = num2 - 70f;
		mPageDepth = mBaseDepth + 13;
		int dispIndex = -1;
		// Both indices are -1 when the partner for CompanionIndex is not in the display list.
		int pageIndex = CompanionIndexToPageIndex(CompanionIndex, out dispIndex);
		mPage = CreateContents(base.gameObject, new Vector3(0f, mPagePosY, 0f), mPageDepth, pageIndex);
		imageNo = "48";
		// Both frames start under the first page. PartnerActivate and PartnerSelect move them
		// between pages later.
		uISprite = Util.CreateSprite("ActiveFrame", mPage.gameObject, atlas4);
		Util.SetSpriteInfo(uISprite, imageNo, mPageDepth + 5, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		NGUITools.SetActive(uISprite.gameObject, false);
		mActiveFrame = uISprite;
		imageNo = "14";
		uISprite = Util.CreateSprite("SelectFrame", mPage.gameObject, atlas2);
		Util.SetSpriteInfo(uISprite, imageNo, mPageDepth + 6, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		NGUITools.SetActive(uISprite.gameObject, false);
		mSelectFrame = uISprite;
		// The page counter, "n / max" with the slash sprite between, and the filter toggle sit 490
		// units below the grid's top edge.
		float num8 = mPagePosY - 490f;
		mPageNum = Util.CreateGameObject("PageNum", base.gameObject).AddComponent<NumberImageString>();
		mPageNum.Init(2, 0, mPageDepth + 2, 0.7f, UIWidget.Pivot.Right);
		mPageNum.transform.localPosition = new Vector3(152f, num8, 0f);
		mPageNum.SetColor(Color.white);
		uISprite = Util.CreateSprite("Bkslash", base.gameObject, atlas);
		Util.SetSpriteInfo(uISprite, "24", mPageDepth + 2, new Vector3(170f, num8, 0f), new Vector3(0.7f, 0.7f, 1f), false, UIWidget.Pivot.Center);
		mPageMax = Util.CreateGameObject("PageMax", base.gameObject).AddComponent<NumberImageString>();
		mPageMax.Init(2, PAGE_POS.Count, mPageDepth + 2, 0.7f, UIWidget.Pivot.Left);
		mPageMax.transform.localPosition = new Vector3(161f, num8, 0f);
		mPageMax.SetColor(Color.white);
		imageNo = "300";
		uIImageButton = Util.CreateJellyImageButton("SwitchOwnOnlyButton", base.gameObject, atlas);
		Util.SetImageButtonInfo(uIImageButton, imageNo, imageNo, imageNo, mPageDepth + 2, new Vector3(-252f, num8, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnSwitchDispOwnOnly", UIButtonMessage.Trigger.OnClick);
		mSwitchOwnOnlyButton = uIImageButton;
		uILabel = Util.CreateLabel("OwnOnlyText", base.gameObject, atlasFont);
		Util.SetLabelInfo(uILabel, Localization.Get("FittingRoom_PertnerFilteringText"), mPageDepth + 2, new Vector3(-200f, num8, 0f), 24, 0, 0, UIWidget.Pivot.Left);
		DialogBase.SetDialogLabelEffect(uILabel);
		uILabel.color = Color.white;
		// The select button goes 45 units below the bottom of the 610-high content belt.
		num2 -= num7 + 45f;
		imageNo = "112";
		uIImageButton = Util.CreateJellyImageButton("SelectButton", base.gameObject, atlas2);
		Util.SetImageButtonInfo(uIImageButton, imageNo, imageNo, imageNo, mBaseDepth + 3, new Vector3(0f, num2, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnSelectPushed", UIButtonMessage.Trigger.OnClick);
		mSelectButton = uIImageButton;
		// The select button starts disabled outside random mode. It is re-evaluated when the
		// player taps a partner.
		if (!mGame.mPlayer.IsRandomCompanion)
		{
			JellyImageButton component2 = mSelectButton.GetComponent<JellyImageButton>();
			if (component2 != null)
			{
				component2.SetButtonEnable(false);
			}
		}
		imageNo = "197";
		uIImageButton = Util.CreateJellyImageButton("RandomButton", base.gameObject, atlas2);
		Util.SetImageButtonInfo(uIImageButton, imageNo, imageNo, imageNo, mBaseDepth + 3, new Vector3(-240f, -485f, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnRandomPushed", UIButtonMessage.Trigger.OnClick);
		uISprite = Util.CreateSprite("RandomStatus", uIImageButton.gameObject, atlas2);
		Util.SetSpriteInfo(uISprite, "198", mPageDepth + 6, new Vector3(0f, -48f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		mRandomStatus = uISprite;
		// Must run after both mRandomStatus and mRandomSign exist.
		UpdateRandomButton();
		PartnerActivate(dispIndex, true);
		PartnerSelect(dispIndex);
		StartUpdateParts();
		StartNewEffect();
		UpdatePageNum(pageIndex);
		// Gives the dialog root a collider the size of the whole logical screen, centred on it.
		BoxCollider boxCollider = base.gameObject.AddComponent<BoxCollider>();
		boxCollider.center = new Vector3(0f, 0f, 0f);
		boxCollider.size = new Vector3(vector.x, vector.y, 1f);
	}

	/// <summary>
	/// Rebuilds the shared static lists from mGame.mCompanionData. Entries with maskType 0 are
	/// never shown, and with mDispOwnOnly set only unlocked ones are shown. Sorting by order makes
	/// display indices differ from companion indices; for example, if companion 7 has the lowest
	/// order, it becomes display index 0.
	/// </summary>
	private void ContentsInit()
	{
		COMPANIONS.Clear();
		for (int i = 0; i < mGame.mCompanionData.Count; i++)
		{
			CompanionData companionData = mGame.mCompanionData[i];
			if (companionData.maskType != 0 && (!mDispOwnOnly || mGame.mPlayer.IsCompanionUnlock(i)))
			{
				COMPANIONS[i] = companionData;
			}
		}
		DISP_COMPANIONS.Clear();
		foreach (KeyValuePair<int, CompanionData> cOMPANION in COMPANIONS)
		{
			DISP_COMPANIONS.Add(cOMPANION);
		}
		// Ascending order. Entries with equal order have no fixed relative position, because
		// List.Sort is not stable.
		DISP_COMPANIONS.Sort((KeyValuePair<int, CompanionData> a, KeyValuePair<int, CompanionData> b) => a.Value.order - b.Value.order);
		float num = -210f;
		float num2 = 135f;
		ICON_POS.Clear();
		// Slot i = row * 4 + column, with x = -210 + 140 * column and y = 135 - 135 * row. So slot
		// 5 is at (-70, 0) and slot 11 is at (210, -135).
		for (int j = 0; j < 3f; j++)
		{
			for (int k = 0; k < 4f; k++)
			{
				Vector2 item = new Vector2(num + (float)k * 140f, num2 - (float)j * 135f);
				ICON_POS.Add(item);
			}
		}
		PAGE_POS.Clear();
		int maxPage = GetMaxPage();
		// Pages are 40 units apart. With 3 pages, -(2) / 2 = -1, which gives x = -40, 0 and 40.
		num = (float)(-(maxPage - 1) / 2) * 40f;
		num2 = 0f;
		for (int l = 0; l < maxPage; l++)
		{
			Vector2 item2 = new Vector2(num + (float)l * 40f, num2);
			PAGE_POS.Add(item2);
		}
	}

	/// <summary>
	/// Ceiling of count / 12: 24 entries give 2 pages, 25 give 3, and an empty list gives 0.
	/// </summary>
	private int GetMaxPage()
	{
		int result = COMPANIONS.Count / NumPerPage + ((COMPANIONS.Count % NumPerPage != 0) ? 1 : 0);
		return result;
	}

	/// <summary>
	/// Searches the sorted list for a companion index. It returns the page (display index / 12) and
	/// sets dispIndex, or returns -1 for both when the companion is filtered out. For example,
	/// display index 13 is on page 1.
	/// </summary>
	private int CompanionIndexToPageIndex(int companionIndex, out int dispIndex)
	{
		dispIndex = -1;
		for (int i = 0; i < DISP_COMPANIONS.Count; i++)
		{
			if (DISP_COMPANIONS[i].Key == companionIndex)
			{
				dispIndex = i;
				break;
			}
		}
		if (dispIndex == -1)
		{
			return -1;
		}
		int result = dispIndex / NumPerPage;
		return result;
	}

	/// <summary>
	/// Slot objects are named after their display index, so 14 becomes Pt_14 and OnActivatePushed
	/// can recover it.
	/// </summary>
	private string IndexToName(int _index, string prefix = "Pt_")
	{
		return prefix + _index;
	}

	/// <summary>
	/// The prefix is matched case-insensitively. Pt_14 gives 14, while an empty name, another
	/// prefix or a non-numeric tail such as Pt_x gives -1, because the parse exception is
	/// swallowed.
	/// </summary>
	private int ParseNameToIndex(string _name, string prefix = "Pt_")
	{
		if (!string.IsNullOrEmpty(_name) && _name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
		{
			try
			{
				return int.Parse(_name.Substring(prefix.Length));
			}
			catch (Exception)
			{
			}
		}
		return -1;
	}

	/// <summary>
	/// For a display index outside the list, returns null and sets companionIndex to -1. Otherwise
	/// companionIndex is taken from the entry's own index field, which is then looked up in
	/// COMPANIONS.
	/// </summary>
	public CompanionData GetCompanionData(int dispIndex, out int companionIndex)
	{
		companionIndex = -1;
		if (dispIndex < 0 || dispIndex >= DISP_COMPANIONS.Count)
		{
			return null;
		}
		companionIndex = DISP_COMPANIONS[dispIndex].Value.index;
		CompanionData companionData = COMPANIONS[companionIndex];
		if (companionData == null)
		{
			return null;
		}
		return companionData;
	}

	/// <summary>
	/// Returns the sprite name for a slot together with its flags. It gives null for an empty slot,
	/// the icon for an unlocked partner, or a mask image for a locked one; the mask chosen depends
	/// on whether maskType is 2. The new flag and the atlas are reported for locked partners too.
	/// </summary>
	public string PartnerStatus(int dispIndex, out bool isSelected, out bool isActivated, out bool isNew, out bool isMasked, out Res.IMAGE atrasType)
	{
		isSelected = dispIndex == mSelect;
		isActivated = dispIndex == mActivate;
		isNew = false;
		isMasked = true;
		atrasType = Res.IMAGE.COMPANIONHUD;
		int companionIndex = -1;
		CompanionData companionData = GetCompanionData(dispIndex, out companionIndex);
		if (companionData == null)
		{
			return null;
		}
		string text = companionData.iconName;
		bool isUnlock = false;
		isUnlock = mGame.mPlayer.Companion.IsUnlock(companionIndex);
		if (isUnlock)
		{
			isMasked = false;
		}
		else
		{
			isMasked = true;
			text = ((companionData.maskType == 2) ? "49" : "58");
		}
		isNew = mGame.mPlayer.Companion.IsNew(companionIndex);
		atrasType = Res.GetCompanionAtrasType(companionData.index);
		return text;
	}

	/// <summary>
	/// True when the display index lies on the current page, and gives its slot centre. On page 2,
	/// indices 24 to 35 map to slots 0 to 11, so 27 gives ICON_POS[3].
	/// </summary>
	private bool IsDispIndexInPage(int dispIndex, out Vector3 pos)
	{
		pos = Vector3.zero;
		int num = mPage.pageIndex * NumPerPage;
		if (dispIndex >= num && dispIndex < num + NumPerPage)
		{
			pos = ICON_POS[dispIndex - num];
			return true;
		}
		return false;
	}

	/// <summary>
	/// Appends only UISprite components, skipping other types and nulls. The list must already
	/// exist.
	/// </summary>
	private void ConstructUISprites(ref List<UISprite> sprites, Component[] children)
	{
		if (children == null || children.Length <= 0)
		{
			return;
		}
		for (int i = 0; i < children.Length; i++)
		{
			UISprite uISprite = children[i] as UISprite;
			if (!(uISprite == null))
			{
				sprites.Add(uISprite);
			}
		}
	}

	/// <summary>
	/// Sets each sprite to white with the given alpha. A null list is ignored.
	/// </summary>
	private void UpdateUISpritesColor(ref List<UISprite> sprites, float alpha)
	{
		if (sprites == null)
		{
			return;
		}
		foreach (UISprite sprite in sprites)
		{
			sprite.color = new Color(1f, 1f, 1f, alpha);
		}
	}

	/// <summary>
	/// Builds a 600 by 450 page whose centre is 225 units below top, and fills its twelve slots
	/// with display indices pageIndex * 12 to pageIndex * 12 + 11. Empty slots get a placeholder,
	/// and locked partners get a plain sprite. Unlocked partners get a button that reports to
	/// OnActivatePushed, and new partners also get a badge. Both arrows start hidden; DoUpdateParts
	/// shows them later.
	/// </summary>
	private UI_PAGE CreateContents(GameObject parent, Vector3 top, int depth, int pageIndex)
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage iMAGECOMPANION = SDGraphics.LoadImage(Res.IMAGE.COMPANIONHUD);
		JALTAROImage iMAGECOMPANION2 = SDGraphics.LoadImage(Res.IMAGE.COMPANIONHUD2);
		JALTAROImage atlas2 = SDGraphics.LoadImage(Res.IMAGE.MAPHUD);
		UI_PAGE uI_PAGE = new UI_PAGE(pageIndex);
		GameObject gameObject = null;
		UISprite uISprite = null;
		UIImageButton uIImageButton = null;
		string imageNo = null;
		float num = 600f;
		float num2 = 450f;
		float x = top.x;
		float y = top.y - num2 / 2f;
		uI_PAGE.gameObject = Util.CreateGameObject("Op", parent);
		uI_PAGE.gameObject.transform.localPosition = new Vector3(x, y, 0f);
		int num3 = uI_PAGE.pageIndex * NumPerPage;
		uISprite = Util.CreateSprite("OpBase", uI_PAGE.gameObject, atlas2);
		Util.SetSpriteInfo(uISprite, "47", depth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		uISprite.type = UIBasicSprite.Type.Advanced;
		uISprite.fillDirection = UIBasicSprite.FillDirection.Radial360;
		uISprite.SetDimensions((int)num, (int)num2);
		for (int i = 0; i < ICON_POS.Count; i++)
		{
			Vector3 vector = new Vector3(ICON_POS[i].x, ICON_POS[i].y, 0f);
			int dispIndex = num3 + i;
			string text = IndexToName(dispIndex);
			bool isSelected = false;
			bool isActivated = false;
			bool isNew = false;
			bool isMasked = false;
			Res.IMAGE atrasType = Res.IMAGE.COMPANIONHUD;
			imageNo = PartnerStatus(dispIndex, out isSelected, out isActivated, out isNew, out isMasked, out atrasType);
			JALTAROImage atlas3 = (atrasType == Res.IMAGE.COMPANIONHUD) ? iMAGECOMPANION : iMAGECOMPANION2;
			Vector3 one = Vector3.one;
			if (string.IsNullOrEmpty(imageNo))
			{
				imageNo = "50";
				uISprite = Util.CreateSprite(text, uI_PAGE.gameObject, atlas2);
				Util.SetSpriteInfo(uISprite, imageNo, depth + 1, vector, one, false, UIWidget.Pivot.Center);
			}
			else if (isMasked)
			{
				uISprite = Util.CreateSprite(text, uI_PAGE.gameObject, atlas2);
				Util.SetSpriteInfo(uISprite, imageNo, depth + 1, vector, one, false, UIWidget.Pivot.Center);
			}
			else
			{
				// Only unlocked partners become buttons, so OnActivatePushed never receives a
				// locked slot.
				uIImageButton = Util.CreateImageButton(text, uI_PAGE.gameObject, atlas3);
				Util.SetImageButtonInfo(uIImageButton, imageNo, imageNo, imageNo, depth + 1, vector, one);
				Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnActivatePushed", UIButtonMessage.Trigger.OnClick);
			}
			if (isNew)
			{
				uISprite = Util.CreateSprite("New" + dispIndex, uI_PAGE.gameObject, atlas2);
				// The badge sits 30 units right of and 50 units above the slot centre.
				Util.SetSpriteInfo(uISprite, "52", depth + 3, new Vector3(vector.x + 30f, vector.y + 50f, vector.z), one, false, UIWidget.Pivot.Center);
				uI_PAGE.NEWS[dispIndex] = uISprite;
			}
		}
		imageNo = "459";
		gameObject = Util.CreateGameObject("LA", uI_PAGE.gameObject);
		// Arrows sit at the page edges, pulled inward by the safe-area insets. The right arrow is
		// mirrored with an x scale of -1 so the same image points the other way.
		gameObject.transform.localPosition = new Vector3(0f - num / 2f + SDGraphics.SafeArea.EdgeLeftX, 0f, 0f);
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		uIImageButton = Util.CreateJellyImageButton("LArrow", gameObject, atlas);
		Util.SetImageButtonInfo(uIImageButton, imageNo, imageNo, imageNo, depth + 8, Vector3.zero, Vector3.one);
		NGUITools.SetActive(uIImageButton.gameObject, false);
		Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnPagePrev", UIButtonMessage.Trigger.OnClick);
		uI_PAGE.LA = uIImageButton;
		gameObject = Util.CreateGameObject("RA", uI_PAGE.gameObject);
		gameObject.transform.localPosition = new Vector3(num / 2f - SDGraphics.SafeArea.EdgeRightX, 0f, 0f);
		gameObject.transform.localScale = new Vector3(-1f, 1f, 1f);
		uIImageButton = Util.CreateJellyImageButton("RArrow", gameObject, atlas);
		Util.SetImageButtonInfo(uIImageButton, imageNo, imageNo, imageNo, depth + 8, Vector3.zero, Vector3.one);
		NGUITools.SetActive(uIImageButton.gameObject, false);
		Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnPageNext", UIButtonMessage.Trigger.OnClick);
		uI_PAGE.RA = uIImageButton;
		return uI_PAGE;
	}

	/// <summary>
	/// Turns a horizontal drag into a page change. Each drag frame subtracts 0.08 times the move
	/// length, signed by the x direction, so leftward drags raise the sum. Passing +10 (more than
	/// 125 units leftward in total) starts PAGE_NEXT, and passing -10 starts PAGE_PREV. Paging is
	/// off with one page or none, and lifting the finger resets the sum.
	/// </summary>
	private bool CheckScroll()
	{
		bool result = false;
		if (mState.IsChanged())
		{
			mPageMoved = false;
		}
		if (PAGE_POS.Count <= 1)
		{
			return result;
		}
		if (mGame.mTouchWasDrag && !mPageMoved)
		{
			Vector2 vector = mGame.mTouchPos - mGame.mTouchPosOld;
			mScrollAngle -= Mathf.Abs(vector.magnitude) * ((vector.x < 0f) ? (-1f) : 1f) * 0.08f;
			if (mScrollAngle > 10f)
			{
				mScrollAngle = 0f;
				mPageMoved = true;
				result = true;
				mState.Reset(STATE.PAGE_NEXT, true);
			}
			else if (mScrollAngle < -10f)
			{
				mScrollAngle = 0f;
				mPageMoved = true;
				result = true;
				mState.Reset(STATE.PAGE_PREV, true);
			}
		}
		if (!mGame.mTouchCnd)
		{
			mPageMoved = false;
			mScrollAngle = 0f;
		}
		return result;
	}

	/// <summary>
	/// Ignored outside MAIN, while the dialog is busy, or while the arrow object is inactive, which
	/// it is until DoUpdateParts shows it.
	/// </summary>
	private void OnPagePrev(GameObject go)
	{
		if (!(go == null) && !GetBusy() && mState.GetStatus() == STATE.MAIN && GameObjectExtensions.GetActive(go))
		{
			mState.Reset(STATE.PAGE_PREV, true);
		}
	}

	/// <summary>
	/// Same guards as OnPagePrev, but it starts a move toward the next page.
	/// </summary>
	private void OnPageNext(GameObject go)
	{
		if (!(go == null) && !GetBusy() && mState.GetStatus() == STATE.MAIN && GameObjectExtensions.GetActive(go))
		{
			mState.Reset(STATE.PAGE_NEXT, true);
		}
	}

	/// <summary>
	/// Wraps around with (page + offset + max) % max, so going back from page 0 of 3 gives page 2.
	/// The new page is built one screen width to the side, on the right for next and the left for
	/// previous. mOldPage keeps the current page until the slide ends. The arrow fade and the badge
	/// wobble stop first, because they work on mPage.
	/// </summary>
	private void OnPageMoveStart(int offset)
	{
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_MAP_PAGE, -1, 1f);
		int maxPage = GetMaxPage();
		int pageIndex = (mPage.pageIndex + offset + maxPage) % maxPage;
		mScrollAngle = 0f;
		mScrollSpeed = 196.133f;
		mScrollVolume = Util.LogScreenSize().x * (float)offset;
		StopUpdateParts();
		StopNewEffect();
		UpdatePageNum(pageIndex);
		mOldPage = mPage;
		mPage = CreateContents(base.gameObject, new Vector3(mScrollVolume, mPagePosY, 0f), mPageDepth, pageIndex);
	}

	/// <summary>
	/// Uses x = -mScrollVolume * sin(angle). The new page moves from mScrollVolume to 0 and the old
	/// one from 0 to -mScrollVolume, fast at first and slowing near 90 degrees. Returns true on the
	/// frame the angle is clamped to 90, when both pages are at their end positions.
	/// </summary>
	private bool OnPageMoving()
	{
		mScrollAngle += Time.deltaTime * mScrollSpeed;
		bool result = false;
		if (mScrollAngle >= 90f)
		{
			mScrollAngle = 90f;
			result = true;
		}
		float x = (0f - mScrollVolume) * Mathf.Sin(Mathf.PI / 180f * mScrollAngle);
		Vector3 vector = mPage.gameObject.transform.localPosition;
		mPage.gameObject.transform.localPosition = new Vector3(mScrollVolume + x, vector.y, vector.z);
		vector = mOldPage.gameObject.transform.localPosition;
		mOldPage.gameObject.transform.localPosition = new Vector3(x, vector.y, vector.z);
		return result;
	}

	/// <summary>
	/// PartnerActivate and PartnerSelect must run before the old page is destroyed. Each moves its
	/// frame to the root and then onto the new page if its index is there, so a frame still under
	/// the old page is not destroyed with it.
	/// </summary>
	private void OnPageMoveFinish()
	{
		PartnerActivate(mActivate, true, false);
		PartnerSelect(mSelect, true);
		mOldPage.Destroy();
		mOldPage = null;
		StartUpdateParts();
		StartNewEffect();
		mPageMoved = false;
		mScrollAngle = 0f;
	}

	/// <summary>
	/// Restarting cancels a fade still in progress.
	/// </summary>
	private void StartUpdateParts()
	{
		StopUpdateParts();
		mUpdatePartsCoroutine = StartCoroutine(DoUpdateParts());
	}

	private void StopUpdateParts()
	{
		if (mUpdatePartsCoroutine != null)
		{
			StopCoroutine(mUpdatePartsCoroutine);
			mUpdatePartsCoroutine = null;
		}
		if (mUpdateSprites != null)
		{
			mUpdateSprites.Clear();
			mUpdateSprites = null;
		}
	}

	/// <summary>
	/// Collects the arrows' sprites, makes them transparent and activates them. It then raises
	/// their alpha along sin(angle) until the angle passes 90. The last line sets alpha to exactly
	/// 1, because the final step can pass 90.
	/// </summary>
	private IEnumerator DoUpdateParts()
	{
		mUpdatePartsAngle = 0f;
		mUpdateSprites = new List<UISprite>();
		ConstructUISprites(ref mUpdateSprites, mPage.LA.gameObject.GetComponentsInChildren(typeof(UISprite), true));
		ConstructUISprites(ref mUpdateSprites, mPage.RA.gameObject.GetComponentsInChildren(typeof(UISprite), true));
		UpdateUISpritesColor(ref mUpdateSprites, 0f);
		NGUITools.SetActive(mPage.LA.gameObject, true);
		NGUITools.SetActive(mPage.RA.gameObject, true);
		yield return 0;
		while (mUpdatePartsAngle < 90f)
		{
			mUpdatePartsAngle += Time.deltaTime * 294.1995f;
			float alpha = Mathf.Sin(Mathf.PI / 180f * mUpdatePartsAngle);
			UpdateUISpritesColor(ref mUpdateSprites, alpha);
			yield return 0;
		}
		UpdateUISpritesColor(ref mUpdateSprites, 1f);
	}

	/// <summary>
	/// Shows a one-based page number, so page index 0 reads 1, together with the page total.
	/// </summary>
	private void UpdatePageNum(int newPageIndex)
	{
		mPageNum.SetNum(newPageIndex + 1);
		mPageMax.SetNum(PAGE_POS.Count);
	}

	private void StartNewEffect()
	{
		StopNewEffect();
		mNewEffectCoroutine = StartCoroutine(DoNewEffect());
	}

	/// <summary>
	/// Stops the wobble and sets the scale of each badge left on the current page back to 1.
	/// </summary>
	private void StopNewEffect()
	{
		if (mNewEffectCoroutine != null)
		{
			StopCoroutine(mNewEffectCoroutine);
			mNewEffectCoroutine = null;
		}
		if (mPage != null && mPage.NEWS != null)
		{
			foreach (KeyValuePair<int, UISprite> nEW in mPage.NEWS)
			{
				UISprite value = nEW.Value;
				if (!(value == null))
				{
					value.transform.localScale = Vector3.one;
				}
			}
		}
	}

	/// <summary>
	/// Every 2.4 s, wobbles the current page's badges. The angle advances 1569.064 degrees per
	/// second and the rotation is 10 * sin(angle), so each badge swings up to 10 degrees either
	/// way. After four full cycles, about 0.92 s, each badge is set upright again. mPage is read
	/// each frame, so the wobble follows page changes; the loop ends only when there is no page or
	/// no badge map.
	/// </summary>
	private IEnumerator DoNewEffect()
	{
		float angle = 0f;
		int count = 0;
		while (true)
		{
			if (mPage == null || mPage.NEWS == null)
			{
				angle = 0f;
				break;
			}
			yield return new WaitForSeconds(2.4f);
			angle = 0f;
			count = 0;
			while (count < 4)
			{
				angle += Time.deltaTime * 1569.064f;
				if (angle > 360f)
				{
					angle -= 360f;
					count++;
				}
				float rot = 10f * Mathf.Sin(angle * (Mathf.PI / 180f));
				foreach (KeyValuePair<int, UISprite> nEW in mPage.NEWS)
				{
					UISprite value = nEW.Value;
					if (!(value == null))
					{
						value.transform.localRotation = Quaternion.Euler(0f, 0f, rot);
					}
				}
				yield return 0;
			}
			foreach (KeyValuePair<int, UISprite> nEW2 in mPage.NEWS)
			{
				UISprite value2 = nEW2.Value;
				if (!(value2 == null))
				{
					value2.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
				}
			}
			yield return 0;
		}
	}

	/// <summary>
	/// Called when a curtain play ends. Only the OPENING and CLOSING values move on.
	/// </summary>
	private void OnCurtainAnimationFinished(UISsSpriteP anime)
	{
		if (mCurtainState == CURTAIN_STATE.CLOSING)
		{
			mCurtainState = CURTAIN_STATE.CLOSED;
		}
		else if (mCurtainState == CURTAIN_STATE.OPENING)
		{
			mCurtainState = CURTAIN_STATE.OPEND;
		}
	}

	/// <summary>
	/// Stops any earlier preview first, so a quick second tap abandons the first load partway
	/// through.
	/// </summary>
	private void StartActivateCompanion(CompanionData data, bool changeBGM)
	{
		StopActivateCompanion();
		mActivateCoroutine = StartCoroutine(DoActivateCompanion(data, changeBGM));
	}

	/// <summary>
	/// The curtain is rewound to frame 0 and paused only when a preview was interrupted. Any tap
	/// reaction is stopped as well.
	/// </summary>
	private void StopActivateCompanion()
	{
		if (mActivateCoroutine != null)
		{
			StopCoroutine(mActivateCoroutine);
			mActivateCoroutine = null;
			mCurtain.AnimFrame = 0f;
			mCurtain.Pause();
		}
		StopCompanionTap();
	}

	/// <summary>
	/// Changes the previewed partner. It closes the curtain, swaps the resolver and the idle
	/// animation behind it, starts the partner's particles and music, and opens the curtain again.
	/// Taps stay blocked until the curtain is open. If the load fails, taps are allowed again and
	/// the curtain is left closed.
	/// </summary>
	private IEnumerator DoActivateCompanion(CompanionData data, bool changeBGM)
	{
		mTapAvailable = false;
		mCompanionName.text = data.name;
		float bgmStopTime = 0f;
		string oldBGMPath = BGMPath;
		// Old music is stopped only when a new track is wanted and an old path exists. Otherwise
		// bgmStopTime stays 0, and the unload step later is skipped.
		if (changeBGM && !string.IsNullOrEmpty(oldBGMPath))
		{
			bgmStopTime = Time.realtimeSinceStartup;
			mGame.Sound.StopMusic();
		}
		switch (mCurtainState)
		{
		// The first preview has nothing to close. Playing forward for one frame and then pausing
		// shows the closed pose, and the state is set to CLOSED directly.
		case CURTAIN_STATE.INIT:
		{
			mCurtain.SetPlayDirection(SsAnimePlayDirection.Forward, false);
			mCurtain.Play();
			yield return 0;
			mCurtain.Pause();
			mCurtainState = CURTAIN_STATE.CLOSED;
			break;
		}
		case CURTAIN_STATE.OPEND:
		case CURTAIN_STATE.OPENING:
		case CURTAIN_STATE.CLOSING:
			// Plays the curtain backwards at 1.2 speed. When that play ends, the callback turns
			// CLOSING into CLOSED and ends the wait below.
			mCurtain.SetPlayDirection(SsAnimePlayDirection.Reverse, true);
			mCurtain.Speed = 1.2f;
			mCurtainState = CURTAIN_STATE.CLOSING;
			mCurtain.Play();
			break;
		case CURTAIN_STATE.CLOSED:
			break;
		}
		while (mCurtainState != CURTAIN_STATE.CLOSED)
		{
			yield return 0;
		}
		mCurtain.AnimFrame = 0f;
		yield return 0;
		mCurtain.Pause();
		StopParticles();
		float startTime = Time.realtimeSinceStartup;
		// The old resolver is cleared, and that clear is awaited before Dispose. A new resolver is
		// then made for the folder named by the root of the idle animation's path.
		if (mSsResolver != null)
		{
            CoroutineWithData _cWD = new CoroutineWithData(null,mSsResolver.Clear(true));
			yield return _cWD.coroutine;
			mSsResolver.Dispose();
			mSsResolver = null;
		}
		string ssaName = data.idle0;
		string prefix = PathUtil.GetRootFolder(ssaName);
		mSsResolver = new JALTAROSsDefaultResolver(this, Path.Combine(JALTAROUnity.getResourceDLPath(), "Companion/" + prefix));
        CoroutineWithData _cWD2;
        // Embedded companions load through GameMain. Others load through the preload path using
        // the new resolver.
        if (GameMain.IsEmbeddedCompanion(data.index))
        {
            _cWD2 = new CoroutineWithData(this, GameMain.LoadCompanionAnimationAsync(ssaName));
        }
        else
        {
            _cWD2 = new CoroutineWithData(this, mGame.GetPreloadCompanionAnimationAsync(ssaName, mSsResolver));
        }
        yield return _cWD2.coroutine;
		SsAnimation animRes = _cWD2.result as SsAnimation;
		if (animRes == null)
		{
			JALTAROLog.E("*** FAILED TO LOAD PARTNER ANIMATION: " + ssaName);
			mTapAvailable = true;
		}
		else
		{
			mCompanionIdle = animRes;
			mCompanion.Animation = null;
			mCompanion.Animation = mCompanionIdle;
			mCompanion.PlayCount = 0;
			mCompanion.depth = mCompanionDepth;
			StartParticles(data);
			if (!string.IsNullOrEmpty(data.bgmPath) && data.bgmPath != "NONE")
			{
				BGMPath = data.bgmPath + ".mp3";
				NGUITools.SetActive(mBgmSign.gameObject, true);
			}
			else
			{
				BGMPath = "Sound/puzzle00.mp3";
				NGUITools.SetActive(mBgmSign.gameObject, false);
			}
			float waitingTime = 0f;
			// Waits for whichever is longer: what is left of 0.5 s since the music stopped, or of
			// 0.35 s since loading began. If the music stopped 0.2 s ago and loading took 0.1 s,
			// the wait is max(0.3, 0.25) = 0.3 s.
			if (bgmStopTime > 0f)
			{
				waitingTime = 0.5f - (Time.realtimeSinceStartup - bgmStopTime);
			}
			float num = 0.35f - (Time.realtimeSinceStartup - startTime);
			waitingTime = Mathf.Max(waitingTime, num);
			if (waitingTime > 0f)
			{
				yield return new WaitForSeconds(waitingTime);
			}
			// The old track is unloaded only after the wait, and only if it was stopped above.
			if (bgmStopTime > 0f && !string.IsNullOrEmpty(oldBGMPath))
			{
				mGame.Sound.UnloadSoundResoueceForce(oldBGMPath);
				mGame.Sound.UnloadSoundResources(true);
				yield return Resources.UnloadUnusedAssets();
			}
			// With changeBGM false, only BGMPath and the sign change; playback is left as it is.
			if (changeBGM)
			{
				mGame.Sound.PlayMusic(BGMPath, 0);
				mGame.Sound.SetMusicVolume(1f, 0);
			}
			mCurtain.SetPlayDirection(SsAnimePlayDirection.Forward, false);
			mCurtain.Speed = 1f;
			mCurtainState = CURTAIN_STATE.OPENING;
			mCurtain.Play();
			// Waits until the callback reports the curtain open. One frame later it pauses the
			// curtain and enables taps.
			while (mCurtainState != CURTAIN_STATE.OPEND)
			{
				yield return 0;
			}
			yield return 0;
			mCurtain.Pause();
			mTapAvailable = true;
		}
	}

	private void OnCompanionPress()
	{
		JALTAROLog.I("CmpanionTapped ==================");
		// A press that ended a drag, or that came during a page change, does not start a reaction.
		if (!mGame.mTouchWasDrag && !mPageMoved)
		{
			int companionIndex = 0;
			CompanionData companionData = GetCompanionData(mActivate, out companionIndex);
			if (companionData != null)
			{
				StartCompanionTap(companionData);
			}
		}
	}

	private void StartCompanionTap(CompanionData data)
	{
		// Does nothing while mTapAvailable is false, so taps during a preview or another reaction
		// are dropped.
		if (mTapAvailable)
		{
			StopCompanionTap();
			mCompanionTapCoroutine = StartCoroutine(DoCompanionTap(data));
		}
	}

	private void StopCompanionTap()
	{
		// The idle loop is restored only when a reaction was actually interrupted.
		if (mCompanionTapCoroutine != null)
		{
			StopCoroutine(mCompanionTapCoroutine);
			mCompanionTapCoroutine = null;
			if (mCompanion != null)
			{
				mCompanion.Animation = mCompanionIdle;
				mCompanion.PlayCount = 0;
			}
		}
	}

	/// <summary>
	/// Plays one reaction once, then returns to the idle loop. Candidates are the win, hit, lose
	/// and hurry names that are set and are not NONE. The pick is Random.Range(0, 100) modulo their
	/// count, so with three names a roll of 52 picks index 1. Taps are re-enabled at once when
	/// there is no idle animation, the curtain is not fully open, or there is no candidate.
	/// </summary>
	private IEnumerator DoCompanionTap(CompanionData data)
	{
		mTapAvailable = false;
		if (mCompanionIdle == null)
		{
			mTapAvailable = true;
		}
		else
		{
			if (mCurtainState != CURTAIN_STATE.OPEND)
			{
				mTapAvailable = true;
				yield break;
			}
			List<string> ssaNames = new List<string>();
			string[] array = new string[4] { data.win, data.hit, data.lose, data.hurry };
			foreach (string text in array)
			{
				if (!string.IsNullOrEmpty(text) && !("NONE" == text))
				{
					ssaNames.Add(text);
				}
			}
			if (ssaNames.Count == 0)
			{
				mTapAvailable = true;
				yield break;
			}
			string ssaName = ssaNames[UnityEngine.Random.Range(0, 100) % ssaNames.Count];
			CoroutineWithData _cWD;
			if (GameMain.IsEmbeddedCompanion(data.index))
			{
				_cWD = new CoroutineWithData(this, GameMain.LoadCompanionAnimationAsync(ssaName));
			}
			else
			{
				_cWD = new CoroutineWithData(this, mGame.GetPreloadCompanionAnimationAsync(ssaName, mSsResolver));
			}
			yield return _cWD.coroutine;
			SsAnimation animRes = _cWD.result as SsAnimation;
			if (animRes == null)
			{
				JALTAROLog.E("*** FAILED TO LOAD PARTNER ANIMATION: " + ssaName);
				mTapAvailable = true;
			}
			else
			{
				mCompanion.Animation = animRes;
				// PlayCount 1 plays the reaction once so that IsAnimationFinished can end the
				// wait. The idle animation uses 0.
				mCompanion.PlayCount = 1;
				while (!mCompanion.IsAnimationFinished())
				{
					yield return 0;
				}
				mCompanion.Animation = mCompanionIdle;
				mCompanion.PlayCount = 0;
				mTapAvailable = true;
			}
		}
	}

	/// <summary>
	/// Halves the particle's local position and lowers it by 490 units; for example, (360, 0)
	/// becomes (180, -490). It also sets the renderer's sorting order and material render queue to
	/// fixed values. Particles without a renderer are left untouched.
	/// </summary>
	private void AdjustParticlePos(ParticleSystem particle)
	{
		if (!(particle == null))
		{
			Renderer component = particle.GetComponent<Renderer>();
			if (!(component == null))
			{
				Vector3 localPosition = particle.transform.localPosition;
				localPosition /= 2f;
				particle.transform.localPosition = new Vector3(localPosition.x, localPosition.y - 490f, 0f);
				component.sortingOrder = 200;
				Material material = component.material;
				if (material != null)
				{
					material.renderQueue = 3011;
				}
			}
		}
	}

	/// <summary>
	/// Creates up to three particle systems from the partner's data, skipping any name that is
	/// NONE. X and Y are given in thousandths of the logical screen size and Z is used as is. For
	/// example, particleX 500 on a 720-wide screen gives 360, which AdjustParticlePos then halves.
	/// Each system sits under mParticleRoot and is tracked in mParticles.
	/// </summary>
	private void StartParticles(CompanionData data)
	{
		StopParticles();
		Vector2 vector = Util.LogScreenSize();
		if (data != null && data.particleName != "NONE" && mParticleRoot != null)
		{
			ParticleSystem component = SDGraphics.GetParticle(data.particleName).GetComponent<ParticleSystem>();
			component.gameObject.layer = base.gameObject.layer;
			component.transform.parent = mParticleRoot.transform;
			component.transform.localScale = Vector3.one;
			Vector3 localPosition = new Vector3((float)data.particleX / 1000f * vector.x, (float)data.particleY / 1000f * vector.y, (float)data.particleZ);
			component.transform.localPosition = localPosition;
			AdjustParticlePos(component);
			mParticles.Add(component);
			component.Play();
		}
		if (data != null && data.particleName2 != "NONE" && mParticleRoot != null)
		{
			ParticleSystem component2 = SDGraphics.GetParticle(data.particleName2).GetComponent<ParticleSystem>();
			component2.gameObject.layer = base.gameObject.layer;
			component2.transform.parent = mParticleRoot.transform;
			component2.transform.localScale = Vector3.one;
			Vector3 localPosition2 = new Vector3((float)data.particleX2 / 1000f * vector.x, (float)data.particleY2 / 1000f * vector.y, (float)data.particleZ2);
			component2.transform.localPosition = localPosition2;
			AdjustParticlePos(component2);
			mParticles.Add(component2);
			component2.Play();
		}
		if (data != null && data.particleName3 != "NONE" && mParticleRoot != null)
		{
			ParticleSystem component3 = SDGraphics.GetParticle(data.particleName3).GetComponent<ParticleSystem>();
			component3.gameObject.layer = base.gameObject.layer;
			component3.transform.parent = mParticleRoot.transform;
			component3.transform.localScale = Vector3.one;
			Vector3 localPosition3 = new Vector3((float)data.particleX3 / 1000f * vector.x, (float)data.particleY3 / 1000f * vector.y, (float)data.particleZ3);
			component3.transform.localPosition = localPosition3;
			AdjustParticlePos(component3);
			mParticles.Add(component3);
			component3.Play();
		}
	}

	/// <summary>
	/// Stops and destroys each tracked system, skipping any already destroyed, and leaves the list
	/// empty. It does nothing before BuildDialog has created the list.
	/// </summary>
	private void StopParticles()
	{
		if (mParticles == null)
		{
			return;
		}
		while (mParticles.Count > 0)
		{
			ParticleSystem particleSystem = mParticles[0];
			mParticles.RemoveAt(0);
			if (!(particleSystem == null))
			{
				particleSystem.Stop();
				Object.Destroy(particleSystem.gameObject);
			}
		}
		mParticles.Clear();
	}

	private void OnActivatePushed(GameObject go)
	{
		if (!(go == null) && !GetBusy() && mState.GetStatus() == STATE.MAIN)
		{
			// The clicked object's name gives the display index. A name that fails to parse gives
			// -1, which PartnerActivate rejects.
			int dispIndex = ParseNameToIndex(go.name);
			PartnerActivate(dispIndex);
		}
	}

	/// <summary>
	/// Makes a display index the previewed partner. scroll marks a silent refresh after a page
	/// change or rebuild: no sound, no music change, a faded-in frame, and the select button left
	/// alone. changeAnime false keeps the current preview and only moves the frame. Tapping the
	/// already active partner plays a reaction instead. Returns false for an invalid index or a
	/// repeat tap.
	/// </summary>
	private bool PartnerActivate(int dispIndex, bool scroll = false, bool changeAnime = true)
	{
		int companionIndex = 0;
		CompanionData companionData = GetCompanionData(dispIndex, out companionIndex);
		if (companionData == null)
		{
			return false;
		}
		mOldActivate = mActivate;
		mActivate = dispIndex;
		if (!scroll && mOldActivate == mActivate)
		{
			if (changeAnime)
			{
				StartCompanionTap(companionData);
			}
			// The select button is enabled in random mode, or when this partner is not already the
			// stored choice.
			bool enable = mGame.mPlayer.IsRandomCompanion || companionIndex != mGame.mPlayer.SelectedCompanion;
			SetSelectButtonEnable(0f, enable);
			return false;
		}
		if (!scroll)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PUSH, -1, 1f);
		}
		if (changeAnime)
		{
			StartActivateCompanion(companionData, !scroll);
			// Previewing calls SetCompanionStatus with 0 and removes the partner's badge from the
			// current page.
			mGame.mPlayer.SetCompanionStatus(companionIndex, 0);
			UISprite value = null;
			mPage.NEWS.TryGetValue(dispIndex, out value);
			if (value != null)
			{
				mPage.NEWS[dispIndex] = null;
				mPage.NEWS.Remove(dispIndex);
				Object.Destroy(value.gameObject);
				value = null;
			}
		}
		NGUITools.SetActive(mActiveFrame.gameObject, false);
		// The frame is first moved to the root. It is put back on mPage only if the index is on
		// the current page, and stays hidden otherwise.
		mActiveFrame.transform.parent = base.gameObject.transform;
		Vector3 pos = Vector3.zero;
		if (IsDispIndexInPage(mActivate, out pos))
		{
			mActiveFrame.transform.parent = mPage.gameObject.transform;
			mActiveFrame.transform.localPosition = pos;
			if (scroll)
			{
				StartActiveFrameFadeIn();
			}
			else
			{
				StopActiveFrameFadeIn();
				mActiveFrame.color = new Color(1f, 1f, 1f, 1f);
				NGUITools.SetActive(mActiveFrame.gameObject, true);
			}
		}
		if (!scroll)
		{
			bool enable2 = mGame.mPlayer.IsRandomCompanion || companionIndex != mGame.mPlayer.SelectedCompanion;
			SetSelectButtonEnable(0f, enable2);
		}
		return true;
	}

	/// <summary>
	/// A new request cancels one still pending, so only the latest enable value is applied.
	/// </summary>
	private void SetSelectButtonEnable(float delaySeconds, bool enable)
	{
		if (mSelectButtonEnableCoroutine != null)
		{
			StopCoroutine(mSelectButtonEnableCoroutine);
			mSelectButtonEnableCoroutine = null;
			mSelectButtonSEBusy = false;
		}
		mSelectButtonEnableCoroutine = StartCoroutine(DoSetSelectButtonEnable(delaySeconds, enable));
	}

	private IEnumerator DoSetSelectButtonEnable(float delaySeconds, bool enable)
	{
		mSelectButtonSEBusy = true;
		if (delaySeconds > 0f)
		{
			yield return new WaitForSeconds(delaySeconds);
		}
		JellyImageButton jib = null;
		if (mSelectButton != null)
		{
			jib = mSelectButton.GetComponent<JellyImageButton>();
		}
		if (jib != null)
		{
			jib.SetButtonEnable(enable);
		}
		mSelectButtonSEBusy = false;
	}

	private void StartActiveFrameFadeIn()
	{
		StopActiveFrameFadeIn();
		mActiveFrameCoroutine = StartCoroutine(DoActiveFrameFadeIn());
	}

	private void StopActiveFrameFadeIn()
	{
		if (mActiveFrameCoroutine != null)
		{
			StopCoroutine(mActiveFrameCoroutine);
			mActiveFrameCoroutine = null;
		}
	}

	/// <summary>
	/// The same sine fade as the arrows, taking about 0.31 s.
	/// </summary>
	private IEnumerator DoActiveFrameFadeIn()
	{
		mActiveFrameAngle = 0f;
		mActiveFrame.color = new Color(1f, 1f, 1f, 0f);
		NGUITools.SetActive(mActiveFrame.gameObject, true);
		yield return 0;
		while (mActiveFrameAngle < 90f)
		{
			mActiveFrameAngle += Time.deltaTime * 294.1995f;
			float alpha = Mathf.Sin(Mathf.PI / 180f * mActiveFrameAngle);
			mActiveFrame.color = new Color(1f, 1f, 1f, alpha);
			yield return 0;
		}
		mActiveFrame.color = new Color(1f, 1f, 1f, 1f);
	}

	/// <summary>
	/// Only an enabled toggle in MAIN flips the filter. The page is then rebuilt around the partner
	/// currently previewed.
	/// </summary>
	private void OnSwitchDispOwnOnly(GameObject go)
	{
		if (go == null || GetBusy() || mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		JellyImageButton component = go.GetComponent<JellyImageButton>();
		if (!(component == null) && component.IsEnable())
		{
			mDispOwnOnly = !mDispOwnOnly;
			StartCoroutine(ResetContens(mActivate, true));
		}
	}

	/// <summary>
	/// Rebuilds the current page after the filter or random mode changes. It holds the state in
	/// WAIT and returns to MAIN 0.1 s later. activateIndex is a display index in the old list, so
	/// it is turned into a companion index before ContentsInit reorders the list, and then back
	/// into a new page and display index.
	/// </summary>
	private IEnumerator ResetContens(int activateIndex, bool initContens, bool forcePreview = false)
	{
		mState.Reset(STATE.WAIT, true);
		int ActiveCompanionIndex;
		GetCompanionData(activateIndex, out ActiveCompanionIndex);
		string imageNo = (mDispOwnOnly ? "299" : "300");
		Util.SetImageButtonGpathic(mSwitchOwnOnlyButton, imageNo, imageNo, imageNo);
		if (initContens)
		{
			ContentsInit();
		}
		StopUpdateParts();
		StopNewEffect();
		// Both frames are moved to the root before the page is destroyed, so they survive it.
		mActiveFrame.transform.parent = base.gameObject.transform;
		mSelectFrame.transform.parent = base.gameObject.transform;
		mPage.Destroy();
		int selectIndex = -1;
		// Unless a preview is forced, the marked choice follows CompanionIndex to its new display
		// index.
		if (!forcePreview)
		{
			CompanionIndexToPageIndex(CompanionIndex, out selectIndex);
		}
		int dispIndex = -1;
		int pageIndex = CompanionIndexToPageIndex(ActiveCompanionIndex, out dispIndex);
		mPage = CreateContents(base.gameObject, new Vector3(0f, mPagePosY, 0f), mPageDepth, pageIndex);
		UpdatePageNum(mPage.pageIndex);
		mActiveFrame.transform.parent = mPage.gameObject.transform;
		mSelectFrame.transform.parent = mPage.gameObject.transform;
		// forcePreview previews and marks that partner with the full curtain and music change.
		// Otherwise both indices are only refreshed without animation.
		if (forcePreview)
		{
			PartnerActivate(dispIndex, false, true);
			PartnerSelect(dispIndex, true);
		}
		else
		{
			mActivate = dispIndex;
			mSelect = selectIndex;
			PartnerActivate(mActivate, true, false);
			PartnerSelect(mSelect, true);
		}
		// Arrows are shown only when there is more than one page.
		if (PAGE_POS.Count > 1)
		{
			StartUpdateParts();
		}
		StartNewEffect();
		yield return new WaitForSeconds(0.1f);
		mState.Change(STATE.MAIN);
	}

	/// <summary>
	/// Toggles random mode. Turning it off previews the stored SelectedCompanion straight away.
	/// Turning it on shows an OK-only notice and waits in WAIT. When the notice closes, CompanionID
	/// is read again until it differs from the partner on preview (only when HasCount exceeds 1),
	/// and that partner is previewed. The player's data is saved in both branches before the notice
	/// closes.
	/// </summary>
	private void OnRandomPushed(GameObject go)
	{
		if (!(go == null) && !GetBusy() && mState.GetStatus() == STATE.MAIN)
		{
			if (!mSelectButtonSEBusy)
			{
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE, -1, 1f);
			}
			if (mGame.mPlayer.IsRandomCompanion)
			{
				mGame.mPlayer.IsRandomCompanion = false;
				int dispIndex = -1;
				CompanionIndexToPageIndex(mGame.mPlayer.SelectedCompanion, out dispIndex);
				StartCoroutine(ResetContens(dispIndex, false, true));
				UpdateRandomButton();
			}
			else
			{
				mGame.mPlayer.IsRandomCompanion = true;
				ConfirmDialog confirmDialog = Util.CreateGameObject("ConfirmDialog", base.gameObject).AddComponent<ConfirmDialog>();
				confirmDialog.Init(string.Empty, Localization.Get("FittingRoom_RandomPartnerText"), ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
				confirmDialog.SetTitleEnable(false);
				confirmDialog.SetClosedCallback(delegate
				{
					int dispIndex2 = -1;
					short num = mGame.mPlayer.CompanionID;
					if (mGame.mPlayer.Companion.HasCount > 1)
					{
						int activated = 0;
						GetCompanionData(mActivate, out activated);
						while (num == activated)
						{
							num = mGame.mPlayer.CompanionID;
						}
					}
					CompanionIndexToPageIndex(num, out dispIndex2);
					StartCoroutine(ResetContens(dispIndex2, false, true));
					UpdateRandomButton();
				});
				confirmDialog.SetBaseDepth(mBaseDepth + 30);
				mState.Reset(STATE.WAIT, true);
			}
			mGame.Save();
		}
	}

	/// <summary>
	/// In random mode the sign is visible and the status sprite uses one image; otherwise the sign
	/// is transparent and the other image is used.
	/// </summary>
	private void UpdateRandomButton()
	{
		string imageNo = "199";
		mRandomSign.alpha = 0f;
		if (mGame.mPlayer.IsRandomCompanion)
		{
			imageNo = "198";
			mRandomSign.alpha = 1f;
		}
		Util.SetSpriteImageName(mRandomStatus, imageNo, Vector3.one);
	}

	/// <summary>
	/// Only an enabled select button counts. It marks the previewed partner as the choice and
	/// stores it on the player.
	/// </summary>
	private void OnSelectPushed(GameObject go)
	{
		if (go == null || GetBusy() || mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		JellyImageButton component = go.GetComponent<JellyImageButton>();
		if (!(component == null) && component.IsEnable())
		{
			if (!mSelectButtonSEBusy)
			{
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE, -1, 1f);
			}
			PartnerSelect(mActivate, false, true);
		}
	}

	/// <summary>
	/// Marks a display index as the chosen partner. Unless scroll is set, it updates CompanionIndex
	/// and saves. decide also stores the partner as SelectedCompanion, turns random mode off and
	/// disables the select button after 0.5 s. Repeating the same index returns early outside
	/// random mode. The frame is shown 50 units below the slot only outside random mode and when
	/// the index is on this page.
	/// </summary>
	private void PartnerSelect(int dispIndex, bool scroll = false, bool decide = false)
	{
		mOldSelect = mSelect;
		mSelect = dispIndex;
		if (!scroll && mOldSelect == mSelect && !mGame.mPlayer.IsRandomCompanion)
		{
			return;
		}
		int companionIndex = 0;
		if (!scroll && GetCompanionData(mSelect, out companionIndex) != null)
		{
			CompanionIndex = companionIndex;
			if (decide)
			{
				SetSelectButtonEnable(0.5f, false);
				mGame.mPlayer.SelectedCompanion = (short)CompanionIndex;
				mGame.mPlayer.IsRandomCompanion = false;
				UpdateRandomButton();
			}
			mGame.Save();
		}
		NGUITools.SetActive(mSelectFrame.gameObject, false);
		mSelectFrame.transform.parent = base.gameObject.transform;
		mSelectFrame.color = new Color(1f, 1f, 1f, 0f);
		Vector3 pos = Vector3.zero;
		if (!mGame.mPlayer.IsRandomCompanion && IsDispIndexInPage(mSelect, out pos))
		{
			mSelectFrame.transform.parent = mPage.gameObject.transform;
			mSelectFrame.transform.localPosition = new Vector3(pos.x, pos.y - 50f, pos.z);
			if (scroll)
			{
				StartSelectFrameFadeIn();
			}
			else
			{
				StopSelectFrameFadeIn();
				mSelectFrame.color = new Color(1f, 1f, 1f, 1f);
				NGUITools.SetActive(mSelectFrame.gameObject, true);
			}
		}
	}

	private void StartSelectFrameFadeIn()
	{
		StopSelectFrameFadeIn();
		mSelectFrameCoroutine = StartCoroutine(DoSelectFrameFadeIn());
	}

	private void StopSelectFrameFadeIn()
	{
		if (mSelectFrameCoroutine != null)
		{
			StopCoroutine(mSelectFrameCoroutine);
			mSelectFrameCoroutine = null;
		}
	}

	/// <summary>
	/// The same sine fade as the active frame, taking about 0.31 s.
	/// </summary>
	private IEnumerator DoSelectFrameFadeIn()
	{
		mSelectFrameAngle = 0f;
		mSelectFrame.color = new Color(1f, 1f, 1f, 0f);
		NGUITools.SetActive(mSelectFrame.gameObject, true);
		yield return 0;
		while (mSelectFrameAngle < 90f)
		{
			mSelectFrameAngle += Time.deltaTime * 294.1995f;
			float alpha = Mathf.Sin(Mathf.PI / 180f * mSelectFrameAngle);
			mSelectFrame.color = new Color(1f, 1f, 1f, alpha);
			yield return 0;
		}
		mSelectFrame.color = new Color(1f, 1f, 1f, 1f);
	}

	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		// Close finishing leads into the TERM sequence in Update, which stops the music and
		// destroys the dialog.
		mState.Reset(STATE.TERM, true);
	}

	public override void Close()
	{
		// Particles are stopped before the base close runs.
		StopParticles();
		base.Close();
	}

	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	/// <summary>
	/// Accepted only in MAIN, so back presses during slides, previews set up by ResetContens or
	/// tutorials are ignored.
	/// </summary>
	public virtual void OnCancelPushed(GameObject go)
	{
		if (!GetBusy() && mState.GetStatus() == STATE.MAIN)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
			Close();
		}
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}

	/// <summary>
	/// Must be set before INIT_END is reached for the tutorial to start when the dialog opens.
	/// </summary>
	public void SetPartnerTutorial(Def.TUTORIAL_INDEX index)
	{
		mPartnerTutorial = index;
	}

	private bool IsTutorial()
	{
		return mPartnerTutorial != Def.TUTORIAL_INDEX.NONE;
	}

	/// <summary>
	/// Opens the message dialog 120 units plus the tutorial's own offset up, above this dialog's
	/// depth, and reports back to OnTutorialFinished.
	/// </summary>
	private void TutorialStart(Def.TUTORIAL_INDEX index)
	{
		mGame.mTutorial.TutorialStart(index);
		TutorialMessageDialog tutorialMessageDialog = Util.CreateGameObject("TutMessageDialog", base.gameObject).AddComponent<TutorialMessageDialog>();
		tutorialMessageDialog.Init(index, 120f + Def.TUTORIAL_START_DATA[(int)index].dialogOfsY, -90f, Def.TUTORIAL_START_DATA[(int)index].showSkip, Def.TUTORIAL_START_DATA[(int)index].isNext());
		tutorialMessageDialog.SetDarkFilterFlag(false);
		tutorialMessageDialog.SetBaseDepth(mBaseDepth + 30);
		tutorialMessageDialog.SetClosedCallback(OnTutorialFinished);
	}

	/// <summary>
	/// PARTNER_SELECT_0 leads to PARTNER_SELECT_1, and finishing that one saves and opens input. On
	/// a skip, index is replaced by what TutorialSkip returns before these checks.
	/// </summary>
	public void OnTutorialFinished(Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem)
	{
		mGame.mTutorial.TutorialComplete(index);
		if (selectItem == TutorialMessageDialog.SELECT_ITEM.SKIP)
		{
			index = mGame.mTutorial.TutorialSkip(index);
		}
		if (index == Def.TUTORIAL_INDEX.PARTNER_SELECT_0)
		{
			TutorialStart(Def.TUTORIAL_INDEX.PARTNER_SELECT_1);
		}
		else if (index == Def.TUTORIAL_INDEX.PARTNER_SELECT_1)
		{
			mGame.Save();
			mState.Change(STATE.MAIN);
		}
	}
}
