/*
 * Sends the game's server requests from a Unity MonoBehaviour and delivers their results back on
 * the main thread. Most public static calls build a URL and a parameter dictionary, have Network
 * create the HTTP request, and hand it to PostRequest. PostRequest marks that API as connecting
 * and queues it for one worker thread. The worker runs queued requests one at a time, maps the
 * outcome to SUCCESS, ERROR, TIMEOUT or CANCELED, clears the connecting flag and queues the
 * result. Update takes one result per frame and runs either the call's own response parser or its
 * failure handler, and those raise the public static events.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using UnityEngine;
using ICSharpCode.SharpZipLib.GZip;
using System.Diagnostics;

/// <summary>
/// The static API reaches this component through Instance, so a scene object named "Network" must
/// carry it. Awake must run before Start, because Start starts the thread that Awake creates.
/// Callers get a bool back only for whether the request was created and queued. The real outcome
/// always arrives later through an event or callback, raised from Update.
/// </summary>
public class Server : MonoBehaviour
{
	/// <summary>
	/// These result codes go to every handler and event. The value 2 is not defined, so
	/// ResultString(2) gives "UNKNOWN!!".
	/// </summary>
	public const int SUCCESS = 0;
	public const int ERROR = 1;
	public const int TIMEOUT = 3;
	public const int CANCELED = 4;

	public const int ResponseDataSizeMax = 25 * 1024;

	/// <summary>
	/// GetEntry empties this at the start of every call, even one it then refuses. It holds the raw
	/// response body only after a GetEntry response that is not "0" has been parsed.
	/// RegisterToJiveEx will not send anything while it is empty.
	/// </summary>
	public static string GetEntryResponseJson;


	/// <summary>
	/// PostRequest uses this as the queue limit: a request is refused once 10 are waiting.
	/// GetResponsesWaitTimeMillis reuses it, so the worker also polls every 10 ms while a request
	/// is in flight.
	/// </summary>
	private const int POST_MAX = 10;

	//--------------------------------
	// 内部メンバ変数

	private Thread mThread;
	/// <summary>
	/// The worker replaces this with a fresh event for each request. That request's GetResponse
	/// completion callback sets it. The worker blocks on it in 10 ms slices until the callback
	/// fires or shutdown begins.
	/// </summary>
	private ManualResetEvent mThreadLock = null;

	/// <summary>
	/// This is volatile because Term writes it on the main thread while the worker reads it. The
	/// worker checks it at the top of each loop and while waiting on a response. If it turns false
	/// mid-request, that request is reported as CANCELED.
	/// </summary>
	private volatile bool mIsRunning = false;
	/// <summary>
	/// This guard makes sure OnDestroy runs Term at most once per component.
	/// </summary>
	private bool isTerminating = false;

	/// <summary>
	/// PostRequest fills this under mRequestsLock, and the worker empties it. Anything still queued
	/// when Term runs is aborted and dropped, and those requests never reach Update.
	/// </summary>
	private Queue<ServerRequest> mRequests = new Queue<ServerRequest>();
	private readonly System.Object mRequestsLock = new System.Object();
	/// <summary>
	/// PostRequest and Term set this to wake the worker from its unbounded wait. The worker resets
	/// it as soon as it wakes and then empties the whole queue. A request added after the reset is
	/// still picked up by that drain, or by the next wake-up.
	/// </summary>
	private ManualResetEvent mRequestsNotify = new ManualResetEvent(false);

	/// <summary>
	/// The worker adds finished requests here under mResponsesLock, and Update removes them one per
	/// frame.
	/// </summary>
	private Queue<ServerRequest> mResponses = new Queue<ServerRequest>();
	private readonly System.Object mResponsesLock = new System.Object();

	private static object mInstanceLock = new object();
	private static Server mInstance = null; 
	/// <summary>
	/// The first access looks up the "Network" GameObject and caches its Server component. The lock
	/// stops two threads from doing that lookup at the same time. Later accesses return the cached
	/// reference.
	/// </summary>
	public static Server Instance
	{
		get {
			lock(mInstanceLock) {
				if( mInstance == null ) {
					GameObject _obj = GameObject.Find ("Network");
					mInstance = (Server)_obj.GetComponent (typeof(Server));
				}
				return mInstance;
			}
		}
	}
	
	private static readonly DateTime _BASE_TIME = new DateTime(2014, 01, 01);
	/// <summary>
	/// This gives the milliseconds elapsed since a fixed base time, rounded to the nearest whole
	/// number by adding 0.5 before truncating. For example, 1234.6 ms becomes 1235.1 and then 1235.
	/// It is used only to timestamp log lines.
	/// </summary>
	private static long time()
	{
		return (long)((DateTime.Now.ToUniversalTime() - _BASE_TIME).TotalMilliseconds + 0.5);
	}
	
	/// <summary>
	/// Writes only when USE_LOG_SERVER is on. Any exception is swallowed so that logging can never
	/// break the request flow.
	/// </summary>
	private static void log(string msg)
	{
		if (NetworkSettings.USE_LOG_SERVER) {
			try {
				var n = Server.time ();
				JALTAROLog.I(string.Format("@@@ Server({0}): {1}", n, msg));
			} catch (Exception) {
			}
		}
	}
	/// <summary>
	/// Like log, but both USE_LOG_SERVER and DEBUG_SERVER must be on. This is why full response
	/// bodies are only printed in debug setups.
	/// </summary>
	private static void dbg(string msg)
	{
		if( NetworkSettings.USE_LOG_SERVER && NetworkSettings.DEBUG_SERVER ) {
			try {
				var n = Server.time ();
				JALTAROLog.I(string.Format("@@@ Server({0}): {1}", n, msg));
			} catch (Exception) {
			}
		}
	}

	// URL系
	public static string BaseURL
	{
		// Rebuilt on every read from the Network singleton, so a changed base URL takes effect on
		// the next call. With AppBase_URL "A" and URLVersion "V" it returns "AV/app/". Callers
		// then append a script name such as "getEntry.php".
		get
		{
			StringBuilder sb = new StringBuilder();
			sb.Append( SingletonMonoBehaviour<Network>.Instance.AppBase_URL );
			sb.Append( Def.URLVersion );
			sb.Append( "/app/" );
			return sb.ToString();
		}
	}
	
	public static string EventURL
	{
		// Same layout as BaseURL but ending in "/event/". GetGameInfo and GetEventSchedule use it.
		get
		{
			StringBuilder sb = new StringBuilder();
			sb.Append( SingletonMonoBehaviour<Network>.Instance.AppBase_URL );
			sb.Append( Def.URLVersion );
			sb.Append( "/event/" );
			return sb.ToString();
		}
	}

	public static string SocialURL
	{
		// Returns Network's Social_URL unchanged, with nothing appended.
		get
		{
			StringBuilder sb = new StringBuilder();
			sb.Append( SingletonMonoBehaviour<Network>.Instance.Social_URL );
			return sb.ToString();
		}
	}

	public static string BijinURL
	{
		// Returns BIJIN_URL unchanged. SetPurchase appends its script name to it.
		get
		{
			StringBuilder _url = new StringBuilder();
			_url.Append( SingletonMonoBehaviour<Network>.Instance.BIJIN_URL );
			return _url.ToString();
		}
	}
	
	public static string CampaignURL
	{
		// Returns Campaign_URL unchanged. It is the base for the CAMPAIGN kind in GetGift and
		// GotGift.
		get
		{
			StringBuilder _url = new StringBuilder();
			_url.Append( SingletonMonoBehaviour<Network>.Instance.Campaign_URL );
			return _url.ToString();
		}
	}

	public static string RewardURL
	{
		// Returns Reward_URL unchanged. It is the base for the REWARD kind in GetGift and GotGift.
		get
		{
			StringBuilder sb = new StringBuilder();
			sb.Append( SingletonMonoBehaviour<Network>.Instance.Reward_URL );
			return sb.ToString();
		}
	}

	public static string TransferBaseURL
	{
		// Appends "app/" to TransferBase_URL. Unlike BaseURL, it adds no version segment and no
		// leading slash: "X" becomes "Xapp/". The transfer calls use it: GetTransfer, SetTransfer,
		// GotTransfer, LogTransfer and ClearTransfer.
		get
		{
			StringBuilder sb = new StringBuilder();
			sb.Append( SingletonMonoBehaviour<Network>.Instance.TransferBase_URL );
			sb.Append( "app/" );
			return sb.ToString();
		}
	}

	//--------------------------------
	// タイムアウト時間
	
	public static int Timeout
	{
		// Nearly every request here is built with this timeout. The exception is GetEventSchedule
		// when it is given a positive value. As an auto-property it reads 0 until something
		// assigns it.
		get;
		set;
	}
	public static bool ManualConnecting
	{
		// Set from outside this class. Here it is only read by IsNetworking, where a true value
		// makes IsNetworking true no matter what the per-API flags say.
		get;
		set;
	}
	public static bool PhotonManualConnecting
	{
		// Set from outside as well. IsNetworking reads it the same way as ManualConnecting.
		get;
		set;
	}
	/// <summary>
	/// Each value names one kind of request. It is used as the key for the in-flight flags in
	/// mConnectFlags, and appears in log text through ToString in ConnetHttpAsync and jsonAPI.
	/// </summary>
	private enum API {
		// APP
		GetEntry,
		GetGameInfo,
		GetEventSchedule,
		SendDeviceToken,
		RegisterToJive,
		RegisterToJiveForTransfered,
		SaveGameStateCheck,
		SetBackupData,
		GetBackupData,
		GiveGift,
		GiveGiftAll,
		GetGift,
		GotGift,
		SetPurchase,
		SaveJournal,
		GetFriends,
		SetStageClearData,
		GetStageRankingData,
		GetStageMetaData,
		SetEventStageClearData,
		GetEventStageRankingData,
		GetEventStageMetaData,
		SetTransfer,
		GetTransfer,
		UpdateTransferStatus,
		GotTransfer,
		LogTransfer,
		ClearTransfer,

		GetMetadata,
		AccomplishResult,
		DeleteJournal,
		
		//---
		// ranking
		RankingStatus,
		RankingScore,
		RankingGetRank,
		RankingGetReward,
		RankingGotReward,
	};
	
	/// <summary>
	/// Holds one bool per API and is static and shared across threads. PostRequest sets an entry to
	/// true, and the worker sets it back to false after the request finishes. IsConnecting treats
	/// an API that has never been posted as not connecting.
	/// </summary>
	private static ThreadSafeDictionary<Server.API, bool> mConnectFlags = new ThreadSafeDictionary<Server.API, bool>();
	
	/// <summary>
	/// Carries one request from PostRequest, through the worker thread, to Update. _handler
	/// receives failures. _responseHandler parses a successful response. _serverResult starts as
	/// SUCCESS and is overwritten by the worker.
	/// </summary>
	class ServerRequest {
		public Server.API _api;
		public HttpAsync _httpAsync;
		public HttpAsync.ResponseHandler _responseHandler;
		public Action<int,object> _handler;
		public object _userdata;
		/// <summary>
		/// The worker stamps this just before GetResponse. The completion callback's debug log uses
		/// it to print the elapsed time in seconds with three decimals.
		/// </summary>
		public System.DateTime _time;
		public int _serverResult;
	}
	
	/**
	 *  文字列化
	 */
	public static string ToSS( object o )
	{
		// A null object gives an empty string rather than throwing; anything else gives its
		// ToString.
		if( o == null )	return string.Empty;
		return o.ToString();
	}

	/**
	 *  サーバにアクセス可能な通信状態か判定
	 */
	private static bool IsSendable
	{
		get
		{
			// Every request method checks this before building anything. Sending is blocked by the
			// DISABLE_SERVER_SEND setting. It is also blocked when REACHABILITY_CHECK is on and
			// the device reports NotReachable. If reachability checking is off, the network state
			// is not consulted at all.
			if( NetworkSettings.DISABLE_SERVER_SEND ) {
				return false;
			}
			if( NetworkSettings.REACHABILITY_CHECK && InternetReachability.Status == NetworkReachability.NotReachable ) {
				return false;
			}
		
			return true;
		}
	}

	public static string ResultString( int result )
	{
		// Turns a result code into a name for logs. Any value other than 0, 1, 3 or 4 falls
		// through to "UNKNOWN!!".
		switch( result ) {
		case SUCCESS:	return "SUCCESS";
		case ERROR:		return "ERROR";
		case TIMEOUT:	return "TIMEOUT";
		case CANCELED:	return "CANCELED";
		}
		return "UNKNOWN!!";
	}
	
	void Awake()
	{
		// The thread is created here but not started. Start sets mIsRunning first, because a
		// thread started while the flag was false would leave its loop at once.
		mThread = new Thread(new ThreadStart(_ThreadMain));
	}
	
	void Start()
	{
		mIsRunning = true;
		mThread.Start ();
	}
	
	void Update()
	{
		// Takes at most one finished request per frame, so delivery lags when several finish
		// together. For example, three queued results arrive over three frames. All callbacks
		// therefore run on Unity's main thread.
		ServerRequest res = null;
		try {
			lock (mResponsesLock) {
				if (mResponses.Count > 0) {
					res = mResponses.Dequeue();
				}
			}
			if (res == null) {
				return;
			}
			
			// Results that carry no HttpAsync are logged with sequence number -1.
			log(string.Format("Response(#{0}) - {1}", (res._httpAsync != null) ? res._httpAsync.SeqNo : -1, ResultString(res._serverResult)));
			
			// callback
			if (res._serverResult == Server.SUCCESS) {
				// On SUCCESS only the response parser runs. Each parser is responsible for calling
				// its own handler or raising its event. The handler stored in _handler is not
				// called on this path.
				if (res._responseHandler != null) {
					res._responseHandler (res._httpAsync);
				}
			} else {
				// For ERROR, TIMEOUT or CANCELED the parser is skipped and the handler gets the
				// code with null data. Through the Action<int> overload of PostRequest this
				// becomes handler(code).
				if (res._handler != null) {
					res._handler (res._serverResult, null);
				}
			}
			
			// Disposal comes after the callbacks. Any stream a parser or event subscriber was
			// given must be fully read during that callback. A failure during disposal is ignored.
			if (res._httpAsync != null) {
				try {
					res._httpAsync.Dispose();
				} catch (Exception) {
				}
			}
		} catch (Exception ex) {
			// An exception from any callback ends up here and is only logged. The request has
			// already been taken off the queue, so it is not delivered again.
			JALTAROLog.W("Response failed.", ex);
		}
	}
	
	void OnDestroy()
	{
		// The log records whether termination had already begun before this call.
		JALTAROLog.I ("[TERM]@@@ Server OnDestroy: " + isTerminating);
		
		if( isTerminating ) {
			return;
		}
		isTerminating = true;
		
		Term();
	}
	
	void Term()
	{
		// Makes up to four rounds, with try_count running from 0 to 3. Each round clears
		// mIsRunning, wakes the worker and waits 100 ms for it to exit. That is about 400 ms at
		// most before the thread is aborted.
		int try_count = 0;
		while( try_count <= 3 ) {
			mIsRunning = false;
			// The worker may be blocked in an unbounded WaitOne on this event. Setting it lets the
			// worker see mIsRunning is false and leave its loop.
			mRequestsNotify.Set();
			
			mThread.Join (100);
			if (mThread.IsAlive == false) {
				break;
			}
			
			try_count ++;
		}
		
		if (mThread.IsAlive) {
			mThread.Abort();
		}
		
		// Requests still queued are aborted and discarded. They never reach mResponses, so neither
		// their handlers nor their events are called.
		lock( mRequestsLock ) {
			foreach( var req in mRequests ) {
				req._httpAsync.Abort();
			}
			mRequests.Clear();
		}
	}
	
	private int GetRequestsWaitTimeMillis ()
	{
		// -1 is the infinite timeout for WaitOne, so the idle worker sleeps until PostRequest or
		// Term signals it.
		return -1;
	}
	
	private int GetResponsesWaitTimeMillis ()
	{
		// This makes the in-flight wait a 10 ms poll. It lets the worker notice shutdown even when
		// a response never arrives.
		return POST_MAX;
	}

	private void _ThreadMain ()
	{
		// The thread's loop runs until Term clears mIsRunning. Each pass waits for a signal and
		// then handles queued requests one at a time. Each request ends in mResponses with its
		// result code.
		while( mIsRunning ) {
			try {
				mRequestsNotify.WaitOne (GetRequestsWaitTimeMillis());
				// Resetting right after waking and before draining means a signal raised during
				// the drain is either already covered by the drain, or causes one extra, harmless,
				// empty pass.
				mRequestsNotify.Reset ();
				
				ServerRequest req = null;
				do {
					req = null;
					lock (mRequestsLock) {
						if (mRequests.Count > 0) {
							req = mRequests.Dequeue();
						}
					}
						
					if (req != null) {
						
						// http
						try {
							// Each request gets a fresh event. A Set left over from an earlier
							// request therefore cannot release the wait for this one.
							mThreadLock = new ManualResetEvent (false);
							
							req._time = System.DateTime.Now;
							// The request object itself goes in as user data. The completion
							// callback reads it back to log the sequence number, the HTTP library
							// result, the request URI and the elapsed time, and then releases the
							// worker by setting mThreadLock.
							req._httpAsync.GetResponse (
								(HttpAsync httpAsync) => {
									ServerRequest req2 = httpAsync.UserData as ServerRequest;
									if( req2 != null ) {
										dbg (string.Format ("(#{0}): Server Result={1}    {2} ({3}sec)",
									                new System.Object [] {
										req2._httpAsync.SeqNo,
										req2._httpAsync.Result,
										req2._httpAsync.Request.RequestUri,
										((System.DateTime.Now - req2._time).TotalMilliseconds / 1000.0).ToString("0.000"),
									}));
									}
									
									mThreadLock.Set ();
								}
								, req
							);
							
							bool canceled = false;
							// The worker waits in 10 ms slices. If mIsRunning goes false before
							// the callback fires, it stops waiting and marks the request CANCELED
							// without reading the HTTP result.
							while (mThreadLock.WaitOne (GetResponsesWaitTimeMillis ()) == false) {
								if (mIsRunning == false) {
									canceled = true;
									break;
								}
							}
							if (canceled) {
								// 終了
								req._serverResult = Server.CANCELED;
							} else {
								// A transport SUCCESS still needs HTTP 200, 202 or 204 to count as
								// SUCCESS. A 201 or any other status becomes ERROR, and so does a
								// response that is not an HttpWebResponse.
								switch (req._httpAsync.Result) {
								case HttpAsync.RESULT.SUCCESS:
									HttpWebResponse response = req._httpAsync.Response as HttpWebResponse;
									if( response != null ) {
										log (string.Format ("(#{0}): HTTP Result={1}   (len={2})", req._httpAsync.SeqNo, response.StatusCode, response.ContentLength));
										
										if (response.StatusCode == HttpStatusCode.OK
											|| response.StatusCode == HttpStatusCode.Accepted
											|| response.StatusCode == HttpStatusCode.NoContent
											) {
											req._serverResult = Server.SUCCESS;
										} else {
											req._serverResult = Server.ERROR;
										}
									} else {
										req._serverResult = Server.ERROR;
									}
									break;
								case HttpAsync.RESULT.ERROR:
									req._serverResult = Server.ERROR;
									break;
								case HttpAsync.RESULT.TIMEOUT:
									// A timeout reported by HttpAsync is passed on as TIMEOUT so
									// callers can tell it apart from ERROR.
									req._serverResult = Server.TIMEOUT;
									break;
								default:
									req._serverResult = Server.ERROR;
									break;
								}
							}
						} catch (Exception ex) {
							// Any exception while sending still results in ERROR being queued, so
							// the caller's failure handler is still reached.
							JALTAROLog.W ("Unknown server comminucation error.", ex);
							req._serverResult = Server.ERROR;
						}
						
						// 結果キューに登録
						lock (mResponsesLock) {
							// The request is queued for Update before its flag is cleared, both
							// from the worker thread.
							mResponses.Enqueue (req);
						}
						
						// フラグ降ろす
						SetConnecting (req._api, false);
					}
				} while (req != null);
			} catch (Exception ex) {
				JALTAROLog.E ("Server comminucation something missing.", ex);
			}
		}
	}
		
	private bool PostRequest( Server.API api, ref HttpAsync httpAsync, Action<int> handler, HttpAsync.ResponseHandler responseHandler, object userdata = null )
	{
		// Adapts a one-argument handler to the two-argument form by dropping the data argument. A
		// null handler is tolerated inside the lambda.
		return PostRequest (api, ref httpAsync, (int _ret, object _obj) => {
			if (handler != null) {
				handler(_ret);
			}
		}, responseHandler, userdata);
	}
	
	/// <summary>
	/// Returns false without calling any handler when 10 or more requests are already waiting. That
	/// is why every caller checks the return value and raises ERROR itself. On success the
	/// connecting flag is set before the request is queued, so the worker's clear can never come
	/// before it.
	/// </summary>
	private bool PostRequest( Server.API api, ref HttpAsync httpAsync, Action<int, object> handler, HttpAsync.ResponseHandler responseHandler, object userdata = null )
	{
		// -未処理のリクエストがあるかどうか確認します。
		int queueCount = 0;
		lock( mRequestsLock ) {
			queueCount = mRequests.Count;
		}
		if( queueCount >= POST_MAX ) {
			JALTAROLog.W( "Server Requests are overflow! " + queueCount );
			return false;
		}
		
		// -リクエストを登録します。
		ServerRequest req = new ServerRequest();
		req._api = api;
		req._httpAsync = httpAsync;
		req._handler = handler;
		req._responseHandler = responseHandler;
		req._userdata = userdata;
		// Starts as SUCCESS. The worker always overwrites it before the request reaches Update.
		req._serverResult = Server.SUCCESS;
		
		// フラグ立てる
		SetConnecting (req._api, true);

		lock (mRequestsLock) {
			mRequests.Enqueue (req);
		}
		// Wakes the worker in case it is blocked waiting for work.
		mRequestsNotify.Set ();
		
		return true;
	}
	
	[Conditional("UNITY_EDITOR")]
	private static void DebugCheckResponse( HttpWebResponse res )
	{
	}
	
	/// <summary>
	/// すべてのゲーム情報（ゲームの状態）取得
	/// ToJSON: GetEntry.cs
	/// </summary>
	public static event Action<int> GetEntryEvent;
	/// <summary>
	/// Asks the server for the game entry data. The returned bool only says the request was created
	/// and queued; GetEntryEvent carries the outcome.
	/// </summary>
	public static bool GetEntry()
	{
		Server.API _api = Server.API.GetEntry;
		// This takes a snapshot of the event's subscribers at call time. A subscriber added after
		// the call will not hear about this request. The same holds for every method here that
		// assigns an event directly to handler.
		Action<int> handler = GetEntryEvent;	
		GetEntryResponseJson = string.Empty;
		
		if( !IsSendable ) {
			return false;
		}
		// Returns false while an earlier GetEntry is still queued or running. In that case no
		// event is raised for this call.
		if( IsConnecting(_api) ) return false; // 抑止

		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		url.Append(BaseURL);
		url.Append("getEntry.php");
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		// Network fills in the parameters shared by most endpoints. Entries added afterwards, and
		// any overwrites, can replace them.
		Network.GetCommonParams(ref p);
		
		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			success = Network.CreateHttpPostAsync(
					url.ToString(),
					ref p,
					Server.Timeout,
					delegate(HttpAsync httpAsync) {
						// This parser runs on the main thread, from Update, after an HTTP 200, 202
						// or 204. Transport failures bypass it and go straight to handler.
						bool post_succ = Server.Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
							int result = Server.ERROR;
							{
								HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
								try {
									using (var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8)) {
										string serverResponse = sr.ReadToEnd ();
										Server.dbg(string.Format("(#{0}): GetEntry={1}", _httpAsync.SeqNo, serverResponse));
										
										// A body of exactly "0" leaves the result as ERROR, and
										// GetEntryResponseJson stays empty. Any other body is
										// passed with the current NetworkProfile to
										// MiniJSONSerializer.Populate and is kept as
										// GetEntryResponseJson.
										if( string.Compare ("0", serverResponse) != 0 ) {
											NetworkProfile profile = Network.NetworkInterface.NetworkProfile;
											new MiniJSONSerializer().Populate (ref profile, serverResponse);
											
											Server.dbg("@@@ GetEntry: " + profile.ToString());
											Server.GetEntryResponseJson = serverResponse;
											
											result = Server.SUCCESS;
										}
									}
								} catch (Exception ex) {
									JALTAROLog.E ("GetEntry response error.", ex);
									result = Server.ERROR;
								} finally {
									// Because this runs in finally, the handler is called exactly
									// once per parser run, whether the body parsed or threw. The
									// response is closed afterwards.
									if( handler != null ) {
										handler( result );
									}
									if( response != null ) {
										response.Close();
									}
								}
							}
						}, null );
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E("GetEntry post error.");
							if (handler != null) {
								handler(Server.ERROR);
							}
						}
					},
					false,
					false);
		} catch (Exception ex) {
			// If creating the request throws, the method returns false and no handler or event is
			// called.
			JALTAROLog.E("GetEntry request error.", ex);
			
			success = false;
		}

		return success;
	}
	
	/// <summary>
	/// すべてのゲーム情報（ゲームの状態）送信
	/// </summary>
	public static event Action<int, Stream> GetGameInfoEvent;
	public static bool GetGameInfo()
	{
		// Same as GetGameInfo with no overrides.
		return GetGameInfo (null);
	}
	public static bool GetGameInfo( Dictionary<string, object> overwrites )
	{
		Server.API _api = Server.API.GetGameInfo;
		// Unlike GetEntry's snapshot, this wrapper reads GetGameInfoEvent when it runs.
		// Subscribers present at that moment receive failures as (code, null).
		Action<int> handler = delegate(int result) {
			if( GetGameInfoEvent != null ) {
				GetGameInfoEvent( result, null );
			}
		};
		
		if( !IsSendable ) {
			return false;
		}
		if( IsConnecting(_api) ) return false; // 抑止

		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		url.Append(EventURL);
		url.Append( "getGameInfo.php" );
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams(ref p);
		// lvl is added after the common parameters, so the overrides loop can still replace or
		// remove it.
		p["lvl"] = SingletonMonoBehaviour<Network>.Instance.Level;
		// For each override, a null value removes the key and any other value sets it. For
		// example, {"lvl": null, "x": 5} drops lvl and adds x=5.
		if( overwrites != null && overwrites.Count > 0 ) {
			foreach( KeyValuePair<string,object> pair in overwrites ) {
				if (pair.Value == null) {
					p.Remove(pair.Key);
				} else {
					p[pair.Key] = pair.Value;
				}
			}
		}
		
		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			success = Network.CreateHttpPostAsync(
					url.ToString(),
					ref p,
					Server.Timeout,
					delegate(HttpAsync httpAsync) {
						bool post_succ = Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
							int result = Server.ERROR;
							HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
							try {
								// On success, subscribers receive (SUCCESS, stream). The using
								// block closes the stream when the event returns, so they must
								// read it synchronously. An exception thrown by a subscriber is
								// logged and does not produce a second, failing event.
								using (var stream = response.GetResponseStream ()) {
									try {
										if( GetGameInfoEvent != null ) {
											GetGameInfoEvent( Server.SUCCESS, stream );
										}
									} catch( Exception ex ) {
										JALTAROLog.E ("GetGameInfo response handling error.", ex);
									}
								}
							} catch (Exception ex) {
								// This is reached only if opening the response stream itself
								// fails. It reports (ERROR, null) through the handler.
								JALTAROLog.E ("GetGameInfo response error.", ex);
								result = Server.ERROR;
								if (handler != null) {
									handler(result);
								}
							} finally {
								if( response != null ) {
									response.Close();
								}
							}
						}, null );
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E("GetGameInfo post error.");
							if (handler != null) {
								handler(Server.ERROR);
							}
						}
					},
					false,
					false);
		} catch (Exception ex) {
			JALTAROLog.E("GetGameInfo request error.", ex);
			success = false;
		}
			
		return success;
	}
	
	/// <summary>
	/// すべてのゲーム情報送信
	/// </summary>
	public static event Action<int, Stream> GetEventScheduleEvent;
	public static bool GetEventSchedule()
	{
		// Passing 0 makes the overload below fall back to Server.Timeout.
		return GetEventSchedule (0, null);
	}
	/// <summary>
	/// A timeout of 0 or less is replaced by Server.Timeout, so only a positive value changes how
	/// long the request may take. Apart from the URL, the request matches GetGameInfo, including
	/// the lvl parameter and the overrides.
	/// </summary>
	public static bool GetEventSchedule( int timeout, Dictionary<string, object> overwrites )
	{
		if (timeout <= 0) {
			timeout = Server.Timeout;
		}
		Server.API _api = Server.API.GetEventSchedule;
		Action<int> handler = delegate(int result) {
			if( GetEventScheduleEvent != null ) {
				GetEventScheduleEvent( result, null );
			}
		};
		
		if( !IsSendable ) {
			return false;
		}
		if( IsConnecting(_api) ) return false; // 抑止

		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		url.Append(EventURL);
		url.Append( "getEventSchedule.php" );
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams(ref p);
		p["lvl"] = SingletonMonoBehaviour<Network>.Instance.Level;
		if( overwrites != null && overwrites.Count > 0 ) {
			foreach( KeyValuePair<string,object> pair in overwrites ) {
				if (pair.Value == null) {
					p.Remove(pair.Key);
				} else {
					p[pair.Key] = pair.Value;
				}
			}
		}
		
		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			success = Network.CreateHttpPostAsync(
					url.ToString(),
					ref p,
					timeout,
					delegate(HttpAsync httpAsync) {
						bool post_succ = Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
							int result = Server.ERROR;
							HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
							try {
								using (var stream = response.GetResponseStream ()) {
									try {
										if( GetEventScheduleEvent != null ) {
											GetEventScheduleEvent( Server.SUCCESS, stream );
										}
									} catch( Exception ex ) {
										JALTAROLog.E ("GetEventSchedule response handling error.", ex);
									}
								}
							} catch (Exception ex) {
								JALTAROLog.E ("GetEventSchedule response error.", ex);
								result = Server.ERROR;
								if (handler != null) {
									handler(result);
								}
							} finally {
								if( response != null ) {
									response.Close();
								}
							}
						}, null );
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E("GetEventSchedule post error.");
							if (handler != null) {
								handler(Server.ERROR);
							}
						}
					},
					false,
					false);
		} catch (Exception ex) {
			JALTAROLog.E("GetEventSchedule request error.", ex);
			success = false;
		}
			
		return success;
	}
	
	/// <summary>
	/// デバイストークン送信
	/// </summary>
	public static event Action<int> SendDeviceTokenEvent;
	/// <summary>
	/// Sends the device token under the key "token" along with the common parameters.
	/// SendDeviceTokenEvent receives SUCCESS only for an acknowledging response.
	/// </summary>
	public static bool SendDeviceToken( string deviceToken )
	{
		Server.API _api = Server.API.SendDeviceToken;
		Action<int> handler = SendDeviceTokenEvent;	
		
		if( !IsSendable ) {
			return false;
		}
		if( IsConnecting(_api) ) return false; // 抑止

		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		url.Append(BaseURL);
		url.Append("setToken.php");
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams(ref p);
		p["token"] = deviceToken;
		
		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			success = Network.CreateHttpPostAsync(
					url.ToString(),
					ref p,
					Server.Timeout,
					delegate(HttpAsync httpAsync) {
						bool post_succ = Server.Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
							int result = Server.ERROR;
							HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
							try {
								using (var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8)) {
									string serverResponse = sr.ReadToEnd ();
									Server.log(string.Concat("SendDeviceToken: ", serverResponse));
									
									// Only a body exactly equal to "1" counts as success. For
									// example, "1\n" or an empty body both give ERROR.
									if( "1".CompareTo (serverResponse) == 0 ) {
										result = Server.SUCCESS;
									} else {
										result = Server.ERROR;
									}
								}
							} catch (Exception ex) {
								JALTAROLog.E ("SendDeviceToken response error.", ex);
								result = Server.ERROR;
							} finally {
								if( handler != null ) {
									handler( result );
								}
								if( response != null ) {
									response.Close();
								}
							}
						}, null );
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E("SendDeviceToken post error.");
							if (handler != null) {
								handler(Server.ERROR);
							}
						}
					},
					false,
					false);
		} catch (Exception ex) {
			JALTAROLog.E("SendDeviceToken request error.", ex);
			success = false;
		}
	
		return success;
	}


	/// <summary>
	/// JIVE登録
	/// </summary>
	public static event Action<int> RegisterToJiveEvent;
	public static bool RegisterToJive(string adID, int adState)
	{
		// Both public entry points raise RegisterToJiveEvent. They differ only in the API flag,
		// which selects the script and the in-flight slot.
		return RegisterToJiveEx(API.RegisterToJive, adID, adState, RegisterToJiveEvent);
	}
	public static bool RegisterToJiveForTransfered(string adID, int adState)
	{
		return RegisterToJiveEx(API.RegisterToJiveForTransfered, adID, adState, RegisterToJiveEvent);
	}
	
	/// <summary>
	/// This path runs only after a GetEntry response has been parsed: IsDidConnectToGetEntryAPI
	/// must be true and GetEntryResponseJson must be non-empty. Unlike the POST calls, it builds a
	/// GET request synchronously and posts it directly. The method's return value is therefore
	/// PostRequest's. When that is false, for example with a full queue, no event is raised.
	/// </summary>
	private static bool RegisterToJiveEx(Server.API _api, string adID, int adState, Action<int> didEndEvent)
	{
		Action<int> handler = didEndEvent;
		
		if(Network.NetworkInterface.NetworkProfile.IsDidConnectToGetEntryAPI == false 
		   || String.IsNullOrEmpty (Server.GetEntryResponseJson) == true
		   )
		{
			JALTAROLog.I ("[Server] RegisterToJive : skip");
			return false; // JIVE未対応
		}
		
		if( !IsSendable ) {
			return false;
		}
		if( IsConnecting(_api) ) return false; // 抑止

		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		url.Append(SingletonMonoBehaviour<Network>.Instance.NICKNAME_URL);
		// RegisterToJive uses register.php; the transferred variant uses updateHiveid.php.
		url.Append( _api == Server.API.RegisterToJive ? "register.php" : "updateHiveid.php");
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams(ref p);
		p["adid"] = adID;
		p["adid_state"] = adState;
		
		// p holds at least adid and adid_state here, so the encoded parameters are always appended
		// as a query string.
		if (p.Count > 0) {
			url.Append("?");
			url.Append(Network.URLEncode(ref p));
		}
		
		// -リクエスト先の指定とパラメータの指定
		HttpAsync httpAsync = null;
		bool success = false;
		try {
			httpAsync = Network.CreateHttpGet(url.ToString(), ref p, Server.Timeout, false, false);
			
			success = Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
				int result = Server.ERROR;
				{
					HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
					
					try {
						using (var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8)) {
							string serverResponse = sr.ReadToEnd ();
							Server.dbg(string.Format("(#{0}): RegisterToJive={1}", _httpAsync.SeqNo, serverResponse));
							
							// As in GetEntry, "0" means failure. Any other body is passed with the
							// current UserProfile to MiniJSONSerializer.Populate.
							if( string.Compare ("0", serverResponse) != 0 ) {
								UserProfile profile = Network.NetworkInterface.UserProfile;
								new MiniJSONSerializer().Populate (ref profile, serverResponse);
								Server.dbg("@@@ RegisterToJive: " + profile.ToString());
								
								result = Server.SUCCESS;
							}
						}
					} catch (Exception ex) {
						JALTAROLog.E ("RegisterToJive response error.", ex);
						result = Server.ERROR;
					} finally {
						// didEndEvent is the same delegate as handler. This finally reports
						// exactly one result per parsed response.
						if( didEndEvent != null ) {
							didEndEvent( result );
						}
						if( response != null ) {
							response.Close();
						}
					}
				}
			}, null );
		} catch (Exception ex) {
			JALTAROLog.E("RegisterToJive request error.", ex);
			success = false;
		}
		
		return success;
	}
	
	/// <summary>
	/// 検疫論理送信
	/// ToJSON: ViralCheck.cs
	/// </summary>
	public static event Action<int> SaveGameStateCheckEvent;
	/// <summary>
	/// Unlike most calls, this one builds its parameters itself instead of calling GetCommonParams.
	/// It sends guid, ud, and lvl and xp as strings, then applies the overrides with the same
	/// null-removes rule.
	/// </summary>
	public static bool SaveGameStateCheck( Dictionary<string, object> overwrites )
	{
		Server.API _api = Server.API.SaveGameStateCheck;
		Action<int> handler = SaveGameStateCheckEvent;
				
		if( !IsSendable ) {
			return false;
		}
		if( IsConnecting(_api) ) return false; // 抑止
		
		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		url.Append(BaseURL);
		url.Append( "setGameStateCheck.php" );
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		p["guid"] = Network.RegisteredGUID;
		p["ud"] = Network.UniqueDeviceIdentifier;
		p["lvl"] = "" + SingletonMonoBehaviour<Network>.Instance.Level;
		p["xp"] = "" + SingletonMonoBehaviour<Network>.Instance.Experience;
		
		if( overwrites != null && overwrites.Count > 0 ) {
			foreach( KeyValuePair<string,object> pair in overwrites ) {
				if (pair.Value == null) {
					p.Remove(pair.Key);
				} else {
					p[pair.Key] = pair.Value;
				}
			}
		}

		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			success = Network.CreateHttpPostAsync(
					url.ToString(),
					ref p,
					Server.Timeout,
					delegate(HttpAsync httpAsync) {
						bool post_succ = Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
							HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
							
							int result = Server.ERROR;
							try {
								using (var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8)) {
									string serverResponse = sr.ReadToEnd ();
									Server.log(string.Concat("SaveGameStateCheck: ", serverResponse));
									
									if( "1".CompareTo (serverResponse) == 0 ) {
										result = Server.SUCCESS;
									} else {
										result = Server.ERROR;
									}
								}
							} catch (Exception ex) {
								JALTAROLog.E ("SaveGameStateCheck response error.", ex);
								result = Server.ERROR;
							} finally {
								if( handler != null ) {
									handler( result );
								}
								if( response != null ) {
									response.Close();
								}
							}
						}, null );
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E("SaveGameStateCheck post error.");
							if (handler != null) {
								handler(Server.ERROR);
							}
						}
					},
					false,
					false);
		} catch (Exception ex) {
			JALTAROLog.E("SaveGameStateCheck request error.", ex);
			success = false;
		}
	
		return success;
	}
	
	
	/// <summary>
	/// v2 変数管理（バックアップデータ）
	/// Reference: backupData.as / backupData_encord.as
	/// </summary>
	public static event Action<int> SetBackupDataEvent; 
	/// <summary>
	/// Uploads save data as multipart form data. Callers can pass null for either reader to leave
	/// that part out. The overrides are applied last, so they can even replace or remove "dat" and
	/// "mdat".
	/// </summary>
	public static bool SetBackupData(JALTAROBinaryReader dataReader, JALTAROBinaryReader metaReader, bool IsForce, Dictionary<string, object> overwrites = null)
	{
		Server.API _api = Server.API.SetBackupData;
		Action<int> handler = SetBackupDataEvent;	
		
		if( !IsSendable ) {
			return false;
		}
		if( IsConnecting(_api) ) return false; // 抑止

		// IsForce picks the setForceGameState script instead of setBackupData. The log text uses
		// the chosen name too.
		string apiName = IsForce ? "setForceGameState" : "setBackupData";
		
		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		url.Append( BaseURL );
		url.Append( apiName + ".php" );
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams (ref p);
		
		int lvl = SingletonMonoBehaviour<Network>.Instance.Level;
		int mc = SingletonMonoBehaviour<Network>.Instance.MasterCurrency;
		int sc = SingletonMonoBehaviour<Network>.Instance.SecondaryCurrency;
		int xp = SingletonMonoBehaviour<Network>.Instance.Experience;
		string fbid = SingletonMonoBehaviour<Network>.Instance.Fbid;
		string gcid = SingletonMonoBehaviour<Network>.Instance.Gcid;
		string gpid = SingletonMonoBehaviour<Network>.Instance.Gpid;
		string twid = SingletonMonoBehaviour<Network>.Instance.Twid;
		string gpgsid = SingletonMonoBehaviour<Network>.Instance.Gpgsid;
		string gender = SingletonMonoBehaviour<Network>.Instance.Gender;
		string udh = "unused"; // DEPRECATED
		p["udh"] = udh;
		// Numeric values are sent as strings; the identity fields are sent as Network currently
		// holds them.
		p["lvl"] = "" + lvl;
		p["mc"] = "" + mc;
		p["sc"] = "" + sc;
		p["xp"] = "" + xp;
		p["fbid"] = fbid;
		p["gcid"] = gcid;
		p["gpid"] = gpid;
		p["twid"] = twid;
		p["gpgsid"] = gpgsid;
		p["gender"] = gender;
		// The readers are put in the dictionary as objects, not strings. The multipart builder
		// receives them there.
		if (dataReader != null) {
			p["dat"] = dataReader;
		}
		if (metaReader != null) {
			p["mdat"] = metaReader;
		}
		
		if( overwrites != null && overwrites.Count > 0 ) {
			foreach( KeyValuePair<string,object> pair in overwrites ) {
				if (pair.Value == null) {
					p.Remove(pair.Key);
				} else {
					p[pair.Key] = pair.Value;
				}
			}
		}
		
		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			success = Network.CreateHttpMultiPartAsync(
					url.ToString(),
					ref p,
					Server.Timeout,
					delegate(HttpAsync httpAsync) {
						bool post_succ = Server.Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
							HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
							
							int result = Server.ERROR;
							try {
								using (var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8)) {
									string serverResponse = sr.ReadToEnd ();
									Server.log(string.Format("{0}: {1}", apiName, serverResponse));
									
									if( "1".CompareTo (serverResponse) == 0 ) {
										result = Server.SUCCESS;
									} else {
										result = Server.ERROR;
									}
								}
							} catch (Exception ex) {
								// The exception is folded into the message text here rather than
								// passed as a separate argument.
								JALTAROLog.E (string.Format("{0} : response error.{1}", apiName, ex));
								result = Server.ERROR;
							} finally {
								if( handler != null ) {
									handler( result );
								}
								if( response != null ) {
									response.Close();
								}
							}
						}, null );
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E(apiName + " : post error.");
							if (handler != null) {
								handler(Server.ERROR);
							}
						}
					},
					false,
					false);
		} catch (Exception ex) {
			JALTAROLog.E (string.Format("{0} : request error.{1}", apiName, ex));
			success = false;
		}
		
		return success;
	}
	
	/// <summary>
	/// ゲーム情報（GameState）（バックアップデータ）
	/// </summary>
	public static event Action<int,Stream> GetGameStateEvent;
	
	public static event Action<int,Stream> GetMetadataEvent;
	
	public static bool GetMetadata()
	{
		// Uses this device's own UUID as the target.
		string uuid = SingletonMonoBehaviour<Network>.Instance.UUID;
		bool ret = GetMetadata (uuid);
		return ret;
	}
	/// <summary>
	/// Requests metadata for tgt_uuid. Success hands the response stream to GetMetadataEvent, with
	/// the same read-during-the-event rule as GetGameInfo.
	/// </summary>
	public static bool GetMetadata( string uuid )
	{
		Server.API _api = Server.API.GetMetadata;
		Action<int> handler = delegate(int result) {
			if( GetMetadataEvent != null ) {
				GetMetadataEvent( result, null );
			}
		};
		
		if( !IsSendable ) {
			return false;
		}
		if( IsConnecting(_api) ) return false; // 抑止

		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		url.Append( BaseURL );
		url.Append( "getMetadata.php" );
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams (ref p);
		p["tgt_uuid"] = uuid;
		
		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			success = Network.CreateHttpPostAsync(
					url.ToString(),
					ref p,
					Server.Timeout,
					delegate(HttpAsync httpAsync) {
						bool post_succ = Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
							HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
							
							int result = Server.ERROR;
							try {
								using (var stream = response.GetResponseStream()) {
									try {
										if( GetMetadataEvent != null ) {
											GetMetadataEvent( Server.SUCCESS, stream );
										}
									} catch (Exception ex) {
										JALTAROLog.E ("GetMetadata response handling error.", ex);
									}
								}
							} catch (Exception ex) {
								JALTAROLog.E ("GetMetadata response error.", ex);
								result = Server.ERROR;
								if (handler != null) {
									handler(result);
								}
							} finally {
								if( response != null ) {
									response.Close();
								}
							}
						}, null );
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E("GetMetadata post error.");
							if (handler != null) {
								handler(Server.ERROR);
							}

						}
					},
					false,
					false);
		} catch (Exception ex) {
			JALTAROLog.E("GetMetadata request error.", ex);
			success = false;
		}
		
		return success;
	}
	
	/// <summary>
	/// プレゼント交換
	/// </summary>
	public static event Action<int> GiveGiftEvent;
	/// <summary>
	/// Sends a single gift to gift.ToID. Success needs a body of exactly "1", as in
	/// SendDeviceToken.
	/// </summary>
	public static bool GiveGift( IGiftItem gift )
	{
		Server.API _api = Server.API.GiveGift;
		Action<int> handler = GiveGiftEvent;	
		
		if( !IsSendable ) {
			return false;
		}
		if( IsConnecting(_api) ) return false; // 抑止
		
		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		url.Append( BaseURL );
		url.Append( "giveGift.php" );
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams (ref p);
		
		StringBuilder tmp = new StringBuilder();
		// Append(object) stores FromID's string form. The string form of a BIJMD5 built from it is
		// sent as fuuidhs, next to the plain FromID.
		tmp.Append (gift.FromID);
		string fuuidhs = new BIJMD5 (tmp.ToString()).ToString();
		
		p["fuuidhs"] = fuuidhs;
		p["fuuid"] = gift.FromID;
		p["fname"] = gift.FromName;
		p["tid"] = gift.ToID;
		p["ctg"] = gift.Kind;
		p["sctg"] = gift.ItemKind;
		p["iid"] = gift.ItemID;
		p["q"] = gift.Quantity;
		
		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			success = Network.CreateHttpPostAsync(
					url.ToString(),
					ref p,
					Server.Timeout,
					delegate(HttpAsync httpAsync) {
						bool post_succ = Server.Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
							HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
							
							int result = Server.ERROR;
							try {
								using (var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8)) {
									string serverResponse = sr.ReadToEnd ();
									Server.log(string.Concat ("GiveGift: ", serverResponse));
									
									if( "1".CompareTo (serverResponse) == 0 ) {
										result = Server.SUCCESS;
									} else {
										result = Server.ERROR;
									}
								}
							} catch (Exception ex) {
								JALTAROLog.E ("GiveGift response error.", ex);
								result = Server.ERROR;
							} finally {
								if( handler != null ) {
									handler( result );
								}
								if( response != null ) {
									response.Close();
								}
							}
						}, null );
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E("GiveGift post error.");
							if (handler != null) {
								handler(Server.ERROR);
							}
						}
					},
					false,
					false);
		} catch (Exception ex) {
			JALTAROLog.E("GiveGift request error.", ex);
			success = false;
		}
			
		return success;
	}
	
	/// <summary>
	/// ギフト全員送信
	/// </summary>
	public static event Action<int, int> GiveGiftAllEvent;
	/// <summary>
	/// Sends one gift to many recipients. On a parsed response, GiveGiftAllEvent receives the code
	/// and a count. On a transport or stream failure it receives the code and -1 through the
	/// handler.
	/// </summary>
	public static bool GiveGiftAll( IGiftItem gift, List<string> toIDList )
	{
		Server.API _api = Server.API.GiveGiftAll;
		Action<int> handler = delegate(int result) {
			if( GiveGiftAllEvent != null ) {
				GiveGiftAllEvent( result, -1 );
			}
		};	
		
		if( !IsSendable ) {
			return false;
		}
		if( IsConnecting(_api) ) return false; // 抑止
		
		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		url.Append( BaseURL );
		url.Append( "giveGiftAll.php" );
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams (ref p);
		
		StringBuilder tmp = new StringBuilder();
		tmp.Append(gift.FromID);
		string fuuidhs = new BIJMD5 (tmp.ToString()).ToString();
		
		p["fuuidhs"] = fuuidhs;
		p["fuuid"] = gift.FromID;
		p["fname"] = gift.FromName;
		p["ctg"] = gift.Kind;
		p["sctg"] = gift.ItemKind;
		p["iid"] = gift.ItemID;
		p["q"] = gift.Quantity;
		// t carries the number of recipients and each one gets an indexed key. For a list of ["a",
		// "b"] this gives t="2", tid0="a", tid1="b".
		p["t"] = "" + toIDList.Count;
		
		for( int i = 0; i < toIDList.Count; i++ ) {
			string key = "tid" + i;
			p[key] = toIDList[i];
		}
		
		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			success = Network.CreateHttpPostAsync(
					url.ToString(),
					ref p,
					Server.Timeout,
					delegate(HttpAsync httpAsync) {
						bool post_succ = Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
							HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
							
							int result = Server.ERROR;
							try {
								using (var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8)) {
									string serverResponse = sr.ReadToEnd ();
									Server.log( "GiveGiftAll: " + serverResponse );
									
									result = Server.ERROR;
									int number_of_sent = -1;
									// A numeric body is success and its value becomes the count:
									// "12" gives (SUCCESS, 12). A non-numeric body leaves
									// TryParse's out value at 0, so "ok" gives (ERROR, 0).
									if( int.TryParse( serverResponse, out number_of_sent ) ) {
										result = Server.SUCCESS;
									}
									
									if( GiveGiftAllEvent != null ) {
										GiveGiftAllEvent( result, number_of_sent );
									}
								}
								// Returning here skips the catch block's handler call, so no
								// second event is raised. The finally block still closes the
								// response.
								return;
							} catch (Exception ex) {
								JALTAROLog.E ("GiveGiftAll response error.", ex);
								result = Server.ERROR;
								if( handler != null ) {
									handler( result );
								}
							} finally {
								if( response != null ) {
									response.Close();
								}
							}
						}, null );
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E("GiveGiftAll post error.");
							if (handler != null) {
								handler(Server.ERROR);
							}
						}
					},
					false,
					false);
		} catch (Exception ex) {
			JALTAROLog.E("GiveGiftAll request error.", ex);
			success = false;
		}
			
		return success;
	}
	
	/// <summary>
	/// プレゼントを受け取る（未読）
	/// </summary>
	public static event Action<int, GetGiftKind, Stream> GetGiftEvent;
	/// <summary>
	/// Selects which get/got script pair GetGift and GotGift use. GotGift also uses it to choose
	/// how the ids are keyed.
	/// </summary>
	public enum GetGiftKind {
		GIFT,
		SUPPORT,
		CAMPAIGN,
		REWARD,
	}

	public static bool GetSupportGift( int amount )
	{
		// Shorthand for GetGift with the SUPPORT kind.
		return GetGift (GetGiftKind.SUPPORT, amount);
	}

	public static bool GetGift( int amount )
	{
		return GetGift (GetGiftKind.GIFT, amount);
	}
	
	/// <summary>
	/// Shorthand for GetGift with the CAMPAIGN kind. The REWARD kind has no shorthand and is
	/// reached by calling GetGift(GetGiftKind.REWARD, amount).
	/// </summary>
	public static bool GetCampaignGift( int amount )
	{
		return GetGift (GetGiftKind.CAMPAIGN, amount);
	}
	
	/// <summary>
	/// Fetches gifts of the given kind. Both success and failure events carry _kind, so one
	/// subscriber can tell the kinds apart.
	/// </summary>
	public static bool GetGift( GetGiftKind _kind, int amount )
	{
		Server.API _api = Server.API.GetGift;
		Action<int> handler = delegate(int result) {
			if( GetGiftEvent != null ) {
				GetGiftEvent( result, _kind, null );
			}
		};	
		
		if( !IsSendable ) {
			return false;
		}
		if( IsConnecting(_api) ) return false; // 抑止
		
		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		// GIFT and SUPPORT go to the main app base; CAMPAIGN and REWARD use their own base URLs.
		switch( _kind ) {
		case GetGiftKind.GIFT:
			url.Append(BaseURL);
			url.Append("getGifts.php");
			break;
		case GetGiftKind.SUPPORT:
			url.Append(BaseURL);
			url.Append("getSupport.php");
			break;
		case GetGiftKind.CAMPAIGN:
			url.Append(CampaignURL);
			url.Append("getCampaignValue.php");
			break;
		case GetGiftKind.REWARD:
			url.Append(RewardURL);
			url.Append("getRewardValue.php");
			break;
		}
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams(ref p);
		// c is the requested amount as a string. lvl, device and osver describe the player and
		// device.
		p["c"] = "" + amount;
		p["lvl"] = SingletonMonoBehaviour<Network>.Instance.Level;
		p["device"] = Network.DeviceModel;
		p["osver"] = SystemInfo.operatingSystem;		
		// The debug flag is added only for REWARD requests, and only when DEBUG_MODE is on.
		if( _kind == GetGiftKind.REWARD && NetworkSettings.DEBUG_MODE ) {
			p["debug"] = 1;
		}
		
		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			success = Network.CreateHttpPostAsync(
					url.ToString(),
					ref p,
					Timeout,
					delegate(HttpAsync httpAsync) {
						bool post_succ = Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
							HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
							
							int result = Server.ERROR;
							try {
								using (Stream stream = response.GetResponseStream ()) {
									try {
										if( GetGiftEvent != null ) {
											GetGiftEvent( Server.SUCCESS, _kind, stream );
										}
									} catch( Exception ex ) {
										JALTAROLog.E ("GetGift response handling error.", ex);
									}
								}
							} catch (Exception ex) {
								JALTAROLog.E ("GetGift response error.", ex);
								result = Server.ERROR;
								if (handler != null) {
									handler(result);
								}
							} finally {
								if( response != null ) {
									response.Close();
								}
							}
						}, null );
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E("GetGift post error.");
							if (handler != null) {
								handler(Server.ERROR);
							}
						}
					},
					false,
					false);
		} catch (Exception ex) {
			JALTAROLog.E("GetGift request error.", ex);
			success = false;
		}
		
		return success;
	}
	
	/// <summary>
	/// プレゼントをGotする（受領済情報）
	/// </summary>
	public static event Action<int, GetGiftKind> GotGiftEvent;
	/// <summary>
	/// Confirms receipt of the given ids. It sends no GotGift flag check, so repeated calls are
	/// each queued while fewer than 10 requests are waiting. PostRequest still sets and clears the
	/// flag.
	/// </summary>
	public static bool GotGift( GetGiftKind _kind, List<string> _ids )
	{
		Server.API _api = Server.API.GotGift;
		Action<int> handler = (int result) => {
			if( Server.GotGiftEvent != null ) {
				Server.GotGiftEvent( result, _kind );
			}
		};	
		
		if( !IsSendable ) {
			return false;
		}
		
		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		switch( _kind ) {
		case GetGiftKind.GIFT:
			url.Append(BaseURL);
			url.Append("gotGifts.php");
			break;
		case GetGiftKind.SUPPORT:
			url.Append(BaseURL);
			url.Append("gotSupport.php");
			break;
		case GetGiftKind.CAMPAIGN:
			url.Append(CampaignURL);
			url.Append("gotCampaignValue.php");
			break;
		case GetGiftKind.REWARD:
			url.Append(RewardURL);
			url.Append("gotRewardValue.php");
			break;
		}
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams(ref p);
		// t is the count. REWARD ids go under sid0, sid1, and so on; the other kinds use i0, i1,
		// and so on. For example, two GIFT ids give t="2", i0 and i1. An empty list sends only
		// t="0".
		p["t"] = "" + _ids.Count;
		if( _ids.Count > 0 ) {
			if( _kind == GetGiftKind.REWARD ) {
				for( int i = 0; i < _ids.Count; i++ ) {
					p["sid" + i] = _ids[i];
				}
			} else {
				for( int i = 0; i < _ids.Count; i++ ) {
					p["i" + i] = _ids[i];
				}
			}
		}
		
		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			success = Network.CreateHttpPostAsync(
					url.ToString(),
					ref p,
					Server.Timeout,
					delegate(HttpAsync httpAsync) {
						bool post_succ = Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
							HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
							
							int result = Server.ERROR;
							try {
								using (var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8)) {
									string serverResponse = sr.ReadToEnd ();
									Server.log(string.Concat("GotGift: ", serverResponse));
									
									if( "1".CompareTo (serverResponse) == 0 ) {
										result = Server.SUCCESS;
									} else {
										result = Server.ERROR;
									}
								}
							} catch (Exception ex) {
								JALTAROLog.E ("GotGift response error.", ex);
								result = Server.ERROR;
							} finally {
								if( handler != null ) {
									handler( result );
								}
								if( response != null ) {
									response.Close();
								}
							}
						}, null );
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E("GotGift post error.");
							if (handler != null) {
								handler(Server.ERROR);
							}
						}
					},
					false,
					false);
		} catch (Exception ex) {
			JALTAROLog.E("GotGift request error.", ex);
			success = false;
		}
			
		return success;
	}
	
	/// <summary>
	/// OTE記録
	/// </summary>
	public static event Action<int> SetPurchaseEvent;
	public static bool SetPurchase( IPurchaseInfo info )
	{
		// Both shorter overloads pass time 0 and restore false.
		return SetPurchase (info, 0, false);
	}
	public static bool SetPurchase( IPurchaseInfo info, long time )
	{
		return SetPurchase (info, time, false);
	}
	/// <summary>
	/// Records a purchase on the BijinURL endpoint. Like GotGift, it does not consult its
	/// connecting flag before posting. Success needs a body of exactly "1".
	/// </summary>
	public static bool SetPurchase( IPurchaseInfo info, long time, bool restore )
	{
		Server.API _api = Server.API.SetPurchase;
		Action<int> handler = SetPurchaseEvent;
		
		if( !IsSendable ) {
			return false;
		}
		
		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		url.Append(BijinURL);
		url.Append("malta_iap.php");
		
		// This endpoint gets its own full parameter set, built without GetCommonParams. That
		// includes the device, memory and currency fields, which are all sent as strings.
		Dictionary<string, object> p = new Dictionary<string, object>();
		string device = Network.DeviceModel;
		string osver = SystemInfo.operatingSystem;
		int mem = SystemInfo.systemMemorySize;
		int ic = Network.InternetConnectionMode;
		string gdv = Network.GraphicsDeviceSpec;
		
		int lvl = SingletonMonoBehaviour<Network>.Instance.Level;
		int mc = SingletonMonoBehaviour<Network>.Instance.MasterCurrency;
		int sc = SingletonMonoBehaviour<Network>.Instance.SecondaryCurrency;
		int xp = SingletonMonoBehaviour<Network>.Instance.Experience;
		
		p["udid"] = SingletonMonoBehaviour<Network>.Instance.UUID;
		p["appname"] = SingletonMonoBehaviour<Network>.Instance.AppName;
		p["appver"] = SingletonMonoBehaviour<Network>.Instance.AppVer;
		p["cn"] = SingletonMonoBehaviour<Network>.Instance.COUNTRY_CODE;
		// uuid is sent as the literal "0". developerPayload below is also a literal "0".
		p["uuid"] = "0";
		p["hiveid"] = SingletonMonoBehaviour<Network>.Instance.InitialHiveId;
		p["now_hiveid"] = SingletonMonoBehaviour<Network>.Instance.HiveId;
		p["supportid"] = Network.SupportID;
		p["guid"] = Network.RegisteredGUID;
		p["lvl"] = "" + lvl;
		p["mc"] = "" + mc;
		p["sc"] = "" + sc;
		p["xp"] = "" + xp;
		p["fbid"] = SingletonMonoBehaviour<Network>.Instance.Fbid;
		p["gcid"] = SingletonMonoBehaviour<Network>.Instance.Gcid;
		p["gpid"] = SingletonMonoBehaviour<Network>.Instance.Gpid;
		p["iapid"] = info.IAPNo;
		// sandbox対応。テスト用orderidならそれを差し替える
		if (info.OrderID.IndexOf(Def.Purchase.AndroidTestOrederIDPrefix) >= 0) {
			// IndexOf >= 0 matches the test prefix anywhere in OrderID, not only at the start.
			// Such ids are replaced by a fresh sandbox id.
			p["orderid"] = Server.GenerateSandboxOderID();
		} else {
			p["orderid"] = info.OrderID;
		}
		p["developerPayload"] = "0";
		p["pt"] = "" + time;
		// rt is "1" for a restore and "99" otherwise. pt carries the time argument as given, with
		// 0 when the short overloads are used.
		p["rt"] = "" + (restore ? 1 : 99);
		p["device"] = device;
		p["osver"] = osver;
		p["mem"] = "" + mem;
		p["gdv"] = gdv;
		p["ic"] = ic;
		// IM carries whatever JALTAROUnity.getIMEI returns.
		p["IM"] = JALTAROUnity.getIMEI();		
		// The local date is formatted as eight digits: year, month, day.
		p["dateKey"] = System.DateTime.Now.ToString("yyyyMMdd");  // 送信に失敗したOTEはセーブファイルには保存しておいても、変更管理キーですぐに過去データ扱いになるので、変更管理キー用の日付を送る
		
		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			success = Network.CreateHttpPostAsync(
					url.ToString(),
					ref p,
					Server.Timeout,
					delegate(HttpAsync httpAsync) {
						bool post_succ = Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
							HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
							
							int result = Server.ERROR;
							try {
								using (var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8)) {
									string serverResponse = sr.ReadToEnd ();
									Server.log(string.Concat("SetPurchase: ", serverResponse));
									
									if( "1".CompareTo (serverResponse) == 0 ) {
										result = Server.SUCCESS;
									} else {
										result = Server.ERROR;
									}
								}
							} catch (Exception ex) {
								JALTAROLog.E ("SetPurchase response error.", ex);
								result = Server.ERROR;
							} finally {
								if( handler != null ) {
									handler( result );
								}
								if( response != null ) {
									response.Close();
								}
							}
						}, null );
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E("SetPurchase post error.");
							if (handler != null) {
								handler(Server.ERROR);
							}
						}
					},
					false,
					false);
		} catch (Exception ex) {
			JALTAROLog.E("SetPurchase request error.", ex);
			success = false;
		}
			
		return success;
	}

	/// <summary>
	/// Sandbox対応のランダムなユニークID
	/// </summary>
	public static string GenerateSandboxOderID()
	{
		// The current UTC time is converted to whole seconds since the Unix epoch, truncated to
		// int, and prefixed with "sdx_". Two calls in the same second return the same id.
		TimeSpan unixTimestamp = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, 0);
		var unixTimeStampInt = (int)unixTimestamp.TotalSeconds;
		return "sdx_" +unixTimeStampInt;
	}
		
	/// <summary>
	/// ジャーナル記録
	/// </summary>
	public static event Action<int> SaveJournalEvent;
	public static bool SaveJournal( IReceiptData receipt )
	{
		// Uses purchaseCount 0.
		return SaveJournal (receipt, 0);
	}
	/// <summary>
	/// Uploads the purchase and receipt blobs as multipart parts "dat" and "mdat", with the
	/// signature and IAP number as form fields. pcnt is the purchase count as a string.
	/// </summary>
	public static bool SaveJournal( IReceiptData receipt, long purchaseCount )
	{
		Server.API _api = Server.API.SaveJournal;
		Action<int> handler = SaveJournalEvent;
		
		if( !IsSendable ) {
			return false;
		}
		if( IsConnecting(_api) ) return false; // 抑止
		
		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		url.Append( BaseURL );
		url.Append( "setJournal.php" );
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams (ref p);
		
		int lvl = SingletonMonoBehaviour<Network>.Instance.Level;
		int mc = SingletonMonoBehaviour<Network>.Instance.MasterCurrency;
		int sc = SingletonMonoBehaviour<Network>.Instance.SecondaryCurrency;
		int xp = SingletonMonoBehaviour<Network>.Instance.Experience;

		p["lvl"] = "" + lvl;
		p["mc"] = "" + mc;
		p["sc"] = "" + sc;
		p["xp"] = "" + xp;
		p["pcnt"] = "" + purchaseCount;
		p["sig"] = receipt.ReceiptSignature;
		p["iapid"] = receipt.IAPNo;
		try {
			// The method returns from inside both using blocks. The readers are disposed as soon
			// as CreateHttpMultiPartAsync returns, so whatever it needs from them must be read by
			// then.
			using (JALTAROBinaryReader _purchaseReader = new JALTAROMemoryBinaryReader (receipt.GetPurchase (), "purchase.dat")) {
				using (JALTAROBinaryReader _receiptReader = new JALTAROMemoryBinaryReader (receipt.GetReceipt (), "receipt.dat")) {
					p["dat"] = _purchaseReader;
					p["mdat"] = _receiptReader;
					
					// -リクエスト先の指定とパラメータの指定
					return Network.CreateHttpMultiPartAsync(
							url.ToString (),
							ref p,
							Server.Timeout,
							delegate(HttpAsync httpAsync) {
								bool post_succ = Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
									HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
									
									int result = Server.ERROR;
									try {
										using (var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8)) {
											string serverResponse = sr.ReadToEnd ();
											Server.log(string.Concat("SaveJournal: ", serverResponse));
											
											if( "1".CompareTo (serverResponse) == 0 ) {
												result = Server.SUCCESS;
											} else {
												result = Server.ERROR;
											}
										}
									} catch (Exception ex) {
										JALTAROLog.E ("SaveJournal response error.", ex);
										result = Server.ERROR;
									} finally {
										if( handler != null ) {
											handler( result );
										}
										if( response != null ) {
											response.Close();
										}
									}
								}, null );
								
								// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
								// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
								if (post_succ == false) {
									JALTAROLog.E("SaveJournal post error.");
									if (handler != null) {
										handler(Server.ERROR);
									}
								}
							},
							false,
							false);
				}
			}
		} catch (Exception ex) {
			// An exception from building the readers or the request returns false, and no event is
			// raised.
			JALTAROLog.E("SaveJournal request error.", ex);
			return false;
		}
	}
	
	/// <summary>
	/// ジャーナル削除
	/// </summary>
	public static event Action<int> DeleteJournalEvent;
	/// <summary>
	/// Sends only the common parameters. As with the other acknowledgment calls, a body of exactly
	/// "1" is SUCCESS.
	/// </summary>
	public static bool DeleteJournal()
	{
		Server.API _api = Server.API.DeleteJournal;
		Action<int> handler = DeleteJournalEvent;
		
		if( !IsSendable ) {
			return false;
		}
		if( IsConnecting(_api) ) return false; // 抑止
		
		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		url.Append( BaseURL );
		url.Append( "deleteJournal.php" );
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams (ref p);
		
		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			success = Network.CreateHttpPostAsync(
					url.ToString(),
					ref p,
					Server.Timeout,
					delegate(HttpAsync httpAsync) {
						bool post_succ = Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
							HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
							
							int result = Server.ERROR;
							try {
								using (var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8)) {
									string serverResponse = sr.ReadToEnd ();
									Server.log(string.Concat("DeleteJournal: ", serverResponse));
									
									if( "1".CompareTo (serverResponse) == 0 ) {
										result = Server.SUCCESS;
									} else {
										result = Server.ERROR;
									}
								}
							} catch (Exception ex) {
								JALTAROLog.E ("DeleteJournal response error.", ex);
								result = Server.ERROR;
							} finally {
								if( handler != null ) {
									handler( result );
								}
								if( response != null ) {
									response.Close();
								}
							}
						}, null );
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E("DeleteJournal post error.");
							if (handler != null) {
								handler(Server.ERROR);
							}
						}
					},
					false,
					false);
		} catch (Exception ex) {
			JALTAROLog.E("DeleteJournal request error.", ex);
			success = false;
		}
		
		return success;
	}
	
	/// <summary>
	/// フレンド最新情報取得
	/// </summary>
	public static event Action<int, Stream> GetFirndsEvent;
	/// <summary>
	/// Requests fresh data for a list of friend ids. The SNS kind picks the script. GetFirndsEvent
	/// receives the response stream, to be read during the event.
	/// </summary>
	public static bool GetFriends(SNS _kind, List<string> _ids)
	{
		Server.API _api = Server.API.GetFriends;
		Action<int> handler = delegate(int result) {
			if( GetFirndsEvent != null ) {
				GetFirndsEvent( result, null );
			}
		 };
		
		if( !IsSendable ) {
			return false;
		}
		if( IsConnecting(_api) ) return false; // 抑止

		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		url.Append( BaseURL );
		// A kind not listed here leaves the URL as BaseURL with no script name.
		switch( _kind ) {
		case SNS.Facebook:
			url.Append( "getFriendListFB.php" );
			break;
		case SNS.GameCenter:
			url.Append( "getFriendListGC.php" );
			break;
		case SNS.GooglePlus:
			url.Append( "getFriendListGP.php" );
			break;
		}

		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams (ref p);
		
		// t is the count and ids go under s0, s1, and so on. For example, three ids give t="3" and
		// keys s0 to s2.
		p["t"] = "" + _ids.Count;
		if( _ids.Count > 0 ) {
			for( int i = 0; i < _ids.Count; i++ ) {
				p["s" + i] = _ids[i];
			}
		}
		
		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			success = Network.CreateHttpPostAsync(
					url.ToString(),
					ref p,
					Server.Timeout,
					delegate(HttpAsync httpAsync) {
						bool post_succ = Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
							HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
							
							int result = Server.ERROR;
							try {
								using (Stream stream = response.GetResponseStream ()) {
									try {
										if( GetFirndsEvent != null ) {
											GetFirndsEvent( Server.SUCCESS, stream );
										}
									} catch( Exception ex ) {
										JALTAROLog.E ("GetFriends response handling error.", ex);
									}
								}
							} catch (Exception ex) {
								JALTAROLog.E ("GetFriends response error.", ex);
								result = Server.ERROR;
								if (handler != null) {
									handler(result);
								}
							} finally {
								if( response != null ) {
									response.Close();
								}
							}
						}, null );
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E("GetFriends post error.");
							if (handler != null) {
								handler(Server.ERROR);
							}
						}
					},
					false,
					false);
		} catch (Exception ex) {
			JALTAROLog.E("GetFriends request error.", ex);
			success = false;
		}
			
		return success;
	}
	
	/// <summary>
	/// ステージクリアデータ送信
	/// </summary>
	public static event Action<int> SetStageClearDataEvent;
	/// <summary>
	/// Uploads a stage clear under the key stg. The score and time fields are sent as IStageInfo
	/// returns them, and the stage metadata goes as the multipart part "mdat".
	/// </summary>
	public static bool SetStageClearData(int _stage, string hiveId, string uuid, string dispname, IStageInfo _info)
	{
		Server.API _api = Server.API.SetStageClearData;
		Action<int> handler = SetStageClearDataEvent;
		
		if( !IsSendable ) {
			return false;
		}
		if( IsConnecting(_api) ) return false; // 抑止

		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		url.Append(BaseURL);
		url.Append("setStgClearData.php");
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams (ref p);
		p["dispname"] = dispname;
		p["clrscore"] = _info.ClearScore;
		p["clrtime"] = _info.ClearTime;
		p["stg"] = _stage;
		try {
			// As in SaveJournal, the metadata reader is disposed when CreateHttpMultiPartAsync
			// returns. The multipart content must be taken from it before then.
			using (JALTAROBinaryReader metaDataReader = new JALTAROMemoryBinaryReader(_info.GetMetaData (), "metadata.dat")) {
				p["mdat"] = metaDataReader;
			
				// -リクエスト先の指定とパラメータの指定
				return Network.CreateHttpMultiPartAsync(
						url.ToString (),
						ref p,
						Server.Timeout,
						delegate(HttpAsync httpAsync) {
							bool post_succ = Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
								HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
								
								int result = Server.ERROR;
								try {
									using (var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8)) {
										string serverResponse = sr.ReadToEnd ();
										Server.log(string.Concat("SetStageClearData: ", serverResponse));
										
										if( "1".CompareTo (serverResponse) == 0 ) {
											result = Server.SUCCESS;
										} else {
											result = Server.ERROR;
										}
									}
								} catch (Exception ex) {
									JALTAROLog.E ("SetStageClearData response error.", ex);
									result = Server.ERROR;
								} finally {
									if( handler != null ) {
										handler( result );
									}
									if( response != null ) {
										response.Close();
									}
								}
							}, null );
							
							// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
							// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
							if (post_succ == false) {
								JALTAROLog.E("SetStageClearData post error.");
								if (handler != null) {
									handler(Server.ERROR);
								}
							}
						},
						false,
						false);
			}
		} catch (Exception ex) {
			JALTAROLog.E("SetStageClearData request error.", ex);
			return false;
		}
	}
	
	/// <summary>
	/// ステージランキングデータ取得
	/// </summary>
	public static event Action<int, Stream> GetStageRankingDataEvent;
	/// <summary>
	/// Fetches rankings for one normal stage among the given ids. The ids go under h0, h1, and so
	/// on, with t as the count, and is_evt is 0.
	/// </summary>
	public static bool GetStageRankingData(int _stage, List<string> _ids)
	{
		Server.API _api = Server.API.GetStageRankingData;
		Action<int> handler = delegate(int result) {
			if( GetStageRankingDataEvent != null ) {
				GetStageRankingDataEvent( result, null );
			}
		};	
		
		if( !IsSendable ) {
			return false;
		}
		if( IsConnecting(_api) ) return false; // 抑止
		
		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		url.Append( BaseURL );
		url.Append( "getStgRankingDataForUuid.php" );
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams (ref p);
		
		p["t"] = "" + _ids.Count;
		for( int i = 0; i < _ids.Count; i++ ) {
			p["h" + i] = _ids[i];
		}
		
		p["stg"] = _stage;
		p["is_evt"] = 0;
		
		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			success = Network.CreateHttpPostAsync(
					url.ToString(),
					ref p,
					Server.Timeout,
					delegate(HttpAsync httpAsync) {
						bool post_succ = Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
							HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
							
							// This parser has no result variable. A failure to open the stream
							// reports ERROR straight through the handler as (ERROR, null).
							try {
								using (var stream = response.GetResponseStream ()) {
									try {
										if( GetStageRankingDataEvent != null ) {
											GetStageRankingDataEvent( Server.SUCCESS, stream );
										}
									} catch( Exception ex ) {
										JALTAROLog.E ("GetStageRankingData response handling error.", ex);
									}
								}
							} catch (Exception ex) {
								JALTAROLog.E ("GetStageRankingData response error.", ex);
								if (handler != null) {
									handler(Server.ERROR);
								}
							} finally {
								if( response != null ) {
									response.Close();
								}
							}
						}, null );
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E("GetStageRankingData post error.");
							if (handler != null) {
								handler(Server.ERROR);
							}
						}
					},
					false,
					false);
		} catch (Exception ex) {
			JALTAROLog.E("GetStageRankingData request error.", ex);
			success = false;
		}
			
		return success;
	}

	/// <summary>
	/// イベントステージクリアデータ送信
	/// </summary>
	public static event Action<int> SetEventStageClearDataEvent;
	/// <summary>
	/// Same as SetStageClearData except for the script and the stage key: event stages use estg
	/// instead of stg.
	/// </summary>
	public static bool SetEventStageClearData (int _stage, string hiveId, string uuid, string dispname, IStageInfo _info)
	{
		Server.API _api = Server.API.SetEventStageClearData;
		Action<int> handler = SetEventStageClearDataEvent;
		
		if (!IsSendable) {
			return false;
		}
		if (IsConnecting (_api)) {
			return false; // 抑止
		}

		// -パラメータを作ります
		StringBuilder url = new StringBuilder ();
		url.Append (BaseURL);
		url.Append ("setEvtStgClearData.php");
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams (ref p);
		p["dispname"] = dispname;
		p["clrscore"] = _info.ClearScore;
		p["clrtime"] = _info.ClearTime;
		p["estg"] = _stage;
		try {
			using (JALTAROBinaryReader metaDataReader = new JALTAROMemoryBinaryReader(_info.GetMetaData (), "metadata.dat")) {
				p["mdat"] = metaDataReader;
						
				// -リクエスト先の指定とパラメータの指定
				return Network.CreateHttpMultiPartAsync (
						url.ToString (),
						ref p,
						Server.Timeout,
						delegate(HttpAsync httpAsync) {
							bool post_succ = Instance.PostRequest (_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
								HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
								
								int result = Server.ERROR;
								try {
									using (var sr = new StreamReader (response.GetResponseStream (), System.Text.Encoding.UTF8)) {
										string serverResponse = sr.ReadToEnd ();
										Server.log (string.Concat ("SetEventStageClearData: ", serverResponse));
										
										if ("1".CompareTo (serverResponse) == 0) {
											result = Server.SUCCESS;
										} else {
											result = Server.ERROR;
										}
									}
								} catch (Exception ex) {
									JALTAROLog.E ("SetEventStageClearData response error.", ex);
									result = Server.ERROR;
								} finally {
									if (handler != null) {
										handler (result);
									}
									if (response != null) {
										response.Close ();
									}
								}
							}, null);

							// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
							// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
							if (post_succ == false) {
								JALTAROLog.E ("SetEventStageClearData post error.");
								if (handler != null) {
									handler (Server.ERROR);
								}
							}
						},
						false,
						false);
			}
		} catch (Exception ex) {
			JALTAROLog.E ("SetEventStageClearData request error.", ex);
			return false;
		}
	}
	
	/// <summary>
	/// イベントステージランキングデータ取得
	/// </summary>
	public static event Action<int, Stream> GetEventStageRankingDataEvent;
	/// <summary>
	/// Uses the same script as GetStageRankingData but sets is_evt to 1. The stage number still
	/// travels under the key stg here, not estg.
	/// </summary>
	public static bool GetEventStageRankingData(int _stage, List<string> _ids)
	{
		Server.API _api = Server.API.GetEventStageRankingData;
		Action<int> handler = delegate(int result) {
			if( GetEventStageRankingDataEvent != null ) {
				GetEventStageRankingDataEvent( result, null );
			}
		};	
		
		if( !IsSendable ) {
			return false;
		}
		if( IsConnecting(_api) ) return false; // 抑止
		
		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		url.Append( BaseURL );
		url.Append( "getStgRankingDataForUuid.php" );
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams (ref p);
		
		p["t"] = "" + _ids.Count;
		if( _ids.Count > 0 ) {
			for( int i = 0; i < _ids.Count; i++ ) {
				p["h" + i] = _ids[i];
			}
		}
		
		p["stg"] = _stage;
		p["is_evt"] = 1;
		
		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			success = Network.CreateHttpPostAsync(
					url.ToString(),
					ref p,
					Server.Timeout,
					delegate(HttpAsync httpAsync) {
						bool post_succ = Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
							HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
							
							int result = Server.ERROR;
							try {
								using (var stream = response.GetResponseStream ()) {
									try {
										if( GetEventStageRankingDataEvent != null ) {
											GetEventStageRankingDataEvent( Server.SUCCESS, stream );
										}
									} catch( Exception ex ) {
										JALTAROLog.E ("GetEventStageRankingData response handling error.", ex);
									}
								}
							} catch (Exception ex) {
								JALTAROLog.E ("GetEventStageRankingData response error.", ex);
								result = Server.ERROR;
								if (handler != null) {
									handler(result);
								}
							} finally {
								if( response != null ) {
									response.Close();
								}
							}
						}, null );
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E("GetEventStageRankingData post error.");
							if (handler != null) {
								handler(Server.ERROR);
							}
						}
					},
					false,
					false);
		} catch (Exception ex) {
			JALTAROLog.E("GetEventStageRankingData request error.", ex);
			success = false;
		}
			
		return success;
	}
	
	/// <summary>
	/// ステージメタデータ取得
	/// </summary>
	public static event Action<int, Stream> GetStageMetaDataEvent;
	/// <summary>
	/// Fetches one player's metadata for a normal stage. The player is named by fhiveid and fuuid,
	/// and the stage goes under stg.
	/// </summary>
	public static bool GetStageMetaData (int _stage, string hiveId, string uuid)
	{
		Server.API _api = Server.API.GetStageMetaData;
		Action<int> handler = delegate(int result) {
			if( GetStageMetaDataEvent != null ) {
				GetStageMetaDataEvent( result, null );
			}
		};	
		
		if( !IsSendable ) {
			return false;
		}
		if( IsConnecting(_api) ) return false; // 抑止
		
		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		url.Append(BaseURL);
		url.Append("getStgMetadata.php");
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams (ref p);
		
		p["fhiveid"] = hiveId;
		p["fuuid"] = uuid;
		p["stg"] = _stage;
		
		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			success = Network.CreateHttpPostAsync(
					url.ToString(),
					ref p,
					Server.Timeout,
					delegate(HttpAsync httpAsync) {
						bool post_succ = Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
							HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
						
							int result = Server.ERROR;
							try {
								using (var stream = response.GetResponseStream ()) {
									try {
										if( GetStageMetaDataEvent != null ) {
											GetStageMetaDataEvent( Server.SUCCESS, stream );
										}
									} catch( Exception ex ) {
										JALTAROLog.E ("GetStageMetaData response handling error.", ex);
									}
								}
							} catch (Exception ex) {
								JALTAROLog.E ("GetStageMetaData response error.", ex);
								result = Server.ERROR;
								if (handler != null) {
									handler(result);
								}
							} finally {
								if( response != null ) {
									response.Close();
								}
							}
						}, null );
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E("GetStageMetaData post error.");
							if (handler != null) {
								handler(Server.ERROR);
							}
						}
					},
					false,
					false);
		} catch (Exception ex) {
			JALTAROLog.E("GetStageMetaData request error.", ex);
			success = false;
		}
			
		return success;
	}
	
	/// <summary>
	/// イベントステージメタデータ取得
	/// </summary>
	public static event Action<int, Stream> GetEventStageMetaDataEvent;
	/// <summary>
	/// Event-stage version of GetStageMetaData: it uses getEvtStgMetadata.php and sends the stage
	/// under estg.
	/// </summary>
	public static bool GetEventStageMetaData(int _stage, string hiveId, string uuid)
	{
		Server.API _api = Server.API.GetEventStageMetaData;
		Action<int> handler = delegate(int result) {
			if( GetEventStageMetaDataEvent != null ) {
				GetEventStageMetaDataEvent( result, null );
			}
		};	
		
		if( !IsSendable ) {
			return false;
		}
		if( IsConnecting(_api) ) return false; // 抑止
		
		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		url.Append(BaseURL);
		url.Append("getEvtStgMetadata.php");
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams (ref p);
		
		p["fhiveid"] = hiveId;
		p["fuuid"] = uuid;
		p["estg"] = _stage;
		
		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			success = Network.CreateHttpPostAsync(
					url.ToString(),
					ref p,
					Server.Timeout,
					delegate(HttpAsync httpAsync) {
						bool post_succ = Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
							HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
						
							int result = Server.ERROR;
							try {
								using (var stream = response.GetResponseStream ()) {
									try {
										if( GetEventStageMetaDataEvent != null ) {
											GetEventStageMetaDataEvent( Server.SUCCESS, stream );
										}
									} catch( Exception ex ) {
										JALTAROLog.E ("GetEventStageMetaData response handling error.", ex);
									}
								}
							} catch (Exception ex) {
								JALTAROLog.E ("GetEventStageMetaData response error.", ex);
								result = Server.ERROR;
								if (handler != null) {
									handler(result);
								}
							} finally {
								if( response != null ) {
									response.Close();
								}
							}
						}, null );
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E("GetEventStageMetaData post error.");
							if (handler != null) {
								handler(Server.ERROR);
							}
						}
					},
					false,
					false);
		} catch (Exception ex) {
			JALTAROLog.E("GetEventStageMetaData request error.", ex);
			success = false;
		}
			
		return success;
	}
	
	public static event Action<int, Stream> GetTransferEvent;
	/// <summary>
	/// Fetches transfer data from the transfer base URL using a support id and password plus this
	/// device's identifier. The stream and failure paths are wired through ConnetHttpAsync.
	/// </summary>
	public static bool GetTransfer (string supportID, string password,int transMode)
	{
		Server.API _api = Server.API.GetTransfer;
		
		if (!IsSendable) {
			return false;
		}
		if (IsConnecting (_api)) {
			return false; // 抑止
		}
		
		// -パラメータを作ります
		StringBuilder url = new StringBuilder ();
		url.Append (TransferBaseURL);
		url.Append ("getTransfer.php");
		
		Dictionary<string, object> p = new Dictionary<string, object> ();
		Network.GetCommonParams (ref p);
		p["supportid"] = supportID;
		p["pwd"] = password;
		p["udid"] = Network.UniqueDeviceIdentifier;
		p["trans_mode"] = transMode;

		return ConnetHttpAsync (
				url,
				p,
				_api,
				(Stream resStream) => {
					if (Server.GetTransferEvent != null) {
						Server.GetTransferEvent (Server.SUCCESS, resStream);
					}
				},
				(int result) => {
					if (Server.GetTransferEvent != null) {
						Server.GetTransferEvent (result, null);
					}
				} 
			);
	}
	
	public static event Action<int, Stream> SetTransferEvent;
	/// <summary>
	/// Registers this device for transfer. It uses Network's own SupportID rather than a
	/// caller-supplied one.
	/// </summary>
	public static bool SetTransfer (int transMode)
	{
		Server.API _api = Server.API.SetTransfer;
		
		if (!IsSendable) {
			return false;
		}
		if (IsConnecting (_api)) {
			return false; // 抑止
		}

		// -パラメータを作ります
		StringBuilder url = new StringBuilder ();
		url.Append (TransferBaseURL);
		url.Append ("setTransfer.php");
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams (ref p);
		p["supportid"] = Network.SupportID;
		p["udid"] = Network.UniqueDeviceIdentifier;
		p["trans_mode"] = transMode;
		
		return ConnetHttpAsync (
				url,
				p,
				_api,
				delegate(Stream resStream) {
					if (Server.SetTransferEvent != null) {
						Server.SetTransferEvent (Server.SUCCESS, resStream);
					}
				},
				delegate(int result) {
					if (Server.SetTransferEvent != null) {
						Server.SetTransferEvent (result, null);
					}
				}
			);
	}


	/// <summary>
	/// A shared POST pipeline for stream responses. didReceiveResponse gets the open response
	/// stream on success. didEndEvent serves as the queue's failure handler, as the report when
	/// opening the stream fails, and as the report when posting is refused. Exceptions thrown by
	/// didReceiveResponse are logged and not reported again.
	/// </summary>
	private static bool ConnetHttpAsync (StringBuilder url, Dictionary<string, object> p, API _api, Action<Stream> didReceiveResponse, Action<int> didEndEvent)
	{
		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			success = Network.CreateHttpPostAsync(
					url.ToString(),
					ref p,
					Server.Timeout,
					delegate(HttpAsync httpAsync) {
						bool post_succ = Instance.PostRequest(_api, ref httpAsync, didEndEvent, delegate(HttpAsync _httpAsync) {
							HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
							
							int result = Server.ERROR;
							try {
								using (var stream = response.GetResponseStream ()) {
									try {
										didReceiveResponse(stream);
									} catch( Exception ex ) {
										JALTAROLog.E (_api.ToString() + " : response handling error.", ex);
									}
								}
							} catch (Exception ex) {
								JALTAROLog.E (_api.ToString() + " : response error.", ex);
								result = Server.ERROR;
								if (didEndEvent != null) {
									didEndEvent (result);
								}
							} finally {
								if( response != null ) {
									response.Close();
								}
							}
						}, null );
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E(_api.ToString() + " : post error.");
							if (didEndEvent != null) {
								didEndEvent(Server.ERROR);
							}
						}
					},
					false,
					false);
		} catch (Exception ex) {
			JALTAROLog.E(_api.ToString() + " : request error.", ex);
			success = false;
		}
		
		return success;
	}
	
	/// <summary>
	/// Unlike the other transfer calls, this one is built on BaseURL. The caller gets a bool: true
	/// only for a body of exactly "1", and false for any other body or any failure.
	/// </summary>
	public static bool UpdateGetTransferState(String transferId, int transMode, System.Action<bool> didEndEvent)
	{
		Server.API _api = Server.API.UpdateTransferStatus;
		
		if (!IsSendable) {
			return false;
		}
		if (IsConnecting (_api)) {
			return false; // 抑止
		}
		
		// -パラメータを作ります
		StringBuilder url = new StringBuilder ();
		url.Append (BaseURL);
		url.Append ("updateTransferStatus.php");
		
		Dictionary<string, object> p = new Dictionary<string, object> ();
		Network.GetCommonParams (ref p);
		p["transferid"] = transferId;
		p["trans_mode"] = transMode;
		
		return ConnetHttpAsync (
				url,
				p,
				_api,
				(Stream resStream) => {
					// レスポンス受信
					bool getted = false;
					// The stream is read to the end here, inside didReceiveResponse, because
					// ConnetHttpAsync closes it once this callback returns.
					using (var sr = new StreamReader(resStream, System.Text.Encoding.UTF8)) {
						string result = sr.ReadToEnd ();
						getted = (result == "1");
					}
					if (didEndEvent != null) {
						didEndEvent (getted);
					}
				},
				(int result) => {
					if (didEndEvent != null) {
						didEndEvent (false);
					}
				} 
			);
	}


	
	public static event Action<int, Stream> GetBackupDataEvent;
	/// <summary>
	/// Downloads backup data for a transfer id. GetBackupDataEvent receives the response stream,
	/// which must be read during the event. udh is sent as a fixed placeholder.
	/// </summary>
	public static bool GetBackupData (string transferId, int transMode)
	{
		Server.API _api = Server.API.GetBackupData;
		Action<int> handler = delegate(int result) {
			if( GetBackupDataEvent != null ) {
				GetBackupDataEvent( result, null );
			}
		};	
		
		if( !IsSendable ) {
			return false;
		}
		if( IsConnecting(_api) ) return false; // 抑止
		
		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		url.Append(BaseURL);
		url.Append("getBackupData.php");
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams (ref p);
		p["udh"] = "unused"; // DEPRECATED
		p["transferid"] = transferId;
		p["trans_mode"] = transMode;
		
		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			success = Network.CreateHttpPostAsync(
					url.ToString(),
					ref p,
					Server.Timeout,
					delegate(HttpAsync httpAsync) {
						bool post_succ = Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
							HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
							{
								int result = Server.ERROR;
								try {
									using (Stream stream = response.GetResponseStream ()) {
										try {
											if( GetBackupDataEvent != null ) {
												GetBackupDataEvent( Server.SUCCESS, stream );
											}
										} catch( Exception ex ) {
											JALTAROLog.E ("GetBackUpData response handling error.", ex);
										}
									}
								} catch (Exception ex) {
									JALTAROLog.E ("GetBackUpData response error.", ex);
									result = Server.ERROR;
									if (handler != null) {
										handler(result);
									}
								} finally {
									if( response != null ) {
										response.Close();
									}
								}
							}
						}, null );
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E("GetBackUpData post error.");
							if (handler != null) {
								handler(Server.ERROR);
							}
						}
					},
					false,
					false);
		} catch (Exception ex) {
			JALTAROLog.E("GetBackUpData request error.", ex);
			success = false;
		}
			
		return success;
	}
	
	/// <summary>
	/// データ送信済み通知
	/// </summary>
	public static event Action<int> GotTransferEvent;
	/// <summary>
	/// Reports the outcome of a transfer. The two flags become "1" or "0" strings (actionflg and
	/// old_version_code), and the password and support id are sent as given.
	/// </summary>
	public static bool GotTransfer (
			String transferId,
			bool transferred,
			String transferApp,
			String password,
			String supportID,
			bool isFromOldVersion,
			int transMode)
	{
		Server.API _api = Server.API.GotTransfer;
		Action<int> handler = delegate(int result) {
			if( GotTransferEvent != null ) {
				GotTransferEvent( result );
			}
		};	
		
		if( !IsSendable ) {
			return false;
		}
		if( IsConnecting(_api) ) return false; // 抑止
		
		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		url.Append(TransferBaseURL);
		url.Append("gotTransfer.php");
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams (ref p);
		p["transferid"] = transferId;
		p["actionflg"] = transferred ? "1" : "0";
		p["transferapp"] = transferApp;
		p["pwd"] = password;
		p["supportid"] = supportID;
		p["trans_mode"] = transMode;
		p["old_version_code"] = isFromOldVersion ? "1" : "0";
		
		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			success = Network.CreateHttpPostAsync(
					url.ToString(),
					ref p,
					Server.Timeout,
					delegate(HttpAsync httpAsync) {
						bool post_succ = Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
							HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
							
							int result = Server.ERROR;
							try {
								using (var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8)) {
									string serverResponse = sr.ReadToEnd ();
									Server.log(string.Concat("GotTransfer: ", serverResponse));
									
									// This check is the reverse of the "1" acknowledgments: only a
									// body of exactly "0" is ERROR. Any other body, even an empty
									// one, counts as SUCCESS.
									if( "0".CompareTo (serverResponse) == 0 ) {
										result = Server.ERROR;
									} else {
										result = Server.SUCCESS;
									}
								}
							} catch (Exception ex) {
								JALTAROLog.E ("GotTransfer response error.", ex);
								result = Server.ERROR;
							} finally {
								if( handler != null ) {
									handler( result );
								}
								if( response != null ) {
									response.Close();
								}
							}
						}, null );
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E("GotTransfer post error.");
							if (handler != null) {
								handler(Server.ERROR);
							}
						}
					},
					false,
					false);
		} catch (Exception ex) {
			JALTAROLog.E("GotTransfer request error.", ex);
			success = false;
		}
			
		return success;
	}

	/// <summary>
	/// 引継ぎログ保存
	/// </summary>
	public enum TransferLogStateKind{
		/// <summary>
		/// Each state is sent as its number through the int cast in LogTransfer. The numbering has
		/// gaps, so SEND_GOT_NG goes out as 41 and COMPLETE as 100.
		/// </summary>
		START			= 0,
		INPUT_PASSWORD	= 1,
		GET_HIVEID		= 10,
		GET_SAVEDATA	= 20,
		GET_SAVEDATA_NODATA	= 21,
		CONFORM_MIGRATION_OK	= 30,
		CONFORM_MIGRATION_NO	= 31,
		SEND_GOT_OK		= 40,
		SEND_GOT_NG		= 41,
		COMPLETE		= 100,
	};
	/// <summary>
	/// Logs a transfer step to the server. The optional callback receives the result code, and the
	/// response check uses the same "only 0 fails" rule as GotTransfer.
	/// </summary>
	public static bool LogTransfer (Server.TransferLogStateKind state, int transMode, System.Action<int> didEndEvent=null)
	{
		Server.API _api = Server.API.LogTransfer;
		Action<int> handler = delegate(int result) {
			JALTAROLog.I ("LogTransferEvent: " + Server.ResultString (result));
			if (didEndEvent != null) {
				didEndEvent (result);
				// The lambda captures didEndEvent itself. Clearing it after the first call means
				// the caller's callback runs at most once per LogTransfer call, however many paths
				// reach handler.
				didEndEvent = null;
			}
		};	
		
		if( !IsSendable ) {
			return false;
		}
		if( IsConnecting(_api) ) return false; // 抑止
		
		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		url.Append(TransferBaseURL);
		url.Append("logTransfer.php");
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams (ref p);
		p["udid"] = Network.UniqueDeviceIdentifier;
		p["state"] = (int)state;
		p["trans_mode"] = transMode;
		
		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			success = Network.CreateHttpPostAsync(
					url.ToString(),
					ref p,
					Server.Timeout,
					delegate(HttpAsync httpAsync) {
						bool post_succ = Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
							HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
							
							int result = Server.ERROR;
							try {
								using (var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8)) {
									string serverResponse = sr.ReadToEnd ();
									Server.log(string.Concat("LogTransfer: ", serverResponse));
									
									if( "0".CompareTo (serverResponse) == 0 ) {
										// DB INSERT FAILED
										result = Server.ERROR;
									} else {
										result = Server.SUCCESS;
									}
								}
							} catch (Exception ex) {
								JALTAROLog.E ("LogTransfer response error.", ex);
								result = Server.ERROR;
							} finally {
								if( handler != null ) {
									handler( result );
								}
								if( response != null ) {
									response.Close();
								}
							}
						}, null );
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E("LogTransfer post error.");
							if (handler != null) {
								handler(Server.ERROR);
							}
						}
					},
					false,
					false);
		} catch (Exception ex) {
			JALTAROLog.E("LogTransfer request error.", ex);
			success = false;
		}
			
		return success;
	}

	/// <summary>
	/// Clears this device's transfer state. It uses the same once-only callback and the same "only
	/// 0 fails" rule as LogTransfer, but logs through the D level instead of I.
	/// </summary>
	public static bool ClearTransfer (int transMode, System.Action<int> didEndEvent=null)
	{
		Server.API _api = Server.API.ClearTransfer;
		Action<int> handler = delegate(int result) {
			JALTAROLog.D ("ClearTransferEvent: " + Server.ResultString (result));
			if (didEndEvent != null) {
				didEndEvent (result);
				didEndEvent = null;
			}
		};	
		
		if( !IsSendable ) {
			return false;
		}
		if( IsConnecting(_api) ) return false; // 抑止

		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		url.Append(TransferBaseURL);
		url.Append("clearTransfer.php");
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams (ref p);
		p["trans_mode"] = transMode;
		p["udid"] = Network.UniqueDeviceIdentifier;
		
		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			success = Network.CreateHttpPostAsync(
					url.ToString(),
					ref p,
					Server.Timeout,
					delegate(HttpAsync httpAsync) {
						bool post_succ = Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
							HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
							
							int result = Server.ERROR;
							try {
								using (var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8)) {
									string serverResponse = sr.ReadToEnd ();
									Server.log(string.Concat("ClearTransfer: ", serverResponse));
									
									if( "0".CompareTo (serverResponse) == 0 ) {
										result = Server.ERROR;
									} else {
										result = Server.SUCCESS;
									}
								}
							} catch (Exception ex) {
								JALTAROLog.E ("ClearTransfer response error.", ex);
								result = Server.ERROR;
							} finally {
								if( handler != null ) {
									handler( result );
								}
								if( response != null ) {
									response.Close();
								}
							}
						}, null );
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E("ClearTransfer post error.");
							if (handler != null) {
								handler(Server.ERROR);
							}
						}
					},
					false,
					false);
		} catch (Exception ex) {
			JALTAROLog.E("ClearTransfer request error.", ex);
			success = false;
		}
		
		return success;
	}
	
	
	/// <summary>
	/// キャンペーンのゲーム内処理の結果コードを返却する
	/// </summary>
	
	public static event Action<int> AccomplishResultEvent;
	/// <summary>
	/// Reports a campaign result code to the server. The command number is sent as a string under
	/// cmd, and success needs a body of exactly "1".
	/// </summary>
	public static bool AccomplishResult(string campaign, int command, string code)
	{
		Server.API _api = Server.API.AccomplishResult;
		Action<int> handler = AccomplishResultEvent;


		if( !IsSendable ) {
			return false;
		}
		if( IsConnecting(_api) ) return false; // 抑止
		
		// -パラメータを作ります
		StringBuilder url = new StringBuilder();
		url.Append( BaseURL );
		url.Append( "accomplishResult.php" );
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		Network.GetCommonParams (ref p);
		p["campaign"] = campaign;
		p["cmd"] = "" + command;
		p["code"] = code;
		
		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			success = Network.CreateHttpPostAsync(
					url.ToString(),
					ref p,
					Server.Timeout,
					delegate(HttpAsync httpAsync) {
						bool post_succ = Instance.PostRequest(_api, ref httpAsync, handler, delegate(HttpAsync _httpAsync) {
							HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
							
							int result = Server.ERROR;
							try {
								using (var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8)) {
									string serverResponse = sr.ReadToEnd ();
									Server.log(string.Concat("AccomplishResult: ", serverResponse));
									
									if( "1".CompareTo (serverResponse) == 0 ) {
										result = Server.SUCCESS;
									} else {
										result = Server.ERROR;
									}
								}
							} catch (Exception ex) {
								JALTAROLog.E ("AccomplishResult response error.", ex);
								result = Server.ERROR;
							} finally {
								if( handler != null ) {
									handler( result );
								}
								if( response != null ) {
									response.Close();
								}
							}
						}, null );
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E("AccomplishResult post error.");
							if (handler != null) {
								handler(Server.ERROR);
							}
						}
					},
					false,
					false);
		} catch (Exception ex) {
			JALTAROLog.E("AccomplishResult request error.", ex);
			success = false;
		}
		
		return success;
	}

	/// <summary>
	/// 通信中かどうか判定
	/// </summary>
	private static bool IsConnecting (Server.API api)
	{
		// An API whose flag was never set is reported as not connecting. TryGetValue leaves
		// is_connecting false in that case.
		bool is_connecting = false;
		if (mConnectFlags.TryGetValue (api, out is_connecting) == false) {
			return false;
		}
		return is_connecting;
	}

	/// <summary>
	/// 通信中フラグを設定
	/// </summary>
	private static void 
	SetConnecting (Server.API api, bool connecting)
	{
		// The indexer both adds a missing key and overwrites an existing one, so no prior
		// registration is needed.
		mConnectFlags [api] = connecting;
	}
	
	public static bool IsNetworking
	{
		get { 
			// True when either manual flag is set or any listed API has a request queued or
			// running. APIs missing from this list never make it true; these include SetPurchase,
			// SaveJournal and RankingScore. The trailing false only closes the chain of ORs.
			return ManualConnecting || PhotonManualConnecting ||
					IsConnecting (Server.API.GetEntry) ||
					IsConnecting (Server.API.GetGameInfo) ||
					IsConnecting (Server.API.RegisterToJive) ||
					IsConnecting (Server.API.RegisterToJiveForTransfered) ||
					IsConnecting (Server.API.GetBackupData) ||
					IsConnecting (Server.API.GiveGift) ||
					IsConnecting (Server.API.GiveGiftAll) ||
					IsConnecting (Server.API.GetGift) ||
					IsConnecting (Server.API.GetFriends) ||
					IsConnecting (Server.API.GetStageRankingData) ||
					IsConnecting (Server.API.GetStageMetaData) ||
					IsConnecting (Server.API.GetEventStageRankingData) ||
					IsConnecting (Server.API.GetEventStageMetaData) ||
					IsConnecting (Server.API.SetTransfer) ||
					IsConnecting (Server.API.GetTransfer) ||
					IsConnecting (Server.API.GotTransfer) ||
					IsConnecting (Server.API.RankingStatus) ||
					IsConnecting (Server.API.RankingGetRank) ||
					IsConnecting (Server.API.RankingGetReward) ||
					IsConnecting (Server.API.RankingGotReward) ||
					false;
		}
	}

	
