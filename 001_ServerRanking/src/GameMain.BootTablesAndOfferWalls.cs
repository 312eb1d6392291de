using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// GameMain's play modes, boot steps, tables read from Resources, permissions, daily campaigns and offer walls.
public partial class GameMain
{
	public enum OfferWallKind
	{
		ANY,
		NOAH,
		ADWAYS,
		CAREWARD,
	}

	public enum AdvertiseOfferWallKind
	{
		ANY,
		LOSE_DIALOG_GIVEUP,
	}

	// TransferMode values (server "trans_mode"); 0 allows every transfer.
	public static class TRANSFER_MODE
	{
		public const int ALL_ALLOW = 0;
		public const int DENY_STRADDLE_OS = 1;
		public const int DENY_ANDROID_TO_IOS = 2;
		public const int DENY_IOS_TO_ANDROID = 3;
	}

	public class ResourceDownloadInfo
	{
		public List<BIJDLData> DLList = new List<BIJDLData>();
		public List<AssetBundleInfo> AssetBundleList = new List<AssetBundleInfo>();
	}

	// The play modes follow the info set when an event / trial / stamp bonus is entered.
	public bool mEventMode { get { return mEventInfo != null; } }
	public bool mTrialEventMode { get { return mTrialEventInfo != null; } }
	public bool mStampBonusMode { get { return mStampBonusInfo != null; } }

	public static bool IsServerSaving { get { return TransferPlayerData.IsServerSaving; } }

	public float mGameSpeedMultiple { get { return Def.GameSpeedTbl[(int)mGameSpeed]; } }
	public bool mIsPhotonRndPlayerNameOnceCanceled;
	public bool mColorModifyMode;
	public int mDebugForceScore = -1;
	public bool mDebugForceClear;

	// Boot steps, one a frame (BootLoadProc). A step that sends a request sets init_step_wait;
	// the reply handler clears it, and the step is not run again. Returns true once all is loaded.
	private int mInitStepRun = -1;
	private bool InitGameStep(int step)
	{
		if (init_step_wait || step == mInitStepRun) return false;
		mInitStepRun = step;
		switch (step)
		{
		case 0:
			LoadOptions(IsCanBootApp);
			LoadMetadata(IsCanBootApp);
			break;
		case 1:
			LoadMapPageData();
			LoadCompanionData();
			LoadAccessoryData();
			LoadTileData();
			LoadEventThemeData();
			LoadMessageCardData();
			LoadComicData();
			LoadLotteryRewardData();
			LoadWallpaperData();
			LoadMPWoodStockData();
			LoadSkinData();
			LoadTrialBadgeData();
			LoadRuleData();
			LoadLocalMusicDLFileList();
			break;
		case 2:
			InitNetwork();
			InitSocialPlugin();
			break;
		case 3:
			LoadPlayerData(IsCanBootApp);
			PurchaseManager.LoadPurchaseData(IsCanBootApp);
			mTutorial = new TutorialManager(this);
			break;
		case 4:
			InitMarketing();
			InitOfferWalls();
			InitPurchase();
			mAdManger = GameObject.Find("AdManager") != null ? AdManager.Instance : null;
			break;
		case 5:
			Server_DLFilelistCheck();
			init_step_wait = Server_GetEntry();
			break;
		case 6:
			init_step_wait = Server_RegisterToJive();
			break;
		case 7:
			Server_GetEventSchedule();
			break;
		default:
			IsPlayable = true;
			return true;
		}
		return false;
	}

	private static void ReadTable(string name, Action<JALTAROBinaryReader> read)
	{
		if (Resources.Load(name) == null) return;
		try
		{
			using (JALTAROResourceBinaryReader r = new JALTAROResourceBinaryReader(name)) read(r);
		}
		catch (Exception e)
		{
			JALTAROLog.W("Could not read " + name, e);
		}
	}

	// Companion table (the device build got it with its downloaded data; GameMain.LoadCompanionDatasFromDLC is empty):
	// Data/CompanionData, a short count then CompanionData records.
	public void LoadCompanionData()
	{
		ReadRecords("Data/CompanionData", mCompanionData, (c, r) => c.deserialize(r));
	}

	// Accessory table (also downloaded data on the device): Data/AccessoryData, a short count then MapAccessoryData records; entry 0 stands for "none".
	public void LoadAccessoryData()
	{
		ReadRecords("Data/AccessoryData", mAccessoryData, (a, r) => a.deserialize((JALTAROResourceBinaryReader)r));
	}

