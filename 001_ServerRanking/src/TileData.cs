/*
 * Holds tile definitions and per-cell tile state that are read from and written to the game's
 * binary format. TileData reads a fixed layout of header bytes and exactly 19 image index slots,
 * and derives each image name from its index. TileInfo writes every field each time, but reads
 * later fields only when reqVersion reaches each field's threshold. Values absent from older data
 * keep the instance's current values, which on a new instance are the constructor defaults. Both
 * types clone shallowly, so arrays and the Stocks list are shared with the copy.
 */
using System;

/// <summary>
/// タイルデータ
/// </summary>
public class TileData
{
	/// <summary>
	/// タイル種別
	/// </summary>
	public enum TILE_TYPE
	{
		NORMAL,
		ATTRIBUTE,
	}
	
	/// <summary>
	/// すり抜けタイプ
	/// </summary>
	public enum THROUGH_TYPE
	{
		NOTTHROUGH,
		THROUGH,
	}
	
	/// <summary>
	/// アニメーションタイプ
	/// </summary>
	public enum ANIMATION_TYPE
	{
		NOTANIMATION,
		ANIMATION,
	}
	
	public short index;                          //!< タイルインデックス番号
	public string name;                          //!< 名前
	public TILE_TYPE tileType;                   //!< タイル種別 ( 0:ノーマル 1:属性 )
	public THROUGH_TYPE throughType;             //!< すり抜けタイプ
	public ANIMATION_TYPE animationType;         //!< アニメーションタイプ
	public byte attributePriority;               //!< 属性タイル表示優先順
	/// <summary>
	/// Sized for the 19 slots that deserialize always reads; it writes into these arrays in place.
	/// </summary>
	public short[] imageIndecies = new short[19];//!< 画像のインデックス番号
	public string[] imageNames = new string[19]; //!< 画像の名前
	
	/// <summary>
	/// デシリアライズ
	/// </summary>
	/// <param name="stream">ストリーム</param>
	public void deserialize(JALTAROBinaryReader stream)
	{
		index             = stream.ReadShort();                  // タイルインデックス番号
		name              = stream.ReadUTF();                    // 名前
		tileType          = (TILE_TYPE)stream.ReadByte();        // タイル種別 ( 0:ノーマル 1:属性 )
		throughType       = (THROUGH_TYPE)stream.ReadByte();     // すり抜けタイプ ( 0:ノーマル 1:すり抜け )
		animationType     = (ANIMATION_TYPE)stream.ReadByte();   // アニメーションタイプ ( 0:アニメない 1:アニメある )
		attributePriority = stream.ReadByte();                   // 属性タイル表示優先順
		for(int i = 0;i < 19; ++i)
		{
			imageIndecies[i] = stream.ReadShort();       // 画像のインデックス番号
			// Each name is the decimal text of its index, e.g. index 12 gives "12".
			imageNames[i]    = string.Empty + imageIndecies[i]; // 画像の名前
		}
	}
	
	public TileData Clone()
	{
		// MemberwiseClone copies the array references, so a clone and its source share
		// imageIndecies and imageNames.
		return (TileData)this.MemberwiseClone();
	}
}

