/*
 * Gives game code one static entry point for device identifiers, storage paths, vibration, memory
 * stats, local and push notifications, social sharing and advertising info. Each member calls a
 * JALTAROUnity_ method of the same name on AldaTix.API. Only a few members add logic of their own:
 * setup adds Application.isEditor and drops _ud, getResourceDLPath builds a download folder path
 * from getDataPath, and the three-argument scheduleLocalNotification fills in the default
 * notification id. setup is the only member that passes a GameObject name and a callback name to
 * the API.
 */
using UnityEngine;
using API = AldaTix.API;

/// <summary>
/// Thin static wrapper: every call forwards straight to AldaTix.Android.API, with no caching or
/// checks on this side.
/// </summary>
public static partial class JALTAROUnity {
	/// <summary>
	/// Notification id used by the overload that takes no id. Pass this value, 0, to
	/// cancelLocalNotification to cancel those notifications.
	/// </summary>
	public const int LOCAL_NOTIFICATION_DEFAULT = 0;

	// セットアップ（内部初期化用）
	public static void	setup(string _gameObject, string _callback, string _ud = null) {
		// _ud is not used, and the third argument tells the API whether the code is running inside
		// the Unity editor.
		API.JALTAROUnity_setup(_gameObject, _callback, Application.isEditor);
	}

	// アプリ名
	public static string	getApplicationName() {
		return API.JALTAROUnity_getApplicationName();
	}
	
	// バンドル名（BundleIdentifier）
	public static string	getBundleName() {
		return API.JALTAROUnity_getBundleName();
	}
	
	// バンドルバージョン（BundleVersion）
	public static string	getBundleVersion() {
		return API.JALTAROUnity_getBundleVersion();
	}

	// データパス
	public static string	getDataPath(bool _ext = false) {
		// _ext is ignored, so getDataPath() and getDataPath(true) return the same path.
		return API.JALTAROUnity_getDataPath();
	}
	
	// リソースダウンロードパス
	public static string getResourceDLPath() {
		// getDataPath must return a non-empty string, because its last character is read directly
		// and an empty string makes that index throw.
		string	path = getDataPath();
		// Adds a slash only when one is missing, so "/data/app" and "/data/app/" both become
		// "/data/app/DL/".
		if( path[path.Length - 1] != '/' ) {
			path += "/";
		}
		path += "DL/";
		return path;
	}
	// 一時データパス
	public static string getTempPath() {
		return API.JALTAROUnity_getTempPath();
	}
	
	// 識別子扱いでできるだけデバイス固有識別子を取得する。
	public static string	getDeviceID() {
		// The API returns Unity's SystemInfo.deviceUniqueIdentifier.
		return API.JALTAROUnity_getDeviceID();
	}

	// 元となったユニークな値（ベンダーIDなどを含んだ値に加工する前のもの）
	public static string	getOriginalUniqueId() {
		// The API always returns the fixed string "debug".
		return API.JALTAROUnity_getOriginalUniqueId();
	}

	// 端末IMEI
	public static string	getIMEI() {
		return API.JALTAROUnity_getIMEI();
	}
	
	// Android ID（初期化後にユニークかつ不変な値）
	public static string	getAndroidID() {
		return API.JALTAROUnity_getAndroidID();
	}
	
	// シリアルナンバー
	public static string	getSerial() {
		return API.JALTAROUnity_getSerial();
	}
	
	// ハードウェア機種名
	public static string	getDeviceModel() {
		return API.JALTAROUnity_getDeviceModel();
	}

	// OpenUDID（返答がないと常にnullになる）
	public static string	getOpenUDID() {
		return API.JALTAROUnity_getOpenUDID();
	}

	// 広告ID
	public static string	getAdvertisingID() {
		return API.JALTAROUnity_getAdvertisingID();
	}
	
	// Vendor ID
	public static string	getVendorID() {
		return API.JALTAROUnity_getVendorID();
	}
	
	// バイブレーション
	public static void	vibrate(long time) {
		API.JALTAROUnity_vibrate(time);
	}
	
	// アプリがインストールされているか確認。
	public static bool	checkInstalledPackage(string packagename) {
		return API.JALTAROUnity_checkInstalledPackage(packagename);
	}
	
	// 有効性のわからないパッケージ名。
	// 実質的には、checkInstalledPackageやinvokeStoreで代替可能と思われる。
	public static bool	runInstalledPackage(string packagename, string classname) {
		return API.JALTAROUnity_runInstalledPackage(packagename, classname);
	}
		
