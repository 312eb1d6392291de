/*
 * Booster sale dialog whose offer depends on the purchase segment given to Init: Init fixes price,
 * quantity and Kind, and BuildDialog lays out icons, count and price from those values, so Init
 * has to run before BuildDialog. Pressing Buy checks the MAIN state and the player's Dollar
 * balance; with enough, it grants the boosters, charges, saves, logs and closes, otherwise it
 * opens a confirm dialog and then a purchase dialog while the state sits in WAIT. Every button
 * handler ignores input unless the state is MAIN. When closing finishes, the stored callback
 * receives mSelectItem and the object is destroyed.
 */
using System;
using UnityEngine;

public class BuyBoosterChanceDialog : BuyBoosterDialog
{
	public delegate void OnDialogClosed(SELECT_ITEM i);

	/// <summary>
	/// Set to BUY_COMPLETE in OnBuyPushed or CANCEL in OnCancelPushed just before Close, then
	/// handed to mCallback in OnCloseFinished.
	/// </summary>
	private SELECT_ITEM mSelectItem;

	BuyBoosterChanceDialog.OnDialogClosed mCallback = null;

	// IAP設定
	public override int Place	// 課金場所
	{
		// Set from outside; its value is only passed on to CramBuyBooster as the purchase
		// location.
		get; set;
	}

	public PurchaseSegment.KIND PurchaseKind
	{
		get { return (mPurchaseKind); }
	}

	/// <summary>
	/// Init copies these purchase statistics from its arguments; they are exposed read-only to
	/// other code.
	/// </summary>
	public long IAPVol { get; private set; }	// IAPで課金した累計金額
	public long IAPCount { get; private set; }	// IAPで課金した回数
	public long AllIAPVol { get; private set; }	// IAPで課金した累計金額
	public long AllIAPCount { get; private set; }	// IAPで課金した回数
	public double FirstIAPTime { get; private set; }	// 課金開始時間

	private PurchaseSegment.KIND mPurchaseKind;

	public int Kind { get; private set; }
	public int Amount
	{
		get { return (mSetNum); }
	}
	private int mPrice;
	private int mSetNum;

