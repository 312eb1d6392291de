/*
 * Decides what tile fills each empty spawn cell, and checks whether each stage goal count has been
 * reached. FillCandyCheck visits every spawn point whose cell is empty. For each one it tries, in
 * order, a collect ingredient, a pair piece and a lemonade ingredient. If none of those is placed,
 * it walks a chain of gimmick tiles, each limited by a per-stage count and a percent frequency,
 * and otherwise falls back to a weighted random color candy that may get a bonus form. Spawn
 * counts are lowered by one through AddSpawnCount(-1) whenever a budgeted piece is chosen, and the
 * generate counters carry over between calls. The Is*Collected and Is*AllEaten checks compare exit
 * counts from GetExitCount against targets in mGame.mCurrentStage.
 */
using UnityEngine;
using System;
using static AkiraEngine;

public partial class PuzzleManager : MonoBehaviour {

    /// <summary>
    /// Returns true only under the COLLECT win condition, when at least one of the four ingredient
    /// kinds still has a spawn count above zero and the cell at (x, y-1) has no attribute or one
    /// flagged isThrough.
    /// </summary>
    protected bool HasIngredient(int x, int y) {
		if ( mWinCondition == Def.STAGE_WIN_CONDITION.COLLECT ) {
			if ( GetSpawnCount( Def.TILE_KIND.INGREDIENT0 ) > 0 ||
				 GetSpawnCount( Def.TILE_KIND.INGREDIENT1 ) > 0 ||
				 GetSpawnCount( Def.TILE_KIND.INGREDIENT2 ) > 0 ||
				 GetSpawnCount( Def.TILE_KIND.INGREDIENT3 ) > 0 ) {
				
				PuzzleAttribute attr;
				attr = GetAttribute( x, y-1, -1 );
				if ( attr == null || attr.isThrough ) {
					return true;
				}
			}
		}
		return false;
	}
	
	
	/// <summary>
	/// The third argument gets the exit count from RandomIngredient. For example, max 5 with remain
	/// 3 and dropped 2 gives 5 &gt;= 5, so true; remain 3 and dropped 1 gives false. A zero max or
	/// zero remain always gives false.
	/// </summary>
	protected bool IsIngredientSpawnable( int max, int remain, int dropped ) {
		if ( max > 0 && remain > 0 ) {
			if ( remain + dropped >= max ) {
				return true;
			}
		}
		return false;
	}
	
	
	protected Def.TILE_KIND RandomIngredient( bool subtract=true ) {
		Def.TILE_KIND ingredient = Def.TILE_KIND.NONE;
		
		// Random.value above 0.5 returns NONE straight away, so only about half of the calls go on
		// to try an ingredient.
		if ( UnityEngine.Random.value > 0.5f ) {
			return Def.TILE_KIND.NONE;
		}
		
		// Up to three random picks from RANDOM_INGREDIENTS. A pick that matches none of the four
		// cases keeps max at 0 and so can never pass IsIngredientSpawnable; the loop then tries
		// again.
		for ( int i = 0; i < 3; i++ ) {
			int listNum = RANDOM_INGREDIENTS.Length;
			int rand = UnityEngine.Random.Range( 0, listNum );
			ingredient = RANDOM_INGREDIENTS[ rand ];
			
			int max = 0;
			switch ( ingredient ) {
			case Def.TILE_KIND.INGREDIENT0:
				max = mGame.mCurrentStage.Ingredient0;
				break;
				
			case Def.TILE_KIND.INGREDIENT1:
				max = mGame.mCurrentStage.Ingredient1;
				break;
				
			case Def.TILE_KIND.INGREDIENT2:
				max = mGame.mCurrentStage.Ingredient2;
				break;
				
			case Def.TILE_KIND.INGREDIENT3:
				max = mGame.mCurrentStage.Ingredient3;
				break;
			}
			if ( IsIngredientSpawnable( max, GetSpawnCount(ingredient), GetExitCount(ingredient) ) ) {
				// With subtract false the caller learns the kind without using up one of its spawn
				// count.
				if ( subtract ) {
					AddSpawnCount( ingredient, -1, false );
				}
				return ingredient;
			}
		}
		return Def.TILE_KIND.NONE;
	}

	
	/// <summary>
	/// A stage target of 0 is met by any exit count of zero or more, so unused ingredient slots do
	/// not block the result.
	/// </summary>
	protected bool IsIngredientAllCollected() {
		if ( GetExitCount( Def.TILE_KIND.INGREDIENT0 ) >= mGame.mCurrentStage.Ingredient0 &&
			 GetExitCount( Def.TILE_KIND.INGREDIENT1 ) >= mGame.mCurrentStage.Ingredient1 &&
			 GetExitCount( Def.TILE_KIND.INGREDIENT2 ) >= mGame.mCurrentStage.Ingredient2 &&
			 GetExitCount( Def.TILE_KIND.INGREDIENT3 ) >= mGame.mCurrentStage.Ingredient3 ) {
			return true;
		}
		return false;
	}

	
	/// <summary>
	/// Under the PAIR win condition, the budget is read from the PAIR0_L spawn count. On a true
	/// result kind is always PAIR0_L; on false it stays NONE.
	/// </summary>
	protected bool HasSpawnedPair( int x, int y, out Def.TILE_KIND kind ) {
		kind = Def.TILE_KIND.NONE;
		if ( mWinCondition == Def.STAGE_WIN_CONDITION.PAIR ) {
			int pair_point = GetSpawnCount( Def.TILE_KIND.PAIR0_L );
			if ( pair_point > 0 ) {
				PuzzleAttribute attr;
				attr = GetAttribute( x, y-1, -1 );
				if ( attr == null || attr.isThrough ) {
					// A pair already sitting at (x, y-1), or this cell matching the last pair
					// spawn point, blocks a new pair here. This keeps pairs from stacking in one
					// column.
					PuzzleTile candy = GetCandy( x, y-1 );
					if ( candy != null && candy.isPair ) {
						return false;
					} else if ( x == mPair0PrevSpawnPoint.x && y == mPair0PrevSpawnPoint.y ) {
						return false;
					} else if ( isPairLSpawnPoint( x, y ) || isPairRSpawnPoint( x, y ) ) {
						int puzzlePairCount = GetPairTiles().Length;
						JALTAROLog.I( string.Format( "Pair in Area {0}", puzzlePairCount ) );
						if ( puzzlePairCount < 8 ) {
							kind = Def.TILE_KIND.PAIR0_L;
							return true;
						}
					}
				}
			}
		}
		return false;
	}
	
	
	/// <summary>
	/// Linear scan of mSpawnPairLPoints for an exact x and y match.
	/// </summary>
	protected bool isPairLSpawnPoint( int x, int y ) {
		for ( int i = 0; i < mSpawnPairLPoints.Count; i++ ) {
			IntVector2 point = mSpawnPairLPoints[ i ];
			if ( point.x == x && point.y == y ) {
				return true;
			}
		}
		return false;
	}
	
	
	/// <summary>
	/// Same scan over mSpawnPairRPoints.
	/// </summary>
	protected bool isPairRSpawnPoint( int x, int y ) {
		for ( int i = 0; i < mSpawnPairRPoints.Count; i++ ) {
			IntVector2 point = mSpawnPairRPoints[ i ];
			if ( point.x == x && point.y == y ) {
				return true;
			}
		}
		return false;
	}
	
	
	/// <summary>
	/// Same scan over mSpawnSpecialPoints. FillCandyCheck uses it to allow the special-form roll.
	/// </summary>
	protected bool isSpecialSpawnPoint( int x, int y ) {
		for ( int i = 0; i < mSpawnSpecialPoints.Count; i++ ) {
			IntVector2 point = mSpawnSpecialPoints[ i ];
			if ( point.x == x && point.y == y ) {
				return true;
			}
		}
		return false;
	}
	
	
	/// <summary>
	/// Passes the first half of calls, like RandomIngredient. Only the remaining spawn count
	/// decides the result; max from PairLimit0 appears only in the log line.
	/// </summary>
	protected Def.TILE_KIND RandomPair( Def.TILE_KIND kind, bool subtract=true ) {
		if ( UnityEngine.Random.value > 0.5f ) {
			return Def.TILE_KIND.NONE;
		}
		
		for ( int i = 0; i < 3; i++ ) {
			int max = 0;
			switch ( kind ) {
				case Def.TILE_KIND.PAIR0_L:
					max = mGame.mCurrentStage.PairLimit0;
					break;
			}
			int spawn = GetSpawnCount( kind );
			JALTAROLog.I( string.Format( "RandomPair max:{0} spawn:{1}", max, spawn ) );
			if ( spawn > 0 ) {
				if ( subtract ) {
					AddSpawnCount( kind, -1, false );
				}
				return kind;
			}
		}
		return Def.TILE_KIND.NONE;
	}
	
	
	/// <summary>
	/// Compares the exit count of PAIR0, not PAIR0_L, with the Pair0 target.
	/// </summary>
	protected bool IsPairAllCollected() {
		if ( GetExitCount( Def.TILE_KIND.PAIR0 ) >= mGame.mCurrentStage.Pair0 ) {
			return true;
		}
		return false;
	}




