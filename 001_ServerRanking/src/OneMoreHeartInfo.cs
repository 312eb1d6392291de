/*
 * Plain container of four integer settings, all set to zero by the constructor.
 */
using UnityEngine;

/// <summary>
/// OneMoreHeartInfo.json を扱うのに必要なデータを格納したクラス
/// </summary>
public class OneMoreHeartInfo : BaseEventData<OneMoreHeartInfo>
{
    public OneMoreHeartInfo()
    {
        FirstPer = 0;
        InterVal = 0;
        Per = 0;
        LimitNum = 0;
    }

    public int FirstPer { get; set; }

    public int InterVal { get; set; }

    public int Per { get; set; }

    public int LimitNum { get; set; }
}
