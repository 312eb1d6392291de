/*
 * Holds a fixed catalogue of in-app purchase entries and answers lookups against it. Each entry
 * pairs an IAPKind with a store product id, an amount, an icon number and optional offer data.
 * Static helpers search IapInfoList by kind, id or PCOKind, returning null, string.Empty or 0 when
 * nothing matches, and classify PItem objects by their pcoKind or kind. The wallpaper helpers join
 * a PCOKind to the wallpaper records held by the GameMain singleton, so they need that instance to
 * exist. The limited-offer helpers turn a PCOKind and a LimitedPCOSegment into a delay in hours or
 * a substitute kind.
 */
using System.Collections.Generic;
using System.Linq;

public class PurchaceItemInfo
{
	/// <summary>
	/// Key used by GetPurchaceItemInfo(IAPKind); every entry in IapInfoList has a distinct kind.
	/// </summary>
	public IAPKind kind;
	/// <summary>
	/// NONE marks a plain item; any other value makes IsPCO true and lets the PCOKind-based lookups
	/// find this entry.
	/// </summary>
	public PCOKind pcoKind;
	/// <summary>
	/// Store product id, the key for GetPurchaceItemInfo(string) and for PURCHACE_COST_TBL, which
	/// has a key for every id in IapInfoList.
	/// </summary>
	public string id;
	public int amount;
	public int icon;
	public IMAGE_NO originCampeignImage;
	/// <summary>
	/// When set, holds the product id of another entry (SD7 points at the SD1 id), so that entry
	/// can be fetched with GetPurchaceItemInfo(string); null otherwise.
	/// </summary>
	public string originPrice;
	/// <summary>
	/// Read together with increaseType: SD41 carries 50 with PERSENT and SD44 carries 5 with NUM,
	/// while every other entry keeps 0 and NONE.
	/// </summary>
	public int increaseGem;
	public IncreaseType increaseType;

	/// <summary>
	/// Only kind, id, amount and icon are required; the defaults describe an item with no badge
	/// image, no offer kind, no reference price and no bonus.
	/// </summary>
	public PurchaceItemInfo(IAPKind kind, string id, int amount, int icon, IMAGE_NO originCampeignImage = IMAGE_NO.NONE, PCOKind pcoKind = PCOKind.NONE, string originPrice = null, int increaseGem = 0, IncreaseType increaseType = IncreaseType.NONE)
	{
		this.kind = kind;
		this.id = id;
		this.amount = amount;
		this.icon = icon;
		this.originCampeignImage = originCampeignImage;
		this.pcoKind = pcoKind;
		this.originPrice = originPrice;
		this.increaseGem = increaseGem;
		this.increaseType = increaseType;
	}

	/**
	 * PCOの壁紙購入検出用
	 */
	public static bool IsWallPaperPcoKind(PCOKind kind) {
		// The four kinds returning true are exactly the kinds GetWallPaperPco_WallPaperID handles;
		// every other kind gets 0 there.
		switch (kind) {
		case PCOKind.TutorialLimitedPack:
		case PCOKind.WallPaper_Regular:
		case PCOKind.WallPaper_Regular2:
		case PCOKind.WallPaper_Regular3:
			return true;
		default:
			return false;
		}
	}
	/**
	 * PCOの壁紙購入判定で、対象の壁紙IDを返す
	 */
	public static int GetWallPaperPco_WallPaperID(PCOKind kind) {
		// TutorialLimitedPack maps straight to wallpaper ID 36 without consulting the wallpaper
		// data.
		if (kind == PCOKind.TutorialLimitedPack) {
			return 36;
		}

		// found is the Pco number searched for in the wallpaper data; it stays 0 for any kind
		// outside the three regular wallpaper kinds, which skips the lookup.
		int found = 0;
		switch (kind) {
		case PCOKind.WallPaper_Regular:
			found = 1;
			break;
		case PCOKind.WallPaper_Regular2:
			found = 2;
			break;
		case PCOKind.WallPaper_Regular3:
			found = 3;
			break;
		default:
			break;
		}

		if (found > 0) {
			// Takes the first wallpaper record whose Pco equals found, so WallPaper_Regular2 gives
			// found = 2 and returns the ID of the first record with Pco 2; this reads the GameMain
			// singleton, so that instance must be loaded.
			var wallpp = SingletonMonoBehaviour<GameMain>.Instance.WallpaperDatas.FirstOrDefault(t => t.Pco == found);
			if (wallpp != null) {
				return wallpp.ID;
			}
		}
		// 0 covers both an unhandled kind and a Pco number with no matching record.
		return 0;
	}

