/*
 * Builds and runs one scrollable map page. Init reads the page's MapPageData from GameMain and
 * creates the background and route animations. It then reads the route animation's parts to place
 * stage buttons, record route points and the entry and exit positions, and adds the character,
 * accessories, map end and cloud cover. The owner moves the page with SetPosition, shows or hides
 * it with SetVisible, sends taps to OnScreenPress, and starts unlock effects with
 * StartStageOpenEffect or StartAccessoryOpenEffect. Update runs these effects as a small state
 * machine, and IsEffectFinished reports when it is back in WAIT.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class MapPage : MonoBehaviour
{
	/// <summary>
	/// Default color for GetBackgroundColor when the page's color string is null or empty, and for
	/// each channel whose hex pair cannot be parsed.
	/// </summary>
	public readonly static Color32 COLOR_BACKGROUND = new Color32(0x8C, 0xBC, 0x58, 0xFF); // 140, 188, 88

	/// <summary>
	/// ステージボタンと壁ギミックの組み合わせ状況
	/// </summary>
	public enum PRESS
	{
		NONE = 0,		// ステージボタンにも壁ギミックにもどちらにもヒットしない
		/// <summary>
		/// OnScreenPress also returns GUESS when the point is on the character or on an unlocked
		/// accessory, and HIT for any stage button.
		/// </summary>
		GUESS,			// ステージボタンにはヒットしないが、壁ギミックにヒットしている。
		HIT,			// ステージボタンにはヒットしていて、そのステージがタップ可能 or タップしている。
	}

	/// <summary>
	/// WAIT is idle. STAGE_OPEN animates a button for half a second, STAGE_OPEN_WALK waits while
	/// the avatar walks, and ACCESSORY_OPEN plays an effect and then rebuilds the accessory. Each
	/// effect ends back in WAIT.
	/// </summary>
	public enum STATE
	{
		WAIT = 0,
		STAGE_OPEN,
		STAGE_OPEN_WALK,
		ACCESSORY_OPEN,
	}

	// ステート管理
	StatusManager<STATE> mState = new StatusManager<STATE>(STATE.WAIT);

	//=========================================================================
	// このマップページに表示している世界、背景の情報
	//=========================================================================
	SsSprite mBgGround			= null;	// マップの背景アニメーション
	SsSprite mBgRoute			= null;	// マップのルートアニメーション
	IMapAvater mAvater		    = null;	// アバターのクラスインスタンス
	internal MapCharacter mCharacter = null;	// キャラクターのクラスインスタンス
	/// <summary>
	/// Created only when Init is asked for it. StartMaxLevelOpenAnime replaces its animation, and
	/// DestroyMaxLevelOpenAnime removes it and clears this field.
	/// </summary>
	SsSprite mMapEnd			= null; 
	
	/// <summary>
	/// Read from the route's inPoint part at frame 0 with Y negated, like every part position here.
	/// It stays zero if that part is missing; OutPos works the same way with outPoint.
	/// </summary>
	public Vector2 InPos { get; private set; }
	public Vector2 OutPos { get; private set; }
	/// <summary>
	/// Route positions keyed by the number in the cpoint_ and level_ part names, so they iterate in
	/// route order. float.MinValue and float.MaxValue hold the entry and exit. Z carries
	/// routeAlpha, which Init leaves at 0.
	/// </summary>
	public SortedDictionary<float, Vector3> RoutePoints { get; private set; }

	public int mPageNum             = 0;	// mGameのmMapPageData配列の要素番号
	/// <summary>
	/// Cached so that SetAlpha rewrites mesh colors only when the value actually changes.
	/// </summary>
	public float mMapAlpha		 = 1.0f;  //渡り廊下の色のアルファ値
	/// <summary>
	/// Cached in the same way for the friend icon colors.
	/// </summary>
	public float mSpriteAlpha	 = 1.0f;  //スプライトのアルファ値

	GameMain mGame					= null;
	Camera mCamera					= null;
	/// <summary>
	/// Maps a stage number to its button object. Init fills it, and SetupFriendIcons reads it to
	/// put icons beside matching buttons.
	/// </summary>
	Dictionary<int, GameObject> mMapButtons = new Dictionary<int, GameObject>();

	public MapPageData mData		= null;	// このページが表示しているマップデータ
	/// <summary>
	/// Buttons in the order of the route parts. Used for visibility, alpha, hit tests and
	/// Celebrate.
	/// </summary>
	List<MapStageButton> mStageButtons = new List<MapStageButton>();

	bool mVisible = false;	// 可視状態の管理
	public bool childrenEnable = true;  //表示有効/無効（タッチ用）
	OnLevelPushed mLevelPushedCallback = null;
	MapCharacter.OnPushed mCharacterCallback = null;
	MapAccessory.OnPushed mMapAccessoryCallback = null;

	int mOpenStage = 0;				//演出対象ステージData
	MapStageButton mOpenButton = null;				//演出対象ステージ
	/// <summary>
	/// The button's accessory marker, saved before the effect clears it and put back when the
	/// effect completes.
	/// </summary>
	MapStageButton.ACCESSORY_KIND mOpenAccessoryKind = MapStageButton.ACCESSORY_KIND.NONE;
	/// <summary>
	/// The button's original X scale. The effect shrinks from twice this value down to it.
	/// </summary>
	float mOpenScale = 0.0f;
	/// <summary>
	/// Effect progress in degrees, from 0 to 90, advancing at 180 per second.
	/// </summary>
	float mAngle = 0.0f;

	/// <summary>
	/// Index into mGame.mAccessoryData, read on every frame of ACCESSORY_OPEN.
	/// </summary>
	int mOpenAccessory = 0;
	/// <summary>
	/// Update checks this effect until it finishes, then destroys it and clears the field.
	/// </summary>
	OneShotAnime mOpenAccessoryAnime = null;

	/// <summary>
	/// ACCESSORY_OPEN replaces the entry whose mData is the same object as the unlocked accessory
	/// data.
	/// </summary>
	List<MapAccessory> mAccessories = new List<MapAccessory>();

	/// <summary>
	/// Passed to each new MapAccessory as its counter. It only ever increases.
	/// </summary>
	int mMapAccessoryCnt = 0;		// 生成したマップアクセサリーをカウントする

	//フレンドアイコン
	List<MapSNSIcon> mFriendIcons = new List<MapSNSIcon>();

	/// <summary>
	/// Init reads mGame.mMapPageData, so it must run after this has cached the singleton.
	/// </summary>
	void Awake()
	{
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
		mCamera = Camera.main;
	}

	void Start()
	{
	}

	private void Update()
	{
		// Runs at most one effect at a time. The IsChanged checks guard the one-time setup on
		// entering a state.
		switch( mState.GetStatus() )
		{
		case STATE.WAIT:
			break;
		case STATE.STAGE_OPEN:
			if( mState.IsChanged() ){
				// The button is found by its object name. If there is no button for that stage,
				// the effect is dropped and the state returns to WAIT.
				mOpenButton = GetStageButton( mOpenStage );
				if( mOpenButton == null ){
					mState.Change( STATE.WAIT );
					break;
				}
				mOpenAccessoryKind = mOpenButton.AccesoryKind;
				mOpenScale = mOpenButton.transform.localScale.x;
				// During the scale-in the button shows as CURRENT without its accessory marker.
				mOpenButton.ChangeMode( MapStageButton.BUTTON_MODE.CURRENT, MapStageButton.ACCESSORY_KIND.NONE );
				mAngle = 0.0f;
			}
			// At 180 degrees per second the angle reaches 90 after half a second. At 60 fps each
			// frame adds 3 degrees.
			mAngle += Time.deltaTime * 180.0f;
			if( mAngle >= 90.0f ){
				mAngle = 90.0f;
				mState.Change( STATE.STAGE_OPEN_WALK );
				// The previous stage's button drops from CURRENT to UNLOCK, except when the opened
				// stage is this page's startLevel.
				if( mOpenStage != mData.startLevel ){
					ReplaceStageButton( mOpenStage - 1, MapStageButton.BUTTON_MODE.UNLOCK );
				}
				mOpenButton.ChangeMode( MapStageButton.BUTTON_MODE.CURRENT, mOpenAccessoryKind );
				Vector3 pos = mOpenButton.transform.localPosition;
				// The unlock effect is placed at the button's position, offset by -2 in Z and
				// scaled to the button's original size.
				pos.z -= 2.0f;
				Util.CreateOneShotAnime( "OpenEffect", Res.ANIMATION_INDEX.EFFECT_LEVEL_UNLOCK, gameObject, pos, new Vector3( mOpenScale, mOpenScale, 1 ), 0.0f, 0.0f, true );
				mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_LEVEL_UNLOCK, -1 );
				if( mAvater != null ){
					mAvater.MoveToStageButton( mOpenStage );
				}
			}
			// As the cosine falls from 1 to 0, scale falls from 2×mOpenScale to 1×. At 0° the
			// scale is 2×, at 60° it is 1.5× and at 90° it is 1×. Alpha rises over the same
			// points: 0, 0.5 and 1.
			float scale = ( 1.0f + Mathf.Cos( mAngle * Mathf.Deg2Rad ) ) * mOpenScale;
			mOpenButton.transform.localScale = new Vector3( scale, scale, 1 );
			float alpha = 1.0f - Mathf.Cos( mAngle * Mathf.Deg2Rad );
			mOpenButton.SetColor( new Color( 1.0f, 1.0f, 1.0f, alpha ) );
			break;
		case STATE.STAGE_OPEN_WALK:
			// Stays here while the avatar walks to the opened stage. With no avatar it returns to
			// WAIT on the same frame.
			if( mAvater != null && mAvater.IsWalking() ){
				break;
			}
			mState.Change( STATE.WAIT );
			break;
		case STATE.ACCESSORY_OPEN:
			// mOpenAccessory must stay a valid index into mAccessoryData for the whole effect.
			MapAccessoryData data = mGame.mAccessoryData[ mOpenAccessory ];
			if( mState.IsChanged() ){
				mOpenAccessoryAnime = Util.CreateOneShotAnime( "OpenEffect", Res.ANIMATION_INDEX.EFFECT_ACCESSORY_UNLOCK, gameObject, new Vector3( data.x, data.y, -25 ), new Vector3( data.scale, data.scale, 1 ) );
				mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_ACCESSORY_UNLOCK, -1 );
			}else if( mOpenAccessoryAnime.IsAnimationFinished() ){
				GameObject.Destroy( mOpenAccessoryAnime.gameObject );
				mOpenAccessoryAnime = null;
				JALTAROImage atlas = SDGraphics.LoadImage( Res.IMAGE.ACCESSORY );
				// The loop runs backwards so that RemoveAt does not skip the next element.
				for( int i = mAccessories.Count - 1; i >= 0; i-- ) {
					if( object.ReferenceEquals( mAccessories[i].mData, data ) ) {
						GameObject.Destroy( mAccessories[i].gameObject );
						mAccessories.RemoveAt( i );
					} 
				}
				// Because the new accessory is unlocked, OnScreenPress can hit it and Celebrate
				// includes it.
				mAccessories.Add( CreateMapAccessory( mMapAccessoryCnt, data, atlas, true ) ); // アクセサリ
				mMapAccessoryCnt++;
				mState.Change( STATE.WAIT );
			}
			break;
		
		}
		// Advances the status manager once per frame, after any Change made above.
		mState.Update();
	}

	//***************************************************************************
	// コールバック登録
	//***************************************************************************
	public void Init( IMapAvater avater, int pageNum, OnLevelPushed lvCallback, MapCharacter.OnPushed charCallback, MapAccessory.OnPushed accessoryCallback, bool _makemapend, bool dispBaloon ){
		// Call once, after Awake. pageNum indexes mGame.mMapPageData. A route animation matching
		// roadAnime must exist, because its parts drive all button and route placement below.
		mAvater = avater;
		mPageNum = pageNum;
		mData = mGame.mMapPageData[ mPageNum ];
		mLevelPushedCallback = lvCallback;
		mCharacterCallback = charCallback;
		mMapAccessoryCallback = accessoryCallback;

		// 背景世界
		string findstring = string.Empty;
		// Each matching table entry creates a sprite. The staff wink animation keeps playing;
		// every other background is paused and its SsSprite disabled.
		findstring = mData.mapAnime + "_ssa";
		for (int i = 0; i < (int)AnimeInfosMapPage.ANIMATION_INDEX.ANIMATION_NUM; ++i)
		{
			if (AnimeInfosMapPage.AnimationDatas[i].animeName == findstring)
			{
				bool _pause = true;
				if (i == (int)AnimeInfosMapPage.ANIMATION_INDEX.cmap_stm_wink_ssa)
					_pause = false; // スタッフの瞬きアニメーションは止めない

				Vector3 mapPos = new Vector3(0f, 0f, 0f);
				// ★ページは０だけなので０で初期化
				mBgGround = CreateMapAnimation("BgGround", (AnimeInfosMapPage.ANIMATION_INDEX)i, mapPos, Vector3.one, _pause);
				if (_pause)
				{
					mBgGround.enabled = false;
				}
			}
		}

		// ルート
		findstring = mData.roadAnime + "_ssa";
		// The route is looked up in the general Res table, not the map-page table, and placed at Z
		// -1.
		for (int i = 0; i < (int)Res.ANIMATION_NUM; ++i)
		{
			if (Res.AnimationDatas[i].animeName == findstring)
			{
				Vector3 roadPos = new Vector3(0f, 0f, -1f);
				mBgRoute = CreateNormalAnimation("BgRoute", (Res.ANIMATION_INDEX)i, roadPos, Vector3.one, true);
				mBgRoute.enabled = false;
			}
		}

		//アスペクト位置補正
		if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1 && pageNum == 0)
		{
			// Extra background for page 0 on 2:1 screens, built from a fixed mMapPageData entry
			// and placed 1136 units lower.
			CreateAcpect2_1Map0Bg();
		}

		// Parts are read at frame 0 only, and each part's name decides what it becomes.
		SsAnimation anim = mBgRoute.Animation;
		SsPartRes[] parts = anim.PartList;

		// コース上の座標
		Vector2 inPos = new Vector2(0f, 0f);
		Vector2 outPos = new Vector2(0f, 0f);
		mMapButtons.Clear();  //フレンド用に追加

		// Kept sorted by key so that route positions come out in the order given by the numbers in
		// the part names.
		SortedDictionary<float, Vector3> points = new SortedDictionary<float, Vector3>();
		//コースのアルファは全パート共通
		float routeAlpha = 0.0f;

		// ステージ・お　わビット　の作成
		int cnt = 0;
		for( int i = 0 ; i < parts.Length ; ++i ) {
			if (parts[i].IsRoot) {
				continue;
			}
			// CompareTo returns 0 for equal names. Root and mapend parts are skipped.
			if (0 == "mapend".CompareTo(parts[i].Name))
			{
				continue;
			}
			if (0 == "inPoint".CompareTo(parts[i].Name)) {	// 入り口だったら
				inPos = new Vector2( parts[ i ].PosX( 0 ), -parts[ i ].PosY( 0 ) );
			}else if (0 == "outPoint".CompareTo(parts[i].Name)) {	// 出口だったら
				outPos = new Vector2( parts[ i ].PosX( 0 ), -parts[ i ].PosY( 0 ) );
			}else {
				// パーツ名で分岐 自由でいいはず

				// レベル分岐、並び順はAnimator上で整形
				string[] tokens = parts[ i ].Name.Split('_');	// animatorで付けた名前から分解する
				// Names are split on '_', and tokens[1] must parse as a float or float.Parse
				// throws.
				if (tokens[0] == "cpoint" )
				{	//連結点ポイント
					// Keys may be fractional, such as 2.5, to put a connecting point between two
					// level keys.
					float cIndex = float.Parse(tokens[1]);
					float posX = parts[i].PosX(0);
					float posY = -parts[i].PosY(0);
					// A duplicate key overwrites the earlier point.
					points[cIndex] = new Vector3(posX, posY, routeAlpha);
				}else if( tokens[ 0 ] == "level" )
				{	// レベルパーツなら
					float lIndex = float.Parse(tokens[1]);
					// For example, level_3 on a page whose startLevel is 41 gives stage 3 + 40 =
					// 43, a route point at key 3 and a button named level_43.
					int stage = Mathf.FloorToInt(lIndex) + (mData.startLevel - 1);
					float posX = parts[i].PosX(0);
					float posY = -parts[i].PosY(0);
					points[lIndex] = new Vector3(posX, posY, routeAlpha);

					// ステージボタン
					MapStageButton btn = CreateStageButton( stage, new Vector3( parts[ i ].PosX( 0 ), -parts[ i ].PosY( 0 ), -20.0f - 0.1f * cnt ), new Vector3( parts[ i ].ScaleX( 0 ), parts[ i ].ScaleY( 0 ), 1 ) ) ;	// ステージ
					mStageButtons.Add( btn );
					// If the same stage appears twice, only the last object stays here, but both
					// stay in mStageButtons.
					mMapButtons[stage] = btn.gameObject; //フレンド用に追加
					cnt++;
				}
			}
		}

		InPos = inPos;
		OutPos = outPos;

		// The entry and exit use the extreme float keys so that they sort first and last among the
		// route points.
		points[float.MinValue] = InPos;
		points[float.MaxValue] = OutPos;
		RoutePoints = points;

		// マップエンド作る
		if (_makemapend){
			// Placed at Z -38, next to the cloud cover's -37.
			mMapEnd = CreateNormalAnimation("MapEnd", Res.ANIMATION_INDEX.MAPEND_EVEN_IDLE, new Vector3(0, 0, MAPEND_Z), Vector3.one, true);
		}

		// このページが全体雲表示ページかどうかの初期チェック
		mCloudAllVisible = CloudAllVisibleCheck();
		// The first cloud state is applied without an effect. Later changes go through
		// CloudAllVisibleCheckAndEffect.
		CloudAllVisibleEffect(mCloudAllVisible, true);

		bool roadBlockGimmick = false;
		bool roadBlockReward = false;
		PlayerStageData csd;
		// Only csd is checked for null below; the method's return value is not read.
		mGame.mPlayer.GetStageData( mData.roadBlockLevel, out csd );
		// The road-block gimmick needs the playable maximum to equal the road-block level exactly.
		// The reward applies from that level onward until this page's reward is complete.
		if( csd != null && mGame.mPlayer.PlayableMaxLevel == mData.roadBlockLevel && mData.roadBlockExist ) {
			roadBlockGimmick = true;
		}
		if( csd != null && mGame.mPlayer.PlayableMaxLevel >= mData.roadBlockLevel && mData.roadBlockRewardExist && !mGame.mPlayer.IsCompleteRoadBlockReward( mData.pageIndex ) ) {
			roadBlockReward = true;
		}

		// アクセサリ
		JALTAROImage atlas = SDGraphics.LoadImage( Res.IMAGE.ACCESSORY );

		// キャラクターの表示する画像の初期化
		mCharacterBlackout = MapCharacterVisibleCheck();

		//キャラクター
		mCharacter = Util.CreateGameObject("Character", gameObject).AddComponent<MapCharacter>();
		// Secret is set before Init and set again one frame later by the blackout coroutine.
		mCharacter.Secret = mCharacterBlackout;
		mCharacter.Init( mData,  atlas, dispBaloon, roadBlockGimmick, roadBlockReward);
		mCharacter.SetPushedCallback(mCharacterCallback);

		// キャラクター認識情報の初期化
		MapCharacterVisibleEffect(mCharacterBlackout);

		// Only the newest accessory present box, at the last index, counts as pending.
		int unlockCount = mGame.GetPresentBoxNum( Def.BOX_TYPE.ACCESSORY );
		GameMain.PresentBox unlockBox = null;
		if( unlockCount > 0 ) {
			unlockBox = mGame.GetPresentBox( Def.BOX_TYPE.ACCESSORY, unlockCount - 1 );
		}

		foreach( MapPageData.LEVEL_INFO it in mData.levelInfoList ) {
			// A boxItemIndex of 0 marks a level with no accessory.
			if( it.boxItemIndex == 0 ) {
				continue;
			}
			MapAccessoryData accessoryData = mGame.mAccessoryData[ it.boxItemIndex ];
			if( unlockBox != null && unlockBox.itemIndex == accessoryData.index ) {
				if( accessoryData.IsLockAnimationAccessory()) {
					if( mGame.mPlayer.IsAccessoryUnlock( accessoryData.index ) ) {
						mAccessories.Add( CreateMapAccessory( mMapAccessoryCnt, accessoryData, atlas, false ) ); // アクセサリ
						mMapAccessoryCnt++;
					}
				}
				continue;
			}
			// The pending accessory is skipped, or shown still locked if it is a lock-animation
			// accessory the player already owns, so ACCESSORY_OPEN can later replace it. Other
			// normal-animation accessories appear only once unlocked, and other lock-animation
			// ones only while still locked.
			if( accessoryData.IsNormalAnimationAccessory() && mGame.mPlayer.IsAccessoryUnlock( accessoryData.index ) ) {
				mAccessories.Add( CreateMapAccessory( mMapAccessoryCnt, accessoryData, atlas, true ) ); // アクセサリ
				mMapAccessoryCnt++;
			} else if( accessoryData.IsLockAnimationAccessory() && !mGame.mPlayer.IsAccessoryUnlock( accessoryData.index ) ) {
				mAccessories.Add( CreateMapAccessory( mMapAccessoryCnt, accessoryData, atlas, false ) ); // アクセサリ
				mMapAccessoryCnt++;
			}
		}

		// Marks the page visible so that the first SetVisible(false) actually turns the renderers
		// off.
		mVisible = true;
	}

	void CreateAcpect2_1Map0Bg()
	{
		// Uses a fixed entry of mMapPageData, placed 1136 units lower in Y. Both sprites start
		// disabled, and their MeshRenderers are kept for SetAcpect2_1Map0BgVisible.
		MapPageData data = mGame.mMapPageData[27];

		// 背景世界
		string findstring = data.mapAnime + "_ssa";
		for (int i = 0; i < (int)AnimeInfosMapPage.ANIMATION_INDEX.ANIMATION_NUM; ++i)
		{
			if (AnimeInfosMapPage.AnimationDatas[i].animeName == findstring)
			{
				Vector3 mapPos = new Vector3(0f, -1136f , 0f);
				SsSprite bgGround = CreateMapAnimation("BgGround", (AnimeInfosMapPage.ANIMATION_INDEX)i, mapPos, Vector3.one, true);
				bgGround.enabled = false;
				mAcpect2_1Map0BgGround = bgGround.gameObject.GetComponent<MeshRenderer>();
			}
		}

		// ルート
		findstring = data.roadAnime + "_ssa";
		for (int i = 0; i < (int)Res.ANIMATION_NUM; ++i)
		{
			if (Res.AnimationDatas[i].animeName == findstring)
			{
				Vector3 roadPos = new Vector3(0f, -1136f, -1f);
				SsSprite route = CreateNormalAnimation("BgRoute", (Res.ANIMATION_INDEX)i, roadPos, Vector3.one, true);
				route.enabled = false;
				mAcpect2_1Map0BgRoute = route.gameObject.GetComponent<MeshRenderer>();
			}
		}
	}

	void SetAcpect2_1Map0BgVisible(float offset , float angle)
	{
		// Shown when the page is centred (offset 0), or at offset -1 with a positive angle. Offset
		// is compared as an exact float.
		bool isVisible = (offset == 0.0f || (offset == -1.0f && angle > 0.0f));
		if (mAcpect2_1Map0BgGround != null)
		{
			mAcpect2_1Map0BgGround.enabled = isVisible;
		}
		if (mAcpect2_1Map0BgRoute != null)
		{
			mAcpect2_1Map0BgRoute.enabled = isVisible;
		}
	}

	// ========================================================================
	// フレンドアイコンの表示
	// ========================================================================
	public void UpdateFriendIcons( bool active ) {

		//削除
		if (mFriendIcons.Count > 0){
			// Null entries are skipped, and the list is always emptied before it is rebuilt.
			foreach (MapSNSIcon friendIcon in mFriendIcons)
			{
				if (friendIcon == null)
				{
					continue;
				}
				GameObject.Destroy(friendIcon.gameObject);
			}
			mFriendIcons.Clear();
		}

		//描画
		BIJSNS sns = SocialManager.Instance[SNS.Facebook];
		// Icons are rebuilt only when active is true and the player is signed in to Facebook
		// through SocialManager. Otherwise the page has none.
		bool login = GameMain.IsSNSLogined(sns);
		if (active && login){
			SetupFriendIcons(ref mMapButtons);
		}
	}

	private void SetupFriendIcons(ref Dictionary<int, GameObject> mapButtons)
	{
		// 配置するフレンドリストを作成
		List<MyFriend> friends = new List<MyFriend>(mGame.mOptions.Friends.Values);
		if (friends.Count <= 0)
		{
			return;
		}

		// Groups friends by level, keeping only levels that have a stage button on this page. A
		// friend whose level matches no button is dropped.
		Dictionary<int, List<MyFriend>> friendmap = new Dictionary<int, List<MyFriend>>();
		// マップに表示されているステージボタンを1個ずつ調べていく
		foreach (KeyValuePair<int, GameObject> m in mapButtons)
		{
			int level = m.Key;
			foreach (MyFriend friend in friends)
			{
				if (level != friend.Level)
				{
					continue;
				}

				// 対象のステージボタンの位置に出すアイコンを追加
				List<MyFriend> list = null;
				if (!friendmap.TryGetValue(level, out list) || list == null)
				{
					list = new List<MyFriend>();
					friendmap[level] = list;
				}
				list.Add(friend);
			}
		}

		// At most 10 icons per stage.
		const int dispMax = 10;						// 最大増加分

		float baseX = 50f;							// ビットセット右端からのオフセット
		float baseY = 50f;							// ビットセットしたからの距離
		float baseOffsetX = 40f;				// ステージボタンに対する増加分Offset　2017/06/18 UI再構成時の以前の実装時のオフセットを使用3D->2D大変だぜぇ
		float baseOffsetY = -20f;				// ビットセットしたからの距離

		float offsetX = 15f;						// 増加分
		float offsetY = 5f;						// 増加分
		foreach (KeyValuePair<int, List<MyFriend>> f in friendmap)
		{
			if (f.Value.Count < 1)
			{
				continue;
			}
			int stage = f.Key;
			List<MyFriend> fmap = f.Value;
			// Sorting uses MyFriend's own comparison, and the first btnmx entries after sorting
			// are the ones drawn.
			fmap.Sort();					// レベルの大きい順(マップ最新ボタンの近くの4人を選ぶため)
			int btnmx = Mathf.Min(dispMax, fmap.Count);
			int baseDepth = 1;				// 出力量以内にした最大数
			// Icons are created from the last chosen index down to 0, so index 0 gets the highest
			// depth. With 3 friends, i=2 gets depth 1, i=1 gets 3 and i=0 gets 5.
			for (int i = btnmx - 1; i >= 0; --i)
			{
				MyFriend frnd = fmap[i];
				GameObject obj = mapButtons[stage];

				Vector3 localPosition = obj.transform.localPosition;
				Vector3 localScale = obj.transform.localScale;
				// The position starts half the button's scale up and right of its centre, with Z
				// 50 lower. For a button at (100,200) with scale 1 and i=2, x = 100.5+40+25+30 =
				// 195.5 and y = 200.5-20+25+10 = 215.5.
				Vector3 pos = new Vector3(localPosition.x + localScale.x / 2f, localPosition.y + localScale.y / 2f, localPosition.z - 50f);
				pos.x += baseOffsetX + baseX / 2f + offsetX * i;
				pos.y += baseOffsetY + baseY / 2f + offsetY * i;
				Vector3 scl = Vector3.one;

				Texture2D in_tex = frnd.Icon;
				string in_gender = frnd.Gender;

				MapSNSIcon obj_icon = Util.CreateGameObject("Icon" + i, gameObject).AddComponent<MapSNSIcon>();
				obj_icon.Init(in_tex, in_gender, baseDepth, pos, scl);
				mFriendIcons.Add(obj_icon);
				baseDepth += 2;
			}
		}
	}

	//***************************************************************************
	// 表示状態
	//***************************************************************************
	public void SetVisible( bool visible, bool friendVisible ) {
		// Renderers change only when visibility flips, but friend icons are updated on every call.
		if( mVisible != visible ) {
			mVisible = visible;
			MeshRenderer mr;
			if (mBgGround != null) {
				mr = mBgGround.gameObject.GetComponent<MeshRenderer>();
				if (mr != null) {
					mr.enabled = visible;
				}
			}
			if (mBgRoute != null) {
				mr = mBgRoute.gameObject.GetComponent<MeshRenderer>();
				if (mr != null) {
					mr.enabled = visible;
				}
			}
			if( mMapEnd != null ) {
				mr = mMapEnd.gameObject.GetComponent<MeshRenderer>();
				if (mr != null) {
					mr.enabled = visible;
				}
			}
			foreach( MapStageButton sbtn in mStageButtons ) {
				mr = sbtn.gameObject.GetComponent<MeshRenderer>();
				if (mr != null) {
					mr.enabled = visible;
				}
			}
			if( mCharacter != null ) {
				mr = mCharacter.gameObject.GetComponent<MeshRenderer>();
				if (mr != null) {
					mr.enabled = visible;
				}
			}
			foreach( MapAccessory acc in mAccessories ) {
				mr = acc.gameObject.GetComponent<MeshRenderer>();
				if (mr != null) {
					mr.enabled = visible;
				}
			}
		}

		// Friend icons show only when both visible and friendVisible are true.
		bool sp_visible = (friendVisible) ? visible : false;
		foreach (MapSNSIcon friend in mFriendIcons){
			if (friend.enabled != sp_visible)
			{
				friend.enabled = sp_visible;
			}
		}
	}

	/// <summary>
	/// angle	offset
	/// 0		-1		画面丁度左端
	/// -90		-1		画面外左端
	/// 0		0		画面丁度中央
	/// -90		0		画面外左端
	/// 90		0		画面外右端
	/// -90		1		画面外右端
	/// </summary>
	public void SetPosition( float offset, float angle, bool friendVisible ) {
		// mBecomeVisible is true only for the exact pairs (offset 0, angle 0), (offset 1, negative
		// angle) and (offset -1, positive angle).
		bool oldVisible = mBecomeVisible;
		// 編集中のビジブル判定
		bool newBecomeVisible = false;
		if ((offset == 0 && angle == 0) 
			|| ((offset == 1 && angle < 0)
			|| (offset == -1 && angle > 0)))
		{
			newBecomeVisible = true;
		}
		if (oldVisible != newBecomeVisible)
		{
			mBecomeVisible = newBecomeVisible;
		}

		Vector3 pos = gameObject.transform.localPosition;

		// 背景が曲がる場合
		float x = Mathf.Sin(angle * Mathf.Deg2Rad) * 1136;

		// Y is offset×1136 plus sin(angle)×1136. Offset 0 at angle 30 gives Y 568, and offset -1
		// at angle 90 gives Y 0. Z is mPageNum×10 and X is unchanged.
		Vector3 newPos = new Vector3( pos.x, offset * 1136 + x, mPageNum * 10 );

		if( Def.ScreenResolutionType != Def.ScreenResolution.Aspect2_1 ) {
			if( offset == -1 ) {
				newPos.z -= 45; // マップエンドが見えてしまわないように後ろに下げる
			}
		}
		else
		{
		    if (mPageNum == 0)
		    {
				SetAcpect2_1Map0BgVisible(offset, angle);
			}
		}

		gameObject.transform.localPosition = newPos;

		// Only a page at offset 0 sets the camera's background color.
		if( offset == 0 ) {
			SetBgColor();
		}
	}

	void SetBgColor() {
		if( mCamera != null ) {
			// The page's color string is parsed again on every call.
			mCamera.backgroundColor = GetBackgroundColor( mData.backgroundColor );
		}
	}

	/// <summary>
	/// 通常はページの透明度。ただし、計算方法によってフレンドアイコンの透明度も反映する。
	/// </summary>
	private void SetAlpha( float angle ) {
		float mapAlpha;		//渡り廊下の透過率
		float spriteAlpha;	//スプライトの透過率

		// Negative angles fade everything by cos(2×angle), so -30° gives 0.5. Positive angles keep
		// the map opaque and fade only the friend icons: 0.5 at 30°, 0 past 45°, and never below
		// 0.
		if( angle < 0 ) {
			mapAlpha = Mathf.Cos( angle * 2 * Mathf.Deg2Rad );
			spriteAlpha = mapAlpha;
		}
		else {
			mapAlpha = 1.0f;
			if( angle > 45 ) {
				spriteAlpha = 0;
			}else{
				spriteAlpha = Mathf.Cos( angle * 2 * Mathf.Deg2Rad );
			}
			// 透過率0がない
			if( spriteAlpha < 0 ) {
				spriteAlpha = 0;
			}
		}

		// Mesh colors are rewritten only when the alpha changes. mBgGround, mBgRoute and
		// mCharacter must already exist.
		if( mMapAlpha != mapAlpha ) {
			mMapAlpha = mapAlpha;
			for( int i = 0 ; i < mBgGround._colors.Length ; ++i ) {
				mBgGround._colors[ i ] = new Color( 1, 1, 1, mMapAlpha );
			}
			// The edited color array is copied back to the mesh so the change takes effect.
			mBgGround._mesh.colors = mBgGround._colors;
			for( int i = 0 ; i < mBgRoute._colors.Length ; ++i ) {
				mBgRoute._colors[ i ] = new Color( 1, 1, 1, mMapAlpha );
			}
			mBgRoute._mesh.colors = mBgRoute._colors;

			foreach( MapStageButton btn in mStageButtons ) {
				btn.SetColor( new Color( 1, 1, 1, mMapAlpha ) );
			}

			// キャラの透過率
			mCharacter.SetAlpha( mMapAlpha );

			// アクセサリ
			foreach( MapAccessory mapAcc in mAccessories ) {
				mapAcc.SetColor( new Color( 1, 1, 1, mMapAlpha ) );
			}
			// アバター
			if( mAvater != null ) {
				mAvater.SetAlpha( mMapAlpha );
			}
		}

		if( mSpriteAlpha != spriteAlpha )
		{
			mSpriteAlpha = spriteAlpha;
			//フレンドアイコン
			foreach (var friendIcon in mFriendIcons)
			{
				friendIcon.color = new Color(1, 1, 1, mSpriteAlpha);
			}
		}
	}

	//***************************************************************************
	// 創造
	// 　相対座標で置く子要素を作る汎用メソッド
	//***************************************************************************
	public MapAccessory CreateMapAccessory( int counter, MapAccessoryData data, JALTAROImage atlas, bool _unlock ) {
		// The child is named from data.index. Presses go to the accessory callback stored by Init,
		// so accessories must be created after Init sets it.
		MapAccessory acc = Util.CreateGameObject( "Accessory" + data.index, gameObject ).AddComponent<MapAccessory>();
		acc.Init( counter, data, atlas, _unlock );
		acc.SetPushedCallback( mMapAccessoryCallback );

		return acc;
	}

	/// <summary>
	/// Creates a child object, assigns the animation from GameMain.LoadMapAnimation, plays it and
	/// pauses it at once when asked. It differs from CreateNormalAnimation only in the loader.
	/// </summary>
	public SsSprite CreateMapAnimation( string name, AnimeInfosMapPage.ANIMATION_INDEX animeIndex, Vector3 pos, Vector3 scale, bool pause ) {
		SsSprite sprite = Util.CreateGameObject(name, gameObject).AddComponent<SsSprite>();
		sprite.Animation = GameMain.LoadMapAnimation( animeIndex );
		sprite.PlayCount = 0;
		sprite.Play();
		if( pause ) {
			sprite.Pause();
		}
		sprite.transform.localPosition = pos;
		sprite.transform.localScale = scale;
		return sprite;
	}

	public SsSprite CreateNormalAnimation( string name, Res.ANIMATION_INDEX animeIndex, Vector3 pos, Vector3 scale, bool pause ) {
		SsSprite sprite = Util.CreateGameObject(name, gameObject).AddComponent<SsSprite>();
		sprite.Animation = SDGraphics.LoadAnimation(animeIndex);
		sprite.PlayCount = 0;
		sprite.Play();
		if( pause ) {
			sprite.Pause();
		}
		sprite.transform.localPosition = pos;
		sprite.transform.localScale = scale;
		return sprite;
	}

	//***************************************************************************
	// ステージボタンのメソッド
	//***************************************************************************
	public MapStageButton CreateStageButton( int stageNo, Vector3 pos, Vector3 scale ) {
		// The name "level_" plus the stage number is the key for GetStageButton and is split by
		// OnLevelButtonPushed, so its format must stay. The mode comes from OpenNoticeLevel: with
		// 12, stage 12 is CURRENT, 11 is UNLOCK and 13 is LOCK.
		JALTAROImage mapEffectAtlas = SDGraphics.LoadImage(Res.IMAGE.MAPEFFECT);

		string name = "level_" + stageNo;

		MapStageButton.BUTTON_MODE mode;
		if( stageNo == mGame.mPlayer.OpenNoticeLevel ) {
			mode = MapStageButton.BUTTON_MODE.CURRENT;
		} else if( stageNo < mGame.mPlayer.OpenNoticeLevel ) {
			mode = MapStageButton.BUTTON_MODE.UNLOCK;
		} else {
			mode = MapStageButton.BUTTON_MODE.LOCK;
		}

		PlayerStageData s;
		byte stars = 0;
		// Stars stay 0 when the player has no data for the stage.
		if( mGame.mPlayer.GetStageData( stageNo, out s ) ) {
			stars = (byte)s.GotStars;
		}
		MapStageButton.ACCESSORY_KIND kind = CheckAccesoryKind( stageNo );
		MapStageButton sb = Util.CreateGameObject( name, gameObject ).AddComponent< MapStageButton >();
		sb.Init( pos, scale.x, stageNo, stars, mode, kind, mapEffectAtlas );
		sb.SetPushedCallback( new MapStageButton.OnPushed( OnLevelButtonPushed ) );

		return sb;
	}

	public MapStageButton.ACCESSORY_KIND CheckAccesoryKind( int stageNo ) {
		MapStageButton.ACCESSORY_KIND kind = MapStageButton.ACCESSORY_KIND.NONE;
		// levelInfoList is indexed from the page's startLevel, so with startLevel 41, stage 43
		// reads entry 2. Stages outside the list, or without an accessory box, give NONE.
		int dataIndex = stageNo - mData.startLevel;
		if( dataIndex >= 0 && dataIndex < mData.levelInfoList.Count && mData.levelInfoList[ dataIndex ].boxType == Def.BOX_TYPE.ACCESSORY ) {
			int itemIndex = mData.levelInfoList[ dataIndex ].boxItemIndex;
			MapAccessoryData data = mGame.mAccessoryData[ itemIndex ];
			bool bl = false;
			// Owned means present in Accessories with value true, and gives the _OPEN kind.
			// WoodStock is checked first, then animation, then CLUE; any other type stays NONE.
			if( mGame.mPlayer.Accessories.TryGetValue( itemIndex, out bl ) && bl ) {
				if( data.IsWoodStock() ) {
					kind = MapStageButton.ACCESSORY_KIND.WOODSTOCK_OPEN;
				} else if( data.IsAnimationAccessory() ) {
					kind = MapStageButton.ACCESSORY_KIND.CHARACTER_OPEN;
				} else if( data.type == MapAccessoryData.ACCESSORY_TYPE.CLUE ) {
					kind = MapStageButton.ACCESSORY_KIND.CLUE_OPEN;
				}
			} else {
				if( data.IsWoodStock() ) {
					kind = MapStageButton.ACCESSORY_KIND.WOODSTOCK;
				} else if( data. IsAnimationAccessory() ) {
					kind = MapStageButton.ACCESSORY_KIND.CHARACTER;
				} else if( data.type == MapAccessoryData.ACCESSORY_TYPE.CLUE ) {
					kind = MapStageButton.ACCESSORY_KIND.CLUE;
				}
			}
		}

		return kind;
	}

	public void ReplaceStageButton( int stageNo, MapStageButton.BUTTON_MODE mode ) {
		// The stage must have a button on this page. The kind is recomputed from the player's
		// current ownership.
		MapStageButton button = GetStageButton( stageNo );
		MapStageButton.ACCESSORY_KIND kind = CheckAccesoryKind( stageNo );
		button.ChangeMode( mode, kind );
	}

	public void ReplaceStageButton( int stageNo, MapStageButton.BUTTON_MODE mode, MapStageButton.ACCESSORY_KIND kind ) {
		// Uses the caller's kind as given, without checking ownership.
		MapStageButton button = GetStageButton( stageNo );
		button.ChangeMode( mode, kind );
	}

	public MapStageButton GetStageButton( int stageNo ) {
		// Searches every descendant, inactive ones included, for an exact name and returns the
		// first match. Each call walks the whole hierarchy.
		Transform[] transforms = gameObject.GetComponentsInChildren<Transform>(true);

		string name = "level_" + stageNo;

		for (int i = 0, l = transforms.Length; i < l; ++i)
		{
			GameObject go = transforms[i].gameObject;
			if (0 == string.Compare(name, go.name))
			{
				return go.GetComponent<MapStageButton>();
			}
		}
		return null;
	}

	/// <summary>
	/// stage[TYPE] mapIndex _[0] level_[1] index_[2]
	/// </summary>
	public void OnLevelButtonPushed(GameObject go) {
		// For a button named level_43, tokens[1] is "43" and the callback receives 43. Nothing
		// happens if no callback is registered.
		string[] tokens = go.name.Split('_');
		if (mLevelPushedCallback != null)
		{
			mLevelPushedCallback(int.Parse(tokens[1]));
		}
	}

	public void DispRoadBlockBalloon( bool disp ) {
		// This and the road-block methods below pass straight to mCharacter, which Init creates.
		mCharacter.DispRoadBlockBallon( disp );
	}

	public void RoadBlockBalloonEnable( bool enable ) {
		mCharacter.SetRoadBlockEnable( enable );
	}
	
	public void RoadBlockRewardBalloonEnable( bool enable ) {
		mCharacter.SetRoadBlockrewardEnable( enable );
	}

	public void RoadBlockBaloonSetting( bool roadBlockEnable, bool roadBlockRewardEnable ) {
		mCharacter.SetRoadBlockBaloonEnable( roadBlockEnable, roadBlockRewardEnable );
	}

	/// <summary>
	/// コリジョン。
	/// </summary>
	public PRESS OnScreenPress( Vector3 worldPos ) {
		// Checks run in order: character, stage buttons, then unlocked accessories. The first hit
		// wins, so a point over both the character and a button returns GUESS.
		PRESS result = PRESS.NONE;

		// キャラクター
		if( mCharacter.ContainsPoint( worldPos ) ) {
			result = PRESS.GUESS;
		}

		// ステージボタン
		if( result == PRESS.NONE ) {
			foreach( MapStageButton sb in mStageButtons ) {
				if (sb.ContainsPoint(worldPos)) {
					result = PRESS.HIT;
					break;
				}
			}
		}

		// アクセサリボタン
		if( result == PRESS.NONE ) {
			foreach( MapAccessory acc in mAccessories ) {
				// Locked accessories are ignored.
				if (acc.unlock && acc.ContainsPoint( worldPos )) {
					result = PRESS.GUESS;
					break;
				}
			}
		}

		return result;
	}

	public void StartStageOpenEffect( int stageNo ) {
		// Only records the stage. Update does the work, and IsEffectFinished stays false until the
		// state returns to WAIT.
		mOpenStage = stageNo;
		mState.Change( STATE.STAGE_OPEN );
	}

	public void StartAccessoryOpenEffect( int accessoryIndex ) {
		// accessoryIndex indexes mGame.mAccessoryData.
		mOpenAccessory = accessoryIndex;
		mState.Change( STATE.ACCESSORY_OPEN );
	}

	public bool IsEffectFinished() {
		if( mState.GetStatus() == STATE.WAIT ) {
			return true;
		}
		return false;
	}

	public void SetAvater( MapAvater avater ) {
	}
	public void RemoveAvater() {
	}

	public void StartMaxLevelOpenAnime() {
		if( mMapEnd != null ) {
			// Switches the map end to its release animation and plays it once;
			// CheckMaxLevelOpenAnime then checks whether it has finished.
			mMapEnd.Animation = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.MAPEND_EVEN_RELEASE);
			mMapEnd.PlayCount = 1;
			mMapEnd.Play();
		}
	}

	public bool CheckMaxLevelOpenAnime() {
		// Returns false when there is no map end.
		if( mMapEnd != null && mMapEnd.IsAnimationFinished() ) {
			return true;
		}
		return false;
	}

	public void DestroyMaxLevelOpenAnime() {
		if( mMapEnd != null ) {
			// Once the field is cleared, StartMaxLevelOpenAnime does nothing and
			// CheckMaxLevelOpenAnime returns false.
			SDGraphics.SafeDestroy( mMapEnd.gameObject );
			mMapEnd = null;
		}
	}

	public static Color32 GetBackgroundColor( string color ) {
		// Reads "#RRGGBB" or "#RRGGBBAA", and each channel falls back to the default on its own.
		// For "#FF00ZZ", red is FF, green is 00 and blue keeps the default.
		if( string.IsNullOrEmpty(color) )
		{
			return MapPage.COLOR_BACKGROUND;
		}
		string strColor = color.Trim();
		// Returns early only when the string is both shorter than 7 characters and lacks a leading
		// '#'.
		if( strColor.Length < 7 && strColor.StartsWith("#") == false )
		{
			return MapPage.COLOR_BACKGROUND;
		}

		byte r = MapPage.COLOR_BACKGROUND.r;
		byte g = MapPage.COLOR_BACKGROUND.g;
		byte b = MapPage.COLOR_BACKGROUND.b;
		byte a = MapPage.COLOR_BACKGROUND.a;

		// The bare catch also absorbs Substring range errors. So "#AB" yields red AB with the
		// default green and blue.
		try { r = byte.Parse(strColor.Substring(1, 2), System.Globalization.NumberStyles.HexNumber); } catch {/* 取得できなければ標準の値 */}
		try { g = byte.Parse(strColor.Substring(3, 2), System.Globalization.NumberStyles.HexNumber); } catch {/* 取得できなければ標準の値 */}
		try { b = byte.Parse(strColor.Substring(5, 2), System.Globalization.NumberStyles.HexNumber); } catch {/* 取得できなければ標準の値 */}
		// Alpha is read only from strings of 9 or more characters.
		if ( strColor.Length >= 9 ){
			try { a = byte.Parse(strColor.Substring(7, 2), System.Globalization.NumberStyles.HexNumber); } catch {/* 取得できなければ標準の値 */}
		}
		return new Color32( r, g, b, a );
	}

	//***************************************************************************
	// カラーマネージャーチェック
	//***************************************************************************
	public void MapEffectVisibleCheck()
	{
		// Re-checks the cloud and character blackout against the player's current levels. Each
		// applies its effect only when its result flips.
		CloudAllVisibleCheckAndEffect();
		MapCharacterVisibleCheckAndEffect();
	}

	// マップキャラクターの表示
	private void MapCharacterVisibleCheckAndEffect()
	{
		bool be = mCharacterBlackout;
		mCharacterBlackout = MapCharacterVisibleCheck();
		if (be != mCharacterBlackout)
		{
			MapCharacterVisibleEffect(mCharacterBlackout);
		}
	}

	private bool MapCharacterVisibleCheck()
	{
		MapPageData pageData = mData;
		if (pageData == null)
		{
			return false;
		}
		bool visible = false;
		// True when this page's index is past the map holding the player's playable maximum level.
		// If that map is 3, pages 4 and above are true.
		if (pageData.pageIndex > mGame.mPlayer.MapNumber(mGame.mPlayer.PlayableMaxLevel))
		{
			visible = true;
		}
		return visible;
	}

	private void MapCharacterVisibleEffect(bool visible)
	{
		StartCoroutine(DoMapCharacterVisibleEffect(visible));
	}

	private IEnumerator DoMapCharacterVisibleEffect(bool visible)
	{
		// 下位レイヤーが新しく表示されてから消すように1F待つ
		yield return 0;

		if (mCharacter != null)
		{
			mCharacter.Secret = visible;
		}

		yield return 0;
	}
	
	//***************************************************************************
	//全体雲表示
	//***************************************************************************
	private SsSprite MakeCloudAll(bool visible)
	{
		// A cloud child at Z -37, set up with PlayCount 0 like the other idle animations.
		SsSprite cloudAll = Util.CreateGameObject("BgCloudAll", gameObject).AddComponent<SsSprite>();
		cloudAll.Animation = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.MAP_CLOUD_ALL_IDLE);
		cloudAll.PlayCount = 0;
		cloudAll.transform.localPosition = new Vector3(0, 0, CLOUD_ALL_Z);
		cloudAll.Play();
		return cloudAll;


	}

	public void CloudAllVisibleCheckAndEffect()
	{
		bool be = mCloudAllVisible;
		mCloudAllVisible = CloudAllVisibleCheck();
		if (be != mCloudAllVisible)
		{
			CloudAllVisibleEffect(mCloudAllVisible, false);
		}
	}

	private bool CloudAllVisibleCheck()
	{
		MapPageData pageData = mData;
		if (pageData == null)
		{
			return false;
		}
		bool visible = false;
		// Same rule as the character check, but it uses MaxLevel instead of PlayableMaxLevel.
		if (pageData.pageIndex > mGame.mPlayer.MapNumber(mGame.mPlayer.MaxLevel))
		{
			visible = true;
		}
		return visible;
	}

	private void CloudAllVisibleEffect(bool visible, bool noeffect)
	{
		StartCoroutine(DoCloudAllVisibleEffect(visible, noeffect));
	}

	private IEnumerator DoCloudAllVisibleEffect(bool visible, bool noeffect)
	{
		// Creates the cloud sprite only if none exists, and destroys it when hiding, so repeated
		// calls keep at most one.
		if (visible)
		{
			if (mBgCloudAll == null)
			{
				mBgCloudAll = MakeCloudAll(false);
			}
		}
		else
		{
			if (mBgCloudAll != null)
			{
				if (noeffect)
				{
					// エフェクトなしで消す
				}

				Destroy(mBgCloudAll.gameObject);
				mBgCloudAll = null;
			}
		}

		yield return 0;
	}
	
	/// <summary>
	/// 豪華表示
	/// </summary>
	public void Celebrate()
	{
		// The character and every stage button celebrate; locked accessories are skipped.
		mCharacter.Celebrate();

		foreach (var stageButton in mStageButtons)
		{
			stageButton.Celebrate();
		}

		foreach (var accessory in mAccessories)
		{
			if (!accessory.unlock)
			{
				continue;
			}
			accessory.Celebrate();
		}
	}

	//***************************************************************************
	// メンバ変数
	//***************************************************************************
	public delegate void OnLevelPushed( int stage );

	// 全体雲表示用
	const float CLOUD_ALL_VISIBLE_ALPHA = 0.5f;
	const float MAPEND_VISIBLE_ALPHA = 0.8f;
	const float CLOUD_ALL_Z = -37f;
	const float MAPEND_Z = -38f;
	/// <summary>
	/// Exists only while the last cloud check found this page past the max-level map.
	/// </summary>
	SsSprite mBgCloudAll = null;
	/// <summary>
	/// The last cloud result; CloudAllVisibleCheckAndEffect compares against it to detect a change.
	/// </summary>
	bool mCloudAllVisible = false;
	/// <summary>
	/// The last character blackout result, compared in the same way by
	/// MapCharacterVisibleCheckAndEffect.
	/// </summary>
	private bool mCharacterBlackout = false;
	/// <summary>
	/// Set by SetPosition from its exact offset and angle rule.
	/// </summary>
	private bool mBecomeVisible = false;
	/// <summary>
	/// Set only on 2:1 screens for page 0, by CreateAcpect2_1Map0Bg.
	/// </summary>
	private MeshRenderer mAcpect2_1Map0BgGround = null;
	private MeshRenderer mAcpect2_1Map0BgRoute = null;
}
