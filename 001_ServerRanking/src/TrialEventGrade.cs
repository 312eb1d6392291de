/*
 * Runs a two-grade (normal and hard) selection screen inside a trial event dialog, driven by a
 * state machine in Update and reporting its result through callbacks. Start reads mDialogInfo, so
 * Init has to run before Start. INIT builds the buttons, badges and message box off-screen, and
 * MAP_ENTER slides them in. EVENT_ROOT then asks CheckEventPlay for the next pending event:
 * tutorial messages, a badge award or the message box pop-in. Each event returns to EVENT_ROOT
 * when it ends, until none is left and MAIN waits for input. Picking an uncleared grade stores it
 * on GameMain and slides out to TERM, cancel jumps straight to TERM, and TERM fires the close
 * callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrialEventGrade : MonoBehaviour {

	/// <summary>
	/// Update has no case for WAIT and an empty case for EVENT_PLAY, so in those states it only
	/// holds until a coroutine or dialog callback changes state. MAIN is the only state in which
	/// input is accepted and IsBusy returns false.
	/// </summary>
	private enum STATE {
		INIT,
		MAP_ENTER,
		MAP_LEAVE,
		EVENT_ROOT,
		EVENT_PLAY,
		MAIN,
		WAIT,
		TERM
	};

	/// <summary>
	/// Each grade group sits this far left (normal) or right (hard) of the anchor centre, at this
	/// shared height. The slide coroutines add an offset of up to 1024 to the x value.
	/// </summary>
	private static float GRADE_BUTTON_POSX = 150;
	private static float GRADE_BUTTON_POSY = 180;

	public JALTAROImage		eventAtlas;
	
	/// <summary>
	/// The argument is true only when the screen closes because an uncleared grade was picked; on
	/// cancel it stays false.
	/// </summary>
	public delegate void CloseFunction(bool isGradeSelected);
	/// <summary>
	/// The close-start callback fires when MAP_LEAVE begins the slide-out. The close callback fires
	/// in TERM.
	/// </summary>
	private CloseFunction mCloseStartCallback = null;
	private CloseFunction mCloseCallback = null;

	private GameMain mGame;
	private TrialEventDialog mEventDialog;
	private TrialEventDialogInfo mDialogInfo;
	private TrialEventSaveData mSave;
	/// <summary>
	/// Update switches on this state. TERM checks IsChanged so that the close callback is tied to
	/// the change into TERM.
	/// </summary>
	StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);
	private UIAnchor	mAnchorC		= null;
	private GameObject	mNormalMode		= null;
	private GameObject	mHardMode		= null;
	private UIImageButton mNormalButton = null;
	private UIImageButton mHardButton = null;
	private UISprite	mNormalClearEffect = null;
	private UISprite	mHardClearEffect = null;
	private BadgeAnimation	mNormalBadge = null;
	private BadgeAnimation	mHardBadge = null;
	private GameObject mMessaebox = null;
	private UISsSprite mCompAnime = null;
	/// <summary>
	/// Widgets are layered at offsets from this depth: buttons +0, clear sprite and badge +1,
	/// rewards +3, message dialog +5, completion animation +10, confirm dialog +15. SetBaseDepth
	/// must be called before INIT builds the widgets to take effect.
	/// </summary>
	private int mBaseDepth = 60;
	/// <summary>
	/// True while a newly earned badge still needs its award event. CheckEventPlay clears the flag
	/// as it starts that event, so the award plays once.
	/// </summary>
	private bool mbGetNormalBadge = false;
	private bool mbGetHardBadge = false;
	/// <summary>
	/// Set at the end of CreateGradeButton. CheckEventPlay consumes it to pop the message box in
	/// once.
	/// </summary>
	private bool mbShowMessage = false;
	private bool mNormalCleared = false;
	private bool mHardCleared = false;
	private bool mGradeSelected = false;
	/// <summary>
	/// Shared by MapEnterEvent (0 to 90 degrees) and MapLeaveEvent (90 to 0 degrees).
	/// </summary>
	private float mEnterAngle;
	/// <summary>
	/// The event now playing. OnMessageDialogClosed and BadgeAnimationCallback read it to decide
	/// what follows.
	/// </summary>
	private TrialEventSaveData.EVENT_INDEX mCurrentEventIndex;
	
	public void SetCloseStartCallback(CloseFunction close) {
		mCloseStartCallback = close;
	}

	public void SetCloseCallback(CloseFunction close) {
		mCloseCallback = close;
	}
	
	void Awake()
	{
		mGame = GameMain.Instance;
	}
	
	public void SetBaseDepth(int depth)
	{
		mBaseDepth = depth;
	}
	
	/// <summary>
	/// A badge flag is kept only when the save marks that grade cleared. For example, passing
	/// getHardBadge true while the hard clear flag is false leaves mbGetHardBadge false, so no
	/// award plays.
	/// </summary>
	public void Init(TrialEventDialog dialog, TrialEventDialogInfo trdi, TrialEventSaveData esd, bool firstPlay, bool getNormalBadge, bool getHardBadge) {
		mEventDialog = dialog;
		mDialogInfo = trdi;
		mSave = esd;
		mEventDialog.SetCancelPushedCallback(new TrialEventDialog.OnButtonPushedCallback(this.OnCancelButtonPushed));
		mEventDialog.SetHowToPushedCallback(new TrialEventDialog.OnHowToButtonPushedCallback(this.OnHowToButtonPushed));
		if (mSave.GradeSaveData[(int)Def.TRIAL_MOUNTAIN_GRADE.NORMAL].EventClearFlag == true) {
			mNormalCleared = true;
			mbGetNormalBadge = getNormalBadge;
		}
		if (mSave.GradeSaveData[(int)Def.TRIAL_MOUNTAIN_GRADE.HARD].EventClearFlag == true) {
			mHardCleared = true;
			mbGetHardBadge = getHardBadge;
		}
	}

	/// <summary>
	/// Needs a scene object named "Camera". When rewards use two columns, the centre anchor is
	/// shifted by 10 pixels.
	/// </summary>
	void Start () {
		Camera c = GameObject.Find("Camera").GetComponent<Camera>();
		GameObject anchor = gameObject;
		mAnchorC = Util.CreateAnchor("GradeAnchorC", anchor, UIAnchor.Side.Center, c);
		if (mDialogInfo.IsRewardTwoColomn() == true) {
			mAnchorC.pixelOffset = new Vector2(0.0f, 10.0f);
		}
		mAnchorC.runOnlyOnce = true;
	}
	
	public bool IsBusy() {
		if (mState.GetStatus() == STATE.MAIN) return false;
		return true;
	}

	// Update is called once per frame
	void Update () {
		// Nothing runs until Init has supplied the dialog.
		if (mEventDialog == null) return;

		switch (mState.GetStatus()) {
		case STATE.INIT:
			// Builds every widget in one frame, then starts the slide-in on the next.
			CreateGradeButton();
			mState.Change(STATE.MAP_ENTER);
			break;

		case STATE.MAP_ENTER:
			// The state moves to EVENT_PLAY before the coroutine starts, so the coroutine is
			// started only once. MapEnterEvent itself moves on to EVENT_ROOT.
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(MapEnterEvent());
			break;

		case STATE.MAP_LEAVE:
			// The caller is told about the close before the slide-out animation plays.
			if (mCloseStartCallback != null) {
				mCloseStartCallback(mGradeSelected);
			}
			mState.Change(STATE.EVENT_PLAY);
			StartCoroutine(MapLeaveEvent());
			break;

		case STATE.EVENT_ROOT:
			// Waits while the parent dialog is busy. CheckEventPlay then either starts an event,
			// which later returns to EVENT_ROOT, or reports nothing left, and the screen settles
			// in MAIN.
			if (mEventDialog.IsBusy() == true) break;

			bool ret = CheckEventPlay();
			if (ret == true) {
				mState.Change(STATE.EVENT_PLAY);
			} else {
				mState.Change(STATE.MAIN);
			}
			break;
			
		case STATE.EVENT_PLAY:
			break;

		case STATE.MAIN:
			break;

		case STATE.TERM:
			if (mState.IsChanged()) {
				// Fires the final callback with whether a grade was chosen.
				if (mCloseCallback != null) mCloseCallback(mGradeSelected);
			}
			break;
		}

		mState.Update();
	}

	void OnDestroy() {
		// The centre anchor is destroyed only if a scene object named "Anchor" exists; otherwise
		// it is left in place.
		GameObject go = GameObject.Find("Anchor");
		if (go == null) {
			return;
		}
		if (mAnchorC != null) SDGraphics.SafeDestroy(mAnchorC.gameObject);
	}

	/// <summary>
	/// With badgeNum 0, the TE_BADGE_A animation and the grade's default icon are shown. Otherwise
	/// the animation is TE_BADGE_B offset by data.animeIndex, and a positive animeIndex passes loop
	/// count 0 instead of 1.
	/// </summary>
	BadgeAnimation CreateBadge(Def.TRIAL_MOUNTAIN_GRADE grade, GameObject parent, int badgeNum) {
		JALTAROImage png = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		SsAnimation anime;
		int loopCount = 1;
		Dictionary<string, string> imageName = new Dictionary<string, string> {{ "badge", "0" }, {"num001", "0"}, {"num010", "0"}};
		if (badgeNum != 0) {
			TrialEventBadgeData data = mGame.GetTrialEventBadgeData(grade);
			anime = SDGraphics.LoadAnimation((Res.ANIMATION_INDEX)Res.ANIMATION_INDEX.TE_BADGE_B + data.animeIndex);
			if (data.animeIndex > 0) loopCount = 0;
			switch (grade) {
			case Def.TRIAL_MOUNTAIN_GRADE.NORMAL:
				imageName["badge"] = data.normalImageName;
				break;
			case Def.TRIAL_MOUNTAIN_GRADE.HARD:
				imageName["badge"] = data.hardImageName;
				break;
			default:
				imageName["badge"] = data.normalImageName;
				break;
			}
			// Counts are clamped to two digits. For example, 37 gives num010 from 3 and num001
			// from 7, while 5 leaves num010 at its initial entry and sets num001 from 5.
			if (badgeNum > 99) badgeNum = 99;
			if (badgeNum >= 10) {
				imageName["num010"] = TrialEventBadgeData.GetBadgeNumName(badgeNum / 10);
			}
			imageName["num001"] = TrialEventBadgeData.GetBadgeNumName(badgeNum % 10);
		} else {
			anime = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.TE_BADGE_A);
			imageName["badge"] = TrialEventBadgeData.GetDefaultIconName(grade);
		}
		GameObject go = Util.CreateGameObject ("Bagde", parent);
		BadgeAnimation ss = go.AddComponent<BadgeAnimation>();
		// The badge sits at (70, -120) inside its grade group, one depth above the button.
		ss.transform.localPosition = new Vector3(70.0f, -120.0f, 0.0f);
		ss._sprite.depth = mBaseDepth+1;
		ss.ChangeAnime(anime, png, imageName, loopCount, null);
		return ss;
	}

	void CreateGradeButton() {
		UIFont font = SDGraphics.LoadFont();

		int normalBadgeNum = mGame.mPlayer.GetTrialEventAchievementNum(Def.TRIAL_MOUNTAIN_GRADE.NORMAL);
		int hardBadgeNum = mGame.mPlayer.GetTrialEventAchievementNum(Def.TRIAL_MOUNTAIN_GRADE.HARD);
		// A badge earned just now is left out, so the badge first shows the older count. For
		// example, 3 is shown as 2 until GetBadgeEvent redraws it with the full 3.
		if (mbGetNormalBadge == true) normalBadgeNum -= 1;
		if (mbGetHardBadge == true) hardBadgeNum -= 1;

		// 普通
		mNormalMode = Util.CreateGameObject("NormalMode", mAnchorC.gameObject);
		mNormalMode.transform.localPosition = new Vector3(-GRADE_BUTTON_POSX, GRADE_BUTTON_POSY, 0);
		UIImageButton nimageButton = Util.CreateJellyImageButton("NormalButton", mNormalMode.gameObject, eventAtlas);
		Util.SetImageButtonInfo(nimageButton, "22",
		                        "22", "22", mBaseDepth, new Vector3(0f, 0f, 0f), Vector3.one);
		Util.AddImageButtonMessage(nimageButton, gameObject, "OnNormalButtonPushed", UIButtonMessage.Trigger.OnClick);
		mNormalButton = nimageButton;
		UISprite nclear = Util.CreateSprite("Clear", mNormalMode.gameObject, eventAtlas);
		Util.SetSpriteInfo(nclear, "57",
		                                 mBaseDepth+1, new Vector3(0, 0, 0), Vector3.one, false, UIWidget.Pivot.Center);
		mNormalClearEffect = nclear;
		// The clear sprite stays hidden when the grade is uncleared or cleared just now, so
		// CompGradeEvent can reveal it later. A grade cleared earlier is shown at once with its
		// button greyed: 0.4 for normal, 0.7 for hard.
		if (mNormalCleared == false || mbGetNormalBadge == true) {
			NGUITools.SetActive(nclear.gameObject, false);
		} else {
			mNormalButton.target.color = new Color(0.4f, 0.4f, 0.4f);
		}
		// Rewards are shown only when grade infos exist: index 0 for normal, and hard needs a
		// second entry.
		if (mDialogInfo.MountainInfo.gradeInfos != null && mDialogInfo.MountainInfo.gradeInfos.Count > 0)
		{
			TrialEventReward nreward = Util.CreateGameObject("NormalReward", mNormalMode.gameObject).AddComponent<TrialEventReward>();
			nreward.transform.localPosition = new Vector3 (0, -230.0f, 0.0f);
			nreward.Init (mDialogInfo, mDialogInfo.MountainInfo.gradeInfos[0], eventAtlas, mBaseDepth+3, false, Color.white);
		}

		// ハード
		mHardMode = Util.CreateGameObject("HardMode", mAnchorC.gameObject);
		mHardMode.transform.localPosition = new Vector3(GRADE_BUTTON_POSX, GRADE_BUTTON_POSY, 0);
		UIImageButton himageButton = Util.CreateJellyImageButton("HardButton", mHardMode.gameObject, eventAtlas);
		Util.SetImageButtonInfo(himageButton, "23",
		                        "23", "23", mBaseDepth, new Vector3(0f, 0f, 0f), Vector3.one);
		Util.AddImageButtonMessage(himageButton, gameObject, "OnHardButtonPushed", UIButtonMessage.Trigger.OnClick);
		mHardButton = himageButton;
		UISprite hclear = Util.CreateSprite("Clear", mHardMode.gameObject, eventAtlas);
		Util.SetSpriteInfo(hclear, "57",
		                                 mBaseDepth+1, new Vector3(0, 0, 0), Vector3.one, false, UIWidget.Pivot.Center);
		mHardClearEffect = hclear;
		if (mHardCleared == false || mbGetHardBadge == true) {
			NGUITools.SetActive(hclear.gameObject, false);
		} else {
			mHardButton.target.color = new Color(0.7f, 0.7f, 0.7f);
		}
		if (mDialogInfo.MountainInfo.gradeInfos != null && mDialogInfo.MountainInfo.gradeInfos.Count > 1)
		{
			TrialEventReward hreward = Util.CreateGameObject("HardReward", mHardMode.gameObject).AddComponent<TrialEventReward>();
			hreward.transform.localPosition = new Vector3 (0, -230.0f, 0.0f);
			hreward.Init (mDialogInfo, mDialogInfo.MountainInfo.gradeInfos[1], eventAtlas, mBaseDepth+3, false, Color.white);
		}

		// バッチ作成
		mNormalBadge = CreateBadge(Def.TRIAL_MOUNTAIN_GRADE.NORMAL, mNormalMode, normalBadgeNum);
		mHardBadge = CreateBadge(Def.TRIAL_MOUNTAIN_GRADE.HARD, mHardMode, hardBadgeNum);

		mMessaebox = Util.CreateGameObject("Messaebox", mAnchorC.gameObject);
		float y = -230;
		// The message box sits 20 pixels lower when rewards use two columns.
		if (mDialogInfo.IsRewardTwoColomn() == true) {
			y = -250;
		}
		mMessaebox.transform.localPosition = new Vector3(0, y, 0);

		UISprite frame = Util.CreateSprite("Frame", mMessaebox, eventAtlas);
		Util.SetSpriteInfo(frame, "28", mBaseDepth, new Vector3(0, 0, 0), Vector3.one, false);
		UILabel label = Util.CreateLabel("Desc", frame.gameObject, font);
		
		// Both clear flags pick one of four texts: both cleared, only normal, only hard, or
		// neither.
		bool normalCleared = mSave.GradeSaveData[0].EventClearFlag;
		bool hardCleared = mSave.GradeSaveData[1].EventClearFlag;
		string text_key = "TrialEvent_GradeSelect_Desc";
		if (normalCleared && hardCleared) {
			text_key = "TrialEvent_GradeComplete_Desc";
		} else if (normalCleared) {
			text_key = "TrialEvent_GradeClearNormal_Desc";
		} else if (hardCleared) {
			text_key = "TrialEvent_GradeClearHard_Desc";
		}

		Util.SetLabelInfo(label, Localization.Get(text_key)
		                  , mBaseDepth+1, new Vector3(0, 0, 0), 24, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(label);
		label.SetDimensions(450, 100);
		label.overflowMethod = UILabel.Overflow.ShrinkContent;

		// Both groups start 1024 pixels to the left and the message box at zero scale. The enter
		// coroutine and ShowMessageEvent bring them into view.
		mNormalMode.transform.localPosition = new Vector3(-1024.0f-GRADE_BUTTON_POSX, GRADE_BUTTON_POSY, 0);
		mHardMode.transform.localPosition = new Vector3(-1024.0f+GRADE_BUTTON_POSX, GRADE_BUTTON_POSY, 0);
		mMessaebox.transform.localScale = Vector3.zero;
		mbShowMessage = true;
	}

	/// <summary>
	/// Ignored unless the screen is in MAIN and the parent dialog is idle. A cleared grade cannot
	/// be picked: it opens a close-only confirm dialog and waits in WAIT until the dialog's
	/// callback returns to MAIN. An uncleared grade is stored on GameMain and the screen slides
	/// out.
	/// </summary>
	public void OnGradeButtonPushed(Def.TRIAL_MOUNTAIN_GRADE grade) {
		if (mEventDialog.IsBusy() == true) return;
		if (mState.GetStatus() != STATE.MAIN) return;

		if (mSave.IsEventClear((int)grade) == true) {
			ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", this.gameObject).AddComponent<ConfirmDialog>();
			string desc = string.Format(Localization.Get("TrialEvent_GradeConfirm_Desc"));
			dialog.Init(Localization.Get("TrialEvent_Comp_Title"), desc,  ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY,true);
			dialog.SetClosedCallback(OnGradeSelectConfrimDialogClosed);
			dialog.SetBaseDepth(mBaseDepth + 15);
			mState.Reset(STATE.WAIT, true);
		} else {
			SingletonMonoBehaviour<GameMain>.Instance.mTEEventGrade = grade;
			mGradeSelected = true;
			mState.Change(STATE.MAP_LEAVE);
		}
	}

	public void OnNormalButtonPushed(GameObject go) {
		OnGradeButtonPushed(Def.TRIAL_MOUNTAIN_GRADE.NORMAL);
	}

	public void OnHardButtonPushed(GameObject go) {
		OnGradeButtonPushed(Def.TRIAL_MOUNTAIN_GRADE.HARD);
	}

	/// <summary>
	/// Cancel works only in MAIN. It goes straight to TERM, with no slide-out and no close-start
	/// callback, and mGradeSelected stays false.
	/// </summary>
	public void OnCancelButtonPushed() {
		if (mEventDialog.IsBusy() == true) return;

		if (mState.GetStatus() == STATE.MAIN) {
			mState.Reset(STATE.TERM, true);
		}
	}

	/// <summary>
	/// Returns true only in MAIN with the dialog idle; the parent dialog decides what to do with
	/// that answer.
	/// </summary>
	public bool OnHowToButtonPushed() {
		if (mEventDialog.IsBusy() == true) return false;
		if (mState.GetStatus() == STATE.MAIN) {
			return true;
		}
		return false;
	}

	void OnGradeSelectConfrimDialogClosed(ConfirmDialog.SELECT_ITEM item) {
		mState.Change(STATE.MAIN);
	}

	/// <summary>
	/// The angle rises at 180 degrees per second, so the entry takes half a second. The offset is
	/// (1 - sin a) * -1024 and is subtracted from x. For example, at 30 degrees the offset is -512,
	/// putting normal at 362. The groups therefore come in from the right and stop at ±150 when the
	/// angle reaches 90.
	/// </summary>
	IEnumerator MapEnterEvent() {
		mEnterAngle = 0.0f;

		float speed = 180.0f;
		while(mEnterAngle < 90.0f) {
			mEnterAngle += Time.deltaTime * speed;
			if (mEnterAngle >= 90.0f) {
				mEnterAngle = 90.0f;
			}
			float posx = (1.0f-Mathf.Sin(mEnterAngle * Mathf.Deg2Rad)) * -1024.0f;
			mNormalMode.transform.localPosition = new Vector3(-posx-GRADE_BUTTON_POSX, GRADE_BUTTON_POSY, 0);
			mHardMode.transform.localPosition = new Vector3(-posx+GRADE_BUTTON_POSX, GRADE_BUTTON_POSY, 0);
			yield return null;
		}

		mState.Change(STATE.EVENT_ROOT);
	}

	/// <summary>
	/// Mirrors the entry: the offset is added this time, so the groups and the message box move
	/// left. At angle 0 normal ends at -1174. The coroutine then forces TERM.
	/// </summary>
	IEnumerator MapLeaveEvent() {
		mEnterAngle = 90.0f;
		
		float speed = 180.0f;
		while(mEnterAngle > 0.0f) {
			mEnterAngle -= Time.deltaTime * speed;
			if (mEnterAngle <= 0.0f) {
				mEnterAngle = 0.0f;
			}
			float posx = (1.0f-Mathf.Sin(mEnterAngle * Mathf.Deg2Rad)) * -1024.0f;
			mNormalMode.transform.localPosition = new Vector3(posx-GRADE_BUTTON_POSX, GRADE_BUTTON_POSY, 0);
			mHardMode.transform.localPosition = new Vector3(posx+GRADE_BUTTON_POSX, GRADE_BUTTON_POSY, 0);
			mMessaebox.transform.localPosition = new Vector3(posx, mMessaebox.transform.localPosition.y, 0);
			yield return null;
		}

		mState.Reset(STATE.TERM, true);
	}
	
	/// <summary>
	/// Picks the first pending event in fixed order: the two skippable intro tutorials, the
	/// non-skippable grade tutorial, the normal badge, the hard badge, then the message box pop.
	/// The first intro disables the how-to and cancel buttons until OnMessageDialogClosed turns
	/// them back on. It returns false only when nothing is left.
	/// </summary>
	bool CheckEventPlay() {
		if (mSave.IsEventCompleted(TrialEventSaveData.EVENT_INDEX.TUTORIAL_INTRODUCTION1) == false) {
			mCurrentEventIndex = TrialEventSaveData.EVENT_INDEX.TUTORIAL_INTRODUCTION1;
			mEventDialog.SetHowToButtonEnable(false);
			mEventDialog.SetCanselButtonEnable(false);
			CreateMessageDialog("TrialEvent_Tutorial_Introduction1_Desc",true,true);
			return true;
		} else if (mSave.IsEventCompleted(TrialEventSaveData.EVENT_INDEX.TUTORIAL_INTRODUCTION2) == false) {
			mCurrentEventIndex = TrialEventSaveData.EVENT_INDEX.TUTORIAL_INTRODUCTION2;
			CreateMessageDialog("TrialEvent_Tutorial_Introduction2_Desc",true,true);
			return true;
		} else if (mSave.IsEventCompleted(TrialEventSaveData.EVENT_INDEX.TUTORIAL_GRADE) == false) {
			mCurrentEventIndex = TrialEventSaveData.EVENT_INDEX.TUTORIAL_GRADE;
			CreateMessageDialog("TrialEvent_Tutorial_Grade_Desc",false,false);
			return true;
		} else {
			if (mbGetNormalBadge) {
				mbGetNormalBadge = false;
				mCurrentEventIndex = TrialEventSaveData.EVENT_INDEX.GET_NORMAL_BADGE;
				StartCoroutine(GetBadgeEvent(Def.TRIAL_MOUNTAIN_GRADE.NORMAL));
				return true;
			} else if (mbGetHardBadge) {
				mbGetHardBadge = false;
				mCurrentEventIndex = TrialEventSaveData.EVENT_INDEX.GET_HARD_BADGE;
				StartCoroutine(GetBadgeEvent(Def.TRIAL_MOUNTAIN_GRADE.HARD));
				return true;
			} else if (mbShowMessage) {
				mbShowMessage = false;
				StartCoroutine(ShowMessageEvent());
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The message dialog is a child placed at y -70 for two-column rewards and at y -20 otherwise.
	/// Its close always returns through OnMessageDialogClosed.
	/// </summary>
	void CreateMessageDialog(string desc_key, bool isSkip, bool isNext) {
		TrialEventMessageDialog dialog = Util.CreateGameObject("TrialEventMessageDialog", this.gameObject).AddComponent<TrialEventMessageDialog>();
		dialog.SetClosedCallback(new TrialEventMessageDialog.OnDialogClosed(OnMessageDialogClosed));
		dialog.SetBaseDepth(mBaseDepth + 5);
		dialog.mEventAtlas = eventAtlas;
		if (mDialogInfo.IsRewardTwoColomn() == true) {
			dialog.transform.localPosition = new Vector3(0, -70, 0);
		} else {
			dialog.transform.localPosition = new Vector3(0, -20, 0);
		}

		dialog.Init(desc_key, null, false, 0.01f, true, isSkip, isNext);
	}

	public void OnMessageDialogClosed(bool skiped) {
		// The current event is saved as complete before anything else, so CheckEventPlay will not
		// pick it again.
		mSave.EventComplete(mCurrentEventIndex);
		if (skiped == true) {
			mEventDialog.SetHowToButtonEnable(true);
			mEventDialog.SetCanselButtonEnable(true);
			// Skipping an earlier tutorial also marks the later ones complete. Skipping the first
			// intro therefore jumps straight to badge or message events.
			if (mCurrentEventIndex == TrialEventSaveData.EVENT_INDEX.TUTORIAL_INTRODUCTION1) {
				mSave.EventComplete(TrialEventSaveData.EVENT_INDEX.TUTORIAL_INTRODUCTION2);
				mSave.EventComplete(TrialEventSaveData.EVENT_INDEX.TUTORIAL_GRADE);
			} else if (mCurrentEventIndex == TrialEventSaveData.EVENT_INDEX.TUTORIAL_INTRODUCTION2) {
				mSave.EventComplete(TrialEventSaveData.EVENT_INDEX.TUTORIAL_GRADE);
			}
		}
		if (mCurrentEventIndex == TrialEventSaveData.EVENT_INDEX.TUTORIAL_GRADE) {
			mEventDialog.SetHowToButtonEnable(true);
			mEventDialog.SetCanselButtonEnable(true);
		}
		if (mCurrentEventIndex == TrialEventSaveData.EVENT_INDEX.GET_NORMAL_BADGE) {
			mEventDialog.SetHowToButtonEnable(true);
			mEventDialog.SetCanselButtonEnable(true);
			// After a badge message, the completion effect is removed and the grade's clear reveal
			// plays.
			StartCoroutine(StopPaperEffect());
			StartCoroutine(CompGradeEvent(mNormalButton, mNormalClearEffect));
		} else if (mCurrentEventIndex == TrialEventSaveData.EVENT_INDEX.GET_HARD_BADGE) {
			mEventDialog.SetHowToButtonEnable(true);
			mEventDialog.SetCanselButtonEnable(true);
			StartCoroutine(StopPaperEffect());
			StartCoroutine(CompGradeEvent(mHardButton, mHardClearEffect));
		}
		// Going back to EVENT_ROOT lets CheckEventPlay choose the next event.
		mState.Change(TrialEventGrade.STATE.EVENT_ROOT);
	}

	/// <summary>
	/// Unlike CreateBadge, this uses the full achievement count with no subtraction, split into the
	/// same two digits.
	/// </summary>
	void ChangeBadgeAnimation(Def.TRIAL_MOUNTAIN_GRADE grade, Res.ANIMATION_INDEX animationIndex, int playCount, UISsSprite.AnimationCallback callBackFunc = null)
	{
		JALTAROImage png = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		SsAnimation anime = SDGraphics.LoadAnimation(animationIndex);
		Dictionary<string, string> imageName = new Dictionary<string, string> {{ "badge", "0" }, {"num001", "0"}, {"num010", "0"}};
		TrialEventBadgeData data = mGame.GetTrialEventBadgeData(grade);
		int badgeNum = mGame.mPlayer.GetTrialEventAchievementNum(grade);
		if (badgeNum > 99) badgeNum = 99;
		if (badgeNum >= 10) {
			imageName["num010"] = TrialEventBadgeData.GetBadgeNumName(badgeNum / 10);
		}
		imageName["num001"] = TrialEventBadgeData.GetBadgeNumName(badgeNum % 10);
		if (grade == Def.TRIAL_MOUNTAIN_GRADE.NORMAL) {
			imageName["badge"] = data.normalImageName;
			mNormalBadge.ChangeAnime(anime, png, imageName, playCount, callBackFunc);
		} else {
			imageName["badge"] = data.hardImageName;
			mHardBadge.ChangeAnime(anime, png, imageName, playCount, callBackFunc);
		}
	}

	/// <summary>
	/// Places the completion animation at y 568 with depth +10. The get-badge animation uses the B
	/// variant for counts of 10 or more and plays once. BadgeAnimationCallback continues the flow
	/// when it ends, and the coroutine itself ends after one frame.
	/// </summary>
	IEnumerator GetBadgeEvent(Def.TRIAL_MOUNTAIN_GRADE grade) {
		UISsSprite compAnime = Util.CreateGameObject("CompleteAnim", this.gameObject).AddComponent<UISsSprite>();
		compAnime.Animation =
			mEventDialog.LoadAnimation (TrialEventDialog.TRIAL_ANIME_INDEX.EFFECT_COMPLETE);
		compAnime.transform.localPosition = new Vector3 (0, 568+0, 0);
		compAnime.depth = mBaseDepth + 10;
		compAnime.Play ();
		mCompAnime = compAnime;

		Res.ANIMATION_INDEX animeIndex = Res.ANIMATION_INDEX.TE_GET_BADGE;
		int badgeNum = mGame.mPlayer.GetTrialEventAchievementNum(grade);
		if (badgeNum >= 10) animeIndex = Res.ANIMATION_INDEX.TE_GET_BADGE_B;
		ChangeBadgeAnimation(grade , animeIndex, 1, BadgeAnimationCallback);

		mGame.Sound.PlaySe (Res.SOUND_INDEX.SE_MAP_CLEAR, -1, 1.0f);
		yield return null;
	}

	public void BadgeAnimationCallback(UISsSprite sprite)
	{
		// The grade is worked out from the current event rather than passed in.
		Def.TRIAL_MOUNTAIN_GRADE grade = Def.TRIAL_MOUNTAIN_GRADE.NORMAL;
		if (mCurrentEventIndex == TrialEventSaveData.EVENT_INDEX.GET_HARD_BADGE) {
			grade = Def.TRIAL_MOUNTAIN_GRADE.HARD;
		}
		
		TrialEventBadgeData gradeData = mGame.GetTrialEventBadgeData(grade);
		int loopCount = 1;
		// Applies the same loop-count rule as CreateBadge to the resting badge animation.
		if (gradeData.animeIndex > 0) loopCount = 0;
		
		ChangeBadgeAnimation(grade, Res.ANIMATION_INDEX.TE_BADGE_B + gradeData.animeIndex, loopCount,null);
		// The buttons stay disabled while the non-skippable award message is shown, and
		// OnMessageDialogClosed turns them back on.
		mEventDialog.SetHowToButtonEnable(false);
		mEventDialog.SetCanselButtonEnable(false);
		CreateMessageDialog("TrialEvent_GetBadge_Desc",false,false);
	}

	/// <summary>
	/// First phase: the angle runs 0 to 540 at 1800 degrees per second (0.3 s) while the grey level
	/// falls as 1 - angle/540*0.6. For example, 270 gives 0.7, and the end gives 0.4. Second phase:
	/// the clear sprite appears and wobbles with scale 1 + sin(a) * ratio, where ratio falls from
	/// 0.2 to 0. For example, 90 gives 1.167, 270 gives 0.9, and 540 gives 1.
	/// </summary>
	IEnumerator CompGradeEvent(UIImageButton button, UISprite clear) {
		float mAngle = 0.0f;
		while(mAngle < 540.0f) {
			mAngle += Time.deltaTime * 1800.0f;
			if (mAngle >= 540.0f) {
				mAngle = 540.0f;
			}
			float col = 1.0f - (mAngle / 540.0f) * 0.6f;
			Color color = new Color(col, col, col);
			button.target.color = color;
			yield return null;
		}
		NGUITools.SetActive(clear.gameObject, true);

		mAngle = 0.0f;
		while(mAngle < 540.0f) {
			mAngle += Time.deltaTime * 1800.0f;
			if (mAngle >= 540.0f) {
				mAngle = 540.0f;
			}
			float ratio = 0.2f-0.00037037037f*mAngle;
			float xscale = Mathf.Sin(mAngle * Mathf.Deg2Rad);
			float yscale = Mathf.Sin(mAngle * Mathf.Deg2Rad);
			Vector3 scale = new Vector3(1.0f+xscale * ratio, 1.0f+yscale * ratio, 1.0f);
			clear.transform.localScale = scale;
			yield return null;
		}
		yield return null;
	}
	
	/// <summary>
	/// Uses the same decaying wobble on the message box. Its scale jumps from zero to about 1 on
	/// the first frame. The coroutine then returns to EVENT_ROOT.
	/// </summary>
	IEnumerator ShowMessageEvent() {
		float mAngle = 0.0f;
		while(mAngle < 540.0f) {
			mAngle += Time.deltaTime * 1800.0f;
			if (mAngle >= 540.0f) {
				mAngle = 540.0f;
			}
			float ratio = 0.2f-0.00037037037f*mAngle;
			float xscale = Mathf.Sin(mAngle * Mathf.Deg2Rad);
			float yscale = Mathf.Sin(mAngle * Mathf.Deg2Rad);
			mMessaebox.transform.localScale = new Vector3(1.0f+xscale * ratio, 1.0f+yscale * ratio, 1.0f);
			yield return null;
		}
		mState.Change(STATE.EVENT_ROOT);
		yield return null;
	}

	/// <summary>
	/// Sets alpha to sin of an angle rising at 180 degrees per second, so alpha climbs toward 1
	/// over about half a second before the object is destroyed. The coroutine ends at once if
	/// mCompAnime is null, and Unity's null check is also true for an object already destroyed.
	/// </summary>
	IEnumerator StopPaperEffect() {
		float Angle = 0;
		while(true) {
			if (mCompAnime == null) {
				yield break;
			}
			
			Angle += 180.0f*Time.deltaTime;
			if (Angle >= 90.0f) break;
			mCompAnime.alpha = 1.0f*Mathf.Sin(Angle * Mathf.Deg2Rad);
			yield return null;
		}
		GameObject.Destroy(mCompAnime.gameObject);
	}
}
