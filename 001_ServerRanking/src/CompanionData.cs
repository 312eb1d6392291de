/*
 * Holds one companion's display data and fills it from a binary stream. The data covers name, sort
 * order, icon, BGM, character image paths, three particle slots with positions and the idle image
 * ratios. The constructor sets string paths to "NONE" and numbers to zero. deserialize then
 * overwrites every field in one fixed order, and Clone and GetAnimeList hand that state to other
 * code.
 */
using System.Collections.Generic;

public class CompanionData
{
	public short index;	//相棒固有ID
	public string name;	//名前
	public short order;	//ソート順
	public string iconName;//アイコンインデックス名
	public short maskType;	//アイコン表示時のマスク
	public string presentBox;	//プレボ画像
	public string bgmPath;	//BGMファイルパス
	public string twitterCard;	//ツイッターカードファイルパス
	public short getDx; //取得リストアニメオフセットX
	public short getDy; //取得リストアニメオフセットY
	public string idle0;	//立ち絵0
	public string idle1;	//立ち絵1
	public string idle2;	//立ち絵2
	public string win;	//勝利絵
	public string lose;	//敗北絵
	public string hit;	//被弾絵
	public string hurry;	//焦り絵
	public string duck;	//しゃがみ絵
	public string stand;	//立ちエフェクト

	public string particleName;
	public short particleX;
	public short particleY;
	public short particleZ;
	public string particleName2;
	public short particleX2;
	public short particleY2;
	public short particleZ2;
	public string particleName3;
	public short particleX3;
	public short particleY3;
	public short particleZ3;
	public short idle0ratio;
	public short idle1ratio;
	public short idle2ratio;
	public short invalidSeasonThema;//イベント中に使用不可になるテーマID


	public CompanionData()
	{
		// presentBox is the one field not set here, so it stays null until deserialize runs.
		index = 0;	//相棒固有ID
		order = 0;	//ソート順
		name = string.Empty;	//名前
		iconName = "0";//アイコンインデックス名
		maskType = 0;	//アイコン表示時のマスク
		bgmPath = "NONE";	//BGMファイルパス
		twitterCard = "NONE";	//ツイッターカードファイルパス
		getDx = 0; //取得リストアニメオフセットX
		getDy = 0; //取得リストアニメオフセットY
		idle0 = "NONE";	//立ち絵0
		idle1 = "NONE";	//立ち絵1
		idle2 = "NONE";	//立ち絵2
		win = "NONE";	//勝利絵
		lose = "NONE";	//敗北絵
		hit = "NONE";	//被弾絵
		hurry = "NONE";	//焦り絵
		duck = "NONE";	//しゃがみ絵
		stand = "NONE";	//立ちエフェクト

		particleName = "NONE";
		particleX = 0;
		particleY = 0;
		particleZ = 0;
		particleName2 = "NONE";
		particleX2 = 0;
		particleY2 = 0;
		particleZ2 = 0;
		particleName3 = "NONE";
		particleX3 = 0;
		particleY3 = 0;
		particleZ3 = 0;

		idle0ratio = 0;
		idle1ratio = 0;
		idle2ratio = 0;
		invalidSeasonThema = 0;
	}

	/// <summary>
	/// Reads fields strictly in stream order, with shorts and UTF strings interleaved; adding,
	/// removing or reordering a read shifts every later field, so the order must match the layout
	/// of the data exactly.
	/// </summary>
	public void deserialize(JALTAROBinaryReader stream)
	{
		index = stream.ReadShort();
		name = stream.ReadUTF();
		order = stream.ReadShort();
		iconName = stream.ReadUTF();
		maskType = stream.ReadShort();
		presentBox = stream.ReadUTF();
		bgmPath = stream.ReadUTF();
		twitterCard = stream.ReadUTF();
		getDx = stream.ReadShort();
		getDy = stream.ReadShort();
		idle0 = stream.ReadUTF();
		idle1 = stream.ReadUTF();
		idle2 = stream.ReadUTF();
		win = stream.ReadUTF();
		lose = stream.ReadUTF();
		hit = stream.ReadUTF();
		hurry = stream.ReadUTF();
		duck = stream.ReadUTF();
		stand = stream.ReadUTF();

		particleName = stream.ReadUTF();
		particleX = stream.ReadShort();
		particleY = stream.ReadShort();
		particleZ = stream.ReadShort();
		particleName2 = stream.ReadUTF();
		particleX2 = stream.ReadShort();
		particleY2 = stream.ReadShort();
		particleZ2 = stream.ReadShort();
		particleName3 = stream.ReadUTF();
		particleX3 = stream.ReadShort();
		particleY3 = stream.ReadShort();
		particleZ3 = stream.ReadShort();

		idle0ratio = stream.ReadShort();
		idle1ratio = stream.ReadShort();
		idle2ratio = stream.ReadShort();

		invalidSeasonThema = stream.ReadShort();
	}

	/// <summary>Shallow Copyを行う</summary>
	/// <returns><see cref="object.MemberwiseClone"/>の結果</returns>
	public CompanionData Clone()
	{
		// All fields are shorts or strings, so the copy shares the same string instances, and
		// assigning a field on the copy leaves the original unchanged.
		return (CompanionData)MemberwiseClone();
	}

	/// <summary>アニメーションに使用する画像パスのリストを返す</summary>
	/// <returns>アニメーションに使用する画像パスのリスト</returns>
	public List<string> GetAnimeList()
	{
		// Builds a new list on each call with the nine image paths in a fixed order; entries are
		// "NONE" when nothing has been read.
		return new List<string>{idle0, idle1, idle2, win, lose, hit, hurry, duck, stand};
	}

	public void Dump()
	{
		// Logs only the index and the name, on two lines.
		JALTAROLog.I( string.Format( "index:{0}\nname:{1}", index, name ));
	}

}
