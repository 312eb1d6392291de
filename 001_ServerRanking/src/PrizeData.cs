/*
 * Reads prize records and exposes them through IPrizeData. ReadFrom skips a byte, reads a short
 * count, and fills each record with ReadFromEx. The interface properties derive values from the
 * raw fields: the item ID, its last four digits, and the start and end epochs converted to local
 * DateTime.
 */
using System.Collections.Generic;

/// <summary>
/// プライズデータ
/// </summary>
public class PrizeData : BaseEventData<PrizeData>, IPrizeData
{
	public int PrizeCode { get; private set; }			// プライズ登録ID
	public int PrizeType { get; private set; }			// (0 → オリジナルパズルの住人 / 1 → リワードユニット)
	public int ItemID { get; private set; }				// アイテムID
	public int Order { get; private set; }				// 並び順(1 ～)
	public int RemainNum { get; private set; }			// 残数
	public int StoreVer { get; private set; }			// 交換条件版数
	public long StartTimeEpoch { get; private set; }	// 開催開始日時
	public long EndTimeEpoch { get; private set; }		// 開催終了日時
	public int MedalNum { get; private set; }			// 必要枚数


	/// <summary>
	/// リーダからデータを読み込んでリストに格納して返す
	/// </summary>
	public static List<PrizeData> ReadFrom(JALTAROBinaryReader r)
	{
		// すべてのデータをもつリストとして、レコード数分の大きさを算出する（サーバで大きさをもち、送信）
		r.ReadByte();
		// The short count is widened to int; a negative value throws in the List constructor.
		int size = r.ReadShort();

		List<PrizeData> all = new List<PrizeData>(size);
		for (int i = 0; i < size; i++)
		{
			all.Add(new PrizeData().ReadFromEx(r));
		}
		return all;
	}

	/// <summary>
	/// Six ints, two longs for the start and end epochs, then one int for the medal count, in this
	/// order.
	/// </summary>
	private PrizeData ReadFromEx(JALTAROBinaryReader r)
	{
		this.PrizeCode = r.ReadInt();
		this.PrizeType = r.ReadInt();
		this.ItemID = r.ReadInt();
		this.Order = r.ReadInt();
		this.RemainNum = r.ReadInt();
		this.StoreVer = r.ReadInt();
		this.StartTimeEpoch = r.ReadLong();
		this.EndTimeEpoch = r.ReadLong();
		this.MedalNum = r.ReadInt();

		return this;
	}

	#region インターフェース
	/// <summary>プライズの商品ID</summary>
	public int PrizeItemID
	{
		get
		{
			return ItemID;
		}
	}

	/// <summary>住人のID</summary>
	public int OriginItemID
	{
		get
		{
			// Keeps the last four decimal digits. For example, ItemID 1020345 gives 345.
			return (ItemID % 10000);
		}
	}

	/// <summary>開催開始日時</summary>
	public System.DateTime StartTime
	{
		get
		{
			return DateTimeUtil.UnixTimeStampToDateTime(StartTimeEpoch).ToLocalTime();
		}
	}

	/// <summary>開催終了日時</summary>
	public System.DateTime? EndTime
	{
		get
		{
			// An end epoch of zero or less means no end time, so EndTime is null rather than a
			// date.
			if (EndTimeEpoch > 0)
			{
				return DateTimeUtil.UnixTimeStampToDateTime(EndTimeEpoch).ToLocalTime();
			}
			else
			{
				return null;
			}
		}
	}
	#endregion
}
