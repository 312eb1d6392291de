/*
 * Tracks how many uses remain of one daily booster or continue item tied to a calendar date. The
 * availability checks require the right kind, a positive count and the same date, and they ignore
 * the time of day.
 */
using System;

public class DailyItem
{
	public DateTime mPeriod;
	public KIND mKind;
	public int mItem;
	public int mRemainNum;

	public DailyItem(DateTime period, KIND kind, int item, int remainNum)
	{
		mPeriod = period;
		mKind = kind;
		mItem = item;
		mRemainNum = remainNum;
	}

	public enum KIND
	{
		NONE,
		BOOSTER,		//ブースター
		CONTINUE,		//コンティニュー
	}

	public bool Equals(DateTime period, KIND kind, int item)
	{
		return (this.mPeriod.Date == period.Date && this.mKind == kind && this.mItem == item);
	}

	public void AddRemain(int num)
	{
		mRemainNum += num;
	}

	public void SubRemain(int num)
	{
		mRemainNum -= num;
		// Removal is clamped at zero, so 2 minus 5 leaves 0. AddRemain has no upper limit.
		if (mRemainNum < 0)
		{
			mRemainNum = 0;
		}
	}

	public int GetRemain()
	{
		return mRemainNum;
	}

	public Def.BOOSTER_KIND GetBoosterKind()
	{
		if (mKind == KIND.BOOSTER)
		{
			// mItem is cast directly to the booster kind, so it must hold a valid Def.BOOSTER_KIND
			// value.
			return (Def.BOOSTER_KIND)mItem;
		}

		return Def.BOOSTER_KIND.NONE;
	}

	public bool IsAvailableBooster(DateTime period)
	{
		return (mKind == KIND.BOOSTER && mRemainNum > 0 && mPeriod.Date == period.Date);
	}

	public bool IsAvailableContinue(DateTime period)
	{
		return (mKind == KIND.CONTINUE && mRemainNum > 0 && mPeriod.Date == period.Date);
	}
}
