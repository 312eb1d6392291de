// Stand-in for the device bridge's native side (AldaTix.API, which JALTAROUnity forwards to): the app's name and version
// from the engine's player settings, the data paths and device model; notifications and posts to other apps are printed, nothing else runs.
using UnityEngine;

namespace AldaTix {
	internal static partial class API {
		public static string	JALTAROUnity_getApplicationName() { return Application.productName; }
		public static string	JALTAROUnity_getBundleName() { return Application.identifier; }
		public static string	JALTAROUnity_getBundleVersion() { return Application.version; }
		public static string	JALTAROUnity_getDataPath() { return Application.persistentDataPath; }
		public static string	JALTAROUnity_getTempPath() { return Application.temporaryCachePath; }
		public static string	JALTAROUnity_getIMEI() { return string.Empty; }
		public static string	JALTAROUnity_getAndroidID() { return string.Empty; }
		public static string	JALTAROUnity_getSerial() { return string.Empty; }
		public static string	JALTAROUnity_getDeviceModel() { return SystemInfo.deviceModel; }
		public static string	JALTAROUnity_getOpenUDID() { return null; }
		public static string	JALTAROUnity_getAdvertisingID() { return string.Empty; }
		public static string	JALTAROUnity_getVendorID() { return string.Empty; }
		public static void	JALTAROUnity_vibrate(long _time) {}
		public static bool	JALTAROUnity_checkInstalledPackage(string _package) { return false; }
		public static bool	JALTAROUnity_runInstalledPackage(string _package, string _class) { return false; }
		public static bool	JALTAROUnity_invokeStore(string _package) { return false; }
		public static void	JALTAROUnity_showMemoryStats() {}
		public static void	JALTAROUnity_registerMemoryStats(int _time) {}
		public static void	JALTAROUnity_unregisterMemoryStats() {}
		// no notification service: scheduled notifications are kept here by id
		public static readonly System.Collections.Generic.Dictionary<int, string> Notifications = new System.Collections.Generic.Dictionary<int, string>();
		public static void	JALTAROUnity_scheduleLocalNotification(int _nid, string _message, string _title, int _afterSeconds) {
			Notifications[_nid] = _message;
			System.Console.WriteLine("notification " + _nid + " in " + _afterSeconds + "s: " + _title + ": " + _message);
		}
		public static void	JALTAROUnity_cancelLocalNotification(int _nid) { Notifications.Remove(_nid); }
		public static void	JALTAROUnity_cancelAllLocalNotification() { Notifications.Clear(); }
		public static void	JALTAROUnity_registerForPushNotifications() {}
		public static void	JALTAROUnity_unregisterForPushNotifications() {}
		public static string	JALTAROUnity_getRemoteNotificationToken() { return string.Empty; }
		// the device's setting for this app's notifications, as the game last set it
		static bool sRemoteNotification;
		public static void	JALTAROUnity_enableRemoteNotification(bool _enabled) { sRemoteNotification = _enabled; }
		public static bool	JALTAROUnity_isEnableRemoteNotification() { return sRemoteNotification; }
		public static bool	JALTAROUnity_invokeLINEWithMessage(string _title, string _message, string _image) { return NoApp("LINE", _title, _message); }
		public static bool	JALTAROUnity_invokeLINEWithImage(string _title, string _message, string _image) { return NoApp("LINE", _title, _message); }
		public static bool	JALTAROUnity_invokeTwitterWithMessage(string _title, string _message, string _image) { return NoApp("Twitter", _title, _message); }
		public static bool	JALTAROUnity_invokeSMSWithMessage(string _title, string _message, string _image) { return NoApp("SMS", _title, _message); }
		public static bool	JALTAROUnity_invokeMailWithMessageAndImage(string _title, string _message, string _image) { return NoApp("mail", _title, _message); }
		// A post handed to an app this device does not have: nothing is opened.
		public static bool	NoApp(string _app, string _title, string _message) {
			Debug.Log("device: no " + _app + " app to post \"" + _title + "\": " + _message);
			return false;
		}
		public static AdInfo	JALTAROUnity_getAdvertisingInfo() { return null; }
		public static bool	JALTAROUnity_getAdvertisingInfoAsync(GameObject _gameObject) { return false; }
	}
}
