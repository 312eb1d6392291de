/*
 * Wraps Unity Ads as a provider. Init starts the SDK, Play shows the default placement, and
 * ShowResultProc turns the result into the end notice.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;

public class AdMovieUnityAds : AdMovieMedia
{
	static readonly string GameID = "YOUR_UNITY_ADS_GAME_ID";
	
	const bool IsTestMode = false;
	
	public override bool IsAvailable(AdMovie.UseType type)
	{
		// The use type is ignored; only the readiness of the default placement decides.
		return Advertisement.isInitialized && Advertisement.IsReady();
	}

	public static bool IsSupported
	{
		get{ return Advertisement.isSupported; }
	}
	
	public override AdMovieMedia.TypeName Type {
		get {
			return AdMovieMedia.TypeName.UnityAds;
		}
	}

	public override void Init()
	{
		if(!IsSupported){
			JALTAROLog.W("[AdMovieUnityAds] Not Suppoeted");
			return;
		}
		if(IsInitEnd){
			JALTAROLog.W("[AdMovieUnityAds] skip : already Init");
			return;
		}
		JALTAROLog.I("[AdMovieUnityAds] Init");
		
		Advertisement.Initialize(GameID, IsTestMode);//Initialize()でのTestMode引数は”今起動してるアプリがテストモードでビルドされたか”
		
		IsInitEnd = true;
	}
	
	public override void Update()
	{
	}

	public override void Load()
	{
	}
	
	public override bool Play(AdMovie.UseType type)
	{
		JALTAROLog.I("[AdMovieUnityAds] Play()");

		if(!IsAvailable(type)){
			return false;
		}
		
		PrePlayEvent();
		
		ShowOptions options = new ShowOptions();
		options.resultCallback = ShowResultProc;
		// A null placement id shows the default placement, and the result arrives later in
		// ShowResultProc.
		Advertisement.Show(null, options);
		
		PostPlayEvent();

		return true;
	}

	/// <summary>
	/// Only Finished counts as success; Skipped, Failed and any other result report false.
	/// </summary>
	void ShowResultProc(ShowResult result)
	{
		JALTAROLog.I("[AdMovieUnityAds] ShowResultProc:"+result);
		
		switch(result)
		{
		case ShowResult.Finished:
			DidEndAdEvent(true);
			break;
		case ShowResult.Skipped:
			DidEndAdEvent(false);
			break;
		case ShowResult.Failed:
			DidEndAdEvent(false);
			break;
		default:
			DidEndAdEvent(false);
			break;
		}
	}
}
