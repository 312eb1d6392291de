/*
 * Shows a multiplayer win-results panel that reveals its point rows one at a time, then a total,
 * then counts a current-point number up to a target, and finally offers a Next button. Init is
 * expected to run before Start, since BuildDialog reads eventAtlas and mNowPoint, which Init sets.
 * Init fills five parallel lists (row text, point text, kind, vertical step, color flag), and
 * SubUpdate consumes them from the front, one row every half second. Update drives DialogBase's
 * open and close states and, while not busy, runs SubUpdate's step machine held in gamestate. The
 * Next button, the back key or a 15-second timeout slides the panel off and fires the two
 * callbacks given to SetClosedCallback.
 */
using System.Collections.Generic;

public class MPWinPointDialog : DialogBase
{
    /// <summary>
    /// YES shares NEXT's value, so both names compare equal; NEXT is the value this class stores in
    /// mSelectItem.
    /// </summary>
    public enum SELECT_ITEM
    {
        NEXT,
        YES = NEXT,
    }

    public enum STATE
    {
        INIT,
        MAIN,
        WAIT,
    }

    /// <summary>
    /// Gates SubUpdate, which runs only while this is MAIN; OnNextPushed also accepts a press only
    /// in MAIN.
    /// </summary>
    protected StatusManager<MPWinPointDialog.STATE> mState = new StatusManager<STATE>(MPWinPointDialog.STATE.INIT);

    /// <summary>
    /// Seconds the finished dialog waits, once the Next button exists, before closing itself as if
    /// Next had been pressed.
    /// </summary>
    private const float TIMEOUT_COUNT = 15.0f;

    private MPWinPointDialog.SELECT_ITEM mSelectItem;

    public delegate void OnDialogClosed(MPWinPointDialog.SELECT_ITEM i);
    /// <summary>
    /// mCallbackCloseStart fires when the slide-out begins, and mCallback fires after the 0.5 s
    /// close wait ends; both receive mSelectItem.
    /// </summary>
    private MPWinPointDialog.OnDialogClosed mCallbackCloseStart = null;
    private MPWinPointDialog.OnDialogClosed mCallback = null;

    /// <summary>
    /// Root object that slides in from +1000 on x when built and slides back out by -1000 on close.
    /// </summary>
    private UnityEngine.GameObject mDlgParent;

    private int mRankingPos = 1;
    private int mBasePoint;
    private int mStraightVitoriesNum;
    private int mNextGameBonusCount;
    private string[] mOmakeName;
    private int[] mOmakePoint;
    private float mPUBoostMul;
    private int mGetTotalPoint;
    /// <summary>
    /// Starts as the value passed to Init and is the running counter that SubUpdate raises toward
    /// mTgPoint.
    /// </summary>
    private int mNowPoint;
    private int mTgPoint;
    private int mGetHeart;

    /// <summary>
    /// Shared countdown reused by each timed wait step, reset before that step begins.
    /// </summary>
    private float mTime;

    /// <summary>
    /// Board sprite made in CreateWinPointDialog; the total-point display built in step 0x00020000
    /// is parented under it.
    /// </summary>
    private UISprite mGetTotalBoard = null;

    /// <summary>
    /// Number display made in CreateWinPointDialog and refreshed every frame while the count runs.
    /// </summary>
    private MPWPTNumberImageString mNowPointNumber = null;
    /// <summary>
    /// Stays null until counting finishes, and OnBackKeyPress ignores the back key until then.
    /// </summary>
    private UIImageButton mNextButton = null;

    private float mTimeOutCount = TIMEOUT_COUNT;

    private JALTAROImage eventAtlas = null;

    /// <summary>
    /// Parallel lists where index i of each describes one result row; they must stay the same
    /// length because SubUpdate reads and removes index 0 of all five together.
    /// </summary>
    private List<string> mStrings = new List<string>();
    private List<string> mStringsPt = new List<string>();
    private List<PTKIND> mStringsPtKind = new List<PTKIND>();
    /// <summary>
    /// Vertical step in pixels added to mStringsY after a row is drawn (negative moves down); its
    /// absolute value is also the row label's height.
    /// </summary>
    private List<float> mStringsAdder = new List<float>();
    /// <summary>
    /// True gives the row's text label the default message color; rows built from mOmakePoint store
    /// false and keep the label's own color.
    /// </summary>
    private List<bool> mStringsDefaultColor = new List<bool>();