	// Tile table: Data/TileData, a short count then TileData records, one a TILE_KIND in its order.
	public void LoadTileData()
	{
		mTileData.Clear();
		ReadRecords("Data/TileData", mTileData, (t, r) => t.deserialize(r));
	}

	// The race's woodstocks that a player picks (MPWoodStockIndex): Data/MPWoodStockData.
	public void LoadMPWoodStockData()
	{
		ReadRecords("Data/MPWoodStockData", mMPWoodStockData, (w, r) => w.deserialize(r));
	}

	// Board skins (mSkinIndex: the player's SelectedSkin or an event's SkinId): Data/SkinData.
	public void LoadSkinData()
	{
		ReadRecords("Data/SkinData", mSkinData, (k, r) => k.deserialize(r));
	}

	// A table of a short count, then the records.
	private static void ReadRecords<T>(string name, List<T> into, Action<T, JALTAROBinaryReader> read) where T : new()
	{
		ReadTable(name, r => {
			for (int n = r.ReadShort(), i = 0; i < n; i++)
			{
				T record = new T();
				read(record, r);
				into.Add(record);
			}
		});
	}

	// Season event themes (the art folder of each theme id): Data/EventTheme/<SeasonEventType>, one EventThemeData list a type.
	public void LoadEventThemeData()
	{
		foreach (SeasonEventType type in Enum.GetValues(typeof(SeasonEventType)))
		{
			ReadTable("Data/EventTheme/" + type, r => mEventThemeData[type] = EventThemeData.ReadFrom(r));
		}
	}

	// Message cards that gifts name by ID: Data/MessageCardData; each card's story is Data/MessageCardStory/CARD_<StoryID>.
	public void LoadMessageCardData()
	{
		ReadTable("Data/MessageCardData", r => mMessageCardData = MessageCardData.ReadFrom(r));
	}

	// The comics' komas: Data/ComicData, a JSON list of ComicData.
	public void LoadComicData()
	{
		TextAsset text = Resources.Load("Data/ComicData") as TextAsset;
		if (text != null)
		{
			new MiniJSONSerializer(null).Populate(ref mComicDatas, text.text);
		}
	}

	// The login lottery's prizes and their odds by segment: Data/LotteryReward.
	public void LoadLotteryRewardData()
	{
		ReadTable("Data/LotteryReward", r => mLotteryRewardData = LotteryReward.ReadFrom(r));
	}

	// Wallpapers (the image each names on the content edge, with its sizes): Data/Wallpaper.
	public void LoadWallpaperData()
	{
		ReadTable("Data/Wallpaper", r => mWallpaperDatas = Wallpaper.ReadFrom(r));
	}

	// The rules the pause dialog and the level info show (Data/RuleData): win conditions and gimmicks by their names.
	public void LoadRuleData()
	{
		ReadTable("Data/RuleData", r => {
			foreach (RuleData rule in RuleData.ReadFrom(r))
			{
				if (!mRuleDatas.ContainsKey((Def.RULE_TYPE)rule.Kind)) mRuleDatas[(Def.RULE_TYPE)rule.Kind] = new List<RuleData>();
				mRuleDatas[(Def.RULE_TYPE)rule.Kind].Add(rule);
			}
		});
	}

	// Tips for the loading screen: Data/Tips (kind 1 gimmick, 2 win condition, 5 boot, others general) and Data/TipsCharacter.
	public void LoadTipsData()
	{
		mTipsDatas.Clear();
		ReadTable("Data/Tips", r => mTipsAllDatas = TipsData.ReadFrom(r));
		ReadTable("Data/TipsCharacter", r => mTipsCharacterDatas = TipsCharacterData.ReadFrom(r));
		foreach (TipsData t in mTipsAllDatas)
		{
			Def.TIPS_TYPE type = t.Kind == 1 ? Def.TIPS_TYPE.GIMMICK : t.Kind == 2 ? Def.TIPS_TYPE.WIN_CONDITION : t.Kind == TipsData.KindT.BOOT ? Def.TIPS_TYPE.STARTUP : Def.TIPS_TYPE.GENERAL;
			if (!mTipsDatas.ContainsKey(type)) mTipsDatas[type] = new List<TipsData>();
			mTipsDatas[type].Add(t);
		}
	}

