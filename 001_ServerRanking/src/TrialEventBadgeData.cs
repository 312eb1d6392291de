/*
 * Describes trial event badges as fixed records built in code, and maps counts to image name
 * strings. CreateDefaultBadgeData returns a new list on each call, with needNum rising from 1 to
 * 55, and GetBadgeNumName turns a count into a name.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// トライアルイベントのバッジの状態データ
/// </summary>
public class TrialEventBadgeData
{
	public int index;
	public int needNum;
	public string normalImageName;
	public string hardImageName;
	public int animeIndex;

	public TrialEventBadgeData(int id, int needNum, string normalImageName, string hardImageName, int animeIndex)
	{
		this.index = id;
		this.needNum = needNum;
		this.normalImageName = normalImageName;
		this.hardImageName = hardImageName;
		this.animeIndex = animeIndex;
	}


	public static List<TrialEventBadgeData> CreateDefaultBadgeData()
	{
		List<TrialEventBadgeData> data = new List<TrialEventBadgeData>()
		{
			new TrialEventBadgeData(0, 1, "26", "29", 0),
			new TrialEventBadgeData(1, 3, "27", "30", 0),
			new TrialEventBadgeData(2, 5, "28", "31", 0),
			new TrialEventBadgeData(3, 10, "53", "56", 1),
			new TrialEventBadgeData(4, 15, "54", "57", 1),
			new TrialEventBadgeData(5, 20, "55", "58", 1),
			new TrialEventBadgeData(6, 25, "59", "62", 2),
			new TrialEventBadgeData(7, 30, "60", "63", 2),
			new TrialEventBadgeData(8, 35, "61", "64", 2),
			new TrialEventBadgeData(9 , 40, "65", "68", 3),
			new TrialEventBadgeData(10, 45, "66", "69", 3),
			new TrialEventBadgeData(11, 50, "67", "70", 3),
			new TrialEventBadgeData(12, 55, "67", "70", 3),
		};

		return data;
	}

	public static string GetDefaultIconName(Def.TRIAL_MOUNTAIN_GRADE grade)
	{
		// Returns the same name for every grade.
		return "42";
	}

	static public string GetBadgeNumName(int num)
	{
		if (num == 0)
		{
			return "74";
		}
		if (num > 9)
		{
			num = 9;
		}
		// Returns 31 plus the count capped at 9, e.g. 4 gives "35" and 12 gives "40"; zero is
		// handled above.
		return (31 + num).ToString();
	}
}