    /// <summary>
    /// POINT rows show the point text on the right; HEART rows show an icon plus "+" and mGetHeart
    /// there instead.
    /// </summary>
    private enum PTKIND
    {
        POINT,
        HEART,
    }

    /// <summary>
    /// Stores the result values and rebuilds the row lists, clearing them first so a repeated Init
    /// does not append duplicate rows. Row order is the base row (always), then hearts, straight
    /// victories, next-game bonus, each positive mOmakePoint entry, and the multiplier row last.
    /// </summary>
    public void Init(MPPuzzleManager _pm, GameStateMultiPuzzle _GameStateMultiPuzzle, JALTAROImage _eventAtlas, int _mRankingPos, int _mBasePoint, int _mStraightVitoriesNum, int _mNextGameBonusCount, string[] _mOmakeName, int[] _mOmakePoint, float _mPUBoostMul, int _mGetTotalPoint, int _mNowPoint, int _mTgPoint, int _mGetHeart)
    {
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
        eventAtlas = _eventAtlas;
        mRankingPos = _mRankingPos;
        mBasePoint = _mBasePoint;
        mStraightVitoriesNum = _mStraightVitoriesNum;
        mNextGameBonusCount = _mNextGameBonusCount;
        mOmakeName = _mOmakeName;
        mOmakePoint = _mOmakePoint;
        mPUBoostMul = _mPUBoostMul;
        mGetTotalPoint = _mGetTotalPoint;
        mNowPoint = _mNowPoint;
        mTgPoint = _mTgPoint;
        mGetHeart = _mGetHeart;

        mStrings.Clear();
        mStringsPt.Clear();
        mStringsPtKind.Clear();
        mStringsAdder.Clear();
        mStringsDefaultColor.Clear();

        string buf;
        // The base row's text takes both the ranking position and the base point.
        buf = string.Format(Localization.Get("Multi Result BasePoint"), mRankingPos, mBasePoint);
        mStrings.Add(buf);
        buf = string.Format(Localization.Get("Multi Result Point"), mBasePoint);
        mStringsPt.Add(buf);
        mStringsPtKind.Add(PTKIND.POINT);
        mStringsAdder.Add(-35f);
        mStringsDefaultColor.Add(true);

        // The heart row's strings are empty because SubUpdate draws that row's right side from
        // mGetHeart, not from the lists.
        if (mGetHeart>0)
        {
            int pt = mGetHeart;
            buf = "";
            mStrings.Add(buf);
            buf = "";
            mStringsPt.Add(buf);
            mStringsPtKind.Add(PTKIND.HEART);
            mStringsAdder.Add(-35f);
            mStringsDefaultColor.Add(true);
        }
        // Only a streak above 1 gets a row. The bonus is the base point times the factor from
        // SeasonEvent4Dialog, truncated to int; for example, base 100 and factor 0.15 give 15. A
        // result of 0 or less is raised to 1, so the row never shows zero.
        if (mStraightVitoriesNum > 1)
        {
            int pt = (int)((float)mBasePoint * SeasonEvent4Dialog.GetStraightVictoriesBonus(mStraightVitoriesNum));
            if (pt <= 0)
            {
                pt = 1;
            }
            buf = string.Format(Localization.Get("Multi Result STVict"), mStraightVitoriesNum, pt);
            mStrings.Add(buf);
            buf = string.Format(Localization.Get("Multi Result Point"), pt);
            mStringsPt.Add(buf);
            mStringsPtKind.Add(PTKIND.POINT);
            mStringsAdder.Add(-35f);
            mStringsDefaultColor.Add(true);
        }
        if (mNextGameBonusCount > 0)
        {
            // Same scheme for the next-game bonus: a count above 0 adds a row whose points are
            // base times factor, truncated, with a minimum of 1.
            int pt = (int)((float)mBasePoint * SeasonEvent4Dialog.GetNextGameBonus(mNextGameBonusCount));
            if (pt <= 0)
            {
                pt = 1;
            }
            buf = string.Format(Localization.Get("Multi Result NextGameBonus"), mNextGameBonusCount, pt);
            mStrings.Add(buf);
            buf = string.Format(Localization.Get("Multi Result Point"), pt);
            mStringsPt.Add(buf);
            mStringsPtKind.Add(PTKIND.POINT);
            mStringsAdder.Add(-35f);
            mStringsDefaultColor.Add(true);
        }
        int cnt = 0;
        // cnt indexes mOmakeName in step with mOmakePoint, so mOmakeName needs at least as many
        // entries. Entries of zero or less add no row but still advance cnt.
        foreach (int point in  mOmakePoint)
        {
            if (point > 0)
            {
                int pt = point;
                // A name longer than 9 characters uses the long-name format and a 50-pixel row
                // step instead of 35, giving that label a taller box.
                bool ng = (mOmakeName[cnt].Length > 9 ) ? true:false;
                if (ng)
                {
                    buf = string.Format(Localization.Get("Multi Result PUBoost Omake_LongName"), mOmakeName[cnt], pt);
                    mStrings.Add(buf);
                }
                else
                {
                    buf = string.Format(Localization.Get("Multi Result PUBoost Omake"), mOmakeName[cnt], pt);
                    mStrings.Add(buf);
                }
                buf = string.Format(Localization.Get("Multi Result Point"), pt);
                mStringsPt.Add(buf);
                mStringsPtKind.Add(PTKIND.POINT);
                if (ng)
                {
                    mStringsAdder.Add(-50f);
                }
                else
                {
                    mStringsAdder.Add(-35f);
                }
                mStringsDefaultColor.Add(false);
            }
            ++cnt;
        }
        // The multiplier row appears only when mPUBoostMul exceeds 1. Its value is truncated, so
        // 2.5 is shown as 2.
        if (mPUBoostMul > 1.0D)
        {
            int pt = (int)mPUBoostMul;
            buf = string.Format(Localization.Get("Multi Result PUBoost"), pt);
            mStrings.Add(buf);
            buf = string.Format(Localization.Get("Multi Result MulPoint"), pt);
            mStringsPt.Add(buf);
            mStringsPtKind.Add(PTKIND.POINT);
            mStringsAdder.Add(-35f);
            mStringsDefaultColor.Add(true);
        }
    }

