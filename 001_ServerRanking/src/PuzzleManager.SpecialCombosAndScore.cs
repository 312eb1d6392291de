/*
 * Runs the special-candy effects of a match-three board and the tap, swap, crush, collect and
 * scoring steps that follow player input. The combo and super methods sweep mPlayArea cell by
 * cell. For each cell they either turn a candy of one colour into a new special form, or hand it
 * to BeginCrush with a delay that grows with the cell's distance or its order in the sweep.
 * BeginCrush and BeginAttributeCrush are the shared gateway: they remove crushed pieces from the
 * grid and append them to mCrushList. Their return values decide whether the attribute layer under
 * a cell is crushed as well. Score, move, time and combo counters are changed here, and player
 * records and registered callbacks are updated along with them.
 */
using UnityEngine;

public partial class PuzzleManager : MonoBehaviour
{
	/// <summary>
	/// Fires three horizontal waves on rows y-1, y and y+1 and three vertical waves on columns x-1,
	/// x and x+1, which clears a band three cells wide in each direction through the origin.
	/// </summary>
	public void SpecialCombo_WaveBomb( int x, int y )
	{
		SpecialWaveH( x, y - 1, false );
		SpecialWaveH( x, y, false );
		SpecialWaveH( x, y + 1, false );
		SpecialWaveV( x - 1, y, false );
		SpecialWaveV( x, y, false );
		SpecialWaveV( x + 1, y, false );
	}

