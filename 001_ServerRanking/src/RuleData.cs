/*
 * Reads rule entries: ReadFrom skips a byte, reads a short count, then ReadFromEx fills each entry
 * in stream order.
 */
using System.Collections.Generic;

/// <summary>
/// ルールデータ
/// </summary>
public class RuleData
{
	public int ID { get; private set; }				// ID
	public string Title { get; private set; }		// タイトル
	public int Kind { get; private set; }			// 表示種別
	public string SubKind { get; private set; }		// 表示種別詳細
	public int IconNo { get; private set; }			// アイコン番号
	public string Description { get; private set; }	// ルール説明


	/// <summary>
	/// リーダからデータを読み込んでリストに格納して返す
	/// </summary>
	public static List<RuleData> ReadFrom(JALTAROBinaryReader r)
	{
		// すべてのデータをもつリストとして、レコード数分の大きさを算出する（サーバで大きさをもち、送信）
		r.ReadByte();
		var num = r.ReadShort();

		var all = new List<RuleData>(num);
		for (int i = 0; i < num; i++)
		{
			all.Add(new RuleData().ReadFromEx(r));
		}
		return all;
	}

	/// <summary>
	/// Strings and ints alternate here: SubKind is read as a string, not an int, so the stream
	/// layout is int, UTF, int, UTF, int, UTF.
	/// </summary>
	private RuleData ReadFromEx(JALTAROBinaryReader r)
	{
		this.ID = r.ReadInt();
		this.Title = r.ReadUTF();
		this.Kind = r.ReadInt();
		this.SubKind = r.ReadUTF();
		this.IconNo = r.ReadInt();
		this.Description = r.ReadUTF();
		return this;
	}
}
