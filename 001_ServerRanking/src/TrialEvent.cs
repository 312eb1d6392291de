/*
 * Defines the data for trial events: a mountain made of grades, each holding level rows and reward
 * indexes; a planet tour of segmented levels and rewards; and a special stage of segments.
 * TrialEventInfo ties these sections to shared base info, a reward table and multiplayer lists.
 * TrialMountainInfo picks its current grade row from the grade stored on GameMain at each read.
 * TrialEventInfo follows the seasonal event pattern: ConvertRawData builds it from a gzip JSON
 * payload, the enable and last-day checks test a moment against its window, and each dialog
 * builder pairs one section with a reward lookup keyed by ID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using System.Reflection;

/// <summary>
/// Trial Event. Trail Mountain Info.
/// </summary>
public class TrialMountainLevelInfo : BaseEventData<TrialMountainLevelInfo>
{
	/// <summary>
	/// Chains to the full constructor with every field set to 0.
	/// </summary>
	public TrialMountainLevelInfo() :
		this (0, 0, 0, 0, 0)
	{
	}

	/// <summary>
	/// Each parameter maps onto the property of the same name.
	/// </summary>
	public TrialMountainLevelInfo(int ID, int StageNo, int AltPartnerId, int AltSkinId, int LimitTimesOrMoves)
	{
		this.ID = ID;
		this.StageNo = StageNo;
		this.AltPartnerId = AltPartnerId;
		this.AltSkinId = AltSkinId;
		this.LimitTimesOrMoves = LimitTimesOrMoves;
	}

	/// <summary>
	/// ID
	/// </summary>
	public int ID { get; set; }

	/// <summary>
	/// StageNo
	/// </summary>
	public int StageNo { get; set; }

	/// <summary>
	/// AltPartnerId
	/// </summary>
	public int AltPartnerId { get; set; }

	/// <summary>
	/// AltSkinId
	/// </summary>
	public int AltSkinId { get; set; }

	/// <summary>
	/// LimitTimesOrMoves
	/// </summary>
	public int LimitTimesOrMoves { get; set; }
}

/// <summary>
/// Trial Event. Trail Mountain Grade Infomation.
/// </summary>
public class TrialMountainGradeInfo : BaseEventData<TrialMountainGradeInfo>
{
	public TrialMountainGradeInfo()
	{
		// Starts with empty lists and zero numbers, unlike the second constructor, which keeps
		// whatever references it is given, null included.
		this.LevelInfoList = new List<TrialMountainLevelInfo>();
		this.RewardIndex = 0;
		this.AppendRewardList = new List<TrialMountainReward>();
		this.GainMedalNum = 0;
	}

	public TrialMountainGradeInfo(List<TrialMountainLevelInfo> LevelInfoList, int RewardIndex,
		List<TrialMountainReward> RewardList, int GainMedalNum)
	{
		this.LevelInfoList = LevelInfoList;
		this.RewardIndex = RewardIndex;
		// The RewardList parameter is stored as AppendRewardList.
		this.AppendRewardList = RewardList;
		this.GainMedalNum = GainMedalNum;
	}

	/// <summary>
	/// LevelInfoList
	/// </summary>
	public List<TrialMountainLevelInfo> LevelInfoList { get; set; }

	/// <summary>
	/// RewardIndex
	/// </summary>
	public int RewardIndex { get; set; }

	/// <summary>
	/// AppendRewardList
	/// </summary>
	public List<TrialMountainReward> AppendRewardList { get; set; }

	/// <summary>
	/// GainMedalNum
	/// </summary>
	public int GainMedalNum { get; set; }
}

/// <summary>
/// Trial Event. Trail Mountain Rewards.
/// </summary>
public class TrialMountainReward : BaseEventData<TrialMountainReward>
{
	/// <summary>
	/// TrialMountainReward
	/// </summary>
	public TrialMountainReward()
	{
		this.AppendRewardIndex = 0;
		this.AltAppendRewardIndex = 0;
	}

	/// <summary>
	/// TrialMountainReward
	/// </summary>
	public TrialMountainReward(int AppendRewardIndex, int AppendAltRewardIndex)
	{
		this.AppendRewardIndex = AppendRewardIndex;
		// The AppendAltRewardIndex argument is stored in AltAppendRewardIndex.
		this.AltAppendRewardIndex = AppendAltRewardIndex;
	}

	/// <summary>
	/// AppendRewardIndex
	/// </summary>
	public int AppendRewardIndex { get; set; }

	/// <summary>
	/// AltAppendRewardIndex
	/// </summary>
	public int AltAppendRewardIndex { get; set; }
}

/// <summary>
/// Trial Event. Trail Mountain Informations.
/// </summary>
public class TrialMountainInfo : BaseEventData<TrialMountainInfo>
{
	/// <summary>
	/// TrialMountainInfo
	/// </summary>
	public TrialMountainInfo()
	{
		this.gradeInfos = new List<TrialMountainGradeInfo>();
	}

	/// <summary>
	/// TrialMountainInfo
	/// </summary>
	public TrialMountainInfo(List<TrialMountainGradeInfo> GradeInfoList)
	{
		// Keeps the given list reference; a null list makes LevelInfoList and RewardIndex return
		// their fallbacks.
		gradeInfos = GradeInfoList;
	}

	public List<TrialMountainGradeInfo> gradeInfos { get; set;}

	/// <summary>
	/// Reads the grade from GameMain on every access, cast to int, so the row chosen below follows
	/// later grade changes without refreshing this object.
	/// </summary>
	public int Grade
	{
		get
		{
			return (int)GameMain.Instance.mTEEventGrade;
		}
	}

	/// <summary>
	/// Returns the current grade's level list, or null when there are no grades or Grade is past
	/// the end, for example Grade 3 with three grades.
	/// </summary>
	public List<TrialMountainLevelInfo> LevelInfoList
	{
		get
		{
			if(gradeInfos == null)
				return null;
			if(Grade >= gradeInfos.Count)
				return null;
			return gradeInfos[Grade].LevelInfoList;
		}
	}

	/// <summary>
	/// Does the same lookup as LevelInfoList but falls back to 0 instead of null.
	/// </summary>
	public int RewardIndex
	{
		get
		{
			if(gradeInfos == null)
				return 0;
			if(Grade >= gradeInfos.Count)
				return 0;
			return gradeInfos[Grade].RewardIndex;
		}
	}
}

/// <summary>
/// Trial Event. Planet Tour Event Information.
/// </summary>
public class PlanetTourEventInfo : BaseEventData<PlanetTourEventInfo>
{
	/// <summary>
	/// Creates nothing, so LevelInfos and Rewards stay null until assigned.
	/// </summary>
	public PlanetTourEventInfo()
	{
	}

	public List<List<PlanetTourLevelInfo>> LevelInfos { get; set; }

	public List<PlanetTourReward> Rewards { get; set; }

	public int KeyAltRewardMedalNum { get; set; }
}
/// <summary>
/// Trial Event. Planet Tour Level Info.
/// </summary>
public class PlanetTourLevelInfo : BaseEventData<PlanetTourLevelInfo>
{
	/// <summary>
	/// Defaults every number to 0 and BoxUnlock to an empty string rather than null.
	/// </summary>
	public PlanetTourLevelInfo() :
		this (0, 0, 0, string.Empty, 0, 0, 0)
	{
	}

	public PlanetTourLevelInfo(int ID, int Segment,int StageNo, string BoxUnlock, int BoxUnlockParam,
		int LimitTimesOrMoves, int NoticeStageNo)
	{
		this.ID = ID;
		this.Segment = Segment;
		this.StageNo = StageNo;
		this.BoxUnlock = BoxUnlock;
		this.BoxUnlockParam = BoxUnlockParam;
		this.LimitTimesOrMoves = LimitTimesOrMoves;
		this.NoticeStageNo = NoticeStageNo;
	}

	public int ID { get; set; }
	public int Segment { get; set; }
	/// <summary>
	/// StageNo
	/// </summary>
	public int StageNo { get; set; }
	public string BoxUnlock { get; set; }
	public int BoxUnlockParam { get; set; }
	public int LimitTimesOrMoves { get; set; }
	public int NoticeStageNo { get; set; }
}

/// <summary>
/// Trial Event. Planet Tour Rewards.
/// </summary>
public class PlanetTourReward : BaseEventData<PlanetTourReward>
{
	public PlanetTourReward() :
		this(0, 0)
	{
	}

	public PlanetTourReward(int AppendRewardIndex, int AppendAltRewardIndex)
	{
		// The constructor's Append... parameters are stored under the shorter names RewardIndex
		// and AltRewardIndex.
		this.RewardIndex = AppendRewardIndex;
		this.AltRewardIndex = AppendAltRewardIndex;
	}

	public int RewardIndex { get; set; }

	public int AltRewardIndex { get; set; }
}

public class SpecialStageEventInfo : BaseEventData<SpecialStageEventInfo>
{
	/// <summary>
	/// segmentInfos is not created here and stays null until assigned.
	/// </summary>
	public SpecialStageEventInfo()
	{
	}
	public List<SpecialStageEventSegmentInfo> segmentInfos { get; set; }
	public int rewardIndex { get; set;}
	public int storyNo { get; set;}

	public int GetSatgeNo()
	{
		return 0;
	}
}

public class SpecialStageEventSegmentInfo : BaseEventData<SpecialStageEventSegmentInfo>
{
	public SpecialStageEventSegmentInfo()
	{

	}
	public int segment { get; set; }
	public int stageNumber { get; set; }
}

/// <summary>
/// Trial Event.
/// </summary>
public class TrialEventInfo : BaseEventData<TrialEventInfo>, IComparable
{
	/// <summary>
	/// Creates each section and list, so a new instance hands the dialog builders empty sections
	/// rather than nulls.
	/// </summary>
	public TrialEventInfo()
	{
		eventBaseInfo = new EventBaseInfo();
		this.mountainInfo = new TrialMountainInfo();
		this.rewardTable = new List<E2RewardData>();
		this.spstageInfo = new SpecialStageEventInfo();
		this.planetInfo = new PlanetTourEventInfo();

		// コンパニオン用
		multiPlayInfo = new List<MPMapInfo> ();
		mpRewardInfoList = new List<MPRewardInfo> ();
	}

	/// <summary>
	/// trialイベントID
	/// </summary>
	public int ID { get; set; }

	/// <summary>
	/// シーズンイベント基本情報
	/// </summary>
	public EventBaseInfo eventBaseInfo{get; set;} 							// シーズンイベント基本情報

	/// <summary>
	/// trialイベント情報１（トライアルマウンテン）
	/// </summary>
	public TrialMountainInfo mountainInfo { get; set; }

	/// <summary>
	/// イベント報酬情報テーブル
	/// </summary>
	public List<E2RewardData> rewardTable {get; set;}				// シーズンイベント報酬情報テーブル

	/// <summary>
	/// trialイベント情報２（スペシャルステージ）
	/// </summary>
	public SpecialStageEventInfo spstageInfo { get; set; }

	/// <summary>
	/// trialイベント情報３（惑星ツアー）
	/// </summary>
	public PlanetTourEventInfo planetInfo { get; set; }
	/// <summary>
	/// 多人数着せ替え用IDリスト
	/// </summary>
	public List<MPMapInfo>				multiPlayInfo{get; set;}			// シーズンイベント情報４
	/// <summary>
	/// 多人数着せ替え用報酬情報
	/// </summary>
	public List<MPRewardInfo>			mpRewardInfoList{get; set;}			// シーズンイベント情報４（通信対戦）報酬

	/// <summary>
	/// A null or non-TrialEventInfo argument turns into null through the as cast and yields
	/// int.MinValue.
	/// </summary>
	int IComparable.CompareTo(object _obj)
	{
		return this.CompareTo(_obj as TrialEventInfo);
	}

	/// <summary>
	/// Sorts by start epoch in ascending order: this at 800 against 1000 gives -200 and sorts
	/// first. A null argument, or any exception inside, returns int.MinValue.
	/// </summary>
	public int CompareTo(TrialEventInfo _obj)
	{
		try
		{
			if(_obj != null)
			{
				return (eventBaseInfo.StartTimeEpoch - _obj.eventBaseInfo.StartTimeEpoch);
			}
		}
		catch(Exception e)
		{
		}
		return int.MinValue;
	}

	/// <summary>
	/// Needs a non-null source, which feeds the log message and the copied fields. Returns null for
	/// null data and for any failure while decompressing or populating.
	/// </summary>
	public static TrialEventInfo ConvertRawData(TrialEventInfo source, byte[] rawData)
	{
		if (rawData == null)
		{
			JALTAROLog.W("[TrialEvents] ConvertRawData : null - " + source.eventBaseInfo.Name);
			return null;
		}
		TrialEventInfo sp = null;
		try
		{
			// The payload is gzip-compressed UTF-8 JSON, populated into a new instance rather than
			// into source.
			var jsonData = ZipUtil.DecompressGZip(rawData, System.Text.Encoding.UTF8); // Json String
			sp = new TrialEventInfo();
			new MiniJSONSerializer().Populate<TrialEventInfo>(ref sp, jsonData);	// JSON文字列からのClass変換
			// The ID, both epochs and the icon are taken from source after population, overriding
			// the JSON's values.
			sp.ID = source.ID;
			sp.eventBaseInfo.StartTimeEpoch = source.eventBaseInfo.StartTimeEpoch;
			sp.eventBaseInfo.EndTimeEpoch = source.eventBaseInfo.EndTimeEpoch;
			sp.eventBaseInfo.icon = source.eventBaseInfo.icon;
		}
		catch(Exception e)
		{
			JALTAROLog.E("[TrialEvents] ConvertRawData : ERROR \n" + e.Message);
			return null;
		}
		return sp;
	}
	/// <summary>
	/// 有効なトライアルイベントか？
	/// </summary>
	public bool IsEnableTrialEvent()
	{
		DateTime now;
		// Picks the latest of the device UTC time, the event clock and, when a profile exists, the
		// network profile time, then converts it to local time; device 500, event 400 and profile
		// 700 give 700.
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
		return this.IsEnableTrialEvent(now);
	}

	public bool IsEnableTrialEvent(DateTime now)
	{
		// Inclusive at both ends, so the start and end moments themselves count as active.
		if (this.eventBaseInfo.StartTime <= now && now <= this.eventBaseInfo.EndTime)
		{
			return true;
		}
		return false;
	}
	public bool IsLastDayTrialEvent()
	{
		// Takes the event clock directly instead of the max used by IsEnableTrialEvent.
		var now = GameMain.EventInfo.EventTime;
		return this.IsLastDayTrialEvent(now);
	}

	public bool IsLastDayTrialEvent(DateTime now)
	{
		// Matches on the calendar date alone, so the end time of day is ignored.
		if (this.eventBaseInfo.EndTime.Date == now.Date) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// トライアルイベントダイアログ表示用情報の取得
	/// </summary>
	public TrialEventDialogInfo GetTrialEventDialogInfo(Player data)
	{
		TrialEventDialogInfo sp = new TrialEventDialogInfo();
		sp.Name = this.eventBaseInfo.Name;							// イベント名
		sp.ID = this.eventBaseInfo.Id;
		sp.URL = this.eventBaseInfo.HowToURL;						// ヘルプ用URL
		sp.Description = this.eventBaseInfo.Description;			// 説明
		sp.Start = this.eventBaseInfo.StartTime;					// 開始日
		sp.End = this.eventBaseInfo.EndTime;						// 終了日

		// 報酬テーブル整形
		Dictionary<int, E2RewardData> tmpTable = new Dictionary<int, E2RewardData>();
		foreach (E2RewardData rewardData in this.rewardTable) {
			tmpTable[rewardData.ID] = rewardData;
		}
		// ダイアログ情報設定
		sp.SetDialogInfo(this.mountainInfo, tmpTable);

		return sp;
	}

	/// <summary>
	/// トライアルイベントダイアログ表示用情報の取得
	/// </summary>
	public SeasonEvent4DialogInfo GetTrialEvent2DialogInfo(Player data)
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
	/// スペシャルステージイベントダイアログ表示用情報の取得
	/// </summary>
	public SpecialStageEventDialogInfo GetSpecialStageDialogInfo(Player data)
	{
		SpecialStageEventDialogInfo sp = new SpecialStageEventDialogInfo();
		sp.Name = this.eventBaseInfo.Name;							// イベント名
		sp.ID = this.eventBaseInfo.Id;
		sp.URL = this.eventBaseInfo.HowToURL;						// ヘルプ用URL
		sp.Description = this.eventBaseInfo.Description;			// 説明
		sp.Start = this.eventBaseInfo.StartTime;					// 開始日
		sp.End = this.eventBaseInfo.EndTime;						// 終了日
		
		// 報酬テーブル整形
		Dictionary<int, E2RewardData> tmpTable = new Dictionary<int, E2RewardData>();
		foreach (E2RewardData rewardData in this.rewardTable) {
			tmpTable[rewardData.ID] = rewardData;
		}
		// ダイアログ情報設定
		sp.SetDialogInfo(this.spstageInfo, tmpTable);

		return sp;
	}
	/// <summary>
	/// 惑星ツアーイベントダイアログ表示用情報の取得
	/// </summary>
	public PlanetTourEventDialogInfo GetPlanetTourDialogInfo(Player data)
	{
		PlanetTourEventDialogInfo sp = new PlanetTourEventDialogInfo();
		sp.Name = this.eventBaseInfo.Name;							// イベント名
		sp.ID = this.eventBaseInfo.Id;
		sp.URL = this.eventBaseInfo.HowToURL;						// ヘルプ用URL
		sp.Description = this.eventBaseInfo.Description;			// 説明
		sp.Start = this.eventBaseInfo.StartTime;					// 開始日
		sp.End = this.eventBaseInfo.EndTime;						// 終了日
		// 報酬テーブル整形
		Dictionary<int, E2RewardData> tmpTable = new Dictionary<int, E2RewardData>();
		foreach (E2RewardData rewardData in this.rewardTable) {
			tmpTable[rewardData.ID] = rewardData;
		}
		// ダイアログ情報設定
		sp.SetDialogInfo(this.planetInfo, tmpTable);

		return sp;
	}
}
