using System;
using UnityEngine;

// The network state, as the engine's Application.internetReachability reports it.
public static class InternetReachability
{
	private static bool mInitialized;

	public static void Init()
	{
		mInitialized = true;
	}

	public static void Dispose()
	{
		mInitialized = false;
	}

	public static NetworkReachability Status
	{
		get { return Application.internetReachability; }
	}

	// True while a network is reachable (and the monitor was started).
	public static bool IsEnable
	{
		get { return mInitialized && Status != NetworkReachability.NotReachable; }
	}
}
