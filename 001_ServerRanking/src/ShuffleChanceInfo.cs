/*
 * Holds two integer settings, a percentage and a count, both defaulting to 0.
 */
using UnityEngine;

public class ShuffleChanceInfo : BaseEventData<ShuffleChanceInfo>
{
	public ShuffleChanceInfo()
	{
		Per = 0;
		LimitNum = 0;
	}

	public int Per{get; set;}		// パーセント
	public int LimitNum{get; set;}	// 枚数
}
