/*
 * Runs a modal dialog for buying a pack of one booster kind with the player's Dollar balance. Init
 * picks the base price and pack size for the kind. BuildDialog then applies any active campaign,
 * which can raise the count or lower the price, and lays out the widgets. The buy path either pays
 * and closes, shows a sale confirmation, or offers the purchase dialog when the balance is short.
 * Every input handler checks a shared MAIN/WAIT state, so only one child dialog is handled at a
 * time. OnCloseFinished reports the choice and the booster kind to the registered callback, then
 * destroys the dialog.
 */
using System;
using System.Collections;
using UnityEngine;

public class BuyBoosterDialog : SaleDialogBase
{
	/// <summary>
	/// Result passed to the close callback; YES and BUY are aliases of BUY_COMPLETE, so all three
	/// compare equal.
	/// </summary>
	public enum SELECT_ITEM
	{
		BUY_COMPLETE,
		CANCEL,
		BUY_DOLLAR,
		YES = BUY_COMPLETE, BUY = BUY_COMPLETE
	}
	// Place value the callers pass (Place is an int).
	public static class PLACE { public const int PUZZLE = 1; }

	/// <summary>
	/// MAIN accepts buy and cancel input; WAIT blocks it while a confirmation or purchase dialog is
	/// open on top.
	/// </summary>
	public enum STATE
	{
		MAIN,
		WAIT
	}

	public delegate void OnDialogClosed(BuyBoosterDialog.SELECT_ITEM i, Def.BOOSTER_KIND kind);

	public const int BUY_BOOSTER_PRICE_STRIPE = 20;

	public const int BUY_BOOSTER_PRICE_POPPING = 20;

	public const int BUY_BOOSTER_PRICE_RAINBOW = 10;

	public const int BUY_BOOSTER_PRICE_KICK = 20;

	public const int BUY_BOOSTER_PRICE_NICESHOT = 40;

	public const int BUY_BOOSTER_PRICE_WOODSTOCKPLUS = 9;

	public const int BUY_BOOSTER_PRICE_CHANGE = 30;

	public const int BUY_BOOSTER_PRICE_CRUSH = 15;

	public const int BUY_BOOSTER_PRICE_EV6_LUCKY = 20;

	public const int BUY_BOOSTER_AMOUNT_STRIPE = 3;

	public const int BUY_BOOSTER_AMOUNT_POPPING = 3;

	public const int BUY_BOOSTER_AMOUNT_RAINBOW = 3;

	public const int BUY_BOOSTER_AMOUNT_KICK = 3;

	public const int BUY_BOOSTER_AMOUNT_NICESHOT = 3;

	public const int BUY_BOOSTER_AMOUNT_WOODSTOCKPLUS = 1;

	public const int BUY_BOOSTER_AMOUNT_CHANGE = 2;

	public const int BUY_BOOSTER_AMOUNT_CRUSH = 1;

	public const int BUY_BOOSTER_AMOUNT_EV6_LUCKY = 5;

	/// <summary>
	/// Shared gate for every input handler; child dialogs move it to WAIT and their close callbacks
	/// return it to MAIN.
	/// </summary>
	protected StatusManager<BuyBoosterDialog.STATE> mState = new StatusManager<BuyBoosterDialog.STATE>(BuyBoosterDialog.STATE.MAIN);

	private BuyBoosterDialog.SELECT_ITEM mSelectItem;

	private BuyBoosterDialog.OnDialogClosed mCallback;

	private Def.BOOSTER_KIND mBoosterKind;

	/// <summary>
	/// Price actually charged: the original price, or the campaign price when BuildDialog finds a
	/// cheaper one.
	/// </summary>
	private int mPrice;

	private int mOriginalPrice;

	private bool mbStore;

	private int mOriginalNum;

	private int mCampaignNum;

	private int mCampaignIcon;

	private int mCampaignPrice;

	private int mCampaignDispPriceOff;

	/// <summary>
	/// Campaign text shown in a banner under the buy button, and only when the price is discounted.
	/// </summary>
	private string mCampaignMessage = string.Empty;

	/// <summary>
	/// Cleared while the first-time tutorial coroutine runs, so buy, cancel and SD presses are
	/// ignored until it finishes.
	/// </summary>
	private bool mInputEnable = true;