//---
//===============================================================================
//--- 実装カプセル化補助
//===============================================================================

	private static bool jsonAPI<TRequest,TResponse>(Server.API _api, string _url, TRequest _req, System.Action<int,object> _handler, bool _useEncryption=false) where TRequest : class,new() where TResponse: class,new()
	{
		// The JSON counterpart of the form-based calls. It serializes the request object, posts
		// it, and gives _handler the result code together with a deserialized TResponse, or null.
		// The same _handler is used as the queue's failure handler, so it is called exactly once
		// whichever way the request ends.
		if (!IsSendable) {
			return false;
		}
		if (IsConnecting (_api)) {
			return false; // 抑止
		}
				
		// -パラメータを作ります
		StringBuilder url = new StringBuilder ();
		url.Append(_url);
		
		// Serialization happens after the send and in-flight checks and outside the try block, so
		// an exception thrown here propagates to the caller.
		string json = new MiniJSONSerializer().Serialize (_req);
		
		// -リクエスト先の指定とパラメータの指定
		bool success = false;
		try {
			// The ranking calls below do not pass _useEncryption, so they post with its default of
			// false.
			success = Network.CreateHttpPostAsyncJson(
					url.ToString(),
					json,
					Server.Timeout,
					delegate(HttpAsync httpAsync) {
						bool post_succ = Instance.PostRequest(_api, ref httpAsync, _handler, delegate(HttpAsync _httpAsync) {
							int result = Server.ERROR;
							TResponse resp = null;
							
							if( _httpAsync != null ) {
								// When UserData holds a ServerRequest, its _serverResult becomes
								// the reported code instead of the initial ERROR.
								var _req2 = _httpAsync.UserData as Server.ServerRequest;
								if(  _req2 != null ) {
									result = _req2._serverResult;
								}
								
								dbg(string.Format("(#{0}): result={1}", _httpAsync.SeqNo, Server.ResultString(result)));
								
								// If there is no response object, the body is not read, and the
								// handler gets the current code with null data.
								if( _httpAsync.Response != null ) {
									HttpWebResponse response = _httpAsync.Response as HttpWebResponse;
									try {
										using (var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8)) {
											string serverResponse = sr.ReadToEnd();
											dbg(string.Format("(#{0}): {1}={2}", _httpAsync.SeqNo, _api, serverResponse));
											
											// The handler receives this as object. Subscribers
											// cast it to the TResponse type of the call that
											// raised their event.
											resp = new MiniJSONSerializer().Deserialize<TResponse>(serverResponse);
										}
									} catch (Exception ex) {
										JALTAROLog.E ("response error.", ex);
										result = Server.ERROR;
									} finally {
										if( response != null ) {
											response.Close();
										}
									}
								}
							}
							
							// コールバック
							if (_handler != null) {
								// This is the single success-path callback, raised even when the
								// body could not be parsed. In that case the code is ERROR.
								_handler(result, resp);
							}
						}, null);
						
						// 事前のPOST処理中にエラーだった場合は、PostRequest側でハンドラーを呼び出していないので、
						// 上位に知らせるためにここでエラーコードでハンドラーを呼び出します。
						if (post_succ == false) {
							JALTAROLog.E("post error.");
							if (_handler != null) {
								_handler(Server.ERROR, null);
							}
						}
					}
					, _useEncryption );
		} catch (Exception ex) {
			JALTAROLog.E("request error.", ex);
			success = false;
		}
		
		return success;
	}
	
	/// <summary>
	/// The data argument is a ServerRanking.StatusResponse on success, or null.
	/// </summary>
	public static event Action<int, object> RankingStatusEvent;
	/// <summary>
	/// Builds RANKING_URL + "ranking/" + rankingid + "/info". For rankingid "r1" this ends in
	/// "ranking/r1/info". Only the device identifier goes in the JSON body.
	/// </summary>
	public static bool RankingStatus(string rankingid, int _type=0)
	{
		StringBuilder url = new StringBuilder();
		url.Append (SingletonMonoBehaviour<Network>.Instance.RANKING_URL);
		url.Append ("ranking/");
		url.Append (rankingid);
		url.Append ("/info");
		
		ServerRanking.StatusRequest req = new ServerRanking.StatusRequest ();
		req.udid = Network.UniqueDeviceIdentifier;
		
		// jsonAPI makes the send and in-flight checks, so this method builds the URL and body even
		// when it will end up returning false.
		return jsonAPI <ServerRanking.StatusRequest, ServerRanking.StatusResponse>(Server.API.RankingStatus, url.ToString (), req, RankingStatusEvent);
	}
	
	public static event Action<int, object> RankingScoreEvent;
	/// <summary>
	/// Posts a score for this player. The player's UUID is in the path, for example
	/// "ranking/r1/&lt;UUID&gt;/score". The score, total, play count and an action timestamp go in
	/// the JSON body.
	/// </summary>
	public static bool RankingScore(string rankingid, long _score, long _totalscore, long _playcount)
	{
		StringBuilder url = new StringBuilder();
		url.Append (SingletonMonoBehaviour<Network>.Instance.RANKING_URL);
		url.Append ("ranking/");
		url.Append (rankingid);
		url.Append ("/");
		url.Append (SingletonMonoBehaviour<Network>.Instance.UUID);
		url.Append ("/score");
		
		ServerRanking.ScoreRequest req = new ServerRanking.ScoreRequest ();
		req.udid = Network.UniqueDeviceIdentifier;
		req.score = _score;
		req.total_score = _totalscore;
		req.play_count = _playcount;
		// The timestamp is whole seconds since DateTimeUtil.UtcUnitTimeEpoch, taken from UtcNow
		// and truncated to long.
		req.action_uts = (long)(System.DateTime.UtcNow - DateTimeUtil.UtcUnitTimeEpoch).TotalSeconds;
		
		return jsonAPI <ServerRanking.ScoreRequest, ServerRanking.ScoreResponse>(Server.API.RankingScore, url.ToString (), req, RankingScoreEvent);
	}
	
	public static event Action<int, object> RankingGetRankEvent;
	/// <summary>
	/// Asks for this player's rank and rewards at a path ending in "/rank/reward-multi". The total
	/// score and play count go in the body.
	/// </summary>
	public static bool RankingGetRank(string rankingid, long _totalscore, long _playcount)
	{
		StringBuilder url = new StringBuilder();
		url.Append (SingletonMonoBehaviour<Network>.Instance.RANKING_URL);
		url.Append ("ranking/");
		url.Append (rankingid);
		url.Append ("/");
		url.Append (SingletonMonoBehaviour<Network>.Instance.UUID);
		url.Append ("/rank");
		url.Append ("/reward-multi");
		
		ServerRanking.GetRankRequest req = new ServerRanking.GetRankRequest();
		req.udid = Network.UniqueDeviceIdentifier;
		req.total_score = _totalscore;
		req.play_count = _playcount;
		
		return jsonAPI <ServerRanking.GetRankRequest, ServerRanking.GetRankResponse>(Server.API.RankingGetRank, url.ToString (), req, RankingGetRankEvent);
	}
	
	
	public static event Action<int, object> RankingGetRewardEvent;
	/// <summary>
	/// Fetches up to _cnt rewards, 30 by default, from a path ending in "/reward/get".
	/// </summary>
	public static bool RankingGetReward(string rankingid, int _cnt=30)
	{
		StringBuilder url = new StringBuilder();
		url.Append (SingletonMonoBehaviour<Network>.Instance.RANKING_URL);
		url.Append ("ranking/");
		url.Append (rankingid);
		url.Append ("/");
		url.Append (SingletonMonoBehaviour<Network>.Instance.UUID);
		url.Append ("/reward/get");
		
		ServerRanking.GetRewardRequest req = new ServerRanking.GetRewardRequest ();
		req.udid = Network.UniqueDeviceIdentifier;
		req.cnt = _cnt;
		
		return jsonAPI <ServerRanking.GetRewardRequest, ServerRanking.GetRewardResponse>(Server.API.RankingGetReward, url.ToString (), req, RankingGetRewardEvent);
	}


	public static event Action<int, object> RankingGotRewardEvent;
	/// <summary>
	/// Marks rewards as received by posting their ids as a list of targets to a path ending in
	/// "/reward/got".
	/// </summary>
	public static bool RankingGotReward(string rankingid, List<int> _ids)
	{
		StringBuilder url = new StringBuilder();
		url.Append (SingletonMonoBehaviour<Network>.Instance.RANKING_URL);
		url.Append ("ranking/");
		url.Append (rankingid);
		url.Append ("/");
		url.Append (SingletonMonoBehaviour<Network>.Instance.UUID);
		url.Append ("/reward/got");
		
		ServerRanking.GotRewardRequest req = new ServerRanking.GotRewardRequest ();
		req.udid = Network.UniqueDeviceIdentifier;
		req.targets = new List<ServerRanking.GotRewardRequest.Target> ();
		// A null or empty id list still sends an empty targets list rather than omitting the
		// field. For ids [3, 7] the body has two targets, with id 3 and id 7.
		if (_ids != null && _ids.Count > 0) {
			for (int i = 0; i < _ids.Count; i ++) {
				req.targets.Add(new ServerRanking.GotRewardRequest.Target() { id = _ids[i] });
			}
		}

		return jsonAPI <ServerRanking.GotRewardRequest, ServerRanking.GotRewardResponse>(Server.API.RankingGotReward, url.ToString (), req, RankingGotRewardEvent);
	}
}
