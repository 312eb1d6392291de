/*
 * Routes the game's analytics calls to the static MetapsAnalyticsScript API and turns custom
 * action strings into DeepLink events. AwakeSingleton creates the tracking and ad objects. Until
 * InitMetaps has stored the Metaps component, every Metaps* method sends nothing. The generic
 * entry points, such as TrackEvent, TrackTutorial*, IAP, Spend and UpdateUserStatus, forward to
 * Metaps* methods, which rename keys and pick the arguments the static API takes. OnDestroy and
 * OnApplicationQuit share the isTerminating flag, so only the first of the two to run reaches
 * Term.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Marketing : SingletonMonoBehaviour<Marketing>
{
	public Marketing()
	{
		SingletonMonoBehaviour<Marketing>.SetSingletonType (typeof(Marketing));
	}
	
	/// <summary>
	/// Whichever of OnDestroy or OnApplicationQuit runs first sets this, and the other then returns
	/// early.
	/// </summary>
	private bool isTerminating = false;
	
	/// <summary>
	/// Must be assigned before AwakeSingleton runs, because InitMetaps reads the application ids
	/// and the sender id from it.
	/// </summary>
	public static INetworkConstants MarketingConstants { get; set; }
		
	public const string ANALYTICS_KEY_USERID		= "ANALYTICS_KEY_USERID";
	public const string ANALYTICS_KEY_USERNAME		= "ANALYTICS_KEY_USERNAME";
	public const string ANALYTICS_KEY_AGE			= "ANALYTICS_KEY_AGE";
	public const string ANALYTICS_KEY_GENDER		= "ANALYTICS_KEY_GENDER";
	public const string ANALYTICS_KEY_LEVEL			= "ANALYTICS_KEY_LEVEL";
	public const string ANALYTICS_KEY_FRIENDSCOUNT	= "ANALYTICS_KEY_FRIENDSCOUNT";
	
	/// <summary>
	/// Keys found in this table go to SetUserProfile under the mapped field name. Any other key is
	/// sent through SetAttribute unchanged.
	/// </summary>
	private static readonly Dictionary<string, string> _METAPS_PROFILES = new Dictionary<string, string>
	{
			{ ANALYTICS_KEY_USERID,			"ORIGINAL_ID" },
			{ ANALYTICS_KEY_USERNAME,			"NAME" },
			{ ANALYTICS_KEY_AGE,			"AGE" },
			{ ANALYTICS_KEY_GENDER,			"GENDER" },
			{ ANALYTICS_KEY_LEVEL,		"LEVEL" },
			{ ANALYTICS_KEY_FRIENDSCOUNT,	"FRIENDS_COUNT" },
	};

	public static string DeviceToken { get; set; }
	
	/** メタップス広告計測スクリプト */
    public static MetapsAnalyticsScript Metaps { get; private set; }
    /** Admovieメディエーション */
    public static AdMovieManager AdMovie { get; private set; }
    
	public delegate void DeepLinkHandler(DeepLink result);
	/// <summary>
	/// OnAction raises this once for each non-empty action string. The argument is null when the
	/// JSON could not be parsed.
	/// </summary>
	public static event DeepLinkHandler OnDeepLink;
	
	// #メッセージ周り
	public delegate void MarketingEventHandler(Marketing.Command cmd);
    public static event MarketingEventHandler OnMessageShow;
    public static event MarketingEventHandler OnMessageClose;
    public class Command  {
		public List<DeepLink> DeepLinks { get; set; }
	}
	
	
	/// <summary>
	/// Order matters here. If InitMetaps throws, for example because MarketingConstants is null,
	/// InitAdMovie is never reached.
	/// </summary>
	private void AwakeSingleton()
	{
		JALTAROLog.I ("@@@ Marketing AwakeSingleton");

		InitSwrve();
		InitMetaps ();
		InitAdMovie ();
	}

#region TERM
	protected override void OnDestroy()
	{
		JALTAROLog.I("[TERM]@@@ Marketing OnDestroy: " + isTerminating);
		
		if(isTerminating)
		{
			return;
		}
		
		isTerminating = true;
		
		Term();
	}

	public void OnApplicationQuit()
	{
		JALTAROLog.I("[TERM]@@@ Marketing OnApplicationQuit: " + isTerminating);
		
		if(isTerminating)
		{
			return;
		}
		
		// The flag is set before SendMessage because SendMessage also reaches this component's own
		// OnApplicationQuit. That nested call sees the flag and returns instead of recursing.
		isTerminating = true;
		
		// Unityの親子関係の仕様で子オブジェクトからOnApplicationQuitが投げられるが、
		// 初期化タイミングで停止状態とかになっているとシステムの初期化が完了しておらず、
		// TERMが実行できずに、ゲームをロードしようとして失敗してタイトルに飛ばされるので、
		// 子オブジェクトにOnApplicationQuitを投げて、TERM前に子オブジェクトの処理を終わらせる
		SendMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver);
		
		Term();
	}
	
	public void Term()
	{
		JALTAROLog.I("[TERM]@@@ Marketing Term");
	}
