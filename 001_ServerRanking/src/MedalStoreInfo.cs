/*
 * Medal store data whose prize list is built by ConvertRawData. It decompresses a GZip JSON blob,
 * keeps only the prize groups whose IDs are in IDList, flattens them into PrizeDatas and then
 * clears IDList. CompanionDatas, WallpaperDatas and ItemDatas filter PrizeDatas by PrizeType 0, 1
 * and 2, building a new list on every read. FindByItemTable looks up ItemTableDatas by ID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class MedalStoreInfo : BaseEventData<MedalStoreInfo>
{
    #region RawDataClasses
    
    private class RawInfo
    {
        public List<RawPrizeInfo> PrizeDatas { get; set; }
        public List<PrizeItemTableData> ItemTableDatas { get; set; }
    }
    
    private class RawPrizeInfo
    {
        public RawPrizeInfo()
        {
            PrizeDatas = new List<PrizeData>();
        }
        
        public int ID { get; set; }
        public List<PrizeData> PrizeDatas { get; set; }
    }

    #endregion

    public MedalStoreInfo()
    {
    }

    public string HowToURL { get; set; }

    public int DataVer { get; set; }

    public List<PrizeData> PrizeDatas { get; set; }

    public List<PrizeItemTableData> ItemTableDatas { get; set; }
    
    /// <summary>
    /// These getters throw if PrizeDatas is null, as it is after a failed conversion.
    /// </summary>
    public List<PrizeData> CompanionDatas
    {
        get { return PrizeDatas.Where(t => t.PrizeType == 0).ToList(); }
    }

    public List<PrizeData> WallpaperDatas
    {
        get { return PrizeDatas.Where(t => t.PrizeType == 1).ToList(); }
    }

    public List<PrizeData> ItemDatas
    {
        get { return PrizeDatas.Where(t => t.PrizeType == 2).ToList(); }
    }

    
    /// <summary>
    /// 指定したIDで、アイテムをサーチして返します
    /// </summary>
    public PrizeItemTableData FindByItemTable(int itemID)
    {
        // Returns the first entry with the ID, so duplicate IDs resolve to the earliest one; with
        // no match it returns null.
        var targetItem = ItemTableDatas.Where(t => t.ID == itemID);
        if (targetItem.Count() > 0) {
            return targetItem.FirstOrDefault();
        }
        return null;
    }

    /// <summary>
    /// 報酬に出現するデータのIDをそれぞれ指定
    /// </summary>
    [MiniJSONAlias("id")]
    public List<int> IDList { get; set; }
    
    public void ConvertRawData(byte [] medalRawData) {
        // With no IDList or no data, it returns without touching PrizeDatas or clearing IDList.
        if (IDList == null || medalRawData == null) {
            //元データ自体が壊れている場合にはIDが取得作動しない
            JALTAROLog.I("[MedalStoreInfo] ConvertRawData : Skip");
            return;
        }
        string decompressedData = string.Empty;
        try {
            decompressedData = ZipUtil.DecompressGZip(medalRawData);
            RawInfo rawdata = new RawInfo();
            new MiniJSONSerializer().Populate(ref rawdata, decompressedData);

            // The capacity is the total prize count over all raw groups, an upper bound on what
            // the filter adds; groups of 3 and 5 give 8.
            PrizeDatas = new List<PrizeData>(rawdata.PrizeDatas.Select(i => i.PrizeDatas.Count).Sum());
            // Prizes are appended in IDList order. An ID with no group adds nothing, and a
            // repeated ID adds its group again.
            foreach (int id in IDList) {
                RawPrizeInfo info = rawdata.PrizeDatas.FirstOrDefault(d => d.ID == id);
                if (info != null) {
                    PrizeDatas.AddRange(info.PrizeDatas);
                }
            }
        } catch (Exception e) {
            JALTAROLog.E("[MedalStore] ConvertRawData : ERROR \n" + e.Message);
            // Any failure in decompression, parsing or copying leaves PrizeDatas null instead of
            // partly filled.
            PrizeDatas = null;
        }
        // IDList is cleared after success and after failure alike, so a second call stops at the
        // skip check.
        IDList = null;
    }
}
