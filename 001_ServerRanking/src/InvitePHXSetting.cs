/*
 * Holds one invite campaign's server settings and decides whether to offer it. The invite ID must
 * be newer than the last rewarded one, and the remote time must fall inside the start and end
 * epochs, which are converted to local time.
 */
using System;
using System.Collections.Generic;

public class InvitePHXSetting
{
	public int ID { get; set; }

	public int StartTimeEpoch { get; set; }

	public int EndTimeEpoch { get; set; }

	public string StoreURL_iOS { get; set; }

	public string StoreURL_Android { get; set; }

	public List<int> Reward { get; set; }

	public DateTime StartTime
	{
		get
		{
			return DateTimeUtil.UnixTimeStampToDateTime(StartTimeEpoch).ToLocalTime();
		}
	}

	public DateTime EndTime
	{
		get
		{
			return DateTimeUtil.UnixTimeStampToDateTime(EndTimeEpoch).ToLocalTime();
		}
	}

	/// <summary>
	/// Example: with last rewarded ID 3, ID 4 is enabled and ID 3 is not.
	/// </summary>
	public bool IsEnableID()
	{
		return SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LastGetRewardPHXInviteID < ID;
	}

	public bool IsEnableTime()
	{
		DateTime now = SingletonMonoBehaviour<GameMain>.Instance.GetRemoteTime();
		return IsEnableTime(now);
	}

	/// <summary>
	/// Both ends are inclusive.
	/// </summary>
	public bool IsEnableTime(DateTime now)
	{
		if (StartTime <= now && now <= EndTime)
		{
			return true;
		}
		return false;
	}
}
