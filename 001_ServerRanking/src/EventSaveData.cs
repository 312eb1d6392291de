/*
 * Keeps one player's progress in a seasonal bingo event: a list of sheets (pages), each a flat
 * list of square-grid cells, plus reward flags, per-sheet roulette results, tutorial flags and a
 * snapshot of the last play. ResetEventSaveData builds the structure from a SeasonEventDialogInfo.
 * SetPlayInfo must run before SetClearInfo, since a clear is written to the cell it recorded.
 * Bingo lines are counted from open cells through GetResultInfo, which the line queries share.
 * Serialize and Deserialize use one fixed field order, and the read path branches on a stored
 * version number.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/*
 * セーブデータクラス
 * ページ（データ構造）
 * アンロック数
 * 
 */
public class EventSaveData
{
    /// <summary>
    /// Outcome of the last recorded play; InitWork, SetPlayInfo and SetPlayCanSelInfo reset it to
    /// NONE.
    /// </summary>
    public enum PLAY_RESULT
    {
        NONE = 0,
        WON,
        LOST
    }

    /// <summary>
    /// Cast to int and used as the keys of CompleteTutorials.
    /// </summary>
    public enum TUTORIAL_INDEX
    {
        FIRSTLOSE = 0,
        SHEETSELECT,
        PUZZLERULE,
        MAXNUM,
    }

    /// <summary>
    /// Starts with no sheets: StageData stays empty until ResetEventSaveData or Deserialize fills
    /// it, so page-indexed queries on a fresh object throw from the list indexer.
    /// </summary>
    public EventSaveData()
    {
        this.ID = 0;
        this.PlayablePage = 0;
        this.StageData = new List<List<EventCellSaveData>>();    // ブロックデータ配列
        this.LineGift = new List<bool>();                      // ビンゴ報酬フラグ配列
        this.StarGift = new List<bool>();                      // スター報酬フラグ配列
        // Both lottery fields start at -1, the same value LotteryIndexs holds for a sheet with no
        // result.
        this.LotteryIndex = -1;
        this.LotterySheet = -1;
        this.LastStarCompFlag = false;
        this.LastPlayFlag = false;                      //周り込み対策用　前のステージ演出確認フラグ
        this.LastOpenflag = false;
        this.LastPlayLevel = 0;
        this.LastPlayPage = 0;
        this.LastPlayStageNo = 0;
        this.LastBingoNum = 0;
        this.CompleteTutorials = new Dictionary<int, bool>();   //チュートリアル終了フラグ
        this.LotteryIndexs = new List<int>();					// ルーレットの結果配列

        this.InitWork();
    }

    public int ID { get; private set; }
    public int PlayablePage { get; private set; }
    /// <summary>
    /// Outer index is the sheet (page); inner index is the cell within that sheet in row-major
    /// order, as GetResultInfo reads it.
    /// </summary>
    public List<List<EventCellSaveData>> StageData { get; private set; }
    public List<bool> LineGift { get; private set; }
    public List<bool> StarGift { get; private set; }
    public int LotteryIndex { get; private set; }
    public int LotterySheet { get; private set; }
    /// <summary>
    /// Whether the played sheet already had full stars before the play, captured by SetPlayInfo.
    /// </summary>
    public bool LastStarCompFlag { get; private set; }
    public bool LastPlayFlag { get; private set; }
    /// <summary>
    /// Set by SetClearInfo when the cleared cell was closed before; only ResetLastOpenFlag or a
    /// reset clears it.
    /// </summary>
    public bool LastOpenflag { get; private set; }
    public int LastPlayLevel { get; private set; }
    public int LastPlayPage { get; private set; }
    public int LastPlayStageNo { get; private set; } //プレイしたステージ番号
    /// <summary>
    /// Total bingo lines over all sheets just before the last play.
    /// </summary>
    public int LastBingoNum { get; private set; }
    /// <summary>
    /// Only keys mapped to true are written by Serialize; a missing key reads as not completed.
    /// </summary>
    public Dictionary<int, bool> CompleteTutorials { get; private set; }
    /// <summary>
    /// One entry per sheet: the chosen cell index, or -1 while undecided.
    /// </summary>
    public List<int> LotteryIndexs { get; private set; }

