// Stand-in for Unity Ads (UnityEngine.Advertisements): ready once initialized; a shown ad plays (blank) for a few seconds and reports Finished.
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
		public static bool IsReady() { return isInitialized; }

		// The ad plays (blank) for three seconds of frames, watched to the end.
		public static void Show(string placementId, ShowOptions showOptions)
		{
			Debug.Log("Unity Ads: an ad plays");
			Play(180, showOptions == null ? null : showOptions.resultCallback);
		}

		static void Play(int frames, Action<ShowResult> cb)
		{
			PluginNextFrame.Post(() => {
				if (frames > 0) Play(frames - 1, cb);
				else if (cb != null) cb(ShowResult.Finished);
			});
		}
	}
}
