/*
 * Downloads the files a scene needs from a server, saves them under a local directory and records
 * each result in a local data list. Callers supply the server list, call Init and
 * LoadLocalDataList, build the download list with RegisterDLFileInNextScene and
 * RegisterServerDLList, check it with CreateDownloadList, then call DoDownload. Update then runs a
 * per-frame state machine: it creates a worker thread, queues the files and posts at most one HTTP
 * request per frame into a free slot. The worker sends each request, waits for the reply,
 * classifies it and hands it back through a locked response queue. Update takes one reply per
 * frame and calls its handler, which streams the body to disk through GetDownloadResourceEvent.
 * Errors go to GameMain, and any recorded error moves the machine to ERROR.
 */
using System;
using System.Net;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// A single component that the Instance property creates on demand. Its state is filled in by the
/// public setup calls and then advanced by Update once per frame.
/// </summary>
public class ResourceDownloadManager : MonoBehaviour
{
    /// <summary>
    /// Serves two purposes: PostRequest refuses new requests once this many are pending, and
    /// GetResponsesWaitTimeMillis uses it as the 10 ms polling interval while a worker waits for a
    /// reply.
    /// </summary>
    private const int POST_MAX = 10;

	/// <summary>
	/// Update handles every state except CANCEL, which falls through the switch and does nothing.
	/// INIT, COMPLETE_WAIT and ERROR_WAIT are idle states that stay put until a caller changes
	/// them.
	/// </summary>
	public enum STATE {
		INIT,
		DOWNLOAD_PREPARE,
		DOWNLOAD_ENQUEUE,
		DOWNLOAD_START,
		DOWNLOAD_FILE,
		DOWNLOAD_REENQUEUE,
		ERROR,
		ERROR_WAIT,
		CANCEL,
		COMPLETE,
		COMPLETE_WAIT,
	}

    /// <summary>
    /// One posted HTTP request. It travels from the main thread to the worker through mRequests and
    /// comes back through mResponses with _serverResult filled in.
    /// </summary>
    private class ResourceDLRequest
    {
        public HttpAsync _httpAsync;
        /// <summary>
        /// Called on the main thread from Update when _serverResult is 0. It reads the response
        /// body.
        /// </summary>
        public HttpAsync.ResponseHandler _responseHandler;
        /// <summary>
        /// Called on the main thread from Update with the failing _serverResult when it is not 0.
        /// </summary>
        public System.Action<int> _handler;
        public object _userdata;
        /// <summary>
        /// Set by the worker just before it starts the request, and used only to log the elapsed
        /// seconds.
        /// </summary>
        public DateTime _time;

        /// <summary>
        /// Starts at 0 in PostRequest and is overwritten by the worker with a (int)HttpAsync.RESULT
        /// value before the request reaches mResponses.
        /// </summary>
        public int _serverResult;
    }

	//===========================
	private StatusManager<STATE> mState = new StatusManager<STATE> (STATE.INIT);
	/// <summary>
	/// Filled by SetServerDLList. Every registration method and GetAssetBundleVersion read it, so
	/// it must be set first.
	/// </summary>
	private BIJDLDataList mServerDLList;
    /// <summary>
    /// Loaded from the file under SavePath by LoadLocalDataList. GetLocalDLFile and the download
    /// handler update it and save it back to disk.
    /// </summary>
    private BIJDLDataList mLocalDLList;
    
	/// <summary>
	/// Searched in order by InAssetBundle to map an asset's base name to its bundle.
	/// </summary>
	private List<AssetBundleInfo> mAssetBundleInfoList;
    private List<AssetInfo> mAssetList;
    /// <summary>
    /// Files to fetch in this run. Init recreates it, and the registration methods add to it
    /// without adding the same entry twice.
    /// </summary>
    private List<BIJDLData> mDLList;
    private string mSceneName = string.Empty;
    private string SavePath = string.Empty;
	/// <summary>
	/// mDLList stays null until Init runs, so this property and DLProgress need Init first.
	/// </summary>
	public int TotalDLCount{
		get{
			return mDLList.Count;
		}
	}
	/// <summary>
	/// Counts finished files, whether they succeeded or failed. Init resets it, and the download
	/// handler increments it.
	/// </summary>
	public int DLCount{
		get;
		private set;
	}
	public bool IsDownloadFinished{
		get;
		private set;
	}
    public bool IsUnzipFinished
    {
        get;
        private set;
    }

	/// <summary>
	/// Percentage of finished files. For example, 3 of 4 gives 0.75 * 100.0001 = about 75.0001.
	/// </summary>
	public float DLProgress{
		get{
			return (float)DLCount / TotalDLCount * 100.0001f;
		}
	}

	/// <summary>
	/// Static, so it is shared by every instance. PrepareDownload subscribes the handler that
	/// writes files, and OnDestroy removes it again.
	/// </summary>
	public static event System.Action<int, System.IO.Stream, BIJDLData> GetDownloadResourceEvent;
    /// <summary>
    /// Bytes read so far per file base name. The download handler adds to it under
    /// mDLProgressDictLock.
    /// </summary>
    public Dictionary<string,int> DLProgressDict
    {
        get;
        private set;
    }
    /// <summary>
    /// Content-Length per file base name. The worker thread records it under
    /// mDLContentsSizeDictLock when a reply arrives.
    /// </summary>
    public Dictionary<string,int> DLContentsSizeDict
    {
        get;
        private set;
    }

    private GameMain mGame;

    #region DL Thread
    /// <summary>
    /// mDLQueue holds files waiting for a free slot. The ERROR state moves what is left into
    /// mTempDLQueue, and DOWNLOAD_REENQUEUE moves it back.
    /// </summary>
    private Queue<BIJDLData> mDLQueue = new Queue<BIJDLData>();
    private Queue<BIJDLData> mTempDLQueue = new Queue<BIJDLData>();
    /// <summary>
    /// Marked volatile because worker threads read it in their loops while StopDLThread clears it
    /// from the main thread.
    /// </summary>
    private volatile bool mIsRunning = false;
    private int mThreadNum = 0;
    /// <summary>
    /// These three arrays are sized by PrepareDownload to the thread count. A mNowProcessingFile
    /// slot holds a file while its request is in flight and is cleared by the download handler.
    /// </summary>
    private Thread[] mThreads;
    private ManualResetEvent[] mThreadLocks;
    private BIJDLData[] mNowProcessingFile;
    private readonly object mDLProgressDictLock = new object();
    private readonly object mDLContentsSizeDictLock = new object();
    #endregion
    #region Post-Execute Thread
    /// <summary>
    /// Raises GetDownloadResourceEvent with only a result, passing no stream and no file data.
    /// </summary>
    private System.Action<int> m_postHandler = (a_result) =>
    {
        if (GetDownloadResourceEvent != null)
        {
            GetDownloadResourceEvent(a_result,null,null);
        }
    };
    #endregion

