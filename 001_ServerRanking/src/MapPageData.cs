/// <summary>
/// Describes one map page: a level range, map and story-character presentation, road-block
/// requirements and rewards, and one LEVEL_INFO per level. deserialize reads every field from a
/// binary reader in stream order and rebuilds levelInfoList. GetLevelInfo(int) then indexes that
/// list by the level's distance from startLevel. The other overload searches it by box type and
/// item index.
/// </summary>
public class MapPageData
{
	/// <summary>
	/// Per-level box entry; the constructor's defaults remain for any code deserialize does not
	/// recognise.
	/// </summary>
	public class LEVEL_INFO
	{
		public Def.BOX_TYPE		boxType;				// 誰が入っているか
		public int				boxItemIndex;
		public Def.UNLOCK_TYPE	boxUnlockType;			// 解放条件の種類(星の数 or お世話する)
		public int				boxUnlockParam;			// 解放条件の値
		public string			accessoryMessage;
		public string			accessoryMessageImage;	// テキストウィンドウに表示するぽぽの画像の名前
		public string			accessoryDemo;			// デモムービーの名前
		/// <summary>
		/// Defaults to -1 when no reward is set.
		/// </summary>
		public int				accessoryReward;		// 解放演出として演出を表示するPresentのID

		//コンストラクタ
		public LEVEL_INFO()
		{
			boxType				= Def.BOX_TYPE.ACCESSORY;
			boxItemIndex		= 0;
			boxUnlockType		= Def.UNLOCK_TYPE.STAR;
			boxUnlockParam		= 0;
			accessoryMessage	= string.Empty;
			accessoryMessageImage = "0";
			accessoryDemo		= string.Empty;
			accessoryReward		= -1;
		}
	}

	public int				pageIndex;
	public int				startLevel;
	public int				endLevel;
	public string			mapAnime;
	public string			roadAnime;
	public int				mapAtlasNumber;
	public string			mapTitle;
	public string			backgroundColor;
	public float			storyCharX;
	public float			storyCharY;
	public float			storyScale;
	public string			storyCharAime;
	public string			storyCharAimeTapped;
	public string			storyCharDemo;
	public int				mapSelectChara;
	public bool				mapSelectCharaFlip;
	public int				roadBlockLevel;
	public int				roadBlockStar;
	public int				roadBlockFriend;
	public int				roadBlockSD;
	public int				roadBlockRBT;
	public bool				roadBlockExist = false;
	public bool				roadBlockRewardExist = false;
	public string			roadBlockReward1Kind;
	public int				roadBlockReward1Param;
	public int				roadBlockReward1Num;
	public int				roadBlockReward1Stars =15;
	public string			roadBlockReward2Kind;
	public int				roadBlockReward2Param;
	public int				roadBlockReward2Num;
	public int				roadBlockReward2Stars =30;
	public string			roadBlockReward3Kind;
	public int				roadBlockReward3Param;
	public int				roadBlockReward3Num;
	public int				roadBlockReward3Stars = 45;
	public string			collectionReward1Kind;
	public int				collectionReward1Param;
	public string			collectionReward2Kind;
	public int				collectionReward2Param;

	public System.Collections.Generic.List<LEVEL_INFO> levelInfoList;

	public MapPageData()
	{
		pageIndex						= 0;
		startLevel						= 0;
		endLevel						= 0;
		mapAnime						= string.Empty;
		roadAnime						= string.Empty;
		mapAtlasNumber					= 0;
		mapTitle						= string.Empty;
		backgroundColor					= string.Empty;
		storyCharX						= 0.0f;
		storyCharY						= 0.0f;
		storyScale						= 1.0f;
		storyCharAime					= string.Empty;
		storyCharAimeTapped				= string.Empty;
		storyCharDemo					= string.Empty;
		mapSelectChara					= 0;
		mapSelectCharaFlip				= false;

        // Until deserialize runs, road-block thresholds sit at these sentinel values: level -1,
        // stars and friends 99, SD and RBT 999.
        roadBlockLevel		= -1;
		roadBlockStar		= 99;
		roadBlockFriend		= 99;
		roadBlockSD			= 999;
		roadBlockRBT		= 999;

        collectionReward1Kind = string.Empty;
        collectionReward1Param = 0;
        collectionReward2Kind = string.Empty;
        collectionReward2Param = 0;

        // Starts empty, so GetLevelInfo(int) on an undeserialized page returns null for every
        // stage except 0. Stage 0 passes the range check and then indexes the empty list, which
        // throws.
        levelInfoList			= new System.Collections.Generic.List<LEVEL_INFO>();

		roadBlockExist				= false;
		roadBlockRewardExist		= false;
		roadBlockReward1Kind		= string.Empty;
		roadBlockReward1Param		= 0;
		roadBlockReward1Num			= 0;
		roadBlockReward1Stars		= 15;

		roadBlockReward2Kind		= string.Empty;
		roadBlockReward1Param		= 0;
		roadBlockReward2Num			= 0;
		roadBlockReward2Stars		= 30;

		roadBlockReward3Kind		= string.Empty;
		roadBlockReward1Param		= 0;
		roadBlockReward3Num			= 0;
		roadBlockReward3Stars		= 45;
	}

