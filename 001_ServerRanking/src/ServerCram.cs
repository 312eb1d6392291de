/*
 * Collects game records, purchase details and a daily-activity record, and posts each one as an
 * HTTP form request through a single worker thread. Each public wrapper packs its arguments into a
 * params array. ServerCramSend maps that array by position to named text fields, picks a script
 * name and a base URL group, merges in the common parameters, and hands the result to PostRequest.
 * PostRequest refuses work once POST_MAX requests are waiting; otherwise its creation callback
 * enqueues a CRAMRequest under mRequestsLock and signals mRequestsNotify. The worker started in
 * Start drains the queue, starts each response and reports the result line to the request's didEnd
 * callback, and OnDestroy stops it through Term.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

/**
 * CRAMによる集計を行う
 */
public class ServerCram : MonoBehaviour
{
	// Event places the buy dialogs report (the event-5 revive place is the only one callers use).
	public static class AmazonEventRecord { public enum EVENT_PLACE { REBIRTH_EVENT5 = 7 } }

	/** キュー中最大要求件数 */
	private const int POST_MAX = 10;

	/** 2014/01/01 00:00:00を基準時刻とする */
	private static readonly DateTime _BASE_TIME = new DateTime(2014, 1, 1);
	
	/** スレッド関連 */
	private Thread mThread;
	private ManualResetEvent mThreadLock;
	/// <summary>
	/// Term clears this to ask the worker to leave its loop. It is volatile so that the worker
	/// thread, which reads it only at the top of each pass, sees the main thread's write without
	/// taking a lock. Start sets it to true before starting the thread, so the loop condition holds
	/// on the worker's first check.
	/// </summary>
	private volatile bool mIsRunning;
	/// <summary>
	/// Guard that makes OnDestroy call Term at most once for this instance; a later OnDestroy only
	/// logs and returns.
	/// </summary>
	private bool isTerminating = false;
	/// <summary>
	/// Requests waiting for the worker, in arrival order. Every access happens under mRequestsLock:
	/// the count check in PostRequest, the enqueue in the creation callback, the dequeue in the
	/// worker and the abort sweep in Term. These run on different threads.
	/// </summary>
	private Queue<CRAMRequest> mRequests = new Queue<CRAMRequest>();
	/// <summary>
	/// Lock object used only to guard mRequests; no other state in this class is taken under it.
	/// </summary>
	private readonly object mRequestsLock = new object();
	/// <summary>
	/// Manual-reset event, set by producers after each enqueue and by Term to wake the worker. It
	/// stays signalled until the worker calls Reset, so a Set that arrives while the worker is busy
	/// is kept for the next WaitOne. It starts unsignalled, so a new worker blocks until the first
	/// request arrives.
	/// </summary>
	private ManualResetEvent mRequestsNotify = new ManualResetEvent(false);
	/// <summary>
	/// Static lock for the lazy lookup in Instance, so that callers on different threads do not
	/// race on mInstance.
	/// </summary>
	private static object mInstanceLock = new object();
	/// <summary>
	/// Cached component returned by Instance; it stays null until a lookup finds a ServerCram on
	/// the object named "Network".
	/// </summary>
	private static ServerCram mInstance = null;
	/// <summary>
	/// Public static guard read by ServerCramDauSend: while it is true, a new DAU send returns
	/// false without queueing anything. The worker sets it back to false after it passes a request
	/// marked _isSendDAU to GetResponse.
	/// </summary>
	public static bool ServerCramDauSending = false;

#region STATIC_UTIL
	/**
	 * 経過時間を求める.
	 * @return ミリ秒単位の時刻
	 */
	static private long time() {
		// Milliseconds between the current UTC time and _BASE_TIME, rounded to the nearest whole
		// number by adding 0.5 before the truncating cast. A difference of 1234.4 ms gives 1234
		// and 1234.6 ms gives 1235. Only log and dbg call it, as the stamp at the front of each
		// line.
		return (long)((DateTime.Now.ToUniversalTime() - _BASE_TIME).TotalMilliseconds + 0.5);
	}
	
	/// <summary>
	/// Writes one stamped line when NetworkSettings.USE_LOG_CRAM is on. Any exception from
	/// formatting or logging is caught and dropped, so a logging failure does not escape into the
	/// caller or into the worker loop.
	/// </summary>
	static private void log(string msg) {
		if (NetworkSettings.USE_LOG_CRAM) {
			try {
				long t = time();
				JALTAROLog.I(string.Format("@@@ ServerCram({0}): {1}", t, msg));
			}
			catch (Exception e) {
			}
		}
	}

	/// <summary>
	/// Same stamped output as log, but it needs both USE_LOG_CRAM and DEBUG_CRAM. That makes the
	/// worker's step-by-step trace lines appear only when both flags are on.
	/// </summary>
	static private void dbg(string msg) {
		if (NetworkSettings.USE_LOG_CRAM && NetworkSettings.DEBUG_CRAM) {
			try {
				long t = time();
				JALTAROLog.I(string.Format("@@@ ServerCram({0}): {1}", t, msg));
			}
			catch (Exception e) {
			}
		}
	}

	/** シングルトンを取得する */
	public static ServerCram Instance {
		// Looks up the GameObject named "Network" once under mInstanceLock and caches its
		// ServerCram component. If no such object exists, GetComponent is called on null and
		// throws NullReferenceException. If the object has no ServerCram, the cache stays null and
		// the lookup repeats on the next access. Each caller in this class reaches Instance inside
		// a try block, so either case ends as a logged error and a false result.
		get {
			lock (mInstanceLock) {
				if (mInstance == null) {
					GameObject go = GameObject.Find("Network");
					mInstance = (ServerCram)go.GetComponent(typeof(ServerCram));
				}
				return mInstance;
			}
		}
	}

	/// <summary>
	/// Timeout passed to Network.CreateHttpPostAsync for every request this class queues. It is a
	/// plain static auto-property, so it reads 0 until some other code assigns it.
	/// </summary>
	public static int Timeout{ get; set; }
#endregion




#region INSTANCE_UTIL
	/**
	 * CRAM通信要求ID
	 */
	public enum CRAM_ID : int {
		/// <summary>
		/// Ids are numbered implicitly from 0, so the number inside each name is not its value:
		/// CRAM_ID_1_TUT is 0, CRAM_ID_8_SLI is 1 and CRAM_ID_10_SFR is 2. Adding a member in the
		/// middle shifts every later value by one. ServerCramSend matches cases by name, and its
		/// range check follows CRAM_ID_MAX, so both keep working after such a change.
		/// </summary>
		CRAM_ID_MIN = 0,
		/// <summary>
		/// Alias of CRAM_ID_MIN, so both names have the value 0. ServerCramSend labels the tutorial
		/// case with CRAM_ID_MIN; adding a second case for this alias would not compile, because C#
		/// rejects two case labels with the same constant.
		/// </summary>
		CRAM_ID_1_TUT = CRAM_ID_MIN,
		CRAM_ID_8_SLI,
		CRAM_ID_10_SFR,
		CRAM_ID_11_SPT,
		CRAM_ID_12_SIV,
		CRAM_ID_13_GSH,
		CRAM_ID_18_CUS,
		CRAM_ID_19_CUT,
		CRAM_ID_20_CUU,
		CRAM_ID_21_WIN1090,
		CRAM_ID_22_TRY,
		CRAM_ID_23_STU,
		CRAM_ID_24_PLY1090,
		CRAM_ID_25_PST,
		CRAM_ID_26_EWIN1090,
		CRAM_ID_27_ETRY,
		CRAM_ID_28_EBNG,
		CRAM_ID_29_ERWD,
		CRAM_ID_30_LGI,
		CRAM_ID_31_ERLY,
		CRAM_ID_32_ERWD2,
		CRAM_ID_35_ERWD3,
		CRAM_ID_36_BDC,
		CRAM_ID_37_EBLOT,
		CRAM_ID_38_CLBVS,
		CRAM_ID_39_CLBWL,
		CRAM_ID_40_CLBPT,
		CRAM_ID_41_CLBRW,
		CRAM_ID_42_CLBAT,
		CRAM_ID_43_INFH,
		CRAM_ID_44_RBRWD,
		CRAM_ID_45_MPSTVC,
		CRAM_ID_46_MPENTR,
		CRAM_ID_47_MPTUTF,
		CRAM_ID_48_MPMKRM,
		CRAM_ID_49_MPMTCH,
		CRAM_ID_50_MPEWIN,
		CRAM_ID_56_TEWIN,
		CRAM_ID_57_TETRY,
		CRAM_ID_58_EVENTR,
		CRAM_ID_59_TERWD,
		CRAM_ID_60_MPAUTO,
		CRAM_ID_61_SALESC,
		CRAM_ID_62_SALESU,
		/// <summary>
		/// GETG and SPDG share the 67 in their names but are separate members with consecutive
		/// values, 44 and 45. The same holds for the two 75 names below (50 and 51) and the two 85
		/// names (61 and 62), so each reaches its own case in ServerCramSend.
		/// </summary>
		CRAM_ID_67_GETG,
		CRAM_ID_67_SPDG,
		CRAM_ID_71_ADTRY,
		CRAM_ID_72_ADW,
		CRAM_ID_73_DAU,
		CRAM_ID_74_GETM,
		CRAM_ID_75_SPDM,
		CRAM_ID_75_MDLSENTR,
		CRAM_ID_76_SSTREENTR,
		CRAM_ID_77_EDBUYC,
		CRAM_ID_78_EDSKIP,
		CRAM_ID_79_EDRST,
		CRAM_ID_80_EDCCB,
		CRAM_ID_81_GETCCC,
		CRAM_ID_82_EDGL,
		CRAM_ID_83_ERWD5,
		CRAM_ID_84_USEB,
		CRAM_ID_85_GETB,
		CRAM_ID_85_PCOENTR,
		CRAM_ID_86_USEIT,
		CRAM_ID_87_GETIT,
		CRAM_ID_88_WBF,
		CRAM_ID_89_MMM,
		CRAM_ID_90_MPS,
		CRAM_ID_91_USEDC,
		CRAM_ID_92_DTD,
		CRAM_ID_93_DTS,
		CRAM_ID_94_DTR,
		CRAM_ID_95_TRR,
		CRAM_ID_96_TEXS,
		CRAM_ID_97_EXTRAWIN,
		CRAM_ID_98_ERWD3N,
		CRAM_ID_99_DTP,
		CRAM_ID_100_SBTRY,
		CRAM_ID_101_SBRWD,
		CRAM_ID_102_PHXI,
		CRAM_ID_103_LGLOT,
		CRAM_ID_104_SCNTO,
		CRAM_ID_105_SRBO,
		CRAM_ID_106_PASQ,
		CRAM_ID_107_PTKGT,
		CRAM_ID_108_PTRWG,
		CRAM_ID_109_COP,
		CRAM_ID_110_WINDETAIL,
		CRAM_ID_111_EWINDETAIL,
		CRAM_ID_112_TEWINDETAIL,
		CRAM_ID_113_EXTRAWINDETAIL,
		CRAM_ID_114_BFAIL,
		CRAM_ID_115_MMGR,
		CRAM_ID_117_MMRQ,
		CRAM_ID_118_TFD,
		/// <summary>
		/// One past the last real id: CRAM_ID_118_TFD is 94, so this member is 95. ServerCramSend
		/// refuses any id that is negative or not below this value.
		/// </summary>
		CRAM_ID_MAX,
		/// <summary>
		/// Given -1 explicitly and placed after CRAM_ID_MAX, so it does not move the count above
		/// and always fails the range check in ServerCramSend.
		/// </summary>
		CRAM_ID_INVALID = -1,
	}

	/**
	 * CRAM通信要求用リクエスト
	 */
	public class CRAMRequest {
		/// <summary>
		/// Copied from PostRequest's isSendDAU argument. ServerCramDauSend is the only caller here
		/// that passes true, so only its requests make the worker clear ServerCramDauSending.
		/// </summary>
		public bool _isSendDAU;
		/// <summary>
		/// Request object built by Network.CreateHttpPostAsync. The worker starts it with
		/// GetResponse; Term calls Abort on it if it is still in the queue at shutdown.
		/// </summary>
		public HttpAsync _httpAsync;
		/// <summary>
		/// Set by the worker just before GetResponse. The completion callback subtracts it from the
		/// completion time to log the elapsed seconds.
		/// </summary>
		public DateTime _time;
		/// <summary>
		/// Caller's completion callback, carried over from PostRequest's didEnd. It receives this
		/// request and the formatted result line, and it may be null, in which case the worker
		/// calls nothing.
		/// </summary>
		public Action<CRAMRequest, string> _didEndEvent;

		/// <summary>
		/// Drops only the reference to the completion callback. _httpAsync and the other fields are
		/// left as they are and nothing is aborted.
		/// </summary>
		public void Dispose() {
		    this._didEndEvent = null;
		}
	}

	/** CRAM基本URL */
	private static string BaseCramDauURL {
		get {
			// Read from Network.Instance on every access rather than cached. ServerCramDauSend
			// posts to this address as it is, with no script name appended.
			return Network.Instance.CRAM_DAU_URL;
		}
	}

	/**
	 * 現在の処理を見て通信中であるかどうかを判定する
	 */
	public static bool IsNetworking{
		get{
			// Always returns false; no queue or thread state is inspected.
			return false;
		}
	}

	/**
	 * CRAMがサーバーに送信可能かどうか
	 */
	public static bool IsCramSendable{
		// Two gates, checked before any request is built. The first is the global
		// NetworkSettings.DISABLE_CRAM_SEND switch. The second applies only when
		// REACHABILITY_CHECK is on and consults Unity's Application.internetReachability. With the
		// reachability check off, a device with no network still reports sendable.
		get{
			// サーバーへの送信を殺す設定
			if (NetworkSettings.DISABLE_CRAM_SEND) {
				return false;
			}
			// 電波を掴んでいない場合は送信しない
			if (NetworkSettings.REACHABILITY_CHECK && Application.internetReachability == NetworkReachability.NotReachable) {
				return false;
			}
			
			return true;
		}
	}

	/**
	 * グループによるサーバーの切り替え
	 */
	public static string GetCramBaseURL(int group) {
		// Maps a group number to a base URL. The value assigned here is replaced on every path
		// through the switch below.
		string url = Network.Instance.CRAM_URL;

		switch (group) {
			// Group 1 selects CRAM_URL_2. ServerCramSend sets this group for most of the MP, sale,
			// medal, item and detail records.
			case 1:
				url = Network.Instance.CRAM_URL_2;
				break;
			
			// Group 0 and any other number, for example 2 or -1, fall back to CRAM_URL.
			case 0:
			default:
				url = Network.Instance.CRAM_URL;
				break;
		}

		return url;
	}

	/// <summary>
	/// Only creates the thread object; Start starts it. A request queued between Awake and Start
	/// stays in mRequests with the event signalled, and the worker drains it on its first pass.
	/// </summary>
	private void Awake() {
		mThread = new Thread(_ThreadMain);
	}
	/// <summary>
	/// The flag is set before the thread starts. In the other order, the worker could test
	/// mIsRunning while it is still false and return at once.
	/// </summary>
	private void Start() {
		mIsRunning = true;
		mThread.Start ();
	}
	
	/// <summary>
	/// Entry point for shutdown when Unity destroys the component. It delegates to Term only on the
	/// first call.
	/// </summary>
	private void OnDestroy() {
		JALTAROLog.I("[TERM]@@@ ServerCram OnDestroy: " + this.isTerminating);
		if (isTerminating) {
			return;
		}

		// Set before Term is called, so a second OnDestroy returns early even if the first Term
		// has not finished or has thrown.
		this.isTerminating = true;

		this.Term();
	}

	/// <summary>
	/// Stops the worker and then discards queued work. Each round clears mIsRunning, sets the event
	/// so that a worker blocked in WaitOne wakes and sees the flag, and waits up to 100 ms for the
	/// thread to end.
	/// </summary>
	private void Term() {
		int cnt = 0;
		// The do-while runs its body up to four times: cnt++ < 3 is true for 0, 1 and 2 and false
		// for 3. Shutdown therefore waits at most about 400 ms in Join before falling back to
		// Abort. It breaks out as soon as the thread is no longer alive.
		do {
			this.mIsRunning = false;
			this.mRequestsNotify.Set();
			this.mThread.Join(100);
			if (!this.mThread.IsAlive) {
				break;
			}
		} while (cnt ++ < 3);

		// A thread still alive after the waits is aborted, for example one that is still inside a
		// pass of its loop.
		if (this.mThread.IsAlive) {
			this.mThread.Abort();
		}
		
		// Requests still in the queue were never started by the worker. Each one gets Abort on its
		// HttpAsync, and the queue is cleared in the same locked block, so an enqueue from a
		// creation callback waits until the sweep is done.
		lock(this.mRequestsLock) {
			foreach(var r in this.mRequests) {
				r._httpAsync.Abort();
			}
			this.mRequests.Clear();
		}
	}

	/**
	 * ワーカースレッドメイン
	 */
	private int GetRequestsWaitTimeMillis() {
		// Timeout for the worker's WaitOne. -1 equals Timeout.Infinite, so the worker sleeps until
		// the event is set instead of waking on a timer.
		return -1;
	}
	/// <summary>
	/// Worker loop. Each pass blocks on mRequestsNotify, resets it, drains mRequests one request at
	/// a time until a dequeue finds it empty, and then waits again. Clearing mIsRunning and setting
	/// the event, as Term does, ends the loop after the current pass.
	/// </summary>
	private void _ThreadMain() {
		while (mIsRunning) {
			dbg ("CRAM Request Queue - START");
			// An exception anywhere in a pass is caught and dropped. The outer loop then waits
			// again, and requests still queued are handled after the next signal.
			try {
				mRequestsNotify.WaitOne (GetRequestsWaitTimeMillis ());
				// The reset comes before the drain, not after it. A producer that enqueues and
				// sets the event during the drain either has its request picked up by this drain
				// or leaves the event signalled, so the next WaitOne returns at once. Resetting
				// after the drain could erase that signal and leave the request waiting for an
				// unrelated later post.
				mRequestsNotify.Reset();
				dbg ("CRAM Request Queue - PROCESS");
				
				CRAMRequest req = null;
				// Takes one request at a time and stops on the first pass that finds the queue
				// empty. A request added during the drain is therefore picked up in the same pass.
				do {
					req = null;
					dbg ("CRAM Request Queue - REQUEST 0");
					// The lock covers only the count check and the dequeue. The request is started
					// outside the lock, so producers can enqueue while GetResponse is running.
					lock(mRequestsLock) {
						if (mRequests.Count > 0) {
							req = mRequests.Dequeue();
						}
					}
					
					dbg ("CRAM Request Queue - REQUEST 1");
					if (req != null) {
						dbg (string.Format("@@@CRAM Request({0})={1}", req._httpAsync.SeqNo, req._httpAsync.Request.RequestUri));
						// Start stamp for the elapsed figure in the completion line. It is local
						// time, but only the difference between two readings is used.
						req._time = DateTime.Now;
						
						// Passes the request as user data, so the completion callback recovers it
						// through httpAsync.UserData.
						req._httpAsync.GetResponse((httpAsync) => {
							// The as cast gives null if the user data is not a CRAMRequest, and
							// then nothing is logged or reported for this completion.
							CRAMRequest cram = httpAsync.UserData as CRAMRequest;
							if (cram != null) {
								// Result line built from the sequence number, result, request URI
								// and elapsed seconds to three decimals. An elapsed 1234 ms is
								// divided by 1000 and printed as 1.234, or 1,234 under a culture
								// that writes decimals with a comma. The same text is logged and
								// handed to didEnd.
								string message = string.Format("@@@CRAM Result({0})={1}    {2} ({3}sec)", cram._httpAsync.SeqNo, cram._httpAsync.Result, cram._httpAsync.Request.RequestUri,((DateTime.Now - cram._time).TotalMilliseconds / 1000).ToString("0.000"));
								log(message);
								if (cram._didEndEvent != null) {
									// Called only when the request carried a callback. It receives
									// the request and the same text that was just logged.
									cram._didEndEvent (cram, message);
								}
								req.Dispose ();
							}
						}, req);
						dbg (string.Format("@@@CRAM End({0})", req._httpAsync.SeqNo));

						// DAU通信完了
						if (req._isSendDAU) {
							// Clears the DAU guard right after GetResponse returns for a request
							// marked _isSendDAU, so ServerCramDauSend accepts a new send from then
							// on.
							ServerCramDauSending = false;
						}
					}
					else {
						dbg ("CRAM Request Queue - EMPTY");
					}
					dbg ("CRAM Request Queue - REQUEST 2");
				} while (req != null);
			}
			catch (Exception e) {
			}
			dbg ("CRAM Request Queue - E N D");
		}
	}

	/// <summary>
	/// Queues one POST. It refuses when POST_MAX requests are already waiting; otherwise it asks
	/// Network.CreateHttpPostAsync to build the request and returns that call's result. Only
	/// requests still in the queue count toward the cap; one the worker has already dequeued does
	/// not.
	/// </summary>
	private bool PostRequest(bool isSendDAU, string url, ref Dictionary<string,object> p, Action<CRAMRequest, string> didEnd = null) {
		int requestCnt = 0;
		lock(this.mRequestsLock) {
			requestCnt = this.mRequests.Count;
		}
		// With POST_MAX at 10, the eleventh request while ten are waiting logs a warning and
		// returns false. The record is dropped and nothing retries it. The count is a snapshot
		// taken under the lock, while the matching enqueue happens later in the callback.
		if (requestCnt >= ServerCram.POST_MAX) {
			JALTAROLog.W("CRAM Requests are overflow! " + requestCnt);
			return false;
		}

		// The request is enqueued only inside the creation callback. Whether that happens, and
		// when, depends on CreateHttpPostAsync. The didEnd parameter is copied into the new
		// request here, so the worker invokes it when the request completes.
		bool ret = Network.CreateHttpPostAsync(url, ref p, ServerCram.Timeout, (HttpAsync httpAsync) => {
			// isSendDAU is captured in the same way as didEnd, so each queued request keeps the
			// flag of the PostRequest call that created it.
			CRAMRequest req = new CRAMRequest();
			req._isSendDAU = isSendDAU;
			req._httpAsync = httpAsync;
			req._didEndEvent = didEnd;
			lock(mRequestsLock) {
				mRequests.Enqueue(req);
			}
			// Signalled after the lock is released and after the request is already in the queue,
			// so a worker woken by this Set finds the request.
			mRequestsNotify.Set();
		}, false, false);

		// The result comes from CreateHttpPostAsync. A false from the cap check above means
		// nothing was built at all.
		return ret;
	}
#endregion




#region METHODS
	/// <summary>
	/// Sends the daily-activity record with its own base URL and its own common parameters. It
	/// returns false, without queueing, when sending is disabled or unreachable, or while
	/// ServerCramDauSending is true.
	/// </summary>
	public static bool ServerCramDauSend(int intervalDay, Action<CRAMRequest, string> didEnd = null) {
		if (!IsCramSendable) {
			return false;
		}

		if (ServerCramDauSending) {
			return false;
		}

		StringBuilder url = new StringBuilder();
		url.Append(ServerCram.BaseCramDauURL);

		Dictionary<string, object> p = new Dictionary<string, object>();
		// Common DAU fields come from Network.GetCRAMDAUCommonParams first. intervalDay is written
		// afterwards, so it replaces any intervalDay key already in that set. It is kept as a
		// boxed int instead of the text that ServerCramSend produces.
		Network.GetCRAMDAUCommonParams(ref p);
		p["intervalDay"] = intervalDay;

		bool ret = false;
		try {
			// This is the only call in the class that passes isSendDAU as true, which is what lets
			// the worker clear ServerCramDauSending for it. Any exception, such as a failed
			// Instance lookup, is logged and turned into false.
			ret = ServerCram.Instance.PostRequest (true, url.ToString (), ref p, didEnd);
		}
		catch (Exception e) {
			JALTAROLog.E("ServerCramDauSend request error.", e);
			ret = false;
		}
		return(ret);
	}

