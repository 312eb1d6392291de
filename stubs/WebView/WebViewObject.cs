// Stand-in for unity-webview (WebViewObject): loads nothing; records the calls it is given.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public readonly List<string> Calls = new List<string>();
	public void Init(Action<string> callback, bool transparent) { Calls.Add("Init"); }
	public void SetVisibility(bool visible) { Calls.Add("SetVisibility " + visible); }
	public void ClearCacheAll() { Calls.Add("ClearCacheAll"); }
	public void SetExternalSpawnMode(int mode) { Calls.Add("SetExternalSpawnMode " + mode); }
	public void SetMargins(int left, int top, int right, int bottom) { Calls.Add("SetMargins " + left + "," + top + "," + right + "," + bottom); }
	public void LoadURL(string url) { Calls.Add("LoadURL " + url); }
	public void Reload() { Calls.Add("Reload"); }
	public void EvaluateJS(string js) { Calls.Add("EvaluateJS " + js); }
}
