/*
 * Read-only prize record: codes, item IDs, order, remaining count, store version, and a start
 * time. The end time can be absent.
 */
using System;

public interface IPrizeData
{
    int PrizeCode { get; }
    int PrizeItemID { get; }
    int OriginItemID { get; } //当選したもともとのアイテム id
    int Order { get; }
    int RemainNum { get; }
    int StoreVer { get; }
    DateTime StartTime { get; }
    DateTime? EndTime { get; }
} 
