/*
 * Holds the state, settings and shared data of a match-three style puzzle session, as one part of
 * a partial MonoBehaviour class. It defines depth constants for layering board objects and many
 * fields that other parts of the class read and write. These include per-cell grids for tiles and
 * attributes, spawn counters, booster flags, result callbacks, object pools and a state manager.
 * Several fields start with non-default values (WAIT state, PLAY play state, finished shuffle,
 * booster 6 remaining 9999). The one method decides whether the shuffle-chance tutorial should
 * begin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using Facebook.Unity;


/// <summary>
/// ゲーム開始から終了までステートを保持し、クッキーアクションを管理するクラス
/// </summary>
public partial class PuzzleManager : MonoBehaviour
{

	/// <summary>
	/// Z_BG is the largest depth here at 12, ahead of the two 11 values (Z_FINDBUS and
	/// Z_BELTCONVEYOR). The other constants are 0 or negative, so they sort on the other side of
	/// the water plane.
	/// </summary>
	public const float Z_BG = 12f;

	/// <summary>
	/// 水の高さ
	/// </summary>
	public const float Z_WATER = 0;

	/// <summary>
	/// クッキーの通常のz位置
	/// </summary>
	public const float Z_COOKIE = -1f;

	/// <summary>
	/// リボンのdepth
	/// </summary>
	public const float Z_RIBBON = -1;
	/// <summary>
	/// Sits at -1.1, between Z_RIBBON (-1) and Z_GUN (-1.2), so the two ribbon layers and the gun
	/// keep a fixed relative order.
	/// </summary>
	public const float Z_RIBBON2 = -1.1f;

	/// <summary>
	/// ワープのdepth
	/// </summary>
	public const float Z_WARP = -2f;

	/// <summary>
	/// Changing any of these depth values changes which board pieces draw over which; compare
	/// against the neighbouring constants before editing.
	/// </summary>
	public const float Z_GUN = -1.2f;

	/// <summary>
	/// 大人クッキーのリボン、クッキーより前に。
	/// </summary>
	public const float Z_GROWNUP = -1f;

	/// <summary>
	/// バスくん
	/// </summary>
	public const float Z_FINDBUS = 11f;

	/// <summary>
	/// レモネードの奥行き
	/// </summary>
	public const float Z_LEMONADE = -2.1f;

	/// <summary>
	/// Foodファクトリーコットンキャンディ
	/// </summary>
	public const float Z_COTTONCANDY_GENE = -1f;

	/// <summary>
	/// ベルトコンベアー
	/// </summary>
	public const float Z_BELTCONVEYOR = 11f;
	/// <summary>
	/// Shares the value -2 with Z_WARP, so belt-conveyor warps render on the same depth plane as
	/// ordinary warps.
	/// </summary>
	public const float Z_BELTCONVEYORWARP = -2f;

	/// <summary>
	/// Typed with the same STATE enum used by mState and mPlayState.
	/// </summary>
	protected STATE mNextState;

	/// <summary>
	/// Compile-time constant, so any change needs a rebuild of every user of the value.
	/// </summary>
	protected const Res.SOUND_INDEX DEFAULT_BGM = Res.SOUND_INDEX.BGM_MENU;

	/// <summary>
	/// A seven-digit ceiling value (9,999,999) for the total score.
	/// </summary>
	protected const int MAX_TOTAL_SCORE = 9999999;

	public GameMain mGame;
	public GameObject mPuzzleAnchorTop;
	public GameObject mPuzzleAnchorTopLeft;
	public GameObject mPuzzleAnchorBottom;
	public GameObject mPuzzleAnchorBottomLeft;
	public GameObject mPuzzleAnchorBottomRight;
	public GameObject mRoot;
	/// <summary>
	/// Public fields on this MonoBehaviour are serialized by Unity and appear in the inspector, so
	/// values set there override the defaults written in code.
	/// </summary>
	public int mScore;
	public int mDailyScoreBonus;
	public int mTreasureScoreBonus;
	public int mCombo;
	public int mMaxCombo;
	public bool mTimerEnable;
	public bool mForceTimerStop;
	public bool mFirstMove;
	/// <summary>
	/// Integer counters rather than flags, so more than one effect of each kind can be counted at
	/// once.
	/// </summary>
	public int mCollectEffectBusy;
	public int mAttackEffectBusy;
	public int mCollectChocoChipBusy;
	public int mChocoChipCookieNum;
	public Def.STAGE_WIN_CONDITION mWinCondition;
	public Def.STAGE_LOSE_CONDITION mLoseCondition;
	public int mMoves;
	protected int mLevelNumber;
	public int mContinueCount;
	public int mTimerContinueCount;
	public bool mContinueCollectCottonCandy;
	protected bool mIsFinishedBooster7Coroutine1;
	protected bool mIsFinishedBooster7Coroutine2;
	public bool mGunFired;
	public bool mGunRotated;
	public bool mGunLocked;
	public bool mGunRequireRecharge;
	public bool mCheckPopCorn;
	public bool mCheckSilkHat;
	public bool mCheckAlarmCountDown;
	public bool mCheckFootPrintSpread;
	public bool mCheckBeforePlayOnce;
	public bool mMakedCandyFactory = false;

	//ボスキャラの敵とかのチェック用
	public bool mCheckBossAttackCountDown = false;	//カウントダウンが動いているか確認する変数
	/// <summary>
	/// Starts false, like the other boss-attack flags, so a new manager begins with no countdown
	/// and no pending attack.
	/// </summary>
	public bool mWaitBossAttack = false;	//斬りたい感を演出しているか
	protected bool mReservedBossAttack = false;
	protected bool mBossCountDown0End = false;

	public int DropDrops;
	public int SpownPointNum;
	public PuzzleBackGrounds mPuzzleBackGrounds;
	public IntVector2 mFieldSize;
	public IntRect mPlayArea;
	/// <summary>
	/// mCandy and mCandyTemp are two-dimensional per-cell grids. mAttribute adds a third index, so
	/// each cell can hold more than one attribute slot.
	/// </summary>
	public PuzzleTile[,] mCandy;
	public PuzzleTile[,] mCandyTemp;
	public IntVector2[,] mNum;
	public PuzzleAttribute[,,] mAttribute;
	public bool[,] mBackground;
	public PuzzleAttribute[,] mBackgroundObject;
	public PuzzleAttributeInfo[ , ] mBackgroundInfos;
	public ParticleSystem[,] mWarpIdlePSs;
	public ParticleSystem[,] mWarpEffectPSs;
	public int mSpawnRawCount;
	public int mSpawnPointLeftLimitPos;
	public int mSpawnPointRightLimitPos;
	/// <summary>
	/// An array of lists of tile kinds, separate from the integer table ReservedFillCandy further
	/// down.
	/// </summary>
	public List<Def.TILE_KIND>[] mReservedFillCandy;
	public float mMoveFinishCheckTimer;
	protected bool mCancelRequest;
	protected bool mInputEnable;
	protected SsSprite mAnimationEffect;
	protected float mFinishWaitTimer;
	protected float mIdleTimer;
	protected ClearBonusEffect mClearBonusEffect;
	/// <summary>
	/// Created together with the object, so it is empty rather than null before first use.
	/// </summary>
	protected List<PuzzleTile> mContinueBonusTiles = new List<PuzzleTile>();
	protected bool mShuffleRequest;
	public bool ShuffleChanceEnable {get;set;}
	/// <summary>
	/// Private backing flag. ShuffleChanceEnable above is a public auto-property, so other classes
	/// can switch it directly.
	/// </summary>
	private bool mShuffleChanceRequest;

	protected string mShuffleMessage;
	protected int mShuffleTryCount;
	protected float mShuffleWaitTime;
	/// <summary>
	/// Starts true, so a fresh manager does not look as if a shuffle is already in progress.
	/// </summary>
	protected bool mShuffleFinished = true;
	protected SsSprite mAnimationEffectSuperRainbow;
	protected bool mWaterCrushed;
	protected bool mCandyCrushed;
	protected bool mTimerTimeOver;
	protected bool mCottonCandyGameOver;
	protected float mBoosterWaitTime;
	protected BeforePlayBoosterEffect mBeforeBoosterEffect;
	protected Def.BOOSTER_KIND mUsedBooster;
	protected bool mUseTutorialBooster;
	protected PuzzleTile mTargetCandy;
	protected PuzzleTile mTargetCandy2;
	/// <summary>
	/// Keyed by booster kind. It starts empty, so code reading a kind that has not been added must
	/// check for the key first.
	/// </summary>
	protected Dictionary<Def.BOOSTER_KIND, int> mUseBoosterCount = new Dictionary<Def.BOOSTER_KIND, int>();
	protected BoosterMessageDialog mMessageDialog;
	protected UseBoosterDialog mUseBoosterDialog;
	protected TutorialMessageDialog mTutMessageDialog = null;
	protected MessageBar mMessageBar = null;
	public Def.TUTORIAL_INDEX mBoosterTutorialIndex;
	protected bool mBoosterTutorialFinished;
	protected const float TIMEUP_WAITTIME = 0.6f;
	protected const float TIMEUPEFFECT_WAITTIME = 2.5f;
	protected const float TIMER_EFFECT_Z_SCREENEFFECT = -5f;
	protected MapPageData.LEVEL_INFO mLevelInfo;
	protected int mPresentGenerateCountDown;
	protected int mAddTimeCandyGenetareCount;
	protected int mTimerGenerateCount;
	protected int mJewelGenerateCount;
	protected int mAddMoveGenerateCount;
	protected int mFCookie1GenerateCount;
	protected int mFCookie2GenerateCount;
	protected int mFCookie3GenerateCount;
	protected int mPopCornGenerateCount;
	protected int mSecretCandyGenerateCount;
	protected int mMarshmallowGenerateCount;
	protected int mMarshmallow2GenerateCount;
	protected int mSmallPopCornGenerateCount;
	protected int mChocoChipCookieGenerateCount;
	protected int mCottonCandyGenerateCount;
	protected int mCottonCandyCollectCount;
	protected int mColorSugarGenerateCount;
	protected int mSilkHatGenerateCount;
	protected int mSodaGenerateCount;
	protected bool beforePlayReTry;
	protected bool mSelectingBooster;
	protected BetterList<PuzzleTile> tempBetterList_PuzzleTile = new BetterList<PuzzleTile>();
	private List<PuzzleManager.AutoPlayScore> mAutoPlayScores = new List<PuzzleManager.AutoPlayScore>();
	/// <summary>
	/// A fixed array of three tile slots. Its elements are null until assigned.
	/// </summary>
	public PuzzleTile[] mAutoPlayTile = new PuzzleTile[3];

	/// <summary>
	/// 敵キャラの行動範囲のオブジェクト
	/// </summary>
	private BossGimmick mBossCharacter = null;

	public int mTimerSpawnCount;
	public int mTimerSpawnCountMax;
	public float mTimerFreqAdditional;
	protected int[] mTimerColorChangeArray;
	protected IntVector2 mPair0PrevSpawnPoint;
	protected IntVector2 mLemonadeIngredientSpawnPoint;
	protected IntVector2 mCottonCandyPrevSpawnPoint;
	protected EFFECT_ANIMATION_TYPE mEffectAnimationType;

	protected bool mIsUseBooster;
	protected bool mIsUseSuperRainbow;
	protected bool mUseBooster0;
	protected bool mUseBooster1;
	protected bool mUseBooster2;
	protected bool mCompUseBooster0;
	protected bool mCompUseBooster1;
	protected bool mCompUseBooster2;
	/// <summary>
	/// Starts at 9999 rather than 0, so it is high from the start until code lowers it.
	/// </summary>
	protected int mUseBooster6Remain = 9999;
	protected DateTime mDailyPreBoosterExpirationDate;
	protected bool mFreeBooster0;
	protected bool mFreeBooster1;
	protected bool mFreeBooster2;
	public DailyBooster mFreePlayBooster;
	public bool mDispFreePlayBooster;
	public bool mUseFreePlayBooster;

	// ブースターダブルチャンス
	private bool mDoubleChanceBooster0;
	private bool mDoubleChanceBooster1;
	private bool mDoubleChanceBooster2;
	private int mDoubleChanceBoosterNum0;
	private int mDoubleChanceBoosterNum1;
	private int mDoubleChanceBoosterNum2;
	// ブースター動画でチャンス
	private bool mAdMovieChanceBooster0;
	private bool mAdMovieChanceBooster1;
	private bool mAdMovieChanceBooster2;
	private int mAdMovieChanceBoosterNum0;
	private int mAdMovieChanceBoosterNum1;
	private int mAdMovieChanceBoosterNum2;

	protected bool mUseEv6LuckyBooster;
	protected UnityEngine.Vector2 mCollectTargetLemonade;
	protected UnityEngine.Vector2 mCollectTargetLemonadeIngredient;
	private bool mUseSpecialRainbow;

	protected OnTriggerCallback mWinCallback;
	protected OnTriggerCallback mClearBonusFinishedCallback;
	protected OnTriggerCallbackInt mLoseCallback;
	protected OnTriggerCallback mForceLoseCallback;
	protected OnTriggerCallback mComboCallback;
	protected OnTriggerCallback mHurryCallback;
	protected OnTriggerCallback mDontHurryCallback;
	protected OnTriggerCallback mBoosterEffectCallback;
	protected OnTriggerCallback mBoosterEffectEndCallback;
	protected OnTriggerCallback mBooster6EffectEndCallback;
	protected OnTriggerCallback mForceCloseGiveUpDialogCallback;
	protected OnTriggerCallback mBeforeBoosterFinishedCallback;
	protected OnUsePreBoosterFinishedCallbac mUsePreBoosterFinishedCallback;
	protected OnUseBoosterFinishedCallbac mUseBoosterFinishedCallback;
	protected OnCollectIngredientCallback mCollectIngredientCallback;
	protected OnCollectFindCallback mCollectFindCallback;
	protected OnCollectLemonadeCallback mCollectLemonadeCallback;
	protected OnCollectLemonadeIngredientCallback mCollectLemonadeIngredientCallback;
	protected OnJewelCrushCallback mJewelCrushCallback;
	public OnAddMoveCrushCallback mAddMoveCrushCallback;
	public Action<PuzzleTile> mChocoChipCookieCrushCallback;

	private OnTutorialArrow mTutorialArrowCallback;
	private OnTutorialArrowByPlace mTutorialArrowByPlaceCallback;
	public OnCollectBossAtackCallback mCollectBossAttackCallback;
	public Action<PuzzleTile> mCollectCottonCandyCallback;
	public Action<PuzzleTile> mPearlCrushCallback;
	
	/// <summary>
	/// Starts false for each new manager instance.
	/// </summary>
	private bool mWinDicide = false;

	public AkiraEngine.DIFFICULTY_MODE mDifficultyMode;
	/// <summary>
	/// [NonSerialized] keeps these public work values out of Unity serialization. They are not
	/// saved with the scene or prefab and are not shown in the inspector, but are reset by their
	/// field defaults.
	/// </summary>
	[NonSerialized] public float mDifficultyModeWork0;
	[NonSerialized] public int mDifficultyModeIntWork0;
	[NonSerialized] public int mDifficultyModeIntWork1;
	[NonSerialized] public int mDifficultyModeIntWork2;
	[NonSerialized] public object[] mDifficultyModeParamArray;

	public int mMakePopping;
	public int mMakeStripe;
	public int mMakeRainbow;

	/// <summary>
	/// A plain Func&lt;bool&gt;, so it stays null until a handler is assigned.
	/// </summary>
	public Func<bool> mAppearShuffleChanceEvent;
	protected OnTriggerCallback mShuffleChanceFinishedEvent;
	protected OneShotAnime_UI mScreenEffectAnimation;
	private bool mGameFinished = false;

	private ButterflyManager mButterfly;

	protected PuzzleAttribute mLemonadeGlass;

	protected int[] mSwapSpecialCount;

	public int mWinTimeMakePopping;
	public int mWinTimeMakeStripe;
	public int mWinTimeMakeRainbow;
	protected int[] mWinTimeSwapSpecialCount;

	private bool mIsSrbFadeSePlayed;

	private float mAutoPlayCheckTime = 0;

	/// <summary>
	/// Integer initialised to 0.
	/// </summary>
	protected int frameIsMoveFinishAllSub = 0;

	private System.Action mOpenMissionFunc;

	private Def.TILE_FORM tReservForm;

	/// <summary>
	/// Allocated once per manager instance, as are the other collection fields.
	/// </summary>
	private BetterList<PuzzleManager.CrushGroupItem> tCrushGroup = new BetterList<PuzzleManager.CrushGroupItem>();

	private Def.TILE_KIND tReservKind = Def.TILE_KIND.NONE;

	public Dictionary<Def.TILE_KIND, int> mSpawnCount = new Dictionary<Def.TILE_KIND, int>();

	public Dictionary<Def.TILE_KIND, int> mExitCount = new Dictionary<Def.TILE_KIND, int>();

	public Dictionary<Def.EAT_SPECIALCANDY, int> mExitSpecialCandyCount = new Dictionary<Def.EAT_SPECIALCANDY, int>();

	protected List<PuzzleManager.SwapPair> mSwapList = new List<PuzzleManager.SwapPair>();

	protected List<PuzzleManager.SwapCottonCandy> mCottonSwapList = new List<PuzzleManager.SwapCottonCandy>();

	public List<PuzzleTile> mChangeFormYellowCandyList = new List<PuzzleTile>();

	/// <summary>
	/// A HashSet, so adding the same tile twice leaves only one entry.
	/// </summary>
	protected HashSet<PuzzleTile> mCrushList = new HashSet<PuzzleTile>();

	/// <summary>
	/// The readonly modifier only stops the array reference from being replaced. Its six elements
	/// can still be written to.
	/// </summary>
	protected readonly int[] TIMER_BIG_IMAGE_LIST = new int[]
	{
		341,
		349,
		350,
		351,
		352,
		353
	};

	/// <summary>
	/// The play state defaults to PLAY, while mState below starts in WAIT; the two are tracked
	/// separately.
	/// </summary>
	protected PuzzleManager.STATE mPlayState = PuzzleManager.STATE.PLAY;

	protected List<PuzzleTile> mHilightCandyList = new List<PuzzleTile>();

	/// <summary>
	/// Separate pools for tiles and attributes, created with the manager.
	/// </summary>
	protected ObjectPool<PuzzleTile> mTilesPool = new ObjectPool<PuzzleTile>();

	protected ObjectPool<PuzzleAttribute> mAttributesPool = new ObjectPool<PuzzleAttribute>();

	/// <summary>
	/// Seven slots. Each starts as null, as with any new array of references, until an instance is
	/// stored in it.
	/// </summary>
	public OP_OneShotAnime_ER[] mOneShotAnimeERPoolArray = new OP_OneShotAnime_ER[7];

	/// <summary>
	/// Length follows the number of names in Def.BOOSTER_KIND, giving one flag per booster kind.
	/// Adding a kind to the enum grows the array without editing this line.
	/// </summary>
	protected bool[] mIsBoosterPlayAnime = new bool[Enum.GetNames(typeof(Def.BOOSTER_KIND)).Length];

	public List<PuzzleTile> mAppealTiles = new List<PuzzleTile>();

	/// <summary>
	/// Starts as an empty delegate so that raising the event works before any handler has been
	/// attached.
	/// </summary>
	public PuzzleManager.OnAttackTartgetsChangedDelegate OnAttackTargetsChanged = delegate(Vector3 orignPos, Def.TILE_KIND[] targets, Def.TILE_KIND[] oldTargets, bool immediate)
	{
	};

	protected List<FindGimmick> mFindGimmicks = new List<FindGimmick>();

	protected List<ColorSugar> mColorSugars = new List<ColorSugar>();

	protected List<YellowCandyMissile> mMakeCandies = new List<YellowCandyMissile>();

	protected List<Def.TILE_KIND> useCandyList = new List<Def.TILE_KIND>();

	/// <summary>
	/// Tiles are stored under string keys. Adding a key that already exists with Add throws, while
	/// the indexer overwrites the entry.
	/// </summary>
	public Dictionary<string, PuzzleTile> mCrushReservedCandy = new Dictionary<string, PuzzleTile>();

	public List<IntVector2> mSpawnPoints = new List<IntVector2>();

	public List<IntVector2> mSpawnPairLPoints = new List<IntVector2>();

	public List<IntVector2> mSpawnPairRPoints = new List<IntVector2>();

	public List<IntVector2> mSpawnSpecialPoints = new List<IntVector2>();

	public Dictionary<Def.TILE_FORM, int> mSpecialGenerateCount = new Dictionary<Def.TILE_FORM, int>();

	private BeltConveyor mBeltConveyor;

	/// <summary>
	/// The state manager is constructed in WAIT, so the session does not begin in PLAY until state
	/// is changed.
	/// </summary>
	public StatusManager<PuzzleManager.STATE> mState = new StatusManager<PuzzleManager.STATE>(PuzzleManager.STATE.WAIT);

	/// <summary>
	/// A jagged table of six groups, each a list of integer rows of varying length. Groups 0 to 3
	/// begin with a one-element row holding 0. Group 4 has seven rows of nine values. Group 5 is
	/// five empty rows. Because row lengths differ, any reader must use each row's own length.
	/// </summary>
	protected int[][][] ReservedFillCandy = new int[][][]
	{
		new int[][]
		{
			new int[1],
			new int[]
			{
				1
			},
			new int[]
			{
				4
			},
			new int[]
			{
				0,
				2
			},
			new int[]
			{
				3,
				0,
				4,
				2,
				0
			},
			new int[]
			{
				1,
				0
			},
			new int[]
			{
				3
			}
		},
		new int[][]
		{
			new int[1],
			new int[]
			{
				1,
				4,
				0,
				4,
				2,
				2
			},
			new int[]
			{
				1
			},
			new int[]
			{
				4,
				0,
				1,
				4,
				0,
				3,
				0,
				4,
				2,
				2
			},
			new int[]
			{
				0,
				3
			}
		},
		new int[][]
		{
			new int[1],
			new int[]
			{
				1
			},
			new int[]
			{
				2
			},
			new int[]
			{
				0,
				4,
				1,
				0,
				4
			},
			new int[]
			{
				2,
				4,
				3,
				2,
				2,
				3,
				2
			},
			new int[]
			{
				1,
				4,
				0,
				3,
				2,
				1
			},
			new int[]
			{
				3
			},
			new int[1],
			new int[]
			{
				2
			}
		},
		new int[][]
		{
			new int[1],
			new int[]
			{
				4,
				4,
				2,
				2,
				3,
				1
			},
			new int[]
			{
				1,
				2,
				4,
				0,
				1,
				3
			},
			new int[]
			{
				0,
				1,
				3,
				1,
				2,
				4
			},
			new int[]
			{
				0,
				4,
				0,
				2,
				1,
				3
			},
			new int[]
			{
				1,
				3,
				2,
				4,
				0,
				1
			},
			new int[]
			{
				0,
				1,
				4,
				0,
				0,
				1
			},
			new int[]
			{
				3,
				2,
				1,
				2,
				2,
				4
			},
			new int[]
			{
				3,
				1,
				4,
				4,
				1,
				2
			}
		},
		new int[][]
		{
			new int[]
			{
				0,
				1,
				0,
				2,
				0,
				1,
				1,
				3,
				0
			},
			new int[]
			{
				0,
				2,
				2,
				0,
				1,
				0,
				3,
				4,
				4
			},
			new int[]
			{
				1,
				0,
				23,
				1,
				0,
				2,
				2,
				1,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				3,
				2,
				1,
				4,
				0,
				2
			},
			new int[]
			{
				0,
				0,
				1,
				4,
				0,
				4,
				0,
				1,
				0
			},
			new int[]
			{
				1,
				1,
				0,
				2,
				3,
				0,
				2,
				3,
				0
			},
			new int[]
			{
				2,
				4,
				0,
				1,
				2,
				3,
				4,
				0,
				1
			}
		},
		new int[][]
		{
			new int[0],
			new int[0],
			new int[0],
			new int[0],
			new int[0]
		}
	};

	/// <summary>
	/// Returns SHUFFLECHANCE_0 only when the tutorial system reports that tutorial as started and
	/// ShuffleChanceEnable is true; every other case returns NONE. The &amp;&amp; short-circuits,
	/// so IsTutorialStart is always called first and the property is read only when that call
	/// returns true. mGame and its mTutorial must be set before this runs.
	/// </summary>
	protected Def.TUTORIAL_INDEX ShuffleChanceTutorialStartCheck()
	{
		Def.TUTORIAL_INDEX result = Def.TUTORIAL_INDEX.NONE;
		if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.SHUFFLECHANCE_0) && ShuffleChanceEnable)
		{
			return Def.TUTORIAL_INDEX.SHUFFLECHANCE_0;
		}
		// Reached whenever either condition fails, giving Def.TUTORIAL_INDEX.NONE.
		return result;
	}
}
