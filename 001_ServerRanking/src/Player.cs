/*
 * Holds one player's saved game state (server identity, currencies, lives, items, stage results,
 * event progress) and turns it into a single versioned binary record and back. CreateForNewPlayer
 * builds a fresh state. Serialize writes every field in a fixed order and ends with an MD5 of a
 * short summary string. Deserialize reads the same order, using the stored version number to
 * decide which later fields exist and filling defaults for older saves, then compares the hash.
 * Spends recorded in PlayerPrefs between saves are applied by PlayerPrefsDataExecute and cleared
 * when Serialize runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// One instance holds one save record. The constructor only sets identity and runtime work fields,
/// so collections such as Boosters, Stages and Gifts stay null until CreateForNewPlayer or
/// Deserialize fills them. Item and stage accessors need one of those two paths to have run first.
/// </summary>
public class Player : IPlayer, ICloneable
{
	// プレイヤー画像保存先パス
	private const string ICON_PATH_FORMAT = "my.dat";

	// セーブデータのバージョン
	private const short CURRENT_SAVE_VERSION = 1560;

	// PlayerPrefsのキー
	public const string PPKEY_LIFE = "Life";
	/// <summary>
	/// PlayerPrefsDataExecute reads the life and booster keys as amounts to subtract from the
	/// loaded state; this class never writes them. PlayerPrefsDataClear deletes most of these keys,
	/// but it leaves this last-life-use time in place.
	/// </summary>
	public const string PPKEY_LIFEUSETIME = "LifeUseTime";
	public const string PPKEY_BW0 = "BW0";
	public const string PPKEY_BB0 = "BB0";
	public const string PPKEY_BR0 = "BR0";
	public const string PPKEY_FREE_BOOSTER_USE_TIME = "FreeBstUseTime";
	public const string PPKEY_FREE_BW0 = "FreeBW0";
	public const string PPKEY_FREE_BB0 = "FreeBB0";
	public const string PPKEY_FREE_BR0 = "FreeBR0";
	/// <summary>
	/// SetInfinitLifeRemainTime writes the remaining infinite-life seconds here. After a load,
	/// PlayerPrefsDataExecute uses the value to shorten InfiniteLifeTimeSec when the stored value
	/// is smaller.
	/// </summary>
	public const string PPKEY_INFINITELIFEREMAINTIME = "InfiniteLifeRemainTime";
	/// <summary>
	/// GetInfiniteLife records these four values when an infinite-life period starts. CramEndheart
	/// reads them to report results for that period and then deletes all four.
	/// </summary>
	public const string PPKEY_INFINITELIFE_DURATION = "InfiniteLifeDuration";
	public const string PPKEY_INFINITELIFE_PREV_PLAYCOUNT = "InfiniteLifePrevPlayCount";
	public const string PPKEY_INFINITELIFE_PREV_WINCOUNT = "InfiniteLifePrevWinCount";
	public const string PPKEY_INFINITELIFE_PREV_LOSECOUNT = "InfiniteLifePrevLoseCount";
	public const string PPKEY_SWRVE_MODE = "SwrveMode";
	/// <summary>
	/// These three challenge keys hold 0 or 1. SetLastPlayTrialEventID resets all three to 0
	/// whenever the trial event ID changes.
	/// </summary>
	public const string PPKEY_TRIAL_MOUNTAIN_CHALLENGE = "TrialMountainChallenge";
	public const string PPKEY_TRIAL_MOUNTAIN_HARD_CHALLENGE = "TrialMountainHardChallenge";
	public const string PPKEY_PLANETTOUR_CHALLENGE = "PlanetTourChallenge";
	/// <summary>
	/// ReturnHeartByMovie reads this key. A value of 1 refills one life only while normal lives are
	/// below the maximum, a value of 2 refills one regardless, and the key is then deleted.
	/// </summary>
	public const string PPKEY_MOVIEWATCH = "hctaWM";
	/// <summary>
	/// PlayerPrefsDataExecute subtracts this count from the EV6_REQUESTUP booster, in the same way
	/// as the other booster keys.
	/// </summary>
	public const string PPKEY_EV6_REQUESTUP = "Ev6RequestUp";

	/// <summary>
	/// Stride of the RoadBlockRewardSaveData key, which is stage * 3 + reward index; for example,
	/// stage 4 reward 2 becomes key 14. The reward accessors treat any index of 3 or more as out of
	/// range.
	/// </summary>
	private const int RoadBlockRewardMax = 3;		// ロードブロックごとの報酬数
	/// <summary>
	/// ReduceEventArchive keeps only this many of the newest briefs in EventArchive and folds the
	/// older ones into the running totals.
	/// </summary>
	private readonly int EVENT_ARCHIVE_MAX = 2;		// 保持するイベント実績の最大数

	/// <summary>
	/// This holds the version read from the file. Serialize ignores it and always writes
	/// CURRENT_SAVE_VERSION, so loading and then saving upgrades the record.
	/// </summary>
	public short Version;						// セーブファイルのバージョン

	// アプリバージョン
	public string AppName;
	public short AppVersion;					// アプリケーションバージョン
	public short DataSetVersion;				// 内部データバージョン
	/// <summary>
	/// Baseline for several time checks: UpdateIntervalDay, both time-cheat checks, and resumed
	/// infinite-life and booster timers. Deserialize also copies it into mLastLoginTime.
	/// </summary>
	public System.DateTime LastPlayTime;		// 最終プレイ時刻

	// サーバーアクセス用の情報
	public string GUID { get; private set; }		// GUID

	// サーバー登録済みの場合のみ返すGUID
	public string RegisteredGUID
	{
		get
		{
			// Yields string.Empty whenever the registration flag is false, even when a GUID has
			// already been generated.
			return IsRegisteredGUIDToServer ? GUID : string.Empty;
		}
	}

	// サポートID
	public string SupportID { get; private set; }	// サーバー発行ユーザー識別サポート番号

	public string UUID { get; private set; }		// UUID

	public string NickName { get; private set; }	// 名前

	public string HiveId { get; private set; }		// Hive ID

	public string InitialHiveId { get; private set; }		// サーバー上の最初にいたユーザーとしてのHiveID

	/// <summary>
	/// GenerateGUID sets this to false. CheckRegistGUIDToServerEx sets it to true on a successful
	/// registration. After a network failure it becomes true only when both UUID and SupportID are
	/// already held.
	/// </summary>
	public bool IsRegisteredGUIDToServer { get; private set; } // サーバー登録完了状態

	/// <summary>
	/// Set by UpdateForGenerateTransferCode. It is cleared by ClearTransferCode, by the
	/// transfer-state updates, by UpdateForFinishTransfer and by InitGUID.
	/// </summary>
	public string TransferCode { get; private set; }			// ユーザー引き継ぎ用コード

	// 引き継ぎコード拒否側の禁止設定
	public bool IsDispCautionOfTransferCodeNoConnection { get; set; }

	// 旧バージョンの情報
	public string OldAppName;				// 旧バージョンのアプリケーション名
	public short OldAppVersion;				// 旧バージョンのAppVersion
	public short OldDataSetVersion;			// 旧バージョンのDataSetVersion
	public System.DateTime OldLastPlayTime;	// 旧バージョンの最後にプレイした時間
	public string OldUUID { get; set; }			// 旧バージョンのUUID
	public string OldNickName { get; set; }		// 旧バージョンの名前
	public string OldHiveId { get; set; }		// 旧バージョンのHiveID

	// MP
	public string MPNickName { get; set; }		// MPで使用するニックネーム
	public void SetPhotonPlayerName(string name) { MPNickName = name; }
	public Dictionary<string, int> FriendETags { get; set; }	// friend list ETags, cleared on SNS login
	public int MPWoodStockIndex { get; set; }	// MPで使用する板情報
	public int MPFirstSettingFlags { get; set; }
	public bool MPUseLocation { get; set; }		// 位置情報設定
	public float MPLat { get; set; }	// 緯度
	public float MPLng { get; set; }	// 経度
	public float MPRad { get; set; }	// 半径
	public float MPRadAllRoom { get; set; }	// 公開部屋検索範囲

	// バックアップ関係
	public int RestoreTransactionCount;				// リストア回数
	/// <summary>
	/// UpdateRestoreCount resets RestoreTransactionCount when this time falls on a different date
	/// than today, and CheckRestoreCount allows at most 6 restores per day.
	/// </summary>
	public System.DateTime LastRestoreTransactionTime;	// 前回リストア時間

	// 現在のレベル(PlayableMaxLevelと同じ値だがアプリケーション内ではこちらから参照)
	public int Level {
		get
		{
			// Level, MasterCurrency, SecondaryCurrency and Experience together form the checksum
			// string at the end of the save record, so changing what any of them returns makes old
			// saves fail the check.
			return PlayableMaxLevel;
		}
	}

	// 有償Dollarの所持数
	public int MasterCurrency {
		get {
			return DollarAtPurchase;
		}
	}

	// 無償Dollarの所持数
	public int SecondaryCurrency {
		get {
			return DollarAtGift;
		}
	}

	// プレイ時間を経験値に変換
	public int Experience {
		get {
			// Math.Floor truncates TotalPlayTime, so a value of 12.7 gives 12. This number is part
			// of the save checksum.
			return (int)Math.Floor(TotalPlayTime);
		}
	}

	// 最大ライフ数
	public int MaxLifeCount {
		get {
			// Sum of both capacities. The life methods compare against MaxNormalLifeCount and
			// MaxExtendLifeCount separately, not against this total.
			return MaxNormalLifeCount + MaxExtendLifeCount;
		}
	}

	// 所持ライフ数
	public int LifeCount {
		get {
			// When MaxHeartUp is active, IsNormalLifeFull and SubLifeCount compare this total
			// against MaxNormalLifeCount + MaxHeartUpCount.
			return NormalLifeCount + ExtendLifeCount;
		}
	}

	// Dollarの所持数
	public int Dollar {
		get {
			// SubDollar spends DollarAtPurchase first and takes the shortfall from DollarAtGift;
			// AddDollar caps this total at Constants.HAVE_LIMIT_SD.
			return DollarAtPurchase + DollarAtGift;
		}
	}

	// タイムチートペナルティー
	public double TimeCheatPenalty;			// ペナルティー時間
	public double OldTimeCheatPenalty;		// ひとつ前のペナルティー時間
	/// <summary>
	/// SuppressTimeCheater measures elapsed time from this value. CheckTimeCheatPenalty,
	/// SuppressTimeCheater and ResetTimeCheaterPenalty each move it to the current time.
	/// </summary>
	public System.DateTime LastLocalTimeCheatCheckTime = DateTimeUtil.UnitTimeEpoch;		// 前回端末時間チェック時間

	/// <summary>
	/// The latest LastPlayTime that CheckTimeCheatPenalty has seen; the epoch means no value is
	/// set. It goes back to the epoch when the penalty runs out or is reset.
	/// </summary>
	public System.DateTime FutureLastPlayLocalCheatTime;	// 将来的に呼ばれるであろうLastPlayTimeの値を保持しておく

	/// <summary>
	/// Deserialize reads these four times only to move through the stream and then resets them to
	/// the epoch, so their intervals start over after every load.
	/// </summary>
	public System.DateTime LastGetGameInfo = DateTimeUtil.UnitTimeEpoch;		// 前回ゲーム情報取得時刻
	public System.DateTime LastGetSupportTime = DateTimeUtil.UnitTimeEpoch;		// 前回運営からのお知らせを確認した時刻
	public System.DateTime LastGetGiftTime = DateTimeUtil.UnitTimeEpoch;		// 前回プレゼントを取得した時刻
	public System.DateTime LastRewardBonusTime = DateTimeUtil.UnitTimeEpoch;	// 前回プレゼントを受け取りボーナスを送った日時

	public int CurrentLevel;                // 次に挑戦する面
	public int OpenNoticeLevel;             // お知らせを表示した最大面
	public int MaxNormalLifeCount;          // 通常時に許可する最大ライフ返却数
	public int MaxExtendLifeCount;          // エクストラ時に許可する最大ライフ返却数
	/// <summary>
	/// AddLifeCount caps NormalLifeCount at MaxNormalLifeCount and moves any overflow into
	/// ExtendLifeCount, which is capped at MaxExtendLifeCount. SubLifeCount takes from
	/// ExtendLifeCount first.
	/// </summary>
	public int NormalLifeCount;             // 通常ライフ所持数
	public int ExtendLifeCount;             // エクストラライフ所持数
	/// <summary>
	/// Anchor of the recovery timer: the next life is due LIFE_RECOVER_SEC after this time.
	/// CheckTimeCheatPenalty and ResetTimeCheaterPenalty can set it into the future to hold back
	/// recovery.
	/// </summary>
	public DateTime OldestLifeUseTime;      // 最終ライフ消費時刻
	public int DollarAtPurchase;            // 有償ドル所持数
	public int DollarAtGift;                // 無償ドル所持数
	/// <summary>
	/// CheckAndAdjustMaxLevel keeps this value a multiple of 15 between Constants.MAX_LEVEL and
	/// Constants.MAX_AVAILABLE_LEVEL.
	/// </summary>
	public int MaxLevel = 15;				// クリア出来る最大面数

	/// <summary>
	/// A missing key counts as zero in GetBoosterNum, and SubBoosterNum never stores a value below
	/// zero.
	/// </summary>
	private Dictionary<Def.BOOSTER_KIND, int> Boosters;     // ブースター所持数
	private Dictionary<Def.OTHERITEM_KIND, int> OtherItems;	// その他アイテム

	public PlayerCompanion Companion;				// コンパニオン（各解禁）
	public short SelectedCompanion;                 // 選択中コンパニオン
	/// <summary>
	/// Serialize writes only the keys set to true, so false entries disappear after a save and
	/// load. New players start with skin 0 unlocked.
	/// </summary>
	public Dictionary<int, bool> Skins;				// 衣装
	public short SelectedSkin;						// 選択中衣装
	public Dictionary<int, bool> Accessories;       // アクセサリ
	public int UnlockAccessoriesNoticeCount;		// アクセサリー解放のお知らせ表示回数
	public Dictionary<int, byte> CollectionRewardProgression;			// コレクションページ報酬受け取り情報

	/// <summary>
	/// Serialize writes only completed indices. AllTutorialReset clears this map except for five
	/// indices.
	/// </summary>
	private Dictionary<int, bool> CompleteTutorials;// チュートリアル完了フラグ
	private Dictionary<string, bool> CompleteStories;//  ストーリー
	private Dictionary<int, PlayerStageData> Stages;// ステージ情報
	public int PlayableMaxLevel;				// プレイ可能な最大level
	public IDictionary<string, MyFriend> Friends;	// 友だちリスト
	public Dictionary<int, bool> CompleteStarsEffect; // ☆数演出完了フラグリスト
	/// <summary>
	/// A value of -1 means the cached total must be recomputed. AddStageData and RemoveStageData
	/// set all three caches back to -1 whenever Stages changes.
	/// </summary>
	private int mClearLevelCache = -1;				// クリアレベルのキャッシュ
	private int mTotalStartsCache = -1;				// スター数のキャッシュ
	private long mTotalHighScoreCache = -1;			// Hiスコアのキャッシュ
	/// <summary>
	/// Changing this through SetLastPlayTrialEventID also resets the three challenge keys in
	/// PlayerPrefs.
	/// </summary>
	private int LastPlayTrialEventID;				// 最後にプレイしたトライアルイベントのID
	public int CurrentEventID;						// 最後にプレイした（または、している）イベントのID
	public Dictionary<Def.TRIAL_MOUNTAIN_GRADE, int> TrialEventAchievements;	// トライアルイベントで報酬を受け取ったフラグリスト
	public int MedalAtGift;                         // メダル所持数
	public Dictionary<int, bool> Wallpapers;		// WALLPAPER所持数
	/// <summary>
	/// Entries with status 0 are skipped by Serialize, so 0 and an absent key mean the same thing.
	/// UnlockWallpaper sets the status to 1 on the first unlock.
	/// </summary>
	public Dictionary<int, short> WallpaperStatus;	// WALLPAPER状態
	public OneMoreHeart OneMoreHeart;				// 1クリック回復どんどん情報
	public ShuffleChance ShuffleChance;				// シャッフル交換所情報
	public LimitedPcoSaveData LimitedPcoSaveData;	// 期間限定加盟店情報

	/// <summary>
	/// New players start at NEED_FETCH_BACKUP. CompleteRestoreGetGameState moves the status to
	/// NEED_UPLOAD_BACKUP, and ResetRestoreStatus ends at NONE. Deserialize restores the saved
	/// value from version 1390 on.
	/// </summary>
	public Def.SAVEDATA_RESTORE_STATUS RestoreStatus;	// リストアのステータス

	public System.DateTime FirstMaxHeartUpGainTime = DateTimeUtil.UnitTimeEpoch;	// 初回のLAB.6購入/補充を行った時間
	public System.DateTime MaxHeartUpGainTime = DateTimeUtil.UnitTimeEpoch;		// 最後にLAB.6購入/補充を行った時間
	public System.DateTime MaxHeartUpLostTime = DateTimeUtil.UnitTimeEpoch;		// LAB.6の効果期限

	/// <summary>
	/// PushPlayStageButton lets a stage start with zero lives while this flag is true.
	/// </summary>
	public bool LastInfiniteLife;				// 最後に確認した無限ライフ状態

	public bool IsDispCautionOfTransferCode;			// 引き継ぎコード注意喚起を1回表示したか

	public System.DateTime LastRequestTransferCode = DateTimeUtil.UnitTimeEpoch;		// 前回の引き継ぎコード申請時間
	/// <summary>
	/// Gems credited when Deserialize converts shuffle boosters from saves before version 1080. The
	/// value is not saved and stays set until ClearShuffle2GemNum.
	/// </summary>
	public int Shuffle2GemNum { get; private set; } // バージョンアップ時のみ使うシャッフル所持数格納用

	public void ClearShuffle2GemNum()
	{
		Shuffle2GemNum = 0;
	}

	// 除外リスト用 ================>
	/** サーバからのサーバタイム取得に成功したか */
	public bool mGetSupport;
	/** サーバからのキャンペーン取得に成功したか */
	public bool mGetCampaign;
	/** セーブデータのチェックサムエラーが発生したか */
	public bool mSumError;
	/** 新規プレイヤーフラグ */
	public bool mIsNewPlayer;
	/** データが壊れたか */
	public bool mBrokendSaveData;
	/** 新規プレイヤー向けダイアログを表示したか */
	public bool mDispedNewPlayerDialog;
	/** 無限ライフ使用フラグ */
	private bool mIsExtendLifeUse;
	/** 前回ログイン時刻 */
	public System.DateTime mLastLoginTime;
	/** 最後に受け取ったギフト一覧 */
	public IList<GiftItem> mModifiedGifts;
	/** アプリと、アプリ関連データの更新（外部Data含む） */
	public bool mIsUpdateFirstStartup;
	/** インターバル日数 */
	private int? intervalday = null;
	/// <summary>
	/// These purchase figures, like the flags above them, are not written by Serialize. InitWork
	/// zeroes them on every new or loaded instance, and AddMedal and SubMedal only pass them along
	/// in their server reports.
	/// </summary>
	public int mPurchaseSegment;						// 課金購入セグメント
	public int mPurchaseAmount;							// 最終課金額
	public int mPurchaseCount;							// 課金回数
	public int mPurchaseArppu;							// 初回課金額
	public int mMonthlyPurchaseSegment;					// 月別課金セグメント
	public int mMonthlyPurchaseAmount;					// 月別課金額
	public int mTotalPurchaseAmount;					// 累計課金額
	public System.DateTime mLastCheckPurchaseSegment = DateTimeUtil.UnitTimeEpoch;	// 最終課金情報チェック日時
	/// <summary>
	/// SubDollar adds every successful spend to this total; nothing in this class resets it.
	/// </summary>
	public int mSpendGemInLevel;						// プレイ中に消費したジェム数の積算値
	public bool mbRetHeart;								// 動画によりハートを補填したか
	// <==============

	public Player()
	{
		// InitGUID generates a GUID immediately. CreateForNewPlayer generates another, and
		// Deserialize replaces it or regenerates it depending on the save version.
		InitGUID();
		InitWork();
	}

	public int GetIntervalDay()
	{
		// Returns -1 until UpdateIntervalDay has stored a value.
		int returnInt = -1;
		int? Day = intervalday;
		if(Day.HasValue == true) {
			int? day = intervalday;
			returnInt = day.Value;
		}
		return returnInt;
	}

	public void UpdateIntervalDay()
	{
		// TimeSpan.Days truncates, so 2 days and 23 hours since LastPlayTime gives 2. The result
		// is negative when LastPlayTime is in the future.
		intervalday = (DateTime.Now - LastPlayTime).Days;
	}

	public bool IsExtendLifeUse()
	{
		return mIsExtendLifeUse;
	}

	public bool IsCheckedkPurchaseSegment() {
		// The epoch is the "never checked" value that InitWork sets.
		return (mLastCheckPurchaseSegment != DateTimeUtil.UnitTimeEpoch);
	}

	public void ReservedNetworkID()
	{
		// mNetworkID is created only here, so HasChangeNetworkID needs this method to have run at
		// least once. SetID copies the current identity strings and transfer state as the
		// baseline.
		if(mNetworkID == null) {
			mNetworkID = new NetworkID();
		}

		mNetworkID.SetID(this);
	}

	public bool HasChangeNetworkID()
	{
		// True when any identity field or the transfer state differs from the snapshot taken by
		// the last ReservedNetworkID call.
		return mNetworkID.HasChange(this);
	}

	public string IconFileName
	{
		get { return string.Format(ICON_PATH_FORMAT, UUID); }
	}

	private static string GetDefaultAppName()
	{
		// Reads the app name from the Network singleton, so that singleton must exist before
		// creating or saving a player.
		return SingletonMonoBehaviour<Network>.Instance.AppName;
	}

	/// <returns></returns>
	public object Clone()
	{
		// MemberwiseClone makes a shallow copy: the dictionaries, lists and nested save objects
		// are shared with the copy, not duplicated.
		return this.MemberwiseClone();
	}


	/// <summary>
	/// ワーク情報初期化
	/// </summary>
	private void InitWork()
	{
		// Resets runtime-only state that Serialize does not write. mGetSupport starts as true
		// while the other flags start as false. Deserialize calls this again after the constructor
		// has already done so.
		mGetSupport = true;
		mGetCampaign = false;
		mSumError = false;
		mIsNewPlayer = true;
		mBrokendSaveData = false;
		mIsExtendLifeUse = false;
		mLastLoginTime = DateTimeUtil.UnitTimeEpoch;
		mModifiedGifts = new List<GiftItem>();
		mIsUpdateFirstStartup = false;
		Shuffle2GemNum = 0;
		mPurchaseSegment = 0;
		mPurchaseAmount = 0;
		mPurchaseCount = 0;
		mPurchaseArppu = 0;
		mMonthlyPurchaseSegment = 0;
		mMonthlyPurchaseAmount = 0;
		mTotalPurchaseAmount = 0;
		mLastCheckPurchaseSegment = DateTimeUtil.UnitTimeEpoch;
		LastRequestTransferCode = DateTimeUtil.UnitTimeEpoch;
	}


	/// <summary>
	/// 新規ユーザー用のプレイヤー情報を生成する
	/// </summary>
	/// <returns></returns>
	public static Player CreateForNewPlayer()
	{
		// Needs the GameMain singleton for the board list and comic data, and the Network
		// singleton for the app name.
		Player data = new Player();

		data.Version = CURRENT_SAVE_VERSION;
		data.AppName = Player.GetDefaultAppName();
		data.AppVersion = CURRENT_SAVE_VERSION;
		data.DataSetVersion = CURRENT_SAVE_VERSION;
		data.LastPlayTime = System.DateTime.Now;

		// Generates a second GUID, replacing the constructor's one, and clears UUID, SupportID,
		// HiveId, NickName and TransferCode again.
		data.InitGUID();
		JALTAROLog.I(string.Format("CreateNewGUID={0}", data.GUID));
		data.OldAppName = string.Empty;
		data.OldAppVersion = 0;
		data.OldDataSetVersion = 0;
		data.OldLastPlayTime = new DateTime(0);
		data.OldUUID = string.Empty;
		data.OldNickName = string.Empty;
		data.OldHiveId = string.Empty;

		data.RestoreTransactionCount = 0;
		// Setting yesterday's date makes the first UpdateRestoreCount reset the restore counter.
		data.LastRestoreTransactionTime = DateTimeUtil.Yesterday;

		data.TimeCheatPenalty = 0.0;
		data.OldTimeCheatPenalty = 0.0;
		data.LastLocalTimeCheatCheckTime = DateTimeUtil.UnitTimeEpoch;
		data.LastGetGameInfo = DateTimeUtil.UnitTimeEpoch;
		data.LastGetSupportTime = DateTimeUtil.UnitTimeEpoch;
		data.LastGetGiftTime = DateTimeUtil.UnitTimeEpoch;
		data.LastRewardBonusTime = DateTimeUtil.UnitTimeEpoch;

		data.CurrentLevel = Constants.FIRST_LEVEL;
		data.OpenNoticeLevel = 0;
		data.MaxNormalLifeCount = Constants.FIRST_MAX_LIFE;
		data.MaxExtendLifeCount = Constants.FIRST_MAX_EXTENDLIFE;
		data.NormalLifeCount = Constants.FIRST_LIFE;
		data.ExtendLifeCount = Constants.FIRST_EXTENDLIFE;
		data.OldestLifeUseTime = DateTimeUtil.UnitTimeEpoch;
		data.DollarAtPurchase = 0;
		data.DollarAtGift = Constants.FIRST_SD;
		data.Boosters = new Dictionary<Def.BOOSTER_KIND, int>();
		data.OtherItems = new Dictionary<Def.OTHERITEM_KIND, int>();
		data.Companion = new PlayerCompanion();
		data.SelectedCompanion = 0;
		data.Skins = new Dictionary<int, bool>();
		data.Skins[0] = true;
		data.SelectedSkin = 0;
		data.Accessories = new Dictionary<int, bool>();
		data.UnlockAccessoriesNoticeCount = 0;
		data.CollectionRewardProgression = new Dictionary<int, byte>();
		data.CompleteTutorials = new Dictionary<int, bool>();
		data.CompleteStories = new Dictionary<string, bool>();
		data.Stages = new Dictionary<int, PlayerStageData>();
		data.PlayableMaxLevel = Constants.FIRST_LEVEL;

		data.MaxLevel = Constants.MAX_LEVEL;
		// Applies the multiple-of-15 rule and the min/max clamps to MaxLevel.
		data.CheckAndAdjustMaxLevel();

		data.TotalPlayTime = 0.0;
		data.Friends = new ThreadSafeDictionary<string, MyFriend>();
		data.GotFriends = 0;
		data.LastGiftExpiredCheckTime = DateTimeUtil.UnitTimeEpoch;
		data.Icon = null;
		data.IconModified = DateTimeUtil.UnitTimeEpoch;
		data.LastEventInfoID = 0;
		data.LastEventInfoPageURL = null;
		data.LastEventInfoDisplayTime = DateTimeUtil.UnitTimeEpoch;
		data.Gifts = new ThreadSafeDictionary<string, GiftItem>();
		data.GotGifts = 0L;
		data.LastPlayLevel = 0;
		data.LastPlayLevelTime = DateTimeUtil.UnitTimeEpoch;
		data.LastPlayLevelCount = 0;
		data.LastPlayLevelStartTime = DateTimeUtil.UnitTimeEpoch;
		data.RoadblockReachLevel = 0;
		data.RoadblockReachTime = DateTimeUtil.UnitTimeEpoch;
		data.StartupCount = 0;
		data.PlayCount = 0;
		data.TotalWin = 0;
		data.TotalLose = 0;
		data.MaxCombo = 0;
		data.MaxScore = 0;
		data.LastRatingDisplayTime = DateTimeUtil.UnitTimeEpoch;
		data.LastRatingDisplayLevel = 0;
		data.RatingDisplayCount = 0;
		data.EventSaveData = null;
		data.EventArchive = new SeasonEventArchive();
		JALTAROLog.I(string.Format("CreateForNewPlayer={0}", data.EventArchive.ToString()));

		data.LastInviteTime = new Dictionary<string, DateTime>();
		data.CompleteStarsEffect = new Dictionary<int, bool>();
		data.LastColorModificationTime = DateTimeUtil.UnitTimeEpoch;

		data.Event2SaveData = null;
		data.Event4SaveData = null;

		data.InfiniteLife = false;
		data.StartInfiniteTime = DateTimeUtil.UnitTimeEpoch;
		data.InfiniteLifeTimeSec = 0.0;

		data.RoadBlockRewardSaveData = new Dictionary<int, bool>();
		data.LastReachRoadBlockOpenDate = DateTimeUtil.UnitTimeEpoch;
		data.RoadBlockRewardOpenNum = new List<int> ();

		// One slot per 15 levels; for example, a MAX_AVAILABLE_LEVEL of 300 would give 20 slots.
		// Deserialize pads shorter saved lists up to this same count.
		int roadblockCheckNum = (int)Constants.MAX_AVAILABLE_LEVEL / 15;
		for(int i = 0; i < roadblockCheckNum; i++ )
		{
			data.RoadBlockRewardOpenNum.Add(0);
		}

		data.LastSaveDate = DateTimeUtil.UnitTimeEpoch;
		data.CollaboEvent = new Dictionary<int, CollaboSaveData>();

		data.MPNickName = string.Empty;
		// ランダムで選ぶ
		if(SingletonMonoBehaviour<GameMain>.Instance.mMPWoodStockData != null) {
			// The integer form of Random.Range excludes its upper bound, so the result is always a
			// valid index into mMPWoodStockData.
			data.MPWoodStockIndex = UnityEngine.Random.Range( 0, SingletonMonoBehaviour<GameMain>.Instance.mMPWoodStockData.Count );
		}
		else {
			data.MPWoodStockIndex = 0;
		}
		data.MPFirstSettingFlags = 0;
		data.MPUseLocation = false;
		data.MPLat = 0.0f;
		data.MPLng = 0.0f;
		data.MPRad = 0.0f;
		data.MPRadAllRoom = 0.0f;

		data.LastPlayTrialEventID = 0;
		data.TrialEventSaveDataV1190 = null;
		data.LastBuyItemKind = 0;
		data.LastBuyItemID = 0;
		data.LastBuyTime = DateTimeUtil.UnitTimeEpoch;

		data.EventEnterNum = 0;

		data.TrialEvent2SaveData = null;
		data.MultiPlayVictoryPointList = new List<int>();
		data.MultiPlayTutorialFlags = new Dictionary<Event4SaveData.TUTORIAL_FLAG, bool>();
		data.MultiPlayRankingSaveData = new Dictionary<string, EventRankingSaveData>();
		data.LastGetMultiPlayRankingGiftTime = DateTimeUtil.UnitTimeEpoch;

		data.CurrentEventID = 0;
		data.FutureLastPlayLocalCheatTime = DateTimeUtil.UnitTimeEpoch;
		data.TrialEventSaveData = null;
		data.TrialEventAchievements = new Dictionary<Def.TRIAL_MOUNTAIN_GRADE, int>();
		data.NonPurchasCampaignID = 0;

		data.GemCpEnterNum = 0;

		data.MaxHeartUp = false;
		data.FirstMaxHeartUpGainTime = DateTimeUtil.UnitTimeEpoch;
		data.MaxHeartUpGainTime = DateTimeUtil.UnitTimeEpoch;
		data.MaxHeartUpLostTime = DateTimeUtil.UnitTimeEpoch;

		data.MaxHeartBuyNum = 0;
		data.MaxHeartCntBuyNum = 0;
		data.MaxHeartUpCount = 0;

		data.TodayViewAdMovieNum = 0;
		data.ViewAdMovieDayFirstTime = DateTimeUtil.UnitTimeEpoch;
		data.UseAdMovieUserSetting = true;

		data.SpotlightSaleSaveDatas = new Dictionary<int, SpotlightSaleSaveData>();
		data.TodayPlayNum = 0;
		data.MedalAtGift = 0;
		data.TotalGiftMedal = 0L;
		data.MedalStoreSaveData = new MedalStoreSaveData();
		data.Wallpapers = new Dictionary<int, bool>();
		data.WallpaperStatus = new Dictionary<int, short>();
		data.OneMoreHeart = new OneMoreHeart();
		data.ShuffleChance = new ShuffleChance();

		data.SpecialStoreEnterNum = 0;

		data.EventTotalScore = 0L;
		data.EventTotalStarNum = 0L;

		data.Event5SaveData = null;
		data.ChocoChipCookieRecord = 0;

		data.TrialEvent3SaveData = null;

		data.PCOCampaignID = 0;
		data.LimitedPcoSaveData = null;
		data.PlaybleMaxLevelAtVersionUp = 0;

		data.RestoreStatus = Def.SAVEDATA_RESTORE_STATUS.NEED_FETCH_BACKUP;

		data.FrontierStageLoseNum = 0;
		data.LevelSegmentPcoSaveData = new LevelSegmentPcoSaveData();

		data.DailyCampaignSaveData = new DailyCampaignSaveData();
		data.IsDispCautionOfTransferCodeNoConnection = false;
		data.IsRandomCompanion = false;

		data.StampBonusSaveData = null;
		data.IsDispStartOrTransfer = true;
		data.IsPlayedTreasureExtraStage = false;
		data.LastGetRewardPHXInviteID = 0;
		data.LoginLotteryData = new LoginLotterySaveData();
		data.LastDispedRoadBlockTutorialLevel = 0;

		data.IsAnsweredTransferQuiz = false;
		data.UnlockComic = global::UnlockComicInfo.Create( SingletonMonoBehaviour<GameMain>.Instance.ComicDatas );

		data.TrialEvent4SaveData = null;

		data.PlanetTourTutorialFreeKey = false;

		data.MessageCard = new MessageCardSaveData();

		data.DailyItem = new DailyItemSaveData();

		data.PlanetCompleteNum = 0;
		// Recording the current version as the install version makes IsEnableReview true for every
		// new player.
		data.InstallAppVersion = CURRENT_SAVE_VERSION;
		data.Event6SaveData = null;

		data.LastForceTransitionEventID = 0;
		data.ForceDispPurchace = new ForceDispPurchaseDialogSaveData();
		data.LastForceDispNonPurchasCampaignID = 0;
		data.CompleteEventTutorials = new BitFlag ();

		data.mIsNewPlayer = true;

		// 初期状態で完了扱いのチュートリアル
		data.TutorialComplete( 498 );

		return data;
	}

	public bool IsValidUUID
	{
		get { return !string.IsNullOrEmpty(UUID); }
	}

	public bool IsValidSupportID
	{
		get { return !string.IsNullOrEmpty(SupportID); }
	}

	public bool IsValidGUID
	{
		get { return !string.IsNullOrEmpty(GUID); }
	}

	public void PrepareRegistGUIDToServer()
	{
		// Does nothing while a GUID is held. It generates a new one only after the GUID has been
		// cleared, for example when a registration was rejected.
		if(!string.IsNullOrEmpty(GUID)) {
			return;
		}
		InitGUID();
		JALTAROLog.I(string.Format("[Player] InitRegistGUIDToServer : Create GUID = {0}", GUID));
	}

	private void GenerateGUID()
	{
		// A freshly generated GUID always starts out unregistered.
		GUID = JALTAROUnity.GetGUID();
		IsRegisteredGUIDToServer = false;
		JALTAROLog.I(string.Format("[Player] GenerateGUID : {0}", GUID));
	}

	private void InitGUID()
	{
		// Wipes every server-side identity and sets the transfer state back to None, so it starts
		// a completely new server identity rather than renewing one.
		GenerateGUID();
		UUID			= string.Empty;
		SupportID		= string.Empty;
		HiveId			= InitialHiveId = string.Empty;
		NickName		= string.Empty;
		TransferCode	= string.Empty;
		NowTransferSourceState = TransferSourceState.None;
		JALTAROLog.I(string.Format("[Player] InitGUID : {0}", GUID));
	}

	public bool CheckRegistGUIDToServer(bool bNetSuccess, bool bRegist = false, string responseUUID = null, string supportID = null)
	{
		if(!bNetSuccess) {
			// Without a server reply, the GUID counts as registered only if an earlier success
			// left both UUID and SupportID set; the method still returns false.
			IsRegisteredGUIDToServer = (!string.IsNullOrEmpty(UUID) && !string.IsNullOrEmpty(SupportID));
			return false;
		}
		// The && short-circuits: a rejected registration returns false before the UUID check runs,
		// so UUID and SupportID stay as they were.
		return CheckRegistGUIDToServerEx(bRegist) && CheckRegistUUIDToServer(bRegist, responseUUID, supportID);
	}

	private bool CheckRegistGUIDToServerEx(bool bRegist)
	{
		if(!bRegist) {
			// A rejected registration clears the GUID, so that the next PrepareRegistGUIDToServer
			// call generates a new one.
			GUID = string.Empty;
			IsRegisteredGUIDToServer = false;
			JALTAROLog.I(string.Format("[Player] CheckRegistGUIDToServer : Regist Error : GUID = 「{0}」", GUID));
		}
		else {
			IsRegisteredGUIDToServer = true;
			JALTAROLog.I(string.Format("[Player] CheckRegistGUIDToServer : GUID = 「{0}」", GUID));
		}
		return bRegist;
	}

	private bool CheckRegistUUIDToServer(bool bRegist, string responseUUID, string supportID)
	{
		// If either value is missing, the problem is reported through ServerCram and the method
		// returns false, leaving the stored UUID and SupportID unchanged.
		if(string.IsNullOrEmpty(responseUUID) || string.IsNullOrEmpty(supportID)) {
			JALTAROLog.E(string.Format("[Player] CheckRegistUUIDToServer : NullOrEnpty UUID = {0}, SupportID = {1}", responseUUID, supportID));
			ServerCram.CheatUserCuu();
			return false;
		}

		if(string.IsNullOrEmpty(UUID)) {
			JALTAROLog.I(string.Format("[Player] CheckRegistUUIDToServer : New UUID = {0}, SupportID = {1}", responseUUID, supportID));
		}
		else if(UUID != responseUUID) {
			// A stored UUID that differs from the server's value moves NowTransferSourceState to
			// MaybeTransfered and reports both UUIDs. The response UUID still replaces the stored
			// one below.
			JALTAROLog.W(string.Format("[Player] CheckRegistUUIDToServer : No Equal UUID. Change {0} -> {1}, SupportID = {2}", UUID, responseUUID, supportID));
			if(bRegist) {
				NowTransferSourceState = TransferSourceState.MaybeTransfered;
				ServerCram.Transferred((int)CramManager.TransferServerType.FETCH_UUID_MAYBE_TRANSFERED, GUID, InitialHiveId, HiveId, UUID, InitialHiveId, HiveId, responseUUID);
				JALTAROLog.W(string.Format("[Player] CheckRegistUUIDToServer : maybe Transfer sourse data : InitialHiveId = {0}", InitialHiveId));
			}
		}
		else {
			JALTAROLog.I(string.Format("[Player] CheckRegistUUIDToServer : UUID = {0}, SupportID = {1}", responseUUID, supportID));
		}

		// On every path that reaches this point, the server's UUID and SupportID overwrite the
		// stored values.
		UUID = responseUUID;
		SupportID = supportID;
		return true;
	}

	public void UpdataForRegistHiveServer(string nickName, string hiveID)
	{
		// Only a HiveId accepted by Network.CheckHiveId moves the transfer state machine forward.
		if(Network.CheckHiveId(hiveID)) {
			string prevHiveID = HiveId;
			HiveId = hiveID;

			if(NowTransferSourceState == TransferSourceState.MaybeTransfered) {
				// In MaybeTransfered, the same HiveId coming back moves the state on to
				// WillAlreadyTransferedProc. A different HiveId drops the suspicion and sets the
				// state back to None.
				if(prevHiveID == HiveId)
				{
					UpdateToWillAlreadyTransferedProc(prevHiveID);
				}
				else
				{
					NowTransferSourceState = TransferSourceState.None;
				}
			}
			else if(NowTransferSourceState == TransferSourceState.WillAlreadyTransferedProc) {
				// The next valid registration after WillAlreadyTransferedProc completes the move
				// to AlreadyTransfered, and InitialHiveId takes the current HiveId.
				UpdateToAlreadyTransfered(prevHiveID);
			}
			else if(!IsValidInitialHiveID) {
				// InitialHiveId is set only once, from the first valid HiveId, while no transfer
				// state is pending.
				InitialHiveId = HiveId;
			}
			NickName = string.IsNullOrEmpty(nickName) ? string.Empty : nickName;
		}
		else {
			JALTAROLog.E(string.Format("[Player] UpdataForRegistHiveServer : ERROR!! Invalid HiveID"));
			// An invalid ID clears both HiveId and NickName, but leaves the transfer state
			// untouched.
			HiveId = string.Empty;
			NickName = string.Empty;
		}

		JALTAROLog.I(string.Format("[Player] UpdataForRegistHiveServer : HiveID = 「{0}」, InitialHiveID = 「{1}」, NickName = 「{2}」", HiveId, InitialHiveId, NickName));
	}

	public bool IsValidHiveID
	{
		get
		{
			return Network.CheckHiveId(HiveId);
		}
	}

	public bool IsValidInitialHiveID
	{
		get { return !string.IsNullOrEmpty(InitialHiveId); }
	}

	public bool IsValidTransferCode
	{
		get { return !string.IsNullOrEmpty(TransferCode); }
	}

	public void UpdateForGenerateTransferCode(string password)
	{
		TransferCode = password;
		JALTAROLog.I("[Player] UpdateForGenerateTransferCode");
	}

	public void ClearTransferCode()
	{
		TransferCode = string.Empty;
		JALTAROLog.I("[Player] ClearTransferCode");
	}

	public bool IsEnableTransfer
	{
		get
		{
			// Every listed condition must hold: transfer allowed globally, UUID, SupportID and a
			// valid HiveId present, and no pending transfer-source state.
			return (GameMain.IsCanTransfer && IsValidUUID && IsValidSupportID && IsValidHiveID && NowTransferSourceState != TransferSourceState.MaybeTransfered && NowTransferSourceState != TransferSourceState.WillAlreadyTransferedProc);
		}
	}

	public TransferSourceState NowTransferSourceState { get; private set; }

	public void UpdateForFinishTransfer(string guid, string supportID, string uuid, string nickName, string hiveID, bool isOldVersion = false)
	{
		// GUID, NickName and HiveId are always replaced; UUID and SupportID only when isOldVersion
		// is true. The transfer state and the registration flag are not changed here.
		GUID = guid;

		NickName = nickName;
		HiveId = hiveID;
		if(isOldVersion) {
			UUID		= uuid;
			SupportID	= supportID;
		}
		TransferCode = string.Empty;
		JALTAROLog.I(string.Format("[Player] UpdateForFinishTransfer :{0}", ToDebugString()));
	}

	public void UpdateToWillAlreadyTransferedProc(string prevHiveID)
	{
		JALTAROLog.W(string.Format("[Player] Update to WillAlreadyTransferedProc : reset TransferCode, InitialHiveID = {0} => 0", InitialHiveId));
		// The "0" written into InitialHiveId below marks this state. Deserialize of a version-1420
		// save turns that marker back into WillAlreadyTransferedProc.
		ServerCram.Transferred((int)CramManager.TransferServerType.REQUEST_TRANSFERCODE_WILL_ALREADY_TRANSFERED_PROC, GUID, InitialHiveId, prevHiveID, UUID, "0", HiveId, UUID);
		InitialHiveId = "0";
		TransferCode = string.Empty;
		NowTransferSourceState = TransferSourceState.WillAlreadyTransferedProc;
	}
	public void UpdateToAlreadyTransfered(string prevHiveID)
	{
		JALTAROLog.W(string.Format("[Player] Update to AlreadyTransfered : reset TransferCode, InitialHiveID = {0} => {1}", InitialHiveId, HiveId));
		// Reports the old and new InitialHiveId before overwriting it, then clears the transfer
		// code.
		ServerCram.Transferred((int)CramManager.TransferServerType.REQUEST_TRANSFERCODE_ALREADY_TRANSFERED, GUID, InitialHiveId, prevHiveID, UUID, HiveId, HiveId, UUID);
		InitialHiveId = HiveId;
		TransferCode = string.Empty;
		NowTransferSourceState = TransferSourceState.AlreadyTransfered;
	}

	public string ToDebugString()
	{
		return string.Format(" : GUID = {0}, UUID = {1}, SupportID = {2}, NickName = {3}, HiveID = {4}, InitialHiveId = {5}, TransferCode = {6}, TransferSourceState = {7}",
			GUID, UUID, SupportID, NickName, HiveId, InitialHiveId, TransferCode, NowTransferSourceState);
	}

	/// <summary>
	/// Snapshot of the identity strings and transfer state, used only to detect changes between a
	/// ReservedNetworkID call and a later HasChangeNetworkID call.
	/// </summary>
	private class NetworkID
	{
		private string GUID;		// GUID
		private string SupportID;	// サーバー発行ユーザー識別サポート番号
		private string UUID;		// UUID
		private string NickName;	// 名前
		private string HiveId;		// Hive ID
		private string InitialHiveId;	// サーバー上の最初にいたユーザーとしてのHiveID
		private string TransferCode; // ユーザー引き継ぎ用コード
		private Player.TransferSourceState NowTransferSourceState;

		public NetworkID()
		{
		}

		public void SetID(Player player)
		{
			GUID = player.GUID;
			SupportID = player.SupportID;
			UUID = player.UUID;
			NickName = player.NickName;
			HiveId = player.HiveId;
			InitialHiveId = player.InitialHiveId;
			TransferCode = player.TransferCode;
			NowTransferSourceState = player.NowTransferSourceState;
		}

		public bool HasChange(Player player)
		{
			// String != compares by value, so a change from null to string.Empty also counts as a
			// change.
			if(GUID != player.GUID) {
				return true;
			}
			if(SupportID != player.SupportID) {
				return true;
			}
			if(UUID != player.UUID) {
				return true;
			}
			if(NickName != player.NickName) {
				return true;
			}
			if(HiveId != player.HiveId) {
				return true;
			}
			if(InitialHiveId != player.InitialHiveId)
			{
				return true;
			}
			if(TransferCode != player.TransferCode) {
				return true;
			}
			if (NowTransferSourceState != player.NowTransferSourceState)
			{
				return true;
			}
			return false;
		}
	}

	NetworkID mNetworkID;

	/// <summary>
	/// 状態のデータ保存を行う
	/// </summary>
	/// <param name="data"></param>
	public void Serialize(JALTAROBinaryWriter data)
	{
		// データを保存する前に、プレイヤー関連のPlayerPrefsデータは消しておく
		PlayerPrefsDataClear();

		// LastSaveDate is stamped before writing, so the saved value is the time of this save.
		// When not resuming, UpdateInfiniteLifeOnRestart and the booster timer measure elapsed
		// time from it.
		this.LastSaveDate = System.DateTime.Now;

		// 重複チェック用文字列作成用の変数
		System.Text.StringBuilder strbuilder = new System.Text.StringBuilder();
		// チェック用文字列のMD5値を格納する変数
		byte[] md5data = null;

		// The header always uses the constant rather than the Version and AppVersion fields read
		// at load time.
		data.WriteShort(CURRENT_SAVE_VERSION);	// バージョン
		// The name comes from the Network singleton, not from the AppName field.
		data.WriteUTF(Player.GetDefaultAppName());		// アプリケーション名
		data.WriteShort(CURRENT_SAVE_VERSION);	// アプリケーション バージョン
		data.WriteShort(CURRENT_SAVE_VERSION);	// データセット バージョン

		data.WriteDateTime(LastPlayTime);				// 最終プレイ時刻

		data.WriteUTF(UUID);							// UUID
		data.WriteUTF(NickName);						// ニックネーム
		data.WriteUTF(HiveId);							// HiveID

		// v1.0.8から追加
		data.WriteUTF(OldAppName);						// 旧バージョンアプリケーション名
		data.WriteShort(OldAppVersion);					// 旧バージョンアプリケーション バージョン
		data.WriteShort(OldDataSetVersion);				// 旧バージョンデータセット バージョン
		data.WriteDateTime(OldLastPlayTime);			// 旧バージョンの最終プレイ時刻
		data.WriteUTF(OldUUID);							// 旧バージョンのUUID
		data.WriteUTF(OldNickName);						// 旧バージョンのニックネーム
		data.WriteUTF(OldHiveId);						// 旧バージョンのHiveID

		// MP
		data.WriteUTF( MPNickName );			// MP用のニックネーム
		data.WriteInt( MPWoodStockIndex );		// MP用の板データ
		data.WriteInt( MPFirstSettingFlags );	// MP用の初回設定フラグ
		data.WriteBool( MPUseLocation );		// MP用の位置情報設定
		data.WriteFloat( MPLat );	// 緯度
		data.WriteFloat( MPLng );	// 経度
		data.WriteFloat( MPRad );	// 半径
		data.WriteFloat( MPRadAllRoom );	// 公開部屋検索範囲

		// バックアップ関係
		data.WriteInt(RestoreTransactionCount);					// リストア回数
		data.WriteDateTime(LastRestoreTransactionTime);			// 前回リストア時間

		data.WriteDouble(TimeCheatPenalty);						// チート検知ペナルティ時間
		data.WriteDouble(OldTimeCheatPenalty);					// 前回のチート検知ペナルティ時間

		data.WriteDateTime(LastLocalTimeCheatCheckTime);	// 前回の端末内でのタイムチートチェック時刻
		data.WriteDateTime(LastGetGameInfo);				// 前回ゲーム情報取得時刻
		data.WriteDateTime(LastGetSupportTime);				// 前回運営からのお知らせを確認した時刻
		data.WriteDateTime(LastGetGiftTime);				// 前回プレゼントを取得した時刻
		data.WriteDateTime(LastRewardBonusTime);				// 前回送ったプレゼントを受け取りボーナスを送った日時

		data.WriteInt(CurrentLevel);							// 次に挑戦するレベル
		data.WriteInt(OpenNoticeLevel);							// お知らせを表示したか
		data.WriteInt(MaxNormalLifeCount);						// 通常時最大ライフ返却数
		data.WriteInt(MaxExtendLifeCount);						// エクストラ時最大ライフ返却数
		data.WriteInt(NormalLifeCount);							// 所持ライフ数
		data.WriteInt(ExtendLifeCount);							// 所持エクストラライフ数
		data.WriteDateTime(OldestLifeUseTime);					// 最終ライフ消費時刻
		data.WriteInt(DollarAtPurchase);						// 有償ドル所持数
		data.WriteInt(DollarAtGift);							// 無償ドル所持数

		// The count is written as a short and each entry as two ints. Deserialize reads the same
		// widths, so the two methods must stay in step.
		data.WriteShort((short)Boosters.Count);					// ブースター
		foreach (KeyValuePair<Def.BOOSTER_KIND, int> pair in Boosters) {
			data.WriteInt((Int32)pair.Key);
			data.WriteInt(pair.Value);
		}

		data.WriteShort((short)OtherItems.Count);					// その他アイテム
		foreach (KeyValuePair<Def.OTHERITEM_KIND, int> pair in OtherItems) {
			data.WriteInt((Int32)pair.Key);
			data.WriteInt(pair.Value);
		}

		// The companion is saved in two parts. SerializeStatus comes much later in the record,
		// where Deserialize calls DeserializeStatus, and neither part can move alone.
		Companion.SerializeCompanion(data);						// コンパニオン
		data.WriteShort(SelectedCompanion);						// 選択中コンパニオン

		// Two passes are needed because the count of true entries has to come before the keys.
		// False entries are dropped, and Deserialize rebuilds every key it reads as true.
		short num = 0;
		foreach(KeyValuePair<int, bool> pair in Skins)			// 衣装
		{
			if(pair.Value)
			{
				++num;
			}
		}
		data.WriteShort(num);

		foreach(KeyValuePair<int, bool> pair in Skins)
		{
			if(pair.Value)
			{
				data.WriteInt(pair.Key);
			}
		}

		data.WriteShort(SelectedSkin);							// 選択中衣装

		num = 0;
		foreach( KeyValuePair<int, bool> pair in Accessories )			// アクセサリ
		{
			if( pair.Value )
			{
				++num;
			}
		}
		data.WriteShort( num );

		foreach( KeyValuePair<int, bool> pair in Accessories )
		{
			if( pair.Value )
			{
				data.WriteInt( pair.Key );
			}
		}

		data.WriteInt( UnlockAccessoriesNoticeCount );	// アクセサリー解放のお知らせ表示回数

		// All progression entries are written, including any with a value of 0.
		data.WriteShort( (short)CollectionRewardProgression.Count );			// コレクションページ報酬受け取り情報
		foreach(KeyValuePair<int, byte> pair in CollectionRewardProgression)
		{
			data.WriteInt( pair.Key );
			data.WriteByte( pair.Value );
		}

		num = 0;
		foreach(KeyValuePair<int, bool> pair in CompleteTutorials)		// チュートリアル状態
		{
			if(pair.Value)
			{
				++num;
			}
		}
		data.WriteShort(num);

		foreach(KeyValuePair<int, bool> pair in CompleteTutorials)
		{
			if(pair.Value)
			{
				data.WriteInt(pair.Key);
			}
		}

		// Only completed stories are written, yet each key is still followed by its bool, because
		// the reader reads a key and a bool for every entry.
		num = 0;
		foreach(KeyValuePair<string, bool> pair in CompleteStories)		// ストーリー状態
		{
			bool val = pair.Value;
			if(!val)
			{
				continue;
			}
			++num;
		}
		data.WriteShort(num);

		foreach(KeyValuePair<string, bool> pair in CompleteStories)
		{
			bool val = pair.Value;
			if(!val)
			{
				continue;
			}
			data.SafeWriteUTF(pair.Key);
			data.WriteBool(val);
		}

		data.WriteInt(Stages.Count);							// ステージ情報
		foreach(KeyValuePair<int, PlayerStageData> pair in Stages)
		{
			PlayerStageData val = pair.Value;
			if(val == null)
			{
				continue;
			}
			// Each stage record carries its own StageNo, which Deserialize uses as the dictionary
			// key.
			val.Serialize(data, CURRENT_SAVE_VERSION);
		}
		data.WriteInt(PlayableMaxLevel);							// プレイ可能な最大レベル

		data.WriteInt(MaxLevel);							// クリア出来る最大面数
		data.WriteDouble(TotalPlayTime);					// 累計プレイ時間
		// Friends are never saved, so for current saves the reader's friend loop runs zero times.
		data.WriteInt(0);									// フレンド数（保存しない）
		data.WriteInt(GotFriends);							// 受け取ったフレンドの数
		data.WriteDateTime(LastGiftExpiredCheckTime);		// 最後にプレゼントの期限切れチェックを行った日時
		data.WriteDateTime(IconModified);					// アイコンが更新された日時

		// The icon goes to a separate file. A write failure is only logged, so the main record is
		// still written in full.
		if(Icon != null){
			try {
				using( JALTAROTempFileBinaryWriter iconwriter = new JALTAROTempFileBinaryWriter(IconFileName) ) {
					iconwriter.WriteAll( Icon.EncodeToPNG() );
				}
				
			}
			catch(Exception e){
				JALTAROLog.W("My icon save icon failed: " + this.ToString(), e);
			}
		}

		data.WriteInt(LastEventInfoID);						// 最後に見たイベント情報のID
		data.WriteUTF(LastEventInfoPageURL);				// 最後に見たイベント情報のURL
		data.WriteDateTime(LastEventInfoDisplayTime);		// 最後にイベント情報を見に行った時刻

		// もらったギフトリスト
		GiftItem[] giftlist = Gifts.Values.ToArray();
		// Gifts is copied to an array once, so the count written matches exactly the entries that
		// follow it.
		data.WriteInt(giftlist.Length);
		for(int i = 0; i < giftlist.Length; ++i) {
			GiftItem giftitem = giftlist[i];
			giftitem.Serialize(data, CURRENT_SAVE_VERSION);
		}
		data.WriteLong(GotGifts);							// もらったギフトの数

		data.WriteInt(LastPlayLevel);							// 最終プレイレベル
		data.WriteDateTime(LastPlayLevelTime);				// 最終プレイレベル実施開始日時
		data.WriteInt(LastPlayLevelCount);					// 最終プレイレベル回数
		data.WriteDateTime(LastPlayLevelStartTime);			// 最終プレイレベル実施開始時間（実際に開始ボタンを押した時間）
		data.WriteInt( RoadblockReachLevel );					// ロードブロックに到達したレベル
		data.WriteDateTime( RoadblockReachTime );				// ロードブロックに到達した時刻
		data.WriteLong( StartupCount );						// 起動回数
		data.WriteLong( PlayCount );							// 挑戦回数
		data.WriteLong( TotalWin );							// 勝利数(パズルクリア数)
		data.WriteLong( TotalLose );						// 敗北数(パズル失敗数)
		data.WriteLong( MaxCombo );							// 歴代最大コンボ数
		data.WriteLong( MaxScore );							// 歴代最大ハイスコア
		data.WriteDateTime( LastRatingDisplayTime );          // 最後にレーティングお知らせを出したとき
		data.WriteInt( LastRatingDisplayLevel );          // 最後にレーティングお知らせを出したレベル
		data.WriteInt( RatingDisplayCount );          // レーティングお知らせの表示回数

		// Optional blocks use a presence bool followed by the payload; Deserialize reads the bool
		// to decide whether a payload follows.
		if(EventSaveData == null)
		{
			data.WriteBool(false);
		}
		else
		{
			data.WriteBool(true);						// イベント用のセーブデータが存在するか
			EventSaveData.Serialize(data);						// イベント用のセーブデータ
		}

		// イベント実績
		this.EventArchive.Serialize(data);

		// 招待日時リスト（保存しない）
		data.WriteInt(0);

		num = 0;
		foreach(KeyValuePair<int, bool> pair in CompleteStarsEffect)	// 星演出完了リストの数
		{
			if(pair.Value)
			{
				++num;
			}
		}
		data.WriteShort(num);
		foreach(KeyValuePair<int, bool> pair in CompleteStarsEffect)
		{
			if(pair.Value)
			{
				data.WriteInt(pair.Key);
			}
		}
		data.WriteDateTime(LastColorModificationTime);


		if(Event2SaveData == null)
		{
			data.WriteBool(false);
		}
		else
		{
			data.WriteBool(true);													// 新イベント実績データ(イベントが無いなら保存しない)
			Event2SaveData.Serialize(data);
		}

		if(Event3SaveData == null)
		{
			data.WriteBool(false);
		}
		else
		{
			data.WriteBool(true);
			Event3SaveData.Serialize(data);
		}

		// Always false. This pairs with the bool that Deserialize reads for versions 1140 and
		// later, so the spotlight-sale block behind it is never read from current saves.
		data.WriteBool(false);

		data.WriteBool(InfiniteLife);
		data.WriteDateTime(StartInfiniteTime);
		data.WriteDouble(InfiniteLifeTimeSec);

		// ロードブロック報酬の情報
		num = 0;
		// Roadblock keys are stage * 3 + index, and only received rewards are written.
		foreach(KeyValuePair<int, bool> pair in RoadBlockRewardSaveData)
		{
			if(pair.Value)
			{
				++num;
			}
		}
		data.WriteShort(num);

		foreach(KeyValuePair<int, bool> pair in RoadBlockRewardSaveData)
		{
			if(pair.Value)
			{
				data.WriteInt(pair.Key);
			}
		}

		data.WriteDateTime( LastReachRoadBlockOpenDate );	//最後にロードブロック報酬の開示位置を計算した時間

		// The slot count is written as an int. The reader pads the list when it holds fewer slots
		// than the level range needs.
		data.WriteInt( RoadBlockRewardOpenNum.Count );	//ロードブロック報酬の開示数

		for(int i = 0; i < RoadBlockRewardOpenNum.Count; i++)
		{
			data.WriteInt( RoadBlockRewardOpenNum[i] );	//ロードブロック報酬の開示数
		}

		data.WriteDateTime(LastSaveDate);	//ソシャゲモードがオフで復帰した際に使用される最終セーブデータ日時

		// Null collaboration entries are skipped both in the count and in the writes. Each
		// CollaboSaveData writes its own ID, which the reader uses as the key.
		num = 0;
		//コラボイベントの情報
		foreach(KeyValuePair<int, CollaboSaveData> pairList in CollaboEvent)
		{
			CollaboSaveData pair = pairList.Value;
			if(pair == null)
			{
				continue;
			}
			++num;
		}
		data.WriteInt(num);
		foreach(KeyValuePair<int, CollaboSaveData> pairList in CollaboEvent)
		{
			CollaboSaveData pair = pairList.Value;
			if(pair == null)
			{
				continue;
			}
			pair.Serialize(data);
		}

		if(Event4SaveData == null)
		{
			data.WriteBool(false);
		}
		else
		{
			data.WriteBool(true);
			Event4SaveData.Serialize(data);
		}

		data.WriteInt(LastPlayTrialEventID);					// 最後にプレイしたトライアルイベント
		if(TrialEventSaveDataV1190 == null)
		{
			data.WriteBool(false);
		}
		else
		{
			data.WriteBool(true);
			TrialEventSaveDataV1190.Serialize(data);			// トライアルイベント
		}
		data.WriteInt(LastBuyItemKind);							// 最後に購入したアイテムの種類
		data.WriteInt(LastBuyItemID);							// 最後に購入したアイテムのID
		data.WriteDateTime(LastBuyTime);						// 最後に購入した時間


		data.WriteInt(EventEnterNum);							// 特殊ステージへの入場回数

		if(TrialEvent2SaveData == null)
		{
			data.WriteBool(false);
		}
		else
		{
			data.WriteBool(true);								// MP用実績データ(イベントが無いなら保存しない)
			TrialEvent2SaveData.Serialize(data);
		}

		// A null list is written as a count of zero.
		int listnum = 0;
		if(MultiPlayVictoryPointList != null)
		{
			listnum = MultiPlayVictoryPointList.Count;			// MP用 WPoint関係
		}
		data.WriteInt(listnum);

		for(int i = 0; i < listnum; i++)
		{
			data.WriteInt(MultiPlayVictoryPointList[i]);
		}

		// Only completed multiplayer tutorial flags are written, as int keys.
		short matchingtutorialcompletenum = 0;
		foreach(KeyValuePair<Event4SaveData.TUTORIAL_FLAG, bool> pair in MultiPlayTutorialFlags)	
		{
			if(pair.Value)
			{
				++matchingtutorialcompletenum;
			}
		}
		data.WriteShort(matchingtutorialcompletenum);
		foreach(KeyValuePair<Event4SaveData.TUTORIAL_FLAG, bool> pair in MultiPlayTutorialFlags)
		{
			if(pair.Value)
			{
				data.WriteInt((int)pair.Key);
			}
		}

		// Null ranking entries are left out. Each entry's own rankingID becomes its key on load.
		num = 0;
		foreach(KeyValuePair<string, EventRankingSaveData> pairList in MultiPlayRankingSaveData)
		{
			EventRankingSaveData pair = pairList.Value;
			if(pair == null)
			{
				continue;
			}
			++num;
		}
		data.WriteInt(num);

		foreach(KeyValuePair<string, EventRankingSaveData> pairList in MultiPlayRankingSaveData)
		{
			EventRankingSaveData pair = pairList.Value;
			if(pair == null)
			{
				continue;
			}
			pair.Serialize(data, CURRENT_SAVE_VERSION);
		}
		data.WriteDateTime(LastGetMultiPlayRankingGiftTime);

		// Second companion part. Its position must match where Deserialize calls
		// DeserializeStatus.
		Companion.SerializeStatus(data);

		// v.1.2.3でCurrentEventIDを追加
		data.WriteInt(CurrentEventID);

		// v1.2.5 以降
		data.WriteDateTime(FutureLastPlayLocalCheatTime);
		// The optional trial event block is followed by the grade achievement pairs and the
		// non-purchase campaign ID.
		if(TrialEventSaveData == null)
		{
			data.WriteBool(false);
		}
		else
		{
			data.WriteBool(true);
			TrialEventSaveData.Serialize(data);
		}

		data.WriteShort((short)TrialEventAchievements.Count);
		foreach(KeyValuePair<Def.TRIAL_MOUNTAIN_GRADE, int> pair in TrialEventAchievements)
		{
			data.WriteInt((int)pair.Key);
			data.WriteInt(pair.Value);
		}

		data.WriteInt(NonPurchasCampaignID);


		// v1.2.7 以降
		data.WriteInt(GemCpEnterNum);				// フレンドフェスティバルへの入場回数

		data.WriteBool(MaxHeartUp);					// MaxHeartUpが有効か
		data.WriteDateTime(FirstMaxHeartUpGainTime);	// MaxHeartの最初の取得日
		data.WriteDateTime(MaxHeartUpGainTime);		// MaxHeartUpの取得日
		data.WriteDateTime(MaxHeartUpLostTime);		// MaxHeartUpの有効期限日
		data.WriteInt(MaxHeartBuyNum);				// MaxHeartの購入回数
		data.WriteInt(MaxHeartCntBuyNum);			// MaxHeartの連続購入回数
		data.WriteInt(MaxHeartUpCount);				// MaxHeartの増加分

		// v1.2.8以降
		data.WriteInt(TodayViewAdMovieNum);					// 本日見た回数
		data.WriteDateTime(ViewAdMovieDayFirstTime);		// 動画見れる時間になった時間

		// v1.2.9以降
		data.WriteBool(UseAdMovieUserSetting);					// ユーザー設定

		// スポットライトセールのデータ
		num = 0;
		// The dictionary key is written before each payload, because SpotlightSaleSaveData does
		// not write it itself.
		foreach(KeyValuePair<int, SpotlightSaleSaveData> pairList in SpotlightSaleSaveDatas)
		{
			SpotlightSaleSaveData pair = pairList.Value;
			if(pair == null)
			{
				continue;
			}
			++num;
		}
		data.WriteInt(num);

		foreach(KeyValuePair<int, SpotlightSaleSaveData> pairList in SpotlightSaleSaveDatas)
		{
			SpotlightSaleSaveData pair = pairList.Value;
			if(pair == null)
			{
				continue;
			}
			data.WriteInt(pairList.Key);
			pair.Serialize(data);
		}

		data.WriteInt(TodayPlayNum);					// 本日の挑戦回数
		data.WriteInt(MedalAtGift);					// ギフトメダル数
		data.WriteLong(TotalGiftMedal);				// 累計獲得ギフトメダル
		MedalStoreSaveData.Serialize(data);				// メダル交換所

		// 壁紙情報
		num = 0;
		foreach(KeyValuePair<int, bool> pair in Wallpapers)
		{
			if(pair.Value)
			{
				++num;
			}
		}
		data.WriteShort(num);

		foreach(KeyValuePair<int, bool> pair in Wallpapers)
		{
			if(pair.Value)
			{
				data.WriteInt(pair.Key);
			}
		}

		// 壁紙状態
		num = 0;
		// Wallpaper status entries of 0 are not saved. The count here is an int, while the unlock
		// count above is a short; the reader matches both.
		foreach(KeyValuePair<int, short> pair in WallpaperStatus)
		{
			short val = pair.Value;
			if(val == 0)
			{
				continue;
			}
			++num;
		}
		data.WriteInt(num);

		foreach(KeyValuePair<int, short> pair in WallpaperStatus)
		{
			short val = pair.Value;
			if(val == 0)
			{
				continue;
			}
			data.WriteInt(pair.Key);
			data.WriteShort(val);
		}

		// v1.3.1以降
		OneMoreHeart.Serialize(data);

		// Saved for every player, since CreateForNewPlayer and Deserialize always create the
		// ShuffleChance object.
		ShuffleChance.Serialize(data);

		data.WriteInt(SpecialStoreEnterNum);	// スペシャル交換所入場回数

		data.WriteLong(EventTotalScore);		// 終了済みイベントのスコア合計
		data.WriteLong(EventTotalStarNum);		// 終了済みイベントのスター数合計

		if(Event5SaveData == null)	// イベント用のセーブデータが存在するか
		{
			data.WriteBool(false);
		}
		else
		{
			data.WriteBool(true);
			Event5SaveData.Serialize(data);		// イベント用のセーブデータ
		}
		data.WriteInt(ChocoChipCookieRecord);	// チョココロネ記録
	
		// Event6 sits between the cookie record and TrialEvent3, in the same place where
		// Deserialize reads it under the 1550 check.
		if(Event6SaveData == null)	// イベント６情報
		{
			data.WriteBool(false);
		}
		else
		{
			data.WriteBool(true);
			Event6SaveData.Serialize(data);
		}

		// v1.3.6 以降
		if(TrialEvent3SaveData == null)
		{
			data.WriteBool(false);
		}
		else
		{
			data.WriteBool(true);
			TrialEvent3SaveData.Serialize(data);		// スペシャルステージイベントデータ
		}

		// v1.3.7 以降
		data.WriteInt(PCOCampaignID);	// 加盟店キャンペーンID

		if(LimitedPcoSaveData == null)	// 期間限定商品情報
		{
			data.WriteBool(false);
		}
		else
		{
			data.WriteBool(true);
			LimitedPcoSaveData.Serialize(data);		// データ
		}
		data.WriteInt(PlaybleMaxLevelAtVersionUp);	// プレイ可能レベル

		data.WriteInt((int)RestoreStatus);	// リストアのステータス保存
		data.WriteInt( FrontierStageLoseNum );
		LevelSegmentPcoSaveData.Serialize( data );	// 面数を使ったセグメントの情報

		// v1.4.1 以降
		if(GUID == null) {
			GUID = string.Empty;
		}
		data.WriteUTF(GUID);						// GUID
		data.WriteUTF(SupportID);					// サポートID
		data.WriteUTF( InitialHiveId );				// 最初に保存したHiveID
		data.WriteUTF( TransferCode );				// ユーザー引き継ぎ用コード
		DailyCampaignSaveData.Serialize(data);		// 本日のお得情報保存用情報
		data.WriteBool( IsDispCautionOfTransferCodeNoConnection );	// 引き継ぎコード拒否側の禁止設定
		// Constant false. Deserialize reads this slot as isMaybeTranserSourceData.
		data.WriteBool( false );					// Dellしたので空データを挿入
		// The transfer state is stored as one byte, so TransferSourceState values must stay in the
		// 0–255 range.
		data.WriteByte( (byte)NowTransferSourceState );	// NowTransferSourceStateのデータ格納

		data.WriteBool(IsRandomCompanion); // ランダムコンパニオン

		// v.1.4.6 以降
		if(StampBonusSaveData == null)			// スタンプボーナスデータ
		{
			data.WriteBool(false);
		}
		else
		{
			data.WriteBool(true);
			StampBonusSaveData.Serialize(data);
		}
		data.WriteBool(IsDispStartOrTransfer);	// 「はじめから」「引き継ぎ」文言生成済みフラグ

		// v.1.4.7 以降
		data.WriteBool(IsPlayedTreasureExtraStage);	// おたからエクストラステージモードをプレイしたか
		data.WriteInt(LastGetRewardPHXInviteID);	// 最後に受け取ったPHX招待状のイベントID
		LoginLotteryData.Serialize(data);			// ログインくじの情報

		// v.1.4.8 以降
		data.WriteInt(LastDispedRoadBlockTutorialLevel);	//最後に表示したロードブロックのチュートリアルを終了したレベル

		// v1.5.1 以降
		data.WriteBool(IsAnsweredTransferQuiz);	// 引き継ぎクイズに答えたか

		// v1.5.2 以降
		UnlockComic.Serialize(data);
		if(TrialEvent4SaveData == null)
		{
			data.WriteBool(false);
		}
		else
		{
			data.WriteBool(true);
			TrialEvent4SaveData.Serialize(data);		// 惑星ツアー情報
		}

		data.WriteBool(PlanetTourTutorialFreeKey);	//惑星ツアースタックチュートリアルで、コインがかからなかったかどうか

		// v1.5.3 以降
		MessageCard.Serialize(data);

		// v1.5.4 以降
		DailyItem.Serialize(data);
		data.WriteInt(PlanetCompleteNum);	// 惑星ツアー着陸回数
		data.WriteShort(InstallAppVersion); // 初回インストールバージョン

		// v1.5.5 以降
		data.WriteInt(LastForceTransitionEventID);
		ForceDispPurchace.Serialize(data);
		data.WriteInt(LastForceDispNonPurchasCampaignID);

		// v1.5.6 以降
		CompleteEventTutorials.Serialize(data);

		// 重複チェック用の文字列を作成
		strbuilder.Remove(0, strbuilder.Length);
		// The values are appended with no separators. For example, level 25, 100 purchased, 30
		// gifted and a play time of 12.7 give the string "251003012", whose MD5 closes the record.
		strbuilder.Append(Level);
		strbuilder.Append(MasterCurrency);
		strbuilder.Append(SecondaryCurrency);
		strbuilder.Append(Experience);

		// 重複チェック用文字列のMD5値を取得
		md5data = new BIJMD5(strbuilder.ToString()).Hash;
		// 重複チェック用コードの書き込み
		data.WriteByteArray(md5data);
	}

	public static Player Deserialize(JALTAROBinaryReader data, bool isReduceEventArchive = true) {
		// Uses GameMain's comic data for the unlock-comic section.
		return Deserialize( data, SingletonMonoBehaviour<GameMain>.Instance.ComicDatas, isReduceEventArchive );
	}

	/// <summary>
	/// With isReduceEventArchive set to false, every archived event brief is kept instead of being
	/// folded into the running totals.
	/// </summary>
	public static Player Deserialize(JALTAROBinaryReader data, System.Collections.ObjectModel.ReadOnlyCollection<ComicData> comicDatas, bool isReduceEventArchive = true)
	{
		JALTAROLog.I("Player Deserialize 0");
		Player player = new Player();
		// Reapplies the runtime defaults, such as mIsNewPlayer; it is set to false near the end
		// once loading has succeeded.
		player.InitWork();
		// 重複チェックを行うための変数
		System.Text.StringBuilder strbuilder = new System.Text.StringBuilder();
		// チェック用文字列のMD5値を格納する変数
		byte[] createmd5 = null;
		// セーブデータから抽出したチェック用文字列のMD5値を格納する変数
		byte[] files = null;

		int len;
		short ver = data.ReadShort();						// バージョン情報の抽出
		JALTAROLog.I("Version: " + ver);
		player.Version = ver;
		// Saves before version 1060 carry no app name, so the current one from Network is used.
		if(ver >= 1060)
		{
			player.AppName = data.ReadUTF();				// アプリケーション名の抽出
		}
		else
		{
			player.AppName = SingletonMonoBehaviour<Network>.Instance.AppName;
		}

		short appver = data.ReadShort();					// アプリケーション バージョン情報の抽出
		JALTAROLog.I("App. Version: " + appver);
		player.AppVersion = appver;
		// Any difference from the current version marks this startup as the first one after an
		// update.
		if(appver != CURRENT_SAVE_VERSION)
		{
			player.mIsUpdateFirstStartup = true;
		}
		short datavar = data.ReadShort();					// データセット バージョン情報の抽出
		JALTAROLog.I("Data Set Version: " + datavar);
		player.DataSetVersion = datavar;
		// A different data-set version clears the StageData cache.
		if( player.DataSetVersion != CURRENT_SAVE_VERSION )
		{
			JALTAROLog.I(string.Format("Stage cache clean: {0}>{1}", CURRENT_SAVE_VERSION, player.DataSetVersion));
			StageData.ClearCache();
		}
		player.LastPlayTime = data.ReadDateTime();			// 最終プレイ時刻の抽出
		// The last play time of the loaded save serves as the previous login time.
		player.mLastLoginTime = player.LastPlayTime;
		player.UUID = data.ReadUTF();						// UUID 情報の抽出
		player.NickName = data.ReadUTF();					// ニックネーム情報の抽出
		player.HiveId = data.ReadUTF();						// HiveID情報の抽出

		if(ver >= 1080)
		{
			player.OldAppName = data.ReadUTF();				// 旧バージョンアプリケーション名
			player.OldAppVersion = data.ReadShort();		// 旧バージョンアプリケーション バージョン
			player.OldDataSetVersion = data.ReadShort();	// 旧バージョンデータセット バージョン
			player.OldLastPlayTime = data.ReadDateTime();	// 旧バージョンの最終プレイ時刻
			player.OldUUID = data.ReadUTF();				// 旧バージョンのUUID
			player.OldNickName = data.ReadUTF();			// 旧バージョンのニックネーム
			player.OldHiveId = data.ReadUTF();				// 旧バージョンのHiveID
		}
		else
		{
			player.OldAppName = string.Empty;
			player.OldAppVersion = 0;
			player.OldDataSetVersion = 0;
			player.OldLastPlayTime = new DateTime(0);
			player.OldUUID = string.Empty;
			player.OldNickName = string.Empty;
			player.OldHiveId = string.Empty;
		}

		// MP
		if(ver >= 1180)
		{
			player.MPNickName = data.ReadUTF();		// MP用ニックネーム
			player.MPWoodStockIndex = data.ReadInt();	// MP用板データ
			player.MPFirstSettingFlags = data.ReadInt();	// MP用初回設定フラグ	
			player.MPUseLocation = data.ReadBool();	// MP用位置情報設定
			player.MPLat = data.ReadFloat();	// 緯度
			player.MPLng = data.ReadFloat();	// 経度
			player.MPRad = data.ReadFloat();	// 半径
			player.MPRadAllRoom = data.ReadFloat();	// 公開部屋検索範囲
		}
		else
		{
			player.MPNickName = string.Empty;
			// Saves before version 1180 have no multiplayer block, so a random board index is
			// drawn, as for a new player.
			player.MPWoodStockIndex = UnityEngine.Random.Range(0, SingletonMonoBehaviour<GameMain>.Instance.mMPWoodStockData.Count);
			player.MPFirstSettingFlags = 0;
			player.MPUseLocation = false;
			player.MPLat = 0.0f;
			player.MPLng = 0.0f;
			player.MPRad = 0.0f;
			player.MPRadAllRoom = 0.0f;
		}

		// バックアップ関係
		player.RestoreTransactionCount = data.ReadInt();	// リストア回数
		player.LastRestoreTransactionTime = data.ReadDateTime();	// 前回リストア時間

		player.TimeCheatPenalty = data.ReadDouble(); // チート検知ペナルティ時間

		player.OldTimeCheatPenalty = data.ReadDouble(); // 前回のチート検知ペナルティ時間

		if(ver >= 1020)
		{
			player.LastLocalTimeCheatCheckTime = data.ReadDateTime();	// 前回の端末内でのタイムチートチェック時刻
		}
		else
		{
			player.LastLocalTimeCheatCheckTime = DateTimeUtil.UnitTimeEpoch;
		}
		player.LastGetGameInfo = data.ReadDateTime();				// 前回ゲーム情報取得時刻
		player.LastGetSupportTime = data.ReadDateTime();			// 前回運営からのお知らせを確認した時刻
		player.LastGetGiftTime = data.ReadDateTime();				// 前回プレゼントを取得した時刻

		// 旧バージョンのみ存在するデータを読み飛ばす
		if(ver < 1370)
		{
			// Saves before version 1370 contain four extra timestamps. They are read and discarded
			// to stay aligned with the stream.
			data.ReadDateTime( );
			data.ReadDateTime( );
			data.ReadDateTime( );
			data.ReadDateTime( );
		}
		player.LastRewardBonusTime = data.ReadDateTime();			// 前回プレゼントを受け取りボーナスを送った日時
		// 読み込んだ時刻は使わずに初期化する
		{
			// The stored times are read only to move through the stream; all four are then
			// replaced with the epoch.
			player.LastGetGameInfo = DateTimeUtil.UnitTimeEpoch;
			player.LastGetSupportTime = DateTimeUtil.UnitTimeEpoch;
			player.LastGetGiftTime = DateTimeUtil.UnitTimeEpoch;
			player.LastRewardBonusTime = DateTimeUtil.UnitTimeEpoch;
		}

		player.CurrentLevel = data.ReadInt();					// 次に挑戦するレベル
		player.OpenNoticeLevel = data.ReadInt();				// お知らせを表示したか
		player.MaxNormalLifeCount = data.ReadInt();				// 通常時最大ライフ返却数
		player.MaxExtendLifeCount = data.ReadInt();				// エクストラ時最大ライフ返却数
		player.NormalLifeCount = data.ReadInt();				// 所持ライフ数
		player.ExtendLifeCount = data.ReadInt();				// 所持エクストラライフ数
		player.OldestLifeUseTime = data.ReadDateTime();			// 最終ライフ消費時刻
		player.DollarAtPurchase = data.ReadInt();				// 有償ドル所持数
		player.DollarAtGift = data.ReadInt();					// 無償ドル所持数
		player.Boosters = new Dictionary<Def.BOOSTER_KIND, int> ();	// ブースター
		// The booster count was written as a short; each value that follows is cast straight to
		// BOOSTER_KIND, whether or not the enum defines it.
		len = data.ReadShort();
		for (int i = 0; i < len; ++i)
		{
			int key = data.ReadInt();
			int value = data.ReadInt();
			player.Boosters[(Def.BOOSTER_KIND)key] = value;
		}

		// Saves before version 1060 have no other-items block, so an empty map is used.
		if(ver >= 1060)
		{
			player.OtherItems = new Dictionary<Def.OTHERITEM_KIND, int> ();	// その他アイテム
			len = data.ReadShort();
			for (int i = 0; i < len; ++i)
			{
				int key = data.ReadInt();
				int value = data.ReadInt();
				player.OtherItems[(Def.OTHERITEM_KIND)key] = value;
			}
		}
		else
		{
			player.OtherItems = new Dictionary<Def.OTHERITEM_KIND, int> ();
		}

		player.Companion = new PlayerCompanion();
		player.Companion.DeserializeCompanion(data);			// コンパニオン
		player.SelectedCompanion = data.ReadShort();			// 選択中コンパニオン

		player.Skins = new Dictionary<int, bool>();
		len = data.ReadShort();
		for(int i = 0; i < len; i++)							// 衣装
		{
			int index = data.ReadInt();
			player.Skins[index] = true;
		}
		player.SelectedSkin = data.ReadShort();					// 選択中衣装

		player.Accessories = new Dictionary<int, bool>();
		len = data.ReadShort();
		for( int i = 0; i < len; i++ )							// アクセサリ
		{
			int index = data.ReadInt();
			player.Accessories[index] = true;
		}

		player.UnlockAccessoriesNoticeCount = data.ReadInt();	// アクセサリー解放のお知らせ表示回数

		player.CollectionRewardProgression = new Dictionary<int, byte>();
		len = data.ReadShort();
		for(int i = 0; i < len; i++)							// コレクションページ報酬受け取り情報
		{
			int index = data.ReadInt();
			byte progress = data.ReadByte();
			player.CollectionRewardProgression[index] = progress;
		}

		player.CompleteTutorials = new Dictionary<int, bool>();
		len = data.ReadShort();
		for(int i = 0; i < len; i++)							// チュートリアル状態
		{
			int index = data.ReadInt();
			if(ver >= 1020) {
				player.CompleteTutorials[index] = true;
			}
			else {
				// 前バージョンで共通チュートリアルに含まれていたが、プレイヤーごとのフラグに変更になったため、移し変える
				if( index == 65 || index == 66 ) {
					// For saves before version 1020, indices 65 and 66 become explicit false
					// entries. Serialize drops them later, because only true entries are written.
					player.CompleteTutorials[index] = false;
				}
				else {
					player.CompleteTutorials[index] = true;
				}
			}
		}

		player.CompleteStories = new Dictionary<string, bool>();
		len = data.ReadShort();
		for(int i = 0; i < len; ++i) {
			// SafeReadUTF pairs with the SafeWriteUTF used for story keys in Serialize.
			string key = data.SafeReadUTF();
			bool value = data.ReadBool();
			// Dictionary.Add throws on a duplicate key. Keys written from a dictionary are unique.
			player.CompleteStories.Add(key, value);
		}

		player.Stages = new Dictionary<int, PlayerStageData>();
		len = data.ReadInt();
		for(int i = 0; i < len; ++i) {
			PlayerStageData psdtemp = PlayerStageData.Deserialize(data, CURRENT_SAVE_VERSION);
			// A stage record that comes back as null is skipped.
			if(psdtemp == null) {
				continue;
			}
			player.Stages[psdtemp.StageNo] = psdtemp;
		}

		player.PlayableMaxLevel = data.ReadInt();				// プレイ可能な最大レベル

		// Saves before version 1080 do not store MaxLevel. Any value below Constants.MAX_LEVEL is
		// raised to it, then the multiple-of-15 rule is applied.
		if( player.Version >= 1080 ) {
			player.MaxLevel = data.ReadInt();					// クリア出来る最大面数
		}
		else {
			player.MaxLevel = Constants.MAX_LEVEL;
		}
		if(player.MaxLevel < Constants.MAX_LEVEL) {
			player.MaxLevel = Constants.MAX_LEVEL;
		}

		player.CheckAndAdjustMaxLevel();

		player.TotalPlayTime = data.ReadDouble();				// 累計プレイ時間

		// Current saves write zero friends, but older saves may hold entries. Friends with an
		// empty UUID are dropped.
		len = data.ReadInt();
		player.Friends = new ThreadSafeDictionary<string, MyFriend>();
		for(int i = 0; i < len; ++i) {
			MyFriend friend = MyFriend.Deserialize(data, CURRENT_SAVE_VERSION);
			if(!string.IsNullOrEmpty(friend.UUID)) {
				player.Friends[friend.UUID] = friend;
			}
		}
		player.GotFriends = data.ReadInt();						// 受け取ったフレンドの数

		player.LastGiftExpiredCheckTime = data.ReadDateTime();	// 最後にプレゼントの期限切れチェックを行った日時
		player.IconModified = data.ReadDateTime();				// アイコンが更新された日時
		// The icon comes from its separate file. A missing file only logs a message; a decode
		// failure or exception clears Icon and resets IconModified to the epoch.
		if(File.Exists(JALTAROTempFileBinaryReader.GetPath(player.IconFileName))){
			UnityEngine.Texture2D newicon = null;
			try {
				// A 1×1 placeholder texture is created. LoadImage replaces its size and pixels
				// when the PNG decodes.
				newicon = new UnityEngine.Texture2D(1, 1, TextureFormat.ARGB4444, false);
				bool res = false;
				using( JALTAROTempFileBinaryReader iconreader = new JALTAROTempFileBinaryReader(player.IconFileName) ) {
					JALTAROLog.D(string.Format( "icon({0}): {1}", player.NickName, iconreader.Path) );
					res = newicon.LoadImage( iconreader.ReadAll() );
				}
				if( res ) {
					player.Icon = newicon;
				}
				else {
					player.Icon = null;
					player.IconModified = DateTimeUtil.UnitTimeEpoch;
					if( newicon != null ) {
						newicon = null;
					}
				}
			}
			catch(Exception e){
				JALTAROLog.W("My icon load icon failed: " + player.ToString(), e);
				player.Icon = null;
				player.IconModified = DateTimeUtil.UnitTimeEpoch;
				if(newicon != null){
					newicon = null;
				}
			}
		}
		else{
			JALTAROLog.I("[Player] No My icon : " + player.ToString());
		}
		player.LastEventInfoID = data.ReadInt();					// 最後に見たイベント情報のID
		player.LastEventInfoPageURL = data.ReadUTF();			// 最後に見たイベント情報のURL
		player.LastEventInfoDisplayTime = data.ReadDateTime();	// 最後にイベント情報を見に行った時刻

		// Gifts with an empty GiftID are dropped, and a later gift with the same ID replaces an
		// earlier one.
		len = data.ReadInt();
		player.Gifts = new ThreadSafeDictionary<string, GiftItem>();
		for(int i = 0; i < len; ++i) {
			GiftItem giftitem = GiftItem.Deserialize(data, CURRENT_SAVE_VERSION);
			if(!string.IsNullOrEmpty(giftitem.GiftID)) {
				player.Gifts[giftitem.GiftID] = giftitem;
				JALTAROLog.I("Player Deserialize Gifts = " + giftitem);
			}
		}
		player.GotGifts = data.ReadLong();						// もらったギフトの数

		player.LastPlayLevel = data.ReadInt();					// 最終プレイレベル
		player.LastPlayLevelTime = data.ReadDateTime();			// 最終プレイレベル実施開始日時
		player.LastPlayLevelCount = data.ReadInt();				// 最終プレイレベル回数
		player.LastPlayLevelStartTime = data.ReadDateTime();	// 最終プレイレベル実施開始時間（実際に開始ボタンを押した時間）
		player.RoadblockReachLevel = data.ReadInt();			// ロードブロックに到達したレベル
		player.RoadblockReachTime = data.ReadDateTime();		// ロードブロックに到達した時刻
		player.StartupCount = data.ReadLong();					// 起動回数
		player.PlayCount = data.ReadLong();						// 挑戦回数
		player.TotalWin = data.ReadLong();						// 勝利数(パズルクリア数)
		player.TotalLose = data.ReadLong();						// 敗北数(パズル失敗数)
		player.MaxCombo = data.ReadLong();						// 歴代最大コンボ数
		player.MaxScore = data.ReadLong();						// 歴代最大ハイスコア
		player.LastRatingDisplayTime = data.ReadDateTime(); 	// 最後にレーティングお知らせを出したとき
		player.LastRatingDisplayLevel = data.ReadInt();          // 最後にレーティングお知らせを出したレベル
		player.RatingDisplayCount = data.ReadInt();          // レーティングお知らせの表示回数

		// v1.0.3 以降
		if(ver >= 1030)
		{
			// Saves from version 1030 on store a presence flag before the event block.
			bool flg = data.ReadBool();						// イベント用のセーブデータが存在するか
			if(flg)
			{
				player.EventSaveData = EventSaveData.Deserialize(data, CURRENT_SAVE_VERSION);	// イベント用のセーブデータ
			}
			else
			{
				player.EventSaveData = null;
			}
		}
		else
		{
			player.EventSaveData = null;
		}

		// v1.0.4 以降
		if(ver >= 1040)
		{
			// Saves before version 1040 start with an empty archive.
			player.EventArchive = SeasonEventArchive.Deserialize(data, CURRENT_SAVE_VERSION);
			JALTAROLog.I(string.Format("Deserialize={0}", player.EventArchive.ToString()));
		}
		else
		{
			player.EventArchive = new SeasonEventArchive();
			JALTAROLog.I(string.Format("Deserialize conv.={0}", player.EventArchive.ToString()));
		}

		// v1.0.4 以降
		if(ver >= 1040)
		{
			player.LastInviteTime = new Dictionary<string, DateTime>();
			// Current saves always write zero invite entries, so this map stays empty for them.
			// Entries with an empty UUID are skipped.
			int num = data.ReadInt();
			for(int i = 0; i < num; i++)
			{
				string uuid = data.ReadUTF();
				DateTime time = data.ReadDateTime();
				if(string.IsNullOrEmpty(uuid))
				{
					continue;
				}
				player.LastInviteTime[uuid] = time;
			}
		}
		else
		{
			player.LastInviteTime = new Dictionary<string, DateTime>();
		}

		// スター数フォトフレームの受け取りフラグ
		if(ver >= 1060)
		{
			player.CompleteStarsEffect = new Dictionary<int, bool>();
			len = data.ReadShort();
			for(int i = 0; i < len; i++)
			{
				int key = data.ReadInt();
				player.CompleteStarsEffect[key] = true;
			}
		}
		else
		{
			// Saves before version 1060 did not store these flags, so they are rebuilt: every map
			// page whose stars already reach its maximum is marked complete.
			player.CompleteStarsEffect = new Dictionary<int, bool>();

			// すでにスター数が足りている場合は、受け取りフラグを立てる
			foreach(MapPageData page in SingletonMonoBehaviour<GameMain>.Instance.mMapPageData)
			{
				if(player.GotMapStars(page) >= page.GetMaxStarNum())
				{
					int mapid = page.pageIndex;
					bool completeflg = true;
					player.CompleteStarsEffect[mapid] = completeflg;
				}
			}
		}

		// v1.0.6 以降
		if(ver >= 1060)
		{
			player.LastColorModificationTime = data.ReadDateTime();
		}
		else
		{
			player.LastColorModificationTime = DateTimeUtil.UnitTimeEpoch;
		}

		// v1.0.6 以降
		if(ver >= 1060)
		{
			if(data.ReadBool())
			{
				player.Event2SaveData = Event2SaveData.Deserialize(data, CURRENT_SAVE_VERSION);
			}
			else
			{
				player.Event2SaveData = null;
			}
		}
		else
		{
			player.Event2SaveData = null;
		}

		// v1.1.3 以降
		if(ver >= 1130)
		{
			if(data.ReadBool())
			{
				player.Event3SaveData = Event3SaveData.Deserialize(data, CURRENT_SAVE_VERSION);
			}
			else
			{
				player.Event3SaveData = null;
			}
		}
		else
		{
			player.Event3SaveData = null;
		}

		// v1.1.4 以降
		if(ver >= 1140)
		{
			if(data.ReadBool()) {
				// The returned value is not stored anywhere. Current saves always write false
				// here, so this call runs only for older saves.
				SpotlightSaleSaveData.DeserializeV1290( data, CURRENT_SAVE_VERSION );
			}
		}

		// v1.1.7 以降
		if(ver >= 1170)
		{
			// The infinite-life and roadblock data arrive together from version 1170 on.
			player.InfiniteLife = data.ReadBool();
			player.StartInfiniteTime = data.ReadDateTime();
			player.InfiniteLifeTimeSec = data.ReadDouble();

			// ロードブロック報酬の情報
			player.RoadBlockRewardSaveData = new Dictionary<int, bool>();
			len = data.ReadShort();
			for(int i = 0; i < len; ++i)
			{
				int key = data.ReadInt();
				player.RoadBlockRewardSaveData[key] = true;
			}

			player.LastReachRoadBlockOpenDate = data.ReadDateTime( );

			player.RoadBlockRewardOpenNum = new List<int>();
			len = data.ReadInt();
			for(int i = 0; i < len; i++)
			{
				player.RoadBlockRewardOpenNum.Add( data.ReadInt() );
			}

			// 古いセーブデータ対策
			// 保存されていなかったところにデータを追加
			int checkRoadBlockDataNum = (int)Constants.MAX_AVAILABLE_LEVEL / 15;
			// Pads the slot list to one slot per 15 levels. For example, 10 saved slots where 20
			// are required get 10 zeros appended.
			if(len < checkRoadBlockDataNum)
			{
				for(int i = len; i < checkRoadBlockDataNum; i++)
				{
					player.RoadBlockRewardOpenNum.Add( 0 );
				}
			}

			player.LastSaveDate = data.ReadDateTime();	//ソシャゲモードがオフで復帰した際に使用される最終セーブデータ日時
		}
		else
		{
			player.InfiniteLife = false;
			player.StartInfiniteTime = DateTimeUtil.UnitTimeEpoch;
			player.InfiniteLifeTimeSec = 0.0;
			player.RoadBlockRewardSaveData = new Dictionary<int, bool>();
			// Saves before version 1170 start the roadblock reveal clock
			// GameMain.GetRoadBlockOpenSecond() seconds from now.
			player.LastReachRoadBlockOpenDate = DateTime.Now.AddSeconds( GameMain.GetRoadBlockOpenSecond());
			player.RoadBlockRewardOpenNum = new List<int> ();

			int roadblockCheckNum = (int)Constants.MAX_AVAILABLE_LEVEL / 15;
			for(int i = 0; i < roadblockCheckNum; i++)
			{
				player.RoadBlockRewardOpenNum.Add( 0 );
			}
			player.LastSaveDate = DateTimeUtil.UnitTimeEpoch;
		}

		// v1.1.7 以降
		if(ver >= 1170)
		{
			player.CollaboEvent = new Dictionary<int, CollaboSaveData>();
			len = data.ReadInt();
			for(int i = 0; i < len; ++i)
			{
				CollaboSaveData collaboSaveData = CollaboSaveData.Deserialize( data, CURRENT_SAVE_VERSION );
				if(collaboSaveData == null)
				{
					continue;
				}
				// Keyed by the ID read from each record; a null record is skipped.
				player.CollaboEvent[collaboSaveData.ID] = collaboSaveData;
			}
		}
		else
		{
			player.CollaboEvent = new Dictionary<int, CollaboSaveData>();
		}

		// v1.1.8 以降
		if(ver >= 1180)
		{
			if(data.ReadBool()) {
				player.Event4SaveData = Event4SaveData.Deserialize(data, CURRENT_SAVE_VERSION);
			}
			else {
				player.Event4SaveData = null;
			}
		}
		else
		{
			player.Event4SaveData = null;
		}

		// v1.1.9 以降
		if(ver >= 1190)
		{
			player.LastPlayTrialEventID = data.ReadInt();
			if(data.ReadBool())
			{
				player.TrialEventSaveDataV1190 = TrialEventSaveDataV1190.Deserialize(data, CURRENT_SAVE_VERSION) ;
			}
			else
			{
				player.TrialEventSaveDataV1190 = null;
			}
		}
		else
		{
			player.LastPlayTrialEventID = 0;
			player.TrialEventSaveDataV1190 = null;
		}


		// v1.1.9 以降
		if(ver >= 1190)
		{
			player.LastBuyItemKind = data.ReadInt();
			player.LastBuyItemID = data.ReadInt();
			player.LastBuyTime = data.ReadDateTime();
			player.EventEnterNum = data.ReadInt();
		}
		else
		{
			player.LastBuyItemKind = 0;
			player.LastBuyItemID = 0;
			player.LastBuyTime = DateTimeUtil.UnitTimeEpoch;
			player.EventEnterNum = 0;
		}


		// v1.2.0 以降
		if(ver >= 1200)
		{
			if(data.ReadBool()) {
				// TrialEvent2SaveData has the Event4SaveData type, so it uses that type's reader.
				player.TrialEvent2SaveData = Event4SaveData.Deserialize(data, CURRENT_SAVE_VERSION);
			}
			else {
				player.TrialEvent2SaveData = null;
			}
			player.MultiPlayVictoryPointList = new List<int>();
			len = data.ReadInt();
			for(int i = 0; i < len; i++)
			{
				player.MultiPlayVictoryPointList.Add(data.ReadInt());
			}
			player.MultiPlayTutorialFlags = new Dictionary<Event4SaveData.TUTORIAL_FLAG, bool>();
			len = data.ReadShort();
			for(int i = 0; i < len; ++i)
			{
				int key = data.ReadInt();
				player.MultiPlayTutorialFlags[(Event4SaveData.TUTORIAL_FLAG)key] = true;
			}
		}
		else
		{
			player.TrialEvent2SaveData = null;
			player.MultiPlayVictoryPointList = new List<int>();
			player.MultiPlayTutorialFlags = new Dictionary<Event4SaveData.TUTORIAL_FLAG, bool>();
		}

		if(ver >= 1220)
		{
			player.MultiPlayRankingSaveData = new Dictionary<string, EventRankingSaveData>();
			len = data.ReadInt();
			for(int i = 0; i < len; ++i)
			{
				EventRankingSaveData savedata = EventRankingSaveData.Deserialize(data, CURRENT_SAVE_VERSION);
				// Keyed by each record's rankingID; a later record with the same ID replaces an
				// earlier one.
				player.MultiPlayRankingSaveData[savedata.rankingID] = savedata;
			}
			player.LastGetMultiPlayRankingGiftTime = data.ReadDateTime();

			// 読み込んだ時間は使わずに初期化
			player.LastGetMultiPlayRankingGiftTime = DateTimeUtil.UnitTimeEpoch;
		}
		else
		{
			player.MultiPlayRankingSaveData = new Dictionary<string, EventRankingSaveData>();
			player.LastGetMultiPlayRankingGiftTime = DateTimeUtil.UnitTimeEpoch;
		}

		// Runs for every version. DeserializeStatus receives ver so it can handle older layouts
		// itself.
		player.Companion.DeserializeStatus(data, ver);

		// v1.2.3以降
		if(ver >= 1230)
		{
			player.CurrentEventID = data.ReadInt();
		}
		else
		{
			player.CurrentEventID = 0;
		}

		// v1.2.5以降
		if(ver >= 1250)
		{
			player.FutureLastPlayLocalCheatTime = data.ReadDateTime();
		}
		else
		{
			player.FutureLastPlayLocalCheatTime = DateTimeUtil.UnitTimeEpoch;
		}

		if(ver >= 1260)
		{
			if(data.ReadBool())
			{
				player.TrialEventSaveData = TrialEventSaveData.Deserialize(data, CURRENT_SAVE_VERSION);
			}
			else
			{
				player.TrialEventSaveData = null;
			}
			player.TrialEventAchievements = new Dictionary<Def.TRIAL_MOUNTAIN_GRADE, int>();
			len = data.ReadShort();
			for(int i = 0; i < len; i++)
			{
				int key = data.ReadInt();
				int value = data.ReadInt();
				player.TrialEventAchievements[(Def.TRIAL_MOUNTAIN_GRADE)key] = value;
			}
			player.NonPurchasCampaignID = data.ReadInt();
		}
		else
		{
			player.TrialEventSaveData = null;
			player.TrialEventAchievements = new Dictionary<Def.TRIAL_MOUNTAIN_GRADE, int>();
			player.NonPurchasCampaignID = 0;
		}
		// Whatever was read for TrialEventSaveDataV1190 above is set back to null here, after the
		// newer trial data has been read.
		player.TrialEventSaveDataV1190 = null;

		// 1.2.7 以降
		if(ver >= 1270)
		{
			player.GemCpEnterNum = data.ReadInt();
			player.MaxHeartUp = data.ReadBool();
			player.FirstMaxHeartUpGainTime = data.ReadDateTime();
			player.MaxHeartUpGainTime = data.ReadDateTime();
			player.MaxHeartUpLostTime = data.ReadDateTime();
			player.MaxHeartBuyNum = data.ReadInt();
			player.MaxHeartCntBuyNum = data.ReadInt();
			player.MaxHeartUpCount = data.ReadInt();
		}
		else
		{
			player.GemCpEnterNum = 0;
			player.MaxHeartUp = false;
			player.FirstMaxHeartUpGainTime = DateTimeUtil.UnitTimeEpoch;
			player.MaxHeartUpGainTime = DateTimeUtil.UnitTimeEpoch;
			player.MaxHeartUpLostTime = DateTimeUtil.UnitTimeEpoch;
			player.MaxHeartBuyNum = 0;
			player.MaxHeartCntBuyNum = 0;
			player.MaxHeartUpCount = 0;
		}

		// 1.2.8 以降
		if(ver >= 1280)
		{
			player.TodayViewAdMovieNum	= data.ReadInt();			// 本日の動画閲覧回数
			player.ViewAdMovieDayFirstTime	= data.ReadDateTime();		// 動画受付開始時間
		}
		else
		{
			player.TodayViewAdMovieNum	= 0;
			player.ViewAdMovieDayFirstTime	= DateTimeUtil.UnitTimeEpoch;
		}

		// 1.2.9 以降
		if(ver >= 1290)
		{
			player.UseAdMovieUserSetting	= data.ReadBool();		// 動画広告使用設定
		}
		else
		{
			player.UseAdMovieUserSetting	= true;
		}

		// 1.2.9 以降
		if(ver >= 1290)
		{
			player.SpotlightSaleSaveDatas = new Dictionary<int, SpotlightSaleSaveData>();
			len = data.ReadInt();
			for(int i = 0; i < len; ++i)
			{
				int key = data.ReadInt();
				SpotlightSaleSaveData saveData = SpotlightSaleSaveData.Deserialize(data, CURRENT_SAVE_VERSION);
				// Each entry reads an int key first, matching the key that Serialize writes before
				// each payload.
				player.SpotlightSaleSaveDatas[key] = saveData;
			}
			player.TodayPlayNum = data.ReadInt();	// 本日の挑戦回数
		}
		else
		{
			player.SpotlightSaleSaveDatas = new Dictionary<int, SpotlightSaleSaveData>();
			player.TodayPlayNum = 0;
		}

		// v1.3.0 以降
		if(ver >= 1300)
		{
			player.MedalAtGift = data.ReadInt();		// ギフトメダル数
			player.TotalGiftMedal = data.ReadLong();	// 累計獲得ギフトメダル
			player.MedalStoreSaveData = MedalStoreSaveData.Deserialize(data, CURRENT_SAVE_VERSION);	// メダル交換所情報
			player.Wallpapers = new Dictionary<int, bool>();	// 壁紙情報
			len = data.ReadShort();
			for(int i = 0; i < len; ++i)
			{
				int key = data.ReadInt();
				player.Wallpapers[key] = true;
			}
			player.WallpaperStatus = new Dictionary<int, short>();	// 壁紙状態
			len = data.ReadInt();
			for(int i = 0; i < len; ++i)
			{
				int key = data.ReadInt();
				short value = data.ReadShort();
				player.WallpaperStatus[key] = value;
			}
		}
		else
		{
			player.MedalAtGift = 0;
			player.TotalGiftMedal = 0L;
			player.MedalStoreSaveData = new MedalStoreSaveData();	// メダル交換所情報
			player.Wallpapers = new Dictionary<int, bool>();	// 壁紙情報
			player.WallpaperStatus = new Dictionary<int, short>();	// 壁紙状態
		}

		// v1.3.1 以降
		if(ver >= 1310)
		{
			player.OneMoreHeart = OneMoreHeart.Deserialize(data, CURRENT_SAVE_VERSION);
		}
		else
		{
			player.OneMoreHeart = new OneMoreHeart();
		}

		// v1.3.2 以降
		if(ver >= 1320)
		{
			player.ShuffleChance = ShuffleChance.Deserialize(data, CURRENT_SAVE_VERSION);	// シャッフルチャンス情報
			player.SpecialStoreEnterNum = data.ReadInt();	// スペシャル交換所入場回数
		}
		else
		{
			player.ShuffleChance = new ShuffleChance();
			player.SpecialStoreEnterNum = 0;
		}

		// 1.3.3 以降
		if(ver >= 1330)
		{
			player.EventTotalScore = data.ReadLong();		// 終了済みイベントのスコア合計
			player.EventTotalStarNum = data.ReadLong();		// 終了済みイベントのスター数合計
		}
		else
		{
			player.EventTotalScore = 0L;
			player.EventTotalStarNum = 0L;
		}

		// v1.3.4以降
		if(ver >= 1340)
		{
			if(data.ReadBool())	// イベント用のセーブデータが存在するか
			{
				player.Event5SaveData = Event5SaveData.Deserialize(data, CURRENT_SAVE_VERSION);
			}
			else
			{
				player.Event5SaveData = null;
			}
			player.ChocoChipCookieRecord = data.ReadInt();	// チョココロネ記録
		}
		else
		{
			player.Event5SaveData = null;
			player.ChocoChipCookieRecord = 0;
		}

		// v.1.5.5 以降
		if(ver >= 1550)
		{
			// Gated on version 1550, yet placed before the 1360 block, because Serialize writes
			// Event6 between the cookie record and TrialEvent3.
			if(data.ReadBool())	// イベント６情報
			{
				player.Event6SaveData = Event6SaveData.Deserialize(data, CURRENT_SAVE_VERSION);
			}
			else
			{
				player.Event6SaveData = null;
			}
		}
		else
		{
			player.Event6SaveData = null;
		}

		// 1.3.6 以降
		if(ver >= 1360)
		{
			if(data.ReadBool())
			{
				player.TrialEvent3SaveData = SpecialStageEventSaveData.Deserialize(data, CURRENT_SAVE_VERSION);// スペシャルステージイベントデータ
			}
			else
			{
				player.TrialEvent3SaveData = null;
			}
		}
		else
		{
			player.TrialEvent3SaveData = null;
		}

		// 1.3.7 以降
		if(ver >= 1370)
		{
			player.PCOCampaignID = data.ReadInt();	// 加盟店キャンペーンID
		}
		else
		{
			player.PCOCampaignID = 0;
		}

		// 1.3.9 以降
		if(ver >= 1390)
		{
			// 期間限定商品情報
			if(data.ReadBool())
			{
				player.LimitedPcoSaveData = LimitedPcoSaveData.Deserialize(data, CURRENT_SAVE_VERSION);
			}
			else
			{
				player.LimitedPcoSaveData = null;
			}
			player.PlaybleMaxLevelAtVersionUp = data.ReadInt();	// プレイ可能レベル
			int restoreStatus = data.ReadInt();	// リストアのステータス取得
			// The stored int is converted to the enum, with NONE passed as the fallback.
			player.RestoreStatus = EnumHelper.FromObject<Def.SAVEDATA_RESTORE_STATUS>(restoreStatus, Def.SAVEDATA_RESTORE_STATUS.NONE);
		}
		else
		{
			player.LimitedPcoSaveData = null;
			// For saves before version 1390, the current playable level stands in as the level
			// held at the version-up.
			player.PlaybleMaxLevelAtVersionUp = player.PlayableMaxLevel;	// 即時にセットする
			player.RestoreStatus = Def.SAVEDATA_RESTORE_STATUS.NONE;
		}

		// 1.4.0 以降
		if(ver >= 1400)
		{
			player.FrontierStageLoseNum = data.ReadInt();	// フロンティアステージに入場して失敗した回数
			player.LevelSegmentPcoSaveData = LevelSegmentPcoSaveData.Deserialize( data, CURRENT_SAVE_VERSION );
		}
		else
		{
			player.FrontierStageLoseNum = 0;
			player.LevelSegmentPcoSaveData = new LevelSegmentPcoSaveData();
		}

		// Above version 1410, a stored empty GUID is kept and left for later registration. At
		// exactly 1410, an empty GUID is regenerated. Older saves always get a fresh GUID.
		if( ver > 1410 ) {
			player.GUID = data.ReadUTF();
			if(string.IsNullOrEmpty(player.GUID)) {
				player.GUID = string.Empty;
			}
			JALTAROLog.I(string.Format("Loaded_GUID={0}", player.GUID));
		}
		else if( ver == 1410 ) {
			player.GUID = data.ReadUTF();
			if(!player.IsValidGUID) {
				player.GenerateGUID();
			}
			JALTAROLog.I(string.Format("Loaded_GUID={0}", player.GUID));
		}
		else {
			player.GenerateGUID();
		}

		// Transfer state starts as None; the reads below can override it.
		player.NowTransferSourceState = TransferSourceState.None;	// デフォ
		if( ver >= 1420 ) {
			player.SupportID = data.ReadUTF();		// サーバーに保存されていたサポートID取得
			player.InitialHiveId = data.ReadUTF();	// user.InitialHiveId取得
			player.TransferCode = data.ReadUTF();	// 引き継ぎ登録用コード
			player.DailyCampaignSaveData = DailyCampaignSaveData.Deserialize( data, CURRENT_SAVE_VERSION );
			player.IsDispCautionOfTransferCodeNoConnection = data.ReadBool();	// 引き継ぎコード拒否側の禁止確認用
			// Serialize always writes false into this slot.
			bool isMaybeTranserSourceData = data.ReadBool();
			if(isMaybeTranserSourceData) {
				JALTAROLog.W("[Player] Deserialize : v1420 isMaybeTranserSourceData -> TransferSourceState.MaybeTransfered");
				player.NowTransferSourceState = TransferSourceState.MaybeTransfered;
			}
			// The "0" InitialHiveId marker written by UpdateToWillAlreadyTransferedProc restores
			// WillAlreadyTransferedProc.
			if(player.InitialHiveId == "0") {
				JALTAROLog.W("[Player] Deserialize : v1420 InitialHiveId 0 -> TransferSourceState.WillAlreadyTransferedProc");
				player.NowTransferSourceState = TransferSourceState.WillAlreadyTransferedProc;
			}
		}
		else {
			player.SupportID = string.Empty;	// サーバーに保存されていたサポートID取得
			player.InitialHiveId = player.HiveId;	// InitialHiveIdはHiveIDそのまま
			player.TransferCode = string.Empty;	// 引き継ぎ登録用コード
			player.DailyCampaignSaveData = new DailyCampaignSaveData();
			player.IsDispCautionOfTransferCodeNoConnection = false;
		}
		if(ver >= 1430) {
			// From version 1430 on, the stored byte replaces any state set by the two checks
			// above. The number is converted through its string form into the enum.
			player.NowTransferSourceState = (Player.TransferSourceState)System.Enum.Parse(typeof(Player.TransferSourceState), data.ReadByte().ToString());
		}

		// v.1.4.4 以降
		if(ver >= 1440) {
			player.IsRandomCompanion = data.ReadBool();
		}
		else {
			player.IsRandomCompanion = false;
		}

		// v.1.4.6 以降
		if(ver >= 1460)
		{
			if(data.ReadBool())
			{
				player.StampBonusSaveData = StampBonusSaveData.Deserialize(data, CURRENT_SAVE_VERSION);	// スタンプボーナスデータ
			}
			else
			{
				player.StampBonusSaveData = null;
			}
			player.IsDispStartOrTransfer = data.ReadBool();	// 「はじめから」「引き継ぎ」文言生成済みフラグ
		}
		else
		{
			player.StampBonusSaveData = null;
			player.IsDispStartOrTransfer = false;
		}

		// v.1.4.7 以降
		if(ver >= 1470)
		{
			player.IsPlayedTreasureExtraStage = data.ReadBool();	// おたからエクストラステージモードをプレイ有無
			player.LastGetRewardPHXInviteID = data.ReadInt();		// 最後に受け取ったPHX招待状のイベントID
			player.LoginLotteryData = LoginLotterySaveData.Deserialize( data, ver );	// ログインくじの情報
		}
		else
		{
			player.IsPlayedTreasureExtraStage = false;
			player.LastGetRewardPHXInviteID = 0;
			player.LoginLotteryData = new LoginLotterySaveData();
		}

		// v.1.4.8 以降
		if(ver >= 1480)
		{
			player.LastDispedRoadBlockTutorialLevel = data.ReadInt();	//最後に表示したロードブロックのチュートリアルを終了したレベル
		}
		else
		{
			player.LastDispedRoadBlockTutorialLevel = 0;
		}

		// v.1.5.1 以降
		if(ver >= 1510)
		{
			player.IsAnsweredTransferQuiz = data.ReadBool();	// 引き継ぎクイズに答えたか
		}
		else
		{
			player.IsAnsweredTransferQuiz = false;
		}

		// v.1.5.2 以降
		if(ver >= 1520)
		{
			// The global:: prefix is needed because the method named UnlockComicInfo hides the
			// type of the same name inside this class.
			player.UnlockComic = global::UnlockComicInfo.CreateFromData( comicDatas, data, ver );
			if(data.ReadBool())
			{
				player.TrialEvent4SaveData = PlanetTourEventSaveData.Deserialize(data, CURRENT_SAVE_VERSION);	// 惑星ツアーイベントデータ
			}
			else
			{
				player.TrialEvent4SaveData = null;
			}
			player.PlanetTourTutorialFreeKey = data.ReadBool();		//惑星ツアースタックチュートリアルで、コインがかからなかったかどうか
		}
		else
		{
			player.UnlockComic = global::UnlockComicInfo.Create( comicDatas );
			player.TrialEvent4SaveData = null;
			player.PlanetTourTutorialFreeKey = false;
		}

		// v1.5.3 以降
		if(ver >= 1530)
		{
			player.MessageCard = MessageCardSaveData.Deserialize(data, CURRENT_SAVE_VERSION);	// メッセージカードデータ
		}
		else
		{
			player.MessageCard = new MessageCardSaveData();
		}

		// v1.5.4 以降
		if(ver >= 1540)
		{
			player.DailyItem = DailyItemSaveData.Deserialize(data, CURRENT_SAVE_VERSION);	// アイテム情報
			player.PlanetCompleteNum = data.ReadInt();	// 惑星ツアー着陸回数
			player.InstallAppVersion = data.ReadShort(); // 初回インストールバージョン
		}
		else
		{
			player.DailyItem = new DailyItemSaveData();
			player.PlanetCompleteNum = 0;
			player.InstallAppVersion = 0;
			// Saves before version 1540 also get their rating-display time reset to the epoch.
			player.LastRatingDisplayTime = DateTimeUtil.UnitTimeEpoch;
		}

		// v.1.5.5 以降
		if(ver >= 1550)
		{
			player.LastForceTransitionEventID = data.ReadInt();		// 最後に強制遷移したイベントID
			player.ForceDispPurchace = ForceDispPurchaseDialogSaveData.Deserialize(data, CURRENT_SAVE_VERSION);	// 強制購入ダイアログ表示の情報
			player.LastForceDispNonPurchasCampaignID = data.ReadInt();	// 最後に強制購入ダイアログを表示した非課金キャンペーンID
		}
		else
		{
			player.LastForceTransitionEventID = 0;
			player.ForceDispPurchace = new ForceDispPurchaseDialogSaveData();
			player.LastForceDispNonPurchasCampaignID = 0;
		}

		// v1.5.6 以降
		if( ver >= 1560 ) {
			// Saves before version 1560 start with all event tutorial flags cleared.
			player.CompleteEventTutorials = BitFlag.Deserialize( data );
		}
		else {
			player.CompleteEventTutorials = new BitFlag();
		}
		
		// 重複チェック用の文字列を作成
		strbuilder.Remove(0, strbuilder.Length);
		// The hash is rebuilt from the loaded values, before the gem conversion below, so the
		// conversion never affects the check.
		strbuilder.Append(player.Level);
		strbuilder.Append(player.MasterCurrency);
		strbuilder.Append(player.SecondaryCurrency);
		strbuilder.Append(player.Experience);

		// 重複チェック用文字列のMD5値を取得
		createmd5 = new BIJMD5(strbuilder.ToString()).Hash;
		// ファイルから抜き出すチェック用コードを取得
		files = data.ReadByteArray();
		// チェック用文字列のMD5値とセーブファイルから抜き出したMD5値を比較し、改変チェック
		if( createmd5 == null || files == null || ( !files.SequenceEqual(createmd5) ) )
		{
			// 改変されている場合
			JALTAROLog.I("SumError");
			// A mismatch only sets this flag; the player is still returned, and callers check it
			// through GetSumErrorFlag.
			player.mSumError = true;
		}

		// Every loaded save counts as an existing player.
		player.mIsNewPlayer = false;

		player.Shuffle2GemNum = 0;
		// 旧バージョンのシャッフルをジェムに変換する
		if(ver < 1080) {
			// シャッフルの所持数取得
			int have_shuffle_num = 0;
			// Saves before version 1080 convert shuffle boosters into gems: the held RANDOM_THREE
			// count plus the quantities in pending shuffle gifts, which are then removed from the
			// gift list.
			if(player.Boosters.ContainsKey(Def.BOOSTER_KIND.RANDOM_THREE)){
				have_shuffle_num = player.Boosters[Def.BOOSTER_KIND.RANDOM_THREE];
			}
			// シャッフルギフトを一時的に格納する格納場所
			List<GiftItem> shuffletolist = new List<GiftItem>();
			// ギフト帳からシャッフルギフトの情報を参照する
			foreach(KeyValuePair<string, GiftItem> pair in player.Gifts){
				string giftIDToRemove = pair.Key;
				GiftItem giftitem = pair.Value;
				if(giftitem.GiftKind != GiftKind.ITEM){
					continue;
				}
				if( string.IsNullOrEmpty(giftIDToRemove) || giftitem.Quantity == 0 ){
					continue;
				}
				if(giftitem.ItemKind == (int)GiftManager.ItemKind.BOOSTER && giftitem.ItemID == (int)GiftManager.ItemBoosterKind.RANDOM_THREE){
					// シャッフルギフトが見つかったので、シャッフルギフトの所持数に追記
					int addnum = giftitem.Quantity;
					have_shuffle_num += addnum;
					// ギフト帳から削除するシャッフルギフトの情報に一時的に記録しておく
					shuffletolist.Add(giftitem);
				}
			}
			if(shuffletolist.Count > 0){
				foreach(GiftItem giftitem in shuffletolist){
					// ギフト帳からシャッフルギフトを消す
					player.RemoveGift(giftitem);
				}
			}

			// ギフト帳のシャッフルギフト及びシャッフル所持数をジェムに変換する処理
			if(have_shuffle_num > 0){
				// シャッフルの所持数をジェムに変換する
				int gem_val = player.ConvertShuffleToGem(have_shuffle_num);
				// For example, 7 shuffles give 46 gems (two full sets of 3 at 20 each, plus 6 for
				// the one left over).
				if(gem_val > 0){
					player.Shuffle2GemNum += gem_val;
				}
			}

			if(player.Shuffle2GemNum > 0){
				// Converted gems are credited as gift currency, subject to the AddDollar cap.
				player.AddDollar(player.Shuffle2GemNum, false);
			}
		}


		// bug2084対策ロジック
		if( ver >= 1180 && ver <= 1190 && player.EventArchive != null ) { 
			
			// For saves written at versions 1180 through 1190, multiplayer tutorial flags held in
			// this archived brief's Event4 data are copied into MultiPlayTutorialFlags.
			SeasonEventBrief brief = player.EventArchive.GetBrief(2015093000);
			if(brief != null && brief.Data4 != null) {
				if(brief.Data4.IsTutorialComplete(Event4SaveData.TUTORIAL_FLAG.FIRSTGAME)) {
					player.CompleteMultiPlayTutorialFlag(Event4SaveData.TUTORIAL_FLAG.FIRSTGAME);
				}
				if(brief.Data4.IsTutorialComplete(Event4SaveData.TUTORIAL_FLAG.CREATE_ROOM)) {
					player.CompleteMultiPlayTutorialFlag(Event4SaveData.TUTORIAL_FLAG.CREATE_ROOM);
				}
			}

		}

		// bug2128対策ロジック
		if(ver >= 1180 && ver <= 1190)
		{
			// For saves written at versions 1180 through 1190, the three multiplayer point-up
			// boosters are set to zero.
			if(player.GetBoosterNum(Def.BOOSTER_KIND.MP_POINTUP2) > 0)
			{
				player.SetBoosterNum(Def.BOOSTER_KIND.MP_POINTUP2, 0);
			}

			if(player.GetBoosterNum(Def.BOOSTER_KIND.MP_POINTUP3) > 0)
			{
				player.SetBoosterNum(Def.BOOSTER_KIND.MP_POINTUP3, 0);
			}

			if(player.GetBoosterNum(Def.BOOSTER_KIND.MP_POINTUP5) > 0)
			{
				player.SetBoosterNum(Def.BOOSTER_KIND.MP_POINTUP5, 0);
			}
		}

		if(isReduceEventArchive) {
			// 全実績データを持ちすぎず、過去の実績データを圧縮する
			player.ReduceEventArchive();
		}

		return player;
	}

	private void ReduceEventArchive()
	{
		// Briefs are kept oldest first, the same order GetLastPlayEventID relies on when it reads
		// the last one.
		if(EventArchive != null && EventArchive.Briefs != null && EventArchive.Briefs.Count > EVENT_ARCHIVE_MAX)
		{
			// For example, 5 briefs with a maximum of 2 fold the 3 oldest into EventTotalScore and
			// EventTotalStarNum, so GetRankingTotalScore and GetRankingTotalStar return the same
			// sums as before.
			int reduceNum = EventArchive.Briefs.Count - EVENT_ARCHIVE_MAX;
			for(int i = 0; i < reduceNum; ++i)
			{
				// 消えてしまう分を加算
				this.EventTotalScore += this.EventArchive.Briefs[i].TotalHighScore;
				this.EventTotalStarNum += this.EventArchive.Briefs[i].TotalStarNum;
			}

			EventArchive.Briefs.RemoveRange(0, reduceNum);
		}
	}

	/// <summary>
	/// v1.0.2 のセーブデータの復旧専用
	/// </summary>
	public static Player DeserializeV1020Restore(JALTAROBinaryReader data)
	{
		// この関数は、リストアしかアクセスしない前提
		JALTAROLog.I("Player DeserializeV1020Restore 0");
		// Reads only the version-1020 layout and stops after the rating counters. Fields that
		// layout does not carry, such as EventArchive or RoadBlockRewardOpenNum, are left unset.
		Player player = new Player();
		player.InitWork();
		// 重複チェックを行うための変数
		System.Text.StringBuilder strbuilder = new System.Text.StringBuilder();
		// チェック用文字列のMD5値を格納する変数
		byte[] createmd5 = null;
		// セーブデータから抽出したチェック用文字列のMD5値を格納する変数
		byte[] files = null;

		int len;
		short ver = data.ReadShort();						// バージョン情報の抽出
		JALTAROLog.I("Version: " + ver);
		// Any other version returns null before the player is used.
		if(ver != 1020) {
			return null;
		}
		player.Version = ver;

		// In this layout the app version comes straight after the save version, with no app name
		// between them.
		short appver = data.ReadShort();					// アプリケーション バージョン情報の抽出
		JALTAROLog.I("App. Version: " + appver);
		player.AppVersion = appver;
		short datavar = data.ReadShort();					// データセット バージョン情報の抽出
		JALTAROLog.I("Data Set Version: " + datavar);
		player.DataSetVersion = datavar;
		if( player.DataSetVersion != CURRENT_SAVE_VERSION ){
			JALTAROLog.I(string.Format("Stage cache clean: {0}>{1}", CURRENT_SAVE_VERSION, player.DataSetVersion));
			StageData.ClearCache();
		}
		player.LastPlayTime = data.ReadDateTime();			// 最終プレイ時刻の抽出
		player.mLastLoginTime = player.LastPlayTime;
		player.UUID = data.ReadUTF();						// UUID 情報の抽出
		player.NickName = data.ReadUTF();					// ニックネーム情報の抽出
		player.HiveId = data.ReadUTF();						// HiveID情報の抽出

		// バックアップ関係
		player.RestoreTransactionCount = data.ReadInt();	// リストア回数
		player.LastRestoreTransactionTime = data.ReadDateTime();	// 前回リストア時間

		player.TimeCheatPenalty = data.ReadDouble();		// チート検知ペナルティ時間

		player.OldTimeCheatPenalty = data.ReadDouble();		// 前回のチート検知ペナルティ時間

		if(ver >= 1020)
		{
			player.LastLocalTimeCheatCheckTime = data.ReadDateTime(); // 前回の端末内でのタイムチートチェック時刻
		}
		else
		{
			player.LastLocalTimeCheatCheckTime = DateTimeUtil.UnitTimeEpoch;
		}
		player.LastGetGameInfo = data.ReadDateTime();				// 前回ゲーム情報取得時刻
		player.LastGetSupportTime = data.ReadDateTime();			// 前回運営からのお知らせを確認した時刻
		player.LastGetGiftTime = data.ReadDateTime();				// 前回プレゼントを取得した時刻

		// 以下破棄
		data.ReadDateTime( );
		data.ReadDateTime( );
		data.ReadDateTime( );
		data.ReadDateTime( );
		player.LastRewardBonusTime = data.ReadDateTime();			// 前回プレゼントを受け取りボーナスを送った日時

		// 読み込んだ時刻は使わずに初期化する
		{
			player.LastGetGameInfo = DateTimeUtil.UnitTimeEpoch;
			player.LastGetSupportTime = DateTimeUtil.UnitTimeEpoch;
			player.LastGetGiftTime = DateTimeUtil.UnitTimeEpoch;
			player.LastRewardBonusTime = DateTimeUtil.UnitTimeEpoch;
		}

		player.CurrentLevel = data.ReadInt();					// 次に挑戦するレベル
		player.OpenNoticeLevel = data.ReadInt();				// お知らせを表示したか
		player.MaxNormalLifeCount = data.ReadInt();				// 通常時最大ライフ返却数
		player.MaxExtendLifeCount = data.ReadInt();				// エクストラ時最大ライフ返却数
		player.NormalLifeCount = data.ReadInt();				// 所持ライフ数
		player.ExtendLifeCount = data.ReadInt();				// 所持エクストラライフ数
		player.OldestLifeUseTime = data.ReadDateTime();			// 最終ライフ消費時刻
		player.DollarAtPurchase = data.ReadInt();				// 有償ドル所持数
		player.DollarAtGift = data.ReadInt();					// 無償ドル所持数
		player.Boosters = new Dictionary<Def.BOOSTER_KIND, int> ();	// ブースター
		len = data.ReadShort();
		for (int i = 0; i < len; ++i)
		{
			int key = data.ReadInt();
			int value = data.ReadInt();
			player.Boosters[(Def.BOOSTER_KIND)key] = value;
		}

		if(ver >= 1060)
		{
			player.OtherItems = new Dictionary<Def.OTHERITEM_KIND, int> ();	// その他アイテム
			len = data.ReadShort();
			for (int i = 0; i < len; ++i)
			{
				int key = data.ReadInt();
				int value = data.ReadInt();
				player.OtherItems[(Def.OTHERITEM_KIND)key] = value;
			}
		}

		player.Companion = new PlayerCompanion();
		player.Companion.DeserializeCompanion(data);			// コンパニオン
		player.SelectedCompanion = data.ReadShort();			// 選択中コンパニオン

		player.Skins = new Dictionary<int, bool>();
		len = data.ReadShort();
		for(int i = 0; i < len; i++)							// 衣装
		{
			int index = data.ReadInt();
			player.Skins[index] = true;
		}
		player.SelectedSkin = data.ReadShort();					// 選択中衣装

		player.Accessories = new Dictionary<int, bool>();
		len = data.ReadShort();
		for( int i = 0; i < len; i++ )							// アクセサリ
		{
			int index = data.ReadInt();
			player.Accessories[index] = true;
		}

		player.UnlockAccessoriesNoticeCount = data.ReadInt();	// アクセサリー解放のお知らせ表示回数

		player.CollectionRewardProgression = new Dictionary<int, byte>();
		len = data.ReadShort();
		for(int i = 0; i < len; i++)							// コレクションページ報酬受け取り情報
		{
			int index = data.ReadInt();
			byte progress = data.ReadByte();
			player.CollectionRewardProgression[index] = progress;
		}

		player.CompleteTutorials = new Dictionary<int, bool>();
		len = data.ReadShort();
		// A stored count of 63 is read as 61 entries.
		if( len == 63 ) {
			// チュートリアルリストを削ったため、
			// ここも合わせておかないとリストアが成功しない
			len = 61;
		}
		for(int i = 0; i < len; i++)							// チュートリアル状態
		{
			int index = data.ReadInt();
			if(ver >= 1020) {
				player.CompleteTutorials[index] = true;
			}
			else {
				// 前バージョンで共通チュートリアルに含まれていたが、プレイヤーごとのフラグに変更になったため、移し変える
				if( index == 65 || index == 66 ) {
					player.CompleteTutorials[index] = false;
				}
				else {
					player.CompleteTutorials[index] = true;
				}
			}
		}

		player.CompleteStories = new Dictionary<string, bool>();
		len = data.ReadShort();
		for(int i = 0; i < len; ++i) {
			// Story keys are read with plain ReadUTF here, whereas the current reader uses
			// SafeReadUTF.
			string key = data.ReadUTF();
			bool value = data.ReadBool();
			player.CompleteStories.Add(key, value);
		}

		player.Stages = new Dictionary<int, PlayerStageData>();
		len = data.ReadInt();
		for(int i = 0; i < len; ++i) {
			PlayerStageData psdtemp = PlayerStageData.Deserialize(data, CURRENT_SAVE_VERSION);
			if(psdtemp == null) {
				continue;
			}
			player.Stages[psdtemp.StageNo] = psdtemp;
		}

		// This layout has no MaxLevel, so MaxLevel keeps its field initializer.
		player.PlayableMaxLevel = data.ReadInt();				// プレイ可能な最大レベル
		player.TotalPlayTime = data.ReadDouble();				// 累計プレイ時間

		len = data.ReadInt();
		player.Friends = new ThreadSafeDictionary<string, MyFriend>();
		for(int i = 0; i < len; ++i) {
			MyFriend friend = MyFriend.Deserialize(data, CURRENT_SAVE_VERSION);
			if(!string.IsNullOrEmpty(friend.UUID)) {
				player.Friends[friend.UUID] = friend;
			}
		}
		player.GotFriends = data.ReadInt();						// 受け取ったフレンドの数

		player.LastGiftExpiredCheckTime = data.ReadDateTime();	// 最後にプレゼントの期限切れチェックを行った日時
		player.IconModified = data.ReadDateTime();				// アイコンが更新された日時
		UnityEngine.Texture2D newicon = null;
		// The icon file is opened without first checking that it exists; any exception is caught
		// below and clears the icon.
		try {
			newicon = new UnityEngine.Texture2D(1, 1, TextureFormat.ARGB4444, false);
			bool res = false;
			using( JALTAROTempFileBinaryReader iconreader = new JALTAROTempFileBinaryReader(player.IconFileName) ) {
				JALTAROLog.D(string.Format( "icon({0}): {1}", player.NickName, iconreader.Path) );
				res = newicon.LoadImage( iconreader.ReadAll() );
			}
			if( res ) {
				player.Icon = newicon;
			}
			else {
				player.Icon = null;
				player.IconModified = DateTimeUtil.UnitTimeEpoch;
				if( newicon != null ) {
					newicon = null;
				}
			}
		}
		catch(Exception e){
			JALTAROLog.W("My icon load icon failed: " + player.ToString(), e);
			player.Icon = null;
			player.IconModified = DateTimeUtil.UnitTimeEpoch;
			if(newicon != null){
				newicon = null;
			}
		}
		player.LastEventInfoID = data.ReadInt();					// 最後に見たイベント情報のID
		player.LastEventInfoPageURL = data.ReadUTF();			// 最後に見たイベント情報のURL
		player.LastEventInfoDisplayTime = data.ReadDateTime();	// 最後にイベント情報を見に行った時刻

		len = data.ReadInt();
		player.Gifts = new ThreadSafeDictionary<string, GiftItem>();
		for(int i = 0; i < len; ++i) {
			GiftItem giftitem = GiftItem.Deserialize(data, CURRENT_SAVE_VERSION);
			if(!string.IsNullOrEmpty(giftitem.GiftID)) {
				player.Gifts[giftitem.GiftID] = giftitem;
				JALTAROLog.I("Player Deserialize Gifts = " + giftitem);
			}
		}
		player.GotGifts = data.ReadLong();						// もらったギフトの数

		player.LastPlayLevel = data.ReadInt();					// 最終プレイレベル
		player.LastPlayLevelTime = data.ReadDateTime();			// 最終プレイレベル実施開始日時
		player.LastPlayLevelCount = data.ReadInt();				// 最終プレイレベル回数
		player.LastPlayLevelStartTime = data.ReadDateTime();	// 最終プレイレベル実施開始時間（実際に開始ボタンを押した時間）
		player.RoadblockReachLevel = data.ReadInt();			// ロードブロックに到達したレベル
		player.RoadblockReachTime = data.ReadDateTime();		// ロードブロックに到達した時刻
		player.StartupCount = data.ReadLong();					// 起動回数
		player.PlayCount = data.ReadLong();						// 挑戦回数
		player.TotalWin = data.ReadLong();						// 勝利数(パズルクリア数)
		player.TotalLose = data.ReadLong();						// 敗北数(パズル失敗数)
		player.MaxCombo = data.ReadLong();						// 歴代最大コンボ数
		player.MaxScore = data.ReadLong();						// 歴代最大ハイスコア
		player.LastRatingDisplayTime = data.ReadDateTime(); 	// 最後にレーティングお知らせを出したとき
		player.LastRatingDisplayLevel = data.ReadInt();          // 最後にレーティングお知らせを出したレベル
		player.RatingDisplayCount = data.ReadInt();          // レーティングお知らせの表示回数

		// 重複チェック用の文字列を作成
		strbuilder.Remove(0, strbuilder.Length);
		// The same checksum string as in the current format, compared against the trailing hash.
		strbuilder.Append(player.Level);
		strbuilder.Append(player.MasterCurrency);
		strbuilder.Append(player.SecondaryCurrency);
		strbuilder.Append(player.Experience);

		// 重複チェック用文字列のMD5値を取得
		createmd5 = new BIJMD5(strbuilder.ToString()).Hash;
		// ファイルから抜き出すチェック用コードを取得
		files = data.ReadByteArray();
		// チェック用文字列のMD5値とセーブファイルから抜き出したMD5値を比較し、改変チェック
		if( createmd5 == null || files == null || ( !files.SequenceEqual(createmd5) ) )
		{
			// 改変されている場合
			JALTAROLog.I("SumError");
			player.mSumError = true;
		}

		player.mIsNewPlayer = false;

		return player;
	}

	// バックアップからの取得が必要か
	public bool IsRestoreGetGameState()
	{
		// True only for NEED_FETCH_BACKUP, the state given to new players.
		if(RestoreStatus == Def.SAVEDATA_RESTORE_STATUS.NEED_FETCH_BACKUP) {
			return true;
		}
		return false;
	}

	// バックアップからの取得完了
	public void CompleteRestoreGetGameState()
	{
		// After a backup has been fetched, the state moves on to require an upload.
		RestoreStatus = Def.SAVEDATA_RESTORE_STATUS.NEED_UPLOAD_BACKUP;
	}

	// バックアップへの強制保存が必要か
	public bool IsRestoreSetGameStateForce()
	{
		if(RestoreStatus == Def.SAVEDATA_RESTORE_STATUS.NEED_UPLOAD_BACKUP) {
			return true;
		}
		return false;
	}

	public void ResetRestoreStatus()
	{
		RestoreStatus = Def.SAVEDATA_RESTORE_STATUS.NONE;
	}

	// PlayerPrefsに残っている終了前の状態を反映する
	public void PlayerPrefsDataExecute()
	{
		// 無限ライフ中は終了前の状態を無視
		bool ret = false;
		// Each stored amount is subtracted from the freshly loaded state. Negative values count as
		// zero, and a missing key reads as 0.
		int backupLifeCnt = PlayerPrefs.GetInt(PPKEY_LIFE, 0);
		if(backupLifeCnt < 0)
		{
			backupLifeCnt = 0;
		}
		if(backupLifeCnt > 0)
		{
			ret = true;
		}
		// Skipped while infinite life is active.
		SubLifeCountAtPlayerPrefs(backupLifeCnt);

		// 最終ライフ消費時刻
		bool usePPPLifeUseTime = false;
		// Adopted as OldestLifeUseTime further down, but only when some lives were deducted and
		// the string parsed.
		string strLifeUseTime = PlayerPrefs.GetString(PPKEY_LIFEUSETIME, string.Empty);
		DateTime parseTime = DateTime.Now;
		JALTAROLog.D ("otstr = " + strLifeUseTime);
		if(!string.IsNullOrEmpty(strLifeUseTime)) {
			try {
				parseTime = DateTime.Parse(strLifeUseTime);
				usePPPLifeUseTime = true;
			}
			catch(Exception ex) {
				JALTAROLog.E(string.Empty + ex + " : parse failed : " + strLifeUseTime);
			}
		}

		// ブースター
		int backupBoosterBW = PlayerPrefs.GetInt (PPKEY_BW0, 0);
		if(backupBoosterBW < 0) {
			backupBoosterBW = 0;
		}
		SubBoosterNum(Def.BOOSTER_KIND.WAVE, backupBoosterBW);
		int backupBoosterBB = PlayerPrefs.GetInt (PPKEY_BB0, 0);
		if(backupBoosterBB < 0) {
			backupBoosterBB = 0;
		}
		SubBoosterNum(Def.BOOSTER_KIND.BOMB, backupBoosterBB);
		int backupBoosterBR = PlayerPrefs.GetInt (PPKEY_BR0, 0);
		if(backupBoosterBR < 0) {
			backupBoosterBR = 0;
		}
		SubBoosterNum(Def.BOOSTER_KIND.RAINBOW, backupBoosterBR);
		int backupBoosterEV6 = PlayerPrefs.GetInt (PPKEY_EV6_REQUESTUP, 0);
		if(backupBoosterEV6 < 0) {
			backupBoosterEV6 = 0;
		}
		SubBoosterNum(Def.BOOSTER_KIND.EV6_REQUESTUP, backupBoosterEV6);

		// 初日無料ブースター
		string strFreeBoosterUseTime = PlayerPrefs.GetString( PPKEY_FREE_BOOSTER_USE_TIME, string.Empty );
		if( !string.IsNullOrEmpty( strFreeBoosterUseTime ) ) {
			// The parsed date tells DailyItem which day's free boosters to deduct from.
			DateTime DailyBoosterTime = DateTime.Parse( strFreeBoosterUseTime );
			int backupDailyBoosterBW = PlayerPrefs.GetInt( PPKEY_FREE_BW0, 0 );
			if( backupDailyBoosterBW != 0 ) {
				SubDailyBoosterNum( DailyBoosterTime, Def.BOOSTER_KIND.WAVE, backupDailyBoosterBW );
			}
			int backupDailyBoosterBB = PlayerPrefs.GetInt( PPKEY_FREE_BB0, 0 );
			if( backupDailyBoosterBB != 0 ) {
				SubDailyBoosterNum( DailyBoosterTime, Def.BOOSTER_KIND.BOMB, backupDailyBoosterBB );
			}
			int backupDailyBoosterBR = PlayerPrefs.GetInt( PPKEY_FREE_BR0, 0 );
			if( backupDailyBoosterBR != 0 ) {
				SubDailyBoosterNum( DailyBoosterTime, Def.BOOSTER_KIND.RAINBOW, backupDailyBoosterBR );
			}
		}

		// 無限ライフ
		if(PlayerPrefs.HasKey(PPKEY_INFINITELIFEREMAINTIME))
		{
			// Infinite life is only ever shortened here: a stored remainder smaller than the
			// loaded one wins.
			double player_infinitelifetime = PlayerPrefs.GetFloat (PPKEY_INFINITELIFEREMAINTIME, 86400f);
			if(InfiniteLife  && (InfiniteLifeTimeSec > player_infinitelifetime))
			{
				InfiniteLifeTimeSec = player_infinitelifetime;
			}
		}

		if(ret && usePPPLifeUseTime){
			OldestLifeUseTime = parseTime;
			JALTAROLog.E("OldestLifeUseTime PP Update!!");
		}

		// The keys are cleared once applied, so a second call does not deduct again.
		// PPKEY_LIFEUSETIME stays in place.
		PlayerPrefsDataClear();

		// 動画で使用したライフを回復する
		ReturnHeartByMovie();
	}

	/**
	 * 動画でもらったハートを補填する。
	 */
	private void ReturnHeartByMovie()
	{
		// The key holds 0 when no video was watched. Any value other than 1 or 2 is deleted
		// without adding a life.
		int ret = PlayerPrefs.GetInt(PPKEY_MOVIEWATCH, 0);
		if(ret == 0) {	// 動画は見ていない
			return;
		}

		if(ret == 1) {		// 普通の動画
			if(NormalLifeCount < MaxNormalLifeCount)
			{
				AddLifeCount(1);
				mbRetHeart = true;
			}
		}
		else if(ret == 2) {	// 上限に関係なく回復
			AddLifeCount(1);
			mbRetHeart = true;
		}
		
		// 処理完了後消去
		PlayerPrefs.DeleteKey(PPKEY_MOVIEWATCH);
		// The key is deleted and saved, so the refill happens once per watched video.
		PlayerPrefs.Save();
	}

	public void PlayerPrefsDataClear()
	{
		// Clears every deduction key read by PlayerPrefsDataExecute except PPKEY_LIFEUSETIME. The
		// infinite-life statistics keys and the video key are left alone.
		PlayerPrefs.DeleteKey(PPKEY_LIFE);
		PlayerPrefs.DeleteKey(PPKEY_BW0);
		PlayerPrefs.DeleteKey(PPKEY_BB0);
		PlayerPrefs.DeleteKey(PPKEY_BR0);
		PlayerPrefs.DeleteKey(PPKEY_FREE_BOOSTER_USE_TIME); // PPKEY_LIFEUSETIMEはここでは削除しない
		PlayerPrefs.DeleteKey(PPKEY_FREE_BW0);
		PlayerPrefs.DeleteKey(PPKEY_FREE_BB0);
		PlayerPrefs.DeleteKey(PPKEY_FREE_BR0);
		PlayerPrefs.DeleteKey(PPKEY_INFINITELIFEREMAINTIME);
		PlayerPrefs.DeleteKey(PPKEY_EV6_REQUESTUP);
	}

	public void SetInfinitLifeRemainTime()
	{
		if(InfiniteLife)
		{
			// Only written while infinite life is active.
			PlayerPrefs.SetFloat(PPKEY_INFINITELIFEREMAINTIME, (float)InfiniteLifeTimeSec);
		}
	}

	public bool GetSumErrorFlag()
	{
		return mSumError;
	}


	/// <summary>
	/// 端末時間チート警告が出ているか
	/// 注意：ライフや時限商品などのチェック時は使用しないでください
	/// </summary>
	/// <returns></returns>
	public bool HasTimeCheatPenalty()
	{
		// The flag turns true as soon as any penalty time remains.
		bool ret = false;
		if(TimeCheatPenalty > 0.0)
		{
			ret = true;
		}
		return ret;
	}

	public void CheckAndAdjustMaxLevel()
	{
		// For example, 47 becomes 45 and 10 becomes 15 (a quotient of 0 is raised to 1). The
		// result is then clamped to MAX_LEVEL and MAX_AVAILABLE_LEVEL.
		if(MaxLevel % 15 != 0)
		{
			int num = (int)MaxLevel / 15;
			if(num <= 0)
			{
				num = 1;
			}
			MaxLevel = num * 15;
		}
		if(MaxLevel < Constants.MAX_LEVEL)
		{
			MaxLevel = Constants.MAX_LEVEL;
		}
		if(MaxLevel > Constants.MAX_AVAILABLE_LEVEL)
		{
			MaxLevel = Constants.MAX_AVAILABLE_LEVEL;
		}
	}


	public void AddDollar(int num, bool puschaseDollar)
	{
		// Dollarがカンストする場合は上限値にあわせる
		if(Dollar + num > Constants.HAVE_LIMIT_SD)
		{
			// Trims num so the total lands exactly on the limit; for example, with 20 below the
			// limit, adding 50 adds only 20.
			num = Constants.HAVE_LIMIT_SD - Dollar;
		}

		// 購入した場合は、こっち
		if(puschaseDollar) {
			// The whole adjusted amount goes to one pot, chosen by puschaseDollar.
			DollarAtPurchase += num;
		}
		// ギフトの場合は、こっち
		else {
			DollarAtGift += num;
		}

	}

	public bool SubDollar(int num)
	{
		// Fails without changing anything when the total is too small.
		if(Dollar < num)
		{
			return false;
		}
		DollarAtPurchase -= num;
		if(DollarAtPurchase < 0)
		{
			// For example, 10 purchased and 30 gifted, spending 25: purchased becomes -15, so
			// gifted drops to 15 and purchased is set to 0.
			DollarAtGift += DollarAtPurchase;
			DollarAtPurchase = 0;
		}
		// ゲーム中の消費数を記録
		mSpendGemInLevel += num;
		return true;
	}

	private void AddMedal(int num)
	{
		// メダルがカンストする場合は上限値にあわせる
		if(Medal + num > Constants.HAVE_LIMIT_MEDAL)
		{
			// The same cap rule as AddDollar, using Constants.HAVE_LIMIT_MEDAL.
			num = Constants.HAVE_LIMIT_MEDAL - Medal;
		}
		// Both the lifetime total and the balance grow by the capped amount.
		TotalGiftMedal += num;
		MedalAtGift += num;
	}

	public void AddMedal(int num, Def.MEDAL_GET_KIND kind)
	{
		// The report carries the requested num as change_num and the amount actually added as
		// new_num. For example, with a cap leaving room for 5, adding 10 reports 10 and 5.
		int before_num = Medal;
		AddMedal(num);
		int prize_code = (int)kind;
		int change_num = num;
		int new_num = Medal - before_num;
		int total_num = Medal;
		// イベント情報
		int event_id = 0;
		// The event ID is sent only in event or trial-event mode; otherwise 0.
		if(SingletonMonoBehaviour<GameMain>.Instance.mEventMode || SingletonMonoBehaviour<GameMain>.Instance.mTrialEventMode)
		{
			event_id = SingletonMonoBehaviour<GameMain>.Instance.mEventId;
		}
		// 自分自身の情報
		int stage = CurrentEventID;
		int current_life_num = CurrentLevel;
		int segment = mPurchaseSegment;
		int amount = mPurchaseAmount;
		int total_amount = mTotalPurchaseAmount;
		int monthly_segment = mMonthlyPurchaseSegment;
		int monthly_amount = mMonthlyPurchaseAmount;
		// 鯖に送信
		ServerCram.GetMedal(prize_code, change_num, new_num, total_num, event_id, stage,
			current_life_num, segment, amount, total_amount,
			monthly_segment, monthly_amount);
	}

	private bool SubMedal(int num)
	{
		if(Medal < num)
		{
			return false;
		}
		MedalAtGift -= num;
		return true;
	}
	public bool SubMedal(int num, int prizeCode)
	{
		// The report is sent whether or not the spend succeeded, with the balance after the
		// attempt as TOTAL_NUM.
		bool ret = SubMedal(num);
		int PRIZE_CODE = prizeCode;
		int CHANGE_NUM = num;
		int TOTAL_NUM = Medal;
		int STAGE = CurrentEventID;
		int CURRENT_LIFE = CurrentLevel;
		int SEGMENT = mPurchaseSegment;
		int AMOUNT = mPurchaseAmount;
		int TOTAL_AMOUNT = mTotalPurchaseAmount;
		int MONTHLY_SEGMENT = mMonthlyPurchaseSegment;
		int MONTHLY_AMOUNT = mMonthlyPurchaseAmount;
		ServerCram.SpendMedal(PRIZE_CODE, CHANGE_NUM, TOTAL_NUM, STAGE, CURRENT_LIFE,
			SEGMENT, AMOUNT, TOTAL_AMOUNT, MONTHLY_SEGMENT, MONTHLY_AMOUNT);
		return ret;
	}

	public void AddRoadBlockTicket(int num)
	{
		// Roadblock and skip tickets are entries in OtherItems, so they follow the same zero-floor
		// rule on subtraction.
		this.AddOtherItemNum(Def.OTHERITEM_KIND.ROADBLOCKTICKET, num);
	}

	public void SubRoadBlockTicket(int num)
	{
		this.SubOtherItemNum(Def.OTHERITEM_KIND.ROADBLOCKTICKET, num);
	}

	public void AddSkipTicket(int num)
	{
		this.AddOtherItemNum(Def.OTHERITEM_KIND.SKIPTICKET, num);
	}

	public void SubSkipTicket(int num)
	{
		this.SubOtherItemNum(Def.OTHERITEM_KIND.SKIPTICKET, num);
	}

	public int RoadBlockTicket
	{
		get { return this.GetOtherItemNum(Def.OTHERITEM_KIND.ROADBLOCKTICKET); }
		set { this.SetOtherItemNum(Def.OTHERITEM_KIND.ROADBLOCKTICKET, value); }
	}

	public int SkipTicket
	{
		get { return this.GetOtherItemNum(Def.OTHERITEM_KIND.SKIPTICKET); }
		set { this.SetOtherItemNum(Def.OTHERITEM_KIND.SKIPTICKET, value); }
	}

	public int ComicTicket
	{
		get { return this.GetOtherItemNum(Def.OTHERITEM_KIND.COMICTICKET); }
		set { this.SetOtherItemNum(Def.OTHERITEM_KIND.COMICTICKET, value); }
	}

	public void AddComicTicketAndSendCram(int num, Def.ITEM_GET_KIND getKind) {
		// The ticket is added through the setter, and the report carries the new ticket count and
		// the current LifeCount.
		this.ComicTicket += num;
		int event_id = 0;
		if(SingletonMonoBehaviour<GameMain>.Instance.mEventMode || SingletonMonoBehaviour<GameMain>.Instance.mTrialEventMode) {
			event_id = SingletonMonoBehaviour<GameMain>.Instance.mEventId;
		}
		int current_map_id = this.CurrentLevel;
		ServerCram.GetItem(event_id, current_map_id, (int)Constants.Shop.ItemCategory.BOOSTER, (int)Constants.Shop.ItemId.COMIC_TICKET, ServerItem.IdType.BOOSTER, num, (int)getKind, this.ComicTicket, this.LifeCount);
	}

	public short CompanionID {
		get {
			// ランダムの場合、所持+マスク済みからランダム
			if(this.IsRandomCompanion) {
				// With random companion enabled, a companion is picked among the owned ones whose
				// mask type is not NONE. When none qualify, ElementAtOrDefault gives a default
				// pair, so the result is 0.
				GameMain gm = SingletonMonoBehaviour<GameMain>.Instance;
				IEnumerable<KeyValuePair<int, bool>> SelectedCompanions = this.Companion.Companions.Where(t =>
					t.Value == true && (gm.mCompanionData[t.Key].maskType != (short)Def.MASK_TYPE.NONE)
				);
				var Index = UnityEngine.Random.Range(0, SelectedCompanions.Count());
				return (short) SelectedCompanions.ElementAtOrDefault(Index).Key;
			}
			// 通常、現在選択されているコンパニオンを取得
			else {
				return this.SelectedCompanion;
			}

		}
	}

	public bool IsCanUnlock(int comicID, int komaID)
	{
		// The current ComicTicket count is passed along with the comic and panel IDs.
		return this.UnlockComic.IsCanUnlock(comicID, komaID, this.ComicTicket);
	}
	public bool UnlockComicInfo (int comicID, int komaID, bool _spendticket = true)
	{
		// Passes this player to UnlockComic.Unlock; _spendticket is forwarded as given.
		return this.UnlockComic.Unlock(this, comicID, komaID, _spendticket);
	}

	public void AddLifeCount(int num)
	{
		// For example, with a normal maximum of 5, 4 normal lives, 0 extra and an extra maximum of
		// 3, adding 3 gives 5 normal and 2 extra. Any amount past both maximums is lost.
		NormalLifeCount += num;
		if(NormalLifeCount > MaxNormalLifeCount)
		{
			ExtendLifeCount += NormalLifeCount - MaxNormalLifeCount;
			NormalLifeCount = MaxNormalLifeCount;
			if(ExtendLifeCount > MaxExtendLifeCount)
			{
				ExtendLifeCount = MaxExtendLifeCount;
			}
		}
	}

	public bool SubLifeCount(int num)
	{
		// Returns true when the spend was covered by extra lives alone, and false once normal
		// lives had to be used.
		bool ret = true;
		bool fullsignalsendFlag = false;
		// For example, 1 extra and 5 normal lives, spending 2: extra becomes -1, so normal drops
		// to 4, extra is set to 0, and the method returns false.
		ExtendLifeCount -= num;
		if(ExtendLifeCount < 0)
		{
			// LifeCount + num is the total before this spend. If lives were full before it, the
			// recovery timer has to start now.
			if(MaxHeartUp) {
				if(LifeCount + num >= MaxNormalLifeCount + MaxHeartUpCount && !(IsNormalLifeFull())) {
					fullsignalsendFlag = true;
				}
			}
			else if(NormalLifeCount >= MaxNormalLifeCount) {
				fullsignalsendFlag = true;
			}
			// The negative extra balance is taken from normal lives, and normal lives never go
			// below zero.
			NormalLifeCount += ExtendLifeCount;
			ExtendLifeCount = 0;
			ret = false;
			if(NormalLifeCount < 0)
			{
				NormalLifeCount = 0;
			}
		}
		else {
			if(MaxHeartUp && LifeCount + num >= MaxNormalLifeCount + MaxHeartUpCount && !(IsNormalLifeFull())) {
				fullsignalsendFlag = true;
			}
		}

		// A recovery time in the future, set by a time-cheat penalty, is left alone so the delay
		// holds.
		if(fullsignalsendFlag) {
			DateTime nowTime = DateTime.Now;
			if(OldestLifeUseTime.CompareTo(nowTime) <= 0) {
				OldestLifeUseTime = nowTime;
			}
			else {
				JALTAROLog.I(String.Format("<LOCAL_TC> COULD NOT UPDATE, HEART RECOVER TIME WILL BE RESTRICTED UNTIL {0}", OldestLifeUseTime.ToString("yyyy/MM/dd HH:mm:ss")));
			}
		}

		return ret;
	}

	public void AddLifeCountAtPuzzleEnd()
	{
		// Refunds the life spent at puzzle start. If it came from extra lives, it comes back even
		// when normal lives are full (AddLifeCount sends it to extra); otherwise only below the
		// normal maximum.
		if(mIsExtendLifeUse)
		{
			AddLifeCount(1);
		}
		else
		{
			if(NormalLifeCount < MaxNormalLifeCount)
			{
				AddLifeCount(1);
			}
		}
	}

	public void SubLifeCountAtPlayerPrefs(int num)
	{
		if(InfiniteLife)
		{
			return;
		}
		SubLifeCount(num);
	}

	public void SubLifeCountAtPuzzleStart(bool tmpInfiniteLife)
	{
		// mIsExtendLifeUse records whether this start was paid from extra lives;
		// AddLifeCountAtPuzzleEnd reads it.
		if(tmpInfiniteLife) {
			mIsExtendLifeUse = false;
		}
		else {
			mIsExtendLifeUse = SubLifeCount(1);
		}
	}

	public void SubLifeCountAtBingoLottery(int num, bool tmpInfiniteLife)
	{
		if(tmpInfiniteLife) {
			return;
		}
		SubLifeCount(num);
	}

	public void SubLifeCountAtStageSkip(int num, bool tmpInfiniteLife)
	{
		if(!tmpInfiniteLife)
		{
			SubLifeCount(num);
		}
	}

	public void SubLifeCountAtRootRestart(int num, bool tmpInfiniteLife)
	{
		if(!tmpInfiniteLife)
		{
			SubLifeCount(num);
		}
	}

	public void SetLastInfiniteLife(bool isInfiniteLife)
	{
		LastInfiniteLife = isInfiniteLife;
	}

	public bool PushPlayStageButton()
	{
		// A stage can start with at least one life, or while the last checked infinite-life state
		// was on.
		return (LifeCount >= 1 || LastInfiniteLife);
	}

	public void UpdateLifeCount(float deltaTime)
	{
		// Penalty time is reduced first, so that recovery uses the OldestLifeUseTime the penalty
		// set.
		if ( TimeCheatPenalty > 0.0 ) {
			SuppressTimeCheater();
		}
		if( IsNormalLifeFull() ) {
			return;
		}

		DateTime nextRecoverTime;
		long checkResult;
		// Grants one life for each full LIFE_RECOVER_SEC since OldestLifeUseTime, and moves the
		// anchor forward each time. For example, 2.5 intervals add 2 lives and leave half an
		// interval toward the next.
		do {
			nextRecoverTime = OldestLifeUseTime.AddSeconds(Constants.LIFE_RECOVER_SEC);
			checkResult = DateTimeUtil.BetweenSeconds(System.DateTime.Now, nextRecoverTime);
			if(checkResult <= 0) { 
				if(!IsNormalLifeFull()) {
					AddLifeCount(1);
				}
				// The anchor moves forward even when lives are already full, so the loop always
				// reaches a future recovery time.
				OldestLifeUseTime = nextRecoverTime;
			}
		}while(checkResult <= 0);
	}

	public void UpdateInfiniteLife(float deltaTime)
	{
		// When time runs out, infinite life ends and the usage report is sent.
		InfiniteLifeTimeSec -= ((double)deltaTime);
		if(InfiniteLifeTimeSec < 0)
		{
			InfiniteLife = false;
			CramEndheart();
		}
	}

	public void UpdateInfiniteLifeOnRestart(bool resume)
	{
		// Resuming measures the time away from LastPlayTime; a cold start measures it from
		// LastSaveDate. Negative gaps are ignored.
		if(InfiniteLife)
		{
			DateTime now = System.DateTime.Now;
			double deltaTime = 0.0;
			if(resume) {
				deltaTime = (now - LastPlayTime).TotalSeconds;
			}
			else {
				deltaTime = (now - LastSaveDate).TotalSeconds;
			}

			if(deltaTime > 0)
			{
				InfiniteLifeTimeSec -= deltaTime;
			}
			if(InfiniteLifeTimeSec < 0)
			{
				InfiniteLife = false;
				CramEndheart();
			}
		}
	}

	private void CramEndheart()
	{
		// 無限ハートの終了記録
		if(PlayerPrefs.HasKey(PPKEY_INFINITELIFE_DURATION) &&
			PlayerPrefs.HasKey(PPKEY_INFINITELIFE_PREV_PLAYCOUNT) &&
			PlayerPrefs.HasKey(PPKEY_INFINITELIFE_PREV_WINCOUNT) &&
			PlayerPrefs.HasKey(PPKEY_INFINITELIFE_PREV_LOSECOUNT) ) {
			// Reports results only when all four start-of-period keys exist; otherwise the partial
			// set is deleted.
			int _prevPlaycount		= PlayerPrefs.GetInt( PPKEY_INFINITELIFE_PREV_PLAYCOUNT );
			// _playcount actually holds the wins since the period started, and _totalLoss the
			// losses.
			int _playcount			= (int)this.TotalWin - (int)PlayerPrefs.GetInt( PPKEY_INFINITELIFE_PREV_WINCOUNT );
			int _totalLoss			= (int)this.TotalLose - (int)PlayerPrefs.GetInt( PPKEY_INFINITELIFE_PREV_LOSECOUNT );
			float _winrate = 0.0f;
			int _total = _playcount + _totalLoss;
			if( ( _total ) < 1 ) {
				_winrate = 0.0f;
			}
			else {
				// For example, 8 wins and 2 losses give a rate of 80.0; with no games it is 0.
				double win_value = (double)_playcount / (double)(_playcount + _totalLoss);
				_winrate = Convert.ToSingle(win_value * 100.00f);
			}
			int _infiniteLifeDuration = PlayerPrefs.GetInt( PPKEY_INFINITELIFE_DURATION );
			int _currentLevel		= this.CurrentLevel;
			int _remainingLife		= this.LifeCount;
			int _totalStar			= this.TotalStarts;
			// The keys are deleted before sending, so a later end of infinite life cannot report
			// this period a second time.
			PlayerPrefs.DeleteKey( PPKEY_INFINITELIFE_DURATION );
			PlayerPrefs.DeleteKey( PPKEY_INFINITELIFE_PREV_PLAYCOUNT );
			PlayerPrefs.DeleteKey( PPKEY_INFINITELIFE_PREV_WINCOUNT );
			PlayerPrefs.DeleteKey( PPKEY_INFINITELIFE_PREV_LOSECOUNT );
			ServerCram.InfiniteHeartEnd(_prevPlaycount, _playcount, _totalLoss, _winrate, _infiniteLifeDuration, _currentLevel, _remainingLife, _totalStar );
		}
		else {
			PlayerPrefs.DeleteKey( PPKEY_INFINITELIFE_DURATION );
			PlayerPrefs.DeleteKey( PPKEY_INFINITELIFE_PREV_PLAYCOUNT );
			PlayerPrefs.DeleteKey( PPKEY_INFINITELIFE_PREV_WINCOUNT );
			PlayerPrefs.DeleteKey( PPKEY_INFINITELIFE_PREV_LOSECOUNT );
		}
	}

	/**
	 * ハートが満タン状態か。
	 * return : ハートが満タン状態=true , ハート回復可能=false
	 */
	public bool IsNormalLifeFull() {
		// While MaxHeartUp is active, fullness is judged on total lives against the raised
		// maximum, and extra lives count toward it.
		if(MaxHeartUp) {
			return (LifeCount >= MaxNormalLifeCount + MaxHeartUpCount);
		}
		return (NormalLifeCount >= MaxNormalLifeCount);
	}

	public void CheckMaxLifeUpLost()
	{
		if(MaxHeartUp)
		{
			DateTime now;
			if(SingletonMonoBehaviour<GameMain>.Instance.NetworkProfile != null)
			{
				// Uses the later of device UTC and the server time, so moving the device clock
				// back does not extend the effect.
				var nowTimestamp = Math.Max(DateTimeUtil.DateTimeToUnixTimeStamp(System.DateTime.UtcNow), (double)SingletonMonoBehaviour<GameMain>.Instance.NetworkProfile.time);
				now = DateTimeUtil.UnixTimeStampToDateTime((double)nowTimestamp).ToLocalTime();
			}
			else
			{
				var timestamp = DateTimeUtil.DateTimeToUnixTimeStamp(System.DateTime.UtcNow);
				now = DateTimeUtil.UnixTimeStampToDateTime(timestamp).ToLocalTime();
			}
			
			
			if(now >= MaxHeartUpLostTime)
			{
				EndMaxHearUp();
			}
		}
	}

	public void BeginMaxHeartUp(int upcount, DateTime lostTime)
	{
		// A call while the effect is already active changes nothing, including the purchase
		// counters.
		if(MaxHeartUp)
		{
			return;
		}

		DateTime now = System.DateTime.Now;

		if(FirstMaxHeartUpGainTime == DateTimeUtil.UnitTimeEpoch) {
			FirstMaxHeartUpGainTime = now;
		}

		MaxHeartBuyNum++;
		if(MaxHeartUpGainTime == DateTimeUtil.UnitTimeEpoch) {
			MaxHeartCntBuyNum = 1;
		}
		else {
			// For example, a previous gain in March and a new one in April add 1 to the
			// consecutive count; a previous gain in January resets it to 1.
			DateTime lastMonth = new DateTime(now.Year, now.Month, 1).AddMonths(-1);
			if(MaxHeartUpGainTime.Year == lastMonth.Year && MaxHeartUpGainTime.Month == lastMonth.Month) {
				JALTAROLog.D(string.Format( "MaxHeartUp CntBuyNum: _lst_mont:{0} _cur_time:{1}", MaxHeartUpGainTime, now));
				MaxHeartCntBuyNum++;
			}
			else {
				JALTAROLog.D(string.Format( "MaxHeartUp RstBuyNum: _lst_mont:{0} _cur_time:{1}", MaxHeartUpGainTime, now));
				MaxHeartCntBuyNum = 1;
			}
		}

		MaxHeartUp = true;
		MaxHeartUpCount = upcount;
		MaxHeartUpGainTime = now;
		MaxHeartUpLostTime = lostTime;

		// Tops lives up to the raised maximum; for example, maximum 5 plus 3 with 4 lives adds 4.
		if(!IsNormalLifeFull()) {
			AddLifeCount(MaxNormalLifeCount + MaxHeartUpCount - LifeCount);
		}
	}

	public void EndMaxHearUp()
	{
		// Only the flag and the raise are cleared; lives above the normal maximum are not removed.
		if(MaxHeartUp)
		{
			MaxHeartUp = false;
			MaxHeartUpCount = 0;
		}
	}

	// MP用ポイントアップブースターの残り時間を更新
	public void UpdateEvent4PUBoosterTimer(float deltaTime)
	{
		// A remaining time of exactly 0 means no booster is running, and the timer stops at 0.
		if(TrialEvent2SaveData == null || TrialEvent2SaveData.ReminingTimeBooster == 0.0)
		{
			return;
		}
		TrialEvent2SaveData.ReminingTimeBooster -= deltaTime;
		if(TrialEvent2SaveData.ReminingTimeBooster < 0.0)
		{
			TrialEvent2SaveData.ReminingTimeBooster = 0.0;
		}
	}

	public void UpdateEvent4PUBoosterTimerOnRestart(bool resume)
	{
		if(TrialEvent2SaveData == null || TrialEvent2SaveData.ReminingTimeBooster == 0.0)
		{
			return;
		}
		DateTime now = System.DateTime.Now;
		double deltaTime = 0.0;
		// Measures the time away in the same way as UpdateInfiniteLifeOnRestart.
		if(resume) {
			deltaTime = (now - LastPlayTime).TotalSeconds;
		}
		else {
			deltaTime = (now - LastSaveDate).TotalSeconds;
		}
		if(deltaTime > 0)
		{
			TrialEvent2SaveData.ReminingTimeBooster -= deltaTime;
		}
		if(TrialEvent2SaveData.ReminingTimeBooster < 0.0)
		{
			TrialEvent2SaveData.ReminingTimeBooster = 0.0;
		}
	}

	// 端末時間が巻き戻されているか（ペナルティなし）
	public bool CheckTimeCheatNoPenalty()
	{
		DateTime now = System.DateTime.Now;
		JALTAROLog.I(string.Format("<LOCAL_TC> CheckTime: Now={0} Last={1}", now.ToString("yyyy/MM/dd HH:mm:ss"), LastPlayTime.ToString("yyyy/MM/dd HH:mm:ss")));
		// A positive value means the device clock is behind the last play time. Only a gap of at
		// least LOCAL_TIMECHEAT_MARGIN counts.
		double diffSec = (LastPlayTime - now).TotalSeconds;
		if(diffSec < Constants.LOCAL_TIMECHEAT_MARGIN)
		{
			return false;
		}
		return true;
	}

	// 端末時間が巻き戻されているか（ペナルティあり）
	public bool CheckTimeCheatPenalty()
	{
		DateTime now = System.DateTime.Now;
		JALTAROLog.I(string.Format("<LOCAL_TC> CheckTime: Now={0} Last={1} Future={2}", now.ToString("yyyy/MM/dd HH:mm:ss"), LastPlayTime.ToString("yyyy/MM/dd HH:mm:ss"), FutureLastPlayLocalCheatTime.ToString("yyyy/MM/dd HH:mm:ss")));
		double diffSec = (LastPlayTime - now).TotalSeconds;
		if(diffSec < Constants.LOCAL_TIMECHEAT_MARGIN)
		{
			return false;
		}
		// If a later play time was recorded before, the gap is measured from that time, so
		// repeated clock rollbacks add up.
		if(FutureLastPlayLocalCheatTime != DateTimeUtil.UnitTimeEpoch && LastPlayTime < FutureLastPlayLocalCheatTime)
		{
			diffSec = (FutureLastPlayLocalCheatTime - now).TotalSeconds;
		}
		if(LastPlayTime > FutureLastPlayLocalCheatTime)
		{
			FutureLastPlayLocalCheatTime = LastPlayTime;
			JALTAROLog.I(string.Format("<LOCAL_TC> Update FutureLastPlayLocalCheatTime:{0}", FutureLastPlayLocalCheatTime.ToString("yyyy/MM/dd HH:mm:ss")));
		}
		// The penalty is the gap capped at LOCAL_TIMECHEAT_PENALTY, and it never shrinks an
		// existing penalty. For example, a one-hour rollback under a larger cap gives 3600
		// seconds.
		double penalty = Math.Min(diffSec, Constants.LOCAL_TIMECHEAT_PENALTY);
		OldTimeCheatPenalty = TimeCheatPenalty;
		TimeCheatPenalty = Math.Max(TimeCheatPenalty, penalty);
		LastLocalTimeCheatCheckTime = now;
		// The recovery anchor moves forward by the penalty, so no lives return before it has
		// passed.
		OldestLifeUseTime = now.AddSeconds(TimeCheatPenalty);
		JALTAROLog.I(string.Format("<LOCAL_TC> !!! LOCAL TIME CHEAT PENALTY !!! HEART RECOVER TIME WILL BE RESTRICTED UNTIL {0}", OldestLifeUseTime.ToString("yyyy/MM/dd HH:mm:ss")));
		return true;
	}

	// 経過時間分ペナルティを減らす
	public void SuppressTimeCheater()
	{
		DateTime now = System.DateTime.Now;
		// For example, a penalty of 600 seconds with 200 seconds since the last check leaves 400.
		double elapsedSec = (now - LastLocalTimeCheatCheckTime).TotalSeconds;
		if(TimeCheatPenalty > 0.0 && elapsedSec > 0.0)
		{
			OldTimeCheatPenalty = TimeCheatPenalty;
			TimeCheatPenalty -= elapsedSec;
			if(TimeCheatPenalty < 0.0)
			{
				TimeCheatPenalty = 0.0;
				// Once the penalty is used up, the recorded future play time is cleared as well.
				FutureLastPlayLocalCheatTime = DateTimeUtil.UnitTimeEpoch;
			}
			LastLocalTimeCheatCheckTime = now;
		}
	}

	// ペナルティを解除し、指定分後にハートが回復するようにする
	public void ResetTimeCheaterPenalty(int minutes)
	{
		if(HasTimeCheatPenalty())
		{
			OldTimeCheatPenalty = TimeCheatPenalty;
			TimeCheatPenalty = 0.0;
			LastLocalTimeCheatCheckTime = System.DateTime.Now;
			FutureLastPlayLocalCheatTime = DateTimeUtil.UnitTimeEpoch;
		}
		DateTime recoverTime = System.DateTime.Now;
		// A value of 1 is treated as 30 minutes.
		if(minutes == 1)
		{
			minutes = 30;
		}
		// Backdating the anchor by one recovery interval makes the next life due exactly `minutes`
		// from now; for example, 10 gives a life in 10 minutes.
		recoverTime = recoverTime.AddSeconds(-Constants.LIFE_RECOVER_SEC);
		recoverTime = recoverTime.AddMinutes(minutes);
		OldestLifeUseTime = recoverTime;
	}

	public void GetInfiniteLife(int infiniteSec)
	{
		// While active, new seconds extend the current period without refilling lives or recording
		// new statistics.
		if(InfiniteLife)
		{
			InfiniteLifeTimeSec += infiniteSec;
		}
		else
		{
			InfiniteLife = true;
			StartInfiniteTime = System.DateTime.Now;
			InfiniteLifeTimeSec = infiniteSec;
			// Starting a period fills lives to the normal maximum, or to the raised maximum while
			// MaxHeartUp is active.
			if(MaxHeartUp)
			{
				if(!IsNormalLifeFull())
				{
					AddLifeCount(MaxNormalLifeCount + MaxHeartUpCount - LifeCount);
				}
			}
			else if(NormalLifeCount < MaxNormalLifeCount)
			{
				AddLifeCount(MaxNormalLifeCount - NormalLifeCount);
			}

			// 無限ハートの開始記録
			PlayerPrefs.SetInt( PPKEY_INFINITELIFE_DURATION, infiniteSec );
			// The baseline totals let CramEndheart report only the games played during this
			// period.
			int _prevtotalWin = (int)this.TotalWin;
			int _prevtotalLoss = (int)this.TotalLose;
			PlayerPrefs.SetInt( PPKEY_INFINITELIFE_PREV_PLAYCOUNT, 0 );
			PlayerPrefs.SetInt( PPKEY_INFINITELIFE_PREV_WINCOUNT, _prevtotalWin );
			PlayerPrefs.SetInt( PPKEY_INFINITELIFE_PREV_LOSECOUNT, _prevtotalLoss );
		}
		// The remaining time is mirrored to PlayerPrefs on every grant.
		SetInfinitLifeRemainTime();
	}

	public void EndInfiniteLife()
	{
		// Unlike running out of time, this does not send the usage report.
		if(InfiniteLife)
		{
			InfiniteLife = false;
		}
	}

	// ブースターの数取得
	public int GetBoosterNum(Def.BOOSTER_KIND kind) 
	{
		int boosters;
		// A missing kind reads as 0.
		if (!Boosters.TryGetValue (kind, out boosters)) {
			boosters = 0;
		}
		return boosters;
	}
	// ブースターの数を直接設定
	public void SetBoosterNum(Def.BOOSTER_KIND kind, int num)
	{
		Boosters [kind] = num;
	}
	// ブースターの加算
	public void AddBoosterNum(Def.BOOSTER_KIND kind, int addNum) 
	{
		int boosters = GetBoosterNum (kind);
		boosters += addNum;
		Boosters [kind] = boosters;
	}
	// ブースターの減算
	public void SubBoosterNum(Def.BOOSTER_KIND kind, int subNum)
	{
		// Never stores a value below 0.
		int boosters = GetBoosterNum (kind);
		boosters -= subNum;
		if (boosters < 0) {
			boosters = 0;
		}
		Boosters [kind] = boosters;
	}

	public int GetBoosterAllNum( List<Def.BOOSTER_KIND> removeKind ) {
		int boosters = 0;
		// Casts each index from 0 to the number of enum values minus one and adds its count unless
		// it appears in removeKind.
		Def.BOOSTER_KIND[] boosterKind = System.Enum.GetValues( typeof( Def.BOOSTER_KIND ) ) as Def.BOOSTER_KIND[];
		for( int i = 0; i < boosterKind.Length; i++ ) {
			if( !removeKind.Contains( (Def.BOOSTER_KIND)i ) ) {
				boosters += GetBoosterNum( (Def.BOOSTER_KIND)i );
			}
		}
		return boosters;
	}

	/// <summary>
	/// 初日無料ブースターの追加
	/// </summary>
	/// <param name="kind"></param>
	/// <param name="addNum"></param>
	public void AddDailyBoosterNum(Def.BOOSTER_KIND kind, int addNum) {
		// Only the eight kinds listed in IsValidDailyBooster are accepted; others are ignored
		// silently.
		if( IsValidDailyBooster( kind ) ) {
			this.DailyItem.AddBooster( kind, addNum );
		}
	}

	/// <summary>
	/// 対象のブースターが初日無料の対象になるか
	/// </summary>
	/// <param name="kind"></param>
	/// <returns></returns>
	private bool IsValidDailyBooster( Def.BOOSTER_KIND kind ) {
		switch( kind ) {
		case Def.BOOSTER_KIND.WAVE:
		case Def.BOOSTER_KIND.BOMB:
		case Def.BOOSTER_KIND.RAINBOW:
		case Def.BOOSTER_KIND.SELECT_ONE:
		case Def.BOOSTER_KIND.SELECT_LINE:
		case Def.BOOSTER_KIND.ADD_MOVES:
		case Def.BOOSTER_KIND.FORCE_SWAP:
		case Def.BOOSTER_KIND.COLOR_CRUSH:
			return true;
		}
		return false;
	}

	/// <summary>
	/// 初日無料ブースターを消費
	/// </summary>
	/// <param name="kind"></param>
	/// <param name="subNum"></param>
	public void SubDailyBoosterNum(DateTime targetDate, Def.BOOSTER_KIND kind, int subNum) {
		if( IsValidDailyBooster( kind ) ) {
			this.DailyItem.SubBooster( targetDate, kind, subNum );
		}
	}

	/// <summary>
	/// 初回無料ブースター所持数
	/// </summary>
	/// <param name="kind"></param>
	public Dictionary<Def.BOOSTER_KIND, int> GetDailyBooster( out DateTime expirationDate ) {
		return this.DailyItem.GetBooster( out expirationDate );
	}

	/// <summary>
	/// コンティニュー券の追加
	/// </summary>
	/// <param name="addNum"></param>
	public void AddDailyContinue( int addNum ) {
		this.DailyItem.AddContinue( addNum );
	}

	/// <summary>
	/// コンティニュー券を消費
	/// </summary>
	/// <param name="subNum"></param>
	public void SubDailyContinue( DateTime targetDate, int subNum ) {
		this.DailyItem.SubContinue( targetDate, subNum );
	}

	/// <summary>
	/// コンティニュー券所持数
	/// </summary>
	/// <returns></returns>
	public int GetDailyContinue( out DateTime expirationDate ) {
		return this.DailyItem.GetContinueNum( out expirationDate );
	}

	/// <summary>
	/// アイテム数の取得
	/// </summary>
	/// <param name="kind"></param>
	/// <returns></returns>
	public int GetOtherItemNum(Def.OTHERITEM_KIND kind)
	{
		int otheritems;
		// A missing kind reads as 0; SubOtherItemNum never stores below 0.
		if (!OtherItems.TryGetValue (kind, out otheritems)) {
			otheritems = 0;
		}
		return otheritems;
	}
	// アイテム数を直接設定
	public void SetOtherItemNum(Def.OTHERITEM_KIND kind, int num)
	{
		OtherItems [kind] = num;
	}
	// アイテム数の加算
	public void AddOtherItemNum(Def.OTHERITEM_KIND kind, int addNum)
	{
		int otheritems = GetOtherItemNum(kind);
		otheritems += addNum;
		OtherItems [kind] = otheritems;
	}
	// アイテム数の減算
	public void SubOtherItemNum(Def.OTHERITEM_KIND kind, int subNum)
	{
		int otheritems = GetOtherItemNum(kind);
		otheritems -= subNum;
		if (otheritems < 0) {
			otheritems = 0;
		}
		OtherItems [kind] = otheritems;
	}

	public bool IsCompanionUnlock(int index)
	{
		return Companion.IsUnlock(index);
	}

	public void UnlockCompanion(int index)
	{
		Companion.Unlock(index);
	}

	public void SetCompanionStatus(int index, short status)
	{
		Companion.SetStatus(index, status);
	}

	public bool IsSkinUnlock(int index)
	{
		bool unlock;
		// Both an absent key and a false value mean locked.
		if (Skins.TryGetValue(index, out unlock))
		{
			return unlock; 
		}
		return false;
	}

	public void UnlockSkin(int index)
	{
		Skins[index] = true;
	}

	public bool IsAccessoryUnlock(int index)
	{
		bool unlock;
		if( Accessories.TryGetValue(index, out unlock) )
		{
			return unlock; 
		}
		return false;
	}

	public void UnlockAccessory(int index)
	{
		Accessories[index] = true;
	}

	public byte GetCollectionRewardProgression(int pageIndex)
	{
		byte complement;
		if (this.CollectionRewardProgression.TryGetValue(pageIndex, out complement))
		{
			return complement;
		}
		return 0;
	}

	public void SetCollectionRewardProgression(int pageIndex, byte progression)
	{
		this.CollectionRewardProgression[pageIndex] = progression;
	}

	public bool IsTutorialCompleted(int index)
	{
		bool complement;
		// Both an absent index and a false entry mean not completed.
		if (CompleteTutorials.TryGetValue(index, out complement))
		{
			return complement;
		}
		return false;
	}

	public void TutorialComplete(int index)
	{
		CompleteTutorials[index] = true;
	}
	/// <summary>
	/// The enum overloads forward the cast value to the int versions.
	/// </summary>
	public bool IsTutorialCompleted(Def.TUTORIAL_INDEX index) { return IsTutorialCompleted((int)index); }
	public void TutorialComplete(Def.TUTORIAL_INDEX index) { TutorialComplete((int)index); }

	public bool IsEventTutorialCompleted(SeasonEventType type) {
		// Only MISSIONMANSION has a flag; every other type reads as not completed, and
		// EventTutorialComplete ignores it.
		switch(type) {
		case SeasonEventType.MISSIONMANSION:
			return CompleteEventTutorials.IsEnable((int)Def.EV6_TUTORIAL_INDEX.MISSION_MANSION);
		}

		return false;
	}

	public void EventTutorialComplete(SeasonEventType type) {
		switch(type) {
		case SeasonEventType.MISSIONMANSION:
			CompleteEventTutorials.Set((int)Def.EV6_TUTORIAL_INDEX.MISSION_MANSION);
			break;
		}
	}

	public bool IsPartnerTutorialCompleted() {
		// Completing any one of these four tutorials counts.
		if(this.IsTutorialCompleted(756)) { return true; }
		if(this.IsTutorialCompleted(759)) { return true; }
		if(this.IsTutorialCompleted(761)) { return true; }
		if(this.IsTutorialCompleted(763)) { return true; }
		return false;
	}

	// 未受取りのギフトがあるか確認する
	public bool IsPartnerInGift() {
		// Looks for pending accessory gifts of item kind 2 in the full gift list.
		return Gifts.Any(t => t.Value.GiftKind == GiftKind.ACCESSORIES && t.Value.ItemKind == 2);
	}

	// 未受取りのギフトがあるか確認する(直近で受け取ったギフトストックから)
	public bool IsPartnerInModifiedGift() {
		// The same test, but only on gifts added since the last ClearModifiedGifts.
		return mModifiedGifts.Any(t => t.GiftKind == GiftKind.ACCESSORIES && t.ItemKind == 2);
	}

	// 未受取りのギフトを取得する(List指定)
	public List<GiftItem> CheckPartnerInGift() {
		var sameItems = Gifts.Where(t => t.Value.GiftKind == GiftKind.ACCESSORIES && t.Value.ItemKind == 2).ToList();
		var GiftItemList = new List<GiftItem>(sameItems.Count);
		foreach(var Item in sameItems) {
			GiftItemList.Add(Item.Value);
		}
		return GiftItemList;
	}

	public bool IsStoryCompleted(string key)
	{
		bool complement;
		if (CompleteStories.TryGetValue(key, out complement))
		{
			return complement;
		}
		return false;
	}

	public void StoryComplete(string key)
	{
		CompleteStories[key] = true;
	}

	public bool IsStarEffectCompleted(int key)
	{
		bool complement;
		if(CompleteStarsEffect.TryGetValue(key, out complement))
		{
			return complement;
		}
		return false;
	}

	public void StarEffectComplete(int key)
	{
		// Has the same effect as assigning through the indexer.
		if(CompleteStarsEffect.ContainsKey(key)) {
			CompleteStarsEffect[key] = true;
		}
		else {
			CompleteStarsEffect.Add(key, true);
		}
	}

	public bool GetStageData(int stageNo, out PlayerStageData _psd)
	{
		_psd = null;
		// Returns false when the stage has no entry. A true result can still come with a null
		// value, which the callers check.
		bool ret = Stages.TryGetValue(stageNo, out _psd);
		return ret;
	}

	public bool AddStageData(PlayerStageData _psd)
	{
		// The stored entry is always a clone, so later changes to the caller's object do not reach
		// Stages.
		PlayerStageData _addpsd = _psd.Clone();

		PlayerStageData _tmppsd = null;
		bool isdataupdated = false;
		// An existing stage decides through Update whether the new data counts as a change. A new
		// stage is always stored.
		if(GetStageData(_psd.StageNo, out _tmppsd) && _tmppsd != null)
		{
			// ステージデータの更新
			isdataupdated = _tmppsd.Update(_addpsd);
		}
		else
		{
			// 新規作成
			isdataupdated = true;
		}

		// Only a stored change clears the three total caches.
		if(isdataupdated)
		{
			Stages[_addpsd.StageNo] = _addpsd;
			mClearLevelCache = -1;
			mTotalStartsCache = -1;
			mTotalHighScoreCache = -1;
			return true;
		}
		return false;
	}

	public void RemoveStageData(PlayerStageData _psd)
	{
		PlayerStageData _tmppsd = null;
		// The caches are cleared only when the stage actually existed.
		if(GetStageData(_psd.StageNo, out _tmppsd))
		{
			Stages.Remove(_psd.StageNo);
			mClearLevelCache = -1;
			mTotalStartsCache = -1;
			mTotalHighScoreCache = -1;
		}
	}

	public bool IsWallpaperUnlock(int index)
	{
		bool unlock;
		if(Wallpapers.TryGetValue(index, out unlock))
		{
			return unlock;
		}
		return false;
	}

	public void UnlockWallpaper(int index)
	{
		bool unlocked = false;
		// TryGetValue leaves unlocked as false when the wallpaper is absent, so only the first
		// unlock touches the status.
		Wallpapers.TryGetValue(index, out unlocked);
		Wallpapers[index] = true;
		short status = 0;
		if(!unlocked)
		{
			// 初めて解放した場合は状態を設定
			if(!WallpaperStatus.TryGetValue(index, out status) || status == 0)
			{
				// A status set earlier to a non-zero value is kept.
				status = 1;
				WallpaperStatus[index] = status;
			}
		}
	}

	public void SetWallpaperStatus(int index, short status)
	{
		WallpaperStatus[index] = status;
	}

	// 日付が変わっていたらリストア回数をリセット
	public void UpdateRestoreCount()
	{
		// Compares calendar dates in local time, so the counter resets at local midnight.
		if(LastRestoreTransactionTime.Date != System.DateTime.Now.Date)
		{
			RestoreTransactionCount = 0;
		}
	}

	// リストア可能か
	public bool CheckRestoreCount()
	{
		// Up to 6 restores per day are allowed.
		if(RestoreTransactionCount >= 6)
		{
			return false;
		}
		return true;
	}

	public void AddRestoreCount()
	{
		RestoreTransactionCount++;
		LastRestoreTransactionTime = System.DateTime.Now;
	}

	public void AddGift(GiftItem gift)
	{
		// The gift is logged before the null check, so a null gift is logged too.
		JALTAROLog.I("AddGift: " + gift);
		if(gift == null)
		{
			return;
		}
		// The creation time is overwritten with now, whatever the gift carried.
		gift.CreateTime = System.DateTime.Now;
		// 置き換え対象のギフトを削除
		List<string> replaceIDs = FindReplaceGiftID(gift);
		if(replaceIDs != null && replaceIDs.Count > 0)
		{
			foreach(string giftID in replaceIDs)
			{
				if(string.IsNullOrEmpty(giftID))
				{
					continue;
				}
				Gifts.Remove(giftID);
			}
		}
		// After replacements are removed, the gift is stored under its ID, queued in
		// mModifiedGifts, and counted in GotGifts.
		Gifts[gift.GiftID] = gift;
		mModifiedGifts.Add(gift);
		GotGifts++;
	}

	public void RemoveGift(GiftItem gift)
	{
		if(gift == null)
		{
			return;
		}
		// RemoveGift has no effect on an empty list or for a null gift.
		if(Gifts.Count < 1)
		{
			return;
		}
		Gifts.Remove(gift.GiftID);
	}

	// 同じ送り主からの同種ギフトのIDを探す
	private List<string> FindReplaceGiftID(GiftItem gift)
	{
		// Replacement applies only to ITEM gifts that have a sender ID.
		List<string> ret = new List<string>();
		if(Gifts.Count < 1)
		{
			return ret;
		}
		if(string.IsNullOrEmpty(gift.FromID))
		{
			return ret;
		}
		if(gift.GiftKind == GiftKind.ITEM)
		{
			// Item kind 1 allows one pending gift per sender, whatever its ItemID.
			if(gift.ItemKind == 1)
			{
				foreach(KeyValuePair<string, GiftItem> pair in Gifts)
				{
					string giftID = pair.Key;
					GiftItem item = pair.Value;
					if(string.IsNullOrEmpty(giftID) || item == null)
					{
						continue;
					}
					if(item.GiftKind != gift.GiftKind || item.ItemKind != gift.ItemKind)
					{
						continue;
					}
					if(gift.FromID.CompareTo(item.FromID) == 0)
					{
						ret.Add(giftID);
					}
				}
			}
			else if(gift.ItemKind == 3 || gift.ItemKind == 4)
			{
				// Item kinds 3 and 4 allow one pending gift per sender and ItemID.
				foreach(KeyValuePair<string, GiftItem> pair in Gifts)
				{
					string giftID = pair.Key;
					GiftItem item = pair.Value;
					if(string.IsNullOrEmpty(giftID) || item == null)
					{
						continue;
					}
					if(item.GiftKind != gift.GiftKind || item.ItemKind != gift.ItemKind)
					{
						continue;
					}
					if(gift.FromID.CompareTo(item.FromID) == 0 && gift.ItemID == item.ItemID)
					{
						ret.Add(giftID);
					}
				}
			}
		}
		return ret;
	}

	public List<GiftItem> GetModifiedGifts()
	{
		// Returns a copy, so callers can iterate it while the original list is being changed.
		List<GiftItem> ret = new List<GiftItem>(mModifiedGifts);
		return ret;
	}

	public bool HasModifiedGifts()
	{
		bool ret = false;
		if(mModifiedGifts != null && mModifiedGifts.Count > 0)
		{
			ret = true;
		}
		return ret;
	}

	public void ClearModifiedGifts()
	{
		mModifiedGifts.Clear();
	}

	public void RemoveModifiedGift(GiftItem giftItem)
	{
		mModifiedGifts.Remove(giftItem);
	}

	// ステージが属するマップの番号
	public int MapNumber(int _stage)
	{
		// Stage 0 maps to 0, and a stage with no map page gives -1.
		if(_stage == 0)
		{
			return 0;
		}
		MapPageData page = GameMain.GetStageMapData(_stage);
		if(page == null)
		{
			return -1;
		}
		return page.pageIndex;
	}

	// ステージが属するマップで獲得したスター数
	public int GotMapStars(int _stage)
	{
		if(_stage == 0)
		{
			return 0;
		}
		MapPageData page = GameMain.GetStageMapData(_stage);
		return GotMapStars(page);
	}

	public int GotMapStars(MapPageData data)
	{
		// A missing page gives -1, which the pre-1060 rebuild in Deserialize compares against each
		// page's maximum.
		if(data == null)
		{
			return -1;
		}
		int stars = 0;
		if(Stages != null && Stages.Count > 0)
		{
			// Both startLevel and endLevel are included in the sum.
			for(int i = data.startLevel; i <= data.endLevel; i++)
			{
				PlayerStageData psd = null;
				if(!Stages.TryGetValue(i, out psd) || psd == null)
				{
					continue;
				}
				stars += psd.GotStars;
			}
		}
		return stars;
	}

	// シャッフルの所持数をジェムに換算する
	public int ConvertShuffleToGem(int shuffleNum)
	{
		int gem = 0;
		// Each full set of 3 shuffles is worth 20 gems, with 6 or 13 added for 1 or 2 left over.
		// For example, 5 shuffles give 20 + 13 = 33.
		gem = shuffleNum / 3 * 20;
		shuffleNum %= 3;
		switch(shuffleNum)
		{
		case 1:
			gem += 6;
			break;
		case 2:
			gem += 13;
			break;
		}
		return gem;
	}

	// 一部のチュートリアルを残してリセットする
	public void AllTutorialReset()
	{
		// Only tutorial indices 0, 1, 8, 35 and 94 keep their completed state; all others are
		// cleared.
		bool tutorial0;
		CompleteTutorials.TryGetValue(0, out tutorial0);
		bool tutorial1;
		CompleteTutorials.TryGetValue(1, out tutorial1);
		bool tutorial8;
		CompleteTutorials.TryGetValue(8, out tutorial8);
		bool tutorial35;
		CompleteTutorials.TryGetValue(35, out tutorial35);
		bool tutorial94;
		CompleteTutorials.TryGetValue(94, out tutorial94);
		CompleteTutorials.Clear();
		if(tutorial0)
		{
			TutorialComplete(0);
		}
		if(tutorial1)
		{
			TutorialComplete(1);
		}
		if(tutorial8)
		{
			TutorialComplete(8);
		}
		if(tutorial35)
		{
			TutorialComplete(35);
		}
		if(tutorial94)
		{
			TutorialComplete(94);
		}
	}

	// ハイスコアとスター数を取得する
	public int GetHiScore(bool _eventMode, bool _trialEventMode, int _stage, out int _starNum)
	{
		// In event mode, only the first non-null event save, in the order written, supplies the
		// score. In trial-event mode the result is 0 and _starNum is 0.
		_starNum = 0;
		int hiscore = 0;
		if(_eventMode)
		{
			if(EventSaveData != null)
			{
				// The event's last played page and level index the stage grid.
				EventCellSaveData cell = EventSaveData.StageData[EventSaveData.LastPlayPage][EventSaveData.LastPlayLevel];
				if(cell != null)
				{
					hiscore = cell.Score;
					_starNum = cell.Star;
				}
			}
			else if(Event2SaveData != null)
			{
				Event2StageSaveData cell = Event2SaveData.StageData[Event2SaveData.LastPlayPage][Event2SaveData.LastPlayLevel];
				if(cell != null)
				{
					hiscore = cell.Score;
					_starNum = cell.Star;
				}
			}
			else if(Event3SaveData != null)
			{
				Event3StageSaveData cell = Event3SaveData.StageData[Event3SaveData.LastPlayMapIndex][Event3SaveData.LastPlayStageIndex];
				if(cell != null)
				{
					hiscore = cell.Score;
					_starNum = cell.Star;
				}
			}
			else if(Event5SaveData != null)
			{
				Event5CellSaveData cell = Event5SaveData.StageData[Event5SaveData.LastPlayPage][Event5SaveData.LastPlayLevel];
				if(cell != null)
				{
					hiscore = cell.Score;
					_starNum = cell.Star;
				}
			}
			else if(Event6SaveData != null)
			{
				global::Event6SaveData.StageSaveData cell = Event6SaveData.GetStageSaveData(Event6SaveData.LastPlayRoomID, Event6SaveData.LastPlayStageIndex);
				if(cell != null)
				{
					hiscore = cell.Score;
					_starNum = cell.Star;
				}
			}
		}
		else if(!_trialEventMode)
		{
			// Normal mode reads the stored stage's high score and stars.
			PlayerStageData psd;
			if(GetStageData(_stage, out psd))
			{
				hiscore = psd.HightScore;
				_starNum = psd.GotStars;
			}
		}
		return hiscore;
	}

	// 最後にプレイしたイベントのID
	public int GetLastPlayEventID()
	{
		// The last brief is the newest, because ReduceEventArchive removes from the front. An
		// empty archive gives 0.
		if(EventArchive != null && EventArchive.Briefs != null && EventArchive.Briefs.Count > 0)
		{
			SeasonEventBrief brief = EventArchive.Briefs[EventArchive.Briefs.Count - 1];
			if(brief != null)
			{
				return brief.ID;
			}
		}
		return 0;
	}

	// ロードブロック報酬の受け取り
	public void GetedRoadBlockReward(int stage, int rewardIndex)
	{
		// Out-of-range indices are ignored.
		if(rewardIndex >= RoadBlockRewardMax)
		{
			return;
		}
		RoadBlockRewardSaveData[stage * RoadBlockRewardMax + rewardIndex] = true;
	}

	public bool IsGetedRoadBlockReward(int stage, int rewardIndex)
	{
		if(rewardIndex >= RoadBlockRewardMax)
		{
			// An out-of-range index reads as already received, so IsCompleteRoadBlockReward only
			// ever depends on indices 0 to 2.
			return true;
		}
		if(!RoadBlockRewardSaveData.ContainsKey(stage * RoadBlockRewardMax + rewardIndex))
		{
			return false;
		}
		return RoadBlockRewardSaveData[stage * RoadBlockRewardMax + rewardIndex];
	}

	public bool IsCompleteRoadBlockReward(int stage)
	{
		return IsGetedRoadBlockReward(stage, 0) && IsGetedRoadBlockReward(stage, 1) && IsGetedRoadBlockReward(stage, 2);
	}

	public void CountUpOpenRoadBlockNum(int index)
	{
		// Indices beyond the slot list are ignored, and GetOpenRoadBlockNum returns 0 for them.
		if(RoadBlockRewardOpenNum.Count <= index)
		{
			return;
		}
		RoadBlockRewardOpenNum[index]++;
	}

	public int GetOpenRoadBlockNum(int index)
	{
		if(RoadBlockRewardOpenNum.Count <= index)
		{
			return 0;
		}
		return RoadBlockRewardOpenNum[index];
	}

	public void SetLastPlayTrialEventID(int eventID)
	{
		// The challenge flags are reset only when the event ID actually changes.
		if(LastPlayTrialEventID != eventID)
		{
			// イベントが変わったら挑戦状態をリセット
			LastPlayTrialEventID = eventID;
			PlayerPrefs.SetInt(PPKEY_TRIAL_MOUNTAIN_CHALLENGE, 0);
			PlayerPrefs.SetInt(PPKEY_TRIAL_MOUNTAIN_HARD_CHALLENGE, 0);
			PlayerPrefs.SetInt(PPKEY_PLANETTOUR_CHALLENGE, 0);
			PlayerPrefs.Save();
		}
	}

	public int GetLastPlayTrialEventID()
	{
		return LastPlayTrialEventID;
	}

	public void SetTrialMountainChallenge(int grade, bool isChallenge)
	{
		// Grade 0 uses the normal key; any other grade uses the hard key.
		if(grade == 0)
		{
			PlayerPrefs.SetInt(PPKEY_TRIAL_MOUNTAIN_CHALLENGE, isChallenge ? 1 : 0);
		}
		else
		{
			PlayerPrefs.SetInt(PPKEY_TRIAL_MOUNTAIN_HARD_CHALLENGE, isChallenge ? 1 : 0);
		}
		PlayerPrefs.Save();
	}

	public int IsTrialMountainChallenge(int grade)
	{
		string key;
		if(grade == 0)
		{
			key = PPKEY_TRIAL_MOUNTAIN_CHALLENGE;
		}
		else
		{
			key = PPKEY_TRIAL_MOUNTAIN_HARD_CHALLENGE;
		}
		// A missing key reads as 0.
		if(PlayerPrefs.HasKey(key))
		{
			return PlayerPrefs.GetInt(key, 0);
		}
		return 0;
	}

	public int GetTrialEventAchievementNum(Def.TRIAL_MOUNTAIN_GRADE kind)
	{
		int num;
		if(!TrialEventAchievements.TryGetValue(kind, out num))
		{
			num = 0;
		}
		return num;
	}

	public void AddTrialEventAchievementNum(Def.TRIAL_MOUNTAIN_GRADE kind, int addNum)
	{
		int num = GetTrialEventAchievementNum(kind);
		num += addNum;
		TrialEventAchievements[kind] = num;
	}

	public int GetTrialEventAchievementTotalNum()
	{
		// Casts each index from 0 up to the number of grade names minus one and adds its count.
		int gradeNum = System.Enum.GetNames(typeof(Def.TRIAL_MOUNTAIN_GRADE)).Length;
		int total = 0;
		for(int i = 0; i < gradeNum; i++)
		{
			total += GetTrialEventAchievementNum((Def.TRIAL_MOUNTAIN_GRADE)i);
		}
		return total;
	}

	public int IsChallengePlanetTour()
	{
		if(PlayerPrefs.HasKey(PPKEY_PLANETTOUR_CHALLENGE))
		{
			return PlayerPrefs.GetInt(PPKEY_PLANETTOUR_CHALLENGE, 0);
		}
		return 0;
	}

	public void SetLastBuyItemInfo(int kind, int id = 0)
	{
		LastBuyItemKind = kind;
		LastBuyItemID = id;
		LastBuyTime = System.DateTime.Now;
	}

	// 直近のWPointを記録（最大3件）
	public void AddMuliPlayVictoryPointList(int vPoint)
	{
		// Trims the list to its last two entries before adding, so it keeps the newest three. For
		// example, [5, 7, 9] plus 11 becomes [7, 9, 11].
		if(MultiPlayVictoryPointList.Count > 2)
		{
			MultiPlayVictoryPointList.RemoveRange(0, MultiPlayVictoryPointList.Count - 2);
		}
		MultiPlayVictoryPointList.Add(vPoint);
	}

	public float GetMultiPlayAverageVictoryPoint(int _range)
	{
		// A range of zero or less asks for the all-time average from TrialEvent2SaveData instead
		// of the recent list.
		if(_range <= 0)
		{
			// 全期間の平均
			if(TrialEvent2SaveData != null && TrialEvent2SaveData.MatchCount > 0)
			{
				return (float)TrialEvent2SaveData.WPoint / (float)TrialEvent2SaveData.MatchCount;
			}
			return 0.0f;
		}
		// Averages the newest `_range` entries, capped at the list length. For example, [7, 9, 11]
		// with a range of 2 gives 10.
		int count = MultiPlayVictoryPointList.Count;
		if(_range > count)
		{
			_range = count;
		}
		if(_range <= 0)
		{
			return 0.0f;
		}
		float total = 0.0f;
		for(int i = 0; i < _range; i++)
		{
			total += MultiPlayVictoryPointList[count - 1 - i];
		}
		return total / _range;
	}

	public int GetMultiPlayAverageVictoryPointRank(int _range)
	{
		float average = GetMultiPlayAverageVictoryPoint(_range);
		// Each 5 points of average is one rank, clamped to 0–10. For example, 23.0 gives rank 4.
		int rank = (int)(average / 5.0f);
		if(rank < 0)
		{
			rank = 0;
		}
		if(rank > 10)
		{
			rank = 10;
		}
		return rank;
	}

	public void ResetMultiPlayAverageVictoryPoint()
	{
		if(MultiPlayVictoryPointList != null)
		{
			MultiPlayVictoryPointList.Clear();
		}
	}

	public void CompleteMultiPlayTutorialFlag(Event4SaveData.TUTORIAL_FLAG flag)
	{
		MultiPlayTutorialFlags[flag] = true;
	}

	public bool IsAlreadyCompleteMultiPlayTutorialFlag(Event4SaveData.TUTORIAL_FLAG flag)
	{
		// An absent flag reads as not completed.
		if(!MultiPlayTutorialFlags.ContainsKey(flag))
		{
			return false;
		}
		return MultiPlayTutorialFlags[flag];
	}

	public Def.MULTIPLAY_PLAYER_RANK GetMPRank(string rankingID)
	{
		if(MultiPlayRankingSaveData.ContainsKey(rankingID))
		{
			return MultiPlayRankingSaveData[rankingID].rank;
		}
		// Without a ranking entry the rank is MP_RANK_E.
		return Def.MULTIPLAY_PLAYER_RANK.MP_RANK_E;
	}

	public DateTime GetMPRankLastUpdateTime(string rankingID)
	{
		if(MultiPlayRankingSaveData.ContainsKey(rankingID))
		{
			return MultiPlayRankingSaveData[rankingID].mLasUpdateTime;
		}
		return DateTimeUtil.UnitTimeEpoch;
	}

	public EventRankingSaveData GetEventRankingSaveData(string rankingID)
	{
		if(MultiPlayRankingSaveData.ContainsKey(rankingID))
		{
			return MultiPlayRankingSaveData[rankingID];
		}
		return null;
	}

	public void SetEventRankingSaveData(string rankingID, EventRankingSaveData data)
	{
		if(data == null)
		{
			return;
		}
		MultiPlayRankingSaveData[rankingID] = data;
	}

	public void DeleteEventRankingSaveData(string rankingID)
	{
		if(MultiPlayRankingSaveData.ContainsKey(rankingID))
		{
			MultiPlayRankingSaveData.Remove(rankingID);
		}
	}

	public void SetPlanetTourChallenge(bool isChallenge)
	{
		PlayerPrefs.SetInt(PPKEY_PLANETTOUR_CHALLENGE, isChallenge ? 1 : 0);
		PlayerPrefs.Save();
	}

	public bool IsStampBonusCompleted(int id)
	{
		// True only for the stored stamp data whose ID matches and whose stamps are complete.
		return StampBonusSaveData != null && StampBonusSaveData.ID == id && StampBonusSaveData.IsStampCompleted;
	}

	public bool IsBeginnerStampBonusCompleted(int id)
	{
		if(!IsStampBonusCompleted(id))
		{
			return false;
		}
		return StampBonusSaveData.IsBeginner();
	}

	public SpotlightSaleSaveData GetSpotLightSaveData(int ID)
	{
		if(SpotlightSaleSaveDatas == null)
		{
			return null;
		}
		if(SpotlightSaleSaveDatas.ContainsKey(ID))
		{
			return SpotlightSaleSaveDatas[ID];
		}
		return null;
	}

	public bool SetLimitedPcoSaveData(PurchaceItemInfo.PCOKind pcoKind, PurchaceItemInfo.LimitedPCOSegment limitedPCOSegment, DateTime startTime, DateTime endTime)
	{
		// Replaces the data only when none exists or the current campaign is not enabled at
		// startTime.
		if(LimitedPcoSaveData == null || !LimitedPcoSaveData.IsEnableCampaign(startTime))
		{
			LimitedPcoSaveData = new LimitedPcoSaveData(pcoKind, limitedPCOSegment, startTime, endTime);
			return true;
		}
		return false;
	}

	public void DeleteLimitedPcoSaveData()
	{
		LimitedPcoSaveData = null;
	}

	public void UpdateLimitedPcoSaveData()
	{
		if(LimitedPcoSaveData != null)
		{
			// Passes the current time to the saved campaign so it can check its own expiry.
			LimitedPcoSaveData.CheckExpiredTime(System.DateTime.Now);
		}
	}

	public void AddChocoChipCookie(int addnum)
	{
		if(Event5SaveData == null)
		{
			return;
		}
		// Adds cookies only while Event5SaveData exists, then raises the best record when the new
		// total exceeds it.
		Event5SaveData.AddCookie(addnum);
		// 最高獲得数を更新
		if(ChocoChipCookieRecord < Event5SaveData.CookieNum)
		{
			ChocoChipCookieRecord = Event5SaveData.CookieNum;
		}
	}

	/// <summary>
	/// ConditionalAttribute removes calls to this method unless _USE_DEBUG_DIALOG is defined.
	/// </summary>
	[System.Diagnostics.Conditional("_USE_DEBUG_DIALOG")]
	public void DebugSaveDataCheck()
	{
	}

	public int ClearLevel { 
		get {
			// The highest StageNo among the stored stages, cached until Stages changes.
			if(mClearLevelCache != -1) {
				return mClearLevelCache;
			}
			int ret = 0;
			if(Stages != null && Stages.Count > 0) {
				foreach(KeyValuePair<int, PlayerStageData> pair in Stages) {
					PlayerStageData psd = pair.Value;
					if(psd == null) {
						continue;
					}					
					ret = Math.Max(ret, psd.StageNo);
				}
			}
			mClearLevelCache = ret;
			return ret;
		}
	}

	public int TotalStarts {
		get {
			// The sum of stars over all stored stages, cached in the same way.
			if(mTotalStartsCache != -1) {
				return mTotalStartsCache;
			}
			int ret = 0;
			if(Stages != null && Stages.Count > 0) {
				foreach(KeyValuePair<int, PlayerStageData> pair in Stages) {
					PlayerStageData psd = pair.Value;
					if(psd == null) {
						continue;
					}					
					ret += psd.GotStars;
				}
			}
			mTotalStartsCache = ret;
			return ret;
		}
	}

	public long TotalHighScore {
		get {
			if(mTotalHighScoreCache != -1) {
				return mTotalHighScoreCache;
			}
			long ret = 0L;
			if(Stages != null && Stages.Count > 0) {
				foreach(KeyValuePair<int, PlayerStageData> pair in Stages) {
					PlayerStageData psd = pair.Value;
					if(psd == null) {
						continue;
					}					
					ret += psd.HightScore;
				}
			}
			mTotalHighScoreCache = ret;
			return ret;
		}
	}

	public long GetRankingTotalScore()
	{
		// Combines the stage high scores, the totals folded from removed briefs, and the archive's
		// remaining briefs.
		return (this.TotalHighScore + this.EventTotalScore + this.EventArchive.TotalHighScore);
	}

	public long GetRankingTotalStar()
	{
		return ((long)this.TotalStarts + this.EventTotalStarNum + this.EventArchive.TotalStarNum);
	}

	public double TotalPlayTime {
		get;
		set;
	}

	public int GotFriends {
		get;
		set;
	}

	public UnityEngine.Texture2D Icon {
		get;
		set;
	}

	public System.DateTime IconModified {
		get;
		set;
	}

	public int LastEventInfoID {
		get;
		set;
	}

	public string LastEventInfoPageURL {
		get;
		set;
	}

	public System.DateTime LastEventInfoDisplayTime {
		get;
		set;
	}

	public System.Collections.Generic.IDictionary<string, GiftItem> Gifts {
		get;
		private set;
	}

	public long GotGifts {
		get;
		set;
	}

	public System.DateTime LastGiftExpiredCheckTime {
		get;
		set;
	}

	public string LastGiftID {
		get {
			// Sorts a copy by GiftItem's own ordering and returns the first ID, or null when there
			// are no gifts.
			if (this.Gifts == null || this.Gifts.Count < 1)
			{
				return null;
			}
			List<GiftItem> gifts = new List<GiftItem>( this.Gifts.Values );
			gifts.Sort();
			return gifts[0].GiftID;
		}
	}

	public int LastPlayLevel {
		get;
		set;
	}

	public System.DateTime LastPlayLevelTime {
		get;
		set;
	}

	public int LastPlayLevelCount {
		get;
		set;
	}

	public System.DateTime LastPlayLevelStartTime {
		get;
		set;
	}
		
	public int RoadblockReachLevel {
		get;
		set;
	}

	public System.DateTime RoadblockReachTime {
		get;
		set;
	}

	public long StartupCount {
		get;
		set;
	}

	public long PlayCount {
		get;
		set;
	}

	public long TotalWin {
		get;
		set;
	}

	public long TotalLose {
		get;
		set;
	}

	public float WinRate {
		get {
			// Percentage of wins; for example, 3 wins and 1 loss give 75.
			if ((this.TotalWin + this.TotalLose) < 1)
			{
				return 0.0f;
			}
			double win_value = (double)this.TotalWin / (double)(this.TotalWin + this.TotalLose);
			return Convert.ToSingle(win_value * 100.00f);
		}
	}

	public long MaxCombo {
		get;
		set;
	}

	public long MaxScore {
		get;
		set;
	}

	public System.DateTime LastRatingDisplayTime {
		get;
		set;
	}

	public int LastRatingDisplayLevel {
		get;
		set;
	}

	public int RatingDisplayCount {
		get;
		set;
	}

	public EventSaveData EventSaveData {
		get;
		set;
	}

	public SeasonEventArchive EventArchive {
		get;
		private set;
	}

	// 仲間招待のお知らせ用
	public System.Collections.Generic.Dictionary<string, System.DateTime> LastInviteTime {
		get;
		private set;
	}

	public System.DateTime LastColorModificationTime {
		get;
		set;
	}

	public Event2SaveData Event2SaveData
	{
		get;
		set;
	}

	public Event3SaveData Event3SaveData
	{
		get;
		set;
	}

	public bool InfiniteLife
	{
		get;
		set;
	}

	public System.DateTime StartInfiniteTime
	{
		get;
		set;
	}

	public double InfiniteLifeTimeSec
	{
		get;
		set;
	}

	/// <summary>
	/// ロードブロックの報酬を受け取ったか
	/// key: (int)ステージ番号*報酬数+報酬インデックス,value:(bool)受け取り済み
	/// </summary>
	public System.Collections.Generic.Dictionary<int, bool> RoadBlockRewardSaveData
	{
		get;
		set;
	}

	/// <summary>
	/// 最後にロードブロック報酬の開示位置を計算した時間
	/// </summary>
	public System.DateTime LastReachRoadBlockOpenDate
	{
		get;
		set;
	}


	/// <summary>
	/// 15面ごとのロードブロック報酬開示数
	/// </summary>
	public System.Collections.Generic.List<int> RoadBlockRewardOpenNum
	{
		get;
		set;
	}

	/// <summary>
	/// ソシャゲモードがオフで復帰した際に使用される最終セーブデータ日時
	/// </summary>
	public System.DateTime LastSaveDate
	{
		get;
		set;
	}

	public System.Collections.Generic.Dictionary<int, CollaboSaveData> CollaboEvent {
		get;
		private set;
	}

	public Event4SaveData Event4SaveData
	{
		get;
		set;
	}

	public TrialEventSaveDataV1190 TrialEventSaveDataV1190
	{
		get;
		set;
	}

	public int LastBuyItemKind
	{
		get;
		set;
	}

	public int LastBuyItemID
	{
		get;
		set;
	}

	public System.DateTime LastBuyTime
	{
		get;
		set;
	}

	public int EventEnterNum
	{
		get;
		set;
	}

	public Event4SaveData TrialEvent2SaveData
	{
		get;
		set;
	}

	public List<int> MultiPlayVictoryPointList
	{
		get;
		set;
	}

	private Dictionary<Event4SaveData.TUTORIAL_FLAG, bool> MultiPlayTutorialFlags
	{
		get;
		set;
	}

	public Dictionary<string, EventRankingSaveData> MultiPlayRankingSaveData
	{
		get;
		set;
	}

	public System.DateTime LastGetMultiPlayRankingGiftTime
	{
		get;
		set;
	}

	public TrialEventSaveData TrialEventSaveData
	{
		get;
		set;
	}
	public int NonPurchasCampaignID
	{
		get;
		set;
	}

	public int GemCpEnterNum
	{
		get;
		set;
	}

	public bool MaxHeartUp
	{
		get;
		set;
	}

	public int MaxHeartBuyNum	// LAB6本体の購入回数(累計)
	{
		get;
		set;
	}

	public int MaxHeartCntBuyNum // LAB6本体の連続購入回数
	{
		get;
		set;
	}

	public int MaxHeartUpCount	// LAB6の補充によってMaxライフが増える数
	{
		get;
		set;
	}

	public int TodayViewAdMovieNum // 本日の動画視聴回数
	{
		get;
		set;
	}
	public System.DateTime ViewAdMovieDayFirstTime	// 動画受付開始時間（００時００分）
	{
		get;
		set;
	}
	public bool UseAdMovieUserSetting				// 動画広告使用設定
	{
		get;
		set;
	}

	// スポットライトセールのデータ
	public System.Collections.Generic.Dictionary<int, SpotlightSaleSaveData> SpotlightSaleSaveDatas
	{
		get;
		set;
	}

	// 速報用ステータス
	public int TodayPlayNum	// 本日の挑戦回数
	{
		get;
		set;
	}
	/// <summary>
	/// The medal balance is only the gifted medals held.
	/// </summary>
	public int Medal { get { return MedalAtGift; } }	// メダル数
	public long TotalGiftMedal { get; set; }					//累計ギフトメダル
	public MedalStoreSaveData MedalStoreSaveData { get; set; }	// メダル交換所

	public int SpecialStoreEnterNum { get; set; }		// スペシャル交換所入場回数

	public long EventTotalScore { get; set; }	// 終了済みイベントのスコア合計
	public long EventTotalStarNum { get; set; }	// 終了済みイベントのスター数合計

	public Event5SaveData Event5SaveData { get; set; }	// イベント用のセーブデータ
	public int ChocoChipCookieRecord { get; set; }		// チョココロネ記録

	public SpecialStageEventSaveData TrialEvent3SaveData { get; set; }	// スペシャルステージイベントデータ

	public int PCOCampaignID { get; set; }						// 加盟店キャンペーンのID

	public int PlaybleMaxLevelAtVersionUp { get; set; }	// アップデート時にプレイ可能だったレベルが保持される

	public int FrontierStageLoseNum { get; set; }	// フロンティアステージに入場して失敗した回数

	public LevelSegmentPcoSaveData LevelSegmentPcoSaveData { get; set; }	//クリアした面数を使ったセグメントの情報

	public DailyCampaignSaveData DailyCampaignSaveData { get; set; }		// お得情報
	public bool IsRandomCompanion { get; set; }					// ランダムコンパニオンにしているか
	public StampBonusSaveData StampBonusSaveData { get; set; }	// スタンプボーナスの情報
	public bool IsDispStartOrTransfer { get; set; }				// 「はじめから」or「引き継ぎ」文言Disp フラグ
	public bool IsPlayedTreasureExtraStage { get; set; }				// おたからエクストラステージをプレイしたか
	public int LastGetRewardPHXInviteID { get; set; }				// 最後に受け取ったPHX招待状のイベントID
	public LoginLotterySaveData LoginLotteryData { get; set; }		// ログインくじ情報

	public int LastDispedRoadBlockTutorialLevel { get; set; }		//最後に表示したロードブロックのチュートリアルを終了したレベル

	public bool IsAnsweredTransferQuiz { get; set; }					// 引き継ぎコード注意喚起にて、クイズに答えたかどうか
	public UnlockComicInfo UnlockComic
	{
		get;
		private set;
	}

	public PlanetTourEventSaveData TrialEvent4SaveData { get; set; }	// 惑星ツアーの進捗情報
	public bool PlanetTourTutorialFreeKey { get; set; }				// 惑星ツアースタックチュートリアルの初回コイン消費（0）計算用

	public MessageCardSaveData MessageCard { get; private set; }		// メッセージカード情報

	public DailyItemSaveData DailyItem { get; private set; }		// アイテム情報

	public int PlanetCompleteNum { get; set; }			// 惑星ツアーの惑星への着陸回数

	public short InstallAppVersion { get; set; }			// 初回インストールバージョン
	/// <summary>
	/// Saves from before version 1540 load InstallAppVersion as 0, so this is false for them.
	/// </summary>
	public bool IsEnableReview {get{return  this.InstallAppVersion >= 1540;}}	// 評価文レビューキャンセル検証ダイアログ適用対象

	public Event6SaveData Event6SaveData { get; set; }	// イベント６情報

	public int LastForceTransitionEventID { get; set; }	// 最後に強制遷移したイベントID
	public ForceDispPurchaseDialogSaveData ForceDispPurchace { get; set; }	// 購入強制誘導用保持情報
	public int LastForceDispNonPurchasCampaignID { get; set; }	// 最後に強制購入ダイアログを表示した非課金キャンペーンのID
	public BitFlag CompleteEventTutorials { get; set; }			// 各イベントチュートリアルの完了情報

	// 引き継ぎ元データの状態
	public enum TransferSourceState : int
	{
		/// <summary>
		/// Stored as one byte in the save record and restored by number, so existing values must
		/// keep their numbers.
		/// </summary>
		None = 0,
		MaybeTransfered = 1,
		WillAlreadyTransferedProc = 2,
		AlreadyTransfered = 3,
		NotAssigned = None, OfferSuccess = MaybeTransfered,	// names other callers use
	}
}
