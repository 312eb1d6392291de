// Stand-in for unity-webview (WebViewObject): loads nothing; records the calls it is given and keeps the page's callback, to which the host hands a page's messages.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	static readonly List<WebViewObject> sOpen = new List<WebViewObject>();
	public readonly List<string> Calls = new List<string>();
	Action<string> mCallback;

	public void Init(Action<string> callback, bool transparent) { Calls.Add("Init"); mCallback = callback; sOpen.Add(this); }
	void OnDestroy() { sOpen.Remove(this); }
	public void SetVisibility(bool visible) { Calls.Add("SetVisibility " + visible); }
	public void ClearCacheAll() { Calls.Add("ClearCacheAll"); }
	public void SetExternalSpawnMode(int mode) { Calls.Add("SetExternalSpawnMode " + mode); }
	public void SetMargins(int left, int top, int right, int bottom) { Calls.Add("SetMargins " + left + "," + top + "," + right + "," + bottom); }
	public void LoadURL(string url) { Calls.Add("LoadURL " + url); }
	public void Reload() { Calls.Add("Reload"); }
	public void EvaluateJS(string js) { Calls.Add("EvaluateJS " + js); }

	// For the host: a message from the page in the web view opened last, as its script sends it; false when none is open.
	public static bool Message(string text)
	{
		WebViewObject w = sOpen.FindLast(x => x != null && x.isActiveAndEnabled);
		if (w == null) return false;
		w.mCallback(text);
		return true;
	}
}
