/*
 * Holds the master data for one mission-mansion event and turns its flat lists into lookups.
 * SetDialogInfo stores the lists and indexes missions, stages and rooms by id. It also numbers
 * each room's unlock keys, builds the reward lookup, and groups scenario lines into sequences that
 * it attaches to rooms by trigger. The Get methods read only those indexes, so they return nothing
 * useful until SetDialogInfo has run. The room objects passed in are changed in place, so every
 * holder of the same list sees the keys and scenario lists written here.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// イベント6システム
/// </summary>
public class SeasonEvent6DialogInfo
{
    /// <summary>
    /// イベント名
    /// </summary>
    public string name = string.Empty;

    /// <summary>
    /// イベントID
    /// </summary>
    public int id = 0;

    /// <summary>
    /// サーバー用URL文字列
    /// </summary>
    public string url = string.Empty;

    /// <summary>
    /// 番組説明
    /// </summary>
    public string description = string.Empty;

    /// <summary>
    /// 開始日時
    /// </summary>
    public DateTime start;

    /// <summary>
    /// 終了日時
    /// </summary>
    public DateTime end;

    /// <summary>
    /// Loaded from resources in SetDialogInfo; GetCharacterData reads it directly, so it stays null
    /// and that call fails until SetDialogInfo has run.
    /// </summary>
    public MissionMansionCharacterData mMissionMansionCharacterData = null;
    /// <summary>
    /// ミッションマップ基本情報
    /// </summary>
    public MissionMansionBaseInfo mMissionMansionBaseInfo { get; set; }

    /// <summary>
    /// Lookup tables rebuilt by each SetDialogInfo call from the matching lists; with duplicate ids
    /// the later entry in the list wins, because the indexer overwrites.
    /// </summary>
    private Dictionary<int, MissionMansionMissionInfo> mMissionMansionMissionInfoDict = new Dictionary<int, MissionMansionMissionInfo>();
    private Dictionary<int, MissionMansionStageInfo> mMissionMansionStageInfoDict = new Dictionary<int, MissionMansionStageInfo>();
    private Dictionary<int, MissionMansionRoomInfo> mMissionMansionRoomInfoDict = new Dictionary<int, MissionMansionRoomInfo>();

    /// <summary>
    /// ミッションマップ建物情報
    /// </summary>
    public MissionMansionHouseInfo mMissionMansionHouseInfo { get; set; }

    /// <summary>
    /// ミッションマップ部屋情報
    /// </summary>
    public List<MissionMansionRoomInfo> mMissionMansionRoomInfo { get; set; }

    /// <summary>
    /// ミッション情報
    /// </summary>
    public List<MissionMansionMissionInfo> mMissionMansionMissionInfo { get; set; }

    /// <summary>
    /// パズルステージ情報
    /// </summary>
    public List<MissionMansionStageInfo> mMissionMansionStageInfo { get; set; }

    /// <summary>
    /// ミッションマップ報酬情報
    /// </summary>
    public MissionMansionRewardInfo mMissionMansionRewardInfo { get; set; }

    /// <summary>
    /// スヌーピー
    /// </summary>
    public List<MissionMansionSnoopyInfo> mMissionMansionSnoopyInfo { get; set; }

    /// <summary>
    /// シナリオ
    /// </summary>
    public List<MissionMansionScenarioInfo> mMissionMansionScenarioInfo { get; set; }

    /// <summary>
    /// 報酬セットID
    /// </summary>
    public Dictionary<int, E2RewardData> RewardDict { get; private set; }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public SeasonEvent6DialogInfo()
    {
        // Starts every collection empty so that loops over the lists and RewardDict work before
        // SetDialogInfo; the base info and character data stay null until then.
        this.mMissionMansionHouseInfo = new MissionMansionHouseInfo();
        this.mMissionMansionRoomInfo  = new List<MissionMansionRoomInfo>();
        this.mMissionMansionMissionInfo = new List<MissionMansionMissionInfo>();
        this.mMissionMansionStageInfo = new List<MissionMansionStageInfo>();
        this.mMissionMansionRewardInfo = new MissionMansionRewardInfo();
        this.mMissionMansionSnoopyInfo = new List<MissionMansionSnoopyInfo>();
        this.mMissionMansionScenarioInfo = new List<MissionMansionScenarioInfo>();
        this.RewardDict = new Dictionary<int, E2RewardData>();
    }

    public int GetStarMax(int page)
    {
        return (1);
    }

    public int GetAllTotalStarMax()
    {
        return (1);
    }
    /// <summary>
    /// ダイアログ情報のセット
    /// </summary>
    public void SetDialogInfo(MissionMansionBaseInfo _MissionMansionBaseInfo,
                              MissionMansionHouseInfo _MissionMansionHouseInfo,
                              List<MissionMansionRoomInfo> _MissionMansionRoomInfos,
                              List<MissionMansionMissionInfo> _MissionMansionMissionInfos,
                              List<MissionMansionStageInfo> _MissionMansionStageInfos,
                              MissionMansionRewardInfo _MissionMansionRewardInfo,
                              List<MissionMansionSnoopyInfo> _MissionMansionSnoopyInfos,
                              List<MissionMansionScenarioInfo> _MissionMansionScenarioInfos)
    {
        this.mMissionMansionCharacterData = UnityEngine.Resources.Load<MissionMansionCharacterData>("UI/MissionMansionEvent/MissionMansionCharacterData");
        this.mMissionMansionBaseInfo = _MissionMansionBaseInfo;
        this.mMissionMansionHouseInfo = _MissionMansionHouseInfo;
        this.mMissionMansionRoomInfo = _MissionMansionRoomInfos;
        this.mMissionMansionMissionInfo = _MissionMansionMissionInfos;
        this.mMissionMansionStageInfo = _MissionMansionStageInfos;
        this.mMissionMansionRewardInfo = _MissionMansionRewardInfo;
        this.mMissionMansionSnoopyInfo = _MissionMansionSnoopyInfos;
        this.mMissionMansionScenarioInfo = _MissionMansionScenarioInfos;

        // Cleared first so that a second call leaves no entries from earlier data.
        mMissionMansionMissionInfoDict.Clear();
        foreach(var minfo in mMissionMansionMissionInfo)
        {
            mMissionMansionMissionInfoDict[minfo.id] = minfo;
        }

        mMissionMansionStageInfoDict.Clear();
        foreach(var pinfo in mMissionMansionStageInfo)
        {
            // Stages are keyed by DataID, the id that GetStageInfo and each room's mPuzzleStageIDs
            // use.
            mMissionMansionStageInfoDict[pinfo.DataID] = pinfo;
        }

        mMissionMansionRoomInfoDict.Clear();
        foreach(var rinfo in mMissionMansionRoomInfo)
        {
            mMissionMansionRoomInfoDict[rinfo.id] = rinfo;
        }
        // ミッションキー設定
        foreach (MissionMansionRoomInfo info in mMissionMansionRoomInfo)
        {
            int key = 0;
            // Clears the key list and the three scenario lists so that repeated calls rebuild them
            // instead of appending; the scenario lists are refilled further down by trigger.
            info.mKeys.Clear();
            info.mInRoomScenarios.Clear();
            info.mMissionClearScenarios.Clear();
            info.mCompleteScenarios.Clear();
            for (int j = 0, j_max = info.mMissionRewardUnlockRoomIDs.Count; j < j_max; j++)
            {
                // Each reward slot that unlocks a room gets the next key number and other slots
                // get -1, so keys count only unlocking slots: unlock ids [3, 0, 5] give mKeys [0,
                // -1, 1].
                if (info.mMissionRewardUnlockRoomIDs[j] > 0)
                {
                    info.mKeys.Add(key);
                    key++;
                }
                else
                {
                    info.mKeys.Add(-1);
                }
            }
        }
        // Maps reward ids to rewards; missions refer to rewards through clearRewardID, which the
        // map view looks up here.
        this.RewardDict.Clear();
        foreach (E2RewardData _checker in mMissionMansionRewardInfo.RewardTable)
        {
            RewardDict[_checker.ID] = _checker;
        }

        Dictionary<int, List<MissionMansionScenarioInfo>> dict = new Dictionary<int, List<MissionMansionScenarioInfo>>();
        // SequenceIDでシナリオを分類
        foreach (MissionMansionScenarioInfo _minfo in mMissionMansionScenarioInfo)
        {
            // TryGetValue leaves list null for a new SequenceID, so a list is created; lines keep
            // their order of appearance within each sequence.
            List<MissionMansionScenarioInfo> list = null;
            dict.TryGetValue(_minfo.SequenceID, out list);
            if (list == null) list = new List<MissionMansionScenarioInfo>();
            list.Add(_minfo);
            dict[_minfo.SequenceID] = list;
        }

        // シーケンス生成
        Dictionary<int, MissionMansionScenarioSequence> sequences = new Dictionary<int, MissionMansionScenarioSequence>();
        foreach (var kv in dict)
        {
            MissionMansionScenarioSequence seq = null;
            sequences.TryGetValue(kv.Key, out seq);
            if (seq == null)
            {
                seq = new MissionMansionScenarioSequence();
            }

            seq.SequenceID = kv.Key;
            // A sequence takes its room and trigger from its first line only; later lines with
            // other room or trigger values do not change where it is placed.
            seq.RoomID = kv.Value[0].RoomID;
            seq.Trigger = (MissionMansionScenarioInfo.TRIGGER)kv.Value[0].Trigger;
            seq.words = kv.Value;
            sequences[kv.Key] = seq;
        }

        // シーケンスをトリガー別にセット
        foreach (var kv in sequences)
        {
            // Sequences whose room id has no room are logged as errors and dropped; triggers other
            // than the three below are ignored without a log.
            if (mMissionMansionRoomInfoDict.ContainsKey(kv.Value.RoomID))
            {
                var roomInfo = mMissionMansionRoomInfoDict[kv.Value.RoomID];
                switch (kv.Value.Trigger)
                {
                    case MissionMansionScenarioInfo.TRIGGER.INROOM:
                        roomInfo.mInRoomScenarios.Add(kv.Value);
                        break;
                    case MissionMansionScenarioInfo.TRIGGER.REQUEST_CLEAR:
                        roomInfo.mMissionClearScenarios.Add(kv.Value);
                        break;
                    case MissionMansionScenarioInfo.TRIGGER.COMPLETE:
                        roomInfo.mCompleteScenarios.Add(kv.Value);
                        break;
                }
            }
            else
            {
                JALTAROLog.E(kv.Value.RoomID + " is not exist roomid. Please check scenario data.");
            }
        }

    }

    /// <summary>
    /// ミッションIDでミッションデータ取得
    /// </summary>
    public MissionMansionMissionInfo GetMissionInfo(int _mid)
    {
        // Returns null for an unknown mission id rather than throwing.
        MissionMansionMissionInfo mmi = null;
        mMissionMansionMissionInfoDict.TryGetValue(_mid, out mmi);
        return mmi;
    }

    /// <summary>
    /// DefaultのミッションIDでミッションデータを取得
    /// </summary>
    public MissionMansionMissionInfo GetMissionInfo(int _roomid, int _midx)
    {
        // The room id must exist, since GetRoomInfo returns null for unknown rooms and mMissionIDs
        // is then read from null; _midx must also be inside the room's mission list.
        MissionMansionRoomInfo info = GetRoomInfo(_roomid);
        return GetMissionInfo(info.mMissionIDs[_midx]);
    }

    /// <summary>
    /// ステージIDからステージデータを取得
    /// </summary>
    public MissionMansionStageInfo GetStageInfo(int _stagedataid)
    {
        MissionMansionStageInfo mpi = null;
        mMissionMansionStageInfoDict.TryGetValue(_stagedataid, out mpi);
        return mpi;
    }

    /// <summary>
    /// roomidを指定してステージデータを取得
    /// </summary>
    public MissionMansionStageInfo[] GetRoomStageInfo(int _roomid)
    {
        MissionMansionRoomInfo info = GetRoomInfo(_roomid);
        // The array keeps the order of the room's stage ids; a stage id without stage data leaves
        // a null element.
        MissionMansionStageInfo[] ret = new MissionMansionStageInfo[info.mPuzzleStageIDs.Count];
        for (int i = 0, i_max = info.mPuzzleStageIDs.Count; i < i_max; i++)
        {
            ret[i] = GetStageInfo(info.mPuzzleStageIDs[i]);
        }
        
        return ret;
    }

    /// <summary>
    /// roomidを指定してミッションデータを取得
    /// </summary>
    public MissionMansionMissionInfo[] GetRoomMissionInfos(int _roomid)
    {
        MissionMansionRoomInfo info = GetRoomInfo(_roomid);
        // One entry per mission id in the room, in the room's order, with null where the id is
        // unknown; the map view reads route and reward state from this array.
        MissionMansionMissionInfo[] ret = new MissionMansionMissionInfo[info.mMissionIDs.Count];
        for (int i = 0, i_max = info.mMissionIDs.Count; i < i_max; i++)
        {
            ret[i] = GetMissionInfo(info.mMissionIDs[i]);
        }

        return ret;
    }
    /// <summary>
    /// roomidを指定して部屋情報を取得する
    /// </summary>
    public MissionMansionRoomInfo GetRoomInfo(int _roomid)
    {
        MissionMansionRoomInfo mmri = null;
        mMissionMansionRoomInfoDict.TryGetValue(_roomid, out mmri);
        return (mmri);
    }

    /// <summary>
    /// Looks up _chid in the character table loaded by SetDialogInfo, so that load must have
    /// happened first.
    /// </summary>
    public MissionMansionCharacterData.CharacterData GetCharacterData(int _chid)
    {
        return (this.mMissionMansionCharacterData.mCharacterDatas[_chid]);
    }

    /// <summary>
    /// マップのページ数を取得
    /// </summary>
    public int GetPageMax()
    {
        return (1);
    }
}