	/// <summary>
	/// Lookups scan this array in order and take the first match, so order matters where entries
	/// share a value: NoParchacePack0 appears on SD6, SD7 and SD9, and InfiniteHeart60 on SD41,
	/// SD43 and SD44, and the first of each wins in the PCOKind lookups.
	/// </summary>
	public static readonly PurchaceItemInfo[] IapInfoList = new PurchaceItemInfo[] {
		// ゲームコイン
		new PurchaceItemInfo(IAPKind.SD0,  "com.jaltaro.sd0" , 10   , 0,  IMAGE_NO.NONE) ,
		new PurchaceItemInfo(IAPKind.SD1,  "com.jaltaro.sd1" , 60   , 1,  IMAGE_NO.NONE) ,
		new PurchaceItemInfo(IAPKind.SD2,  "com.jaltaro.sd2" , 120  , 2,  IMAGE_NO.NONE) ,
		// 300  4800  Most Popular
		new PurchaceItemInfo(IAPKind.SD3,  "com.jaltaro.sd3" , 300  , 3,  IMAGE_NO.MOST_POPULAR ) ,
		new PurchaceItemInfo(IAPKind.SD4,  "com.jaltaro.sd4" , 600  , 4,  IMAGE_NO.NONE) ,
		// 850  13000  Bargain
		new PurchaceItemInfo(IAPKind.SD5,  "com.jaltaro.sd5" , 850  , 5,  IMAGE_NO.BARGAIN ) ,
		// プレイ回数追加
		new PurchaceItemInfo(IAPKind.SD6,  "com.cmb.sd6" , 60   , 6,  IMAGE_NO.NONE , PCOKind.NoParchacePack0) ,
		new PurchaceItemInfo(IAPKind.SD7,  "com.cmb.sd7" , 60   , 7,  IMAGE_NO.NONE , PCOKind.NoParchacePack0 , "com.jaltaro.sd1") ,
		new PurchaceItemInfo(IAPKind.SD8,  "com.cmb.sd8" , 10   , 0,  IMAGE_NO.NONE) ,
		new PurchaceItemInfo(IAPKind.SD9,  "com.cmb.sd9" , 120  , 9,  IMAGE_NO.NONE , PCOKind.NoParchacePack0) ,
		new PurchaceItemInfo(IAPKind.SD10, "com.cmb.sd10", 110  , 10,  IMAGE_NO.NONE , PCOKind.GW1) ,
		new PurchaceItemInfo(IAPKind.SD11, "com.cmb.sd11", 180  , 11,  IMAGE_NO.NONE , PCOKind.Heart5) ,
		new PurchaceItemInfo(IAPKind.SD12, "com.cmb.sd12", 300  , 12,  IMAGE_NO.NONE , PCOKind.LightWaightPack0, "com.jaltaro.sd3") ,
		new PurchaceItemInfo(IAPKind.SD13, "com.cmb.sd13", 400  , 13,  IMAGE_NO.NONE , PCOKind.Heart5) ,
		new PurchaceItemInfo(IAPKind.SD14, "com.cmb.sd14", 600  , 14,  IMAGE_NO.NONE , PCOKind.HeavyWaightPack0 , "com.jaltaro.sd4") ,
		new PurchaceItemInfo(IAPKind.SD15, "com.cmb.sd15", 530  , 15,  IMAGE_NO.NONE , PCOKind.Heart10) ,
		new PurchaceItemInfo(IAPKind.SD16, "com.cmb.sd16", 850  , 16,  IMAGE_NO.NONE , PCOKind.UltraWaightPack0 , "com.jaltaro.sd5") ,
		// 戻るボタン
		new PurchaceItemInfo(IAPKind.SD17, "com.cmb.sd17", 10	, 0,  IMAGE_NO.NONE) ,
		new PurchaceItemInfo(IAPKind.SD18, "com.cmb.sd18", 10	, 0,  IMAGE_NO.NONE) ,
		new PurchaceItemInfo(IAPKind.SD19, "com.cmb.sd19", 10	, 0,  IMAGE_NO.NONE) ,
		new PurchaceItemInfo(IAPKind.SD20, "com.cmb.sd20", 10	, 0,  IMAGE_NO.NONE) ,
		new PurchaceItemInfo(IAPKind.SD22, "com.cmb.sd22", 10   , 0,  IMAGE_NO.NONE) ,
		// ジェムパック
		new PurchaceItemInfo(IAPKind.SD23, "com.cmb.sd23", 15	, 23, IMAGE_NO.NONE , PCOKind.GW0) ,
		// SpinPanel
		new PurchaceItemInfo(IAPKind.SD24, "com.cmb.sd24", 10	, 0,  IMAGE_NO.NONE) ,
		new PurchaceItemInfo(IAPKind.SD25, "com.cmb.sd25", 10	, 0,  IMAGE_NO.NONE) ,
		new PurchaceItemInfo(IAPKind.SD26, "com.cmb.sd26", 10	, 0,  IMAGE_NO.NONE) ,
		new PurchaceItemInfo(IAPKind.SD27, "com.cmb.sd27", 10	, 0,  IMAGE_NO.NONE) ,
		new PurchaceItemInfo(IAPKind.SD28, "com.cmb.sd28", 10	, 0,  IMAGE_NO.NONE) ,
		new PurchaceItemInfo(IAPKind.SD29, "com.cmb.sd29", 10	, 0,  IMAGE_NO.NONE) ,
		new PurchaceItemInfo(IAPKind.SD30, "com.cmb.sd30", 10	, 0,  IMAGE_NO.NONE) ,
		// テキスト使用
		new PurchaceItemInfo(IAPKind.SD31, "com.cmb.sd31", 10	, 0,  IMAGE_NO.NONE) ,
		new PurchaceItemInfo(IAPKind.SD32, "com.cmb.sd32", 10	, 0,  IMAGE_NO.NONE) ,
		new PurchaceItemInfo(IAPKind.SD33, "com.cmb.sd33", 10	, 0,  IMAGE_NO.NONE) ,
		new PurchaceItemInfo(IAPKind.SD34, "com.cmb.sd34", 10	, 0,  IMAGE_NO.NONE) ,
		new PurchaceItemInfo(IAPKind.SD35, "com.cmb.sd35", 10	, 0,  IMAGE_NO.NONE) ,
		new PurchaceItemInfo(IAPKind.SD36, "com.cmb.sd36", 10	, 0,  IMAGE_NO.NONE) ,
		new PurchaceItemInfo(IAPKind.SD37, "com.cmb.sd37", 10	, 0,  IMAGE_NO.NONE) ,
		// CPO
		new PurchaceItemInfo(IAPKind.SD38, "com.cmb.sd38", 60  ,  38,  IMAGE_NO.NONE , PCOKind.TutorialLimitedPack , "com.jaltaro.sd1") ,
		new PurchaceItemInfo(IAPKind.SD40, "com.cmb.sd40", 10  ,  0,  IMAGE_NO.NONE) ,
		// 15 800 x [人数*インプレッション/日 * 0.05*0.05 AVE10
		new PurchaceItemInfo(IAPKind.SD41, "com.cmb.sd41", 15    ,  41,  IMAGE_NO.NONE , PCOKind.InfiniteHeart60, null, 50, IncreaseType.PERSENT) ,
		new PurchaceItemInfo(IAPKind.SD42, "com.cmb.sd42", 10   ,  0,  IMAGE_NO.NONE) ,
		// 60 x 8 = 480
		new PurchaceItemInfo(IAPKind.SD43, "com.cmb.sd43", 60    ,  43,  IMAGE_NO.NONE , PCOKind.InfiniteHeart60 , "com.jaltaro.sd1") ,
		new PurchaceItemInfo(IAPKind.SD44, "com.cmb.sd44", 65    ,  44,  IMAGE_NO.NONE , PCOKind.InfiniteHeart60, null, 5, IncreaseType.NUM) ,
		// 20 800 x [人数*インプレッション/日 * 0.05*0.05=2.5 AVE10]
		new PurchaceItemInfo(IAPKind.SD45, "com.cmb.sd45", 20    ,  45,  IMAGE_NO.NONE , PCOKind.WallPaper_Regular),
		// 壁紙３
		new PurchaceItemInfo(IAPKind.SD49, "com.cmb.sd49", 20    ,  49,  IMAGE_NO.NONE , PCOKind.WallPaper_Regular3),
		// 壁紙２
		new PurchaceItemInfo(IAPKind.SD53, "com.cmb.sd53", 20    ,  53,  IMAGE_NO.NONE , PCOKind.WallPaper_Regular2),
	};

