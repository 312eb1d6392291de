/*
 * Builds and runs the continue-or-give-up dialog shown when a stage is lost. Init picks a row of
 * the continue step table from the continue count and lose reason, then works out the final price
 * from a free daily continue, a campaign or the special-offer check. SetTreasureDisp and
 * SetEv6Info add event data, and all three must run before BuildDialog, which reads the results to
 * pick one layout and build the frame, messages, event panel and continue button. After Start,
 * Update waits a short delay, slides the window into place and only then enters MAIN, the only
 * state in which the continue, give-up and purchase handlers act. A shortfall or purchase holds
 * the dialog in WAIT until the sub-dialog closes, and closing reports the chosen item and the
 * special flag through one closed callback.
 */
using UnityEngine;
using System;

/// <summary>
/// Derives from DialogBase, whose busy check, base depth, game reference, frame and title fields
/// and Close flow this class uses without declaring them.
/// </summary>
public class LoseDialog : DialogBase
{
    /// <summary>
    /// Layout variant chosen once by GetEventDialogType; it drives window height, frame size,
    /// vertical offsets and which event panel is built.
    /// </summary>
    private enum EventDialogType
    {
        NONE,
        TRIAL,
        DUNGEON,
        TREASURE,
        SPECIAL,
        PLANETTOUR,
        MISSIONMANSION,
    }

    /// <summary>
    /// Result passed to the closed callback; mSelectItem starts as GIVEUP, so any close without a
    /// paid continue reports give-up.
    /// </summary>
    public enum SELECT_ITEM
    {
        CONTINUE,
        GIVEUP,
    }

    /// <summary>
    /// WAITIN counts the entry delay, IN lasts while the slide-in tween runs, MAIN is the only
    /// state in which the button handlers act, and WAIT holds input while a confirm or purchase
    /// dialog is open.
    /// </summary>
    public enum STATE
    {
        WAITIN,
        IN,
        MAIN,
        WAIT,
    };

    /// <summary>
    /// Receives the selected item and whether the special offer (IsSpecialContinue) was in effect.
    /// </summary>
    public delegate void OnDialogClosed(SELECT_ITEM i, bool isSpecia);

