/*
 * Plain data pairing a reward id with a clear count.
 */
using UnityEngine;

public class MissionMansionSumReward
{
	public MissionMansionSumReward()
	{
	}
	public int ID { get; set; }
	public int ClearNum { get; set; }
}
