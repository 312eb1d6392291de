using System;
using System.Collections.Generic;
using UnityEngine;

public partial class GameMain : SingletonMonoBehaviour<GameMain>, NetworkInterface {
	/// <summary>
	/// Registers GameMain as the singleton type in the constructor, before any Awake runs.
	/// </summary>
	public GameMain() {
		SingletonMonoBehaviour<GameMain>.SetSingletonType(typeof(GameMain));
	}
	
	private Dictionary<string, string> UniversalProperties() {
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary["App. Version"] = Def.AppVersionStr;
		// A missing id is reported as "0", so the user-id key is always present.
		if (!string.IsNullOrEmpty(this.mPlayer.HiveId)) {
			dictionary["ANALYTICS_KEY_USERID"] = this.mPlayer.HiveId;
		} else {
			dictionary["ANALYTICS_KEY_USERID"] = "0";
		}
		dictionary["ANALYTICS_KEY_LEVEL"] = this.mPlayer.CurrentLevel.ToString();
		return dictionary;
	}
	
	public AdManager mAdManger;
	
	private bool mPermissionCheckFinished;
	
	public int mSkinIndex;
	
	public int mCompanionIndex;
	
	public SeasonEventInfo mEventInfo;
	
	public TrialEventInfo mTrialEventInfo;
	
	public DailyCampaignEntry mStampBonusInfo;

	public int mEventId;
	
	public string mEventName;
	
	public int mEventSkinIndex;
	
	public int mEventCompanionIndex;
	
	public string mEventBoxImageName = "302";

	private List<PresentBox> mPresentBoxList = new List<PresentBox>();
	
	public bool mReplay;

	public bool mUseBooster0;

	public bool mUseBooster1;

	public bool mUseBooster2;
	
	public DateTime mDailyPreBoosterExpirationDate;
	
	public bool mFreeBooster0;

	public bool mFreeBooster1;

	public bool mFreeBooster2;
	
	public SeasonEvent4Dialog.RULE mMPEventRule;

	public int mMPCourseNumber;
	
	public int mMPLastGainMedal;

	public int mMPLastGainMedalWPoint;
	
	public int mBeforeGainMedal;

	public Def.TRIAL_MOUNTAIN_GRADE mTEEventGrade;
	
	public bool UpdatedStoreInfo;

	public int PurchasePlace;

	public bool mPuzzleRecordChanged;

	public int mPuzzleRecord_Score;

	public int mPuzzleRecord_Win;

	public int mPuzzleRecord_Star;

	public int mPuzzleRecord_RemainMove;

	public Dictionary<int, int> mPuzzleRecord_Pieces = new Dictionary<int, int>();

	public Dictionary<int, int> mPuzzleRecord_SpecialPieces = new Dictionary<int, int>();

	public Dictionary<int, int> mPuzzleRecord_CollectPieces = new Dictionary<int, int>();
	
	[NonSerialized]
	public float mAutoBalanceInitStageScoreThr = 15f;

	[NonSerialized]
	public float mAutoBalanceInitStageMaxShuffleCnt = 100f;
	
	public bool mEv6LuckyBoosterEnable;
	
	public const float mEv6LuckyBoosterValue = 2f;
	
	[NonSerialized]
	public bool mAutoPlayMode;

	[NonSerialized]
	public Def.GameSpeed mGameSpeed;

	[NonSerialized]
	public bool mAutoBalanceInitStageEnable;
	
	public bool IsNeedResumeServerConnect = true;

	public bool mNeedReplayBGMAtMap;

	public bool mNeedLoadWaitCompanionMap;
	
	public int mMapSelect;
	
	public bool mIsAutoOpenStampBonusLevelInfo;
	
	public bool mWaitBeginnerStampBonusPeriodReward;
	
	public bool mIsForceDispOffTrialEvent;

	public bool mIsForceDispOffStampEvent;

	public bool mIsForceDispOffPHXInvite;

	public bool mTransferFromNewPlayer;

	public bool mTransferBackNewPlayer;
	
	public List<int> LastUnlockCompanions = new List<int>();
	
	public volatile MusicDLErrorInfo musicDLErrorInfo;
	
	private PurchaseManager mPurchaseManager;
	
	public int mPcoIapPurchaseForCram;

	public int mPcoIapSegmentForCram;

	public int mPcoArppuForCram;

	public int mPcoArppuSegmentForCram;

	public int mTouchCount;
	
	public bool mTouchCnd;

	public bool mTouchDownTrg;

	public bool mTouchUpTrg;

	public bool mTouchWasDrag;

