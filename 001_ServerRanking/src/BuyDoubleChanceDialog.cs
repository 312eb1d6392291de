/*
 * Shows a confirmation dialog that sells a set of rainbow boosters for gems, then reports the
 * player's choice to a caller. Init stores the buyer segment, price and fixed item values.
 * BuildDialog reads Kind, mSetNum and mPrice, so Init must run first for the icon, count and price
 * to appear. Update drives the entry animation from WAITIN through IN to MAIN, and every button
 * handler acts only in MAIN while the base is not busy. A shortfall of gems parks the dialog in
 * WAIT behind a confirm or shop dialog until it returns to MAIN. OnCloseFinished passes
 * mSelectItem to the callback and destroys the object.
 */
using UnityEngine;

/// <summary>
/// 特別価格確認ダイアログ
/// </summary>
public class BuyDoubleChanceDialog : DialogBase
{
	/// <summary>
	/// プロパティ 
	/// </summary>
	public int Place { get; set; }
	/// <summary>
	/// Read-only view of mPurchaseKind set by Init; OnBuyPushed uses it to choose the gem-spend
	/// category.
	/// </summary>
	public PurchaseSegment.KIND PurchaseKind { get { return mPurchaseKind; } }
	public long IAPVol    { get; private set; }												// IAP額
	public long IAPCount  { get; private set; }												// IAP回数
	public long AllIAPVol { get; private set; }												// IAP額
	public long AllIAPCount { get; private set; }											// IAP回数
	public double FirstIAPTime { get; private set; }										// 初回IAP時間
	/// <summary>
	/// Init always sets this to 2, which selects the rainbow booster in BuildDialog and OnBuyPushed
	/// and gives the point type 312.
	/// </summary>
	public int Kind { get; private set; }
	/// <summary>
	/// Returns mSetNum; OnBuyPushed copies it into BoosterNum2 after a purchase.
	/// </summary>
	public int Value {
		get{
			return mSetNum;
		}
	}
	/// <summary>
	/// Init resets all three counts to 0, and only BoosterNum2, the rainbow count, is set when a
	/// purchase succeeds.
	/// </summary>
	public int BoosterNum0 { get; private set; }
	public int BoosterNum1 { get; private set; }
	public int BoosterNum2 { get; private set; }

	/// <summary>
	/// 選択項目
	/// </summary>
	public enum SELECT_ITEM
	{																			
		/// <summary>
		/// Value handed to the closed callback: a completed purchase sets BUY_COMPLETE, and cancel
		/// or the back key sets CANCEL.
		/// </summary>
		BUY_COMPLETE = 0,
		CANCEL,
		BUY_DOLLAR
	}
	
	/// <summary>
	/// 閉じた後に呼ばれるデリゲート
	/// </summary>
	public delegate void OnDialogClosed(SELECT_ITEM i);

	/// <summary>
	/// 状態
	/// </summary>
	public enum STATE
	{
		/// <summary>
		/// WAITIN runs the delayed entry, IN lasts while the tweens play, MAIN accepts buttons,
		/// WAIT holds while a child dialog is open.
		/// </summary>
		WAITIN = 0,
		IN,							
		MAIN,						
		WAIT,					
	}
	
	/// <summary>
	/// 初期化処理
	/// </summary>	
	public override void Start()
	{
		base.Start();
	}
	
	/// <summary>
	/// 繰り返し呼ばれる処理
	/// </summary>
	public override void Update()
	{
		base.Update();
		// While the base is busy, only the state manager advances, so no per-state handler runs.
		if (GetBusy())
		{
			mState.Update();
			return;
		}

		switch (mState.GetStatus())
		{
			// Only WAITIN has per-frame work; the other states change through tween and dialog
			// callbacks.
			case STATE.WAITIN: WaitInUpdate(); break;
			case STATE.IN: break;
			case STATE.MAIN: break;
			case STATE.WAIT: break;
		}

		mState.Update();
	}

	public GameObject m_windowBase;
	/// <summary>
	/// Counts up during WAITIN; OnTweenFinish sets it back to 0, so the first-frame setup in
	/// WaitInUpdate runs again if the state ever returns to WAITIN.
	/// </summary>
	private float m_waitTimer = 0f;
	/// <summary>
	/// Delay in seconds before the entry tweens start, about 4.5 frames at 60 fps (0.075 × 60).
	/// </summary>
	private const float cWaitTime = 0.075f;