	/// <summary>
	/// Read order is fixed and must match the stream: page ints, strings and floats, then
	/// road-block ints, collection rewards, road-block flags, three reward groups, then the level
	/// list.
	/// </summary>
	public void deserialize(JALTAROBinaryReader stream)
	{
		this.pageIndex					= stream.ReadInt();
		this.startLevel					= stream.ReadInt();
		this.endLevel					= stream.ReadInt();
		this.mapAnime					= stream.ReadUTF();
		this.roadAnime					= stream.ReadUTF();
		this.mapAtlasNumber				= stream.ReadInt();
		this.mapTitle					= stream.ReadUTF();
		this.backgroundColor			= stream.ReadUTF();
		this.storyCharX					= stream.ReadFloat();
		this.storyCharY					= stream.ReadFloat();
		this.storyScale					= stream.ReadFloat();
		this.storyCharAime				= stream.ReadUTF();
		this.storyCharAimeTapped		= stream.ReadUTF();
		this.storyCharDemo				= stream.ReadUTF();
		this.mapSelectChara				= stream.ReadInt();
		this.mapSelectCharaFlip			= stream.ReadBool();

        this.roadBlockLevel				= stream.ReadInt();
		this.roadBlockStar				= stream.ReadInt();
		this.roadBlockFriend			= stream.ReadInt();
		this.roadBlockSD				= stream.ReadInt();
        // roadBlockRBT is not read from the stream; it is always set to 1 here.
        this.roadBlockRBT               = 1;

        this.collectionReward1Kind      = stream.ReadUTF();
        this.collectionReward1Param     = stream.ReadInt();
        this.collectionReward2Kind      = stream.ReadUTF();
        this.collectionReward2Param     = stream.ReadInt();

        roadBlockExist					= stream.ReadBool();
		roadBlockRewardExist			= stream.ReadBool();
		roadBlockReward1Kind			= stream.ReadUTF();
		roadBlockReward1Param			= stream.ReadInt();
		roadBlockReward1Num				= stream.ReadInt();
		roadBlockReward1Stars			= stream.ReadInt();

		roadBlockReward2Kind			= stream.ReadUTF();
		roadBlockReward2Param			= stream.ReadInt();
		roadBlockReward2Num				= stream.ReadInt();
		roadBlockReward2Stars			= stream.ReadInt();

		roadBlockReward3Kind			= stream.ReadUTF();
		roadBlockReward3Param			= stream.ReadInt();
		roadBlockReward3Num				= stream.ReadInt();
		roadBlockReward3Stars			= stream.ReadInt();

		// A fresh list replaces any previous contents, so deserializing twice does not append.
		this.levelInfoList				= new System.Collections.Generic.List<LEVEL_INFO>();


		// The count is a short, so at most 32767 entries; a zero or negative count leaves the list
		// empty.
		int infoListSize = (int)stream.ReadShort();
		for (int i = 0; i < infoListSize; ++i)
		{
			LEVEL_INFO info = new LEVEL_INFO();
			byte kindCode = stream.ReadByte();
			// Any code other than 0, 1 or 2 keeps the constructor default ACCESSORY.
			if (kindCode == 0)
			{
				info.boxType = Def.BOX_TYPE.ACCESSORY;
			}
			else if (kindCode == 1)
			{
				info.boxType = Def.BOX_TYPE.COMPANION;
			}
			else if (kindCode == 2)
			{
				info.boxType = Def.BOX_TYPE.EVENT;
			}
			info.boxItemIndex = stream.ReadInt();
			kindCode = stream.ReadByte();
			// Any code other than 0 or 1 keeps the default STAR.
			if (kindCode == 0)
			{
				info.boxUnlockType = Def.UNLOCK_TYPE.STAR;
			}
			else if (kindCode == 1)
			{
				info.boxUnlockType = Def.UNLOCK_TYPE.BOX;
			}
			info.boxUnlockParam = stream.ReadInt();
			string message = stream.ReadUTF();
			// A null message or demo name is stored as an empty string, so readers of these two
			// fields never see null.
			if (message == null)
				info.accessoryMessage = string.Empty;
			else
				info.accessoryMessage = message;
			info.accessoryMessageImage = stream.ReadUTF();
			string demo = stream.ReadUTF();
			if (demo == null)
				info.accessoryDemo = string.Empty;
			else
				info.accessoryDemo = demo;
			info.accessoryReward = stream.ReadInt();

			this.levelInfoList.Add(info);
		}
	}

	/// <summary>
	/// Linear search that returns the first entry matching both box type and item index, or null if
	/// none matches.
	/// </summary>
	public LEVEL_INFO GetLevelInfo(Def.BOX_TYPE boxType, int index)
	{
		foreach (LEVEL_INFO info in this.levelInfoList)
		{
			if (info.boxType == boxType && info.boxItemIndex == index)
			{
				return info;
			}
		}

		return null;
	}

	/// <summary>
	/// Example: with startLevel 21 and endLevel 40, stage 25 returns levelInfoList[4]. This only
	/// works if the list holds one entry per level in order; a shorter list throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public LEVEL_INFO GetLevelInfo(int _stage)
	{
		if (_stage < this.startLevel || this.endLevel < _stage)
		{
			// 区間外
			return null;
		}

		// 区間内なら区間の先頭からの距離で返す
		return this.levelInfoList[_stage - this.startLevel];
	}

	/// <summary>
	/// Three stars per level. For levels 21 to 40: (40 - 21 + 1) * 3 = 60.
	/// </summary>
	public int GetMaxStarNum()
	{
		return ((this.endLevel - this.startLevel) + 1) * 3;
	}

	/// <summary>
	/// MemberwiseClone shares levelInfoList and its LEVEL_INFO objects with the original, so
	/// editing entries through either copy affects both.
	/// </summary>
	public MapPageData Clone()
	{
		return (MapPageData)MemberwiseClone();
	}
}
