/*
 * Pairs an integer x with a list of integer floors.
 */
using System.Collections.Generic;

public class MissionMansionHouseInfo
{
	public int x
	{
		get;
		set;
	}

	public List<int> floors
	{
		get;
		set;
	}
}
