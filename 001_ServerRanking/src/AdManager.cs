/*
 * Fetches advertising information through an asynchronous native call and hands the result to a
 * caller on a later Unity frame. AcquireAdvertisingInfo stores the caller's callback, sets mAdInfo
 * to a placeholder and starts the request. OnAcquireAdvertisingInfo receives the JSON result,
 * stores it and clears mAcquiring. Update then invokes the stored callback and clears it, so only
 * one request can be pending. mAcquiringLock guards mAdInfo between the result handler and readers
 * such as AdvertisingID and AdvertisingIDState.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class AdManager : SingletonMonoBehaviour<MonoBehaviour>
{
    /// <summary>
    /// Base point for time(), which returns milliseconds since this instant. Adding 0.5 before the
    /// cast rounds to the nearest value: 1234.6 ms becomes 1235.
    /// </summary>
    private static readonly DateTime _BASE_TIME = new DateTime(1970, 1, 1);
    private static object mInstanceLock = new object();
    private static AdManager mInstance = null;

    private AdInfo mAdInfo;
    private volatile bool mAcquiring;
    private volatile Action<AdInfo> mCallback;
    private readonly object mAcquiringLock = new object();

    public AdManager()
    {
    }

    private static long time()
    {
        return (long)((DateTime.Now.ToUniversalTime() - _BASE_TIME).TotalMilliseconds + 0.5);
    }

    /// <summary>
    /// Calls to log are compiled out unless _LOG is defined. Any exception raised while formatting
    /// or writing the message is swallowed.
    /// </summary>
    [Conditional("_LOG")]
    private static void log(string msg)
    {
        try
        {
            long now = time();
            JALTAROLog.I(string.Format("@@@ AdManager({0}): {1}", now, msg));
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Calls to dbg are kept when either _LOG or _DEBUG is defined.
    /// </summary>
    [Conditional("_LOG")]
    [Conditional("_DEBUG")]
    private static void dbg(string msg)
    {
        try
        {
            long now = time();
            JALTAROLog.I(string.Format("@@@ AdManager({0}): {1}", now, msg));
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// The first access requires a GameObject named "AdManager" with this component to exist in the
    /// scene. The result is then cached under the lock.
    /// </summary>
    public static new AdManager Instance
    {
        get
        {
            lock (mInstanceLock)
            {
                if (mInstance == null)
                {
                    GameObject go = GameObject.Find("AdManager");
                    mInstance = go.GetComponent(typeof(AdManager)) as AdManager;
                }
                return mInstance;
            }
        }
    }

    /// <summary>
    /// Keeps the first instance registered. A later duplicate destroys its own GameObject, so only
    /// one instance survives scene loads.
    /// </summary>
    protected override void Awake()
    {
        lock (mInstanceLock)
        {
            if (mInstance != null && mInstance != this)
            {
                UnityEngine.Object.Destroy(gameObject);
                return;
            }
            mInstance = this;
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// When a request could not start, mAcquiring is already false, so the callback fires on the
    /// next frame with the placeholder info.
    /// </summary>
    private void Update()
    {
        if (!mAcquiring && mCallback != null)
        {
            mCallback(mAdInfo);
            mCallback = null;
        }
    }

    public bool IsAcquiring
    {
        get
        {
            return mAcquiring;
        }
    }

    public bool AcquireAdvertisingInfo(Action<AdInfo> callback)
    {
        try
        {
            // A callback that has not been delivered yet blocks a new request, and the method
            // returns false without touching state.
            if (mCallback != null)
            {
                return false;
            }
            lock (mAcquiringLock)
            {
                mAcquiring = true;
                // Readers see this empty placeholder until a result arrives.
                mAdInfo = new AdInfo(string.Empty, false);
                mCallback = callback;
                bool started = JALTAROUnity.getAdvertisingInfoAsync(gameObject);
                if (!started)
                {
                    mAcquiring = false;
                }
                return started;
            }
        }
        catch (Exception e)
        {
            JALTAROLog.W("AcquireAdvertisingInfo failed.", e);
        }
        return false;
    }

    /// <summary>
    /// A null or empty result keeps the placeholder. A parse failure replaces it with a default
    /// AdInfo. In every case mAcquiring is cleared, which lets Update deliver the callback.
    /// </summary>
    public void OnAcquireAdvertisingInfo(string result)
    {
        if (!string.IsNullOrEmpty(result))
        {
            try
            {
                lock (mAcquiringLock)
                {
                    mAdInfo = new MiniJSONSerializer((Dictionary<Type, IMiniJSONConverter>)null).Deserialize<AdInfo>(result);
                }
            }
            catch (Exception e)
            {
                JALTAROLog.W("OnAcquireAdvertisingInfo failed.", e);
                mAdInfo = new AdInfo();
            }
        }
        mAcquiring = false;
    }

    public AdInfo GetAdvertisingInfo()
    {
        lock (mAcquiringLock)
        {
            return mAdInfo;
        }
    }

    /// <summary>
    /// Returns an empty string when there is no info, when Id is empty, or when Enabled is false.
    /// </summary>
    public string AdvertisingID
    {
        get
        {
            AdInfo info = GetAdvertisingInfo();
            if (info == null || string.IsNullOrEmpty(info.Id))
            {
                return string.Empty;
            }
            if (!info.Enabled)
            {
                return string.Empty;
            }
            return info.Id;
        }
    }

    /// <summary>
    /// Enabled is checked before Id, so a disabled entry yields 3 even when its Id is empty. Null
    /// info or an empty Id yields 1, and an enabled entry with an Id yields 2.
    /// </summary>
    public int AdvertisingIDState
    {
        get
        {
            AdInfo info = GetAdvertisingInfo();
            if (info == null)
            {
                return 1;
            }
            if (!info.Enabled)
            {
                return 3;
            }
            if (string.IsNullOrEmpty(info.Id))
            {
                return 1;
            }
            return 2;
        }
    }
}