#endregion

	private static void log(string msg)
	{
		try
		{
			// The timestamp is milliseconds since startup, truncated, so 12.3456 s gives 12345.
			// Any exception thrown while logging is swallowed, so a log call cannot break its
			// caller.
			long ts = (long)Math.Floor(Time.realtimeSinceStartup * 1000);
			JALTAROLog.I (string.Format ("@@@ Marketing({0}): {1}", ts, msg));
		}
		catch (Exception)
		{
		}
	}

	private static void dbg(string msg)
	{
		try
		{
			long ts = (long)Math.Floor(Time.realtimeSinceStartup * 1000);
			JALTAROLog.I (string.Format ("@@@ Marketing({0}): {1}", ts, msg));
		}
		catch (Exception)
		{
		}
	}

	public void UpdateUserStatus(Dictionary<string, string> attributes)
	{
		MetapsUserUpdate(attributes);
	}

	public void TrackEvent(string category, string eventName, int value, Dictionary<string, string> attributes)
	{
		MetapsTrackEvent (category, eventName, value, attributes);
	}
	
	public void TrackTutorialStart(Dictionary<string, string> attributes)
	{
		MetapsTutorialStart(attributes);
	}
	
	public void TrackTutorialEnd(Dictionary<string, string> attributes)
	{
		MetapsTutorialEnd(attributes);
	}

	public void TrackTutorialStep(string stepName, Dictionary<string, string> attributes)
	{
		MetapsTutorialStep(stepName, attributes);
	}

	/// <summary>
	/// Only quantity, item, price and currency are passed on. MetapsTrackPurchase then sends one
	/// purchase per unit.
	/// </summary>
	public void IAP(int itemQuantity, string itemPurchased, double iapPrice, string iapCurrency, string receipt, string signature, string rewardCurrencyName, long rewardAmount)
	{
		MetapsTrackPurchase (itemQuantity, itemPurchased, iapPrice, iapCurrency);
	}
	
	public void IAP(int itemQuantity, string itemPurchased, double iapPrice, string iapCurrency, string receipt, string signature)
	{
	}

	public void Spend(string itemName, string itemCurrencyName, int itemQuantity, int itemCost)
	{
		// The currency name becomes the category and the cost becomes the value. itemQuantity is
		// not passed, so a cost of 50 is tracked as 50 whatever the quantity.
		MetapsTrackSpend (itemCurrencyName, itemName, itemCost);
	}

	public void Give(string itemCurrencyName, double itemAmount)
	{
	}

#region Swrve

	private void InitSwrve()
	{
	}

	public void SwrveUserUpdate(Dictionary<string, string> attributes)
	{
	}

	public void SwrveNamedEvent(string eventName, Dictionary<string, string> attributes)
	{
	}

	public void SwrveTutorialStart(Dictionary<string, string> attributes)
	{
	}
	public void SwrveTutorialEnd(Dictionary<string, string> attributes)
	{
	}
	public void SwrveTutorialStep(string stepName, Dictionary<string, string> attributes)
	{
	}

	public void SwrvePurchase(string itemName, string itemCurrencyName, int itemQuantity, int itemCost)
	{
	}

	public void SwrveGiveCurrency(string itemCurrencyName, double itemAmount)
	{
	}

	public void SwrveIAP(int itemQuantity, string itemPurchased, double iapPrice, string iapCurrency, string receipt, string signature, string rewardCurrencyName, long rewardAmount)
	{
	}
	
	public void SwrveIAP(int itemQuantity, string itemPurchased, double iapPrice, string iapCurrency, string receipt, string signature)
	{
	}
	
	public bool SwrveRefreshUserResourcesAndCampaigns()
	{
		return false;
	}

	public T SwrveGetResourceAttribute<T>(string resourceId, string attributeName, T defaultValue)
	{
		return defaultValue;
	}

	public bool SwrveOnPause()
	{
		return false;
	}
	public bool SwrveOnResume()
	{
		return false;
	}

		public bool IsMessageViewShowing { get; private set; }
		public bool IsMessageViewShown { get; private set; }

		/// <summary>
		/// Parses customAction as JSON into a DeepLink. A null or empty string raises nothing. A
		/// parse failure is logged as a warning, and subscribers still receive the event with null,
		/// so handlers must check the argument.
		/// </summary>
		public void OnAction(string customAction)
		{
			dbg("Swrve : JALTAROUnity Deep Links = " + customAction);
			if (!string.IsNullOrEmpty(customAction)) {

				DeepLink cmds = null;
				try {
					IMiniJSONSerializer serializer = new MiniJSONSerializer(null);
					cmds = serializer.Deserialize<DeepLink>(customAction);
					
				}
				catch (Exception e){
					JALTAROLog.W ("Not handled deep link: "+customAction, e);
				}
				
				if (OnDeepLink != null) {
					OnDeepLink(cmds);
				}
			}
		}
