/*
 * Tracks a usage count and an announced flag for each daily campaign ID. The entries sit in a list
 * capped at 30, and Serialize writes that list as a count followed by the ID, count and flag of
 * each entry. Lookups return defaults for unknown IDs, while AddNum and SetAnounced create the
 * entry on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class DailyCampaign {

	public DailyCampaignEntry FreeRB { get; set; }
	public DailyCampaignEntry ScoreBonus { get; set; }
	public DailyCampaignEntry MedalBonus { get; set; }
	public DailyCampaignEntry StampBonus { get; set; }
}

public class DailyCampaignSaveDataEntry
{
	public int ID;
	public int UsedNum;
	public bool isAnounced;
}

public class DailyCampaignSaveData
{
	public List<DailyCampaignSaveDataEntry> mDatas;

	public DailyCampaignSaveData()
	{
		mDatas = new List<DailyCampaignSaveDataEntry>();
	}

	public void Serialize(JALTAROBinaryWriter data)
	{
		data.WriteInt(mDatas.Count);
		foreach(DailyCampaignSaveDataEntry e in mDatas)
		{
			data.WriteInt(e.ID);
			data.WriteInt(e.UsedNum);
			data.WriteBool(e.isAnounced);
		}
	}

	/// <summary>
	/// Reads the fields in the same order Serialize writes them. The 30-entry cap is not applied
	/// here, so a longer saved list loads whole.
	/// </summary>
	public static DailyCampaignSaveData Deserialize(JALTAROBinaryReader data, int reqVersion)
	{
		DailyCampaignSaveData saveData = new DailyCampaignSaveData();
		saveData.mDatas = new List<DailyCampaignSaveDataEntry>();
		var dataCount = data.ReadInt();
		for (int i = 0; i < dataCount; ++i)
		{
			var id = data.ReadInt();
			var num = data.ReadInt();
			var isAnounced = data.ReadBool();

			var entry = new DailyCampaignSaveDataEntry();
			entry.ID = id;
			entry.UsedNum = num;
			entry.isAnounced = isAnounced;
			saveData.mDatas.Add(entry);
		}
		return saveData;
	}

	private DailyCampaignSaveDataEntry GetData(int id)
	{
		// When IDs repeat, the first match in list order wins.
		var entry = mDatas.FirstOrDefault(d => d.ID == id);
		return entry;
	}

	private DailyCampaignSaveDataEntry GetOrCreateData(int id)
	{
		var entry = GetData(id);
		if(entry == null)
		{
			entry = new DailyCampaignSaveDataEntry();
			entry.ID = id;
			mDatas.Add(entry);

			// New entries are appended, so index 0 holds the oldest one. With 30 stored, creating
			// a 31st drops the oldest, and GetNum for that ID then falls back to 0.
			if(mDatas.Count > 30)
			{
				mDatas.RemoveAt(0);
			}
		}
		return entry;
	}

	public int GetNum(int id)
	{
		var entry = GetData(id);
		if(entry == null)
		{
			return 0;
		}
		return entry.UsedNum;
	}

	public void AddNum(int id)
	{
		AddNum(id, 1);
	}

	public void AddNum(int id, int addNum)
	{
		var entry = GetOrCreateData(id);
		entry.UsedNum += addNum;
	}

	public bool IsAnounced(int id)
	{
		var entry = GetData(id);
		if(entry == null)
		{
			return false;
		}
		return entry.isAnounced;
	}

	public void SetAnounced(int id)
	{
		var entry = GetOrCreateData(id);
		entry.isAnounced = true;
	}
}