    #region Variables for HTTP Async Post request
    /** sub thread : worker */
    private Queue<ResourceDLRequest> mRequests = new Queue<ResourceDLRequest>();
    /// <summary>
    /// Guards mRequests, which the main thread fills in PostRequest and the worker drains in
    /// _ThreadMain.
    /// </summary>
    private readonly object mRequestsLock = new object();
    /// <summary>
    /// PostRequest sets it to wake a worker blocked in WaitOne, and StopDLThread sets it so a
    /// worker sees mIsRunning is false and exits.
    /// </summary>
    private ManualResetEvent mRequestsNotify = new ManualResetEvent(false);
    /** main thread : caller */
    private Queue<ResourceDLRequest> mResponses = new Queue<ResourceDLRequest>();
    /// <summary>
    /// Guards mResponses, which the worker fills and Update drains.
    /// </summary>
    private readonly object mResponsesLock = new object();
    #endregion

	private static readonly DateTime _BASE_TIME = new DateTime(2014,1,1);
	/// <summary>
	/// Milliseconds from a fixed UTC base instant, rounded to the nearest whole value by adding 0.5
	/// before truncating. For example, 1234.6 ms becomes 1235. It is used only to timestamp log
	/// lines.
	/// </summary>
	private static long time(){
		return (long)((DateTime.Now.ToUniversalTime() - _BASE_TIME).TotalMilliseconds + 0.5);
	}
	
	/// <summary>
	/// Any exception from building or writing the message is swallowed, so logging cannot interrupt
	/// the download flow or the worker thread.
	/// </summary>
	private static void log(string msg)
	{
        try
        {
            long t = time();
            JALTAROLog.I("@@@@@@ ResourceDL(" + t + "): " + msg);
        }
        catch (Exception)
        {
        }
	}

    /// <summary>
    /// Maps a result code to a label for logs. 0 is treated as success, and any value not listed,
    /// such as a timeout, gives UNKNOWN!!.
    /// </summary>
    public static string ResultString(int result)
    {
        switch (result)
        {
            case 0:
                return "SUCCESS";
            case (int)HttpAsync.RESULT.ERROR:
                return "ERROR";
            case (int)HttpAsync.RESULT.CANCELED:
                return "CANCELED";
        }
        return "UNKNOWN!!";
    }

    #region Resource DL Manager Instance
    private static ResourceDownloadManager mInstance = null;
    /// <summary>
    /// The first access creates a GameObject and adds this component. Unity runs Awake during
    /// AddComponent, so SavePath and the dictionaries are ready when the instance is returned.
    /// </summary>
    public static ResourceDownloadManager Instance
    {
        get
        {
			if (mInstance == null) {
                mInstance = new GameObject("ResourceDownloadManager").AddComponent<ResourceDownloadManager>();
			}
			return mInstance;
        }
    }
    #endregion

    #region UnityEngine.MonoBehaviour DL Thread
    /// <summary>
    /// Creates the save directory if it is missing, because every file path below is built as
    /// SavePath plus a base name.
    /// </summary>
    private void Awake()
	{
        SavePath = JALTAROUnity.getResourceDLPath();

        if (Directory.Exists(SavePath) == false)
        {
            Directory.CreateDirectory(SavePath);
        }

        DLProgressDict = new Dictionary<string, int>();
        DLContentsSizeDict = new Dictionary<string, int>();

        mGame = GameMain.Instance;
	}

    void Start()
	{
	}

