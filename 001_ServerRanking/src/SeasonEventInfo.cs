/*
 * Describes one seasonal event: shared base info with name, texts, and start and end times, plus
 * one data section for each event kind. ConvertRawData builds an instance by decompressing a gzip
 * payload into JSON and populating a fresh object, then takes the ID, times and icon from a source
 * instance. IsEnableSeasonEvent and IsLastDaySessionEvent test a moment against the event's
 * window. Each Get...DialogInfo method copies the shared header fields, plus a reward table keyed
 * by ID, into a dialog object for its kind, and CompareTo orders events by start epoch.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using System.Reflection;

/// <summary>
/// イベントスクリプトテーブル(SPイベント)
/// </summary>
public class SeasonEventInfo : BaseEventData<SeasonEventInfo>, IComparable
{
	///<summary>
	/// コンストラクタ
	///</summary>
	public SeasonEventInfo()
	{
		ID = 0;
		mMissionMansionBaseInfo = new MissionMansionBaseInfo();
		mMissionMansionHouseInfo = new MissionMansionHouseInfo();
		mMissionMansionRoomInfo = new List<MissionMansionRoomInfo>();
		mMissionMansionMissionInfo = new List<MissionMansionMissionInfo>();
		mMissionMansionStageInfo = new List<MissionMansionStageInfo>();
		mMissionMansionRewardInfo = new MissionMansionRewardInfo();
		mMissionMansionSnoopyInfo = new List<MissionMansionSnoopyInfo>();
		mMissionMansionScenarioInfo = new List<MissionMansionScenarioInfo>();

		eventBaseInfo = new EventBaseInfo();
		bingoSheetInfo = new List<BingoSheetInfo>();
		LineRewardList = new List<LineRewardInfo>();
		StarRewardList = new List<StarRewardInfo>();
		
		mapInfo = new List<MapInfo>();
		
		rewardTable = new List<E2RewardData>();
		
		treasureInfo = new TreasureEventInfo();

		collaboInfo = new CollaboInfo();

		multiPlayInfo = new List<MPMapInfo>();
		mpRewardInfoList = new List<MPRewardInfo>();

		// ダンジョン
		this.DungeonMapInfo = new List<DungeonMapInfo>(8);
		this.DungeonMap = new List<DungeonMap>(8);
		this.DungeonWallpaperInfo = new DungeonWallpaperInfo();
		this.DungeonReward = new DungeonReward();
	}
	
	/// <summary>
	/// イベントID
	/// </summary>
	public int ID {get; set; }
	/// <summary>
	/// シーズンイベント基本情報
	/// </summary>
	public EventBaseInfo eventBaseInfo{get; set;} 							// シーズンイベント基本情報
	/// <summary>
	/// シーズンイベント情報１（ビンゴ）
	/// </summary>
	public List<BingoSheetInfo> 		bingoSheetInfo{get; set;}			// シーズンイベント情報１		
	/// <summary>
	/// シーズンイベント情報１（ビンゴ）ライン報酬
	/// </summary>
	public List<LineRewardInfo> 		LineRewardList{get; set;}			// シーズンイベント情報１（ビンゴ）ライン報酬
	/// <summary>
	/// シーズンイベント情報１（ビンゴ）ビンゴ報酬
	/// </summary>
	public List<StarRewardInfo> 		StarRewardList{get; set;}			// シーズンイベント報酬情報１（ビンゴ）ビンゴ報酬
	/// <summary>
	/// シーズンイベント情報２（すごろく）
	/// </summary>
	public List<MapInfo>				mapInfo{get; set;}					// シーズンイベント情報２
	/// <summary>
	/// シーズンイベント報酬情報テーブル
	/// </summary>
	public List<E2RewardData> 			rewardTable{get; set;}				// シーズンイベント報酬情報テーブル
	/// <summary>
	/// シーズンイベント情報３（神社）
	/// </summary>
	public TreasureEventInfo 			treasureInfo{get; set;}				// シーズンイベント情報３
	/// <summary>
	/// 宝くじ現在のスキームに含まれているコラボ情報 
	/// </summary>
	public CollaboInfo 					collaboInfo {get; set;}
	/// <summary>
	/// シーズンイベント情報４（通信対戦）
	/// </summary>
	public List<MPMapInfo>				multiPlayInfo{get; set;}			// シーズンイベント情報４
	/// <summary>
	/// シーズンイベント情報４（通信対戦）報酬
	/// </summary>
	public List<MPRewardInfo>			mpRewardInfoList{get; set;}			// シーズンイベント情報４（通信対戦）報酬
	/// <summary>
	/// シーズンイベント情報５（ダンジョン）マップリスト
	/// </summary>
	public List<DungeonMapInfo> DungeonMapInfo { get; set; }
	/// <summary>
	/// シーズンイベント情報５（ダンジョン）マップパターン
	/// </summary>
	public List<DungeonMap> DungeonMap { get; set; }
	/// <summary>
	/// シーズンイベント情報５（ダンジョン）壁紙
	/// </summary>
	public DungeonWallpaperInfo DungeonWallpaperInfo { get; set; }
	/// <summary>
	/// シーズンイベント情報５（ダンジョン）報酬
	/// </summary>
	public DungeonReward DungeonReward { get; set; }

	/// <summary>
	/// ミッションマンション基本情報
	/// </summary>
	public MissionMansionBaseInfo mMissionMansionBaseInfo{get;set;}						// シーズンイベント情報６基本情報
	/// <summary>
	/// ミッションマンションハウス情報
	/// </summary>
	public MissionMansionHouseInfo mMissionMansionHouseInfo{get;set;}					// シーズンイベント情報６ハウス情報
	/// <summary>
	/// ミッションマンションお部屋情報
	/// </summary>
	public List<MissionMansionRoomInfo> mMissionMansionRoomInfo{get;set;}				// シーズンイベント情報６お部屋情報
	/// <summary>
	/// ミッションマンションミッション情報
	/// </summary>
	public List<MissionMansionMissionInfo> mMissionMansionMissionInfo{get;set;}			// シーズンイベント情報６ミッション情報
	/// <summary>
	/// ミッションマンションステージ情報
	/// </summary>
	public List<MissionMansionStageInfo> mMissionMansionStageInfo{get; set;}			// シーズンイベント情報６ステージ情報
	/// <summary>
	/// ミッションマンション報酬情報
	/// </summary>
	public MissionMansionRewardInfo mMissionMansionRewardInfo{get;set;}					// シーズンイベント情報６報酬情報
	/// <summary>
	/// ミッションマンションスヌーピーセリフ情報
	/// </summary>
	public List<MissionMansionSnoopyInfo> mMissionMansionSnoopyInfo{get;set;}			// シーズンイベント情報６スヌーピーセリフ情報
	/// <summary>
	/// ミッションマンションシナリオ情報
	/// </summary>
	public List<MissionMansionScenarioInfo> mMissionMansionScenarioInfo{get; set;}		// シーズンイベント情報６シナリオ情報

	/// <summary>
	/// A null or non-SeasonEventInfo argument becomes null through the as cast and so yields
	/// int.MinValue.
	/// </summary>
	int IComparable.CompareTo(object _obj)
	{
		return this.CompareTo(_obj as SeasonEventInfo);
	}

	/// <summary>
	/// Orders events by start epoch: the result is this start minus the other's, so this at 500
	/// against another at 300 gives 200 and sorts after it. A null argument, or an exception such
	/// as a null eventBaseInfo, returns int.MinValue, which sorts this first.
	/// </summary>
	public int CompareTo(SeasonEventInfo _obj)
	{
		try
		{
			if(_obj != null)
			{
				return (this.eventBaseInfo.StartTimeEpoch - _obj.eventBaseInfo.StartTimeEpoch);
			}
		}
		catch(Exception e)
		{
		}
		return int.MinValue;
	}

	/// <summary>
	/// source must be non-null, because it is read both for the warning on null data and for the
	/// copied fields. The result is null when rawData is null or when decompression or population
	/// throws, so callers have to check it.
	/// </summary>
	public static SeasonEventInfo ConvertRawData(SeasonEventInfo source, byte[] rawData)
	{
		if (rawData == null)
		{
			JALTAROLog.W("[SeasonEventInfo] ConvertRawData : null - " + source.eventBaseInfo.Name);
			return null;
		}
		SeasonEventInfo sp = null;
		try
		{
			// The payload is gzip-compressed UTF-8 JSON, and it populates a brand-new instance
			// rather than source.
			var jsonData = ZipUtil.DecompressGZip(rawData, System.Text.Encoding.UTF8); // Json String
			sp = new SeasonEventInfo();
			new MiniJSONSerializer().Populate<SeasonEventInfo>(ref sp, jsonData);	// JSON文字列からのClass変換
			// These four values come from source and replace whatever the JSON carried, so the ID
			// and schedule of the source entry win over the payload's.
			sp.ID = source.ID;
			sp.eventBaseInfo.StartTimeEpoch = source.eventBaseInfo.StartTimeEpoch;
			sp.eventBaseInfo.EndTimeEpoch = source.eventBaseInfo.EndTimeEpoch;
			sp.eventBaseInfo.icon = source.eventBaseInfo.icon;
		}
		catch(Exception e)
		{
			JALTAROLog.E("[SeasonEventInfo] ConvertRawData : ERROR \n" + e.Message);
			return null;
		}
		return sp;
	}
	/// <summary>
	/// 有効なシーズンイベントか？
	/// </summary>
	public bool IsEnableSeasonEvent()
	{
		DateTime now;
		// now is the latest of the device UTC clock, the event clock and, when a network profile
		// exists, the profile time, converted to local time. With device 1000, event 1200 and
		// profile 1100 it uses 1200, so a device clock that runs behind the others cannot move now
		// earlier.
		if (SingletonMonoBehaviour<GameMain>.Instance.NetworkProfile != null)
		{
			double nowEpoch = Math.Max(DateTimeUtil.DateTimeToUnixTimeStamp(DateTime.UtcNow), (double)Math.Max(GameMain.EventInfo.EventTimeEpoch, SingletonMonoBehaviour<GameMain>.Instance.NetworkProfile.time));
			now = DateTimeUtil.UnixTimeStampToDateTime(nowEpoch).ToLocalTime();
		}
		else
		{
			double nowEpoch = Math.Max(DateTimeUtil.DateTimeToUnixTimeStamp(DateTime.UtcNow), (double)GameMain.EventInfo.EventTimeEpoch);
			now = DateTimeUtil.UnixTimeStampToDateTime(nowEpoch).ToLocalTime();
		}
		return this.IsEnableSeasonEvent(now);
	}

	/// <summary>
	/// Both ends are inclusive, so the exact start and end moments count as active.
	/// </summary>
	public bool IsEnableSeasonEvent(DateTime now)
	{
		if (this.eventBaseInfo.StartTime <= now && now <= this.eventBaseInfo.EndTime)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 最終日セッションか
	/// </summary>
	public bool IsLastDaySessionEvent()
	{
		// Unlike IsEnableSeasonEvent, this takes the event clock's time directly, without the max
		// over device and profile times.
		var now = GameMain.EventInfo.EventTime;
		return this.IsLastDaySessionEvent(now);
	}

	public bool IsLastDaySessionEvent(DateTime now)
	{
		// Only calendar dates are compared, so any time on the end day matches, for example now at
		// 00:01 with an end at 23:59 of that day.
		if (this.eventBaseInfo.EndTime.Date == now.Date) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// 終了時間の取得
	/// </summary>
	public DateTime GetLastDateTime()
	{
		return this.eventBaseInfo.EndTime;
	}

	/// <summary>
	/// シーズンイベントダイアログ表示用情報の取得
	/// </summary>
	public SeasonEventDialogInfo GetSeasonEventDialogInfo(Player data)
	{
		SeasonEventDialogInfo sp = new SeasonEventDialogInfo();
		sp.name = this.eventBaseInfo.Name;							// イベント名
		sp.id = this.eventBaseInfo.Id;
		sp.url = this.eventBaseInfo.HowToURL;						// ヘルプ用URL
		sp.description = this.eventBaseInfo.Description;			// 説明
		sp.start = this.eventBaseInfo.StartTime;					// 開始日
		sp.end = this.eventBaseInfo.EndTime;						// 終了日
		
		// 報酬テーブル整形
		Dictionary<int, E2RewardData> tmpTable = new Dictionary<int, E2RewardData>();
		foreach (E2RewardData rewardData in this.rewardTable) {
			tmpTable[rewardData.ID] = rewardData;
		}
		// ダイアログ情報設定
		sp.SetDialogInfo(this.bingoSheetInfo,this.LineRewardList,this.StarRewardList,tmpTable);
		
		return sp;
	}

	/// <summary>
	/// シーズンイベント2ダイアログ表示用情報の取得
	/// </summary>
	public SeasonEvent2DialogInfo GetSeasonEvent2DialogInfo(Player data)
	{
		SeasonEvent2DialogInfo sp2 = new SeasonEvent2DialogInfo();
		sp2.Name = this.eventBaseInfo.Name;							// イベント名
		sp2.ID = this.eventBaseInfo.Id;
		sp2.URL = this.eventBaseInfo.HowToURL;						// ヘルプ用URL
		sp2.Description = this.eventBaseInfo.Description;			// 説明
		sp2.Start = this.eventBaseInfo.StartTime;					// 開始日
		sp2.End = this.eventBaseInfo.EndTime;						// 終了日
		
		// 報酬テーブル整形
		Dictionary<int, E2RewardData> tmpTable = new Dictionary<int, E2RewardData>();
		foreach (E2RewardData rewardData in this.rewardTable) {
			tmpTable[rewardData.ID] = rewardData;
		}
		// ダイアログ情報設定
		sp2.SetDialogInfo(this.mapInfo, tmpTable);

		return sp2;
	}

	/// <summary>
	/// シーズンイベント3ダイアログ表示用情報の取得
	/// </summary>
	public SeasonEvent3DialogInfo GetSeasonEvent3DialogInfo()
	{
		SeasonEvent3DialogInfo sp3 = new SeasonEvent3DialogInfo();
		sp3.Name = this.eventBaseInfo.Name;							// イベント名
		sp3.ID = this.eventBaseInfo.Id;
		sp3.URL = this.eventBaseInfo.HowToURL;						// ヘルプ用URL
		sp3.Description = this.eventBaseInfo.Description;			// 説明
		sp3.Start = this.eventBaseInfo.StartTime;					// 開始日
		sp3.End = this.eventBaseInfo.EndTime;						// 終了日
		
		// 報酬テーブル整形
		Dictionary<int, E2RewardData> tmpTable = new Dictionary<int, E2RewardData>();
		foreach (E2RewardData rewardData in this.rewardTable) {
			tmpTable[rewardData.ID] = rewardData;
		}

		// ダイアログ情報設定
		sp3.SetDialogInfo(this.treasureInfo.schemeInfo, tmpTable, this.treasureInfo.starReward, this.treasureInfo.keyInfo, this.treasureInfo.rouletteInfo);
		
		return sp3;
	}

	/// <summary>
	/// シーズンイベント4ダイアログ表示用情報の取得
	/// </summary>
	public SeasonEvent4DialogInfo GetSeasonEvent4DialogInfo(Player data)
	{
		SeasonEvent4DialogInfo sp4 = new SeasonEvent4DialogInfo();
		sp4.Name = this.eventBaseInfo.Name;							// イベント名
		sp4.ID = this.eventBaseInfo.Id;
		sp4.URL = this.eventBaseInfo.HowToURL;						// ヘルプ用URL
		sp4.Description = this.eventBaseInfo.Description;			// 説明
		sp4.Start = this.eventBaseInfo.StartTime;					// 開始日
		sp4.End = this.eventBaseInfo.EndTime;						// 終了日
		
		// 報酬テーブル整形
		Dictionary<int, E2RewardData> tmpTable = new Dictionary<int, E2RewardData>();
		foreach (E2RewardData rewardData in this.rewardTable) {
			tmpTable[rewardData.ID] = rewardData;
		}
		// ダイアログ情報設定
		sp4.SetDialogInfo(this.multiPlayInfo, tmpTable, this.mpRewardInfoList);

		return sp4;
	}

	/// <summary>
	/// シーズンイベント5ダイアログ表示用情報の取得
	/// </summary>
	public SeasonEvent5DialogInfo GetSeasonEvent5DialogInfo(Player data)
	{
		SeasonEvent5DialogInfo ev5 = new SeasonEvent5DialogInfo();
		// シーズンイベントバナー用情報設定
		ev5.name = this.eventBaseInfo.Name;
		ev5.id = this.eventBaseInfo.Id;
		ev5.url = this.eventBaseInfo.HowToURL;
		ev5.description = this.eventBaseInfo.Description;
		ev5.start = this.eventBaseInfo.StartTime;
		ev5.end = this.eventBaseInfo.EndTime;
		// 報酬テーブル整形
		Dictionary<int, E2RewardData> tmpTable = new Dictionary<int, E2RewardData>();
		// This kind keys its rewards from the dungeon section's own table, not from rewardTable.
		foreach (E2RewardData rewardData in this.DungeonReward.RewardTable)
		{
			tmpTable[rewardData.ID] = rewardData;
		}
		// ダイアログ情報設定
		ev5.SetDialogInfo(DungeonMapInfo, DungeonMap, DungeonWallpaperInfo, DungeonReward, tmpTable);

		return ev5;
	}

	/// <summary>
	/// シーズンイベント6ダイアログ表示用情報の取得
	/// </summary>
	public SeasonEvent6DialogInfo GetSeasonEvent6DialogInfo()
	{
		SeasonEvent6DialogInfo ev6 = new SeasonEvent6DialogInfo();
		// シーズンイベントバナー用情報設定
		ev6.name = this.eventBaseInfo.Name;
		ev6.id = this.eventBaseInfo.Id;
		ev6.url = this.eventBaseInfo.HowToURL;
		ev6.description = this.eventBaseInfo.Description;
		ev6.start = this.eventBaseInfo.StartTime;
		ev6.end = this.eventBaseInfo.EndTime;
		// ダイアログ情報設定
		ev6.SetDialogInfo(mMissionMansionBaseInfo, mMissionMansionHouseInfo, mMissionMansionRoomInfo, mMissionMansionMissionInfo, mMissionMansionStageInfo, mMissionMansionRewardInfo, mMissionMansionSnoopyInfo, mMissionMansionScenarioInfo);
		return ev6;
	}

	/// <summary>
	/// 報酬設定
	/// </summary>
	private void SetRewardData(ref RewardData rd, Player data, RewardInfo ri)
	{
		// コンパニオン解放済み判定
		bool useAltReward = false;
		// The alternate applies only when ri has a nonzero alternate send type, sends now, is an
		// item, and the player already has the companion with that item ID unlocked. A null player
		// always gets the primary reward.
		if (ri.AltGiftSendType != 0 && ri.GiftSendType == (int)CsGift.SEND_TYPE.NOW && ri.ItemType == (int)CsGift.ITEM.ITEM) {
			// コンパニオン解放済み判定
			if (data != null && data.IsCompanionUnlock (ri.ItemId)) {
				useAltReward = true;
			}
		}

		// Both branches set the same five gift fields, so the branch choice alone decides which
		// set of values the reward carries.
		if (useAltReward) {
			rd.ID = ri.AltRewardID;
			rd.Gift.Kind = ri.AltGiftSendType;
			rd.Gift.ItemKind = ri.AltItemType;
			rd.Gift.ItemID = ri.AltItemId;
			rd.Gift.Quantity = ri.AltItemNum;
			// A null or empty message falls back to the event name as the sender name.
			if (!string.IsNullOrEmpty (ri.AltMessage)) {
				rd.Gift.FromName = ri.AltMessage;
			} else {
				rd.Gift.FromName = this.eventBaseInfo.Name;
			}
		} else {
			rd.ID = ri.RewardID;
			rd.Gift.Kind = ri.GiftSendType;
			rd.Gift.ItemKind = ri.ItemType;
			rd.Gift.ItemID = ri.ItemId;
			rd.Gift.Quantity = ri.ItemNum;
			if (!string.IsNullOrEmpty (ri.Message)) {
				rd.Gift.FromName = ri.Message;
			} else {
				rd.Gift.FromName = this.eventBaseInfo.Name;
			}
		}
	}
}
