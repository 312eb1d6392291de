/*
 * Runs one HTTP request from a WebRequest and reports the outcome through a single ResponseHandler
 * callback, with the Result, Error, Response and optional body bytes set on the instance.
 * GetResponse blocks the calling thread and polls flags until the request finishes or Timeout runs
 * out. GetResponseAsync instead runs GetResponseAsyncEx as a CielaSpike Task. That task starts the
 * request, waits one frame per check, can read the body in 1024-byte chunks on a background
 * thread, and calls the handler after jumping back to the Unity thread. Several flags are shared
 * between threads: mWaitResponseCallback is raised before BeginGetResponse and cleared by
 * ResponseCallback, ScanTimeoutCallback aborts from the thread pool when the wait expires, and
 * Dispose may run mid-request, so the body reader fields are guarded by lock(this). Handler is
 * nulled once called, so Dispose only invokes it when no completion path has.
 */
using System;
using System.Collections;
using System.Net;
using System.IO;
using System.Threading;
using System.Diagnostics;
using CielaSpike;

/// <summary>
/// 非同期通信クラス
/// </summary>
public class HttpAsync : IDisposable
{
		/// <summary>
		/// The handler receives the instance itself and reads Result, Error, Response, ResponseData
		/// and UserData from it.
		/// </summary>
		public delegate void ResponseHandler (HttpAsync httpAsync);

		/// <summary>
		/// Milliseconds: Timeout is compared with Stopwatch.ElapsedMilliseconds and passed to
		/// RegisterWaitForSingleObject.
		/// </summary>
		public const int DEFAULT_TIMEOUT = 5000;

		/// <summary>
		/// Fixed base instant used only by time() for log timestamps.
		/// </summary>
		static readonly DateTime _BASE_TIME = new DateTime (2014, 1, 1);

		public enum RESULT
		{
				NONE,
				SUCCESS,
				ERROR,
				TIMEOUT,
				NOTFOUND,
				ABORT,
				/// <summary>
				/// Same underlying value as ABORT, so a check against either name matches.
				/// </summary>
				CANCELED = ABORT
		}

		/// <summary>
		/// Volatile because the polling loops and the coroutine read it while Dispose or
		/// WeakDispose may set it from another thread.
		/// </summary>
		private volatile bool mDisposed;

		/// <summary>
		/// Registration returned by RegisterWaitForSingleObject; ScanTimeoutCallback clears it, and
		/// Dispose unregisters it if it is still held.
		/// </summary>
		private RegisteredWaitHandle mWaitHandle;
		/// <summary>
		/// Only set by the constructor; when true, CheckBeginGetResponse refuses every start and
		/// reports TIMEOUT to the handler.
		/// </summary>
		private bool mIsRequestTimeout;
		/// <summary>
		/// True from just before BeginGetResponse until ResponseCallback has stored its outcome;
		/// the wait loops spin on it, and Dispose aborts the request only while it is set.
		/// </summary>
		private volatile bool mWaitResponseCallback;
		private volatile bool mIsBusy;
		/// <summary>
		/// Volatile because ResponseCallback and ScanTimeoutCallback write it on thread-pool
		/// threads while other threads poll it.
		/// </summary>
		private volatile RESULT mResult;

		/// <summary>
		/// Kept as fields, not locals, so DisposeDataReader can close them if Dispose runs during
		/// the body read; every access happens under lock(this).
		/// </summary>
		private BinaryReader mBinReader;
		private MemoryStream mMemStream;

		public HttpAsync (int seqNo, WebRequest request, int timeout)
				: this (seqNo, request, timeout, false)
		{
		}

		/// <summary>
		/// Passing requestTimeout true creates an instance that is already timed out: any later
		/// GetResponse call only reports TIMEOUT to its handler.
		/// </summary>
		public HttpAsync (int seqNo, WebRequest request, int timeout, bool requestTimeout)
		{
				mDisposed = false;
				mIsRequestTimeout = requestTimeout;
				SeqNo = seqNo;
				Timeout = timeout;
				Request = request;
				IsBusy = false;
				Result = RESULT.NONE;
				Response = null;
				Error = null;
				UserData = null;
		}

