/*
 * Groups a dungeon's map, cookie and reward tables. The constructor creates all three lists empty,
 * so callers can add to them without null checks.
 */
using System.Collections.Generic;

public class DungeonReward
{
	public DungeonReward()
	{
		this.MapList = new List<MapReward>();
		this.CookieList = new List<CookieReward>();
		this.RewardTable = new List<E2RewardData>();
	}

	public List<MapReward> MapList { get; set; }

	public List<CookieReward> CookieList { get; set; }

	public List<E2RewardData> RewardTable { get; set; }
}
