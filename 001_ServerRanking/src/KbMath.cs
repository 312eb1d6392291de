/*
 * Holds a float degrees-to-radians factor: multiply degrees by Deg2Rad.
 */
using System;

public static class KbMath
{
	public const float Deg2Rad = (float)(Math.PI / 180.0);
}