	/// <summary>
	/// Advances the state machine by at most one step per frame, then lets mState.Update run after
	/// the switch.
	/// </summary>
	void Update()
	{
		switch (mState.GetStatus ()) {
		case STATE.INIT:
			break;
		case STATE.DOWNLOAD_PREPARE:
			// With one thread there is one slot, so only one file is ever in flight at a time.
			PrepareDownload (1);
			mState.Change (STATE.DOWNLOAD_ENQUEUE);
			break;
		case STATE.DOWNLOAD_ENQUEUE:
			EnqueueDLList ();
			mState.Change (STATE.DOWNLOAD_START);
			break;
		// Drops whatever is queued, restores the entries that ERROR set aside and resumes
		// DOWNLOAD_FILE without creating or starting threads again.
		case STATE.DOWNLOAD_REENQUEUE:
			mDLQueue.Clear();
			while(mTempDLQueue.Count > 0)
				mDLQueue.Enqueue(mTempDLQueue.Dequeue());
			mState.Change (STATE.DOWNLOAD_FILE);
			break;
		case STATE.DOWNLOAD_START:
			StartDownloadThread ();
			mState.Change (STATE.DOWNLOAD_FILE);
			break;
		case STATE.DOWNLOAD_FILE:
			// Starts at most one new request per frame. It returns true only when the queue is
			// empty and every file has been counted.
			bool isComplete = ProcessDownload ();

            #region Http Async PostRequest Handle
            // ========================================================================
            // receive processing;
            ResourceDLRequest response = null;
            // errorCode records which step was running if an exception occurs: OTHER while
            // dequeuing and MEMORY_ACCESS while the response handler runs. The catch block passes
            // it to CreateDLError.
            ResourceDLErrorInfo.ERROR_CODE errorCode = ResourceDLErrorInfo.ERROR_CODE.NO_ERROR;
            try
            {
                errorCode = ResourceDLErrorInfo.ERROR_CODE.OTHER;

			        // The worker enqueues on its own thread, so the dequeue must share the same
			        // lock.
			        lock (this.mResponsesLock) {
				        if (this.mResponses.Count > 0)
                        {
					        response = this.mResponses.Dequeue();
                        }
			        }

                errorCode = ResourceDLErrorInfo.ERROR_CODE.NO_ERROR;

				if (response != null) {
                	log(string.Format("Response(#{0}) - {1}", (response._httpAsync != null)? response._httpAsync.SeqNo : -1, ResultString(response._serverResult)));
                
					// A result of 0 means success, so the response handler reads the body. Any
					// other value goes to _handler, which reports the failure through the event.
					if (response._serverResult == 0) {
	                    errorCode = ResourceDLErrorInfo.ERROR_CODE.MEMORY_ACCESS;
	                    if (response._responseHandler != null)
	                    {
	                        response._responseHandler(response._httpAsync);
	                    }
	                    errorCode = ResourceDLErrorInfo.ERROR_CODE.NO_ERROR;
					} else {
						if (response._handler != null)
						{
							response._handler(response._serverResult);
						}
					}

	                // Disposed only after the handler has consumed the response, and any exception
	                // from Dispose is ignored so the frame still reaches the state check below.
	                if (response._httpAsync != null)
	                {
	                    try
	                    {
	                        response._httpAsync.Dispose();
	                    }
	                    catch (Exception)
	                    {
	                    }
	                }
				}
            }
            catch (Exception e)
            {
                log("Response failed." + e.Message);
                if (response != null)
                {
                    BIJDLData dlData = response._userdata as BIJDLData;
					mGame.CreateDLError(dlData, errorCode , string.Empty, e);
                }
                else
                {
					mGame.CreateDLError(null, errorCode, string.Empty, e);
                }
            }
            #endregion

			// An error recorded on GameMain, whether from this frame or from a handler, sends the
			// machine to ERROR even when every file has been counted. Completion is taken only
			// when no error exists.
			if (mGame.DLErrorInfo == null) {
				if (isComplete) {
					mState.Change (STATE.COMPLETE);
				}
			} else {
				mState.Change (STATE.ERROR);
			}
			break;
		case STATE.COMPLETE:
			// Callers poll IsDownloadFinished. COMPLETE_WAIT then idles until something else
			// changes the state.
			IsDownloadFinished = true;
			mState.Change (STATE.COMPLETE_WAIT);
			break;
		case STATE.COMPLETE_WAIT:
			break;
		case STATE.ERROR:
			// Moves the remaining queue to the end of mTempDLQueue and leaves mDLQueue empty, so a
			// later DOWNLOAD_REENQUEUE can resume from these entries.
			while(mDLQueue.Count > 0)
				mTempDLQueue.Enqueue(mDLQueue.Dequeue());
			mState.Change (STATE.ERROR_WAIT);
			break;
		case STATE.ERROR_WAIT:
			break;
		}
		mState.Update ();
	}

	/// <summary>
	/// Removes the handler from the static event so it does not keep pointing at the destroyed
	/// component, then shuts the worker threads down.
	/// </summary>
	private void OnDestroy()
	{
		ResourceDLUtils.dbg1("ResourceDLManager Destroy");
		if (GetDownloadResourceEvent != null)
		{
			GetDownloadResourceEvent -= ResourceDownloadManager_OnGetResourceDownload;
		}

		StopDLThread ();
	}
	
	void OnApplicationQuit()
	{
		StopDLThread ();
	}

	/// <summary>
	/// Clears the running flag and wakes the workers. Each thread gets four Join(100) attempts,
	/// because the do-while runs with c at 0, 1, 2 and 3, which is about 400 ms in total. A thread
	/// still alive after that is aborted. When mThreadNum is 0 the loop is skipped.
	/// </summary>
	private void StopDLThread()
	{
		this.mIsRunning = false;
		
		this.mRequestsNotify.Set();
		for (int i = 0; i < mThreadNum; ++i)
		{
			int c = 0;
			do
			{
				this.mThreads[i].Join(100);
				if (!this.mThreads[i].IsAlive) break;
			}
			while (c++ < 3);
			if (this.mThreads[i].IsAlive)
			{
				this.mThreads[i].Abort();
			}
		}
		
		// These requests never reached a worker, so each one's HttpAsync is aborted and the queue
		// is emptied.
		lock (this.mRequestsLock)
		{
			foreach (ResourceDLRequest request in this.mRequests)
			{
                request._httpAsync.Abort();
            }
			this.mRequests.Clear();
		}


	}

	private void OnApplicationPause(bool pauseStatus){
		if (pauseStatus) {
		} else {
		}
	}
	#endregion UnityEngine.MonoBehaviour DL Thread

	#region Download Client Process
	/// <summary>
	/// Sets the server DL list. 
	/// This method call, after get download list from server.
	/// </summary>
	/// <param name="a_info">Resource download info.</param>
	public void SetServerDLList(GameMain.ResourceDownloadInfo a_info){
		// Must be called before InAssetBundle, GetAssetBundleVersion and both registration
		// methods, which read mServerDLList and mAssetBundleInfoList.
		mServerDLList = new  BIJDLDataList();
		mServerDLList.CopyFrom( a_info.DLList );
        mAssetBundleInfoList = a_info.AssetBundleList;
    }

	/// <summary>
	/// Init the specified a_scene.
	/// </summary>
	/// <param name="a_scene">scene name.</param>
	public void Init(string a_scene){
		// Resets the per-scene state. It must run before the registration calls because they add
		// to mDLList, and TotalDLCount reads it.
		mSceneName = a_scene;
        mAssetList = null;
		mDLList = new List<BIJDLData>();
		DLCount = 0;
		ResourceDLUtils.dbg2( "Init" );
	}

	/// <summary>
	/// Loads the local data list,
	/// if file-path is improper, client newly create or overwrite data-list. 
	/// </summary>
	public void LoadLocalDataList(){
		ResourceDLUtils.dbg2( "Load Local DL Data List" );
		
		string filename = Constants.RESOURCEDL_LOCALFILE;
		int index = 0;
		filename = SavePath + filename;
		// The local list lives at SavePath plus a constant file name. If loading fails it is
		// cleared, so every file will then count as not yet stored locally.
		mLocalDLList = new BIJDLDataList( filename, index );
		bool result = mLocalDLList.Load();
		if( result == false ){
			ResourceDLUtils.dbg2( "Failed!!" );
			mLocalDLList.Clear();
		}
	}
    