	public void Init(PurchaseSegment.KIND kind, long iapVol, long iapCount, long allIapVol, long allIapCount, double firstIapTime, int price)
	{
		// The kind and set number are fixed here, so the dialog always offers one rainbow booster
		// whatever the price argument.
		int kind1 = 2;
		int setNum = 1;

		mPurchaseKind = kind;
		IAPVol = iapVol;               
		IAPCount = iapCount;           
		AllIAPVol = allIapVol;         
		AllIAPCount = allIapCount;     
		FirstIAPTime = firstIapTime;   
		// Compared against the player's dollars in BuildDialog, OnBuyPushed and
		// OnPurchaseDialogClosed.
		mPrice = price;              

		Kind = kind1;
		BoosterNum0 = 0;
		BoosterNum1 = 0;
		BoosterNum2 = 0;
		// Smallの場合レインボーを１つのみ販売
		mSetNum = setNum;
	}


	/// <summary>
	/// Starts in WAITIN so that the first Update frames run WaitInUpdate.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.WAITIN);

	public void WaitInUpdate()
	{
		if (m_waitTimer < cWaitTime)
		{
			// On the first frame only (timer exactly 0), the window offset moves from this object
			// onto m_windowBase and the object collapses to the origin at zero scale. BuildDialog
			// set this object's y to 260, so the window keeps y 260 while the object goes to 0.
			if (m_waitTimer == 0f)
			{
				m_windowBase.transform.localPosition = new Vector3(0, this.gameObject.transform.localPosition.y, 0f);
				this.gameObject.transform.localPosition = Vector3.zero;
				this.gameObject.transform.localScale = Vector3.zero;
			}
			m_waitTimer += Time.deltaTime;
		}
		else
		{
			// Scales from zero to one in 0.4 s while spinning 0 to -720 degrees (two turns).
			// Switching to IN in the same frame keeps this branch from starting the tweens again
			// on the next frame.
			TweenUtil.ScaleTo(this.gameObject, Vector3.one, iTween.EaseType.easeInOutSine, iTween.LoopType.none, 0.4f, "OnTweenFinish");
			// The "onupdate" and "oncomplete" strings must match the method names below exactly,
			// because iTween calls those methods by name.
			iTween.ValueTo(this.gameObject, iTween.Hash(
					"from", 0f
					, "to", -720f
					, "time", 0.4f
					, "easetype", iTween.EaseType.easeInOutQuad
					, "onupdate", "OnWaitInTweenUpdate"
					, "oncomplete", "OnWaintInTweenComplete"));
			mState.Change(STATE.IN);
		}
	}

