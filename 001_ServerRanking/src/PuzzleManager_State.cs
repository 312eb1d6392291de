/*
 * Per-frame handlers for the puzzle's state machine: each runs while mState is in its state, waits
 * on animations or timers, changes tiles, then moves on with mState.Change or mState.Reset. The
 * pre-play chain goes StateInit, then StateInitialPlay, which applies at most one selected booster
 * per pass, then StateBeforeBoosterWait, then EndBeforeBooster, which loops back to INIT while
 * booster flags remain. StateBeforeAnyChance and StateBeforeDoubleChanceWait form the same kind of
 * loop for chance boosters. In-game boosters end in StateBoosterWait, which leads to CHAIN,
 * SHUFFLE or BEFOREPLAY, and StateBeforePlay runs the turn-start gimmicks. The handlers share
 * mAnimationEffect, mTargetCandy, mBeforeBoosterEffect, mBoosterWaitTime and the shuffle flags, so
 * a state must not be entered before the fields it reads have been set.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public partial class PuzzleManager : MonoBehaviour
{
    /// <summary>
    /// Runs every frame until the booster animation stops, then applies the booster in mUsedBooster
    /// to mTargetCandy and, for FORCE_SWAP, mTargetCandy2. mAnimationEffect is used with no null
    /// check, so it must be set before this state is entered.
    /// </summary>
    protected virtual void StateBoosterWait()
    {
        if (mAnimationEffect.IsPlaying())
        {
            return;
        }

        // ブースターエフェクト終了時の設定
        bool bIsWindowsReleaseProcess = true;
        // bChange is passed to PlayStartAtFirstMove, and only ADD_MOVES clears it.
        // bIsWindowsReleaseProcess goes false only while the force-swap animation is still
        // running.
        bool bChange = true;
        switch (mUsedBooster)
        {
            case Def.BOOSTER_KIND.SELECT_ONE:
                {
                    // The single target is crushed, and its tile attribute is crushed only when
                    // BeginCrush reports that the candy was actually crushed.
                    bool crushed = BeginCrush(mTargetCandy, 0.0f, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, Def.TILE_EFFECT_CRUSH_SCORE, 1);
                    if (crushed)
                    {
                        BeginAttributeCrush(mTargetCandy.getTilePos(), 0.0f, true, false);
                    }
                    AddCombo(false);
                    mState.Change(STATE.CHAIN);
                }
                break;
            case Def.BOOSTER_KIND.RANDOM_THREE:
                {
                    // Input stays off during the shuffle. mShuffleMessage must be set before
                    // SHUFFLE is entered, because StateShuffle reads it on its first frame to
                    // build the message bar when no shuffle chance was requested.
                    SetInputEnable(false);
                    mShuffleMessage = Localization.Get("Message_ShuffleBooster");
                    mState.Change(STATE.SHUFFLE);
                }
                break;
            case Def.BOOSTER_KIND.SELECT_LINE:
                {
                    bool crushed = BeginCrush(mTargetCandy, 0.0f, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, Def.TILE_EFFECT_CRUSH_SCORE, 1);
                    if (crushed)
                    {
                        BeginAttributeCrush(mTargetCandy.getTilePos(), 0.0f, true, false);
                    }

                    // Besides the target itself, a horizontal wave is started from the target's
                    // tile position.
                    SpecialWaveH(mTargetCandy.getTilePos().x, mTargetCandy.getTilePos().y, true);

                    mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_WAVE, 2, 1.0f);
                    AddCombo(false);
                    mState.Change(STATE.CHAIN);
                }
                break;
            case Def.BOOSTER_KIND.ADD_MOVES:
                {
                    // No tiles change. The callback runs, and bChange = false is later handed to
                    // PlayStartAtFirstMove.
                    if (mBooster6EffectEndCallback != null)
                    {
                        mBooster6EffectEndCallback();
                    }
                    bChange = false;
                    mState.Change(STATE.BEFOREPLAY);
                }   
                break;
            case Def.BOOSTER_KIND.FORCE_SWAP:
                // The force swap spans several frames. The first frame starts two coroutines, one
                // animating each candy toward the other, and their callbacks write the two
                // finished flags. Every later frame returns early until both flags are true.
                if (mTargetCandy != null && mTargetCandy2 != null)
                {
                    // ブースター７
                    if (!mIsBoosterPlayAnime[(int)Def.BOOSTER_KIND.FORCE_SWAP])
                    {
                        AppealBooster7End();

                        mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_FORCE_SWAP1, -1, 1.0f);
                        StartCoroutine(this.StartBooster7SwapAnime(mTargetCandy2, mTargetCandy, true, (a_finished)=>
                        {
                            mIsFinishedBooster7Coroutine1 = a_finished;
                        }));
                        StartCoroutine(this.StartBooster7SwapAnime(mTargetCandy, mTargetCandy2, false, (a_finished) =>
                        {
                            mIsFinishedBooster7Coroutine2 = a_finished;
                        }));
                        mIsBoosterPlayAnime[(int)Def.BOOSTER_KIND.FORCE_SWAP] = true;
                    }

                    // Once both coroutines have reported, the playing flag is cleared so the swap
                    // is committed in this same frame.
                    if (mIsFinishedBooster7Coroutine1 == true && mIsFinishedBooster7Coroutine2 == true)
                    {
                        mIsBoosterPlayAnime[(int)Def.BOOSTER_KIND.FORCE_SWAP] = false;
                    }

                    if (mIsBoosterPlayAnime[(int)Def.BOOSTER_KIND.FORCE_SWAP])
                    {
                        bIsWindowsReleaseProcess = false;
                        // This return leaves the whole method, so the effect object, the targets
                        // and the end callback are all left as they are until a later frame.
                        return;
                    }

                    // キャンディのスワップ処理
                    IntVector2 pos1 = mTargetCandy.getTilePos();
                    IntVector2 pos2 = mTargetCandy2.getTilePos();
                    
                    // Both candies are taken off the board first, and then each is placed at the
                    // other's old position.
                    RemoveCandy(pos1,true);
                    RemoveCandy(pos2,true);

                    PlaceCandy(pos1, mTargetCandy2);
                    PlaceCandy(pos2, mTargetCandy);

                    // The transforms snap to the grid coordinates of their new tiles, so no offset
                    // left over from the swap animation remains.
                    Vector2 coords = GetDefaultCoords(pos1);
                    mTargetCandy2.transform.localPosition = new Vector3( coords.x, coords.y, mTargetCandy2.transform.localPosition.z );
                    coords = GetDefaultCoords(pos2);
                    mTargetCandy.transform.localPosition = new Vector3( coords.x, coords.y, mTargetCandy.transform.localPosition.z );

                    // The direction for CrushTile depends on the vertical gap. A gap of exactly
                    // one tile height still gives LEFT, and only a gap of more than one row gives
                    // DOWN.
                    Vector3 diff = mTargetCandy.transform.localPosition - mTargetCandy2.transform.localPosition;
                    Def.DIR dir = Def.DIR.LEFT;
                    if ( Mathf.Abs(diff.y) > Def.TILE_HEIGHT )
                    {
                        dir = Def.DIR.DOWN;
                    }

                    // Each new position is checked for a run of three or more. If either matches,
                    // both candies stay put, the matching ones are crushed and CHAIN follows;
                    // otherwise play returns to BEFOREPLAY with no crush.
                    bool isThree1 = IsThreeOrMoreGather(mTargetCandy.getTilePos());
                    bool isThree2 = IsThreeOrMoreGather(mTargetCandy2.getTilePos());

                    if (isThree1 || isThree2)
                    {
                        AddCombo(false);
                        mTargetCandy.stay();
                        mTargetCandy2.stay();

                        if (isThree1)
                        {
                            CrushTile(mTargetCandy, dir);
                        }
                        if (isThree2)
                        {
                            CrushTile(mTargetCandy2, dir);
                        }

                        mState.Change(STATE.CHAIN);
                    }
                    else
                    {
                        mState.Change(STATE.BEFOREPLAY);
                    }
                    AppealEnd();
                }
                else
                {
                    // If either target is missing, nothing is swapped and play goes straight back
                    // to BEFOREPLAY.
                    mState.Change(STATE.BEFOREPLAY);
                }

                // In this case the flag is only true here, because the still-animating path has
                // already returned. So input and the timer come back only after the swap has been
                // committed.
                if (bIsWindowsReleaseProcess)
                {
                    UpdateAppealList();

                    SetInputEnable(true);
                    SetTimerEnable(true);
                }
                // Finishing the swap also completes the BOOSTER_7_8 tutorial if it is the current
                // one, as if it had been tapped.
                if( mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.BOOSTER_7_8 )
                {
                    OnTutorialFinished( Def.TUTORIAL_INDEX.BOOSTER_7_8, TutorialMessageDialog.SELECT_ITEM.TAP );
                }
                break;
            case Def.BOOSTER_KIND.COLOR_CRUSH:
                {
                    // Every candy in the play area whose kind matches the target's is crushed. The
                    // loop covers xMin/yMin inclusive up to xMax/yMax exclusive.
                    IntVector2 center = new IntVector2(mTargetCandy.getTilePos().x,mTargetCandy.getTilePos().y);
                    Vector2 defCoords = GetDefaultCoords(center);
                    Def.TILE_KIND kind = mTargetCandy.getKind();

                    for ( int y = mPlayArea.yMin; y < mPlayArea.yMax; y++)
                    {
                        for ( int x = mPlayArea.xMin; x < mPlayArea.xMax; x++)
                        {
                            PuzzleTile cd = GetCandy(x,y);
                            if ( cd != null && cd.getKind() == kind )
                            {
                                // This is the distance in tiles from the target to the matching
                                // candy. It becomes the X scale of a debris animation anchored at
                                // the target's coordinates and rotated toward that candy. A candy
                                // 3 columns and 4 rows away gives dist 5, scale 4.9 and an angle
                                // of atan2(4,3), about 53.1 degrees.
                                float dist = Mathf.Sqrt( ((x - center.x)*(x - center.x)) + ((y - center.y)*(y - center.y)) );

                                // The 0.8 second delay holds back every crush until the debris
                                // animation has had time to play.
                                bool crushed = BeginCrush(cd, 0.8f, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, Def.TILE_EFFECT_CRUSH_SCORE, 1);
                                if (crushed)
                                {
                                    BeginAttributeCrush(cd.getTilePos(), 0.8f, true, false);
                                }

                                OneShotAnime anim = Util.CreateOneShotAnime(
                                        "Debris",
                                        Res.ANIMATION_INDEX.EFFECT_RAINBOW_DEBRIS,
                                        mRoot,
                                        new Vector3(defCoords.x,defCoords.y,-3.0f),
                                        new Vector3(dist - 0.1f,1.0f,1.0f),
                                        0.0f, 0.5f, true
                                    );
                                float rotate = Mathf.Atan2(y - center.y,x - center.x) * 180 / Mathf.PI;
                                anim.gameObject.transform.localRotation = Quaternion.Euler(0,0,rotate);
                            }
                        }
                    }

                    mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_RAINBOW, 2, 1.0f);

                    AddCombo(true);
                    mState.Change(STATE.CHAIN);
                }
                break;
        }

        // The cleanup below runs only once a booster has finished; the force swap skips it through
        // its own return while it is still animating.
        if (bIsWindowsReleaseProcess == false)
        {
            return;
        }
        // mIsUseBooster makes StateBeforePlay run its reduced booster-turn processing, and
        // StateBeforePlay clears it again.
        mIsUseBooster = true;

        // ブースターエフェクト終了時の設定
        Destroy(mAnimationEffect.gameObject);
        mAnimationEffect = null;
        mTargetCandy = null;
        mTargetCandy2 = null;

        if (!mFirstMove)
        {
            PlayStartAtFirstMove(bChange);
        }

        // The end callback runs last, after the next state has been chosen and the effect has been
        // destroyed.
        if (mBoosterEffectEndCallback != null)
        {
            mBoosterEffectEndCallback();
        }
    }

    /// <summary>
    /// Holds the state until the super rainbow animation has reached frame 54, has stopped, or has
    /// been nulled by the AnimationFinished handler set in StateBeforeAnyChance. Before frame 34 it
    /// simply waits. From frame 34 up to frame 54 it plays the fade sound once, guarded by
    /// mIsSrbFadeSePlayed.
    /// </summary>
    protected virtual void StateSuperRainbowWait()
    {
        if (mAnimationEffectSuperRainbow != null && mAnimationEffectSuperRainbow.IsPlaying())
        {
            if (mAnimationEffectSuperRainbow._animeFrame < 34.0f)
            {
                return;
            }
            if( mAnimationEffectSuperRainbow._animeFrame < 54.0f)
            {
                if(mIsSrbFadeSePlayed == false)
                {
                    mIsSrbFadeSePlayed = true;
                    mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_SRB_FADE, 2, 1.0f);
                }
                return;
            }
        }

        // The arguments use integer division: a field width of 9 gives 4 for both.
        SuperRainbowRainbow(mFieldSize.x / 2,mFieldSize.x / 2);

        mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_SRB_CRUSH, 2, 1.0f);

        // After the crush starts, input is turned back on and the chain resolves in CHAIN.
        SetInputEnable(true);
        AddCombo(false);
        mState.Change(STATE.CHAIN);
    }

    /// <summary>
    /// Has two modes. In normal mode it makes one Shuffle attempt per frame. In auto-balance mode
    /// it runs every attempt in a single frame and keeps the layout whose average auto-play score
    /// is highest. Both modes then share the finish phase, which waits out the effect and a delay
    /// before returning to mPlayState.
    /// </summary>
    protected virtual void StateShuffle()
    {
        //フラグ一覧
        //mShuffleChanceRequest
        //mShuffleFinished

        //変数一覧
        //mShuffleTryCount
        //mShuffleWaitTime
        //mAnimationEffect
        //mMessageBar

        UpdateAll();
        
        //ステートチェンジ時の処理
        if (mState.IsChanged())
        {
	        // These steps run only on the first frame in the state. A shuffle chance shows the
	        // text animation as mAnimationEffect; otherwise a message bar shows mShuffleMessage,
	        // which the caller set.
	        if( mShuffleChanceRequest )
	        {
		        OneShotAnime anim = Util.CreateOneShotAnime("Shuffle", Res.ANIMATION_INDEX.TEXT_SHUFFLE, mPuzzleAnchorTop, new Vector3( 0.0f,-640.0f,-5.0f), Vector3.one, 0.0f, 0.0f, false);
                mAnimationEffect = anim._sprite;
	        }
	        else
	        {
		        mMessageBar = Util.CreateGameObject("Message", mRoot).AddComponent<MessageBar>();
		        mMessageBar.Init(mShuffleMessage, "130");
	        }
	        // The counters are reset each time the state is entered, so every shuffle gets the
	        // full number of attempts.
	        mShuffleFinished = false;
	        mShuffleTryCount = 0;
	        
            mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_SHUFFLE, 3, 1.0f);
        }

        //シャッフルトライアル
		if( !SingletonMonoBehaviour<GameMain>.Instance.mAutoBalanceInitStageEnable )
		{
	        // Once the count passes the maximum, shuffling is marked finished even though no
	        // attempt succeeded.
	        if( mShuffleTryCount > Def.SHUFFLE_TRY_MAXCOUNT )
	        {
		        mShuffleFinished = true;
	        }
	        else if( !mShuffleFinished )
	        {
		        float				sec = 0.0f;
		        float				tmpAveScore;
		        float				totalTmpAveScore = 0.0f;
		        float				minPtn = float.MaxValue;
		        float				maxPtn = float.MinValue;
                int moveCnt = GetMovablePtnNum();   //動かせるパターンの数を取得する

                // Each frame makes one attempt. With SHUFFLE_TRY_MAXCOUNT = N, attempts run at
                // counts 0 through N, which is N+1 tries, before the check above ends them.
                mShuffleTryCount++;
		        if( Shuffle(false, out sec) )
		        {
			        mShuffleFinished = true;
			        // The time reported by Shuffle plus 0.5 seconds becomes the pause before play
			        // resumes. For example, 0.3 gives 0.8 seconds.
			        mShuffleWaitTime = sec + 0.5f;
			        UpdateAutoPlayList( false );

			        // MYトラ: 分母に移動先が未定でも消せる位置数を追加
			        tmpAveScore = (float)SumAutoPlayScore() / (float)moveCnt;
			        totalTmpAveScore += tmpAveScore;
			        minPtn = tmpAveScore;
			        maxPtn = tmpAveScore;

			        // The message bar's skip-stop is cleared once a layout succeeds and stays set
			        // while attempts keep failing.
			        if( mMessageBar != null )
			        {
				        mMessageBar.SetSkipStop( false );
			        }
		        }
		        else
		        {
			        if( mMessageBar != null )
			        {
				        mMessageBar.SetSkipStop( true );
			        }
		        }
	        }
		}
		else
		{
			// Auto-balance mode does everything in one frame. It first repeats Shuffle until one
			// succeeds, and gives up after more than SHUFFLE_TRY_MAXCOUNT failures.
			if( !mShuffleFinished )
			{
				int			tryCount = 0;
				float		sec = 0.0f;
				int			loopCnt = 0;
				
				while( true )
				{
					if( Shuffle(false, out sec) )
					{
						break;
					}
					loopCnt++;
					if( loopCnt > Def.SHUFFLE_TRY_MAXCOUNT )
					{
						mShuffleTryCount = loopCnt;
						mShuffleFinished = true;
						break;
					}
				}

				if( !mShuffleFinished )
				{
					float				tmpAveScore;
					float				totalTmpAveScore = 0.0f;
					float				minPtn = float.MaxValue;
					float				maxPtn = float.MinValue;
					List<SafeTileInfo>	maxPtnSnapShot = null;
                    // The number of movable patterns is counted once, before any scoring shuffles,
                    // and used as the divisor of every average below. A score sum of 120 over 8
                    // patterns gives 15.
                    int moveCnt = GetMovablePtnNum();   //動かせるパターンの数を取得する
                    bool		success = false;
					
                    //オートプレイリストを更新する
					UpdateAutoPlayList( false );

					// MYトラ: 分母に移動先が未定でも消せる位置数を追加
					tmpAveScore = (float)SumAutoPlayScore() / (float)moveCnt;
					totalTmpAveScore += tmpAveScore;
					// The current layout is accepted at once if its average reaches the configured
					// threshold.
					if( tmpAveScore >= SingletonMonoBehaviour<GameMain>.Instance.mAutoBalanceInitStageScoreThr )
					{
						success = true;		// シャッフル成功
					}
					minPtn = tmpAveScore;
					maxPtn = tmpAveScore;
					// The first successful layout is snapshotted as the best so far, so there is
					// always a layout to fall back to.
					maxPtnSnapShot = GetTileSnapShot(false);	// スナップショット取得
					// Up to mAutoBalanceInitStageMaxShuffleCnt more attempts are made, stopping
					// early on success. Failed Shuffle calls still use up a try, and each new
					// highest average replaces the snapshot.
					for( ;
						!success && tryCount<SingletonMonoBehaviour<GameMain>.Instance.mAutoBalanceInitStageMaxShuffleCnt;
						tryCount++
					)
					{
						if( Shuffle(false, out sec) )
						{
							// オートプレイリストを更新する
							UpdateAutoPlayList( false );

							// MYトラ: 分母に移動先が未定でも消せる位置数を追加
							tmpAveScore = (float)SumAutoPlayScore() / (float)moveCnt;
							totalTmpAveScore += tmpAveScore;
							if( minPtn > tmpAveScore )
							{
								minPtn = tmpAveScore;
							}
							if( maxPtn < tmpAveScore )
							{
								maxPtn = tmpAveScore;
								maxPtnSnapShot = GetTileSnapShot(false);	// スナップショット取得
							}
						
							if( tmpAveScore >= SingletonMonoBehaviour<GameMain>.Instance.mAutoBalanceInitStageScoreThr )
							{
								success = true;		// シャッフル成功
							}
						}
					}

					// When the try budget is spent, the best-scoring snapshot is restored and
					// rescored. The restore's out value sets the pause before play resumes.
					if( tryCount >= SingletonMonoBehaviour<GameMain>.Instance.mAutoBalanceInitStageMaxShuffleCnt )
					{
						// シャッフル失敗
						if( maxPtnSnapShot != null )
						{
							// 最高スコアだったシャッフルパターンへ戻す
							SetTileSnapShot( maxPtnSnapShot, false, out sec );	//スナップショットを戻す

							//オートプレイリストを更新する
							UpdateAutoPlayList( false );

							// MYトラ: 分母に移動先が未定でも消せる位置数を追加
							tmpAveScore = (float)SumAutoPlayScore() / (float)moveCnt;
							mShuffleFinished = true;
                            mShuffleWaitTime = sec + 0.5f;
						}
						else
						{
							// ないとは思うがスコアが出る配置にできなかった
							JALTAROLog.W("何回シャッフルしてもスコアが付きません。シャッフル負けです");
							// Setting the count past the maximum marks this shuffle as one that
							// never found a scoring layout.
							mShuffleTryCount = Def.SHUFFLE_TRY_MAXCOUNT+1;
							mShuffleFinished = true;
						}
					}
					else
					{
						mShuffleFinished = true;
                        mShuffleWaitTime = sec + 0.5f;
					}
				}
			}
		}
		
        // シャッフル終了
	    if( mShuffleFinished )
	    {
		    if( mShuffleChanceRequest )
		    {
			    if( mAnimationEffect != null && !mAnimationEffect.IsPlaying() )
			    {
				    Destroy(mAnimationEffect.gameObject);
				    mAnimationEffect = null;
			    }
		    }
		    else if(mMessageBar != null && mMessageBar.IsFinished() )
		    {
			    Destroy(mMessageBar.gameObject);
			    mMessageBar = null;
		    }
		    
		    // The pause is clamped at zero, and the state change happens on the first frame that
		    // finds it already at zero.
		    if( mShuffleWaitTime > 0.0f )
		    {
			    mShuffleWaitTime -= Time.deltaTime;
			    if( mShuffleWaitTime < 0.0f )
			    {
				    mShuffleWaitTime = 0.0f;
			    }
		    }
		    else
		    {
			    if( mShuffleChanceRequest )
			    {
				    if( mAnimationEffect == null )
				    {
					    // The shuffle-chance event fires once and is cleared, and the request flag
					    // is dropped before play resumes.
					    if( mShuffleChanceFinishedEvent != null )
					    {
						    mShuffleChanceFinishedEvent();
						    mShuffleChanceFinishedEvent = null;
					    }
					    mShuffleChanceRequest	= false;
					    
                        SetInputEnable(true);
                        mState.Change(mPlayState);
				    }
			    }
			    else
			    {
				    // Without a shuffle chance, play resumes only after the message bar has
				    // finished and been destroyed.
				    if( mMessageBar == null )
				    {
					    SetInputEnable(true);
                        mState.Change(mPlayState);
				    }
			    }
		    }
	    }
    }

    /// <summary>
    /// Serves more than one state: it waits for the effect animation, gives its object to
    /// mOnComboEffectFinish, and destroys it. It then restores input and the timer. From
    /// GIMMICKCHAINFFECT it goes back to PLAY; from any other state it goes to BEFOREPLAY.
    /// </summary>
    protected virtual void StateEffect()
    {
        UpdateAll();

        if (mAnimationEffect.IsPlaying())
        {
            return;
        }

        if (mOnComboEffectFinish != null)
        {
            mOnComboEffectFinish(mAnimationEffect.gameObject);
        }
        
        // スライド演出終了
        Destroy(mAnimationEffect.gameObject);
        mAnimationEffect = null;

        SetInputEnable(true);
        SetTimerEnable(true);

        if (mState.GetStatus() == STATE.GIMMICKCHAINFFECT)
        {
            mState.Change(STATE.PLAY);
        }
        else
        {
            mState.Change(STATE.BEFOREPLAY);
        }
    }
    
    /// <summary>
    /// Once the chance-booster effect finishes, it is destroyed and a 1.5 second pause begins.
    /// mBoosterWaitTime is only positive after that point, so the branch below does nothing until
    /// the effect has ended.
    /// </summary>
    protected virtual void StateBeforeDoubleChanceWait()
    {
        UpdateAll();

        if( mBeforeBoosterEffect != null && !mBeforeBoosterEffect._sprite.IsPlaying() )
        {
            Destroy(mBeforeBoosterEffect.gameObject);
            mBeforeBoosterEffect = null;

            mBoosterWaitTime = 1.5f;
        }
        
        // 一呼吸置く
        if ( mBoosterWaitTime > 0.0f )
        {
            mBoosterWaitTime -= Time.deltaTime;
            if ( mBoosterWaitTime <= 0.0f )
            {
                // Any chance flag still set sends play back to BEFORE_ANYCHANCE. Only one chance
                // kind is applied per pass, so several chances run one after another: wave, then
                // bomb, then rainbow.
                if(mDoubleChanceBooster0 || mDoubleChanceBooster1 || mDoubleChanceBooster2
                || mAdMovieChanceBooster0 || mAdMovieChanceBooster1 || mAdMovieChanceBooster2)
                {
                    mState.Change(PuzzleManager.STATE.BEFORE_ANYCHANCE);
                }
                else
                {
                    Def.TUTORIAL_INDEX tutorialIndex = Def.TUTORIAL_INDEX.NONE;
	                if( mAppearShuffleChanceEvent != null
	                && mAppearShuffleChanceEvent())
	                {
				        // The shuffle-chance tutorial is considered only when the event is set and
				        // returns true.
				        tutorialIndex = ShuffleChanceTutorialStartCheck();
	                }
	                
                    if( tutorialIndex == Def.TUTORIAL_INDEX.NONE )
                    {
                        // チュートリアルが開始されていなければゲームのみ進行
                        mState.Change(PuzzleManager.STATE.BEFOREPLAY);
                        SetInputEnable(true);
                    }
                    else
                    {
                        TutorialStart(tutorialIndex);
                        mState.Change(mPlayState);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Does nothing until all tile movement has ended, then applies at most one chance per pass.
    /// The order of priority is special rainbow, then wave, then bomb, then rainbow. A booster pass
    /// moves on to a wait state; with nothing to apply, it starts tutorials and goes to PLAY.
    /// </summary>
    protected virtual void StateBeforeAnyChance()
    {
        if(mState.IsChanged())
        {
            SetInputEnable(false);
            mWaterCrushed = false;
            mCandyCrushed = false;
        }
        bool beforeNextState = false;
        if( IsMoveFinishAll( false ) )
        {
            mPlayState = PuzzleManager.STATE.PLAY;
            mCombo = 0;

            UpdateAppealList();

            PuzzleTile[] indicate;
            bool use = false;
            Def.BOOSTER_KIND kind = Def.BOOSTER_KIND.WAVE;
            
            // ★スペシャルレインボー発動！
            if (mUseSpecialRainbow)
            {
                mIsUseBooster = true;
                mIsUseSuperRainbow = true;
                mForceTimerStop = true;
                
                mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_SRB_APPEAR, 2, 1.0f);

                OneShotAnime anim = Util.CreateOneShotAnime("Booster3", Res.ANIMATION_INDEX.EFFECT_SUPERRAINBOW, mPuzzleAnchorTop, new Vector3( 0.0f,-490.0f,-5.0f),Vector3.one, 0.0f, 0.0f, true);
                
                // When the animation ends, this handler nulls the field, and StateSuperRainbowWait
                // reads that as finished.
                anim._sprite.AnimationFinished = (SsSprite sprite) =>
                {
	                mAnimationEffectSuperRainbow = null;
                };
                mAnimationEffectSuperRainbow = anim._sprite;
                mState.Reset(PuzzleManager.STATE.SUPER_RAINBOW_WAIT, true);
            }
            else if(mDoubleChanceBooster0 || mAdMovieChanceBooster0) // 波チャンス
            {
                // A self double chance uses its stored count, while an ad-movie chance on its own
                // uses 1. Wave and bomb convert twice that many tiles, and rainbow converts
                // exactly that many. The loops use the length actually returned, which may be
                // smaller.
                int shuffleNumForSeftDoubleChance = 1;
                if(mDoubleChanceBooster0)
                {
                    shuffleNumForSeftDoubleChance = mDoubleChanceBoosterNum0;
                }
                
                indicate = GetRandomTiles(2 * shuffleNumForSeftDoubleChance);
                for ( int i = 0, iLen = indicate.Length; i < iLen; i++ )
                {
                    PuzzleTile cd = indicate[i];
                    RemoveCandy(cd,true);
                    // Random.Range with ints excludes 100, so values 0 to 49 give a horizontal
                    // wave and 50 to 99 a vertical one, an even split.
                    if (UnityEngine.Random.Range(0,100) < 50)
                    {
                        cd.changeForm(Def.TILE_KIND.NONE, Def.TILE_FORM.WAVE_H);
                    }
                    else
                    {
                        cd.changeForm(Def.TILE_KIND.NONE, Def.TILE_FORM.WAVE_V);
                    }
                }
                kind = Def.BOOSTER_KIND.WAVE;
                use  = true;
                // Both flags are cleared together, so a self chance and an ad chance of the same
                // kind are used up in one pass with the self chance's count.
                mDoubleChanceBooster0 = false;
                mAdMovieChanceBooster0 = false;
                
                mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_BOOSTER0, -1, 1.0f);
            }
            else if (mDoubleChanceBooster1 || mAdMovieChanceBooster1) // 爆弾チャンス
            {
                int shuffleNumForSeftDoubleChance = 1;
                if(mDoubleChanceBooster1)
                {
                    shuffleNumForSeftDoubleChance = mDoubleChanceBoosterNum1;
                }
                
                indicate = GetRandomTiles(2 * shuffleNumForSeftDoubleChance);
                for ( int i = 0, iLen = indicate.Length; i < iLen; i++ )
                {
                    PuzzleTile cd = indicate[i];
                    RemoveCandy(cd,true);
                    cd.changeForm(Def.TILE_KIND.NONE, Def.TILE_FORM.BOMB);
                }
                kind = Def.BOOSTER_KIND.BOMB;
                use  = true;
                mDoubleChanceBooster1 = false;
                mAdMovieChanceBooster1 = false;
                
                mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_BOOSTER1, -1, 1.0f);
            }
            else if (mDoubleChanceBooster2 || mAdMovieChanceBooster2) // レインボーチャンス
            {
                int shuffleNumForSeftDoubleChance = 1;
                if(mDoubleChanceBooster2)
                {
                    shuffleNumForSeftDoubleChance = mDoubleChanceBoosterNum2;
                }
                
                indicate = GetRandomTiles(shuffleNumForSeftDoubleChance);
                for ( int i = 0, iLen = indicate.Length; i < iLen; i++ )
                {
                    PuzzleTile cd = indicate[i];
                    RemoveCandy(cd,true);
                    cd.changeForm(Def.TILE_KIND.SPECIAL, Def.TILE_FORM.RAINBOW);
                }
                kind = Def.BOOSTER_KIND.RAINBOW;
                use  = true;
                mDoubleChanceBooster2 = false;
                mAdMovieChanceBooster2 = false;
                
                mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_BOOSTER2, -1, 1.0f);
            }
            
            // beforeNextState keeps a pending shuffle request from taking over the frame in which
            // a chance has just been applied.
            if (mUseSpecialRainbow)
            {
                beforeNextState = true;
            }
            else if (use)
            {
                mBeforeBoosterEffect = Util.CreateGameObject("BoosterEffect", mPuzzleAnchorTop).AddComponent<BeforePlayBoosterEffect>();
                mBeforeBoosterEffect.transform.localPosition = new Vector3(0.0f, -720.0f, -5.0f);
                mBeforeBoosterEffect.mBoosterKind = kind;
                mBeforeBoosterEffect._sprite.depth = 50;

                mState.Change(STATE.BEFORE_DOUBLECHANCE_WAIT);
                beforeNextState = true;
            }
            else
            {
                // With no chance to apply, the regular tutorial check runs first, and the
                // shuffle-chance tutorial is checked only if that found none. Either way the state
                // becomes PLAY.
                Def.TUTORIAL_INDEX tutorialIndex = TutorialStartCheck();
                if( tutorialIndex == Def.TUTORIAL_INDEX.NONE )
                {
	                if( mAppearShuffleChanceEvent != null
	                && mAppearShuffleChanceEvent())
	                {
				        tutorialIndex = ShuffleChanceTutorialStartCheck();
	                }
	                
	                // チュートリアルがなければゲームのみ進行
                    if( tutorialIndex == Def.TUTORIAL_INDEX.NONE )
	                {
                        //チュートリアルが開始されていなければゲームのみ進行
                        mState.Change(PuzzleManager.STATE.PLAY);
                        SetInputEnable(true);
                    }
					// チュートリアルあり
                    else
                    {
                        TutorialStart(tutorialIndex);
                        mState.Change(PuzzleManager.STATE.PLAY);
                    }
                }
                // チュートリアルあり
                else
                {
                    TutorialStart(tutorialIndex);
                    mState.Change(PuzzleManager.STATE.PLAY);
                }
                 
                // ネタバレ防止のため
                // チュートリアルが始まるならダイアログを使えない
                if (tutorialIndex != Def.TUTORIAL_INDEX.BOOSTER_7_0)
                {
                    // The dialog is also enabled when no tutorial starts at all.
                    mDispFreePlayBooster = true;
                }

            }
        }

        // In the no-chance path beforeNextState stays false, so a pending shuffle request replaces
        // the PLAY change made just above.
        if (mShuffleRequest && !beforeNextState)
        {
            SetInputEnable(false);
            mShuffleMessage = Localization.Get("Message_Shuffle");
            mState.Change(STATE.SHUFFLE);
        }
        UpdateIdleTimer();
        UpdateAll();

        // テーブル内にブロッカーが散乱しているときにワンチャンスシャッフルが発動したらゲーム終了となるバグの防止
        if (StageFinishCheck())
        {
            // Input is turned off when the stage is finished, so the move that ends the stage is
            // not followed by further moves.
            SetInputEnable(false);
        }
    }
    
    /// <summary>
    /// Paces a selected booster the same way the double-chance wait does: after the effect ends and
    /// 1.5 seconds pass, EndBeforeBooster decides what follows.
    /// </summary>
    protected virtual void StateBeforeBoosterWait()
    {
        UpdateAll();

        if( mBeforeBoosterEffect != null && !mBeforeBoosterEffect._sprite.IsPlaying() )
        {
            Destroy(mBeforeBoosterEffect.gameObject);
            mBeforeBoosterEffect = null;

            mBoosterWaitTime = 1.5f;
        }

        // 一呼吸置く
        if ( mBoosterWaitTime > 0.0f )
        {
            mBoosterWaitTime -= Time.deltaTime;
            if ( mBoosterWaitTime <= 0.0f )
            {
                EndBeforeBooster();
            }
        }
    }
    
     // ブースターの先行発動を終了させる処理
    private void EndBeforeBooster()
    {
        // 二つ以上先行発動しているとき
        if (mUseBooster0 || mUseBooster1 || mUseBooster2)
        {
            mState.Change(STATE.INIT);
        }
        // 一つしか先行発動していないとき
        else
        {
            mState.Change(STATE.WAIT);
            if (mBeforeBoosterFinishedCallback != null)
            {
                mBeforeBoosterFinishedCallback();
            }
        }
    }

    /// <summary>
    /// Applies the boosters selected before play, one per pass, checking 0, then 1, then 2, once
    /// all tile movement has ended.
    /// </summary>
    protected virtual void StateInitialPlay()
    {
        // ステートチェンジ開始のみ
        if ( mState.IsChanged() )
        {   // ステート遷移時はタッチパネルを無効にしておく
            // Input stays off for the whole state.
            SetInputEnable(false);
            //web客からの突っ込みが入ったので熱湯効果演出判定フラグリセット
            mWaterCrushed = false;
            mCandyCrushed = false;  //白砂糖やゼリーの影響で落下が終わった場合、チェーンの発生してないのにここに来るので、ここでもリセットしておく
        }

        bool beforeNextState = false;
        if( IsMoveFinishAll( false ) )
        {
            // While mGunFired is set, the frame ends right after the gun rotation, skipping
            // boosters, the shuffle check, the idle timer and UpdateAll.
            if(mGunFired == true)
            {
                BeforePlayGunRotate();
                return;
            }
            mPlayState = PuzzleManager.STATE.PLAY;
            mCombo = 0;

            UpdateAppealList();

            PuzzleTile[] indicate;
            bool use = false;
            bool noUse = false;
            Def.BOOSTER_KIND kind = Def.BOOSTER_KIND.WAVE;
            if (mUseBooster0)
            {
                // Two tiles are needed. If fewer are available, noUse is set, the booster flag is
                // still cleared, and the completion flag stays false.
                indicate = GetRandomTiles(2);
                if ( indicate.Length >= 2 )
                {
                    for ( int i = 0, iLen = indicate.Length; i < iLen; i++ )
                    {
                        PuzzleTile cd = indicate[i];
                        RemoveCandy(cd,true);
                        if (UnityEngine.Random.Range(0,100) < 50)
                        {
                            cd.changeForm(Def.TILE_KIND.NONE, Def.TILE_FORM.WAVE_H);
                        }
                        else
                        {
                            cd.changeForm(Def.TILE_KIND.NONE, Def.TILE_FORM.WAVE_V);
                        }
                    }
                    // mCompUseBooster0 records that booster 0 actually took effect.
                    mCompUseBooster0 = true;
                    
                    mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_BOOSTER0, -1, 1.0f);
                }
                else
                {
                    noUse = true;
                }
                kind = Def.BOOSTER_KIND.WAVE;
                use  = true;
                mUseBooster0 = false;
            }
            else if (mUseBooster1)
            {
                indicate = GetRandomTiles(2);
                if ( indicate.Length >= 2 )
                {
                    for ( int i = 0, iLen = indicate.Length; i < iLen; i++ )
                    {
                        PuzzleTile cd = indicate[i];
                        RemoveCandy(cd,true);
                        cd.changeForm(Def.TILE_KIND.NONE, Def.TILE_FORM.BOMB);
                    }
                    mCompUseBooster1 = true;
                    
                    mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_BOOSTER1, -1, 1.0f);
                }
                else
                {
                    noUse = true;
                }
                kind = Def.BOOSTER_KIND.BOMB;
                use  = true;
                mUseBooster1 = false;
            }
            else if (mUseBooster2)
            {
                indicate = GetRandomTiles(1);
                if ( indicate.Length >= 1 )
                {
                    for ( int i = 0, iLen = indicate.Length; i < iLen; i++ )
                    {
                        PuzzleTile cd = indicate[i];
                        RemoveCandy(cd,true);
                        cd.changeForm(Def.TILE_KIND.SPECIAL, Def.TILE_FORM.RAINBOW);
                    }
                    mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_BOOSTER2, -1, 1.0f);
                    mCompUseBooster2 = true;
                }
                else
                {
                    noUse = true;
                }
                kind = Def.BOOSTER_KIND.RAINBOW;
                use  = true;
                mUseBooster2 = false;
            }
            if ( use )
            {
                if ( noUse )
                {
                    // The name key is built from the booster kind's integer value: a kind whose
                    // value is N uses "BoosterN_Name".
                    string targetName = Localization.Get("Booster"+((int)kind)+"_Name");
                    ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
                    dialog.Init(
                            Localization.Get("BeforeBoosterNoActivateTitle"),
                            string.Format(Localization.Get("BeforeBoosterNoActivateDesc"),targetName),
                            ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true
                        );
                    // Closing the dialog reports the failure with the level and kind, then calls
                    // EndBeforeBooster so the remaining boosters still get their pass. The state
                    // stays in BEFOREBOOSTERNOACTIVATEWAIT until then.
                    dialog.SetClosedCallback((ConfirmDialog.SELECT_ITEM i)=>
                    {
                        ServerCram.BoosterFail(mLevelNumber, (int)kind );
                        
                        EndBeforeBooster();
                    });
                    dialog.SetBaseDepth(70);
                    mState.Change(STATE.BEFOREBOOSTERNOACTIVATEWAIT);
                }
                else
                {
                    mBeforeBoosterEffect = Util.CreateGameObject("BoosterEffect", mPuzzleAnchorTop).AddComponent<BeforePlayBoosterEffect>();
                    mBeforeBoosterEffect.transform.localPosition = new Vector3(0.0f, -720.0f, -5.0f);
                    mBeforeBoosterEffect.mBoosterKind = kind;
                    mBeforeBoosterEffect._sprite.depth = 50;
                    mState.Change(STATE.BEFOREBOOSTERWAIT);

                    beforeNextState = true;
                }
            }
            else
            {
                // With no booster selected, play goes to WAIT and the pre-booster finished
                // callback runs.
                beforeNextState = true;

                mState.Change(STATE.WAIT);

                if (mBeforeBoosterFinishedCallback != null)
                {
                    mBeforeBoosterFinishedCallback();
                }
            }
        }
        // In the failure-dialog path beforeNextState is still false, so a pending shuffle request
        // can take over the state here.
        if (mShuffleRequest && !beforeNextState)
        {
            SetInputEnable(false);
            mShuffleMessage = Localization.Get("Message_Shuffle");
            mState.Change(STATE.SHUFFLE);
        }
        UpdateIdleTimer();
        UpdateAll();

        // テーブル内にブロッカーが散乱しているときにワンチャンスシャッフルが発動したらゲーム終了となるバグの防止
        if (StageFinishCheck())
        {
            SetInputEnable(false);
        }
    }

    /// <summary>
    /// Entered at the start and again for each further booster pass; each time it restarts the tile
    /// effect update and makes INITIALPLAY the current play state.
    /// </summary>
    protected virtual void StateInit()
    {
        UpdateAll();

        StartTileEffectUpdate();

        mPlayState = PuzzleManager.STATE.INITIALPLAY;

        mState.Change(STATE.INITIALPLAY);
    }

    /// <summary>
    /// Turn-start processing runs only when candies were crushed. A normal turn runs every gimmick,
    /// while a booster turn runs only gun rotation, silk, candy generation, butterflies and
    /// difficulty. The handler then resets to BEFOREPLAYWAIT and runs that handler in the same
    /// frame.
    /// </summary>
    protected virtual void StateBeforePlay()
    {
        if (mCandyCrushed && !mIsUseBooster)
        {
            BeforePlayWaterMultiple();

            BeforePlayTimerCountDown();
            BeforePlayGunRotate();
            BeforePopCornDeflate();
            BeforeSilkRevert();
            BeforeCottonCandyProc();
	        BeforeButterflyMove(false);
	        
	        // 生成してから選択トレイに表示した方がいいので順番大事に
            // 選択ドロップ生成
            if( BeforePlayMakeCandy() )
            {
	            ReleaseSelectDrop();
            }

            // The conveyor is allowed to move only while mCheckBeforePlayOnce is still false, and
            // this block sets it true right after.
            if(mBeltConveyor != null && mCheckBeforePlayOnce == false)
            {
                mBeltConveyor.mbAllowMoveThisTurn = true;
            }

            UpdateDifficultyMode();
	        mCheckBeforePlayOnce	= true;

            // In a HUNGRY_WOODSTOCK stage, a finished countdown for a living boss is consumed. The
            // attack is reserved only the first time mCheckBossAttackCountDown is still false.
            if (mWinCondition == Def.STAGE_WIN_CONDITION.HUNGRY_WOODSTOCK && mBossCountDown0End == true
            && mBossCharacter != null && mBossCharacter.IsDead() == false)
            {
                mBossCountDown0End = false;

                if (mCheckBossAttackCountDown == false)
                {
                    mReservedBossAttack = true;

                    mCheckBossAttackCountDown = true;
                }
            }
        }
        else if( mCandyCrushed && mIsUseBooster )
        {
            // 爆弾を使用した場合
            BeforePlayGunRotate();
            BeforeSilkRevert();
            // 生成してから選択候補に表示した方がいいので順番大事に
            // 選択ドロップ生成
            if( BeforePlayMakeCandy() )
            {
	            ReleaseSelectDrop();
            }
	        
	        // ★ボンボンキャンディのエフェクト表示だけなので歩数カウントダウンは考慮していない
	        BeforeButterflyMove(true);
	        
	        UpdateDifficultyMode();

        }

        // After a super rainbow, the timer stays disabled and the forced stop set in
        // StateBeforeAnyChance is released.
        if (mIsUseSuperRainbow == true)
        {
            SetTimerEnable(false);
            mForceTimerStop = false;
        }

        // Both flags are cleared on every call, whichever branch ran, so the next turn starts as a
        // normal one.
        mIsUseBooster = false;
        mIsUseSuperRainbow = false;
        mState.Reset(PuzzleManager.STATE.BEFOREPLAYWAIT, true);

        // Calling the wait handler directly makes BEFOREPLAYWAIT begin in this same frame instead
        // of the next.
        StateBeforePlayWait();
    }
}