	/// <summary>
	/// Registers the DL file where client next scene.
	/// [parameter] a_list is Filled in "IsInDLResource,AssetBundleName,AssetBundleVersion."
	/// </summary>
	/// <returns><c>true</c>, if DLF ile in next scene was registered, <c>false</c> otherwise.</returns>
	/// <param name="a_list">A list.</param>
	public bool RegisterDLFileInNextScene(ref List<AssetInfo> a_list)
	{
        // The caller's list is kept, and each matched entry is written back by index, so the
        // update still takes effect when AssetInfo is a value type.
        mAssetList = a_list;
        List<string> noDupBundleList = new List<string>();
        bool downloadExist = false;

		for(int cnt=0; cnt < mAssetList.Count; cnt++)
		{
			AssetInfo ai = mAssetList[cnt];
			string aiName = ai.Name;
			// Keeps only the part after the last slash. For example,
			// Resources/AssetBundle/atlas.assetbundle becomes atlas.assetbundle. With no slash,
			// LastIndexOf returns -1 and the whole name is kept.
			string baseName = aiName.Substring(aiName.LastIndexOf('/')+1);
			//  Resources/?AssetBundle/?atlas.assetbundle のような場合ファイル名だけにしてあげる

			ResourceDLUtils.dbg2( "RegisterDLFileInNextScene basename:" + baseName );
			string bundleName;
			int bundleVersion;
			// Assets that are in no bundle are left unchanged and cause no download.
			bool inAB = InAssetBundle( baseName, out bundleName, out bundleVersion );
            if (inAB)
            {
                ResourceDLUtils.dbg2("in asset bundle:\nName=" + bundleName + "\nVersion:" + bundleVersion);
                BIJDLData dlData = mServerDLList.GetDLData(bundleName);
                if (dlData != null)
                {
                    ai.IsInDLResource = true;
                    ai.AssetBundleName = bundleName;
                    ai.AssetBundleVersion = bundleVersion;
                    mAssetList[cnt] = ai;

                    // Several assets can share a bundle. noDupBundleList makes GetLocalDLFile,
                    // which may rewrite the local list file, run once per bundle in each call.
                    if (!noDupBundleList.Contains(bundleName))
                    {
                        bool inLocal = GetLocalDLFile( dlData );
                        noDupBundleList.Add(bundleName);
                        if (!inLocal && !mDLList.Contains(dlData))
                        {
                            ResourceDLUtils.dbg2( "added dllist:" + bundleName );
                            mDLList.Add(dlData);
                        }
                    }
                }
                else
                {
                    //なぜDLファイルリストにない！？
                    ResourceDLUtils.dbg2("bundle name not in DLFilelist");
                    // A bundle found in the bundle info but absent from the server list stops the
                    // scan at once. Entries handled before it have already been updated and
                    // possibly queued.
                    mGame.CreateDLError(null, ResourceDLErrorInfo.ERROR_CODE.NO_SERVERDLLIST, bundleName, new Exception(Localization.Get("ResourceDL_ErrorFailedFilelist")));
                    return false;
                }
            }
		}
        return true;
	}

	/// <summary>
	/// Create download-list,
	/// need to register local-dl-list before call this method.
	/// </summary>
	public void RegisterServerDLList(){
		ResourceDLUtils.dbg2( "RegisterServerDLList" );
		
        // Adds every server file listed for the scene unless it is already queued. It compares
        // against mLocalDLList, so LoadLocalDataList must run first.
        List<BIJDLData> dlDataList = mServerDLList.GetDLDataListInScene(mSceneName);
		for( int i = 0; i < dlDataList.Count; i++ ){
			BIJDLData serverData = dlDataList[i];
			
			// check same filename
            if (mDLList.Contains(serverData))
            {
				continue;
			}
			
			// first, check same file name
			bool registered = false;
			for( int j = 0; j < mLocalDLList.Count; j++ ){
				BIJDLData localData = mLocalDLList.DataList[j];
				
                // compare name
                if (serverData.BaseNameHash == localData.BaseNameHash)
                {
                    // compare crc
                    if (!localData.CompareData(serverData))
                    {
                        ResourceDLUtils.dbg2("changed file -> DOWNLOAD");
                        mDLList.Add(serverData);
					}
					
                    registered = true;
				}
			}
			
            if (!registered)
            {
                ResourceDLUtils.dbg2("in Scene -> DOWNLOAD");
                mDLList.Add(serverData);
			}
		}
	}

	/// <summary>
	/// Finish registor dl-list,
	/// judge whether the scene-dl-list has any entry.
	/// </summary>
	/// <returns>true: need download, false: not need download</returns>
    public bool CreateDownloadList()
    {
		// True exactly when the registration calls queued at least one file.
		bool needDownload = false;
		if(mDLList.Count > 0){
			ResourceDLUtils.dbg2("Go to DOWNLOAD!!!");
			needDownload = true;
		}

		return needDownload;
    }

	/// <summary>
	/// Gets the local DL file.
	/// DL-file-list has item data.
	/// paramerter item check,
	/// if reference same file in local-dl-list,
	/// return next scene uses.
	/// </summary>
	/// <returns>true if file is contained in local-save-directory. false if not.</returns>
	/// <param name="a_data">data item info.</param>
	public bool GetLocalDLFile(BIJDLData a_data){
		bool ret = false;
		if( a_data == null ){
			return false;
		}
		
		bool needDelete = false;
		if( File.Exists(SavePath + a_data.BaseName) ){
			ResourceDLUtils.dbg2( "exist in local :" + a_data.BaseName );
			bool localFileOK = false;
			
			if( a_data.CRC != 0 ){
				ResourceDLUtils.dbg2( "CRC CHECK" );
				// check CRC
				if( CRCCheck(SavePath + a_data.BaseName, a_data.CRC) ){
					localFileOK = true;

					BIJDLData localData = mLocalDLList.GetDLData( a_data );
					if( localData == null ){
						mLocalDLList.UpdateDLData( a_data );
						mLocalDLList.Save();
					}
				}else{
					needDelete = true;
				}
			}else{
				ResourceDLUtils.dbg2( "SerialNo CHECK" );
				// check SerialNo
				BIJDLData localData = mLocalDLList.GetDLData( a_data );
				if( localData == null || localData.SerialNo != a_data.SerialNo ){
					needDelete = true;
				}else{
					localFileOK = true;
				}
			}
		
			if( localFileOK ){
				ResourceDLUtils.dbg2( "Latest file !! :" + a_data.BaseName );
				ret = true;
			}
		}else{
			ResourceDLUtils.dbg2( "no exist in local :" + a_data.BaseName );
			needDelete = true;
		}
		
		if( needDelete ){
			mLocalDLList.RemoveDLData( a_data );
			mLocalDLList.Save();
		}
		
		return ret;
	}