	/// <summary>
	/// Weighted pick. The weights come from CANDY_GENERATE_RATIO, indexed by each kind's integer
	/// value. For example, COLOR0 with weight 3 and COLOR1 with weight 1 give total 4; rand 0 to 2
	/// lands on COLOR0 and rand 3 lands on COLOR1.
	/// </summary>
	public Def.TILE_KIND RandomCandy() {
		
		int listSize = useCandyList.Count;
		int total = 0;
		for ( int i = 0; i < listSize; i++ ) {
			total += Def.CANDY_GENERATE_RATIO[(int)useCandyList[i]];
		}
	
		// The int Range excludes total, so rand always falls below the final running ratio when
		// total is positive.
		int rand = UnityEngine.Random.Range( 0, total );
		int ratio = 0;
		int cur = 0;
		for ( ; cur < listSize; cur++ ) {
			ratio += Def.CANDY_GENERATE_RATIO[(int)useCandyList[cur]];
			if ( rand < ratio ) {
				break;
			}
		}
		return useCandyList[cur];
	}
	
	
	/// <summary>
	/// Gives the color for a spawn point. A negative spawnPointIndex skips the reserved queue;
	/// otherwise the head of mReservedFillCandy for that point is taken first in queue order and
	/// removed.
	/// </summary>
	public Def.TILE_KIND RandomCandyForFillCandy( int spawnPointIndex, IntVector2 pos ) {
		if ( spawnPointIndex >= 0 && mReservedFillCandy[spawnPointIndex].Count > 0 ) {
			Def.TILE_KIND next = mReservedFillCandy[spawnPointIndex][0];
			mReservedFillCandy[spawnPointIndex].RemoveAt(0);
			return next;
		}
		// In FILL_MATCH mode, while the game is not finished and mCombo is below 20, the new candy
		// copies the color candy at pos + (0, -1) with a chance of mDifficultyModeWork0 percent.
		if ( mDifficultyMode == DIFFICULTY_MODE.FILL_MATCH ) {
			if ( IsGameFinished() || mCombo >= 20 ) {
				//Nothing to do
			} else {
				PuzzleTile candy = GetCandy( pos + new IntVector2( 0, -1 ) );
				if ( candy != null && candy.isColor ) {
					if ( UnityEngine.Random.Range( 0f, 100f ) < mDifficultyModeWork0 ) {
						return candy.getKind();
					}
				}
			}
		}
		
		// Fallback is the same weighted draw as RandomCandy over useCandyList.
		int listSize = useCandyList.Count;
		int total = 0;
		for ( int i = 0; i < listSize; i++ ) {
			total += Def.CANDY_GENERATE_RATIO[(int)useCandyList[i]];
		}
	
		int rand = UnityEngine.Random.Range( 0, total );
		int ratio = 0;
		int cur = 0;
		for ( ; cur < listSize; cur++ ) {
			ratio += Def.CANDY_GENERATE_RATIO[(int)useCandyList[cur]];
			if ( rand < ratio ) {
				break;
			}
		}
		return useCandyList[cur];
	}
	
	
	/// <summary>
	/// All seven color exit counts must reach their stage targets.
	/// </summary>
	protected bool IsCandyAllEaten() {
		if ( GetExitCount( Def.TILE_KIND.COLOR0 ) >= mGame.mCurrentStage.Color0 &&
			 GetExitCount( Def.TILE_KIND.COLOR1 ) >= mGame.mCurrentStage.Color1 &&
			 GetExitCount( Def.TILE_KIND.COLOR2 ) >= mGame.mCurrentStage.Color2 &&
			 GetExitCount( Def.TILE_KIND.COLOR3 ) >= mGame.mCurrentStage.Color3 &&
			 GetExitCount( Def.TILE_KIND.COLOR4 ) >= mGame.mCurrentStage.Color4 &&
			 GetExitCount( Def.TILE_KIND.COLOR5 ) >= mGame.mCurrentStage.Color5 &&
			 GetExitCount( Def.TILE_KIND.COLOR6 ) >= mGame.mCurrentStage.Color6 ) {
			return true;
		}
		return false;
	}

	
	/// <summary>
	/// All nine special-candy eat counts, from single effects to combined ones, must reach their
	/// stage targets.
	/// </summary>
	protected bool IsSpecialCandyAllEaten() {
		if ( GetExitSpecialCandyCount( Def.EAT_SPECIALCANDY.WAVE          ) >= mGame.mCurrentStage.Wave &&
			 GetExitSpecialCandyCount( Def.EAT_SPECIALCANDY.BOMB          ) >= mGame.mCurrentStage.Bomb &&
			 GetExitSpecialCandyCount( Def.EAT_SPECIALCANDY.RAINBOW       ) >= mGame.mCurrentStage.Rainbow &&
			 GetExitSpecialCandyCount( Def.EAT_SPECIALCANDY.WAVEWAVE      ) >= mGame.mCurrentStage.WaveWave &&
			 GetExitSpecialCandyCount( Def.EAT_SPECIALCANDY.BOMBBOMB      ) >= mGame.mCurrentStage.BombBomb &&
			 GetExitSpecialCandyCount( Def.EAT_SPECIALCANDY.RAINBOWRAINBOW) >= mGame.mCurrentStage.RainbowRainbow &&
			 GetExitSpecialCandyCount( Def.EAT_SPECIALCANDY.WAVEBOMB      ) >= mGame.mCurrentStage.WaveBomb &&
			 GetExitSpecialCandyCount( Def.EAT_SPECIALCANDY.BOMBRAINBOW   ) >= mGame.mCurrentStage.BombRainbow &&
			 GetExitSpecialCandyCount( Def.EAT_SPECIALCANDY.WAVERAINBOW   ) >= mGame.mCurrentStage.WaveRainbow ) {
			return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// Met once GetPaperTiles returns an empty array.
	/// </summary>
	protected bool IsPaperAllCleaned() {
		if ( GetPaperTiles().Length < 1 ) {
			return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// Counts only the stage-3 grown-up kinds against the four color targets.
	/// </summary>
	protected bool IsGrownUpAllCollected() {
		if ( GetExitCount( Def.TILE_KIND.GROWN_UP_RED3 ) >= mGame.mCurrentStage.RedGrownUp &&
			 GetExitCount( Def.TILE_KIND.GROWN_UP_BLUE3 ) >= mGame.mCurrentStage.BlueGrownUp &&
			 GetExitCount( Def.TILE_KIND.GROWN_UP_YELLOW3 ) >= mGame.mCurrentStage.YellowGrownUp &&
			 GetExitCount( Def.TILE_KIND.GROWN_UP_ORANGE3 ) >= mGame.mCurrentStage.OrangeGrownUp ) {
			return true;
		}
		return false;
	
	}
	
	
	/// <summary>
	/// The +1 asks whether one more collection would reach the target. For example, a target of 3
	/// with an exit count of 2 gives 3 &gt;= 3, so true. Kinds other than the four stage-3 ones
	/// return false.
	/// </summary>
	public bool IsGrownUpCollected( Def.TILE_KIND type ) {
		switch ( type ) {
		case Def.TILE_KIND.GROWN_UP_RED3:
			if ( GetExitCount( Def.TILE_KIND.GROWN_UP_RED3 ) + 1 >= mGame.mCurrentStage.RedGrownUp ){
				return true;
			}
			break;
		case Def.TILE_KIND.GROWN_UP_BLUE3:
			if ( GetExitCount( Def.TILE_KIND.GROWN_UP_BLUE3 ) + 1 >= mGame.mCurrentStage.BlueGrownUp ) {
				return true;
			}
			break;
		case Def.TILE_KIND.GROWN_UP_YELLOW3:
			if ( GetExitCount( Def.TILE_KIND.GROWN_UP_YELLOW3 ) + 1 >= mGame.mCurrentStage.YellowGrownUp ) {
				return true;
			}
			break;
		case Def.TILE_KIND.GROWN_UP_ORANGE3:
			if ( GetExitCount( Def.TILE_KIND.GROWN_UP_ORANGE3 ) + 1 >= mGame.mCurrentStage.OrangeGrownUp ){
				return true;
			}
			break;
		}
		
		return false;
	}
	
	
	/// <summary>
	/// True for the four stage-3 grown-up kinds, whatever nextKind is; nextKind is not read.
	/// </summary>
	public bool IsGrownUpCorrectable( Def.TILE_KIND kind, Def.TILE_KIND nextKind ) {
		switch ( kind ) {
			case Def.TILE_KIND.GROWN_UP_RED3:
			case Def.TILE_KIND.GROWN_UP_BLUE3:
			case Def.TILE_KIND.GROWN_UP_YELLOW3:
			case Def.TILE_KIND.GROWN_UP_ORANGE3:
				return true;
		}
		return false;
	}
	
	
	
	/// <summary>
	/// All four find kinds must reach their FindStencil targets.
	/// </summary>
	protected bool IsFindBusAllCollected() {
		if ( GetExitCount( Def.TILE_KIND.FIND0 ) >= mGame.mCurrentStage.FindStencil0 &&
			 GetExitCount( Def.TILE_KIND.FIND1 ) >= mGame.mCurrentStage.FindStencil1 &&
			 GetExitCount( Def.TILE_KIND.FIND2 ) >= mGame.mCurrentStage.FindStencil2 &&
			 GetExitCount( Def.TILE_KIND.FIND3 ) >= mGame.mCurrentStage.FindStencil3 ) {
			return true;
		}
		return false;
	}

	
	/// <summary>
	/// Under MAKE_LEMONADE, follows the same pattern as HasSpawnedPair. The budget comes from the
	/// LEMONADE_INGREDIENT0 spawn count. The cell is refused when (x, y-1) already holds a lemonade
	/// ingredient or the cell is the last ingredient spawn point. Any cell may qualify while fewer
	/// than 4 such tiles are on the board.
	/// </summary>
	protected bool HasLemonadeIngredient( int x, int y ) {
		if ( mWinCondition == Def.STAGE_WIN_CONDITION.MAKE_LEMONADE ) {
			int ingredient_point = GetSpawnCount( Def.TILE_KIND.LEMONADE_INGREDIENT0 );
			if ( ingredient_point > 0 ) {
				PuzzleAttribute attr;
				attr = GetAttribute( x, y-1, -1 );
				if ( attr == null || attr.isThrough ) {
					PuzzleTile candy = GetCandy( x, y-1 );
					if ( candy != null && candy.isLemonadeIngredient ) {
						return false;
					} else if ( x == mLemonadeIngredientSpawnPoint.x && y == mLemonadeIngredientSpawnPoint.y ) {
						return false;
					} else {
						int puzzleLemonadeIngredientCount = GetLemonadeIngredientTiles().Length;
						JALTAROLog.I( string.Format( "Lemonade ingredient in Area {0}", puzzleLemonadeIngredientCount ) );
						if ( puzzleLemonadeIngredientCount < 4 ) {
							return true;
						}
					}
				}
			}
		}
		return false;
	}
	
	
	/// <summary>
	/// Unlike IsIngredientSpawnable, dropped is not read; only a positive max and a positive
	/// remaining count matter.
	/// </summary>
	protected bool IsLemonadeIngredientSpawnable( int max, int remain, int dropped ) {
		if ( max > 0 && remain > 0 ) {
			return true;
		}
		return false;
	}


	protected Def.TILE_KIND RandomLemonadeIngredient( bool subtract=true ) {
		// LemonadeIngredientFreq acts as a percent. For example, a value of 30 lets roughly 30
		// percent of calls go on, and a value of 0 lets none.
		if ( UnityEngine.Random.Range( 0f, 100f ) >= mGame.mCurrentStage.LemonadeIngredientFreq ) {
			return Def.TILE_KIND.NONE;
		}
		
		Def.TILE_KIND ingredient = Def.TILE_KIND.LEMONADE_INGREDIENT0;

		if ( IsLemonadeIngredientSpawnable( mGame.mCurrentStage.LemonadeIngredientLimit, GetSpawnCount(ingredient), GetExitCount(ingredient) ) ) {
			if ( subtract ) {
				AddSpawnCount( ingredient, -1, false );
			}
			return ingredient;
		}

		return Def.TILE_KIND.NONE;
	}
	
	/// <summary>
	/// reserv adds pending completions to the exit count. For example, 1 collected plus reserv 1
	/// meets a target of 2.
	/// </summary>
	public bool IsLemonadeCollected( int reserv=0 ) {
		if ( GetExitCount( Def.TILE_KIND.LEMONADE4 ) + reserv >= mGame.mCurrentStage.Lemonade ) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// True only for LEMONADE3; nextKind is not read.
	/// </summary>
	public bool IsLemonadeCorrectable( Def.TILE_KIND kind, Def.TILE_KIND nextKind ) {
		switch ( kind ) {
			case Def.TILE_KIND.LEMONADE3:
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Ingredients stay collectable while fewer than three per lemonade target have exited. For
	/// example, a Lemonade target of 2 allows up to 5 collected before this turns false.
	/// </summary>
	public bool IsLemonadeIngredientCorrectable() {
		if ( GetExitCount( Def.TILE_KIND.LEMONADE_INGREDIENT0 ) < mGame.mCurrentStage.Lemonade * 3 ) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Uses the mCottonCandyCollectCount counter rather than an exit count.
	/// </summary>
	public bool IsCottonCandyCollected() {
		if ( mCottonCandyCollectCount >= mGame.mCurrentStage.CottonCandyClearNum ) {
			return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// A single exited extra star is enough.
	/// </summary>
	public bool IsExtraStarCollected() {
		if ( GetExitCount( Def.TILE_KIND.EXTRA_STAR ) >= 1 ) {
			return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// The make-candy goal is counted through the COLOR3 exit count.
	/// </summary>
	public bool IsMakeCandyCollected() {
		if ( GetExitCount( Def.TILE_KIND.COLOR3 ) >= mGame.mCurrentStage.MakeCandyClearNum ) {
			return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// Compares the COLLECTCOOCKIE1 exit count with CollectBoneCookie.
	/// </summary>
	public bool IsCollectCookieCollected() {
		if ( GetExitCount( Def.TILE_KIND.COLLECTCOOCKIE1 ) >= mGame.mCurrentStage.CollectBoneCookie ) {
			return true;
		}
		return false;
	}


	/// <summary>
	/// Compares the BUTTERFLYFLOWER exit count with CollectButterfly.
	/// </summary>
	public bool IsButterflyCollected() {
		if ( GetExitCount( Def.TILE_KIND.BUTTERFLYFLOWER ) >= mGame.mCurrentStage.CollectButterfly ) {
			return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// Both branches return false, so the result is false whatever GetColorTiles returns.
	/// </summary>
	protected bool IsCandyEmpty() {
		if ( GetColorTiles().Length < 1 ) {
			return false;
		}
		return false;
	}


	/// <summary>
	/// Visits every spawn point in mSpawnPoints order. The index i doubles as the reserved-queue
	/// index passed to RandomCandyForFillCandy.
	/// </summary>
	public void FillCandyCheck() {
		for ( int i = 0; i < mSpawnPoints.Count; ++i ) {
            IntVector2 p = mSpawnPoints[i];
			int x = p.x;
			int y = p.y;
			
			// Both grids are indexed [y, x], and a cell is filled only when neither the placed
			// grid nor the temp grid holds a tile.
			if ( mCandy[ y, x ] == null && mCandyTemp[ y, x ] == null ) {
                Def.TILE_KIND Kind = Def.TILE_KIND.NONE;
                Def.TILE_FORM Form = Def.TILE_FORM.NORMAL;
                bool SpawnControlEnable = true;
				
				bool hasIngredient = HasIngredient( x, y );
				// Once mSpawnRawCount reaches 3, the leftmost and rightmost limit columns get no
				// ingredient and no lemonade ingredient. SpawnControlEnable then turns false,
				// which also blocks timer candy there. Pairs are not blocked at these columns.
				if ( mSpawnRawCount >= 3 ) {
					if ( x == mSpawnPointLeftLimitPos || x == mSpawnPointRightLimitPos ) {
						hasIngredient = false;
						SpawnControlEnable = false;
					}
				}
				// If RandomIngredient returns NONE, Kind stays NONE and the pair and lemonade
				// tries are skipped; the cell goes on to the gimmick chain.
				if ( hasIngredient ) {
					Kind = RandomIngredient();
				} else {
					Def.TILE_KIND pairKind;
					bool hasPair = HasSpawnedPair( x, y, out pairKind );
					bool pairFixed = false;
					// A pair is fixed only when RandomPair returns a pair kind. Its cell is then
					// recorded so that HasSpawnedPair refuses the same cell next time.
					if ( hasPair ) {
						Kind = RandomPair( pairKind );
						if ( Kind == Def.TILE_KIND.PAIR0_L || Kind == Def.TILE_KIND.PAIR0_R ) {
							JALTAROLog.I( string.Format( "Pair Spawn x:{0} y:{1} px:{2} py:{3}", x, y, mPair0PrevSpawnPoint.x, mPair0PrevSpawnPoint.y ) );
							mPair0PrevSpawnPoint.x = x;
							mPair0PrevSpawnPoint.y = y;
							pairFixed = true;
						}
					}
					if ( !pairFixed ) {
						bool hasLemonadeIngredient = HasLemonadeIngredient( x, y );
						if ( mSpawnRawCount >= 3 )	{
							if ( x == mSpawnPointLeftLimitPos || x == mSpawnPointRightLimitPos ) {
								hasLemonadeIngredient = false;
							}
						}
						
						// A placed lemonade ingredient records its cell for the same repeat check
						// in HasLemonadeIngredient.
						if ( hasLemonadeIngredient ) {
							Kind = RandomLemonadeIngredient();
							if ( Kind != Def.TILE_KIND.NONE ) { 
								JALTAROLog.I( string.Format( "LemonadeIngredient Spawn x:{0} y:{1} px:{2} py:{3}", x, y, mLemonadeIngredientSpawnPoint.x, mLemonadeIngredientSpawnPoint.y ) );
								mLemonadeIngredientSpawnPoint.x = x;
								mLemonadeIngredientSpawnPoint.y = y;
							}
						}
					}
				}
                // From here the first entry that succeeds wins and every later one is skipped
                // through isForcedSpawned. Each entry rolls its own number, so a later entry's
                // real chance shrinks by the chances of those before it.
                if (Kind == Def.TILE_KIND.NONE) {
					bool isForcedSpawned = false;
	                // The present countdown drops by one on every fill that reaches this point.
	                // When it hits 0, a box kind is chosen from boxType. If boxType is none of the
	                // three listed types, Kind stays NONE but the rest of the chain is still
	                // skipped.
	                if(mPresentGenerateCountDown > 0) {
						--mPresentGenerateCountDown;
                        if (mPresentGenerateCountDown <= 0) 
                        {
                            if(mLevelInfo.boxType == Def.BOX_TYPE.ACCESSORY) {
                                Kind = Def.TILE_KIND.PRESENTBOX0;
                            }else if(mLevelInfo.boxType == Def.BOX_TYPE.COMPANION) {
                                Kind = Def.TILE_KIND.PRESENTBOX1;
                            }else if(mLevelInfo.boxType == Def.BOX_TYPE.EVENT) {
                                Kind = Def.TILE_KIND.PRESENTBOX2;
                            }
                            isForcedSpawned = true;
						}
					}

                    //フォーチュンクッキー１
                    if ( !isForcedSpawned ) {
						// Each gimmick below follows the same rule: its generate count must be
						// under the stage limit, and a 0 to 100 roll must fall under its
						// frequency. For example, a frequency of 10 succeeds on about one fill in
						// ten until the limit is reached.
						if(mFCookie1GenerateCount < mGame.mCurrentStage.FCookie1Limit && UnityEngine.Random.Range(0f, 100f) < mGame.mCurrentStage.FCookie1Freq) {
							Kind = Def.TILE_KIND.FCOOKIE_1;
							mFCookie1GenerateCount++;							
							isForcedSpawned = true;
						}
					}

                    //フォーチュンクッキー２
                    if ( !isForcedSpawned ) {
						if(mFCookie2GenerateCount < mGame.mCurrentStage.FCookie2Limit && UnityEngine.Random.Range(0f, 100f) < mGame.mCurrentStage.FCookie2Freq) {
							Kind = Def.TILE_KIND.FCOOKIE_2;
							mFCookie2GenerateCount++;
							isForcedSpawned = true;
						}
					}

                    //フォーチュンクッキー３
                    if ( !isForcedSpawned ) {
						if(mFCookie3GenerateCount < mGame.mCurrentStage.FCookie3Limit && UnityEngine.Random.Range(0f, 100f) < mGame.mCurrentStage.FCookie3Freq) {
							Kind = Def.TILE_KIND.FCOOKIE_3;
							mFCookie3GenerateCount++;
							isForcedSpawned = true;
						}
					}

                    //ポップコーン
                    if ( !isForcedSpawned ) {
						if(mPopCornGenerateCount < mGame.mCurrentStage.PopCornLimit && UnityEngine.Random.Range(0f, 100f) < mGame.mCurrentStage.PopCornFreq) {
							Kind = Def.TILE_KIND.POP_CORN_NORMAL;
							mPopCornGenerateCount++;
							isForcedSpawned = true;
						}
					}

                    //シークレットアイテム
                    if ( !isForcedSpawned ) {
						if(mSecretCandyGenerateCount < mGame.mCurrentStage.SecretCandyLimit && UnityEngine.Random.Range(0f, 100f) < mGame.mCurrentStage.SecretCandyFreq) {
							// A secret candy takes a real color from RandomCandyForFillCandy,
							// which can use up a reserved entry, and only its form is set here.
							Kind = RandomCandyForFillCandy( i, p );
							Form = Def.TILE_FORM.SECRET;
							mSecretCandyGenerateCount++;
							isForcedSpawned = true;
						}
					}

                    //マシュマロ
                    if ( !isForcedSpawned ) {
						if(mMarshmallowGenerateCount < mGame.mCurrentStage.MarshmallowLimit && UnityEngine.Random.Range(0f, 100f) < mGame.mCurrentStage.MarshmallowFreq) {
							Kind = Def.TILE_KIND.MARSHMALLOW;
							mMarshmallowGenerateCount++;
							isForcedSpawned = true;
						}
					}

                    //スモールポップコーン
                    if ( !isForcedSpawned ) {
						if(mSmallPopCornGenerateCount < mGame.mCurrentStage.SmallPopCornLimit && UnityEngine.Random.Range(0f, 100f) < mGame.mCurrentStage.SmallPopCornFreq) {
							Kind = Def.TILE_KIND.SMALL_POP_CORN_NORMAL;
							mSmallPopCornGenerateCount++;
							isForcedSpawned = true;
						}
					}

                    //チョコチップクッキー
                    if ( !isForcedSpawned ) {
						if(mChocoChipCookieGenerateCount < mGame.mCurrentStage.ChocoChipCookieLimit && UnityEngine.Random.Range(0f, 100f) < mGame.mCurrentStage.ChocoChipCookieFreq) {
							// The chocolate chip count advances by the chocoTipCookieGetTable
							// value for the chosen kind, not by one. For example, a kind worth 2
							// uses up two of ChocoChipCookieLimit.
							Kind = RandamChocoChipCookieKind();
							mChocoChipCookieGenerateCount += chocoTipCookieGetTable[Kind];
							isForcedSpawned = true;
						}
					}

                    // シュガーチェーン(カラー)
                    if ( !isForcedSpawned ) {
						if(mColorSugarGenerateCount < mGame.mCurrentStage.ColorSugarLimit && UnityEngine.Random.Range(0f, 100f) < mGame.mCurrentStage.ColorSugarFreq) {
							// A color sugar tile is a normal color candy with the COLORSUGAR form.
							Kind = RandomCandyForFillCandy( i, p );
							Form = Def.TILE_FORM.COLORSUGAR;
							mColorSugarGenerateCount++;
							isForcedSpawned = true;
						}
					}

                    // シルクハット
                    if ( !isForcedSpawned ) {
						if( mSilkHatGenerateCount < mGame.mCurrentStage.SilkHatLimit && UnityEngine.Random.Range(0f, 100f) < mGame.mCurrentStage.SilkHatFreq) {
							Kind = Def.TILE_KIND.SILK_HAT;
							mSilkHatGenerateCount++;
							isForcedSpawned = true;
						}
					}
					
                    // スペシャル配置用ポイント
                    if ( !isForcedSpawned ) {
						// At special spawn points a single roll is checked against running
						// frequency totals. For example, Rainbow_Freq 5 and Wave_V_Freq 10 give
						// rainbow for a roll under 5 and vertical wave for a roll from 5 to under
						// 15. A form already at its limit adds nothing, so the ranges after it
						// move down.
						if ( isSpecialSpawnPoint( x, y ) ) {
							float rand = UnityEngine.Random.Range(0f, 100f);
							float freq = 0;
							if ( GetSpecialGenerateCount( Def.TILE_FORM.RAINBOW ) < mGame.mCurrentStage.Rainbow_Limit ) {
								freq += mGame.mCurrentStage.Rainbow_Freq;
								if ( rand < freq ) {
									// Rainbow uses the SPECIAL kind with no color; the wave and
									// bomb forms below sit on a color candy from
									// RandomCandyForFillCandy.
									Kind = Def.TILE_KIND.SPECIAL;
									Form = Def.TILE_FORM.RAINBOW;
									AddSpecialGenerateCount( Def.TILE_FORM.RAINBOW );
									isForcedSpawned = true;
								}
							}
							
							if ( !isForcedSpawned ) {
								if ( GetSpecialGenerateCount( Def.TILE_FORM.WAVE_V ) < mGame.mCurrentStage.Wave_V_Limit ) {
									freq += mGame.mCurrentStage.Wave_V_Freq;
									if ( rand < freq ) {
										Kind = RandomCandyForFillCandy( i, p );
										Form = Def.TILE_FORM.WAVE_V;
										AddSpecialGenerateCount( Def.TILE_FORM.WAVE_V );
										isForcedSpawned = true;
									}
								}
							}
							
							if ( !isForcedSpawned ) {
								if ( GetSpecialGenerateCount( Def.TILE_FORM.WAVE_H ) < mGame.mCurrentStage.Wave_H_Limit ) {
									freq += mGame.mCurrentStage.Wave_H_Freq;
									if ( rand < freq ) {
										Kind = RandomCandyForFillCandy( i, p );
										Form = Def.TILE_FORM.WAVE_H;
										AddSpecialGenerateCount( Def.TILE_FORM.WAVE_H );
										isForcedSpawned = true;
									}
								}
							}
							
							if ( !isForcedSpawned ) {
								if ( GetSpecialGenerateCount( Def.TILE_FORM.BOMB ) < mGame.mCurrentStage.Bomb_Limit ) {
									freq += mGame.mCurrentStage.Bomb_Freq;
									if ( rand < freq ) {
										Kind = RandomCandyForFillCandy( i, p );
										Form = Def.TILE_FORM.BOMB;
										AddSpecialGenerateCount( Def.TILE_FORM.BOMB );
										isForcedSpawned = true;
									}
								}
							}
						}
					}

                    //マシュマロ２
                    if ( !isForcedSpawned ) {
						if ( mMarshmallow2GenerateCount < mGame.mCurrentStage.Marshmallow2Limit && UnityEngine.Random.Range(0f, 100f) < mGame.mCurrentStage.Marshmallow2Freq ) {
							Kind = Def.TILE_KIND.MARSHMALLOW2;
							mMarshmallow2GenerateCount++;
							isForcedSpawned = true;
						}
					}

					//ソーダ
					if ( !isForcedSpawned ) {
						if ( mSodaGenerateCount < mGame.mCurrentStage.SodaLimit && UnityEngine.Random.Range(0f, 100f) < mGame.mCurrentStage.SodaFreq ) {
							Kind = Def.TILE_KIND.SODA_0;
							mSodaGenerateCount++;
							isForcedSpawned = true;
						}

					}

                    // 通常 
                    if( !isForcedSpawned ) 
                    {
						// The fallback color candy is always placed, and a bonus form may be added
						// depending on the lose condition. Time stages try add-time and then
						// jewel; other stages try timer, add-move and then jewel.
						Kind = RandomCandyForFillCandy( i, p );
						switch( mLoseCondition ) {
                        case Def.STAGE_LOSE_CONDITION.TIME:
                            //追加時間加算
						    if (mAddTimeCandyGenetareCount < mGame.mCurrentStage.BonusLimit1 && UnityEngine.Random.Range(0f, 100f) < mGame.mCurrentStage.BonusFreq1) {
							    Form = Def.TILE_FORM.ADDTIME;
							    mAddTimeCandyGenetareCount++;
							    isForcedSpawned = true;
						    }

						    //宝石
						    if (!isForcedSpawned && mJewelGenerateCount < mGame.mCurrentStage.JewelLimit && UnityEngine.Random.Range(0f, 100f) < mGame.mCurrentStage.JewelFreq) {
							    Form = Def.TILE_FORM.JEWEL;
							    mJewelGenerateCount++;
							    isForcedSpawned = true;
                            }
                            break;
                        default:
						    //タイマーキャンデー
						    if (SpawnControlEnable && mGame.mCurrentStage.TimerLimit > 0 && mTimerGenerateCount < mGame.mCurrentStage.TimerLimit) {
                                mTimerSpawnCount++;
                                if (mTimerSpawnCount >= mTimerSpawnCountMax) {
                                    float freq = mGame.mCurrentStage.TimerFreq + mTimerFreqAdditional;
                                    if ( UnityEngine.Random.Range(0f, 100f) < freq ) {
                                        Form = Def.TILE_FORM.TIMER;
                                        mTimerGenerateCount++;
                                        // On success both counters reset. An int Range with equal
                                        // bounds returns that value, so the next threshold is 7.
                                        mTimerSpawnCount = 0;
                                        mTimerFreqAdditional = 0;
                                        mTimerSpawnCountMax = UnityEngine.Random.Range(7, 7);
                                        isForcedSpawned = true;
                                    } else {
                                        mTimerFreqAdditional += 2;
                                    }
                                }
						    }

						    //アドムーブ
						    if (!isForcedSpawned && mAddMoveGenerateCount < mGame.mCurrentStage.AddMoveLimit && UnityEngine.Random.Range(0f, 100f) < mGame.mCurrentStage.AddMoveFreq) {
							    Form = Def.TILE_FORM.ADDMOVE;
							    mAddMoveGenerateCount++;
							    isForcedSpawned = true;
						    }

						    //宝石
						    if (!isForcedSpawned && mJewelGenerateCount < mGame.mCurrentStage.JewelLimit && UnityEngine.Random.Range(0f, 100f) < mGame.mCurrentStage.JewelFreq) {
							    Form = Def.TILE_FORM.JEWEL;
							    mJewelGenerateCount++;
							    isForcedSpawned = true;
                            }
                            break;
                        }
                    }
				}
                // The form-specific values are set after CreateTile and before PlaceCandy. The int
                // Range excludes its upper bound, so TimerRemainMax and AddMoveMax are drawn only
                // when they equal their minimum.
                PuzzleTile candy = CreateTile( mRoot, Kind, Form, new IntVector2(x, y) );
                if (candy.getForm() == Def.TILE_FORM.TIMER) {
                    int remain = UnityEngine.Random.Range(mGame.mCurrentStage.TimerRemainMin, mGame.mCurrentStage.TimerRemainMax);
                    candy.SetTimerRemain(remain);
                } else if (candy.getForm() == Def.TILE_FORM.SECRET) {
                    candy.SetSecretKind(RandamSecretCandyKind());
                } else if (candy.getForm() == Def.TILE_FORM.ADDMOVE) {
                    int addmoveNum = UnityEngine.Random.Range(mGame.mCurrentStage.AddMoveMin, mGame.mCurrentStage.AddMoveMax);
                    candy.SetAddMoveNum(addmoveNum);
                }
				PlaceCandy( new IntVector2( x, y ), candy );
				// DropDrops counts every tile this method places.
				DropDrops++;
            }
        }
    }
}
