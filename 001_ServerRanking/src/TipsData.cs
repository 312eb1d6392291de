using UnityEngine;
using System.Collections.Generic;



/**
 * Tipsデータ
 */
public class TipsData
{

	private TipsData()
	{
	}

	public static class KindT { public const int BOOT = 5; }	// boot-screen tip kind (after the four kinds listed for Kind)

	public int ID{get; private set;}					//ID
	public string Title{get; private set;}				//タイトル（全角最大16文字　半角最大32文字）
	public int Kind{get; private set;}					//種類		　1:ギミック 2:障害物 3:操作系 4:その他
	public string SubKind{get; private set;}			//サブ種類	　 1:キーワード 2:イラスト
	public int IconNo{get; private set;}				//アイコン番号

	public string Description{get; private set;}		//説明文（全角278文字　半角560文字）


	/// <summary>
	/// The version byte is consumed but not used; every record has the same layout.
	/// </summary>
	public static List<TipsData> ReadFrom(JALTAROBinaryReader r)
	{
		byte ver = r.ReadByte();

		// Count is stored as a short, so the table holds at most short.MaxValue entries.
		int count = r.ReadShort();
		var l = new List<TipsData>(count);
		for(int i=0; i<count; i++)
		{
			l.Add(new TipsData().ReadFromEx(r));
		}

		return l;
	}

	private TipsData ReadFromEx(JALTAROBinaryReader r)
	{
		ID			 = r.ReadInt();
		Title		 = r.ReadUTF();
		Kind		 = r.ReadInt();
		SubKind		 = r.ReadUTF();
		IconNo		 = r.ReadInt();
		Description	 = r.ReadUTF();
		return this;
	}

}
