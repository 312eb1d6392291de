using System;

/// <summary>
/// 期間イベント基幹情報
/// </summary>
public class EventBaseInfo : BaseEventData<EventBaseInfo>
{
	public EventBaseInfo()
	{
		this.EventType = SeasonEventType.NONE;
		this.TrialType = TrialEventType.NONE;
		this.StartTimeEpoch = 0;
		this.EndTimeEpoch = 0;
		this.Id = 0;
		this.icon = 0;
		this.Name = string.Empty;
		this.Description = string.Empty;
		this.HowToURL_Android = string.Empty;
		this.HowToURL_iOS = string.Empty;
		this.PartnerId = 0;
		this.SkinId = 0;
		this.NoticeIconId = 0;
		this.TrialMaxLevel = 0;
		this.starGainMedal = 0;
		this.FMsg = string.Empty;
	}
	public SeasonEventType EventType
	{
		get;
		set;
	}

	public TrialEventType TrialType
	{
		get;
		set;
	}

	public int StartTimeEpoch
	{
		get;
		set;
	}

	public int EndTimeEpoch
	{
		get;
		set;
	}

	public int Id
	{
		get;
		set;
	}

	public int icon
	{
		get;
		set;
	}

	public string Name
	{
		get;
		set;
	}

	public string HowToURL_Android
	{
		get;
		set;
	}

	public string HowToURL_iOS
	{
		get;
		set;
	}

	public string Description
	{
		get;
		set;
	}

	public int PartnerId
	{
		get;
		set;
	}

	public int SkinId
	{
		get;
		set;
	}

	public string PresentBoxImageName
	{
		get;
		set;
	}

	public int ThemeId
	{
		get;
		set;
	}

	public int NoticeIconId
	{
		get;
		set;
	}

	public int starGainMedal
	{
		get;
		set;
	}

	public string FMsg
	{
		get;
		set;
	}
	public int TrialMaxLevel
	{
		get;
		set;
	}

	/// <summary>
	/// サーバーでの、ソーシャルランキングの識別ID。
	/// </summary>
	public string RankingID
	{
		get;
		set;
	}

	/// <summary>
	/// イベント開始時間
	/// </summary>
	/// <value>The start time.</value>
	public DateTime StartTime
	{
		get
		{
			return DateTimeUtil.UnixTimeStampToDateTime(StartTimeEpoch).ToLocalTime();
		}
	}

	/// <summary>
	/// イベント終了時間
	/// </summary>
	/// <value>The end time.</value>
	public DateTime EndTime
	{
		get
		{
			return DateTimeUtil.UnixTimeStampToDateTime(EndTimeEpoch).ToLocalTime();
		}
	}

#if UNITY_IPHONE
	public string HowToURL
	{
		get
		{
			return HowToURL_iOS;
		}
	}
#else
	public string HowToURL
	{
		get
		{
			return HowToURL_Android;
		}
	}
#endif
}
