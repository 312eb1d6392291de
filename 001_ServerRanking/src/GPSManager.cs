/*
 * Unity singleton component for location services, plus distance helpers on latitude and longitude
 * in degrees. Make creates a GameObject hosting the component when no instance exists. Awake
 * destroys any later duplicate and keeps the first instance across scene loads. SelfKill destroys
 * it and clears the static reference, so Make can create a fresh one.
 */
using System;
using UnityEngine;


public class GPSManager : MonoBehaviour
{
	public const int TIMEOUT_SEC = 60; // 位置情報の取得のタイムアウト時間
	public enum WORKINGSTATUS {
		NOTWORKING
	  , WORKING
	}
	public enum RESULT {
		NOT_YET = 0
	  , FAILED	//失敗
	  , USER_CANCEL	//ユーザー操作でキャンセル
	  , SUCCESS	// 成功
	}
	public static bool isSuccessOnce;
	public static DateTime mLastDateTime;
	public const double EIRTH_R_KM = 6378.137;	// 赤道半径  6378.137km
	/// <summary>
	/// Distance helpers in this class return kilometres.
	/// </summary>
	public const double ONE_KM = 0.009259266666666667;
	
	public GPSManager.WORKINGSTATUS workingstatus = WORKINGSTATUS.NOTWORKING;
	public GPSManager.RESULT 		result = RESULT.NOT_YET;
	public static GPSManager instance = null;
	public LocationInfo mLocationData;
	public bool cancelRequest = false;
	
	
	public GPSManager() { }
	
	/// <summary>
	/// Converts degrees to radians; for example, 180 gives π.
	/// </summary>
	public static float dir2Rot(double angle) {
        return (float)(angle / 180.0 * Math.PI);
	}
	
    public static double CalRoomDistance( double _lat0, double _longi0, double _lat1, double _longi1 ) {
		double rad_lat0 = dir2Rot(_lat0);
		double rad_lat1 = dir2Rot(_lat1);
		double rad_longi0 = dir2Rot(_longi0);
		double rad_longi1 = dir2Rot(_longi1);	
		double eirth_r = EIRTH_R_KM;
		
		// Spherical law of cosines on a sphere of EIRTH_R_KM. The cosine is clamped to [-1, 1]
		// because rounding can push it outside, and Acos would then return NaN. Identical points
		// give Acos(1) = 0 km.
		return eirth_r * Math.Acos ( Math.Max(-1.0, Math.Min(1.0, Math.Sin(rad_lat0) * Math.Sin(rad_lat1) + Math.Cos(rad_lat0)*Math.Cos(rad_lat1)*Math.Cos(rad_longi1-rad_longi0))) );
	}
	
    public static double CalRoomDistance2(double _lat0, double _lng0, double _lat1, double _lng1 ) {
		// GeoUtil's Hubeny distance in metres, divided by 1000 to give kilometres.
		return GeoUtil.CalcDistHubery(_lat0, _lng0, _lat1, _lng1, 2) / 1000;
	}
	
	/// <summary>
	/// 指定範囲の距離の中であればTrue
	/// </summary>
    public static bool IsRoomRange(float kmR, double dist) {
		// The comparison is strict, so a distance exactly equal to kmR counts as outside the
		// range.
		return dist < kmR;
	}
	
    public static GPSManager Make() {
        if (instance == null) {
			GameObject go = new GameObject("GPSManager");
        	instance = go.AddComponent<GPSManager>() as GPSManager;
		}
		return instance;
	}
	
	public void SelfKill()
	{
		JALTAROLog.W("GPSManager SelfKill");
		if(instance != null)
		{
			Destroy(this.gameObject);
			instance = null;
		}
	}
	
	void Awake()
	{
		// A second component destroys its own GameObject, so the first instance stays the only
		// one.
		if (instance != null) { Destroy(this.gameObject); return; }
		instance = this;
		DontDestroyOnLoad(gameObject);
	}
	
	public void StartGetLocationInfo()
	{
	}
	
	public void StartGetLocationInfo(HandlerGetLocationFinished _handler)
	{
		return;
	}
	
	public static bool IsNeedUpdate()
	{
		return false;
	}

	
	// コールバック用デリゲート（Blank Objectのハンドラー変数用）
	public delegate void HandlerGetLocationFinished(RESULT result);
}