	/// <summary>
	/// In the asset bundle.
	/// </summary>
	/// <returns><c>true</c>, if asset bundle was ined, <c>false</c> otherwise.</returns>
	/// <param name="a_name">A name.</param>
	/// <param name="a_bundleName">A bundle name.</param>
	/// <param name="a_version">A version.</param>
	public bool InAssetBundle(string a_name, out string a_bundleName, out int a_version){
		// The first bundle info whose GetBundleName returns a non-empty name wins. The outputs
		// stay empty and 0 when nothing matches.
		a_bundleName = string.Empty;
		a_version = 0;
        for (int i = 0; i < mAssetBundleInfoList.Count; i++)
        {
            AssetBundleInfo ai = mAssetBundleInfoList[i];
            string bn = ai.GetBundleName(a_name);
            if (bn != string.Empty)
            {
                a_bundleName = bn;
				a_version = GetAssetBundleVersion(bn);
                return true;
            }
        }
        return false;
	}

    /// <summary>
    /// Returns the CRC when it is nonzero, otherwise the SerialNo, and 0 when the bundle is not in
    /// the server list. For example, CRC 0 with SerialNo 7 gives 7.
    /// </summary>
    int GetAssetBundleVersion(string a_bundleName)
    {
		int version = 0;
		BIJDLData data = mServerDLList.GetDLData (a_bundleName);
        if( data != null )
        {
				if(data.CRC != 0)
					version = data.CRC;
				else version = data.SerialNo;
        }
		else{
			ResourceDLUtils.dbg2( "no exist in DLFilelist :" + a_bundleName );
		}
			
		return version;
    }
    #endregion

    #region Mathematical Calc Functions
    /// <summary>
    /// Reads the whole file and treats its last four bytes as a big-endian integer. For example,
    /// trailing bytes 0x12 0x34 0x56 0x78 give 0x12345678. Files shorter than four bytes fail the
    /// check, and read exceptions propagate to the caller.
    /// </summary>
    public bool CRCCheck(string a_path, int a_crc)
    {
		bool ret = false; 

		byte[] fileData = File.ReadAllBytes(a_path);
		if( fileData.Length < 4 ){
			return false;
		}
		int checkCRC = fileData[fileData.Length-4]<<24 | fileData[fileData.Length-3]<<16 | fileData[fileData.Length-2]<<8 | fileData[fileData.Length-1];
		ResourceDLUtils.dbg2(string.Format("a_crc={0}  check file={1}", a_crc, checkCRC));
		if( checkCRC == a_crc ){
			ret = true;
		}
        return ret;
    }
    #endregion

    #region Resource Download Begin
    /// <summary>
    /// Download next scene files.
    /// set state to DOWNLOAD_PREPARE
    /// </summary>
    public void DoDownload()
    {
		// Only changes state. The next Update frames set up the threads, queue the files and start
		// them.
		mState.Change( STATE.DOWNLOAD_PREPARE );
    }
    #endregion Resource Download function
    
	/// <summary>
	/// Process is download.
	/// </summary>
	/// <returns>true:process completed </returns>
	public bool ProcessDownload()
	{
        // With an empty queue, the method returns true only once DLCount, which also counts
        // failures, reaches TotalDLCount. Otherwise requests are still in flight and it returns
        // false.
        bool isComplete = false;
		BIJDLData procData = null;
		int index = -1;

        if (mDLQueue.Count == 0)
        {
            if (DLCount >= TotalDLCount)
            {
				ResourceDLUtils.dbg2(string.Format("Finish DL ( {0} / {1} ) !!!!!", DLCount, TotalDLCount));
				return true;
			}
			return false;
		}

		// Post and Get 
		for (int i = 0; i < mThreadNum; i++)
		{
			if (mNowProcessingFile [i] == null) {
				index = i;
				break;
			}
		}
		
		if (index < 0) {
			return false;
		}
		ResourceDLUtils.dbg2( "empty slot is #" + index );
		procData = mDLQueue.Dequeue();
		if ( procData == null )
        {
			ResourceDLUtils.dbg2("null data in DL Queue.");
			return false;
        }
		procData.DLDataStats = BIJDLData.STATS.DL_WAIT;

        Dictionary<string, object> formData = new Dictionary<string, object>();
        formData["t"] = DateTime.Now.ToString("yyyyMMdd"); // Todayによるキャッシュ回避 (日付が変わればCACHEインデックスが変わるのでDLし直し)
        // An empty Query is sent as "1".
        formData["q"] = (procData.Query == string.Empty) ? "1" : procData.Query;

        // The callback receives the new HttpAsync and hands it to PostRequest. If the request
        // queue is full, the file goes back to mDLQueue. If creation itself fails, bRet is false
        // and the file is queued again below.
        bool bRet = Network.CreateHttpPostAsync(procData.URL, ref formData, Server.Timeout, (a_httpAsync) =>
        {
            bool r = this.PostRequest(ref a_httpAsync, (a_result) =>
            {
                // Failure handler, run from Update. It raises the event with the failing result
                // and procData, so the download handler records the error, frees the slot and
                // counts the file.
                if (GetDownloadResourceEvent != null)
                {
                    GetDownloadResourceEvent(a_result, null, procData);
                }
            }, _responseHandler, procData);

            if (!r)
            {
                this.mDLQueue.Enqueue(procData);
            }
        });
		
        #region Local function
        // Runs on the main thread from Update when the worker reported success. It opens the
        // response stream and raises the event with result 0 so the handler writes the file. The
        // response is closed in finally whatever happens.
        void _responseHandler(HttpAsync _httpAsync)
        {
            HttpWebResponse res = _httpAsync.Response as HttpWebResponse;
            
            int t_Result = 1; // error
            ResourceDLErrorInfo.ERROR_CODE t_ErrorCode = ResourceDLErrorInfo.ERROR_CODE.NO_ERROR;

            try
            {
				log( "ResourceDLManager PostRequest Handler" );
				t_ErrorCode = ResourceDLErrorInfo.ERROR_CODE.MEMORY_ACCESS;
                // If Response is not an HttpWebResponse, res is null and the resulting exception
                // is caught below with MEMORY_ACCESS as the stage code.
                using (Stream resStream = res.GetResponseStream())
                {

                    ResourceDLErrorInfo.ERROR_CODE t_ErrorCode2 = ResourceDLErrorInfo.ERROR_CODE.NO_ERROR;
                    try
                    {
                        t_ErrorCode2 = ResourceDLErrorInfo.ERROR_CODE.OTHER;
                        if (GetDownloadResourceEvent != null)
                        {
							ResourceDLUtils.dbg2( "Go to callback !!" );
                            GetDownloadResourceEvent(0, resStream, procData);
                        }
                        t_ErrorCode2 = ResourceDLErrorInfo.ERROR_CODE.NO_ERROR;
                    }
                    catch (Exception e1)
                    {
                        log("ProcessDownload e1 " + e1);
                        if (procData != null)
                        {
							mGame.CreateDLError(procData, t_ErrorCode2 , string.Empty, e1);
                        }
                        else
                        {
							mGame.CreateDLError(null, t_ErrorCode2, string.Empty, e1);
                        }
                    }
                }

                t_ErrorCode = ResourceDLErrorInfo.ERROR_CODE.NO_ERROR;
            }
            catch (Exception e2)
            {
                log("ProcessDownload e2 " + e2);
                if (procData != null)
                {
					mGame.CreateDLError(procData, t_ErrorCode , string.Empty, e2);
                }
                else
                {
					mGame.CreateDLError(null, t_ErrorCode, string.Empty, e2);
                }
            }
            finally
            {
                if (res != null)
                {
                    res.Close();
                }
            }
        }
        #endregion
		
		// The slot is taken only after the request was created, and the download handler frees it
		// later. A file whose creation failed goes back to the end of the queue.
		if (bRet) {
			ResourceDLUtils.dbg2("set to processing file :" + procData.BaseName);
			mNowProcessingFile [index] = procData;
		} else {
			mDLQueue.Enqueue(procData);
		}
		
		return false;
	}
	
