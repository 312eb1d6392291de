/*
 * Waits for the game to boot and raises logging to VERBOSE. Update then steps one state per frame
 * from INIT to MAIN, where it creates a single child "Companion" object, initializes its component
 * and idles in MAIN_LOOP.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class TestSsResCompanion : MonoBehaviour
{
    private enum STATE
    {
        INIT,
        START,
        LOAD,
        LOADING,
        LOADED,
        MAIN,
        MAIN_LOOP,
    }

    private static TestSsResCompanion instance = null;

    private STATE mState;
    private int mSelectedCompanion;
    private Companion mCompanion;
    private bool isStartFinished;

    void Awake()
    {
        // A duplicate removes only its own component and leaves the static slot alone.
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

    // Use this for initialization
    private IEnumerator Start()
    {
        while (GameMain.IsBootLoaded == false)
        {
            yield return 0;
        }

        JALTAROLog.Instance.LogLevel = JALTAROLog.Level.VERBOSE;

        isStartFinished = true;
        yield break;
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
                // START through LOADED do no work; each one just passes to the next state on the
                // following frame.
                mState = STATE.LOAD;
                break;

            case STATE.LOAD:
                mState = STATE.LOADING;
                break;

            case STATE.LOADING:
                mState = STATE.LOADED;
                break;

            case STATE.LOADED:
                mState = STATE.MAIN;
                break;

            case STATE.MAIN:
                // The state moves on first, so the companion is created only once.
                mState = STATE.MAIN_LOOP;

                mCompanion = Util.CreateGameObject("Companion", gameObject).AddComponent<Companion>();
                // mSelectedCompanion keeps its default of 0 in this class, so index 0 is passed.
                mCompanion.Init((short)mSelectedCompanion, null);

                break;

            case STATE.MAIN_LOOP:
                break;
        }

    }

    /// <summary>
    /// Loads the asset without a type filter; the handler gets null when the asset is not an
    /// SsAnimation.
    /// </summary>
    private IEnumerator LoadResAsync(string path, JALTAROSs.Callback handler)
    {
        ResourceRequest _req = Resources.LoadAsync(path);
        yield return _req;

        SsAnimation _animRes = _req.asset as SsAnimation;
        if (handler != null)
        {
            handler(0, path, _animRes);
        }
    }
}
