/*
 * Runs a purchase dialog for one multiplayer point-up booster paid in Dollar. Init must run first:
 * it stores the kind and tutorial mode and sets the base price, effect time and count, which
 * BuildDialog then weighs against any campaign from TryGetBoosterCampaign to choose the charged
 * price and build the labels and the buy and cancel buttons. OnBuyPushed either completes the
 * purchase (grant, charge, save, report) or, when Dollar is short, chains a confirm prompt and the
 * shop, with STATE.WAIT blocking the buttons until those child dialogs call back. When closing
 * finishes, OnCloseFinished hands the choice, the kind and the effect time in seconds to the
 * registered callback and destroys the dialog.
 */
using UnityEngine;

/// <summary>
/// マルチブースター購入ダイアログ
/// </summary>
public class MPBuyBoosterDialog : DialogBase {

	public enum STATE
	{
		MAIN = 0,
		WAIT
	};
	public enum SELECT_ITEM
	{
		BUY_COMPLETE,
		CANCEL,
		BUY_DOLLAR,
		/// <summary>
		/// SELECT and BUY are aliases of BUY_COMPLETE, so all three compare equal.
		/// </summary>
		SELECT = BUY_COMPLETE, BUY = BUY_COMPLETE,
	};

	
	/// <summary>
	/// Only the cancel path sets CANCEL; otherwise the callback receives this initial BUY_COMPLETE.
	/// </summary>
	private SELECT_ITEM mSelectItem = SELECT_ITEM.BUY_COMPLETE;
	public delegate void OnDialogClosed(SELECT_ITEM i, Def.BOOSTER_KIND kind, int effectTime);
	private OnDialogClosed mCallback = null;

	public enum TUTORIALMODE
	{
		NONE = 0,
		BOOSTER_BUY,
	};
	TUTORIALMODE tutorialMode = TUTORIALMODE.NONE;
	public enum TUTORIAL_BOOSTER_BUY_STEP
	{
		WAIT = 0,
		CAN_BUY, // buy button active
	};
	/// <summary>
	/// This is public so outside tutorial code can move it to CAN_BUY; while it stays WAIT, a
	/// BOOSTER_BUY tutorial ignores the buy button.
	/// </summary>
	public TUTORIAL_BOOSTER_BUY_STEP tutorial_step = TUTORIAL_BOOSTER_BUY_STEP.WAIT;
	
	// ブースター情報
	private Def.BOOSTER_KIND mBoosterKind = Def.BOOSTER_KIND.NONE;	// ブースター種類
	private int mPrice = 0;
	private int mOriginalPrice = 0;		// 元の値段
	private int mOriginalNum = 0;
	private int mCampaignNum = 0;
	private int mCampaignIcon = 0;
	private int mCampaignPrice = 0;
	private int mCampaignDispPriceOff = 0;
	private int mOriginalEffectTime = 0;
	private int mCampaignEffectTime = 0;
	private string mCampaignMessage = string.Empty;
	public UIImageButton mBuyButton;
	
	public const int MP_BUY_BOOSTER_PRICE_PUP2 = 10;			//購入金額
	public const int MP_BUY_BOOSTER_PRICE_PUP3 = 15;
	public const int MP_BUY_BOOSTER_PRICE_PUP5 = 30;
	