		private static long time ()
		{
				// Milliseconds since the base time, rounded to nearest by adding 0.5 before
				// truncation, e.g. 1234.6 becomes 1235.
				return (long)((DateTime.Now.ToUniversalTime () - _BASE_TIME).TotalMilliseconds + 0.5);
		}


		// ログ
		[Conditional("_LOG")]
		private static void log (string msg)
		{
				// Failures while formatting or logging are swallowed so logging cannot break the
				// request; calls are compiled out unless _LOG is defined.
				try {
						long span = time ();
						JALTAROLog.I (string.Format ("@@@ HttpAsync({0}): {1}", span, msg));
				} catch (Exception) {
				}
		}

		/// <summary>
		/// Unlike log, kept when either _LOG or _DEBUG is defined.
		/// </summary>
		[Conditional("_LOG")]
		[Conditional("_DEBUG")]
		private static void dbg (string msg)
		{
				try {
						long span = time ();
						JALTAROLog.I (string.Format ("@@@ HttpAsync({0}): {1}", span, msg));
				} catch (Exception) {
				}
		}

		// assertion
		[Conditional("_LOG")]
		[Conditional("_DEBUG")]
		private static void assert (bool exp, string msg)
		{
		}

		/// <summary>
		/// シーケンス番号(上位委譲で管理する場合に使用する)
		/// </summary>
		public int SeqNo {
				get;
				private set;
		}
	
		/// <summary>
		/// 処理中
		/// </summary>
		public bool IsBusy {
				get{ return mIsBusy;}
				private set{ mIsBusy = value;}
		}
	
		/// <summary>
		/// タイムアウト時間
		/// </summary>
		public int Timeout {
				get;
				set;
		}

		/// <summary>
		/// 要求オブジェクト
		/// </summary>
		public WebRequest Request {
				get;
				private set;
		}
	
		/// <summary>
		/// 受信したデータを処理するデリゲータ
		/// </summary>
		public ResponseHandler Handler {
				get;
				private set;
		}
		
		/// <summary>
		/// 非同期タスク
		/// </summary>
		public Task ThreadTask{
				get;
				private set;
		}
		
		/// <summary>
		/// 結果
		/// </summary>
		public RESULT Result {
				get{ return mResult;}
			private set{ mResult = value;}
	}
	
		/// <summary>
		/// エラー情報
		/// </summary>
		public Exception Error {
				get;
				private set;
		}

		/// <summary>
		/// 結果
		/// </summary>
		public WebResponse Response {
				get;
				private set;
		}
	
		/// <summary>
		/// 受信データ
		/// </summary>
		public byte[] ResponseData {
				get;
				private set;
		}

		/// <summary>
		/// ユーザーデータ
		/// </summary>
		public object UserData {
				get;
				private set;
		}

		~HttpAsync ()
		{
				// Goes through the public Dispose, so the disposing branch, including a pending
				// Handler call, also runs from the finalizer.
				Dispose ();
		}

		/// <summary>
		/// 全開放(二重dispose防止付き)
		/// </summary>
		public void Dispose ()
		{
				Dispose (true);
				GC.SuppressFinalize (this);
		}

		/// <summary>
		/// The order matters: the handler runs first while Result, Error, Response and UserData are
		/// still intact, then the reader, response, request and wait registration are released and
		/// the state is reset; mDisposed is set last.
		/// </summary>
		protected virtual void Dispose (bool disposing)
		{
				if (mDisposed) {
						return;
				}
				
				if (disposing) {
						if (Handler != null) {
								var callback = Handler;
								// Nulled before the call so that a Dispose made from inside the
								// handler does not invoke it a second time.
								Handler = null;
								try {
										callback (this);
								} catch (Exception e) {
										JALTAROLog.E (string.Format ("[HttpAsync] ERROR : call Handler : {0}\n{1}", e.Message, e.StackTrace));
										// Dispose処理中だったが構わず処理を続ける
								} finally {
										Handler = null;
								}
						}

						// Done under the same lock as the read loop, so a chunk read in
						// GetResponseAsyncEx never sees a half-closed reader.
						DisposeDataReader ();
					
						// Requestの開放(Abortは行わない)
						if (Response != null) {
								Response.Close ();
								Response = null;
						}
						ResponseData = null;
						// The request is aborted only while a response callback is still pending;
						// a finished request is just dropped.
						if (Request != null) {
								// まだConnect処理中にDisposeを呼ぶとエラーになるので
								// コネクション処理中はAbortを呼んで強制的にコネクションを中止しておく
								if (mWaitResponseCallback) {
										// コネクション処理中にDisposeが呼ばれた場合
										Request.Abort ();
										if (Response != null) {
												// それでもレスポンスオブジェクトが生成されている場合は開放しておく
												// (Request.Abortが正しく機能していない？)
												Response.Close ();
										}
								}
								Request = null;
						}

						if (mWaitHandle != null) {
								// Stops ScanTimeoutCallback from firing later for an instance that
								// is already released.
								mWaitHandle.Unregister (null);
								mWaitHandle = null;
						}
					
						// After disposal Result reads NONE, not the last outcome.
						Result = RESULT.NONE;
						Error = null;
						UserData = null;
						
						if (ThreadTask != null) {
							ThreadTask = null;
						}
						
						IsBusy = false;
				}
			
				mDisposed = true;
		}

