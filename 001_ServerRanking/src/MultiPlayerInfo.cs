/*
 * Per-player profile for multiplayer matches, exchanged as a comma-separated string in a
 * PhotonPlayer's custom property "0". Serialize writes seven fields plus an "END" marker, and
 * Reset reads them back through Deserialize after Init has restored defaults, so a missing or
 * malformed property leaves those defaults in place. Constructors fill the profile from the local
 * Player, from a PhotonPlayer's property, or from fixed tutorial presets. Sorting orders by
 * playerID, and GetColorNickName wraps the name in color tags chosen by the player's slot.
 */
using System;
using System.Text;

using UnityEngine;

public class MultiPlayerInfo : IComparable
{
	/// <summary>
	/// Photon のプレイヤーID
	/// </summary>
	public  int   playerID       = 0;

	/// <summary>
	/// HIVEのSNSID(playerNameとして使う)
	/// </summary>
	public  string HiveID        = string.Empty;

	/// <summary>
	/// ニックネーム.
	/// </summary>
	public  string NickName      = string.Empty;
	
	/// <summary>
	/// レベル.
	/// </summary>
	public  int level            = 1;
	
	/// <summary>
	/// 連れ歩きキャラクターのindex
	/// </summary>
	public  int characterIndex   = 0;
	
	/// <summary>
	/// ウッドストックのindex.
	/// </summary>
	public  int woodstockIndex   = 0;
	
	/// <summary>
	/// 宝石の数.
	/// </summary>
	public  int score            = 0;
	
	/// <summary>
	/// 自分の順位.
	/// </summary>
	public  int rank             = 0;
	
	/// <summary>
	/// マッチング順位
	/// </summary>
	public  int match_rank       = 0;
	
	/// <summary>
	/// ランキング順位
	/// </summary>
	public  int ranking_rank     = 0;
	
	/// <summary>
	/// シンク判定用
	/// </summary>
	public  int syncFlag         = 0; //同期判定用

	public MultiPlayerInfo ()
	{
		Init ();
	}

	/// <summary>
	/// playerID stays 0 here, and score and rank keep their field values, because only Init runs
	/// and these are never assigned from the Player.
	/// </summary>
	public MultiPlayerInfo (Player _player, int match_rank, int ranking_rank)
	{
		Init ();
		HiveID        = _player.HiveId;
		NickName      = _player.MPNickName;
		level         = _player.Level;
		characterIndex= _player.SelectedCompanion;
		woodstockIndex= _player.MPWoodStockIndex;
		this.match_rank= match_rank;
		this.ranking_rank= ranking_rank;
	}

	public MultiPlayerInfo (PhotonPlayer pp)
	{
		Reset (pp);
	}

	/// <summary>
	/// Init is not called here, so fields keep their initializer values; an index other than 0 or 1
	/// leaves NickName empty. The values in cases 0 and 1 match the DUMMY0_ and DUMMY1_ constants
	/// in NetworkManagerDummy, so a change to one side needs the same change on the other.
	/// </summary>
	public MultiPlayerInfo (PhotonPlayer pp, int dummyindex)
	{
		HiveID = NetworkManager.GetHiveID (pp);
		playerID = (int)pp.ID;

		switch (dummyindex) {
		case 0:
			NickName = Localization.Get ("ME Tut Dummy Nickname0");
			level = 1;
			characterIndex = 1;
			woodstockIndex = 2;
			match_rank = 1;
			ranking_rank = 0;
			break;
		case 1:
			NickName = Localization.Get ("ME Tut Dummy Nickname1");
			level = 1;
			characterIndex = 2;
			woodstockIndex = 3;
			match_rank = 1;
			ranking_rank = 0;
			break;
		}
	}

	/// <summary>
	/// 2つの独立したインスタンスのメンバをコピーする
	/// </summary>
	/// <param name="_a">コピー先.</param>
	/// <param name="_b">コピー元.</param>
	public static void Copy (MultiPlayerInfo _a, MultiPlayerInfo _b)
	{
		// All eleven fields are copied, including playerID, score, rank and syncFlag, which
		// Serialize leaves out; both arguments must be non-null.
		_a.playerID        = _b.playerID;
		_a.HiveID          = _b.HiveID;
		_a.NickName        = _b.NickName;
		_a.level           = _b.level;
		_a.characterIndex  = _b.characterIndex;
		_a.woodstockIndex  = _b.woodstockIndex;
		_a.score           = _b.score;
		_a.rank            = _b.rank;
		_a.match_rank      = _b.match_rank;
		_a.ranking_rank    = _b.ranking_rank;
		_a.syncFlag        = _b.syncFlag;
	}

