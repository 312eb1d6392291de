/*
 * Runs the puzzle's per-frame state machine and its end-of-game flow. Awake finds the screen
 * anchors, builds the puzzle root and one one-shot animation pool per tile colour; Start resets
 * the per-game counters and booster flags. Update reads mState's status each frame, runs the
 * matching handler, then advances mState. A win passes through WIN_TEXTLOADWAIT, WINEFFECTWAIT,
 * CRUSHSPECIALCANDY and CLEARBONUS into CLEARBONUSEND, with mNextState choosing where
 * CRUSHSPECIALCANDY goes next; extra stages jump straight to CLEARBONUSEND. The tutorial helpers
 * fill a highlight list with board tiles and, for most steps, set the pair of tiles the player is
 * asked to swap.
 */
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;

/// <summary>
/// ゲーム本体
/// </summary>
public partial class PuzzleManager : MonoBehaviour
{
    public virtual float mTime { get; set; }
    public int PlayMoves { get; protected set; }
    public float PlayTime { get; protected set; }
    public int PlayAddMoves { get; protected set; }
    /// <summary>
    /// True while a shuffle has been requested, while a started shuffle has not yet reported
    /// finished, or while the state machine is in SHUFFLE, so callers can block input across the
    /// whole shuffle.
    /// </summary>
    public bool Shuffling { get { return mShuffleRequest || !mShuffleFinished || mState.GetStatus() == STATE.SHUFFLE; } }

