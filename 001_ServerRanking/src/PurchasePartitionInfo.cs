/// <summary>
/// Holds two integer settings, which default to 30 days and 1000.
/// </summary>
public class PurchasePartitionInfo
{
	// プロパティ
	public int PartitionDays { get; set; }
	public int Partition { get; set; }

	// コンストラクタ
	public PurchasePartitionInfo()
	{
		this.PartitionDays = 30;
		this.Partition = 1000;
	}
}