/// <summary>
/// ゲームで使用するタイルの情報
/// </summary>
public class TileInfo : ITileInfo, ICloneable
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public TileInfo()
	{
		// These defaults survive Deserialize for any field whose reqVersion gate is not met;
		// BeltWarp starts at -1 rather than 0.
		Stocks					 = new System.Collections.Generic.List<Def.TILE_KIND>();
		TimerRemain				 = 0;
		TileAttribute_FIND		 = false;
		FindType				 = Def.TILE_KIND.NONE;
		FindImageName			 = 0;
		FindSizeX				 = 0;
		FindSizeY				 = 0;
		FindRotate				 = 0;
		TileAttribute_LEMONADE   = false;
		TileAttribute_SECRET_CANDY = false;
		SecretCandyKind			 = Def.SECRET_CANDY_KIND.NONE;
		TileAttribute_BOSS = false;
		TileAttribute_CLOUD = false;
		CloudType = Def.CLOUD_TYPE.CLOUD_2_1;
		CloudMoveType = Def.GIMMICK_MOVE_TYPE.HORIZON;
		CloudMoveNum = 0;
		AddMoveNum = 0;
		TileAttribute = Def.TILE_INFO_TYPE.NONE;
		BeltWarp = -1;
	}
	/// <summary>
	/// クローンを作成する
	/// </summary>
	object ICloneable.Clone()
	{
		return this.Clone();
	}
	/// <summary>
	/// クローンを作成する
	/// </summary>
	public TileInfo Clone()
	{
		// Shallow copy: the clone shares the same Stocks list, so adding or removing stocks
		// through either object affects both.
		return this.MemberwiseClone() as TileInfo;
	}

	/// <summary>
	/// 規定のフォーマットにシリアライズします
	/// </summary>
	internal void Serialize(ref global::JALTAROBinaryWriter data, int reqVersion)
	{
		// A null Stocks is written as an empty list, and each entry goes out as its enum name, not
		// its number. Every following field must stay in the order Deserialize reads it.
		int count = (Stocks != null) ? Stocks.Count : 0;
		data.WriteInt(count);
		for (int i = 0; i < count; ++i)
		{
			data.WriteUTF(Stocks[i].ToString());
		}
		data.WriteInt(TimerRemain);
		data.WriteInt(FindImageName);
		data.WriteInt(FindSizeX);
		data.WriteInt(FindSizeY);
		data.WriteInt(FindRotate);
		data.WriteInt((int)FindType);
		data.WriteBool(TileAttribute_FIND);
		data.WriteBool(TileAttribute_LEMONADE);
		data.WriteBool(TileAttribute_SECRET_CANDY);
		data.WriteUTF(SecretCandyKind.ToString());
		data.WriteBool(TileAttribute_BOSS);
		data.WriteBool(TileAttribute_CLOUD);
		data.WriteInt((int)CloudType);
		data.WriteInt((int)CloudMoveType);
		data.WriteInt(CloudMoveNum);
		data.WriteInt(AddMoveNum);
		data.WriteInt((int)TileAttribute);
		data.WriteShort(BeltWarp);
	}


	internal void Deserialize(ref global::JALTAROBinaryReader data, int reqVersion)
	{
		// 落とす予定のストック
		int count = data.ReadInt();
		// The count sets capacity only. Entries that are empty or fail to parse are skipped, so
		// the list can end up shorter than count, while the stream stays aligned because each
		// string is still read.
		Stocks = new System.Collections.Generic.List<Def.TILE_KIND>(count);
		for (int i = 0; i < count; ++i)
		{
			try
			{
				string enumText = data.ReadUTF();
				if (string.IsNullOrEmpty(enumText))
				{
					continue;
				}
				var enumValue = (Def.TILE_KIND)Enum.Parse(typeof(Def.TILE_KIND), enumText);
				Stocks.Add(enumValue);
			}
			catch (Exception)
			{
			}
		}

		// 残りのタイマー
		if (reqVersion >= 80)
		{
			// Read only for data of version 80 or later; e.g. reqVersion 150 reads this, the find
			// block and the lemonade block, but stops before the cloud fields at 160.
			TimerRemain = data.ReadInt();
		}
		if (reqVersion >= 140)
		{
			FindImageName			 = data.ReadInt();
			FindSizeX				 = data.ReadInt();
			FindSizeY				 = data.ReadInt();
			FindRotate				 = data.ReadInt();
			// Enum casts here and below do not check that the int names a defined member.
			FindType				 = (Def.TILE_KIND)data.ReadInt();
			TileAttribute_FIND		 = data.ReadBool();
		}
		// レモネード
		if (reqVersion >= 150)
		{
			TileAttribute_LEMONADE		= data.ReadBool();
			TileAttribute_SECRET_CANDY	= data.ReadBool();
			string secretName			= data.ReadUTF();
			// The secret candy kind is stored by name and matched against every member's name; a
			// name that matches none leaves NONE.
			var enumValueList			= (Def.SECRET_CANDY_KIND[])System.Enum.GetValues(typeof(Def.SECRET_CANDY_KIND));
			Def.SECRET_CANDY_KIND setKind = Def.SECRET_CANDY_KIND.NONE;
			for (int i = 0; i < enumValueList.Length; ++i)
			{
				if (string.Compare(enumValueList[i].ToString(), secretName) == 0)
				{
					setKind = enumValueList[i];
					break;
				}
			}
			SecretCandyKind	= setKind;
		}
		// ミッション系ギミック
		if (reqVersion >= 160)
		{
			TileAttribute_BOSS = data.ReadBool();
			TileAttribute_CLOUD = data.ReadBool();
			CloudType = (Def.CLOUD_TYPE)data.ReadInt();
			CloudMoveType = (Def.GIMMICK_MOVE_TYPE)data.ReadInt();
			CloudMoveNum = data.ReadInt();
		}
		if (reqVersion >= 170)
		{
			AddMoveNum = data.ReadInt();
		}
		if (reqVersion >= 200)
		{
			TileAttribute = (Def.TILE_INFO_TYPE)data.ReadInt();
		}
		if (reqVersion >= 250)
		{
			// Gated at 250; data from older versions leaves BeltWarp at its current value, which
			// is -1 on a new instance.
			BeltWarp = data.ReadShort();
		}
	}

	/// <summary>
	/// 落とす予定のストック
	/// </summary>
	public System.Collections.Generic.List<Def.TILE_KIND> Stocks { get; set; }
	/// <summary>
	/// 残りのタイマー
	/// </summary>
	public int TimerRemain { get; set; }
	/// <summary>
	/// 見つけるキャンディーの属性を持っているか
	/// </summary>
	public bool TileAttribute_FIND { get; set; }
	/// <summary>
	/// 見つけるキャンディーのキンド
	/// </summary>
	public Def.TILE_KIND FindType { get; set; }
	/// <summary>
	/// 見つけるキャンディーの画像名
	/// </summary>
	public int FindImageName { get; set; }
	/// <summary>
	/// 見つけるキャンディーの横幅
	/// </summary>
	public int FindSizeX { get; set; }
	/// <summary>
	/// 見つけるキャンディーの縦幅
	/// </summary>
	public int FindSizeY { get; set; }
	/// <summary>
	/// 見つけるキャンディーの回転値
	/// </summary>
	public int FindRotate { get; set; }
	/// <summary>
	/// レモネードの属性を持っているか
	/// </summary>
	public bool TileAttribute_LEMONADE { get; set; }
	/// <summary>
	/// 秘密キャンディーの属性を持っているか
	/// </summary>
	public bool TileAttribute_SECRET_CANDY { get; set; }
	/// <summary>
	/// 秘密キャンディーの種別
	/// </summary>
	public Def.SECRET_CANDY_KIND SecretCandyKind { get; set; }
	/// <summary>
	/// BOSS属性を持っているか
	/// </summary>
	public bool TileAttribute_BOSS { get; set; }
	/// <summary>
	/// 雲の属性を持っているか
	/// </summary>
	public bool TileAttribute_CLOUD { get; set; }
	/// <summary>
	/// 雲の種別
	/// </summary>
	public Def.CLOUD_TYPE CloudType { get; set; }
	/// <summary>
	/// 雲の移動方向
	/// </summary>
	public Def.GIMMICK_MOVE_TYPE CloudMoveType { get; set; }
	/// <summary>
	/// 雲の移動種別
	/// </summary>
	public int CloudMoveNum { get; set; }
	/// <summary>
	/// 追加手数の値
	/// </summary>
	public int AddMoveNum { get; set; }
	/// <summary>
	/// Written as its int value; defaults to NONE and is read back only from version 200 data.
	/// </summary>
	public Def.TILE_INFO_TYPE TileAttribute { get; set; }
	/// <summary>
	/// ベルトワープの値
	/// </summary>
	public short BeltWarp { get; set; }
}
