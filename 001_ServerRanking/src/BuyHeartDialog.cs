/*
 * Runs a modal shop dialog where the player spends in-game Dollar currency on a bundle of hearts
 * (lives), with an optional campaign that can change the count and lower the price. Start sets the
 * default price and count, BuildDialog reads the campaign, chooses the price and builds the
 * widgets, and the buy path runs OnBuyPushed, an optional confirmation, then OnBuy. OnBuy takes
 * the currency, adds lives (any excess becomes a gift), saves, reports the spend, and then closes
 * or shows a sold notice. mState gates input: handlers act only in MAIN, sub-dialogs hold WAIT
 * until their close callbacks restore MAIN, and Update steps an SNS login before DoSNS sends an
 * invite. OnCloseFinished reports mSelectItem to the registered callback and destroys the dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ハート数量選択ダイアログ
/// </summary>
public class BuyHeartDialog : SaleDialogBase
{
	/// <summary>
	/// Result passed to the closed callback. OK and PURCHASED are aliases of BUY_COMPLETE and
	/// compare equal to it. Because BUY_COMPLETE is 0, it is also mSelectItem's default when a
	/// close path never assigns it.
	/// </summary>
	public enum SELECT_ITEM
	{
		BUY_COMPLETE,
		CANCEL,
		BUY_DOLLAR,
		OK = BUY_COMPLETE, PURCHASED = BUY_COMPLETE
	}
	// Place values the callers pass (Place is an int).
	public static class DIALOG_PLACE { public const int MP = 4; }
	/// <summary>
	/// AFTER_PUZZLE equals 1, which is the Place value for which BuildDialog shows the
	/// BuyHeart_Title1 title.
	/// </summary>
	public enum PLACE_TYPE { AFTER_PUZZLE = 1 }

	/// <summary>
	/// MAIN accepts button input and WAIT blocks it. NETWORK_LOGIN00 and NETWORK_LOGIN01 are login
	/// steps run from Update, and each switches to WAIT at once so its request is sent only once.
	/// </summary>
	public enum STATE
	{
		MAIN,
		WAIT,
		NETWORK_LOGIN00,
        NETWORK_LOGIN01
    }

    public delegate void OnDialogClosed(SELECT_ITEM i);

	// *** multiple choice dialog ***
    SELECT_ITEM mSelectItem;
	/// <summary>
	/// Set through SetClosedCallback and invoked once from OnCloseFinished. When it is null, the
	/// dialog closes without notifying anyone.
	/// </summary>
	OnDialogClosed mCallback = null;

	// price of heart
	int mPrice;
	/// <summary>
	/// Always set from BUY_HEART_PRICE in Start. BuildDialog then sets mPrice to mCampaignPrice
	/// only when the campaign price is above 0 and below this value.
	/// </summary>
	int mOriginalPrice;
	int mOriginalNum;
	/// <summary>
	/// A positive value overrides mOriginalNum through mSetNum. It stays 0 when no campaign is
	/// returned.
	/// </summary>
	int mCampaignNum;
	string mCampaignMessage = string.Empty;
	int mCampaignIcon;
	int mCampaignPrice;
	/// <summary>
	/// Selects the price tag: above 0 shows the OFF tag with this number, 0 shows the SALE tag, and
	/// a negative value shows no tag.
	/// </summary>
	int mCampaignDispPriceOff;
	
	public const int BUY_HEART_PRICE = 10;
	public const int BUY_HEART_AMOUNT = 5;                                  // ハートの購入個数


	//Dialog振る舞い
	bool mBuyEnable;
	/// <summary>
	/// Kept as a field so Update can replace its text with the full-hearts message if lives fill up
	/// while the dialog is open.
	/// </summary>
	UILabel mDesc;
	JellyImageButton mBuyButton;
    JellyImageButton mCancelButton;
	/// <summary>
	/// Every input handler returns unless this is MAIN. Sub-dialogs and SNS calls reset it to WAIT,
	/// and their close callbacks change it back.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

	/// <summary>
	/// Strike-through over the original price on the buy button. It is created only for a campaign
	/// price and is otherwise null, which is why EndOneMoreHeart checks it.
	/// </summary>
	UISprite mstripe = null;

	/// <summary>
	/// Set by DoSNS and read by the login states in Update, which run on later frames after DoSNS
	/// has returned.
	/// </summary>
	BIJSNS mSNS;
	ConfirmDialog mConfirmDialog;
	/// <summary>
	/// Reset to 0 by OnScroungePushed and incremented by each DoSNS call. If a second call still
	/// needs a login, the flow ends with the error dialog instead of looping through login again.
	/// </summary>
	int mSNSCallCount;

	/// <summary>
	/// Chooses which insufficient-funds dialog OnBuy shows: YES_NO leading to PurchaseDialog, or an
	/// OK-only notice.
	/// </summary>
	public bool mPurchaseEnable = true;		//購入を許可するかどうか。

    /// <summary>
    /// Set by InitSetFromStore. It makes OnBuy show a sold confirmation before closing.
    /// </summary>
    bool mbStore;

    /// <summary>
    /// While true, OnBuyPushed and OnCancelPushed return early. BuildDialog disables both buttons,
    /// and EndOneMoreHeart clears this flag and re-enables them.
    /// </summary>
    bool IsOneMoreHeart;

	/// <summary>
	/// The getter returns the campaign count when it is positive, otherwise the original count, and
	/// the setter writes only the original count. Example: original 5 and campaign 8 gives 8;
	/// campaign 0 gives 5.
	/// </summary>
	int mSetNum
	{
		get
		{
			if(mCampaignNum > 0)
			{
				return mCampaignNum;
			}
			else
			{
				return mOriginalNum;
			}
		}

		set
		{
			mOriginalNum = value;
		}
	}

	public int Place { get; set; }

	/// <summary>
	/// Resets price, count and campaign count/icon to their defaults. With mCampaignNum at 0,
	/// mSetNum yields 5 unless BuildDialog finds a campaign.
	/// </summary>
	override public void Start()
	{
		mOriginalPrice = BUY_HEART_PRICE;
		mPrice = mOriginalPrice;
		mSetNum = 5;
		mCampaignNum = 0;
		mCampaignIcon = 0;

		base.Start();
	}

	/// <summary>
	/// While busy, only the state machine ticks. After that, if lives became full while buying was
	/// allowed, the text and button are switched once; clearing mBuyEnable stops this from
	/// repeating on later frames.
	/// </summary>
	override public void Update()
	{
		base.Update();
		if(GetBusy())
		{
			mState.Update();
			return;
		}
		if(mBuyEnable && mGame.mPlayer.IsNormalLifeFull())
		{
			mBuyEnable = false;
			Util.SetLabelText(mDesc, Localization.Get("Booster6Full_Desc"));
			mBuyButton.SetButtonEnable(false);
		}
		switch (mState.GetStatus())
		{
			case STATE.MAIN:
				break;
			case STATE.WAIT:
				break;
			// WAIT is set before the call so later frames do not log in again. On success the next
			// step fetches user info. On failure, UpdateOptions is called with empty ID and name,
			// options are saved when it returns true, and the error dialog is shown. Exceptions
			// inside the callback are swallowed.
			case STATE.NETWORK_LOGIN00:
                {
                    mState.Change(STATE.WAIT);
                    BIJSNS _sns = mSNS;
                    _sns.Login((BIJSNS.Response res, System.Object userdata) =>
                    {
                        try
                        {
                            if (res != null && res.result == 0)
                            {
                                mState.Change(STATE.NETWORK_LOGIN01);
                            }
                            else
                            {
                                if (GameMain.UpdateOptions(_sns, string.Empty, string.Empty))
                                {
                                    mGame.SaveOptions();
                                }
                                SNSError(_sns);
                            }
                        }
                        catch (Exception) { }
                    }
                    , null);
                }
				break;
			// On success, stores the user's ID and name. When the options change, both social
			// fetch times are set to the epoch before saving, and the login is reported to the
			// server. DoSNS sits outside the try, so it runs again whatever the result; with
			// mSNSCallCount now 2, a login that is still needed ends in SNSError.
			case STATE.NETWORK_LOGIN01:
				{
					mState.Change(STATE.WAIT);
					BIJSNS _sns = mSNS;
					_sns.GetUserInfo(null, (BIJSNS.Response res, System.Object userdata) =>
					{
						try
						{
							if (res != null && res.result == 0)
							{
								IBIJSNSUser user = res.detail as IBIJSNSUser;
								JALTAROLog.I(_sns.Kind + " Login: " + user);
								if (GameMain.UpdateOptions(_sns, user.ID, user.Name))
								{
									mGame.mOptions.LastGetSocialTime = DateTimeUtil.UnitTimeEpoch;// 失効
									mGame.mOptions.LastGetFriendTime = DateTimeUtil.UnitTimeEpoch;// 失効
									mGame.SaveOptions();
								}
								// ログイン通知
								ServerCram.SNSLogin((int)_sns.Kind, user.ID);
							}
						}
						catch (Exception) { }
						// 招待
						DoSNS(_sns);
					}
					, null);
				}
				break;
		}
		mState.Update();
	}

	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlasLocalize = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);

		UIFont atlasFont = SDGraphics.LoadFont();

		string title = Localization.Get("BuyHeart_Title0");
		// Title by Place: 1 gives BuyHeart_Title1, 2 gives BuyHeart_Title2, and any other value
		// gives BuyHeart_Title0.
		if (Place == 1)
		{
			title = Localization.Get("BuyHeart_Title1");
		}
		else if(Place == 2)
		{
			title = Localization.Get("BuyHeart_Title2");
		}
		InitDialogFrame(DIALOG_SIZE.LARGE, DIALOG_STYLE.TITLED, title, 0, "61");

		//フィルター
		JALTAROImage FilterImage = SDGraphics.LoadImage(Res.IMAGE.FADE);
		// A 3000x3000 sliced sprite at 35% black dims the screen behind the dialog. The collider
		// added below makes it catch clicks.
		UISprite Filter = Util.CreateSprite("Filter", gameObject, FilterImage);
		Util.SetSpriteInfo(Filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
		Filter.type = UIBasicSprite.Type.Sliced;
		Filter.SetDimensions(3000, 3000);
		Filter.color = new Color(0, 0, 0, 0.35f);
		// パネルだけでは、クリック判定がないので、NGUITools.AddWidgetColliderにてクリック判定の矩形を作成する。
		NGUITools.AddWidgetCollider(Filter.gameObject);
		SetFilter(Filter);

		// キャンペーンMTから受信してきた数量を設定
		int num = 0;
		int icon = 0;
		int price = 0;
		int priceoff = 0;
		DateTime start = DateTime.MinValue;
		DateTime end = DateTime.MinValue;
		string message = string.Empty;
		// Campaign fields are copied only when the lookup returns true. Otherwise they keep the
		// zeros from Start or the field initializers, which means no campaign.
		if (mGame.TryGetHeartCampaign(out num, out icon, out price, out priceoff, out start, out end, out message))
		{
			mCampaignNum = num;
			mCampaignIcon = icon;
			mCampaignPrice = price;
			mCampaignDispPriceOff = priceoff;
			mCampaignMessage = message;
		}

		bool campaign = false;
		// Example: original 10 and campaign 7 gives price 7 with the sale layout. Campaign 10, 12
		// or 0 gives price 10 with the normal layout.
		if(mCampaignPrice > 0 && mCampaignPrice < mOriginalPrice)
		{
			mPrice = mCampaignPrice;
			campaign = true;
		}
		else
		{
			mPrice = mOriginalPrice;
		}

		// ハートフルかどうか
		if (mGame.mPlayer.IsNormalLifeFull())
		{
			mBuyEnable = false;
		}
		else
		{
			mBuyEnable = true;
		}
		
		
		UISprite sprite;

		// テクスチャ表示
		sprite = Util.CreateSprite("BoosterBoard", gameObject, atlas);
		Util.SetSpriteInfo(sprite, "350", mBaseDepth + 2, new Vector3(0, -190, 0), Vector3.one, false);
		sprite.type = UIBasicSprite.Type.Advanced;
		sprite.centerType = UIBasicSprite.AdvancedType.Sliced;
		sprite.leftType = UIBasicSprite.AdvancedType.Tiled;
		sprite.topType = UIBasicSprite.AdvancedType.Tiled;
		sprite.rightType = UIBasicSprite.AdvancedType.Tiled;
		sprite.bottomType = UIBasicSprite.AdvancedType.Tiled;
		sprite.SetDimensions(500, 220);
	
		// ハートアイコン
		sprite = Util.CreateSprite("BoosterIcon", gameObject, atlas);
		Util.SetSpriteInfo(sprite, "68", mBaseDepth + 3, new Vector3(-100, -200, 0), Vector3.one, false);

        {
            string _text = Localization.Get("BuyItem_MultiSym");
            UILabel _label = Util.CreateLabel("MultiSym", gameObject, atlasFont);
			Util.SetLabelInfo(_label, _text, mBaseDepth + 3, new Vector3(20f, -200f, 0f), 36, 0, 0, UIWidget.Pivot.Center);
            DialogBase.SetDialogLabelEffect(_label);

            // ハートの取得数
            NumberImageString _num = Util.CreateGameObject("OriginalNum", this.gameObject).AddComponent<NumberImageString>();
            // Always shows mOriginalNum, not mSetNum, so a different campaign count can be drawn
            // next to it.
            _num.Init(1, mOriginalNum, mBaseDepth + 3, 1.75f, UIWidget.Pivot.Center, false, false, 0);
			_num.transform.localPosition = new Vector3(80f, -200f, 0f);
            _num.SetColor(Def.DEFAULT_MESSAGE_COLOR);

			// When the campaign count differs, the original number is dimmed to 80% alpha and
			// struck through, and the campaign count is drawn to its right. A count of 10 or more
			// uses a 0.75 scale instead of 1.
			if (mCampaignNum > 0 && mCampaignNum != mOriginalNum)
			{
				
				Color cr = Def.DEFAULT_MESSAGE_COLOR;
				cr.a = 0.8f;
				_num.SetColor(cr);

				// 打ち消し線
				sprite = Util.CreateSprite("StrikeThrough", this.gameObject, atlas);
				Util.SetSpriteInfo(sprite, "344", mBaseDepth + 6, new Vector3(80f, -200f, 0f), Vector3.one, false);
				sprite.color = new Color32(209, 20, 20, 255);
				sprite.SetDimensions(90, 8);

				// 新キャンペーンハートの取得数
				float fontSize = 1;
				if (mCampaignNum > 9)
				{
					fontSize = 0.75f;
				}

				_num = Util.CreateGameObject("CampaignNum", this.gameObject).AddComponent<NumberImageString>();
				_num.Init(2, mCampaignNum, mBaseDepth + 8, fontSize, UIWidget.Pivot.Center, false, false, 1);
				_num.transform.localPosition = new Vector3(175f, -200f, 0f);
			}

			string spriteName = "";
			// Icon 0 maps to "0", which the check below excludes. Values outside 0 to 7 leave the
			// name empty, so only 1 to 7 draw a campaign icon.
			switch (mCampaignIcon)
			{
			case 0:
				spriteName = "0";
				break;
			case 1:
				spriteName = "85";
				break;
			case 2:
				spriteName = "86";
				break;
			case 3:
				spriteName = "87";
				break;
			case 4:
				spriteName = "88";
				break;
			case 5:
				spriteName = "120";
				break;
			case 6:
				spriteName = "151";
				break;
			case 7:
				spriteName = "152";
				break;
			}
			if (!string.IsNullOrEmpty(spriteName) && "0".CompareTo(spriteName) != 0)
			{
				// NEW!アイコン
				sprite = Util.CreateSprite("CampaignIcon", gameObject, atlasLocalize);
				Util.SetSpriteInfo(sprite, spriteName, mBaseDepth + 5, new Vector3(70f, -120f, 0), Vector3.one, false);
			}
        }

        // 購入できる場合はもう少し購入するか、ダメならハートがありますの表示
        if (mBuyEnable)
        {
            string _text = Localization.Get("BuyHeart_Desc");
            mDesc = Util.CreateLabel("Desc", gameObject, atlasFont);
            Util.SetLabelInfo(mDesc, _text, mBaseDepth + 3, new Vector3(0f, -350f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
            DialogBase.SetDialogLabelEffect(mDesc);
        }
        else
        {
			// ハートがいっぱいですの表示
			string _text = Localization.Get("BuyHeart_FullDesc");
			mDesc = Util.CreateLabel("Desc", gameObject, atlasFont);
			Util.SetLabelInfo(mDesc, _text, mBaseDepth + 3, new Vector3(0f, -350f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(mDesc);
        }

		// ハートを買うボタン
		UIImageButton imageButton = Util.CreateJellyImageButton("BuyButton", gameObject, atlasLocalize);
		string normal = "15";
		if(campaign)
		{
			normal = "116";
		}
		Util.SetImageButtonInfo(imageButton, normal, normal, normal, mBaseDepth + 3, new Vector3(0, -460, 0), Vector3.one);
		mBuyButton = imageButton.gameObject.GetComponent<JellyImageButton>();
        Util.AddImageButtonMessage(imageButton, gameObject, "OnBuyPushed", UIButtonMessage.Trigger.OnClick);
        // Disabled when lives are full or OneMoreHeart is active. EndOneMoreHeart re-enables it
        // only when mBuyEnable is still true.
        if(!mBuyEnable || IsOneMoreHeart)
		{
			mBuyButton.SetButtonEnable(false);
		}

		// Sale layout: the campaign price at x 130 turns red when the player's Dollar is below it,
		// and the original price at x 58 is struck through with mstripe.
		if(campaign)
		{
			UILabel pricelabel = null;
			// ハートのお値段(セール後)
			pricelabel = Util.CreateLabel("Price", imageButton.gameObject, atlasFont);
			// Named "Price" in both layouts because OnPurchaseDialogClosed looks the label up by
			// that name to recolour it.
			Util.SetLabelInfo(pricelabel, string.Empty + mPrice, mBaseDepth + 4, new Vector3(130, -2, 0), 32, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(pricelabel);
            if (mPrice > mGame.mPlayer.Dollar)
			{
				pricelabel.color = new Color(1f, 0.1f, 0.1f);
			}
			
			pricelabel = Util.CreateLabel("OriginPrice", imageButton.gameObject, atlasFont);
			Util.SetLabelInfo(pricelabel, string.Empty + mOriginalPrice, mBaseDepth + 4, new Vector3(58, -2, 0), 32, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(pricelabel);

			UISprite stripe = sprite = Util.CreateSprite("StrikeThrough", imageButton.gameObject, atlas);
			Util.SetSpriteInfo(sprite, "344", mBaseDepth + 5, new Vector3(60.5f, 0, 0), Vector3.one, false);
			sprite.color = new Color32(209, 20, 20, 255);
			sprite.SetDimensions(50, 8);
			mstripe = stripe;

			// Price tag choice as described at mCampaignDispPriceOff: the OFF tag with its number,
			// the SALE tag, or nothing.
			if (mCampaignDispPriceOff > 0)
			{
				UISsSprite _ss = Util.CreateUISsSprite("PriceOffIcon", imageButton.gameObject, Res.ANIMATION_INDEX.POFF_OFF_TAG, Vector3.zero, Vector3.one, mBaseDepth + 5);
				_ss.transform.localPosition = new Vector3(195, 30, 0);

				UILabel offlabel = Util.CreateLabel("PriceOFF", imageButton.gameObject, atlasFont);
				Util.SetLabelInfo(offlabel, string.Empty + mCampaignDispPriceOff, mBaseDepth + 6, new Vector3(177.5f, 42.5f, 0), 24, 0, 0, UIWidget.Pivot.Center);
				DialogBase.SetDialogLabelEffect(offlabel);
				offlabel.color = Color.white;
			}
			else if (mCampaignDispPriceOff == 0)
			{
				UISsSprite _ss = Util.CreateUISsSprite("PriceOffIcon", imageButton.gameObject, Res.ANIMATION_INDEX.POFF_SALE_TAG, Vector3.zero, Vector3.one, mBaseDepth + 5);
				_ss.transform.localPosition = new Vector3(195, 30, 0);
			}

			// The campaign message is shown in a band under the buy button only when it is
			// non-empty.
			if (!string.IsNullOrEmpty(mCampaignMessage))
			{
				sprite = Util.CreateSprite("TimeSprite", gameObject, atlas);
				Util.SetSpriteInfo(sprite, "469", mBaseDepth + 4, new Vector3(0, -530, 0), Vector3.one, false);
				sprite.type = UIBasicSprite.Type.Sliced;
				sprite.SetDimensions(430,42);
				string text = mCampaignMessage;
				UILabel heartlabel = Util.CreateLabel("Time", gameObject, atlasFont);
				Util.SetLabelInfo(heartlabel, text, mBaseDepth + 5, new Vector3(0, -530, 0), 22, 0, 0, UIWidget.Pivot.Center);
				DialogBase.SetDialogLabelEffect(heartlabel);
			}
		}
		else
		{
			// Normal layout: one price label at x 106, shown in red when it cannot be afforded.
			UILabel pricelabel = null;
			// ハートのお値段
			pricelabel = Util.CreateLabel("Price", imageButton.gameObject, atlasFont);
			Util.SetLabelInfo(pricelabel, string.Empty + mPrice, mBaseDepth + 4, new Vector3(106, -2, 0), 32, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(pricelabel);
            if (mPrice > mGame.mPlayer.Dollar)
			{
				pricelabel.color = new Color(1f, 0.1f, 0.1f);
			}
        }

        // Cancel Button
		mCancelButton = CreateCancelButton("OnCancelPushed").GetComponent<JellyImageButton>();
        // The cancel button is also locked during OneMoreHeart, so the dialog cannot be dismissed
        // until EndOneMoreHeart.
        if(IsOneMoreHeart)
        {
            mCancelButton.SetButtonEnable(false);
        }
    }

    /// <summary>
    /// Marks the dialog as opened from the store so that a purchase shows the sold notice before
    /// closing.
    /// </summary>
    public void InitSetFromStore()
    {
		mbStore = true;

    }

	/// <summary>
	/// Checked by BuildDialog to disable both buttons, so it takes full effect when called before
	/// the dialog is built.
	/// </summary>
	public void InitStartOneMoreHeart()
	{
		IsOneMoreHeart = true;
	}

	/// <summary>
	/// The buy button comes back only if buying was still allowed. Cancel always comes back, and
	/// the strike-through, if present, is given its red colour again.
	/// </summary>
	public void EndOneMoreHeart()
	{
		IsOneMoreHeart = false;
		if(mBuyEnable)
		{
			mBuyButton.SetButtonEnable(true);
			if(mstripe != null)
			{
				mstripe.color = new Color32(209, 20, 20, 255);
			}
		}

		mCancelButton.SetButtonEnable(true); ;
	}

	override public void OnOpenFinished()
	{
	}

	override public void OnCloseFinished()
	{
		// The callback runs before Destroy, so it still sees this dialog's state.
		if (mCallback != null)
		{
			mCallback.Invoke(mSelectItem);
		}
		UnityEngine.Object.Destroy(gameObject);
	}

	override public void OnBackKeyPress()
	{
		// The back key goes through the same guards as the cancel button, so it does nothing while
		// busy, in WAIT, or during OneMoreHeart.
		OnCancelPushed(null);
	}

	//購入開始
	public void OnBuyPushed(GameObject go)
	{
		// go is the pushed button, so a disabled buy button (full lives or OneMoreHeart) ignores
		// clicks.
		if(!go.GetComponent<JellyImageButton>().IsEnable())
		{
			return;
		}
		if (GetBusy())
		{
			return;
		}
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		if (IsOneMoreHeart)
		{
			return;
		}

		// While mIsMoveCloseAnim is set, a YES/NO confirmation comes first. WAIT blocks further
		// clicks until OnBuyConfirmClosed either buys or returns to MAIN.
		if (mIsMoveCloseAnim)
		{
			ConfirmDialog cd = Util.CreateGameObject("BuyConfirmDialog", this.transform.parent.gameObject).AddComponent<ConfirmDialog>();
			cd.Init(Localization.Get("BuyConfirm_ForceDisp_Title"), Localization.Get("BuyConfirm_ForceDisp_Desc"),
				ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
			cd.SetClosedCallback(OnBuyConfirmClosed);
			cd.SetBaseDepth(mBaseDepth + BUY_HEART_PRICE);
			mState.Reset(STATE.WAIT);
		}
		else
		{
			OnBuy();
		}
	}

	public void OnBuyConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		// YES continues to OnBuy. Any other choice returns the dialog to MAIN.
		if (item == ConfirmDialog.SELECT_ITEM.YES)
		{
			OnBuy();
		}
		else
		{
			mState.Reset(STATE.MAIN);
		}
	}

	public void OnBuy()
	{
		// Only an affordable price reaches the purchase. MasterCurrency is read before SubDollar,
		// so the spend report gets the balance from before the purchase.
		if (mPrice <= mGame.mPlayer.Dollar)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);

			// 購入完了を選択
			mSelectItem = SELECT_ITEM.BUY_COMPLETE;

			// Master通貨数
			int masterCurrency = mGame.mPlayer.MasterCurrency;

			// ドルを減らして、ドルと一緒にサーバー送信
			mGame.mPlayer.SubDollar(mPrice);

			// Lives beyond the maximum become a gift. Example: 3 lives, max 5, bundle 5 gives pay
			// 2 added now and a local gift of 3 with ItemKind 1.
			if (mGame.mPlayer.LifeCount + mSetNum > mGame.mPlayer.MaxLifeCount)
			{
				int pay = mGame.mPlayer.MaxLifeCount - mGame.mPlayer.LifeCount;
				mGame.mPlayer.AddLifeCount(pay);
				GiftItem gi = new GiftItem();
				gi.FromName = Localization.Get("BuyHeart_PresentMessage");
				gi.GiftKind = GiftKind.ITEM;
				gi.ItemKind = 1;
				gi.Quantity = mSetNum - pay;
				mGame.AddGiftLocal(gi);
			}
			else
			{
				mGame.mPlayer.AddLifeCount(mSetNum);
			}

			// ハートバイト回数
			mGame.mPlayer.SetLastBuyItemInfo(1);
			// Saves once after both the Dollar deduction and the life change, so both are stored
			// together.
			mGame.Save();

			// Reports the event id as the stage in event or trial-event mode, and 0 otherwise.
			int stage = 0;
			if (mGame.mEventMode || mGame.mTrialEventMode)
			{
				stage = mGame.mEventId;
			}

			// The item id carries the bundle size, e.g. "Life.5", and is reported with the price
			// in Gem.
			string item = "Life." + mSetNum;
			SingletonMonoBehaviour<Marketing>.Instance.Spend(item, "Gem", mSetNum, mPrice);
			
			// ドルcram
			mGame.CramSpendGem(Def.GEM_SPEND_KIND.HEART, masterCurrency, mPrice, stage);

			// From the store or during the close animation, an OK-only sold notice is shown and
			// OnSaledConfirmClosed closes the dialog. Otherwise Close runs directly, and either
			// way the callback receives BUY_COMPLETE.
			if (mbStore || mIsMoveCloseAnim)
			{
				ConfirmDialog cd = Util.CreateGameObject("SaledConfirmDialog", this.transform.parent.gameObject).AddComponent<ConfirmDialog>();
				cd.Init(Localization.Get("BuySaled_Title"), Localization.Get("BuySaled_Desc"),
					ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
				cd.SetClosedCallback(OnSaledConfirmClosed);
				cd.SetBaseDepth(mBaseDepth + 10);
				mState.Reset(STATE.WAIT, true);
			}
			else
			{
				Close();
			}
		}
		// ハートを買うポイントがたりない
		else
		{
			// With too little currency, one of two confirmations is shown, chosen by
			// mPurchaseEnable. Both hold WAIT until their close callback runs.
			if (mPurchaseEnable)
			{
				ConfirmDialog cd = Util.CreateGameObject("ConfirmDialog", this.transform.parent.gameObject).AddComponent<ConfirmDialog>();
				cd.Init(Localization.Get("NoMoreSD_Title"), Localization.Get("NoMoreSD_Desc"),
					ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
				cd.SetClosedCallback(OnConfirmClosed);
				cd.SetBaseDepth(mBaseDepth + 10);
				mState.Reset(STATE.WAIT, true);
			}
			else
			{
				ConfirmDialog cd = Util.CreateGameObject("ConfirmDialog", transform.parent.gameObject).AddComponent<ConfirmDialog>();
				cd.Init(Localization.Get("NoMoreSD_Title"), Localization.Get("NoMoreSD_Desc_NotPurchase"),
						ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
				cd.SetClosedCallback(OnConfirmClosedCancelOnly);
				cd.SetBaseDepth(mBaseDepth + 10);
				mState.Reset(STATE.WAIT, true);
			}
		}
	}

	/// <summary>
	/// Closes with mSelectItem already set to BUY_COMPLETE by OnBuy.
	/// </summary>
	private void OnSaledConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		Close();
	}

	public void OnConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		// YES opens PurchaseDialog and leaves the state in WAIT until OnPurchaseDialogClosed. Any
		// other choice returns to MAIN.
		if (item == ConfirmDialog.SELECT_ITEM.YES)
		{
			//SD追加ダイアログを呼びだす
			PurchaseDialog dialog = Util.CreateGameObject("PurchasDialog", transform.parent.gameObject).AddComponent<PurchaseDialog>();
			dialog.SetBaseDepth(mBaseDepth + 10);
			dialog.SetClosedCallback(OnPurchaseDialogClosed);
		}
		else
		{
			mState.Change(STATE.MAIN);
		}
	}

	public void OnConfirmClosedCancelOnly(ConfirmDialog.SELECT_ITEM item)
	{
		// Only one choice is offered, so the dialog simply returns to MAIN.
		mState.Change(STATE.MAIN);
	}

	//SD追加ダイアログを呼びだす
	public void OnSDPushed(GameObject go)
	{
		// Same guards as the buy button. The dialog stays in WAIT while PurchaseDialog is open.
		if (GetBusy())
		{
			return;
		}
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		PurchaseDialog dialog = Util.CreateGameObject("PurchasDialog", transform.parent.gameObject).AddComponent<PurchaseDialog>();
		dialog.SetBaseDepth(mBaseDepth + 10);
		dialog.SetClosedCallback(OnPurchaseDialogClosed);
		mState.Reset(STATE.WAIT, true);
	}

	//もとのダイアログに戻る
	public void OnPurchaseDialogClosed()
	{
		// Finds the first object named "Price" in the scene and recolours it for the new Dollar
		// balance: red if the price is still unaffordable, default otherwise.
		UILabel sdLabel = UnityEngine.GameObject.Find("Price").GetComponent<UILabel>();

		if (mPrice > mGame.mPlayer.Dollar)
		{
			sdLabel.color = new Color(1f, 0.1f, 0.1f);
		}
		else
		{
			sdLabel.color = Def.DEFAULT_MESSAGE_COLOR;
		}

		mState.Change(STATE.MAIN);
	}

	//キャンセルボタン
	public void OnCancelPushed(GameObject go)
	{
		// Cancel is ignored while busy, outside MAIN, or during OneMoreHeart. Otherwise CANCEL is
		// recorded before closing so the callback receives it.
		if (GetBusy())
		{
			return;
		}
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		if (IsOneMoreHeart)
		{
			return;
		}
		
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		// キャンセルを選択
		mSelectItem = SELECT_ITEM.CANCEL;
		Close();
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}

	// スクランブルボタンをクリック。
	public void OnScroungePushed()
	{
		if (GetBusy())
		{
			return;
		}
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		// Always uses Facebook. mSNSCallCount is reset so DoSNS allows one login attempt before
		// reporting an error.
		SNS snsName = SNS.Facebook;
		var sns = SocialManager.Instance[snsName];
		if (sns == null)
		{
			JALTAROLog.W("Unknown SNS selected: " + snsName);
			return;
		}
		mSNSCallCount = 0;
		DoSNS(sns);
	}

	// スクランブルダイアログで「OK」をクリック
	public void OnScroungeDialogClosed()
	{
		mState.Change(STATE.MAIN);
	}

	/// <summary>
	/// POSTデータ作成.
	/// </summary>
	private IBIJSNSPostData GetPostData(BIJSNS _sns)
	{
		BIJSNSPostData postData = new BIJSNSPostData();
		// The URL is prefixed with a newline when set, so it starts a new line if placed in the
		// message.
		string url = string.IsNullOrEmpty(Constants.INVITE_URL) ? string.Empty : "\n" + Constants.INVITE_URL;
		string code = Constants.INVITE_CODE;
		string imageURL = string.Empty;
		string filename = "SnoopyDrops.png";
		List<string> ex = GameMain.GetInviteExcludeIds(_sns);
		// Facebook and GooglePlus get an empty {0} in the message and carry the URL only as
		// LinkURL. Other services also put the URL into {0} of the message.
		switch (_sns.Kind)
		{
		case SNS.Facebook:
		case SNS.GooglePlus:
			// Facebook/GooglePlusの場合、{0}=※リンク先、{1}=招待コード... と解釈
			postData.ImageURL = imageURL;
			postData.Title = string.Format(Localization.Get("Invite_Contents_Title"));
			postData.Message = string.Format(Localization.Get("Invite_Contents_Desc"), string.Empty, code);
			postData.LinkURL = url;
			postData.FileName = filename;
			postData.ExcludeIds = ex;
			break;
		default:
			// その他の場合、{0}=招待URL、{1}=招待コード... と解釈
			postData.ImageURL = imageURL;
			postData.Title = string.Format(Localization.Get("Invite_Contents_Title"));
			postData.Message = string.Format(Localization.Get("Invite_Contents_Desc"), url, code);
			postData.LinkURL = url;
			postData.FileName = filename;
			postData.ExcludeIds = ex;
			break;
		}
		JALTAROLog.I("PostData => " + postData);
		return postData;
	}

	void DoSNS(BIJSNS _sns)
	{
		// Counts calls since OnScroungePushed. The count decides whether a needed login is
		// attempted (first call) or ends with the error dialog.
		mSNSCallCount++;
		try
		{
			// WAIT状態で待機
			mState.Reset(STATE.WAIT, true);
			mSNS = _sns;

			// ログインが必要か
			if (GameMain.IsSNSNeedLogin(_sns))
			{
				// ２回以上ログインエラは終了
				if (mSNSCallCount > 1)
				{
					SNSError(_sns);
					return;
				}

				// ログインしていない場合はログイン実施
				JALTAROLog.W("Logged in firstly: " + _sns);
				// The login itself runs from Update through NETWORK_LOGIN00 and NETWORK_LOGIN01,
				// which call DoSNS again afterwards.
				mState.Change(STATE.NETWORK_LOGIN00);
				return;
			}

			// POSTデータ作成
			IBIJSNSPostData data = GetPostData(_sns);

			// ポストの実施
			_sns.Invite(data, delegate(BIJSNS.Response _res, System.Object _userdata)
			{
				// A successful invite that ProcessInviteResult counts as above 0 triggers the
				// achievement and a server report. If SNSSuccess or SNSError returns true, the
				// state is left as they set it; otherwise it falls through to MAIN.
				if (_res != null && _res.result == 0)
				{
					// ポストしたもの内容をチェックする
					if (GameMain.ProcessInviteResult(_sns, _res.detail as IBIJSNSPostData) > 0)
					{
						mGame.AchievementFriendInvite();

						// ＳＮＳ招待のアクセス解析送信
						ServerCram.SNSInvite((int)_sns.Kind);
					}

					// 成功した時の処理を行う
					if (SNSSuccess(_sns))
					{
						return;
					}

				}
				else
				{
					JALTAROLog.W("Invite error: " + _res);
					// 失敗した時の処理を行う
					if (SNSError(_sns))
					{
						return;
					}
				}

				// STATE MAIN
				mState.Change(STATE.MAIN);
			}, null);

		}
		catch (Exception e)
		{
			// An exception while starting the invite is logged and returns the dialog to MAIN.
			JALTAROLog.W("Invite failed by: " + _sns, e);
			mState.Change(STATE.MAIN);
		}
	}

	private bool SNSSuccess(BIJSNS _sns)
	{
		// Returns false, so after a successful invite DoSNS's callback changes the state to MAIN.
		return false;
	}

	private void OnSNSSuccessDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		// Clears the stored dialog reference, then closes without assigning mSelectItem.
		mConfirmDialog = null;
		Close();
	}

	/// <summary>
	/// Shows a CLOSE_ONLY error naming the SNS kind at depth +70 and keeps WAIT. Returning true
	/// tells DoSNS not to change the state itself.
	/// </summary>
	private bool SNSError(BIJSNS _sns)
	{
		// 再度、STATE WAIT
		mState.Reset(STATE.WAIT, true);

		var parent = this.gameObject.transform.parent.gameObject;
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
		string _desc = string.Format(Localization.Get("Invite_Error_Desc"), Localization.Get("SNS_" + _sns.Kind));
		mConfirmDialog.Init(Localization.Get("Invite_Error_Title"), _desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
		mConfirmDialog.SetClosedCallback(OnSNSErrorDialogClosed);
		mConfirmDialog.SetBaseDepth(mBaseDepth + 70);
		return true;
	}

	private void OnSNSErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		// Clears the stored dialog reference and re-enables input by returning to MAIN.
		mConfirmDialog = null;
		mState.Change(STATE.MAIN);
	}

}
