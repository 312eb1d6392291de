using System;

// Integer rectangle; xMax and yMax are exclusive (a 10x8 field with a one-cell border is (1, 1, 9, 7)).
public struct IntRect
{
	public int xMin;
	public int yMin;
	public int xMax;
	public int yMax;

	public IntRect(int xMin, int yMin, int xMax, int yMax)
	{
		this.xMin = xMin;
		this.yMin = yMin;
		this.xMax = xMax;
		this.yMax = yMax;
	}
}
