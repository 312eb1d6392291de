/*
 * Runs the medal store screen: three tabs (partners, wallpapers, items) list prizes that are on
 * sale and can be bought with medals, with a preview theater above the list. BuildDialog builds
 * the panels, header, tabs, prize list and theater in that order; tab taps rebuild the list
 * through ChangeMode and then swap the theater through ChangeTheater. All input handlers accept
 * taps only while the dialog is not busy and mState is MAIN; sub-dialogs move it to WAIT, EXCHANGE
 * or a HOWTO state, and their close callbacks return it to MAIN. On close, the owner's callback
 * receives whether to go to the wallpaper screen and whether a save is still pending.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class MedalStoreDialog : DialogBase
{
	/// <summary>
	/// Channel passed to the theater for its BGM playback.
	/// </summary>
	public const int BGM_CHANNEL = 0; //!< サウンド番号

	/// <summary>
	/// MAIN is the only state that accepts taps; WAIT and EXCHANGE wait for a sub-dialog or theater
	/// callback, and the HOWTO states track the how-to web view and its error dialog.
	/// </summary>
	public enum STATE
	{
		MAIN = 0,
		WAIT,
		EXCHANGE,

		HOWTO_READY,
		HOWTO_WATCH,
		HOWTO_ERROR,
	}

	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);
	private Action<bool, bool> mClosedEvent;
	/// <summary>
	/// Tab views, added in CreatePrizeTag; index 0, 1 and 2 are the partner, wallpaper and item
	/// tabs, and ActivateTab and UpdatePrizeTagAttention depend on that order.
	/// </summary>
	private List<View_MedalStorePrizeTag> mPrizeTag = new List<View_MedalStorePrizeTag>();
	private UILabel mMedalNum;
	private PrizeItemList mPrizeItemList;
	/// <summary>
	/// Prize picked for exchange; kept from DidTapExchange until the exchange dialog's close
	/// callback uses it.
	/// </summary>
	private PrizeListItem mExchangeItem;
	private WebViewDialog mHowToDialog;
	private ConfirmDialog mConfirmDialog;
	/// <summary>
	/// True while clearing "new" marks has changed store data that is not saved yet; an exchange
	/// saves at once and clears it, and the closed callback receives it.
	/// </summary>
	private bool mbRequestSave = false;
	private UISprite mTutoFilter;
	private Vector2 mLogScreen;
	private UIAnchor mAnchorB;
	private UIPanel mUIPanel; //!< 前面UIに描画するパネル
	private UIPanel mDialogPanel; //!< ダイアログ用パネル
	private View_MedalStorePrizeTheater mTheater;
	private GameObject mSoldOutNotice;
	private UILabel mNoticeLabel;

	/// <summary>
	/// Set when the player, after getting a wallpaper, chooses to go set it; the closed callback
	/// receives it.
	/// </summary>
	private bool mToWallpaper; //!< 壁紙の変更をしに行くか

	public MedalStoreDialog()
	{
	}

	public Def.MEDAL_STORE_PRIZE_TAG SelectTag { get; set; }
	public string BGMPath { get; private set; }

	public override void Awake()
	{
		// Cached here because CreatePrizeTag sizes the tab bar from it.
		mLogScreen = Util.LogScreenSize(); //!< 論理画面サイズを保持

		// Partner tab is the default unless a caller sets SelectTag before BuildDialog.
		SelectTag = Def.MEDAL_STORE_PRIZE_TAG.COMPANION;
	}

	/// <summary>
	/// The callback runs in OnCloseFinished with (go to wallpaper, save still needed).
	/// </summary>
	public void Init(Action<bool, bool> closedEvent)
	{
		mClosedEvent = closedEvent;
	}

	public override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Header height minus a margin, set in CreateUI; both the content belt and the theater are
	/// placed below it.
	/// </summary>
	public float mTitleHeaderHeight { get; private set; }

	/**
	デストロイ
	*/
	public override void OnDestroy()
	{
		// The anchor lives under mUIPanel, so it is destroyed explicitly with this dialog.
		if (mAnchorB != null)
		{
			SDGraphics.SafeDestroy(mAnchorB.gameObject);
		}
	}

	/** 
	更新
	*/
	public override void Update()
	{
		base.Update();
		// While busy, only the state timer advances and the per-state handling below is skipped.
		if (GetBusy() == true)
		{
			mState.Update();
			return;
		}
		switch (mState.GetStatus())
		{
		case STATE.MAIN:
			//コールバック待ち
			break;
		case STATE.WAIT:
			//コールバック待ち
			break;
		case STATE.EXCHANGE:
			//コールバック待ち
			break;

		// Waits until the web view created in OnHowToButtonPushed reports it is open, and only
		// then loads the URL; if the dialog was already removed, control falls back to MAIN.
		case STATE.HOWTO_READY:
			if (mHowToDialog == null)
			{
				mState.Reset(STATE.MAIN);
				break;
			} else if (mHowToDialog.IsOpend == false)
			{
				// Returns without mState.Update, so the state timer does not run while waiting for
				// the web view to open.
				return;
			}
			OnHowToWebView();
			mState.Reset(STATE.HOWTO_WATCH);
			break;

		case STATE.HOWTO_WATCH:
			break;

		case STATE.HOWTO_ERROR:
			break;
		}

		mState.Update();
	}

	/** 
	ダイアログの作成
	*/
	public override void BuildDialog() 
	{	
		// Builds in a fixed order: CreateUI must run before ActivateTheater, which uses
		// mTitleHeaderHeight; CreatePrizeTag must run before ActivateTab, which indexes mPrizeTag;
		// ChangeMode must run before ActivateTheater, which reads the first listed prize.
		JALTAROImage atlocImage = SDGraphics.LoadImage(Res.IMAGE.HUD);

		Vector2 logSize = Util.LogScreenSize();		
		float safeAreaTop = Def.LONG_SIDE_SCREEN_SIZE / 2f + SDGraphics.SafeArea.Rect.yMin;
		float offsetRight = 319.5f - SDGraphics.SafeArea.Rect.xMax;
		float offsetLeft = 319.5f + SDGraphics.SafeArea.Rect.xMin;

		//後からInitできるようにdepthをここで固定する
		mBaseDepth = 70;
		
		//メダルストアの描画用コンポーネント
		//カメラパネルを作成
		mUIPanel = Util.CreateGameObject("UIPanel", gameObject).AddComponent<UIPanel>();
		// Both panels cancel this dialog's own y offset; the dialog panel has the higher sorting
		// order, so confirmation, exchange and tutorial dialogs draw over the store UI.
		mUIPanel.sortingOrder = 400;
		mUIPanel.transform.localPosition = new Vector3(0f, -this.transform.localPosition.y, 0f);
		mUIPanel.depth = 0;

		mAnchorB = Util.CreateAnchor("MedalStoreAnchorB", mUIPanel.gameObject, UIAnchor.Side.Bottom, GetComponent<Camera>());
		// The anchor places the bottom background once and does not track later screen changes.
		mAnchorB.runOnlyOnce = true;

		//ダイアログパネルを作成
		mDialogPanel = Util.CreateGameObject("DialogPanel", gameObject).AddComponent<UIPanel>();
		mDialogPanel.sortingOrder = 500;
		mDialogPanel.transform.localPosition = new Vector3(0f, -this.transform.localPosition.y, 0f);
		mDialogPanel.depth = 0;

		CreateUI();

		//背景
		UISprite backGround = Util.CreateSprite("Background", mAnchorB.gameObject, atlocImage);
		Util.SetSpriteInfo(backGround, "453", mBaseDepth + 11, new Vector3(0f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Bottom);
		backGround.type = UIBasicSprite.Type.Tiled;
		// The background is widened by 4 so its tiled edges do not show at the screen sides, and
		// its height grows with the safe-area top.
		backGround.SetDimensions((int)logSize.x + 4, 166 + (int)safeAreaTop);

		//画像の読み込み
		JALTAROImage ANIMATIONHUD = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		UIFont atlasFont = SDGraphics.LoadFont();

		//ダイアログ説明ボタン
		UIImageButton howToButton = Util.CreateJellyImageButton("HowToButton", backGround.gameObject, ANIMATIONHUD);
		Util.SetImageButtonInfo(howToButton, "81", "81", "81", mBaseDepth + 12, Vector3.zero, Vector3.one);
		Util.AddImageButtonMessage(howToButton, gameObject, "OnHowToButtonPushed", UIButtonMessage.Trigger.OnClick);
		(howToButton).gameObject.transform.localPosition = new Vector3(-270f + offsetLeft, 50f + safeAreaTop, 0);

		//メダルのスプライトを表示
		UISprite medalSprite = Util.CreateSprite("Medal", backGround.gameObject, ANIMATIONHUD);
		Util.SetSpriteInfo(medalSprite, "79", mBaseDepth + 12, new Vector3(210f - offsetRight, 50f + safeAreaTop, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		
		//メダルの枚数を表示するラベル
		UILabel medalNum = Util.CreateLabel("MedalNum", medalSprite.gameObject, atlasFont);
		// The medal count is written once here; an exchange rewrites it directly after subtracting
		// medals.
		Util.SetLabelInfo(medalNum, "" + mGame.mPlayer.Medal, mBaseDepth + 13, new Vector3(75f, -3f, 0f), 28, 0, 0, UIWidget.Pivot.Right);
		DialogBase.SetDialogLabelEffect(medalNum);
		mMedalNum = medalNum;

		//上部タグ
		CreatePrizeTag(backGround.gameObject);

		//デフォルトのプライズタグを取得
		ActivateTab(SelectTag);

		//モードを変更して商品を呼ぶ
		ChangeMode(SelectTag);
		ActivateTheater(SelectTag);


		mToWallpaper = false;
	}

	/// <summary>
	/// The sale window is half-open: a prize with StartTime 10:00 and EndTime 12:00 is salable from
	/// exactly 10:00 up to 11:59:59, and not at 12:00.
	/// </summary>
	bool IsSalable(Def.MEDAL_STORE_PRIZE_TAG tag, IPrizeData prize, DateTime now)
	{
		if (now < prize.StartTime || prize.EndTime <= now)
		{
			//イベント公開期間外
			return false;
		}
		var saveData = mGame.mPlayer.MedalStoreSaveData;
		// Within the window, the save data decides sale by comparing the recorded purchases of
		// this prize code with its RemainNum limit.
		return saveData.IsSale(tag, prize.PrizeCode, prize.RemainNum); //購入可能数をオーバーしていなければtrue
		
	}
	
	/*
	  商品の取得
	*/
	private void ChangeMode(Def.MEDAL_STORE_PRIZE_TAG tag)
	{
		// "New" marks are cleared only when moving away from a different tab, so the first call
		// from BuildDialog clears nothing.
		if (SelectTag != tag)
		{
			bool isUpdate = mGame.MedalStore.ClearNewItem(SelectTag);
			if (isUpdate == true)
			{
				mbRequestSave = true;
			}
		}
		// Runs while SelectTag still holds the old tab, right after its marks were cleared, so its
		// badge goes off.
		UpdatePrizeTagAttention();


		SelectTag = tag;
		//既に作られていたら消す
		if (mPrizeItemList != null)
		{
			Destroy(mPrizeItemList.gameObject);
			mPrizeItemList = null;
		}

		//プライズアイテム作成
		List<PrizeListItem> itemList = new List<PrizeListItem>();
		// One timestamp is used for every sale check so all prizes are judged at the same moment.
		var now = DateTime.Now;
		// Each tab below overrides this with its own list offset.
		float offsetY = -70f;
		var events = GameMain.EventInfo;
		var medalStoreData = events.MedalStore;
		

		switch (tag)
		{
		case Def.MEDAL_STORE_PRIZE_TAG.COMPANION:
			foreach (var data in medalStoreData.CompanionDatas)
			{
				if (IsSalable(tag, data, now) == false)
				{
					continue;
				}
	 			// Partners the player has already unlocked are hidden even while still on sale.
	 			if (mGame.mPlayer.IsCompanionUnlock(data.OriginItemID) == true)
				{
					continue;
				}
				// The gift's item ID is the prize's OriginItemID, so ActivateTheater and
				// ChangeTheater both obtain the same partner ID from the first item.
				PrizeItemList.MakeAddItem(itemList, data, new PrizeGiftItem(5, (int)Def.ITEM_CATEGORY.PARTNER, data.OriginItemID, 1), data.EndTime, data.MedalNum);
			}
			offsetY = -82f;
			break;
		case Def.MEDAL_STORE_PRIZE_TAG.WALLPAPER:
			foreach (var data in medalStoreData.WallpaperDatas)
			{

				if (IsSalable(tag, data, now) == false)
				{
					continue;
				}
				if (mGame.mPlayer.IsWallpaperUnlock(data.OriginItemID) == true)
				{
					continue;
				}
				PrizeItemList.MakeAddItem(itemList, data, new PrizeGiftItem(5, (int)Def.ITEM_CATEGORY.WALLPAPER, data.OriginItemID, 1), data.EndTime, data.MedalNum);
			}
			offsetY = -83f;
			break;
		case Def.MEDAL_STORE_PRIZE_TAG.ITEM:
			foreach (var data in medalStoreData.ItemDatas)
			{
				if (IsSalable(tag, data, now) == false)
				{
					continue;
				}
				// Item prizes take kind, item and quantity from the item table; a prize with no
				// table entry is skipped rather than listed.
				var itemTableData = medalStoreData.FindByItemTable(data.PrizeItemID);
				if (itemTableData != null)
				{
					PrizeItemList.MakeAddItem(itemList, data, new PrizeGiftItem(itemTableData.Kind, itemTableData.ItemKind, itemTableData.ItemID, itemTableData.Quantity), data.EndTime, data.MedalNum);
				}
			}
			offsetY = -84f;
			break;
		}

		// On an empty result mPrizeItemList stays null, and ChangeTheater and ActivateTheater then
		// treat the tab as having no prize.
		if (itemList.Count == 0)
		{
			SetDispSoldOutNotice(true);
			return;
		}
		else
		{
			SetDispSoldOutNotice(false);
		}

		//並び順をソートする
		itemList.Sort();

		//ビューポートサイズ
		float viewportSizeX;
		// Example: at a 2:1 aspect the partner list moves from -82 to -109 and its viewport grows
		// by the long-side ratio; other aspects keep a 640 wide viewport.
		if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
		{
			viewportSizeX = 640f * Def.LongSizeScreenSizeRatioVSDefault;
			offsetY = offsetY - 27f; //画面比に合わせてオフセットをずらす
		}
		else
		{
			viewportSizeX = 640f;
		}

		//リストを作成する
		mPrizeItemList = PrizeItemList.Make(
			gameObject,
			gameObject,
			itemList,
			0f,
			offsetY,
			mBaseDepth + 10,
			viewportSizeX,
			tag,
			DidTapPrizeIcon,
			DidTapExchange);
	}
	
	/// <summary>
	/// The first-visit tutorial starts only after the open animation ends.
	/// </summary>
	public override void OnOpenFinished()
	{
		if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.MEDAL_STORE_FIRST_0))
		{
			TutorialStart(Def.TUTORIAL_INDEX.MEDAL_STORE_FIRST_0);
		}
	}
	
	public override void OnCloseFinished()
	{
		if (mClosedEvent != null)
		{
			// Runs before the theater and this object are destroyed, so the owner sees the final
			// flags.
			mClosedEvent(mToWallpaper, mbRequestSave);
		}
		if (mTheater != null)
		{
			Destroy(mTheater.gameObject);
		}
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// The theater is closed first; "new" marks of the current tab are cleared here because no tab
	/// switch will clear them.
	/// </summary>
	public override void Close()
	{
		CloseSubDialogs();
		base.Close();

		if (mPrizeItemList != null)
		{
			//リストを殺しておく
			SDGraphics.SafeDestroy(mPrizeItemList.gameObject);
			mPrizeItemList = null;
		}

		bool isUpdate = mGame.MedalStore.ClearNewItem(SelectTag);
		if (isUpdate == true)
		{
			mbRequestSave = true;
		}
	}

	private void CloseSubDialogs()
	{
		if (mTheater != null)
		{
			mTheater.Close();
		}
	}

	/**	
	キャンセルプッシュ
	*/
	public override void OnBackKeyPress()
	{
		// The back key follows the cancel button, including its busy and MAIN-only checks.
		OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy() == true)
		{
			return;
		}
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);

		Close();		
	}

	/// <summary>
	/// Creates the theater once, previewing the first listed prize's OriginItemID, or 0 when the
	/// list is empty or missing.
	/// </summary>
	private void ActivateTheater(Def.MEDAL_STORE_PRIZE_TAG tag)
	{
		int partnerID = 0;
		if (mPrizeItemList != null && mPrizeItemList.GetListCount() > 0)
		{
			PrizeListItem listItem = mPrizeItemList.GetFirstItem();
			if (listItem != null) {
				partnerID = listItem.prizeData.OriginItemID;
			}
		}

		GameObject theaterObj = Util.CreateGameObject("Theater", gameObject);
		View_MedalStorePrizeTheater theater = theaterObj.AddComponent<View_MedalStorePrizeTheater>();
		// Placed just below the header using the height computed in CreateUI.
		theater.transform.localPosition = new Vector3(0f, -mTitleHeaderHeight + 1f, 0f);
		// Each time the theater reports the BGM path it last played, BGMPath is updated.
		theater.Init(partnerID, BGM_CHANNEL, (string lastBGMPath) => {
			BGMPath = lastBGMPath;
		});
		mTheater = theater;
	}
	

	/**
	 * シアター情報を切り替える
	 */
	private void ChangeTheater(Def.MEDAL_STORE_PRIZE_TAG tag)
	{
		//とりあえず必要なプライズがあるかどうかだけ
		bool hasPrize = false;
		if (mPrizeItemList != null)
		{
			hasPrize = mPrizeItemList.GetListCount() > 0 ? true : false;
		}
		// The item tab always gets the theater's no-prize display, even when items are listed.
		if (tag == Def.MEDAL_STORE_PRIZE_TAG.ITEM)
		{
			hasPrize = false;
		}

		switch (tag)
		{
		case Def.MEDAL_STORE_PRIZE_TAG.COMPANION:
			mState.Reset(STATE.WAIT);
			int partnerID = 0;
			if (hasPrize)
			{
				PrizeListItem listItem = mPrizeItemList.GetFirstItem();
				partnerID = listItem.gift.ItemID;
			}
			mTheater.ChangeTheater(tag, partnerID, hasPrize, () => {
				JALTAROLog.I("ChangeTheater Finished");
				mState.Change(STATE.MAIN);
			});
			break;
			
		case Def.MEDAL_STORE_PRIZE_TAG.WALLPAPER:
			mState.Reset(STATE.WAIT);
			Res.IMAGE imgEnum = Res.IMAGE.WALLPAPER;
			int wallpaperID = 0;
			
			if (hasPrize)
			{
				PrizeListItem listItem = mPrizeItemList.GetFirstItem();
				string outName;
				string itemID;
				// The wallpaper ID and image come from the gift name lookup; if the returned ID
				// text is not a number, the theater gets 0.
				mGame.Gift.GetItemName(listItem.gift.Kind, listItem.gift.ItemKind, listItem.gift.ItemID, listItem.gift.Quantity, out outName, out itemID, out imgEnum);
				if (!int.TryParse(itemID, out wallpaperID))
				{
					wallpaperID = 0;
				}
			}
			mTheater.ChangeWallpaperTheater(tag, imgEnum, wallpaperID, hasPrize, () => {
				JALTAROLog.I("ChangeTheater Finished");
				mState.Change(STATE.MAIN);
			});
			break;

		case Def.MEDAL_STORE_PRIZE_TAG.ITEM:
			mState.Reset(STATE.WAIT);
			
			mTheater.ChangeTheater(tag, 0, hasPrize, () => {
				JALTAROLog.I("ChangeTheater Finished");
				mState.Change(STATE.MAIN);
			});
			break;
		}
		
	}
	/**
	 * プライズアイテムがプッシュされた時のコールバック
	 */
	private void DidTapPrizeIcon(View_MedalStorePrizeItem view)
	{
		if (GetBusy() == true)
		{
			return;
		}
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		// Taps from views that are not in the current list are ignored.
		PrizeListItem listItem = mPrizeItemList.FindListItem(view.gameObject);
		if (listItem == null)
		{
			return;
		}

		// Only partners and wallpapers have a preview; tapping an item does nothing here.
		switch (SelectTag)
		{
		case Def.MEDAL_STORE_PRIZE_TAG.COMPANION:
			mTheater.ActivatePartner(listItem.gift.ItemID, false);
			break;
			
		case Def.MEDAL_STORE_PRIZE_TAG.WALLPAPER:
			Res.IMAGE wallpaperIcon;
			string tmp1;
			string wallpaperID;
			mGame.Gift.GetItemName(listItem.gift.Kind, listItem.gift.ItemKind, listItem.gift.ItemID, listItem.gift.Quantity, out tmp1, out wallpaperID, out wallpaperIcon);
			mTheater.ActivateWallpaper(wallpaperIcon, wallpaperID);
			break;
		}
	}



	/**
	 * きょうかんがプッシュされた時のコールバック
	 */
	private void DidTapExchange(View_MedalStorePrizeItem view)
	{
		if (GetBusy() == true)
		{
			return;
		}
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		PrizeListItem listItem = mPrizeItemList.FindListItem(view.gameObject);
		if (listItem == null)
		{
			return;
		}
		mExchangeItem = listItem;

		int dialogbaseDepth = mBaseDepth + 15;
		// Both failure alerts below set WAIT and drop mExchangeItem; OnConfirmClosed returns to
		// MAIN whichever button is pressed.
		if (mGame.mPlayer.Medal < listItem.medalNum)
		{
			//アラート
			var dialog = Util.CreateGameObject("ConfirmDialog", mDialogPanel.gameObject).AddComponent<ConfirmDialog>();
			dialog.Init(Localization.Get("MedalStore_Exchange_Error_Title"), Localization.Get("MedalStore_NoMoreMedal_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
			dialog.SetClosedCallback(OnConfirmClosed);
			dialog.SetBaseDepth(dialogbaseDepth);
			mState.Reset(STATE.WAIT);
			mExchangeItem = null;
			return;
		}
		// Checks expiry again at tap time, since the list was filtered when it was built and the
		// sale may end while the store stays open.
		if (listItem.expired != null && listItem.expired < DateTime.Now)
		{
			//アラート(期間切れ)
			var dialog = Util.CreateGameObject("ConfirmDialog", mDialogPanel.gameObject).AddComponent<ConfirmDialog>();
			dialog.Init(Localization.Get("MedalStore_Exchange_Error_Title"), Localization.Get("MedalStore_TimeOut_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
			dialog.SetClosedCallback(OnConfirmClosed);
			dialog.SetBaseDepth(dialogbaseDepth);
			mState.Reset(STATE.WAIT);
			mExchangeItem = null;
			return;
		}

		//交換確認ダイアログ
		MedalExchangeDialog dialog2 = Util.CreateGameObject("MedalExchangeDialog", mDialogPanel.gameObject).AddComponent<MedalExchangeDialog>();
		dialog2.Init(Localization.Get("MedalStore_Exchange_Title"), SelectTag, mExchangeItem, OnMedalExchangeDialogClosed);
		dialog2.transform.localPosition = new Vector3(0f, -150f, 0f);
		dialog2.SetBaseDepth(dialogbaseDepth);
		// EXCHANGE holds until OnMedalExchangeDialogClosed, which returns to MAIN when the dialog
		// is cancelled or when the result dialog closes.
		mState.Reset(STATE.EXCHANGE);
	}

	public void OnConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (item == ConfirmDialog.SELECT_ITEM.POSITIVE)
		{
		}

		mState.Change(STATE.MAIN);
	}

	/**
	 * 交換ダイアログが閉じた時のコールバック
	 */
	private void OnMedalExchangeDialogClosed(MedalExchangeDialog.SELECT_ITEM item)
	{
		//商品獲得の処理
		if (item == MedalExchangeDialog.SELECT_ITEM.EXCHANGE)
		{
			//最後の1種類かどうか？
			bool lastOne = true;
			bool isUpdatedNum = false;

			var prizeData = mExchangeItem.prizeData;

			//セーブのために取得時の情報を追加しておく
			mGame.mPlayer.MedalStoreSaveData.Exchange(SelectTag, prizeData.PrizeCode, prizeData.RemainNum);
			int buyCount = mGame.mPlayer.MedalStoreSaveData.BuyNum(SelectTag, prizeData.PrizeCode);
			if (buyCount < prizeData.RemainNum)
			{
				lastOne = false; //まだ変更できる
				isUpdatedNum = true; //減算された
			}

			//メダルを消費する
			mGame.mPlayer.SubMedal(mExchangeItem.medalNum, prizeData.PrizeCode);
			mMedalNum.text = "" + mGame.mPlayer.Medal;

			if (lastOne)
			{
				//最後の1つが消費された場合、プライズリストから消す
				mPrizeItemList.RemoveListItem(mExchangeItem);
				if (mPrizeItemList.GetListCount() <= 0)
				{
					SetDispSoldOutNotice(true);
				}
			} else if (isUpdatedNum)
			{
				//残りの交換点数を更新する
				mPrizeItemList.Reconstruct();
			}

			// The gift is built from mExchangeItem, which still holds the prize even after it was
			// removed from the list.
			GiftItem gift = new GiftItem();
			gift.FromName = Localization.Get("MedalStore_Prize_GiftDialog");
			gift.GiftKind = (GiftKind)mExchangeItem.gift.Kind;
			gift.ItemKind = mExchangeItem.gift.ItemKind;
			gift.ItemID = mExchangeItem.gift.ItemID;
			gift.Quantity = mExchangeItem.gift.Quantity;

			//プレゼントボックスに誘導せず、受け取ったものを直接付与する
			if(SelectTag == Def.MEDAL_STORE_PRIZE_TAG.WALLPAPER)
			{
				//壁紙は即時解放(交換後、プレゼントボックスを経由させない)
				mGame.mPlayer.UnlockWallpaper(prizeData.OriginItemID);
			}
			else
			{
				mGame.AddGiftLocal(gift, Def.ITEM_GET_KIND.MEDAL_STORE);
			}

			// Saves here because save data, medals and the gift all changed, so the closed
			// callback no longer needs to request a save.
			mGame.Save(); //プレゼントがセーブデータに保存されます.
			mbRequestSave = false;

			if(SelectTag == Def.MEDAL_STORE_PRIZE_TAG.WALLPAPER)
			{
				//壁紙交換時の取得画面
				string itemName;
				string itemNum;
				Res.IMAGE outIconType;
				mGame.Gift.GetItemName(gift, out itemName, out itemNum, out outIconType);

				var dialog3 = Util.CreateGameObject("Dialog_MedalStoreGetWallpaperDialog", mDialogPanel.gameObject).AddComponent<Dialog_MedalStoreGetWallpaperDialog>();
				dialog3.Init(outIconType, itemNum);
				dialog3.IsAutoDestroy = true;
				// When the result dialog closes, choosing to move to the wallpaper closes the
				// store with mToWallpaper set; otherwise the theater closes if nothing is left and
				// input returns to MAIN.
				dialog3.DidCloseFinishedEvent += (DialogBase a) => {
					if(dialog3.IsMoveWallpaper == true)
					{
						//壁紙を設定するための遷移を行う
						mToWallpaper = true;
						Close();
					}
					else
					{
						//ダイアログを閉じる
						if (mPrizeItemList.GetListCount() <= 0)
						{
							mTheater.CloseTheater();
						}
						mState.Reset(STATE.MAIN, false);
					}
				};
				dialog3.SetBaseDepth(mBaseDepth + 15);

				//シアターの壁紙を変更して表示
				if( mPrizeItemList.GetListCount() > 0)
				{
					PrizeListItem listItem = mPrizeItemList.GetFirstItem();
					string itemName2;
					string itemNum2;
					Res.IMAGE outIconType2;
					mGame.Gift.GetItemName(listItem.gift.Kind, listItem.gift.ItemKind, listItem.gift.ItemID, listItem.gift.Quantity, out itemName2, out itemNum2, out outIconType2);
					mTheater.ActivateWallpaper(outIconType2, itemNum2);
				}
			}
			else
			{
				// The other tabs show their reward through a one-item celebration dialog, whose
				// close callback returns to MAIN.
				List<GiftItem> itemList = new List<GiftItem>
			{
				gift
			};

				//獲得ダイアログの表示
				var dialog3 = Util.CreateGameObject("MedalStoreCelebrateDialog",
				                                    mDialogPanel.gameObject).AddComponent<SeasonEventCelebrateDialog>();
				dialog3.Init(itemList, Localization.Get("MedalStore_PrizeTitle"), null, false);
				dialog3.SetClosedCallback(() => {
					if (mPrizeItemList.GetListCount() <= 0)
					{
						mTheater.CloseTheater();
					}
					mState.Reset(STATE.MAIN, false);
				});
				dialog3.SetBaseDepth(mBaseDepth + 15);
			
				if (SelectTag == Def.MEDAL_STORE_PRIZE_TAG.COMPANION)
				{
					if( mPrizeItemList.GetListCount() > 0)
					{
						PrizeListItem listItem = mPrizeItemList.GetFirstItem();
						mTheater.ActivatePartner(listItem.gift.ItemID, false);
					}
				}
			}
		}
		else
		{			
			//ダイアログを閉じるだけ
			mState.Reset(STATE.MAIN, false);
		}
	}

	/**
	 * HowToのプッシュ
	 */
	public void OnHowToButtonPushed()
	{
		if (GetBusy() == true)
		{
			return; //BUSY中は抜ける
		}
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		GameObject dialog = mDialogPanel.gameObject;

		// An empty URL shows the network error dialog instead of opening a web view.
		string url = GameMain.EventInfo.MedalStore.HowToURL;
		bool hasURL = true;
		
		if (string.IsNullOrEmpty(url) == true)
		{
			hasURL = false;
		}

		if (hasURL == true)
		{
			//遊び方のウェブビューを作る
			mHowToDialog = Util.CreateGameObject("HowToDialog", dialog).AddComponent<WebViewDialog>();
			mHowToDialog.Title = Localization.Get("MedalStore_HowTo_Title");
			mHowToDialog.SetBaseDepth(mBaseDepth + 15);
			mHowToDialog.SetClosedCallback(OnHowToDialogClosed);
			mHowToDialog.SetPageMovedCallback(OnHowToPageMoved);
			mHowToDialog.SetWebViewType(WebViewDialog.WEBVIEW_TYPE.FULL);
			// The URL is not loaded here; Update loads it once the web view reports it is open.
			mState.Reset(STATE.HOWTO_READY);
		}
		else
		{
			//通信エラーダイアログを作る
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", dialog).AddComponent<ConfirmDialog>();
			String desc = string.Format(Localization.Get("Network_Error_Desc"));
			mConfirmDialog.Init(Localization.Get("Network_Error_Title"), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
            mConfirmDialog.transform.localPosition = new Vector3(0f, -150f, 0f);
			mConfirmDialog.SetClosedCallback(OnHowToErrorDialogClosed);
			mConfirmDialog.SetBaseDepth(mBaseDepth + 15);
			mState.Reset(STATE.HOWTO_ERROR);
		}
	}

	/**
	 * WEBVIEWにURLを読ませに行く
	 */
	private void OnHowToWebView()
	{
		// Pages outside the URL's domain open outside the in-game web view.
		mHowToDialog.SetExternalSpawnMode(WebViewDialog.EXTERNAL_SPAWN_MODE.SPAWN_AT_OUT_OF_DOMAIN);

		String url = GameMain.EventInfo.MedalStore.HowToURL;

		StringBuilder builder = new StringBuilder();
		builder.Append(url);

		Dictionary<string, object> parameters = new Dictionary<string, object>();
		// The query string is added only when GetSupportParams put entries in the dictionary;
		// otherwise the URL is loaded as configured.
		string supportParam = Network.GetSupportParams(parameters);
		if (parameters.Count > 0)
		{
			builder.Append("?");
			builder.Append(supportParam);
		}
		JALTAROLog.I("WEBVIEW URL = " + builder.ToString());
		mHowToDialog.LoadURL(builder.ToString());
	}

	/**
	 * webviewが閉じられた時のコールバック
	 */
	private void OnHowToDialogClosed()
	{
		// Closes any error dialog left from a failed page load before the web view object is
		// destroyed.
		if (mConfirmDialog != null)
		{
			mConfirmDialog.Close();
		}
		Destroy(mHowToDialog.gameObject);
		mHowToDialog = null;
		mState.Reset(STATE.MAIN);
	}
	
	/// <summary>
	/// A load without an error closes any error dialog and shows the web view; an error hides the
	/// web view so the retry dialog can receive taps.
	/// </summary>
	private void OnHowToPageMoved(bool first, bool error)
	{
		JALTAROLog.I("OnHowToDialogPageMoved: " + first + "  " + error);
		if (error == false)
		{
			//エラーがなくなったので、閉じておく
			if (mConfirmDialog != null)
			{
				mConfirmDialog.Close();
			}
			mHowToDialog.ShowWebview(true); //WEBVIEWを表示して操作可能にする
			return;
		}
		
		mHowToDialog.ShowWebview(false); //ブラウザを非表示にしてダイアログとの操作を可能にする
		
		
		//通信エラーダイアログを作る
		GameObject dialog = mDialogPanel.gameObject;
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", dialog).AddComponent<ConfirmDialog>();
		string desc = string.Format(Localization.Get("Network_Error_Desc"));
		// Each failed load replaces mConfirmDialog with a new retry-or-close dialog.
		mConfirmDialog.Init(Localization.Get("Network_Error_Title"), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.RETRY_CLOSE, true);
		mConfirmDialog.SetClosedCallback(OnHowToViewErrorDialogClosed);
		mConfirmDialog.SetBaseDepth(mBaseDepth + 15);
	}
	
	/// <summary>
	/// Closes the error dialog shown for an empty URL or a page error; POSITIVE also closes the web
	/// view if one exists, and either choice returns to MAIN.
	/// </summary>
	private void OnHowToErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (item == ConfirmDialog.SELECT_ITEM.POSITIVE)
		{
			if (mHowToDialog != null)
			{
				//エラーダイアログが閉じられたら、ウェブビューも閉じる
				mHowToDialog.Close();
			}
		}
		mConfirmDialog = null;
		
		mState.Reset(STATE.MAIN);
	}
	
	
	private void OnHowToViewErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (mHowToDialog != null)
		{
			if (item == ConfirmDialog.SELECT_ITEM.POSITIVE)
			{
				// Retry keeps the state as it is; OnHowToPageMoved reports the next result.
				mHowToDialog.Reload(); //Webviewをリロードして、ウェブビューで表示さえるかを確認
			}
			else if (item == ConfirmDialog.SELECT_ITEM.NEGATIVE)
			{
				// Closing the web view also runs OnHowToDialogClosed, which destroys it and resets
				// to MAIN as well.
				mHowToDialog.Close();
				mState.Reset(STATE.MAIN);
			}
		}
		mConfirmDialog = null;
	}
	
	private void UpdateMedalNum()
	{
		// Rewrites the medal label from the player's current count.
		Util.SetLabelText(mMedalNum, string.Format("{0}", mGame.mPlayer.Medal));
	}

	/** 
	ダイアログの作成
	*/
	private void CreateUI() 
	{	
		JALTAROImage atlocImage = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlocImage_localize = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage ANIMATIONHUD = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		Vector2 logSize = Util.LogScreenSize();

		float safeAreaTop = SDGraphics.SafeArea.EdgeTopY;
		float safeAreaRight = SDGraphics.SafeArea.EdgeRightX;

        CreateHeader("138", atlocImage, atlocImage_localize, true, 172, 0, null);

        //タブ用の背景
	    var headerTitle = gameObject.transform.Find("Header");
		// Falls back to 81 when the header object or its sprite is not found, giving a
		// mTitleHeaderHeight of 72.
		float headerHeight = 81f;
		if (headerTitle != null)
		{
			var headerSprite = headerTitle.GetComponent<UISprite>();
			if (headerSprite != null)
			{
				headerHeight = headerSprite.height;
			}
		}
		mTitleHeaderHeight = headerHeight - 9f;

		//背景
		float backGroundStartY = logSize.y / 2f - mTitleHeaderHeight - View_MedalStorePrizeTheater.THEATER_HEIGHT + 10f; //シアター分を加算
		float backGroundHeight = logSize.y - backGroundStartY;

		UISprite contentBelt = Util.CreateSprite("ContentBelt", gameObject, ANIMATIONHUD);
		Util.SetSpriteInfo(contentBelt, "85", mBaseDepth + 10, new Vector3(0f, backGroundStartY, 0f), Vector3.one, false, UIWidget.Pivot.Top);
		contentBelt.type = UIBasicSprite.Type.Advanced;
		contentBelt.fillDirection = UIBasicSprite.FillDirection.Radial360;
		contentBelt.SetDimensions((int)logSize.x + 4, (int)backGroundHeight);
	}

	/**
	上部のタグを作る
	*/
	private void CreatePrizeTag(GameObject parent)
	{
		JALTAROImage ANIMATIONHUD = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		float edgeBottomY = SDGraphics.SafeArea.EdgeBotomY; //最下部のエッジの座標
		
		UISprite mTabBar = Util.CreateSprite("TagBar", parent, ANIMATIONHUD);
		// The tab bar and tabs sit above the bottom safe-area edge, 24 units high and 2 wider than
		// the logical screen.
		Util.SetSpriteInfo(mTabBar, "76", mBaseDepth + 15, new Vector3(0f, 170f + (int)edgeBottomY, 0f), Vector3.one, false, UIWidget.Pivot.Top);
		mTabBar.type = UIBasicSprite.Type.Sliced;
		mTabBar.SetDimensions((int)mLogScreen.x + 2, 24);

		// Tabs are added in the order partner, wallpaper, item; UpdatePrizeTagAttention casts each
		// index to a tag, so this order must match the tag enum values.
		mPrizeTag.Add(View_MedalStorePrizeTag.Create(parent, "77", "78", "132", "133", mBaseDepth + 15, new Vector3(-210f, 125f + (int)edgeBottomY, 0f), DidTapCompanionTag));
		mPrizeTag.Add(View_MedalStorePrizeTag.Create(parent, "77", "78", "134", "135", mBaseDepth + 15, new Vector3(0f, 125f + (int)edgeBottomY, 0f), DidTapWallpaper));
		mPrizeTag.Add(View_MedalStorePrizeTag.Create(parent, "77", "78", "136", "137", mBaseDepth + 15, new Vector3(210f, 125f + (int)edgeBottomY, 0f), DidTapItemTag));

		UpdatePrizeTagAttention();
	}

	/**
	 * タブをアクティブにする
	 */
	private void ActivateTab(Def.MEDAL_STORE_PRIZE_TAG tag)
	{
		// Exactly one tab is shown as selected; a tag outside the three cases leaves the tabs
		// unchanged.
		switch (tag)
		{
		case Def.MEDAL_STORE_PRIZE_TAG.COMPANION:
			mPrizeTag[0].SetActive(true);
			mPrizeTag[1].SetActive(false);
			mPrizeTag[2].SetActive(false);
			break;
		case Def.MEDAL_STORE_PRIZE_TAG.WALLPAPER:
			mPrizeTag[0].SetActive(false);
			mPrizeTag[1].SetActive(true);
			mPrizeTag[2].SetActive(false);
			break;
		case Def.MEDAL_STORE_PRIZE_TAG.ITEM:
			mPrizeTag[0].SetActive(false);
			mPrizeTag[1].SetActive(false);
			mPrizeTag[2].SetActive(true);
			break;
		}
	}

	private void DidTapCompanionTag(View_MedalStorePrizeTag view)
	{
		if (GetBusy() == true)
		{
			return;
		}
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		//表示物がジョイントモーション中はボタンを受け付けない
		if (mJelly.IsMoveFinished() == false)
		{
			return;
		}

		if (SelectTag != Def.MEDAL_STORE_PRIZE_TAG.COMPANION)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PUSH);
			Def.MEDAL_STORE_PRIZE_TAG tag = Def.MEDAL_STORE_PRIZE_TAG.COMPANION;
			ActivateTab(tag);
			ChangeMode(tag);
			ChangeTheater(tag);
		}
	}

	private void DidTapWallpaper(View_MedalStorePrizeTag view)
	{
		if (GetBusy() == true)
		{
			return;
		}
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		//表示物がジョイントモーション中はボタンを受け付けない
		if (mJelly.IsMoveFinished() == false)
		{
			return;
		}
		//シアター処理中はタブ操作させない
		if (mTheater.IsLoadingPartner())
		{
			return;
		}


		if (SelectTag != Def.MEDAL_STORE_PRIZE_TAG.WALLPAPER)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PUSH);
			Def.MEDAL_STORE_PRIZE_TAG tag = Def.MEDAL_STORE_PRIZE_TAG.WALLPAPER;
			ActivateTab(tag);
			ChangeMode(tag);
			ChangeTheater(tag);
		}
	}

	private void DidTapItemTag(View_MedalStorePrizeTag view)
	{
		if (GetBusy() == true)
		{
			return;
		}
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		//表示物がジョイントモーション中はボタンを受け付けない
		if (mJelly.IsMoveFinished() == false)
		{
			return;
		}
		//シアター処理中はタブ操作させない
		if (mTheater.IsLoadingPartner())
		{
			return;
		}

		if (SelectTag != Def.MEDAL_STORE_PRIZE_TAG.ITEM)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PUSH);
			Def.MEDAL_STORE_PRIZE_TAG tag = Def.MEDAL_STORE_PRIZE_TAG.ITEM;

			ActivateTab(tag);
			ChangeMode(tag);
			ChangeTheater(tag);
		}
	}
	/**
	 * プライズタグの！を更新
	 */
	private void UpdatePrizeTagAttention()
	{
		for (int i = 0; i < mPrizeTag.Count; i++)
		{
			// A tab shows its attention badge while the store reports unseen items for its tag.
			bool isAttention = mGame.MedalStore.CheckNewItem((Def.MEDAL_STORE_PRIZE_TAG)i);
			mPrizeTag[i].SetAttention(isAttention);
		}
	}


	/** チュートリアルスタート */
	private void TutorialStart(Def.TUTORIAL_INDEX index)
	{
		TutorialStartSub_Message(index);
		
		//フィルター
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
		// A dark full-screen filter with a collider blocks taps on the store while the tutorial
		// runs, and the WAIT state blocks the handlers.
		mTutoFilter = Util.CreateSprite("Filter", mDialogPanel.gameObject, atlas);
		Util.SetSpriteInfo(mTutoFilter, "2", mBaseDepth + 14, Vector3.zero, Vector3.one, false);
		mTutoFilter.type = UIBasicSprite.Type.Sliced;
		mTutoFilter.SetDimensions(3000, 3000);
		mTutoFilter.color = new Color(0f, 0f, 0f, 0.65f);
		NGUITools.AddWidgetCollider(mTutoFilter.gameObject);
		
		mState.Reset(STATE.WAIT);
	}
	

	/** メッセージ */
	private void TutorialStartSub_Message(Def.TUTORIAL_INDEX index)
	{
		mGame.mTutorial.TutorialStart(index, true);
		
		TutorialMessageDialog dialog = Util.CreateGameObject("TutMessageDialog", mDialogPanel.gameObject).AddComponent<TutorialMessageDialog>();
		// Offsets and the skip and next flags come from the tutorial table entry for this index.
		dialog.Init(
			index,
			Def.TUTORIAL_START_DATA[(int)index].dialogOfsY,
			-90f,
			Def.TUTORIAL_START_DATA[(int)index].showSkip,
			Def.TUTORIAL_START_DATA[(int)index].isNext(),
			false);
		dialog.SetDarkFilterFlag(false);
		dialog.SetBaseDepth(mBaseDepth + 15);
		dialog.SetClosedCallback(OnTutorialFinished);
	}
	
	
	/** OnTutorialFinished チュートリアル用ダイアログメッセージ完了 */
	public void OnTutorialFinished(
		Def.TUTORIAL_INDEX                    index,
		TutorialMessageDialog.SELECT_ITEM selectItem)
	{
		// The finished step is marked complete and every tutorial arrow and finger is removed
		// before the next step is chosen.
		mGame.mTutorial.TutorialComplete(index);
		mGame.mTutorial.DeleteTutorialArrow();
		mGame.mTutorial.DeleteTutorialAllow2();
		mGame.mTutorial.DeleteTutorialFinger();
		mGame.mTutorial.DeleteTutorialFinger2();
		
		//選択処理
		if (selectItem == TutorialMessageDialog.SELECT_ITEM.SKIP)
		{	
			//次のチュートリアルへ
			index = mGame.mTutorial.TutorialSkip(index);
		}
		
		//次のチュートリアルがあるかどうか
		if (Def.TUTORIAL_START_DATA[(int)index].nextIndex == Def.TUTORIAL_INDEX.NONE)
		{
			if (mTutoFilter != null)
			{
				Destroy(mTutoFilter.gameObject);
				mTutoFilter = null;
			}
			
			mState.Reset(STATE.MAIN);
			mGame.Save();
		}
		else
		{
			TutorialStartSub_Message(Def.TUTORIAL_START_DATA[(int)index].nextIndex);
		}
	}

	/// <summary>
	/// The notice object is created once and then shown or hidden; its text is rebuilt on every
	/// show so it names the current tab.
	/// </summary>
	private void SetDispSoldOutNotice(bool isDisp)
	{
		if (isDisp == true)
		{
			//売り切れ表示を出す
			if (mSoldOutNotice == null)
			{
				//まだオブジェクトがないなら作る
				JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
				UIFont atlasFont = SDGraphics.LoadFont();
				mSoldOutNotice = Util.CreateGameObject("SoldOutNotice", gameObject);
				UISprite baseSprite = Util.CreateSprite("NoticeBg", mSoldOutNotice.gameObject, atlas);
				Util.SetSpriteInfo(baseSprite, "350", mBaseDepth + 11, new Vector3(0, 0, 0), Vector3.one, false);
				baseSprite.type = UIBasicSprite.Type.Sliced;
				baseSprite.SetDimensions(500, 166);
				mNoticeLabel = Util.CreateLabel("ItemName", baseSprite.gameObject, atlasFont);
			}
			else
			{
				NGUITools.SetActive(mSoldOutNotice, true);
			}
			
			//ラベルの更新
			string itemName = string.Empty;
			switch (SelectTag)
			{
			case Def.MEDAL_STORE_PRIZE_TAG.COMPANION:
				itemName = Localization.Get("Generic_Partner");
				break;
			case Def.MEDAL_STORE_PRIZE_TAG.ITEM:
				itemName = Localization.Get("Generic_Item");
				break;
			case Def.MEDAL_STORE_PRIZE_TAG.WALLPAPER:
				itemName = Localization.Get("Generic_WallPaper");
				break;
			}
			// The tab's localized kind name fills the sold-out description template.
			Util.SetLabelInfo(mNoticeLabel, string.Format(Localization.Get("MelalStore_SoldOut_Desc"), itemName), mBaseDepth + 12, new Vector3(0f, -0f,0), 28, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(mNoticeLabel);
		}
		else
		{
			//出ていたら消す
			if (mSoldOutNotice != null)
			{
				NGUITools.SetActive(mSoldOutNotice, false);
			}
		}
	}
}
