/*
 * A lazily created singleton component that survives scene changes, plus static helpers for
 * destroying objects, starting scene loads and opening URLs. Instance builds a new "JALTARO"
 * GameObject when none is registered, and Awake keeps only the first instance while destroying the
 * GameObject of any later one. The surviving instance records the screen size in ScreenRect and
 * caps the frame rate at 30. LoadLevel creates a persistent loader object of the requested
 * JALTAROLoading type and starts it.
 */
using UnityEngine;
using System;

public class JALTARO : MonoBehaviour
{
#region シングルトン System.
    private static object mInstanceLock = new object();

    private static JALTARO mInstance;

    public static JALTARO Instance
    {
        get
        {
            lock (mInstanceLock)
            {
                if (mInstance == null)
                {
                    GameObject singletonObj = new GameObject("JALTARO");
                    // AddComponent runs Awake at once on this thread, and the lock is re-entrant,
                    // so Awake already registers this object and marks it persistent before this
                    // assignment stores it again.
                    mInstance = singletonObj.AddComponent<JALTARO>();
                }

                return mInstance;
            }
        }
    }

    public virtual void Awake()
    {
        // インスタンス済みなら、自身のGameObjectを削除
        lock (mInstanceLock)
        {
            // A second JALTARO, such as one placed in a later scene, destroys its own GameObject so
            // only the first one survives.
            if (mInstance != null)
            {
                Destroy(gameObject);
                return;
            }
            else
            {
                mInstance = this;
                DontDestroyOnLoad(gameObject);
            }
        }
        // ScreenRect is read once here, so later resolution changes are not reflected in it.
        ScreenRect = new Rect(0, 0, Screen.width, Screen.height);
        JALTAROLog.I("Screen: " + ScreenRect);
        Application.targetFrameRate = 30;
    }
#endregion

    public static void SafeDestroy(UnityEngine.Object obj)
    {
        if (obj != null)
        {
            // In the editor, even during play mode, objects are destroyed immediately, while
            // builds use Unity's deferred Destroy.
            if (Application.isEditor)
            {
                DestroyImmediate(obj);
            }
            else
            {
                Destroy(obj);
            }
        }
    }

    // シーン読み込み
    public static T LoadLevel<T>(string name) where T : JALTAROLoading
    {
        return LoadLevel<T>(name, false, null);
    }

    public static T LoadLevel<T>(string name, bool forceUnload, object userData) where T : JALTAROLoading
    {

        float funcTime = Time.realtimeSinceStartup;

        // A null or empty scene name returns null without creating any loader object.
        if(string.IsNullOrEmpty(name)) { return null; }

        // ------------------------
        // GameObject
        // ------------------------
        var newobj = new GameObject("_Loading");
        newobj.transform.localPosition = Vector3.zero;
        newobj.transform.localScale = Vector3.one;
        newobj.transform.localRotation = Quaternion.identity;
        var loading = newobj.AddComponent<T>();
        loading.LoadScene = name;
        loading.UserData = userData;
        loading.ForceUnload = forceUnload;
        loading.Finished = false;

        // The loader's GameObject must outlive the scene change it starts.
        DontDestroyOnLoad(loading.gameObject);

        //--------
        // 読み込み
        //--------
        loading.LoadLevel();
        // diffTime covers only the time until loading.LoadLevel returns.
        float diffTime = Time.realtimeSinceStartup - funcTime;
        JALTAROLog.I("$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$ ::: LoadLevel ::: " + diffTime.ToString("0.000") + " sec.");
    
        return loading;
    }

#region Editor
    [UnityEngine.SerializeField]
    public string LoadingImage;
#endregion

    private GameObject mDeviceStats;

    public static Rect ScreenRect;

    public static void OpenURL(string url)
    {
        Application.OpenURL(url);
    }

    public static void StartTime() {}
    public static void EndTime() {}
}
