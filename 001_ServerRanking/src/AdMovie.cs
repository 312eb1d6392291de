/*
 * Picks among rewarded-video ad providers and plays a video through the first provider that is
 * initialized and ready. Init builds the providers named in the priority list and wires each one's
 * pre-play, post-play and end callbacks back into this component. It then starts a CheckStockProc
 * loop that reruns itself through Invoke. Play stores the caller's three callbacks, and each one
 * fires at most once before it is cleared. Update forwards every frame to each provider, and
 * IsInitMedia reads the dictionary that Init creates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class AdMovie : MonoBehaviour
{
	public enum UseType
	{
		None = 0,
		BoosterChance	 = 1,
		OneMoreHeartChance = 2,
		ShuffleChance = 3,
		LotteryChance = 4,
		CheckAllZone = 9999,
	}
	
	public AdMovie()
	{
		LastWatchMediaType = AdMovieMedia.TypeName.None;
		LastTryMediaType = AdMovieMedia.TypeName.None;
	}
	
	public bool IsEnable { get; private set; }
	
	public AdMovieMedia.TypeName LastTryMediaType { get; private set; }
	public AdMovieMedia.TypeName LastWatchMediaType { get; private set; }
	
	Dictionary<AdMovieMedia.TypeName, AdMovieMedia> mMediaList = null;
	
	AdMovieMedia.TypeName[] mPriorityList = null;
	
	Action<bool> mDidEndAdEvent = null;
	Action mPrePlayMovieEvent = null;
	Action mPostPlayMovieEvent = null;

	float mNowNoStockTime;
	const float NO_STOCK_CHECK_TIME = 300f;//５分
	const float CHECK_STOCK_TIME = 10.0f;

	public void Init(bool enable, AdMovieMedia.TypeName[] priorityList)
	{
		// The component stays disabled on devices with 600 MB of system memory or less, whatever
		// the caller passes.
		IsEnable = enable && IsPlayableDevice;
		
		JALTAROLog.I("[AdMovie] Init : enable = "+enable);

		mPriorityList = priorityList;
		// The dictionary survives repeated Init calls, so providers that are already built are
		// kept.
		if(mMediaList == null){
			mMediaList = new Dictionary<AdMovieMedia.TypeName, AdMovieMedia>(5);
		}
		if(!IsEnable){
			return;
		}
		// The stock loop starts only if this call built a provider. Pending invokes are cancelled
		// first so a second Init does not run two loops.
		if(InitMedia())
		{
			mNowNoStockTime = 0;
			CancelInvoke("CheckStockProc");
			Invoke("CheckStockProc", CHECK_STOCK_TIME);
		}
	}
	
	/// <summary>
	/// Returns true as soon as one priority entry gets a newly created, non-null provider, so later
	/// entries wait for a later call. Entries that already hold a provider are skipped. Unsupported
	/// providers are stored as null, which lets a later call retry them.
	/// </summary>
	bool InitMedia()
	{
		if(!IsEnable || mPriorityList.Length <= 0){
			return false;
		}

		foreach(var typeName in mPriorityList){
			if(!mMediaList.ContainsKey(typeName)){
				mMediaList.Add(typeName, CreateMedia(typeName));
			}
			else{
				if(mMediaList[typeName] == null){
					mMediaList[typeName] = CreateMedia(typeName);
				}
				else{//初期化済み。
					JALTAROLog.W("[AdMovie] InitMedia"+typeName+"notTrue IsInitEnd");
					continue;
				}
			}
			if(mMediaList[typeName] != null){
				return true;
			}
		}
		return false;
	}
	
	AdMovieMedia CreateMedia(AdMovieMedia.TypeName typeName)
	{
		AdMovieMedia media = null;
		switch(typeName){
		case AdMovieMedia.TypeName.AdColony:
			if(AdMovieAdColony.IsSupported){
				media = new AdMovieAdColony();
			}
			break;
		case AdMovieMedia.TypeName.UnityAds:
			if(AdMovieUnityAds.IsSupported){
				media = new AdMovieUnityAds();
			}
		break;
		case AdMovieMedia.TypeName.AppLovin:
			if(AdMovieAppLovin.IsSupported){
				media = new AdMovieAppLovin();
			}
			break;
		default:
			throw new NotImplementedException();
		}
		
		if(media != null){
			InitMedia(media);
		}
		return media;
	}
	
	void InitMedia(AdMovieMedia media)
	{
		media.PrePlayEvent = PrePlayMovie;
		media.PostPlayEvent = PostPlayMovie;
		media.DidEndAdEvent = DidEndAd;
		media.Init();
	}

	/// <summary>
	/// Runs every 10 seconds. Any initialized provider with all zones in stock resets the counter.
	/// Otherwise 10 is added, and InitMedia is retried only once the counter passes 300, which is
	/// the 31st miss in a row (310). The loop stops rescheduling itself once every priority entry
	/// holds a provider.
	/// </summary>
	void CheckStockProc()
	{
		if(mMediaList != null){
			// With no network the check counts as neither stock nor a miss.
			if ( InternetReachability.Status == NetworkReachability.NotReachable) {
				mNowNoStockTime = 0;
				Invoke("CheckStockProc", CHECK_STOCK_TIME);
				return;
			}
			foreach(var media in mMediaList){
				//在庫があればOK
				if(media.Value != null && media.Value.IsInitEnd && media.Value.IsAvailable(AdMovie.UseType.CheckAllZone)){
					mNowNoStockTime = 0;
					Invoke("CheckStockProc", CHECK_STOCK_TIME);
					return;
				}
			}
			//在庫が無いので再度Initを試みる
			mNowNoStockTime += CHECK_STOCK_TIME;
			if(mNowNoStockTime > NO_STOCK_CHECK_TIME){//指定時間経過しても在庫確保できない時のみ再トライ
				InitMedia();//mPriorityListのMediaが全て生成済みなら何もしない。
				mNowNoStockTime = 0;
				if(mPriorityList.All(i => mMediaList.ContainsKey(i) && mMediaList[i] != null )){
					return;
				}
			}
		}
		Invoke("CheckStockProc", CHECK_STOCK_TIME);
	}
	
	/// <summary>
	/// Unity calls this on both pause and resume.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		mNowNoStockTime = 0;
		ResumeLoadMovie();
	}

	public bool IsInitMedia(AdMovieMedia.TypeName typeName)
	{
		return mMediaList.ContainsKey(typeName) && mMediaList[typeName] != null && mMediaList[typeName].IsInitEnd;
	}
	
	const int LimitSystemMemory = 600;
	public static bool IsPlayableDevice
	{
		get{
			if(SystemInfo.systemMemorySize <= LimitSystemMemory){
				JALTAROLog.W("[AdMovie] No Playable : memSize < "+LimitSystemMemory);
				return false;
			}
			return true;
		}
	}

	void Update()
	{
		if(!IsEnable){
			return;
		}
		

		if(mMediaList == null){
			return;
		}
		foreach(var media in mMediaList){
			if(media.Value != null){
				media.Value.Update();
			}
		}
	}

	/// <summary>
	/// Callbacks are stored before the search so events routed through PrePlayMovie, PostPlayMovie
	/// and DidEndAd reach this caller. Every path that does not start a video reports false at
	/// once.
	/// </summary>
	public void Play(UseType type, Action<bool> didEndAdEvent, Action prePlayEvent, Action postPlayEvent)
	{
		if(!IsEnable){
			if(didEndAdEvent != null){
				didEndAdEvent(false);
			}
			return;
		}
		mDidEndAdEvent = didEndAdEvent;
		mPrePlayMovieEvent = prePlayEvent;
		mPostPlayMovieEvent = postPlayEvent;
		
		//優先順位に基づいて、初期化済みかつ利用可能なMediaで再生を試みる。
		foreach(var media in mMediaList){
			if(media.Value != null && media.Value.IsInitEnd && media.Value.IsAvailable(type)){
				LastTryMediaType = media.Value.Type;
				if(media.Value.Play(type)){
					LastWatchMediaType = media.Value.Type;
				}
				else{
					if(mDidEndAdEvent != null){//再生に失敗した場合でも動画終了後通知を終える
						mDidEndAdEvent(false);
						mDidEndAdEvent = null;
					}
				}
				return;
			}
		}
		if(mDidEndAdEvent != null){//再生に失敗した場合でも動画終了後通知を終える
			mDidEndAdEvent(false);
			mDidEndAdEvent = null;
		}
		JALTAROLog.W("[AdMovie] Play : No Available Media");
	}
	
	/// <summary>
	/// Acts only when an initialized AppLovin provider exists. If enumeration reaches AppLovin
	/// before any initialized provider has all zones in stock, AppLovin loads again.
	/// </summary>
	void ResumeLoadMovie()//動画広告を再度読みこみ中断時や失敗時に再トライ
	{
		if(!IsEnable){
			return;
		}

		AdMovieMedia sureLoadMovie = null;
		if(mMediaList.TryGetValue(AdMovieMedia.TypeName.AppLovin, out sureLoadMovie)){//AppLovinでLoad
			if(sureLoadMovie == null || !sureLoadMovie.IsInitEnd){
				return;
			}
		}
		else{
			return;
		}
		
		foreach(var media in mMediaList){//利用可能な動画広告があるか？
			if(media.Value != null && media.Value.IsInitEnd){
				if(media.Value.IsAvailable(AdMovie.UseType.CheckAllZone)){
					return;
				}else if(media.Key == AdMovieMedia.TypeName.AppLovin){//AppLovinを再度読み込む
					media.Value.Load();
					return;
				}
			}
		}
	}
	
	public bool IsAvailable(UseType type)
	{
		//動画広告有効に設定して、動画広告メディアが１件でも利用可能であれば true
		if(!IsEnable){
			return false;
		}
		// IsInitEnd is not checked here; each provider's own IsAvailable decides.
		return mMediaList.Any(i => i.Value != null && i.Value.IsAvailable(type));
	}
	
	void PrePlayMovie()
	{
		if(mPrePlayMovieEvent != null){
			mPrePlayMovieEvent();
			mPrePlayMovieEvent = null;
		}
	}
	
	void PostPlayMovie()
	{
		if(mPostPlayMovieEvent != null){
			mPostPlayMovieEvent();
			mPostPlayMovieEvent = null;
		}
	}
	
	#region detail event
	/// <summary>
	/// Clearing after the call makes the end notice one-shot, like the early false reports in Play.
	/// </summary>
	void DidEndAd(bool success)
	{
		if(mDidEndAdEvent != null){
			mDidEndAdEvent(success);
			mDidEndAdEvent = null;
		}
	}
	#endregion
}
