/*
 * Thin wrapper that formats text through string.Format with given arguments.
 */
using System;

public static class TextUtil
{
	public static string Format(string format, params object[] args)
	{
		return string.Format(format, args);
	}
}
