using System;
using System.Collections.Generic;

public static class PathUtil
{
	// First folder of a relative path: "c001/idle0" gives "c001"; a bare name has none.
	public static string GetRootFolder(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return string.Empty;
		}
		string p = path.Replace('\\', '/').TrimStart('/');
		int i = p.IndexOf('/');
		return i < 0 ? string.Empty : p.Substring(0, i);
	}

	// Uses '/' and resolves "." and ".." segments.
	public static string Normalize(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return path;
		}
		string p = path.Replace('\\', '/');
		bool rooted = p.StartsWith("/");
		List<string> parts = new List<string>();
		foreach (string s in p.Split('/'))
		{
			if (s.Length == 0 || s == ".")
			{
				continue;
			}
			if (s == ".." && parts.Count > 0 && parts[parts.Count - 1] != "..")
			{
				parts.RemoveAt(parts.Count - 1);
			}
			else
			{
				parts.Add(s);
			}
		}
		return (rooted ? "/" : string.Empty) + string.Join("/", parts.ToArray());
	}

	// path relative to basePath ("/a/b/c/d.x" from "/a/b" is "c/d.x"); a path outside it is returned normalised.
	public static string ToRelative(string path, string basePath)
	{
		string p = Normalize(path);
		string b = Normalize(basePath).TrimEnd('/') + "/";
		return p.StartsWith(b) ? p.Substring(b.Length) : p;
	}
}