	/**
	 * PurchaseIAPによって得られた情報をサーバに送信する
	 */
	public static bool ServerSetPurchace(IPurchaseInfo info, long time, bool isDebug = false){
		// Shorter overload that records a normal purchase by passing restore as false; isDebug is
		// passed through unchanged.
		return ServerSetPurchace(info, time, false, isDebug);
	}
	/// <summary>
	/// Posts a purchase record to the malta_iap.php endpoint under Server.NortetoURL. This goes
	/// through the same bounded queue as the CRAM records, but uses a different host and a
	/// different parameter set.
	/// </summary>
	public static bool ServerSetPurchace(IPurchaseInfo info, long time, bool restore, bool isDebug){
		// Builds the purchase record here instead of through ServerCramSend. The URL is
		// GetCramBaseURL(0) followed by malta_iap.php, and the fields come from device
		// information, Network.Instance and the purchase info. It shares only the sendable check
		// and PostRequest's queue with the other records.
		if (!IsCramSendable) {
			return false;
		}

		StringBuilder url = new StringBuilder();
		url.Append(GetCramBaseURL(0));
		url.Append("malta_iap.php");
		Dictionary<string, object> p = new Dictionary<string, object>();

		// Device and connection details are read into locals once, before the dictionary is
		// filled.
		string device = Network.DeviceModel;
		string osver = SystemInfo.operatingSystem;
		int mem = SystemInfo.systemMemorySize;
		int ic = Network.InternetConnectionMode;
		string gdv = Network.GraphicsDeviceSpec;

		// Player figures are cast to int here and later sent as decimal text by string
		// concatenation, so a level of 37 goes out as "37".
		int level = (int)Network.Instance.Level;
		int master_currency = (int)Network.Instance.MasterCurrency;
		int secondary_currency = (int)Network.Instance.SecondaryCurrency;
		int experience = (int)Network.Instance.Experience;

		p["udid"]    = Network.Instance.UUID;
		p["appname"] = Network.Instance.AppName;
		p["appver"]  = Network.Instance.AppVer;
		p["cn"]      = Network.Instance.COUNTRY_CODE;
		p["uuid"]    = "0";
		p["hiveid"]  = Network.Instance.InitialHiveId;
		// In debug sends with a non-empty InitialHiveId, the value is replaced by its last three
		// decimal digits as an int: "123456" becomes 456 and "7" stays 7. A negative "-1234" gives
		// -234, because the C# % operator keeps the sign of the dividend. int.Parse runs before
		// the try below, so a non-numeric or out-of-range id throws to the caller.
		if (isDebug && !string.IsNullOrEmpty(Network.Instance.InitialHiveId)) {
			p["hiveid"]  = int.Parse(Network.Instance.InitialHiveId) % 1000;
		}
		// now_hiveid carries the current HiveId, sent alongside the initial id above and not
		// affected by the debug change.
		p["now_hiveid"] = Network.Instance.HiveId;
		p["supportid"] = Network.SupportID;
		p["guid"]    = Network.RegisteredGUID;
		p["lvl"]     = ("" + level);
		p["mc"]      = ("" + master_currency);
		p["sc"]      = ("" + secondary_currency);
		p["xp"]      = ("" + experience);
		p["fbid"]    = Network.Instance.Fbid;
		p["gcid"]    = Network.Instance.Gcid;
		p["gpid"]    = Network.Instance.Gpid;
		p["iapid"]   = info.IAPNo;
		// The test prefix is searched for anywhere in the order id, not only at its start; a match
		// replaces the id with one from Server.GenerateSandboxOderID. info and info.OrderID must
		// be non-null, because both are used before the try block.
		if(info.OrderID.IndexOf(Def.Purchase.AndroidTestOrederIDPrefix)>=0){
			p["orderid"] = Server.GenerateSandboxOderID();
		}
		else{
			p["orderid"] = info.OrderID;
		}
		p["developerPayload"] = "0"; //fix2013/09/06 - 海外非公開境界 iOS Client should send 0
		// pt carries the caller's time value unchanged, as decimal text.
		p["pt"]      = ("" + time);
		p["rt"]      = ("" + (restore?1:99));
		p["device"]	 = device;
		p["osver"]	 = osver;
		p["mem"]	 = ("" + mem);
		p["gdv"]	 = gdv;
		// ic is stored as a boxed int, while lvl, mc, sc, xp, pt, rt and mem were turned into
		// strings above. The dictionary holds objects, so both kinds are accepted.
		p["ic"]		 = ic;
		p["IM"]		 = JALTAROUnity.getIMEI ();
		// dateKey is the device's local date as eight digits, year first, so a purchase just after
		// local midnight carries the new day.
		p["dateKey"] = DateTime.Now.ToString ("yyyyMMdd");
		
		bool ret = false;
		try {
			// isSendDAU is false and no completion callback is passed, so the worker only logs the
			// result of this post.
			ret = ServerCram.Instance.PostRequest (false, url.ToString (), ref p);
		}
		catch (Exception e) {
			JALTAROLog.E("ServerSetPurchace request error.", e);
			ret = false;
		}
		return(ret);
	}

