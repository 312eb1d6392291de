/*
 * Holds the data models for event settings, event schedules, the tutorial A/B split and gifts,
 * with MiniJSONAlias keys on most properties. EventInfo gathers the event settings. Its wrappers
 * over the raw nested objects (info_pages, campaign_sales, mpp, ppinfo) return a fresh empty list
 * or object when that part is null, so callers need no null checks. The Prepare methods run after
 * the object is filled. They merge separately loaded byte data into the season event, one trial
 * event or the medal store. GiftItem models one gift: it takes a list-unique ID from a static
 * seed, is saved and restored with a versioned binary layout, and can be cloned, copied or sorted
 * newest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/////////////////////////////////////////
/// EventInfo
/////////////////////////////////////////
public class PurchaseSegment : BaseEventData<PurchaseSegment>
{
	public enum KIND: int
	{
		NON_PURCHASE	= 0,
		LOW_PURCHASE	= 1,
		HIGH_PURCHASE	= 2,
	}
	
	public PurchaseSegment()
	{
		this.Rate = 0;
	}
	
	/// <summary>
	/// Only a positive Rate counts as valid, so the constructor's default of 0 and any negative
	/// rate both read as not valid.
	/// </summary>
	public bool Valid {
		get { return 0 < this.Rate;}
	}
	public int Rate {
		get;
		set;
	}
}

/// <summary>
/// イベントインフォ
/// </summary>
public class EventInfo : BaseEventData<EventInfo>
{
	public EventInfo()
	{
		this.Version = 1560;
	}

	#region public: メンバ変数，プロパティ

	//Versionは射貫用
	public int Version
	{
		get;
		set;
	}

	/// <summary>
	/// イベントフラグ
	/// </summary>
	[MiniJSONAlias("eflg")]
	public bool DisplayFlag
	{
		get;
		set;
	}

	/// <summary>
	/// 「フレンドを誘う」用のメッセージ
	/// </summary>
	[MiniJSONAlias("invite")]
	public EventSNSMessageTemplate InviteData 
	{
		get;
		set;
	}

	/// <summary>
	/// 「成果を報告」用のメッセージ
	/// </summary>
	[MiniJSONAlias("post")]
	public EventSNSMessageTemplate PostData 
	{
		get;
		set;
	}

	/// <summary>
	/// シーズンイベント情報
	/// </summary>
	[MiniJSONAlias("seasonEvent")]
	public SeasonEventInfo SeasonEvent
	{
		get;
		set;
	}

	// Every season event, for the debug pages; nothing fills it on this build.
	public List<SeasonEventInfo> SeasonEvents { get; set; }

	// Offer wall texts; no server field fills them on this build, so callers keep their defaults.
	public string OfferWallNotice { get; set; }
	public string OfferWallMsg01 { get; set; }

	/// <summary>
	/// トライアルイベント情報
	/// </summary>
	[MiniJSONAlias("trialEvent")]
	public List<TrialEventInfo>	TrialEvents
	{
		get;
		set;
	}

	/// <summary>
	/// シーズンイベントの無効化
	/// </summary>
	[MiniJSONAlias("disableSeasonEvent")]
	public bool DisableSeasonEvent
	{
		get;
		set;
	}

	[MiniJSONAlias("dispEmergencyInfo")]
	public bool DispEmergencyInfo
	{
		get;
		set;
	}

	/// <summary>
	/// インフォページ情報
	/// </summary>
	public InfoPages info_pages
	{
		get;
		set;
	}

	/// <summary>
	/// Returns 0 when no info page block is present, so callers get a number rather than a null
	/// dereference.
	/// </summary>
	public int InfoPageID
	{
		get
		{
			if (this.info_pages != null)
			{
				return this.info_pages.id;
			}
			return 0;
		}
	}

	/// <summary>
	/// When either info_pages or its pages list is null, each call returns a new empty list. Items
	/// added to that fallback list are not stored anywhere in this object.
	/// </summary>
	public List<InfoPageEntry> InfoPages
	{
		get
		{
			if (this.info_pages != null)
			{
				if (this.info_pages.pages != null)
				{
					return this.info_pages.pages;
				}
			}

			return new List<InfoPageEntry> ();
		}
	}

	/// <summary>
	/// 未来日付 (0:00:00以降の取得ならば、本日日付と一致する)
	/// </summary>
	[MiniJSONAlias("etime")]
	public int EventTimeEpoch 
	{
		get;
		set;
	}
	/// <summary>
	/// Converts the epoch seconds through DateTimeUtil and then to local time, so the result
	/// depends on the device time zone.
	/// </summary>
	public DateTime EventTime 
	{
		get { return DateTimeUtil.UnixTimeStampToDateTime (EventTimeEpoch).ToLocalTime (); }
	}


	/// <summary>
	/// キャンペーンセール情報
	/// </summary>
	public CampaignSales campaign_sales
	{
		get;
		set;
	}

	/// <summary>
	/// This getter and the next three (GemSales, PCOSales, ReDisplayDays) share one pattern over
	/// campaign_sales: they return the stored list when both levels are non-null, otherwise a new
	/// empty list that is not kept.
	/// </summary>
	public List<CampaignSaleEntry> CampaignSales
	{
		get
		{
			if (this.campaign_sales != null)
			{
				if (this.campaign_sales.sales != null)
				{
					return this.campaign_sales.sales;
				}
			}

			return new List<CampaignSaleEntry>();
		}
	}

	public List<GemSaleEntry> GemSales
	{
		get
		{
			if (this.campaign_sales != null)
			{
				if (this.campaign_sales.gemSales != null)
				{
					return this.campaign_sales.gemSales;
				}
			}
			
			return new List<GemSaleEntry>();
		}
	}

	public List<PCOSaleEntry> PCOSales
	{
		get
		{
			if (this.campaign_sales != null)
			{
				if (this.campaign_sales.pcoSales != null)
				{
					return this.campaign_sales.pcoSales;
				}
			}

			return new List<PCOSaleEntry>();
		}
	}

	public List<int> ReDisplayDays
	{
		get
		{
			if (this.campaign_sales != null)
			{
				if (this.campaign_sales.SalesReDisplayDays != null)
				{
					return this.campaign_sales.SalesReDisplayDays;
				}
			}
			
			return new List<int>();
		}
	}

	/// <summary>
	/// メダルストア情報
	/// </summary>
	[MiniJSONAlias("medalStore")]
	public MedalStoreInfo	MedalStore
	{
		get;
		set;
	}

	[MiniJSONAlias("max_level")]
	public int RemoteMaxLevel
	{
		get;
		set;
	}

	[MiniJSONAlias("purchaseFlg")]
	public int PurchaseFlag
	{
		get;
		set;
	}

	/// <summary>
	/// AP消化フラグを解除する時間の取得
	/// </summary>
	[MiniJSONAlias("roadblockOpenSecond")]
	public int	RoadBlockOpenSecond
	{
		get;
		set;
	}

	/// <summary>
	/// 転送コード自動取得時間
	/// </summary>
	[MiniJSONAlias("requestTCodeFreq")]
	public int	RequestTransferCodeFreq
	{
		get;
		set;
	}

	public MPProfile mpp
	{
		get; set;
	}

	/// <summary>
	/// Returns mpp itself when present, otherwise a new default MPProfile that is not stored back
	/// into mpp, so changes made to the fallback are lost; PartitionInfo below works the same way
	/// over ppinfo.
	/// </summary>
	public MPProfile MultiplayProfile
	{
		get
		{
			if (this.mpp != null)
			{
				return this.mpp;
			}
			return new MPProfile();
		}
	}

	public PurchasePartitionInfo ppinfo
	{
		get; set;
	}

	public PurchasePartitionInfo	PartitionInfo
	{
		get
		{
			if (this.ppinfo != null)
			{
				return this.ppinfo;
			}
			return new PurchasePartitionInfo();
		}
	}
	
	public DoubleChanceInfo DoubleChance 
	{
		get;
		set;
	}

	/// <summary>
	/// デイリーキャンペーン Hidden
	/// </summary>
	[MiniJSONAlias("dailyCampaign")]
	public DailyCampaign DailyCampaign 
	{
		get;
		set;
	}
	
	/// <summary>
	/// AdMovieMedia 優先順
	/// </summary>
	public List<string> AdMoviePriority
	{
		get; set;
	}

	/// <summary>
	/// AdMovieMedia 確率
	/// </summary>
	public AdMovieChanceInfo AdMovieChance
	{
		get; set;
	}

	/// <summary>
	/// ブースター 連続表示確率
	/// </summary>
	public BoosterChanceInfo BoosterChance
	{
		get; set;
	}

	/// <summary>
	/// ハート+1の項目を優先して表示する確率
	/// </summary>
	public OneMoreHeartInfo	OneMoreHeart
	{
		get; set;
	}

	/// <summary>
	/// ランダム交換に移行する条件
	/// </summary>
	public ShuffleChanceInfo ShuffleChance
	{
		get;
		set;
	}

	/// <returns><c>true</c> if this instance is ad movie off the specified typeName; otherwise, <c>false</c>.</returns>
	public bool IsAdMovieOff(AdMovieMedia.TypeName typeName)
	{
		// A medium is off when its enum name appears nowhere in AdMoviePriority. For example, with
		// a list holding only one medium's name, every other TypeName yields true.
		var typeNameStr = typeName.ToString();
		return 0 == this.AdMoviePriority.Count(i => (i == typeNameStr));
	}
	
	public InvitePHXSetting InvitePHX {
		get;
		set;
	}
	
	public LoginLotterySetting LoginLottery {
		get;
		set;
	}
	
	/// <summary>
	/// チュートリアルABテスト
	/// </summary>
	[MiniJSONAlias ("EventTutorialABTest")]
	public EventTutorialABTest EventTutorialTest {
		get; set;
	}

	/// <summary>
	/// AppStoreレビューを表示してからの表示抑止有効日数
	/// </summary>
	[MiniJSONAlias ("reviewIntervalDay")]
	public int ReviewIntervalDay {get; set;}
	
	/// <summary>
	/// アキラシステムのフラグ
	/// </summary>
	public AkiraEngineInfo AkiraEngine {
		get;
		set;
	}

	public UserSegmentManagerInfo UserSegmentInfo {
		get;
		set;
	}

	#endregion

	#region public: 関数

	/// <summary>
	/// Null data returns false at once. Otherwise SeasonEvent is replaced by what
	/// SeasonEventInfo.ConvertRawData builds from the current value and the bytes, and success
	/// means that result is non-null.
	/// </summary>
	public bool PrepareSeasonEventData (byte[] rawData)
	{
		if (rawData == null)
		{
			return false;
		}

		this.SeasonEvent = SeasonEventInfo.ConvertRawData(this.SeasonEvent, rawData);
		
		//NOTE: この辺のタイミングで、これまたお節介でGCかければいいかと・・
		System.GC.Collect(0);

		return (this.SeasonEvent != null);
	}

	/// <summary>
	/// evIndex must be below TrialEvents.Count; for example, with Count 2 only 0 and 1 are
	/// accepted, and a larger index returns false without touching the list.
	/// </summary>
	public bool PrepareTrialEventData (int evIndex, byte[] rawData)
	{
		if (rawData == null)
		{
			return false;
		}

		if (evIndex >= this.TrialEvents.Count)
		{
			return false;
		}

		// The converted entry replaces the old one in place, so a null result also leaves a null
		// in the list.
		this.TrialEvents[evIndex] = TrialEventInfo.ConvertRawData(this.TrialEvents[evIndex], rawData);

		return (TrialEvents[evIndex] != null);
	}

	/// <summary>
	/// Unlike the other two Prepare methods, MedalStore converts itself in place, so MedalStore
	/// must already be set before this call; success is judged by PrizeDatas being filled
	/// afterwards.
	/// </summary>
	public bool PrepareMedalStoreData (byte[] rawData)
	{
		if (rawData == null)
		{
			return false;
		}

		 this.MedalStore.ConvertRawData (rawData);

		//NOTE: この辺のタイミングで、これまたお節介でGCかければいいかと・・
		System.GC.Collect(0);

		return (this.MedalStore.PrizeDatas != null);
	}
	#endregion

	/// <summary>
	/// Builds a fixed MISSIONMANSION season event with set ids and times and overwrites SeasonEvent
	/// with it, discarding whatever was loaded before.
	/// </summary>
	public void debugSetEvent()
	{
		JALTAROLog.W("EventInfo debugSetEvent");
		var seInfo = new SeasonEventInfo();
		seInfo.eventBaseInfo.EventType = SeasonEventType.MISSIONMANSION;
		seInfo.eventBaseInfo.StartTimeEpoch = (int) DateTimeUtil.DateTimeToUnixTimeStamp (new System.DateTime (2018,01,01));
		seInfo.eventBaseInfo.EndTimeEpoch = (int) DateTimeUtil.DateTimeToUnixTimeStamp (new System.DateTime (2019,01,01));
		seInfo.eventBaseInfo.Id = 1;
		seInfo.eventBaseInfo.Name = "MIssionMansion";
		seInfo.eventBaseInfo.Description = "1/1(Wed) - 1/1(Fri)";
		seInfo.eventBaseInfo.HowToURL_Android = "http://howto.example/";
		seInfo.eventBaseInfo.HowToURL_iOS = "http://howto.example/";
		seInfo.eventBaseInfo.PartnerId = 0;
		seInfo.eventBaseInfo.SkinId = 0;
		seInfo.eventBaseInfo.ThemeId = 80;
		this.SeasonEvent = seInfo;
	}

}

/// <summary>
/// Schedule data kept apart from EventInfo. It has one Entry list per event category, and each
/// Entry carries an id, type, icon, name, index and a start and end time in epoch seconds.
/// </summary>
public class EventSchedule
{
	/// <summary>
	/// 未来日付 (0:00:00以降の取得ならば、本日日付と一致する)
	/// </summary>
	[MiniJSONAlias("etime")]
	public int EventTimeEpoch {get; set;}
	public DateTime EventTime { get { return DateTimeUtil.UnixTimeStampToDateTime (EventTimeEpoch).ToLocalTime (); }}

	/// <summary>
	/// シーズンイベントスケジュール情報
	/// </summary>
	[MiniJSONAlias ("season_events")]
	public List<Entry>	SchSeasonEvents
	{
		get; set;
	}
	
	/// <summary>
	/// トライアルイベントスケジュール情報
	/// </summary>
	[MiniJSONAlias ("trial_events")]
	public List<Entry>	SchTrialEvents
	{
		get; set;
	}
	
	/// <summary>
	/// インフォページスケジュール情報
	/// </summary>
	[MiniJSONAlias ("info_pages")]
	public List<Entry>	SchInfoPages
	{
		get; set;
	}
		
	/// <summary>
	/// キャンペーンセールスケジュール情報
	/// </summary>
	[MiniJSONAlias ("spotlight_info")]
	public List<Entry>	SchSpotlightSales
	{
		get; set;
	}
	
	/// <summary>
	/// メダルストアスケジュール情報
	/// </summary>
	[MiniJSONAlias ("medal_info")]
	public List<Entry>	SchMedalStore
	{
		get; set;
	}
	
	/// <summary>
	/// StartTime and EndTime convert the epoch fields to local time on every read, just like
	/// EventTime.
	/// </summary>
	public class Entry {
		[MiniJSONAlias ("st")]
		public int StartTimeEpoch {
			get; set;
		}
		public DateTime StartTime { get { return DateTimeUtil.UnixTimeStampToDateTime (StartTimeEpoch).ToLocalTime(); }}
		
		[MiniJSONAlias ("et")]
		public int EndTimeEpoch {
			get; set;
		}
		public DateTime EndTime { get { return DateTimeUtil.UnixTimeStampToDateTime (EndTimeEpoch).ToLocalTime(); }}
		
		[MiniJSONAlias ("id")]
		public int ID {
			get; set;
		}

		[MiniJSONAlias ("icon")]
		public int icon
        {
			get; set;
		}

		[MiniJSONAlias ("type")]
		public int Type {
			get; set;
		}
		
		[MiniJSONAlias ("name")]
		public string Name {
			get; set;
		}
		
		[MiniJSONAlias ("ix")]
		public int Index {
			get; set;
		}
	}
}

/// <summary>
/// チュートリアルABテスト設定
/// </summary>
public class EventTutorialABTest
{
	[MiniJSONAlias ("A")]
	public bool AEnbale {
		get; set;
	}

	[MiniJSONAlias ("ALv")]
	public int ALevel {
		get; set;
	}

	[MiniJSONAlias ("B")]
	public bool BEnable {
		get; set;
	}

	[MiniJSONAlias ("BLv")]
	public int BLevel {
		get; set;
	}

	/// <summary>
	/// Players are split by the parity of initialHiveID: odd IDs follow the A settings, even IDs
	/// the B settings, and ID 0 never unlocks. A group unlocks when its setting is disabled or the
	/// level exceeds its threshold. For example, ID 7 with AEnbale true and ALevel 10 unlocks at
	/// level 11 but not at level 10.
	/// </summary>
	public bool IsUnlock(int initialHiveID, int level)
	{
		if (initialHiveID == 0)
		{
			return false;
		}

		if (initialHiveID % 2 != 0)
		{
			if (!this.AEnbale || level > this.ALevel)
			{
				return true;
			}
		}
		else if (!this.BEnable || level > this.BLevel)
		{
			return true;
		}
		return false;
	}
}

public class GiftItem : IGiftItem, ICloneable, IComparable
{
	public const ulong GIFT_ID_NONE = 0UL;

	/// <summary>
	/// A locally made gift: the source is LOCAL and a new ID is drawn from the static seed, so
	/// every call to this constructor advances mGIFT_ID_SEED.
	/// </summary>
	public GiftItem()
	{
		this.GiftSource = global::GiftSource.LOCAL;
		this.GiftID = GiftItem.GenerateGiftID(this.GiftSource);
		this.Quantity = 1;
		this.CreateTime = new System.DateTime(0L);
		this.RemoteTimeEpoch = 0;
		this.GetKind = 0;
		this.EventID = 0;
		this.LastEventID = 0;
		this.CurrentStage = 0;
		this.CampeignID = "0";
		this.ListPriority = 0;
		
	}

	/// <summary>
	/// _src is converted to GiftSource with LOCAL as the fallback. A non-empty _gift_id is kept as
	/// given, while a null or empty one gets a fresh seed ID.
	/// </summary>
	public GiftItem(int _src, string _gift_id)
	{
		this.GiftSource = EnumHelper.FromObject<GiftSource>(_src, global::GiftSource.LOCAL);
		this.GiftID = GiftItem.GenerateGiftID(this.GiftSource, _gift_id);
		this.Quantity = 1;
		this.CreateTime = new System.DateTime(0L);
		this.RemoteTimeEpoch = 0;
		this.GetKind = 0;
		this.EventID = 0;
		this.LastEventID = 0;
		this.CurrentStage = 0;
		this.CampeignID = "0";
		this.ListPriority = 0;
		
	}

	/// <summary>
	/// With no ID given, the seed is incremented and returned as decimal text, stepping past
	/// GIFT_ID_NONE if the counter wraps to 0. With an ID given, it is returned unchanged, and if
	/// it parses as a ulong the seed is raised to at least that value, so later generated IDs do
	/// not repeat loaded ones. For example, loading "57" with the seed at 12 sets the seed to 57,
	/// and the next new ID is "58".
	/// </summary>
	public static string GenerateGiftID(GiftSource _src, string _gift_id = null)
	{
		string res = _gift_id;
		if(string.IsNullOrEmpty(_gift_id))
		{
			mGIFT_ID_SEED++;
			if(mGIFT_ID_SEED == GIFT_ID_NONE)
			{
				mGIFT_ID_SEED++;
			}
			res = string.Empty + mGIFT_ID_SEED;
			JALTAROLog.D ("@@@ GenerateGiftID = " + res);
		}
		else
		{
			ulong output = 0UL;
			if(ulong.TryParse(_gift_id, out output))
			{
				mGIFT_ID_SEED = Math.Max(mGIFT_ID_SEED, output);
			}
		}
		return res;
	}

	/// <summary>
	/// ギフトの受けゲット情報を取得
	/// </summary>
	/// <param name="_getKind"></param>
	/// <param name="_evetid"></param>
	/// <param name="_lastEventID"></param>
	/// <param name="_currentStage"></param>
	public void SetGetGemInfo(Def.ITEM_GET_KIND _getKind , int _evetid, int _lastEventID, int _currentStage )
	{
		this.GetKind = (int)_getKind;
		this.EventID = _evetid;
		this.LastEventID = _lastEventID;
		this.CurrentStage = _currentStage;
	}


	#region ICloneable インターフェイスの実装

	object ICloneable.Clone()
	{
		return this.Clone();
	}

	/// <summary>
	/// MemberwiseClone makes a shallow copy. Every property here is a string, number, enum or
	/// DateTime, so the copy shares nothing mutable with the original.
	/// </summary>
	public GiftItem Clone()
	{
		return this.MemberwiseClone() as GiftItem;
	}

	#endregion

	#region IComparable インターフェイスの実装

	/// <summary>
	/// A non-GiftItem argument becomes null through the as cast and so compares as int.MaxValue.
	/// </summary>
	int IComparable.CompareTo(object _obj)
	{
		return this.CompareTo(_obj as GiftItem);
	}

	/// <summary>
	/// Sorting with this order puts newer CreateTime first: a gift created 60 seconds later than
	/// _obj gives -60. A null _obj gives int.MaxValue, which sorts this item after it.
	/// </summary>
	public int CompareTo(GiftItem _obj)
	{
		if (_obj == null)
		{
			return int.MaxValue;
		}
		return -(this.CreateTimeEpoch - _obj.CreateTimeEpoch);
	}

	#endregion

	#region Object 関数の実装

	/// <summary>
	/// Lists every public property by reflection as name=value pairs separated by commas, including
	/// computed ones such as GiftKind and RemoteTime.
	/// </summary>
	public override string ToString()
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		System.Type t = this.GetType();
		System.Reflection.PropertyInfo[] plist = t.GetProperties();
		foreach(System.Reflection.PropertyInfo p in plist)
		{
			if(sb.Length > 0)
			{
				sb.Append(',');
			}
			sb.Append(p.Name);
			sb.Append('=');
			sb.Append(p.GetValue(this, null));
		}
		string res = string.Format ("[GiftItem: {0}]", sb.ToString());
		return res;
	}

	/// <summary>
	/// A target that is not a GiftItem becomes null through the cast and is silently ignored by the
	/// typed overload.
	/// </summary>
	public void CopyTo(object _obj)
	{
		this.CopyTo(_obj as GiftItem);
	}

	/// <summary>
	/// Copies this instance's public property values onto _obj by reflection; a null target is
	/// ignored.
	/// </summary>
	public void CopyTo(GiftItem _obj)
	{
		if (_obj == null)
		{
			return;
		}
		System.Type tA = typeof (GiftItem);
		System.Type t = this.GetType();
		System.Reflection.PropertyInfo[] plist = t.GetProperties();
		foreach(System.Reflection.PropertyInfo p in plist)
		{
			// Values are set through GiftItem's own property lookup, so properties that exist only
			// on a subclass are skipped, and so are properties with no setter, such as RemoteTime.
			System.Reflection.PropertyInfo pInner = tA.GetProperty(p.Name);
			if(pInner == null || !pInner.CanWrite)
			{
				continue;
			}
			pInner.SetValue (_obj, p.GetValue(this, null), null);
		}
	}

	#endregion



	/// <summary>
	/// Field order must match Deserialize exactly. reqVersion is written first and becomes the
	/// packet version that Deserialize uses to decide which later fields are present. RemoteCount
	/// and ToID are not written, so they come back with default values.
	/// </summary>
	public void Serialize(JALTAROBinaryWriter data, int reqVersion)
	{
		data.WriteInt(reqVersion);
		data.WriteUTF(this.GiftID);
		data.WriteInt((int)this.GiftSource);
		data.WriteUTF(this.RemoteID);
		data.WriteUTF(this.FromID);
		data.WriteUTF(this.FromName);
		data.WriteInt(this.Kind);
		data.WriteInt(this.ItemKind);
		data.WriteInt(this.ItemID);
		data.WriteInt(this.Quantity);
		data.WriteDateTime(this.CreateTime);
		data.WriteInt(this.RemoteTimeEpoch);
		//1240
		data.WriteInt(this.GetKind);
		data.WriteInt(this.EventID);
		data.WriteInt(this.LastEventID);
		data.WriteInt(this.CurrentStage);
		data.WriteUTF(this.CampeignID);
		data.WriteInt(this.ListPriority);
	}

	/// <summary>
	/// The version stored in the stream, not the reqVersion argument, selects the layout. Below
	/// 1240 the five gain fields are absent and get defaults, with GetKind set to unknown. Below
	/// 1360 ListPriority is absent and set to 0. The stored GiftID passes through GenerateGiftID in
	/// the constructor, so a numeric ID also raises the seed.
	/// </summary>
	public static GiftItem Deserialize(JALTAROBinaryReader data, int reqVersion)
	{
		int packetVersion = data.ReadInt();
		string tmpGiftID = data.ReadUTF();
		int tmpGiftSource = data.ReadInt();
		GiftItem res = new GiftItem(tmpGiftSource, tmpGiftID);
		res.RemoteID = data.ReadUTF();
		res.FromID = data.ReadUTF();
		res.FromName = data.ReadUTF();
		res.Kind = data.ReadInt();
		res.ItemKind = data.ReadInt();
		res.ItemID = data.ReadInt();
		res.Quantity = data.ReadInt();
		res.CreateTime = data.ReadDateTime();
		res.RemoteTimeEpoch = data.ReadInt();
		//1240以降
		if(packetVersion >= 1240)
		{
			res.GetKind = data.ReadInt();
			res.EventID = data.ReadInt();
			res.LastEventID = data.ReadInt();
			res.CurrentStage = data.ReadInt();
			res.CampeignID = data.ReadUTF();
		}
		else
		{
			//この情報は異常
			res.GetKind = (int)Def.ITEM_GET_KIND.unknown;
			res.EventID = 0;
			res.LastEventID = 0;
			res.CurrentStage = 0;
			res.CampeignID = "0";
		}
		//1360以降
		if(packetVersion >= 1360)
		{
			res.ListPriority = data.ReadInt();
		}
		else
		{
			//優先度低く(リストの下の方に表示)
			res.ListPriority = 0;
		}
		return res;
	}


	#region Members
	
	//GiftID: EXHiveで利用するIDとは別に、GiftListでユニークにするためのID
	public string GiftID {
		get;
		// Only the constructors assign GiftID, so it stays fixed for the life of the item.
		private set;
	}

	public GiftSource	GiftSource {
		get;
		private set;
	}

	/// <summary>
	/// A view over Kind: reads map the int to GiftKind with NONE as the fallback, and writes store
	/// the enum's int back into Kind.
	/// </summary>
	public GiftKind GiftKind {
		get { return EnumHelper.FromObject<GiftKind> (this.Kind, global::GiftKind.NONE); }
		set { this.Kind = (int)value; }
	}

	/// <summary>
	/// ギフト作成時間: Local時間で扱われる
	/// </summary>
	public DateTime CreateTime
	{
		get;
		set;
	}
	/// <summary>
	/// Converts CreateTime to and from Unix seconds through DateTimeUtil, cast to int; CompareTo
	/// orders gifts by this value.
	/// </summary>
	public int		CreateTimeEpoch
	{
		get { return (int)DateTimeUtil.DateTimeToUnixTimeStamp (this.CreateTime); }
		set { this.CreateTime = DateTimeUtil.UnixTimeStampToDateTime (value);}
	}

	/// <summary>
	/// Unlike EventTime, this conversion applies no ToLocalTime. It has no setter, so CopyTo skips
	/// it.
	/// </summary>
	public DateTime RemoteTime
	{
		get { return DateTimeUtil.UnixTimeStampToDateTime (RemoteTimeEpoch);}
	}

	public int	ListPriority
	{
		get; set;
	}
	#endregion

	#region Members ( disable 'Db4oDatatypeDefinition' is false )

	[MiniJSONAlias("id")]
	public string RemoteID 
	{
		get;
		set;
	} 
	
	[MiniJSONAlias("getcount")]
	public int RemoteCount
	{
		get;
		set;
	}
	
	public string ToID 
	{
		get;
		set;
	} 
	[MiniJSONAlias("fromuuid")]
	public string FromID 
	{
		get;
		set;
	} 
	[MiniJSONAlias("fromuname")]
	public string FromName 
	{
		get;
		set;
	} 

	[MiniJSONAlias("category")]
	public int Kind 
	{
		get;
		set;
	} 
	[MiniJSONAlias("subcategory")]
	public int ItemKind 
	{
		get;
		set;
	} 
	[MiniJSONAlias("itemid")]
	public int ItemID 
	{
		get;
		set;
	} 
	[MiniJSONAlias("quantity")]
	public int Quantity 
	{
		get;
		set;
	} 
	[MiniJSONAlias("ctime")]
	public int RemoteTimeEpoch 
	{
		get;
		set;
	} 

	//GetKind: ゲットタイプ
	[MiniJSONAlias("getkind")]
	public int GetKind {
		get;
		set;
	}
	//EventID:	現在のイベント DownloadNew内で取得
	[MiniJSONAlias("eventid")]
	public int EventID {
		get;
		set;
	}
	//LastEventID:	前回のイベント ID。
	[MiniJSONAlias("lasteventid")]
	public int LastEventID {
		get;
		set;
	}
	//CurrentStage:	ゲット時のステージ
	[MiniJSONAlias("curstage")]
	public int CurrentStage {
		get;
		set;
	}
	[MiniJSONAlias("campaign_id")]
	public string CampeignID {
		get;
		set;
	}
	#endregion

	/// <summary>
	/// Maps the server gift kind onto GiftSource by its int value, with LOCAL as the fallback;
	/// GiftID is not regenerated.
	/// </summary>
	public void SetGiftSource(global::Server.GetGiftKind _kind)
	{
		this.GiftSource = EnumHelper.FromObject<GiftSource>((int)_kind, global::GiftSource.LOCAL);
	}

	/// <summary>
	/// Shared by all GiftItem instances; it holds the last generated ID or the largest numeric ID
	/// loaded, whichever came later or is higher.
	/// </summary>
	private static ulong mGIFT_ID_SEED = 0UL;
}
