/*
 * Runs the belt conveyor gimmick: it records belt cells, pairs warp cells, builds a sprite for
 * each cell, and moves candies one cell along the belt each time it fires. Call Init, then
 * AddBeltConverTile for every belt cell, then LinkWarp once, because LinkWarp sets the mWarp
 * links, mSprite and mAnimIndex that the later methods read. StartBeltConveyor lifts every candy
 * off the belt at once and queues a SwapBeltConveyor record. UpdateBeltoConveyorSwap is polled
 * each frame. Once every lifted candy has finished its gimmick move, it places them on their
 * destination cells and crushes any new match of three or more.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ベルトゲージコール （ギミック）.
/// </summary>
public class BeltConveyor : MonoBehaviour
{
	/// <summary>
	/// ベルトの図形.
	/// </summary>
	private enum Belt_FIGURE
	{
		NONE		= 0,

		STRAIGHT_V	= 1,
		STRAIGHT_H	= 2,
		CORNER_NE	= 3,
		CORNER_NW	= 4,
		CORNER_WS	= 5,
		CORNER_ES	= 6,

		WARP_IN_V	= 7,
		WARP_IN_H	= 8,
		WARP_OUT_V	= 9,
		WARP_OUT_H	= 10,
	};

	public bool mbAllowMoveThisTurn;
	/// <summary>
	/// Belt cells in insertion order. StartBeltConveyor builds its candy buffer in this same order
	/// and indexes both lists with one counter.
	/// </summary>
	private List<BeltConveyorTile> mListConverTile = new List<BeltConveyorTile>();

	/// <summary>
	/// Moves in flight. More than one can be pending if StartBeltConveyor runs again before
	/// UpdateBeltoConveyorSwap finishes the previous one.
	/// </summary>
	protected List<SwapBeltConveyor>		mBeltConveyorSwapList	= new List<SwapBeltConveyor>();

	/// <summary>
	/// Snapshot of one activation: one entry per belt cell in mListConverTile order, including
	/// cells that held no candy.
	/// </summary>
	protected class SwapBeltConveyor{
		public List<SwapBeltConveyorObject> mTiles;
		public SwapBeltConveyor()
		{
			mTiles = new List<SwapBeltConveyorObject>();
		}
		public SwapBeltConveyor( List<SwapBeltConveyorObject> tiles )
		{
			mTiles = tiles;
		}
	};
	/// <summary>
	/// Pairs a lifted candy, or null for an empty cell, with the belt cell it was lifted from.
	/// </summary>
	protected class SwapBeltConveyorObject{
		public PuzzleTile			mTile;
		public BeltConveyorTile		mInfo;
		public bool					mbWarped;
		public SwapBeltConveyorObject( PuzzleTile tile , BeltConveyorTile info )
		{
			mTile	= tile;
			mInfo	= info;
		}
	};
	public void Init()
	{
		// Replaces the list rather than clearing it; sprites already made for old cells are not
		// destroyed here.
		mListConverTile = new List<BeltConveyorTile>();
	}

	/// <summary>
	/// ベルトゲージ情報のみ追加.
	/// 実態（道パーツ・矢印パーツ・ワープパーツ）はあくまで装飾品扱い
	/// </summary>
	/// <param name="tile"></param>
	public void AddBeltConverTile( BeltConveyorTile tile )
	{
		mListConverTile.Add( tile );
	}
	/// <summary>
	/// ワープペア繋ぎこみ.
	/// </summary>
	public void LinkWarp( PuzzleManager manager )
	{
		// First pass links warp cells that share the same positive BeltWarp number. If the earlier
		// cell's forward neighbour is a belt, the later cell's mWarp points at the earlier one;
		// otherwise the earlier cell points at the later one. A cell with mWarp set is treated as
		// a warp entrance everywhere else in this class, and its target as the exit.
		for( int i = 0 ; i < mListConverTile.Count ; i++ )
		{
			BeltConveyorTile convTile = mListConverTile[i];
			if( convTile.mWarp != null)
			{
				// Skips cells already made an entrance by an earlier pair.
				continue;
			}
			TileInfo ti = SingletonMonoBehaviour<GameMain>.Instance.mCurrentStage.GetTileInfo( convTile.mPos.x , convTile.mPos.y ) as TileInfo;
			if( ti.BeltWarp <= 0 ){
				continue;
			}

			TileInfo ary = GetArroundBeltConveyorOut( convTile.mPos.x , convTile.mPos.y );

			// Only later cells are searched, and the loop stops at the first match.
			for( int j = i+1 ; j < mListConverTile.Count ; j++ )
			{
				BeltConveyorTile otherTile = mListConverTile[j];

				TileInfo ti_other = SingletonMonoBehaviour<GameMain>.Instance.mCurrentStage.GetTileInfo( otherTile.mPos.x , otherTile.mPos.y ) as TileInfo;
				if( ti_other.BeltWarp == ti.BeltWarp ){
					if (ary != null)
					{
						otherTile.mWarp = convTile;
					}
					else
					{
						convTile.mWarp = otherTile;
					}
					break;
				}
			}
		}

		// Second pass builds one sprite per cell. The part number, Z rotation, Y flip and effect
		// animation depend on the cell's direction, on whether it is a warp entrance, and on which
		// neighbour, if any, feeds into it.
		for( int i = 0 ; i < mListConverTile.Count ; i++ )
		{
			BeltConveyorTile convTile11 = mListConverTile[i];
			TileInfo ti11 = SingletonMonoBehaviour<GameMain>.Instance.mCurrentStage.GetTileInfo( convTile11.mPos.x , convTile11.mPos.y ) as TileInfo;

			{
				JALTAROImage image = SDGraphics.LoadImage( Res.IMAGE.INGAME );

				System.Nullable<Res.ANIMATION_INDEX> animIndex = null;

				// These defaults stay in place when TileAttribute is none of the four belt
				// directions: part 646, no rotation, no animation.
				int changeParts = 646;
				int rotate = 0;
				int reverceRote = 0;

				// This is the first neighbour flowing into this cell, checked left, right, y+1,
				// then y-1; null means nothing feeds it.
				TileInfo ary = GetArroundBeltConveyorIn( convTile11.mPos.x , convTile11.mPos.y );

				switch( ti11.TileAttribute )
				{
				// Example for a DOWN cell that is not a warp entrance: fed by a RIGHT belt it gets
				// part 643 turned 180; fed by a LEFT belt it gets the same plus a 180 Y flip; fed
				// by an UP or DOWN belt it gets part 641 with the moving animation; with no feeder
				// it gets part 644 unrotated and the IN effect.
				case Def.TILE_INFO_TYPE.BELT_CONVEYOR_DOWN:
					if( convTile11.mWarp != null )
					{
						changeParts = 646;
						rotate = 180;
						animIndex = Res.ANIMATION_INDEX.CONVEYOR_IN_0;
					}
					else if( ary != null )
					{
						if( ary.TileAttribute == Def.TILE_INFO_TYPE.BELT_CONVEYOR_LEFT )
						{
							changeParts = 643;
							rotate = 180;
							reverceRote = 180;
						}
						else if( ary.TileAttribute == Def.TILE_INFO_TYPE.BELT_CONVEYOR_RIGHT )
						{
							changeParts = 643;
							rotate = 180;
						}
						else
						{
							changeParts = 641;
							rotate = 180;
							animIndex = Res.ANIMATION_INDEX.CONVEYOR_MOVE_0;
						}
					}
					else
					{	changeParts = 644;
						rotate = 0;
						animIndex = Res.ANIMATION_INDEX.CONVEYOR_IN_0;
					}
					break;
				//////////
				case Def.TILE_INFO_TYPE.BELT_CONVEYOR_UP:
					// UP mirrors DOWN with the rotations swapped: a warp entrance is unrotated,
					// and a cell with no feeder is turned 180.
					if( convTile11.mWarp != null )
					{
						changeParts = 646;
						rotate = 0;
						animIndex = Res.ANIMATION_INDEX.CONVEYOR_IN_0;
					}
					else if( ary != null )
					{
						if( ary.TileAttribute == Def.TILE_INFO_TYPE.BELT_CONVEYOR_LEFT )
						{
							changeParts = 643;
							rotate = 0;
						}
						else if( ary.TileAttribute == Def.TILE_INFO_TYPE.BELT_CONVEYOR_RIGHT )
						{
							changeParts = 643;
							rotate = 0;
							reverceRote = 180;
						}
						else
						{
							changeParts = 641;
							rotate = 0;
							animIndex = Res.ANIMATION_INDEX.CONVEYOR_MOVE_0;
						}
					}
					else
					{	changeParts = 644;
						rotate = 180;
						animIndex = Res.ANIMATION_INDEX.CONVEYOR_IN_0;
					}
					break;
				///////
				case Def.TILE_INFO_TYPE.BELT_CONVEYOR_LEFT:
					// The horizontal cases use parts 645 and 642 and the second animation set;
					// part 643 is shared with the vertical cases.
					if( convTile11.mWarp != null )
					{
						changeParts = 645;
						rotate = 180;
						animIndex = Res.ANIMATION_INDEX.CONVEYOR_IN_1;
					}
					else if( ary != null )
					{
						if( ary.TileAttribute == Def.TILE_INFO_TYPE.BELT_CONVEYOR_UP )
						{
							changeParts = 643;
							rotate = 180;
						}
						else if( ary.TileAttribute == Def.TILE_INFO_TYPE.BELT_CONVEYOR_DOWN )
						{
							changeParts = 643;
							rotate = 0;
							reverceRote = 180;
						}
						else
						{
							changeParts = 642;
							rotate = 180;
							animIndex = Res.ANIMATION_INDEX.CONVEYOR_MOVE_1;
						}
					}
					else
					{	changeParts = 645;
						rotate = 0;
						animIndex = Res.ANIMATION_INDEX.CONVEYOR_IN_1;
					}
					break;
				///////
				case Def.TILE_INFO_TYPE.BELT_CONVEYOR_RIGHT:
					if( convTile11.mWarp != null )
					{
						changeParts = 645;
						rotate = 0;
						animIndex = Res.ANIMATION_INDEX.CONVEYOR_IN_1;
					}
					else if( ary != null )
					{
						if( ary.TileAttribute == Def.TILE_INFO_TYPE.BELT_CONVEYOR_UP )
						{
							changeParts = 643;
							rotate = 180;
							reverceRote = 180;
						}
						else if( ary.TileAttribute == Def.TILE_INFO_TYPE.BELT_CONVEYOR_DOWN )
						{
							changeParts = 643;
							rotate = 0;
						}
						else
						{
							changeParts = 642;
							rotate = 0;
							animIndex = Res.ANIMATION_INDEX.CONVEYOR_MOVE_1;
						}
					}
					else
					{	changeParts = 645;
						rotate = 180;
						animIndex = Res.ANIMATION_INDEX.CONVEYOR_IN_1;
					}
					break;
				}

				// Each cell's sprite is a child of this object and is kept on the cell so
				// StartBeltConveyor can play effects on it.
				convTile11.mSprite = Util.CreateGameObject( "BeltConveyor" , gameObject ).AddComponent<ChangePartsSprite>();
				Dictionary<string, string> beltParts = new Dictionary<string, string>
				{
					{"change000" , ""+changeParts},
				};
				//パネルアニメ中はNormalのIdleを出す
				convTile11.mSprite.AnimeStartAndChangePartDictionary( Res.ANIMATION_INDEX.DROP_NORMAL , 1 , image , beltParts );

				Vector2 trans = manager.GetDefaultCoords( convTile11.mPos );
				// Only x and y come from the board grid; z is fixed at 11.
				convTile11.mSprite.transform.localPosition = new Vector3( trans.x , trans.y , 11 );

				// The animation is stored, not played; it runs only when StartBeltConveyor fires.
				convTile11.mAnimIndex = animIndex;
				// In Euler(0, reverceRote, rotate), Z turns the part and a 180 on Y mirrors it.
				// When both are zero, the new object's default rotation is left as it is.
				if( rotate != 0 || reverceRote != 0 )
				{
					convTile11.mSprite.transform.localRotation = Quaternion.Euler( 0 , reverceRote , rotate );
				}
				convTile11.mSprite.transform.localScale = new Vector3( Def.TILE_SCALE , Def.TILE_SCALE , 1 );
			}
		}
	}
	/// <summary>
	/// ベルトを出口としてみた場合の向かいに 入り口となるベルトがあったら返す
	/// </summary>
	/// <returns>The arround belt conveyor out.</returns>
	/// <param name="cx">Cx.</param>
	/// <param name="cy">Cy.</param>
	public TileInfo GetArroundBeltConveyorOut( int cx , int cy )
	{
		// Steps one cell in this cell's direction, with UP as y+1 and DOWN as y-1. It returns this
		// cell's own TileInfo if that neighbour is any belt, else null. For example, an UP cell at
		// (2,3) checks (2,4). A non-belt cell does not move x or y, so it checks itself and gets
		// null.
		TileInfo ti = SingletonMonoBehaviour<GameMain>.Instance.mCurrentStage.GetTileInfo(cx , cy ) as TileInfo;

		int x = cx;
		int y = cy;
		switch( ti.TileAttribute )
		{
		case Def.TILE_INFO_TYPE.BELT_CONVEYOR_UP:		y ++; break;
		case Def.TILE_INFO_TYPE.BELT_CONVEYOR_DOWN:		y --; break;
		case Def.TILE_INFO_TYPE.BELT_CONVEYOR_LEFT:		x --; break;
		case Def.TILE_INFO_TYPE.BELT_CONVEYOR_RIGHT:	x ++; break;
		}
		TileInfo ti_conv = SingletonMonoBehaviour<GameMain>.Instance.mCurrentStage.GetTileInfo(x , y ) as TileInfo;
		if( ti_conv != null ){
			switch( ti_conv.TileAttribute ){
			case Def.TILE_INFO_TYPE.BELT_CONVEYOR_UP:
			case Def.TILE_INFO_TYPE.BELT_CONVEYOR_DOWN:
			case Def.TILE_INFO_TYPE.BELT_CONVEYOR_LEFT:
			case Def.TILE_INFO_TYPE.BELT_CONVEYOR_RIGHT:
				return ti;
			}
		}

		return null;
	}
	/// <summary>
	/// ベルトを入口としてみた場合に 隣からこちらへ流れ込むベルトがあったら返す
	/// </summary>
	/// <returns>The arround belt conveyor in.</returns>
	/// <param name="cx">Cx.</param>
	/// <param name="cy">Cy.</param>
	public TileInfo GetArroundBeltConveyorIn( int cx , int cy )
	{
		TileInfo ti_conv;
		// Checks the four neighbours in a fixed order and returns the first whose belt points at
		// this cell. With several feeders, only the first in this order counts.
		ti_conv = SingletonMonoBehaviour<GameMain>.Instance.mCurrentStage.GetTileInfo(cx-1 , cy ) as TileInfo;
		if( ti_conv != null && ti_conv.TileAttribute == Def.TILE_INFO_TYPE.BELT_CONVEYOR_RIGHT )
		{
			return ti_conv;
		}
		ti_conv = SingletonMonoBehaviour<GameMain>.Instance.mCurrentStage.GetTileInfo(cx+1 , cy ) as TileInfo;
		if( ti_conv != null && ti_conv.TileAttribute == Def.TILE_INFO_TYPE.BELT_CONVEYOR_LEFT )
		{
			return ti_conv;
		}
		ti_conv = SingletonMonoBehaviour<GameMain>.Instance.mCurrentStage.GetTileInfo(cx , cy+1 ) as TileInfo;
		if( ti_conv != null && ti_conv.TileAttribute == Def.TILE_INFO_TYPE.BELT_CONVEYOR_DOWN )
		{
			return ti_conv;
		}
		ti_conv = SingletonMonoBehaviour<GameMain>.Instance.mCurrentStage.GetTileInfo(cx , cy-1 ) as TileInfo;
		if( ti_conv != null && ti_conv.TileAttribute == Def.TILE_INFO_TYPE.BELT_CONVEYOR_UP )
		{
			return ti_conv;
		}

		return null;
	}

	public void StartBeltConveyor( PuzzleManager manager ){

		// Parallel to mListConverTile: one entry per cell, null where there is no candy, so the
		// move loop can index both lists with i.
		List<PuzzleTile> buff = new List<PuzzleTile>();
		// Any immovable candy or captor on any belt tile cancels the whole move, before any
		// candy is lifted.
		foreach( BeltConveyorTile info in mListConverTile )
		{
			PuzzleTile tile = manager.GetCandy( info.mPos , false );
			PuzzleAttribute attr = manager.GetAttribute( info.mPos , -1 );
			if( ( tile != null && tile.isMovable() == false ) ||
				( attr != null && attr.isCandyCaptor ) )
			{
				return;
			}
		}
		foreach( BeltConveyorTile info in mListConverTile )
		{
			PuzzleTile tile = manager.GetCandy( info.mPos , false );
			if( tile != null )
			{
				buff.Add( manager.RemoveCandy( tile , true ) );
			}
			else{
				buff.Add( null );
			}
		}

		SwapBeltConveyor belt = new SwapBeltConveyor();

		// 移す
		JALTAROImage image = SDGraphics.LoadImage( Res.IMAGE.INGAME );
		for( int i = 0 ; i < buff.Count ; i++ )
		{
			BeltConveyorTile info = mListConverTile[i];
			PuzzleTile tile = buff[i];
			if( tile == null )
			{
				belt.mTiles.Add( new SwapBeltConveyorObject( null , info ) );
			}
			else{
				belt.mTiles.Add( new SwapBeltConveyorObject( tile , info ) );

				// The candy moves at half the swap-return speed. UpdateBeltoConveyorSwap waits for
				// the GIMMICKMOVEEND state this move ends in.
				tile.MoveByGimmick( PuzzleTile.TILE_STATE.GIMMICKMOVE , info.mDir , Def.SWAPRET_SPEED / 2 );
				manager.RemoveCandy( tile , true );
			}

			//エフェクト

			if (info.mAnimIndex != null)
			{
				// The IN animations play as one-shot effects on top of the sprite at local z -13.
				// Any other stored animation replaces the sprite's own animation.
				switch( info.mAnimIndex.Value )
				{
				case Res.ANIMATION_INDEX.CONVEYOR_IN_0:
				case Res.ANIMATION_INDEX.CONVEYOR_IN_1:
					Util.CreateOneShotAnime( 
						"BeltWarp" , 
						info.mAnimIndex.Value , 
						info.mSprite.gameObject , 
						new Vector3( 0,0,-13) , 
						Vector3.one , 
						0.0f , 0.0f , 
						true );
					break;
				default:
					info.mSprite.AnimeStart( info.mAnimIndex.Value , 1 , image );
					break;
				}

			}
		}

		// The record holds an entry for every cell, empty ones included, so it is queued whenever
		// the belt has any cell.
		if( belt.mTiles.Count > 0 ){
			mBeltConveyorSwapList.Add( belt );
		}
	}

	public void UpdateBeltoConveyorSwap( PuzzleManager manager ){

		// Walks the queue backwards so that RemoveAt(i) on a finished move does not shift entries
		// not yet visited.
		int count = mBeltConveyorSwapList.Count;

		for( int i = count-1 ; i >= 0 ; i-- )
		{
			SwapBeltConveyor belt = mBeltConveyorSwapList[i];

			bool bDone = true;
			for( int j = 0 ; j < belt.mTiles.Count ; j++ )
			{
				SwapBeltConveyorObject convInfo = belt.mTiles[j];
				if( convInfo.mTile == null ){
					continue;
				}

				//異動タイルがワープ先だった場合
				if( convInfo.mInfo.mWarp != null && convInfo.mTile.IsBeltConveyorWarpProgress() )
				{
					// During a warp, the candy is drawn one cell from the exit in the reverse of
					// the exit's direction, so it then slides onto the exit.
					IntVector2 nCurPos = new IntVector2( convInfo.mInfo.mWarp.mPos.x , convInfo.mInfo.mWarp.mPos.y )
										+ Def.DIR_OFS[ (int)Def.RETURN_DIR[(int)convInfo.mInfo.mWarp.mDir] ];
					Vector2 trans = manager.GetDefaultCoords( nCurPos );
					convInfo.mTile.SetBeltConveyorWapPos( trans , convInfo.mInfo.mWarp.mDir );
				}

				// Stops at the first candy still moving, so candies after it are not checked or
				// warp-moved until a later call.
				if( convInfo.mTile.mState != PuzzleTile.TILE_STATE.GIMMICKMOVEEND )
				{
					bDone = false;
					break;
				}
			}
			if( bDone )
			{
				//配置
				for( int j = 0 ; j < belt.mTiles.Count ; j++ )
				{
					SwapBeltConveyorObject convInfo = belt.mTiles[j];
					if( convInfo.mTile != null )
					{
						IntVector2 nCurPos = convInfo.mTile.getTilePos();

						// The destination is the candy's current cell plus one step in the belt
						// direction. For a warp entrance it is the exit cell itself, and the
						// transform is snapped to that grid position while keeping its z.
						IntVector2 nEndPos = new IntVector2( nCurPos.x + Def.DIR_OFS[(int)convInfo.mInfo.mDir].x , nCurPos.y + Def.DIR_OFS[(int)convInfo.mInfo.mDir].y );
						if( convInfo.mInfo.mWarp != null )
						{
							nEndPos = new IntVector2( convInfo.mInfo.mWarp.mPos.x , convInfo.mInfo.mWarp.mPos.y );

							Vector2 trans = manager.GetDefaultCoords( nEndPos );
							convInfo.mTile.transform.localPosition = new Vector3( trans.x , trans.y , convInfo.mTile.transform.localPosition.z );

						}
						manager.PlaceCandy( nEndPos , convInfo.mTile );

						convInfo.mTile.stay();
					}else{

						// An empty slot works out the same destination from the cell position and
						// clears it, since no candy arrives there.
						IntVector2 pos = convInfo.mInfo.mPos;
						IntVector2 nEndPos = new IntVector2( pos.x + Def.DIR_OFS[(int)convInfo.mInfo.mDir].x , pos.y + Def.DIR_OFS[(int)convInfo.mInfo.mDir].y );
						if( convInfo.mInfo.mWarp != null )
						{
							nEndPos = new IntVector2( convInfo.mInfo.mWarp.mPos.x , convInfo.mInfo.mWarp.mPos.y );
						}

						// 飴がなかった場合は旧位置にブロックがあったら除去しておく
						manager.RemoveCandy( nEndPos , false );
					}
				}

				// 移した位置で３つ以上揃っていたら消し
				for( int j = 0 ; j < belt.mTiles.Count ; j++ )
				{
					// Matching runs only after every candy is placed, so a match can include
					// candies moved in the same step. Each hit adds one combo and crushes that
					// candy in its belt direction.
					SwapBeltConveyorObject convInfo = belt.mTiles[j];
					if( convInfo.mTile == null ){
						continue;
					}
					IntVector2 target = convInfo.mTile.getTilePos();

					if( manager.IsThreeOrMoreGather( target ) )
					{
						manager.AddCombo( false );
						manager.CrushTile( convInfo.mTile , convInfo.mInfo.mDir );
					}
				}

				// A move is removed only when done; unfinished moves stay queued for the next
				// call.
				mBeltConveyorSwapList.RemoveAt( i );
			}
		}
	}
};
