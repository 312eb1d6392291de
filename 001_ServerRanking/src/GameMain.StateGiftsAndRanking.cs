using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using Facebook.Unity;

#if UNITY_ANDROID
using UnityEngine.Advertisements;
#endif

public partial class GameMain : SingletonMonoBehaviour<GameMain>, NetworkInterface
{
    [Flags]
    public enum GPGS_FLAG
    {
        None        = 0x0,
        Startup     = 0x01,
        Auto        = 0x02,
        Option      = 0x04,
        MyPage      = 0x08,
        All         = 0xFF,
    }

    public class PermissionResultJSON
    {
        public PermissionResultJSON() { }
        public bool result { get; set; }
    }

    public class PurchaseInfo : IPurchaseInfo, IReceiptData
    {
        public PurchaseInfo() { }

        public int IAPNo { get; set; }
        public string OrderName { get; set; }
        public string OrderID { get; set; }
        public ITierData TierData { get; set; }
        public int ItemKind { get; set; }

        internal DateTime PurchasedTime { get; set; }
        public int PurchasedTimeStamp
        {
            get
            {
                return (int)DateTimeUtil.DateTimeToUnixTimeStamp(this.PurchasedTime);
            }
        }

        public string Payload { get; set; }
        public string ReceiptSignature { get; set; }
        public string ReceiptDataString { get; set; }

        internal byte[] PurchaseBytes { get; set; }
        internal byte[] ReceiptBytes { get; set; }

        public byte[] GetPurchase()
        {
            var purchase = this.PurchaseBytes;
            if (purchase == null || purchase.Length < 1)
            {
                purchase = new byte[1];
            }
            return purchase;
        }
        public byte[] GetReceipt()
        {
            var receipt = this.ReceiptBytes;
            if (receipt == null || receipt.Length < 1)
            {
                receipt = new byte[1];
            }
            return receipt;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            Type type = this.GetType();
            foreach (var info in type.GetProperties())
            {
                if (builder.Length > 0)
                {
                    builder.Append(',');
                }
                builder.Append(info.Name);
                builder.Append('=');
                builder.Append(info.GetValue(this, null));
            }
            return string.Format("[PurchaseInfo: {0}]", builder.ToString());
        }
    }

    public class PresentBox
    {
        public Def.BOX_TYPE boxType;
        public int itemIndex;

        public PresentBox(Def.BOX_TYPE _boxType, int _itemIndex)
        {
            boxType = _boxType;
            itemIndex = _itemIndex;
        }
    }

    private static readonly Dictionary<int, string> ACHIEVEMENT_LEVELS = new Dictionary<int, string>
    {
        { 15, "YOUR_ACHIEVEMENT_ID_LEVEL_15" },
        { 30, "YOUR_ACHIEVEMENT_ID_LEVEL_30" },
        { 45, "YOUR_ACHIEVEMENT_ID_LEVEL_45" },
        { 60, "YOUR_ACHIEVEMENT_ID_LEVEL_60" },
        { 75, "YOUR_ACHIEVEMENT_ID_LEVEL_75" },
        { 90, "YOUR_ACHIEVEMENT_ID_LEVEL_90" },
        { 105, "YOUR_ACHIEVEMENT_ID_LEVEL_105" },
        { 120, "YOUR_ACHIEVEMENT_ID_LEVEL_120" },
        { 135, "YOUR_ACHIEVEMENT_ID_LEVEL_135" },
        { 150, "YOUR_ACHIEVEMENT_ID_LEVEL_150" },
        { 165, "YOUR_ACHIEVEMENT_ID_LEVEL_165" },
        { 180, "YOUR_ACHIEVEMENT_ID_LEVEL_180" },
        { 195, "YOUR_ACHIEVEMENT_ID_LEVEL_195" },
        { 210, "YOUR_ACHIEVEMENT_ID_LEVEL_210" },
    };