    public PLAY_RESULT LastPlayResult { get; private set; }

    /// <summary>
    /// Clears the one piece of state that is never saved; it runs at construction, on reset and
    /// after loading, so a loaded object always reports NONE.
    /// </summary>
    private void InitWork()
    {
        this.LastPlayResult = PLAY_RESULT.NONE;
    }

    /// <summary>
    /// Returns false when page or index is at or beyond the stored counts; otherwise the given
    /// object replaces the old one instead of merging with it.
    /// </summary>
    public bool UpdateStageData(EventCellSaveData ecsd, int page, int index)
    {
        if (page >= this.StageData.Count || index >= this.StageData[page].Count)
        {
            return false;
        }

        this.StageData[page][index] = ecsd;
        return true;
    }

    /// <summary>
    /// Applies a win to the cell recorded by SetPlayInfo (LastPlayPage, LastPlayLevel), so
    /// SetPlayInfo must run first. UpdateData keeps star and score as maxima and opens the cell.
    /// </summary>
    public bool SetClearInfo(int Star, int Score)
    {
        if (this.StageData == null)
            return false;
        if (this.StageData[this.LastPlayPage][this.LastPlayLevel] == null)
            return false;

        //クリアステージの情報を保存
        if (!this.StageData[this.LastPlayPage][this.LastPlayLevel].Open)
        {
            //前の状態でのオープン状態のデータがなかったらフラグを立てる
            this.LastOpenflag = true;
        }
        this.StageData[this.LastPlayPage][this.LastPlayLevel].UpdateData(Star, Score);

        this.LastPlayResult = PLAY_RESULT.WON;

        return true;
    }

    /// <summary>
    /// Records a loss only; no cell data changes.
    /// </summary>
    public bool SetLoseInfo()
    {
        this.LastPlayResult = PLAY_RESULT.LOST;

        return true;
    }

    /// <summary>
    /// Call before the play starts. The star-complete flag and total bingo count are read here,
    /// before SetClearInfo opens a cell, so they describe the earlier state. Stage is the cell
    /// index within the page; StageNo is kept separately.
    /// </summary>
    public void SetPlayInfo(int Page, int Stage, int StageNo)
    {
        //プレイ前の状態でのスター数の記録
        this.LastStarCompFlag = this.GetStarCompFlag(Page);

        this.LastBingoNum = this.GetAllBingoNum();

        this.LastPlayFlag = true;
        this.LastPlayPage = Page;
        this.LastPlayLevel = Stage;
        this.LastPlayStageNo = StageNo;
        this.LastPlayResult = PLAY_RESULT.NONE;
    }

    /// <summary>
    /// Clears the pending-play marker without touching the recorded page, level or stage number.
    /// </summary>
    public void SetPlayCanSelInfo()
    {
        this.LastPlayFlag = false;
        this.LastPlayResult = PLAY_RESULT.NONE;
    }

    /// <summary>
    /// Only moves PlayablePage forward: a value equal to or below the current one returns false and
    /// changes nothing. E.g. with current 2, a request of 2 or 1 gives false and a request of 3
    /// gives true.
    /// </summary>
    public bool UpdatePlayData(int PlayablePage)
    {
        if (this.PlayablePage > PlayablePage || this.PlayablePage == PlayablePage)
        {
            return false;
        }

        this.PlayablePage = PlayablePage;
        return true;
    }

