/*
 * Holds the nested types, enums, delegates and static lookup tables of the partial PuzzleManager,
 * along with tutorial highlighting, special-swap counters and difficulty tuning. AutoPlayScore
 * ranks candidate moves by how high on the field the tiles sit and by their special form, and
 * sorts them highest first. OnTutorialFinished either chains to the next tutorial step or calls
 * TutorialHighlightEnd to undo the dimming done by TutorialHighlight and re-enable input.
 * Special-swap counts live in six-slot arrays that only the getters create, so CountSpecialSwap
 * records nothing until GetSpecialSwap has run. SetDifficultyMode stores and, for FILL_MATCH,
 * rescales its parameters, then UpdateDifficultyMode turns them into mDifficultyModeWork0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Facebook.Unity;
using UnityEngine;

/// <summary>
/// シーンに配置して、パズル部分のゲーム処理の主体となるクラスです。
/// </summary>
public partial class PuzzleManager : MonoBehaviour 
{
	/// <summary>
	/// Used both as an index into Def.TUTORIAL_START_DATA and as a tutorial id for the player;
	/// OnTutorialFinished uses it to decide whether a skipped tutorial should reveal the free-play
	/// FORCE_SWAP booster.
	/// </summary>
	private const int FREEPLAY_BOOSTER_TUTORIAL_INDEX = 95;

	public enum STATE
	{
		WAIT,
		INIT,
		INITIALPLAY,
		
		BEFOREBOOSTERWAIT,
		BEFOREBOOSTERNOACTIVATEWAIT,

		BEFORE_ANYCHANCE,
		BEFORE_DOUBLECHANCE_WAIT,
		BEFOREPLAY,
		BEFOREPLAYWAIT,
		PLAY,
		CHAIN,
		EFFECT,
		GIMMICKCHAINFFECT,
		SHUFFLE,
		SELECT,
		BOOSTERWAIT,
		SUPER_RAINBOW_WAIT,
		MP_GETITEMWAIT,	// MultiPlay
		PAUSE,
		MP_GAMESET_CONNECTWAIT,
		MP_GAMESET_CONNECTWAIT_TIME,
		MP_GAMESET,
		WIN,
		WIN_TEXTLOADWAIT,
		LOSE,
		CONTINUEWAIT,
		WINEFFECTWAIT,
		CRUSHSPECIALCANDY,
		CLEARBONUS,
		CLEARBONUSEND,
		FINISH,
	}

	/// <summary>
	/// Each value is an index into mSwapSpecialCount and mWinTimeSwapSpecialCount; Max is 6,
	/// matching the array size the getters allocate, so a new pair also needs those sizes changed.
	/// </summary>
	public enum SwapSpecialPair
	{
		Pop_Pop         = 0,
		Pop_Stripe      = 1,
		Pop_Rainbow     = 2,
		Stripe_Stripe   = 3,
		Stripe_Rainbow  = 4,
		Rainbow_Rainbow = 5,
		Max             = 6,
	}

	public enum EFFECT_ANIMATION_TYPE
	{
		NONE = 0,
		TIMER_TIMEOUT = 1,
		COTTONCANDY_OUT = 2,
		MAX = 3,
	}

	/// <summary>
	/// Combinations of two special forms; AutoPlayScore.SpecialFormFireScore maps each to a bonus,
	/// with NORMAL worth nothing.
	/// </summary>
	private enum MEARGE_KIND
	{
		NORMAL = 0,
		WAVE_WAVE = 1,
		BOMB_BOMB = 2,
		RAINBOW_RAINBOW = 3,
		WAVE_BOMB = 4,
		BOMB_RAINBOW = 5,
		WAVE_RAINBOW = 6,
	}

	public delegate void OnAddMoveCrushCallback(PuzzleTile candy);
	public delegate void OnAttackTartgetsChangedDelegate(Vector3 orignPos, Def.TILE_KIND[] targets, Def.TILE_KIND[] oldTargets, bool immediate);
	public delegate void OnCollectBossAtackCallback(PuzzleTile candy);
	public delegate void OnCollectFindCallback(Def.TILE_KIND kind, Def.TILE_FORM form, Vector3 position, Vector2 scale, Quaternion rotate, bool isPresentBox, int imageIndex);
	public delegate void OnCollectIngredientCallback(PuzzleTile candy);
	public delegate void OnCollectLemonadeCallback(Def.TILE_KIND kind, Vector3 glassPosition);
	public delegate void OnCollectLemonadeIngredientCallback(Def.TILE_KIND kind, Vector3 glassPosition, PuzzleTile candy);
	public delegate void OnJewelCrushCallback(PuzzleTile candy);
	public delegate void OnTriggerCallback();
	public delegate void OnTriggerCallbackInt(int o);
	public delegate void OnTutorialArrow(Def.TUTORIAL_INDEX i, bool vFlip = false);
	public delegate void OnTutorialArrowByPlace(Def.TUTORIAL_ALLOW_PLACE i, bool vFlip = false);
	public delegate void OnUseBoosterFinishedCallbac(Def.BOOSTER_KIND kind, int amount, Def.USE_BOOSTER_USE_TYPE _use_type);
	public delegate void OnUsePreBoosterFinishedCallbac(Def.BOOSTER_KIND kind, int amount, Def.USE_BOOSTER_USE_TYPE use_type);

	protected class SwapPair
	{
		public PuzzleTile mTile1;
		public PuzzleTile mTile2;
		public Def.DIR mMoveDir1;
		public Def.DIR mMoveDir2;

		public SwapPair(PuzzleTile tile1, Def.DIR dir1, PuzzleTile tile2, Def.DIR dir2)
		{
			mTile1 = tile1;
			mTile2 = tile2;
			mMoveDir1 = dir1;
			mMoveDir2 = dir2;
		}
	}

	/// <summary>
	/// The three lists are parallel, so entry i of each describes the same tile; the second
	/// constructor keeps the caller's list references rather than copying them.
	/// </summary>
	protected class SwapCottonCandy
	{
		public List<PuzzleTile> mTiles;
		public List<Def.DIR> mMoveDirs;
		public List<int> mTelepoYs;

		public SwapCottonCandy()
		{
			mTiles = new List<PuzzleTile>();
			mMoveDirs = new List<Def.DIR>();
			mTelepoYs = new List<int>();
		}

		public SwapCottonCandy(List<PuzzleTile> tiles, List<Def.DIR> dirs, List<int> telepos)
		{
			mTiles = tiles;
			mMoveDirs = dirs;
			mTelepoYs = telepos;
		}
	}

	public class MatchTileInfo
	{
		public IntVector2 pos;
		public Def.DIR dir;
		public int numV;
		public int numH;

		public MatchTileInfo(IntVector2 _pos, Def.DIR _dir, int _numV, int _numH)
		{
			pos = _pos;
			dir = _dir;
			numV = _numV;
			numH = _numH;
		}
	}

	public class SafeTileInfo
	{
		public int id;
		public int x;
		public int y;
		public Def.TILE_KIND kind;
		public Def.TILE_FORM form;

		public SafeTileInfo(int _x, int _y, Def.TILE_KIND _kind, Def.TILE_FORM _form)
		{
			id = CalID(_x, _y);
			x = _x;
			y = _y;
			kind = _kind;
			form = _form;
		}

		/// <summary>
		/// Packs a cell into one int as y + x * 100, e.g. (3, 7) gives 307; ids stay distinct only
		/// while y stays in 0..99.
		/// </summary>
		public static int CalID(int _x, int _y)
		{
			return _y + _x * 100;
		}
	}

	/// <summary>
	/// Ranks a candidate move; CompareTo orders by descending score, so a sorted list starts with
	/// the best move.
	/// </summary>
	private class AutoPlayScore : IComparable<PuzzleManager.AutoPlayScore>
	{
		public int score;
		public PuzzleTile willMoveTile;
		public Def.DIR willMoveDir;
		public int willAddSPScore;

		public const int AUTOPLAYSCORE_MAKE_RAINBOW = 180;
		public const int AUTOPLAYSCORE_MAKE_BOMB = 80;
		public const int AUTOPLAYSCORE_MAKE_STRIPE_V = 130;
		public const int AUTOPLAYSCORE_MAKE_STRIPE_H = 80;
		public const int AUTOPLAYSCORE_RAINBOW = 3000;

		/// <summary>
		/// Extra weight per row height, indexed by height and clamped to the last entry (2.125) for
		/// heights of 11 or more.
		/// </summary>
		private static float[] postbl = new float[] { 0f, 0.1f, 0.225f, 0.375f, 0.55f, 0.75f, 0.975f, 1.225f, 1.5f, 1.8f, 2.125f };

		public AutoPlayScore()
		{
		}

		/// <summary>
		/// Combo bonuses, from RAINBOW_RAINBOW at 10000 down to WAVE_WAVE at 1500; any other kind,
		/// including NORMAL, scores 0.
		/// </summary>
		public static int SpecialFormFireScore(PuzzleManager.MEARGE_KIND _kind)
		{
			switch (_kind)
			{
			case PuzzleManager.MEARGE_KIND.RAINBOW_RAINBOW:
				return 10000;
			case PuzzleManager.MEARGE_KIND.BOMB_RAINBOW:
				return 7500;
			case PuzzleManager.MEARGE_KIND.WAVE_RAINBOW:
				return 5000;
			case PuzzleManager.MEARGE_KIND.WAVE_BOMB:
				return 4000;
			case PuzzleManager.MEARGE_KIND.BOMB_BOMB:
				return 2500;
			case PuzzleManager.MEARGE_KIND.WAVE_WAVE:
				return 1500;
			default:
				return 0;
			}
		}

		/// <summary>
		/// Overwrites any previous score with the sum of CalScore for the three tiles, each with
		/// its form bonus counted.
		/// </summary>
		public void CalTilesScore(PuzzleManager _pm, PuzzleTile _tile0, PuzzleTile _tile1, PuzzleTile _tile2, bool _tileforminclude = true)
		{
			score = CalScore(_pm, _tile0, true);
			score += CalScore(_pm, _tile1, true);
			score += CalScore(_pm, _tile2, true);
		}

		/// <summary>
		/// Scores one tile by its height above the field bottom plus a form bonus. Example: field
		/// height 9 and tile y 5 give height 4, posRate 0.55, and (int)4.55 = 4; a bomb then adds
		/// 40 for 44. The height must not be negative, or the table lookup throws.
		/// </summary>
		private int CalScore(PuzzleManager _pm, PuzzleTile _tile, bool _tileforminclude = true)
		{
			int result;
			float posRate = 1.0f;
			int height = _pm.mFieldSize.y - _tile.TilePos.y;
			if (postbl.Length <= height)
			{
				posRate = postbl[postbl.Length - 1];
			}
			else
			{
				posRate = postbl[height];
			}
			// The cast truncates, so posRate adds at most 2 on top of the height itself.
			result = (int)(height + posRate);

			if (_tileforminclude)
			{
				switch (_tile.Form)
				{
				case Def.TILE_FORM.NORMAL:
					break;
				case Def.TILE_FORM.BOMB:
					result += 40;
					break;
				case Def.TILE_FORM.WAVE_V:
					result += 30;
					break;
				case Def.TILE_FORM.WAVE_H:
					result += 25;
					break;
				// Any form other than NORMAL, BOMB, WAVE_V and WAVE_H earns a flat 10.
				default:
					result += 10;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// A positive result when the other score is higher puts this entry later, giving
		/// descending order. On a tie the entry with the smaller TilePos.y sorts first, which is
		/// the greater height in CalScore's terms.
		/// </summary>
		public int CompareTo(PuzzleManager.AutoPlayScore _aps)
		{
			float diff = _aps.score - score;
			if (diff == 0f)
			{
				diff = willMoveTile.TilePos.y - _aps.willMoveTile.TilePos.y;
			}
			return Math.Sign(diff);
		}
	}

	public class CrushGroupItem
	{
		public PuzzleTile tile;
		public Def.TILE_KIND kind;
		public Def.TILE_FORM form;

		public CrushGroupItem(PuzzleTile _tile, Def.TILE_KIND _kind, Def.TILE_FORM _form)
		{
			tile = _tile;
			kind = _kind;
			form = _form;
		}
	}

	/// <summary>
	/// Number of candy colours in play; SetDifficultyMode and UpdateDifficultyMode compare it
	/// against COLOR_CANDIES.Length.
	/// </summary>
	public static int mCandyKindNum = 5;

	/// <summary>
	/// Value granted for each chocolate-chip cookie grade: 1, 3, 5 and 9.
	/// </summary>
	private static readonly Dictionary<Def.TILE_KIND, int> chocoTipCookieGetTable = new Dictionary<Def.TILE_KIND, int>()
	{
		{ Def.TILE_KIND.CHOCOCHIPCOCKIE_BROWN, 1 },
		{ Def.TILE_KIND.CHOCOCHIPCOOKIE_COPPER, 3 },
		{ Def.TILE_KIND.CHOCOCHIPCOOKIE_SILVER, 5 },
		{ Def.TILE_KIND.CHOCOCHIPCOOKIE_GOLD, 9 },
	};

	protected static readonly Def.TILE_KIND[] RANDOM_INGREDIENTS = new Def.TILE_KIND[]
	{
		Def.TILE_KIND.INGREDIENT0,
		Def.TILE_KIND.INGREDIENT1,
		Def.TILE_KIND.INGREDIENT2,
	};

	protected static readonly Def.TILE_KIND[] RANDOM_PAIRS = new Def.TILE_KIND[]
	{
		Def.TILE_KIND.PAIR0_L,
	};

	protected static readonly Def.TILE_KIND[] RANDOM_CANDIES = new Def.TILE_KIND[]
	{
		Def.TILE_KIND.COLOR0,
		Def.TILE_KIND.COLOR1,
		Def.TILE_KIND.COLOR2,
		Def.TILE_KIND.COLOR3,
		Def.TILE_KIND.COLOR4,
		Def.TILE_KIND.COLOR5,
	};

	private static int uqAttrCounter = 0;
	private static int uqBGCounter = 0;
	private static int uqTileCounter = 0;

	protected static Res.SOUND_INDEX[] comboSeTbl = new Res.SOUND_INDEX[]
	{
		Res.SOUND_INDEX.SE_COMBO00,
		Res.SOUND_INDEX.SE_COMBO01,
		Res.SOUND_INDEX.SE_COMBO02,
		Res.SOUND_INDEX.SE_COMBO03,
		Res.SOUND_INDEX.SE_COMBO04,
		Res.SOUND_INDEX.SE_COMBO05,
		Res.SOUND_INDEX.SE_COMBO06,
		Res.SOUND_INDEX.SE_COMBO07,
		Res.SOUND_INDEX.SE_COMBO08,
		Res.SOUND_INDEX.SE_COMBO09,
		Res.SOUND_INDEX.SE_COMBO10,
		Res.SOUND_INDEX.SE_COMBO11,
	};

	/// <summary>
	/// The four orthogonal neighbour offsets, the two y steps first and then the two x steps.
	/// </summary>
	public static List<IntVector2> CheckJoinVecList = new List<IntVector2>()
	{
		new IntVector2(0, 1),
		new IntVector2(0, -1),
		new IntVector2(1, 0),
		new IntVector2(-1, 0),
	};

	/// <summary>
	/// Entry i matches the stage's Color{i} count; GetBooster11TutorialTarget relies on this order.
	/// </summary>
	protected static readonly Def.TILE_KIND[] COLOR_CANDIES = new Def.TILE_KIND[]
	{
		Def.TILE_KIND.COLOR0,
		Def.TILE_KIND.COLOR1,
		Def.TILE_KIND.COLOR2,
		Def.TILE_KIND.COLOR3,
		Def.TILE_KIND.COLOR4,
		Def.TILE_KIND.COLOR5,
	};

	/// <summary>
	/// Picks a random tile of the enabled colour that has the most tiles on the board. A colour
	/// counts as enabled when its stage count is above 0. On a tie the earlier colour wins, because
	/// only a strictly larger array replaces the current one. Returns null when no colour is
	/// enabled or the chosen colour has no tiles. GetColorTilesByKind must return an array, not
	/// null, since its Length is read directly.
	/// </summary>
	private PuzzleTile GetBooster11TutorialTarget()
	{
		bool[] bit_field = new bool[] { mGame.mCurrentStage.Color0 > 0, mGame.mCurrentStage.Color1 > 0, mGame.mCurrentStage.Color2 > 0, mGame.mCurrentStage.Color3 > 0, mGame.mCurrentStage.Color4 > 0, mGame.mCurrentStage.Color5 > 0, };
		int candyLength = bit_field.Length;
		// There are six flags, so COLOR_CANDIES needs at least six entries for the index at the
		// lookup below to be in range.
		if (PuzzleManager.COLOR_CANDIES.Length < candyLength)
		{
			return null;
		}

		PuzzleTile [] tiles = null;
		for (int i = 0; i < candyLength; i++)
		{
			if (bit_field[i] == false)	continue;
			PuzzleTile [] newTiles = GetColorTilesByKind(PuzzleManager.COLOR_CANDIES[i]);
			if (tiles == null || newTiles.Length > tiles.Length)
			{
				tiles = newTiles;
			}
		}
		if (tiles != null && tiles.Length > 0)
		{
			// The int overload of Random.Range excludes its upper bound, so the check on the next
			// line only guards against an out-of-range result.
			int randomIndex = UnityEngine.Random.Range(0, tiles.Length);
			if (randomIndex >= tiles.Length)	randomIndex = 0;
			return tiles[randomIndex];
		}
		return null;
	}
	
	private static readonly Def.TUTORIAL_INDEX[] tutorialIndexs = new Def.TUTORIAL_INDEX[]
	{
		Def.TUTORIAL_INDEX.SECRET_CANDY_EV_SURF_0,
		Def.TUTORIAL_INDEX.GUMMY_EV_SURF_0,
		Def.TUTORIAL_INDEX.TIMER_EV_NISHIKAWA_0,
		Def.TUTORIAL_INDEX.HUNGRY_WS_EV_SUMMERBINGO_0,
		Def.TUTORIAL_INDEX.HUGHEART_EV_CIRCUS_0,
		Def.TUTORIAL_INDEX.ROCKET_EV_CIRCUS_0,
		Def.TUTORIAL_INDEX.MARSHMALLOW_0,
		Def.TUTORIAL_INDEX.POPCORN_EV_ANNIV2_0,
		Def.TUTORIAL_INDEX.GUMMY_EV_TANTEI_0,
		Def.TUTORIAL_INDEX.GROWNUP_EV_GRAPE_0,
		Def.TUTORIAL_INDEX.TIMER_EV_PAJAMA_0,
		Def.TUTORIAL_INDEX.HUNGRY_WS_EV_PAJAMA_0,
		Def.TUTORIAL_INDEX.SECRET_CANDY_EV_HALLOWEEN16_0,
		Def.TUTORIAL_INDEX.MARSHMALLOW_EV_HALLOWEEN16_0,
		Def.TUTORIAL_INDEX.HUGHEART_EV_NINJA_0,
		Def.TUTORIAL_INDEX.SMALL_POPCORN_0,
		Def.TUTORIAL_INDEX.HUGHEART_EV_AUTUMN_0,
		Def.TUTORIAL_INDEX.LEMONADE_EV_FAIRY_0,
		Def.TUTORIAL_INDEX.GUMMY_EV_CATS_0,
		Def.TUTORIAL_INDEX.GROWNUP_EV_PLAZAXMAS_0,
		Def.TUTORIAL_INDEX.HUGHEART_EV_NEWYEAR2017_0,
		Def.TUTORIAL_INDEX.GUMMY_EV_ONSEN_0,
		Def.TUTORIAL_INDEX.LEMONADE_EV_AMIMONO_0,
		Def.TUTORIAL_INDEX.COTTONCANDY_0,
		Def.TUTORIAL_INDEX.HUGHEART_EV_VALENTINE2017_0,
		Def.TUTORIAL_INDEX.SECRET_CANDY_EV_WS_0,
		Def.TUTORIAL_INDEX.POPCORN_EV_WS_0,
		Def.TUTORIAL_INDEX.HUNGRY_WS_EV_DINOSAUR_0,
		Def.TUTORIAL_INDEX.LEMONADE_EV_WhiteDay2017_0,
		Def.TUTORIAL_INDEX.ROCKET_EV_PTC2017_SPRING_0,
		Def.TUTORIAL_INDEX.GUMMY_EV_KUNGFU_0,
		Def.TUTORIAL_INDEX.PEARL_OYSTER_0,
		Def.TUTORIAL_INDEX.GROWNUP_EV_Easter2017_0,
		Def.TUTORIAL_INDEX.ROCKET_EV_TRAIN_0,
		Def.TUTORIAL_INDEX.LEMONADE_EV_THANKS2017_0,
		Def.TUTORIAL_INDEX.HUGHEART_EV_FLUFFY_0,
		Def.TUTORIAL_INDEX.SECRET_CANDY_EV_JUNE_0,
		Def.TUTORIAL_INDEX.COLORSUGAR_0,
		Def.TUTORIAL_INDEX.SILK_HAT_0,
		Def.TUTORIAL_INDEX.MAKECANDY_0,
		Def.TUTORIAL_INDEX.MARSHMALLOW2_0,
		Def.TUTORIAL_INDEX.BELTCONVEYOR_0,
		Def.TUTORIAL_INDEX.BONECOOKIE_0,
		Def.TUTORIAL_INDEX.SODA_0,
		Def.TUTORIAL_INDEX.BUTTERFLY_0,
	};

	private static readonly Def.TUTORIAL_INDEX[] TrialTutorialIndexs = new Def.TUTORIAL_INDEX[]
	{
		Def.TUTORIAL_INDEX.FCOOKIE_EV_TRIAL_0,
		Def.TUTORIAL_INDEX.GROWNUP_EV_TRIAL_0,
		Def.TUTORIAL_INDEX.MACARON_TRIAL_0,
		Def.TUTORIAL_INDEX.JEWEL_TRIAL_0,
		Def.TUTORIAL_INDEX.WATER_EV_TRIAL2_0,
		Def.TUTORIAL_INDEX.LEMONADE_EV_TRIAL2_0,
		Def.TUTORIAL_INDEX.MARSHMALLOW_EV_TRIAL_0,
		Def.TUTORIAL_INDEX.SECRET_CANDY_EV_TRIAL2_0,
		Def.TUTORIAL_INDEX.HUNGRY_WS_EV_TRIAL_0,
		Def.TUTORIAL_INDEX.TIMER_EV_TRAIAL2_0,
		Def.TUTORIAL_INDEX.ROCKET_EV_TRIAL2_0,
		Def.TUTORIAL_INDEX.SMALL_POPCORN_EV_TRIAL_0,
		Def.TUTORIAL_INDEX.MACARON_TRIAL2_0,
		Def.TUTORIAL_INDEX.MARSHMALLOW_EV_TRIAL2_0,
		Def.TUTORIAL_INDEX.WARP_EV_TRIAL_0,
		Def.TUTORIAL_INDEX.GROWNUP_EV_TRIAL2_0,
		Def.TUTORIAL_INDEX.FCOOKIE_EV_TRIAL2_0,
		Def.TUTORIAL_INDEX.HUGHEART_EV_TRIAL2_0,
		Def.TUTORIAL_INDEX.TIMER_EV_TRAIAL3_0,
		Def.TUTORIAL_INDEX.COTTONCANDY_EV_TRIAL0_0,
		Def.TUTORIAL_INDEX.SECRET_CANDY_EV_TRIAL3_0,
		Def.TUTORIAL_INDEX.GUMMY_EV_TRIAL3_0,
		Def.TUTORIAL_INDEX.SMALL_POPCORN_EV_TRIAL2_0,
		Def.TUTORIAL_INDEX.MACARON_TRIAL3_0,
		Def.TUTORIAL_INDEX.JEWEL_TRIAL3_0,
	};

	/// <summary>
	/// Marks the tutorial complete and removes its arrows and fingers before deciding whether to
	/// continue. A skip ends the tutorial at once. Otherwise the nextIndex in
	/// Def.TUTORIAL_START_DATA either starts the follow-up step or, when it is NONE, ends the
	/// highlight. While a follow-up step runs, this method leaves input disabled.
	/// </summary>
	public void OnTutorialFinished( Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem )
	{
		mGame.mTutorial.TutorialComplete( index );
		mGame.mTutorial.DeleteTutorialArrow();
		mGame.mTutorial.DeleteTutorialAllow2();
		mGame.mTutorial.DeleteTutorialFinger();
		mGame.mTutorial.DeleteTutorialFinger2();

		if ( selectItem == TutorialMessageDialog.SELECT_ITEM.SKIP )
		{
			mGame.mTutorial.TutorialSkip( index );
			TutorialHighlightEnd();
			SetInputEnable( true );
			// The free-play booster is shown only if this level is that tutorial's stage, the
			// tutorial is complete, the stage offers FORCE_SWAP in its in-puzzle slots, and the
			// booster is enabled.
			if( 
			    mLevelNumber == Def.TUTORIAL_START_DATA[FREEPLAY_BOOSTER_TUTORIAL_INDEX].stageNumber &&
			    mGame.mPlayer.IsTutorialCompleted(FREEPLAY_BOOSTER_TUTORIAL_INDEX) == true &&
			    mGame.mCurrentStage.InPazzleBoosterSlots.Contains(Def.BOOSTER_KIND.FORCE_SWAP) &&
			    mFreePlayBooster.IsEnable(Def.BOOSTER_KIND.FORCE_SWAP) == true
			  )
			{
				mDispFreePlayBooster = true;
			}
		}
		else
		{
			if ( Def.TUTORIAL_START_DATA[( int )index].nextIndex == Def.TUTORIAL_INDEX.NONE )
			{
				TutorialHighlightEnd();
				SetInputEnable( true );
			}
			else
			{
				TutorialStart( Def.TUTORIAL_START_DATA[( int )index].nextIndex );
			}
		}
	}

	/// <summary>
	/// Dims every candy and both attribute layers (0 and 1) in each cell unless the tile is in the
	/// list, and dims every find gimmick whatever the list holds. Tiles in the list are not
	/// re-activated here, so tiles dimmed by an earlier call stay dimmed until TutorialHighlightEnd
	/// runs. The IndexOf checks make the cost proportional to field cells times list length.
	/// </summary>
	protected void TutorialHighlight(List<PuzzleTile> list)
	{
		mGame.mTutorial.mHighlightList = list;

		for (int iy = 0; iy < mFieldSize.y; iy++)
		{
			PuzzleTile tile;
			for (int ix = 0; ix < mFieldSize.x; ix++)
			{
				tile = GetCandy( ix, iy, false );
				if( tile != null && list.IndexOf(tile) == -1)
				{
					tile.SetTutorialActivate(false);
				}
				
				tile = GetAttribute( ix, iy, 0 );
				if( tile != null && list.IndexOf(tile) == -1)
				{
					tile.SetTutorialActivate(false);
				}
				
				tile = GetAttribute( ix, iy, 1 );
				if( tile != null && list.IndexOf(tile) == -1)
				{
					tile.SetTutorialActivate(false);
				}
			}
		}
		for(int i = 0; i < mFindGimmicks.Count; i++)
		{
			mFindGimmicks[i].SetHilightActivate(false);
		}
	}
	
	/// <summary>
	/// Re-activates every candy, both attribute layers and every find gimmick; mHighlightList is
	/// left as it is.
	/// </summary>
	private void TutorialHighlightEnd()
	{
		for (int iy = 0; iy < mFieldSize.y; iy++)
		{
			PuzzleTile tile;
			for (int ix = 0; ix < mFieldSize.x; ix++)
			{
				tile = GetCandy( ix, iy, false );
				if( tile != null)
				{
					tile.SetTutorialActivate(true);
				}
				
				tile = GetAttribute( ix, iy, 0 );
				if( tile != null)
				{
					tile.SetTutorialActivate(true);
				}
				
				tile = GetAttribute( ix, iy, 1 );
				if( tile != null)
				{
					tile.SetTutorialActivate(true);
				}
			}
		}
		for(int i = 0; i < mFindGimmicks.Count; i++)
		{
			mFindGimmicks[i].SetHilightActivate(true);
		}
	}

	public void CountSpecialSwap( PuzzleManager.SwapSpecialPair pair )
	{
		// Does nothing while the array has not been created by GetSpecialSwap, and ignores indices
		// out of range, including Max.
		if( ( mSwapSpecialCount == null ) || ( (int)pair >= mSwapSpecialCount.Length ) || ( (int)pair < 0 ) ) return;
		mSwapSpecialCount[(int)pair]++;
	}

	/// <summary>
	/// Creates the six counters on first call and returns the live array, so changes made by a
	/// caller change the stored counts.
	/// </summary>
	public int[] GetSpecialSwap()
	{
		if( mSwapSpecialCount == null )
		{
			mSwapSpecialCount = new int[6];
		}
		return mSwapSpecialCount;
	}

	/// <summary>
	/// Same lazy creation as GetSpecialSwap, for the counts captured at win time.
	/// </summary>
	public int[] GetWinTimeSpecialSwap()
	{
		if( mWinTimeSwapSpecialCount == null )
		{
			mWinTimeSwapSpecialCount = new int[6];
		}
		return mWinTimeSwapSpecialCount;
	}

	/// <summary>
	/// Snapshots the special-candy make counts and copies the swap counts element by element into
	/// the existing win-time array. If GetWinTimeSpecialSwap has not yet created that array, the
	/// swap counts are not copied.
	/// </summary>
	private void UpdateWinTimeMakeSpecialDrop()
	{
		mWinTimeMakePopping = mMakePopping; 
		mWinTimeMakeStripe = mMakeStripe; 
		mWinTimeMakeRainbow = mMakeRainbow; 
		if( 
		   (mWinTimeSwapSpecialCount != null) && (mSwapSpecialCount != null) &&
		   (mWinTimeSwapSpecialCount.Length == mSwapSpecialCount.Length)
		  )
		{
			for( int i = 0; i < mWinTimeSwapSpecialCount.Length; i++ )
			{
				mWinTimeSwapSpecialCount[i] = mSwapSpecialCount[i];
			}
		}
	}
	
	/// <summary>
	/// Stores paramArray by reference, and for FILL_MATCH overwrites its first two entries in
	/// place, so the caller's array changes too. Those two entries must be boxed ints, or the
	/// unboxing casts throw.
	/// </summary>
	public void SetDifficultyMode( AkiraEngine.DIFFICULTY_MODE mode, object[] paramArray )
	{
		mDifficultyMode = mode;
		mDifficultyModeParamArray = paramArray;

		if( mode == AkiraEngine.DIFFICULTY_MODE.FILL_MATCH )
		{
			// With fewer candy colours the fill-match range is scaled down
			float ratio = 1.0f;
			// With six COLOR_CANDIES, four colours or fewer give 0.2, five colours give 0.6, and
			// six give 1. Example: five colours with 10 and 30 become 6 and 18.
			if(mCandyKindNum <= COLOR_CANDIES.Length-2)
			{
				ratio = 0.2f;
			}
			else if(mCandyKindNum <= COLOR_CANDIES.Length-1)
			{
				ratio = 0.6f;
			}
			
			int start = (int)mDifficultyModeParamArray[0];
			int end = (int)mDifficultyModeParamArray[1];
			
			mDifficultyModeParamArray[0] = (int)(start * ratio);
			mDifficultyModeParamArray[1] = (int)(end * ratio);
		}

		// Recomputes the working value right away so it matches the new mode.
		UpdateDifficultyMode();
	}

	public AkiraEngine.DIFFICULTY_MODE GetDifficultyMode()
	{
		return mDifficultyMode;
	}
	
	public float GetDifficultyModeWork0()
	{
		return mDifficultyModeWork0;
	}
	
	public object[] GetDifficultyModeParamArray()
	{
		return mDifficultyModeParamArray;
	}
	
	/// <summary>
	/// FILL_MATCH interpolates between the two scaled values by mMoves over LimitMoves.
	/// COLOR_MODIFY_LESS moves one candy-generation ratio as DropDrops grows. Any other mode leaves
	/// everything unchanged.
	/// </summary>
	private void UpdateDifficultyMode()
	{
		switch( mDifficultyMode )
		{
		case AkiraEngine.DIFFICULTY_MODE.FILL_MATCH:
			if( mDifficultyModeParamArray != null && mDifficultyModeParamArray.Length >= 2 )
			{
				int start = (int)mDifficultyModeParamArray[0];
				int end = (int)mDifficultyModeParamArray[1];
				
				// When mMoves is 0 the ratio is 1, giving end; when it equals LimitMoves, the
				// result is start. Example: start 6, end 18, LimitMoves 20, mMoves 5 gives ratio
				// 0.75 and 15.
				float ratio = 1.0f - (float)mMoves / (float)mGame.mCurrentStage.LimitMoves;
				mDifficultyModeWork0 = ratio * (end - start) + start;
			}
			break;
		case AkiraEngine.DIFFICULTY_MODE.COLOR_MODIFY_LESS:
			// Applies only with more than four colours and at least five params: [1] and [2] are
			// the start and end ratios, [3] and [4] the DropDrops range.
			if(4 < mCandyKindNum && mDifficultyModeParamArray != null && mDifficultyModeParamArray.Length >= 5)
			{
				// Below params[3] nothing is written, so the ratio table keeps its current value.
				if(DropDrops >= (int)mDifficultyModeParamArray[3])
				{
					float ratio = 0;
					
					float target_start = (int)mDifficultyModeParamArray[3];
					float target_end = (int)mDifficultyModeParamArray[4];
					
					// Interpolates linearly inside the range. Example: params 100, 40, 50, 150 and
					// DropDrops 100 give ratio 0.5 and 70. When params[3] equals params[4], this
					// range is empty, so the else branch sets 1 without any division. At exactly
					// params[3] the ratio stays 0.
					if(DropDrops > target_start && DropDrops <= target_end)
					{
						ratio = ((float)DropDrops - target_start) / (target_end - target_start);
						if(ratio < 0)	ratio = 0;
						else if(ratio > 1)	ratio = 1;
					}
					else
					if(DropDrops > target_end)	ratio = 1;
					
					float start = (int)mDifficultyModeParamArray[1];
					float end = (int)mDifficultyModeParamArray[2];
					
					mDifficultyModeWork0 = (end - start) * ratio + start;
					// Writes the truncated value into the Def table at slot
					// mDifficultyModeIntWork0, so the change outlasts this call.
					Def.CANDY_GENERATE_RATIO[mDifficultyModeIntWork0] = (int)mDifficultyModeWork0;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Calls stay() on each candy in the FLOAT state inside the play area, with xMin and yMin
	/// inclusive and xMax and yMax exclusive.
	/// </summary>
	public void ReleaseSelectDrop()
	{
		for (int iy = mPlayArea.yMin; iy < mPlayArea.yMax; iy++)
		{
			for (int ix = mPlayArea.xMin; ix < mPlayArea.xMax; ix++)
			{
				IntVector2 v = new IntVector2(ix, iy);
				PuzzleTile o = GetCandy(v, false);
				if (o != null && o.mState == PuzzleTile.TILE_STATE.FLOAT)
				{
					o.stay();
				}
			}
		}
	}
}