	/** CRAM_ID_1_TUT チュートリアル状態 */
	public static bool TutorialState(int status, int cur_stage, int tut_v, Action<CRAMRequest,string> didEnd = null) {
		// This wrapper and those below only forward their arguments. The id picks a case in
		// ServerCramSend, and the other parameters travel in declaration order as a params object
		// array, so status, cur_stage and tut_v become args[0], args[1] and args[2]. Reordering
		// parameters here without changing the case files values under the wrong keys with no
		// compile error. The result is false whenever nothing was queued.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_1_TUT, didEnd, status, cur_stage, tut_v);
		return ret;
	}
	/** CRAM_ID_8_SLI SNSログイン */
	public static bool SNSLogin(int type, string snsid, Action<CRAMRequest,string> didEnd = null) {
		// type is boxed into args[0] and snsid into args[1]. snsid is the only value here that can
		// be null, and ServerCramSend sends a null as an empty field. The record goes to CRAM_URL
		// (group 0).
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_8_SLI, didEnd, type, snsid);
		return ret;
	}
	/** CRAM_ID_10_SFR SNSフレンド追加 */
	public static bool SNSFriendAdd(int type, int num, Action<CRAMRequest,string> didEnd = null) {
		// Two ints, type and num, both converted to decimal text; a num of 3 is posted as "3".
		// Group 0, so the base is CRAM_URL.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_10_SFR, didEnd, type, num);
		return ret;
	}
	/** CRAM_ID_11_SPT SNS投稿 */
	public static bool SNSPost(int type, Action<CRAMRequest,string> didEnd = null) {
		// A single value, so the case reads only args[0]; the params call builds a one-element
		// array around the boxed int.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_11_SPT, didEnd, type);
		return ret;
	}
	/** CRAM_ID_12_SIV SNS招待 */
	public static bool SNSInvite(int type, Action<CRAMRequest,string> didEnd = null) {
		// Same one-field shape as SNSPost but under its own id, so the record reaches a different
		// script on the same group 0 base URL.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_12_SIV, didEnd, type);
		return ret;
	}
	/** CRAM_ID_13_GSH ゲストハートの送信 */
	public static bool SendHeart(int cur_time, string to_uuid, string to_hiveid, int amount, int last_time, int cur_stage, int heart, int stars, Action<CRAMRequest,string> didEnd = null) {
		// Eight values for CRAM_ID_13_GSH. to_uuid and to_hiveid are strings and may be null, and
		// the case turns a null into an empty field. cur_time and last_time are ints, so they are
		// posted exactly as the caller computed them.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_13_GSH, didEnd, cur_time, to_uuid, to_hiveid, amount, last_time, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_18_CUS チートユーザーサマリ */
	public static bool CheatUserSum(Action<CRAMRequest,string> didEnd = null) {
		// No record values: ServerCramSend receives an empty args array and its case reads none of
		// it, so the post carries only the fields from Network.GetCRAMCommonParams.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_18_CUS, didEnd);
		return ret;
	}
	/** CRAM_ID_19_CUT チートユーザー詳細 */
	public static bool CheatUserSut(long remote_time, long cur_time, long local_time, long future_time, int cause, Action<CRAMRequest,string> didEnd = null) {
		// The four time values are longs, so values beyond the int range are posted in full as
		// decimal text. cause follows as args[4].
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_19_CUT, didEnd, remote_time, cur_time, local_time, future_time, cause);
		return ret;
	}
	/** CRAM_ID_20_CUU チートユーザー属性 */
	public static bool CheatUserCuu(Action<CRAMRequest,string> didEnd = null) {
		// Like CheatUserSum, this posts only the common parameters, but to a different script
		// chosen by its own id.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_20_CUU, didEnd);
		return ret;
	}
	/** CRAM_ID_21_WIN1090 プレイ結果(勝) */
	public static bool WinRate(int tgt_stage, int evt_id, int tgt_fmt, int tgt_rev, string tgt_seg, string tgt_mode, int won, int map_no, int score, int gotstars, int pmoves, int ptime, int pcnt, int max_combo, int heart, int map_stars, int stars, string use_boost, int present0, int present1, int last_login, int game_start, int first_purchase, long startup_count, long play_count, long total_win, long total_lose, float win_rate, long purchase_count, long total_time, int partner, int drops_num, string result_type, Action<CRAMRequest,string> didEnd = null) {
		// Thirty-three values, a length matched only by TrialWinRate; the case reads args[0]
		// through args[32] in exactly this order. win_rate is a float, so its text follows the
		// current culture's decimal separator. tgt_seg, tgt_mode, use_boost and result_type are
		// strings and may be null.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_21_WIN1090, didEnd, tgt_stage, evt_id, tgt_fmt, tgt_rev, tgt_seg, tgt_mode, won, map_no, score, gotstars, pmoves, ptime, pcnt, max_combo, heart, map_stars, stars, use_boost, present0, present1, last_login, game_start, first_purchase, startup_count, play_count, total_win, total_lose, win_rate, purchase_count, total_time, partner, drops_num, result_type);
		return ret;
	}
	/** CRAM_ID_22_TRY チャレンジ */
	public static bool PlayStage(int tgt_stage, int play_time, int last_stage, int last_time, int sts_count, int sts_time, int cur_stage, int heart, int stars, Action<CRAMRequest,string> didEnd = null) {
		// Nine ints in the order the TRY case expects. Nothing is validated, so zero or negative
		// values are posted as given. Group 0.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_22_TRY, didEnd, tgt_stage, play_time, last_stage, last_time, sts_count, sts_time, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_23_STU ゲーム起動 */
	public static bool StartupGame(long cur_time, long startup_count, long play_count, long total_win, long total_lose, float win_rate, long purchase_count, long total_time, int ic, Action<CRAMRequest,string> didEnd = null) {
		// Longs, one float and an int. The float win_rate goes through float.ToString, so 0.5 is
		// "0.5" under a culture that uses a period and "0,5" where a comma is the decimal
		// separator.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_23_STU, didEnd, cur_time, startup_count, play_count, total_win, total_lose, win_rate, purchase_count, total_time, ic);
		return ret;
	}
	/** CRAM_ID_24_PLY1090 ゲームプレイ */
	public static bool PlayGame(long cur_time, long startup_count, long play_count, string ptn, int now_ptn, string boost, long total_win, long total_lose, float win_rate, long purchase_count, long total_time, int ic, Action<CRAMRequest,string> didEnd = null) {
		// Twelve values. ptn and boost are strings, and now_ptn sits between them at args[4], so
		// the argument order must match the PLY1090 case exactly.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_24_PLY1090, didEnd, cur_time, startup_count, play_count, ptn, now_ptn, boost, total_win, total_lose, win_rate, purchase_count, total_time, ic);
		return ret;
	}
	/** CRAM_ID_25_PST プレイ時間記録 */
	public static bool PlayTime(long st, long et, long pst, string ou, string ot, int ic, int ad, Action<CRAMRequest,string> didEnd = null) {
		// Seven values posted as st, et, pst, ou, ot, ic and ad. The three times are longs; ou and
		// ot are strings that may be null.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_25_PST, didEnd, st, et, pst, ou, ot, ic, ad);
		return ret;
	}
	/** CRAM_ID_26_EWIN1090 イベントプレイ結果 */
	public static bool EventWinRate(int tgt_stage, int evt_id, int tgt_fmt, int tgt_rev, string tgt_seg, string tgt_mode, int won, int map_no, int score, int gotstars, int pmoves, int ptime, int pcnt, int max_combo, int heart, int map_stars, int stars, string use_boost, int present2, int last_login, int game_start, int first_purchase, long startup_count, long play_count, long total_win, long total_lose, float win_rate, long purchase_count, long total_time, int partner, int drops_num, string result_type, Action<CRAMRequest,string> didEnd = null) {
		// Thirty-two values: WinRate's list with present0 and present1 replaced by a single
		// present2. From last_login onward, each value sits one index lower than in WinRate. A
		// call copied from WinRate without removing an argument shifts every later field by one.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_26_EWIN1090, didEnd, tgt_stage, evt_id, tgt_fmt, tgt_rev, tgt_seg, tgt_mode, won, map_no, score, gotstars, pmoves, ptime, pcnt, max_combo, heart, map_stars, stars, use_boost, present2, last_login, game_start, first_purchase, startup_count, play_count, total_win, total_lose, win_rate, purchase_count, total_time, partner, drops_num, result_type);
		return ret;
	}
	/** CRAM_ID_27_ETRY イベントチャレンジ */
	public static bool EventPlayStage(int tgt_stage, int evt_id, int play_time, int last_stage, int last_time, int sts_count, int sts_time, int cur_stage, int heart, int stars, Action<CRAMRequest,string> didEnd = null) {
		// PlayStage's fields with evt_id inserted as args[1], giving ten ints for the ETRY case on
		// CRAM_URL.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_27_ETRY, didEnd, tgt_stage, evt_id, play_time, last_stage, last_time, sts_count, sts_time, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_28_EBNG イベントビンゴ */
	public static bool EventBingo(int tgt_stage, int evt_id, int map_no, int bng_no, int evt_bng, int evt_stars, int cur_stage, int heart, int stars, Action<CRAMRequest,string> didEnd = null) {
		// Nine ints for the EBNG case. map_no and bng_no are args[2] and args[3], ahead of the
		// running totals.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_28_EBNG, didEnd, tgt_stage, evt_id, map_no, bng_no, evt_bng, evt_stars, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_29_ERWD イベント報酬 */
	public static bool EventReward(int tgt_stage, int evt_id, int map_no, int rwd_kind, int rwd_id, int evt_bng, int evt_stars, int cur_stage, int heart, int stars, Action<CRAMRequest,string> didEnd = null) {
		// Ten ints. rwd_kind and rwd_id go out as args[3] and args[4], followed by evt_bng and
		// evt_stars.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_29_ERWD, didEnd, tgt_stage, evt_id, map_no, rwd_kind, rwd_id, evt_bng, evt_stars, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_30_LGI ロストギフトアイテム */
	public static bool LostGiftItem(int gift_kind, int item_kind, int item_id, int amount, string fromuuid, string fromname, int got_time, int cur_stage, int heart, int stars, Action<CRAMRequest,string> didEnd = null) {
		// Ten values. fromuuid and fromname are strings and may be null; the other eight are ints.
		// Group 0.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_30_LGI, didEnd, gift_kind, item_kind, item_id, amount, fromuuid, fromname, got_time, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_31_ERLY イベントラリー */
	public static bool EventRally(int tgt_stage, int evt_id, int evt_rally, int map_no, int key_num, int cur_stage, int heart, int stars, Action<CRAMRequest,string> didEnd = null) {
		// Eight ints, with evt_rally before map_no; the ERLY case reads them in that order.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_31_ERLY, didEnd, tgt_stage, evt_id, evt_rally, map_no, key_num, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_32_ERWD2 イベント報酬2 */
	public static bool EventReward2(int tgt_stage, int evt_id, int evt_rally, int map_no, int rwd_kind, int rwd_id, int evt_stars, int cur_stage, int heart, int stars, Action<CRAMRequest,string> didEnd = null) {
		// Ten ints. rwd_kind is an int here and is converted to text like every other argument.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_32_ERWD2, didEnd, tgt_stage, evt_id, evt_rally, map_no, rwd_kind, rwd_id, evt_stars, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_35_ERWD3 イベント報酬3 */
	public static bool EventReward3(int evt_id, int map_no, int treasure_no, int rwd_kind, int rwd_id, int evt_stars, int cur_stage, int heart, int stars, Action<CRAMRequest,string> didEnd = null) {
		// Nine ints without tgt_stage, so evt_id is args[0] and treasure_no is args[2].
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_35_ERWD3, didEnd, evt_id, map_no, treasure_no, rwd_kind, rwd_id, evt_stars, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_36_BDC バックアップダイアログ時 */
	public static bool BackupDataConfirm(int reason, int select_item, string path, int size, int local_ver, int local_lvl, int remote_ver, int remote_lvl, int cur_stage, int heart, int stars, Action<CRAMRequest, string> didEnd = null) {
		// Eleven values. path is the only string and may be null; size is an int, so it cannot
		// exceed int.MaxValue.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_36_BDC, didEnd, reason, select_item, path, size, local_ver, local_lvl, remote_ver, remote_lvl, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_37_EBLOT イベントビンゴ抽選 */
	public static bool EventBingoLottery(int evt_id, int map_no, int old_stg, int new_stg, int use_heart, int evt_bng, int evt_stars, int cur_stage, int heart, int stars, Action<CRAMRequest, string> didEnd = null) {
		// Ten ints; old_stg and new_stg go out side by side as args[2] and args[3], followed by
		// use_heart.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_37_EBLOT, didEnd, evt_id, map_no, old_stg, new_stg, use_heart, evt_bng, evt_stars, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_38_CLBVS コラボストーリー詳細 */
	public static bool CollaboViewStory(int evt_id, int map_no, int collabo_id, int story_no, int treasure_no, int charm_no, int evt_stars, int cur_stage, int heart, int stars, Action<CRAMRequest, string> didEnd = null) {
		// Ten ints in the same order as CollaboWebLink. Only the id differs, so the two records
		// reach different scripts with the same fields.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_38_CLBVS, didEnd, evt_id, map_no, collabo_id, story_no, treasure_no, charm_no, evt_stars, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_39_CLBWL コラボHPリンク */
	public static bool CollaboWebLink(int evt_id, int map_no, int collabo_id, int story_no, int treasure_no, int charm_no, int evt_stars, int cur_stage, int heart, int stars, Action<CRAMRequest, string> didEnd = null) {
		// Same ten values as CollaboViewStory, posted under the CLBWL script.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_39_CLBWL, didEnd, evt_id, map_no, collabo_id, story_no, treasure_no, charm_no, evt_stars, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_40_CLBPT コラボフレーム */
	public static bool CollaboPost(int evt_id, int map_no, int place, int type, int story_no, int evt_stars, int cur_stage, int heart, int stars, Action<CRAMRequest, string> didEnd = null) {
		// Nine ints. place and type occupy args[2] and args[3], the positions where the collabo
		// records above carry collabo_id and story_no.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_40_CLBPT, didEnd, evt_id, map_no, place, type, story_no, evt_stars, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_41_CLBRW コラボチャームet報酬取得 */
	public static bool CollaboReward(int evt_id, int collabo_id, int rwd_kind, int evt_stars, int cur_stage, int heart, int stars, Action<CRAMRequest, string> didEnd = null) {
		// Seven ints, starting with evt_id and collabo_id. rwd_kind is args[2].
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_41_CLBRW, didEnd, evt_id, collabo_id, rwd_kind, evt_stars, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_42_CLBAT コラボやることリスト */
	public static bool CollaboAchievToDo(int evt_id, int todo_id, int evt_stars, int cur_stage, int heart, int stars, Action<CRAMRequest, string> didEnd = null) {
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_42_CLBAT, didEnd, evt_id, todo_id, evt_stars, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_43_INFH ハート無制限の結果記録 */
	public static bool InfiniteHeartEnd(int playcount, int win, int lose, float win_rate, int duration, int cur_stage, int heart, int stars, Action<CRAMRequest, string> didEnd = null) {
		// Eight values. win_rate is a float and is posted as culture-formatted text; the rest are
		// ints.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_43_INFH, didEnd, playcount, win, lose, win_rate, duration, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_44_RBRWD 業務用ロードブロック報酬ゲット */
	public static bool RoadBlockRewardRecieve(int tgt_stage, int reward_Index, int open_dialog_count, int cur_stage, int heart, int stars, Action<CRAMRequest, string> didEnd = null) {
		// Six ints for the RBRWD case. This is the last record on group 0 before the group 1 run
		// that starts with MPBuyStVGuard.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_44_RBRWD, didEnd, tgt_stage, reward_Index, open_dialog_count, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_45_MPSTVC StarVIP購入 */
	public static bool MPBuyStVGuard(int tgt_stage, int evt_id, int cost, int stv_cnt, int mp_pt, int is_mst, int member_cnt, string rank, string member, string boost, string friend, int status, int heart, int stars, Action<CRAMRequest, string> didEnd = null) {
		// Fourteen values, and the first wrapper whose case posts to CRAM_URL_2 (group 1). rank,
		// member, boost and friend are strings and may be null.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_45_MPSTVC, didEnd, tgt_stage, evt_id, cost, stv_cnt, mp_pt, is_mst, member_cnt, rank, member, boost, friend, status, heart, stars);
		return ret;
	}
	/** CRAM_ID_46_MPENTR みんなで進めるイベントに入る */
	public static bool MPEnterEvent(int evt_id, int entr_cnt, int mp_pt, int cur_stage, int heart, int stars, Action<CRAMRequest, string> didEnd = null) {
		// Six ints on the group 1 base URL; evt_id and entr_cnt come first.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_46_MPENTR, didEnd, evt_id, entr_cnt, mp_pt, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_47_MPTUTF みんなで進めるイベントのチュートリアル完了時 */
	public static bool MPTutorialFinish(int tgt_stage, int evt_id, string nickname, int ws_color, float lng, float lat, float rad, int got_pt, int mp_pt, int status, int skip, int heart, int stars, Action<CRAMRequest, string> didEnd = null) {
		// Thirteen values. nickname may be null, and lng, lat and rad are floats whose text
		// follows the current culture.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_47_MPTUTF, didEnd, tgt_stage, evt_id, nickname, ws_color, lng, lat, rad, got_pt, mp_pt, status, skip, heart, stars);
		return ret;
	}
	/** CRAM_ID_48_MPMKRM 部屋作成 */
	public static bool MPMakeRoom(int tgt_stage, int evt_id, string nickname, int ws_color, float lng, float lat, float rad, int mp_pt, int cur_stage, int heart, int stars, Action<CRAMRequest, string> didEnd = null) {
		// Eleven values whose first seven match MPTutorialFinish; mp_pt follows rad.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_48_MPMKRM, didEnd, tgt_stage, evt_id, nickname, ws_color, lng, lat, rad, mp_pt, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_49_MPMTCH マッチする */
	public static bool MPMatchMake(int tgt_stage, int evt_id, string nickname, int ws_color, float lng, float lat, float rad, int mp_pt, int pcnt, int member_cnt, string member, string boost, string friend, int match_type, string match_cond, int match_cond_own, int match_sum, int heart, int stars, Action<CRAMRequest, string> didEnd = null) {
		// Nineteen values: five strings (nickname, member, boost, friend and match_cond), three
		// floats, and ints for the rest. The case reads args[0] to args[18].
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_49_MPMTCH, didEnd, tgt_stage, evt_id, nickname, ws_color, lng, lat, rad, mp_pt, pcnt, member_cnt, member, boost, friend, match_type, match_cond, match_cond_own, match_sum, heart, stars);
		return ret;
	}
	/** CRAM_ID_50_MPEWIN みんなで進めるイベントプレイ結果 */
	public static bool MPEventWinRate(int tgt_stage, int evt_id, int fin, int ach, float lng, float lat, float rad, int got_pt, int mp_pcnt, string mp_rate, float win_rate, int mp_pt, int pcnt, int is_mst, int member_cnt, string rank, string member, string boost, string friend, int join_type, int stv_cnt, int heart, int stars, Action<CRAMRequest, string> didEnd = null) {
		// Twenty-three values. mp_rate is a string and win_rate a float, posted next to each other
		// as args[9] and args[10]. join_type is an int here and is sent as its decimal text.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_50_MPEWIN, didEnd, tgt_stage, evt_id, fin, ach, lng, lat, rad, got_pt, mp_pcnt, mp_rate, win_rate, mp_pt, pcnt, is_mst, member_cnt, rank, member, boost, friend, join_type, stv_cnt, heart, stars);
		return ret;
	}
	/** CRAM_ID_56_TEWIN トライアルイベントプレイ結果 */
	public static bool TrialWinRate(int tgt_stage, int evt_id, int tgt_fmt, int tgt_rev, string tgt_seg, string tgt_mode, int won, int try_cnt, int lap_num, int te_pcnt, int score, int gotstars, int pmoves, int ptime, int pcnt, int max_combo, int heart, int stars, string use_boost, int last_login, int game_start, int first_purchase, long startup_count, long play_count, long total_win, long total_lose, float win_rate, long purchase_count, long total_time, int partner, int drops_num, int intervalDay, string result_type, Action<CRAMRequest,string> didEnd = null) {
		// Thirty-three values: WinRate's list without map_no, map_stars, present0 and present1,
		// plus try_cnt, lap_num, te_pcnt and intervalDay. intervalDay is args[31], just before
		// result_type. Group 1.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_56_TEWIN, didEnd, tgt_stage, evt_id, tgt_fmt, tgt_rev, tgt_seg, tgt_mode, won, try_cnt, lap_num, te_pcnt, score, gotstars, pmoves, ptime, pcnt, max_combo, heart, stars, use_boost, last_login, game_start, first_purchase, startup_count, play_count, total_win, total_lose, win_rate, purchase_count, total_time, partner, drops_num, intervalDay, result_type);
		return ret;
	}
	/** CRAM_ID_57_TETRY トライアルイベントチャレンジ */
	public static bool TrialPlayStage(int tgt_stage, int evt_id, int try_cnt, int te_pcnt, int play_time, int last_stage, int last_time, int sts_count, int sts_time, int cur_stage, int heart, int stars, Action<CRAMRequest,string> didEnd = null) {
		// Twelve ints: EventPlayStage's fields with try_cnt and te_pcnt inserted after evt_id.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_57_TETRY, didEnd, tgt_stage, evt_id, try_cnt, te_pcnt, play_time, last_stage, last_time, sts_count, sts_time, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_58_EVENTR イベント開始時 */
	public static bool EventEnter(int evt_id, int entr_cnt, int route, int last_buy_kind, int last_buy_id, long delay, long iapcount, int cur_stage, int heart, int stars, Action<CRAMRequest,string> didEnd = null) {
		// Ten values. delay and iapcount are longs and are posted without truncation.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_58_EVENTR, didEnd, evt_id, entr_cnt, route, last_buy_kind, last_buy_id, delay, iapcount, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_59_TERWD トライアル報酬ゲット */
	public static bool TrialEventReward(int evt_id, int rwd_id, int try_cnt, int te_pcnt, int cur_stage, int heart, int stars, Action<CRAMRequest,string> didEnd = null) {
		// Seven ints on the group 1 base URL; rwd_id is args[1].
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_59_TERWD, didEnd, evt_id, rwd_id, try_cnt, te_pcnt, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_60_MPAUTO みんなで進めるイベント自動マッチング結果 */
	public static bool MPAutoJoinRoom(int tgt_stage, int evt_id, string nickname, int ws_color, int result, float ave_pt, int mp_pt, Action<CRAMRequest,string> didEnd = null) {
		// Seven values. ave_pt is a float, and nickname is a string that may be null.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_60_MPAUTO, didEnd, tgt_stage, evt_id, nickname, ws_color, result, ave_pt, mp_pt);
		return ret;
	}
	/** CRAM_ID_61_SALESC 期間限定セール */
	public static bool SpecialChanceSale(int evt_id, int play_cnt, int seg, long iapvol, long iapcount, int result, long all_iapvol, long all_iapcount, int first_iaptime, int use_before_boost, int use_play_boost, int kind, int amount, int cur_stage, int heart, int stars, Action<CRAMRequest, string> didEnd = null) {
		// Sixteen values. iapvol, iapcount, all_iapvol and all_iapcount are longs; the rest are
		// ints.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_61_SALESC, didEnd, evt_id, play_cnt, seg, iapvol, iapcount, result, all_iapvol, all_iapcount, first_iaptime, use_before_boost, use_play_boost, kind, amount, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_62_SALESU ステップアップ購入 */
	public static bool StepUpSale(int evt_id, int step, int count, int enter, int seg, long iapvol, long iapcount, int result, long all_iapvol, long all_iapcount, int first_iaptime, int last_evt_id, int cur_stage, int heart, int stars, Action<CRAMRequest, string> didEnd = null) {
		// Fifteen values. step, count and enter follow evt_id, then the same sales figures as
		// SpecialChanceSale, with last_evt_id in place of the booster counts.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_62_SALESU, didEnd, evt_id, step, count, enter, seg, iapvol, iapcount, result, all_iapvol, all_iapcount, first_iaptime, last_evt_id, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_67_GETG 金貨入手 */
	public static bool GetGem(int kind, int iapid, string campeign_id, int get_mc, int get_sc, int evt_id, int last_evt_id, int cur_stage, int tgt_seg, int purchase_amount, int arppu, int t_purchase_amount, int m_tgt_seg, int m_purchase_amount, int pco, Action<CRAMRequest, string> didEnd = null) {
		// Fifteen values. campeign_id is the only string and may be null; pco is the last value,
		// args[14].
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_67_GETG, didEnd, kind, iapid, campeign_id, get_mc, get_sc, evt_id, last_evt_id, cur_stage, tgt_seg, purchase_amount, arppu, t_purchase_amount, m_tgt_seg, m_purchase_amount, pco);
		return ret;
	}
	/** CRAM_ID_67_SPDG 金貨消費 */
	public static bool SpendGem(int kind, int use_mc, int use_sc, int evt_id, int last_evt_id, int cur_stage, int tgt_seg, int purchase_amount, int arppu, int t_purchase_amount, int m_tgt_seg, int m_purchase_amount, Action<CRAMRequest, string> didEnd = null) {
		// Twelve ints; like GetGem, but with use_mc and use_sc in place of iapid, campeign_id and
		// the amounts received, and without pco.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_67_SPDG, didEnd, kind, use_mc, use_sc, evt_id, last_evt_id, cur_stage, tgt_seg, purchase_amount, arppu, t_purchase_amount, m_tgt_seg, m_purchase_amount);
		return ret;
	}
	/** CRAM_ID_71_ADTRY 動画CM視聴可否 */
	public static bool AdTry(int media, int disp_cnt, int type, int last_evt_id, int cur_stage, Action<CRAMRequest, string> didEnd = null) {
		// Five ints on the group 1 base URL.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_71_ADTRY, didEnd, media, disp_cnt, type, last_evt_id, cur_stage);
		return ret;
	}
	/** CRAM_ID_72_ADW 動画CM視聴結果 */
	public static bool AdWatch(int watch, int media, string movie_id, int disp_cnt, int today_ply, int type, int last_evt_id, int cur_stage, int kind, int amount, Action<CRAMRequest, string> didEnd = null) {
		// Ten values. movie_id is a string and may be null; kind and amount close the list.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_72_ADW, didEnd, watch, media, movie_id, disp_cnt, today_ply, type, last_evt_id, cur_stage, kind, amount);
		return ret;
	}
	/** CRAM_ID_73_DAU DAUサンプル */
	public static bool DAUDummy(string vid, string osver, string mem, string ic, string gdv, string gender, string idfa, string idfa_state, int intervalDay, Action<CRAMRequest, string> didEnd = null) {
		// Goes through ServerCramSend like the other records, so the ServerCramDauSending guard
		// does not apply. It uses CRAM_URL with the _DAU.php script, not the DAU base address. All
		// nine values are sent as text, and the strings may be null.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_73_DAU, didEnd, vid, osver, mem, ic, gdv, gender, idfa, idfa_state, intervalDay);
		return ret;
	}
	/** CRAM_ID_74_GETM メダル入手 */
	public static bool GetMedal(int kind, int get_medal, int add_medal, int medal_num, int evt_id, int last_evt_id, int cur_stage, int tgt_seg, int purchase_amount, int t_purchase_amount, int m_tgt_seg, int m_purchase_amount, Action<CRAMRequest, string> didEnd = null) {
		// Twelve ints on the group 1 base URL, starting with kind and three medal counts.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_74_GETM, didEnd, kind, get_medal, add_medal, medal_num, evt_id, last_evt_id, cur_stage, tgt_seg, purchase_amount, t_purchase_amount, m_tgt_seg, m_purchase_amount);
		return ret;
	}
	/** CRAM_ID_75_SPDM メダル消費 */
	public static bool SpendMedal(int prize_code, int use_medal, int medal_num, int last_evt_id, int cur_stage, int tgt_seg, int purchase_amount, int t_purchase_amount, int m_tgt_seg, int m_purchase_amount, Action<CRAMRequest, string> didEnd = null) {
		// Ten ints beginning with prize_code; there is no evt_id, only last_evt_id.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_75_SPDM, didEnd, prize_code, use_medal, medal_num, last_evt_id, cur_stage, tgt_seg, purchase_amount, t_purchase_amount, m_tgt_seg, m_purchase_amount);
		return ret;
	}
	/** CRAM_ID_75_MDLSENTR メダル交換場 */
	public static bool MedalStoreEnter(int entr_cnt, int route, int medal_num, int last_evt_id, int cur_stage, Action<CRAMRequest, string> didEnd = null) {
		// Five ints; the field list is the same as SpecialStoreEnter's.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_75_MDLSENTR, didEnd, entr_cnt, route, medal_num, last_evt_id, cur_stage);
		return ret;
	}
	/** CRAM_ID_76_SSTREENTR スペシャル交換場 */
	public static bool SpecialStoreEnter(int entr_cnt, int route, int medal_num, int last_evt_id, int cur_stage, Action<CRAMRequest, string> didEnd = null) {
		// Same five fields as MedalStoreEnter, sent under a separate id and script.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_76_SSTREENTR, didEnd, entr_cnt, route, medal_num, last_evt_id, cur_stage);
		return ret;
	}
	/** CRAM_ID_77_EDBUYC イベントダンジョンクッキー購入 */
	public static bool EventDungeonBuyContinue(int tgt_stage, int evt_id, int col_cookie, int sts_cnt, int result, int t_cookies, Action<CRAMRequest, string> didEnd = null) {
		// Six ints on the group 1 base URL.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_77_EDBUYC, didEnd, tgt_stage, evt_id, col_cookie, sts_cnt, result, t_cookies);
		return ret;
	}
	/** CRAM_ID_78_EDSKIP イベントダンジョンスキップ */
	public static bool EventDungeonSkipStage(int tgt_stage, int evt_id, int map_no, int root_no, int use_heart, int heart, Action<CRAMRequest, string> didEnd = null) {
		// Six ints in the same order as EventDungeonRestart.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_78_EDSKIP, didEnd, tgt_stage, evt_id, map_no, root_no, use_heart, heart);
		return ret;
	}
	/** CRAM_ID_79_EDRST イベントダンジョンリスタート */
	public static bool EventDungeonRestart(int tgt_stage, int evt_id, int map_no, int root_no, int use_heart, int heart, Action<CRAMRequest, string> didEnd = null) {
		// Same fields as EventDungeonSkipStage; only the id, and so the script, differs.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_79_EDRST, didEnd, tgt_stage, evt_id, map_no, root_no, use_heart, heart);
		return ret;
	}
	/** CRAM_ID_80_EDCCB イベントダンジョンクッキーボーナス */
	public static bool EventDungeonCookieBonus(int tgt_stage, int evt_id, int cost, float rate, int kind, int col_cookie, int result, int t_cookies, Action<CRAMRequest,string> didEnd = null) {
		// Eight values. rate is a float and is posted as culture-formatted text.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_80_EDCCB, didEnd, tgt_stage, evt_id, cost, rate, kind, col_cookie, result, t_cookies);
		return ret;
	}
	/** CRAM_ID_81_GETCCC クッキー入手 */
	public static bool GetCCCookie(int tgt_stage, int evt_id, int place, int get_cookie, int t_cookies, Action<CRAMRequest, string> didEnd = null) {
		// Five ints; t_cookies is the last, args[4].
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_81_GETCCC, didEnd, tgt_stage, evt_id, place, get_cookie, t_cookies);
		return ret;
	}
	/** CRAM_ID_82_EDGL イベントダンジョン到着地 */
	public static bool EventDungeonGoal(int evt_id, int map_no, int root_no, int clear_count, int t_cookies, Action<CRAMRequest, string> didEnd = null) {
		// Five ints beginning with evt_id, without tgt_stage.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_82_EDGL, didEnd, evt_id, map_no, root_no, clear_count, t_cookies);
		return ret;
	}
	/** CRAM_ID_83_ERWD5 イベント報酬5 */
	public static bool EventReward5(int tgt_stage, int evt_id, int map_no, int root_no, int rwd_kind, int rwd_id, int t_cookies, Action<CRAMRequest, string> didEnd = null) {
		// Seven ints; rwd_kind is an int here.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_83_ERWD5, didEnd, tgt_stage, evt_id, map_no, root_no, rwd_kind, rwd_id, t_cookies);
		return ret;
	}
	/** CRAM_ID_84_USEB ブースター使用 */
	public static bool UseBooster(int evt_id, int tgt_stage, int win_cond, int sts_count, int score, int stars, int remain_move, float remain_time, int pcnt, int try_cnt, int te_pcnt, int amount, int place, int use_type, int kind, string boost, int heart, Action<CRAMRequest, string> didEnd = null) {
		// Seventeen values. remain_time is a float and boost a string that may be null. evt_id
		// comes before tgt_stage, the reverse of WinRate's order.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_84_USEB, didEnd, evt_id, tgt_stage, win_cond, sts_count, score, stars, remain_move, remain_time, pcnt, try_cnt, te_pcnt, amount, place, use_type, kind, boost, heart);
		return ret;
	}
	/** CRAM_ID_85_GETB ブースター取得 */
	public static bool GetBooster(int evt_id, int try_cnt, int te_pcnt, int cost, int amount, int place, int get_type, int kind, string get_boost, string boost, int last_evt_id, int cur_stage, int heart, int stars, Action<CRAMRequest, string> didEnd = null) {
		// Fourteen values. get_boost and boost are strings that may be null.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_85_GETB, didEnd, evt_id, try_cnt, te_pcnt, cost, amount, place, get_type, kind, get_boost, boost, last_evt_id, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_85_PCOENTR お得意様 */
	public static bool PCOEnter(int iapid, int isbuy, int place, int start_time, int cur_time, int end_time, int purchase_seg, int purchase_amount, int arppu_seg, int arppu, Action<CRAMRequest, string> didEnd = null) {
		// Ten ints. Unlike the item and currency records around it, its case posts to CRAM_URL
		// (group 0).
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_85_PCOENTR, didEnd, iapid, isbuy, place, start_time, cur_time, end_time, purchase_seg, purchase_amount, arppu_seg, arppu);
		return ret;
	}
	/** CRAM_ID_86_USEIT アイテム消費 */
	public static bool UseItem(int evt_id, int tgt_stage, int GiftKind, int ItemKind, int ItemID, int amount, int place, int remain, int loseCount, int purchase_amount, int t_purchase_amount, int m_tgt_seg, int m_purchase_amount, int heart, Action<CRAMRequest, string> didEnd = null) {
		// Fourteen ints. GiftKind, ItemKind and ItemID are posted under keys with the same
		// capitalisation.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_86_USEIT, didEnd, evt_id, tgt_stage, GiftKind, ItemKind, ItemID, amount, place, remain, loseCount, purchase_amount, t_purchase_amount, m_tgt_seg, m_purchase_amount, heart);
		return ret;
	}
	/** CRAM_ID_87_GETIT アイテム入手 */
	public static bool GetItem(int evt_id, int tgt_stage, int GiftKind, int ItemKind, int ItemID, int amount, int place, int remain, int heart, Action<CRAMRequest, string> didEnd = null) {
		// Nine ints: UseItem's first eight values, then heart, without loseCount or the purchase
		// figures.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_87_GETIT, didEnd, evt_id, tgt_stage, GiftKind, ItemKind, ItemID, amount, place, remain, heart);
		return ret;
	}
	/** CRAM_ID_88_WBF WebView終了検出 */
	public static bool WebViewFinish(int cur_page, int max_page, long delay, int status, int force_status, Action<CRAMRequest, string> didEnd = null) {
		// Five values; delay is a long.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_88_WBF, didEnd, cur_page, max_page, delay, status, force_status);
		return ret;
	}
	/** CRAM_ID_89_MMM 新マップ画面入場時 */
	public static bool MainMenuMove(int scene, Action<CRAMRequest, string> didEnd = null) {
		// A single int, scene, on the group 1 base URL.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_89_MMM, didEnd, scene);
		return ret;
	}
	/** CRAM_ID_90_MPS 新マップ画面 */
	public static bool MapSelect(int cur_page, int next_page, int max_page, int cur_stage, int last_evt_id, Action<CRAMRequest, string> didEnd = null) {
		// Five ints, the three page figures first.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_90_MPS, didEnd, cur_page, next_page, max_page, cur_stage, last_evt_id);
		return ret;
	}
	/** CRAM_ID_91_USEDC デイリーキャンペーン使用 */
	public static bool UseDailyCampaign(int campaign_id, int use_num, int max_num, int bonus_value, int tgt_seg, int last_evt_id, int cur_stage, Action<CRAMRequest, string> didEnd = null) {
		// Seven ints on the group 1 base URL.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_91_USEDC, didEnd, campaign_id, use_num, max_num, bonus_value, tgt_seg, last_evt_id, cur_stage);
		return ret;
	}
	/** CRAM_ID_92_DTD データ引き継ぎ */
	public static bool DataTransferDialog(int reason, string local_path, int local_size, Action<CRAMRequest, string> didEnd = null) {
		// Three values. local_path is a string that may be null, in which case it is posted as an
		// empty field.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_92_DTD, didEnd, reason, local_path, local_size);
		return ret;
	}
	/** CRAM_ID_93_DTS データ引き継ぎ */
	public static bool DataTransferSelect(int reason, int result, Action<CRAMRequest, string> didEnd = null) {
		// Two ints on the group 0 base URL.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_93_DTS, didEnd, reason, result);
		return ret;
	}
	/** CRAM_ID_94_DTR データ引き継ぎ */
	public static bool DataTransferResult(int reason, int result, string path, int size, int local_ver, int local_lvl, int local_medal, int local_cur_stage, int local_heart, int local_stars, int remote_ver, int remote_lvl, int remote_medal, int remote_cur_stage, int remote_heart, int remote_stars, Action<CRAMRequest, string> didEnd = null) {
		// Sixteen values: reason, result, path and size, then six local figures and six remote
		// figures in the same order.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_94_DTR, didEnd, reason, result, path, size, local_ver, local_lvl, local_medal, local_cur_stage, local_heart, local_stars, remote_ver, remote_lvl, remote_medal, remote_cur_stage, remote_heart, remote_stars);
		return ret;
	}
	/** CRAM_ID_95_TRR トレジャールーレット結果 */
	public static bool TreasureRouletteResult(int tgt_stage, int evt_id, int result, Action<CRAMRequest, string> didEnd = null) {
		// Three ints on CRAM_URL.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_95_TRR, didEnd, tgt_stage, evt_id, result);
		return ret;
	}
	/** CRAM_ID_96_TEXS トレジャーエクストラステージ */
	public static bool TreasureExtraStage(int tgt_stage, int evt_id, int cost, int result, Action<CRAMRequest, string> didEnd = null) {
		// Four ints on CRAM_URL; cost is args[2].
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_96_TEXS, didEnd, tgt_stage, evt_id, cost, result);
		return ret;
	}
	/** CRAM_ID_97_EXTRAWIN エクストライベントプレイ結果(勝) */
	public static bool ExtraWinRate(int tgt_stage, int extra_stg, int evt_id, int tgt_fmt, int tgt_rev, string tgt_seg, string tgt_mode, int won, int map_no, int origin_score, int pmoves, int ptime, int pcnt, int max_combo, int heart, int map_stars, int stars, string use_boost, int last_login, int game_start, int first_purchase, long startup_count, long play_count, long total_win, long total_lose, float win_rate, long purchase_count, long total_time, int partner, int drops_num, string result_type, Action<CRAMRequest,string> didEnd = null) {
		// Thirty-one values. extra_stg is args[1], so evt_id moves to args[2], and origin_score
		// takes the place of WinRate's score and gotstars. Group 0.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_97_EXTRAWIN, didEnd, tgt_stage, extra_stg, evt_id, tgt_fmt, tgt_rev, tgt_seg, tgt_mode, won, map_no, origin_score, pmoves, ptime, pcnt, max_combo, heart, map_stars, stars, use_boost, last_login, game_start, first_purchase, startup_count, play_count, total_win, total_lose, win_rate, purchase_count, total_time, partner, drops_num, result_type);
		return ret;
	}
	/** CRAM_ID_98_ERWD3N イベント報酬3 */
	public static bool EventReward3Neo(int evt_id, int map_no, int require_star, int rwd_id, int evt_stars, int cur_stage, int heart, int stars, Action<CRAMRequest, string> didEnd = null) {
		// Eight ints; require_star is args[2].
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_98_ERWD3N, didEnd, evt_id, map_no, require_star, rwd_id, evt_stars, cur_stage, heart, stars);
		return ret;
	}
	/** CRAM_ID_99_DTP「機種変更/データ引き継ぎ」ページ表示 */
	public static bool DataTransferPassOffer(string n_hive, string n_uuid, string n_guid, int status, int place, int reson, Action<CRAMRequest, string> didEnd = null) {
		// Six values. n_hive, n_uuid and n_guid are strings that may be null.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_99_DTP, didEnd, n_hive, n_uuid, n_guid, status, place, reson);
		return ret;
	}
	/** CRAM_ID_100_SBTRY「スタンプボーナス」プレイ */
	public static bool StampBonusPlayStage(int evt_id, int tgt_stage, int sts_count, int start_stage, Action<CRAMRequest, string> didEnd = null) {
		// Four ints on the group 1 base URL.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_100_SBTRY, didEnd, evt_id, tgt_stage, sts_count, start_stage);
		return ret;
	}
	/** CRAM_ID_101_SBRWD「スタンプボーナス」報酬ゲット */
	public static bool StampBonusReward(int evt_id, int tgt_stage, int sts_count, int start_stage, int stamp_cnt, int rwd_id, Action<CRAMRequest, string> didEnd = null) {
		// Six ints; the same first four as StampBonusPlayStage, then stamp_cnt and rwd_id.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_101_SBRWD, didEnd, evt_id, tgt_stage, sts_count, start_stage, stamp_cnt, rwd_id);
		return ret;
	}
	/** CRAM_ID_102_PHXI「不死鳥」*/
	public static bool PHXInvite(int inv_id, int gem, int status, Action<CRAMRequest, string> didEnd = null) {
		// Three ints on the group 1 base URL.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_102_PHXI, didEnd, inv_id, gem, status);
		return ret;
	}
	/** CRAM_ID_103_LGLOT 「ログイン抽選」*/
	public static bool LoginLotteryReward(int ply_num, int reward1, int reward1num, int reward2, int reward2num, Action<CRAMRequest, string> didEnd = null) {
		// Five ints: ply_num, then two reward and count pairs.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_103_LGLOT, didEnd, ply_num, reward1, reward1num, reward2, reward2num);
		return ret;
	}
	/** CRAM_ID_104_SCNTO「スペシャルコンティニュー」*/
	public static bool SpecialContinueOffer(int tgt_stage, int evt_id, int lose_cnt, int result, Action<CRAMRequest, string> didEnd = null) {
		// Four ints, the same list as SuperRainbowOffer.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_104_SCNTO, didEnd, tgt_stage, evt_id, lose_cnt, result);
		return ret;
	}
	/** CRAM_ID_105_SRBO「レアフォト」*/
	public static bool SuperRainbowOffer(int tgt_stage, int evt_id, int lose_cnt, int result, Action<CRAMRequest, string> didEnd = null) {
		// Same four fields as SpecialContinueOffer, under its own id.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_105_SRBO, didEnd, tgt_stage, evt_id, lose_cnt, result);
		return ret;
	}
	/** CRAM_ID_106_PASQ「パズルクイズ」*/
	public static bool PassQuiz(int status, Action<CRAMRequest, string> didEnd = null) {
		// A single int, status.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_106_PASQ, didEnd, status);
		return ret;
	}
	/** CRAM_ID_107_PTKGT「惑星ツアー鍵取得」*/
	public static bool PlanetTourKeyGet(int tgt_stage, int get_key, int buy_key, int evt_id, int course, int level, int try_cnt, int lap_num, Action<CRAMRequest, string> didEnd = null) {
		// Eight ints; get_key and buy_key are args[1] and args[2].
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_107_PTKGT, didEnd, tgt_stage, get_key, buy_key, evt_id, course, level, try_cnt, lap_num);
		return ret;
	}
	/** CRAM_ID_108_PTRWG「惑星ツアー報酬取得」*/
	public static bool PlanetTourKeyRewardGet(int evt_id, int rwd_type, int rwd_id, int course, int try_cnt, int lap_num, Action<CRAMRequest, string> didEnd = null) {
		// Six ints on the group 1 base URL.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_108_PTRWG, didEnd, evt_id, rwd_type, rwd_id, course, try_cnt, lap_num);
		return ret;
	}
	/** CRAM_ID_109_COP「漫画購入」*/
	public static bool ComicOpen(int comic_id, int panel_id, int spend, Action<CRAMRequest, string> didEnd = null) {
		// Three ints on the group 1 base URL.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_109_COP, didEnd, comic_id, panel_id, spend);
		return ret;
	}
	/** CRAM_ID_110_WINDETAIL プレイ結果詳細(ストーリー) */
	public static bool WinDetail(int tgt_stage, int evt_id, string tgt_mode, int won, int map_no, int score, int gotstars, int pmoves, int ptime, int pcnt, int max_combo, long purchase_count, int drops_num, int make_stripe, int make_pop, int make_rain, int swap_pp, int swap_ps, int swap_pr, int swap_ss, int swap_sr, int swap_rr, int erase_red, int erase_blue, int erase_green, int erase_yellow, int erase_brown, int erase_purple, string result_type, Action<CRAMRequest,string> didEnd = null) {
		// Twenty-nine values. This wrapper and the three detail wrappers below share one parameter
		// list and differ only in id. tgt_mode and result_type are strings; purchase_count is a
		// long.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_110_WINDETAIL, didEnd, tgt_stage, evt_id, tgt_mode, won, map_no, score, gotstars, pmoves, ptime, pcnt, max_combo, purchase_count, drops_num, make_stripe, make_pop, make_rain, swap_pp, swap_ps, swap_pr, swap_ss, swap_sr, swap_rr, erase_red, erase_blue, erase_green, erase_yellow, erase_brown, erase_purple, result_type);
		return ret;
	}
	/** CRAM_ID_111_EWINDETAIL プレイ結果詳細(イベント) */
	public static bool EventWinDetail(int tgt_stage, int evt_id, string tgt_mode, int won, int map_no, int score, int gotstars, int pmoves, int ptime, int pcnt, int max_combo, long purchase_count, int drops_num, int make_stripe, int make_pop, int make_rain, int swap_pp, int swap_ps, int swap_pr, int swap_ss, int swap_sr, int swap_rr, int erase_red, int erase_blue, int erase_green, int erase_yellow, int erase_brown, int erase_purple, string result_type, Action<CRAMRequest,string> didEnd = null) {
		// Same list as WinDetail; the id selects the EWINDETAIL case.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_111_EWINDETAIL, didEnd, tgt_stage, evt_id, tgt_mode, won, map_no, score, gotstars, pmoves, ptime, pcnt, max_combo, purchase_count, drops_num, make_stripe, make_pop, make_rain, swap_pp, swap_ps, swap_pr, swap_ss, swap_sr, swap_rr, erase_red, erase_blue, erase_green, erase_yellow, erase_brown, erase_purple, result_type);
		return ret;
	}
	/** CRAM_ID_112_TEWINDETAIL プレイ結果詳細(トライアルイベント) */
	public static bool TrialWinDetail(int tgt_stage, int evt_id, string tgt_mode, int won, int map_no, int score, int gotstars, int pmoves, int ptime, int pcnt, int max_combo, long purchase_count, int drops_num, int make_stripe, int make_pop, int make_rain, int swap_pp, int swap_ps, int swap_pr, int swap_ss, int swap_sr, int swap_rr, int erase_red, int erase_blue, int erase_green, int erase_yellow, int erase_brown, int erase_purple, string result_type, Action<CRAMRequest,string> didEnd = null) {
		// Same list as WinDetail; the id selects the TEWINDETAIL case.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_112_TEWINDETAIL, didEnd, tgt_stage, evt_id, tgt_mode, won, map_no, score, gotstars, pmoves, ptime, pcnt, max_combo, purchase_count, drops_num, make_stripe, make_pop, make_rain, swap_pp, swap_ps, swap_pr, swap_ss, swap_sr, swap_rr, erase_red, erase_blue, erase_green, erase_yellow, erase_brown, erase_purple, result_type);
		return ret;
	}
	/** CRAM_ID_113_EXTRAWINDETAIL プレイ結果詳細(エクストライベント) */
	public static bool ExtraWinDetail(int tgt_stage, int evt_id, string tgt_mode, int won, int map_no, int score, int gotstars, int pmoves, int ptime, int pcnt, int max_combo, long purchase_count, int drops_num, int make_stripe, int make_pop, int make_rain, int swap_pp, int swap_ps, int swap_pr, int swap_ss, int swap_sr, int swap_rr, int erase_red, int erase_blue, int erase_green, int erase_yellow, int erase_brown, int erase_purple, string result_type, Action<CRAMRequest,string> didEnd = null) {
		// Same list as WinDetail; the id selects the EXTRAWINDETAIL case.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_113_EXTRAWINDETAIL, didEnd, tgt_stage, evt_id, tgt_mode, won, map_no, score, gotstars, pmoves, ptime, pcnt, max_combo, purchase_count, drops_num, make_stripe, make_pop, make_rain, swap_pp, swap_ps, swap_pr, swap_ss, swap_sr, swap_rr, erase_red, erase_blue, erase_green, erase_yellow, erase_brown, erase_purple, result_type);
		return ret;
	}
	/** CRAM_ID_114_BFAIL ブースター失敗 */
	public static bool BoosterFail(int tgt_stage, int kind, Action<CRAMRequest, string> didEnd = null) {
		// Two ints on CRAM_URL.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_114_BFAIL, didEnd, tgt_stage, kind);
		return ret;
	}
	/** CRAM_ID_115_MMGR ミッションマンション攻略報酬入手 */
	public static bool MissionMansionGetReward(int evt_id, int tgt_stage, int room_id, int rq_id, int rwd_id, int tgt_room, int t_clear_rq, Action<CRAMRequest, string> didEnd = null) {
		// Seven ints on CRAM_URL.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_115_MMGR, didEnd, evt_id, tgt_stage, room_id, rq_id, rwd_id, tgt_room, t_clear_rq);
		return ret;
	}
	/** CRAM_ID_117_MMRQ ミッションマンション攻略要請関連 */
	public static bool MissionMansionRequest(int evt_id, int tgt_stage, int pcnt, int room_id, int won, int use_type, int trigger_remain, int buy_num, int offer_num, int rq_id0, int rq_id1, int rq_id2, int pre_rq0, int pre_rq1, int pre_rq2, int t_rq0, int t_rq1, int t_rq2, int isbuy_rq0, int isbuy_rq1, int isbuy_rq2, int m_kind0, int m_kind1, int m_kind2, int max_rq0, int max_rq1, int max_rq2, int play_rq0, int play_rq1, int play_rq2, int remain_rq, int t_clear_rq, Action<CRAMRequest,string> didEnd = null) {
		// Thirty-two ints. The request fields come in groups of three, slots 0 to 2, from rq_id
		// through play_rq, so the grouped part of the list runs from args[9] to args[29].
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_117_MMRQ, didEnd, evt_id, tgt_stage, pcnt, room_id, won, use_type, trigger_remain, buy_num, offer_num, rq_id0, rq_id1, rq_id2, pre_rq0, pre_rq1, pre_rq2, t_rq0, t_rq1, t_rq2, isbuy_rq0, isbuy_rq1, isbuy_rq2, m_kind0, m_kind1, m_kind2, max_rq0, max_rq1, max_rq2, play_rq0, play_rq1, play_rq2, remain_rq, t_clear_rq);
		return ret;
	}
	public static bool Transferred(int state, string g_guid, string o_inithive, string o_hive, string o_uuid, string n_inithive, string n_hive, string n_uuid, Action<CRAMRequest,string> didEnd = null) {
		// Eight values for the TFD case. state is the only int; the seven ids are strings that may
		// be null.
		bool ret = ServerCramSend(CRAM_ID.CRAM_ID_118_TFD, didEnd, state, g_guid, o_inithive, o_hive, o_uuid, n_inithive, n_hive, n_uuid);
		return ret;
	}
	
	//* 通信要求IDは共通のため、最初の値型はこのままとする
	public static bool ServerCramSend(CRAM_ID idx, Action<CRAMRequest,string> didEnd, params System.Object[] args	) {
		// Turns one record into a POST. After the sendable and range checks, the switch picks the
		// script name and the base URL group and copies args by position into named text fields.
		// Those fields are merged over the common parameters and queued through PostRequest. The
		// sendable check comes first, so nothing is converted when sending is off.
		if (!IsCramSendable) {
			return false;
		}
		// The comparison uses the underlying int, so an id cast from a number such as 95 or -1 is
		// refused with a warning before any args are read.
		if (idx<0 || idx>=CRAM_ID.CRAM_ID_MAX) {
			JALTAROLog.W("CRAM : JALTARO CRAM - NOT IDX: " + idx);
			return false;
		}
		// Stays null if an id inside the valid range has no case. StringBuilder.Append with a null
		// string adds nothing, so such a record would go to the bare group 0 base URL with only
		// the common parameters.
		string url_action = null;
		// Each script name starts with Network.Instance.AppName; an AppName of "Game" turns
		// CRAM_ID_8_SLI into Game_SLI.php.
		string postfix = Network.Instance.AppName;
		// Record fields as text. They are built first and merged into the common set later, so a
		// record field replaces any common field with the same key.
		Dictionary<string,string> p = new Dictionary<string,string>();
		// Base URL group passed to GetCramBaseURL: 0 selects CRAM_URL and 1 selects CRAM_URL_2.
		// Each case sets it explicitly.
		int group = 0;
		// Each case reads a fixed number of positions from args. Too few arguments make args[i]
		// throw IndexOutOfRangeException; this switch is outside the try below, so the exception
		// reaches the caller. Extra arguments are ignored. A null entry becomes an empty string,
		// and anything else uses its ToString, so floats follow the current culture's decimal
		// separator.
		switch (idx) {
			// The tutorial id is matched through its alias CRAM_ID_MIN. Both names are 0, so
			// TutorialState lands here.
			case CRAM_ID.CRAM_ID_MIN: {
				url_action = postfix + "_TUT.php";
				group = 0;
				p["status"]               = (args[0]==null?string.Empty:args[0].ToString());// int status                    チュートリアル状態
				p["cur_stage"]            = (args[1]==null?string.Empty:args[1].ToString());// int cur_stage                 現在チャレンジステージ
				p["tut_v"]                = (args[2]==null?string.Empty:args[2].ToString());// int tut_v                     本体チュートリアルバージョン
				break;
			}
			case CRAM_ID.CRAM_ID_8_SLI: {
				url_action = postfix + "_SLI.php";
				group = 0;
				p["type"]                 = (args[0]==null?string.Empty:args[0].ToString());// int type                      種類
				p["snsid"]                = (args[1]==null?string.Empty:args[1].ToString());// string snsid                  SNSID
				break;
			}
			case CRAM_ID.CRAM_ID_10_SFR: {
				url_action = postfix + "_SFR.php";
				group = 0;
				p["type"]                 = (args[0]==null?string.Empty:args[0].ToString());// int type                      種類
				p["num"]                  = (args[1]==null?string.Empty:args[1].ToString());// int num                       フレンド追加人数
				break;
			}
			case CRAM_ID.CRAM_ID_11_SPT: {
				url_action = postfix + "_SPT.php";
				group = 0;
				p["type"]                 = (args[0]==null?string.Empty:args[0].ToString());// int type                      種類
				break;
			}
			case CRAM_ID.CRAM_ID_12_SIV: {
				url_action = postfix + "_SIV.php";
				group = 0;
				p["type"]                 = (args[0]==null?string.Empty:args[0].ToString());// int type                      種類
				break;
			}
			// Eight keys; to_uuid and to_hiveid are the only entries whose null check can fire,
			// since the other arguments are boxed ints.
			case CRAM_ID.CRAM_ID_13_GSH: {
				url_action = postfix + "_GSH.php";
				group = 0;
				p["cur_time"]             = (args[0]==null?string.Empty:args[0].ToString());// int cur_time                  送信時刻
				p["to_uuid"]              = (args[1]==null?string.Empty:args[1].ToString());// string to_uuid                送信先UUID
				p["to_hiveid"]            = (args[2]==null?string.Empty:args[2].ToString());// string to_hiveid              送信先HIVEID
				p["amount"]               = (args[3]==null?string.Empty:args[3].ToString());// int amount                    送信数
				p["last_time"]            = (args[4]==null?string.Empty:args[4].ToString());// int last_time                 最後の送信時刻
				p["cur_stage"]            = (args[5]==null?string.Empty:args[5].ToString());// int cur_stage                 現在チャレンジステージ
				p["heart"]                = (args[6]==null?string.Empty:args[6].ToString());// int heart                     ハート数
				p["stars"]                = (args[7]==null?string.Empty:args[7].ToString());// int stars                     総獲得数
				break;
			}
			// No field assignments: args is never read, so the empty array from CheatUserSum is
			// accepted and p stays empty for the merge.
			case CRAM_ID.CRAM_ID_18_CUS: {
				url_action = postfix + "_CUS.php";
				group = 0;
				break;
			}
			case CRAM_ID.CRAM_ID_19_CUT: {
				url_action = postfix + "_CUT.php";
				group = 0;
				p["remote_time"]          = (args[0]==null?string.Empty:args[0].ToString());// string remote_time          時刻
				p["cur_time"]             = (args[1]==null?string.Empty:args[1].ToString());// string cur_time             現在時刻
				p["local_time"]           = (args[2]==null?string.Empty:args[2].ToString());// string local_time
				p["future_time"]          = (args[3]==null?string.Empty:args[3].ToString());// string future_time          持ち越し時刻
				p["cause"]                = (args[4]==null?string.Empty:args[4].ToString());// int cause                   現象
				break;
			}
			// As with CUS, only the script name and the group are set, so the post carries the
			// common parameters alone.
			case CRAM_ID.CRAM_ID_20_CUU: {
				url_action = postfix + "_CUU.php";
				group = 0;
				break;
			}
			// The script name keeps the 1090 suffix of the id name. All 33 positions are read, so
			// a call with 32 arguments throws IndexOutOfRangeException here instead of posting.
			case CRAM_ID.CRAM_ID_21_WIN1090: {
				url_action = postfix + "_WIN1090.php";
				group = 0;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage                チャレンジ未クリアステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                    最終プレイ時のイベントid
				p["tgt_fmt"]              = (args[2]==null?string.Empty:args[2].ToString());// int tgt_fmt                   属性
				p["tgt_rev"]              = (args[3]==null?string.Empty:args[3].ToString());// int tgt_rev                   リビジョン
				p["tgt_seg"]              = (args[4]==null?string.Empty:args[4].ToString());// string tgt_seg                課金セグメント
				p["tgt_mode"]             = (args[5]==null?string.Empty:args[5].ToString());// string tgt_mode               プレイモード
				p["won"]                  = (args[6]==null?string.Empty:args[6].ToString());// int won                       勝利
				p["map_no"]               = (args[7]==null?string.Empty:args[7].ToString());// int map_no                    マップNo
				p["score"]                = (args[8]==null?string.Empty:args[8].ToString());// int score                     スコア
				p["gotstars"]             = (args[9]==null?string.Empty:args[9].ToString());// int gotstars                  獲得スター
				p["pmoves"]               = (args[10]==null?string.Empty:args[10].ToString());// int pmoves                    プレイ手数
				p["ptime"]                = (args[11]==null?string.Empty:args[11].ToString());// int ptime                     プレイ時間
				p["pcnt"]                 = (args[12]==null?string.Empty:args[12].ToString());// int pcnt                      プレイ回数
				p["max_combo"]            = (args[13]==null?string.Empty:args[13].ToString());// int max_combo                 最大コンボ数
				p["heart"]                = (args[14]==null?string.Empty:args[14].ToString());// int heart                     ハート数
				p["map_stars"]            = (args[15]==null?string.Empty:args[15].ToString());// int map_stars                 マップ獲得スター数
				p["stars"]                = (args[16]==null?string.Empty:args[16].ToString());// int stars                     総スター数
				p["use_boost"]            = (args[17]==null?string.Empty:args[17].ToString());// string use_boost              プレイ中ブースター使用数
				p["present0"]             = (args[18]==null?string.Empty:args[18].ToString());// int present0                  いま遊んでくれたで
				p["present1"]             = (args[19]==null?string.Empty:args[19].ToString());// int present1                  スタミナ
				p["last_login"]           = (args[20]==null?string.Empty:args[20].ToString());// int last_login                最終ログイン
				p["game_start"]           = (args[21]==null?string.Empty:args[21].ToString());// int game_start                ゲーム開始
				p["first_purchase"]       = (args[22]==null?string.Empty:args[22].ToString());// int first_purchase            初回購入
				p["startup_count"]        = (args[23]==null?string.Empty:args[23].ToString());// long startup_count            起動回数
				p["play_count"]           = (args[24]==null?string.Empty:args[24].ToString());// long play_count               プレイ回数
				p["total_win"]            = (args[25]==null?string.Empty:args[25].ToString());// long total_win                総プレイ回数(勝)
				p["total_lose"]           = (args[26]==null?string.Empty:args[26].ToString());// long total_lose               総プレイ回数(負)
				p["win_rate"]             = (args[27]==null?string.Empty:args[27].ToString());// float win_rate                勝率
				p["purchase_count"]       = (args[28]==null?string.Empty:args[28].ToString());// long purchase_count           課金回数
				p["total_time"]           = (args[29]==null?string.Empty:args[29].ToString());// long total_time               総プレイ時間
				p["partner"]              = (args[30]==null?string.Empty:args[30].ToString());// int partner                   パートナー情報
				p["drops_num"]            = (args[31]==null?string.Empty:args[31].ToString());// int drops_num                 マップドロップ数
				p["result_type"]          = (args[32]==null?string.Empty:args[32].ToString());// string result_type            リザルト画面での選択項目
				break;
			}
			// Nine keys from args[0] to args[8]; play_time and sts_time both arrive as ints and
			// are posted as given.
			case CRAM_ID.CRAM_ID_22_TRY: {
				url_action = postfix + "_TRY.php";
				group = 0;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage                 チャレンジステージ
				p["play_time"]            = (args[1]==null?string.Empty:args[1].ToString());// int play_time                 プレイ時間（秒）
				p["last_stage"]           = (args[2]==null?string.Empty:args[2].ToString());// int last_stage                前回ステージ
				p["last_time"]            = (args[3]==null?string.Empty:args[3].ToString());// int last_time                 前回開始時刻
				p["sts_count"]            = (args[4]==null?string.Empty:args[4].ToString());// int sts_count                 挑戦回数
				p["sts_time"]             = (args[5]==null?string.Empty:args[5].ToString());// int sts_time                  プレイ時間（秒）
				p["cur_stage"]            = (args[6]==null?string.Empty:args[6].ToString());// int cur_stage                 挑戦済みステージ
				p["heart"]                = (args[7]==null?string.Empty:args[7].ToString());// int heart                     ハート
				p["stars"]                = (args[8]==null?string.Empty:args[8].ToString());// int stars                     スター
				break;
			}
			case CRAM_ID.CRAM_ID_23_STU: {
				url_action = postfix + "_STU.php";
				group = 0;
				p["cur_time"]             = (args[0]==null?string.Empty:args[0].ToString());// long cur_time                 開始時刻
				p["startup_count"]        = (args[1]==null?string.Empty:args[1].ToString());// long startup_count            起動回数
				p["play_count"]           = (args[2]==null?string.Empty:args[2].ToString());// long play_count               プレイ回数
				p["total_win"]            = (args[3]==null?string.Empty:args[3].ToString());// long total_win                総プレイ回数(勝)
				p["total_lose"]           = (args[4]==null?string.Empty:args[4].ToString());// long total_lose               総プレイ回数(負)
				p["win_rate"]             = (args[5]==null?string.Empty:args[5].ToString());// float win_rate                勝率
				p["purchase_count"]       = (args[6]==null?string.Empty:args[6].ToString());// long purchase_count           課金回数
				p["total_time"]           = (args[7]==null?string.Empty:args[7].ToString());// long total_time               総プレイ時間
				p["ic"]                   = (args[8]==null?string.Empty:args[8].ToString());// int ic                        インターネットの状態
				break;
			}
			case CRAM_ID.CRAM_ID_24_PLY1090: {
				url_action = postfix + "_PLY1090.php";
				group = 0;
				p["cur_time"]             = (args[0]==null?string.Empty:args[0].ToString());// long cur_time                 開始時刻
				p["startup_count"]        = (args[1]==null?string.Empty:args[1].ToString());// long startup_count            起動回数
				p["play_count"]           = (args[2]==null?string.Empty:args[2].ToString());// long play_count               プレイ回数
				p["ptn"]                  = (args[3]==null?string.Empty:args[3].ToString());// string ptn                    プレイ時間区分
				p["now_ptn"]              = (args[4]==null?string.Empty:args[4].ToString());// int now_ptn                   プレイ時間区分到達数
				p["boost"]                = (args[5]==null?string.Empty:args[5].ToString());// string boost                  プレイ途中ブースター使用数
				p["total_win"]            = (args[6]==null?string.Empty:args[6].ToString());// long total_win                総プレイ回数(勝)
				p["total_lose"]           = (args[7]==null?string.Empty:args[7].ToString());// long total_lose               総プレイ回数(負)
				p["win_rate"]             = (args[8]==null?string.Empty:args[8].ToString());// float win_rate                勝率
				p["purchase_count"]       = (args[9]==null?string.Empty:args[9].ToString());// long purchase_count           課金回数
				p["total_time"]           = (args[10]==null?string.Empty:args[10].ToString());// long total_time               総プレイ時間
				p["ic"]                   = (args[11]==null?string.Empty:args[11].ToString());// int ic                        インターネットの状態
				break;
			}
			// Seven keys with no inline descriptions; st, et and pst arrive as longs from
			// PlayTime.
			case CRAM_ID.CRAM_ID_25_PST: {
				url_action = postfix + "_PST.php";
				group = 0;
				p["st"]                   = (args[0]==null?string.Empty:args[0].ToString());// long st
				p["et"]                   = (args[1]==null?string.Empty:args[1].ToString());// long et
				p["pst"]                  = (args[2]==null?string.Empty:args[2].ToString());// long pst
				p["ou"]                   = (args[3]==null?string.Empty:args[3].ToString());// string ou
				p["ot"]                   = (args[4]==null?string.Empty:args[4].ToString());// string ot
				p["ic"]                   = (args[5]==null?string.Empty:args[5].ToString());// int ic
				p["ad"]                   = (args[6]==null?string.Empty:args[6].ToString());// int ad
				break;
			}
			// present2 is read from args[18], where the WIN1090 case reads present0, and present1
			// has no counterpart. That is why last_login moves from args[20] to args[19] and
			// result_type from args[32] to args[31].
			case CRAM_ID.CRAM_ID_26_EWIN1090: {
				url_action = postfix + "_EWIN1090.php";
				group = 0;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage                チャレンジ未クリアステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                    イベントid
				p["tgt_fmt"]              = (args[2]==null?string.Empty:args[2].ToString());// int tgt_fmt                   属性
				p["tgt_rev"]              = (args[3]==null?string.Empty:args[3].ToString());// int tgt_rev                   リビジョン
				p["tgt_seg"]              = (args[4]==null?string.Empty:args[4].ToString());// string tgt_seg                課金セグメント
				p["tgt_mode"]             = (args[5]==null?string.Empty:args[5].ToString());// string tgt_mode               プレイモード
				p["won"]                  = (args[6]==null?string.Empty:args[6].ToString());// int won                       勝利
				p["map_no"]               = (args[7]==null?string.Empty:args[7].ToString());// int map_no                    マップNo
				p["score"]                = (args[8]==null?string.Empty:args[8].ToString());// int score                     スコア
				p["gotstars"]             = (args[9]==null?string.Empty:args[9].ToString());// int gotstars                  獲得スター
				p["pmoves"]               = (args[10]==null?string.Empty:args[10].ToString());// int pmoves                    プレイ手数
				p["ptime"]                = (args[11]==null?string.Empty:args[11].ToString());// int ptime                     プレイ時間
				p["pcnt"]                 = (args[12]==null?string.Empty:args[12].ToString());// int pcnt                      プレイ回数
				p["max_combo"]            = (args[13]==null?string.Empty:args[13].ToString());// int max_combo                 最大コンボ数
				p["heart"]                = (args[14]==null?string.Empty:args[14].ToString());// int heart                     ハート数
				p["map_stars"]            = (args[15]==null?string.Empty:args[15].ToString());// int map_stars                 マップ獲得スター数
				p["stars"]                = (args[16]==null?string.Empty:args[16].ToString());// int stars                     総スター数
				p["use_boost"]            = (args[17]==null?string.Empty:args[17].ToString());// string use_boost              プレイ中ブースター使用数
				p["present2"]             = (args[18]==null?string.Empty:args[18].ToString());// int present2                  いま遊んでくれたで
				p["last_login"]           = (args[19]==null?string.Empty:args[19].ToString());// int last_login                最終ログイン
				p["game_start"]           = (args[20]==null?string.Empty:args[20].ToString());// int game_start                ゲーム開始
				p["first_purchase"]       = (args[21]==null?string.Empty:args[21].ToString());// int first_purchase            初回購入
				p["startup_count"]        = (args[22]==null?string.Empty:args[22].ToString());// long startup_count            起動回数
				p["play_count"]           = (args[23]==null?string.Empty:args[23].ToString());// long play_count               プレイ回数
				p["total_win"]            = (args[24]==null?string.Empty:args[24].ToString());// long total_win                総プレイ回数(勝)
				p["total_lose"]           = (args[25]==null?string.Empty:args[25].ToString());// long total_lose               総プレイ回数(負)
				p["win_rate"]             = (args[26]==null?string.Empty:args[26].ToString());// float win_rate                勝率
				p["purchase_count"]       = (args[27]==null?string.Empty:args[27].ToString());// long purchase_count           課金回数
				p["total_time"]           = (args[28]==null?string.Empty:args[28].ToString());// long total_time               総プレイ時間
				p["partner"]              = (args[29]==null?string.Empty:args[29].ToString());// int partner                   パートナー情報
				p["drops_num"]            = (args[30]==null?string.Empty:args[30].ToString());// int drops_num                 マップドロップ数
				p["result_type"]          = (args[31]==null?string.Empty:args[31].ToString());// string result_type            リザルト画面での選択項目
				break;
			}
			// TRY's keys with evt_id inserted at args[1], so each later TRY key sits one index
			// higher here.
			case CRAM_ID.CRAM_ID_27_ETRY: {
				url_action = postfix + "_ETRY.php";
				group = 0;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage                 チャレンジステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                    イベントid
				p["play_time"]            = (args[2]==null?string.Empty:args[2].ToString());// int play_time                 プレイ時間（秒）
				p["last_stage"]           = (args[3]==null?string.Empty:args[3].ToString());// int last_stage                前回ステージ
				p["last_time"]            = (args[4]==null?string.Empty:args[4].ToString());// int last_time                 前回開始時刻
				p["sts_count"]            = (args[5]==null?string.Empty:args[5].ToString());// int sts_count                 挑戦回数
				p["sts_time"]             = (args[6]==null?string.Empty:args[6].ToString());// int sts_time                  プレイ時間（秒）
				p["cur_stage"]            = (args[7]==null?string.Empty:args[7].ToString());// int cur_stage                 挑戦済みステージ
				p["heart"]                = (args[8]==null?string.Empty:args[8].ToString());// int heart                     ハート
				p["stars"]                = (args[9]==null?string.Empty:args[9].ToString());// int stars                     スター
				break;
			}
			case CRAM_ID.CRAM_ID_28_EBNG: {
				url_action = postfix + "_EBNG.php";
				group = 0;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage                 チャレンジステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                    イベントID
				p["map_no"]               = (args[2]==null?string.Empty:args[2].ToString());// int map_no                    マップNo
				p["bng_no"]               = (args[3]==null?string.Empty:args[3].ToString());// int bng_no                    ビンゴNo
				p["evt_bng"]              = (args[4]==null?string.Empty:args[4].ToString());// int evt_bng                   獲得ビンゴ数
				p["evt_stars"]            = (args[5]==null?string.Empty:args[5].ToString());// int evt_stars                 獲得スター数
				p["cur_stage"]            = (args[6]==null?string.Empty:args[6].ToString());// int cur_stage                 挑戦済みステージ
				p["heart"]                = (args[7]==null?string.Empty:args[7].ToString());// int heart                     ハート
				p["stars"]                = (args[8]==null?string.Empty:args[8].ToString());// int stars                     スター
				break;
			}
			case CRAM_ID.CRAM_ID_29_ERWD: {
				url_action = postfix + "_ERWD.php";
				group = 0;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage                 チャレンジステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                    イベントID
				p["map_no"]               = (args[2]==null?string.Empty:args[2].ToString());// int map_no                    マップNo
				p["rwd_kind"]             = (args[3]==null?string.Empty:args[3].ToString());// int rwd_kind                  ビンゴ報酬種類
				p["rwd_id"]               = (args[4]==null?string.Empty:args[4].ToString());// int rwd_id                    ビンゴ報酬番号
				p["evt_bng"]              = (args[5]==null?string.Empty:args[5].ToString());// int evt_bng                     獲得ビンゴ数
				p["evt_stars"]            = (args[6]==null?string.Empty:args[6].ToString());// int evt_stars                   獲得スター数
				p["cur_stage"]            = (args[7]==null?string.Empty:args[7].ToString());// int cur_stage                 挑戦済みステージ
				p["heart"]                = (args[8]==null?string.Empty:args[8].ToString());// int heart                     ハート
				p["stars"]                = (args[9]==null?string.Empty:args[9].ToString());// int stars                     スター
				break;
			}
			case CRAM_ID.CRAM_ID_30_LGI: {
				url_action = postfix + "_LGI.php";
				group = 0;
				p["gift_kind"]            = (args[0]==null?string.Empty:args[0].ToString());// int gift_kind                消失種別
				p["item_kind"]            = (args[1]==null?string.Empty:args[1].ToString());// int item_kind                消失プレゼント種別
				p["item_id"]              = (args[2]==null?string.Empty:args[2].ToString());// int item_id                  消失プレゼント内容
				p["amount"]               = (args[3]==null?string.Empty:args[3].ToString());// int amount                   消失プレゼント個数
				p["fromuuid"]             = (args[4]==null?string.Empty:args[4].ToString());// string fromuuid              プレゼント送信者
				p["fromname"]             = (args[5]==null?string.Empty:args[5].ToString());// string fromname             プレゼント送信者名
				p["got_time"]             = (args[6]==null?string.Empty:args[6].ToString());// int got_time                 プレゼント受取時刻
				p["cur_stage"]            = (args[7]==null?string.Empty:args[7].ToString());// int cur_stage                挑戦済みステージ
				p["heart"]                = (args[8]==null?string.Empty:args[8].ToString());// int heart                    ハート
				p["stars"]                = (args[9]==null?string.Empty:args[9].ToString());// int stars                    スター
				break;
			}
			// evt_rally is args[2] and map_no is args[3], the reverse of EBNG and ERWD, where
			// map_no is args[2].
			case CRAM_ID.CRAM_ID_31_ERLY: {
				url_action = postfix + "_ERLY.php";
				group = 0;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage                 チャレンジステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                    イベントID
				p["evt_rally"]             = (args[2]==null?string.Empty:args[2].ToString());// int evt_rally                  開けたラリーの数
				p["map_no"]               = (args[3]==null?string.Empty:args[3].ToString());// int map_no                    手に入れた鍵マップ
				p["key_num"]              = (args[4]==null?string.Empty:args[4].ToString());// int key_num                   持っている鍵の数
				p["cur_stage"]            = (args[5]==null?string.Empty:args[5].ToString());// int cur_stage                 挑戦済みステージ
				p["heart"]                = (args[6]==null?string.Empty:args[6].ToString());// int heart                     ハート
				p["stars"]                = (args[7]==null?string.Empty:args[7].ToString());// int stars                     スター
				break;
			}
			case CRAM_ID.CRAM_ID_32_ERWD2: {
				url_action = postfix + "_ERWD2.php";
				group = 0;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage                 チャレンジステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                    イベントID
				p["evt_rally"]             = (args[2]==null?string.Empty:args[2].ToString());// int evt_rally                  開けたラリーの数
				p["map_no"]               = (args[3]==null?string.Empty:args[3].ToString());// int map_no                    開けたマップ
				p["rwd_kind"]             = (args[4]==null?string.Empty:args[4].ToString());// string rwd_kind               報酬種別
				p["rwd_id"]               = (args[5]==null?string.Empty:args[5].ToString());// int rwd_id                    報酬ID
				p["evt_stars"]            = (args[6]==null?string.Empty:args[6].ToString());// int evt_stars                 獲得スター数
				p["cur_stage"]            = (args[7]==null?string.Empty:args[7].ToString());// int cur_stage                 挑戦済みステージ
				p["heart"]                = (args[8]==null?string.Empty:args[8].ToString());// int heart                     ハート
				p["stars"]                = (args[9]==null?string.Empty:args[9].ToString());// int stars                     スター
				break;
			}
			// ERWD3 starts at evt_id, so shared fields sit one index earlier than in ERWD:
			// cur_stage is args[6] here and args[7] there.
			case CRAM_ID.CRAM_ID_35_ERWD3: {
				url_action = postfix + "_ERWD3.php";
				group = 0;
				p["evt_id"]               = (args[0]==null?string.Empty:args[0].ToString());// int evt_id                    イベントID
				p["map_no"]               = (args[1]==null?string.Empty:args[1].ToString());// int map_no                    マップNo
				p["treasure_no"]          = (args[2]==null?string.Empty:args[2].ToString());// int treasure_no               TNo
				p["rwd_kind"]             = (args[3]==null?string.Empty:args[3].ToString());// int rwd_kind                  報酬種類
				p["rwd_id"]               = (args[4]==null?string.Empty:args[4].ToString());// int rwd_id                    報酬番号
				p["evt_stars"]            = (args[5]==null?string.Empty:args[5].ToString());// int evt_stars                 獲得スター数
				p["cur_stage"]            = (args[6]==null?string.Empty:args[6].ToString());// int cur_stage                 挑戦済みステージ
				p["heart"]                = (args[7]==null?string.Empty:args[7].ToString());// int heart                     ハート
				p["stars"]                = (args[8]==null?string.Empty:args[8].ToString());// int stars                     スター
				break;
			}
			// select_item comes from args[1] and path from args[2]. path is the only text field,
			// and a null path becomes an empty string.
			case CRAM_ID.CRAM_ID_36_BDC: {
				url_action = postfix + "_BDC.php";
				group = 0;
				p["reason"]               = (args[0]==null?string.Empty:args[0].ToString());// int reason                    対象
				p["select_item"]           = (args[1]==null?string.Empty:args[1].ToString());// int select_item                 内容
				p["path"]                 = (args[2]==null?string.Empty:args[2].ToString());// string path                   パス
				p["size"]                 = (args[3]==null?string.Empty:args[3].ToString());// int size                      有効データサイズ
				p["local_ver"]            = (args[4]==null?string.Empty:args[4].ToString());// int local_ver                 本体有効データバージョン
				p["local_lvl"]            = (args[5]==null?string.Empty:args[5].ToString());// int local_lvl                 本体有効データLVは
				p["remote_ver"]           = (args[6]==null?string.Empty:args[6].ToString());// int remote_ver                サーバ有効データバージョン
				p["remote_lvl"]           = (args[7]==null?string.Empty:args[7].ToString());// int remote_lvl                サーバ有効データLVは
				p["cur_stage"]            = (args[8]==null?string.Empty:args[8].ToString());// int cur_stage                 現在クリアステージ
				p["heart"]                = (args[9]==null?string.Empty:args[9].ToString());// int heart                     ハート
				p["stars"]                = (args[10]==null?string.Empty:args[10].ToString());// int stars                     スター
				break;
			}
			case CRAM_ID.CRAM_ID_37_EBLOT: {
				url_action = postfix + "_EBLOT.php";
				group = 0;
				p["evt_id"]               = (args[0]==null?string.Empty:args[0].ToString());// int evt_id                      イベントID
				p["map_no"]               = (args[1]==null?string.Empty:args[1].ToString());// int map_no                      マップNo
				p["old_stg"]              = (args[2]==null?string.Empty:args[2].ToString());// int old_stg                     現在の配置ステージ
				p["new_stg"]              = (args[3]==null?string.Empty:args[3].ToString());// int new_stg                     新規抽選された配置ステージ
				p["use_heart"]            = (args[4]==null?string.Empty:args[4].ToString());// int use_heart                   消費ハート数
				p["evt_bng"]              = (args[5]==null?string.Empty:args[5].ToString());// int evt_bng                     獲得ビンゴ数
				p["evt_stars"]            = (args[6]==null?string.Empty:args[6].ToString());// int evt_stars                   獲得スター数
				p["cur_stage"]            = (args[7]==null?string.Empty:args[7].ToString());// int cur_stage                   挑戦済みステージ
				p["heart"]                = (args[8]==null?string.Empty:args[8].ToString());// int heart                       ハート
				p["stars"]                = (args[9]==null?string.Empty:args[9].ToString());// int stars                       スター
				break;
			}
			// This case and CLBWL below assign the same ten keys from the same positions; only
			// url_action differs.
			case CRAM_ID.CRAM_ID_38_CLBVS: {
				url_action = postfix + "_CLBVS.php";
				group = 0;
				p["evt_id"]               = (args[0]==null?string.Empty:args[0].ToString());// int evt_id                    イベントID
				p["map_no"]               = (args[1]==null?string.Empty:args[1].ToString());// int map_no                    マップNo
				p["collabo_id"]           = (args[2]==null?string.Empty:args[2].ToString());// int collabo_id                コラボID
				p["story_no"]             = (args[3]==null?string.Empty:args[3].ToString());// int story_no                  ストーリー番号
				p["treasure_no"]          = (args[4]==null?string.Empty:args[4].ToString());// int treasure_no               Tno
				p["charm_no"]             = (args[5]==null?string.Empty:args[5].ToString());// int charm_no                  チャームNo
				p["evt_stars"]            = (args[6]==null?string.Empty:args[6].ToString());// int evt_stars                 現在スター数
				p["cur_stage"]            = (args[7]==null?string.Empty:args[7].ToString());// int cur_stage                 挑戦ステージ
				p["heart"]                = (args[8]==null?string.Empty:args[8].ToString());// int heart                     消費ハート数
				p["stars"]                = (args[9]==null?string.Empty:args[9].ToString());// int stars                     特殊フラグ
				break;
			}
			case CRAM_ID.CRAM_ID_39_CLBWL: {
				url_action = postfix + "_CLBWL.php";
				group = 0;
				p["evt_id"]               = (args[0]==null?string.Empty:args[0].ToString());// int evt_id                    イベントID
				p["map_no"]               = (args[1]==null?string.Empty:args[1].ToString());// int map_no                    マップNo
				p["collabo_id"]           = (args[2]==null?string.Empty:args[2].ToString());// int collabo_id                コラボID
				p["story_no"]             = (args[3]==null?string.Empty:args[3].ToString());// int story_no                  ストーリー番号
				p["treasure_no"]          = (args[4]==null?string.Empty:args[4].ToString());// int treasure_no               Tno
				p["charm_no"]             = (args[5]==null?string.Empty:args[5].ToString());// int charm_no                  チャームNo
				p["evt_stars"]            = (args[6]==null?string.Empty:args[6].ToString());// int evt_stars                 現在スター数
				p["cur_stage"]            = (args[7]==null?string.Empty:args[7].ToString());// int cur_stage                 挑戦ステージ
				p["heart"]                = (args[8]==null?string.Empty:args[8].ToString());// int heart                     消費ハート数
				p["stars"]                = (args[9]==null?string.Empty:args[9].ToString());// int stars                     特殊フラグ
				break;
			}
			// place and type are read from args[2] and args[3]; the remaining keys match the
			// collabo cases above from story_no onward.
			case CRAM_ID.CRAM_ID_40_CLBPT: {
				url_action = postfix + "_CLBPT.php";
				group = 0;
				p["evt_id"]               = (args[0]==null?string.Empty:args[0].ToString());// int evt_id                    イベントID
				p["map_no"]               = (args[1]==null?string.Empty:args[1].ToString());// int map_no                    マップNo
				p["place"]                = (args[2]==null?string.Empty:args[2].ToString());// int place                     呼出場所
				p["type"]                 = (args[3]==null?string.Empty:args[3].ToString());// int type                      イベントコラボ返答
				p["story_no"]             = (args[4]==null?string.Empty:args[4].ToString());// int story_no                  ストーリー番号
				p["evt_stars"]            = (args[5]==null?string.Empty:args[5].ToString());// int evt_stars                 現在スター数
				p["cur_stage"]            = (args[6]==null?string.Empty:args[6].ToString());// int cur_stage                 挑戦ステージ
				p["heart"]                = (args[7]==null?string.Empty:args[7].ToString());// int heart                     消費ハート数
				p["stars"]                = (args[8]==null?string.Empty:args[8].ToString());// int stars                     特殊フラグ
				break;
			}
			case CRAM_ID.CRAM_ID_41_CLBRW: {
				url_action = postfix + "_CLBRW.php";
				group = 0;
				p["evt_id"]               = (args[0]==null?string.Empty:args[0].ToString());// int evt_id                    イベントID
				p["collabo_id"]           = (args[1]==null?string.Empty:args[1].ToString());// int collabo_id                コラボID
				p["rwd_kind"]             = (args[2]==null?string.Empty:args[2].ToString());// int rwd_kind                  連打できたで!
				p["evt_stars"]            = (args[3]==null?string.Empty:args[3].ToString());// int evt_stars                 現在スター数
				p["cur_stage"]            = (args[4]==null?string.Empty:args[4].ToString());// int cur_stage                 挑戦ステージ
				p["heart"]                = (args[5]==null?string.Empty:args[5].ToString());// int heart                     消費ハート数
				p["stars"]                = (args[6]==null?string.Empty:args[6].ToString());// int stars                     特殊フラグ
				break;
			}
			case CRAM_ID.CRAM_ID_42_CLBAT: {
				url_action = postfix + "_CLBAT.php";
				group = 0;
				p["evt_id"]               = (args[0]==null?string.Empty:args[0].ToString());// int evt_id                    イベントID
				p["todo_id"]           = (args[1]==null?string.Empty:args[1].ToString());// int todo_id                コラボID
				p["evt_stars"]            = (args[2]==null?string.Empty:args[2].ToString());// int evt_stars                 現在スター数
				p["cur_stage"]            = (args[3]==null?string.Empty:args[3].ToString());// int cur_stage                 挑戦ステージ
				p["heart"]                = (args[4]==null?string.Empty:args[4].ToString());// int heart                     消費ハート数
				p["stars"]                = (args[5]==null?string.Empty:args[5].ToString());// int stars                     特殊フラグ
				break;
			}
			// win_rate arrives as a boxed float from InfiniteHeartEnd and is converted with
			// ToString, like every other argument.
			case CRAM_ID.CRAM_ID_43_INFH: {
				url_action = postfix + "_INFH.php";
				group = 0;
				p["playcount"]            = (args[0]==null?string.Empty:args[0].ToString());// int playcount                   プレイ回数
				p["win"]                  = (args[1]==null?string.Empty:args[1].ToString());// int win                         勝利回数
				p["lose"]                 = (args[2]==null?string.Empty:args[2].ToString());// int lose                        敗北回数
				p["win_rate"]             = (args[3]==null?string.Empty:args[3].ToString());// int win_rate                    勝率
				p["duration"]             = (args[4]==null?string.Empty:args[4].ToString());// int duration                    プレイ時間
				p["cur_stage"]            = (args[5]==null?string.Empty:args[5].ToString());// int cur_stage                   挑戦ステージ
				p["heart"]                = (args[6]==null?string.Empty:args[6].ToString());// int heart                       消費ハート数
				p["stars"]                = (args[7]==null?string.Empty:args[7].ToString());// int stars                       特殊フラグ
				break;
			}
			case CRAM_ID.CRAM_ID_44_RBRWD: {
				url_action = postfix + "_RBRWD.php";
				group = 0;
				p["tgt_stage"]              = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage           チャレンジステージ
				p["reward_Index"]           = (args[1]==null?string.Empty:args[1].ToString());// int reward_Index        報酬番号
				p["open_dialog_count"]      = (args[2]==null?string.Empty:args[2].ToString());// int open_dialog_count   出現ダイアログ回数
				p["cur_stage"]              = (args[3]==null?string.Empty:args[3].ToString());// int cur_stage           現在進行ステージ
				p["heart"]                  = (args[4]==null?string.Empty:args[4].ToString());// int heart               挑戦時保持ハート
				p["stars"]                  = (args[5]==null?string.Empty:args[5].ToString());// int stars               挑戦時保持星
				break;
			}
			// First case on group 1. After it, group 0 returns only for DAU, PCOENTR, DTD through
			// DTP, and BFAIL through TFD.
			case CRAM_ID.CRAM_ID_45_MPSTVC: {
				url_action = postfix + "_MPSTVC.php";
				group = 1;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage                チャレンジステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                    イベントid
				p["cost"]                 = (args[2]==null?string.Empty:args[2].ToString());// int cost                      StarVIP購入にかかる値段
				p["stv_cnt"]              = (args[3]==null?string.Empty:args[3].ToString());// int stv_cnt                   StarVIP購入した回数
				p["mp_pt"]                = (args[4]==null?string.Empty:args[4].ToString());// int mp_pt                     自分のメンバーポイント
				p["is_mst"]               = (args[5]==null?string.Empty:args[5].ToString());// int is_mst                    MasterGuard保持時間フラグ
				p["member_cnt"]           = (args[6]==null?string.Empty:args[6].ToString());// int member_cnt                メンバーの数
				p["rank"]                 = (args[7]==null?string.Empty:args[7].ToString());// string rank                   ランキング順位
				p["member"]               = (args[8]==null?string.Empty:args[8].ToString());// string member                 メンバー数
				p["boost"]                = (args[9]==null?string.Empty:args[9].ToString());// string boost                  ブースター数
				p["friend"]               = (args[10]==null?string.Empty:args[10].ToString());// string friend                 フレンズ数
				p["status"]               = (args[11]==null?string.Empty:args[11].ToString());// int status                    購入ロジックの分岐
				p["heart"]                = (args[12]==null?string.Empty:args[12].ToString());// int heart                     ハート数
				p["stars"]                = (args[13]==null?string.Empty:args[13].ToString());// int stars                     総獲得数
				break;
			}
			case CRAM_ID.CRAM_ID_46_MPENTR: {
				url_action = postfix + "_MPENTR.php";
				group = 1;
				p["evt_id"]               = (args[0]==null?string.Empty:args[0].ToString());// int evt_id                    イベントid
				p["entr_cnt"]             = (args[1]==null?string.Empty:args[1].ToString());// int entr_cnt                  入場回数
				p["mp_pt"]                = (args[2]==null?string.Empty:args[2].ToString());// int mp_pt                     自分のメンバーポイント
				p["cur_stage"]            = (args[3]==null?string.Empty:args[3].ToString());// int cur_stage                 現在進行ステージ
				p["heart"]                = (args[4]==null?string.Empty:args[4].ToString());// int heart                     ハート数
				p["stars"]                = (args[5]==null?string.Empty:args[5].ToString());// int stars                     総獲得数
				break;
			}
			// lng, lat and rad at args[4] to args[6] are boxed floats; their text depends on the
			// current culture.
			case CRAM_ID.CRAM_ID_47_MPTUTF: {
				url_action = postfix + "_MPTUTF.php";
				group = 1;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage                チャレンジステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                    イベントid
				p["nickname"]             = (args[2]==null?string.Empty:args[2].ToString());// string nickname               ニックネーム
				p["ws_color"]             = (args[3]==null?string.Empty:args[3].ToString());// int ws_color                  色情報
				p["lng"]                  = (args[4]==null?string.Empty:args[4].ToString());// float lng                     経度
				p["lat"]                  = (args[5]==null?string.Empty:args[5].ToString());// float lat                     緯度
				p["rad"]                  = (args[6]==null?string.Empty:args[6].ToString());// float rad                     距離感
				p["got_pt"]               = (args[7]==null?string.Empty:args[7].ToString());// int got_pt                    獲得ポイント
				p["mp_pt"]                = (args[8]==null?string.Empty:args[8].ToString());// int mp_pt                     総獲得ポイント
				p["status"]               = (args[9]==null?string.Empty:args[9].ToString());// int status                    プレイ結果
				p["skip"]                 = (args[10]==null?string.Empty:args[10].ToString());// int skip                      スキップ済みフラグ
				p["heart"]                = (args[11]==null?string.Empty:args[11].ToString());// int heart                     ハート数
				p["stars"]                = (args[12]==null?string.Empty:args[12].ToString());// int stars                     総獲得数
				break;
			}
			case CRAM_ID.CRAM_ID_48_MPMKRM: {
				url_action = postfix + "_MPMKRM.php";
				group = 1;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage                チャレンジステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                    イベントid
				p["nickname"]             = (args[2]==null?string.Empty:args[2].ToString());// string nickname               ニックネーム
				p["ws_color"]             = (args[3]==null?string.Empty:args[3].ToString());// int ws_color                  色情報
				p["lng"]                  = (args[4]==null?string.Empty:args[4].ToString());// float lng                     経度
				p["lat"]                  = (args[5]==null?string.Empty:args[5].ToString());// float lat                     緯度
				p["rad"]                  = (args[6]==null?string.Empty:args[6].ToString());// float rad                     距離感
				p["mp_pt"]                = (args[7]==null?string.Empty:args[7].ToString());// int mp_pt                     自分のメンバーポイント
				p["cur_stage"]            = (args[8]==null?string.Empty:args[8].ToString());// int cur_stage                 現在進行ステージ
				p["heart"]                = (args[9]==null?string.Empty:args[9].ToString());// int heart                     ハート数
				p["stars"]                = (args[10]==null?string.Empty:args[10].ToString());// int stars                     総獲得数
				break;
			}
			// The nineteen reads run from args[0] to args[18]; the five string fields among them
			// are sent empty when null.
			case CRAM_ID.CRAM_ID_49_MPMTCH: {
				url_action = postfix + "_MPMTCH.php";
				group = 1;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage                チャレンジステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                    イベントid
				p["nickname"]             = (args[2]==null?string.Empty:args[2].ToString());// string nickname               ニックネーム
				p["ws_color"]             = (args[3]==null?string.Empty:args[3].ToString());// int ws_color                  色情報
				p["lng"]                  = (args[4]==null?string.Empty:args[4].ToString());// float lng                     経度
				p["lat"]                  = (args[5]==null?string.Empty:args[5].ToString());// float lat                     緯度
				p["rad"]                  = (args[6]==null?string.Empty:args[6].ToString());// float rad                     距離感
				p["mp_pt"]                = (args[7]==null?string.Empty:args[7].ToString());// int mp_pt                     自分のメンバーポイント
				p["pcnt"]                 = (args[8]==null?string.Empty:args[8].ToString());// int pcnt                      プレイ回数
				p["member_cnt"]           = (args[9]==null?string.Empty:args[9].ToString());// int member_cnt                メンバーの数
				p["member"]               = (args[10]==null?string.Empty:args[10].ToString());// string member                 メンバー数
				p["boost"]                = (args[11]==null?string.Empty:args[11].ToString());// string boost                  ブースター数
				p["friend"]               = (args[12]==null?string.Empty:args[12].ToString());// string friend                 フレンズ数
				p["match_type"]           = (args[13]==null?string.Empty:args[13].ToString());// int match_type                マッチした方法
				p["match_cond"]           = (args[14]==null?string.Empty:args[14].ToString());// string match_cond             縛りした数
				p["match_cond_own"]       = (args[15]==null?string.Empty:args[15].ToString());// int match_cond_own            自分自身の条件ID
				p["match_sum"]            = (args[16]==null?string.Empty:args[16].ToString());// int match_sum                 PT算出
				p["heart"]                = (args[17]==null?string.Empty:args[17].ToString());// int heart                     ハート数
				p["stars"]                = (args[18]==null?string.Empty:args[18].ToString());// int stars                     総獲得数
				break;
			}
			// mp_rate at args[9] and win_rate at args[10] are separate keys, and both are copied
			// as given, with no rounding.
			case CRAM_ID.CRAM_ID_50_MPEWIN: {
				url_action = postfix + "_MPEWIN.php";
				group = 1;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage                チャレンジステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                    イベントid
				p["fin"]                  = (args[2]==null?string.Empty:args[2].ToString());// int fin                       プレイ完了
				p["ach"]                  = (args[3]==null?string.Empty:args[3].ToString());// int ach                       ボス討伐
				p["lng"]                  = (args[4]==null?string.Empty:args[4].ToString());// float lng                     経度
				p["lat"]                  = (args[5]==null?string.Empty:args[5].ToString());// float lat                     緯度
				p["rad"]                  = (args[6]==null?string.Empty:args[6].ToString());// float rad                     距離感
				p["got_pt"]               = (args[7]==null?string.Empty:args[7].ToString());// int got_pt                    獲得ポイント
				p["mp_pcnt"]              = (args[8]==null?string.Empty:args[8].ToString());// int mp_pcnt                   みんプレ勝利回数
				p["mp_rate"]              = (args[9]==null?string.Empty:args[9].ToString());// string mp_rate                勝率
				p["win_rate"]             = (args[10]==null?string.Empty:args[10].ToString());// float win_rate                勝率
				p["mp_pt"]                = (args[11]==null?string.Empty:args[11].ToString());// int mp_pt                     自分のメンバーポイント
				p["pcnt"]                 = (args[12]==null?string.Empty:args[12].ToString());// int pcnt                      プレイ回数
				p["is_mst"]               = (args[13]==null?string.Empty:args[13].ToString());// int is_mst                    MasterGuard保持時間フラグ
				p["member_cnt"]           = (args[14]==null?string.Empty:args[14].ToString());// int member_cnt                メンバーの数
				p["rank"]                 = (args[15]==null?string.Empty:args[15].ToString());// string rank                   ランキング順位
				p["member"]               = (args[16]==null?string.Empty:args[16].ToString());// string member                 メンバー数
				p["boost"]                = (args[17]==null?string.Empty:args[17].ToString());// string boost                  ブースター数
				p["friend"]               = (args[18]==null?string.Empty:args[18].ToString());// string friend                 フレンズ数
				p["join_type"]            = (args[19]==null?string.Empty:args[19].ToString());// string join_type              希望ジャンル識別名
				p["stv_cnt"]              = (args[20]==null?string.Empty:args[20].ToString());// int stv_cnt                   StarVIP購入した回数
				p["heart"]                = (args[21]==null?string.Empty:args[21].ToString());// int heart                     ハート数
				p["stars"]                = (args[22]==null?string.Empty:args[22].ToString());// int stars                     総獲得数
				break;
			}
			// try_cnt, lap_num and te_pcnt take args[7] to args[9], so score is args[10] here
			// against args[8] in WIN1090. intervalDay is read from args[31].
			case CRAM_ID.CRAM_ID_56_TEWIN: {
				url_action = postfix + "_TEWIN.php";
				group = 1;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage                チャレンジステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                    イベントid
				p["tgt_fmt"]              = (args[2]==null?string.Empty:args[2].ToString());// int tgt_fmt                   属性
				p["tgt_rev"]              = (args[3]==null?string.Empty:args[3].ToString());// int tgt_rev                   リビジョン
				p["tgt_seg"]              = (args[4]==null?string.Empty:args[4].ToString());// string tgt_seg                課金セグメント
				p["tgt_mode"]             = (args[5]==null?string.Empty:args[5].ToString());// string tgt_mode               プレイモード
				p["won"]                  = (args[6]==null?string.Empty:args[6].ToString());// int won                       勝利
				p["try_cnt"]              = (args[7]==null?string.Empty:args[7].ToString());// int try_cnt                   プレイ回数
				p["lap_num"]              = (args[8]==null?string.Empty:args[8].ToString());// int lap_num                   周数
				p["te_pcnt"]              = (args[9]==null?string.Empty:args[9].ToString());// int te_pcnt                   トライアルイベントプレイ回数
				p["score"]                = (args[10]==null?string.Empty:args[10].ToString());// int score                     スコア
				p["gotstars"]             = (args[11]==null?string.Empty:args[11].ToString());// int gotstars                  獲得スター
				p["pmoves"]               = (args[12]==null?string.Empty:args[12].ToString());// int pmoves                    プレイ手数
				p["ptime"]                = (args[13]==null?string.Empty:args[13].ToString());// int ptime                     プレイ時間
				p["pcnt"]                 = (args[14]==null?string.Empty:args[14].ToString());// int pcnt                      プレイ回数
				p["max_combo"]            = (args[15]==null?string.Empty:args[15].ToString());// int max_combo                 最大コンボ数
				p["heart"]                = (args[16]==null?string.Empty:args[16].ToString());// int heart                     ハート数
				p["stars"]                = (args[17]==null?string.Empty:args[17].ToString());// int stars                     総スター数
				p["use_boost"]            = (args[18]==null?string.Empty:args[18].ToString());// string use_boost              プレイ中ブースター使用数
				p["last_login"]           = (args[19]==null?string.Empty:args[19].ToString());// int last_login                最終ログイン
				p["game_start"]           = (args[20]==null?string.Empty:args[20].ToString());// int game_start                ゲーム開始
				p["first_purchase"]       = (args[21]==null?string.Empty:args[21].ToString());// int first_purchase            初回購入
				p["startup_count"]        = (args[22]==null?string.Empty:args[22].ToString());// long startup_count            起動回数
				p["play_count"]           = (args[23]==null?string.Empty:args[23].ToString());// long play_count               プレイ回数
				p["total_win"]            = (args[24]==null?string.Empty:args[24].ToString());// long total_win                総プレイ回数(勝)
				p["total_lose"]           = (args[25]==null?string.Empty:args[25].ToString());// long total_lose               総プレイ回数(負)
				p["win_rate"]             = (args[26]==null?string.Empty:args[26].ToString());// float win_rate                勝率
				p["purchase_count"]       = (args[27]==null?string.Empty:args[27].ToString());// long purchase_count           課金回数
				p["total_time"]           = (args[28]==null?string.Empty:args[28].ToString());// long total_time               総プレイ時間
				p["partner"]              = (args[29]==null?string.Empty:args[29].ToString());// int partner                   パートナー情報
				p["drops_num"]            = (args[30]==null?string.Empty:args[30].ToString());// int drops_num                 マップドロップ数
				p["intervalDay"]          = (args[31]==null?string.Empty:args[31].ToString());// int intervalDay               intevalDay
				p["result_type"]          = (args[32]==null?string.Empty:args[32].ToString());// string result_type            リザルト画面での選択項目
				break;
			}
			// ETRY's keys with try_cnt and te_pcnt inserted at args[2] and args[3]; play_time
			// moves to args[4].
			case CRAM_ID.CRAM_ID_57_TETRY: {
				url_action = postfix + "_TETRY.php";
				group = 1;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage                 チャレンジステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                    イベントid
				p["try_cnt"]              = (args[2]==null?string.Empty:args[2].ToString());// int try_cnt                   プレイ回数
				p["te_pcnt"]              = (args[3]==null?string.Empty:args[3].ToString());// int te_pcnt                   トライアルイベントプレイ回数
				p["play_time"]            = (args[4]==null?string.Empty:args[4].ToString());// int play_time                 プレイ時間（秒）
				p["last_stage"]           = (args[5]==null?string.Empty:args[5].ToString());// int last_stage                前回ステージ
				p["last_time"]            = (args[6]==null?string.Empty:args[6].ToString());// int last_time                 前回開始時刻
				p["sts_count"]            = (args[7]==null?string.Empty:args[7].ToString());// int sts_count                 挑戦回数
				p["sts_time"]             = (args[8]==null?string.Empty:args[8].ToString());// int sts_time                  プレイ時間（秒）
				p["cur_stage"]            = (args[9]==null?string.Empty:args[9].ToString());// int cur_stage                 挑戦済みステージ
				p["heart"]                = (args[10]==null?string.Empty:args[10].ToString());// int heart                     ハート
				p["stars"]                = (args[11]==null?string.Empty:args[11].ToString());// int stars                     スター
				break;
			}
			case CRAM_ID.CRAM_ID_58_EVENTR: {
				url_action = postfix + "_EVENTR.php";
				group = 1;
				p["evt_id"]               = (args[0]==null?string.Empty:args[0].ToString());// int evt_id                    イベントid
				p["entr_cnt"]             = (args[1]==null?string.Empty:args[1].ToString());// int entr_cnt                  イベント入場回数
				p["route"]                = (args[2]==null?string.Empty:args[2].ToString());// int route                     アクセス経路
				p["last_buy_kind"]        = (args[3]==null?string.Empty:args[3].ToString());// int last_buy_kind             最終購入種類
				p["last_buy_id"]          = (args[4]==null?string.Empty:args[4].ToString());// int last_buy_id               最終購入ID
				p["delay"]                = (args[5]==null?string.Empty:args[5].ToString());// long delay                    IAPビュー表示から購入までの時間
				p["iapcount"]             = (args[6]==null?string.Empty:args[6].ToString());// long iapcount                 イベント内IAP購入回数
				p["cur_stage"]            = (args[7]==null?string.Empty:args[7].ToString());// int cur_stage                 挑戦済みステージ
				p["heart"]                = (args[8]==null?string.Empty:args[8].ToString());// int heart                     ハート
				p["stars"]                = (args[9]==null?string.Empty:args[9].ToString());// int stars                     スター
				break;
			}
			case CRAM_ID.CRAM_ID_59_TERWD: {
				url_action = postfix + "_TERWD.php";
				group = 1;
				p["evt_id"]               = (args[0]==null?string.Empty:args[0].ToString());// int evt_id                    イベントID
				p["rwd_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int rwd_id                    報酬ID
				p["try_cnt"]              = (args[2]==null?string.Empty:args[2].ToString());// int try_cnt                   規定クリア回数
				p["te_pcnt"]              = (args[3]==null?string.Empty:args[3].ToString());// int te_pcnt                   トライアルイベントプレイ回数
				p["cur_stage"]            = (args[4]==null?string.Empty:args[4].ToString());// int cur_stage                 挑戦済みステージ
				p["heart"]                = (args[5]==null?string.Empty:args[5].ToString());// int heart                     ハート
				p["stars"]                = (args[6]==null?string.Empty:args[6].ToString());// int stars                     スター
				break;
			}
			// Seven fields, and no heart or stars keys, which every other MP case above sends.
			case CRAM_ID.CRAM_ID_60_MPAUTO: {
				url_action = postfix + "_MPAUTO.php";
				group = 1;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage                チャレンジステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                    イベントid
				p["nickname"]             = (args[2]==null?string.Empty:args[2].ToString());// string nickname               ニックネーム
				p["ws_color"]             = (args[3]==null?string.Empty:args[3].ToString());// int ws_color                  このルートの中でのカラーコード
				p["result"]               = (args[4]==null?string.Empty:args[4].ToString());// int result                    マッチ結果
				p["ave_pt"]               = (args[5]==null?string.Empty:args[5].ToString());// float ave_pt                  他人の平均MP
				p["mp_pt"]                = (args[6]==null?string.Empty:args[6].ToString());// int mp_pt                     自分のMP
				break;
			}
			// Sixteen keys; the four long sales figures sit at args[3], args[4], args[6] and
			// args[7].
			case CRAM_ID.CRAM_ID_61_SALESC: {
				url_action = postfix + "_SALESC.php";
				group = 1;
				p["evt_id"]               = (args[0]==null?string.Empty:args[0].ToString());// int evt_id                    イベントID
				p["play_cnt"]             = (args[1]==null?string.Empty:args[1].ToString());// int play_cnt                  イベントのプレイ回数
				p["seg"]                  = (args[2]==null?string.Empty:args[2].ToString());// int seg                       課金セグメント
				p["iapvol"]               = (args[3]==null?string.Empty:args[3].ToString());// long iapvol                   課金-売上高
				p["iapcount"]             = (args[4]==null?string.Empty:args[4].ToString());// long iapcount                 課金-回数
				p["result"]               = (args[5]==null?string.Empty:args[5].ToString());// int result                    結果
				p["all_iapvol"]           = (args[6]==null?string.Empty:args[6].ToString());// long all_iapvol               通常課金を含めた合計-売上高
				p["all_iapcount"]         = (args[7]==null?string.Empty:args[7].ToString());// long all_iapcount             通常課金を含めた合計-回数
				p["first_iaptime"]        = (args[8]==null?string.Empty:args[8].ToString());// int first_iaptime             初課金時間
				p["use_before_boost"]     = (args[9]==null?string.Empty:args[9].ToString());// int use_before_boost          事前購入されたブースター使用回数
				p["use_play_boost"]       = (args[10]==null?string.Empty:args[10].ToString());// int use_play_boost            プレイ中に補充されたブースター使用回数
				p["kind"]                 = (args[11]==null?string.Empty:args[11].ToString());// int kind                      内容の種類
				p["amount"]               = (args[12]==null?string.Empty:args[12].ToString());// int amount                    個数
				p["cur_stage"]            = (args[13]==null?string.Empty:args[13].ToString());// int cur_stage                 挑戦済みステージ
				p["heart"]                = (args[14]==null?string.Empty:args[14].ToString());// int heart                     ハート
				p["stars"]                = (args[15]==null?string.Empty:args[15].ToString());// int stars                     スター
				break;
			}
			case CRAM_ID.CRAM_ID_62_SALESU: {
				url_action = postfix + "_SALESU.php";
				group = 1;
				p["evt_id"]               = (args[0]==null?string.Empty:args[0].ToString());// int evt_id                    イベントID
				p["step"]                 = (args[1]==null?string.Empty:args[1].ToString());// int tep                       選択したステップ番号
				p["count"]                = (args[2]==null?string.Empty:args[2].ToString());// int count                     当該セールでの挑戦回数
				p["enter"]                = (args[3]==null?string.Empty:args[3].ToString());// int enter                     セール画面回数
				p["seg"]                  = (args[4]==null?string.Empty:args[4].ToString());// int seg                       課金セグメント
				p["iapvol"]               = (args[5]==null?string.Empty:args[5].ToString());// long iapvol                   課金-売上高
				p["iapcount"]             = (args[6]==null?string.Empty:args[6].ToString());// long iapcount                 課金-回数
				p["result"]               = (args[7]==null?string.Empty:args[7].ToString());// int result                    結果
				p["all_iapvol"]           = (args[8]==null?string.Empty:args[8].ToString());// long all_iapvol               通常課金を含めた合計-売上高
				p["all_iapcount"]         = (args[9]==null?string.Empty:args[9].ToString());// long all_iapcount             通常課金を含めた合計-回数
				p["first_iaptime"]        = (args[10]==null?string.Empty:args[10].ToString());// int first_iaptime             初課金時間
				p["last_evt_id"]          = (args[11]==null?string.Empty:args[11].ToString());// int last_evt_id               最終イベントID
				p["cur_stage"]            = (args[12]==null?string.Empty:args[12].ToString());// int cur_stage                 挑戦済みステージ
				p["heart"]                = (args[13]==null?string.Empty:args[13].ToString());// int heart                     ハート
				p["stars"]                = (args[14]==null?string.Empty:args[14].ToString());// int stars                     スター
				break;
			}
			// kind is args[0] and pco, the fifteenth value, is args[14]. The key is campeign_id,
			// spelled as written.
			case CRAM_ID.CRAM_ID_67_GETG: {
				url_action = postfix + "_GETG.php";
				group = 1;
				p["kind"]                 = (args[0]==null?string.Empty:args[0].ToString());// int kind                      入手内容種別
				p["iapid"]                = (args[1]==null?string.Empty:args[1].ToString());// int iapid                     購入商品ID
				p["campeign_id"]          = (args[2]==null?string.Empty:args[2].ToString());// string campeign_id            キャンペーン番号
				p["get_mc"]               = (args[3]==null?string.Empty:args[3].ToString());// int get_mc                    課金金貨数
				p["get_sc"]               = (args[4]==null?string.Empty:args[4].ToString());// int get_sc                    ゲーム内金貨数
				p["evt_id"]               = (args[5]==null?string.Empty:args[5].ToString());// int evt_id                    イベントID
				p["last_evt_id"]          = (args[6]==null?string.Empty:args[6].ToString());// int last_evt_id               最終イベントID
				p["cur_stage"]            = (args[7]==null?string.Empty:args[7].ToString());// int cur_stage                 現在進行ステージ
				p["tgt_seg"]              = (args[8]==null?string.Empty:args[8].ToString());// int tgt_seg                   課金セグメント
				p["purchase_amount"]      = (args[9]==null?string.Empty:args[9].ToString());// int purchase_amount           PURCHASE総額
				p["arppu"]                = (args[10]==null?string.Empty:args[10].ToString());// int arppu                     PCO総額
				p["t_purchase_amount"]    = (args[11]==null?string.Empty:args[11].ToString());// int t_purchase_amount         TOTAL購入額
				p["m_tgt_seg"]            = (args[12]==null?string.Empty:args[12].ToString());// int m_tgt_seg                 拡張課金セグメント
				p["m_purchase_amount"]    = (args[13]==null?string.Empty:args[13].ToString());// int m_purchase_amount         拡張合計課金額
				p["pco"]                  = (args[14]==null?string.Empty:args[14].ToString());// int pco                       OTPO状態
				break;
			}
			// Shares nine keys with GETG, evt_id through m_purchase_amount, but has no pco key.
			case CRAM_ID.CRAM_ID_67_SPDG: {
				url_action = postfix + "_SPDG.php";
				group = 1;
				p["kind"]                 = (args[0]==null?string.Empty:args[0].ToString());// int kind                      アイテム使用種別
				p["use_mc"]               = (args[1]==null?string.Empty:args[1].ToString());// int use_mc                    課金金貨数
				p["use_sc"]               = (args[2]==null?string.Empty:args[2].ToString());// int use_sc                    ゲーム内金貨数
				p["evt_id"]               = (args[3]==null?string.Empty:args[3].ToString());// int evt_id                    イベントID
				p["last_evt_id"]          = (args[4]==null?string.Empty:args[4].ToString());// int last_evt_id               最終イベントID
				p["cur_stage"]            = (args[5]==null?string.Empty:args[5].ToString());// int cur_stage                 現在進行ステージ
				p["tgt_seg"]              = (args[6]==null?string.Empty:args[6].ToString());// int tgt_seg                   課金セグメント
				p["purchase_amount"]      = (args[7]==null?string.Empty:args[7].ToString());// int purchase_amount           PURCHASE総額
				p["arppu"]                = (args[8]==null?string.Empty:args[8].ToString());// int arppu                     PCO総額
				p["t_purchase_amount"]    = (args[9]==null?string.Empty:args[9].ToString());// int t_purchase_amount         TOTAL購入額
				p["m_tgt_seg"]            = (args[10]==null?string.Empty:args[10].ToString());// int m_tgt_seg                 拡張課金セグメント
				p["m_purchase_amount"]    = (args[11]==null?string.Empty:args[11].ToString());// int m_purchase_amount         拡張合計課金額
				break;
			}
			case CRAM_ID.CRAM_ID_71_ADTRY: {
				url_action = postfix + "_ADTRY.php";
				group = 1;
				p["media"]                = (args[0]==null?string.Empty:args[0].ToString());// int media                      動画広告枠
				p["disp_cnt"]             = (args[1]==null?string.Empty:args[1].ToString());// int disp_cnt                  視聴可能回数
				p["type"]                 = (args[2]==null?string.Empty:args[2].ToString());// int type                      入口ダイアログの種類
				p["last_evt_id"]          = (args[3]==null?string.Empty:args[3].ToString());// int last_evt_id               最終イベントID
				p["cur_stage"]            = (args[4]==null?string.Empty:args[4].ToString());// int cur_stage                 片道ステージ通過情報
				break;
			}
			case CRAM_ID.CRAM_ID_72_ADW: {
				url_action = postfix + "_ADW.php";
				group = 1;
				p["watch"]                = (args[0]==null?string.Empty:args[0].ToString());// int watch                       視聴可否
				p["media"]                = (args[1]==null?string.Empty:args[1].ToString());// int media                    画像広告枠
				p["movie_id"]             = (args[2]==null?string.Empty:args[2].ToString());// string movie_id              動画ID
				p["disp_cnt"]             = (args[3]==null?string.Empty:args[3].ToString());// int disp_cnt                 視聴可能回数
				p["today_ply"]            = (args[4]==null?string.Empty:args[4].ToString());// int today_ply                本日視聴回数
				p["type"]                 = (args[5]==null?string.Empty:args[5].ToString());// int type                     入口ダイアログの種類
				p["last_evt_id"]          = (args[6]==null?string.Empty:args[6].ToString());// int last_evt_id               最終イベントID
				p["cur_stage"]            = (args[7]==null?string.Empty:args[7].ToString());// int cur_stage                現在進行ステージ
				p["kind"]                 = (args[8]==null?string.Empty:args[8].ToString());// int kind                     報酬種類
				p["amount"]               = (args[9]==null?string.Empty:args[9].ToString());// int amount                   報酬数
				break;
			}
			// Group 0 and the _DAU.php script. This record is queued with isSendDAU false and is
			// separate from the request that ServerCramDauSend builds.
			case CRAM_ID.CRAM_ID_73_DAU: {
				url_action = postfix + "_DAU.php";
				group = 0;
				p["vid"]                  = (args[0]==null?string.Empty:args[0].ToString());// int vid
				p["osver"]                = (args[1]==null?string.Empty:args[1].ToString());// int osver
				p["mem"]                  = (args[2]==null?string.Empty:args[2].ToString());// int mem
				p["ic"]                   = (args[3]==null?string.Empty:args[3].ToString());// int ic
				p["gdv"]                  = (args[4]==null?string.Empty:args[4].ToString());// int gdv
				p["gender"]               = (args[5]==null?string.Empty:args[5].ToString());// int gender
				p["idfa"]                 = (args[6]==null?string.Empty:args[6].ToString());// int idfa
				p["idfa_state"]           = (args[7]==null?string.Empty:args[7].ToString());// int idfa_state
				p["intervalDay"]          = (args[8]==null?string.Empty:args[8].ToString());// int intervalDay		間隔日数
				break;
			}
			// GETM has no arppu key, unlike GETG; purchase_amount is args[8] and t_purchase_amount
			// is args[9].
			case CRAM_ID.CRAM_ID_74_GETM: {
				url_action = postfix + "_GETM.php";
				group = 1;
				p["kind"]                 = (args[0]==null?string.Empty:args[0].ToString());// int kind                    入手内容種別
				p["get_medal"]            = (args[1]==null?string.Empty:args[1].ToString());// int get_medal                得たメダル数
				p["add_medal"]            = (args[2]==null?string.Empty:args[2].ToString());// int add_medal                おまけ分メダル数
				p["medal_num"]            = (args[3]==null?string.Empty:args[3].ToString());// int medal_num                取得後メダル数
				p["evt_id"]               = (args[4]==null?string.Empty:args[4].ToString());// int evt_id                   イベントID
				p["last_evt_id"]          = (args[5]==null?string.Empty:args[5].ToString());// int last_evt_id              最終イベントID
				p["cur_stage"]            = (args[6]==null?string.Empty:args[6].ToString());// int cur_stage                現在進行ステージ
				p["tgt_seg"]              = (args[7]==null?string.Empty:args[7].ToString());// int tgt_seg                  課金セグメント
				p["purchase_amount"]      = (args[8]==null?string.Empty:args[8].ToString());// int purchase_amount          PURCHASE総額
				p["t_purchase_amount"]    = (args[9]==null?string.Empty:args[9].ToString());// int t_purchase_amount        TOTAL購入額
				p["m_tgt_seg"]            = (args[10]==null?string.Empty:args[10].ToString());// int m_tgt_seg                拡張課金セグメント
				p["m_purchase_amount"]    = (args[11]==null?string.Empty:args[11].ToString());// int m_purchase_amount        拡張合計課金額
				break;
			}
			case CRAM_ID.CRAM_ID_75_SPDM: {
				url_action = postfix + "_SPDM.php";
				group = 1;
				p["prize_code"]           = (args[0]==null?string.Empty:args[0].ToString());// int prize_code               交換対象
				p["use_medal"]            = (args[1]==null?string.Empty:args[1].ToString());// int use_medal                消費数
				p["medal_num"]            = (args[2]==null?string.Empty:args[2].ToString());// int medal_num                残メダル数
				p["last_evt_id"]          = (args[3]==null?string.Empty:args[3].ToString());// int last_evt_id              最終イベントID
				p["cur_stage"]            = (args[4]==null?string.Empty:args[4].ToString());// int cur_stage                現在進行ステージ
				p["tgt_seg"]              = (args[5]==null?string.Empty:args[5].ToString());// int tgt_seg                  課金セグメント
				p["purchase_amount"]      = (args[6]==null?string.Empty:args[6].ToString());// int purchase_amount          PURCHASE総額
				p["t_purchase_amount"]    = (args[7]==null?string.Empty:args[7].ToString());// int t_purchase_amount        TOTAL購入額
				p["m_tgt_seg"]            = (args[8]==null?string.Empty:args[8].ToString());// int m_tgt_seg                拡張課金セグメント
				p["m_purchase_amount"]    = (args[9]==null?string.Empty:args[9].ToString());// int m_purchase_amount        拡張合計課金額
				break;
			}
			// MDLSENTR and SSTREENTR below read the same five positions into the same keys.
			case CRAM_ID.CRAM_ID_75_MDLSENTR: {
				url_action = postfix + "_MDLSENTR.php";
				group = 1;
				p["entr_cnt"]             = (args[0]==null?string.Empty:args[0].ToString());// int entr_cnt                交換場入場回数
				p["route"]                = (args[1]==null?string.Empty:args[1].ToString());// int route                   アクセス経路
				p["medal_num"]            = (args[2]==null?string.Empty:args[2].ToString());// int medal_num               保持メダル数
				p["last_evt_id"]          = (args[3]==null?string.Empty:args[3].ToString());// int last_evt_id             最終イベントID
				p["cur_stage"]            = (args[4]==null?string.Empty:args[4].ToString());// int cur_stage               現在進行ステージ
				break;
			}
			case CRAM_ID.CRAM_ID_76_SSTREENTR: {
				url_action = postfix + "_SSTREENTR.php";
				group = 1;
				p["entr_cnt"]             = (args[0]==null?string.Empty:args[0].ToString());// int entr_cnt                交換場入場回数
				p["route"]                = (args[1]==null?string.Empty:args[1].ToString());// int route                   アクセス経路
				p["medal_num"]            = (args[2]==null?string.Empty:args[2].ToString());// int medal_num               保持メダル数
				p["last_evt_id"]          = (args[3]==null?string.Empty:args[3].ToString());// int last_evt_id             最終イベントID
				p["cur_stage"]            = (args[4]==null?string.Empty:args[4].ToString());// int cur_stage               現在進行ステージ
				break;
			}
			case CRAM_ID.CRAM_ID_77_EDBUYC: {
				url_action = postfix + "_EDBUYC.php";
				group = 1;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage               チャレンジ未クリアステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                  イベントid
				p["col_cookie"]           = (args[2]==null?string.Empty:args[2].ToString());// int col_cookie              コンティニュー要求時の持ちクッキー数
				p["sts_cnt"]              = (args[3]==null?string.Empty:args[3].ToString());// int sts_cnt                 購入に要したコンティニュー回数
				p["result"]               = (args[4]==null?string.Empty:args[4].ToString());// int result                  選択結果
				p["t_cookies"]            = (args[5]==null?string.Empty:args[5].ToString());// int t_cookies               持ちクッキー数
				break;
			}
			// EDSKIP and EDRST below assign identical keys from identical positions.
			case CRAM_ID.CRAM_ID_78_EDSKIP: {
				url_action = postfix + "_EDSKIP.php";
				group = 1;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage               チャレンジ未クリアステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                  イベントid
				p["map_no"]               = (args[2]==null?string.Empty:args[2].ToString());// int map_no                  マップNo
				p["root_no"]              = (args[3]==null?string.Empty:args[3].ToString());// int root_no                 ルート番号
				p["use_heart"]            = (args[4]==null?string.Empty:args[4].ToString());// int use_heart               スキップに利用したハート数
				p["heart"]                = (args[5]==null?string.Empty:args[5].ToString());// int heart                   現在所持ハート数
				break;
			}
			case CRAM_ID.CRAM_ID_79_EDRST: {
				url_action = postfix + "_EDRST.php";
				group = 1;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage               チャレンジ未クリアステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                  イベントid
				p["map_no"]               = (args[2]==null?string.Empty:args[2].ToString());// int map_no                  マップNo
				p["root_no"]              = (args[3]==null?string.Empty:args[3].ToString());// int root_no                 ルート番号
				p["use_heart"]            = (args[4]==null?string.Empty:args[4].ToString());// int use_heart               スキップに利用したハート数
				p["heart"]                = (args[5]==null?string.Empty:args[5].ToString());// int heart                   現在所持ハート数
				break;
			}
			// rate arrives as a float from EventDungeonCookieBonus; its ToString output is posted
			// under rate.
			case CRAM_ID.CRAM_ID_80_EDCCB: {
				url_action = postfix + "_EDCCB.php";
				group = 1;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage               チャレンジ未クリアステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                  イベントid
				p["cost"]                 = (args[2]==null?string.Empty:args[2].ToString());// int cost                    クッキーボーナスにかかるコスト
				p["rate"]                 = (args[3]==null?string.Empty:args[3].ToString());// int rate                    クッキーボーナス倍率
				p["kind"]                 = (args[4]==null?string.Empty:args[4].ToString());// int kind                    コスト内容種別
				p["col_cookie"]           = (args[5]==null?string.Empty:args[5].ToString());// int col_cookie              ボーナス要求時の持ちクッキー数
				p["result"]               = (args[6]==null?string.Empty:args[6].ToString());// int result                  選択結果
				p["t_cookies"]            = (args[7]==null?string.Empty:args[7].ToString());// int t_cookies               持ちクッキー数
				break;
			}
			case CRAM_ID.CRAM_ID_81_GETCCC: {
				url_action = postfix + "_GETCCC.php";
				group = 1;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage               チャレンジ未クリアステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                  イベントid
				p["place"]                = (args[2]==null?string.Empty:args[2].ToString());// int place                   入手場所
				p["get_cookie"]           = (args[3]==null?string.Empty:args[3].ToString());// int get_cookie              入手クッキー数
				p["t_cookies"]            = (args[4]==null?string.Empty:args[4].ToString());// int t_cookies               入手クッキー数
				break;
			}
			case CRAM_ID.CRAM_ID_82_EDGL: {
				url_action = postfix + "_EDGL.php";
				group = 1;
				p["evt_id"]               = (args[0]==null?string.Empty:args[0].ToString());// int evt_id                  イベントID
				p["map_no"]               = (args[1]==null?string.Empty:args[1].ToString());// int map_no                  マップNo
				p["root_no"]              = (args[2]==null?string.Empty:args[2].ToString());// int root_no                 ルートNo
				p["clear_count"]          = (args[3]==null?string.Empty:args[3].ToString());// int clear_count             ルート攻略回数
				p["t_cookies"]            = (args[4]==null?string.Empty:args[4].ToString());// int t_cookies               イベント終了時点での持ちクッキー数
				break;
			}
			case CRAM_ID.CRAM_ID_83_ERWD5: {
				url_action = postfix + "_ERWD5.php";
				group = 1;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage               チャレンジステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                  イベントID
				p["map_no"]               = (args[2]==null?string.Empty:args[2].ToString());// int map_no                  マップNo
				p["root_no"]              = (args[3]==null?string.Empty:args[3].ToString());// int root_no                 ルート番号
				p["rwd_kind"]             = (args[4]==null?string.Empty:args[4].ToString());// string rwd_kind             報酬種別
				p["rwd_id"]               = (args[5]==null?string.Empty:args[5].ToString());// int rwd_id                  報酬ID
				p["t_cookies"]            = (args[6]==null?string.Empty:args[6].ToString());// int t_cookies               持ちクッキー数
				break;
			}
			// evt_id is args[0] and tgt_stage is args[1], the reverse of the TRY and WIN cases.
			case CRAM_ID.CRAM_ID_84_USEB: {
				url_action = postfix + "_USEB.php";
				group = 1;
				p["evt_id"]               = (args[0]==null?string.Empty:args[0].ToString());// int evt_id                  イベントID
				p["tgt_stage"]            = (args[1]==null?string.Empty:args[1].ToString());// int tgt_stage               チャレンジステージ
				p["win_cond"]             = (args[2]==null?string.Empty:args[2].ToString());// int win_cond                クリア条件
				p["sts_count"]            = (args[3]==null?string.Empty:args[3].ToString());// int sts_count               挑戦回数
				p["score"]                = (args[4]==null?string.Empty:args[4].ToString());// int score                   スコア
				p["stars"]                = (args[5]==null?string.Empty:args[5].ToString());// int stars                   獲得目標数
				p["remain_move"]          = (args[6]==null?string.Empty:args[6].ToString());// int remain_move             残り手数
				p["remain_time"]          = (args[7]==null?string.Empty:args[7].ToString());// float remain_time           残り時間（秒）
				p["pcnt"]                 = (args[8]==null?string.Empty:args[8].ToString());// int pcnt                    プレイ回数
				p["try_cnt"]              = (args[9]==null?string.Empty:args[9].ToString());// int try_cnt                 規定クリア回数
				p["te_pcnt"]              = (args[10]==null?string.Empty:args[10].ToString());// int te_pcnt                 トライアルイベントプレイ回数
				p["amount"]               = (args[11]==null?string.Empty:args[11].ToString());// int amount                  使用数量
				p["place"]                = (args[12]==null?string.Empty:args[12].ToString());// int place                   場面
				p["use_type"]             = (args[13]==null?string.Empty:args[13].ToString());// int use_type                使用方法
				p["kind"]                 = (args[14]==null?string.Empty:args[14].ToString());// int kind                    種別
				p["boost"]                = (args[15]==null?string.Empty:args[15].ToString());// string boost                その時点で保有しているブースター
				p["heart"]                = (args[16]==null?string.Empty:args[16].ToString());// int heart                   所持ハート
				break;
			}
			case CRAM_ID.CRAM_ID_85_GETB: {
				url_action = postfix + "_GETB.php";
				group = 1;
				p["evt_id"]               = (args[0]==null?string.Empty:args[0].ToString());// int evt_id                  イベントID
				p["try_cnt"]              = (args[1]==null?string.Empty:args[1].ToString());// int try_cnt                 規定クリア回数
				p["te_pcnt"]              = (args[2]==null?string.Empty:args[2].ToString());// int te_pcnt                 トライアルイベントプレイ回数
				p["cost"]                 = (args[3]==null?string.Empty:args[3].ToString());// int cost                    購入することによって発生する経費
				p["amount"]               = (args[4]==null?string.Empty:args[4].ToString());// int amount                  取得した数量
				p["place"]                = (args[5]==null?string.Empty:args[5].ToString());// int place                   場面
				p["get_type"]             = (args[6]==null?string.Empty:args[6].ToString());// int get_type                取得方法
				p["kind"]                 = (args[7]==null?string.Empty:args[7].ToString());// int kind                    種別
				p["get_boost"]            = (args[8]==null?string.Empty:args[8].ToString());// string get_boost            取得したブースター
				p["boost"]                = (args[9]==null?string.Empty:args[9].ToString());// string boost                その時点で保有しているブースター
				p["last_evt_id"]          = (args[10]==null?string.Empty:args[10].ToString());// int last_evt_id             最終イベントID
				p["cur_stage"]            = (args[11]==null?string.Empty:args[11].ToString());// int cur_stage               それまでクリアしたステージ
				p["heart"]                = (args[12]==null?string.Empty:args[12].ToString());// int heart                   所持ハート
				p["stars"]                = (args[13]==null?string.Empty:args[13].ToString());// int stars                   総獲得数
				break;
			}
			// Back on group 0 between group 1 neighbours; the field list has no evt_id.
			case CRAM_ID.CRAM_ID_85_PCOENTR: {
				url_action = postfix + "_PCOENTR.php";
				group = 0;
				p["iapid"]                = (args[0]==null?string.Empty:args[0].ToString());// int iapid                     購入商品ID
				p["isbuy"]                = (args[1]==null?string.Empty:args[1].ToString());// int isbuy                     購入したか
				p["place"]                = (args[2]==null?string.Empty:args[2].ToString());// int place                     PCO購入提示場面
				p["start_time"]           = (args[3]==null?string.Empty:args[3].ToString());// int start_time                PCO購入提示開始日時
				p["cur_time"]             = (args[4]==null?string.Empty:args[4].ToString());// int cur_time                  PCO購入提示日時
				p["end_time"]             = (args[5]==null?string.Empty:args[5].ToString());// int end_time                  PCO購入提示終了日時
				p["purchase_seg"]         = (args[6]==null?string.Empty:args[6].ToString());// int purchase_seg              購入額セグメント
				p["purchase_amount"]      = (args[7]==null?string.Empty:args[7].ToString());// int purchase_amount           PURCHASE総額
				p["arppu_seg"]            = (args[8]==null?string.Empty:args[8].ToString());// int arppu_seg                 PCO総額セグメント
				p["arppu"]                = (args[9]==null?string.Empty:args[9].ToString());// int arppu                     PCO総額
				break;
			}
			// The keys GiftKind, ItemKind and ItemID keep their capital letters, unlike the
			// lower-case gift_kind and item_kind of the LGI case.
			case CRAM_ID.CRAM_ID_86_USEIT: {
				url_action = postfix + "_USEIT.php";
				group = 1;
				p["evt_id"]               = (args[0]==null?string.Empty:args[0].ToString());// int evt_id                  イベントID
				p["tgt_stage"]            = (args[1]==null?string.Empty:args[1].ToString());// int tgt_stage               チャレンジステージ
				p["GiftKind"]             = (args[2]==null?string.Empty:args[2].ToString());// int GiftKind                消失種別
				p["ItemKind"]             = (args[3]==null?string.Empty:args[3].ToString());// int ItemKind                消失プレゼント種別
				p["ItemID"]               = (args[4]==null?string.Empty:args[4].ToString());// int ItemID                  消失プレゼント内容
				p["amount"]               = (args[5]==null?string.Empty:args[5].ToString());// int amount                  消失プレゼント個数
				p["place"]                = (args[6]==null?string.Empty:args[6].ToString());// int place                   消失場所
				p["remain"]               = (args[7]==null?string.Empty:args[7].ToString());// int remain                  場面
				p["loseCount"]            = (args[8]==null?string.Empty:args[8].ToString());// int loseCount               負け数
				p["purchase_amount"]      = (args[9]==null?string.Empty:args[9].ToString());// int purchase_amount         PURCHASE総額
				p["t_purchase_amount"]    = (args[10]==null?string.Empty:args[10].ToString());// int t_purchase_amount       TOTAL購入額
				p["m_tgt_seg"]            = (args[11]==null?string.Empty:args[11].ToString());// int m_tgt_seg               拡張課金セグメント
				p["m_purchase_amount"]    = (args[12]==null?string.Empty:args[12].ToString());// int m_purchase_amount       拡張合計課金額
				p["heart"]                = (args[13]==null?string.Empty:args[13].ToString());// int heart                   所持ハート
				break;
			}
			case CRAM_ID.CRAM_ID_87_GETIT: {
				url_action = postfix + "_GETIT.php";
				group = 1;
				p["evt_id"]               = (args[0]==null?string.Empty:args[0].ToString());// int evt_id                  イベントID
				p["tgt_stage"]            = (args[1]==null?string.Empty:args[1].ToString());// int tgt_stage               チャレンジステージ
				p["GiftKind"]             = (args[2]==null?string.Empty:args[2].ToString());// int GiftKind                取得アイテム種別
				p["ItemKind"]             = (args[3]==null?string.Empty:args[3].ToString());// int ItemKind                取得プレゼント種別
				p["ItemID"]               = (args[4]==null?string.Empty:args[4].ToString());// int ItemID                  取得プレゼント内容
				p["amount"]               = (args[5]==null?string.Empty:args[5].ToString());// int amount                  取得プレゼント個数
				p["place"]                = (args[6]==null?string.Empty:args[6].ToString());// int place                   取得場所
				p["remain"]               = (args[7]==null?string.Empty:args[7].ToString());// int remain                  取得後個数
				p["heart"]                = (args[8]==null?string.Empty:args[8].ToString());// int heart                   所持ハート
				break;
			}
			case CRAM_ID.CRAM_ID_88_WBF: {
				url_action = postfix + "_WBF.php";
				group = 1;
				p["cur_page"]             = (args[0]==null?string.Empty:args[0].ToString());// int cur_page                遷移先ページURL
				p["max_page"]             = (args[1]==null?string.Empty:args[1].ToString());// int max_page                遷移ページ総数
				p["delay"]                = (args[2]==null?string.Empty:args[2].ToString());// long delay                  表示時間
				p["status"]               = (args[3]==null?string.Empty:args[3].ToString());// int status                  遷移状況
				p["force_status"]         = (args[4]==null?string.Empty:args[4].ToString());// int force_status            不正遷移状態
				break;
			}
			// One key, scene, read from args[0]; any further arguments would be ignored.
			case CRAM_ID.CRAM_ID_89_MMM: {
				url_action = postfix + "_MMM.php";
				group = 1;
				p["scene"]                = (args[0]==null?string.Empty:args[0].ToString());// int scene                   入場するシーン
				break;
			}
			case CRAM_ID.CRAM_ID_90_MPS: {
				url_action = postfix + "_MPS.php";
				group = 1;
				p["cur_page"]             = (args[0]==null?string.Empty:args[0].ToString());// int cur_page                退場するページ
				p["next_page"]            = (args[1]==null?string.Empty:args[1].ToString());// int next_page               入場するページ
				p["max_page"]             = (args[2]==null?string.Empty:args[2].ToString());// int max_page                現在の総ページ数
				p["cur_stage"]            = (args[3]==null?string.Empty:args[3].ToString());// int cur_stage               現在進行ステージ
				p["last_evt_id"]          = (args[4]==null?string.Empty:args[4].ToString());// int last_evt_id             最終イベントID
				break;
			}
			case CRAM_ID.CRAM_ID_91_USEDC: {
				url_action = postfix + "_USEDC.php";
				group = 1;
				p["campaign_id"]          = (args[0]==null?string.Empty:args[0].ToString());// int campaign_id            キャンペーンid
				p["use_num"]              = (args[1]==null?string.Empty:args[1].ToString());// int use_num                使用数 ※使用していない場合は0
				p["max_num"]              = (args[2]==null?string.Empty:args[2].ToString());// int max_num                上限数
				p["bonus_value"]          = (args[3]==null?string.Empty:args[3].ToString());// int bonus_value            倍率
				p["tgt_seg"]              = (args[4]==null?string.Empty:args[4].ToString());// int tgt_seg                課金セグメント
				p["last_evt_id"]          = (args[5]==null?string.Empty:args[5].ToString());// int last_evt_id            最終イベント
				p["cur_stage"]            = (args[6]==null?string.Empty:args[6].ToString());// int cur_stage              現在進行ステージ
				break;
			}
			case CRAM_ID.CRAM_ID_92_DTD: {
				url_action = postfix + "_DTD.php";
				group = 0;
				p["reason"]               = (args[0]==null?string.Empty:args[0].ToString());// int reason                  移行種別
				p["local_path"]           = (args[1]==null?string.Empty:args[1].ToString());// string local_path           本体データのBase64化文字列
				p["local_size"]           = (args[2]==null?string.Empty:args[2].ToString());// int local_size              本体データサイズ
				break;
			}
			case CRAM_ID.CRAM_ID_93_DTS: {
				url_action = postfix + "_DTS.php";
				group = 0;
				p["reason"]               = (args[0]==null?string.Empty:args[0].ToString());// int reason                  移行種別
				p["result"]               = (args[1]==null?string.Empty:args[1].ToString());// int result                  取得結果
				break;
			}
			// Sixteen keys with no inline descriptions. The local fields fill args[4] to args[9]
			// and the remote fields args[10] to args[15].
			case CRAM_ID.CRAM_ID_94_DTR: {
				url_action = postfix + "_DTR.php";
				group = 0;
				p["reason"]               = (args[0]==null?string.Empty:args[0].ToString());// int reason
				p["result"]               = (args[1]==null?string.Empty:args[1].ToString());// int result
				p["path"]                 = (args[2]==null?string.Empty:args[2].ToString());// string path
				p["size"]                 = (args[3]==null?string.Empty:args[3].ToString());// int size
				p["local_ver"]            = (args[4]==null?string.Empty:args[4].ToString());// int local_ver
				p["local_lvl"]            = (args[5]==null?string.Empty:args[5].ToString());// int local_lvl
				p["local_medal"]          = (args[6]==null?string.Empty:args[6].ToString());// int local_medal
				p["local_cur_stage"]      = (args[7]==null?string.Empty:args[7].ToString());// int local_cur_stage
				p["local_heart"]          = (args[8]==null?string.Empty:args[8].ToString());// int local_heart
				p["local_stars"]          = (args[9]==null?string.Empty:args[9].ToString());// int local_stars
				p["remote_ver"]           = (args[10]==null?string.Empty:args[10].ToString());// int remote_ver
				p["remote_lvl"]           = (args[11]==null?string.Empty:args[11].ToString());// int remote_lvl
				p["remote_medal"]         = (args[12]==null?string.Empty:args[12].ToString());// int remote_medal
				p["remote_cur_stage"]     = (args[13]==null?string.Empty:args[13].ToString());// int remote_cur_stage
				p["remote_heart"]         = (args[14]==null?string.Empty:args[14].ToString());// int remote_heart
				p["remote_stars"]         = (args[15]==null?string.Empty:args[15].ToString());// int remote_stars
				break;
			}
			case CRAM_ID.CRAM_ID_95_TRR: {
				url_action = postfix + "_TRR.php";
				group = 0;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage               チャレンジステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                  イベントID
				p["result"]               = (args[2]==null?string.Empty:args[2].ToString());// int result                  抽選結果
				break;
			}
			case CRAM_ID.CRAM_ID_96_TEXS: {
				url_action = postfix + "_TEXS.php";
				group = 0;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage               チャレンジステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                  イベントID
				p["cost"]                 = (args[2]==null?string.Empty:args[2].ToString());// int cost                    課金金貨数
				p["result"]               = (args[3]==null?string.Empty:args[3].ToString());// int result                  決定した結果
				break;
			}
			// extra_stg at args[1] pushes evt_id to args[2]. origin_score at args[9] is sent
			// instead of score and gotstars, and the list ends with result_type at args[30].
			case CRAM_ID.CRAM_ID_97_EXTRAWIN: {
				url_action = postfix + "_EXTRAWIN.php";
				group = 0;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage                チャレンジステージ
				p["extra_stg"]            = (args[1]==null?string.Empty:args[1].ToString());// int extra_stg                エクストライベントマップ挑戦回数
				p["evt_id"]               = (args[2]==null?string.Empty:args[2].ToString());// int evt_id                    イベントid
				p["tgt_fmt"]              = (args[3]==null?string.Empty:args[3].ToString());// int tgt_fmt                   属性
				p["tgt_rev"]              = (args[4]==null?string.Empty:args[4].ToString());// int tgt_rev                   リビジョン
				p["tgt_seg"]              = (args[5]==null?string.Empty:args[5].ToString());// string tgt_seg                課金セグメント
				p["tgt_mode"]             = (args[6]==null?string.Empty:args[6].ToString());// string tgt_mode               プレイモード
				p["won"]                  = (args[7]==null?string.Empty:args[7].ToString());// int won                       勝利
				p["map_no"]               = (args[8]==null?string.Empty:args[8].ToString());// int map_no                    マップNo
				p["origin_score"]         = (args[9]==null?string.Empty:args[9].ToString());// int origin_score              オリジナルスコア
				p["pmoves"]               = (args[10]==null?string.Empty:args[10].ToString());// int pmoves                    プレイ手数
				p["ptime"]                = (args[11]==null?string.Empty:args[11].ToString());// int ptime                     プレイ時間
				p["pcnt"]                 = (args[12]==null?string.Empty:args[12].ToString());// int pcnt                      プレイ回数
				p["max_combo"]            = (args[13]==null?string.Empty:args[13].ToString());// int max_combo                 最大コンボ数
				p["heart"]                = (args[14]==null?string.Empty:args[14].ToString());// int heart                     ハート数
				p["map_stars"]            = (args[15]==null?string.Empty:args[15].ToString());// int map_stars                 マップ獲得スター数
				p["stars"]                = (args[16]==null?string.Empty:args[16].ToString());// int stars                     総スター数
				p["use_boost"]            = (args[17]==null?string.Empty:args[17].ToString());// string use_boost              プレイ中ブースター使用数
				p["last_login"]           = (args[18]==null?string.Empty:args[18].ToString());// int last_login                最終ログイン
				p["game_start"]           = (args[19]==null?string.Empty:args[19].ToString());// int game_start                ゲーム開始
				p["first_purchase"]       = (args[20]==null?string.Empty:args[20].ToString());// int first_purchase            初回購入
				p["startup_count"]        = (args[21]==null?string.Empty:args[21].ToString());// long startup_count            起動回数
				p["play_count"]           = (args[22]==null?string.Empty:args[22].ToString());// long play_count               プレイ回数
				p["total_win"]            = (args[23]==null?string.Empty:args[23].ToString());// long total_win                総プレイ回数(勝)
				p["total_lose"]           = (args[24]==null?string.Empty:args[24].ToString());// long total_lose               総プレイ回数(負)
				p["win_rate"]             = (args[25]==null?string.Empty:args[25].ToString());// float win_rate                勝率
				p["purchase_count"]       = (args[26]==null?string.Empty:args[26].ToString());// long purchase_count           課金回数
				p["total_time"]           = (args[27]==null?string.Empty:args[27].ToString());// long total_time               総プレイ時間
				p["partner"]              = (args[28]==null?string.Empty:args[28].ToString());// int partner                   パートナー情報
				p["drops_num"]            = (args[29]==null?string.Empty:args[29].ToString());// int drops_num                 マップドロップ数
				p["result_type"]          = (args[30]==null?string.Empty:args[30].ToString());// string result_type            リザルト画面での選択項目
				break;
			}
			case CRAM_ID.CRAM_ID_98_ERWD3N: {
				url_action = postfix + "_ERWD3N.php";
				group = 0;
				p["evt_id"]               = (args[0]==null?string.Empty:args[0].ToString());// int evt_id                  イベントID
				p["map_no"]               = (args[1]==null?string.Empty:args[1].ToString());// int map_no                  マップNo
				p["require_star"]         = (args[2]==null?string.Empty:args[2].ToString());// int require_star            使用したスター数
				p["rwd_id"]               = (args[3]==null?string.Empty:args[3].ToString());// int rwd_id                  報酬ID
				p["evt_stars"]            = (args[4]==null?string.Empty:args[4].ToString());// int evt_stars               獲得スター数
				p["cur_stage"]            = (args[5]==null?string.Empty:args[5].ToString());// int cur_stage               挑戦済みステージ
				p["heart"]                = (args[6]==null?string.Empty:args[6].ToString());// int heart                   ハート
				p["stars"]                = (args[7]==null?string.Empty:args[7].ToString());// int stars                   スター
				break;
			}
			// n_hive, n_uuid and n_guid come first and are strings from DataTransferPassOffer; the
			// key reson is spelled as written.
			case CRAM_ID.CRAM_ID_99_DTP: {
				url_action = postfix + "_DTP.php";
				group = 0;
				p["n_hive"]               = (args[0]==null?string.Empty:args[0].ToString());// string n_hive
				p["n_uuid"]               = (args[1]==null?string.Empty:args[1].ToString());// string n_uuid
				p["n_guid"]               = (args[2]==null?string.Empty:args[2].ToString());// string n_guid
				p["status"]               = (args[3]==null?string.Empty:args[3].ToString());// int status                  表示状態
				p["place"]                = (args[4]==null?string.Empty:args[4].ToString());// int place                   入場経路
				p["reson"]                = (args[5]==null?string.Empty:args[5].ToString());// int reson                   手続き状態
				break;
			}
			case CRAM_ID.CRAM_ID_100_SBTRY: {
				url_action = postfix + "_SBTRY.php";
				group = 1;
				p["evt_id"]               = (args[0]==null?string.Empty:args[0].ToString());// int evt_id                  イベントID
				p["tgt_stage"]            = (args[1]==null?string.Empty:args[1].ToString());// int tgt_stage               チャレンジステージ
				p["sts_count"]            = (args[2]==null?string.Empty:args[2].ToString());// int sts_count               挑戦回数
				p["start_stage"]          = (args[3]==null?string.Empty:args[3].ToString());// int start_stage             イベント開始時のクリアステージ
				break;
			}
			case CRAM_ID.CRAM_ID_101_SBRWD: {
				url_action = postfix + "_SBRWD.php";
				group = 1;
				p["evt_id"]               = (args[0]==null?string.Empty:args[0].ToString());// int evt_id                  イベントID
				p["tgt_stage"]            = (args[1]==null?string.Empty:args[1].ToString());// int tgt_stage               チャレンジステージ
				p["sts_count"]            = (args[2]==null?string.Empty:args[2].ToString());// int sts_count               挑戦回数
				p["start_stage"]          = (args[3]==null?string.Empty:args[3].ToString());// int start_stage             イベント開始時のクリアステージ
				p["stamp_cnt"]            = (args[4]==null?string.Empty:args[4].ToString());// int stamp_cnt               該当報酬ID
				p["rwd_id"]               = (args[5]==null?string.Empty:args[5].ToString());// int rwd_id                  報酬ID
				break;
			}
			case CRAM_ID.CRAM_ID_102_PHXI: {
				url_action = postfix + "_PHXI.php";
				group = 1;
				p["inv_id"]               = (args[0]==null?string.Empty:args[0].ToString());// int inv_id                  不死鳥の誘い
				p["gem"]                  = (args[1]==null?string.Empty:args[1].ToString());// int gem                     遊んでくれたで報酬
				p["status"]               = (args[2]==null?string.Empty:args[2].ToString());// int status                  更新処理時アカウントIDの有無
				break;
			}
			case CRAM_ID.CRAM_ID_103_LGLOT: {
				url_action = postfix + "_LGLOT.php";
				group = 1;
				p["ply_num"]              = (args[0]==null?string.Empty:args[0].ToString());// int ply_num                 視聴回数
				p["reward1"]              = (args[1]==null?string.Empty:args[1].ToString());// int reward1                 報酬1
				p["reward1num"]           = (args[2]==null?string.Empty:args[2].ToString());// int reward1num              報酬1数
				p["reward2"]              = (args[3]==null?string.Empty:args[3].ToString());// int reward2                 報酬2
				p["reward2num"]           = (args[4]==null?string.Empty:args[4].ToString());// int reward2num              報酬2数
				break;
			}
			case CRAM_ID.CRAM_ID_104_SCNTO: {
				url_action = postfix + "_SCNTO.php";
				group = 1;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage               チャレンジステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                  イベントID
				p["lose_cnt"]             = (args[2]==null?string.Empty:args[2].ToString());// int lose_cnt                挑戦回数
				p["result"]               = (args[3]==null?string.Empty:args[3].ToString());// int result                  決定した結果
				break;
			}
			case CRAM_ID.CRAM_ID_105_SRBO: {
				url_action = postfix + "_SRBO.php";
				group = 1;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage               チャレンジステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                  イベントID
				p["lose_cnt"]             = (args[2]==null?string.Empty:args[2].ToString());// int lose_cnt                挑戦回数
				p["result"]               = (args[3]==null?string.Empty:args[3].ToString());// int result                  決定した結果
				break;
			}
			// A single key, status, from args[0].
			case CRAM_ID.CRAM_ID_106_PASQ: {
				url_action = postfix + "_PASQ.php";
				group = 1;
				p["status"]               = (args[0]==null?string.Empty:args[0].ToString());// int status                  通信ステータス
				break;
			}
			case CRAM_ID.CRAM_ID_107_PTKGT: {
				url_action = postfix + "_PTKGT.php";
				group = 1;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage              チャレンジステージ
				p["get_key"]              = (args[1]==null?string.Empty:args[1].ToString());// int get_key                報酬で取得した鍵数
				p["buy_key"]              = (args[2]==null?string.Empty:args[2].ToString());// int buy_key                購入で取得した鍵数
				p["evt_id"]               = (args[3]==null?string.Empty:args[3].ToString());// int evt_id                 イベントID
				p["course"]               = (args[4]==null?string.Empty:args[4].ToString());// int course                 現在悪あがき場所についているコース
				p["level"]                = (args[5]==null?string.Empty:args[5].ToString());// int level                  現在悪あがき場所についているLevel
				p["try_cnt"]              = (args[6]==null?string.Empty:args[6].ToString());// int try_cnt                規定クリア回数
				p["lap_num"]              = (args[7]==null?string.Empty:args[7].ToString());// int lap_num                現在周回数
				break;
			}
			case CRAM_ID.CRAM_ID_108_PTRWG: {
				url_action = postfix + "_PTRWG.php";
				group = 1;
				p["evt_id"]               = (args[0]==null?string.Empty:args[0].ToString());// int evt_id                 イベントID
				p["rwd_type"]             = (args[1]==null?string.Empty:args[1].ToString());// int rwd_type               報酬タイプ(0:プリズム,1:プリズムセット,2:コス)
				p["rwd_id"]               = (args[2]==null?string.Empty:args[2].ToString());// int rwd_id                 プリズムソードホルダー番号 もしくは プレゼント番号
				p["course"]               = (args[3]==null?string.Empty:args[3].ToString());// int course                 コース番号
				p["try_cnt"]              = (args[4]==null?string.Empty:args[4].ToString());// int try_cnt                規定クリア回数
				p["lap_num"]              = (args[5]==null?string.Empty:args[5].ToString());// int lap_num                現在周回数
				break;
			}
			case CRAM_ID.CRAM_ID_109_COP: {
				url_action = postfix + "_COP.php";
				group = 1;
				p["comic_id"]             = (args[0]==null?string.Empty:args[0].ToString());// int comic_id               漫画ID
				p["panel_id"]             = (args[1]==null?string.Empty:args[1].ToString());// int panel_id               コマID
				p["spend"]                = (args[2]==null?string.Empty:args[2].ToString());// int spend                  コマ開放で消費した金貨数
				break;
			}
			// The four DETAIL cases assign one identical 29-key list from args[0] to args[28], and
			// all use group 1; only the script differs. purchase_count arrives as a long.
			case CRAM_ID.CRAM_ID_110_WINDETAIL: {
				url_action = postfix + "_WINDETAIL.php";
				group = 1;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage                チャレンジステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                   イベントID
				p["tgt_mode"]             = (args[2]==null?string.Empty:args[2].ToString());// string tgt_mode              プレイモード：” or DATA
				p["won"]                  = (args[3]==null?string.Empty:args[3].ToString());// int won                      プレイ結果
				p["map_no"]               = (args[4]==null?string.Empty:args[4].ToString());// int map_no                   該当マップ: MAP_NO 基本は””
				p["score"]                = (args[5]==null?string.Empty:args[5].ToString());// int score                    スコア
				p["gotstars"]             = (args[6]==null?string.Empty:args[6].ToString());// int gotstars                 獲得スター数
				p["pmoves"]               = (args[7]==null?string.Empty:args[7].ToString());// int pmoves                   プレイ手数
				p["ptime"]                = (args[8]==null?string.Empty:args[8].ToString());// int ptime                    プレイ時間（秒）
				p["pcnt"]                 = (args[9]==null?string.Empty:args[9].ToString());// int pcnt                     プレイ回数
				p["max_combo"]            = (args[10]==null?string.Empty:args[10].ToString());// int max_combo                最大コンボ数
				p["purchase_count"]       = (args[11]==null?string.Empty:args[11].ToString());// long purchase_count          startup_count
				p["drops_num"]            = (args[12]==null?string.Empty:args[12].ToString());// int drops_num                クラッシュアイテム落下したマスの数
				p["make_stripe"]          = (args[13]==null?string.Empty:args[13].ToString());// int make_stripe              ラインブースター作成回数
				p["make_pop"]             = (args[14]==null?string.Empty:args[14].ToString());// int make_pop                 爆弾ブースター作成回数
				p["make_rain"]            = (args[15]==null?string.Empty:args[15].ToString());// int make_rain                レインボーブースター作成回数
				p["swap_pp"]              = (args[16]==null?string.Empty:args[16].ToString());// int swap_pp                  爆弾ブースター同士でスワップした回数
				p["swap_ps"]              = (args[17]==null?string.Empty:args[17].ToString());// int swap_ps                  爆弾とラインブースターでスワップした回数
				p["swap_pr"]              = (args[18]==null?string.Empty:args[18].ToString());// int swap_pr                  爆弾とレインボーブースターでスワップした回数
				p["swap_ss"]              = (args[19]==null?string.Empty:args[19].ToString());// int swap_ss                  ラインブースター同士でスワップした回数
				p["swap_sr"]              = (args[20]==null?string.Empty:args[20].ToString());// int swap_sr                  ラインブースターとレインボーブースターでスワップした回数
				p["swap_rr"]              = (args[21]==null?string.Empty:args[21].ToString());// int swap_rr                  レインボー同士でスワップした回数
				p["erase_red"]            = (args[22]==null?string.Empty:args[22].ToString());// int erase_red                消えた「赤」の数
				p["erase_blue"]           = (args[23]==null?string.Empty:args[23].ToString());// int erase_blue               消えた「黄」の数
				p["erase_green"]          = (args[24]==null?string.Empty:args[24].ToString());// int erase_green              消えた「緑」のカード数
				p["erase_yellow"]         = (args[25]==null?string.Empty:args[25].ToString());// int erase_yellow             消えた「青」の数 
				p["erase_brown"]          = (args[26]==null?string.Empty:args[26].ToString());// int erase_brown              消えた「茶」の数
				p["erase_purple"]         = (args[27]==null?string.Empty:args[27].ToString());// int erase_purple             消えた「紫」の数
				p["result_type"]          = (args[28]==null?string.Empty:args[28].ToString());// string result_type           リザルト画面での選択項目
				break;
			}
			// Same keys and positions as WINDETAIL; only the script name differs.
			case CRAM_ID.CRAM_ID_111_EWINDETAIL: {
				url_action = postfix + "_EWINDETAIL.php";
				group = 1;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage                チャレンジステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                   イベントID
				p["tgt_mode"]             = (args[2]==null?string.Empty:args[2].ToString());// string tgt_mode              プレイモード：” or DATA
				p["won"]                  = (args[3]==null?string.Empty:args[3].ToString());// int won                      プレイ結果
				p["map_no"]               = (args[4]==null?string.Empty:args[4].ToString());// int map_no                   該当マップ: MAP_NO 基本は””
				p["score"]                = (args[5]==null?string.Empty:args[5].ToString());// int score                    スコア
				p["gotstars"]             = (args[6]==null?string.Empty:args[6].ToString());// int gotstars                 獲得スター数
				p["pmoves"]               = (args[7]==null?string.Empty:args[7].ToString());// int pmoves                   プレイ手数
				p["ptime"]                = (args[8]==null?string.Empty:args[8].ToString());// int ptime                    プレイ時間（秒）
				p["pcnt"]                 = (args[9]==null?string.Empty:args[9].ToString());// int pcnt                     プレイ回数
				p["max_combo"]            = (args[10]==null?string.Empty:args[10].ToString());// int max_combo                最大コンボ数
				p["purchase_count"]       = (args[11]==null?string.Empty:args[11].ToString());// long purchase_count          startup_count
				p["drops_num"]            = (args[12]==null?string.Empty:args[12].ToString());// int drops_num                クラッシュアイテム落下したマスの数
				p["make_stripe"]          = (args[13]==null?string.Empty:args[13].ToString());// int make_stripe              ラインブースター作成回数
				p["make_pop"]             = (args[14]==null?string.Empty:args[14].ToString());// int make_pop                 爆弾ブースター作成回数
				p["make_rain"]            = (args[15]==null?string.Empty:args[15].ToString());// int make_rain                レインボーブースター作成回数
				p["swap_pp"]              = (args[16]==null?string.Empty:args[16].ToString());// int swap_pp                  爆弾ブースター同士でスワップした回数
				p["swap_ps"]              = (args[17]==null?string.Empty:args[17].ToString());// int swap_ps                  爆弾とラインブースターでスワップした回数
				p["swap_pr"]              = (args[18]==null?string.Empty:args[18].ToString());// int swap_pr                  爆弾とレインボーブースターでスワップした回数
				p["swap_ss"]              = (args[19]==null?string.Empty:args[19].ToString());// int swap_ss                  ラインブースター同士でスワップした回数
				p["swap_sr"]              = (args[20]==null?string.Empty:args[20].ToString());// int swap_sr                  ラインブースターとレインボーブースターでスワップした回数
				p["swap_rr"]              = (args[21]==null?string.Empty:args[21].ToString());// int swap_rr                  レインボー同士でスワップした回数
				p["erase_red"]            = (args[22]==null?string.Empty:args[22].ToString());// int erase_red                消えた「赤」の数
				p["erase_blue"]           = (args[23]==null?string.Empty:args[23].ToString());// int erase_blue               消えた「黄」の数
				p["erase_green"]          = (args[24]==null?string.Empty:args[24].ToString());// int erase_green              消えた「緑」のカード数
				p["erase_yellow"]         = (args[25]==null?string.Empty:args[25].ToString());// int erase_yellow             消えた「青」の数 
				p["erase_brown"]          = (args[26]==null?string.Empty:args[26].ToString());// int erase_brown              消えた「茶」の数
				p["erase_purple"]         = (args[27]==null?string.Empty:args[27].ToString());// int erase_purple             消えた「紫」の数
				p["result_type"]          = (args[28]==null?string.Empty:args[28].ToString());// string result_type           リザルト画面での選択項目
				break;
			}
			// Same keys and positions as WINDETAIL, under the TEWINDETAIL script.
			case CRAM_ID.CRAM_ID_112_TEWINDETAIL: {
				url_action = postfix + "_TEWINDETAIL.php";
				group = 1;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage                チャレンジステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                   イベントID
				p["tgt_mode"]             = (args[2]==null?string.Empty:args[2].ToString());// string tgt_mode              プレイモード：” or DATA
				p["won"]                  = (args[3]==null?string.Empty:args[3].ToString());// int won                      プレイ結果
				p["map_no"]               = (args[4]==null?string.Empty:args[4].ToString());// int map_no                   該当マップ: MAP_NO 基本は””
				p["score"]                = (args[5]==null?string.Empty:args[5].ToString());// int score                    スコア
				p["gotstars"]             = (args[6]==null?string.Empty:args[6].ToString());// int gotstars                 獲得スター数
				p["pmoves"]               = (args[7]==null?string.Empty:args[7].ToString());// int pmoves                   プレイ手数
				p["ptime"]                = (args[8]==null?string.Empty:args[8].ToString());// int ptime                    プレイ時間（秒）
				p["pcnt"]                 = (args[9]==null?string.Empty:args[9].ToString());// int pcnt                     プレイ回数
				p["max_combo"]            = (args[10]==null?string.Empty:args[10].ToString());// int max_combo                最大コンボ数
				p["purchase_count"]       = (args[11]==null?string.Empty:args[11].ToString());// long purchase_count          startup_count
				p["drops_num"]            = (args[12]==null?string.Empty:args[12].ToString());// int drops_num                クラッシュアイテム落下したマスの数
				p["make_stripe"]          = (args[13]==null?string.Empty:args[13].ToString());// int make_stripe              ラインブースター作成回数
				p["make_pop"]             = (args[14]==null?string.Empty:args[14].ToString());// int make_pop                 爆弾ブースター作成回数
				p["make_rain"]            = (args[15]==null?string.Empty:args[15].ToString());// int make_rain                レインボーブースター作成回数
				p["swap_pp"]              = (args[16]==null?string.Empty:args[16].ToString());// int swap_pp                  爆弾ブースター同士でスワップした回数
				p["swap_ps"]              = (args[17]==null?string.Empty:args[17].ToString());// int swap_ps                  爆弾とラインブースターでスワップした回数
				p["swap_pr"]              = (args[18]==null?string.Empty:args[18].ToString());// int swap_pr                  爆弾とレインボーブースターでスワップした回数
				p["swap_ss"]              = (args[19]==null?string.Empty:args[19].ToString());// int swap_ss                  ラインブースター同士でスワップした回数
				p["swap_sr"]              = (args[20]==null?string.Empty:args[20].ToString());// int swap_sr                  ラインブースターとレインボーブースターでスワップした回数
				p["swap_rr"]              = (args[21]==null?string.Empty:args[21].ToString());// int swap_rr                  レインボー同士でスワップした回数
				p["erase_red"]            = (args[22]==null?string.Empty:args[22].ToString());// int erase_red                消えた「赤」の数
				p["erase_blue"]           = (args[23]==null?string.Empty:args[23].ToString());// int erase_blue               消えた「黄」の数
				p["erase_green"]          = (args[24]==null?string.Empty:args[24].ToString());// int erase_green              消えた「緑」のカード数
				p["erase_yellow"]         = (args[25]==null?string.Empty:args[25].ToString());// int erase_yellow             消えた「青」の数 
				p["erase_brown"]          = (args[26]==null?string.Empty:args[26].ToString());// int erase_brown              消えた「茶」の数
				p["erase_purple"]         = (args[27]==null?string.Empty:args[27].ToString());// int erase_purple             消えた「紫」の数
				p["result_type"]          = (args[28]==null?string.Empty:args[28].ToString());// string result_type           リザルト画面での選択項目
				break;
			}
			// Same keys and positions as WINDETAIL, under the EXTRAWINDETAIL script.
			case CRAM_ID.CRAM_ID_113_EXTRAWINDETAIL: {
				url_action = postfix + "_EXTRAWINDETAIL.php";
				group = 1;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage                チャレンジステージ
				p["evt_id"]               = (args[1]==null?string.Empty:args[1].ToString());// int evt_id                   イベントID
				p["tgt_mode"]             = (args[2]==null?string.Empty:args[2].ToString());// string tgt_mode              プレイモード：” or DATA
				p["won"]                  = (args[3]==null?string.Empty:args[3].ToString());// int won                      プレイ結果
				p["map_no"]               = (args[4]==null?string.Empty:args[4].ToString());// int map_no                   該当マップ: MAP_NO 基本は””
				p["score"]                = (args[5]==null?string.Empty:args[5].ToString());// int score                    スコア
				p["gotstars"]             = (args[6]==null?string.Empty:args[6].ToString());// int gotstars                 獲得スター数
				p["pmoves"]               = (args[7]==null?string.Empty:args[7].ToString());// int pmoves                   プレイ手数
				p["ptime"]                = (args[8]==null?string.Empty:args[8].ToString());// int ptime                    プレイ時間（秒）
				p["pcnt"]                 = (args[9]==null?string.Empty:args[9].ToString());// int pcnt                     プレイ回数
				p["max_combo"]            = (args[10]==null?string.Empty:args[10].ToString());// int max_combo                最大コンボ数
				p["purchase_count"]       = (args[11]==null?string.Empty:args[11].ToString());// long purchase_count          startup_count
				p["drops_num"]            = (args[12]==null?string.Empty:args[12].ToString());// int drops_num                クラッシュアイテム落下したマスの数
				p["make_stripe"]          = (args[13]==null?string.Empty:args[13].ToString());// int make_stripe              ラインブースター作成回数
				p["make_pop"]             = (args[14]==null?string.Empty:args[14].ToString());// int make_pop                 爆弾ブースター作成回数
				p["make_rain"]            = (args[15]==null?string.Empty:args[15].ToString());// int make_rain                レインボーブースター作成回数
				p["swap_pp"]              = (args[16]==null?string.Empty:args[16].ToString());// int swap_pp                  爆弾ブースター同士でスワップした回数
				p["swap_ps"]              = (args[17]==null?string.Empty:args[17].ToString());// int swap_ps                  爆弾とラインブースターでスワップした回数
				p["swap_pr"]              = (args[18]==null?string.Empty:args[18].ToString());// int swap_pr                  爆弾とレインボーブースターでスワップした回数
				p["swap_ss"]              = (args[19]==null?string.Empty:args[19].ToString());// int swap_ss                  ラインブースター同士でスワップした回数
				p["swap_sr"]              = (args[20]==null?string.Empty:args[20].ToString());// int swap_sr                  ラインブースターとレインボーブースターでスワップした回数
				p["swap_rr"]              = (args[21]==null?string.Empty:args[21].ToString());// int swap_rr                  レインボー同士でスワップした回数
				p["erase_red"]            = (args[22]==null?string.Empty:args[22].ToString());// int erase_red                消えた「赤」の数
				p["erase_blue"]           = (args[23]==null?string.Empty:args[23].ToString());// int erase_blue               消えた「黄」の数
				p["erase_green"]          = (args[24]==null?string.Empty:args[24].ToString());// int erase_green              消えた「緑」のカード数
				p["erase_yellow"]         = (args[25]==null?string.Empty:args[25].ToString());// int erase_yellow             消えた「青」の数 
				p["erase_brown"]          = (args[26]==null?string.Empty:args[26].ToString());// int erase_brown              消えた「茶」の数
				p["erase_purple"]         = (args[27]==null?string.Empty:args[27].ToString());// int erase_purple             消えた「紫」の数
				p["result_type"]          = (args[28]==null?string.Empty:args[28].ToString());// string result_type           リザルト画面での選択項目
				break;
			}
			// Two keys. From here to the end of the switch, every case uses group 0.
			case CRAM_ID.CRAM_ID_114_BFAIL: {
				url_action = postfix + "_BFAIL.php";
				group = 0;
				p["tgt_stage"]            = (args[0]==null?string.Empty:args[0].ToString());// int tgt_stage	チャレンジステージ
				p["kind"]                 = (args[1]==null?string.Empty:args[1].ToString());// int ブースター種別
				break;
			}
			case CRAM_ID.CRAM_ID_115_MMGR: {
				url_action = postfix + "_MMGR.php";
				group = 0;
				p["evt_id"]               = (args[0]==null?string.Empty:args[0].ToString());// int evt_id                   イベントID
				p["tgt_stage"]            = (args[1]==null?string.Empty:args[1].ToString());// int tgt_stage                攻略済みステージ（最深）
				p["room_id"]              = (args[2]==null?string.Empty:args[2].ToString());// int room_id                  対象部屋ID
				p["rq_id"]                = (args[3]==null?string.Empty:args[3].ToString());// int rq_id                    攻略要請ID
				p["rwd_id"]               = (args[4]==null?string.Empty:args[4].ToString());// int rwd_id                   報酬ID
				p["tgt_room"]             = (args[5]==null?string.Empty:args[5].ToString());// int tgt_room                 現在の最深部屋ID
				p["t_clear_rq"]           = (args[6]==null?string.Empty:args[6].ToString());// int t_clear_rq               部屋攻略要請達成総数
				break;
			}
			// Thirty-two keys. The three-slot groups are read in slot order, so rq_id0 to rq_id2
			// are args[9] to args[11] and play_rq0 to play_rq2 are args[27] to args[29].
			case CRAM_ID.CRAM_ID_117_MMRQ: {
				url_action = postfix + "_MMRQ.php";
				group = 0;
				p["evt_id"]                = (args[0]==null?string.Empty:args[0].ToString());// int evt_id                   イベントID
				p["tgt_stage"]             = (args[1]==null?string.Empty:args[1].ToString());// int tgt_stage                攻略済みステージ（最深）
				p["pcnt"]                  = (args[2]==null?string.Empty:args[2].ToString());// int pcnt                     プレイ回数
				p["room_id"]               = (args[3]==null?string.Empty:args[3].ToString());// int room_id                  対象部屋ID
				p["won"]                   = (args[4]==null?string.Empty:args[4].ToString());// int won                      攻略結果(勝敗)
				p["use_type"]              = (args[5]==null?string.Empty:args[5].ToString());// int use_type                 使用方法
				p["trigger_remain"]        = (args[6]==null?string.Empty:args[6].ToString());// int trigger_remain           現時刻での発火日数
				p["buy_num"]               = (args[7]==null?string.Empty:args[7].ToString());// int buy_num                  攻略回数期間限定購入(金貨)
				p["offer_num"]             = (args[8]==null?string.Empty:args[8].ToString());// int offer_num                攻略回数期間限定提示数
				p["rq_id0"]                = (args[9]==null?string.Empty:args[9].ToString());// int rq_id0                   対象攻略要請0のid
				p["rq_id1"]                = (args[10]==null?string.Empty:args[10].ToString());// int rq_id1                   対象攻略要請1のid
				p["rq_id2"]                = (args[11]==null?string.Empty:args[11].ToString());// int rq_id2                   対象攻略要請2のid
				p["pre_rq0"]               = (args[12]==null?string.Empty:args[12].ToString());// int pre_rq0                  0番目開封前要請ID
				p["pre_rq1"]               = (args[13]==null?string.Empty:args[13].ToString());// int pre_rq1                  1番目開封前要請ID
				p["pre_rq2"]               = (args[14]==null?string.Empty:args[14].ToString());// int pre_rq2                  2番目開封前要請ID
				p["t_rq0"]                 = (args[15]==null?string.Empty:args[15].ToString());// int t_rq0                    獲得した攻略要請IDの0番目
				p["t_rq1"]                 = (args[16]==null?string.Empty:args[16].ToString());// int t_rq1                    獲得した攻略要請IDの1番目
				p["t_rq2"]                 = (args[17]==null?string.Empty:args[17].ToString());// int t_rq2                    獲得した攻略要請IDの2番目
				p["isbuy_rq0"]             = (args[18]==null?string.Empty:args[18].ToString());// int isbuy_rq0                金貨開封フラグの0番目
				p["isbuy_rq1"]             = (args[19]==null?string.Empty:args[19].ToString());// int isbuy_rq1                金貨開封フラグの1番目
				p["isbuy_rq2"]             = (args[20]==null?string.Empty:args[20].ToString());// int isbuy_rq2                金貨開封フラグの2番目
				p["m_kind0"]               = (args[21]==null?string.Empty:args[21].ToString());// int m_kind0                  報酬の種類0
				p["m_kind1"]               = (args[22]==null?string.Empty:args[22].ToString());// int m_kind1                  報酬の種類1
				p["m_kind2"]               = (args[23]==null?string.Empty:args[23].ToString());// int m_kind2                  報酬の種類2
				p["max_rq0"]               = (args[24]==null?string.Empty:args[24].ToString());// int max_rq0                  開封再開発火までのロスト累計回数の最大値0
				p["max_rq1"]               = (args[25]==null?string.Empty:args[25].ToString());// int max_rq1                  開封再開発火までのロスト累計回数の最大値1
				p["max_rq2"]               = (args[26]==null?string.Empty:args[26].ToString());// int max_rq2                  開封再開発火までのロスト累計回数の最大値2
				p["play_rq0"]              = (args[27]==null?string.Empty:args[27].ToString());// int play_rq0                 現在の攻略回数0
				p["play_rq1"]              = (args[28]==null?string.Empty:args[28].ToString());// int play_rq1                 現在の攻略回数1
				p["play_rq2"]              = (args[29]==null?string.Empty:args[29].ToString());// int play_rq2                 現在の攻略回数2
				p["remain_rq"]             = (args[30]==null?string.Empty:args[30].ToString());// int remain_rq                今すぐ開けれる数
				p["t_clear_rq"]            = (args[31]==null?string.Empty:args[31].ToString());// int t_clear_rq               部屋攻略要請達成総数
				break;
			}
			// Eight keys with no inline descriptions, read in order from args[0] to args[7].
			case CRAM_ID.CRAM_ID_118_TFD: {
				url_action = postfix + "_TFD.php";
				group = 0;
				p["state"]               = (args[0]==null?string.Empty:args[0].ToString());
				p["g_guid"]               = (args[1]==null?string.Empty:args[1].ToString());
				p["o_inithive"]               = (args[2]==null?string.Empty:args[2].ToString());
				p["o_hive"]               = (args[3]==null?string.Empty:args[3].ToString());
				p["o_uuid"]               = (args[4]==null?string.Empty:args[4].ToString());
				p["n_inithive"]               = (args[5]==null?string.Empty:args[5].ToString());
				p["n_hive"]               = (args[6]==null?string.Empty:args[6].ToString());
				p["n_uuid"]               = (args[7]==null?string.Empty:args[7].ToString());
				break;
			}
		}
		
		// The script name is appended directly to the base URL with no separator, so any slash has
		// to be at the end of the base string already.
		StringBuilder url = new StringBuilder();
		url.Append(GetCramBaseURL(group));
	    url.Append(url_action);

		// Common fields from Network.GetCRAMCommonParams go in first. The loop then copies the
		// record fields over them, so a record key equal to a common key wins. The dictionary is
		// object-typed because PostRequest takes that type.
		Dictionary<string, object> p2 = new Dictionary<string, object>();
		Network.GetCRAMCommonParams(ref p2);
		foreach (KeyValuePair<String, string> item in p) {
			p2[item.Key] = item.Value;
		}

		bool ret = false;
		try {
			// isSendDAU is false for every record sent here, including CRAM_ID_73_DAU, so none of
			// them clears ServerCramDauSending.
			ret = ServerCram.Instance.PostRequest (false, url.ToString (), ref p2, didEnd);
		}
		catch (Exception e) {
			// A failure while posting, such as a failed Instance lookup, is logged with the script
			// name and returned as false rather than thrown.
			JALTAROLog.E("ServerCramSend(" + url_action + ") request error.", e);
			ret = false;
		}
		// True means CreateHttpPostAsync accepted the request. The server's answer is reported
		// only through didEnd.
		return ret;
	}

#endregion
}