	/// <summary>
	/// Prepares the download.
	/// </summary>
	/// <param name="a_thread_num">Thread count.</param>
	public void PrepareDownload(int a_thread_num)
	{
		ResourceDLUtils.dbg2 ("prepare download.   thread num=" + a_thread_num );
		mThreadNum = a_thread_num;
		this.mThreads = new Thread[this.mThreadNum];
		this.mThreadLocks = new ManualResetEvent[this.mThreadNum];
		this.mNowProcessingFile = new BIJDLData[this.mThreadNum];
		
		this.DLProgressDict.Clear();
        this.DLContentsSizeDict.Clear();

		// The event is static, so this handler is added only when no subscriber exists yet. If
		// another handler is already attached, this instance's handler is not added.
		if( GetDownloadResourceEvent == null ){
			ResourceDLUtils.dbg2( "add event : ResourceDownloadManager_OnGetResourceDownload;" );
			GetDownloadResourceEvent += this.ResourceDownloadManager_OnGetResourceDownload;
		}else{
			ResourceDLUtils.dbg2( "event has already added.:" + GetDownloadResourceEvent.ToString() );
		}
		
		this.mIsRunning = true;
		
		for (int i = 0; i < this.mThreadNum; ++i)
		{
			this.mThreadLocks[i] = null;
			this.mNowProcessingFile[i] = null;
			this.mThreads[i] = new Thread(new ThreadStart(this._ThreadMain));
		}
	}


	/// <summary>
	/// Rebuilds the queue from mDLList and skips entries whose status already has the DL bit set.
	/// For example, files finished in an earlier run are not fetched again.
	/// </summary>
	public void EnqueueDLList()
	{
		ResourceDLUtils.dbg2 ("EnqueueDLList");
		this.mDLQueue.Clear();
		for (int cnt=0; cnt<mDLList.Count; cnt++) {
			BIJDLData dlData = mDLList[cnt];
			if( (dlData.DLDataStats & BIJDLData.STATS.DL) == 0 ){
				mDLQueue.Enqueue (this.mDLList [cnt]);
			}
		}
	}
	
	/// <summary>
	/// Each Thread object can be started only once, so this needs a fresh PrepareDownload before
	/// each run.
	/// </summary>
	public void StartDownloadThread()
	{
		ResourceDLUtils.dbg2 ("StartDownloadThread");
		for (int i=0; i < this.mThreadNum; i++) {
			this.mThreads[i].Start();
		}
	}


