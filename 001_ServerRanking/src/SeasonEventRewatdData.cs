/*
 * Holds one reward entry for a list: stamp state, gift kind, item kind, item id and count, and two
 * index values, all as public fields.
 */
using UnityEngine;

public class SeasonEventRewatdData : ListItem
{
    public bool bStamped; //スタンプされているか
    public GiftKind giftkind;
    public int itemKind;
    public int itemId;
    public int itemNum;
    public int partnerIndex;
    public int unlockIndex;



    public SeasonEventRewatdData()
    {
    }
    /// <summary>
    /// Overwrites every field at once; the empty constructor leaves them at their type defaults.
    /// </summary>
    public void Set(bool bStamped, GiftKind giftkind, int itemKind, int itemId, int itemNum, int partnerIndex, int unlockIndex)
    {
        this.bStamped = bStamped;
        this.giftkind = giftkind;
        this.itemKind = itemKind;
        this.itemId = itemId;
        this.itemNum = itemNum;
        this.partnerIndex = partnerIndex;
        this.unlockIndex = unlockIndex;
    }
}
