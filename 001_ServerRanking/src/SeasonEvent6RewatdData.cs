/*
 * Plain holder for one reward list entry; Set overwrites all eight fields at once, so an entry
 * reused for another reward keeps no earlier values, and bStamped starts false.
 */
using UnityEngine;

public class SeasonEvent6RewatdData : ListItem
{
    public bool bStamped = false;
    public GiftKind giftkind;
    public int itemKind;
    public int itemId;
    public int itemNum;
    public int partnerIndex;
    public int unlockIndex;
    public int cookieNum;

    //コンストラクタ
    public SeasonEvent6RewatdData()
    {
    }

    public void Set(bool bStamped, GiftKind giftkind, int itemKind, int itemId, int itemNum, int partnerIndex, int unlockIndex, int cookieNum)
    {
        this.bStamped = bStamped;
        this.giftkind = giftkind;
        this.itemKind = itemKind;
        this.itemId = itemId;
        this.itemNum = itemNum;
        this.partnerIndex = partnerIndex;
        this.unlockIndex = unlockIndex;
        this.cookieNum = cookieNum;
    }
}
