/*
 * Shows a modal dialog that urges the player to log in, in one of two layouts, and passes the
 * login press and the close to callbacks given through Init. BuildDialog reads mType to choose the
 * layout. Each layout places three localized description lines and a login button, and the LUXURY
 * layout also adds a picture; a cancel button follows in both. A two-state status, MAIN or WAIT,
 * gates input: SetInputRejection switches it, and in WAIT both the cancel and login handlers
 * return without acting. When the close finishes, the close callback runs and then the dialog's
 * object is destroyed.
 */
using System;
using UnityEngine;

public class RankingInductionDialog : DialogBase
{
    public enum STATE
    {
        MAIN = 0,
        WAIT,
    }

    public enum TYPE
    {
        SIMPLE = 0,
        LUXURY
    };

    /// <summary>
    /// Set by Init and read by BuildDialog, so Init must run first; left unset, its zero value
    /// selects SIMPLE.
    /// </summary>
    protected TYPE mType;

    public delegate void OnDialogClosed();
    private OnDialogClosed mCloseDialogCallback = null;

    public delegate void OnLoginPushed();
    private OnLoginPushed mLoginCallback = null;

    /// <summary>
    /// Starts at MAIN, so input is accepted until SetInputRejection(true) moves it to WAIT.
    /// </summary>
    protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

    // 画像
    private JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
    private UIFont font = SDGraphics.LoadFont();


    public RankingInductionDialog()
    {

    }

    public void Init(OnLoginPushed login_callback, OnDialogClosed close_callback, TYPE type = TYPE.SIMPLE)
    {
        mType = type;
        mLoginCallback = login_callback;
        mCloseDialogCallback = close_callback;
    }

    public override void Start()
    {
        base.Start();

        switch (mState.GetStatus())
        {
            case STATE.MAIN:
                break;
            case STATE.WAIT:
                break;
        }

        mState.Update();
    }

    public override void Update()
    {
        base.Update();
    }

    public override void BuildDialog()
    {
        // The cancel button is added after this switch, so it appears whichever layout was built.
        switch (mType)
        {
            case TYPE.SIMPLE:
                BuildDialog_Simple();
                break;

            case TYPE.LUXURY:
                BuildDialog_Luxury();
                break;
        }

        // キャンセルボタン
        CreateCancelButton("OnCancelPushed");
    }

    /**
     * ランキング誘導ダイアログ(シンプル)を生成
     */
    private void BuildDialog_Simple()
    {
        // ダイアログサイズ、フレームスタイル、タイトル、開き方
        InitDialogFrame(DIALOG_SIZE.MEDIUM, DIALOG_STYLE.TITLED, Localization.Get("RankingInduction_Title"), 0f, "61");

        // With the default pitch of 45, the description lines sit at y -140, -185 and -230, above
        // the button at -285.
        CreateFacebookDesc(new Vector3(0.0f, -140.0f, 0.0f));

        CreateFacebookButton(new Vector3(0.0f, -285.0f, 0.0f));
    }

    /**
     * ランキング誘導ダイアログ(LUXURY)を生成
     */
    private void BuildDialog_Luxury()
    {
        // ダイアログサイズ、フレームスタイル、タイトル、開き方
        InitDialogFrame(DIALOG_SIZE.LARGE, DIALOG_STYLE.TITLED, Localization.Get("RankingInduction_Title"), 0f, "61");

        // Here the lines sit at -95, -140 and -185, leaving room for the picture at -340 above the
        // button at -510.
        CreateFacebookDesc(new Vector3(0.0f, -95.0f, 0.0f));

        CreateFacebookButton(new Vector3(0.0f, -510.0f, 0.0f));

        // FBフレンドイメージ
        UISprite backgroundImage = Util.CreateSprite("FriendsImage", gameObject, atlas);
        Util.SetSpriteInfo(backgroundImage, "313", (mBaseDepth + 1), new Vector3(0.0f, -340.0f, 0.0f), Vector3.one);
    }

