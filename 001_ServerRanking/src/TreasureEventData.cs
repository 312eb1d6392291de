/*
 * Describes a treasure event's layout and rewards. TreasureEventInfo holds the maps, star-count
 * rewards, key rewards, roulette result values and extra-stage settings, and each Map groups its
 * grid blocks by kind. Roads, stages, gates, treasures and charms share X, Y and OpenNum through
 * BaseBlock, and Map.Add routes a block into the list for its runtime type. The Map query methods
 * compare block OpenNum values with a key count or look blocks up by ID.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every list starts empty rather than null, so readers such as SetRouletteResult and the gift
/// sizing in debugSetClear can take Count directly.
/// </summary>
public class TreasureEventInfo{
	
	public static int EXTRA_STAGE_TUTORIAL_STAGE_NO = 15694;
	public TreasureEventInfo(){
		schemeInfo = new List<Map>();
		starReward = new List<TresureEventStartReward> ();
		keyInfo = new List<TresureKeyInfo> ();
		rouletteInfo = new List<int> ();
		extraDispPercent = 0;
		extraStages = new List<int> ();
	}

	public List<Map> schemeInfo { get; set;}

	public List<TresureEventStartReward> starReward{ get; set;}
	public List<TresureKeyInfo> keyInfo{ get; set;}

	/// <summary>
	/// Candidate roulette outcomes as ints; SetRouletteResult picks one at random and converts it
	/// to RouletteResultType.
	/// </summary>
	public List<int> rouletteInfo{ get; set;}

	// extra stage
	public int extraDispPercent{ get; set;}
	public List<int>extraStages{ get; set;}
}

public class TresureEventStartReward:System.IComparable{
	public TresureEventStartReward(){}

	/// <summary>
	/// リソースID フロント制御なので不要？
	/// </summary>
	/// <value>The identifier.</value>
	public int ID{ get; set;}

	/// <summary>
	/// 必要星数
	/// </summary>
	/// <value>The clear star number.</value>
	public int ClearStarNum{ get; set;}

	/// <summary>
	/// プレゼント箱ID
	/// </summary>
	/// <value>The reward I.</value>
	public int RewardID{ get; set;}
	public int AltRewardID{ get; set;}

	/// <summary>
	/// メダル獲得数（メダルに変えられる物限定）
	/// </summary>
	/// <value>The gain medal number.</value>
	public int GainMedalNum{ get; set;}


	/// <summary>
	/// Orders rewards by ascending ID through the difference, so ID 3 against ID 5 gives -2; any
	/// other argument, null included, throws ArgumentException.
	/// </summary>
	public int CompareTo(object obj)
	{
		if ( obj is TresureEventStartReward ){
			return ID - ((TresureEventStartReward)obj).ID;
		}
		throw new System.ArgumentException();
	}
}

public class TresureKeyInfo:System.IComparable{
	public TresureKeyInfo(){}

	/// <summary>
	/// リソースID フロント制御なので不要？
	/// </summary>
	/// <value>The identifier.</value>
	public int ID{ get; set;}

	/// <summary>
	/// 必要星数
	/// </summary>
	/// <value>The clear star number.</value>
	public int ClearStarNum{ get; set;}

	/// <summary>
	/// メダル獲得数（メダルに変えられる物限定）
	/// </summary>
	/// <value>The gain medal number.</value>
	public int GainMedalNum{ get; set;}


	/// <summary>
	/// Same ID ordering and exception as the star reward comparison.
	/// </summary>
	public int CompareTo(object obj)
	{
		if ( obj is TresureKeyInfo ){
			return ID - ((TresureKeyInfo)obj).ID;
		}
		throw new System.ArgumentException();
	}
}


/// <summary>
/// Adds grid position and the key count OpenNum to the shared event base; T is the concrete block
/// type.
/// </summary>
public class BaseBlock<T> : BaseEventData<T>, Block where T : class
{
    public BaseBlock() : base() { }
    public int X { get; set; }
    public int Y { get; set; }
    public int OpenNum { get; set; }
}

public class Road : BaseBlock<Road>
{
    public Road() : base()
    {
        X = 0;
        Y = 0;
        Type = RoadType.NONE;
        OpenNum = 0;
    }
    public Road(int X, int Y, RoadType Type, int OpenNum = 0)
    {
        this.X = X;
        this.Y = Y;
        this.Type = Type;
        this.OpenNum = OpenNum;
    }
    public RoadType Type { get; set; }
}

public class Stage : BaseBlock<Stage>
{
    public Stage() : base()
    {
        X = 0;
        Y = 0;
        ID = 0;
        StageNo = 0;
        NoticeNo = 0;
        BoxParam = 0;
        ChangeParam = 0;
        OpenNum = 0;
		AltPartnerId = 0;
		AltSkinId = 0;
    }
	/// <summary>
	/// Chains to the full constructor with AltPartnerId and AltSkinId set to 0, which matches the
	/// parameterless constructor.
	/// </summary>
	public Stage(int ID, int X, int Y, int StageNo, int NoticeNo, int BoxParam, int ChangeParam, int OpenNum) 
		: this(ID, X, Y, StageNo, NoticeNo, BoxParam, ChangeParam, OpenNum, 0, 0)
	{
	}
    public Stage(int ID, int X, int Y, int StageNo, int NoticeNo, int BoxParam, int ChangeParam, int OpenNum, int AltPartnerId, int AltSkinId)
    {
        this.X = X;
        this.Y = Y;
        this.ID = ID;
        this.StageNo = StageNo;
        this.NoticeNo = NoticeNo;
        this.BoxParam = BoxParam;
        this.ChangeParam = ChangeParam;
        this.OpenNum = OpenNum;
		this.AltPartnerId = AltPartnerId;
		this.AltSkinId = AltSkinId;
    }
    /// <summary>
    /// ID is what ResetEventSaveData stores as a save record's Index and what GetStage matches on;
    /// StageNo is stored as the record's Stage.
    /// </summary>
    public int ID { get; set; }
    public int StageNo { get; set; }
    public int NoticeNo { get; set; }
    public int BoxParam { get; set; }
    public int ChangeParam { get; set; }
	public int AltPartnerId{ get; set; }
	public int AltSkinId{ get; set; }
}

/// <summary>
/// Carries only position and OpenNum, which ExistOpenGate compares with a key count.
/// </summary>
public class Gate : BaseBlock<Gate>
{
    public Gate() : base()
    {
        X = 0;
        Y = 0;
        OpenNum = 0;
    }
    public Gate(int X, int Y, int OpenNum)
    {
        this.X = X;
        this.Y = Y;
        this.OpenNum = OpenNum;
    }
}

/// <summary>
/// The parameterless constructor leaves Rarity at COMMON and OpenNum at its default; GetTreasure
/// and GetTreasureIndex match on ID.
/// </summary>
public class Treasure : BaseBlock<Treasure>
{
    public Treasure() : base()
    {
        X = 0;
        Y = 0;
        ID = 0;
        Rarity = RarityType.COMMON;
    }
    public Treasure(int ID, int X, int Y, int OpenNum, RarityType Rarity)
    {
        this.X = X;
        this.Y = Y;
        this.ID = ID;
        this.OpenNum = OpenNum;
        this.Rarity = Rarity;
    }
    public int ID { get; set; }
    public RarityType Rarity { get; set; }
}

public class Charm : BaseBlock<Charm>
{
    public Charm():base()
    {
        X = 0;
        Y = 0;
        SpriteName = "";
        Offset = new JALTAROPoint();
        Flip = false;
        Scale = 0;
        OpenNum = 0;
        ID = 0;
        CollaboID = 0;
        IconOffset = new JALTAROPoint();
    }
    /// <summary>
    /// Scale defaults to 1 here but is 0 from the parameterless constructor; OpenNum is always 0
    /// and IconOffset always a new point, whatever the arguments.
    /// </summary>
    public Charm(int X, int Y, string SpriteName, JALTAROPoint Offset, bool Flip, float Scale = 1, int ID = 0, int collaboID = 0)
    {
        this.X = X;
        this.Y = Y;
        this.SpriteName = SpriteName;
        this.Offset = Offset;
        this.Flip = Flip;
        this.Scale = Scale;
        this.OpenNum = 0;
        this.ID = ID;
        this.CollaboID = collaboID;
        IconOffset = new JALTAROPoint();
    }
    public string SpriteName { get; set; }
    public JALTAROPoint Offset { get; set; }
    public bool Flip { get; set; }
    public float Scale { get; set; }
    public int ID { get; set; }
    public int CollaboID { get; set; }
    public JALTAROPoint IconOffset { get; set; }
}

/// <summary>
/// MapNo is the number debugSetClear matches against a page, and it is distinct from the map's
/// position in StageData.
/// </summary>
public class Map : BaseEventData<Map>
{
    public Map():base()
    {
        MapNo = 0;
        BaseFlag = false;
        Pos = new JALTAROPoint();
        Difficulty = 0;
        RoadList = new List<Road>();
        StageList = new List<Stage>();
        GateList = new List<Gate>();
        TreasureList = new List<Treasure>();
        CharmList = new List<Charm>();
    }
    public Map(int MapNo, int Difficulty, bool BaseFlag, JALTAROPoint Pos)
    {
        this.MapNo = MapNo;
        this.BaseFlag = BaseFlag;
        this.Pos = Pos;
        this.Difficulty = Difficulty;
        RoadList = new List<Road>();
        StageList = new List<Stage>();
        GateList = new List<Gate>();
        TreasureList = new List<Treasure>();
        CharmList = new List<Charm>();
    }
    public int MapNo { get; set; }
    public int Difficulty { get; set; }
    public bool BaseFlag { get; set; }
    public JALTAROPoint Pos { get; set; }

    public List<Road> RoadList { get; set; }
    public List<Stage> StageList { get; set; }
    public List<Gate> GateList { get; set; }
    public List<Treasure> TreasureList { get; set; }
    public List<Charm> CharmList { get; set; }


    /// <summary>
    /// Tries the five block types in turn and adds the block to the first list whose type matches;
    /// a block of any other type, or null, is ignored without error.
    /// </summary>
    public void Add(Block block)
    {
        Road road = block as Road;
        Gate gate = block as Gate;
        Stage stage = block as Stage;
        Treasure treasure = block as Treasure;
        Charm charm = block as Charm;

        if (road != null)
        {
            RoadList.Add(road);
        }
        else if (gate != null)
        {
            GateList.Add(gate);
        }
        else if (stage != null)
        {
            StageList.Add(stage);
        }
        else if (treasure != null)
        {
            TreasureList.Add(treasure);
        }
        else if (charm != null)
        {
            CharmList.Add(charm);
        }
    }

    /// <summary>
    /// True as soon as one treasure or stage needs no more than KeyNum keys; with KeyNum 2, a stage
    /// at OpenNum 1 makes it true even when every treasure needs 3. Gates are not checked, and
    /// empty lists give false.
    /// </summary>
    public bool CheckActiveParts(int KeyNum)
    {
        foreach (var treasure in TreasureList)
        {
            if (treasure.OpenNum <= KeyNum)
            {
                return true;
            }
        }
        foreach (var stage in StageList)
        {
            if (stage.OpenNum <= KeyNum)
            {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Unlike CheckActiveParts, this needs an exact match, so with KeyNum 2 only a gate whose
    /// OpenNum is 2 counts.
    /// </summary>
    public bool ExistOpenGate(int KeyNum)
    {
        foreach (var gate in GateList)
        {
            if (gate.OpenNum == KeyNum)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Linear search returning the first stage with that ID, or null; GetTreasure and GetCharm
    /// follow the same pattern.
    /// </summary>
    public Stage GetStage(int ID)
    {
        foreach (var stage in StageList)
        {
            if (stage.ID == ID)
            {
                return stage;
            }
        }
        return null;
    }

    public Treasure GetTreasure(int ID)
    {
        foreach (var treasure in TreasureList)
        {
            if (treasure.ID == ID)
            {
                return treasure;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns -1 when no treasure has the ID, otherwise the list position that IndexOf finds.
    /// </summary>
    public int GetTreasureIndex(int ID)
    {
		foreach (var treasure in TreasureList) {
			if( treasure.ID==ID ){
				return TreasureList.IndexOf( treasure );
			}
		}
		return -1;
    }

    public Charm GetCharm(int ID)
    {
        foreach(var charm in CharmList)
        {
            if(charm.ID == ID)
            {
                return charm;
            }
        }
        return null;
    }
}
