/*
 * Builds and animates a map-screen HUD with Unity and NGUI: a top status bar for hearts, gems and
 * medals, a bottom item row, a menu button, a map info panel, and columns of event, sale, trial,
 * stamp and invite buttons. Awake loads the atlases and creates the anchors. The first Update
 * builds every widget and starts the per-widget coroutines, which do all later work. Slide
 * coroutines write their phase into mMoveStatus, UpdateStatus folds that into mState, and the
 * show/hide coroutines display content only while mState is OPEN. Callbacks set by SetCallback
 * fire as mState moves between CLOSE, MOVE and OPEN.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cockpit : MonoBehaviour
{
    /// <summary>
    /// Depth of the lowest widget layer; widgets are drawn at offsets from it, e.g. the status bar
    /// at 55, its heart frame at 56 and the heart count at 57.
    /// </summary>
    public static readonly int BASE_DEPTH = 55;

    private GameMain mGame;
    /// <summary>
    /// Atlases loaded once in Awake and shared by every Create method; a sprite name only resolves
    /// against the atlas it is paired with at the call site.
    /// </summary>
    private JALTAROImage HudAtlas;
    private JALTAROImage LcHudAtlas;
    private JALTAROImage AnimHudAtlas;
    private JALTAROImage MapHudAtlas;
    private JALTAROImage LcMapHudAtlas;
    private UIFont Font;

    /// <summary>
    /// Map state object found by name in Awake. It receives every button click message and supplies
    /// the on-screen decision, the current map page and the sale dialog state. Update does nothing
    /// while it is null.
    /// </summary>
    private GameStateMap mGSM;
    /// <summary>
    /// Logical screen size from Util.LogScreenSize; its x sets the width of the status bar (x + 4)
    /// and, on 2:1 screens, the width of the item board (x + 10).
    /// </summary>
    private Vector2 mLogScreen = Vector2.zero;

    /// <summary>
    /// Overall cockpit state. It starts at INIT so the first Update builds the widgets, and
    /// afterwards it is set by UpdateStatus from mMoveStatus. The show/hide coroutines read it, so
    /// their content appears only once the cockpit is fully OPEN.
    /// </summary>
    private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);
    /// <summary>
    /// One slot per slide coroutine started with bCheckState true. Each slot is written every frame
    /// by its own coroutine. UpdateStatus needs all slots OPEN to choose OPEN, or all CLOSE to
    /// choose CLOSE.
    /// </summary>
    private List<MOVE_STATUS> mMoveStatus = new List<MOVE_STATUS>();

    /// <summary>
    /// Anchors created in Awake under the state's UI root. T holds the status bar and TL the map
    /// info. TLFix holds the trial, stamp and invite buttons, TR the event and sale buttons, BL the
    /// item row and BR the menu button.
    /// </summary>
    private UIAnchor mAnchorT;
    private UIAnchor mAnchorTL;
    private UIAnchor mAnchorTLFix;
    private UIAnchor mAnchorTR;
    private UIAnchor mAnchorBL;
    private UIAnchor mAnchorBR;
    private UIAnchor mAnchorD;

    /// <summary>
    /// Attention marks created hidden by the Create methods. The SetEnable methods and
    /// UpdateLotteryIcon toggle them, and each is bobbed by its own UpdateMailAttention coroutine.
    /// The SetEnable methods return quietly while a mark is still null, i.e. before the INIT pass
    /// has run.
    /// </summary>
    private UISprite mMailAttention = null;
    private UISprite mLoginLotteryAttention = null;
    private UISprite mMedalStoreAttention = null;
    private UISprite mMenuAttention = null;

    /// <summary>
    /// Copy of mGSM.IsOnScreenCockpit taken each frame by UpdateOnScreenFlag; IsOnScreen hands it
    /// to the slide and button coroutines. It is serialized, so it shows in the inspector.
    /// </summary>
    [SerializeField]
    private bool mIsOnScreen;

    /// <summary>
    /// Record whether each button may be enabled at all. SetAvailableItemButton and
    /// SetAvailableMenuButton only toggle a button while its flag is true, so a button disabled at
    /// build time stays disabled while the row slides in and out.
    /// </summary>
    public bool MailButtonEnble = false;
    public bool MedalStorelButtonEnble = false;
    public bool LoginBonusButtonEnble = false;
    public bool MenuButtonEnble = true;
    /// <summary>
    /// GemPlus button object, set in CreateCockpitStatus and cleared in OnDestroy; mMedalNum
    /// likewise exposes the medal count label object.
    /// </summary>
    public GameObject mGemPlusObject = null;
    public GameObject mMedalNum { get; private set; }
    /// <summary>
    /// Default button sizes. The Create and Update methods overwrite them from the atlas sprite
    /// sizes, and later placement math reads whatever values were written last: the sale button
    /// position, the invite offset and the last-day marks.
    /// </summary>
    private float eventButtunSizeW = 200.0f;
    private float eventButtunSizeH = 190.0f;
    private float specialSaleButtunSizeW = 120.0f;
    private float specialSaleButtunSizeH = 100.0f;
    private float trialButtunSizeW = 200.0f;
    private float trialButtunSizeH = 190.0f;
    private float StampButtunSizeH = 90.0f;

    // コールバック system;
    public delegate void OpenFunction(bool opening);
    /// <summary>
    /// Both delegates receive true when a slide starts and false when it finishes; see the OPEN,
    /// CLOSE and MOVE cases in Update.
    /// </summary>
    public delegate void CloseFunction(bool closing);
    /// <summary>
    /// Stored by SetCallback; a null callback is simply not called.
    /// </summary>
    private OpenFunction mOpenCallback = null;
    private CloseFunction mCloseCallback = null;
    /// <summary>
    /// JellyImageButton components of the four buttons, kept so the slide and tutorial logic can
    /// switch them on and off without looking them up again.
    /// </summary>
    private JellyImageButton mMailJellyButton = null;
    private JellyImageButton mMedalJellyButton = null;
    private JellyImageButton mLotteryJellyButton = null;
    private JellyImageButton mOptionJellyButton = null;
    /// <summary>
    /// Layout offsets in anchor units. START_EXTEND_BUTTUON_Y (-75) is the top of the right-hand
    /// column, and it is also reused as the x centre offset of the heart, gem and medal-help hit
    /// boxes. START_EXTEND_BUTTUON_SPACE (-20) is the gap between stacked buttons and also the y of
    /// the price-off marks.
    /// </summary>
    private const float START_EXTEND_BUTTUON_Y = -75.0f;
    private const float START_EXTEND_BUTTUON_SPACE = -20.0f;
    /// <summary>
    /// Top of the left column: the trial and stamp buttons start from -155 + -20 = -175.
    /// </summary>
    private const float START_TRIAL_BUTTUON_Y = -155.0f;
    /// <summary>
    /// Rest position of the invite button on the TLFix anchor. PHX_INVITEX (55) is also the
    /// starting upward speed given to every bounce animation in this class.
    /// </summary>
    private const float PHX_INVITEX = 55.0f;
    private const float PHX_INVITEY = -250.0f;
    /// <summary>
    /// Stamp progress labels, written by UpdateStampBonusProgress when the stamp button appears.
    /// </summary>
    private UILabel mStampBonusProgressNow;
    private UILabel mStampBonusProgressMax;
    /// <summary>
    /// Gem campaign mark and whether it is currently shown. These are fields so the public
    /// DoUpdateGemCampeignAttention can update the mark outside its polling coroutine.
    /// </summary>
    private UISsSprite mGemCampeignAttention;
    private bool mIsGemCampeignAttentionDraw;

    /// <summary>
    /// Returns a world-space point beside the special sale button: its right-hand centre, moved up
    /// by the button height, or moved down when the season event is on. Returns zero when there is
    /// no sale button.
    /// </summary>
    // This cockpit has no Facebook button, so there is nothing to refresh.
    public void UpdateFbButtonState() {}

    public Vector3 SpecialSaleButtonPos()
    {
        if(SpecialSaleButton == null)
        {
            return Vector3.zero;
        }
        Vector3 wpos = SpecialSaleButton.transform.localPosition;
        if(mGame.IsSeasonEventEnabled())
        {
            // With a sale button height of 100, the returned point is y - 75 - 20 - 100 = y - 195
            // while the season event is on, and y + 100 otherwise. x is moved right by half the
            // width (60 by default) before converting from the parent's space to world space.
            wpos.y += (START_EXTEND_BUTTUON_Y + START_EXTEND_BUTTUON_SPACE - this.specialSaleButtunSizeH);
        }
        else
        {
            wpos.y += this.specialSaleButtunSizeH;
        }
        return SpecialSaleButton.transform.parent.TransformPoint(wpos.x + this.specialSaleButtunSizeW/2.0f, wpos.y , wpos.z);
    }

    //移動状態
    private enum MOVE_STATUS
    {
        /// <summary>
        /// Per-coroutine slide phase. OPENING and CLOSING mean the timer lies between the ends.
        /// OPEN and CLOSE are reached only once the timer passes an end and the final position has
        /// been written.
        /// </summary>
        OPENING = 0,
        OPEN,
        CLOSING,
        CLOSE
    }

    //クロックピット状態
    private enum STATE
    {
        /// <summary>
        /// INIT builds the widgets on the first Update. MOVE means at least one tracked slide is
        /// mid-way, or the slides disagree.
        /// </summary>
        INIT = 0,
        MOVE,
        OPEN,
        CLOSE,
    }

    /// <summary>
    /// Reserves a slot in mMoveStatus for a slide coroutine and returns its index. The slot starts
    /// as CLOSE, matching the coroutine's own starting status. E.g. the third call returns 2.
    /// </summary>
    private int AddMoveStatus()
    {
        int ret = mMoveStatus.Count;
        mMoveStatus.Add(MOVE_STATUS.CLOSE);
        return ret;
    }

    //=============================================================
    //描画状態を変更する関数を登録
    //=============================================================
    public void SetCallback(OpenFunction open, CloseFunction close)
    {
        // Replaces any earlier pair, and either may be null. The open callback gets true when a
        // slide out of CLOSE begins and false once OPEN is reached. The close callback gets true
        // when leaving OPEN and false on reaching CLOSE.
        mOpenCallback = open;
        mCloseCallback = close;
    }
    //=============================================================
    //プレゼントアテンションの描画状態を切り替える
    //=============================================================
    public void SetEnableMailAttention(bool flag)
    {
        // Returns before the item row exists, so calls made before the first Update have no
        // effect.
        if (mMailAttention == null) return;
        NGUITools.SetActive(mMailAttention.gameObject, flag);
    }
    //=============================================================
    //メダルストアのアテンションの描画状態を切り替える
    //=============================================================
    public void SetEnableMedalStoreAttention(bool flag)
    {
        if (mMedalStoreAttention == null) return;
        // Whatever flag is passed in, the mark stays hidden until IsTutorialCompleted(35) returns
        // true.
        bool is_tutorial = mGame.mPlayer.IsTutorialCompleted(35);     // チュートリアル直後は非表示
        if (!is_tutorial)
        {
            flag = false;
        }
        NGUITools.SetActive(mMedalStoreAttention.gameObject, flag);
    }

    //=============================================================
    //メニューのアテンションの描画状態を切り替える
    //=============================================================
    public void SetEnableMenuAttention(bool flag)
    {
        if (mMenuAttention == null) return;
        // Same rule as the medal store mark: a true flag is overridden to false until
        // IsTutorialCompleted(35) returns true.
        bool is_tutorial = mGame.mPlayer.IsTutorialCompleted(35);     // チュートリアル直後は非表示
        if (!is_tutorial)
        {
            flag = false;
        }
        NGUITools.SetActive(mMenuAttention.gameObject, flag);
    }

    // クロックピット初期化;
    void Awake()
    {
        // The GameMain singleton and the object named "GameStateMap" are looked up once here.
        // Update skips all work while mGSM is null.
        mGame = SingletonMonoBehaviour<GameMain>.Instance;
        mGSM = GameObject.Find("GameStateMap").GetComponent<GameStateMap>();

        // All five atlases and the font are loaded before any widget is created in the first
        // Update.
        HudAtlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
        LcHudAtlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
        AnimHudAtlas = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
        MapHudAtlas = SDGraphics.LoadImage(Res.IMAGE.MAPHUD);
        LcMapHudAtlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEMAPHUD);
        Font = SDGraphics.LoadFont();

        mLogScreen = Util.LogScreenSize();
        // Anchors are positioned against the object named "Camera". T and TL come from
        // CreateAnchorEx with a SafeArea offset on x and y respectively; the rest come from
        // CreateAnchor.
        Camera UICamera = GameObject.Find("Camera").GetComponent<Camera>();
        GameObject RootObj = mGSM.StateUIRoot;

        mAnchorT  = Util.CreateAnchorEx("CockpitAnchorT",  RootObj, UIAnchor.Side.Top,        UICamera, SafeArea.AnchorOffsetType.X);
        mAnchorTL = Util.CreateAnchorEx("CockpitAnchorTL", RootObj, UIAnchor.Side.TopLeft,    UICamera, SafeArea.AnchorOffsetType.Y);
        mAnchorTLFix = Util.CreateAnchor("CockpitAnchorTLFix", RootObj, UIAnchor.Side.TopLeft, UICamera, true);
        mAnchorTR = Util.CreateAnchor("CockpitAnchorTR", RootObj, UIAnchor.Side.TopRight, UICamera, true);
        mAnchorBR = Util.CreateAnchor("CockpitAnchorBR", RootObj, UIAnchor.Side.BottomRight, UICamera, false);
        mAnchorBL = Util.CreateAnchor("CockpitAnchorBL", RootObj, UIAnchor.Side.BottomLeft, UICamera, false);

        // With runOnlyOnce set, each NGUI anchor positions its object once and then turns itself
        // off. After that, the slide coroutines can move the anchor objects without the anchor
        // overriding them. TempUpdateAnchor relaxes this for a short time.
        mAnchorT.runOnlyOnce = true;
        mAnchorTL.runOnlyOnce = true;
        mAnchorTLFix.runOnlyOnce = true;
        mAnchorTR.runOnlyOnce = true;
        mAnchorBR.runOnlyOnce = true;
        mAnchorBL.runOnlyOnce = true;
    }



    void Start()
    {

    }

    void Update()
    {
        // Nothing runs until mGSM exists, including the state machine and the on-screen flag.
        if(mGSM == null) return;
        switch(mState.GetStatus())
        {
            case STATE.INIT:

                // Runs once. Every Create method builds its widgets and starts its coroutines. The
                // options and map info are drawn one layer above the rest.
                CreateCockpitStatus(BASE_DEPTH);
                CreateCockpitItems(BASE_DEPTH);
                CreateCockpitOption(BASE_DEPTH + 1);
                CreateCockpitExtend(BASE_DEPTH);
                CreateCockpitTrial(BASE_DEPTH);
                CreateCockpitStampBonus(BASE_DEPTH);
                CreateCockpitMapInfo(BASE_DEPTH + 1);

                // CLOSE rather than OPEN: every slot in mMoveStatus starts as CLOSE, so the state
                // agrees with the slides until they begin to move.
                mState.Change(STATE.CLOSE);

                // Slide duration, read every frame by the slide coroutines. It is 0.01 s while the
                // sale dialog is showing, so the cockpit snaps into place, and 0.4 s otherwise.
                System.Func<float> getMoveTime = () =>
                {
                    return mGSM.IsDispSaleDialog() == true ? 0.01f : 0.4f;
                };

                
                // Each slide moves its anchor from where it is now by the given offset while its
                // on-screen test passes. The top, bottom-left and bottom-right slides register in
                // mMoveStatus and so drive mState. The map info slide passes false and never
                // affects it. The bottom slides use IsOnScreenItem so items can be forced into
                // view.
                StartCoroutine(UpdateCockpitPos(mAnchorT.gameObject,  new Vector3(0.0f, -110.0f - SDGraphics.SafeArea.EdgeTopY, 0.0f), getMoveTime, IsOnScreen, true));
                StartCoroutine(UpdateCockpitPos(mAnchorTL.gameObject, new Vector3(480.0f, 0.0f, 0.0f), getMoveTime, IsOnScreenMapInfo, false));
                // On 2:1 screens the bottom-right slide is 230 units, and two extra coroutines
                // switch the item and menu buttons on and off as those slides begin. Elsewhere the
                // slide is 160 units plus the SafeArea right edge, and the buttons keep their
                // state.
                if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
                {
                    StartCoroutine(UpdateCockpitPos(mAnchorBL.gameObject, new Vector3(0.0f, 105.0f + SDGraphics.SafeArea.EdgeBotomY, 0.0f), getMoveTime, IsOnScreenItem, true));
                    StartCoroutine(UpdateCockpitPos(mAnchorBR.gameObject, new Vector3(-230.0f, 0.0f, 0.0f), getMoveTime, IsOnScreenItem, true));
                    StartCoroutine(UpdateCockpitColor(mAnchorBL.gameObject, getMoveTime, IsOnScreen, SetAvailableItemButton));
                    StartCoroutine(UpdateCockpitColor(mAnchorBR.gameObject, getMoveTime, IsOnScreen, SetAvailableMenuButton));
                }
                else
                {
                    StartCoroutine(UpdateCockpitPos(mAnchorBL.gameObject, new Vector3(0.0f, 105.0f + SDGraphics.SafeArea.EdgeBotomY, 0.0f), getMoveTime, IsOnScreenItem, true));
                    StartCoroutine(UpdateCockpitPos(mAnchorBR.gameObject, new Vector3(-160.0f - SDGraphics.SafeArea.EdgeRightX, 0.0f, 0.0f), getMoveTime, IsOnScreenItem, true));
                }
                
                break;

            // オープン;
            case STATE.OPEN:
                // Guarded by mState.IsChanged(), so the false-argument call is tied to the change
                // into OPEN; the matching true call is made from the MOVE case.
                if(mState.IsChanged())
                {
                    if(mOpenCallback != null)
                    {
                        mOpenCallback(false);
                    }
                }
                break;

            // クローズ;
            case STATE.CLOSE:
                // Same pattern as OPEN: the close callback gets false when the change into CLOSE
                // is seen.
                if(mState.IsChanged())
                {
                    if(mCloseCallback != null)
                    {
                        mCloseCallback(false);
                    }
                }
                break;
            case STATE.MOVE:
                //オープン状態からの移動;
                if (mState.IsChanged())
                {
                    // GetPreStatus tells which way the slide is heading. Leaving OPEN calls the
                    // close callback with true, and leaving CLOSE calls the open callback with
                    // true. Entering MOVE from INIT calls neither.
                    switch (mState.GetPreStatus())
                    {
                        case STATE.OPEN:
                            if (mCloseCallback != null)
                            {
                                mCloseCallback(true);
                            }
                            break;
                        //クローズ状態からの移動
                        case STATE.CLOSE:
                            if (mOpenCallback != null)
                            {
                                mOpenCallback(true);
                            }
                            break;
                    }
                }
                break;
            default:
                break;
        }
        // Order each frame: act on the state chosen in the last frame, let mState.Update() run,
        // read the on-screen flag, then recompute the state from the slide slots. A state chosen
        // here is therefore acted on by the next Update.
        mState.Update();
        UpdateOnScreenFlag();
        UpdateStatus();

    }

    private void UpdateOnScreenFlag()
    {
        // The sale dialog is ended only on the frame the cockpit goes from on-screen to
        // off-screen, not on every off-screen frame.
        bool wasOnScreen = mIsOnScreen;

        mIsOnScreen = mGSM.IsOnScreenCockpit();

        if (wasOnScreen && !mIsOnScreen)
        {
            mGSM.EndDispSaleDialog();
        }
    }

    public void TempUpdateAnchor()
    {
        // Lets all six anchors reposition themselves every frame again; SetRunOnlyOnceDelay
        // returns them to one-shot mode after 1.5 s.
        mAnchorT.runOnlyOnce = false;
        mAnchorTL.runOnlyOnce = false;
        mAnchorTLFix.runOnlyOnce = false;
        mAnchorTR.runOnlyOnce = false;
        mAnchorBR.runOnlyOnce = false;
        mAnchorBL.runOnlyOnce = false;

        // Re-enabling is needed because an anchor in runOnlyOnce mode switches itself off after
        // its single pass.
        mAnchorT.enabled = true;
        mAnchorTL.enabled = true;
        mAnchorTLFix.enabled = true;
        mAnchorTR.enabled = true;
        mAnchorBR.enabled = true;
        mAnchorBL.enabled = true;

        StartCoroutine(SetRunOnlyOnceDelay());
    }

    private System.Collections.IEnumerator SetRunOnlyOnceDelay()
    {
        // After 1.5 s the anchors go back to one-shot mode. Calling TempUpdateAnchor again within
        // that time starts a second timer, and the first timer to finish relocks them.
        yield return new WaitForSeconds(1.5f);

        mAnchorT.runOnlyOnce = true;
        mAnchorTL.runOnlyOnce = true;
        mAnchorTLFix.runOnlyOnce = true;
        mAnchorTR.runOnlyOnce = true;
        mAnchorBR.runOnlyOnce = true;
        mAnchorBL.runOnlyOnce = true;
    }

    //クロックピット状態更新
    private void UpdateStatus()
    {
        // Tallies the slot states: OPEN adds 1, CLOSE subtracts 1, and OPENING and CLOSING add
        // nothing. With three slots, OPEN x3 gives 3 = Count and selects OPEN. CLOSE x3 gives -3
        // and selects CLOSE. OPEN, CLOSE, OPENING gives 0 and selects MOVE.
        int open_count = 0;
        foreach (MOVE_STATUS pre_flag in mMoveStatus)
        {
            switch (pre_flag)
            {
                case MOVE_STATUS.OPEN:
                    ++open_count;
                    break;
                case MOVE_STATUS.CLOSE:
                    --open_count;
                    break;
                default:
                    //動いている時は移動状態;
                    break;
            }
            // The choice is made inside the loop after each slot, so the call made after the last
            // slot, with the full tally, is the final one for the frame. With an empty list the
            // loop does not run and the state is left as it is.
            if (mMoveStatus.Count == open_count)
            {
                mState.Change(STATE.OPEN);
            }
            else if (-(open_count) == mMoveStatus.Count)
            {
                mState.Change(STATE.CLOSE);
            }
            else
            {
                mState.Change(STATE.MOVE);
            }
        }
    }

    // クロックピット削除;
    void OnDestroy()
    {
        // Anchors are destroyed only when an object named "Anchor" can still be found; otherwise
        // the method returns and leaves them.
        if (GameObject.Find("Anchor") == null) return; 
        if(mAnchorT  != null) SDGraphics.SafeDestroy(mAnchorT .gameObject);
        if(mAnchorTL != null) SDGraphics.SafeDestroy(mAnchorTL.gameObject);
        if(mAnchorTLFix != null) SDGraphics.SafeDestroy(mAnchorTLFix.gameObject);
        if(mAnchorTR != null) SDGraphics.SafeDestroy(mAnchorTR.gameObject);
        if(mAnchorBL != null) SDGraphics.SafeDestroy(mAnchorBL.gameObject);
        if(mAnchorBR != null) SDGraphics.SafeDestroy(mAnchorBR.gameObject);
        if(mAnchorD  != null) SDGraphics.SafeDestroy(mAnchorD .gameObject);

        mGemPlusObject = null;
    }

    private bool IsOnScreen()
    {
        return mIsOnScreen;
    }

    private bool IsOnScreenMapInfo()
    {
        // Map info shows only when a current page exists, its index is at most the map that holds
        // PlayableMaxLevel (clamped to 0), and the cockpit is on screen. E.g. if MapNumber returns
        // 2, pages 0 to 2 show the panel and page 3 hides it.
        MapPageData data = mGSM.GetCurrentMapPageData();
        if (data != null)
        {
            if (data.pageIndex <= mGame.mPlayer.MapNumber(Mathf.Max(mGame.mPlayer.PlayableMaxLevel, 0)))
            {
                return IsOnScreen();
            }
            return false;
        }
        return false;
    }

    private bool IsOnScreenItem()
    {
        // Items stay out while the cockpit is on screen, or while the map state forces them to
        // show even though the rest is off screen.
        if (IsOnScreen()) return true;
        if (mGSM == null) return false;
        return mGSM.IsForceDispItems();
    }

    private void CreateCockpitStatus(int baseDepth)
    {
        // ステータスエリア;
        UISprite StatusSP = Util.CreateSprite("Status", mAnchorT.gameObject, HudAtlas);
        // The bar sits 80 + EdgeTopY/2 above the top anchor; the top slide moves the anchor down
        // by 110 + EdgeTopY while on screen, bringing the bar into view.
        Util.SetSpriteInfo(StatusSP, "3", 
                           baseDepth, new Vector3(0.0f, 80.0f + (SDGraphics.SafeArea.EdgeTopY/2), 0.0f), 
                           Vector3.one, false, UIWidget.Pivot.Center);

        // Tiled advanced sprite, so the bar can stretch to the full logical width plus 4 and a
        // height of 80 + EdgeTopY without scaling its art.
        StatusSP.type = UIBasicSprite.Type.Advanced;
        StatusSP.leftType   = UIBasicSprite.AdvancedType.Tiled;
        StatusSP.rightType  = UIBasicSprite.AdvancedType.Tiled;
        StatusSP.topType    = UIBasicSprite.AdvancedType.Tiled;
        StatusSP.bottomType = UIBasicSprite.AdvancedType.Tiled;
        StatusSP.centerType = UIBasicSprite.AdvancedType.Tiled;
        StatusSP.SetDimensions((int)mLogScreen.x + 4, (int)(80.0f + SDGraphics.SafeArea.EdgeTopY));

        // Collider covering the bar's full final size, so touches anywhere on the bar hit it.
        BoxCollider2D StatusBC = StatusSP.gameObject.AddComponent<BoxCollider2D>();
        StatusBC.size = StatusSP.localSize;

        // ハートフレーム;
        float heart_pos_x = 210.0f;
        float heart_pos_y = 0.0f;
        Vector3 heart_scale = new Vector3(0.9f, 0.9f, 1.0f);
        if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
        {
            heart_pos_x = 200.0f;
            heart_pos_y = -(SDGraphics.SafeArea.EdgeTopY / 2) + 8;
            heart_scale = new Vector3(0.86f, 0.86f, 1.0f);
        }
        UISprite HeartSP = Util.CreateSprite("Heart", StatusSP.gameObject, HudAtlas);
        Util.SetSpriteInfo(HeartSP, "4", 
                           baseDepth + 1, new Vector3(-heart_pos_x, heart_pos_y, 0.0f), 
                           Vector3.one, false, UIWidget.Pivot.Center);
        HeartSP.gameObject.transform.localScale = heart_scale;

		// ハートINF;
		UISprite InfiniteHeartSP = Util.CreateSprite("InfiniteHeart", HeartSP.gameObject, HudAtlas);
		// The infinite-heart sprite and the count label share almost the same spot (-65 and -70);
		// UpdateHeartInfo shows one and hides the other.
		Util.SetSpriteInfo(InfiniteHeartSP, "408",
						   baseDepth + 2, new Vector3(-65.0f, 0.0f, 0.0f),
						   Vector3.one, false, UIWidget.Pivot.Center);

		// ハートNum;
		UILabel HeartNum = Util.CreateLabel("HeartNum", HeartSP.gameObject, Font);
        // Initial text only; UpdateHeartInfo rewrites it whenever LifeCount changes.
        Util.SetLabelInfo(HeartNum, "" + mGame.mPlayer.LifeCount,
                          baseDepth + 2, new Vector3(-70.0f, -2.0f, 0.0f), 28, 0, 0, UIWidget.Pivot.Center);
        HeartNum.effectStyle = UILabel.Effect.Shadow;
        HeartNum.effectDistance = new Vector2(2.0f, 2.0f);
        HeartNum.effectColor = new Color(0.0f, 0.0f, 0.0f, 0.3f);

        // ハート回復時間;
        UILabel HeartTime = Util.CreateLabel("HeartTime", HeartSP.gameObject, Font);
        // Starts with the full-hearts text. UpdateHeartInfo switches it to an m:ss countdown while
        // hearts recover or while infinite hearts last.
        Util.SetLabelInfo(HeartTime, Localization.Get("HUD_LifeMax"),
                          baseDepth + 2, new Vector3(23.0f, -1.0f, 0.0f), 28, 0, 0, UIWidget.Pivot.Center);
        HeartTime.overflowMethod = UILabel.Overflow.ShrinkContent;
        HeartTime.color = Def.DEFAULT_MESSAGE_COLOR;
        HeartTime.SetDimensions(110, 30);

		// MaxHeartアップフレーム;
		UISprite MaxHeartUpSP = Util.CreateSprite("MaxHeartUpFrame", HeartSP.gameObject, LcHudAtlas);
		// The max-heart-up frame and its date label start visible here; UpdateHeartInfo hides them
		// on its first pass when MaxHeartUp is off.
		Util.SetSpriteInfo(MaxHeartUpSP, "122",
						   baseDepth + 2, new Vector3(11.0f, -33.0f, 0.0f),
						   Vector3.one, false, UIWidget.Pivot.Center);

		// MaxHeartUp時間表示;
		UILabel MaxHeartTime = Util.CreateLabel("MaxHeartTime", MaxHeartUpSP.gameObject, Font);
		Util.SetLabelInfo(MaxHeartTime, "",
						  baseDepth + 3, new Vector3(41.0f, -3.0f, 0.0f), 20, 0, 0, UIWidget.Pivot.Center);
		MaxHeartTime.overflowMethod = UILabel.Overflow.ShrinkContent;
		MaxHeartTime.color = Def.DEFAULT_MESSAGE_COLOR;
		MaxHeartTime.SetDimensions(110, 30);

		// ハートパラメータ更新処理起動;
		StartCoroutine(UpdateHeartInfo(HeartNum, HeartTime, InfiniteHeartSP, MaxHeartUpSP, MaxHeartTime));

        // ハートプラスボタン;
        UIImageButton HeartPlus = Util.CreateJellyImageButton("HeartPlus", HeartSP.gameObject, HudAtlas);
        Util.SetImageButtonInfo(HeartPlus, "12", "12", "12",
                                baseDepth + 2, new Vector3(100.0f, 0.0f, 0.0f), Vector3.one);
        Util.AddImageButtonMessage(HeartPlus, mGSM.gameObject,
                                   "OnHeartPushed", UIButtonMessage.Trigger.OnClick);
        // Hit box widened to 200x50 and centred 75 left of the button, which sits at x=100 in the
        // heart frame. It spans x -75 to 125, covering most of the heart frame rather than just
        // the plus icon.
        BoxCollider wBC = HeartPlus.GetComponent<BoxCollider>();
        if (wBC != null)
        {
            wBC.center = new Vector3(START_EXTEND_BUTTUON_Y, 0, 0);
            wBC.size = new Vector3(200, 50, 1);
        }
        // Keeps the plus button enabled only while normal hearts are below full.
        StartCoroutine(UpdateHeartPlusButton(HeartPlus));

        //特大セール用のアテンションマーク
        var attenseq_saleno = Res.ANIMATION_INDEX.POFF_HEART_APPEAL;
        // Price-off mark on the heart frame, created hidden. It is shown only by
        // UpdateHeartPriceOffCampeignAttention, while a heart campaign runs and the cockpit is
        // OPEN.
        UISsSprite SaleAttention = Util.CreateUISsSprite("HeartPriceOff", HeartSP.gameObject, attenseq_saleno,
                                        Vector3.zero, Vector3.one,
                                        baseDepth + 3);
        SaleAttention.transform.localPosition = new Vector3(-70, START_EXTEND_BUTTUON_SPACE, 0);
        NGUITools.SetActive(SaleAttention.gameObject, false);
        StartCoroutine(UpdateHeartPriceOffCampeignAttention(SaleAttention));


        // Gemフレーム;
        UISprite GemSP = Util.CreateSprite("Gem", StatusSP.gameObject, HudAtlas);
        Util.SetSpriteInfo(GemSP, "56", baseDepth + 1, new Vector3(0.0f, heart_pos_y, 0.0f),
                           Vector3.one, false, UIWidget.Pivot.Center);
        GemSP.gameObject.transform.localScale = heart_scale;
        
        // GEMNum;
        UILabel GemNum = Util.CreateLabel("SDNum", GemSP.gameObject, Font);
        // Right-pivoted at x=50, so the number grows leftwards as digits are added.
        Util.SetLabelInfo(GemNum, "" + mGame.mPlayer.Dollar,
                          baseDepth + 2, new Vector3(50.0f, 0.0f, 0.0f), 28, 0, 0, UIWidget.Pivot.Right);
        DialogBase.SetDialogLabelEffect(GemNum);
        
        // GEMパラメータ更新処理起動;
        StartCoroutine(UpdateGemNum(GemNum));
        
        // GEMプラスボタン;
        UIImageButton GemPlus = Util.CreateJellyImageButton("GemPlus", GemSP.gameObject, HudAtlas);
        Util.SetImageButtonInfo(GemPlus, "12", "12", "12",
                                baseDepth + 2, new Vector3(100.0f, 0.0f, 0.0f), Vector3.one);
        Util.AddImageButtonMessage(GemPlus, mGSM.gameObject,
                                   "OnSDPushed", UIButtonMessage.Trigger.OnClick);
        // Same widened hit box as the heart plus button: 200x50, centred 75 left of the button.
        BoxCollider wGemPlus_BC = GemPlus.GetComponent<BoxCollider>();
        if (wGemPlus_BC != null)
        {
            wGemPlus_BC.center = new Vector3(START_EXTEND_BUTTUON_Y, 0, 0);
            wGemPlus_BC.size = new Vector3(200, 50, 1);
        }
        mGemPlusObject = GemPlus.gameObject;

        // GEMストア用のアテンションマーク
        var attenseq_gemstore = Res.ANIMATION_INDEX.POFF_HEART_APPEAL;
        // The gem price-off mark uses the same animation and offset as the heart one. It is driven
        // by the gem campaign poller, which keeps it in mGemCampeignAttention.
        UISsSprite SaleAttention_gem = Util.CreateUISsSprite("GemPriceOff", GemSP.gameObject, attenseq_gemstore,
                                        Vector3.zero, Vector3.one,
                                        baseDepth + 3);
        SaleAttention_gem.transform.localPosition = new Vector3(-70, START_EXTEND_BUTTUON_SPACE, 0);
        NGUITools.SetActive(SaleAttention_gem.gameObject, false);
        StartCoroutine(UpdateGemCampeignAttention(SaleAttention_gem));



		// Medalフレーム;
		UISprite MedalSP = Util.CreateSprite("Medal", StatusSP.gameObject, AnimHudAtlas);
		Util.SetSpriteInfo(MedalSP, "87", baseDepth + 1, new Vector3(heart_pos_x, heart_pos_y, 0.0f),
							Vector3.one, false, UIWidget.Pivot.Center);
		MedalSP.gameObject.transform.localScale = heart_scale;

		// MEDALNum;
		UILabel MedalNum = Util.CreateLabel("MedalNum", MedalSP.gameObject, Font);
		Util.SetLabelInfo(MedalNum, "" + mGame.mPlayer.Medal,
						  baseDepth + 2, new Vector3(50.0f, 0.0f, 0.0f), 28, 0, 0, UIWidget.Pivot.Right);
		DialogBase.SetDialogLabelEffect(MedalNum);
        mMedalNum = MedalNum.gameObject;

        // Medalパラメータ更新処理起動;
        StartCoroutine(UpdateMedalNum(MedalNum));

		// メダルヘルプボタン;
		UIImageButton MedalHelp = Util.CreateJellyImageButton("Help", MedalSP.gameObject, AnimHudAtlas);
		Util.SetImageButtonInfo(MedalHelp, "81", "81", "81",
								baseDepth + 2, new Vector3(85.0f, 0.0f, 0.0f), Vector3.one);
		Util.AddImageButtonMessage(MedalHelp, mGSM.gameObject,
								   "OnMedalHelpPushed", UIButtonMessage.Trigger.OnClick);
		// Medal help hit box: 200x50, centred at 85 - 75 = 10 in the medal frame. The button
		// itself is drawn at 0.8 of its base scale.
		BoxCollider wMedalHelp_BC = MedalHelp.GetComponent<BoxCollider>();
		if (wMedalHelp_BC != null)
		{
			wMedalHelp_BC.center = new Vector3(START_EXTEND_BUTTUON_Y, 0, 0);
			wMedalHelp_BC.size = new Vector3(200, 50, 1);
		}
        MedalHelp.GetComponent<JellyImageButton>().SetBaseScale(0.8f);
	}

    public GameObject MailBoxButton { get; private set; }
    public GameObject MedalStoreButton { get; private set; }
    public GameObject LoginLotteryButton { get; private set; }
    public GameObject OptionButton { get; private set; }

    private void CreateCockpitItems(int baseDepth)
    {
        // 現在位置;
        Vector3 ItemPos = new Vector3(179.0f, -65.0f, 0.0f);

        // 土台"Items";
        GameObject ItemAnchor = Util.CreateGameObject("Items", mAnchorBL.gameObject);
        ItemAnchor.transform.localPosition = ItemPos;

        // The board is created under the anchor itself, not under "Items", and before the buttons.
        CreateItemBord(ItemPos, baseDepth);

        // アイテムボタン;
        const float ItemY = 10.0f;
        float ItemX = -120f;
        const float Space = 105.0f;

        float ItemOfsX = ItemX;
        if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
        {
            Vector4 item_padding_prop = LcMapHudAtlas.GetPadding(1);
            ItemOfsX = ItemX + SDGraphics.SafeArea.EdgeLeftX - (item_padding_prop.x) - 9;
        }

        // ギフトボタン;
        UIImageButton GiftButton = Util.CreateJellyImageButton("Mail", ItemAnchor.gameObject, LcMapHudAtlas);
        Util.SetImageButtonInfo(GiftButton, "1", "1", "1",
                                baseDepth + 1, new Vector3(ItemOfsX, ItemY, 0.0f), Vector3.one);
        Util.AddImageButtonMessage(GiftButton, mGSM.gameObject,
                                   "OnGiftPushed", UIButtonMessage.Trigger.OnClick);

        mMailJellyButton = GiftButton.GetComponent<JellyImageButton>();

        // Besides disabling the button now, the flag stops SetAvailableItemButton from re-enabling
        // mail during slides until it is set again.
        MailButtonEnble = mGame.mPlayer.IsTutorialCompleted(35);    // チュートリアル途中はメール廃止
        if (!MailButtonEnble)
        {
            mMailJellyButton.SetButtonEnable(false);
        }

        MailBoxButton = GiftButton.gameObject;

        // ギフトのアテンションマーク;
        mMailAttention = Util.CreateSprite("GiftAttention", GiftButton.gameObject, HudAtlas);
        Util.SetSpriteInfo(mMailAttention, "192", baseDepth + 2, new Vector3(30.0f, -10.0f, 0.0f),
                           Vector3.one, false, UIWidget.Pivot.Center);
        NGUITools.SetActive(mMailAttention.gameObject, false);
        // Each attention mark gets its own bob coroutine; whether the mark is visible is decided
        // elsewhere.
        StartCoroutine(UpdateMailAttention(mMailAttention));


        // メダルストア
        ItemOfsX += Space;

        UIImageButton MedalStoreImageButton = Util.CreateJellyImageButton("MedalStore", ItemAnchor.gameObject, LcMapHudAtlas);
        Util.SetImageButtonInfo(MedalStoreImageButton, "2", "2", "2",
                                baseDepth + 1, new Vector3(ItemOfsX, ItemY, 0.0f), Vector3.one);
        Util.AddImageButtonMessage(MedalStoreImageButton, mGSM.gameObject,
                                   "OnMedalStorePushed", UIButtonMessage.Trigger.OnClick);

        mMedalJellyButton = MedalStoreImageButton.GetComponent<JellyImageButton>();

        // Defaults to true and drops to false when the store icon is not enabled. It is the flag,
        // not just the button state, that keeps SetAvailableItemButton from turning a disabled
        // store on.
        MedalStorelButtonEnble = true;  // チュートリアル中がメダルストアへハマらない様に可視状態を保存

        if (!mGame.IsEnableMedalStoreIcon() )
        {
            mMedalJellyButton.SetButtonEnable(false);

            MedalStorelButtonEnble = false;  // チュートリアル中がメダルストアへハマらない様に可視状態を保存
        }

        MedalStoreButton = MedalStoreImageButton.gameObject;
        
        // メダルストアのアテンションマーク;
        mMedalStoreAttention = Util.CreateSprite("MedalAttention", MedalStoreImageButton.gameObject, HudAtlas);
        Util.SetSpriteInfo(mMedalStoreAttention, "192", baseDepth + 2, new Vector3(30.0f, -10.0f, 0.0f),
                           Vector3.one, false, UIWidget.Pivot.Center);
        NGUITools.SetActive(mMedalStoreAttention.gameObject, false);
        StartCoroutine(UpdateMailAttention(mMedalStoreAttention));


        // ログインボーナスルーレット
        ItemOfsX += Space;

        UIImageButton LoginLotteryImageButton = Util.CreateJellyImageButton("LoginLottery", ItemAnchor.gameObject, LcMapHudAtlas);
        Util.SetImageButtonInfo(LoginLotteryImageButton, "23", "23", "23",
                                baseDepth + 1, new Vector3(ItemOfsX, ItemY, 0.0f), Vector3.one);
        Util.AddImageButtonMessage(LoginLotteryImageButton, mGSM.gameObject,
                                   "OnLoginLotteryPushed", UIButtonMessage.Trigger.OnClick);

        mLotteryJellyButton = LoginLotteryImageButton.GetComponent<JellyImageButton>();

        LoginLotteryButton = LoginLotteryImageButton.gameObject;

        // The lottery starts disabled; only UpdateLotteryIcon turns it on.
        LoginBonusButtonEnble = false;
        mLotteryJellyButton.SetButtonEnable(LoginBonusButtonEnble);

        // ログインボーナスのアテンションマーク;
        mLoginLotteryAttention = Util.CreateSprite("loginlotteryAttention", LoginLotteryImageButton.gameObject, HudAtlas);
        Util.SetSpriteInfo(mLoginLotteryAttention, "192", baseDepth + 2, new Vector3(30.0f, -10.0f, 0.0f),
                           Vector3.one, false, UIWidget.Pivot.Center);
        NGUITools.SetActive(mLoginLotteryAttention.gameObject, false);
        StartCoroutine(UpdateMailAttention(mLoginLotteryAttention));

        ItemOfsX += Space;
    }

    private void CreateItemBord(Vector3 ItemPos, int depth)
    {
        // Itemボード;
        UISprite Bord;
        // The default board is 360x80, centred at the row origin and taken from the HUD atlas. On
        // 2:1 screens it is taken from the map HUD atlas instead: it spans the logical width plus
        // 10, is 160 tall, and is centred at half that width, 90 below the anchor.
        int ItemWidth = 360;
        int ItemHeight = 80;
        if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
        {
            Bord = Util.CreateSprite("Bord", mAnchorBL.gameObject, MapHudAtlas);
            ItemWidth = (int)(mLogScreen.x + 10);
            ItemHeight = 160;
            Util.SetSpriteInfo(Bord, "98", depth, new Vector3(ItemWidth / 2.0f, -90.0f, ItemPos.z),
                               Vector3.one, false, UIWidget.Pivot.Center);
        }
        else
        {
           Bord = Util.CreateSprite("Bord", mAnchorBL.gameObject, HudAtlas);
            Util.SetSpriteInfo(Bord, "5", depth, ItemPos,
                               Vector3.one, false, UIWidget.Pivot.Center);
        }

        // Tiled advanced sprite, so SetDimensions stretches the board without scaling its art; the
        // collider is then sized from the final size.
        Bord.type = UIBasicSprite.Type.Advanced;
        Bord.leftType   = UIBasicSprite.AdvancedType.Tiled;
        Bord.rightType  = UIBasicSprite.AdvancedType.Tiled;
        Bord.topType    = UIBasicSprite.AdvancedType.Tiled;
        Bord.bottomType = UIBasicSprite.AdvancedType.Tiled;
        Bord.centerType = UIBasicSprite.AdvancedType.Tiled;
        Bord.SetDimensions(ItemWidth, ItemHeight);

        BoxCollider2D BoxCol = Bord.gameObject.AddComponent<BoxCollider2D>();
        BoxCol.size = Bord.localSize;
    }

    private void CreateCockpitOption(int baseDepth)
    {
        // 現在位置;
        const string attense = "29";
        // The default menu button spot is (115, 25) on the bottom-right anchor.
        int itemX = 115;
        float itemY = 25.0f;


        // オプションボタン;
        UIImageButton OptButton = Util.CreateJellyImageButton("Menu", mAnchorBR.gameObject, MapHudAtlas);
        if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
        {
            // On 2:1 screens x is 126, and y is half the sprite height (integer division, e.g. 101
            // gives 50) plus the SafeArea bottom edge plus 10. A bar sprite is also laid under the
            // button at (115, 85).
            UISpriteData size = OptButton.target.atlas.GetSprite(attense);
            itemX = 126;
            itemY = size.height/2 + SDGraphics.SafeArea.EdgeBotomY + 10;

            UISprite menuBar = Util.CreateSprite("MenuBar", mAnchorBR.gameObject, MapHudAtlas);
            Util.SetSpriteInfo(menuBar, "97", baseDepth,
                               new Vector3(115, 85, 0), Vector3.one, false, UIWidget.Pivot.Center);

        }
        Util.SetImageButtonInfo(OptButton, attense, attense, attense,
                                baseDepth + 1, new Vector3(itemX, itemY, 0.0f), Vector3.one);
        Util.AddImageButtonMessage(OptButton, mGSM.gameObject,
                                   "OnMenuIconPushed", UIButtonMessage.Trigger.OnClick);
        mOptionJellyButton = OptButton.GetComponent<JellyImageButton>() as JellyImageButton;
        
        OptionButton = OptButton.gameObject;

        mOptionJellyButton.SetEffectScale(0.75f);

        // The menu is always usable on non-2:1 screens. On 2:1 screens it starts disabled until
        // tutorial 0 is completed; UpdateMenuActivation polls each frame and enables it, setting
        // MenuButtonEnble, once that happens.
        MenuButtonEnble = true;
        if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
        {
            MenuButtonEnble = mGame.mPlayer.IsTutorialCompleted(0); // チュートリアル開始前は無効状態
            if (!MenuButtonEnble)
            {
                mOptionJellyButton.SetButtonEnable(false);

                StartCoroutine(UpdateMenuActivation(mOptionJellyButton));
            }
        }

        // メニューのアテンションマーク;
        mMenuAttention = Util.CreateSprite("menuAttention", OptButton.gameObject, HudAtlas);
        // This mark is offset up and to the left of the menu button, unlike the lower-right offset
        // used on the item buttons.
        Util.SetSpriteInfo(mMenuAttention, "192", baseDepth + 2, new Vector3(-50.0f, 30.0f, 0.0f),
                           Vector3.one, false, UIWidget.Pivot.Center);
        NGUITools.SetActive(mMenuAttention.gameObject, false);
        StartCoroutine(UpdateMailAttention(mMenuAttention));
    }

    public GameObject EventButton { get; private set; }
    public UISprite LastDaySprite { get; private set; }
    public GameObject SpecialSaleButton { get; private set; }

    private void CreateCockpitExtend(int baseDepth)
    {
        // Running y of the right-hand column, moved down past each button that is created.
        float ExtendButtonY = 0.0f;

        // The event and sale buttons are built only when event buttons are in use and the season
        // event button is visible at build time. Later visibility is handled by their coroutines.
        if (GameMain.USE_EVENT_BUTTON)
        {
            //events
            if (mGame.IsSeasonEventButtonVisible())
            {
                UIImageButton EventButton = Util.CreateJellyImageButton("Event", mAnchorTR.gameObject, LcMapHudAtlas);

                string btnBaseName = mGame.GetEventNoticeIconName();
                UISpriteData size = EventButton.target.atlas.GetSprite(btnBaseName);

                // The event size includes the sprite padding, e.g. width 180 with 10 padding each
                // side gives 200. The button is centred half its width left of the top-right
                // anchor and half its height below -75; with height 190 it sits at y -170.
                this.eventButtunSizeW = size.width + (size.paddingLeft + size.paddingRight);
                this.eventButtunSizeH = size.height + (size.paddingBottom + size.paddingTop);

                ExtendButtonY = -eventButtunSizeH / 2 + START_EXTEND_BUTTUON_Y;

                Util.SetImageButtonInfo(EventButton,
                                        btnBaseName, btnBaseName, btnBaseName,
                                        baseDepth,
                                        new Vector3(-eventButtunSizeW / 2, ExtendButtonY, 0.0f), Vector3.one);
                Util.AddImageButtonMessage(EventButton, mGSM.gameObject,
                                            "OnSeasonEventPushed", UIButtonMessage.Trigger.OnClick);
                this.EventButton = EventButton.gameObject;

                // イベント行く行くえフレーム;
                UISprite EventBord = Util.CreateSprite("Bord", EventButton.target.gameObject, LcMapHudAtlas);

                string bordName = "16";
                Util.SetSpriteInfo(EventBord, bordName,
                                   baseDepth + 1, new Vector3(0, -eventButtunSizeH / 2, 0),
                                   Vector3.one, false, UIWidget.Pivot.Center);
                NGUITools.SetActive(EventBord.gameObject, false);
                UIFont Font = SDGraphics.LoadFont();
                UILabel EventLabel = Util.CreateLabel("Desc", EventBord.gameObject, Font);
                Util.SetLabelInfo(EventLabel, string.Empty, baseDepth + 2,
                                new Vector3(6.5f, -5.0f, 0), 18, 0, 0, UIWidget.Pivot.Center);
                EventLabel.color = Color.white;
                EventLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
                EventLabel.SetDimensions(130, 22);

                // The event button runs its own bounce-and-fade coroutine; the board under it
                // reuses the generic message fader with a countdown label.
                StartCoroutine(UpdateEventButton(EventButton, EventBord, baseDepth));
                // The board shows while the season event is enabled; its sprite name is the fixed
                // bordName.
                System.Func<bool> getEnabled = () =>
                {
                    return mGame.IsSeasonEventEnabled();
                };
                System.Func<string> getBordName = () =>
                {
                    return bordName;
                };

                // Remaining-time text. Whole days are shown when at least one day is left (1 day 3
                // h shows 1). Otherwise hours, minutes and seconds are shown (5 h 4 m 3 s shows 5,
                // 4, 3), and zeros once time has run out. Nothing is written while
                // GameMain.EventInfo is null.
                System.Action<UILabel> updateDesc = (label) =>
                {
                    System.TimeSpan remainTime = mGame.GetSeasonEventRemainTime();
                    if (GameMain.EventInfo == null)
                    {
                        return;
                    }

                    if (remainTime.Days > 0)
                    {
                        label.text = Util.MakeLText("SeasonEvent_Remaining_Day", remainTime.Days);
                    }
                    else if (remainTime.TotalSeconds > 0)
                    {
                        label.text = Util.MakeLText("SeasonEvent_Remaining_Time", (int)(remainTime.TotalHours), remainTime.Minutes, remainTime.Seconds);
                    }
                    else
                    {
                        label.text = Util.MakeLText("SeasonEvent_Remaining_Time", 0, 0, 0);
                    }
                };

                StartCoroutine(UpdateTrialMessage(EventBord,
                                                  baseDepth, getEnabled,
                                                  getBordName,
                                                  EventLabel, updateDesc)
                );

                // Moves the running y to the bottom of the event button: with height 190, -170 -
                // 95 = -265.
                ExtendButtonY += -eventButtunSizeH / 2;
            }
        }

        // EventButton here is the property, which is set only when the event button was created
        // above, so there is no sale button without an event button.
        if (EventButton != null)
        {
            //バーゲンセール
            UIImageButton SpecialSaleButton = Util.CreateJellyImageButton("SpecialSale", mAnchorTR.gameObject, LcHudAtlas);

            string SaleBtnBaseName = "" + mGame.GetSpecialSaleIconName();
            UISpriteData size = SpecialSaleButton.target.atlas.GetSprite(SaleBtnBaseName);

            // Unlike the event button, the sale size subtracts the padding, e.g. 140x120 with 10
            // padding on each side gives 120x100.
            this.specialSaleButtunSizeW = size.width - (size.paddingLeft + size.paddingRight);
            this.specialSaleButtunSizeH = size.height - (size.paddingBottom + size.paddingTop);

            // Placed 10 in from the right edge, below the running y: with y -265 and height 100,
            // -265 - 50 - 20 = -335. UpdateSpecialSaleButton recomputes y every frame.
            Util.SetImageButtonInfo(SpecialSaleButton,
                                    SaleBtnBaseName, SaleBtnBaseName, SaleBtnBaseName, 
                                    baseDepth,
                                    new Vector3(-specialSaleButtunSizeW / 2 - 10.0f, ExtendButtonY - specialSaleButtunSizeH / 2 + START_EXTEND_BUTTUON_SPACE, 0.0f), Vector3.one);
            Util.AddImageButtonMessage(SpecialSaleButton, mGSM.gameObject,
                                       "OnSpecialSalePushed", UIButtonMessage.Trigger.OnClick);
            // 通知アトラス;
            UISprite SaleAttention = Util.CreateSprite("SaleAttention", SpecialSaleButton.gameObject, LcHudAtlas);

            // The attention sprite sits half the button height below the button's centre, and 19
            // further down for the "129" icon.
            Vector3 attensePos = new Vector3(0, -specialSaleButtunSizeH / 2, 0);
            if (SaleBtnBaseName == "129")
            {
                attensePos.y -= 19;
            } 

            Util.SetSpriteInfo(SaleAttention, "113",
                               baseDepth + 1, attensePos,
                               Vector3.one, false, UIWidget.Pivot.Center);

            StartCoroutine(UpdateSpecialSaleButton(SpecialSaleButton, SaleAttention, baseDepth));

            this.SpecialSaleButton = SpecialSaleButton.gameObject;

            ExtendButtonY += 200.0f;
        }
    }

    public GameObject TrialEventButton { get; private set; }

    private void CreateCockpitTrial(int baseDepth)
    {
        float TrialButtonY = 0.0f;
        // The left column starts at -175. A button of height 190 is centred at -95 - 175 = -270,
        // and x is half its width, so its left edge meets the anchor.
        float trialPositionY = START_TRIAL_BUTTUON_Y + START_EXTEND_BUTTUON_SPACE;
        if (mGame.IsTrialEventButtonVisible())
        {
            //events
            UIImageButton EventButton = Util.CreateJellyImageButton("TrialEvent", mAnchorTLFix.gameObject, LcMapHudAtlas);

            string btnBaseName = mGame.GetTrialEventNoticeIconName();
            UISpriteData size = EventButton.target.atlas.GetSprite(btnBaseName);

            this.trialButtunSizeW= size.width + (size.paddingLeft + size.paddingRight);
            this.trialButtunSizeH= size.height + (size.paddingBottom + size.paddingTop);

            TrialButtonY = -trialButtunSizeH / 2 + trialPositionY;

            Util.SetImageButtonInfo(EventButton,
                                    btnBaseName, btnBaseName, btnBaseName,
                                    baseDepth, new Vector3(trialButtunSizeW / 2, TrialButtonY, 0.0f), Vector3.one);
            Util.AddImageButtonMessage(EventButton, mGSM.gameObject,
                                        "OnTrialEventPushed", UIButtonMessage.Trigger.OnClick);
            // Writes TrialButtonEnble each time it runs, and a forced-off trial event reports
            // false. The stamp bonus lambdas read that field, so the stamp button and its message
            // stay hidden while the trial button is enabled.
            System.Func<bool> getEnabled = () =>
            {
                if (mGame.mIsForceDispOffTrialEvent)
                {
                    this.TrialButtonEnble = false;
                    return false;
                }

                this.TrialButtonEnble = mGame.IsTrialEventEnabled();
                return this.TrialButtonEnble;
            };
            System.Func<string> getBordName = () =>
            {
                // The icon name is re-read whenever the button is shown, so a changed notice icon
                // is picked up on its next appearance.
                return mGame.GetTrialEventNoticeIconName();
            };
            StartCoroutine(UpdateTrialButton(EventButton, trialPositionY,
                baseDepth,
                getEnabled,
                getBordName));

            this.TrialEventButton = EventButton.gameObject;

            // メッセージフレーム;
            string MsgIconName = mGame.GetTrialEventMessageIconName();
            // The message icon hangs 52 below the trial button and starts hidden. It fades in only
            // while the trial event is not forced off, is not on its last day, and has its message
            // enabled.
            UISprite MessageIcon = Util.CreateSprite("MessageIcon", EventButton.target.gameObject, LcHudAtlas);
            Util.SetSpriteInfo(MessageIcon, MsgIconName,
                                baseDepth + 1, new Vector3(0, -52.0f, 0), Vector3.one, false, UIWidget.Pivot.Center);
            NGUITools.SetActive(MessageIcon.gameObject, false);

            System.Func<bool> getMessageEnabled = () =>
            {
                if (mGame.mIsForceDispOffTrialEvent)
                {
                    return false;
                }

                if (mGame.IsTrialEventLastDay())
                {
                    return false;
                }
                return mGame.IsTrialEventMessageEnabled();
            };
            System.Func<string> getMessageIconName = () =>
            {
                return mGame.GetTrialEventMessageIconName();
            };

            StartCoroutine(UpdateTrialMessage(MessageIcon, baseDepth,
                                              getMessageEnabled,
                                              getMessageIconName)
            );

            // 残り日数フレーム;
            UISprite LastDay = Util.CreateSprite("LastDay", EventButton.gameObject, LcHudAtlas);
            // The last-day mark starts hidden at (45, TrialButtonY + 100). UpdateTrialLastDay
            // moves it under the button and shows it on the last day once the message icon is not
            // active.
            Util.SetSpriteInfo(LastDay, "49",
                               baseDepth + 1, new Vector3(45.0f, TrialButtonY + 100, 0.0f),
                               Vector3.one, false, UIWidget.Pivot.Center);
            NGUITools.SetActive(LastDay.gameObject, false);

            StartCoroutine(UpdateTrialLastDay(LastDay, MessageIcon));

            TrialButtonY += -trialButtunSizeH / 2;
        }
    }

    public GameObject StampBonusButton { get; private set; }
    public bool StampBonusButtonEnble { get; private set; }
    public int StampBonusEableID { get; private set; }
    public bool mDisplayedBeginnerStampBonusButtonOnce { get; private set; }

    private void CreateCockpitStampBonus(int baseDepth)
    {
        // The whole stamp section, including the invite button, is skipped when the stamp button
        // is not visible at build time.
        if (mGame.IsStampBonusButtonVisible() == false)
        {
            return;
        }
        UIFont Font = SDGraphics.LoadFont();

        float TrialButtonY = 0.0f;
        // Same slot as the trial button (-175), kept as an int so the height division is integer:
        // height 91 gives -45 - 175 = -220. x is half the width plus 10.
        int trialPositionY = (int)(START_TRIAL_BUTTUON_Y + START_EXTEND_BUTTUON_SPACE);

        UIImageButton IconButton = Util.CreateJellyImageButton("Icon", mAnchorTLFix.gameObject, LcMapHudAtlas);

        string btnBaseName = "15";
        UISpriteData size = IconButton.target.atlas.GetSprite(btnBaseName);

        int width = size.width + (size.paddingLeft + size.paddingRight);
        int height = size.height + (size.paddingBottom + size.paddingTop);

        // Stored so UpdatePHXInviteButton can push the invite button down by this height while the
        // stamp button is active.
        StampButtunSizeH = height;

        TrialButtonY = -height / 2 + trialPositionY;

        Util.SetImageButtonInfo(IconButton,
                                btnBaseName, btnBaseName, btnBaseName,
                                baseDepth, new Vector3(width / 2 + 10, TrialButtonY, 0.0f), Vector3.one);
        Util.AddImageButtonMessage(IconButton, mGSM.gameObject,
                                    "OnStampBonusPushed", UIButtonMessage.Trigger.OnClick);

        this.StampBonusButton = IconButton.gameObject;

        // Enabled only when the stamp event is not forced off, the trial button is disabled, and a
        // stamp campaign record is found; a completed beginner stamp turns it back off.
        // TrialButtonEnble is checked first. When it is true, IsStampBonusEnabled is not called
        // and record stays null, and record.ID is read only while the flag is still true.
        System.Func<bool> getEnabled = () =>
        {
            if (mGame.mIsForceDispOffStampEvent)
            {
                this.StampBonusButtonEnble = false;
                return false;
            }

            DailyCampaignEntry record = null;
            this.StampBonusButtonEnble = (this.TrialButtonEnble == false) &&
                                            mGame.IsStampBonusEnabled(out record);

            if (StampBonusButtonEnble && mGame.mPlayer.IsBeginnerStampBonusCompleted(record.ID))
            {
                this.StampBonusButtonEnble = false;
            }

            // Remembers in a public flag that the beginner stamp button has been shown at least
            // once; nothing here resets it.
            if (StampBonusButtonEnble && BeginnerStampBonusInfo.EqualsEventID(record.ID))
            {
                this.mDisplayedBeginnerStampBonusButtonOnce = true;
            }

            // Id of the campaign being shown, or 0. UpdateStampBonusProgress compares it with the
            // saved data id.
            this.StampBonusEableID = (StampBonusButtonEnble ? record.ID : 0);

            return this.StampBonusButtonEnble;
        };

        System.Func<string> getIconName = () =>
        {
            return btnBaseName;
        };
        // When the button appears, the progress labels are refreshed; nothing is done when it
        // hides.
        System.Action<bool> uiEvt = (isDraw) =>
        {
            if(isDraw)
            {
                UpdateStampBonusProgress();
            }
        };
        StartCoroutine(UpdateTrialButton(IconButton, trialPositionY,
            baseDepth,
            getEnabled,
            getIconName,
            uiEvt));

        this.StampBonusButton = IconButton.gameObject;

        UILabel NowDesc = Util.CreateLabel("NowDesc", IconButton.target.gameObject, Font);
        // The now and max counts are right-pivoted at (76, 4) and (97, -15) on the button image
        // and start as "0".
        Util.SetLabelInfo(NowDesc, "0",
                          baseDepth + 1, new Vector3(76.0f, 4.0f, 0.0f), 15, 0, 0, UIWidget.Pivot.Right);
        this.mStampBonusProgressNow = NowDesc;

        UILabel MaxDesc = Util.CreateLabel("MaxDesc", IconButton.target.gameObject, Font);
        Util.SetLabelInfo(MaxDesc, "0",
                          baseDepth + 1, new Vector3(97.0f, -15.0f, 0.0f), 15, 0, 0, UIWidget.Pivot.Right);
        this.mStampBonusProgressMax = MaxDesc;


        UISprite MessageIcon = Util.CreateSprite("Bord", IconButton.target.gameObject, LcMapHudAtlas);
        string bordName = "16";
        Util.SetSpriteInfo(MessageIcon, bordName,
            baseDepth + 1, new Vector3(0, -42.0f, 0), Vector3.one, false, UIWidget.Pivot.Center);
        NGUITools.SetActive(MessageIcon.gameObject, false);

        UILabel MessageDesc = Util.CreateLabel("Desc", MessageIcon.gameObject, Font);
        Util.SetLabelInfo(MessageDesc, string.Empty, baseDepth + 2,
                          new Vector3(6.5f, -5.0f, 0), 18, 0, 0, UIWidget.Pivot.Center);
        MessageDesc.color = Color.white;
        MessageDesc.overflowMethod = UILabel.Overflow.ShrinkContent;
        MessageDesc.SetDimensions(130, 22);

        // The message board follows the same forced-off, trial-off and campaign rules as the
        // button. It checks IsStampBonusCompleted rather than the beginner completion, and it sets
        // no flags.
        System.Func<bool> getMessageEnabled = () =>
        {
            if (mGame.mIsForceDispOffStampEvent)
            {
                return false;
            }

            if (TrialButtonEnble)
            {
                return false;
            }

            DailyCampaignEntry record;
            if (mGame.IsStampBonusEnabled(out record) == false)
            {
                return false;
            }

            if (mGame.mPlayer.IsStampBonusCompleted(record.ID))
            {
                return false;
            }

            return true;
        };
        System.Func<string> getMessageIconName = () =>
        {
            return bordName;
        };
        // Countdown text as hours, minutes and seconds. TotalHours is not limited to one day, so
        // 26 h 5 m 9 s gives 26, 5, 9. Zeros are shown once the time is up.
        System.Action<UILabel> updateDesc = (label) =>
        {
            System.TimeSpan remainTime = mGame.GetStampBonusRemainTime();
            if (remainTime.TotalSeconds > 0)
            {
                label.text = Util.MakeLText("StampBonus_Remaining_Time", (int)(remainTime.TotalHours), remainTime.Minutes, remainTime.Seconds);
            }
            else
            {
                label.text = Util.MakeLText("StampBonus_Remaining_Time", 0, 0, 0);
            }
        };

        StartCoroutine(UpdateTrialMessage(MessageIcon, baseDepth,
                                            getMessageEnabled,
                                            getMessageIconName,
                                            MessageDesc, updateDesc));

        // The invite button is built only inside the stamp section, and only when it is visible at
        // build time. It starts hidden and is shown by UpdatePHXInviteButton.
        if (mGame.IsPHXInviteButtonVisible() == true)
        {
            // 招待ボタン;
            var attense = Res.ANIMATION_INDEX.PHX_INVITE_ICON_IN;
            SsAnimation attenseAnime = SDGraphics.LoadAnimation(attense);
            UISsSprite InviteButton
                = Util.CreateUISsSprite
                    ("PHXInvite",
                    mAnchorTLFix.gameObject,
                    attenseAnime,
                    Vector3.zero, Vector3.one,
                baseDepth + 2);

            InviteButton.transform.localPosition = new Vector3(PHX_INVITEX, PHX_INVITEY, 0.0f);
            // Collider sized from the sprite's local size, truncated to whole units, with depth 1.
            // The jelly component and the click message make the animated sprite act as a button.
            BoxCollider InviteBC = InviteButton.gameObject.AddComponent<BoxCollider>();
            int sizeX = (int)InviteButton.localSize.x;
            int sizeY = (int)InviteButton.localSize.y;
            InviteBC.size = new Vector3(sizeX, sizeY, 1);

            InviteButton.gameObject.AddComponent<JellyUISsSpriteButton>();

            Util.AddUISsSpriteButtonMessage(InviteButton, mGSM.gameObject,
                "OnInvitePHXPushed", UIButtonMessage.Trigger.OnClick);
            NGUITools.SetActive(InviteButton.gameObject, false);

            StartCoroutine(UpdatePHXInviteButton(InviteButton, attenseAnime, baseDepth));
        }
    }

    private void UpdateStampBonusProgress()
    {
        StampBonusSaveData saveData = mGame.mPlayer.StampBonusSaveData;
        // Counts from the save data are used only when its id matches the campaign being shown;
        // otherwise the labels read 0 of TARGET_STAGE_MAX.
        if (saveData != null && saveData.ID == this.StampBonusEableID)
        {
            this.mStampBonusProgressNow.text = "" + saveData.GetClearStageCount();
            this.mStampBonusProgressMax.text= "" + saveData.GetMaxStageCount();
        }
        else
        {
            this.mStampBonusProgressNow.text = "0";
            this.mStampBonusProgressMax.text = "" + (StampBonusDialogInfo.TARGET_STAGE_MAX);
        }
    }

    private void CreateCockpitMapInfo(int baseDepth)
    {
        
        Vector3 Base;
        Vector3 Offset;
        Color StarStyle;
        Color MapStyle;
        // Both branches use the same positions; only the text colour differs, white with the
        // season theme and the default message colour otherwise.
        if (GameMain.USE_SEASON_THEME)
        {
            Base = new Vector3(-80.0f, 25.0f, 0.0f);
            Offset = new Vector3(-243.0f, -140.0f, 0.0f);
            StarStyle = Color.white;
            MapStyle = Color.white;
        }
        else
        {
            Base = new Vector3(-80.0f, 25.0f, 0.0f);
            Offset = new Vector3(-243.0f, -140.0f, 0.0f);
            StarStyle = Def.DEFAULT_MESSAGE_COLOR;
            MapStyle = Def.DEFAULT_MESSAGE_COLOR;

        }

        // 星欄;
        UISprite StarField = Util.CreateSprite("MapInfo", mAnchorTL.gameObject, MapHudAtlas);
        Util.SetSpriteInfo(StarField, "28",
                           baseDepth, Offset,
                           Vector3.one, false, UIWidget.Pivot.Center);
        
        // 星数値;
        UILabel StarNum = Util.CreateLabel("StarNum", StarField.gameObject, Font);
        // Label offsets are relative to Base (-80, 25), so the star count is drawn right-pivoted
        // at (30, 40) as "got/max".
        Util.SetLabelInfo(StarNum, "0/0",
                          baseDepth + 1, new Vector3(110.0f, 15.0f, 0.0f) + Base, 22, 0, 0, UIWidget.Pivot.Right);
        StarNum.overflowMethod = UILabel.Overflow.ShrinkContent;
        StarNum.color = StarStyle;
        StarNum.SetDimensions(85, 30);
        
        // 星コンプマーク;
        UISprite StarComp = Util.CreateSprite("StarComp", StarField.gameObject, LcHudAtlas);
        // Completion mark at (-71, 38), scaled to 0.7; UpdateStarInfo enables it when the
        // collected count reaches the total.
        Util.SetSpriteInfo(StarComp, "80",
                           baseDepth + 1, new Vector3(9.0f, 13.0f, 0.0f) + Base, new Vector3(0.7f, 0.7f, 1.0f), false, UIWidget.Pivot.Center);

        // 星欄更新処理起動;
        StartCoroutine(UpdateStarInfo(StarNum, StarComp));
        
        // マップ数;
        UILabel MapNum = Util.CreateLabel("MapNum", StarField.gameObject, Font);
        // The map number sits left-pivoted at (-215, 42) and starts as "-"; the title is centred
        // at (-85, 0). Both are rewritten by UpdateMapTitle.
        Util.SetLabelInfo(MapNum, "-",
                          baseDepth + 1, new Vector3(-135.0f, 17.0f, 0.0f) + Base, 26, 0, 0, UIWidget.Pivot.Left);
        MapNum.overflowMethod = UILabel.Overflow.ShrinkContent;
        MapNum.color = MapStyle;
        MapNum.SetDimensions(125, 35);
        
        // マップタイトル;
        UILabel MapTitle = Util.CreateLabel("MapTitle", StarField.gameObject, Font);
        Util.SetLabelInfo(MapTitle, "",
                          baseDepth + 1, new Vector3(-5.0f, -25.0f, 0.0f) + Base, 21, 0, 0, UIWidget.Pivot.Center);
        MapTitle.overflowMethod = UILabel.Overflow.ShrinkContent;
        MapTitle.color = StarStyle;
        MapTitle.SetDimensions(260, 35);
        
        // マップタイトル欄更新処理起動;
        StartCoroutine(UpdateMapTitle(MapNum, MapTitle));
    }



    //=============================================================
    //クロックピットをパラメータに依存せず動かすための関数;
    //=============================================================
    private IEnumerator UpdateCockpitPos(GameObject Obj,
                                         Vector3 Target_Offset,
                                         System.Func<float> getMoveTime,
                                         System.Func<bool> isOnScreen,
                                         bool bCheckState,
                                         bool bShake = true
                                        )
    {
        //経過時間;
        float Timer = 0.0f;
        
        //開始座標;
        Vector3 Source = Obj.transform.localPosition;
        
        //移動先座標;
        Vector3 Target = Source + Target_Offset;

        // ジェリーボタンリスト;
        JellyImageButton[] JIB_List	= Obj.GetComponentsInChildren<JellyImageButton>();

        // Only slides started with bCheckState get a slot. -1 marks the map info slide, whose
        // phase is never written to mMoveStatus.
        int ID = bCheckState ? AddMoveStatus() : -1;
        // Starts as CLOSE with the timer at 0, matching the object's starting position at Source.
        MOVE_STATUS status = MOVE_STATUS.CLOSE;

        // 座標更新;
        while(null != Obj)
        {
            // The duration is re-read each frame, so opening the sale dialog mid-slide shortens
            // the rest of the slide at once.
            float moveTime = getMoveTime();

            //オープン状態;
            if (isOnScreen())
            {
                // The timer runs up while on screen and down while off screen, so reversing
                // mid-slide retraces from the current point instead of restarting.
                Timer += Time.deltaTime;
                //初期位置オーバー;
                if(Timer > moveTime)
                {
                    // On the first frame past the end, the position is set to Target (cos(pi/2) is
                    // effectively 0), the jelly buttons under the object shake at staggered times,
                    // and status becomes OPEN. Later frames at the end do nothing more.
                    Timer = moveTime;
                    //移動終了時
                    if (status != MOVE_STATUS.OPEN)
                    {
                        if ((JIB_List != null) && bShake)
                        {
                            foreach (JellyImageButton btn in JIB_List)
                            {
                                // Each jelly button shakes after its own random delay of up to
                                // 0.07 s.
                                StartCoroutine(ShakeDelay(btn,
                                    UnityEngine.Random.Range(0, 0.07f)
                                ));
                            }
                        }

                        //加速度変化 = cos(pi/2 * 現在時間 / 移動時間)
                        float Force = Mathf.Cos(Mathf.PI * 0.5f * Timer/moveTime);
                        //座標 = 加速度変化 * 開始座標 + (1 - 加速度変化) * 移動終了時
                        Obj.transform.localPosition = Force*Source + (1.0f-Force)*Target;
                        
                        //移動終了状態
                        status = MOVE_STATUS.OPEN;
                    }
                }
                //初期位置間;
                else
                {
                    // Between the ends, the eased position is written below: Force = cos(pi/2 * t
                    // / T), position = Force*Source + (1-Force)*Target. With T = 0.4 and t = 0.2,
                    // Force is about 0.707, so the object is about 29% of the way to Target.
                    // Motion starts slowly and is fastest near the end.
                    status = MOVE_STATUS.OPENING;
                }
            }
            //クローズ状態;
            else
            {
                // On reaching 0, the object is set back to Source (cos 0 = 1) once, and status
                // becomes CLOSE.
                Timer -= Time.deltaTime;
                if (Timer < 0.0f)
                {
                    //移動終了時
                    Timer = 0.0f;
                    if (status != MOVE_STATUS.CLOSE)
                    {
                        //加速度変化 = cos(pi/2 * 現在時間 / 移動時間)
                        float Force = Mathf.Cos(Mathf.PI * 0.5f * Timer / moveTime);
                        //座標 = 加速度変化 * 開始座標 + (1 - 加速度変化) * 移動終了時
                        Obj.transform.localPosition = Force * Source + (1.0f - Force) * Target;
                        
                        //クローズ状態
                        status = MOVE_STATUS.CLOSE;
                    }
                }
                //初期位置間;
                else
                {
                    //動いている時は移動状態;
                    status = MOVE_STATUS.CLOSING;
                }
            }

            //移動状態の時の動かし
            if(status == MOVE_STATUS.OPENING || status == MOVE_STATUS.CLOSING)
            {
                //加速度変化 = cos(pi/2 * 現在時間 / 移動時間)
                float Force = Mathf.Cos(Mathf.PI * 0.5f * Timer / moveTime);
                //座標 = 加速度変化 * 開始座標 + (1 - 加速度変化) * 移動終了時
                Obj.transform.localPosition = Force * Source + (1.0f - Force) * Target;
            }

            // Publishes this frame's phase. Coroutines resume after Update in Unity, so
            // UpdateStatus reads this value in the next frame.
            if (ID >= 0)
            {
                mMoveStatus[ID] = status;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Runs the same timer as UpdateCockpitPos but moves nothing. It calls setButtonAvailable only
    /// while the phase is OPENING or CLOSING, so buttons are enabled as soon as a slide in starts
    /// and disabled as soon as a slide out starts. OPEN and CLOSE frames make no call.
    /// </summary>
    private IEnumerator UpdateCockpitColor(GameObject Obj,
                                           System.Func<float> getMoveTime,
                                           System.Func<bool> isOnScreen,
                                           System.Action<MOVE_STATUS> setButtonAvailable
                                           )
    {
        //経過時間;
        float Timer = 0.0f;

        MOVE_STATUS status = MOVE_STATUS.CLOSE;

        // 座標更新;
        while (null != Obj)
        {
            float moveTime = getMoveTime();

            //オープン状態;
            if (isOnScreen())
            {
                Timer += Time.deltaTime;
                //初期位置オーバー;
                if (Timer > moveTime)
                {
                    Timer = moveTime;
                    //移動終了時
                    if (status != MOVE_STATUS.OPEN)
                    {
                        //移動終了状態
                        status = MOVE_STATUS.OPEN;
                    }
                }
                //初期位置間;
                else
                {
                    status = MOVE_STATUS.OPENING;
                }
            }
            //クローズ状態;
            else
            {
                Timer -= Time.deltaTime;
                if (Timer < 0.0f)
                {
                    //移動終了時
                    Timer = 0.0f;
                    if (status != MOVE_STATUS.CLOSE)
                    {
                        //クローズ状態
                        status = MOVE_STATUS.CLOSE;
                    }
                }
                //初期位置間;
                else
                {
                    //動いている時は移動状態;
                    status = MOVE_STATUS.CLOSING;
                }
            }

            // 操作可否の設定;
            if (status == MOVE_STATUS.OPENING || status == MOVE_STATUS.CLOSING)
            {
                setButtonAvailable(status);
            }
            yield return null;
        }
    }

    //アイテムボタンを利用可能にする。
    private void SetAvailableItemButton(MOVE_STATUS status)
    {
        //ボタンをクリック不可にする
        bool isEnable = false;
        // Any phase other than OPENING or CLOSING returns without touching the buttons, and each
        // button changes only while its Enble flag allows it.
        if(status == MOVE_STATUS.OPENING)
        {
            isEnable = true;
        }
        else if (status == MOVE_STATUS.CLOSING)
        {
            isEnable = false;
        }
        else
        {
            return;
        }

        if (MailButtonEnble)
        {
            mMailJellyButton.SetButtonEnable(isEnable);
        }
        if (MedalStorelButtonEnble)
        {
            mMedalJellyButton.SetButtonEnable(isEnable);
        }
        if (LoginBonusButtonEnble)
        {
            mLotteryJellyButton.SetButtonEnable(isEnable);
        }
    }

    //オプションボタンを利用可能にする。
    private void SetAvailableMenuButton(MOVE_STATUS status)
    {
        // While the menu is still locked by the tutorial, the slide leaves it disabled;
        // UpdateMenuActivation unlocks it.
        if (!MenuButtonEnble)
        {
            return;
        }
        if (status == MOVE_STATUS.OPENING)
        {
            mOptionJellyButton.SetButtonEnable(true);
        }
        else if (status == MOVE_STATUS.CLOSING)
        {
            mOptionJellyButton.SetButtonEnable(false);
        }
    }

    // ハートパラメータ更新;
    private IEnumerator UpdateHeartInfo(UILabel HeartNum, UILabel HeartTime, UISprite InfiniteHeart, UISprite MaxHeartUp, UILabel MaxHeartUpTime)
    {
        int heart_num = 0;

        // The old_ values start at -1 or false, so the first pass writes each label.
        int old_heart_num = -1;
        long old_min = -1;
        long old_sec = -1;
        bool old_cheat_flag = false;

        bool old_ifinite_flag = false;
        bool old_maxheart_flag = false;

        // 初期化;
        if (!mGame.mPlayer.InfiniteLife && InfiniteHeart != null)
        {
            // Hides the infinite and max-heart widgets up front when those modes are off;
            // old_ifinite_flag and old_maxheart_flag start false to match.
            NGUITools.SetActive(InfiniteHeart.gameObject, false);
        }
        if (!mGame.mPlayer.MaxHeartUp && MaxHeartUp != null)
        {
            NGUITools.SetActive(MaxHeartUp.gameObject, false);
        }

        // Keeps running while any of the five widgets is still alive, and each widget is
        // null-checked before use.
        while (null != HeartNum ||
               null != HeartTime ||
			   null != InfiniteHeart ||
               null != MaxHeartUp ||
			   null != MaxHeartUpTime)
        {
			if (mGame.mPlayer.InfiniteLife)
			{
				// Entering infinite mode swaps the count for the infinite sprite once and resets
				// the cached minutes and seconds, so the countdown is written straight away.
				if (old_ifinite_flag == false)
				{
					old_ifinite_flag = true;
                    old_min = -1;
                    old_sec = -1;
					if (InfiniteHeart != null)
					{
						NGUITools.SetActive(InfiniteHeart.gameObject, true);
					}
					if (HeartNum != null)
					{
						NGUITools.SetActive(HeartNum.gameObject, false);
					}
				}

				if (HeartTime != null)
				{
					// Remaining seconds become m:ss, capped at 99:59 from 5999 s: 125 s shows 2:05
					// and 7200 s shows 99:59. The label is rewritten only when the minute or
					// second changes.
					long Timer = (long)mGame.GetInfiniteLifeRemainSec();
					long Min = Timer / 60;
					long Sec = Timer % 60;
					if (Timer >= (99 * 60 + 59))
					{
						Min = 99;
						Sec = 59;
					}
					if (Min != old_min || Sec != old_sec)
					{
						old_min = Min;
						old_sec = Sec;
						Util.SetLabelText(HeartTime, string.Format("{0:0}:{1:00}", Min, Sec));
					}
				}
			}
			else
			{
				// INFインフが無効の時は通常処理するのが基本だけど INFが有効から無効に切り替わった時のみの処理;
				if (old_ifinite_flag == true)
				{
					// Leaving infinite mode restores the count and clears the cached count and
					// colour flag, so both are rewritten on this frame.
					if (InfiniteHeart != null)
					{
						NGUITools.SetActive(InfiniteHeart.gameObject, false);
					}
					if (HeartNum != null)
					{
						NGUITools.SetActive(HeartNum.gameObject, true);
					}
					old_ifinite_flag = false;
                    old_cheat_flag = false;
                    heart_num = -1;
					old_heart_num = -1;
				}

				if (HeartNum != null)
				{
					// The count label follows LifeCount and is rewritten only when the value
					// changes.
					if (heart_num != mGame.mPlayer.LifeCount)
					{
						heart_num = mGame.mPlayer.LifeCount;
						if (heart_num != old_heart_num)
						{
							old_heart_num = heart_num;
							Util.SetLabelText(HeartNum, String.Format("{0}", heart_num));
						}
					}
					
					// タイムチート色変え;
					bool cheat_flag = mGame.mPlayer.HasTimeCheatPenalty();
					// The count turns yellow while HasTimeCheatPenalty is true and back to white
					// when it clears; the colour is set only on a change.
					if (old_cheat_flag != cheat_flag)
					{
						old_cheat_flag = cheat_flag;
						if (old_cheat_flag == true)
						{
							HeartNum.color = new Color(1.0f, 1.0f, 0.0f);
						}
						else
						{
							HeartNum.color = new Color(1.0f, 1.0f, 1.0f);
						}
					}
                }
			
				if (HeartTime != null)
				{
                    // Full normal hearts show the full-hearts text. Otherwise the recovery seconds
                    // use the same m:ss format and 99:59 cap as the infinite countdown.
                    if (mGame.mPlayer.IsNormalLifeFull() == true)
					{
						Util.SetLabelText(HeartTime, Localization.Get("HUD_LifeMax"));
					}
					else
					{
						long Timer = mGame.GetLifeRecoverSec();
						long Min = Timer / 60;
						long Sec = Timer % 60;
						if (Timer >= (99 * 60 + 59))
						{
							Min = 99;
							Sec = 59;
						}
						if (Min != old_min || Sec != old_sec)
						{
							old_min = Min;
							old_sec = Sec;
							Util.SetLabelText(HeartTime, string.Format("{0:0}:{1:00}", Min, Sec));
						}
					}
				}
			}

			if (mGame.mPlayer.MaxHeartUp)
			{
				// The max-heart-up frame and label are shown once on entering the mode. After
				// that, the label is refilled every frame with the month and day of
				// MaxHeartUpLostTime.
				if (old_maxheart_flag == false)
				{
					old_maxheart_flag = true;
					if (MaxHeartUp != null)
					{
						NGUITools.SetActive(MaxHeartUp.gameObject, true);
					}

					if (MaxHeartUpTime != null)
					{
						NGUITools.SetActive(MaxHeartUpTime.gameObject, true);
					}
                }

				if (MaxHeartUpTime != null)
				{
					int repaireMonth = mGame.mPlayer.MaxHeartUpLostTime.Month;
					int repaireDay = mGame.mPlayer.MaxHeartUpLostTime.Day;
					Util.SetLabelText(MaxHeartUpTime, System.String.Format(Localization.Get("HUD_MaxLifeUp"), repaireMonth, repaireDay));
				}
			}
			else
			{
				// Hidden once, on leaving the mode.
				if (old_maxheart_flag == true)
				{
					if (MaxHeartUp != null)
					{
						NGUITools.SetActive(MaxHeartUp.gameObject, false);
					}
					if (MaxHeartUpTime != null)
					{
						NGUITools.SetActive(MaxHeartUpTime.gameObject, false);
					}
					old_maxheart_flag = false;
				}
			}
			yield return null;
        }
    }

    // ジェムパラメータ更新;
    private IEnumerator UpdateGemNum(UILabel GemNum)
    {
        // The cache starts at 0, so with 0 gems the initial text from CreateCockpitStatus is kept.
        // After that the label is rewritten only when Dollar changes.
        int gem_num = 0;
        while (null != GemNum)
        {
            // 描画情報;
            if (gem_num != mGame.mPlayer.Dollar)
            {
                gem_num = mGame.mPlayer.Dollar;
                Util.SetLabelText(GemNum, String.Format("{0}", gem_num));
            }
            yield return null;
        }
    }

    // メダルパラメータ更新;
    private IEnumerator UpdateMedalNum(UILabel MedalNum)
    {
        // Same pattern as the gem count: the label is rewritten only when Medal differs from the
        // cached value, which starts at 0.
        int medal_num = 0;
        while (null != MedalNum)
        {
            // 描画情報;
            if (medal_num != mGame.mPlayer.Medal)
            {
                medal_num = mGame.mPlayer.Medal;
                Util.SetLabelText(MedalNum, String.Format("{0}", medal_num));
            }
            yield return null;
        }
    }

    // スター欄パラメータ更新;
    private IEnumerator UpdateStarInfo(UILabel StarNum, UISprite StarComp)
    {
        int star_num = 0;
        int star_max = 0;

        while (null != StarNum || null != StarComp)
        {
			// 描画情報;
			if (null == mGSM) yield break;

			// Ends once the map state is gone, and leaves the labels unchanged while there is no
			// current page.
			MapPageData data = mGSM.GetCurrentMapPageData();
            if (data != null)
            {
                if (star_max != mGame.mPlayer.GotMapStars(data) ||
                    star_num != data.GetMaxStarNum())
                {
                    star_num = mGame.mPlayer.GotMapStars(data);
                    star_max = data.GetMaxStarNum();
                 
                    if (StarNum != null)
                    {
                        // Shows collected over total, e.g. "12/15". The completion mark is enabled
                        // once the collected count reaches the total, so a page with 0 of 0 stars
                        // shows it too.
                        Util.SetLabelText(StarNum, String.Format("{0}/{1}", star_num, star_max));
                    }
                    if (StarComp != null)
                    {
                        if (star_num >= star_max)
                        {
                            StarComp.enabled = true;
                        }
                        else
                        {
                            StarComp.enabled = false;
                        }
                    }
                }
            }
            yield return null;
        }
    }

    // 現在いるマップタイトルパラメータ更新;
    private IEnumerator UpdateMapTitle(UILabel MapNum, UILabel MapTitle)
    {
        string oldnum = "";
        string oldtitle = "";

        // Runs for the object's lifetime with no exit; the label references are checked each frame
        // instead.
        while (true)
        {
            MapPageData data = mGSM.GetCurrentMapPageData();
            if (data != null)
            {
                string Num = "-";
                string Title = "";
                // Page index 0 shows as "1", and a negative index shows "-". Both texts go through
                // the Cockpit_MapNum and Cockpit_MapTitle format strings and are rewritten only
                // when they differ from the last value written.
                if (data.pageIndex >= 0)
                {
                    Num = "" + (data.pageIndex + 1);
                }
                if (!string.IsNullOrEmpty(data.mapTitle))
                {
                    Title += data.mapTitle;
                }

                if (MapNum != null && Num.CompareTo(oldnum) != 0)
                {
                    oldnum = Num;
                    Util.SetLabelText(MapNum, string.Format(Localization.Get("Cockpit_MapNum"), Num));
                }

                if (MapTitle != null && Title.CompareTo(oldtitle) != 0)
                {
                    oldtitle = Title;
                    Util.SetLabelText(MapTitle, string.Format(Localization.Get("Cockpit_MapTitle"), Title));
                }
            }
            yield return null;
        }
    }

    //オプションのジェリーボタンの状態を有効に変更する
    private IEnumerator UpdateMenuActivation(JellyImageButton OptionJellyButton)
    {
        // Polls every frame until tutorial 0 is completed, then enables the menu for good and
        // ends; it ends early if the button is destroyed.
        while (true)
        {
            if (OptionJellyButton == null)
            {
                yield break;
            }
            if (mGame.mPlayer.IsTutorialCompleted(0))
            {
                MenuButtonEnble = true;
                OptionJellyButton.SetButtonEnable(true);
                yield break;
            }

            yield return null;
        }
    }

    // mail/medal action;
    private IEnumerator UpdateMailAttention(UISprite MailAttention)
    {
        // The counter advances 360 per second and wraps at 720, so each cycle lasts two seconds.
        // For the first half second the mark rises and falls by up to 30 units along a sine
        // (counter 90 gives +30). For the remaining 1.5 s it rests at its starting y.
        float counter = 0;
        float basePosY = MailAttention.transform.localPosition.y;
        while(null != MailAttention)
        {
            counter += Time.deltaTime * 360;
            if (counter > 360 * 2)
            {
                counter -= 360 * 2;
            }

            Vector3 pos = MailAttention.transform.localPosition;
            if (counter < 180)
            {
                pos.y = basePosY + Mathf.Sin(counter * Mathf.Deg2Rad) * 30;
            }
            else
            {
                pos.y = basePosY;
            }
            MailAttention.transform.localPosition = pos;
            yield return null;            
        }
    }

    /// <summary>
    /// Decides whether the login lottery button is usable, applies the result to the button and its
    /// attention mark, and returns it. Nothing is enabled before ClearLevel reaches 1.
    /// </summary>
    public bool UpdateLotteryIcon()
    {
        LoginBonusButtonEnble = false;
        if (mGame.mPlayer.ClearLevel >= 1)
        {
            // With lottery event info, a current right enables the button. Without a right, it is
            // still enabled after tutorial 35 if movies are configured, the view count allows
            // another view and an ad movie is available. With MovieNum 3, view counts up to 3 pass
            // (3 - 1 < 3) and 4 fails. A disabled lottery clears the stored right.
            if (GameMain.EventInfo != null && GameMain.EventInfo.LoginLottery != null)
            {
                if (GameMain.EventInfo.LoginLottery.Enabled)
                {
                    mGame.mPlayer.LoginLotteryData.UpdateRight();
                    if (mGame.mPlayer.LoginLotteryData.mHaveRight)
                    {
                        LoginBonusButtonEnble = true;
                    }
                    else
                    {
                        if (mGame.mPlayer.IsTutorialCompleted(35) == true && GameMain.EventInfo.LoginLottery.MovieNum > 0 && mGame.mPlayer.LoginLotteryData.mTodayViewNum - 1 < GameMain.EventInfo.LoginLottery.MovieNum &&
                            Marketing.AdMovie.IsAvailable(AdMovie.UseType.LotteryChance))
                        {
                            LoginBonusButtonEnble = true;
                        }
                    }
                }
                else
                {
                    mGame.mPlayer.LoginLotteryData.mHaveRight = false;
                }
            }
            else
            {
                // Without lottery event info, only a stored right enables the button.
                if (mGame.mPlayer.LoginLotteryData.mHaveRight)
                {
                    LoginBonusButtonEnble = true;
                }
            }
        }

        LoginLotteryButton.GetComponent<JellyImageButton>().SetButtonEnable(LoginBonusButtonEnble);
        // The mark shows only when the button is enabled and the player has not turned attention
        // off, and its colour is reset to white when it shows.
        NGUITools.SetActive(mLoginLotteryAttention.gameObject, LoginBonusButtonEnble && !mGame.mPlayer.LoginLotteryData.mAttentionOff);

        if (LoginBonusButtonEnble && !mGame.mPlayer.LoginLotteryData.mAttentionOff)
        {
            mLoginLotteryAttention.color = Color.white;
        }

        return LoginBonusButtonEnble;
    }

    // ハートPlus action;
    private IEnumerator UpdateHeartPlusButton(UIImageButton HeartPlus)
    {
        // plus_flag starts true, so on the first frame with full hearts the button is disabled.
        // After that, SetButtonEnable is called only on a change.
        bool plus_flag = true;
        while (null != HeartPlus)
        {
            if (mGSM == null) yield break;
            
            //最大値以下をだったらプラスボタンを押せるようにする;
            bool by_enable =  mGame.mPlayer.IsNormalLifeFull() == false;

            if (plus_flag != by_enable)
            {
                plus_flag = by_enable;
                HeartPlus.GetComponent<JellyImageButton>().SetButtonEnable(plus_flag);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Waits until more than Delay seconds have passed, shakes the button once and ends; a
    /// destroyed button ends it early.
    /// </summary>
    private IEnumerator ShakeDelay(JellyImageButton JIB, float Delay)
    {
        float Timer = 0.0f;
		while (true)
		{
            if (JIB == null)
            {
                yield break;
            }
            Timer += Time.deltaTime;
            if (Delay < Timer)
			{
				JIB.Shake();
				yield break;
			}
			yield return null;
		}
    }

    public bool EventButtonEnble { get; private set; }

    /// <summary>
    /// Shows and hides the event button with a bounce and a fade. It shows only while mState is
    /// OPEN and the season event is enabled, and never during the no-IAP sale tutorial.
    /// </summary>
    private IEnumerator UpdateEventButton(UIImageButton Button, UISprite bord, int baseDepth)
    {
        // toEvent is never changed, so EventButtonEnble simply mirrors IsSeasonEventEnabled before
        // the tutorial override.
        bool toEvent = true;

        Vector3 BasePos = Button.transform.localPosition;
        int BoundCounter = 0;
        float Velocity = 0;
        float YOffset = 0;
        float AlphaRate = 0;
        float Alpha = 0;
        // isDraw starts true, so the first frame in any state but OPEN counts as a hide and fades
        // the button from full alpha to inactive.
        bool isDraw = true;

        bool isDrawOld = true;

        while (true)
        {
            if (Button == null)
            {
                yield break;
            }

            EventButtonEnble = mGame.IsSeasonEventEnabled() == toEvent;

            if (mGSM.mPlayNoIAPCampaignSaleTutorial)
            {
                this.EventButtonEnble = false;
            }

            isDrawOld = isDraw;

            switch (mState.GetStatus())
            {
                case STATE.OPEN:

                    isDraw = EventButtonEnble;

                    break;

                case STATE.CLOSE:

                default:
                    isDraw = false;

                    break;
            }

            if (isDrawOld != isDraw)
            {

                // On show, the icon and its size are re-read and the board is moved to half the
                // new height below. The button is placed as in CreateCockpitExtend and
                // reactivated, and a bounce starts from rest.
                if (isDraw == true)
                {
                    BoundCounter = 1;
                    Velocity = PHX_INVITEX;
                    AlphaRate = 0.2f;
                    Alpha = 0.0f;

                    string btnBaseName = "" + mGame.GetEventNoticeIconName();
                    UISpriteData size = Button.target.atlas.GetSprite(btnBaseName);

                    this.eventButtunSizeW = size.width + (size.paddingLeft + size.paddingRight);
                    this.eventButtunSizeH = size.height + (size.paddingBottom + size.paddingTop);

                    float ExtendButtonY = -eventButtunSizeH / 2 + START_EXTEND_BUTTUON_Y;

                    bord.transform.localPosition = new Vector3(0, -eventButtunSizeH / 2, 0);

                    Util.SetImageButtonInfo(Button,
                                            btnBaseName, btnBaseName, btnBaseName,
                                            baseDepth, new Vector3(-eventButtunSizeW / 2, ExtendButtonY, 0.0f), Vector3.one);
                    NGUITools.SetActive(Button.gameObject, true);
                    BasePos = Button.transform.localPosition;

                    Button.GetComponent<JellyImageButton>().Reset();
                    YOffset = 0;
                }
                else
                {
                    // On hide, the button takes one hop while fading out, since a BoundCounter of
                    // 0 ends after the first landing.
                    BoundCounter = 0;
                    Velocity = PHX_INVITEX;
                    AlphaRate = -0.15f;
                    Alpha = 1.0f;
                    YOffset = 0;
                }
            }

            // Bounce: speed starts at 55 and drops by 325 per second, and the offset grows by
            // speed x 13 per second, capped at 40. On landing, the speed is reversed at 80% and
            // BoundCounter drops by one. Starting at 1 gives two hops and starting at 0 gives one;
            // below 0 the button rests at its base.
            if (BoundCounter < 0)
            {
                YOffset = 0;
            }
            else
            {
                Velocity += -25.0f * Time.deltaTime*13.0f;
                YOffset += Velocity * Time.deltaTime*13.0f;

                if (YOffset < 0)
                {
                    YOffset = 0;
                    BoundCounter -= 1;
                    Velocity = -0.8f * Velocity;
                }
                else if (YOffset > 40.0f)
                {
                    YOffset = 40.0f;
                }
            }

            Button.transform.localPosition = BasePos + new Vector3(0, YOffset, 0);

            // Alpha changes per frame, not per second. At +0.2 it reaches full in 5 frames; at
            // -0.15 it reaches zero in 7 frames, after which the button is deactivated.
            Alpha = Alpha + AlphaRate;
            if (Alpha > 1.0f)
            {
                Alpha = 1.0f;
            }
            else if (Alpha < 0.0f)
            {
				Alpha = 0.0f;
                if (NGUITools.GetActive(Button.gameObject))
                {
                    NGUITools.SetActive(Button.gameObject, false);
                }
            }
            Util.SetImageButtonColor(Button, new Color(1.0f, 1.0f, 1.0f, Alpha));
            
            yield return null;
        }
    }

    /// <summary>
    /// Shows the last-day mark under the event button on the season event's last day, switching
    /// only while mState is OPEN. After 5 s visible it bounces: the counter gains 540 per second,
    /// so abs(sin) gives two 15-unit hops in about 0.67 s. It then holds for 3 s and repeats.
    /// </summary>
    private IEnumerator UpdateEventLastDay(UISprite LastDay)
    {
        float counter = 0;
        bool isDraw = false;

        Vector3 BasePos = LastDay.transform.localPosition;
        BasePos = new Vector3(0, -eventButtunSizeH / 2, 0);

        float delayTimer = 5.0f; // 延長！;

        while (true)
        {
            if (LastDay == null)
            {
                yield break;
            }

            // The position is rebuilt from eventButtunSizeH each frame, so it follows size changes
            // made by UpdateEventButton.
            BasePos = new Vector3(0, -eventButtunSizeH / 2, 0);

            bool islastDay = mGame.IsSeasonEventLastDay();
            if (isDraw != islastDay && mState.GetStatus() == STATE.OPEN)
            {
                isDraw = islastDay;
                NGUITools.SetActive(LastDay.gameObject, isDraw);
            }

            if (isDraw == true)
            {
                if (delayTimer <= 0)
                {
                    counter += Time.deltaTime * 360 * 3 / 2;
                    if (counter > 360)
                    {
                        counter = 0;
                        float wait = 0;
                        while (true)
                        {
                            BasePos = new Vector3(0, -eventButtunSizeH / 2, 0);
                            LastDay.transform.localPosition = BasePos;
                            wait += Time.deltaTime;
                            if (wait > 3.0f)
                            {
                                break;
                            }
                            yield return null;
                        }
                    }
                    BasePos = new Vector3(0, -eventButtunSizeH / 2, 0);

                    Vector3 pos = BasePos;
                    pos.y = BasePos.y + Mathf.Abs(Mathf.Sin(counter * Mathf.Deg2Rad)) * 15;
                    LastDay.transform.localPosition = pos;
                }
                else
                {
                    delayTimer -= Time.deltaTime;
                    Vector3 VisiblePos = new Vector3(0, -eventButtunSizeH / 2, 0);
                    if (LastDay.transform.localPosition.x != VisiblePos.x ||
                        LastDay.transform.localPosition.y != VisiblePos.y)
                    {
                        BasePos = VisiblePos;
                        LastDay.transform.localPosition = BasePos;
                    }
                }
            }
            else
            {
                // While hidden, the delay and counter are reset, so the next showing waits 5 s
                // again.
                delayTimer = 5.0f;
                counter = 0;

                Vector3 VisiblePos = new Vector3(0, -eventButtunSizeH / 2, 0);
                if (BasePos.x != VisiblePos.x ||
                    BasePos.y != VisiblePos.y)
                {
                    BasePos = VisiblePos;
                    LastDay.transform.localPosition = BasePos;
                }
            }
            yield return null;
        }
    }

    public bool TrialButtonEnble { get; private set; }

    /// <summary>
    /// Show/hide animator for the left-column icon buttons, used for the trial and stamp buttons.
    /// It uses the same bounce and per-frame fade as the event button, recomputes placement from
    /// the icon size each time the button appears, and calls drawChangeEvent on every show or hide.
    /// While fully shown, the button squash-wobbles every 3 s.
    /// </summary>
    private IEnumerator UpdateTrialButton(
        UIImageButton Button,
        float bsaeYpos,
        int baseDepth,
        System.Func<bool> isIconEnabled,
        System.Func<string> getIconName,
        System.Action<bool> drawChangeEvent = null)
    {
        Vector3 BasePos = Button.transform.localPosition;
        int BoundCounter = 0;
        float Velocity = 0;
        float YOffset = 0;
        float AlphaRate = 0;
        float Alpha = 0;

        float Angle = 0;
        // delayTimer starts at 0 but is set to 3 s on every frame the button is not fully visible,
        // so the first wobble comes 3 s after the fade-in ends.
        float delayTimer = 0.0f; // 延長！;
        bool isDraw = true;
        bool isEffect = false;

        while (Button != null)
        {
            bool isEnabled = isIconEnabled();
            bool isDrawOld = isDraw;

            switch (mState.GetStatus())
            {
                case STATE.OPEN:

                    isDraw = isEnabled;

                    break;

                case STATE.CLOSE:

                default:
                    isDraw = false;

                    break;
            }

            if (isDrawOld != isDraw)
            {
                if (drawChangeEvent != null)
                {
                    drawChangeEvent(isDraw);
                }

                if (isDraw == true)
                {
                    BoundCounter = 1;
                    Velocity = PHX_INVITEX;
                    AlphaRate = 0.2f;
                    Alpha = 0.0f;

                    string iconName = getIconName();

                    UISpriteData size = Button.target.atlas.GetSprite(iconName);

                    int width = size.width + (size.paddingLeft + size.paddingRight);
                    int height = size.height + (size.paddingBottom + size.paddingTop);

                    // bsaeYpos is truncated to an int and the height is halved with integer
                    // division, e.g. height 91 at -175 gives -45 - 175 = -220; x is half the
                    // width.
                    int _tmpTrialButtonY = (int)bsaeYpos;
                    float TrialButtonY = -height / 2 + _tmpTrialButtonY;


                    Util.SetImageButtonInfo(Button,
                        iconName, iconName, iconName,
                        baseDepth, new Vector3(width / 2, TrialButtonY, 0.0f), Vector3.one);
                    NGUITools.SetActive(Button.gameObject, true);
                    BasePos = Button.transform.localPosition;

                    Button.GetComponent<JellyImageButton>().Reset();
                    YOffset = 0;
                }
                else
                {
                    BoundCounter = 0;
                    Velocity = PHX_INVITEX;
                    AlphaRate = -0.15f;
                    Alpha = 1.0f;
                    YOffset = 0;
                }
            }

            if (BoundCounter < 0)
            {
                YOffset = 0;
            }
            else
            {
                Velocity += -25.0f * Time.deltaTime * 13.0f;
                YOffset += Velocity * Time.deltaTime * 13.0f;

                if (YOffset < 0)
                {
                    YOffset = 0;
                    BoundCounter -= 1;
                    Velocity = -0.8f * Velocity;
                }
                else if (YOffset > 40.0f)
                {
                    YOffset = 40.0f;
                }
            }

            Button.transform.localPosition = BasePos + new Vector3(0, YOffset, 0);

            Alpha = Alpha + AlphaRate;
            if (Alpha > 1.0f)
            {
                Alpha = 1.0f;
            }
            else if (Alpha < 0.0f)
            {
                Alpha = 0.0f;
                if (NGUITools.GetActive(Button.gameObject))
                {
                    NGUITools.SetActive(Button.gameObject, false);
                }
            }
            Util.SetImageButtonColor(Button, new Color(1.0f, 1.0f, 1.0f, Alpha));

            // 表示中に揺らぎ演出を入れる;
            if (isDraw && Alpha == 1.0f)
            {
                delayTimer -= Time.deltaTime;
                if (delayTimer < 0.0f)
                {
                    isEffect = true;
                }
            }
            else
            {
                delayTimer = 3f;
            }
            // The wobble lasts while Angle goes from 0 to 180 at 360 per second, i.e. half a
            // second. Scale is (1 - r, 1 + r) with r = 0.2 sin(Angle), so at 90 degrees the image
            // is 0.8 wide and 1.2 tall. It then resets and waits another 3 s.
            if (isEffect)
            {
                Angle += Time.deltaTime * 360;
                if (Angle > 180)
                {
                    Angle = 0;
                    isEffect = false;
                    delayTimer = 3f;
                }

                float rate = Mathf.Sin(Angle * Mathf.Deg2Rad) * 0.2f;
                Button.target.transform.localScale = new Vector3(1 - (rate), 1 + (rate), 1.0f);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Same mark and timing as UpdateEventLastDay, but placed under the trial button using
    /// trialButtunSizeH. It will not switch on while the message icon is active, and retries every
    /// frame until the icon is gone.
    /// </summary>
    private IEnumerator UpdateTrialLastDay(UISprite LastDay, UISprite MessageIcon)
    {
        float counter = 0;
        bool isDraw = false;

        Vector3 BasePos = LastDay.transform.localPosition;
        BasePos = new Vector3(0, -trialButtunSizeH / 2, 0);

        float delayTimer = 5.0f; // 延長！;

        while (true)
        {
            if (LastDay == null)
            {
                yield break;
            }

            BasePos = new Vector3(0, -trialButtunSizeH / 2, 0);

            bool islastDay = mGame.IsTrialEventLastDay();

            if (isDraw != islastDay && mState.GetStatus() == STATE.OPEN)
            {
                if (islastDay)
                {
                    // EventSaleイベントメッセージ表示中は残り日数は表示しない;
                    if (MessageIcon != null && NGUITools.GetActive(MessageIcon.gameObject))
                    {
                    }
                    else
                    {
                        isDraw = islastDay;
                        NGUITools.SetActive(LastDay.gameObject, isDraw);
                    }
                }
                else
                {
                    isDraw = islastDay;
                    NGUITools.SetActive(LastDay.gameObject, isDraw);
                }
            }

            if (isDraw == true)
            {
                if (delayTimer <= 0)
                {
                    counter += Time.deltaTime * 360 * 3 / 2;
                    if (counter > 360)
                    {
                        counter = 0;
                        float wait = 0;
                        while (true)
                        {
                            BasePos = new Vector3(0, -trialButtunSizeH / 2, 0);
                            LastDay.transform.localPosition = BasePos;
                            wait += Time.deltaTime;
                            if (wait > 3.0f)
                            {
                                break;
                            }
                            yield return null;
                        }
                    }
                    BasePos = new Vector3(0, -trialButtunSizeH / 2, 0);

                    Vector3 pos = BasePos;
                    pos.y = BasePos.y + Mathf.Abs(Mathf.Sin(counter * Mathf.Deg2Rad)) * 15;
                    LastDay.transform.localPosition = pos;
                }
                else
                {
                    delayTimer -= Time.deltaTime;
                    Vector3 VisiblePos = new Vector3(0, -trialButtunSizeH / 2, 0);
                    if (LastDay.transform.localPosition.x != VisiblePos.x ||
                        LastDay.transform.localPosition.y != VisiblePos.y)
                    {
                        BasePos = VisiblePos;
                        LastDay.transform.localPosition = BasePos;
                    }
                }
            }
            else
            {
                delayTimer = 5.0f;
                counter = 0;

                Vector3 VisiblePos = new Vector3(0, -trialButtunSizeH / 2, 0);
                if (BasePos.x != VisiblePos.x ||
                    BasePos.y != VisiblePos.y)
                {
                    BasePos = VisiblePos;
                    LastDay.transform.localPosition = BasePos;
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Fades a board in and out. It shows only while mState is OPEN and isBordEnabled is true,
    /// takes its sprite from getBordName at each showing while keeping its current position, and is
    /// deactivated once fully faded. While any alpha is left, updateDesc rewrites the label every
    /// frame.
    /// </summary>
    private IEnumerator UpdateTrialMessage(
        UISprite bord, int baseDepth, 
        System.Func<bool> isBordEnabled, 
        System.Func<string> getBordName, 
        UILabel desc = null, System.Action<UILabel> updateDesc = null)
    {
        float AlphaRate = 0;
        float Alpha = 0;
        // isDraw starts true, so the board, which is created hidden, runs one hide pass on the
        // first frame that is not OPEN.
        bool isDraw = true;

        while (bord != null)
        {
            bool isEnabled = isBordEnabled();
            bool isDrawOld = isDraw;

            switch (mState.GetStatus())
            {
                case STATE.OPEN:

                    isDraw = isEnabled;

                    break;

                case STATE.CLOSE:

                default:
                    isDraw = false;

                    break;
            }

            if (isDrawOld != isDraw)
            {
                if (isDraw == true)
                {
                    AlphaRate = 0.2f;
                    Alpha = 0.0f;

                    Util.SetSpriteInfo(bord, getBordName(),
                        baseDepth + 1, bord.transform.localPosition, Vector3.one, false, UIWidget.Pivot.Center);
                    NGUITools.SetActive(bord.gameObject, true);
                }
                else
                {
                    AlphaRate = -0.15f;
                    Alpha = 1.0f;
                }
            }

            Alpha = Alpha + AlphaRate;
            if (Alpha > 1.0f)
            {
                Alpha = 1.0f;
            }
            else if (Alpha < 0.0f)
            {
                Alpha = 0.0f;
                if (NGUITools.GetActive(bord.gameObject))
                {
                    NGUITools.SetActive(bord.gameObject, false);
                }
            }
            bord.color = new Color(1.0f, 1.0f, 1.0f, Alpha);

            if (Alpha != 0.0f 
                && desc != null && updateDesc != null)
            {
                updateDesc(desc);
            }
            yield return null;
        }
    }

    public bool SpecialSaleButtonEnble { get; private set; }

    /// <summary>
    /// Animates the sale button like the event button and keeps it stacked under the event button
    /// while that button is active. It shows while the store is enabled and mState is OPEN, and
    /// never during the no-IAP sale tutorial.
    /// </summary>
    private IEnumerator UpdateSpecialSaleButton(UIImageButton Button, UISprite Attention, int baseDepth)
    {
        Vector3 BasePos = Button.transform.localPosition;
        int BoundCounter = 0;
        float Velocity = 0;
        float YOffset = 0;
        float AlphaRate = 0;
        float Alpha = 0;

        UISprite btnImage = Button.target;
        bool rotateEnable = false;
        float rotateTime = 0;

        bool isDraw = true;

        bool isDrawOld = true;

        while (true)
        {
            if (Button == null)
            {
                yield break;
            }

            this.SpecialSaleButtonEnble = mGame.IsSpecialStoreEnable();

            if (mGSM.mPlayNoIAPCampaignSaleTutorial)
            {
                this.SpecialSaleButtonEnble = false;
            }

            // Base y each frame. With the event button active and sizes 190 and 100, it is -190 -
            // 75 - 50 - 20 - 15 = -350; without it, -50 - 75 - 10 = -135. The bounce offset is
            // added on top.
            float sposY = 0;
            if (this.EventButton.activeSelf == true)
            {
                sposY = -eventButtunSizeH + START_EXTEND_BUTTUON_Y;
                sposY += -specialSaleButtunSizeH / 2 + START_EXTEND_BUTTUON_SPACE;
                sposY += -15f;
            }
            else
            {
                sposY = -specialSaleButtunSizeH / 2 + START_EXTEND_BUTTUON_Y - 10f;
            }

            // x and z are kept from the button's current position, while y comes from sposY.
            BasePos = new Vector3(Button.transform.localPosition.x,
                                  sposY,
                                  Button.transform.localPosition.z);

            isDrawOld = isDraw;

            switch (mState.GetStatus())
            {
                case STATE.OPEN:

                    isDraw = this.SpecialSaleButtonEnble;

                    break;

                case STATE.CLOSE:

                default:
                    isDraw = false;

                    break;
            }

            if (isDrawOld != isDraw)
            {
                
                if (isDraw == true)
                {
                    BoundCounter = 1;
                    Velocity = PHX_INVITEX;
                    AlphaRate = 0.2f;
                    Alpha = 0.0f;

                    // On show, the icon and its size are re-read, the attention mark is placed
                    // under the new size, and the jelly state, scale and rotation are reset.
                    string SaleBtnBaseName = "" + mGame.GetSpecialSaleIconName();
                    UISpriteData size = Button.target.atlas.GetSprite(SaleBtnBaseName);

                    this.specialSaleButtunSizeW = size.width - (size.paddingLeft + size.paddingRight);
                    this.specialSaleButtunSizeH = size.height - (size.paddingBottom + size.paddingTop);

                    if (this.EventButton.activeSelf == true)
                    {
                        sposY = -eventButtunSizeH + START_EXTEND_BUTTUON_Y;
                        sposY += -specialSaleButtunSizeH / 2 + START_EXTEND_BUTTUON_SPACE;
                    }
                    else
                    {
                        sposY = -specialSaleButtunSizeH / 2 + START_EXTEND_BUTTUON_Y - 10f;
                    }
                    if(this.LastDaySprite != null && this.LastDaySprite.gameObject.activeSelf)
                    {
                        sposY += -10f;
                    }
                    Util.SetImageButtonInfo(Button,
                                            SaleBtnBaseName, SaleBtnBaseName, SaleBtnBaseName,
                                            baseDepth, new Vector3(-specialSaleButtunSizeW / 2 - 10.0f, sposY - specialSaleButtunSizeH / 2 + START_EXTEND_BUTTUON_SPACE, 0.0f), Vector3.one);
                    NGUITools.SetActive(Button.gameObject, true);
                    BasePos = new Vector3(Button.transform.localPosition.x,
                                          sposY,
                                          Button.transform.localPosition.z);

                    // 通知アトラス;
                    Vector3 attensePos = new Vector3(0, -specialSaleButtunSizeH / 2, 0);
                    if (SaleBtnBaseName == "129")
                    {
                        attensePos.y -= 19;
                    }

                    if(Attention != null)
                    {
                        Attention.gameObject.transform.localPosition = attensePos;
                    }

                    Button.GetComponent<JellyImageButton>().Reset();

                    Button.transform.localScale = Vector3.one;

                    btnImage.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));

                    YOffset = 0;
                }
                else
                {
                    BoundCounter = 0;
                    Velocity = PHX_INVITEX;
                    AlphaRate = -0.15f;
                    Alpha = 1.0f;
                    YOffset = 0;
                }
            }

            if (BoundCounter < 0)
            {
                YOffset = 0;
            }
            else
            {
                Velocity += -25.0f * Time.deltaTime * 13.0f;
                YOffset += Velocity * Time.deltaTime * 13.0f;

                if (YOffset < 0)
                {
                    YOffset = 0;
                    BoundCounter -= 1;
                    Velocity = -0.8f * Velocity;
                }
                else if (YOffset > 40.0f)
                {
                    YOffset = 40.0f;
                }
            }

            Button.transform.localPosition = BasePos + new Vector3(0, YOffset, 0);

            Alpha = Alpha + AlphaRate;
            if (Alpha > 1.0f)
            {
                Alpha = 1.0f;
            }
            else if (Alpha < 0.0f)
            {
                Alpha = 0.0f;
                if (NGUITools.GetActive(Button.gameObject))
                {
                    NGUITools.SetActive(Button.gameObject, false);
                }
            }
            Util.SetImageButtonColor(Button, new Color(1.0f, 1.0f, 1.0f, Alpha));

            // After 4 s at full alpha a rotation wobble starts: angle = -8 sin(2 pi t / 0.4)
            // degrees for 0.8 s, giving two full swings of up to 8 degrees. The rotation then
            // returns to zero and the 4 s wait begins again.
            if(Alpha >= 1.0f && !rotateEnable)
            {
                rotateTime += Time.deltaTime;
                if (rotateTime > 4.0f)
                {
                    rotateEnable = true;
                    rotateTime = 0.0f;
                }
            }

            // 回転演出を入れる;
            if (rotateEnable)
            {
                float Angle = -8.0f * Mathf.Sin(2.0f * Mathf.PI * rotateTime / 0.4f);
                btnImage.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, Angle));

                rotateTime += Time.deltaTime;
                if(rotateTime >= 0.8f)
                {
                    btnImage.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));

                    rotateEnable = false;
                    rotateTime = 0.0f;
                }
            }

            yield return null;
        }
    }

    public bool PHXInviteButtonEnble { get; private set; }

    /// <summary>
    /// Fades the invite button in and out while mState is OPEN and the invite is enabled. Each
    /// showing plays the intro animation once; the finish handler then switches to the idle
    /// animation with PlayCount 0 and clears itself.
    /// </summary>
    private IEnumerator UpdatePHXInviteButton(UISsSprite Button, SsAnimation inANime, int baseDepth)
    {
        float AlphaRate = 0;
        float Alpha = 0;

        SsAnimation idleAnime = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.PHX_INVITE_ICON_IDLE);
        // 表示中フラグ更新;
        bool isDraw = false;
        bool isDrawOld = false;
        while (null != Button)
        {

            PHXInviteButtonEnble = mGame.IsPHXInviteEnabled();

            isDrawOld = isDraw;

            switch (mState.GetStatus())
            {
                case STATE.OPEN:

                    isDraw = PHXInviteButtonEnble;

                    break;

                case STATE.CLOSE:

                default:
                    isDraw = false;

                    break;
            }

            if (isDrawOld != isDraw)
            {
                if (isDraw == true)
                {
                    AlphaRate = 0.2f;
                    Alpha = 0.0f;
                    
                    Button.Animation = inANime;
                    Button.AnimationFinished = null;
                    Button.PlayCount = 1;

            	    Button.AnimationFinished = (UISsSprite sp) => {
                        sp.AnimationFinished = null;
		
                        sp.Animation = idleAnime;
                        Button.PlayCount = 0;

                        sp.Play();
               	    };
                    Button.Play();
                    NGUITools.SetActive(Button.gameObject, true);
                }
                else
                {
                    AlphaRate = -0.15f;
                    Alpha = 1.0f;
                }
            }

            {
                // The invite y is -250, lowered by the trial button height when that button is
                // active, or else by the stamp button height when that one is. With a 190-tall
                // trial button it sits at -440. It is set every frame so it follows the other
                // buttons.
                float spY = PHX_INVITEY;
                if(this.TrialEventButton != null && this.TrialEventButton.activeSelf == true)
                {
                    spY -= trialButtunSizeH;
                }
                else if (this.StampBonusButton != null && this.StampBonusButton.activeSelf == true)
                {
                    spY -= StampButtunSizeH;
                }
                Button.transform.localPosition = new Vector3(PHX_INVITEX, spY, 0.0f);
            }

            Alpha = Alpha + AlphaRate;
            if (Alpha > 1.0f)
            {
                Alpha = 1.0f;
            }
            else if (Alpha < 0.0f)
            {
                Alpha = 0.0f;
                if (NGUITools.GetActive(Button.gameObject))
                {
                    NGUITools.SetActive(Button.gameObject, false);
                }
            }
            Button.color = new Color(1.0f, 1.0f, 1.0f, Alpha);

			yield return null;
        }
    }

    // ジェムアテンション;
    private IEnumerator UpdateGemCampeignAttention(UISsSprite SaleAttention) {
        // Stores the mark in a field and polls once per second through
        // DoUpdateGemCampeignAttention until the mark is destroyed.
        mGemCampeignAttention = SaleAttention;
        mIsGemCampeignAttentionDraw = false;

        while (null != mGemCampeignAttention) {
            DoUpdateGemCampeignAttention();

            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// Shows or hides the gem campaign mark when IsGemCampeign changes. With checkState true, the
    /// change is applied only while mState is OPEN and is otherwise retried on the next call; with
    /// false it is applied at once.
    /// </summary>
    public void DoUpdateGemCampeignAttention(bool checkState = true) {
        bool is_campeign = mGame.IsGemCampeign();
        if (mIsGemCampeignAttentionDraw != is_campeign) {
            if (!checkState || mState.GetStatus() == STATE.OPEN) {
                mIsGemCampeignAttentionDraw = is_campeign;
                NGUITools.SetActive(mGemCampeignAttention.gameObject, mIsGemCampeignAttentionDraw);
            }
        }
    }

    // ハートアテンション;
    private IEnumerator UpdateHeartPriceOffCampeignAttention(UISsSprite SaleAttention)
    {
        // Polls once per second. A change in IsHeartPriceOffCampeign is applied only while mState
        // is OPEN, so a campaign that starts while the cockpit is closed shows at the first check
        // after it opens.
        bool is_draw = false;

        while (null != SaleAttention)
        {
            bool is_campeign = mGame.IsHeartPriceOffCampeign();

            if (is_draw != is_campeign && mState.GetStatus() == STATE.OPEN)
            {
                is_draw = is_campeign ;
                NGUITools.SetActive(SaleAttention.gameObject, is_draw);
            }
            yield return new WaitForSeconds(1f);
        }
    }

    private void PlaySE(Res.SOUND_INDEX index, Res.SE_CHANNEL cannel = Res.SE_CHANNEL.AUTO, float vol = 1.0f)
    {
        // Plays a sound effect through the game's sound player, passing the channel as its int
        // value; the defaults are the AUTO channel and full volume.
        mGame.Sound.PlaySe(index, (int)cannel, vol);
    }
}