    //	続ける流れの通知をする参照するので型付けしています
    protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.WAITIN);
    /// <summary>
    /// Stays NONE until Init; the title, the prompt, the reason picture and the amount text all
    /// branch on it.
    /// </summary>
    private Def.STAGE_LOSE_REASON mLoseReason = Def.STAGE_LOSE_REASON.NONE;
    public Def.STAGE_LOSE_REASON LoseReason { get { return mLoseReason; } }
    /// <summary>
    /// Filled only when a campaign lookup succeeds; a non-empty value turns on the price-off
    /// message row and the taller layouts.
    /// </summary>
    private string mCampaignMessage = string.Empty;

    /// <summary>
    /// Changed only just before Close by the continue and give-up handlers.
    /// </summary>
    private SELECT_ITEM mSelectItem = SELECT_ITEM.GIVEUP;
    /// <summary>
    /// Row of Def.CONTINUE_STEP chosen in Init; supplies the base price, the bonus item and the
    /// added moves, time and timer count shown in the balloon.
    /// </summary>
    private Def.ContinueStepData mData;
    /// <summary>
    /// Only one callback is kept; SetClosedCallback replaces any earlier one.
    /// </summary>
    private OnDialogClosed mCallback;

    /// <summary>
    /// Texts given to SetTreasureDisp and drawn by CreateTreasureDetail.
    /// </summary>
    private string mTreasureTextDesc = string.Empty;
    private string mTreasureTextDeteail = string.Empty;

    //	回復した数
    public float ContinueAmount { get; private set; }

    //	タイマー時間のコンティニュー回復数
    public int mContinueTimerAmount { get; private set; }

    //	必要なSD
    public int ContinuePrice { get; private set; }

    //  キャンペーン中で割引表示しているか.
    private bool IsPriceOff { get; set; }

    //  左上のメッセージ（{DATE}より場所を移動）
    private bool IsDispPriceOffMessage { get; set; }

    /// <summary>
    /// True when the stage has a visible timer, or a secret timer on a timer timeout; it enables
    /// the timer-count line of the amount balloon.
    /// </summary>
    private bool mIsTimerStage = false;
    /// <summary>
    /// Within this class it is set only in OnContinuePushed, to the player's MasterCurrency just
    /// before the price is spent.
    /// </summary>
    public int SpendBeforeMC = 0;

    /// <summary>
    /// Undiscounted price: the row's price, or 20 on a timer timeout. The two campaign fields below
    /// stay 0 unless a lookup succeeds, which leaves the normal price in effect.
    /// </summary>
    private int mOriginPrice;
    private int mCampaignPrice;
    private int mCampaignDispPriceOff;

    /// <summary>
    /// Moving container created in BuildDialog; every widget except the input filter is parented to
    /// it, so the slide-in tween moves them together.
    /// </summary>
    public GameObject m_windowBase;
    /// <summary>
    /// Seconds spent in WAITIN, compared with cWaitTime before the slide starts; the tween's finish
    /// callback sets it back to 0.
    /// </summary>
    private float m_waitTimer = 0.0f;
    private const float cWaitTime = 0.775f;

    //  エンドレスか（スペシャルチケット時の内容が違うので）.
    //  setで設定.
    public bool endless;

    //  特価コンテニューか
    private bool IsSpecialContinue { get; set; }
    /// <summary>
    /// Clamped index into Def.CONTINUE_STEP; passed to the campaign lookups, and only a value of 0
    /// allows the special-offer check. A timer timeout swaps the row but leaves this index as it
    /// was.
    /// </summary>
    private int continueStep = 0;


    //  敗北した時の報酬状態取得（ダンジョンイベント用）.
    private int mLostCookie = 0;

    //  デイリースペシャル制限時間終了での特別報酬更新.
    private DailyContinue mDailyContinue = null;

    /// <summary>
    /// Set by SetTreasureDisp; needed along with treasure event mode for the TREASURE layout.
    /// </summary>
    private bool mbTreasureDialog = false;

    /// <summary>
    /// Mission Mansion data from SetEv6Info, passed on unchanged to the mission list view.
    /// </summary>
    private SeasonEvent6DialogInfo mEv6DialogInfo;
    private Event6SaveData mEv6SaveData;
    private int mEv6RoomID;
    private MissionMansionPuzzleChecker mEv6Checker;

    /// <summary>
    /// Must run before BuildDialog, since it fixes the step row, timer flag, daily continue, price
    /// and special flag that the layout reads. A count at or past the table length reuses the last
    /// row: with four rows, a continueCount of 6 clamps to index 3.
    /// </summary>
    public void Init(int continueCount, Def.STAGE_LOSE_REASON a_reason, float a_amount, int a_timerAmount, bool collectCottonCandy, int lostCookie, DailyContinue dailyContinue)
    {
        int stepIndex = continueCount;
        if (stepIndex >= Def.CONTINUE_STEP.Length)
        {
            stepIndex = Def.CONTINUE_STEP.Length - 1;
        }
        mData = Def.CONTINUE_STEP[stepIndex];
        this.continueStep = stepIndex;

        ContinueAmount = a_amount;
        mContinueTimerAmount = a_timerAmount;
        mLostCookie = lostCookie;
        mLoseReason = a_reason;

        // タイマー終了時は0
        if (mLoseReason == Def.STAGE_LOSE_REASON.TIMER_TIMEOUT)
        {
            // A timer timeout always uses the first row for bonus item and amounts, while
            // continueStep keeps the clamped index for the campaign lookup below.
            mData = Def.CONTINUE_STEP[0];
        }

        // The game reference is filled from the singleton if it is still null, because every check
        // below reads it.
        if (this.mGame == null)
        {
            this.mGame = SingletonMonoBehaviour<GameMain>.Instance;
        }

        // A stage counts as timed when either bound of its timer is positive.
        if (mGame.mCurrentStage.TimerRemainMax > 0 || mGame.mCurrentStage.TimerRemainMin > 0)
        {
            mIsTimerStage = true;
        }
        else
        {
            mIsTimerStage = false;
        }

        //  デイリースペシャルのタイムアップでの敗北時.
        if (mLoseReason == Def.STAGE_LOSE_REASON.TIMER_TIMEOUT)
        {
            // On a timeout a secret timer also counts, so the timer-count line can appear without
            // a visible timer.
            if (mGame.mCurrentStage.SecretTimerRemainMax > 0 || mGame.mCurrentStage.SecretTimerRemainMin > 0)
            {
                mIsTimerStage = true;
            }
        }

        //  デイリースペシャル
        if (dailyContinue != null && dailyContinue.IsEnable())
        {
            // A daily continue that is absent or not enabled leaves mDailyContinue null, and the
            // paid path applies.
            mDailyContinue = dailyContinue;
        }



        ////////////////////////////////////////////////////////////
        //  コストの計算
        ////////////////////////////////////////////////////////////

        //  フリーコンティニューかどうか.
        bool isFreeDailyContinue = (mDailyContinue != null);

        //  キャンペーンかどうか
        bool isContinueCampaign = false;

        // A free continue skips both campaign lookups, so no campaign field is filled and no
        // discount look appears.
        if (!isFreeDailyContinue)
        {
            // Timer timeouts and ordinary losses read separate campaigns, both keyed by the step
            // index; the start and end dates are received but not kept.
            int campaignPrice, campaignDispPriceOff;
            DateTime campaignStart, campaignEnd;
            string campaignMessage;

            //  コンティニューキャンペーンを取得
            if (mLoseReason == Def.STAGE_LOSE_REASON.TIMER_TIMEOUT)
            {
                //  制限時間内のコンティニューキャンペーン
                if (mGame.TryGetTimerContinueCampaign(this.continueStep, out campaignPrice, out campaignDispPriceOff, out campaignStart, out campaignEnd, out campaignMessage))
                {
                    mCampaignPrice = campaignPrice;
                    mCampaignDispPriceOff = campaignDispPriceOff;
                    mCampaignMessage = campaignMessage;
                    isContinueCampaign = true;
                }
            }
            else
            {
                //  通常のコンティニューキャンペーン
                if (mGame.TryGetContinueCampaign(this.continueStep, out campaignPrice, out campaignDispPriceOff, out campaignStart, out campaignEnd, out campaignMessage))
                {
                    mCampaignPrice = campaignPrice;
                    mCampaignDispPriceOff = campaignDispPriceOff;
                    mCampaignMessage = campaignMessage;
                    isContinueCampaign = true;
                }
            }
        }

        //  オリジナルの値段.
        mOriginPrice = mData.price;

        //  制限時間内継続時は固定値で.
        if (mLoseReason == Def.STAGE_LOSE_REASON.TIMER_TIMEOUT)
        {
            // A timer timeout is priced at the fixed value 20 instead of the row's price.
            mOriginPrice = 20;
        }


        //  最終値段をセット.
        if (isFreeDailyContinue)
        {
            //  フリーコンティニューなのでコスト0に.
            ContinuePrice = 0;
        }
        else if (mCampaignPrice > 0 && mCampaignPrice < mOriginPrice)
        {
            //  キャンペーン中なのでコストを変更
            ContinuePrice = mCampaignPrice;
            // Reached only when the campaign price is positive and strictly below the original.
            // Example: original 30 and campaign 20 gives 20 with the price-off look; a campaign
            // price of 40 or 0 keeps 30 and IsPriceOff stays false.
            IsPriceOff = true;
            IsDispPriceOffMessage = !string.IsNullOrEmpty(mCampaignMessage);
        }
        else
        {
            //  通常値段
            ContinuePrice = mOriginPrice;
        }


        //  特価コンテニューの確認.
        if (!isFreeDailyContinue && !isContinueCampaign && continueStep == 0)
        {
            // Considered only on the first step with no free continue and no campaign found; a
            // successful lookup blocks it even when its price was not cheaper, because
            // isContinueCampaign is set on any success.
            IsSpecialContinue = CheckSpecialContinue();
        }
    }

    /// <summary>
    /// Stores the Mission Mansion data for CreateMissionMansionDetail; call it before BuildDialog
    /// when that layout applies.
    /// </summary>
    public void SetEv6Info(SeasonEvent6DialogInfo _di, Event6SaveData _sd, int _roomid, MissionMansionPuzzleChecker _checker)
    {
        mEv6DialogInfo = _di;
        mEv6SaveData = _sd;
        mEv6RoomID = _roomid;
        mEv6Checker = _checker;
    }

    /// <summary>
    /// Returns true only in rally event mode, for a lose reason of NO_MOVE, TIME or NONE, and when
    /// the game reports an offer; timer timeout and COTTONCANDY always give false.
    /// </summary>
    private bool CheckSpecialContinue()
    {
        if (!mGame.mRallyEventMode)
        {
            return false;
        }
        if (mLoseReason != Def.STAGE_LOSE_REASON.NO_MOVE &&
            mLoseReason != Def.STAGE_LOSE_REASON.TIME &&
            mLoseReason != Def.STAGE_LOSE_REASON.NONE)
        {
            return false;
        }

        return mGame.CheckSpecialContinueOffer();
    }

    /// <summary>
    /// Makes TREASURE a layout candidate; call it before BuildDialog, since GetEventDialogType
    /// reads the flag there.
    /// </summary>
    public void SetTreasureDisp(string desc, string detail)
    {
        mbTreasureDialog = true;
        mTreasureTextDesc = desc;
        mTreasureTextDeteail = detail;
    }

    /// <summary>
    /// Restarts the entry sequence, so WaitInUpdate counts the delay again from the current
    /// m_waitTimer.
    /// </summary>
    public override void Start()
    {
        base.Start();
        mOpenImmediate = true;
        mState.Reset(STATE.WAITIN);
    }
    /// <summary>
    /// While the base reports busy, the state machine is still ticked but no state handler runs, so
    /// the entry delay does not advance.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (GetBusy())
        {
            mState.Update();
            return;
        }

        switch (mState.GetStatus())
        {
            // Only WAITIN has per-frame work; IN waits for the tween callback, and MAIN and WAIT
            // are driven by button and sub-dialog callbacks.
            case STATE.WAITIN: WaitInUpdate(); break;
            case STATE.IN: break;
            case STATE.MAIN: break;
            case STATE.WAIT: break;
        }
        mState.Update();
    }

    /// <summary>
    /// Needs m_windowBase from BuildDialog. Once cWaitTime has passed (about 47 frames at 60 fps),
    /// it starts a single tween and switches to IN, so it is not entered again until Start resets
    /// the state.
    /// </summary>
    public void WaitInUpdate()
    {
        if (m_waitTimer < cWaitTime)
        {
            m_waitTimer += Time.deltaTime;
            return;
        }

        // Reuses an existing finish-callback component on the window so repeated entries do not
        // stack components; the callback is replaced, not added to.
        TweenCallbackOnFinish tw = m_windowBase.GetComponent<TweenCallbackOnFinish>();
        if (tw == null)
        {
            tw = m_windowBase.AddComponent<TweenCallbackOnFinish>();
        }
        // On finish, the position is snapped to exactly zero so the easing overshoot cannot leave
        // an offset, and only then does input open through MAIN.
        tw.onTweenFinishCallback = (GameObject sender) =>
        {
            m_windowBase.transform.localPosition = new Vector3(0, 0, 0);
            mState.Change(STATE.MAIN);
            m_waitTimer = 0;
        };
        // Slides the window from the raised start position set in BuildDialog down to its resting
        // position over 0.7 seconds.
        TweenUtil.MoveTo(m_windowBase, new Vector3(0, 0, 0), iTween.EaseType.easeInOutBack, iTween.LoopType.none, 0.7f, "OnTweenFinish");
        mState.Change(STATE.IN);
    }

    /// <summary>
    /// Builds every widget once from the state set by Init, SetTreasureDisp and SetEv6Info. The
    /// frame is made first because CreateLoseMessage sizes its labels from mDialogFrame, and the
    /// filter last at the base depth so it sits behind the dialog and catches touches meant for
    /// anything under it.
    /// </summary>
    public override void BuildDialog()
    {
        EventDialogType evType = GetEventDialogType();
        
        Vector2 sdScreen = Util.LogScreenSize();
        m_windowBase = Util.CreateGameObject("WindowBase", this.gameObject);
        // The start position raises the window by half the logical screen height, minus the dialog
        // object's local y, plus the layout's window height. Example: a logical height of 1136,
        // dialog y 0 and a NONE layout without message give 568 + 600 = 1168.
        m_windowBase.transform.localPosition = new Vector3(0, sdScreen.y / 2 - this.gameObject.transform.localPosition.y + WindowHeight(evType, this.IsDispPriceOffMessage), 0);
        
        // Returns the title band (150 for MISSIONMANSION, else 0), so the close button and the
        // message rows move together with the title.
        float ofsY = InitDialogFrameLoseDialog(this.TitleStyle, this.Title, 0, "61", evType);

        //  閉じるボタン.
        float CLOSE_DIALOG_POSITION = (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1) ? 255f : 270f;
        {
            JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
            // The close button sits 255 from centre on 2:1 screens and 270 on others, in line with
            // the title band.
            UIImageButton ret = Util.CreateJellyImageButton("ButtonCancel", m_windowBase, atlas);
            Util.SetImageButtonInfo(
                ret,
                "49", "49", "49",
                mBaseDepth + 3,
                new Vector3(CLOSE_DIALOG_POSITION, ofsY, 0),
                Vector3.one);
            // The close button goes to the same give-up handler as the back key, including its
            // MAIN-state guard.
            Util.AddImageButtonMessage(ret, this.gameObject, "OnGiveupPushed", UIButtonMessage.Trigger.OnClick);
        }
        CreateLoseMessage(ofsY);

        //  オマケ有無の時のオフセット値
        float omakeOfs = 0;
        // DUNGEON, TREASURE, PLANETTOUR and MISSIONMANSION all pull the event panel and the
        // continue area up by 121; other layouts keep 0.
        if (evType == EventDialogType.DUNGEON
            || evType == EventDialogType.TREASURE)
        {
            //  ダンジョンの時は高さが狭いので詰める.
            omakeOfs = -121f;
        }
        else if (evType == EventDialogType.PLANETTOUR)
        {
            omakeOfs = -121f;
        }
        else if (evType == EventDialogType.MISSIONMANSION)
        {
            //  ミッションマンションの時は高さが狭いので詰める.
            omakeOfs = -121f;
        }
        

        // Without a bonus item the lose-reason picture fills the space; with one,
        // CreateOmakeDetail draws the item and ribbon instead, and the event panel starts 13
        // higher.
        if (mData.item == Def.CONTINUE_ADDITIONALITEM.NONE)
        {
            //  おまけが無い場合.
            float ofsTimer = -250f + ofsY;
            
            // The timer picture is drawn at normal scale; pictures for other reasons are enlarged
            // by half.
            if(mLoseReason == Def.STAGE_LOSE_REASON.TIMER_TIMEOUT)
                CreateLoseReasonDetail(ofsTimer, 1f);
            else
                CreateLoseReasonDetail(ofsTimer, 1.5f);

            if (evType == EventDialogType.DUNGEON)
            {
                CreateDungeonDetail(ofsTimer + omakeOfs, false);
            }
            else if (evType == EventDialogType.TREASURE)
            {
                CreateTreasureDetail(ofsTimer + omakeOfs, false);
            }
            else if (evType == EventDialogType.SPECIAL)
            {
                CreateSpecialDetail(ofsTimer + omakeOfs);
            }
            else if (evType == EventDialogType.PLANETTOUR)
            {
                CreatePlanetTourDetail(ofsTimer + omakeOfs);
            }
            else if (evType == EventDialogType.MISSIONMANSION)
            {
                CreateMissionMansionDetail(ofsTimer + omakeOfs);
            }
        }
        else
        {
            // おまけがある場合           
            float ofsTimer = -237f + ofsY;

            // The bonus picture and ribbon are placed from the title offset, not from ofsTimer.
            CreateOmakeDetail(ofsY);

            if (evType == EventDialogType.DUNGEON)
            {
                CreateDungeonDetail(ofsTimer + omakeOfs, true);
            }
            else if (evType == EventDialogType.TREASURE)
            {
                CreateTreasureDetail(ofsTimer + omakeOfs, true);
            }
            else if (evType == EventDialogType.SPECIAL)
            {
                CreateSpecialDetail(ofsTimer + omakeOfs);
            }
            else if (evType == EventDialogType.PLANETTOUR)
            {
                CreatePlanetTourDetail(ofsTimer + omakeOfs);
            }
            else if (evType == EventDialogType.MISSIONMANSION)
            {
                CreateMissionMansionDetail(ofsTimer + omakeOfs);
            }
        }

        
        // Extra vertical offset for the continue area. Because GetEventDialogType returns TRIAL
        // whenever trial mountain mode is on, the SPECIAL and MISSIONMANSION branches are only
        // reached outside that mode.
        float fyChanM = 0;
        if (mGame.mTrialMountainMode)
        {
            // The trial progress map is placed at a fixed -400, independent of the title band and
            // bonus item.
            CreateTrialDetail(-400f);
            fyChanM = -70f;
        }
        else if (evType == EventDialogType.SPECIAL)
        {
            fyChanM = -35f;
        }
        else if (evType == EventDialogType.MISSIONMANSION)
        {
            // Example: MISSIONMANSION gives -210 - 121 = -331, so the continue button lands at
            // -510 - 331 = -841 inside the 1050-high frame.
            fyChanM = -210f;
        }
       

        //  デイリースペシャルのフリー継続のみフラグを立てる.
        bool isFreeContinue = (mDailyContinue != null);

        //  継続ダイアログ.
        CreateContinueDetail(evType, fyChanM + omakeOfs, isFreeContinue);

        //  フィルター作成.
        CreateFilter();
    }

    //  イベントダイアログ拡張.
    private EventDialogType GetEventDialogType()
    {
        // Checks run in priority order and the first match wins: trial, planet tour, dungeon with
        // lost cookies, treasure with texts set, Mission Mansion, then the special offer. A
        // special continue in one of these event modes therefore still gets the event layout,
        // while CalcSpecialAmount keeps doubling its amounts.
        if (mGame.mTrialMountainMode)
        {
            return EventDialogType.TRIAL;
        }
        if (mGame.mPlanetTourEventMode)
        {
            return EventDialogType.PLANETTOUR;
        }
        // Dungeon mode alone is not enough; with no cookies lost the choice falls through to the
        // next check.
        if (mGame.mDungeonEventMode &&
            mLostCookie > 0)
        {
            return EventDialogType.DUNGEON;
        }
        if (mGame.mTresureEventMode &&
            mbTreasureDialog)
        {
            return EventDialogType.TREASURE;
        }
        if (mGame.mMissionMansionEventMode)
        {
            return EventDialogType.MISSIONMANSION;
        }
        if (IsSpecialContinue)
        {
            return EventDialogType.SPECIAL;
        }

        return EventDialogType.NONE;
    }
    /// <summary>
    /// Used only for the slide-in start offset. A price-off message adds 50 in each case: TREASURE,
    /// DUNGEON and PLANETTOUR give 720 or 770, TRIAL 660 or 710, and every other layout,
    /// MISSIONMANSION included, 600 or 650.
    /// </summary>
    private float WindowHeight(EventDialogType evType, bool isDispPriceOffMessage)
    {
        if (isDispPriceOffMessage && evType == EventDialogType.TREASURE)
        {
            return 650f + 120f;
        }
        if (evType == EventDialogType.TREASURE)
        {
            return 650f + 70f;
        }

        if (isDispPriceOffMessage && evType == EventDialogType.DUNGEON)
        {
            return 650f + 120f;
        }
        if (evType == EventDialogType.DUNGEON)
        {
            return 650f + 70f;
        }

        if (isDispPriceOffMessage && evType == EventDialogType.TRIAL)
        {
            return 650f + 60f;
        }
        if (evType == EventDialogType.TRIAL)
        {
            return 650f + 10f;
        }

        if (isDispPriceOffMessage && evType == EventDialogType.PLANETTOUR)
        {
            return 650f + 120f;
        }
        if (evType == EventDialogType.PLANETTOUR)
        {
            return 650f + 70f;
        }

        if (isDispPriceOffMessage)
        {
            return 650f;
        }
        return 650-50f;
    }

    private string Title
    {
        get
        {
            // Event mode shows the event name plus stage number; trial events drop the number on
            // special stages; otherwise the localized level label is followed by the number.
            if (mGame.mEventMode)
            {
                return mGame.mEventName + mGame.mCurrentStage.DisplayStageNumber;
            }
            else if (mGame.mTrialEventMode)
            {
                if (mGame.mSpecialStageEventMode)
                    return mGame.mEventName;
                else
                    return mGame.mEventName + mGame.mCurrentStage.DisplayStageNumber;
            }
            else
            {
                return Localization.Get("LevelInfo_Level") + mGame.mCurrentStage.DisplayStageNumber;
            }
        }
    }

    private DIALOG_STYLE TitleStyle
    {
        // Event and trial-event titles use the multiline style, which gets a taller title label.
        get { return (this.mGame.mEventMode || this.mGame.mTrialEventMode) ? DIALOG_STYLE.MULTILINE_TITLE : DIALOG_STYLE.ONELINE_TITLE; }
    }

    private string LoseTitle
    {
        get
        {
            // Timer timeout and COTTONCANDY override the stage's lose condition; other reasons
            // take the title from the stage type, and a condition other than MOVE or TIME gives an
            // empty title.
            if (mLoseReason == Def.STAGE_LOSE_REASON.TIMER_TIMEOUT)
                return Localization.Get("Lose_Title_TimerTimeUp");
            else if (mLoseReason == Def.STAGE_LOSE_REASON.COTTONCANDY)
                return Localization.Get("Lose_Title_Baloon");

            switch (Def.ToLose(mGame.mCurrentStage.StageType))
            {
                case Def.STAGE_LOSE_CONDITION.MOVE:
                    return Localization.Get("Lose_Title_NoMoreMove");
                case Def.STAGE_LOSE_CONDITION.TIME: return Localization.Get("Lose_Title_TimeUp");
                default:
                    return string.Empty;
            }
        }
    }

    private string LoseDesc
    {
        get
        {
            // Same reason priority as LoseTitle; every other reason uses the generic continue
            // prompt.
            if (mLoseReason == Def.STAGE_LOSE_REASON.TIMER_TIMEOUT)
            {
                return Localization.Get("Lose_ContinueTimer");
            }
            else if (mLoseReason == Def.STAGE_LOSE_REASON.COTTONCANDY)
                return Localization.Get("Lose_ContinueBaloon");
            return Localization.Get("Lose_Continue");
        }
    }

    /// <summary>
    /// Two rows 30 apart below the title offset. Each is limited to the frame width minus 50 and
    /// shrinks its text to fit, so mDialogFrame must already exist.
    /// </summary>
    private void CreateLoseMessage(float _ofsty)
    {
        UIFont font = SDGraphics.LoadFont();

        UILabel name = Util.CreateLabel("Desc", m_windowBase, font);
        Util.SetLabelInfo(name, LoseTitle, mBaseDepth + 3, new Vector3(0, -70 + _ofsty, 0), 28, 0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(name);
        name.SetDimensions(mDialogFrame.width - 50, 28);
        name.overflowMethod = UILabel.Overflow.ShrinkContent;

        name = Util.CreateLabel("Desc", m_windowBase, font);
        Util.SetLabelInfo(name, LoseDesc, mBaseDepth + 3, new Vector3(0, -100+ _ofsty, 0), 28, 0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(name);
        name.SetDimensions(mDialogFrame.width - 50, 28);
        name.overflowMethod = UILabel.Overflow.ShrinkContent;
    }

    /// <summary>
    /// All three pictures share one position and scale; only the sprite changes with the reason.
    /// </summary>
    private void CreateLoseReasonDetail(float posY, float scale)
    {
        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.PUZZLEHUD);
        UISprite sprite;

		if (mLoseReason == Def.STAGE_LOSE_REASON.TIMER_TIMEOUT)
        {
            sprite = Util.CreateSprite("Timer", m_windowBase, atlas);
			Util.SetSpriteInfo(sprite, "60", mBaseDepth + 3, new Vector3(0, posY, 0), new Vector3(scale, scale, 1.0f), false,
			                   UIWidget.Pivot.Center);
		}
        else if (mLoseReason == Def.STAGE_LOSE_REASON.COTTONCANDY)
        {
            sprite = Util.CreateSprite("Baloon", m_windowBase, atlas);
			Util.SetSpriteInfo(sprite, "6", mBaseDepth + 3, new Vector3(0, posY, 0), new Vector3(scale, scale, 1.0f), false,
			                   UIWidget.Pivot.Center);
        }
        else
        {
            sprite = Util.CreateSprite("Snoopy", m_windowBase, atlas);
			Util.SetSpriteInfo(sprite, "45", mBaseDepth + 3, new Vector3(0, posY, 0), new Vector3(scale, scale, 1.0f), false,
			                   UIWidget.Pivot.Center);
        }
    }

    /// <summary>
    /// Picks the bonus picture and text for the row's bonus item, with mData.num filled into the
    /// text. RANDOM_THREE and SELECT_LINE share one picture and text, and an item without a case
    /// leaves both strings empty.
    /// </summary>
    private void CreateOmakeDetail(float _ofsty)
    {
        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
        JALTAROImage atlas2 = SDGraphics.LoadImage(Res.IMAGE.PUZZLEHUD);
        UIFont font = SDGraphics.LoadFont();

        UISprite sprite;
        UILabel label;

        string spriteName = string.Empty;
        string labelText = string.Empty;

        switch (mData.item)
        {
            case Def.CONTINUE_ADDITIONALITEM.SELECT_ONE:
                {
                    spriteName = "53";
                    labelText = Util.MakeLText("Lose_Additional0", mData.num);
                    break;
                }
            case Def.CONTINUE_ADDITIONALITEM.RANDOM_THREE:
            case Def.CONTINUE_ADDITIONALITEM.SELECT_LINE:
                {
                    spriteName = "55";
                    labelText = Util.MakeLText("Lose_Additional2", mData.num);
                    break;
                }
            case Def.CONTINUE_ADDITIONALITEM.WAVE:
                {
                    spriteName = "49";
                    labelText = Util.MakeLText("Lose_Additional3", mData.num);
                    break;
                }
            case Def.CONTINUE_ADDITIONALITEM.BOMB:
                {
                    spriteName = "50";
                    labelText = Util.MakeLText("Lose_Additional4", mData.num);
                    break;
                }
            case Def.CONTINUE_ADDITIONALITEM.RAINBOW:
                {
                    spriteName = "51";
                    labelText = Util.MakeLText("Lose_Additional5", mData.num);
                    break;
                }
            case Def.CONTINUE_ADDITIONALITEM.WAVE_BOMB:
                {
                    spriteName = "52";
                    labelText = Util.MakeLText("Lose_Additional6", mData.num);
                    break;
                }
        }

        // The picture sits at -190, the ribbon at -276, and the ribbon text 16 lower at -292 one
        // depth above the ribbon so it draws over it.
        sprite = Util.CreateSprite("Omake", m_windowBase, atlas2);
		Util.SetSpriteInfo(sprite, spriteName, mBaseDepth + 3, new Vector3(0, -190 + _ofsty, 0), Vector3.one, false, UIWidget.Pivot.Center);

        sprite = Util.CreateSprite("Ribbon", m_windowBase, atlas);
		Util.SetSpriteInfo(sprite, "65", mBaseDepth + 3, new Vector3(0, -276 +_ofsty, 0), Vector3.one, false, UIWidget.Pivot.Center);

		label = Util.CreateLabel("RibbonDesc", m_windowBase, font);
		Util.SetLabelInfo(label, labelText, mBaseDepth + 4, new Vector3(0, -292 +_ofsty, 0),
		                  24, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(label);
        label.color = Color.white;
    }

    /// <summary>
    /// The board is at depth +2 so the description and balloon, at +3 and +4, draw over it; sliced
    /// so the 520 by 270 size keeps its corners intact.
    /// </summary>
    private void CreateSpecialDetail(float posY)
    {
        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.PUZZLEHUD);

        UISprite sprite;
        sprite = Util.CreateSprite("SPBord", m_windowBase, atlas);
		Util.SetSpriteInfo(sprite, "76", mBaseDepth + 2, new Vector3(0, posY - 236, 0), Vector3.one, false,
		                   UIWidget.Pivot.Center);
        sprite.SetDimensions(520, 270);
        sprite.type = UIBasicSprite.Type.Sliced;

        JALTAROImage atlas2 = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);

        sprite = Util.CreateSprite("SPDesc", m_windowBase, atlas2);
		Util.SetSpriteInfo(sprite, "203", mBaseDepth + 3, new Vector3(-88, posY - 156, 0), Vector3.one, false,
		                   UIWidget.Pivot.Center);

        sprite = Util.CreateSprite("SPBallon", m_windowBase, atlas2);
		Util.SetSpriteInfo(sprite, "202", mBaseDepth + 4, new Vector3(180, posY - 140, 0), Vector3.one, false,
		                   UIWidget.Pivot.Center);
    }

    /// <summary>
    /// Uses the same 515 by 170 frame as the dungeon panel, 60 below posY. The description is
    /// larger (28) when a bonus item is shown, and the detail line is always 26 and red.
    /// </summary>
    private void CreateTreasureDetail(float posY, bool hasOmake)
    {
        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);

        UISprite sprite;
        sprite = Util.CreateSprite("innerFrame", m_windowBase, atlas);
		Util.SetSpriteInfo(sprite, "84", mBaseDepth + 3, new Vector3(0, posY - 60, 0), Vector3.one, false,
		                   UIWidget.Pivot.Center);
        sprite.SetDimensions(515, 170);
        sprite.type = UIBasicSprite.Type.Sliced;

        UIFont font = SDGraphics.LoadFont();

        UILabel label;
        label = Util.CreateLabel("LostDesc", m_windowBase, font);
		Util.SetLabelInfo(label, mTreasureTextDesc, mBaseDepth+3, new Vector3(0, posY - 35, 0), hasOmake ? 28 : 26,
		                  0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(label);

        label = Util.CreateLabel("LostBonus", m_windowBase, font);
		Util.SetLabelInfo(label, mTreasureTextDeteail, mBaseDepth+3, new Vector3(0, posY -  90, 0),
		                  26, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(label);
        label.color = Color.red;
    }

    /// <summary>
    /// Shows the dungeon loss notice, then the lost cookie count as picture, multiplication sign
    /// and number on one row 95 below posY.
    /// </summary>
    private void CreateDungeonDetail(float posY, bool hasOmake)
    {
        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
        
        UISprite sprite;
        sprite = Util.CreateSprite("innerFrame", m_windowBase, atlas);
		Util.SetSpriteInfo(sprite, "84", mBaseDepth + 3, new Vector3(0, posY - 60, 0), Vector3.one, false,
		                   UIWidget.Pivot.Center);
        sprite.SetDimensions(515, 170);
        sprite.type = UIBasicSprite.Type.Sliced;


        UIFont font = SDGraphics.LoadFont();
        
        UILabel label;
        label = Util.CreateLabel("LostCookie", m_windowBase, font);
        Util.SetLabelInfo(label, Localization.Get("SeasonEvent5_Lose"), mBaseDepth + 3, new Vector3(0, posY - 25, 0), hasOmake ? 28 : 26,
                          0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(label);
        
        
        JALTAROImage atlas2 = SDGraphics.LoadImage(Res.IMAGE.PUZZLEHUD);
        UISprite sprite2;
        sprite2 = Util.CreateSprite("cookieImage", m_windowBase, atlas2);
        Util.SetSpriteInfo(sprite2, "3", mBaseDepth + 4, Vector3.zero, Vector3.one, false,
                           UIWidget.Pivot.Center);
        // Set up at zero and moved afterwards, so the picture sits 100 left of the sign.
        sprite2.gameObject.transform.localPosition = new Vector3(-100, posY - 25 - 70, 0);
        label = Util.CreateLabel("Kakeru", m_windowBase, font);
        Util.SetLabelInfo(label, "×", mBaseDepth + 3, new Vector3(0, posY - 25 - 70, 0), 28,
                          0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(label);
        
        // The left pivot at x 0 starts the digits at the sign's position, in the same default
        // message colour as the balloon text.
        NumberImageString numString = Util.CreateGameObject("LostCookieNum", m_windowBase).AddComponent<NumberImageString>();
		numString.Init(3, mLostCookie, mBaseDepth + 4, 1.25f, UIWidget.Pivot.Left, false, false, 0);
        numString.transform.localPosition = new Vector3(0, posY - 25 - 70, 0);
        numString.SetColor(Def.DEFAULT_MESSAGE_COLOR);

    }

    /// <summary>
    /// The progress map is built from the player's playable level in TrialEvent4SaveData; the
    /// warning below it is red.
    /// </summary>
    private void CreatePlanetTourDetail(float posY)
    {
        PlanetTourProgressMap progressMap = Util.CreateGameObject("ProgressMap", m_windowBase).AddComponent<PlanetTourProgressMap>();
        progressMap.Init(this.mGame.mPlayer.TrialEvent4SaveData.PlayableLevel);
        progressMap.SetBaseDepth(mBaseDepth + 3);
        progressMap.transform.localPosition = new Vector3(0, posY - 30, 0);

        UIFont font = SDGraphics.LoadFont();
        UILabel label;
        label = Util.CreateLabel("LostDesc", m_windowBase, font);
        Util.SetLabelInfo(label, Localization.Get("PlanetTourEvent_Lose_Warning"), mBaseDepth + 3, new Vector3(0, posY - 100, 0), 24,
                          0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(label);
        label.color = new Color(1f, 0.1f, 0.1f);

    }

    private View_MissionMansionMissionListLose mView_MissionMansionMissionListLose = null;
    /// <summary>
    /// The created view is kept in mView_MissionMansionMissionListLose so the shortfall, confirm
    /// and purchase handlers can hide it and show it again.
    /// </summary>
    private void CreateMissionMansionDetail(float posY)
    {
        mView_MissionMansionMissionListLose = View_MissionMansionMissionListLose.Create(m_windowBase.transform, 0, new Vector3(0, -432, 0),
			this.mEv6DialogInfo,
			this.mEv6SaveData,
			this.mEv6RoomID,
			this.mEv6Checker);

    }

    /// <summary>
    /// Only the depth and vertical position of this map are set here.
    /// </summary>
    private void CreateTrialDetail(float posY)
    {
        TrialEventProgressMap progressMap = Util.CreateGameObject("ProgressMap", m_windowBase).AddComponent<TrialEventProgressMap>();
        progressMap.SetBaseDepth(mBaseDepth + 3);
		progressMap.transform.localPosition = new Vector3(0, posY, 0);
	}

    /// <summary>
    /// Doubles continue amounts for the special offer. Example: a row adding 5 moves shows 10.
    /// </summary>
    private int CalcSpecialAmount(int amount)
    {
        if (IsSpecialContinue) return amount * 2;
        return amount;
    }

    /// <summary>
    /// Builds the balloon that says what the continue gives back, in one or two lines, with a
    /// different sprite and size for the SPECIAL layout.
    /// </summary>
    private void CreateAddAmountDetail(EventDialogType evType, float posY)
    {
        UIFont font = SDGraphics.LoadFont();

        UISprite sprite;
        UILabel label;
        JALTAROImage atlas2;

        string labelText = string.Empty;
        int lineCnt = 0;
        // The first line needs a positive ContinueAmount. On a MOVE stage, a timer timeout shows
        // ContinueAmount itself, COTTONCANDY shows the row's addMove undoubled and any other
        // reason shows addMove through CalcSpecialAmount; a TIME stage shows the row's addTime
        // truncated to int and passed through CalcSpecialAmount.
        if (ContinueAmount > 0)
        {
            if (Def.ToLose(mGame.mCurrentStage.StageType) == Def.STAGE_LOSE_CONDITION.MOVE)
            {
                if (mLoseReason == Def.STAGE_LOSE_REASON.TIMER_TIMEOUT)
                {
                    // タイマーモード時の継続
                    labelText = Util.MakeLText("Lose_AddMove", ContinueAmount);
                }
                else if (mLoseReason == Def.STAGE_LOSE_REASON.COTTONCANDY)
                {
                    // Princeでの継続
                    labelText = Util.MakeLText("Lose_CollectBaloon", mData.addMove);
                }
                else
                {
                    // TryAgain時
                    labelText = Util.MakeLText("Lose_AddMove", CalcSpecialAmount(mData.addMove));
                }
            }
            else if (Def.ToLose(mGame.mCurrentStage.StageType) == Def.STAGE_LOSE_CONDITION.TIME)
            {
                labelText = Util.MakeLText("Lose_AddTime", CalcSpecialAmount((int)mData.addTime));
            }
            // The line count rises whenever ContinueAmount is positive, whatever text was chosen
            // above.
            ++lineCnt;
        }

        // The timer line shows the row's addTimerCount, needs a timed stage and a positive timer
        // amount, and is preceded by a line break code when a first line exists.
        if (mIsTimerStage && mContinueTimerAmount > 0)
        {
            if (lineCnt > 0)
                labelText += Util.MakeLText("LFCode");
            labelText += Util.MakeLText("Lose_AddTimerCount", mData.addTimerCount);
            ++lineCnt;
        }

        string spriteName = "236";
        int boxSizeX = 420;
        int boxSizeY = 0;
        // fontSize is the label box height, not the label's font, which is 24: 30 for one line,
        // doubled to 60 for two, with ShrinkContent fitting the text inside.
        int fontSize = 30;
        int posHosei = 0;
        int spacingX = 0;
        int spacingY = 0;
        // SPECIAL uses a sliced balloon of 420 by 50, or 420 by 60 with two lines, and gives the
        // label 20 less than its width; other layouts pick a taller sprite for two lines and leave
        // a margin of 50.
        if (evType == EventDialogType.SPECIAL)
        {
			atlas2 = SDGraphics.LoadImage(Res.IMAGE.PUZZLEHUD);
            spriteName = "77";
            boxSizeX = 420;
            posHosei = -6;
            spacingX = 1;
            if (lineCnt == 2)
            {
                posHosei = -7;
                spacingY = 1;
                fontSize *= 2;
                boxSizeY = 60;
            }
            else
            {
                boxSizeY = 50;
            }
            sprite = Util.CreateSprite("Balloon", m_windowBase, atlas2);
			Util.SetSpriteInfo(sprite, spriteName, mBaseDepth + 3, new Vector3(0, -430 + posY, 0), Vector3.one, false,
			                   UIWidget.Pivot.Center);
            sprite.type = UIBasicSprite.Type.Sliced;
            sprite.SetDimensions(boxSizeX, boxSizeY);
            
            boxSizeX = sprite.width - 20;

            
        }
        else
        {
			atlas2 = SDGraphics.LoadImage(Res.IMAGE.HUD);
            if (lineCnt == 2)
            {
                spriteName = "354";
                fontSize *= 2;
            }
            sprite = Util.CreateSprite("Balloon", m_windowBase, atlas2);
			Util.SetSpriteInfo(sprite, spriteName, mBaseDepth + 3, new Vector3(0, -430 + posY, 0), Vector3.one, false,
			                   UIWidget.Pivot.Center);
            boxSizeX = sprite.width - 50;
        }
        // Wraps the text in an NGUI colour tag made of the default message colour as two-digit hex
        // channels, closed by [-]. Example: a colour of (1, 0.5, 0) gives [FF7F00], since 0.5 *
        // 255 = 127.5 truncates to 127. The label tint is then set white so the tag colour shows
        // unchanged.
        labelText = string.Format("[{0:X2}{1:X2}{2:X2}]", (int)(Def.DEFAULT_MESSAGE_COLOR.r * 255), (int)(Def.DEFAULT_MESSAGE_COLOR.g *255), (int)(Def.DEFAULT_MESSAGE_COLOR.b * 255)) + labelText + "[-]";
        label = Util.CreateLabel("BalloonDesc", m_windowBase, font);
		Util.SetLabelInfo(label, labelText, mBaseDepth + 4, new Vector3(0, -424+ posHosei + posY, 0), 24,
		                  0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(label);
        label.SetDimensions(boxSizeX, fontSize);
        label.overflowMethod = UILabel.Overflow.ShrinkContent;

        label.color = Color.white;
        label.spacingX = spacingX;
        label.spacingY = spacingY;
    }

    /// <summary>
    /// Draws the amount balloon and the continue button with its price area, in three cases checked
    /// in order: a free daily continue shows the remaining count; a campaign shows the new price,
    /// the struck-through old price, a tag and an optional message; otherwise only the price.
    /// </summary>
    private void CreateContinueDetail(EventDialogType evType, float ypos, bool isFree)
    {
        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
        JALTAROImage atlas2 = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
        UIFont font = SDGraphics.LoadFont();

        //  ★スペシャルコンティニューの回復量などを表示.
        CreateAddAmountDetail(evType, ypos);

        UIImageButton bt = Util.CreateJellyImageButton("ButtonContinue", m_windowBase, atlas2);

        //  スプライトのタイプ
        string buttonSprName = "13";
        if (isFree)
        {
            //  フリー継続.
            buttonSprName = "193";
        }
        else if (IsPriceOff)
        {
            //  キャンペーン
            buttonSprName = "117";
        }
        
        Util.SetImageButtonInfo(bt,
            buttonSprName, buttonSprName, buttonSprName,
			mBaseDepth + 4,
			new Vector3(0, -510+ypos, 0), Vector3.one);
        
        // The button calls OnContinuePushed, which checks affordability again at press time.
        Util.AddImageButtonMessage(bt, this.gameObject, "OnContinuePushed", UIButtonMessage.Trigger.OnClick);

        if (isFree)
        {
            //  フリーコンティニュー.
            int num = mDailyContinue.GetRemainNum();

            // Number of remaining free continues, drawn on the button.
            NumberImageString numStr = Util.CreateGameObject("Num", bt.gameObject).AddComponent<NumberImageString>();
			numStr.Init(2, num, mBaseDepth + 5, 0.7f, UIWidget.Pivot.Center, true, false, 0);
            numStr.SetColor(Color.white);
            numStr.transform.localPosition = new Vector3(92f, 0, 0);
        }
        else if (IsPriceOff)
        {
            //  キャンペーン中
            UILabel label = Util.CreateLabel("Price", bt.gameObject, font);
			// Named Price so OnPurchaseDialogClosed can find it by name and recolour it; it turns
			// red when the player's Dollar is below the price.
			Util.SetLabelInfo(label, ContinuePrice + "", mBaseDepth + 4, new Vector3(130, -2, 0), 32,
			                  0, 0, UIWidget.Pivot.Center);
			SetDialogLabelEffect(label);
            if (this.ContinuePrice > mGame.mPlayer.Dollar)
            {
                label.color = new Color(1f, 0.1f, 0.1f);
            }

            label = Util.CreateLabel("OriginPrice", bt.gameObject, font);
			Util.SetLabelInfo(label, mOriginPrice + "", mBaseDepth + 4, new Vector3(58, -2, 0), 32,
			                  0, 0, UIWidget.Pivot.Center);
			SetDialogLabelEffect(label);
			//  取り消し線
			UISprite spOriginPriceStrike = Util.CreateSprite("StrikeThrough", bt.gameObject, atlas);
			// Red bar drawn over the old price, 2.5 to the right of its label.
			Util.SetSpriteInfo(spOriginPriceStrike, "344", mBaseDepth + 5, new Vector3(58 + 2.5f, 0, 0), Vector3.one, false,
			                   UIWidget.Pivot.Center);
			spOriginPriceStrike.color = new Color32((byte)209, (byte)20, (byte)20, (byte)255);
            spOriginPriceStrike.SetDimensions(50, 8);
            

			//  タグ出す
			if (mCampaignDispPriceOff > 0)
			{
                // A positive percentage shows the off tag with its number; exactly 0 shows the
                // sale tag instead; a negative value shows no tag.
                UISsSprite ss = Util.CreateUISsSprite("PriceOffIcon", bt.gameObject, Res.ANIMATION_INDEX.POFF_OFF_TAG, Vector3.zero, Vector3.one, mBaseDepth +5);
                ss.transform.localPosition = new Vector3(130f + 65f, 30, 0);

                //  数パーセント表示.
                label = Util.CreateLabel("PriceOFF", bt.gameObject, font);
                Util.SetLabelInfo(label, mCampaignDispPriceOff + "", mBaseDepth + 6, new Vector3(179, +42.5f, 0), 23,
                                  0, 0, UIWidget.Pivot.Center);
                SetDialogLabelEffect(label);
                label.color = Color.white;
			}
            else if (mCampaignDispPriceOff == 0)
            {
                //  SALE
                UISsSprite ss = Util.CreateUISsSprite("PriceOffIcon", bt.gameObject, Res.ANIMATION_INDEX.POFF_SALE_TAG, Vector3.zero, Vector3.one, mBaseDepth + 5);
                ss.transform.localPosition = new Vector3(130f + 65f, 42.5f, 0);
            }

			// The campaign message row is placed 75 below the button on the window and is drawn
			// only when the campaign text is non-empty.
			if (IsDispPriceOffMessage)
            {
                //  有効期限の部分
                UISprite spTimeBase = Util.CreateSprite("TimeSprite", m_windowBase, atlas);
				Util.SetSpriteInfo(spTimeBase, "469", mBaseDepth + 4, new Vector3(0, -585 + ypos, 0), Vector3.one,false,
				                   UIWidget.Pivot.Center);
				spTimeBase.type = UIBasicSprite.Type.Sliced;
				spTimeBase.SetDimensions(430, 42);

                label = Util.CreateLabel("Time", m_windowBase, font);
				Util.SetLabelInfo(label, mCampaignMessage, mBaseDepth+5, new Vector3(0, -585 + ypos, 0), 22,
				                  0, 0, UIWidget.Pivot.Center);
				SetDialogLabelEffect(label);
            }


        }
        else
        {
            // Normal price, left-aligned beside the button art, with the same red rule and the
            // same Price name.
            UILabel label = Util.CreateLabel("Price", bt.gameObject, font);
			Util.SetLabelInfo(label, ContinuePrice + "", mBaseDepth + 5, new Vector3(76, -2, 0), 28, 0, 0, UIWidget.Pivot.Left);
			SetDialogLabelEffect(label);
            if (this.ContinuePrice > mGame.mPlayer.Dollar)
            {
                label.color = new Color(1f, 0.1f, 0.1f);
            }
        }
    }

    /// <summary>
    /// Covers 3000 by 3000 at the base depth with an almost invisible black sprite, and the added
    /// collider catches touches so nothing behind the dialog receives them. It hangs off the dialog
    /// object, not the window, so it does not slide.
    /// </summary>
    private void CreateFilter()
    {
        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
        UISprite sprite = Util.CreateSprite("Filter", this.gameObject, atlas);
        Util.SetSpriteInfo(sprite, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
        sprite.type = UIBasicSprite.Type.Sliced;
        sprite.SetDimensions(3000, 3000);
        sprite.color = new Color(0f, 0f, 0f, 0.01f);
        NGUITools.AddWidgetCollider(sprite.gameObject);
    }

    /// <summary>
    /// Creates the frame and title on the window and, per layout, sets the frame size and position
    /// and moves the dialog object itself. Heights and frame positions are 580 at -288, 630 at
    /// -313, 650 at -325, 700 at -348, 750 at -373, and 1050 at -373 for MISSIONMANSION.
    /// </summary>
    private float InitDialogFrameLoseDialog(DIALOG_STYLE style, string title, float ofsY = 0, string _frmspriteName = "61", EventDialogType evType = EventDialogType.NONE)
    {
        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);

        UIFont font = SDGraphics.LoadFont();
        UILabel titleLabel = null;

        var titleBand = 0f;
        var bonusZ = 0f;

        mDialogFrame = Util.CreateSprite("DlgBase", m_windowBase, atlas);
        Util.SetSpriteInfo(mDialogFrame, _frmspriteName, mBaseDepth + 1, new Vector3(0, -92, 0), Vector3.one, false, UIWidget.Pivot.Center);
        // Tiled edges and centre let the frame stretch to each height without distortion.
        mDialogFrame.type = UIBasicSprite.Type.Advanced;
        mDialogFrame.centerType = UIBasicSprite.AdvancedType.Tiled;
        mDialogFrame.leftType = UIBasicSprite.AdvancedType.Tiled;
        mDialogFrame.topType = UIBasicSprite.AdvancedType.Tiled;
        mDialogFrame.rightType = UIBasicSprite.AdvancedType.Tiled;
        mDialogFrame.bottomType = UIBasicSprite.AdvancedType.Tiled;
        
        // The order of these branches matters. The generic IsDispPriceOffMessage branch comes
        // before the planet-tour ones but skips planet tour and Mission Mansion, so those layouts
        // keep their own frames.
        if (IsDispPriceOffMessage && evType == EventDialogType.TREASURE)
        {
            mDialogFrame.SetDimensions(560, 750); 
            mDialogFrame.gameObject.transform.localPosition = new Vector3(0, -373, 0);
            this.gameObject.transform.localPosition = new Vector3(0, 350 + ofsY, bonusZ);
        }
        else if (evType == EventDialogType.TREASURE)
        {
            mDialogFrame.SetDimensions(560, 700); 
            mDialogFrame.gameObject.transform.localPosition = new Vector3(0, -348, 0);
            this.gameObject.transform.localPosition = new Vector3(0, 325 + ofsY, bonusZ);
        }
        else if (IsDispPriceOffMessage && evType == EventDialogType.DUNGEON)
        {
            mDialogFrame.SetDimensions(560, 750); 
            mDialogFrame.gameObject.transform.localPosition = new Vector3(0, -373, 0);
            this.gameObject.transform.localPosition = new Vector3(0, 350 + ofsY, bonusZ);
        }
        else if (evType == EventDialogType.DUNGEON)
        {
            mDialogFrame.SetDimensions(560, 700); 
            mDialogFrame.gameObject.transform.localPosition = new Vector3(0, -348, 0);
            this.gameObject.transform.localPosition = new Vector3(0, 325 + ofsY, bonusZ);
        }
        else if (IsDispPriceOffMessage && evType == EventDialogType.TRIAL)
        {
            mDialogFrame.SetDimensions(560, 700); 
            mDialogFrame.gameObject.transform.localPosition = new Vector3(0, -348, 0);
            this.gameObject.transform.localPosition = new Vector3(0, 325 + ofsY,bonusZ);
        }
        else if (evType == EventDialogType.TRIAL)
        {
            mDialogFrame.SetDimensions(560, 650); 
            mDialogFrame.gameObject.transform.localPosition = new Vector3(0, -325, 0);
            this.gameObject.transform.localPosition = new Vector3(0, 295 + ofsY, bonusZ);
        }
        else if (IsDispPriceOffMessage && evType != EventDialogType.PLANETTOUR && evType != EventDialogType.MISSIONMANSION)
        {
            mDialogFrame.SetDimensions(560, 630);
            mDialogFrame.gameObject.transform.localPosition = new Vector3(0, -313, 0);
            this.gameObject.transform.localPosition = new Vector3(0, 285 + ofsY, bonusZ);
        }
        else if (IsDispPriceOffMessage && evType == EventDialogType.PLANETTOUR)
        {
            mDialogFrame.SetDimensions(560, 750); 
            mDialogFrame.gameObject.transform.localPosition = new Vector3(0, -373, 0);
            this.gameObject.transform.localPosition = new Vector3(0, 350 + ofsY, bonusZ);
        }
        else if (evType == EventDialogType.PLANETTOUR)
        {
            mDialogFrame.SetDimensions(560, 700);
            mDialogFrame.gameObject.transform.localPosition = new Vector3(0, -348, 0);
            this.gameObject.transform.localPosition = new Vector3(0, 325 + ofsY, bonusZ);
        }
        else if (evType == EventDialogType.MISSIONMANSION)
        {
            mDialogFrame.SetDimensions(600, 1050); 
            mDialogFrame.gameObject.transform.localPosition = new Vector3(0, -373, 0);
            this.gameObject.transform.localPosition = new Vector3(0, 350 + ofsY, bonusZ);

            // Raises the title board and label by 150 for the tall Mission Mansion frame; the same
            // value is returned to BuildDialog.
            titleBand = 150;

        }
        else
        {
            mDialogFrame.SetDimensions(560, 580);
            mDialogFrame.gameObject.transform.localPosition = new Vector3(0, -288, 0);
            this.gameObject.transform.localPosition = new Vector3(0, 260 + ofsY, bonusZ);
        }

        // Both styles use the same board and a white label that shrinks to fit; the multiline
        // label is 80 high with 5 of line spacing so the text can wrap.
        if (style == DIALOG_STYLE.ONELINE_TITLE)
        {
            mTitleBoard = Util.CreateSprite("TitleBoard", m_windowBase, atlas);
            Util.SetSpriteInfo(mTitleBoard, "65", mBaseDepth + 2, new Vector3(0, titleBand, 0), Vector3.one, false, UIWidget.Pivot.Center);

            titleLabel = Util.CreateLabel("Title", m_windowBase, font);
            Util.SetLabelInfo(titleLabel, "", mBaseDepth + 3, new Vector3(0, titleBand, 0), 38, 0, 0, UIWidget.Pivot.Center);
            Util.SetLabelText(titleLabel, title);
            SetDialogLabelEffect(titleLabel);
            titleLabel.color = Color.white;
            titleLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
            titleLabel.SetDimensions(370, 38);

            // Kept in the base's title fields.
            mTitleLabel = titleLabel;
        }
        else if (style == DIALOG_STYLE.MULTILINE_TITLE)
        {
            mTitleBoard = Util.CreateSprite("TitleBoard", m_windowBase, atlas);
            Util.SetSpriteInfo(mTitleBoard, "65", mBaseDepth + 2, new Vector3(0, titleBand, 0), Vector3.one, false, UIWidget.Pivot.Center);

            titleLabel = Util.CreateLabel("Title", m_windowBase, font);
            Util.SetLabelInfo(titleLabel, "", mBaseDepth + 3, new Vector3(0, titleBand, 0), 38, 0, 0, UIWidget.Pivot.Center);
            Util.SetLabelText(titleLabel, title);
            SetDialogLabelEffect(titleLabel);
            titleLabel.color = Color.white;
            titleLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
            titleLabel.SetDimensions(370, 80);
            titleLabel.spacingY = 5;
            mTitleLabel = titleLabel;
        }

        return titleBand;
    }

    // アニメーションが終了したら
    public override void OnOpenFinished()
    {
    }
    // ウィンドウが消されるタイミング
    public override void OnCloseFinished()
    {
        // Reports GIVEUP unless a continue was paid, together with whether the special offer was
        // in effect.
        if (this.mCallback != null)
        {
            this.mCallback(this.mSelectItem, this.IsSpecialContinue);
        }
    }

    // Android 用のバックキーが押された時の処理
    public override void OnBackKeyPress()
	{
		// The back key takes the give-up path and its guards, so it does nothing during the
		// slide-in or while a sub-dialog is open.
		OnGiveupPushed(null);
	}
    
    /// <summary>
    /// Opens the purchase dialog under the same parent at depth 70 and holds input in WAIT until
    /// OnPurchaseDialogClosed returns to MAIN.
    /// </summary>
    public void OnSDPushed(GameObject go)
    {
        if (GetBusy()) return;
        if (mState.GetStatus() != STATE.MAIN) return;

        PurchaseDialog dialog = Util.CreateGameObject("PurchasDialog", this.transform.parent.gameObject).AddComponent<PurchaseDialog>();
        dialog.SetBaseDepth(70);
        dialog.SetClosedCallback(new PurchaseDialog.OnDialogClosed(OnPurchaseDialogClosed));

        mState.Reset(STATE.WAIT, true);
    }

    public void OnPurchaseDialogClosed()
    {
        // The price label is found by name and recoloured, since a purchase may have changed the
        // player's Dollar.
        UILabel label = GameObject.Find("Price").GetComponent<UILabel>();
        if (this.ContinuePrice > mGame.mPlayer.Dollar)
        {
            label.color = new Color(1f, 0.1f, 0.1f);
        }
        else
        {
            label.color = Def.DEFAULT_MESSAGE_COLOR;
        }

        // Brings back the mission list that was hidden when the shortfall path began.
        if(this.mView_MissionMansionMissionListLose != null)
        {
            this.mView_MissionMansionMissionListLose.gameObject.SetActive(true);
        }

        mState.Change(STATE.MAIN);
    }

	public void OnContinuePushed(GameObject go)
    {
        if (GetBusy()) return;
        if (mState.GetStatus() != STATE.MAIN) return;

        // The price is compared with the player's current Dollar, so a purchase made after the
        // dialog opened counts.
        if (this.ContinuePrice <= mGame.mPlayer.Dollar)
        {
            mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);
            mSelectItem = SELECT_ITEM.CONTINUE;


            //  デイリーコンティニューキャンペーン
            if (mDailyContinue != null)
            {
                // One free continue is taken both from the player's record for that expiry date
                // and from the dialog's daily continue object.
                mGame.mPlayer.SubDailyContinue(mDailyContinue.ExpirationDate, 1);
                mDailyContinue.SubRemainNum(1);
            }
            
            //  デッキクイズ問題モード継続カウントを初期化.
            if (mGame.mRallyEventMode)
            {
                mGame.mPlayer.Event2SaveData.SetContinueInfo();
            }
            
            //  使用前の所持素因数を登録
            SpendBeforeMC = mGame.mPlayer.MasterCurrency;
            // Recorded before SubDollar so the balance before spending can be read after the
            // dialog closes.
            mGame.mPlayer.SubDollar(this.ContinuePrice);
            // Saved before Close, so the spend, the daily continue use and any rally change are
            // stored before the callback reports CONTINUE.
            mGame.Save();
            Close();
        }
        else
        {
            // On a shortfall the mission list is hidden, a yes/no confirm opens at depth 70, and
            // WAIT holds input until OnConfirmClosed.
            if (this.mView_MissionMansionMissionListLose != null)
            {
                this.mView_MissionMansionMissionListLose.gameObject.SetActive(false);
            }
            //  所持SDが足りない場合、購入ダイアログを呼び出す.

            //  購入に進むかを確認する
            ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", this.transform.parent.gameObject).AddComponent<ConfirmDialog>();
            dialog.Init(Localization.Get("NoMoreSD_Title"), Localization.Get("NoMoreSD_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
            dialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnConfirmClosed));
            dialog.SetBaseDepth(70);
            mState.Reset(STATE.WAIT, true);
        }
    }
    
    public void OnConfirmClosed(ConfirmDialog.SELECT_ITEM item)
    {
        // YES opens the purchase dialog and stays in WAIT, leaving the return to MAIN to
        // OnPurchaseDialogClosed; any other answer shows the mission list again and returns to
        // MAIN at once.
        switch (item)
        {
            case ConfirmDialog.SELECT_ITEM.YES:
                PurchaseDialog dialog = Util.CreateGameObject("PurchasDialog", this.transform.parent.gameObject).AddComponent<PurchaseDialog>();
                dialog.SetBaseDepth(70);
                dialog.SetClosedCallback(new PurchaseDialog.OnDialogClosed(OnPurchaseDialogClosed));
                break;
            default:
                if (this.mView_MissionMansionMissionListLose != null)
                {
                    this.mView_MissionMansionMissionListLose.gameObject.SetActive(true);
                }
                mState.Change(STATE.MAIN);
                break;
        }
    }

	/// <summary>
	/// Giving up needs no payment; mSelectItem is set before Close so OnCloseFinished reports it.
	/// </summary>
	public void OnGiveupPushed(GameObject go)
    {
        if (GetBusy()) return;
        if (mState.GetStatus() != STATE.MAIN) return;

        mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
        mSelectItem = SELECT_ITEM.GIVEUP;
        Close();
    }

    /// <summary>
    /// A later call replaces the earlier callback, and with none set the close reports nothing.
    /// </summary>
    public void SetClosedCallback(OnDialogClosed callback)
    {
        mCallback = callback;
    }
}
