/*
 * Describes one seasonal event as shown in its dialog: name, id, period, reward lists, sheet
 * definitions and look. The constructor fills a default sprite name for each skin slot and the
 * text colors. SetDialogInfo then supplies the sheet and reward data, which
 * EventSaveData.ResetEventSaveData and ResetLottery use to size their lists. The helper methods
 * derive grid size, cell counts and star maxima from StageInfoList.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SeasonEventDialogInfo
{
    public string name;
    public int id;
    public string url;
    public string description;
    public DateTime start;
    public DateTime end;
    public Dictionary<EvSkin, string> skin;
    public Dictionary<EvStrCol, Color> str_col;
    public List<LineRewardInfo> LineRewardList;
    public List<StarRewardInfo> StarRewardList;

    public SeasonEventDialogInfo()
    {
        this.name = string.Empty;
        this.id = 0;
        this.url = string.Empty;
        this.description = string.Empty;
        this.start = new DateTime();
        this.end = new DateTime();
        this.StageInfoList = new List<BingoSheetInfo>();
        this.LineRewardList = new List<LineRewardInfo>();
        this.StarRewardList = new List<StarRewardInfo>();
        this.RewardList = new Dictionary<int, E2RewardData>();
        // Default sprite name for each skin slot, stored as strings; some slots share a name, such
        // as EVENT_BUTTON and CLOSE_BUTTON.
        this.skin = new Dictionary<EvSkin, string>(){
            { EvSkin.EVENT_BUTTON, "2" },
            { EvSkin.EVENT_BUTTON_TODAY, "16" },
            { EvSkin.CELL_CLOSE, "30" },
            { EvSkin.CELL_OPEN, "26" },
            { EvSkin.CELL_SELECT, "25" },
            { EvSkin.DIALOG_BG_A, "27" },
            { EvSkin.DIALOG_BG_B, "121" },
            { EvSkin.DIALOG_BG_C, "122" },
            { EvSkin.DIALOG_BG_D, "123" },
            { EvSkin.DIALOG_BG_E, "124" },
            { EvSkin.DIALOG_TODAY, "15" },
            { EvSkin.STAR_CLOSE, "4" },
            { EvSkin.STAR_OPEN, "5" },
            { EvSkin.TITLE, "29" },
            { EvSkin.HOW_TO_BUTTON, "3" },
            { EvSkin.CLOSE_BUTTON, "2" },
            { EvSkin.BINGO_BUTTON, "72" },
            { EvSkin.BINGO_BUTTON_FREE, "114" },
            { EvSkin.BINGO_BUTTON_INFINITE, "131" },
            { EvSkin.DESCRIPTION_BG, "6" },
            { EvSkin.REWARD_BG, "115" },
            { EvSkin.STAR_COMP_MSG, "14" },
            { EvSkin.BINGO_COMP_MSG, "7" },
            { EvSkin.BINGO_MSG, "8" },
            { EvSkin.CLEAR_MSG, "9" },
            { EvSkin.REACH_MSG, "10" },
            { EvSkin.BINGO_LAMP, "11" },
            { EvSkin.CELL_BLINK, "12" },
            { EvSkin.CELL_SHINE, "13" },
            { EvSkin.CELL_CLOSE_1, "17" },
            { EvSkin.CELL_CLOSE_2, "19" },
            { EvSkin.CELL_CLOSE_3, "21" },
            { EvSkin.CELL_CLOSE_4, "23" },
            { EvSkin.CELL_CLOSE_5, "25" },
            { EvSkin.RESULT_BOARD, "42" },
            { EvSkin.RESULT_STAR, "44" },
            { EvSkin.BACKGROUNDA, "143" },
            { EvSkin.BACKGROUNDB, "84" },
            { EvSkin.BINGOMACHINE, "83" },
            { EvSkin.BINGO_BORD, "1" },
        };
        // Default text colors; STAR_COUNT uses the shared message color from Def, the rest are
        // white.
        this.str_col = new Dictionary<EvStrCol, Color>(){
            { EvStrCol.BINGO_NUM_CLOSE, Color.white},
            { EvStrCol.BINGO_NUM_OPEN, Color.white },
            { EvStrCol.STAR_COUNT, Def.DEFAULT_MESSAGE_COLOR },
            { EvStrCol.DESCRIPTION, Color.white },
        };
    }
    /// <summary>
    /// Sheet definitions, one per page; each entry's BingoLevelInfoList gives that sheet's cells in
    /// the order EventSaveData stores them.
    /// </summary>
    public List<BingoSheetInfo> StageInfoList { get; private set; }
    public Dictionary<int, E2RewardData> RewardList { get; private set; }

    /// <summary>
    /// Grid side as the truncated square root of the level count, the same rule EventSaveData
    /// applies to saved cells: 9 gives 3 and 25 gives 5.
    /// </summary>
    public int GetBingoSize(int pageNum)
    {
        return (int)Mathf.Sqrt((float)GetStageNum(pageNum));
    }

    public int GetStageNum(int pageNum)
    {
        return this.StageInfoList[pageNum].BingoLevelInfoList.Count;
    }

    public int GetStarMax(int page)
    {
        // Three stars per level: a 9-level sheet allows 27, matching the threshold in
        // EventSaveData.GetStarCompFlag.
        return this.StageInfoList[page].BingoLevelInfoList.Count * 3;
    }

    /// <summary>
    /// Sum of GetStarMax over all sheets; e.g. two 9-level sheets give 54, and no sheets give 0.
    /// </summary>
    public int GetAllTotalStarMax()
    {
        int starMax = 0;
        for (int i = 0; i < this.StageInfoList.Count; i++)
        {
            starMax += GetStarMax(i);
        }
        return starMax;
    }

    /// <summary>
    /// Stores the given references as they are, so later changes made through the caller's lists
    /// show up here. Name, id, period, skin and colors are left unchanged.
    /// </summary>
    public void SetDialogInfo(List<BingoSheetInfo> StageInfoList,
                              List<LineRewardInfo> LineRewardList,
                              List<StarRewardInfo> StarRewardList,
                              Dictionary<int, E2RewardData> RewardList)
    {
        this.StageInfoList = StageInfoList;
        this.LineRewardList = LineRewardList;
        this.StarRewardList = StarRewardList;
        this.RewardList = RewardList;
    }

    public int GetPageMax()
    {
        return this.StageInfoList.Count;
    }

}
