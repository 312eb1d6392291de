/*
 * Downloads a server-supplied list of files into local storage, then extracts the zip files and
 * checks the results against the list. Update runs a state machine on the main thread: it queues
 * the files that still need downloading and starts one file at a time by posting a request. A
 * background thread waits for each HTTP response and passes the result back through a locked
 * response queue. Update then runs the response handler, which starts a chain of asynchronous
 * reads on other threads; that chain writes a temp file, checks it, copies it into place and
 * raises the success event. Errors from any thread are recorded through GameMain, and Update
 * watches for them to leave the download. The UnzipAssets and ValdateContents coroutines work from
 * the static download history and the server list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Diagnostics;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;

public class MusicDLManager : MonoBehaviour
{
    //デバッグ用.
    public static int MusicDLmanagerCount = 0;

    /// <summary>
    /// States of the Update loop. DoDownload moves from INIT into DOWNLOAD_PREPARE. PREPARE,
    /// ENQUEUE and START each do their work in one frame and name the next state. DOWNLOAD_FILE
    /// repeats every frame until the batch finishes or an error is recorded. COMPLETE and ERROR
    /// each run once before their wait states, where Update does nothing further.
    /// </summary>
    public enum STATE
    {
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

    //　通信結果コード
    private const int RESULT_SUCCESS = 0;
    /// <summary>
    /// These codes travel in MusicDLRequest._serverResult from the worker thread and as the first
    /// argument of GetDownloadResourceEvent, where MusicDLManager_OnGetResourceDownload maps each
    /// one to an error code. RESULT_SUCCESS is 0, and Update tests that value as a literal.
    /// </summary>
    private const int RESULT_ERROR = 1;
    private const int RESULT_TIMEOUT = 3;
    private const int RESULT_CANCEL = 4;

    //　同時リクエスト数の上限
    private const int POST_MAX = 10;

    //　StateManager
    private StatusManager<MusicDLManager.STATE> mState =
            new StatusManager<MusicDLManager.STATE>(STATE.INIT);

    //　過去の曲DLリスト
    private static Dictionary<string, int> successDLFiles = new Dictionary<string, int>();

    //　サーバの曲DL情報
    private MusicDLInfoList mServerDLList;

    //　ダウンロードするファイルの情報.
    private Queue<MusicDLInfo> mDLQueue = new Queue<MusicDLInfo>();

    //　全質問ファイル数　
    public int TotalDLCount
    {
        // Counts only the files registered in mDLList, not the whole server list, so the finish
        // test in ProcessDownload compares DLCount against the files that actually needed
        // downloading.
        get { return mDLList.Count; }
    }

    //　ダウンロード済数
    public int DLCount
    {
        // Raised only by MusicDLManager_OnGetResourceDownload on a success and reset to zero by
        // Init.
        get;
        private set;
    }

    //　DLが終わったかのフラグ　true なら終わり
    public bool IsDownloadFinished
    {
        // Set in the COMPLETE state; nothing in this class sets it back to false.
        get;
        private set;
    }

    //　ZIP回答が終わったかのフラグ　true なら終わり
    public bool IsUnzipFinished
    {
        // Set only at the end of UnzipAssets, and only when every zip was extracted without error.
        get;
        private set;
    }

    //　内容検証が終わったかのフラグ　true なら終わり
    public bool IsValidateFinished
    {
        // Set only at the end of ValdateContents, and only when no file failed a check.
        get;
        private set;
    }

    //　完了状況　0.0（0%)-1.0(100%)
    public float DLProgress
    {
        // Written both by the main thread and by the read callbacks on other threads. During a
        // download it is the bytes written for the current file divided by its DataSize; during
        // UnzipAssets it is the share of zip files done.
        get;
        private set;
    }

    //　ベースURL.
    private string BaseURL = string.Empty;
    //　ゴミファイルチェックと、ストレージ保存パス.
    private string SavePath = string.Empty;

    /// <summary>
    /// Time left for the current file, in the units of Time.deltaTime (seconds). ProcessDownload
    /// loads it from data.Timeout when a file starts, and DOWNLOAD_FILE counts it down each frame.
    /// </summary>
    public float mTimeoutTimer = 0.0f;
    /// <summary>
    /// True only when the current file has a positive Timeout; otherwise DOWNLOAD_FILE does no
    /// timeout counting.
    /// </summary>
    public bool mTimeoutCheck = false;

    //mMusicDLManagerがレスポンスの問題からRespawnをTitleに依頼する時に立てるフラグ
    public bool respawnReq = false;

    //　保存用ディレクトリを作成する。最大POST_MAXリトライ.
    private void CreateSavePathDirectory()
    {
        // Makes up to POST_MAX (10) attempts, 100 ms apart. A success leaves at the break, so the
        // sleep only follows a failed attempt. If every attempt fails, the method returns without
        // the folder and reports nothing.
        for (int i = 0; i < POST_MAX; i++)
        {
            try
            {
                // The static lock makes the exists-then-create pair one step for every instance
                // and for any thread using FS_LOCK.
                lock (FS_LOCK)
                {
                    if (!Directory.Exists(SavePath))
                    {
                        JALTAROLog.I("Create Directory: " + SavePath);
                        Directory.CreateDirectory(SavePath);
                    }
                }
                break;
            }
            catch (Exception e)
            {
                JALTAROLog.E("Failed(IOException) : Directory.CreateDirectory(SavePath) : " + e);
                GC.Collect();
            }

            Thread.Sleep(100);
        }
    }

    private static MusicDLManager mInstance = null;
    /// <summary>
    /// Creates a new GameObject carrying this component when none is recorded. AddComponent runs
    /// Awake at once, so SavePath and mGame are set before the getter returns. Only this getter
    /// assigns mInstance.
    /// </summary>
    public static MusicDLManager Instance
    {
        get
        {
            if (mInstance == null)
                mInstance = new GameObject("MusicDLManager").AddComponent<MusicDLManager>();

            return mInstance;
        }
    }

    /// <summary>
    /// Clears the static stop flag, takes SavePath from the resource download path and creates that
    /// folder. It also caches GameMain.Instance, through which every error report below goes.
    /// </summary>
    void Awake()
    {
        StopOnReadThreadFlag = false;

        SavePath = JALTAROUnity.getResourceDLPath();
        CreateSavePathDirectory();

        // 自分の名前を取得
        myName = gameObject.name;
        JALTAROLog.I("[MusicDLManager] sceneName = " + myName);

        mGame = GameMain.Instance;
    }

    //　リトライ中は、完了のフラグはFalse.
    void Start()
    {
        // Builds the worker thread object and hooks the success handler before any download runs;
        // the thread itself starts only in DOWNLOAD_START.
        PrepareDownload(1);
    }

    /// <summary>
    /// Each state after DoDownload does its work on the main thread and names the next state. The
    /// handlers of finished HTTP requests also run here, one per frame.
    /// </summary>
    void Update()
    {
        switch (mState.GetStatus())
        {
            //　初期化
            case STATE.INIT:
                break;

            //　ダウンロードの準備から
            case STATE.DOWNLOAD_PREPARE:
                {
                    // Clears a stop raised by an earlier timeout or by OnDestroy, so the read
                    // chain of the new attempt is not cancelled at its first check.
                    StopOnReadThreadFlag = false;
                    ClearProcess();
                    mState.Change(STATE.DOWNLOAD_ENQUEUE);
                }
                break;
            //　ダウンロード待ち行列
            case STATE.DOWNLOAD_ENQUEUE:
                {
                    // Rebuilds the queue from mDLList, taking only entries whose DLDataStats lacks
                    // the DL bit. A second DoDownload after an error therefore retries only the
                    // files that did not finish.
                    EnqueueDLList();
                    mState.Change(STATE.DOWNLOAD_START);
                }
                break;
            //　ダウンロード開始
            case STATE.DOWNLOAD_START:
                {
                    StartDownloadThread();
                    mState.Change(STATE.DOWNLOAD_FILE);
                }
                break;
            //　ダウンロード監視
            case STATE.DOWNLOAD_FILE:
                {
                    // Returns true only when the queue is empty and DLCount has reached
                    // TotalDLCount. Otherwise it starts at most one file this frame.
                    bool isFinish = ProcessDownload();

                    //　通信のコールバックを実行.QueueInMain
                    MusicDLRequest response = null;

                    MusicDLErrorInfo.ERROR_CODE errorCode = MusicDLErrorInfo.ERROR_CODE.NO_ERROR;
                    try
                    {
                        errorCode = MusicDLErrorInfo.ERROR_CODE.OTHER;
                        // Takes at most one response per frame from the worker's queue. The
                        // handlers then run on the main thread, outside the lock.
                        lock (mResponsesLock)
                        {
                            if (mResponses.Count > 0)
                            {
                                response = mResponses.Dequeue();
                            }
                        }

                        // When this debug switch is on, the throw sends the frame into the catch
                        // below to exercise the error path.
                        if (MusicDLUtils.IsDebugResponseHandlerError())
                        {
                            throw new Exception("[TEST] Response Callback ERROR!!");
                        }

                        if (response != null)
                        {
                            log(string.Format("Response(#{0}) - {1}",
                                (response._httpAsync != null ?
                                    response._httpAsync.SeqNo : -1), ResultString(response._serverResult)));
                            // A result of 0 (RESULT_SUCCESS) calls the success handler, which
                            // ProcessDownload set to OnResponseCallback. Any other result goes to
                            // m_postHandler, which raises the event with the result code and no
                            // file data.
                            if (response._serverResult == 0)
                            {
                                if (response._responseHandler != null)
                                {
                                    response._responseHandler(response._httpAsync);
                                }

                                errorCode = MusicDLErrorInfo.ERROR_CODE.NO_ERROR;
                            }
                            else if (response._errorHandler != null)
                            {
                                response._errorHandler(response._serverResult);
                            }

                            if (response._httpAsync != null)
                            {
                                try
                                {
                                    // The request is released after its handler returns. For a
                                    // success, the read chain that OnResponseCallback started goes
                                    // on without it.
                                    response._httpAsync.WeakDispose();
                                }
                                catch (Exception e)
                                {
                                    JALTAROLog.E("Failed : req._httpAsync.Dispose() : " + e);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception from a handler or from the debug hook is reported as
                        // SERVER_ACCESS, with the file attached when the response carried one.
                        log("Response failed." + e.Message);
                        if (response != null)
                        {
                            errorCode = MusicDLErrorInfo.ERROR_CODE.SERVER_ACCESS;

                            MusicDLInfo data = response._userdata as MusicDLInfo;
                            mGame.CreateMusicDLError(data, errorCode, MusicDLErrorInfo.PLACE.MUSICDLMANAGER_MAIN, e);
                        }
                        else
                        {
                            errorCode = MusicDLErrorInfo.ERROR_CODE.SERVER_ACCESS;
                            mGame.CreateMusicDLError(null, errorCode, MusicDLErrorInfo.PLACE.MUSICDLMANAGER_MAIN, e);
                        }
                    }


                    //タイムアウト
                    if( mTimeoutCheck ){
                        // Example: a Timeout of 30 starts the timer at 30, which reaches zero
                        // after about 1800 frames at 60 frames per second. The stop flag then
                        // makes the read chain cancel at its next chunk, and a
                        // CONNECTION_TIMEOUT_BACK error is recorded, so the check below moves to
                        // ERROR in the same frame.
                        mTimeoutTimer -= Time.deltaTime;
                        if( mTimeoutTimer <= 0.0f ){
                            StopOnReadThreadFlag = true;
                            mGame.CreateMusicDLError(null, MusicDLErrorInfo.ERROR_CODE.CONNECTION_TIMEOUT_BACK,
                                MusicDLErrorInfo.PLACE.MUSICDLMANAGER_MAIN);
                        }
                    }

                    // Completion needs both isFinish and no recorded error, including errors
                    // recorded by the read callbacks on other threads. Any recorded error moves to
                    // ERROR, even when every file is done.
                    if (mGame.musicDLErrorInfo == null)
                    {
                        if (isFinish)
                        {
                            mState.Change(STATE.COMPLETE);
                        }
                    }
                    else
                    {
                        mState.Change(STATE.ERROR);
                    }
                }
                break;

            //　ダウンロード終了
            case STATE.COMPLETE:
                {
                    IsDownloadFinished = true;

                    //　リプレイフラグを折っただけの状態（完了扱い)
                    foreach (MusicDLInfo a_info in mDLList)
                    {
                        a_info.updateRequest = false;
                        a_info.needUpdate = false;
                        SetNoBackUpFlag(a_info);
                    }

                    mState.Change(STATE.COMPLETE_WAIT);
                }
                break;
            //　ダウンロード完了待ち。
            case STATE.COMPLETE_WAIT:
                {
                }
                break;

            //　ダウンロードエラー.
            case STATE.ERROR:
                {
                    // ERROR lasts one frame. Only another DoDownload moves the state on, and since
                    // DOWNLOAD_FILE tests mGame.musicDLErrorInfo, a retry fails again at once
                    // unless that error has been cleared.
                    mState.Change(STATE.ERROR_WAIT);
                }
                break;

            //　ダウンロードエラー処理待ち.
            case STATE.ERROR_WAIT:
                {
                    //　エラーのハンドラ処理はここで行わない.
                }
                break;
        }

        mState.Update();
    }

    /// <summary>
    /// Unhooks the success handler, stops the worker thread and raises the static stop flag, so any
    /// read chain still running cancels at its next chunk.
    /// </summary>
    void OnDestroy()
    {
        //　サーバからのダウンロード通知Eventを削除する
        if (GetDownloadResourceEvent != null)
        {
            GetDownloadResourceEvent -= MusicDLManager_OnGetResourceDownload;
        }

        StopDLThread();

        StopOnReadThreadFlag = true;
    }
    /// <summary>
    /// Clearing mIsRunning and setting mRequestsNotify wakes the worker if it is waiting for work;
    /// a worker waiting on a response sees mIsRunning within 10 ms. The loop joins up to four times
    /// for 100 ms each (count 0 to 3) before Abort. Then every request still queued is aborted and
    /// dropped, so none of them reaches mResponses.
    /// </summary>
    private void StopDLThread()
    {
        mIsRunning = false;

        mRequestsNotify.Set();
        int count = 0;

        if (mThreads.IsAlive)
        {
            do
            {
                mThreads.Join(100);
                if (!mThreads.IsAlive)
                {
                    break;
                }

            } while (count++ < 3);
        }
        if (mThreads.IsAlive)
        {
            mThreads.Abort();
        }

        lock (mRequestsLock)
        {
            foreach (MusicDLRequest req in mRequests)
            {
                req._httpAsync.Abort();
            }
            mRequests.Clear();
        }
    }

    /// <summary>
    /// On pause, the no-backup marking is applied again to every listed file. Resuming does
    /// nothing.
    /// </summary>
    private void OnApplicationPause(bool a_pauseStatus)
    {
        if (a_pauseStatus == true)
        {
            //一時停止したらバックアップしないフラグをつける
            if (mDLList != null)
            {
                foreach (MusicDLInfo a_info in mDLList)
                {
                    SetNoBackUpFlag(a_info);
                }
            }
        }
        else
        {
        }
    }

    /// <summary>
    /// サーバからの最新の問題ファイルリストを持ってくる.
    /// </summary>
    /// <param name="a_info"></param>
    /// <param name="dlList"></param>
    public void SetMusicDLList(MusicDownloadInfo a_info, List<MusicDLInfo> dlList)
    {
        // Replaces the server list and the base URL. SettingAssetInfoInDLFile,
        // RegisterServerDLList, GetMusicVersion and ValdateContents all read mServerDLList, so
        // this call must come first.
        mServerDLList = new MusicDLInfoList(a_info.DataVersion);
        mServerDLList.CopyFrom(dlList);

        BaseURL = a_info.BaseURL;

    }

    /// <summary>
    /// Must run before RegisterServerDLList, DoDownload and OnApplicationPause can use mDLList. It
    /// also resets DLCount, so the finish test in ProcessDownload starts from zero.
    /// </summary>
    public void Init()
    {
        mDLList = new List<MusicDLInfo>();
        DLCount = 0;
    }

    /// <summary>
    /// Marks each asset whose FullName is a key in the server list. The changed item is written
    /// back into the list by index, so the change holds whether AssetInfo is a class or a struct.
    /// The method always returns true.
    /// </summary>
    public bool SettingAssetInfoInDLFile(ref List<AssetInfo> a_list)
    {
        for (int i = 0; i < a_list.Count; i++)
        {
            AssetInfo ai = a_list[i];

            string key = ai.FullName;

            MusicDLInfo dlData = mServerDLList.GetDLData(key);

            if (MusicDLUtils.IsDebugNotInDLListError())
            {
                dlData = null;
            }

            if (dlData == null)
            {
                continue;
            }

            //ダウンロードに使うファイル内にあることを示すフラグ
            ai.IsInDLResource = true;
            a_list[i] = ai;
        }
        return true;
    }

    //ダウンロードすべきファイルの管理用の配列に積む
    //以前にダウンロードしていて、かつザリバックアップを消されていないファイルは積まない
    public void RegisterServerDLList()
    {
        // Adds each server entry that is not already in mDLList, judged by MusicDLInfo equality,
        // and not found current by CheckNoNeedUpdateDLFile. Calling it twice adds nothing new.
        List<MusicDLInfo> downloadQuestionCollection = mServerDLList.GetDLDataList();

        for (int i = 0; i < downloadQuestionCollection.Count; i++)
        {
            MusicDLInfo data = downloadQuestionCollection[i];		

            if (mDLList.Contains(data))
            {
                continue;
            }

            bool overW = false;

            overW = CheckNoNeedUpdateDLFile(data);

            if (!overW)
            {
                mDLList.Add(data);
            }
        }
    }

    /// <summary>
    /// Builds nothing; it only reports whether RegisterServerDLList left any file to download.
    /// </summary>
    public bool CreateDownloadList()
    {
        bool res = false;

        if (mDLList.Count > 0)
        {
            res = true;
        }

        return res;
    }



    //ダウンロード済みかどうか、および必要なファイルが存在するかどうか
    public bool CheckNoNeedUpdateDLFile(MusicDLInfo a_data)
    {

        // Returns true, meaning the download can be skipped, only when the file exists at SavePath
        // + Name. An update request must also pass CheckAlreadyRegistedSuccessDLFiles, and a .zip
        // must also have its extraction folder, named like the file without the extension.
        // Example: a.zip on disk, no update request, folder a missing → false, so it is downloaded
        // again.
        bool ret = false;

        if (a_data == null)
        {
            JALTAROLog.E("GetLocalDLFile a_data = NULL!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            return false;
        }

        string path = SavePath + a_data.Name;
        if (File.Exists(path))
        {
            bool sFlag = false;

            if (a_data.updateRequest && !CheckAlreadyRegistedSuccessDLFiles(a_data.Name, a_data.SerialNo))
            {
            }
			//圧縮ファイルの場合、解凍済みかどうかチェック
            else if (IsCompressedFile(path)
                && !(Directory.Exists(Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path)))))
            {
            }
            else
            {
                sFlag = true;
            }

            if (sFlag) ret = true;
        }
        else
        {
        }

        
        return ret;
    }

    //ローカルに問題ファイルが保存されているかどうかのチェック
    public bool CheckFileSize(MusicDLInfo a_data)
    {

        // True only when the file exists and its length equals DataSize. A missing file or any
        // difference in size gives false. Both sizes are logged at error level on every call.
        bool ret = false;

        if (a_data == null)
        {
            JALTAROLog.E("GetLocalDLFile a_data = NULL!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            return false;
        }



        if (File.Exists(SavePath + a_data.Name))
        {
            //問題ファイルが存在したら、そのファイルの大きさチェック
            
            bool sFlag = false;

            FileInfo fi = new FileInfo(SavePath + a_data.Name);

            JALTAROLog.E("fi.Length = " + fi.Length + " : a_data.DataSize = " + a_data.DataSize);

            if (fi.Length != a_data.DataSize)
            {
            }
            else
            {
                sFlag = true;
            }

            if (sFlag) ret = true;
        }
        else
        {
        }


        return ret;
    }

    /// <summary>
    /// バックアップしないフラグをつける.
    /// </summary>
    /// <param name="a_data"></param>
    public void SetNoBackUpFlag(MusicDLInfo a_data)
    {
        SetNoBackUpFlag(a_data, true);
    }

    /// <summary>
    /// Acts only on an existing .zip when recursively is true. It passes on the folder the zip
    /// extracts into, which is the same path without the extension and the place where UnzipAssets
    /// writes.
    /// </summary>
    public void SetNoBackUpFlag(MusicDLInfo a_data, bool recursively)
    {
        if (a_data == null)
        {
            JALTAROLog.E("GetLocalDLFile a_data = NULL!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            return;
        }
        var path = Path.Combine(SavePath, a_data.Name);

        if (File.Exists(path))
        {
            if (recursively)
            {
                if (IsCompressedFile(path))
                {
                    var targetDir = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path));
                    SetNoBackupFlagRecursively(targetDir);
                }
            }
        }
        else
        {
        }
    }

    public void SetNoBackupFlagRecursively(string folderPath)
    {
    }


    //パスが指定フォルダ内にあればtrue.
    private static bool IsPathInsideFolder(string baseFolder, string path)
    {
        // Both paths go through GetFullPath, so '..' segments are collapsed before the prefix
        // test. The trailing separator keeps a sibling such as Save2 from matching the root Save.
        // Example: root /d/Save and path /d/Save/../x.zip resolve to /d/Save/ and /d/x.zip, so the
        // test returns false. An empty base means the current folder, and the ordinal test is
        // case-sensitive.
        string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) &&
            !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
        {
            root += Path.DirectorySeparatorChar;
        }
        string full = Path.GetFullPath(path);
        return full.StartsWith(root, StringComparison.Ordinal);
    }

    //ファイルが圧縮処理済みならtrue.
    private bool IsCompressedFile(string path)
    {
        bool ret = false;

        // The comparison is exact and case-sensitive, so a name ending in .ZIP is not treated as
        // compressed.
        if (Path.GetExtension(path) == ".zip")
        {
            ret = true;
        }

        return ret;
    }

    int GetMusicVersion(string a_Name)
    {
        int ret = 0;
        // Returns the server's SerialNo for the name, or 0 when the name is not in the list.
        MusicDLInfo data = mServerDLList.GetDLData(a_Name);
        if (data != null)
        {
            ret = data.SerialNo;
        }
        else
        {
        }
        return ret;
    }

    //ダウンロードを開始する.
    public void DoDownload()
    {
        // Only changes the state; the work begins on the next Update. It needs the list prepared
        // by SetMusicDLList, Init and RegisterServerDLList, and the thread built in Start.
        mState.Change(STATE.DOWNLOAD_PREPARE);
    }

    /// <summary>
    /// ダウンロードしたときのEvent
    /// </summary>
    public static event Action<int, MusicDLInfo> GetDownloadResourceEvent;

    //メインスレッドによる処理.
    public bool ProcessDownload()
    {
        MusicDLInfo data = null;

        // With the queue empty, the batch counts as finished once DLCount reaches the number of
        // listed files. Until the last file's success event has run, this returns false and
        // DOWNLOAD_FILE keeps polling.
        if (mDLQueue.Count == 0)
        {
            if (DLCount >= this.TotalDLCount)
            {
                //　ダウンロードするファイルがない。
                return true;
            }
            return false;
        }

        //APIサーバ負荷を考慮して、遅延処理を入れている。
        int reqCount = 0;
        lock (mRequestsLock)
        {
            reqCount = mRequests.Count;
        }

        if (MusicDLUtils.IsDebugPostCountToMAX())
        {
            return false;
        }

        // While more than POST_MAX (10) requests are waiting for the worker, no new request is
        // made this frame.
        if (reqCount > POST_MAX)
        {
            log("Server Requests are overflow! " + reqCount);
            return false;
        }

        // Only one file is in flight at a time. mNowProcessingFile is set when the file's request
        // is posted. It is cleared when the success or failure event names that same object, or by
        // ClearProcess at the next DOWNLOAD_PREPARE.
        if (mNowProcessingFile != null)
        {
            return false;
        }

        data = mDLQueue.Dequeue();

        if (data == null)
        {
            return false;
        }
        
        //　タイムアウトを初期化
        if( data.Timeout > 0 ){
            mTimeoutCheck = true;
            mTimeoutTimer = data.Timeout;
        }else{
            mTimeoutCheck = false;
            mTimeoutTimer = 0.0f;
        }

        data.DLDataStats = MusicDLInfo.STATS.DL_WAIT;
        // The URL comes from data.GetURL with the BaseURL given to SetMusicDLList. Server.Timeout
        // is the request's own limit and is separate from data.Timeout above.
        HttpAsync httpAsync = Network.CreateHttpGetForCDN(data.GetURL(BaseURL), Server.Timeout);
        // The file has already left the queue here. respawnReq is raised for whoever polls it, and
        // the recorded fatal error moves Update to ERROR in this same frame.
        if (httpAsync == null)
        {
            JALTAROLog.E("CreateHttpPostAsync ERROR");
            respawnReq = true;

            mGame.CreateMusicDLError(data, MusicDLErrorInfo.ERROR_CODE.CONNECTION_TIMEOUT_FATAL,
                MusicDLErrorInfo.PLACE.MUSICDLMANAGER_MAIN);
             

            return false;
        }
        JALTAROLog.D("CreateHttpPostAsync Success");

        // Puts the request on the worker's queue, with m_postHandler for failures and
        // OnResponseCallback for success. The file travels as userdata, so the response handling
        // and the read chain can both find it.
        bool ok = this.PostRequest(ref httpAsync, m_postHandler, this.OnResponseCallback, data);
        if (ok)
        {
            mNowProcessingFile = data;
        }
        else
        {
            mGame.CreateMusicDLError(data, MusicDLErrorInfo.ERROR_CODE.SERVER_ACCESS,
                MusicDLErrorInfo.PLACE.MUSICDLMANAGER_MAIN);
        }

        // A file that has just started never finishes the batch in the same frame.
        return false;
    }

    /// <summary>
    /// DL用に準備
    /// </summary>
    /// <param name="a_thread_num"></param>
    public void PrepareDownload(int a_thread_num)
    {
        // Drops any previous thread reference and builds a fresh, unstarted worker thread. The
        // success handler is added only when the static event has no subscriber at all.
        mThreads = null;
        mThreadLocks = null;
        mNowProcessingFile = null;

        if (GetDownloadResourceEvent == null)
        {
            GetDownloadResourceEvent += MusicDLManager_OnGetResourceDownload;
        }

        mIsRunning = true;
        mThreadLocks = null;
        mNowProcessingFile = null;
        if (mThreads == null)
        {
            mThreads = new Thread(new ThreadStart(_ThreadMain));
        }
    }

    /// <summary>
    /// 進捗情報の初期化.
    /// </summary>
    public void ClearProcess()
    {
        DLProgress = 0f;
        mNowProcessingFile = null;
    }

    /// <summary>
    /// 未ダウンロードの要求ファイルをキューに積む
    /// </summary>
    public void EnqueueDLList()
    {
        // The bitwise test treats STATS as flags. The queue keeps the order of mDLList.
        mDLQueue.Clear();

        for (int i = 0; i < mDLList.Count; i++)
        {
            MusicDLInfo data = mDLList[i];
            if ((data.DLDataStats & MusicDLInfo.STATS.DL) == 0)
            {
                mDLQueue.Enqueue(mDLList[i]);
            }
        }
    }

    public void StartDownloadThread()
    {
        if (!mThreads.IsAlive)
        {
            mThreads.Start();
        }
    }

    private int GetStreamingWaitTimeMillis()
    {
        // This limit is used twice: by the registered wait for the first chunk in
        // OnResponseCallback and by the stopwatch loop between later chunks in OnReadCallback.
        return 60 * 1000;//60秒
    }

    //HTTPResponse後に呼ばれるコールバック.
    private void OnResponseCallback(HttpAsync _httpAsync)
    {
        // Runs on the main thread from Update after the worker reported success. errorCode starts
        // as SERVER_ACCESS and becomes CONNECTION_TIMEOUT_BACK only just before the cancel throw,
        // so the catch reports the reason of the step that failed.
        MusicDLErrorInfo.ERROR_CODE errorCode = MusicDLErrorInfo.ERROR_CODE.SERVER_ACCESS;
        MusicDLInfo data = null;

        try
        {
            // UserData is the MusicDLRequest that _ThreadMain passed to GetResponse; its _userdata
            // is the MusicDLInfo queued by ProcessDownload.
            data = ((MusicDLRequest)_httpAsync.UserData)._userdata as MusicDLInfo;

            if (_httpAsync.Result != HttpAsync.RESULT.SUCCESS)
            {
                if (_httpAsync != null && _httpAsync.Response != null)
                {
                    try
                    {
                        _httpAsync.Response.Close();
                    }
                    catch (Exception e)
                    {
                        JALTAROLog.E("Failed : _httpAsync.Response.Close() : " + e);
                    }
                }

                log("OnResponseCallback HTTP error: " + _httpAsync.Result);

                errorCode = MusicDLErrorInfo.ERROR_CODE.SERVER_ACCESS;
                // A non-success result closes the response and is reported as CONNECTION_TIMEOUT
                // for a timeout, and as SERVER_ACCESS for anything else.
                if (_httpAsync.Result == HttpAsync.RESULT.TIMEOUT)
                {
                    errorCode = MusicDLErrorInfo.ERROR_CODE.CONNECTION_TIMEOUT;
                }
                mGame.CreateMusicDLError(data, errorCode, MusicDLErrorInfo.PLACE.MUSICDLMANAGER_ONRESPONSECALLBACK);
                return;
            }

            // One RequestState carries the request, response, stream, temp file and byte count
            // across every step of this file's read chain.
            RequestState state = new RequestState();

            state.Request = _httpAsync.Request as HttpWebRequest;
            state.Response = _httpAsync.Response as HttpWebResponse;
            state.DownloadInfo = data;

            Stream rsp = state.Response.GetResponseStream();
            state.ResponseStream = rsp;

            // A stop raised before the first read ends the file here, and the catch closes the
            // response.
            if (StopOnReadThreadFlag)
            {
                errorCode = MusicDLErrorInfo.ERROR_CODE.CONNECTION_TIMEOUT_BACK;
                throw new Exception("CANCELED: " + data.Name);
            }

            // TimeOutHandled starts reset and ThreadEndWaitHandled starts set, so the first
            // OnReadCallback passes its wait for a previous step at once.
            state.TimeOutHandled = new ManualResetEvent(false);
            state.TimeOutHandled.Reset();
            state.ThreadEndWaitHandled = new ManualResetEvent(true);
            state.ThreadEndWaitHandled.Set();
            
            // No callback is given here; the registered wait below picks up the completion
            // instead.
            IAsyncResult result = rsp.BeginRead(state.BufferRead, 0, state.BufferSize, null, state);

            if (result == null)
            {
                throw new Exception("Could not start an asynchronous reading for: " + data.Name);
            }

            // The first chunk is waited for on the thread pool, as HttpAsync waits for its
            // response, so this handler returns to Update at once and the chain never runs on the
            // main thread. If the chunk has not come within 60 000 ms, a timeout is reported and
            // the response is closed.
            state.WaitHandle = ThreadPool.RegisterWaitForSingleObject(result.AsyncWaitHandle, (a_state, a_timeout) =>
            {
                if (!a_timeout)
                {
                    OnReadCallback(result);
                    return;
                }
                mGame.CreateMusicDLError(data, MusicDLErrorInfo.ERROR_CODE.CONNECTION_TIMEOUT, MusicDLErrorInfo.PLACE.MUSICDLMANAGER_ONRESPONSECALLBACK, new Exception("Timeout is occured in response of: " + data.Name));
                try
                {
                    state.Response.Close();
                }
                catch (Exception e)
                {
                    JALTAROLog.E("Failed : state.Response.Close() : " + e);
                }
            }, state, GetStreamingWaitTimeMillis(), true);



        }
        catch (Exception e)
        {
            // A failure before the read chain starts ends here. mNowProcessingFile stays set, so
            // no further file starts until DOWNLOAD_PREPARE clears it.
            if (_httpAsync != null && _httpAsync.Response != null)
            {
                try
                {
                    _httpAsync.Response.Close();
                }
                catch (Exception e2)
                {
                    JALTAROLog.E("Failed : _httpAsync.Response.Close() : " + e2);
                }
            }

            log("OnResponseCallback error: " + e.ToString());
            mGame.CreateMusicDLError(data, errorCode, MusicDLErrorInfo.PLACE.MUSICDLMANAGER_ONRESPONSECALLBACK, e);
        }

    }


    private void OnReadCallback(System.IAsyncResult result)
    {
        // Runs once per chunk on a thread other than the main one. A positive size appends the
        // chunk to the temp file and starts the next read, which calls this method again. A size
        // of 0 marks the end of the stream: the file is checked, copied into place and reported as
        // a success through GetDownloadResourceEvent.
        MusicDLErrorInfo.ERROR_CODE errorCode = MusicDLErrorInfo.ERROR_CODE.SERVER_ACCESS;
        RequestState state = null;
        MusicDLInfo data = null;

        try
        {
            state = (RequestState)result.AsyncState;

            // Signals the callback that started this read that data has arrived, which stops its
            // 60-second wait loop before it can report a timeout.
            state.TimeOutHandled.Set();

            //　他のスレッドがTimeoutだとわかってスレッド終了するまで待つ.
            while (!state.ThreadEndWaitHandled.WaitOne(100))
            {
            }

            data = state.DownloadInfo;

            // EndRead returns the number of bytes read, or 0 at the end of the stream. A transfer
            // error throws here and goes to the catch.
            int size = state.ResponseStream.EndRead(result);


            if (size > 0)
            {
                lock (mWriteStreamLock)
                {
                    if (state.WriteStream == null)
                    {
                        // Every file is written to the same temp file under SavePath.
                        // FileMode.Create truncates any leftover, which fits the rule in
                        // ProcessDownload that only one file is in flight.
                        string filePath = Path.Combine(SavePath, Constants.RESOURCEDL_TEMPFILE);
                        //データキャッシュテンポラリファイルを作成

                        try
                        {
                            //フォルダがなければ作成
                            string dirForCreate = Path.GetDirectoryName(filePath);
                            if (!string.IsNullOrEmpty(dirForCreate) && !Directory.Exists(dirForCreate))
                            {
                                JALTAROLog.I("OnReadCallback: Create Direcory: " + dirForCreate);
                                Directory.CreateDirectory(dirForCreate);
                            }

                        }
                        catch (Exception e)
                        {
                            JALTAROLog.E("Failed : Directory.CreateDirectory Process : " + e);
                        }

                        state.WritePath = filePath;

                        state.WriteStream = new FileStream(
                                                     state.WritePath,
                                                     FileMode.Create);

                    }

                    // While the write runs, a failure is reported as MEMORY_ACCESS; afterwards the
                    // code goes back to SERVER_ACCESS.
                    errorCode = MusicDLErrorInfo.ERROR_CODE.MEMORY_ACCESS;
                    state.WriteStream.Write(state.BufferRead, 0, size);
                    errorCode = MusicDLErrorInfo.ERROR_CODE.SERVER_ACCESS;
                    state.WriteSize += size;
                }
                // Example: 3 072 bytes written of a 10 240-byte DataSize gives 0.3.
                DLProgress = (float)state.WriteSize / (float)data.DataSize;

                if (StopOnReadThreadFlag)
                {
                    errorCode = MusicDLErrorInfo.ERROR_CODE.CONNECTION_TIMEOUT_BACK;
                    throw new Exception("CANCELED: " + data.Name);
                }

                //　最後のスレッドが終わったことが分かるハンドルのOnを切る.
                state.TimeOutHandled.Reset();
                // This read has OnReadCallback as its callback, so the chain goes on on whatever
                // thread completes the read.
                IAsyncResult result2 = state.ResponseStream.BeginRead(state.BufferRead, 0, state.BufferSize, OnReadCallback, state);

                //　スレッドを使ったことを明示するために、スレッド終了handleをオフにする.
                state.ThreadEndWaitHandled.Reset();

                if (result2 == null)
                {
                    throw new Exception("Could not start an asynchronous reading for: " + data.Name);
                }

                // This thread now stays blocked until the next step sets TimeOutHandled. If that
                // takes longer than 60 000 ms, it throws CONNECTION_TIMEOUT. Stop and Start around
                // each check keep the elapsed time adding up across the 100 ms waits. The next
                // step, in turn, waits on ThreadEndWaitHandled until this one has returned, so at
                // most two steps overlap.
                Stopwatch sw = Stopwatch.StartNew();
                while (!state.TimeOutHandled.WaitOne(100))
                {
                    sw.Stop();
                    if (sw.ElapsedMilliseconds > GetStreamingWaitTimeMillis())
                    {
                        errorCode = MusicDLErrorInfo.ERROR_CODE.CONNECTION_TIMEOUT;
                        throw new Exception("Timeout is occured in response of: " + data.Name);
                    }

                    sw.Start();
                }
            }
            else
            {
                // End of stream: the writer is flushed and closed under the same lock that guards
                // the writes, before the length is read back.
                lock (mWriteStreamLock)
                {
                    if (state.WriteStream != null)
                    {
                        try
                        {
                            state.WriteStream.Flush();
                            state.WriteStream.Close();
                        }
                        catch (Exception e)
                        {
                            JALTAROLog.E("Failed : state.WriteStream.Flush() or Close() : " + e);
                        }
                        state.WriteStream = null;
                    }
                }


                FileInfo fi = new FileInfo(state.WritePath);

                JALTAROLog.W("Length = " + fi.Length + " : a_data.DataSize = " + data.DataSize);

                // A DataSize of 0 or less skips the size check. Otherwise a length mismatch
                // throws, and the catch deletes the temp file.
                if (data.DataSize > 0 && fi.Length != data.DataSize)
                {
                    throw new Exception("File size miss match : " + (data == null ? string.Empty : data.Name));   //バリデーションエラー：ファイルサイズ不一致
                }

                //データがサーバから指示されている場合は、チェックサムのチェックを行う.
                if (!string.IsNullOrEmpty(data.CheckSum))
                {
                    string fileSum = BIJIOUtils.GetFileChecksum(state.WritePath, 524288);

                    JALTAROLog.W("Checksum = " + fileSum + " : a_data.Checksum = " + data.CheckSum);

                    // The comparison ignores letter case, so digests that differ only in case
                    // still match.
                    if (string.Compare(fileSum, data.CheckSum, System.StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        throw new Exception("File checksum miss match : " + (data == null ? string.Empty : data.Name));   //バリデーションエラー：チェックサム不一致
                    }
                }

                // ダウンロード中ファイルからSaveファイルにコピー.
                string path = Path.Combine(SavePath, data.Name);
                // A Name with '..' segments or a rooted path that resolves outside SavePath throws
                // before anything is written there. Path.Combine returns a rooted Name unchanged,
                // so this check covers that case too.
                if (!IsPathInsideFolder(SavePath, path))
                {
                    throw new Exception("Invalid file name : " + data.Name);
                }
                try
                {
                    string dir = Path.GetDirectoryName(path);
                    // ディレクトが指定されており、かつ、ディレクトリが存在しない場合は、
                    // ディレクトリを作成する。
                    if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                }
                catch (Exception e)
                {
                    JALTAROLog.E("Failed : Directory.CreateDirectory Process : " + e);
                }

                // Overwrite is on, so a new version replaces an older file of the same name. The
                // temp file is then removed.
                File.Copy(state.WritePath, path, true);

                //　ダウンロードファイルが存在する場合は、ダウンロードファイルの削除処理を行う.
                if (File.Exists(state.WritePath))
                {
                    try
                    {
                        File.Delete(state.WritePath);
                    }
                    catch (Exception e)
                    {
                        JALTAROLog.E("Failed : File.Delete(state.WritePath) : " + e);
                    }
                    state.WritePath = null;
                }

                DLProgress = 1.0f;

                // The event runs MusicDLManager_OnGetResourceDownload on this thread. That handler
                // updates DLCount and mNowProcessingFile, which Update reads on the main thread.
                if (GetDownloadResourceEvent != null)
                {
                    GetDownloadResourceEvent.Invoke(RESULT_SUCCESS, data);
                }

                if (state.ResponseStream != null)
                {
                    try
                    {
                        state.ResponseStream.Close();
                    }
                    catch (Exception e)
                    {
                        JALTAROLog.E("Failed : state.ResponseStream.Close() : " + e);
                    }
                    state.ResponseStream = null;
                }

                if (state.Response != null)
                {
                    try
                    {
                        state.Response.Close();
                    }
                    catch (Exception e)
                    {
                        JALTAROLog.E("Failed : state.Response.Close() : " + e);
                    }
                    state.Response = null;
                }
            }


        }
        catch (Exception e)
        {
            // Cleanup closes the writer and the HTTP objects and deletes the temp file, so the
            // next attempt starts empty. The error is reported only when none is recorded yet,
            // which keeps the first cause.
            JALTAROLog.E("TID =" + Thread.CurrentThread.ManagedThreadId + " : OnReadCallback : " + e);

            if (state != null )
            {
                lock (mWriteStreamLock)
                {
                    if (state.WriteStream != null )
                    {
                        try
                        {
                            state.WriteStream.Close();
                        }
                        catch (Exception e2)
                        {
                            JALTAROLog.E("Failed : state.WriteStream.Close() : " + e2);
                        }
                        state.WriteStream = null;
                    }

                }
                if (!string.IsNullOrEmpty(state.WritePath))
                {
                    //　ファイルを削除して、サーバからDLしたときに上書きできるようにしておく.
                    if (File.Exists(state.WritePath))
                    {
                        try
                        {
                            JALTAROLog.E("Broken File! Delete : " + state.WritePath);
                            File.Delete(state.WritePath);
                            JALTAROLog.E("Broken File! Delete : SUCCESS");
                        }
                        catch (Exception e2)
                        {
                            JALTAROLog.E("Failed : File.Delete(state.WritePath) Broken File! Delete : " + e2);
                        }
                    }
                }
                
                if (state.ResponseStream != null)
                {
                    try
                    {
                        state.ResponseStream.Close();
                    }
                    catch (Exception e2)
                    {
                        JALTAROLog.E("Failed : state.ResponseStream.Close() : " + e2);
                    }
                    state.ResponseStream = null;
                }

                if (state.Response != null)
                {
                    try
                    {
                        state.Response.Close();
                    }
                    catch (Exception e2)
                    {
                        JALTAROLog.E("Failed : state.ResponseStream.Close() : " + e2);
                    }
                    state.Response = null;
                }
            }

            if (mGame.musicDLErrorInfo == null)
            {
                log("OnReadCallback error: " + e.ToString());
                mGame.CreateMusicDLError(data, errorCode, MusicDLErrorInfo.PLACE.MUSICDLMANAGER_ONREADCALLBACK, e);
            }
        }

        //　スレッド終了時に必ずこのハンドルをオンにする.リトライなどでリソース解放される時の保険.
        state.ThreadEndWaitHandled.Set();
    }
    #region MusicDLManager Events

    private void MusicDLManager_OnGetResourceDownload(int a_result, MusicDLInfo a_data)
    {
        if (a_data != null)
        {
            log("MusicDLManager_OnGetResourceDownload: " + ResultString(a_result) + "  " + a_data.Name);
        }
        else
        {
            log("MusicDLManager_OnGetResourceDownload: " + ResultString(a_result));
        }

        bool ok = false;
        MusicDLErrorInfo.ERROR_CODE errorCode = MusicDLErrorInfo.ERROR_CODE.NO_ERROR;
        // SUCCESS maps to no error, TIMEOUT to CONNECTION_TIMEOUT, CANCEL to CONNECTION_CANCELED,
        // and ERROR or any other code to SERVER_ACCESS.
        switch (a_result)
        {
            case RESULT_SUCCESS:
                ok = true;
                break;

            case RESULT_ERROR:
                errorCode = MusicDLErrorInfo.ERROR_CODE.SERVER_ACCESS;
                break;

            case RESULT_TIMEOUT:
                errorCode = MusicDLErrorInfo.ERROR_CODE.CONNECTION_TIMEOUT;
                break;

            case RESULT_CANCEL:
                errorCode = MusicDLErrorInfo.ERROR_CODE.CONNECTION_CANCELED;
                break;

            default:
                errorCode = MusicDLErrorInfo.ERROR_CODE.SERVER_ACCESS;
                break;
        }

        if (errorCode != MusicDLErrorInfo.ERROR_CODE.NO_ERROR)
        {
            if (a_data != null)
            {
                mGame.CreateMusicDLError(a_data, errorCode, MusicDLErrorInfo.PLACE.MUSICDLMANAGER_ONGETRESOURCEDOWNLOAD);
            }
            else
            {
                mGame.CreateMusicDLError(null, errorCode, MusicDLErrorInfo.PLACE.MUSICDLMANAGER_ONGETRESOURCEDOWNLOAD);
            }
        }

        // Clears the in-flight file only when the event names that same object, which lets
        // ProcessDownload start the next file. A failure raised by m_postHandler carries null and
        // leaves the file set.
        MusicDLInfo processing = mNowProcessingFile;
        if (processing == a_data)
        {
            mNowProcessingFile = null;
        }

        // On success the file is marked DL, so EnqueueDLList skips it on a retry. It also counts
        // toward TotalDLCount, and its name and SerialNo go into successDLFiles, the list
        // UnzipAssets extracts from.
        if (ok)
        {
            a_data.DLDataStats = MusicDLInfo.STATS.DL;

            DLCount++;
            DLProgress = 0f;

            RegistSuccessDLFiles(a_data.Name, a_data.SerialNo);
        }
        else
        {
            if (a_data != null)
            {
                JALTAROLog.E("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                a_data.DLDataStats = MusicDLInfo.STATS.ERROR;

                DLProgress = 0.0f;
            }
        }

    }
    #endregion


    private int GetRequestsWaitTimeMillis()
    {
        // -1 is an infinite wait for WaitOne, so the worker sleeps until PostRequest or
        // StopDLThread sets mRequestsNotify.
        return -1;
    }

    private int GetResponsesWaitTimeMillis()
    {
        // 10 ms slices let the wait for a response notice mIsRunning going false.
        return 10;
    }

    /// <summary>
    /// Worker loop. It sleeps on mRequestsNotify, then takes requests from mRequests one at a time
    /// and blocks on each until HttpAsync's callback fires. It turns the outcome into a RESULT_
    /// code and hands the request to mResponses. It never runs the handlers itself; Update does
    /// that on the main thread.
    /// </summary>
    private void _ThreadMain()
    {
        while (mIsRunning)
        {
            MusicDLErrorInfo.ERROR_CODE errorCode = MusicDLErrorInfo.ERROR_CODE.NO_ERROR;
            MusicDLErrorInfo.ERROR_CODE fatalErrorCode = MusicDLErrorInfo.ERROR_CODE.NO_ERROR;

            try
            {
                // wait request.
                while (!mRequestsNotify.WaitOne(GetRequestsWaitTimeMillis()))
                {
                }
                // The reset comes before the queue is drained. A request posted during the drain
                // sets the event again and wakes the next pass, even if this pass has already seen
                // an empty queue.
                mRequestsNotify.Reset();

                MusicDLRequest req = null;
                do // DeQueue通常は２つ積まれるのを見越して、一つ取り出して足りなければもう一回。
                {
                    req = null;
                    lock (mRequestsLock)
                    {
                        if (mRequests.Count > 0)
                        {
                            req = mRequests.Dequeue();
                        }
                    }

                    if (req != null)
                    {
                        try
                        {
                            // wait response.
                            mThreadLocks = new ManualResetEvent(false);

                            req._time = DateTime.Now;

                            // The callback only sets mThreadLocks; all judging of the response
                            // happens on this thread after the wait.
                            req._httpAsync.GetResponse(httpAsync =>
                            {
                                MusicDLRequest _req = httpAsync.UserData as MusicDLRequest;
                                if (_req != null)
                                { }
                                mThreadLocks.Set();
                            }, req);

                            bool isCanceled = false;
                            // If mIsRunning turns false during the wait, the request is marked
                            // RESULT_CANCEL instead of being waited on any longer.
                            while (!mThreadLocks.WaitOne(GetResponsesWaitTimeMillis()))
                            {
                                if (!mIsRunning)
                                {
                                    isCanceled = true;
                                    break;
                                }
                            }

                            if (MusicDLUtils.IsDebugThreadCancelError())
                            {
                                isCanceled = true;
                            }

                            if (isCanceled)
                            {
                                req._serverResult = RESULT_CANCEL;
                            }
                            else
                            {
                                HttpAsync.RESULT httpResult = req._httpAsync.Result;

                                if (MusicDLUtils.IsDebugThreadAsyncResult())
                                {
                                    httpResult = (HttpAsync.RESULT)MusicDLUtils.GetDebugThreadAsyncResult((int)httpResult);
                                }

                                switch (httpResult)
                                {
                                    case HttpAsync.RESULT.SUCCESS:
                                        {
                                            HttpWebResponse response = req._httpAsync.Response as HttpWebResponse;
                                            if (MusicDLUtils.IsDebugThreadNoResponseError())
                                            {
                                                response = null;
                                            }

                                            if (response != null)
                                            {
                                                log(string.Format("(#{0}): HTTP Result={1}   (len={2})",
                                                         req._httpAsync.SeqNo, response.StatusCode, response.ContentLength));

                                                HttpStatusCode code = response.StatusCode;

                                                if (MusicDLUtils.IsDebugThreadHTTPError())
                                                {
                                                    code = HttpStatusCode.NotFound;
                                                }

                                                // 200, 202 and 204 count as success. Any other
                                                // status, for example 404 from the debug hook, gives
                                                // RESULT_ERROR, so Update calls the error handler
                                                // instead of OnResponseCallback.
                                                if (code == HttpStatusCode.OK ||
                                                   code == HttpStatusCode.Accepted ||
                                                   code == HttpStatusCode.NoContent)
                                                {
                                                    req._serverResult = RESULT_SUCCESS;
                                                }
                                                else
                                                {
                                                    req._serverResult = RESULT_ERROR;
                                                }
                                            }
                                            else
                                            {
                                                req._serverResult = RESULT_ERROR;
                                            }
                                        }
                                        break;

                                    case HttpAsync.RESULT.ERROR:
                                        req._serverResult = RESULT_ERROR;
                                        break;

                                    case HttpAsync.RESULT.TIMEOUT:
                                        req._serverResult = RESULT_TIMEOUT;
                                        break;

                                    default:
                                        req._serverResult = RESULT_ERROR;
                                        break;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            log("Unknown server comminucation error." + e.Message);

                            req._serverResult = RESULT_ERROR;
                        }

                        // Each request this loop takes, including failed and cancelled ones,
                        // reaches mResponses, so Update handles each one exactly once.
                        lock (mResponsesLock)
                        {
                            mResponses.Enqueue(req);
                        }
                    }
                } while (req != null); // DeQueue通常は２つ積まれるのを見越して、一つ取り出して足りなければもう一回。

                // cleanup.
                if (mThreadLocks != null)
                {
                    mThreadLocks.Reset();
                    mThreadLocks = null;
                }
            }
            catch (Exception e)
            {
                //fatal error
                if (errorCode == MusicDLErrorInfo.ERROR_CODE.NO_ERROR && fatalErrorCode != MusicDLErrorInfo.ERROR_CODE.NO_ERROR)
                {
                    mGame.CreateMusicDLError(null, fatalErrorCode, MusicDLErrorInfo.PLACE.MUSICDLMANAGER_THREADMAIN, e);
                }
            }
        }
    }



    /// <summary>
    /// リクエストをキューに積み込む.
    /// </summary>
    /// <param name="httpAsync"></param>
    /// <param name="errorHandler"></param>
    /// <param name="responseHandler"></param>
    /// <param name="userdata"></param>
    /// <returns></returns>
    private bool PostRequest(ref HttpAsync httpAsync, Action<int> errorHandler, HttpAsync.ResponseHandler responseHandler, object userdata)
    {
        // create request data.
        MusicDLRequest reqData = new MusicDLRequest();
        // _serverResult starts at RESULT_SUCCESS and the worker overwrites it. The enqueue happens
        // under the lock before the event is set, so the worker finds the request when it wakes.
        reqData._httpAsync = httpAsync;
        reqData._errorHandler = errorHandler;
        reqData._responseHandler = responseHandler;
        reqData._userdata = userdata;

        reqData._serverResult = RESULT_SUCCESS;

        lock (mRequestsLock)
        {
            this.mRequests.Enqueue(reqData);
        }

        // post event.
        mRequestsNotify.Set();
        return true;
    }

    #region big問題ファイルのZipをUnzipする処理をするCase文

    /// <summary>
    /// ZipUnZip解答しアセットに展開する.
    /// </summary>
    /// <returns></returns>
    public IEnumerator UnzipAssets()
    {

        // Coroutine run after the downloads. It extracts each .zip named in successDLFiles into a
        // folder beside it, named like the file without the extension, yielding between steps. It
        // sets IsUnzipFinished only when every zip succeeds. successDLFiles is static and only
        // ClearSuccessDLFiles empties it, so zips from earlier batches are included too.
        MusicDLErrorInfo.ERROR_CODE errorCode = MusicDLErrorInfo.ERROR_CODE.NO_ERROR;

        DLProgress = 0;

        //!抜き出すZipファイルのリストを作る.
        List<string> zipFiles = new List<string>();
        string zipPath = null;
        if (successDLFiles.Count > 0)
        {
            foreach (var df in successDLFiles)
            {
                var fn = df.Key;
                if (string.IsNullOrEmpty(fn)) continue;
                zipPath = Path.Combine(SavePath, fn);
                if (!IsCompressedFile(zipPath)) continue;
                zipFiles.Add(zipPath);
            }
        }

        int totalCount = zipFiles.Count;

        int prevFrameRate = Application.targetFrameRate;
        // Frame rate is set to 60 during extraction and restored after the loop, on the error path
        // as well, because the break only leaves the loop.
        Application.targetFrameRate = 60;

        float progress = 0f;
        for(int i = 0; i < totalCount; i++)
        {
            zipPath = zipFiles[i];
            var outPath = Path.Combine(Path.GetDirectoryName(zipPath), Path.GetFileNameWithoutExtension(zipPath));

            // 出力先は削除して作りなおす
            MusicDLUtils.DeleteDLFileRecursively(outPath, true);

            // progress is 0.5 for the first file and 1 from the second on. Example with 4 zips:
            // file 0 shows 0.125 then 0.25; file 1 shows (1 + 1)/4 = 0.5 then 0.5; file 2 shows
            // 0.75 then 0.75. With no zips the loop is skipped and DLProgress ends at 1.
            progress = Mathf.Min(progress + 0.5f, 1f);
            DLProgress = (i + progress) / totalCount;

            yield return 0;

			// 解凍処理の実行
			var _cwd = new CoroutineWithData(this, ZipUtil.ExtractZipFileAsync(zipPath, null, outPath, this) );
            yield return _cwd.coroutine;

            // CoroutineWithData keeps the extraction's result for reading after the yield, and
            // CheckAsyncResult turns it into pass or fail.
            var ret = ZipUtil.CheckAsyncResult(_cwd.result);
            // With the zip deleted, CheckNoNeedUpdateDLFile finds no file next time, and that
            // entry is downloaded again.
            if (!ret)
            {
                //解凍でファイルが消えていた場合にゴミファイルが残ってしまうことを防ぐ
                try{ File.Delete(zipPath); }catch(Exception){} 
                
                // 解凍エラーの場合
                errorCode = MusicDLErrorInfo.ERROR_CODE.UNZIP_FAILED;
            }

            if(errorCode != MusicDLErrorInfo.ERROR_CODE.NO_ERROR) break;

            DLProgress = (float)(i + 1) / totalCount;

            yield return 0;
        }

        Application.targetFrameRate = prevFrameRate;

        if (errorCode != MusicDLErrorInfo.ERROR_CODE.NO_ERROR)
        {
            mGame.CreateMusicDLError(null, errorCode, MusicDLErrorInfo.PLACE.MUSICDLMANAGER_UNZIPASSETS);
            yield break;
        }

        DLProgress = 1;
        IsUnzipFinished = true;
    }
    #endregion

    #region bigファイル検証

    /// <summary>
    /// ファイルの検証.
    /// </summary>
    /// <returns></returns>
    public IEnumerator ValdateContents()
    {
		// 検証エラー初期化.
        GameMain.validateFailedFileList.Clear();

        // Coroutine that yields once per server entry. Each top-level file under SavePath is
        // checked for presence and size. For a .zip, the extracted folder is also checked against
        // its .SIG list. Failures are gathered by path, the failing files are deleted, and one
        // error is reported.
        string path = null;
        MusicDLErrorInfo.ERROR_CODE errorCode = MusicDLErrorInfo.ERROR_CODE.NO_ERROR;

        // 直下ファイルの検証. サイズのみ.
        foreach (var _data in mServerDLList.DataList)
        {
            // Zipを検証
            errorCode = CheckContents(SavePath, _data, out path);
            if (errorCode != MusicDLErrorInfo.ERROR_CODE.NO_ERROR)
            {
                GameMain.validateFailedFileList[path] = errorCode;
            }
            yield return 0;

            // Runs even when the size check failed. A zip failure then replaces the code stored
            // for the same path.
            if (IsCompressedFile(path))
            {
                // 圧縮したファイルのサイズや中身を検証
                errorCode = CheckZipContents(path);
                if (errorCode != MusicDLErrorInfo.ERROR_CODE.NO_ERROR)
                {
                    GameMain.validateFailedFileList[path] = errorCode;
                }
            }

        }

		// 検証エラーがあった場合.
        if (GameMain.validateFailedFileList.Count > 0)
        {
			// エラーコード（最初に発見されたエラーを採用）.
			errorCode = MusicDLErrorInfo.ERROR_CODE.NO_ERROR;

			// Deletes every failed file that exists, so a later RegisterServerDLList finds it
			// missing and downloads it again. The error reported is the code of the first file
			// deleted, in the dictionary's enumeration order.
			foreach(var kvp in GameMain.validateFailedFileList)
			{
				path = kvp.Key;

				if( System.IO.File.Exists(path) )
				{
					try
					{
						System.IO.File.Delete(path);

						if (errorCode == MusicDLErrorInfo.ERROR_CODE.NO_ERROR)
						{
							// エラーが発生していないときのみ.
							// 何かエラーが出たら取得したエラーを使い続ける.
							errorCode = kvp.Value;
						}
					}
					catch (Exception) { };
				}
			}

            if (errorCode == MusicDLErrorInfo.ERROR_CODE.NO_ERROR)
            {
                //ファイルが削除できなかったときのバックアップ
                errorCode = MusicDLErrorInfo.ERROR_CODE.VALID_UNKNOWN;
            }

            mGame.CreateMusicDLError(null, errorCode, MusicDLErrorInfo.PLACE.MUSICDLMANAGER_VALIDATECONTENTS);
            yield break;
        }

        IsValidateFinished = true;
        
    }

    /// <summary>
    /// ZIP内一致確認
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public MusicDLErrorInfo.ERROR_CODE CheckZipContents(string path)
    {
        // Checks an extracted zip. Its folder must exist and hold a .SIG file that deserializes
        // into a MusicDLInfoList with a non-null DataList. Each listed file must be present,
        // relative to the folder, with the listed size. The first failure is returned, an empty
        // DataList passes, and any exception becomes VALID_UNKNOWN.
        MusicDLErrorInfo.ERROR_CODE errorCode = MusicDLErrorInfo.ERROR_CODE.NO_ERROR;
        MusicDLInfoList resoucenList = null;
        string filePath = null;

        try
        {
            var folderPath = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path));

            // 展開フォルダが存在しない場合;
            if (!Directory.Exists(folderPath))
            {
                errorCode = MusicDLErrorInfo.ERROR_CODE.VALID_EXTRACTERROR;
                return errorCode;
            }

            //　シリアライズされた答えファイル定義がSDカードに存在しない場合.
            var signaFile = Path.Combine(folderPath, ".SIG");
            if (!File.Exists(signaFile))
            {
                errorCode = MusicDLErrorInfo.ERROR_CODE.VALID_NOSIGNATURE;
                return errorCode;
            }

            resoucenList = new MiniJSONSerializer(null).Deserialize<MusicDLInfoList>(BIJIOUtils.ReadFromFileAsUTF8(signaFile));

            //　シリアライズと答えファイル定義の中身が無ければ、NGにしてしまう.
            if (resoucenList == null || resoucenList.DataList == null)
            {
                errorCode = MusicDLErrorInfo.ERROR_CODE.VALID_UNKNOWN;
                return errorCode;
            }

            if (resoucenList.DataList.Count > 0)
            {
                //サーバから取得した答えファイル定義データリスト分更新.
                foreach (var _data in resoucenList.DataList)
                {
                    errorCode = CheckContents(folderPath, _data, out filePath);
                    if (errorCode != MusicDLErrorInfo.ERROR_CODE.NO_ERROR)
                    {
                        return errorCode;
                    }
                }
            }
        }
        catch (Exception)
        {
            errorCode = MusicDLErrorInfo.ERROR_CODE.VALID_UNKNOWN;
            return errorCode;
        }

        return errorCode;
    }


    /// <summary>
    /// 答えファイルの内容チェック[ファイルサイズのみ]
    /// </summary>
    /// <param name="_baseFolder"></param>
    /// <param name="_data"></param>
    /// <returns></returns>
    private MusicDLErrorInfo.ERROR_CODE CheckContents(string _baseFolder, MusicDLInfo _data, out string path)
    {
        // This short form skips the checksum, so every check in ValdateContents and
        // CheckZipContents compares sizes only.
        return CheckContents(_baseFolder, _data, out path, false);
    }

    /// <summary>
    /// 答えファイルの内容チェック.
    /// </summary>
    /// <param name="_baseFolder"></param>
    /// <param name="_data"></param>
    /// <returns></returns>
    private MusicDLErrorInfo.ERROR_CODE CheckContents(string _baseFolder, MusicDLInfo _data, out string path, bool _useCheckSum)
    {
        MusicDLErrorInfo.ERROR_CODE errorCode = MusicDLErrorInfo.ERROR_CODE.NO_ERROR;
        // path is set before any check, so callers get it even when a check fails. The checks run
        // in this order: a missing file gives VALID_NOTFOUND, a size mismatch gives
        // VALID_SIZE_MISMATCH, then the optional checksum. Unlike OnReadCallback, a DataSize of 0
        // is not exempt here; the file must then be empty.
        path = null;

        try
        {
            path = Path.Combine(_baseFolder, _data.Name);
            if (!File.Exists(path))
            {
                //　答えファイルが存在しない
                errorCode = MusicDLErrorInfo.ERROR_CODE.VALID_NOTFOUND;
                return errorCode;
            }

            //　サイズチェック
            FileInfo fi = new FileInfo(path);
            if (fi.Length != _data.DataSize)
            {
                //　答えファイルのサイズ違い.
                errorCode = MusicDLErrorInfo.ERROR_CODE.VALID_SIZE_MISMATCH;
                return errorCode;
            }

            if (_useCheckSum)
            {
                string fileSum = BIJIOUtils.GetFileChecksum(path, 524288);

                if (string.Compare(fileSum, _data.CheckSum, System.StringComparison.OrdinalIgnoreCase) != 0)
                {
                    //　答えファイルの破損
                    errorCode = MusicDLErrorInfo.ERROR_CODE.VALID_CHECKSUM_ERROR;
                    return errorCode;
                }
            }

        }
        catch (Exception)
        {
            errorCode = MusicDLErrorInfo.ERROR_CODE.VALID_UNKNOWN;
            return errorCode;
        }

        return errorCode;
    }

    #endregion

    private static long time()
    {
        // Milliseconds since _BASE_TIME; adding 0.5 before the cast rounds to the nearest
        // millisecond. The result only stamps log lines.
        long now = (long)((DateTime.Now.ToUniversalTime() - _BASE_TIME).TotalMilliseconds + 0.5);
        return now;
    }

    private static void log(string msg)
    {
        // Writes only when NetworkSettings.USE_LOG_SERVER is on. Any exception is swallowed, so
        // logging from the worker and callback threads never breaks their flow.
        if (NetworkSettings.USE_LOG_SERVER)
        {
            try
            {
                long now = time();
                JALTAROLog.I(string.Format("@@@@@@ MusicDL log ({0}): {1}", now, msg));
            }
            catch (Exception)
            {
            }
        }
    }

    #region MusicDLRequest(class)

    /// <summary>
    /// One entry passed from ProcessDownload to the worker thread and then to Update. The worker
    /// fills in _serverResult, and Update calls one of the two handlers.
    /// </summary>
    private class MusicDLRequest
    {
        //　HTTP通信の部分.
        public HttpAsync _httpAsync;
        //　HTTP通信の成功時のハンドラ.
        public HttpAsync.ResponseHandler _responseHandler;
        /// <summary>
        /// Receives the RESULT_ code when _serverResult is not RESULT_SUCCESS.
        /// </summary>
        public Action<int> _errorHandler;
        //　ダウンロードデータ.
        public object _userdata;
        public DateTime _time;

        //　通信がうまくいったかだけを知らせるフラグ.
        public int _serverResult;
    }

    #endregion

    #region RequestState (async data read)

    /// <summary>
    /// State of one file's read chain, shared by the threads that run the steps of OnReadCallback.
    /// The event fields are volatile, so each thread reads the latest reference.
    /// </summary>
    private class RequestState : IDisposable
    {
        //　タイムアウト用
        //　非同期Timeout.
        public volatile RegisteredWaitHandle WaitHandle;
        //　Timeoutを知らせるフラグ.
        public volatile ManualResetEvent TimeOutHandled;

        //　この処理の完了フラグ.
        public volatile ManualResetEvent ThreadEndWaitHandled;

        public RequestState()
        {
            // With a 1024-byte buffer, each read returns at most 1024 bytes, so a 1 048 576-byte
            // file takes at least 1024 steps of the chain.
            BufferSize = 1024;
            BufferRead = new byte[BufferSize];
            Request = null;
            ResponseStream = null;

            DownloadInfo = null;

            WritePath = null;
            WriteStream = null;

            WriteSize = 0;
        }

        ~RequestState()
        {
            Dispose(false);
        }

        public int BufferSize { get; private set; }
        public byte[] BufferRead { get; set; }
        public HttpWebRequest Request { get; set; }
        public HttpWebResponse Response { get; set; }

        public Stream ResponseStream { get; set; }

        public MusicDLInfo DownloadInfo { get; set; }

        public string WritePath { get; set; }
        public Stream WriteStream { get; set; }
        public int WriteSize { get; set; }

        private bool mDisposed = false;

        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (mDisposed)
            {
                return;
            }

            if (disposing)
            {

            }

            mDisposed = true;
        }
    }
    #endregion

    private static readonly object FS_LOCK = new object();
    private static readonly DateTime _BASE_TIME = new DateTime(2014, 1, 1);
    /// <summary>
    /// Static, so a stop raised by one instance is seen by every read chain. Awake and
    /// DOWNLOAD_PREPARE clear it; the timeout in Update and OnDestroy raise it.
    /// </summary>
    public static bool StopOnReadThreadFlag = false;

    //過去に同一ファイルをDLした履歴を書くため.
    public static void ClearSuccessDLFiles()
    {
        // After this, UnzipAssets finds no zip to extract, and update-request checks see no
        // recorded SerialNo for any name.
        JALTAROLog.D("ClearSuccessDLFiles");
        successDLFiles.Clear();
    }

    public static void RegistSuccessDLFiles(string _filename, int _serialNo)
    {
        JALTAROLog.D("RegistSuccessDLFiles : " + _filename + " : " + _serialNo);
        // The indexer keeps one entry per name; a later SerialNo replaces the older one.
        successDLFiles[_filename] = _serialNo;
    }

    /// <summary>
    /// 2回以上、DLリストファイルに登録されているファイルを、DLリストファイル読み込み時に除外する.
    /// </summary>
    /// <param name="_newfilename"></param>
    /// <param name="_newserialNo"></param>
    /// <returns></returns>
    public static bool CheckAlreadyRegistedSuccessDLFiles(string _newfilename, int _newserialNo)
    {
        // Example: with a.zip recorded as 3, asking for a.zip with 3 returns true and with 4
        // returns false, which makes CheckNoNeedUpdateDLFile download an update request again.
        int _oldserialNo = -1;
        successDLFiles.TryGetValue(_newfilename, out _oldserialNo);

        if (_oldserialNo == -1 || _oldserialNo == _newserialNo)
        {
            //　すでに、過去にDLしているので、オーバーライトする.
            JALTAROLog.D("CheckAlreadyRegistedSuccessDLFiles : already! " + _newfilename + " : " + _oldserialNo + " : " + _newserialNo);
            return true;
        }
        else
        {
            JALTAROLog.D("CheckAlreadyRegistedSuccessDLFiles : not yet " + _newfilename + " : " + _oldserialNo + " : " + _newserialNo);
        }

        return false;
    }




    public static string ResultString(int result)
    {
        // Labels for log lines only.
        switch (result)
        {
            case RESULT_SUCCESS:
                return "SUCCESS";
            case RESULT_ERROR:
                return "ERROR";
            case RESULT_CANCEL:
                return "CANCELED";
            default:
                return "UNKNOWN!!";
        }
    }


    #region 以下お漏らし感じ
    #region Queue(component)

    //　ダウンロードリスト
    List<MusicDLInfo> mDLList;

    /// <summary>
    /// Set in Awake. Every error goes through its CreateMusicDLError, and DOWNLOAD_FILE tests its
    /// musicDLErrorInfo to decide whether to move to ERROR.
    /// </summary>
    private GameMain mGame;

    //　スレッド
    private volatile bool mIsRunning;
    /// <summary>
    /// A single worker thread, built by PrepareDownload and started in DOWNLOAD_START.
    /// </summary>
    private Thread mThreads;
    /// <summary>
    /// Replaced for each request the worker sends. The HttpAsync callback sets it, and the worker
    /// waits on it in 10 ms slices.
    /// </summary>
    private ManualResetEvent mThreadLocks;
    /// <summary>
    /// Read by ProcessDownload on the main thread and cleared by the event handler, which can run
    /// on a read-callback thread.
    /// </summary>
    private MusicDLInfo mNowProcessingFile;

    //　リクエスト・レスポンスのキュー
    private Queue<MusicDLRequest> mRequests = new Queue<MusicDLRequest>();
    private readonly object mRequestsLock = new object();
    /// <summary>
    /// Set by PostRequest and StopDLThread, and reset by the worker when it wakes.
    /// </summary>
    private ManualResetEvent mRequestsNotify = new ManualResetEvent(false);
    /// <summary>
    /// Guards creating, writing and closing the temp file stream across the threads of one read
    /// chain.
    /// </summary>
    private readonly object mWriteStreamLock = new object();
    private Queue<MusicDLRequest> mResponses = new Queue<MusicDLRequest>();
    private readonly object mResponsesLock = new object();

    //　通信エラー時のハンドラ
    private Action<int> m_postHandler = (int a_result) =>
    {
        // The handler sits in a field initializer and raises the static event with the result code
        // and no file. The error is therefore reported without a file, and mNowProcessingFile is
        // left set.
        if (GetDownloadResourceEvent != null)
        {
            GetDownloadResourceEvent.Invoke(a_result, null);
        }
    };

    #endregion
    /// <summary>
    /// Set from the GameObject's name in Awake and only written to a log line there.
    /// </summary>
    private string myName = string.Empty;

    #endregion

}
