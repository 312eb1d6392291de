/*
 * Builds and runs the login lottery popup. Start creates a full-screen touch blocker, an upper
 * group holding the title and a lower group holding the description and the start, reward-list and
 * close buttons, plus a central animation, and slides both groups in from off-screen. Button
 * presses and the back key reach the owner only through the callbacks given to Init. LotteryStart
 * slides the groups out, plays a skippable spin and then the result animations, and DispReward
 * shows the prize window. The boolean flags endTweenUpper, endTweenUnder and onSkip are shared
 * between the coroutines and the handlers that set them, and each wait polls them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoginLotteryDialog : MonoBehaviour
{
	public enum Select
	{
		None,
		Play,
		Cancel
	}

	public enum TweenObjectType
	{
		upper_object,
		under_object
	}

	public enum BackKeyFunction
	{
		None,
		Cancel,
		Finish
	}

	public enum STATE
	{
		INIT,
		MAIN,
		WAIT
	}

	/// <summary>
	/// Chooses what Update does when the back key fires. It starts as None, so the key is ignored;
	/// Start sets Cancel and DispRewardCoroutine switches it to Finish once the prize window is up.
	/// </summary>
	private LoginLotteryDialog.BackKeyFunction mNowFuncKeyFnction;

	private bool IsAdMovieChance;

	private bool IsLoginBonusAfter;

	private BadgeAnimation mMainAnimation;

	private GameObject MoveUnderObject;

	private GameObject MoveUpperObject;

	private GameObject mResultDispObject;

	/// <summary>
	/// Cleared before a slide starts and set by TweenComplete; the WaitUntil calls in the slide
	/// coroutines poll these two flags.
	/// </summary>
	private bool endTweenUpper;

	private bool endTweenUnder;

	/// <summary>
	/// Set by the skip button and reset at the start of each spin, so a press from an earlier spin
	/// cannot cut a new one short.
	/// </summary>
	private bool onSkip;

	/// <summary>
	/// Sprite keys put into the spin animation's "change000" slot, indexed by rewardClass. Index 0
	/// is never read because LotteryStartCoroutine accepts only rewardClass &gt; 0.
	/// </summary>
	private readonly static string[] LotteryBallColorInAnim = new string[]
	{
		"0",
		"241",
		"243",
		"242",
		"244",
		"289"
	};

	/// <summary>
	/// How far off-screen the two groups wait: the upper group sits at +OutPosY and the lower group
	/// at -OutPosY. The distance is larger on 2:1 screens.
	/// </summary>
	private readonly int OutPosY = (Def.ScreenResolutionType != Def.ScreenResolution.Aspect2_1) ? 550 : 750;

	private int mBaseDepth;

	private Action<LoginLotteryDialog.Select> mSelectedEvent;

	private Action mClosedEvent;

	private Action mRewardListButtonEvent;

	protected StatusManager<LoginLotteryDialog.STATE> mState = new StatusManager<LoginLotteryDialog.STATE>(LoginLotteryDialog.STATE.INIT);

	/// <summary>
	/// Stores the settings and callbacks that Start reads, so it must run before the component's
	/// first frame. Any callback may be null, because each handler checks for null before calling
	/// it.
	/// </summary>
	public void Init(int depth, bool adMovieChance, bool isLoginBonusAfter, Action closedEvent, Action<LoginLotteryDialog.Select> selectedEvent, Action rewardListButtonEvent)
	{
		this.mBaseDepth = depth;
		this.IsAdMovieChance = adMovieChance;
		this.mSelectedEvent = selectedEvent;
		this.mClosedEvent = closedEvent;
		this.mRewardListButtonEvent = rewardListButtonEvent;
		this.IsLoginBonusAfter = isLoginBonusAfter;
	}

	private void Start()
	{
		JALTAROImage image = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage image2 = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		JALTAROImage image3 = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEMAPHUD);
		JALTAROImage image4 = SDGraphics.LoadImage(Res.IMAGE.MAPHUD);
		// A 3000×3000 collider at the base depth covers the screen, so touches cannot reach UI
		// behind the dialog.
		UIWidget uiwidget = Util.CreateGameObject("Colider", base.gameObject).AddComponent<UIWidget>();
		uiwidget.depth = this.mBaseDepth;
		BoxCollider boxCollider = uiwidget.gameObject.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(3000f, 3000f, 1f);
		this.MoveUnderObject = Util.CreateGameObject("MoveUnderObject", base.gameObject);
		this.MoveUpperObject = Util.CreateGameObject("MoveUpperObject", base.gameObject);
		// Both groups start off-screen, and the MainPartsInOut(true) call at the end of Start
		// slides them to y 0.
		this.MoveUnderObject.transform.localPosition = new Vector3(0f, (float)(-(float)this.OutPosY), 0f);
		this.MoveUpperObject.transform.localPosition = new Vector3(0f, (float)this.OutPosY, 0f);
		UISprite uisprite = Util.CreateSprite("Title", this.MoveUpperObject.gameObject, image3);
		Util.SetSpriteInfo(uisprite, (!this.IsAdMovieChance) ? "18" : "19", this.mBaseDepth + 1, new Vector3(0f, 490f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		Dictionary<string, string> changeImageDict = new Dictionary<string, string>();
		GameObject gameObject = Util.CreateGameObject("LotteryMain", base.gameObject);
		this.mMainAnimation = gameObject.AddComponent<BadgeAnimation>();
		this.mMainAnimation._sprite.depth = this.mBaseDepth + 1;
		SsAnimation anim = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.LOGINLOTTERY_IDLE);
		this.mMainAnimation.ChangeAnime(anim, image2, changeImageDict, 0, null);
		this.mMainAnimation.transform.localPosition = new Vector3(0f, 0f, 0f);
		UISprite uisprite2 = Util.CreateSprite("TextBack", this.MoveUnderObject.gameObject, image4);
		// In the ad variant, the text back is taller (265 instead of 215) and lower (-145 instead
		// of -130) to make room for the second description label.
		Util.SetSpriteInfo(uisprite2, "59", this.mBaseDepth + 2, new Vector3(0f, (float)((!this.IsAdMovieChance) ? -130 : -145), 0f), Vector3.one, false, UIWidget.Pivot.Center);
		uisprite2.type = UIBasicSprite.Type.Sliced;
		uisprite2.SetDimensions(515, (!this.IsAdMovieChance) ? 215 : 265);
		UIFont atlasFont = SDGraphics.LoadFont();
		UILabel uilabel = Util.CreateLabel("Desc", uisprite2.gameObject, atlasFont);
		Util.SetLabelInfo(uilabel, (!this.IsAdMovieChance) ? Localization.Get("LoginLottery_MainDialog_Desc") : Localization.Get("LoginLottery_MainDialog_AD_Desc"), this.mBaseDepth + 3, new Vector3(0f, (float)((!this.IsAdMovieChance) ? 0 : 50), 0f), 24, 0, 0, UIWidget.Pivot.Center);
		uilabel.color = Def.DEFAULT_MESSAGE_COLOR;
		uilabel.spacingX = 1;
		uilabel.spacingY = 3;
		if (this.IsAdMovieChance)
		{
			uilabel = Util.CreateLabel("Desc", uisprite2.gameObject, atlasFont);
			Util.SetLabelInfo(uilabel, Localization.Get("LoginLotteryMovie_Desc_Bottom"), this.mBaseDepth + 3, new Vector3(0f, -50f, 0f), 20, 0, 0, UIWidget.Pivot.Center);
			uilabel.color = Def.DEFAULT_MESSAGE_COLOR;
			uilabel.spacingX = 1;
			uilabel.spacingY = 2;
		}
		// The ad variant uses a different atlas, sprite and height for the start button.
		UIImageButton uiimageButton = Util.CreateJellyImageButton("ButtonStart", this.MoveUnderObject.gameObject, (!this.IsAdMovieChance) ? image3 : image);
		string key = (!this.IsAdMovieChance) ? "20" : "126";
		Util.SetImageButtonInfo(uiimageButton, key, key, key, this.mBaseDepth + 1, Vector3.zero, Vector3.one);
		Util.AddImageButtonMessage(uiimageButton, base.gameObject, "OnStartPushed", UIButtonMessage.Trigger.OnClick);
		uiimageButton.gameObject.transform.localPosition = new Vector3(0f, (float)((!this.IsAdMovieChance) ? -320 : -360), 0f);
		UIImageButton uiimageButton2 = Util.CreateJellyImageButton("RewardList", this.MoveUnderObject.gameObject, image3);
		Util.SetImageButtonInfo(uiimageButton2, "22", "22", "22", this.mBaseDepth + 1, Vector3.zero, Vector3.one);
		Util.AddImageButtonMessage(uiimageButton2, base.gameObject, "OnRewardListButtonPushed", UIButtonMessage.Trigger.OnClick);
		uiimageButton2.gameObject.transform.localPosition = new Vector3(-180f, -520f, 0f);
		UIImageButton uiimageButton3 = Util.CreateJellyImageButton("Close", this.MoveUnderObject.gameObject, image);
		Util.SetImageButtonInfo(uiimageButton3, "158", "158", "158", this.mBaseDepth + 1, Vector3.zero, Vector3.one);
		Util.AddImageButtonMessage(uiimageButton3, base.gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
		uiimageButton3.gameObject.transform.localPosition = new Vector3(180f, -520f, 0f);
		// Until a prize is shown, the back key behaves like the close button.
		this.mNowFuncKeyFnction = LoginLotteryDialog.BackKeyFunction.Cancel;
		// The JellyDialog is added to the LotteryMain animation object, so only that object plays
		// the opening motion.
		JellyDialog jellyDialog = gameObject.AddComponent<JellyDialog>();
		jellyDialog.Open(false);
		// When the dialog follows the login bonus, an extra animation plays once in the upper
		// group together with a sound effect.
		if (this.IsLoginBonusAfter)
		{
			UISsSprite uisssprite = Util.CreateGameObject("Snoopy", this.MoveUpperObject).AddComponent<UISsSprite>();
			uisssprite.Animation = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.LOGINLOTTERY_CHANCE);
			uisssprite.depth = this.mBaseDepth + 3;
			uisssprite.PlayCount = 1;
			uisssprite.Play();
			SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_UNLOCK, 3, 1f);
		}
		base.StartCoroutine(this.MainPartsInOut(true));
	}

	/// <summary>
	/// Each frame, a back-key trigger is sent to the cancel or finish handler with a null sender;
	/// None does nothing.
	/// </summary>
	private void Update()
	{
		if (SingletonMonoBehaviour<GameMain>.Instance.mBackKeyTrg)
		{
			switch (this.mNowFuncKeyFnction)
			{
			case LoginLotteryDialog.BackKeyFunction.Cancel:
				this.OnCancelPushed(null);
				break;
			case LoginLotteryDialog.BackKeyFunction.Finish:
				this.OnFinishPushed(null);
				break;
			}
		}
	}

	/// <summary>
	/// Runs the spin and result sequence as a coroutine and returns at once; compleateLotteryFunc
	/// is called partway through.
	/// </summary>
	public void LotteryStart(int rewardClass, Action compleateLotteryFunc)
	{
		base.StartCoroutine(this.LotteryStartCoroutine(rewardClass, compleateLotteryFunc));
	}

	/// <summary>
	/// Slides the two groups in (isIn true) or out together over 0.7 s. Each iTween reports back
	/// through TweenComplete with its own type, and the coroutine resumes only when both flags are
	/// set.
	/// </summary>
	private IEnumerator MainPartsInOut(bool isIn)
	{
		// Groups are activated before sliding in so they are visible during the tween.
		if (isIn)
		{
			NGUITools.SetActive(this.MoveUnderObject, true);
			NGUITools.SetActive(this.MoveUpperObject, true);
		}
		this.endTweenUpper = false;
		this.endTweenUnder = false;
		// Example with OutPosY 550: sliding out sends the lower group to -550 and, a few lines
		// below, the upper group to +550, which are the positions Start gave them.
		Vector3 _topos = new Vector3(0f, (float)((!isIn) ? (-(float)this.OutPosY) : 0), 0f);
		iTween.EaseType _easetype = iTween.EaseType.easeInOutBack;
		iTween.LoopType _looptype = iTween.LoopType.none;
		float _time = 0.7f;
		iTween.Stop(base.gameObject);
		Hashtable moveHash = new Hashtable();
		moveHash.Add("islocal", true);
		moveHash.Add("position", _topos);
		moveHash.Add("easeType", _easetype);
		moveHash.Add("loopType", _looptype);
		moveHash.Add("time", _time);
		moveHash.Add("oncomplete", "TweenComplete");
		moveHash.Add("oncompletetarget", base.gameObject);
		moveHash.Add("oncompleteparams", LoginLotteryDialog.TweenObjectType.under_object);
		iTween.MoveTo(this.MoveUnderObject, moveHash);
		_topos = new Vector3(0f, (float)((!isIn) ? this.OutPosY : 0), 0f);
		moveHash = new Hashtable();
		moveHash.Add("islocal", true);
		moveHash.Add("position", _topos);
		moveHash.Add("easeType", _easetype);
		moveHash.Add("loopType", _looptype);
		moveHash.Add("time", _time);
		moveHash.Add("oncomplete", "TweenComplete");
		moveHash.Add("oncompletetarget", base.gameObject);
		moveHash.Add("oncompleteparams", LoginLotteryDialog.TweenObjectType.upper_object);
		iTween.MoveTo(this.MoveUpperObject, moveHash);
		yield return new WaitUntil(() => this.endTweenUpper && this.endTweenUnder);
		// After sliding out, the groups are deactivated so they stay hidden.
		if (!isIn)
		{
			NGUITools.SetActive(this.MoveUnderObject, false);
			NGUITools.SetActive(this.MoveUpperObject, false);
		}
		yield break;
	}

	/// <summary>
	/// Drops the prize window to y -660 over 0.3 s. It depends on DispRewardCoroutine having set
	/// mResultDispObject. Only endTweenUnder is waited on, because this single tween reports as
	/// under_object.
	/// </summary>
	private IEnumerator ResultPartsOut()
	{
		this.endTweenUpper = false;
		this.endTweenUnder = false;
		Vector3 _topos = new Vector3(0f, -660f, 0f);
		iTween.EaseType _easetype = iTween.EaseType.easeInBack;
		iTween.LoopType _looptype = iTween.LoopType.none;
		float _time = 0.3f;
		iTween.Stop(base.gameObject);
		Hashtable moveHash = new Hashtable();
		moveHash.Add("islocal", true);
		moveHash.Add("position", _topos);
		moveHash.Add("easeType", _easetype);
		moveHash.Add("loopType", _looptype);
		moveHash.Add("time", _time);
		moveHash.Add("oncomplete", "TweenComplete");
		moveHash.Add("oncompletetarget", base.gameObject);
		moveHash.Add("oncompleteparams", LoginLotteryDialog.TweenObjectType.under_object);
		iTween.MoveTo(this.mResultDispObject, moveHash);
		yield return new WaitUntil(() => this.endTweenUnder);
		yield break;
	}

	/// <summary>
	/// A rewardClass of 0 or 1 counts as a big win; 2 and above is a normal win. The sequence is:
	/// slide the groups out, add a skip button, play the spin until it ends or is skipped, play the
	/// win sound, call compleateLotteryFunc, play the result-in animation, then switch to the
	/// looping result idle animation. compleateLotteryFunc is called without a null check, so it
	/// must be non-null.
	/// </summary>
	public IEnumerator LotteryStartCoroutine(int rewardClass, Action compleateLotteryFunc)
	{
		bool IsBigWin = rewardClass <= 1;
		yield return base.StartCoroutine(this.MainPartsInOut(false));
		this.onSkip = false;
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage atlas_Anim = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		UIImageButton Skip = Util.CreateJellyImageButton("ButtonSkip", base.gameObject, atlas);
		Util.SetImageButtonInfo(Skip, "105", "105", "105", this.mBaseDepth + 1, Vector3.zero, Vector3.one);
		Util.AddImageButtonMessage(Skip, base.gameObject, "OnSkipPushed", UIButtonMessage.Trigger.OnClick);
		Skip.gameObject.transform.localPosition = new Vector3(0f, -330f, 0f);
		Dictionary<string, string> changeImageDict = new Dictionary<string, string>();
		// Example: rewardClass 3 puts LotteryBallColorInAnim[3] into the slot. A rewardClass of 0,
		// or of 6 and above, leaves the dictionary empty, so the animation keeps its own image.
		if (rewardClass > 0 && rewardClass < LoginLotteryDialog.LotteryBallColorInAnim.Length)
		{
			changeImageDict["change000"] = LoginLotteryDialog.LotteryBallColorInAnim[rewardClass];
		}
		SsAnimation animation = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.LOGINLOTTERY_TURN);
		bool onEndTurnAnim = false;
		// The spin runs with 1 and a callback that sets onEndTurnAnim, which the wait below polls.
		// The idle animation in Start used 0 and no callback.
		this.mMainAnimation.ChangeAnime(animation, atlas_Anim, changeImageDict, 1, delegate(UISsSprite sp)
		{
			onEndTurnAnim = true;
		});
		SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_ROTTERY_ROLL, 3, 1f);
		yield return new WaitUntil(() => onEndTurnAnim || this.onSkip);
		// A skip cuts off the roll sound on channel 3 before the win sound plays on the same
		// channel.
		if (this.onSkip)
		{
			SingletonMonoBehaviour<GameMain>.Instance.Sound.StopSe(3);
		}
		UnityEngine.Object.Destroy(Skip.gameObject);
		if (!IsBigWin)
		{
			SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_ROTTERY_WIN, 3, 1f);
		}
		else
		{
			SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_ROTTERY_BIGWIN, 3, 1f);
		}
		compleateLotteryFunc.Invoke();
		animation = SDGraphics.LoadAnimation((!IsBigWin) ? Res.ANIMATION_INDEX.LOGINLOTTERY_RESULTA_IN : Res.ANIMATION_INDEX.LOGINLOTTERY_RESULTB_IN);
		onEndTurnAnim = false;
		// The result-in animation has no skip check; the coroutine waits for it to finish.
		this.mMainAnimation.ChangeAnime(animation, atlas_Anim, changeImageDict, 1, delegate(UISsSprite sp)
		{
			onEndTurnAnim = true;
		});
		yield return new WaitUntil(() => onEndTurnAnim);
		animation = SDGraphics.LoadAnimation((!IsBigWin) ? Res.ANIMATION_INDEX.LOGINLOTTERY_RESULTA_IDLE : Res.ANIMATION_INDEX.LOGINLOTTERY_RESULTB_IDLE);
		this.mMainAnimation.ChangeAnime(animation, atlas_Anim, changeImageDict, 0, null);
		yield break;
	}

	public void OnSkipPushed(GameObject go)
	{
		this.onSkip = true;
	}

	/// <summary>
	/// Builds and opens the prize window for the given rewards; rewardClass is passed to
	/// DispRewardCoroutine, which does not use it.
	/// </summary>
	public void DispReward(LoginLotteryReserveSaveData item, LoginLotteryReserveSaveData omakeItem, int rewardClass)
	{
		base.StartCoroutine(this.DispRewardCoroutine(item, omakeItem, rewardClass));
	}

	/// <summary>
	/// Builds the prize panel shared by this dialog and LoginLotteryRewardConfirmDialog. It is
	/// created at 1% scale, so callers either open a JellyDialog on it or reset the scale
	/// themselves. item must be non-null; omakeItem may be null and, when present, switches to a
	/// two-item layout.
	/// </summary>
	public static GameObject CreateRewardWindow(GameObject parent, LoginLotteryReserveSaveData item, LoginLotteryReserveSaveData omakeItem, int baseDepth)
	{
		GameObject ojb = Util.CreateGameObject("ScaleObject", parent);
		ojb.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
		ojb.transform.localPosition = new Vector3(0f, -263f, 0f);
		JALTAROImage atlasM = SDGraphics.LoadImage(Res.IMAGE.MAPHUD);
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlasM2 = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEMAPHUD);
		UISprite uisprite = Util.CreateSprite("TextBack2", ojb.gameObject, atlasM);
		Util.SetSpriteInfo(uisprite, "60", baseDepth + 2, new Vector3(0f, 50f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		uisprite.type = UIBasicSprite.Type.Sliced;
		uisprite.SetDimensions(515, 300);
		UISprite parent2 = Util.CreateSprite("Rewardtitle", uisprite.gameObject, atlasM2);
		Util.SetSpriteInfo(parent2, "25", baseDepth + 4, new Vector3(0f, 80f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		bool flag = omakeItem != null;
		// A GiftKind of 4 with a GiftItemKind of 7 is shown as a number of minutes; a nonzero
		// DailyBonusType gets the daily-bonus texts instead.
		bool flag2 = item.GiftKind == 4 && item.GiftItemKind == 7;
		bool flag3 = item.DailyBonusType != 0;
		string text = string.Empty;
		string key = "0";
		Res.IMAGE img;
		// DailyBonusType 2 has no item icon; only the continue-count text is shown, centered.
		if (item.DailyBonusType != 2)
		{
			SingletonMonoBehaviour<GameMain>.Instance.Gift.GetItemName(item.GiftKind, item.GiftItemKind, item.ItemID, item.Quantity, out text, out key, out img);
			JALTAROImage atlasH = SDGraphics.LoadImage(img);
			UISprite uisprite2 = Util.CreateSprite("ItemImage", uisprite.gameObject, atlasH);
			Util.SetSpriteInfo(uisprite2, key, baseDepth + 4, new Vector3((!flag) ? -52 : -104, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			uisprite2.SetDimensions(70, 70);
		}
		UIFont fontUI = SDGraphics.LoadFont();
		UILabel uilabel = Util.CreateLabel("ItemNum", uisprite.gameObject, fontUI);
		string text2;
		if (flag3)
		{
			if (item.DailyBonusType != 2)
			{
				text2 = string.Format(Localization.Get("LoginLottery_DailyBonusCount"), item.Quantity);
			}
			else
			{
				text2 = string.Format(Localization.Get("LoginLottery_DailyBonusContinueCount"), item.Quantity);
			}
		}
		else if (flag2)
		{
			text2 = string.Format(Localization.Get("Generic_Minute"), item.Quantity);
		}
		else
		{
			text2 = Localization.Get("Mark_Mul") + item.Quantity;
		}
		// Label x positions: 38 next to a single icon, 0 for DailyBonusType 2, and -34 whenever a
		// bonus item is present, which overrides both. Example with a bonus item: main icon at
		// -104 and its count at -34, bonus icon at 54 and its count at 116.
		float x = 38f;
		if (item.DailyBonusType == 2)
		{
			x = 0f;
		}
		if (flag)
		{
			x = -34f;
		}
		Util.SetLabelInfo(uilabel, text2, baseDepth + 3, new Vector3(x, 0f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
		uilabel.color = Def.DEFAULT_MESSAGE_COLOR;
		uilabel.spacingX = 1;
		uilabel.spacingY = 3;
		if (flag)
		{
			// This overload returns no atlas, so the bonus icon is always drawn from the HUD
			// atlas.
			SingletonMonoBehaviour<GameMain>.Instance.Gift.GetItemName(omakeItem.GiftKind, omakeItem.GiftItemKind, omakeItem.ItemID, omakeItem.Quantity, out text, out key);
			UISprite uisprite3 = Util.CreateSprite("ItemImage", uisprite.gameObject, atlas);
			Util.SetSpriteInfo(uisprite3, key, baseDepth + 4, new Vector3(54f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			uisprite3.SetDimensions(70, 70);
			uilabel = Util.CreateLabel("ItemNum", uisprite.gameObject, fontUI);
			Util.SetLabelInfo(uilabel, Localization.Get("Mark_Mul") + omakeItem.Quantity, baseDepth + 3, new Vector3(116f, 0f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
			uilabel.color = Def.DEFAULT_MESSAGE_COLOR;
			uilabel.spacingX = 1;
			uilabel.spacingY = 3;
		}
		uilabel = Util.CreateLabel("BottomDesc", uisprite.gameObject, fontUI);
		// The bottom note follows the same priority as the count text: daily bonus first, then the
		// minutes-type item, which adds the general notice under its own when a bonus item exists.
		if (flag3)
		{
			text2 = string.Format(Localization.Get("LoginLottery_FreeBoosterDesc"), item.Quantity);
		}
		else if (flag2)
		{
			text2 = Localization.Get("LoginLottery_RewardNotice2");
			if (flag)
			{
				text2 = text2 + "\n" + Localization.Get("LoginLottery_RewardNotice1");
			}
		}
		else
		{
			text2 = Localization.Get("LoginLottery_RewardNotice1");
		}
		Util.SetLabelInfo(uilabel, text2, baseDepth + 3, new Vector3(0f, -76f, 0f), 20, 0, 0, UIWidget.Pivot.Center);
		uilabel.color = Def.DEFAULT_MESSAGE_COLOR;
		uilabel.spacingX = 1;
		uilabel.spacingY = 2;
		return ojb;
	}

	/// <summary>
	/// Adds a close button that calls OnFinishPushed, switches the back key to Finish and opens the
	/// window with a jelly motion. It stores the window for ResultPartsOut. It never yields before
	/// finishing, so everything happens on the first step.
	/// </summary>
	public IEnumerator DispRewardCoroutine(LoginLotteryReserveSaveData item, LoginLotteryReserveSaveData omakeItem, int rewardClass)
	{
		GameObject reward = LoginLotteryDialog.CreateRewardWindow(base.gameObject, item, omakeItem, this.mBaseDepth);
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIImageButton uiimageButton = Util.CreateJellyImageButton("Close", reward.gameObject, atlas);
		Util.SetImageButtonInfo(uiimageButton, "6", "6", "6", this.mBaseDepth + 1, Vector3.zero, Vector3.one);
		Util.AddImageButtonMessage(uiimageButton, base.gameObject, "OnFinishPushed", UIButtonMessage.Trigger.OnClick);
		uiimageButton.gameObject.transform.localPosition = new Vector3(0f, -150f, 0f);
		this.mNowFuncKeyFnction = LoginLotteryDialog.BackKeyFunction.Finish;
		JellyDialog jellyDialog = reward.AddComponent<JellyDialog>();
		jellyDialog.Open(false);
		this.mResultDispObject = reward;
		yield break;
	}

	/// <summary>
	/// Called by iTween through the oncomplete settings with the oncompleteparams value; any type
	/// other than upper_object counts as the lower group.
	/// </summary>
	public void TweenComplete(LoginLotteryDialog.TweenObjectType type)
	{
		if (type == LoginLotteryDialog.TweenObjectType.upper_object)
		{
			this.endTweenUpper = true;
		}
		else
		{
			this.endTweenUnder = true;
		}
	}

	public void Close(Action completeFunc)
	{
		base.StartCoroutine(this.CloseCoroutine(completeFunc));
	}

	/// <summary>
	/// A new JellyDialog on the root plays the closing motion. completeFunc runs after the motion
	/// and before the root is destroyed, so the dialog still exists while the callback runs.
	/// </summary>
	public IEnumerator CloseCoroutine(Action completeFunc)
	{
		JellyDialog jelly = base.gameObject.AddComponent<JellyDialog>();
		jelly.Close();
		yield return new WaitUntil(() => jelly.IsMoveFinished());
		if (completeFunc != null)
		{
			completeFunc.Invoke();
		}
		UnityEngine.Object.Destroy(base.gameObject);
		yield break;
	}

	/// <summary>
	/// Called by the start button; it only reports Play to the owner, which decides whether to call
	/// LotteryStart.
	/// </summary>
	public void OnStartPushed(GameObject go)
	{
		if (this.mSelectedEvent != null)
		{
			this.mSelectedEvent.Invoke(LoginLotteryDialog.Select.Play);
		}
	}

	/// <summary>
	/// Reached from the close button or from the back key with a null sender.
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		if (this.mSelectedEvent != null)
		{
			this.mSelectedEvent.Invoke(LoginLotteryDialog.Select.Cancel);
		}
	}

	public void OnFinishPushed(GameObject go)
	{
		if (this.mClosedEvent != null)
		{
			this.mClosedEvent.Invoke();
		}
	}

	/// <summary>
	/// Unlike the other handlers, this one takes no sender argument.
	/// </summary>
	public void OnRewardListButtonPushed()
	{
		if (this.mRewardListButtonEvent != null)
		{
			this.mRewardListButtonEvent.Invoke();
		}
	}
}