	public int mTouchTime;

	public float mTouchTimeSec;

	public Vector2 mTouchPos;

	public Vector2 mTouchPosOld;
	
	public bool mBackKeyCnd;

	public bool mBackKeyTrg;

	public Options mOptions;

	public Player mPlayer;

	public PlayerMetaData mPlayerMetaData;

	public NetworkProfile mNetworkProfile;

	public UserProfile mUserProfile;
	
	public bool mNeedBackupCheck;

	public long mPlayerFileSize;

	public TutorialManager mTutorial;
	
	public IStageData mCurrentStage;

	public MapPageData.LEVEL_INFO mCurrentStageInfo;
	
	public bool mSlideMenuOpen;

	public bool mInputEnable;

	public bool mResetTimeCheater;
	
	public static MarketingSettings.SWRVE_MODE LocalSwrveMode;
	
	public UserSegmentManager mUsegManager = new UserSegmentManager();
	
	public string mPlayerFilePath = string.Empty;

	public readonly CDNDataDownloader mCDNDataDownloader = new CDNDataDownloader();
	
	public bool adrenoParticled;
	
	public void WinRate(int stageNumber, int stageFormatVersion, int stageRevision, string userSegment, string puzzleMode, WINRATE_WON_CONDITION isWon, int stageScore, int stageGotStars, int stageMoves, float stageTime, int continueCount, int maxCombo, Dictionary<Def.BOOSTER_KIND, int> useBooster, Dictionary<Def.TILE_KIND, int> dropPresentBox, int x_winScore, int addMoves, int dropDrops, int makeStripe, int makePop, int makeRainbow, int[] swapSp, string resultType) {
		int par = stageNumber;
		int par2 = stageFormatVersion;
		int par3 = stageRevision;
		string par4 = userSegment;
		string par5 = puzzleMode;
		int par6 = (int)isWon;
		// num identifies where the stage sits: the map number in normal play, the room, page or
		// map in a season event, and -1 in trial events or unmatched event types.
		int num = -1;
		if (this.mEventMode) {
			num = -1;
			switch (this.mEventInfo.eventBaseInfo.EventType) {
			case SeasonEventType.MISSIONMANSION:
				if (this.mPlayer.Event6SaveData != null) {
					num = this.mPlayer.Event6SaveData.LastPlayRoomID;
				}
				break;
			case SeasonEventType.DUNGEON:
				if (this.mPlayer.Event5SaveData != null) {
					num = this.mPlayer.Event5SaveData.LastPlayPage;
				}
				break;
			case SeasonEventType.TREASURE:
				if (this.mPlayer.Event3SaveData != null) {
					num = this.mPlayer.Event3SaveData.LastPlayMapNo;
				}
				break;
			case SeasonEventType.RALLY:
				if (this.mPlayer.Event2SaveData != null) {
					num = this.mPlayer.Event2SaveData.LastPlayPage;
				}
				break;
			case SeasonEventType.BINGO:
				if (this.mPlayer.EventSaveData != null) {
					num = this.mPlayer.EventSaveData.LastPlayPage;
				}
				break;
			default:
				num = -1;
				break;
			}
		} else if (this.mTrialEventMode) {
			num = -1;
		} else {
			num = this.mPlayer.MapNumber(par);
		}
		int par7 = stageMoves;
		// Play time is truncated toward zero to whole seconds.
		int par8 = (int)stageTime;
		int par9 = continueCount;
		int par10 = maxCombo;
		int par11 = stageScore;
		int par12 = stageGotStars;
		int lifeCount = this.mPlayer.LifeCount;
		int num2 = this.mPlayer.TotalStarts;
		int num3 = 0;
		// Star totals follow whichever event save data is present first in this chain, not the
		// event type used for num above. When several saves exist, the earlier one wins.
		if (this.mEventMode) {
			if (this.mPlayer.EventSaveData != null) {
				num3 = this.mPlayer.EventSaveData.GetPageTotalStar(this.mPlayer.EventSaveData.LastPlayPage);
			} else if (this.mPlayer.Event2SaveData != null) {
				// This uses num, the page or map resolved from the event type above, which is -1
				// when the event type is not RALLY.
				num3 = this.mPlayer.Event2SaveData.GetPageTotalStar(num);
			} else if (this.mPlayer.Event3SaveData != null) {
				num3 = this.mPlayer.Event3SaveData.GetMapTotalStar(this.mPlayer.Event3SaveData.LastPlayMapIndex);
			} else if (this.mPlayer.Event5SaveData != null) {
				num3 = this.mPlayer.Event5SaveData.GetPageTotalStar(this.mPlayer.Event5SaveData.LastPlayPage);
			} else if (this.mPlayer.Event6SaveData != null) {
				num3 = this.mPlayer.Event6SaveData.GetStageStarCount(this.mPlayer.Event6SaveData.LastPlayRoomID);
			}
		} else if (this.mTrialEventMode) {
			switch (this.mTrialEventInfo.eventBaseInfo.TrialType) {
			case TrialEventType.MOUNTAIN:
				num3 = this.mPlayer.TrialEventSaveData.GetTotalStar();
				break;
			case TrialEventType.SPECIALSTAGE:
				num3 = this.mPlayer.TrialEvent3SaveData.stageData.Star;
				break;
			}
		} else {
			num3 = this.mPlayer.GotMapStars(par);
		}
		int num4 = 0;
		useBooster.TryGetValue(Def.BOOSTER_KIND.WAVE, out num4);
		int num5 = 0;
		useBooster.TryGetValue(Def.BOOSTER_KIND.BOMB, out num5);
		int num6 = 0;
		useBooster.TryGetValue(Def.BOOSTER_KIND.RAINBOW, out num6);
		int num7 = 0;
		useBooster.TryGetValue(Def.BOOSTER_KIND.SELECT_ONE, out num7);
		int num8 = 0;
		useBooster.TryGetValue(Def.BOOSTER_KIND.RANDOM_THREE, out num8);
		int num9 = 0;
		useBooster.TryGetValue(Def.BOOSTER_KIND.SELECT_LINE, out num9);
		int num10 = 0;
		useBooster.TryGetValue(Def.BOOSTER_KIND.ADD_MOVES, out num10);
		int num11 = 0;
		useBooster.TryGetValue(Def.BOOSTER_KIND.FORCE_SWAP, out num11);
		// These slots are sent as zero and no booster kind is read into them.
		int num12 = 0;
		int num13 = 0;
		int num14 = 0;
		int num15 = 0;
		useBooster.TryGetValue(Def.BOOSTER_KIND.COLOR_CRUSH, out num15);
		int num16 = 0;
		useBooster.TryGetValue(Def.BOOSTER_KIND.EV6_REQUESTUP, out num16);
		// Booster counts go out as a fixed comma-separated list of thirteen values followed by
		// three empty fields. The three slots that are always zero and the trailing empty fields
		// keep the position of every other booster stable for whatever parses this string, so
		// reordering or removing entries shifts the meaning of later columns.
		string par13 = string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12},,,", new object[]
		{
			num4,
			num5,
			num6,
			num7,
			num8,
			num9,
			num10,
			num11,
			num12,
			num13,
			num14,
			num15,
			num16
		});
		int num17 = 0;
		dropPresentBox.TryGetValue(Def.TILE_KIND.PRESENTBOX0, out num17);
		int num18 = 0;
		dropPresentBox.TryGetValue(Def.TILE_KIND.PRESENTBOX1, out num18);
		int num19 = 0;
		dropPresentBox.TryGetValue(Def.TILE_KIND.PRESENTBOX2, out num19);
		int par14 = (int)DateTimeUtil.DateTimeToUnixTimeStamp(this.mPlayer.mLastLoginTime);
		int par15 = (int)DateTimeUtil.DateTimeToUnixTimeStamp(this.mOptions.GameStartTime);
		int par16 = (int)DateTimeUtil.DateTimeToUnixTimeStamp(this.mOptions.FirstPurchasedTime);
		long startupCount = this.mPlayer.StartupCount;
		long playCount = this.mPlayer.PlayCount;
		long totalWin = this.mPlayer.TotalWin;
		long totalLose = this.mPlayer.TotalLose;
		float winRate = this.mPlayer.WinRate;
		long mSpendGemInLevel = this.mPlayer.mSpendGemInLevel;
		// The per-level gem spend is read and then cleared here, so each result report carries
		// only the gems spent since the previous report. Calling WinRate twice for one stage sends
		// zero the second time.
		this.mPlayer.mSpendGemInLevel = 0;
		// Total play time is floored to whole units before sending.
		long num20 = (long)Math.Floor(this.mPlayer.TotalPlayTime);
		int selectedCompanion = this.mPlayer.SelectedCompanion;
		// -1 marks random companion selection in place of a companion index.
		if (this.mPlayer.IsRandomCompanion) {
			selectedCompanion = -1;
		}
		int par17 = dropDrops;
		// An extra stage is checked before the event and trial modes, so it takes priority even
		// when an event mode flag is set. Its report uses Event3SaveData's extraStageNo and
		// original score in place of the stage number and score.
		if (Event3SaveData.IsExtraStage()) {
			int mEventID = this.mEventId;
			int num21 = this.mPlayer.Event3SaveData.extraStageNo;
			int origineScore = this.mPlayer.Event3SaveData.origineScore;
			ServerCram.ExtraWinRate(par, num21, mEventID, par2, par3, par4, par5, par6, num, origineScore, par7, par8, par9, par10, lifeCount, num3, num2, par13, par14, par15, par16, startupCount, playCount, totalWin, totalLose, winRate, mSpendGemInLevel, num20, selectedCompanion, par17, resultType, null);
			// swapSp is indexed 0 through 5, so every caller must pass an array of at least six
			// elements.
			ServerCram.ExtraWinDetail(num21, mEventID, par5, par6, num, par11, par12, par7, par8, par9, par10, mSpendGemInLevel, par17, makeStripe, makePop, makeRainbow, swapSp[0], swapSp[1], swapSp[2], swapSp[3], swapSp[4], swapSp[5], this.GetPuzzleRecord_PieceCount(Def.TILE_KIND.COLOR0), this.GetPuzzleRecord_PieceCount(Def.TILE_KIND.COLOR1), this.GetPuzzleRecord_PieceCount(Def.TILE_KIND.COLOR2), this.GetPuzzleRecord_PieceCount(Def.TILE_KIND.COLOR3), this.GetPuzzleRecord_PieceCount(Def.TILE_KIND.COLOR4), this.GetPuzzleRecord_PieceCount(Def.TILE_KIND.COLOR5), resultType, null);
		} else if (this.mEventMode) {
			int mEventID2 = this.mEventId;
			ServerCram.EventWinRate(par, mEventID2, par2, par3, par4, par5, par6, num, par11, par12, par7, par8, par9, par10, lifeCount, num3, num2, par13, num19, par14, par15, par16, startupCount, playCount, totalWin, totalLose, winRate, mSpendGemInLevel, num20, selectedCompanion, par17, resultType, null);
			ServerCram.EventWinDetail(par, mEventID2, par5, par6, num, par11, par12, par7, par8, par9, par10, mSpendGemInLevel, par17, makeStripe, makePop, makeRainbow, swapSp[0], swapSp[1], swapSp[2], swapSp[3], swapSp[4], swapSp[5], this.GetPuzzleRecord_PieceCount(Def.TILE_KIND.COLOR0), this.GetPuzzleRecord_PieceCount(Def.TILE_KIND.COLOR1), this.GetPuzzleRecord_PieceCount(Def.TILE_KIND.COLOR2), this.GetPuzzleRecord_PieceCount(Def.TILE_KIND.COLOR3), this.GetPuzzleRecord_PieceCount(Def.TILE_KIND.COLOR4), this.GetPuzzleRecord_PieceCount(Def.TILE_KIND.COLOR5), resultType, null);
		} else if (this.mTrialEventMode) {
			int mEventID3 = this.mEventId;
			// Trial reports replace the player-wide win, lose and rate figures with the trial
			// save's own figures. The challenge count, goal count and play count stay zero for
			// trial types other than MOUNTAIN and PLANETTOUR.
			int num22 = 0;
			int num23 = 0;
			int num24 = 0;
			if (this.mTrialEventInfo.eventBaseInfo.TrialType == TrialEventType.MOUNTAIN) {
				num22 = this.mPlayer.TrialEventSaveData.ChallengeLifeCount;
				num24 = (int)this.mPlayer.TrialEventSaveData.PlayCount;
				totalWin = this.mPlayer.TrialEventSaveData.TotalWin;
				totalLose = this.mPlayer.TrialEventSaveData.TotalLose;
				winRate = this.mPlayer.TrialEventSaveData.WinRate;
			} else if (this.mTrialEventInfo.eventBaseInfo.TrialType == TrialEventType.PLANETTOUR) {
				num22 = this.mPlayer.TrialEvent4SaveData.ChallengeNum;
				num23 = this.mPlayer.TrialEvent4SaveData.GoalCount;
				totalWin = this.mPlayer.TrialEvent4SaveData.TotalWin;
				totalLose = this.mPlayer.TrialEvent4SaveData.TotalLose;
				// PLANETTOUR keeps no play count of its own, so it is derived from wins plus
				// losses.
				num24 = (int)(totalWin + totalLose);
				winRate = this.mPlayer.TrialEvent4SaveData.GetWinRate();
			}
			ServerCram.TrialWinRate(par, mEventID3, par2, par3, par4, par5, par6, num22, num23, num24, par11, par12, par7, par8, par9, par10, lifeCount, num2, par13, par14, par15, par16, startupCount, playCount, totalWin, totalLose, winRate, mSpendGemInLevel, num20, selectedCompanion, par17, this.mPlayer.GetIntervalDay(), resultType, null);
			ServerCram.TrialWinDetail(par, mEventID3, par5, par6, num, par11, par12, par7, par8, par9, par10, mSpendGemInLevel, par17, makeStripe, makePop, makeRainbow, swapSp[0], swapSp[1], swapSp[2], swapSp[3], swapSp[4], swapSp[5], this.GetPuzzleRecord_PieceCount(Def.TILE_KIND.COLOR0), this.GetPuzzleRecord_PieceCount(Def.TILE_KIND.COLOR1), this.GetPuzzleRecord_PieceCount(Def.TILE_KIND.COLOR2), this.GetPuzzleRecord_PieceCount(Def.TILE_KIND.COLOR3), this.GetPuzzleRecord_PieceCount(Def.TILE_KIND.COLOR4), this.GetPuzzleRecord_PieceCount(Def.TILE_KIND.COLOR5), resultType, null);
		} else {
			// Normal stages send 0 as the event id. Only normal stages report the first two
			// present-box drop counts, while season events report only the third.
			ServerCram.WinRate(par, 0, par2, par3, par4, par5, par6, num, par11, par12, par7, par8, par9, par10, lifeCount, num3, num2, par13, num17, num18, par14, par15, par16, startupCount, playCount, totalWin, totalLose, winRate, mSpendGemInLevel, num20, selectedCompanion, par17, resultType, null);
			ServerCram.WinDetail(par, 0, par5, par6, num, par11, par12, par7, par8, par9, par10, mSpendGemInLevel, par17, makeStripe, makePop, makeRainbow, swapSp[0], swapSp[1], swapSp[2], swapSp[3], swapSp[4], swapSp[5], this.GetPuzzleRecord_PieceCount(Def.TILE_KIND.COLOR0), this.GetPuzzleRecord_PieceCount(Def.TILE_KIND.COLOR1), this.GetPuzzleRecord_PieceCount(Def.TILE_KIND.COLOR2), this.GetPuzzleRecord_PieceCount(Def.TILE_KIND.COLOR3), this.GetPuzzleRecord_PieceCount(Def.TILE_KIND.COLOR4), this.GetPuzzleRecord_PieceCount(Def.TILE_KIND.COLOR5), resultType, null);
		}
	}
	
	public void SendUseBooster(int stageNumber, Def.STAGE_WIN_CONDITION winCondition, int sts_count, int curScore, int curStars, int remainMoves, float remainTime, int continueCount, int amount, Def.BOOSTER_KIND kind, Def.USE_BOOSTER_USE_TYPE use_type) {
		int par = stageNumber;
		int par2 = (int)winCondition;
		int par3 = sts_count;
		int par4 = curScore;
		int par5 = curStars;
		int par6 = remainMoves;
		float par7 = remainTime;
		int par8 = continueCount;
		int par9 = amount;
		int par10 = (int)kind;
		int par11 = (int)use_type;
		string cramBoosterString = this.GetCramBoosterString();
		int lifeCount = this.mPlayer.LifeCount;
		int par12 = 0;
		int par13 = 0;
		int par14 = 0;
		int par15 = 0;
		if (this.mEventMode) {
			par12 = this.mEventId;
			// The category code is offset by mode: 100 plus the season event type, 200 plus the
			// trial type, and 0 for normal play, so the two enum ranges do not collide as long as
			// each stays below 100.
			par15 = 100 + (int)this.mEventInfo.eventBaseInfo.EventType;
		} else if (this.mTrialEventMode) {
			par12 = this.mEventId;
			par15 = 200 + (int)this.mTrialEventInfo.eventBaseInfo.TrialType;
			// The challenge life count and play count are filled only for the mountain trial with
			// save data present, and stay zero otherwise.
			if (this.mTrialMountainMode && this.mPlayer.TrialEventSaveData != null) {
				par13 = this.mPlayer.TrialEventSaveData.ChallengeLifeCount;
				par14 = (int)this.mPlayer.TrialEventSaveData.PlayCount;
			}
		}
		ServerCram.UseBooster(par12, par, par2, par3, par4, par5, par6, par7, par8, par13, par14, par9, par15, par11, par10, cramBoosterString, lifeCount, null);
	}
	
	public void AddGiftLocal(GiftItem item, Def.ITEM_GET_KIND getKind = Def.ITEM_GET_KIND.UNDEFINED) {
		// Only gem-like gifts are tagged with an acquisition source: MC, MEDAL and ITEM kinds 2
		// and 5. All other gifts are added untagged.
		if (item.GiftKind == GiftKind.MC || 
		    item.GiftKind == GiftKind.MEDAL ||
		    (item.GiftKind == GiftKind.ITEM && 
		     (item.ItemKind == 2 ||
		      item.ItemKind == 5))) {
			// Local gifts carry no source event, so 0 is passed where AddGiftEvent passes its
			// eventID.
			item.SetGetGemInfo(getKind, 0, this.mPlayer.CurrentEventID, this.mPlayer.CurrentLevel);
		}
		this.mPlayer.AddGift(item);
	}
	
	public void AddGiftEvent(GiftItem item, Def.ITEM_GET_KIND getKind, int eventID) {
		if (item.GiftKind == GiftKind.MC || 
		    item.GiftKind == GiftKind.MEDAL ||
		    (item.GiftKind == GiftKind.ITEM && 
		     (item.ItemKind == 2 ||
		      item.ItemKind == 5))) {
			item.SetGetGemInfo(getKind, eventID, this.mPlayer.CurrentEventID, this.mPlayer.CurrentLevel);
		}
		this.mPlayer.AddGift(item);
	}
	
	public void AddGiftServer(GiftItem item, Server.GetGiftKind serverGiftKind) {
		if (item.GiftKind == GiftKind.MC || 
		    item.GiftKind == GiftKind.MEDAL ||
		    (item.GiftKind == GiftKind.ITEM && 
		     (item.ItemKind == 2 ||
		      item.ItemKind == 5))) {
			// Server gift kinds outside SUPPORT, CAMPAIGN and REWARD are tagged UNDEFINED. They
			// are still tagged and added, not rejected.
			Def.ITEM_GET_KIND kind = Def.ITEM_GET_KIND.UNDEFINED;
			switch (serverGiftKind) {
			case Server.GetGiftKind.SUPPORT:
				kind = Def.ITEM_GET_KIND.SUPPORT;
				break;
			case Server.GetGiftKind.CAMPAIGN:
				kind = Def.ITEM_GET_KIND.PRESENTCODE;
				break;
			case Server.GetGiftKind.REWARD:
				kind = Def.ITEM_GET_KIND.REWARD;
				break;
			}
			item.SetGetGemInfo(kind, 0, this.mPlayer.CurrentEventID, this.mPlayer.CurrentLevel);
		}
		this.mPlayer.AddGift(item);
	}
	
	public void AddGiftRanking(GiftItem item, Def.ITEM_GET_KIND getKind, string rankingID) {
		// Unlike the other AddGift methods, only MC gifts are tagged here, and they also record
		// the ranking id as their campaign id.
		if (item.GiftKind == GiftKind.MC) {
			item.SetGetGemInfo(getKind, 0, this.mPlayer.CurrentEventID, this.mPlayer.CurrentLevel);
			item.CampeignID = rankingID;
		}
		this.mPlayer.AddGift(item);
	}
	
	public void CramSpendGem(Def.GEM_SPEND_KIND kind, int mc, int price, int evntID = 0) {
		int mCAmount = 0;
		int chargeAmount = 0;
		// Splits the price between held MC and the charged remainder. With mc 30 and price 50, the
		// split is 30 MC and 20 charged. With mc 80 and price 50, it is 50 MC and 0 charged. mc
		// equal to the price takes the else branch and also charges 0.
		if (mc > price) {
			mCAmount = price;
		} else {
			mCAmount = mc;
			chargeAmount = price - mCAmount;
		}
		int platLevel = this.mPlayer.CurrentLevel;
		// An extra treasure stage reports its extra stage number as the level in place of the
		// current level.
		if (this.mTresureEventMode && Event3SaveData.IsExtraStage()) {
			platLevel = this.mPlayer.Event3SaveData.extraStageNo;
		}
		ServerCram.SpendGem((int)kind, mCAmount, chargeAmount, evntID, this.mPlayer.CurrentEventID, platLevel, this.mPlayer.mPurchaseSegment, this.mPlayer.mPurchaseAmount, this.mPlayer.mPurchaseArppu, this.mPlayer.mTotalPurchaseAmount, this.mPlayer.mMonthlyPurchaseSegment, this.mPlayer.mMonthlyPurchaseAmount, null);
	}
	
	public void CramSpendGemBooster(Def.BOOSTER_KIND kind, int mc, int price, int evntID, int place = 0) {
		// Booster kinds not listed, including RANDOM_THREE, are reported as UNDEFINED rather than
		// skipped.
		Def.GEM_SPEND_KIND kind2 = Def.GEM_SPEND_KIND.UNDEFINED;
		switch (kind) {
		case Def.BOOSTER_KIND.WAVE:
			kind2 = Def.GEM_SPEND_KIND.BOOSTER_STRIPE;
			break;
		case Def.BOOSTER_KIND.BOMB:
			kind2 = Def.GEM_SPEND_KIND.BOOSTER_POPPING;
			break;
		case Def.BOOSTER_KIND.RAINBOW:
			kind2 = Def.GEM_SPEND_KIND.BOOSTER_RAINBOW;
			break;
		case Def.BOOSTER_KIND.SELECT_ONE:
			kind2 = Def.GEM_SPEND_KIND.BOOSTER_KICK;
			break;
		case Def.BOOSTER_KIND.SELECT_LINE:
			kind2 = Def.GEM_SPEND_KIND.BOOSTER_NICESHOT;
			break;
		case Def.BOOSTER_KIND.ADD_MOVES:
			kind2 = Def.GEM_SPEND_KIND.BOOSTER_WOODSTOCKPLUS;
			break;
		case Def.BOOSTER_KIND.FORCE_SWAP:
			kind2 = Def.GEM_SPEND_KIND.BOOSTER_CHANGE;
			break;
		case Def.BOOSTER_KIND.MP_POINTUP2:
			kind2 = Def.GEM_SPEND_KIND.BOOSTER_PUP_2;
			break;
		case Def.BOOSTER_KIND.MP_POINTUP3:
			kind2 = Def.GEM_SPEND_KIND.BOOSTER_PUP_3;
			break;
		case Def.BOOSTER_KIND.MP_POINTUP5:
			kind2 = Def.GEM_SPEND_KIND.BOOSTER_PUP_5;
			break;
		case Def.BOOSTER_KIND.COLOR_CRUSH:
			kind2 = Def.GEM_SPEND_KIND.BOOSTER_COLORCRUSH;
			break;
		case Def.BOOSTER_KIND.EV6_REQUESTUP:
			// Place 0, which is the default, and place 8 count as a pre-play purchase. Every other
			// place counts as an in-play purchase.
			if (place == 0 || place == 8) {
				kind2 = Def.GEM_SPEND_KIND.BOOSTER_PRE_REQUEST_UP;
			} else {
				kind2 = Def.GEM_SPEND_KIND.BOOSTER_PLAY_REQUEST_UP;
			}
			break;
		}
		this.CramSpendGem(kind2, mc, price, evntID);
	}
	
	private UISprite mInputMaskSprite;
	
	private bool _isLoading;
	
	private Action<bool> mDidGetGameInfoEvent;
	
	private bool mIsGetGameInfoNeedEvent;

	private bool mIsGetGameInfoNeedTrial;

	private bool mIsGetGameInfoNeedMedal;
	
	private PCOSaleEntry mPCOSaleEntryCache;
	
	private const float CONNECTING_DELAY = 0.5f;

	public int DebugPuzzleLayout;
	
	private List<MyFriend> mLastCheckHeartSendableFriends;
	
	private const int cDEFAULT_OPEN_ROADBLOCK_SECOND = 7200;
	
	private readonly float TipsViewLowerSconds = 2f;
	
	private readonly float TipsViewMaxSconds = 8f;

	public List<MapAccessoryData> mAccessoryData = new List<MapAccessoryData>();

	public List<MapPageData> mMapPageData = new List<MapPageData>();

	public List<CompanionData> mCompanionData = new List<CompanionData>();

	public List<MPWoodStockData> mMPWoodStockData = new List<MPWoodStockData>();

	public List<SkinData> mSkinData = new List<SkinData>();

	public List<TileData> mTileData = new List<TileData>();

	private Dictionary<SeasonEventType, List<EventThemeData>> mEventThemeData = new Dictionary<SeasonEventType, List<EventThemeData>>();

	public List<LotteryReward> mLotteryRewardData = new List<LotteryReward>();
	
	private List<MessageCardData> mMessageCardData = new List<MessageCardData>();
	
	private List<MessageCardURLData> mMessageCardURLData;
	
	private List<PlanetCompleteRewardData> mPlanetCompleteRewardData = new List<PlanetCompleteRewardData>();
	
	private List<Wallpaper> mWallpaperDatas = new List<Wallpaper>(0);
	
	private List<ComicData> mComicDatas = new List<ComicData>(0);
	
	public Dictionary<int, SPComicInfoData> mSPComicInfoDatas = new Dictionary<int, SPComicInfoData>();
	
	public Dictionary<Def.TIPS_TYPE, List<TipsData>> mTipsDatas = new Dictionary<Def.TIPS_TYPE, List<TipsData>>();
	
	private List<TipsData> mTipsAllDatas = new List<TipsData>(0);
	
	private List<TipsCharacterData> mTipsCharacterDatas = new List<TipsCharacterData>(0);
	
	public Dictionary<Def.RULE_TYPE, List<RuleData>> mRuleDatas = new Dictionary<Def.RULE_TYPE, List<RuleData>>();

	public List<TrialEventBadgeData> mTrialEventBadgeData = new List<TrialEventBadgeData>();
	
	public AkiraEngine mGalreroEngine = new AkiraEngine();
	
	public string GetUserSegment()
	{
		// "1" is the segment reported when no network profile or segment is available.
		return this.GetUserSegment("1");
	}

	public string GetUserSegment(string defaultValue)
	{
		string result = defaultValue;
		// A null profile and an empty segment both fall back to defaultValue.
		if (this.mNetworkProfile == null)
		{
			return result;
		}
		if (!string.IsNullOrEmpty(this.mNetworkProfile.useg))
		{
			result = this.mNetworkProfile.useg;
		}
		return result;
	}
	
	/// <summary>
	/// Packs companion unlock flags four per hex digit, companion index l+m setting bit m of its
	/// group. Later groups are prepended, so the highest indices come first in the string. Example:
	/// 8 companions with indices 0, 1 and 5 unlocked give groups 0x3 and 0x2, producing "23". The
	/// loop runs to data.Count rounded up to a multiple of 4, so IsUnlock is also asked about
	/// indices past the last entry. An empty list gives an empty string.
	/// </summary>
	public static string ConvertCompanionIdToHexString(List<CompanionData> data, PlayerCompanion companion)
	{
		string text = string.Empty;

		int num2;
		for (int l = 0; l < data.Count; l += 4)
		{
			num2 = 0;
			for (int m = 0; m < 4; m++)
			{
				if (companion.IsUnlock(l + m))
				{
					num2 |= 1 << m;
				}
			}
			// "X" drops leading zeros, but num2 never exceeds 15, so each group always yields
			// exactly one hex digit, including "0" for an all-locked group.
			text = num2.ToString("X") + text;
		}
		return text;
	}
	
	public void PlayStage(int tgt_stage, int play_time, int last_stage, int last_time, int sts_count, int sts_time, int cur_stage, int heart, int stars)
	{
		if (this.mEventMode)
		{
			int eventId = this.mEventId;
			ServerCram.EventPlayStage(tgt_stage, eventId, play_time, last_stage, last_time, sts_count, sts_time, cur_stage, heart, stars, null);
		}
		else if (this.mTrialEventMode)
		{
			int eventId = this.mEventId;
			int num = 0;
			int num2 = 0;
			// Trial types other than MOUNTAIN report zero for the challenge life count and play
			// count.
			if (this.mTrialEventInfo.eventBaseInfo.TrialType == TrialEventType.MOUNTAIN)
			{
				num = this.mPlayer.TrialEventSaveData.ChallengeLifeCount;
				num2 = (int)this.mPlayer.TrialEventSaveData.PlayCount;
			}
			ServerCram.TrialPlayStage(tgt_stage, eventId, num, num2, play_time, last_stage, last_time, sts_count, sts_time, cur_stage, heart, stars, null);
		}
		else
		{
			ServerCram.PlayStage(tgt_stage, play_time, last_stage, last_time, sts_count, sts_time, cur_stage, heart, stars, null);
			// A stamp bonus play is reported only for normal-mode stages beyond the last cleared
			// stamp level while the stamp card is incomplete. Event and trial plays never report
			// it.
			if (this.mStampBonusMode && this.mPlayer.StampBonusSaveData != null && !this.mPlayer.StampBonusSaveData.IsStampCompleted && this.mPlayer.StampBonusSaveData.LastClearLevel < tgt_stage)
			{
				ServerCram.StampBonusPlayStage(this.mPlayer.StampBonusSaveData.ID, tgt_stage, this.mPlayer.StampBonusSaveData.LastPlayLevelCount, this.mPlayer.StampBonusSaveData.StartLevel, null);
			}
		}
	}
}