	public enum IMAGE_NO {
		NONE	   = 0 ,
		BARGAIN    = 1 ,
		MOST_POPULAR = 2 ,
		ONE_TIME_OFFER = 3 ,
		NEW       = 4 ,
		FIRST_TIME = 5 ,
		ADD_AMOUNT = 6 ,
		RECOMMEND = 7 ,
	};

	public enum IncreaseType {
		NONE = 0,
		NUM = 1,
		PERSENT = 2,
	};

	public enum PCOKind {
		NONE = 0,
		NoParchacePack0 = 1,		// プレイ回数パック
		LightWaightPack0,
		HeavyWaightPack0,
		UltraWaightPack0,
		GW0,		// ジェムパック
		GW1,		// ジェムパック
		TutorialLimitedPack,		// チュートリアル限定特別パック
		CramOnlyTutorialLimitedExitUserPack,		// チュートリアル埋め込みするためのダミーPCOKind
		InfiniteHeart60,		// 小・大パック共通 無制限ハートパック
		WallPaper_Regular,		// 板チョコ
		WallPaper_Regular2,	// コインチョコ
		Heart5, 	// 限定ハートパック(小)
		Heart10,	// 限定ハートパック(大)
		WallPaper_Regular3,	// カボチャチョコ
	};

	public enum LimitedPCOSegment
	{
		NONE = 0,
		EXIST_USER,
		NEW_USER
	}