	public override void Start()
	{
		base.Start();

		// Plays the sound once the base setup has run.
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_UNLOCK);
	}

	public override void Update()
	{
		base.Update();

		// While busy, the state machine still advances but the status switch is skipped.
		if (GetBusy() == true)
		{
			mState.Update();
			return;
		}

		switch (mState.GetStatus())
		{
			case STATE.MAIN:
				break;
				
			case STATE.WAIT:
				break;
		}

		mState.Update();
	}

	public void Init(PurchaseSegment.KIND kind, long iapVol,long iapCount, long allIapVol, long allIapCount, double firstIapTime)
	{
		mPurchaseKind = kind;

		IAPVol = iapVol;
		IAPCount = iapCount;
		AllIAPVol = allIapVol;
		AllIAPCount = allIapCount;
		FirstIAPTime = firstIapTime;

		// Default Kind; any segment not matched below keeps 300 and leaves mPrice and mSetNum
		// untouched, which is zero on a fresh instance.
		Kind = 300;

		switch(mPurchaseKind)
		{
			case PurchaseSegment.KIND.NON_PURCHASE:
				// Non and low purchasers get one booster for 3; high purchasers get one each of
				// three kinds for 15 (see OnBuyPushed).
				mPrice = 3;
				mSetNum = 1;
				Kind = 301;
				break;
				
			case PurchaseSegment.KIND.LOW_PURCHASE:
				mPrice = 3;
				mSetNum = 1;
				Kind = 301;
				break;

			case PurchaseSegment.KIND.HIGH_PURCHASE:
				mPrice = 15;
				mSetNum = 1;
				Kind = 300;
				break;
			
		}
	}

	public override void BuildDialog()
	{
		// Image
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlasL = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage atlasLP = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEPUZZLEHUD);
		// Font
		UIFont font = SDGraphics.LoadFont();
		
		UILabel labelWk;
		string str;
		UISprite sprWk;

		UIImageButton imageButtonWk;
		
		NumberImageString numImgStr;

		// カーテン作成
		JALTAROImage curtainImage = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UISprite spriteCurtain = Util.CreateSprite("Filter", base.gameObject, curtainImage);
		// A 3000 by 3000 black sprite at 35% alpha with a collider, so touches behind the dialog
		// land on the curtain.
		Util.SetSpriteInfo(spriteCurtain, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		spriteCurtain.type = UIBasicSprite.Type.Sliced;
		spriteCurtain.SetDimensions(3000, 3000);
		spriteCurtain.color = new Color(0.0f, 0.0f, 0.0f, 0.35f);
		NGUITools.AddWidgetCollider(spriteCurtain.gameObject);

		InitDialogFrame(DIALOG_SIZE.LARGE, DIALOG_STYLE.NONTITLED, string.Empty, 0, "426");

		sprWk = Util.CreateSprite("SpecialChance", gameObject, atlasLP);
		Util.SetSpriteInfo(sprWk, "1", mBaseDepth + 4, new Vector3(0.0f, 42.0f, 0.0f), Vector3.one, false);

		sprWk = Util.CreateSprite("SpecialPrice", gameObject, atlas);
		Util.SetSpriteInfo(sprWk, "451", mBaseDepth + 3, new Vector3(0.0f, -150.0f, 0.0f), Vector3.one, false);
		sprWk.type = UIBasicSprite.Type.Advanced;
		sprWk.SetDimensions(540, 120);

		sprWk.centerType = UIBasicSprite.AdvancedType.Sliced;
		sprWk.leftType = UIBasicSprite.AdvancedType.Sliced;
		sprWk.topType = UIBasicSprite.AdvancedType.Sliced;
		sprWk.rightType = UIBasicSprite.AdvancedType.Sliced;
		sprWk.bottomType = UIBasicSprite.AdvancedType.Sliced;
		str = Localization.Get("BoosterChance_Desc");
		labelWk = Util.CreateLabel("Desc", sprWk.gameObject, font);
		Util.SetLabelInfo(labelWk, str, mBaseDepth + 4, new Vector3(0, 0, 0), 22, 0, 0, UIWidget.Pivot.Center);
		labelWk.overflowMethod = UILabel.Overflow.ShrinkContent;
		labelWk.color = Color.white;
		labelWk.spacingY = 10;
		labelWk.SetDimensions(540, 80);

		sprWk = Util.CreateSprite("BoosterBoard", gameObject, atlas);
		Util.SetSpriteInfo(sprWk, "350", mBaseDepth + 2, new Vector3(0.0f, -290.0f, 0.0f), Vector3.one, false);
		sprWk.type = UIBasicSprite.Type.Advanced;
		sprWk.SetDimensions(500, 220);
		sprWk.centerType = UIBasicSprite.AdvancedType.Sliced;
		sprWk.leftType = UIBasicSprite.AdvancedType.Tiled;
		sprWk.topType = UIBasicSprite.AdvancedType.Tiled;
		sprWk.rightType = UIBasicSprite.AdvancedType.Tiled;
		sprWk.bottomType = UIBasicSprite.AdvancedType.Tiled;

		// 購入アイテムアイコン
		int orgX = 0;
		int setNumX = 0;

		switch(mPurchaseKind)
		{
			case PurchaseSegment.KIND.NON_PURCHASE:

				// booster_l_o_r.png 38
				sprWk = Util.CreateSprite("BoosterIcon", gameObject, atlas);
				Util.SetSpriteInfo(sprWk, "38", mBaseDepth + 3, new Vector3(-100.0f, -280.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
				sprWk.SetDimensions(136, 136);
				break;

			case PurchaseSegment.KIND.LOW_PURCHASE:

				// booster_l_o_r.png 38
				sprWk = Util.CreateSprite("BoosterIcon", gameObject, atlas);
				Util.SetSpriteInfo(sprWk, "38", mBaseDepth + 3, new Vector3(-100.0f, -280.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
				sprWk.SetDimensions(136, 136);
				break;

			case PurchaseSegment.KIND.HIGH_PURCHASE:
				// booster_l_o_r.png 40
				sprWk = Util.CreateSprite("BoosterIconL", gameObject, atlas);
				Util.SetSpriteInfo(sprWk, "40", mBaseDepth + 3, new Vector3(-170.0f, -280.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
				sprWk.SetDimensions(120, 120);
				// booster_l_o_r.png 36
				sprWk = Util.CreateSprite("BoosterIconC", gameObject, atlas);
				Util.SetSpriteInfo(sprWk, "36", mBaseDepth + 3, new Vector3(-40.0f, -280.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
				sprWk.SetDimensions(120, 120);
				// booster_l_o_r.png 38
				sprWk = Util.CreateSprite("BoosterIconR", gameObject, atlas);
				Util.SetSpriteInfo(sprWk, "38", mBaseDepth + 3, new Vector3(90.0f, -280.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
				sprWk.SetDimensions(120, 120);

				orgX = 145;
				setNumX = 120;
				break;
		}

		// ×
		str = Localization.Get("BuyItem_MultiSym");
		labelWk = Util.CreateLabel("MultiSym", gameObject, font);
		Util.SetLabelInfo(labelWk, str, mBaseDepth + 3, new Vector3(20.0f + orgX, -280.0f, 0.0f), 36, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(labelWk);

		// 購入数
		numImgStr = Util.CreateGameObject("SetNum", gameObject).AddComponent<NumberImageString>();
		// Shows mSetNum, so Init must already have run.
		numImgStr.Init(1, mSetNum, mBaseDepth + 3, 1.75f, UIWidget.Pivot.Center, false, false);
		numImgStr.transform.localPosition = new Vector3(80.0f + setNumX, -280.0f, 0.0f);
		numImgStr.SetColor(Def.DEFAULT_MESSAGE_COLOR);

		// 注意文
		str = Localization.Get("BoosterChance_WarningDesc");
		labelWk = Util.CreateLabel("WarningDesc", gameObject, font);
		// Positioned at y = -375.
		Util.SetLabelInfo(labelWk, str, mBaseDepth + 3, new Vector3(0, -415.0f+40, 0.0f), 20, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(labelWk);
		labelWk.color = Color.red;

		// 購入ボタン
		imageButtonWk = Util.CreateJellyImageButton("BuyButton", gameObject, atlasL);
		Util.SetImageButtonInfo(imageButtonWk, "15", "15", "15", mBaseDepth + 3, new Vector3(0, -485.0f, 0.0f), Vector3.one);
		Util.AddImageButtonMessage(imageButtonWk, gameObject, "OnBuyPushed", UIButtonMessage.Trigger.OnClick);

		// コインのイメージ
		sprWk = Util.CreateSprite("SpecialPrice", imageButtonWk.gameObject, atlasL);
		Util.SetSpriteInfo(sprWk, "110", mBaseDepth + 4, new Vector3(80, 40, 0.0f), Vector3.one, false);

		// ダイヤのラベル
		str = mPrice.ToString();
		labelWk = Util.CreateLabel("Price", imageButtonWk.gameObject, font);
		Util.SetLabelInfo(labelWk, str, mBaseDepth + 4, new Vector3(106, -2, 0), 32, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(labelWk);
		// Price shows in red while the player cannot afford it; OnPurchaseDialogClosed recomputes
		// this colour after a possible top-up.
		if(mPrice > mGame.mPlayer.Dollar)
		{
			labelWk.color = new Color(1.0f, 0.1f, 0.1f, 1.0f);
		}

		// Cancelボタン
		imageButtonWk = Util.CreateJellyImageButton("ButtonCansel", gameObject, atlasL);
		// Placed below the frame by its height plus 60.
		Util.SetImageButtonInfo(imageButtonWk, "7", "7", "7", mBaseDepth + 3, new Vector3(0.0f, -mDialogFrame.height - 60.0f ,0.0f), Vector3.one);
		Util.AddImageButtonMessage(imageButtonWk, gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);

	}

	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			// Skipped when no callback was set; the object is destroyed either way.
			mCallback(mSelectItem);
		}
		Destroy(gameObject);
	}

	public override void OnBackKeyPress () 
	{
		// Back key behaves exactly like Cancel, including its busy and state checks.
		OnCancelPushed(null);
		return;
	}
	
	public override void OnBuyPushed(GameObject go)
	{
		if(GetBusy () == true)
		{
			return;
		}

		if(mState.GetStatus () != STATE.MAIN)
		{
			return;
		}

		// go is expected to be the pressed button carrying a JellyImageButton.
		if (go.GetComponent<JellyImageButton>().IsEnable ())
		{
			// コインが足りるんか??
			if(mPrice <= mGame.mPlayer.Dollar)
			{
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);

				mSelectItem = SELECT_ITEM.BUY_COMPLETE;

				// Collects the same booster counts that are granted, for the log call below.
				CramBoosterString cramBoosterStr = new CramBoosterString();

				switch(mPurchaseKind)
				{
					case PurchaseSegment.KIND.NON_PURCHASE:

						mGame.mPlayer.AddBoosterNum(Def.BOOSTER_KIND.RAINBOW, mSetNum);
						cramBoosterStr.SetBoosterNum(Def.BOOSTER_KIND.RAINBOW, mSetNum);

						// NON and LOW set only mUseBooster2 along with the rainbow booster; HIGH
						// sets all three flags alongside wave, bomb and rainbow.
						mGame.mUseBooster2 = true;

						break;

					case PurchaseSegment.KIND.LOW_PURCHASE:

						mGame.mPlayer.AddBoosterNum(Def.BOOSTER_KIND.RAINBOW, mSetNum);
						cramBoosterStr.SetBoosterNum(Def.BOOSTER_KIND.RAINBOW, mSetNum);

						mGame.mUseBooster2 = true;
						break;

					case PurchaseSegment.KIND.HIGH_PURCHASE:

						mGame.mPlayer.AddBoosterNum(Def.BOOSTER_KIND.WAVE, mSetNum);
						mGame.mPlayer.AddBoosterNum(Def.BOOSTER_KIND.BOMB, mSetNum);
						mGame.mPlayer.AddBoosterNum(Def.BOOSTER_KIND.RAINBOW, mSetNum);

						cramBoosterStr.SetBoosterNum(Def.BOOSTER_KIND.WAVE, mSetNum);
						cramBoosterStr.SetBoosterNum(Def.BOOSTER_KIND.BOMB, mSetNum);
						cramBoosterStr.SetBoosterNum(Def.BOOSTER_KIND.RAINBOW, mSetNum);

						mGame.mUseBooster0 = true;
						mGame.mUseBooster1 = true;
						mGame.mUseBooster2 = true;
						break;
				}
				// Read before SubDollar so CramSpendGemSpecialChance receives the balance from
				// before the charge.
				int beforeGem = mGame.mPlayer.MasterCurrency;
				mGame.mPlayer.SubDollar(mPrice);
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PAY);

                //クロスプロモ ラストアイテム
                mGame.mPlayer.SetLastBuyItemInfo((int)PlayerPaymentItem.PURCHASE_ITEM_TYPE.BOOSTER3, Kind);

                // Saves after the grant and the charge, so both are stored together before
                // logging.
                mGame.Save();

				// Stays 0 unless event or trial event mode is active.
				int event_id = 0;
				if (mGame.mEventMode || mGame.mTrialEventMode) {
					event_id = mGame.mEventId;
				}
				// 日報に出す系
				mGame.CramBuyBooster(mPrice, mSetNum, Place, Kind, cramBoosterStr,false);

				// Yields e.g. "Booster.301" for NON and LOW, "Booster.300" for HIGH.
				string itemName = "Booster." + Kind.ToString();
				SingletonMonoBehaviour<Marketing>.Instance.Spend(itemName, "Gem", mSetNum, mPrice);

				mGame.CramSpendGemSpecialChance(mPurchaseKind, beforeGem, mPrice, event_id);

                Close();
			}
			else
			{
				// Parented beside this dialog and drawn 10 depth units above it; WAIT blocks Buy,
				// SD and Cancel until OnConfirmClosed or OnPurchaseDialogClosed returns the state
				// to MAIN.
				ConfirmDialog confirmDialog = Util.CreateGameObject("ConfirmDialog", transform.parent.gameObject).AddComponent<ConfirmDialog>();
				confirmDialog.Init(Localization.Get("NoMoreSD_Title"), Localization.Get("NoMoreSD_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
				confirmDialog.SetClosedCallback(OnConfirmClosed);
				confirmDialog.SetBaseDepth(mBaseDepth + 10);
				mState.Reset(STATE.WAIT, true);
			}
		}
	}

	private void OnConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (item == ConfirmDialog.SELECT_ITEM.OK)
		{
			// On OK the state remains WAIT until the purchase dialog closes and
			// OnPurchaseDialogClosed restores MAIN.
			PurchaseDialog purchaseDialog = Util.CreateGameObject("PurchasDialog", transform.parent.gameObject).AddComponent<PurchaseDialog>();
			purchaseDialog.SetBaseDepth(mBaseDepth + 10);
			purchaseDialog.SetClosedCallback(OnPurchaseDialogClosed);
		}
		else
		{
			// Any answer other than OK returns straight to MAIN.
			mState.Change(STATE.MAIN);
		}
	}
	
	public override void OnSDPushed(GameObject go)
	{
		if (GetBusy() == true)
			return;

		if(mState.GetStatus () != STATE.MAIN)
		{
			return;
		}

		// 購入画面
		PurchaseDialog dialog = Util.CreateGameObject("PurchasDialog", transform.parent.gameObject).AddComponent<PurchaseDialog>();
		dialog.SetBaseDepth(mBaseDepth + 10);
		dialog.SetClosedCallback(OnPurchaseDialogClosed);
		mState.Reset(STATE.WAIT, true);
	}

	public override void OnPurchaseDialogClosed()
	{
		// Looks the label up by the name "Price" through GameObject.Find, which returns the first
		// active object with that name in the scene.
		UILabel labelPrice = GameObject.Find("Price").GetComponent<UILabel>();
		if(mPrice > mGame.mPlayer.Dollar)
		{
			labelPrice.color = new Color(1.0f, 0.1f, 0.1f, 1.0f);
		}
		else
		{
			labelPrice.color = Def.DEFAULT_MESSAGE_COLOR;
		}

		// Returns to MAIN for both the SD path and the confirm-then-purchase path.
		mState.Change(STATE.MAIN);
	}

	public override void OnCancelPushed(GameObject go)
	{
		if(GetBusy () == true)
		{
			return;
		}

		if(mState.GetStatus () != STATE.MAIN)
		{
			return;
		}

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		mSelectItem = SELECT_ITEM.CANCEL;
		
		Close();
	}

	// Dialogを閉じたら呼ばれる
	public void SetClosedCallback(BuyBoosterChanceDialog.OnDialogClosed callback)
	{
		// Only one callback is kept; a later call replaces the earlier one.
		mCallback = callback;
	}
}
