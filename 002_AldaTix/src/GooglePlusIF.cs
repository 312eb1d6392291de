/*
 * Defines the contract for a Google+ sign-in, people, post and achievements plugin as an abstract
 * MonoBehaviour that a platform subclass implements. Game code subscribes to the static Action
 * fields. The native side reports results as strings to the protected _PluginCB_ methods, which
 * pass them on to those actions. The person, visible-people and image-URL callbacks decode their
 * string as JSON first. If decoding fails, the error goes to the matching failed action, or the
 * image callback sends empty values. The actions are static, so every subclass instance reports to
 * the same subscribers.
 */
using UnityEngine;
using System;

public abstract class GooglePlusIF : MonoBehaviour
{

	#region Event functions

	/// <summary>
	/// Each action stays null until someone subscribes to it, which is why every callback checks
	/// for null before it invokes the action.
	/// </summary>
	public static Action<string> authenticationSucceededEvent;
	public static Action<string> authenticationFailedEvent;

	public static Action<object> loadPersonSucceededEvent;
	public static Action<string> loadPersonFailedEvent;

	public static Action<object> loadVisiblePeopleSucceededEvent;
	public static Action<string> loadVisiblePeopleFailedEvent;

	public static Action<string,string> getUserImageURLEvent;

	public static Action<string> interactivePostSucceededEvent;
	public static Action<string> interactivePostFailedEvent;

	public static Action<string> showAchievementsSucceededEvent;
	public static Action<string> showAchievementsFailedEvent;
	#endregion

	#region abstract

	public abstract void enableLogging (bool enable, bool verbose);

	public abstract void setSigningInMessage (string message);

	public abstract void setSigningOutMessage (string message);

	public abstract void setup(string clientid, bool autoConnect);

	public abstract void onPause();

	public abstract void onResume();

	public abstract bool isCanceled ();

	public abstract bool isSignedIn ();

	public abstract void authenticate ();

	public abstract void signOut ();

	public abstract bool loadPerson(string userid);

	public abstract bool loadVisiblePeople(string userid);

	public abstract bool getUserImageURL(string userid);

	public abstract bool interactivePost(string title, string message, string link, string attachUrl, string attachMime,
		string actionLabel, string actionUri, string deepLinkID, string description, string thumbnailUri);

	public abstract bool unlockAchievement (string id);

	public abstract bool incrementAchievement (string id, int step);

	public abstract bool showAchievements ();

	#endregion

	#region helper functions
	/// <summary>
	/// Uses the single flag for both arguments, so enableLogging(true) also turns on verbose
	/// output.
	/// </summary>
	public void enableLogging (bool enable)
	{
		enableLogging (enable, enable);
	}
	/// <summary>
	/// Shortcut that calls setup with autoConnect false.
	/// </summary>
	public void setup (string clientid)
	{
		setup (clientid, false);
	}
	/// <summary>
	/// Epoch for time(). Its Kind is Unspecified, and time() subtracts it from the current UTC
	/// time.
	/// </summary>
	static readonly DateTime _BASE_TIME = new DateTime(2014, 1, 1);
	/// <summary>
	/// Turns a null into an empty string, so a JSON value that is absent or null becomes "" rather
	/// than throwing.
	/// </summary>
	protected static string ToSS (object o)
	{
		return (o != null) ? o.ToString () : string.Empty;
	}
	/// <summary>
	/// Milliseconds since the epoch, rounded to the nearest value: 1500.4 ms plus 0.5 gives 1500.9,
	/// which the cast truncates to 1500.
	/// </summary>
	protected static long time ()
	{
		return (long)((DateTime.Now.ToUniversalTime() - _BASE_TIME).TotalMilliseconds + 0.5);
	}

	/// <summary>
	/// Swallows every exception, so a bad format string, such as "{1}" with only one argument,
	/// drops the message without any error.
	/// </summary>
	protected static void log (string format, params object[] args)
	{
		try {
			long ts = time();
			string message = string.Format (format, args);
			UnityEngine.Debug.Log (string.Format ("@@@ {0}({1}): {2}", "GooglePlusPlugin", ts, message));
		} catch (System.Exception) {
		}
	}

