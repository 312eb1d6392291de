/*
 * Keeps one handler per social channel (Facebook, LINE, Twitter, Instagram, SMS, mail) in a
 * dictionary keyed by SNS, and passes the Unity lifecycle on to each of them. Awake fills the
 * dictionary through Init. Unity's Start and Update messages and pause events go to every handler,
 * OnDestroy stops them, and application quit terminates and clears them. Other code reaches a
 * handler through the static Instance and the indexer, which hands back a BIJSNSNone object for
 * any kind that is not registered.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ゲームで使用する「フェイスブック、ライン、ツイッター」関連の操作を請け負うマネージャ
/// </summary>
public class SocialManager : MonoBehaviour
{
    private static object mInstanceLock = new object();
    private static SocialManager mInstance = null;		// インスタンス
    /// <summary>
    /// インスタンス取得
    /// </summary>
    public static SocialManager Instance
    {
        get
        {
            // The lock guards the lazy lookup. The component is taken from the scene object named
            // "Network" and cached, so that object must carry this component.
            lock (mInstanceLock)
            {
                if (mInstance == null)
                {
                    GameObject gameObject = GameObject.Find("Network");
                    mInstance = (SocialManager)gameObject.GetComponent(typeof(SocialManager));
                }

                return mInstance;
            }
        }
    }
    /// <summary>
    /// ソーシャルネットワークのAPIクラスいれーる
    /// </summary>
    private Dictionary<SNS, BIJSNS> mSNS = new Dictionary<SNS, BIJSNS>();

    /// <summary>
    /// 生成時
    /// </summary>
    private void Awake()
    {
        // Awake runs before any Start, so the handlers exist and are initialized before the Start
        // that is passed on below.
        Init(gameObject, this);
    }

    /// <summary>
    /// 破棄時
    /// </summary>
    private void OnDestroy()
    {
        // Destroying the component only stops the handlers; they stay in the dictionary and are
        // not terminated here.
        Stop();
    }

    /// <summary>
    /// アプリ終了時
    /// </summary>
    private void OnApplicationQuit()
    {
        // On quit every handler is terminated and the dictionary is emptied.
        Term();
    }

    /// <summary>
    /// アプリポーズ時
    /// </summary>
    /// <param name="pauseStatus">Pause status.</param>
    private void OnApplicationPause(bool pauseStatus)
    {
        // True means the app is going into the background, so handlers are suspended; false
        // resumes them.
        if (pauseStatus)
        {
            // ポーズ
            OnSuspned();
        }
        else
        {
            // 再開
            OnResume();
        }

    }

    /// <summary>
    /// かず
    /// </summary>
    public int Count { get { return mSNS.Count; } }

    /// <summary>
    /// ソーシャルネットワークにアクセスする窓口
    /// </summary>
    /// <param name="_kind">Kind.</param>
    public BIJSNS this[SNS _kind]
    {
        get
        {
            BIJSNS ret = null;
            // A registered kind returns its handler; a missing kind yields a new BIJSNSNone on
            // each call, so callers get an object rather than null.
            if (mSNS.TryGetValue(_kind, out ret) || ret != null)
            {
                return ret;
            }
            return new BIJSNSNone();
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(GameObject go, MonoBehaviour mb)
    {
        var stopwatch = Time.realtimeSinceStartup;
        // Term runs first so a repeated Init terminates the existing handlers before they are
        // replaced.
        Term();

        mSNS[SNS.Facebook] = new BIJSNSFacebook();
        mSNS[SNS.LINE] = new BIJSNSLINE();
        mSNS[SNS.Twitter] = new BIJSNSTwitter();

        //Instagram
        mSNS[SNS.Instagram] = new BIJSNSInstagram();

        //SMS, mail
        mSNS[SNS.SMS] = new BIJSNSSMS();
        mSNS[SNS.Mail] = new BIJSNSMail();

        foreach (KeyValuePair<SNS, BIJSNS> p in mSNS)
        {
            BIJSNS s = p.Value as BIJSNS;
            // Null entries are skipped; the same guard repeats in every loop below.
            if (s == null)
            {
                continue;
            }

            s.Init(go, mb);
        }

        // Elapsed real seconds since the start of Init, logged with three decimals.
        var elapsed = Time.realtimeSinceStartup - stopwatch;
        JALTAROLog.I("Init" + elapsed.ToString("0.000") + " sec.");
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    public void OnSetup()
    {
        // Setup amounts to resuming every registered handler.
        OnResume();
    }

    /// <summary>
    /// 終了ﾂｫぽりﾝｺ
    /// </summary>
    public void Term()
    {
        foreach (KeyValuePair<SNS, BIJSNS> p in mSNS)
        {
            BIJSNS s = p.Value as BIJSNS;
            if (s == null)
            {
                continue;
            }

            s.Term();
        }
        // After clearing, Count is 0 and the indexer returns BIJSNSNone for every kind until Init
        // runs again.
        mSNS.Clear();
    }

    /// <summary>
    /// ｱｯﾌﾟﾃﾞｰﾄつるつる
    /// </summary>
    public void Update()
    {
        // As a public Update on a MonoBehaviour, Unity calls this every frame, so each handler is
        // updated once per frame.
        foreach (KeyValuePair<SNS, BIJSNS> p in mSNS)
        {
            BIJSNS s = p.Value as BIJSNS;
            if (s == null)
            {
                continue;
            }

            s.Update();
        }
    }

    /// <summary>
    /// 何かしらの通信中であるか
    /// </summary>
    public bool IsNetworking
    {
        get
        {
            // Returns true as soon as any handler reports traffic; an empty dictionary gives
            // false.
            foreach (KeyValuePair<SNS, BIJSNS> p in mSNS)
            {
                BIJSNS s = p.Value as BIJSNS;
                if (s == null)
                {
                    continue;
                }
                if (s.IsNetworking)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// はじめ
    /// </summary>
    public void Start()
    {
        // Unity calls this once before the first Update, after Awake has filled the dictionary.
        foreach (KeyValuePair<SNS, BIJSNS> p in mSNS)
        {
            BIJSNS s = p.Value as BIJSNS;
            if (s == null)
            {
                continue;
            }

            s.Start();
        }
    }

    /// <summary>
    /// あぼーん
    /// </summary>
    public void Stop()
    {
        foreach (KeyValuePair<SNS, BIJSNS> p in mSNS)
        {
            BIJSNS s = p.Value as BIJSNS;
            if (s == null)
            {
                continue;
            }

            s.Stop();
        }
    }

    /// <summary>
    /// 再開する
    /// </summary>
    public void OnResume()
    {
        foreach (KeyValuePair<SNS, BIJSNS> p in mSNS)
        {
            BIJSNS s = p.Value as BIJSNS;
            if (s == null)
            {
                continue;
            }
            s.OnResume();
        }
    }

    /// <summary>
    /// いったん中断する
    /// </summary>
    public void OnSuspned()
    {
        foreach (KeyValuePair<SNS, BIJSNS> p in mSNS)
        {
            BIJSNS s = p.Value as BIJSNS;
            if (s == null)
            {
                continue;
            }
            s.OnSuspned();
        }
    }
}