	void OnWaitInTweenUpdate(float value)
	{
		this.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, value));
	}
	void OnWaintInTweenComplete()
	{
		// Snaps to exact identity so no leftover angle from the last tween step remains.
		this.gameObject.transform.localRotation = Quaternion.identity;
	}

	void OnTweenFinish()
	{
		this.gameObject.transform.localScale = Vector3.one;
		// The filter was built under the parent, so this object's zero-to-one scale never shrank
		// it. Once it moves under this object, it is destroyed together with this object in
		// OnCloseFinished.
		mFilter.gameObject.transform.parent = gameObject.transform;
		// From here the buy and cancel handlers accept input.
		mState.Change(STATE.MAIN);
		m_waitTimer = 0f;
	}

	UISprite mFilter = null;

	/// <summary>
	/// ダイアログを作る
	/// </summary>
	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage ToLocalizeAtlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage PuzzleLocalAtlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEPUZZLEHUD);
		UIFont font = SDGraphics.LoadFont();

		UILabel label;
		string message;
		UISprite sprite = null;
		UIImageButton but;
		NumberImageString num;

		JALTAROImage filterAtlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
		// A 3000×3000 black sprite at 35% alpha with a collider dims the screen and catches
		// touches behind the dialog.
		UISprite UIfilter = Util.CreateSprite("Filter", gameObject.transform.parent.gameObject, filterAtlas);
		mFilter = UIfilter;
		Util.SetSpriteInfo(UIfilter, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
		UIfilter.type = UIBasicSprite.Type.Sliced;
		UIfilter.SetDimensions(3000, 3000);
		UIfilter.color = new Color(0.0f, 0.0f, 0.0f, 0.35f);
		NGUITools.AddWidgetCollider(UIfilter.gameObject);
		
		// ウィンドウ
		m_windowBase = Util.CreateGameObject("WindowBase", this.gameObject);
		mDialogFrame = Util.CreateSprite("DlgBase", m_windowBase, atlas);
		Util.SetSpriteInfo(mDialogFrame, "471", mBaseDepth + 1, new Vector3(0.0f, -92.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
		mDialogFrame.type = UIBasicSprite.Type.Advanced;
		mDialogFrame.centerType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.leftType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.topType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.rightType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.bottomType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.SetDimensions(560, 580);
		mDialogFrame.gameObject.transform.localPosition = new Vector3(0.0f, -(280f), 0.0f);

		this.gameObject.transform.localPosition = new Vector3(0, 260f, 0f);
		Vector2 scrnSize = Util.LogScreenSize();

		float changePos = 750f; // カード待機は閉じ切る位置を休むのでこれで隠れる位置にもっていく。
		// Places the window off screen at y = screenHeight/2 − 260 + 750; a 1136-high screen gives
		// 568 − 260 + 750 = 1058. WaitInUpdate replaces this position on its first frame.
		m_windowBase.transform.localPosition = new Vector3(0, ((scrnSize.y / 2f) - this.gameObject.transform.localPosition.y) + changePos, 0f);


		// ダブルチャンス
		sprite = Util.CreateSprite("DoubleChance", m_windowBase, PuzzleLocalAtlas);
		Util.SetSpriteInfo(sprite, "2", mBaseDepth + 4, new Vector3(0, 75, 0), Vector3.one, false, UIWidget.Pivot.Center);

		// 商品説明
		sprite = Util.CreateSprite("SpecialPrice", m_windowBase, atlas);
		Util.SetSpriteInfo(sprite, "451", mBaseDepth + 3, new Vector3(0.0f, -150, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
		sprite.type = UIBasicSprite.Type.Advanced;
		sprite.centerType = UIBasicSprite.AdvancedType.Sliced;
		sprite.leftType = UIBasicSprite.AdvancedType.Sliced;
		sprite.topType = UIBasicSprite.AdvancedType.Sliced;
		sprite.rightType = UIBasicSprite.AdvancedType.Sliced;
		sprite.bottomType = UIBasicSprite.AdvancedType.Sliced;
		sprite.SetDimensions(540, 120);

		message = Localization.Get("DoubleChance_Desc");
		label = Util.CreateLabel("Desc", sprite.gameObject, font);
		Util.SetLabelInfo(label, message, mBaseDepth + 4, new Vector3(0.0f, 0.0f, 0.0f), 24, 0, 0, UIWidget.Pivot.Center);
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		label.color = Color.white;
		label.spacingY = 10;
		label.SetDimensions(540, 80);

		// ブースター表示
		sprite = Util.CreateSprite("BoosterBoard", m_windowBase, atlas);
		Util.SetSpriteInfo(sprite, "350", mBaseDepth + 2, new Vector3(0.0f, -290, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
		sprite.type = UIBasicSprite.Type.Advanced;
		sprite.centerType = UIBasicSprite.AdvancedType.Sliced;
		sprite.leftType = UIBasicSprite.AdvancedType.Tiled;
		sprite.topType = UIBasicSprite.AdvancedType.Tiled;
		sprite.rightType = UIBasicSprite.AdvancedType.Tiled;
		sprite.bottomType = UIBasicSprite.AdvancedType.Tiled;
		sprite.SetDimensions(500, 220);

		// Both offsets stay 0 here and only shift the "MultiSym" label and the count image
		// horizontally.
		int symArrowOffset = 0;
		int setNumOffset = 0;

		// Only Kind 2 gets an icon; any other kind shows the board with no icon.
		switch (Kind)
		{
			case 2:
				sprite = Util.CreateSprite("BoosterIcon", m_windowBase, atlas);
				Util.SetSpriteInfo(sprite, "38", mBaseDepth + 3, new Vector3(-100, -280, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
				sprite.SetDimensions(136, 136);
				break;
		}

		message = Localization.Get("BuyItem_MultiSym");
		label = Util.CreateLabel("MultiSym", m_windowBase, font);
		Util.SetLabelInfo(label, message, mBaseDepth + 3, new Vector3(20 + symArrowOffset, -280, 0.0f), 36, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(label);

		num = Util.CreateGameObject("SetNum", m_windowBase).AddComponent<NumberImageString>();
		// Draws mSetNum as number images beside the label.
		num.Init(1, mSetNum, mBaseDepth + 3, 1.75f, UIWidget.Pivot.Center, false, false, 0);
		num.transform.localPosition = new Vector3(80 + setNumOffset, -280, 0.0f);
		num.SetColor(Def.DEFAULT_MESSAGE_COLOR);

		message = Localization.Get("BoosterChance_WarningDesc");
		label = Util.CreateLabel("WarningDesc", m_windowBase, font);
		Util.SetLabelInfo(label, message, mBaseDepth + 3, new Vector3(0, -375, 0.0f), 20, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(label);
		label.color = Color.red;

		// 購入ボタン
		but = Util.CreateJellyImageButton("BuyButton", m_windowBase, ToLocalizeAtlas);
		Util.SetImageButtonInfo(but, "15", "15", "15", mBaseDepth + 3, new Vector3(0, -485f, 0.0f), Vector3.one);
		Util.AddImageButtonMessage(but, gameObject, "OnBuyPushed", UIButtonMessage.Trigger.OnClick);

		label = Util.CreateLabel("Price", but.gameObject, font);
		// The label is named "Price" because OnPurchaseDialogClosed looks it up by that name to
		// recolor it.
		Util.SetLabelInfo(label, "" + mPrice, mBaseDepth + 4, new Vector3(106, -2f, 0.0f), 32, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(label);

		// A red price tells the player they cannot afford the item yet.
		if (mPrice > mGame.mPlayer.Dollar)
		{
			label.color = new Color(1.0f, 0.1f, 0.1f);
		}

		// 閉じるボタン
		but = Util.CreateJellyImageButton("ButtonCansel", m_windowBase, ToLocalizeAtlas);
		// Sits 60 units below the frame's height, so 580 gives y −640.
		Util.SetImageButtonInfo(but, "7", "7", "7", mBaseDepth + 3, new Vector3(0, -(mDialogFrame.height) - 60.0f, 0.0f), Vector3.one);
		Util.AddImageButtonMessage(but, gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
	}
	
	/// <summary>
	/// ダイアログのオープンが完了した時
	/// </summary>
	public override void OnOpenFinished()
	{
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_UNLOCK );
	}
	
	/// <summary>
	/// ダイアログのクローズが完了した時
	/// </summary>
	public override void OnCloseFinished()
	{
		// The callback is optional; when it is set it receives the selection recorded by a buy or
		// cancel.
		if (mCallback != null)
		{
			mCallback(mSelectItem);
		}

		Destroy(gameObject);
	}

	/// <summary>
	/// BackKeyが押された時の処理
	/// </summary>
	public override void OnBackKeyPress()
	{
		// Shares the cancel path, including its busy and MAIN checks.
		OnCancelPushed(null);
	}

	/// <summary>
	/// 購入が押された時
	/// </summary>
	public void OnBuyPushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}

		// Blocks input during the entry animation and while a child dialog holds the state in
		// WAIT.
		if(mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		JellyImageButton jb = go.GetComponent<JellyImageButton>();
		if (jb.IsEnable())
		{
			if (mPrice <= mGame.mPlayer.Dollar)
			{
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);

				mSelectItem = SELECT_ITEM.BUY_COMPLETE;

				CramBoosterString cramBooster = new CramBoosterString();

				switch(Kind)
				{
					case 2:
						// The booster is granted before the currency is deducted, and both happen
						// before the save.
						mGame.mPlayer.AddBoosterNum(Def.BOOSTER_KIND.RAINBOW, mSetNum);
						BoosterNum2 = this.Value; 
						cramBooster.SetBoosterNum(Def.BOOSTER_KIND.RAINBOW, mSetNum);
						break;
				}

				// Balance captured before SubDollar and passed to CramSpendGem as the pre-purchase
				// amount.
				int myDollar = mGame.mPlayer.MasterCurrency;

				mGame.mPlayer.SubDollar(mPrice);
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PAY);
				mGame.mPlayer.SetLastBuyItemInfo((int)Def.GEM_USED_KIND.BOOSTER, Kind);
				mGame.Save();

				// Kind 2 gives 312, which is also used in the marketing event name "Booster.312".
				int pointType = 310 + Kind;
				int timeLimit = 0;
				// In event or trial-event mode the event id goes into the spend log; otherwise it
				// is 0.
				if (mGame.mEventMode || mGame.mTrialEventMode)
				{
					timeLimit = mGame.mEventId;
				}
				mGame.CramBuyBooster(mPrice, mSetNum, Place, pointType, cramBooster);
				string eventId_Name = "Booster." + pointType.ToString();
				SingletonMonoBehaviour<Marketing>.Instance.Spend(eventId_Name, "Gem", mSetNum, mPrice);

				Def.GEM_SPEND_KIND gemSpend_kind = Def.GEM_SPEND_KIND.DOUBLE_CHANCE_NON_PURCHASE;
				// Any segment other than low or high purchase is logged as non-purchase.
				switch(mPurchaseKind)
				{
					case PurchaseSegment.KIND.LOW_PURCHASE : 
						gemSpend_kind = Def.GEM_SPEND_KIND.DOUBLE_CHANCE_LOW_PURCHASE;
						break;
					case PurchaseSegment.KIND.HIGH_PURCHASE : 
						gemSpend_kind = Def.GEM_SPEND_KIND.DOUBLE_CHANCE_HIGH_PURCHASE;
						break;
					case PurchaseSegment.KIND.NON_PURCHASE :
					default :
						gemSpend_kind = Def.GEM_SPEND_KIND.DOUBLE_CHANCE_NON_PURCHASE;
						break;
				}
				mGame.CramSpendGem(gemSpend_kind, myDollar, mPrice, timeLimit);

				// Closing leads to OnCloseFinished, which reports BUY_COMPLETE.
				Close();
			}
			else
			{
				// Not enough gems: a yes/no prompt opens 10 depth above this dialog, and WAIT
				// keeps this dialog's buttons inert until a callback returns it to MAIN.
				ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", this.transform.parent.gameObject).AddComponent<ConfirmDialog>();
				dialog.Init(Localization.Get("NoMoreSD_Title"), Localization.Get("NoMoreSD_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
				dialog.SetClosedCallback(OnConfirmClosed);
				dialog.SetBaseDepth(mBaseDepth + 10);
				mState.Reset(STATE.WAIT, true);
			}
		}
	}

	public void OnConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		// YES opens the shop and leaves the state in WAIT; the shop's close callback restores
		// MAIN.
		if (item == ConfirmDialog.SELECT_ITEM.YES)
		{
			PurchaseDialog dialog = Util.CreateGameObject("PurchasDialog", this.transform.parent.gameObject).AddComponent<PurchaseDialog>();
			dialog.SetBaseDepth(mBaseDepth + 10);
			dialog.SetClosedCallback(OnPurchaseDialogClosed);
		}
		else
		{
			mState.Change(STATE.MAIN);
		}
	}

	/// <summary>
	/// Opens the shop directly with the same guards and WAIT hold as the buy path.
	/// </summary>
	public void OnSDPushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}

		if(mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		PurchaseDialog dialog = Util.CreateGameObject("PurchasDialog", this.transform.parent.gameObject).AddComponent<PurchaseDialog>();
		dialog.SetBaseDepth(mBaseDepth + 10);
		dialog.SetClosedCallback(OnPurchaseDialogClosed);
		mState.Reset(STATE.WAIT, true);
	}

	/// <summary>
	/// ショップから戻ってきた時
	/// </summary>
	public void OnPurchaseDialogClosed()
	{
		// The dollar count may have changed in the shop, so the price color is recomputed either
		// way.
		UILabel label = GameObject.Find("Price").GetComponent<UILabel>();

		if (mPrice > mGame.mPlayer.Dollar)
		{
			label.color = new Color(1.0f, 0.1f, 0.1f);
		}
		else
		{
			label.color = Def.DEFAULT_MESSAGE_COLOR;
		}

		mState.Change(STATE.MAIN);
	}

	/// <summary>
	/// cancelが押された時
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}

		if(mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE );
		// Recorded so that OnCloseFinished reports CANCEL.
		mSelectItem = SELECT_ITEM.CANCEL;
		Close();
	}

	/// <summary>
	/// 閉じた後に呼ばれるデリゲートをセットする
	/// </summary>
	public void SetClosedCallback(OnDialogClosed callback)
	{
		// May be left unset; OnCloseFinished skips a null callback.
		mCallback = callback;
	}

	/// <summary>
	/// メンバ変数
	/// </summary>
	private SELECT_ITEM mSelectItem;
	private OnDialogClosed mCallback     = null;
	/// <summary>
	/// Set by Init; exposed through PurchaseKind and mapped to a gem-spend kind when buying.
	/// </summary>
	private PurchaseSegment.KIND mPurchaseKind; // 課金支払い状態
	private int mPrice;					// 価格
	private int mSetNum;				// セット数
}
