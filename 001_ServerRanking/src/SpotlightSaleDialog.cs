/*
 * BuildDialog draws the sale passed to Init, so Init must come first. Buy either opens the gem
 * shortage confirm or grants the item, takes the gems, counts the purchase, saves and reports it.
 * Cancel and the back key record CANCEL and close. OnCloseFinished hands the recorded choice and
 * the sale to the callback, then destroys the dialog. The choice starts as CANCEL, so any other
 * close reports a cancel.
 */
using System;
using UnityEngine;

// The one-time spotlight sale offer: its item for CampaignPrice gems. Infinite life and max-heart-up are
// sold; a booster pack gets no Buy button, as nothing in the game names a pack's contents.
public class SpotlightSaleDialog : SaleDialogBase
{
	public enum SELECT_ITEM
	{
		BUY = 0,
		CANCEL,
	}

	public int Place { get; set; }

	SpotlightSale mSale;
	SELECT_ITEM mSelectItem = SELECT_ITEM.CANCEL;
	Action<SELECT_ITEM, SpotlightSale> mCallback;

	public void Init(SpotlightSale sale)
	{
		mSale = sale;
	}

	public void SetClosedCallback(Action<SELECT_ITEM, SpotlightSale> callback)
	{
		mCallback = callback;
	}

	public override void BuildDialog()
	{
		InitDialogFrame(DIALOG_SIZE.MEDIUM, DIALOG_STYLE.TITLED, mSale != null ? mSale.Title : string.Empty);
		CreateCancelButton("OnCancelPushed");
		if (mSale != null && mSale.Kind != (int)SpotlightSale.KIND.BOOSTER_PACK)
		{
			UIImageButton button = Util.CreateJellyImageButton("BuyButton", gameObject, SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD));
			Util.SetImageButtonInfo(button, "15", "15", "15", mBaseDepth + 3, new Vector3(0f, -120f, 0f), Vector3.one);
			Util.AddImageButtonMessage(button, gameObject, "OnBuyPushed", UIButtonMessage.Trigger.OnClick);
			UILabel price = Util.CreateLabel("Price", button.gameObject, SDGraphics.LoadFont());
			// The price sits on the button, right of centre, one depth above the button.
			Util.SetLabelInfo(price, string.Empty + mSale.CampaignPrice, mBaseDepth + 4, new Vector3(106f, -2f, 0f), 32, 0, 0, UIWidget.Pivot.Center);
			SetDialogLabelEffect(price);
		}
		if (mSale != null && !string.IsNullOrEmpty(mSale.Desc))
		{
			UILabel desc = Util.CreateLabel("Desc", gameObject, SDGraphics.LoadFont());
			Util.SetLabelInfo(desc, mSale.Desc, mBaseDepth + 3, Vector3.zero, 26, 0, 0, UIWidget.Pivot.Center);
			SetDialogLabelEffect(desc);
		}
	}

	public void OnBuyPushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}
		// 足りなければ通常のジェム不足確認からショップへ
		if (mSale.CampaignPrice > mGame.mPlayer.Dollar)
		{
			ConfirmDialog cd = Util.CreateGameObject("ConfirmDialog", transform.parent.gameObject).AddComponent<ConfirmDialog>();
			cd.Init(Localization.Get("NoMoreSD_Title"), Localization.Get("NoMoreSD_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
			cd.SetClosedCallback(OnConfirmClosed);
			cd.SetBaseDepth(mBaseDepth + 10);
			return;
		}
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);
		// The balance is read before SubDollar, so the report below gets the gems held before this
		// purchase.
		int masterCurrency = mGame.mPlayer.MasterCurrency;
		if (mSale.Kind == (int)SpotlightSale.KIND.INFINITE_LIFE)
		{
			// Value is multiplied by 60 first; a Value of 30 passes 1800.
			mGame.mPlayer.GetInfiniteLife(mSale.Value * 60);
		}
		else
		{
			// Every kind other than infinite life lands here; a booster pack never does, as it
			// gets no Buy button.
			mGame.mPlayer.BeginMaxHeartUp(mSale.Value, mSale.MaxHeartLostTime);
		}
		mGame.mPlayer.SubDollar(mSale.CampaignPrice);
		mGame.mPlayer.GetSpotLightSaveData(mSale.ID).BuyNum++;
		mGame.Save();
		SingletonMonoBehaviour<Marketing>.Instance.Spend("SpotlightSale." + mSale.ID, "Gem", 1, mSale.CampaignPrice);
		// The event id is sent only in event or trial event mode, otherwise 0.
		mGame.CramSpendGemSpotLightSale((SpotlightSale.KIND)mSale.Kind, (SpotlightSale.BOOSTER_PACK_KIND)mSale.SubKind, masterCurrency, mSale.CampaignPrice, mGame.mEventMode || mGame.mTrialEventMode ? mGame.mEventId : 0);
		mSelectItem = SELECT_ITEM.BUY;
		Close();
	}

	public void OnConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (item == ConfirmDialog.SELECT_ITEM.YES)
		{
			// The shop opens as a sibling ten depths above, and this sale dialog stays open
			// beneath it.
			PurchaseDialog dialog = Util.CreateGameObject("PurchasDialog", transform.parent.gameObject).AddComponent<PurchaseDialog>();
			dialog.SetBaseDepth(mBaseDepth + 10);
		}
	}

	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}
		mSelectItem = SELECT_ITEM.CANCEL;
		Close();
	}

	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	public override void OnCloseFinished()
	{
		base.OnCloseFinished();
		if (mCallback != null)
		{
			mCallback(mSelectItem, mSale);
		}
		Destroy(gameObject);
	}
}