    private static readonly Dictionary<int, string> ACHIEVEMENT_STARS = new Dictionary<int, string>
    {
        { 20, "YOUR_ACHIEVEMENT_ID_STARS_20" },
        { 50, "YOUR_ACHIEVEMENT_ID_STARS_50" },
        { 100, "YOUR_ACHIEVEMENT_ID_STARS_100" },
        { 180, "YOUR_ACHIEVEMENT_ID_STARS_180" },
        { 225, "YOUR_ACHIEVEMENT_ID_STARS_225" },
        { 270, "YOUR_ACHIEVEMENT_ID_STARS_270" },
        { 315, "YOUR_ACHIEVEMENT_ID_STARS_315" },
        { 360, "YOUR_ACHIEVEMENT_ID_STARS_360" },
        { 405, "YOUR_ACHIEVEMENT_ID_STARS_405" },
        { 450, "YOUR_ACHIEVEMENT_ID_STARS_450" },
        { 495, "YOUR_ACHIEVEMENT_ID_STARS_495" },
        { 540, "YOUR_ACHIEVEMENT_ID_STARS_540" },
        { 585, "YOUR_ACHIEVEMENT_ID_STARS_585" },
        { 630, "YOUR_ACHIEVEMENT_ID_STARS_630" },
    };

    private static readonly Dictionary<int, string> ACHIEVEMENT_COLLECTIONS = new Dictionary<int, string>
    {
        { 0, "YOUR_ACHIEVEMENT_ID_COLLECTION_0" },
        { 1, "YOUR_ACHIEVEMENT_ID_COLLECTION_1" },
        { 2, "YOUR_ACHIEVEMENT_ID_COLLECTION_2" },
        { 3, "YOUR_ACHIEVEMENT_ID_COLLECTION_3" },
        { 4, "YOUR_ACHIEVEMENT_ID_COLLECTION_4" },
        { 5, "YOUR_ACHIEVEMENT_ID_COLLECTION_5" },
        { 6, "YOUR_ACHIEVEMENT_ID_COLLECTION_6" },
        { 7, "YOUR_ACHIEVEMENT_ID_COLLECTION_7" },
        { 8, "YOUR_ACHIEVEMENT_ID_COLLECTION_8" },
        { 9, "YOUR_ACHIEVEMENT_ID_COLLECTION_9" },
        { 10, "YOUR_ACHIEVEMENT_ID_COLLECTION_10" },
        { 11, "YOUR_ACHIEVEMENT_ID_COLLECTION_11" },
        { 12, "YOUR_ACHIEVEMENT_ID_COLLECTION_12" },
        { 13, "YOUR_ACHIEVEMENT_ID_COLLECTION_13" },
    };