	public enum LevelPCOSegment
	{
		Level31_45,
		Level46_60,
		Level61_75
	}

	/// <summary>
	/// Each member's numeric value equals its suffix, kept by the explicit values at SD22, SD40,
	/// SD49 and SD53; 21, 39, 46 to 48 and 50 to 52 have no member.
	/// </summary>
	public enum IAPKind {
		SD0,
		SD1,
		SD2,
		SD3,
		SD4,
		SD5,
		SD6,
		SD7,
		SD8,
		SD9,
		SD10,
		SD11,
		SD12,
		SD13,
		SD14,
		SD15,
		SD16,
		SD17,
		SD18,
		SD19,
		SD20,
		SD22 = 22,
		SD23,
		SD24,
		SD25,
		SD26,
		SD27,
		SD28,
		SD29,
		SD30,
		SD31,
		SD32,
		SD33,
		SD34,
		SD35,
		SD36,
		SD37,
		SD38,
		SD40 = 40,
		SD41,
		SD42,
		SD43,
		SD44,
		SD45,
		SD49 = 49,
		SD53 = 53
	}

	public static PurchaceItemInfo GetPurchaceItemInfo(IAPKind kind) {
		// Every named IAPKind member has an entry, so null comes back only for an int cast to
		// IAPKind that names no member.
		return IapInfoList.FirstOrDefault(t => t.kind == kind);
	}

	public static PurchaceItemInfo GetPurchaceItemInfo(string id) {
		// Matches the id with exact string equality; an unknown or null id returns null.
		return IapInfoList.FirstOrDefault(t => t.id == id);
	}

	public static bool IsPCO(PItem item) {
		// Any pcoKind other than NONE counts, including the gem and heart packs.
		return item.pcoKind != PCOKind.NONE;
	}

	public static bool IsLimitedPCOKind(PItem item) {
		bool result = false;
		// Only TutorialLimitedPack counts as limited.
		switch (item.pcoKind) {
		case PCOKind.TutorialLimitedPack:
			result = true;
			break;
		default:
			break;
		}
		return result;
	}

	public static bool IsLevelSegmentPCOKind(PItem item) {
		bool result = false;
		// Tests the IAPKind rather than pcoKind; the three kinds listed are the table entries that
		// carry InfiniteHeart60.
		switch (item.kind) {
		case IAPKind.SD41:
		case IAPKind.SD43:
		case IAPKind.SD44:
			result = true;
			break;
		default:
			break;
		}
		return result;
	}

