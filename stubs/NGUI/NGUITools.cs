// Stand-in for NGUI (UI library): tweens, NGUITools, BetterList, Localization.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;

	// The value moves from 'from' to 'to' as frames pass, then onFinished runs and the tween stops.
	void Update()
	{
		mFactor = duration > 0f ? Mathf.Clamp01(mFactor + Time.deltaTime / duration) : 1f;
		bool done = mFactor >= 1f;
		OnUpdate(mFactor, done);
		if (!done) return;
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mFactor = 0f;
		comp.duration = duration;
		comp.enabled = true;
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect mRect;

	public float value
	{
		get { Find(); return mRect != null ? mRect.alpha : 1f; }
		set { Find(); if (mRect != null) mRect.alpha = value; }
	}

	void Find() { if (mRect == null) mRect = GetComponent<UIRect>() ?? GetComponentInChildren<UIRect>(); }

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f)
		{
			comp.OnUpdate(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static void SetActiveSelf(GameObject go, bool state)
	{
		if (go != null && go.activeSelf != state) go.SetActive(state);
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static void SetActiveChildren(GameObject go, bool state)
	{
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++) t.GetChild(i).gameObject.SetActive(state);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	// A box collider around the widgets of go and its children.
	public static void AddWidgetCollider(GameObject go)
	{
		if (go == null) return;
		BoxCollider bc = go.GetComponent<BoxCollider>();
		if (bc == null) bc = go.AddComponent<BoxCollider>();
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform);
		bc.center = b.center;
		bc.size = new Vector3(b.size.x, b.size.y, 0f);
	}
}

// The game only creates these lists and never fills them.
public class BetterList<T>
{
}

public static class Localization
{
	// language name -> (key -> text)
	static readonly Dictionary<string, Dictionary<string, string>> sLangs = new Dictionary<string, Dictionary<string, string>>();
	static Dictionary<string, string> sCurrent;
	static string sLanguage;

	public static string language
	{
		get { return sLanguage; }
		set
		{
			sLanguage = value;
			if (value != null && sLangs.TryGetValue(value, out Dictionary<string, string> d)) sCurrent = d;
		}
	}

	// The asset is either NGUI's CSV ("KEY,Lang1,Lang2..." then "key,text,text") or, for a single
	// language, "key = text" lines stored under the asset's name.
	public static void Load(TextAsset asset)
	{
		if (asset == null) return;
		string all = Encoding.UTF8.GetString(asset.bytes).TrimStart('\uFEFF');
		string[] lines = all.Replace("\r\n", "\n").Split('\n');
		if (all.StartsWith("KEY,"))
		{
			List<List<string>> rows = ParseCsv(all);
			List<string> head = rows[0];
			for (int i = 1; i < head.Count; i++) if (!sLangs.ContainsKey(head[i])) sLangs[head[i]] = new Dictionary<string, string>();
			for (int n = 1; n < rows.Count; n++)
			{
				List<string> f = rows[n];
				if (f.Count < 2 || f[0].Length == 0) continue;
				for (int i = 1; i < head.Count && i < f.Count; i++) sLangs[head[i]][f[0]] = f[i].Replace("\\n", "\n");
			}
			if (sCurrent == null && head.Count > 1) language = head[1];
		}
		else
		{
			Dictionary<string, string> d = new Dictionary<string, string>();
			foreach (string line in lines)
			{
				int eq = line.IndexOf('=');
				if (eq <= 0 || line.StartsWith("//")) continue;
				d[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
			}
			sLangs[asset.name] = d;
			language = asset.name;
		}
	}

	// Rows of fields; quoted fields may hold commas, doubled quotes and line breaks.
	static List<List<string>> ParseCsv(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder sb = new StringBuilder();
		bool q = false;
		for (int i = 0; i <= text.Length; i++)
		{
			char c = i < text.Length ? text[i] : '\n';
			if (q)
			{
				if (c == '"' && i + 1 < text.Length && text[i + 1] == '"') { sb.Append('"'); i++; }
				else if (c == '"') q = false;
				else sb.Append(c);
			}
			else if (c == '"') q = true;
			else if (c == ',') { row.Add(sb.ToString()); sb.Length = 0; }
			else if (c == '\n') { row.Add(sb.ToString()); sb.Length = 0; rows.Add(row); row = new List<string>(); }
			else if (c != '\r') sb.Append(c);
		}
		return rows;
	}

	// A missing key gives the key back.
	public static string Get(string key)
	{
		string v;
		if (key != null && sCurrent != null && sCurrent.TryGetValue(key, out v)) return v;
		return key;
	}
}

// NGUI's tween enums live here; the game only names the namespace in a using directive.
namespace AnimationOrTween
{
}
