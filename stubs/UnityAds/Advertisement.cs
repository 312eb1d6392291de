// Stand-in for Unity Ads (UnityEngine.Advertisements): initializes, but no ad is ever ready; a show reports Skipped.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }
		public static void Initialize(string gameId, bool testMode) { isInitialized = true; }
		public static bool IsReady() { return false; }

		public static void Show(string placementId, ShowOptions showOptions)
		{
			if (showOptions != null && showOptions.resultCallback != null) {
				Action<ShowResult> cb = showOptions.resultCallback;
				PluginNextFrame.Post(() => cb(ShowResult.Skipped));
			}
		}
	}
}