	/// <summary>
	/// Reads and writes different fields. The setter stores the base pack size, and the getter
	/// prefers a positive campaign count. For example, ADD_MOVES sets 1; with a campaign count of 3
	/// the getter returns 3, and that is the amount granted and charged for.
	/// </summary>
	private int mSetNum
	{
		get
		{
			if (this.mCampaignNum > 0)
			{
				return this.mCampaignNum;
			}
			return this.mOriginalNum;
		}
		set
		{
			this.mOriginalNum = value;
		}
	}

	public virtual int Place
	{
		get;
		set;
	}

	/// <summary>
	/// Starts the pre-boost tutorial only in mission mansion mode, for EV6_REQUESTUP, when event
	/// save data exists and that tutorial is not yet completed.
	/// </summary>
	public override void Start()
	{
		base.Start();
		if (base.mGame.mMissionMansionEventMode && this.mBoosterKind == Def.BOOSTER_KIND.EV6_REQUESTUP)
		{
			if (base.mGame.mPlayer.Event6SaveData != null)
			{
				if (!base.mGame.mPlayer.Event6SaveData.IsTutorialCompleted(Event6SaveData.TUTORIAL.TUTO_PRE_BOOST, true))
				{
					base.StartCoroutine(this.RequestUpBoostTutorial());
				}
			}
		}
	}

	public override void Update()
	{
		base.Update();
		if (base.GetBusy())
		{
			this.mState.Update();
			return;
		}
		this.mState.Update();
	}

