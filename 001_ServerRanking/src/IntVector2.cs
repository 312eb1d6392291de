/*
 * An integer x/y pair with value equality, addition and a sentinel meaning no position.
 */
using System;

// Integer board position.
public struct IntVector2
{
	public int x;
	public int y;

	// Stands for "no position"; callers compare x and y with it.
	public static readonly IntVector2 NullVector = new IntVector2(-1, -1);

	public IntVector2(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public static IntVector2 operator +(IntVector2 a, IntVector2 b)
	{
		return new IntVector2(a.x + b.x, a.y + b.y);
	}

	public static bool operator ==(IntVector2 a, IntVector2 b)
	{
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(IntVector2 a, IntVector2 b)
	{
		return !(a == b);
	}

	public override bool Equals(object obj)
	{
		// Only a boxed IntVector2 with the same x and y is equal; any other type or null gives
		// false.
		return obj is IntVector2 && this == (IntVector2)obj;
	}

	public override int GetHashCode()
	{
		// For example, (1, 2) hashes to 65601; equal vectors always hash alike.
		return x * 65599 + y;
	}

	public override string ToString()
	{
		return "(" + x + ", " + y + ")";
	}
}
