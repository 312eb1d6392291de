/*
 * Shows the result of a cleared stage and reports which follow-up the player picked. BuildDialog
 * adds any daily or treasure score bonus to the puzzle score. It then lays out the title, the star
 * animations, a counting score display and the Replay, Next and SNS buttons. Update runs a state
 * machine from INIT through STAR1, which waits for the star animations, and GET, which handles
 * present boxes, to MAIN, where the buttons respond. A pending extra-stage offer opens
 * ExtraStageChanceDialog and holds the dialog in WAIT with the buttons disabled until the player
 * answers. BuildDialog reads mManager, which Start looks up, and the fields Init sets, and the
 * closed callback receives the final mSelectItem.
 */
using UnityEngine;

public class WinDialog : DialogBase
{
	/// <summary>
	/// Invoked from OnCloseFinished with the recorded choice, after the close has completed rather
	/// than when a button is pressed.
	/// </summary>
	public delegate void OnDialogClosed(SELECT_ITEM i);

	public enum SELECT_ITEM
	{
		MAP,
		REPLAY,
		NEXT,
		EXTRASTAGE
	}

	public enum STATE
	{
		INIT,
		MAIN,
		WAIT,
		STAR1,
		STAR2,
		STAR3,
		GET,
		GET_ACCESSORY,
		BOX_OPEN,
		BOX_WAIT
	}

	private PuzzleManager mManager;

	/// <summary>
	/// Drives Update; STAR1 and GET run on their own, while MAIN and WAIT only change through
	/// button, sub-dialog and tutorial callbacks.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);

	private SELECT_ITEM mSelectItem;

	private OnDialogClosed mCallback;

	private UISprite mCurrentStar;

	private UISprite mGetIcon;

	private NumberImageString mScoreNum;

	/// <summary>
	/// Rotation in degrees used to scale the present icon; GET_ACCESSORY advances it from 0 to 180.
	/// </summary>
	private float mAngle;

	/// <summary>
	/// Search position for booster boxes, reset to 0 at the end of BuildDialog and advanced in
	/// BOX_OPEN when a booster box is found there.
	/// </summary>
	private int mBoxSearchIndex;

	private int mOpenBoxIndex;

	/// <summary>
	/// Score value currently shown by mScoreNum; UpdateScore counts it toward mManager.mScore.
	/// </summary>
	private int mScoreBuf;

	/// <summary>
	/// Score before any bonus was added in BuildDialog, so the count-up starts from the unbonused
	/// value.
	/// </summary>
	private int mScoreBufStart;

	private bool mPlayScoreEffect;

	private bool mWinningRule;

	private PostDialog mPostDialog;

	private DailyCampaignEntry mDailyScoreBonusCampaign;

	private SeasonEvent3Dialog.RouletteResultType mTreasureScoreBonus;

	/// <summary>
	/// While true, the Map, Replay and Next handlers ignore input and the flow ends in
	/// DispExtraStageChanceDialog instead of MAIN.
	/// </summary>
	private bool mExtraStageChance;

	private bool mIsGainMedal;

	private JellyImageButton mNextButton;

	private JellyImageButton mReplayButton;

	private float scoreUpTimer;

	private const float ScoreupTime = 1f;

	/// <summary>
	/// Idle loop for the matching star tier, chosen in BuildDialog and swapped in by STAR1 once the
	/// intro animation ends.
	/// </summary>
	private Res.ANIMATION_INDEX playAnimIdle = Res.ANIMATION_INDEX.RESULT_STAR1_SNOOPY_IDLE;

	private Res.ANIMATION_INDEX playAnimLBLIdle = Res.ANIMATION_INDEX.RESULT_STAR1_LBL_IDLE;

	private BadgeAnimation mSnoopyStarAnim;

	private BadgeAnimation mLBLStarAnim;

	/// <summary>
	/// Set once the Snoopy animation has moved to its idle loop, or when there is no animation to
	/// wait for; STAR1 needs this and endLBLAnim before moving on.
	/// </summary>
	private bool endSnoopyAnim;

	private bool endLBLAnim;

	/// <summary>
	/// Replay is offered only when the stage was not played under the winning rule passed to Init.
	/// </summary>
	private bool mValidReplay
	{
		get
		{
			return !mWinningRule;
		}
	}

