/*
 * Runs a board boss that counts an attack counter down, picks candy colors as attack targets and
 * loses life to damage until it dies. Init reads the stage data and builds the body sprite and
 * life gauge, and InitTarget then draws the first targets. Attack starts a sequence that Update
 * carries to ATTACK_OUT_WAIT, where IsAttackOutEnd turns true and the boss waits for AttackEnd.
 * Update moves the state machine one step per frame, mostly waiting for the current animation to
 * end before going back to an idle loop. AddDamage moves it into the damage or dying states, and
 * each new target set is reported through OnShuffleTargets.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossGimmick : MonoBehaviour {

	//状態.
	public enum STATE {
		INIT=0,		//初期状態.
		STAY,			//待機

		ATTACK_START,	//攻撃準備.
		ATTACK_OUT,		//攻撃中キャンディーを落とす、ガワは伏せ状態
		ATTACK_OUT_WAIT,//ガワは伏せ状態で待機
		ATTACK_END,		//攻撃直後

		DAMAGE,			//メインルーチンから呼ばれる
		DEAD_BUSY,		//やられた直後
		DEAD,			//やられたサイン
	};

	//プロパティ
	protected StatusManager<STATE>		mState		= new StatusManager<STATE>(STATE.INIT);
	private GameMain				mGame;
	private PuzzleManager	mPuzzleManager;
	private ChangePartsSprite		mSprite;
	private SsSprite				mLifeGauge;
	private JALTAROImage				mAtlas;

	/// <summary>
	/// Row of AnimationSetting used for every animation; it comes from the stage data and must be 0
	/// or 1, since the table has two rows.
	/// </summary>
	private int mIndex;
	private int mLifeMax;
	private List<Def.HUNGRY_WS_ATTACK_TILE> mAttackTargetList = new List<Def.HUNGRY_WS_ATTACK_TILE>();
	/// <summary>
	/// Footprint in tiles, used only to center the body and the gauge.
	/// </summary>
	private int mTileWidth = 3;
	private int mTileHeight = 3;
	/// <summary>
	/// Starts at the configured target count and drops by one on each TARGET-pattern attack, never
	/// below 1.
	/// </summary>
	private int mAttackTargetNum;
	private Def.HUNGRY_WS_ATTACK mAttackPattern;
	private int mFirstAttackInterval;
	private int mAttackInterval;
	/// <summary>
	/// After each shuffle this list and mTargetsTileKinds have the same length, and their entries
	/// pair up by index.
	/// </summary>
	private List<Def.HUNGRY_WS_ATTACK_TILE> mTargets = new List<Def.HUNGRY_WS_ATTACK_TILE>();
	private List<Def.TILE_KIND> mTargetsTileKinds = new List<Def.TILE_KIND>();
	private int ColorNum;

	private int mLife;
	/// <summary>
	/// Moves left before an attack; AttackCountDown reports an attack when this reaches 0.
	/// </summary>
	private int mAttackCount;
	private float mShakeTimer;

	/// <summary>
	/// Once the counter is at or below this value the boss turns angry.
	/// </summary>
	private const int cANGRY_COUNT_LIMIT = 2;
	private bool mIsAngry = false;

	private struct BOSS_SETTING {
		public Res.ANIMATION_INDEX	idle_in;
		public Res.ANIMATION_INDEX	die;
		public Res.ANIMATION_INDEX	die_busy;
		public Res.ANIMATION_INDEX	damage;
		public Res.ANIMATION_INDEX[]	idle;
		public Res.ANIMATION_INDEX[]	angry_idle;

		public BOSS_SETTING(
			Res.ANIMATION_INDEX _idle_in,
			Res.ANIMATION_INDEX _die,
			Res.ANIMATION_INDEX _diebusy,
			Res.ANIMATION_INDEX _damage,
			Res.ANIMATION_INDEX[] _idle,
			Res.ANIMATION_INDEX[] _angry_idle
		)
		{
			idle_in = _idle_in;
			die = _die;
			damage = _damage;
			idle = _idle;
			angry_idle = _angry_idle;
			die_busy = _diebusy;
		}
	}

	private static BOSS_SETTING[] AnimationSetting = new BOSS_SETTING[] {
		new BOSS_SETTING(
			Res.ANIMATION_INDEX.HUNGRY_WS_IDLE_IN,
			Res.ANIMATION_INDEX.HUNGRY_WS_STUFF,
			Res.ANIMATION_INDEX.HUNGRY_WS_STUFFIN,
			Res.ANIMATION_INDEX.HUNGRY_WS_EATDROP,
			new Res.ANIMATION_INDEX[] {
				Res.ANIMATION_INDEX.HUNGRY_WS_IDLE0,
				Res.ANIMATION_INDEX.HUNGRY_WS_IDLE1,
			},
			new Res.ANIMATION_INDEX[] {
				Res.ANIMATION_INDEX.HUNGRY_WS_ANGRY_IDLE0,
				Res.ANIMATION_INDEX.HUNGRY_WS_ANGRY_IDLE1,
			}
		),

		new BOSS_SETTING(
			Res.ANIMATION_INDEX.HUNGRY_WS_IDLE_IN,
			Res.ANIMATION_INDEX.HUNGRY_WS_STUFF,
			Res.ANIMATION_INDEX.HUNGRY_WS_STUFFIN,
			Res.ANIMATION_INDEX.HUNGRY_WS_EATDROP,
			new Res.ANIMATION_INDEX[] {
				Res.ANIMATION_INDEX.HUNGRY_WS_IDLE0,
				Res.ANIMATION_INDEX.HUNGRY_WS_IDLE1,
			},
			new Res.ANIMATION_INDEX[] {
				Res.ANIMATION_INDEX.HUNGRY_WS_ANGRY_IDLE0,
				Res.ANIMATION_INDEX.HUNGRY_WS_ANGRY_IDLE1,
			}
		)
	};



	//================================================================================

	private static Def.TILE_KIND[] ColorCandyOrigin = new Def.TILE_KIND[] {
		Def.TILE_KIND.COLOR0,
		Def.TILE_KIND.COLOR1,
		Def.TILE_KIND.COLOR2,
		Def.TILE_KIND.COLOR3,
		Def.TILE_KIND.COLOR4,
		Def.TILE_KIND.COLOR5,
		Def.TILE_KIND.COLOR6
	};

	public delegate void ShuffleTargetsDelegate(Def.TILE_KIND[] newTargets, Def.TILE_KIND[] oldTargets, bool immediate);
	/// <summary>
	/// Defaults to an empty lambda, so ShuffleAttackTarget can invoke it without a null check.
	/// </summary>
	public BossGimmick.ShuffleTargetsDelegate OnShuffleTargets = (newTargets, oldTargets, immediate) => {};


	//=========================================================================================================

	//=========================================================================================================

	//コンポーネント初期化.
	void Start () {
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
	}

	//更新
	void Update ()
	{
		switch (mState.GetStatus()) {
		case BossGimmick.STATE.INIT:
			mIsAngry = false;
			// Clears anger and enters the idle loop; Stay switches the state to STAY.
			Stay(false);
			break;

		case STATE.STAY:
			// An idle animation plays once, so a new, randomly chosen idle starts each time one
			// ends.
			if (mSprite.IsAnimationFinished()) {
				Stay(false);
			}
			break;

		case STATE.ATTACK_START:
			if (mAttackPattern == Def.HUNGRY_WS_ATTACK.TARGET) {
				// Draws the targets again with one fewer target, and the counter restarts from the
				// regular interval rather than from the first-attack interval.
				ShuffleAttackTarget(false, true);
			}
			mAttackCount = mAttackInterval;
			mState.Reset(STATE.ATTACK_OUT);
			break;

		case STATE.ATTACK_OUT:
			// ATTACK_OUT lasts a single frame before the boss settles in ATTACK_OUT_WAIT.
			mState.Reset(STATE.ATTACK_OUT_WAIT);
			break;

		case STATE.ATTACK_OUT_WAIT:
			break;

		case STATE.ATTACK_END:
			if (mSprite.IsAnimationFinished()) {
				//最後の２回転はIN状態で待機
				mIsAngry = mAttackCount <= cANGRY_COUNT_LIMIT;
				// Because ATTACK_START reset the counter to mAttackInterval, this is false unless
				// that interval is 2 or less; passing mIsAngry as firstAngry forces the second
				// angry idle.
				if(mIsAngry) {
					mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_HUNGRY_WS_ANGRY, 2, 1f);
				}
				Stay(mIsAngry);
			}
			break;

		case STATE.DAMAGE:
			if (mSprite.IsAnimationFinished()) {
				Stay(false);
			}
			break;

		case STATE.DEAD_BUSY:
			if (mSprite.IsAnimationFinished()) {
				// The die_busy animation has ended, so the final die animation plays and the state
				// stays DEAD.
				ChangeAnime(AnimationSetting[mIndex].die, 0);
				mState.Reset(STATE.DEAD);
			}
			break;

		case STATE.DEAD:
			break;
		}

		UpdateLifeGauge();
		mState.Update();
	}

	private void UpdateLifeGauge()
	{
		// Counts the shake time set by Damage down toward zero each frame.
		if(0<mShakeTimer){
			mShakeTimer -= Time.deltaTime;
		}
	}

	//================================================================================================

	//初期化
	public void Init(ref IStageData stageData, PuzzleManager _pm) {
        mPuzzleManager = _pm;

		//アトラス作る
		mAtlas = SDGraphics.LoadImage(Res.IMAGE.INGAME);

		GameObject outwork = Util.CreateGameObject("Body", this.gameObject);
		mSprite = outwork.AddComponent<ChangePartsSprite>();

		// ColorNum caps how many entries of ColorCandyOrigin the shuffle may pick from.
		ColorNum = stageData.CandyKindNum;
		mIndex = stageData.HungryWSID;
		mLifeMax = stageData.HungryWSHP;
		mAttackTargetList.Clear();
		// Slots set to NONE are skipped, so zero to four targets are kept in slot order.
		if (stageData.AttackUseCandy0 != Def.HUNGRY_WS_ATTACK_TILE.NONE) {
			mAttackTargetList.Add(stageData.AttackUseCandy0);
		}
		if (stageData.AttackUseCandy1 != Def.HUNGRY_WS_ATTACK_TILE.NONE) {
			mAttackTargetList.Add(stageData.AttackUseCandy1);
		}
		if (stageData.AttackUseCandy2 != Def.HUNGRY_WS_ATTACK_TILE.NONE) {
			mAttackTargetList.Add(stageData.AttackUseCandy2);
		}
		if (stageData.AttackUseCandy3 != Def.HUNGRY_WS_ATTACK_TILE.NONE) {
			mAttackTargetList.Add(stageData.AttackUseCandy3);
		}
		
		mAttackTargetNum = mAttackTargetList.Count;

		mAttackPattern = stageData.HungryWSPattern;
		mFirstAttackInterval = stageData.BossFirstAttack;
		mAttackInterval = stageData.BossAttackInterval;

		// The first attack uses its own interval; later attacks use mAttackInterval.
		mAttackCount = mFirstAttackInterval;

		mLife = mLifeMax;

		// With a 3-tile width, (3/2 - 0.5) gives 1, so the body sits one tile pitch in, on the
		// middle tile of the 3x3 block.
		var posx = (mTileWidth/2f - 0.5f) * Def.TILE_PITCH_H;
		var posy = (mTileHeight/2f - 0.5f) * Def.TILE_PITCH_V;
		mSprite.transform.localPosition = new Vector3(posx, posy, 0);

		float posx2 = (mTileWidth/2f - 0.5f) * Def.TILE_PITCH_H;
		float posy2 = (mTileHeight/2f - 0.5f) * Def.TILE_PITCH_V;
		mLifeGauge = Util.CreateGameObject("LifeGauge", this.gameObject).AddComponent<SsSprite>();
		// The gauge shares the body's x and y and is offset -1.1 on z from it.
		mLifeGauge.gameObject.transform.localPosition = new Vector3(posx2, posy2, -1.1f);

		InitLifeGaugeAnimation();
	}

	public void InitTarget() {
		// mTargets is still empty here, so AttackCountDown only draws the first targets at once
		// and returns false without using up a count.
		AttackCountDown();
		Stay(false);
	}


	private void Stay(bool firstAngry) {
		// Uses the angry idle set while angry, otherwise the normal idle set.
		if (mIsAngry) {
			int idle_no = Random.Range(0, AnimationSetting[mIndex].angry_idle.Length);
			if (AnimationSetting[mIndex].angry_idle.Length <= idle_no) {
				idle_no = 0;
			}
			if (firstAngry) {
				// The first animation after the boss turns angry is always the second angry idle.
				idle_no = 1;
			}
			ChangeAnime(AnimationSetting[mIndex].angry_idle[idle_no], 1);
		}
		else {
			int idle_no = Random.Range(0, AnimationSetting[mIndex].idle.Length);
			if (AnimationSetting[mIndex].idle.Length <= idle_no) {
				idle_no = 0;
			}
			ChangeAnime(AnimationSetting[mIndex].idle[idle_no], 1);
		}
		//演出が一連で続いていなければ
		if (mState.GetStatus() != STATE.STAY) {
			mState.Reset(STATE.STAY);
		}
	}

	private void ChangeAnime(Res.ANIMATION_INDEX key, int playCount)
	{
		ChangeAnime(key, playCount, mAttackTargetNum);
	}

	private void ChangeAnime(Res.ANIMATION_INDEX key, int playCount, int targetNum)
	{
		// Eleven slots passed to the sprite; all stay 0 for the IDLE_IN, STUFFIN and STUFF
		// animations.
		int[] res_anims = new int[11];
		
		if (key != Res.ANIMATION_INDEX.HUNGRY_WS_IDLE_IN &&
			key != Res.ANIMATION_INDEX.HUNGRY_WS_STUFFIN &&
			key != Res.ANIMATION_INDEX.HUNGRY_WS_STUFF) {
			// Each target count fills its own slots: one target uses slot 10, two use 8 and 9,
			// three use 5 to 7 and four use 1 to 4, and slot 0 takes one value for one or two
			// targets and another for three or four.
			switch(targetNum) {
			case 1:
			// A count of 0 or more than 4 falls back to the one-target layout.
			default:
				res_anims[0] = 532;
				res_anims[10] = GetTargetImageID(0);
				break;
			case 2:
				res_anims[0] = 532;
				res_anims[8] = GetTargetImageID(0);
				res_anims[9] = GetTargetImageID(1);
				break;
			case 3:
				res_anims[0] = 533;
				res_anims[5] = GetTargetImageID(0);
				res_anims[6] = GetTargetImageID(1);
				res_anims[7] = GetTargetImageID(2);
				break;
			case 4:
				res_anims[0] = 533;
				res_anims[1] = GetTargetImageID(0);
				res_anims[2] = GetTargetImageID(1);
				res_anims[3] = GetTargetImageID(2);
				res_anims[4] = GetTargetImageID(3);
				break;
			}
		}

		mSprite.AnimeStart(key, playCount, mAtlas, res_anims);
	}

	//アタックターゲットアニメーション用ID取得
	private int GetTargetImageID(int index)
	{
		int id = 0;

		// COLOR0 to COLOR5 each map to an image ID; any other kind, or an index past the list,
		// gives 0.
		if (mTargetsTileKinds != null && index < mTargetsTileKinds.Count) {
			switch (mTargetsTileKinds[index]) {
			case Def.TILE_KIND.COLOR0:
				id = 687;
				break;
			case Def.TILE_KIND.COLOR1:
				id = 688;
				break;
			case Def.TILE_KIND.COLOR2:
				id = 689;
				break;
			case Def.TILE_KIND.COLOR3:
				id = 690;
				break;
			case Def.TILE_KIND.COLOR4:
				id = 691;
				break;
			case Def.TILE_KIND.COLOR5:
				id = 692;
				break;
			}
		}

		return id;
	}

	private void ShuffleAttackTarget(bool immediate, bool subTargetNum) {
		// The old kinds are kept so the listener can compare them with the new set.
		Def.TILE_KIND[] old_targets_candy = mTargetsTileKinds.ToArray();

		mTargets = new List<Def.HUNGRY_WS_ATTACK_TILE>(mAttackTargetList);
		if (subTargetNum) {
			mAttackTargetNum--;
			if (mAttackTargetNum < 1) {
				mAttackTargetNum = 1;
			}
		}
		// Trims from the end to mAttackTargetNum, for example 4 configured targets with the number
		// reduced to 3 removes the last one.
		for (int i = mAttackTargetList.Count-mAttackTargetNum; 0<i; i--) {
			int remove_idx = mTargets.Count-1;
			mTargets.RemoveAt(remove_idx);
		}

		// When the last set had exactly one target, that color is left out, so a lone target
		// always changes color.
		Def.TILE_KIND no_target = Def.TILE_KIND.NONE;
		if (mTargetsTileKinds != null) {
			if (mTargetsTileKinds.Count == 1) {
				no_target = mTargetsTileKinds[0];
			}
		}
		mTargetsTileKinds = new List<Def.TILE_KIND>();
		List<Def.TILE_KIND> target_color = new List<Def.TILE_KIND>();
		// Builds the candidate colors from the first ColorNum entries, leaving out the excluded
		// color and any color the difficulty mode removes.
		for (int j = 0; j < ColorNum; ++j)
		{
			//モード指定でターゲット除外
			if (no_target == ColorCandyOrigin[j]
				|| (
					PuzzleManager.mCandyKindNum > 4
					&& mPuzzleManager.mDifficultyMode == AkiraEngine.DIFFICULTY_MODE.COLOR_MODIFY_POSI
					&& mPuzzleManager.mWinCondition == Def.STAGE_WIN_CONDITION.HUNGRY_WOODSTOCK
					&& mPuzzleManager.mDifficultyModeIntWork0 == (int)ColorCandyOrigin[j]
				)
				|| (
					PuzzleManager.mCandyKindNum > 4
					&& mPuzzleManager.mDifficultyMode == AkiraEngine.DIFFICULTY_MODE.COLOR_MODIFY_LESS
					&& mPuzzleManager.mDifficultyModeIntWork0 == (int)ColorCandyOrigin[j]
				)
			) {
				continue;
			}
			target_color.Add(ColorCandyOrigin[j]);
		}

		for (int i = 0; i < mTargets.Count; ++i)
		{
			Def.TILE_KIND candy_tile_kind = Def.TILE_KIND.NONE;
			// Only DROP_RANDOM draws a color, without replacement, so targets never repeat; other
			// tile types, and draws after the candidates run out, give NONE.
			switch(mTargets[i]) {
			case Def.HUNGRY_WS_ATTACK_TILE.DROP_RANDOM:
				if (0 < target_color.Count) {
					int no = UnityEngine.Random.Range(0, target_color.Count);
					candy_tile_kind = target_color[no];
					target_color.RemoveAt(no);
				}
				break;
			}

			mTargetsTileKinds.Add(candy_tile_kind);
		}

		OnShuffleTargets.Invoke(mTargetsTileKinds.ToArray(), old_targets_candy, immediate);
	}

	public bool IsAttackTarget(Def.TILE_KIND kind) {
		if (null == mTargetsTileKinds || 0 >= mTargetsTileKinds.Count) {
			return false;
		}

		if (mTargetsTileKinds.Contains(kind)) {
			return true;
		}

		return false;
	}


	public void Attack() {
		// Ignored once life is 0 or the boss is dying or dead.
		if(0 == mLife || IsDead()) {
			return;
		}
		//演出で Attack が呼ばれるので、あとはこっちに処理を引き継ぐ
		mState.Reset(STATE.ATTACK_START);
	}
	
	public bool IsAttackOutEnd() {
		if(mState.GetStatus() == STATE.ATTACK_OUT_WAIT) {
			return true;
		}
		return false;
	}
	
	public void AttackEnd() {
		// Plays idle_in once; Update returns to idle when it ends.
		ChangeAnime(AnimationSetting[mIndex].idle_in, 1);
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_HUNGRY_WS_COOLDOWN, 2, 1f);
		mState.Reset(STATE.ATTACK_END);
	}

	//回数をカウントダウンして攻撃をするか
	public bool AttackCountDown() {
		if(0 == mLife) {
			return false;
		}
		//ターゲット列が無くなったら作る
		if (mTargets.Count <= 0) {
			ShuffleAttackTarget(true, false);
			return false;
		}

		// At 0 the counter stays put until ATTACK_START or SetAttackCount sets it again.
		if(0 == mAttackCount) {
			return false;
		}
		mAttackCount--;

		// For example, from 3: the first call gives 2 and turns the boss angry, the next gives 1,
		// and the one after gives 0 and returns true.
		if(false == mIsAngry && mAttackCount <= cANGRY_COUNT_LIMIT ) {
			mIsAngry = true;
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_HUNGRY_WS_ANGRY, 2, 1f);
			Stay(true);//システム上「攻撃終わった直後で最終手数なので怒りモード」でも Stay(true) を通るので、
						//攻撃終わった直後になる場合は演出的には妙だけど理想的なコードなので気にしない
		}

		if(0 == mAttackCount) {
			return true;
		}
		return false;
	}

	public bool IsWeak()
	{
		// For example, with a maximum of 50, a life of 10 gives 0.2 and counts as weak.
		if ((float)mLife / (float)mLifeMax <= 0.2f) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Returns true only on the hit that kills; life is clamped to 0, and the gauge updates before
	/// the boss changes state.
	/// </summary>
	public bool AddDamage(int amount) {
		if(IsDead()) {
			return false;
		}
		mLife -= amount;

		//ゲージ
		UpdateLifeGaugeAnimation();

		if(0 < mLife) {
			//ダメージ
			Damage();
		}
		else {	//問答無用で死者.
			//death.
			mLife = 0;
			Dead();
			return true;
		}
		return false;
	}
	
	private void Damage() {

		mShakeTimer = 0.5f;

		// While angry, or while a damage animation is already running, only the shake timer
		// restarts.
		if (false == mIsAngry && mState.GetStatus() != STATE.DAMAGE) {
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_WOODSTOCK02, 2, 1f);
			ChangeAnime(AnimationSetting[mIndex].damage, 1);
			mState.Reset(STATE.DAMAGE);
		}
	}
	private void Dead() {
		ChangeAnime(AnimationSetting[mIndex].die_busy, 1);
		// IsDead becomes true at once, so later damage and attacks are ignored.
		mState.Reset(BossGimmick.STATE.DEAD_BUSY, true);
	}

	public Vector3 GetCenterPos() {
		return mSprite.transform.position;
	}

	public bool IsDead() {
		if (mState.GetStatus () == STATE.DEAD) {
			return true;
		}
		if (mState.GetStatus () == STATE.DEAD_BUSY) {
			return true;
		}
		return false;
	}

	#region パワーゲージ

	public void InitLifeGaugeAnimation()
	{
		SsAnimation anim = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.HUNGRY_WS_GAUGE);
		mLifeGauge.Animation = anim;

		UpdateLifeGaugeAnimation();
	}
	
	public void UpdateLifeGaugeAnimation()
	{
		// Maps lost life onto frames 0 to 120; for example, a maximum of 100 with 25 left gives
		// frame 90, and no life left gives frame 121.
		float anim_frame = ((float)(mLifeMax-mLife) / (float)mLifeMax) * (float)120f;
		if (120f < anim_frame || mLife <= 0) {
			anim_frame = 121;
		}
		mLifeGauge.ResetAnimationStatus();
		mLifeGauge.AnimFrame = anim_frame;
		mLifeGauge.PlayAtStart = false;
		mLifeGauge.Pause();
	}
	#endregion

	public int GetLife()
	{
		return mLife;
	}

	public int GetLifeMax()
	{
		return mLifeMax;
	}
	
	public int GetAttackCount()
	{
		return mAttackCount;
	}
	
	/// <summary>
	/// Replaces the counter directly, without the anger check that AttackCountDown runs.
	/// </summary>
	public void SetAttackCount(int count)
	{
		mAttackCount = count;
	}
}