	public void Reset (PhotonPlayer pp)
	{
		// Resetting first keeps values from an earlier Reset from surviving when the new property
		// is missing or fails to parse.
		Init ();
		HiveID = NetworkManager.GetHiveID (pp);
		playerID = (int)pp.ID;
		// A missing property becomes an empty string, which Deserialize rejects, so the instance
		// keeps the values Init set.
		object prop = pp.customProperties ["0"];
		Deserialize (prop != null ? prop.ToString () : string.Empty);
	}

	/// <summary>
	/// このクラスの初期化
	/// </summary>
	private void Init ()
	{
		// score and rank are not touched, so they keep whatever value they had before.
		playerID = 0;
		HiveID = string.Empty;
		NickName = string.Empty;
		level = 1;
		characterIndex = 0;
		woodstockIndex = 0;
		match_rank = 0;
		ranking_rank = 0;
		syncFlag = 0;
	}

	/// <summary>
	/// シリアライズ
	/// ,で区切る
	/// </summary>
	public string Serialize ()
	{
		// The field order is fixed and must match the indices Deserialize reads; for example
		// HiveID "abc", name "Nick", level 5, indexes 1 and 2, ranks 1 and 0 give
		// "abc,Nick,5,1,2,1,0,END".
		StringBuilder sb = new StringBuilder ();
		sb.Append (HiveID);
		sb.Append (",");
		sb.Append (NickName);
		sb.Append (",");
		sb.Append (level);
		sb.Append (",");
		sb.Append (characterIndex);
		sb.Append (",");
		sb.Append (woodstockIndex);
		sb.Append (",");
		sb.Append (match_rank);
		sb.Append (",");
		sb.Append (ranking_rank);
		sb.Append (",");
		sb.Append ("END");
		JALTAROLog.D ("MPInfo Serialize=" + sb.ToString ());
		return sb.ToString ();
	}

	private void Deserialize (string _string)
	{

		if (string.IsNullOrEmpty (_string)) {
			JALTAROLog.E ("Failed MPInfo Deserialize: String is empty");
			return;
		}

		string[] strings = _string.Split (','); //, で区切る
		// Eight parts are required (seven fields plus "END"); parts past the eighth are ignored.
		// On a shortage the method returns before any field is changed.
		if (strings.Length < 8) {
			JALTAROLog.E ("Failed MPInfo Deserialize: Field count = " + strings.Length);
			return;
		}
		int i = 0;
		HiveID = strings [i];
		++i;
		NickName = strings [i];
		++i;
		// A field that fails to parse keeps its current value, which after Reset is the Init
		// default, for example level 1.
		level = ParseInt (strings [i], level);
		++i;
		characterIndex = ParseInt (strings [i], characterIndex);
		++i;
		woodstockIndex = ParseInt (strings [i], woodstockIndex);
		++i;
		match_rank = ParseInt (strings [i], match_rank);
		++i;
		ranking_rank = ParseInt (strings [i], ranking_rank);
		++i;
		string endstr = strings [i];
		JALTAROLog.W ("endstr = " + endstr);

		// A wrong end marker is only logged; the fields assigned above are kept.
		if (string.Compare (endstr, "END") == 0) {
			//成功
			JALTAROLog.I ("Success MPInfo Deserialize");
		} else {
			JALTAROLog.E ("Failed MPInfo Deserialize: End String is none");
		}
	}

	private static int ParseInt (string _s, int _default)
	{
		int value;
		if (int.TryParse (_s, out value)) {
			return value;
		}
		JALTAROLog.E ("Failed MPInfo Deserialize: Invalid number");
		return _default;
	}

