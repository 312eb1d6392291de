/*
 * Holds the saved state that decides when purchase offers appear again. Each class has a binary
 * Serialize/Deserialize pair whose first field is a short version number. LimitedPcoSaveData
 * tracks one time-limited offer window, its expiry and when it was last offered, and derives
 * reminders at 24, 48 and 72 hours. LevelSegmentPcoSaveData stores per-IAPKind purchase counters
 * and forced-display flags. ForceDispPurchaseDialogSaveData records which sale was last forced on
 * screen and when, using server Unix time, so the same sale waits 24 hours before being forced
 * again.
 */
using System;

/////////////////////////////////////////
/// LimitedPcoSave Data 
/////////////////////////////////////////
public class LimitedPcoSaveData{
	/// <summary>
	/// Expired starts true, so a record created without data never counts as an active campaign.
	/// </summary>
	public LimitedPcoSaveData()
	{
		this.PcoKind 				= PurchaceItemInfo.PCOKind.NONE;
		this.LimitedPCOSegment 		= PurchaceItemInfo.LimitedPCOSegment.NONE;
		this.StartTime 				= DateTimeUtil.UnitTimeEpoch;
		this.EndTime 				= DateTimeUtil.UnitTimeEpoch;
		this.Expired 				= true;
		this.LastOfferTime 			= DateTimeUtil.UnitTimeEpoch;
	}
	
	/// <summary>
	/// A new window starts unexpired, with LastOfferTime equal to startTime, which IsRemindOffer
	/// reads as an offer made at hour 0.
	/// </summary>
	public LimitedPcoSaveData(PurchaceItemInfo.PCOKind pcoKind, 
	                          PurchaceItemInfo.LimitedPCOSegment limitedPCOSegment,
	                          System.DateTime startTime, 
	                          System.DateTime endTime)
	{
		this.PcoKind 				= pcoKind;
		this.LimitedPCOSegment 		= limitedPCOSegment;
		
		this.StartTime 				= startTime;
		this.EndTime 				= endTime;
		this.Expired 				= false;
		this.LastOfferTime 			= startTime;
	}
	
	/// <summary>
	/// The short version is written first; Deserialize checks it to know whether LastOfferTime
	/// follows.
	/// </summary>
	public void Serialize(JALTAROBinaryWriter data)
	{
		data.WriteShort(1560);
		data.WriteInt((int)this.PcoKind);
		data.WriteInt((int)this.LimitedPCOSegment);
		data.WriteDateTime(StartTime);
		data.WriteDateTime(EndTime);
		data.WriteBool(Expired);
		data.WriteDateTime(LastOfferTime);
	}
	
	public static LimitedPcoSaveData Deserialize(JALTAROBinaryReader data, int reqVersion)
	{
		JALTAROLog.I("LimitedPcoSaveData Deserialize 0");
		LimitedPcoSaveData res = new LimitedPcoSaveData();
		short savedClientVersion = data.ReadShort();
		
		// LimitedPCOKIndのテーブル変わってたらバグなので再考しないと行けないよ
		int iPCOKind = data.ReadInt();
		res.PcoKind = EnumHelper.FromObject<PurchaceItemInfo.PCOKind>(iPCOKind, PurchaceItemInfo.PCOKind.NONE);
		
		// PCOSegment
		int iSegment = data.ReadInt();
		res.LimitedPCOSegment = EnumHelper.FromObject<PurchaceItemInfo.LimitedPCOSegment>(iSegment, PurchaceItemInfo.LimitedPCOSegment.NONE);
		
		// Time
		res.StartTime = data.ReadDateTime();
		res.EndTime = data.ReadDateTime();
		res.Expired = data.ReadBool();
		
		// Records saved with a version below 1420 have no LastOfferTime, so it falls back to
		// DateTimeUtil.UnitTimeEpoch.
		if (savedClientVersion >= 1420) {
			res.LastOfferTime = data.ReadDateTime();	
		} else {
			res.LastOfferTime = DateTimeUtil.UnitTimeEpoch;	
		}
		return res;
	}
	
