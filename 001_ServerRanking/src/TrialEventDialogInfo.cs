/*
 * Holds data for a trial event dialog: basic event fields plus a mountain info object and a reward
 * dictionary keyed by int. IsRewardTwoColomn picks a layout from the reward counts of the first
 * two grade entries. The parameterless constructor fills every field with an empty default; the
 * other constructor and SetDialogInfo set only the two properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrialEventDialogInfo
{
	public string  Name;
	public int     ID;
	public string  URL;
	public string  Description;
	public DateTime    Start;
	public DateTime    End;

	public TrialEventDialogInfo()
	{
		this.Name = string.Empty;
		this.ID = 0;
		this.URL = string.Empty;
		this.Description = string.Empty;
		this.Start = default(DateTime);
		this.End = default(DateTime);
		this.MountainInfo = new TrialMountainInfo();
		this.RewardList = new Dictionary<int, E2RewardData>();
	}

	/// <summary>
	/// Only MountainInfo and RewardList are assigned here, so the other fields keep their type
	/// defaults (null strings, zero ID, default DateTime).
	/// </summary>
	public TrialEventDialogInfo(
		TrialMountainInfo MountainInfo,
		Dictionary<int, E2RewardData> RewardList,
		int PageMax,
		int KeyNum,
		int OpenPageIndex,
		int OpenStageIndex
		)
	{
		this.MountainInfo = MountainInfo;
		this.RewardList = RewardList;
	}

	// 報酬品.
	public Dictionary<int, E2RewardData> RewardList { get; private set; }

	public TrialMountainInfo MountainInfo { get; private set; }

	/// <summary>
	/// Replaces both references at once; callers share the passed objects.
	/// </summary>
	public void SetDialogInfo(TrialMountainInfo MountainInfo, Dictionary<int, E2RewardData> RewardList)
	{
		this.MountainInfo = MountainInfo;
		this.RewardList = RewardList;
	}

	// 2段組みで表示するか.
	public bool IsRewardTwoColomn()
	{
		// Each count is a grade's AppendRewardList size plus one when it awards medals. For
		// example, 2 appended rewards plus medals gives 3, which exceeds 2, so the method returns
		// true.
		int rewardTowLengt = 0;
		int rewardThreeLengt = 0;

		// A null or empty grade list leaves both counts at 0, which gives false.
		if(this.MountainInfo.gradeInfos != null)
		{
			if (0 < this.MountainInfo.gradeInfos.Count)
			{
				rewardTowLengt = this.MountainInfo.gradeInfos[0].AppendRewardList.Count;
				if(this.MountainInfo.gradeInfos[0].GainMedalNum > 0)
				{
					rewardTowLengt = rewardTowLengt + 1;
				}
			}
		}

		if(this.MountainInfo.gradeInfos != null)
		{
			if (1 < this.MountainInfo.gradeInfos.Count)
			{
				rewardThreeLengt = this.MountainInfo.gradeInfos[1].AppendRewardList.Count;
				if(this.MountainInfo.gradeInfos[1].GainMedalNum > 0)
				{
					rewardThreeLengt = rewardThreeLengt + 1;
				}
			}
		}

		// True if either of the first two grades shows more than two reward items.
		return (rewardTowLengt > 2 || rewardThreeLengt > 2);
	}
}
