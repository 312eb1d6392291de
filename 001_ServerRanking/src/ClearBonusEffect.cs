/*
 * Runs a bonus sequence in which little flying workers each pick a puzzle tile and turn it into a
 * wave tile. Rush stores a count and starts the state machine, and Update then moves it through
 * spawn, wait and end. The spawn step creates one worker per tile returned by the puzzle manager.
 * Each worker's RushWoodstock callbacks chain a walk, a flight to its tile, the tile change and
 * the worker's disappearance. The dictionary of live workers is the shared state: waiting lasts
 * until it is empty, and a short timer then returns the machine to NONE. Init and SetAnchors must
 * run before Rush.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClearBonusEffect : MonoBehaviour
{
	// ほのぼのボーナス演出
	enum STATE
	{
		NONE = 0,
		RUSH_SPAWN,
		RUSH_WAIT,
		RUSH_END,
	}
	/// <summary>
	/// NONE means idle; IsRushing treats every other state as busy.
	/// </summary>
	private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.NONE);
	
	private GameMain mGame;
	private PuzzleManager mPuzzleManager;
	private GameObject mAnchorB;
	private GameObject mSpawnL;
	private GameObject mSpawnR;
	
	private int mRushCount;
	/// <summary>
	/// Staggers the flights: each one waits 0.2 + 0.1 * mFlyCount seconds, so the third flight
	/// starts after 0.4 s.
	/// </summary>
	private int mFlyCount;
	
	/// <summary>
	/// While workers remain, stateRushWait resets this to 2.5 s, and stateRushEnd then counts it
	/// down.
	/// </summary>
	private float mRunshWaitTimer = 0.0f;

	// 自律して動く個体群
	class WorkerObject
	{
		public GameObject gameObject;
		public PuzzleTile tile;
		public int seqNo;	// 出力順

		public bool mForceWaveV;
	}
	/// <summary>
	/// Keyed by the worker's GameObject so the callbacks, which only receive the sender, can find
	/// its tile and order.
	/// </summary>
	private Dictionary<GameObject, WorkerObject> mWorkers = new Dictionary<GameObject, WorkerObject>();

	public void Awake()
	{
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
	}

	public void Init(PuzzleManager _pm)
	{
		mPuzzleManager = _pm;
	}
	
	/// <summary>
	/// Only b, bl and br are used; the spawn points sit 50 units outward and 60 up from the
	/// bottom-left and bottom-right anchors.
	/// </summary>
	public void SetAnchors(GameObject t, GameObject b, GameObject tl, GameObject tr, GameObject bl, GameObject br)
	{
		mAnchorB = b;

		mSpawnL = Util.CreateGameObject("WoodstockSpawnL", bl);
		mSpawnL.transform.localPosition = new Vector3(-50f, 60f, 0f);

		mSpawnR = Util.CreateGameObject("WoodstockSpawnR", br);
		mSpawnR.transform.localPosition = new Vector3(50f, 60f, 0f);
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch (mState.GetStatus()) {
		case STATE.NONE:
			break;
		case STATE.RUSH_SPAWN:
			this.stateRushSpawn();
			break;
		case STATE.RUSH_WAIT:
			this.stateRushWait();
			break;
		case STATE.RUSH_END:
			this.stateRushEnd();
			break;
		}

		mState.Update();
	}
	
	void stateRushSpawn()
	{
		this.mWorkers.Clear();
		mFlyCount = 0;
		int forceWaveVNo;
		bool rallyEvent = mGame.mRallyEventMode;
		PuzzleTile[] tiles = this.mPuzzleManager.GetRushTiles(mRushCount, rallyEvent, out forceWaveVNo);

		for (int i = 0; i < tiles.Length; ++i) {
			PuzzleTile tile = tiles [i];
			GameObject parent = this.mAnchorB;

			float forceX = 1.0f;
			Vector3 startPos = Vector3.zero;
			// Even indices start on the left with forceX 1, and odd indices start on the right
			// with -1.
			bool even = ((i % 2) == 0);
			if (even) {
				forceX = 1.0f;
				startPos = mSpawnL.transform.position;
			} else {
				forceX = -1.0f;
				startPos = mSpawnR.transform.position;
			}
			GameObject workerObject = Util.CreateGameObject("Worker", parent);
			workerObject.transform.position = startPos;

			WorkerObject workerO = new WorkerObject();
			workerO.gameObject = workerObject;
			workerO.tile = tile;
			workerO.seqNo = i;
			if (rallyEvent){
				if (i == forceWaveVNo) workerO.mForceWaveV = true;
			}
			mWorkers.Add(workerObject, workerO);

			RushWoodstock rwo = workerObject.AddComponent<RushWoodstock>();
			rwo.onGoToFinish 		= WorkerOnGoToFinish;
			rwo.onFlyToFinish 		= WorkerOnFlyToFinish;
			rwo.onDisapperFinish 	= WorkerOnDisapperFinish;
			
			float goSpeedX = 1.0f;

			// The base delay cycles with the index: i = 0 gives 0.2 s, i = 8 gives 1.8 s and i = 9
			// gives 0, each plus up to 0.5 s at random.
			float goToDelay = 0.2f * (float)((i+1)%10) + Random.Range(0.0f, 0.5f);
			// (i+1)/2 pairs neighbours on opposite sides: i = 1 targets x 25 and i = 2 targets x
			// -25. The pattern repeats every 20 pairs.
			Vector3 goToVector = new Vector3((((i+1) / 2) % 20) * 25.0f * -1.0f * forceX, workerObject.transform.localPosition.y, -5.0f);

			rwo.GoTo(goToVector, goSpeedX, goToDelay);
			
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_WOODSTOCK01, 0, 1f);
		}
		
		// With no tiles there is nothing to wait for, so the machine goes straight back to idle.
		if (mWorkers.Count < 1) {
			// ウッドストックがないので終了
			this.mState.Change(STATE.NONE);
			return;
		}
		
		mFlyCount = 0;
		mRunshWaitTimer = 2.0f;
		this.mState.Change(STATE.RUSH_WAIT);
	}
	
	void WorkerOnGoToFinish(RushWoodstock sender)
	{
		WorkerObject wo;
		PuzzleTile finishedTile = null;
		// A worker whose tile is missing or disabled is sent to disappear instead of flying.
		if (mWorkers.TryGetValue(sender.gameObject, out wo) && wo.tile != null) {
			if (wo.tile.enabled) {
				finishedTile = wo.tile;
			}
		}
		
		if (wo.gameObject != null && finishedTile != null) {
			// 手数を減らす
			mPuzzleManager.mMoves--;

			Vector3 worldPos = wo.tile.gameObject.transform.position;

			// The target goes into the worker's parent space, the same space the GoTo targets use.
			Vector3 localPos = wo.gameObject.transform.parent.InverseTransformPoint(worldPos);
			localPos.z = -5.0f;

			float flyToSpeedX = 1.0f + Random.Range(0.0f, 1.0f);
			float flyToDelay = 0.2f + 0.1f * (float)mFlyCount;

			sender.FlyTo(localPos, flyToSpeedX, flyToDelay);
			mFlyCount += 1;
			
		} else {
			sender.Disappear();
		}
	}
	
	void WorkerOnFlyToFinish(RushWoodstock sender)
	{
		WorkerObject wo;
		PuzzleTile finishedTile = null;
		if (mWorkers.TryGetValue(sender.gameObject, out wo) && wo.tile != null) {
			if (wo.tile.enabled) {
				finishedTile = wo.tile;
			}
		}
		
		if (wo.gameObject != null && finishedTile != null) {
			// 順番ボーナスを付加して生け贄に
			int consecutiveNo = wo.seqNo;
			// The bonus grows with spawn order: worker 0 gets WOODSTOCK_BONUS_SCORE, and worker 3
			// adds three times WOODSTOCK_BONUS_SCORE_UP.
			int bonus = Def.WOODSTOCK_BONUS_SCORE_UP * (consecutiveNo) + Def.WOODSTOCK_BONUS_SCORE;

			// The form is a coin flip, except that the forced worker always gets WAVE_V. Only
			// movable colour tiles change form.
			bool rWave = Random.Range(0, 100) < 50;
			if (rWave == false || wo.mForceWaveV) {
				if (wo.tile.isMovable() && wo.tile.isColor) {
					wo.tile.changeForm(Def.TILE_KIND.NONE, Def.TILE_FORM.WAVE_V, 2f, 0, bonus, false, false);
				}
			} else {
				if (wo.tile.isMovable() && wo.tile.isColor) {
					wo.tile.changeForm(Def.TILE_KIND.NONE, Def.TILE_FORM.WAVE_H, 2f, 0, bonus, false, false);
				}
			}

			sender.Disappear();
		} else {
			sender.Disappear();
		}
	}
	
	void WorkerOnDisapperFinish(RushWoodstock sender)
	{
		// Removing the worker is what lets stateRushWait move on once the last one is gone.
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_WOODSTOCK02, -1, 1f);
		WorkerObject wo;
		if (mWorkers.TryGetValue(sender.gameObject, out wo)) {
			mWorkers.Remove(sender.gameObject);
		}
	}
	
	void stateRushWait()
	{
		if (mWorkers.Count > 0) {
			// 1個でもワーカーが存在するなら終了しない
			mRunshWaitTimer = 2.5f;
			return;
		}
		mFlyCount = 0;
		mState.Change(STATE.RUSH_END);
	}

	void stateRushEnd()
	{
		mRunshWaitTimer -= Time.deltaTime;
		if (mRunshWaitTimer > 0.0f) {
			return;
		}
		mState.Change(STATE.NONE);
	}

	// Public

	public bool IsRushing()
	{
		// The effect also counts as busy while the puzzle manager reports that moves are
		// unfinished.
		if (mState.GetStatus() != STATE.NONE) {
			return true;
		}
		if (!mPuzzleManager.IsMoveFinishAll(false)) {
			return true;
		}

		return false;
	}

	public bool Rush(int numCrush)
	{
		// A count below one, or a request made while busy, returns false and starts nothing.
		if (numCrush < 1) {
			return false;
		}
		if (IsRushing()) {
			return false;
		}

		mRushCount = numCrush;
		mState.Reset(STATE.RUSH_SPAWN, true);
		return true;
	}
}