    private static int init_step = 0;
    private static bool init_step_wait = false;
    private static bool first_get_entry = true;
    private static bool first_nickname_check = true;
    private static bool first_load_gamestate = true;
    private static float first_device_token = 0f;
    private static bool first_boot_save = true;
    private static string device_token = null;
    private static bool first_ad_identifer = true;
    public static DeepLink appDeepLink = null;
    public static MusicDownloadInfo localMusicDownloadInfo = null;
    public static MusicDownloadInfo serverMusicDownloadInfo = null;
    public static readonly Dictionary<string, MusicDLErrorInfo.ERROR_CODE> validateFailedFileList = new Dictionary<string, MusicDLErrorInfo.ERROR_CODE>();
    public static bool isValidationOverflow = false;
    private static bool mDLFilelistCheckDone = false;
    private static bool mDLFilelistConnect = false;
    public static DateTime PurchaseSequenceLastTime = new DateTime(0L);
    public static int PurchaseSequenceCount = 0;
    private static List<int> segmentLimit = new List<int> { 0, 120, 360, 599, 600, 1080, 2400, 3000, 4700, 5000, 6000, 10000, 20000, 30000, 50000, 100000 };
    private static List<int> arppuSegmentLimit = new List<int> { 0, 120, 480, 960, 1080, 1900, 2400, 3700, 4800 };
    public static bool IsSNSFacebookInductionChecked = false;
    public static float FRAME_MAX_TIME = 0f;
    public static float mTimeScaleBase = 1f;
    public static readonly int mMapSsaLength = AnimeInfosMapPage.AnimationDatas.Length;
    public static readonly SsAnimation[] mMapSsaData = new SsAnimation[mMapSsaLength];
    public static readonly int[] mMapSsaRefCount = new int[mMapSsaLength];
    public static Dictionary<string, SsAnimation> mCompanionSsaData = new Dictionary<string, SsAnimation>();
    private static int mPreloadCompanionIndex = 0;
    private static readonly Dictionary<string, JALTAROSsDefaultResolver> mPreloadResourceHolder = new Dictionary<string, JALTAROSsDefaultResolver>();
    private static readonly Dictionary<string, SsAnimation> mPreloadCompanionSsaData = new Dictionary<string, SsAnimation>();
    public static Dictionary<string, SsAnimation> mMPWoodStockSsaData = new Dictionary<string, SsAnimation>();
    private static NGWord[] mNGWords = null;
    private static NGWord[] mNGWordENs = null;
    public static IMultiPO mR_MultiBF = null;
    private static bool mIsPlayable = false;
    public static float frameDeltaMul = 1f;
    private static bool IsWaitForQuit = false;
    private static GameObject mConnecting = null;
    private static float mConnectingStart = 0f;
    private static GameObject mPause = null;
    public static Dictionary<int, MAPANIMATIONATLAS_STATUS> cachedMapAnimeAtlas = new Dictionary<int, MAPANIMATIONATLAS_STATUS>();
    private static short mapAnimationDustNum = 0;
    private static bool IsSucessOfServerGetEntry = false;
    private static bool mEntryCheckDone = true;
    private static bool IsSuccessOfRegisterToJive = false;
    private static bool IsDoneOfRegisterToJive = true;

    private static readonly int[,] TUTORIAL_MATRIX = new int[,]
    {
        { -1, -1, -1, 0, 0, 0 },
        { 837, 100, 0, 0, 0, 0 },
        { 838, 110, 0, 0, 0, 0 },
        { 839, 120, 0, 0, 0, 0 },
        { 840, 130, 0, 0, 0, 0 },
        { 841, 140, 0, 0, 0, 0 },
        { 0, 0, 0, 16967, 17456, 1 },
        { 1, 1, 0, 0, 0, 0 },
        { 2, 1000, 1, 16973, 17457, 1 },
        { 3, 1010, 1, 0, 0, 0 },
        { 4, 1020, 1, 0, 0, 0 },
        { 5, 1030, 1, 0, 0, 0 },
        { 6, 1040, 1, 0, 0, 0 },
        { 7, 1050, 1, 0, 0, 0 },
        { 8, 1090, 1, 0, 0, 0 },
        { 9, 2000, 2, 17450, 17458, 1 },
        { 10, 2010, 2, 0, 0, 0 },
        { 11, 2020, 2, 0, 0, 0 },
        { 12, 2030, 2, 0, 0, 0 },
        { 13, 2040, 2, 0, 0, 0 },
        { 14, 2050, 2, 0, 0, 0 },
        { 15, 2060, 2, 0, 0, 0 },
        { 16, 3000, 3, 17451, 17459, 1 },
        { 17, 3010, 3, 0, 0, 0 },
        { 18, 3020, 3, 0, 0, 0 },
        { 19, 3030, 3, 0, 0, 0 },
        { 20, 3040, 3, 0, 0, 0 },
        { 21, 4000, 4, 17452, 17460, 1 },
        { 22, 4010, 4, 0, 0, 0 },
        { 23, 4020, 4, 0, 0, 0 },
        { 24, 4030, 4, 0, 0, 0 },
        { 25, 4040, 4, 0, 0, 0 },
        { 26, 5000, 5, 17453, 17461, 1 },
        { 27, 5010, 5, 0, 0, 0 },
        { 28, 5020, 5, 0, 0, 0 },
        { 29, 5030, 5, 0, 0, 0 },
        { 30, 5040, 5, 0, 0, 0 },
        { 31, 6000, 6, 17454, 17462, 1 },
        { 32, 6010, 6, 0, 0, 0 },
        { 33, 6020, 6, 0, 0, 0 },
        { 34, 6030, 6, 0, 0, 0 },
        { 35, 9000, -1, 17455, 17463, 1 },
    };

