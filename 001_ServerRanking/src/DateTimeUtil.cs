using System;

public static class DateTimeUtil
{
	public static readonly DateTime UtcUnitTimeEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	// The epoch in local time: the "never" value of saved times (ReadDateTime returns local time).
	public static DateTime UnitTimeEpoch
	{
		get { return UtcUnitTimeEpoch.ToLocalTime(); }
	}

	public static DateTime Yesterday
	{
		get { return DateTime.Now.AddDays(-1); }
	}

	// Seconds since the epoch to a UTC time.
	public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
	{
		return UtcUnitTimeEpoch.AddSeconds(unixTimeStamp);
	}

	// Milliseconds since the epoch to a UTC time.
	public static DateTime JavaTimeStampToDateTime(double javaTimeStamp)
	{
		return UtcUnitTimeEpoch.AddMilliseconds(javaTimeStamp);
	}

	public static long DateTimeToUnixTimeStamp(DateTime dateTime)
	{
		return (long)Math.Floor((dateTime.ToUniversalTime() - UtcUnitTimeEpoch).TotalSeconds);
	}

	public static long BetweenSeconds(DateTime from, DateTime to)
	{
		return (long)(to - from).TotalSeconds;
	}

	public static long BetweenMinutes(DateTime from, DateTime to)
	{
		return (long)(to - from).TotalMinutes;
	}

	// Calendar days between the two dates (time of day ignored).
	public static long BetweenDays0(DateTime from, DateTime to)
	{
		return (long)(to.Date - from.Date).TotalDays;
	}

	public static DateTime GetDate(DateTime dateTime)
	{
		return dateTime.Date;
	}

	public static string GetShortTime(DateTime dateTime)
	{
		return dateTime.ToString("MM/dd HH:mm");
	}
}
