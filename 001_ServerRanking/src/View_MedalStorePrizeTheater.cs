/*
 * Drives the medal store prize preview stage: a curtain, a companion animation, a wallpaper and
 * the matching BGM above a scrolling background. Init rebuilds the shared, sorted companion lists
 * and is expected to run before Start, because BuildDialog looks up CompanionIndex in those lists
 * and quietly loads the first companion. Update walks a small state machine. It picks the first
 * BGM, waits for the curtain to leave its INIT state, then enters MAIN. After Close it moves to
 * TERM, where the closed callback receives the last BGM path. Companion, wallpaper and item
 * switches close the curtain, swap the content and music, then reopen it. All of this runs in
 * coroutines that poll mCurtainState, which the curtain's finish callback moves from OPENING or
 * CLOSING to a resting state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class View_MedalStorePrizeTheater:MonoBehaviour
{
	/// <summary>
	/// Steps of Update's state machine; MAIN is the only state in which ActivatePartner and
	/// ActivateWallpaper act.
	/// </summary>
	public enum STATE
	{
		INIT = 0,
		INIT_SOUND,
		INIT_END,
		MAIN,
		WAIT,
		TERM,
		TERM_END,
	}
	
	/// <summary>
	/// Stays INIT until the first activation that is not load-only; OPENING and CLOSING become
	/// OPEND and CLOSED in OnCurtainAnimationFinished.
	/// </summary>
	private enum CURTAIN_STATE
	{
		INIT,
		OPEND,
		CLOSED,
		OPENING,
		CLOSING
	}
	//---------------------------------------------------------------
	//State
	//---------------------------------------------------------------
	#region
	private StatusManager<STATE> mState 		= new StatusManager<STATE>(STATE.INIT);
	#endregion
	// ---------------------------------------------------------------------------
	// Param
	// ---------------------------------------------------------------------------
	private int mBaseDepth = 60;
	public static readonly int THEATER_HEIGHT = 240;
	// ---------------------------------------------------------------------------
	// Instance Members
	// ---------------------------------------------------------------------------
	#region
	private UIAnchor mAnchorTop 			= null;				//上下中央アンカー
	private UISprite mBackground 			= null;				//背景
	private UISprite mBg 					= null;				//背景
	private UISprite mBgmSign 				= null;				//BGMサイン
	private UISsSpriteP mCompanion 			= null;				//アニメ(コンパニオン)
	private UISsSprite mCurtain 			= null;				//アニメ(カーテン)
	private UILabel mCompanionName 			= null;				//コンパニオン名
	private SsAnimation mCurtainOpenAnimation;
	/// <summary>
	/// Position in DISP_COMPANIONS, not a companion index; Init sets it to -1.
	/// </summary>
	private int mActivate;										//現在アクティブなポインタ
	private int mOldActivate;									//移動前のアクティブなポインタ
	/// <summary>
	/// The track chosen for the current companion, with ".mp3" appended; it can differ from
	/// mActiveBGMPath while music is stopped or the default track is playing.
	/// </summary>
	private string BGMPath 					= null;				//使用BGMパス
	/// <summary>
	/// PlayMusic compares against this to avoid restarting the same track; StopMusic empties it.
	/// </summary>
	private string mActiveBGMPath 			= null;				//今流れているBGMパス
	private float mBgmWaitTime 				= 0;				//BGMを再生していいタイミング
	private SsAnimation mCompanionIdle;
	/// <summary>
	/// Also read by IsLoadingPartner and ChangeMode: false while a companion loads or while
	/// CloseTheater is running.
	/// </summary>
	private bool mTapAvailable;									//タップ入力が可能か
	private JALTAROSsDefaultResolver mSsResolver= null;				//リゾルバ
	private Coroutine mActivateCoroutine	= null;				//アクティベートコルーチン
	private int mCompanionDepth				= 0;				//深度
	private int mCurtainDepth				= 0;				//カーテン深度
	CURTAIN_STATE mCurtainState				= CURTAIN_STATE.INIT;
	private Coroutine mCompanionTapCoroutine= null;				//タップのコルーチン
	private int BGM_CHANNEL 				= 0;				//ＢＧＭのチャンネル
	private Action<string> mClosedEvent 	= null;				//終了時イベント
	private GameMain 						mGame		= null;
	private UISprite						mWallpaper	= null;				//壁紙
	private Def.MEDAL_STORE_PRIZE_TAG 		mTheaterTag = Def.MEDAL_STORE_PRIZE_TAG.COMPANION;
	/// <summary>
	/// Path of the first sound entry, used as the neutral BGM and as the baseline for
	/// IsPlayCompanionMusic.
	/// </summary>
	private readonly string DEFAULT_BGM_NAME = Res.SoundDatas[0].ResourcePath;
	#endregion
	// ---------------------------------------------------------------------------
	// Properity
	// ---------------------------------------------------------------------------
	#region
	public int CompanionIndex { get; private set; }
	/// <summary>
	/// Static, so it is shared by every instance; keyed by position in mGame.mCompanionData and
	/// rebuilt by ContentsInit.
	/// </summary>
	private static readonly Dictionary<int,CompanionData> COMPANIONS = new Dictionary<int,CompanionData>(); // 今持ってるコンパニオン一覧
	/// <summary>
	/// COMPANIONS entries sorted by their order field; a position in this list is the page index
	/// held in mActivate.
	/// </summary>
	private static readonly List<KeyValuePair<int,CompanionData>> DISP_COMPANIONS = new List<KeyValuePair<int,CompanionData>>();	// コンパニオン登場データ
	#endregion

	// ---------------------------------------------------------------------------
	// Common MonoBehaviour
	// ---------------------------------------------------------------------------
	#region
	public void Start()
	{
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
		BuildDialog();
	}

	public void OnDestroy()
	{
		// Coroutines are stopped first so that no curtain or loader coroutine touches the objects
		// released below.
		StopAllCoroutines();
		if(mAnchorTop!=null){
			Destroy(mAnchorTop.gameObject); 
			mAnchorTop = null;
		}
		if(mCurtain != null){
			mCurtain.Animation = null;
		}
		if(mCurtainOpenAnimation != null){
			mCurtainOpenAnimation = null;
		}
		if(mCompanion != null){
			mCompanion.Animation = null;
		}
		if(mCompanionIdle != null){
			mCompanionIdle = null;
		}
		if(mSsResolver!=null) {
			// Clear is started without being awaited, and the resolver is disposed right away.
			new CoroutineWithData(null,mSsResolver.Clear());
			mSsResolver.Dispose();
			mSsResolver = null;
		}
	}
	public void Update()
	{
		switch(mState.GetStatus()){
		case STATE.INIT:
			// mActivate comes from BuildDialog's PartnerActivate call. Page 0 keeps the default
			// BGM. Any other value, including -1 when no companion was found, fades the music out
			// and picks a companion track.
			if(mActivate != 0){
				mGame.Sound.StopMusic(0, 0.5f, true);
				mBgmWaitTime = Time.realtimeSinceStartup;
				mState.Change(STATE.INIT_SOUND);
			}else{
				mActiveBGMPath = DEFAULT_BGM_NAME;
				mState.Change(STATE.INIT_END);
			}
			break;
		case STATE.INIT_SOUND:
			// Waits half a second after the fade-out started before choosing the new track.
			if(Time.realtimeSinceStartup - mBgmWaitTime < 0.5f){
				break;
			}
			int companionIndex = 0;
			var data = GetCompanionData(mActivate, out companionIndex);
			// GetCompanionData returns null for -1, so that case falls back to puzzle00, the same
			// as a null, empty or "NONE" bgmPath.
			if(data != null && !string.IsNullOrEmpty(data.bgmPath) && data.bgmPath != "NONE") {
				BGMPath = data.bgmPath +".mp3";
			} else {
				BGMPath = "Sound/puzzle00.mp3";
			}
			PlayMusic(BGMPath, true);
			mState.Change(STATE.INIT_END);
			break;
		case STATE.INIT_END:
			// If BuildDialog found no companion page, nothing moves the curtain out of INIT and
			// the view stays in this state.
			if(mCurtainState != CURTAIN_STATE.INIT){
				mState.Change(STATE.MAIN);
			}
			break;
		case STATE.MAIN:
			break;
		case STATE.WAIT:
			break;
		case STATE.TERM:
			// Only a non-default track is faded out, and only in that case is the map told to
			// replay its own BGM.
			if(IsPlayCompanionMusic()){
				mGame.Sound.StopMusic(this.BGM_CHANNEL, 0.5f, true);
				mBgmWaitTime = Time.realtimeSinceStartup;
				mGame.mNeedReplayBGMAtMap = true;
			}else{
				mGame.mNeedReplayBGMAtMap = false;
			}
			if(mClosedEvent != null){
				// Passes BGMPath, the last chosen companion track or its fallback, not
				// mActiveBGMPath.
				mClosedEvent(BGMPath);
			}
			mState.Change(STATE.TERM_END);
			break;
		}
		mState.Update();
	}
	#endregion
	
	//-------------------------------------
	//PublicMethod
	//-------------------------------------
	public void Init(int companionIndex, int bgmChannel, Action<string> closedEvent) {
		// Fetched here as well as in Start, since Init may run before Start and ContentsInit reads
		// mGame.
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
		//初期化
		mState.Reset(STATE.INIT, true);
		CompanionIndex = companionIndex;
		this.BGM_CHANNEL = bgmChannel;
		this.mClosedEvent = closedEvent;
		// -1 marks no page, so the first PartnerActivate never looks like a repeat.
		mActivate 		= -1;
		mOldActivate 	= -1;
		ContentsInit();
	}
	//-------------------------------------
	//UI作成
	//-------------------------------------
	public void BuildDialog() {
		// Lays out the stage from the top of the screen downward; the depths run from the
		// background at 60 to the curtain and belt at 70.
		JALTAROImage atlas = SDGraphics.LoadImage( Res.IMAGE.HUD );
		JALTAROImage atlasAnime = SDGraphics.LoadImage( Res.IMAGE.ANIMATIONHUD );
		string imageName;
		UISprite sprite = null;
		float scaleX;
		float topOffset = 0.0f;
		Vector2 screenSize = Util.LogScreenSize();
		// Center Achor
		Camera mainCamera = GameObject.Find("Camera").GetComponent<Camera>();
		mAnchorTop = Util.CreateAnchor("FittingRoomAnchorTop", mainCamera.gameObject, UIAnchor.Side.Top, mainCamera);
		mCurtainOpenAnimation = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.PT_CURTAIN_OPEN);
		// topOffset is still 0 here, so startY is the top edge in logical units; for example, a
		// screen 1136 high gives startY 568 and a background top at 569.
		float startY = screenSize.y/2.0f - topOffset;
		float y = startY+1;
		BoxCollider bxoCollider;
		// Background
		imageName = "91";
		sprite = Util.CreateSprite("BgPage",this.gameObject, atlasAnime);
		Util.SetSpriteInfo( sprite, imageName, mBaseDepth, new Vector3(0 ,y, 0) , Vector3.one, false, UIWidget.Pivot.Top);
		sprite.SetDimensions(1024, 240);
		sprite.type = UIBasicSprite.Type.Sliced;
		// The background band is 240 high, so topOffset now marks its bottom edge.
		topOffset += 240.0f;
		mBg = sprite;
		imageName = "92";
		sprite = Util.CreateSprite("BgPageScroll",this.gameObject, atlasAnime);
		// Centred 120 below the band's top, which is its middle. The sprite is 150 larger than the
		// band in each direction, matching ScrollBg's wrap of plus or minus 75.
		Util.SetSpriteInfo( sprite, imageName, mBaseDepth+1, new Vector3(0 ,y-120, 0) , Vector3.one, false);
		sprite.SetDimensions(1174, 390);
		sprite.type = UIBasicSprite.Type.Tiled;
		StartCoroutine(ScrollBg(sprite));
		// y becomes startY - 235, just above the band's bottom; in the 1136 example the curtain
		// sits at 333 and the companion at 345.
		y+=- topOffset + 4;
		// Curtain
		mCurtain = Util.CreateGameObject("Curtain",this.gameObject).AddComponent<UISsSprite>();
		mCurtainState = CURTAIN_STATE.INIT;
		mCurtain.PlayAtStart = false;
		mCurtain.Animation = mCurtainOpenAnimation;
		mCurtain.PlayCount = 1;
		// Depth 70 keeps the curtain above the companion at 62, so a closed curtain hides it.
		mCurtain.depth = mBaseDepth+10;
		mCurtain.transform.localPosition = new Vector3(0, y,0);
		// This callback ends every OPENING or CLOSING wait in the coroutines below.
		mCurtain.AnimationFinished = OnCurtainAnimationFinished;
		// Companion
		mCompanion = Util.CreateGameObject("Companion",this.gameObject).AddComponent<UISsSpriteP>();
		mCompanion.transform.localPosition = new Vector3(0, y + 16 - 4, 0)	;
		mCompanionDepth = mBaseDepth+2;
		float sizeRatio = Def.LongSizeScreenSizeRatioVSDefault;
		JALTAROImage atlasMap = SDGraphics.LoadImage( Res.IMAGE.WALLPAPER );
		mWallpaper	= Util.CreateSprite("Wallpaper", gameObject, atlasMap);
		Util.SetSpriteInfo(mWallpaper, "1", mBaseDepth+2, new Vector3(0 ,472*sizeRatio, 0) , new Vector3(1.1f,1.1f,1.0f), false, UIWidget.Pivot.Center);
		// Hidden until DoResumeTheater shows it for the wallpaper tab; it shares the companion's
		// depth.
		NGUITools.SetActive(mWallpaper.gameObject, false);
		// Belt		
		y = startY - topOffset + 10;
		imageName = "452";
		sprite = Util.CreateSprite("ContentBelt", this.gameObject, atlas);
		Util.SetSpriteInfo( sprite, imageName, mBaseDepth+10, new Vector3(0 ,y, 0) , Vector3.one, false, UIWidget.Pivot.Top);
		sprite.type = UIBasicSprite.Type.Advanced;
		sprite.fillDirection = UIBasicSprite.FillDirection.Radial360;
		sprite.SetDimensions((int)screenSize.x+4, 50);
		y = startY - topOffset - 6;
		scaleX = Util.ToLogX(320);
		// BGMサイン
		imageName = "464";
		sprite = Util.CreateSprite("BgmSign", this.gameObject, atlas );
		Util.SetSpriteInfo( sprite, imageName, mBaseDepth+6, new Vector3(scaleX, y, 0) , Vector3.one, false, UIWidget.Pivot.Bottom);
		NGUITools.SetActive(sprite.gameObject,false);
		this.mBgmSign = sprite;
		int companionPageIndex = -1;
		// Only the out value is used; it stays -1 if the companion is not in DISP_COMPANIONS.
		CompanionIndexToPageIndex(CompanionIndex, out companionPageIndex);
		// With scroll true there is no click sound and no BGM change, but the curtain still goes
		// from INIT to CLOSED and may reopen, which lets Update pass INIT_END.
		PartnerActivate(companionPageIndex, false, true);
		// Setting
		bxoCollider = mBg.gameObject.AddComponent<BoxCollider>();
		bxoCollider.center = new Vector3(0,-mBg.height/2.0f,0);
		bxoCollider.size = new Vector3(screenSize.x,mBg.height,1);
	}

	/// <summary>
	/// Moves the tiled sprite one unit left and one unit down each frame. When an axis reaches 75
	/// below its start, it jumps to 75 above, giving a 150-unit loop.
	/// </summary>
	IEnumerator ScrollBg(UISprite sprite){
		var basePos = sprite.transform.localPosition;
		while(true){
			// A destroyed Unity sprite compares equal to null, which ends the loop.
			if(mBg == null){
				break;
			}
			Vector3 nextPos = sprite.transform.localPosition;
			nextPos.x--;
			if(nextPos.x <= basePos.x - 75.0f){
				nextPos.x = basePos.x + 75.0f;
			}
			nextPos.y--;
			if(nextPos.y <= basePos.y - 75.0f){
				nextPos.y = basePos.y + 75.0f;
			}
			sprite.transform.localPosition = nextPos;
			yield return null;
		}
	}

	// ---------------------------------------------------------------------------
	// コンテンツ系
	// ---------------------------------------------------------------------------
	#region
	// パートナーアニメ 実働
	private void ContentsInit(){
		// Entries with maskType 0 are left out of both lists.
		COMPANIONS.Clear();
		for(int i = 0; i < mGame.mCompanionData.Count;++i) {
			CompanionData data = mGame.mCompanionData[i];
			if(data.maskType == 0)
				continue;
			COMPANIONS[i] = data;
		}
		DISP_COMPANIONS.Clear();
		foreach(var pair in COMPANIONS) {
			DISP_COMPANIONS.Add(pair);
		}
		// Sorted ascending by order; List.Sort is not stable, so entries with equal orders may
		// land in any sequence.
		DISP_COMPANIONS.Sort((a, b) => {
			return a.Value.order-b.Value.order;
		});
	}
	/// <summary>
	/// Searches linearly for the position whose key equals companionIndex. For example, keys
	/// [3,0,5] and companionIndex 5 give dispIndex 2. It returns 0 on success and -1 otherwise, but
	/// the callers read only dispIndex.
	/// </summary>
	private int CompanionIndexToPageIndex(int companionIndex, out int dispIndex) {
		dispIndex = -1;
		for(int i = 0; i < DISP_COMPANIONS.Count; ++i) {
			if(DISP_COMPANIONS[i].Key == companionIndex) {
				dispIndex = i;
				break;
			}
		}
		if(dispIndex == -1)
			return -1;
		return 0;
	}

	/// <summary>
	/// Returns null for an out-of-range page; otherwise companionIndex is set to the entry's own
	/// index field and used to look the entry up again.
	/// </summary>
	public CompanionData GetCompanionData(int dispIndex, out int companionIndex) {
		companionIndex = -1;
		if(dispIndex < 0 || dispIndex >= DISP_COMPANIONS.Count) {
			return null;
		}
		companionIndex = DISP_COMPANIONS[dispIndex].Value.index;
		// COMPANIONS is keyed by list position, so this lookup needs the index field to equal that
		// position; a missing key throws KeyNotFoundException.
		CompanionData data = COMPANIONS[companionIndex];
		if(data == null)
			return null;
		return data;
	}
	 
	private void OnCurtainAnimationFinished(UISsSprite anime) {
		// Only the two moving states are settled here; a finish in any other state changes
		// nothing.
		if(mCurtainState == CURTAIN_STATE.CLOSING){
			mCurtainState = CURTAIN_STATE.CLOSED;
		}else if(mCurtainState == CURTAIN_STATE.OPENING){
			mCurtainState = CURTAIN_STATE.OPEND;
		}
	}

	private void StartActivateCompanion(CompanionData data, bool changeBGM, bool isLoadOnly) {
		// Cancels any activation still running; a load-only call leaves the curtain frame as it
		// is.
		StopActivateCompanion(!isLoadOnly);
		mActivateCoroutine = StartCoroutine(DoActivateCompanion(data, changeBGM, isLoadOnly));
	}

	private void StopActivateCompanion(bool closeCurtain) {
		if(mActivateCoroutine != null) {
			StopCoroutine(mActivateCoroutine);
			mActivateCoroutine = null;
			if(closeCurtain) {
				// When a visible activation replaces an interrupted one, the curtain is rewound to
				// frame 0 and held there.
				mCurtain.AnimFrame = 0;
				mCurtain.Pause();
			}
		}
		StopCompanionTap();
	}

	private IEnumerator DoActivateCompanion(CompanionData data, bool changeBGM, bool isLoadOnly) {
		CoroutineWithData _cwd = null;
		// The sequence closes the curtain unless isLoadOnly, loads the idle animation, picks
		// BGMPath, waits out the fade, starts the track and reopens the curtain. Taps stay blocked
		// until loading ends, whether it succeeds or fails.
		mTapAvailable = false;
		float bgmStopTime = 0;
		string oldBGMPath = this.BGMPath;
		if(!isLoadOnly) {
			if(changeBGM && !string.IsNullOrEmpty(oldBGMPath)) {
				bgmStopTime = Time.realtimeSinceStartup;
				StopMusic();
			}
			switch(mCurtainState) {
			case CURTAIN_STATE.INIT:
				// On first use the curtain plays one frame forward and then pauses, which counts
				// as CLOSED without waiting for a finish callback.
				mCurtain.SetPlayDirection(SsAnimePlayDirection.Forward, false);
				mCurtain.Play();
				yield return 0;
				mCurtain.Pause();
				mCurtainState = CURTAIN_STATE.CLOSED;
				break;
			case CURTAIN_STATE.OPEND:
			case CURTAIN_STATE.OPENING:
			case CURTAIN_STATE.CLOSING:
				// A curtain that is open or moving plays backward at 1.2 speed until the finish
				// callback marks it CLOSED.
				mCurtain.SetPlayDirection(SsAnimePlayDirection.Reverse, true);
				mCurtain.Speed = 1.2f;
				mCurtainState = CURTAIN_STATE.CLOSING;
				mCurtain.Play();
				break;
			case CURTAIN_STATE.CLOSED:
				break;
			}
			while(mCurtainState != CURTAIN_STATE.CLOSED) {
				yield return 0;
			}
			mCurtain.AnimFrame = 0;
			yield return 0;
			mCurtain.Pause();
		}
		float startTime = Time.realtimeSinceStartup;
		// The previous resolver's assets are cleared and disposed before a new resolver is made
		// for this companion's folder.
		if(mSsResolver!=null) {
			_cwd = new CoroutineWithData(null, mSsResolver.Clear());
			yield return _cwd.coroutine;
			mSsResolver.Dispose();
			mSsResolver = null;
		}
		string ssaName = data.idle0;
		string prefix = PathUtil.GetRootFolder(ssaName);
		// Rooted at the top folder of the idle animation name, under the download path's Companion
		// directory.
		mSsResolver = new JALTAROSsDefaultResolver(this, Path.Combine( JALTAROUnity.getResourceDLPath(), "Companion/" + prefix ));
		IEnumerator iter;
		// Embedded companions load directly; all others go through the preload cache using the
		// resolver.
		if(GameMain.IsEmbeddedCompanion(data.index)) {
			iter = GameMain.LoadCompanionAnimationAsync( ssaName );
		}else{
			iter = mGame.GetPreloadCompanionAnimationAsync(ssaName, mSsResolver );
		}
		_cwd = new CoroutineWithData(this, iter);
		yield return _cwd.coroutine;

		var animRes = _cwd.result as SsAnimation;
		// On failure the curtain stays closed and no music starts, but taps are allowed again.
		if(animRes == null) {
			JALTAROLog.E("*** FAILED TO LOAD PARTNER ANIMATION: " + ssaName);
			mTapAvailable = true;
			yield break;
		}
		mCompanionIdle = animRes;
		mCompanion.Animation = null;
		mCompanion.Animation = mCompanionIdle;
		mCompanion.PlayCount = 0;
		mCompanion.depth  = mCompanionDepth;
		// The BGM sign is shown only for a companion that has its own track.
		if(!string.IsNullOrEmpty(data.bgmPath) && data.bgmPath != "NONE") {
			BGMPath = data.bgmPath +".mp3";
			NGUITools.SetActive(mBgmSign.gameObject,true);
		}else{
			BGMPath = "Sound/puzzle00.mp3";
			NGUITools.SetActive(mBgmSign.gameObject,false);
		}
		if(!isLoadOnly) {
			float waitingTime1 = 0.0f;
			if(bgmStopTime > 0.0f) {
				// Example: the BGM stopped 0.2 s before loading began and loading took 0.1 s. Then
				// waitingTime1 = 0.5 - 0.3 = 0.2 and waitingTime2 = 0.35 - 0.1 = 0.25, so the
				// longer 0.25 s is waited.
				waitingTime1 = 0.5f - (Time.realtimeSinceStartup - bgmStopTime);
			}
			float waitingTime2 = 0.35f - (Time.realtimeSinceStartup - startTime);
			// This gives the fade-out its half second and keeps the curtain shut for at least 0.35
			// s.
			float waitingTime = Mathf.Max(waitingTime1, waitingTime2);
			if(waitingTime > 0.0f) {
				yield return new WaitForSeconds(waitingTime);
			}
			if(bgmStopTime > 0.0f && !string.IsNullOrEmpty(oldBGMPath)) {
				// The old track is force-unloaded only after its fade has had time to finish.
				mGame.Sound.UnloadSoundResoueceForce(oldBGMPath, BGM_CHANNEL);
				yield return Resources.UnloadUnusedAssets();
			}
			if(changeBGM) {
				PlayMusic(this.BGMPath, true);
			}
		}
		// Set before the curtain opens, so IsLoadingPartner and ChangeMode stop waiting while the
		// curtain is still opening.
		mTapAvailable = true;
		// Curtain OPEN
		if(data.index != 0 && !isLoadOnly) {
			mCurtain.SetPlayDirection(SsAnimePlayDirection.Forward, false);
			mCurtain.Speed = 1f;
			mCurtainState = CURTAIN_STATE.OPENING;
			mCurtain.Play();
			while(mCurtainState != CURTAIN_STATE.OPEND) {
				yield return 0;
			}
			yield return 0;
			// Checked again after a frame, since another coroutine may have changed the curtain
			// state in the meantime.
			if(mCurtainState == CURTAIN_STATE.OPEND){
				JALTAROLog.I("DoActivateCompanion mCurtain Pause");
				mCurtain.Pause();
			}else{
				JALTAROLog.I("DoActivateCompanion mCurtain NotPause");
			}
		}
	}

	/// <summary>
	/// Returns while a load is running; otherwise it cancels any running tap animation and restores
	/// the idle one.
	/// </summary>
	private void StartCompanionTap(CompanionData data) {
		if(!mTapAvailable) {
			return;
		}
		StopCompanionTap();
	}
	
	private void StopCompanionTap() {
		if(mCompanionTapCoroutine != null) {
			StopCoroutine(mCompanionTapCoroutine);
			mCompanionTapCoroutine = null;
			if(mCompanion != null) {
				mCompanion.Animation = mCompanionIdle;
				mCompanion.PlayCount = 0;
			}
		}
	}
	
	private IEnumerator DoCompanionTap(CompanionData data) {
		mTapAvailable = false;
		if( mCompanionIdle == null ) {
			mTapAvailable = true;
			yield break;
		}
		if(mCurtainState != CURTAIN_STATE.OPEND) {
			mTapAvailable = true;
			yield break;
		}
		List<string> ssaNames = new List<string>();
		{
			string[] ssaStrings = new string[]{ data.win, data.hit, data.lose, data.hurry };
			foreach(var ssaString in ssaStrings) {
				if(string.IsNullOrEmpty(ssaString) || "NONE" == ssaString) {
					continue;
				}
				ssaNames.Add(ssaString);
			}
		}
		if(ssaNames.Count <= 0) {
			mTapAvailable = true;
			yield break;
		}
		string ssaName = ssaNames[UnityEngine.Random.Range(0, 100) % ssaNames.Count];
		IEnumerator iter;
		if(GameMain.IsEmbeddedCompanion(data.index)) {
			iter = GameMain.LoadCompanionAnimationAsync( ssaName );
		}else{
			iter = mGame.GetPreloadCompanionAnimationAsync(ssaName, mSsResolver);
		}
		var _cwd = new CoroutineWithData(this, iter);
		yield return _cwd.coroutine;
		var animRes = _cwd.result as SsAnimation;
		if(animRes == null) {
			JALTAROLog.E("*** FAILED TO LOAD PARTNER ANIMATION: " + ssaName);
			mTapAvailable = true;
			yield break;
		}
		mCompanion.Animation = animRes;
		mCompanion.PlayCount = 1;
		while(!mCompanion.IsAnimationFinished()) {
			yield return 0;
		}
		mCompanion.Animation = mCompanionIdle;
		mCompanion.PlayCount = 0;
		mTapAvailable = true;
	}

	#endregion
	/// <summary>
	/// True while a companion is loading or CloseTheater has not yet finished.
	/// </summary>
	public bool IsLoadingPartner(){
		if(mTapAvailable == false){
			return true;
		}
		return false;
	}
	/// <summary>
	/// Ignored outside MAIN. It takes a companion index, maps it to its page and activates that
	/// page, with the click sound and a BGM change unless isLoadOnly is set.
	/// </summary>
	public void ActivatePartner(int companionIndex, bool isLoadOnly = false) {
		if(mState.GetStatus() != STATE.MAIN) {
			return;
		}
		int companionPageIndex = -1;
		CompanionIndexToPageIndex(companionIndex, out companionPageIndex);
		PartnerActivate(companionPageIndex, isLoadOnly, false);
	}

	/// <summary>
	/// Returns true when a new activation was started. scroll marks the silent start from
	/// BuildDialog and reloads the page even if it is already active.
	/// </summary>
	private bool PartnerActivate(int dispIndex, bool isLoadOnly = false, bool scroll = false, bool changeAnime = true) {
		int companionIndex = 0;
		var data = GetCompanionData(dispIndex, out companionIndex);
		if(data == null) {
			return false;
		}
		mOldActivate = mActivate;
		mActivate = dispIndex;
		// Activating the current page again starts a tap instead of a reload.
		if(!scroll && mOldActivate == mActivate) {
			if(changeAnime) {
				StartCompanionTap(data);
			}
			return false;
		}
		if(!scroll && !isLoadOnly) {
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PUSH);
		}
		// BGM, アニメ再生
		if(changeAnime) {
			// changeBGM is !scroll, so only the BuildDialog call leaves the music untouched.
			StartActivateCompanion(data, !scroll, isLoadOnly);
		}
		return true;
	}

	//壁紙をアクティベートする
	public void ActivateWallpaper(Res.IMAGE atlasName, string imageName){
		// Ignored outside MAIN. It swaps the wallpaper's atlas and image but does not make it
		// visible; DoResumeTheater does that.
		if(mState.GetStatus() != STATE.MAIN) {
			return;
		}
		Util.SetSpriteAtlas(mWallpaper, atlasName);
		Util.SetSpriteImageName(mWallpaper, imageName, new Vector3(1.1f,1.1f,1.0f), false);
	}
		
	/// <summary>
	/// Ignored when the curtain is already closing or closed; taps stay blocked until the close and
	/// any BGM switch finish.
	/// </summary>
	public void CloseTheater(){
		if(mCurtainState == CURTAIN_STATE.CLOSING  || mCurtainState == CURTAIN_STATE.CLOSED ){
			return;
		}
		mTapAvailable = false;
		StartCoroutine(DoCloseTheater((stopBGM)=>{
			if(stopBGM) {
				// The default track is restarted only if the companion's own track was stopped.
				PlayMusic(DEFAULT_BGM_NAME, false);
			}
			mTapAvailable=true;
		}));
	}
	
	IEnumerator DoCloseTheater(Action<bool> didEvent){
		// When the curtain is already closed nothing happens, and didEvent is not called.
		if(mCurtainState != CURTAIN_STATE.CLOSED){
			bool stopBGM = false;
			float bgmStopTime = 0;
			string oldBGMPath = this.BGMPath;
			// Only the COMPANION tab with a non-default track fades its music out.
			if(mTheaterTag == Def.MEDAL_STORE_PRIZE_TAG.COMPANION && !string.IsNullOrEmpty(oldBGMPath) && string.Compare(oldBGMPath, Res.SoundDatas[0].ResourcePath) != 0) {
				stopBGM = true;
				bgmStopTime = Time.realtimeSinceStartup;
				StopMusic();
			}
			mCurtain.SetPlayDirection(SsAnimePlayDirection.Reverse, true);
			mCurtain.Speed = 1.2f;
			mCurtainState = CURTAIN_STATE.CLOSING;
			mCurtain.Play();
			yield return 0;
			while(mCurtainState != CURTAIN_STATE.CLOSED) {
				yield return 0;
			}
			// Frame 0 is shown for one frame and then paused, which leaves the curtain looking
			// closed.
			mCurtain.AnimFrame = 0;
			mCurtain.Play();
			yield return 0;
			mCurtain.Pause();
			// BGM
			if(stopBGM) {
				float waitingTime = 0.0f;
				if(bgmStopTime > 0.0f) {
					waitingTime = 0.5f - (Time.realtimeSinceStartup - bgmStopTime);
				}
				if(waitingTime > 0.0f) {
					yield return new WaitForSeconds(waitingTime);
				}
				if(bgmStopTime > 0.0f && !string.IsNullOrEmpty(oldBGMPath)) {
					mGame.Sound.UnloadSoundResoueceForce(oldBGMPath, BGM_CHANNEL);
					yield return Resources.UnloadUnusedAssets();
				}
			}
			if(didEvent != null){
				didEvent(stopBGM);
			}
		}
	}
	
	IEnumerator DoPauseTheater(Def.MEDAL_STORE_PRIZE_TAG tag) {
		// Closes the curtain, then hides the content of the given tab; ChangeMode passes the tab
		// being left.
		yield return StartCoroutine(DoCloseTheater(null));
		switch(tag){
		case Def.MEDAL_STORE_PRIZE_TAG.COMPANION:
			NGUITools.SetActive(mCompanion.gameObject, false);
			NGUITools.SetActive(mBgmSign.gameObject, false);
			break;
		case Def.MEDAL_STORE_PRIZE_TAG.WALLPAPER:
			NGUITools.SetActive(mWallpaper.gameObject, false);
			break;
		default:
			break;
		}
	}
	IEnumerator DoResumeTheater(Def.MEDAL_STORE_PRIZE_TAG tag, bool isOpen) {
		// Shows the new tab's content. Only an open COMPANION tab keeps its own track; every other
		// case plays the default, which PlayMusic skips if it is already active.
		bool changeBGM = true;
		switch(tag){
		case Def.MEDAL_STORE_PRIZE_TAG.COMPANION:
			NGUITools.SetActive(mCompanion.gameObject, true);
			// puzzle00 is the fallback BGMPath, so the sign stays hidden for companions without
			// their own track.
			if(string.Compare(BGMPath,"Sound/puzzle00.mp3") != 0) {
				NGUITools.SetActive(mBgmSign.gameObject, true);
			}
			if(isOpen) {
				changeBGM = false;
				PlayMusic(this.BGMPath, true);
			}
			break;
		case Def.MEDAL_STORE_PRIZE_TAG.WALLPAPER:
			NGUITools.SetActive(mWallpaper.gameObject, true);
			break;
		default:
			break;
		}
		if(changeBGM) {
			PlayMusic(this.DEFAULT_BGM_NAME, false);
		}
		// With isOpen false the curtain stays closed.
		if(isOpen){
			mCurtain.SetPlayDirection(SsAnimePlayDirection.Forward, false);
			mCurtain.Speed = 1f;
			mCurtainState = CURTAIN_STATE.OPENING;
			mCurtain.Play();
			while(mCurtainState != CURTAIN_STATE.OPEND) {
				yield return 0;
			}
			yield return 0;
			mCurtain.Pause();
		}
	}
	public void ChangeTheater(Def.MEDAL_STORE_PRIZE_TAG tag, int itemID, bool isOpen, Action didEnd){
		// MAXNUM fills the atlas argument, which ChangeMode reads only for WALLPAPER.
		StartCoroutine(ChangeMode(tag, itemID, isOpen, didEnd, Res.IMAGE.MAXNUM));
	}
	public void ChangeWallpaperTheater(Def.MEDAL_STORE_PRIZE_TAG tag, Res.IMAGE atlasName, int itemID, bool isOpen, Action didEnd){
		StartCoroutine(ChangeMode(tag, itemID, isOpen, didEnd, atlasName));
	}
	IEnumerator ChangeMode(Def.MEDAL_STORE_PRIZE_TAG tag, int itemID, bool isOpen, Action didEnd, Res.IMAGE wallpaperAtlasName){
		// Pauses the tab held in mTheaterTag, loads the new item, resumes with the new tag, calls
		// didEnd, and only then records the tag as current; an unknown tag goes straight to
		// didEnd.
		switch(tag){
		case Def.MEDAL_STORE_PRIZE_TAG.COMPANION:
			yield return StartCoroutine(DoPauseTheater(mTheaterTag));
			if(isOpen){
				// This is a load-only call with no curtain move or music change, and it does
				// nothing unless the view is in MAIN.
				ActivatePartner(itemID, true);
				// Waits for DoActivateCompanion to end, whether it succeeded or not.
				while(mTapAvailable == false){
					yield return null;
				}
			}
			yield return StartCoroutine(DoResumeTheater(tag, isOpen));
			break;
		case Def.MEDAL_STORE_PRIZE_TAG.WALLPAPER:
			yield return StartCoroutine(DoPauseTheater(mTheaterTag));
			if(isOpen){
				// itemID is used as the wallpaper image name.
				ActivateWallpaper(wallpaperAtlasName, "" + itemID);
			}
			yield return StartCoroutine(DoResumeTheater(tag, isOpen));
			break;
		case Def.MEDAL_STORE_PRIZE_TAG.ITEM:
			yield return StartCoroutine(DoPauseTheater(mTheaterTag));
			yield return StartCoroutine(DoResumeTheater(tag, isOpen));
			break;
		default:
			break;
		}
		if(didEnd != null) {
			didEnd();
		}
		mTheaterTag = tag;
	}
	
	public void Close(){
		// The next Update handles TERM, where the music is settled and the closed event fires.
		mState.Reset(View_MedalStorePrizeTheater.STATE.TERM, true);
	}
	
	private void PlayMusic(string path, bool stream) {
		// Skips the call when path is already the active track. For example, two calls with the
		// same path start it once, but a call after StopMusic plays again.
		if(path != mActiveBGMPath) {
			mGame.Sound.PlayMusic(path, BGM_CHANNEL, true, stream);
			mGame.Sound.SetMusicVolume(1.0f, 0);
			this.mActiveBGMPath = path;
		}
	}

	private void StopMusic() {
		mGame.Sound.StopMusic(BGM_CHANNEL, 0.5f, true);
		// Clears the active path so that a later PlayMusic with the previous path is not skipped.
		this.mActiveBGMPath = string.Empty;
	}
	private bool IsPlayCompanionMusic(){
		// True when the active path differs from DEFAULT_BGM_NAME; Update's TERM case uses this to
		// decide whether to fade the music out.
		if( string.Compare(mActiveBGMPath, DEFAULT_BGM_NAME) != 0 ){
			return true;
		}
		return false;
	}
}
