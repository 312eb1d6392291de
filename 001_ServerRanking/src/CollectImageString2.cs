/*
 * Shows how many items are still to collect, as target minus collected clamped to 0–99, through
 * the NumberImageString base.
 */
using UnityEngine;

public class CollectImageString2 : NumberImageString
{
	private int mTargetNum;
	private int mCollectNum;

	/// <summary>
	/// Stores both inputs so IsNumZero can recompute later. For example, 10 and 12 give 0, and 150
	/// and 20 give 99.
	/// </summary>
	private int CalculateNum(int targetNum, int collectNum)
	{
		this.mTargetNum = targetNum;
		this.mCollectNum = collectNum;
		return Mathf.Max(0, Mathf.Min(this.mTargetNum - this.mCollectNum, 0x63));
	}

	private int GetCurrentNum()
	{
		return this.CalculateNum(this.mTargetNum, this.mCollectNum);
	}

	/// <summary>
	/// True once the collected count meets or passes the target.
	/// </summary>
	public bool IsNumZero()
	{
		return this.GetCurrentNum() == 0;
	}

	public void Init(int targetNum, int collectNum, int depth, float scale)
	{
		int num;
		num = this.CalculateNum(targetNum, collectNum);
		base.Init(3, num, depth, scale, UIWidget.Pivot.Center, false, false, 0);
		return;
	}

	public void Init(int targetNum, int collectNum, int depth, float scale, UIWidget.Pivot _pivot, bool _usejelly)
	{
		int num;
		num = this.CalculateNum(targetNum, collectNum);
		base.Init(3, num, depth, scale, _pivot, _usejelly, false, 0);
		return;
	}

	public void SetNum(int targetNum, int collectNum)
	{
		int num;
		num = this.CalculateNum(targetNum, collectNum);
		base.SetNum(num);
		return;
	}
}