    public static bool mRankingStatusDone = false;
    public static ServerRanking.StatusResponse mRankinStatusResponce = null;
    public static bool mRankingGetRankDone = false;
    public static ServerRanking.GetRankResponse mGetRankResponse = null;

    public GiftUIMode CheckShowGiftDialog(GiftUIMode checkMode = GiftUIMode.NONE)
    {
        if (!IsBootLoaded)
        {
            return GiftUIMode.NONE;
        }
        List<GiftItem> modifiedGifts = mPlayer.GetModifiedGifts();
        ICollection<GiftUIMode> modes = DetectShowGiftDialog(ref modifiedGifts);
        if (modes == null || modes.Count < 1)
        {
            return GiftUIMode.NONE;
        }
        if (checkMode == GiftUIMode.NONE)
        {
            if (modes.Contains(GiftUIMode.RESCUE))
            {
                return GiftUIMode.RESCUE;
            }
            if (modes.Contains(GiftUIMode.SEND))
            {
                return GiftUIMode.SEND;
            }
            if (modes.Contains(GiftUIMode.RECEIVE))
            {
                return GiftUIMode.RECEIVE;
            }
            return GiftUIMode.NONE;
        }
        if (modes.Contains(checkMode))
        {
            return checkMode;
        }
        return GiftUIMode.NONE;
    }

    private ICollection<GiftUIMode> DetectShowGiftDialog(ref List<GiftItem> modifiedGifts)
    {
        HashSet<GiftUIMode> modes = new HashSet<GiftUIMode>();
        if (modifiedGifts.Count > 0)
        {
            foreach (GiftItem gift in modifiedGifts)
            {
                if (gift.GiftKind == GiftKind.ITEM && (gift.ItemKind == 3 || gift.ItemKind == 4))
                {
                    continue;
                }
                modes.Add(GiftUIMode.RECEIVE);
                break;
            }
        }

        List<MyFriend> sendableFriends = GetHeartSendableFriends();
        if (sendableFriends != null && sendableFriends.Count > 0)
        {
            if (mLastCheckHeartSendableFriends == null || mLastCheckHeartSendableFriends.Count < 1)
            {
                modes.Add(GiftUIMode.SEND);
            }
            else
            {
                foreach (MyFriend friend in sendableFriends)
                {
                    if (!mLastCheckHeartSendableFriends.Contains(friend))
                    {
                        modes.Add(GiftUIMode.SEND);
                        break;
                    }
                }
            }
            mLastCheckHeartSendableFriends = sendableFriends;
        }

        if (modifiedGifts.Count > 0)
        {
            foreach (GiftItem gift in modifiedGifts)
            {
                if (gift.GiftKind == GiftKind.ITEM && gift.ItemKind == 3)
                {
                    modes.Add(GiftUIMode.RESCUE);
                    break;
                }
            }
        }
        return modes;
    }

    public List<MyFriend> GetHeartSendableFriends()
    {
        List<MyFriend> friends = new List<MyFriend>();
        BIJSNS sns = SocialManager.Instance[SNS.Facebook];
        if (!IsSNSLogined(sns))
        {
            return friends;
        }
        if (!mTutorial.IsTutorialFinished())
        {
            return friends;
        }
        if (mOptions.Friends.Count > 0)
        {
            DateTime now = DateTime.Now;
            foreach (KeyValuePair<string, MyFriend> pair in mOptions.Friends)
            {
                MyFriend friend = pair.Value;
                if (friend == null)
                {
                    continue;
                }
                if (DateTimeUtil.BetweenDays0(friend.LastHeartSendTime, now) >= Constants.SEND_HEART_FREQ)
                {
                    friends.Add(friend);
                }
            }
        }
        return friends;
    }

