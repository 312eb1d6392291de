// An integer point (map grid positions, offsets).
public class JALTAROPoint
{
	public static readonly JALTAROPoint EMPTY = new JALTAROPoint();

	public int X { get; set; }
	public int Y { get; set; }

	public JALTAROPoint()
	{
	}

	public JALTAROPoint(int x, int y)
	{
		X = x;
		Y = y;
	}

	public override string ToString()
	{
		return string.Format("({0},{1})", X, Y);
	}
}
