/*
 * Draws the top-screen race view of a multiplayer puzzle. Characters run along an X track toward a
 * goal position. Clouds and background strips scroll past, and edge cursors point at rivals who
 * are off screen. Awake builds an anchor and a base object that holds every track object, and Init
 * must supply the depth, game state and background kind before the goal is set. Once
 * InitialSetGoalFposX sets the goal, the next Update spawns the scene once. From then on, every
 * frame steers each character toward its progress share of the goal, scrolls the scenery by a
 * shared, decaying background speed and pans the base to follow the local player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MPTopScreen : MonoBehaviour
{
	/// <summary>
	/// Start X of each character; the literal -80 used throughout this class matches it.
	/// </summary>
	public const float DEFAULT_POS_X = -80.0f;
	public UIAnchor mAnchorTop;
	private JALTAROImage atlasMP;
	private GameStateMultiPuzzle mGameStateMultiPuzzle;
	public GameObject mFBaseGO;
	private MPFCharacters mMyPlayerCharacter;
	public float charactersEffectAngle;
	/// <summary>
	/// Extra scenery scroll speed. CharactersUpdate raises it to half the local player's target
	/// speed, and ReduceBGSpeed decays it every frame.
	/// </summary>
	private float mBGSpeed;
	/// <summary>
	/// Spawn state: 0 waits for the goal, 256 spawns the scene once, and 4096 means the scene is
	/// already spawned.
	/// </summary>
	private int gamestate;
	/// <summary>
	/// Scroll distance left before the next cloud spawns; CloudsUpdate lowers it each frame and
	/// refills it by 180 to 220 per spawned cloud.
	/// </summary>
	private float mCloundCounter;
	public int mBaseDepth;
	public Vector2 mLogScreen;
	private MPTopScreen.BGKIND mBGKind;
	public MPTopScreen.SPEEDLEVEL mSpeedLevel;
	private bool goalFposSetOK;
	private const float CHARS_ANGLE_SPEED = 0.1f;
	private const float CLOUD_SCL_MIN = 0.8f;
	private const float CLOUD_SCL_THR = 1.15f;
	private const float CLOUD_SCL_MAX = 1.2f;
	private const float CLOUD_NORMAL_SPEED = 0.75f;
	private const float CLOUD_Y_MIN = -250f;
	private const float CLOUD_Y_MAX = -10f;
	private const float BGOBJECT_NORMAL_SPEED = 0.3f;
	/// <summary>
	/// Track X of the goal line; it also scales each character's target X and the item box
	/// positions.
	/// </summary>
	public float mGoalFPosX;
	private float BGOBJECTS_SIZE_X;
	private int BGOBJECTS_XNUM;
	private List<SimpleSprite> mClouds;
	private List<SimpleSprite> mBGObjects;
	public List<MPFCharacters> mPlayerCharacters;
	private List<MPBackCursor> mBackCursors;
	private List<MPFItemBox> mItemBoxs;
	/// <summary>
	/// When false, characters are no longer steered and the base stops panning.
	/// </summary>
	public bool mBasePosUpdateEnable;
	/// <summary>
	/// BGOBJECTS_SIZE_X times BGOBJECTS_XNUM (851 × 4 = 3404) is the span of the background strip
	/// row that wraps around in BgObjectsUpdate.
	/// </summary>
	public MPTopScreen(){
		this.mGoalFPosX = 3000f;
		this.BGOBJECTS_SIZE_X = 851f;
		this.BGOBJECTS_XNUM = 4;
		this.mClouds = new List<SimpleSprite>();
		this.mBGObjects = new List<SimpleSprite>();
		this.mPlayerCharacters = new List<MPFCharacters>();
		this.mBackCursors = new List<MPBackCursor>();
		this.mItemBoxs = new List<MPFItemBox>();
		this.mBasePosUpdateEnable = true;
    	}
	private void Awake()
	{
		this.atlasMP = SDGraphics.LoadImage(Res.IMAGE.MULTIPLAY);
		Camera camera = GameObject.Find("Camera").GetComponent<Camera>();
		GameObject cameraGO = camera.gameObject;
		Camera anchorCamera = camera;
		SafeArea.AnchorOffsetType offsetType = SafeArea.AnchorOffsetType.Y;

		// Top-side anchor on the object named "Camera"; runOnlyOnce positions it once instead of
		// every frame.
		this.mAnchorTop = Util.CreateAnchorEx("TSAnchorTop", cameraGO, UIAnchor.Side.Top, anchorCamera, offsetType);

		this.mAnchorTop.runOnlyOnce = true;
		// Parent of every track object (characters, lines, clouds, strips, item boxes), so moving
		// it pans the whole track at once.
		this.mFBaseGO = Util.CreateGameObject("FBaseGO", this.mAnchorTop.gameObject);
		this.mLogScreen = Util.LogScreenSize();
	}
	public void Init(int _pNum, int _basedepth, GameStateMultiPuzzle _gs, MPTopScreen.BGKIND _bgkind)
	{
		this.mBaseDepth = _basedepth;
		this.mGameStateMultiPuzzle = _gs;
		this.mBGKind = _bgkind;
	}
	private void Start()
	{
	}
	public void OnDestroy()
	{
		if (GameObject.Find("Anchor") != null && this.mAnchorTop != null) 
		{
			UnityEngine.Object.Destroy(this.mAnchorTop.gameObject);
		}
	}
	/// <summary>
	/// The first Update after this call spawns the scene, so Init must already have supplied the
	/// game state and depth.
	/// </summary>
	public void InitialSetGoalFposX(float _goal)
	{
		JALTAROLog.W("InitialSetGoalFposX goalfpos = " + _goal);
		this.mGoalFPosX = _goal;
		this.goalFposSetOK = true;
	}
	private void Update()
	{
		if (this.gamestate == 0 && this.goalFposSetOK)
		{
			this.gamestate = 256;
		}
		if (this.gamestate == 256)
		{
			this.SetCharacters();
			this.SetFOs();
			this.SetRandomClouds();
			this.SetBGObjects();
			// Each player gets two item boxes on its own lane (fposz), at 30% and 70% of the goal:
			// with goal 3000 they sit at X 900 and 2100.
			int i = 0;
			int count = this.mPlayerCharacters.Count;
			while (i < count)
			{
				MPFCharacters mPFCharacters = this.mPlayerCharacters[i];
				this.SetItemBox(i, new Vector3(this.mGoalFPosX * 30f / 100f, 0f, mPFCharacters.fposz));
				this.SetItemBox(i, new Vector3(this.mGoalFPosX * 70f / 100f, 0f, mPFCharacters.fposz));
				i++;
			}
			this.gamestate = 4096;
		}
		// Nothing moves until the goal is set. CharactersUpdate runs first so it can raise
		// mBGSpeed before clouds and strips read it, and ReduceBGSpeed decays it afterwards.
		if (!this.goalFposSetOK)
		{
			return;
		}
		this.CharactersUpdate();
		this.CloudsUpdate();
		this.BgObjectsUpdate();
		this.ReduceBGSpeed();
		this.BasePosUpdate();
		this.BackCursorUpdate();
	}
	private void SetCharacters()
	{
		float posX = -80f;
		float posY = 0f;
		float scale = 1f;
		float posZ = 0f;
		int cursorIdx;
		int playerNum = MPGamePlayerManager.instance.mPlayerNum;
		float zRange = 4f;
		float zCenter = 1.5f;
		// Lanes are spread over a Z width of 4 centred on 1.5. With 4 players the step is 1 and
		// the lanes are 0, 1, 2, 3; with 2 players the step is 2 and the lanes are 0.5 and 2.5.
		float zStep = zRange / (float)playerNum;
		float zStart = zCenter - zStep * (float)(playerNum - 1) / 2f;
		posZ = zStart;
		int myPlayerIndex = MPGamePlayerManager.instance.MyPlayerIndex;
		int j = 0;
		int count = playerNum;
		while (j < count)
		{
			string playerName;
			int woodstockIndex = 0;
			MPWoodStockData mPWoodStockData = null;
			if (MPGamePlayerManager.instance.mPlayerNum > j) 
			{
				playerName = MPGamePlayerManager.instance.GetMPGamePlayerInfo(j).NickName;
				woodstockIndex = MPGamePlayerManager.instance.GetMPGamePlayerInfo(j).woodstockIndex;
				// woodstockIndex selects the character data, which also supplies the back-cursor
				// sprite index.
				mPWoodStockData = SingletonMonoBehaviour<GameMain>.Instance.mMPWoodStockData[woodstockIndex];
				cursorIdx = mPWoodStockData.cursorIdx;
			} else {
				playerName = "UNKNOWN";
				cursorIdx = 0;
			}
			MPFCharacters.KIND kind = MPFCharacters.KIND.WOODSTOCK;
			posY = 0f;
			scale = 1.3f;
			bool myflag = false;
			if (j == myPlayerIndex) 
			{
				myflag = true;
			}
			// Characters are created under the base object, one depth above the base depth, so
			// they pan with the track.
			MPFCharacters mPFCharacters = MPFCharacters.Make(this.mFBaseGO, "PlayerChatacter" + j, this, myflag, j, woodstockIndex, kind, this.atlasMP, new Vector3(posX, posY, posZ), 102f, playerName, this.mBaseDepth + 1);
			mPFCharacters._scl = new Vector3(scale, scale, 1f);
			this.mPlayerCharacters.Add(mPFCharacters);
			// Cursor Y comes from the lane, because posY is 0: lane 0 gives -230 and lane 2 gives
			// -130. The cursor sits near the left screen edge, on the anchor rather than the
			// panning base.
			float wx = -230f + posY + posZ * 50f;
			MPBackCursor mPBackCursor = MPBackCursor.Make("BCursor" + j, this.mAnchorTop.gameObject, this.atlasMP, cursorIdx, UIWidget.Pivot.Center, this, mPFCharacters, new Vector3(-this.mLogScreen.x / 2f + 5f, wx, 9f), new Vector3(1f, 1f, 1f));
			// Cursors start hidden; BackCursorUpdate shows one when its rival leaves the screen.
			NGUITools.SetActive(mPBackCursor.gameObject, false);
			this.mBackCursors.Add(mPBackCursor);
			if (myflag)
			{
				this.mMyPlayerCharacter = mPFCharacters;
			}
			posZ += zStep;
			j++;
		}
	}
	/// <summary>
	/// Steering uses two smoothing steps. Target speed is one eighth of the remaining distance,
	/// capped at 20, and velocity moves a quarter of the way toward it each frame. For example,
	/// with goal 3000 and progress 0.5 the target is 1420; from fposx 1000 the speed of 52.5 is
	/// capped to 20, and a velocity of 0 gains 5.
	/// </summary>
	private void CharactersUpdate()
	{
		if (!this.mBasePosUpdateEnable)
		{
			return;
		}
		int i = 0;
		int count = this.mPlayerCharacters.Count;
		while (i < count)
		{
			MPFCharacters character = this.mPlayerCharacters[i];
			float per = this.mGameStateMultiPuzzle.mPlayerPer[i];
			// Progress of 1 or more is clamped just past the goal: values from 1 up to 1.02 become
			// 1.005, and anything higher becomes 1.02.
			if (per >= 1.02f) 
			{
				per = 1.02f;
			}
			else if (per >= 1f)
			{
				per = 1.005f;
			}
			float targetX = -80f + per * this.mGoalFPosX;
			float speed = (targetX - character.fposx) / 8f;
			if (speed > 20f)
			{
				speed = 20f;
			}
			// Only the local player's index feeds the background speed, and only upward; the decay
			// happens in ReduceBGSpeed.
			if (this.mGameStateMultiPuzzle.mMyIndex == i && this.mBGSpeed < speed * 0.5f)
			{
				this.mBGSpeed = speed * 0.5f;
			}
			float accel = (speed - character.v_fposx) / 4f;
			// With noSpeedUpFlag set, a character can still slow down but never speed up.
			if (!character.noSpeedUpFlag || accel <= 0f)
			{
				character.v_fposx += accel;
			}
			i++;
        	}
  	}
	public float GetMiniMapPer(int _pidx)
	{
    		return this.CalMiniMapPer(this.mPlayerCharacters[_pidx]._fpos.x);
	}
	/// <summary>
	/// Minimap progress is fposx divided by (goal - 80): with goal 3000, a character at 1460 gives
	/// 0.5.
	/// </summary>
	public float CalMiniMapPer(float _fposx)
	{
    		return _fposx / (this.mGoalFPosX + -80f);
	}
	/// <summary>
	/// The winner index gets WIN and every other character gets LOSE; an index matching no
	/// character gives everyone LOSE.
	/// </summary>
	public void CharactersResultAction(int _winner)
	{
		int i = 0;
		int count = this.mPlayerCharacters.Count;
		while (i < count)
		{
			if (i == _winner) 
			{
				this.mPlayerCharacters[i].SetActionReq(MPFCharacters.ACTIONKIND.WIN, false);
			}
			else 
			{
				this.mPlayerCharacters[i].SetActionReq(MPFCharacters.ACTIONKIND.LOSE, false);
			}
			i++;
		}
	}
	public void SetCrisisEnable(bool _flag)
	{
		int i = 0;
		int count = this.mPlayerCharacters.Count;
		while (i < count)
		{
			this.mPlayerCharacters[i].mCrisisEnable = _flag;
			i++;
		}
	}
	public void SetPlayerCursour(int _index)
	{
		this.mPlayerCharacters[_index].SetPCursor();
	}
	/// <summary>
	/// Start line at track X 0, goal line at the goal X, and a flag 200 beyond the goal.
	/// </summary>
	private void SetFOs()
	{
		MPFSimpleSpriteObject.Make(this.mFBaseGO, "StartLine", this, MPFSimpleSpriteObject.KIND.START, new Vector3(0f, 40f, 0f), 115f);
		MPFSimpleSpriteObject.Make(this.mFBaseGO, "GoalLine", this, MPFSimpleSpriteObject.KIND.GOAL, new Vector3(this.mGoalFPosX, 40f, 0f), 115f);
		MPFObject flagObject = MPFObject.Make(this.mFBaseGO, "FlagWoodStock", this, MPFObject.KIND.FLAG_WOODSTOCK, new Vector3(this.mGoalFPosX + 200f, 50f, 0f), 115f);
		flagObject._scl = new Vector3(1f, 1f, 1f);
	}
	/// <summary>
	/// Keeps the local player at screen X -80. The player's on-screen X is its local X plus the
	/// base offset, and the gap is closed by a quarter each frame. Only negative gaps are applied,
	/// so the view never scrolls back: a player at screen X -40 shifts the base by -10.
	/// </summary>
	private void BasePosUpdate()
	{
		if (this.mBasePosUpdateEnable)
		{
			float diff = -80f - this.mMyPlayerCharacter.transform.localPosition.x - this.mFBaseGO.transform.localPosition.x;
			if (diff < 0f)
			{
				this.mFBaseGO.transform.localPosition += new Vector3(diff / 4f, 0f, 0f);
			}
		}
	}
	/// <summary>
	/// For each rival, an edge cursor appears when the rival is more than half a logical screen
	/// width from the local player. It sits at the left edge when the rival is behind, and at the
	/// right edge, flipped, when the rival is ahead. Scale falls from 1 at distance 0 to 0.5 at
	/// 2000 or more; at 1000 it is 0.75.
	/// </summary>
	private void BackCursorUpdate()
	{
		if (GameMain.mR_MultiBF == null || MPGamePlayerManager.instance == null)
		{
			return;
		}
		float baseScale = 1f;
		float maxDistance = 2000f;
		int myPlayerIndex = MPGamePlayerManager.instance.MyPlayerIndex;
		int i = 0;
		int count = this.mBackCursors.Count;
		while (i < count)
		{
			if (i != myPlayerIndex)
			{
				MPBackCursor mPBackCursor = this.mBackCursors[i];
				if (!(mPBackCursor == null))
				{
					MPFCharacters mPFCharacters = this.mPlayerCharacters[i];
					if (!(mPFCharacters == null))
					{
						float distance = mPFCharacters._pos.x - this.mMyPlayerCharacter._pos.x;
						float absDistance = Mathf.Abs(distance);
						if (absDistance > maxDistance)
						{
							absDistance = maxDistance;
						}
						float _setscale = baseScale - absDistance / maxDistance * 0.5f;
						// Called every frame while the rival moves forward, so the cursor's brink
						// time keeps being renewed.
						if (mPFCharacters.v_fposx > 0f)
						{
							mPBackCursor.SetBrinkTime(0.5f);
						}
						if (distance < -this.mLogScreen.x / 2f)
						{
							if (!mPBackCursor.gameObject.activeSelf)
							{
								NGUITools.SetActiveSelf(mPBackCursor.gameObject, true);
							}
							mPBackCursor._pos = new Vector3(-this.mLogScreen.x / 2f + 40f, mPBackCursor._ypos, mPBackCursor._zpos);
							mPBackCursor.mBaseScale = _setscale;
							mPBackCursor.flip = false;
						} else {
							if (distance > this.mLogScreen.x / 2f)
							{
								if (!mPBackCursor.gameObject.activeSelf)
								{
									NGUITools.SetActiveSelf(mPBackCursor.gameObject, true);
								}
								mPBackCursor._pos = new Vector3(this.mLogScreen.x / 2f - 40f, mPBackCursor._ypos, mPBackCursor._zpos);
								mPBackCursor.mBaseScale = _setscale;
								mPBackCursor.flip = true;
							} else if (mPBackCursor.gameObject.activeSelf) {
								this.mPlayerCharacters[i].SetPlayerName();
								NGUITools.SetActiveSelf(mPBackCursor.gameObject, false);
								mPBackCursor.SetBrinkTime(0f);
							}
						}
					}
				}
			}
			i++;
		}
	}
	private SimpleSprite GetRandomCloud()
	{
		int spriteIndex = 2;
		switch (UnityEngine.Random.Range(0, 2))
		{
		case 0:
			spriteIndex = 239;
			break;
		case 1:
			spriteIndex = 240;
			break;
		}
		// Random scale between 0.8 and 1.2; GetCloudZ turns this scale into depth.
		float scale = UnityEngine.Random.Range(0.8f, 1.2f);
		return Util.CreateSimpleSprite("Cloud", this.mFBaseGO, this.atlasMP, spriteIndex, UIWidget.Pivot.Center, new Vector3(0f, 0f, 0f), new Vector3(scale, scale, 1f));
	}
	/// <summary>
	/// Maps scale 0.8–1.2 onto Z 130–118, with the divisor being the scale range 1.2 - 0.8, so
	/// larger clouds get lower Z. Scale 1.0 gives rate 0.5 and Z 124.
	/// </summary>
	private float GetCloudZ(float scl)
	{
		float zRange = 12f;
		float rate = (scl - 0.8f) / 0.40000004f;
		return 130f - rate * zRange;
	}
	private void SetRandomClouds()
	{
		// Six initial clouds at X -200 to 550, 150 apart, each at a random Y between -250 and -10.
		float interval = 150f;
		float posX = -200f;
		int i = 0;
		while (i < 6)
		{
			SimpleSprite simpleSprite = this.GetRandomCloud();
			float cloudZ = this.GetCloudZ(simpleSprite.transform.localScale.x);
			simpleSprite.transform.localPosition = new Vector3(posX, UnityEngine.Random.Range(-250f, -10f), cloudZ);
			this.mClouds.Add(simpleSprite);
			posX += interval;
			i++;
		}
	}
	private void CloudsUpdate()
	{
		int i = 0;
		int count = this.mClouds.Count;
		while (i < count)
		{
			SimpleSprite cloud = this.mClouds[i];
			float speed;
			if (!this.mMyPlayerCharacter.noSpeedUpFlag)
			{
				// Cloud speed is scaled by cloud size, so larger clouds drift faster;
				// noSpeedUpFlag drops the background speed term.
				speed = (this.mBGSpeed + 0.75f) * cloud.transform.localScale.x;
			} 
			else
			{
				speed = 0.75f * cloud.transform.localScale.x;
			}
			cloud.transform.localPosition += new Vector3(-speed * GameMain.frameDeltaMul, 0f, 0f);
			i++;
		}
		// Clouds more than 600 behind the local player are destroyed. The loop walks backward so
		// RemoveAt does not skip entries.
		int j = this.mClouds.Count - 1;
		while (j >= 0)
		{
			SimpleSprite simpleSprite = this.mClouds[j];
			if (simpleSprite.transform.localPosition.x - this.mMyPlayerCharacter._pos.x < -600f)
			{
				this.mClouds.RemoveAt(j);
				SDGraphics.SafeDestroy(simpleSprite.gameObject);
			}
			j--;
		}
		float moveDist;
		if (!this.mMyPlayerCharacter.noSpeedUpFlag)
		{
			// The counter drops by the scrolled distance, which is player velocity plus background
			// speed plus 0.75.
			moveDist = (this.mBGSpeed + this.mMyPlayerCharacter.v_fposx + 0.75f) * GameMain.frameDeltaMul;
		}
		else
		{
			moveDist = (this.mMyPlayerCharacter.v_fposx + 0.75f) * GameMain.frameDeltaMul;
		}
		this.mCloundCounter -= moveDist;
		// Each time the counter reaches zero, a cloud spawns 600 ahead of the player and the
		// counter is refilled by 180 to 220. A large step in one frame can therefore spawn several
		// clouds.
		while (this.mCloundCounter <= 0f)
		{
			SimpleSprite simpleSprite2 = this.GetRandomCloud();
			float cloudZ = this.GetCloudZ(simpleSprite2.transform.localScale.x);
			simpleSprite2.transform.localPosition = new Vector3(this.mMyPlayerCharacter._pos.x + 600f, UnityEngine.Random.Range(-250f, -10f), cloudZ);
			this.mClouds.Add(simpleSprite2);
			this.mCloundCounter += UnityEngine.Random.Range(180f, 220f);
		}
	}
	private void SetBGObjects()
	{
		float interval = this.BGOBJECTS_SIZE_X;
		float posX = -200f;
		int i = 0;
		while (i < this.BGOBJECTS_XNUM)
		{
			// The sprite is chosen by background kind through bgTopTable. Strips are pivoted at
			// the bottom, placed at Y -330, and start at X -200, 851 apart.
			SimpleSprite simpleSprite = Util.CreateSimpleSprite("BGObj", this.mFBaseGO, this.atlasMP, MPTopScreen.bgTopTable[(int)this.mBGKind], UIWidget.Pivot.Bottom, new Vector3(posX, -330f, 131f), new Vector3(1f, 1f, 1f));
			this.mBGObjects.Add(simpleSprite);
			posX += interval;
			i++;
		}
	}
	private void BgObjectsUpdate()
	{
		int i = 0;
		int count = this.mBGObjects.Count;
		while (i < count)
		{
			SimpleSprite bgObject = this.mBGObjects[i];
			float speed;
			if (!this.mMyPlayerCharacter.noSpeedUpFlag)
			{
				speed = this.mBGSpeed + 0.3f;
			}
			else
			{
				speed = 0.3f;
			}
			bgObject.transform.localPosition += new Vector3(-speed * GameMain.frameDeltaMul, 0f, 0f);
			i++;
		}
		int j = this.mBGObjects.Count - 1;
		while (j >= 0)
		{
			SimpleSprite bgObject2 = this.mBGObjects[j];
			// A strip more than 1000 behind the player jumps 3404 forward, to the far end of the
			// row, so the four strips tile without end.
			if (bgObject2._xpos - this.mMyPlayerCharacter._pos.x < -1000f)
			{
				bgObject2._xpos += this.BGOBJECTS_SIZE_X * (float)this.BGOBJECTS_XNUM;
			}
			j--;
		}
	}
	public void StartScoreUpEffect(int _pindex, float _upper)
	{
		MPFCharacters character = this.mPlayerCharacters[_pindex];
		character.SetActionReq(MPFCharacters.ACTIONKIND.HIGH, false);
	}
	private void ReduceBGSpeed()
	{
		// Decays by 0.75% per frame: a speed of 10 becomes 9.925.
		this.mBGSpeed -= this.mBGSpeed * 0.0075f;
	}
	public void SetItemBox(int _pidx, Vector3 _fpos)
	{
		// OnStateFinishedItem is registered so a box removes itself from mItemBoxs when its state
		// ends.
		MPFItemBox mPFItemBox = MPFItemBox.Make(this.mFBaseGO, "ItemBox", this.mGameStateMultiPuzzle, this, _pidx, MPFItemBox.KIND.BOX, _fpos, 115f, new MPFItemBox.OnStateFinished(this.OnStateFinishedItem));
		this.mItemBoxs.Add(mPFItemBox);
	}
	public List<MPFItemBox> GetItemBoxList()
	{
    		return this.mItemBoxs;
	}
	/// <summary>
	/// True as soon as any live item box asks the puzzle manager to wait.
	/// </summary>
	public bool CheckItemBoxWaitReq()
	{
		int i = 0;
		int count = this.mItemBoxs.Count;
		while (i < count)
		{
			if (this.mItemBoxs[i].mPuzzleManagerWaitReq)
			{
				return true;
			}
			i++;
		}
		return false;
	}
	private void OnStateFinishedItem(MPFItemBox _box)
	{
		this.mItemBoxs.Remove(_box);
	}
	/// <summary>
	/// Indexed by BGKIND, so the entries must stay in enum order.
	/// </summary>
	private static readonly int[] bgTopTable = new int[]
	{
		236, //JELLY
		237, //COLLECT
		238, //HEART
	};
	public enum BGKIND
	{
		JELLY,
		COLLECT,
		HEART
	}
	public enum SPEEDLEVEL
	{
		LOW,
		HIGH
	}
}