	/// <summary>
	/// True only when PcoKind is set, Expired is false and now lies between StartTime and EndTime,
	/// both ends included.
	/// </summary>
	public bool IsEnableCampaign(System.DateTime now)
	{
		// PCOKindなしなら販売なし
		if (this.PcoKind == PurchaceItemInfo.PCOKind.NONE) {
			return false;
		}
		
		if (this.Expired) {
			return false;
		}
		
		if(this.StartTime <= now && now <= this.EndTime)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Sets Expired once now has reached EndTime, provided now is also at or after StartTime.
	/// Nothing here clears the flag, so later calls with an earlier now still see the window as
	/// expired.
	/// </summary>
	public void CheckExpiredTime(System.DateTime now)
	{
		// PCOKindなしなら販売なし
		if (this.PcoKind == PurchaceItemInfo.PCOKind.NONE) {
			return;
		}
		
		if (this.Expired) {
			return;
		}
		
		if(this.StartTime <= now && now >= this.EndTime)
		{
			this.Expired = true;
			return;
		}		
	}

	/// <summary>
	/// Compares the hours since StartTime for now and for LastOfferTime to find a 72, 48 or 24 hour
	/// mark crossed since the last offer. For example, with now at StartTime plus 50 hours and the
	/// last offer at plus 30 hours, the 72 check fails and the 48 check passes (50 &gt;= 48, 30
	/// &lt; 48), so it returns true. LastOfferTime is not updated here, so the result stays true
	/// until that field moves past the mark.
	/// </summary>
	public bool IsRemindOffer(System.DateTime now)
	{
		if (!IsEnableCampaign(now)) {
			return false;
		}

		var curSpan = now - this.StartTime;
		var lastSpan = this.LastOfferTime - this.StartTime;

		if (72 <= curSpan.TotalHours && lastSpan.TotalHours < 72) {
			JALTAROLog.I("IsRemindOffer:72 Hour");
			return true;
		}

		if (48 <= curSpan.TotalHours && lastSpan.TotalHours < 48) {
			JALTAROLog.I("IsRemindOffer:48 Hour");
			return true;
		}

		if (24 <= curSpan.TotalHours && lastSpan.TotalHours < 24) {
			JALTAROLog.I("IsRemindOffer:24 Hour");
			return true;
		}

		return false;
	}

	public PurchaceItemInfo.PCOKind 				PcoKind;
	// Segmentを見て、直接指定してる
	public PurchaceItemInfo.LimitedPCOSegment 		LimitedPCOSegment;		
	public System.DateTime 							StartTime;
	public System.DateTime 							EndTime;
	public bool										Expired;
	public System.DateTime							LastOfferTime;
}


/////////////////////////////////////////
/// LevelSegmentPCOSaveData Data 
/////////////////////////////////////////
public class LevelSegmentPcoSaveData{
	public LevelSegmentPcoSaveData()
	{
		this.buyNumTable = new EnumCounterTable<PurchaceItemInfo.IAPKind>();
		this.forceDispTable = new EnumFlagTable<PurchaceItemInfo.IAPKind>();
	}

	public EnumCounterTable<PurchaceItemInfo.IAPKind>	buyNumTable
	{
		get; set;
	}
	
	public EnumFlagTable<PurchaceItemInfo.IAPKind>		forceDispTable
	{
		get; set;
	}
	

	
	/// <summary>
	/// Writes a short version, then the two tables in a fixed order; Deserialize reads the version
	/// and discards it.
	/// </summary>
	public void Serialize(JALTAROBinaryWriter data)
	{
		data.WriteShort(1560);
		this.buyNumTable.Serialize(data);
		this.forceDispTable.Serialize(data);
	}
	
	public static LevelSegmentPcoSaveData Deserialize(JALTAROBinaryReader data, int reqVersion)
	{
		JALTAROLog.I("LimitedPcoSaveData Deserialize 0");
		LevelSegmentPcoSaveData res = new LevelSegmentPcoSaveData();
		data.ReadShort();

		res.buyNumTable = EnumCounterTable<PurchaceItemInfo.IAPKind>.Deserialize(data, reqVersion);
		res.forceDispTable = EnumFlagTable<PurchaceItemInfo.IAPKind>.Deserialize(data);

		return res;
	}
}

public class ForceDispPurchaseDialogSaveData {
	public ForceDispPurchaseDialogSaveData()
	{
		LastForceDispTime		= 0;
		LastGemSaleID			= 0;
		LastPCOKind				= 0;
		LastPCOSubKind			= 0;
	}

	public int	LastForceDispTime
	{
		get; set;
	}
	
	public int	LastGemSaleID
	{
		get; set;
	}
	
	public int	LastPCOKind
	{
		get; set;
	}
	
	public int	LastPCOSubKind
	{
		get; set;
	}

	/// <summary>
	/// 24 hours expressed in minutes, the minimum wait before the same sale may be forced on screen
	/// again.
	/// </summary>
	public static readonly int LimitMinutes	= 24 * 60;

