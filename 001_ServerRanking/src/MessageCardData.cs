/*
 * Reads the message card list from a binary reader. ReadFrom skips a leading byte and reads a
 * short record count. It then builds one instance per record through ReadFromEx, which fills the
 * properties in stream order. Private setters mean only this reading path assigns them.
 */
using System.Collections.Generic;

/// <summary>
/// メッセージカードのデータ
/// </summary>
public class MessageCardData
{
	public int ID { get; private set; }					// ID
	public int StoryID { get; private set; }			// ストーリーID
	public string Title { get; private set; }			// タイトル
	public int Icon { get; private set; }				// アイコン
	public string DispTime { get; private set; }		// 処理日付(yyyy/MM/dd)

	public string Url { get; private set; }				// URL
	public long UrlExpireDate { get; private set; }		// URLの有効期限
	public string LinkMessage { get; private set; }		// 誘導メッセージ

	public int Kind { get; private set; }				// 種別
	public int SubKind { get; private set; }			// 種別詳細
	public int ItemID { get; private set; }				// 種別ごとの一意のID
	public int Amount { get; private set; }				// 獲得数


	/// <summary>
	/// リーダからデータを読み込んでリストに格納して返す
	/// </summary>
	public static List<MessageCardData> ReadFrom(JALTAROBinaryReader r)
	{
		// すべてのデータをもつリストとして、レコード数分の大きさを算出する（サーバで大きさをもち、送信）
		r.ReadByte();
		// A negative count makes the List capacity constructor throw ArgumentOutOfRangeException.
		var num = r.ReadShort();

		var all = new List<MessageCardData>(num);
		for (int i = 0; i < num; i++)
		{
			all.Add(new MessageCardData().ReadFromEx(r));
		}
		return all;
	}

	/// <summary>
	/// Fills properties in the stream's field order and returns this, so ReadFrom can construct and
	/// add in one expression.
	/// </summary>
	private MessageCardData ReadFromEx(JALTAROBinaryReader r)
	{
		this.ID = r.ReadInt();
		this.StoryID = r.ReadInt();
		this.Title = r.ReadUTF();
		this.Icon = r.ReadInt();
		this.DispTime = r.ReadUTF();
		this.Url = r.ReadUTF();
		// UrlExpireDate is the only 64-bit field in the record.
		this.UrlExpireDate = r.ReadLong();
		this.LinkMessage = r.ReadUTF();
		this.Kind = r.ReadInt();
		this.SubKind = r.ReadInt();
		this.ItemID = r.ReadInt();
		this.Amount = r.ReadInt();
		return this;
	}
}