	// The device's answer for a runtime permission (PermissionResultJSON), and whether it would explain a request.
	private IEnumerator CheckPermission(string permission, Action<bool, bool> result)
	{
		PermissionResultJSON answer = new PermissionResultJSON();
		new MiniJSONSerializer(null).Populate(ref answer, JALTAROUnity.checkPermission(permission));
		result(answer.result, JALTAROUnity.shouldShowRequestPermissionRationale(permission));
		yield break;
	}
	private IEnumerator CheckPermission_READ_PHONE_STATE(Action<bool, bool> result) { return CheckPermission("android.permission.READ_PHONE_STATE", result); }
	private IEnumerator CheckPermission_GET_ACCOUNTS(Action<bool, bool> result) { return CheckPermission("android.permission.GET_ACCOUNTS", result); }
	private IEnumerator CheckPermission_WRITE_EXTERNAL_STORAGE(Action<bool, bool> result) { return CheckPermission("android.permission.WRITE_EXTERNAL_STORAGE", result); }

	// Campaign entries of today's game info, while open.
	public DailyCampaignEntry GetDailyCampaignFreeRB()
	{
		return OpenCampaign(EventInfo != null && EventInfo.DailyCampaign != null ? EventInfo.DailyCampaign.FreeRB : null, true);
	}

	public DailyCampaignEntry GetDailyCampaignStampBonus(bool enableCheck)
	{
		return OpenCampaign(EventInfo != null && EventInfo.DailyCampaign != null ? EventInfo.DailyCampaign.StampBonus : null, enableCheck);
	}

	private DailyCampaignEntry OpenCampaign(DailyCampaignEntry e, bool enableCheck)
	{
		return e != null && (!enableCheck || e.IsEnableCampaign(GetFastTime(true))) ? e : null;
	}

	public void ResetPlayerData(bool complete)
	{
		CreateNewPlayerData(true);
		if (complete)
		{
			mOptions = global::Options.CreateForNewPlayer();
			SaveOptions();
		}
	}

	// Offer walls: Noah's (its handler object, made when first asked; its SDK says whether it offers anything), and
	// Adways' (BIJOWAPPD) and CAReward's (BIJOWCAR), made with marketing at boot, each offering when its set-up (Init) succeeded.
	public bool FreeRewardingSucceed { get; set; }
	private BIJOWAPPD mOfferAdways;
	private BIJOWCAR mOfferCAReward;
	private bool mOfferAdwaysReady;
	private bool mOfferCARewardReady;

	private void InitOfferWalls()
	{
		mOfferAdways = new BIJOWAPPD();
		mOfferAdwaysReady = mOfferAdways.Init();
		mOfferCAReward = new BIJOWCAR();
		mOfferCARewardReady = mOfferCAReward.Init();
	}

	private BRABETIAOfferWall GetOfferWall(OfferWallKind kind)
	{
		return kind == OfferWallKind.ADWAYS ? (BRABETIAOfferWall)mOfferAdways : kind == OfferWallKind.CAREWARD ? mOfferCAReward : null;
	}

	public bool IsOfferEnabled(OfferWallKind kind)
	{
		switch (kind)
		{
		case OfferWallKind.ANY:
			return IsOfferEnabled(OfferWallKind.NOAH) || IsOfferEnabled(OfferWallKind.ADWAYS) || IsOfferEnabled(OfferWallKind.CAREWARD);
		case OfferWallKind.NOAH:
			return JALTARONoahHandler.Instance.OfferEnabled;
		case OfferWallKind.ADWAYS:
			return mOfferAdwaysReady;
		default:
			return mOfferCARewardReady;
		}
	}

	public bool OpenOffer(OfferWallKind kind)
	{
		BRABETIAOfferWall wall = GetOfferWall(kind);
		return kind == OfferWallKind.NOAH ? JALTARONoahHandler.Instance.OpenOffer() : wall != null && wall.OpenOffer();
	}

	public bool IsOfferShowing(OfferWallKind kind)
	{
		BRABETIAOfferWall wall = GetOfferWall(kind);
		return kind == OfferWallKind.NOAH ? JALTARONoahHandler.Instance.IsOffering : wall != null && wall.IsOfferWallOpend;
	}

	// Only Noah hands its rewards back after the wall closes.
	public bool WaitBackFromRewarding(OfferWallKind kind)
	{
		return kind == OfferWallKind.NOAH && JALTARONoahHandler.Instance.IsRewarding;
	}

	public bool CheckAndShowRewardNotice(OfferWallKind kind)
	{
		return (kind == OfferWallKind.NOAH || kind == OfferWallKind.ANY) && JALTARONoahHandler.Instance.ShowRewardNotice();
	}

	// A wall that was open is closed when the app comes back from it.
	private void HandleOfferWallPause(bool pauseStatus)
	{
		if (mOfferAdways != null) mOfferAdways.HandleApplicationPause(pauseStatus);
		if (mOfferCAReward != null) mOfferCAReward.HandleApplicationPause(pauseStatus);
	}
}
