// Stand-in for the AdColony SDK (AdColony.Ads): no ad is ever available; zone requests answer "failed".
using System;
using System.Collections.Generic;

namespace AdColony
{
	public class AppOptions {}

	public class AdOptions
	{
		public bool ShowPrePopup;
		public bool ShowPostPopup;
	}

	public class InterstitialAd
	{
		public string ZoneId { get; private set; }
		public bool Expired { get { return true; } }
	}

	public class Ads : UnityEngine.MonoBehaviour
	{
		public static event Action<List<string>> OnConfigurationCompleted;
		public static event Action<InterstitialAd> OnRequestInterstitial;
		public static event Action<string> OnRequestInterstitialFailedWithZone;
		public static event Action<InterstitialAd> OnOpened;
		public static event Action<InterstitialAd> OnClosed;
		public static event Action<string, bool, string, int> OnRewardGranted;
		public static event Action<InterstitialAd> OnExpiring;
		public static event Action<InterstitialAd, string, string> OnIAPOpportunity;
		public static event Action<string, string> OnCustomMessageReceived;

		public static void Configure(string appId, AppOptions options, params string[] zoneIds)
		{
			// The app id and options are ignored here, and every zone passed in is reported back
			// as configured on the next frame; the real SDK starts up with the app id.
			List<string> zones = new List<string>(zoneIds);
			PluginNextFrame.Post(() => { if (OnConfigurationCompleted != null) OnConfigurationCompleted(zones); });
		}

		public static void RequestInterstitialAd(string zoneId, AdOptions options)
		{
			PluginNextFrame.Post(() => { if (OnRequestInterstitialFailedWithZone != null) OnRequestInterstitialFailedWithZone(zoneId); });
		}

		// Nothing is shown: the reward is reported as not granted.
		public static void ShowAd(InterstitialAd ad)
		{
			string zone = ad != null ? ad.ZoneId : null;
			PluginNextFrame.Post(() => { if (OnRewardGranted != null) OnRewardGranted(zone, false, string.Empty, 0); });
		}
	}
}