	#region Event Handler
	/// <summary>
	/// In this flow it runs on the main thread from Update. It writes a successful stream to disk
	/// or maps a failure to an error code, then frees the file's slot, counts the file and saves
	/// its status to the local list.
	/// </summary>
	private void ResourceDownloadManager_OnGetResourceDownload(int a_result, Stream a_resStream, BIJDLData a_data)
    {
        if (a_data != null)
        {
			log("ResourceDownloadManager_OnGetResourceDownload: " + ResultString(a_result) + "  " + a_data.BaseName);

        }
        else
        {
			log("ResourceDownloadManager_OnGetResourceDownload: " + ResultString(a_result));
		}

        bool writeSecceed = false;
		ResourceDLErrorInfo.ERROR_CODE t_ErrorCode = ResourceDLErrorInfo.ERROR_CODE.NO_ERROR;
        if (a_result == 0)
        {
			ResourceDLUtils.dbg2( "Event SUCCESS !!" );
			try
            {
				t_ErrorCode = ResourceDLErrorInfo.ERROR_CODE.MEMORY_ACCESS;
                // FileMode.Create truncates any older copy. The stage code is MEMORY_ACCESS while
                // opening the file and OUT_OF_MEMORY during the copy loop.
                using (FileStream fs = new FileStream(SavePath + a_data.BaseName, FileMode.Create))
                {
					t_ErrorCode = ResourceDLErrorInfo.ERROR_CODE.OUT_OF_MEMORY;
                    byte[] buffer = new byte[1024];
                    int len = 0;
                    // Copies the body in 1024-byte reads until Read returns 0, adding each count
                    // to the progress entry. For example, a 2500-byte body reads 1024, 1024, 452
                    // and then 0, for a total of 2500.
                    do
                    {
                        len = a_resStream.Read(buffer, 0, buffer.Length);   // バッファに読み込む
                        lock (this.mDLProgressDictLock)
                        {
                            if (!this.DLProgressDict.ContainsKey(a_data.BaseName))
                            {
                                this.DLProgressDict.Add(a_data.BaseName, len);
                            }
                            else
                            {
                                this.DLProgressDict[a_data.BaseName] += len;
                            }
                        }
                        fs.Write(buffer, 0, len);                       // ファイルに書く
                    }
                    while (len != 0);
                    writeSecceed = true;
					t_ErrorCode = ResourceDLErrorInfo.ERROR_CODE.NO_ERROR;
                }
            }
            catch (Exception e)
            {
                log("_OnGetResourceDownload error." + e.Message);
                writeSecceed = false;
                if (a_data != null)
                {
					mGame.CreateDLError(a_data, t_ErrorCode , string.Empty, e);
                }
                else
                {
					mGame.CreateDLError(null, t_ErrorCode, string.Empty, e);
                }
            }
        }
        else
        {
            // Only ERROR, TIMEOUT and CANCELED map to an error code. Any other result leaves
            // NO_ERROR, so no error is created for it below.
            switch (a_result)
            {
                case (int)HttpAsync.RESULT.ERROR:
					ResourceDLUtils.dbg2( "Event ERROR !!" );
					t_ErrorCode = ResourceDLErrorInfo.ERROR_CODE.SERVER_ACCESS;
                    break;
                case (int)HttpAsync.RESULT.TIMEOUT:
					ResourceDLUtils.dbg2( "Event TIMEOUT !!" );
					t_ErrorCode = ResourceDLErrorInfo.ERROR_CODE.CONNECTION_TIMEOUT;
                    break;
                case (int)HttpAsync.RESULT.CANCELED:
					ResourceDLUtils.dbg2( "Event CANCEL !!" );
					t_ErrorCode = ResourceDLErrorInfo.ERROR_CODE.CONNECTION_CANCELED;
                    break;
                default:
					ResourceDLUtils.dbg2( "Event Result Other : " + a_result );
                    break;
            }

			if((int)t_ErrorCode != 0){
				if (a_data != null)
				{
					mGame.CreateDLError(a_data, t_ErrorCode , string.Empty, string.Empty);
				}
				else
				{
					mGame.CreateDLError(null, t_ErrorCode, string.Empty, string.Empty);
				}
			}
        }
        
		
		// update file-index data!!
		for (int i=0; i<mNowProcessingFile.Length; i++) {
			BIJDLData procData = mNowProcessingFile[i];
			if( procData == a_data ){
				mNowProcessingFile[i] = null;
				break;
			}
		}

		// Both branches increment DLCount, so the completion check in ProcessDownload also counts
		// failed files. Only the status records the difference.
		if( writeSecceed ){
			ResourceDLUtils.dbg2( "DOWNLOAD SUCCESS !!" );
			a_data.DLDataStats = BIJDLData.STATS.DL;
			DLCount++;
		}else{
			ResourceDLUtils.dbg2( "DOWNLOAD FAILED !!" );
			a_data.DLDataStats = BIJDLData.STATS.ERROR;
			DLCount++;
		}
            
			// write local-list
			mLocalDLList.UpdateDLData(a_data);
			mLocalDLList.Save();
	}
	#endregion

    #region Thread Function
    /// <summary>
    /// -1 makes WaitOne block indefinitely until mRequestsNotify is set.
    /// </summary>
    private int GetRequestsWaitTimeMillis()
    {
        return -1;
    }
    
    private int GetResponsesWaitTimeMillis()
    {
        return POST_MAX;
    }
    