	public const int MP_BUY_BOOSTER_AMOUNT_PUP2 = 1;			//購入数
	public const int MP_BUY_BOOSTER_AMOUNT_PUP3 = 1;
	public const int MP_BUY_BOOSTER_AMOUNT_PUP5 = 1;
	
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);
	/// <summary>
	/// A positive campaign count wins. The setter writes only the base count, so assigning it never
	/// clears a campaign value. Init resets mCampaignNum to 0, so after Init this returns
	/// mOriginalNum.
	/// </summary>
	private int mSetNum
	{
		get{ return mCampaignNum > 0 ? mCampaignNum : mOriginalNum; }
		set{ mOriginalNum = value; }
	}

	/// <summary>
	/// Same pattern for effect time: a positive mCampaignEffectTime loaded in BuildDialog overrides
	/// the base value set in Init.
	/// </summary>
	private int mSetEffectTime
	{
		get{ return mCampaignEffectTime > 0 ? mCampaignEffectTime : mOriginalEffectTime; }
		set{ mOriginalEffectTime = value; }
	}

	/// <summary>
	/// Multiplies the chosen effect time by 60, so 15 gives 900; this is the value the close
	/// callback receives.
	/// </summary>
	public int EffectTimeSec
	{
		get{ return mSetEffectTime*60; }
	}

	private bool		mbStore;
	public int Place { get; set; }

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
		// While the base reports busy, only the state machine advances. Neither state does
		// anything per frame, since all work is driven by button and dialog callbacks.
		if(GetBusy()){
			mState.Update();
			return;
		}
		switch(mState.GetStatus()){
		case STATE.MAIN:		
			break;
		case STATE.WAIT:
			break;
		}
		mState.Update();
	}

	public void Init( Def.BOOSTER_KIND kind, TUTORIALMODE _tutorial = TUTORIALMODE.NONE, bool bStore = false )
	{
		mBoosterKind = kind;
		tutorialMode = _tutorial;

		// Only campaign count and icon are reset here. Campaign price, time and message are
		// overwritten in BuildDialog only when a campaign is found. A kind other than the three
		// point-ups leaves price, time and count unchanged.
		mCampaignNum = 0;
		mCampaignIcon = 0;
		switch( mBoosterKind )
		{
		case Def.BOOSTER_KIND.MP_POINTUP2:
			mOriginalPrice = MP_BUY_BOOSTER_PRICE_PUP2;
			// In the booster tutorial the 2x point-up costs 0. A campaign price must be below the
			// original to apply, so no discount can show.
			if (tutorialMode == TUTORIALMODE.BOOSTER_BUY) {
				mOriginalPrice = 0;
			}
			mSetEffectTime = MP_BUY_BOOSTER_PRICE_PUP3;
			mSetNum = 1;
			break;
		case Def.BOOSTER_KIND.MP_POINTUP3:
			mOriginalPrice = MP_BUY_BOOSTER_PRICE_PUP3;
			mSetEffectTime = MP_BUY_BOOSTER_PRICE_PUP3;
			mSetNum = 1;
			break;
		case Def.BOOSTER_KIND.MP_POINTUP5:
			mOriginalPrice = MP_BUY_BOOSTER_PRICE_PUP5;
			mSetEffectTime = MP_BUY_BOOSTER_PRICE_PUP3;
			mSetNum = 1;
			break;
		}
		mPrice = mOriginalPrice;

		mbStore = bStore;
	}

	public override void BuildDialog ()
	{
		// Load resources
		JALTAROImage atlas		= SDGraphics.LoadImage( Res.IMAGE.HUD );
		JALTAROImage localizeAtlas = SDGraphics.LoadImage( Res.IMAGE.LOCALIZEHUD );

		UIFont font			= SDGraphics.LoadFont();

		int num = (int)mBoosterKind;
		
		// キャンペーン情報を取得
		int campaignEffectTime, campaignIcon, campaignPrice, campaignDispPriceOff;
		System.DateTime sTime, eTime;
		string campaignMessage;
		// The campaign is looked up by the kind's numeric value as a string; if none is found, the
		// campaign fields keep their earlier values.
		if (mGame.TryGetBoosterCampaign(string.Empty + num, out campaignEffectTime, out campaignIcon, out campaignPrice, out campaignDispPriceOff, out sTime, out eTime, out campaignMessage))
		{
			mCampaignEffectTime = campaignEffectTime;
			mCampaignIcon = campaignIcon;
			mCampaignPrice = campaignPrice;
			mCampaignDispPriceOff = campaignDispPriceOff;
			mCampaignMessage = campaignMessage;
		}

		bool bCp = false;
		// A campaign price applies only when it is positive and lower than the base. Base 30 with
		// campaign 20 charges 20 and sets bCp; campaign 0 or 35 charges 30. bCp later picks the
		// discount button art and the struck-through price.
		if (mCampaignPrice > 0 && mCampaignPrice < mOriginalPrice)
		{
			mPrice = mCampaignPrice;
			bCp = true;
		}else
		{
			mPrice = mOriginalPrice;
		}
			
		// Filter
		JALTAROImage ballon_atlas = SDGraphics.LoadImage( Res.IMAGE.FADE );

		// A 3000x3000 black sprite at 0.35 alpha with a collider dims the screen and catches
		// touches meant for what lies behind the dialog.
		UISprite sprite		= Util.CreateSprite("Filter", this.gameObject, ballon_atlas );
		Util.SetSpriteInfo(sprite, "2", mBaseDepth + 0, Vector3.zero , Vector3.one, false, UIWidget.Pivot.Center );
		sprite.type			= UIBasicSprite.Type.Sliced;
		sprite.SetDimensions(3000,3000);
		sprite.color		= new Color(0.0f, 0.0f, 0.0f, 0.35f);
		NGUITools.AddWidgetCollider(sprite.gameObject);

		// Background
		string title = Localization.Get("Booster" + (int)mBoosterKind + "_Name");	// 買ったものはタイトル
		InitDialogFrame(	DialogBase.DIALOG_SIZE.LARGE,
								DialogBase.DIALOG_STYLE.TITLED,
								title,
								0.0f,
								"61" );	

		// Board
		sprite = Util.CreateSprite("BoosterBoard", this.gameObject, atlas);
		Util.SetSpriteInfo(sprite, "350", mBaseDepth + 2, new Vector3(0.0f,-190.0f,0.0f) , Vector3.one, false, UIWidget.Pivot.Center );
		sprite.type = UIBasicSprite.Type.Advanced;
		sprite.centerType = UIBasicSprite.AdvancedType.Sliced;
		sprite.leftType = UIBasicSprite.AdvancedType.Tiled;
		sprite.topType = UIBasicSprite.AdvancedType.Tiled;
		sprite.rightType = UIBasicSprite.AdvancedType.Tiled;
		sprite.bottomType = UIBasicSprite.AdvancedType.Tiled;
		sprite.SetDimensions(500, 220);

		string tag = string.Empty;
		switch( mBoosterKind )
		{
		default:
		case Def.BOOSTER_KIND.MP_POINTUP2:
			tag = "445";		// icon pointup2
			break;
		case Def.BOOSTER_KIND.MP_POINTUP3:
			tag = "446";		// icon pointup3
			break;
		case Def.BOOSTER_KIND.MP_POINTUP5:
			tag = "447";		// icon pointup5
			break;
		}
		sprite = Util.CreateSprite("BoosterIcon", this.gameObject, atlas);
		Util.SetSpriteInfo(sprite, tag, mBaseDepth + 3, new Vector3(-150.0f,-200.0f,0.0f) , Vector3.one, false, UIWidget.Pivot.Center );
		sprite.SetDimensions(136, 136);
		
		tag = string.Format( Localization.Get( "Booster_PUTime" ), mOriginalEffectTime);
		UILabel label		= Util.CreateLabel("EffectTime", this.gameObject, font);
		Util.SetLabelInfo(label, tag, mBaseDepth + 3, new Vector3(-60.0f, -200.0f, 0.0f), 32, 0, 0, UIWidget.Pivot.Left );
		DialogBase.SetDialogLabelEffect( label );

		// When a different campaign time applies, the base-time label is shrunk, faded to 0.8
		// alpha and raised 20, and a red bar as wide as the label is laid over it. The campaign
		// time is then drawn as an image number beside a second label holding the format text with
		// an empty value.
		if (mCampaignEffectTime > 0 && mCampaignEffectTime != mOriginalEffectTime)
		{
			// キャンペーン時間が設定されていて、オリジナルと同じでなければ
			Color color = Def.DEFAULT_MESSAGE_COLOR;
			color.a = 0.8f;
			label.color		= color;
			label.fontSize	= 28;
			Vector3		vec = label.transform.localPosition;
			vec.y += 20.0f;
			label.transform.localPosition = vec;
			// 取り消し線
			sprite = Util.CreateSprite("StrikeThrougNh", this.gameObject, atlas);
			Util.SetSpriteInfo(sprite, "344", mBaseDepth + 6, vec, Vector3.one, false, UIWidget.Pivot.Left);
			sprite.color = new Color32(209, 20, 20, 255);
			sprite.SetDimensions(label.width, 8);
			// キャンペーン時間
			float fs = 0.4f;
			if (mCampaignEffectTime > 9)
			{
				fs = 0.4f;
			}
			NumberImageString num_str = Util.CreateGameObject("CampaignNum", this.gameObject).AddComponent<NumberImageString>();
			num_str.Init( 2, mCampaignEffectTime, mBaseDepth+8, fs, UIWidget.Pivot.Center, false, false, 1 );
			num_str.transform.localPosition = new Vector3(-50.0f, -235.0f, 0.0f);
			// 固定文字
			tag = string.Format( Localization.Get( "Booster_PUTime" ), string.Empty);
			label		= Util.CreateLabel("EffectTime", this.gameObject, font);
			Util.SetLabelInfo(label, tag, mBaseDepth + 3, new Vector3(-10.0f, -240.0f, 0.0f), 32, 0, 0, UIWidget.Pivot.Left );
			DialogBase.SetDialogLabelEffect( label );
		}

		// Campaign Icon
		switch (mCampaignIcon)
		{
		case 1:	tag = "85";	break;	// L_SALE@3x
		case 2:	tag = "86";	break;	// L_NEW@3x
		case 3:	tag = "87";	break;	// L_RECOMMEND@3x
		case 4:	tag = "88";	break;	// L_WANTTO@3x
		case 5:	tag = "120";break;	// L_SPSALE
		case 6:	tag = "151";break;	// L_CAMPAIGN
		case 7:	tag = "152";break;	// L_GIFTEVENT
		default: tag = "0"; break;
		}
		// Icon values 1 to 7 map to sprites; any other value yields "0", which this check treats
		// as no icon.
		if(!string.IsNullOrEmpty(tag) && string.Compare("0", tag) != 0)
		{
			sprite = Util.CreateSprite("CampaignIcon", this.gameObject, localizeAtlas);
			Util.SetSpriteInfo(sprite, tag, mBaseDepth + 5, new Vector3(70.0f, -120.0f, 0.0f) , Vector3.one, false, UIWidget.Pivot.Center );
		}

		string text = string.Empty;
		string limit_day = string.Empty;
		// The kind whose value is NONE + 6 picks its text by whether the current stage's
		// LimitMoves is zero; every other kind uses its _Desc entry.
		if( num == (int)Def.BOOSTER_KIND.NONE + 6 )
		{
			if( mGame.mCurrentStage.LimitMoves == 0 )
			{
				text = Localization.Get( "Booster" + (int)mBoosterKind + "_DescT" );	// ステージ最後にxx個多い
			}else
			{
				text = Localization.Get( "Booster" + (int)mBoosterKind + "_DescM" );	// xx手多い、ステージ最後にxx個多い
			}
			tag = text + limit_day;
		}else
		{
			tag = Localization.Get( "Booster" + (int)mBoosterKind + "_Desc" ) + text + limit_day;
		}
		
		label = Util.CreateLabel("Desc", this.gameObject, font);
		Util.SetLabelInfo(label, tag, mBaseDepth + 3, new Vector3(0.0f, -350.0f, 0.0f), 26, 0, 0,  UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect( label );

		// Button
		string button_tag = "15";
		if (bCp)
		{
			button_tag = "116";	// 割引あり
		}
		UIImageButton button = Util.CreateJellyImageButton(("BuyButton"), this.gameObject, localizeAtlas	);
		Util.SetImageButtonInfo( button, button_tag, button_tag, button_tag, mBaseDepth + 3, new Vector3(0.0f, -460.0f, 0.0f), Vector3.one);
		Util.AddImageButtonMessage( button, this.gameObject, "OnBuyPushed", UIButtonMessage.Trigger.OnClick);

		mBuyButton = button;

		// With a discount, the charged price sits at x 130 and the base price at 58 under a red
		// 50-wide bar; without one, only the price is shown, at 106. Either way the price turns
		// red when it exceeds the player's Dollar.
		if (bCp)
		{
			// value
			label = Util.CreateLabel("Price", button.gameObject, font);
			Util.SetLabelInfo(label, "" + mPrice, mBaseDepth + 4, new Vector3(130.0f, -2.0f, 0.0f), 32, 0, 0,  UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect( label );
			if (mPrice > mGame.mPlayer.Dollar)
			{
				label.color = new Color(1f, 0.1f, 0.1f); // red		
			}

			label = Util.CreateLabel("OriginPrice", button.gameObject, font);
			Util.SetLabelInfo(label, "" + mOriginalPrice, mBaseDepth + 4, new Vector3(58.0f, -2.0f, 0.0f), 32, 0, 0,  UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect( label );

			sprite = Util.CreateSprite("StrikeThrough", button.gameObject, atlas);
			Util.SetSpriteInfo(sprite, "344", mBaseDepth + 5, new Vector3(60.5f, 0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
			sprite.color = new Color32(209, 20, 20, 255);
			sprite.SetDimensions(50, 8);

			// A positive percentage shows the OFF tag with that number, zero shows the SALE tag,
			// and a negative value shows neither.
			if (mCampaignDispPriceOff > 0)
			{
				// 値引き率が設定済み
				UISsSprite sp = Util.CreateUISsSprite("PriceOffIcon", button.gameObject, Res.ANIMATION_INDEX.POFF_OFF_TAG, Vector3.zero, Vector3.one, mBaseDepth + 5);
				sp.transform.localPosition = new Vector3(195.0f, 30.0f, 0.0f);
				label = Util.CreateLabel("PriceOFF", button.gameObject, font);
				Util.SetLabelInfo(label, "" + mCampaignDispPriceOff, mBaseDepth + 6, new Vector3(179.0f, 42.5f, 0.0f), 23, 0, 0, UIWidget.Pivot.Center);
				DialogBase.SetDialogLabelEffect( label );
				label.color = Color.white;
			}else if (mCampaignDispPriceOff == 0)
			{
				// SALE 表示
				UISsSprite sp = Util.CreateUISsSprite("PriceOffIcon", button.gameObject, Res.ANIMATION_INDEX.POFF_SALE_TAG, Vector3.zero, Vector3.one, mBaseDepth + 5);
				sp.transform.localPosition = new Vector3(195.0f, 30.0f, 0.0f);
			}
			
			if (!string.IsNullOrEmpty(mCampaignMessage))
			{
				// おしらせ 
				sprite = Util.CreateSprite("TimeSprite", this.gameObject, atlas);
				Util.SetSpriteInfo(sprite, "469", mBaseDepth + 4, new Vector3(0.0f, -530f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
				sprite.type = UIBasicSprite.Type.Sliced;
				sprite.SetDimensions(430, 42);
				
				tag = mCampaignMessage;
				label = Util.CreateLabel("Time", this.gameObject, font);
				Util.SetLabelInfo(label, tag, mBaseDepth + 5, new Vector3(0.0f, -530, 0.0f), 22, 0, 0,  UIWidget.Pivot.Center);
				DialogBase.SetDialogLabelEffect( label );
			}
		}else
		{
			// value
			label = Util.CreateLabel("Price", button.gameObject, font);
			Util.SetLabelInfo(label, "" + mPrice, mBaseDepth + 4, new Vector3(106.0f, -2.0f, 0.0f), 32, 0, 0,  UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect( label );
			if (mPrice > mGame.mPlayer.Dollar)
			{
				label.color = new Color(1f, 0.1f, 0.1f); // red		
			}
		}

		CreateCancelButton("OnCancelPushed");
	}
	
	public override void OnOpenFinished()
	{
	}
	
	public override void OnCloseFinished()
	{
		// The callback runs before the object is destroyed, with the effect time already converted
		// to seconds.
		if(mCallback != null)
		{
			mCallback(mSelectItem, mBoosterKind, EffectTimeSec);
		}
		Destroy(this.gameObject);
	}
	
	public override void OnBackKeyPress()
	{
		// Back goes through the same guards as the cancel button, including the tutorial block.
		OnCancelPushed(null);
	}

	public void OnBuyPushed( GameObject go )
	{
		// The press is ignored while busy, outside MAIN, or in a tutorial not yet at CAN_BUY; the
		// button itself must also report enabled.
		if(GetBusy()){
			return;
		}
		if(mState.GetStatus()!= STATE.MAIN){
			return;
		}
		
		if(tutorialMode != TUTORIALMODE.NONE)
		{
			if( tutorialMode != TUTORIALMODE.BOOSTER_BUY ||
				tutorial_step != TUTORIAL_BOOSTER_BUY_STEP.CAN_BUY )
			{
				return;
			}
		}
		
		if ( go.GetComponent<JellyImageButton>().IsEnable() ){
			// A tutorial purchase goes through even without enough Dollar.
			if(mPrice <= mGame.mPlayer.Dollar || tutorialMode == TUTORIALMODE.BOOSTER_BUY){
				CramBoosterString cbs = new CramBoosterString();
				mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_POSITIVE );
				mSelectItem = SELECT_ITEM.BUY_COMPLETE;
				// Boosters are granted and recorded before the charge, and the game is saved
				// before any reporting.
				mGame.mPlayer.AddBoosterNum(mBoosterKind, mSetNum );
				cbs.SetBoosterNum(mBoosterKind, mSetNum );
				// This is read before SubDollar runs, so CramSpendGemBooster gets the value from
				// before this payment.
				int MC = mGame.mPlayer.MasterCurrency;
				mGame.mPlayer.SubDollar(mPrice);
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PAY);
				//課金履歴記録
				mGame.mPlayer.SetLastBuyItemInfo(2, (int)mBoosterKind);

				mGame.Save();
				// Tutorial purchases are saved but never reported to CramBuyBooster, Marketing or
				// CramSpendGemBooster. eventId stays 0 unless trial event mode is on.
				if(tutorialMode != TUTORIALMODE.BOOSTER_BUY){
					int eventId = 0;
					if( mGame.mTrialEventMode ) eventId = mGame.mEventId;
					mGame.CramBuyBooster(mPrice, mSetNum, Place, (int)mBoosterKind, cbs );
					string itemName = "Booster."+mBoosterKind.ToString();
					SingletonMonoBehaviour<Marketing>.Instance.Spend(itemName,"Gem",mSetNum,mPrice);
					mGame.CramSpendGemBooster(mBoosterKind, MC, mPrice, eventId );
				}

				// Opened from the store, the dialog waits in WAIT for an OK confirmation, whose
				// close then closes it; otherwise it closes at once.
				if (mbStore)
				{
					ConfirmDialog dialog = Util.CreateGameObject("SaledConfirmDialog", transform.parent.gameObject).AddComponent<ConfirmDialog>();
					dialog.Init(Localization.Get("BuySaled_Title"),
								Localization.Get("BuySaled_Desc"),
								ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
					dialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(OnSaledConfirmClosed));
					dialog.SetBaseDepth(mBaseDepth+10);
					mState.Reset(STATE.WAIT, true);
				}else
				{
					Close();
				}

			}else{
				// Without enough Dollar, a YES/NO prompt opens and the dialog stays in WAIT until
				// OnConfirmClosed runs.
				ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", transform.parent.gameObject).AddComponent<ConfirmDialog>();
				dialog.Init(Localization.Get("NoMoreSD_Title"),
							Localization.Get("NoMoreSD_Desc"),
							ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
				dialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed( OnConfirmClosed ));
				dialog.SetBaseDepth(mBaseDepth+10);
				mState.Reset(STATE.WAIT, true);
			}
		}
	}

	private void OnSaledConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		Close();
	}

	public void OnConfirmClosed( ConfirmDialog.SELECT_ITEM item )
	{
		// YES opens the shop and keeps WAIT until OnPurchaseDialogClosed runs; NO returns to MAIN
		// right away.
		if(item == ConfirmDialog.SELECT_ITEM.YES) {
			PurchaseDialog pdialog = Util.CreateGameObject("PurchasDialog", transform.parent.gameObject).AddComponent<PurchaseDialog>();
			pdialog.SetBaseDepth(mBaseDepth+10);			
			pdialog.SetClosedCallback(new PurchaseDialog.OnDialogClosed( OnPurchaseDialogClosed ));
		} else {
			mState.Change(STATE.MAIN);
		}
	}
	
	public void OnSDPushed( GameObject go )
	{
		if(GetBusy()){
			return;
		}
		if(mState.GetStatus()!= STATE.MAIN){
			return;
		}
		// ショップダイアログを開く
		PurchaseDialog dialog = Util.CreateGameObject("PurchasDialog", transform.parent.gameObject).AddComponent<PurchaseDialog>();
		dialog.SetBaseDepth(mBaseDepth+10);			
		dialog.SetClosedCallback(new PurchaseDialog.OnDialogClosed( OnPurchaseDialogClosed ));
		mState.Reset(STATE.WAIT, true);
	}
	
	public void OnPurchaseDialogClosed()
	{
		//SDの色を更新
		UILabel label =  GameObject.Find("Price").GetComponent<UILabel>();
		if(mPrice > mGame.mPlayer.Dollar){
			label.color = new Color(1f, 0.1f, 0.1f); // red		
		} else {
			label.color = Def.DEFAULT_MESSAGE_COLOR;
		}
		mState.Change(STATE.MAIN);
	}

	public void OnCancelPushed( GameObject go )
	{
		if(GetBusy()){
			return;
		}
		if(mState.GetStatus()!= STATE.MAIN){
			return;
		}

		// Cancel, and the back key that routes here, do nothing in any tutorial mode.
		if(tutorialMode != TUTORIALMODE.NONE)
		{
			return;
		}
		
		mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_NEGATIVE );
		mSelectItem = SELECT_ITEM.CANCEL;
		Close();
	}
	
	public void SetClosedCallback(OnDialogClosed callback)
	{
		// Only one callback is kept: a later call replaces it, and with none set, closing reports
		// nothing.
		mCallback = callback;
	}
}
