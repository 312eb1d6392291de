/*
 * Keeps a trial event's progress as one flat stage list rather than per grade. It holds the event
 * ID, playable level, stage records, last played level and stage, retry, reward and clear flags, a
 * challenge counter, the entry count and win and loss tallies. Play count and win rate come from
 * the tallies the same way as in TrialEventGradeSaveData. Serialize and Deserialize move every
 * field through a binary stream in one fixed order. That order differs from TrialEventSaveData's
 * per-grade layout, so each kind of data has to be read with its own Deserialize.
 */
using System.Collections.Generic;
using System;
using System.Linq;

public class TrialEventSaveDataV1190
{
    public int ID { get; private set; }
    public int PlayableLevel { get; private set; }
    public List<TrialEventStageSaveData> StageData { get; private set; }
    public bool LastPlayFlag;
    public int LastPlayLevel;
    public int LastPlayStageNo;
    public int LastPlayReliefNo;
    public bool RetryChallengeFlag;
    public int ChallengeLifeCount;
    public bool ClearReward;
    public bool EventClearFlag;
    public int EnterCount { get; set; }

    /// <summary>
    /// 合計プレイ回数
    /// </summary>
    public long PlayCount
    {
        get
        {
            return TotalWin + TotalLose;
        }
    }

	//勝ち数.
	public long TotalWin { get; set; }

	//負け数.
	public long TotalLose { get; set; }

	/// <summary>
	/// 勝率
	/// </summary>
	public float WinRate
	{
		get
		{
			// Zero plays would make the division 0/0, which is NaN for doubles, so 0 is returned.
			// 1 win in 4 plays gives 25.0.
			if(TotalWin + TotalLose < 1)
			{
				return 0;
			}
			double v = (double)TotalWin / (double)(TotalWin + TotalLose);
			return Convert.ToSingle(v * 100);
		}
	}
    public TrialEventSaveDataV1190()
    {
        ID = 0;
        PlayableLevel = 0;
        StageData = new List<TrialEventStageSaveData>();
        RetryChallengeFlag = false;
        ChallengeLifeCount = 0;
        ClearReward = false;
        EventClearFlag = false;
        EnterCount = 0;

        TotalWin = 0;
        TotalLose = 0;
    }

    public TrialEventSaveDataV1190(int ID, int PlayableLevel, List<TrialEventStageSaveData> StageData)
    {
        this.ID = ID;
        this.PlayableLevel = PlayableLevel;
        // Stores the caller's list object itself, not a copy.
        this.StageData = StageData;
        RetryChallengeFlag = false;
        ChallengeLifeCount = 0;
        ClearReward = false;
        EventClearFlag = false;
        EnterCount = 0;

        TotalWin = 0;
        TotalLose = 0;
    }

    public bool UpdateStageData(TrialEventStageSaveData ecsd, int page, int index)
    {
        // An index at or past Count is refused with false and the list keeps its length. Within
        // range the record is replaced outright, not merged as UpdateData does.
        if (index >= StageData.Count)
        {
            return false;
        }
        StageData[index] = ecsd;
        return true;
    }

    public bool SetClearInfo(int Star, int Score)
    {
        if (StageData == null)
        {
            return false;
        }
        // Once past the null checks, the clear goes to the stage at LastPlayLevel, set by
        // SetPlayInfo, keeping the higher Star and Score. Unlike TrialEventSaveData.SetClearInfo,
        // no win is counted here.
        if (StageData[LastPlayLevel] == null)
        {
            return false;
        }
        StageData[LastPlayLevel].UpdateData(true, Star, Score);

        return true;
    }

    public void SetPlayInfo(int Page, int Stage, int ReliefNo, int StageNo)
    {
        // LastPlayFlag is set true here and nowhere else, and ResetEventSaveData leaves it as it
        // is.
        LastPlayFlag = true;
        LastPlayLevel = Stage;
        LastPlayReliefNo = ReliefNo;
        LastPlayStageNo = StageNo;
    }
    public bool UpdatePlayData(int PlayableLevel)
    {
        this.PlayableLevel = PlayableLevel;
        return true;
    }

    public int GetTotalStar()
    {
        int tolalStar = 0;
        // Only cleared stages add their stars, so stages reset by ResetStageData drop out of the
        // total until cleared again.
        foreach (TrialEventStageSaveData s in StageData)
        {
            if (s.Clear)
            {
                tolalStar += s.Star;
            }
        }

        return tolalStar;
    }

    public bool IsEventClear()
    {
        return EventClearFlag;
    }

    public void ChallengeFailure(bool forceFailure = false)
    {
        JALTAROLog.D("TrialEvent ChallengeFailure");
        // This only raises the flag; ChallengeLifeCount and the stage records do not change.
        RetryChallengeFlag = true;
    }