	/// <summary>
	/// Records a forced dialog just shown: the current server time, the gem sale ID (0 without one)
	/// and, for a PCO, its local sale type plus a sub key chosen by that type. The sub key is the
	/// start epoch for NONE, the IAPKind for LEVEL and 0 for BEGGINER; other types, or a LEVEL item
	/// with no PurchaceItemInfo, leave it at 0.
	/// </summary>
	public void UodateState(GemCampaignSale ggcp, PCOSaleEntry pco)
	{
		this.LastForceDispTime		= 0;
		this.LastGemSaleID			= 0;
		this.LastPCOKind			= 0;
		this.LastPCOSubKind			= 0;

		this.LastForceDispTime		= GameMain.GetRemoteUnixTime();
		if (ggcp != null) {
			this.LastGemSaleID		= ggcp.npcpid;
		} else {
			this.LastGemSaleID		= 0;
		}

		if (pco != null) {
			this.LastPCOKind		= pco.LocalSaleType;

			switch ((PCOSaleEntry.PCOLocalSaleKind)pco.LocalSaleType) {
			case PCOSaleEntry.PCOLocalSaleKind.NONE:
				// サーバの開始日付(時刻だけのカウンタ)
				this.LastPCOSubKind	= pco.StartTimeEpoch;
				break;
				
			case PCOSaleEntry.PCOLocalSaleKind.LEVEL:
				// ローカルで作り出した関係値を入れなければならない
				PurchaceItemInfo pii = PurchaceItemInfo.GetPurchaceItemInfo(pco.Kind);
				if (pii != null) {
					this.LastPCOSubKind	= (int) pii.kind;
				}
				break;
				
			case PCOSaleEntry.PCOLocalSaleKind.BEGGINER:
				// ビギナは一個固定
				this.LastPCOSubKind	= 0;
				break;
			}
		}
	}
	
	/// <summary>
	/// A different sale ID may be shown at once; the same ID waits until IsTimePast allows it.
	/// </summary>
	public bool IsispNoIAPCampaign(int npcpid) {
		// ID違うなら、また出す
		if (this.LastGemSaleID != npcpid) {
			return true;
		}
		
		return IsTimePast();
	}

	public bool IsDispLimitedPCO() {
		return true;
	}
	
	/// <summary>
	/// Shows at once if the last PCO shown was not type 0 or had another start time; otherwise it
	/// waits 24 hours.
	/// </summary>
	public bool IsDispNormakPCO(int starttime) {
		// ここのiPCOはPCO種別
		if (LastPCOKind != (int)0) {
			return true;
		}

		// 開始日付(時刻のみ)
		if (LastPCOSubKind != starttime) {
			return true;
		}

		return IsTimePast();
	}

	/// <summary>
	/// Same rule as IsDispNormakPCO, for PCO type 1 keyed by IAPKind.
	/// </summary>
	public bool IsDispLevelPCO(PurchaceItemInfo.IAPKind IAPKind) {
		// ここのiPCOはPCO種別
		if (LastPCOKind != (int)1) {
			return true;
		}
		if (LastPCOSubKind != (int) IAPKind) {
			return true;
		}
		
		return IsTimePast();
	}

	/// <summary>
	/// A stored time ahead of now returns false. Otherwise the result is true once at least 1440
	/// minutes have passed; for example, 86,399 seconds gives false and 86,400 gives true.
	/// </summary>
	private bool IsTimePast() {
		int nowTime = GameMain.GetRemoteUnixTime();
		if (nowTime < this.LastForceDispTime) {
			return false;
		}

		var futureTime = LimitMinutes;
		var diffSpan = TimeSpan.FromSeconds(nowTime - LastForceDispTime);

		if (diffSpan.TotalMinutes < futureTime) {
			return false;
		}
		
		return true;
	}
	
	//データ読み込み、データ書き込み
	public void Serialize(JALTAROBinaryWriter data)
	{
		data.WriteShort(1560);
		data.WriteInt(this.LastForceDispTime);
		data.WriteInt(this.LastGemSaleID);
		data.WriteInt(this.LastPCOKind);
		data.WriteInt(this.LastPCOSubKind);
	}
	
	/// <summary>
	/// Fields are read in the order Serialize writes them; the version short is read but no branch
	/// depends on it.
	/// </summary>
	public static ForceDispPurchaseDialogSaveData Deserialize(JALTAROBinaryReader data, int reqVersion)
	{
		ForceDispPurchaseDialogSaveData res = new ForceDispPurchaseDialogSaveData();

		short savedClientVersion = data.ReadShort ();		// まだ特に使ってない、要注意
		res.LastForceDispTime			= data.ReadInt(); 
		res.LastGemSaleID				= data.ReadInt();
		res.LastPCOKind					= data.ReadInt();
		res.LastPCOSubKind				= data.ReadInt();
		
		return res;
	}
}