	/// <summary>
	/// Forwarded from ExtraStageChanceDialog so the owner can toggle effects while that dialog is
	/// shown.
	/// </summary>
	private System.Action<bool> EffectEnableCallBack;

	public override void Start()
	{
		// The scene is expected to contain an object named PuzzleManager; the score fields and
		// bonuses are read from it.
		mManager = GameObject.Find("PuzzleManager").GetComponent<PuzzleManager>();
		base.Start();
	}

	public override void Update()
	{
		base.Update();
		// While the dialog is busy, neither the state machine nor the score count-up advances this
		// frame.
		if (GetBusy())
		{
			return;
		}
		switch (mState.GetStatus())
		{
		case STATE.INIT:
		{
			mState.Change(STATE.STAR1);
			break;
		}
		case STATE.MAIN:
			break;
		case STATE.WAIT:
			break;
		case STATE.STAR1:
		{
			// The intro counts as over when it has finished or has stopped playing, and the idle
			// loop is then loaded once.
			if (!endSnoopyAnim)
			{
				if (mSnoopyStarAnim != null && mSnoopyStarAnim._sprite != null)
				{
					if (mSnoopyStarAnim._sprite.IsAnimationFinished() || !mSnoopyStarAnim._sprite.IsPlaying())
					{
						SsAnimation a2 = SDGraphics.LoadAnimation(playAnimIdle);
						System.Collections.Generic.Dictionary<string, string> partImageNameList = new System.Collections.Generic.Dictionary<string, string>();
						JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
						mSnoopyStarAnim.ChangeAnime(a2, atlas, partImageNameList, 0, null);
						endSnoopyAnim = true;
					}
				}
				else
				{
					// With no Snoopy animation there is nothing to wait for, so the wait ends
					// immediately.
					endSnoopyAnim = true;
				}
			}
			if (!endLBLAnim)
			{
				if (mLBLStarAnim != null && mLBLStarAnim._sprite != null)
				{
					if (mLBLStarAnim._sprite.IsAnimationFinished() || !mLBLStarAnim._sprite.IsPlaying())
					{
						SsAnimation a = SDGraphics.LoadAnimation(playAnimLBLIdle);
						System.Collections.Generic.Dictionary<string, string> partImageNameList2 = new System.Collections.Generic.Dictionary<string, string>();
						JALTAROImage atlas2 = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
						mLBLStarAnim.ChangeAnime(a, atlas2, partImageNameList2, 1, null);
						endLBLAnim = true;
					}
				}
				else
				{
					// The LBL animation is created only in the default layout branch of
					// BuildDialog, so in trial, planet tour, dungeon and special-stage modes this
					// wait ends at once.
					endLBLAnim = true;
				}
			}
			if (endSnoopyAnim && endLBLAnim)
			{
				// In extra-stage tutorial mode the GET step is skipped; the dialog waits in WAIT
				// until OnTutorialFinished returns it to MAIN.
				if (mGame.mExtraStageTutorialMode)
				{
					TutorialStart(Def.TUTORIAL_INDEX.EXTRA_STAGE_FIRSTPLAY_END_PUZZLE_0);
					mState.Change(STATE.WAIT);
				}
				else
				{
					mState.Change(STATE.GET);
				}
			}
			break;
		}
		case STATE.GET:
			// Present boxes are handled only after the bonus score count-up has reached its
			// target.
			if (mPlayScoreEffect)
			{
				break;
			}
			// Planet tour mode skips present boxes even if some are pending.
			if (mGame.GetPresentBoxNum() == 0 || mGame.mPlanetTourEventMode)
			{
				if (mExtraStageChance)
				{
					DispExtraStageChanceDialog();
				}
				else
				{
					mState.Change(STATE.MAIN);
				}
				break;
			}
			// Boxes are checked in priority order, accessory, then companion, then event; the
			// first match is animated in GET_ACCESSORY, and if none match the flow goes to
			// BOX_OPEN.
			GameMain.PresentBox presentBox = mGame.GetPresentBox(Def.BOX_TYPE.ACCESSORY);
			if (presentBox != null)
			{
				mOpenBoxIndex = mGame.GetPresentBoxIndex(presentBox);
				mState.Change(STATE.GET_ACCESSORY);
				break;
			}
			presentBox = mGame.GetPresentBox(Def.BOX_TYPE.COMPANION);
			if (presentBox != null)
			{
				mOpenBoxIndex = mGame.GetPresentBoxIndex(presentBox);
				mState.Change(STATE.GET_ACCESSORY);
				break;
			}
			presentBox = mGame.GetPresentBox(Def.BOX_TYPE.EVENT);
			if (presentBox != null)
			{
				mOpenBoxIndex = mGame.GetPresentBoxIndex(presentBox);
				mState.Change(STATE.GET_ACCESSORY);
				break;
			}
			mState.Change(STATE.BOX_OPEN);
			break;
		case STATE.GET_ACCESSORY:
		{
			// The icon is built and the sound played only on the first update after entering this
			// state; later frames only animate the scale.
			if (mState.IsChanged())
			{
				JALTAROImage atlas3 = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
				mGetIcon = Util.CreateSprite("GetIcon", base.gameObject, atlas3);
				Util.SetSpriteInfo(mGetIcon, "276", mBaseDepth + 5, new Vector3(200f, -292f, 0f), Vector3.one);
				mGetIcon.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
				JALTAROImage atlas4 = SDGraphics.LoadImage(Res.IMAGE.INGAME);
				UISprite uISprite = Util.CreateSprite("Icon", mGetIcon.gameObject, atlas4);
				string spriteName = "260";
				GameMain.PresentBox presentBox2 = mGame.GetPresentBox(mOpenBoxIndex);
				if (presentBox2.boxType == Def.BOX_TYPE.COMPANION)
				{
					spriteName = "301";
				}
				else if (presentBox2.boxType == Def.BOX_TYPE.EVENT)
				{
					spriteName = mGame.mEventBoxImageName;
				}
				Util.SetSpriteInfo(uISprite, spriteName, mBaseDepth + 6, new Vector3(0f, 20f, -1f), Vector3.one);
				mAngle = 0f;
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PRESENTBOX, 3);
			}
			// At 360 degrees per second the angle reaches 180 in half a second, which ends the
			// animation and moves to BOX_OPEN.
			mAngle += Time.deltaTime * 360f;
			if (mAngle >= 180f)
			{
				mAngle = 180f;
				mState.Change(STATE.BOX_OPEN);
			}
			// Scale rises as 2·sin up to 2 at 90 degrees, then falls as 1+sin back to 1 at 180;
			// for example 45 gives about 1.41, 90 gives 2 and 135 gives about 1.71, so the icon
			// overshoots and settles at normal size.
			float num = ((mAngle <= 90f) ? (Mathf.Sin(mAngle * ((float)System.Math.PI / 180f)) * 2f) : (1f + Mathf.Sin(mAngle * ((float)System.Math.PI / 180f))));
			mGetIcon.transform.localScale = new Vector3(num, num, 1f);
			break;
		}
		case STATE.BOX_OPEN:
		{
			// A found booster box only moves mBoxSearchIndex forward; the flow then continues
			// directly to the offer or to MAIN.
			GameMain.PresentBox boosterBox = mGame.GetPresentBox(Def.BOX_TYPE.BOOSTER, mBoxSearchIndex);
			if (boosterBox != null)
			{
				mBoxSearchIndex++;
			}
			if (mExtraStageChance)
			{
				DispExtraStageChanceDialog();
			}
			else
			{
				mState.Change(STATE.MAIN);
			}
			break;
		}
		}
		// The status manager is updated after the switch, so a state change made above shows up as
		// changed in the next frame's switch.
		mState.Update();
		if (mPlayScoreEffect)
		{
			UpdateScore();
		}
	}

	private void UpdateScore()
	{
		// Linear count-up over ScoreupTime; for example, with a start of 1000, a target of 1500
		// and 0.5 s elapsed, the display shows 1000 + 0.5·500 = 1250.
		if (mScoreBuf != mManager.mScore)
		{
			int num = mManager.mScore - mScoreBufStart;
			scoreUpTimer += Time.deltaTime;
			float num2 = scoreUpTimer / ScoreupTime;
			mScoreBuf = (int)((float)mScoreBufStart + num2 * (float)num);
			// Clamped because the time ratio passes 1 on the frame the second ends, which would
			// overshoot the target.
			if (mScoreBuf > mManager.mScore)
			{
				mScoreBuf = mManager.mScore;
			}
			mScoreNum.SetNum(mScoreBuf);
		}
		else
		{
			// The effect stops only once the display equals the score; this also releases the GET
			// state, which waits on mPlayScoreEffect.
			mPlayScoreEffect = false;
		}
	}

	public void Init(bool collectPresent)
	{
	}

	public void Init(bool collectPresent, bool winningRule, bool gainMedal, DailyCampaignEntry dailyScoreBonus, SeasonEvent3Dialog.RouletteResultType treasureBonus, bool ExtraStageCance)
	{
		mWinningRule = winningRule;
		mIsGainMedal = gainMedal;
		mDailyScoreBonusCampaign = dailyScoreBonus;
		mTreasureScoreBonus = treasureBonus;
		// Gaining a medal cancels the extra-stage offer even when one was granted.
		mExtraStageChance = ExtraStageCance && !mIsGainMedal;
	}

	public override void BuildDialog()
	{
		// Captured before the bonuses are added below, so mScoreNum starts at the unbonused score
		// and counts up to the new total.
		mScoreBuf = mManager.mScore;
		mScoreBufStart = mScoreBuf;
		int num = 0;
		// Each bonus is added once and then zeroed on the manager, so building the dialog again
		// would not add it twice; num and num2 keep the amounts for the badges below.
		if (mDailyScoreBonusCampaign != null && mManager.mDailyScoreBonus > 0)
		{
			mManager.AddScore(mManager.mDailyScoreBonus);
			num = mManager.mDailyScoreBonus;
			mManager.mDailyScoreBonus = 0;
			mPlayScoreEffect = true;
		}
		int num2 = 0;
		if (mTreasureScoreBonus != 0 && mManager.mTreasureScoreBonus > 0)
		{
			mManager.AddScore(mManager.mTreasureScoreBonus);
			num2 = mManager.mTreasureScoreBonus;
			mManager.mTreasureScoreBonus = 0;
			mPlayScoreEffect = true;
		}
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage atlas2 = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		UIFont atlasFont = SDGraphics.LoadFont();
		DIALOG_STYLE dialog_STYLE = DIALOG_STYLE.TITLED;
		string title;
		if (mGame.mEventMode)
		{
			dialog_STYLE = DIALOG_STYLE.MULTILINE_TITLE;
			title = mGame.mEventName + mGame.mCurrentStage.DisplayStageNumber;
		}
		else if (mGame.mTrialEventMode)
		{
			dialog_STYLE = DIALOG_STYLE.MULTILINE_TITLE;
			if (mGame.mTrialEventInfo.eventBaseInfo.TrialType == TrialEventType.SPECIALSTAGE)
			{
				title = mGame.mEventName;
			}
			else
			{
				title = mGame.mEventName + mGame.mCurrentStage.DisplayStageNumber;
			}
		}
		else
		{
			title = Localization.Get("LevelInfo_Level") + mGame.mCurrentStage.DisplayStageNumber;
		}
		InitDialogFrame(560, 610, 260f, dialog_STYLE, title, "61");
		// The star tier is decided after the bonuses are added, so a bonus can raise it; an extra
		// stage always gets the gold animations, silver needs SilverScore, and anything lower gets
		// the one-star animations.
		Res.ANIMATION_INDEX aNIM_idle = Res.ANIMATION_INDEX.RESULT_STAR1_SNOOPY_IN;
		playAnimIdle = Res.ANIMATION_INDEX.RESULT_STAR1_SNOOPY_IDLE;
		if (mManager.mScore >= mGame.mCurrentStage.GoldScore || Event3SaveData.IsExtraStage())
		{
			aNIM_idle = Res.ANIMATION_INDEX.RESULT_STAR3_SNOOPY_IN;
			playAnimIdle = Res.ANIMATION_INDEX.RESULT_STAR3_SNOOPY_IDLE;
		}
		else if (mManager.mScore >= mGame.mCurrentStage.SilverScore)
		{
			aNIM_idle = Res.ANIMATION_INDEX.RESULT_STAR2_SNOOPY_IN;
			playAnimIdle = Res.ANIMATION_INDEX.RESULT_STAR2_SNOOPY_IDLE;
		}
		System.Collections.Generic.Dictionary<string, string> partImageNameList = new System.Collections.Generic.Dictionary<string, string>();
		GameObject gameObject = Util.CreateGameObject("SnoopyAnim", base.gameObject);
		BadgeAnimation badgeAnimation = (mSnoopyStarAnim = gameObject.AddComponent<BadgeAnimation>());
		SsAnimation a = SDGraphics.LoadAnimation(aNIM_idle);
		badgeAnimation._sprite.depth = mBaseDepth + 4;
		mSnoopyStarAnim.gameObject.transform.localPosition = new Vector3(0f, -430f, 0f);
		mSnoopyStarAnim.ChangeAnime(a, atlas2, partImageNameList, 1, null);
		endSnoopyAnim = false;
		// Only one of these four layouts is built; trial mountain and planet tour show a progress
		// map, dungeon and special stage show a plain board, and every other mode gets the LBL
		// star animation.
		if (mGame.mTrialMountainMode)
		{
			TrialEventProgressMap trialEventProgressMap = Util.CreateGameObject("ProgressMap", base.gameObject).AddComponent<TrialEventProgressMap>();
			trialEventProgressMap.SetBaseDepth(mBaseDepth + 5);
			trialEventProgressMap.SetPlayState(TrialEventProgressMap.PlayState.WIN);
			trialEventProgressMap.transform.localPosition = new Vector3(0f, -435f, 0f);
		}
		else if (mGame.mPlanetTourEventMode)
		{
			PlanetTourProgressMap planetTourProgressMap = Util.CreateGameObject("ProgressMap", base.gameObject).AddComponent<PlanetTourProgressMap>();
			planetTourProgressMap.Init(mGame.mPlayer.TrialEvent4SaveData.PlayableLevel);
			planetTourProgressMap.SetBaseDepth(mBaseDepth + 5);
			planetTourProgressMap.SetPlayState(PlanetTourProgressMap.PlayState.WIN);
			planetTourProgressMap.transform.localPosition = new Vector3(0f, -435f, 0f);
		}
		else if (mGame.mDungeonEventMode || mGame.mSpecialStageEventMode)
		{
			UISprite uISprite = Util.CreateSprite("NotStarBoard", base.gameObject, atlas2);
			Util.SetSpriteInfo(uISprite, "275", mBaseDepth + 5, new Vector3(0f, -430f, 0f), Vector3.one);
		}
		else
		{
			Res.ANIMATION_INDEX aNIM_idle2 = Res.ANIMATION_INDEX.RESULT_STAR1_LBL_IN;
			playAnimLBLIdle = Res.ANIMATION_INDEX.RESULT_STAR1_LBL_IDLE;
			if (mManager.mScore >= mGame.mCurrentStage.GoldScore || Event3SaveData.IsExtraStage())
			{
				aNIM_idle2 = Res.ANIMATION_INDEX.RESULT_STAR3_LBL_IN;
				playAnimLBLIdle = Res.ANIMATION_INDEX.RESULT_STAR3_LBL_IDLE;
			}
			else if (mManager.mScore >= mGame.mCurrentStage.SilverScore)
			{
				aNIM_idle2 = Res.ANIMATION_INDEX.RESULT_STAR2_LBL_IN;
				playAnimLBLIdle = Res.ANIMATION_INDEX.RESULT_STAR2_LBL_IDLE;
			}
			System.Collections.Generic.Dictionary<string, string> partImageNameList2 = new System.Collections.Generic.Dictionary<string, string>();
			GameObject gameObject2 = Util.CreateGameObject("LBLAnim", base.gameObject);
			BadgeAnimation badgeAnimation2 = (mLBLStarAnim = gameObject2.AddComponent<BadgeAnimation>());
			SsAnimation file_ss = SDGraphics.LoadAnimation(aNIM_idle2);
			badgeAnimation2._sprite.depth = mBaseDepth + 5;
			mLBLStarAnim.gameObject.transform.localPosition = new Vector3(0f, -430f, 0f);
			mLBLStarAnim.ChangeAnime(file_ss, atlas2, partImageNameList2, 1, null);
			// Sound triggers on the animation's root part play the bronze, silver or gold star
			// sounds at the named animation points.
			System.Collections.Generic.Dictionary<string, Res.SOUND_INDEX> soundList = new System.Collections.Generic.Dictionary<string, Res.SOUND_INDEX>
			{
				{
					"01",
					Res.SOUND_INDEX.SE_RESULT_STAR_BRONZE
				},
				{
					"02",
					Res.SOUND_INDEX.SE_RESULT_STAR_SILVER
				},
				{
					"03",
					Res.SOUND_INDEX.SE_RESULT_STAR_GOLD
				}
			};
			badgeAnimation2.AddSoundTrigger("root", soundList);
			endLBLAnim = false;
		}
		UISprite uISprite2 = Util.CreateSprite("ScoreBG", base.gameObject, atlas2);
		Util.SetSpriteInfo(uISprite2, "277", mBaseDepth + 2, new Vector3(0f, -115f, 0f), Vector3.one);
		uISprite2.type = UIBasicSprite.Type.Sliced;
		uISprite2.SetDimensions(380, 126);
		GameObject gameObject3 = uISprite2.gameObject;
		UILabel uILabel = Util.CreateLabel("Desc", gameObject3, atlasFont);
		Util.SetLabelInfo(uILabel, Localization.Get("Score"), mBaseDepth + 3, new Vector3(0f, 30f, 0f), 28);
		SetDialogLabelEffect(uILabel);
		mScoreNum = Util.CreateGameObject("Score", gameObject3).AddComponent<NumberImageString>();
		// Seeded with the pre-bonus score so UpdateScore has a visible starting value.
		mScoreNum.Init(7, mScoreBufStart, mBaseDepth + 3, 1.1f, UIWidget.Pivot.Center, false, false);
		mScoreNum.transform.localPosition = new Vector3(0f, -20f, 0f);
		mScoreNum.SetColor(Def.DEFAULT_MESSAGE_COLOR);
		if (mDailyScoreBonusCampaign != null && num > 0)
		{
			UISprite uISprite3 = Util.CreateSprite("ScoreBonus", base.gameObject, atlas);
			Util.SetSpriteInfo(uISprite3, "192", mBaseDepth + 4, new Vector3(190f, -98f, 0f), Vector3.one);
			UILabel obj = Util.CreateLabel("Desc", uISprite3.gameObject, atlasFont);
			Util.SetLabelInfo(obj, string.Format(Localization.Get("DailyCampaign_ScoreBonusRate"), mDailyScoreBonusCampaign.Value), mBaseDepth + 5, new Vector3(0f, 16f, 0f), 30);
			obj.color = new Color(0.8392157f, 0.015686275f, 0.015686275f);
		}
		if (mTreasureScoreBonus != 0 && num2 > 0)
		{
			int scoreBonusRatio = SeasonEvent3Dialog.GetScoreBonusRatio(mTreasureScoreBonus);
			UISprite uISprite4 = Util.CreateSprite("ScoreBonus", base.gameObject, atlas);
			Util.SetSpriteInfo(uISprite4, "192", mBaseDepth + 4, new Vector3(190f, -98f, 0f), Vector3.one);
			UILabel obj2 = Util.CreateLabel("Desc", uISprite4.gameObject, atlasFont);
			Util.SetLabelInfo(obj2, string.Format(Localization.Get("DailyCampaign_ScoreBonusRate"), scoreBonusRatio), mBaseDepth + 5, new Vector3(0f, 16f, 0f), 30);
			obj2.color = new Color(0.8392157f, 0.015686275f, 0.015686275f);
		}
		// Replay is shown only if it is valid and no medal, dungeon, special stage, mission
		// mansion or extra-stage mode applies; the same flag decides where Next is placed.
		bool flag = mValidReplay && !mIsGainMedal && !mGame.mDungeonEventMode && !mGame.mSpecialStageEventMode && !mGame.mMissionMansionEventMode && !Event3SaveData.IsExtraStage();
		if (flag)
		{
			UIImageButton jellyImageButton = Util.CreateJellyImageButton("ButtonReplay", base.gameObject, atlas);
			Util.SetImageButtonInfo(jellyImageButton, "5", "5", "5", mBaseDepth + 4, new Vector3(-136f, -530f, 0f), Vector3.one);
			Util.AddImageButtonMessage(jellyImageButton, base.gameObject, "OnReplayPushed", UIButtonMessage.Trigger.OnClick);
			if (mExtraStageChance)
			{
				// mReplayButton is assigned only when Replay is created and the offer is active.
				// The decline path in DispExtraStageChanceDialog enables it only when it exists.
				mReplayButton = jellyImageButton.GetComponent<JellyImageButton>();
				mReplayButton.SetButtonEnable(false);
			}
		}
		float y = -530f;
		if (mGame.mTrialMountainMode || mGame.mPlanetTourEventMode)
		{
			y = -542f;
		}
		UIImageButton jellyImageButton2 = Util.CreateJellyImageButton("ButtonNext", base.gameObject, atlas);
		// Next sits at x=136 beside Replay when Replay exists, and is centered otherwise.
		Util.SetImageButtonInfo(jellyImageButton2, "6", "6", "6", mBaseDepth + 4, new Vector3(flag ? 136f : 0f, y, 0f), Vector3.one);
		Util.AddImageButtonMessage(jellyImageButton2, base.gameObject, "OnNextPushed", UIButtonMessage.Trigger.OnClick);
		if (mExtraStageChance)
		{
			mNextButton = jellyImageButton2.GetComponent<JellyImageButton>();
			mNextButton.SetButtonEnable(false);
		}
		// The SNS button is shown only outside event and trial event modes and when posting and
		// invites are enabled.
		if (GameMain.USE_POST && GameMain.IsSNSInviteEnabled() && !mGame.mEventMode && !mGame.mTrialEventMode)
		{
			UIImageButton jellyImageButton3 = Util.CreateJellyImageButton("ButtonSNS", base.gameObject, atlas);
			Util.SetImageButtonInfo(jellyImageButton3, "35", "35", "35", mBaseDepth + 4, new Vector3(0f, -665f, 0f), Vector3.one);
			Util.AddImageButtonMessage(jellyImageButton3, base.gameObject, "OnSNSPushed", UIButtonMessage.Trigger.OnClick);
		}
		JALTAROImage atlas3 = SDGraphics.LoadImage(Res.IMAGE.FADE);
		// A 3000×3000, almost transparent sprite with a collider at the dialog's lowest depth
		// catches taps so they do not reach the objects behind the dialog.
		UISprite uISprite5 = Util.CreateSprite("Filter", base.gameObject, atlas3);
		Util.SetSpriteInfo(uISprite5, "2", mBaseDepth, Vector3.zero, Vector3.one);
		uISprite5.type = UIBasicSprite.Type.Sliced;
		uISprite5.SetDimensions(3000, 3000);
		uISprite5.color = new Color(0f, 0f, 0f, 0.01f);
		NGUITools.AddWidgetCollider(uISprite5.gameObject);
		mBoxSearchIndex = 0;
	}

	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		// Closes the SNS post dialog if it is still open, then reports the choice; mSelectItem is
		// MAP unless a handler set something else.
		CloseSubDialogs();
		if (mCallback != null)
		{
			mCallback(mSelectItem);
		}
	}

	public override void Close()
	{
		CloseSubDialogs();
		base.Close();
	}

	private void CloseSubDialogs()
	{
		if (mPostDialog != null)
		{
			mPostDialog.Close();
		}
	}

	public override void OnBackKeyPress()
	{
		// The back key acts like the Map choice and follows the same guards.
		OnMapPushed(null);
	}

	public void OnMapPushed(GameObject go)
	{
		// While the extra-stage offer is pending, input is ignored here; the player must answer
		// ExtraStageChanceDialog first.
		if (mExtraStageChance)
		{
			return;
		}
		if (!GetBusy() && mState.GetStatus() == STATE.MAIN)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);
			mSelectItem = SELECT_ITEM.MAP;
			Close();
		}
	}

	public void OnReplayPushed(GameObject go)
	{
		if (mExtraStageChance)
		{
			return;
		}
		if (!GetBusy() && mState.GetStatus() == STATE.MAIN)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);
			mSelectItem = SELECT_ITEM.REPLAY;
			Close();
		}
	}

	public void OnNextPushed(GameObject go)
	{
		if (mExtraStageChance)
		{
			return;
		}
		if (!GetBusy() && mState.GetStatus() == STATE.MAIN)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);
			mSelectItem = SELECT_ITEM.MAP;
			Close();
		}
	}

	public void GoExtraStage()
	{
		mSelectItem = SELECT_ITEM.EXTRASTAGE;
		Close();
	}

	public void OnSNSPushed(GameObject go)
	{
		if (!GetBusy() && mState.GetStatus() == STATE.MAIN)
		{
			// WAIT keeps the other buttons inactive until OnPostDialogClosed returns the dialog to
			// MAIN.
			mState.Reset(STATE.WAIT, true);
			GameObject gameObject = base.gameObject.transform.parent.gameObject;
			// The post dialog is created under this dialog's parent, as a sibling, and drawn 70
			// depth units above it.
			mPostDialog = Util.CreateGameObject("PostDialog", gameObject).AddComponent<PostDialog>();
			mPostDialog.SetClosedCallback(OnPostDialogClosed);
			mPostDialog.SetBaseDepth(mBaseDepth + 70);
		}
	}

	private void OnPostDialogClosed()
	{
		// The post dialog object is destroyed here and the reference cleared, so CloseSubDialogs
		// does not try to close it again.
		Object.Destroy(mPostDialog.gameObject);
		mPostDialog = null;
		mState.Change(STATE.MAIN);
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}

	public void SetEffectEnableCallBack(System.Action<bool> callback)
	{
		EffectEnableCallBack = callback;
	}

	public void DispExtraStageChanceDialog()
	{
		// The offer is shown in tutorial form until the player has played a treasure extra stage.
		bool isTutorial = !SingletonMonoBehaviour<GameMain>.Instance.mPlayer.IsPlayedTreasureExtraStage;
		ExtraStageChanceDialog extraStageChanceDialog = Util.CreateGameObject("ExtraStageChanceDialog", base.transform.parent.gameObject).AddComponent<ExtraStageChanceDialog>();
		extraStageChanceDialog.SetBaseDepth(mBaseDepth + 10);
		extraStageChanceDialog.Init(isTutorial);
		extraStageChanceDialog.SetEffectEnableCallBack(delegate(bool enable)
		{
			if (EffectEnableCallBack != null)
			{
				EffectEnableCallBack(enable);
			}
		});
		extraStageChanceDialog.SetClosedCallback(delegate(ExtraStageChanceDialog.SELECT_ITEM i)
		{
			// Accepting closes this dialog with EXTRASTAGE; declining clears the offer flag,
			// enables the buttons and returns to MAIN so the normal choices work.
			if (i == ExtraStageChanceDialog.SELECT_ITEM.POSITIVE)
			{
				mGame.mIsExtraStageTutorial = isTutorial;
				GoExtraStage();
			}
			else
			{
				mExtraStageChance = false;
				// mNextButton was assigned in BuildDialog whenever the offer flag was set, and
				// this path runs only with that flag set.
				mNextButton.SetButtonEnable(true);
				if (mReplayButton != null)
				{
					mReplayButton.SetButtonEnable(true);
				}
				mState.Reset(STATE.MAIN);
			}
		});
		// Moving to WAIT stops the GET and BOX_OPEN states from opening the offer dialog again on
		// the next frame.
		mState.Reset(STATE.WAIT);
	}

	private void TutorialStart(Def.TUTORIAL_INDEX index)
	{
		mGame.mTutorial.TutorialStart(index);
		// Only this tutorial index gets a message dialog; any other index is just registered with
		// the tutorial system.
		if (index == Def.TUTORIAL_INDEX.EXTRA_STAGE_FIRSTPLAY_END_PUZZLE_0)
		{
			TutorialStartSub_Message(index);
		}
	}

	private void TutorialStartSub_Message(Def.TUTORIAL_INDEX index)
	{
		TutorialMessageDialog tutorialMessageDialog = Util.CreateGameObject("TutMessageDialog", base.transform.parent.gameObject).AddComponent<TutorialMessageDialog>();
		// Offset, skip and next settings come from the tutorial table entry for this index.
		tutorialMessageDialog.Init(index, Def.TUTORIAL_START_DATA[(uint)index].dialogOfsY, -90f, Def.TUTORIAL_START_DATA[(uint)index].showSkip, Def.TUTORIAL_START_DATA[(uint)index].isNext());
		tutorialMessageDialog.SetBaseDepth(mBaseDepth + 10);
		tutorialMessageDialog.SetClosedCallback(OnTutorialFinished);
		tutorialMessageDialog.SetDarkFilterFlag(true);
	}

	public void OnTutorialFinished(Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem)
	{
		mGame.mTutorial.TutorialComplete(index);
		if (index == Def.TUTORIAL_INDEX.EXTRA_STAGE_FIRSTPLAY_END_PUZZLE_0)
		{
			// Ends the WAIT entered in STAR1 for the extra-stage tutorial, so the buttons become
			// usable.
			mState.Reset(STATE.MAIN);
		}
	}
}