		private void DisposeDataReader ()
		{
			lock (this) {
				// GetResponseAsync中にDispose()が呼ばれた場合にも終了処理をするためにReaderをメンバ化しておく
				if (mBinReader != null) {
						mBinReader.Close ();
						mBinReader = null;
				}
				if (mMemStream != null) {
						mMemStream.Close ();
						mMemStream = null;
				}
			}
		}

		/// <summary>
		/// Attention:
		/// CielaSpike.Task.Cancel()は間違ってるので、間違った破棄操作をしないようにDispose()よりWeakにする.
		///
		/// 全開放
		/// </summary>
		public void WeakDispose ()
		{
				if (mDisposed) {
						return;
				}
			if (mDisposed) {
					// スレッド実行中の場合、気配りしないとスレッドが止まらない場合がある
					Request = null;
					Response = null;
					ResponseData = null;
					Error = null;
					UserData = null;
					Handler = null;
					
					//以前はそのまま実行していたが、正しい動作をしない為、キャンセル状態にして、上位委譲で破棄をするようにする
					if (ThreadTask != null) 
					{
						ThreadTask.Cancel();
					}
					ThreadTask = null;
			}

				// Only marks the instance disposed: the polling loops and the async read stop at
				// their next check and GetResponseAsyncFinish skips the handler, while the
				// request, response and reader stay for Dispose to release.
				mDisposed = true;
		}

		/// <summary>
		/// 通信(同期)
		/// むりやり同期にしているため、GUIスレッドがブロックしてしまい、通信同期中は端末がフリーズしているように見えます
		/// 非同期の場合は必ずGetResponseAsync()を使用してください
		/// </summary>
		public void GetResponse ()
		{
				// No handler, so the caller reads Result, Error and Response after this returns.
				GetResponse (null, null);
		}
	
