using System;
using System.Collections;
using System.Globalization;
using System.Text;

// JSON text to Hashtable / ArrayList / string / double / bool / null; null when the text is not JSON.
public static class NewJSON
{
	public static object JsonDecode(string json)
	{
		if (json == null)
		{
			return null;
		}
		int i = 0;
		bool ok = true;
		object v = ParseValue(json, ref i, ref ok);
		SkipWhite(json, ref i);
		return (ok && i == json.Length) ? v : null;
	}

	private static void SkipWhite(string s, ref int i)
	{
		while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
	}

	private static object ParseValue(string s, ref int i, ref bool ok)
	{
		SkipWhite(s, ref i);
		if (i >= s.Length) { ok = false; return null; }
		char c = s[i];
		if (c == '{')
		{
			Hashtable h = new Hashtable();
			i++;
			SkipWhite(s, ref i);
			if (i < s.Length && s[i] == '}') { i++; return h; }
			while (ok)
			{
				SkipWhite(s, ref i);
				if (i >= s.Length || s[i] != '"') { ok = false; break; }
				string key = ParseString(s, ref i, ref ok);
				SkipWhite(s, ref i);
				if (i >= s.Length || s[i] != ':') { ok = false; break; }
				i++;
				h[key] = ParseValue(s, ref i, ref ok);
				SkipWhite(s, ref i);
				if (i < s.Length && s[i] == ',') { i++; continue; }
				if (i < s.Length && s[i] == '}') { i++; break; }
				ok = false;
			}
			return h;
		}
		if (c == '[')
		{
			ArrayList a = new ArrayList();
			i++;
			SkipWhite(s, ref i);
			if (i < s.Length && s[i] == ']') { i++; return a; }
			while (ok)
			{
				a.Add(ParseValue(s, ref i, ref ok));
				SkipWhite(s, ref i);
				if (i < s.Length && s[i] == ',') { i++; continue; }
				if (i < s.Length && s[i] == ']') { i++; break; }
				ok = false;
			}
			return a;
		}
		if (c == '"') return ParseString(s, ref i, ref ok);
		if (string.CompareOrdinal(s, i, "true", 0, 4) == 0) { i += 4; return true; }
		if (string.CompareOrdinal(s, i, "false", 0, 5) == 0) { i += 5; return false; }
		if (string.CompareOrdinal(s, i, "null", 0, 4) == 0) { i += 4; return null; }
		int start = i;
		while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
		double d;
		if (i > start && double.TryParse(s.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
		ok = false;
		return null;
	}

	private static string ParseString(string s, ref int i, ref bool ok)
	{
		StringBuilder sb = new StringBuilder();
		i++;
		while (i < s.Length)
		{
			char c = s[i++];
			if (c == '"') return sb.ToString();
			if (c != '\\') { sb.Append(c); continue; }
			if (i >= s.Length) break;
			char e = s[i++];
			switch (e)
			{
			case 'b': sb.Append('\b'); break;
			case 'f': sb.Append('\f'); break;
			case 'n': sb.Append('\n'); break;
			case 'r': sb.Append('\r'); break;
			case 't': sb.Append('\t'); break;
			case 'u':
				if (i + 4 > s.Length) { ok = false; return sb.ToString(); }
				sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber));
				i += 4;
				break;
			default: sb.Append(e); break;
			}
		}
		ok = false;
		return sb.ToString();
	}
}