    public void ClearModifiedGifts(GiftUIMode mode = GiftUIMode.NONE)
    {
        List<GiftItem> modifiedGifts = mPlayer.GetModifiedGifts();
        if (mode == GiftUIMode.NONE)
        {
            mPlayer.ClearModifiedGifts();
            return;
        }
        if (mode == GiftUIMode.SEND)
        {
            return;
        }
        foreach (GiftItem gift in modifiedGifts)
        {
            if (gift.GiftKind == GiftKind.ITEM && gift.ItemKind == 4)
            {
                continue;
            }
            if (gift.GiftKind == GiftKind.ITEM && gift.ItemKind == 3)
            {
                if (mode == GiftUIMode.RESCUE)
                {
                    mPlayer.RemoveModifiedGift(gift);
                }
            }
            else if (mode == GiftUIMode.RECEIVE)
            {
                mPlayer.RemoveModifiedGift(gift);
            }
        }
    }

    public static int GetRoadBlockOpenSecond()
    {
        if (EventInfo != null)
        {
            return EventInfo.RoadBlockOpenSecond;
        }
        return cDEFAULT_OPEN_ROADBLOCK_SECOND;
    }

    public bool IsUnlockBoosterChance()
    {
        if (!mTutorial.IsTutorialFinished())
        {
            return false;
        }
        if (EventInfo == null || EventInfo.EventTutorialTest == null)
        {
            return false;
        }
        int hiveId = 0;
        int.TryParse(mPlayer.InitialHiveId, out hiveId);
        return EventInfo.EventTutorialTest.IsUnlock(hiveId, mPlayer.PlayableMaxLevel);
    }

    public bool CheckBoosterChance(out PurchaseSegment.KIND segment, out long iapVol, out long iapCount, out long allIapVol, out long allIapCount, int normalDropNum)
    {
        segment = PurchaseSegment.KIND.NON_PURCHASE;
        iapVol = 0L;
        iapCount = 0L;
        allIapVol = 0L;
        allIapCount = 0L;
        if (EventInfo == null)
        {
            return false;
        }
        if (EventInfo.BoosterChance == null)
        {
            return false;
        }
        if (!EventInfo.BoosterChance.Enabled)
        {
            return false;
        }
        if (mTrialEventMode)
        {
            return false;
        }
        if (Event3SaveData.IsExtraStage())
        {
            return false;
        }
        if (5 > normalDropNum)
        {
            return false;
        }
        List<Def.BOOSTER_KIND> boosterKinds = new List<Def.BOOSTER_KIND>
        {
            Def.BOOSTER_KIND.MP_POINTUP2,
            Def.BOOSTER_KIND.MP_POINTUP3,
            Def.BOOSTER_KIND.MP_POINTUP5,
            Def.BOOSTER_KIND.EV6_REQUESTUP,
        };
        int boosterNum = mPlayer.GetBoosterAllNum(boosterKinds);
        JALTAROLog.D(string.Format("boosterNum:{0}", boosterNum));
        if (boosterNum > 0)
        {
            return false;
        }
        if (EventInfo.BoosterChance.ChallengeCount <= 0 || mPlayer.LastPlayLevelCount + 1 < EventInfo.BoosterChance.ChallengeCount)
        {
            return false;
        }
        int days = 30;
        int segmentKind = 0;
        long monthlyAmount = 0L;
        if (AcquireConsumerStatus(out days, out segmentKind, out iapVol, out iapCount, out allIapVol, out allIapCount, out monthlyAmount))
        {
            UpdatePurchaseSegment((int)iapVol, (int)iapCount, (int)allIapVol);
            UpdateMonthlyPurchaseSegment((int)monthlyAmount);
        }
        segment = (PurchaseSegment.KIND)segmentKind;
        int rate = EventInfo.BoosterChance.GetRate(segment);
        bool enabled = false;
        int lottery = UnityEngine.Random.Range(0, 100);
        if (rate > 0 && lottery <= rate)
        {
            enabled = true;
        }
        JALTAROLog.D(string.Format("IsEnableBoosterChance {0} Lottery{1} Rate {2}/100", enabled ? "OK" : "NG", lottery, rate));
        return enabled;
    }

