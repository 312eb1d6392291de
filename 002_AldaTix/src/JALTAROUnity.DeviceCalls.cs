using System;
using System.Globalization;
using System.IO;
using UnityEngine;

// JALTAROUnity's device calls with no device behind them: stores, posts and permissions answer "not available".
public static partial class JALTAROUnity {
	public static string	getLanguageCode() { return CultureInfo.CurrentCulture.TwoLetterISOLanguageName; }
	public static string	getCountryCode() { return RegionInfo.CurrentRegion.TwoLetterISORegionName; }
	public static string	getMobileCountryCode() { return string.Empty; }
	public static string	GetGUID() { return Guid.NewGuid().ToString(); }
	public static void	enableInput(bool _enable) {}
	public static string	ClipboardText;	// no device clipboard: kept here
	public static void	setClipboardText(string _text) { ClipboardText = _text; }
	public static void	requestReview() {}
	public static void	OpenApplicationDetailsSettings() {}
	public static void	invokeTwitterStore() {}
	public static void	invokeFacebookStore() {}
	public static bool	invokeFacebookWithImage(string _url) { return AldaTix.API.NoApp("Facebook", _url, string.Empty); }
	public static void	checkPermissionPhoto(GameObject _gameObject, string _callback) {
		// no photo album on this machine: the permission is refused
		if (_gameObject != null) _gameObject.SendMessage(_callback, "false", SendMessageOptions.DontRequireReceiver);
	}
	// The runtime permissions this device's user granted the app (those it asks for at boot), answered as the device's JSON.
	static readonly string[] sGrantedPermissions = { "android.permission.READ_PHONE_STATE", "android.permission.GET_ACCOUNTS", "android.permission.WRITE_EXTERNAL_STORAGE" };
	public static string	checkPermission(string _permission) { return "{\"result\":" + (Array.IndexOf(sGrantedPermissions, _permission) >= 0 ? "true" : "false") + "}"; }
	public static bool	shouldShowRequestPermissionRationale(string _permission) { return false; }
	public static bool	writeToPhotoAlbumAsync(string _path, GameObject _gameObject, string _callback) { return false; }
	public static double	getFreeDiskSpace(string _path) {
		try { return new DriveInfo(Path.GetFullPath(_path)).AvailableFreeSpace; } catch (Exception) { return 0; }
	}
}