    public void ResetStageData()
    {
        // The playable level goes back to 0 and clear flags are removed, while Star and Score
        // stay, so best results survive. No counter changes.
        PlayableLevel = 0;
        foreach (TrialEventStageSaveData s in StageData)
        {
            if (s.Clear)
            {
                s.ResetClearData();
            }
        }
    }
    public void ResetEventSaveData(TrialEventDialogInfo di)
    {
        ID = di.ID;
        PlayableLevel = 0;
        List<TrialEventStageSaveData> stages = new List<TrialEventStageSaveData>();

        // Stages are rebuilt from the event's flat LevelInfoList with a 1-based Index (i + 1),
        // uncleared and with 0 stars and 0 score.
        for (int i = 0; i < di.MountainInfo.LevelInfoList.Count; i++)
        {
            TrialEventStageSaveData tssd = new TrialEventStageSaveData(
                i + 1,
                di.MountainInfo.LevelInfoList[i].StageNo,
                false,
                0,
                0
            );
            stages.Add(tssd);
        }

        // Counters and flags return to their start values, but the LastPlay fields are kept.
        StageData = stages;
        RetryChallengeFlag = false;
        ChallengeLifeCount = 0;
        ClearReward = false;
        EventClearFlag = false;
        EnterCount = 0;

        TotalWin = 0;
        TotalLose = 0;
    }

    public void Serialize(JALTAROBinaryWriter data)
    {
        // Header value that Deserialize reads and discards. Everything after it must match
        // Deserialize field for field, including EnterCount, which this layout stores near the
        // end.
        data.WriteShort(1560);
        data.WriteInt(ID);
        data.WriteInt(PlayableLevel);
        List<TrialEventStageSaveData> stages = StageData;
        data.WriteInt(stages.Count);
        foreach (TrialEventStageSaveData stage in stages)
        {
            data.WriteInt(stage.Index);
            data.WriteInt(stage.Stage);
            data.WriteBool(stage.Clear);
            data.WriteInt(stage.Star);
            data.WriteInt(stage.Score);
        }
        data.WriteBool(RetryChallengeFlag);
        data.WriteInt(ChallengeLifeCount);
        data.WriteBool(ClearReward);
        data.WriteBool(EventClearFlag);
        data.WriteInt(EnterCount);

        data.WriteLong(TotalWin);
        data.WriteLong(TotalLose);
    }

    public static TrialEventSaveDataV1190 Deserialize(JALTAROBinaryReader data, int reqVersion)
    {
        JALTAROLog.I("TrialEventSaveData Deserialize 0");

        TrialEventSaveDataV1190 esd = new TrialEventSaveDataV1190();

        // The header short is skipped without being checked.
        data.ReadShort();
        esd.ID = data.ReadInt();
        esd.PlayableLevel = data.ReadInt();
        int sc = data.ReadInt();
        List<TrialEventStageSaveData> stages = new List<TrialEventStageSaveData>();
        for (int i = 0; i < sc; i++)
        {
            int index = data.ReadInt();
            int stage = data.ReadInt();
            bool clear = data.ReadBool();
            int star = data.ReadInt();
            int score = data.ReadInt();
            TrialEventStageSaveData tssd = new TrialEventStageSaveData(
                    index,
                    stage,
                    clear,
                    star,
                    score
                );
            stages.Add(tssd);
        }
        esd.StageData = stages;
        esd.RetryChallengeFlag = data.ReadBool();
        esd.ChallengeLifeCount = data.ReadInt();
        esd.ClearReward = data.ReadBool();
        esd.EventClearFlag = data.ReadBool();
        esd.EnterCount = data.ReadInt();

        esd.TotalWin = data.ReadLong();
        esd.TotalLose = data.ReadLong();

        return esd;
    }

    public void debugSetAllClear(TrialEventInfo sei, int level = 9)
    {
        ID = sei.eventBaseInfo.Id;
        // Clamps to the last stage. With 20 levels and level 9, stages 0 to 9 are cleared with 3
        // stars and a score of 100000. With 5 levels, min(4, 9) = 4, so all five are cleared.
        PlayableLevel = Math.Min(sei.mountainInfo.LevelInfoList.Count - 1, level);
        StageData = new List<TrialEventStageSaveData>();

        for (int i = 0; i < sei.mountainInfo.LevelInfoList.Count; i++) {
            TrialEventStageSaveData tssd;
            if (i > PlayableLevel)
            {
                // Index comes from the level's ID here, not from the 1-based position used by
                // ResetEventSaveData.
                tssd = new TrialEventStageSaveData(
                    sei.mountainInfo.LevelInfoList[i].ID,
                    sei.mountainInfo.LevelInfoList[i].StageNo,
                    false,
                    0,
                    0
                );
            }
            else
            {
                tssd = new TrialEventStageSaveData(
                    sei.mountainInfo.LevelInfoList[i].ID,
                    sei.mountainInfo.LevelInfoList[i].StageNo,
                    true,
                    3,
                    100000
                );
            }
            StageData.Add(tssd);
        }
    }
}