	/// <summary>
	/// sort用に仕様
	/// ListのSortで使用する
	/// </summary>
	/// <param name="_obj">_object to compoare with</param>
	int IComparable.CompareTo (object _obj)
	{
		// The as cast gives null for an object of another type, and CompareTo then returns
		// int.MaxValue.
		return CompareTo (_obj as MultiPlayerInfo);
	}

	private int CompareTo (MultiPlayerInfo _obj)
	{
		try {
			if (_obj != null) {
				// Ascending order by Photon player ID; for example ID 2 against ID 5 gives -3, so
				// ID 2 sorts first.
				return playerID - _obj.playerID;
			}
		} catch (Exception) {
		}
		return int.MaxValue;
	}

	/// <summary>
	/// 状態によって色付きのニックネームを返す
	/// </summary>
	/// <returns></returns>
	/// <param name="_nowcolor">_nowcolor.</param>
	public string GetColorNickName (Color _nowcolor)
	{
		// Each channel is scaled to 0..255 for a hex color tag: 0.5 gives 128 ("80"), and 1.0
		// gives 256, which is clamped to 255 ("FF").
		int nowR = Math.Min ((int)(_nowcolor.r * 256), 255);
		int nowG = Math.Min ((int)(_nowcolor.g * 256), 255);
		int nowB = Math.Min ((int)(_nowcolor.b * 256), 255);
		string strNormal = string.Format ("[{0:X2}{1:X2}{2:X2}]", nowR, nowG, nowB);

		//諸色別ユーザ名にて表示する
		//NickName ==> [RRGGBB]NickName[RRGGBB]の形で返す
		int DisplayNumber = 0;

		// Without a game player manager, DisplayNumber stays 0.
		if (MPGamePlayerManager.instance != null) {
			MPGamePlayerInfo info = MPGamePlayerManager.instance.GetMPGamePlayerInfo (HiveID);
			DisplayNumber = info.playerIndex;
		}


		// An index that matches none of the four player cases returns the bare name. Otherwise the
		// name is prefixed with that slot's color and followed by strNormal, so later text goes
		// back to the caller's current color.
		switch (DisplayNumber) {
		default:
			return NickName;
		case (int)Def.Player.P1:
			return string.Format ("[{0:X2}{1:X2}{2:X2}]", Math.Min ((int)(Def.MP_MESSAGE_COLOR_P1.r * 256), 255), Math.Min ((int)(Def.MP_MESSAGE_COLOR_P1.g * 256), 255), Math.Min ((int)(Def.MP_MESSAGE_COLOR_P1.b * 256), 255)) + NickName + strNormal;
		case (int)Def.Player.P2:
			return string.Format ("[{0:X2}{1:X2}{2:X2}]", Math.Min ((int)(Def.MP_MESSAGE_COLOR_P2.r * 256), 255), Math.Min ((int)(Def.MP_MESSAGE_COLOR_P2.g * 256), 255), Math.Min ((int)(Def.MP_MESSAGE_COLOR_P2.b * 256), 255)) + NickName + strNormal;
		case (int)Def.Player.P3:
			return string.Format ("[{0:X2}{1:X2}{2:X2}]", Math.Min ((int)(Def.MP_MESSAGE_COLOR_P3.r * 256), 255), Math.Min ((int)(Def.MP_MESSAGE_COLOR_P3.g * 256), 255), Math.Min ((int)(Def.MP_MESSAGE_COLOR_P3.b * 256), 255)) + NickName + strNormal;
		case (int)Def.Player.P4:
			return string.Format ("[{0:X2}{1:X2}{2:X2}]", Math.Min ((int)(Def.MP_MESSAGE_COLOR_P4.r * 256), 255), Math.Min ((int)(Def.MP_MESSAGE_COLOR_P4.g * 256), 255), Math.Min ((int)(Def.MP_MESSAGE_COLOR_P4.b * 256), 255)) + NickName + strNormal;
		}
	}

	/// <summary>
	/// デバッグ用文字列
	/// </summary>
	public override string ToString ()
	{
		StringBuilder sb = new StringBuilder ();
		sb.Append (" ID:" + playerID.ToString ());
		sb.Append (" HiveID:" + HiveID);
		sb.Append (" NickName:" + NickName);
		return sb.ToString ();
	}
}
