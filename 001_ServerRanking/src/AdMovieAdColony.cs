/*
 * Wraps the AdColony SDK as a provider that keeps one interstitial loaded for each of four reward
 * zones. Init hooks static Ads events and starts configuration, and a completed configuration
 * requests all four zones. Each loaded ad is stored per zone in adEachZone. Failed requests and a
 * failed configuration are replayed 60 seconds later from Update through a DelayMethod coroutine
 * host. After a video, the reward callback records the result, requests a fresh ad for that zone,
 * and sets a flag that Update turns into the end notice.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using AdColony;

//広告が利用可能な間に寿命が来たら、Expiredハンドラで再Requestしている。

public class AdMovieAdColony : AdMovieMedia
{
	public static readonly string AppID = "YOUR_ADCOLONY_APP_ID";
	public static readonly string ZoneID_Booster = "YOUR_ADCOLONY_ZONE_ID_BOOSTER";
	public static readonly string ZoneID_Heart = "YOUR_ADCOLONY_ZONE_ID_HEART";
	public static readonly string ZoneID_Shuffle = "YOUR_ADCOLONY_ZONE_ID_SHUFFLE";
	public static readonly string ZoneID_Lottery = "YOUR_ADCOLONY_ZONE_ID_LOTTERY";
	public static readonly string Option = "version:1.1";
	public static readonly string OptionExtra = string.Empty;

	private static string[] ZoneIDs = { ZoneID_Booster, ZoneID_Heart, ZoneID_Shuffle ,ZoneID_Lottery};

	/// <summary>
	/// A zone mapped to null means a request is in flight; see RequestAd.
	/// </summary>
	private readonly Dictionary<string, InterstitialAd> adEachZone = new Dictionary<string, InterstitialAd>();
	
	bool IsResultSuccess = false;
	bool IsPlayEndProc = false;
	
	const float IntervalTimeRequest = 60.0f;
	const float IntervalTimeConfigure = 60.0f;
	bool mRequestConfigure = false;
	int callReqestNum = 0;
	/// <summary>
	/// True from Play until PlayEndProc, which keeps IsAvailable false during playback.
	/// </summary>
	bool mbPlaying = false;

	DelayMethod mDelayMethod = null;

	private List<string> mDelayRequestAdList = new List<string>() ;

	/// <summary>
	/// CheckAllZone needs all four zones ready. A single use type needs only its own zone ready
	/// plus a reachable network.
	/// </summary>
	public override bool IsAvailable(AdMovie.UseType type)
	{
		if ( ! IsInitEnd || mbPlaying ) return false;

		if ( type == AdMovie.UseType.CheckAllZone )
		{
			return isReadyForZone(ZoneID_Booster) && isReadyForZone(ZoneID_Heart) && isReadyForZone(ZoneID_Shuffle) && isReadyForZone(ZoneID_Lottery);
		}

		string zone = GetZoneID( type );
		if ( string.IsNullOrEmpty( zone ) ) return false;

		bool ret = isReadyForZone( zone ) && InternetReachability.Status != NetworkReachability.NotReachable;
		return ret;
	}
	
	string GetZoneID(AdMovie.UseType type)
	{
		switch( type )
		{
		case AdMovie.UseType.BoosterChance:
			return ZoneID_Booster;
		case AdMovie.UseType.OneMoreHeartChance:
			return ZoneID_Heart;
		case AdMovie.UseType.ShuffleChance:
			return ZoneID_Shuffle;
		case AdMovie.UseType.LotteryChance:
			return ZoneID_Lottery;
		default:
			return string.Empty;
		}
	}

	private bool isReadyForZone( string zoneID )
	{
		InterstitialAd ad;
		// A zone is ready only when it holds a stored, non-null ad that has not expired.
		return adEachZone.TryGetValue( zoneID , out ad) && ad != null && ! ad.Expired;
	}

	public override AdMovieMedia.TypeName Type {
		get {
			return AdMovieMedia.TypeName.AdColony;
		}
	}
	
	public override void Init()
	{
		if ( mDelayMethod == null )
		{
			mDelayMethod = DelayMethod.Create();
		}
		ResetState();

		if ( ! IsSupported  )
		{
			JALTAROLog.W("[AdMovieAdColony] Not Suppoeted");
		}
		// ResetState has already run, so a repeated call clears the playing state but does not
		// subscribe the handlers again.
		if ( IsInitEnd )
		{
			JALTAROLog.W("[AdMovieAdColony] skip : already Init");
			return;
		}
		JALTAROLog.I("[AdMovieAdColony] Init");
		
		Ads.OnConfigurationCompleted += ( zones_ ) => {
			bool b = zones_ != null && zones_.Count > 0;
			JALTAROLog.I("[AdMovieAdColony] OnConfigurationCompleted :" + b +"zones_" + (zones_ != null ? zones_.Count : 0) );
			if ( b )
			{
				RequestAd( ZoneID_Booster, false );
				RequestAd( ZoneID_Heart, false );
				RequestAd( ZoneID_Shuffle, false );
				RequestAd( ZoneID_Lottery, false );
			}
			else
			{
				// A null or empty zone list makes Update schedule ConfigureAds again after 60
				// seconds.
				mRequestConfigure = true;
			}
		};
		
		Ads.OnRequestInterstitial += (ad_) => {
			if ( ad_ != null && ! string.IsNullOrEmpty( ad_.ZoneId ) ){
				adEachZone[ ad_.ZoneId ] = ad_;
				JALTAROLog.I("[AdMovieAdColony] OnRequestInterstitial : Expired = "+ ad_.Expired + ", zoneID = " +  ad_.ZoneId );
			}
			else
			{
				JALTAROLog.I("[AdMovieAdColony] OnRequestInterstitial : Error" );
			}
		};
		
		Ads.OnRequestInterstitialFailedWithZone += (string zoneId) => {
			JALTAROLog.I("[AdMovieAdColony] OnRequestInterstitialFailedWithZone called, zone: " + zoneId + " z");
			RetryRequest( zoneId );
		};
		
		Ads.OnOpened += (ad_) => {
			Debug.Log("AdColony.Ads.OnOpened called　: Expired = "+ ad_.Expired  + ", zoneID = " +  ad_.ZoneId );
		};
		
		Ads.OnClosed  += OnClosed;

		Ads.OnRewardGranted += OnRewardGranted;
		
		// An ad that is about to expire is replaced at once by a new request for its zone.
		Ads.OnExpiring += (ad_) => {
			JALTAROLog.I("[AdMovieAdColony] OnExpiring called zone:"+ ad_.ZoneId );
			RequestAd( ad_.ZoneId, false);
		};
		
		Ads.OnIAPOpportunity += (ad_, iapProductId_, engagement_) => {
			Debug.Log("AdColony.Ads.OnIAPOpportunity called");
		};
		
		Ads.OnCustomMessageReceived += (type, message) => {
			Debug.Log(string.Format(
				"AdColony.Ads.OnCustomMessageReceived called\n\ttype: {0}\n\tmessage: {1}",
				type,
				message
				));
		};
		
		ConfigureAds();
		
		// This is set right after the configure call, before OnConfigurationCompleted arrives, so
		// zones read as not ready until their ads load.
		IsInitEnd = true;
	}
	
	private void RetryRequest( string zone )
	{
		JALTAROLog.I("[AdMovieAdColony] RetryRequest zone:" + zone );
		mDelayRequestAdList.Add( zone );
	}
	
	private void ConfigureAds() 
	{
		var options = new AppOptions();
		Ads.Configure(AppID, options, new string[]{ ZoneID_Booster, ZoneID_Heart, ZoneID_Shuffle, ZoneID_Lottery } );
	}


	/// <summary>
	/// Clears the zone entry first so isReadyForZone reports false until OnRequestInterstitial
	/// stores the new ad. The delayed flag only appears in the log.
	/// </summary>
	private void RequestAd( string zoneID , bool delayed = false)
	{
		adEachZone[ zoneID ] = null;
		JALTAROLog.I("[AdMovieAdColony] **** Request Ad **** zone:" + zoneID + " delayed:"+delayed );
		Ads.RequestInterstitialAd( zoneID, new AdOptions {
			ShowPrePopup = false,
			ShowPostPopup = false
		});
	}
	
	void ResetState()
	{
		IsResultSuccess = false;
		mbPlaying = false;
	}
	
	public static bool IsSupported
	{
		get {
			if(AdMovieMedia.AndroidOSAPILevel < 19){
				JALTAROLog.W("[AdMovieAdColony] No Playable : sdkLevel < 19");
				return false;
			}
			return true;
		}
	}


	/// <summary>
	/// Deferred work runs here: the end notice flagged by OnRewardGranted, the queued zone retries,
	/// and a pending reconfigure.
	/// </summary>
	public override void Update()
	{
		if(IsPlayEndProc){
			IsPlayEndProc = false;
			PlayEndProc();
		}

		if ( mDelayRequestAdList != null )
		{
			foreach (var z in mDelayRequestAdList)
			{
				// Copied to a local so each delayed closure keeps its own zone.
				string tmpZone = z;
				JALTAROLog.I("[AdMovieAdColony] mDelayRequestAdList : zone = "+tmpZone);

				mDelayMethod.Call( IntervalTimeRequest,
				                  () => { RequestAd( tmpZone ,true ); } ) ;
			}
			// The list is cleared after scheduling, so each failure schedules one retry.
			mDelayRequestAdList.Clear();
		}

		if ( mRequestConfigure ){	
			mDelayMethod.Call( IntervalTimeConfigure, ConfigureAds );
			mRequestConfigure = false;
		}
	}

	public override bool Play(AdMovie.UseType type)
	{
		JALTAROLog.I("[AdMovieAdColony] Play()");
		
		if( !IsInitEnd || !IsAvailable(type)){
			return false;
		}
		
		string zone = GetZoneID( type );
		if ( string.IsNullOrEmpty( zone ) ) return false;
		JALTAROLog.I("[AdMovieAdColony] Play("+zone+")");

		// PrePlayEvent and PostPlayEvent both fire inside this call, around ShowAd. The end notice
		// comes later through OnRewardGranted.
		PrePlayEvent();
		mbPlaying = true;
		IsResultSuccess = false;
		AdColony.Ads.ShowAd(adEachZone[ zone ]);
		PostPlayEvent();
		return true;
	}
	
	/// <summary>
	/// The end notice is flagged rather than sent here, so DidEndAdEvent fires from the next
	/// Update.
	/// </summary>
	void OnRewardGranted(string zoneId, bool success, string name, int amount){
		JALTAROLog.I(string.Format(
			"[AdMovieAdColony]　OnRewardGranted called\n\tzoneId: {0}\n\tsuccess: {1}\n\tname: {2}\n\tamount: {3}",
			zoneId,
			success,
			name,
			amount
			));
		
		JALTAROLog.I(string.Format("[AdMovieAdColony]  OnRewardGranted : {0}", 
		             success ? "SUCCESS" : "FAILED"
		             )
		         );
		IsResultSuccess = success;
		
		IsPlayEndProc = true;
		
		RequestAd( zoneId, false );
	}

	private void OnClosed(InterstitialAd ad_)
	{
		JALTAROLog.I("[AdMovieAdColony] OnClose : Expired = "+ ad_.Expired + ", zoneID = " +  ad_.ZoneId );

	}
	
	
	
	private void PlayEndProc()
	{
		DidEndAdEvent(IsResultSuccess);
		ResetState();
	}

	public override void Load()
	{
	}
}


/// <summary>
/// A hidden GameObject that hosts coroutines, because the provider is not a MonoBehaviour.
/// </summary>
public class DelayMethod : MonoBehaviour
{
	public static DelayMethod Create()
	{
		var go = new GameObject("_AdColonyDelayMethod");
		go.hideFlags = HideFlags.HideInHierarchy;
		return go.AddComponent<DelayMethod>();
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so a time scale of zero holds the action back.
	/// </summary>
	private IEnumerator Exec( float waitTime , Action action )
	{
		yield return new WaitForSeconds( waitTime );
		action();
	}

	public void Call( float waitTime , Action action )
	{
		StartCoroutine( Exec( waitTime , action ) );
	}
}
