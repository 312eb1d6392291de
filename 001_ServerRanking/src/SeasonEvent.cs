/*
 * Keeps a player's per-event progress summaries and writes and reads them in a versioned binary
 * layout. SeasonEventArchive holds the SeasonEventBrief objects, and SetBriefFromSEIandESD builds
 * a brief from an event's stage layout plus whichever one of six save-data kinds is supplied, then
 * inserts it or replaces the one with the same ID. Each brief carries its save data and a flat
 * list of SeasonEventStageResult rows, which the total properties sum. Serialize writes a version
 * short and then the briefs; Deserialize reads that version first and passes it down, so older
 * layouts skip fields they never wrote.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class SeasonEventArchive
{
	public SeasonEventArchive()
	{
		Briefs = new List<SeasonEventBrief>();
	}

	/// <summary>
	/// Kept in insertion order. SetBriefFromSEIandESD replaces an existing brief with the same ID
	/// instead of adding a second one, while Deserialize appends every non-null brief it reads as
	/// is.
	/// </summary>
	public List<SeasonEventBrief> Briefs { get; private set; }

	// ----------------------------------------------------------------
	// debug
	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("[SeasonEventArchive: ");
		int count = Briefs.Count;
		sb.Append(string.Format("Briefs({0})=[", count));
		if(count > 0)
		{
			for(int i = 0; i < count; i++)
			{
				if(sb.Length > 0) { sb.Append(","); }
				sb.Append(string.Format("{0}", Briefs[i].ToString()));
			}
		}
		sb.Append("]]");
		return sb.ToString();
	}
	// ----------------------------------------------------------------
	public int GetBriefIndex(int event_id)
	{
		if(Briefs == null) { return -1; }
		for(int i = 0; i < Briefs.Count; ++i)
		{
			if(Briefs[i].ID == event_id) { return i; }
		}
		
		return -1;
	}

	public bool CheckEntry(int event_id)
	{
		if(GetBriefIndex(event_id) < 0) { return false; }
		return true;
	}

	public SeasonEventBrief GetBrief(int event_id)
	{
		int index = GetBriefIndex(event_id);
		// A -1 from the scan makes this return null instead of throwing.
		if(index < 0 || Briefs.Count <= index) { return null; }
		return Briefs[index];
	}

    /// <summary>
    /// Only the first non-null save-data argument is used, in the order esd, e2sd, e3sd, e4sd,
    /// e5sd, e6sd. The brief keeps that object in its matching Data slot, nulls the other five, and
    /// walks the stage layout of the same kind in sei to make one result row per stage. If all six
    /// are null, no branch runs: the brief keeps the six empty save objects made by its
    /// constructor, has no results, and is still stored.
    /// </summary>
    public SeasonEventBrief SetBriefFromSEIandESD(SeasonEventInfo sei, EventSaveData esd, Event2SaveData e2sd, Event3SaveData e3sd, Event4SaveData e4sd, Event5SaveData e5sd, Event6SaveData e6sd)
    {
        SeasonEventBrief brief = new SeasonEventBrief();

        brief.ID    = sei.eventBaseInfo.Id;
        brief.Name  = sei.eventBaseInfo.Name;

		if(esd != null) 
		{
			// Season Eventの場合
			brief.Data  = esd;
			brief.Data2 = null;
			brief.Data3 = null;
			brief.Data4 = null;
			brief.Data5 = null;
			brief.Data6 = null;
	        // Save data is indexed in parallel with the layout: StageData[i][j] belongs to level j
	        // of sheet i, so its sizes must reach those of bingoSheetInfo and each
	        // BingoLevelInfoList. A null slot means the stage has no record, which gives zero
	        // score and zero stars.
	        for (int i = 0; i < sei.bingoSheetInfo.Count; i++)
	        {                       
	            for (int j = 0; j < sei.bingoSheetInfo[i].BingoLevelInfoList.Count; j++)
	            {
	                SeasonEventStageResult re = new SeasonEventStageResult();
	                re.StageNo = sei.bingoSheetInfo[i].BingoLevelInfoList[j].StageNum;
	                re.Difficulty = sei.bingoSheetInfo[i].Difficulty;
	                if (esd.StageData[i][j] != null)
	                {
	                    re.HighScore = esd.StageData[i][j].Score;
	                    re.StarNum = esd.StageData[i][j].Star;
	                }
	                else
	                {
	                    re.HighScore = 0;
	                    re.StarNum = 0;
	                }
	                brief.Results.Add(re);
	            }
	        }
		}
		else if(e2sd != null) 
		{
			// Map Event の場合
			brief.Data  = null;
			brief.Data2 = e2sd;
			brief.Data3 = null;
			brief.Data4 = null;
			brief.Data5 = null;
			brief.Data6 = null;
			// Same parallel indexing as the first branch, over mapInfo and each LevelInfoList.
			for(int i = 0; i < sei.mapInfo.Count; i++)
			{                       
	            for (int j = 0; j < sei.mapInfo[i].LevelInfoList.Count; j++)
	            {
	                SeasonEventStageResult re = new SeasonEventStageResult();
	                re.StageNo = sei.mapInfo[i].LevelInfoList[j].StageNo;
	                re.Difficulty = sei.mapInfo[i].Difficulty;
                    if (e2sd.StageData[i][j] != null) 
					{
	                    re.HighScore = e2sd.StageData[i][j].Score;
	                    re.StarNum   = e2sd.StageData[i][j].Star;
	                }
	                else 
					{
						re.HighScore = 0;
	                    re.StarNum 	 = 0;
	                }
					brief.Results.Add(re);
				}
			}
		}
		else if(e3sd != null) {
			// Treasure Event の場合
			brief.Data = null;
			brief.Data2 = null;
			brief.Data3 = e3sd;
			brief.Data4 = null;
			brief.Data5 = null;
			brief.Data6 = null;
			// Same parallel indexing, over treasureInfo.schemeInfo and each StageList.
			for(int i = 0; i < sei.treasureInfo.schemeInfo.Count; i++) {
				for(int j = 0; j < sei.treasureInfo.schemeInfo[i].StageList.Count; j++) {
					SeasonEventStageResult re = new SeasonEventStageResult();
					re.StageNo = sei.treasureInfo.schemeInfo[i].StageList[j].StageNo;
					re.Difficulty = sei.treasureInfo.schemeInfo[i].Difficulty;
                    if (e3sd.StageData[i][j] != null) {
						re.HighScore = e3sd.StageData[i][j].Score;
						re.StarNum   = e3sd.StageData[i][j].Star;
					}
					else {
						re.HighScore = 0;
						re.StarNum 	 = 0;
					}
					brief.Results.Add(re);
				}
			}
		}
		else if(e4sd != null)
		{
			// 協力イベント

			brief.Data  = null;
			brief.Data2 = null;
			brief.Data3 = null;
			brief.Data4 = e4sd;
			brief.Data5 = null;
			brief.Data6 = null;
			// Rows come from multiPlayInfo alone; e4sd is stored, but no score or star values are
			// read from it, so every row starts at zero.
			for(int i = 0; i < sei.multiPlayInfo.Count; i++)
			{                       
                for (int j = 0; j < sei.multiPlayInfo[i].LevelInfoList.Count; j++)
                {
                	SeasonEventStageResult re = new SeasonEventStageResult();
                	re.StageNo    = sei.multiPlayInfo[i].LevelInfoList[j].StageNo;
                	re.Difficulty = sei.multiPlayInfo[i].Difficulty;
					re.HighScore  = 0;
	                re.StarNum 	  = 0;
					brief.Results.Add(re);
            	}
        	}
		}
        else if (e5sd != null)
        {
            brief.Data  = null;
            brief.Data2 = null;
            brief.Data3 = null;
            brief.Data4 = null;
            brief.Data5 = e5sd;
            brief.Data6 = null;

            // These rows take StageID as the stage number and set no Difficulty, which therefore
            // stays at the constructor's 0.
            for (int i = 0; i < sei.DungeonMapInfo.Count; i++)
            {                       
                for (int j = 0; j < sei.DungeonMapInfo[i].StageLevelList.Count; j++)
                {
                    SeasonEventStageResult re = new SeasonEventStageResult();
                    re.StageNo      = sei.DungeonMapInfo[i].StageLevelList[j].StageID;
                    if (e5sd.StageData[i][j] != null)
                    {
                        re.HighScore = e5sd.StageData[i][j].Score;
                        re.StarNum   = e5sd.StageData[i][j].Star;
                    }
                    else
                    {
                        re.HighScore = 0;
                        re.StarNum   = 0;
                    }
                    brief.Results.Add(re);
                }
            }
        }
        else if (e6sd != null)
        {
            brief.Data = null;
            brief.Data2 = null;
            brief.Data3 = null;
            brief.Data4 = null;
            brief.Data5 = null;
            brief.Data6 = e6sd;

            {
                // Save lists are grouped by room, so a list is fetched again only when RoomID
                // differs from the previous entry's. The entry's ID is 1-based within its room: ID
                // 3 reads element 2. An ID outside the list, or a room with no list, gives zeros.
                List<Event6SaveData.StageSaveData> stageSaveDatas = null;
                int prevRoomId = -1;
                foreach (var mm in sei.mMissionMansionStageInfo)
                {
                    SeasonEventStageResult re = new SeasonEventStageResult();
                    re.StageNo = mm.NoticeStageNo;

					if (prevRoomId != mm.RoomID)
                    {
                        stageSaveDatas = e6sd.GetStageSaveDatasFromRoomID(mm.RoomID);
                        prevRoomId = mm.RoomID;
                    }
                    int index = mm.ID - 1;
                    if (stageSaveDatas != null && 0 <= index && index < stageSaveDatas.Count)
                    {
                        re.HighScore = stageSaveDatas[index].Score;
                        re.StarNum = stageSaveDatas[index].Star;
                    }
                    else
                    {
                        re.HighScore = 0;
                        re.StarNum = 0;
                    }
                    brief.Results.Add(re);
                }
            }
        }

        // A new ID is appended at the end; a known ID is overwritten in place and keeps its
        // position.
        int briefIndex = GetBriefIndex(brief.ID);
        if (briefIndex < 0 || Briefs.Count <= briefIndex)
        {
            Briefs.Add(brief);
        }
        else
        {
            Briefs[briefIndex] = brief;
        }

        return brief;
    }

	/// <summary>
	/// Sums every result of every brief. The long accumulator lets the total exceed the int range
	/// of a single score.
	/// </summary>
	public long TotalHighScore
	{
		get {
			long sum = 0;
			foreach(SeasonEventBrief brief in Briefs)
			{
				foreach(SeasonEventStageResult result in brief.Results)
				{
					sum += result.HighScore;
				}
			}
			return sum;
		}
	}

	public long TotalStarNum
	{
		get {
			long sum = 0;
			foreach(SeasonEventBrief brief in Briefs)
			{
				foreach(SeasonEventStageResult result in brief.Results)
				{
					sum += result.StarNum;
				}
			}
			return sum;
		}
	}

	/// <summary>
	/// Layout is a version short, the brief count, then each brief. Deserialize reads this value
	/// back as savedVersion and compares it with the thresholds in SeasonEventBrief.Deserialize.
	/// Because all six presence flags are always written, it must be at least every one of those
	/// thresholds.
	/// </summary>
	public void Serialize(JALTAROBinaryWriter data)
	{	
		//実装バージョンで書く
		data.WriteShort((short)1560);
         
		data.WriteInt(Briefs.Count);
		foreach(SeasonEventBrief brief in Briefs)
		{
			brief.Serialize(data, 1560);
		}
	}

	/// <summary>
	/// The version comes from the stream, not from reqVersion, and is handed to every brief. Null
	/// briefs are skipped, so the archive can end up with fewer than count entries.
	/// </summary>
	static public SeasonEventArchive Deserialize(JALTAROBinaryReader data, int reqVersion)
	{
		JALTAROLog.I("SeasonEventDataArchive Deserialize 0");

		SeasonEventArchive archive = new SeasonEventArchive();

		short savedVersion = data.ReadShort();

		int count = data.ReadInt();

		for(int i = 0; i < count; i++)
		{
			SeasonEventBrief brief = SeasonEventBrief.Deserialize(data, savedVersion);
			if(brief == null) { continue; }
			archive.Briefs.Add(brief);
		}

		return archive;
	}
}

/// <summary>
/// One event's summary: its ID and name, six save-data slots (SetBriefFromSEIandESD leaves one of
/// them filled) and the per-stage results.
/// </summary>
public class SeasonEventBrief : IComparable
{
	/// <summary>
	/// All six save slots start non-null. Code that builds a brief for one event kind has to null
	/// the others, as SetBriefFromSEIandESD does, or Serialize writes all six.
	/// </summary>
	public SeasonEventBrief()
	{
		ID = 0;
		Name = string.Empty;
		Data = new EventSaveData();
		Data2 = new Event2SaveData();
		Data3 = new Event3SaveData();
		Data4 = new Event4SaveData();
		Data5 = new Event5SaveData();
        Data6 = new Event6SaveData();
		Results = new List<SeasonEventStageResult>();
	}

	public int ID { get; set; }

	public string Name { get; set; }

	public EventSaveData Data { get; set; }
	
	public Event2SaveData Data2 { get; set; }

	public Event3SaveData Data3 { get; set; }

	public Event4SaveData Data4 { get; set; }

	public Event5SaveData Data5 { get; set; }

    public Event6SaveData Data6 { get; set; }

	public List<SeasonEventStageResult> Results { get; private set; }

	// ----------------------------------------------------------------
	// debug
	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("[SeasonEventBrief: ");
		sb.Append(string.Format("ID={0} Name={1} Data={2} ", ID, Name, Data));

		int count = Results.Count;
		sb.Append(string.Format("Results({0})=[", count));
		if(count > 0)
		{
			for(int i = 0; i < count; i++)
			{
				if(sb.Length > 0) { sb.Append(","); }
				sb.Append(string.Format("{0}", Results[i].ToString()));
			}
		}
		sb.Append("]]");
		return sb.ToString();
	}

	// ----------------------------------------------------------------
	int IComparable.CompareTo(object _obj)
	{
		return CompareTo(_obj as SeasonEventBrief);
	}
    
	/// <summary>
	/// Orders briefs by ascending ID. A null argument, including a non-brief object passed through
	/// the IComparable form, returns int.MaxValue and so sorts before this one.
	/// </summary>
	public int CompareTo(SeasonEventBrief _obj)
	{
		if(_obj == null) { return int.MaxValue; }
		return this.ID - _obj.ID;
	}

    /// <summary>
    /// Finds the first row with the given stage number and raises its score and stars separately to
    /// the larger of the old and new values. For example, a stored 1200 with 2 stars, updated with
    /// 900 and 3 stars, becomes 1200 with 3. Returns false and adds nothing when no row matches.
    /// </summary>
    public bool UpdateResult(int StageNo, int HighScore = 0, int StarNum = 0)
    {
        int count = Results.Count;

        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                SeasonEventStageResult result = Results[i];
                if (result.StageNo == StageNo)
                {
                    result.HighScore = Mathf.Max(HighScore, result.HighScore);
                    result.StarNum = Mathf.Max(StarNum, result.StarNum);
                    return true;
                }
            }
        }

        return false;
    }

	public long TotalHighScore
	{
		get {
			return Results.TotalHighScore();
		}
	}

	public long TotalStarNum
	{
		get {
			return Results.TotalStarNum();
		}
	}

	/// <summary>
	/// Writes ID and name, then for each of the six slots in order a presence flag followed by the
	/// slot's payload when it is present, and finally the result count and each result. Deserialize
	/// reads in this same order, so the slot order cannot change on one side alone.
	/// </summary>
	public void Serialize(JALTAROBinaryWriter data, int reqVersion)
	{
		data.WriteInt(ID);
		data.WriteUTF(Name);

		if(Data != null)
		{
			data.WriteBool(true);
			Data.Serialize(data);
		}
		else
		{
			data.WriteBool(false);
		}

		// EVENT2___________________________________________
		if(Data2 != null)
		{
			data.WriteBool(true);
			Data2.Serialize(data);
		}
		else
		{
			data.WriteBool(false);
		}
		// EVENT3___________________________________________
		if(Data3 != null) {
			data.WriteBool(true);
			Data3.Serialize(data);
		}
		else {
			data.WriteBool(false);
		}
		// EVENT4___________________________________________
		if(Data4 != null) {
			data.WriteBool(true);
			Data4.Serialize(data);
		}
		else {
			data.WriteBool(false);
		}
        // EVENT5___________________________________________
        if (Data5 != null) {
            data.WriteBool(true);
            Data5.Serialize(data);
        }
        else {
            data.WriteBool(false);
        }
        // EVENT6___________________________________________
        if (Data6 != null)
        {
            data.WriteBool(true);
            Data6.Serialize(data);
        }
        else
        {
            data.WriteBool(false);
        }
        // _________________________________________________
		int num = 0;
		// A null or empty list is still written as a count of zero, so the reader always finds the
		// count field.
		if(Results == null || Results.Count <= 0)
		{
			num = 0;
			data.WriteInt(num);
			return;
		}
		
		num = Results.Count;
		data.WriteInt(num);
		for(int i= 0; i < num; i++) {
			Results[i].Serialize(data, reqVersion);
		}
	}

	/// <summary>
	/// A slot's presence flag is read only when savedVersion is at or above the version that
	/// introduced it; older streams lack the flag and the slot is set null. Below 1060 the first
	/// slot was written without a flag, so it is read unconditionally. For example, a stream saved
	/// at 1180 has flags read for slots one to four, while slots five and six become null. Nested
	/// save data is read with 1560 whatever savedVersion is.
	/// </summary>
	static public SeasonEventBrief Deserialize(JALTAROBinaryReader data, int savedVersion)
	{
		SeasonEventBrief brief = new SeasonEventBrief();

		brief.ID = data.ReadInt();
		brief.Name = data.ReadUTF();
		
		if(savedVersion >= 1060)
		{
			bool exist1 = data.ReadBool();
			if(exist1)
			{
				brief.Data = EventSaveData.Deserialize(data, 1560);
			}
			else
			{
				brief.Data = null;
			}
			
			bool exist2 = data.ReadBool();
			if(exist2)
			{
				brief.Data2 = Event2SaveData.Deserialize(data, 1560);
			}
			else
			{
				brief.Data2 = null;
			}
		}
		else
		{
			brief.Data = EventSaveData.Deserialize(data, 1560);
			brief.Data2 = null;
		}
		
		if(savedVersion >= 1130) {
			bool exist3 = data.ReadBool();
			if(exist3) {
				brief.Data3 = Event3SaveData.Deserialize(data, 1560);
			}
			else {
				brief.Data3 = null;
			}
		}
		else {
			brief.Data3 = null;
		}
		
		if(savedVersion >= 1180) {
			bool exist4 = data.ReadBool();
			if(exist4) {
				brief.Data4 = Event4SaveData.Deserialize(data, 1560);
			}
			else {
				brief.Data4 = null;
			}
		}
		else {
			brief.Data4 = null;
		}
		
		if(savedVersion >= 1340) {
			bool exist5 = data.ReadBool();
			if(exist5) {
				brief.Data5 = Event5SaveData.Deserialize(data, 1560);
			}
			else {
				brief.Data5 = null;
			}
		}
		else {
			brief.Data5 = null;
		}
		
        if (savedVersion >= 1550)
        {
            bool exist6 = data.ReadBool();
            if (exist6)
            {
                brief.Data6 = Event6SaveData.Deserialize(data, 1560);
            }
            else
            {
                brief.Data6 = null;
            }
        }
        else
        {
            brief.Data6 = null;
        }

		int num = data.ReadInt();
		// Replaces the empty list made by the constructor. Results are read with savedVersion, and
		// null ones are skipped.
		brief.Results = new List<SeasonEventStageResult>();
		
		for(int i = 0; i < num; i++)
		{
			SeasonEventStageResult result = SeasonEventStageResult.Deserialize(data, savedVersion);
			if(result == null) { continue; }
			brief.Results.Add(result);
		}

		return brief;
	}
}

public class SeasonEventStageResult : IComparable
{
	public SeasonEventStageResult()
	{
		StageNo = 0;
		Difficulty = 0;
		HighScore = 0;
		StarNum = 0;
	}

	public SeasonEventStageResult(int StageNo, int Difficulty, int HighScore = 0, int StarNum = 0)
	{
		this.StageNo = StageNo;
		this.Difficulty = Difficulty;
		this.HighScore = HighScore;
		this.StarNum = StarNum;
	}

	public int StageNo { get; set; }

	public int Difficulty { get; set; }

	public int HighScore { get; set; }

	public int StarNum { get; set; }

	// ----------------------------------------------------------------
	// debug
	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("[SeasonEventStageResult: ");
		sb.Append(string.Format("StageNo={0} Difficulty={1} HighScore={2} StarNum={3}", StageNo, Difficulty, HighScore, StarNum));
		sb.Append("]");
		return sb.ToString();
	}

	// ----------------------------------------------------------------
	int IComparable.CompareTo(object _obj)
	{
		return CompareTo(_obj as SeasonEventStageResult);
	}

	/// <summary>
	/// Orders rows by stage number; a null argument sorts before this one.
	/// </summary>
	public int CompareTo(SeasonEventStageResult _obj)
	{
		if(_obj == null) { return int.MaxValue; }
		return this.StageNo - _obj.StageNo;
	}

	public void Serialize(JALTAROBinaryWriter data, int reqVersion)
	{
		data.WriteInt(StageNo);
		data.WriteInt(Difficulty);
		data.WriteInt(HighScore);
		data.WriteInt(StarNum);
	}

	/// <summary>
	/// Object initializer assignments run in written order, so the four ints are read in the same
	/// order Serialize writes them.
	/// </summary>
	public static SeasonEventStageResult Deserialize(JALTAROBinaryReader data, int savedVersion)
	{
		return new SeasonEventStageResult
		{
			StageNo = data.ReadInt(),
			Difficulty = data.ReadInt(),
			HighScore = data.ReadInt(),
			StarNum = data.ReadInt(),
		};
	}
}

/// <summary>
/// Backs SeasonEventBrief's totals, summing into a long as the archive totals do.
/// </summary>
static class SeasonEventStageResultExtensions
{
	public static long TotalHighScore(this List<SeasonEventStageResult> list)
	{
		long sum = 0;
		foreach(SeasonEventStageResult result in list)
		{
			sum += result.HighScore;
		}
		return sum;
	}

	public static long TotalStarNum(this List<SeasonEventStageResult> list)
	{
		long sum = 0;
		foreach(SeasonEventStageResult result in list)
		{
			sum += result.StarNum;
		}
		return sum;
	}
}

public class EventDialogData
{
	/// <summary>
	/// Default instance: ID 0, the path and remark below, and IsGeneric false.
	/// </summary>
	public EventDialogData()
	{

		Id = 0;
		URL = "Atlas/Event/EventAtlas";
		Remark = "Normal Event Dialog.";
	}

	/// <summary>
	/// Shorthand that sets IsGeneric to false.
	/// </summary>
	public EventDialogData(int id, string url, string remark)
		: this(id, url, remark, false)
	{ }

	public EventDialogData(int id, string url, string remark, bool generic)
	{
		Id = id;
		URL = url;
		Remark = remark;
		IsGeneric = generic;
	}

	public int Id { get; set; }

	public string URL { get; set; }

	public string Remark { get; set; }

	public bool IsGeneric { get; set; }
}
