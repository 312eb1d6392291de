/*
 * Classifies single UTF-16 chars by Unicode block, using plain range comparisons. Characters
 * outside the Basic Multilingual Plane arrive as surrogate pairs and match no class.
 */
using System;

// Character classes accepted by the nickname input.
public static class CharUtil
{
	public static bool IsHiragana(char c)
	{
		return c >= '\u3041' && c <= '\u309F';
	}

	public static bool IsKatakana(char c)
	{
		// The last range is the half-width katakana block.
		return (c >= '\u30A0' && c <= '\u30FF') || (c >= '\u31F0' && c <= '\u31FF') || (c >= '\uFF66' && c <= '\uFF9F');
	}

	public static bool IsKanji(char c)
	{
		// U+3005, the ideographic iteration mark, is counted as a kanji.
		return (c >= '\u4E00' && c <= '\u9FFF') || (c >= '\u3400' && c <= '\u4DBF') || (c >= '\uF900' && c <= '\uFAFF') || c == '\u3005';
	}

	// Half- and full-width digits.
	public static bool IsNumber(char c)
	{
		return (c >= '0' && c <= '9') || (c >= '\uFF10' && c <= '\uFF19');
	}

	// Half- and full-width A-Z, a-z.
	public static bool IsLatinLetter(char c)
	{
		return (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '\uFF21' && c <= '\uFF3A') || (c >= '\uFF41' && c <= '\uFF5A');
	}

	public static bool IsAsciiPrintable(char c)
	{
		return c >= ' ' && c <= '~';
	}
}
