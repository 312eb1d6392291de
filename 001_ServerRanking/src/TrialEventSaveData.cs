/*
 * Tracks a player's whole trial event: an event ID, an entry count, one TrialEventGradeSaveData
 * per grade, the last grade, level and stage played, and a set of completed one-off events keyed
 * by EVENT_INDEX. The challenge-count, play-count, win, loss and win-rate properties store nothing
 * themselves. They forward to the grade chosen by LastPlayGrade through GetGradeSaveData, so
 * SetPlayInfo has to set the grade before they are used. NeedResetEventSaveData compares the
 * stored shape with a TrialEventDialogInfo, and ResetEventSaveData rebuilds the data from that
 * info. Serialize has each grade write its own nested block, and Deserialize reads everything back
 * in the same order.
 */
using System.Collections.Generic;
using System;
using System.Linq;

public class TrialEventSaveData
{
    /// <summary>
    /// These values are cast to int and used as keys of CompleteEvents, so renumbering them changes
    /// which saved flags they match.
    /// </summary>
    public enum EVENT_INDEX
    {
        TUTORIAL_INTRODUCTION1 = 0,
        TUTORIAL_INTRODUCTION2,
        TUTORIAL_GRADE,
        GET_NORMAL_BADGE,
        GET_HARD_BADGE,
        TUTORIAL_PUZZLE_RULE
    };



    public int ID { get; private set; }
    public int EnterCount { get; set; }
    public List<TrialEventGradeSaveData> GradeSaveData { get; private set; }
    public int LastPlayGrade { get; set; }
    /// <summary>
    /// Index into the current grade's StageData that SetClearInfo updates. SetPlayInfo sets it.
    /// </summary>
    public int LastPlayLevel;
    public int LastPlayStageNo;
    public int LastPlayReliefNo;
    public static class PlayStage { public const int CHALLENGE_INIT = 0; }	// relief number of a fresh challenge

    /// <summary>
    /// Serialize writes only true entries, so a key stored as false comes back absent.
    /// IsEventCompleted treats an absent key the same way.
    /// </summary>
    public Dictionary<int, bool> CompleteEvents { get; private set; }

    public TrialEventSaveData()
    {
        ID = 0;
        EnterCount = 0;
        GradeSaveData = new List<TrialEventGradeSaveData>();
        LastPlayGrade = 0;

        CompleteEvents = new Dictionary<int, bool>();
    }

    public bool SetClearInfo(int Star, int Score)
    {
        // The grade comes from GameMain's mTEEventGrade. The TotalWin++ below goes through the
        // property instead, so it counts the win on LastPlayGrade's grade.
        List<TrialEventStageSaveData> stages = GetGradeSaveData((int)SingletonMonoBehaviour<GameMain>.Instance.mTEEventGrade).StageData;
        if (stages == null)
        {
            return false;
        }
        // UpdateData only raises results: a cleared stage stays cleared, and Star and Score keep
        // the higher of the old and new values.
        stages[LastPlayLevel].UpdateData(true, Star, Score);
		TotalWin++;

        return true;
    }

    public void SetPlayInfo(int grade, int Stage, int ReliefNo, int StageNo)
    {
        LastPlayGrade = grade;
        LastPlayLevel = Stage;
        LastPlayReliefNo = ReliefNo;
        LastPlayStageNo = StageNo;
    }

    /// <summary>
    /// Adds up Star over cleared stages in every grade. After a grade's Retry its stages keep their
    /// stars but drop out of this total until cleared again. For example, cleared stages with 3 and
    /// 2 stars plus an uncleared 3-star stage give 5.
    /// </summary>
    public int GetTotalStar()
    {
        int tolalStar = 0;
        foreach (TrialEventGradeSaveData g in GradeSaveData)
        {
            foreach (TrialEventStageSaveData s in g.StageData)
            {
                if (s.Clear)
                {
                    tolalStar += s.Star;
                }
            }
        }
        return tolalStar;
    }

    public bool IsEventClear(int grade)
    {
        TrialEventGradeSaveData gsd = GetGradeSaveData(grade);
        if (gsd == null)
        {
            // A grade index past the end of the list counts as cleared.
            return true;
        }
        return gsd.EventClearFlag;
    }
    public bool IsEventClearAll()
    {
        // An empty grade list gives true, since no grade fails the check.
        foreach (TrialEventGradeSaveData g in GradeSaveData)
        {
            if (!g.EventClearFlag)
            {
                return false;
            }
        }
        return true;
    }
    public bool IsEventChallenge()
    {
        foreach (TrialEventGradeSaveData g in GradeSaveData)
        {
            // A grade counts as being challenged when it is not yet cleared but its first stage
            // is.
            if (!g.EventClearFlag && g.StageData[0].Clear)
            {
                return true;
            }
        }
        return false;
    }

