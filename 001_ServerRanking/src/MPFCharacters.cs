/*
 * Drives one multiplayer character. A state machine in Update turns the public actionReq into
 * animations, voices and boost particles, while AngleWait bobs the character up and down around
 * mBasePos. ChangeAnime loads each animation by name, points the listed parts at atlas regions
 * chosen from the character's data, and rebuilds the trigger collider. A cursor and a name label
 * count down their lifetimes each frame and are destroyed at zero. Touching an unclaimed speed-up
 * item box claims it for this player.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MPFCharacters : MPScFSpriteState 
{
	/// <summary>
	/// Indexed by (int)mKind in SetCountZero, and holds one entry for the single KIND value.
	/// </summary>
	static readonly float[] headYTable = {
		50.0f,
	};
	
    public enum KIND
    {
        WOODSTOCK = 0,
    };
    public enum ACTIONKIND
    {
        NONE = 0,
        LOW,
        HIGH,
        LOSE,
        WIN 
    };
	
	/// <summary>
	/// Function indices stored in partsToFunctionTable and resolved to atlas part indices by
	/// GetPartIndex.
	/// </summary>
	const int FUNC_WOODSTOCK_head00 = 0;
	const int FUNC_WOODSTOCK_head01 = 1;
	const int FUNC_WOODSTOCK_neck = 2;
	const int FUNC_WOODSTOCK_scarf00 = 3;
	const int FUNC_WOODSTOCK_scarf01 = 4;
	
	/// <summary>
	/// Values of state, which starts at 0 and moves straight to ST_IDLE on the first Update.
	/// </summary>
	const int ST_IDLE = 2048;
	const int ST_BIND = 4096;
	const int ST_REQ_DASH = 65536;
	const int ST_REQ_DASH_WAIT = 69632;
	const int ST_REQ_DASH_BIND = 73728;
	const int ST_REQ_WIN = 1048576;
	const int ST_REQ_WIN_WAIT = 1052672;
	const int ST_REQ_LOSE = 1114112;
	const int ST_REQ_LOSE_WAIT = 1118208;
	
	/// <summary>
	/// Parts whose names are missing here keep the UVs and vertices they were loaded with.
	/// </summary>
	static readonly Dictionary<string,int> partsToFunctionTable =
		new Dictionary<string, int>{
		{ "wshead00", FUNC_WOODSTOCK_head00 },
		{ "wshead01", FUNC_WOODSTOCK_head01 },
		{ "wsneck",   FUNC_WOODSTOCK_neck },
		{ "wsscarf00",   FUNC_WOODSTOCK_scarf00 },
		{ "wsscarf01",   FUNC_WOODSTOCK_scarf01 },
	};
	
	KIND mKind;
	int index;
	int woodstockIndex;
	MPWoodStockData mData;
	bool me;
	JALTAROImage mAtlas;
	
	int state;
	public const float SHORT_RADIUS = 0.0f;
	public const float LONG_RADIUS = 0.0f;
	
	/// <summary>
	/// Current bob amplitude. AngleWait moves it one eighth of the way toward tgRadius on each
	/// call, so easing from 10 toward 0 gives 10, 8.75, 7.66 and so on.
	/// </summary>
	private float radius = 10.0f;
	public Vector3 mBasePos = new Vector3();
	
	public const float CRISIS_WAIT_TIME = 5.0f;
	public const float DASHSTART_WAITTIME = 0.43f;
	
	float mTime;
	float tgRadius = 10.0f;
	/// <summary>
	/// Bob phase in radians, wrapped back by 2π once it passes 2π.
	/// </summary>
	float angle;
	public bool noSpeedUpFlag;
	
	SimpleSprite mPCursor;
	float mPCursorAngle;
	float mPCursorLifeTime;
	public int mUIDepth;
	public UILabel mPlayerNameLabel;
	public string mPlayerName;
	public float mPlayerNameLifeTime;
	
    /// <summary>
    /// Read by the ST_BIND state. SetActionReq keeps WIN and LOSE from being overwritten unless
    /// forced.
    /// </summary>
    public ACTIONKIND actionReq;
	string nowAnimeName = string.Empty;
	
	bool angleEffectFlag = true;
	
    public ParticleSystem mPSBoost;
	public ParticleSystem mPSBoostS;
	
	public SimpleSprite mCountZero;
	
	BoxCollider mCollider;
	
	public bool mCrisisEnable;
	public float mCrisisTime;
	
	const float CHARS_ANGLE_SPEED = 0.1f;

	/// <summary>
	/// AddComponent runs Awake at once, so the rigidbody and collider exist before these fields are
	/// set. mData is looked up by _wdindex here, and Start looks it up again if it is still null.
	/// </summary>
	public static MPFCharacters Make(GameObject _parent, string _objname, MPTopScreen _MPTopScreen, bool _me, int _index, int _wdindex,
			                         KIND _kind,
			                         JALTAROImage _atlas,
			                         Vector3 _fbasepos,
			                         float z_bottom,
			                         string _username,
			                         int _uidepth){
        GameObject obj = new GameObject(_objname);
        MPFCharacters make = obj.AddComponent<MPFCharacters>();
        obj.transform.parent = _parent.transform;
		obj.layer = _parent.layer;

        make.mKind = _kind;

		
		make.mAtlas = _atlas;
		
		make.mBasePos = _fbasepos;
		make.me = _me;
		make.index = _index;
		make.woodstockIndex = _wdindex;
		make.mData = SingletonMonoBehaviour<GameMain>.Instance.mMPWoodStockData[_wdindex];
		
		make._fpos = _fbasepos;
		make.f_bottom_z = z_bottom;
        make._scl = Vector3.one;
		
		make.mPlayerName = _username;
		make.mUIDepth = _uidepth;
		
		make.SUD_v();
		
		return make;
	}
	
	/// <summary>
	/// Any unknown function index maps to part 0.
	/// </summary>
	private int GetPartIndex(int _functionIndex) {
		switch(_functionIndex) {
		case FUNC_WOODSTOCK_head00:
			return mData.GetPicIDtoPtidxTbl_head0();
		case FUNC_WOODSTOCK_head01:
			return mData.GetPicIDtoPtidxTbl_head1();
		case FUNC_WOODSTOCK_neck:
			return mData.GetPicIDtoPtidxTbl_neck();
		case FUNC_WOODSTOCK_scarf00:
			return mData.GetPicIDtoPtidxTbl_scarfA();
		case FUNC_WOODSTOCK_scarf01:
			return mData.GetPicIDtoPtidxTbl_scarfB();
		}
		return 0;
	}
	
	/// <summary>
	/// A kinematic rigidbody lets the trigger collider receive OnTriggerEnter without physics
	/// moving the object.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		Rigidbody rig = gameObject.AddComponent<Rigidbody>();
		rig.drag = 0.0f;
		rig.isKinematic = true;
		SetCollider();
	}
	
	protected override void Start() {
		if(mData == null) {
			mData = SingletonMonoBehaviour<GameMain>.Instance.mMPWoodStockData[woodstockIndex];
		}
		
		base.Start();
		InitParticle();
	}
	
	/// <summary>
	/// Builds an 80x80x200 trigger box centred on the object, first destroying the box tracked in
	/// mCollider.
	/// </summary>
	public virtual void SetCollider() {
		if( mCollider != null ){
			Destroy( mCollider );
		}
		
		BoxCollider col = gameObject.AddComponent<BoxCollider>();
		col.isTrigger = true;
		col.center = new Vector3(0.0f, 0.0f, 0.0f);
		col.size = new Vector3(80.0f, 80.0f, 200.0f);
		mCollider = col;
	}
	
	// Update is called once per frame
	protected override void Update() {
	
		base.Update();

		// The loop lets one frame pass through several states in a row: a case that sets next
		// re-enters the switch, and a case that breaks with next false ends the frame's work. On
		// the first frame state goes 0, then ST_IDLE, then ST_BIND, and ST_BIND's checks run in
		// that same frame.
		bool next = true;
		while( next ){
			next = false;
			switch( state ){
			case 0:
				state = ST_IDLE;
				next = true;
				break;
			
			case ST_IDLE:
				SetAnim_Idle();
				angleEffectFlag = true;
				state = ST_BIND;
				next = true;
				break;
			
			case ST_BIND:
				// HIGH and LOW lead to the same dash. WIN and LOSE set tgRadius to 0 so the
				// bobbing eases to a stop.
				if( actionReq != ACTIONKIND.NONE ){
					mCrisisTime = 0.0f;
					if( actionReq == ACTIONKIND.HIGH ){
						state = ST_REQ_DASH;
						next = true;
						break;
					}
					else
					if( actionReq == ACTIONKIND.LOW ){
						state = ST_REQ_DASH;
						next = true;
						break;
					}
					else
					if( actionReq == ACTIONKIND.WIN ){
						PlayRandomVoice();
						SetAnim_Win();
						tgRadius = 0;
						state = ST_REQ_WIN;
						next = true;
						break;
					}
					else
					if( actionReq == ACTIONKIND.LOSE ){
						PlayRandomVoice();
						SetAnim_Lose();
						tgRadius = 0;
						state = ST_REQ_LOSE;
						next = true;
						break;
					}
				}

				// Only while idle or the dash loop is showing does the pace choose between them,
				// so win, lose, crisis and dash-start animations are not replaced here.
				if( nowAnimeName == mData.animeIdle || nowAnimeName == mData.animeDashLoop ){
					SetAnim_IdleSpeedLevel();
				}

				// Adds up time while v_fposx stays below 0.5, and after 5 seconds shows the crisis
				// animation. ChangeAnime's same-name check keeps it from restarting every frame.
				// The timer is reset only when a request arrives, not when v_fposx recovers.
				if( mCrisisEnable ){
					if( v_fposx < 0.5f ){
						mCrisisTime += Time.deltaTime;
						if( mCrisisTime > CRISIS_WAIT_TIME ){
							SetAnim_Crisis();
						}
					}
				}
				break;

			//=======================================================
			case ST_REQ_DASH:
				// Starts the dash-start animation and waits DASHSTART_WAITTIME (0.43 s) before the
				// boost particles fire. noSpeedUpFlag stays set through the wait.
				PlayRandomVoice();
				SetAnim_DashStart();
				tgRadius = 0;
				mTime = DASHSTART_WAITTIME;
				noSpeedUpFlag = true;
				state = ST_REQ_DASH_WAIT;
				next = true;
				break;
			
			case ST_REQ_DASH_WAIT:
				mTime -= Time.deltaTime;
				if( mTime <= 0 ){
					PlayPS_DashStart();
					noSpeedUpFlag = false;
					state = ST_REQ_DASH_BIND;
					next = true;
				}
				break;
			
			case ST_REQ_DASH_BIND:
				// Leaves once nowAnimeName is no longer the dash-start animation, which happens
				// when OnAnimationFinished_DashStart switches to the loop. Clearing the request
				// through SetActionReq cannot erase a WIN or LOSE that arrived meanwhile, so
				// ST_BIND picks it up next.
				if(!IsAnim_DashStart()){
					noSpeedUpFlag = false;
					SetActionReq(ACTIONKIND.NONE);
					angleEffectFlag = true;
					state = ST_BIND;
					next = true;
				}
				break;
			
			// The wait states do nothing, so once a win or lose is reached the machine stays
			// there. Bobbing, the cursor and the label keep updating.
			case ST_REQ_WIN:
				state = ST_REQ_WIN_WAIT;
				next = true;
				break;
			
			case ST_REQ_WIN_WAIT:
				break;
			
			case ST_REQ_LOSE:
				state = ST_REQ_LOSE_WAIT;
				next = true;
				break;
			
			case ST_REQ_LOSE_WAIT:
				break;
			}
		}
		
		AngleWait();
		
		PCurosrUpdate();
		
		PlayerNameUpdate();
	}
	
	/// <summary>
	/// Moves y to mBasePos.y + sin(angle - 0.5*index) * radius, so each player bobs with its own
	/// phase. angle grows by 0.1 per call, about 63 calls per cycle. fposx and fposz keep their
	/// current values, and nothing moves while a tween is running.
	/// </summary>
	public void AngleWait(){
		if(angleEffectFlag && !tweenMoving){
			float angleTo = index*-0.5f;
			float ang = angleTo + angle;
			float angSin = Mathf.Sin(ang);
			radius += (tgRadius-radius)/8;
			float dist = angSin * radius;
			
			_fpos = new Vector3(fposx, mBasePos.y+ dist, fposz);

			angle += CHARS_ANGLE_SPEED;
			if(angle > 2*Mathf.PI) {
				angle -= 2*Mathf.PI;
			}
		}
	}
	
	public void SetTgRadius(float _r){
		tgRadius = _r;
	}
		
	void OnMoveCompleted() {
	}

	public void SetActionReq(ACTIONKIND _kind, bool force = false) {
		//勝敗後は上書きしない
		if(force || (actionReq != ACTIONKIND.WIN && actionReq != ACTIONKIND.LOSE) ) {
			actionReq = _kind;
		}
	}
	
	/// <summary>
	/// Returns false and changes nothing when the same name is already showing (unless forced) or
	/// no atlas is set. A missing animation clears the sprite and returns true without updating
	/// nowAnimeName.
	/// </summary>
	public bool ChangeAnime(string _animename, bool force, int playCount) {
		if(!force && nowAnimeName == _animename) {
			return false;
		}
		
		if(mAtlas == null) {
			return false;
		}

		SsAnimation animation = GameMain.LoadMPWoodStockAnimation(_animename);
		if(animation == null) {
			_sprite.Animation = null;
			return true;
		}

		//パーツによってUVとピボット位置を変更する
		if(partsToFunctionTable != null) {
			foreach(SsPartRes part in animation.PartList) {
				if(part.IsRoot) { continue; }

				//discpartsToFunctionTableに登録されていないパーツはフォールバックしない
				int functionIndex=-1;
				if(partsToFunctionTable.TryGetValue(part.Name, out functionIndex)) {
					int ptidx = GetPartIndex(functionIndex);
					//テクスチャの切り出し位置
					Vector2 off = mAtlas.GetOffset(ptidx);
					Vector2 siz = mAtlas.GetSize(ptidx);
					
					// UV corners are listed left-bottom, right-bottom, right-top, left-top, taken
					// from the atlas offset and size.
					float left   = (off.x);
					float up     = (off.y);
					float right  = (off.x + siz.x);
					float bottom = (off.y + siz.y);
					part.UVs = new Vector2[] {
						new Vector2(left,  bottom),
						new Vector2(right, bottom),
						new Vector2(right, up),
						new Vector2(left,  up),
					};
					
					//頂点とピボット位置の変更
					Vector4 padding = mAtlas.GetPixelPadding(ptidx);
					Vector2 size = mAtlas.GetPixelSize(ptidx);
					Vector3 pivot = new Vector2((float)part.OriginX, (float)part.OriginY);
					//余白を差っ引く
					pivot.x -= padding.x;//LB
					pivot.y -= padding.y;
					size.x -= (padding.x + padding.z);//RT
					size.y -= (padding.y + padding.w);
					
					left   = (-pivot.x);
					up     = -(size.y-pivot.y);
					right  = (size.x-pivot.x);
					bottom = (pivot.y);
					float z=0.0f;
					part.OrgVertices = new Vector3[] {
						new Vector3(left,  bottom, z),
						new Vector3(right, bottom, z),
						new Vector3(right, up,     z),
						new Vector3(left,  up,     z),
					};
				}
			}
		}
		
		CleanupAnimation();
		_sprite.Animation = animation;
		_sprite.UpdateAlways();
		_sprite.Play();
		_sprite.PlayCount = playCount;
		
		BoxCollider col = gameObject.GetComponent<BoxCollider>();
		if(col != null) {
			// Replaces an existing box collider with a fresh one set up by SetCollider.
			DestroyImmediate(col);
			SetCollider();
		}
		
		// Set only after a successful load, since the same-name check depends on it.
		nowAnimeName = _animename;
		return true;
	}
	
	public void SetAnim_Idle() {
		ChangeAnime(mData.animeIdle, false, 0);
	}
	
	/// <summary>
	/// A v_fposx above 1.0 chooses the dash loop, and anything else chooses idle.
	/// </summary>
	public void SetAnim_IdleSpeedLevel() {
		if( v_fposx > 1.0f ){
			SetAnim_DashLoop();
		}
		else{
			SetAnim_Idle();
		}
	}
	
	public void SetAnim_Crisis() {
		ChangeAnime(mData.animeCrisis, false, 0);
	}
	
	public void SetAnim_Win() {
		ChangeAnime(mData.animeWin, false, 0);
	}
	
	public void SetAnim_Lose() {
		ChangeAnime(mData.animeLose, false, 0);
	}
	
	public void SetAnim_DashStart() {
		// Plays once (play count 1), and its finish handler chains to the loop.
		ChangeAnime(mData.animeDashStart, false, 1);
		_sprite.AnimationFinished = OnAnimationFinished_DashStart;
	}
	
	public void PlayPS_DashStart(){
		if(mPSBoost != null){
			// Clears the start delay before playing. Only mPSBoost is played, not mPSBoostS.
			ParticleSystem.MainModule main = mPSBoost.main;
			ParticleSystem.MinMaxCurve curve = 0;

			main.startDelay = curve;
			mPSBoost.Play();
		}
	}
	
	void OnAnimationFinished_DashStart(SsSprite sprite) {
		// The loop also plays a single pass, so its finish handler can check v_fposx again
		// afterwards.
		ChangeAnime(mData.animeDashLoop, false, 1);
		_sprite.AnimationFinished = OnAnimationFinished_DashLoop;
	}
	
	void OnAnimationFinished_DashLoop(SsSprite sprite) {
		if( v_fposx > 1.0f ){
			// Forced, because the loop's name already matches nowAnimeName and the same-name check
			// would skip it.
			ChangeAnime(mData.animeDashLoop, true, 0);
		}
		else{
			SetAnim_IdleSpeedLevel();
		}
	}
	
	public bool IsAnim_DashStart() {
		if( nowAnimeName == mData.animeDashStart ){
			return true;
		}
		
		return false;
	}

	public void SetAnim_DashLoop(){
		ChangeAnime(mData.animeDashLoop, false, 0);
	}
	
	/// <summary>
	/// Called from Start. Attaches two boost particle systems at the local origin, with looping off
	/// and paused, so that PlayPS_DashStart can start mPSBoost on demand.
	/// </summary>
	public void InitParticle(){
		ParticleSystem ps = SDGraphics.GetParticle( "Particles/MpBoostParticle", null ).GetComponent<ParticleSystem>();
		ps.gameObject.transform.parent = gameObject.transform;
		ps.gameObject.layer = gameObject.layer;
		ps.gameObject.transform.localScale = Vector3.one;

		ps.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
		ParticleSystem.MainModule main = ps.main;
		main.loop = false;
		ps.Pause();
		mPSBoost = ps;
		
		ps = SDGraphics.GetParticle( "Particles/MpBoostParticleS", null ).GetComponent<ParticleSystem>();
		ps.gameObject.transform.parent = gameObject.transform;
		ps.gameObject.layer = gameObject.layer;
		ps.gameObject.transform.localScale = Vector3.one;

		ps.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
		main = ps.main;
		main.loop = false;
		ps.Pause();
		mPSBoostS = ps;
	}
	
	public void SetCountZero(){
		if( mCountZero != null ){
			SDGraphics.SafeDestroy( mCountZero.gameObject );
			mCountZero = null;
		}

		// Creates the sprite 100 units above the head height from headYTable and bounces it down
		// to that height over 0.5.
		mCountZero = Util.CreateSimpleSprite( "countzero", gameObject, mAtlas, 40, UIWidget.Pivot.Center, new Vector3( 0.0f, headYTable[ (int)mKind ]+100.0f, -2.0f), Vector3.one );
		TweenUtil.MoveTo( mCountZero.gameObject, new Vector3( 0.0f, headYTable[ (int)mKind ], -2.0f), iTween.EaseType.easeOutBounce, iTween.LoopType.none, 0.5f );
	}
	
	public void EraseCountZero(){
		if( mCountZero != null ){
			SDGraphics.SafeDestroy( mCountZero.gameObject );
			mCountZero = null;
		}
	}
	
	/// <summary>
	/// Recreates the cursor to the right of the character for 3 seconds. PCurosrUpdate then swings
	/// its x between 50 and 65 using |sin| * 15.
	/// </summary>
	public void SetPCursor(){
		if( mPCursor != null ){
			SDGraphics.SafeDestroy( mPCursor.gameObject );
			mPCursor = null;
		}
		mPCursor = Util.CreateSimpleSprite( "pcursor", gameObject, SDGraphics.LoadImage( Res.IMAGE.MULTIPLAY ), 109, UIWidget.Pivot.Left, new Vector3( 50.0f, 0.0f, 0.0f), Vector3.one );
		mPCursorAngle = 0;
		mPCursorLifeTime = 3.0f;
	}
	private void PCurosrUpdate(){
		if( mPCursor == null ){
			return;
		}
		
		mPCursorLifeTime -= Time.deltaTime;
		if( mPCursorLifeTime <= 0.0f ){
			SDGraphics.SafeDestroy( mPCursor.gameObject );
			mPCursor = null;
			return;
		}
		
		mPCursorAngle += 0.3f;
		mPCursor._xpos = 50.0f + Mathf.Abs( Mathf.Sin( mPCursorAngle )*15.0f );
	}
	
	/// <summary>
	/// Recreates the label above the character for 5 seconds, one depth above mUIDepth and coloured
	/// by player index.
	/// </summary>
	public void SetPlayerName(){
		if( mPlayerNameLabel != null ){
			SDGraphics.SafeDestroy( mPlayerNameLabel.gameObject );
			mPlayerNameLabel = null;
		}

		mPlayerNameLabel = Util.CreateLabel( "namelabel", gameObject, SDGraphics.LoadFont() );
		Util.SetLabelInfo( mPlayerNameLabel, mPlayerName, mUIDepth +1, new Vector3( 0.0f, 50.0f, 0.0f ),
		                  16, 0, 0, UIWidget.Pivot.Bottom );

        mPlayerNameLabel.color = Util.GetMPPlayerColor( index );
		
		mPlayerNameLifeTime = 5.0f;
	}
	private void PlayerNameUpdate(){
		if( mPlayerNameLabel == null ){
			return;
		}
		
		mPlayerNameLifeTime -= Time.deltaTime;
		if( mPlayerNameLifeTime <= 0.0f ){
			SDGraphics.SafeDestroy( mPlayerNameLabel.gameObject );
			mPlayerNameLabel = null;
			return;
		}
	}
    
	protected virtual void OnTriggerEnter(Collider _other){
		MPFItemBox box = _other.gameObject.GetComponent<MPFItemBox>();
		// Claims a box only if it is a speed-up that no player has taken and is aimed at everyone
		// (-1) or at this player. Setting openReq together with the claimer stops a second player
		// claiming it.
		if( box != null && box.mKind == MPFItemBox.KIND.SPEEDUP && box.getPlayerIndex == -1 ){
			if( box.mTgIndex == -1 || box.mTgIndex == index ){
				if( !box.openReq ){
					box.openReq = true;
					box.getPlayerIndex = index;
					box.getPlayerName = mPlayerName;
				}
			}
		}
	}
	
	protected void PlayRandomVoice( bool force = false ){
		if( force || me ){
			// Plays only for the local player unless forced. Range(0, 5) returns 0 to 4, and 0
			// falls to the default case.
			switch( UnityEngine.Random.Range( 0, 5) ){
			default:
				SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_WOODSTOCK_VOICE1, 0, 1.0f);
				break;
	
			case 1:
				SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_WOODSTOCK_VOICE2, 0, 1.0f);
				break;
	
			case 2:
				SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_WOODSTOCK_VOICE3, 0, 1.0f);
				break;
	
			case 3:
				SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_WOODSTOCK01, 0, 1.0f);
				break;
	
			case 4:
				SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_WOODSTOCK02, 0, 1.0f);
				break;
			}
		}
	}
}
