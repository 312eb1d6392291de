/*
 * Helpers over one page's list of cell saves: summing their stars and clearing Pass on chosen
 * cells.
 */
using System.Collections.Generic;

internal static class Event5CellSaveDataExtensions
{
	public static int PageTotalStar(this List<Event5CellSaveData> list)
	{
		int num = 0;
		foreach (Event5CellSaveData event5CellSaveData in list)
		{
			num += event5CellSaveData.Star;
		}
		return num;
	}

	public static void ResetPass(this List<Event5CellSaveData> list, List<int> stage)
	{
		// Each value is used as a list position, and a value out of range throws
		// ArgumentOutOfRangeException.
		foreach (int index in stage)
		{
			list[index].ResetPass();
		}
	}
}
