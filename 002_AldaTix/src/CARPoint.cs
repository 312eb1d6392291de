using UnityEngine;
using System;

/// <summary>
/// ポイントチェック処理クラス
/// </summary>
/// <remarks>
/// Unity 4.2.0 で動作確認済み。
/// </remarks>
public class CARPoint : CARWall
{

	/// <summary>
	/// 減算ポイント追加
	/// </summary>
	/// <param name="val"></param>
	public static void addPoint(String val){
		#if UNITY_ANDROID	
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass cobj = new AndroidJavaClass(CARWall.ANDROID_CARCONTROLLER);
		cobj.CallStatic("addPoint", currentActivity, val);
		#endif
	}

	public static void setCallback(String val){
		CARWall.setString(CARWall.ANDROID_PARAM, "setGameObject", val);
	}

	/// <summary>
	/// user point transaction end.
	/// </summary>
	public static void proceedUserPointTransaction(){
		#if UNITY_ANDROID	
			AndroidJavaClass cobj = new AndroidJavaClass(CARWall.ANDROID_CARCONTROLLER);
			cobj.CallStatic("proceedUserPointTransaction");
		#endif
	}

	/// <summary>
	/// commit data.
	/// </summary>
	public static void commitUserPointTransaction(){
		#if UNITY_ANDROID	
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass cobj = new AndroidJavaClass(CARWall.ANDROID_CARCONTROLLER);
		cobj.CallStatic("commitUserPointTransaction", currentActivity);
		#endif
	}

	/// <summary>
	/// rollback data.
	/// </summary>
	public static void rollbackUserPointTransaction(){
		#if UNITY_ANDROID	
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass cobj = new AndroidJavaClass(CARWall.ANDROID_CARCONTROLLER);
		cobj.CallStatic("rollbackUserPointTransaction", currentActivity);
		#endif
	}

	/// <summary>
	/// set user nickname.
	/// </summary>
	/// <param name="val"></param>
	public static void setUserNickName(String val){
		#if UNITY_ANDROID
		CARWall.setString(CARWall.ANDROID_CARCONTROLLER, "setUserNickName", val);
		#endif
	}

	/// <summary>
	/// set media access token.
	/// </summary>
	/// <param name="val"></param>
	public static void setMediaAccessToken(String val){		
		#if UNITY_ANDROID	
		CARWall.setString(CARWall.ANDROID_CARCONTROLLER, "setMediaAccessToken", val);
		#endif
	}

	/// <summary>
	/// start point user.
	/// </summary>
	public static void startUserPointManager() {
		#if UNITY_ANDROID	
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass cobj = new AndroidJavaClass("jp.co.careward.point.UnityBridge");
		cobj.CallStatic<bool>("startUserPointManager", currentActivity);
		#endif
	}
}
