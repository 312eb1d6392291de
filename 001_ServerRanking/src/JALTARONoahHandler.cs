/*
 * Wraps the NoahUnity.Noah singleton in a Unity component that lives across scene loads and tracks
 * connection, banner, reward and offer state through flags inherited from JALTARONoahHandlerBase.
 * The static settings (enable switch, keys, action id, debug and auto-reconnect) must be set
 * before use. Instance finds or creates a GameObject named "Noah", and Awake keeps one handler
 * alive. Commands such as Connect, ShowBanner and OpenOffer set an in-progress flag and call the
 * SDK, whose JSON string callbacks parse a numeric result code and settle the flags. Pausing
 * suspends the SDK and clears state; resuming reconnects when AutoReconnect is set, and Update
 * re-shows a banner that was visible before the pause.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;

using UnityEngine;

public class JALTARONoahHandler : JALTARONoahHandlerBase
{

    #region Static

    /// <summary>
    /// Master switch checked first by Connect, Close and the show, open and close methods. When
    /// false, those methods only log and reset their flags, without calling the SDK.
    /// </summary>
    public static bool NoahEnabled
    {
        get;
        set;
    }

    public static string app_name
    {
        get;
        set;
    }

    /// <summary>
    /// Credentials passed to NoahUnity.Noah.Instance.Connect. They are read when Connect runs, so
    /// they must be set before the first connection, including the auto-connect from Start.
    /// </summary>
    public static string consumer_key
    {
        get;
        set;
    }

    public static string secret_key
    {
        get;
        set;
    }

    /// <summary>
    /// Optional. When null or empty, Connect uses the two-argument SDK overload; otherwise it uses
    /// the three-argument overload that also passes this id.
    /// </summary>
    public static string action_id
    {
        get;
        set;
    }

    private static bool mNoahDebug = false;

    /// <summary>
    /// The setter forwards the value to the SDK at once, which touches NoahUnity.Noah.Instance.
    /// Start re-sends the value, so a flag set before the handler exists still reaches the SDK.
    /// </summary>
    public static bool NoahDebug
    {
        get
        {
            return mNoahDebug;
        }
        set
        {
            mNoahDebug = value;
            NoahUnity.Noah.Instance.SetDebugMode(mNoahDebug);
        }
    }

    /// <summary>
    /// When true, Start connects once at launch. Resuming from a pause then reconnects and may
    /// schedule banner recovery.
    /// </summary>
    public static bool AutoReconnect
    {
        get;
        set;
    }

    /// <summary>
    /// Guards creation and replacement of mInstance, which both the Instance getter and Awake
    /// perform.
    /// </summary>
    private static object mInstanceLock = new object();

    /// <summary>
    /// Prefixes each message with a millisecond timestamp; for example, 12.3456 seconds since
    /// startup becomes 12345. Any exception from formatting or logging is caught, so logging does
    /// not interrupt the caller.
    /// </summary>
    private static void log(string msg)
    {
        try
        {
            long t = (long)Math.Floor(Time.realtimeSinceStartup * 1000.0);
            JALTAROLog.I(string.Format("@@@ Noah({0}): {1}", t, msg));
        }
        catch (Exception e)
        {
        }
    }

    /// <summary>
    /// Same output as log, written only while NoahDebug is true.
    /// </summary>
    private static void dbg(string msg)
    {
        if (JALTARONoahHandler.NoahDebug)
        {
            try
            {
                long t = (long)Math.Floor(Time.realtimeSinceStartup * 1000.0);
                JALTAROLog.I(string.Format("@@@ Noah({0}): {1}", t, msg));
            }
            catch (Exception e)
            {
            }
        }
    }

    private static JALTARONoahHandler mInstance = null;

    /// <summary>
    /// Double-checked lazy creation: reuses a GameObject named "Noah" and its handler component
    /// when present, and creates whichever is missing. AddComponent runs Awake on the same thread
    /// while this lock is held; C# locks are re-entrant, so Awake's own lock does not deadlock.
    /// Because mInstance is still null at that point, Awake registers the new component.
    /// </summary>
    public static JALTARONoahHandler Instance
    {
        get
        {
            if (mInstance == null)
            {
                lock (mInstanceLock)
                {
                    if (mInstance == null)
                    {
                        GameObject go = GameObject.Find("Noah");
                        if (go == null)
                        {
                            go = new GameObject("Noah");
                        }
                        mInstance = go.GetComponent<JALTARONoahHandler>();
                        if (mInstance == null)
                        {
                            mInstance = go.AddComponent<JALTARONoahHandler>();
                        }
                    }
                }
            }
            return mInstance;
        }
    }

    #endregion

    #region Unity event

    /// <summary>
    /// Keeps the first handler. A later duplicate destroys its own GameObject and returns. The
    /// survivor is marked DontDestroyOnLoad so its connection state persists across scene changes.
    /// </summary>
    void Awake()
    {
        dbg("Awake start");
        lock (mInstanceLock)
        {
            if (mInstance != null && mInstance != this)
            {
                log("Instance already exists.");
                Destroy(gameObject);
                return;
            }
            mInstance = this;

            DontDestroyOnLoad(gameObject);
        }

        dbg("Awake end");
    }

    /// <summary>
    /// Runs after Awake. It pushes the debug flag to the SDK and, with AutoReconnect, starts a
    /// non-forced connection.
    /// </summary>
    void Start()
    {
        log("DebugMode=" + NoahDebug);
        NoahUnity.Noah.Instance.SetDebugMode(NoahDebug);

        if (JALTARONoahHandler.AutoReconnect)
        {
            dbg("AUTO CONNECT AT STARTUP");
            Connect(false);
        }
    }

    /// <summary>
    /// A destroyed duplicate is not the registered instance, so it returns here and leaves the live
    /// SDK session untouched. Only the registered handler suspends and closes the SDK.
    /// </summary>
    void OnDestroy()
    {
        if (mInstance != this)
        {
            return;
        }
        NoahUnity.Noah.Instance.Suspend();
        Close();
    }

    /// <summary>
    /// Set by OnConnect on a PROGRESS result, and cleared by Close and by pausing.
    /// </summary>
    private bool mOnceConnectSucceeded = false;
    /// <summary>
    /// Remembers across a pause whether a banner was showing, so resume can request it again.
    /// </summary>
    private bool mBannerRecoverNeed = false;

    /// <summary>
    /// Pending banner re-show polled by Update, with its request time in realtime seconds.
    /// </summary>
    private bool mBannerRequest = false;
    private float mBannerRequestTime = 0.0f;

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // Must be read before CloseBanner runs, because CloseBanner resets IsBannered to
            // false.
            mBannerRecoverNeed = IsBannered;
            // Cancels any recovery still pending from an earlier resume.
            mBannerRequest = false;

            CloseBanner();
            NoahUnity.Noah.Instance.Suspend();
            IsConnected = false;
            IsConnecting = false;
            mOnceConnectSucceeded = false;
        }
        else
        {
            NoahUnity.Noah.Instance.Resume();
            if (JALTARONoahHandler.AutoReconnect)
            {
                // Connect(false) only starts when neither IsConnected nor IsConnecting is set, and
                // the pause branch has just cleared both.
                Connect(false);
                if (mBannerRecoverNeed)
                {
                    log("Banner Recover");
                    mBannerRequest = true;
                    mBannerRequestTime = Time.realtimeSinceStartup;
                }
            }
        }
    }

    /// <summary>
    /// Polls banner recovery each frame. The banner is shown once IsConnected and IsGuided are both
    /// true, which OnConnect and OnGUID set on PROGRESS results; otherwise the request is dropped
    /// after 3 realtime seconds. Example: requested at 100.0s and still not guided at 103.1s gives
    /// 3.1 &gt; 3.0, so it times out.
    /// </summary>
    void Update()
    {
        if (mBannerRequest)
        {
            // The debug trace is written only every fifth frame, to limit log volume.
            if (Time.frameCount % 5 == 0)
            {
                dbg("Bannaer Recover REQUEST ::: " + mBannerRequestTime + " connected:" + IsConnected + " guided: " + IsGuided);
            }
            if (IsConnected && IsGuided)
            {
                ShowBanner();
                mBannerRequest = false;
            }
            else if (Time.realtimeSinceStartup - mBannerRequestTime > 3.0f)
            {
                log("Bannaer Recover TIMEOUT ::: " + mBannerRequestTime + " connected:" + IsConnected + " guided: " + IsGuided);
                mBannerRequest = false;
            }
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Builds the player ID by joining the network HiveId, the UUID, the device unique identifier
    /// and the OpenUDID with hyphens, e.g. "A-B-C-D". OnConnect registers it via SetGUID, and
    /// OpenOffer passes it to the offer wall.
    /// </summary>
    public string GetPlayerGUID()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(SingletonMonoBehaviour<Network>.Instance.HiveId);
        sb.Append("-");
        sb.Append(SingletonMonoBehaviour<Network>.Instance.UUID);
        sb.Append("-");
        sb.Append(SystemInfo.deviceUniqueIdentifier);
        sb.Append("-");
        sb.Append(JALTAROUnity.getOpenUDID());
        log("PLAYER ::: " + sb.ToString());
        return sb.ToString();
    }

    /// <summary>
    /// These flags are queried from the SDK on every read rather than cached. ShowBanner,
    /// ShowRewardNotice and OpenOffer check them before showing anything.
    /// </summary>
    public override bool BannerEnabled
    {
        get
        {
            return NoahUnity.Noah.Instance.GetBannerFlag();
        }
    }

    public override bool RewardEnabled
    {
        get
        {
            return NoahUnity.Noah.Instance.GetRewardFlag();
        }
    }

    public override bool OfferEnabled
    {
        get
        {
            return NoahUnity.Noah.Instance.GetOfferFlag();
        }
    }

    /// <summary>
    /// Returns true unconditionally.
    /// </summary>
    public override bool AdIdEnabled
    {
        get
        {
            bool ret = false;
            ret = true;
            return ret;
        }
    }

    /// <summary>
    /// Convenience overload for a non-forced connection.
    /// </summary>
    public void Connect()
    {
        Connect(false);
    }

    #endregion

    #region JALTARONoahHandlerBase Implemented Methods

    /// <summary>
    /// Starts a connection whose outcome arrives later in OnConnect, which clears IsConnecting.
    /// Forced mode closes an established session and reconnects even while an earlier attempt is
    /// pending. Non-forced mode only logs when already connected or connecting. IsConnecting is set
    /// before the SDK call, so a second non-forced call made before the callback is ignored.
    /// </summary>
    public override void Connect(bool force)
    {
        dbg("Connect");
        if (!NoahEnabled)
        {
            log("DISABLED @ Connect");
            IsConnecting = false;
            IsConnected = false;
            return;
        }
        if (force)
        {
            if (IsConnected)
            {
                Close();
            }
            IsConnecting = true;
            // The secret key is masked in the debug trace.
            dbg("consumer_key=[" + JALTARONoahHandler.consumer_key + "]  secret_key=[***]  action_id=[" + JALTARONoahHandler.action_id + "]");
            if (string.IsNullOrEmpty(JALTARONoahHandler.action_id))
            {
                NoahUnity.Noah.Instance.Connect(JALTARONoahHandler.consumer_key, JALTARONoahHandler.secret_key);
            }
            else
            {
                NoahUnity.Noah.Instance.Connect(JALTARONoahHandler.consumer_key, JALTARONoahHandler.secret_key, JALTARONoahHandler.action_id);
            }
        }
        else if (!IsConnected && !IsConnecting)
        {
            IsConnecting = true;
            dbg("consumer_key=[" + JALTARONoahHandler.consumer_key + "]  secret_key=[***]  action_id=[" + JALTARONoahHandler.action_id + "]");
            if (string.IsNullOrEmpty(JALTARONoahHandler.action_id))
            {
                NoahUnity.Noah.Instance.Connect(JALTARONoahHandler.consumer_key, JALTARONoahHandler.secret_key);
            }
            else
            {
                NoahUnity.Noah.Instance.Connect(JALTARONoahHandler.consumer_key, JALTARONoahHandler.secret_key, JALTARONoahHandler.action_id);
            }
        }
        else
        {
            log("ALREADY CONNECTED.");
        }
    }

    /// <summary>
    /// Closes the SDK session and resets connection flags, including mOnceConnectSucceeded. When
    /// disabled, only the flags are reset.
    /// </summary>
    public override void Close()
    {
        dbg("Close");
        if (!NoahEnabled)
        {
            log("DISABLED @ Close");
            IsConnected = false;
            IsConnecting = false;
            mOnceConnectSucceeded = false;
            return;
        }
        NoahUnity.Noah.Instance.Close();
        IsConnected = false;
        IsConnecting = false;
        mOnceConnectSucceeded = false;
    }

    /// <summary>
    /// Returns true only when a banner request was sent. IsBannered is settled later by
    /// OnBannerView, which also clears IsBannering. The banner uses the 320x100 size at x 0, y 0
    /// with a random effect.
    /// </summary>
    public override bool ShowBanner()
    {
        dbg("ShowBanner");
        if (!NoahEnabled)
        {
            log("DISABLED @ ShowBanner");
            IsBannering = false;
            IsBannered = false;
            return false;
        }
        if (BannerEnabled)
        {
            IsBannering = true;
            NoahUnity.Noah.BannerSize iPhoneWideSize = NoahUnity.Noah.BannerSize.IPHONE_320x100_SIZE;
            Vector2 size = NoahUnity.Noah.Instance.GetBannerSize(iPhoneWideSize);
            float posY = 0.0f;
            NoahUnity.Noah.Instance.SetBannerEffect(NoahUnity.Noah.BannerEffect.RANDOM);
            NoahUnity.Noah.Instance.ShowBannerView(iPhoneWideSize, 0, posY);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Closes at once and clears both banner flags without waiting for a callback.
    /// </summary>
    public override void CloseBanner()
    {
        dbg("CloseBanner");
        if (!NoahEnabled)
        {
            log("DISABLED @ CloseBanner");
            IsBannering = false;
            IsBannered = false;
            return;
        }
        NoahUnity.Noah.Instance.CloseBanner();
        IsBannering = false;
        IsBannered = false;
    }

    /// <summary>
    /// Asks the SDK how many rewards are pending. The reward view opens only when rewards are
    /// enabled and the count is above zero; a count of 0 returns false and leaves IsRewarding
    /// untouched. OnRewardView later clears IsRewarding.
    /// </summary>
    public override bool ShowRewardNotice()
    {
        dbg("ShowRewardNotice");
        if (!NoahEnabled)
        {
            log("DISABLED @ ShowBanner");
            IsRewarding = false;
            IsRewarded = false;
            return false;
        }
        int rewardNum = 0;
        rewardNum = NoahUnity.Noah.Instance.GetRewardNum();
        log("ShowRewardNotice ::: " + rewardNum);
        if (RewardEnabled && rewardNum > 0)
        {
            IsRewarding = true;
            NoahUnity.Noah.Instance.SetRewardEffect(NoahUnity.Noah.RewardEffect.DEFAULT);
            NoahUnity.Noah.Instance.GetRewardView(0, 0);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Opens the portrait offer wall using the ID from GetPlayerGUID. OnOffer later settles
    /// IsOffered and clears IsOffering.
    /// </summary>
    public override bool OpenOffer()
    {
        dbg("OpenOffer");
        if (!NoahEnabled)
        {
            log("DISABLED @ OpenOffer");
            IsOffering = false;
            IsOffered = false;
            return false;
        }
        if (OfferEnabled)
        {
            IsOffering = true;
            NoahUnity.Noah.Orientation orientation = NoahUnity.Noah.Orientation.PORTRAIT;
            NoahUnity.Noah.Instance.Offer(GetPlayerGUID(), orientation);

            return true;
        }
        return false;
    }

    /// <summary>
    /// Like CloseBanner, clears both offer flags immediately rather than in a callback.
    /// </summary>
    public override void CloseOffer()
    {
        dbg("CloseOffer");
        if (!NoahEnabled)
        {
            log("DISABLED @ CloseOffer");
            IsOffering = false;
            IsOffered = false;
            return;
        }
        NoahUnity.Noah.Instance.CloseOffer();
        IsOffering = false;
        IsOffered = false;
    }

    #region NoahEventDelegateRegion

    /// <summary>
    /// Overload without a handler name; the log line then begins with " result =".
    /// </summary>
    private NoahUnity.Noah.ResultState ToResultState(string result)
    {
        return ToResultState(result, string.Empty);
    }
    /// <summary>
    /// Parses the callback's result field as an integer and maps it through
    /// NoahUnity.Noah.ConvertResultState. A non-numeric string makes int.Parse throw
    /// FormatException, which propagates into the calling callback.
    /// </summary>
    private NoahUnity.Noah.ResultState ToResultState(string result, string handlerName)
    {
        NoahUnity.Noah.ResultState retWork = NoahUnity.Noah.ConvertResultState(int.Parse(result));
        log(handlerName + " result = " + retWork);
        return retWork;
    }

    public override void On15minutes()
    {
    }
    /// <summary>
    /// The SDK callbacks share one pattern: decode the JSON argument into a Hashtable, return early
    /// if it is not an object, then read and map the result string. A missing key makes the
    /// Hashtable indexer return null, and ToString then throws, so each callback needs the fields
    /// it reads to be present.
    /// </summary>
    public override void OnCommit(string arg)
    {
        dbg("OnCommit=" + arg);
        Hashtable jsonData = NewJSON.JsonDecode(arg) as Hashtable;
        if (jsonData == null)
        {
            return;
        }
        string result = jsonData["result"].ToString();
        string actionID = jsonData["action_id"].ToString();
        NoahUnity.Noah.ResultState state = ToResultState(result, "OnCommit");
        switch (state)
        {
            case NoahUnity.Noah.ResultState.SUCCESS:
                break;
            case NoahUnity.Noah.ResultState.OK:
                break;
            case NoahUnity.Noah.ResultState.PROGRESS:
                break;
            case NoahUnity.Noah.ResultState.FAILURE:
                break;
        }
    }
    /// <summary>
    /// Settles the connect attempt. Only a PROGRESS result marks the session connected and records
    /// mOnceConnectSucceeded; SUCCESS and OK set IsConnected false, and other states leave it as it
    /// was. IsGuided is reset because a fresh GUID is registered right after, and OnGUID sets it
    /// again. Undecodable input clears both connection flags.
    /// </summary>
    public override void OnConnect(string arg)
    {
        log("OnConnect=" + arg);
        Hashtable jsonData = NewJSON.JsonDecode(arg) as Hashtable;
        if (jsonData == null)
        {
            IsConnected = false;
            IsConnecting = false;
            return;
        }
        string result = jsonData["result"].ToString();
        NoahUnity.Noah.ResultState state = ToResultState(result, "OnConnect");
        switch (state)
        {
            case NoahUnity.Noah.ResultState.SUCCESS:
                IsConnected = false;
                break;
            case NoahUnity.Noah.ResultState.OK:
                IsConnected = false;
                break;
            case NoahUnity.Noah.ResultState.PROGRESS:
                mOnceConnectSucceeded = true;
                IsConnected = true;
                break;
        }
        IsConnecting = false;
        IsGuided = false;

        // GUIDの更新
        NoahUnity.Noah.Instance.SetGUID(GetPlayerGUID());
    }
    /// <summary>
    /// Reads only the result field.
    /// </summary>
    public override void OnDelete(string arg)
    {
        dbg("OnDelete=" + arg);
        Hashtable jsonData = NewJSON.JsonDecode(arg) as Hashtable;
        if (jsonData == null)
        {
            return;
        }
        string result = jsonData["result"].ToString();
        NoahUnity.Noah.ResultState state = ToResultState(result, "OnDelete");
        switch (state)
        {
            case NoahUnity.Noah.ResultState.SUCCESS:
                break;
            case NoahUnity.Noah.ResultState.OK:
                break;
            case NoahUnity.Noah.ResultState.PROGRESS:
                break;
        }
    }
    /// <summary>
    /// Needs both the result and point fields present.
    /// </summary>
    public override void OnGetPoint(string arg)
    {
        dbg("OnGetPoint=" + arg);
        Hashtable jsonData = NewJSON.JsonDecode(arg) as Hashtable;
        if (jsonData == null)
        {
            return;
        }
        string result = jsonData["result"].ToString();
        string point = jsonData["point"].ToString();
        NoahUnity.Noah.ResultState state = ToResultState(result, "OnGetPoint");
        switch (state)
        {
            case NoahUnity.Noah.ResultState.SUCCESS:
                break;
            case NoahUnity.Noah.ResultState.OK:
                break;
            case NoahUnity.Noah.ResultState.PROGRESS:
                break;
        }
    }
    /// <summary>
    /// IsGuided becomes true only for PROGRESS. Together with IsConnected, it gates the banner
    /// re-show in Update.
    /// </summary>
    public override void OnGUID(string arg)
    {
        dbg("OnGUID=" + arg);
        Hashtable jsonData = NewJSON.JsonDecode(arg) as Hashtable;
        if (jsonData == null)
        {
            return;
        }
        string result = jsonData["result"].ToString();
        NoahUnity.Noah.ResultState state = ToResultState(result, "OnGUID");
        switch (state)
        {
            case NoahUnity.Noah.ResultState.SUCCESS:
                IsGuided = false;
                break;
            case NoahUnity.Noah.ResultState.OK:
                IsGuided = false;
                break;
            case NoahUnity.Noah.ResultState.PROGRESS:
                IsGuided = true;
                break;
        }
    }
    /// <summary>
    /// Needs both the result and goods_count fields present.
    /// </summary>
    public override void OnPurchased(string arg)
    {
        dbg("OnPurchased=" + arg);
        Hashtable jsonData = NewJSON.JsonDecode(arg) as Hashtable;
        if (jsonData == null)
        {
            return;
        }
        string result = jsonData["result"].ToString();
        string goods_count = jsonData["goods_count"].ToString();
        NoahUnity.Noah.ResultState state = ToResultState(result, "OnPurchased");
        switch (state)
        {
            case NoahUnity.Noah.ResultState.SUCCESS:
                break;
            case NoahUnity.Noah.ResultState.OK:
                break;
            case NoahUnity.Noah.ResultState.PROGRESS:
                break;
        }
    }
    /// <summary>
    /// Needs both the result and point fields present.
    /// </summary>
    public override void OnUsedPoint(string arg)
    {
        dbg("OnUsedPoint=" + arg);
        Hashtable jsonData = NewJSON.JsonDecode(arg) as Hashtable;
        if (jsonData == null)
        {
            return;
        }
        string result = jsonData["result"].ToString();
        string point = jsonData["point"].ToString();
        NoahUnity.Noah.ResultState state = ToResultState(result, "OnUsedPoint");
        switch (state)
        {
            case NoahUnity.Noah.ResultState.SUCCESS:
                break;
            case NoahUnity.Noah.ResultState.OK:
                break;
            case NoahUnity.Noah.ResultState.PROGRESS:
                break;
        }
    }
    /// <summary>
    /// Settles a banner request. PROGRESS, CANCEL and UPDATE count as shown; OK and NO_DATA count
    /// as not shown; SUCCESS counts as shown and also clears IsConnected. IsBannering is cleared
    /// after any parsed result, and both flags are cleared when the argument is not a JSON object.
    /// </summary>
    public override void OnBannerView(string arg)
    {
        dbg("OnBannerView=" + arg);
        Hashtable jsonData = NewJSON.JsonDecode(arg) as Hashtable;
        if (jsonData == null)
        {
            IsBannered = false;
            IsBannering = false;
            return;
        }
        string result = jsonData["result"].ToString();
        NoahUnity.Noah.ResultState state = ToResultState(result, "OnBannerView");
        switch (state)
        {
            case NoahUnity.Noah.ResultState.SUCCESS:
                IsConnected = false;
                IsBannered = true;
                break;
            case NoahUnity.Noah.ResultState.OK:
                IsBannered = false;
                break;
            case NoahUnity.Noah.ResultState.PROGRESS:
                IsBannered = true;
                break;
            case NoahUnity.Noah.ResultState.CANCEL:
                IsBannered = true;
                break;
            case NoahUnity.Noah.ResultState.NO_DATA:
                IsBannered = false;
                break;
            case NoahUnity.Noah.ResultState.UPDATE:
                IsBannered = true;
                break;
        }
        IsBannering = false;
    }
    /// <summary>
    /// Reads only the result field.
    /// </summary>
    public override void OnReview(string arg)
    {
        dbg("OnReview=" + arg);
        Hashtable jsonData = NewJSON.JsonDecode(arg) as Hashtable;
        if (jsonData == null)
        {
            return;
        }
        string result = jsonData["result"].ToString();
        NoahUnity.Noah.ResultState state = ToResultState(result, "OnReview");
        switch (state)
        {
            case NoahUnity.Noah.ResultState.SUCCESS:
                break;
            case NoahUnity.Noah.ResultState.OK:
                break;
            case NoahUnity.Noah.ResultState.PROGRESS:
                break;
            case NoahUnity.Noah.ResultState.CANCEL:
                break;
            case NoahUnity.Noah.ResultState.NO_DATA:
                break;
        }
    }
    /// <summary>
    /// Only PROGRESS marks a reward as shown, and SUCCESS also clears IsConnected. IsRewarding is
    /// cleared after any parsed result, and both flags are cleared when decoding fails.
    /// </summary>
    public override void OnRewardView(string arg)
    {
        dbg("OnRewardView=" + arg);
        Hashtable jsonData = NewJSON.JsonDecode(arg) as Hashtable;
        if (jsonData == null)
        {
            IsRewarded = false;
            IsRewarding = false;
            return;
        }
        string result = jsonData["result"].ToString();
        NoahUnity.Noah.ResultState state = ToResultState(result, "OnRewardView");
        switch (state)
        {
            case NoahUnity.Noah.ResultState.SUCCESS:
                IsConnected = false;
                IsRewarded = false;
                break;
            case NoahUnity.Noah.ResultState.OK:
                IsRewarded = false;
                break;
            case NoahUnity.Noah.ResultState.PROGRESS:
                IsRewarded = true;
                break;
        }
        IsRewarding = false;
    }
    /// <summary>
    /// PROGRESS marks the offer as shown, while NO_DATA and SUCCESS mark it as not shown, with
    /// SUCCESS also clearing IsConnected. Other results leave IsOffered unchanged, but IsOffering
    /// is always cleared once parsed.
    /// </summary>
    public override void OnOffer(string arg)
    {
        dbg("OnOffer=" + arg);
        Hashtable jsonData = NewJSON.JsonDecode(arg) as Hashtable;
        if (jsonData == null)
        {
            IsOffered = false;
            IsOffering = false;
            return;
        }
        string result = jsonData["result"].ToString();
        NoahUnity.Noah.ResultState state = ToResultState(result, "OnOffer");
        switch (state)
        {
            case NoahUnity.Noah.ResultState.SUCCESS:
                IsConnected = false;
                IsOffered = false;
                break;
            case NoahUnity.Noah.ResultState.PROGRESS:
                IsOffered = true;
                break;
            case NoahUnity.Noah.ResultState.NO_DATA:
                IsOffered = false;
                break;
        }
        IsOffering = false;
    }
    /// <summary>
    /// Reads only the result field.
    /// </summary>
    public override void OnShop(string arg)
    {
        dbg("OnShop=" + arg);
        Hashtable jsonData = NewJSON.JsonDecode(arg) as Hashtable;
        if (jsonData == null)
        {
            return;
        }
        string result = jsonData["result"].ToString();
        NoahUnity.Noah.ResultState state = ToResultState(result, "OnShop");
        switch (state)
        {
            case NoahUnity.Noah.ResultState.PROGRESS:
                break;
            case NoahUnity.Noah.ResultState.NO_DATA:
                break;
        }
    }
    #endregion

    public override void NoahBannerWallViewControllerDidFnish(string arg)
    {
    }

    public void NoahOfferViewControllerDidDisappear(string arg)
    {
    }
    #endregion

}
