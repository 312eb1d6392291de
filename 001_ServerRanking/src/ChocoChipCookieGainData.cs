/*
 * Holds the cookies gained on one map and works out once, in the constructor, how many extra
 * cookies the map's bonus multiplier adds. It then exposes totals and display strings built from
 * those stored parts. The getters only add the stored values, so changing mGemBonus or any other
 * input later does not recompute the stored counts.
 */
using System;

public class ChocoChipCookieGainData
{
	public ChocoChipCookieGainData(int gainCookieNum, int mapno, float mapBonus)
	{
		this.mGainCookieNum = gainCookieNum;
		this.mMapNo = mapno;
		this.mMapBonus = mapBonus;
		// A bonus of 1 or less adds nothing. Above 1, the product is rounded to two decimals and
		// then raised to the next integer. For example, 15 cookies at 1.5 gives 22.5, the ceiling
		// is 23, and the bonus is 8. Rounding first strips float noise, so a product like
		// 11.0000001 counts as 11 and not 12.
		if (this.mMapBonus > 1f)
		{
			double value = (double)((float)this.mGainCookieNum * this.mMapBonus);
			double value2 = Math.Round(value, 2, MidpointRounding.AwayFromZero);
			int num = Convert.ToInt32(Math.Ceiling(value2));
			this.mMapBonusGainCookie = num - this.mGainCookieNum;
			// A negative gain drives the bonus below zero. For example, -4 at 1.5 gives -6, and -6
			// - (-4) = -2, which is clamped to 0.
			if (this.mMapBonusGainCookie < 0)
			{
				this.mMapBonusGainCookie = 0;
			}
		}
		else
		{
			this.mMapBonusGainCookie = 0;
		}
		int num2 = this.mGainCookieNum + this.mMapBonusGainCookie;
		this.mGemBonusAddCookieNum = num2 - num2 * this.mGemBonus;
		this.mGemBonus = 2;
		this.mGemBonusPrice = 3;
	}

	public int mDispMapNo
	{
		get
		{
			// Converts the zero-based map number to a one-based number for display.
			return this.mMapNo + 1;
		}
	}

	public int mGainCookieNum { get; private set; }

	public int mMapBonusGainCookie { get; private set; }

	public int mGemBonusAddCookieNum { get; private set; }

	public int mGemBonusPrice { get; private set; }

	public int mMapBonusedTotalGainCookieNum
	{
		get
		{
			return this.mGainCookieNum + this.mMapBonusGainCookie;
		}
	}

	public int mGemBonusedTotalGainCookieNum
	{
		get
		{
			return this.mGainCookieNum + this.mMapBonusGainCookie + this.mGemBonusAddCookieNum;
		}
	}

	public bool mbIsEnableGemBonus
	{
		get
		{
			// The gem bonus is offered only once the gained cookies plus the map bonus reach 10.
			return this.mMapBonusedTotalGainCookieNum >= 10;
		}
	}

	public string DispMapBonus
	{
		get
		{
			// Formats with one decimal place, so 1.5 shows as "1.5" and 2 shows as "2.0".
			return this.mMapBonus.ToString("F1");
		}
	}

	public string DispGemBonus
	{
		get
		{
			return this.mGemBonus.ToString();
		}
	}

	private int mMapNo;

	private float mMapBonus;

	public int mGemBonus;
}