		/// <summary>
		/// 通信(同期)
		/// むりやり同期にしているため、GUIスレッドがブロックしてしまい、通信同期中は端末がフリーズしているように見えます
		/// 非同期の場合は必ずGetResponseAsync()を使用してください
		/// </summary>
		public void GetResponse (ResponseHandler handler, object userdata)
		{
				// ハンドラを設定
				Handler = handler;
				UserData = userdata;

				// Stops if the instance is disposed, pre-timed-out or already busy; the first two
				// report to the handler, the busy case returns silently.
				if (CheckBeginGetResponse (true)) {
						return;
				}

				// 通信開始
				// コネクション時間用ストップウォッチ
				IsBusy = true;
				// Provisional; ResponseCallback or ScanTimeoutCallback overwrite it with the real
				// outcome.
				Result = RESULT.SUCCESS;
				// Raised before BeginGetResponse because the callback may finish before that call
				// returns; raising it afterwards could leave the wait loop waiting forever.
				mWaitResponseCallback = true;
				Stopwatch stop = Stopwatch.StartNew ();
				// (注)BeginGetResponse()の呼び出しの中で、
				//     ServicePointManager.ServerCertificateValidationCallback にCallbackを登録してしまうと、
				//     そのCallBackが全てのWebRequest に対するCallbackになるので、他のRequestの証明書のチェックが未チェックとなり、
				//     想定外の低セキュリティの通信を行うことになる
				var asyncResult = Request.BeginGetResponse (new AsyncCallback (ResponseCallback), this);
				if (asyncResult == null) {
						Result = RESULT.ERROR;
						Error = new Exception ("Could not begin HTTP connection.");

						if (Handler != null) {
								Handler (this);
								Handler = null;
						}
						
						IsBusy = false;
						return;
				}

				// executeOnlyOnce is true: if the wait handle is not signalled within Timeout ms,
				// ScanTimeoutCallback aborts the request once and sets TIMEOUT.
				mWaitHandle = ThreadPool.RegisterWaitForSingleObject (
						asyncResult.AsyncWaitHandle, ScanTimeoutCallback, this, Timeout, true);

				// Spins on the calling thread without sleeping; disposal leaves with ERROR and no
				// handler call.
				while (!asyncResult.IsCompleted) {
						if (mDisposed) {
								Result = RESULT.ERROR;
								return;
						}
				}

				// IsCompleted can turn true before ResponseCallback has stored Response and
				// Result, so this waits for the flag too; the stopwatch started before
				// BeginGetResponse, e.g. with Timeout 5000 a callback still pending at 5001 ms
				// gives TIMEOUT.
				while (mWaitResponseCallback) {
						if (mDisposed) {
								// 強制的にコネクションを中止し、コールバック中止
								return;
						}

						int span_time = (int)stop.ElapsedMilliseconds;

						// Timeout時間内に処理が完了していない
						if (span_time > Timeout) {
								// 終了時間
								stop.Stop ();
							
								Result = RESULT.TIMEOUT;
								Error = new Exception ("ResponseCallback Timeout.");

								if (Handler != null) {
										Handler (this);
										Handler = null;
								}
								IsBusy = false;
								
								return;
						}
				}

				// 終了時間
				stop.Stop ();

				// Reached when ResponseCallback has finished, carrying whatever Result it or
				// ScanTimeoutCallback set.
				if (Handler != null) {
						Handler (this);
						Handler = null;
				}
				IsBusy = false;
		}

	
		/// <summary>
		/// 通信チェック
		/// </summary>
		private bool CheckBeginGetResponse (bool bCheckBusy)
		{
				// Disposeしていたらエラー 			
				if (mDisposed) {
						IsBusy = false;
						Result = RESULT.ERROR;
						Error = new Exception ("Already disposed");
						
						if (Handler != null) {
								Handler (this);
								Handler = null;
						}
						
						return true;
				}

				// Timeoutしちゃった、RequestやResponseを開放したのでエラー処理をさせたい
				if (mIsRequestTimeout) {
						// The handler is copied and nulled before the call for the same reason as
						// in Dispose.
						IsBusy = false;
						Result = RESULT.TIMEOUT;
						Error = new Exception ("Already timeouted");
					
						if (Handler != null) {
								// Handlerの中でDispose()が呼ばれた場合用にHandlerの中身を退避しておく(呼んだ先で、Handlerがnullになっていて呼び出しに失敗する為)
								var callback = Handler;
								Handler = null;
								callback (this);
						}	
					
						return true;
				}
				// 処理中なのにまた処理しようとしている
				if (bCheckBusy && IsBusy) {
						// The busy check only guards the synchronous path; GetResponseAsync passes
						// false and relies on the ThreadTask check instead.
						return true;
				}

				return false;
		}

		/// <summary>
		/// 通信(非同期)
		/// </summary>
		public Task GetResponseAsync (ResponseHandler handler, object userdata, bool isReadBytes)
		{
				// One task per instance: a second call fails without touching Handler or UserData
				// and without calling any handler.
				if (ThreadTask != null) {
					UnityEngine.Debug.LogError("[HttpAsync] GetResponseAsync : already use!!");
					Result = RESULT.ERROR;
					Error = new Exception ("Already use!!");
					return null;
				}

			
				// ハンドラを設定
				Handler = handler;
				UserData = userdata;

				if (CheckBeginGetResponse (false)) {
						return null;
				}

				// 別スレッドで通信開始 
				IsBusy = true;
				Result = RESULT.SUCCESS;
				// The iterator is only built here; the Task drives it, and IsBusy stays true until
				// GetResponseAsyncFinish clears it.
				Task task = new Task(GetResponseAsyncEx (handler, userdata, isReadBytes));
				ThreadTask = task;
				
				IsBusy = true;
				
				return ThreadTask;
		}

