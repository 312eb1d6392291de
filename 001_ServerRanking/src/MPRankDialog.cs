/*
 * Builds a full-screen ranking dialog with a header, a title, a close button and a footer bar with
 * two tabs. The tabs switch between a rank-border view (MPRankTabContents) and a reward view
 * (MPRewardTabContents). Init must run before BuildDialog, because the build reads the atlas, rank
 * data and flags that Init stores. When opening finishes, the dialog either spawns a child
 * MPRankUpDownDialog and enters WAIT, or marks that child as already closed; the child's close
 * callback brings the state back to MAIN. Closing is refused in tutorial modes, while busy, or
 * outside MAIN, and the registered callback runs once closing has finished.
 */
using System.Collections.Generic;

using UnityEngine;

public class MPRankDialog : DialogBase
{
    public enum STATE
    {
        MAIN,
        WAIT,
    }

    public enum TutMode
    {
        None,
        DefaultTut,
        WaitTabTap,
    }

    /// <summary>
    /// While this is anything but None, OnCancelPushed ignores input. OnTab then accepts only a tap
    /// on the reward tab, and only in WaitTabTap.
    /// </summary>
    public TutMode mTutMode = TutMode.None;

    // コールバック //.
    public delegate void OnDialogClosed();
    OnDialogClosed mCallback = null;

    JALTAROImage mEventAtras = null;

    MPRankUpDownDialog mRankUpDownDialog;
    bool mIsRankUpDown;
    bool mIsRankUp;
    /// <summary>
    /// Becomes true in one of two ways: in OnOpenFinished when no rank change is shown, or in
    /// OnRankUpDownDialogClosed. IsOpeneAndRankUpDownDialogClosed reads it.
    /// </summary>
    bool mbRankUpDownDialogClosed;

    Def.MULTIPLAY_PLAYER_RANK mUserRank;
    int mWPoint;

    /// <summary>
    /// The same list is handed to both tab contents, which index it by the numeric rank value.
    /// </summary>
    List<WoodStockRaceRankDispInfo> _rankDatas;

    string mNickName = string.Empty;

    bool mbOpened;

    public bool mbHideBorder;

    /// <summary>
    /// Held in WAIT while the rank up/down child is on screen; OnCancelPushed refuses to close
    /// unless the state is MAIN.
    /// </summary>
    public StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

    /// <summary>
    /// Assigned in BuildDialog. During the WaitTabTap tutorial step, OnTab compares the tapped
    /// object against it.
    /// </summary>
    public UIImageButton RewatdTab { get; private set; }

    bool dispReward = false;

    GameObject RankContents;
    GameObject RewardContents;
    SimpleTabController _simpleTabController;

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Init(JALTAROImage _atlas, string _nickName, int _wPoint, Def.MULTIPLAY_PLAYER_RANK _userRank, List<WoodStockRaceRankDispInfo> _rankDatas, bool _isRankUpDown, bool _isRankUp, bool _bHideBorder, bool _dispReward = false)
    {
        // Only stores values and builds nothing, so it has to be called before BuildDialog reads
        // these fields.
        mEventAtras = _atlas;
        mNickName = _nickName;
        mWPoint = _wPoint;
        mUserRank = _userRank;
        mIsRankUpDown = _isRankUpDown;
        mIsRankUp = _isRankUp;
        mbHideBorder = _bHideBorder;
        this._rankDatas = _rankDatas;
        dispReward = _dispReward;
    }

