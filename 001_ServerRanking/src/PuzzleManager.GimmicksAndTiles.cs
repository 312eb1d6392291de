/*
 * Builds the gimmicks and the pooled tile and attribute objects of a puzzle board, and answers
 * position and lookup queries for that board. CreateGimmicks scans every cell of the stage's tile
 * info and creates butterfly-flower registrations, find gimmicks, the lemonade glass, the boss,
 * cotton-candy exits and belt-conveyor tiles, then links conveyor warps once all tiles are known.
 * Attributes and tiles come from pools: CreateAttribute and CreateTile pass a recycled instance,
 * or null, to the matching DoCreate method, and DestroyAttribute and DestroyTile return them to
 * the pool. GetDefaultCoords centres the grid on the root, so every placement here agrees on cell
 * positions. Random picks for hidden candies and silk hats compare a 0–99 roll against cumulative
 * stage frequencies.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class PuzzleManager : MonoBehaviour
{
	/// <summary>
	/// Empty here; being virtual, it does nothing unless a subclass overrides it.
	/// </summary>
	protected virtual void InitCountMP()
	{

	}



//----------------------------------------------------------------------
// ギミック作成
//----------------------------------------------------------------------

	/// <summary> ギミック作成 </summary>
	protected void CreateGimmicks()
	{
		// バタフライフラワー
		if(mWinCondition == Def.STAGE_WIN_CONDITION.COLLECT_BUTTERFLY)
		{
			// The butterfly manager exists only for this win condition, and the per-cell
			// registration below runs only while it is non-null.
			mButterfly = new ButterflyManager();
		}

		// Rows form the outer loop and columns the inner one, so cells are visited row by row
		// starting at y = 0.
		for(int y = 0; y < mFieldSize.y; ++y)
		{
			for(int x = 0; x < mFieldSize.x; ++x)
			{
				// バタフライフラワー登録
				if(mButterfly != null)
				{
					PuzzleAttribute attribute = GetAttribute(x, y);
					if(attribute != null && attribute.isButterflyFlower)	// あれば
					{
						// Every butterfly-flower attribute is listed, but only cells of kind
						// BUTTERFLYFLOWER add to the butterfly count.
						mButterfly.FlowerList.Add(attribute);
						if(attribute.getKind() == Def.TILE_KIND.BUTTERFLYFLOWER)
						{
							mButterfly.ButterFlyNum++;	// の数だけ蝶ちゃんが
						}
					}
				}


				// Cells without a TileInfo get no gimmick. The flag checks below are independent,
				// so one cell can create several gimmicks.
				TileInfo tileInfo = mGame.mCurrentStage.GetTileInfo(x, y) as TileInfo;
				if (tileInfo != null)
				{
					if (tileInfo.TileAttribute_FIND)
					{
						CreateFindGimmick(tileInfo, x, y);
					}

					if (tileInfo.TileAttribute_LEMONADE)
					{
						// The glass is built at the coordinates of cell (x, y+2) but placed in
						// cell (x, y). Only one glass reference is kept, so a later lemonade cell
						// would replace it.
						mLemonadeGlass = CreateAttribute(mRoot, Def.TILE_KIND.LEMONADE1, new IntVector2(x, y + 2));
						PlaceAttribute(new IntVector2(x, y), mLemonadeGlass);
						Vector2 baseLemonadeTargetPos = GetDefaultCoords(new IntVector2(x, y + 1));
						mCollectTargetLemonade = new Vector2(baseLemonadeTargetPos.x,baseLemonadeTargetPos.y);
						Vector2 baseLemonadeGlass = GetDefaultCoords(new IntVector2(x, y + 2));
						Vector2 basePlusTargetPos = GetDefaultCoords(new IntVector2(x + 1, y + 2));
						
						// Ingredients aim halfway between cells (x, y+2) and (x+1, y+2). Because
						// GetDefaultCoords is linear, this is glass.x + TILE_PITCH_H / 2 at the
						// glass's y.
						mCollectTargetLemonadeIngredient = new Vector2(baseLemonadeGlass.x + ((basePlusTargetPos.x - baseLemonadeGlass.x) / 2.0f), baseLemonadeGlass.y);
					}

					if (tileInfo.TileAttribute_BOSS)
					{
						CreateBossGimmick(tileInfo, x, y);
					}

					// This switch is separate from the boolean flags above, so a cell can carry
					// both a flagged gimmick and one of these tile types.
					switch (tileInfo.TileAttribute)
					{
						case Def.TILE_INFO_TYPE.COTTONCANDY_OUT:
							Vector2 baseTargetPos = GetDefaultCoords(new IntVector2(x, y));
							BaloonOutPlace baloonOut = Util.CreateGameObject(string.Format("CottonOut_{0}_{1}",x,y), mRoot).AddComponent<BaloonOutPlace>();
							baloonOut.transform.localPosition = new Vector3(baseTargetPos.x, baseTargetPos.y,0);
							baloonOut.Init(this, x, y);
							break;
						case Def.TILE_INFO_TYPE.BELT_CONVEYOR_UP:
							// The first conveyor tile creates the shared BeltConveyor, and every
							// later conveyor tile is added to that same object.
							CreateBeltConveyorIfNeeded();
							mBeltConveyor.AddBeltConverTile(new BeltConveyorTile(Def.DIR.UP, new IntVector2(x, y)));
							break;
						case Def.TILE_INFO_TYPE.BELT_CONVEYOR_DOWN:
							CreateBeltConveyorIfNeeded();
							mBeltConveyor.AddBeltConverTile(new BeltConveyorTile(Def.DIR.DOWN, new IntVector2(x, y)));
							break;
						case Def.TILE_INFO_TYPE.BELT_CONVEYOR_LEFT:
							CreateBeltConveyorIfNeeded();
							mBeltConveyor.AddBeltConverTile(new BeltConveyorTile(Def.DIR.LEFT, new IntVector2(x, y)));
							break;
						case Def.TILE_INFO_TYPE.BELT_CONVEYOR_RIGHT:
							CreateBeltConveyorIfNeeded();
							mBeltConveyor.AddBeltConverTile(new BeltConveyorTile(Def.DIR.RIGHT, new IntVector2(x, y)));
							break;
					}
				}
			}
		}

		// ベルトコンベアを作成していたらワープを連結する
		if(mBeltConveyor != null)
		{
			// Warp linking runs after the scan so the conveyor sees all of its tiles. It only runs
			// when at least one conveyor tile exists.
			mBeltConveyor.LinkWarp(this);
		}
	}

	/// <summary> なければベルトコンベアを作成する </summary>
	private void CreateBeltConveyorIfNeeded()
	{
		if(mBeltConveyor == null)
		{
			mBeltConveyor = Util.CreateGameObject("BeltConveyor", mRoot).AddComponent<BeltConveyor>();
			mBeltConveyor.Init();
		}
	}

	/// <summary> 出口カウントを返す </summary>
	public virtual int OnCollectLemonadeIngredient(Def.TILE_KIND kind)
	{
		// Returns the exit count unchanged. When it is non-zero, the glass is crushed with a score
		// of 0, and it is queued in mCrushList only if the crush reports true.
		int ret = GetExitCount(kind);
		if(ret != 0)
		{
			PuzzleAttribute attribute = mLemonadeGlass as PuzzleAttribute;
			float score = 0.0f;
			if(attribute != null && attribute.AttributeCrush(score, false))
			{
				mCrushList.Add(attribute);
			}
		}
		return ret;
	}

	/// <summary> ワープのリンク作成 </summary>
	protected void LinkWarpInOut()
	{
		PuzzleAttribute attr;
		// The first pass records each warp-out cell by its warpIndex, and the second gives each
		// warp-in its target. Both passes are needed because a warp-in can come before its
		// warp-out in scan order. The array has 20 slots, so warpIndex must be 0–19; if two outs
		// share an index, the later one in row order wins.
		IntVector2 [] warpIndecies = new IntVector2[20];
		for(int i=0; i<mFieldSize.y; ++i )
		{
			for(int j=0; j<mFieldSize.x; ++j )
			{
				attr = GetAttribute(j,i);
				if(attr != null && attr.isWarpOut == true && attr.warpIndex != -1)
				{
					warpIndecies[attr.warpIndex] = new IntVector2(j,i);
				}
			}
		}
		for(int i=0; i<mFieldSize.y; ++i )
		{
			for(int j=0; j<mFieldSize.x; ++j )
			{
				attr = GetAttribute(j,i);
				if(attr != null && attr.isWarpIn == true && attr.warpIndex != -1)
				{
					attr.warpTargetPos = warpIndecies[attr.warpIndex];
				}
			}
		}
	}


	/// <summary>ワープイン発生のパーティクル表示設定</summary>
	protected void BirthWarpInParticle( )
	{
		// For each linked warp-in cell, creates a particle under mRoot on the same layer and
		// stores it in mWarpEffectPSs, indexed [row, column].
		PuzzleAttribute attr;
		for(int j=0; j<mFieldSize.y; ++j )
		{
			for(int i=0; i<mFieldSize.x; ++i )
			{
				attr = GetAttribute(i,j);
				if(attr != null && attr.isWarpIn == true && attr.warpIndex != -1)
				{
					Vector2 thrPos = GetWarpInThrCoords(new IntVector2(i, j)) + new Vector2(0.0f, -10.0f); 
					// The final position is the warp-in point, which is half a tile pitch along +y
					// from the cell centre, moved 10 units along −y.
					thrPos = GetWarpInThrCoords(new IntVector2(i, j)) + new Vector2(0.0f, -10.0f); 

					ParticleSystem eff = SDGraphics.GetParticle("Particles/WarpInParticle", null).GetComponent<ParticleSystem>(); 
					eff.gameObject.transform.parent = mRoot.transform;
					eff.gameObject.layer = mRoot.gameObject.layer;
					eff.gameObject.transform.localScale = Vector3.one;
					eff.transform.localPosition = new Vector3(thrPos.x, thrPos.y, -3.0f);
					var main = eff.main;
					// Each effect is non-looping and left paused, so nothing shows until it is
					// played, and each play runs once.
					main.loop = false;
					eff.Pause();

					mWarpEffectPSs[j,i] = eff;
				}
			}
		}
	}

	/// <summary>ワープアウト発生のパーティクル表示設定</summary>
	protected void BirthWarpOutParticle( )
	{
		// Mirrors BirthWarpInParticle for warp-out cells and writes into the same mWarpEffectPSs
		// array.
		PuzzleAttribute attr;
		for(int j=0; j<mFieldSize.y; ++j )
		{
			for(int i=0; i<mFieldSize.x; ++i )
			{
				attr = GetAttribute(i,j);
				if(attr != null && attr.isWarpOut == true && attr.warpIndex != -1)
				{
					Vector2 thrPos = GetWarpOutCoords(new IntVector2(i, j)) + new Vector2(0.0f, 10.0f); 
					// The final position is the warp-out point, which is half a tile pitch along
					// −y from the cell centre, moved 20 units along +y.
					thrPos = GetWarpOutCoords(new IntVector2(i, j)) + new Vector2(0.0f, 20.0f); 

					ParticleSystem eff = SDGraphics.GetParticle("Particles/WarpOutParticle", null).GetComponent<ParticleSystem>(); 
					eff.gameObject.transform.parent = mRoot.transform;
					eff.gameObject.layer = mRoot.gameObject.layer;
					eff.gameObject.transform.localScale = Vector3.one;
					eff.transform.localPosition = new Vector3(thrPos.x, thrPos.y, -3.0f);
					var main = eff.main;
					main.loop = false;
					eff.Pause();

					mWarpEffectPSs[j,i] = eff;
				}
			}
		}
	}

	/// <summary> チュートリアル用に予約されたキャンディ配置を返す </summary>
	protected int[][] GetReservedFillCandy(int stageNumber)
	{
		// Index stageNumber−1 is only reached when IsTutorialStage is true, which needs stage 1–6,
		// so the index stays in 0–5.
		return IsTutorialStage(stageNumber) ? ReservedFillCandy[stageNumber-1] : null;
	}

	/// <summary> 何らかのチュートリアルが発動してる </summary>
	protected bool IsTutorialStage(int stageNumber)
	{
		// Stages outside 1–6 never count as tutorial stages here, whatever TUTORIAL_START_DATA
		// holds.
		if(stageNumber < 1 || stageNumber > 6)
		{
			return false;	// チュートリアルなし
		}

		// 今のステージに含まれるチュートリアル番号を集める
		System.Collections.Generic.List<int> indecies = new System.Collections.Generic.List<int>();
		// The position in TUTORIAL_START_DATA is converted to a TUTORIAL_INDEX, so the array order
		// must match the enum order.
		for(int i = 0; i < Def.TUTORIAL_START_DATA.Length; ++i)
		{
			if(stageNumber == Def.TUTORIAL_START_DATA[i].stageNumber)
			{
				indecies.Add(i);
			}
		}
		if(indecies.Count < 1)
		{
			return false;	// チュートリアルなし
		}

		// チュートリアル番号を回して、起動してるかを見る
		foreach(int index in indecies)
		{
			Def.TUTORIAL_INDEX type = EnumHelper.FromObject<Def.TUTORIAL_INDEX>(index);
			bool tutorialStart = mGame.mTutorial.IsTutorialStart(type);
			if(tutorialStart)
			{
				// One started tutorial is enough; the remaining indices are not checked.
				return true;	// 一つでも起動してたらtrue
			}
		}
		return false;	// 起動してない
	}



	/// <summary>プレイフィールド内かを返す </summary>
	public bool IsInPlayArea(IntVector2 pos)
	{
		return IsInPlayArea(pos.x, pos.y);
	}
	/// <summary>プレイフィールド内かを返す </summary>
	public bool IsInPlayArea(int x, int y)
	{
		// Both bounds are half-open: the minimum is inside and the maximum is outside.
		return x >= mPlayArea.xMin && x < mPlayArea.xMax && y >= mPlayArea.yMin && y < mPlayArea.yMax;
	}

	/// <summary>フィールド内かを返す </summary>
	public bool IsInField(IntVector2 pos)
	{
		return IsInField(pos.x, pos.y);
	}
	/// <summary>フィールド内かを返す </summary>
	public bool IsInField(int x, int y)
	{
		return x >= 0 && x < mFieldSize.x && y >= 0 && y < mFieldSize.y;
	}

	/// <summary>建てづつ出す アトリビュート用</summary>
	protected PuzzleAttribute DoCreateAttribute(PuzzleAttribute recycle, GameObject parent, Def.TILE_KIND itemKind, IntVector2 pos)
	{
		// A recycled attribute keeps its GameObject and is only reparented when a parent is given.
		// A new one is instantiated from the prefab, named with the running uqAttrCounter and
		// bound to this manager.
		GameObject attrObj;
		PuzzleAttribute attr;
		if(recycle != null)
		{
			attr = recycle;
			attrObj = recycle.gameObject;
			if(parent != null)
			{
				attrObj.transform.parent = parent.transform;
			}
		}
		else
		{
			attrObj = (GameObject)GameObject.Instantiate(SDGraphics.GetOriginalPrefabGOs(Res.PREFAB.PUZZLEATTRIBUTE));
			Util.SetGameObject(attrObj, "attribute" + uqAttrCounter, parent);
			attr = attrObj.GetComponent<PuzzleAttribute>();
			attr.SetManager(this);
			++uqAttrCounter;
		}

		Vector2 basePos = GetDefaultCoords(pos);

		int imgIdx = -1;
		// EDGE pieces choose an image from their eight neighbours. A neighbour sets its flag when
		// it lies in the field and its background info is NORMAL; neighbours outside the field are
		// skipped.
		if(itemKind == Def.TILE_KIND.EDGE)
		{
			// こっちはお部屋用なので、背景に描く
			int[] cutFlags = new int[8];
			imgIdx = 65;
			for(int i = 0; i < 8; ++i)
			{
				if(!CheckArea(new IntVector2(pos.x + Def.DIR_OFS[i].x, pos.y + Def.DIR_OFS[i].y)))
				{
					continue;
				}
				PuzzleAttributeInfo attrInfo = mBackgroundInfos[pos.y + Def.DIR_OFS[i].y, pos.x + Def.DIR_OFS[i].x];
				if(attrInfo != null && attrInfo.kind == Def.TILE_KIND.NORMAL)
				{
					cutFlags[i] = 1;
				}
			}
			// The flags at even directions 0, 2, 4 and 6 form a 4-bit mask worth 1, 2, 4 and 8.
			// For example, flags 0 and 4 give 5. The mask and the checkerboard parity (x+y)%2 pick
			// the image from EDGE_NAME.
			int dirCutFlag = cutFlags[0] + (cutFlags[2] * 2) + (cutFlags[4] * 4) + (cutFlags[6] * 8);
			if(dirCutFlag > 0)
			{
				imgIdx = Def.EDGE_NAME[dirCutFlag, ((pos.x + pos.y) % 2)];
			}
			else if(cutFlags[1] != 0)
			{
				imgIdx = 9;
			}
			else if(cutFlags[3] != 0)
			{
				imgIdx = 7;
			}
			else if(cutFlags[5] != 0)
			{
				imgIdx = 6;
			}
			else if(cutFlags[7] != 0)
			{
				imgIdx = 8;
			}
		}
		else
		{
			// Other kinds take the first image index from the tile data entry for that kind's
			// numeric value.
			imgIdx = mGame.mTileData[(int)itemKind].imageIndecies[0];
		}
		float posz = PuzzleAttribute.GetDefaultKindZ(itemKind);

		// Names come from the kind plus the shared uqBGCounter. Kinds not listed fall to default,
		// which keeps the current name, so a recycled object keeps whatever name it had before.
		switch(itemKind){
			default:
				break;
			case Def.TILE_KIND.NORMAL:	attrObj.name = "background" + uqBGCounter; break;
			case Def.TILE_KIND.EDGE:	attrObj.name = "background" + uqBGCounter; break;

		case Def.TILE_KIND.BLUE_PAPER:
		case Def.TILE_KIND.YELLOW_PAPER:
		case Def.TILE_KIND.JELLY3:	
			attrObj.name = "paper" + uqBGCounter; break;

		case Def.TILE_KIND.BROKEN_COOKIE:
			attrObj.name = "cookie" + uqBGCounter; break;

		case Def.TILE_KIND.COOKIE:
		case Def.TILE_KIND.COOKIE2:
			attrObj.name = "cookie" + uqBGCounter; break;
			
		case Def.TILE_KIND.RIBBON:
			attrObj.name = "ribbon" + uqBGCounter; break;
			
		case Def.TILE_KIND.RIBBON2:
			attrObj.name = "ribbon2" + uqBGCounter; break;
			
		case Def.TILE_KIND.WATER:
			attrObj.name = "water" + uqBGCounter; break;
			
		case Def.TILE_KIND.WARP_IN0:
		case Def.TILE_KIND.WARP_IN1:
		case Def.TILE_KIND.WARP_IN2:
		case Def.TILE_KIND.WARP_IN3: 
		case Def.TILE_KIND.WARP_IN4:
		case Def.TILE_KIND.WARP_IN5:
		case Def.TILE_KIND.WARP_IN6:
		case Def.TILE_KIND.WARP_IN7: 
		case Def.TILE_KIND.WARP_IN8:
		case Def.TILE_KIND.WARP_IN9:
		case Def.TILE_KIND.WARP_IN10:
		case Def.TILE_KIND.WARP_IN11: 
		case Def.TILE_KIND.WARP_IN12:
		case Def.TILE_KIND.WARP_IN13:
		case Def.TILE_KIND.WARP_IN14:
		case Def.TILE_KIND.WARP_IN15:
		case Def.TILE_KIND.WARP_IN16:
		case Def.TILE_KIND.WARP_IN17:
		case Def.TILE_KIND.WARP_IN18:
		case Def.TILE_KIND.WARP_IN19:
			attrObj.name = "warpIn" + uqBGCounter; break;
			
		case Def.TILE_KIND.WARP_OUT0:
		case Def.TILE_KIND.WARP_OUT1:
		case Def.TILE_KIND.WARP_OUT2:
		case Def.TILE_KIND.WARP_OUT3: 
		case Def.TILE_KIND.WARP_OUT4:
		case Def.TILE_KIND.WARP_OUT5:
		case Def.TILE_KIND.WARP_OUT6:
		case Def.TILE_KIND.WARP_OUT7: 
		case Def.TILE_KIND.WARP_OUT8:
		case Def.TILE_KIND.WARP_OUT9:
		case Def.TILE_KIND.WARP_OUT10:
		case Def.TILE_KIND.WARP_OUT11: 
		case Def.TILE_KIND.WARP_OUT12:
		case Def.TILE_KIND.WARP_OUT13:
		case Def.TILE_KIND.WARP_OUT14:
		case Def.TILE_KIND.WARP_OUT15:
		case Def.TILE_KIND.WARP_OUT16:
		case Def.TILE_KIND.WARP_OUT17:
		case Def.TILE_KIND.WARP_OUT18:
		case Def.TILE_KIND.WARP_OUT19:
			attrObj.name = "warpOut" + uqBGCounter; break;

		case Def.TILE_KIND.GUN_SWICTH:
			attrObj.name = "gun_swicth" + uqBGCounter; break;
		case Def.TILE_KIND.GUN_U:
			attrObj.name = "gun_u" + uqBGCounter; break;
		case Def.TILE_KIND.GUN_R:
			attrObj.name = "gun_r" + uqBGCounter; break;
		case Def.TILE_KIND.GUN_D:
			attrObj.name = "gun_d" + uqBGCounter; break;
		case Def.TILE_KIND.GUN_L:
			attrObj.name = "gun_l" + uqBGCounter; break;

		case Def.TILE_KIND.LEMONADE1:
			attrObj.name = "lemonade_g" + uqBGCounter; break;

		case Def.TILE_KIND.SPOWNCOTTONCANDY:
			attrObj.name = "cottonGene" + uqBGCounter; break;

		case Def.TILE_KIND.COLLECTCOOCKIE1:
		case Def.TILE_KIND.COLLECTCOOCKIE2:
		case Def.TILE_KIND.COLLECTCOOCKIE3:
			attrObj.name = "cocookie" + uqBGCounter; break;

		}
		// The counter advances on every call, whether or not the name used it.
		uqBGCounter++;
		// The z value depends on the kind, which sets the draw depth; every attribute is
		// initialised with the NORMAL form.
		attrObj.transform.localPosition = new Vector3(basePos.x,basePos.y,posz);
		attr.Init(itemKind, Def.TILE_FORM.NORMAL, imgIdx);
		return attr;
	}

	/// <summary> 作ります アトリビュート用 </summary>
	protected PuzzleAttribute CreateAttribute(GameObject parent, Def.TILE_KIND itemKind, IntVector2 pos)
	{
		PuzzleAttribute recycle = null;
		// When the pool yields an object, OnBeginRecycle runs before the rebuild and OnRecycled
		// after it. A null result makes DoCreateAttribute instantiate a fresh prefab.
		recycle = mAttributesPool.GetObject();
		if(recycle != null) recycle.OnBeginRecycle();

		PuzzleAttribute created = DoCreateAttribute(recycle, parent, itemKind, pos);

		if(recycle != null) created.OnRecycled();

		return created;
	}

	/// <summary> 削除 アトリビュート用 </summary>
	protected void DestroyAttribute(PuzzleAttribute tile)
	{
		// A null tile is ignored. Enter and jewel effects are erased before the attribute goes
		// back into the pool and ToRecycle is called.
		if(tile == null) return;

		// 下準備
		tile.EraseEnterEffect();
		tile.EraseJewelEffect();

		// 削除
		mAttributesPool.PutObject(tile);
		tile.ToRecycle();
	}

	/// <summary>建てづつ出す タイル用</summary>
	protected PuzzleTile DoCreateTile(PuzzleTile recycle, GameObject parent, Def.TILE_KIND tileKind, Def.TILE_FORM itemForm, IntVector2 pos)
	{
		GameObject tileObj;
		PuzzleTile tile;
		if(recycle != null)
		{
			tile = recycle;
			tileObj = recycle.gameObject;
			if(parent != null)
			{
				tileObj.transform.parent = parent.transform;
			}
		}
		else
		{
			tileObj = (GameObject)GameObject.Instantiate(SDGraphics.GetOriginalPrefabGOs(Res.PREFAB.PUZZLETILE));
			Util.SetGameObject(tileObj, "tile" + uqTileCounter, parent);
			tile = tileObj.GetComponent<PuzzleTile>();
			tile.SetManager(this);
			++uqTileCounter;
		}

		Vector2 basePos = GetDefaultCoords(pos);

		// Tiles sit at z = 2 and are initialised with image index −1.
		tileObj.transform.localPosition = new Vector3(basePos.x, basePos.y, 2.0f);
		tile.Init(tileKind, itemForm, -1);
		NGUITools.AddWidgetCollider(tileObj);
		BoxCollider boxCol = tileObj.GetComponent<BoxCollider>() as BoxCollider;
		// The widget collider's centre is moved 10 units toward −z, and its size is fixed at 80 ×
		// 80 with no depth.
		boxCol.center = new Vector3(boxCol.center.x, boxCol.center.y, boxCol.center.z - 10.0f);
		boxCol.size = new Vector3(80.0f , 80.0f , 0.0f);

		// Recycled tiles already have a listener, so it is reused instead of adding another. The
		// handlers are assigned, not added, so repeated reuse never stacks callbacks.
		UIEventListener eventTile = tileObj.GetComponent<UIEventListener>();
		if(eventTile == null)
		{
			eventTile = tileObj.AddComponent<UIEventListener>();
		}
		eventTile.onPress = this.OnMousePressP;              
		eventTile.onDrag = this.OnMouseDragP;              


		return tile;
	}

	/// <summary> 作ります　タイル用 </summary>
	protected PuzzleTile CreateTile(GameObject parent, Def.TILE_KIND tileKind, Def.TILE_FORM itemForm, IntVector2 pos)
	{
		PuzzleTile recycle = null;
		// Same pool handshake as CreateAttribute: the begin and end recycle hooks wrap the rebuild
		// only when a pooled tile was returned.
		recycle = mTilesPool.GetObject();
		if(recycle != null) recycle.OnBeginRecycle();

		PuzzleTile created = DoCreateTile(recycle, parent, tileKind, itemForm, pos);

		if(recycle != null) created.OnRecycled();

		return created;
	}

	/// <summary> 削除　タイル用 </summary>
	protected void DestroyTile(PuzzleTile tile)
	{
		if(tile == null) return;
		// A null tile is ignored; the tile is pooled first and then ToRecycle is called.
		mTilesPool.PutObject(tile);
		tile.ToRecycle();
	}

	/// <summary> ボスのギミック作成 </summary>
	private void CreateBossGimmick(TileInfo tileInfo, int x, int y)
	{
		Vector2 baseLemonadeTargetPos = GetDefaultCoords(new IntVector2(x, y));
		mBossCharacter = Util.CreateGameObject("Boss", mRoot).AddComponent<BossGimmick>();
		mBossCharacter.transform.localPosition = new Vector3(baseLemonadeTargetPos.x,baseLemonadeTargetPos.y,0.0f);
		// Shuffle events are forwarded with the boss's world position, not its local one. The
		// handler is subscribed before Init, so a shuffle raised during Init already reaches it.
		// Only one boss reference is kept.
		mBossCharacter.OnShuffleTargets += (Def.TILE_KIND[]newTargets, Def.TILE_KIND[]oldTargets, bool immediate) => 
		{
			OnAttackTargetsChanged(
				mBossCharacter.transform.position, 
				newTargets, 
				oldTargets,
				immediate
			);
		};
		mBossCharacter.Init(ref mGame.mCurrentStage,this);
	}

	public Vector3 GetBossGimmickPos()
	{
		// Without a boss, the defaults are: position zero, weak true, dead true, life 0, damage
		// false.
		if(mBossCharacter == null)
		{
			return Vector3.zero;
		}
		return mBossCharacter.GetCenterPos();
	}

    public bool AddBossDamage(Def.TILE_KIND kind)
	{
		if(mBossCharacter == null)
		{
			return false;
		}
		// Every call applies the same 10 damage points, whatever kind is passed.
		int damage = 10;
		return mBossCharacter.AddDamage(damage);
	}

	public bool IsBossGimmickWeak()
	{
		if(mBossCharacter == null)
		{
			return true;
		}
		return mBossCharacter.IsWeak();
	}

	public bool IsBossGimmickDead()
	{
		if(mBossCharacter == null)
		{
			return true;
		}
		return mBossCharacter.IsDead();
	}

	public BossGimmick GetBossGimick()
	{
		return mBossCharacter;
	}

	public int GetBossLife()
	{
		if(mBossCharacter == null)
		{
			return 0;
		}
		return mBossCharacter.GetLife();
	}

	/// <summary>
	/// The expected order of a boss attack is InitBossAttack, then BossAttackEndAnimation after the
	/// attack animation, then EndBossAttack at the end.
	/// </summary>
	public void InitBossAttack()
	{
		if(mBossCharacter != null)
		{
			mBossCharacter.InitTarget();
		}
	}

	/// <summary> ボスの攻撃アニメが終わったら呼び出す </summary>
	public void BossAttackEndAnimation()
	{
		if(mBossCharacter != null)
		{
			mBossCharacter.AttackEnd();
		}
	}

	/// <summary> ボスの一連の動作終りに呼び出す </summary>
	public void EndBossAttack()
	{
		// Clears mWaitBossAttack; this is the only step of the attack sequence that does not need
		// a boss.
		mWaitBossAttack = false;
	}

	/// <summary> ファインドギミック作成 </summary>
	protected void CreateFindGimmick(TileInfo tileInfo, int x, int y)
	{
		IntVector2 pos = new IntVector2(x, y);
		Vector2 basePos = GetDefaultCoords(pos);
		FindGimmick findGimmick = Util.CreateGameObject("Find", mRoot).AddComponent<FindGimmick>();
		// Find gimmicks are placed at z = 11 over their cell.
		findGimmick.transform.localPosition = new Vector3(basePos.x, basePos.y, 11.0f);
		findGimmick.Init(tileInfo, x, y, this);

		// When everything is collected, the gimmick's kind is reported with the NORMAL form, a
		// score effect is created, and the gimmick removes itself from mFindGimmicks, so the list
		// holds only gimmicks still being found.
		findGimmick.OnAllCollect += (FindGimmick gimmick, Vector3 position, Vector2 scale, Quaternion rotate, int overWriteImage) => 
		{
			mCollectFindCallback(
				gimmick.mKind, 
				Def.TILE_FORM.NORMAL, 
				position, 
				scale, 
				rotate,
				false,
				overWriteImage
			);
			// スコア表示
			gimmick.CreateScoreEffect(0.1f, 2500, this);
			// リストからも削除
			mFindGimmicks.Remove(gimmick);
		};

		mFindGimmicks.Add(findGimmick);
	}

	/// <summary>隠しキャンディの種類をランダムで返す </summary>
	protected Def.SECRET_CANDY_KIND RandamSecretCandyKind()
	{
		Def.SECRET_CANDY_KIND[] kinds = new Def.SECRET_CANDY_KIND[] 
		{
			mGame.mCurrentStage.SecretCandy1Kind,
			mGame.mCurrentStage.SecretCandy2Kind,
			mGame.mCurrentStage.SecretCandy3Kind,
			mGame.mCurrentStage.SecretCandy4Kind,
			mGame.mCurrentStage.SecretCandy5Kind,
			mGame.mCurrentStage.SecretCandy6Kind,
		};
		float[] freqss = new float[] 
		{	
			mGame.mCurrentStage.SecretCandy1Freq,
			mGame.mCurrentStage.SecretCandy2Freq,
			mGame.mCurrentStage.SecretCandy3Freq,
			mGame.mCurrentStage.SecretCandy4Freq,
			mGame.mCurrentStage.SecretCandy5Freq,
			mGame.mCurrentStage.SecretCandy6Freq,
		};
		Def.SECRET_CANDY_KIND ret = Def.SECRET_CANDY_KIND.NONE;
		// The roll is an integer from 0 to 99. Frequencies add up in slot order, NONE slots
		// included, but a NONE slot is never returned. Example: A=30, NONE=0, B=50 with a roll of
		// 40 gives B at the running total of 80.
		int mST = UnityEngine.Random.Range (0, 100);
		float totalFreq = 0.0f;
		for(int i = 0; i < kinds.Length; ++i)
		{
			totalFreq += freqss[i];
			if(Def.SECRET_CANDY_KIND.NONE != kinds[i])
			{
				ret = kinds[i];
				if(mST < totalFreq)
				{
					return kinds[i];
				}
			}
		}
		// A roll beyond the total falls back to the last non-NONE kind seen. If every slot is
		// NONE, the result is NONE.
		return ret;
	}

	/// <summary>隠しキャンディーのタイマーのランダム取得 </summary>
	public int RandomSecretTimerRemein()
	{
		// Unity's integer Random.Range excludes the maximum, so SecretTimerRemainMax itself is
		// never returned unless it equals the minimum.
		return Random.Range(mGame.mCurrentStage.SecretTimerRemainMin, mGame.mCurrentStage.SecretTimerRemainMax);
	}

	/// <summary>隠しキャンディーの増加歩数のランダム取得 </summary>
	public int RandomSecretAddMoveNum()
	{
		// The same exclusive upper bound applies: AddMoveMax is never returned unless it equals
		// AddMoveMin.
		return Random.Range(mGame.mCurrentStage.AddMoveMin, mGame.mCurrentStage.AddMoveMax);
	}


	/// <summary>レアキャンディの種類をランダムで返す </summary>
	public void RandamSilkHatKind(out Def.TILE_KIND kind,out Def.TILE_FORM form)
	{
		Def.SILK_HAT_KIND[] kinds = new Def.SILK_HAT_KIND[] 
		{
			mGame.mCurrentStage.SilkHat1Kind,
			mGame.mCurrentStage.SilkHat2Kind,
			mGame.mCurrentStage.SilkHat3Kind,
			mGame.mCurrentStage.SilkHat4Kind,
			mGame.mCurrentStage.SilkHat5Kind,
			mGame.mCurrentStage.SilkHat6Kind,
		};
		float[] freqss = new float[] 
		{	
			mGame.mCurrentStage.SilkHat1Freq,
			mGame.mCurrentStage.SilkHat2Freq,
			mGame.mCurrentStage.SilkHat3Freq,
			mGame.mCurrentStage.SilkHat4Freq,
			mGame.mCurrentStage.SilkHat5Freq,
			mGame.mCurrentStage.SilkHat6Freq,
		};
		Def.SILK_HAT_KIND ret = Def.SILK_HAT_KIND.NONE;
		// Same cumulative roll as RandamSecretCandyKind, but the match only breaks out of the loop
		// so the switch below can translate it.
		int mST = UnityEngine.Random.Range (0, 100);
		float totalFreq = 0.0f;
		for(int i = 0; i < kinds.Length; ++i)
		{
			totalFreq += freqss[i];
			if(Def.SILK_HAT_KIND.NONE != kinds[i])
			{
				ret = kinds[i];
				if(mST < totalFreq)
				{
					break;
				}
			}
		}

		// （一旦）デフォルトで出現したいキャンディ
		kind = RandomCandy();
		form = Def.TILE_FORM.NORMAL;

		switch(ret)
		{
		case Def.SILK_HAT_KIND.NORMAL:
			break;
		case Def.SILK_HAT_KIND.WAVE_V:
			form = Def.TILE_FORM.WAVE_V;
			break;
		case Def.SILK_HAT_KIND.WAVE_H:
			form = Def.TILE_FORM.WAVE_H;
			break;
		case Def.SILK_HAT_KIND.BOMB:
			form = Def.TILE_FORM.BOMB;
			break;
		case Def.SILK_HAT_KIND.RAINBOW:
			kind = Def.TILE_KIND.SPECIAL;
			form = Def.TILE_FORM.RAINBOW;
			break;
		case Def.SILK_HAT_KIND.JEWEL:
			form = Def.TILE_FORM.JEWEL;
			break;
		case Def.SILK_HAT_KIND.FCOOKIE_1:
			kind = Def.TILE_KIND.FCOOKIE_1;
			break;
		case Def.SILK_HAT_KIND.ADDMOVE:
			form = Def.TILE_FORM.ADDMOVE;
			break;
		case Def.SILK_HAT_KIND.MARSHMALLOW:
			kind = Def.TILE_KIND.MARSHMALLOW;
			break;

		case Def.SILK_HAT_KIND.COLORSUGAR:
			form = Def.TILE_FORM.COLORSUGAR;
			break;

		case Def.SILK_HAT_KIND.MARSHMALLOW2:
			kind = Def.TILE_KIND.MARSHMALLOW2;
			break;
		}
	}

	/// <summary>マウス押下 </summary>
	public virtual void OnMousePressP(GameObject go, bool down)
	{
		// In auto-play, press-down is ignored but release is still forwarded to the tile.
		if(true == down && mGame.mAutoPlayMode)
		{
			return;
		}
		PuzzleTile puzzleTile = go.GetComponent<PuzzleTile>();
		if(puzzleTile != null && down)
		{
			puzzleTile.OnMouseDownP();
		}
		if(puzzleTile != null && down == false)
		{
			puzzleTile.OnMouseUpP();
		}
	}

	/// <summary>マウスドラッグ </summary>
	public void OnMouseDragP(GameObject go, Vector2 velocity)
	{
		PuzzleTile puzzleTile = go.GetComponent<PuzzleTile>();
		if(puzzleTile != null)
		{
			puzzleTile.OnMouseDragP();
		}
	}
	/// <summary> 自動プレイできるかどうか </summary>
	public bool CanAutoPlay()
	{
		// Auto-play is refused once a cancel has been requested or the game has finished.
		if(mCancelRequest == true || mGameFinished == true)
		{
			return false;
		}
		return true;
	}

	/// <summary> プレビューと同じ位置座標を取得 </summary>
	public Vector2 GetDefaultCoords(IntVector2 pos)
	{
		// Centres the grid: with a width of 9, offsetX = −4, so column 0 maps to −4 pitches and
		// column 4 maps to 0. With a width of 8, the centre falls between columns 3 and 4.
		float offsetX = -mFieldSize.x / 2.0f + 0.5f;
		float offsetY = -mFieldSize.y / 2.0f + 0.5f;

		return new Vector2(offsetX * Def.TILE_PITCH_H + pos.x * Def.TILE_PITCH_H, offsetY * Def.TILE_PITCH_V + pos.y * Def.TILE_PITCH_V);
	}

	/// <summary> ワープイン発生エフェクトの座標を取得 </summary>
	public Vector2 GetWarpInThrCoords(IntVector2 pos)
	{
		float offsetX = -mFieldSize.x / 2.0f + 0.5f;
		float offsetY = -mFieldSize.y / 2.0f + 0.5f;

		// Same as GetDefaultCoords, moved half a vertical pitch along +y.
		return new Vector2(offsetX * Def.TILE_PITCH_H + pos.x * Def.TILE_PITCH_H, offsetY * Def.TILE_PITCH_V + pos.y * Def.TILE_PITCH_V + Def.TILE_PITCH_V*0.5f);
	}

	/// <summary> ワープアウト発生エフェクトの座標を取得 </summary>
	public Vector2 GetWarpOutCoords(IntVector2 pos)
	{
		float offsetX = -mFieldSize.x / 2.0f + 0.5f;
		float offsetY = -mFieldSize.y / 2.0f + 0.5f;

		// Same as GetDefaultCoords, moved half a vertical pitch along −y.
		return new Vector2(offsetX * Def.TILE_PITCH_H + pos.x * Def.TILE_PITCH_H, offsetY * Def.TILE_PITCH_V + pos.y * Def.TILE_PITCH_V - Def.TILE_PITCH_V*0.5f);
	}

	/// <summary> xとyが範囲内なのを返す </summary>
	public bool CheckArea(int _x, int _y)
	{
		// Same bounds as IsInField: 0 inclusive up to the field size exclusive.
		if( _x < 0 || _x >= mFieldSize.x ) return false;
		if( (_y < 0 || _y >= mFieldSize.y )) return false;

		return true;
	}

	/// <summary> xとyが範囲内なのを返す </summary>
	public bool CheckArea(IntVector2 pos)
	{
		if( pos.x < 0 || pos.x >= mFieldSize.x ) return false;
		if( (pos.y < 0 || pos.y >= mFieldSize.y )) return false;

		return true;
	}

	/// <summary>指定アイテム取得 </summary>
	public PuzzleAttribute GetAttribute( int _x,  int _y,  int layer = -1)
	{
		// Out-of-field cells return null. The default layer −1 reads layer 0, and any other value
		// is used directly as the first array index, with the array ordered [layer, y, x].
		if(!CheckArea(_x, _y)) return null;

		if(layer != -1)
		{
			return mAttribute[layer, _y, _x];
		}
		else
		{
			layer = 0;
			return mAttribute[layer, _y, _x];
		}
	}

	/// <summary>指定アイテム取得 </summary>
	public PuzzleAttribute GetAttribute(IntVector2 pos, int layer = -1)
	{
		if(!CheckArea(pos)) return null;

		if(layer != -1)
		{
			return mAttribute[layer, pos.y, pos.x];
		}
		else
		{
			layer = 0;
			return mAttribute[layer, pos.y, pos.x];
		}
	}


	/// <summary>指定アイテム取得 </summary>
	public bool GetBackground( IntVector2 pos)
	{
		// Cells outside the field report false; otherwise the stored background flag for [y, x] is
		// returned.
		if(!CheckArea(pos)) return false;

		return mBackground[pos.y, pos.x];
	}
}