		/// <summary>
		/// 通信(非同期)
		/// </summary>
		private IEnumerator GetResponseAsyncEx (ResponseHandler handler, object userdata, bool isReadBytes)
		{
				// メインGUIにジャンプ(KEEP_WAITの制御はメインスレッドで行うし、戻りもメインスレッドがいいんじゃないかなぁ)
				yield return Ninja.JumpToUnity;
				// Raised before BeginGetResponse for the same reason as in GetResponse.
				mWaitResponseCallback = true;

				// コネクション時間用ストップウォッチ
				Stopwatch stop = Stopwatch.StartNew ();
				// (注)BeginGetResponse()の呼び出しの中で、
				//     ServicePointManager.ServerCertificateValidationCallback にCallbackを登録してしまうと、
				//     そのCallBackが全てのWebRequest に対するCallbackになるので、他のRequestの証明書のチェックが未チェックとなり、
				//     想定外の低セキュリティの通信を行うことになる
				IAsyncResult asyncResult = null;
				// A throwing BeginGetResponse becomes a Result: a WebException with Timeout status
				// gives TIMEOUT, anything else gives ERROR.
				try {
						asyncResult = Request.BeginGetResponse (new AsyncCallback (ResponseCallback), this);
						mWaitHandle = ThreadPool.RegisterWaitForSingleObject (asyncResult.AsyncWaitHandle, ScanTimeoutCallback, this, Timeout, true);
				} catch (WebException e) {
						// NOTE:タイムアウトした場合、BeginGetResponseの呼び出し時にWebException(Timeout)が返る
						if (e.Status == WebExceptionStatus.Timeout) {
								Result = RESULT.TIMEOUT;
						} else {
								Result = RESULT.ERROR;
						}
						Error = e;
				} catch (Exception e) {
						Result = RESULT.ERROR;
						Error = e;
				}

				// １フレーム調整
				yield return null;

				// エラー
				if (Result != RESULT.SUCCESS) {
						// Also catches a callback that already failed during the one-frame wait,
						// and reports it on the Unity thread.
						yield return Ninja.JumpToUnity;

						// ハンドラーをコール＆停止処理
						GetResponseAsyncFinish ();

						// 一瞬処理を止める
						yield return null;

						yield break;
				}

				// Response処理中は本スレッドでは待機
				while (!asyncResult.IsCompleted) {
						// Each check yields one frame, so the wait holds no thread; disposal ends
						// the task without calling the handler.
						if (mDisposed) {
								// 完全に停止
								stop.Stop ();
								yield break;
						}

						// 「どんな状態でも次のフレームでは途中で停止した所から処理」という約束です
						// 今回の約束
						//  待機する状態と待機する条件は符合しなければならない
						//
						// 実装例外
						//  待機する条件だけの発生する場合は yield return null; で処理しない
						//  例外的な処理を実行する可能性がある場合は yield return null; で処理しない
						//  待機する状態で着地する場合は yield return; （null代入不要の定型文） で処理しない
						yield return null;
				}

				while (mWaitResponseCallback) {
						if (mDisposed) {
								// 完全に停止
								stop.Stop ();
								yield break;
						}

						int span_time = (int)stop.ElapsedMilliseconds;

						// Timeout時間内に処理が完了していない
						if (span_time > Timeout) {
								// 終了時間
								stop.Stop ();
							
								// 強制的にコネクションを中止し、コールバック中止
								Abort ();

								Result = RESULT.TIMEOUT;
								Error = new Exception ("ResponseCallback Timeout.");
								// ハンドラーをコール＆停止処理
								yield return Ninja.JumpToUnity;
								GetResponseAsyncFinish ();
								
								// 一瞬処理を止める
								yield return null;
								
								yield break;
						}
					// 「どんな状態でも次のフレームでは途中で停止した所から処理」という約束です
					// 今回の約束
					//  待機する状態と待機する条件は符合しなければならない
					//
					// 実装例外
					//  待機する条件だけの発生する場合は yield return null; で処理しない
					//  例外的な処理を実行する可能性がある場合は yield return null; で処理しない
					//  待機する状態で着地する場合は yield return; （null代入不要の定型文） で処理しない
						yield return null;
				}
				
				// 終了時間
				stop.Stop ();

				// ボディ部を受信
				if( isReadBytes && Result == RESULT.SUCCESS) {
					// The body is read only on request and after success; otherwise Response stays
					// open so GetResponseData can read it later.
					ResponseData = null;

					// HDのアクセスなので非同期
					try {
						// 次のMainLoop中に実行される可能性がある。
							mBinReader = new BinaryReader (Response.GetResponseStream ());
					} catch( Exception e ) {
							Result = RESULT.ERROR;
							Error = e;
					}
					
					// The buffer is presized to ContentLength when the server declares one (a
					// negative value means unknown, giving a growable stream); JumpBack then moves
					// the read off the Unity thread.
					if( Result == RESULT.SUCCESS ) {
							// @Note: 接続速度が速すぎて上手く取得できないので、同期で取得する様に修正。
							// 以下は待機処理がはいる事によって、out of memory になってしまう。
							mMemStream = Response.ContentLength >= 0 ? new MemoryStream( (int)Response.ContentLength ) : new MemoryStream(); 

							// 別スレッドでデータ取得処理
							yield return Ninja.JumpBack;
							
							byte[] tmp = new byte[1024];
							// Starts at 1 only so the loop is entered; a read returning 0 or less
							// ends it.
							int size = 1;
							while (size > 0) {
									// Checked before each chunk: disposal releases the reader and
									// stops silently, while a failed Result is still reported
									// through the handler on the Unity thread.
									if( mDisposed || Result != RESULT.SUCCESS ) {
											DisposeDataReader();
											if( !mDisposed ) {
													yield return Ninja.JumpToUnity;
													GetResponseAsyncFinish();
											}
											yield break;
									}
									
									try
									{
											// GetResponseAsync()の途中でDispose()が呼ばれることがある為
											// その時にはBinReaderがnullになっているので、ロックする。
											lock( this ) {										
													// Locked so DisposeDataReader cannot close the
													// reader between the null state and the read.
													size = mBinReader.Read( tmp, 0, tmp.Length );
													if( size <= 0 ) break;
													mMemStream.Write( tmp, 0, size );
											}
									} catch( Exception e ) {
											Result = RESULT.ERROR;
											Error = e;
											break;
									}
							}

							// メインGUIにジャンプ
							yield return Ninja.JumpToUnity;

							lock( this ) {
										// A null reader here means Dispose released it during the
										// read, so no data is kept and ResponseData stays null.
										if (mBinReader != null) {
												mBinReader.Close ();
												mBinReader = null;
	
												// Data is kept only if the byte count equals
												// ContentLength, when one is declared. For example, 1024 of 2048 bytes
												// after a dropped connection becomes ERROR.
												if (Result == RESULT.SUCCESS) {
														// ネットワークエラーが起きた場合は、クライアントに戻りがこないケースがある
														if (Response.ContentLength < 0 || mMemStream.Length == Response.ContentLength) {
																ResponseData = mMemStream.ToArray ();
														} else {
																Result = RESULT.ERROR;
																Error = new Exception (string.Format ("Invalid Download Size : ContentLength = {0}[B],  steam = {1}[B]", 
															                                         Response.ContentLength, 
															                                         mMemStream.Length));
														}
												}
												// Closed after ToArray has copied the bytes into
												// ResponseData.
												mMemStream.Close ();
												mMemStream = null;
							}
							}
					}
				
					if( Response != null ) {
						// Closed after the read, so a later GetResponseData returns the cached
						// ResponseData instead of reading the stream again.
						Response.Close();
					}
				}
				
				// メインGUIにジャンプ
				yield return Ninja.JumpToUnity;
				
			// ハンドラーをコール＆停止処理
			GetResponseAsyncFinish();
				yield return null;
		}

