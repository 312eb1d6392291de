using System;
using System.Text;

public static class StringUtils
{
	// English plural: more than one adds "s" (a word already ending in "s" is left alone).
	public static void CheckPlural(int count, ref string word)
	{
		if (count > 1 && !string.IsNullOrEmpty(word) && !word.EndsWith("s"))
		{
			word += "s";
		}
	}

	// Seconds to "mm:ss" (minutes keep counting past 59).
	public static string TransTimeDoubleToMMSS(double seconds)
	{
		long total = (long)Math.Max(0.0, Math.Floor(seconds));
		return string.Format("{0:00}:{1:00}", total / 60, total % 60);
	}

	// Drops half- and full-width symbols, keeping "!?&$_@" (and their full-width forms).
	public static string ReplaceIllegalInputString(string input)
	{
		if (string.IsNullOrEmpty(input))
		{
			return input;
		}
		const string keep = "!?&$_@！？＆＄＿＠";
		StringBuilder sb = new StringBuilder(input.Length);
		foreach (char c in input)
		{
			if (keep.IndexOf(c) < 0 && (char.IsPunctuation(c) || char.IsSymbol(c) || char.IsControl(c)))
			{
				continue;
			}
			sb.Append(c);
		}
		return sb.ToString();
	}

	// True when the text contains a word of the NG word lists.
	public static bool CheckNGWord(string input)
	{
		if (string.IsNullOrEmpty(input))
		{
			return false;
		}
		foreach (NGWord[] words in new NGWord[][] { GameMain.NGWords, GameMain.NGWordENs })
		{
			if (words == null)
			{
				continue;
			}
			foreach (NGWord w in words)
			{
				if (w != null && !string.IsNullOrEmpty(w.ngword) && input.IndexOf(w.ngword, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					return true;
				}
			}
		}
		return false;
	}
}
