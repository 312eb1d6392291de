/*
 * Holds one player's progress in a map-based treasure event, and writes it to and rebuilds it from
 * a versioned binary stream. ResetEventSaveData sizes the per-map stage records and the star and
 * key gift flags from a SeasonEvent3DialogInfo. SetPlayInfo records which stage is being played,
 * and SetClearInfo later merges that play's result into the matching record through the stored map
 * and stage indexes. The totals methods read across StageData, and the static IsExtraStage reads
 * the extra-stage flag through the player held by GameMain. Serialize and Deserialize must keep
 * the same field order, and Deserialize skips later sections for older version numbers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Event3SaveData
{	
	/// <summary>
	/// Tutorial keys, stored as ints in CompleteTutorials; MAXNUM is 4 and serves only as the loop
	/// bound in debugSetClear, not as a tutorial.
	/// </summary>
	public enum TUTORIAL_INDEX {
		CLEAR_BONUS = 0,
	 	PUZZLE_RULE,
		ROULETTE,
		FLICK,
		MAXNUM
	};

    /// <summary>
    /// Starts with empty collections and zeroed last-play values, so Deserialize can Add into
    /// StageData, TreasureData, StarGift, KeyGift and LastPlayOpenMap without creating them first.
    /// </summary>
    public Event3SaveData()
    {
        ID = 0;
        StageData = new List<List<Event3StageSaveData>>();
		TreasureData = new List<List<bool>>();
        CompleteTutorials = new Dictionary<int, bool>();
		StarGift = new List<bool>();
		KeyGift = new List<bool> ();
        LastPlayFlag = false;
		LastPlayStageID = 0;
		LastPlayMapNo = 0;
        LastPlayStarNum = 0;
        LastPlayOpenMap = new List<int>();
        RouletteBonus = SeasonEvent3Dialog.RouletteResultType.None;
        PlayRoulette = false;
    }
    public int ID { get; private set; }
    /// <summary>
    /// The outer list has one entry per map in the order of the dialog info's MapList, and each
    /// inner list has one record per stage in that map's StageList order; UpdateStageData,
    /// SetClearInfo and GetMapTotalStar index it as [map][stage].
    /// </summary>
    public List<List<Event3StageSaveData>> StageData { get; private set; }
	/// <summary>
	/// Opened flags per map; ResetEventSaveData empties it and nothing in this class other than
	/// Deserialize adds to it.
	/// </summary>
	public List<List<bool>> TreasureData { get; private set; }
    public Dictionary<int, bool> CompleteTutorials { get; private set; }
    /// <summary>
    /// One received flag per star reward entry, at the same position; KeyGift does the same for the
    /// key entries.
    /// </summary>
    public List<bool> StarGift { get; private set; }
    public List<bool> KeyGift { get; private set; }
    public bool LastPlayFlag { get; set; }
    public int LastPlayStageID { get; set; }
	public int LastPlayMapNo { get; set; }
    public int LastPlayStarNum { get; set; }

    public List<int> LastPlayOpenMap { get; set; }
    public SeasonEvent3Dialog.RouletteResultType RouletteBonus { get; set; }
    public bool PlayRoulette { get; set; }

    /// <summary>
    /// Replaces the whole record, unlike SetClearInfo, which merges into it; returns false and
    /// writes nothing when the slot lies past the end.
    /// </summary>
    public bool UpdateStageData(Event3StageSaveData essd, int page, int index)
    {
        // page is compared against the map count and index against StageData[page].Count.
        if (page >= StageData.Count || index >= StageData[page].Count)
        {
            return false;
        }
        StageData[page][index] = essd;
        return true;
    }
    /// <summary>
    /// Relies on LastPlayMapIndex and LastPlayStageIndex from an earlier SetPlayInfo call. The
    /// result goes through UpdateData, so clearing with 1 star a stage that already holds 3 keeps
    /// 3, and a score lower than the stored one is dropped.
    /// </summary>
    public bool SetClearInfo(int Star, int Score)
    {
        if (StageData == null)
        {
            return false;
        }
        if (StageData[LastPlayMapIndex][LastPlayStageIndex] == null)
        {
            return false;
        }
        StageData[LastPlayMapIndex][LastPlayStageIndex].UpdateData(true, Star, Score);
        return true;
    }

	/// <summary>
	/// Does nothing when info or its roulette list is null. Random.Range with int bounds excludes
	/// the upper bound, so the index runs from 0 to Count-1. The drawn value becomes RouletteBonus
	/// and sets PlayRoulette, and the raw int is sent with the current level and event ID.
	/// </summary>
	public void SetRouletteResult( TreasureEventInfo info ){
		if( info != null && info.rouletteInfo != null ){
			int type = info.rouletteInfo[UnityEngine.Random.Range( 0, info.rouletteInfo.Count )];
			RouletteBonus = EnumHelper.FromObject<SeasonEvent3Dialog.RouletteResultType>(type, SeasonEvent3Dialog.RouletteResultType.None);
			PlayRoulette = true;
			ServerCram.TreasureRouletteResult(
				SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel, 
				SingletonMonoBehaviour<GameMain>.Instance.mEventId, 
				type, 
				null
			);
		}
	}

	/// <summary>
	/// Must run before SetClearInfo, which reads the map and stage indexes stored here. OpenMap is
	/// kept as the caller's own list object, so later changes to that list show here.
	/// </summary>
	public void SetPlayInfo( int MapNo, int ID, int StageNo, int StarNum, int MapIndex, int StageIndex, List<int> OpenMap ){
		LastPlayFlag = true;
		LastPlayMapNo = MapNo;
		LastPlayStageID = ID;
        LastPlayStageNo = StageNo;
        LastPlayStarNum = StarNum;
        LastPlayMapIndex = MapIndex;
        LastPlayStageIndex = StageIndex;
		LastPlayOpenMap = OpenMap;
	}

	public void ResetLastPlayFlag(){
		LastPlayFlag = false;
	}

    /// <summary>
    /// Adds the Star of every stage record across all maps, cleared or not; with maps holding stars
    /// {3,2} and {1}, the result is 6.
    /// </summary>
    public int GetTotalStar()
    {
        int StarCount = 0;
        foreach (var item in StageData)
        {
            foreach (var seatData in item)
            {
                StarCount += seatData.Star;
            }
        }
        return StarCount;
    }

	/// <summary>
	/// Counts true flags across all maps; returns 0 when TreasureData is empty.
	/// </summary>
	public int GetTotalOpenTreasure(){
		int OpenCount = 0;
		foreach( var item in TreasureData ){
			foreach( var open in item ){
				if (open){
					OpenCount++;
				}
			}
		}
		return OpenCount;
	}

    /// <summary>
    /// Sums the stars of one map only; MapIndex is the position in StageData, not the map number.
    /// </summary>
    public int GetMapTotalStar(int MapIndex)
    {
        int StarCount = 0;
        foreach (var seatData in StageData[MapIndex])
        {
            StarCount += seatData.Star;
        }
        return StarCount;
    }
    public int GetTotalClear()
    {
        int ClearCount = 0;
        foreach (var item in StageData)
        {
            foreach (var seatData in item)
            {
                if (seatData.Clear)
                {
                    ClearCount++;
                }
            }
        }
        return ClearCount;
    }

    /// <summary>
    /// Only cleared records count here, unlike GetTotalStar; a stage with Clear false and Score 500
    /// adds nothing.
    /// </summary>
    public int GetTotalScore()
    {
        int TotalScore = 0;
        foreach (var item in StageData)
        {
            foreach (var seatData in item)
            {
                if (seatData.Clear)
                {
                    TotalScore += seatData.Score;
                }
            }
        }
        return TotalScore;
    }

    /// <summary>
    /// A tutorial missing from the dictionary counts as not completed, the same as one stored as
    /// false.
    /// </summary>
    public bool IsTutorialCompleted(TUTORIAL_INDEX index)
    {
        bool isComplete;
        if (CompleteTutorials.TryGetValue((int)index, out isComplete))
        {
            return isComplete;
        }
        return false;
    }

    public void TutorialComplete(TUTORIAL_INDEX index)
    {
        CompleteTutorials[(int)index] = true;
    }

    /// <summary>
    /// Rebuilds progress for the event described by di. Each stage gets a fresh record holding its
    /// ID and StageNo with no clear, stars or score, and each gift list gets one false per reward
    /// or key entry. TreasureData and the tutorial set end up empty, and RouletteBonus goes back to
    /// None.
    /// </summary>
    public void ResetEventSaveData(SeasonEvent3DialogInfo di)
    {
        JALTAROLog.I("ResetEventSaveData!!!!!!!!!!!!!!!!!!!!!!!!");
        ID = di.ID;
        StageData = new List<List<Event3StageSaveData>>();
        TreasureData = new List<List<bool>>();
        CompleteTutorials = new Dictionary<int, bool>();
        for (int i = 0; i < di.MapList.Count; i++)
        {
            var element = di.MapList[i];
            List<Event3StageSaveData> e3ssdlist = new List<Event3StageSaveData>();
            for (int j = 0; j < element.StageList.Count; j++)
            {
                Stage stage = element.StageList[j];
                Event3StageSaveData event3ssd = new Event3StageSaveData(stage.ID, stage.StageNo, false, 0, 0);
                e3ssdlist.Add(event3ssd);
            }
            StageData.Add(e3ssdlist);
        }
        StarGift = new List<bool>();
        for (int i = 0; i < di.starReward.Count; i++)
        {
			StarGift.Add(false);
        }
        KeyGift = new List<bool>();
        for (int i = 0; i < di.keyInfo.Count; i++)
        {
			KeyGift.Add(false);
        }

        LastPlayFlag = false;
        LastPlayStageID = 0;
        LastPlayMapNo = 0;
        LastPlayStarNum = 0;
        LastPlayOpenMap = new List<int>();
        RouletteBonus = SeasonEvent3Dialog.RouletteResultType.None;
        PlayRoulette = false;
    }

    /// <summary>
    /// Writes the version number 1560 first, which Deserialize compares against 1210 and 1430 to
    /// decide which later sections exist; any new field has to be written at the same place
    /// Deserialize reads it.
    /// </summary>
    public void Serialize(JALTAROBinaryWriter data)
    {
        data.WriteShort(1560);
        data.WriteInt(ID);
        
		// エピソードリスト
        data.WriteInt(StageData.Count);
        // ステージリスト
        foreach (var item in StageData)
        {
            data.WriteInt(item.Count);
            // ステージ情報
            foreach (var seatData in item)
            {
                data.WriteInt(seatData.Index);
                data.WriteInt(seatData.Stage);
                data.WriteBool(seatData.Clear);
                data.WriteInt(seatData.Star);
                data.WriteInt(seatData.Score);
            }
        }
		data.WriteInt(TreasureData.Count);
		foreach (var item in TreasureData)
		{
			data.WriteInt(item.Count);
			foreach (var seatData in item)
			{
				data.WriteBool(seatData);
			}
		}

		// Only tutorials marked true are written, preceded by their count as a short, so
		// Deserialize restores every written key as true and false entries disappear.
		short num = 0;
        foreach (var item in CompleteTutorials)
        {
            if (item.Value)
            {
                num++;
            }
        }
        data.WriteShort(num);
        foreach (var item in CompleteTutorials)
        {
            if (item.Value)
            {
                data.WriteInt(item.Key);
            }
        }

		data.WriteInt(StarGift.Count);
        foreach (var point in StarGift)
        {
            data.WriteBool(point);
        }

        data.WriteInt(KeyGift.Count);
        foreach (var point in KeyGift)
        {
            data.WriteBool(point);
        }

        // プレイ済みフラグ
        data.WriteBool(LastPlayFlag);
        // プレイ済みのステージ(ID)
        data.WriteInt(LastPlayStageID);
        // プレイ済みのマップ
        data.WriteInt(LastPlayMapNo);
        // 一番信頼性が高い、最後のプレイでの獲得した星の数
        data.WriteInt(LastPlayStarNum);

        data.WriteInt(LastPlayOpenMap.Count);
        foreach (int num2 in LastPlayOpenMap)
        {
            data.WriteInt(num2);
        }
        data.WriteInt((int)RouletteBonus);
        data.WriteBool(PlayRoulette);
    }
    /// <summary>
    /// Reads fields in the order Serialize writes them. Sections after the treasure data are read
    /// only when the stored version reaches their threshold, and older data keeps empty lists and
    /// zeroed values. For example, version 1300 restores tutorials but leaves the gifts, last-play
    /// values and roulette result at their defaults.
    /// </summary>
    public static Event3SaveData Deserialize(JALTAROBinaryReader data, int reqVersion)
    {
		JALTAROLog.I("Event3SaveData Deserialize 0");
        Event3SaveData e3ssd = new Event3SaveData();
        short num = data.ReadShort();
		// プレイ中のapp_events.id
        e3ssd.ID = data.ReadInt();
        // エピソードの数
        int num2 = data.ReadInt();
        for (int i = 0; i < num2; i++)
        {
            // ステージカウント
            int num3 = data.ReadInt();
            List<Event3StageSaveData> e3ssdlist = new List<Event3StageSaveData>();
            for (int j = 0; j < num3; j++)
            {
                // Index and stage number come back in the order they were written, so the stage ID
                // that ResetEventSaveData stored lands in Index again.
                int index = data.ReadInt();
                int stageno = data.ReadInt();
                bool clear = data.ReadBool();
                int star = data.ReadInt();
                int score = data.ReadInt();
                Event3StageSaveData event3ssd = new Event3StageSaveData(index, stageno, clear, star, score);// 設定する
                e3ssdlist.Add(event3ssd);
            }
            e3ssd.StageData.Add(e3ssdlist);
        }
		// トレジャーの数
		num2 = data.ReadInt();
		for (int i = 0; i < num2; i++)
		{
			int num3 = data.ReadInt();
			List<bool> boollist = new List<bool>();
			for (int j = 0; j < num3; j++)
			{
				bool opentresure = data.ReadBool();// 設定する
				boollist.Add(opentresure);
			}
			e3ssd.TreasureData.Add(boollist);
		}
        if (num >= 1210)
        {
            e3ssd.CompleteTutorials = new Dictionary<int, bool>();
            short num4 = data.ReadShort();
            for (int i = 0; i < (int)num4; i++)
            {
                int key = data.ReadInt();
                e3ssd.CompleteTutorials[key] = true;
            }
        }
        else
        {
            e3ssd.CompleteTutorials = new Dictionary<int, bool>();
        }
        if (num >= 1430)
        {
            int num3 = data.ReadInt();
            for (int i = 0; i < (int)num3; i++)
            {
                bool point = data.ReadBool();
                e3ssd.StarGift.Add(point);
            }
            num3 = data.ReadInt();
            for (int i = 0; i < (int)num3; i++)
            {
                bool point = data.ReadBool();
                e3ssd.KeyGift.Add(point);
            }
            // プレイ済みフラグ
            e3ssd.LastPlayFlag = data.ReadBool();
            // プレイ済みのステージ
            e3ssd.LastPlayStageID = data.ReadInt();
            // プレイ済みのマップ
            e3ssd.LastPlayMapNo = data.ReadInt();
            // 一番信頼性が高い、最後のプレイでの獲得した星の数
            e3ssd.LastPlayStarNum = data.ReadInt();
            num3 = data.ReadInt();
            for (int i = 0; i < (int)num3; i++)
            {
                int num5 = data.ReadInt();
                e3ssd.LastPlayOpenMap.Add(num5);
            }
            int type = data.ReadInt();
            // The stored int is converted with None passed as the fallback, the same default the
            // constructor uses.
            e3ssd.RouletteBonus = EnumHelper.FromObject<SeasonEvent3Dialog.RouletteResultType>(type, SeasonEvent3Dialog.RouletteResultType.None);
            e3ssd.PlayRoulette = data.ReadBool();
        }
        else
        {
            e3ssd.StarGift = new List<bool>();
            e3ssd.KeyGift = new List<bool>();
            e3ssd.LastPlayFlag = false;
            e3ssd.LastPlayStageID = 0;
            e3ssd.LastPlayMapNo = 0;
            e3ssd.LastPlayStarNum = 0;
            e3ssd.LastPlayOpenMap = new List<int>();
            e3ssd.RouletteBonus = SeasonEvent3Dialog.RouletteResultType.None;
            e3ssd.PlayRoulette = false;
        }
        return e3ssd;
    }

    /// <summary>
    /// Touches only the map whose MapNo equals page. Each of its records with Index at most level
    /// is merged through SetData with star and a score of 100000, so with the defaults a record at
    /// Index 9 gets 3 stars and one at Index 10 is left alone. Every tutorial is then marked
    /// complete except PUZZLE_RULE, and the gifts and last-play values are reset.
    /// </summary>
    public void debugSetClear(SeasonEventInfo sei, int page, int level=9, int star=3)
    {
        ID = sei.eventBaseInfo.Id;
        JALTAROLog.I("debugSetAllClear : " + page + " : "+level+" : "+star);
        JALTAROLog.I("debugSetAllClear StageData.Count = " + StageData.Count);
        for( int i=0;i< sei.treasureInfo.schemeInfo.Count;i++){
            int mapno = sei.treasureInfo.schemeInfo[i].MapNo;
            if( page == mapno ){
                int mapindex = sei.GetSeasonEvent3DialogInfo().GetMapIndex(mapno);
                JALTAROLog.I("mapno = "+mapno+" : mapindex = "+mapindex);
                List<Event3StageSaveData> e3ssdlist = StageData[mapindex];
                JALTAROLog.I("debugSetAllClear e3ssdlist.Count = "+ e3ssdlist.Count);
                for (int j = 0; j < e3ssdlist.Count; j++)
                {
                    Event3StageSaveData stage = e3ssdlist[j];
                    JALTAROLog.I("e3ssdlist["+j+"]");
                    JALTAROLog.W("" + stage.Index + " : " + stage.Stage);
                    if (stage.Index <= level)
                    {
                        JALTAROLog.I("debugSetAllClear clear stage");
                        stage.SetData(stage.Index, stage.Stage, true, star, 100000);
                    }
                }
            }
        }
        for (int i = 0; i < (int)TUTORIAL_INDEX.MAXNUM; i++)
        {
            TutorialComplete((TUTORIAL_INDEX)i);
        }
        CompleteTutorials[(int)TUTORIAL_INDEX.PUZZLE_RULE] = false;

        StarGift = new List<bool>();
        for (int i = 0; i < sei.treasureInfo.starReward.Count; i++)
        {
			StarGift.Add(false);
        }
        KeyGift = new List<bool>();
        for (int i = 0; i < sei.treasureInfo.keyInfo.Count; i++)
        {
			KeyGift.Add(false);
        }

        LastPlayFlag = false;
        LastPlayStageID = 0;
        LastPlayMapNo = 0;
        LastPlayStageNo = 0;
        LastPlayStarNum = 0;
        LastPlayMapIndex = 0;
        LastPlayStageIndex = 0;
        LastPlayOpenMap = new List<int>();
    }

    /// <summary>
    /// Sets the flag that IsExtraStage reads and stores the extra stage's numbers; none of these
    /// values are serialized.
    /// </summary>
    public void SetExtraStage( int star3Score, int displayStageNumber, int noticeStageNumber, int oroginalScore ){
		extraStage = true;
        extraStageScore = star3Score;
		extraStageDisplayStageNo = displayStageNumber;
		extraStageNoticeNumber = noticeStageNumber;
		this.origineScore = oroginalScore;
    }

    /// <summary>
    /// Clears the flag and three of the stored values; origineScore keeps its last value.
    /// </summary>
    public void ReSetExtraStage()
    {
		this.extraStage = false;
		this.extraStageScore = 0;
		this.extraStageDisplayStageNo = 0;
		this.extraStageNoticeNumber = 0;
    }

    /// <summary>
    /// True for any roulette result other than None, including one restored by Deserialize.
    /// </summary>
    public bool IsValidRouletteBonus()
    {
        if( RouletteBonus == SeasonEvent3Dialog.RouletteResultType.None ){
			return false;
		}
        return true;
    }

    /// <summary>
    /// The &amp;&amp; chain stops before reading the extraStage field when event mode is off or the
    /// player has no save data, so a null save returns false instead of throwing.
    /// </summary>
    public static bool IsExtraStage()
    {
        if( SingletonMonoBehaviour<GameMain>.Instance.mTresureEventMode
		   && SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Event3SaveData != null
		   && SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Event3SaveData.extraStage ){
            return true;
        }
        return false;
    }

    /// <summary>
    /// These three are set only by SetPlayInfo and debugSetClear and are not written by Serialize,
    /// so a freshly loaded instance holds 0 in each.
    /// </summary>
    public int LastPlayMapIndex;
    public int LastPlayStageNo;
    public int LastPlayStageIndex;

    public bool extraStage;
	public int extraStageScore;
	public int extraStageDisplayStageNo;
	public int extraStageNoticeNumber;
 
	public int extraStageNo;

	public int origineScore;

}