		#region ResponseHandlerCalls

		private void GetResponseAsyncFinish ()
		{
				// Dispose済みのオブジェクトのHandle呼ぶと、めんどうなので、先にチェックしておく
				if (mDisposed) {
						// A disposed instance gets no handler call, only the busy flag cleared.
						IsBusy = false;
						return;
				}

				// Handlerの中でDispose()が呼ばれた場合用にHandlerの中身を退避しておく(呼んだ先で、Handlerがnullになっていて呼び出しに失敗する為)
				try {
						var callback = Handler;
						Handler = null;
						callback (this);
				} catch (Exception e) {
						JALTAROLog.E (string.Format ("[HttpAsync] ERROR : call Handler : {0}\n{1}", e.Message, e.StackTrace));
						// Dispose処理中だったが構わず処理を続ける
				} finally {
						Handler = null;
						// In finally so that even a throwing handler leaves the instance not busy.
						IsBusy = false;
				}
		}

		#endregion

	/// <summary>
	/// 受信データを取得
	/// 受信してなかったら、ここでデータ受信をする
	/// </summary>
	public byte[] GetResponseData() {
		// Bytes already read by GetResponseAsyncEx or an earlier call are returned as is.
		if (ResponseData != null) {
			return ResponseData;
		}
		
		// OK以外の場合はnullを返す
		if (Result != RESULT.SUCCESS || Response == null) {
			// Error responses return null even though ResponseCallback may have stored the
			// WebException's response.
			return null;
		}

		const int TMP_SIZE = 1024;
		byte[] tmp = new byte[TMP_SIZE];
		int size;
		// Growable buffer, so its length counts only the bytes actually
		// received.
		using (var mem = new MemoryStream ()) {
			// Reads synchronously on the calling thread; the using blocks close the response
			// stream, so repeat calls depend on the cached ResponseData.
			using (var stream = Response.GetResponseStream ()) {
				using (var reader = new BinaryReader (stream)) {
					while ((size = reader.Read (tmp, 0, tmp.Length)) > 0) {
						mem.Write (tmp, 0, size);
					}
				}
			}
			// Null when fewer bytes arrived than a declared ContentLength.
			ResponseData = (Response.ContentLength < 0 || mem.Length == Response.ContentLength) ? mem.ToArray () : null;	// 指定されたデータ量と同じ値が返る
		}
		return ResponseData;
	}

	