    /**
     * ランキング誘導ダイアログのFBに誘導する文章部分を生成
     */
    private void CreateFacebookDesc(Vector3 pos, float pitch = 45.0f)
    {
        // Vector3 is a struct, so lowering descPos.y between lines leaves the caller's pos
        // unchanged.
        Vector3 descPos = pos;

        UILabel desc = Util.CreateLabel("Desc", gameObject, font);
        Util.SetLabelInfo(desc, Localization.Get("RankingInduction_Desc1"), mBaseDepth + 3, descPos, 22, 0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(desc);
        // Each line is fixed to a 480 by 35 box, and ShrinkContent scales long translations down
        // to fit that box.
        desc.overflowMethod = UILabel.Overflow.ShrinkContent;
        desc.SetDimensions(480, 35);

        descPos.y -= pitch;
        desc = Util.CreateLabel("Desc", gameObject, font);
        Util.SetLabelInfo(desc, Localization.Get("RankingInduction_Desc2"), mBaseDepth + 3, descPos, 22, 0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(desc);
        desc.overflowMethod = UILabel.Overflow.ShrinkContent;
        desc.SetDimensions(480, 35);

        descPos.y -= pitch;
        desc = Util.CreateLabel("Desc", gameObject, font);
        Util.SetLabelInfo(desc, Localization.Get("RankingInduction_Desc3"), mBaseDepth + 3, descPos, 22, 0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(desc);
        desc.overflowMethod = UILabel.Overflow.ShrinkContent;
        desc.SetDimensions(480, 35);
    }

    /**
     * ランキング誘導ダイアログのFacebookでログインボタンを生成
     */
    private void CreateFacebookButton(Vector3 pos)
    {
        // FacebookLoginボタン
        UIImageButton loginButton = Util.CreateJellyImageButton("FacebookButton", gameObject, atlas);
        Util.SetImageButtonInfo(loginButton, "146", "146", "146", (mBaseDepth + 3), pos, Vector3.one);
        // The click is routed by method name to OnFacebookButtonPushed on this object, so renaming
        // that method breaks the button.
        Util.AddImageButtonMessage(loginButton, gameObject, "OnFacebookButtonPushed", UIButtonMessage.Trigger.OnClick);

        UILabel buttonLabel = Util.CreateLabel("FacebookName", loginButton.gameObject, font);
        string text = Localization.Get("RankingInduction_Button");
        // Depth mBaseDepth + 4 draws the label above the button at + 3; it is shifted 20 units
        // right within the button.
        Util.SetLabelInfo(buttonLabel, text, mBaseDepth + 4, new Vector3(20.0f, 0.0f, 0.0f), 24, 0, 0, UIWidget.Pivot.Center);
        buttonLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
        buttonLabel.SetDimensions(155, 50);
    }

    public override void OnCloseFinished()
    {
        // The callback runs before Destroy, so the caller can still reach this dialog's object.
        if (mCloseDialogCallback != null)
        {
            mCloseDialogCallback();
        }

        GameObject.Destroy((UnityEngine.Object)this.gameObject);
    }
    #region DIALOG_CALLBACK

    public override void OnBackKeyPress()
    {
        // The back key takes the same path as the cancel button, including the busy and state
        // checks.
        OnCancelPushed(null);
    }

    public void OnCancelPushed(GameObject go)
    {
        // Presses that come while the base dialog reports busy are ignored.
        if (GetBusy())
        {
            return;
        }

        if (mState.GetStatus() != STATE.MAIN)
        {
            return;
        }

        PlaySE(Res.SOUND_INDEX.SE_NEGATIVE);

        Close();
    }

    private void PlaySE(Res.SOUND_INDEX index, Res.SE_CHANNEL cannel = Res.SE_CHANNEL.AUTO, float vol = 1.0f)
    {
        mGame.Sound.PlaySe(index, (int)cannel, vol);
    }

    #endregion //DIALOG_CALLBACK


    #region DIALOG_CALLBACK

    /// <summary>
    /// The login press is ignored in WAIT, and the dialog does not close itself here; closing is
    /// left to whoever owns the callback.
    /// </summary>
    private void OnFacebookButtonPushed(GameObject go)
    {
        if (mState.GetStatus() != STATE.MAIN)
        {
            return;
        }

        if (mLoginCallback != null)
        {
            mLoginCallback();
        }
    }

    #endregion //DIALOG_CALLBACK

    /// <summary>
    /// True moves the status to WAIT, which blocks both buttons; false returns it to MAIN.
    /// </summary>
    public void SetInputRejection(bool flag)
    {
        if (flag)
        {
            mState.Reset(RankingInductionDialog.STATE.WAIT, true);
        }
        else
        {
            mState.Reset(RankingInductionDialog.STATE.MAIN, true);
        }
    }
}