    public bool CheckDoubleChance(out PurchaseSegment.KIND segment, out long iapVol, out long iapCount, out long allIapVol, out long allIapCount, out int price, bool useBoost0, bool useBoost1, bool useBoost2, int normalDropNum)
    {
        segment = PurchaseSegment.KIND.NON_PURCHASE;
        iapVol = 0L;
        iapCount = 0L;
        allIapVol = 0L;
        allIapCount = 0L;
        price = 0;
        if (EventInfo == null)
        {
            return false;
        }
        if (EventInfo.DoubleChance == null)
        {
            return false;
        }
        if (!EventInfo.DoubleChance.Enabled)
        {
            return false;
        }
        if (mTrialEventMode)
        {
            return false;
        }
        if (Event3SaveData.IsExtraStage())
        {
            return false;
        }
        if (!useBoost0 && !useBoost1 && !useBoost2)
        {
            return false;
        }
        if (EventInfo.DoubleChance.ChallengeCount <= 0 || mPlayer.LastPlayLevelCount + 1 < EventInfo.DoubleChance.ChallengeCount)
        {
            return false;
        }
        if (5 > normalDropNum)
        {
            return false;
        }
        int days = 30;
        int segmentKind = 0;
        long monthlyAmount = 0L;
        if (AcquireConsumerStatus(out days, out segmentKind, out iapVol, out iapCount, out allIapVol, out allIapCount, out monthlyAmount))
        {
            UpdatePurchaseSegment((int)iapVol, (int)iapCount, (int)allIapVol);
            UpdateMonthlyPurchaseSegment((int)monthlyAmount);
        }
        segment = (PurchaseSegment.KIND)segmentKind;
        int rate = EventInfo.DoubleChance.GetRate(segment);
        bool enabled = false;
        int lottery = UnityEngine.Random.Range(0, 100);
        if (rate > 0 && lottery <= rate)
        {
            enabled = true;
            price = EventInfo.DoubleChance.Price;
        }
        JALTAROLog.D(string.Format("IsEnableDoubleChance {0} Lottery{1} Rate {2}/100", enabled ? "OK" : "NG", lottery, rate));
        return enabled;
    }

    public int GetBeforeUsedBoosterID(bool useBoost0, bool useBoost1, bool useBoost2)
    {
        int id = 0;
        bool[] used = new bool[] { useBoost0, useBoost1, useBoost2 };
        for (int i = 0; i < 10; i++)
        {
            if (i != 0)
            {
                id *= 10;
            }
            if (used.Length > i && used[i])
            {
                id++;
            }
        }
        return id;
    }

    public static MPProfile GetMPProfile()
    {
        if (EventInfo != null)
        {
            return EventInfo.MultiplayProfile;
        }
        return new MPProfile();
    }

    public bool Server_RankingStatus(string _rankingID)
    {
        mRankingStatusDone = false;
        mRankinStatusResponce = null;
        if (!Server.RankingStatus(_rankingID, 0))
        {
            mRankingStatusDone = true;
            return false;
        }
        return true;
    }

    private void Server_OnRankingStatus(int result, object obj)
    {
        if (result == 0)
        {
            mRankinStatusResponce = obj as ServerRanking.StatusResponse;
        }
        mRankingStatusDone = true;
    }