    /// <summary>
    /// Returns how many specials of this form have been generated; a form that has never been
    /// counted reads as 0 instead of throwing on a missing key.
    /// </summary>
    private int GetSpecialGenerateCount(Def.TILE_FORM form)
    {
        if (!mSpecialGenerateCount.ContainsKey(form)) return 0;
        return mSpecialGenerateCount[form];
    }
    /// <summary>
    /// Increments the count for a form; a missing key starts from 0, so the first call for a form
    /// stores 1.
    /// </summary>
    private void AddSpecialGenerateCount(Def.TILE_FORM form)
    {
        int value = 0;
        if (mSpecialGenerateCount.ContainsKey(form))
        {
            value = mSpecialGenerateCount[form];
        }
        mSpecialGenerateCount[form] = value + 1;
    }
	public OnJewelCrushCallback jewelCrushCallback { set { mJewelCrushCallback = value; } get { return mJewelCrushCallback; } }
    /// <summary>
    /// Comparison for sorting matches: a larger total of numV + numH sorts first, and equal totals
    /// sort by ascending pos.y. Example: totals 5 and 3 give 3 - 5 = -2, so a comes first; equal
    /// totals with a.pos.y 2 and b.pos.y 4 give -2, so a also comes first.
    /// </summary>
    private static int MatchTileInfoSorter(MatchTileInfo a, MatchTileInfo b)
    {
        if (a.numV + a.numH != b.numV + b.numH)
            return (b.numV + b.numH) - (a.numV + a.numH);
        return a.pos.y - b.pos.y;
    }
    protected virtual void Awake()
    {
        // Caches the shared GameMain and looks up the five named screen anchors; CreateRoot below
        // uses mPuzzleAnchorTop, so these lookups have to run before it.
        mGame = SingletonMonoBehaviour<GameMain>.Instance;
        mPuzzleAnchorTop = GameObject.Find("PuzzleAnchorTop");
        mPuzzleAnchorTopLeft = GameObject.Find("PuzzleAnchorTopLeft");
        mPuzzleAnchorBottom = GameObject.Find("PuzzleAnchorBottom");
        mPuzzleAnchorBottomLeft = GameObject.Find("PuzzleAnchorBottomLeft");
        mPuzzleAnchorBottomRight = GameObject.Find("PuzzleAnchorBottomRight");
        CreateRoot();
        // One ingame image is loaded and shared by all seven pools, one for each of COLOR0 to
        // COLOR6, so index i in mOneShotAnimeERPoolArray matches colour i.
        JALTAROImage anime = SDGraphics.LoadImage(Res.IMAGE.INGAME);
        mOneShotAnimeERPoolArray[0] = new OP_OneShotAnime_ER(this, anime, Def.TILE_KIND.COLOR0);
        mOneShotAnimeERPoolArray[1] = new OP_OneShotAnime_ER(this, anime, Def.TILE_KIND.COLOR1);
        mOneShotAnimeERPoolArray[2] = new OP_OneShotAnime_ER(this, anime, Def.TILE_KIND.COLOR2);
        mOneShotAnimeERPoolArray[3] = new OP_OneShotAnime_ER(this, anime, Def.TILE_KIND.COLOR3);
        mOneShotAnimeERPoolArray[4] = new OP_OneShotAnime_ER(this, anime, Def.TILE_KIND.COLOR4);
        mOneShotAnimeERPoolArray[5] = new OP_OneShotAnime_ER(this, anime, Def.TILE_KIND.COLOR5);
        mOneShotAnimeERPoolArray[6] = new OP_OneShotAnime_ER(this, anime, Def.TILE_KIND.COLOR6);
    }
    /// <summary>
    /// Creates the "Puzzle" root under the top anchor and sets its vertical offset from the layout
    /// type: A and any unlisted type use PUZZLE_ORIGN_Y_A, B and E use PUZZLE_ORIGN_Y_B, C and F
    /// use PUZZLE_ORIGN_Y_C.
    /// </summary>
    protected virtual void CreateRoot()
    {
        mRoot = Util.CreateGameObject("Puzzle", mPuzzleAnchorTop);
        switch (GameMain.GetPuzzleLayoutType())
        {
            default:
            case GameMain.PUZZLE_LAYOUT_TYPE.A:
                mRoot.transform.localPosition = new Vector3(0, Def.PUZZLE_ORIGN_Y_A, 0);
                break;
            case GameMain.PUZZLE_LAYOUT_TYPE.B:
            case GameMain.PUZZLE_LAYOUT_TYPE.E:
                mRoot.transform.localPosition = new Vector3(0, Def.PUZZLE_ORIGN_Y_B, 0);
                break;
            case GameMain.PUZZLE_LAYOUT_TYPE.C:
            case GameMain.PUZZLE_LAYOUT_TYPE.F:
                mRoot.transform.localPosition = new Vector3(0, Def.PUZZLE_ORIGN_Y_C, 0);
                break;
        }
    }
    /// <summary>
    /// Resets the per-game input, idle, booster and special-creation state before the first Update.
    /// </summary>
    protected virtual void Start()
    {
        mMoveFinishCheckTimer = 0.0f;
        mCancelRequest = false;
        mInputEnable = true;
        ResetIdleTimer();

        // Clears the booster animation flags and resets the double-chance and ad-movie booster
        // options to zero and false.
        for(int i = 0;i < mIsBoosterPlayAnime.Length;i++){
			mIsBoosterPlayAnime[i] = false;
		}
		InitDoubleChanceBeforeBooster (0, 0, 0);
		InitAdMoviwCanceBooster (false, false, false);

        // Six slots each for specials swapped during play and specials swapped at win time, all
        // starting at zero.
        mSwapSpecialCount = new int[6];
        mWinTimeSwapSpecialCount = new int[6];
        for (int count = 0; count < mSwapSpecialCount.Length; count++)
        {
            mSwapSpecialCount[count] = 0;
			mWinTimeSwapSpecialCount[count] = 0;
        }
        mMakePopping = 0;
        mMakeStripe = 0;
        mMakeRainbow = 0;
        mFreePlayBooster = new DailyBooster();
        // The free-play booster is initialised with true when the tutorial is not yet finished or
        // when multiplayer mode is on.
        mFreePlayBooster.Init(!mGame.mTutorial.IsTutorialFinished() || mGame.mMultiPlayMode);
        mGameFinished = false;
    }
    /// <summary>
    /// Clears the objects held by every colour pool and then destroys the puzzle root, which takes
    /// the objects created under it along with it.
    /// </summary>
    public virtual void OnDestroy()
    {
        StopTileEffectUpdate();
		for (int i=0, iMax=mOneShotAnimeERPoolArray.Length; i<iMax; ++i) {
			mOneShotAnimeERPoolArray[i].ClearObject();
		}
        Destroy(mRoot);
    }
    protected virtual void Update()
    {
        // Per-frame value cleared before any state handler runs, so nothing carries over from the
        // previous frame.
        frameIsMoveFinishAllSub = 0;
        // A pending cancel forces LOSE and calls mState.Update at once, before the dispatch below
        // reads the status; the request flag is then cleared so the cancel happens only once.
        if (mCancelRequest)
        {
            mState.Change(STATE.LOSE);
            mState.Update();
            mCancelRequest = false;
        }
        // States that only break (WAIT, BEFOREBOOSTERNOACTIVATEWAIT, SELECT, PAUSE,
        // WIN_TEXTLOADWAIT, FINISH) do no work here and stay put until code outside the dispatch
        // changes the state.
        switch (mState.GetStatus())
        {
            case STATE.WAIT:
                break;
            case STATE.INIT:
                StateInit();
                break;
            case STATE.INITIALPLAY:
                StateInitialPlay();
                break;
            case STATE.BEFOREBOOSTERWAIT:
                StateBeforeBoosterWait();
                break;
            case STATE.BEFOREBOOSTERNOACTIVATEWAIT:
                break;
            case STATE.BEFORE_ANYCHANCE:
                StateBeforeAnyChance();
                break;
            case STATE.BEFORE_DOUBLECHANCE_WAIT:
                StateBeforeDoubleChanceWait();
                break;
            case STATE.BEFOREPLAY:
                StateBeforePlay();
                break;
            case STATE.BEFOREPLAYWAIT:
                StateBeforePlayWait();
                break;
            case STATE.PLAY:
                StatePlay();
                break;
            case STATE.CHAIN:
                StateChain();
                break;
            case STATE.EFFECT:
            case STATE.GIMMICKCHAINFFECT:
                StateEffect();
                break;
            case STATE.SHUFFLE:
                StateShuffle();
                break;
            case STATE.SELECT:
                break;
            case STATE.BOOSTERWAIT:
                StateBoosterWait();
                break;
            case STATE.SUPER_RAINBOW_WAIT:
                StateSuperRainbowWait();
                break;
            case STATE.PAUSE:
                break;
            case STATE.WIN:
                StateWin();
                break;
            case STATE.WIN_TEXTLOADWAIT:
                break;
            case STATE.LOSE:
                StateLose();
                break;
            case STATE.CONTINUEWAIT:
                StateContinueWait();
                break;
            case STATE.WINEFFECTWAIT:
                StateWinEffectWait();
                break;
            case STATE.CRUSHSPECIALCANDY:
                StateCrushSpecialCandy();
                break;
            case STATE.CLEARBONUS:
                StateClearBonus();
                break;
            case STATE.CLEARBONUSEND:
                StateClearBonusEnd();
                break;
            case STATE.FINISH:
                break;
        }
        // Advances the state machine after the handler has run, so any Change made by the handler
        // this frame takes effect through this call.
        mState.Update();
    }

