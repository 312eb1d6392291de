/*
 * Static wrapper that forwards each call through Unity's Android JNI bridge to a static method of
 * the same name on a Java SDK class. Every call looks up the Java class and the current activity
 * again, and passes the activity as the first argument ahead of the caller's values. The class
 * holds no state apart from the public static fields at the end. It only works in an Android
 * player where both Java classes are present.
 */
using UnityEngine;
/// <summary>
/// AppdriverのUnity向けスクリプトです。
/// </summary>
public class _APPD_Tracker : MonoBehaviour {
	/// <summary>
	/// Builds a new AndroidJavaClass on every call. Nothing here caches or disposes it, so each
	/// wrapper method pays the lookup cost once.
	/// </summary>
	private static AndroidJavaClass getADAService() {
		return new AndroidJavaClass("net.adways.appdriver.sdk.ADAService");
	}
	
	
	/// <summary>
	/// Reads the static currentActivity field of UnityPlayer. Every forwarded call needs this value
	/// as its first Java argument.
	/// </summary>
	private static AndroidJavaObject getActivity() {
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		return up.GetStatic<AndroidJavaObject>("currentActivity");
	}
	
	/// <summary>
	/// アプリの起動時に呼びだす必要があります。
	/// </summary>
	public static void setup(int id, string key) {
		// CallStatic picks the Java method from its name and the runtime types of the arguments,
		// so the order and types here (activity, int, string) must match a Java overload exactly.
		getADAService().CallStatic("setup", getActivity(), id, key);
	}
	
	/// <summary>
	/// アプリの起動時に呼びだす必要があります。
	/// </summary>
	public static void setup(int id, string key, AndroidJavaObject opt) {
		// opt is passed through unchanged as a Java object that the caller builds. This form
		// reaches the four-argument Java overload.
		getADAService().CallStatic("setup", getActivity(), id, key, opt);
	}
	
	/// <summary>
	/// サンドボックス実機テスト時に利用して下さい。
	/// </summary>
	public static void setupInSandbox(int id, string key) {
		getADAService().CallStatic("setupInSandbox", getActivity(), id, key);
	}
	
	/// <summary>
	/// サンドボックス実機テスト時に利用して下さい。
	/// </summary>
	public static void setupInSandbox(int id, string key, AndroidJavaObject opt) {
		getADAService().CallStatic("setupInSandbox", getActivity(), id, key, opt);
	}
	
	/// <summary>
	/// 達成データを送信する際に呼び出します。
	/// </summary>
	public static void achieve(string thanks) {
		getADAService().CallStatic("achieve", getActivity(), thanks);
	}
	
	/// <summary>
	/// 達成データを送信する際に呼び出します。
	/// </summary>
	public static void childAchieve(string thanks) {
		getADAService().CallStatic("childAchieve", getActivity(), thanks);
	}
	
	/// <summary>
	/// 達成データを送信する際に呼び出します。
	/// </summary>
	public static void childAchieve(string thanks, string parentThanks) {
		// Appends parentThanks, so the Java side resolves a three-argument childAchieve rather
		// than the two-argument one above.
		getADAService().CallStatic("childAchieve", getActivity(), thanks, parentThanks);
	}
	
	/// <summary>
	/// 達成データを送信する際に呼び出します。
	/// </summary>
	public static void multiAchieve(string thanks) {
		getADAService().CallStatic("multiAchieve", getActivity(), thanks);
	}
	
	/// <summary>
	/// 指定したアプリ内課金データを送信する際に呼出して下さい。
	/// </summary>
	public static void payInApp(string transId, string productId, float price, int quantity, string currency) {
		// price goes across as a float and quantity as an int. Changing either C# type changes the
		// JNI signature, and the Java lookup would then fail.
		getADAService().CallStatic("payInApp", getActivity(), transId, productId, price, quantity, currency);
	}
	
