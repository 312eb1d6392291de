/*
 * Holds one grade's progress in a trial event: its per-stage records, the playable level, a
 * challenge counter, clear and reward flags, and win and loss tallies. Retry rolls the grade back
 * for another attempt and Reset wipes it. Serialize and Deserialize move the same fields through a
 * binary stream in one fixed order, so the two must change together. TrialEventSaveData keeps a
 * list of these and reaches them by grade index.
 */
using System.Collections.Generic;
using System;
using System.Linq;

public class TrialEventGradeSaveData
{
    public int PlayableLevel { get; set; }
    public List<TrialEventStageSaveData> StageData { get; private set; }
    public int ChallengeLifeCount;
    public bool EventClearFlag;
        
    public bool ReceivedReward { get; set; }

    //勝ち数.
    public long TotalWin { get; set; }

    //負け数.
    public long TotalLose { get; set; }

    /// <summary>
    /// 合計プレイ回数
    /// </summary>
    public long PlayCount
    {
        get
        {
            // Worked out on each read, so it always matches the two tallies and nothing is stored
            // for it.
            return TotalWin + TotalLose;
        }
    }

    /// <summary>
    /// 勝率
    /// </summary>
    public float WinRate
    {
        get
        {
            // With no games played the division below would be 0/0, which is NaN for doubles, so 0
            // is returned instead.
            if(TotalWin + TotalLose < 1)
            {
                return 0;
            }
            // Percentage: 3 wins and 1 loss give 3 / 4 = 0.75, returned as 75.0.
            double v = (double)TotalWin / (double)(TotalWin + TotalLose);
            return Convert.ToSingle(v * 100);
        }
    }

    public TrialEventGradeSaveData()
    {
        PlayableLevel = 0;
        StageData = new List<TrialEventStageSaveData>();
        ChallengeLifeCount = 0;
        EventClearFlag = false;
        ReceivedReward = false;
        TotalWin = 0;
        TotalLose = 0;
    }

    public TrialEventGradeSaveData(List<TrialEventStageSaveData> StageData)
    {
        PlayableLevel = 0;
        // Keeps the caller's list object itself, so later changes made through either reference
        // are seen by both.
        this.StageData = StageData;
        ChallengeLifeCount = 0;
        EventClearFlag = false;
        ReceivedReward = false;
        TotalWin = 0;
        TotalLose = 0;
    }

    public void UpdatePlayData(int PlayableLevel)
    {
        this.PlayableLevel = PlayableLevel;
    }
    
    public void Retry()
    {
        // Starts another attempt. The playable level drops to 0 and cleared stages lose their
        // Clear flag, but ResetClearData keeps their Star and Score, so best results survive. Each
        // call adds one to ChallengeLifeCount.
        PlayableLevel = 0;
        
        foreach (TrialEventStageSaveData s in StageData)
        {
            if (s.Clear)
            {
                s.ResetClearData();
            }
        }

        ChallengeLifeCount++;
    }

    public void Reset()
    {
        PlayableLevel = 0;
        // Unlike Retry, the stage list is replaced with an empty one, so stage records have to be
        // rebuilt before any stage index is used again.
        StageData = new List<TrialEventStageSaveData>();
        ChallengeLifeCount = 0;
        EventClearFlag = false;
        ReceivedReward = false;
        TotalWin = 0;
        TotalLose = 0;
    }

    public void Serialize(JALTAROBinaryWriter data)
    {
        // Header value that Deserialize reads and discards. The fields after it must stay in
        // exactly the order Deserialize reads them.
        data.WriteShort(1560);
        data.WriteInt(PlayableLevel);
        List<TrialEventStageSaveData> stages = StageData;
        // This count tells Deserialize how many five-field stage records follow.
        data.WriteInt(stages.Count);
        for (int i = 0; i < stages.Count; i++)
        {
            data.WriteInt(stages[i].Index);
            data.WriteInt(stages[i].Stage);
            data.WriteBool(stages[i].Clear);
            data.WriteInt(stages[i].Star);
            data.WriteInt(stages[i].Score);
        }
        data.WriteInt(ChallengeLifeCount);
        data.WriteBool(EventClearFlag);
        data.WriteBool(ReceivedReward);
        data.WriteLong(TotalWin);
        data.WriteLong(TotalLose);
    }

    public static TrialEventGradeSaveData Deserialize(JALTAROBinaryReader data, int reqVersion)
    {
        TrialEventGradeSaveData esd = new TrialEventGradeSaveData();

        // Skips the header short written by Serialize without checking it.
        data.ReadShort();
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
        esd.ChallengeLifeCount = data.ReadInt();
        esd.EventClearFlag = data.ReadBool();
        esd.ReceivedReward = data.ReadBool();

        esd.TotalWin = data.ReadLong();
        esd.TotalLose = data.ReadLong();
        return esd;
    }
}