    public bool Server_RankingGetRank(string _rankingID, long _total_score, long _play_count, bool forced)
    {
        mRankingGetRankDone = false;
        mGetRankResponse = null;
        if (!forced)
        {
            DateTime now = DateTime.Now;
            long updateInterval = GetMPProfile().RANK_UPD_SEC;
            long elapsed = DateTimeUtil.BetweenSeconds(mPlayer.GetMPRankLastUpdateTime(_rankingID), now);
            if (elapsed < updateInterval)
            {
                return false;
            }
        }
        if (!Server.RankingGetRank(_rankingID, _total_score, _play_count))
        {
            mRankingGetRankDone = true;
            return false;
        }
        return true;
    }

    private void Server_OnRankingGetRank(int result, object obj)
    {
        if (result == 0)
        {
            mGetRankResponse = obj as ServerRanking.GetRankResponse;
        }
        mRankingGetRankDone = true;
    }

    public bool IsEnableAdMovie()
    {
        if (mNetworkProfile != null)
        {
            return mNetworkProfile.admov_enable == 1;
        }
        return false;
    }

    public bool IsUseAdMovieUserSetting()
    {
        if (mPlayer != null)
        {
            return mPlayer.UseAdMovieUserSetting;
        }
        return false;
    }

    public bool IsEnableMedalStoreIcon()
    {
        return mTutorial.IsTutorialFinished();
    }

    public bool IsEnableMedalStoreInfo()
    {
        if (!mTutorial.IsTutorialFinished())
        {
            return false;
        }
        if (EventInfo == null)
        {
            return false;
        }
        if (EventInfo.MedalStore == null)
        {
            return false;
        }
        if (EventInfo.MedalStore.PrizeDatas == null)
        {
            return false;
        }
        if (EventInfo.MedalStore.PrizeDatas.Count < 1)
        {
            return false;
        }
        return true;
    }

    public int GetTitleImgaeParam()
    {
        if (mNetworkProfile != null)
        {
            return mNetworkProfile.title_img;
        }
        return 0;
    }

    public bool IsEnablePasswordQuiz
    {
        get
        {
            if (mNetworkProfile != null)
            {
                return mNetworkProfile.quiz_gem > 0 && mPlayer.IsEnableTransfer && mPlayer.IsValidTransferCode && !mPlayer.IsAnsweredTransferQuiz;
            }
            return false;
        }
    }

    public int GetPassWordQuizGemNum()
    {
        if (mNetworkProfile != null)
        {
            return mNetworkProfile.quiz_gem;
        }
        return 0;
    }

    public bool CheckTutorialStage()
    {
        bool isTutorial = false;
        if (!mTutorial.IsTutorialFinished())
        {
            isTutorial = true;
        }
        else
        {
            Def.TUTORIAL_INDEX index = Def.TUTORIAL_INDEX.NONE;
            Def.TutorialStartData startData = Def.GetTutorialStartData(mCurrentStage.StageNumber, out index);
            if (index != Def.TUTORIAL_INDEX.NONE && startData.checkBooster && mTutorial.IsTutorialStart(index))
            {
                isTutorial = true;
            }
        }
        if (mDungeonEventMode && !mPlayer.Event5SaveData.IsTutorialCompleted(Event5SaveData.TUTORIAL_INDEX.INPUZZLECOOKIE))
        {
            List<int> rootStages = mEventInfo.DungeonMap[0].GetOnRootStageIndex(0);
            int noticeStageNo = mEventInfo.DungeonMapInfo[0].StageLevelList[rootStages[0]].NoticeStageNo;
            if (mCurrentStage.StageNumber == noticeStageNo)
            {
                isTutorial = true;
            }
        }
        if (IsRallyTutorialInPuzzle(mCurrentStage.StageNumber))
        {
            isTutorial = true;
        }
        if (IsMansionTutorialInPuzzle(mCurrentStage.StageNumber))
        {
            isTutorial = true;
        }
        return isTutorial;
    }

