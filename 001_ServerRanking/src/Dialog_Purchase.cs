/*
 * Builds and runs a full-screen purchase screen: a scrolling tiled background, a bottom plate, a
 * legal-notice button, the player's currency count, and a grid of items with an optional sale pack
 * and campaign banner. Create adds the component, and Init stores the callbacks supplied by an
 * external controller. Taps on items, on close and on the notice button reach those callbacks only
 * when GetBusy is false. CreatePurchaseItem rebuilds the item area under a fresh root on every
 * call, then hands the Y position left below the grid to CreateGemCampaignUI. Update steps through
 * the open, main and close states, and runs the controller's per-frame update while in the main
 * state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Dialog_Purchase : DialogBase
{
	private PurchaseDialog                  mPurchaseDialogController;  // 接続されたダイアログ
	private GameObject                      mPcoPrefab = null;
	private GameObject                      mSDPrefab = null;
	/// <summary>
	/// Parent of every generated item view; CreatePurchaseItem destroys and recreates it on each
	/// call.
	/// </summary>
	private GameObject                      mItemRootGO = null;			// 購入アイテムのルート
	/// <summary>
	/// Parent of the campaign banner views; rebuilt by each CreateGemCampaignUI call.
	/// </summary>
	private GameObject                      mGCCPRootGO = null;			// セール用のルート

	/// <summary>
	/// Also serves as the stop flag for ScrollBg: the coroutine loop exits once this is null, which
	/// OnDestroy ensures.
	/// </summary>
	private UISprite   						mBg = null;
	private UILabel                         mSDNum;
	private System.Action                   mOpenStartEvent = null;
	private System.Action                   mOpenFinishedEvent = null;
	private System.Action                   mCloseStartEvent = null;
	private System.Action<PItem, bool>      mDidTapIapEvent = null;
	private System.Action<GameObject>       mDidTapSpecifiedCommercialEvent = null;
	private System.Action<GameObject>       mDidTapCloseEvent = null;
	private PCOSaleEntry					mPcoSaleItem = null;
	private PCODSaleOption					mPcoOption;
	/// <summary>
	/// Non-null while a wallpaper preview is open; GetBusy reports busy during that time, and the
	/// preview's close callback sets this back to null.
	/// </summary>
	private Dialog_WallpaperPreview			mWallpaperPrevireDialog;

	/// <summary>
	/// Public sale-pack state set in CreatePurchaseItem; mPcoRemain is reset to null on each
	/// rebuild, while the other three keep the values from the last sale found.
	/// </summary>
	public int? mDispPcoIapID = null;
	public DateTime? mPcoStartTime = null;
	public DateTime? mPcoEndTime = null;
	public int? mPcoRemain = null;

	//-------------------------------------------------------------------------------
	// クリエイトルーチン

	static public Dialog_Purchase Create(Transform parent, PurchaseDialog purchaseDialogController
									   , int baseDepth
									   , System.Action openStartDialog
									   , System.Action openFinisedDialog
									   , System.Action closeStartDialog
									   , System.Action<PItem, bool>     didTapIap
									   , System.Action<GameObject>      didTapSpecifiedCommercial
									   , System.Action<GameObject>      didTapClose
		                               , System.Action    				didClose)
	{
		GameObject go = Util.CreateGameObject("Dialog_Purchase", parent.gameObject);
		Dialog_Purchase dialog = go.AddComponent<Dialog_Purchase>();

		// Called right after AddComponent, so Awake has already loaded the prefabs and the
		// callbacks are stored before the first Start and Update.
		dialog.Init(purchaseDialogController, baseDepth, openStartDialog, openFinisedDialog, closeStartDialog, didTapIap, didTapSpecifiedCommercial, didTapClose, didClose);

		return (dialog);
	}

	public override void OnDestroy()
	{
		mOpenStartEvent = null;
		mOpenFinishedEvent = null;
		mCloseStartEvent = null;
		mDidTapIapEvent = null;
		mDidTapSpecifiedCommercialEvent = null;
		mDidTapCloseEvent = null;

		mPcoPrefab = null;
		mSDPrefab = null;

		mBg = null;
		mSDNum = null;

		base.OnDestroy();
	}

	public void Init(PurchaseDialog purchaseDialogController, int baseDepth
										, System.Action openStartDialog
									    , System.Action openFinisedDialog
										, System.Action closeStartDialog
										, System.Action<PItem, bool>     didTapIap
										, System.Action<GameObject>      didTapSpecifiedCommercial
										, System.Action<GameObject>      didTapClose
		                                , System.Action					 didClose)
	{
		IsAutoDestroy = true;

		// 引数を変数に格納する
		mBaseDepth = baseDepth;
		mOpenStartEvent = openStartDialog;
		mOpenFinishedEvent = openFinisedDialog;
		mCloseStartEvent = closeStartDialog;
		mPurchaseDialogController = purchaseDialogController;
		mDidTapIapEvent = didTapIap;
		mDidTapSpecifiedCommercialEvent = didTapSpecifiedCommercial;
		mDidTapCloseEvent = didTapClose;

		// 破棄が完了したイベントを受け取るように登録
		DidCloseFinishedEvent += (x) =>
			{
				didClose();
			};

	}

	public override void Awake()
	{
		// Both prefabs are later handed to View_PurchasePco.Create and View_PurchaseSD.Create in
		// CreatePurchaseItem; the as-cast yields null if a path does not resolve to a GameObject.
		mPcoPrefab = Resources.Load("UI/Purchase/View_PurchasePco", typeof(GameObject)) as GameObject;
		mSDPrefab = Resources.Load("UI/Purchase/View_PurchaseSD", typeof(GameObject)) as GameObject;

		base.Awake();
	}

	public override void Start()
	{
		base.Start();
	}

	public override bool GetBusy()
	{
		// Busy while the base reports busy or a wallpaper preview is open, which blocks every tap
		// handler in this class.
		if (base.GetBusy() == true ||
			mWallpaperPrevireDialog != null )
		{
			return (true);
		}

		return (false);
	}

	public void UpdateDispSDNum()
	{
		if (mSDNum != null)
		{
			// Does nothing before BuildDialog has created the label or after OnDestroy has cleared
			// it.
			mSDNum.text = "" + mGame.mPlayer.Dollar;
		}
	}

	//-------------------------------------------------------------------------------
	// ダイアログ構築
	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage localizeAtlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage purchaceHUD = SDGraphics.LoadImage(Res.IMAGE.PURCHACEHUD);
		UIFont font = SDGraphics.LoadFont();

		Vector2 displaySize = Util.LogScreenSize();

		// 汚し
		UISprite filter = Util.CreateSprite("Filter", gameObject, purchaceHUD);
		// The filter spans the logical screen plus 2 units in width, and the collider makes it
		// catch touches across the whole screen.
		Util.SetSpriteInfo(filter, "16", mBaseDepth + 0, Vector3.zero, Vector3.one, false);
		filter.type = UIBasicSprite.Type.Sliced;
		filter.SetDimensions((int)displaySize.x + 2, (int)displaySize.y);
		NGUITools.AddWidgetCollider(filter.gameObject);

		// スクロール背景
		UISprite bg = Util.CreateSprite("BgPageScroll", gameObject, purchaceHUD);
		Util.SetSpriteInfo(bg, "17", mBaseDepth + 1, Vector3.zero, Vector3.one, false);
		// The background is 150 larger than the screen on each axis (75 per side), so the shifts
		// of up to 70 and 74 applied by ScrollBg never expose an edge.
		bg.SetDimensions((int)displaySize.x + 150, (int)displaySize.y + 150);
		bg.type = UIBasicSprite.Type.Tiled;
		mBg = bg;

		StartCoroutine( ScrollBg(bg) );

		// ヘッダー
		CreateHeader("170", atlas, localizeAtlas, true, 172, 2, null);

		int addHeight = GetHeaderHeight();

		// 底面の皿
		UISprite sara = Util.CreateSprite("Bottom", this.gameObject, purchaceHUD);
		Util.SetSpriteInfo(sara, "11", mBaseDepth + 2, Vector3.zero, Vector3.one, false);
		addHeight = sara.atlas.GetSprite("11").height;
		// Centres the plate so its bottom edge meets the screen bottom; for a screen 1136 tall and
		// a sprite 100 tall, y = -(1136 - 100) / 2 = -518.
		float saraBasePosY = -(displaySize.y - addHeight) / 2;
		sara.type = UIBasicSprite.Type.Sliced;
		sara.SetDimensions((int)displaySize.x + 2, addHeight);
		sara.gameObject.transform.localPosition = new Vector3(0.0f, saraBasePosY, 0.0f);

		// 特定商取引法表記ボタン
		UIImageButton button = Util.CreateJellyImageButton("SpecifiedCommercialButton", gameObject, localizeAtlas);
		// This X is shifted by the left safe-area inset, and the currency count at the right by
		// the right inset, so both stay inside the safe area.
		Util.SetImageButtonInfo(button, "150", "150", "150", mBaseDepth + 3, new Vector3(-158f + SDGraphics.SafeArea.EdgeLeftX, -(530), 0.0f), Vector3.one);
		Util.AddImageButtonMessage(button, gameObject, "OnSpecifiedCommercialButton", UIButtonMessage.Trigger.OnClick);

		// SD所持数
		UISprite sd = Util.CreateSprite("SD", this.gameObject, purchaceHUD);
		Util.SetSpriteInfo(sd, "12", mBaseDepth + 3, new Vector3(210f - SDGraphics.SafeArea.EdgeRightX, -(530), 0.0f), Vector3.one, false);
		mSDNum = Util.CreateLabel("SDNum", sd.gameObject, font);
		Util.SetLabelInfo(mSDNum, "" + mGame.mPlayer.Dollar, mBaseDepth + 4, new Vector3(75, -3, 0), 28, 0, 0, UIWidget.Pivot.Right);
		SetDialogLabelEffect(mSDNum);
	}

	/// <summary>
	/// Moves the sprite one unit left and down per frame. When x falls to 70 below its start it
	/// jumps to 70 above, and y likewise wraps at 74, so the tiled pattern loops; from x 0 it runs
	/// -1, -2 … -70, then 70, 69 and so on.
	/// </summary>
	private IEnumerator ScrollBg(UISprite sprite)
	{
		Vector3 basePos = sprite.transform.localPosition;
		while(true)
		{
			if (mBg == null)
			{
				break;
			}

			Vector3 nextPos = sprite.transform.localPosition;
			nextPos.x -= 1;
			if(nextPos.x <= (basePos.x - 70))
			{
				nextPos.x = (basePos.x + 70);
			}
			nextPos.y -= 1;
			if(nextPos.y <= (basePos.y - 74))
			{
				nextPos.y = (basePos.y + 74);
			}
			sprite.transform.localPosition = nextPos;

			yield return null;
		}
	}

	// 項目生成
	public void CreatePurchaseItem(bool pcoEnbale)
	{
		// Y of the first grid row: 294 when no sale pack is shown, lowered to 108 when the pack
		// view takes the top.
		int posY = 294;

		// Clearing the old root first lets repeated calls replace the views instead of stacking
		// them.
		DestroyPurchaseItems();
		mItemRootGO = Util.CreateGameObject("ItemRoot", this.gameObject);

		mPcoRemain = null;
		mPcoSaleItem = null;

		// PCO有効
		if (pcoEnbale == true)
		{
			PItem pcopitem = null;
			// GetPcoSaleItem fills pcopitem and mPcoOption through ref; the pack is shown only
			// when both the entry and its item come back non-null.
			mPcoSaleItem = mGame.GetPcoSaleItem(ref pcopitem, ref mPcoOption, false);

			if (mPcoSaleItem != null &&
				pcopitem != null)
			{
				// PCO用のパック
				mPcoStartTime = mPcoSaleItem.StartTime;
				mPcoEndTime = mPcoSaleItem.EndTime;
				mDispPcoIapID = (int)pcopitem.kind;
				// Purchases left for this sale; for example, buyNum 3 and buyCount 1 give 2.
				mPcoRemain = mPcoSaleItem.buyNum - mPcoSaleItem.buyCount;
				PItem original = PurchaseManager.instance.GetPItem(pcopitem.OriginalPriceID);
				View_PurchasePco.Create(mItemRootGO, mPcoPrefab, mPcoSaleItem, mPcoOption, pcopitem, original, 0, 380, mBaseDepth + 10, 
										 (pitem) => 
						 				 {
											// ダイアログがBusy状態でない場合
											if (GetBusy() == false)
											{
												// The second argument is true when the sale's buyNum
												// is above zero.
												mDidTapIapEvent(pitem, mPcoSaleItem.buyNum > 0);
											}
										 },
										 (pitem) => 
											{
												// ダイアログがBusy状態でない場合
												if (GetBusy() == false && mPurchaseDialogController.IsDispWallPaperPreview() == true)
												{
													// A preview opens only for the four pack kinds
													// mapped to a sprite here and only when the pack's
													// data names a wallpaper; any other kind leaves
													// spriteName empty and nothing opens.
													string spriteName = string.Empty;

													if (pitem.pcoKind == PurchaceItemInfo.PCOKind.TutorialLimitedPack) {
														spriteName = "56";
													} else if (pitem.pcoKind == PurchaceItemInfo.PCOKind.WallPaper_Regular) {
														spriteName = "54";
													} else if (pitem.pcoKind == PurchaceItemInfo.PCOKind.WallPaper_Regular2) {
														spriteName = "55";
													} else if (pitem.pcoKind == PurchaceItemInfo.PCOKind.WallPaper_Regular3) {
														spriteName = "63";
													}
													PCOItems pcoitem = PCOItems.GetPCOItems(pitem.pcoKind);

													if (0 < spriteName.Length && pcoitem.Wallpaper != SystemData.WALLPAPER.NONE) {
														mWallpaperPrevireDialog = Util.CreateGameObject("Dialog_WallpaperPreview", this.gameObject).AddComponent<Dialog_WallpaperPreview>();
														// WallpaperDatas is indexed by wallpaper value minus
														// one, so value 1 reads entry 0; NONE is excluded by
														// the check above.
														mWallpaperPrevireDialog.Init(spriteName, mGame.WallpaperDatas[(int)(pcoitem.Wallpaper)-1].DispName,
															() => { 
																mWallpaperPrevireDialog = null;
															} );
														// Base + 20 keeps the preview above the item views,
														// which are drawn at base + 10.
														mWallpaperPrevireDialog.SetBaseDepth(mBaseDepth + 20);
													}
												}
											});

				posY = 108;
			}
		}

		bool Saleflag = false;
		GemCampaignSale ggcp01 = null;
		// Sale prices are requested only when a campaign exists and its ID is positive;
		// HasGemCampaign fills ggcp01 through ref.
		if (mPurchaseDialogController.HasGemCampaign(ref ggcp01) == true && ggcp01.GetGemCampaignID()>0)
		{
			Saleflag = true;
		}

		List<PItem> items = mGame.GetSDItem(Saleflag);
		for (int i = 0; i < items.Count; i++)
		{
			PItem pitem = items[i];
			// The controller may adjust pitem through ref for the campaign before its view is
			// created.
			mPurchaseDialogController.CalcCampaignPItem(ref pitem);
			// Three columns at x -204, 0 and 204, with rows 336 apart; for example, i = 4 lands at
			// x 0 and y posY - 336.
			View_PurchaseSD.Create(mItemRootGO, mSDPrefab, pitem
							   , -204 + 204 * (i % 3)
							   , posY - 336 * (i / 3)
							   , mBaseDepth + 10
							   , (item) =>
								{
									// ダイアログがBusy状態でない場合
									if (GetBusy() == false)
									{
										mDidTapIapEvent(item, false);
									}
								});
		}

		// The banner sits 518 below the first row's Y: 294 gives -224, and 108 gives -410.
		posY -= 518;

		// セール終了時間の表示
		CreateGemCampaignUI(posY);
	}

	public void DestroyPurchaseItems()
	{
		if (mItemRootGO != null)
		{
			// DestroyImmediate removes the old views at once, so they do not exist alongside the
			// new root created right after.
			DestroyImmediate(mItemRootGO);
			mItemRootGO = null;
		}
	}

	private void CreateGemCampaignUI(int posY)
	{
		if (mGCCPRootGO != null )
		{
			DestroyImmediate(mGCCPRootGO);
			mGCCPRootGO = null;
		}

		GemCampaignSale ggcp01 = null;
		// The banner needs only a campaign object, unlike the sale-price check, which also
		// requires a positive ID.
		mPurchaseDialogController.HasGemCampaign(ref ggcp01);
		if (ggcp01 == null)
		{
			return;
		}

		UIFont font = SDGraphics.LoadFont();

        mGCCPRootGO = Util.CreateGameObject("GCCPRoot", this.gameObject);

		UISprite sprite = null;
		UILabel label = null;

		string strGCCPChar = GetGemCampaignSaleIcon(ggcp01);
		// A board is drawn only for imageNo 1 or 2 (any other value gives "0"), and only if there
		// is a message or imageNo is 1; imageNo 1 shows the board alone, while 2 also shows the
		// message.
		if (string.IsNullOrEmpty(strGCCPChar) == false && "0".CompareTo(strGCCPChar) != 0)
		{
			if (string.IsNullOrEmpty(ggcp01.message) == false || ggcp01.imageNo == 1)
			{
				sprite = Util.CreateSprite("SaleBord", mGCCPRootGO, SDGraphics.LoadImage(Res.IMAGE.PURCHACEHUD));
				Util.SetSpriteInfo(sprite, strGCCPChar, mBaseDepth + 3, new Vector3(0f, (float)(posY-12), 0f), Vector3.one, false);
				sprite.type = UIBasicSprite.Type.Sliced;
				sprite.SetDimensions(520, 80);

				if (ggcp01.imageNo != 1)
				{
					label = Util.CreateLabel("SaleTitle", mGCCPRootGO, font);
					Util.SetLabelInfo(label, ggcp01.message, mBaseDepth + 4, new Vector3(0f, (float)(posY-14), 0f), 26, 0, 0, UIWidget.Pivot.Center);
					label.overflowMethod = UILabel.Overflow.ShrinkContent;
					label.SetDimensions(320, 48);
					// posY drops by 62 after a message board, by 66 after an image-only board and
					// by 10 with no board, leaving room before the period text.
					posY -= 62;
				} else {
					posY -= 66;
				}
			} else {
				posY -= 10;
			}
		}
		else
		{
			posY -= 10;
		}

		if(string.IsNullOrEmpty(ggcp01.span)==false)
		{
			sprite = Util.CreateSprite("DescBord", mGCCPRootGO, SDGraphics.LoadImage(Res.IMAGE.HUD));
			Util.SetSpriteInfo(sprite, "454", mBaseDepth + 3, Vector3.zero, Vector3.one, false);
			sprite.gameObject.transform.localPosition = new Vector3(0f, (float)posY, 0f);
			sprite.SetDimensions(480, 48);
			sprite.type = UIBasicSprite.Type.Sliced;
			
			label = Util.CreateLabel("Desc", sprite.gameObject, font);
			// span is used as a format string, receiving the campaign end time as argument 0.
			Util.SetLabelInfo(label, string.Format(ggcp01.span, DateTimeUtil.GetShortTime(ggcp01.EndTime)), mBaseDepth + 4, Vector3.zero, 20, 0, 0, UIWidget.Pivot.Center);
			SetDialogLabelEffect(label);
			label.SetDimensions(440, 20);
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
			posY -= 32;
		}
	}

	/// <summary>
	/// Maps imageNo to a sprite name; a null campaign or any value other than 1 or 2 gives "0",
	/// which CreateGemCampaignUI treats as no board.
	/// </summary>
	private string GetGemCampaignSaleIcon(GemCampaignSale ggcp)
	{
		string strGCCPChar = "0";
		if (ggcp == null)
		{
			return strGCCPChar;
		}
		switch(ggcp.imageNo)
		{
		case 1: strGCCPChar = "61"; break;//期間限定
		case 2: strGCCPChar = "26"; break;//お得
		}
		return strGCCPChar;
	}

	//-------------------------------------------------------------------------------
	// ダイアログ状態処理
	public override void OnOpenFinished()
	{
		if (mOpenFinishedEvent != null)
		{
			mOpenFinishedEvent();
		}
	}


	public override void Update()
	{
		// INIT plays the open motion, the sound and the start event once; OPEN then waits for the
		// motion to end before calling OnOpenFinished and moving to MAIN.
		switch (mBaseState.GetStatus())
		{
			case BASE_STATE.INIT:
				{
					mJelly.Open(false);
					mBaseState.Change(BASE_STATE.OPEN);

					mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_DIALOG_OPEN);
					// openイベントが登録されていたら、呼び出し
					if (mOpenStartEvent != null)
					{
						mOpenStartEvent();
					}
				}
				break;
			case BASE_STATE.OPEN:
				{
					// モーション再生が終了しているか
					if (mJelly.IsMoveFinished() == true)
					{
						// 終了後イベント
						OnOpenFinished();
						mBaseState.Change(BASE_STATE.MAIN);
					}
				}
				break;
			case BASE_STATE.MAIN:
				{
					// The controller's per-frame processing runs only in MAIN, never during the
					// open or close motions.
					mPurchaseDialogController.PuchaseUpdate();

					// 戻るキーが押された場合
					if ((mGame != null) && (mGame.mBackKeyTrg == true))
					{
						// 戻る処理に移行
						OnBackKeyPress();
					}
				}
				break;
			case BASE_STATE.CLOSE:
				{
					if (mJelly.IsMoveFinished() == true)
					{
						// 閉じるの最終タイマーをセット
						mAfterCloseWaitTimer = 0.2f;

						// ビジー状態終了させるため、WidgetをOFFに
						UIWidget[] widgets = this.GetComponentsInChildren<UIWidget>();
						foreach (UIWidget child in widgets)
						{
							child.enabled = false;
						}

						// 閉じ始めイベント呼び出し
						if (mCloseStartEvent != null)
						{
							// Once the close motion ends, the start event fires after the widgets
							// are disabled, and AFTER_CLOSE then hands off to BaseProcAfterClose.
							mCloseStartEvent();
						}

						mBaseState.Change(BASE_STATE.AFTER_CLOSE);
					}
				}
				break;
			case BASE_STATE.AFTER_CLOSE:
				{
					// ベースクラスの終了後処理を呼出
					BaseProcAfterClose();
				}
				break;
			case BASE_STATE.WAIT:
				{
					// 外部のステータス更新が終了するまで待つ
				}
				break;
		}

		mBaseState.Update();
	}

	public override void Close()
	{
		base.Close();
	}

	public override void OnBackKeyPress()
	{
		// The back key takes the same path as the close button, including the busy check.
		OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy() == true)
		{
			return;
		}

		// This method does not close the dialog itself; closing is left to the handler of
		// mDidTapCloseEvent.
		if (mDidTapCloseEvent != null)
		{
			mDidTapCloseEvent(go);
		}
	}

	public void OnSpecifiedCommercialButton(GameObject go)
	{
		if (GetBusy() == true)
		{
			return;
		}

		if (mDidTapSpecifiedCommercialEvent != null)
		{
			mDidTapSpecifiedCommercialEvent(go);
		}
	}

	/// <summary>
	/// Entry from the last CreatePurchaseItem call; null when pcoEnbale was false or no sale was
	/// returned.
	/// </summary>
	public PCOSaleEntry GetPcoSaleItem()
	{
		return mPcoSaleItem;
	}
}
