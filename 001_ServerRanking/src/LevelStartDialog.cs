/*
 * Shows a level dialog in one of two layouts: a short untitled panel at level start with the
 * stage's win-condition text, picture and target score, or a larger titled pause panel with retry,
 * give-up, cancel, sound toggles and an optional rules button. Init stores the mode, offset and
 * give-up flags, which InitDisp reads when the StartEx coroutine builds the widgets, so Init has
 * to run before that point. Button handlers do nothing while the dialog is busy or while a confirm
 * or rule sub-dialog is open. Give-up and retry open a ConfirmDialog whose callback records the
 * choice and calls Close. Close reports the choice to the start-close callback at once, and
 * OnCloseFinished reports it to the closed callback and then destroys the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelStartDialog : DialogBase
{
	/// <summary>
	/// LEVEL_START selects the timed information panel; either pause mode selects the pause layout,
	/// and NOMOVE_PAUSE also disables retry and uses return-to-map wording for give-up.
	/// </summary>
	public enum MODE
	{
		LEVEL_START,
		NOMOVE_PAUSE,
		MOVE_PAUSE
	}

	/// <summary>
	/// Choice reported to both callbacks; it stays NONE when the dialog closes by timer, by touch
	/// or from outside.
	/// </summary>
	public enum SELECT_ITEM
	{
		NONE,
		GIVEUP,
		RETRY,
		RETURN
	}

	/// <summary>
	/// Invoked by OnCloseFinished once the close animation ends, just before the GameObject is
	/// destroyed.
	/// </summary>
	public delegate void OnDialogClosed(LevelStartDialog.SELECT_ITEM item);

	/// <summary>
	/// Invoked by Close as soon as closing begins, before the close animation finishes.
	/// </summary>
	public delegate void OnDialogStartClose(LevelStartDialog.SELECT_ITEM item);

	/// <summary>
	/// Set by Init; without Init it keeps the enum default, LEVEL_START.
	/// </summary>
	private LevelStartDialog.MODE mMode;

	private LevelStartDialog.SELECT_ITEM mSelectItem;

	private LevelStartDialog.OnDialogClosed mCallback;

	private LevelStartDialog.OnDialogStartClose mStartCloseCallback;

	private UIImageButton mBgmButton;

	private UIImageButton mSeButton;

	private UIImageButton mRuleButton;

	/// <summary>
	/// Non-null while a give-up or retry confirmation is open, and every handler treats that as a
	/// lock; the confirm callbacks set it back to null.
	/// </summary>
	private ConfirmDialog mConfirmDialog;

	/// <summary>
	/// Non-null while the rules dialog is open; the delegate passed to LevelRuleDialog.Init clears
	/// it.
	/// </summary>
	private LevelRuleDialog mLevelRuleDialog;

	/// <summary>
	/// Filled only in the pause layout; the rules button exists only when it holds at least one
	/// entry.
	/// </summary>
	private List<RuleData> mRuleData;

	/// <summary>
	/// Seconds left before the LEVEL_START panel closes itself; Start sets it to 3.
	/// </summary>
	private float mTimer;

	/// <summary>
	/// Vertical offset passed to InitDialogFrame for either layout.
	/// </summary>
	private float mOfsY;

	/// <summary>
	/// When set, give-up confirmation text gets an extra line, and the give-up button moves down.
	/// </summary>
	private bool mWinningRule;

	/// <summary>
	/// When set, the give-up and retry confirmations add a line, and this takes priority over
	/// mWinningRule.
	/// </summary>
	private bool mHasTreasureBonus;

	/// <summary>
	/// Becomes true when the open animation finishes; CanCloseFromOutSide requires it.
	/// </summary>
	public bool opend;

	/// <summary>
	/// Makes Close run only once, even when the timer and a touch both fire in the same frame.
	/// </summary>
	public bool calledClose;

	/// <summary>
	/// Used only to place the give-up button: y -360 normally, -370 when mWinningRule is set.
	/// </summary>
	private bool mValidReplay
	{
		get
		{
			return !this.mWinningRule;
		}
	}

	/// <summary>
	/// Turns off the base class's automatic animation before Start; StartEx calls Restart only
	/// after the widgets are built.
	/// </summary>
	private void Awake()
	{
		this.IsAutoPlayAnim = false;
	}

	public override void Start()
	{
		this.mTimer = 3f;
		base.Start();
		// Widgets are built over several frames because the rule atlas loads asynchronously.
		base.StartCoroutine(this.StartEx());
	}

	private IEnumerator StartEx()
	{
		JALTAROImage atlasHUDRule = null;

		// The load callback stores the atlas in the captured local, and the loop below polls that
		// local.
		SDGraphics.LoadImageFromAssetBundle(Res.IMAGE.HUDRULE, "HudRuleAtlas", delegate(JALTAROImage img)
		{
			atlasHUDRule = img;
		}, false);
		// Waits for the base dialog to finish initialising, calling WaitJellyAnim every frame.
		while (!base.IsInitEnd)
		{
			base.WaitJellyAnim();
			yield return null;
		}
		// InitDisp runs only after the atlas callback has fired.
		while (atlasHUDRule == null)
		{
			yield return null;
		}
		this.InitDisp(atlasHUDRule);
		// Called after InitDisp so the restarted animation covers the new widgets.
		this.Restart();
		yield break;
	}

	public override void Update()
	{
		base.Update();
		// The countdown runs only in LEVEL_START mode and only while not busy, so time spent
		// opening does not count.
		if (!this.GetBusy() && this.mMode == LevelStartDialog.MODE.LEVEL_START)
		{
			this.mTimer -= Time.deltaTime;
			if (this.mTimer <= 0f)
			{
				this.Close();
			}
			// A touch is accepted only after half a second of countdown. For example, the timer
			// starts at 3, touches are ignored until it drops below 2.5, and the panel closes on
			// its own at 0.
			if (this.mGame.mTouchDownTrg && this.mTimer < 2.5f)
			{
				this.Close();
			}
		}
	}

	/// <summary>
	/// Picks a description string and rule-atlas sprite name from the stage's win and lose
	/// conditions, then builds one of two layouts depending on mMode.
	/// </summary>
	public void InitDisp(JALTAROImage atlasHUDRULE)
	{
		JALTAROImage image = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage image2 = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage image3 = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		UIFont atlasFont = SDGraphics.LoadFont();
		string text = string.Empty;
		string text2 = string.Empty;
		string text3 = string.Empty;
		// text2 is the description and text3 is a sprite name in the rule atlas. A win condition
		// not listed leaves both empty, so no picture is drawn; EXTRA_STAR gets a description but
		// no picture.
		if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.SCORE)
		{
			text2 = Localization.Get("LevelInfo_N_Desc0");
			text3 = "1";
		}
		else if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.COLLECT)
		{
			text2 = Localization.Get("LevelInfo_N_Desc1");
			text3 = "5";
		}
		else if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.EATEN)
		{
			text2 = Localization.Get("LevelInfo_N_Desc2");
			text3 = "3";
		}
		else if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.CLEAN)
		{
			text2 = Localization.Get("LevelInfo_N_Desc3");
			text3 = "2";
		}
		else if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.SPECIAL_EATEN)
		{
			text2 = Localization.Get("LevelInfo_N_Desc4");
			text3 = "6";
		}
		else if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.PAIR)
		{
			text2 = Localization.Get("LevelInfo_N_Desc6");
			text3 = "7";
		}
		else if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.GROWNUP)
		{
			text2 = Localization.Get("LevelInfo_N_Desc7");
			text3 = "10";
		}
		else if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.FINDBUS)
		{
			text2 = Localization.Get("LevelInfo_N_Desc8");
			text3 = "11";
		}
		else if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.MAKE_LEMONADE)
		{
			text2 = Localization.Get("LevelInfo_N_Desc9");
			text3 = "12";
		}
		else if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.HUNGRY_WOODSTOCK)
		{
			text2 = Localization.Get("LevelInfo_N_Desc10");
			text3 = "13";
		}
		else if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.COTTONCANDY)
		{
			text2 = Localization.Get("LevelInfo_N_Desc11");
			text3 = "14";
		}
		else if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.EXTRA_STAR)
		{
			text2 = Localization.Get("LevelInfo_N_Desc12");
			text3 = string.Empty;
		}
		else if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.MAKECANDY)
		{
			text2 = Localization.Get("LevelInfo_N_Desc13");
			text3 = "15";
		}
		else if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.COLLECT_COOKIE)
		{
			text2 = Localization.Get("LevelInfo_N_Desc14");
			text3 = "16";
		}
		else if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.COLLECT_BUTTERFLY)
		{
			text2 = Localization.Get("LevelInfo_N_Desc15");
			text3 = "17";
		}
		// A time-limited stage puts the time text before the description and replaces the picture
		// with sprite "4", whatever the win condition.
		if (Def.ToLose(this.mGame.mCurrentStage.StageType) == Def.STAGE_LOSE_CONDITION.TIME)
		{
			text2 = Localization.Get("LevelInfo_N_Desc_Time") + text2;
			text3 = "4";
		}
		// Target line formatted from the stage's BronzeScore; it is blank on extra stages.
		string mError = string.Format(Localization.Get("LevelInfo_TargetScore"), this.mGame.mCurrentStage.BronzeScore);
		if (Event3SaveData.IsExtraStage())
		{
			mError = string.Empty;
		}
		if (this.mMode == LevelStartDialog.MODE.LEVEL_START)
		{
			base.InitDialogFrame(DialogBase.DIALOG_SIZE.SMALL, DialogBase.DIALOG_STYLE.NONTITLED, string.Empty, this.mOfsY, "61");
			float num = 0f;
			// Positions are measured from the frame height. For example, a height of 400 gives
			// num2 = -350: the sheet's bottom is at -365, and the brown sheet's top is at -350 +
			// sheet height + 15.
			float num2 = (float)(-(float)this.mDialogFrame.height + 50);
			UISprite uISprite = Util.CreateSprite("RuleSheet", base.gameObject, atlasHUDRULE);
			Util.SetSpriteInfo(uISprite, "8", this.mBaseDepth + 2, new Vector3(num, num2 - 15f, 0f), Vector3.one, false, UIWidget.Pivot.Bottom);
			float height = (float)uISprite.height;
			uISprite = Util.CreateSprite("RuleSheet_Brown", base.gameObject, atlasHUDRULE);
			Util.SetSpriteInfo(uISprite, "9", this.mBaseDepth + 3, new Vector3(num, num2 + height + 15f, 0f), Vector3.one, false, UIWidget.Pivot.Top);
			UILabel uILabel = Util.CreateLabel("Desc", base.gameObject, atlasFont);
			// The description sits 40 units above the target line (num2+65 against num2+25);
			// EXTRA_STAR lowers it 20 units, to num2+45.
			Vector3 pos = new Vector3(num, num2 + 45f + 20f, 0f);
			if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.EXTRA_STAR)
			{
				pos.y -= 20f;
			}
			Util.SetLabelInfo(uILabel, text2, this.mBaseDepth + 4, pos, 28, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(uILabel);
			// EXTRA_STAR text grows to fit its content; other descriptions shrink to fit a box of
			// frame width minus 50 by 60.
			if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.EXTRA_STAR)
			{
				uILabel.overflowMethod = UILabel.Overflow.ResizeFreely;
			}
			else
			{
				uILabel.SetDimensions(this.mDialogFrame.width - 50, 60);
				uILabel.overflowMethod = UILabel.Overflow.ShrinkContent;
			}
			uILabel = Util.CreateLabel("Desc2", base.gameObject, atlasFont);
			Util.SetLabelInfo(uILabel, mError, this.mBaseDepth + 4, new Vector3(num, num2 + 45f - 20f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(uILabel);
			uILabel.SetDimensions(this.mDialogFrame.width - 50, 60);
			uILabel.overflowMethod = UILabel.Overflow.ShrinkContent;
			// A picture is drawn only when a sprite name was chosen above.
			if (!string.IsNullOrEmpty(text3))
			{
				uISprite = Util.CreateSprite("RulePic", base.gameObject, atlasHUDRULE);
				Util.SetSpriteInfo(uISprite, text3, this.mBaseDepth + 4, new Vector3(num, num2 + height - 25f, 0f), Vector3.one, false, UIWidget.Pivot.Bottom);
			}
			// Nearly invisible 3000x3000 sprite at the lowest depth; its collider catches touches
			// around the dialog so they do not reach widgets behind it.
			JALTAROImage image4 = SDGraphics.LoadImage(Res.IMAGE.FADE);
			UISprite uISprite2 = Util.CreateSprite("Filter", base.gameObject, image4);
			Util.SetSpriteInfo(uISprite2, "2", this.mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
			uISprite2.type = UIBasicSprite.Type.Sliced;
			uISprite2.SetDimensions(3000, 3000);
			uISprite2.color = new Color(0f, 0f, 0f, 0.01f);
			NGUITools.AddWidgetCollider(uISprite2.gameObject);
		}
		else
		{
			// Pause layout: the title comes from the event name and stage number in event modes,
			// or from a localized template otherwise.
			string text4 = string.Empty;
			DialogBase.DIALOG_STYLE dIALOG_STYLE = DialogBase.DIALOG_STYLE.TITLED;
			if (this.mGame.mEventMode)
			{
				// In English a space separates the event name from the stage number.
				if (GameMain.EN)
				{
					text4 = this.mGame.mEventName + " " + this.mGame.mCurrentStage.DisplayStageNumber;
				}
				else
				{
					text4 = this.mGame.mEventName + this.mGame.mCurrentStage.DisplayStageNumber;
				}
				dIALOG_STYLE = DialogBase.DIALOG_STYLE.MULTILINE_TITLE;
			}
			else if (this.mGame.mTrialEventMode)
			{
				// Special-stage trial events show only the event name, with no stage number.
				if (this.mGame.mTrialEventInfo.eventBaseInfo.TrialType == TrialEventType.SPECIALSTAGE)
				{
					text4 = this.mGame.mEventName;
				}
				else
				{
					text4 = this.mGame.mEventName + this.mGame.mCurrentStage.DisplayStageNumber;
				}
				dIALOG_STYLE = DialogBase.DIALOG_STYLE.MULTILINE_TITLE;
			}
			else
			{
				text4 = Util.MakeLText("LevelStart_Title", new object[]
				{
					this.mGame.mCurrentStage.DisplayStageNumber
				});
			}

			base.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, dIALOG_STYLE, text4, this.mOfsY, "61");
			// The cancel button goes to OnReturnPushed and reports RETURN.
			base.CreateCancelButton("OnReturnPushed");
			// Trial-mountain and planet-tour modes show a progress map at y -260 in place of the
			// retry button.
			if (this.mGame.mTrialMountainMode)
			{
				TrialEventProgressMap trialEventProgressMap = Util.CreateGameObject("ProgressMap", base.gameObject).AddComponent<TrialEventProgressMap>();
				trialEventProgressMap.SetBaseDepth(this.mBaseDepth + 2);
				trialEventProgressMap.transform.localPosition = new Vector3(0f, -260f, 0f);
			}
			else if (this.mGame.mPlanetTourEventMode)
			{
				PlanetTourProgressMap planetTourProgressMap = Util.CreateGameObject("ProgressMap", base.gameObject).AddComponent<PlanetTourProgressMap>();
				planetTourProgressMap.Init(this.mGame.mPlayer.TrialEvent4SaveData.PlayableLevel);
				planetTourProgressMap.SetBaseDepth(this.mBaseDepth + 2);
				planetTourProgressMap.transform.localPosition = new Vector3(0f, -260f, 0f);
			}
			else
			{
				UIImageButton uIImageButton = Util.CreateJellyImageButton("ButtonRetry", base.gameObject, image2);
				Util.SetImageButtonInfo(uIImageButton, "54", "54", "54", this.mBaseDepth + 4, new Vector3(0f, -245f, 0f), Vector3.one);
				Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnRetryPushed", UIButtonMessage.Trigger.OnClick);
				// Retry is disabled for NOMOVE_PAUSE and extra stages; OnRetryPushed checks
				// IsEnable and ignores presses on a disabled button.
				if (this.mMode == LevelStartDialog.MODE.NOMOVE_PAUSE || Event3SaveData.IsExtraStage())
				{
					uIImageButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(false);
				}
				// Sprite "409" is added to the right of the button only when LastInfiniteLife is
				// false.
				if (!this.mGame.mPlayer.LastInfiniteLife)
				{
					UISprite uISprite3 = Util.CreateSprite("BreakSprite1", uIImageButton.gameObject, image);
					Util.SetSpriteInfo(uISprite3, "409", this.mBaseDepth + 5, new Vector3(127f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
				}
			}
			UIImageButton uIImageButton2 = Util.CreateJellyImageButton("ButtonGiveup", base.gameObject, image2);
			Util.SetImageButtonInfo(uIImageButton2, "93", "93", "93", this.mBaseDepth + 4, new Vector3(0f, (!this.mValidReplay) ? -370f : -360f, 0f), Vector3.one);
			Util.AddImageButtonMessage(uIImageButton2, base.gameObject, "OnGiveupPushed", UIButtonMessage.Trigger.OnClick);
			// Same extra sprite on the give-up button, but also left off on extra stages.
			if (!this.mGame.mPlayer.LastInfiniteLife && !Event3SaveData.IsExtraStage())
			{
				UISprite uISprite4 = Util.CreateSprite("BreakSprite2", uIImageButton2.gameObject, image);
				Util.SetSpriteInfo(uISprite4, "409", this.mBaseDepth + 5, new Vector3(127f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			}
			float num3 = 0f;
			// With rules present, num3 = -80 shifts the sound buttons left: BGM moves to -160, SE
			// to 0, and the rule button sits at 160. Without rules, BGM is at -80 and SE at 80.
			this.mRuleData = this.mGame.GetPuzzleRuleData();
			if (this.mRuleData.Count >= 1)
			{
				UIImageButton uIImageButton3 = Util.CreateJellyImageButton("ButtonRule", base.gameObject, image3);
				Util.SetImageButtonInfo(uIImageButton3, "177", "177", "177", this.mBaseDepth + 4, new Vector3(160f, -485f, 0f), Vector3.one);
				Util.AddImageButtonMessage(uIImageButton3, base.gameObject, "OnRulePushed", UIButtonMessage.Trigger.OnClick);
				num3 = -80f;
			}
			this.mBgmButton = Util.CreateJellyImageButton("ButtonBgm", base.gameObject, image);
			Util.SetImageButtonInfo(this.mBgmButton, "43", "43", "43", this.mBaseDepth + 4, new Vector3(-80f + num3, -485f, 0f), Vector3.one);
			Util.AddImageButtonMessage(this.mBgmButton, base.gameObject, "OnBgmPushed", UIButtonMessage.Trigger.OnClick);
			this.mSeButton = Util.CreateJellyImageButton("ButtonSe", base.gameObject, image);
			Util.SetImageButtonInfo(this.mSeButton, "45", "45", "45", this.mBaseDepth + 4, new Vector3(80f + num3, -485f, 0f), Vector3.one);
			Util.AddImageButtonMessage(this.mSeButton, base.gameObject, "OnSePushed", UIButtonMessage.Trigger.OnClick);
			// Makes both icons match the current option state before the first frame.
			this.UpdateBgmButtonImage();
			this.UpdateSeButtonImage();
			float num4 = 0f;
			float num5 = -200f;
			UISprite uISprite5 = Util.CreateSprite("RuleSheet", base.gameObject, atlasHUDRULE);
			Util.SetSpriteInfo(uISprite5, "8", this.mBaseDepth + 2, new Vector3(num4, num5, 0f), Vector3.one, false, UIWidget.Pivot.Bottom);
			float height2 = (float)uISprite5.height;
			UILabel uILabel2 = Util.CreateLabel("Desc", base.gameObject, atlasFont);
			// Layout is anchored on the sheet's bottom at y -200. For example, a sheet height of
			// 200 puts the description at -80 and the target line at -120.
			Vector3 pos2 = new Vector3(num4, num5 + height2 / 2f + 20f, 0f);
			if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.EXTRA_STAR)
			{
				pos2.y -= 20f;
			}
			Util.SetLabelInfo(uILabel2, text2, this.mBaseDepth + 4, pos2, 28, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(uILabel2);
			if (Def.ToWin(this.mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.EXTRA_STAR)
			{
				uILabel2.overflowMethod = UILabel.Overflow.ResizeFreely;
			}
			else
			{
				uILabel2.SetDimensions(this.mDialogFrame.width - 50, 60);
				uILabel2.overflowMethod = UILabel.Overflow.ShrinkContent;
			}
			uILabel2 = Util.CreateLabel("Desc2", base.gameObject, atlasFont);
			Util.SetLabelInfo(uILabel2, mError, this.mBaseDepth + 4, new Vector3(num4, num5 + height2 / 2f - 20f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(uILabel2);
			uILabel2.SetDimensions(this.mDialogFrame.width - 50, 60);
			uILabel2.overflowMethod = UILabel.Overflow.ShrinkContent;
			JALTAROImage image5 = SDGraphics.LoadImage(Res.IMAGE.FADE);
			UISprite uISprite6 = Util.CreateSprite("Filter", base.gameObject, image5);
			Util.SetSpriteInfo(uISprite6, "2", this.mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
			uISprite6.type = UIBasicSprite.Type.Sliced;
			uISprite6.SetDimensions(3000, 3000);
			uISprite6.color = new Color(0f, 0f, 0f, 0.01f);
			NGUITools.AddWidgetCollider(uISprite6.gameObject);
		}
	}


	public override void OnOpenFinished()
	{
		this.opend = true;
	}

	/// <summary>
	/// The closed callback gets the final choice before the GameObject is destroyed.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (this.mCallback != null)
		{
			this.mCallback(this.mSelectItem);
		}
		UnityEngine.Object.Destroy(this.gameObject);
	}

	/// <summary>
	/// ofs, winningRule and treasureBonus default to 0, false and false.
	/// </summary>
	public void Init(LevelStartDialog.MODE mode, float ofs = 0f, bool winningRule = false, bool treasureBonus = false)
	{
		this.mMode = mode;
		this.mOfsY = ofs;
		this.mWinningRule = winningRule;
		this.mHasTreasureBonus = treasureBonus;
	}

	/// <summary>
	/// The back key behaves like cancel and is subject to the same busy and sub-dialog checks.
	/// </summary>
	public override void OnBackKeyPress()
	{
		this.OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}
		if (this.mConfirmDialog != null || this.mLevelRuleDialog != null)
		{
			return;
		}
		// Cancel reports RETURN, the same result as the title-bar cancel button.
		this.mSelectItem = LevelStartDialog.SELECT_ITEM.RETURN;
		this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
		this.Close();
	}

	public void OnGiveupPushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}
		if (this.mConfirmDialog != null || this.mLevelRuleDialog != null)
		{
			return;
		}
		// The confirmation is created under this dialog's parent, as a sibling rather than a
		// child, so Close closes it explicitly.
		this.mConfirmDialog = Util.CreateGameObject("ConfirmDialog", base.transform.parent.gameObject).AddComponent<ConfirmDialog>();
		string message;
		string text;
		bool useCloseButton = false;
		DialogBase.DIALOG_SIZE size = DialogBase.DIALOG_SIZE.MEDIUM;
		// NOMOVE_PAUSE uses return-to-map wording. Otherwise extra stages, then mansion-event
		// mode, then infinite life decide the description; only the mansion event without infinite
		// life uses a larger frame with a close button.
		if (this.mMode == LevelStartDialog.MODE.NOMOVE_PAUSE)
		{
			message = Localization.Get("Giveup_ReturnToMapTitle");
			text = Localization.Get("Giveup_ReturnToMapDesc");
		}
		else
		{
			message = Localization.Get("Giveup_GiveupConfirmTitle");
			if (Event3SaveData.IsExtraStage())
			{
				text = Localization.Get("ExtraStage_Giveup_GiveupConfirmDesc");
			}
			else if (this.mGame.mMissionMansionEventMode)
			{
				if (this.mGame.mPlayer.LastInfiniteLife)
				{
					text = Localization.Get("InfiniteLife_Giveup_GiveupConfirmDesc");
				}
				else
				{
					text = Localization.Get("SeasonEvent6_Giveup_GiveupConfirmDesc");
					useCloseButton = true;
					size = DialogBase.DIALOG_SIZE.MEDIUM_L;
				}
			}
			else
			{
				if (this.mGame.mPlayer.LastInfiniteLife)
				{
					text = Localization.Get("InfiniteLife_Giveup_GiveupConfirmDesc");
				}
				else
				{
					text = Localization.Get("Giveup_GiveupConfirmDesc");
				}
			}
		}
		// The treasure-bonus and winning-rule cases add a line and override the size and
		// close-button choice made above with MEDIUM and true.
		if (this.mHasTreasureBonus)
		{
			text = string.Format("{0}{1}", text, Localization.Get("Giveup_GiveupConfirmLostTreasureBonusDesc"));
			this.mConfirmDialog.Init(message, text, ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, DialogBase.DIALOG_SIZE.MEDIUM, true);
		}
		else if (this.mWinningRule)
		{
			if (this.mGame.mPlanetTourEventMode)
			{
				text = string.Format("{0}{1}", text, Localization.Get("Giveup_GiveupConfirmPlanetTourDesc"));
			}
			else
			{
				text = string.Format("{0}{1}", text, Localization.Get("Giveup_GiveupConfirmWinningStopDesc"));
			}
			this.mConfirmDialog.Init(message, text, ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, DialogBase.DIALOG_SIZE.MEDIUM, true);
			if (this.mGame.mPlanetTourEventMode)
			{
				// Planet-tour wording moves the message up 25 units.
				this.mConfirmDialog.SetOffsetMessageY(-25f);
			}
		}
		else
		{
			this.mConfirmDialog.Init(message, text, ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, size, useCloseButton);
		}
		this.mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnGiveupConfirmClosed));
		// Depth 75 puts the confirmation above this dialog's widgets.
		this.mConfirmDialog.SetBaseDepth(75);
	}

	public void OnRetryPushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}
		if (this.mConfirmDialog != null || this.mLevelRuleDialog != null)
		{
			return;
		}
		// go is dereferenced, so the caller must pass the pressed button.
		if (!go.GetComponent<JellyImageButton>().IsEnable())
		{
			return;
		}
		this.mConfirmDialog = Util.CreateGameObject("ConfirmDialog", base.transform.parent.gameObject).AddComponent<ConfirmDialog>();
		string text = string.Empty;
		bool useCloseButton = false;
		DialogBase.DIALOG_SIZE size = DialogBase.DIALOG_SIZE.MEDIUM;
		// Infinite life is checked before mansion-event mode here, the reverse of the give-up
		// order.
		if (this.mGame.mPlayer.LastInfiniteLife)
		{
			text = Localization.Get("InfiniteLife_Giveup_RetryConfirmDesc");
		}
		else if (this.mGame.mMissionMansionEventMode)
		{
			text = Localization.Get("SeasonEvent6_Giveup_RetryConfirmDesc");
			useCloseButton = true;
			size = DialogBase.DIALOG_SIZE.MEDIUM_L;
		}
		else
		{
			text = Localization.Get("Giveup_RetryConfirmDesc");
		}
		if (this.mHasTreasureBonus)
		{
			text = string.Format("{0}{1}", text, Localization.Get("Giveup_GiveupConfirmLostTreasureBonusDesc"));
			this.mConfirmDialog.Init(Localization.Get("Giveup_RetryConfirmTitle"), text, ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, DialogBase.DIALOG_SIZE.MEDIUM, true);
			// The extra treasure-bonus line moves the message up 15 units.
			this.mConfirmDialog.SetOffsetMessageY(-15f);
		}
		else
		{
			this.mConfirmDialog.Init(Localization.Get("Giveup_RetryConfirmTitle"), text, ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, size, useCloseButton);
		}
		this.mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnRetryConfirmClosed));
		this.mConfirmDialog.SetBaseDepth(75);
	}

	public void OnReturnPushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}
		if (this.mConfirmDialog != null || this.mLevelRuleDialog != null)
		{
			return;
		}
		this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
		this.mSelectItem = LevelStartDialog.SELECT_ITEM.RETURN;
		this.Close();
	}

	public void OnGiveupConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		// Clears the lock first, so a NO answer makes this dialog's buttons respond again.
		this.mConfirmDialog = null;
		if (item != ConfirmDialog.SELECT_ITEM.YES)
		{
			return;
		}
		// Only YES records GIVEUP and closes; any other answer leaves the dialog open.
		this.mSelectItem = LevelStartDialog.SELECT_ITEM.GIVEUP;
		this.Close();
	}

	public void OnRetryConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		this.mConfirmDialog = null;
		if (item != ConfirmDialog.SELECT_ITEM.YES)
		{
			return;
		}
		// Only YES records RETRY and closes.
		this.mSelectItem = LevelStartDialog.SELECT_ITEM.RETRY;
		this.Close();
	}

	public void OnBgmPushed()
	{
		if (this.GetBusy())
		{
			return;
		}
		if (this.mConfirmDialog != null || this.mLevelRuleDialog != null)
		{
			return;
		}
		// The option is toggled before the icon refresh, which reads the new state.
		this.mGame.Sound.ToggleBGM();
		this.UpdateBgmButtonImage();
		this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PUSH, -1, 1f);
	}

	public void OnSePushed()
	{
		if (this.GetBusy())
		{
			return;
		}
		if (this.mConfirmDialog != null || this.mLevelRuleDialog != null)
		{
			return;
		}
		// The push sound plays after the toggle, so turning SE off silences this push.
		this.mGame.Sound.ToggleSE();
		this.UpdateSeButtonImage();
		this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PUSH, -1, 1f);
	}

	public void OnRulePushed()
	{
		if (this.GetBusy())
		{
			return;
		}
		if (this.mConfirmDialog != null || this.mLevelRuleDialog != null)
		{
			return;
		}
		LevelRuleDialog levelRuleDialog = Util.CreateGameObject("RuleDialog", base.transform.parent.gameObject).AddComponent<LevelRuleDialog>();
		// The rule dialog is drawn 10 depth levels above this one; its close delegate releases the
		// lock.
		levelRuleDialog.Init(this.mRuleData, this.mBaseDepth + 10, delegate
		{
			this.mLevelRuleDialog = null;
		});
		this.mLevelRuleDialog = levelRuleDialog;
	}

	private void UpdateBgmButtonImage()
	{
		if (this.mGame.mOptions.BGMEnable)
		{
			// Sprite "43" shows BGM on and "44" shows BGM off; InitDisp assumes "43" until this
			// runs.
			Util.SetImageButtonGpathic(this.mBgmButton, "43", "43", "43");
		}
		else
		{
			Util.SetImageButtonGpathic(this.mBgmButton, "44", "44", "44");
		}
	}

	private void UpdateSeButtonImage()
	{
		if (this.mGame.mOptions.SEEnable)
		{
			// Sprite "45" shows SE on and "46" shows SE off.
			Util.SetImageButtonGpathic(this.mSeButton, "45", "45", "45");
		}
		else
		{
			Util.SetImageButtonGpathic(this.mSeButton, "46", "46", "46");
		}
	}

	public void SetClosedCallback(LevelStartDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}

	public void SetStartCloseCallback(LevelStartDialog.OnDialogStartClose callback)
	{
		this.mStartCloseCallback = callback;
	}

	public override void Close()
	{
		if (this.calledClose)
		{
			return;
		}
		this.calledClose = true;
		// Closes an open confirmation unless it is already closing, then reports the current
		// choice, which is NONE for timer, touch or outside closes.
		base.Close();
		if (this.mConfirmDialog != null && !this.mConfirmDialog.GetCloseState())
		{
			this.mConfirmDialog.Close();
		}
		if (this.mStartCloseCallback != null)
		{
			this.mStartCloseCallback(this.mSelectItem);
		}
	}

	public bool CanCloseFromOutSide()
	{
		// True only when this dialog is not busy, has finished opening, and either has no
		// confirmation or its confirmation is not busy.
		return !this.GetBusy() && this.opend && (!(this.mConfirmDialog != null) || !this.mConfirmDialog.GetBusy());
	}
}
