/*
 * Shows a pause button that, when pressed, fans out three hidden buttons (exit, BGM and SE) with
 * Open animations at staggered values and folds them back with Close. Start creates all four
 * buttons and picks the BGM and SE sprites from the GameMain options. A pause press, or the back
 * key while in WAIT, asks the owner's open or close callback and animates only if that callback
 * returns true. OPEN and CLOSE wait until all three JellyImageButtons report they are no longer
 * moving, then return to WAIT; CLOSE also restores the depths and the pause sprite. The three
 * sub-buttons forward to the callbacks registered with SetCallback, but only while mPauseOpen is
 * true.
 */
using UnityEngine;

/// <summary>
/// クイックオプションクラス
/// </summary>
public class QuickOption : MonoBehaviour
{
    public enum STATE
    {
        WAIT = 0,       //< 通常状態
        OPEN,           //< ボタン出現中
        CLOSE           //< ボタン収縮中
    }

    public delegate void OnButtonPushed();
    /// <summary>
    /// OnExitPushed always passes false for force.
    /// </summary>
    public delegate void OnExitButtonPushed(bool force);
    /// <summary>
    /// Returning true lets the open or close animation and the state change go ahead; returning
    /// false leaves everything as it was.
    /// </summary>
    public delegate bool OnOpenPushed();


