// Price tier of a store item as the purchase report reads it (PItem is one).
public interface ITierData
{
	int Amount { get; set; }
	string ItemID { get; set; }
	string CurrencyCode { get; set; }
	double Cost { get; set; }
}