#endregion
    /** AdMovie初期化 */
    public void InitAdMovie() {
		// Creates an object named AdMovie, with no parent passed, and keeps its AdMovieManager in
		// the static AdMovie property.
		GameObject gobj = Util.CreateGameObject("AdMovie", null);
		AdMovie = gobj.AddComponent<AdMovieManager> ();
    }
		
#region Metaps

	public void InitMetaps()
	{
		// These static settings are written before AddComponent, which runs the component's Awake,
		// so they are already in place when it starts.
		MetapsAnalyticsScript.androidApplicationId = MarketingConstants.Metaps_Android_Application_ID;
		MetapsAnalyticsScript.iosApplicationId = MarketingConstants.Metaps_iOS_Application_ID;
		MetapsAnalyticsScript.useDebugLog = true;
		MetapsAnalyticsScript.locationEnabled = false;
		MetapsAnalyticsScript.gcmSenderId = MarketingConstants.Metaps_GCM_SENDER_ID;
		MetapsAnalyticsScript.useApns = true;
		dbg("Metaps : Android=" + MetapsAnalyticsScript.androidApplicationId);
		dbg("Metaps : iOS=" + MetapsAnalyticsScript.iosApplicationId);

		// metaps解析導入
		GameObject gobj = Util.CreateGameObject("MetapsAnalytics", null);
		Metaps = gobj.AddComponent<MetapsAnalyticsScript>();

		log("Metaps : INITIALIZED");
	}

	/// <summary>
	/// Empty keys are skipped, and null or empty values are sent as string.Empty. For example,
	/// {ANALYTICS_KEY_LEVEL: "12", rank: null} gives SetUserProfile("LEVEL", "12") and
	/// SetAttribute("rank", ""). A null dictionary throws once Metaps exists.
	/// </summary>
	public void MetapsUserUpdate(Dictionary<string, string> attributes)
	{
		if (Metaps == null) {
			return;
		}

		foreach (var pair in attributes)
		{
			if (string.IsNullOrEmpty(pair.Key))
				continue;

			var key = pair.Key;
			var val = (string.IsNullOrEmpty(pair.Value)) ? string.Empty : pair.Value;

			if (_METAPS_PROFILES.ContainsKey(key))
			{
				MetapsAnalyticsScript.SetUserProfile(_METAPS_PROFILES[key], val);
			}
			else
			{
				MetapsAnalyticsScript.SetAttribute(key, val);
			}
		}
	}

	/// <summary>
	/// Counts the event once, with value 1.
	/// </summary>
	public void MetapsTrackEvent(string category, string eventName, Dictionary<string, string> attributes)
	{
		MetapsTrackEvent (category, eventName, 1, attributes);
	}

	public void MetapsTrackEvent(string category, string eventName, int value, Dictionary<string, string> attributes)
	{
		if (Metaps == null) {
			return;
		}
		
		// Only category, name and value are sent; the attributes dictionary does not reach Metaps.
		MetapsAnalyticsScript.TrackEvent (category, eventName, value);
	}

	/// <summary>
	/// Tutorial progress is tracked as events in the "tutorial" category, with "start", "finish" or
	/// the step name as the event name.
	/// </summary>
	public void MetapsTutorialStart(Dictionary<string, string> attributes)
	{
		dbg("Metaps : tutorial start");
		MetapsTrackEvent("tutorial", "start", 1, attributes);
	}
	public void MetapsTutorialEnd(Dictionary<string, string> attributes)
	{
		dbg("Metaps : tutorial finish");
		MetapsTrackEvent("tutorial", "finish", 1, attributes);
	}

	public void MetapsTutorialStep(string stepName, Dictionary<string, string> attributes)
	{
		dbg("Metaps : tutorial " + stepName);
		MetapsTrackEvent("tutorial", stepName, 1, attributes);
	}

	public void MetapsTrackPurchase(int itemQuantity, string itemPurchased, double iapPrice, string iapCurrency)
	{
		if (Metaps == null) {
			return;
		}
		
		// Makes one TrackPurchase call per unit, each at iapPrice. Quantity 3 at 120 gives three
		// calls of 120, and zero or a negative quantity sends nothing.
		for (int i=0; i<itemQuantity; i++) {
			MetapsAnalyticsScript.TrackPurchase (itemPurchased, iapPrice, iapCurrency);
		}
	}

	public void MetapsTrackSpend(string category, string name, int value)
	{
		if (Metaps == null) {
			return;
		}
		MetapsAnalyticsScript.TrackSpend (category, name, value);
	}
#endregion
}
