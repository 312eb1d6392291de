/*
 * Shows the medals just gained and the new total, then reports the player's choice through the
 * closed event. Init must run before BuildDialog, which reads every stored count and the gain
 * type. BuildDialog lays out the gained number, a struck-through base with a bonus total when a
 * daily campaign applies, a warning near the medal cap, and a total that CountUp animates from the
 * old value to the new one. SetExtraStageChance disables the buttons and, after one second, opens
 * ExtraStageChanceDialog, whose answer either leads to GoExtraStage or re-enables the buttons.
 * OnCloseFinished passes mSelectItem to the closed event and destroys the object.
 */
using System;
using System.Collections;
using UnityEngine;

public class MedalGainDialog : DialogBase
{
	public enum GainType
	{
		EventStageStarGet = 0,
		EventStageClearTrial = 1,
		MPPoint = 2,
		TresureBox = 3,
		BingoLine = 4,
		RallyPresent = 5,
		TrialFinish = 6,
		EventStarReward = 7,
		EventStageClearDungeon = 8,
		DungeonCookie = 9,
		DungeonAmida = 10,
		Planet_Reward = 11,
		Planet_KeyAlt = 12,
		MessageCard = 13,
		MansionRequest = 14
	}

	public enum SELECT_ITEM
	{
		NEXT = 0,
		REPLAY = 1,
		EXTRASTAGE = 2
	}

	public const int MedalLimitAttentionPer = 90;

	/// <summary>
	/// Stays NEXT (value 0) unless a handler sets it.
	/// </summary>
	private SELECT_ITEM mSelectItem;

	private int mBeforeGainMedalNum;

	private int mGainMedalNum;

	private int mGainDailyBonusMedalNum;

	private int mTotalMedalNum;

	private DailyCampaignEntry mDailyMedalBonusCampaign;

	/// <summary>
	/// A number that is formatted into the description or chooses between texts. Its meaning
	/// depends on mGainType (see GetDescText).
	/// </summary>
	private int DescParam1;

	private GainType mGainType;

	/// <summary>
	/// While true, Next, Replay and the back key are ignored. It is cleared only when the
	/// extra-stage offer is declined.
	/// </summary>
	private bool mExtraStageChance;

	private JellyImageButton mNextButton;

	private JellyImageButton mReplayButton;

	private Action<bool> mEffectEnableCallBack;