    /// <summary>
    /// OnPausePushed accepts presses only in WAIT, so the buttons cannot be toggled while they are
    /// still moving.
    /// </summary>
    private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.WAIT);

    /// <summary>
    /// Cached in Start. Update reads the back key trigger and the options from it, and the Sound
    /// methods are called through it.
    /// </summary>
    private GameMain mGame = null;

    /// <summary>
    /// ボタンが押される度に深度値が更新されるので、
    /// この深度値はベース深度値になる
    /// </summary>
    private int mBaseDepth = 40;

    /// <summary>
    /// 現在、オプションボタンが展開しているか
    /// </summary>
    private bool mPauseOpen = false;

    /// <summary>
    /// オプションボタンのウィジェット
    /// </summary>
    private UIImageButton mPauseButton = null;

    /// <summary>
    /// 戻るボタンのウィジェット
    /// </summary>
    private UIImageButton mExitButton = null;

    /// <summary>
    /// バックミュージックボタンのウィジェット
    /// </summary>
    private UIImageButton mBgmButton = null;

    /// <summary>
    /// サウンドエフェクトボタンのウィジェット
    /// </summary>
    private UIImageButton mSeButton = null;

    /// <summary>
    /// バックミュージック設定
    /// </summary>
    private bool mBgmEnable = false;

    /// <summary>
    /// サウンドエフェクト設定
    /// </summary>
    private bool mSeEnable = false;

    /// <summary>
    /// オプションボタンが押された際に使われるコールバック
    /// 引数はなし、戻り値がtrueかつ、表示が完了した際は処理は下に通る
    /// falseの時は下には通らない
    /// </summary>
    private OnOpenPushed mOnOpenCallback = null;

    /// <summary>
    /// オプションボタンが閉じる際に使われるコールバック
    /// 引数、戻り値ともにOnOpenPushedに同じ
    /// </summary>
    private OnOpenPushed mOnCloseCallback = null;

    /// <summary>
    /// バック/ミュージックボタンが押された際に使われるコールバック
    /// </summary>
    private OnButtonPushed mOnBgmCallback = null;

    /// <summary>
    /// サウンドエフェクトボタンが押された際に使われるコールバック
    /// </summary>
    private OnButtonPushed mOnSeCallback = null;

    /// <summary>
    /// 戻るボタンが押された際に使われるコールバック
    /// </summary>
    private OnExitButtonPushed mOnExitCallback = null;


    /// <summary>
    /// Lays the four buttons out in a 2x2 grid: pause at (-55, 40), exit at (-160, 40), BGM at
    /// (-160, 130) and SE at (-55, 130). All start at depth 48 (mBaseDepth + 8), and the three
    /// sub-buttons start hidden. Clicks reach this object as messages by method name, so the
    /// handler names must match these strings.
    /// </summary>
    void Start()
    {
        mGame = GameMain.Instance;

        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
        mPauseButton = Util.CreateJellyImageButton("PauseButton", gameObject, atlas);
        Util.SetImageButtonInfo(mPauseButton, "47", "47", "47", mBaseDepth + 8, new Vector3(-55, 40, 0), Vector3.one);
        Util.AddImageButtonMessage(mPauseButton, gameObject, "OnPausePushed", UIButtonMessage.Trigger.OnClick);

        mExitButton = Util.CreateJellyImageButton("ExitButton", gameObject, atlas);
        Util.SetImageButtonInfo(mExitButton, "42", "42", "42", mBaseDepth + 8, new Vector3(-160, 40, 0), Vector3.one);
        mExitButton.gameObject.GetComponent<JellyImageButton>().SetVisible(false);
        Util.AddImageButtonMessage(mExitButton, gameObject, "OnExitPushed", UIButtonMessage.Trigger.OnClick);

        // The key follows the current option, and mBgmEnable records which key was used so that
        // Update can spot later changes.
        string key;
        if (mGame.mOptions.BGMEnable)
        {
            key = "43";
            mBgmEnable = true;
        }
        else
        {
            key = "44";
            mBgmEnable = false;
        }
        mBgmButton = Util.CreateJellyImageButton("BgmButton", gameObject, atlas);
        Util.SetImageButtonInfo(mBgmButton, key, key, key, mBaseDepth + 8, new Vector3(-160, 130, 0), Vector3.one);
        mBgmButton.gameObject.GetComponent<JellyImageButton>().SetVisible(false);
        Util.AddImageButtonMessage(mBgmButton, gameObject, "OnBgmPushed", UIButtonMessage.Trigger.OnClick);

        if (mGame.mOptions.SEEnable)
        {
            key = "45";
            mSeEnable = true;
        }
        else
        {
            key = "46";
            mSeEnable = false;
        }
        mSeButton = Util.CreateJellyImageButton("SeButton", gameObject, atlas);
        Util.SetImageButtonInfo(mSeButton, key, key, key, mBaseDepth + 8, new Vector3(-55, 130, 0), Vector3.one);
        mSeButton.gameObject.GetComponent<JellyImageButton>().SetVisible(false);
        Util.AddImageButtonMessage(mSeButton, gameObject, "OnSePushed", UIButtonMessage.Trigger.OnClick);
    }

    void Update()
    {
        switch (mState.GetStatus())
        {
            case STATE.WAIT:
                // BackKey.
                if (mGame.mBackKeyTrg)
                {
                    OnPausePushed();
                }
                break;

            case STATE.OPEN:
                // Any sub-button still moving causes an early return. That return also skips the
                // sprite resync and mState.Update for this frame.
                JellyImageButton jelly = mExitButton.gameObject.GetComponent<JellyImageButton>();
                if (jelly.IsOpenClose())
                {
                    return;
                }
                jelly = mBgmButton.gameObject.GetComponent<JellyImageButton>();
                if (jelly.IsOpenClose())
                {
                    return;
                }
                jelly = mSeButton.gameObject.GetComponent<JellyImageButton>();
                if (jelly.IsOpenClose())
                {
                    return;
                }
                mState.Change(STATE.WAIT);
                break;

            case STATE.CLOSE:
                jelly = mExitButton.gameObject.GetComponent<JellyImageButton>();
                if (jelly.IsOpenClose())
                {
                    return;
                }
                jelly = mBgmButton.gameObject.GetComponent<JellyImageButton>();
                if (jelly.IsOpenClose())
                {
                    return;
                }
                jelly = mSeButton.gameObject.GetComponent<JellyImageButton>();
                if (jelly.IsOpenClose())
                {
                    return;
                }
                // Only after all three buttons stop does the state go back to WAIT. Depths then
                // drop from 50 back to 48, and the pause sprite is reset here rather than when the
                // press happened.
                mState.Change(STATE.WAIT);

                mPauseButton.target.depth = mBaseDepth + 8;
                mExitButton.target.depth = mBaseDepth + 8;
                mBgmButton.target.depth = mBaseDepth + 8;
                mSeButton.target.depth = mBaseDepth + 8;

                Util.SetImageButtonGpathic(mPauseButton, "47", "47", "47");
                break;
        }

        // 外部からBGM/SEを設定した場合、見た目を対応させる
        if (mPauseOpen)
        {
            // Runs only while the buttons are open. If an option changed while they were closed,
            // the first Update after the next open corrects the sprite. For example, if BGMEnable
            // turns false while open, mBgmEnable (true) differs from it, so mBgmEnable is set to
            // false and the button gets key "44".
            if (mBgmEnable != mGame.mOptions.BGMEnable)
            {
                mBgmEnable = mGame.mOptions.BGMEnable;
                if (mBgmEnable)
                {
                    Util.SetImageButtonGpathic(mBgmButton, "43", "43", "43");
                }
                else
                {
                    Util.SetImageButtonGpathic(mBgmButton, "44", "44", "44");
                }
            }

            if (mSeEnable != mGame.mOptions.SEEnable)
            {
                mSeEnable = mGame.mOptions.SEEnable;
                if (mSeEnable)
                {
                    Util.SetImageButtonGpathic(mSeButton, "45", "45", "45");
                }
                else
                {
                    Util.SetImageButtonGpathic(mSeButton, "46", "46", "46");
                }
            }
        }

        mState.Update();
    }

    public void OnPausePushed()
    {
        // 押せる状態の時だけ反応
        if (mState.GetStatus() != STATE.WAIT)
        {
            return;
        }

        // send stays false when the relevant callback is null, so the pause button does nothing
        // until SetCallback has provided one.
        bool send = false;
        if (!mPauseOpen)
        {
            if (mOnOpenCallback != null)
            {
                send = mOnOpenCallback();
            }

            // まずはボタンの動きを見たいので、先に動かす
            if (send)
            {
                // Opening passes 0.01, 0.1 and 0.2 to exit, BGM and SE; closing passes 0.2, 0.1
                // and 0.01 to the same buttons, which reverses the order.
                JellyImageButton jelly = mExitButton.gameObject.GetComponent<JellyImageButton>();
                jelly.Open(0.01f);

                jelly = mBgmButton.gameObject.GetComponent<JellyImageButton>();
                jelly.Open(0.1f);

                jelly = mSeButton.gameObject.GetComponent<JellyImageButton>();
                jelly.Open(0.2f);
            }
        }
        else
        {
            if (mOnCloseCallback != null)
            {
                send = mOnCloseCallback();
            }

            if (send)
            {
                JellyImageButton jelly = mExitButton.gameObject.GetComponent<JellyImageButton>();
                jelly.Close(0.2f);

                jelly = mBgmButton.gameObject.GetComponent<JellyImageButton>();
                jelly.Close(0.1f);

                jelly = mSeButton.gameObject.GetComponent<JellyImageButton>();
                jelly.Close(0.01f);
            }
        }

        // 開く時はmOnOpenCallback経由で
        // 閉じる時はmOnCloseCallback経由で処理が来る
        if (send)
        {
            // mPauseOpen still holds its old value here, so it decides the direction before being
            // flipped.
            if (!mPauseOpen)
            {
                mPauseOpen = true;

                // ボタン出現状態へ移行
                mState.Change(STATE.OPEN);

                // Raises all four buttons from 48 to 50 (mBaseDepth + 10) while they are open.
                mPauseButton.target.depth = mBaseDepth + 10;
                mExitButton.target.depth = mBaseDepth + 10;
                mBgmButton.target.depth = mBaseDepth + 10;
                mSeButton.target.depth = mBaseDepth + 10;

                Util.SetImageButtonGpathic(mPauseButton, "48", "48", "48");
                mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_DIALOG_OPEN, -1, 1.0f);
            }
            else
            {
                mPauseOpen = false;

                // ボタン収縮状態へ移行
                mState.Change(STATE.CLOSE);

                // オプションボタン画像変更はボタン収縮されてから行う
            }
        }
    }

    /// <summary>
    /// Only acts while the buttons are open. The negative sound plays even if no exit callback is
    /// registered.
    /// </summary>
    public void OnExitPushed()
    {
        // 開いていなければ処理をしない
        if (!mPauseOpen)
        {
            return;
        }

        if (mOnExitCallback != null)
        {
            mOnExitCallback(false);
        }

        mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1.0f);
    }

    /// <summary>
    /// Only runs the callback and plays a sound. The sprite changes later, through the Update
    /// resync, once the options actually change.
    /// </summary>
    public void OnBgmPushed()
    {
        // 開いていなければ処理をしない
        if (!mPauseOpen)
        {
            return;
        }

        if (mOnBgmCallback != null)
        {
            mOnBgmCallback();
        }

        mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PUSH, -1, 1.0f);
    }

    public void OnSePushed()
    {
        // 開いていなければ処理をしない
        if (!mPauseOpen)
        {
            return;
        }

        if (mOnSeCallback != null)
        {
            mOnSeCallback();
        }

        mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PUSH, -1, 1.0f);
    }

    /// <summary>
    /// コールバックを登録する
    /// </summary>
    /// <param name="open"></param>
    /// <param name="close"></param>
    /// <param name="exit"></param>
    /// <param name="bgm"></param>
    /// <param name="se"></param>
    public void SetCallback(OnOpenPushed open, OnOpenPushed close, OnExitButtonPushed exit, OnButtonPushed bgm, OnButtonPushed se)
    {
        // Any of these may be null; each handler checks for null before calling its callback.
        mOnOpenCallback = open;
        mOnCloseCallback = close;
        mOnExitCallback = exit;
        mOnBgmCallback = bgm;
        mOnSeCallback = se;
    }
}
