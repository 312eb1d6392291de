/*
 * Groups one bingo sheet's level list with its difficulty, a starting index and an open count. The
 * default constructor gives an empty list, difficulty 1 and FirstIndex -1, which IsValidFirstIndex
 * reports as invalid.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// BingoSheetInfo.json を扱うのに必要なデータを格納したクラス
/// </summary>
public class BingoSheetInfo : BaseEventData<BingoSheetInfo>
{
    public BingoSheetInfo()
    {
        BingoLevelInfoList = new List<BingoLevelInfo>();
        Difficulty = 1;
        FirstIndex = -1;
        OpenNum = 0;
    }

    public BingoSheetInfo(List<BingoLevelInfo> BingoLevelInfoList, int Difficulty, int FirstIndex, int OpenNum)
    {
        this.BingoLevelInfoList = BingoLevelInfoList;
        this.Difficulty = Difficulty;
        this.FirstIndex = FirstIndex;
        this.OpenNum = OpenNum;
    }

    public List<BingoLevelInfo> BingoLevelInfoList { get; set; }
    public int Difficulty { get; set; }
    public int FirstIndex { get; set; }
    public int OpenNum { get; set; }

    /// <summary>
    /// True only when FirstIndex names an existing entry; with 9 levels, 0 to 8 pass while -1 and 9
    /// fail. It needs a non-null list.
    /// </summary>
    public bool IsValidFirstIndex()
    {
        return 0 <= FirstIndex && FirstIndex < BingoLevelInfoList.Count;
    }
}