    private TrialEventGradeSaveData GetGradeSaveData(int grade)
    {
        if (GradeSaveData == null)
        {
            return null;
        }
        // Only an index at or past Count is turned away here. The callers use this null to fall
        // back to 0, to true, or to skip a write.
        if (grade >= GradeSaveData.Count)
        {
            return null;
        }
        return GradeSaveData[grade];
    }

    /// <summary>
    /// Read-only forward to the last played grade's counter. It is 0 when LastPlayGrade names no
    /// grade.
    /// </summary>
    public int ChallengeLifeCount
    {
        get
        {
            TrialEventGradeSaveData gsd = GetGradeSaveData(LastPlayGrade);
            if (gsd==null)
            {
                return 0;
            }
            return gsd.ChallengeLifeCount;
        }
    }

    /// <summary>
    /// 合計プレイ回数
    /// </summary>
    public long PlayCount
    {
        get
        {
            TrialEventGradeSaveData gsd = GetGradeSaveData(LastPlayGrade);
            if (gsd == null)
            {
                return 0;
            }
            return gsd.PlayCount;
        }
    }

    //勝ち数.
    public long TotalWin
    {
        get
        {
            TrialEventGradeSaveData gsd = GetGradeSaveData(LastPlayGrade);
            if (gsd == null)
            {
                return 0;
            }
            return gsd.TotalWin;
        }

        // Writes go to the last played grade and are dropped when that grade does not exist, so
        // TotalWin++ then has no effect.
        set
        {
            TrialEventGradeSaveData gsd = GetGradeSaveData(LastPlayGrade);
            if (gsd != null)
            {
                gsd.TotalWin = value;
            }
        }
    }

    //負け数.
    public long TotalLose
    {
        get
        {
            TrialEventGradeSaveData gsd = GetGradeSaveData(LastPlayGrade);
            if (gsd == null)
            {
                return 0;
            }
            return gsd.TotalLose;
        }

        set
        {
            TrialEventGradeSaveData gsd = GetGradeSaveData(LastPlayGrade);
            if (gsd != null)
            {
                gsd.TotalLose = value;
            }
        }
    }

    /// <summary>
    /// 勝率
    /// </summary>
    public float WinRate
    {
        get
        {
            TrialEventGradeSaveData gsd = GetGradeSaveData(LastPlayGrade);
            if (gsd == null)
            {
                return 0;
            }
            return gsd.WinRate;
        }
    }

    public bool IsEventCompleted(EVENT_INDEX index) {
        bool result;
        if (CompleteEvents.TryGetValue((int)index, out result)) {
            return result;
        }
        return false;
    }

    /// <summary>
    /// Repeated calls leave the same true entry, and nothing here ever stores false.
    /// </summary>
    public void EventComplete(EVENT_INDEX index) {
        CompleteEvents[(int)index] = true;
    }


    public bool NeedResetEventSaveData(TrialEventDialogInfo trdi) {
        // A different grade count, or a different stage count in any grade, means the saved layout
        // no longer matches the event data. Example: saved grades with 10 and 12 stages checked
        // against info with 10 and 15 return true.
        if (GradeSaveData.Count != trdi.MountainInfo.gradeInfos.Count) {
            return true;
        }
        for (int g = 0; g < GradeSaveData.Count; g++) {
            //階級ごとのステージ数
            if (GradeSaveData[g].StageData.Count != trdi.MountainInfo.gradeInfos[g].LevelInfoList.Count) {
                return true;
            }
        }
        return false;
    }

    public void ResetEventSaveData(TrialEventDialogInfo di)
    {
        ID = di.ID;
        EnterCount = 0;
        List<TrialEventGradeSaveData> gsds = new List<TrialEventGradeSaveData>();
        //階級ごとのステージ情報を作成
        for (int g = 0; g < di.MountainInfo.gradeInfos.Count; g++) {
            List<TrialEventStageSaveData> stages = new List<TrialEventStageSaveData>();
            //ステージ情報を作成
            for (int i = 0; i < di.MountainInfo.gradeInfos[g].LevelInfoList.Count; i++) {
                // Index is 1-based here (i + 1), while debugSetAllClear takes the level's ID. Each
                // stage starts uncleared with 0 stars and 0 score.
                TrialEventStageSaveData tssd = new TrialEventStageSaveData(
                    i + 1,
                    di.MountainInfo.gradeInfos[g].LevelInfoList[i].StageNo,
                    false,
                    0,
                    0
                );
                stages.Add(tssd);
            }
            //階級情報を作成
            TrialEventGradeSaveData esd = new TrialEventGradeSaveData(stages);
            gsds.Add(esd);
        }

        // Replaces all grade progress, so every grade's counters, flags and tallies start again at
        // zero. LastPlayLevel, LastPlayStageNo and LastPlayReliefNo keep their values.
        GradeSaveData = gsds;
        LastPlayGrade = 0;

        CompleteEvents = new Dictionary<int, bool>();
    }