	/// <summary>
	/// 処理中止
	/// </summary>
	public void Abort ()
	{
		// Only a live request is aborted and marked ABORT; both timeout paths then overwrite that
		// with TIMEOUT.
		if(Request != null ) {
			Request.Abort ();
			Result = RESULT.ABORT;
		}
	}

	/// <summary>
	/// Response受信コールバック
	/// </summary>
	private void ResponseCallback (IAsyncResult asyncResult)
	{
		try {
			// Runs on a thread-pool thread once the request completes or is aborted.
			Response = Request.EndGetResponse (asyncResult);
			Result = RESULT.SUCCESS;
		} catch (WebException e) {
			Error = e;
			// A WebException can carry the server's response, e.g. for an error status, so it is
			// kept for the caller to inspect even though Result is ERROR.
			Response = e.Response;
			// A TIMEOUT already set by ScanTimeoutCallback survives the exception caused by its
			// own Abort.
			if (Result != RESULT.TIMEOUT) {
				Result = RESULT.ERROR;
			}
		} catch (Exception e) {
			Error = e;
			if (Result != RESULT.TIMEOUT) {
				Result = RESULT.ERROR;
			}
		}

		// Cleared last, after Response and Result are stored, so the wait loops never see a
		// half-finished outcome.
		mWaitResponseCallback = false;
	}

	/// <summary>
	/// Timeoutスキャン
	/// </summary>
	private void ScanTimeoutCallback (object state, bool timeout)
	{
		try {
			// 制限時間を超えたので強制的に切断
			if (timeout) {
				Abort ();
				Result = RESULT.TIMEOUT;
			} else {
				// The state passed at registration is this instance, so this cast yields null and
				// only mWaitHandle is cleared below.
				RegisteredWaitHandle wait = state as RegisteredWaitHandle;
				if (wait != null) {
					wait.Unregister (null);
				}
			}
			mWaitHandle = null;
		} catch( Exception e ) {
			// NOTE:Disposeされたオブジェクトを呼ぶと「System.ObjectDisposedException: Error_ObjectDisposed」になる
			// ここで終了させておかないと、動作がもたつく(以下でいいケースが沢山ある)
			Result = RESULT.ERROR;
			// Failures here, such as an already-disposed request, are reported as ERROR and not
			// thrown on the pool thread.
			Error = e;
		}
	}
}
