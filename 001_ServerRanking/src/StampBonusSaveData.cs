/*
 * Keeps one player's progress in a stamp bonus event: the levels played and cleared, a stamp flag
 * per stage, a tutorial flag table, and the event period and reward kind. ResetEventSaveData
 * rebuilds everything for a new event, with one unstamped entry per stage. UpdateEventInfo and
 * ResetEventInfo change only the period and reward. Completion is judged from the stamp list, not
 * from IsClearStage. Serialize and Deserialize share one field order, storing the stamp list as a
 * count followed by one bool per entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ハッピーチケットチャレンジ用ユーザーデータ.
/// </summary>
public class StampBonusSaveData
{
	public enum FLAG_INDEX
	{
		TUT_IN_MAP = 0,		// マップ中のチュートリアルフラグ
		MAXNUM,
	}

	public int ID{ get; private set; }			// ID
	public short StartLevel{ get; set; }		// 開放レベル
	public short LastPlayLevel{ get; set; }		// プレイしたレベル
	public short LastPlayLevelCount{ get; set; }// プレイしたレベル回数
	public short LastClearLevel{ get; set; }		// クリアしたレベル
	public bool IsClearStage{ get; set; }		// ステージ制覇したかどうか
	public List<bool> IsStamped{ get; set; }	// スタンプされているか
	public EnumFlagTable<FLAG_INDEX> mFlagTable;	// フラグテーブル
	public bool IsMapTutorialCompleted { get { return mFlagTable.IsEnable(FLAG_INDEX.TUT_IN_MAP); } }	// マップ中のチュートリアル完了フラグ

	/// <summary>
	/// スタンプを全部押したかどうか(判定はステージ制覇では無くこちら).
	/// </summary>
	public bool IsStampCompleted
	{
		// True when no entry is false, which includes an empty list, so a save with zero stages
		// counts as complete.
		get { return !IsStamped.Any(t => !t); }
	}
	public long StartTimeEpoch;
	public long EndTimeEpoch;
	public short RewardKind;

	public StampBonusSaveData()
	{
		// Starts with zero stages and no period. Deserialize relies on the empty IsStamped list
		// this creates.
		ResetEventSaveData(0, 0, 0, 0, 0, 0);
	}
	
	public bool IsBeginner()
	{
		return BeginnerStampBonusInfo.EqualsEventID(ID);
	}

	public bool HasPeriod()
	{
        // A zero start or end means no period, which is what ResetEventInfo sets.
        return (StartTimeEpoch != 0 && EndTimeEpoch != 0);
	}

	public void ResetEventSaveData(int id, int startLevel, int stageCount, long startTimeEpoch, long endTimeEpoch, int kind)
	{
		mFlagTable = new EnumFlagTable<FLAG_INDEX>();
		this.ID = id;
		this.StartLevel = (short)startLevel;
		this.LastPlayLevel = 0;
		this.LastPlayLevelCount = 0;
		this.LastClearLevel = 0;
		this.IsClearStage = false;
		this.IsStamped = new List<bool>();

		for (int i = 0; i < stageCount; ++i)
		{
			this.IsStamped.Add(false);
		}

		this.UpdateEventInfo(startTimeEpoch, endTimeEpoch, kind);
	}

	/// <summary>
	/// ステージのクリア状況を保存.
	/// </summary>
	public void SetClearInfo(int stage)
	{
        // 覚えているステージ情報が全クリ判定ならばクリア判定以外をしない
        if (IsStampCompleted)
        {
            // Returns here when the stamp list is complete, including when it is empty, so no
            // clear level is recorded then.
            return;
        }

		// 覚えているステージ情報が現在のステージよりも後の場合は更新しない
		if (this.LastClearLevel < stage)
		{
			// LastClearLevel only moves forward. From 3, stage 5 stores 5 and sets IsClearStage,
			// while stage 2 changes nothing. Only ResetEventSaveData clears IsClearStage.
			this.LastClearLevel = (short)stage;
			this.IsClearStage = true;
		}
	}

	public void UpdateEventInfo(long startTimeEpoch, long endTimeEpoch, int kind)
	{
		this.StartTimeEpoch = startTimeEpoch;
		this.EndTimeEpoch = endTimeEpoch;
		this.RewardKind = (short)kind;
	}

	public void ResetEventInfo()
	{
		this.StartTimeEpoch = 0;
		this.EndTimeEpoch = 0;
		this.RewardKind = 0;
	}
	
    /// <summary>
    /// クリアしたステージ数を取得.
    /// </summary>
    /// <returns></returns>
    public int GetClearStageCount()
    {
        // Counts stamped entries; LastClearLevel plays no part.
        return IsStamped.Count(t => t);
    }
	
    /// <summary>
    /// 全ステージ数を取得.
    /// </summary>
    /// <returns></returns>
    public int GetMaxStageCount()
    {
        return IsStamped.Count;
    }

	public void Serialize(JALTAROBinaryWriter data)
	{
		// A fixed version stamp written before the flag table. Deserialize reads it first to stay
		// aligned with the fields after it.
		data.WriteShort(1560);
		mFlagTable.Serialize(data);
		data.WriteInt(ID);
		data.WriteShort(StartLevel);
		data.WriteShort(LastPlayLevel);
		data.WriteShort(LastPlayLevelCount);
		data.WriteShort(LastClearLevel);
		data.WriteBool(IsClearStage);
		data.WriteInt(IsStamped.Count);
		foreach (var value in IsStamped)
		{
			data.WriteBool(value);
		}
		data.WriteLong(StartTimeEpoch);
		data.WriteLong(EndTimeEpoch);
		data.WriteShort(RewardKind);
	}

	public static StampBonusSaveData Deserialize(JALTAROBinaryReader data, int reqVersion)
	{
		JALTAROLog.I("StampBonusSaveData Deserialize 0");

		StampBonusSaveData sbsd = new StampBonusSaveData();

		short version = data.ReadShort();
		sbsd.mFlagTable = EnumFlagTable<FLAG_INDEX>.Deserialize(data);
		sbsd.ID = data.ReadInt();
		sbsd.StartLevel = data.ReadShort();
		sbsd.LastPlayLevel = data.ReadShort();
		sbsd.LastPlayLevelCount = data.ReadShort();
		sbsd.LastClearLevel = data.ReadShort();
		sbsd.IsClearStage = data.ReadBool();
		int stampCount = data.ReadInt();
		for (int i = 0; i < stampCount; ++i)
		{
			// Appends to the empty list the constructor made, so the loaded list has exactly
			// stampCount entries.
			sbsd.IsStamped.Add(data.ReadBool());
		}
		sbsd.StartTimeEpoch = data.ReadLong();
		sbsd.EndTimeEpoch = data.ReadLong();
		sbsd.RewardKind = data.ReadShort();

		return sbsd;
	}
}
