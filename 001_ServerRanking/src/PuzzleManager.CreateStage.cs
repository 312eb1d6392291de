/*
 * Builds the playing field for the current stage. A StageCreator sizes the per-cell grids and is
 * given handlers that it calls for each cell: background, edge, preset tiles, random fill and a
 * post-pass that turns random-form cells into concrete forms. After Execute, the method places
 * gimmicks, the extra-star tile and warp links. It then biases the candy generation ratios for the
 * difficulty mode and reshuffles while a shuffle is requested, either by a simple capped loop or
 * by an auto-play score search. Last, it builds the spawn-point queues and column limits, starts
 * the music, hands mBackgroundInfos to the background renderer and destroys the temporary per-cell
 * background objects.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using static AkiraEngine;

public partial class PuzzleManager : MonoBehaviour {

	/// <summary>
	/// The handlers below share mBackground, mBackgroundObject, mBackgroundInfos, mCandy and the
	/// spawn lists. Each handler depends on what earlier handlers have already written into those
	/// grids.
	/// </summary>
	public void CreateStage(MapPageData.LEVEL_INFO levelInfo, bool _multiplay) {

		//通常ステージ生成パス通る
		var creator = new StageCreator(ref mGame.mCurrentStage);
		
		mFieldSize = creator.FieldSize;
		mPlayArea = creator.PlayArea;

		// All per-cell grids are indexed [y, x], row first. mAttribute adds the layer count as its
		// leading dimension.
		mCandy = new PuzzleTile[mFieldSize.y, mFieldSize.x];
		mCandyTemp = new PuzzleTile[mFieldSize.y, mFieldSize.x];
		mNum = new IntVector2[mFieldSize.y, mFieldSize.x];
		mAttribute = new PuzzleAttribute[Def.ATTRIBUTE_LAYER_NUM, mFieldSize.y, mFieldSize.x];
		mBackground = new bool[mFieldSize.y, mFieldSize.x];
		mBackgroundObject = new PuzzleAttribute [mFieldSize.y, mFieldSize.x];
		mBackgroundInfos = new PuzzleAttributeInfo[ mFieldSize.y, mFieldSize.x ];
		mWarpIdlePSs = new ParticleSystem[mFieldSize.y, mFieldSize.x];
		mWarpEffectPSs = new ParticleSystem[mFieldSize.y, mFieldSize.x];

		for( int y = 0; y < mFieldSize.y; y++ ) {
			for( int x = 0; x < mFieldSize.x; x++ ) {
				mCandy[y, x] = null;
				mCandyTemp[y, x] = null;
				mNum[y, x] = new IntVector2(0, 0);
				mWarpIdlePSs[y, x] = null;
				mWarpEffectPSs[y, x] = null;
			}
		}

		//プールの進化に否定的で進化させてないけど進化させるなら、前もってマップにある数×ルーレット分をプールできるようにすればallocしない
		//あとは、Noneとかの空きタイルプレースもある
		const int kReservedNum = 10;
		// One pool slot per cell plus 10 spare. For example, a 9×9 field gives 9 * 9 + 10 = 91
		// slots for both tiles and attributes.
		int kPoolNum = mFieldSize.x * mFieldSize.y + kReservedNum;
		mTilesPool.Init( kPoolNum, false );
		mAttributesPool.Init( kPoolNum, false );
		// Background handler. Warp, THROUGH, WALL and EXIT cells get no background. The four spawn
		// kinds only record their position. Every other kind marks the cell as background, creates
		// a NORMAL attribute object there and records a PuzzleAttributeInfo for the renderer built
		// at the end.
		creator.HandleCreateBackground = ( int x, int y, Def.TILE_KIND kind, Def.TILE_FORM form ) => {
			switch( kind ) {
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
				case Def.TILE_KIND.THROUGH:
				case Def.TILE_KIND.WALL:
				case Def.TILE_KIND.EXIT: {
					break;
				} case Def.TILE_KIND.SPAWN: {
					// mSpawnPoints grows in the order the creator visits cells. That index is
					// reused later for mReservedFillCandy and for the rows of the level's reserved
					// fill data.
					mSpawnPoints.Add( new IntVector2( x, y ) );
					break;
				} case Def.TILE_KIND.SPAWN_PAIR_L: {
					mSpawnPoints.Add( new IntVector2( x, y ) );
					// Paired and special spawn cells also go into the general mSpawnPoints list,
					// so SpownPointNum and the spawn column limits include them.
					mSpawnPairLPoints.Add( new IntVector2( x, y ) );
					break;
				} case Def.TILE_KIND.SPAWN_PAIR_R: {
					mSpawnPoints.Add( new IntVector2( x, y ) );
					mSpawnPairRPoints.Add( new IntVector2( x, y ) );
					break;
				} case Def.TILE_KIND.SPAWN_SPECIAL: {
					mSpawnPoints.Add( new IntVector2( x, y ) );
					mSpawnSpecialPoints.Add( new IntVector2( x, y ) );
					break;
				} default: {
					//全てを含む
					mBackground[ y, x ] = true;
					mBackgroundObject[ y, x ] = CreateAttribute( mRoot, Def.TILE_KIND.NORMAL, new IntVector2( x, y ) );
					//背景クラスをシリアライズしたいので中身のはこれで作っておく
					var pai = new PuzzleAttributeInfo();
					// The recorded kind is read back from the created object rather than taken
					// from the kind argument, so the info matches what CreateAttribute actually
					// produced.
					pai.kind = mBackgroundObject[ y, x ].getKind();
					pai.pos = new IntVector2( x, y );
					mBackgroundInfos[ y, x ] = pai;
					break;
				}
			}
		};
		creator.HandleCreateAttribute = OnCreateAttribute;
		// Edge handler. It acts only on cells without background. It walks the first eight offsets
		// of Def.DIR_OFS, using CheckArea to skip out-of-field neighbours. The first neighbour
		// holding a NORMAL background object gets an EDGE attribute placed on this cell and
		// recorded in mBackgroundInfos, then the scan stops so at most one edge is made. Example:
		// non-background (0,0) next to background (1,1) becomes an edge.
		creator.HandleCreateEdge = ( int x, int y, Def.TILE_KIND kind, Def.TILE_FORM form ) => {
			if( !mBackground[ y, x ] ) {
				for( int i = 0; i < 8; i++ ) {
					// A neighbour counts only if its background object already exists. So edges
					// appear only next to cells the background handler has already processed.
					if( CheckArea( new IntVector2( x + Def.DIR_OFS[ i ].x, y + Def.DIR_OFS[ i ].y ) ) ) {
						var back = mBackgroundObject[ y + Def.DIR_OFS[ i ].y, x + Def.DIR_OFS[ i ].x ];
						if( back != null && back.getKind() == Def.TILE_KIND.NORMAL ) {
							mBackgroundObject[ y, x ] = CreateAttribute( mRoot, Def.TILE_KIND.EDGE, new IntVector2( x, y ) );
							var pai = new PuzzleAttributeInfo();
							pai.kind = mBackgroundObject[ y, x ].getKind();
							pai.pos = new IntVector2( x, y );
							mBackgroundInfos[ y, x ] = pai;
							break;
						}
					}
				}
			}
		};
		// Preset-tile handler. It creates the tiles the stage data fixes in place, then places
		// whatever was created. Kinds that match no case, including the structural and spawn kinds
		// listed at the end, leave tile null and place nothing.
		creator.HandleReservedTile = ( int x, int y, Def.TILE_KIND kind, Def.TILE_FORM form ) => {
			PuzzleTile tile = null;
			switch( kind ) {
				case Def.TILE_KIND.COLOR0:
				case Def.TILE_KIND.COLOR1:
				case Def.TILE_KIND.COLOR2:
				case Def.TILE_KIND.COLOR3:
				case Def.TILE_KIND.COLOR4:
				case Def.TILE_KIND.COLOR5:
				case Def.TILE_KIND.COLOR6: {
					switch( form ) {
						case Def.TILE_FORM.RAINBOW: {
							// A colour kind with RAINBOW form is logged and rebuilt as SPECIAL
							// with the same form.
							JALTAROLog.W( string.Format( "INVALID RAINBOW KIND AT ({0},{1}). REPAIR IT.  : {2}", x, y, kind ) );
							tile = CreateTile( mRoot, Def.TILE_KIND.SPECIAL, form, new IntVector2( x, y ) );
							break;
						}
						// Random forms create nothing here, which leaves the cell empty for the
						// random fill. HandleAfterCreatedTile later swaps the filled candy to the
						// concrete form.
						case Def.TILE_FORM.RANDOMTIMER:
						case Def.TILE_FORM.RANDOMSECRET:
						case Def.TILE_FORM.RANDOMADDMOVE:
						case Def.TILE_FORM.RANDOMCOLORSUGAR:
						case Def.TILE_FORM.RANDOMCOTTONCANDY: {
							// 後でルーレットを回してフォームを切り替える
							break;
						}
						// TIMER, SECRET and ADDMOVE tiles take their value from the cell's
						// TileInfo. A value of -1, or a missing TileInfo, leaves whatever value
						// the tile was created with.
						default: {
							tile = CreateTile( mRoot, kind, form, new IntVector2( x, y ) );
							if( tile != null && form == Def.TILE_FORM.TIMER ) {
								TileInfo tileInfo = ( mGame.mCurrentStage.GetTileInfo( x, y ) as TileInfo );
								if( ( tileInfo != null ) && ( tileInfo.TimerRemain != -1 ) ) {
									int timerRemain = tileInfo.TimerRemain;
									tile.SetTimerRemain( timerRemain );
								}
							} else if( tile != null && form == Def.TILE_FORM.SECRET ) {
								TileInfo tileInfo = ( mGame.mCurrentStage.GetTileInfo( x, y ) as TileInfo );
								if( ( tileInfo != null ) && ( tileInfo.TileAttribute_SECRET_CANDY == true ) ) {
									Def.SECRET_CANDY_KIND kindSecret = tileInfo.SecretCandyKind;

									tile.SetSecretKind( kindSecret );
								}
							} else if( tile != null && form == Def.TILE_FORM.ADDMOVE ) {
								TileInfo tileInfo = ( mGame.mCurrentStage.GetTileInfo( x, y ) as TileInfo );

								if( ( tileInfo != null ) && ( tileInfo.AddMoveNum != -1 ) ) {
									int addMoveNum = tileInfo.AddMoveNum;
									tile.SetAddMoveNum( addMoveNum );
								}
							}
							break;
						}
					}
					break;
				} case Def.TILE_KIND.SPECIAL: {
					tile = CreateTile( mRoot, kind, form, new IntVector2( x, y ) );
					break;
				} case Def.TILE_KIND.INGREDIENT0:
				case Def.TILE_KIND.INGREDIENT1:
				case Def.TILE_KIND.INGREDIENT2:
				case Def.TILE_KIND.INGREDIENT3: {
					//材料
					tile = CreateTile( mRoot, kind, Def.TILE_FORM.NORMAL, new IntVector2( x, y ) );
					// Each preset ingredient passes -1 for its kind to AddSpawnCount.
					AddSpawnCount( kind, -1, true );
					break;
				} case Def.TILE_KIND.PRESENTBOX0:
				case Def.TILE_KIND.PRESENTBOX1:
				case Def.TILE_KIND.PRESENTBOX2: {
					tile = CreateTile( mRoot, kind, Def.TILE_FORM.NORMAL, new IntVector2( x, y ) );
					// Any present box in the layout resets mPresentGenerateCountDown to 0, however
					// many boxes there are.
					mPresentGenerateCountDown = 0;
					break;
				} case Def.TILE_KIND.PAIR0_L:
				case Def.TILE_KIND.PAIR0_R: {
					// ペア
					tile = CreateTile( mRoot, kind, Def.TILE_FORM.NORMAL, new IntVector2( x, y ) );
					break;
				} case Def.TILE_KIND.FCOOKIE_1:
				case Def.TILE_KIND.FCOOKIE_2:
				case Def.TILE_KIND.FCOOKIE_3:
				case Def.TILE_KIND.CHOCOCHIPCOCKIE_BROWN:
				case Def.TILE_KIND.CHOCOCHIPCOOKIE_COPPER:
				case Def.TILE_KIND.CHOCOCHIPCOOKIE_SILVER:
				case Def.TILE_KIND.CHOCOCHIPCOOKIE_GOLD:
				case Def.TILE_KIND.PEARL_OYSTER1:
				case Def.TILE_KIND.PEARL_OYSTER2: {
					//クッキー
					Def.TILE_KIND kindTmp = kind;
					tile = CreateTile( mRoot, kindTmp, Def.TILE_FORM.NORMAL, new IntVector2( x, y ) );
					break;
				} case Def.TILE_KIND.POP_CORN_NORMAL:
				case Def.TILE_KIND.POP_CORN_GROW1:
				case Def.TILE_KIND.POP_CORN_GROW2:
				case Def.TILE_KIND.SMALL_POP_CORN_NORMAL:
				case Def.TILE_KIND.SMALL_POP_CORN_GROW1:
				case Def.TILE_KIND.SODA_0:
				case Def.TILE_KIND.SODA_1:
				case Def.TILE_KIND.SODA_2: {
					Def.TILE_KIND kindTmp = kind;
					tile = CreateTile( mRoot, kindTmp, Def.TILE_FORM.NORMAL, new IntVector2( x, y ) );
					break;
				} case Def.TILE_KIND.LEMONADE_INGREDIENT0: {
					Def.TILE_KIND kindTmp = kind;
					tile = CreateTile( mRoot, kindTmp, Def.TILE_FORM.NORMAL, new IntVector2( x, y ) );
					break;
				} case Def.TILE_KIND.MARSHMALLOW: {
					Def.TILE_KIND kindTmp = kind;
					tile = CreateTile( mRoot, kindTmp, Def.TILE_FORM.NORMAL, new IntVector2( x, y ) );
					break;
				} case Def.TILE_KIND.SILK_HAT: {
					Def.TILE_KIND kindTmp = kind;
					tile = CreateTile( mRoot, kindTmp, Def.TILE_FORM.NORMAL, new IntVector2( x, y ) );
					break;
				} case Def.TILE_KIND.MARSHMALLOW2: {
					Def.TILE_KIND kindTmp = kind;
					tile = CreateTile( mRoot, kindTmp, Def.TILE_FORM.NORMAL, new IntVector2( x, y ) );
					break;
				} case Def.TILE_KIND.THROUGH:
				  case Def.TILE_KIND.WALL:
				  case Def.TILE_KIND.SPAWN:
				  case Def.TILE_KIND.EXIT:
				  case Def.TILE_KIND.SPAWN_PAIR_R:
				  case Def.TILE_KIND.PAIR0:
				  case Def.TILE_KIND.SPAWN_PAIR_L:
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
				  case Def.TILE_KIND.SPAWN_SPECIAL: {
					// 何もすることがない
					break;
				}
			}

			// Only a tile that was actually created is put into the grid.
			if( tile != null ) {
				PlaceCandy( new IntVector2( x, y ), tile );
			}
		};
		// Random-fill handler. It leaves occupied cells alone and skips cells whose attribute tile
		// is BLANK. It fills only background cells whose attribute from GetAttribute with -1 is
		// null or isThrough.
		creator.HandleCreateTile = ( int x, int y, Def.TILE_KIND kind, Def.TILE_FORM form ) => {
			PuzzleTile cndy = GetCandy( x, y );

			if( cndy != null ) {
				return;
			}

			IAttributeTile inTile = mGame.mCurrentStage.GetAttributeTile( x, y );

			//空なら置かない
			if( inTile != null && inTile.Kind == Def.TILE_KIND.BLANK ) {
				return;
			}

			//背景のみにしかキャンディを配置してはいけない位置状態に
			bool hasBg = GetBackground( new IntVector2( x, y ) );
			PuzzleAttribute attr = GetAttribute( x, y, -1 );

			if( hasBg ) {
				if( ( attr == null ) || ( ( attr != null ) && ( attr.isThrough ) ) ) {
					cndy = null;
					int tryCnt = 0;

					// The handler retries random kinds until the placed candy forms no horizontal
					// or vertical run of 3. The first try creates a tile, and later tries
					// reinitialise that same tile instead of allocating. tryCnt rises after each
					// rejection and is checked before the run test. So once 101 rejections have
					// happened, the 102nd candy stays even if it matches, and mShuffleRequest is
					// set so the later shuffle loops can break the match.
					for( ; ; ) {
						Def.TILE_KIND kindRand = RandomCandy();

						if( cndy == null ) {
							cndy = CreateTile( mRoot, kindRand, Def.TILE_FORM.NORMAL, new IntVector2( x, y ) );
						} else {
							cndy.Init( kindRand, Def.TILE_FORM.NORMAL, -1 );
						}

						PlaceCandy( new IntVector2( x, y ), cndy );

						if( tryCnt > 100 ) {
							mShuffleRequest = true;
							break;
						}

						int numH = GetCandyNumH( x, y );
						int numV = GetCandyNumV( x, y );

						if( ( numH < 3 ) && ( numV < 3 ) ) {
							break;
						}

						// A rejected candy is taken off the grid before the next try so the run
						// count is measured afresh.
						RemoveCandy( new IntVector2( x, y ) );

						tryCnt++;
					}

				}
			}
		};

		// Post-creation handler. For a colour cell with a random form, the candy now there
		// (normally the random fill) is removed, destroyed and recreated in the same colour with
		// TIMER, SECRET, ADDMOVE, COLORSUGAR or COTTONCANDY form. Timer, secret and add-move
		// values come from TileInfo as in the preset handler. Other forms of colour kinds are left
		// as they are.
		creator.HandleAfterCreatedTile = ( int x, int y, Def.TILE_KIND kind, Def.TILE_FORM form ) => {
			PuzzleTile cndy = GetCandy( x, y );

			switch( kind ) {
				case Def.TILE_KIND.COLOR0:
				case Def.TILE_KIND.COLOR1:
				case Def.TILE_KIND.COLOR2:
				case Def.TILE_KIND.COLOR3:
				case Def.TILE_KIND.COLOR4:
				case Def.TILE_KIND.COLOR5:
				case Def.TILE_KIND.COLOR6: {
					switch( form ) {
						case Def.TILE_FORM.RANDOMTIMER: {
							if( cndy != null ) {
								Def.TILE_KIND kindTmp = cndy.getKind();
								RemoveCandy( cndy );
								DestroyTile( cndy );
								cndy = CreateTile( mRoot, kindTmp, Def.TILE_FORM.TIMER, new IntVector2( x, y ) );

								TileInfo tileInfo = ( mGame.mCurrentStage.GetTileInfo( x, y ) as TileInfo );
								if( ( tileInfo != null ) && ( tileInfo.TimerRemain != -1 ) ) {
									int timerRemain = tileInfo.TimerRemain;
									cndy.SetTimerRemain( timerRemain );
								}

								PlaceCandy( new IntVector2( x, y ), cndy );
							}
							break;
						} case Def.TILE_FORM.RANDOMSECRET: {
							if( cndy != null ) {
								Def.TILE_KIND kindTmp = cndy.getKind();
								RemoveCandy( cndy );
								DestroyTile( cndy );
								cndy = CreateTile( mRoot, kindTmp, Def.TILE_FORM.SECRET, new IntVector2( x, y ) );

								TileInfo tileInfo = ( mGame.mCurrentStage.GetTileInfo( x, y ) as TileInfo );
								if( ( tileInfo != null ) && ( tileInfo.TileAttribute_SECRET_CANDY == true ) ) {
									cndy.SetSecretKind( tileInfo.SecretCandyKind );
								}

								PlaceCandy( new IntVector2( x, y ), cndy );
							}
							break;
						} case Def.TILE_FORM.RANDOMADDMOVE: {
							if( cndy != null ) {
								Def.TILE_KIND kindTmp = cndy.getKind();
								RemoveCandy( cndy );
								DestroyTile( cndy );
								cndy = CreateTile( mRoot, kindTmp, Def.TILE_FORM.ADDMOVE, new IntVector2( x, y ) );

								TileInfo tileInfo = ( mGame.mCurrentStage.GetTileInfo( x, y ) as TileInfo );

								if( ( tileInfo != null ) && ( tileInfo.AddMoveNum != -1 ) ) {
									cndy.SetAddMoveNum( tileInfo.AddMoveNum );
								}

								PlaceCandy( new IntVector2( x, y ), cndy );
							}
							break;
						} case Def.TILE_FORM.RANDOMCOLORSUGAR: {
							if( cndy != null ) {
								Def.TILE_KIND kindTmp = cndy.getKind();
								RemoveCandy( cndy );
								DestroyTile( cndy );
								cndy = CreateTile( mRoot, kindTmp, Def.TILE_FORM.COLORSUGAR, new IntVector2( x, y ) );

								PlaceCandy( new IntVector2( x, y ), cndy );
							}
							break;
						} case Def.TILE_FORM.RANDOMCOTTONCANDY: {
							if( cndy != null ) {
								Def.TILE_KIND kindTmp = cndy.getKind();
								RemoveCandy( cndy );
								DestroyTile( cndy );
								cndy = CreateTile( mRoot, kindTmp, Def.TILE_FORM.COTTONCANDY, new IntVector2( x, y ) );

								PlaceCandy( new IntVector2( x, y ), cndy );
							}
							break;
						}
					}

					break;
				} case Def.TILE_KIND.BUTTERFLYFLOWER:
				  case Def.TILE_KIND.NONBUTTERFLYFLOWER: {
					// Flower cells are appended to the butterfly's FlowerList only when mButterfly
					// exists.
					if( mButterfly != null ) {
						mButterfly.FlowerList.Add( ( cndy as PuzzleAttribute ) );
					}
					break;
				}
			}
		};

		// Every generation ratio is set to 20 before Execute. This overwrites any values the
		// difficulty code below wrote into the shared Def array on an earlier call.
		const int PLUS_NUM = 20;
		for( int i = 0; i < Def.CANDY_GENERATE_RATIO.Length; i++ ) {
			Def.CANDY_GENERATE_RATIO[ i ] = PLUS_NUM;
		}

		// Execute drives the handlers above. The fields they fill (grids, spawn lists,
		// mShuffleRequest) are read by everything that follows.
		creator.Execute();

		CreateGimmicks();

		//エキストラステージのうち、RESCUE ANIMALはタイルが1つしかないのでそれを取得
		if( mWinCondition == Def.STAGE_WIN_CONDITION.EXTRA_STAR ) {
			PuzzleTile[] starTile = null;
			if( mGame.mExtraStageTutorialMode ) {
				starTile = GetExtraStarCreateTileInTutorial();
			} else {
				starTile = GetExtraStarCreateTile( 1 );
			}
			PuzzleTile tile = starTile[ 0 ];
			IntVector2 pos = tile.getTilePos();
			RemoveCandy( tile );
			DestroyTile( tile );
			tile = CreateTile( mRoot, Def.TILE_KIND.EXTRA_STAR, Def.TILE_FORM.NORMAL, new IntVector2( pos.x, pos.y ) );
			PlaceCandy( new IntVector2( pos.x, pos.y ), tile );
		}

		// Warp linking and warp particles run only after the whole field exists.
		LinkWarpInOut();
		BirthWarpInParticle();
		BirthWarpOutParticle();

		SpownPointNum = 0;
		if( mSpawnPoints != null ) {
			SpownPointNum = mSpawnPoints.Count;
		}



		// COLOR_MODIFY_POSI applies only with more than 4 candy kinds. Any pending shuffle is
		// settled first (up to 100 tries) so the colour counts below come from the final layout.
		if ( mDifficultyMode == DIFFICULTY_MODE.COLOR_MODIFY_POSI ) {
			if ( mCandyKindNum > 4 ) {
				UpdateAppealList();
				if ( mShuffleRequest ) {
					int try_cnt = 0;
					float _score_out;
					while ( mShuffleRequest && try_cnt < 100 ){
						Shuffle( true, out _score_out );
						UpdateAppealList();
						++ try_cnt;
					}
				}

				// For EATEN and HUNGRY_WOODSTOCK, the candidates are useCandyList minus every
				// colour whose stage ColorN count is above 0. One candidate is chosen at random,
				// its ratio becomes mDifficultyModeParamArray[0] and its kind goes into
				// mDifficultyModeIntWork0. If no candidate is left, nothing changes.
				if ( mWinCondition == Def.STAGE_WIN_CONDITION.EATEN
				  || mWinCondition == Def.STAGE_WIN_CONDITION.HUNGRY_WOODSTOCK ) {
					int param = ( int )mDifficultyModeParamArray[0];
					List<Def.TILE_KIND> check_list = new List<Def.TILE_KIND>( useCandyList );
					if ( mGame.mCurrentStage.Color0 > 0 ) {
						check_list.Remove( Def.TILE_KIND.COLOR0 );
					}
					if ( mGame.mCurrentStage.Color1 > 0 ) {
						check_list.Remove( Def.TILE_KIND.COLOR1 );
					}
					if ( mGame.mCurrentStage.Color2 > 0 ) {
						check_list.Remove( Def.TILE_KIND.COLOR2 );
					}
					if ( mGame.mCurrentStage.Color3 > 0 ) {
						check_list.Remove( Def.TILE_KIND.COLOR3 );
					}
					if ( mGame.mCurrentStage.Color4 > 0 ) {
						check_list.Remove( Def.TILE_KIND.COLOR4 );
					}
					if ( mGame.mCurrentStage.Color5 > 0 ) {
						check_list.Remove( Def.TILE_KIND.COLOR5 );
					}
					if ( mGame.mCurrentStage.Color6 > 0 ) {
						check_list.Remove( Def.TILE_KIND.COLOR6 );
					}

					if ( check_list.Count > 0 ) {
						mDifficultyModeIntWork0 = ( int )check_list[ UnityEngine.Random.Range( 0, check_list.Count ) ];
						Def.CANDY_GENERATE_RATIO[ mDifficultyModeIntWork0 ] = param;
					}
				} else {
					// Otherwise, colour candies on the board are counted per kind. The kind with
					// the lowest count gets ratio param0 and goes into IntWork0, and the
					// next-lowest gets param1 and goes into IntWork1.
					int param0 = ( int )mDifficultyModeParamArray[ 1 ];
					int param1 = ( int )mDifficultyModeParamArray[ 2 ];
					Dictionary<Def.TILE_KIND, float> tmpcolorList = new Dictionary<Def.TILE_KIND, float>();
					for ( int i = 0; i < useCandyList.Count; ++ i ) {
						tmpcolorList.Add( useCandyList[ i ], 0f );
					}

					for ( int y = 0; y < mFieldSize.y; ++y ) {
						for ( int x = 0; x < mFieldSize.x; ++x ) {
							if ( mCandy[ y, x ] != null ) {
								if ( mCandy[ y, x ].isColor ) {
									tmpcolorList[ mCandy[ y, x ].getKind() ] ++;
								}
							}
						}
					}

					// The jitter is below 0.1 while counts differ by whole numbers, so it only
					// breaks ties. For example, with counts C0=12, C1=9, C2=9, C3=15, the jitter
					// decides which of C1 and C2 takes param0, and the other takes param1.
					var ordered = from selector in tmpcolorList orderby selector.Value + UnityEngine.Random.Range( 0f, 0.1f ) select selector;

					int work = 0;
					foreach ( var base_selecter in ordered ) {
						if ( work == 0 ) {
							Def.CANDY_GENERATE_RATIO[ ( int )base_selecter.Key ] = param0;
							mDifficultyModeIntWork0 = ( int )base_selecter.Key;
						} else if ( work == 1 ) {
							Def.CANDY_GENERATE_RATIO[ ( int )base_selecter.Key ] = param1;
							mDifficultyModeIntWork1 = ( int )base_selecter.Key;
							break;
						}
						++ work;
					}
				}

			}
		} else if ( mDifficultyMode == DIFFICULTY_MODE.COLOR_MODIFY_LESS ) {
			bool is_change = false;
			mDifficultyModeIntWork1 = -1;
			mDifficultyModeIntWork2 = -1;

			if ( mCandyKindNum > 4 ) {
				if ( mWinCondition == Def.STAGE_WIN_CONDITION.EATEN ) {
					int param = ( int )mDifficultyModeParamArray[0];
					List<Def.TILE_KIND> check_list = new List<Def.TILE_KIND>( useCandyList );
					if ( mGame.mCurrentStage.Color0 > 0 ) {
						check_list.Remove( Def.TILE_KIND.COLOR0 );
					}
					if ( mGame.mCurrentStage.Color1 > 0 ) {
						check_list.Remove( Def.TILE_KIND.COLOR1 );
					}
					if ( mGame.mCurrentStage.Color2 > 0 ) {
						check_list.Remove( Def.TILE_KIND.COLOR2 );
					}
					if ( mGame.mCurrentStage.Color3 > 0 ) {
						check_list.Remove( Def.TILE_KIND.COLOR3 );
					}
					if ( mGame.mCurrentStage.Color4 > 0 ) {
						check_list.Remove( Def.TILE_KIND.COLOR4 );
					}
					if ( mGame.mCurrentStage.Color5 > 0 ) {
						check_list.Remove( Def.TILE_KIND.COLOR5 );
					}
					if ( mGame.mCurrentStage.Color6 > 0 ) {
						check_list.Remove( Def.TILE_KIND.COLOR6 );
					}
					if ( check_list.Count > 0 ) {
						mDifficultyModeIntWork0 = ( int )check_list[ UnityEngine.Random.Range( 0, check_list.Count ) ];
						Def.CANDY_GENERATE_RATIO[ mDifficultyModeIntWork0 ] = param;
						mDifficultyModeWork0 = param;
						is_change = true;
					}
				} else {
					int param = ( int )mDifficultyModeParamArray[ 0 ];
					Dictionary<Def.TILE_KIND, int> tmpcolorList = new Dictionary<Def.TILE_KIND, int>();
					for ( int i = 0; i < useCandyList.Count; ++ i ) {
						tmpcolorList.Add( useCandyList[ i ], 0 );
					}

					// 色数分一致カウントを見る
					for ( int y = 0; y < mFieldSize.y; ++y ) {
						for ( int x = 0; x < mFieldSize.x; ++x ) {
							if ( mCandy[ y, x ] != null ) {
								if ( mCandy[ y, x ].isColor ) {
									tmpcolorList[ mCandy[ y, x ].getKind() ] ++;
								}
							}
						}
					}

					// The loop runs mCandyKindNum - 4 times, but only its first pass writes the
					// ratio and work fields. Within a pass, >= lets a later equal count replace
					// the current pick, and each kind picked along the way is set to 9999.
					// Example: counts 5, 3, 7, 2 pick index 1 and then index 3, so the kind with
					// count 2 gets param.
					for ( int i = 0, num = mCandyKindNum - 4; i < num; ++ i ) {
						Def.TILE_KIND hitKind = useCandyList[ 0 ];
						int hitCnt = tmpcolorList[ useCandyList[ 0 ] ];

						for ( int work = 1;  work < useCandyList.Count; ++ work ){
							if ( hitCnt >= tmpcolorList[ useCandyList[ work ] ] ) {
									hitKind = useCandyList[ work ];
									hitCnt = tmpcolorList[ useCandyList[ work ] ];
									// 一番カウントの小さい色を取るため
									tmpcolorList[ useCandyList[ work ] ] = 9999;
							}
						}

						if ( i == 0 ) {
							Def.CANDY_GENERATE_RATIO[ ( int )hitKind ] = param;
							mDifficultyModeWork0 = param;
							mDifficultyModeIntWork0 = ( int )hitKind;
							is_change = true;
						}
					}
				}

				// 再配置
				if ( is_change ) {
					mShuffleRequest = true;
					int try_cnt = 0;
					float tmp_score;
					while ( mShuffleRequest && try_cnt < 100 ) {
						Shuffle( true, out tmp_score );
						UpdateAppealList();
						try_cnt ++;
					}
				}
			}
		}

		// When no shuffle is pending, the appeal list is refreshed once here. Otherwise the
		// shuffle loops below refresh it after each shuffle.
		if (mShuffleRequest == false) {
			UpdateAppealList();
		}

		//自動プレイスコア判定処理 行わない
		if( !SingletonMonoBehaviour<GameMain>.Instance.mAutoBalanceInitStageEnable ) {
			int try_cnt = 0;
			float tmp_score;

			//ループ
			while( mShuffleRequest && try_cnt < 100 ) {
				Shuffle( true, out tmp_score );
				UpdateAppealList();
				try_cnt++;
			}
		}
		//自動プレイスコア判定処理 を行う
		else {
			// With auto-balance on, each layout is scored as the auto-play score sum divided by
			// the movable-pattern count. That count is taken once, before any shuffle, so every
			// later score uses the same divisor.
			int process_cnt = 0;
			float tmp_score;
			float score = 0.0f;
			float sum_score = 0.0f;
			float min_score = float.MaxValue;
			float max_score = float.MinValue;
			List<SafeTileInfo> max_score_safe_tile_info = null;

			//とりあえず一旦自動プレイを行ってスコアを取る
			int score_num = GetMovablePtnNum();
			UpdateAutoPlayList(false);
			score = SumAutoPlayScore() / ( float )score_num;

			sum_score += score;


			//スコアが閾値よりも低ければシャッフルを促す
			if( score < SingletonMonoBehaviour<GameMain>.Instance.mAutoBalanceInitStageScoreThr ) {
				mShuffleRequest = true;
			}


			min_score = score;
			max_score = score;
			max_score_safe_tile_info = GetTileSnapShot( true );


			//ループ
			while( mShuffleRequest &&
				   process_cnt < SingletonMonoBehaviour<GameMain>.Instance.mAutoBalanceInitStageMaxShuffleCnt )
			{

				//シャッフルできたら再度自動プレイを行ってスコアを取る
				bool isShuffled = Shuffle( true, out tmp_score );
				if( isShuffled ) {
					UpdateAppealList();

					//もう一度 自動プレイを実行
					UpdateAutoPlayList( false );
					score = SumAutoPlayScore() / ( float )score_num;

					//最小スコアを取得しておく
					if( min_score > score ) {
						min_score = score;
					}

					//最大スコアを取得しておく
					if( max_score < score ) {
						max_score = score;
						max_score_safe_tile_info = GetTileSnapShot( true );
					}

					sum_score += score;


					//スコアが閾値よりも低ければシャッフルを促す
					if( score < SingletonMonoBehaviour<GameMain>.Instance.mAutoBalanceInitStageScoreThr ) {
						mShuffleRequest = true;
					}


				}
				else {
					mShuffleRequest = true;
				}

				process_cnt++;
			}


			// Only when the try limit is reached is the best snapshot restored, even if its score
			// is still below the threshold. The displayed score is then recomputed from it.
			if( process_cnt >= SingletonMonoBehaviour<GameMain>.Instance.mAutoBalanceInitStageMaxShuffleCnt ) {
				if( max_score_safe_tile_info != null ) {
					SetTileSnapShot( max_score_safe_tile_info, true, out tmp_score );

					//画面上に表示されている初手スコアを 最大スコアに再設定しておく
					UpdateAutoPlayList( false );
					score = SumAutoPlayScore() / ( float )score_num;
				}
				else {
					JALTAROLog.E( "何回シャッフルしてもスコアが付きません。" +
							  "配置がおかしいと思われます。" );
				}
			}


		}

		// One reserved-fill list is created per spawn point, matching mSpawnPoints by index.
		mReservedFillCandy = new List<Def.TILE_KIND>[ mSpawnPoints.Count ];
		for( int i = 0; i < mSpawnPoints.Count; i++ ) {
			mReservedFillCandy[ i ] = new List<Def.TILE_KIND>();
		}
		
		mSpawnRawCount = 0;
		mSpawnPointLeftLimitPos = -1;
		mSpawnPointRightLimitPos = -1;
		var spawnX = new List<int>();
		// 99 is the starting value for the leftmost-x search, and -1 for the rightmost. With no
		// spawn points, both limit fields stay -1.
		const int kInvalidPos = 99;
		int spawnPointLeftLimitTemp = kInvalidPos;
		int spawnPointRightLimitTemp = -1;
		for( int i = 0; i < mSpawnPoints.Count; i++ ) {
			//スポーンポインタの横リミットを取得
			if( spawnPointLeftLimitTemp > mSpawnPoints[ i ].x ) {
				spawnPointLeftLimitTemp = mSpawnPoints[ i ].x;
				mSpawnPointLeftLimitPos = spawnPointLeftLimitTemp;
			}

			if( spawnPointRightLimitTemp < mSpawnPoints[ i ].x ) {
				spawnPointRightLimitTemp = mSpawnPoints[ i ].x;
				mSpawnPointRightLimitPos = spawnPointRightLimitTemp;
			}

			
			// mSpawnRawCount counts distinct spawn columns. For example, spawn points at x = 2, 2,
			// 5 give left 2, right 5 and a count of 2.
			if( spawnX.Contains( mSpawnPoints[ i ].x ) == false ) {
				spawnX.Add( mSpawnPoints[ i ].x );
			}
		}

		mSpawnRawCount = spawnX.Count;

		// The level's reserved candy rows are copied in order: row i goes to spawn point i, and
		// each entry is cast to TILE_KIND.
		var reservedCandy = GetReservedFillCandy( mLevelNumber );
		if( reservedCandy != null ) {
			for( int i = 0; i < reservedCandy.Length; i++ ) {
				var rc = reservedCandy[ i ];
				for( int j = 0, num = rc.Length; j < num; j++ ) {
					mReservedFillCandy[ i ].Add( ( Def.TILE_KIND )rc[ j ] );
				}
			}
		}

		// Input stays disabled once the field is built. Multiplayer plays a fixed track at volume
		// 0.7.
		SetInputEnable( false );
		if( _multiplay ) {
			mGame.Sound.PlayMusic( "Sound/bgmMultiplayGame.mp3", 0, true, true );
			mGame.Sound.SetMusicVolume( 0.7f );
		}
		else {
			// A companion bgmPath of "NONE" falls back to the default puzzle track. Any other
			// value gets ".mp3" appended and plays at volume 1.0.
			if ( mGame.mCompanionData[ mGame.mCompanionIndex ].bgmPath != "NONE" ) {
				mGame.Sound.PlayMusic( mGame.mCompanionData[ mGame.mCompanionIndex ].bgmPath + ".mp3", 0, true, true );
			}
			else {
				mGame.Sound.PlayMusic( "Sound/puzzle00.mp3", 0, true, true );
			}
			mGame.Sound.SetMusicVolume( 1.0f );
		}

		// Any background renderer from an earlier call is destroyed before the new one is built
		// from mBackgroundInfos.
		if( mPuzzleBackGrounds != null ) {
			Destroy( mPuzzleBackGrounds.gameObject );
		}
		mPuzzleBackGrounds = PuzzleBackGrounds.Make( mRoot, mGame, this, SDGraphics.LoadImage( Res.IMAGE.BACKGROUND ), mBackgroundInfos, new Vector3( 0, 0, Z_BG ) );

		//マージ後はできる限りプレファブ化するので不要になるはずだけど、デバッグ描画用のを手動でAttrやPuzzleBackGroundsを作るためもしかして必要かも
		for( int i = 0, num = mBackgroundObject.GetLength( 0 ); i < num; i++ ) {
			for( int j = 0, num2 = mBackgroundObject.GetLength( 1 ); j < num2; j++ ) {
				if( mBackgroundObject[ i, j ] != null ) {
					SDGraphics.SafeDestroy( mBackgroundObject[ i, j ].gameObject );
				}
			}
		}
		mBackgroundObject = null;
	}
}