	/// <summary>
	/// クロスプロモーションバナークリック時に呼出して下さい。
	/// </summary>
	public static void executeDirectClick(int mediaId, string identifier, int campaignId) {
		getADAService().CallStatic("executeDirectClick", getActivity(), mediaId, identifier, campaignId);
	}
	
	/// <summary>
	/// オファーウォールのタブのレイアウトを取得するタイミングで呼出して下さい。
	/// </summary>
	public static void getOfferWallLayout(int mediaId, string identifier) {
		getADAService().CallStatic("getOfferWallLayout", getActivity(), mediaId, identifier);
	}
	
	/// <summary>
	/// 月額課金の授受のタイミングで呼出して下さい。
	/// </summary>
	public static void monthlyIn(string thanks) {
		getADAService().CallStatic("monthlyIn", getActivity(), thanks);
	}
	
	/// <summary>
	/// 月額課金の授受のタイミングで呼出して下さい。
	/// </summary>
	public static void monthlyOut(string thanks) {
		getADAService().CallStatic("monthlyOut", getActivity(), thanks);
	}
	
	/// <summary>
	/// クロスプロモーションを起動する際に呼出して下さい。
	/// </summary>
	public static void openCrossWall(int mediaId) {
		getADAService().CallStatic("openCrossWall", getActivity(), mediaId);
	}
	
	/// <summary>
	/// クロスプロモーションを起動する際に呼出して下さい。
	/// </summary>
	public static void openCrossWall(int mediaId, string orientation) {
		// orientation is forwarded as given, and nothing here checks it. The REWARD_LANDSCAPE and
		// REWARD_PORTRAIT strings below are values of a matching type.
		getADAService().CallStatic("openCrossWall", getActivity(), mediaId, orientation);
	}
	
	/// <summary>
	/// インタースティシャルを起動する際に呼出して下さい。
	/// </summary>
	public static void openInterstitial(int mediaId) {
		getADAService().CallStatic("openInterstitial", getActivity(), mediaId);
	}
	
	/// <summary>
	/// インタースティシャルを起動する際に呼出して下さい。
	/// </summary>
	public static void openInterstitial(int mediaId, string orientation) {
		getADAService().CallStatic("openInterstitial", getActivity(), mediaId, orientation);
	}
	
	/// <summary>
	/// オファーウォールを起動する際に呼出して下さい。
	/// </summary>
	public static void openOfferWall(int mediaId, string identifier) {
		getADAService().CallStatic("openOfferWall", getActivity(), mediaId, identifier);
	}
	
	/// <summary>
	/// オファーウォール詳細画面(SDK Type=2)の起動時に呼出して下さい。
	/// </summary>
	public static void openOfferWallDetail(int mediaId, string identifier, int campaignId) {
		getADAService().CallStatic("openOfferWallDetail", getActivity(), mediaId, identifier, campaignId);
	}
	
	/// <summary>
	/// 決められたアイテム名に対してオファーウォールを起動する際に呼出して下さい。
	/// </summary>
	public static void openOfferWallItemOption(int mediaId, string identifier, string itemIdentifier, int itemPrice, string itemName, string itemImage) {
		// Forwards six caller values after the activity. They are mixed ints and strings, and
		// their order must match the Java parameter order.
		getADAService().CallStatic("openOfferWallItemOption", getActivity(), mediaId, identifier, itemIdentifier, itemPrice, itemName, itemImage);
	}
	/// <summary>
	/// MODE_REWORD has no initializer, so it starts at 0. These fields are static but not const or
	/// readonly, so any code can reassign them.
	/// </summary>
	public static int MODE_REWORD;
	public static int MODE_PROMOTION = 1;
	public static int MODE_GYRO = 2;
	/// <summary>
	/// Plain strings that nothing in this class reads. Callers must pass them explicitly wherever
	/// they are wanted.
	/// </summary>
	public static string REWARD_LANDSCAPE = "landscape";
	public static string REWARD_PORTRAIT = "portrait";
}
