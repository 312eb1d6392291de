/*
 * Shows companion animations on screen, one at a time. The Start coroutine waits for the game to
 * boot, builds three sprite objects and picks the first companion's first motion. Update then runs
 * a state machine: it loads the chosen animation from the download folder through JALTAROSsUtil
 * with a texture resolver, hands it to the second and third sprites, and parks in MAIN_LOOP.
 * OnGUI, drawn only in MAIN_LOOP, moves mSelected and mSelectedMotion. Update sees that they
 * differ from the values ActivateAnim last stored, rebuilds the path and restarts at START. The
 * static Pack, COR and ABC methods step nested enumerators by hand and log each step.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

using UnityEngine;
using Debug = UnityEngine.Debug;

public class TestSsCompanion : MonoBehaviour
{
    /// <summary>
    /// Update handles one state per frame; the load and save callbacks move it out of the waiting
    /// states LOADING, SAVING and LOADING2.
    /// </summary>
    private enum STATE
    {
        INIT,
        START,
        LOAD,
        LOADING,
        LOADED,
        SAVE,
        SAVE_DELAYED,
        SAVING,
        SAVED,
        LOAD2,
        LOADING2,
        LOADED2,
        SAVE2,
        SAVING2,
        SAVED2,
        MAIN,
        MAIN_LOOP,
    }

    /// <summary>
    /// The first instance claims this slot; later copies remove themselves in Awake.
    /// </summary>
    private static TestSsCompanion instance = null;

    private STATE mState;
    private string mSelectedAnimPath;
    private string mOutputPath;
    private SsAnimation mSelectedAnim;
    private SsAnimation mSelectedAnim2;
    private int mResult;
    private SsSprite mSprite;
    private SsSprite mSprite2;
    private UISsSpriteP mSprite3;
    private bool isStartFinished;
    private bool mAutoPlay;
    private float mAutoTime;
    private int mSelected;
    private int mOldSelected;
    private int mSelectedMotion;
    private int mOldSelectedMotion;
    private JALTAROSsDefaultResolver mResolver;
    private Stopwatch mSW;
    private float mBaseTime;
    private float mWaitTime;
    /// <summary>
    /// Frame in which OnGUI last read keys; starting at -1 lets the first frame through.
    /// </summary>
    private int mKeyFrame = -1;

    void Awake()
    {
        // A second copy destroys only this component and returns before touching the static slot.
        if (instance != null)
        {
            Destroy(this);
            return;
        }

        instance = this;
        DontDestroyOnLoad(this);
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Read from GameMain on each access; ActivateAnim needs the list to be non-empty.
    /// </summary>
    public List<CompanionData> mCompanionData { get { return GameMain.Instance.mCompanionData; } }

    // Use this for initialization
    private IEnumerator Start()
    {
        // Polls once per frame until GameMain finishes booting, since mCompanionData comes from
        // it.
        while (GameMain.IsBootLoaded == false)
        {
            yield return 0;
        }

        JALTAROLog.Instance.LogLevel = JALTAROLog.Level.WARNING;

        mSelected = 0;
        mSelectedAnimPath = ActivateAnim();
        // For a path "Companion/abc_ssa", ChangeExtension appends ".anim", giving
        // persistentDataPath/Animation/Companion/abc_ssa.anim; LOAD2 later replaces this with a
        // path under the download folder.
        mOutputPath = Path.Combine(Application.persistentDataPath, "Animation/" + Path.ChangeExtension(mSelectedAnimPath, "anim"));
        GameObject o;

        o = new GameObject("Animation");
        o.transform.parent = gameObject.transform;
        o.layer = gameObject.layer;
        mSprite = o.AddComponent<SsSprite>();

        o = new GameObject("Animation2");
        o.transform.parent = gameObject.transform;
        o.layer = gameObject.layer;
        mSprite2 = o.AddComponent<SsSprite>();
        // Animation2 sits 1.5 × 80 = 120 units below its parent, with a scale of 0.01 × 100 = 1 on
        // each axis.
        float size_offset = 100f;
        float pos_offset = 80f;
        mSprite2.gameObject.transform.localPosition = new Vector3(0 * pos_offset, -1.5f * pos_offset, 0 * pos_offset);
        mSprite2.gameObject.transform.localScale = new Vector3(0.01f * size_offset, 0.01f * size_offset, 0.01f * size_offset);
        // The first two sprites are hidden, so the visible result comes from Animation3, a
        // UISsSpriteP set to play at start.
        NGUITools.SetActive(mSprite.gameObject, false);

        o = new GameObject("Animation3");
        o.transform.parent = gameObject.transform;
        o.transform.localPosition = Vector3.zero;
        o.transform.localScale = Vector3.one;
        o.transform.localRotation = Quaternion.identity;
        o.layer = gameObject.layer;
        mSprite3 = o.AddComponent<UISsSpriteP>();
        mSprite3.PlayAtStart = true;

        NGUITools.SetActive(mSprite2.gameObject, false);

        // Waits one more frame before Update may leave INIT.
        yield return 0;

        isStartFinished = true;
        yield break;
    }

    /// <summary>
    /// Wraps both indices, stores them as the last seen values, and returns the resource path of
    /// the chosen motion, or null when the companion has "NONE" for it.
    /// </summary>
    public string ActivateAnim()
    {
        var count = mCompanionData.Count;
        // Adding count wraps one step below zero: with 5 entries, -1 gives (5 - 1) % 5 = 4 and 5
        // gives 10 % 5 = 0. Only one step past either end is handled, and an empty list makes the
        // modulo throw.
        mSelected = (count + mSelected) % count;
        var companion = mCompanionData[mSelected];

        // Storing these means MAIN_LOOP sees no change until OnGUI moves an index again.
        mOldSelected = mSelected;

        var MAX = 9;

        // Nine motions: -1 wraps to 8 (stand) and 9 wraps to 0 (idle0); the default case maps
        // anything else to idle0.
        mSelectedMotion = (MAX + mSelectedMotion) % MAX;

        string name = "";
        switch (mSelectedMotion)
        {
            default:
            case 0:
                name = companion.idle0;
                break;
            case 1:
                name = companion.idle1;
                break;
            case 2:
                name = companion.idle2;
                break;
            case 3:
                name = companion.win;
                break;
            case 4:
                name = companion.lose;
                break;
            case 5:
                name = companion.hit;
                break;
            case 6:
                name = companion.hurry;
                break;
            case 7:
                name = companion.duck;
                break;
            case 8:
                name = companion.stand;
                break;
        }

        mOldSelectedMotion = mSelectedMotion;

        // A null result makes START skip loading and go straight to MAIN.
        if ("NONE".Equals(name))
        {
            return null;
        }

        // For example, a name "abc" becomes "Companion/abc_ssa".
        return "Companion/" + name + "_ssa";
    }

    /// <summary>
    /// Loads an SsAnimation from Resources and always reports result 0; if the asset is missing or
    /// of another type, the animation argument is null.
    /// </summary>
    private IEnumerator LoadResAsync(string path, JALTAROSs.Callback handler)
    {
        ResourceRequest _req = Resources.LoadAsync(path, typeof(SsAnimation));
        yield return _req;

        SsAnimation _animRes = _req.asset as SsAnimation;
        if (handler != null)
        {
            handler(0, path, _animRes);
        }
    }

    /// <summary>
    /// Each callback stores the loaded asset and moves Update out of its waiting state; only
    /// OnSaveFinish keeps the result code, which SAVED checks.
    /// </summary>
    private void OnLoadFinish(int result, string path, SsAnimation _animRes)
    {
        mSelectedAnim = _animRes;

        mState = STATE.LOADED;
    }

    private void OnSaveFinish(int result, string path, SsAnimation _animRes)
    {
        mResult = result;
        mSelectedAnim = _animRes;

        mState = STATE.SAVED;
    }

    private void OnLoad2Finish(int result, string path, SsAnimation _animRes)
    {
        mSelectedAnim2 = _animRes;

        mState = STATE.LOADED2;
    }

    private bool mIsUnloading;

    /// <summary>
    /// mIsUnloading stops a second request from starting while Resources.UnloadUnusedAssets is
    /// still running.
    /// </summary>
    private IEnumerator Unload()
    {
        if (mIsUnloading) yield break;

        mIsUnloading = true;

        yield return Resources.UnloadUnusedAssets();

        mIsUnloading = false;
    }



    // Update is called once per frame
    void Update()
    {
        switch (mState)
        {
            case STATE.INIT:
                if (isStartFinished)
                {
                    mState = STATE.START;
                }
                break;
            case STATE.START:
                mSprite.Pause();
                mSprite2.Pause();
                // START pauses both sprites before every reload, so they don't keep playing the
                // old animation.
                if (string.IsNullOrEmpty(mSelectedAnimPath))
                {
                    mState = STATE.MAIN;
                }
                else
                {
                    mState = STATE.LOAD2;
                }
                break;

            case STATE.LOAD:
                mSelectedAnim = null;
                mSW = Stopwatch.StartNew();
                if (string.IsNullOrEmpty(mSelectedAnimPath))
                {
                    mState = STATE.LOADED;
                }
                else
                {
                    JALTAROLog.I("STATE.LOAD = " + mSelectedAnimPath);
                    StartCoroutine(LoadResAsync("Animation/" + mSelectedAnimPath, OnLoadFinish));
                    mState = STATE.LOADING;
                }
                break;

            case STATE.LOADING:
                break;

            case STATE.LOADED:
                mState = STATE.LOAD2;
                break;

            case STATE.SAVE:
                if (mSelectedAnim == null)
                {
                    mState = STATE.MAIN;
                    break;
                }

                JALTAROLog.I("STATE.SAVE =" + mOutputPath);
                // Textures are looked up under Animation/Companion plus the root folder PathUtil
                // returns for the output path taken relative to that folder.
                string rootFolder = PathUtil.GetRootFolder(PathUtil.ToRelative(mOutputPath, Path.Combine(Application.persistentDataPath, "Animation/Companion")));
                string textureRoot = Path.Combine(Application.persistentDataPath, "Animation/Companion/" + rootFolder + "");

                mResolver = new JALTAROSsDefaultResolver(this, textureRoot);
                mState = STATE.SAVE_DELAYED;
                break;

            case STATE.SAVE_DELAYED:
                // Holds the save until mWaitTime seconds of real time have passed since mBaseTime.
                if ((Time.realtimeSinceStartup - mBaseTime) >= mWaitTime)
                {
                    StartCoroutine(JALTAROSsUtil.SaveAsync(mOutputPath, mSelectedAnim, OnSaveFinish, resolver: mResolver));
                    mState = STATE.SAVING;
                }
                break;

            case STATE.SAVING:
                break;

            case STATE.SAVED:
                // A zero result goes on to reload the file through LOAD2; any other result skips
                // to MAIN.
                if (mResult == 0)
                {
                    mState = STATE.LOAD2;
                }
                else
                {
                    mState = STATE.MAIN;
                }
                break;

            case STATE.LOAD2:
                // The state is set before the load starts, so a callback fired during
                // StartCoroutine's first synchronous step is not overwritten with LOADING2.
                mState = STATE.LOADING2;
                // The stopwatch times this load for the log line in LOADED2.
                mSW = Stopwatch.StartNew();
                try
                {
                    // Each load gets a new resolver, and the previous one is disposed first.
                    if (mResolver != null)
                    {
                        mResolver.Dispose();
                        mResolver = null;
                    }
                    if (mSelectedAnim2 != null)
                    {
                        // Both sprites drop the old animation before it is destroyed, and unused
                        // assets are then released in the background.
                        mSprite2.Animation = null;
                        mSprite3.Animation = null;
                        Destroy(mSelectedAnim2);
                        StartCoroutine(Unload());
                        mSelectedAnim2 = null;
                    }
                    // Same file name as before, but read from the download folder, with its
                    // textures under the matching Companion subfolder.
                    mOutputPath = Path.Combine(JALTAROUnity.getResourceDLPath(), Path.ChangeExtension(mSelectedAnimPath, "anim"));
                    string rootFolder2 = PathUtil.GetRootFolder(PathUtil.ToRelative(mOutputPath, Path.Combine(JALTAROUnity.getResourceDLPath(), "Companion")));
                    string textureRoot2 = Path.Combine(JALTAROUnity.getResourceDLPath(), "Companion/" + rootFolder2 + "");

                    mResolver = new JALTAROSsDefaultResolver(this, textureRoot2);
                    JALTAROLog.I("STATE.LOAD2 =" + mOutputPath);
                    StartCoroutine(JALTAROSsUtil.LoadAsync(mOutputPath, OnLoad2Finish, resolver: mResolver));
                }
                catch (System.Exception e)
                {
                    JALTAROLog.E("Loading Error.", e);
                    mState = STATE.MAIN;
                    break;
                }
                break;

            case STATE.LOADING2:
                break;

            case STATE.LOADED2:
                // After a failed load, the sprites keep no animation and the log line below
                // reports "fail".
                if (mSelectedAnim2 != null)
                {
                    mSprite2.Animation = mSelectedAnim2;
                    mSprite2.PlayCount = 0;
                    mSprite3.Animation = mSelectedAnim2;
                    mSprite3.PlayCount = 0;
                }
                // Uses the warning channel, which matches the WARNING level set in Start.
                JALTAROLog.W($"@@@ Anime {Path.GetFileNameWithoutExtension(mOutputPath)} load time: {mSW.ElapsedMilliseconds:0} ms -- {((mSelectedAnim2 == null) ? "fail" : "success")}");
                mState = STATE.SAVE2;
                break;
            case STATE.SAVE2:
                // Both branches reach SAVED2 and then MAIN; the SAVING2 branch only adds one
                // frame.
                if ((mSelectedAnim2 != null) && (string.IsNullOrEmpty(mSelectedAnimPath)))
                {
                    mState = STATE.SAVING2;
                }
                else
                {
                    mState = STATE.SAVED2;
                }
                break;

            case STATE.SAVING2:
                mState = STATE.SAVED2;
                break;

            case STATE.SAVED2:
                mState = STATE.MAIN;
                break;

            case STATE.MAIN:
                if (mSprite.Animation != null)
                {
                    mSprite.Play();
                }
                if (mSprite2.Animation != null)
                {
                    mSprite2.Play();
                }

                // Compares the Resources copy with the downloaded copy; any exception from the
                // check is logged at info level and does not stop the viewer.
                if ((mSelectedAnim != null) && (mSelectedAnim2 != null))
                {
                    try
                    {
                        CheckSsAnimation(mSelectedAnim, mSelectedAnim2);
                    }
                    catch (System.Exception e)
                    {
                        JALTAROLog.I("CheckAnimation", e);
                    }
                }

                mState = STATE.MAIN_LOOP;
                break;

            case STATE.MAIN_LOOP:
                // A mismatch with the values ActivateAnim stored triggers a new load.
                if ((mOldSelected != mSelected) || (mOldSelectedMotion != mSelectedMotion))
                {
                    mSelectedAnimPath = ActivateAnim();
                    // For a null path, mOutputPath keeps its old value and START goes straight to
                    // MAIN.
                    if (!string.IsNullOrEmpty(mSelectedAnimPath))
                    {
                        mOutputPath = Path.Combine(Application.persistentDataPath, "Animation/" + Path.ChangeExtension(mSelectedAnimPath, "anim"));
                    }
                    mState = STATE.START;
                }
                break;
        }
    }

    void OnGUI()
    {
        // Controls are drawn only in MAIN_LOOP, so selections can't change while a load is
        // running.
        if (mState != STATE.MAIN_LOOP) return;

        string nameText = string.Empty;
        string fileText = string.Empty;
        try
        {
            // After a press earlier this frame, mSelected can sit one past either end until Update
            // wraps it, so later OnGUI passes may index out of range; the name label is then left
            // empty.
            nameText = mCompanionData[mSelected].name;
        }
        catch
        {
            nameText = string.Empty;
        }
        try
        {
            fileText = Path.GetFileNameWithoutExtension(mSelectedAnimPath);
        }
        catch
        {
            fileText = string.Empty;
        }

        // The arrow keys are mapped the opposite way from the on-screen buttons: Right decrements
        // the index.
        // OnGUI runs several times a frame, so the keys are read on its first call only.
        bool keyPass = mKeyFrame != Time.frameCount;
        mKeyFrame = Time.frameCount;
        if (GUI.Button(new Rect(10, 10, 60, 60), "<") || (keyPass && Input.GetKeyDown(KeyCode.RightArrow)))
        {
            mSelected--;
        }

        if (GUI.Button(new Rect(110, 10, 60, 60), ">") || (keyPass && (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.Return))))
        {
            mSelected++;
        }

        if (GUI.Button(new Rect(210, 10, 60, 60), "-") || (keyPass && Input.GetKeyDown(KeyCode.UpArrow)))
        {
            mSelectedMotion--;
        }
        if (GUI.Button(new Rect(310, 10, 60, 60), "+") || (keyPass && Input.GetKeyDown(KeyCode.DownArrow)))
        {
            mSelectedMotion++;
        }

        mAutoPlay = GUI.Toggle(new Rect(410, 10, 60, 60), mAutoPlay, "*");
        // Auto play steps the motion at most once a second, and only while in MAIN_LOOP;
        // ActivateAnim wraps it back to 0 after 8.
        if (mAutoPlay && (Time.realtimeSinceStartup - mAutoTime) > 1)
        {
            mSelectedMotion++;
            mAutoTime = Time.realtimeSinceStartup;
        }

        GUI.Label(new Rect(10, 80, 400, 30), nameText);
        GUI.Label(new Rect(10, 130, 400, 30), fileText);
    }

    /// <summary>
    /// Because of Conditional, calls to this method are removed when DEBUG is not defined.
    /// </summary>
    [Conditional("DEBUG")]
    private static void Assert(bool condition, string message)
    {
        if (!condition)
        {
            Debug.LogError(message);
        }
    }

    [Conditional("DEBUG")]
    private static void AssertNullorNotNull(object a, object b, string message)
    {
        // Logs an error only when exactly one of a and b is null.
        if ((a == null) && (b == null)) return;
        if ((a != null) && (b != null)) return;
        Debug.LogError(message);
    }

    private void CheckSsAnimation(SsAnimation a, SsAnimation b)
    {
        CheckSsImageFiles(a.ImageList, b.ImageList);
    }

    /// <summary>
    /// Returns early only when both arrays are null; otherwise b is indexed by a's positions, so a
    /// shorter b or a single null array throws, and MAIN catches and logs that.
    /// </summary>
    private void CheckSsImageFiles(SsImageFile[] a, SsImageFile[] b)
    {
        if ((a == null) && (b == null))
        {
            return;
        }

        for (int i = 0; i < a.Length; i++)
        {
            SsImageFile _a = a[i];
            SsImageFile _b = b[i];
            if ((_a.materials == null) && (_b.materials == null)) continue;

            for (int j = 0; j < _a.materials.Length; j++)
            {
                if ((_a.materials[j] == null) && (_b.materials[j] == null)) continue;
            }
        }
    }

    /// <summary>
    /// Same pattern as CheckSsImageFiles: it returns early only when both are null, and b is
    /// indexed by a's positions.
    /// </summary>
    private void CheckSsPartReses(SsPartRes[] a, SsPartRes[] b)
    {
        if ((a == null) && (b == null))
        {
            return;
        }

        for (int i = 0; i < a.Length; i++)
        {
            SsPartRes _a = a[i];
            SsPartRes _b = b[i];
            CheckSsPartRes(_a, _b);
        }
    }

    private void CheckSsPartRes(SsPartRes a, SsPartRes b)
    {
    }

    /// <summary>
    /// BUF is static and never cleared, so each x_flush prints everything logged since the class
    /// was loaded.
    /// </summary>
    private static readonly StringBuilder BUF = new StringBuilder();

    private static void x_debug(string text)
    {
        BUF.AppendLine(text);
        JALTAROLog.I(text);
    }
    private static void x_flush()
    {
        JALTAROLog.I(BUF.ToString());
        System.Console.WriteLine(BUF.ToString());
    }

    /// <summary>
    /// Runs COR to the end on the calling thread by calling MoveNext directly, without Unity's
    /// scheduler. A yielded coroutine object is only stored in ret, not run. ret ends as the last
    /// value yielded, 0 from COR's final step.
    /// </summary>
    public static void Pack()
    {
        x_debug("[START]");

        object ret = null;
        var cor = COR();
        while (cor.MoveNext())
        {
            ret = cor.Current;
        }

        x_debug("** ret = " + ret);
        x_debug("[E N D]");
        x_flush();
    }

    public static IEnumerator COR()
    {
        x_debug("COR - 1");
        yield return 0;

        x_debug("COR - 2 -- with");

        // CWD is built with no owner object, and its result is read once the enumerator moves past
        // the yield.
        CoroutineWithData CWD = new CoroutineWithData(null, ABC());
        yield return CWD.coroutine;
        x_debug("COR - 2 -- with ret = " + CWD.result);
        x_debug("COR - 3");
        yield return 0;
    }

    public static IEnumerator ABC()
    {
        x_debug("ABC - 1");
        yield return 0;
        x_debug("ABC - 2");
        yield return 0;

        x_debug("ABC - 3");
        yield return 0;
        x_debug("ABC - 4");
        yield return 0;

        x_debug("ABC - 5");
        // ABC yields four zeros and then -1 before its last log line.
        yield return -1;
        x_debug("ABC - Fin");
        yield break;
    }
}
