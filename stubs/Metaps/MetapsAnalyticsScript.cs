// Stand-in for the Metaps analytics SDK (MetapsAnalyticsScript): keeps its settings, sends nothing.
using UnityEngine;

public class MetapsAnalyticsScript : MonoBehaviour
{
	public static string androidApplicationId { get; set; }
	public static string iosApplicationId { get; set; }
	public static string gcmSenderId { get; set; }
	public static bool useDebugLog { get; set; }
	public static bool locationEnabled { get; set; }
	public static bool useApns { get; set; }

	public static void SetUserProfile(string key, string value) {}
	public static void SetAttribute(string key, string value) {}
	public static void TrackEvent(string category, string name, int value) {}
	public static void TrackPurchase(string item, double price, string currency) {}
	public static void TrackSpend(string category, string name, int value) {}
}
