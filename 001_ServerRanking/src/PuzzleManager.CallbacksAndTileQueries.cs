/*
 * Extends PuzzleManager with combo celebration effects, the busy counters and callback slots that
 * other components set, and scans of the play area that pick tiles for boosters, flyers and
 * tutorials. Every scan walks mPlayArea row by row from yMin to yMax-1 and column by column from
 * xMin to xMax-1. It reads candies through GetCandy and overlays through GetAttribute. The
 * ColorSugar and YellowCandyMissile flyers store their target cells in mColorSugars and
 * mMakeCandies so that later scans skip those cells. Each flyer raises the collect-effect busy
 * counter until its finish callback lowers it. Random choices come from UnityEngine.Random, and
 * star ratings and tutorial checks read the stage data in mGame.mCurrentStage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


public partial class PuzzleManager : MonoBehaviour
{
	/// <summary>
	/// Picks the highest tier that mCombo reaches (20, 15, 10, then 5) and spawns that tier's text
	/// animation, a particle emitter bound to the animation's sprite, and a sound; a combo of 12,
	/// for example, gets the Goodjob tier. mCombo is reset whether or not a tier was reached. A
	/// true result means mAnimationEffect now holds the new sprite for CallOnComboEffectStart.
	/// </summary>
	public virtual bool ComboFinished()
	{
		// Stays null for combos below 5, which is what makes the method return false.
		OneShotAnime effect = null;
		if(mCombo >= 20)
		{
			effect = Util.CreateOneShotAnime("Happiness",
			                                 Res.ANIMATION_INDEX.TEXT_HAPPINESS,
			                                 mPuzzleAnchorTop,
			                                 new Vector3( 0.0f , -720.0f, -5.0f),
			                                 Vector3.one,
			                                 0.0f,
			                                 0.0f,
			                                 false);
            // The emitter is parented to the same anchor as the text and follows the animation's
            // sprite.
            ParticleEmitterControl emit = Util.CreateGameObject("EmitControl", mPuzzleAnchorTop).AddComponent<ParticleEmitterControl>();
            emit.Init(effect._sprite , "Particles/HappinessParticle");
            mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_HAPPINESS, 1, 1f);
		}
		else if(mCombo >= 15)
		{
			effect = Util.CreateOneShotAnime("Excellent",
			                                 Res.ANIMATION_INDEX.TEXT_EXELLENT,
			                                 mPuzzleAnchorTop,
			                                 new Vector3( 0.0f , -720.0f, -5.0f),
			                                 Vector3.one,
			                                 0.0f,
			                                 0.0f,
			                                 false);
            ParticleEmitterControl emit = Util.CreateGameObject("EmitControl", mPuzzleAnchorTop).AddComponent<ParticleEmitterControl>();
            emit.Init(effect._sprite , "Particles/ExcellentParticle");
            mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_EXCELLENT, 1, 1f);
		}
		else if(mCombo >= 10)
		{
			effect = Util.CreateOneShotAnime("Goodjob",
			                                 Res.ANIMATION_INDEX.TEXT_GOODJOB,
			                                 mPuzzleAnchorTop,
			                                 new Vector3( 0.0f , -720.0f, -5.0f),
			                                 Vector3.one,
			                                 0.0f,
			                                 0.0f,
			                                 false);

            ParticleEmitterControl emit = Util.CreateGameObject("EmitControl", mPuzzleAnchorTop).AddComponent<ParticleEmitterControl>();
            emit.Init(effect._sprite , "Particles/GoodjobParticle");

            mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_GOODJOB, 1, 1f);
		}
		else if(mCombo >= 5)
		{
			effect = Util.CreateOneShotAnime("Cool",
			                                 Res.ANIMATION_INDEX.TEXT_COOL,
			                                 mPuzzleAnchorTop,
			                                 new Vector3( 0.0f , -720.0f, -5.0f),
			                                 Vector3.one,
			                                 0.0f,
			                                 0.0f,
			                                 false);

			ParticleEmitterControl emit = Util.CreateGameObject("EmitControl", mPuzzleAnchorTop).AddComponent<ParticleEmitterControl>();
			emit.Init(effect._sprite , "Particles/CoolParticle");

			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_COOL, 1, 1f);
		}

		// Cleared even when no effect played, so the next chain counts up from zero.
		mCombo = 0;

		if(effect != null)
		{
			// Kept so that CallOnComboEffectStart can pass this sprite's GameObject to its
			// listeners.
			mAnimationEffect = effect._sprite;
			return true;
		}

		return false;
	}

	/// <summary>
	/// ゲームのパラメータによる分岐がUpdate内にある場合を想定して追加
	/// </summary>
	public virtual bool IsGameParameterSynced()
	{
		// The base version returns true; it is virtual so that subclasses can supply their own
		// check.
		return true;
	}

	////////////////////////////////////////////////////////////////////////////////////////////////
	// セット関数
	public void SetInputEnable(bool enable)
	{
		mInputEnable = enable;
	}

	public void SetTimerEnable(bool enable)
	{
		mTimerEnable = enable;
	}

	// パズルキューブの描画順位変更を行う為にコレクトの処理中はこれをONにしておく必要があります
	public void SetCollectEffectBusy(bool enable)
	{
		// A counter rather than a flag, so overlapping effects nest; each true call needs a
		// matching false call, or the counter stays above zero.
		if(enable)
		{
			mCollectEffectBusy ++;
		}
		else
		{
			mCollectEffectBusy --;
		}
	}

	public void SetAttackEffectBusy(bool enable)
	{
		// Uses the same counting scheme as SetCollectEffectBusy, so calls must be paired.
		if(enable)
		{
			mAttackEffectBusy ++;
		}
		else
		{
			mAttackEffectBusy --;
		}
	}

	public void SetChocoChipCookieBusy(bool enable)
	{
		// Uses the same counting scheme; every enable needs a later disable.
		if(enable)
		{
			mCollectChocoChipBusy ++;
		}
		else
		{
			mCollectChocoChipBusy --;
		}
	}

	public void CancelRequest()
	{
		// Only sets the flag; nothing in this class part clears it.
		mCancelRequest = true;
	}

	/// <summary>
	/// This setter and every setter after it assign the delegate with "=" instead of adding to it,
	/// so only the last callback set for an event is kept, and passing null clears it.
	/// </summary>
	public void SetWinCallback(PuzzleManager.OnTriggerCallback callback)
	{
		mWinCallback = callback;
	}

	public void SetClearBonusFinishedCallback(PuzzleManager.OnTriggerCallback callback)
	{
		mClearBonusFinishedCallback = callback;
	}

	public void SetLoseCallback(PuzzleManager.OnTriggerCallbackInt callback)
	{
		mLoseCallback = callback;
	}

	public void SetForceLoseCallback(PuzzleManager.OnTriggerCallback callback)
	{
		mForceLoseCallback = callback;
	}

	public void SetComboCallback(PuzzleManager.OnTriggerCallback callback)
	{
		mComboCallback = callback;
	}

	public void SetHurryCallback(PuzzleManager.OnTriggerCallback callback)
	{
		mHurryCallback = callback;
	}

	public void SetDontHurryCallback(PuzzleManager.OnTriggerCallback callback)
	{
		mDontHurryCallback = callback;
	}

	public void SetBoosterEffectCallback(PuzzleManager.OnTriggerCallback callback)
	{
		mBoosterEffectCallback = callback;
	}

	public void SetBoosterEffectEndCallback(PuzzleManager.OnTriggerCallback callback)
	{
		mBoosterEffectEndCallback = callback;
	}

	public void SetBooster6EffectEndCallback(PuzzleManager.OnTriggerCallback callback)
	{
		mBooster6EffectEndCallback = callback;
	}

	public void SetCollectIngredientCallback(PuzzleManager.OnCollectIngredientCallback callback)
	{
		mCollectIngredientCallback = callback;
	}

	public void SetJewelCrushCallback(PuzzleManager.OnJewelCrushCallback callback)
	{
		mJewelCrushCallback = callback;
	}

	public void SetTutorialArrowCallback(OnTutorialArrow callback)
	{
		mTutorialArrowCallback = callback;
	}

	public void SetTutorialArrowByPlaceCallback(OnTutorialArrowByPlace callback)
	{
		mTutorialArrowByPlaceCallback = callback;
	}

	public void SetCollectFindCallback(OnCollectFindCallback callback)
	{
		mCollectFindCallback = callback;
	}

	public void SetCollectLemonadeCallback(OnCollectLemonadeCallback callback)
	{
		mCollectLemonadeCallback = callback;
	}

	public void SetCollectLemonadeIngredientCallback(OnCollectLemonadeIngredientCallback callback)
	{
		mCollectLemonadeIngredientCallback = callback;
	}

	public void SetForceCloseGiveUpDialogCallback(PuzzleManager.OnTriggerCallback callback)
	{
		mForceCloseGiveUpDialogCallback = callback;
	}

	// ブースター使用開始前に呼ばれるコールバックを設定する
	public void SetBeforeBoosterFinishedCallback(PuzzleManager.OnTriggerCallback callback)
	{
		mBeforeBoosterFinishedCallback = callback;
	}

	public void SetUsePreBoosterFinishedCallback(PuzzleManager.OnUsePreBoosterFinishedCallbac callback)
	{
		mUsePreBoosterFinishedCallback = callback;
	}

	// バトルステージのブースター使用終了時に呼ばれるコールバックを設定する
	public void SetUseBoosterFinishedCallback(OnUseBoosterFinishedCallbac callback)
	{
		mUseBoosterFinishedCallback = callback;
	}

	public void SetCollectBossAtackCallback(OnCollectBossAtackCallback callback)
	{
		mCollectBossAttackCallback = callback;
	}

	public void SetOnAttackTargetsChangedCallback(OnAttackTartgetsChangedDelegate callback)
	{
		OnAttackTargetsChanged = callback;
	}

	public void SetAddMoveCrushCallback(OnAddMoveCrushCallback callback)
	{
		mAddMoveCrushCallback = callback;
	}
	
	public void SetChocoChipCookieCrushCallback(Action<PuzzleTile> callback)
	{
		mChocoChipCookieCrushCallback = callback;
	}

	public void SetAppearShuffleChanceEvent(Func<bool> appearShuffleChanceEvent)
	{
		mAppearShuffleChanceEvent = appearShuffleChanceEvent;
	}

	public void SetShuffleChanceFinishedEvent(OnTriggerCallback callback)
	{
		mShuffleChanceFinishedEvent = callback;
	}
	
	public void SetOepnMissionFunc(Action callback)
	{
		mOpenMissionFunc = callback;
	}

	public void SetCollectCottonCandyCallback(Action<PuzzleTile> callback)
	{
		mCollectCottonCandyCallback = callback;
	}

	public void SetPearlCrushCallback(Action<PuzzleTile> callback)
	{
		mPearlCrushCallback = callback;
	}



	////////////////////////////////////////////////////////////////////////////////////////////////

	// コンボエフェクト開始通知関係の実装
	public delegate void OnEffect(GameObject gameobj);
	/// <summary>
	/// Multicast lists filled by AddComboEffect; CallOnComboEffectStart invokes the start list with
	/// the combo sprite's GameObject.
	/// </summary>
	private OnEffect mOnComboEffectStart;
	private OnEffect mOnComboEffectFinish;

	/// <summary>
	/// Launches a ColorSugar flyer from the crushed candy's local position toward the cell chosen
	/// by GetColorSugarTarget, carrying the candy's kind and form. The flyer keeps its target cell
	/// and joins mColorSugars, so calls made during its flight pick other cells. On arrival, the
	/// callback applies ColorSugar at that cell, lowers the busy counter and drops the flyer from
	/// the list.
	/// </summary>
	public void OnColorSugarCrush(PuzzleTile candy)
	{
		float fromX = candy.transform.localPosition.x;
		float fromY = candy.transform.localPosition.y;
		IntVector2 targetTilePos = GetColorSugarTarget(candy.getTilePos());
		// GetColorSugarTarget signals "no target" with NullVector; in that case nothing is created
		// and the busy counter is left untouched.
		if(targetTilePos.x == IntVector2.NullVector.x &&
		   targetTilePos.y == IntVector2.NullVector.y)
		{
			return;
		}
		
		ColorSugar flyer = Util.CreateGameObject("CollectAddMove", mRoot).AddComponent<ColorSugar>();
		Def.TILE_KIND kind = candy.getKind();
		Vector3 targetOffest = GetDefaultCoords(targetTilePos);
		flyer.Init(new Vector3(fromX,fromY,-2f),
		           targetOffest,
		           kind,
		           candy.getForm(),
		           true);
		flyer.mPuzzleManager = this;
		flyer.mTargetTilePos = targetTilePos;
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_RALLY_UNLOCK, 2, 1f);
		
		// Raised before the flight starts and lowered only in the finish callback, so the board
		// counts as busy for the whole flight.
		SetCollectEffectBusy(true);
		flyer.SetFinishedCallback(()=>
		                          {
			ColorSugar(targetTilePos.x, targetTilePos.y);
			SetCollectEffectBusy(false);
			mColorSugars.Remove(flyer);
		});
		
		// Membership in this list is what makes GetColorSugarTarget skip this target cell.
		mColorSugars.Add(flyer);
	}

	/// <summary>
	/// Sorts every cell that no flying ColorSugar already targets into one of two lists. Idle
	/// paper, candy-captor or cookie attributes and idle pearl oysters go to the color list. Idle
	/// fresh cookies, popcorn and matchable non-special candies go to the form list. Returns
	/// NullVector when both lists are empty.
	/// </summary>
	public IntVector2 GetColorSugarTarget(IntVector2 startPos)
	{
		// カラー優先対象
		var colorcanterlist        = new List<IntVector2>();
		// フォーム優先対象
		var formList = new List<IntVector2>();

        for(int cy=mPlayArea.yMin; cy < mPlayArea.yMax; ++cy)
        {
            for(int cx=mPlayArea.xMin; cx < mPlayArea.xMax; ++cx)
            {
				PuzzleTile candy = GetCandy(cx , cy, false);
				PuzzleAttribute attr = GetAttribute(cx , cy, -1);

				// A linear check against all flyers in flight, so two sugars never share a target.
				bool isSkip = false;
				foreach(ColorSugar sugar in mColorSugars)
				{
					if(sugar.mTargetTilePos.x == cx && sugar.mTargetTilePos.y == cy)
					{
						isSkip = true;
						break;
					}
				}
				if(isSkip)
				{
					continue;
				}

				// 紙
				if(attr != null && attr.isPaper && attr.GetState() == PuzzleTile.TILE_STATE.STAY)
				{
					// ここを通るということは付近にキャンディがあるということです
					colorcanterlist.Add(new IntVector2(cx , cy));
				}
				else if(attr != null && attr.GetState() == PuzzleTile.TILE_STATE.STAY && (attr.isCandyCaptor || attr.isAttrCookie))
				{
					// ハチミツが消えないようにアトリビュートがあったらハチミツ以外を標的にしてるのに、
					// この処理のせいでハチミツに取られてるのでちょっと書き直し
					colorcanterlist.Add(new IntVector2(cx , cy));
				}
				// 真珠を割る
				else if(candy != null && candy.GetState() == PuzzleTile.TILE_STATE.STAY && candy.isPearlOyster)
				{
					// The else-if order puts each cell in at most one list, and the attribute
					// cases take priority over the candy cases on the same cell.
					colorcanterlist.Add(new IntVector2(cx , cy));
				}
				// フレッシュクッキーを変える
				else if(candy != null && candy.GetState() == PuzzleTile.TILE_STATE.STAY && (candy.isFCookie || candy.isPopCorn))
				{
					// Form targets are used only when the random roll falls below 20 or when no
					// color target exists.
					formList.Add(new IntVector2(cx , cy));
				}
				else if(candy != null && candy.GetState() == PuzzleTile.TILE_STATE.STAY && candy.isCanMuch && !candy.isSpecialForm)
				{
					formList.Add(new IntVector2(cx , cy));
				}
			}
		}

		// 黄色キャンディかフレッシュクッキーを対象とする割合
		int percentFCookie = UnityEngine.Random.Range(0, 100);

		// 色あり優先
		if(colorcanterlist.Count > 0 &&
		   (percentFCookie >= 20 || formList.Count == 0))
		{
			// Reached when the 0–99 roll is 20 or higher (80 of 100 values) or when no form target
			// exists. The sort key is how far the Manhattan distance from startPos lies from 5. A
			// cell 5 steps away scores 0, and cells 3 or 7 steps away both score 2. Ties get a
			// random secondary key, so cells about five steps away win over both adjacent and
			// distant ones.
			IOrderedEnumerable<IntVector2> sortedBlockList = colorcanterlist
					.OrderBy(a=>Math.Abs(Math.Abs(a.x - startPos.x) + Math.Abs(a.y - startPos.y) - 5)) // 中央距離の近い順に並び替える距離が同じ物があれば乱数で決める
				.ThenBy(a=>UnityEngine.Random.Range(0,100));

			// The list is non-empty here, so element 0 is the best-ranked cell.
			return sortedBlockList.ToArray()[0];
		}
		else if (formList.Count > 0)
		{
			// The same ranking as the color list, applied to form targets.
			IOrderedEnumerable<IntVector2> sortedBlockList = formList
				.OrderBy(a=>Math.Abs(Math.Abs(a.x - startPos.x) + Math.Abs(a.y - startPos.y) - 5))	// 中央距離の近い順に並び替える距離が同じ物があれば乱数で決める
				.ThenBy(a=>UnityEngine.Random.Range(0,100));
			return sortedBlockList.ToArray()[0];
		}
		// Callers compare against this to detect that nothing can be targeted.
		return IntVector2.NullVector;
	}

	/// <summary>
	/// Turns the triggering candy into a normal-form CANDY_FACTORY1 and then fires up to five
	/// yellow candy missiles from its position. Each launch picks a fresh target, so fewer than
	/// five fly when targets run out.
	/// </summary>
	public void OnMakeCandyGimmick(PuzzleTile candy)
	{
		// The position is read once and passed to every launch, so all missiles start from the
		// same point.
		float fromX = candy.transform.localPosition.x;
		float fromY = candy.transform.localPosition.y;

		// 変身したタイルは飛べない
		candy.changeForm(Def.TILE_KIND.CANDY_FACTORY1 ,
		                 Def.TILE_FORM.NORMAL ,
		                 0.0f,
		                 0.0f,
		                 0,
		                 false ,
		                 false );

		// Each missile enters mMakeCandies before the next iteration runs, so the five launches
		// pick distinct cells.
		for(int i = 0; i < 5 ; i++)
		{
			MakeCandyByGimmick(candy,fromX,fromY);
		}
	}

	private void MakeCandyByGimmick(PuzzleTile candy,
	                               float x,
	                               float y)
	{
		// NullVector means no changeable candy is left; the launch is then skipped without
		// touching the busy counter.
		IntVector2 targetTilePos = GetMakeCandyTarget(candy.getTilePos());
		if(targetTilePos.x == IntVector2.NullVector.x &&
		   targetTilePos.y == IntVector2.NullVector.y)
		{
			return;
		}

		YellowCandyMissile flyer = Util.CreateGameObject("YellowCandy", mRoot).AddComponent<YellowCandyMissile>();
		Vector3 targetOffest = GetDefaultCoords(targetTilePos);
		// The start point sits 80 units above the source tile.
		flyer.Init(candy ,
		           new Vector3(x,y + 80f,-2f),
		           targetOffest,
		           true);

		flyer.mPuzzleManager = this;
		flyer.mTargetTilePos = targetTilePos;
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_BOOSTER1, 2, 1f);
		SetCollectEffectBusy(true);

		// Re-reads the target cell on arrival and converts it to a normal COLOR3 only if
		// IsChangeableYellowCandy still accepts the tile found there.
		flyer.SetFinishedCallback(()=>
		                          {
			PuzzleTile newCandy = GetCandy(targetTilePos.x, targetTilePos.y, false , true);
			// 移動中に特殊になってしまったら変えない。
			if(newCandy != null && IsChangeableYellowCandy(newCandy))
			{
				newCandy.changeForm(Def.TILE_KIND.COLOR3 ,
				                    Def.TILE_FORM.NORMAL ,
				                    0.0f,
				                    0.0f,
				                    0,
				                    false ,
				                    false );
			}
			// Runs whether or not the tile was converted, so the busy counter and the list always
			// get cleaned up.
			SetCollectEffectBusy(false);
			mMakeCandies.Remove(flyer);
		});
		mMakeCandies.Add(flyer);
	}

	/// <summary>
	/// Picks uniformly at random among idle cells whose candy IsChangeableYellowCandy accepts.
	/// Cells under a candy captor and cells already targeted by a flying missile are excluded.
	/// Returns NullVector when no cell qualifies.
	/// </summary>
	public IntVector2  GetMakeCandyTarget(IntVector2 startPos)
	{
		var commonblocklist   = new List<IntVector2>();

		for(int cy = mPlayArea.yMin ; cy < mPlayArea.yMax ; ++cy)
		{
			for(int cx = mPlayArea.xMin ; cx < mPlayArea.xMax ; ++cx)
			{
				PuzzleTile candy = GetCandy(cx , cy, false);
				PuzzleAttribute attribute = GetAttribute(cx , cy, -1);

				bool isSkip = false;
				// Cells that another missile in flight will convert are skipped, so no cell is
				// claimed twice.
				foreach(YellowCandyMissile sugar in mMakeCandies)
				{
					if(sugar.mTargetTilePos.x == cx && sugar.mTargetTilePos.y == cy)
					{
						isSkip = true;
						break;
					}
				}
				if(isSkip)
				{
					continue;
				}

				if(attribute != null && attribute.isCandyCaptor)
				{
					// ハチミツは取られないようにしたい
					continue;
				}

				if(candy == null)
				{
					continue;
				}

				if(IsChangeableYellowCandy(candy) && candy.GetState() == PuzzleTile.TILE_STATE.STAY)
				{
					commonblocklist.Add(new IntVector2(cx , cy));
				}
			}
		}
		
		// 黄色優先
		if(commonblocklist.Count > 0)
		{
			// 通常のキャンディの時は中心付近でなくても割ろうとします。
			int rand = UnityEngine.Random.Range(0,commonblocklist.Count);
			if(rand >= commonblocklist.Count)
			{
				rand = commonblocklist.Count-1;
			}

			return commonblocklist[rand];
		}

		return IntVector2.NullVector;
	}
	
	/// <summary>
	/// Accepts only a matchable, colored, normal-form candy that is not special, not from a silk
	/// hat and not a made candy, and returns false for null. The check runs both when a target is
	/// chosen and again when the missile lands.
	/// </summary>
	public bool IsChangeableYellowCandy(PuzzleTile candy)
	{
		if(candy == null)
		{
			return false;
		}
		
		// スペシャルとか無理
		if(candy.isAppearSilkHat || candy.isMakedCandy || candy.isSpecialForm)
		{
			return false;
		}
		
		return candy.isCanMuch && candy.isColor && candy.isNormalForm;
	}

	/// <summary>
	/// Does nothing when no listener is registered; mAnimationEffect must already have been set by
	/// a ComboFinished call that returned true.
	/// </summary>
	public void CallOnComboEffectStart()
	{
		if(mOnComboEffectStart != null)
		{
			mOnComboEffectStart(mAnimationEffect.gameObject);
		}
	}

	/// <summary>
	/// Uses delegate combination, so adding the same handler twice makes it run twice, and each
	/// Remove call takes off one instance.
	/// </summary>
	public void AddComboEffect(bool isStart, OnEffect oneffect)
	{
		if(isStart)
		{
			mOnComboEffectStart += oneffect;
		}
		else
		{
			mOnComboEffectFinish += oneffect;
		}
	}
	
	public void RemoveComboEffect(bool isStart, OnEffect oneffect)
	{
		if(isStart)
		{
			mOnComboEffectStart -= oneffect;
		}
		else
		{
			mOnComboEffectFinish -= oneffect;
		}
	}

	// キャンディ探索関数
	public PuzzleTile[] FindTiles(Def.TILE_KIND kind)
	{
		// Collects every candy of the given kind in scan order, and returns an empty array instead
		// of null when none is found.
		List<PuzzleTile> retList = new List<PuzzleTile>();

		for(int cy = mPlayArea.yMin ; cy < mPlayArea.yMax ; ++cy)
		{
			for(int cx = mPlayArea.xMin ; cx < mPlayArea.xMax ; ++cx)
			{
				IntVector2 pos = new IntVector2(cx, cy);
				PuzzleTile tile = GetCandy(pos, false);
				if(tile != null && tile.getKind() == kind)
				{
					retList.Add(tile);
				}
			}
		}

		if(retList.Count > 0)
		{
			PuzzleTile[] ret = new PuzzleTile[retList.Count];
			retList.CopyTo(ret);
			return ret;
		}
		else
		{
			return new PuzzleTile[0];
		}
	}

	/// <summary>
	/// True when any offset in CheckJoinVecList from (cx, cy) lands on a normal-form colored candy
	/// that has no candy captor on it. GetRandomTiles uses this when checkValid is set.
	/// </summary>
	private bool CheckRushTile(int cx , int cy)
	{
		foreach(IntVector2 joinvec in CheckJoinVecList)
		{
			IntVector2 checktiles = new IntVector2(cx + joinvec.x , cy + joinvec.y);
			PuzzleTile checker = GetCandy(checktiles, false);
			if(checker != null && checker.isNormalForm && checker.isColor)
			{
				PuzzleTile checkAttr = GetAttribute(checker.getTilePos(), -1);
				// A missing attribute, or any attribute other than a candy captor, allows the
				// neighbour.
				if(checkAttr == null || 
				   (checkAttr != null && !checkAttr.isCandyCaptor))
				{
					return true;
				}
			}
		}
		
		return false;
	}

	// 流石にRallyの流れでキーボーナスを生成して破壊するならその方向に落としてやろうかなーと思いまして。
	public PuzzleTile GetWoodStockBonusPositionForRallyKeyFall()
	{	
		// Looks for a PRESENTBOX2 tile and then walks its column from yMax-1 down to yMin, keeping
		// the latest normal colored candy it sees. The walk stops at the first such candy whose y
		// is smaller than the box's y. With the box at y 4 and candies at y 8, 6 and 3, ret
		// becomes 8, then 6, then 3, and the walk stops. Returns null when no box is found or the
		// column has no such candy.
		PuzzleTile candy = null;
		PuzzleTile ret = null;
		
		// キャンディを探す
		for(int cy = mPlayArea.yMin ; cy < mPlayArea.yMax ; ++cy)
		{
			for(int cx = mPlayArea.xMin ; cx < mPlayArea.xMax ; ++cx)
			{
				IntVector2 pos = new IntVector2(cx, cy);
				PuzzleTile tile = GetCandy(pos, false);
				if(tile != null && tile.getKind() == Def.TILE_KIND.PRESENTBOX2)
				{
					candy = tile;
					break;
				}
			}
		}
		if(candy == null)
		{
			return null;
		}
		
		for(int roopY = mPlayArea.yMax-1 ; roopY >= mPlayArea.yMin ; roopY--)
		{
			IntVector2 checkPoint = new IntVector2(candy.getTilePos().x , roopY);
			PuzzleTile candidate = GetCandy(checkPoint, false);
			if(candidate != null)
			{
				if(candidate.isNormalForm && candidate.isColor)
				{
					ret = candidate;
					if(candy.getTilePos().y > roopY)
					{
						break;
					}
				}
			}
		}
		
		return ret;
	}

	// ソーダのブースター用
	public PuzzleTile[] GetRushTiles(int num , bool isRally , out int forceWaveHTile)
	{
		// Without rally, or when the pick is empty, the tiles come back unchanged and
		// forceWaveHTile stays -1.
		forceWaveHTile = -1;
		PuzzleTile[] tiles = GetRandomTiles(num , false);
		if(!isRally || tiles == null || tiles.Length <= 0)
		{
			return tiles;
		}
		
		PuzzleTile rallykeyFallnTarget = GetWoodStockBonusPositionForRallyKeyFall();
		if(rallykeyFallnTarget == null)
		{
			return tiles;
		}
		
		
		// Picks [A, B, C] with target B give index 1. If the target is D, which was not picked,
		// the array becomes [D, B, C] and the index is 0.
		int findindex = Array.FindIndex(tiles , (PuzzleTile tile) => {return (tile == rallykeyFallnTarget);});
		if(findindex >= 0)
		{
			forceWaveHTile = findindex;
			return tiles;
		}
		else
		{
			forceWaveHTile = 0;
			tiles[0] = rallykeyFallnTarget;
			return tiles;
		}
	}

	// ランダムでキャンディを選ぶメソッドを作成する
	public PuzzleTile[] GetRandomTiles(int num , bool checkValid = false)
	{
		// Candidates are normal-form colored candies without a candy captor; with checkValid set,
		// they must also pass CheckRushTile.
		List<PuzzleTile> colorTiles = new List<PuzzleTile>();
		for(int cy = mPlayArea.yMin ; cy < mPlayArea.yMax ; ++cy)
		{
			for(int cx = mPlayArea.xMin ; cx < mPlayArea.xMax ; ++cx)
			{
				IntVector2 pos = new IntVector2(cx, cy);
				PuzzleTile tile = GetCandy(pos, false);
				if(tile != null && tile.isNormalForm && tile.isColor)
				{
					PuzzleTile attr = GetAttribute(tile.getTilePos(), -1);
					if(attr == null ||
					   (attr != null && !attr.isCandyCaptor))
					{	
						if(!checkValid)
						{
							colorTiles.Add(tile);
						}
						else if(CheckRushTile(cx, cy))
						{
							colorTiles.Add(tile);
						}
					}
				}
			}
		}
		
		if(colorTiles.Count > 0)
		{
			int index;
			int[] ints = new int[colorTiles.Count];
			for(index = 0 ; index < ints.Length ; index++)
			{
				ints[index] = index;
			}
			
			// Shuffles the index array with 150 random pair swaps and skips draws where both
			// indices are equal. With a single candidate every draw is equal, so nothing moves.
			for (index = 0 ; index < 150 ;++ index)
			{
				var randomInt = UnityEngine.Random.Range (0, ints.Length);
				var anotherInt =UnityEngine.Random.Range (0, ints.Length);
				
				if (randomInt == anotherInt)
				{
					continue;
				}
				
				var tempA = ints[randomInt];
				ints[randomInt] = ints[anotherInt];
				ints[anotherInt] = tempA;
			}
			
			// Takes the first min(num, count) shuffled indices, so num 5 with 3 candidates yields
			// 3 tiles, and num 0 yields an empty array.
			var createnum = Mathf.Min(num , ints.Length);
			PuzzleTile[] returnTiles = new PuzzleTile[createnum] ;
			for(index = 0 ; index < createnum ; ++index)
			{
				returnTiles[index] = colorTiles[ints[index]];
			}
			
			return returnTiles;
		}
		else
		{
			return new PuzzleTile[0];
		}
	}

	/// <summary>
	/// チュートリアル中ビソンコッキー用
	/// </summary>
	public PuzzleTile[] GetExtraStarCreateTileInTutorial()
	{
		// Returns the candy at the fixed cell (5, 7) in a one-element array, or an empty array
		// when that cell holds no candy.
		PuzzleTile getTile = GetCandy(new IntVector2(5, 7), false);
		if(getTile != null)
		{
			return new PuzzleTile[] {getTile};
		}
		else
		{
			return new PuzzleTile[0];
		}
	}

	/// <summary>
	/// ソーダビソンコッキー用
	/// </summary>
	public PuzzleTile[] GetExtraStarCreateTile(int num)
	{
		List<PuzzleTile> valildTiles = new List<PuzzleTile>();
		// Integer division keeps the lower half of the rows by y; yMin 0 and yMax 9 give startY 9
		// - 4 = 5, so rows 5 to 8 are scanned. An empty area falls back to yMin, and the loop then
		// does not run.
		int startY = mPlayArea.yMax - (mPlayArea.yMax - mPlayArea.yMin)/2;
		if(startY < mPlayArea.yMin || startY >= mPlayArea.yMax)
		{
			startY = mPlayArea.yMin;
		}
		for(int cy = startY ; cy < mPlayArea.yMax ; ++cy)
		{
			for(int cx = mPlayArea.xMin ; cx < mPlayArea.xMax ; ++cx)
			{
				IntVector2 pos = new IntVector2(cx, cy);
				PuzzleTile tile = GetCandy(pos, false);
				if(tile != null && tile.isNormalForm && tile.isColor)
				{
					PuzzleTile attr = GetAttribute(tile.getTilePos(), -1);
					if(attr == null ||
					   (attr != null && !attr.isCandyCaptor))
					{	
						valildTiles.Add(tile);
					}
				}
			}
		}

		if(valildTiles.Count > 0)
		{
			int index;
			int[] ints = new int[valildTiles.Count];
			for(index = 0 ; index < ints.Length ; index++)
			{
				ints[index] = index;
			}
			
			// The same 150-swap index shuffle as GetRandomTiles; the result is then capped at num.
			for (index = 0 ; index < 150 ;++ index)
			{
				var randomInt = UnityEngine.Random.Range (0, ints.Length);
				var anotherInt =UnityEngine.Random.Range (0, ints.Length);
				
				if (randomInt == anotherInt)
				{
					continue;
				}
				
				var tempA = ints[randomInt];
				ints[randomInt] = ints[anotherInt];
				ints[anotherInt] = tempA;
			}

			var createnum = Mathf.Min(num , ints.Length);
			PuzzleTile[] returnTiles = new PuzzleTile[createnum] ;
			for(index = 0 ; index < createnum ; ++index)
			{
				returnTiles[index] = valildTiles[ints[index]];
			}
			
			return returnTiles;
		}
		else
		{
			return new PuzzleTile[0];
		}
	}

	////////////////////////////////////////////////////////////////////////////
	// ゲーム中の評価となるメソッド
	// クリアした際の評価を取得できるメソッド
	public int CheckGotStars(int addScore = 0)
	{
		// Extra stages ignore the score and return 3 once mWinDicide is set, otherwise 2.
		if(Event3SaveData.IsExtraStage())
		{
			if(mWinDicide)
			{
				return 3;
			}
			else
			{
				return 2;
			}
		}
		else
		{
			// One star for each threshold that mScore plus addScore reaches. A score of 5000 with
			// bronze 3000, silver 6000 and gold 9000 gives 1. addScore lets a caller test a
			// pending score without changing mScore.
			int ret = 0;
			if((mScore + addScore) >= mGame.mCurrentStage.GoldScore)
			{
				++ret;
			}
			if((mScore + addScore) >= mGame.mCurrentStage.SilverScore)
			{
				++ret;
			}
			if((mScore + addScore) >= mGame.mCurrentStage.BronzeScore)
			{
				++ret;
			}
			return ret;
		}
	}

	// 何消えた時にくじを判定する為にアトリビュートが消えた時に呼ばれるメソッド...実は別の目的でも数を得る為に使ってたりするんだけど。ここはリファクタリング用
	protected void CrushFindGimmickTile(IntVector2 tilePos, float _breakWaitTime)
	{
		// Forwards the position and wait time to each registered find gimmick in list order.
		for(int findindex = 0; findindex < mFindGimmicks.Count ; ++findindex)
		{
			mFindGimmicks[findindex].OnAttributeCrush(tilePos, _breakWaitTime);
		}
	}

	// ミルキーボーナスゲージを測る必要がある出来事があったら呼ばれます
	public void AddChocoChipCookieNum(Def.TILE_KIND kind)
	{
		// Kinds missing from chocoTipCookieGetTable count as 1; listed kinds add their table
		// value.
		int addnum = 1;
		if(chocoTipCookieGetTable.ContainsKey(kind))
		{
			addnum = chocoTipCookieGetTable[kind];
		}
		mChocoChipCookieNum += addnum;
	}

	public void AddChocoChipCookieNum(int addnum)
	{
		// Adds the given amount directly without a table lookup.
		mChocoChipCookieNum += addnum;
	}

	// ステージにより出現率が変動したりするのでとりあえず作ります
	protected Def.TILE_KIND RandamChocoChipCookieKind()
	{
		Def.TILE_KIND[] kinds = new Def.TILE_KIND[4]{
			Def.TILE_KIND.CHOCOCHIPCOCKIE_BROWN,
			Def.TILE_KIND.CHOCOCHIPCOOKIE_COPPER,
			Def.TILE_KIND.CHOCOCHIPCOOKIE_SILVER,
			Def.TILE_KIND.CHOCOCHIPCOOKIE_GOLD
		};
		float[] freq = new float[4]{
			mGame.mCurrentStage.ChocoChipCookieBrownFreq,
			mGame.mCurrentStage.ChocoChipCookieCopperFreq,
			mGame.mCurrentStage.ChocoChipCookieSilverFreq,
			mGame.mCurrentStage.ChocoChipCookieGoldFreq
		};
		
		// A weighted draw. rand lies in [0, sum of the four frequencies) and is matched against
		// running totals. With weights 50, 30, 15 and 5, a rand of 82 passes brown (50) and copper
		// (80) and lands on silver (95).
		int rand = UnityEngine.Random.Range(0,
		                                    mGame.mCurrentStage.ChocoChipCookieBrownFreq +
		                                    mGame.mCurrentStage.ChocoChipCookieCopperFreq +
		                                    mGame.mCurrentStage.ChocoChipCookieSilverFreq +
		                                    mGame.mCurrentStage.ChocoChipCookieGoldFreq);

		float gosa = 0;
		for(int index = 0 ; index < kinds.Length ; ++index)
		{
			gosa += freq[index];
			if(rand < gosa)
			{
				return kinds[index];
			}
		}
		
		// Reached when no band matched, for example when all four weights are zero and the draw
		// returns 0.
		return Def.TILE_KIND.CHOCOCHIPCOCKIE_BROWN;
	}

	// プレイ前に発生させたいチュートリアルの初期化
	protected Def.TUTORIAL_INDEX BeforePlayTutorialStartCheck()
	{
		// Returns NONE unless a booster tutorial applies. Once one triggers,
		// mBoosterTutorialFinished blocks every later call. The check applies only to levels 7 to
		// 30, and only when the current score already earns at least one star.
		Def.TUTORIAL_INDEX tutorialIndex = Def.TUTORIAL_INDEX.NONE;
		if(mBoosterTutorialFinished)
		{
			return tutorialIndex;
		}

		if(mLevelNumber > 30 || mLevelNumber < 7)
		{
			return tutorialIndex;
		}

		if(CheckGotStars(0) < 1)
		{
			return tutorialIndex;
		}

		// SELECT_ONE tutorial: it must have started, the booster must not be free, and the stage
		// must be a clean stage with paper and that booster in its slots. It also needs one move
		// left and exactly one paper tile whose candy is colored.
		if(mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.BOOSTER_3_0) &&
		   !mFreePlayBooster.IsEnable(Def.BOOSTER_KIND.SELECT_ONE) &&
		   mWinCondition == Def.STAGE_WIN_CONDITION.CLEAN &&
		   mGame.mCurrentStage.Paper0 + mGame.mCurrentStage.Paper1 + mGame.mCurrentStage.Paper2 > 0 &&
		   mGame.mCurrentStage.InPazzleBoosterSlots.Contains(Def.BOOSTER_KIND.SELECT_ONE))
		{
			PuzzleTile[] tiles = GetPaperTiles();
			if(mMoves == 1 && tiles.Length == 1)
			{
				IntVector2 candyPos = tiles[0].getTilePos();
				PuzzleTile target = GetCandy(candyPos, false);
				if(target.isColor)
				{
					tutorialIndex = Def.TUTORIAL_INDEX.BOOSTER_3_0;
					mBoosterTutorialIndex = tutorialIndex;
					mBoosterTutorialFinished = true;
				}
			}
		}

		// This block is checked even when the first one matched, so when both apply, BOOSTER_5_0
		// is the result returned.
		if(mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.BOOSTER_5_0) &&
		   !mFreePlayBooster.IsEnable(Def.BOOSTER_KIND.SELECT_LINE) && 
		   mWinCondition == Def.STAGE_WIN_CONDITION.COLLECT &&
		   mGame.mCurrentStage.InPazzleBoosterSlots.Contains(Def.BOOSTER_KIND.SELECT_LINE))
		{
			// nokori is the number of ingredients still owed: the required count minus the exited
			// count, summed over the four kinds. For example, 2 and 1 required with 2 and 0 exited
			// gives 1.
			int nokori = mGame.mCurrentStage.Ingredient0 - GetExitCount(Def.TILE_KIND.INGREDIENT0) +
				mGame.mCurrentStage.Ingredient1 - GetExitCount(Def.TILE_KIND.INGREDIENT1) +
					mGame.mCurrentStage.Ingredient2 - GetExitCount(Def.TILE_KIND.INGREDIENT2) +
					mGame.mCurrentStage.Ingredient3 - GetExitCount(Def.TILE_KIND.INGREDIENT3);
			
			if(mMoves == 1 && nokori == 1)
			{
				
				PuzzleTile[] tiles = GetIngredientTiles();
				if(tiles.Length > 0)
				{
					IntVector2 candyPos = tiles[0].getTilePos();
					// Checks for a colored candy one row lower in y and an EXIT attribute two rows
					// lower, below the first ingredient tile.
					PuzzleTile ub = GetCandy(candyPos.x, candyPos.y - 1, false);
					PuzzleTile exit = GetAttribute(candyPos.x, candyPos.y - 2, -1);
					
					if(exit != null && 
					   exit.getKind() == Def.TILE_KIND.EXIT &&
					   ub != null && ub.isColor)
					{
						tutorialIndex = Def.TUTORIAL_INDEX.BOOSTER_5_0;
						mBoosterTutorialIndex = tutorialIndex;
						mBoosterTutorialFinished = true;
					}
				}
			}
		}
		
		return tutorialIndex;
	}

	private bool IsStartBooster11Tutorial()
	{
		// Gate for the COLOR_CRUSH tutorial. The tutorial must have started, and the booster must
		// not be free. The stage must be an EATEN stage with COLOR_CRUSH in its slots, at level 7
		// to 999. Finally, IsBooster11TargetColorExist must find a target color.
		if(!mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.BOOSTER_11_0))
		{
			return false;
		}

		if(mFreePlayBooster.IsEnable(Def.BOOSTER_KIND.COLOR_CRUSH))
		{
			return false;
		}

		bool playableHaveColorCrash = mGame.mCurrentStage.InPazzleBoosterSlots.Contains(Def.BOOSTER_KIND.COLOR_CRUSH) &&
			mWinCondition == Def.STAGE_WIN_CONDITION.EATEN;
		if(!playableHaveColorCrash)
		{
			return false;
		}

		bool mensetsuLevel = (mLevelNumber <= 999 && mLevelNumber >= 7);
		if(!mensetsuLevel)
		{
			return false;
		}

		if(IsBooster11TargetColorExist())
		{
			return true;
		}

		return false;
	}

	private bool IsBooster11TargetColorExist()
	{
		// Marks which of the six stage colors have a nonzero setting. Returns true as soon as one
		// marked color has at least five tiles on the board, looked up through COLOR_CANDIES at
		// the same index.
		bool[] existColors = new bool[]{
			mGame.mCurrentStage.Color0 > 0,
			mGame.mCurrentStage.Color1 > 0,
			mGame.mCurrentStage.Color2 > 0,
			mGame.mCurrentStage.Color3 > 0,
			mGame.mCurrentStage.Color4 > 0,
			mGame.mCurrentStage.Color5 > 0
		};
		int colorkindCount = existColors.Length;
		// Makes sure COLOR_CANDIES has an entry for each of the six indices before the loop reads
		// them.
		if(PuzzleManager.COLOR_CANDIES.Length < colorkindCount)
		{
			// 念のためね。
			return false;
		}

		for(int i = 0; i < colorkindCount; ++i)
		{
			if(existColors[i])
			{
				PuzzleTile[] findTiles = GetColorTilesByKind(PuzzleManager.COLOR_CANDIES[i]);
				if(findTiles.Length >= 5)
				{
					return true;
				}
			}
		}

		return false;
	}
}
