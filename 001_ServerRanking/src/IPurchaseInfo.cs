// What the server calls read from a purchase (GameMain.PurchaseInfo is one).
public interface IPurchaseInfo
{
	string OrderID { get; set; }
	int IAPNo { get; set; }
}

public interface IReceiptData
{
	string ReceiptSignature { get; set; }
	int IAPNo { get; set; }
	byte[] GetPurchase();
	byte[] GetReceipt();
}