	/// <summary>
	/// Must run before BuildDialog, which compares campaign values against mOriginalPrice and
	/// mOriginalNum. Campaign count and icon are reset here, so a reused dialog does not keep stale
	/// values. A kind not listed in the switch keeps its earlier price and size.
	/// </summary>
	public void Init(Def.BOOSTER_KIND kind, bool bstore = false)
	{
		this.mBoosterKind = kind;
		this.mCampaignNum = 0;
		this.mCampaignIcon = 0;
		this.mbStore = bstore;
		switch (this.mBoosterKind)
		{
		case Def.BOOSTER_KIND.WAVE:
			this.mOriginalPrice = 20;
			this.mSetNum = 3;
			break;
		case Def.BOOSTER_KIND.BOMB:
			this.mOriginalPrice = 20;
			this.mSetNum = 3;
			break;
		case Def.BOOSTER_KIND.RAINBOW:
			this.mOriginalPrice = 10;
			this.mSetNum = 3;
			break;
		case Def.BOOSTER_KIND.SELECT_ONE:
			this.mOriginalPrice = 20;
			this.mSetNum = 3;
			break;
		case Def.BOOSTER_KIND.RANDOM_THREE:
			this.mOriginalPrice = 20;
			this.mSetNum = 3;
			break;
		case Def.BOOSTER_KIND.SELECT_LINE:
			this.mOriginalPrice = 40;
			this.mSetNum = 3;
			break;
		case Def.BOOSTER_KIND.ADD_MOVES:
			this.mOriginalPrice = 9;
			this.mSetNum = 1;
			// ADD_MOVES gets campaign icon 1 even with no campaign; BuildDialog overwrites it only
			// if a campaign is found.
			this.mCampaignIcon = 1;
			break;
		case Def.BOOSTER_KIND.FORCE_SWAP:
			this.mOriginalPrice = 30;
			this.mSetNum = 2;
			break;
		case Def.BOOSTER_KIND.MP_POINTUP2:
			this.mOriginalPrice = 40;
			this.mSetNum = 1;
			break;
		case Def.BOOSTER_KIND.MP_POINTUP3:
			this.mOriginalPrice = 60;
			this.mSetNum = 1;
			break;
		case Def.BOOSTER_KIND.MP_POINTUP5:
			this.mOriginalPrice = 100;
			this.mSetNum = 1;
			break;
		case Def.BOOSTER_KIND.COLOR_CRUSH:
			this.mOriginalPrice = 15;
			this.mSetNum = 1;
			break;
		case Def.BOOSTER_KIND.EV6_REQUESTUP:
			this.mOriginalPrice = 20;
			this.mSetNum = 5;
			break;
		}
		// Start at full price; BuildDialog may lower mPrice once campaign data is known.
		this.mPrice = this.mOriginalPrice;
	}

	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlas2 = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont atlasFontGame = SDGraphics.LoadFont();
		int i = (int)this.mBoosterKind;
		int campaignNum;
		int campaignIcon;
		int campaignPrice;
		int campaignDispPriceOff;
		DateTime campaignStart;
		DateTime campaignEnd;
		string campaignMessage;
		// Campaigns are looked up by the kind's integer value written as a string. On a hit the
		// campaign count, icon, price, price-off figure and message replace the current values.
		if (base.mGame.TryGetBoosterCampaign(string.Empty + i, out campaignNum, out campaignIcon, out campaignPrice, out campaignDispPriceOff, out campaignStart, out campaignEnd, out campaignMessage))
		{
			this.mCampaignNum = campaignNum;
			this.mCampaignIcon = campaignIcon;
			this.mCampaignPrice = campaignPrice;
			this.mCampaignDispPriceOff = campaignDispPriceOff;
			this.mCampaignMessage = campaignMessage;
		}
		bool flag = false;
		// A campaign price applies only if it is positive and strictly below the original. For
		// example, an original of 20 with a campaign of 15 charges 15 and sets flag. A campaign of
		// 0 or 25 leaves the price at 20.
		if (this.mCampaignPrice > 0 && this.mCampaignPrice < this.mOriginalPrice)
		{
			this.mPrice = this.mCampaignPrice;
			flag = true;
		}
		else
		{
			this.mPrice = this.mOriginalPrice;
		}
		JALTAROImage image = SDGraphics.LoadImage(Res.IMAGE.FADE);
		// Oversized translucent black sprite with a collider covers the screen behind the dialog,
		// so touches do not reach what is underneath.
		UISprite uisprite = Util.CreateSprite("Filter", base.gameObject, image);
		Util.SetSpriteInfo(uisprite, "2", base.mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		uisprite.type = UIBasicSprite.Type.Sliced;
		uisprite.SetDimensions(3000, 3000);
		uisprite.color = new Color(0f, 0f, 0f, 0.35f);
		NGUITools.AddWidgetCollider(uisprite.gameObject);
		base.SetFilter(uisprite);
		string key = "Booster" + i + "_Name";
		string s = Localization.Get(key);
		DialogBase.DIALOG_SIZE size = DialogBase.DIALOG_SIZE.LARGE;
		int num = 0;
		string text = string.Empty;
		Def.BOOSTER_KIND boosterKind = this.mBoosterKind;
		// EV6_REQUESTUP uses a taller frame and an extra sub-description line. num shifts the buy
		// button down by 100, from y -460 to -560.
		if (boosterKind == Def.BOOSTER_KIND.EV6_REQUESTUP)
		{
			size = DialogBase.DIALOG_SIZE.LARGE_TALL;
			num = -100;
			text = Localization.Get("Booster12_SubDesc");
		}
		base.InitDialogFrame(size, DialogBase.DIALOG_STYLE.TITLED, s, 0f, "61");
		UISprite uisprite2 = Util.CreateSprite("BoosterBoard", base.gameObject, atlas);
		Util.SetSpriteInfo(uisprite2, "350", base.mBaseDepth + 2, new Vector3(0f, -190f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		uisprite2.type = UIBasicSprite.Type.Advanced;
		uisprite2.centerType = UIBasicSprite.AdvancedType.Sliced;
		uisprite2.leftType = UIBasicSprite.AdvancedType.Tiled;
		uisprite2.topType = UIBasicSprite.AdvancedType.Tiled;
		uisprite2.rightType = UIBasicSprite.AdvancedType.Tiled;
		uisprite2.bottomType = UIBasicSprite.AdvancedType.Tiled;
		uisprite2.SetDimensions(500, 220);
		switch (this.mBoosterKind)
		{
		case Def.BOOSTER_KIND.WAVE:
			s = "40";
			break;
		case Def.BOOSTER_KIND.BOMB:
			s = "36";
			break;
		case Def.BOOSTER_KIND.RAINBOW:
			s = "38";
			break;
		case Def.BOOSTER_KIND.SELECT_ONE:
			s = "139";
			break;
		case Def.BOOSTER_KIND.RANDOM_THREE:
			s = "140";
			break;
		case Def.BOOSTER_KIND.SELECT_LINE:
			s = "141";
			break;
		// ADD_MOVES shows a different icon when the current stage loses on time. In the store, or
		// with no current stage, it falls back to the default icon.
		case Def.BOOSTER_KIND.ADD_MOVES:
			if (!this.mbStore && base.mGame.mCurrentStage != null)
			{
				if (Def.ToLose(base.mGame.mCurrentStage.StageType) == Def.STAGE_LOSE_CONDITION.TIME)
				{
					s = "367";
				}
				else
				{
					s = "353";
				}
			}
			else
			{
				s = "353";
			}
			break;
		case Def.BOOSTER_KIND.FORCE_SWAP:
			s = "370";
			break;
		case Def.BOOSTER_KIND.MP_POINTUP2:
			s = "445";
			break;
		case Def.BOOSTER_KIND.MP_POINTUP3:
			s = "446";
			break;
		case Def.BOOSTER_KIND.MP_POINTUP5:
			s = "447";
			break;
		case Def.BOOSTER_KIND.COLOR_CRUSH:
			s = "472";
			break;
		case Def.BOOSTER_KIND.EV6_REQUESTUP:
			s = "474";
			break;
		}
		uisprite2 = Util.CreateSprite("BoosterIcon", base.gameObject, atlas);
		Util.SetSpriteInfo(uisprite2, s, base.mBaseDepth + 3, new Vector3(-100f, -200f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		uisprite2.SetDimensions(136, 136);
		string text2 = Localization.Get("BuyItem_MultiSym");
		UILabel uilabel = Util.CreateLabel("MultiSym", base.gameObject, atlasFontGame);
		Util.SetLabelInfo(uilabel, text2, base.mBaseDepth + 3, new Vector3(20f, -200f, 0f), 36, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(uilabel);
		NumberImageString numberImageString = Util.CreateGameObject("SetNum", base.gameObject).AddComponent<NumberImageString>();
		// Shows the base pack size; a differing campaign count is drawn beside it further down.
		numberImageString.Init(1, this.mOriginalNum, base.mBaseDepth + 3, 1.75f, UIWidget.Pivot.Center, false, false, 0);
		numberImageString.transform.localPosition = new Vector3(80f, -200f, 0f);
		numberImageString.SetColor(Def.DEFAULT_MESSAGE_COLOR);
		GameObject gameObject = null;
		// Only the kind whose integer value is 12 gets a unit label after the count. The label is
		// kept in gameObject so it can be moved below a campaign count.
		if (i == 12)
		{
			text2 = Localization.Get("BuyItem_Event6RUpUnit");
			uilabel = Util.CreateLabel("RUpUnit", base.gameObject, atlasFontGame);
			Util.SetLabelInfo(uilabel, text2, base.mBaseDepth + 3, new Vector3(167f, -200f, 0f), 36, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(uilabel);
			gameObject = uilabel.gameObject;
		}
		// When a campaign changes the count, the original number is dimmed and struck through in
		// red, and the campaign number is drawn to its right. The unit label drops 62 units so it
		// does not overlap.
		if (this.mCampaignNum > 0 && this.mCampaignNum != this.mOriginalNum)
		{
			Color defaultMessageColor = Def.DEFAULT_MESSAGE_COLOR;
			defaultMessageColor.a = 0.8f;
			numberImageString.SetColor(defaultMessageColor);
			uisprite2 = Util.CreateSprite("StrikeThrough", base.gameObject, atlas);
			Util.SetSpriteInfo(uisprite2, "344", base.mBaseDepth + 6, new Vector3(80f, -200f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			uisprite2.color = new Color32(209, 20, 20, byte.MaxValue);
			uisprite2.SetDimensions(90, 8);
			float scale = 1f;
			// Campaign counts of two digits or more are drawn at 0.75 scale to fit the same space.
			if (this.mCampaignNum > 9)
			{
				scale = 0.75f;
			}
			numberImageString = Util.CreateGameObject("CampaignNum", base.gameObject).AddComponent<NumberImageString>();
			numberImageString.Init(2, this.mCampaignNum, base.mBaseDepth + 8, scale, UIWidget.Pivot.Center, false, false, 1);
			numberImageString.transform.localPosition = new Vector3(175f, -200f, 0f);
			if (gameObject != null)
			{
				gameObject.transform.localPosition += new Vector3(0f, -62f, 0f);
			}
		}
		string text3 = "0";
		// Campaign icon ids 1 to 7 map to sprites. Any other id maps to "0", which the check below
		// treats as no icon.
		switch (this.mCampaignIcon)
		{
		case 1:
			text3 = "85";
			break;
		case 2:
			text3 = "86";
			break;
		case 3:
			text3 = "87";
			break;
		case 4:
			text3 = "88";
			break;
		case 5:
			text3 = "120";
			break;
		case 6:
			text3 = "151";
			break;
		case 7:
			text3 = "152";
			break;
		default:
			text3 = "0";
			break;
		}
		if (!string.IsNullOrEmpty(text3) && "0".CompareTo(text3) != 0)
		{
			UISprite uisprite3 = Util.CreateSprite("CampaignIcon", base.gameObject, atlas2);
			Util.SetSpriteInfo(uisprite3, text3, base.mBaseDepth + 5, new Vector3(70f, -120f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		}
		string str = string.Empty;
		string text4 = string.Empty;
		// The kind whose integer value is 6 picks its description by context. Outside the store
		// with a current stage, a LimitMoves of 0 selects the _DescT text and any other value
		// selects _DescM. The store, or no stage, uses the store text. str and text4 stay empty
		// for every other kind.
		if (i == 6)
		{
			if (!this.mbStore && base.mGame.mCurrentStage != null)
			{
				if (base.mGame.mCurrentStage.LimitMoves == 0)
				{
					str = Localization.Get("Booster" + i + "_DescT");
				}
				else
				{
					str = Localization.Get("Booster" + i + "_DescM");
				}
			}
			else
			{
				str = Localization.Get("Booster6_DescStore");
			}
			text2 = str + text4;
		}
		else if (i == 12)
		{
			text2 = Localization.Get("Booster" + i + "_Desc") + str + text4;
		}
		else
		{
			text2 = Localization.Get("Booster" + i + "_Desc") + str + text4;
		}
		uilabel = Util.CreateLabel("Desc", base.gameObject, atlasFontGame);
		Util.SetLabelInfo(uilabel, text2, base.mBaseDepth + 3, new Vector3(0f, -350f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(uilabel);
		if (!string.IsNullOrEmpty(text))
		{
			uilabel = Util.CreateLabel("SubDesc", base.gameObject, atlasFontGame);
			Util.SetLabelInfo(uilabel, text, base.mBaseDepth + 3, new Vector3(0f, -451f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(uilabel);
		}
		// A discounted price switches the buy button to a different sprite and adds the sale
		// decorations below.
		string key2 = "15";
		if (flag)
		{
			key2 = "116";
		}
		UIImageButton jellyImageButton = Util.CreateJellyImageButton("BuyButton", base.gameObject, atlas2);
		Util.SetImageButtonInfo(jellyImageButton, key2, key2, key2, base.mBaseDepth + 3, new Vector3(0f, -460f + (float)num, 0f), Vector3.one);
		Util.AddImageButtonMessage(jellyImageButton, base.gameObject, "OnBuyPushed", UIButtonMessage.Trigger.OnClick);
		if (flag)
		{
			uilabel = Util.CreateLabel("Price", jellyImageButton.gameObject, atlasFontGame);
			Util.SetLabelInfo(uilabel, string.Empty + this.mPrice, base.mBaseDepth + 4, new Vector3(130f, -2f, 0f), 32, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(uilabel);
			// Price text turns red when the player cannot afford it; OnPurchaseDialogClosed
			// recolors it after a top-up.
			if (this.mPrice > base.mGame.mPlayer.Dollar)
			{
				uilabel.color = new Color(1f, 0.1f, 0.1f);
			}
			uilabel = Util.CreateLabel("OriginPrice", jellyImageButton.gameObject, atlasFontGame);
			Util.SetLabelInfo(uilabel, string.Empty + this.mOriginalPrice, base.mBaseDepth + 4, new Vector3(58f, -2f, 0f), 32, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(uilabel);
			UISprite uisprite3 = Util.CreateSprite("StrikeThrough", jellyImageButton.gameObject, atlas);
			Util.SetSpriteInfo(uisprite3, "344", base.mBaseDepth + 5, new Vector3(60.5f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			uisprite3.color = new Color32(209, 20, 20, byte.MaxValue);
			uisprite3.SetDimensions(50, 8);
			// A positive price-off figure shows an OFF tag with that number. Exactly 0 shows a
			// plain SALE tag. A negative value shows no tag.
			if (this.mCampaignDispPriceOff > 0)
			{
				UISsSprite uissSprite = Util.CreateUISsSprite("PriceOffIcon", jellyImageButton.gameObject, Res.ANIMATION_INDEX.POFF_OFF_TAG, Vector3.zero, Vector3.one, base.mBaseDepth + 5);
				uissSprite.transform.localPosition = new Vector3(195f, 30f, 0f);
				uilabel = Util.CreateLabel("PriceOFF", jellyImageButton.gameObject, atlasFontGame);
				Util.SetLabelInfo(uilabel, string.Empty + this.mCampaignDispPriceOff, base.mBaseDepth + 6, new Vector3(179f, 42.5f, 0f), 23, 0, 0, UIWidget.Pivot.Center);
				DialogBase.SetDialogLabelEffect(uilabel);
				uilabel.color = Color.white;
			}
			else if (this.mCampaignDispPriceOff == 0)
			{
				UISsSprite uissSprite2 = Util.CreateUISsSprite("PriceOffIcon", jellyImageButton.gameObject, Res.ANIMATION_INDEX.POFF_SALE_TAG, Vector3.zero, Vector3.one, base.mBaseDepth + 5);
				uissSprite2.transform.localPosition = new Vector3(195f, 30f, 0f);
			}
			if (!string.IsNullOrEmpty(this.mCampaignMessage))
			{
				uisprite = Util.CreateSprite("TimeSprite", base.gameObject, atlas);
				Util.SetSpriteInfo(uisprite, "469", base.mBaseDepth + 4, new Vector3(0f, -530f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
				uisprite.type = UIBasicSprite.Type.Sliced;
				uisprite.SetDimensions(430, 42);
				text2 = this.mCampaignMessage;
				uilabel = Util.CreateLabel("Time", base.gameObject, atlasFontGame);
				Util.SetLabelInfo(uilabel, text2, base.mBaseDepth + 5, new Vector3(0f, -530f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
				DialogBase.SetDialogLabelEffect(uilabel);
			}
		}
		else
		{
			// Undiscounted layout puts a single price label at x 106 instead of the discounted
			// pair.
			uilabel = Util.CreateLabel("Price", jellyImageButton.gameObject, atlasFontGame);
			Util.SetLabelInfo(uilabel, string.Empty + this.mPrice, base.mBaseDepth + 4, new Vector3(106f, -2f, 0f), 32, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(uilabel);
			if (this.mPrice > base.mGame.mPlayer.Dollar)
			{
				uilabel.color = new Color(1f, 0.1f, 0.1f);
			}
		}
		base.CreateCancelButton("OnCancelPushed");
	}

	public override void OnOpenFinished()
	{
	}

	/// <summary>
	/// Runs after the close animation, so the callback sees the final mSelectItem. The object is
	/// destroyed afterwards, and the callback must not expect this dialog to still exist.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (this.mCallback != null)
		{
			this.mCallback(this.mSelectItem, this.mBoosterKind);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public override void OnBackKeyPress()
	{
		// Back key follows the same path as the cancel button, including its busy, state and input
		// checks.
		this.OnCancelPushed(null);
	}

	/// <summary>
	/// Ignored if the button is disabled, the dialog is busy, a child dialog is open, or the
	/// tutorial is running. When mIsMoveCloseAnim is set, a yes/no confirmation comes first and the
	/// state moves to WAIT until it closes.
	/// </summary>
	public virtual void OnBuyPushed(GameObject go)
	{
		if (!go.GetComponent<JellyImageButton>().IsEnable())
		{
			return;
		}
		if (base.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != BuyBoosterDialog.STATE.MAIN)
		{
			return;
		}
		if (!this.mInputEnable)
		{
			return;
		}
		if (base.mIsMoveCloseAnim)
		{
			ConfirmDialog confirmDialog = Util.CreateGameObject("BuyConfirmDialog", base.transform.parent.gameObject).AddComponent<ConfirmDialog>();
			confirmDialog.Init(Localization.Get("BuyConfirm_ForceDisp_Title"), Localization.Get("BuyConfirm_ForceDisp_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
			confirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnBuyConfirmClosed));
			confirmDialog.SetBaseDepth(base.mBaseDepth + 10);
			this.mState.Reset(BuyBoosterDialog.STATE.WAIT, false);
		}
		else
		{
			this.OnBuy();
		}
	}

	/// <summary>
	/// YES goes on to the purchase. Any other answer returns to MAIN so the buttons work again.
	/// </summary>
	public void OnBuyConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (item == ConfirmDialog.SELECT_ITEM.YES)
		{
			this.OnBuy();
		}
		else
		{
			this.mState.Reset(BuyBoosterDialog.STATE.MAIN, false);
		}
	}

	/// <summary>
	/// Affordability is checked against mPrice, so a campaign discount is honored. On success the
	/// steps run in a fixed order. First the boosters are granted, then mPrice is charged, then the
	/// game is saved, and only after that is the purchase logged. The MasterCurrency value sent to
	/// CramSpendGemBooster is read before SubDollar runs.
	/// </summary>
	public void OnBuy()
	{
		if (this.mPrice <= base.mGame.mPlayer.Dollar)
		{
			base.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE, -1, 1f);
			this.mSelectItem = BuyBoosterDialog.SELECT_ITEM.BUY_COMPLETE;
			CramBoosterString cramBoosterString = new CramBoosterString();
			int masterCurrency = base.mGame.mPlayer.MasterCurrency;
			// Both the grant and the logged count use mSetNum, so a campaign count is the amount
			// actually given.
			base.mGame.mPlayer.AddBoosterNum(this.mBoosterKind, this.mSetNum);
			cramBoosterString.SetBoosterNum(this.mBoosterKind, this.mSetNum);
			base.mGame.mPlayer.SubDollar(this.mPrice);
			base.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PAY, -1, 1f);
			base.mGame.mPlayer.SetLastBuyItemInfo(2, (int)this.mBoosterKind);
			base.mGame.Save();
			base.mGame.CramBuyBooster(this.mPrice, this.mSetNum, this.Place, (int)this.mBoosterKind, cramBoosterString, true);
			int eventScheduleId = 0;
			// An event schedule id is logged only in event or trial-event mode; otherwise 0 is
			// sent.
			if (base.mGame.mEventMode || base.mGame.mTrialEventMode)
			{
				eventScheduleId = base.mGame.mEventId;
			}
			string eventId = "Booster." + this.mBoosterKind.ToString();
			SingletonMonoBehaviour<Marketing>.Instance.Spend(eventId, "Gem", this.mSetNum, this.mPrice);
			base.mGame.CramSpendGemBooster(this.mBoosterKind, masterCurrency, this.mPrice, eventScheduleId, this.Place);
			// In the store, or when mIsMoveCloseAnim is set, an OK-only sale notice is shown and
			// the dialog closes after it. In all other cases it closes at once with BUY_COMPLETE.
			if (this.mbStore || base.mIsMoveCloseAnim)
			{
				ConfirmDialog confirmDialog = Util.CreateGameObject("SaledConfirmDialog", base.transform.parent.gameObject).AddComponent<ConfirmDialog>();
				confirmDialog.Init(Localization.Get("BuySaled_Title"), Localization.Get("BuySaled_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
				confirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnSaledConfirmClosed));
				confirmDialog.SetBaseDepth(base.mBaseDepth + 10);
				this.mState.Reset(BuyBoosterDialog.STATE.WAIT, true);
			}
			else
			{
				this.Close();
			}
		}
		else
		{
			// Short on Dollar: asks whether to open the purchase dialog, and holds WAIT until the
			// answer comes in OnConfirmClosed.
			ConfirmDialog confirmDialog2 = Util.CreateGameObject("ConfirmDialog", base.transform.parent.gameObject).AddComponent<ConfirmDialog>();
			confirmDialog2.Init(Localization.Get("NoMoreSD_Title"), Localization.Get("NoMoreSD_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
			confirmDialog2.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnConfirmClosed));
			confirmDialog2.SetBaseDepth(base.mBaseDepth + 10);
			this.mState.Reset(BuyBoosterDialog.STATE.WAIT, true);
		}
	}

	/// <summary>
	/// Any answer closes the dialog. mSelectItem is already BUY_COMPLETE from OnBuy.
	/// </summary>
	private void OnSaledConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		this.Close();
	}

	/// <summary>
	/// YES opens the purchase dialog and the state stays WAIT until OnPurchaseDialogClosed. NO
	/// returns straight to MAIN.
	/// </summary>
	private void OnConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (item == ConfirmDialog.SELECT_ITEM.YES)
		{
			PurchaseDialog purchaseDialog = Util.CreateGameObject("PurchasDialog", base.transform.parent.gameObject).AddComponent<PurchaseDialog>();
			purchaseDialog.SetBaseDepth(base.mBaseDepth + 10);
			purchaseDialog.SetClosedCallback(new PurchaseDialog.OnDialogClosed(this.OnPurchaseDialogClosed));
		}
		else
		{
			this.mState.Change(BuyBoosterDialog.STATE.MAIN);
		}
	}

	/// <summary>
	/// Opens the purchase dialog directly, guarded by the same busy, state and input checks as the
	/// other buttons.
	/// </summary>
	public virtual void OnSDPushed(GameObject go)
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != BuyBoosterDialog.STATE.MAIN)
		{
			return;
		}
		if (!this.mInputEnable)
		{
			return;
		}
		PurchaseDialog purchaseDialog = Util.CreateGameObject("PurchasDialog", base.transform.parent.gameObject).AddComponent<PurchaseDialog>();
		purchaseDialog.SetBaseDepth(base.mBaseDepth + 10);
		purchaseDialog.SetClosedCallback(new PurchaseDialog.OnDialogClosed(this.OnPurchaseDialogClosed));
		this.mState.Reset(BuyBoosterDialog.STATE.WAIT, true);
	}

	/// <summary>
	/// After a possible top-up, recolors the price label to match the new balance, then returns to
	/// MAIN. The label is looked up by its object name "Price".
	/// </summary>
	public virtual void OnPurchaseDialogClosed()
	{
		UILabel component = GameObject.Find("Price").GetComponent<UILabel>();
		if (this.mPrice > base.mGame.mPlayer.Dollar)
		{
			component.color = new Color(1f, 0.1f, 0.1f);
		}
		else
		{
			component.color = Def.DEFAULT_MESSAGE_COLOR;
		}
		this.mState.Change(BuyBoosterDialog.STATE.MAIN);
	}

	/// <summary>
	/// Sets CANCEL before closing, so the callback in OnCloseFinished reports a cancellation.
	/// </summary>
	public virtual void OnCancelPushed(GameObject go)
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != BuyBoosterDialog.STATE.MAIN)
		{
			return;
		}
		if (!this.mInputEnable)
		{
			return;
		}
		base.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
		this.mSelectItem = BuyBoosterDialog.SELECT_ITEM.CANCEL;
		this.Close();
	}

	public void SetClosedCallback(BuyBoosterDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}

	/// <summary>
	/// Blocks input, waits until no child dialog holds WAIT, pauses 0.5 s, then shows three
	/// tutorial pages in sequence. Only the last page has no next step. Input is re-enabled before
	/// the completion is recorded. The mission mansion event tutorial is marked complete only when
	/// TutorialComplete returns true, and the game is saved either way.
	/// </summary>
	private IEnumerator RequestUpBoostTutorial()
	{
		this.mInputEnable = false;
		while (this.mState.GetStatus() != BuyBoosterDialog.STATE.MAIN)
		{
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
		int offsetY = -60;
		// On 2:1 aspect screens the tutorial sits 30 units higher relative to the base offset
		// instead of 60 lower.
		if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
		{
			offsetY = 30;
		}
		yield return base.StartCoroutine(this.TutorialEx("SeasonEvent6_Tutorial_Lucky0", (float)offsetY, true, null, null));
		yield return base.StartCoroutine(this.TutorialEx("SeasonEvent6_Tutorial_Lucky1", (float)offsetY, true, null, null));
		yield return base.StartCoroutine(this.TutorialEx("SeasonEvent6_Tutorial_Lucky2", (float)offsetY, false, null, null));
		this.mInputEnable = true;
		if (base.mGame.mPlayer.Event6SaveData.TutorialComplete(Event6SaveData.TUTORIAL.TUTO_PRE_BOOST))
		{
			base.mGame.mPlayer.EventTutorialComplete(SeasonEventType.MISSIONMANSION);
		}
		base.mGame.Save();
		yield break;
	}

	/// <summary>
	/// Creates one tutorial dialog and yields each frame until its close callback clears wait, so
	/// callers can chain pages with yield return. The vertical position is the negated local y,
	/// minus half the logged screen height, plus offsetY. For example, a local y of 0, a height of
	/// 1136 and an offset of -60 give -568 - 60 = -628.
	/// </summary>
	private IEnumerator TutorialEx(string messagekey, float offsetY, bool hasNext = true, Action didOpen = null, Action didTapClose = null)
	{
		bool wait = true;
		Dialog_MissionMansionTutorial dialog = Dialog_MissionMansionTutorial.Create(base.transform, 100, (int)(-base.transform.localPosition.y - Util.LogScreenSize().y / 2f + offsetY), hasNext, didOpen, didTapClose, delegate(Dialog_MissionMansionTutorial.SELECT_ITEM item)
		{
			wait = false;
		});
		dialog.Init(Localization.Get(messagekey), Dialog_MissionMansionTutorial.BUTTON_STYLE.NEXT_CLOSE);
		while (wait)
		{
			yield return null;
		}
		yield break;
	}
}
