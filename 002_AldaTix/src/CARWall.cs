using UnityEngine;
using System;

/// <summary>
/// リワード表示UIクラス
/// </summary>
/// <remarks>
/// Unity 4.2.0 で動作確認済み。
/// </remarks>
public class CARWall : MonoBehaviour {
	
	public static String GRAVITY_LEFT = "2";
	public static String GRAVITY_CENTER_HORIZONTAL = "1";
	public static String GRAVITY_RIGHT = "5";

	/// <summary>
	/// メディア識別子設定
	/// </summary>
	/// <param name="val"></param>
	public static void setMediaId(String val){
		#if UNITY_ANDROID
		CARWall.setString(ANDROID_CARCONTROLLER, "setMediaId", val);
		#endif
	}

	/// <summary>
	/// オーナー識別子設定
	/// </summary>
	/// <param name="val"></param>
	public static void setMediaOwnerId(String val){
		#if UNITY_ANDROID
		
		CARWall.setString(CARWall.ANDROID_CARWALL, "setMediaOwnerId", val);		
		#endif
	}

	/// <summary>
	/// 任意のURL依存解決
	/// </summary>
	/// <param name="val"></param>
	public static void setUrl(String val){
		#if UNITY_ANDROID
		CARWall.setString(CARWall.ANDROID_CARWALL, "setUrl", val);		
		#endif
	}

	/// <summary>
	/// 受信キー設定
	/// </summary>
	/// <param name="val"></param>
	public static void setApiKey(String val){
		#if UNITY_ANDROID
		CARWall.setString(CARWall.ANDROID_CARWALL, "setApiKey", val);		
		#endif
	}

	/// <summary>
	/// ローディング表示設定
	/// </summary>
	/// <param name="val"></param>
	public static void setLoadingMsg(String val){
		#if UNITY_ANDROID
		CARWall.setString(CARWall.ANDROID_CARWALL, "setLoadingMsg", val);		
		#endif
	}

	/// <summary>
	/// 送信キー設定
	/// </summary>
	/// <param name="val"></param>
	public static void setFromId(String val){
		#if UNITY_ANDROID
		CARWall.setString(CARWall.ANDROID_CARWALL, "setFromId", val);		
		#endif
	}

	/// <summary>
	/// メディアパブリッシャーIDの設定
	/// </summary>
	/// <param name="val"></param>
	public static void setUserKey(String val){
		#if UNITY_ANDROID
		CARWall.setString(CARWall.ANDROID_CARCONTROLLER, "setUserKey", val);
		#endif
	}

	/// <summary>
	/// 前画面に戻るボタンメッセージ設定
	/// </summary>
	/// <param name="val"></param>
	public static void setBackButton(String val){
		#if UNITY_ANDROID
		CARWall.setString(CARWall.ANDROID_CARWALL, "setBackButton", val);
		#endif
	}

	/// <summary>
	/// ヘッダーのタイトル表示設定
	/// </summary>
	/// <param name="val"></param>
	public static void setTitle(String val){
		#if UNITY_ANDROID
		CARWall.setString(CARWall.ANDROID_CARWALL, "setTitle", val);
		#endif
	}

	/// <summary>
	/// 背景カラー設定
	/// </summary>
	/// <param name="val"></param>
	public static void setBkColor(String val){
		#if UNITY_ANDROID
		CARWall.setString(CARWall.ANDROID_CARWALL, "setBkColor", val);
		#endif
	}

	/// <summary>
	/// ボタン配置設定
	/// </summary>
	/// <param name="val"></param>
	public static void setButtonGravity(String val){
		#if UNITY_ANDROID
		CARWall.setString(CARWall.ANDROID_CARWALL, "setButtonGravity", val);
		#endif
	}

	/// <summary>
	/// ポイント表示設定
	/// </summary>
	/// <param name="val"></param>
	public static void setDeltaString(String val){
		#if UNITY_ANDROID	
		CARWall.setString(CARWall.ANDROID_CARWALL, "setDeltaString", val);
		#endif
	}

	/// <summary>
	/// アプリID設定
	/// </summary>
	/// <param name="val"></param>
	public static void setAppKey(String val){
		#if UNITY_ANDROID
		CARWall.setString(CARWall.ANDROID_CARCONTROLLER, "setAppKey", val);
		#endif
	}
			
	/// <summary>
	/// UI表示を実行
	/// </summary>
	public static void execute(){
		#if UNITY_ANDROID
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass cobj = new AndroidJavaClass(ANDROID_CARWALL);
		cobj.CallStatic<bool>("execute", currentActivity);
		#endif
	}
			
	protected static String ANDROID_CARCONTROLLER = "jp.co.CAReward_Ack.CARController";
	protected static String ANDROID_CARWALL = "jp.co.careward.wall.CARWall";
	protected static String ANDROID_PARAM = "jp.co.careward.param.Params";

	protected static String IOS_CARMEDIAVIEWCONTROLLER = "CARMediaViewController";
	protected static String IOS_CARMEDIACOMMON = "CARMediaCommon";
	protected static String IOS_PARAM = "CARParams";

	protected static void setString(String clazz, String func, String val){
		AndroidJavaClass cobj = new AndroidJavaClass(clazz);
		cobj.CallStatic<bool>(func, val);
	}
}
