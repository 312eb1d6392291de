/*
 * A reward row for clearing a map. CompareTo sorts by ascending ID and throws ArgumentException
 * for other types or null.
 */
using System;

public class MapReward : IComparable
{
	public int ID { get; set; }

	public int RewardID { get; set; }

	public int AltRewardID { get; set; }

	public int GainMedalNum { get; set; }

	public int CompareTo(object obj)
	{
		if (!(obj is MapReward))
		{
			throw new ArgumentException();
		}
		return this.ID - ((MapReward)obj).ID;
	}
}
