/*
 * Shows an offer to spend gems on extra cookies on top of a cookie gain that has already been
 * computed, and carries out the spend when the player accepts. Init supplies the gain data,
 * tutorial state and callbacks that BuildDialog and the button handlers read, so it has to run
 * before the dialog is built. A double-up press takes one of three paths. It charges the Dollar
 * balance, or skips the charge during the tutorial; then it adds cookies, saves, logs to the
 * server, fires the double-up callback and closes. If the balance is short, it opens a
 * ConfirmDialog and possibly a PurchaseDialog while the state sits in WAIT. Each closing path
 * nulls the other path's callback, so a close runs at most one of them.
 */
using UnityEngine;

public class CookieDoubleUpDialog : DialogBase
{
	public enum SELECT_ITEM
	{
		CANCEL = 0,
		DOUBLEUP = 1
	}

	public enum STATE
	{
		MAIN = 0,
		WAIT = 1
	}

	public const int CookieLimitAttentionPer = 90;

	/// <summary>
	/// Source of both displayed totals, the gem price and the number of cookies the purchase adds;
	/// set by Init.
	/// </summary>
	private ChocoChipCookieGainData mCookieGainData;

	/// <summary>
	/// Kept so OnPurchaseDialogClosed can recolour the price after the balance may have changed.
	/// </summary>
	private UILabel mPriceLabel;

	/// <summary>
	/// Tutorial object shared with the CookieGainDialog that opened this one; BuildDialog also
	/// stores this dialog's confirm button in it.
	/// </summary>
	private CookieGainTutorial mTutFlags;

	private System.Action<bool> mEnableWinEffectCallBack;

	/// <summary>
	/// Run from OnCloseFinished on the cancel path; the purchase path sets it to null so it does
	/// not also run.
	/// </summary>
	private System.Action mCancelmClosedEvent;

	/// <summary>
	/// Invoked as soon as a purchase goes through, before Close; OnCloseFinished clears it.
	/// </summary>
	private System.Action mDoubleUpChoiceCloseEvent;

