/*
 * Runs a full-screen event dialog as a state machine stepped in Update. It fades the music out and
 * back in, slides a title and a bottom panel into view, and then switches between a
 * grade-selection child and a map child. At the end it slides everything out, calls the close
 * callback and destroys itself. Init must run before Start, because Start reads the event's theme
 * id to choose the atlas and preload every animation. The grade and map children report back
 * through close callbacks that set the next state. The how-to button saves the current state and
 * opens either a web view or an error dialog; when those close, the saved state is restored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class TrialEventDialog : DialogBase
{
	/// <summary>
	/// Atlas path Start falls back to when ThemesList has no entry for the event's theme id; Start
	/// writes the same literal inline.
	/// </summary>
	private const string DEFAULT_ATLAS = "Animation/EventTrialMountain/EventTrialMountainAtlas";
	private const int BGM_CHANNEL = 0;
	/// <summary>
	/// Maps a theme id to dialog data. Start loads the atlas from the entry's URL, and
	/// LoadAnimation uses the directory part of that URL as the animation folder, so theme 0 loads
	/// animations from "Animation/EventTrialMountain".
	/// </summary>
	public static Dictionary<int, EventDialogData> ThemesList = new Dictionary<int, EventDialogData>
	{
		{
			0,
			new EventDialogData(0, "Animation/EventTrialMountain/EventTrialMountainAtlas", "EventTrialMountain")
		}
	};
	/// <summary>
	/// Status saved when the how-to flow starts. The how-to close handlers reset to it, so the
	/// dialog goes back to GRADE_MAIN or MAP_MAIN.
	/// </summary>
	private TrialEventDialog.STATE mPrevState;
	private TrialEventInfo mEventInfo;
	private TrialEventDialogInfo mDialogInfo;
	private TrialEventSaveData mSave;
	private UIAnchor mAnchorT;
	private UIAnchor mAnchorB;
	private JALTAROImage atlas;
	private UIFont font;
	private WebViewDialog mHowToDialog;
	private ConfirmDialog mConfirmDialog;
	private UISprite mTitle;
	private UISprite mGradeBord;
	private UIImageButton mHowToButton;
	private UIImageButton mCancelButton;
	private GameObject mPanelBoard;
	/// <summary>
	/// Starts at INIT. Each frame Update acts on the current status through its switch and then
	/// calls mState.Update.
	/// </summary>
	protected StatusManager<TrialEventDialog.STATE> mState = new StatusManager<TrialEventDialog.STATE>(TrialEventDialog.STATE.INIT);
	/// <summary>
	/// Animations keyed by index; Start fills it and OnDestroy clears it.
	/// </summary>
	private Dictionary<TrialEventDialog.TRIAL_ANIME_INDEX, SsAnimation> AnimCache = new Dictionary<TrialEventDialog.TRIAL_ANIME_INDEX, SsAnimation>();
	private bool mFirstPlay;
	/// <summary>
	/// When true, the dialog skips the enter slide and opens straight onto the map; INIT_END clears
	/// it, so ShowTitle snaps only before that point.
	/// </summary>
	private bool mImmediateOpen;
	/// <summary>
	/// Both badge flags are set by OnMapCloseCallback from the grade just played and passed to the
	/// next grade child in CreateGrade.
	/// </summary>
	private bool mbGetNormalBadge;
	private bool mbGetHardBadge;
	/// <summary>
	/// Set false each frame the grade child is busy; the special-sale coroutine changes visibility
	/// only while this is true in GRADE_MAIN.
	/// </summary>
	private bool mSpecialSaleUpdateEnable;
	private float mEnterAngle;
	/// <summary>
	/// Start time for the 0.5 s real-time waits in INIT_SOUND and TERM_SOUND.
	/// </summary>
	private float mWaitTime;
	private TrialEventDialog.CreateStageDialog mCreateStageDialogCallback;
	private TrialEventDialog.AddGift mAddGiftCallback;
	private Vector3 mTitleBoardPosition;
	private Vector3 mCompanionPosition;
	private TrialEventDialog.OnDialogClosed mCallback;
	private TrialEventDialog.OnHowToButtonPushedCallback mHowToPushedCallback;
	private Action mHowToOpenEvent;
	private Action mHowToClosedEvent;
	private TrialEventGrade mGrade;
	private TrialEventMap mMap;
	private TrialEventDialog.OnButtonPushedCallback mCancelPushedCallback;
	/// <summary>
	/// Asset names indexed by TRIAL_ANIME_INDEX: eight entries for the eight enum values, in the
	/// same order.
	/// </summary>
	private static readonly string[] TRIAL_ANIME_PATH = new string[]
	{
		"assets/trial_route_normal_A_ssa",
		"assets/trial_route_hard_A_ssa",
		"assets/level_count_idle_A_ssa",
		"assets/level_countdown_A_ssa",
		"assets/level_countup_A_ssa",
		"assets/efc_complete_A_ssa",
		"assets/efc_lose_A_ssa",
		"assets/efc_levelReleace_A_ssa"
	};
	/// <summary>
	/// Y position of the hidden title. On 2:1 screens BuildDialog adds the top safe-area edge, so
	/// the taller title still moves fully off-screen.
	/// </summary>
	private float mTitleFadeOutPos = 200f;
	private const float STORE_BUTTUON_X = -230f;
	private const float STORE_BUTTUON_Y = 200f;
	/// <summary>
	/// Whether the special store is open, refreshed every frame by UpdateSpecialSaleButton.
	/// </summary>
	public bool SpecialSaleButtonEnble
	{
		get;
		private set;
	}
	/// <summary>
	/// Set in EVENT_LEAVE. Nothing in this class clears it, so from then on the special-sale button
	/// stays hidden.
	/// </summary>
	public bool ForceSpecialSaleButtonDisable
	{
		get;
		private set;
	}
	/// <summary>
	/// Looks up the event's theme and delegates. A missing theme leaves data null, which the next
	/// overload turns into the generic folder.
	/// </summary>
	public SsAnimation LoadAnimation(TrialEventDialog.TRIAL_ANIME_INDEX index)
	{
		EventDialogData data = null;
		TrialEventDialog.ThemesList.TryGetValue(this.mEventInfo.eventBaseInfo.ThemeId, out data);
		return this.LoadAnimation(index, data);
	}
	/// <summary>
	/// Takes the directory of the theme's atlas URL as the folder; for example
	/// "Animation/EventTrialMountain/EventTrialMountainAtlas" gives "Animation/EventTrialMountain".
	/// With no data, or an empty directory, it uses "Animation/EventGenericTreasure".
	/// </summary>
	private SsAnimation LoadAnimation(TrialEventDialog.TRIAL_ANIME_INDEX index, EventDialogData data)
	{
		string text = null;
		if (data != null)
		{
			text = Path.GetDirectoryName(data.URL);
		}
		if (string.IsNullOrEmpty(text))
		{
			text = "Animation/EventGenericTreasure";
		}
		return this.LoadAnimation(index, text);
	}
	/// <summary>
	/// Returns the cached animation, or loads prefix + "/" + asset name from Resources, for example
	/// "Animation/EventTrialMountain/assets/trial_route_normal_A_ssa". A failed load returns null
	/// and is not cached, so the next call tries again.
	/// </summary>
	private SsAnimation LoadAnimation(TrialEventDialog.TRIAL_ANIME_INDEX index, string prefix)
	{
		SsAnimation ssAnimation = null;
		if (!this.AnimCache.TryGetValue(index, out ssAnimation) || ssAnimation == null)
		{
			string str = string.Empty;
			if (!string.IsNullOrEmpty(prefix))
			{
				str = prefix + "/";
			}
			string path = string.Format("{0}{1}", str, TrialEventDialog.TRIAL_ANIME_PATH[(int)index]);
			ssAnimation = (Resources.Load(path, typeof(SsAnimation)) as SsAnimation);
			if (ssAnimation != null)
			{
				this.AnimCache[index] = ssAnimation;
			}
		}
		return ssAnimation;
	}
	/// <summary>
	/// Only drops the dictionary's references.
	/// </summary>
	private void UnLoadAllAnimation()
	{
		this.AnimCache.Clear();
	}
	public void SetCreateStageDialogCallback(TrialEventDialog.CreateStageDialog callback)
	{
		this.mCreateStageDialogCallback = callback;
	}
	public void SetAddGiftCallback(TrialEventDialog.AddGift callback)
	{
		this.mAddGiftCallback = callback;
	}
	/// <summary>
	/// Releases cached animations and the event image set first. If no object named "Anchor" is
	/// found, it returns before destroying the two anchors.
	/// </summary>
	public override void OnDestroy()
	{
		this.UnLoadAllAnimation();
		SDGraphics.UnloadImages(Res.IMAGE.EVENT);
		if (GameObject.Find("Anchor") == null)
		{
			return;
		}
		if (this.mAnchorT != null)
		{
			SDGraphics.SafeDestroy(this.mAnchorT.gameObject);
		}
		if (this.mAnchorB != null)
		{
			SDGraphics.SafeDestroy(this.mAnchorB.gameObject);
		}
	}
	/// <summary>
	/// Runs before Init and BuildDialog. It creates top and bottom anchors bound to the "Camera"
	/// object's camera; BuildDialog parents the title to the top anchor and the panel and sale
	/// button to the bottom one.
	/// </summary>
	public override void Awake()
	{
		this.mOpenImmediate = true;
		Camera component = GameObject.Find("Camera").GetComponent<Camera>();
		GameObject gameObject = base.gameObject;
		this.mAnchorT = Util.CreateAnchor("AnchorT", gameObject, UIAnchor.Side.Top, component, false);
		this.mAnchorB = Util.CreateAnchor("AnchorB", gameObject, UIAnchor.Side.Bottom, component, false);
		this.mAnchorT.runOnlyOnce = true;
		this.mAnchorB.runOnlyOnce = true;
	}
	/// <summary>
	/// Needs Init first, since mEventInfo is dereferenced here. It preloads every animation so
	/// later LoadAnimation calls hit the cache. With a missing theme, eventDialogData is null, so
	/// the atlas falls back to the mountain path and the animations fall back to the generic
	/// folder.
	/// </summary>
	public override void Start()
	{
		string path;
		EventDialogData eventDialogData;
		if (TrialEventDialog.ThemesList.TryGetValue(this.mEventInfo.eventBaseInfo.ThemeId, out eventDialogData))
		{
			path = eventDialogData.URL;
		}
		else
		{
			path = "Animation/EventTrialMountain/EventTrialMountainAtlas";
		}
		this.atlas = SDGraphics.LoadImage(Res.IMAGE.EVENT, path, true);
		this.font = SDGraphics.LoadFont();
		TrialEventDialog.TRIAL_ANIME_INDEX[] array = Enum.GetValues(typeof(TrialEventDialog.TRIAL_ANIME_INDEX)) as TrialEventDialog.TRIAL_ANIME_INDEX[];
		for (int i = 0; i < array.Length; i++)
		{
			TrialEventDialog.TRIAL_ANIME_INDEX index = array[i];
			this.LoadAnimation(index, eventDialogData);
		}
		base.Start();
	}
	/// <summary>
	/// Reports busy while the base is busy or the state is anything other than GRADE_MAIN or
	/// MAP_MAIN, which covers every transition and how-to state.
	/// </summary>
	public bool IsBusy()
	{
		return this.GetBusy() || (this.mState.GetStatus() != TrialEventDialog.STATE.GRADE_MAIN && this.mState.GetStatus() != TrialEventDialog.STATE.MAP_MAIN);
	}
	public override void Update()
	{
		base.Update();
		switch (this.mState.GetStatus())
		{
		// Fades channel 0 out over 0.5 s and flags the map BGM to be replayed later.
		case TrialEventDialog.STATE.INIT:
			this.mGame.Sound.StopMusic(0, 0.5f, true);
			this.mWaitTime = Time.realtimeSinceStartup;
			this.mGame.mNeedReplayBGMAtMap = true;
			this.mState.Change(TrialEventDialog.STATE.INIT_SOUND);
			break;
		// PlayMusic(true) skips the event BGM when the dialog opened immediately and the map
		// reports a lose event. mImmediateOpen is still true at this point, and BuildDialog has
		// already created mMap.
		case TrialEventDialog.STATE.INIT_SOUND:
			if (Time.realtimeSinceStartup - this.mWaitTime >= 0.5f)
			{
				this.PlayMusic(true);
				this.mState.Change(TrialEventDialog.STATE.INIT_END);
			}
			break;
		// On immediate open, CreateMap in MAP_READY returns early because BuildDialog already made
		// the map. Otherwise the enter slide runs and then the grade child appears.
		case TrialEventDialog.STATE.INIT_END:
			if (this.mImmediateOpen)
			{
				this.mImmediateOpen = false;
				this.mState.Change(TrialEventDialog.STATE.MAP_READY);
			}
			else
			{
				this.mState.Change(TrialEventDialog.STATE.EVENT_ENTER);
			}
			break;
		case TrialEventDialog.STATE.EVENT_ENTER:
			// EVENT_PLAY has no case, so Update does nothing here; the coroutine sets the next
			// state itself.
			this.mState.Change(TrialEventDialog.STATE.EVENT_PLAY);
			base.StartCoroutine(this.MapEnterEvent());
			break;
		case TrialEventDialog.STATE.EVENT_LEAVE:
			this.ForceSpecialSaleButtonDisable = true;
			this.mState.Change(TrialEventDialog.STATE.EVENT_PLAY);
			base.StartCoroutine(this.MapLeaveEvent());
			break;
		// Reached from OnCloseFinished; it repeats INIT's fade and then waits 0.5 s before
		// finishing.
		case TrialEventDialog.STATE.TERM:
			this.mGame.Sound.StopMusic(0, 0.5f, true);
			this.mWaitTime = Time.realtimeSinceStartup;
			this.mGame.mNeedReplayBGMAtMap = true;
			this.mState.Change(TrialEventDialog.STATE.TERM_SOUND);
			break;
		case TrialEventDialog.STATE.TERM_SOUND:
			if (Time.realtimeSinceStartup - this.mWaitTime >= 0.5f)
			{
				this.mState.Change(TrialEventDialog.STATE.TERM_END);
			}
			break;
		case TrialEventDialog.STATE.TERM_END:
			// The close callback runs before the dialog's GameObject is destroyed.
			if (this.mCallback != null)
			{
				this.mCallback();
			}
			UnityEngine.Object.Destroy(base.gameObject);
			break;
		case TrialEventDialog.STATE.GRADE_READY:
			this.CreateGrade();
			this.mState.Change(TrialEventDialog.STATE.GRADE_MAIN);
			break;
		case TrialEventDialog.STATE.GRADE_MAIN:
			// Recomputed every frame, so the sale button resumes as soon as the grade child stops
			// being busy.
			this.mSpecialSaleUpdateEnable = true;
			if (this.mGrade != null && this.mGrade.IsBusy())
			{
				this.mSpecialSaleUpdateEnable = false;
			}
			break;
		case TrialEventDialog.STATE.MAP_READY:
			this.CreateMap();
			this.mState.Change(TrialEventDialog.STATE.MAP_MAIN);
			break;
		// Waits until the web view reports open, then loads the page. The early return also skips
		// mState.Update for that frame. If the web view is gone, the saved state is restored.
		case TrialEventDialog.STATE.HOWTO_READY:
			if (this.mHowToDialog == null)
			{
				this.mState.Reset(this.mPrevState, true);
			}
			else
			{
				if (!this.mHowToDialog.IsOpend)
				{
					return;
				}
				this.OnHowToWebView();
				this.mState.Reset(TrialEventDialog.STATE.HOWTO_WATCH, true);
			}
			break;
		}
		this.mState.Update();
	}
	/// <summary>
	/// Reads whether the last level of the current grade is cleared: the grade enum indexes
	/// GradeSaveData, and the level count minus one picks the stage, so LevelInfoList needs at
	/// least one entry.
	/// </summary>
	private bool IsClear()
	{
		return this.mSave.GradeSaveData[(int)SingletonMonoBehaviour<GameMain>.Instance.mTEEventGrade].StageData[this.mDialogInfo.MountainInfo.LevelInfoList.Count - 1].Clear;
	}
	/// <summary>
	/// Stores the data that Start and BuildDialog read, so it must run before them; an immediate
	/// open also turns off the opening sound effect.
	/// </summary>
	public void Init(TrialEventInfo ev, TrialEventDialogInfo trdi, TrialEventSaveData esd, bool immediateOpen, bool firstPlay = false)
	{
		this.mEventInfo = ev;
		this.mDialogInfo = trdi;
		this.mSave = esd;
		this.mFirstPlay = firstPlay;
		this.mImmediateOpen = immediateOpen;
		if (immediateOpen)
		{
			this.SetOpenSeEnable(false);
		}
	}
	/// <summary>
	/// Depths stack from mBaseDepth: title +5, panel +10, buttons, time sheet and last-day sprite
	/// +12, end-time label +13.
	/// </summary>
	public override void BuildDialog()
	{
		int baseDepth = this.mBaseDepth + 5;
		Vector3 zero = Vector3.zero;
		float num = 0f;
		this.mTitle = Util.CreateSprite("Title", this.mAnchorT.gameObject, this.atlas);
		Util.SetSpriteInfo(this.mTitle, "4", baseDepth, new Vector3(zero.x, zero.y + num, zero.z), Vector3.one, false, UIWidget.Pivot.Top);
		// On 2:1 screens the title becomes a sliced sprite stretched by the top safe-area edge,
		// and its hidden position is raised by the same amount.
		if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
		{
			Vector2 pixelSize = this.atlas.GetPixelSize(4);
			this.mTitle.type = UIBasicSprite.Type.Advanced;
			this.mTitle.centerType = UIBasicSprite.AdvancedType.Sliced;
			this.mTitle.leftType = UIBasicSprite.AdvancedType.Sliced;
			this.mTitle.topType = UIBasicSprite.AdvancedType.Sliced;
			this.mTitle.rightType = UIBasicSprite.AdvancedType.Sliced;
			this.mTitle.bottomType = UIBasicSprite.AdvancedType.Sliced;
			this.mTitle.SetDimensions((int)pixelSize.x, (int)(pixelSize.y + SDGraphics.SafeArea.EdgeTopY));
			this.mTitleFadeOutPos += SDGraphics.SafeArea.EdgeTopY;
		}
		baseDepth = this.mBaseDepth + 10;
		this.mPanelBoard = Util.CreateGameObject("PanelGroup", this.mAnchorB.gameObject);
		UISprite uISprite = Util.CreateSprite("Panel", this.mPanelBoard.gameObject, this.atlas);
		Util.SetSpriteInfo(uISprite, "3", baseDepth, new Vector3(0f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Bottom);
		uISprite.type = UIBasicSprite.Type.Advanced;
		uISprite.leftType = UIBasicSprite.AdvancedType.Tiled;
		uISprite.rightType = UIBasicSprite.AdvancedType.Tiled;
		uISprite.topType = UIBasicSprite.AdvancedType.Tiled;
		uISprite.bottomType = UIBasicSprite.AdvancedType.Tiled;
		uISprite.centerType = UIBasicSprite.AdvancedType.Tiled;
		// Panel height grows with the bottom safe-area edge; each child of the panel adds that
		// same edge to its y so it stays above the inset.
		uISprite.SetDimensions(900, (int)(80f + SDGraphics.SafeArea.EdgeBotomY));
		baseDepth++;
		UIImageButton jellyImageButton = Util.CreateJellyImageButton("HowToButton", this.mPanelBoard.gameObject, this.atlas);
		Util.SetImageButtonInfo(jellyImageButton, "6", "6", "6", baseDepth + 1, Vector3.zero, Vector3.one);
		Util.AddImageButtonMessage(jellyImageButton, base.gameObject, "OnHowToButtonPushed", UIButtonMessage.Trigger.OnClick);
		jellyImageButton.gameObject.transform.localPosition = new Vector3(-210f, 94f + SDGraphics.SafeArea.EdgeBotomY, 0f);
		this.mHowToButton = jellyImageButton;
		UIImageButton uIImageButton = Util.CreateJellyImageButton("ButtonCancel", this.mPanelBoard.gameObject, this.atlas);
		Util.SetImageButtonInfo(uIImageButton, "7", "7", "7", baseDepth + 1, Vector3.zero, Vector3.one);
		Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnCancelButtonPushed", UIButtonMessage.Trigger.OnClick);
		uIImageButton.gameObject.transform.localPosition = new Vector3(210f, 94f + SDGraphics.SafeArea.EdgeBotomY, 0f);
		this.mCancelButton = uIImageButton;
		UISprite uISprite2 = Util.CreateSprite("TimeSheet", this.mPanelBoard.gameObject, this.atlas);
		Util.SetSpriteInfo(uISprite2, "26", baseDepth + 1, new Vector3(0f, 30f + SDGraphics.SafeArea.EdgeBotomY, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		uISprite2.SetDimensions(400, 50);
		uISprite2.type = UIBasicSprite.Type.Sliced;
		// Month, day, hour and the minute padded to two digits fill the localized format; for
		// example minute 5 prints as "05".
		DateTime endTime = this.mEventInfo.eventBaseInfo.EndTime;
		UILabel uILabel = Util.CreateLabel("Desc", uISprite2.gameObject, this.font);
		Util.SetLabelInfo(uILabel, string.Format(Localization.Get("TrialEvent_EvemtEndTime_Desc"), new object[]
		{
			endTime.Month,
			endTime.Day,
			endTime.Hour,
			endTime.Minute.ToString("D2")
		}), baseDepth + 2, Vector3.zero, 20, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(uILabel);
		uILabel.SetDimensions(400, 50);
		uILabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		uILabel.color = Color.white;
		UISprite LastDay = Util.CreateSprite("LastDay", this.mPanelBoard.gameObject, this.atlas);
		Util.SetSpriteInfo(LastDay, "27", baseDepth + 1, new Vector3(0f, 85f + SDGraphics.SafeArea.EdgeBotomY, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		NGUITools.SetActive(LastDay.gameObject, false);
		base.StartCoroutine(this.UpdateLastDay(LastDay));
		this.CreateSpecialSaleButton();
		// On immediate open the map is built now and the panel stays in place. Otherwise the panel
		// starts 200 below its rest position and MapEnterEvent slides it up.
		if (this.mImmediateOpen)
		{
			this.CreateMap();
		}
		else
		{
			this.mPanelBoard.gameObject.transform.localPosition = new Vector3(0f, -200f, 0f);
		}
		// The title always starts hidden. In immediate mode it stays hidden until ShowTitle(true)
		// is called.
		this.mTitle.gameObject.transform.localPosition = new Vector3(0f, this.mTitleFadeOutPos, 0f);
	}
	/// <summary>
	/// Each frame, shows the sprite only while the game reports the event's last day. After 5 s of
	/// being shown it bounces: counter gains 540 degrees per second and the height is
	/// |sin(counter)| * 30. One 360-degree cycle, two hops, takes about 0.67 s; then the sprite is
	/// held at its base for 3 s.
	/// </summary>
	private IEnumerator UpdateLastDay(UISprite LastDay)
	{
		float counter = 0f;
		bool is_draw = false;
		Vector3 BasePos = LastDay.transform.localPosition;
		float delay_timer = 5f;
		while (true)
		{
			// The coroutine ends once the sprite has been destroyed.
			if (LastDay == null)
			{
				break;
			}
			bool is_last_day = base.mGame.IsTrialEventLastDay();
			if (is_draw != is_last_day)
			{
				is_draw = is_last_day;
				NGUITools.SetActive(LastDay.gameObject, is_draw);
			}
			if (is_draw)
			{
				if (delay_timer <= 0f)
				{
					counter += Time.deltaTime * 540f;
					if (counter > 360f)
					{
						counter = 0f;
						float t = 0f;
						// Hold phase: the sprite is pinned to its base each frame until 3 s have
						// passed, then bouncing resumes from counter 0.
						while (true)
						{
							LastDay.transform.localPosition = BasePos;
							t += Time.deltaTime;
							if (t > 3f)
							{
								break;
							}
							yield return null;
						}
					}
					Vector3 localPosition = BasePos;
					// Degrees are converted to radians; for example counter 90 lifts the sprite
					// 30, and counter 180 lifts it about 0.
					localPosition.y = BasePos.y + Mathf.Abs(Mathf.Sin(counter * 0.0174532924f)) * 30f;
					LastDay.transform.localPosition = localPosition;
				}
				else
				{
					delay_timer -= Time.deltaTime;
					if (LastDay.transform.localPosition.x != BasePos.x || LastDay.transform.localPosition.y != BasePos.y)
					{
						LastDay.transform.localPosition = BasePos;
					}
				}
			}
			else
			{
				// Hiding restarts the 5 s delay, so each new showing waits again before bouncing.
				delay_timer = 5f;
				counter = 0f;
				LastDay.transform.localPosition = BasePos;
			}
			yield return null;
		}
	}
	/// <summary>
	/// Hidden means mTitleFadeOutPos, shown means the origin. It snaps in immediate mode and
	/// otherwise tweens over 0.5 s.
	/// </summary>
	public void ShowTitle(bool show)
	{
		Vector3 vector = Vector3.zero;
		if (!show)
		{
			vector = new Vector3(0f, this.mTitleFadeOutPos, 0f);
		}
		if (this.mImmediateOpen)
		{
			this.mTitle.gameObject.transform.localPosition = vector;
		}
		else
		{
			TweenUtil.MoveTo(this.mTitle.gameObject, vector, iTween.EaseType.easeInSine, iTween.LoopType.none, 0.5f);
		}
	}
	/// <summary>
	/// Slides the title and panel to rest, waits 0.6 s so the 0.5 s tweens finish, then asks for
	/// the grade child.
	/// </summary>
	private IEnumerator MapEnterEvent()
	{
		TweenUtil.MoveTo(this.mTitle.gameObject, Vector3.zero, iTween.EaseType.easeInSine, iTween.LoopType.none, 0.5f);
		TweenUtil.MoveTo(this.mPanelBoard.gameObject, Vector3.zero, iTween.EaseType.easeInSine, iTween.LoopType.none, 0.5f);
		yield return new WaitForSeconds(0.6f);
		this.mState.Change(TrialEventDialog.STATE.GRADE_READY);
		yield break;
	}
	/// <summary>
	/// Slides the title up and the panel down, and sweeps the grade child left. The angle falls
	/// from 90 to 0 at 180 degrees per second (0.5 s), and x = (1 - sin(angle)) * -1024, so angle
	/// 30 gives -512 and angle 0 gives -1024. Needs mGrade to exist.
	/// </summary>
	private IEnumerator MapLeaveEvent()
	{
		TweenUtil.MoveTo(this.mTitle.gameObject, new Vector3(0f, this.mTitleFadeOutPos, 0f), iTween.EaseType.easeInSine, iTween.LoopType.none, 0.5f);
		TweenUtil.MoveTo(this.mPanelBoard.gameObject, new Vector3(0f, -200f, 0f), iTween.EaseType.easeInSine, iTween.LoopType.none, 0.5f);
		float Angle = 90f;
		while (Angle > 0f)
		{
			Angle -= Time.deltaTime * 180f;
			if (Angle <= 0f)
			{
				Angle = 0f;
			}
			float x = (1f - Mathf.Sin(Angle * 0.0174532924f)) * -1024f;
			this.mGrade.transform.localPosition = new Vector3(x, 0f, 1f);
			yield return null;
		}
		this.DestroyGrade();
		// WAIT has no case in Update, so the dialog idles until OnCloseFinished moves it to TERM.
		this.mState.Reset(TrialEventDialog.STATE.WAIT, true);
		this.Close();
		yield break;
	}
	public override void OnOpenFinished()
	{
	}
	public void SetCloseDialogCallback(TrialEventDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}
	/// <summary>
	/// TERM fades the music and then leads to the close callback and destruction.
	/// </summary>
	public override void OnCloseFinished()
	{
		this.mState.Reset(TrialEventDialog.STATE.TERM, true);
	}
	public override void Close()
	{
		base.Close();
		this.mJelly.SetMoveFinished(true);
	}
	public override void OnBackKeyPress()
	{
		this.OnCancelButtonPushed();
	}
	/// <summary>
	/// Ignored while busy or outside GRADE_MAIN and MAP_MAIN. It only invokes the registered
	/// callback and does not close the dialog itself.
	/// </summary>
	public void OnCancelButtonPushed()
	{
		if (this.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() == TrialEventDialog.STATE.GRADE_MAIN)
		{
			if (this.mCancelPushedCallback != null)
			{
				this.mCancelPushedCallback();
			}
		}
		else if (this.mState.GetStatus() == TrialEventDialog.STATE.MAP_MAIN && this.mCancelPushedCallback != null)
		{
			this.mCancelPushedCallback();
		}
	}
	public void SetHowToPushedCallback(TrialEventDialog.OnHowToButtonPushedCallback callback)
	{
		this.mHowToPushedCallback = callback;
	}
	public void SetHowToEvent(Action openEvent, Action closeEvent)
	{
		this.mHowToOpenEvent = openEvent;
		this.mHowToClosedEvent = closeEvent;
	}
	public void SetHowToButtonEnable(bool enable)
	{
		this.mHowToButton.GetComponent<JellyImageButton>().SetButtonEnable(enable);
	}
	public void SetCanselButtonEnable(bool enable)
	{
		this.mCancelButton.GetComponent<JellyImageButton>().SetButtonEnable(enable);
	}
	/// <summary>
	/// The grade child is parented to this dialog at depth 60 and gets the badge flags from the
	/// last map close; its two close callbacks drive the next state.
	/// </summary>
	private void CreateGrade()
	{
		this.mGrade = Util.CreateGameObject("Grade", base.gameObject).AddComponent<TrialEventGrade>();
		this.mGrade.eventAtlas = this.atlas;
		this.mGrade.SetBaseDepth(60);
		this.mGrade.Init(this, this.mDialogInfo, this.mSave, this.mFirstPlay, this.mbGetNormalBadge, this.mbGetHardBadge);
		this.mGrade.SetCloseStartCallback(new TrialEventGrade.CloseFunction(this.OnGradeClosedStart));
		this.mGrade.SetCloseCallback(new TrialEventGrade.CloseFunction(this.OnGradeClosed));
	}
	private void DestroyGrade()
	{
		if (this.mGrade != null)
		{
			UnityEngine.Object.Destroy(this.mGrade.gameObject);
		}
	}
	/// <summary>
	/// Hides the title when a grade was picked, because the map follows.
	/// </summary>
	private void OnGradeClosedStart(bool isGradeSelected)
	{
		if (isGradeSelected)
		{
			this.ShowTitle(false);
		}
	}
	/// <summary>
	/// A picked grade is replaced by the map. Otherwise EVENT_LEAVE slides the grade out, destroys
	/// it and closes the dialog.
	/// </summary>
	private void OnGradeClosed(bool isGradeSelected)
	{
		if (isGradeSelected)
		{
			this.DestroyGrade();
			this.mState.Change(TrialEventDialog.STATE.MAP_READY);
		}
		else
		{
			this.mState.Reset(TrialEventDialog.STATE.EVENT_LEAVE, true);
		}
	}
	public void SetCancelPushedCallback(TrialEventDialog.OnButtonPushedCallback callback)
	{
		this.mCancelPushedCallback = callback;
	}
	/// <summary>
	/// Returns early if a map already exists, so the immediate-open path and MAP_READY never build
	/// two maps. The map is parented to this dialog's parent, not to the dialog. The stage-dialog
	/// and gift callbacks are copied now, so they must be set before this runs.
	/// </summary>
	private void CreateMap()
	{
		List<GiftItem> arriveGiftItemList = null;
		if (this.mMap != null)
		{
			return;
		}
		this.mMap = Util.CreateGameObject("Map", base.transform.parent.gameObject).AddComponent<TrialEventMap>();
		this.mMap.eventAtlas = this.atlas;
		this.mMap.SetBaseDepth(60);
		this.mMap.Init(this.mEventInfo, this, this.mDialogInfo, this.mSave, arriveGiftItemList, this.mImmediateOpen, this.mFirstPlay);
		this.mMap.SetCloseCallback(new TrialEventMap.CloseFunction(this.OnMapCloseCallback));
		this.mMap.SetCreateStageDialogCallback(this.mCreateStageDialogCallback);
		this.mMap.SetAddGiftCallback(this.mAddGiftCallback);
	}
	public TrialEventMap GetMap()
	{
		return this.mMap;
	}
	/// <summary>
	/// Clears both badge flags and then sets only the one for the grade in play. It drops the mMap
	/// reference without destroying the map object, and returns to the grade child.
	/// </summary>
	public void OnMapCloseCallback(bool getBadge)
	{
		this.mbGetNormalBadge = false;
		this.mbGetHardBadge = false;
		if (getBadge)
		{
			if (base.mGame.mTEEventGrade == Def.TRIAL_MOUNTAIN_GRADE.NORMAL)
			{
				this.mbGetNormalBadge = true;
			}
			else
			{
				this.mbGetHardBadge = true;
			}
		}
		this.ShowTitle(true);
		this.mMap = null;
		this.mState.Reset(TrialEventDialog.STATE.GRADE_READY, true);
	}
	/// <summary>
	/// With canPlayCheck true and an immediate open, mMap is read, so the map must already exist.
	/// </summary>
	public void PlayMusic(bool canPlayCheck = false)
	{
		if (canPlayCheck && this.mImmediateOpen && this.mMap.IsLoseEvent())
		{
			return;
		}
		this.mGame.Sound.PlayMusic("Sound/bgmMountain.mp3", 0, true, true);
		this.mGame.Sound.SetMusicVolume(1f, 0);
	}
	public void StopMusic()
	{
		this.mGame.Sound.StopMusic(0, 0.5f, false);
	}
	/// <summary>
	/// Resumes the music only when BGM is enabled in the options.
	/// </summary>
	public void ReplayMusic()
	{
		if (SingletonMonoBehaviour<GameMain>.Instance.mOptions.BGMEnable)
		{
			base.mGame.Sound.ReplayMusic();
		}
	}
	/// <summary>
	/// Acts only in GRADE_MAIN or MAP_MAIN, and the registered callback can block it by returning
	/// false. With a URL it creates the web view, saves the state and enters HOWTO_READY. Without
	/// one it shows a network error and enters HOWTO_ERROR. The open event fires in both cases.
	/// </summary>
	public void OnHowToButtonPushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}
		switch (this.mState.GetStatus())
		{
		case TrialEventDialog.STATE.GRADE_MAIN:
		case TrialEventDialog.STATE.MAP_MAIN:
			if (this.mHowToPushedCallback != null && !this.mHowToPushedCallback())
			{
				return;
			}
			break;
		default:
			return;
		}
		JALTAROLog.I("RULEDEBUG OnHowToButtonPushed:success");
		GameObject gameObject = base.gameObject.transform.parent.gameObject;
		string uRL = this.mDialogInfo.URL;
		bool flag = true;
		if (string.IsNullOrEmpty(uRL))
		{
			flag = false;
		}
		if (flag)
		{
			this.mHowToDialog = Util.CreateGameObject("HowToDialog", gameObject).AddComponent<WebViewDialog>();
			this.mHowToDialog.Title = Localization.Get("SeasonEvent_HowTo_Title");
			this.mHowToDialog.SetBaseDepth(this.mBaseDepth + 15);
			this.mHowToDialog.SetClosedCallback(new WebViewDialog.OnDialogClosed(this.OnHowToDialogClosed));
			this.mHowToDialog.SetPageMovedCallback(new WebViewDialog.OnPageMoved(this.OnHowToPageMoved));
			this.mHowToDialog.SetWebViewType(WebViewDialog.WEBVIEW_TYPE.FULL, 1f);
			this.mPrevState = this.mState.GetStatus();
			this.mState.Reset(TrialEventDialog.STATE.HOWTO_READY, true);
		}
		else
		{
			this.mConfirmDialog = Util.CreateGameObject("ConfirmDialog", gameObject).AddComponent<ConfirmDialog>();
			string desc = string.Format(Localization.Get("Network_Error_Desc"), new object[0]);
			this.mConfirmDialog.Init(Localization.Get("Network_Error_Title"), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
			this.mConfirmDialog.transform.localPosition = new Vector3(0f, -150f, 0f);
			this.mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnHowToErrorDialogClosed));
			this.mConfirmDialog.SetBaseDepth(this.mBaseDepth + 15);
			this.mState.Reset(TrialEventDialog.STATE.HOWTO_ERROR, true);
		}
		if (this.mHowToOpenEvent != null)
		{
			this.mHowToOpenEvent();
		}
	}
	/// <summary>
	/// Appends "?" and the support parameters only when Network.GetSupportParams put entries into
	/// the dictionary; otherwise the bare URL is loaded.
	/// </summary>
	private void OnHowToWebView()
	{
		this.mHowToDialog.SetExternalSpawnMode(WebViewDialog.EXTERNAL_SPAWN_MODE.SPAWN_AT_OUT_OF_DOMAIN);
		string mURL = this.mDialogInfo.URL;
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(mURL);
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		string supportParams = Network.GetSupportParams(dictionary);
		if (dictionary.Count > 0)
		{
			stringBuilder.Append("?");
			stringBuilder.Append(supportParams);
		}
		JALTAROLog.I("WEBVIEW URL = " + stringBuilder);
		this.mHowToDialog.LoadURL(stringBuilder.ToString());
	}
	/// <summary>
	/// Closes any pending error dialog, destroys the web view, fires the closed event and restores
	/// the saved state.
	/// </summary>
	private void OnHowToDialogClosed()
	{
		if (this.mConfirmDialog != null)
		{
			this.mConfirmDialog.Close();
		}
		UnityEngine.Object.Destroy(this.mHowToDialog.gameObject);
		this.mHowToDialog = null;
		if (this.mHowToClosedEvent != null)
		{
			this.mHowToClosedEvent();
		}
		this.mState.Reset(this.mPrevState, true);
	}
	/// <summary>
	/// On success it closes any error dialog and shows the page. On error it hides the page and
	/// shows a retry/close dialog at +20, above the web view's +15.
	/// </summary>
	private void OnHowToPageMoved(bool first, bool error)
	{
		JALTAROLog.I("OnHowToDialogPageMoved: " + first + "  " + error);
		if (!error)
		{
			if (this.mConfirmDialog != null)
			{
				this.mConfirmDialog.Close();
			}
			this.mHowToDialog.ShowWebview(true);
		}
		else
		{
			this.mHowToDialog.ShowWebview(false);
			GameObject gameObject = base.gameObject.transform.parent.gameObject;
			this.mConfirmDialog = Util.CreateGameObject("ConfirmDialog", gameObject).AddComponent<ConfirmDialog>();
			string desc = string.Format(Localization.Get("Network_Error_Desc"), new object[0]);
			this.mConfirmDialog.Init(Localization.Get("Network_Error_Title"), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.RETRY_CLOSE, true);
			this.mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnHowToViewErrorDialogClosed));
			this.mConfirmDialog.SetBaseDepth(this.mBaseDepth + 20);
		}
	}
	/// <summary>
	/// Handles the error dialog shown when there is no URL; it fires the closed event and restores
	/// the saved state.
	/// </summary>
	private void OnHowToErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (item == ConfirmDialog.SELECT_ITEM.POSITIVE && this.mHowToDialog != null)
		{
			this.mHowToDialog.Close();
		}
		this.mConfirmDialog = null;
		if (this.mHowToClosedEvent != null)
		{
			this.mHowToClosedEvent();
		}
		this.mState.Reset(this.mPrevState, true);
	}
	/// <summary>
	/// Retry reloads the page and stays in the how-to flow. Close closes the web view and restores
	/// the saved state. Any other choice only clears the reference.
	/// </summary>
	private void OnHowToViewErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (this.mHowToDialog != null)
		{
			if (item == ConfirmDialog.SELECT_ITEM.POSITIVE)
			{
				this.mHowToDialog.Reload();
			}
			else if (item == ConfirmDialog.SELECT_ITEM.NEGATIVE)
			{
				this.mHowToDialog.Close();
				if (this.mHowToClosedEvent != null)
				{
					this.mHowToClosedEvent();
				}
				this.mState.Reset(this.mPrevState, true);
			}
		}
		this.mConfirmDialog = null;
	}
	/// <summary>
	/// The attention sprite sits half the icon's unpadded height below the button's center; for
	/// example height 100 with padding 10 and 10 gives 80, so an offset of -40. Both depths are
	/// just below mBaseDepth, and the coroutine controls visibility.
	/// </summary>
	private void CreateSpecialSaleButton()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIImageButton uIImageButton = Util.CreateJellyImageButton("SpecialSale", this.mAnchorB.gameObject, atlas);
		string text = string.Empty + base.mGame.GetSpecialSaleIconName();
		UISpriteData sprite = uIImageButton.target.atlas.GetSprite(text);
		int num = sprite.height - (sprite.paddingBottom + sprite.paddingTop);
		Util.SetImageButtonInfo(uIImageButton, text, text, text, this.mBaseDepth - 2, new Vector3(-230f, 200f + SDGraphics.SafeArea.EdgeBotomY, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnSpecialSalePushed", UIButtonMessage.Trigger.OnClick);
		base.StartCoroutine(this.UpdateSpecialSaleButton(uIImageButton));
		UISprite uISprite = Util.CreateSprite("SaleAttention", uIImageButton.gameObject, atlas);
		Util.SetSpriteInfo(uISprite, "113", this.mBaseDepth - 1, new Vector3(0f, (float)(-num / 2), 0f), Vector3.one, false, UIWidget.Pivot.Center);
	}
	/// <summary>
	/// Visibility is decided only in GRADE_MAIN while the grade child is idle; in any other state
	/// the last value is kept unless forced off. Showing fades in with two hops, hiding fades out
	/// with one hop. After 4 s fully visible, the icon wiggles.
	/// </summary>
	private IEnumerator UpdateSpecialSaleButton(UIImageButton Button)
	{
		Vector3 BasePos = Button.transform.localPosition;
		int bound_counter = 0;
		float velocity = 0f;
		float y_offset = 0f;
		float alpha_rate = 0f;
		float alpha = 0f;
		UISprite btnImage = Button.target;
		bool rotate_enable = false;
		float rotate_time = 0f;
		bool is_draw = false;
		bool is_draw_old = false;
		while (true)
		{
			if (Button == null)
			{
				break;
			}
			this.SpecialSaleButtonEnble = base.mGame.IsSpecialStoreEnable();
			// The base y is recomputed every frame, so safe-area changes take effect.
			BasePos = new Vector3(Button.transform.localPosition.x, 200f + SDGraphics.SafeArea.EdgeBotomY, Button.transform.localPosition.z);
			is_draw_old = is_draw;
			if (this.mState.GetStatus() == TrialEventDialog.STATE.GRADE_MAIN && this.mSpecialSaleUpdateEnable)
			{
				is_draw = this.SpecialSaleButtonEnble;
			}
			if (this.ForceSpecialSaleButtonDisable)
			{
				is_draw = false;
			}
			if (is_draw_old != is_draw)
			{
				if (is_draw)
				{
					// bound_counter 1 allows two hops: the first landing makes it 0, which still
					// bounces, and the second landing makes it -1 and stops the bounce.
					bound_counter = 1;
					velocity = 55f;
					alpha_rate = 0.2f;
					alpha = 0f;
					NGUITools.SetActive(Button.gameObject, true);
					Button.transform.localScale = Vector3.one;
					btnImage.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
					y_offset = 0f;
				}
				else
				{
					bound_counter = 0;
					velocity = 55f;
					alpha_rate = -0.15f;
					alpha = 1f;
					y_offset = 0f;
				}
			}
			if (bound_counter >= 0)
			{
				// Gravity is -325 per second and velocity starts at 55. The height is capped at
				// 40, and each landing reverses the velocity at 80 percent.
				velocity += -25f * Time.deltaTime * 13f;
				y_offset += velocity * Time.deltaTime * 13f;
				if (y_offset < 0f)
				{
					y_offset = 0f;
					bound_counter--;
					velocity = -0.8f * velocity;
				}
				else if (y_offset > 40f)
				{
					y_offset = 40f;
				}
			}
			else
			{
				y_offset = 0f;
			}
			Button.transform.localPosition = BasePos + new Vector3(0f, y_offset, 0f);
			// Alpha steps per frame, not per second: 5 frames to full on show, about 7 frames to
			// zero on hide, and the button is deactivated at zero.
			alpha += alpha_rate;
			if (alpha > 1f)
			{
				alpha = 1f;
			}
			else if (alpha <= 0f)
			{
				alpha = 0f;
				if (NGUITools.GetActive(Button.gameObject))
				{
					NGUITools.SetActive(Button.gameObject, false);
				}
			}
			Util.SetImageButtonColor(Button, new Color(1f, 1f, 1f, alpha));
			if (alpha >= 1f && !rotate_enable)
			{
				rotate_time += Time.deltaTime;
				if (rotate_time > 4f)
				{
					rotate_enable = true;
					rotate_time = 0f;
				}
			}
			if (rotate_enable)
			{
				// Swings by up to 8 degrees with a 0.4 s period. It stops at 0.8 s, after two
				// swings, and then waits another 4 s.
				float degree = -8f * Mathf.Sin(6.28318548f * rotate_time / 0.4f);
				btnImage.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, degree));
				rotate_time += Time.deltaTime;
				if (rotate_time >= 0.8f)
				{
					btnImage.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
					rotate_enable = false;
					rotate_time = 0f;
				}
			}
			yield return null;
		}
		yield break;
	}
	/// <summary>
	/// Returns true only when it opened a dialog. A closed store shows a timeout notice; an open
	/// store shows the store. Both put the state in WAIT and return to GRADE_MAIN when the dialog
	/// closes.
	/// </summary>
	public bool OnSpecialSalePushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return false;
		}
		if (this.mState.GetStatus() != TrialEventDialog.STATE.GRADE_MAIN)
		{
			return false;
		}
		if (this.mGrade == null)
		{
			return false;
		}
		if (this.mGrade != null && this.mGrade.IsBusy())
		{
			return false;
		}
		if (go == null)
		{
			return false;
		}
		JellyImageButton component = go.GetComponent<JellyImageButton>();
		if (!component.IsEnable())
		{
			return false;
		}
		GameObject gameObject = base.gameObject.transform.parent.gameObject;
		if (!base.mGame.IsSpecialStoreEnable())
		{
			this.mState.Reset(TrialEventDialog.STATE.WAIT, true);
			ConfirmDialog confirmDialog = Util.CreateGameObject("ConfirmDialog", gameObject).AddComponent<ConfirmDialog>();
			string desc = string.Format(Localization.Get("SpotlightSale_TimeOut_Desc"), new object[0]);
			confirmDialog.Init(Localization.Get("SpotlightSale_TimeOut_Title"), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
			confirmDialog.SetClosedCallback(delegate(ConfirmDialog.SELECT_ITEM item)
			{
				this.mState.Change(TrialEventDialog.STATE.GRADE_MAIN);
			});
			confirmDialog.SetBaseDepth(this.mBaseDepth + 5);
			return true;
		}
		this.mState.Reset(TrialEventDialog.STATE.WAIT, true);
		SpecialStoreDialog specialStoreDialog = Util.CreateGameObject("SpecialStoreDialog", gameObject).AddComponent<SpecialStoreDialog>();
		specialStoreDialog.Init(delegate
		{
			this.mState.Change(TrialEventDialog.STATE.GRADE_MAIN);
		}, SpecialStoreDialog.Route.Event);
		specialStoreDialog.SetBaseDepth(this.mBaseDepth + 5);
		return true;
	}
	/// <summary>
	/// MAIN, WAIT, WAIT_LV_DIALOG, EVENT_PLAY, HOWTO_WATCH and HOWTO_ERROR have no case in Update,
	/// so the dialog idles in them until a callback or coroutine changes the state.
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
		WAIT_LV_DIALOG,
		EVENT_ENTER,
		EVENT_LEAVE,
		EVENT_PLAY,
		GRADE_READY,
		GRADE_MAIN,
		MAP_READY,
		MAP_MAIN,
		HOWTO_READY,
		HOWTO_WATCH,
		HOWTO_ERROR
	}
	/// <summary>
	/// The order must match TRIAL_ANIME_PATH, which this enum indexes.
	/// </summary>
	public enum TRIAL_ANIME_INDEX
	{
		LEVEL_ROUTE_NORMAL,
		LEVEL_ROUTE_HARD,
		LEVEL_COUNT_IDLE,
		LEVEL_COUNT_DOWN,
		LEVEL_COUNT_UP,
		EFFECT_COMPLETE,
		EFFECT_LOSE,
		EFFECT_LEVEL_RELEASE
	}
	public delegate List<GiftItem> AddGift(TrialEventDialogInfo d_info, TrialEventSaveData s_data, Def.TRIAL_MOUNTAIN_GRADE grade);
	public delegate void CreateStageDialog(int stage, int displayStageNumber, int limitTimesOrMoves, int _noticeStageNo);
	public delegate void OnButtonPushedCallback();
	public delegate void OnDialogClosed();
	/// <summary>
	/// Returning false stops the how-to dialog from opening.
	/// </summary>
	public delegate bool OnHowToButtonPushedCallback();
}
