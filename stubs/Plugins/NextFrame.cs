// Stand-in helper for the native plug-ins and SDKs: runs their answers on the next frame, as the native side replies asynchronously.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PluginNextFrame : MonoBehaviour
{
	static readonly List<Action> sQueue = new List<Action>();
	static PluginNextFrame sInstance;

	public static void Post(Action action)
	{
		lock (sQueue) { sQueue.Add(action); }
		if (sInstance == null) {
			GameObject go = new GameObject("_PluginNextFrame");
			go.hideFlags = HideFlags.HideInHierarchy;
			DontDestroyOnLoad(go);
			sInstance = go.AddComponent<PluginNextFrame>();
		}
	}

	void Update()
	{
		Action[] run;
		lock (sQueue) { run = sQueue.ToArray(); sQueue.Clear(); }
		foreach (Action a in run) { a(); }
	}
}
