// Stand-in for the AppLovin SDK (AppLovin): no rewarded ad is ever ready; a show ends hidden without reward.
using UnityEngine;

public static class AppLovin
{
	static string sListener;

	public static void SetSdkKey(string key) {}
	public static void InitializeSdk() {}
	public static void SetUnityAdListener(string gameObjectName) { sListener = gameObjectName; }
	public static void LoadRewardedInterstitial() {}
	public static bool IsIncentInterstitialReady() { return false; }

	public static void ShowRewardedInterstitial()
	{
		PluginNextFrame.Post(() => {
			GameObject go = string.IsNullOrEmpty(sListener) ? null : GameObject.Find(sListener);
			if (go != null) go.SendMessage("onAppLovinEventReceived", "HIDDENREWARDED", SendMessageOptions.DontRequireReceiver);
		});
	}
}