	/// <summary>
	/// Produces the same output as log, including the same tag and timestamp.
	/// </summary>
	protected static void dbg (string format, params object[] args)
	{
		try {
			long ts = time();
			String message = string.Format (format, args);
			Debug.Log (string.Format ("@@@ {0}({1}): {2}", "GooglePlusPlugin", ts, message));
		} catch (System.Exception) {
		}
	}

	#endregion

	#region callback

	protected void _PluginCB_onSignInSucceeded (string result)
	{
		if (authenticationSucceededEvent != null) {
			authenticationSucceededEvent (result);
		}
	}

	protected void _PluginCB_onSignInFailed (string result)
	{
		if (authenticationFailedEvent != null) {
			authenticationFailedEvent (result);
		}
	}

	// JSON
	protected void _PluginCB_onLoadPersonSucceeded (string result)
	{
		// Any exception, whether from decoding or from a subscribed handler, is turned into text
		// and sent to loadPersonFailedEvent. If no one has subscribed, the result is not decoded
		// at all.
		try {
			if (loadPersonSucceededEvent != null) {
				loadPersonSucceededEvent (MiniJSON.jsonDecode (result, true));
			}
		} catch (Exception ex) {
			_PluginCB_onLoadPersonFailed (ex.ToString ());
		}
	}

	protected void _PluginCB_onLoadPersonFailed (string result)
	{
		if (loadPersonFailedEvent != null) {
			loadPersonFailedEvent (result);
		}
	}

	// JSON
	protected void _PluginCB_onLoadVisiblePeopleSucceeded (string result)
	{
		// Follows the same pattern as the person callback: decoding and handler exceptions both go
		// to loadVisiblePeopleFailedEvent.
		try {
			if (loadVisiblePeopleSucceededEvent != null) {
				loadVisiblePeopleSucceededEvent (MiniJSON.jsonDecode (result, true));
			}
		} catch (Exception ex) {
			_PluginCB_onLoadVisiblePeopleFailed (ex.ToString ());
		}
	}
	
	protected void _PluginCB_onLoadVisiblePeopleFailed (string result)
	{
		if (loadVisiblePeopleFailedEvent != null) {
			loadVisiblePeopleFailedEvent (result);
		}
	}
	
	protected void _PluginCB_onGetUserImageURL (string result)
	{
		dbg ("_PluginCB_onGetUserImageURL ::: " + result);
		// Parsing is skipped entirely when no one has subscribed.
		if (getUserImageURLEvent != null) {
			string id = string.Empty;
			string url = string.Empty;
			try {
				// If the decoded value is not an IDictionary, json is null and the indexer throws.
				// The catch then resets both values, so subscribers still get a call with ("",
				// "").
				var json = MiniJSON.jsonDecode (result, true) as System.Collections.IDictionary;
				id = ToSS(json["id"]);
				url = ToSS(json["url"]);


			} catch (Exception) {
				log ("_PluginCB_onGetUserImageURL illegal format of json: " + result);
				id = string.Empty;
				url = string.Empty;
			}
			getUserImageURLEvent (id, url);
		}
	}

	protected void _PluginCB_onInteractivePostSucceeded (string result)
	{
		if (interactivePostSucceededEvent != null) {
			interactivePostSucceededEvent (result);
		}
	}

	protected void _PluginCB_onInteractivePostFailed (string result)
	{
		if (interactivePostFailedEvent != null) {
			interactivePostFailedEvent (result);
		}
	}

	/// <summary>
	/// The method names are spelled this way, and the native side reports through these exact
	/// names.
	/// </summary>
	protected void _PluginCB_onAchievemtnsSucceeded (string result)
	{
		if (showAchievementsSucceededEvent != null) {
			showAchievementsSucceededEvent (result);
		}
	}

	protected void _PluginCB_onAchievemtnsFailed (string result)
	{
		if (showAchievementsFailedEvent != null) {
			showAchievementsFailedEvent (result);
		}
	}
	#endregion
}
