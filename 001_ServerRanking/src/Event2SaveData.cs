/*
 * Keeps a player's progress through a paged stage event and writes it to a binary save stream.
 * Event2SaveData holds nested per-page lists of stage records, stage-gift flags and star-gift
 * flags, plus play-session fields. ResetEventSaveData builds those lists from the event's map
 * layout. SetPlayInfo records which stage is being played, and SetClearInfo later updates that
 * same stage, so the two must be called in that order. Serialize and Deserialize walk the fields
 * in one fixed order behind a leading version short. Event2StageSaveData is a per-stage record
 * whose update methods only raise clear, star and score values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class Event2SaveData
{
	/// <summary>
	/// Flags stored in flagTable. MAXNUM follows the last real flag, so new flags go above it to
	/// keep it the count.
	/// </summary>
	public enum FLAG_INDEX
	{
		Tut_InPuzzleGetKey = 0,
		Tut_NotGetKey,
		Tut_PuzzleRule,

		MAXNUM
	}

	public bool RewardTutorialDone;
	public bool LastPlayFlag;
	public bool FirstGoalFlag;
	public int LastPlayLevel;
	public int LastPlayPage;
	public int LastPlayStageNo;
	public int LastPlayReliefNo;
	/// <summary>
	/// Starts as true and is overwritten by SetPlayInfo with the star-complete state of the page
	/// being entered.
	/// </summary>
	public bool LastCouseStarCompFlag = true;

	/// <summary>
	/// Empty lists and fresh sub-objects; Deserialize relies on this constructor so it can Add
	/// pages into non-null lists.
	/// </summary>
	public Event2SaveData()
	{
		ID = 0;
		PlayableLevel = 0;
		PlayablePage = 0;
		StageData = new List<List<Event2StageSaveData>>();
		StageGift = new List<List<bool>>();
		StarGift = new List<List<bool>>();
		RewardTutorialDone = false;
        flagTable = new EnumFlagTable<FLAG_INDEX>();
		SpecialContinueSaveData = new SpecialContinueSaveData();
        SuperRainbowSaveData = new SuperRainbowSaveData();
	}

	/// <summary>
	/// Takes ownership of the passed lists by reference rather than copying them; flags, tutorial
	/// state and continue data start fresh.
	/// </summary>
	public Event2SaveData(int ID, int KeyNum, int PlayableLevel, int PlayablePage, List<List<Event2StageSaveData>> StageData, List<List <bool>>StageGift, List<List <bool>> StarGift){
		this.ID = ID;
		this.PlayableLevel = PlayableLevel;
		this.PlayablePage = PlayablePage;
		this.StageData = StageData;
		this.StageGift = StageGift;
		this.StarGift = StarGift;
		RewardTutorialDone = false;
        flagTable = new EnumFlagTable<FLAG_INDEX>();
		SpecialContinueSaveData = new SpecialContinueSaveData();
        SuperRainbowSaveData = new SuperRainbowSaveData();
	}

	public int ID{
		get;
		private set;
	}
	public int PlayableLevel{
		get;
		private set;
	}
	public int PlayablePage{
		get;
		private set;
	}
	/// <summary>
	/// Outer index is the page and inner index is the stage within that page; StageGift uses the
	/// same shape.
	/// </summary>
	public List<List<Event2StageSaveData>> StageData{
		get;
		private set;
	}

	public List<List<bool>> StageGift{
		get;
		private set;
	}
	/// <summary>
	/// Per page, one flag per star reward, so inner lengths follow the reward count rather than the
	/// stage count.
	/// </summary>
	public List<List<bool>> StarGift{
		get;
		private set;
	}

    public EnumFlagTable<FLAG_INDEX> flagTable
    {
        get;
        set;
    }

	// とりあえず、スペシャルコンティニューは同時に起動できないので、変数は1つ
	public SpecialContinueSaveData SpecialContinueSaveData {
		get;
		set;
	}

	public SuperRainbowSaveData SuperRainbowSaveData {
		get;
		set;
	}

	/// <summary>
	/// page is checked against the page count and index against that page's length.
	/// </summary>
	public bool UpdateStageData(Event2StageSaveData ecsd, int page, int index){
		// Returns false without writing when page or index is past the end; on success the record
		// object is replaced, not merged.
		if (page >= StageData.Count || index >= StageData[page].Count){
			return false;
		}

		StageData[page][index] = ecsd;
		return true;
	}

	/// <summary>
	/// Applies a clear to the stage chosen by the last SetPlayInfo call and returns whether this
	/// play's keys reached that stage's relief number.
	/// </summary>
	public bool SetClearInfo(int Star, int Score, int GetKeyNum){
		if (StageData == null){
			return false;
		}
		// The record is read here before UpdateData, because UpdateData adds GetKeyNum to Key and
		// the threshold test needs the old key count.
		if (StageData[LastPlayPage][LastPlayLevel] == null){
			return false;
		}

		bool SkipFlag = false;
		// True only when this play crosses ReliefNo: with Key 2, ReliefNo 5 and GetKeyNum 3, 2 < 5
		// and 5 <= 5 holds; with GetKeyNum 2 it fails. A stage already at or past ReliefNo never
		// triggers again.
		if (StageData[LastPlayPage][LastPlayLevel].Key < LastPlayReliefNo && LastPlayReliefNo <= (GetKeyNum + StageData[LastPlayPage][LastPlayLevel].Key) ) {
			// Crossing the threshold on the last stage of the last page also sets FirstGoalFlag,
			// which SetPlayInfo clears at the start of the next play.
			if (LastPlayPage == StageData.Count - 1 && LastPlayLevel == StageData[LastPlayPage].Count - 1){
				this.FirstGoalFlag = true;
			}
			SkipFlag = true;
		}

		StageData[LastPlayPage][LastPlayLevel].UpdateData (true, Star, Score, GetKeyNum );

		// A clear resets both loss-tracking objects, while SetLoseInfo adds to them.
		SpecialContinueSaveData.Reset();
        SuperRainbowSaveData.Reset();
		return SkipFlag;
	}

	// 負けた時
	public void SetLoseInfo(){
		SpecialContinueSaveData.AddLose();
        SuperRainbowSaveData.AddLose();
	}

	// コンティニューを使ったのでリセット
	public void SetContinueInfo(){
		SpecialContinueSaveData.UseContinue();
	}
	
	public void SetPlayInfo(int Page, int Stage, int ReliefNo, int StageNo){
		// Read before the page fields change, so it reflects the page about to be played.
		this.LastCouseStarCompFlag = GetStarCompFlag(Page);
		this.LastPlayFlag = true;
		this.LastPlayPage = Page;
		this.LastPlayLevel = Stage;
		this.LastPlayReliefNo = ReliefNo;
		this.LastPlayStageNo = StageNo;
		this.FirstGoalFlag = false;
	}
	
	/// <summary>
	/// Moves the playable point forward only; returns false when the page is earlier, or the page
	/// is the same and the level is not higher. With the current point at page 1, level 3, the pair
	/// (level 2, page 2) is accepted because the page advances.
	/// </summary>
	public bool UpdatePlayData(int PlayableLevel, int PlayablePage){
		if (this.PlayablePage > PlayablePage ){
			return false;
		}
		
		if (this.PlayableLevel >= PlayableLevel && this.PlayablePage == PlayablePage){
			return false;
		}
		
		this.PlayableLevel = PlayableLevel;
		this.PlayablePage = PlayablePage;
		return true;
	}
	/// <summary>
	/// A page is complete when its stars reach three per stage: 4 stages need 12. A page with no
	/// stages counts as complete, since 0 &gt;= 0.
	/// </summary>
	public bool GetStarCompFlag(int page){
		if (GetPageTotalStar(page) >= (StageData[page].Count * 3)){
			return true;
		}
		return false;
	}

	public int GetPageTotalStar(int page){
		int starnum = 0;

		foreach (Event2StageSaveData ele in StageData[page]){
			starnum += ele.Star;
		}
		return starnum;
	}

	/// <summary>
	/// Rebuilds every list from the dialog's map layout, so each list's shape matches MapInfoList.
	/// All progress, flags and continue data return to their starting values.
	/// </summary>
	public void ResetEventSaveData(SeasonEvent2DialogInfo di){
		this.ID = di.ID;
		this.PlayableLevel = 0;
		this.PlayablePage = 0;
		this.StageData = new List<List<Event2StageSaveData>>();

		for (int j = 0; j < di.MapInfoList.Count; ++j){
			List<Event2StageSaveData> tmpList = new List<Event2StageSaveData>();
			for (int i = 0; i < di.MapInfoList[j].LevelInfoList.Count; ++i){
				// Index is one-based within the page; Stage takes the level's StageNo. Every stage
				// starts uncleared with zero stars, score and keys.
				Event2StageSaveData tmp = new Event2StageSaveData(i + 1, di.MapInfoList[j].LevelInfoList[i].StageNo,false,0,0,0);
				tmpList.Add(tmp);
			}
			StageData.Add (tmpList);
		}
		
		this.StageGift = new List<List<bool>>();
		for (int j = 0; j < di.MapInfoList.Count; ++j){
			List<bool> tmpList = new List<bool>();
			for (int i = 0; i < di.MapInfoList[j].LevelInfoList.Count; ++i){
				tmpList.Add (false);
			}
			StageGift.Add (tmpList);
		}
		
		this.StarGift = new List<List<bool>>();
		for (int j = 0; j < di.MapInfoList.Count; ++j){
			List<bool> tmpList = new List<bool>();
			// Star-gift flags are sized by each page's star reward list, not by its stage count.
			for (int i = 0; i < di.MapInfoList[j].StarRewardInfoList.Count; ++i){
				tmpList.Add (false);
			}
			StarGift.Add (tmpList);
		}
		this.RewardTutorialDone = false;
        this.flagTable = new EnumFlagTable<FLAG_INDEX>();
		this.SpecialContinueSaveData = new SpecialContinueSaveData();
        this.SuperRainbowSaveData = new SuperRainbowSaveData();
	}

	/// <summary>
	/// The write order here must match the read order in Deserialize field for field, because the
	/// stream holds no field tags.
	/// </summary>
	public void Serialize(JALTAROBinaryWriter data)
	{
		// Deserialize reads this short as ver and uses it to decide whether the later optional
		// blocks are present.
		data.WriteShort(1560);

		data.WriteInt (ID);
		data.WriteInt (PlayableLevel);
		data.WriteInt (PlayablePage);
		
		// Each nested list is written as a count followed by its items, so pages of different
		// lengths round-trip unchanged.
		data.WriteInt (StageData.Count);
		foreach (List<Event2StageSaveData> ele in StageData){
			data.WriteInt (ele.Count);
			foreach (Event2StageSaveData ele2 in ele){
				data.WriteInt (ele2.Index);
				data.WriteInt (ele2.Stage);
				data.WriteBool(ele2.Clear);
				data.WriteInt (ele2.Star);
				data.WriteInt (ele2.Score);
				data.WriteInt (ele2.Key);
			}
		}

		data.WriteInt (StageGift.Count);
		foreach (List<bool> ele in StageGift){
			data.WriteInt (ele.Count);
			foreach (bool ele2 in ele){
								data.WriteBool (ele2);
			}
		}

		data.WriteInt (StarGift.Count);
		foreach (List<bool> ele in StarGift){
			data.WriteInt (ele.Count);
			foreach (bool ele2 in ele){
								data.WriteBool (ele2);
			}
		}
		
		data.WriteBool (RewardTutorialDone);
        flagTable.Serialize(data);
		SpecialContinueSaveData.Serialize(data);

        SuperRainbowSaveData.Serialize(data);
	}
	
	/// <summary>
	/// Reads fields in Serialize's order. Blocks added to the format later are read only when the
	/// stored version is high enough, and older data gets fresh defaults for them.
	/// </summary>
	public static Event2SaveData Deserialize(JALTAROBinaryReader data, int reqVersion)
	{
		JALTAROLog.I("Event2SaveData Deserialize 0");
		Event2SaveData Result = new Event2SaveData();
		short ver = data.ReadShort();

		Result.ID = data.ReadInt();
		Result.PlayableLevel = data.ReadInt();
		Result.PlayablePage = data.ReadInt();
		int StageDataCount = data.ReadInt();
		for (int i = 0; i < StageDataCount; ++i){
			int PageCount = data.ReadInt();
			List<Event2StageSaveData> tmpList = new List<Event2StageSaveData>();
			for (int j = 0; j < PageCount; ++j){
				int Index = data.ReadInt();
				int Stage = data.ReadInt();
				bool Clear = data.ReadBool();
				int Star = data.ReadInt();
				int Score = data.ReadInt();
				int Key = data.ReadInt();
				Event2StageSaveData tmp = new Event2StageSaveData(Index, Stage, Clear, Star, Score, Key);
				tmpList.Add (tmp);
			}
			Result.StageData.Add(tmpList);
		}

		int StageGiftCount = data.ReadInt();
		for (int i = 0; i < StageGiftCount; ++i){
			int PageCount = data.ReadInt();
			List<bool> tmpList = new List<bool>();
			for (int j = 0; j < PageCount; ++j){
				bool Gift=data.ReadBool();
				tmpList.Add (Gift);
			}
			Result.StageGift.Add(tmpList);
		}

		int StarGiftCount = data.ReadInt();
		for (int i = 0; i < StarGiftCount; ++i){
			int PageCount = data.ReadInt();
			List<bool> tmpList = new List<bool>();
			for (int j = 0; j < PageCount; ++j){
				bool Gift=data.ReadBool();
				tmpList.Add (Gift);
			}
			Result.StarGift.Add(tmpList);
		}
		// A stream with version 1300 has the tutorial bool and the flag table but no continue
		// data, so both continue objects start new.
		if (ver >= 1200){
			Result.RewardTutorialDone=data.ReadBool();
		}else{
			Result.RewardTutorialDone=false;
		}
        if (ver >= 1380)
        {
            Result.flagTable = EnumFlagTable<FLAG_INDEX>.Deserialize(data);
        }
        else
        {
            Result.flagTable = new EnumFlagTable<FLAG_INDEX>();
        }
		if (ver >= 1500){
			Result.SpecialContinueSaveData = SpecialContinueSaveData.Deserialize(data);
            Result.SuperRainbowSaveData = SuperRainbowSaveData.Deserialize(data);
		}else{
			Result.SpecialContinueSaveData = new SpecialContinueSaveData();
            Result.SuperRainbowSaveData = new SuperRainbowSaveData();
		}
		return Result;
	}
	
	/// <summary>
	/// Fills progress as if every stage were cleared with 3 stars; the playable point becomes the
	/// last level of the last page, and all gifts stay unclaimed.
	/// </summary>
	public void debugSetAllClear(SeasonEventInfo sei){
		ID = sei.eventBaseInfo.Id;
		PlayablePage = sei.mapInfo.Count - 1;
		PlayableLevel = sei.mapInfo[PlayablePage].LevelInfoList.Count - 1;
		StageData = new List<List<Event2StageSaveData>>();
		StageGift = new List<List<bool>>();
		StarGift = new List<List<bool>>();
		foreach(MapInfo ele in sei.mapInfo){
			List<Event2StageSaveData> tmpList = new List<Event2StageSaveData>();
			List<bool> tmpList1 = new List<bool>();
			foreach (LevelInfo ele2 in ele.LevelInfoList){
				Event2StageSaveData Elem = new Event2StageSaveData(ele2.ID, ele2.StageNo, true, 3, 100000, 100);
				tmpList.Add (Elem);
				tmpList1.Add (false);
			}
			StageData.Add (tmpList);
			StageGift.Add (tmpList1);

			List<bool> tmpList2 = new List<bool>();
			for (int i = 0; i < ele.StarRewardInfoList.Count; ++i){
				tmpList2.Add (false);
			}
			StarGift.Add (tmpList2);
		}
		this.RewardTutorialDone = true;
        this.flagTable.Set(Event2SaveData.FLAG_INDEX.Tut_InPuzzleGetKey);
		this.SpecialContinueSaveData = new SpecialContinueSaveData();
        this.SuperRainbowSaveData = new SuperRainbowSaveData();
	}
	
		public void debugSetAllClear(SeasonEventInfo sei, int page, int level = 9, int star = 3){
		ID = sei.eventBaseInfo.Id;
		// page and level are clamped to the map. Asking for page 5 on a 3-page map gives page 2,
		// and level is then capped by that page's level count.
		PlayablePage = Mathf.Min(sei.mapInfo.Count - 1, page);
		PlayableLevel = Mathf.Min(sei.mapInfo[PlayablePage].LevelInfoList.Count - 1, level);
		StageData = new List<List<Event2StageSaveData>>();
		StageGift = new List<List<bool>>();
		StarGift = new List<List<bool>>();
		for (int i = 0; i < sei.mapInfo.Count; ++i){
			List<Event2StageSaveData> tmpList = new List<Event2StageSaveData>();
			List<bool> tmpList1 = new List<bool>();
			for (int j = 0; j < sei.mapInfo[i].LevelInfoList.Count; ++j){
				// Stages after the playable point stay uncleared. With page 1, level 2, all of
				// page 0 and stages 0 to 2 of page 1 are cleared with the given star count, and
				// later stages are not.
				if (i > PlayablePage || (i == PlayablePage && j > PlayableLevel)){
					Event2StageSaveData Elem = new Event2StageSaveData(sei.mapInfo[i].LevelInfoList[j].ID, sei.mapInfo[i].LevelInfoList[j].StageNo, false, 0, 0, 0);
					tmpList.Add (Elem);
				}else{
					Event2StageSaveData Elem = new Event2StageSaveData(sei.mapInfo[i].LevelInfoList[j].ID, sei.mapInfo[i].LevelInfoList[j].StageNo, true, star, 100000, 100);
					tmpList.Add (Elem);
				}
				tmpList1.Add (false);
			}
			StageData.Add (tmpList);
			StageGift.Add (tmpList1);
			
			List<bool> tmpList2 = new List<bool>();
			for (int td = 0; td < sei.mapInfo[i].StarRewardInfoList.Count; ++td){
				tmpList2.Add (false);
			}
			StarGift.Add (tmpList2);
		}
		this.RewardTutorialDone = true;
        this.flagTable.Set(Event2SaveData.FLAG_INDEX.Tut_InPuzzleGetKey);
		this.SpecialContinueSaveData = new SpecialContinueSaveData();
        this.SuperRainbowSaveData = new SuperRainbowSaveData();
	}
	
}

/// <summary>
/// Per-stage progress record. Its setters are private, so changes go through SetData and
/// UpdateData.
/// </summary>
public class Event2StageSaveData
{
	public Event2StageSaveData()
	{
		Index = 0;
		Stage = 0;
		Clear = false;
		Star = 0;
		Score = 0;
		Key = 0;
	}


	public Event2StageSaveData(int Index, int Stage, bool Clear, int Star, int Score, int Key)
	{
		this.Index = Index;
		this.Stage = Stage;
		this.Clear = Clear;
		this.Star = Star;
		this.Score = Score;
		this.Key = Key;
	}
	
	public int Index{
		get;
		private set;
	}
	public int Stage{
		get;
		private set;
	}
	public bool Clear{
		get;
		private set;
	}
	public int Star{
		get;
		private set;
	}
	public int Score{
		get;
		private set;
	}
	public int Key{
		get;
		private set;
	}

	/// <summary>
	/// Overwrites Index and Stage, but Clear can only go from false to true, and Star, Score and
	/// Key keep the larger of the old and new values.
	/// </summary>
	public void SetData(int Index, int Stage, bool Clear, int Star, int Score, int Key){
		this.Index = Index;
		this.Stage = Stage;
		if (this.Clear == false){this.Clear = Clear;}
		if (this.Star < Star){this.Star = Star;}
		if (this.Score < Score){this.Score = Score;}
		if (this.Key < Key){this.Key = Key;}
	}

	/// <summary>
	/// Same keep-the-best rule as SetData for Clear, Star and Score, but keys add up: Key 3 plus
	/// GetKeyNum 2 gives 5.
	/// </summary>
	public void UpdateData(bool Clear, int Star, int Score, int GetKeyNum){
		if (this.Clear == false){this.Clear = Clear;}
		if (this.Star < Star){this.Star = Star;}
		if (this.Score < Score){this.Score = Score;}
		this.Key += GetKeyNum;
	}
	
}
