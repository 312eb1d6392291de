// Loads a stage's JSON (Resources "Stage/stage_N") into a StageDataImpl, with a per-stage cache of the text.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageData
{
	public class EventArgs : System.EventArgs
	{
		public IStageData StageData { get; set; }
	}

	public const int FORMAT_VERSION = 40;

	private static Dictionary<int, string> mCache = new Dictionary<int, string>();

	public static void ClearCache()
	{
		mCache.Clear();
	}

	public static string GetResourcePath(int stage)
	{
		return "Stage/stage_" + stage;
	}

	// Reads and parses the stage now; null when no data exists for it.
	public static IStageData Load(int stage)
	{
		string json;
		if (!mCache.TryGetValue(stage, out json))
		{
			TextAsset ta = Resources.Load(GetResourcePath(stage)) as TextAsset;
			if (ta == null)
			{
				return null;
			}
			json = ta.text;
			mCache[stage] = json;
		}
		StageDataImpl data = new StageDataImpl();
		data.LoadFromJson(json, FORMAT_VERSION);
		if (data.StageNumber == 0)
		{
			data.StageNumber = stage;
			data.DisplayStageNumber = stage;
		}
		return data;
	}

	// The segment picks a per-user variant on the server; the local data has one variant.
	public static IEnumerator CreateAsync(int stage, string segment, Action<int, StageData.EventArgs> callback)
	{
		EventArgs e = new EventArgs();
		e.StageData = Load(stage);
		yield return null;
		if (callback != null)
		{
			callback(stage, e);
		}
	}
}