	public static string GetLimitedPcoIapItemId(PCOKind pcoKind)
	{
		// The first entry with this pcoKind wins, so NoParchacePack0 yields the SD6 id; a kind
		// with no entry, such as CramOnlyTutorialLimitedExitUserPack, yields string.Empty.
		var info = IapInfoList.Where(t => t.pcoKind == pcoKind).FirstOrDefault();
		if (info == null) {
			return string.Empty;
		}
		return info.id;
	}

	public static int GetLimitedPcoSpawnHour(PCOKind pcoKind, LimitedPCOSegment segment)
	{
		int spawnHour = 0;	// 即時

		// The delay applies only when some entry carries pcoKind; otherwise, or with segment NONE,
		// the result stays 0.
		var info = IapInfoList.Where(t => t.pcoKind == pcoKind).FirstOrDefault();
		if (info != null) {
			switch (segment) {
			case LimitedPCOSegment.EXIST_USER:
				spawnHour = 1;
				break;
			case LimitedPCOSegment.NEW_USER:
				spawnHour = 96;//4日後
				break;
			default:
				break;
			}
		}

		return spawnHour;
	}

	/// <summary>
	/// チュートリアル限定パック　練習帰りユーザー用の割安内容はTutorialLimitedPackと配信項目が異なるためのメソッド
	/// </summary>
	/// <returns>The cram only tutorial limited exit user pack pco kind.</returns>
	public static int CramPcoKindFromLimitedPcoSegmen(int pcoKind, LimitedPCOSegment segment)
	{
		// Works on the int value of the kind: TutorialLimitedPack (7) with EXIST_USER becomes
		// CramOnlyTutorialLimitedExitUserPack (8), and any other pair is returned unchanged.
		if (pcoKind == (int)PCOKind.TutorialLimitedPack && segment == LimitedPCOSegment.EXIST_USER) {
			pcoKind = (int)PCOKind.CramOnlyTutorialLimitedExitUserPack;
		}

		return pcoKind;
	}

	// SDXX - 料金 の料金テーブル 中国対応で使用する
    public static Dictionary<string, int> PURCHACE_COST_TBL = new Dictionary<string, int>()
    {
        { "com.jaltaro.sd0",  120 },
        { "com.jaltaro.sd1",  600 },
        { "com.jaltaro.sd2",  1080 },
        { "com.jaltaro.sd3",  2400 },
        { "com.jaltaro.sd4",  4700 },
        { "com.jaltaro.sd5",  6000 },

        { "com.cmb.sd6",  360 },
        { "com.cmb.sd7",  480 },

        { "com.cmb.sd8",  720 },
        { "com.cmb.sd9",  840 },
        { "com.cmb.sd10", 960 },
        { "com.cmb.sd11", 1600 },
        { "com.cmb.sd12", 1900 },
        { "com.cmb.sd13", 3200 },
        { "com.cmb.sd14", 3700 },
        { "com.cmb.sd15", 4200 },
        { "com.cmb.sd16", 4800 },
        { "com.cmb.sd17", 5800 },
        { "com.cmb.sd18", 8800 },
        { "com.cmb.sd19", 9800 },
        { "com.cmb.sd20", 10800 },

        { "com.cmb.sd22", 960 },

        { "com.cmb.sd23", 120 },

        { "com.cmb.sd24", 1080 },
        { "com.cmb.sd25", 120 },
        { "com.cmb.sd26", 600 },
        { "com.cmb.sd27", 120 },
        { "com.cmb.sd28", 600 },
        { "com.cmb.sd29", 1080 },
        { "com.cmb.sd30", 2400 },
        { "com.cmb.sd31", 4700 },
        { "com.cmb.sd32", 6000 },
        { "com.cmb.sd33", 2400 },
        { "com.cmb.sd34", 6000 },
        { "com.cmb.sd35", 2400 },
        { "com.cmb.sd36", 4700 },
        { "com.cmb.sd37", 6000 },

        { "com.cmb.sd38", 120 },

        { "com.cmb.sd40", 600 },
        { "com.cmb.sd41", 120 },
        { "com.cmb.sd42", 120 },
        { "com.cmb.sd43", 480 },
        { "com.cmb.sd44", 600 },
        { "com.cmb.sd45", 240 },
        { "com.cmb.sd49", 240 },
        { "com.cmb.sd53", 240 },
    };
}
