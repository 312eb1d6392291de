/*
 * Runs one piece on the puzzle board as a Unity component: its look, its falls, swaps and changes
 * of form, and its explosion, calling a PuzzleManager for board-wide work. UpdateP is the
 * per-frame entry point. It steps two separate state machines in order, mState for interaction,
 * crushing and form changes and mFallState for gravity, then keeps the timer digits and entry
 * effect up to date. Init and UpdateJudgementConditionFromKindForm turn the kind, form and
 * GameMain tile data into many cached flags that the rest of the class reads, so they must be
 * rerun whenever kind or form changes. A crush request arms CRUSHWAIT. When the wait ends, kind-
 * and form-specific effects play and a score effect adds points through the manager, and
 * multi-stage pieces come back through changeForm and stateChangeForm as their next stage. Awake
 * must run before Init and SetManager before Start; pooled pieces pass through ToRecycle and
 * OnRecycled, which defers Start to the next UpdateP.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Several steps are virtual (Start, Init, UpdateP, stateStay, the crush and change-form states,
/// VisibleCheck, OnEnter, changeState), so a derived piece can replace one of them while the
/// dispatch order in UpdateP stays the same.
/// </summary>
public class PuzzleTile : MonoBehaviour
{
	/// <summary>
	/// Gravity cycle run by the second switch in UpdateP. STAY polls for a free cell below every
	/// frame, FALL moves the piece until it passes its target's y coordinate, and FALLEND waits out
	/// mGatherCheckWaitTimer, runs one match check and returns to STAY.
	/// </summary>
	public enum TILE_FALL_STATE
	{
		STAY = 0,
		FALL = 1,
		FALLEND = 2,
	}

	/// <summary>
	/// Main state run by the first switch in UpdateP. UpdateP does nothing in SWAPEND, RETURNEND,
	/// GIMMICKMOVEEND and CRUSHEND, so those last until another call such as stay() or crush()
	/// changes the state. TIMEREFFECTEND turns back into STAY on the next tick. changeState refuses
	/// to "enter" the state the piece is already in.
	/// </summary>
	public enum TILE_STATE
	{
		STAY = 0,
		FLOAT = 1,
		SWAP = 2,
		SWAPEND = 3,
		RETURN = 4,
		RETURNEND = 5,
		GIMMICKMOVE = 6,
		GIMMICKMOVEEND = 7,
		CRUSHWAIT = 8,
		CRUSH = 9,
		CRUSHEND = 10,
		BOMB = 11,
		SECRET = 12,
		CHANGEFORM = 13,
		TIMEREFFECT = 14,
		TIMEREFFECTEND = 15,
	}

	//z値のオフセット
	private const float TIMER_EFFECT_Z_NUMBER = -0.1f;
	/// <summary>
	/// Depth offsets for child animations parented to this piece, kept distinct so overlapping
	/// overlays on one piece keep a fixed order; the time-up warning and the pair reach effect
	/// share the same value.
	/// </summary>
	private const float TIMER_EFFECT_Z_TIMERUPPRE = -2.1f;
	private const float TIMER_EFFECT_Z_COUNTDOWN = -2.2f;
	private const float TIMER_EFFECT_Z_TIMERUP = -3.0f;
	private const float TIMER_EFFECT_Z_PAIRREACH = -2.1f;
	private const float ADDMOVE_EFFECT_Z_NUMBER = -0.1f;

	/// <summary>
	/// Tile definition taken from GameMain.mTileData by kind index. It supplies image names and
	/// indices, animation type, tile type and through type. Init and UpdateTileDataFromKind refresh
	/// it, but setKind does not, so after a plain setKind it still describes the previous kind.
	/// </summary>
	protected TileData mData;
	protected Transform _transform;
	/// <summary>
	/// Non-null only for animated pieces: Init's animated branch fetches it and the sprite branch
	/// clears it. VisibleCheck returns at once when it is null, so static pieces are never hidden
	/// or shown by that check.
	/// </summary>
	protected MeshRenderer _meshRenderer = null;

	[NonSerialized]
	public Def.TILE_KIND mKind;
	protected Def.TILE_FORM mForm = Def.TILE_FORM.NORMAL;
	/// <summary>
	/// Board cell, not screen position. ToRecycle sets it to (-1,-1). During a fall it keeps naming
	/// the cell the piece left until the piece passes its target's y coordinate in fallStateFall.
	/// </summary>
	protected IntVector2 mTilePos = new IntVector2();
	/// <summary>
	/// Score passed to changeForm. It is shown and added by CreateScoreEffect when the change is
	/// actually applied, either at once or, for a deferred change, when stateStay calls changeForm
	/// again.
	/// </summary>
	protected int mFormChangeScore = 0;

	[NonSerialized]
	public TILE_STATE mState = TILE_STATE.STAY;
	[NonSerialized]
	public TILE_FALL_STATE mFallState = TILE_FALL_STATE.STAY;
	/// <summary>
	/// Pointer position in screen pixels at the moment the piece was picked (selectFloat);
	/// OnMouseDragP measures the drag against it.
	/// </summary>
	private Vector2 mDragOriginPos = new Vector2();
	/// <summary>
	/// Shared by swap, return, gimmick move and belt-conveyor warp: the start position, an angle in
	/// degrees that runs from 0 to 90, and the direction. The offset from the start is (1 - cos
	/// angle) pitches, so motion starts slowly and covers exactly one cell at 90.
	/// </summary>
	private Vector2 mMoveOriginPos = new Vector2();
	private float mMoveProgression = 0.0f;
	private Def.DIR mMoveDirection;

	/// <summary>
	/// Degrees per second added to mMoveProgression in GIMMICKMOVE; set by MoveByGimmick.
	/// </summary>
	protected float mGimmickMoveSpd = 0.0f;
	
	protected float mFallResistTime = 0.0f;
	/// <summary>
	/// Fall parameters set by fall, warpfall and fallStateFall: current velocity, target cell, and
	/// three reference coordinates. StartCoords is the cell the fall leg began from. TargetCoords
	/// is where the leg ends, or the warp entrance threshold. UnderCoords is the cell directly
	/// below the start, used to blend x on diagonal legs.
	/// </summary>
	protected Vector2 mFallVelocity = new Vector2();
	protected IntVector2 mFallTarget = new IntVector2();
	protected Vector2 mFallStartCoords = new Vector2();
	protected Vector2 mFallTargetCoords = new Vector2();
	protected Vector2 mFallUnderCoords = new Vector2();
	/// <summary>
	/// True while falling into a warp entrance. fallStateFall fades alpha near the threshold, and
	/// every path that clears the flag first restores alpha to 1, so a piece never stays
	/// transparent after leaving the warp leg.
	/// </summary>
	protected bool mFallTargetWarpIn = false;
	
	/// <summary>
	/// Makes stateChangeForm apply mTargetKind and mTargetForm only on its first tick after
	/// changeForm or changeColorForShuffle reset it.
	/// </summary>
	protected bool mTargetUsed = false;
	/// <summary>
	/// Kind and form that changeForm stores and stateChangeForm later applies. A NONE kind given to
	/// changeForm is replaced by the current kind, so "keep the kind" is expressed as NONE.
	/// </summary>
	protected Def.TILE_KIND mTargetKind;
	protected Def.TILE_FORM mTargetForm = Def.TILE_FORM.NORMAL;
	/// <summary>
	/// Seconds until a crush, used in two ways. In CRUSHWAIT it counts down to the explosion in
	/// stateCrushWait. In STAY, after changeForm's afterCrushTimer sets it, stateStay counts it
	/// down and asks the manager to begin the crush.
	/// </summary>
	protected float mCrushWaitTimer = 0.0f;
	/// <summary>
	/// Delay before a second-stage bomb goes off; stayBombB sets it to 2 seconds. While it is
	/// positive the piece cannot be moved or picked, shows the bomb-wait animation instead of
	/// landing or stay animations, and is not re-registered on the grid when a fall lands.
	/// </summary>
	protected float mBombWaitTimer = 0.0f;
	/// <summary>
	/// Delay before a deferred changeForm is applied. stateStay checks it before the crush and bomb
	/// timers, so those pause while it runs.
	/// </summary>
	protected float mFormChangeWaitTimer = 0.0f;
	protected float mSpecialEffectWaitTimer = 0.0f;
	/// <summary>
	/// Elapsed time of the secret reveal in stateSecret. The value 4096 marks the spin as done,
	/// after which the state waits for mAnimeWaitFinished.
	/// </summary>
	protected float mStateTimer = 0.0f;
	
	/// <summary>
	/// Set by crush; picks which explosion stateCrushWait plays. NORMAL falls through to the
	/// per-kind and per-form handling.
	/// </summary>
	protected Def.EFFECT_OVERRIDE mEffectOverride;
	/// <summary>
	/// What the piece should become after its crush, set by crush and read through
	/// GetNextForm/GetNextKind; nothing in this class applies them itself.
	/// </summary>
	protected Def.TILE_FORM mNextForm = Def.TILE_FORM.NORMAL;
	protected Def.TILE_KIND mNextKind;
	/// <summary>
	/// What a secret candy turns into when staySecretCandy runs. It is kept only while the piece is
	/// classified as a secret candy; see SetSecretKind and ClearSecretKind.
	/// </summary>
	protected Def.SECRET_CANDY_KIND mSecretKind;
	
	/// <summary>
	/// Set to Def.GATHER_CHECK_WAIT_TIMER on landing; fallStateFallEnd counts it down by
	/// Time.deltaTime and checks for three in a row only after it reaches zero.
	/// </summary>
	[NonSerialized]
	public float mGatherCheckWaitTimer = 0.0f;

	/// <summary>
	/// Blast size passed to SpecialBomb and BeginCrush. Start sets it to 1; crush overwrites it
	/// with its bombSize argument, which defaults to 0.
	/// </summary>
	protected int mBombSize = 0;
	
	/// <summary>
	/// Only one renderer is in use at a time: mAnimeSprite when the tile data's animation type is
	/// ANIMATION, mSpriteRenderer otherwise. Both are created lazily in Init and reused across
	/// recycles, and the unused one is disabled.
	/// </summary>
	protected SpriteRenderer mSpriteRenderer;
	protected PuzzleObject mAnimeSprite = null;
	
	/// <summary>
	/// Board owner. It must be set before Start, because VisibleCheck, classification of popcorn
	/// pieces, falls and crushes call into it directly.
	/// </summary>
	protected PuzzleManager mManager = null;
	protected GameMain mGame = null;
	
	/// <summary>
	/// Raised by OnRecycled; the next UpdateP runs Start once and clears it, which re-initialises a
	/// pooled piece on the frame after it is reactivated.
	/// </summary>
	[NonSerialized]
	public bool mStartCallRequest = false;

	/// <summary>
	/// True only while Start runs from UpdateP, so OnEnter can tell an entry caused by a recycle
	/// from a normal one (used for EXTRA_STAR).
	/// </summary>
	bool mStartCallRequest_Called = false;

	/// <summary>
	/// Visibility that VisibleCheck computed last time; OnEnter fires only on the change from false
	/// to true.
	/// </summary>
	protected bool mEnter = false;

	[NonSerialized]
	public  OneShotAnime mEffect  = null;			//アイテム出現時エフェクド
	[NonSerialized]
	public  OneShotAnime mJewelEffect = null;		//Jewelキャンディ出現時エフェクト
	[NonSerialized]
	public OneShotAnime mPearlEffect = null;		//Pearlキャンディ出現時エフェクト
	/// <summary>
	/// Set by the animation-finished callbacks and cleared whenever a new animation starts or a
	/// fall ends. stateCrush, stateBomb and stateChangeForm wait on it.
	/// </summary>
	[NonSerialized]
	public bool mAnimeFinished = false;
	/// <summary>
	/// Gate for the end of the secret reveal. OnUserDataKey sets it when the effect reaches its
	/// trigger key, or stateSecret sets it at once when no trigger could be attached. The
	/// dictionary holds the key-to-action map.
	/// </summary>
	bool mAnimeWaitFinished = false;
	Dictionary<string, string> mAnimeWaitTriggerDict = null;
	/// <summary>
	/// Hits queued on a popcorn or soda piece while it was busy. stateChangeForm uses one per
	/// finished form change to start another crush; reaching a final stage, or a change that does
	/// not advance the stage, resets it to 0.
	/// </summary>
	[NonSerialized]
	public int mReserveCrush = 0;
	/// <summary>
	/// GrayOutFunc stops when this is true and GrayInFunc stops when it is false, so starting a
	/// fade in one direction ends any running fade in the other.
	/// </summary>
	bool mStopGrayOutFunc = false; //グレーアウトを抑止


	/// <summary>
	/// Set by stateTimerEffect when the countdown one-shot has finished or is missing;
	/// AddTimerRemain clears it when a new countdown starts.
	/// </summary>
	[NonSerialized]
	public bool TimerAnimeFinished = false;
	/// <summary>
	/// Request flag: UpdateP creates or re-enables the time-up warning animation on its next tick
	/// and clears the flag, so callers only mark it.
	/// </summary>
	private bool mIsPlayTimerTimeUpPre = false;
	/// <summary>
	/// Count given to the last SetTimerRemain, restored by ResetTimerRemain. mTimerRemainBuf is the
	/// count currently drawn, which UpdateP moves one step per frame toward TimerRemain.
	/// </summary>
	private int mTimerRemainMax = 0;
	private int mTimerRemainBuf = 0;
	private OneShotAnime mTimerOneShotAnime = null;
	private LoopAnime mTimerCountAnime = null;
	private LoopAnime mTimerTimeUpPreAnime = null;
	private LoopAnime mTimerTimeUpAnime = null;
	/// <summary>
	/// Timer count of a TIMER piece. AddTimerRemain caps it at 99 on the way up; zero or below
	/// means time is up.
	/// </summary>
	public int TimerRemain
	{
		get; private set;
	}
	private LoopAnime mPairAppealAnime = null;
	private LoopAnime mAddMoveNumAnim = null;
	/// <summary>
	/// Extra moves shown on an ADDMOVE piece; SetAddMoveNum sets it to 0 for any other form.
	/// </summary>
	public int AddMoveNum
	{
		get; private set;
	}

	/// <summary>
	/// Cached classification flags recomputed by UpdateJudgementConditionFromKindForm from mKind,
	/// mForm and mData. Code that changes kind or form with setKind/setForm must call it afterwards
	/// or these flags keep their old values. isSecretCandyChanged, isPopCornChaged, isSilkHatChaged
	/// and isAppearSilkHat are also set elsewhere as one-shot event markers.
	/// </summary>
	[NonSerialized]
	public bool isCanMuch;
	[NonSerialized]
	public bool isWave;
	[NonSerialized]
	public bool isColor;
	[NonSerialized]
	public bool isNormalForm;
	[NonSerialized]
	public bool isIngredient;
	[NonSerialized]
	public bool isPresentBox;
	[NonSerialized]
	public bool isAttributeTile;
	[NonSerialized]
	public bool isThrough;
	[NonSerialized]
	public bool isPaper;
	[NonSerialized]
	public bool isCandyCaptor;
	[NonSerialized]
	public bool isTimer;
	[NonSerialized]
	public bool isPair;
	[NonSerialized]
	public bool isJewel;
	[NonSerialized]
	public bool isFCookie;
	[NonSerialized]
	public bool isSpecialForm;
	[NonSerialized]
	public bool isSpawnPoint;
	[NonSerialized]
	public bool isExitableTile;
	[NonSerialized]
	public bool isWarpIn;
	[NonSerialized]
	public bool isWarpOut;
	[NonSerialized]
	public bool isGunSwitch;
	[NonSerialized]
	public bool isGun;
	[NonSerialized]
	public bool isGrownUp;
	[NonSerialized]
	public bool isPopCorn;
	[NonSerialized]
	public bool isPopCornChaged;
	[NonSerialized]
	public bool isLemonadeGlass;
	[NonSerialized]
	public bool isLemonadeIngredient;
	[NonSerialized]
	public bool isExitableLemonTile;
	[NonSerialized]
	public bool isSecretCandy;
	[NonSerialized]
	public bool isSecretCandyChanged;
	[NonSerialized]
	public bool isAddMove;
	[NonSerialized]
	public bool isMarshmallow;
	[NonSerialized]
	public bool isCCC;
	[NonSerialized]
	public bool isCottonCandy;
	[NonSerialized]
	public bool isPearlOyster;
	[NonSerialized]
	public bool isPearl;
	[NonSerialized]
	public bool isSilkHat;
	[NonSerialized]
	public bool isSilkHatChaged;
	[NonSerialized]
	public bool isAppearSilkHat;
	[NonSerialized]
	public bool isCandyFactory_Finished;
	[NonSerialized]
	public bool isCandyFactory_Unfinished;
	[NonSerialized]
	public bool isMakedCandy;
	[NonSerialized]
	public bool isAttrCookie;
	[NonSerialized]
	public bool isButterflyFlower;
	[NonSerialized]
	public bool isNextButterflyExist;
	[NonSerialized]
	public bool canRainbowChange;

	/// <summary>
	/// Image indices for the digits 0 to 9, indexed by the digit, which ChangeTimerCountAnime
	/// places into the timer replace array. The alert table is used instead for single-digit counts
	/// up to 5; its entries for 6 to 9 equal the normal ones.
	/// </summary>
	private int[] numTimerStringTbl = new int[]
	{
		323,
		314,
		315,
		316,
		317,
		318,
		319,
		320,
		321,
		322
	};
	private int[] numTimerAlertStringTbl = new int[]
	{
		331,
		326,
		327,
		328,
		329,
		330,
		319,
		320,
		321,
		322
	};
	/// <summary>
	/// Digit images for the add-move counter, indexed by the digit and used by
	/// CreateAddMoveAnimeArray.
	/// </summary>
	private int[] numAddMoveStringTbl = new int[]
	{
		547,
		548,
		549,
		550,
		551,
		552,
		553,
		554,
		555,
		556
	};

	/// <summary>
	/// Points given when the piece explodes. crush overwrites it from its argument and from fixed
	/// per-form values; the explosion code passes it to CreateScoreEffect.
	/// </summary>
	[NonSerialized]
	public int mScore = 30;
	
	/// <summary>
	/// Number shared by a WARP_INn and WARP_OUTn pair, or -1 for any other kind; derived in
	/// UpdateJudgementConditionFromKindForm.
	/// </summary>
	[NonSerialized]
	public int warpIndex = -1;
	[NonSerialized]
	public IntVector2 warpTargetPos = IntVector2.NullVector;
	
	/// <summary>
	/// Idle, landing, appeal and tap animations. UpdateJudgementConditionFromKindForm resets the
	/// first two on every call and swaps them for balloon, silk hat, finished candy factory and
	/// butterfly pieces. A NONE landing animation makes fallEnd skip the landing play.
	/// </summary>
	protected Res.ANIMATION_INDEX stayAnimation = Res.ANIMATION_INDEX.DROP_NORMAL;
	protected Res.ANIMATION_INDEX LandingAnimation = Res.ANIMATION_INDEX.DROP_LANDING;
	protected Res.ANIMATION_INDEX AppealAnimation = Res.ANIMATION_INDEX.DROP_GLOW_APPEAL;
	protected Res.ANIMATION_INDEX TapAnimation = Res.ANIMATION_INDEX.DROP_GLOW_TAP;

	public Def.TILE_FORM Form
	{
		get
		{
			return mForm;
		}
	}

	public IntVector2 TilePos
	{
		get { return mTilePos; }
		set { mTilePos = value; }
	}

	/// <summary>
	/// True only while a time-up loop exists and is enabled; TimerTimeUp creates it, and
	/// ClearTimerRemain and TimerRecover destroy it.
	/// </summary>
	public bool IsTimeUpAnimeActive()
	{
		if (mTimerTimeUpAnime != null)
		{
			return mTimerTimeUpAnime.IsEnable();
		}
		return false;
	}

	/// <summary>
	/// Recomputes every cached flag from the current mKind, mForm and mData, then picks the idle
	/// and landing animations. It has one side effect: every call on a popcorn or soda kind
	/// registers the piece with the manager through AddCrushReservedCandy. Run it after any change
	/// of kind, form or tile data.
	/// </summary>
	public void UpdateJudgementConditionFromKindForm()
	{
		if (mForm == Def.TILE_FORM.WAVE_H || mForm == Def.TILE_FORM.WAVE_V)
		{
			isWave = true;
		}
		else
		{
			isWave = false;
		}

		if (mKind == Def.TILE_KIND.COLOR0 || mKind == Def.TILE_KIND.COLOR1 || mKind == Def.TILE_KIND.COLOR2 || mKind == Def.TILE_KIND.COLOR3 || mKind == Def.TILE_KIND.COLOR4 || mKind == Def.TILE_KIND.COLOR5 || mKind == Def.TILE_KIND.COLOR6)
		{
			isColor = true;
		}
		else
		{
			isColor = false;
		}

		// Made candy is a rule of MAKECANDY stages only: there COLOR3 counts as a made candy.
		// Without a manager the flag stays false.
		isMakedCandy = false;
		if (mManager != null)
		{
			if (mManager.mWinCondition == Def.STAGE_WIN_CONDITION.MAKECANDY && mKind == Def.TILE_KIND.COLOR3)
			{
				isMakedCandy = true;
			}
		}

		if (mForm == Def.TILE_FORM.NORMAL)
		{
			isNormalForm = true;
		}
		else
		{
			isNormalForm = false;
		}

		if (mKind == Def.TILE_KIND.INGREDIENT0 || mKind == Def.TILE_KIND.INGREDIENT1 || mKind == Def.TILE_KIND.INGREDIENT2 || mKind == Def.TILE_KIND.INGREDIENT3)
		{
			isIngredient = true;
		}
		else
		{
			isIngredient = false;
		}
		if (mKind == Def.TILE_KIND.PRESENTBOX0 || mKind == Def.TILE_KIND.PRESENTBOX1 || mKind == Def.TILE_KIND.PRESENTBOX2)
		{
			isPresentBox = true;
		}
		else
		{
			isPresentBox = false;
		}
		// Pieces whose tile data is of type ATTRIBUTE are board attributes rather than candies:
		// fallTargetCheck never lets them fall, and changeForm skips the candy animations for
		// them. The through, paper and cookie-attribute flags below can only be true for them.
		if (mData != null && mData.tileType == TileData.TILE_TYPE.ATTRIBUTE)
		{
			isAttributeTile = true;
		}
		else
		{
			isAttributeTile = false;
		}
		if (isAttributeTile && mData.throughType == TileData.THROUGH_TYPE.THROUGH)
		{
			isThrough = true;
		}
		else
		{
			isThrough = false;
		}
		if (isAttributeTile && (mKind == Def.TILE_KIND.BLUE_PAPER || mKind == Def.TILE_KIND.YELLOW_PAPER || mKind == Def.TILE_KIND.JELLY3))
		{
			isPaper = true;
		}
		else
		{
			isPaper = false;
		}
		if (isAttributeTile && (mKind == Def.TILE_KIND.COOKIE || mKind == Def.TILE_KIND.COOKIE2 || mKind == Def.TILE_KIND.BROKEN_COOKIE || mKind == Def.TILE_KIND.COLLECTCOOCKIE1 || mKind == Def.TILE_KIND.COLLECTCOOCKIE2 || mKind == Def.TILE_KIND.COLLECTCOOCKIE3))
		{
			isAttrCookie = true;
		}
		else
		{
			isAttrCookie = false;
		}
		if (mKind == Def.TILE_KIND.RIBBON || mKind == Def.TILE_KIND.RIBBON2)
		{
			isCandyCaptor = true;
		}
		else
		{
			isCandyCaptor = false;
		}
		if (mForm == Def.TILE_FORM.TIMER)
		{
			isTimer = true;
		}
		else
		{
			isTimer = false;
		}
		if (mForm == Def.TILE_FORM.COTTONCANDY)
		{
			isCottonCandy = true;
		}
		else
		{
			isCottonCandy = false;
		}
		if (mKind == Def.TILE_KIND.PAIR0_L || mKind == Def.TILE_KIND.PAIR0_R)
		{
			isPair = true;
		}
		else
		{
			isPair = false;
		}
		if (mForm == Def.TILE_FORM.JEWEL)
		{
			isJewel = true;
		}
		else
		{
			isJewel = false;
		}

		// The F-cookie group also covers the chocolate chip cookies and EXTRA_STAR; isCCC marks
		// just the four chocolate chip stages and is false outside the group.
		if (mKind == Def.TILE_KIND.FCOOKIE_1 || mKind == Def.TILE_KIND.FCOOKIE_2 || mKind == Def.TILE_KIND.FCOOKIE_3 ||
			mKind == Def.TILE_KIND.CHOCOCHIPCOCKIE_BROWN || mKind == Def.TILE_KIND.CHOCOCHIPCOOKIE_COPPER || mKind == Def.TILE_KIND.CHOCOCHIPCOOKIE_SILVER || mKind == Def.TILE_KIND.CHOCOCHIPCOOKIE_GOLD ||
			mKind == Def.TILE_KIND.EXTRA_STAR
			)
		{
			isFCookie = true;
			if (mKind == Def.TILE_KIND.CHOCOCHIPCOCKIE_BROWN || mKind == Def.TILE_KIND.CHOCOCHIPCOOKIE_COPPER || mKind == Def.TILE_KIND.CHOCOCHIPCOOKIE_SILVER || mKind == Def.TILE_KIND.CHOCOCHIPCOOKIE_GOLD)
			{
				isCCC = true;
			}
			else
			{
				isCCC = false;
			}
		}
		else
		{
			isFCookie = false;
			isCCC = false;
		}
		// The popcorn group includes the soda stages. The registration call below repeats on every
		// reclassification of such a piece.
		if (mKind == Def.TILE_KIND.POP_CORN_NORMAL || mKind == Def.TILE_KIND.POP_CORN_GROW1 || mKind == Def.TILE_KIND.POP_CORN_GROW2 ||
			mKind == Def.TILE_KIND.SMALL_POP_CORN_NORMAL || mKind == Def.TILE_KIND.SMALL_POP_CORN_GROW1 ||
			mKind == Def.TILE_KIND.SODA_0 || mKind == Def.TILE_KIND.SODA_1 || mKind == Def.TILE_KIND.SODA_2 
			)
		{
			isPopCorn = true;
			mManager.AddCrushReservedCandy(this);
		}
		else
		{
			isPopCorn = false;
		}

		if (mKind == Def.TILE_KIND.LEMONADE_INGREDIENT0)
		{
			isLemonadeIngredient = true;
		}
		else
		{
			isLemonadeIngredient = false;
		}


		if (mForm == Def.TILE_FORM.SECRET)
		{
			isSecretCandy = true;
		}
		else
		{
			isSecretCandy = false;
		}
		// Event markers are reset by a fresh classification, so they describe only changes made
		// after the last call.
		isSecretCandyChanged = false;

		if (mForm == Def.TILE_FORM.ADDMOVE)
		{
			isAddMove = true;
		}
		else
		{
			isAddMove = false;
		}

		// Special forms here are BOMB, RAINBOW and the two waves; BOMB_B is not counted.
		if (mForm == Def.TILE_FORM.BOMB || mForm == Def.TILE_FORM.RAINBOW ||
			mForm == Def.TILE_FORM.WAVE_H || mForm == Def.TILE_FORM.WAVE_V

			)
		{
			isSpecialForm = true;
		}
		else
		{
			isSpecialForm = false;
		}


		if (mKind == Def.TILE_KIND.SPAWN || mKind == Def.TILE_KIND.SPAWN_PAIR_L || mKind == Def.TILE_KIND.SPAWN_PAIR_R ||
			mKind == Def.TILE_KIND.SPAWN_SPECIAL
			)
		{
			isSpawnPoint = true;
		}
		else
		{
			isSpawnPoint = false;
		}

		if (mKind == Def.TILE_KIND.MARSHMALLOW || mKind == Def.TILE_KIND.MARSHMALLOW2)
		{
			isMarshmallow = true;
		}
		else
		{
			isMarshmallow = false;
		}

		if (mKind == Def.TILE_KIND.PEARL_OYSTER1 || mKind == Def.TILE_KIND.PEARL_OYSTER2)
		{
			isPearlOyster = true;
		}
		else
		{
			isPearlOyster = false;
		}
		if (mForm == Def.TILE_FORM.PEARL)
		{
			isPearl = true;
		}
		else
		{
			isPearl = false;
		}
		if (mKind == Def.TILE_KIND.SILK_HAT)
		{
			isSilkHat = true;
		}
		else
		{
			isSilkHat = false;
		}
		isSilkHatChaged = false;
		isAppearSilkHat = false;

		// Cleared before the switch because the switch only ever sets it.
		isButterflyFlower = false;


		// Group flags. A matching case sets just its own flag; the default branch clears the warp,
		// gun, grown-up, lemonade and candy-factory flags together.
		switch (mKind)
		{
			default:
				isWarpIn = false;
				isWarpOut = false;
				isGun = false;
				isGunSwitch = false;
				isGrownUp = false;
				isLemonadeGlass = false;
				isCandyFactory_Unfinished = false;
				isCandyFactory_Finished = false;
				break;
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
				isWarpIn = true;
				break;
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
				isWarpOut = true;
				break;
			case Def.TILE_KIND.GUN_SWICTH:
				isGunSwitch = true;
				break;
			case Def.TILE_KIND.GUN_U:
			case Def.TILE_KIND.GUN_R:
			case Def.TILE_KIND.GUN_D:
			case Def.TILE_KIND.GUN_L:
				isGun = true;
				break;
			case Def.TILE_KIND.GROWN_UP_RED1 :
			case Def.TILE_KIND.GROWN_UP_RED2 :
			case Def.TILE_KIND.GROWN_UP_RED3 :
			case Def.TILE_KIND.GROWN_UP_BLUE1 :
			case Def.TILE_KIND.GROWN_UP_BLUE2 :
			case Def.TILE_KIND.GROWN_UP_BLUE3 :
			case Def.TILE_KIND.GROWN_UP_YELLOW1 :
			case Def.TILE_KIND.GROWN_UP_YELLOW2 :
			case Def.TILE_KIND.GROWN_UP_YELLOW3 :
			case Def.TILE_KIND.GROWN_UP_ORANGE1 :
			case Def.TILE_KIND.GROWN_UP_ORANGE2 :
			case Def.TILE_KIND.GROWN_UP_ORANGE3 :
				isGrownUp = true;
				break;
			case Def.TILE_KIND.LEMONADE1: 
			case Def.TILE_KIND.LEMONADE2: 
			case Def.TILE_KIND.LEMONADE3: 
			case Def.TILE_KIND.LEMONADE4: 
			case Def.TILE_KIND.LEMONADE_FINISH: 
				isLemonadeGlass = true;
				break;
			case Def.TILE_KIND.CANDY_FACTORY1:
			case Def.TILE_KIND.CANDY_FACTORY2:
			case Def.TILE_KIND.CANDY_FACTORY3:
				isCandyFactory_Unfinished = true;
				isCandyFactory_Finished = false;
				break;
			case Def.TILE_KIND.CANDY_FACTORY4:
				isCandyFactory_Finished = true;
				isCandyFactory_Unfinished = false;
				break;
			case Def.TILE_KIND.BUTTERFLYFLOWER:
			case Def.TILE_KIND.NONBUTTERFLYFLOWER:
				isButterflyFlower = true;
				break;
		}

		// Maps both ends of a warp pair to the same number, e.g. WARP_IN7 and WARP_OUT7 both give
		// 7.
		switch (mKind)
		{
		default:
			warpIndex = -1;
			break;
		case Def.TILE_KIND.WARP_IN0:
		case Def.TILE_KIND.WARP_OUT0:
			warpIndex = 0;
			break;
		case Def.TILE_KIND.WARP_IN1:
		case Def.TILE_KIND.WARP_OUT1:
			warpIndex = 1;
			break;
		case Def.TILE_KIND.WARP_IN2:
		case Def.TILE_KIND.WARP_OUT2:
			warpIndex = 2;
			break;
		case Def.TILE_KIND.WARP_IN3:
		case Def.TILE_KIND.WARP_OUT3:
			warpIndex = 3;
			break;
		case Def.TILE_KIND.WARP_IN4:
		case Def.TILE_KIND.WARP_OUT4:
			warpIndex = 4;
			break;
		case Def.TILE_KIND.WARP_IN5:
		case Def.TILE_KIND.WARP_OUT5:
			warpIndex = 5;
			break;
		case Def.TILE_KIND.WARP_IN6:
		case Def.TILE_KIND.WARP_OUT6:
			warpIndex = 6;
			break;
		case Def.TILE_KIND.WARP_IN7:
		case Def.TILE_KIND.WARP_OUT7:
			warpIndex = 7;
			break;
		case Def.TILE_KIND.WARP_IN8:
		case Def.TILE_KIND.WARP_OUT8:
			warpIndex = 8;
			break;
		case Def.TILE_KIND.WARP_IN9:
		case Def.TILE_KIND.WARP_OUT9:
			warpIndex = 9;
			break;
		case Def.TILE_KIND.WARP_IN10:
		case Def.TILE_KIND.WARP_OUT10:
			warpIndex = 10;
			break;
		case Def.TILE_KIND.WARP_IN11:
		case Def.TILE_KIND.WARP_OUT11:
			warpIndex = 11;
			break;
		case Def.TILE_KIND.WARP_IN12:
		case Def.TILE_KIND.WARP_OUT12:
			warpIndex = 12;
			break;
		case Def.TILE_KIND.WARP_IN13:
		case Def.TILE_KIND.WARP_OUT13:
			warpIndex = 13;
			break;
		case Def.TILE_KIND.WARP_IN14:
		case Def.TILE_KIND.WARP_OUT14:
			warpIndex = 14;
			break;
		case Def.TILE_KIND.WARP_IN15:
		case Def.TILE_KIND.WARP_OUT15:
			warpIndex = 15;
			break;
		case Def.TILE_KIND.WARP_IN16:
		case Def.TILE_KIND.WARP_OUT16:
			warpIndex = 16;
			break;
		case Def.TILE_KIND.WARP_IN17:
		case Def.TILE_KIND.WARP_OUT17:
			warpIndex = 17;
			break;
		case Def.TILE_KIND.WARP_IN18:
		case Def.TILE_KIND.WARP_OUT18:
			warpIndex = 18;
			break;
		case Def.TILE_KIND.WARP_IN19:
		case Def.TILE_KIND.WARP_OUT19:
			warpIndex = 19;
			break;
		}

		// Ingredients and present boxes are exitable. fallTargetCheck passes this flag, or the
		// lemon variant, to SearchFallTarget.
		if (isIngredient || isPresentBox)
		{
			isExitableTile = true;
		}
		else
		{
			isExitableTile = false;
		}

		if (isLemonadeIngredient)
		{
			isExitableLemonTile = true;
		}
		else
		{
			isExitableLemonTile = false;
		}

		// Pieces in these groups, and the SPECIAL kind, are never matchable. IsNotMargeRainBow
		// tests the same groups without the SPECIAL kind.
		if (isExitableTile || isPair || isFCookie || isPopCorn ||
			isExitableLemonTile ||
			isMarshmallow || isPearlOyster || isSilkHat ||
			mKind == Def.TILE_KIND.SPECIAL
			)
		{
			isCanMuch = false;
		}
		else
		{
			isCanMuch = true;
		}

		// プレゼント箱とイベントボックスは除外
		if (isCanMuch
			&& !isPresentBox
			&& !isExitableTile
			)
		{
			canRainbowChange = true;
		}
		else
		{
			canRainbowChange = false;
		}
			

		// Defaults first, then at most one override in this priority order; only the balloon and
		// silk hat set no landing animation.
		stayAnimation = Res.ANIMATION_INDEX.DROP_NORMAL;
		LandingAnimation = Res.ANIMATION_INDEX.DROP_LANDING;
		if (isCottonCandy)
		{
			stayAnimation = Res.ANIMATION_INDEX.BALOON_IDLE;
			LandingAnimation = Res.ANIMATION_INDEX.NONE;
		}
		else if (isSilkHat)
		{
			stayAnimation = Res.ANIMATION_INDEX.EFFECT_SILK_HAT_IDLE;
			LandingAnimation = Res.ANIMATION_INDEX.NONE;
		}
		else if (isCandyFactory_Finished)
		{
			stayAnimation = Res.ANIMATION_INDEX.CANDY_FACTORY4_IDLE;
		}
		else if (isButterflyFlower && mKind == Def.TILE_KIND.BUTTERFLYFLOWER)
		{
			stayAnimation = Res.ANIMATION_INDEX.BUTTERFLY_IDLE;
		}


	}
	
	/// <summary>
	/// Refreshes mData for the current kind. setKind alone does not, so stateChangeForm calls this
	/// when a pearl, silk hat or made candy must redraw from its new kind's data.
	/// </summary>
	public void UpdateTileDataFromKind()
	{
		mData = mGame.mTileData[(int)mKind];
	}


	/// <summary>
	/// Runs before Start and Init, so mGame is ready for the mTileData lookups that Init does
	/// first.
	/// </summary>
	public void Awake()
	{
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
		_transform = gameObject.transform;
	}

	public void SetManager( PuzzleManager _pm )
	{
		mManager = _pm;
	}
	
	/// <summary>
	/// Resets both state machines, the timers, the explosion choice and the next kind/form to
	/// defaults, reclassifies, and removes leftover entry and jewel effects before checking
	/// visibility. It runs from Unity and again from UpdateP after a recycle. It does not touch
	/// kind, form or graphics; Init does that.
	/// </summary>
	public virtual void Start()
	{
		mState = TILE_STATE.STAY;
		mFallState = TILE_FALL_STATE.STAY;
		
		mCrushWaitTimer = 0.0f;
		mBombWaitTimer = 0.0f;
		mSpecialEffectWaitTimer = 0.0f;
		mStateTimer = 0.0f;
		
		mEffectOverride = Def.EFFECT_OVERRIDE.NORMAL;
		mNextForm = Def.TILE_FORM.NORMAL;
		mNextKind = Def.TILE_KIND.NONE;
		
		// Default blast size for a piece crushed through stateStay before any crush call sets it.
		mBombSize = 1;

		UpdateJudgementConditionFromKindForm();

		EraseEnterEffect();

		//エフェクト削除
		EraseJewelEffect();
		
		// Cleared before VisibleCheck, so a piece that is visible on reuse counts as newly entered
		// and gets its OnEnter effect.
		mEnter = false;

		VisibleCheck();
	}

	/// <summary>
	/// Sets kind, form and graphics for a new or reused piece. mData is looked up first because
	/// classification reads its tile type, and flags are recomputed before the graphics because the
	/// chosen idle animation depends on them. A spriteName other than -1 overrides the resolved
	/// image name in the animated branch; the non-animated branch hands the spriteName argument to
	/// Util directly.
	/// </summary>
	public virtual void Init( Def.TILE_KIND kind, Def.TILE_FORM form, int spriteName = -1 )
	{
		mData = mGame.mTileData[(int)kind];
		setKind( kind );
		setForm( form );

		UpdateJudgementConditionFromKindForm();

		// A piece reused in the middle of a warp fade may still be transparent, so alpha is
		// restored before the flag is dropped.
		if (mFallTargetWarpIn)
		{
			SetAlpha(1.0f);
		}
		mFallTargetWarpIn = false;
		mTargetUsed = false;

		mAnimeWaitFinished = false;
		mAnimeWaitTriggerDict = null;

		mReserveCrush = 0;

		// Texture名セット
		string spriteNameStr;
		// Example: PRESENTBOX2 in event or trial event mode uses the event box image name; every
		// other kind uses imageNames indexed by the form.
		if (spriteName != -1)
		{
			spriteNameStr = string.Empty + spriteName;
		}
		else
		{
			if ((mGame.mEventMode || mGame.mTrialEventMode) && (kind == Def.TILE_KIND.PRESENTBOX2))
			{
				spriteNameStr = mGame.mEventBoxImageName;
			}
			else
			{
				spriteNameStr = mData.imageNames[(int)form];
			}
		}

		if (mData.animationType == TileData.ANIMATION_TYPE.ANIMATION)
		{
			JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.INGAME);
			if (mAnimeSprite == null)
			{
				mAnimeSprite = gameObject.AddComponent<PuzzleObject>();
			}

			mAnimeSprite.Atlas = atlas;
			// For the silk hat idle the play counter is reset before the new animation info is
			// applied.
			if (stayAnimation == Res.ANIMATION_INDEX.EFFECT_SILK_HAT_IDLE)
			{
				mAnimeSprite.mPlayCount = 0;
			}


			Util.SetPuzzleObjectInfo(mAnimeSprite, spriteNameStr, stayAnimation, 1, _transform.localPosition, new Vector3(Def.TILE_SCALE, Def.TILE_SCALE, 1.0f), false);
			// Only non-default idles start playing here; DROP_NORMAL keeps its first frame, as
			// SetStayAnimation also does.
			if (stayAnimation != Res.ANIMATION_INDEX.DROP_NORMAL)
			{
				mAnimeSprite._sprite.Play();
			}
			_meshRenderer = GetComponent<MeshRenderer>();
			
			// テクスチャ切替時の悪影響をさけるため
			if (mSpriteRenderer != null)
			{
				mSpriteRenderer.enabled = false;
			}
		}
		else
		{
			JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.BACKGROUND);
			// スプライトつくったり設定する
			if ( mSpriteRenderer == null )
			{
				BIJNGUIImage ngui_atlas = atlas as BIJNGUIImage;
				mSpriteRenderer = Util.AddSpriteRenderer( gameObject, ngui_atlas, spriteName, UIWidget.Pivot.Center );
			}
			else
			{
				BIJNGUIImage ngui_atlas = atlas as BIJNGUIImage;
				Util.SetSpriteRendererInfo( mSpriteRenderer, ngui_atlas, spriteName, UIWidget.Pivot.Center );
			}

			// Clearing _meshRenderer turns VisibleCheck into a no-op for static pieces.
			_meshRenderer = null;

			if (mAnimeSprite != null) mAnimeSprite.enabled = false;
		}

		// Removes every overlay from the piece's previous use. Flags were recomputed above, so
		// ClearSecretKind keeps the secret kind only when the new piece is itself a secret candy.
		ClearTimerRemain();
		mIsPlayTimerTimeUpPre = false;
		ClearPairReach();
		ClearSecretKind();
		ClearAddMove();

		// ClearTimerRemain just destroyed any previous count animation, so a TIMER piece gets a
		// fresh one here. It shows 0 until SetTimerRemain gives the real count.
		if (mForm == Def.TILE_FORM.TIMER)
		{
			if (mTimerCountAnime == null)
			{
				Vector3 pos = new Vector3(0.0f, 0.0f, TIMER_EFFECT_Z_NUMBER);
				int[] replaceArray = null;
				ChangeTimerCountAnime(out replaceArray, TimerRemain);
				mTimerCountAnime = Util.CreateLoopAnime(
					"TimerNum"
					, Res.ANIMATION_INDEX.EFFECT_TIMER_COUNT
					, replaceArray
					, SDGraphics.LoadImage(Res.IMAGE.INGAME)
					, gameObject
					, pos
					, Vector3.one
					, 0.0f
					, 0.0f
					, 0
				);
			}
		}
		else
		{
			if (mTimerCountAnime != null)
			{
				mTimerCountAnime.SetEnable(false);
			}
		}

		
	}
	
	/// <summary>
	/// Hook for derived pieces, empty here.
	/// </summary>
	public virtual void OnBeginRecycle()
	{
	}
	
	/// <summary>
	/// Reactivates a pooled piece but leaves Start to the next UpdateP, so the reset happens inside
	/// the normal update order.
	/// </summary>
	public virtual void OnRecycled()
	{
		mStartCallRequest = true;
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Prepares a piece for the pool. It hides both renderers, detaches from the board with cell
	/// (-1,-1), deactivates the object and destroys the per-piece overlays. The entry effect is
	/// left for Start to remove on reuse.
	/// </summary>
	public virtual void ToRecycle()
	{
		// テクスチャ切替時の悪影響をさけるため
		if (mSpriteRenderer != null)
		{
			mSpriteRenderer.enabled = false;
		}
		
		if (mAnimeSprite != null)
		{
			mAnimeSprite.enabled = false;
		}
		
		setTilePos( -1, -1 );
		
		gameObject.SetActive(false);

		ClearTimerRemain();
		ClearPairReach();
		ClearSecretKind();
		ClearAddMove();

		// NGUIを削除するときに消すべきものを消す
		EraseJewelEffect();							// ジュエルキャンディーエフェクト
	}
	
	/// <summary>
	/// Per-frame driver: a pending Start first, then one step of the main state, one step of the
	/// fall state, timer display upkeep and entry-effect upkeep. The main state runs first, so a
	/// change made there, such as stay() in stateChangeForm, is seen by the fall step in the same
	/// frame.
	/// </summary>
	public virtual void UpdateP()
	{
		if( mStartCallRequest ) {
			
			// Raised only around this Start call so that OnEnter, reached through Start's
			// VisibleCheck, knows the entry comes from a recycle.
			mStartCallRequest_Called = true;
			Start();
			mStartCallRequest_Called = false;

			mStartCallRequest = false;
		}
		
		switch( mState ) {
		case TILE_STATE.STAY:
			stateStay();
			break;
		case TILE_STATE.FLOAT:
			stateFloat();
			break;
		case TILE_STATE.SWAP:
			stateSwap();
			break;
		case TILE_STATE.SWAPEND:
			break;
		case TILE_STATE.RETURN:
			stateReturn();
			break;
		case TILE_STATE.RETURNEND:
			break;
		case TILE_STATE.GIMMICKMOVE:
			stateGimmickMove();
			break;
		case TILE_STATE.GIMMICKMOVEEND:
			break;
		case TILE_STATE.CRUSHWAIT:
			stateCrushWait();
			break;
		case TILE_STATE.CRUSH:
			stateCrush();
			break;
		case TILE_STATE.CRUSHEND:
			break;
		case TILE_STATE.BOMB:
			stateBomb();
			break;
		case TILE_STATE.SECRET:
			stateSecret();
			break;
		case TILE_STATE.CHANGEFORM:
			stateChangeForm();
			break;
		case TILE_STATE.TIMEREFFECT:
			stateTimerEffect();
			break;
		case TILE_STATE.TIMEREFFECTEND:
			changeState( TILE_STATE.STAY );
			break;
		}
		
		switch( mFallState ) {
		case TILE_FALL_STATE.STAY:
			fallStateStay();
			break;
		case TILE_FALL_STATE.FALL:
			fallStateFall();
			break;
		case TILE_FALL_STATE.FALLEND:
			fallStateFallEnd();
			break;
		}

		// Only the drawn count moves, one step per frame toward TimerRemain. Upward steps redraw
		// the digits at once. Downward steps only update the buffer, because the countdown
		// one-shot and stateTimerEffect redraw from it. Example: a recovery from 2 to 5 shows 3, 4
		// and 5 on three frames in a row.
		if (getForm() == Def.TILE_FORM.TIMER)
		{
			// 残数表示バッファ更新
			if (mTimerRemainBuf != TimerRemain)
			{
				int add = 0;
				if (mTimerRemainBuf < TimerRemain)
				{
					add = 1;
				}
				else if (mTimerRemainBuf > TimerRemain)
				{
					add = -1;
				}
				mTimerRemainBuf += add;
				if (add > 0)
				{
					int[] counter;
					ChangeTimerCountAnime(out counter, mTimerRemainBuf, true);
				}
			}
			// The warning loop is built once, on the first request, and only re-enabled after
			// that; SetTimerRemain and AddTimerRemain disable it when the count rises above 5.
			if (mIsPlayTimerTimeUpPre)
			{
				if (mTimerTimeUpPreAnime == null)
				{
					Vector3 pos = new Vector3(0.0f, 0.0f, TIMER_EFFECT_Z_TIMERUPPRE);
					mTimerTimeUpPreAnime = Util.CreateLoopAnime(
						"TimerUpPre"
						, Res.ANIMATION_INDEX.EFFECT_TIMER_TIMEUP_PRE
						, null
						, SDGraphics.LoadImage(Res.IMAGE.INGAME)
						, gameObject
						, pos
						, Vector3.one
						, 0.0f
						, 0.0f
						, 0
					);
				}
				else
				{
					mTimerTimeUpPreAnime.SetEnable(true);
				}
				mIsPlayTimerTimeUpPre = false;
			}
		}


		// 生成エフェクト（OneShotアニメで対応）
		if (mEffect != null)
		{
			// The entry effect is parented to the tile's parent, not the tile (see
			// CreateEnterEffect), so its position is copied every tick to follow falls, with z
			// forced to 0.
			Vector3 pos = _transform.localPosition;
			pos.z = 0;
			mEffect._sprite.Position = pos;

			//時間切れ
			mEffect.mKillCounter++;
			// mKillCounter grows once per UpdateP call, so an effect that never reports finishing
			// is destroyed on the 181st call, a limit counted in ticks rather than seconds.
			if (mEffect.IsAnimationFinished() || mEffect.mKillCounter > 180)
			{
				GameObject.Destroy(mEffect.gameObject);
				mEffect = null;
			}
		}
	}

	// 出現時エフェクト削除
	public void EraseEnterEffect()
	{
		// Destroys the one entry effect this piece holds and forgets it; a piece with none is left
		// unchanged.
		if (mEffect != null)
		{
			GameObject.Destroy(mEffect.gameObject);
			mEffect = null;
		}
	}

	// NGUIふっ飛ばし前に消さないといけないエフェクト
	public void EraseJewelEffect()
	{
		// Must run before the jewel's parent objects are torn down. Start, ToRecycle,
		// CreateJewelEffect and changeForm to a non-jewel form all call it.
		if (mJewelEffect != null)
		{
			GameObject.Destroy(mJewelEffect.gameObject);
			mJewelEffect = null;
		}
	}

	/// <summary>
	/// Same as EraseJewelEffect for the pearl shine; CreatePearlEffect calls it before making a new
	/// one.
	/// </summary>
	public void ErasePearlEffect()
	{
		if (mPearlEffect != null)
		{
			GameObject.Destroy(mPearlEffect.gameObject);
			mPearlEffect = null;
		}
	}

	/// <summary>
	/// Decides whether the animated sprite is shown. A shown piece is hidden when it is outside the
	/// play area or on a spawn, special spawn or exit attribute, unless it is falling; warp and
	/// lemonade glass pieces are never hidden here. A hidden piece is shown when it sits on a plain
	/// cell in the play area, or whenever it falls. Example: a candy made on a SPAWN cell stays
	/// hidden until it starts to fall.
	/// </summary>
	protected virtual void  VisibleCheck()
	{
		if (_meshRenderer == null)
		{
			// アニメーションなし
			return;
		}
		bool isEnable = mAnimeSprite.enabled;
		PuzzleAttribute attribute = mManager.GetAttribute(mTilePos);
		Def.TILE_KIND attrKind = Def.TILE_KIND.NONE;
		if (attribute != null)
		{
			attrKind = attribute.getKind();
		}
		bool isInArea = mManager.IsInPlayArea(mTilePos);
		if (isEnable)
		{
			if (isWarpIn || isWarpOut || isLemonadeGlass)
			{
			}
			else
			{
				bool isSpawnpoint = (attribute != null && (attrKind == Def.TILE_KIND.SPAWN ||
										attrKind == Def.TILE_KIND.SPAWN_PAIR_L ||
										attrKind == Def.TILE_KIND.SPAWN_PAIR_R ||
										attrKind == Def.TILE_KIND.EXIT ||
										attrKind == Def.TILE_KIND.SPAWN_SPECIAL));

				if (!isInArea || isSpawnpoint)
				{
					if (mFallState != TILE_FALL_STATE.FALL)
					{
						isEnable = false;
					}
				}
			}
		}
		else
		{
			bool isSpawnpoint = (attrKind == Def.TILE_KIND.SPAWN ||
									attrKind == Def.TILE_KIND.SPAWN_PAIR_L ||
									attrKind == Def.TILE_KIND.SPAWN_PAIR_R ||
									attrKind == Def.TILE_KIND.EXIT ||
									attrKind == Def.TILE_KIND.SPAWN_SPECIAL);

			if ((isInArea && !isSpawnpoint) || mFallState == TILE_FALL_STATE.FALL)
			{
				isEnable = true;
			}
		}
		if (mAnimeSprite.enabled != isEnable)
		{
			mAnimeSprite.enabled = isEnable;
		}

		// OnEnter fires only on the change from hidden to shown; mEnter then records the new
		// visibility.
		if(!mEnter && isEnable)
		{
			OnEnter();
		}
		mEnter = isEnable;

		// The timer digits and add-move number are separate loop animations, so they follow the
		// piece's visibility here.
		if (getForm() == Def.TILE_FORM.TIMER && mTimerCountAnime != null)
		{
			mTimerCountAnime.SetEnable(isEnable);
		}
		
		if (getForm() == Def.TILE_FORM.ADDMOVE && mAddMoveNumAnim != null)
		{
			mAddMoveNumAnim.SetEnable(isEnable);
		}
	}
	
	/// <summary>
	/// Default finish callback: the sprite is paused on its last frame and waiters in stateCrush,
	/// stateBomb and stateChangeForm are released.
	/// </summary>
	public void OnAnimationFinished( SsSprite sprite )
	{
		sprite.Pause();
		mAnimeFinished = true;
	}
	
	/// <summary>
	/// Finish callback for the gun switch. It switches to DROP_NORMAL and pauses it, so the piece
	/// rests on that animation. changeAnime clears mAnimeFinished, so the flag ends up false after
	/// this callback.
	/// </summary>
	public void OnAnimationFinishedGunSwitch( SsSprite sprite )
	{
		OnAnimationFinished( sprite );
		
		changeAnime(Res.ANIMATION_INDEX.DROP_NORMAL, 1, false );
		
		mAnimeSprite._sprite.Pause();
	}
	
	/// <summary>
	/// Polls for a fall target every frame while the piece rests and its state allows falling. A
	/// target with x == -1 means there is nowhere to fall.
	/// </summary>
	protected virtual void fallStateStay()
	{
		if( !isFallable() )
		{
			return;
		}

		bool warpFlag;
		IntVector2 target = fallTargetCheck( out warpFlag );
		
		if (target.x != -1)
		{
			if (warpFlag)
			{
				warpfall(target);
			}
			else
			{
				fall(target);
			}
		}
	}
	
	private void fallStateFall()
	{
		// Velocity.y grows more negative each frame by gravity scaled by GameMain.frameDeltaMul
		// and is clamped at FALL_SPEED_MAX, which the comparison treats as the most negative speed
		// allowed.
		mFallVelocity.y -= ( 1.0f / Application.targetFrameRate ) * Def.GRAVITY * GameMain.frameDeltaMul;
		if( mFallVelocity.y < Def.FALL_SPEED_MAX )
			mFallVelocity.y = Def.FALL_SPEED_MAX;

		float zValue = _transform.localPosition.z;
		
		Vector3 _localPosition = _transform.localPosition;
		_localPosition.x += mFallVelocity.x * ( 60 / Application.targetFrameRate ) * GameMain.frameDeltaMul;
		_localPosition.y += mFallVelocity.y * ( 60 / Application.targetFrameRate ) * GameMain.frameDeltaMul;
		
		// Diagonal legs blend x by how far y has travelled toward the cell below the start.
		// Example: start y 200, cell below at y 120, current y 160 gives progression 0.5, so x
		// sits halfway between start and target x; past y 120 x stays on the target column.
		if( mTilePos.x != mFallTarget.x ) {
			float progression = Mathf.Abs( _localPosition.y - mFallStartCoords.y ) / Mathf.Abs( mFallUnderCoords.y - mFallStartCoords.y );
			if( progression > 1.0f ) progression = 1.0f;
			_localPosition.x = mFallStartCoords.x + ( mFallTargetCoords.x - mFallStartCoords.x ) * progression;
		}

		// Warp entry fade: full alpha until the last seventh of a vertical pitch above the
		// threshold, then linear down to 0 at the threshold. Halfway through that band alpha is
		// 0.5.
		if (mFallTargetWarpIn)
		{
			float alpha = 1.0f;
			if (_localPosition.y <= mFallTargetCoords.y)
			{
				alpha = 0.0f;
				SetAlpha(alpha);
			}
			else if (_localPosition.y <= mFallTargetCoords.y + Def.TILE_PITCH_V / 7)
			{
				float diff = _localPosition.y - mFallTargetCoords.y;
				alpha = diff / (Def.TILE_PITCH_V / 7);
				SetAlpha(alpha);
			}
		}

		// The piece has reached the target cell's y. It takes over that cell, then looks for a
		// further target from there, so it can keep falling without stopping and keep its speed
		// and overshoot.
		if ( _localPosition.y <= mFallTargetCoords.y )
		{
			mTilePos = mFallTarget;
			
			_localPosition.z = zValue;
			bool warpFlag;
			IntVector2 target = fallTargetCheck( out warpFlag );
			if (target.x == -1)
			{
				PuzzleAttribute attribute = mManager.GetAttribute(mTilePos);
				if (attribute != null && attribute.isWarpIn)
				{
					// sa is the overshoot past the entrance threshold. Adding it at the exit keeps
					// motion continuous instead of restarting exactly on the exit cell. The next
					// target is the cell below the exit.
					float sa = _localPosition.y - mFallTargetCoords.y;

					mTilePos = attribute.warpTargetPos;

					Vector2 coord = mManager.GetWarpOutCoords(new IntVector2(attribute.warpTargetPos.x, attribute.warpTargetPos.y));
					_localPosition.x = coord.x;
					_localPosition.y = coord.y + sa;
					
					mFallTarget = mTilePos + new IntVector2(0, -1);
					mFallStartCoords = mManager.GetDefaultCoords( mTilePos );
					mFallTargetCoords = mManager.GetDefaultCoords( mFallTarget );
					mFallUnderCoords = mManager.GetDefaultCoords( new IntVector2( mTilePos.x, mTilePos.y-1 ) );

					if (mFallTargetWarpIn)
					{
						SetAlpha(1.0f);
					}
					mFallTargetWarpIn = false;
				}
				else
				{
					// Landing: snap to the cell, enter FALLEND and start the match-check delay.
					_localPosition = mFallTargetCoords;
					_localPosition.z = zValue;
					fallEnd();
					
					mGatherCheckWaitTimer = Def.GATHER_CHECK_WAIT_TIMER;

					// With a bomb pending the grid entry is left as it is. Otherwise the piece is
					// registered at its final cell, and if the manager says it can be collected,
					// collection begins at once.
					if (mBombWaitTimer <= 0.0f)
					{
						mManager.RemoveCandy(mTilePos);
						mManager.PlaceCandy(mTilePos, this);
						
						if (mManager.IsCollectable(this))
						{
							mManager.BeginCollect(this);
						}
					}
				}
			} 
			else 
			{
				if (warpFlag)
				{
					PuzzleAttribute attribute = mManager.GetAttribute(target);
					// Continuing into another warp: reserve the cell below the exit, aim at the
					// entrance threshold, turn on the fade and fire the particle systems at both
					// ends, indexed [y, x].
					mManager.MoveTempCandy(this, attribute.warpTargetPos + new IntVector2(0, -1));

					mFallTarget = target;
					mFallStartCoords = mManager.GetDefaultCoords(mTilePos);
					mFallTargetCoords = mManager.GetWarpInThrCoords(mFallTarget);
					mFallUnderCoords = mManager.GetDefaultCoords(new IntVector2(mTilePos.x, mTilePos.y - 1));
					mFallTargetWarpIn = true;
					mManager.mWarpEffectPSs[target.y, target.x].Play();
					mManager.mWarpEffectPSs[attribute.warpTargetPos.y, attribute.warpTargetPos.x].Play();
				}
				else
				{
					// Continuing straight on: reserve the next cell and re-aim from the current
					// cell without touching velocity.
					mManager.MoveTempCandy(this, target);
					mFallTarget = target;
					mFallStartCoords = mManager.GetDefaultCoords(mTilePos);
					mFallTargetCoords = mManager.GetDefaultCoords(mFallTarget);
					mFallUnderCoords = mManager.GetDefaultCoords(new IntVector2(mTilePos.x, mTilePos.y - 1));
					if (mFallTargetWarpIn)
					{
						SetAlpha(1.0f);
					}
					mFallTargetWarpIn = false;
				}
			}
			
		}

		// Position is written once per tick. VisibleCheck then runs so a piece that lands on a
		// spawn, exit or off-board cell is hidden again.
		_transform.localPosition = _localPosition;
		VisibleCheck();
	}
	
	private void fallStateFallEnd()
	{
		if( mGatherCheckWaitTimer > 0.0f )
		{
			mGatherCheckWaitTimer -= Time.deltaTime;
		}
		
		// While the piece is in CHANGEFORM it stays in FALLEND with the timer still counting;
		// stateChangeForm handles the FALLEND case itself.
		if( mState == TILE_STATE.CHANGEFORM )
		{
		}
		else if( mGatherCheckWaitTimer <= 0.0f )
		{
			if( mManager.IsThreeOrMoreGather( mTilePos ) )
			{
				mManager.AddCombo( false );
				
				// The crush direction is chosen 50/50 at random; it is only what this piece passes
				// to CrushTile.
				if( UnityEngine.Random.Range(0, 100) < 50 )
				{
					mManager.CrushTile( this, Def.DIR.DOWN );
				}
				else
				{
					mManager.CrushTile( this, Def.DIR.RIGHT );
				}
			}
			
			mFallState = TILE_FALL_STATE.STAY;
		}
	}
	
	/// <summary>
	/// Runs the three delayed actions only while the piece is not falling. They are checked in
	/// priority order, so a running form-change wait holds the crush and bomb delays. Each counts
	/// down by Time.deltaTime and acts once on crossing zero. A successful BeginCrush also crushes
	/// the board attribute under the piece, with true as the last argument only in the bomb case.
	/// </summary>
	protected virtual void stateStay()
	{
		if( mFallState != TILE_FALL_STATE.STAY )
		{
			return;
		}
		
		if( mFormChangeWaitTimer > 0.0f )
		{
			mFormChangeWaitTimer -= Time.deltaTime;
			if( mFormChangeWaitTimer <= 0.0f )
			{
				// mCrushWaitTimer is passed back as afterCrushTimer, so a crush delay set with the
				// original changeForm survives the deferred change.
				changeForm( mTargetKind, mTargetForm, mCrushWaitTimer, 0.0f, mFormChangeScore );
			}
		}
		else if( mCrushWaitTimer > 0.0f )
		{
			mCrushWaitTimer -= Time.deltaTime;
			if( mCrushWaitTimer <= 0.0f )
			{
				if( mManager.BeginCrush( this, 0.0f, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, mScore, mBombSize ) )
				{
					mManager.BeginAttributeCrush( mTilePos, 0.0f, false, false );
				}
			}
		}
		else if( mBombWaitTimer > 0.0f )
		{
			mBombWaitTimer -= Time.deltaTime;
			if( mBombWaitTimer <= 0.0f )
			{
				if( mManager.BeginCrush( this, 0.0f, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, mScore, mBombSize ) )
				{
					mManager.BeginAttributeCrush( mTilePos, 0.0f, false, true );
				}
			}
		}
	}
	
	/// <summary>
	/// Nothing moves while the piece is held; drag handling lives in OnMouseDragP.
	/// </summary>
	private void stateFloat()
	{
	}
	
	/// <summary>
	/// mMoveProgression is an angle advanced by SWAP_SPEED degrees per second and capped at 90. The
	/// offset is one pitch times (1 - cos angle) along DIR_OFS. Example: at 60 degrees the piece
	/// has covered half a pitch, at 90 exactly one, which ends the swap in SWAPEND. z is kept so
	/// depth order survives the move.
	/// </summary>
	private void stateSwap()
	{
		mMoveProgression += Time.deltaTime * Def.SWAP_SPEED;
		if( mMoveProgression > 90.0f ) mMoveProgression = 90.0f;
		
		Vector2 coord = new Vector2();
		coord.x = mMoveOriginPos.x + ( 1.0f - Mathf.Cos( mMoveProgression * Mathf.Deg2Rad ) ) * Def.TILE_PITCH_H * Def.DIR_OFS[(int)mMoveDirection].x;
		coord.y = mMoveOriginPos.y + ( 1.0f - Mathf.Cos( mMoveProgression * Mathf.Deg2Rad ) ) * Def.TILE_PITCH_V * Def.DIR_OFS[(int)mMoveDirection].y;
		
		float zValue = _transform.localPosition.z;
		

		_transform.localPosition = new Vector3(coord.x, coord.y, zValue );

		if( mMoveProgression >= 90.0f )
		{
			changeState( TILE_STATE.SWAPEND );
		} 
	}
	
	/// <summary>
	/// Same easing as a swap, at SWAPRET_SPEED, ending in RETURNEND. It moves along mMoveDirection
	/// from mMoveOriginPos, both set by move or TelepoAndMove, so those calls must give the way
	/// back.
	/// </summary>
	private void stateReturn()
	{
		mMoveProgression += Time.deltaTime * Def.SWAPRET_SPEED;
		if( mMoveProgression > 90.0f ) mMoveProgression = 90.0f;
		
		Vector2 coord = new Vector2();
		coord.x = mMoveOriginPos.x + ( 1.0f - Mathf.Cos( mMoveProgression * Mathf.Deg2Rad ) ) * Def.TILE_PITCH_H * Def.DIR_OFS[(int)mMoveDirection].x;
		coord.y = mMoveOriginPos.y + ( 1.0f - Mathf.Cos( mMoveProgression * Mathf.Deg2Rad ) ) * Def.TILE_PITCH_V * Def.DIR_OFS[(int)mMoveDirection].y;
		
		float zValue = _transform.localPosition.z;
		
		_transform.localPosition = new Vector3(coord.x, coord.y, zValue );
		
		if( mMoveProgression >= 90.0f )
		{
			changeState( TILE_STATE.RETURNEND );
		}
	}

	/// <summary>
	/// Same easing at the speed given to MoveByGimmick, ending in GIMMICKMOVEEND.
	/// IsBeltConveyorWarpProgress reads the same progression.
	/// </summary>
	private void stateGimmickMove()
	{
		mMoveProgression += Time.deltaTime * mGimmickMoveSpd;
		if( mMoveProgression > 90.0f ) mMoveProgression = 90.0f;
		
		Vector2 coord = new Vector2();
		coord.x = mMoveOriginPos.x + ( 1.0f - Mathf.Cos( mMoveProgression * Mathf.Deg2Rad ) ) * Def.TILE_PITCH_H * Def.DIR_OFS[(int)mMoveDirection].x;
		coord.y = mMoveOriginPos.y + ( 1.0f - Mathf.Cos( mMoveProgression * Mathf.Deg2Rad ) ) * Def.TILE_PITCH_V * Def.DIR_OFS[(int)mMoveDirection].y;
		
		float zValue = _transform.localPosition.z;
		
		_transform.localPosition = new Vector3(coord.x, coord.y, zValue );
		
		if( mMoveProgression >= 90.0f )
		{
			changeState( TILE_STATE.GIMMICKMOVEEND );
		}
	}
	
	/// <summary>
	/// Counts the crush delay down. At zero it enters CRUSH, counts a cake growth hit and plays the
	/// explosion chosen by mEffectOverride. The changeAnime calls below reset mAnimeFinished, so
	/// stateCrush waits for the animation started here.
	/// </summary>
	protected void stateCrushWait()
	{
		mCrushWaitTimer -= Time.deltaTime;
		
		if( mCrushWaitTimer <= 0.0f )
		{
			// Entered before any effect runs; bomb() moves on to BOMB and secret() to SECRET, so
			// those pieces leave CRUSH again in this same tick.
			changeState( TILE_STATE.CRUSH );
			
			//ケーキの成長打点カウントアップ
			mManager.AddCakeGrowthCountMP(this);
			
			switch( mEffectOverride )
			{
			case Def.EFFECT_OVERRIDE.NORMAL:
				// Cookies play a stage-specific sound, and the chocolate chip stages also report
				// to the manager's callback; the look itself comes from the shared explosion
				// routine.
				if (isFCookie)
				{
					switch (mKind)
					{
					case Def.TILE_KIND.FCOOKIE_1:
						mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_COOKIE1);
						break;
					case Def.TILE_KIND.FCOOKIE_2:
					case Def.TILE_KIND.FCOOKIE_3:
						mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_COOKIE2);
						break;
					case Def.TILE_KIND.CHOCOCHIPCOCKIE_BROWN:
					case Def.TILE_KIND.CHOCOCHIPCOOKIE_COPPER:
						mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_CCCOOKIE1, 2);
						mManager.mChocoChipCookieCrushCallback(this);
			            break;
			        case Def.TILE_KIND.CHOCOCHIPCOOKIE_SILVER:
					case Def.TILE_KIND.CHOCOCHIPCOOKIE_GOLD:
						mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_CCCOOKIE2, 2);
						mManager.mChocoChipCookieCrushCallback(this);
			            break;
					case Def.TILE_KIND.EXTRA_STAR:
						mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_RALLY_UNLOCK, 2);
			            break;
					}
					stateCrushWaitSub_NormalExplosion();
				}
				else if (isPopCorn)
				{
					// The final stages explode on the board: popcorn GROW2 and small GROW1 bomb
					// with size 1, SODA_2 clears its row and column as a wave cross. Each also
					// crushes the attribute underneath after 0.2 s. Earlier stages only play a
					// sound.
					switch (mKind)
					{
					case Def.TILE_KIND.POP_CORN_NORMAL:
					case Def.TILE_KIND.POP_CORN_GROW1:
					case Def.TILE_KIND.SMALL_POP_CORN_NORMAL:
						mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POPCORN_GROW);
						break;
					case Def.TILE_KIND.POP_CORN_GROW2:
					case Def.TILE_KIND.SMALL_POP_CORN_GROW1:
						Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.DROP_POPCORN_EXP, mManager.mRoot, new Vector3(
							_transform.localPosition.x, _transform.localPosition.y, -2.0f)
							, Vector3.one, 0.0f, 0.0f, true);
						mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POPCORN_BOMB ,2);
						mManager.SpecialBomb(mTilePos.x, mTilePos.y, 1);
						mManager.BeginAttributeCrush(new IntVector2(mTilePos.x, mTilePos.y), 0.2f, true);
						break;
					case Def.TILE_KIND.SODA_0:
					case Def.TILE_KIND.SODA_1:
						mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_GUMMY_APPEAR);
						break;
					case Def.TILE_KIND.SODA_2:
						Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.DROP_SODA_EXP, mManager.mRoot, new Vector3(
							_transform.localPosition.x, _transform.localPosition.y, -2.0f)
							, Vector3.one, 0.0f, 0.0f, true);
						mManager.SpecialCombo_WaveWave(mTilePos.x, mTilePos.y);
						Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_STRIPE_EXPLOSION_H, mManager.mRoot, new Vector3(
							_transform.localPosition.x, _transform.localPosition.y, -3.0f), Vector3.one, 0.0f, 0.0f, true);
						Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_STRIPE_EXPLOSION_H, mManager.mRoot, new Vector3(
							_transform.localPosition.x, _transform.localPosition.y, -3.0f), Vector3.one, 90.0f, 0.0f, true);
						mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_WAVE ,2);
						mManager.BeginAttributeCrush(new IntVector2(mTilePos.x, mTilePos.y), 0.2f, true);
						break;
					}
					stateCrushWaitSub_NormalExplosion();
				}
				else if (isMarshmallow)
				{
					stateCrushWaitSub_NormalExplosion();
				}
				else if (isPearlOyster)
				{
					mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_COLLECTION_UNLOCK);
					stateCrushWaitSub_NormalExplosion();
				}
				else if (isSilkHat)
				{
					mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_SCANDY_ITEM_APPEAR);
					stateCrushWaitSub_NormalExplosion();
				}
				else if( mForm == Def.TILE_FORM.WAVE_H )
				{
					// The manager clears the row, and the horizontal stripe effect plays; WAVE_V
					// below uses the same effect rotated 90 degrees.
					mManager.SpecialWaveH( mTilePos.x, mTilePos.y, false );
					
					changeAnime(Res.ANIMATION_INDEX.DROP_EXPLOSION, 1, false );
					Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_STRIPE_EXPLOSION_H, mManager.mRoot, new Vector3(
							_transform.localPosition.x, _transform.localPosition.y, -3.0f), Vector3.one, 0.0f, 0.0f, true);
					mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_WAVE ,2);
					SingletonMonoBehaviour<GameMain>.Instance.PuzzleRecord_SpecialPieces_Inc((int)Form);
				}
				else if( mForm == Def.TILE_FORM.WAVE_V )
				{
					mManager.SpecialWaveV( mTilePos.x, mTilePos.y, false );
					
					changeAnime(Res.ANIMATION_INDEX.DROP_EXPLOSION, 1, false );
					Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_STRIPE_EXPLOSION_H, mManager.mRoot, new Vector3(
							_transform.localPosition.x, _transform.localPosition.y, -3.0f), Vector3.one, 90.0f, 0.0f, true);
					mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_WAVE ,2);
					SingletonMonoBehaviour<GameMain>.Instance.PuzzleRecord_SpecialPieces_Inc((int)Form);
				}
				else if( mForm == Def.TILE_FORM.BOMB )
				{
					// First bomb stage: the manager clears the area, then bomb() enters BOMB. When
					// that animation ends stayBombB turns the piece into BOMB_B with a 2 s timer,
					// and stateStay crushes it again, reaching the BOMB_B branch below.
					mManager.SpecialBomb( mTilePos.x, mTilePos.y, mBombSize );
					bomb();
					
					mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_BOMB ,2);
					SingletonMonoBehaviour<GameMain>.Instance.PuzzleRecord_SpecialPieces_Inc((int)Form);
				}
				else if( mForm == Def.TILE_FORM.BOMB_B )
				{
					// Second bomb stage: blasts again with the same size and stays in CRUSH until
					// the explosion animation ends.
					mManager.SpecialBomb( mTilePos.x, mTilePos.y, mBombSize );
					
					changeAnime(Res.ANIMATION_INDEX.DROP_EXPLOSION, 1, false );
					Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_BOMB_EXPLOSION, mManager.mRoot, new Vector3(
							_transform.localPosition.x, _transform.localPosition.y, -2.0f), Vector3.one, 0.0f, 0.0f, true);

					mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_BOMB ,2);
				}
				else if( mForm == Def.TILE_FORM.RAINBOW )
				{
					// The manager runs the rainbow clear and crushes this piece again with a 0.5 s
					// delay and the DISABLE override; the burst plays at z -5.
					mManager.SpecialRainbow( mTilePos.x, mTilePos.y , Def.TILE_KIND.NONE );
					mManager.BeginCrush(this, 0.5f, Def.EFFECT_OVERRIDE.DISABLE, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, mScore, mBombSize);
					Util.CreateOneShotAnime("Rainbow", Res.ANIMATION_INDEX.EFFECT_RAINBOW_EXPLOSION, mManager.mRoot, new Vector3(
						_transform.localPosition.x, _transform.localPosition.y, -5.0f), Vector3.one, 0.0f, 0.0f, true);
					mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_RAINBOW ,2);
					SingletonMonoBehaviour<GameMain>.Instance.PuzzleRecord_SpecialPieces_Inc((int)Form);
				}
				else if( mForm == Def.TILE_FORM.ADDTIME )
				{
					// Adds Def.ADDTIME_CANDY_SEC seconds to the stage clock; CreateTimeEffect only
					// shows the number, after 0.4 s.
					mManager.AddTime( Def.ADDTIME_CANDY_SEC );
					
					stateCrushWaitSub_NormalExplosion();

					CreateTimeEffect( 0.4f, (int)Def.ADDTIME_CANDY_SEC );

					mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_ADDTIME_CANDY ,2);
					SingletonMonoBehaviour<GameMain>.Instance.PuzzleRecord_SpecialPieces_Inc((int)Form);
				}
				else if( mForm == Def.TILE_FORM.SECRET )
				{
					// A secret candy is not destroyed: it counts as an exit, fires the boss attack
					// callback and starts the reveal spin, which ends in staySecretCandy changing
					// its form.
					mManager.AddExitCount(getKind(), 1, false);
					
					mManager.mCollectBossAttackCallback( this );
					secret();
					CreateScoreEffect(0.1f, mScore);
					SingletonMonoBehaviour<GameMain>.Instance.PuzzleRecord_SpecialPieces_Inc((int)Form);
				}
				else if( mForm == Def.TILE_FORM.ADDMOVE )
				{
					// The move bonus and its sound only happen when the manager allows added
					// moves; the explosion happens either way.
					if (mManager.IsAddMove())
					{
						CreateAddMoveEffect(0.4f, AddMoveNum);
						mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_ADDTIME_CANDY, 2);
					}

					stateCrushWaitSub_NormalExplosion();
					SingletonMonoBehaviour<GameMain>.Instance.PuzzleRecord_SpecialPieces_Inc((int)Form);
				}
				else if( mForm != Def.TILE_FORM.NORMAL )
				{
					// Any other non-normal form just explodes but still counts as a special piece
					// in the records.
					stateCrushWaitSub_NormalExplosion();
					SingletonMonoBehaviour<GameMain>.Instance.PuzzleRecord_SpecialPieces_Inc((int)Form);
				}
				else
				{
					stateCrushWaitSub_NormalExplosion();
				}
				break;
			// Combination overrides replace the per-kind look with combo effects; the board
			// clearing for these is not done in this method.
			case Def.EFFECT_OVERRIDE.WAVE_WAVE:
				changeAnime(Res.ANIMATION_INDEX.DROP_EXPLOSION, 1, false );
				Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_STRIPE_EXPLOSION_H, mManager.mRoot, new Vector3(
						_transform.localPosition.x, _transform.localPosition.y, -3.0f), Vector3.one, 0.0f, 0.0f, true);
				Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_STRIPE_EXPLOSION_H, mManager.mRoot, new Vector3(
						_transform.localPosition.x, _transform.localPosition.y, -3.0f), Vector3.one, 90.0f, 0.0f, true);

				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_WAVE ,2);
				break;
			case Def.EFFECT_OVERRIDE.WAVE_BOMB:
				changeAnime(Res.ANIMATION_INDEX.DROP_EXPLOSION, 1, false );
				Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_BOMB_STRIPE_H, mManager.mRoot, new Vector3(
						_transform.localPosition.x, _transform.localPosition.y, -3.0f), Vector3.one, 0.0f, 0.0f, true);
				Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_BOMB_STRIPE_H, mManager.mRoot, new Vector3(
						_transform.localPosition.x, _transform.localPosition.y, -3.0f), Vector3.one, 90.0f, 0.0f, true);
				
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_WAVE_BOMB ,2);
				break;
			// A double bomb goes through bomb(), so it also enters the BOMB, BOMB_B, second blast
			// chain.
			case Def.EFFECT_OVERRIDE.BOMB_BOMB:
				bomb();
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_BOMB ,2);
				break;
			case Def.EFFECT_OVERRIDE.WAVE_RAINBOW:
				stateCrushWaitSub_NormalExplosion();
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_WAVE_RAINBOW ,2);
				break;
			case Def.EFFECT_OVERRIDE.BOMB_RAINBOW:
				stateCrushWaitSub_NormalExplosion();
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_BOMB_RAINBOW ,2);
				break;
			case Def.EFFECT_OVERRIDE.RAINBOW_RAINBOW:
				stateCrushWaitSub_NormalExplosion();
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_RAINBOW_RAINBOW ,2);
				break;
				case Def.EFFECT_OVERRIDE.DISABLE:
				stateCrushWaitSub_NormalExplosion();
				break;
			default:
				stateCrushWaitSub_NormalExplosion();
				break;
			}
		}
	}
	
	/// <summary>
	/// Records the crushed piece, then picks a look by kind and adds the score. Multi-stage kinds
	/// that survive (F-cookie 2 and 3, popcorn and soda early stages, oysters, MARSHMALLOW2) swap
	/// to a fixed tile-data image and replay DROP_NORMAL instead of exploding, so they stay on the
	/// board looking like their next stage. Final stages play DROP_EXPLOSION.
	/// </summary>
	protected virtual void stateCrushWaitSub_NormalExplosion()
	{
		SingletonMonoBehaviour<GameMain>.Instance.PuzzleRecord_Pieces_Inc( (int)mKind );
		
		switch(mKind)
		{
		case Def.TILE_KIND.FCOOKIE_1:
			changeAnime(Res.ANIMATION_INDEX.DROP_EXPLOSION, 1, false);
			Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_EXPLOSION, mManager.mRoot, new Vector3(_transform.localPosition.x, _transform.localPosition.y, -2.0f), Vector3.one, 0.0f, 0.0f, true);
			CreateScoreEffect(0.1f, mScore);
			break;
		case Def.TILE_KIND.FCOOKIE_2:
			// The mTileData index is a fixed table entry; the image inside it is chosen by the
			// current form.
			Util.SetPuzzleObjectImageName(mAnimeSprite, mGame.mTileData[36].imageIndecies[(int)mForm], new Vector3(1.0f, 1.0f, 1.0f), false);
			changeAnime(Res.ANIMATION_INDEX.DROP_NORMAL, 1, true);
			Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_COOKIE_EXPLOSION, mManager.mRoot, new Vector3(_transform.localPosition.x, _transform.localPosition.y, -2.0f), Vector3.one, 0.0f, 0.0f, true);
			CreateScoreEffect(0.1f, mScore);
			break;
		case Def.TILE_KIND.FCOOKIE_3:
			Util.SetPuzzleObjectImageName(mAnimeSprite, mGame.mTileData[37].imageIndecies[(int)mForm], new Vector3(1.0f, 1.0f, 1.0f), false);
			changeAnime(Res.ANIMATION_INDEX.DROP_NORMAL, 1, true);
			Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_COOKIE_EXPLOSION, mManager.mRoot, new Vector3(_transform.localPosition.x, _transform.localPosition.y, -2.0f), Vector3.one, 0.0f, 0.0f, true);
			CreateScoreEffect(0.1f, mScore);
			break;
		case Def.TILE_KIND.POP_CORN_NORMAL:
			Util.SetPuzzleObjectImageName(mAnimeSprite, mGame.mTileData[103].imageIndecies[(int)mForm], new Vector3(1.0f, 1.0f, 1.0f), false);
			changeAnime(Res.ANIMATION_INDEX.DROP_NORMAL, 1, true);
			CreateScoreEffect(0.1f, mScore);
			break;
		case Def.TILE_KIND.POP_CORN_GROW1:
			Util.SetPuzzleObjectImageName(mAnimeSprite, mGame.mTileData[104].imageIndecies[(int)mForm], new Vector3(1.0f, 1.0f, 1.0f), false);
			changeAnime(Res.ANIMATION_INDEX.DROP_NORMAL, 1, true);
			CreateScoreEffect(0.1f, mScore);
			break;
		case Def.TILE_KIND.POP_CORN_GROW2:
			changeAnime(Res.ANIMATION_INDEX.DROP_EXPLOSION, 1, false);
			CreateScoreEffect(0.1f, mScore);
			break;
		
		case Def.TILE_KIND.MARSHMALLOW:
			changeAnime(Res.ANIMATION_INDEX.DROP_EXPLOSION, 1, false );
			Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.MARSHMALLOW_EXP, mManager.mRoot, new Vector3(
							_transform.localPosition.x, _transform.localPosition.y, -2.0f), Vector3.one, 0.0f, 0.0f, true);
			CreateScoreEffect(0.1f, mScore);
			break;
		case Def.TILE_KIND.SMALL_POP_CORN_NORMAL:
			Util.SetPuzzleObjectImageName(mAnimeSprite, mGame.mTileData[117].imageIndecies[(int)mForm], new Vector3(1.0f, 1.0f, 1.0f), false);
			changeAnime(Res.ANIMATION_INDEX.DROP_NORMAL, 1, true);
			CreateScoreEffect(0.1f, mScore);
			break;
		case Def.TILE_KIND.SMALL_POP_CORN_GROW1:
			changeAnime(Res.ANIMATION_INDEX.DROP_EXPLOSION, 1, false);
			CreateScoreEffect(0.1f, mScore);
			break;

		case Def.TILE_KIND.CHOCOCHIPCOCKIE_BROWN:
   		case Def.TILE_KIND.CHOCOCHIPCOOKIE_COPPER:
        case Def.TILE_KIND.CHOCOCHIPCOOKIE_SILVER:
        case Def.TILE_KIND.CHOCOCHIPCOOKIE_GOLD:
			changeAnime(Res.ANIMATION_INDEX.DROP_EXPLOSION, 1, false);
			Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.EFFECT_EXPLOSION, mManager.mRoot, new Vector3(_transform.localPosition.x, _transform.localPosition.y, -2.0f), Vector3.one, 0.0f, 0.0f, true);
			CreateScoreEffect(0.1f, mScore);
			break;
		case Def.TILE_KIND.PEARL_OYSTER1:
		case Def.TILE_KIND.PEARL_OYSTER2:
			changeAnime(Res.ANIMATION_INDEX.DROP_NORMAL, 1, true);
			CreateScoreEffect(0.1f, mScore);
			break;
		case Def.TILE_KIND.SILK_HAT:
			changeAnime(Res.ANIMATION_INDEX.DROP_EXPLOSION, 1, false);
			CreateScoreEffect(0.1f, mScore);
			break;
		case Def.TILE_KIND.EXTRA_STAR:
			changeAnime(Res.ANIMATION_INDEX.DROP_EXPLOSION, 1, false);
			CreateScoreEffect(0.1f, mScore);
			break;
		case Def.TILE_KIND.MARSHMALLOW2:
			changeAnime(Res.ANIMATION_INDEX.DROP_NORMAL, 1, true);
			CreateScoreEffect(0.1f, mScore);
			break;
		case Def.TILE_KIND.SODA_0:
			Util.SetPuzzleObjectImageName(mAnimeSprite, mGame.mTileData[136].imageIndecies[(int)mForm], new Vector3(1.0f, 1.0f, 1.0f), false);
			changeAnime(Res.ANIMATION_INDEX.DROP_NORMAL, 1, true);
			CreateScoreEffect(0.1f, mScore);
			break;
		case Def.TILE_KIND.SODA_1:
			Util.SetPuzzleObjectImageName(mAnimeSprite, mGame.mTileData[137].imageIndecies[(int)mForm], new Vector3(1.0f, 1.0f, 1.0f), false);
			changeAnime(Res.ANIMATION_INDEX.DROP_NORMAL, 1, true);
			CreateScoreEffect(0.1f, mScore);
			break;
		case Def.TILE_KIND.SODA_2:
			changeAnime(Res.ANIMATION_INDEX.DROP_EXPLOSION, 1, false);
			CreateScoreEffect(0.1f, mScore);
			break;
		default:

			// Default: ordinary pieces explode, and the burst effect depends on form and colour.
			changeAnime(Res.ANIMATION_INDEX.DROP_EXPLOSION, 1, false );

			if(isNormalForm){
				Res.ANIMATION_INDEX animation = Res.ANIMATION_INDEX.EFFECT_EXPLOSION;
				switch(mKind){
				case Def.TILE_KIND.COLOR0:
					animation = Res.ANIMATION_INDEX.EFFECT_EXPLOSION_R;
					break;
				case Def.TILE_KIND.COLOR1:
					animation = Res.ANIMATION_INDEX.EFFECT_EXPLOSION_R;
					break;
				case Def.TILE_KIND.COLOR2:
					animation = Res.ANIMATION_INDEX.EFFECT_EXPLOSION_R;
					break;
				case Def.TILE_KIND.COLOR3:
					animation = Res.ANIMATION_INDEX.EFFECT_EXPLOSION_R;
					break;
				case Def.TILE_KIND.COLOR4:
					animation = Res.ANIMATION_INDEX.EFFECT_EXPLOSION_R;
					break;
				case Def.TILE_KIND.COLOR5:
					animation = Res.ANIMATION_INDEX.EFFECT_EXPLOSION_R;
					break;
				default:
					animation = Res.ANIMATION_INDEX.EFFECT_EXPLOSION;
					break;
				}
				
				if(animation == Res.ANIMATION_INDEX.EFFECT_EXPLOSION_R){
					// Normal-form COLOR0 to COLOR5 take a pooled burst indexed by kind, so no new
					// object is made. If the pool hands back null, no burst shows but the score is
					// still added.
					OneShotAnime_ER _anim = mManager.mOneShotAnimeERPoolArray[(int)mKind].GetObject();
					if(_anim != null){
						_anim.Reset( new Vector3(
							_transform.localPosition.x, _transform.localPosition.y, -2.0f), Vector3.one, 0.0f
						);
					}
				}else{
					Util.CreateOneShotAnime("Effect_1", animation, mManager.mRoot, new Vector3(
						_transform.localPosition.x, _transform.localPosition.y, -2.0f), Vector3.one, 0.0f, 0.0f, true);
				}
			}else if(mForm == Def.TILE_FORM.TIMER){
				// TIMER pieces also take the pooled burst indexed by their kind.
				OneShotAnime_ER _anim = mManager.mOneShotAnimeERPoolArray[(int)mKind].GetObject();
				if(_anim != null){
					_anim.Reset( new Vector3(
						_transform.localPosition.x, _transform.localPosition.y, -2.0f), Vector3.one, 0.0f
					);
				}

			}else if (mForm == Def.TILE_FORM.COTTONCANDY){
				Util.CreateOneShotAnime("Effect_2", Res.ANIMATION_INDEX.BALOON_EXPLOSION, mManager.mRoot, new Vector3(
					_transform.localPosition.x, _transform.localPosition.y, -2.0f), Vector3.one, 0.0f, 0.0f, true);
			}else{
				Util.CreateOneShotAnime("Effect_2", Res.ANIMATION_INDEX.EFFECT_EXPLOSION, mManager.mRoot, new Vector3(
					_transform.localPosition.x, _transform.localPosition.y, -2.0f), Vector3.one, 0.0f, 0.0f, true);

			}
			// The only place this routine's score is added; a zero score adds and shows nothing.
			CreateScoreEffect(0.1f, mScore);
			break;
		}
	}
	
	/// <summary>
	/// Waits for the explosion animation; CRUSHEND is a resting state that other code acts on.
	/// </summary>
	protected virtual void stateCrush()
	{
		if( mAnimeFinished )
		{
			changeState( TILE_STATE.CRUSHEND );
		}

	}
	
	/// <summary>
	/// After the first bomb animation the piece becomes a BOMB_B waiting to blast again.
	/// </summary>
	private void stateBomb()
	{
		if (mAnimeFinished)
		{
			stayBombB();
		}
	}
	
	/// <summary>
	/// Secret reveal. For 0.6 s the scale pulses up to 0.2 above normal, peaking at 0.3 s, and from
	/// 0.2 s the rotation eases up to 360 degrees; at 0.4 s it is 360 times sin(pi/4), about 255
	/// degrees. Then scale and rotation reset, the burst effect starts and the timer is parked at
	/// 4096.
	/// </summary>
	private void stateSecret()
	{
		if( mStateTimer < 4096.0f )
		{
			mStateTimer += Time.deltaTime;
			if( mStateTimer < 0.6f )
			{
				float zoom = Def.TILE_SCALE + 0.2f * Mathf.Sin( Mathf.PI * mStateTimer / 0.6f );
				float rota = 0.0f;
				if( mStateTimer >= 0.2f )
				{
					rota = 360.0f * Mathf.Sin( Mathf.PI * 0.5f * ( mStateTimer - 0.2f ) / ( 0.6f - 0.2f ) );
				}
				
				transform.localScale = new Vector3( zoom, zoom, 1.0f );
				transform.localRotation = Quaternion.Euler( new Vector3( 0.0f, 0.0f, rota ) );
			}
			else
			{
				transform.localScale = new Vector3( Def.TILE_SCALE, Def.TILE_SCALE, 1.0f );
				transform.localRotation = Quaternion.Euler( new Vector3( 0.0f, 0.0f, 0.0f ) );
				
				OneShotAnime_UDK _anim = Util.CreateOneShotAnimeUDK("Effect_scandy_explosion", Res.ANIMATION_INDEX.EFFECT_SCANDY_EXPLOSION, gameObject, new Vector3(
					0.0f, 0.0f, -2.0f), Vector3.one, 0.0f, 0.0f, true);
				
				Dictionary<string, string> _dict = new Dictionary<string, string>
				{
					{"01","WAIT_FINISHED"},
				};
				
				// If the burst effect accepts a trigger on key "01", OnUserDataKey opens the gate
				// mid-animation; otherwise the gate is open at once.
				if(_anim.AddUserDataTrigger("root", _dict, OnUserDataKey)){
					// トリガーセットになった
					mAnimeWaitFinished = false;
					mAnimeWaitTriggerDict = _dict;
				}else{
					// トリガーセットになってない、アニメーション終了時に即セットされる
					mAnimeWaitFinished = true;
					mAnimeWaitTriggerDict = null;
				}
				mStateTimer = 4096.0f;
			}
		}
		else if( mAnimeWaitFinished )
		{
			// The reveal ends here: sound, then staySecretCandy turns the piece into its recorded
			// kind.
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_SCANDY_ITEM_APPEAR ,2);
			
			staySecretCandy();
		}
	}

	/// <summary>
	/// Waits for the countdown one-shot, or goes on at once if there is none. It then destroys the
	/// one-shot, redraws the count from mTimerRemainBuf and passes through TIMEREFFECTEND back to
	/// STAY.
	/// </summary>
	private void stateTimerEffect()
	{

		if (mTimerOneShotAnime != null)
		{
			TimerAnimeFinished = mTimerOneShotAnime.IsAnimationFinished();
		}
		else
		{
			TimerAnimeFinished = true;
		}

		if (TimerAnimeFinished)
		{
			if (mTimerOneShotAnime != null)
			{
				GameObject.Destroy(mTimerOneShotAnime.gameObject);
				mTimerOneShotAnime = null;
			}
			int[] replaceArray;
			ChangeTimerCountAnime(out replaceArray, mTimerRemainBuf, true);
			changeState( TILE_STATE.TIMEREFFECTEND );
		}
	}
	
	/// <summary>
	/// On the first tick it applies the stored kind and form; a matchable piece whose form or kind
	/// really changes is first taken off the grid. It then waits for the transition animation, or
	/// for a queued popcorn hit, before reloading data, reclassifying, rolling new timer or move
	/// counts, and then either chaining the next popcorn stage or settling the piece and checking
	/// for a match.
	/// </summary>
	protected virtual void stateChangeForm()
	{
		if( !mTargetUsed )
		{
			if (isCanMuch)
			{
                if (mForm != mTargetForm || mTargetKind != Def.TILE_KIND.NONE)
                {
					mManager.RemoveCandy(this, true);
                }
			}
			
			if( mForm != mTargetForm )
			{
				setForm(mTargetForm);
			}
			if( mTargetKind != Def.TILE_KIND.NONE )
			{
				setKind(mTargetKind);
			}
			
			mTargetUsed = true;
		}

		if (mAnimeFinished || (isPopCorn && mReserveCrush > 0))
		{

			// Flags from before the change are kept here, because
			// UpdateJudgementConditionFromKindForm below overwrites them.
			bool isScandy = isSecretCandy;
			bool isPreSilkHat = isSilkHat;
			bool isPreMakeCandy = isMakedCandy;
			// An oyster that has turned into a pearl redraws from its new kind's data and shows
			// the entry effect.
			if (isPearlOyster && mForm == Def.TILE_FORM.PEARL)
			{
				UpdateTileDataFromKind();	// シルクハットやパールに戻すとこはデータから画像を戻す
				CreateEnterEffect();

			}
			else if (isPreSilkHat || isAppearSilkHat || isMakedCandy)
			{
				UpdateTileDataFromKind();	// シルクハットやパールに戻すとこはデータから画像を戻す
			}

			UpdateJudgementConditionFromKindForm();

			// シークレットキャンディだった場合、タイマータイルなら残り数を再度決定しなおす
			if (isScandy && isTimer)
			{
				// A secret candy that became a timer gets a random count from the manager, and its
				// count animation is rebuilt. SetTimerRemain works here because isTimer was just
				// recomputed.
				SetTimerRemain(mManager.RandomSecretTimerRemein());
				if (mTimerCountAnime != null)
				{
					GameObject.Destroy(mTimerCountAnime.gameObject);
					mTimerCountAnime = null;
				}
				Vector3 pos = new Vector3(0.0f, 0.0f, TIMER_EFFECT_Z_NUMBER);
				int[] replaceArray = null;
				ChangeTimerCountAnime(out replaceArray, TimerRemain);
				mTimerCountAnime = Util.CreateLoopAnime(
					"TimerNum"
					, Res.ANIMATION_INDEX.EFFECT_TIMER_COUNT
					, replaceArray
					, SDGraphics.LoadImage(Res.IMAGE.INGAME)
					, gameObject
					, pos
					, Vector3.one
					, 0.0f
					, 0.0f
					, 0
				);
			}

			// シークレットキャンディだった場合、アドバンスト瞬殺キャンディなら残り数を再度決定しなおす
			else if (isScandy && isAddMove)
			{
				// A secret candy that became an add-move piece gets a random move count.
				SetAddMoveNum(mManager.RandomSecretAddMoveNum());
			}

			// シルクハットだった場合、アドバンスト瞬殺キャンディなら残り数を再度決定しなおす
			if (isPreSilkHat)
			{
				// Marks that this piece came out of a silk hat; changeForm reads isAppearSilkHat
				// for the revert animation.
				isSilkHatChaged = true;
				isAppearSilkHat = true;
			}
			if (isPreSilkHat && isAddMove)
			{	
				SetAddMoveNum(mManager.RandomSecretAddMoveNum());
			}
            
			// Queued hits: each one used here starts another BeginCrush aimed at the next stage.
			// The last stage crushes with NONE and drops the queue. Example: POP_CORN_NORMAL with
			// 2 queued leaves 1 and asks for GROW1; if it comes back here as GROW1 with 1 left, it
			// asks for GROW2.
			if (isPopCorn && mReserveCrush > 0)
			{
				mReserveCrush--;
				stay();
				switch (mKind)
				{
				case Def.TILE_KIND.POP_CORN_NORMAL:
					mManager.BeginCrush(this, 0.0f, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.POP_CORN_GROW1, Def.TILE_FORM.NORMAL, 30, 0);
					break;
				case Def.TILE_KIND.POP_CORN_GROW1:
					mManager.BeginCrush(this, 0.0f, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.POP_CORN_GROW2, Def.TILE_FORM.NORMAL, 30, 0);
					break;
				case Def.TILE_KIND.POP_CORN_GROW2:
					mManager.BeginCrush(this, 0.0f, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, 30, 0);
					mReserveCrush = 0;
					break;
				case Def.TILE_KIND.SMALL_POP_CORN_NORMAL:
					mManager.BeginCrush(this, 0.0f, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.SMALL_POP_CORN_GROW1, Def.TILE_FORM.NORMAL, 30, 0);
					break;
				case Def.TILE_KIND.SMALL_POP_CORN_GROW1:
					mManager.BeginCrush(this, 0.0f, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, 30, 0);
					mReserveCrush = 0;
					break;
				case Def.TILE_KIND.SODA_0:
					mManager.BeginCrush(this, 0.0f, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.SODA_1, Def.TILE_FORM.NORMAL, 30, 0);
					break;
				case Def.TILE_KIND.SODA_1:
					mManager.BeginCrush(this, 0.0f, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.SODA_2, Def.TILE_FORM.NORMAL, 30, 0);
					break;
				case Def.TILE_KIND.SODA_2:
					mManager.BeginCrush(this, 0.0f, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, 30, 0);
					mReserveCrush = 0;
					break;
				}
			} else { 
				// Normal finish: back to STAY. A resting piece is placed on the grid again and
				// checked for a match at its cell; a piece that just became a made candy goes to
				// the manager's list instead.
				stay();
				
				if( mFallState == TILE_FALL_STATE.STAY )
				{
					mManager.RemoveCandy(this, true);
					mManager.PlaceCandy( mTilePos, this );
					
					//挙動の整理が面倒なので、落下終了時にゴールドキャンディに変化し、CrushCountが規定値数を越えていた場合、
					//3つ以上並んでなくてもゴールドキャンディ同士はどうせ消えるので消しちゃう
					if (isMakedCandy && !isPreMakeCandy)
					{
						mManager.mChangeFormYellowCandyList.Add(this);
					}
					else if( mManager.IsThreeOrMoreGather( mTilePos ) )
					{
						mManager.AddCombo( false );
						if( UnityEngine.Random.Range(0, 100) < 50 )
						{
							mManager.CrushTile( this, Def.DIR.DOWN );
						}
						else
						{
							mManager.CrushTile( this, Def.DIR.RIGHT );
						}
					}
				} else if( isScandy || isMakedCandy )
				{
					// A falling secret or made candy is placed on the grid again only once its
					// fall has ended.
					if (mFallState == TILE_FALL_STATE.FALLEND)
					{
						mManager.RemoveCandy(this, true);
						mManager.PlaceCandy(mTilePos, this);
					}
				}

			}
		}
	}

	//=================================================
	// accessor
	//-------------------------------------------------
	public void setKind( Def.TILE_KIND kind )
	{
		// Does not refresh mData or the flags; follow it with
		// UpdateJudgementConditionFromKindForm, and with UpdateTileDataFromKind when tile data
		// matters.
		mKind = kind;
	}
	
	public Def.TILE_KIND getKind()
	{
		return mKind;
	}
	
	public void setForm( Def.TILE_FORM form )
	{
		mForm = form;
	}
	
	public Def.TILE_FORM getForm()
	{
		return mForm;
	}
	
	public TILE_STATE GetState()
	{
		return mState;
	}
	
	public TILE_FALL_STATE GetFallState()
	{
		return mFallState;
	}
	
	public Vector2 GetFallVelocity()
	{
		return mFallVelocity;
	}
	
	public Def.TILE_FORM GetNextForm()
	{
		return mNextForm;
	}
	
	public Def.TILE_KIND GetNextKind()
	{
		return mNextKind;
	}
	//===================================================
	
	public bool IsPlayChangeForm()
	{
		// True while a deferred change is waiting or the change animation is running.
		if( mFormChangeWaitTimer > 0.0f || mState == TILE_STATE.CHANGEFORM )
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// The same groups that make isCanMuch false, without the SPECIAL kind.
	/// </summary>
	public bool IsNotMargeRainBow()
	{
		return(isExitableTile || isPair || isFCookie || isPopCorn || isExitableLemonTile || isMarshmallow || isPearlOyster || isSilkHat);
	}

	//----	以下は非Def.TILE_KINDのフィールドへのアクセス方法
	public void setTilePos( int x, int y )
	{
		// ToRecycle uses (-1,-1) to detach the piece.
		mTilePos = new IntVector2(x,y);
	}
	
	public IntVector2 getTilePos()
	{
		return mTilePos;
	}
	
	/// <summary>
	/// Oysters are fixed; everything else depends on the current state.
	/// </summary>
	public bool isMovable()
	{
		if (isPearlOyster)
		{
			return false;
		}
		return isMovableState();
	}
	public bool isMovableState()
	{
		// Movable only while resting or held, with no fall, bomb or crush delay running and no
		// timer countdown playing.
		if( mFallState != TILE_FALL_STATE.STAY || mBombWaitTimer > 0.0f || mCrushWaitTimer > 0.0f || (isTimer && mState == TILE_STATE.TIMEREFFECT) )
		{
			return false;
		}

		if( mState == TILE_STATE.STAY || mState == TILE_STATE.FLOAT )
		{
			return true;
		}
		return false;
	}

	public bool isSwapMove()
	{
		// Covers moving and resting swap-like states, so a piece still counts as swap-moved until
		// something moves it out of an END state.
		if( mState == TILE_STATE.SWAP || mState == TILE_STATE.SWAPEND
			|| mState == TILE_STATE.RETURN || mState == TILE_STATE.RETURNEND
			|| mState == TILE_STATE.GIMMICKMOVE || mState == TILE_STATE.GIMMICKMOVEEND )
		{
			return true;
		}
		
		return false;
	}
	
	public bool isFallable()
	{
		// Oysters never fall. CHANGEFORM and SECRET may fall, so a piece can drop while it is
		// transforming.
		if (isPearlOyster)
		{
			return false;
		}
		if( mState == TILE_STATE.STAY || mState == TILE_STATE.FLOAT || mState == TILE_STATE.CHANGEFORM || mState == TILE_STATE.SECRET )
		{
			return true;
		}
		return false;
	}
	
	private IntVector2 fallTargetCheck( out bool warpflag )
	{
		// Attribute pieces never fall. Callers treat x == -1 as no target.
		if( isAttributeTile )
		{
			warpflag = false;
			return IntVector2.NullVector;
		}
		
		bool isSpecialOrReserve = isExitableTile || isExitableLemonTile;
			
		IntVector2 ret = mManager.SearchFallTarget( mTilePos, isSpecialOrReserve, out warpflag );
		
		return ret;
	}
	
	/// <summary>
	/// Returns to STAY with the idle animation, or with the bomb-wait animation while a bomb delay
	/// runs; the animation changes even when the piece was already in STAY.
	/// </summary>
	public virtual void stay()
	{
		mFallResistTime = 0.0f;
		
		changeState( TILE_STATE.STAY );
		
		if( mBombWaitTimer > 0.0f)
		{
			changeAnime(Res.ANIMATION_INDEX.DROP_GLOW_BOM_WAIT, 0, false );
		}
		else
		{
			SetStayAnimation();
		}
	}
	
	/// <summary>
	/// Turns a first-stage bomb into BOMB_B with a 2 s delay and redraws it from mData for the new
	/// form. stateStay fires BeginCrush when the delay ends.
	/// </summary>
	public void stayBombB()
	{
		setBombTimer(2.0f);
		setForm( Def.TILE_FORM.BOMB_B );
		UpdateJudgementConditionFromKindForm();
		
		mFallResistTime = 0.0f;
		
		changeState( TILE_STATE.STAY );
		
		Util.SetPuzzleObjectImageName(mAnimeSprite, mData.imageIndecies[(int)mForm], new Vector3(1.0f, 1.0f, 1.0f), false);
		changeAnime(Res.ANIMATION_INDEX.DROP_GLOW_BOM_WAIT, 0, false );
	}
	
	public void selectFloat()
	{
		// Records the pointer origin for drag thresholds, then holds the piece in FLOAT with the
		// tap glow.
		Vector3 pos = Input.mousePosition;
		mDragOriginPos = new Vector2( pos.x, pos.y );
		
		changeState( TILE_STATE.FLOAT );
		if (mAnimeSprite.mCurrentAnimation == stayAnimation && mAnimeSprite.mPlayCount == 0 && mAnimeSprite._sprite.IsPlaying())
		{
			changeAnime(TapAnimation, 0, false );
		}
		else
		{
			changeAnime(TapAnimation, 0, false );
		}
	}
	
	public void move( TILE_STATE newState, Def.DIR dir )
	{

		// Starts an eased one-cell move from the current position and drops a cursor effect at z 2
		// on the board root.
		mMoveOriginPos = new Vector2(_transform.localPosition.x, _transform.localPosition.y );
		
		mMoveDirection = dir;
		mMoveProgression = 0.0f;
		
		changeState( newState );
		
		Util.CreateOneShotAnime("Effect_mv", Res.ANIMATION_INDEX.EFFECT_CHANGE_CURSOR, mManager.mRoot, new Vector3(
					_transform.localPosition.x, _transform.localPosition.y, 2.0f), Vector3.one, 0.0f, 0.0f, true);
	}

	public void TelepoAndMove( TILE_STATE newState, Def.DIR dir, Vector3 newPos ) 
	{
		
		// Same as move but from a given start. The transform is not moved here, so the piece jumps
		// there on the next state tick.
		mMoveOriginPos = new Vector2( newPos.x, newPos.y);
		
		mMoveDirection = dir;
		mMoveProgression = 0.0f;
		
		changeState( newState );
		
		Util.CreateOneShotAnime("Effect_mv", Res.ANIMATION_INDEX.EFFECT_CHANGE_CURSOR, mManager.mRoot, new Vector3(
					newPos.x, newPos.y, 2.0f), Vector3.one, 0.0f, 0.0f, true);
	}

	public void MoveByGimmick( TILE_STATE newState, Def.DIR dir, float speed )
	{
		// Like move, but with a caller-given speed and no cursor effect.
		mMoveOriginPos = new Vector2(_transform.localPosition.x, _transform.localPosition.y );
		
		mMoveDirection = dir;
		mMoveProgression = 0.0f;
		
		mGimmickMoveSpd = speed;
		
		changeState( newState );
	}
	
	public void staySecretCandy()
	{
		// Maps the recorded secret kind onto an immediate changeForm. Most kinds keep the colour;
		// rainbow becomes the SPECIAL kind; any kind not listed, NONE included, becomes WAVE_H.
		// The piece is still classified as secret here, so changeForm keeps mSecretKind and plays
		// the after-change animation with an entry effect.
		switch( mSecretKind )
		{
		case Def.SECRET_CANDY_KIND.WAVE_V:
			changeForm( mKind, Def.TILE_FORM.WAVE_V, 0.0f, 0.0f );
			break;
		case Def.SECRET_CANDY_KIND.BOMB:
			changeForm( mKind, Def.TILE_FORM.BOMB, 0.0f, 0.0f );
			break;
		case Def.SECRET_CANDY_KIND.RAINBOW:
			changeForm( Def.TILE_KIND.SPECIAL, Def.TILE_FORM.RAINBOW, 0.0f, 0.0f );
			break;
		case Def.SECRET_CANDY_KIND.TIMER:
			changeForm( mKind, Def.TILE_FORM.TIMER, 0.0f, 0.0f );
			break;
		case Def.SECRET_CANDY_KIND.JEWEL:
			changeForm( mKind, Def.TILE_FORM.JEWEL, 0.0f, 0.0f );
			break;
		case Def.SECRET_CANDY_KIND.FCOOKIE_1:
			changeForm(Def.TILE_KIND.FCOOKIE_1, Def.TILE_FORM.NORMAL, 0.0f, 0.0f);
			break;
		case Def.SECRET_CANDY_KIND.POP_CORN_NORMAL:
			changeForm(Def.TILE_KIND.POP_CORN_NORMAL, Def.TILE_FORM.NORMAL, 0.0f, 0.0f);
			break;
		default:
			changeForm( mKind, Def.TILE_FORM.WAVE_H, 0.0f, 0.0f );
			break;
		case Def.SECRET_CANDY_KIND.ADDMOVE:
			changeForm( mKind, Def.TILE_FORM.ADDMOVE, 0.0f, 0.0f );
			break;
		case Def.SECRET_CANDY_KIND.SMALL_POP_CORN_NORMAL:
			changeForm(Def.TILE_KIND.SMALL_POP_CORN_NORMAL, Def.TILE_FORM.NORMAL, 0.0f, 0.0f);
			break;
		case Def.SECRET_CANDY_KIND.COLORSUGAR:
			changeForm( mKind, Def.TILE_FORM.COLORSUGAR, 0.0f, 0.0f );
			break;
		case Def.SECRET_CANDY_KIND.MARSHMALLOW:
			changeForm(Def.TILE_KIND.MARSHMALLOW, Def.TILE_FORM.NORMAL, 0.0f, 0.0f);
			break;
		case Def.SECRET_CANDY_KIND.MARSHMALLOW2:
			changeForm(Def.TILE_KIND.MARSHMALLOW2, Def.TILE_FORM.NORMAL, 0.0f, 0.0f);
			break;
		case Def.SECRET_CANDY_KIND.SODA:
			changeForm(Def.TILE_KIND.SODA_0, Def.TILE_FORM.NORMAL, 0.0f, 0.0f);
			break;
		}
	}

	//FillTile　キャンデーの爆発演出　爆発タイス終了時発生
	public bool crush( float waitTime, Def.EFFECT_OVERRIDE effectOverride = Def.EFFECT_OVERRIDE.NORMAL, int score = 0, Def.TILE_KIND nextKind = Def.TILE_KIND.NONE, Def.TILE_FORM nextForm = Def.TILE_FORM.NORMAL, int bombSize = 0 )
	{
		// Arms the explosion. It succeeds only if the piece is not already in CRUSHWAIT, so a
		// second request during the wait returns false. Multi-stage kinds then advance along a
		// fixed chain whatever nextKind says; oysters and silk hats get their next kind from the
		// manager; every other kind takes nextKind. Fixed scores apply for timers, jewels (2500),
		// balloons (100) and pearls (1000).
		if( changeState( TILE_STATE.CRUSHWAIT ) )
		{
			mCrushWaitTimer = waitTime;
			
			mEffectOverride = effectOverride;
			mNextForm = nextForm;
			mScore = score;
			
			switch (mKind)
			{
			case Def.TILE_KIND.FCOOKIE_2:
				mNextKind = Def.TILE_KIND.FCOOKIE_1;
				break;
			case Def.TILE_KIND.FCOOKIE_3:
				mNextKind = Def.TILE_KIND.FCOOKIE_2;
				break;
			case Def.TILE_KIND.POP_CORN_NORMAL:
				mNextKind = Def.TILE_KIND.POP_CORN_GROW1;
				break;
			case Def.TILE_KIND.POP_CORN_GROW1:
				mNextKind = Def.TILE_KIND.POP_CORN_GROW2;
				break;
			case Def.TILE_KIND.SMALL_POP_CORN_NORMAL:
				mNextKind = Def.TILE_KIND.SMALL_POP_CORN_GROW1;
				break;
			case Def.TILE_KIND.PEARL_OYSTER1:
				mNextKind = mManager.RandomCandy();
				mNextForm = Def.TILE_FORM.PEARL;
				mScore = 30;
				break;
			case Def.TILE_KIND.PEARL_OYSTER2:
				mNextKind = Def.TILE_KIND.PEARL_OYSTER1;
				mScore = 30;
				break;
			case Def.TILE_KIND.SILK_HAT:
				mManager.RandamSilkHatKind(out mNextKind, out mNextForm);
				break;
			case Def.TILE_KIND.MARSHMALLOW2:
				mNextKind = Def.TILE_KIND.MARSHMALLOW;
				break;
			case Def.TILE_KIND.SODA_0:
				mNextKind = Def.TILE_KIND.SODA_1;
				break;
			case Def.TILE_KIND.SODA_1:
				mNextKind = Def.TILE_KIND.SODA_2;
				break;
			default:
				if (mKind == Def.TILE_KIND.POP_CORN_GROW2 || mKind == Def.TILE_KIND.SMALL_POP_CORN_GROW1 || mKind == Def.TILE_KIND.SODA_2)
				{
					// Final popcorn and soda stages leave the manager's reserved list once their
					// last crush is armed.
					mManager.RemoveCrushReservedCandy(this);
				}
				if (getForm() == Def.TILE_FORM.TIMER && Def.TIMER_CRUSH_SCORE > 0)
				{
					mScore = Def.TIMER_CRUSH_SCORE;
				}
				if (getForm() == Def.TILE_FORM.JEWEL)
				{
					mScore = 2500;
				}
				if (getForm() == Def.TILE_FORM.COTTONCANDY)
				{
					mScore = 100;
				}
				if (getForm() == Def.TILE_FORM.PEARL)
				{
					mScore = 1000;
				}
				mNextKind = nextKind;
				break;
			}
			mBombSize = bombSize;
			return true;
		}
		return false;
	}

	public bool ArroundTileCrush(float timer, bool side = false)
	{
		// Reaction to a neighbouring crush. A busy piece never crushes; a busy popcorn piece that
		// is changing form or already crushing queues a hit unless the manager's mCheckPopCorn is
		// set, and still returns false. A resting multi-stage piece crushes toward its next stage
		// and returns true; other kinds return false. For SILK_HAT and PEARL_OYSTER1 the kind
		// passed here is replaced inside crush.
		if(mState != TILE_STATE.STAY)
		{
			if(isPopCorn && !mManager.mCheckPopCorn)
			{
				if (mState == TILE_STATE.CHANGEFORM ||
					mState == TILE_STATE.CRUSH ||
					mState == TILE_STATE.CRUSHEND ||
					mState == TILE_STATE.CRUSHWAIT)
				{
					mReserveCrush++;
				}
			}
			return false;
		}
		switch (mKind)
		{
            case Def.TILE_KIND.CHOCOCHIPCOCKIE_BROWN:
            case Def.TILE_KIND.CHOCOCHIPCOOKIE_COPPER:
            case Def.TILE_KIND.CHOCOCHIPCOOKIE_SILVER:
            case Def.TILE_KIND.CHOCOCHIPCOOKIE_GOLD:
            case Def.TILE_KIND.EXTRA_STAR:
			case Def.TILE_KIND.FCOOKIE_1:
				crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, 0);
				return true;
			case Def.TILE_KIND.FCOOKIE_2:
				crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.FCOOKIE_1, Def.TILE_FORM.NORMAL, 0);
				return true;
			case Def.TILE_KIND.FCOOKIE_3:
				crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.FCOOKIE_2, Def.TILE_FORM.NORMAL, 0);
				return true;
			case Def.TILE_KIND.POP_CORN_NORMAL:
				crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.POP_CORN_GROW1, Def.TILE_FORM.NORMAL, 0);
				return true;
			case Def.TILE_KIND.POP_CORN_GROW1:
				crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.POP_CORN_GROW2, Def.TILE_FORM.NORMAL, 0);
				return true;
			case Def.TILE_KIND.POP_CORN_GROW2:
				crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, 0);
				return true;
			case Def.TILE_KIND.MARSHMALLOW:
				crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 50, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, 0);
				return true;
            case Def.TILE_KIND.SMALL_POP_CORN_NORMAL:
                crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.SMALL_POP_CORN_GROW1, Def.TILE_FORM.NORMAL, 0);
                return true;
            case Def.TILE_KIND.SMALL_POP_CORN_GROW1:
                crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, 0);
                return true;
			case Def.TILE_KIND.PEARL_OYSTER1:
				crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.NONE, Def.TILE_FORM.PEARL, 0);
				return true;
			case Def.TILE_KIND.PEARL_OYSTER2:
				crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.PEARL_OYSTER1, Def.TILE_FORM.NORMAL, 0);
				return true;
			case Def.TILE_KIND.SILK_HAT:
				crush(timer, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_CLASH_SCORE, Def.TILE_KIND.COLOR0, Def.TILE_FORM.NORMAL, 0);
				return true;
			case Def.TILE_KIND.MARSHMALLOW2:
				crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 50, Def.TILE_KIND.MARSHMALLOW, Def.TILE_FORM.NORMAL, 0);
				return true;
			case Def.TILE_KIND.SODA_0:
				crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.SODA_1, Def.TILE_FORM.NORMAL, 0);
				return true;
			case Def.TILE_KIND.SODA_1:
				crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.SODA_2, Def.TILE_FORM.NORMAL, 0);
				return true;
			case Def.TILE_KIND.SODA_2:
				crush(timer, Def.EFFECT_OVERRIDE.NORMAL, 30, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, 0);
				return true;
			default:
				return false;
		}
	}

	public void bomb()
	{
		// Enters BOMB with the explosion animation; stateBomb waits for its end before stayBombB.
		changeState( TILE_STATE.BOMB );
		
		changeAnime(Res.ANIMATION_INDEX.DROP_EXPLOSION, 1, false );
		Util.CreateOneShotAnime("Effect_bomb", Res.ANIMATION_INDEX.EFFECT_BOMB_EXPLOSION, mManager.mRoot, new Vector3(
					_transform.localPosition.x, _transform.localPosition.y , -2.0f), Vector3.one, 0.0f, 0.0f, true);
	}
	
	public void secret()
	{
		// Starts the reveal with the timer at 0. The piece stops being matchable until
		// stateChangeForm reclassifies it.
		changeState( TILE_STATE.SECRET );
		mStateTimer = 0.0f;
		
		isCanMuch = false;
		
		isSecretCandyChanged = true;
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_SCANDY_ROT ,-1);
	}
	
	// アニメーションでキーフレームを伝えるときのDelegate
	public void OnUserDataKey(SsPart part,SsAttrValueInterface val){
		// Opens the reveal gate when the effect's user-data key maps to WAIT_FINISHED in the
		// stored dictionary.
		SsUserDataKeyValue _udk = val as SsUserDataKeyValue;
		if(_udk != null){
			string _value;
			if(mAnimeWaitTriggerDict.TryGetValue(_udk.String, out _value)){
				if(_value.CompareTo("WAIT_FINISHED") == 0){
					mAnimeWaitFinished = true;
				}
			}
		}
	}
	
	//-------------------------------------------------
	public void fall( IntVector2 targetPos )
	{
		// Straight or diagonal fall. The piece leaves its grid cell and reserves the target. On a
		// straight drop, if the piece one cell beyond the target in the fall direction is still
		// falling, its velocity is copied so the two move together. FALL is set last, after all
		// coordinates are ready.
		mManager.RemoveCandy(this, true);
		mManager.MoveTempCandy( this, targetPos );
		
		mFallTarget = targetPos;
		mFallVelocity = new Vector2( 0.0f, -Def.GRAVITY * Def.FALL_INIT_SPEED_RATIO );
		
		if( mTilePos.x == targetPos.x )
		{
			PuzzleTile topTile = mManager.GetCandy(targetPos.x, targetPos.y-1, true);
			if( topTile != null && topTile.GetFallState() == TILE_FALL_STATE.FALL ) {
				mFallVelocity = topTile.GetFallVelocity();
			}
		}
		
		mFallStartCoords = mManager.GetDefaultCoords( mTilePos );
		mFallTargetCoords = mManager.GetDefaultCoords( mFallTarget );
		mFallUnderCoords = mManager.GetDefaultCoords( new IntVector2( mTilePos.x, mTilePos.y-1 ) );

		if (mFallTargetWarpIn)
		{
			SetAlpha(1.0f);
		}
		mFallTargetWarpIn = false;

		mFallState = TILE_FALL_STATE.FALL;
	}

	/// <summary>
	/// Fall into a warp entrance. The reservation goes to the cell below the exit, the leg ends at
	/// the entrance threshold with fading on, and velocity can come from a piece still falling two
	/// cells below the exit.
	/// </summary>
	public void warpfall(IntVector2 targetPos)
	{
		mManager.RemoveCandy(this, true);
		PuzzleAttribute warp = mManager.GetAttribute(targetPos);
		mManager.MoveTempCandy(this, warp.warpTargetPos + new IntVector2(0, -1));

		mFallTarget = targetPos;
		mFallVelocity = new Vector2(0.0f, -Def.GRAVITY * Def.FALL_INIT_SPEED_RATIO);

		PuzzleTile topTile = mManager.GetCandy(warp.warpTargetPos.x, warp.warpTargetPos.y - 2, true);
		if (topTile != null && topTile.GetFallState() == TILE_FALL_STATE.FALL)
		{
			mFallVelocity = topTile.GetFallVelocity();
		}

		mFallStartCoords = mManager.GetDefaultCoords(mTilePos);
		mFallTargetCoords = mManager.GetWarpInThrCoords(mFallTarget);
		mFallUnderCoords = mManager.GetDefaultCoords(new IntVector2(mTilePos.x, mTilePos.y - 1));
		mFallTargetWarpIn = true;

		mFallState = TILE_FALL_STATE.FALL;
		mManager.mWarpEffectPSs[targetPos.y, targetPos.x].Play();
		mManager.mWarpEffectPSs[warp.warpTargetPos.y, warp.warpTargetPos.x].Play();
	}
	
	public void fallEnd()
	{
		// Plays the landing animation unless a bomb is pending or the kind has none, then clears
		// mAnimeFinished.
		mFallState = TILE_FALL_STATE.FALLEND;
		if( mBombWaitTimer > 0.0f)
		{
		}
		else if( LandingAnimation != Res.ANIMATION_INDEX.NONE )
		{
			changeAnime(LandingAnimation, 1, true );
		}

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_BOUND ,-1);
		
		mAnimeFinished = false;
	}
	
	/// <summary>
	/// Starts a change of kind and form. Overlays that do not belong to the target are torn down
	/// first. With waitTime &gt; 0 the piece just rests and stateStay calls back here later with
	/// waitTime 0, passing neither revertSilkHat nor changeTurn. Otherwise the target image is set
	/// at once, a transition animation is chosen, the score effect plays, and CHANGEFORM applies
	/// the kind and form afterwards.
	/// </summary>
	public void changeForm( Def.TILE_KIND kind, Def.TILE_FORM form, float afterCrushTimer = 0f, float waitTime = 0f, int addScore = 0, bool revertSilkHat = false, bool changeTurn = false )
	{
		mTargetUsed = false;
		if( kind != Def.TILE_KIND.NONE )
		{
			mTargetKind = kind;
		}
		else
		{
			mTargetKind = mKind;
		}

		// シークレットキャンディ変身時のリセット
		if (form != Def.TILE_FORM.TIMER)
		{
			// タイマータイル以外なら残り時間をリセット
			ClearTimerRemain();
		}

		if (form != Def.TILE_FORM.JEWEL)
		{
			// ジュエルタイル以外ならエフェクト削除
			EraseJewelEffect();
		}

		if (form != Def.TILE_FORM.ADDMOVE)
		{
			ClearAddMove();
		}

		if (kind != Def.TILE_KIND.PAIR0_L && kind != Def.TILE_KIND.PAIR0_R)
		{
			ClearPairReach();
		}

		if (!isSecretCandy)
		{
			ClearSecretKind();
		}

		mFormChangeScore = addScore;
		mTargetForm = form;
		mCrushWaitTimer = afterCrushTimer;
		mFormChangeWaitTimer = waitTime;

		if( mFormChangeWaitTimer > 0.0f )
		{
			changeState( TILE_STATE.STAY );
		}
		else
		{
			// Candy branch. mKind is still the old kind, so the stage tests compare old against
			// target. Branch order decides the transition: silk hat revert, silk hat burst,
			// balloon, secret, cookie, popcorn or soda, marshmallow, oyster, then the generic
			// after-change with an entry effect.
			if (!isAttributeTile)
			{
				Util.SetPuzzleObjectImageName(mAnimeSprite, mGame.mTileData[(int)mTargetKind].imageIndecies[(int)mTargetForm], new Vector3(1.0f, 1.0f, 1.0f), false);

				if (revertSilkHat && isAppearSilkHat)
				{
					changeAnime(Res.ANIMATION_INDEX.EFFECT_SILK_HAT_REVERT, 1, true);
				}
				else if( isSilkHat )
				{
					changeAnime(Res.ANIMATION_INDEX.EFFECT_SILK_HAT_EXPLOSION, 1, true);
				}
				else if (mTargetForm == Def.TILE_FORM.COTTONCANDY)
				{
					changeAnime(Res.ANIMATION_INDEX.BALOON_APPEAR, 1, true);
				}
				else if( isSecretCandy )
				{
					changeAnime(Res.ANIMATION_INDEX.DROP_AFTER_CHANGE, 1, false );
					CreateEnterEffect();
				}
                else if (mTargetKind == Def.TILE_KIND.FCOOKIE_1 || mTargetKind == Def.TILE_KIND.FCOOKIE_2 || mTargetKind == Def.TILE_KIND.FCOOKIE_3)
                {
					
                    changeAnime(Res.ANIMATION_INDEX.DROP_NORMAL, 1, true);
              
                }
                else if (isPopCorn)
				{
					// Soda: 0 to 1 and 1 to 2 play the rise and mark the change; any other change
					// plays a fall animation for stages 1 and 2 and always drops queued hits.
					if (mKind == Def.TILE_KIND.SODA_0 || mKind == Def.TILE_KIND.SODA_1 || mKind == Def.TILE_KIND.SODA_2)
					{
						if (mKind == Def.TILE_KIND.SODA_0 && mTargetKind == Def.TILE_KIND.SODA_1)
						{
							isPopCornChaged = true;
							changeAnime(Res.ANIMATION_INDEX.DROP_SODA_UP1, 1, true);
						}
						else if (mKind == Def.TILE_KIND.SODA_1 && mTargetKind == Def.TILE_KIND.SODA_2)
						{
							isPopCornChaged = true;
							changeAnime(Res.ANIMATION_INDEX.DROP_SODA_UP2, 1, true);
						}
						else
						{
							if( mKind == Def.TILE_KIND.SODA_1 )
							{		
								changeAnime(Res.ANIMATION_INDEX.DROP_SODA_DOWN1, 1, true);
							}
							else if( mKind == Def.TILE_KIND.SODA_2 )
							{
								changeAnime(Res.ANIMATION_INDEX.DROP_SODA_DOWN2, 1, true);
							}
							mReserveCrush = 0;
						}
					}
					else if (mKind == Def.TILE_KIND.SMALL_POP_CORN_NORMAL && mTargetKind == Def.TILE_KIND.SMALL_POP_CORN_GROW1)
					{
						isPopCornChaged = true;
						changeAnime(Res.ANIMATION_INDEX.DROP_SMALLPOPCORN_UP1, 1, true);

					}
					else if (mKind == Def.TILE_KIND.SMALL_POP_CORN_GROW1 || mKind == Def.TILE_KIND.SMALL_POP_CORN_NORMAL)
					{
						changeAnime(Res.ANIMATION_INDEX.DROP_SMALLPOPCORN_DOWN1, 1, true);
						mReserveCrush = 0;
					}
					else if (mKind == Def.TILE_KIND.POP_CORN_NORMAL && mTargetKind == Def.TILE_KIND.POP_CORN_GROW1)
					{
						isPopCornChaged = true;
						changeAnime(Res.ANIMATION_INDEX.DROP_POPCORN_UP1, 1, true);

					}
					else if (mKind == Def.TILE_KIND.POP_CORN_GROW1 && mTargetKind == Def.TILE_KIND.POP_CORN_GROW2)
					{
						isPopCornChaged = true;
						changeAnime(Res.ANIMATION_INDEX.DROP_POPCORN_UP2, 1, true);
					}
					else
					{
						if (mKind == Def.TILE_KIND.POP_CORN_GROW1)
						{
							changeAnime(Res.ANIMATION_INDEX.DROP_POPCORN_DOWN1, 1, true);
						}
						else
						{
							changeAnime(Res.ANIMATION_INDEX.DROP_POPCORN_DOWN2, 1, true);
						}
						mReserveCrush = 0;
					}
				}
				else if (isMarshmallow)
				{
					if (mKind == Def.TILE_KIND.MARSHMALLOW2 && mTargetKind == Def.TILE_KIND.MARSHMALLOW)
					{
						// Losing the outer marshmallow layer swaps to a fixed tile-data image and
						// plays the layer burst.
						Util.SetPuzzleObjectImageName(mAnimeSprite, mGame.mTileData[114].imageIndecies[(int)mForm], new Vector3(1.0f, 1.0f, 1.0f), false);
						changeAnime(Res.ANIMATION_INDEX.MARSHMALLOW2_EXP, 1, true);
					}
					else
					{
						changeAnime(Res.ANIMATION_INDEX.DROP_NORMAL, 1, true);
					}
				}
				else if (mKind == Def.TILE_KIND.PEARL_OYSTER1)
				{
					changeAnime(Res.ANIMATION_INDEX.EFFECT_PEARL_OYSTER_EXPLOSION, 1, true);
				}
				else if (mKind == Def.TILE_KIND.PEARL_OYSTER2)
				{
					changeAnime(Res.ANIMATION_INDEX.EFFECT_PEARL_OYSTER2_EXPLOSION, 1, true);
				}
				else
				{
					changeAnime(Res.ANIMATION_INDEX.DROP_AFTER_CHANGE, 1, false );
					CreateEnterEffect();
				}
			}
			else if( isGun )
			{
				// Guns turning one step clockwise (U to R, R to D, D to L, L to U) play the turn
				// animation; any other target jumps to the target's idle.
				switch(mKind){
				default:
					changeAnime( PuzzleAttribute.GetIdleGunAnimeIndex(mTargetKind), 1, true );
					break;
				case Def.TILE_KIND.GUN_U:
					if(mTargetKind == Def.TILE_KIND.GUN_R)
					{
						changeAnime( Res.ANIMATION_INDEX.CANNON_MOVE_NE, 1, true );
					}
					else
					{	
						changeAnime( PuzzleAttribute.GetIdleGunAnimeIndex(mTargetKind), 1, true );
					}
					break;
				case Def.TILE_KIND.GUN_R:
					if(mTargetKind == Def.TILE_KIND.GUN_D)
					{
						changeAnime( Res.ANIMATION_INDEX.CANNON_MOVE_ES, 1, true );
					}
					else
					{	
						changeAnime( PuzzleAttribute.GetIdleGunAnimeIndex(mTargetKind), 1, true );
					}
					break;
				case Def.TILE_KIND.GUN_D:
					if(mTargetKind == Def.TILE_KIND.GUN_L)
					{
						changeAnime( Res.ANIMATION_INDEX.CANNON_MOVE_SW, 1, true );
					}
					else
					{	
						changeAnime( PuzzleAttribute.GetIdleGunAnimeIndex(mTargetKind), 1, true );
					}
					break;
				case Def.TILE_KIND.GUN_L:
					if(mTargetKind == Def.TILE_KIND.GUN_U)
					{
						changeAnime( Res.ANIMATION_INDEX.CANNON_MOVE_WN, 1, true );
					}
					else
					{	
						changeAnime( PuzzleAttribute.GetIdleGunAnimeIndex(mTargetKind), 1, true );
					}
					break;
				}
			}
			else if( isLemonadeGlass )
			{
				// Lemonade glasses show the target's idle, except LEMONADE_FINISH, for which no
				// animation is started here.
				if( mTargetKind != Def.TILE_KIND.LEMONADE_FINISH ) {
					changeAnime( PuzzleAttribute.GetIdleLemonadeAnimeIndex(mTargetKind), 1, true );
				}
			}
			//キャンディファクトリーが完成状態に遷移した時に処理を入れる
			else if (isCandyFactory_Finished)
			{
				mReserveCrush = 0;
				Util.SetPuzzleObjectImageName(mAnimeSprite, mGame.mTileData[126].imageIndecies[0], new Vector3(1.0f, 1.0f, 1.0f), false);
				changeAnime(Res.ANIMATION_INDEX.CANDY_FACTORY4_1, 1, true );
			}
			else if(isButterflyFlower)
			{
				// A flower loses its butterfly only when changeTurn is set; gaining one needs no
				// flag.
				if(mKind == Def.TILE_KIND.BUTTERFLYFLOWER && mTargetKind == Def.TILE_KIND.NONBUTTERFLYFLOWER && changeTurn)
				{
					Util.SetPuzzleObjectImageName(mAnimeSprite, mGame.mTileData[139].imageIndecies[(int)mForm], new Vector3(1.0f, 1.0f, 1.0f), false);
					changeAnime(Res.ANIMATION_INDEX.BUTTERFLY_OUT, 1, true);
				}
				else if(mKind == Def.TILE_KIND.NONBUTTERFLYFLOWER && mTargetKind == Def.TILE_KIND.BUTTERFLYFLOWER)
				{
					Util.SetPuzzleObjectImageName(mAnimeSprite, mGame.mTileData[138].imageIndecies[(int)mForm], new Vector3(1.0f, 1.0f, 1.0f), false);
					changeAnime(Res.ANIMATION_INDEX.BUTTERFLY_IN, 1, true);
				}
				else
				{
					changeAnime(Res.ANIMATION_INDEX.DROP_NORMAL, 1, true);
				}

			}
			else
			{
				changeAnime(Res.ANIMATION_INDEX.DROP_NORMAL, 1, true);
			}

			// The score is shown and added now, although the kind and form apply later in
			// stateChangeForm.
			CreateScoreEffect(0.0f, mFormChangeScore);
			
			// If the piece is already in CHANGEFORM, changeState returns false, but the new target
			// still applies because mTargetUsed was reset.
			changeState( TILE_STATE.CHANGEFORM );
		}
	}
	
	public void changeColorForShuffle( Def.TILE_KIND kind, float waitTime )
	{
		// Changes kind and flags at once and schedules a same-form change that redraws the image
		// when stateStay counts waitTime down through zero. mData is not refreshed here.
		mReserveCrush = 0;
		mTargetUsed = false;
		mTargetKind = kind;
		mTargetForm = mForm;
		mFormChangeWaitTimer = waitTime;
		
		changeState( TILE_STATE.STAY );
		
		setKind(kind);
		UpdateJudgementConditionFromKindForm();
	}

	public void changeColorForInitialShuffle(Def.TILE_KIND kind)
	{
		// A full Init with the current form, so the new colour is drawn at once.
		Init(kind, mForm, -1);
	}

	public void appeal( bool isAnime = false )
	{
		// A pair piece also gets the reach loop once when isAnime is set; it is not rebuilt while
		// one exists.
		changeAnime( AppealAnimation, 0, false );
		if( isAnime && mPairAppealAnime == null && isPair)
		{
			Vector3 pos = new Vector3(0.0f, 0.0f, TIMER_EFFECT_Z_PAIRREACH);
			mPairAppealAnime = Util.CreateLoopAnime(
				"PairReach"
				, Res.ANIMATION_INDEX.EFFECT_PAIR0_REACH
				, null
				, SDGraphics.LoadImage(Res.IMAGE.INGAME)
				, gameObject
				, pos
				, Vector3.one
				, 0.0f
				, 0.0f
				, 0
			);
		}
	}
	
	public void appealEnd()
	{
		// The idle returns only if the appeal is still playing; the pair reach loop is removed
		// either way.
		if( mAnimeSprite.mCurrentAnimation == AppealAnimation )
		{
			SetStayAnimation();
		}
		ClearPairReach();
	}
	
	protected virtual bool changeState( TILE_STATE newState )
	{
		// Returning false for the current state is what stops crush from re-arming a piece already
		// waiting to explode.
		if( mState == newState ) return false;
		
		mState = newState;
		return true;
	}
	
	protected void changeAnime( Res.ANIMATION_INDEX animeIndex, int playCount, bool force = false )
	{
		ChangeAnimInner( animeIndex, playCount, force, OnAnimationFinished );
	}

	protected void changeAnimeGunSwitch( Res.ANIMATION_INDEX animeIndex, int playCount, bool force = false )
	{
		ChangeAnimInner( animeIndex, playCount, force, OnAnimationFinishedGunSwitch );
	}

	/// <summary>
	/// Every animation change forces the tile scale and clears mAnimeFinished, so waiters react
	/// only to the end of the new animation.
	/// </summary>
	private void ChangeAnimInner(Res.ANIMATION_INDEX animeIndex, int playCount, bool force, SsSprite.AnimationCallback callBackFunc)
	{
		mAnimeSprite.ChangeAnime(animeIndex, true, force, playCount, callBackFunc);
		mAnimeSprite._scl = new Vector3(Def.TILE_SCALE, Def.TILE_SCALE, 1.0f);
		mAnimeFinished = false;
	}
	
	public void setBombTimer( float timer )
	{
		mBombWaitTimer = timer;
	}

	protected virtual void OnEnter()
	{
		// Exitable, pair, lemon and chocolate chip pieces flash an entry effect, with a sound for
		// present boxes and chocolate chip cookies. EXTRA_STAR flashes only when it enters during
		// a recycle Start.
		if (isExitableTile || isPair || isExitableLemonTile || isCCC)
		{
			CreateEnterEffect();
			if (isPresentBox || isCCC)
			{
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_ENTER_PRESENTBOX, 2);
			}
		}
		if (getKind() == Def.TILE_KIND.EXTRA_STAR && mStartCallRequest_Called)
		{
			CreateEnterEffect();
		}
	}

	/// <summary>
	/// Shared by every piece; it only grows, giving each entry effect a distinct object name.
	/// </summary>
	static int uqCount = 0;
	/// <summary>
	/// Parented to the tile's parent, with z left at 0 for the effect to adjust; UpdateP moves it
	/// along with the piece and destroys it when finished.
	/// </summary>
	private void CreateEnterEffect()
	{
		Vector3 pos = _transform.localPosition;
		pos.z = 0;	// エフェクト側で調整
		mEffect = Util.CreateOneShotAnimeSyncPT("Enter" + uqCount, Res.ANIMATION_INDEX.EFFECT_DROP_ENTRY, this, gameObject.transform.parent.gameObject,
				pos, Vector3.one, 0.0f, 0.0f, false
			);
		uqCount++;
	}

	// エフェクト作成
	public void CreateJewelEffect()
	{
		// Any existing shine is destroyed first, so a piece holds at most one jewel effect.
		EraseJewelEffect();
		mJewelEffect = Util.CreateOneShotAnime("JewelEffect", Res.ANIMATION_INDEX.EFFECT_JEWEL_SHINE, gameObject,
				Vector3.zero, Vector3.one, 0.0f, 0.0f, false
			);
	}

	public void CreatePearlEffect()
	{
		ErasePearlEffect();
		mPearlEffect = Util.CreateOneShotAnime("PearlEffect", Res.ANIMATION_INDEX.EFFECT_PEARL_SHINE, gameObject,
				Vector3.zero, Vector3.one, 0.0f, 0.0f, false
			);
	}

	public void OnMouseDownP()
	{
		// Picking starts only on a resting, non-falling piece with no bomb pending that is not an
		// oyster; the manager decides the rest.
		if( mState != TILE_STATE.STAY )
		{
			return;
		}
		
		if( mFallState != TILE_FALL_STATE.STAY )
		{
			return;
		}
		
		if( mBombWaitTimer > 0.0f )
		{
			return;
		}
		if (isPearlOyster)
		{
			return;
		}

		mManager.BeginFloat( this );
	}
	
	public void OnMouseDragP()
	{
		// A move starts once the drag passes one tile width or height in screen pixels from the
		// pick point. Horizontal is checked first, so a drag past both thresholds goes left or
		// right. Example: for a tile width of 60, a drag of -70 pixels in x gives LEFT.
		if( mState == TILE_STATE.FLOAT )
		{
			Vector3 pos = Input.mousePosition;
			if(isMovable())
			{
				if( pos.x - mDragOriginPos.x < -Def.TILE_WIDTH )
				{
					mManager.BeginMove(this, Def.DIR.LEFT );
				}
				else if( pos.x - mDragOriginPos.x > Def.TILE_WIDTH )
				{
					mManager.BeginMove(this, Def.DIR.RIGHT );
				}
				else if( pos.y - mDragOriginPos.y < -Def.TILE_HEIGHT )
				{
					mManager.BeginMove(this, Def.DIR.DOWN );
				}
				else if( pos.y - mDragOriginPos.y > Def.TILE_HEIGHT )
				{
					mManager.BeginMove(this, Def.DIR.UP );
				}
			}
		}
	}
	
	public void OnMouseUpP()
	{
		// Releasing a piece that is still held returns it to idle; one that already started moving
		// is left alone.
		if( mState == TILE_STATE.FLOAT ) {
			stay();
		}
	}

	protected void CreateScoreEffect( float delay, int score )
	{
		// Nothing happens for a score of 0 or less. Otherwise a score popup is spawned on the
		// board root at the piece's position and z -3. Jewels and pearls use a bouncing popup and
		// fire their manager callbacks. The points are added to the manager here, so this is where
		// crush scores are actually counted.
		if( score > 0 )
		{
			GameObject effectObject = (GameObject)GameObject.Instantiate(SDGraphics.GetOriginalPrefabGOs(Res.PREFAB.GETSCOREEFFECT));
			Util.SetGameObject( effectObject, "Score", mManager.mRoot );
			GetScoreEffect effect = effectObject.GetComponent<GetScoreEffect>();
			effect.transform.localPosition = new Vector3( _transform.localPosition.x, _transform.localPosition.y, -3.0f );
		
			effect.Init( score, mKind, delay );

			if( isJewel )
			{
				effect.time = 0.5f;
				effect.scale = 1.2f;
				effect.kind = GetScoreEffect.KIND.BOUND;

				if (mManager.jewelCrushCallback != null)
				{
					mManager.jewelCrushCallback(this);
				}
			}
			else if( isPearl )
			{
				effect.time = 0.5f;
				effect.scale = 1.2f;
				effect.kind = GetScoreEffect.KIND.BOUND;

				if( mManager.mPearlCrushCallback != null )
				{
					mManager.mPearlCrushCallback( this );
				}
			}
			
			mManager.AddScore( score );
		}
	}

	protected void CreateTimeEffect( float delay, int time )
	{
		// Visual only: the seconds are added by the caller, e.g. AddTime in stateCrushWait.
		if( time > 0 )
		{
			GameObject effectObject = (GameObject)GameObject.Instantiate(SDGraphics.GetOriginalPrefabGOs(Res.PREFAB.GETTIMEEFFECT));
			Util.SetGameObject( effectObject, "Time", mManager.mRoot );
			GetTimeEffect effect = effectObject.GetComponent<GetTimeEffect>();
			effect.transform.localPosition = _transform.localPosition;
		
			effect.Init( time, mKind, delay );
		}
	}

	protected void CreateAddMoveEffect(float delay, int move)
	{
		// Only forwards positive counts to the manager's add-move callback; no effect object is
		// created here.
		if (move > 0)
		{
			mManager.mAddMoveCrushCallback(this);
		}

	}

	public void SetTutorialActivate(bool enable)
	{
		// Enabling fades the piece in by 0.1 per frame. Disabling fades it toward 0.3 by 0.02 per
		// frame, from 1.0 down in about 36 frames.
		if (enable)
		{
			mStopGrayOutFunc = true;
			StartCoroutine(GrayInFunc(0.1f));
		}
		else
		{
			mStopGrayOutFunc = false;
			StartCoroutine(GrayOutFunc(0.02f));
		}
	}

	public void SetHilightActivate(bool enable)
	{
		// Same as the tutorial fade with faster steps: 0.2 in and 0.06 out.
		if (enable)
		{
			mStopGrayOutFunc = true;
			StartCoroutine(GrayInFunc(0.2f));
		}
		else
		{
			mStopGrayOutFunc = false;
			StartCoroutine(GrayOutFunc(0.06f));
		}
	}

	public IEnumerator GrayOutFunc(float decrease = 0.02f)
	{
		// Fades alpha from 1.0 down to a floor of 0.3, one step per frame, writing white RGB each
		// time. The loop runs one step past the floor so 0.3 is always written: with 0.06 steps
		// the values go 1.0, 0.94, ..., 0.34, then 0.28 clamped to 0.3, then it stops. It starts
		// at 1.0 whatever the current alpha.
		SsSprite ssSprite = this.gameObject.GetComponent<SsSprite>();
		SpriteRenderer uiSprite = this.gameObject.GetComponent<SpriteRenderer>();

		if (ssSprite != null)
		{
			float value = 1.0f;
			while (value > 0.3f - decrease)
			{
				if (value < 0.3f)
				{
					value = 0.3f;
				}
				for (int i = 0; i < ssSprite._colors.Length; i++)
				{
					ssSprite._colors[i] = new Color(1, 1, 1, value);
				}
				ssSprite._colorChanged = true;
				if(mStopGrayOutFunc)
				{
					yield break;
				}
				yield return 0;
				value -= decrease;

			}
		}
		else if (uiSprite != null)
		{
			float value = 1.0f;
			while (value > 0.3f - decrease)
			{
				if (value < 0.3f)
				{
					value = 0.3f;
				}
				uiSprite.color = new Color(1, 1, 1, value);
				if (mStopGrayOutFunc)
				{
					yield break;
				}
				yield return 0;
				value -= decrease;

			}
		}
		yield return 0;
	}

	public IEnumerator GrayInFunc(float increase = 0.1f)
	{
		// Fades up to 1.0 from the current alpha of the first colour, clamped on the last step; it
		// stops as soon as the gray-out stop flag is cleared.
		SsSprite ssSprite = this.gameObject.GetComponent<SsSprite>();
		SpriteRenderer uiSprite = this.gameObject.GetComponent<SpriteRenderer>();

		if (ssSprite != null)
		{
			Color col = ssSprite._colors[0];
			float value = col.a;
			while (value < 1.0f + increase)
			{
				if (value > 1.0f)
				{
					value = 1.0f;
				}
				for (int i = 0; i < ssSprite._colors.Length; i++)
				{
					ssSprite._colors[i] = new Color(1, 1, 1, value);
				}
				ssSprite._colorChanged = true;
				if(!mStopGrayOutFunc)
				{
					yield break;
				}
				yield return 0;
				value += increase;

			}
		}
		else if (uiSprite != null)
		{
			Color col = uiSprite.color;
			float value = col.a;
			while (value < 1.0f + increase)
			{
				if (value > 1.0f)
				{
					value = 1.0f;
				}
				uiSprite.color = new Color(1, 1, 1, value);
				if (!mStopGrayOutFunc)
				{
					yield break;
				}
				yield return 0;
				value += increase;

			}
		}
		yield return 0;
	}

	public void SetAlpha(float _a)
	{
		// Changes only alpha on whichever renderer the piece has, keeping its colour.
		SsSprite ssSprite = gameObject.GetComponent<SsSprite>();
		SpriteRenderer uiSprite = gameObject.GetComponent<SpriteRenderer>();
		if (ssSprite != null)
		{
			for(int i=0;i<ssSprite._colors.Length; i++)
			{
				ssSprite._colors[i] = new Color(ssSprite._colors[i].r,ssSprite._colors[i].g,ssSprite._colors[i].b,_a);
			}
			ssSprite._colorChanged = true;
		}
		else if (uiSprite != null)
		{
			uiSprite.color = new Color(uiSprite.color.r, uiSprite.color.g, uiSprite.color.b, _a);
		}
	}

	public void SetRotation(float degree)
	{
		mAnimeSprite._sprite.Rotation = new Vector3(0.0f, 0.0f, degree);
	}

	public void ClearPairReach()
	{
		if (mPairAppealAnime != null)
		{
			GameObject.Destroy(mPairAppealAnime.gameObject);
			mPairAppealAnime = null;
		}
	}
	public void ClearTimerRemain()
	{
		// Zeroes the count and its maximum and destroys all four timer animations. mTimerRemainBuf
		// is left as it is.
		TimerRemain = 0;
		mTimerRemainMax = 0;
		if (mTimerCountAnime != null)
		{
			GameObject.Destroy(mTimerCountAnime.gameObject);
			mTimerCountAnime = null;
		}
		if (mTimerTimeUpPreAnime != null)
		{
			GameObject.Destroy(mTimerTimeUpPreAnime.gameObject);
			mTimerTimeUpPreAnime = null;
		}
		if (mTimerTimeUpAnime != null)
		{
			GameObject.Destroy(mTimerTimeUpAnime.gameObject);
			mTimerTimeUpAnime = null;
		}
		if (mTimerOneShotAnime != null)
		{
			GameObject.Destroy(mTimerOneShotAnime.gameObject);
			mTimerOneShotAnime = null;
		}
	}

	public void SetTimerRemain(int a_remain)
	{
		// Ignored unless the piece is a timer. It sets the count, maximum and drawn value
		// together, redraws the digits, and queues the warning at 5 or less or hides it above 5.
		if (!isTimer)
		{
			return;
		}
		TimerRemain = a_remain;
		mTimerRemainMax = a_remain;
		mTimerRemainBuf = TimerRemain;

		int[] replaceArray;
		ChangeTimerCountAnime(out replaceArray, TimerRemain, true);

		// 5未探出呻き声テクスチャの準備
		if (TimerRemain <= 5)
		{
			mIsPlayTimerTimeUpPre = true;
		}
		else if (mTimerTimeUpPreAnime != null)
		{
			mTimerTimeUpPreAnime.SetEnable(false);
		}
	}

	// タイマー時間追加、消費
	// 戻り値：タイムアップした場合はtrue
	public bool AddTimerRemain(int a_add)
	{
		// Ignored for non-timers and for pieces outside the play area. A drop that leaves the
		// count at 0 or more hides the digits and plays a countdown one-shot (the number version
		// above 5, the alert one at 5 or below), entering TIMEREFFECT. Example: 6 plus -1 gives 5,
		// the alert countdown and a queued warning, and returns false. The result is true once the
		// count is 0 or less.
		if (!isTimer)
		{
			return false;
		}
		bool isInArea = mManager.IsInPlayArea(mTilePos);
		if (!isInArea)
		{
			return false;
		}
		TimerRemain += a_add;
		if (TimerRemain > 99)
		{
			TimerRemain = 99;
		}
		if (a_add < 0 && TimerRemain >= 0)
		{
			TimerAnimeFinished = false;
			int[] replaceArray;
			ChangeTimerCountAnime(out replaceArray, TimerRemain);
			mTimerCountAnime.SetEnable(false);

			if (mTimerOneShotAnime == null)
			{
				Vector3 pos = new Vector3(0.0f, 0.0f, TIMER_EFFECT_Z_COUNTDOWN);
				if (TimerRemain > 5)
				{
					mTimerOneShotAnime = Util.CreateOneShotAnime(
						"TimerCountDown"
						, Res.ANIMATION_INDEX.EFFECT_TIMER_COUNT_DOWN_NUM
						, replaceArray
						, SDGraphics.LoadImage(Res.IMAGE.INGAME)
						, gameObject
						, pos
						, Vector3.one
						, 0.0f
						, 0.0f
						, false
					);
				}
				else
				{
					mTimerOneShotAnime = Util.CreateOneShotAnime(
						"TimerCountDown"
						, Res.ANIMATION_INDEX.EFFECT_TIMER_COUNT_DOWN
						, replaceArray
						, SDGraphics.LoadImage(Res.IMAGE.INGAME)
						, gameObject
						, pos
						, Vector3.one
						, 0.0f
						, 0.0f
						, false
					);
				}
			}
			changeState(TILE_STATE.TIMEREFFECT);
		}

		// 5未探出呻き声テクスチャの準備
		if (TimerRemain <= 5)
		{
			mIsPlayTimerTimeUpPre = true;
		}
		else if (mTimerTimeUpPreAnime != null)
		{
			mTimerTimeUpPreAnime.SetEnable(false);
		}
		return TimerRemain <= 0;
	}

	public void ResetTimerRemain()
	{
		// Restores the last given count and redraws at once, without the stepped display.
		TimerRemain = mTimerRemainMax;
		mTimerRemainBuf = TimerRemain; // バッファも合わせる
		int[] replaceArray;
		ChangeTimerCountAnime(out replaceArray, mTimerRemainBuf, true);

		// 5未探出呻き声テクスチャの準備
		if (TimerRemain <= 5)
		{
			mIsPlayTimerTimeUpPre = true;
		}
	}

	public void TimerTimeUp()
	{
		// Acts only on a timer whose count is exactly 0. The warning and countdown are removed,
		// the piece passes through TIMEREFFECTEND to STAY, and the time-up drop and text loop
		// start.
		if (!isTimer)
		{
			return;
		}
		if (TimerRemain != 0)
		{
			return;
		}
		mTimerCountAnime.SetEnable(false);
		if (mTimerTimeUpPreAnime != null)
		{
			GameObject.Destroy(mTimerTimeUpPreAnime.gameObject);
			mTimerTimeUpPreAnime = null;
		}
		if (mTimerOneShotAnime != null)
		{
			GameObject.Destroy(mTimerOneShotAnime.gameObject);
			mTimerOneShotAnime = null;
		}
		changeState(TILE_STATE.TIMEREFFECTEND);
		changeAnime(Res.ANIMATION_INDEX.DROP_TIMER_TIMEUP, 0, true);

		Vector3 pos = Vector3.zero;
		pos.z = TIMER_EFFECT_Z_TIMERUP;
		mTimerTimeUpAnime = Util.CreateLoopAnime(
			"TimeUpEffect"
			, Res.ANIMATION_INDEX.EFFECT_CLOCK_COUNT0TEXT
			, null
			, SDGraphics.LoadImage(Res.IMAGE.INGAME)
			, gameObject
			, pos
			, Vector3.one
			, 0.0f
			, 0.0f
			, 0
		);
	}

	// 時間回復、時計右上分
	public void TimerRecover(int a_add)
	{
		// Clears every timer overlay, pauses the drop on DROP_NORMAL, then adds the time. A
		// positive amount skips the countdown path, and UpdateP steps the drawn count up.
		if (!isTimer)
		{
			return;
		}
		if (mTimerTimeUpPreAnime != null)
		{
			GameObject.Destroy(mTimerTimeUpPreAnime.gameObject);
			mTimerTimeUpPreAnime = null;
		}
		if (mTimerTimeUpAnime != null)
		{
			GameObject.Destroy(mTimerTimeUpAnime.gameObject);
			mTimerTimeUpAnime = null;
		}
		
		if (mTimerOneShotAnime != null)
		{
			GameObject.Destroy(mTimerOneShotAnime.gameObject);
			mTimerOneShotAnime = null;
		}

		changeAnime(Res.ANIMATION_INDEX.DROP_NORMAL, 1, false);
		mAnimeSprite._sprite.Pause();

		AddTimerRemain(a_add);
	}

	// ＳＣ記録クリア
	public void ClearSecretKind()
	{
		// Does nothing while the piece is a secret candy, so a reveal keeps its target through
		// form changes.
		if (isSecretCandy)
		{
			return;
		}
		mSecretKind = Def.SECRET_CANDY_KIND.NONE;
	}

	// ＳＣ記録格納
	public void SetSecretKind(Def.SECRET_CANDY_KIND kind)
	{
		// Records the reveal target only for secret candies; any other piece gets NONE.
		if (isSecretCandy)
		{
			mSecretKind = kind;
		}
		else
		{
			mSecretKind = Def.SECRET_CANDY_KIND.NONE;
		}
	}

	public void SetAddMoveNum(int num)
	{

		// The number animation is rebuilt on each call for ADDMOVE pieces; other forms only get a
		// count of 0.
		if (isAddMove)
		{
			if (mAddMoveNumAnim != null)
			{
				GameObject.Destroy(mAddMoveNumAnim.gameObject);
				mAddMoveNumAnim = null;
			}
			AddMoveNum = num;
			int[] replaceArray;
			CreateAddMoveAnimeArray(out replaceArray, AddMoveNum);
			Vector3 pos = new Vector3(0.0f, 0.0f, ADDMOVE_EFFECT_Z_NUMBER);
			mAddMoveNumAnim = Util.CreateLoopAnime(
						"AddMoveNum"
						, Res.ANIMATION_INDEX.EFFECT_ADDMOVE_COUNT
						, replaceArray
						, SDGraphics.LoadImage(Res.IMAGE.INGAME)
						, gameObject
						, pos
						, Vector3.one
						, 0.0f
						, 0.0f
						, 0
			);
		}

		else
		{
			AddMoveNum = 0;
		}

	}

	public void ClearAddMove()
	{
		// Zeroes the count and destroys its number animation.
		AddMoveNum = 0;
		if (mAddMoveNumAnim != null)
		{
			GameObject.Destroy(mAddMoveNumAnim.gameObject);
			mAddMoveNumAnim = null;
		}
	}

	public void ForceStayState()
	{
		// Forces DROP_NORMAL and STAY only when the piece is in another state.
		if( mState != TILE_STATE.STAY )
		{
			changeAnime( Res.ANIMATION_INDEX.DROP_NORMAL, 1, true );
			changeState( TILE_STATE.STAY );
		}
	}
	/// <summary>
	/// Builds the four-slot replace array for the timer digits, or null for other forms. Two digits
	/// put the ones digit before the tens: 27 gives {-10, digit 7, digit 2, data image}. One digit
	/// fills the first slot, from the alert table when the count is 5 or less: 4 gives {alert 4,
	/// -10, -10, data image}. The digits are only redrawn when a count animation exists and a_play
	/// is set.
	/// </summary>
	public void ChangeTimerCountAnime(out int[] replaceArray, int a_value, bool a_play = false)
	{
		replaceArray = null;
		if (getForm() == Def.TILE_FORM.TIMER)
		{
			int num = a_value;
			if (num >= 10 && num < 100)
			{
				// ２桁
				replaceArray = new int[]
				{
					-10,
					numTimerStringTbl[num % 10],
					numTimerStringTbl[num / 10],
					mData.imageIndecies[7]
				};
			}
			else
			{
				// １桁
				replaceArray = new int[]
				{
					num <= 5 ? numTimerAlertStringTbl[num] : numTimerStringTbl[num],
					-10,
					-10,
					mData.imageIndecies[7]
				};
			}
			if (mTimerCountAnime == null)
			{
				return;
			}
			if (!a_play)
			{
				// ループはでぃすくりぴたーが管理しているので
				// 自分では行わない：stateTimerEffectにて
				return;
			}
			mTimerCountAnime.SetEnable(true);
			mTimerCountAnime.ChangeAnime(
				Res.ANIMATION_INDEX.EFFECT_TIMER_COUNT
				, replaceArray, true, 0, null);
		}
	}

	/// <summary>
	/// Builds the five-slot replace array for the add-move number, or null for other forms. 12
	/// gives {-1, -1, digit 2, digit 1, 546}; 7 gives {digit 7, 546, -1, -1, -1}.
	/// </summary>
	public void CreateAddMoveAnimeArray(out int[] replaceArray, int a_value)
	{
		replaceArray = null;
		if (getForm() == Def.TILE_FORM.ADDMOVE)
		{
			int num = a_value;
			if (num >= 10 && num < 100)
			{
				// ２桁(10~99)
				replaceArray = new int[]
				{
					-1,
					-1,
					numAddMoveStringTbl[num % 10],
					numAddMoveStringTbl[num / 10],
					546
				};
			}
			else
			{
				// １桁（0~9）
				replaceArray = new int[]
				{
					numAddMoveStringTbl[num % 10],
					546,
					-1,
					-1,
					-1
				};
			}
		}
	}

	public void PlayMarshmallowAnimation()
	{
		// Hit reaction to a stripe: plays the layer-specific hit once, forced, and a sound; state
		// and kind are untouched.
		if (getKind() == Def.TILE_KIND.MARSHMALLOW2)
		{
			changeAnime(Res.ANIMATION_INDEX.MARSHMALLOW2_HIT_STRIPE, 1, true);
		}
		else
		{
			changeAnime(Res.ANIMATION_INDEX.MARSHMALLOW_HIT_STRIPE, 1, true);
		}
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_MARSHMALLOW_HIT);
	}

	public void SetStayAnimation()
	{
		// The default idle is started and paused at once so the piece holds still; other idles run
		// with play count 0.
		if( stayAnimation == Res.ANIMATION_INDEX.DROP_NORMAL )
		{
			changeAnime( Res.ANIMATION_INDEX.DROP_NORMAL, 1, false );
			mAnimeSprite._sprite.Pause();
		}
		else
		{
			changeAnime( stayAnimation, 0, false );
		}
	}

	public float GetAnimationFrame()
	{
		// Returns -1 when the piece has no animated sprite.
		if (mAnimeSprite == null || mAnimeSprite._sprite == null) return -1.0f;
		return mAnimeSprite._sprite._animeFrame;
	}

	public void SetBeltConveyorWapPos(Vector3 pos, Def.DIR dir)
	{
		// Sets only the start and direction; progression and state are left as they are.
		mMoveOriginPos = pos;
		mMoveDirection = dir;
	}

	public bool IsBeltConveyorWarpProgress()
	{
		// Half the angle (45 of 90 degrees) is reached when the eased offset is 1 - cos 45, about
		// 0.29 of a pitch.
		return mMoveProgression >= 45.0f;
	}
}
