/*
 * A reward row unlocked by a cookie count. CompareTo sorts rows by ascending ID and throws
 * ArgumentException for any other type, including null.
 */
using System;

public class CookieReward : IComparable
{
	public int ID { get; set; }

	public int ClearCookieNum { get; set; }

	public int RewardID { get; set; }

	public int AltRewardID { get; set; }

	public int GainMedalNum { get; set; }

	public int CompareTo(object obj)
	{
		if (!(obj is CookieReward))
		{
			throw new ArgumentException();
		}
		return this.ID - ((CookieReward)obj).ID;
	}
}
