/*
 * Reads prize exchange-condition records. ReadFrom skips a byte, reads a short count, and fills
 * each new instance through ReadFromEx. Each record is five ints in fixed order.
 */
using System.Collections.Generic;

/// <summary>
/// プライズ交換条件データ
/// </summary>
public class PrizeItemTableData :BaseEventData<PrizeItemTableData>
{
	public int ID { get; private set; }				// ID
	public int Kind { get; private set; }			// 1→ウニット
	public int ItemKind { get; private set; }		// 1→勲章(プライズのみ)
	public int ItemID { get; private set; }			// ユニットの場合はキャラクタリストID
	public int Quantity { get; private set; }		// アイテム必要枚数


	/// <summary>
	/// リーダからデータを読み込んでリストに格納して返す
	/// </summary>
	public static List<PrizeItemTableData> ReadFrom(JALTAROBinaryReader r)
	{
		// すべてのデータをもつリストとして、レコード数分の大きさを算出する（サーバで大きさをもち、送信）
		r.ReadByte();
		// The count comes from a short, so a negative value makes the List constructor throw.
		int size = r.ReadShort();

		List<PrizeItemTableData> all = new List<PrizeItemTableData>(size);
		for (int i = 0; i < size; i++)
		{
			all.Add(new PrizeItemTableData().ReadFromEx(r));
		}
		return all;
	}

	/// <summary>
	/// Reads ID, Kind, ItemKind, ItemID and Quantity in stream order and returns this for chaining.
	/// </summary>
	private PrizeItemTableData ReadFromEx(JALTAROBinaryReader r)
	{
		this.ID = r.ReadInt();
		this.Kind = r.ReadInt();
		this.ItemKind = r.ReadInt();
		this.ItemID = r.ReadInt();
		this.Quantity = r.ReadInt();

		return this;
	}
}