    public void AddGiftGemtDirect(int quantity, Def.ITEM_GET_KIND getkind)
    {
        mPlayer.AddDollar(quantity, false);
        mOptions.TotalSecondaryCurrency += quantity;
        SingletonMonoBehaviour<Marketing>.Instance.Give("Gem", quantity);
        int subQuantity = 0;
        ServerCram.GetGem((int)getkind, 9999, "0", 0, quantity, 0, mPlayer.CurrentEventID, mPlayer.CurrentLevel, mPlayer.mPurchaseSegment, mPlayer.mPurchaseAmount, mPlayer.mPurchaseArppu, mPlayer.mTotalPurchaseAmount, mPlayer.mMonthlyPurchaseSegment, mPlayer.mMonthlyPurchaseAmount, subQuantity, null);
    }

    public int AddGiftHeartDirect(int quantity, Def.ITEM_GET_KIND getkind)
    {
        int overflow = 0;
        if (mPlayer.LifeCount + quantity > mPlayer.MaxLifeCount)
        {
            GiftItem gift = new GiftItem();
            gift.GiftKind = GiftKind.ITEM;
            gift.ItemKind = 1;
            gift.Quantity = quantity;
            overflow = quantity;
            SingletonMonoBehaviour<GameMain>.Instance.AddGiftLocal(gift, getkind);
        }
        else
        {
            mPlayer.AddLifeCount(quantity);
        }
        return overflow;
    }

    public static int IOSVersionNumber
    {
        get
        {
#if UNITY_IPHONE
            return RTNUtil.GetIOSVersion();
#else
            return 0;
#endif
        }
    }

    public MessageCardData GetMessageCardData(int id)
    {
        return mMessageCardData.FirstOrDefault(dat => dat.ID == id);
    }

    public PlanetCompleteRewardData GetPlanetCompleteRewardData(int completeNum)
    {
        return mPlanetCompleteRewardData.FirstOrDefault(dat => dat.CompNum == completeNum);
    }

    public List<PlanetCompleteRewardData> GetPlanetCompleteRewardDataNextGetList(int completeNum)
    {
        return mPlanetCompleteRewardData.Where(dat => dat.CompNum > completeNum).ToList();
    }

    public bool HasMessageCardURLData()
    {
        return mMessageCardURLData != null;
    }

    public void GetMessageCardUrlDataFromCDNServer(Action didend)
    {
        StartCoroutine(GetMessageCardUrlDataFromCDNServer_Sub(didend));
    }

    private IEnumerator GetMessageCardUrlDataFromCDNServer_Sub(Action didEnd)
    {
        if (HasMessageCardURLData())
        {
            didEnd();
            yield break;
        }
        yield return StartCoroutine(mCDNDataDownloader.DownloadParamData(CDNDataDownloader.DataType.MessageCard, 0, OnMessageCardURLDataDownloaded));
        didEnd();
    }

    private void OnMessageCardURLDataDownloaded(byte[] raw)
    {
        if (raw == null)
        {
            return;
        }
        try
        {
            string json = Encoding.UTF8.GetString(raw);
            List<MessageCardURLData> list = new List<MessageCardURLData>();
            new MiniJSONSerializer(null).Populate<List<MessageCardURLData>>(ref list, json);
            mMessageCardURLData = list;
        }
        catch (Exception e)
        {
            JALTAROLog.W("Parse MessageCardURL Failed.", e);
        }
    }

    public string GetMessageCardURL(int id)
    {
        if (mMessageCardURLData == null)
        {
            return null;
        }
        MessageCardURLData data = mMessageCardURLData.FirstOrDefault(dt => dt.ID == id);
        if (data == null)
        {
            return null;
        }
        return data.Url;
    }

    public bool IsEnableReview()
    {
        return false;
    }

    private void OnGetGameInfoFinished(bool bSuccess)
    {
        IsGetGameInfoSucces = bSuccess;
        IsGetGameInfoDone = true;
        if (mDidGetGameInfoEvent != null)
        {
            mDidGetGameInfoEvent(IsGetGameInfoSucces);
            mDidGetGameInfoEvent = null;
        }
        UpdatedStoreInfo = true;
    }
}