    /// <summary>
    /// Update
    /// </summary>
    public override void Update()
    {
        base.Update();
        // While busy, the state manager still advances but the per-state switch below is skipped.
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

    public override void OnOpening()
    {
    }

    /// <summary>
    /// 各Dialog固有のBuild.
    /// </summary>
    public override void BuildDialog()
    {
        JALTAROImage atlas = null;
        atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);

        // フォント.
        UIFont font = SDGraphics.LoadFont();

        UISprite obj = null;
        UISpriteData sprData = null;
        UILabel txt = null;
        UIImageButton ImageButton = null;
        string filename;
        Vector2 ScreenSize = Util.LogScreenSize();

        float diffY, offsetY, headerHeight;

        float EdgeTopY = SDGraphics.SafeArea.EdgeTopY;
        float EdgeBotomY = SDGraphics.SafeArea.EdgeBotomY;
        float RightX = SDGraphics.SafeArea.EdgeRightX;
        float LeftX = SDGraphics.SafeArea.EdgeLeftX;

        // エリア別調整.
        float titleOffsetY = 0;
        float titleScale = 1.0f;
        // On Aspect2_1 screens the title and the close button move 35 units down, and the title is
        // drawn at 90% scale.
        if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
        {
            titleOffsetY = -35;
            titleScale = 0.9f;
        }

        // ---------------------------------------------------------
        // 背景.
        filename = "188";
        obj = Util.CreateSprite("Background", gameObject, mEventAtras);
        Util.SetSpriteInfo(obj, filename, mBaseDepth + 1, Vector3.zero, Vector3.one, false);
        obj.type = UIBasicSprite.Type.Advanced;
        obj.fillDirection = UIBasicSprite.FillDirection.Radial360;
        // Two units larger than the logical screen in each dimension.
        obj.SetDimensions((int)ScreenSize.x + 2, (int)ScreenSize.y + 2);

        // ---------------------------------------------------------
        // ヘッダー.
        filename = "185";
        obj = Util.CreateSprite("Header", gameObject, mEventAtras);
        Util.SetSpriteInfo(obj, filename, mBaseDepth + 1, Vector3.zero, Vector3.one, false);
        sprData = obj.atlas.GetSprite(filename);
        headerHeight = sprData.height + EdgeTopY;
        // Centres the header so that its top edge sits at the top of the screen. Example: screen
        // height 1136, sprite height 100 and EdgeTopY 0 give headerHeight 100 and offsetY 519, so
        // the top lies at 519 + 50 = 569.
        offsetY = (ScreenSize.y - headerHeight) / 2 + 1;    // 1は微調整値

        obj.type = UIBasicSprite.Type.Advanced;
        obj.centerType = UIBasicSprite.AdvancedType.Tiled;
        obj.bottomType = UIBasicSprite.AdvancedType.Tiled;
        obj.fillDirection = UIBasicSprite.FillDirection.Horizontal;
        obj.SetDimensions((int)ScreenSize.x + 2, (int)headerHeight);
        obj.gameObject.transform.localPosition = new Vector3(0, offsetY, 0);

        // ---------------------------------------------------------
        // タイトル.
        filename = "186";
        obj = Util.CreateSprite("Title", gameObject, mEventAtras);
        Util.SetSpriteInfo(obj, filename, mBaseDepth + 3, Vector3.zero, new Vector3(titleScale, titleScale, 1f), false);
        obj.gameObject.transform.localPosition = new Vector3(0, offsetY + titleOffsetY, 0);

        RankContents = Util.CreateGameObject("RankContents", gameObject);
        var rankContents = RankContents.AddComponent<MPRankTabContents>();
        // The rank contents use the base depth, while the reward contents are created at
        // mBaseDepth + 3.
        rankContents.CreateRankingContents(mEventAtras, mBaseDepth, mUserRank, _rankDatas, mbHideBorder, mWPoint, mNickName);

        RewardContents = Util.CreateGameObject("RewardContents", gameObject);
        var rewardContents = RewardContents.AddComponent<MPRewardTabContents>();
        rewardContents.Create(mEventAtras, mBaseDepth + 3, _rankDatas);


        // ---------------------------------------------------------
        // 右上の×ボタン.
        diffY = ScreenSize.x / 2 - Util.ToLogX(80f) - RightX;

        filename = "49";
        ImageButton = Util.CreateJellyImageButton("ButtonCancel", gameObject, atlas);
        Util.SetImageButtonInfo(ImageButton, filename, filename, filename, mBaseDepth + 3, new Vector3(0, 0, 0), Vector3.one);
        Util.AddImageButtonMessage(ImageButton, gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
        ImageButton.gameObject.transform.localPosition = new Vector3(diffY, offsetY + titleOffsetY, 0);

        UISprite menuBack = Util.CreateSprite("Background", this.gameObject, mEventAtras);
        // Pivot at the bottom, placed on the screen's bottom edge. The height of 200 + EdgeBotomY
        // stretches it over the bottom safe-area inset.
        Util.SetSpriteInfo(menuBack, "231", mBaseDepth + 5, new Vector3(0f, -ScreenSize.y / 2, 0f), Vector3.one,
                           false, UIWidget.Pivot.Bottom);
        menuBack.type = UIBasicSprite.Type.Tiled;
        menuBack.SetDimensions((int)(ScreenSize.x + 4), 200 + (int)(EdgeBotomY));

        UISprite footer = Util.CreateSprite("TagBar", menuBack.gameObject, mEventAtras);
        // Parented to menuBack with a top pivot at 200 + EdgeBotomY above menuBack's bottom pivot,
        // so this bar sits on menuBack's top edge.
        Util.SetSpriteInfo(footer, "232", mBaseDepth + 8, new Vector3(0f, 200 + EdgeBotomY, 0f), Vector3.one,
                           false, UIWidget.Pivot.Top);
        footer.type = UIBasicSprite.Type.Sliced;
        footer.SetDimensions((int)(ScreenSize.x + 2), 24);

        // タブコントローラ
        _simpleTabController = new SimpleTabController();

        // ランキングタブ
        ImageButton = Util.CreateImageButton("TabA", footer.gameObject, mEventAtras);
        Util.SetImageButtonInfo(ImageButton, "235", "235", "235", mBaseDepth + 7, Vector3.zero, Vector3.one);
        Util.AddImageButtonMessage(ImageButton, gameObject, "OnTab", UIButtonMessage.Trigger.OnClick);
        ImageButton.gameObject.transform.localPosition = new Vector3(-130, -53f, 0f);
        var rankingButton = ImageButton;
        // Tabs are indexed in the order they are added: ranking is 0 and reward is 1. Both
        // ChangeTab(dispReward ? 1 : 0) and GetTabIndex depend on this order.
        _simpleTabController.AddTab(ImageButton, RankContents, mBaseDepth + 7, "235", "236");

        // 報酬タブ
        ImageButton = Util.CreateImageButton("TabB", footer.gameObject, mEventAtras);
        Util.SetImageButtonInfo(ImageButton, "233", "233", "233", mBaseDepth + 7, Vector3.zero, Vector3.one);
        Util.AddImageButtonMessage(ImageButton, gameObject, "OnTab", UIButtonMessage.Trigger.OnClick);
        ImageButton.gameObject.transform.localPosition = new Vector3(130, -53f, 0f);
        RewatdTab = ImageButton;
        _simpleTabController.AddTab(ImageButton, RewardContents, mBaseDepth + 7, "233", "234");
        _simpleTabController.ChangeTab(dispReward ? 1 : 0);



        // When the dialog opens on rewards, the ranking tab button is hidden, so only the reward
        // tab stays visible.
        if(dispReward)
        {
            NGUITools.SetActive(rankingButton.gameObject, false);
        }

        // 説明文
        txt = Util.CreateLabel("Desc", menuBack.gameObject, font);
        Util.SetLabelInfo(txt, Localization.Get("MultiEvent_RankInfo"), mBaseDepth + 6, new Vector3(0, 50 + EdgeBotomY, 0f)
                          , 20, 0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(txt);
        txt.SetDimensions(610, 88);
        txt.alignment = NGUIText.Alignment.Left;
        txt.spacingY = 10;
        txt.color = Color.white;

        //	背景コライダ.
        BoxCollider boxc = gameObject.AddComponent<BoxCollider>();
        boxc.center = new Vector3(0, 0, 0);
        // Spans the whole logical screen on the dialog's root object.
        boxc.size = new Vector3(ScreenSize.x, ScreenSize.y, 1.0f);
    }

    public void OnTab(GameObject go)
    {
        // In any tutorial mode a tap is dropped unless the mode is WaitTabTap and the tapped
        // object is the reward tab. Outside tutorials, every tab tap switches tabs.
        if (IsTut() && (mTutMode != TutMode.WaitTabTap || go != RewatdTab.gameObject))
        {
            return;
        }
        
        _simpleTabController.ChangeTab(go);
    }

    public bool IsOpeneAndRankUpDownDialogClosed()
    {
        // True only after opening has finished and the rank up/down step is either absent or
        // already closed.
        return mbOpened && mbRankUpDownDialogClosed;
    }

    public override void OnOpenFinished()
    {
        mbOpened = true;
        if (mIsRankUpDown)
        {
            // The child is created under this dialog at mBaseDepth + 10, above this dialog's
            // layers, which reach +8. Entering WAIT blocks cancel until OnRankUpDownDialogClosed
            // runs.
            mRankUpDownDialog = Util.CreateGameObject("RankUpDownDialog", gameObject).AddComponent<MPRankUpDownDialog>();
            mRankUpDownDialog.Init(mEventAtras, mIsRankUp, mUserRank);
            mRankUpDownDialog.transform.localPosition = new Vector3(0f, 0f, 0f);
            mRankUpDownDialog.SetClosedCallback(OnRankUpDownDialogClosed);
            mRankUpDownDialog.SetBaseDepth(mBaseDepth + 10);
            mState.Reset(STATE.WAIT, true);

        }
        else
        {
            mbRankUpDownDialogClosed = true;
        }
    }

    public override void OnCloseFinished()
    {
        // Runs once closing has finished; a null callback means nothing further happens.
        if (mCallback != null)
        {
            mCallback();
        }
    }

    public override void Close()
    {
        base.Close();
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    public override void OnBackKeyPress()
    {
        // The back key takes the same path as the close button, with the same guards.
        OnCancelPushed(null);
    }

    /// <summary>
    /// On cancel button pushed.
    /// </summary>
    public virtual void OnCancelPushed(GameObject go)
    {
        if (IsTut())
        {
            return;
        }

        if (GetBusy())
        {
            return;
        }

        if (mState.GetStatus() != STATE.MAIN)
        {
            return;
        }

        mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
        // The sound plays first, then Close defers to DialogBase.
        Close();
    }

    public void SetClosedCallback(OnDialogClosed callback) { mCallback = callback; }

    public void OnRankUpDownDialogClosed()
    {
        // Called by the child dialog when it finishes closing. It drops the reference, sets the
        // closed flag and returns to MAIN, so cancel works again.
        mRankUpDownDialog = null;
        mbRankUpDownDialogClosed = true;
        mState.Reset(STATE.MAIN, true);
    }



    // 現在のタブのインデックス
    public int GetTabIndex()
    {
        // 0 is the ranking tab and 1 is the reward tab, following the AddTab order in BuildDialog.
        return _simpleTabController.NowTab;
    }

    bool IsTut()
    {
        return mTutMode != TutMode.None;
    }
}