    /// <summary>
    /// Worker loop. It blocks until notified, then takes requests from mRequests one at a time. For
    /// each one it starts the asynchronous response and polls every 10 ms until the callback fires
    /// or the running flag drops, then records a result and queues the request into mResponses.
    /// Exceptions are logged, and the loop continues while mIsRunning stays true.
    /// </summary>
    private void _ThreadMain()
    {
        while (this.mIsRunning)
        {
            ResourceDLErrorInfo.ERROR_CODE t_ErrorCode = ResourceDLErrorInfo.ERROR_CODE.NO_ERROR;
            ResourceDLErrorInfo.ERROR_CODE t_ErrorCode2 = ResourceDLErrorInfo.ERROR_CODE.NO_ERROR;
            try
            {
                t_ErrorCode2 = ResourceDLErrorInfo.ERROR_CODE.OTHER;
                this.mRequestsNotify.WaitOne(GetRequestsWaitTimeMillis());
				ResourceDLUtils.dbg2 ("_threadmain=======================");
                t_ErrorCode2 = ResourceDLErrorInfo.ERROR_CODE.NO_ERROR;
                
                ResourceDLRequest request = null;
                t_ErrorCode2 = ResourceDLErrorInfo.ERROR_CODE.OTHER;
                ManualResetEvent responseLock = null;

				// The lock entries stay null after PrepareDownload, so this resets
				// mRequestsNotify. The next outer WaitOne then blocks until PostRequest or
				// StopDLThread sets it again, while requests already queued are still drained
				// below.
				for (int i = 0; i < this.mThreadNum; ++i)
				{
					if (this.mThreadLocks[i] == null)
					{
						responseLock = this.mThreadLocks[i];
						this.mRequestsNotify.Reset();
					}
				}


                t_ErrorCode2 = ResourceDLErrorInfo.ERROR_CODE.NO_ERROR;

                do
                {
                    request = null;
                    
                    t_ErrorCode2 = ResourceDLErrorInfo.ERROR_CODE.OTHER;
                    lock (this.mRequestsLock)
                    {
                        if (this.mRequests.Count > 0)
                        {
                            request = this.mRequests.Dequeue();
                        }
                    }
                        
                    t_ErrorCode2 = ResourceDLErrorInfo.ERROR_CODE.NO_ERROR;
                    
                    if (request != null)
                    {
						ResourceDLUtils.dbg2("req is exist!!!");
                        try
                        {
							// A fresh event for each request, set by the completion callback so
							// the polling loop below can stop.
							responseLock = new ManualResetEvent(false);
                            request._time = DateTime.Now;
                            request._httpAsync.GetResponse((httpAsync) => {
									ResourceDLRequest r = httpAsync.UserData as ResourceDLRequest;
									if(r != null){
										ResourceDLUtils.dbg2(string.Format("(#{0}): Server Result={1}    {2} ({3}sec)",
							                                       r._httpAsync.SeqNo,
							                                       r._httpAsync.Result, r._httpAsync.Request.RequestUri,
							                                       (DateTime.Now - r._time).TotalMilliseconds/1000));
									}
							
									responseLock.Set();
								}, request);
							
							bool cancel = false;
							// Polling lets shutdown be noticed within about 10 ms even if no reply
							// ever arrives. In that case the request is marked CANCELED.
							while(!responseLock.WaitOne(GetResponsesWaitTimeMillis()))
							{
								if( this.mIsRunning == false ){
									cancel = true;
									break;
								}
							}
							if(cancel){
								ResourceDLUtils.dbg2("ThreadMain canceled");
								request._serverResult = (int)HttpAsync.RESULT.CANCELED;
							}else{
								// A SUCCESS from HttpAsync is checked again against the HTTP
								// status. Only 200, 202 and 204 count as success. A non-HTTP
								// response or any other status becomes ERROR.
								switch( request._httpAsync.Result ){
								case HttpAsync.RESULT.SUCCESS:
									ResourceDLUtils.dbg2("ThreadMain HttpAsync SUCCESS");
									HttpWebResponse webResponse = request._httpAsync.Response as HttpWebResponse;
									if (webResponse != null)
		                            {
		                                BIJDLData dlData = request._userdata as BIJDLData;
		                                if (dlData != null)
		                                {
		                                    lock (this.mDLContentsSizeDictLock)
		                                    {
		                                        if (!this.DLContentsSizeDict.ContainsKey(dlData.BaseName))
		                                        {
		                                            // ContentLength is -1 when the server sends no
		                                            // length, and that value is stored as it is.
		                                            this.DLContentsSizeDict.Add(dlData.BaseName, (int)webResponse.ContentLength);
		                                        }
		                                        else
		                                        {
		                                            this.DLContentsSizeDict[dlData.BaseName] = (int)webResponse.ContentLength;
		                                        }
		                                    }
		                                }
		                                log(string.Format("(#{0}): HTTP Result={1}   (len={2})", request._httpAsync.SeqNo,
		                                       webResponse.StatusCode, webResponse.ContentLength));
		                                
		                                if (webResponse.StatusCode == HttpStatusCode.OK ||
		                                    webResponse.StatusCode == HttpStatusCode.Accepted ||
		                                    webResponse.StatusCode == HttpStatusCode.NoContent)
		                                {
		                                    request._serverResult = (int)HttpAsync.RESULT.SUCCESS;
		                                }
		                                else
		                                {
											request._serverResult = (int)HttpAsync.RESULT.ERROR;
		                                }
		                            }
		                            else
		                            {
		                                request._serverResult = (int)HttpAsync.RESULT.ERROR;
		                            }
									break;
								case HttpAsync.RESULT.ERROR:
									ResourceDLUtils.dbg2("ThreadMain HttpAsync ERROR");
									request._serverResult = (int)HttpAsync.RESULT.ERROR;
									break;
								case HttpAsync.RESULT.TIMEOUT:
									ResourceDLUtils.dbg2("ThreadMain HttpAsync TIMEOUT");
									request._serverResult = (int)HttpAsync.RESULT.TIMEOUT;
									break;
								default:
									ResourceDLUtils.dbg2("ThreadMain HttpAsync OTHER : " + request._httpAsync.Result);
									request._serverResult = (int)HttpAsync.RESULT.ERROR;
									break;
								}
							}
                        }
                        catch (Exception e2)
                        {
                            log("Unknown server comminucation error." + e2.Message);
                            request._serverResult = (int)HttpAsync.RESULT.ERROR;
                        }

                        // Every request the worker took, successful or not, is handed back, so
                        // Update always dispatches it and disposes its HttpAsync.
                        lock (this.mResponsesLock)
                        {
							ResourceDLUtils.dbg2( "ThreadMain Enqueue to Response Queue" );
                            this.mResponses.Enqueue(request);
                        }
                    }
                }
                while (request != null);

				// Resets and drops the last per-request event before the worker goes back to
				// waiting.
				if( responseLock != null ){
					responseLock.Reset();
					responseLock = null;
				}
            }
            catch (Exception e)
            {
				ResourceDLUtils.err ("Server comminucation something missing.", e );
                // Reports only when t_ErrorCode2 marks a step still in progress, such as waiting
                // or dequeuing, and uses it as the error code.
                if (t_ErrorCode == ResourceDLErrorInfo.ERROR_CODE.NO_ERROR && t_ErrorCode2 != ResourceDLErrorInfo.ERROR_CODE.NO_ERROR)
                {
                    this.mGame.CreateDLError(null, t_ErrorCode2, string.Empty, e);
                }
                continue;
            }
        }
    }
    
    /// <summary>
    /// Called from the CreateHttpPostAsync callback. It returns false without queueing when 10 or
    /// more requests are pending, so the caller can put the file back into mDLQueue. On success it
    /// queues the request and wakes the worker.
    /// </summary>
    private bool PostRequest(ref HttpAsync a_httpAsync, System.Action<int> a_handler, HttpAsync.ResponseHandler a_responseHandler, object a_userdata)
    {
        int count = 0;
        lock (this.mRequestsLock)
        {
            count = this.mRequests.Count;
        }
        
        if (count >= POST_MAX)
        {
            log("Server Requests are overflow! " + count);
            return false;
        }
        
        ResourceDLRequest request = new ResourceDLRequest();
        request._httpAsync = a_httpAsync;
        request._handler = a_handler;
        request._responseHandler = a_responseHandler;
        request._userdata = a_userdata;
        request._serverResult = 0;
		

        lock (this.mRequestsLock)
        {
            this.mRequests.Enqueue(request);
        }
        this.mRequestsNotify.Set();
        
        ResourceDLUtils.dbg2("Post Request!!");
        
        return true;
    }
    #endregion

	/// <summary>
	/// Coroutine that sets IsUnzipFinished to true at once and then yields a single frame.
	/// </summary>
	public IEnumerator UnzipAssets(){
    	ResourceDLUtils.dbg2( "UnzipAssets" );
        IsUnzipFinished = true;
		yield return 0;
	}
}