	/// <summary>
	/// WAIT while a ConfirmDialog or PurchaseDialog is open; the cancel handler and the purchase
	/// step act only in MAIN.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
		// The state machine advances whether or not the dialog is busy, because both branches call
		// the same update.
		if (!GetBusy())
		{
			mState.Update();
		}
		else
		{
			mState.Update();
		}
	}

	public override void BuildDialog()
	{
		JALTAROImage anim = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		JALTAROImage bonusImg = SDGraphics.LoadImage(Res.IMAGE.PUZZLEHUD);
		JALTAROImage localize = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont font = SDGraphics.LoadFont();
		string title = string.Empty;
		// Two cookie rows share the x offsets below: the upper row, at y -145, shows the
		// map-bonused total, and the lower row, at y -310, shows the gem-bonused total the
		// purchase would give.
		InitDialogFrame(DIALOG_SIZE.LARGE, DIALOG_STYLE.NONTITLED, title, 0f, "61");
		UISprite titleSprite = Util.CreateSprite("TitleText", base.gameObject, localize);
		Util.SetSpriteInfo(titleSprite, "154", mBaseDepth + 2, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		UnityEngine.Color numColor = new UnityEngine.Color(0.23137255f, 0.2f, 0.16078432f);
		float bubble_space = -145f;
		float sepPosY = -310f;
		float dupOKButtonPos = -505f;
		float xoffset = -30f;
		float distOKButtonPos = 0f;
		float xnum_offset = 160f;
		float xpiece_offset = 180f;
		UISprite sprite = Util.CreateSprite("innerBg", base.gameObject, anim);
		Util.SetSpriteInfo(sprite, "84", mBaseDepth + 2, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Top);
		sprite.gameObject.transform.localPosition = new Vector3(0f, -65f, 0f);
		sprite.SetDimensions(508, 330);
		sprite.type = UIBasicSprite.Type.Sliced;
		UISprite cookieImage = Util.CreateSprite("cookieImage", base.gameObject, bonusImg);
		Util.SetSpriteInfo(cookieImage, "3", mBaseDepth + 4, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		cookieImage.gameObject.transform.localPosition = new Vector3(xoffset, bubble_space, 0f);
		NumberImageString numberImageString = Util.CreateGameObject("GainCookieNum", base.gameObject).AddComponent<NumberImageString>();
		numberImageString.Init(4, mCookieGainData.mMapBonusedTotalGainCookieNum, mBaseDepth + 4, 1.1f, UIWidget.Pivot.Right);
		numberImageString.transform.localPosition = new Vector3(xnum_offset, bubble_space, 0f);
		numberImageString.SetColor(numColor);
		UILabel lb = Util.CreateLabel("Piece", base.gameObject, font);
		Util.SetLabelInfo(lb, Localization.Get("SeasonEvent5_Piece"), mBaseDepth + 4, new Vector3(xpiece_offset, bubble_space, 0f), 25);
		SetDialogLabelEffect(lb);
		UISprite sepline = Util.CreateSprite("sepline", base.gameObject, bonusImg);
		Util.SetSpriteInfo(sepline, "5", mBaseDepth + 4, new Vector3(65f, -220f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		cookieImage = Util.CreateSprite("cookieImage", base.gameObject, bonusImg);
		Util.SetSpriteInfo(cookieImage, "3", mBaseDepth + 4, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		cookieImage.gameObject.transform.localPosition = new Vector3(xoffset, sepPosY, 0f);
		float scale = 1.3f;
		// Totals of 1000 or more are drawn smaller; for example, 1200 is drawn at 1.1 and 999 at
		// 1.3.
		if (mCookieGainData.mGemBonusedTotalGainCookieNum > 999)
		{
			scale = 1.1f;
		}
		numberImageString = Util.CreateGameObject("TotalCookieNum", base.gameObject).AddComponent<NumberImageString>();
		numberImageString.Init(4, mCookieGainData.mGemBonusedTotalGainCookieNum, mBaseDepth + 4, scale, UIWidget.Pivot.Right);
		numberImageString.transform.localPosition = new Vector3(xnum_offset, sepPosY, 0f);
		numberImageString.SetColor(numColor);
		UILabel uILabel = Util.CreateLabel("Piece", base.gameObject, font);
		Util.SetLabelInfo(uILabel, Localization.Get("SeasonEvent5_Piece"), mBaseDepth + 4, new Vector3(xpiece_offset, sepPosY, 0f), 25);
		SetDialogLabelEffect(uILabel);
		uILabel = Util.CreateLabel("Piece", base.gameObject, font);
		// Sits 80 units above the button row, at y -505 + 80 = -425.
		Util.SetLabelInfo(uILabel, Localization.Get("SeasonEvent5_DUP_Desc"), mBaseDepth + 4, new Vector3(0f, dupOKButtonPos + 80f, 0f), 25);
		SetDialogLabelEffect(uILabel);
		UISprite woodStock = Util.CreateSprite("woodStock", base.gameObject, bonusImg);
		Util.SetSpriteInfo(woodStock, "2", mBaseDepth + 4, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		// Placed beside the lower total, at y -310 + 80 = -230.
		woodStock.gameObject.transform.localPosition = new Vector3(-170f, sepPosY + 80f, 0f);
		UIImageButton uIImageButton = Util.CreateJellyImageButton("ButtonDoubleUp", base.gameObject, localize);
		Util.SetImageButtonInfo(uIImageButton, "155", "155", "155", mBaseDepth + 4, new Vector3(distOKButtonPos, dupOKButtonPos, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnDoubleUpPushed", UIButtonMessage.Trigger.OnClick);
		uILabel = Util.CreateLabel("Gem", uIImageButton.gameObject, font);
		int num = mCookieGainData.mGemBonusPrice;
		// The tutorial purchase is free in OnDoubleUpPushed, so the label shows 0 to match.
		if (mTutFlags.mbTutorial)
		{
			num = 0;
		}
		Util.SetLabelInfo(uILabel, string.Empty + num, mBaseDepth + 4, new Vector3(116f, 3f, 0f), 30, 0, 0, UIWidget.Pivot.Right);
		SetDialogLabelEffect(uILabel);
		// A price the player cannot afford is drawn in red; OnPurchaseDialogClosed repeats this
		// check after a possible top-up.
		if (!mTutFlags.mbTutorial && mCookieGainData.mGemBonusPrice > mGame.mPlayer.Dollar)
		{
			uILabel.color = new UnityEngine.Color(1f, 0.1f, 0.1f);
		}
		mPriceLabel = uILabel;
		// Lets the tutorial refer to the confirm button.
		mTutFlags.mConfirmButton = uIImageButton;
		CreateCancelButton("OnCancelPushed");
		JALTAROImage image = SDGraphics.LoadImage(Res.IMAGE.FADE);
		// A 3000x3000 translucent sprite at the base depth, with a collider, so touches outside
		// the frame land on it.
		UISprite uISprite = Util.CreateSprite("Filter", base.gameObject, image);
		Util.SetSpriteInfo(uISprite, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		uISprite.type = UIBasicSprite.Type.Sliced;
		uISprite.SetDimensions(3000, 3000);
		uISprite.color = new UnityEngine.Color(0f, 0f, 0f, 0.35f);
		NGUITools.AddWidgetCollider(uISprite.gameObject);
	}

	/// <summary>
	/// closedEvent is the cancel outcome and doubleUpEvent is the purchase outcome; enableWinEffect
	/// is toggled around the PurchaseDialog.
	/// </summary>
	public void Init(System.Action closedEvent, System.Action doubleUpEvent, System.Action<bool> enableWinEffect, ChocoChipCookieGainData data, CookieGainTutorial tut)
	{
		mCancelmClosedEvent = closedEvent;
		mDoubleUpChoiceCloseEvent = doubleUpEvent;
		mEnableWinEffectCallBack = enableWinEffect;
		mCookieGainData = data;
		mTutFlags = tut;
	}

	public override void OnOpenFinished()
	{
		// When the tutorial allows the double-up step, that step is finished as soon as this
		// dialog is open.
		if (mTutFlags.mAllowDoubleUp)
		{
			mTutFlags.FinishTutorial();
		}
	}

	public override void OnCloseFinished()
	{
		if (mCancelmClosedEvent != null)
		{
			// Only the cancel callback can still be set here, because the purchase path nulls it;
			// clearing the other one keeps a later call from firing it.
			mCancelmClosedEvent();
			mDoubleUpChoiceCloseEvent = null;
		}
		Object.Destroy(base.gameObject);
	}

	public override void OnBackKeyPress()
	{
		// The back key follows the same guards as the cancel button.
		OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		// Cancel is ignored while a sub-dialog is open, while busy, and during the tutorial, so
		// the tutorial can only end by confirming.
		if (mState.GetStatus() != STATE.MAIN || mTutFlags.mbTutorial || GetBusy())
		{
			return;
		}
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE, -1, 1f);
		Close();
	}

	public void OnDoubleUpPushed(GameObject go)
	{
		// True only for the free tutorial purchase.
		bool flag = false;
		if (GetBusy())
		{
			return;
		}
		if (mTutFlags.mbTutorial)
		{
			// During the tutorial, presses do nothing until the tutorial allows confirming.
			if (!mTutFlags.mAllowConfirm)
			{
				return;
			}
			mTutFlags.FinishTutorial();
			flag = true;
		}
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		// For example, with a balance of 50 and a price of 30 the purchase goes ahead; with a
		// balance of 20 it falls through to the ConfirmDialog below. The tutorial flag skips the
		// check.
		if (mGame.mPlayer.Dollar >= mCookieGainData.mGemBonusPrice || flag)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE, -1, 1f);
			// Read before SubDollar so that CramSpendGem gets the balance from before the spend.
			int masterCurrency = mGame.mPlayer.MasterCurrency;
			if (!flag)
			{
				mGame.mPlayer.SubDollar(mCookieGainData.mGemBonusPrice);
			}
			else
			{
				// Marking the tutorial complete stops CookieGainDialog.OnOpenFinished from
				// starting it again.
				mGame.mPlayer.Event5SaveData.TutorialComplete(Event5SaveData.TUTORIAL_INDEX.COOKIEGEMBONUS);
			}
			// Cookies are added and saved before the server log, so the log carries the updated
			// cookie count.
			SingletonMonoBehaviour<GameMain>.Instance.mPlayer.AddChocoChipCookie(mCookieGainData.mGemBonusAddCookieNum);
			mGame.Save();
			int currentLevel = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel;
			int mEventId = mGame.mEventId;
			ServerCram.GetCCCookie(currentLevel, mEventId, 1, mCookieGainData.mGemBonusAddCookieNum, mGame.mPlayer.Event5SaveData.CookieNum, null);
			// Spend logs are sent only for a paid purchase.
			if (!flag)
			{
				string arg = "CCCBonus." + mCookieGainData.mGemBonusPrice;
				ServerCram.EventDungeonCookieBonus(currentLevel, mEventId, mCookieGainData.mGemBonusPrice, mCookieGainData.mGemBonus, 0, mCookieGainData.mMapBonusedTotalGainCookieNum, 1, mGame.mPlayer.Event5SaveData.CookieNum, null);
				SingletonMonoBehaviour<Marketing>.Instance.Spend(arg, "Gem", 1, mCookieGainData.mGemBonusPrice);
				mGame.CramSpendGem(Def.GEM_SPEND_KIND.CCCGAINBONUS, masterCurrency, mCookieGainData.mGemBonusPrice, mEventId);
			}
			if (mDoubleUpChoiceCloseEvent != null)
			{
				mDoubleUpChoiceCloseEvent();
				// Nulled so OnCloseFinished does not also report a cancel.
				mCancelmClosedEvent = null;
			}
			Close();
			return;
		}
		// Not enough gems: the ConfirmDialog opens on the parent object 10 depth levels above this
		// one, and WAIT blocks the buttons until it reports back.
		if (!flag)
		{
			ConfirmDialog confirmDialog = Util.CreateGameObject("ConfirmDialog", base.transform.parent.gameObject).AddComponent<ConfirmDialog>();
			confirmDialog.Init(Localization.Get("NoMoreSD_Title"), Localization.Get("NoMoreSD_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
			confirmDialog.SetClosedCallback(OnConfirmClosed);
			confirmDialog.SetBaseDepth(mBaseDepth + 10);
			mState.Reset(STATE.WAIT, true);
		}
	}

	public void OnConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		// YES turns the win effect off and opens the PurchaseDialog; any other answer returns to
		// MAIN.
		if (item == ConfirmDialog.SELECT_ITEM.YES)
		{
			if (mEnableWinEffectCallBack != null)
			{
				mEnableWinEffectCallBack(false);
			}
			PurchaseDialog purchaseDialog = Util.CreateGameObject("PurchasDialog", base.transform.parent.gameObject).AddComponent<PurchaseDialog>();
			purchaseDialog.SetBaseDepth(mBaseDepth + 10);
			purchaseDialog.SetClosedCallback(OnPurchaseDialogClosed);
		}
		else
		{
			mState.Change(STATE.MAIN);
		}
	}

	public void OnPurchaseDialogClosed()
	{
		// Turns the win effect back on and recolours the price against the new balance; both the
		// recolour and the return to MAIN happen only when mPriceLabel was set by BuildDialog.
		if (mEnableWinEffectCallBack != null)
		{
			mEnableWinEffectCallBack(true);
		}
		if (!(mPriceLabel == null))
		{
			if (mCookieGainData.mGemBonusPrice > mGame.mPlayer.Dollar)
			{
				mPriceLabel.color = new UnityEngine.Color(1f, 0.1f, 0.1f);
			}
			else
			{
				mPriceLabel.color = Def.DEFAULT_MESSAGE_COLOR;
			}
			mState.Change(STATE.MAIN);
		}
	}
}
