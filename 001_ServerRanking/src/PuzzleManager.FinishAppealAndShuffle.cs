/*
 * Decides when a stage is won or lost, shows an idle hint ("appeal") for a swap that would make a
 * match, and reshuffles the board when no such swap exists. UpdateAppealList scans the grid for
 * such swaps. It fills mAppealTiles with the best one, or sets mShuffleRequest when there is none.
 * UpdateIdleTimer counts down from the value ResetIdleTimer sets and then calls AppealStart;
 * AppealStop resets that timer, and AppealEnd empties the list. Shuffle recolors the plain candies
 * and returns false when the new board still has no hint move; maxdelaytime tells callers how long
 * its staggered color wave lasts. A separate booster path collects tiles into mHilightCandyList,
 * dims every other tile, animates the collected ones, and later lights the whole board again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;



public partial class PuzzleManager : MonoBehaviour
{
    /// <summary>
    /// Checks the win condition first and the lose conditions second, and moves mState to WIN or
    /// LOSE. It returns true only when it changed the state, and false when play goes on.
    /// </summary>
    protected virtual bool StageFinishCheck()
    {
		// Reaching BronzeScore is part of every win condition below except EXTRA_STAR, which
		// ignores the score.
		bool isTargetScore = false;
		if (mScore >= mGame.mCurrentStage.BronzeScore)
		{
			isTargetScore = true;
        }

		bool clearCondition = false;
		// A win condition not listed here leaves clearCondition false, so such a stage can only
		// end through the lose checks further down.
		switch (mWinCondition)
        {
		case Def.STAGE_WIN_CONDITION.SCORE:
			clearCondition = isTargetScore;
			break;
		case Def.STAGE_WIN_CONDITION.COLLECT:
			clearCondition = isTargetScore && IsIngredientAllCollected();
			break;
		case Def.STAGE_WIN_CONDITION.EATEN:
			clearCondition = isTargetScore && IsCandyAllEaten();
			break;
		case Def.STAGE_WIN_CONDITION.CLEAN:
			clearCondition = isTargetScore && IsPaperAllCleaned();
			break;
		case Def.STAGE_WIN_CONDITION.ALL_CLEAN:
			clearCondition = isTargetScore && IsCandyEmpty();
			break;
		case Def.STAGE_WIN_CONDITION.SPECIAL_EATEN:
			clearCondition = isTargetScore && IsSpecialCandyAllEaten();
			break;
		case Def.STAGE_WIN_CONDITION.PAIR:
			clearCondition = isTargetScore && IsPairAllCollected();
			break;
		case Def.STAGE_WIN_CONDITION.GROWNUP:
			clearCondition = isTargetScore && IsGrownUpAllCollected();
			break;
        case Def.STAGE_WIN_CONDITION.FINDBUS:
            clearCondition = isTargetScore && IsFindBusAllCollected();
            break;
		case Def.STAGE_WIN_CONDITION.MAKE_LEMONADE:
			clearCondition = isTargetScore && IsLemonadeCollected(0);
			break;
		case Def.STAGE_WIN_CONDITION.HUNGRY_WOODSTOCK:
			// When there is no boss character, this condition stays false however high the score
			// is.
			if (mBossCharacter != null) 
			{
				clearCondition = isTargetScore && mBossCharacter.IsDead ();
			}
			break;
		case Def.STAGE_WIN_CONDITION.COTTONCANDY:	// ふわわステージ
			clearCondition = isTargetScore && IsCottonCandyCollected();
            break;
		case Def.STAGE_WIN_CONDITION.EXTRA_STAR:
			clearCondition = IsExtraStarCollected ();
			break;
		case Def.STAGE_WIN_CONDITION.MAKECANDY:	// 飴っこステージ
			clearCondition = isTargetScore && IsMakeCandyCollected();
			break;
        case Def.STAGE_WIN_CONDITION.COLLECT_COOKIE:	// クッキーフィーバーステージ
            clearCondition = isTargetScore && IsCollectCookieCollected();
               break;
		case Def.STAGE_WIN_CONDITION.COLLECT_BUTTERFLY:
            clearCondition = isTargetScore && IsButterflyCollected();
            break;
        }

      

        // On a TIME stage a met condition does not end the stage here. It becomes a win only once
        // one of the lose checks below fires, in the lost branch.
        if (clearCondition && mLoseCondition != Def.STAGE_LOSE_CONDITION.TIME)
        {
            mState.Change(STATE.WIN);
            return true;
        }

        // While mCollectEffectBusy is above zero, every lose check is put off to a later call. A
        // win has already been tested above, so it is not delayed.
        if (mCollectEffectBusy > 0)
        {
            return false;
        }

        bool lost = false;
        switch (mLoseCondition)
        {
        case Def.STAGE_LOSE_CONDITION.MOVES:
            lost = (mMoves <= 0);
            break;
        case Def.STAGE_LOSE_CONDITION.TIME:
            lost = (mTime <= 0);
            break;
        case Def.STAGE_LOSE_CONDITION.NO_MATCH:
        default:
            break;
        }

        // Too many failed shuffles count as a loss under any lose condition. NO_MATCH stages can
        // only be lost this way or through the two flags below.
        if (mShuffleTryCount > Def.SHUFFLE_TRY_MAXCOUNT)
        {
            lost = true;
        }

        // With no moves left, the time-over flag is cleared, so the timer-timeout effect below is
        // not played.
        if (mMoves <= 0)
        {
            mTimerTimeOver = false;
        }

        if (!lost && mTimerTimeOver)
        {
            // 時間切れ演出
            Def.TILE_KIND kind = TimeOverEffect();
            // The kind returned by TimeOverEffect is used as an index into TIMER_BIG_IMAGE_LIST,
            // so NONE and values at or above MAXNUM are skipped to keep the index in range.
            if (kind != Def.TILE_KIND.NONE && kind < Def.TILE_KIND.MAXNUM)
            {
                mTimerColorChangeArray = new int[1];
                int index = (int)kind;
                mTimerColorChangeArray[0] = TIMER_BIG_IMAGE_LIST[index];
            }
			SetEffectAnimation(EFFECT_ANIMATION_TYPE.TIMER_TIMEOUT);
            lost = true;
        }

        if (!lost && mCottonCandyGameOver)
        {
            SetEffectAnimation(EFFECT_ANIMATION_TYPE.COTTONCANDY_OUT);
            lost = true;
        }

        if (lost)
        {
            // A timed stage that met its clear condition wins at this point instead of losing.
            if (mLoseCondition == Def.STAGE_LOSE_CONDITION.TIME && clearCondition)
            {
				mState.Change(STATE.WIN);
                return true;
            }
            // Input is turned off only on the lose path; the win paths above leave it as it is.
            SetInputEnable(false);
            mState.Change(STATE.LOSE);
            return true;
        }

        return false;
    }



    /// <summary>
    /// Hook for subclasses. It returns false here, so no extra win is reported.
    /// </summary>
    protected virtual bool CheckWin()
	{
        return false;
	}




    /// <summary>
    /// Returns true here, so a caller waiting for this effect to end goes on at once.
    /// </summary>
    protected virtual bool CheckMPAllPlayerWinEffectEnd()
    {
        return true;
    }

    protected virtual void ReadyMPAllPlayerWinEffectEnd()
    {
    }

    /// <summary>
    /// Hook for subclasses. It returns false here, so no extra loss is reported.
    /// </summary>
    protected virtual bool CheckLose()
    {
        return false;
    }

    protected virtual void SendLose_RPC()
    {
    }

    #region Base

    public bool CheckTutorialStage()
    {
		return mGame.CheckTutorialStage();
    }

    protected void ResetIdleTimer()
    {
        // Counts down in seconds, because UpdateIdleTimer subtracts Time.deltaTime from it.
        // Setting it to 2 schedules the hint two idle seconds from now.
        mIdleTimer = 2;
    }

    /// <summary>
    /// アイドルタイマー更新
    /// </summary>
    protected void UpdateIdleTimer()
    {
        if (mGame.mTutorial.IsTutorialPlaying())
        {
            return;
        }
        if (!IsPlaying() || !IsMoveFinishAll(false))
        {
            return;
        }

        // A value at or below zero means the hint has already started. Counting stays stopped
        // until ResetIdleTimer sets it again, so AppealStart runs once per countdown.
        if (mIdleTimer <= 0)
        {
            return;
        }

        mIdleTimer -= Time.deltaTime;
        if (mIdleTimer > 0)
        {
            return;
        }

        AppealStart();
    }

    /// <summary>
    /// アピール開始
    /// </summary>
    protected void AppealStart()
    {
		// When the list is empty, for example after UpdateAppealList set mShuffleRequest, no tile
		// animates and no sound plays.
		if (mAppealTiles.Count > 0) 
		{
			foreach (PuzzleTile puzzletile in mAppealTiles) 
			{
				puzzletile.appeal (false);
			}
			mGame.Sound.PlaySe (Res.SOUND_INDEX.SE_BEGIN_APPEAL, -1, 1f);
		}
    }

    /// <summary>
    /// アピール中か.
    /// </summary>
    /// <returns>アピール中true.</returns>
    public bool IsAppeal()
    {
        // Stays true while a hint move is stored, even after AppealStop has halted its animation.
        return (mAppealTiles.Count > 0);
    }

    /// <summary>
    /// アピール停止
    /// </summary>
    public void AppealStop()
    {
        // The list is kept, so the same hint can play again once the reset idle timer runs out.
        // AppealEnd clears the list instead.
        foreach (PuzzleTile puzzletile in mAppealTiles)
        {
            puzzletile.appealEnd();
        }
        ResetIdleTimer();
    }

    /// <summary>
    /// アピール終了.
    /// </summary>
    public void AppealEnd()
    {
        foreach (PuzzleTile puzzletile in mAppealTiles)
        {
            puzzletile.appealEnd();
        }
        // After this, IsAppeal returns false until UpdateAppealList fills the list again.
        mAppealTiles.Clear();
    }

	/// <summary>
	/// 全てのアピールタイルのアピールを解除.
	/// </summary>
	public void CancelAllAppealEffect()
	{
		// Walks every cell of the field instead of mAppealTiles, so it also stops tiles that are
		// not in the hint list.
		for(int i=mFieldSize.y-1; i>=0; i--){
			for(int j=0;j<mFieldSize.x;j++){
				PuzzleTile puzzleTile = GetCandy (j, i);
				if(puzzleTile != null ){
					puzzleTile.appealEnd ();
				}
			}
		}
	}

    /// <summary>
    /// For each candy, tries a swap with each of its four neighbours and adds up the same-color run
    /// lengths from mNum around the neighbour's cell. Swaps that would give a run of two or more
    /// become candidates; the best one and its run go into mAppealTiles. If no candidate is found,
    /// mShuffleRequest is set and the list stays empty.
    /// </summary>
    protected void UpdateAppealList()
    {
        mShuffleRequest = false;
        mAppealTiles.Clear();

        List<MatchTileInfo> resultList = new List<MatchTileInfo>();
        for (int y = 0; y < mFieldSize.y; ++y)
        {
            for (int x = 0; x < mFieldSize.x; ++x)
            {
                PuzzleTile puzzletile = GetCandy(new IntVector2(x, y));
                if (UpdateAppealListSub_NullOrAttribute(puzzletile, true))
                {
                    continue;
                }

                // ムーブ出来ないキャンディは除外
				if (!UpdateAppealListSub_Movable (puzzletile)) {
					continue;
				}
				PuzzleAttribute attr = GetAttribute(x, y);
				// Records whether the moving candy sits on a spawn point; this is needed for the
				// swap check further down.
				bool onSpawnPoint = attr != null && attr.isSpawnPoint;

                // [x,y]の上下左右に対しての見栄え判定
                for (int r = 0; r < 8; r += 2)
                {
					IntVector2 target = new IntVector2 (x, y) + Def.DIR_OFS [r];
					PuzzleTile tile = GetCandy (target);

                    int match_numV = 0;
                    int match_numH = 0;

                    if (UpdateAppealListSub_NullOrAttribute(tile))
                    {
                        continue;
                    }

					// ムーブ出来ないキャンディは除外
					if (!UpdateAppealListSub_Movable (tile)) {
						continue;
					}
					// neither of two tiles waiting on spawn points is lifted (BeginFloat), so they are not swapped
					PuzzleAttribute targetAttr = GetAttribute(target);
					// A swap between two tiles that both sit on spawn points is never offered as a
					// hint.
					if (onSpawnPoint && targetAttr != null && targetAttr.isSpawnPoint) {
						continue;
					}

                    // Swapping two candies of the same color changes nothing, so such a pair is
                    // not a candidate.
                    if (puzzletile.getKind() == tile.getKind())
                    {
                        continue;
                    }

                    // [x,y]の上下左右と同じ色があるか
                    for (int j = 0; j < 8; j += 2)
                    {
                        // Skips the direction that Def.RETURN_DIR pairs with r, so the cell the
                        // candy moves from is not counted toward its own run.
                        if (Def.RETURN_DIR[r] == (Def.DIR)j)
                        {
                            continue;
                        }
						IntVector2 next = target + Def.DIR_OFS [j];
                        PuzzleTile puzzletile_s = GetCandy(next);
                        if (UpdateAppealListSub_NullOrAttribute(puzzletile_s))
                        {
                            continue;
                        }
                        
                        if (puzzletile.getKind() == puzzletile_s.getKind())
                        {
                            // マッチするか
                            if (j == 0 || j == 4)
                            {
								if(IsInField(next.x,next.y)){
									match_numV += mNum [next.y, next.x].y; 
								}                                
                            }
                            else if (j == 2 || j == 6)
                            {
								if(IsInField(next.x,next.y)){
									match_numH += mNum [next.y, next.x].x; 
								}  
                            }
                        }
                    }

                    // Example: one candy of the same color above the target and one below it, each
                    // with mNum.y of 1, give match_numV = 2. Moving [x,y] there would then
                    // complete a vertical three.
                    if ((match_numV >= 2) || (match_numH >= 2))
                    {
                        // 片側の連鎖数のみになるように
                        if (match_numV < 2)
                        {
                            match_numV = 0;
                        }
                        if (match_numH < 2)
                        {
                            match_numH = 0;
                        }

                        resultList.Add(new MatchTileInfo(new IntVector2(x, y), (Def.DIR)r, match_numV, match_numH));
                    }
                }

            }
        }


        // No swap was found anywhere, so a shuffle is flagged for the caller and mAppealTiles is
        // left empty.
        if (resultList.Count == 0)
        {
            mShuffleRequest = true;
            return;
        }


        // 連鎖の多い順にソート
        resultList.Sort(MatchTileInfoSorter);

        // トップのタイルをセット
		MatchTileInfo topData = resultList [0];
		// Only the first entry after sorting is used; all other candidates are dropped.
		PuzzleTile topTile = GetCandy(topData.pos);
        mAppealTiles.Add(topTile);

        // マッチした方向に同じ色を格納
		IntVector2 topNext = topData.pos + Def.DIR_OFS[(int)topData.dir];
        // Collects the run on each axis whose count is still nonzero. The walk starts one step
        // past the target cell and skips the direction leading back to the moved candy.
        for (int r = 0; r < 8; r += 2)
        {
            if (Def.RETURN_DIR[(int)topData.dir] == (Def.DIR)r)
            {
                continue;
            }

            if (r == 0 || r == 4)
            {
                if (topData.numV == 0)
                {
                    continue;
                }
            }
            else if (r == 2 || r == 6)
            {
                if (topData.numH == 0)
                {
                    continue;
                }
            }

            // 方向ごとに連鎖リスト取得
			IntVector2 pos = topNext + Def.DIR_OFS[r];
            // The walk stops at the first null, attribute, SPECIAL, pearl oyster or
            // different-color tile, so only the unbroken run is added.
            while (true)
            {
                PuzzleTile puzzletile = GetCandy(pos);
                if (UpdateAppealListSub_NullOrAttribute(puzzletile))
                {
                    break;
                }
				if(topTile.getKind() == puzzletile.getKind()){
					mAppealTiles.Add(puzzletile);
				}else{
					break;
				}
				pos += Def.DIR_OFS[r];
            }

        }

    }

    /// <summary>
    /// Returns true when a tile has to be left out of the hint scan. Null tiles, attribute tiles,
    /// SPECIAL kinds and pearl oysters are always left out. With firstCandy set, exitable, pair,
    /// popcorn, lemon, marshmallow, cookie and silk hat tiles are also left out, but only as the
    /// candy being moved.
    /// </summary>
    protected bool UpdateAppealListSub_NullOrAttribute(PuzzleTile tile, bool firstCandy = false)
    {
        if (tile == null)
        {
            return true;
        }
        if (tile.isAttributeTile)
        {
            return true;
        }
        if (firstCandy)
        {
            if (tile.isExitableTile || tile.isPair || tile.isPopCorn || tile.isExitableLemonTile || tile.isMarshmallow || tile.isPearlOyster)
            {
                return true;
            }

        }
        if (tile.getKind() == Def.TILE_KIND.SPECIAL)
        {
            return true;
        }
        if (firstCandy)
        {
            if (tile.isFCookie || tile.isSilkHat)
            {
                return true;
            }
        }

        if (tile.isPearlOyster) {
            return true;
        }

        return false;
    }

	/// <summary>
	/// A null tile counts as not movable. Any other tile is movable unless the attribute on its
	/// cell is a candy captor.
	/// </summary>
	protected bool UpdateAppealListSub_Movable(PuzzleTile tile){
		if (tile == null) {
			return false;
		}
		IntVector2 pos = tile.getTilePos ();
		PuzzleAttribute attribute = GetAttribute (pos.x, pos.y);
		if (attribute != null) {
			if (attribute.isCandyCaptor) {
				return false;
			}
		}
		return true;
	}

    /// <summary>
    /// ブースター使用時アピール
    /// </summary>
    protected void AppealBooster7Start()
    {
        // Needs at least one listed tile; otherwise nothing is dimmed and no sound plays.
        if (mHilightCandyList.Count < 1)
        {
            return;
        }

        // ハイライト対象以外は暗くする.
        AppealHighlight(mHilightCandyList);

        // アピール開始.
        for (int i = 0; i < mHilightCandyList.Count; i++)
        {
            PuzzleTile tile = mHilightCandyList[i];

            // ブースターキャンディ以外を対象とする.
            if (tile != mTargetCandy2)
            {
                tile.appeal(false);
                continue;
            }
        }

        mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_BEGIN_APPEAL, -1, 1.0f);
    }

    /// <summary>
    /// アピール停止.
    /// </summary>
    public void AppealBooster7Stop()
    {
        // Does the same as AppealBooster7End: ends each listed tile's animation and removes the
        // dimming. mHilightCandyList itself is kept.
        for (int i = 0; i < mHilightCandyList.Count; i++)
        {
            PuzzleTile tile_s = mHilightCandyList[i];
            tile_s.appealEnd();
        }
    
        AppealHighlightEnd();
    }

    /// <summary>
    /// アピール終了.
    /// </summary>
    public void AppealBooster7End()
    {
        for (int i = 0; i < mHilightCandyList.Count; i++)
        {
            PuzzleTile tile_s = mHilightCandyList[i];
            tile_s.appealEnd();
        }

        AppealHighlightEnd();
    }

    /// <summary>
    /// ハイライト.
    /// </summary>
    /// <param name="list">List.</param>
    protected void AppealHighlight(List<PuzzleTile> list)
    {
        // Assigning the list shares it by reference, so later changes to mHilightCandyList also
        // change what the tutorial holds.
        mGame.mTutorial.mHighlightList = list;
        for (int y = 0; y < mFieldSize.y; ++y)
        {
            for (int x = 0; x < mFieldSize.x; ++x)
            {
                PuzzleTile puzzletile = GetCandy(x, y);
                if (puzzletile != null)
                {
                    // Each cell's candy and its attribute layers 0 and 1 are dimmed unless the
                    // list holds them. IndexOf searches the list from the start for every tile.
                    if (list.IndexOf(puzzletile) == -1)
                    {
                        puzzletile.SetHilightActivate(false);
                    }
                }

                puzzletile = GetAttribute(x, y, 0);
                if (puzzletile != null)
                {
                    if (list.IndexOf(puzzletile) == -1)
                    {
                        puzzletile.SetHilightActivate(false);
                    }
                }

                puzzletile = GetAttribute(x, y, 1);
                if (puzzletile != null)
                {
                    if (list.IndexOf(puzzletile) == -1)
                    {
                        puzzletile.SetHilightActivate(false);
                    }
                }
            }
        }

        // Every find gimmick is dimmed, whatever the list contains.
        for (int i = 0; i < mFindGimmicks.Count; i++)
        {
            FindGimmick gimmick = mFindGimmicks[i];
            gimmick.SetHilightActivate(false);
        }
    }

    /// <summary>
    /// ハイライトを戻す処理.
    /// </summary>
    protected void AppealHighlightEnd()
    {
        // Lights every candy, both attribute layers and every gimmick, not only the ones dimmed
        // before.
        for (int y = 0; y < mFieldSize.y; ++y)
        {
            for (int x = 0; x < mFieldSize.x; ++x)
            {
                PuzzleTile puzzletile = GetCandy(x, y);
                if (puzzletile != null)
                {
                    puzzletile.SetHilightActivate(true);
                }

                puzzletile = GetAttribute(x, y, 0);
                if (puzzletile != null)
                {
                    puzzletile.SetHilightActivate(true);
                }

                puzzletile = GetAttribute(x, y, 1);
                if (puzzletile != null)
                {
                    puzzletile.SetHilightActivate(true);
                }
            }
        }

        for (int i = 0; i < mFindGimmicks.Count; i++)
        {
            FindGimmick gimmick = mFindGimmicks[i];
            gimmick.SetHilightActivate(true);
        }
    }

    /// <summary>
    /// ハイライト対象リストを作成.
    /// </summary>
    public void UpdateAppealBooster7List(PuzzleTile a_target)
    {
        mHilightCandyList.Clear();
        // Empties mAppealTiles so the normal idle hint does not run alongside the booster
        // highlight.
        AppealEnd(); // リストを空にする

        /* ハイライト対象リスト作成  */

        // キャンディの色全てを対象とする
        if (a_target == null)
        {
            // With no target, every cell of mPlayArea is scanned, with the max bounds excluded. A
            // cell that has an attribute counts only when that attribute is paper, and pearl
            // oysters are never added.
            PuzzleTile tile;
            for (int y = mPlayArea.yMin; y < mPlayArea.yMax; ++y)
            {
                for (int x = mPlayArea.xMin; x < mPlayArea.xMax; ++x)
                {
                    // 景品の入った紙
                    tile = GetAttribute(x, y);
                    if (tile != null)
                    {
                        if (tile.isPaper) 
						{
							tile = GetCandy(x, y);
							if (tile != null && !tile.isPearlOyster) 
							{
								mHilightCandyList.Add (tile);
							}
                        }
                    }
                    else
                    {
						tile = GetCandy(x, y);
						if (tile != null && !tile.isPearlOyster) 
						{
							mHilightCandyList.Add (tile);
						}
                    }
                }
            }
        }
        else // 選択したブースター周り8マスの範囲対象
        {
            IntVector2 a_pos = a_target.getTilePos();
            // The target tile itself is added first. Its four neighbours are then visited with one
            // more step of recursion each.
            mHilightCandyList.Add(a_target);

            GetIsAppealBooster7Tile(new IntVector2(a_pos.x + 1, a_pos.y), 1); // 右
            GetIsAppealBooster7Tile(new IntVector2(a_pos.x, a_pos.y + 1), 1); // 上
            GetIsAppealBooster7Tile(new IntVector2(a_pos.x - 1, a_pos.y), 1); // 左
            GetIsAppealBooster7Tile(new IntVector2(a_pos.x, a_pos.y - 1), 1); // 下
        }
    }

    /// <summary>
    /// ハイライト対象リストを作成するための調査関数.
    /// </summary>
    public void GetIsAppealBooster7Tile(IntVector2 a_pos, int count)
    {
        // Handles one cell and, while count is above zero, calls itself on the four neighbours
        // with count - 1. Example: a start with count 1 handles its own cell, then four calls with
        // count 0 handle only their own cells. This way the booster's calls reach cells up to two
        // steps from the target.
        PuzzleTile tile = null;

        if (!CheckArea(a_pos))
        {
            if (count > 0)
            {
                GetIsAppealBooster7Tile(new IntVector2(a_pos.x + 1, a_pos.y), count - 1); // 右
                GetIsAppealBooster7Tile(new IntVector2(a_pos.x, a_pos.y + 1), count - 1); // 上
                GetIsAppealBooster7Tile(new IntVector2(a_pos.x - 1, a_pos.y), count - 1); // 左
                GetIsAppealBooster7Tile(new IntVector2(a_pos.x, a_pos.y - 1), count - 1); // 下
            }
            else
            {
                return;
            }
        }

        tile = GetAttribute(a_pos);
        if (tile != null)
        {
            if (tile.isPaper)
            {
				tile = GetCandy(a_pos);
				if (tile != null && !tile.isPearlOyster) 
				{
					mHilightCandyList.Add(tile);
				}
            }
        }
        else
        {
			tile = GetCandy(a_pos);
			if (tile != null && !tile.isPearlOyster) 
			{
				mHilightCandyList.Add(tile);
			}
        }

        if (count > 0)
        {
            GetIsAppealBooster7Tile(new IntVector2(a_pos.x + 1, a_pos.y), count - 1); // 右
            GetIsAppealBooster7Tile(new IntVector2(a_pos.x, a_pos.y + 1), count - 1); // 上
            GetIsAppealBooster7Tile(new IntVector2(a_pos.x - 1, a_pos.y), count - 1); // 左
            GetIsAppealBooster7Tile(new IntVector2(a_pos.x, a_pos.y - 1), count - 1); // 下
        }
    }

    /// <summary>
    /// Moves a_tile to a_target's local position along a quadratic Bézier curve. It calls callback
    /// with false before the move and with true after it.
    /// </summary>
    protected IEnumerator StartBooster7SwapAnime(PuzzleTile a_tile, PuzzleTile a_target, bool a_moveUp, Action<bool> callback)
    {
        if (callback != null) callback(false);

        PuzzleTile candy_s = a_tile;

        Vector3 basePos = new Vector3(a_tile.transform.localPosition.x, a_tile.transform.localPosition.y, a_tile.transform.localPosition.z); // 中心となるベクトルの開始点
        Vector3 targetPos = new Vector3(a_target.transform.localPosition.x, a_target.transform.localPosition.y, a_target.transform.localPosition.z); // 基点の終点
        Vector3 direction = targetPos - basePos; // 基点から終点に向けた方向ベクトル
        // Rotates the direction vector by 45 degrees. Example: a move of (1,0) gives rotVec
        // (0.707, 0.707); scaled by 0.707, this puts the control point at basePos + (0.5, 0.5), so
        // the path bulges half a step to the left of the line of travel.
        Vector3 rotVec = new Vector3(direction.x * Mathf.Cos(Mathf.PI / 4) - direction.y * Mathf.Sin(Mathf.PI / 4), direction.x * Mathf.Sin(Mathf.PI / 4) + direction.y * Mathf.Cos(Mathf.PI / 4), targetPos.z);
        Vector3 controlPos = 0.707f * rotVec + basePos; // 制御点。方向ベクトルと45度で交差するように回転させ、ベクトル長を適宜調整
        float temp_z = a_tile.transform.localPosition.z;

        float progress = 0f; // ベジエ曲線の進行度
        // Progress is measured in degrees and fed through sin, so t eases toward 1 as progress
        // nears 90. The step size starts at 250 per second and drops by 5 each frame until it
        // reaches 10.
        float deltaScale = 250f;
        Vector3 currentPos = basePos;

        yield return 0;

        while (progress < 90.0f)
        {
            float step = Time.deltaTime * deltaScale;
            progress += step;
            if(deltaScale > 10)
                deltaScale -= 5; 

            float t = Mathf.Sin(Mathf.Deg2Rad * progress);
            float x = t * t * targetPos.x + 2.0f * t * (1.0f - t) * controlPos.x + (1.0f - t) * (1.0f - t) * basePos.x;
            float y = t * t * targetPos.y + 2.0f * t * (1.0f - t) * controlPos.y + (1.0f - t) * (1.0f - t) * basePos.y;
            // z is held at -2.5 while the candy is in flight; the saved z is restored after the
            // loop ends.
            currentPos = new Vector3(x, y, -2.5f);
            candy_s.transform.localPosition = currentPos;

            direction = targetPos - currentPos;
            // A magnitude is never negative, so this break only fires when the candy lands exactly
            // on the target.
            if (direction.magnitude <= 0.0f)
            {
                break;
            }

            yield return 0;
        }
        yield return 0;

        currentPos.z = temp_z;
        candy_s.transform.localPosition = currentPos;

        if (callback != null) callback(true);

        yield break;
    }


    /// <summary>
    /// Runs three passes over the same tiles: removes the plain colored candies, refills each with
    /// random colors, and then animates the change. Between the second and third passes,
    /// UpdateAppealList checks that the new board has a hint move.
    /// </summary>
    protected bool Shuffle(bool initialShuffle, out float maxdelaytime)
	{
        AppealStop();
        maxdelaytime = 0.0f;
	
		for(int i=0; i<mFieldSize.y; i++){	
			for(int j=0;j<mFieldSize.x;j++){	

                // 初期盤面生成量の時は抜け(玉盤面の場合もう一回上書きする)
                if (initialShuffle == true)
                {
                    // With initialShuffle set, a cell whose stage data gives a kind other than
                    // NONE keeps its placed candy. Only cells left to random generation are
                    // shuffled.
                    ITile stile = mGame.mCurrentStage.GetTile(j, i);
                    if (stile.Kind != Def.TILE_KIND.NONE)
                    {
                        continue;
                    }
                }

				PuzzleTile pt = GetCandy(j ,i);
                // The same filter (normal form, colored, not an appearing silk hat, not a made
                // candy) is used in every pass and in the snapshot methods, so one set of tiles is
                // removed, recolored and animated.
                if (pt != null && pt.isNormalForm && pt.isColor && !pt.isAppearSilkHat && !pt.isMakedCandy)
                {
					RemoveCandy(pt, true);
				}
			}
		}

		for(int i=0; i<mFieldSize.y; i++){	
			for(int j=0;j<mFieldSize.x;j++){
                // 初期盤面生成量の時は抜け(玉盤面の場合もう一回上書きする)
                if (initialShuffle == true)
                {
                    ITile tile = mGame.mCurrentStage.GetTile(j, i);
                    if (tile.Kind != Def.TILE_KIND.NONE)
                    {
                        continue;
                    }
                }

				PuzzleTile pt = GetCandy(j ,i, true);
                if (pt != null && pt.isNormalForm && pt.isColor && !pt.isAppearSilkHat && !pt.isMakedCandy)
                {
					// Each try places the candy and reads the horizontal and vertical run lengths
					// through its cell. A run of three or more removes the candy again and draws
					// another color.
					while(true)
					{
						Def.TILE_KIND kind = RandomCandy();
						pt.changeColorForShuffle(kind, 0);
						PlaceCandy(new IntVector2(j, i), pt);

						int numH = GetCandyNumH(j, i);
		                int numV = GetCandyNumV(j, i);
						if(numH < 3 && numV < 3){
		                    break;
		                }
						RemoveCandy(pt, true);
					}
				}
			}
		}


        /* 規定以上一致していないとシャッフルさせない */
        UpdateAppealList();
        // If the recolored board still has no hint move, Shuffle returns false before the visual
        // pass; the new colors have already been placed.
        if (mShuffleRequest)
        {
            return false;
        }

        // 最後に演出
		for (int i = 0; i < mFieldSize.y; i++)
		{	
			for (int j = 0; j < mFieldSize.x;j++)
			{
                // 初期盤面生成量の時は抜け(玉盤面の場合もう一回上書きする)
                if (initialShuffle == true)
                {
                    ITile tile = mGame.mCurrentStage.GetTile(j, i);
                    if (tile.Kind != Def.TILE_KIND.NONE)
                    {
                        continue;
                    }
                }

				PuzzleTile pt = GetCandy(j ,i, true);
                if (pt != null && pt.isNormalForm && pt.isColor && !pt.isAppearSilkHat && !pt.isMakedCandy)
                {
                    // An initial shuffle reinitializes each tile at once; a later shuffle delays
                    // each change by the cell's distance from (0,0).
                    if (initialShuffle == true)
                    {
                        pt.Init(pt.getKind(), pt.getForm(), -1);
                    }
                    else
                    {
                        // The delay is 0.15 per cell of distance from (0,0); for example, cell
                        // (3,4) waits sqrt(25) × 0.15 = 0.75. maxdelaytime ends as the largest
                        // delay, so the caller knows when the wave is over.
                        float wait_time = ((float)Math.Sqrt(j * j + i * i) * 0.15f);
                        if (wait_time > maxdelaytime)
                        {
                            maxdelaytime = wait_time;
                        }
                        pt.changeColorForShuffle(pt.getKind(), wait_time); // 見た目だけ
                    }					
				}
			}
		}


        return true;
    }

    /// <summary>
    /// Replays Shuffle's staggered color wave on the same set of tiles without changing any kind.
    /// It always returns true.
    /// </summary>
    protected bool ShuffleEffectOnly(out float maxdelaytime)
    {
        maxdelaytime = 0.0f;

        // 最後に演出
        for (int i = 0; i < mFieldSize.y; i++)
        {
            for (int j = 0; j < mFieldSize.x; j++)
            {
                PuzzleTile pt = GetCandy(j, i, true);
                if (pt != null && pt.isNormalForm && pt.isColor && !pt.isAppearSilkHat && !pt.isMakedCandy)
                {
                    float wait_time = ((float)Math.Sqrt(j * j + i * i) * 0.15f);
                    if (wait_time > maxdelaytime)
                    {
                        maxdelaytime = wait_time;
                    }
                    pt.changeColorForShuffle(pt.getKind(), wait_time); // 見た目だけ
                }
            }
        }


        return true;
    }

    /// <summary>
    /// 移動不可を検出するため、現在の盤面情報を取得する.
    /// </summary>
    /// <returns>取得した盤面情報.</returns>
    /// <param name="initialShuffle">true:初期設定.</param>
    protected List<SafeTileInfo> GetTileSnapShot(bool initialShuffle)
    {
        // Records the position, kind and form of each candy that Shuffle would touch, so that
        // SetTileSnapShot can put the same colors back later.
        List<SafeTileInfo> snapshot = new List<SafeTileInfo>();

        for (int i = 0; i < mFieldSize.y; i++)
        {
            for (int j = 0; j < mFieldSize.x; j++)
            {
                // 初期盤面生成量の時は抜け(玉盤面の場合もう一回上書きする)
                if (initialShuffle == true)
                {
                    ITile tile = mGame.mCurrentStage.GetTile(j, i);
                    if (tile.Kind != Def.TILE_KIND.NONE)
                    {
                        continue;
                    }
                }

                PuzzleTile pt = GetCandy(j, i);
                if (pt != null && pt.isNormalForm && pt.isColor && !pt.isAppearSilkHat && !pt.isMakedCandy)
                {
                    SafeTileInfo info = new SafeTileInfo(j, i, pt.getKind(), pt.getForm());
                    snapshot.Add(info);
                }
            }
        }

        return snapshot;
    }

    /// <summary>
    /// For each saved cell whose candy still passes the shuffle filter, removes the candy and
    /// places it again with the saved kind, then runs the same initial or delayed visual step as
    /// Shuffle. Cells not in the snapshot are left as they are. Rebuilding the hint list at the end
    /// may set mShuffleRequest.
    /// </summary>
    protected void SetTileSnapShot(List<SafeTileInfo> _snapshot, bool initial, out float maxdelaytime)
    {
        AppealStop();
        maxdelaytime = 0.0f;


        for (int i = 0, max = _snapshot.Count; i < max; i++)
        {
            SafeTileInfo info = _snapshot[i];
            int x = info.x;
            int y = info.y;
            // 配置
            PuzzleTile pt = GetCandy(x, y, true);
            if (pt != null && pt.isNormalForm && pt.isColor && !pt.isAppearSilkHat && !pt.isMakedCandy)
            {
                RemoveCandy(pt, true);
                pt.changeColorForShuffle(info.kind, 0);
                PlaceCandy(new IntVector2(x, y), pt);


                // 最後に演出
                if (pt.isNormalForm && pt.isColor && !pt.isAppearSilkHat && !pt.isMakedCandy)
                {
                    if (initial == true)
                    {
                        pt.Init(pt.getKind(), pt.getForm(), -1);
                    }
                    else
                    {
                        float wait_time = ((float)Math.Sqrt(x * x + y * y) * 0.15f);
                        if (wait_time > maxdelaytime)
                        {
                            maxdelaytime = wait_time;
                        }
                        pt.changeColorForShuffle(pt.getKind(), wait_time); // 見た目だけ
                    }
                }
            }
        }

        UpdateAppealList();

    }


    /// <summary>
    /// Runs without end. While play is on, it sparkles every jewel and pearl candy every three
    /// seconds; while play is off, it checks again once per second.
    /// </summary>
    protected IEnumerator TileEffectUpdate()
    {
        while (true)
        {
            if (!IsPlaying())
            {
                yield return new WaitForSeconds(1);
                continue;
            }

            // 玉をキラキラさせるエフェクトコード.
            for (int y = mFieldSize.y - 1; y >= 0; --y)
            {
                for (int x = 0; x < mFieldSize.x; ++x)
                {
                    PuzzleTile tile = GetCandy(x, y);
                    if (tile != null)
                    {
                        if (tile.isJewel)
                        {
                            tile.CreateJewelEffect();
                        }
                        else if (tile.isPearl)
                        {
                            tile.CreatePearlEffect();
                        }
                    }
                }
            }

            yield return new WaitForSeconds(3);
        }
    }

    protected void StartTileEffectUpdate()
    {
        // Each call starts a new coroutine instance, so two calls run two loops side by side.
        StartCoroutine(TileEffectUpdate());
    }

    protected void StopTileEffectUpdate()
    {
        JALTAROLog.I("StopTileEffectUpdate");
        StopCoroutine("TileEffectUpdate");
    }



	/// <summary>
	/// 他のプレイヤー操作待ち
	/// </summary>
	protected void CheckAutoPlayWait ()
	{
		// Does nothing unless auto play is on and CanAutoPlay allows it.
		if (!mGame.mAutoPlayMode) {
			return;
		}

		if (!CanAutoPlay ()) {
			return;
		}

		// チェック時間更新
		mAutoPlayCheckTime -= Time.deltaTime;

		// The check time keeps counting down during tutorials and while tiles move. The list is
		// built and run on the first settled frame after it expires.
		if (mGame.mTutorial.IsTutorialPlaying ()) {
			return;
		}

		if (!IsMoveFinishAll (false)) {
			return;
		}

		// 一定時間経過でチェック&実行開始
		if (mAutoPlayCheckTime <= 0) {
			// The next check comes after a random wait between 0 and 0.5 seconds.
			mAutoPlayCheckTime = UnityEngine.Random.Range(0.0f,0.5f);
			UpdateAutoPlayList (true);
			ExeAutoPlayList ();
		}
	}

	/// <summary>
	/// 特殊玉同士の移動パターンを判定
	/// </summary>
	private MEARGE_KIND GetCandyMergeKind( Def.TILE_FORM _form0, Def.TILE_FORM _form1 ){
		// The result does not depend on order for WAVE_V, WAVE_H, BOMB and RAINBOW, and WAVE_V
		// paired with WAVE_H gives WAVE_WAVE. BOMB_B counts as a bomb only as the second form; as
		// the first form it matches no case and gives NORMAL.
		switch (_form0) {
		case Def.TILE_FORM.WAVE_V:
		case Def.TILE_FORM.WAVE_H:

			switch (_form1) {
			case Def.TILE_FORM.WAVE_V:
			case Def.TILE_FORM.WAVE_H:
				return MEARGE_KIND.WAVE_WAVE;
			case Def.TILE_FORM.BOMB:
			case Def.TILE_FORM.BOMB_B:
				return MEARGE_KIND.WAVE_BOMB;
			case Def.TILE_FORM.RAINBOW:
				return MEARGE_KIND.WAVE_RAINBOW;
			default:
				return MEARGE_KIND.NORMAL;
			}
		case Def.TILE_FORM.BOMB:

			switch (_form1) {
			case Def.TILE_FORM.WAVE_V:
			case Def.TILE_FORM.WAVE_H:
				return MEARGE_KIND.WAVE_BOMB;
			case Def.TILE_FORM.BOMB:
			case Def.TILE_FORM.BOMB_B:
				return MEARGE_KIND.BOMB_BOMB;
			case Def.TILE_FORM.RAINBOW:
				return MEARGE_KIND.BOMB_RAINBOW;
			default:
				return MEARGE_KIND.NORMAL;
			}

		case Def.TILE_FORM.RAINBOW:

			switch (_form1) {
			case Def.TILE_FORM.WAVE_V:
			case Def.TILE_FORM.WAVE_H:
				return MEARGE_KIND.WAVE_RAINBOW;
			case Def.TILE_FORM.BOMB:
			case Def.TILE_FORM.BOMB_B:
				return MEARGE_KIND.BOMB_RAINBOW;
			case Def.TILE_FORM.RAINBOW:
				return MEARGE_KIND.RAINBOW_RAINBOW;
			default:
				return MEARGE_KIND.NORMAL;
			}
		}
		return MEARGE_KIND.NORMAL;

	}

    #endregion Base
}
