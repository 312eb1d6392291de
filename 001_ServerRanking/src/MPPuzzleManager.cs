/*
 * Runs the multiplayer puzzle board as a per-frame state machine on top of PuzzleManager. Update
 * calls one State method for the current STATE. Each handler advances the board with UpdateAll,
 * waits on IsMoveFinishAll or a playing effect, then switches mState. Progress toward the stage's
 * win condition is a fraction from GetStageCompletePer over mCompleteTarget, which
 * InitStageCompletePer sets when STATE.INIT runs; each frame's gain is sent through
 * GameMain.mR_MultiBF until an end flag exists. StageFinishCheck ends the round and leads through
 * the connect-wait states to MP_GAMESET, the win effect and the shared win-effect handshake.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The overrides read mGameStateMultiPuzzle, including the mTime property and the progress send in
/// Update, so Init must assign it before the first frame runs.
/// </summary>
public class MPPuzzleManager : PuzzleManager {

	/// <summary>
	/// Records why this client's round ended. StageFinishCheck sets it, and StateMpGameSet sends it
	/// with SendRPC_SetGameEndFlag when no end flag is known yet.
	/// </summary>
	public enum GAMEENDKIND
	{
		GOAL_ME,
		GOAL_OTHER,
		TIMEUP,
	};

	/// <summary>
	/// Starts as GOAL_ME, the enum's zero value. The end-flag branch of StageFinishCheck depends on
	/// that and turns an untouched value into GOAL_OTHER.
	/// </summary>
	public GAMEENDKIND mGameEndKind;
	/// <summary>
	/// Progress fraction last reported over RPC. Update sends only the gain since this value.
	/// Example: stored 0.30 and now 0.45, so 0.15 is sent and 0.45 is stored.
	/// </summary>
	public float mLastPer_SendRPC;
	protected GameStateMultiPuzzle mGameStateMultiPuzzle;
	/// <summary>
	/// Seconds allowed per action in PLAY. Each time UpdateActionTime drives mActionTime below
	/// zero, one move is taken and the countdown refills to this value.
	/// </summary>
	public const float ACTION_TIME = 20.0f;
	public float mActionTime = ACTION_TIME;
	/// <summary>
	/// Set by ReconnectingFailWaitRequest and consumed at the top of the next Update, which forces
	/// the machine into WAIT.
	/// </summary>
	bool mReconnectingFailWaitRequest;
	/// <summary>
	/// Countdown for MP_GAMESET_CONNECTWAIT_TIME. StateMpGameSetConnectWait sets it to 0.5 s before
	/// each response request.
	/// </summary>
	public float mWaitTime;
	public bool timeout;
	/// <summary>
	/// One-shot latch that is cleared when StateClearBonusEnd or StateMpGameSet is entered. It
	/// keeps that state's network messages to a single send per entry, even though the handler runs
	/// every frame.
	/// </summary>
	bool bSendSync;
	/// <summary>
	/// Offset for the request id sent by StateMpGameSetConnectWait, which cycles the ids 1 to 10.
	/// InitStageCompletePer resets it to 0.
	/// </summary>
	int responceCounter;
	/// <summary>
	/// Denominator used by GetStageCompletePer. It is an item, tile or score total for the stage,
	/// set once per INIT by InitStageCompletePer.
	/// </summary>
	public float mCompleteTarget;

	/// <summary>
	/// The clock lives in the GameStateMultiPuzzle instance rather than in this object, so reads
	/// and writes go to whatever Init stored.
	/// </summary>
	public override float mTime
	{
		get{ return mGameStateMultiPuzzle.mTime; }
		set{ mGameStateMultiPuzzle.mTime = value; }
	}

	/// <summary>
	/// Places the board root under the top anchor at the multiplayer vertical offset instead of the
	/// base class position.
	/// </summary>
	protected override void CreateRoot()
	{
		mRoot = Util.CreateGameObject("Puzzle", mPuzzleAnchorTop);
		mRoot.transform.localPosition = new Vector3(0, Def.MP_PUZZLE_ORIGN_Y_A, 0);
	}





	public void Init(GameStateMultiPuzzle _gsmp){
		
		
		mGameStateMultiPuzzle = _gsmp;
	}


	protected override void Start()
	{

		
		
		base.Start();
	}

	public override void OnDestroy()
	{

		
		
		base.OnDestroy();
	}
	
	/// <summary>
	/// Grown-up tile counts keyed by tile kind, kept apart from the base exit counts.
	/// AddCakeGrowthCountMP fills it, and the GROWNUP branch of GetStageCompletePer reads it.
	/// </summary>
	public Dictionary<Def.TILE_KIND, int> mCakeExitCount = new Dictionary<Def.TILE_KIND, int>();
	
	/// <summary>
	/// Empties the grown-up counts so GROWNUP progress starts again from zero.
	/// </summary>
	protected override void InitCountMP()
	{
		mCakeExitCount.Clear();
	}
	
	protected override void Update()
	{
		frameIsMoveFinishAllSub = 0;
		// A reconnect failure overrides whatever state is current. Change is followed at once by
		// mState.Update, the same pairing used after the switch below, before the status is read
		// for dispatch.
		if (mReconnectingFailWaitRequest) {
			mState.Change (STATE.WAIT);
			mState.Update ();
			mReconnectingFailWaitRequest = false;
		}
		// WAIT, SELECT, PAUSE and FINISH run no handler, so the board gets no UpdateAll on those
		// frames.
		switch (mState.GetStatus()) {
		case STATE.WAIT:
			//update all し無し.
			break;
		case STATE.INIT:
			StateInit ();
			break;
		case STATE.INITIALPLAY:
			StateInitPlay ();
			break;
		case STATE.BEFOREBOOSTERWAIT:
			StateBeforeBoosteWait ();
			break;
		case STATE.BEFOREPLAY:
			StateBeforePlay ();
			break;
		case STATE.PLAY:
			StatePlay ();
			break;
		case STATE.CHAIN:
			StateChain ();
			break;
		case STATE.EFFECT:
			StateEffect ();
			break;
		case STATE.MP_GETITEMWAIT:
			StateMpGetItemWait ();
			break;
		case STATE.SHUFFLE:
			StateShuffle ();
			break;
		case STATE.SELECT:
			//update all し無し.
			break;
		case STATE.BOOSTERWAIT:
			StateBoosterWait ();
			break;
		case STATE.PAUSE:
			//update all し無し.
			break;
		case STATE.MP_GAMESET_CONNECTWAIT:
			StateMpGameSetConnectWait ();
                break;
            case STATE.MP_GAMESET_CONNECTWAIT_TIME:
                StateMpGameSetConnectWaitTime();
                break;
		case STATE.MP_GAMESET:
			StateMpGameSet ();	
			break;
		case STATE.WIN:
			StateWin ();
			break;
		case STATE.WINEFFECTWAIT:
			StateWinEffect ();
			break;
		case STATE.CRUSHSPECIALCANDY:
			StateCrushSpecialCandy ();
			break;
		case STATE.CLEARBONUS:
			StateClearBonus ();
			break;
		case STATE.CLEARBONUSEND:
			StateClearBonusEnd ();
			break;
		case STATE.FINISH:
			//処理なし.
			break;
		}
		
		mState.Update();

		//1フレームの進捗が前回よりも大きかったら、RPCで送信する.
		float nPer = GetStageCompletePer();
		// Only a positive gain is sent, only while mGameEndFlag is still -1, and only when RPC is
		// possible. While RPC is blocked, mLastPer_SendRPC stays put, so the whole gain goes out
		// in one message once sending resumes. Example: 0.2 stored, blocked until 0.5, then 0.3 is
		// sent.
		float sPer = nPer - mLastPer_SendRPC;

		if (sPer > 0 && mGameStateMultiPuzzle.mGameEndFlag == -1 && NetworkManager.CanRPC_From_R_MultiBF) {
			GameMain.mR_MultiBF.SendRPC_PerUp (mGameStateMultiPuzzle.mMyIndex,sPer);
			mLastPer_SendRPC = nPer;
		}

	}



	/// <summary>
	/// This is the last gate before FINISH. On the first frame RPC is possible, it sends this
	/// client's reply, and in tutorial mode it also broadcasts WIN_EFFECT_END itself. It then keeps
	/// the board updating until progress is synced and every player has finished the win effect.
	/// Only after that does it drop the bonus effect, fire the clear-bonus callback, zero the combo
	/// and move to FINISH.
	/// </summary>
	void StateClearBonusEnd()
	{
		if (mState.IsChanged()){ 
			bSendSync =false; 
		                           
		}       

		if(bSendSync== false && NetworkManager.CanRPC_From_R_MultiBF) 
		{ 
			bSendSync = true; 
			ReadyMPAllPlayerWinEffectEnd();
			if( NetworkManager.instance.TutorialMode )
			{
				GameMain.mR_MultiBF.SendRPC_SendState(R_MultiBF.NWSTATE.WIN_EFFECT_END);
			}
		}

		// Until the reply has gone out, the handler returns without touching the board.
		if(bSendSync == false){ return; }
		if (!IsGameParameterSynced() || !CheckMPAllPlayerWinEffectEnd()) {
			UpdateAll();
			return;
		}
		
		if (mClearBonusEffect != null) {
			Object.Destroy(mClearBonusEffect.gameObject);
			mClearBonusEffect = null;
		}
		
		if (mClearBonusFinishedCallback != null) {
			mClearBonusFinishedCallback();
		}
		mCombo = 0;
		mState.Change(STATE.FINISH);
	}
	
	/// <summary>
	/// Waits for the bonus rush and any collect effects, then for synced parameters, then for the
	/// board to settle. After that it either rushes the remaining moves or, with mMoves at zero,
	/// crushes leftover specials with CLEARBONUSEND queued next.
	/// </summary>
	void StateClearBonus()
	{
		if ((mClearBonusEffect != null && mClearBonusEffect.IsRushing()) || mCollectEffectBusy>0 ) {
			// まだ演出が終わっていなかったら updateAllのみ.
			//演出が終わって、落下演出も終わっていたら、安定するまで待ち.
			UpdateAll();
			return;
		}
		
		if (!IsGameParameterSynced()) {
			UpdateAll();
			return;
		}
		
		UpdateAll();
		if (!IsMoveFinishAll(false)) {
			return;
		}
		
		// Rush is called again each settled frame while moves remain. mClearBonusEffect is the
		// object StateCrushSpecialCandy creates.
		if (mMoves > 0) {
			mClearBonusEffect.Rush(mMoves);
		} else {
			mNextState = STATE.CLEARBONUSEND;
			mState.Change(STATE.CRUSHSPECIALCANDY);
		}
	}
	
	/// <summary>
	/// Waits for the board to settle each time, then crushes every special candy. It repeats until
	/// CrushAllSpecialCandy reports nothing left, then moves to whatever mNextState the caller
	/// stored.
	/// </summary>
	void StateCrushSpecialCandy()
	{
		UpdateAll();
		if (!IsMoveFinishAll(false)) {
			return;
		}
		
		// On a MOVE lose condition with moves left, the bonus effect is created here and started
		// with the remaining move count before leaving for mNextState.
		if (!CrushAllSpecialCandy()) {
			// 対象が残っていなかったら破棄&次の状態へ
			if ((mLoseCondition == Def.STAGE_LOSE_CONDITION.MOVE) && (mMoves > 0)) {
				// ミニゲームボーナスの表示
				GameObject obj = Util.CreateGameObject("ClearBonusEffect", null);
				mClearBonusEffect = obj.AddComponent<ClearBonusEffect>();
				mClearBonusEffect.Init(this);
				mClearBonusEffect.SetAnchors( mPuzzleAnchorTop.gameObject, mPuzzleAnchorBottom.gameObject, null, null, mPuzzleAnchorBottomLeft.gameObject, mPuzzleAnchorBottomRight.gameObject );
				mClearBonusEffect.Rush(mMoves);
				Util.CreateOneShotAnime("WSBonus", Res.ANIMATION_INDEX.TEXT_WOODSTOCK_BONUS, mPuzzleAnchorTop,
				                        new Vector3(0,-720,-5), Vector3.one, 0.0f, 0.0f, true);
				
				mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_WS_BONUS );
			}
			mState.Change(mNextState);
		}
	}
	
	/// <summary>
	/// Holds until the win text animation stored in mAnimationEffect stops, destroys it, then hands
	/// over to CLEARBONUSEND for the all-player handshake.
	/// </summary>
	void StateWinEffect()
	{
		UpdateAll();
		// With no effect stored, it goes straight to CLEARBONUSEND.
		if (mAnimationEffect != null) {
			// 終わっていないかチェック
			if (mAnimationEffect.IsPlaying()) {
				return;
			}
			Object.Destroy(mAnimationEffect.gameObject);
			mAnimationEffect = null;
		}
		mState.Change(STATE.CLEARBONUSEND);
	}
	
	/// <summary>
	/// Starts a 0.5 s timer on entry. Once the board settles and the timer runs out, it shows the
	/// level-clear animation, stops music, fires mWinCallback and waits in WINEFFECTWAIT.
	/// </summary>
	void StateWin()
	{
		UpdateAll();
		if (mState.IsChanged()) {
			// 落下演出が完了するのを待ってから
			mFinishWaitTimer = 0.5f;
		}
		if (!IsMoveFinishAll(false)) {
			return;
		}
		
		if (mFinishWaitTimer > 0.0f) {
			mFinishWaitTimer -= Time.deltaTime;
		} else {
			OneShotAnime ani = Util.CreateOneShotAnime( "WinEffect", Res.ANIMATION_INDEX.TEXT_LEVELCLEAR,
			                          mRoot, new Vector3(0,0,-5), Vector3.one, 0.0f, 0.0f, false );
			mAnimationEffect = ani.gameObject.GetComponent<SsSprite>();
			
			if (mWinCallback != null) {
				
				mGame.Sound.StopMusic(0, 0.2f);
				
				mWinCallback();
			}
			mState.Change(STATE.WINEFFECTWAIT);
		}
	}
	
	/// <summary>
	/// Final multiplayer state before the win effect. On entry it closes the give-up dialog and
	/// arms a 0.5 s delay. It sends end and progress messages once, waits for the board to settle
	/// and the delay to pass, then calls mWinCallback and goes to WINEFFECTWAIT. The flow continues
	/// through StateWinEffect and StateClearBonusEnd to FINISH.
	/// </summary>
	void StateMpGameSet()
	{
		UpdateAll();
		if (mState.IsChanged()) {
			bSendSync = false;
			mForceCloseGiveUpDialogCallback();
			mFinishWaitTimer = 0.5f;
		}
		
		// It may proceed without RPC when an end flag is already known. In that case the latch is
		// set and nothing is sent.
		bool sendable = NetworkManager.CanRPC_From_R_MultiBF || mGameStateMultiPuzzle.mGameEndFlag != -1;
		if(bSendSync == false && sendable) { 
			bSendSync = true;
			
			// Only a client that sees no end flag yet claims it, sending its own index and
			// mGameEndKind, so a flag set by another player is not overwritten.
			if( NetworkManager.CanRPC_From_R_MultiBF && mGameStateMultiPuzzle.mGameEndFlag == -1)
			{
				mGame.Sound.StopMusic(0, 0.5f);
				//自分のGAMEENDKINDを、自分のゲームエンドフラグにして.
				GameMain.mR_MultiBF.SendRPC_SetGameEndFlag(mGameStateMultiPuzzle.mMyIndex, 
				                               mGameStateMultiPuzzle.mMyIndex, mGameEndKind);
			}
			// Progress is synced whether or not this client claimed the end.
			if( NetworkManager.CanRPC_From_R_MultiBF)
				GameMain.mR_MultiBF.SendRPC_SyncPer(mGameStateMultiPuzzle.mMyIndex, mGameStateMultiPuzzle.mMyPer);
		}
		
		// Nothing past this point runs until the latch is set.
		if(bSendSync == false){ return; }

		if (!IsMoveFinishAll(false)) {
			return;
		}
		
		// Counts the 0.5 s set on entry down by frame time after the board has settled.
		if (mFinishWaitTimer > 0.0f) {
			mFinishWaitTimer -= Time.deltaTime;
		} else {
			if (mWinCallback != null) {
				
				mGame.Sound.StopMusic(0, 0.2f);
				
				mWinCallback();
			}
			mState.Change(STATE.WINEFFECTWAIT);
		}
	}

    /// <summary>
    /// Waits up to mWaitTime for any player's reply to the request sent from
    /// MP_GAMESET_CONNECTWAIT. It proceeds to MP_GAMESET when this client is the only live player
    /// or when any reply id from 1 to 10 has arrived. On timeout it drops back to
    /// MP_GAMESET_CONNECTWAIT, which sends the next request.
    /// </summary>
    void StateMpGameSetConnectWaitTime()
    {
        UpdateAll();

        if (mState.IsChanged())
        {

        }

        if (NetworkManager.IsConnected && NetworkManager.CanRPC_From_R_MultiBF)
        {
			// A lone live player has no one to answer, so it goes straight to MP_GAMESET.
			if( NetworkManager.instance.GetLivePlayerCount() <= 1 )
			{
				//私だけなら返事あずに待たない.
				mState.Change(STATE.MP_GAMESET);
			}
			else
			if( mGameStateMultiPuzzle.IsPlayerResponced_Range( 1, 10) )
            {
                //何でも良いので、返答を取得出来たら、先に進む.
                mState.Change(STATE.MP_GAMESET);
                return;
            }
        }

        // With 0.5 s set per request, a silent room produces about two requests per second.
        mWaitTime -= Time.deltaTime;
        if (mWaitTime <= 0)
        {
			JALTAROLog.E( "MP_GAMESET_CONNECTWAIT_TIME _TIMEOUT!!!!!" );
            mState.Change(STATE.MP_GAMESET_CONNECTWAIT);
        }
    }

    /// <summary>
    /// Entered from StageFinishCheck. If an end flag has already arrived, or the game is in
    /// tutorial mode, it goes straight to MP_GAMESET. Otherwise it sends one response request and
    /// waits in MP_GAMESET_CONNECTWAIT_TIME. While not connected or RPC is blocked, it stays here
    /// and only updates the board.
    /// </summary>
    void StateMpGameSetConnectWait()
    {
        UpdateAll();

        if (mState.IsChanged())
        {

        }

        //到着している場合の処理.
        if (mGameStateMultiPuzzle.mGameEndFlag != -1)
        {
            // An end flag set by any player means there is nothing left to wait for.
            mState.Change(STATE.MP_GAMESET);
            return;
        }



        if(NetworkManager.IsConnected && NetworkManager.instance.TutorialMode)
        {
            //チュートリアルのときは、待たずに終わる.
            mState.Change(STATE.MP_GAMESET);
            return;
        }
        

		
        if (NetworkManager.IsConnected && NetworkManager.CanRPC_From_R_MultiBF)
        {
            // Request ids run 1 to 10 and wrap. Counter 9 sends id 10; counter 10 makes 1+10
            // exceed 10, resets to 0 and sends id 1 again.
            if ((1 + responceCounter) > 10)
            {
                responceCounter = 0;
            }
            GameMain.mR_MultiBF.SendRPC_SetResponceRequest(1+responceCounter);
            responceCounter++;
            mWaitTime = 0.5f;
            mState.Change(STATE.MP_GAMESET_CONNECTWAIT_TIME);
        }
    }
	
	/// <summary>
	/// Runs after a booster animation ends. SELECT_ONE and SELECT_LINE crush the chosen candy and
	/// any attribute tile on it, and SELECT_LINE also fires a horizontal wave from there.
	/// RANDOM_THREE shuffles, ADD_MOVES fires its callback, and FORCE_SWAP animates and swaps two
	/// candies. Each kind except FORCE_SWAP falls through in one frame to the shared tail.
	/// </summary>
	void StateBoosterWait()
	{
		// No booster action starts until the booster animation stops.
		if (mAnimationEffect.IsPlaying()) {
			return;
		}

		bool finished = true;
		bool iscontinue = true;
		switch (mUsedBooster) {
		case Def.BOOSTER_KIND.SELECT_ONE:
			if (BeginCrush(mTargetCandy, 0.0f, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, Def.TILE_EFFECT_CRUSH_SCORE, 1)) {
				// 乗っているカテゴリ持ちも消す
				BeginAttributeCrush(mTargetCandy.getTilePos(), 0.0f);
			}
			AddCombo();
			mState.Change(STATE.CHAIN);
			break;
		case Def.BOOSTER_KIND.RANDOM_THREE:
			SetInputEnable(false);
			mShuffleMessage = Localization.Get("Message_ShuffleBooster");
			mState.Change(STATE.SHUFFLE);
			break;
		case Def.BOOSTER_KIND.SELECT_LINE:
			if (BeginCrush(mTargetCandy, 0.0f, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, Def.TILE_EFFECT_CRUSH_SCORE, 1)) {
				// 乗っているカテゴリ持ちも消す
				BeginAttributeCrush(mTargetCandy.getTilePos(), 0.0f);
			}
			SpecialWaveH(mTargetCandy.getTilePos().x, mTargetCandy.getTilePos().y);
			mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_WAVE );
			AddCombo();
			mState.Change(STATE.CHAIN);
			break;
		case Def.BOOSTER_KIND.ADD_MOVES:
			if (mBooster6EffectEndCallback != null) {
				mBooster6EffectEndCallback();
			}
			// iscontinue false is passed to PlayStartAtFirstMove below, so adding moves is the one
			// kind treated differently there.
			iscontinue = false;
			// 特殊演出はないので、すぐに次に進む
			mState.Change(STATE.BEFOREPLAY);
			break;
		case Def.BOOSTER_KIND.FORCE_SWAP:
			// Without both targets, the swap is skipped and play resumes.
			if ((mTargetCandy != null) && (mTargetCandy2 != null)) {
				// The two swap coroutines start once, guarded by the per-booster anime flag. Each
				// reports back through its lambda, and the flag is cleared only when both report
				// finished.
				if (!mIsBoosterPlayAnime[(int)Def.BOOSTER_KIND.FORCE_SWAP]) {
					AppealBooster7End();
					mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_FORCE_SWAP1 , -1 ); //SE_FORCE_SWAPに戻りたい、消えるので
					StartCoroutine(
						StartBooster7SwapAnime(mTargetCandy2, 
						                       mTargetCandy, 
						                       true,
						                       (bool a_finished) => {mIsFinishedBooster7Coroutine1 = a_finished;}
					               )
					);
					StartCoroutine(
						StartBooster7SwapAnime(mTargetCandy, 
						                       mTargetCandy2, 
						                       false,
						                       (bool a_finished) => {mIsFinishedBooster7Coroutine2 = a_finished;}
						           )
					);
					mIsBoosterPlayAnime[(int)Def.BOOSTER_KIND.FORCE_SWAP] = true;
				}
				if (mIsFinishedBooster7Coroutine1 && mIsFinishedBooster7Coroutine2) {
					mIsBoosterPlayAnime[(int)Def.BOOSTER_KIND.FORCE_SWAP] = false;
				}
				// While either coroutine is running, finished is false and the whole tail is
				// skipped, so the handler repeats every frame.
				if (mIsBoosterPlayAnime[(int)Def.BOOSTER_KIND.FORCE_SWAP]) {
					finished = false;
					break;
				}
				else {

					// Both cells are emptied before either PlaceCandy, so neither placement lands
					// on an occupied cell. The transforms are then snapped to the default
					// coordinates of their new cells.
					IntVector2 tilePos = mTargetCandy.getTilePos();
					IntVector2 tilePos2 = mTargetCandy2.getTilePos();

					// 位置を入れ替える
					RemoveCandy(tilePos, true);
					RemoveCandy(tilePos2, true);

					PlaceCandy(tilePos, mTargetCandy2);
					PlaceCandy(tilePos2, mTargetCandy);
					Vector2 coords = GetDefaultCoords(tilePos);
					mTargetCandy2.transform.localPosition = new Vector3(
						coords.x,coords.y,mTargetCandy2.transform.localPosition.z);
					coords = GetDefaultCoords(tilePos2);
					mTargetCandy.transform.localPosition = new Vector3(
						coords.x,coords.y,mTargetCandy.transform.localPosition.z);


					// スライド方向
					Vector3 diff = mTargetCandy.transform.localPosition - mTargetCandy2.transform.localPosition;
					// The direction defaults to LEFT and becomes DOWN only when the vertical gap
					// after the swap is larger than one tile height. A gap of exactly one tile
					// height stays LEFT.
					Def.DIR dir = Def.DIR.LEFT;
					if (Mathf.Abs(diff.y) > Def.TILE_HEIGHT) {
						dir = Def.DIR.DOWN;
					}
					
					// Each swapped candy that now completes a run of three or more is crushed and
					// the machine enters CHAIN; with no match it returns to BEFOREPLAY.
					bool match1 = IsThreeOrMoreGather(mTargetCandy.getTilePos());
					bool match2 = IsThreeOrMoreGather(mTargetCandy2.getTilePos());
					if (match1 || match2) {
						// マッチするならチェイン開始
						AddCombo();

						mTargetCandy.stay();
						mTargetCandy2.stay();
						
						if (match1) {
							CrushTile(mTargetCandy, dir);
						}
						if (match2) {
							CrushTile(mTargetCandy2, dir);
						}

						mState.Change(STATE.CHAIN);
					}
					else {
						// 次の状態へ
						mState.Change(STATE.BEFOREPLAY);
					}

					AppealEnd();
				}
			}
			else {
				// 次の状態へ
				mState.Change(STATE.BEFOREPLAY);
			}

			// This block sits inside the FORCE_SWAP case, so re-enabling input and timer and the
			// tutorial finish apply only to the swap booster.
			if (finished) {
				UpdateAppealList();
				SetInputEnable(true);
				SetTimerEnable(true);

				if (mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.BOOSTER_7_8) {
					OnTutorialFinished(Def.TUTORIAL_INDEX.BOOSTER_7_8, TutorialMessageDialog.SELECT_ITEM.TAP);
				}
			}
			break;
		}

		// Shared tail for every booster that has finished: destroy the animation, clear the
		// targets and fire the end callbacks.
		if (!finished) {
			return;
		}

		// Makes the next StateBeforePlay entry skip the turn-end steps, since a booster is not a
		// player move; StateBeforePlay clears it again.
		mIsUseBooster = true; //通常プレイのBeforePlay

		// 演出の解放
		Object.Destroy(mAnimationEffect.gameObject);
		mAnimationEffect = null;

		mTargetCandy = null;
		mTargetCandy2 = null;

		// A booster used before the player's first swap starts play from here.
		if (!mFirstMove) {
			PlayStartAtFirstMove(iscontinue);
		}
		if (mBoosterEffectEndCallback != null) {
			mBoosterEffectEndCallback();
		}
	}
	
	/// <summary>
	/// On entry it shows the message bar and resets the try counter. Each frame it makes one
	/// Shuffle attempt until one succeeds or the count passes SHUFFLE_TRY_MAXCOUNT. Then it waits
	/// out the animation time and the message bar before returning to mPlayState.
	/// </summary>
	void StateShuffle()
	{
		UpdateAll();
		if (mState.IsChanged()) {
			mMessageBar = Util.CreateGameObject("Message", mRoot).AddComponent<MessageBar>();
			mMessageBar.Init(mShuffleMessage, "130");
			mShuffleFinished = false;
			mShuffleTryCount = 0;
			mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_SHUFFLE );
		}
		
		// Giving up after too many tries is treated like success, so the game does not stay stuck
		// in SHUFFLE.
		if (mShuffleTryCount > Def.SHUFFLE_TRY_MAXCOUNT) {
			// 中止
			mShuffleFinished = true;
		}
		else if (!mShuffleFinished) {
			float time = 0.0f;
			mShuffleTryCount++;
			if (Shuffle(false, out time)) {
				mShuffleFinished = true;
				// The wait is the shuffle's reported time plus 0.5 s. Example: 1.2 s gives 1.7 s.
				mShuffleWaitTime = time + 0.5f;
			}
		}
		
		if (mShuffleFinished) {
			if (mMessageBar != null) {
				if (mMessageBar.IsFinished()) {
					Object.Destroy(mMessageBar.gameObject);
					mMessageBar = null;
				}
			}
			// Input comes back only when both the wait has reached zero and the message bar has
			// been destroyed.
			if (mShuffleWaitTime > 0.0f) {
				mShuffleWaitTime -= Time.deltaTime;
				if (mShuffleWaitTime < 0.0f) {
					mShuffleWaitTime = 0.0f;
				}
			}
			else if (mMessageBar == null) {
				// メッセージバーがいなくなったらもとに戻す
				SetInputEnable(true);
				mState.Change(mPlayState);
			}
		}
	}
	
	/// <summary>
	/// Holds while the top screen asks for an item-box wait, keeping the board updating. It then
	/// starts the combo effect hook and returns to BEFOREPLAY with input and timer on.
	/// </summary>
	void StateMpGetItemWait()
	{
		UpdateAll();
		
		if( mGameStateMultiPuzzle.mMPTopScreen.CheckItemBoxWaitReq() )
		{
			//まだ待つ.
			return;
		}

		CallOnComboEffectStart();
		
		SetInputEnable(true);
		SetTimerEnable(true);
		mState.Change(STATE.BEFOREPLAY );
	}	
	
	/// <summary>
	/// Waits for the combo message that ComboFinished stored in mAnimationEffect, then frees it and
	/// returns to BEFOREPLAY with input and timer on again.
	/// </summary>
	void StateEffect()
	{
		UpdateAll();
		if (mAnimationEffect.IsPlaying()) {
			return;
		}
		
		CallOnComboEffectStart();
		
		Object.Destroy(mAnimationEffect.gameObject);
		mAnimationEffect = null;
		
		SetInputEnable(true);
		SetTimerEnable(true);
		mState.Change(STATE.BEFOREPLAY );
	}

	/// <summary>
	/// Runs the cascade after a crush. It disables input as soon as a stage end is detected, then
	/// waits for all movement to stop. A settled board either shows a combo message through EFFECT
	/// or goes back to BEFOREPLAY.
	/// </summary>
	void StateChain()
	{

		// 動作検知ok
		ResetIdleTimer();
		UpdateAll();
		if (StageFinishCheck())
		{
			SetInputEnable(false);
		}
		if (IsMoveFinishAll(false)) {

			// During a tutorial the combo is discarded without any message and input stays off for
			// the tutorial to control.
			if( mGame.mTutorial.IsTutorialPlaying() )
			{
				mCombo = 0;
				SetInputEnable(false);
				mState.Change(STATE.BEFOREPLAY );
				return;
			}

			// ComboFinished also zeroes mCombo, and it returns true only when it created a message
			// to wait on.
			if (ComboFinished()) {
				
				CallOnComboEffectStart();
				
				SetInputEnable(false);
				SetTimerEnable(false);
				// エフェクト表示
				mState.Change(STATE.EFFECT);
			}
			else {
				mState.Change(STATE.BEFOREPLAY);
			}
		}
	}

	/// <summary>
	/// Main input state. On entry it clears the crush flags that StateBeforePlay reads. A pending
	/// shuffle request or an item-box wait takes the machine out of PLAY.
	/// </summary>
	void StatePlay()
	{
		if (mState.IsChanged()) {
			mWaterCrushed = false;
			mCandyCrushed = false;
		}
		
		if (mShuffleRequest) {
			// シャッフル中のユーザー入力を禁止する
			SetInputEnable(false);
			mShuffleMessage = Localization.Get("Message_Shuffle");
			mState.Change(STATE.SHUFFLE);
		}
		
		// 動作検知ok
		UpdateIdleTimer();

		UpdateAll();
		if (StageFinishCheck())
		{
			SetInputEnable(false);
		}
		// An item-box wait from the top screen blocks input and parks the board in MP_GETITEMWAIT.
		if( mGameStateMultiPuzzle.mMPTopScreen.CheckItemBoxWaitReq() )
		{
			SetInputEnable( false );
			mState.Change(STATE.MP_GETITEMWAIT);
		}
	}

	protected override void StateBeforePlay()
	{
		// Turn-end effects such as water, timer countdown and gun rotation run once per entry, and
		// only after a real move crushed something.
		if (mState.IsChanged()) {
			if ( mCandyCrushed && !mIsUseBooster ) {
				BeforePlayWaterMultiple();

				// 減らす
				BeforePlayTimerCountDown();

				//砲台を結ぶ
				BeforePlayGunRotate();
			}
		}
		
		//念のため戻す
		mIsUseBooster = false;
		
		// When the board is still, it checks whether a tutorial should start this turn and returns
		// to mPlayState either way.
		if (IsMoveFinishAll(false)) {
			// ターン開始時にチュートリアルを始める可能性があるかチェック
			Def.TUTORIAL_INDEX tutorial = BeforePlayTutorialStartCheck();
			if (tutorial == Def.TUTORIAL_INDEX.NONE) {
				UpdateAppealList();
				mState.Change(mPlayState);
			}
			else {
				TutorialStart(tutorial);
				mState.Change(mPlayState);
			}
		}
		// While a stage end is detected, input is disabled and the board gets no UpdateAll this
		// frame.
		if (StageFinishCheck())
		{
			SetInputEnable(false);
		}
		else
		{
			UpdateAll();
		}


		// An item-box wait overrides the return to play set above.
		if( mGameStateMultiPuzzle.mMPTopScreen.CheckItemBoxWaitReq() )
		{
			SetInputEnable( false );
			mState.Change(STATE.MP_GETITEMWAIT);
		}
	}
	
	
	
	/// <summary>
	/// After the pre-game booster animation ends, it waits 1.5 s. If another pre-game booster flag
	/// is still set, it loops back through INIT and INITIALPLAY to apply it. Example: boosters 0
	/// and 2 chosen gives two passes, then BEFOREPLAY. Each pass through INIT also reruns
	/// InitStageCompletePer.
	/// </summary>
	void StateBeforeBoosteWait()
	{
		// 演出
		UpdateAll();
		if ((mBeforeBoosterEffect != null) && !mBeforeBoosterEffect._sprite.IsPlaying()) {
			// 終わったらすぐに消す
			Object.Destroy(mBeforeBoosterEffect.gameObject);
			mBeforeBoosterEffect = null;
			
			// 終わったら少し待ってからゲーム開始
			mBoosterWaitTime = 1.5f;
		}
		if (mBoosterWaitTime > 0.0f) {
			mBoosterWaitTime -= Time.deltaTime;
			if (mBoosterWaitTime <= 0.0f) {
				if (mUseBooster0 || mUseBooster1 || mUseBooster2) {
					// もう一度初手の状態へ
					mState.Change(STATE.INIT);
				} else {
					mState.Change(STATE.BEFOREPLAY);
					SetInputEnable(true);
				}
			}
		}
	}
	
	/// <summary>
	/// First turn. Once the board is still, it applies at most one selected pre-game booster per
	/// pass, checking 0, then 1, then 2, and clears its flag. It then shows the booster effect and
	/// waits, or starts play, through a tutorial if one is due.
	/// </summary>
	void StateInitPlay()
	{
		if (mState.IsChanged()) {
			SetInputEnable(false);
			
			mWaterCrushed = false;
			mCandyCrushed = false;
		}
		
		if (IsMoveFinishAll(false)) {
			mPlayState = STATE.PLAY;
			mCombo = 0;
			UpdateAppealList();
			
			PuzzleTile[] tiles;
			
			bool findflag = false;
			Def.BOOSTER_KIND boosterkind = Def.BOOSTER_KIND.WAVE;
			// Booster 0 turns up to two eligible candies into wave forms.
			if (mUseBooster0) {
				// 通常のアイテムタイルをランダムに2つ特殊アイテムタイルに
				tiles = GetRushTiles(2);
				for (int i = 0, icnt = tiles.Length; i < icnt; i++) {
					PuzzleTile tile = tiles[i];
					RemoveCandy(tile, true);
					// Random.Range with ints excludes the upper bound, so values 0 to 49 of 0 to
					// 99 give WAVE_H: an even split.
					if (Random.Range(0,100) < 50) {
						tile.changeForm(Def.TILE_KIND.NONE, Def.TILE_FORM.WAVE_H);
					}
					else {
						tile.changeForm(Def.TILE_KIND.NONE, Def.TILE_FORM.WAVE_V);
					}
				}
				boosterkind = Def.BOOSTER_KIND.WAVE;
				findflag = true;
				mUseBooster0 = false;
				mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_BOOSTER0, -1 );
			}
			else if (mUseBooster1) {
				// 通常のアイテムタイルをランダムに2つ特殊アイテムタイルに
				tiles = GetRushTiles(2);
				for (int i = 0, icnt = tiles.Length; i < icnt; i++) {
					PuzzleTile tile = tiles[i];
					RemoveCandy(tile, true);
					tile.changeForm(Def.TILE_KIND.NONE, Def.TILE_FORM.BOMB);
				}
				boosterkind = Def.BOOSTER_KIND.BOMB;
				findflag = true;
				mUseBooster1 = false;
				mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_BOOSTER1, -1 );
			}
			else if (mUseBooster2) {
				// 通常のアイテムタイルから1つレインボーキャンディーにする
				tiles = GetRushTiles(1);
				for (int i = 0, icnt = tiles.Length; i < icnt; i++) {
					PuzzleTile tile = tiles[i];
					RemoveCandy(tile, true);
					tile.changeForm(Def.TILE_KIND.SPECIAL, Def.TILE_FORM.RAINBOW);
				}
				boosterkind = Def.BOOSTER_KIND.RAINBOW;
				findflag = true;
				mUseBooster2 = false;
				mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_BOOSTER2, -1 );
			}
			
			// Any booster applied goes through BEFOREBOOSTERWAIT; otherwise input turns on here
			// unless a tutorial takes over.
			if (findflag) {
				mBeforeBoosterEffect = Util.CreateGameObject("BoosterEffect", mPuzzleAnchorTop).AddComponent<BeforePlayBoosterEffect>();
				mBeforeBoosterEffect.transform.localPosition = new Vector3(0, -720, -5);
				mBeforeBoosterEffect.mBoosterKind = boosterkind;
				mState.Change(STATE.BEFOREBOOSTERWAIT);
			}
			else {
				Def.TUTORIAL_INDEX tutorial = TutorialStartCheck();
				if (tutorial == Def.TUTORIAL_INDEX.NONE) {
					mState.Change(STATE.PLAY);
					SetInputEnable(true);
				}
				else {
					TutorialStart(tutorial);
					mState.Change(STATE.PLAY);
				}
			}
		}
		
		if (mShuffleRequest) {
			// シャッフル中のユーザー入力を禁止する
			SetInputEnable(false);
			mShuffleMessage = Localization.Get("Message_Shuffle");
			mState.Change(STATE.SHUFFLE);
		}
		
		// 動作検知ok
		UpdateIdleTimer();
		UpdateAll();
		if (StageFinishCheck())
		{
			SetInputEnable(false);
		}
	}
	
	/// <summary>
	/// Entry point of each round, reached from SetPlayStart and from StateBeforeBoosteWait. It
	/// recomputes the progress target before the first frame where Update can send progress.
	/// </summary>
	void StateInit()
	{
		UpdateAll();
		
		InitStageCompletePer();
		
		// タイルエフェクトの更新
		TileEffectUpdate();
		
		// 初手から始める場合は初手の状態を経由.
		mPlayState = STATE.INITIALPLAY;
		mState.Change(STATE.INITIALPLAY);
	}
	
	/// <summary>
	/// Converts the stage goal into a weighted distance. Scores count as is, collected items as 400
	/// each, tiles as 250 each, pairs as 200 each, grown-up counts times 3 at 400 each, and any
	/// other condition as 3000. Example: COLLECT with ingredients 2 and 3 gives 5 times 400, which
	/// is 2000.
	/// </summary>
	public float GetGoalFDistance()
	{
		switch( mWinCondition ) {
		case Def.STAGE_WIN_CONDITION.SCORE:
			return mGame.mCurrentStage.BronzeScore;
			
		case Def.STAGE_WIN_CONDITION.COLLECT:
			return ( mGame.mCurrentStage.Ingredient0 + mGame.mCurrentStage.Ingredient1 + 
			        mGame.mCurrentStage.Ingredient2 + mGame.mCurrentStage.Ingredient3 ) * 400.0f;
			
		case Def.STAGE_WIN_CONDITION.EATEN:
			return ( mGame.mCurrentStage.Color0 + mGame.mCurrentStage.Color1 + mGame.mCurrentStage.Color2 +
			        mGame.mCurrentStage.Color3 + mGame.mCurrentStage.Color4 + mGame.mCurrentStage.Color5 +
			        mGame.mCurrentStage.Color6 ) * 400.0f;
			
		case Def.STAGE_WIN_CONDITION.CLEAN:
			return GetPaperTiles().Length * 250.0f;
			
		case Def.STAGE_WIN_CONDITION.ALL_CLEAN:
			return GetColorTiles().Length * 250.0f;
			
		case Def.STAGE_WIN_CONDITION.SPECIAL_EATEN:
			return ( mGame.mCurrentStage.Wave + mGame.mCurrentStage.Bomb + mGame.mCurrentStage.Rainbow +
			        mGame.mCurrentStage.WaveWave + mGame.mCurrentStage.BombBomb + mGame.mCurrentStage.RainbowRainbow +
			        mGame.mCurrentStage.WaveBomb + mGame.mCurrentStage.BombRainbow + mGame.mCurrentStage.WaveRainbow ) * 400.0f;
			
		case Def.STAGE_WIN_CONDITION.PAIR:
			return mGame.mCurrentStage.Pair0 * 200.0f;
			
		case Def.STAGE_WIN_CONDITION.GROWNUP:
			//チェリー3D モデルの差し替えのため、一時的に取得枚数変更.
			return (mGame.mCurrentStage.RedGrownUp + mGame.mCurrentStage.BlueGrownUp +
			             mGame.mCurrentStage.YellowGrownUp + mGame.mCurrentStage.OrangeGrownUp) * 3 * 400.0f;
			
		case Def.STAGE_WIN_CONDITION.FINDBUS:
			return ( mGame.mCurrentStage.FindStencil0 + mGame.mCurrentStage.FindStencil1 +
			        mGame.mCurrentStage.FindStencil2 + mGame.mCurrentStage.FindStencil3 ) * 400.0f;
		}
		return 3000;
	}
	
	//ステージクリア進度を初期化.
	public void InitStageCompletePer()
	{
		// Starting a round also restarts the request id cycle used by StateMpGameSetConnectWait.
		responceCounter = 0;
		// Same sums as GetGoalFDistance without the weights. CLEAN and ALL_CLEAN count the tiles
		// on the board at this moment, so this must run before any are cleared. Conditions not
		// listed leave the previous target in place.
		switch( mWinCondition ) {
		case Def.STAGE_WIN_CONDITION.SCORE:
			mCompleteTarget = mGame.mCurrentStage.BronzeScore;
			break;
			
		case Def.STAGE_WIN_CONDITION.COLLECT:
			mCompleteTarget =
				( mGame.mCurrentStage.Ingredient0 + mGame.mCurrentStage.Ingredient1 +
				 mGame.mCurrentStage.Ingredient2 + mGame.mCurrentStage.Ingredient3 );
			break;
			
		case Def.STAGE_WIN_CONDITION.EATEN:
			mCompleteTarget =
				( mGame.mCurrentStage.Color0 + mGame.mCurrentStage.Color1 + mGame.mCurrentStage.Color2 +
				 mGame.mCurrentStage.Color3 + mGame.mCurrentStage.Color4 + mGame.mCurrentStage.Color5 +
				 mGame.mCurrentStage.Color6 );
			break;
			
		case Def.STAGE_WIN_CONDITION.CLEAN:
			mCompleteTarget = GetPaperTiles().Length;
			break;
			
		case Def.STAGE_WIN_CONDITION.ALL_CLEAN:
			mCompleteTarget = GetColorTiles().Length;
			break;
			
		case Def.STAGE_WIN_CONDITION.SPECIAL_EATEN:
			mCompleteTarget =
				( mGame.mCurrentStage.Wave + mGame.mCurrentStage.Bomb + mGame.mCurrentStage.Rainbow +
				 mGame.mCurrentStage.WaveWave + mGame.mCurrentStage.BombBomb + mGame.mCurrentStage.RainbowRainbow +
				 mGame.mCurrentStage.WaveBomb + mGame.mCurrentStage.BombRainbow + mGame.mCurrentStage.WaveRainbow );
			break;
			
		case Def.STAGE_WIN_CONDITION.PAIR:
			mCompleteTarget = mGame.mCurrentStage.Pair0;
			break;
			
		case Def.STAGE_WIN_CONDITION.GROWNUP:
			//チェリー3D モデルの差し替えのため、一時的に取得枚数変更.
			mCompleteTarget =
				( mGame.mCurrentStage.RedGrownUp + mGame.mCurrentStage.BlueGrownUp +
				             mGame.mCurrentStage.YellowGrownUp + mGame.mCurrentStage.OrangeGrownUp
				 )*3;
			break;
			
		case Def.STAGE_WIN_CONDITION.FINDBUS:
			mCompleteTarget =
				( mGame.mCurrentStage.FindStencil0 + mGame.mCurrentStage.FindStencil1 +
				 mGame.mCurrentStage.FindStencil2 + mGame.mCurrentStage.FindStencil3
				);
			break;
		}
	}
	
	
	/// <summary>
	/// Returns progress toward the win condition as a fraction. Each kind the stage asks for is
	/// counted, capped at its own target, summed and divided by mCompleteTarget; kinds with target
	/// zero are skipped. Unknown conditions return 0.
	/// </summary>
	public float GetStageCompletePer()
	{

		
		
		float comp_current = 0;
		switch( mWinCondition ) {
		case Def.STAGE_WIN_CONDITION.SCORE:
			// AddScore caps mScore at BronzeScore, the same value as the target, so this stays at
			// or below 1.
			return (float)mScore / mCompleteTarget;
			
		case Def.STAGE_WIN_CONDITION.COLLECT:
			// Capping each kind stops surplus of one kind from counting toward another. Example:
			// Color0=10 and Color1=5 with counts 12 and 3 gives min(12,10)+3 = 13, and 13/15 is
			// about 0.87.
			if( mGame.mCurrentStage.Ingredient0 > 0 )
			{
				int comp = GetExitCount( Def.TILE_KIND.INGREDIENT0 );
				if( comp > mGame.mCurrentStage.Ingredient0 ) comp = mGame.mCurrentStage.Ingredient0;
				comp_current += comp;
			}
			if( mGame.mCurrentStage.Ingredient1 > 0 )
			{
				int comp = GetExitCount( Def.TILE_KIND.INGREDIENT1 );
				if( comp > mGame.mCurrentStage.Ingredient1 ) comp = mGame.mCurrentStage.Ingredient1;
				comp_current += comp;
			}
			if( mGame.mCurrentStage.Ingredient2 > 0 )
			{
				int comp = GetExitCount( Def.TILE_KIND.INGREDIENT2 );
				if( comp > mGame.mCurrentStage.Ingredient2 ) comp = mGame.mCurrentStage.Ingredient2;
				comp_current += comp;
			}
			if( mGame.mCurrentStage.Ingredient3 > 0 )
			{
				int comp = GetExitCount( Def.TILE_KIND.INGREDIENT3 );
				if( comp > mGame.mCurrentStage.Ingredient3 ) comp = mGame.mCurrentStage.Ingredient3;
				comp_current += comp;
			}
			return comp_current/mCompleteTarget;
			
		case Def.STAGE_WIN_CONDITION.EATEN:
			if( mGame.mCurrentStage.Color0 > 0 )
			{
				int comp = GetExitCount( Def.TILE_KIND.COLOR0 );
				if( comp > mGame.mCurrentStage.Color0 ) comp = mGame.mCurrentStage.Color0;
				comp_current += comp;
			}
			if( mGame.mCurrentStage.Color1 > 0 )
			{
				int comp = GetExitCount( Def.TILE_KIND.COLOR1 );
				if( comp > mGame.mCurrentStage.Color1 ) comp = mGame.mCurrentStage.Color1;
				comp_current += comp;
			}
			if( mGame.mCurrentStage.Color2 > 0 )
			{
				int comp = GetExitCount( Def.TILE_KIND.COLOR2 );
				if( comp > mGame.mCurrentStage.Color2 ) comp = mGame.mCurrentStage.Color2;
				comp_current += comp;
			}
			if( mGame.mCurrentStage.Color3 > 0 )
			{
				int comp = GetExitCount( Def.TILE_KIND.COLOR3 );
				if( comp > mGame.mCurrentStage.Color3 ) comp = mGame.mCurrentStage.Color3;
				comp_current += comp;
			}
			if( mGame.mCurrentStage.Color4 > 0 )
			{
				int comp = GetExitCount( Def.TILE_KIND.COLOR4 );
				if( comp > mGame.mCurrentStage.Color4 ) comp = mGame.mCurrentStage.Color4;
				comp_current += comp;
			}
			if( mGame.mCurrentStage.Color5 > 0 )
			{
				int comp = GetExitCount( Def.TILE_KIND.COLOR5 );
				if( comp > mGame.mCurrentStage.Color5 ) comp = mGame.mCurrentStage.Color5;
				comp_current += comp;
			}
			if( mGame.mCurrentStage.Color6 > 0 )
			{
				int comp = GetExitCount( Def.TILE_KIND.COLOR6 );
				if( comp > mGame.mCurrentStage.Color6 ) comp = mGame.mCurrentStage.Color6;
				comp_current += comp;
			}
			return comp_current/mCompleteTarget;
			
		case Def.STAGE_WIN_CONDITION.CLEAN:
			// Clearing progress is the share of the tiles counted at INIT that are now gone.
			// Example: 20 at start and 5 left gives 0.75.
			return ((float)mCompleteTarget - GetPaperTiles().Length)/mCompleteTarget;
			
		case Def.STAGE_WIN_CONDITION.ALL_CLEAN:
			return ((float)mCompleteTarget - GetColorTiles().Length)/mCompleteTarget;
			
		case Def.STAGE_WIN_CONDITION.SPECIAL_EATEN:
			
			
			if( mGame.mCurrentStage.Wave > 0 )
			{
				int comp = GetExitSpecialCandyCount( Def.EAT_SPECIALCANDY.WAVE );
				if( comp > mGame.mCurrentStage.Wave ) comp = mGame.mCurrentStage.Wave;
				comp_current += comp;
			}
			if( mGame.mCurrentStage.Bomb > 0 )
			{
				int comp = GetExitSpecialCandyCount( Def.EAT_SPECIALCANDY.BOMB );
				if( comp > mGame.mCurrentStage.Bomb ) comp = mGame.mCurrentStage.Bomb;
				comp_current += comp;
			}
			if( mGame.mCurrentStage.Rainbow > 0 )
			{
				int comp = GetExitSpecialCandyCount( Def.EAT_SPECIALCANDY.RAINBOW );
				if( comp > mGame.mCurrentStage.Rainbow ) comp = mGame.mCurrentStage.Rainbow;
				comp_current += comp;
			}
			if( mGame.mCurrentStage.WaveWave > 0 )
			{
				int comp = GetExitSpecialCandyCount( Def.EAT_SPECIALCANDY.WAVEWAVE );
				if( comp > mGame.mCurrentStage.WaveWave ) comp = mGame.mCurrentStage.WaveWave;
				comp_current += comp;
			}
			if( mGame.mCurrentStage.BombBomb > 0 )
			{
				int comp = GetExitSpecialCandyCount( Def.EAT_SPECIALCANDY.BOMBBOMB );
				if( comp > mGame.mCurrentStage.BombBomb ) comp = mGame.mCurrentStage.BombBomb;
				comp_current += comp;
			}
			if( mGame.mCurrentStage.RainbowRainbow > 0 )
			{
				int comp = GetExitSpecialCandyCount( Def.EAT_SPECIALCANDY.RAINBOWRAINBOW );
				if( comp > mGame.mCurrentStage.RainbowRainbow ) comp = mGame.mCurrentStage.RainbowRainbow;
				comp_current += comp;
			}
			if( mGame.mCurrentStage.WaveBomb > 0 )
			{
				int comp = GetExitSpecialCandyCount( Def.EAT_SPECIALCANDY.WAVEBOMB );
				if( comp > mGame.mCurrentStage.WaveBomb ) comp = mGame.mCurrentStage.WaveBomb;
				comp_current += comp;
			}
			if( mGame.mCurrentStage.BombRainbow > 0 )
			{
				int comp = GetExitSpecialCandyCount( Def.EAT_SPECIALCANDY.BOMBRAINBOW );
				if( comp > mGame.mCurrentStage.BombRainbow ) comp = mGame.mCurrentStage.BombRainbow;
				comp_current += comp;
			}
			if( mGame.mCurrentStage.WaveRainbow > 0 )
			{
				int comp = GetExitSpecialCandyCount( Def.EAT_SPECIALCANDY.WAVERAINBOW );
				if( comp > mGame.mCurrentStage.WaveRainbow ) comp = mGame.mCurrentStage.WaveRainbow;
				comp_current += comp;
			}
			return comp_current/mCompleteTarget;
			
		case Def.STAGE_WIN_CONDITION.PAIR:
			// Pairs are not capped, unlike the other kinds.
			return GetExitCount( Def.TILE_KIND.PAIR0 ) / (float)mCompleteTarget;
			
		case Def.STAGE_WIN_CONDITION.GROWNUP:
			if( mGame.mCurrentStage.RedGrownUp > 0 )
			{
				// Each colour has three growth kinds, each capped at the colour's target, which
				// matches the target of colour sum times 3. Example: Red=2 with counts 2, 2 and 1
				// gives 5 of 6.
				int comp = GetCakeExitCount( Def.TILE_KIND.GROWN_UP_RED1 );
				if( comp > mGame.mCurrentStage.RedGrownUp ) comp = mGame.mCurrentStage.RedGrownUp;
				comp_current += comp;
				comp = GetCakeExitCount( Def.TILE_KIND.GROWN_UP_RED2 );
				if( comp > mGame.mCurrentStage.RedGrownUp ) comp = mGame.mCurrentStage.RedGrownUp;
				comp_current += comp;
				comp = GetCakeExitCount( Def.TILE_KIND.GROWN_UP_RED3 );
				if( comp > mGame.mCurrentStage.RedGrownUp ) comp = mGame.mCurrentStage.RedGrownUp;
				comp_current += comp;
			}
			if( mGame.mCurrentStage.BlueGrownUp > 0 )
			{
				int comp = GetCakeExitCount( Def.TILE_KIND.GROWN_UP_BLUE1 );
				if( comp > mGame.mCurrentStage.BlueGrownUp ) comp = mGame.mCurrentStage.BlueGrownUp;
				comp_current += comp;
				comp = GetCakeExitCount( Def.TILE_KIND.GROWN_UP_BLUE2 );
				if( comp > mGame.mCurrentStage.BlueGrownUp ) comp = mGame.mCurrentStage.BlueGrownUp;
				comp_current += comp;
				comp = GetCakeExitCount( Def.TILE_KIND.GROWN_UP_BLUE3 );
				if( comp > mGame.mCurrentStage.BlueGrownUp ) comp = mGame.mCurrentStage.BlueGrownUp;
				comp_current += comp;
			}
			if( mGame.mCurrentStage.YellowGrownUp > 0 )
			{
				int comp = GetCakeExitCount( Def.TILE_KIND.GROWN_UP_YELLOW1 );
				if( comp > mGame.mCurrentStage.YellowGrownUp ) comp = mGame.mCurrentStage.YellowGrownUp;
				comp_current += comp;
				comp = GetCakeExitCount( Def.TILE_KIND.GROWN_UP_YELLOW2 );
				if( comp > mGame.mCurrentStage.YellowGrownUp ) comp = mGame.mCurrentStage.YellowGrownUp;
				comp_current += comp;
				comp = GetCakeExitCount( Def.TILE_KIND.GROWN_UP_YELLOW3 );
				if( comp > mGame.mCurrentStage.YellowGrownUp ) comp = mGame.mCurrentStage.YellowGrownUp;
				comp_current += comp;
			}
			if( mGame.mCurrentStage.OrangeGrownUp > 0 )
			{
				int comp = GetCakeExitCount( Def.TILE_KIND.GROWN_UP_ORANGE1 );
				if( comp > mGame.mCurrentStage.OrangeGrownUp ) comp = mGame.mCurrentStage.OrangeGrownUp;
				comp_current += comp;
				comp = GetCakeExitCount( Def.TILE_KIND.GROWN_UP_ORANGE2 );
				if( comp > mGame.mCurrentStage.OrangeGrownUp ) comp = mGame.mCurrentStage.OrangeGrownUp;
				comp_current += comp;
				comp = GetCakeExitCount( Def.TILE_KIND.GROWN_UP_ORANGE3 );
				if( comp > mGame.mCurrentStage.OrangeGrownUp ) comp = mGame.mCurrentStage.OrangeGrownUp;
				comp_current += comp;
			}
			return (float)comp_current/(float)mCompleteTarget;
			
		case Def.STAGE_WIN_CONDITION.FINDBUS:
			if( mGame.mCurrentStage.FindStencil0 > 0 )
			{
				int comp = GetExitCount( Def.TILE_KIND.FIND0 );
				if( comp > mGame.mCurrentStage.FindStencil0 ) comp = mGame.mCurrentStage.FindStencil0;
				comp_current += comp;
			}
			if( mGame.mCurrentStage.FindStencil1 > 0 )
			{
				int comp = GetExitCount( Def.TILE_KIND.FIND1 );
				if( comp > mGame.mCurrentStage.FindStencil1 ) comp = mGame.mCurrentStage.FindStencil1;
				comp_current += comp;
			}
			if( mGame.mCurrentStage.FindStencil2 > 0 )
			{
				int comp = GetExitCount( Def.TILE_KIND.FIND2 );
				if( comp > mGame.mCurrentStage.FindStencil2 ) comp = mGame.mCurrentStage.FindStencil2;
				comp_current += comp;
			}
			if( mGame.mCurrentStage.FindStencil3 > 0 )
			{
				int comp = GetExitCount( Def.TILE_KIND.FIND3 );
				if( comp > mGame.mCurrentStage.FindStencil3 ) comp = mGame.mCurrentStage.FindStencil3;
				comp_current += comp;
			}
			return (float)comp_current/(float)mCompleteTarget;
		}
		return 0.0f;
	}
	
	/// <summary>
	/// Checks three ways to end the round, in this order: time running out under a TIME lose
	/// condition, this player's mini-map progress reaching 1, and an end flag from any player. Each
	/// one stops input and timer, moves to MP_GAMESET_CONNECTWAIT and returns true. The
	/// connect-wait states do not call this method, so a detected end leads into the wait.
	/// </summary>
	protected override bool StageFinishCheck()
	{
		bool LoseFlag = false;
		switch( mLoseCondition ) {
		// Only the TIME lose condition can end the round here; other lose conditions never set
		// LoseFlag.
		case Def.STAGE_LOSE_CONDITION.TIME: 
			LoseFlag = ( mTime <= 0 );
			break;
		}
		if (LoseFlag) {
			
			mGame.Sound.StopMusic(0, 0.5f);
			mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_BOOSTER6_3 );
			
			JALTAROLog.W("StageFinishCheck 2");
			
			// Time-up is recorded as TIMEUP and later sent by StateMpGameSet if no end flag exists
			// yet.
			mGameEndKind = GAMEENDKIND.TIMEUP;
			SetInputEnable(false);
			SetTimerEnable(false);
			mState.Change(STATE.MP_GAMESET_CONNECTWAIT);

			return true;
		}
		else {
			//MTPの画面で、プレイヤー達の競り合いで、自分が1位になったとき.
			if( mGameStateMultiPuzzle.mMPTopScreen.GetMiniMapPer( mGameStateMultiPuzzle.mMyIndex ) >= 1.0f )
			{
				// This player's marker reached the goal first: the result action plays for its own
				// index and mGameEndKind stays GOAL_ME.
				mGame.Sound.StopMusic(0, 0.5f);
				mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_MP_GOAL );
				
				JALTAROLog.W("StageFinishCheck 0");
				
				mGameStateMultiPuzzle.mMPTopScreen.CharactersResultAction(mGameStateMultiPuzzle.mMyIndex);
				
				mGameEndKind = GAMEENDKIND.GOAL_ME;
				SetInputEnable(false);
				SetTimerEnable(false);
				mState.Change(STATE.MP_GAMESET_CONNECTWAIT);
				return true;
			}
			else
			if (mGameStateMultiPuzzle.mGameEndFlag != -1)
			{
				
				// Another player's end flag arrived while this client had not finished on its own.
				mGame.Sound.StopMusic(0, 0.5f);
				
				JALTAROLog.W("StageFinishCheck 1");
				
				// Only the default GOAL_ME becomes GOAL_OTHER; a TIMEUP already recorded is kept.
				if (mGameEndKind == GAMEENDKIND.GOAL_ME) {
					mGameEndKind = GAMEENDKIND.GOAL_OTHER;
					mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_MP_GOAL );
				}
				
				
				mGameStateMultiPuzzle.mMPTopScreen.CharactersResultAction(mGameStateMultiPuzzle.mGameEndFlag);
				
				SetInputEnable(false);
				SetTimerEnable(false);
				mState.Change(STATE.MP_GAMESET_CONNECTWAIT);
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// A win here means the round has an end flag from any player, whichever player set it.
	/// </summary>
	protected override bool CheckWin()
	{
		if (mGameStateMultiPuzzle.mGameEndFlag != -1)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Win-effect handshake. Players not connected never pass it. The master passes once
	/// WIN_EFFECT_END is already set, or once its reply count reaches the number of live players.
	/// At that point it resets the counts locally and remotely and broadcasts WIN_EFFECT_END. Other
	/// clients only wait for that broadcast. Example: with 3 live players, the third reply releases
	/// everyone.
	/// </summary>
	protected override bool CheckMPAllPlayerWinEffectEnd()
	{
		if( !NetworkManager.IsConnected )
		{
			return(false);
		}

		// マスタークライアントかどうか.
		if( NetworkManager.instance.isMasterClient )
		{
			// マスタークライアントだったら完了数を確認.
			if(GameMain.mR_MultiBF.nwstate == R_MultiBF.NWSTATE.WIN_EFFECT_END)
			{
				return(true);
			}
			if(GameMain.mR_MultiBF.replyCount >= NetworkManager.instance.GetLivePlayerCount())
			{
				GameMain.mR_MultiBF.ResetReplyCount();
				GameMain.mR_MultiBF.SendRPC_ResetReplyCount();
				GameMain.mR_MultiBF.SendRPC_SendState(R_MultiBF.NWSTATE.WIN_EFFECT_END);
				return(true);
			}
		}
		else
		{
			// ホストじゃなかったら.
			if(GameMain.mR_MultiBF.nwstate == R_MultiBF.NWSTATE.WIN_EFFECT_END)
			{
				return(true);
			}
		}
		return(false);
	}
	
	/// <summary>
	/// Sends this client's reply toward the master's count; StateClearBonusEnd's latch sends it
	/// once per entry.
	/// </summary>
	protected override void ReadyMPAllPlayerWinEffectEnd()
	{
		// 完了RPCを投げる.
		GameMain.mR_MultiBF.SendRPC_Reply();
	}
	
	/// <summary>
	/// The master decides loss when no-move reports reach the live player count; other clients
	/// follow the lose flag received over the network.
	/// </summary>
	protected override bool CheckLose()
	{
		// マスターの場合.もしくはシングルプレイの場合.
		if (NetworkManager.instance.isMasterClient)
		{
			// 2 人以上はすべてのプレイヤーから受け取る.
			if (mGameStateMultiPuzzle.mNoMovesCounter >= NetworkManager.instance.GetLivePlayerCount())
			{
				return true;
			}
		}
		else {
			if (mGameStateMultiPuzzle.mStageLoseFlag)
			{
				return true;
			}
		}
		return false;
	}
	
	protected override void SendLose_RPC()
	{
		// MasterはmStageLoseFlagを手元で処理しているので
		// 自分のみ送信.
		GameMain.mR_MultiBF.SendRPC_SetStageLoseFlag(mGameStateMultiPuzzle.mMyIndex, true);
	}
	
	/// <summary>
	/// Raises the combo, plays its sound at an index clamped to 11, and updates both the player's
	/// all-time and this stage's maximum. It then fires mComboCallback. seoff suppresses only the
	/// sound.
	/// </summary>
	public override void AddCombo(bool seoff = false)
	{
		mCombo++;

		int n = mCombo;
		// Example: combo 14 still uses entry 11 of comboSeTbl.
		if (n > 11) {
			n = 11;
		}
		if (!seoff) {
			mGame.Sound.PlaySe( comboSeTbl[n] );
		}

		if ( mGame.mPlayer.MaxCombo < mCombo ) {
			mGame.mPlayer.MaxCombo = mCombo;
		}

		//現在のコンボ数と最大コンボ数を取得して、小さいほうの場合に最大コンボ数を更新する
		if (mMaxCombo < mCombo)
		{
			mMaxCombo = mCombo;
		}

		if( mComboCallback != null )
		{
			mComboCallback();
		}
	}
	
	
	/// <summary>
	/// Picks a message by the combo reached: 20+ HAPPINESS, 15+ EXCELLENT, 10+ GOODJOB, 5+ COOL,
	/// each with particles and sound. No message is shown once an end flag exists. The combo always
	/// resets to 0. It returns true only when a message was made, storing its sprite for
	/// StateEffect. Example: 12 gives GOODJOB and true; 4 gives false.
	/// </summary>
	public override bool ComboFinished()
	{
		OneShotAnime message = null;
		// ここでコンボ数に応じたメッセージの設定を行う
		// GOODJOB以上のメッセージ数を数える
		if (mGameStateMultiPuzzle.mGameEndFlag == -1) {
			// Thresholds are checked from the highest down, so each combo gets exactly one
			// message.
			if (mCombo >= 20) {
				// HAPPINESS
				message = Util.CreateOneShotAnime( "Happiness", Res.ANIMATION_INDEX.TEXT_HAPPINESS,
				                                  mPuzzleAnchorTop, new Vector3(0,-720,-5), Vector3.one, 0.0f, 0.0f, false );
				ParticleEmitterControl particle = Util.CreateGameObject("EmitControl", mPuzzleAnchorTop).AddComponent<ParticleEmitterControl>();
				particle.Init( message._sprite, "Particles/HappinessParticle");
				mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_HAPPINESS );
			} else if (mCombo >= 15) {
				// EXELLENT
				message = Util.CreateOneShotAnime( "Excellent", Res.ANIMATION_INDEX.TEXT_EXELLENT,
				                                  mPuzzleAnchorTop, new Vector3(0,-720,-5), Vector3.one, 0.0f, 0.0f, false );
				ParticleEmitterControl particle = Util.CreateGameObject("EmitControl", mPuzzleAnchorTop).AddComponent<ParticleEmitterControl>();
				particle.Init( message._sprite,"Particles/ExcellentParticle");
				mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_EXCELLENT );
			} else if (mCombo >= 10) {
				// GOODJOB
				message = Util.CreateOneShotAnime( "Goodjob", Res.ANIMATION_INDEX.TEXT_GOODJOB,
				                                  mPuzzleAnchorTop, new Vector3(0,-720,-5), Vector3.one, 0.0f, 0.0f, false );
				ParticleEmitterControl particle = Util.CreateGameObject("EmitControl", mPuzzleAnchorTop).AddComponent<ParticleEmitterControl>();
				particle.Init( message._sprite, "Particles/GoodjobParticle");
				mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_GOODJOB );
			} else if (mCombo >= 5) {
				// COOL
				message = Util.CreateOneShotAnime( "Cool", Res.ANIMATION_INDEX.TEXT_COOL,
				                                  mPuzzleAnchorTop, new Vector3(0,-720,-5), Vector3.one, 0.0f, 0.0f, false );
				ParticleEmitterControl particle = Util.CreateGameObject("EmitControl", mPuzzleAnchorTop).AddComponent<ParticleEmitterControl>();
				particle.Init( message._sprite,"Particles/CoolParticle");
				mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_COOL );
			}
		}
		mCombo = 0;
		if (message != null) {
			mAnimationEffect = message._sprite;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// True only when the two progress values are exactly equal as floats and the top screen's
	/// speed level is 0. Both clear-bonus states wait on this before finishing.
	/// </summary>
	public override bool IsGameParameterSynced()
	{
		//自分と敵の進捗度合いが同じで、時間の流れる速度が同じならTrue.
		if (mGameStateMultiPuzzle.mMyPer == mGameStateMultiPuzzle.mNowMyPer && mGameStateMultiPuzzle.mMPTopScreen.mSpeedLevel == 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Counts down only in PLAY and must be called every frame from outside. When the countdown
	/// drops below zero, it refills to ACTION_TIME and costs one move, never below 0. Example: 20 s
	/// idle takes one move.
	/// </summary>
	public void UpdateActionTime(){
		if (mState.GetStatus () == STATE.PLAY) {
			
			
			mActionTime -= Time.deltaTime;
			if (mActionTime < 0) {
				
				ResetActionTime ();
				mMoves--;
				if(mMoves<0) {
					mMoves = 0;
				}
				
			}
		}
	}
	public void ResetActionTime(){
		mActionTime = ACTION_TIME;
	}

	/// <summary>
	/// Under the MOVE lose condition a swap costs one move and refills the action timer. Below 5
	/// moves it calls mHurryCallback on every such swap. PlayMoves counts every swap whatever the
	/// lose condition.
	/// </summary>
	protected override void SwapComplete()
	{
		int num = 1;
		if (mLoseCondition == Def.STAGE_LOSE_CONDITION.MOVE) {
			mMoves -= num;
			ResetActionTime ();
			//ラップ防止
			if (mMoves < 0) {
				mMoves = 0;
			}
			
			if( mMoves < 5 && mHurryCallback != null ){ mHurryCallback(); }
		}
		PlayMoves += num;
	}


	/// <summary>
	/// Returns the score unchanged as the distance.
	/// </summary>
	public int CalDistanceFromScore(int _score){
		int distance= _score;

		return distance;
	}

	/// <summary>
	/// Reads the current count through GetExitCount, adds num and stores the sum. The key is
	/// removed only when removeIfZero is set and the sum is below zero; a sum of exactly zero is
	/// kept.
	/// </summary>
	public override int AddExitCount( Def.TILE_KIND kind, int num, bool removeIfZero = false )
	{
		int count = GetExitCount( kind );
		count += num;
		mExitCount[ kind ] = count;
		if( count < 0 && removeIfZero ) mExitCount.Remove( kind );
		return count;
	}


	/// <summary>
	/// Adds to the grown-up count for one kind; a kind seen for the first time starts from 0 via
	/// GetCakeExitCount.
	/// </summary>
	public int AddCakeExitCount( Def.TILE_KIND kind, int num )
	{
		int count = GetCakeExitCount( kind );
		count += num;
		mCakeExitCount[ kind ] = count;
		return count;
	}

	public int GetCakeExitCount( Def.TILE_KIND kind )
	{
		int count = 0;
		// TryGetValue leaves count at 0 for a kind never added.
		mCakeExitCount.TryGetValue( kind, out count );
		return count;
	}





	/// <summary>
	/// Counts a tile only when it reports isGrownUp, under its current kind, which the GROWNUP
	/// progress branch reads per growth kind.
	/// </summary>
	public override void AddCakeGrowthCountMP(PuzzleTile tile){
		if( tile.isGrownUp ){
			Def.TILE_KIND kind = tile.getKind();
			
			AddCakeExitCount(kind, 1);
		}
		
	}



	/// <summary>
	/// Writes the time into the shared game state and mirrors the same value into mR_MultiBF.time.
	/// </summary>
	public override void SetTimeImmediateMP(float time)
	{
		mTime = time;
		GameMain.mR_MultiBF.time = mTime; 
	}




	public override void AddScore( int score )
	{
		// Scores after any end flag are ignored, so progress cannot grow after the round is
		// decided.
		if( mGameStateMultiPuzzle.mGameEndFlag != -1 ) return;

		// Example: BronzeScore 5000, score 4800 plus 500 gives 5000.
		mScore += score;
		// スコアをマックススコアまでに丸める
		if( mScore > mGame.mCurrentStage.BronzeScore ) mScore = mGame.mCurrentStage.BronzeScore;
		if ( mGame.mPlayer.MaxScore < mScore ) {
			mGame.mPlayer.MaxScore = mScore;
		}
	}

	/// <summary>
	/// Starts a round: the timer is enabled and the next Update runs StateInit.
	/// </summary>
	public override void SetPlayStart()
	{
		SetTimerEnable(true);
		mState.Change(STATE.INIT);
	}

	/// <summary>
	/// Collects every normal-form coloured candy at rest in the play area that is not held by a
	/// captor attribute. It shuffles their indexes and returns up to num of them; no candidates
	/// gives an empty array.
	/// </summary>
	public PuzzleTile[] GetRushTiles(int num) {
		List<PuzzleTile> tileList = new List<PuzzleTile>();
		for (int y = mPlayArea.yMin; y < mPlayArea.yMax; y++ ) {
			for (int x = mPlayArea.xMin; x < mPlayArea.xMax; x++) {
				IntVector2 tilePos = new IntVector2(x,y);
				
				PuzzleTile candy = GetCandy(tilePos);
				
				if ( (candy != null) && candy.isNormalForm && candy.isColor &&
				    (candy.GetFallState() == PuzzleTile.TILE_FALL_STATE.STAY) && (candy.GetState() == PuzzleTile.TILE_STATE.STAY) ) {
					//カテゴリーに乗ってない判定
					PuzzleTile attr = GetAttribute(candy.getTilePos());
					if( attr == null || ( attr != null && !attr.isCandyCaptor ) )
					{
						tileList.Add( candy );
					}
				}
			}
		}
		if (tileList.Count > 0) {
			int i;
			
			int[] idx = new int[tileList.Count];
			
			for( i=0;i<idx.Length;i++ ) { idx[i] = i; }
			
			// 150 random index pairs are swapped, and pairs with the same index are skipped. With
			// a single candidate every pair is skipped and that candidate is returned.
			for( i=0;i<150;i++ ) {
				int dat0 = Random.Range(0, idx.Length);
				int dat1 = Random.Range(0, idx.Length);
				if( dat0 == dat1 ) continue;
				int bak = idx[dat0];
				idx[dat0] = idx[dat1];
				idx[dat1] = bak;
			}
			
			// Fewer candidates than requested returns all of them. Example: num 2 with 1 candidate
			// gives one tile.
			int rnum = Mathf.Min(num, idx.Length);
			PuzzleTile[] ret = new PuzzleTile[rnum];
			for( i=0;i < rnum; i++) {
				ret[i] = tileList[idx[i]];
			}
			return ret;
		}
		return new PuzzleTile[0];
	}

	/// <summary>
	/// The request is applied at the start of the next Update, not here.
	/// </summary>
	public void ReconnectingFailWaitRequest()
	{
		mReconnectingFailWaitRequest = true;
	}

	/// <summary>
	/// Tutorial mode spends no life. NetworkManager.instance is checked for null first.
	/// </summary>
	public override void PlayStartHeartBreak() {
		if (NetworkManager.instance != null && NetworkManager.instance.TutorialMode) {
			return;
		}
		
		mGame.mPlayer.SubLifeCountAtPuzzleStart(mGame.mPlayer.LastInfiniteLife);
		
		// Without infinite life and outside the epilogue tutorial, the "Life" and "LifeUseTime"
		// keys are also written to PlayerPrefs.
		if (!mGame.mPlayer.LastInfiniteLife && !mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.EPILOGUE)) {
			PlayerPrefs.SetInt("Life", 1);
			PlayerPrefs.SetString("LifeUseTime", mGame.mPlayer.OldestLifeUseTime.ToString());
		}

	}

}
