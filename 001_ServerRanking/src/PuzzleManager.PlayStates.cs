/*
 * Runs the turn cycle of the puzzle board: a before-play wait state, a play state and a chain
 * state, each called every frame and moving between states through mState. Between player moves
 * the board gimmicks advance: spreading water, timer candies, rotating guns, popcorn and soda
 * shrinking, butterfly flowers, silk hats and cotton candy that rises and spawns. Each
 * once-per-turn step guards itself with an m-prefixed check flag that StatePlay clears when the
 * play state is entered, so each step can run again in the next before-play pass. Every scan walks
 * mPlayArea from its min to its max bounds through GetCandy and GetAttribute.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using System.Linq;
using Facebook.MiniJSON;
using Facebook.Unity;

public partial class PuzzleManager : MonoBehaviour
{
	/// <summary>
	/// Each frame, first re-seeds butterfly flowers, then waits until all tiles stop moving before
	/// picking the next state. The order of next states tried is: stage end, pending boss attack,
	/// tutorial, gimmick pre-processing, combo effects, and then play.
	/// </summary>
	protected virtual void StateBeforePlayWait()
    {     
		bool updated = true;
        bool goNextState = false;
		// 蝶々更新
		if (mButterfly != null) {
			if (mButterfly.mAppear) {
				// Only when every flower is in STAY does the butterfly reappear; an empty
				// FlowerList also counts as all bloomed.
				bool allBloom = true;
				foreach (var f in mButterfly.FlowerList) {
					if (f.mState != PuzzleTile.TILE_STATE.STAY) {
						allBloom = false;
						break;
					}
				}
				if (allBloom) {
					mButterfly.mAppear = false;
					// Picks from a copy so that removing a picked flower keeps the picks distinct
					// without touching FlowerList; with five flowers and ButterFlyNum 2, two
					// different flowers become butterfly flowers.
					var flower = new List<PuzzleAttribute>(mButterfly.FlowerList);
					List<PuzzleAttribute> butterFlower = new List<PuzzleAttribute>();
					for (int i = 0; i < mButterfly.ButterFlyNum; i++) {
						int r = UnityEngine.Random.Range(0, flower.Count);
						butterFlower.Add(flower[r]);
						flower.RemoveAt(r);
					}
					foreach (var f in butterFlower)
						f.changeForm(Def.TILE_KIND.BUTTERFLYFLOWER, Def.TILE_FORM.NORMAL);
				}
			}
		}

        // Nothing below this check runs while any tile is still moving, so the state stays here
        // until the board settles.
        if( IsMoveFinishAll(false) )
        {
			//ベルトコンベア処理
			if (mBeltConveyor != null && mBeltConveyor.mbAllowMoveThisTurn == true)
			{
                // 移動
				mBeltConveyor.StartBeltConveyor( this );
				// Clearing the allow flag sends the next settled frame to the else branch, so the
				// conveyor moves at most once per turn and the state only advances after its
				// movement has also finished.
				mBeltConveyor.mbAllowMoveThisTurn = false;
                // ロック解除
                mGunLocked = false;
				//　再チャージ要求フラグ
				mGunRequireRecharge = true;
			}
			else
			{
				// Guns are recharged only on conveyor stages, after a gun fired this turn and
				// after the conveyor branch asked for a recharge; both flags are then cleared so
				// this runs once.
				if (mBeltConveyor != null && mGunFired && mGunRequireRecharge)
				{
					//ベルトコンベア処理をするギミックくんが存在してるならチャージ処理
					ReChargeFire();
				    mGunFired = false;
					mGunRequireRecharge = false;
				}
                goNextState = true;
			}
        }

        if( goNextState )
        {
            // When the stage is over, input stays off and UpdateAll is skipped for this frame.
            if( StageFinishCheck() )
            {
                // ステージ終了演出開始
                SetInputEnable( false );
                updated = false;
            }
            else
            {
                // While the boss is alive and an attack is waiting or reserved, nothing is chosen
                // here; later frames keep returning to this check until both flags are clear.
                if( mWinCondition==Def.STAGE_WIN_CONDITION.HUNGRY_WOODSTOCK && mBossCharacter!=null && !mBossCharacter.IsDead() && ( mWaitBossAttack || mReservedBossAttack ) )
                {
                    // ボスの攻撃演出を行う
                    // なにもしない、次回のupdateで演出や次の処理へ進む
                }
                else
                {
					// A tutorial takes priority over gimmick processing, and the combo count is
					// reset before it starts.
					Def.TUTORIAL_INDEX tutorialIndex = BeforePlayTutorialStartCheck();
					if (tutorialIndex != Def.TUTORIAL_INDEX.NONE) {
						mCombo = 0;
						TutorialStart(tutorialIndex);
						mState.Change(mPlayState);
					} else {
						UpdateAppealList();
						// プレイ前の処理
						mMakedCandyFactory = false;
						// mMakedCandyFactory is cleared first. A true result means some gimmick
						// step acted, so the state stays here and this check runs again once the
						// board settles.
						if( BeforePlayMakeCandy() )
						{
							// 何かおこなったので、次の TAP を待つ
						} else if ( ComboFinished() ) {
							SetInputEnable( false );
							SetTimerEnable( false );
							mState.Change( STATE.GIMMICKCHAINFFECT );
						} else {
							mState.Change( mPlayState );
						}
					}
				}

                // The reserved attack starts only when no attack effect is busy. mWaitBossAttack
                // then keeps the check above holding the state until the attack is handled.
                if( mWinCondition==Def.STAGE_WIN_CONDITION.HUNGRY_WOODSTOCK
                    && mReservedBossAttack
                    && mAttackEffectBusy <= 0  // 攻撃待機中
                    && mBossCharacter != null // でもボスが生きていた
                    && ! mBossCharacter.IsDead() )
                {
                    // ボスに対し攻撃を行う
					mBossCharacter.Attack();
                    mReservedBossAttack = false;
                    mWaitBossAttack = true;
                }
            }
        }

        // updated is false only when the stage has just finished.
        if( updated )
        {
            //中身を更新で使ってる。
			UpdateAll();
		}
	}

	/// <summary>
	/// Acts only on conveyor stages. It clears the popcorn and silk hat changed-this-turn marks
	/// across the board, so the later deflate and revert steps treat those tiles like any other.
	/// </summary>
	private void ResetChangedFlag() {
		if (mBeltConveyor == null) return;
		for (int y = mPlayArea.yMin; y < mPlayArea.yMax; y++) {
			for (int x = mPlayArea.xMin; x < mPlayArea.xMax; x++) {
				PuzzleTile candy = GetCandy(x, y, false);
				if (candy != null){
					if (candy.isPopCorn && candy.isPopCornChaged) {
						candy.isPopCornChaged = false;
					}
					if (candy.isSilkHatChaged) {
						candy.isSilkHatChaged = false;
					}
				}
			}
		}
	}

	// プレイ
	protected virtual void StatePlay()
    {
        // On entry to the play state, every once-per-turn check flag is cleared, so each gimmick
        // step can run one more time in the next before-play pass.
        if( mState.IsChanged() )
        {
            // 初期化
            mWaterCrushed = false;
            mCandyCrushed = false;
            mGunRotated = false;
            mGunLocked = false;
            mCheckPopCorn = false;
            mCheckSilkHat = false;
            mCheckAlarmCountDown = false;
            mCheckFootPrintSpread = false;
            mCheckBossAttackCountDown = false;
            mCheckBeforePlayOnce = false;
            mMakedCandyFactory = false;
			ResetChangedFlag();
			if (mButterfly != null)
				mButterfly.mCheck = false;
        }

        // A shuffle request overrides play: input is turned off and the shuffle state takes over
        // with its message.
        if( mShuffleRequest )
        {
            SetInputEnable( false );
            mShuffleMessage = Localization.Get("Message_Shuffle");
            mState.Change( STATE.SHUFFLE );
        }
        
        // 状態遷移チェック

        UpdateIdleTimer();
        CheckAutoPlayWait();

        UpdateAll();

        if( StageFinishCheck() )
        {
            // ステージ終了演出開始
            SetInputEnable( false );
        }
	}

	// 連鎖中
	protected virtual void StateChain()
    {
        // Idle time is not counted while a chain resolves.
        ResetIdleTimer();
        
		//ギミック処理はプレイ中とまたぐので関数に
		UpdateAll();
        
        // 状態遷移チェック
		if ( IsMoveFinishAll(false) )
        {
            // When the board settles during a tutorial, the tutorial message closes and the state
            // goes back to before-play with the combo reset.
            if( mGame.mTutorial.IsTutorialPlaying() )
            {
                // チュートリアル終了
                TutorialMessageClose();
                mCombo = 0;
                SetInputEnable( false );

                // プレイ前へ
                mState.Change( STATE.BEFOREPLAY );
			} else if( ComboFinished() ){
                // ボスのカウントダウンを進める
                CallOnComboEffectStart();
                SetInputEnable( false );
                SetTimerEnable( false );

                //箱からキャンディ生成
                mState.Change( STATE.EFFECT );
            }
            else
            {
                // プレイ前へ
                mState.Change( STATE.BEFOREPLAY );
            }
        }
    }

	// 入れ替え中の水泡は除外する
	protected void BeforePlayWaterMultiple() {
		// Skipped for the whole turn if water was crushed. Otherwise it runs once per turn and
		// spreads water from one existing water tile into one neighbouring candy.
		if (mWaterCrushed) return;
		if (mCheckFootPrintSpread) return;
		mCheckFootPrintSpread = true;
		List<PuzzleAttribute> waterList = new List<PuzzleAttribute>();
		for (int yy = mPlayArea.yMin; yy < mPlayArea.yMax; yy++) {
			for (int xx = mPlayArea.xMin; xx < mPlayArea.xMax; xx++) {
				PuzzleAttribute pa = GetAttribute(xx, yy);
				if (pa != null && pa.getKind() == Def.TILE_KIND.WATER) {
					waterList.Add(pa);
				}
			}
		}
		if (waterList.Count > 0) {
			// Mixes the list with 150 random pair swaps, so the water tile that spreads differs
			// between turns.
			for (int i = 0; i < 150; i++) {
				int i1 = UnityEngine.Random.Range(0, (waterList.Count - 1));
				int i2 = UnityEngine.Random.Range(0, (waterList.Count - 1));
				if (i1 == i2) continue;
				var temp = waterList[i1];
				waterList[i1] = waterList[i2];
				waterList[i2] = temp;
			}
			// 他のギミックが跡地に出来る可能性に悩まされる・・・
			for (int i = 0; i < waterList.Count; i++) {
				List<PuzzleTile> candyList = new List<PuzzleTile>();
				IntVector2 waterPos = waterList[i].getTilePos();
				// Only the even-indexed entries of Def.DIR_OFS are tried around each water tile.
				for(int dirNum=0;dirNum<8;dirNum+=2){
					var candy = GetCandy(waterPos + Def.DIR_OFS[dirNum], false);
					if(candy == null) continue;
					var pa = GetAttribute(candy.getTilePos());
					// Only colour candies with no attribute on their tile can be flooded. A
					// normal-form candy is added three times, so it is weighted three to one
					// against a special-form neighbour.
					if (candy.isColor && pa == null)
					{
						if (candy.isNormalForm) {
							candyList.Add(candy);
							candyList.Add(candy);
							candyList.Add(candy);
						} else {
							candyList.Add(candy);
						}
					}
				}
				if (candyList.Count > 0)
				{
					var candy = candyList[UnityEngine.Random.Range(0, candyList.Count - 1)];
					IntVector2 pos = candy.getTilePos();
					PuzzleAttribute pa = CreateAttribute(mRoot, Def.TILE_KIND.WATER, pos);
					PlaceAttribute(pos, pa);
					mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_GENERATE_WATER, 2);
					float rot = 0f;

					// The new water faces away from its source. For example, a target at x+1 of
					// the water gets 270. Any difference in y overrides the x rotation.
					if (pos.x > waterPos.x) rot = 270f; 
					else if (pos.x < waterPos.x) rot = 90f; 

					if (pos.y > waterPos.y) rot = 0f; 
					else if (pos.y < waterPos.y) rot = 180f;

					pa.SetRotation(rot);

					// If the crush starts, the candy leaves the board and is kept in mCrushList
					// while its crush plays out.
					if (candy.crush(0.3f, Def.EFFECT_OVERRIDE.DISABLE, 0, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, 0)){
						RemoveCandy(candy, true);
						// クラッシュリストに加える
						mCrushList.Add(candy);
						candy.name = "crushCandy";
					}
					// Stops after the first water tile that found a target, so at most one tile
					// floods per call.
					break;
				}
			}
		}
	}

	/// <summary>
	/// Once per turn, every timer candy loses one count. If any AddTimerRemain call returns true,
	/// mTimerTimeOver is set. One sound plays if any timer exists.
	/// </summary>
	protected void BeforePlayTimerCountDown() {
		if (mCheckAlarmCountDown) return;
		mCheckAlarmCountDown = true;
		// タイマーキャンディの時間短くしちゃう
		List<PuzzleTile> candyList = new List<PuzzleTile>();
		for (int yy = mPlayArea.yMin; yy < mPlayArea.yMax; yy++) {
			for (int xx = mPlayArea.xMin; xx < mPlayArea.xMax; xx++) {
				PuzzleTile candy = GetCandy(xx, yy, false);
				if (candy != null && candy.getForm() == Def.TILE_FORM.TIMER) {
					candyList.Add(candy);
				}
			}
		}
		bool start = false;
		if (candyList.Count > 0) {
			for (int i = 0; i < candyList.Count; i++) {
				var c = candyList[i];
				start = c.AddTimerRemain(-1);
				if (start) {
					mTimerTimeOver = true;
				}
			}
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_TIMER_COUNTDOWN, 0);
		}
	}

	/// <summary>
	/// Calls TimerTimeUp on every timer candy and collects the distinct kinds of those whose
	/// time-up animation is active. It returns the one with the smallest enum value (kinds 3 and 1
	/// give 1), or NONE if no animation is active.
	/// </summary>
	protected Def.TILE_KIND TimeOverEffect() {
		Def.TILE_KIND kind = Def.TILE_KIND.NONE;
		List<int> kindList = new List<int>();
		List<PuzzleTile> candyList = new List<PuzzleTile>();
		for (int y = mPlayArea.yMin; y < mPlayArea.yMax; y++) {
			for (int x = mPlayArea.xMin; x < mPlayArea.xMax; x++) {
				var c = GetCandy(x, y, false);
				if (c != null && c.getForm() == Def.TILE_FORM.TIMER) {
					candyList.Add(c);
				}
			}
		}
		if (candyList.Count > 0) {
			for (int i = 0; i < candyList.Count; i++) {
				var c = candyList[i];
				c.TimerTimeUp();
				if (c.IsTimeUpAnimeActive()) {
					if (!kindList.Contains((int)c.getKind()))
						kindList.Add((int)c.getKind());
				}
			}
		}
		if (kindList.Count > 0) {
			kindList.Sort();
			kind = (Def.TILE_KIND)kindList[0];
		}
		return kind;
	}


	// 回復
	protected int TimerCountRecover(int a_add, bool a_isCheck = false)
	{
		int ret = 0;
		List<PuzzleTile> candyList = new List<PuzzleTile>();
		for (int yy = mPlayArea.yMin; yy < mPlayArea.yMax; yy++) {
			for (int xx = mPlayArea.xMin; xx < mPlayArea.xMax; xx++) {
				PuzzleTile candy = GetCandy(xx, yy, false);
				if (candy != null && candy.getForm() == Def.TILE_FORM.TIMER) {
					int time = candy.TimerRemain;
					if (time < a_add) {
						candyList.Add(candy);
					}
				}
			}
		}
		if (candyList.Count > 0) {
			for (int i = 0; i < candyList.Count; i++) {
				var c = candyList[i];
				int backTime = c.TimerRemain;
				int recoverTime = a_add - backTime;
				if (recoverTime > ret) ret = recoverTime;
				if (!a_isCheck) {
					c.TimerRecover(recoverTime);
				}
			}
		}
		return ret;
	}

	// 結果
	protected bool CottonCandyContinueCollect(bool a_isCheck = false)
	{
		bool ret = false;
		List<PuzzleTile> candyList = new List<PuzzleTile>();
		for (int y = mPlayArea.yMin; y < mPlayArea.yMax; y++)
		{
			for (int x = mPlayArea.xMin; x < mPlayArea.xMax; x++)  	
			{
				PuzzleTile candy = GetCandy(x, y, false);
				if (candy != null && candy.getForm() == Def.TILE_FORM.COTTONCANDY) {
					TileInfo info = mGame.mCurrentStage.GetTileInfo(x, y + 1) as TileInfo;
					if (info != null && info.TileAttribute == Def.TILE_INFO_TYPE.COTTONCANDY_OUT) {
						candyList.Add(candy);
					}
				}
			}
		}
		if (a_isCheck) {
			return candyList.Count > 0;
		}
		if (candyList.Count > 0) {
			for (int i = 0; i < candyList.Count; i++) {
				var candy = candyList[i];
				if (BeginCrush(candy, 0.8f, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE,
					Def.TILE_FORM.NORMAL, Def.TILE_EFFECT_CRUSH_SCORE, 1))
				{
					BeginAttributeCrush(candy.getTilePos(), 0.8f, true, false);
					ret = true;
				}
			}
		}
		return ret;
	}

	// ギミック前処理　回転
	protected void BeforePlayGunRotate()
    {
        if( mGunRotated )
        {
            return;
        }
        mGunRotated = true;     //　回転しましたよ
        mGunLocked = true;      // まわしてる間は撃てない
        mGunFired = false;        // 起動したかどうか

        List<PuzzleAttribute> gunList = new List<PuzzleAttribute>();
		for( int yy=mPlayArea.yMin; yy<mPlayArea.yMax; ++yy )
		{
			for( int xx=mPlayArea.xMin; xx<mPlayArea.xMax; ++xx )
			{
                PuzzleAttribute pa = GetAttribute( xx, yy, -1 );
				if( pa != null )
                {
                    if(pa.isGun)
                    {
                        gunList.Add(pa);
                    }
                }
            }
        }

        if( gunList.Count > 0 )
        {
            mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_ROCKET_ROT, 2 );
            for(int i=0; i<gunList.Count; i++)
            {
                PuzzleAttribute attri = gunList[i];
                attri.RotateGun();
            }
        }
    }

	// ギミック前処理　ポップコーンの最近膨らんだものを元に戻す
	protected void BeforePopCornDeflate()
	{
		if( mCheckPopCorn )
		{
			return;
		}
		mCheckPopCorn = true;

		bool flagSound = false;

		for( int yy=mPlayArea.yMin; yy<mPlayArea.yMax; ++yy )
		{
			for( int xx=mPlayArea.xMin; xx<mPlayArea.xMax; ++xx )
			{
				PuzzleTile candy = GetCandy( xx, yy, false );
				if (candy != null && candy.isPopCorn) {
					if (candy.isPopCornChaged) {
						candy.isPopCornChaged = false;
					} else if (candy.getKind() == Def.TILE_KIND.POP_CORN_GROW1) {
						candy.changeForm(Def.TILE_KIND.POP_CORN_NORMAL, Def.TILE_FORM.NORMAL);
						flagSound = true;
					} else if (candy.getKind() == Def.TILE_KIND.POP_CORN_GROW2) {
						candy.changeForm(Def.TILE_KIND.POP_CORN_GROW1, Def.TILE_FORM.NORMAL);
						flagSound = true;
					} else if (candy.getKind() == Def.TILE_KIND.SMALL_POP_CORN_GROW1) {
						candy.changeForm(Def.TILE_KIND.SMALL_POP_CORN_NORMAL, Def.TILE_FORM.NORMAL);
						flagSound = true;
					} else if (candy.getKind() == Def.TILE_KIND.SODA_1) {
						candy.changeForm(Def.TILE_KIND.SODA_0, Def.TILE_FORM.NORMAL);
						flagSound = true;
					} else if (candy.getKind() == Def.TILE_KIND.SODA_2) {
						candy.changeForm(Def.TILE_KIND.SODA_1, Def.TILE_FORM.NORMAL);
						flagSound = true;
					}
				}
			}
		}
		if (flagSound) {
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POPCORN_DEFEAT, 2);
		}
	}

	//蝶々動き更新
	protected void BeforeButterflyMove(bool useBooster) {
		if (mButterfly == null) return;
		if (mButterfly.mCheck) return;
		mButterfly.mCheck = true;
		if (!useBooster) {
			mButterfly.mCount++;
			if (mButterfly.mCount >= 4) {
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_RALLY_COURSE_CLEAR, 2);
				mButterfly.mCount = 0;
				foreach (var f in mButterfly.FlowerList) {
					if (f.getKind() == Def.TILE_KIND.BUTTERFLYFLOWER && f.GetState() == PuzzleTile.TILE_STATE.STAY) {
						f.changeForm(Def.TILE_KIND.NONBUTTERFLYFLOWER, Def.TILE_FORM.NORMAL, 0f, 0f, 0, false, true);
					}
				}
				mButterfly.mAppear = true;
				return;
			}
		}
		// Otherwise the butterfly flowers are topped up to ButterFlyNum from resting plain
		// flowers. With ButterFlyNum 3 and one present, two are converted.
		int count = 0;
		foreach (var f in mButterfly.FlowerList) {
			if (f.getKind() == Def.TILE_KIND.BUTTERFLYFLOWER) count++;
		}
		if (count < mButterfly.ButterFlyNum) {
			int reqCount = mButterfly.ButterFlyNum - count;
			List<PuzzleAttribute> normalTree = new List<PuzzleAttribute>();
			foreach (var f in mButterfly.FlowerList) {
				if (f.getKind() == Def.TILE_KIND.NONBUTTERFLYFLOWER && f.GetState() == PuzzleTile.TILE_STATE.STAY) normalTree.Add(f);
			}
			for (int i = 0; i < reqCount; i++) {
				// The index is drawn before the empty check; Range(0, 0) returns 0, and the loop
				// stops when no resting plain flowers are left.
				int r = UnityEngine.Random.Range(0, normalTree.Count);
				if(normalTree == null || normalTree.Count <= 0) {
					break;
				}
				PuzzleAttribute f = normalTree[r];
				f.changeForm(Def.TILE_KIND.BUTTERFLYFLOWER, Def.TILE_FORM.NORMAL);
				normalTree.RemoveAt(r);
			}
		}
	}

	// ギミック前処理 シルクハットを元に戻す
	protected void BeforeSilkRevert()
	{
		if (mCheckSilkHat)
		{
			return;
		}
		mCheckSilkHat = true;
		bool flagSound = false;
		for( int yy=mPlayArea.yMin; yy<mPlayArea.yMax; ++yy )
		{
			for( int xx=mPlayArea.xMin; xx<mPlayArea.xMax; ++xx )
			{
				PuzzleTile candy = GetCandy( xx, yy, false );
				if (candy == null)
					continue;
				if (mIsUseBooster) {
					if (candy.isSilkHatChaged) {
						candy.isSilkHatChaged = false;
					}
				} else {
					if (candy.isSilkHatChaged) {
						candy.isSilkHatChaged = false;
					} else if (candy.isAppearSilkHat && candy.getKind() != Def.TILE_KIND.SILK_HAT) {
						candy.changeForm(Def.TILE_KIND.SILK_HAT, Def.TILE_FORM.NORMAL, 0f, 0f, 0, true);
						flagSound = true;
					}
				}
			}
		}
		if (flagSound) {
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POPCORN_DEFEAT, 2);
		}
	}

	// ギミック前処理 綿菓子
	protected void BeforeCottonCandyProc() {
		int num;
		bool move = BeforeCottonCandyMove(out num);
		BeforeCottonCandyCreate(num, move);
	}

	// cottoncandyNum は下０から数えて何番目にあるか
	protected bool BeforeCottonCandyMove(out int cottoncandyNum) {
		cottoncandyNum = 0;
		bool flag = false;
		if (mCheckBeforePlayOnce) {
			return false;
		}
		List<PuzzleTile> candyList = new List<PuzzleTile>();
		for (int y = mPlayArea.yMin; y < mPlayArea.yMax; y++) {
			for (int x = mPlayArea.xMin; x < mPlayArea.xMax; x++) {
				PuzzleTile candy = GetCandy(x, y, false);
				if (candy != null && candy.isCottonCandy) {
					cottoncandyNum++;
					TileInfo info = mGame.mCurrentStage.GetTileInfo(x, y + 1) as TileInfo;
					if (info != null && info.TileAttribute == Def.TILE_INFO_TYPE.COTTONCANDY_OUT) {
						mCottonCandyGameOver = true;
						return false;
					}
					candyList.Add(candy);
				}
			}
		}
		SwapCottonCandy swap = new SwapCottonCandy();
		// 下から見ていく
		foreach (var c in candyList) {
			// The |= does not short-circuit, so every candy is tried, and all their moves collect
			// into one swap record that is queued only if something moved.
			flag |= MoveCottonCandy(c, swap);
		}
		if (flag) {
			mCottonSwapList.Add(swap);
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_SWAP, -1);
		}
		return flag;
	}

	/// <summary>
	/// Uses the same game-over test as the move step but changes no state.
	/// </summary>
	private bool IsGameOverCottoncandy() {
		for (int y = mPlayArea.yMin; y < mPlayArea.yMax; y++) {
			for (int x = mPlayArea.xMin; x < mPlayArea.xMax; x++) {
				PuzzleTile candy = GetCandy(x, y, false);
				if (candy != null && candy.isCottonCandy) {
					TileInfo info = mGame.mCurrentStage.GetTileInfo(x, y + 1) as TileInfo;
					if (info != null && info.TileAttribute == Def.TILE_INFO_TYPE.COTTONCANDY_OUT) {
						return true;
					}
				}
			}
		}
		return false;
	}

	// 生成
	public void BeforeCottonCandyCreate(int cottoncandyNum, bool move)
	{
		if (mCheckBeforePlayOnce || mCottonCandyGameOver) {
			return;
		}
		if (cottoncandyNum > 5) {
			return;
		}
		int current = mCottonCandyGenerateCount;
		bool forceGeneId = false;
		bool forceStop = current >= mGame.mCurrentStage.CottonCandyLimit;
		if (forceStop) {
			if (mCottonCandyCollectCount + cottoncandyNum >= mGame.mCurrentStage.CottonCandyClearNum) {
				return;
			}
			forceGeneId = true;
			JALTAROLog.I("!!!!!!!!!!風船ギミックでエラー本来起こらないはず!!!!!!!!!!!!!!!");
		}

		List<PuzzleTile> candys = new List<PuzzleTile>();
		// 発生器の上で、下下に何もないもの
		// 縦に並べてく
		for (int y = 0; y < mPlayArea.yMax; y++) {
			for (int x = mPlayArea.xMin; x < mPlayArea.xMax; x++) {
				PuzzleAttribute atr = GetAttribute(x, y);
				if (atr != null && atr.getKind() == Def.TILE_KIND.SPOWNCOTTONCANDY) {
					PuzzleTile candy = GetCandy(x, y + 1, false);
					if (candy == null) {
						continue;
					}
					var pa = GetAttribute(candy.getTilePos());
					// 種生成可能な色付きキャンディか、カラーボムかにしとこ
					var isColor = candy.isColor && candy.isNormalForm;
					var isSpecial = candy.isColor && candy.isSpecialForm;
					var isRainbow = (candy.getForm() == Def.TILE_FORM.RAINBOW);
					if ((isColor || isSpecial || isRainbow) && pa == null && ! candy.isCottonCandy)
					{
						candys.Add(candy);
					}
				}
			}
		}
		if (candys.Count <= 0) {
			return;
		}

		int prevIndex = -1;
		PuzzleTile prevCandy = null;
		// With more than one candidate, the last spawn point is held out for the first try and put
		// back afterwards, so it is not chosen first again while others exist.
		if (candys.Count > 1) {
			prevIndex = candys.FindIndex((obj) => obj.getTilePos().x == mCottonCandyPrevSpawnPoint.x &&
				obj.getTilePos().y == mCottonCandyPrevSpawnPoint.y);
			if (prevIndex >= 0) {
				prevCandy = candys[prevIndex];
				candys.RemoveAt(prevIndex);
			}
		}

		int genNum = 0;
		// Makes up to CottonCandyGeneNum tries, and each try that gets past the frequency roll
		// uses up its candidate.
		for (int i = 0; i < mGame.mCurrentStage.CottonCandyGeneNum; i++) {
			if (current + genNum >= mGame.mCurrentStage.CottonCandyLimit && ! forceGeneId) {
				return;
			}
			if (candys.Count <= 0) {
				return;
			}
			// スキルで種が発生しなければならないとき以外
			if (cottoncandyNum + genNum > 0) {
				if (UnityEngine.Random.Range(0f, 100f) >= mGame.mCurrentStage.CottonCandyFreq) {
					continue;
				}
			}
			// The allowance past the limit is used up by the first try that passes the roll.
			forceGeneId = false;

			int r = UnityEngine.Random.Range(0, candys.Count - 1);
			var c = candys[r];
			IntVector2 pos = c.getTilePos();
			Def.TILE_KIND kind = c.getKind();
			// A rainbow has no colour, so it gets a colour that differs from its neighbours.
			if (! c.isColor) {
				kind = GetRandomColorNotSameNextColor(pos.x, pos.y);
			}
			if (kind != Def.TILE_KIND.NONE) {
				// The crush turns the candy into a cotton candy of that kind, and the spawner at
				// y-1 plays its balloon animation.
				if (c.crush(0, Def.EFFECT_OVERRIDE.DISABLE, 0, kind, Def.TILE_FORM.COTTONCANDY)) {
					RemoveCandy(c, true);
					// クラッシュリストに加える
					mCrushList.Add(c);
					// 風船くん
					PuzzleAttribute attri = GetAttribute(pos.x, pos.y - 1);
					if (attri != null) {
						attri.AnimGenerateBaloon();
					}
					mCottonCandyGenerateCount++;
					genNum++;
				}
				// The spawn point is remembered even if the crush did not start.
				mCottonCandyPrevSpawnPoint = pos;
			}
			candys.RemoveAt(r);
			if (prevCandy != null) {
				candys.Add(prevCandy);
				prevCandy = null;
			}
		}
		// The swap sound plays here only if the move step did not already play it.
		if (! move && genNum > 0) {
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_SWAP, -1);
		}
	}

	/// <summary>
	/// Takes the first mCandyKindNum kinds of useCandyList and drops the colours found at x-1, x+1
	/// and y+1. With four kinds and two dropped, the pick is between the other two; if none are
	/// left it returns NONE.
	/// </summary>
	private Def.TILE_KIND GetRandomColorNotSameNextColor(int cx, int cy) {
		List<Def.TILE_KIND> kindList = new List<Def.TILE_KIND>();
		for (int i = 0; i < mCandyKindNum; i++) {
			kindList.Add(useCandyList[i]);
		}
		var c = GetCandy(cx - 1, cy, false);
		if (c != null && c.isColor) {
			kindList.Remove(c.getKind());
		}
		c = GetCandy(cx + 1, cy, false);
		if (c != null && c.isColor) {
			kindList.Remove(c.getKind());
		}
		c = GetCandy(cx, cy + 1, false);
		if (c != null && c.isColor) {
			kindList.Remove(c.getKind());
		}
		if (kindList.Count <= 0) return Def.TILE_KIND.NONE;
		int r = UnityEngine.Random.Range(0, kindList.Count - 1);
		return kindList[r];
	}

	// 下から見ていく
	protected bool MoveCottonCandy(PuzzleTile candy1, SwapCottonCandy swap)
	{
		Def.DIR dir = Def.DIR.UP;
		IntVector2 pos = candy1.getTilePos();
		IntVector2 pos2 = new IntVector2(pos.x, pos.y + 1);
		// プロペラとベルトがある時は動かさない
		PuzzleAttribute atr = GetAttribute(pos);
		if (atr != null && atr.isCandyCaptor) return false;
		atr = GetAttribute(pos2);
		if (atr != null && atr.isCandyCaptor) return false;
		PuzzleTile candy2 = GetCandy(pos2, false);
		if (candy1.isMovable() && candy2 != null && candy2.isMovable() &&
			! candy2.isCottonCandy)
		{
			swap.mTiles.Add(candy1);
			swap.mTiles.Add(candy2);
			swap.mMoveDirs.Add(dir);
			swap.mMoveDirs.Add(Def.RETURN_DIR[(int)dir]);
			swap.mTelepoYs.Add(0);
			swap.mTelepoYs.Add(0);
			// tii is candy2's entry, which is overwritten below when the stack pushes it farther.
			int tii = swap.mTelepoYs.Count - 1;
			PuzzleTile candy4 = null;
			// わかし・プロペラ対応:
			// 上にどんだけわたあめが積まれてても大丈夫なようにしてみる
			IntVector2 candy3Pos = IntVector2.NullVector;
			int upNum = -1;
			// Walks toward -y and moves every movable cotton candy stacked behind, stopping at the
			// first other tile or a cell under a captor.
			while (true) {
				PuzzleTile c = GetCandy(pos.x, pos.y + upNum, false);
				PuzzleAttribute captor = GetAttribute(pos.x, pos.y + upNum); // わかし・プロペラ対応
				if (c != null && c.isCottonCandy && c.isMovable()) {
					// わかし・プロペラ対応 綿飴が移動可能だからといって移動させない場合が出てきた
					if (captor == null || ! captor.isCandyCaptor) {
						candy3Pos = c.getTilePos();
						swap.mTiles.Add(c);
						swap.mMoveDirs.Add(dir);
						swap.mTelepoYs.Add(0);
						c.move(PuzzleTile.TILE_STATE.SWAP, dir);
						RemoveCandy(c, true);
						candy4 = c;
					} else {
						break;
					}
				} else {
					break;
				}
				upNum--;
			}
			candy1.move(PuzzleTile.TILE_STATE.SWAP, dir);
			// With a stack behind, candy2 is teleported to the cell at y+1 of the last stacked
			// candy and its teleport offset is recorded; for a stack at y-1 and y-2 the offset is
			// -2.
			if (candy4 != null) {
				Vector2 l = GetDefaultCoords(new IntVector2(candy4.getTilePos().x, candy4.getTilePos().y + 1));
				candy2.TelepoAndMove(PuzzleTile.TILE_STATE.SWAP, Def.RETURN_DIR[(int)dir],
					new Vector3(l.x, l.y, candy2.transform.localPosition.y));
				swap.mTelepoYs[tii] = candy3Pos.y - pos.y;
			} else {
				candy2.move(PuzzleTile.TILE_STATE.SWAP, Def.RETURN_DIR[(int)dir]);
			}
			RemoveCandy(candy1, true);
			RemoveCandy(candy2, true);
			return true;
		}
		return false;
	}

	// 発射
	public void GunFire()
    {
        if( mGunFired || mGunLocked )
        {
            return;
        }
        mGunFired = true;       //　発射しました

        List<PuzzleAttribute> gunList = new List<PuzzleAttribute>();
        for( int yy=mPlayArea.yMin; yy<mPlayArea.yMax; ++yy )
		{
			for( int xx=mPlayArea.xMin; xx<mPlayArea.xMax; ++xx )
			{
                PuzzleAttribute pa = GetAttribute( xx, yy, -1 );
				if( pa != null )
                {
                    if(pa.isGun)
                    {
                        gunList.Add(pa);
                    }
                }
            }
        }

        if( gunList.Count > 0 )
        {
            for(int i=0; i<gunList.Count; i++)
            {
                PuzzleAttribute attri = gunList[i];

                IntVector2 pos = attri.getTilePos();
                int dir        = 0;
                int spnum      = 0;

                switch( attri.getKind() )
                {
                case Def.TILE_KIND.GUN_U:
                    dir = 0;        //　上向きって定義です
                    spnum = SpecialGun( pos.x, pos.y, dir );
                    attri.FireGun(spnum);
                    break;
                case Def.TILE_KIND.GUN_R:
                    dir = 1;        //　右向きって定義です
                    spnum = SpecialGun( pos.x, pos.y, dir );
                    attri.FireGun(spnum);
                    break;
                case Def.TILE_KIND.GUN_D:
                    dir = 2;        //　下向きって定義です
                    spnum = SpecialGun( pos.x, pos.y, dir );
                    attri.FireGun(spnum);
                    break;
                case Def.TILE_KIND.GUN_L:
                    dir = 3;        //　左向きって定義です
                    spnum = SpecialGun( pos.x, pos.y, dir );
                    attri.FireGun(spnum);
                    break;
                }
            }

            //SE
            mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_WAVE, 0 );
        }
    }


	/// <summary>
	/// Calls ReChargeGun on every gun on the board; StateBeforePlayWait calls it after the conveyor
	/// turn.
	/// </summary>
	public void ReChargeFire()//　再チャージします
	{
		for( int yy = mPlayArea.yMin; yy < mPlayArea.yMax; ++yy )
		{
			for( int xx = mPlayArea.xMin; xx < mPlayArea.xMax; ++xx )
			{
				PuzzleAttribute pa = GetAttribute( xx, yy, -1 );
				if( pa != null )
				{
					if( pa.isGun )
					{
						pa.ReChargeGun();
					}
				}
			}
		}
	}
}
