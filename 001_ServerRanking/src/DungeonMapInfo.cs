/*
 * Settings for one dungeon map: its cookie bonus scale, the cookies needed to clear it and its
 * stage levels. CompareTo sorts by ascending ID and throws ArgumentException for other types or
 * null.
 */
using System;
using System.Collections.Generic;

public class DungeonMapInfo : IComparable
{
	public const int RootNum = 4;

	public int ID { get; set; }

	public float CookieBonusScale { get; set; }

	public int ClearCookieNum { get; set; }

	public List<DungeonStageLevel> StageLevelList { get; set; }

	public int CompareTo(object obj)
	{
		if (!(obj is DungeonMapInfo))
		{
			throw new ArgumentException();
		}
		return this.ID - ((DungeonMapInfo)obj).ID;
	}
}
