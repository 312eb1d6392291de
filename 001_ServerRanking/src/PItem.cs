using System;

// One store (IAP) item as the purchase manager lists it: built from PurchaceItemInfo, campaign values set by the store dialog.
public class PItem : ITierData
{
	// PCO kinds are PurchaceItemInfo's; this names its NONE for callers that compare pcoKind.
	public static class PCO_KIND
	{
		public const PurchaceItemInfo.PCOKind NONE = PurchaceItemInfo.PCOKind.NONE;
	}

	public PurchaceItemInfo.IAPKind kind { get; set; }
	public PurchaceItemInfo.PCOKind pcoKind { get; set; }
	public string itemID { get; set; }
	public int amount { get; set; }
	public int cost { get; set; }
	public int iconID { get; set; }
	public PurchaceItemInfo.IMAGE_NO OriginCampeignIcon { get; set; }
	public string OriginalPriceID { get; set; }
	public int campaignAmount { get; set; }
	public int campaignIconID { get; set; }
	public string orderID { get; set; }
	public string signature { get; set; }

	public PItem()
	{
	}

	public int originalAmount { get { return amount; } }
	public int ItemNo { get { return (int)kind; } }
	public string ItemID { get { return itemID; } set { itemID = value; } }

	#region ITierData
	public int Amount { get { return amount; } set { amount = value; } }
	public double Cost { get { return cost; } set { cost = (int)value; } }
	public string CurrencyCode { get; set; } = "JPY";
	#endregion

	// Items that add gems get the count-up effect (and the gem cap check before buying).
	public static bool IsDispEffect(PurchaceItemInfo.IAPKind _kind)
	{
		PurchaceItemInfo info = PurchaceItemInfo.GetPurchaceItemInfo(_kind);
		return info != null && info.amount > 0;
	}
}