	/// <summary>
	/// Scans the whole play area for tiles of the given kind. Jewels, pearls, secret candies,
	/// add-move, cotton and colour-sugar tiles are crushed outright, and the attribute under them
	/// is crushed only when BeginCrush reports success. Every other match is turned into a wave,
	/// horizontal or vertical with even odds.
	/// </summary>
	public void SpecialCombo_WaveRainbow( int x, int y, Def.TILE_KIND kind )
	{
		PuzzleTile			candy;
		// Staggers the conversions in scan order: the first delay is 0.3, the second 0.6, and so
		// on. Only converted tiles advance the counter.
		int				cnt = 1;
		for( int yy = mPlayArea.yMin; yy < mPlayArea.yMax; yy++ )
		{
			for( int xx = mPlayArea.xMin; xx < mPlayArea.xMax; xx++ )
			{
				candy = GetCandy( xx, yy, false );
				if (candy != null)
				{
					if (candy.getKind() == kind)
					{
						if (candy.isJewel || candy.isPearl)
						{
							if (BeginCrush(candy, 0, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, Def.TILE_EFFECT_CRUSH_SCORE, 1))
							{
								BeginAttributeCrush( candy.getTilePos(), 0, true );
							}
						}
						else if (candy.isSecretCandy)
						{
							if (BeginCrush(candy, 0, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, Def.TILE_EFFECT_CRUSH_SCORE, 1))
							{
								BeginAttributeCrush( candy.getTilePos(), 0, true );
							}
						}
						else if (candy.isAddMove || candy.isCottonCandy || candy.getForm() == Def.TILE_FORM.COLORSUGAR)
						{
							if (BeginCrush(candy, 0, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, Def.TILE_EFFECT_CRUSH_SCORE, 1))
							{
								BeginAttributeCrush( candy.getTilePos(), 0, true );
							}
						}
						else
						{
							if (UnityEngine.Random.Range(0, 100) < 50)
							{
								candy.changeForm(Def.TILE_KIND.NONE, Def.TILE_FORM.WAVE_H, (float)cnt * 0.3f, 0, 0 );
							}
							else
							{
								candy.changeForm(Def.TILE_KIND.NONE, Def.TILE_FORM.WAVE_V, (float)cnt * 0.3f, 0, 0 );
							}
							cnt++;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Passes a bomb size of 2 to SpecialBomb; the other crushes in this file pass 0 or 1.
	/// </summary>
	public void SpecialCombo_BombBomb( int x, int y )
	{
		SpecialBomb( x, y, 2 );
	}

	/// <summary>
	/// Follows the same scan and the same exceptions as SpecialCombo_WaveRainbow, but turns each
	/// plain match into a BOMB_B. It records every conversion with
	/// PuzzleRecord_SpecialPieces_Inc(3), and delays are staggered 0.3 apart.
	/// </summary>
	public void SpecialCombo_BombRainbow( int x, int y, Def.TILE_KIND kind )
	{
		PuzzleTile			candy;
		int				cnt = 1;
		for( int yy = mPlayArea.yMin; yy < mPlayArea.yMax; yy++ )
		{
			for( int xx = mPlayArea.xMin; xx < mPlayArea.xMax; xx++ )
			{
				candy = GetCandy( xx, yy, false );
				if (candy != null)
				{
					if (candy.getKind() == kind)
					{
						if (candy.isJewel || candy.isPearl)
						{
							if (BeginCrush(candy, 0, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, Def.TILE_EFFECT_CRUSH_SCORE, 1))
							{
								BeginAttributeCrush( candy.getTilePos(), 0, true );
							}
						}
						else if (candy.isSecretCandy)
						{
							if (BeginCrush(candy, 0, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, Def.TILE_EFFECT_CRUSH_SCORE, 1))
							{
								BeginAttributeCrush( candy.getTilePos(), 0, true );
							}
						}
						else if (candy.isAddMove || candy.isCottonCandy || candy.getForm() == Def.TILE_FORM.COLORSUGAR)
						{
							if (BeginCrush(candy, 0, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, Def.TILE_EFFECT_CRUSH_SCORE, 1))
							{
								BeginAttributeCrush( candy.getTilePos(), 0, true );
							}
						}
						else
						{
							candy.changeForm(Def.TILE_KIND.NONE, Def.TILE_FORM.BOMB_B, (float)cnt * 0.3f, 0, 0 );
							SingletonMonoBehaviour<GameMain>.Instance.PuzzleRecord_SpecialPieces_Inc( 3 );
							cnt++;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Crushes every tile in the play area except pearl oysters, with a delay of 0.2 per unit of
	/// Euclidean distance from (x, y). Each crushed tile also gets a debris animation placed at the
	/// origin, stretched and rotated toward that cell.
	/// </summary>
	public void SpecialCombo_RainbowRainbow( int x, int y )
	{
		Vector2							defCoords = GetDefaultCoords(new IntVector2( x, y ));
		PuzzleTile					candy;
		for( int yy = mPlayArea.yMin; yy < mPlayArea.yMax; yy++ )
		{
			for( int xx = mPlayArea.xMin; xx < mPlayArea.xMax; xx++ )
			{
				candy = GetCandy( xx, yy, false, true );
				if (candy != null)
				{
					if (candy.isPearlOyster) continue;
					// Example: origin (0,0) and cell (3,4) give dist 5, a crush delay of 1.0, an x
					// scale of 4.9 and an angle of about 53.13 degrees. The origin cell itself
					// gets dist 0 and crushes with no delay.
					float dist = Mathf.Sqrt((xx - x) * (xx - x) + (yy - y) * (yy - y));

					if (BeginCrush(candy, 0.2f * dist, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, Def.TILE_EFFECT_CRUSH_SCORE, 0))
					{
						BeginAttributeCrush( candy.getTilePos(), 0.2f * dist, true );
					}
					// The animation receives 0.2*dist - 0.1, which is 0.1 less than the crush
					// delay of the same cell. It is scaled along x only, so the rotation below
					// aims that length at the target cell.
					OneShotAnime anime = Util.CreateOneShotAnime (
						"Debris",
						Res.ANIMATION_INDEX.EFFECT_RAINBOW_DEBRIS,
						mRoot,
						new Vector3 (defCoords.x, defCoords.y, -3.0f),
						new Vector3 (dist - 0.1f, 1.0f, 1.0f),
						0.0f,
						(0.2f * dist) - 0.1f,
						true
					);

					float angle = Mathf.Atan2((yy - y), (xx - x)) * Mathf.Rad2Deg;
					anime.gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
				}
			}
		}
	}

	/// <summary>
	/// Crushes every wave, bomb and rainbow candy on the board in scan order, starting at 0.1 and
	/// adding 0.05 per candy. It returns true if any such candy was found, whatever BeginCrush
	/// reported for it.
	/// </summary>
	public bool CrushAllSpecialCandy()
	{
		bool			ret = false;
		PuzzleTile	candy;
		float			startTimer = 0.1f;
		for( int yy = mPlayArea.yMin; yy < mPlayArea.yMax; yy++ )
		{
			for( int xx = mPlayArea.xMin; xx < mPlayArea.xMax; xx++ )
			{
				candy = GetCandy( xx, yy, false );
				if (candy != null)
				{
					Def.TILE_FORM form = candy.getForm();
					if( form == Def.TILE_FORM.WAVE_H || form == Def.TILE_FORM.WAVE_V ||
						form == Def.TILE_FORM.BOMB || form == Def.TILE_FORM.RAINBOW)
					{
						BeginCrush( candy, startTimer, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, Def.TILE_EFFECT_CRUSH_SCORE, 1 );
						ret = true;
						startTimer += 0.05f;
					}
				}
			}
		}
		return ret;
	}

	// < summary>
	// 色砂糖起動
	// </ summary>
	public void ColorSugar( int x, int y )
	{
		// A marshmallow only plays its animation and blocks the crush. When the cell is empty,
		// isCrushed stays true, so the attribute at (x, y) is still crushed.
		PuzzleTile	candy = GetCandy( x, y, false, true );

		bool isCrushed = true;
		if( candy != null && candy.isMarshmallow )
		{
			candy.PlayMarshmallowAnimation();
		}
		else
		{
			if (candy != null)
			{
				isCrushed = BeginCrush(candy, 0, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, Def.TILE_EFFECT_CRUSH_SCORE, 1);
			}

			if (isCrushed)
			{
				BeginAttributeCrush (new IntVector2(x, y), 0.0f, true);
			}
		}
	}

	// < summary>
	// 超レインボー起動
	// </ summary>
	public void SuperRainbowRainbow( int x, int y )
	{
		// Works like SpecialCombo_RainbowRainbow but does not skip pearl oysters. It also crushes
		// the attribute of every cell, including cells without a candy, unless that attribute is a
		// gun switch or the candy's crush was refused.
		Vector2	defCoords = GetDefaultCoords(new IntVector2(x, y));
		PuzzleTile	candy;
		for( int yy = mPlayArea.yMin; yy < mPlayArea.yMax; yy++ )
		{
			for( int xx = mPlayArea.xMin; xx < mPlayArea.xMax; xx++ )
			{
				candy = GetCandy( xx, yy, false, true );

				bool isCrushed = true;
				float dist = Mathf.Sqrt((xx - x) * (xx - x) + (yy - y) * (yy - y));
				if (candy != null)
				{
					isCrushed = BeginCrush(candy, 0.2f * dist, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, Def.TILE_EFFECT_CRUSH_SCORE, 0);
					OneShotAnime anime = Util.CreateOneShotAnime (
						"Debris",
						Res.ANIMATION_INDEX.EFFECT_RAINBOW_DEBRIS,
						mRoot,
						new Vector3 (defCoords.x, defCoords.y, -3.0f),
						new Vector3 (dist - 0.1f, 1.0f, 1.0f),
						0.0f,
						(0.2f * dist) - 0.1f,
						true
					);

					float angle = Mathf.Atan2((yy - y), (xx - x)) * Mathf.Rad2Deg;
					anime.gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
				}

				PuzzleAttribute attribute = GetAttribute(xx, yy);
				if (attribute != null && !attribute.isGunSwitch && isCrushed)
				{
					BeginAttributeCrush(attribute.getTilePos(), 0.2f * dist, true);
				}
			}
		}
	}

	// < summary>
	// 超ガン起動
	// </ summary>
	public int SpecialGun( int x, int y, int _dir )
	{
		// _dir selects the sweep from (x, y): 0 raises y up to yMax-1, 1 raises x up to xMax-1, 2
		// lowers y from y-1 to yMin, and 3 lowers x from x-1 to xMin. Any other value acts as 0.
		// The return value is the distance to the first marshmallow, where the sweep stops, or 0
		// when none is hit.
		int ret = 0;
		switch( _dir )
		{
			default:
			case 0:
			{
				int			ymin, ymax;
				ymin = y;
				ymax = mPlayArea.yMax;
				
				// An origin at or past the edge of the play area leaves no cells to sweep, so the
				// method returns 0 before allocating the array.
				int			startLen = ymax - ymin;
				if( startLen <= 0 ) return ret;
				
				// Holds one flag per swept cell: true when the cell is empty or BeginCrush
				// succeeded. Only flagged cells get their attribute crushed in the second pass.
				// Cells at or beyond a marshmallow keep their default false.
				bool[]		list = new bool[startLen];
				PuzzleTile	candy;
				int			yy;
				
				for( yy = ymin; yy < ymax; yy++ )
				{
					// Delays grow 0.18 per cell: with y=2 the cells 2, 3 and 4 fire at 0.1, 0.28
					// and 0.46. A marshmallow at yy=5 makes the method return 3, and cells 5 to
					// yMax-1 are left untouched.
					float timer = 0.1f + Mathf.Abs( yy - y ) * 0.18f;
					candy = GetCandy( x, yy, false );
					if (candy != null)
					{
						if( candy.isMarshmallow )
						{
							ret = Mathf.Abs( yy - y );
							break;
						}
						else
						{
							list[yy - ymin] = BeginCrush( candy, timer, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, Def.TILE_EFFECT_CRUSH_SCORE, 1 );
						}
					}
					else
					{
						list[yy - ymin] = true;
					}
				}
				PuzzleAttribute attribute;
				for( yy = ymin; yy < ymax; yy++ )
				{
					if( list[yy - ymin] )
					{
						float timer = 0.1f + Mathf.Abs( yy - y ) * 0.18f;
						attribute = GetAttribute( x, yy );
						if( attribute != null )
						{
							BeginAttributeCrush( attribute.getTilePos(), timer, true );
						}
					}
				}
			}
			break;
			
			case 1:
			{
				int			xmin, xmax;
				xmin = x;
				xmax = mPlayArea.xMax;
				
				int			startLen = xmax - xmin;
				if( startLen <= 0 ) return ret;
				
				bool[]		list = new bool[startLen];
				PuzzleTile	candy;
				int			xx;
				
				for( xx = xmin; xx < xmax; xx++ )
				{
					float timer = 0.1f + Mathf.Abs( xx - x ) * 0.18f;
					candy = GetCandy( xx, y, false );
					if (candy != null)
					{
						if( candy.isMarshmallow )
						{
							ret = Mathf.Abs( xx - x );
							break;
						}
						else
						{
							list[xx - xmin] = BeginCrush( candy, timer, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, Def.TILE_EFFECT_CRUSH_SCORE, 1 );
						}
					}
					else
					{
						list[xx - xmin] = true;
					}
				}
				PuzzleAttribute attribute;
				for( xx = xmin; xx < xmax; xx++ )
				{
					if( list[xx - xmin] )
					{
						float timer = 0.1f + Mathf.Abs( xx - x ) * 0.18f;
						attribute = GetAttribute( xx, y );
						if( attribute != null )
						{
							BeginAttributeCrush( attribute.getTilePos(), timer, true );
						}
					}
				}
			}
			break;
			
			case 2:
			{
				int			ymin, ymax;
				ymin = mPlayArea.yMin;
				ymax = y;
				
				int			startLen = ymax - ymin;
				if( startLen <= 0 ) return ret;
				
				bool[]		list = new bool[startLen];
				PuzzleTile	candy;
				int			yy;
				
				// Sweeps from the cell next to the origin downward in y, so the first delay is
				// 0.28. The origin cell is not part of this sweep, unlike in directions 0 and 1.
				// The array index is still yy - ymin.
				for( yy = ymax - 1; yy >= ymin; yy-- )
				{
					float timer = 0.1f + Mathf.Abs( yy - y ) * 0.18f;
					candy = GetCandy( x, yy, false );
					if (candy != null)
					{
						if( candy.isMarshmallow )
						{
							ret = Mathf.Abs( yy - y );
							break;
						}
						else
						{
							list[yy - ymin] = BeginCrush( candy, timer, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, Def.TILE_EFFECT_CRUSH_SCORE, 1 );
						}
					}
					else
					{
						list[yy - ymin] = true;
					}
				}
				PuzzleAttribute attribute;
				for( yy = ymin; yy < ymax; yy++ )
				{
					if( list[yy - ymin] )
					{
						float timer = 0.1f + Mathf.Abs( yy - y ) * 0.18f;
						attribute = GetAttribute( x, yy );
						if( attribute != null )
						{
							BeginAttributeCrush( attribute.getTilePos(), timer, true );
						}
					}
				}
			}
			break;
			
			case 3:
			{
				int			xmin, xmax;
				xmin = mPlayArea.xMin;
				xmax = x;
				
				int			startLen = xmax - xmin;
				if( startLen <= 0 ) return ret;
				
				bool[]		list = new bool[startLen];
				PuzzleTile	candy;
				int			xx;
				
				// Mirrors direction 2 along x: it starts one cell before x and walks toward xMin.
				for( xx = xmax - 1; xx >= xmin; xx-- )
				{
					float timer = 0.1f + Mathf.Abs( xx - x ) * 0.18f;
					candy = GetCandy( xx, y, false );
					if (candy != null)
					{
						if( candy.isMarshmallow )
						{
							ret = Mathf.Abs( xx - x );
							break;
						}
						else
						{
							list[xx - xmin] = BeginCrush( candy, timer, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, Def.TILE_EFFECT_CRUSH_SCORE, 1 );
						}
					}
					else
					{
						list[xx - xmin] = true;
					}
				}
				PuzzleAttribute attribute;
				for( xx = xmin; xx < xmax; xx++ )
				{
					float timer = 0.1f + Mathf.Abs( xx - x ) * 0.18f;
					if( list[xx - xmin] )
					{
						attribute = GetAttribute( xx, y );
						if( attribute != null )
						{
							BeginAttributeCrush( attribute.getTilePos(), timer, true );
						}
					}
				}
			}
			break;
		}
		return ret;
	}

	//---------------------------------------------------------------------------
	// [ Select ] 
	// < summary>
	// パズルタイル浮上
	// </ summary>
	public void BeginFloat( PuzzleTile candy )
	{
		// Candies on a spawn point can never be picked up, whatever the state.
		PuzzleAttribute attribute = GetAttribute(candy.getTilePos(), -1);
		if (attribute != null && attribute.isSpawnPoint) return;

		// In SELECT state a tap chooses the target of a booster instead of lifting a candy. The
		// matching tutorial steps accept only their designated tile and end the tutorial step
		// before the booster logic runs.
		if ( mState.GetStatus() == STATE.SELECT)
		{
			// ブースターでいじる前にちゃんとチュートリアル成立させる
			switch (mGame.mTutorial.mCurrentTutorial)
			{
			case Def.TUTORIAL_INDEX.BOOSTER_3_4:
				if (mGame.mTutorial.mWantMoveTile != candy)
					return;
				OnTutorialFinished(Def.TUTORIAL_INDEX.BOOSTER_3_4, TutorialMessageDialog.SELECT_ITEM.TAP);
				break;
			case Def.TUTORIAL_INDEX.BOOSTER_5_4:
				if (mGame.mTutorial.mWantMoveTile != candy)
					return;
				OnTutorialFinished(Def.TUTORIAL_INDEX.BOOSTER_5_4, TutorialMessageDialog.SELECT_ITEM.TAP);
				break;
			case Def.TUTORIAL_INDEX.BOOSTER_11_4:
				if (mGame.mTutorial.mWantMoveTile != candy)
					return;
				OnTutorialFinished(Def.TUTORIAL_INDEX.BOOSTER_11_4, TutorialMessageDialog.SELECT_ITEM.TAP);
				break;
			case Def.TUTORIAL_INDEX.BOOSTER_11_EV0_4:
				if (mGame.mTutorial.mWantMoveTile != candy)
					return;
				OnTutorialFinished(Def.TUTORIAL_INDEX.BOOSTER_11_EV0_4, TutorialMessageDialog.SELECT_ITEM.TAP);
				break;
			}

			// The force-swap booster takes two taps. The first stores mTargetCandy2 and highlights
			// its candidates. The second must be a different candy that appears in
			// mHilightCandyList, and it is accepted only while mTargetCandy is still null.
			if (mUsedBooster == Def.BOOSTER_KIND.FORCE_SWAP)
			{
				if (mSelectingBooster)
				{
					if (mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.BOOSTER_7_7)
					{
						if (mGame.mTutorial.mWantMoveTile != candy)
							return;
					}
					else if (mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.BOOSTER_7_8)
					{
						if (mGame.mTutorial.mWantMoveTile != candy)
							return;
					}

					bool canSelect = true;
					// Any attribute other than paper under the candy makes it unselectable for the
					// swap.
					if (attribute != null)
					{
						if (attribute.isPaper)
						{
							canSelect = true;
						}
						else
						{
							return;
						}
					}
					
					if (canSelect)
					{
						if (mTargetCandy2 == null)
						{
							mTargetCandy2 = candy;
							mMessageDialog.ChangeText(Localization.Get ("Booster7Select2"));
							AppealBooster7End();
							UpdateAppealBooster7List(mTargetCandy2);
							AppealBooster7Start();

							if (mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.BOOSTER_7_7)
							{
								OnTutorialFinished(Def.TUTORIAL_INDEX.BOOSTER_7_7, TutorialMessageDialog.SELECT_ITEM.TAP);
							}
						}
						else if (mTargetCandy == null && mTargetCandy2 != candy && mHilightCandyList.IndexOf(candy) != -1)
						{
							AppealBooster7End();

							if (mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.BOOSTER_7_8)
							{
								mGame.mTutorial.DeleteTutorialFinger();
								mGame.mTutorial.DeleteTutorialFinger2();
							}
							UseBoosterSelectCandyFinished(candy);
						}
					}
				}
			}
			else if (mUsedBooster == Def.BOOSTER_KIND.COLOR_CRUSH)
			{
				// Colour crush accepts only coloured candies. Exitable, paired, cookie, popcorn,
				// lemon, marshmallow, attribute, oyster and silk-hat tiles are refused, and every
				// other booster applies the same refusals without the colour check.
				if (mSelectingBooster && candy.isColor && 
                    !candy.isExitableTile && !candy.isPair && !candy.isFCookie && !candy.isPopCorn && !candy.isExitableLemonTile &&
                    !candy.isMarshmallow && !candy.isAttributeTile && !candy.isPearlOyster && !candy.isSilkHat)
				{
					UseBoosterSelectCandyFinished(candy);
				}
			}
			else
			{
				if (mSelectingBooster && 
                    !candy.isExitableTile && !candy.isPair && !candy.isFCookie && !candy.isPopCorn && !candy.isExitableLemonTile && 
                    !candy.isAttributeTile && !candy.isMarshmallow && !candy.isPearlOyster && !candy.isSilkHat)
				{
					UseBoosterSelectCandyFinished(candy);
				}
			}
		}
		else if ( IsPlaying())
		{
			// During play a candy held by a candy captor cannot be lifted. While a tutorial runs,
			// only its one or two designated tiles may be lifted.
			if (attribute != null && attribute.isCandyCaptor) return;

			if (mGame.mTutorial.IsTutorialPlaying())
			{
				if (mGame.mTutorial.mWantMoveTile != candy && 
					mGame.mTutorial.mWantMoveTileR != candy)
					return;
			}

			if (!mGame.mTutorial.IsTutorialPlaying())
			{
				AppealStop();
			}
			candy.selectFloat();
		}
	}

	// < summary>
	// パズルタイル移動
	// </ summary>
	public void BeginMove( PuzzleTile candy1, Def.DIR dir)
	{
		// In a tutorial the swap must use one of the designated tiles and that tile's required
		// direction. Clearing both wanted tiles afterward lets the guided swap happen once.
		// Outside a tutorial the board must be movable and not paused.
		if (mGame.mTutorial.IsTutorialPlaying())
		{
			if (mGame.mTutorial.mWantMoveTile != candy1 && 
				mGame.mTutorial.mWantMoveTileR != candy1)
				return;

			if (mGame.mTutorial.mWantMoveTile == candy1 && 
				mGame.mTutorial.mWantMoveDir != dir)
				return;

			if (mGame.mTutorial.mWantMoveTileR == candy1 && 
				mGame.mTutorial.mWantMoveDirR != dir)
				return;

			mGame.mTutorial.mWantMoveTile = null;
			mGame.mTutorial.mWantMoveTileR = null;
			TutorialHighlightEnd();
			mGame.mTutorial.DeleteTutorialArrow();
			mGame.mTutorial.DeleteTutorialFinger2();
		}
		else
		{
			if (!IsMovable())
				return;

			if (GetPause())
				return;
		}

		IntVector2					pos1 = candy1.getTilePos();
		// The neighbour is found by adding the DIR_OFS entry of dir to the first candy's position.
		// A spawn point under the first candy, or a captor under either cell, cancels the swap.
		IntVector2					pos2 = new IntVector2(pos1.x + Def.DIR_OFS[(int)dir].x, pos1.y + Def.DIR_OFS[(int)dir].y);
		PuzzleAttribute attr = GetAttribute(pos1);
		if (attr != null && attr.isSpawnPoint) return;
		if (attr != null && attr.isCandyCaptor) return;

		attr = GetAttribute (pos2);
		if (attr != null && attr.isCandyCaptor) return;

		PuzzleTile					candy2 = GetCandy( pos2, false );
		
		// The swap happens only if a movable candy is in the neighbouring cell. Both candies
		// animate toward each other and are taken out of the grid while in flight. The pair is
		// queued in mSwapList, and the state is reset to CHAIN, which picks the pair up.
		if (candy2 != null && candy2.isMovable())
		{
			candy1.move( PuzzleTile.TILE_STATE.SWAP, dir );
			candy2.move( PuzzleTile.TILE_STATE.SWAP, Def.RETURN_DIR[(int)dir] );
			
			RemoveCandy( candy1, true );
			RemoveCandy( candy2, true );
			
			SwapPair				p = new SwapPair( candy1, dir, candy2, Def.RETURN_DIR[(int)dir] );
			mSwapList.Add( p );
			mState.Reset( STATE.CHAIN, true);
			
			mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_SWAP, -1 );
			AppealEnd();
			// Firstmoveがまだならここで初回スタートの処理を行う
			if( mFirstMove == false )
			{
				PlayStartAtFirstMove(true);
			}
		}
	}

	/// <summary>
	/// Caps matchNum at 5 and treats a combo below 1 as 1. Example: combo 3 with a 7-match gives
	/// 2*TILE_COMBO_SCORE + 5*TILE_CLASH_SCORE.
	/// </summary>
	public int GetCrushScore( int matchNum )
	{
		if( matchNum > 5 ) matchNum = 5;
		int			combo = mCombo;
		if( combo < 1 ) combo = 1;
		int			crushScore = ( combo - 1 ) * Def.TILE_COMBO_SCORE + matchNum * Def.TILE_CLASH_SCORE;
		return crushScore;
	}

	/// <summary>
	/// A true return means the caller may crush the attribute under the cell. Exitable, pair and
	/// lemon tiles and candies on a RIBBON2 attribute return true without being crushed. Null
	/// candies and secret candies that have already changed return false.
	/// </summary>
	public bool BeginCrush( PuzzleTile candy, float timer, 
		Def.EFFECT_OVERRIDE effectOverride, Def.TILE_KIND nextKind, Def.TILE_FORM nextForm, int score, int bombSize = 0 )
	{
		if (candy == null) return false;

		// 出現堕ちゲージを壊したときはゲームオーバーにならない様にする
		if (candy.isExitableTile || candy.isPair || candy.isExitableLemonTile) return true;

		// 既に派生させた秘密のお菓子は除外
		if (candy.isSecretCandyChanged) return false;

		// リボンは飴特殊効果で回収させない、必ずいずれかの演出はさせる
		PuzzleAttribute attribute = GetAttribute(candy.getTilePos());
		if (attribute != null && attribute.getKind() == Def.TILE_KIND.RIBBON2) return true;

		// When the tile accepts the crush it leaves the grid and joins mCrushList. Cookies,
		// marshmallows and oysters still return false, which keeps the attribute beneath them
		// intact.
		if ( candy.crush( timer, effectOverride, score, nextKind, nextForm, bombSize ) )
		{
			RemoveCandy( candy, true );
			mCrushList.Add( candy );
			if (candy.isFCookie || candy.isMarshmallow || candy.isPearlOyster) return false;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Steps through the even indices 0, 2, 4 and 6 of Def.DIR_OFS around pos. Each neighbour that
	/// accepts ArroundTileCrush is removed from the grid and queued in mCrushList.
	/// </summary>
	public void BeginArroundTileCrush( IntVector2 pos, float timer )
	{
		PuzzleTile candy = GetCandy (pos);
		for (int i = 0; i < 8; i+=2) {
			candy = GetCandy (pos.x + Def.DIR_OFS [i].x, pos.y + Def.DIR_OFS [i].y, false, true);
			if (candy == null)
				continue;
			if (candy.ArroundTileCrush (timer)) {
				RemoveCandy (candy, true);
				mCrushList.Add( candy );
			}
		}
	}

	public void BeginAttributeCrush( IntVector2 pos, float timer, bool effectCrush = true, bool swapSp = false)
	{
		PuzzleAttribute attribute = GetAttribute(pos);
		// The kind is read before AttributeCrush because the crush may change it. The neighbour
		// pass below checks whether the crushed attribute was a RIBBON2.
		Def.TILE_KIND before = Def.TILE_KIND.NONE;
		if (attribute != null)
		{
			before = attribute.getKind();

			if (attribute.AttributeCrush(timer))
			{
				mCrushList.Add((PuzzleTile)attribute);

				// The gimmick search runs only when no attribute exists at the level passed as 1
				// and the crushed attribute has no next kind.
				PuzzleAttribute nextAttribute = GetAttribute(pos, 1);
				if (nextAttribute == null)
				{
					if (attribute.GetNextKind () == Def.TILE_KIND.NONE) {
						CrushFindGimmickTile (pos, timer);
					}
				}
			}
		}

		// 演出再生位置で周囲に影響する特殊系は、他所でキャストさせる
		// 伸張カカオ：単純タッチ回収はされないが、周囲のタイルが回収されればシロップが溢れて回収される
		// 工場：単純タッチ回収はされないが、周囲のタイルが回収されれば
		// リボン最上段で周囲倍率を参照
		if (!effectCrush)
		{
			// Without effectCrush, neighbours at the even DIR_OFS indices also receive
			// AttributeCrush with its second argument true. Grown-up, unfinished factory and
			// butterfly-flower neighbours are skipped when swapSp is set or the centre attribute
			// was a RIBBON2.
			for (int i = 0; i < 8; i += 2)
			{
				attribute = GetAttribute(pos.x + Def.DIR_OFS[i].x, pos.y + Def.DIR_OFS[i].y); 
				if (attribute == null)
					continue;
				if (attribute.isGrownUp ||
					attribute.isCandyFactory_Unfinished ||
					attribute.isButterflyFlower) {
						if (swapSp || before == Def.TILE_KIND.RIBBON2) {
							continue;
						}
				}
				if (attribute.AttributeCrush (timer, true)) {
					mCrushList.Add ((PuzzleTile)attribute);

					IntVector2 checkPos = new IntVector2 (pos.x + Def.DIR_OFS [i].x, pos.y + Def.DIR_OFS [i].y);
					PuzzleAttribute nextAttribute = GetAttribute (checkPos, 1);
					if (nextAttribute == null) {
						if (attribute.GetNextKind () == Def.TILE_KIND.NONE) {
							CrushFindGimmickTile ( checkPos, timer);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Only exitable and exitable-lemon tiles can be collected. They qualify once they lie outside
	/// the play area or stand on an EXIT attribute.
	/// </summary>
	public bool IsCollectable( PuzzleTile candy )
	{		
		if( candy != null && (candy.isExitableTile || candy.isExitableLemonTile))
		{
            IntVector2 pos = candy.getTilePos();
			PuzzleAttribute attribute = GetAttribute(candy.getTilePos());
			if (!IsInPlayArea(pos) || (attribute != null && attribute.getKind () == Def.TILE_KIND.EXIT) )
			{
				return true;
			}
		}
		return false;
	}
	
    /// <summary>
    /// The grown-up kinds come in four colours with three levels each. The method returns true when
    /// the candy has the same colour as kind at any level, so RED1 matches RED3. Kinds outside
    /// these groups always give false.
    /// </summary>
    public bool IsSameKindGrownUp(PuzzleTile candy, Def.TILE_KIND kind)
    {
        switch (kind)
        {
            case Def.TILE_KIND.GROWN_UP_RED1:
            case Def.TILE_KIND.GROWN_UP_RED2:
            case Def.TILE_KIND.GROWN_UP_RED3:
                switch (candy.getKind())
                {
                    case Def.TILE_KIND.GROWN_UP_RED1:
                    case Def.TILE_KIND.GROWN_UP_RED2:
                    case Def.TILE_KIND.GROWN_UP_RED3:
                        return true;
                }
                return false;
            case Def.TILE_KIND.GROWN_UP_BLUE1:
            case Def.TILE_KIND.GROWN_UP_BLUE2:
            case Def.TILE_KIND.GROWN_UP_BLUE3:
                switch (candy.getKind())
                {
                    case Def.TILE_KIND.GROWN_UP_BLUE1:
                    case Def.TILE_KIND.GROWN_UP_BLUE2:
                    case Def.TILE_KIND.GROWN_UP_BLUE3:
                        return true;
                }
                return false;
            case Def.TILE_KIND.GROWN_UP_YELLOW1:
            case Def.TILE_KIND.GROWN_UP_YELLOW2:
            case Def.TILE_KIND.GROWN_UP_YELLOW3:
                switch (candy.getKind())
                {
                    case Def.TILE_KIND.GROWN_UP_YELLOW1:
                    case Def.TILE_KIND.GROWN_UP_YELLOW2:
                    case Def.TILE_KIND.GROWN_UP_YELLOW3:
                        return true;
                }
                return false;
            case Def.TILE_KIND.GROWN_UP_ORANGE1:
            case Def.TILE_KIND.GROWN_UP_ORANGE2:
            case Def.TILE_KIND.GROWN_UP_ORANGE3:
                switch (candy.getKind())
                {
                    case Def.TILE_KIND.GROWN_UP_ORANGE1:
                    case Def.TILE_KIND.GROWN_UP_ORANGE2:
                    case Def.TILE_KIND.GROWN_UP_ORANGE3:
                        return true;
                }
                return false;
        }
        return false;
    }

	// < summary>
	// 出現堕ち
	// </ summary>
	public void BeginCollect( PuzzleTile candy )
	{
        // Present boxes score 0, other exitable tiles 2500 and lemon tiles 30; any other tile is
        // crushed with a score of 0.
        int score = 0;
        if (candy.isExitableTile)
        {
            if (candy.isPresentBox)
            {
                score = 0;
            }
            else
            {
                score = 2500;
            }
        }
        else if (candy.isExitableLemonTile)
        {
            score = 30;
        }
		if( candy.crush(0, Def.EFFECT_OVERRIDE.NORMAL, score, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, 0 ) )
		{
			RemoveCandy( candy, true );
			mCrushList.Add( candy );

			// マッチ時の回収処理が必要な時は処理する
			if (candy.isExitableLemonTile)
			{
				if (mCollectLemonadeIngredientCallback != null)
				{
					mCollectLemonadeIngredientCallback( candy.getKind(), mCollectTargetLemonadeIngredient, candy );
				}
			}
			else
			{
				if (mCollectIngredientCallback != null)
				{
					mCollectIngredientCallback( candy );
				}
			}
		}
	}
	
	// < summary>
	// それぞれのパズルが持つタイマーを加減算する
	// 時間泥を使ったときの時間増加も行う
	// </ summary>
	public virtual void AddTime( float time )
	{
		// Time changes are ignored unless the puzzle is playing.
		if ( IsPlaying())
		{
			mTime += time;
		}
	}
	
	// < summary>
	// 手数を加算する
	// </ summary>
	public virtual void AddMove( int mov )
	{
		// The hurry-off callback fires only when the move count crosses from below 5 to 5 or more.
		// For example, 3 plus 2 fires it, but 5 plus 1 does not.
		if( IsAddMove())
		{
			int before = mMoves;
			mMoves += mov;
			PlayAddMoves += mov;
			if (before < 5 && mMoves >= 5)
			{
				if (mDontHurryCallback != null)
				{
					mDontHurryCallback();
				}
			}
		}
	}
	
	// < summary>
	// 妖精の力で時間を設定する
	// (カウントダウンには利用できない)
	// </ summary>
	public virtual void SetTimeImmediateMP( float time )
	{
		// Unlike AddTime, the time is set without checking the play state.
		mTime = time;
	}
	
	// < summary>
	// 獲得スコアを増加する
	// </ summary>
	public virtual void AddScore( int score )
	{
		// The running score is capped at MAX_TOTAL_SCORE. The puzzle record still receives the
		// full increment, and the player's MaxScore follows the capped value.
		mScore += score;
		if( mScore > MAX_TOTAL_SCORE ) mScore = MAX_TOTAL_SCORE;

		mGame.PuzzleRecord_Score_Add( score );

		if (mGame.mPlayer.MaxScore < mScore)
		{
			mGame.mPlayer.MaxScore = mScore;
		}
	}
	
	// < summary>
	// 連鎖内容を更新する
	// </ summary>
	public virtual void AddCombo(bool seoff = false)
	{
		mCombo++;
        // The sound index is capped at 11, so combos of 11 and above reuse the last entry;
        // comboSeTbl needs at least 12 entries.
        int max = mCombo;
        if (max > 11)
        {
            max = 11;
        }
		if (!seoff) mGame.Sound.PlaySe( comboSeTbl[max], 1 );

		if (mGame.mPlayer.MaxCombo < mCombo)
		{
			mGame.mPlayer.MaxCombo = mCombo;
		}
		// Only a new per-puzzle best is copied to the collaboration record. That copy happens only
		// in event mode with collaboration enabled, to-do info present and a player entry for the
		// current event id.
		if( mMaxCombo < mCombo )
		{
			mMaxCombo = mCombo;

			// コラボイベント中だったら別に更新
			if (mGame.mEventMode && mGame.mEventInfo.collaboInfo.Enable)
			{
                bool isCollabo = false;
                if (mGame.mEventInfo.collaboInfo.todoInfo != null && mGame.mPlayer.CollaboEvent.ContainsKey(mGame.mEventId))
                {
                    isCollabo = true;
                }

                if (isCollabo && mGame.mPlayer.CollaboEvent[mGame.mEventId].MaxCombo < mCombo) mGame.mPlayer.CollaboEvent[mGame.mEventId].MaxCombo = mCombo;
			}
		}
		// The combo callback runs on every call, whether or not a record was broken.
		if( mComboCallback != null )
		{
			mComboCallback();
		}
	}
}
