/*
 * Holds reward data as two lists, both created empty so that callers can add to them without null
 * checks.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionMansionRewardInfo
{
	public MissionMansionRewardInfo()
	{
		SumRewardList = new List<MissionMansionSumReward>();
		RewardTable = new List<E2RewardData>();
	}
	public List<MissionMansionSumReward> SumRewardList { get; set; }
	public List<E2RewardData> RewardTable { get; set; }
}