	// ストアへ直行。
	public static bool	invokeStore(string packagename) {
		return API.JALTAROUnity_invokeStore(packagename);
	}
	
	// メモリ使用状況を開発者向けに表示する。
	public static void	showMemoryStats() {
		API.JALTAROUnity_showMemoryStats();
	}
	
	// メモリ使用状況を定期更新する。
	//   引数は更新間隔を秒で指定
	public static void	registerMemoryStats(int time) {
		API.JALTAROUnity_registerMemoryStats(time);
	}
	
	public static void	unregisterMemoryStats() {
		API.JALTAROUnity_unregisterMemoryStats();
	}
	
	/** ローカル通知 **/
		
	// デフォルトの通知IDで通知を行う。
	public static void	scheduleLocalNotification(string message, string title, int afterSeconds) {
		// Every notification scheduled through this overload shares id 0, so scheduling and
		// cancelling by id cannot tell them apart.
		scheduleLocalNotification(LOCAL_NOTIFICATION_DEFAULT, message, title, afterSeconds);
	}
		
	/// <summary>
	/// The id, text and delay in seconds are passed on unchanged.
	/// </summary>
	public static void	scheduleLocalNotification(int nid, string message, string title, int afterSeconds) {
		API.JALTAROUnity_scheduleLocalNotification(nid, message, title, afterSeconds);
	}
	
	public static void	cancelLocalNotification(int nid) {
		API.JALTAROUnity_cancelLocalNotification(nid);
	}
		
	public static void	cancelAllLocalNotification() {
		API.JALTAROUnity_cancelAllLocalNotification();
	}
	
	// Google Cloud Messaging
	public static void	registerForPushNotifications() {
		API.JALTAROUnity_registerForPushNotifications();
	}
		
	public static void	unregisterForPushNotifications() {
	    API.JALTAROUnity_unregisterForPushNotifications();
	}
	
	public static string	getRemoteNotificationToken() {
		return API.JALTAROUnity_getRemoteNotificationToken();
	}
		
	// GCMの受信状態を変更する。
	public static void	enableRemoteNotification(bool enabled) {
		API.JALTAROUnity_enableRemoteNotification(enabled);
	}
	
	// GCMの受信状態を調べる。
	public static bool	isEnableRemoteNotification() {
		return API.JALTAROUnity_isEnableRemoteNotification();
	}

	/** Social **/

	// LINEを起動し、メッセージを送信する。
	public static bool	invokeLINEWithMessage(string title, string message, string imageUrl) {
		return API.JALTAROUnity_invokeLINEWithMessage(title, message, imageUrl);
	}
	
	// LINEを起動し、メッセージを送信する。
	public static bool	invokeLINEWithImage(string title, string message, string imageUrl) {
		return API.JALTAROUnity_invokeLINEWithImage(title, message, imageUrl);
	}
	
	// Twitterを起動し、メッセージを送信する。
	public static bool	invokeTwitterWithMessage(string title, string message, string imageUrl) {
		return API.JALTAROUnity_invokeTwitterWithMessage(title, message, imageUrl);
	}
	
	// SMSを起動し、メッセージを送信する。
	public static bool	invokeSMSWithMessage(string title, string message, string imageUrl) {
		return API.JALTAROUnity_invokeSMSWithMessage(title, message, imageUrl);
	}
	
	// メールアプリを起動し、メッセージを送信する。
	public static bool	invokeMailWithMessageAndImage(string title, string message, string imageUrl) {
		return API.JALTAROUnity_invokeMailWithMessageAndImage(title, message, imageUrl);
	}

	/** 広告IDライブラリ **/
	// 同期呼出しと非同期呼出しで2種類を用意。

	// 同期呼出し。メインスレッドを止めてしまう可能性が高い。
	public static AdInfo	getAdvertisingInfo() {
		// Returns an AdInfo, whose Clone gives a separate copy that can be changed without
		// affecting the returned object.
		return API.JALTAROUnity_getAdvertisingInfo();
	}
	
	// 非同期呼出し。完了通知はメッセージで行われる。
	public static bool	getAdvertisingInfoAsync(GameObject gameObject) {
		// The GameObject is handed over so the completion message has a target. The bool is
		// whatever the API call returns.
		return API.JALTAROUnity_getAdvertisingInfoAsync(gameObject);
	}
}