    /// <summary>
    /// Builds the panel before the first Update so that SubUpdate's steps find mDialogFrame and
    /// mGetTotalBoard in place.
    /// </summary>
    public override void Start()
    {
        mGame = SingletonMonoBehaviour<GameMain>.Instance;
        BuildDialog();
    }

    /// <summary>
    /// Base states: INIT plays the opening sound and moves to OPEN, OPEN moves straight to MAIN,
    /// MAIN watches the back key, CLOSE starts the slide-out, and AFTER_CLOSE counts down to WAIT
    /// and then fires the finished callback.
    /// </summary>
    public override void Update()
    {
        switch (mBaseState.GetStatus())
        {
            case BASE_STATE.INIT: OnOpening(); mBaseState.Change(BASE_STATE.OPEN); if (mOpenSeEnable) { mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_DIALOG_OPEN); } break;
            case BASE_STATE.OPEN: mBaseState.Change(BASE_STATE.MAIN); break;
            case BASE_STATE.MAIN: if (mGame.mBackKeyTrg) { OnBackKeyPress(); } break;
            case BASE_STATE.CLOSE:
                {
                    // The 0.5 s slide matches the 0.5 s wait timer, so OnCloseFinished runs once
                    // the panel has left.
                    TweenUtil.MoveBy(mDlgParent, new UnityEngine.Vector3(-1000f, 0f, 0f), iTween.EaseType.easeInBack, iTween.LoopType.none, 0.5f, 0f, "");
                    mAfterCloseWaitTimer = 0.5f;

                    OnCloseStart();

                    mBaseState.Change(BASE_STATE.AFTER_CLOSE);
                }
                break;
            case BASE_STATE.AFTER_CLOSE:
                mAfterCloseWaitTimer -= UnityEngine.Time.deltaTime;
                if (mAfterCloseWaitTimer < 0f)
                {
                    mBaseState.Change(BASE_STATE.WAIT);
                    OnCloseFinished();
                }
                break;
            case BASE_STATE.WAIT: break;
        }

