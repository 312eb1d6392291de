/*
 * Keeps a per-day usage count, saved as an int plus a timestamp, and resets it once the server
 * clock from GameMain's network profile has moved into a new day since the last recorded time.
 * CountDayViewNum and UpdateLastView both read that clock. Without a network profile there is no
 * reset and no timestamp update. GetNum reports 0 once a new day has begun, even before
 * UpdateLastView clears the stored count.
 */
using UnityEngine;
using System;

/// <summary>
/// 1日ごとの回数のカウントデータ
/// </summary>
public class DayCountData
{
	public DayCountData()
	{
		TodayNum = 0;
		LastTime = DateTimeUtil.UnitTimeEpoch;
	}

	private int TodayNum
	{
		get;
		set;
	}

	private System.DateTime LastTime
	{
		get;
		set;
	}

	public System.DateTime GetLastTime()
	{
		return LastTime;
	}

	public void CountDayViewNum()
	{
		//カウント前に日付更新
		UpdateLastView();

		TodayNum++;
	}

	public void UpdateLastView()
	{
		if (SingletonMonoBehaviour<GameMain>.Instance.NetworkProfile != null)
		{
			if (IsDayFirst())
			{
				TodayNum = 0;
			}

			System.DateTime localTime = DateTimeUtil.UnixTimeStampToDateTime(SingletonMonoBehaviour<GameMain>.Instance.NetworkProfile.time).ToLocalTime();
			LastTime = localTime;
		}
	}

	public int GetNum()
	{
		int num = TodayNum;

		if (IsDayFirst())
		{
			num = 0;
		}
		
		return num;
	}

	public bool IsDayFirst()
	{
		if (SingletonMonoBehaviour<GameMain>.Instance.NetworkProfile != null)
		{
			System.DateTime localTime = DateTimeUtil.UnixTimeStampToDateTime(SingletonMonoBehaviour<GameMain>.Instance.NetworkProfile.time).ToLocalTime();
			if (LastTime < localTime)
			{
				if (DateTimeUtil.BetweenDays0(LastTime, localTime) >= 1)
				{
					//その日初めてかどうか
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Write order must match Deserialize: the count first, then the timestamp.
	/// </summary>
	public void Serialize(JALTAROBinaryWriter data)
	{
		data.WriteInt(TodayNum);
		data.WriteDateTime(LastTime);
	}

	public static DayCountData Deserialize(JALTAROBinaryReader data, int reqVersion)
	{
		JALTAROLog.I("DayCountData Deserialize 0");
		var res = new DayCountData();
		res.TodayNum = data.ReadInt();
		res.LastTime = data.ReadDateTime();
		return res;
	}
}
