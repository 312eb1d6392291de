/*
 * Reads planet-completion reward records. ReadFrom skips one byte, reads a short count, and lets
 * ReadFromEx fill each new instance in stream order. The result is a list of read-only records.
 */
using System.Collections.Generic;

/// <summary>
/// プラネットコンプリート報酬データ
/// </summary>
public class PlanetCompleteRewardData
{
	public enum RewardType
	{
		Partner,
		Gem,
		BoosterPack
	}

	public int ID { get; private set; }				// ID
	public int CompNum { get; private set; }		// 達成数
	public int Kind { get; private set; }			// 種別
	public int ItemID { get; private set; }			// ItemID
	public int Amount { get; private set; }			// 個数(または追加されるパック数)
	public string Message { get; private set; }		// メッセージ
	public string ItemName { get; private set; }	// アイテム名


	/// <summary>
	/// リーダからデータを読み込んでリストに格納して返す
	/// </summary>
	public static List<PlanetCompleteRewardData> ReadFrom(JALTAROBinaryReader r)
	{
		// すべてのデータをもつリストとして、レコード数分の大きさを算出する（サーバで大きさをもち、送信）
		r.ReadByte();
		var num = r.ReadShort();

		// A negative count throws here, because the List capacity must not be negative.
		var all = new List<PlanetCompleteRewardData>(num);
		for (int i = 0; i < num; i++)
		{
			all.Add(new PlanetCompleteRewardData().ReadFromEx(r));
		}
		return all;
	}

	/// <summary>
	/// Layout per record is five ints (ID, CompNum, Kind, ItemID, Amount) followed by two UTF
	/// strings; any change shifts later records.
	/// </summary>
	private PlanetCompleteRewardData ReadFromEx(JALTAROBinaryReader r)
	{
		this.ID = r.ReadInt();
		this.CompNum = r.ReadInt();
		this.Kind = r.ReadInt();
		this.ItemID = r.ReadInt();
		this.Amount = r.ReadInt();
		this.Message = r.ReadUTF();
		this.ItemName = r.ReadUTF();

		return this;
	}
}
