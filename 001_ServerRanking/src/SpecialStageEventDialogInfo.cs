/*
 * Holds what a dialog shows about one special stage event: its name, ID, URL, description, start
 * and end times, plus the stage info and a reward list keyed by int. The constructor fills every
 * member with an empty value, and SetDialogInfo later swaps in the stage info and reward list
 * together.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Dialogに表示するスペシャルステージイベントの情報
/// </summary>
public class SpecialStageEventDialogInfo
{
    //イベント名
    public string Name;
    //イベントID
    public int ID;
    //URL
    public string URL;
    //説明
    public string Description;
    //開始日時
    public DateTime Start;
    //終了日時
    public DateTime End;

    public SpecialStageEventDialogInfo()
    {
        Name = string.Empty;
        ID = 0;
        URL = string.Empty;
        Description = string.Empty;
        // A parameterless DateTime is DateTime.MinValue, which stands for an unset start or end.
        Start = new DateTime();
        End = new DateTime();

        SpecialStageInfo = new SpecialStageEventInfo();
        RewardList = new Dictionary<int, E2RewardData>();
    }

    /// <summary>
    /// スペシャルステージの情報
    /// </summary>
    public SpecialStageEventInfo SpecialStageInfo { get; private set; }

    /// <summary>
    /// イベントボーナスの報酬リスト
    /// </summary>
    public Dictionary<int, E2RewardData> RewardList { get; private set; }

    /// <summary>
    /// ダイアログに表示する情報を設定
    /// </summary>
    public void SetDialogInfo(SpecialStageEventInfo info, Dictionary<int, E2RewardData> RewardList)
    {
        SpecialStageInfo = info;
        // The parameter shares the property's name, so this. is needed; the caller's dictionary
        // reference is stored, not copied.
        this.RewardList = RewardList;
    }
}
