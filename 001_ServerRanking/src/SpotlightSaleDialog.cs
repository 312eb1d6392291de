using System;
using UnityEngine;

// The one-time spotlight sale offer. Shows the sale's title and price; buying is not offered by this
// version, so the dialog always closes with CANCEL and the sale stays unbought.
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
		if (mSale != null && !string.IsNullOrEmpty(mSale.Desc))
		{
			UILabel desc = Util.CreateLabel("Desc", gameObject, SDGraphics.LoadFont());
			Util.SetLabelInfo(desc, mSale.Desc, mBaseDepth + 3, Vector3.zero, 26, 0, 0, UIWidget.Pivot.Center);
			SetDialogLabelEffect(desc);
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