    /// <summary>
    /// True when the page's stars reach three per cell; e.g. 9 cells need 27. An empty page gives 0
    /// &lt; 0, which is false, so it counts as complete.
    /// </summary>
    public bool GetStarCompFlag(int page)
    {
        if (this.GetPageTotalStar(page) < this.StageData[page].Count * 3)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Sums Star over every cell of every sheet.
    /// </summary>
    public int GetAllTotalStar()
    {
        int star = 0;
        foreach (var page in this.StageData)
        {
            foreach (var cell in page)
            {
                star += cell.Star;
            }
        }
        return star;

    }

    public int GetPageTotalStar(int page)
    {
        int star = 0;
        foreach (var cell in this.StageData[page])
        {
            star += cell.Star;
        }
        return star;

    }

    /// <summary>
    /// Side length of the grid as the truncated square root of the cell count: 9 cells give 3, 16
    /// give 4, and 10 also give 3.
    /// </summary>
    private int GetBingoSize(int page_num)
    {
        return (int)Mathf.Sqrt((float)this.StageData[page_num].Count);
    }

    public int GetAllBingoNum()
    {
        int all_num = 0;
        for (int i = 0; i < this.StageData.Count; i++)
        {
            all_num += GetBingoNum(i);
        }
        return all_num;
    }

    /// <summary>
    /// Each sheet contributes size rows, size columns and two diagonals; a 3x3 sheet gives 3*2+2 =
    /// 8, so two 3x3 sheets give 16.
    /// </summary>
    public int GetAllBingoMax()
    {
        int all_num = 0;
        for (int i = 0; i < this.StageData.Count; i++)
        {
            all_num += (GetBingoSize(i) * 2) + 2;
        }
        return all_num;
    }

    /// <summary>
    /// Counts lines from GetResultInfo whose open-cell count equals the side length, that is, fully
    /// open rows, columns and diagonals.
    /// </summary>
    public int GetBingoNum(int page_num)
    {
        List<List<int>> all = this.GetResultInfo(page_num);
        int size = GetBingoSize(page_num);
        int bingo = 0;
        foreach (var v in all)
        {
            if (v.Count == size)
            {
                bingo++;
            }
        }
        return bingo;
    }

    /// <summary>
    /// Counts lines that are full or one cell short; on a 3x3 sheet any line with 2 or 3 open cells
    /// counts.
    /// </summary>
    public int GetReachOrBingoNum(int page_num)
    {
        List<List<int>> all = this.GetResultInfo(page_num);
        int size = GetBingoSize(page_num);
        int bingo = 0;
        foreach (var v in all)
        {
            if (v.Count >= size - 1)
            {
                bingo++;
            }
        }
        return bingo;
    }

    /// <summary>
    /// Returns the positions, in GetResultInfo's line list, of complete lines that include cell
    /// clear_no: rows come first, then columns, then the two diagonals. A cell appears in a line
    /// only once it is open, so this is meaningful after SetClearInfo.
    /// </summary>
    public List<int> GetBingoLine(int page_num, int clear_no)
    {//クリアしたときのビンゴ計算
        List<List<int>> all = this.GetResultInfo(page_num);
        int size = GetBingoSize(page_num);
        List<int> clear_line = new List<int>();
        for (int i = 0; i < all.Count; i++)
        {
            if (all[i].Count != size)
            {
                continue;
            }
            if (all[i].IndexOf(clear_no) < 0)
            {
                continue;
            }
            clear_line.Add(i);
        }
        return clear_line;
    }

    /// <summary>
    /// Unlike GetBingoLine, this returns the cell index lists themselves, for lines exactly one
    /// open cell short that include clear_no.
    /// </summary>
    public List<List<int>> GetReachLine(int page_num, int clear_no)
    {//クリアしたときのリーチ計算
        List<List<int>> all = this.GetResultInfo(page_num);
        int size = GetBingoSize(page_num);
        List<List<int>> reach_line = new List<List<int>>();
        for (int i = 0; i < all.Count; i++)
        {
            if (all[i].Count != size - 1)
            {
                continue;
            }
            if (all[i].IndexOf(clear_no) < 0)
            {
                continue;
            }
            reach_line.Add(all[i]);
        }
        return reach_line;
    }


    /// <summary>
    /// Builds 2*size+2 lists of open cell indexes. Lists 0..size-1 are rows, size..2*size-1 are
    /// columns, 2*size is the main diagonal and 2*size+1 is the anti-diagonal. Closed cells are
    /// skipped.
    /// </summary>
    public List<List<int>> GetResultInfo(int page_num)
    {//各ライン（行・列・斜め）ごとのオープン済みセル
        List<List<int>> return_list = new List<List<int>>();
        int size = GetBingoSize(page_num);
        for (int i = 0; i < (size + 1) * 2; i++)
        {
            List<int> list = new List<int>();
            return_list.Add(list);
        }
        for (int i = 0; i < this.StageData[page_num].Count; i++)
        {
            if (!this.StageData[page_num][i].Open)
            {
                continue;
            }
            // Row is i / size and column is i % size; with size 3, cell 5 is row 1 (list 1) and
            // column 2 (list 5).
            return_list[i / size].Add(i);
            return_list[size + (i % size)].Add(i);
            // Main diagonal when row equals column: with size 3, cells 0, 4 and 8.
            if (i / size == (i % size))
            {
                return_list[size * 2].Add(i);
            }
            // Anti-diagonal when row + column = size - 1: with size 3, cells 2, 4 and 6. The
            // centre cell 4 lands in both diagonals.
            if (i / size == (size - 1 - i % size))
            {
                return_list[size * 2 + 1].Add(i);
            }
        }
        return return_list;
    }

    /// <summary>
    /// 完了しているシート数を返す
    /// </summary>
    /// <returns></returns>
    public int GetCompleteSheet()
    {
        int count = 0;

        // A sheet counts only if every cell is open; an empty sheet counts as complete because the
        // inner loop never clears the flag.
        foreach (var outer in this.StageData)
        {
            bool isCompleteSheet = true;

            foreach (var inner in outer)
            {
                if (!inner.Open)
                {
                    isCompleteSheet = false;
                    break;
                }
            }

            if (isCompleteSheet)
            {
                count += 1;
            }
        }

        return (count);
    }

    /// <summary>
    /// 指定したシートが完了しているか
    /// </summary>
    /// <param name="page"></param>
    /// <returns></returns>
    public bool IsCompleteSheet(int page)
    {
        bool isCompleteSheet = true;
        // Same rule as GetCompleteSheet for one sheet: it stops at the first closed cell, and an
        // empty sheet returns true.
        foreach (var inner in this.StageData[page])
        {
            if (!inner.Open)
            {
                isCompleteSheet = false;
                break;
            }
        }

        return (isCompleteSheet);
    }
    /// <summary>
    /// 指定したシートが開いているか。
    /// </summary>
    /// <param name="page"></param>
    /// <returns></returns>
    public bool IsOpenSheet(int page)
    {
        // Sheets 0 through PlayablePage are open; with PlayablePage 2, pages 0, 1 and 2 return
        // true.
        return (page <= PlayablePage);
    }

    public bool IsLottterySheet(int pageNum)
    {//ルーレットの結果が決まっているシートかどうか
        // Same test as IsLotteryStageDecided: a non-negative entry means a result exists.
        return (this.LotteryIndexs[pageNum] >= 0);
    }

    public int GetLotteryStageIndex(int page)
    {
        return (this.LotteryIndexs[page]);
    }

    public bool IsLotteryStageDecided(int page)
    {
        return this.LotteryIndexs[page] >= 0;
    }

    public bool IsRotteryStage(int page, int inde)
    {
        // True when the stored lottery cell for the page equals inde; an undecided page (-1)
        // matches only -1.
        return (this.LotteryIndexs[page] == inde);
    }

    public void SetLotteryStage(int page, int index)
    {
        // Overwrites the entry; the list must already hold an entry for page, which ResetLottery,
        // ResetEventSaveData or Deserialize provide.
        this.LotteryIndexs[page] = index;
    }


    /// <summary>
    /// Replaces the list with one -1 per sheet in di.StageInfoList, clearing every roulette result.
    /// </summary>
    public void ResetLottery(SeasonEventDialogInfo di)
    {
        LotteryIndexs = new List<int>();
        for (int i = 0; i < di.StageInfoList.Count; i++)
        {
            this.LotteryIndexs.Add(-1);
        }
    }

    public bool IsTutorialCompleted(TUTORIAL_INDEX index)
    {
        bool outCompleted;

        // A key that was never set reads as false.
        if (this.CompleteTutorials.TryGetValue((int)index, out outCompleted))
        {
            return (outCompleted);
        }
        else
        {
            return (false);
        }
    }

    public void TutorialComplete(TUTORIAL_INDEX index)
    {
        this.CompleteTutorials[(int)index] = true;
    }

    /// <summary>
    /// Rebuilds all saved state from the event definition: one sheet per StageInfoList entry and
    /// one closed, zero-star cell per level. Each cell's Index is j + 1 (so cell 0 gets Index 1)
    /// and its Stage comes from the level's StageNum. Reward flag lists are sized to the reward
    /// lists, and tutorials are cleared too.
    /// </summary>
    public void ResetEventSaveData(SeasonEventDialogInfo di)
    {
        ID = di.id;
        PlayablePage = 0;
        StageData = new List<List<EventCellSaveData>>();    // ブロックデータ配列
        for (int i = 0; i < di.StageInfoList.Count; i++)
        {
            List<EventCellSaveData> list = new List<EventCellSaveData>();
            for (int j = 0; j < di.StageInfoList[i].BingoLevelInfoList.Count; j++)
            {
                EventCellSaveData ecsd = new EventCellSaveData(j + 1, di.StageInfoList[i].BingoLevelInfoList[j].StageNum, false, 0, 0);
                list.Add(ecsd);
            }
            StageData.Add(list);
        }
        LineGift = new List<bool>();                      // ビンゴ報酬フラグ配列
        for (int i = 0; i < di.LineRewardList.Count; i++)
        {
            LineGift.Add(false);
        }
        StarGift = new List<bool>();                      // スター報酬フラグ配列
        for (int i = 0; i < di.StarRewardList.Count; i++)
        {
            StarGift.Add(false);
        }
        LotteryIndex = -1;
        LotterySheet = -1;
        LastStarCompFlag = false;
        LastPlayFlag = false;                      //周り込み対策用　前のステージ演出確認フラグ
        LastOpenflag = false;
        LastPlayLevel = 0;
        LastPlayPage = 0;
        LastPlayStageNo = 0;
        LastBingoNum = 0;
        CompleteTutorials = new Dictionary<int, bool>();   //チュートリアル終了フラグ
        LotteryIndexs = new List<int>();
        for (int i = 0; i < di.StageInfoList.Count; i++)
        {
            this.LotteryIndexs.Add(-1);
        }

        InitWork();
    }

    public void ResetLastOpenFlag()
    {
        LastOpenflag = false;
    }

    public void ResetLastPlayFlag()
    {
        LastPlayFlag = false;
    }

    //保存処理
    public void Serialize(JALTAROBinaryWriter data)
    {
        //Versionを識別できるように多少の記録を残しておかねばならない
        data.WriteShort(1560);
        // Deserialize compares this value with 1150, 1220 and 1280, so it must stay at or above
        // 1280 for every section to be read back.
        data.WriteInt(ID);

        //カスタムデータ↓↓
        data.WriteInt(PlayablePage);

        data.WriteInt(StageData.Count);
        foreach (var BlockGroup in StageData)
        {

            //cellの所得
            data.WriteInt(BlockGroup.Count);
            foreach (var Stage in BlockGroup)
            {
                data.WriteInt(Stage.Index);
                data.WriteInt(Stage.Stage);
                data.WriteBool(Stage.Open);
                data.WriteInt(Stage.Star);
                data.WriteInt(Stage.Score);
            }
        }

        //LineGiftの所得
        data.WriteInt(LineGift.Count);
        foreach (var line in LineGift)
        {
            data.WriteBool(line);
        }
        //StarGiftの所得
        data.WriteInt(StarGift.Count);
        foreach (var star in StarGift)
        {
            data.WriteBool(star);
        }

        data.WriteInt(LotterySheet);
        data.WriteInt(LotteryIndex);
        data.WriteBool(LastStarCompFlag);
        data.WriteBool(LastPlayFlag);
        data.WriteBool(LastOpenflag);
        data.WriteInt(LastPlayLevel);
        data.WriteInt(LastPlayPage);
        data.WriteInt(LastPlayStageNo);
        data.WriteInt(LastBingoNum);

        //チュートリアル終了フラグ
        short num = 0;
        // Only true entries are written, so the count is taken in a separate pass first; the keys
        // follow without values and load back as true.
        foreach (KeyValuePair<int, bool> keyValue in this.CompleteTutorials)
        {
            if (keyValue.Value)
            {
                num += 1;
            }
        }
        data.WriteShort(num);

        foreach (KeyValuePair<int, bool> keyValue in this.CompleteTutorials)
        {
            if (keyValue.Value)
            {
                data.WriteInt(keyValue.Key);
            }
        }


        // Count first, then each sheet's roulette result, -1 included.
        data.WriteInt(LotteryIndexs.Count);
        foreach (int _lotteryIndex in LotteryIndexs)
        {
            data.WriteInt(_lotteryIndex);
        }
    }


    /// <summary>
    /// Reads the layout written by Serialize. Saves at version 1150 or later carry all sheets and
    /// the last-play fields. Older saves hold a single sheet whose cells store open, star, score
    /// and index in that order with no stage number, so Stage is set to 0 and the last-play fields
    /// keep their constructor defaults.
    /// </summary>
    public static EventSaveData Deserialize(JALTAROBinaryReader data, int reqVersion)
    {
        JALTAROLog.I("Event2SaveData Deserialize 0");

        EventSaveData _v = new EventSaveData();
        // Version is read before ID, matching the order Serialize writes them.
        short _saveversion = data.ReadShort();
        _v.ID = data.ReadInt();
        // Custom↓
        if (_saveversion >= 1150)
        {
            _v.PlayablePage = data.ReadInt();

            //StageData
            int num1 = data.ReadInt();
            for (int i = 0; i < num1; i++)
            {
                int num2 = data.ReadInt();
                List<EventCellSaveData> BorcList = new List<EventCellSaveData>();
                for (int j = 0; j < num2; j++)
                {
                    int index = data.ReadInt();
                    int stage = data.ReadInt();
                    bool open = data.ReadBool();
                    int star = data.ReadInt();
                    int hiscore = data.ReadInt();

                    EventCellSaveData cell = new EventCellSaveData(index, stage, open, star, hiscore);
                    BorcList.Add(cell);
                }
                _v.StageData.Add(BorcList);
            }
            //ギフトの所得　LineGift
            int num3 = data.ReadInt();
            for (int i = 0; i < num3; i++)
            {
                bool line = data.ReadBool();
                _v.LineGift.Add(line);
            }
            // StarGift
            int num4 = data.ReadInt();
            for (int i = 0; i < num4; i++)
            {
                bool star = data.ReadBool();
                _v.StarGift.Add(star);
            }

            _v.LotterySheet = data.ReadInt();
            _v.LotteryIndex = data.ReadInt();
            _v.LastStarCompFlag = data.ReadBool();
            _v.LastPlayFlag = data.ReadBool();
            _v.LastOpenflag = data.ReadBool();
            _v.LastPlayLevel = data.ReadInt();
            _v.LastPlayPage = data.ReadInt();
            _v.LastPlayStageNo = data.ReadInt();
            _v.LastBingoNum = data.ReadInt();
        }
        else
        {
            List<EventCellSaveData> BorcList = new List<EventCellSaveData>();
            int num1 = data.ReadInt();
            for (int i = 0; i < num1; i++)
            {
                bool open = data.ReadBool();
                int star = data.ReadInt();
                int hiscore = data.ReadInt();
                int index = data.ReadInt();

                EventCellSaveData cell = new EventCellSaveData(index, 0, open, star, hiscore);
                BorcList.Add(cell);
            }
            _v.StageData.Add(BorcList);

            //ギフトの所得
            int num2 = data.ReadInt();
            for (int i = 0; i < num2; i++)
            {
                bool line = data.ReadBool();
                _v.LineGift.Add(line);
            }
            // StarGift
            int num3 = data.ReadInt();
            for (int i = 0; i < num3; i++)
            {
                bool star = data.ReadBool();
                _v.StarGift.Add(star);
            }
        }
        // Tutorial flags exist only from 1220; earlier saves get an empty map, so every tutorial
        // reads as not completed.
        if (_saveversion >= 1220)
        {
            _v.CompleteTutorials = new Dictionary<int, bool>();   //チュートリアル終了フラグ
            short tipNum = data.ReadShort();
            for (int i = 0; i < tipNum; i++)
            {
                int key = data.ReadInt();
                _v.CompleteTutorials[key] = true;
            }
        }
        else
        {
            _v.CompleteTutorials = new Dictionary<int, bool>();   //チュートリアル終了フラグ
        }

        // From 1280 the roulette list is read as stored; earlier saves get one -1 per loaded
        // sheet, so each page has an entry for the lottery lookups.
        if (_saveversion >= 1280)
        {
            int n = data.ReadInt();
            for (int i = 0; i < n; i++)
            {
                int lottryIndex = data.ReadInt();
                _v.LotteryIndexs.Add(lottryIndex);
            }
        }
        else
        {
            _v.LotteryIndexs = new List<int>();   // ルーレットの結果配列
            for (int i = 0; i < _v.StageData.Count; i++)
            {
                _v.LotteryIndexs.Add(-1);
            }

        }


        _v.InitWork();
        return _v;
    }


    /// <summary>
    /// Debug fill from an event definition. Cells on sheets before page, and on sheet page up to
    /// and including index level, are opened with the given star count and score 100000; the rest
    /// stay closed. With the default page of int.MaxValue every cell is opened. Unlike
    /// ResetEventSaveData, cell Index comes from each level's ID.
    /// </summary>
    public void debugSetAllClear(SeasonEventInfo sei, int page = int.MaxValue, int level = 9, int star = 3)
    {
        ID = sei.eventBaseInfo.Id;
        PlayablePage = 0;

        StageData = new List<List<EventCellSaveData>>();    // ブロックデータ配列
        LineGift = new List<bool>();                      // ビンゴ報酬フラグ配列
        StarGift = new List<bool>();                      // スター報酬フラグ配列
        LotterySheet = -1;
        LotteryIndex = -1;
        LastStarCompFlag = false;
        LastPlayFlag = false;                      //周り込み対策用　前のステージ演出確認フラグ
        LastOpenflag = false;
        LastPlayLevel = 0;
        LastPlayPage = 0;
        LastPlayStageNo = 0;
        LastBingoNum = 0;

        for (int i = 0; i < sei.bingoSheetInfo.Count; i++)
        {
            List<EventCellSaveData> tempStageData = new List<EventCellSaveData>();
            for (int j = 0; j < sei.bingoSheetInfo[i].BingoLevelInfoList.Count; j++)
            {
                if ((i > page) || ((i == page) && (j > level)))
                {
                    EventCellSaveData ecsd = new EventCellSaveData(sei.bingoSheetInfo[i].BingoLevelInfoList[j].ID, sei.bingoSheetInfo[i].BingoLevelInfoList[j].StageNum, false, 0, 0);
                    tempStageData.Add(ecsd);
                }
                else
                {
                    EventCellSaveData ecsd = new EventCellSaveData(sei.bingoSheetInfo[i].BingoLevelInfoList[j].ID, sei.bingoSheetInfo[i].BingoLevelInfoList[j].StageNum, true, star, 100000);
                    tempStageData.Add(ecsd);
                }
            }
            StageData.Add(tempStageData);
        }
        for (int i = 0; i < sei.StarRewardList.Count; i++)
        {
            StarGift.Add(false);
        }
        for (int i = 0; i < sei.LineRewardList.Count; i++)
        {
            LineGift.Add(false);
        }

        // The bingo total is taken after the cells are filled. Each sheet whose OpenNum is at most
        // that total gets level as its lottery entry, and PlayablePage ends at the last such sheet
        // in list order; others get -1. E.g. bingoNum 5 with OpenNum 0, 3, 8 gives PlayablePage 1
        // and entries level, level, -1.
        int bingoNum = GetAllBingoNum();
        LotteryIndexs = new List<int>();   // ルーレットの結果配列
        for (int i = 0; i < sei.bingoSheetInfo.Count; i++)
        {
            if (bingoNum >= sei.bingoSheetInfo[i].OpenNum)
            {
                PlayablePage = i;
                this.LotteryIndexs.Add(level);
            }
            else
            {
                this.LotteryIndexs.Add(-1);
            }
        }
    }
}
