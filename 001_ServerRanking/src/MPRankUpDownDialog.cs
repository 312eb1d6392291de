/*
 * Shows a modal popup that announces a rank up or a rank down. The title, background, message and
 * info text are chosen by mIsRankUp, and the popup also shows the rank's badge and name, a close
 * button and a dimming full-screen filter. Init must precede BuildDialog. A sound plays when
 * opening finishes, but only for a rank up. When closing finishes, the callback runs and the
 * dialog destroys its own GameObject; MPRankDialog uses that callback to return to MAIN.
 */
using UnityEngine;

/// <summary>
/// ランクアップ/ランクダウンダイアログ.
/// </summary>
public class MPRankUpDownDialog : DialogBase
{
    public enum STATE
    {
        MAIN,
        WAIT,
    }

    // コールバック //.
    public delegate void OnDialogClosed();
    OnDialogClosed mCallback = null;

    JALTAROImage eventAtlas = null;

    bool mIsRankUp;
    Def.MULTIPLAY_PLAYER_RANK mRank;
    bool mbOpened;

    // 状態
    protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

    public void Init(JALTAROImage _eventAtlas, bool _isRankUp, Def.MULTIPLAY_PLAYER_RANK _rank)
    {
        // Only stores values; BuildDialog reads them afterwards.
        eventAtlas = _eventAtlas;
        mIsRankUp = _isRankUp;
        mRank = _rank;
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
        // While busy, the state manager still advances but the per-state switch is skipped.
        if (GetBusy())
        {
            mState.Update();
            return;
        }

        switch (mState.GetStatus())
        {
            case STATE.MAIN:
                break;
            case STATE.WAIT:
                break;
        }

        mState.Update();
    }

    public override void BuildDialog() {
        JALTAROImage atlas = null;

        // Only the close button comes from this atlas; every other sprite uses the event atlas
        // given to Init.
        atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
        UIFont font = SDGraphics.LoadFont();

        mDialogFrame = Util.CreateSprite("DlgBase", gameObject, eventAtlas);
        Util.SetSpriteInfo(mDialogFrame, "98", mBaseDepth + 1, new Vector3(0, 0, 0), Vector3.one, false);
        mDialogFrame.type = UISprite.Type.Sliced;
        mDialogFrame.SetDimensions(500, 500);
        mDialogFrame.gameObject.transform.localPosition = new Vector3(0f,0f,0f);




        string filename = string.Empty;
        if (mIsRankUp)
        {
            filename = "208";
        }
        else
        {
            filename = "207";
        }

        UISprite obj = Util.CreateSprite("DlgTitle", mDialogFrame.gameObject, eventAtlas);
        // Places the title on the frame's top edge: for the 500-high frame, y = 500 / 2 = 250.
        Util.SetSpriteInfo(obj, filename, mBaseDepth + 2, new Vector3(0, (float)(mDialogFrame.height / 2), 0.0f), Vector3.one, false);

        if (mIsRankUp)
        {
            filename = "210";
        }
        else
        {
            filename = "209";
        }

        obj = Util.CreateSprite("Bg", mDialogFrame.gameObject, eventAtlas);
        Util.SetSpriteInfo(obj, filename, mBaseDepth + 2, new Vector3(0f, 0f, 0), new Vector3(SeasonEvent4Dialog.MPRankUpDownScale, SeasonEvent4Dialog.MPRankUpDownScale, 1f), false, UIWidget.Pivot.Center);

        UILabel txt;
        string msg = string.Empty;
        if (mIsRankUp)
        {
            msg = Localization.Get("MultiEvent_RankUpMessage");
        }
        else
        {
            msg = Localization.Get("MultiEvent_RankDownMessage");
        }

        txt = Util.CreateLabel("Message", mDialogFrame.gameObject, font);
        Util.SetLabelInfo(txt, msg, mBaseDepth + 3, new Vector3(0f, 155f, 0f),
                          30, 0, 0, UIWidget.Pivot.Center);
        txt.color = Def.DEFAULT_MESSAGE_COLOR;

        if (mIsRankUp)
        {
            // The rank name is looked up by rank value in MULTIPLAY_PLAYER_RANK_NAME; the same
            // mRank is shown whether the rank went up or down.
            msg = string.Format(Localization.Get("MultiEvent_RankUpInfo"), Def.MULTIPLAY_PLAYER_RANK_NAME[(int)mRank]);
        }
        else
        {
            msg = string.Format(Localization.Get("MultiEvent_RankDownInfo"), Def.MULTIPLAY_PLAYER_RANK_NAME[(int)mRank]);
        }
        txt = Util.CreateLabel("RankMessage", mDialogFrame.gameObject, font);
        Util.SetLabelInfo(txt, msg, mBaseDepth + 3, new Vector3(0f, -169.5f, 0f),
                          30, 0, 0, UIWidget.Pivot.Center);
        txt.color = Def.DEFAULT_MESSAGE_COLOR;

        filename = SeasonEvent4Dialog.GetRankBadgeBigImageName(mRank);
        obj = Util.CreateSprite("Rank_Badge", mDialogFrame.gameObject, eventAtlas);
        Util.SetSpriteInfo(obj, filename, mBaseDepth + 4, Vector3.zero, new Vector3(SeasonEvent4Dialog.BadgeModScale, SeasonEvent4Dialog.BadgeModScale, 1f), false);
        obj.gameObject.transform.localPosition = new Vector3(0, 0, 0);

        filename = "7";
        UIImageButton ImageButton = Util.CreateJellyImageButton("ButtonClose", gameObject, atlas);
        // Sits 300 units below centre, beyond the frame's bottom edge at -250.
        Util.SetImageButtonInfo(ImageButton, filename, filename, filename, mBaseDepth + 4, new Vector3(0, -300, 0), Vector3.one);
        Util.AddImageButtonMessage(ImageButton, gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);

        JALTAROImage atlasFade = SDGraphics.LoadImage(Res.IMAGE.FADE);

        // Drawn at mBaseDepth, below every other layer (+1 to +4), as a 3000x3000 black sprite at
        // 35% alpha. Its widget collider lets taps outside the frame land on the filter.
        UISprite filter = Util.CreateSprite("Filter", gameObject, atlasFade);
        Util.SetSpriteInfo(filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
        filter.type = UISprite.Type.Sliced;
        filter.SetDimensions(3000, 3000);
        filter.color = new Color(0.0f, 0.0f, 0.0f, 0.35f);
        NGUITools.AddWidgetCollider(filter.gameObject);
        



    }

    public bool IsOpened()
    {
        return mbOpened;
    }

    public override void OnOpenFinished()
    {
        // Recorded so that IsOpened reports true from this point on.
        mbOpened = true;
        if (mIsRankUp)
        {
            mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_BINGO_BINGO, 2, 1f);
        }
    }

    public override void Close()
    {
        base.Close ();
    }

    public override void OnCloseFinished()
    {
        if (mCallback != null)
        {
            // The callback runs before Destroy, so the parent's OnRankUpDownDialogClosed executes
            // while this object still exists.
            mCallback();
        }

        Destroy(gameObject);
    }

    public override void OnBackKeyPress()
    {
        OnCancelPushed(null);
    }

    public void OnCancelPushed(GameObject go)
    {
        // Ignored while busy; unlike the parent dialog, no state or tutorial check applies here.
        if (!GetBusy())
        {
            mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
            Close();
        }
    }

    public void SetClosedCallback(OnDialogClosed callback) { mCallback = callback; }
}