    /// <summary>
    /// Last step of a win: waits for synced game parameters and for all players' win effects, then
    /// applies the life count, removes the bonus effect, reports completion and moves to FINISH.
    /// </summary>
    protected virtual void StateClearBonusEnd()
    {
        if(mState.IsChanged())
        {
            // Runs only when mState reports a fresh change, so the wait for every player's win
            // effect is set up once per entry into this state.
            ReadyMPAllPlayerWinEffectEnd();
        }
        if(IsGameParameterSynced() == false || CheckMPAllPlayerWinEffectEnd() == false)
        {
            // 他プレイヤーの結果が観測できていない
            UpdateAll();
            return;
        }

        // Extra stages do not add to the player's life count at the end of the puzzle.
        if (!Event3SaveData.IsExtraStage())
            mGame.mPlayer.AddLifeCountAtPuzzleEnd();

        if (mClearBonusEffect != null)
        {
            Destroy(mClearBonusEffect.gameObject);
            mClearBonusEffect = null;
        }

        if (mClearBonusFinishedCallback != null)
        {
            mClearBonusFinishedCallback.Invoke();
        }
        // The combo is cleared before FINISH so a later game does not start with the old count.
        mCombo = 0;
        mState.Change(STATE.FINISH);
    }
    /// <summary>
    /// Turns remaining moves into bonus. It waits while the bonus rush is playing, while collect
    /// effects are busy, until parameters are synced and until all tiles have stopped; then it
    /// rushes again while mMoves is positive.
    /// </summary>
    protected virtual void StateClearBonus()
    {
        if ((mClearBonusEffect != null && mClearBonusEffect.IsRushing()) || mCollectEffectBusy > 0)
        {
            UpdateAll();
            return;
        }

        if(IsGameParameterSynced() == false)
        {
            UpdateAll();
            return;
        }

        UpdateAll();
        if (IsMoveFinishAll(false) == false)
        {
            return;
        }

        if (mMoves > 0)
        {
            mClearBonusEffect.Rush(mMoves);
        }
        else
        {
            // With no moves left it runs one more special-candy pass, and mNextState sends that
            // pass on to CLEARBONUSEND.
            mNextState = STATE.CLEARBONUSEND;
            mState.Change(STATE.CRUSHSPECIALCANDY);
        }
    }
    /// <summary>
    /// Waits for the board to settle, then calls CrushAllSpecialCandy; the state only moves on in a
    /// frame where that call returns false, otherwise this state repeats.
    /// </summary>
    protected virtual void StateCrushSpecialCandy()
    {
        UpdateAll();
        if (IsMoveFinishAll(false) == false)
        {
            return;
        }
        if (!CrushAllSpecialCandy())
        {
            //通常のレベルで制限がMoveの時
            if (mLoseCondition == Def.STAGE_LOSE_CONDITION.MOVE && mMoves > 0)
            {
                GameObject clearBonusEffectObject = Util.CreateGameObject("ClearBonusEffect", null);
                mClearBonusEffect = clearBonusEffectObject.AddComponent<ClearBonusEffect>();
                mClearBonusEffect.Init(this);
                mClearBonusEffect.SetAnchors(mPuzzleAnchorTop.gameObject, mPuzzleAnchorBottom.gameObject, null, null, mPuzzleAnchorBottomLeft.gameObject, mPuzzleAnchorBottomRight.gameObject);
                mClearBonusEffect.Rush(mMoves);
                Util.CreateOneShotAnime("WSBonus", Res.ANIMATION_INDEX.TEXT_WOODSTOCK_BONUS, mPuzzleAnchorTop, new Vector3(0.0f, -720.0f, -5.0f), Vector3.one, 0, 0, true);
                mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_WS_BONUS, 3, 1.0f);
            }
            // mNextState was set by whichever state entered this one: CLEARBONUS after the win
            // effect, CLEARBONUSEND after the bonus.
            mState.Change(mNextState);
        }
    }
    /// <summary>
    /// Holds until the level-clear animation stops playing, then destroys it and stores the
    /// remaining moves in mGame.mPuzzleRecord_RemainMove before any bonus runs.
    /// </summary>
    protected virtual void StateWinEffectWait()
    {
        UpdateAll();
        if (mAnimationEffect.IsPlaying())
        {
            return;
        }

        Destroy(mAnimationEffect.gameObject);
        mAnimationEffect = null;
        mGame.mPuzzleRecord_RemainMove = mMoves;

        // Extra stages skip the special-candy and clear-bonus phases and finish straight away.
        if (Event3SaveData.IsExtraStage())
        {
            mState.Change(STATE.CLEARBONUSEND);
        }
        else
        {
            mNextState = STATE.CLEARBONUS;
            mState.Change(STATE.CRUSHSPECIALCANDY);
        }
    }
    /// <summary>
    /// Ends a lost game. On entry it chooses between a shuffle-failure message and a short delay,
    /// waits for tiles and the message to finish, then calls the matching lose callback.
    /// </summary>
    protected virtual void StateLose()
    {
        UpdateAll();
        if (mState.IsChanged())
        {
            AppealEnd();
            // Too many failed shuffle attempts shows the "Message_ShuffleFail" bar, plays the lose
            // sound and fades the music, with no extra timer since the message itself is waited
            // for.
            if (mShuffleTryCount > Def.SHUFFLE_TRY_MAXCOUNT)
            {
                mMessageBar = Util.CreateGameObject("Message", mRoot).AddComponent<MessageBar>();
                mMessageBar.Init(Localization.Get("Message_ShuffleFail"), string.Empty);
                mFinishWaitTimer = 0.0f;
                mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LOSE, 3, 1.0f);
                mGame.Sound.StopMusic(0, 0.2f, true);
            }
            else
            {
                mMessageBar = null;
                // Ordinary losses wait 0.5 seconds; at 60 frames per second that is about 30
                // frames of deltaTime being subtracted.
                mFinishWaitTimer = 0.5f;
            }
        }
        if (IsMoveFinishAll(false) == false)
        {
            return;
        }
        // The message bar blocks every later step until it reports finished; it is then destroyed
        // and the rest runs from the next frame.
        if (mMessageBar != null)
        {
            if (mMessageBar.IsFinished())
            {
                Destroy(mMessageBar.gameObject);
                mMessageBar = null;
            }
            return;
        }
        if (mFinishWaitTimer > 0.0f)
        {
            mFinishWaitTimer -= Time.deltaTime;
            return;
        }
        // Shuffle failure always goes to mForceLoseCallback, which is invoked without a null
        // check, while other losses use mLoseCallback only when it is set.
        if (mShuffleTryCount > Def.SHUFFLE_TRY_MAXCOUNT)
        {
            mForceLoseCallback.Invoke();
        }
        else if (mLoseCallback != null)
        {
            // Lose type: -1 by default, 2 when the timer ran out, 4 when the cotton-candy
            // condition was hit; if both flags are set the later assignment makes it 4.
            int type = -1;
            if (mTimerTimeOver) type = 2;
            if (mCottonCandyGameOver) type = 4;
            mLoseCallback.Invoke(type);
        }
        // Marks the game finished and parks the state machine in FINISH, which Update does nothing
        // for.
        mGameFinished = true;
        mState.Change(STATE.FINISH);
    }
    /// <summary>
    /// Starts the win sequence: after tiles stop and a 0.5 second wait, it parks in
    /// WIN_TEXTLOADWAIT and loads the level-clear animation asynchronously.
    /// </summary>
    protected virtual void StateWin()
    {
        UpdateAll();
        if (mState.IsChanged())
        {
            AppealEnd();
            mFinishWaitTimer = 0.5f;
        }
        if (IsMoveFinishAll(false) == false)
        {
            return;
        }
        if (mFinishWaitTimer > 0.0f)
        {
            mFinishWaitTimer -= Time.deltaTime;
            return;
        }

        mGameFinished = true;
        // 勝利時の文字生成待ち
        mState.Reset(STATE.WIN_TEXTLOADWAIT, true);

        // When the animation is ready the callback records the win and the sprite, updates the
        // win-time special-drop data, plays the win sound and calls mWinCallback if one is set,
        // then moves to WINEFFECTWAIT, which waits for this sprite.
        Util.CreateOneShotAnimeAsync(
            (anime) =>
            {
                mWinDicide = true;
                mAnimationEffect = anime.gameObject.GetComponent<SsSprite>();

                UpdateWinTimeMakeSpecialDrop();

                if (mWinCallback != null)
                {
                    mGame.Sound.StopMusic(0, 0.2f, true);
                    mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_WIN, 3, 1.0f);
                    mWinCallback.Invoke();
                }
                mState.Change(STATE.WINEFFECTWAIT);
            },
            "WinEffect", Res.ANIMATION_INDEX.TEXT_LEVELCLEAR, mRoot, new Vector3(0f, 0f, -5f), Vector3.one, 0, 0, false
        );
    }

    #region //--- フィールド演出用
    /// <summary>
    /// Highlights 14 tiles, x 2 to 8 on rows 2 and 3, without first clearing earlier highlights and
    /// without setting a move to make.
    /// </summary>
    private void TutMarshmallow2_0(List<PuzzleTile> tutHighlightList)
    {
        {
            tutHighlightList.Add(GetCandy(new IntVector2(2, 2), true));
            tutHighlightList.Add(GetCandy(new IntVector2(3, 2), true));
            tutHighlightList.Add(GetCandy(new IntVector2(4, 2), true));
            tutHighlightList.Add(GetCandy(new IntVector2(5, 2), true));
            tutHighlightList.Add(GetCandy(new IntVector2(6, 2), true));
            tutHighlightList.Add(GetCandy(new IntVector2(7, 2), true));
            tutHighlightList.Add(GetCandy(new IntVector2(8, 2), true));
            tutHighlightList.Add(GetCandy(new IntVector2(2, 3), true));
            tutHighlightList.Add(GetCandy(new IntVector2(3, 3), true));
            tutHighlightList.Add(GetCandy(new IntVector2(4, 3), true));
            tutHighlightList.Add(GetCandy(new IntVector2(5, 3), true));
            tutHighlightList.Add(GetCandy(new IntVector2(6, 3), true));
            tutHighlightList.Add(GetCandy(new IntVector2(7, 3), true));
            tutHighlightList.Add(GetCandy(new IntVector2(8, 3), true));
        }
        TutorialHighlight(tutHighlightList);
    }
    /// <summary>
    /// Clears the previous highlight and then marks one swap: (5,6) moves left and (4,6) moves
    /// right, so either tile dragged toward the other makes the same swap; the finger is shown on
    /// the first tile.
    /// </summary>
    private void TutMarshmallow2_1(List<PuzzleTile> tutHighlightList)
    {
        TutorialHighlightEnd();
        {
            tutHighlightList.Add(GetCandy(new IntVector2(2, 6), true));
            tutHighlightList.Add(GetCandy(new IntVector2(3, 6), true));
            tutHighlightList.Add(GetCandy(new IntVector2(4, 6), true));
            tutHighlightList.Add(GetCandy(new IntVector2(5, 6), true));
        }
        TutorialHighlight(tutHighlightList);
        mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(5, 6), false);
        mGame.mTutorial.mWantMoveDir = Def.DIR.LEFT;
        mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 6), false);
        mGame.mTutorial.mWantMoveDirR = Def.DIR.RIGHT;
        mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir, false);
    }
    /// <summary>
    /// Same pattern as the step above on row 4: (5,4) moves right and its neighbour (6,4) moves
    /// left, highlighted with (7,4) and (8,4) and without clearing older highlights.
    /// </summary>
    private void TutMarshmallow2_3(List<PuzzleTile> tutHighlightList)
    {
        {
            tutHighlightList.Add(GetCandy(new IntVector2(5, 4), true));
            tutHighlightList.Add(GetCandy(new IntVector2(6, 4), true));
            tutHighlightList.Add(GetCandy(new IntVector2(7, 4), true));
            tutHighlightList.Add(GetCandy(new IntVector2(8, 4), true));
        }
        TutorialHighlight(tutHighlightList);
        mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(5, 4), false);
        mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
        mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 4), false);
        mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
        mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir, false);
    }
    /// <summary>
    /// Highlights a bend of four tiles down column 5 and into (6,7), and asks for (6,7) to swap
    /// left with (5,7).
    /// </summary>
    private void TutExtraStageFirstPlay2(List<PuzzleTile> tutHighlightList)
    {
        TutorialHighlightEnd();
        {
            tutHighlightList.Add(GetCandy(new IntVector2(5, 5), true));
            tutHighlightList.Add(GetCandy(new IntVector2(5, 6), true));
            tutHighlightList.Add(GetCandy(new IntVector2(5, 7), true));
            tutHighlightList.Add(GetCandy(new IntVector2(6, 7), true));
        }
        TutorialHighlight(tutHighlightList);
        mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 7), false);
        mGame.mTutorial.mWantMoveDir = Def.DIR.LEFT;
        mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(5, 7), false);
        mGame.mTutorial.mWantMoveDirR = Def.DIR.RIGHT;
        mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir, false);
    }
    /// <summary>
    /// Clears earlier highlights and asks for (7,8) to swap left with (6,8) inside the highlighted
    /// row x 4 to 7.
    /// </summary>
    private void TutBeltConver_1(List<PuzzleTile> tutHighlightList)
    {
        TutorialHighlightEnd();
        {
            tutHighlightList.Add(GetCandy(new IntVector2(4, 8), true));
            tutHighlightList.Add(GetCandy(new IntVector2(5, 8), true));
            tutHighlightList.Add(GetCandy(new IntVector2(6, 8), true));
            tutHighlightList.Add(GetCandy(new IntVector2(7, 8), true));
        }
        TutorialHighlight(tutHighlightList);
        mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(7, 8), false);
        mGame.mTutorial.mWantMoveDir = Def.DIR.LEFT;
        mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 8), false);
        mGame.mTutorial.mWantMoveDirR = Def.DIR.RIGHT;
        mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir, false);
    }
    /// <summary>
    /// Vertical version: column 4 from y 4 to 7 is highlighted and (4,7) moving down is paired with
    /// (4,6) moving up.
    /// </summary>
    private void TutBoneCookie_2(List<PuzzleTile> tutHighlightList)
    {
        TutorialHighlightEnd();
        {
            tutHighlightList.Add(GetCandy(new IntVector2(4, 4), true));
            tutHighlightList.Add(GetCandy(new IntVector2(4, 5), true));
            tutHighlightList.Add(GetCandy(new IntVector2(4, 6), true));
            tutHighlightList.Add(GetCandy(new IntVector2(4, 7), true));
        }
        TutorialHighlight(tutHighlightList);
        mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(4, 7), false);
        mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
        mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 6), false);
        mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
        mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir, false);
    }
    /// <summary>
    /// Leaves the list untouched and only points the tutorial arrow at the score-board key place
    /// through the callback.
    /// </summary>
    private void TutPlanetTour_0(List<PuzzleTile> tutHighlightList)
    {
        mTutorialArrowByPlaceCallback(Def.TUTORIAL_ALLOW_PLACE.SCOREBOAD_KEY, false);
    }
    /// <summary>
    /// Scans the play area with yMin and xMin inclusive and yMax and xMax exclusive, and highlights
    /// every tile for which IsEventKey is true.
    /// </summary>
    private void TutPlanetTour_KeyFall_0(List<PuzzleTile> tutHighlightList)
    {
        for (int iy = mPlayArea.yMin; iy < mPlayArea.yMax; iy++)
        {
            for (int ix = mPlayArea.xMin; ix < mPlayArea.xMax; ix++)
            {
                IntVector2 p = new IntVector2(ix, iy);

                PuzzleTile candy = GetCandy(p, false);
                if (candy != null && IsEventKey(candy))
                {
                    tutHighlightList.Add(candy);
                }
            }
        }
        TutorialHighlight(tutHighlightList);
    }
    /// <summary>
    /// Column 2 from y 6 to 9 is highlighted, with (2,6) moving up paired with (2,7) moving down.
    /// </summary>
    private void TutSoda_0(List<PuzzleTile> tutHighlightList)
    {
        {
            tutHighlightList.Add(GetCandy(new IntVector2(2, 6), true));
            tutHighlightList.Add(GetCandy(new IntVector2(2, 7), true));
            tutHighlightList.Add(GetCandy(new IntVector2(2, 8), true));
            tutHighlightList.Add(GetCandy(new IntVector2(2, 9), true));
        }
        TutorialHighlight(tutHighlightList);
        mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(2, 6), false);
        mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
        mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(2, 7), false);
        mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
        mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir, false);
    }
    /// <summary>
    /// Highlights row 8 from x 4 to 7 and asks for (7,8) to swap left with (6,8); the body is
    /// identical to TutSoda_3.
    /// </summary>
    private void TutSoda_1(List<PuzzleTile> tutHighlightList)
    {
        {
            tutHighlightList.Add(GetCandy(new IntVector2(4, 8), true));
            tutHighlightList.Add(GetCandy(new IntVector2(5, 8), true));
            tutHighlightList.Add(GetCandy(new IntVector2(6, 8), true));
            tutHighlightList.Add(GetCandy(new IntVector2(7, 8), true));
        }
        TutorialHighlight(tutHighlightList);
        mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(7, 8), false);
        mGame.mTutorial.mWantMoveDir = Def.DIR.LEFT;
        mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 8), false);
        mGame.mTutorial.mWantMoveDirR = Def.DIR.RIGHT;
        mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir, false);
    }
    /// <summary>
    /// Repeats TutSoda_1's highlight and swap for a later tutorial step.
    /// </summary>
    private void TutSoda_3(List<PuzzleTile> tutHighlightList)
    {
        {
            tutHighlightList.Add(GetCandy(new IntVector2(4, 8), true));
            tutHighlightList.Add(GetCandy(new IntVector2(5, 8), true));
            tutHighlightList.Add(GetCandy(new IntVector2(6, 8), true));
            tutHighlightList.Add(GetCandy(new IntVector2(7, 8), true));
        }
        TutorialHighlight(tutHighlightList);
        mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(7, 8), false);
        mGame.mTutorial.mWantMoveDir = Def.DIR.LEFT;
        mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 8), false);
        mGame.mTutorial.mWantMoveDirR = Def.DIR.RIGHT;
        mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir, false);
    }
    /// <summary>
    /// Highlights row 7 from x 5 to 8 and asks for (8,7) to swap left with (7,7), with the finger
    /// on (8,7).
    /// </summary>
    private void TutButterfly_1(List<PuzzleTile> tutHighlightList)
    {
        {
            tutHighlightList.Add(GetCandy(new IntVector2(5, 7), true));
            tutHighlightList.Add(GetCandy(new IntVector2(6, 7), true));
            tutHighlightList.Add(GetCandy(new IntVector2(7, 7), true));
            tutHighlightList.Add(GetCandy(new IntVector2(8, 7), true));
        }
        TutorialHighlight(tutHighlightList);
        mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(8, 7), false);
        mGame.mTutorial.mWantMoveDir = Def.DIR.LEFT;
        mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(7, 7), false);
        mGame.mTutorial.mWantMoveDirR = Def.DIR.RIGHT;
        mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir, false);
    }
    #endregion
}
