/*
 * Base type that every ad provider implements. AdMovie assigns the three event fields before
 * calling Init, and AndroidOSAPILevel supplies the Android version used by the IsSupported checks.
 */
using UnityEngine;
using System;

public abstract class AdMovieMedia
{
	public enum TypeName
	{
		None = 0,
		AdColony = 1,
		UnityAds = 2,
		AppLovin = 3,
	}

	public Action PrePlayEvent;
	public Action PostPlayEvent;
	public Action<bool> DidEndAdEvent;

	public abstract bool IsAvailable(AdMovie.UseType type);
	
	public bool IsInitEnd{ get; protected set; }

	public abstract TypeName Type { get; }
	public abstract void Init();
	public abstract bool Play(AdMovie.UseType type);

	public abstract void Update();
	public abstract void Load();

	public static int AndroidOSAPILevel
	{
		get{
			// Reads Build.VERSION.SDK_INT once through JNI and caches it. On failure it returns 0
			// without caching, so the lookup is retried and the version checks fail.
			if(androidAPILevelCache >= 0){
				return androidAPILevelCache;
			}
			try{
				IntPtr jc = AndroidJNI.FindClass("android.os.Build$VERSION");
				IntPtr jfi = AndroidJNI.GetStaticFieldID(jc, "SDK_INT", "I");
				androidAPILevelCache = AndroidJNI.GetStaticIntField(jc, jfi);
				return androidAPILevelCache;
			}catch(Exception e){
				Debug.LogError("[AdMovieAdColony] Error : get sdk Level "+"\n"+e.Message);
			}
			return 0;
		}
	}

	/// <summary>
	/// -1 means the level has not been read yet.
	/// </summary>
	static int androidAPILevelCache = -1;
}