    //永続化=T
    public void Serialize(JALTAROBinaryWriter data)
    {
        // Header value that Deserialize reads and discards. Every field after it must keep the
        // order Deserialize reads.
        data.WriteShort(1560);
        data.WriteInt(ID);
        data.WriteInt(EnterCount);
        List<TrialEventGradeSaveData> grades = GradeSaveData;
        data.WriteInt(grades.Count);
        for (int i = 0; i < grades.Count; i++)
        {
            // Each grade writes its own nested block, and TrialEventGradeSaveData.Deserialize
            // reads it back at the same point.
            grades[i].Serialize(data);
        }
        data.WriteInt(LastPlayGrade);

        // Completed entries are counted first because the count, a short, is written before the
        // keys. The second loop then writes the keys of the same true entries.
        short complateEventCount = 0;
        foreach (KeyValuePair<int, bool> kv in CompleteEvents) {
            if (kv.Value) {
                complateEventCount++;
            }
        }
        data.WriteShort(complateEventCount);
        foreach (KeyValuePair<int, bool> kv in CompleteEvents) {
            if (kv.Value) {
                data.WriteInt(kv.Key);
            }
        }
    }

    //永続化=T
    public static TrialEventSaveData Deserialize(JALTAROBinaryReader data, int reqVersion)
    {
        JALTAROLog.I("TrialEventSaveData Deserialize 0");

        TrialEventSaveData esd = new TrialEventSaveData();

        data.ReadShort();
        esd.ID = data.ReadInt();
        esd.EnterCount = data.ReadInt();
        esd.GradeSaveData = new List<TrialEventGradeSaveData>();
        // i holds the grade count read from the stream and j walks up to it. Each grade reads its
        // whole block before the next one starts.
        for (int i = data.ReadInt(), j = 0; j < i; j++)
        {
            TrialEventGradeSaveData gsd = TrialEventGradeSaveData.Deserialize(data, reqVersion);
            esd.GradeSaveData.Add(gsd);

        }
        esd.LastPlayGrade = data.ReadInt();

        esd.CompleteEvents = new Dictionary<int, bool>();
        short completedEvents = data.ReadShort();
        for (short cev = 0; cev < completedEvents; cev++) {
            int index = data.ReadInt();
            esd.CompleteEvents[index] = true;
        }

        return esd;
    }

    public void debugSetAllClear(TrialEventInfo sei, int selectGrade, int level = 9)
    {
        ID = sei.eventBaseInfo.Id;

        List<TrialEventGradeSaveData> gsds = new List<TrialEventGradeSaveData>();
        for (int g = 0; g < sei.mountainInfo.gradeInfos.Count; g++)
        {
            var gradeInfo = sei.mountainInfo.gradeInfos[g];
            List<TrialEventStageSaveData> stages = new List<TrialEventStageSaveData>();

            // Levels 0 to playableLevel are written as cleared, with 3 stars and a score of
            // 100000. With 20 levels and level 9, stages 0 to 9 are cleared. With 5 levels, min(4,
            // 9) = 4, so all five are cleared.
            int playableLevel = Math.Min(gradeInfo.LevelInfoList.Count - 1, level);
            for (int i = 0; i < gradeInfo.LevelInfoList.Count; i++) {
                TrialEventStageSaveData tssd;
                if (i > playableLevel)
                {
                    tssd = new TrialEventStageSaveData(
                        gradeInfo.LevelInfoList[i].ID,
                        gradeInfo.LevelInfoList[i].StageNo,
                        false,
                        0,
                        0
                    );
                }
                else
                {
                    tssd = new TrialEventStageSaveData(
                        gradeInfo.LevelInfoList[i].ID,
                        gradeInfo.LevelInfoList[i].StageNo,
                        true,
                        3,
                        100000
                    );
                }
                stages.Add(tssd);
            }

            TrialEventGradeSaveData esd = new TrialEventGradeSaveData(stages);
            esd.PlayableLevel = playableLevel;
            gsds.Add(esd);
        }

        GradeSaveData = gsds;
        // Unlike ResetEventSaveData, this leaves CompleteEvents and EnterCount as they were.
        LastPlayGrade = selectGrade;
    }
}