	private Action<SELECT_ITEM> mClosedEvent;

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
	}

	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlas2 = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		JALTAROImage atlas3 = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont font = SDGraphics.LoadFont();
		string empty = string.Empty;
		// The frame title is empty; the visible title comes from the TitleText sprite created
		// next.
		InitDialogFrame(DIALOG_SIZE.LARGE, DIALOG_STYLE.TITLED, empty);
		UISprite uISprite = Util.CreateSprite("TitleText", base.gameObject, atlas3);
		Util.SetSpriteInfo(uISprite, "144", mBaseDepth + 3, Vector3.zero, Vector3.one, false);
		float num = -490f;
		Color color = new Color(0.23137255f, 0.2f, 0.16078432f);
		int num2 = 0;
		// flag is set above 90% of HAVE_LIMIT_MEDAL, truncated to an integer. For example, a limit
		// of 1000 gives 900, so a total of 901 shows the warning. flag2 is set at or above the
		// limit itself.
		bool flag = mTotalMedalNum > (int)((float)Constants.HAVE_LIMIT_MEDAL * 0.9f);
		bool flag2 = mTotalMedalNum >= Constants.HAVE_LIMIT_MEDAL;
		// The warning adds 50 to the inner frame's height and moves the total bar down 50, making
		// room for the red label at y -303.
		if (flag)
		{
			num2 = 50;
		}
		UISprite uISprite2 = Util.CreateSprite("innerFrame", base.gameObject, atlas2);
		Util.SetSpriteInfo(uISprite2, "84", mBaseDepth + 3, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Top);
		uISprite2.SetDimensions(515, 315 + num2);
		uISprite2.gameObject.transform.localPosition = new Vector3(0f, -68f, 0f);
		uISprite2.type = UIBasicSprite.Type.Sliced;
		UISprite uISprite3 = Util.CreateSprite("sepline", base.gameObject, atlas);
		Util.SetSpriteInfo(uISprite3, "390", mBaseDepth + 4, Vector3.zero, Vector3.one, false);
		uISprite3.gameObject.transform.localPosition = new Vector3(0f, -258f, 0f);
		uISprite3.color = Def.DEFAULT_MESSAGE_COLOR;
		UISprite uISprite4 = Util.CreateSprite("getImage", base.gameObject, atlas2);
		Util.SetSpriteInfo(uISprite4, "80", mBaseDepth + 4, Vector3.zero, Vector3.one, false);
		uISprite4.gameObject.transform.localPosition = new Vector3(-146f, -180f, 0f);
		UISprite uISprite5 = Util.CreateSprite("medalIcon", base.gameObject, atlas2);
		Util.SetSpriteInfo(uISprite5, "75", mBaseDepth + 4, Vector3.zero, new Vector3(1.2f, 1.2f, 1f), false);
		uISprite5.gameObject.transform.localPosition = new Vector3(-51f, -200f, 0f);
		if (flag)
		{
			UILabel uILabel = Util.CreateLabel("Attention", base.gameObject, font);
			string text = string.Empty;
			// At or above the cap, the full-max text replaces the attention text.
			text = ((!flag2) ? Localization.Get("Medal_Gain_Attention") : Localization.Get("Medal_Gain_FullMax"));
			Util.SetLabelInfo(uILabel, text, mBaseDepth + 4, new Vector3(0f, -303f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
			SetDialogLabelEffect(uILabel);
			uILabel.color = Color.red;
		}
		string descText = GetDescText(mGainType);
		UILabel uILabel2 = Util.CreateLabel("Desc", base.gameObject, font);
		Util.SetLabelInfo(uILabel2, descText, mBaseDepth + 4, new Vector3(0f, -120f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(uILabel2);
		// The gained number is drawn at scale 1.25 when there is no bonus and at 1.0 when a bonus
		// value is set, which leaves room for the arrow and bonus total to its right.
		float num3 = ((mGainDailyBonusMedalNum != 0) ? 1f : 1.25f);
		NumberImageString numberImageString = Util.CreateGameObject("GainMedalNum", base.gameObject).AddComponent<NumberImageString>();
		numberImageString.Init(4, mGainMedalNum, mBaseDepth + 4, num3, UIWidget.Pivot.Left);
		numberImageString.transform.localPosition = new Vector3(0f, -200f, 0f);
		numberImageString.SetColor(color);
		// The bonus row needs both a campaign and a positive bonus. It shows the rate label, a red
		// strike-through over the base number, an arrow, and the sum mGainMedalNum +
		// mGainDailyBonusMedalNum.
		if (mDailyMedalBonusCampaign != null && mGainDailyBonusMedalNum > 0)
		{
			UISprite uISprite6 = Util.CreateSprite("Bonus", base.gameObject, atlas3);
			Util.SetSpriteInfo(uISprite6, "191", mBaseDepth + 5, new Vector3(105f, -245f, 0f), Vector3.one, false);
			uILabel2 = Util.CreateLabel("Desc", uISprite6.gameObject, font);
			Util.SetLabelInfo(uILabel2, string.Format(Localization.Get("DailyCampaign_MedalBonusRate"), mDailyMedalBonusCampaign.Value), mBaseDepth + 6, new Vector3(-10f, -14f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
			uILabel2.color = new Color(214f / 255f, 4f / 255f, 4f / 255f);
			uISprite6 = Util.CreateSprite("StrikeThrough", base.gameObject, atlas);
			Util.SetSpriteInfo(uISprite6, "344", mBaseDepth + 6, new Vector3(50f, -200f, 0f), Vector3.one, false);
			uISprite6.color = new Color32(209, 20, 20, byte.MaxValue);
			uISprite6.SetDimensions(50, 8);
			uISprite6 = Util.CreateSprite("Arrow", base.gameObject, atlas2);
			Util.SetSpriteInfo(uISprite6, "98", mBaseDepth + 4, new Vector3(100f, -200f, 0f), Vector3.one, false);
			numberImageString = Util.CreateGameObject("GainDailyBonusMedalNum", base.gameObject).AddComponent<NumberImageString>();
			numberImageString.Init(4, mGainMedalNum + mGainDailyBonusMedalNum, mBaseDepth + 4, 1.25f, UIWidget.Pivot.Left);
			numberImageString.transform.localPosition = new Vector3(80f, -200f, 0f);
			numberImageString.SetColor(color);
		}
		uILabel2 = Util.CreateLabel("GainMedalNumKAKERU", base.gameObject, font);
		Util.SetLabelInfo(uILabel2, Localization.Get("Mark_Mul"), mBaseDepth + 4, new Vector3(23f, -204f, 0f), 28, 0, 0, UIWidget.Pivot.Right);
		SetDialogLabelEffect(uILabel2);
		uILabel2.color = color;
		UISprite uISprite7 = Util.CreateSprite("medalNumBg", base.gameObject, atlas2);
		Util.SetSpriteInfo(uISprite7, "83", mBaseDepth + 4, Vector3.zero, Vector3.one, false);
		uISprite7.SetDimensions(450, 60);
		uISprite7.gameObject.transform.localPosition = new Vector3(0f, -320f - (float)num2, 0f);
		uISprite7.type = UIBasicSprite.Type.Sliced;
		UISprite uISprite8 = Util.CreateSprite("medalIcon2", uISprite7.gameObject, atlas2);
		Util.SetSpriteInfo(uISprite8, "75", mBaseDepth + 5, Vector3.zero, new Vector3(0.8f, 0.8f, 1f), false);
		uISprite8.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		uILabel2 = Util.CreateLabel("TotalMedalNumSubject", uISprite7.gameObject, font);
		Util.SetLabelInfo(uILabel2, Localization.Get("Medal_Gain_TotalMedalSubject"), mBaseDepth + 5, new Vector3(-45f, 0f, 0f), 26, 0, 0, UIWidget.Pivot.Right);
		SetDialogLabelEffect(uILabel2);
		numberImageString = Util.CreateGameObject("TotalMedalNum", uISprite7.gameObject).AddComponent<NumberImageString>();
		// The total starts at the pre-gain count and CountUp moves it to mTotalMedalNum. It turns
		// red at or above the cap.
		numberImageString.Init(4, mBeforeGainMedalNum, mBaseDepth + 5, 0.8f, UIWidget.Pivot.Center);
		numberImageString.transform.localPosition = new Vector3(100f, 0f, 0f);
		if (flag2)
		{
			numberImageString.SetColor(Color.red);
		}
		else
		{
			numberImageString.SetColor(color);
		}
		// CountUp only starts when the total rose, which also keeps gainNum above zero inside it.
		if (mBeforeGainMedalNum < mTotalMedalNum)
		{
			StartCoroutine(CountUp(numberImageString));
		}
		// A full-screen filter at 35% black; its collider takes touches on the dimmed area.
		UISprite uISprite9 = Util.CreateSprite("Filter", base.gameObject, SDGraphics.LoadImage(Res.IMAGE.FADE));
		Util.SetSpriteInfo(uISprite9, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
		uISprite9.type = UIBasicSprite.Type.Sliced;
		uISprite9.SetDimensions(3000, 3000);
		uISprite9.color = new Color(0f, 0f, 0f, 0.35f);
		NGUITools.AddWidgetCollider(uISprite9.gameObject);
		float num4 = 0f;
		// Replay is offered only for star gains on event stages outside dungeon mode and outside
		// an extra stage. In that case Next sits 130 to the right and Replay 130 to the left;
		// otherwise Next is centred at x 0.
		bool flag3 = mGainType == GainType.EventStageStarGet && !mGame.mDungeonEventMode && !Event3SaveData.IsExtraStage();
		if (flag3)
		{
			num4 = 130f;
		}
		string imageKey = "6";
		// MessageCard gains use a different image for the Next button.
		if (mGainType == GainType.MessageCard)
		{
			imageKey = "158";
		}
		UIImageButton jellyImageButton = Util.CreateJellyImageButton("ButtonNext", base.gameObject, atlas3);
		Util.SetImageButtonInfo(jellyImageButton, imageKey, imageKey, imageKey, mBaseDepth + 4, new Vector3(num4, num, 0f), Vector3.one);
		Util.AddImageButtonMessage(jellyImageButton, base.gameObject, "OnNextPushed", UIButtonMessage.Trigger.OnClick);
		// With an extra-stage offer pending, the buttons are created disabled and kept in fields
		// so the decline path can re-enable them.
		if (mExtraStageChance)
		{
			mNextButton = jellyImageButton.GetComponent<JellyImageButton>();
			mNextButton.SetButtonEnable(false);
		}
		if (flag3)
		{
			jellyImageButton = Util.CreateJellyImageButton("ButtonReplay", base.gameObject, atlas3);
			Util.SetImageButtonInfo(jellyImageButton, "5", "5", "5", mBaseDepth + 4, new Vector3(0f - num4, num, 0f), Vector3.one);
			Util.AddImageButtonMessage(jellyImageButton, base.gameObject, "OnReplayPushed", UIButtonMessage.Trigger.OnClick);
			if (mExtraStageChance)
			{
				mReplayButton = jellyImageButton.GetComponent<JellyImageButton>();
				mReplayButton.SetButtonEnable(false);
			}
		}
		if (mExtraStageChance)
		{
			StartCoroutine(DispExtraStageChance());
		}
	}

	private IEnumerator DispExtraStageChance()
	{
		// Waits one second, then opens the offer only if it has not been cleared in the meantime.
		yield return new WaitForSeconds(1f);
		if (mExtraStageChance)
		{
			DispExtraStageChanceDialog();
		}
	}

	/// <summary>
	/// After 0.7 s and a sound, steps the number from the old total to the new one. The interval is
	/// 1/gainNum clamped to 0.05–0.15 s. When 1/gainNum is below 0.05 (more than 20 medals), it
	/// uses 20 steps of gainNum/20 each. For example, 5 medals give 0.15 s and five steps of 1, 10
	/// give 0.1 s and ten steps, and 100 give 0.05 s and 20 steps of 5.
	/// </summary>
	private IEnumerator CountUp(NumberImageString numString)
	{
		yield return new WaitForSeconds(0.7f);
		SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_UNLOCK);
		int initNum = mBeforeGainMedalNum;
		int gainNum = mTotalMedalNum - mBeforeGainMedalNum;
		float waittime = 1f / (float)gainNum;
		int countUpNum = gainNum;
		float countup = 1f;
		if (waittime > 0.15f)
		{
			waittime = 0.15f;
		}
		if (waittime < 0.05f)
		{
			waittime = 0.05f;
			countUpNum = 20;
			countup = (float)gainNum / (float)countUpNum;
		}
		for (int i = 0; i < countUpNum; i++)
		{
			yield return new WaitForSeconds(waittime);
			// Stops if the number object has been destroyed, for example when the dialog closes
			// before the count finishes.
			if (numString == null)
			{
				break;
			}
			int num = initNum + (int)(countup * (float)(i + 1));
			// No step may exceed the total, and the last step is forced to the exact total so that
			// float truncation cannot leave it short. For example, 33 medals give 20 steps of 1.65
			// each.
			if (num > mTotalMedalNum || i + 1 == countUpNum)
			{
				num = mTotalMedalNum;
			}
			numString.SetNum(num);
		}
	}

	/// <summary>
	/// Stores the values BuildDialog reads. totalMedalNum is the count after the gain and drives
	/// the cap warning; beforeMedalNum is the starting value of the count-up.
	/// </summary>
	public void Init(Action<SELECT_ITEM> closedEvent, GainType gainType, int beforeMedalNum, int gainMedalNum, int gainDailyBonusMedalNum, int totalMedalNum, int descParam1 = 0, DailyCampaignEntry dailyMedalBonus = null)
	{
		mClosedEvent = closedEvent;
		mGainType = gainType;
		mGainMedalNum = gainMedalNum;
		mGainDailyBonusMedalNum = gainDailyBonusMedalNum;
		mTotalMedalNum = totalMedalNum;
		mBeforeGainMedalNum = beforeMedalNum;
		mDailyMedalBonusCampaign = dailyMedalBonus;
		DescParam1 = descParam1;
	}

	/// <summary>
	/// Must be called before BuildDialog, which reads the flag to disable the buttons and schedule
	/// the offer.
	/// </summary>
	public void SetExtraStageChance(Action<bool> callback)
	{
		mExtraStageChance = true;
		mEffectEnableCallBack = callback;
	}

	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		if (mClosedEvent != null)
		{
			mClosedEvent(mSelectItem);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public override void OnBackKeyPress()
	{
		// The back key acts as Next, so it is also ignored while the offer is pending.
		OnNextPushed(null);
	}

	public void OnNextPushed(GameObject go)
	{
		if (!mExtraStageChance && !GetBusy())
		{
			mSelectItem = SELECT_ITEM.NEXT;
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);
			Close();
		}
	}

	public void OnReplayPushed(GameObject go)
	{
		if (!mExtraStageChance && !GetBusy())
		{
			mSelectItem = SELECT_ITEM.REPLAY;
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);
			Close();
		}
	}

	/// <summary>
	/// Skips the guards of the button handlers; it is used when the extra-stage offer is accepted.
	/// </summary>
	public void GoExtraStage()
	{
		mSelectItem = SELECT_ITEM.EXTRASTAGE;
		Close();
	}

	/// <summary>
	/// Maps the gain type to its localized text. DescParam1 is formatted in for MPPoint, BingoLine,
	/// DungeonCookie and RallyPresent. It chooses the text for RallyPresent, where 9 or more shows
	/// the course-clear text, and for TrialFinish, where 0 means Normal and anything else Hard.
	/// Unlisted types give an empty string.
	/// </summary>
	private string GetDescText(GainType type)
	{
		switch (type)
		{
		case GainType.EventStageStarGet:
			return Localization.Get("Medal_Gain_StageClearStar");
		case GainType.EventStageClearTrial:
			return Localization.Get("Medal_Gain_StageClearTrial");
		case GainType.EventStageClearDungeon:
			return Localization.Get("Medal_Gain_StageClearTrial");
		case GainType.MPPoint:
			return string.Format(Localization.Get("Medal_Gain_MP_Point"), DescParam1);
		case GainType.TresureBox:
			return Localization.Get("Medal_Gain_TresureOpen");
		case GainType.BingoLine:
			return string.Format(Localization.Get("Medal_Gain_BingoLine"), DescParam1);
		case GainType.RallyPresent:
			if (DescParam1 >= 9)
			{
				return Localization.Get("Medal_Gain_RallyCorseClear");
			}
			return string.Format(Localization.Get("Medal_Gain_RallyPresent"), DescParam1);
		case GainType.TrialFinish:
			if (DescParam1 == 0)
			{
				return string.Format(Localization.Get("Medal_Gain_Trial_Finish"), Localization.Get("Generic_Normal"));
			}
			return string.Format(Localization.Get("Medal_Gain_Trial_Finish"), Localization.Get("Generic_Hard"));
		case GainType.EventStarReward:
			return Localization.Get("Medal_Gain_EventStarReward");
		case GainType.DungeonCookie:
			return string.Format(Localization.Get("Medal_Gain_DungeonCookie"), DescParam1);
		case GainType.DungeonAmida:
			return string.Format(Localization.Get("Medal_Gain_DungeonAmida"));
		case GainType.Planet_Reward:
			return string.Format(Localization.Get("Medal_Gain_PlanetTour_TresureOpen"));
		case GainType.Planet_KeyAlt:
			return string.Format(Localization.Get("Medal_Gain_PlanetTour_KeyAlt"));
		case GainType.MessageCard:
			return string.Format(Localization.Get("Medal_Gain_MessageCard"));
		case GainType.MansionRequest:
			return string.Format(Localization.Get("Medal_Gain_MansionRequest"));
		default:
			return string.Empty;
		}
	}

	public void DispExtraStageChanceDialog()
	{
		// Tutorial mode applies when the player has not yet played a treasure extra stage. The
		// flag is copied to the game only if the offer is accepted.
		bool isTutorial = !mGame.mPlayer.IsPlayedTreasureExtraStage;
		// The offer dialog is created under this dialog's parent, 10 above its depth.
		ExtraStageChanceDialog extraStageChanceDialog = Util.CreateGameObject("ExtraStageChanceDialog", base.transform.parent.gameObject).AddComponent<ExtraStageChanceDialog>();
		extraStageChanceDialog.SetBaseDepth(mBaseDepth + 10);
		extraStageChanceDialog.Init(isTutorial);
		// Forwards effect toggling to the callback given to SetExtraStageChance, if there is one.
		extraStageChanceDialog.SetEffectEnableCallBack(delegate(bool enable)
		{
			if (mEffectEnableCallBack != null)
			{
				mEffectEnableCallBack(enable);
			}
		});
		extraStageChanceDialog.SetClosedCallback(delegate(ExtraStageChanceDialog.SELECT_ITEM i)
		{
			if (i == ExtraStageChanceDialog.SELECT_ITEM.POSITIVE)
			{
				mGame.mIsExtraStageTutorial = isTutorial;
				GoExtraStage();
			}
			else
			{
				// Declining clears the pending flag and re-enables Next, plus Replay when it was
				// created.
				mExtraStageChance = false;
				mNextButton.SetButtonEnable(true);
				if (mReplayButton != null)
				{
					mReplayButton.SetButtonEnable(true);
				}
			}
		});
	}
}
