// Free daily boosters and continues granted by server campaigns; none are granted offline.
using System;

public class DailyBooster
{
	private bool mDisabled;

	public DateTime ExpirationDate { get; set; }

	public DailyBooster()
	{
		ExpirationDate = DateTime.MinValue;
	}

	// disable: tutorial or multiplayer, where no free booster is offered.
	public void Init(bool disable)
	{
		mDisabled = disable;
	}

	public bool IsEnable(Def.BOOSTER_KIND kind)
	{
		return !mDisabled && GetRemainNum(kind) > 0 && DateTime.Now < ExpirationDate;
	}

	public int GetRemainNum(Def.BOOSTER_KIND kind)
	{
		return 0;
	}
}

public class DailyContinue
{
	private int mRemain;

	public DateTime ExpirationDate { get; set; }

	// The player's free continues (login lottery) and their end.
	public DailyContinue(int remain, DateTime expirationDate)
	{
		mRemain = remain;
		ExpirationDate = expirationDate;
	}

	public bool IsEnable()
	{
		return mRemain > 0 && DateTime.Now < ExpirationDate;
	}

	public int GetRemainNum()
	{
		return mRemain;
	}

	public void SubRemainNum(int num)
	{
		mRemain = Math.Max(0, mRemain - num);
	}
}

// Booster item ids used by rewards (same values as Def.BOOSTER_KIND).
public static class BoosterKind
{
	public const int STRIPE = (int)Def.BOOSTER_KIND.WAVE;
	public const int POPPING = (int)Def.BOOSTER_KIND.BOMB;
	public const int RAINBOW = (int)Def.BOOSTER_KIND.RAINBOW;
}