        mBaseState.Update();

        // While the base dialog reports busy, the result animation pauses, including its timers,
        // since SubUpdate is not called.
        if (GetBusy() == false)
        {
            switch (mState.GetStatus())
            {
                case STATE.INIT:
                    {
                        mState.Change(STATE.MAIN);
                        break;
                    }
                case STATE.MAIN:
                    {
                        SubUpdate();
                        break;
                    }
                case STATE.WAIT:
                    {
                        break;
                    }
            }
            mState.Update();
        }
    }

    /// <summary>
    /// Current step of SubUpdate. Steps ending in 000 do work, and the 0x1000-offset steps after
    /// them wait on mTime.
    /// </summary>
    private int gamestate = 0;
    /// <summary>
    /// Y of the next row. CreateWinPointDialog sets it to half the frame height minus 80, so on the
    /// 600-high frame the first row sits at 220 and the next at 185.
    /// </summary>
    private float mStringsY = 0;
    /// <summary>
    /// Amount left to count, fixed once when counting starts so the per-frame step stays constant.
    /// </summary>
    private float mDiff = 0;

    /// <summary>
    /// Advances one step per frame. goto case chains straight into the next step, so a step's work
    /// starts in the same frame its state is set. The sequence is: wait 0.5 s, reveal each row 0.5
    /// s apart, show the total, wait 0.5 s, count up, show Next, then run the timeout.
    /// </summary>
    private void SubUpdate()
    {
        switch (gamestate)
        {
            case 0:
                {
                    mTime = 0.5f;
                    gamestate = 0x00001000;
                }
                goto case 0x00001000;
            case 0x00001000:
                {
                    mTime -= UnityEngine.Time.deltaTime;
                    if (mTime <= 0f)
                    {
                        gamestate = 0x00008000;
                        goto case 0x00008000;
                    }
                }
                break;
            case 0x00008000:
                {
                    gamestate = 0x00010000;
                }
                goto case 0x00010000;
            case 0x00008100:
                {
                    mTime -= UnityEngine.Time.deltaTime;
                    if (mTime <= 0f)
                    {
                        gamestate = 0x00010000;
                        goto case 0x00010000;
                    }
                }
                break;
            case 0x00010000:
                {
                    // Once the rows are used up, or if the list was empty, it moves on to the
                    // total display.
                    if (mStrings.Count <= 0)
                    {
                        gamestate = 0x00020000;
                        goto case 0x00020000;
                    }

                    UIFont font_ = SDGraphics.LoadFont();
                    UILabel main_ = Util.CreateLabel("Label", mDialogFrame.gameObject, font_);
                    Util.SetLabelInfo(main_, mStrings[0], mBaseDepth + 5, new UnityEngine.Vector3(-mDialogFrame.width / 2 + 50, mStringsY, 0f), 24, 0, 0, UIWidget.Pivot.TopLeft);
                    if (mStringsDefaultColor[0])
                    {
                        main_.color = Def.DEFAULT_MESSAGE_COLOR;
                    }
                    // The label starts at a y scale of 0 and tweens to 1, so each row pops open
                    // vertically.
                    main_.transform.localScale = new UnityEngine.Vector3(1f, 0f, 1f);
                    main_.overflowMethod = UILabel.Overflow.ShrinkContent;
                    // The box is the frame width minus 165 (325 on the 490-wide frame) by the row
                    // step's height; ShrinkContent fits longer text into it.
                    main_.SetDimensions((int)(mDialogFrame.width - 165), (int)UnityEngine.Mathf.Abs(mStringsAdder[0]));
                    TweenUtil.ScaleTo(main_.gameObject, new UnityEngine.Vector3(1f, 1f, 1f), iTween.EaseType.easeOutBack, iTween.LoopType.none, 0.5f);

                    switch(mStringsPtKind[0])
                    {
                        // The default case falls into POINT, so any kind not listed is drawn as a
                        // point row.
                        default:
                        case PTKIND.POINT:
                            {
                                main_ = Util.CreateLabel("Label", mDialogFrame.gameObject, font_);
                                Util.SetLabelInfo(main_, mStringsPt[0], mBaseDepth + 5, new UnityEngine.Vector3(mDialogFrame.width / 2 - 50, mStringsY, 0f), 24, 0, 0, UIWidget.Pivot.TopRight);
                                main_.color = Def.DEFAULT_MESSAGE_COLOR;
                                main_.transform.localScale = new UnityEngine.Vector3(1f, 0f, 1f);
                                TweenUtil.ScaleTo(main_.gameObject, new UnityEngine.Vector3(1f, 1f, 1f), iTween.EaseType.easeOutBack, iTween.LoopType.none, 0.5f);
                            }
                            break;
                        case PTKIND.HEART:
                            {
                                UnityEngine.GameObject getheart_ = Util.CreateGameObject("GetHeartPt", mDialogFrame.gameObject);
                                getheart_.transform.localPosition = new UnityEngine.Vector3(mDialogFrame.width / 2 - 50, mStringsY, 0f);

                                main_ = Util.CreateLabel("Label", getheart_, font_);
                                Util.SetLabelInfo(main_, "+" + mGetHeart, mBaseDepth + 3, new UnityEngine.Vector3(0f, 0f, 0f), 24, 0, 0, UIWidget.Pivot.TopRight);
                                main_.color = Def.DEFAULT_MESSAGE_COLOR;
                                getheart_.transform.localScale = new UnityEngine.Vector3(1f, 0f, 1f);
                                TweenUtil.ScaleTo(getheart_, new UnityEngine.Vector3(1f, 1f, 1f), iTween.EaseType.easeOutSine, iTween.LoopType.none, 0.5f);

                                //	アトラスの読み込み
                                JALTAROImage heartAtlas_ = SDGraphics.LoadImage(Res.IMAGE.HUD);

                                UISprite getheartsprite_ = Util.CreateSprite("GetHeartIcon", getheart_, heartAtlas_);
                                Util.SetSpriteInfo(getheartsprite_, "147", mBaseDepth + 3, new UnityEngine.Vector3(-42, 4, 0f), UnityEngine.Vector3.one, false, UIWidget.Pivot.TopRight);
                                getheartsprite_.SetDimensions(30, 30);

                            }
                            break;
                    }

                    // All five lists drop their front entry together. mStringsAdder[0] is read
                    // before its removal, so the Y step used belongs to the row just drawn.
                    mStrings.RemoveAt(0);
                    mStringsPt.RemoveAt(0);
                    mStringsPtKind.RemoveAt(0);
                    mStringsDefaultColor.RemoveAt(0);
                    mStringsY += mStringsAdder[0];
                    mStringsAdder.RemoveAt(0);

                    // The sound rises with each revealed row; a counter beyond 11 keeps playing
                    // the last sound.
                    StringSound(mStringSoundCounter);
                    mStringSoundCounter++;

                    mTime = 0.5f;
                    gamestate = 0x00011000;
                }
                goto case 0x00011000;
            case 0x00011000:
                {
                    mTime -= UnityEngine.Time.deltaTime;
                    if (mTime <= 0f)
                    {
                        gamestate = 0x00010000;
                        goto case 0x00010000;
                    }
                }
                break;
            case 0x00020000:
                {
                    // Builds the total under the board from mGetTotalPoint. It starts at scale 4
                    // and shrinks to 1 over 0.5 s while a sound plays.
                    UnityEngine.GameObject getpt_ = Util.CreateGameObject("TotalPointPt", mGetTotalBoard.gameObject);
                    MPWPTNumberImageString getbase_ = Util.CreateGameObject("GetTotalBasePoint", getpt_).AddComponent<MPWPTNumberImageString>();
                    getbase_.Init(eventAtlas, 5, mGetTotalPoint, mBaseDepth + 3, 1f, UIWidget.Pivot.Right, false, false, 0);
                    getbase_.transform.localPosition = new UnityEngine.Vector3(-50, 0f, 0f);


                    UISprite getpt_ptobj_ = Util.CreateSprite("GetTotalPointPt", getpt_, eventAtlas);
                    Util.SetSpriteInfo(getpt_ptobj_, "93", mBaseDepth + 3, getbase_.transform.localPosition + new UnityEngine.Vector3(10, 0, 0), UnityEngine.Vector3.one, false, UIWidget.Pivot.Left);
                    getpt_ptobj_ = Util.CreateSprite("Get", getpt_, eventAtlas);
                    Util.SetSpriteInfo(getpt_ptobj_, "82", mBaseDepth + 3, new UnityEngine.Vector3(100, 0, 0), UnityEngine.Vector3.one, false, UIWidget.Pivot.Center);


                    getpt_.transform.localScale = new UnityEngine.Vector3(4f, 4f, 1f);
                    TweenUtil.ScaleTo(getpt_, new UnityEngine.Vector3(1f, 1f, 1f), iTween.EaseType.easeOutSine, iTween.LoopType.none, 0.5f);
                    mTime = 0.5f;
                    mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PRESENTBOX, 1);
                    gamestate = 0x00021000;

                }
                goto case 0x00021000;
            case 0x00021000:
                {
                    mTime -= UnityEngine.Time.deltaTime;
                    if (mTime <= 0f)
                    {
                        gamestate = 0x00030000;
                        goto case 0x00030000;
                    }
                }
                break;
            case 0x00030000:
                {
                    mTime = 1f;
                    // The difference is taken once here; if mTgPoint is not above mNowPoint, the
                    // first counting frame clamps to mTgPoint and finishes.
                    mDiff = mTgPoint - mNowPoint;
                    gamestate = 0x00031000;
                }
                goto case 0x00031000;
            case 0x00031000:
                {
                    // Each frame adds mDiff times deltaTime, so the count lasts about one second.
                    // For example, a difference of 600 at 60 fps (deltaTime about 0.0167) adds 10
                    // per frame. A step that truncates to 0 or less becomes 1, so the count always
                    // advances.
                    int add = (int)(mDiff * (UnityEngine.Time.deltaTime / 1f));

                    if (add <= 0)
                    {
                        add = 1;
                    }
                    mNowPoint += add;
                    // Clamping means an overshoot from the last step is never displayed.
                    if (mNowPoint >= mTgPoint)
                    {
                        mNowPoint = mTgPoint;
                        mNowPointNumber.SetNum(mNowPoint);

                        // The Next button is created once, below the frame (at -430 for the
                        // 600-high frame). Its click sends OnNextPushed to this object, and it
                        // pops open like the rows do.
                        UnityEngine.GameObject btn_ = Util.CreateGameObject("NextButtonPt", mDialogFrame.gameObject);
                        btn_.transform.localPosition = new UnityEngine.Vector3(0, -mDialogFrame.height / 2 - 130, 0f);
                        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
                        UIImageButton button = Util.CreateJellyImageButton("ButtonNext", btn_, atlas);
                        Util.SetImageButtonInfo(button, "6", "6", "6", mBaseDepth + 4, new UnityEngine.Vector3(0, 0, 0), UnityEngine.Vector3.one);
                        Util.AddImageButtonMessage(button, gameObject, "OnNextPushed", UIButtonMessage.Trigger.OnClick);
                        mNextButton = button;
                        btn_.transform.localScale = new UnityEngine.Vector3(1f, 0f, 1f);
                        TweenUtil.ScaleTo(btn_, new UnityEngine.Vector3(1f, 1f, 1f), iTween.EaseType.easeOutSine, iTween.LoopType.none, 0.5f);

                        gamestate = 0x00032000;
                        goto case 0x00032000;
                    }
                    else
                    {
                        mNowPointNumber.SetNum(mNowPoint);
                    }

                }
                break;

            case 0x00032000:
                {
                    // The check repeats every frame after the timeout, because OnNextPushed closes
                    // only when the dialog is not busy and mState is MAIN.
                    mTimeOutCount -= UnityEngine.Time.deltaTime;
                    if (mTimeOutCount <= 0.0f)
                    {
                        OnNextPushed(null);
                    }
                }
                break;
        }
    }

    private int mStringSoundCounter = 0;
    /// <summary>
    /// Maps the revealed-row index to a rising combo sound: 0 through 10 each have their own sound,
    /// and 11 or any other value plays the last one.
    /// </summary>
    private void StringSound(int _cnt)
    {
        switch(_cnt)
        {
            case 0:
                {
                    mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_COMBO00, 1);
                }
                break;
            case 1:
                {
                    mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_COMBO01, 1);
                }
                break;
            case 2:
                {
                    mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_COMBO02, 1);
                }
                break;
            case 3:
                {
                    mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_COMBO03, 1);
                }
                break;
            case 4:
                {
                    mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_COMBO04, 1);
                }
                break;
            case 5:
                {
                    mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_COMBO05, 1);
                }
                break;
            case 6:
                {
                    mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_COMBO06, 1);
                }
                break;
            case 7:
                {
                    mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_COMBO07, 1);
                }
                break;
            case 8:
                {
                    mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_COMBO08, 1);
                }
                break;
            case 9:
                {
                    mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_COMBO09, 1);
                }
                break;
            case 10:
                {
                    mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_COMBO10, 1);
                }
                break;
            default:
            case 11:
                {
                    mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_COMBO11, 1);
                }
                break;
        }
    }
    public override void BuildDialog()
    {
        // Places the panel 80 above this object's origin.
        CreateWinPointDialog(new UnityEngine.Vector3(0f, 80f, 0f), gameObject);
    }
    /// <summary>
    /// Builds the 490 by 600 sliced frame under a parent that starts 1000 to the right and moves to
    /// _pos over 0.5 s after a 0.3 s delay. Child sprites are placed relative to the frame's height
    /// so they follow its size.
    /// </summary>
    private void CreateWinPointDialog(UnityEngine.Vector3 _pos, UnityEngine.GameObject _parent)
    {
        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);

        UnityEngine.GameObject parentobj = Util.CreateGameObject("DlgParent", _parent);
        parentobj.transform.localPosition = _pos + new UnityEngine.Vector3(1000f, 0f, 0f);
        TweenUtil.MoveTo(parentobj, _pos, iTween.EaseType.easeOutBack, iTween.LoopType.none, 0.5f, 0.3f, "") ;
        mDlgParent = parentobj;

        mDialogFrame = Util.CreateSprite("DlgBase", parentobj, eventAtlas);
        Util.SetSpriteInfo(mDialogFrame, "98", mBaseDepth + 1, new UnityEngine.Vector3(0, 0, 0), UnityEngine.Vector3.one, false, UIWidget.Pivot.Center);
        mDialogFrame.type = UIBasicSprite.Type.Sliced;
        mDialogFrame.SetDimensions(490, 600);
        mDialogFrame.gameObject.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);

        UISprite dialog = Util.CreateSprite("DlgTitle", mDialogFrame.gameObject, eventAtlas);
        Util.SetSpriteInfo(dialog, "97", mBaseDepth + 2, new UnityEngine.Vector3(0, mDialogFrame.height / 2, 0), UnityEngine.Vector3.one, false, UIWidget.Pivot.Center);

        // Sets the first row's Y just below the title, which sits at the frame's top edge.
        mStringsY = mDialogFrame.height / 2 - 80;

        dialog = Util.CreateSprite("line", mDialogFrame.gameObject, eventAtlas);
        Util.SetSpriteInfo(dialog, "95", mBaseDepth + 2, new UnityEngine.Vector3(0, -mDialogFrame.height / 2 + 150, 0), UnityEngine.Vector3.one, false, UIWidget.Pivot.Center);


        dialog = Util.CreateSprite("BaseGetPoint", mDialogFrame.gameObject, eventAtlas);
        Util.SetSpriteInfo(dialog, "94", mBaseDepth + 2, new UnityEngine.Vector3(0, -mDialogFrame.height / 2 + 100, 0), UnityEngine.Vector3.one, false, UIWidget.Pivot.Center);
        mGetTotalBoard = dialog;

        dialog = Util.CreateSprite("DCursor", mDialogFrame.gameObject, atlas);
        Util.SetSpriteInfo(dialog, "373", mBaseDepth + 2, new UnityEngine.Vector3(0f, -mDialogFrame.height / 2 + 30, 0), UnityEngine.Vector3.one, false, UIWidget.Pivot.Center);

        dialog = Util.CreateSprite("nowPointFrame", mDialogFrame.gameObject, eventAtlas);
        Util.SetSpriteInfo(dialog, "99", mBaseDepth + 2, new UnityEngine.Vector3(0f, -mDialogFrame.height / 2 - 30, 0), UnityEngine.Vector3.one, false, UIWidget.Pivot.Center);

        // The number starts at the mNowPoint given to Init and is kept in mNowPointNumber for the
        // count-up step.
        MPWPTNumberImageString addpoint_ = Util.CreateGameObject("nowPoint", dialog.gameObject).AddComponent<MPWPTNumberImageString>();
        addpoint_.Init(eventAtlas, 6, mNowPoint, mBaseDepth + 3, 1f, UIWidget.Pivot.Right, true, false, 0);
        addpoint_.transform.localPosition = new UnityEngine.Vector3(dialog.width / 2 - 50, -5, 0f);
        mNowPointNumber = addpoint_;
    }
    public override void OnOpenFinished()
    {
    }

    /// <summary>
    /// Runs from Update's CLOSE case as the slide-out starts.
    /// </summary>
    public void OnCloseStart()
    {
        if (mCallbackCloseStart != null)
        {
            mCallbackCloseStart(mSelectItem);
        }
    }

    /// <summary>
    /// Runs once the AFTER_CLOSE timer expires, after the base state has already moved to WAIT.
    /// </summary>
    public override void OnCloseFinished()
    {
        CloseSubDialogs();

        if (mCallback != null)
        {
            mCallback(mSelectItem);
        }
    }

    /// <summary>
    /// Resetting the base state to CLOSE lets the next Update start the slide-out and the callback
    /// sequence.
    /// </summary>
    public override void Close()
    {
        CloseSubDialogs();

        mBaseState.Reset(BASE_STATE.CLOSE, true);
    }

    private void CloseSubDialogs()
    {
        
    }

    /// <summary>
    /// The back key acts as Next, but only once the Next button exists, that is, after the count
    /// has finished.
    /// </summary>
    public override void OnBackKeyPress()
    {
        if (mNextButton != null)
        {
            OnNextPushed(null);
        }
    }

    /// <summary>
    /// go is not read, so the timeout and the back key pass null. The checks keep a press from
    /// closing the dialog while it is busy or outside MAIN.
    /// </summary>
    public void OnNextPushed(UnityEngine.GameObject go)
    {
        if (GetBusy() == false && mState.GetStatus() == STATE.MAIN)
        {
            mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);
            mSelectItem = MPWinPointDialog.SELECT_ITEM.NEXT;
            Close();
        }
    }

    /// <summary>
    /// Either callback may be null, and each is skipped if it is.
    /// </summary>
    public void SetClosedCallback(OnDialogClosed callbackstart, OnDialogClosed callback)
    {
        mCallbackCloseStart = callbackstart;
        mCallback = callback;
    }
}
