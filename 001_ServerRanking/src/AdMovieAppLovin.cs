/*
 * Wraps the AppLovin SDK as a single rewarded-video provider. A hidden listener object turns the
 * SDK's event strings into the end notice. Play clears the listener's reward flag, and the
 * listener reports that flag when the video is hidden.
 */
using UnityEngine;
using System;

public class AdMovieAppLovin : AdMovieMedia
{
	static readonly string SDKKey = "YOUR_APPLOVIN_SDK_KEY";
	
	static readonly string ListenerName = "_AppLovinControl";
	
	AppLovinListener mListener = null;

	/// <summary>
	/// The use type is ignored, because one rewarded ad serves every type.
	/// </summary>
	public override bool IsAvailable(AdMovie.UseType type)
	{
		return AppLovin.IsIncentInterstitialReady();
	}

	public static bool IsSupported
	{
		get {
			if(AdMovieMedia.AndroidOSAPILevel < 16){
				JALTAROLog.W("[AdMovieAppLovin] No Playable : sdkLevel < 16");
				return false;
			}
			return true;
		}
	}
	
	public override AdMovieMedia.TypeName Type {
		get {
			return AdMovieMedia.TypeName.AppLovin;
		}
	}
	
	public override void Init()
	{
		if ( ! IsSupported )
		{
			JALTAROLog.W("[AdMovieAppLovin] Not Suppoeted");
			return;
		}
		if ( IsInitEnd )
		{
			JALTAROLog.W("[AdMovieAppLovin] skip : already Init");
			return;
		}
		JALTAROLog.I("[AdMovieAppLovin] Init");
		
		AppLovin.SetSdkKey(SDKKey);
		AppLovin.InitializeSdk();
		
		{
			// The SDK is given this object's name, so ListenerName must match the GameObject's
			// name.
			var go = new GameObject(ListenerName);
			go.hideFlags = HideFlags.HideInHierarchy;
			mListener = go.AddComponent<AppLovinListener>();
		}
		mListener.Init(DidEndAdEvent);
		
		AppLovin.SetUnityAdListener(ListenerName);
		
		AppLovin.LoadRewardedInterstitial();
		
		IsInitEnd = true;
	}
	
	public override bool Play(AdMovie.UseType type)
	{
		JALTAROLog.I("[AdMovieAppLovin] Play()");
		
		if(!IsAvailable(type)){
			return false;
		}

		// Clears the reward flag left by a previous video.
		mListener.Reset();
		PrePlayEvent();
		AppLovin.ShowRewardedInterstitial();
		PostPlayEvent();

		return true;
	}

	public override void Update()
	{
	}

	public override void Load()
	{
		AppLovin.LoadRewardedInterstitial();
		JALTAROLog.I("[AdMovieAppLovin] Load");
	}
}

class AppLovinListener : MonoBehaviour
{
	bool m_bRewardApproved = false;

	Action<bool> mDidEndAdEvent = null;

	public void Init(Action<bool> didEndAdEvent)
	{
		mDidEndAdEvent = didEndAdEvent;
		Reset();
	}

	public void Reset()
	{
		m_bRewardApproved = false;
	}
	public void Load()
	{
		AppLovin.LoadRewardedInterstitial();
		JALTAROLog.I("[AdMovieAppLovin] AppLovinListener.Load");
	}
	
	/// <summary>
	/// Event names are matched as substrings. The flag set by REWARDAPPROVEDINFO goes back to false
	/// if the user closes early.
	/// </summary>
	private void onAppLovinEventReceived( string ev )
	{
		JALTAROLog.I(string.Format("[AdMovieAppLovin] Event Received : {0}", ev));
		
		if ( ev.Contains( "REWARDAPPROVEDINFO" ) )
		{
			m_bRewardApproved = true;
		}
		else if ( ev.Contains( "USERCLOSEDEARLY" ) )
		{
			m_bRewardApproved = false;
		}
		else if ( ev.Contains( "LOADEDREWARDED" ) )
		{
		}
		else if ( ev.Contains( "REWARDTIMEOUT" ) )
		{
			//一定時間後に再読み込みを試みる。
			CancelInvoke("Load");
			// Waits 600 seconds; cancelling first keeps only one reload pending.
			Invoke("Load", 600);
		}
		else if ( ev.Contains( "HIDDENREWARDED" ) )
		{
			// A hidden video cancels any timed reload, loads the next ad, and reports whether the
			// reward was approved.
			CancelInvoke("Load");
			//閉じられたので再度ロード
			AppLovin.LoadRewardedInterstitial();
			mDidEndAdEvent( m_bRewardApproved );
		}
	}
	
	
	
}
