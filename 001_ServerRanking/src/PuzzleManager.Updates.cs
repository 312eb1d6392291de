/*
 * Runs the per-frame board update for the puzzle. UpdateAll advances the timer, then each tile's
 * own update, then finished swaps, then finished crushes, then FillCandyCheck, in that order.
 * Swaps wait in their lists until every moving tile reports an end state. The tiles are then
 * written into the grid and resolve as a special combination, a match, or a return to their cells.
 * Crushes wait in mCrushList until each tile reports CRUSHEND; the tile is then removed, destroyed
 * or changed to its next kind and form, and the exit and special-candy counters are updated.
 * Screen effects are tracked by one type field and one animation object.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public partial class PuzzleManager
{
	// 周囲に存在する飴玉と同じ種類の成長型カップケーキを成長させる
	public void SameGrownUpCrush(PuzzleAttribute LastTile)
	{
		// Matching cakes are gathered in a full scan of the play area before any GrownUpFinish
		// runs, so a finish cannot change what the scan sees. LastTile is skipped itself and must
		// not be null, since its kind is read for every cell.
		List<PuzzleAttribute> CakeAttributeList = new List<PuzzleAttribute>();
		
		for (int y = mPlayArea.yMin; y < mPlayArea.yMax; y++)
		{
			for (int x = mPlayArea.xMin; x < mPlayArea.xMax; x++)
			{
				PuzzleAttribute attribute = GetAttribute(x, y);
				if (attribute != null)
				{
					if (LastTile == attribute)
					{
						continue;
					}
					
					if (IsSameKindGrownUp(attribute, LastTile.getKind()))
					{
						CakeAttributeList.Add(attribute);
					}
				}
			}
		}
		
		if (CakeAttributeList.Count > 0)
		{
			for (int i=0; i<CakeAttributeList.Count; ++i)
			{
				PuzzleAttribute attribute = CakeAttributeList[i];
				attribute.GrownUpFinish();
			}
		}
	}
	
	// ゲーム開始時のアトラクションのProduce発動
	protected bool BeforePlayMakeCandy()
	{
		// One-shot: the flag is set before the scan, so a second call returns false even if the
		// first found no finished factory.
		if(mMakedCandyFactory == true) {return false;}
		
		mMakedCandyFactory = true;
		
		List<PuzzleAttribute> CakeAttributeList = new List<PuzzleAttribute>();
		
		for (int y = mPlayArea.yMin; y < mPlayArea.yMax; y++)
		{
			for (int x = mPlayArea.xMin; x < mPlayArea.xMax; x++)
			{
				PuzzleAttribute attribute = GetAttribute(x, y);
				if (attribute != null)
				{
					if (attribute.isCandyFactory_Finished)
					{
						CakeAttributeList.Add(attribute);
					}
				}
			}
		}
		
		if (CakeAttributeList.Count > 0)
		{
			for (int i=0; i<CakeAttributeList.Count; ++i)
			{
				PuzzleAttribute attribute = CakeAttributeList[i];
				OnMakeCandyGimmick(attribute);
			}
		}
		
		// True tells the caller that OnMakeCandyGimmick ran for at least one factory.
		return (CakeAttributeList.Count > 0);
	}
	
	// ステージ中のタイルを止める
	protected void ForceChangeTileStateStay()
	{
		// Only the play area and only the candy layer are touched; attributes keep their state.
		for (int y = mPlayArea.yMin; y < mPlayArea.yMax; y++)
		{
			for (int x = mPlayArea.xMin; x < mPlayArea.xMax; x++)
			{
				PuzzleTile candy = GetCandy(x, y);
				if( candy != null )
				{
					candy.ForceStayState();
				}
			}
		}
	}
	
	/// <summary>
	/// Stopping first destroys any live animation and resets the type to NONE, so at most one
	/// screen effect object exists. Nothing is shown until PlayEffectAnimation is called.
	/// </summary>
	public void SetEffectAnimation(EFFECT_ANIMATION_TYPE a_type) { if(mEffectAnimationType != EFFECT_ANIMATION_TYPE.NONE) { StopEffectAnimation(); } mEffectAnimationType = a_type; }
	public float PlayEffectAnimation()
	{
		// Stays 0 for NONE or any type without a case, so the caller waits for nothing.
		float WaitTime = 0;
		switch(mEffectAnimationType)
		{
		case EFFECT_ANIMATION_TYPE.TIMER_TIMEOUT:
			Vector3 ScreenEffectPos = new Vector3(0f, -540f, -5f);
			int[] ImageArray = null;
			// The color-change array is copied and then cleared, so it serves one time-up only.
			// Without it the animation gets a single image, the first entry of
			// TIMER_BIG_IMAGE_LIST.
			if(mTimerColorChangeArray != null)
			{
				ImageArray = new int[mTimerColorChangeArray.Length];
				mTimerColorChangeArray.CopyTo(ImageArray, 0);
				mTimerColorChangeArray = null;
			} else {
				ImageArray = new int[]{TIMER_BIG_IMAGE_LIST[0]};
			}
			WaitTime = TIMEUPEFFECT_WAITTIME;
			mScreenEffectAnimation = Util.CreateOneShotAnimeUI("TimerTimeUpScreenEffect", Res.ANIMATION_INDEX.EFFECT_TIMER_TIMEUP_SCREENEFFECT, ImageArray, SDGraphics.LoadImage(Res.IMAGE.INGAME), mPuzzleAnchorTop, ScreenEffectPos, Vector3.one, 0, 0, false);
			mScreenEffectAnimation._sprite.depth = 50;
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_TIMER_BELL, 3);
			break;

		case EFFECT_ANIMATION_TYPE.COTTONCANDY_OUT:
			Vector3 BalloonEffectPos = new Vector3(0f, -540f, -5f);
			WaitTime = 3.4f;
			mScreenEffectAnimation = Util.CreateOneShotAnimeUI("BalloonScreenEffect", Res.ANIMATION_INDEX.BALOON_LOSE, null, SDGraphics.LoadImage(Res.IMAGE.INGAME), mPuzzleAnchorTop, BalloonEffectPos, Vector3.one, 0, 0, false);
			mScreenEffectAnimation._sprite.depth = 50;
			// The "01" key is tied to SE_POPCORN_BOMB through a sound trigger on the root, in
			// addition to the defeat SE played at once.
			Dictionary<string, Res.SOUND_INDEX> SoundJoinTable = new Dictionary<string, Res.SOUND_INDEX>(){
				{"01", Res.SOUND_INDEX.SE_POPCORN_BOMB},
			};
			mScreenEffectAnimation.AddSoundTrigger("root", SoundJoinTable);
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POPCORN_DEFEAT, 3);
			break;
		}
		return WaitTime;
	}
	public float StopEffectAnimation()
	{
		// TIMEUP_WAITTIME is returned only when an animation object was actually destroyed. The
		// type is reset to NONE in every case, so a stop with no live object returns 0.
		float WaitTime = 0;
		switch(mEffectAnimationType)
		{
			case EFFECT_ANIMATION_TYPE.TIMER_TIMEOUT:
				if(mScreenEffectAnimation != null)
				{
					GameObject.Destroy(mScreenEffectAnimation.gameObject);
					mScreenEffectAnimation = null;
					WaitTime = TIMEUP_WAITTIME;
				}
				break;

			case EFFECT_ANIMATION_TYPE.COTTONCANDY_OUT:
			if(mScreenEffectAnimation != null)
				{
					GameObject.Destroy(mScreenEffectAnimation.gameObject);
					mScreenEffectAnimation = null;
					WaitTime = TIMEUP_WAITTIME;
				}
			break;
		}
		
		mEffectAnimationType = EFFECT_ANIMATION_TYPE.NONE;
		return WaitTime;
	}
	
	public bool IsScreenEffectDisplayed()
	{
		bool ret = false;
		
		// True only while the type is one of the two handled effects and its object still exists.
		switch(mEffectAnimationType)
		{
		case EFFECT_ANIMATION_TYPE.TIMER_TIMEOUT:
			if(mScreenEffectAnimation != null)
			{
				ret = true;
			}
			break;
		
		case EFFECT_ANIMATION_TYPE.COTTONCANDY_OUT:
			if(mScreenEffectAnimation != null)
			{
				ret = true;
			}
		break;
		}
		return ret;
	}
	

	
	//////////////////////////////////////////////////
	// ----- override
	//////////////////////////////////////////////////
	
	protected virtual void UpdateAll()
	{
		// Tile updates run before swap and crush handling, which read the tiles' states.
		// FillCandyCheck runs last, after this frame's removals.
		UpdateTimer();
		UpdateTile();
		UpdateSwap();
		UpdateCrush();
		FillCandyCheck();
	}
	
	public virtual void UpdateTimer()
	{
		// Time counts down only on TIME-loss stages and is clamped at 0, while PlayTime grows on
		// every stage whenever the timer runs. Example: mTime 0.01 with deltaTime 0.016 gives
		// -0.006, which is set to 0.
		if (mTimerEnable && !mForceTimerStop)
		{
			float deltaTime = UnityEngine.Time.deltaTime;
			
			if (mLoseCondition == Def.STAGE_LOSE_CONDITION.TIME)
			{
				mTime -= deltaTime;
				
				if (mTime < 0.0f)
				{
					mTime = 0.0f;
				}
			}
			
			PlayTime += deltaTime;
		}
	}
	
	public void UpdateTile()
	{
		// Walks the whole field, not only the play area. Arrays are indexed [y, x], and each cell
		// has Def.ATTRIBUTE_LAYER_NUM attribute layers.
		for (int y = 0, yEnd = mFieldSize.y; y < yEnd; y++)
		{
			for (int x = 0, xEnd = mFieldSize.x; x < xEnd; x++)
			{
				if (mCandy[y, x] != null)
				{
					mCandy[y, x].UpdateP();
				}
				
				if (mCandyTemp[y, x] != null)
				{
					mCandyTemp[y, x].UpdateP();
				}
				
				for (int i = 0, iEnd = Def.ATTRIBUTE_LAYER_NUM; i < iEnd; i++)
				{
					if (mAttribute[i, y, x] != null)
					{
						mAttribute[i, y, x].UpdateP();
					}
				}
			}
		}
	}

	public void UpdateSwap()
	{
		UpdateNomalSwap();
		CottonCandySwap();
		YellowCandyChangeFormMatchCheck();
		
		if(mBeltConveyor != null)
		{
			mBeltConveyor.UpdateBeltoConveyorSwap(this);
		}
	}
	
	private void UpdateNomalSwap()
	{
		// Iterates backwards because resolved entries are removed with RemoveAt(i) inside the
		// loop; removing from the end leaves the indexes still to be visited unchanged.
		int num = mSwapList.Count;
		
		for (int i = num - 1; i >= 0; i--)
		{
			PuzzleTile tile1    = mSwapList[i].mTile1;
			PuzzleTile tile2    = mSwapList[i].mTile2;
			Def.DIR    moveDir1 = mSwapList[i].mMoveDir1;
			Def.DIR    moveDir2 = mSwapList[i].mMoveDir2;
			
			// 交換先のタイル
			IntVector2 tile1Pos  = tile1.getTilePos();
			// The destination is the current tile position plus the direction offset. Example: a
			// tile at (3,4) whose DIR_OFS entry is (1,0) lands at (4,4).
			IntVector2 fTile1Pos = new IntVector2(tile1Pos.x + Def.DIR_OFS[(int)moveDir1].x, tile1Pos.y + Def.DIR_OFS[(int)moveDir1].y);
			
			IntVector2 tile2Pos  = tile2.getTilePos();
			IntVector2 fTile2Pos = new IntVector2(tile2Pos.x + Def.DIR_OFS[(int)moveDir2].x, tile2Pos.y + Def.DIR_OFS[(int)moveDir2].y);

			// Nothing happens until both tiles report SWAPEND. The pair is then written into the
			// grid at the destinations before any match test, since IsThreeOrMoreGather reads the
			// grid.
			if (tile1.mState == PuzzleTile.TILE_STATE.SWAPEND && tile2.mState == PuzzleTile.TILE_STATE.SWAPEND)
			{
				PlaceCandy(fTile1Pos, tile1);
				PlaceCandy(fTile2Pos, tile2);
				
				bool swapedSpecialPair = false;

				// The else-if chain sets precedence: special pairs first, then rainbow with
				// another candy, then pair tiles, then ordinary matches. Wave with rainbow is
				// therefore taken by its own branch, never by the general rainbow one.
				if (tile1.isWave && tile2.isWave)
				{
					AddCombo();
					
					tile1.stay();
					tile2.stay();

					mSwapList.RemoveAt(i);

					// In each combo the first crush carries the combo effect and the second uses
					// DISABLE. The attribute under the first tile is crushed only if BeginCrush
					// returned true.
					if (BeginCrush(tile1, 0.0f, Def.EFFECT_OVERRIDE.WAVE_WAVE, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, GetCrushScore(2)))
					{
						BeginAttributeCrush(fTile1Pos, 0.0f, false, true);
					}
					
					BeginCrush(tile2, 0.0f, Def.EFFECT_OVERRIDE.DISABLE, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, GetCrushScore(2));

					SpecialCombo_WaveWave(fTile1Pos.x, fTile1Pos.y);
					AddExitSpecialCandyCount(Def.EAT_SPECIALCANDY.WAVEWAVE, 1);

					swapedSpecialPair = true;

					SingletonMonoBehaviour<GameMain>.Instance.PuzzleRecord_SpecialPieces_Inc((int)tile1.Form);
					SingletonMonoBehaviour<GameMain>.Instance.PuzzleRecord_SpecialPieces_Inc((int)tile2.Form);
					// The special-swap counters name wave as Stripe and bomb as Pop.
					CountSpecialSwap(SwapSpecialPair.Stripe_Stripe);
				}
				else if ((tile1.isWave && tile2.getForm() == Def.TILE_FORM.BOMB) || 
						 (tile1.getForm() == Def.TILE_FORM.BOMB && tile2.isWave))
				{
					AddCombo();
					
					tile1.stay();
					tile2.stay();
					
					mSwapList.RemoveAt(i);

					if (BeginCrush(tile1, 0.0f, Def.EFFECT_OVERRIDE.WAVE_BOMB, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, GetCrushScore(2)))
					{
						BeginAttributeCrush(fTile1Pos, 0.0f, false, true);
					}
					
					BeginCrush(tile2, 0.0f, Def.EFFECT_OVERRIDE.DISABLE, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, GetCrushScore(2));
					
					SpecialCombo_WaveBomb(fTile1Pos.x, fTile1Pos.y);
					AddExitSpecialCandyCount(Def.EAT_SPECIALCANDY.WAVEBOMB, 1);

					swapedSpecialPair = true;

					SingletonMonoBehaviour<GameMain>.Instance.PuzzleRecord_SpecialPieces_Inc((int)tile1.Form);
					SingletonMonoBehaviour<GameMain>.Instance.PuzzleRecord_SpecialPieces_Inc((int)tile2.Form);
					CountSpecialSwap(SwapSpecialPair.Pop_Stripe);
				}
				else if ((tile1.isWave && tile2.getForm() == Def.TILE_FORM.RAINBOW) || 
						 (tile1.getForm() == Def.TILE_FORM.RAINBOW && tile2.isWave))
				{
					AddCombo();
					
					tile1.stay();
					tile2.stay();
					
					mSwapList.RemoveAt(i);

					// Only the rainbow tile is crushed here and carries the combo effect. The wave
					// tile's kind is passed to the combo.
					if (tile1.getForm() == Def.TILE_FORM.RAINBOW)
					{
						if (BeginCrush(tile1, 0.0f, Def.EFFECT_OVERRIDE.WAVE_RAINBOW, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, GetCrushScore(2)))
						{
							BeginAttributeCrush(fTile1Pos, 0.0f, false, true);
						}
					}
					else
					{
						if (BeginCrush(tile2, 0.0f, Def.EFFECT_OVERRIDE.WAVE_RAINBOW, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, GetCrushScore(2)))
						{
							BeginAttributeCrush(fTile2Pos, 0.0f, false, true);
						}
					}
					
					Def.TILE_KIND kind = (tile1.isWave) ? tile1.getKind() : tile2.getKind();
					
					SpecialCombo_WaveRainbow(fTile1Pos.x, fTile1Pos.y, kind);
					AddExitSpecialCandyCount(Def.EAT_SPECIALCANDY.WAVERAINBOW, 1);

					swapedSpecialPair = true;

					// Mixed pairs add one RAINBOW record only, not one per tile.
					SingletonMonoBehaviour<GameMain>.Instance.PuzzleRecord_SpecialPieces_Inc((int)Def.TILE_FORM.RAINBOW);
					CountSpecialSwap(SwapSpecialPair.Stripe_Rainbow);
				}
				else if ((tile1.getForm() == Def.TILE_FORM.BOMB && tile2.getForm() == Def.TILE_FORM.BOMB))
				{
					AddCombo();

					tile1.stay();
					tile2.stay();

					mSwapList.RemoveAt(i);

					if (BeginCrush(tile1, 0.0f, Def.EFFECT_OVERRIDE.BOMB_BOMB, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, GetCrushScore(2), 2))
					{
						BeginAttributeCrush(fTile1Pos, 0.0f, false, true);
					}
					
					BeginCrush(tile2, 0.0f, Def.EFFECT_OVERRIDE.DISABLE, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, GetCrushScore(2));
					
					SpecialCombo_BombBomb(fTile1Pos.x, fTile1Pos.y);
					AddExitSpecialCandyCount(Def.EAT_SPECIALCANDY.BOMBBOMB, 1);

					swapedSpecialPair = true;

					SingletonMonoBehaviour<GameMain>.Instance.PuzzleRecord_SpecialPieces_Inc((int)tile1.Form);
					SingletonMonoBehaviour<GameMain>.Instance.PuzzleRecord_SpecialPieces_Inc((int)tile2.Form);
					CountSpecialSwap(SwapSpecialPair.Pop_Pop);
				}
				else if ((tile1.getForm() == Def.TILE_FORM.BOMB && tile2.getForm() == Def.TILE_FORM.RAINBOW) ||
						 (tile1.getForm() == Def.TILE_FORM.RAINBOW && tile2.getForm() == Def.TILE_FORM.BOMB))
				{
					AddCombo();
					
					tile1.stay();
					tile2.stay();
					
					mSwapList.RemoveAt(i);
					
					if (tile1.getForm() == Def.TILE_FORM.RAINBOW)
					{
						if (BeginCrush(tile1, 0.0f, Def.EFFECT_OVERRIDE.BOMB_RAINBOW, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, GetCrushScore(2)))
						{
							BeginAttributeCrush(fTile1Pos, 0.0f, false, true);
						}
					}
					else
					{
						if (BeginCrush(tile2, 0.0f, Def.EFFECT_OVERRIDE.BOMB_RAINBOW, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, GetCrushScore(2)))
						{
							BeginAttributeCrush(fTile2Pos, 0.0f, false, true);
						}
					}
					
					// The kind comes from the bomb tile, whichever side it was on.
					Def.TILE_KIND kind = (tile1.getForm() == Def.TILE_FORM.BOMB) ? tile1.getKind() : tile2.getKind();
					
					SpecialCombo_BombRainbow(fTile1Pos.x, fTile1Pos.y, kind);
					AddExitSpecialCandyCount(Def.EAT_SPECIALCANDY.BOMBRAINBOW, 1);

					swapedSpecialPair = true;

					SingletonMonoBehaviour<GameMain>.Instance.PuzzleRecord_SpecialPieces_Inc((int)Def.TILE_FORM.RAINBOW);
					CountSpecialSwap(SwapSpecialPair.Pop_Rainbow);
				}
				else if (tile1.getForm() == Def.TILE_FORM.RAINBOW && tile2.getForm() == Def.TILE_FORM.RAINBOW)
				{
					AddCombo();
					
					tile1.stay();
					tile2.stay();
					
					mSwapList.RemoveAt(i);
					
					// The explosion plays at tile1's position; both tiles are then crushed, and
					// only tile1 carries the combo effect.
					Util.CreateOneShotAnime("Rainbow", 
											Res.ANIMATION_INDEX.EFFECT_RAINBOW_EXPLOSION, 
											mRoot, 
											new Vector3(tile1.transform.localPosition.x, tile1.transform.localPosition.y, -5.0f), 
											Vector3.one, 0, 0, true);
					
					if (BeginCrush(tile1, 0.0f, Def.EFFECT_OVERRIDE.RAINBOW_RAINBOW, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, GetCrushScore(2)))
					{
						BeginAttributeCrush(fTile1Pos, 0.0f, false, true);
					}
					
					if (BeginCrush(tile2, 0.0f, Def.EFFECT_OVERRIDE.DISABLE, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, GetCrushScore(2)))
					{
						BeginAttributeCrush(fTile2Pos, 0.0f, false, true);
					}
					
					SpecialCombo_RainbowRainbow(fTile1Pos.x, fTile1Pos.y);
					AddExitSpecialCandyCount(Def.EAT_SPECIALCANDY.RAINBOWRAINBOW, 1);

					swapedSpecialPair = true;

					SingletonMonoBehaviour<GameMain>.Instance.PuzzleRecord_SpecialPieces_Inc((int)tile1.Form);
					SingletonMonoBehaviour<GameMain>.Instance.PuzzleRecord_SpecialPieces_Inc((int)tile2.Form);
					CountSpecialSwap(SwapSpecialPair.Rainbow_Rainbow);
				}
				else if ((tile1.getForm() == Def.TILE_FORM.RAINBOW && tile2.getForm() != Def.TILE_FORM.RAINBOW && !tile2.IsNotMargeRainBow()) ||
						 (tile1.getForm() != Def.TILE_FORM.RAINBOW && tile2.getForm() == Def.TILE_FORM.RAINBOW && !tile1.IsNotMargeRainBow()))
				{
					// The other candy must allow merging. SpecialRainbow runs at the rainbow's
					// destination with the other tile's kind, and the rainbow is crushed after a
					// 0.5 delay. The other tile is left standing, and no special-swap count is
					// recorded.
					AddCombo();
					
					tile1.stay();
					tile2.stay();
					
					mSwapList.RemoveAt(i);
					
					if (tile1.getForm() == Def.TILE_FORM.RAINBOW)
					{
						SpecialRainbow(fTile1Pos.x, fTile1Pos.y, tile2.getKind());
						
						Util.CreateOneShotAnime("Rainbow", 
												Res.ANIMATION_INDEX.EFFECT_RAINBOW_EXPLOSION, 
												mRoot, 
												new Vector3(tile1.transform.localPosition.x, tile1.transform.localPosition.y, -5.0f), 
												Vector3.one, 0, 0, true);
						
						if (BeginCrush(tile1, 0.5f, Def.EFFECT_OVERRIDE.DISABLE, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, GetCrushScore(2)))
						{
							BeginAttributeCrush(fTile1Pos, 0.0f, false, true);
						}
					}
					else
					{
						SpecialRainbow(fTile2Pos.x, fTile2Pos.y, tile1.getKind());
						
						Util.CreateOneShotAnime("Rainbow", 
												Res.ANIMATION_INDEX.EFFECT_RAINBOW_EXPLOSION, 
												mRoot, 
												new Vector3(tile2.transform.localPosition.x, tile2.transform.localPosition.y, -5.0f), 
												Vector3.one, 0, 0, true);
						
						if (BeginCrush(tile2, 0.5f, Def.EFFECT_OVERRIDE.DISABLE, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, GetCrushScore(2)))
						{
							BeginAttributeCrush(fTile2Pos, 0.0f, false, true);
						}
					}
					
					mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_RAINBOW, 2);

					SingletonMonoBehaviour<GameMain>.Instance.PuzzleRecord_SpecialPieces_Inc((int)Def.TILE_FORM.RAINBOW);

					swapedSpecialPair = true;
				}
				else if (tile1.isPair && tile2.isPair)
				{
					AddCombo();
					
					tile1.stay();
					tile2.stay();
					
					mSwapList.RemoveAt(i);
					
					Util.CreateOneShotAnime("Pair", 
											Res.ANIMATION_INDEX.EFFECT_PAIR0_COMP, 
											mRoot, 
											new Vector3(tile1.transform.localPosition.x, tile1.transform.localPosition.y, -5.0f), 
											Vector3.one, 0, 0, true);
					
					// Pair tiles skip BeginCrush. Each successful crush lifts the tile off the
					// grid, queues it for UpdateCrush, and reports it to the ingredient callback
					// if one is set; tile1 carries score 2500.
					if (tile1.crush(0.0f, Def.EFFECT_OVERRIDE.NORMAL, 2500, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL))
					{
						RemoveCandy(tile1);
						mCrushList.Add(tile1);
						
						if (mCollectIngredientCallback != null)
						{
							mCollectIngredientCallback(tile1);
						}
					}
					
					if (tile2.crush(0.0f))
					{
						RemoveCandy(tile2);
						mCrushList.Add(tile2);
						
						if (mCollectIngredientCallback != null)
						{
							mCollectIngredientCallback(tile2);
						}
					}

					swapedSpecialPair = true;
				}
				else if (IsThreeOrMoreGather(fTile1Pos) || IsThreeOrMoreGather(fTile2Pos))
				{
					// An ordinary swap counts if either destination completes a run of three. Only
					// a side that matches is crushed, with its own move direction.
					AddCombo();
					
					tile1.stay();
					tile2.stay();
					
					mSwapList.RemoveAt(i);
					
					if (IsThreeOrMoreGather(fTile1Pos))
					{
						CrushTile(tile1, moveDir1);
					}
					
					if (IsThreeOrMoreGather(fTile2Pos))
					{
						CrushTile(tile2, moveDir2);
					}

					swapedSpecialPair = true;
				}
				else
				{
					// With no match, both tiles start moving back. The entry is kept with reversed
					// directions so the RETURNEND branch below places them at their original
					// cells, and the tiles are lifted off the grid while they move.
					tile1.move(PuzzleTile.TILE_STATE.RETURN, Def.RETURN_DIR[(int)moveDir1]);
					tile2.move(PuzzleTile.TILE_STATE.RETURN, Def.RETURN_DIR[(int)moveDir2]);
					
					mSwapList[i].mMoveDir1 = Def.RETURN_DIR[(int)moveDir1];
					mSwapList[i].mMoveDir2 = Def.RETURN_DIR[(int)moveDir2];
					
					RemoveCandy(tile1);
					RemoveCandy(tile2);
					
					mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_SWAPRETURN, -1);
				}

				// SwapComplete runs for every resolved swap, special or ordinary, but not for a
				// swap that is sent back.
				if (swapedSpecialPair)
				{
					SwapComplete();
				}
			}
			else if (tile1.mState == PuzzleTile.TILE_STATE.RETURNEND && tile2.mState == PuzzleTile.TILE_STATE.RETURNEND)
			{
				// The directions are already reversed, so these destinations are the tiles'
				// original cells. The match test repeats so that a run formed around the returned
				// tiles is still crushed.
				PlaceCandy(fTile1Pos, tile1);
				PlaceCandy(fTile2Pos, tile2);
				
				tile1.stay();
				tile2.stay();
				
				mSwapList.RemoveAt(i);
				
				if (IsThreeOrMoreGather(fTile1Pos))
				{
					CrushTile(tile1, moveDir1);
				}
				
				if (IsThreeOrMoreGather(fTile2Pos))
				{
					CrushTile(tile2, moveDir2);
				}
			}
		}
	}
	
	private void CottonCandySwap()
	{
		// Backwards for the same reason as the normal swap: finished groups are removed inside the
		// loop.
		int size = mCottonSwapList.Count;
		
		for(int i = size - 1; i >= 0; --i)
		{
			SwapCottonCandy cottonSwapData = mCottonSwapList[i];
			
			bool bFinish = true;
			// A cotton-candy group waits until every tile reports SWAPEND; one unfinished tile
			// holds back the whole group.
			foreach(PuzzleTile tile in cottonSwapData.mTiles)
			{
				if (tile.mState != PuzzleTile.TILE_STATE.SWAPEND)
				{
					bFinish = false;
					break;
				}
			}

			if (bFinish == true)
			{
				for (int j = 0; j < cottonSwapData.mTiles.Count; ++j)
				{
					PuzzleTile tile = cottonSwapData.mTiles[j];
					Def.DIR moveDir = cottonSwapData.mMoveDirs[j];
					int telepoY = cottonSwapData.mTelepoYs[j];
					
					IntVector2 tilePos = tile.getTilePos();
					// telepoY adds an extra vertical shift on top of the direction offset.
					// Example: with offset (0,1) and telepoY 2, a tile at (5,3) is placed at
					// (5,6).
					IntVector2 fTilePos = new IntVector2(tilePos.x + Def.DIR_OFS[(int)moveDir].x, tilePos.y + Def.DIR_OFS[(int)moveDir].y + telepoY);
					PlaceCandy(fTilePos, tile);

					tile.stay();
				}

				// All tiles are placed before any match test, so each test reads the final layout.
				// This pass uses getTilePos directly, without the offset, as the position after
				// placement.
				for (int j = 0; j < cottonSwapData.mTiles.Count; ++j)
				{
					PuzzleTile tile = cottonSwapData.mTiles[j];
					Def.DIR moveDir = cottonSwapData.mMoveDirs[j];
					
					IntVector2 tilePos = tile.getTilePos();
					
					// 3つつながっているかのチェック
					if (IsThreeOrMoreGather(tilePos))
					{
						// AddCombo runs once per matching tile here, whereas the normal swap adds
						// one per swap.
						AddCombo();
						CrushTile(tile, moveDir);
					}
				}
				
				mCottonSwapList.RemoveAt(i);
			}
		}
	}
	
	private void YellowCandyChangeFormMatchCheck()
	{
		// Only tiles already in STAY are tested. The list is cleared every frame, so a tile not
		// yet in STAY is dropped without a check.
		for(int i = 0; i < mChangeFormYellowCandyList.Count; ++i)
		{
			PuzzleTile tile = mChangeFormYellowCandyList[i];
			
			if(tile != null && tile.GetState() == PuzzleTile.TILE_STATE.STAY)
			{
				// 3つつながっているかのチェック
				if (IsThreeOrMoreGather(tile.getTilePos()))
				{
					AddCombo();

					// The direction given to CrushTile has even odds: Random.Range(0,100) yields 0
					// to 99, and 0 to 49 pick DOWN.
					if(Random.Range(0, 100) < 50)
					{
						CrushTile(tile, Def.DIR.DOWN);
					}
					else
					{
						CrushTile(tile, Def.DIR.RIGHT);
					}
				}
			}
		}
		
		mChangeFormYellowCandyList.Clear();
	}

	public virtual void UpdateCrush()
	{
		// Tiles still animating are kept in a set created on first need. After the pass it
		// replaces mCrushList; otherwise the cleared list stays.
		HashSet<PuzzleTile> retryCrushList = null;
		
		foreach (PuzzleTile tile in mCrushList)
		{
			if (tile.mState == PuzzleTile.TILE_STATE.CRUSHEND)
			{
				mCandyCrushed = true;
				
				// 砕けた後の変化先を取得
				Def.TILE_KIND nextKind = tile.GetNextKind();
				Def.TILE_FORM nextForm = tile.GetNextForm();
				
				// アトリビュートがくり抜かれる演出再生後に呼ばれる処理
				if (tile.isAttributeTile)
				{
					// On a HUNGRY_WOODSTOCK stage with a living boss, a collectible cake goes to
					// the boss-attack callback instead of the ingredient callback.
					if (IsGrownUpCorrectable(tile.getKind(), nextKind))
					{
						if (mWinCondition == Def.STAGE_WIN_CONDITION.HUNGRY_WOODSTOCK
							&& mBossCharacter != null && !(mBossCharacter.IsDead()))
						{
							mCollectBossAttackCallback(tile);
						}
						else
						{
							mCollectIngredientCallback(tile);
						}
					}

					if (IsLemonadeCorrectable(tile.getKind(), nextKind))
					{
						if(mCollectLemonadeCallback != null)
						{
							mCollectLemonadeCallback(Def.TILE_KIND.LEMONADE4, mCollectTargetLemonade);
						}
					}

					if (tile.getKind() == Def.TILE_KIND.BUTTERFLYFLOWER)
					{
						if(mCollectIngredientCallback != null)
						{
							mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_RALLY_COURSE_CLEAR, 2);	//ラリーコースクリアSE
							mCollectIngredientCallback(tile);
						}
					}

					// A NONE kind with NORMAL form means nothing follows, so the attribute leaves
					// the board. COLLECTCOOCKIE1 goes to the ingredient callback instead of the
					// exit count.
					if (nextKind == Def.TILE_KIND.NONE && nextForm == Def.TILE_FORM.NORMAL)
					{
						if (tile.getKind() == Def.TILE_KIND.COLLECTCOOCKIE1)
						{
							mCollectIngredientCallback(tile);
							RemoveAttribute(tile);
							DestroyAttribute(tile as PuzzleAttribute);
						}
						else
						{
							RemoveAttribute(tile);
							AddExitCount(tile.getKind(), 1);
							DestroyAttribute(tile as PuzzleAttribute);
						}
					}
					else
					{
						tile.changeForm(nextKind, nextForm);
					}
					
					// The kind is read after the change, so the water flag depends on the kind the
					// tile holds at that point.
					if (tile.getKind() == Def.TILE_KIND.WATER)
					{
						mWaterCrushed = true;
					}
				}
				else
				{
					if (tile.getForm() == Def.TILE_FORM.COLORSUGAR)
					{
						OnColorSugarCrush(tile);
					}

					PlaceCandy(tile.getTilePos(), tile);
					
					// Candy with no successor is removed and destroyed. Special forms add to the
					// special-candy counts, with BOMB and BOMB_B sharing one. The exit count rises
					// only for tiles scoring above 0 that are not exitable, pair or exitable-lemon
					// tiles.
					if (nextKind == Def.TILE_KIND.NONE && nextForm == Def.TILE_FORM.NORMAL)
					{
						RemoveCandy(tile, false);

						// カウント
						Def.TILE_FORM form = tile.getForm();
						if (form == Def.TILE_FORM.WAVE_H || form == Def.TILE_FORM.WAVE_V)
						{
							AddExitSpecialCandyCount(Def.EAT_SPECIALCANDY.WAVE, 1);
						}
						else if (form == Def.TILE_FORM.RAINBOW)
						{
							AddExitSpecialCandyCount(Def.EAT_SPECIALCANDY.RAINBOW, 1);
						}
						else if (form == Def.TILE_FORM.BOMB)
						{
							AddExitSpecialCandyCount(Def.EAT_SPECIALCANDY.BOMB, 1);
						}
						else if (form == Def.TILE_FORM.BOMB_B)
						{
							AddExitSpecialCandyCount(Def.EAT_SPECIALCANDY.BOMB, 1);
						}

						if (mWinCondition == Def.STAGE_WIN_CONDITION.HUNGRY_WOODSTOCK
							&& mBossCharacter != null && !(mBossCharacter.IsDead()))
						{
							mCollectBossAttackCallback(tile);
						}

						if (mWinCondition == Def.STAGE_WIN_CONDITION.COTTONCANDY
							&& tile.isCottonCandy==true)
						{
							mCollectCottonCandyCallback(tile);
						}

						// 砕け時点で演出をするもは除く
						if (!tile.isExitableTile && !tile.isPair && !tile.isExitableLemonTile && tile.mScore > 0)
						{
							AddExitCount(tile.getKind(), 1);
						}
						
						DestroyTile(tile);
					}
					else
					{
						// Candy that turns into something else always counts one exit. Only wave
						// forms count as special, and they are read before changeForm replaces the
						// form.
						RemoveCandy(tile, true);
						AddExitCount(tile.getKind(), 1);
						
						if (mWinCondition == Def.STAGE_WIN_CONDITION.HUNGRY_WOODSTOCK
							&& mBossCharacter != null && !(mBossCharacter.IsDead()))
						{
							mCollectBossAttackCallback(tile);
						}

						if (mWinCondition == Def.STAGE_WIN_CONDITION.COTTONCANDY
							&& tile.isCottonCandy==true)
						{
							mCollectCottonCandyCallback(tile);
						}

						// カウント
						Def.TILE_FORM form = tile.getForm();
						if (form == Def.TILE_FORM.WAVE_H || form == Def.TILE_FORM.WAVE_V)
						{
							AddExitSpecialCandyCount(Def.EAT_SPECIALCANDY.WAVE, 1);
						}

						tile.changeForm(nextKind, nextForm);
					}
				}
			}
			else
			{
				if (retryCrushList == null)
				{
					retryCrushList = new HashSet<PuzzleTile>();
				}
				
				retryCrushList.Add(tile);
			}
		}
		
		mCrushList.Clear();
		
		if(retryCrushList != null)
		{
			mCrushList = retryCrushList;
		}
	}
	
	/// <summary>
	/// Empty here; a subclass can override it.
	/// </summary>
	public virtual void AddCakeGrowthCountMP(PuzzleTile tile)
	{
	}

	public int GetSpawnCount(Def.TILE_KIND kind)
	{
		int count = 0;
		
		// TryGetValue leaves count at 0 for a kind never recorded.
		mSpawnCount.TryGetValue(kind, out count);
		
		return count;
	}
	
	/// <summary>
	/// Returns the new total. Example: an unrecorded kind +3 gives 3, then -5 gives -2. With
	/// removeIfZero the entry is dropped on a negative total but -2 is still returned, and a total
	/// of exactly 0 is kept.
	/// </summary>
	protected int AddSpawnCount(Def.TILE_KIND kind, int num, bool removeIfZero = false)
	{
		int count = GetSpawnCount(kind);
		
		count += num;
		mSpawnCount[kind] = count;
		
		if (count < 0 && removeIfZero)
		{
			mSpawnCount.Remove(kind);
		}
		
		return count;
	}
	
	public int GetExitCount(Def.TILE_KIND kind)
	{
		int count = 0;
		
		mExitCount.TryGetValue(kind, out count);
		
		return count;
	}
	
	/// <summary>
	/// Follows the same rules as AddSpawnCount, on mExitCount; being virtual, a subclass can change
	/// how exits are counted.
	/// </summary>
	public virtual int AddExitCount(Def.TILE_KIND kind, int num, bool removeIfZero = false)
	{
		int count = GetExitCount(kind);
		
		count += num;
		mExitCount[kind] = count;
		
		if (count < 0 && removeIfZero)
		{
			mExitCount.Remove(kind);
		}
		
		return count;
	}
	
	// キャラ離脱した特殊お菓子カウント取得
	public int GetExitSpecialCandyCount(Def.EAT_SPECIALCANDY kind)
	{
		int count = 0;
		mExitSpecialCandyCount.TryGetValue(kind, out count);
		return count;
	}
	
	// キャラ離脱した特殊お菓子カウント追加
	public int AddExitSpecialCandyCount(Def.EAT_SPECIALCANDY kind, int num, bool removeIfZero = false)
	{
		// Follows the same total and removal rules as AddSpawnCount, on the special-candy
		// dictionary.
		int count = GetExitSpecialCandyCount(kind);
		
		count += num;
		mExitSpecialCandyCount[kind] = count;
		
		if (count < 0 && removeIfZero)
		{
			mExitSpecialCandyCount.Remove(kind);
		}
		return count;
	}
	
	// 綿飴回収
	public void AddCollectCottonCandy()
	{
		// A plain increment with no upper bound; nothing in this class lowers it.
		mCottonCandyCollectCount++;
	}
	public int GetCollectCottonCandy()
	{
		return mCottonCandyCollectCount;
	}
}
