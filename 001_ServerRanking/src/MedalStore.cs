/*
 * Tracks which medal store prizes the player has seen and how many of each were bought, and keeps
 * that record in the save data. PrizeHistory holds one prize's sale state and buy count.
 * MedalStoreSaveData groups these by prize tag and writes and reads them as a flat sequence of
 * ints in a fixed order. MedalStore reads event data, enters prizes whose sale window contains the
 * current time, and answers and clears the NEW state shown on store panels. New entries start as
 * NEW_SALE and move to NOW_SALE when cleared or exchanged; no code here removes an entry.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;

/// <summary>
/// 商品販売履歴
/// </summary>
public class PrizeHistory
{
    /// <summary>
    /// A new history starts unsold with no purchases; Entry then switches it to NEW_SALE.
    /// </summary>
    public PrizeHistory(int prizeID, int itemID)
    {
        State = STATE.NOT_SALE;
        ID = prizeID;
        ItemID = itemID;
        BuyNum = 0;
    }

    public enum STATE
    {
        NOT_SALE = 0,           // 未販売
        NEW_SALE = 1,           // ここから新規区分値は増やさない
        NOW_SALE = 2,           // 販売中（新規がついていない）
    }

    public STATE State
    {
        get;
        set;
    }

    public int ID
    {
        get;
        set;
    }
    
    public int ItemID
    {
        get;
        set;
    }

    public int BuyNum
    {
        get;
        set;
    }

    /// <summary>
    /// 新規販売
    /// </summary>
    public void NewSale()
    {
        State = STATE.NEW_SALE;
        // Starting a new sale also resets the purchase count to zero.
        BuyNum = 0;
    }

    /// <summary>
    /// 販売中
    /// </summary>
    public void Sale()
    {
        State = STATE.NOW_SALE;
    }

    /// <summary>
    /// 交換
    /// </summary>
    public bool Exchange(int remainNum)
    {
        // An exchange clears the NEW state and adds one purchase. It returns true in every case,
        // so a false from MedalStoreSaveData.Exchange only means that no history was found.
        State = STATE.NOW_SALE;
        ++BuyNum;
        return true;
    }

    /// <summary>
    /// 新規販売中か
    /// </summary>
    public bool IsNewSale
    {
        get { return State == STATE.NEW_SALE; }
    }

    /// <summary>
    /// シリアライズ
    /// </summary>
    public void Serialize(JALTAROBinaryWriter data)
    {
        // Writes four ints in the order State, ID, ItemID, BuyNum. Deserialize reads them in the
        // same order, so the two methods must change together.
        data.WriteInt((int)State);
        data.WriteInt(ID);
        data.WriteInt(ItemID);
        data.WriteInt(BuyNum);
    }

    /// <summary>
    /// デシリアライズ
    /// </summary>
    public static PrizeHistory Deserialize(JALTAROBinaryReader data, int reqVersion)
    {
        JALTAROLog.I("PrizeHistory Deserialize 0");

        PrizeHistory mitem = new PrizeHistory(0, 0);
        int val = data.ReadInt();
        // The stored state value is converted with NOT_SALE passed as the fallback.
        mitem.State = EnumHelper.FromObject<STATE>(val, STATE.NOT_SALE);
        mitem.ID = data.ReadInt();
        mitem.ItemID = data.ReadInt();
        mitem.BuyNum = data.ReadInt();
        return mitem;
    }

    /// <summary>
    /// Calls to Dump are compiled out unless DEBUG_LOG is defined.
    /// </summary>
    [Conditional("DEBUG_LOG")]
    public void Dump()
    {
        string str = string.Empty;
        str = string.Format("ID:{0} ItemID:{1} State:{2} BuyNum:{3}", ID, ItemID, State, BuyNum);
        JALTAROLog.D(str);
    }
}

/// <summary>
/// 販売履歴情報
/// セーブデータに保存する
/// </summary>
public class MedalStoreSaveData
{
    // 交換履歴管理
    public Dictionary<Def.MEDAL_STORE_PRIZE_TAG, List<PrizeHistory>> mPrizeHisotry;
    // メダルストア初回经过
    public int mMedalStoreEntryNum;

    public MedalStoreSaveData()
    {
        mPrizeHisotry = new Dictionary<Def.MEDAL_STORE_PRIZE_TAG, List<PrizeHistory>>();
        mMedalStoreEntryNum = 0;
    }

    /// <summary>
    /// 新規エントリー（既に存在したら無視）
    /// </summary>
    public void Entry(Def.MEDAL_STORE_PRIZE_TAG tag, int prizeID, int itemID)
    {
        // A repeated entry for the same tag and prize ID is ignored, so an existing history keeps
        // its state and count.
        if (GetPrizeHistory(tag, prizeID) != null) return;

        if (!mPrizeHisotry.ContainsKey(tag))
        {
            // A tag's list is created on first use.
            mPrizeHisotry[tag] = new List<PrizeHistory>();
        }

        var newItem = new PrizeHistory(prizeID, itemID);
        newItem.NewSale();
        mPrizeHisotry[tag].Add(newItem);

    }

    /// <summary>
    /// 交換
    /// </summary>
    public bool Exchange(Def.MEDAL_STORE_PRIZE_TAG tag, int prizeID, int remainNum)
    {
        var data = GetPrizeHistory(tag, prizeID);
        if (data != null)
        {
            return data.Exchange(remainNum);
        }

        return false;
    }

    /// <summary>
    /// 販売されているか
    /// </summary>
    public bool IsSale(Def.MEDAL_STORE_PRIZE_TAG tag, int prizeID, int remainNum)
    {
        var data = GetPrizeHistory(tag, prizeID);
        if (data != null)
        {
            // True only when a history exists and fewer were bought than remainNum. BuyNum 2 with
            // remainNum 3 gives true, and BuyNum 3 gives false; an unknown prize gives false.
            if (data.BuyNum < remainNum)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 新規に販売されているか？
    /// </summary>
    public bool IsNewSale(Def.MEDAL_STORE_PRIZE_TAG tag, int prizeID)
    {
        var data = GetPrizeHistory(tag, prizeID);

        if (data != null)
        {
            return data.IsNewSale;
        }

        return false;
    }

    /// <summary>
    /// 購入数を取得
    /// </summary>
    public int BuyNum(Def.MEDAL_STORE_PRIZE_TAG tag, int prizeID)
    {
        var data = GetPrizeHistory(tag, prizeID);
        if (data != null)
        {
            return data.BuyNum;
        }

        return 0;
    }

    /// <summary>
    /// 履歴を取得
    /// </summary>
    public PrizeHistory GetPrizeHistory(Def.MEDAL_STORE_PRIZE_TAG tag, int prizeID)
    {
        if (!mPrizeHisotry.ContainsKey(tag))
        {
            return null;
        }

        // Searches only within the tag's list; if several entries share the ID, the first one
        // added is returned.
        var data = mPrizeHisotry[tag].Where(t => t.ID == prizeID);
        if (data.Count() > 0)
        {
            return data.FirstOrDefault();
        }

        return null;
    }

    /// <summary>
    /// シリアライズ
    /// </summary>
    public void Serialize(JALTAROBinaryWriter data)
    {
        //データ数
        int dicCount = 0;
        // Null lists are left out of this first count, so the count written matches the number of
        // tag blocks that the second loop emits.
        foreach (var item in mPrizeHisotry)
        {
            var prizeInfo = item.Value;

            if (prizeInfo == null)
            {
                continue;
            }

            dicCount++;
        }
        data.WriteInt(dicCount);

        foreach (var item in mPrizeHisotry)
        {
            var prizeInfo = item.Value;

            if (prizeInfo == null)
            {
                continue;
            }

            // Each block is the tag as an int, then the entry count, then each entry;
            // mMedalStoreEntryNum follows after all blocks.
            data.WriteInt((int)item.Key);

            data.WriteInt(prizeInfo.Count);
            for (int i = 0; i < prizeInfo.Count; i++)
            {
                prizeInfo[i].Serialize(data);
            }
        }
        data.WriteInt(mMedalStoreEntryNum);
    }

    /// <summary>
    /// デシリアライズ
    /// </summary>
    public static MedalStoreSaveData Deserialize(JALTAROBinaryReader data, int reqVersion)
    {
        JALTAROLog.I("MedalStoreSaveData Deserialize 0");

        MedalStoreSaveData mitem = new MedalStoreSaveData();

        int dicCount = data.ReadInt();
        for (int i = 0; i < dicCount; ++i)
        {
            int keyVal = data.ReadInt();
            // The tag value is converted with COMPANION passed as the fallback.
            Def.MEDAL_STORE_PRIZE_TAG key = EnumHelper.FromObject<Def.MEDAL_STORE_PRIZE_TAG>(keyVal, Def.MEDAL_STORE_PRIZE_TAG.COMPANION);
            int itemCount = data.ReadInt();
            for (int j = 0; j < itemCount; ++j)
            {
                var val = PrizeHistory.Deserialize(data, reqVersion);

                if (val == null)
                {
                    continue;
                }

                // A tag's list is created only when an entry is read for it, so a tag saved with
                // zero entries is absent after loading.
                if (!mitem.mPrizeHisotry.ContainsKey(key))
                {
                    mitem.mPrizeHisotry[key] = new List<PrizeHistory>();
                }

                mitem.mPrizeHisotry[key].Add(val);
            }
        }
        // Read last, matching its position at the end of Serialize.
        mitem.mMedalStoreEntryNum = data.ReadInt();

        return mitem;
    }
}

/// <summary>
/// メダルストアロジッククラス
/// セーブデータの情報を元にパネルのNEW表示などを制御する
/// </summary>
public class MedalStore
{
    private GameMain _gameMain;

    public MedalStore(GameMain gameMain)
    {
        _gameMain = gameMain;
    }

    /// <summary>
    /// NEW表示のついたアイテムを取得
    /// </summary>
    public bool CheckNewItem(Def.MEDAL_STORE_PRIZE_TAG tag)
    {
        var saveData = _gameMain.mPlayer.MedalStoreSaveData;

        if (!saveData.mPrizeHisotry.ContainsKey(tag))
        {
            return false;
        }

        // Returns as soon as one entry of the tag is NEW_SALE; a tag with no list counts as having
        // nothing new.
        foreach (PrizeHistory data in saveData.mPrizeHisotry[tag])
        {
            if (data.IsNewSale)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// NEW表示のついたアイテムを取得
    /// </summary>
    public bool CheckNewItemAll()
    {
        // Casts each index, from zero up to the name count, to the tag type; this requires the tag
        // values to run contiguously from zero.
        var names = Enum.GetNames(typeof(Def.MEDAL_STORE_PRIZE_TAG));

        for (int i = 0; i < names.Length; i++)
        {
            var tag = (Def.MEDAL_STORE_PRIZE_TAG)i;

            if (CheckNewItem(tag))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// NEWを消しているかいないか
    /// </summary>
    public bool ClearNewItem(Def.MEDAL_STORE_PRIZE_TAG tag)
    {
        bool isNewItem = false;

        var saveData = _gameMain.mPlayer.MedalStoreSaveData;

        if (!saveData.mPrizeHisotry.ContainsKey(tag))
        {
            return isNewItem;
        }

        // Moves every NEW_SALE entry of the tag to NOW_SALE and reports whether any entry changed,
        // so the caller can tell whether a NEW mark was removed.
        foreach (var data in saveData.mPrizeHisotry[tag])
        {
            if (data.IsNewSale)
            {
                data.Sale();
                isNewItem = true;
            }
        }

        return isNewItem;
    }

    /// <summary>
    /// メダルストアのJSONから保存データを更新する
    /// </summary>
    public void UpdateSote()
    {
        // Returns without changes if the event info, its medal store or its prize data is missing.
        if (GameMain.EventInfo == null)
        {
            return;
        }

        if (GameMain.EventInfo.MedalStore == null)
        {
            return;
        }

        if (GameMain.EventInfo.MedalStore.PrizeDatas == null)
        {
            return;
        }

        var medaleStoreInfo = GameMain.EventInfo.MedalStore;
        var medalStoneSaveData = _gameMain.mPlayer.MedalStoreSaveData;
        
        // 現在時刻
        var currentTime = DateTime.Now;

        // Every prize in this run is checked against the single clock reading taken above, so all
        // tags see the same moment.
        var names = Enum.GetNames(typeof(Def.MEDAL_STORE_PRIZE_TAG));

        for (int i = 0; i < names.Length; i++)
        {
            Def.MEDAL_STORE_PRIZE_TAG tag = (Def.MEDAL_STORE_PRIZE_TAG)i;
            
            if (!medalStoneSaveData.mPrizeHisotry.ContainsKey(tag))
            {
                // Every tag gets a list here, even a tag with no prizes in the event data.
                medalStoneSaveData.mPrizeHisotry[tag] = new List<PrizeHistory>();
            }

            // A tag that this switch does not handle gets only the empty list.
            switch(tag)
            {
                case Def.MEDAL_STORE_PRIZE_TAG.COMPANION:
                    {
                        foreach (var prizeData in medaleStoreInfo.CompanionDatas)
                        {
                            UpdatePrizeStatus(tag, prizeData, currentTime);
                        }
                    }
                    break;
                case Def.MEDAL_STORE_PRIZE_TAG.WALLPAPER:
                    {
                        foreach (var prizeData in medaleStoreInfo.WallpaperDatas)
                        {
                            UpdatePrizeStatus(tag, prizeData, currentTime);
                        }
                    }
                    break;
                case Def.MEDAL_STORE_PRIZE_TAG.ITEM:
                    {
                        foreach (var prizeData in medaleStoreInfo.ItemDatas)
                        {
                            UpdatePrizeStatus(tag, prizeData, currentTime);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 商品のステータスを更新
    /// </summary>
    public void UpdatePrizeStatus(Def.MEDAL_STORE_PRIZE_TAG tag, IPrizeData prizeData, DateTime currentTime)
    {
        // 交換情報
        var mediaStoreSaveData = _gameMain.mPlayer.MedalStoreSaveData;
        var history = mediaStoreSaveData.GetPrizeHistory(tag, prizeData.PrizeCode);

        // 開始時間
        DateTime startTime = prizeData.StartTime;
        // 終了時間
        DateTime? endTime = prizeData.EndTime;

        // Only prizes with no history are considered, so existing histories keep their state and
        // count.
        if (history == null)
        {
            bool newEntry = false;

            if (currentTime >= startTime)
            {
                // The window includes the start and excludes the end, and a null end leaves it
                // open. With a start at 10:00 and an end at 12:00, a check at 10:00 enters the
                // prize and a check at 12:00 does not.
                if ((endTime == null) || (endTime != null && currentTime < endTime))
                {
                    newEntry = true;
                }
            }

            if (newEntry)
            {
                // 新規エントリー
                mediaStoreSaveData.Entry(tag, prizeData.PrizeCode, prizeData.PrizeItemID);
            }
        }
    }

    [Conditional("UNITY_EDITOR")]
    void TestHistory()
    {
        // testEnable is static, so the test body runs at most once across all instances. The
        // attribute removes calls to this method outside the editor.
        if (!testEnable)
        {
            return;
        }

        testEnable = false;

        var gameMain = SingletonMonoBehaviour<GameMain>.Instance;
        var saveData = gameMain.mPlayer.MedalStoreSaveData;

        int exchangeCompanionId = 10;
        int exchangeWallpaperId = 20;
        int exchangeItemId = 30;

        JALTAROLog.D("Prize Entry");
        saveData.Entry(Def.MEDAL_STORE_PRIZE_TAG.COMPANION, exchangeCompanionId, 100);
        saveData.Entry(Def.MEDAL_STORE_PRIZE_TAG.WALLPAPER, exchangeWallpaperId, 200);
        saveData.Entry(Def.MEDAL_STORE_PRIZE_TAG.ITEM, exchangeItemId, 300);

        JALTAROLog.D("Prize IsNewSale");
        saveData.IsNewSale(Def.MEDAL_STORE_PRIZE_TAG.COMPANION, exchangeCompanionId);
        saveData.IsNewSale(Def.MEDAL_STORE_PRIZE_TAG.WALLPAPER, exchangeWallpaperId);
        saveData.IsNewSale(Def.MEDAL_STORE_PRIZE_TAG.ITEM, exchangeItemId);

        JALTAROLog.D("Prize Exchange");
        saveData.Exchange(Def.MEDAL_STORE_PRIZE_TAG.COMPANION, exchangeCompanionId, 1);
        saveData.Exchange(Def.MEDAL_STORE_PRIZE_TAG.WALLPAPER, exchangeWallpaperId, 1);
        // The item is exchanged twice, which leaves its BuyNum at 2. The Entry calls above made
        // each prize NEW_SALE first, and the IsNewSale results are discarded.
        saveData.Exchange(Def.MEDAL_STORE_PRIZE_TAG.ITEM, exchangeItemId, 3);
        saveData.Exchange(Def.MEDAL_STORE_PRIZE_TAG.ITEM, exchangeItemId, 3);
    }

    /// <summary>
    /// 交換履歴情報出力
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public void DumpHistory()
    {
        // Reads the save data through the GameMain singleton, not through the instance passed to
        // the constructor.
        var gameMain = SingletonMonoBehaviour<GameMain>.Instance;
        var saveData = gameMain.mPlayer.MedalStoreSaveData;

        var names = Enum.GetNames(typeof(Def.MEDAL_STORE_PRIZE_TAG));

        for (int i = 0; i < names.Length; i++)
        {
            Def.MEDAL_STORE_PRIZE_TAG tag = (Def.MEDAL_STORE_PRIZE_TAG)i;

            if (saveData.mPrizeHisotry.ContainsKey(tag))
            {
                foreach (var info in saveData.mPrizeHisotry[tag])
                {
                    // Output appears only when DEBUG_LOG is also defined, because Dump is
                    // conditional on it.
                    info.Dump();
                }
            }
        }
    }
    
    static bool testEnable = true;
}
