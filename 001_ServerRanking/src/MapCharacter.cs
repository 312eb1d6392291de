/*
 * Drives one tappable story character on the map page. Init places it and starts its idle
 * animation, and PlayAnime rebuilds the animation whenever the balloon or road-block flags change,
 * swapping balloon part images from the lookup tables below. ContainsPoint starts the tapped
 * animation and moves a three-state touch machine to ON, and Update then hit-tests the release
 * point and later calls the pushed callback with the stage data. When an animation finishes,
 * OnAnimeFinished restarts the idle animation, which also advances the rotation of balloon
 * contents. SetColor and the Secret property tint every vertex color, and ChangeAnime reapplies
 * that tint to each new animation.
 */
using UnityEngine;
using System.Collections.Generic;

// マップ用キャラクター
public class MapCharacter : ScSpriteObject
{
	// コールバック関数
	public delegate void OnPushed( MapPageData data );
	/// <summary>
	/// Set through SetPushedCallback and invoked from Update with mData, only when the release
	/// point was inside the sprite.
	/// </summary>
	private OnPushed mCallback = null;
	/// <summary>
	/// Result of the release hit test made in STATE.ON, read in STATE.OFF to decide whether the
	/// callback runs.
	/// </summary>
	private bool mCallCallback = false;
	// ゲーム変数
	private GameMain mGame = null;
	// カメラ
	private Camera mCamera = null;
	// ステージ情報
	private MapPageData mData = null;
	// ふきだし表示フラグ
	private bool mDispBalloon = false;
	// 道塞ぎ発生中フラグ
	private bool mRoadBlockEnable = false;
	// 道塞ぎ報酬有効フラグ
	private bool mRoadBlockRewardEnable = false;
	// アトラス
	public JALTAROImage mAtlas = null;
	// シークレットキャラ用
	private bool mbSecret = false;
	/// <summary>
	/// Marker sprite created in Init above the character at local y 45 and shown only while Secret
	/// is true.
	/// </summary>
	private SimpleSprite mHatena = null;
	/// <summary>
	/// Vertex colors captured by ChangeAnime before a tint is applied; SetColor(null) restores them
	/// only when the length still matches the current sprite.
	/// </summary>
	private Color[] mOrgColors = null;
	/// <summary>
	/// Tint requested by SetColor, kept even before the sprite exists so that ChangeAnime can apply
	/// it to each later animation.
	/// </summary>
	private Color? mColor = null;
	// 表示コンテンツ番号
	private int mActiveContentIndex;
	/// <summary>
	/// Together with mActiveContentIndex (-1 until the first rotating balloon is chosen), counts
	/// the plays the current balloon content has had; each content is kept for two plays before the
	/// index advances.
	/// </summary>
	private int mActiveContentCounter;
	// ふきだしのコンテンツ番号とアニメーションデータの対応
	static private readonly Dictionary<string, string> changeImage_normal = new Dictionary<string, string>{
		{ "change000", "0" },
		{ "tap", "0" },
		{ "change001", "0" },
	};
	/// <summary>
	/// Each table maps a balloon part name to an atlas image index written as text; ChangeAnime
	/// parses the value with int.Parse and rewrites that part's UVs and vertices, and parts whose
	/// names are absent keep their authored image.
	/// </summary>
	static private readonly Dictionary<string, string> changeImage_present = new Dictionary<string, string>{
		{ "change000", "277" },
		{ "tap", "328" },
		{ "change001", "489" },
		
	};
	/// <summary>
	/// Rotation used when only the road block is active; DecideActiveContentIndex picks one of
	/// these three entries, which differ only in the change001 image.
	/// </summary>
	static private readonly Dictionary<string, string>[] changeImage_active = new Dictionary<string, string>[] {
		new Dictionary<string, string>{
			{ "change000", "277" },
			{ "tap", "328" },
			{ "change001", "330" },
		},
		new Dictionary<string, string>{
			{ "change000", "277" },
			{ "tap", "328" },
			{ "change001", "490" },
		},
		new Dictionary<string, string>{
			{ "change000", "277" },
			{ "tap", "328" },
			{ "change001", "329" },
		},
	};
	/// <summary>
	/// The same rotation plus a fourth entry matching changeImage_present, used when the road block
	/// and its reward are both active; DecideActiveContentIndexAddPresent cycles through all four.
	/// </summary>
	static private readonly Dictionary<string, string>[] changeImage_active_addpresent = new Dictionary<string, string>[] {
		new Dictionary<string, string>{
			{ "change000", "277" },
			{ "tap", "328" },
			{ "change001", "330" },
		},
		new Dictionary<string, string>{
			{ "change000", "277" },
			{ "tap", "328" },
			{ "change001", "490" },
		},
		new Dictionary<string, string>{
			{ "change000", "277" },
			{ "tap", "328" },
			{ "change001", "329" },
		},
		new Dictionary<string, string>{
			{ "change000", "277" },
			{ "tap", "328" },
			{ "change001", "489" },
		},
	};
	
	// 変更不要ふきだしのパーツ名リスト
	static private readonly HashSet<string> ignorePartsName = new HashSet<string>(changeImage_normal.Keys);

	
	/** 状態 */
	public	enum STATE
	{
		STAY,
		ON,
		OFF
	}
	/// <summary>
	/// Touch flow: STAY until ContainsPoint reports a hit, ON while the finger is down, OFF for the
	/// step that fires the callback, then back to STAY.
	/// </summary>
	private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.STAY);
	
	// シークレットキャラ対応
	public bool Secret 
	{ 
		get { return mbSecret; } 
		// Setting Secret also reruns SetColor, so a secret character is drawn all black, and
		// clearing it restores the colors saved by the last ChangeAnime.
		set 
		{ 
			mbSecret = value;
			if( mbSecret == true )
			{
				SetColor( Color.black );
			}
			else
			{
				SetColor( null );
			}
			// mHatena is null until Init runs, so setting Secret earlier only stores the flag and
			// the tint.
			if( mHatena )
			{
				NGUITools.SetActive( mHatena.gameObject , mbSecret );
			}
		} 
	}
	

	// コールバック関数の設定
	public void SetPushedCallback( OnPushed callback )
	{
		mCallback = callback;
	}
	
	
	// 開始
	protected override void Start()
	{
		base.Start();
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
		mCamera = GameObject.Find( "Camera" ).GetComponent<Camera>();
		_sprite.DoUpdateBoundingBox2 = true;
	}
	
	// アニメーション再生終了イベント
	private void OnAnimeFinished(SsSprite sprite)
	{
		// 道ふさぎ状態のループのスタートから（1フレーム飛ばしで来る）
		PlayAnime( mData.storyCharAime + "_ssa"
			, true , mRoadBlockEnable , mRoadBlockRewardEnable );
	}

	// 更新
	protected override void Update()
	{
		base.Update();
		switch( mState.GetStatus() )
		{
		case STATE.STAY: 
			break;
			// 押している時
		case STATE.ON:
			// The update right after entering ON is skipped, so a release is only checked from the
			// next update on.
			if( mState.IsChanged() == true )
			{
			}
			else if( mGame.mTouchCnd == false ) // 離した時
			{
				// 様子がおかしいので当たり判定を追加
				// スクリーン→オブジェクト変換
				Vector3 pos = new Vector3( mGame.mTouchPos.x , mGame.mTouchPos.y , 0.0f );
				// mTouchPos is in screen pixels; converting it with z 0 gives the world point that
				// ContainsPoint2 tests against the sprite's shape.
				pos = mCamera.ScreenToWorldPoint(pos);
				if( _sprite.ContainsPoint2( pos , true ) == true )
				{
					mCallCallback = true;
				}
				else
				{
					//  OFFに
					mCallCallback = false;
				}
				// Whether the release was inside or not, ON always ends in OFF, and only
				// mCallCallback records which.
				mState.Change( STATE.OFF );
			}
			break;
			
			// 離した時
		case STATE.OFF:
			if( mState.IsChanged() == true )
			{
			}
			else
			{
				// The state returns to STAY before the callback runs, so any state change made
				// inside the callback comes after it.
				mState.Change( STATE.STAY );
				if( mCallback != null && mCallCallback == true )
				{
					mCallback( mData );
				}
			}
			break;
		}
		
		// 更新
		mState.Update();
	}
	
	// 生成
	public void Init( MapPageData data , JALTAROImage atlas , bool dispBaloon , bool roadBlockEnable , bool roadBlockRewardEnable )
	{
		mData = data;
		mAtlas = atlas;
		mDispBalloon = dispBaloon;
		mRoadBlockEnable = roadBlockEnable;
		mRoadBlockRewardEnable = roadBlockRewardEnable;
		// Resetting the index to -1 makes the first rotating balloon start at content 0.
		mActiveContentIndex = -1;
		mActiveContentCounter = 0;

		// シークレット
		mHatena = Util.CreateSimpleSprite( "Hatena" , gameObject , atlas , 399 , UIWidget.Pivot.Center , new Vector3( 0.0f , 45.0f , -0.1f ) , Vector3.one );
		NGUITools.SetActive( mHatena.gameObject , false );

		// アニメーション終了を受け取るイベントを登録
		_sprite.AnimationFinished = OnAnimeFinished;


		//アニメ
		PlayAnime( data.storyCharAime + "_ssa"
			, true , roadBlockEnable , mRoadBlockRewardEnable );


		// 位置 スケール	
		_sprite.transform.localPosition = new Vector3( data.storyCharX , data.storyCharY , -40.0f );
		_sprite.transform.localScale = new Vector3( data.storyScale , data.storyScale , 1.0f );
	}
	
	// 道塞ぎ用のアニメーション再生
	private void PlayAnime( string animeName , bool loop , bool roadBlockEnable , bool roadBlockRewardEnable )
	{
		// A matching entry's position in AnimationDatas is the animation index, and the balloon
		// flags then choose which part table is applied to it.
		for( int i = 0; i < 244; i++ )
		{
			if( AnimeInfosMapPage.AnimationDatas[i].animeName == animeName )
			{
				int playCount = 1;

				// Cases are checked in order: with the balloon hidden the road-block flags are
				// ignored, the default table is used, and the balloon parts are excluded from hit
				// tests.
				if( mDispBalloon == false )
				{
					// マップのコンテンツ
					_sprite.HitIgnoreParts = ignorePartsName;
					ChangeAnime( (AnimeInfosMapPage.ANIMATION_INDEX)i , changeImage_normal , false , playCount );
				}
				else if( roadBlockEnable == true && roadBlockRewardEnable == true )
				{
					// 道塞ぎとプレゼントあり
					_sprite.HitIgnoreParts = null;
					// Every PlayAnime call in this branch advances the rotation, including
					// restarts from OnAnimeFinished and tap animations.
					mActiveContentIndex = DecideActiveContentIndexAddPresent();
					ChangeAnime( (AnimeInfosMapPage.ANIMATION_INDEX)i , changeImage_active_addpresent[mActiveContentIndex] , false , playCount );
				}
				else if( roadBlockEnable == true )
				{
					// マップコンテンツ切り替え
					// active化したコンテンツがロックされる場合は最初から
					_sprite.HitIgnoreParts = null;
					mActiveContentIndex = DecideActiveContentIndex();
					ChangeAnime( (AnimeInfosMapPage.ANIMATION_INDEX)i , changeImage_active[mActiveContentIndex] , false , playCount );
				}
				else if( roadBlockRewardEnable == true )
				{
					// 道塞ぎタップで報酬
					_sprite.HitIgnoreParts = null;
					ChangeAnime( (AnimeInfosMapPage.ANIMATION_INDEX)i , changeImage_present , false , playCount );
				}
				else
				{
					// 普通の状態（もしかしたらチュートリアル中以外は呼ばれないかも）
					_sprite.HitIgnoreParts = ignorePartsName;
					ChangeAnime( (AnimeInfosMapPage.ANIMATION_INDEX)i , changeImage_normal , false , playCount );
				}
			}
		}
	}
	
	// マップコンテンツのactive化を抜けたか確認、抜けたら次のマップコンテンツを選択
	private int DecideActiveContentIndex()
	{
		// インデックスから現在がどのコンテンツか探す
		JALTAROLog.I( "DecideActiveContentIndex:: " + mActiveContentIndex );
		int returnIndex = mActiveContentIndex;
		// A negative index means no content has been chosen yet, so the first call returns 0
		// without counting.
		if( returnIndex < 0 )
		{
			// 初期コンテンツ
			returnIndex = 0;
			mActiveContentCounter = 0;
			return returnIndex;
		}
		
		mActiveContentCounter++;
		// Trace of successive calls: 0, 0, 1, 1, 2, 2, 0, because the counter must exceed 1 before
		// the index moves.
		if( mActiveContentCounter > 1 )
		{
			// 再生が終わったコンテンツは次
			mActiveContentCounter = 0;
			returnIndex = mActiveContentIndex+1;
		}
		// Wraps index 3 back to 0 for the three-entry table.
		returnIndex = returnIndex % changeImage_active.Length;

		return returnIndex;
	}
	private int DecideActiveContentIndexAddPresent()
	{
		// インデックスから現在がどのコンテンツか探す
		JALTAROLog.I( "DecideActiveContentIndex:: " + mActiveContentIndex );
		int returnIndex = mActiveContentIndex;
		if( returnIndex < 0 )
		{
			// 初期コンテンツ
			returnIndex = 0;
			mActiveContentCounter = 0;
			return returnIndex;
		}
		
		mActiveContentCounter++;
		if( mActiveContentCounter > 1 )
		{
			// 再生が終わったコンテンツは次
			mActiveContentCounter = 0;
			returnIndex = mActiveContentIndex+1;
			// Wraps only after advancing; this table has four entries, so 3 + 1 becomes 0.
			returnIndex = returnIndex % changeImage_active_addpresent.Length;
		}
		
		return returnIndex;
	}

	// シークレット
	public void SetColor( Color? col )
	{
		// The previous tint is kept so that setting the same color twice skips the rewrite.
		Color? before = mColor;
		mColor = col;
		// Before the sprite exists only mColor is stored, and ChangeAnime applies it later.
		if( null == _sprite )
		{
			return;
		}
		if( col != null )
		{
			if( before == null || before != col )
			{
				for( int i = 0; i < _sprite._colors.Length; ++i )
				{
					_sprite._colors[ i ] = col.Value;
				}
				_sprite._colorChanged = true;
				_sprite.UpdateAlways();
			}
		}
		else if( mOrgColors != null && mOrgColors.Length == _sprite._colors.Length )
		{
			// Clearing the tint restores the colors saved by ChangeAnime; without a saved array of
			// the same length, the sprite keeps its current colors.
			for( int i = 0; i < _sprite._colors.Length; ++i )
			{
				_sprite._colors[ i ] = mOrgColors[ i ];
			}
			_sprite._colorChanged = true;
			_sprite.UpdateAlways();
		}
	}
	public void SetAlpha( float alpha )
	{
	}

	// マップタッチで道塞ぎ状態を切り替える（道塞ぎ開始・終了用）
	public void SetRoadBlockEnable( bool roadBlockEnable )
	{
		// bool変数の切り替えとアニメーション再生
		if( mRoadBlockEnable != roadBlockEnable )
		{
			// The flag is stored before PlayAnime, so restarts from OnAnimeFinished use the new
			// state.
			mRoadBlockEnable = roadBlockEnable;
			PlayAnime( mData.storyCharAime + "_ssa"
			    , true , roadBlockEnable , mRoadBlockRewardEnable );
		}

	}
	public void SetRoadBlockrewardEnable( bool roadBlockRewardEnable )
	{
		// bool変数の切り替えとアニメーション再生
		if( mRoadBlockRewardEnable != roadBlockRewardEnable )
		{
			mRoadBlockRewardEnable = roadBlockRewardEnable;
			PlayAnime( mData.storyCharAime + "_ssa"
				 , true , mRoadBlockEnable , roadBlockRewardEnable );
		}

	}
	public void SetRoadBlockBaloonEnable( bool roadBlockEnable , bool roadBlockRewardEnable )
	{
		bool isChanged = false;

		// bool変数の切り替えとアニメーション再生
		if( mRoadBlockEnable != roadBlockEnable )
		{
			mRoadBlockEnable = roadBlockEnable;
			isChanged = true;
		}

		if( mRoadBlockRewardEnable != roadBlockRewardEnable )
		{
			mRoadBlockRewardEnable = roadBlockRewardEnable;
			isChanged = true;
		}
		// Both flags are updated first, so changing both at once triggers a single rebuild.
		if( isChanged == true )
		{
			PlayAnime( mData.storyCharAime + "_ssa"
			    , true , mRoadBlockEnable , mRoadBlockRewardEnable );
		}

	}

	// ふきだし表示切り替え
	public void DispRoadBlockBallon( bool disp )
	{
		if( mDispBalloon == disp )
		{
			// 状態変化なしは無視
			return;
		}

		mDispBalloon = disp;
		PlayAnime( mData.storyCharAime + "_ssa"
			, true , mRoadBlockEnable , mRoadBlockRewardEnable );
	}

	// タッチの有無の確認
	public bool ContainsPoint( Vector3 worldPos )
	{
		// A hit starts the tapped animation once, and when it finishes OnAnimeFinished returns to
		// the idle animation.
		bool tapped = _sprite.ContainsPoint2( worldPos , true );
		if( tapped == true )
		{
			// マップの状態別でタップされた場合のアニメーションを再生
			PlayAnime( mData.storyCharAimeTapped + "_ssa"
				, false , mRoadBlockEnable , mRoadBlockRewardEnable );
			mState.Change( STATE.ON );
		}
		return tapped;
	}
	
	// アニメ変更処理（Animation引数(直指定)→ index指定に変更）
	public bool ChangeAnime( AnimeInfosMapPage.ANIMATION_INDEX index , Dictionary<string, string> changeParts , bool force , int playCount )
	{
		// Without an atlas no part image can be resolved, so nothing changes and false is
		// returned.
		if( mAtlas == null )
		{
			return false;
		}
		// 指定されたアニメーションがない場合はアニメーションを停止する。
		SsAnimation anime = GameMain.LoadMapAnimation( index );
		if( anime == null )
		{
			// A missing animation clears the sprite but still counts as success.
			_sprite.Animation = null;
			return true;
		}
		
		// パーツの置き換え
		if( changeParts != null )
		{
			SsPartRes[] parts	= anime.PartList;
			for( int i=0; i<parts.Length; i++ )
			{
				if( parts[ i ].IsRoot == false )
				{
					string result;
					// Only non-root parts named in the table are rewritten.
					if( changeParts.TryGetValue( parts[ i ].Name , out result ) == true )
					{
						int imgIdx = int.Parse( result );
						
						//----------------------------------

						Vector2 offs = mAtlas.GetOffset( imgIdx );
						Vector2 size = mAtlas.GetSize( imgIdx );
						
						float x = offs.x;
						float y = offs.y;
						float xMax = offs.x + size.x;
						float yMax = offs.y + size.y;
						
						// Following the corner labels, yMax is the top edge of the UV rectangle.
						parts[ i ].UVs	= new Vector2[]
						{
							new Vector2( x , yMax ) ,	// 左上
							new Vector2( xMax , yMax ) ,// 右上
							new Vector2( xMax , y ) ,	// 右下
							new Vector2( x , y ) ,		// 左下
						};
						
						//----------------------------------
						
						Vector4 padding = mAtlas.GetPixelPadding( imgIdx );
						
						// The quad is rebuilt in pixels around the part's origin and trimmed by
						// the padding. Example: pixel size 100x60, padding (4,2,6,8) and origin
						// (50,30) give offs (46,28) and size (90,50), so x -46, xMax 44, y -22,
						// yMax 28.
						size	= mAtlas.GetPixelSize( imgIdx );
						offs	= new Vector2( parts[ i ].OriginX , parts[ i ].OriginY );
						
						offs.x -= padding.x;
						offs.y -= padding.y;
						
						size.x -= ( padding.x + padding.z );
						size.y -= ( padding.y + padding.w );
						
						x = -offs.x;
						y = -( size.y - offs.y );
						xMax = size.x - offs.x;
						yMax = offs.y;
						float z = 0.0f;
						
						parts[ i ].OrgVertices = new Vector3[]
						{
							new Vector3( x , yMax , z ) ,	// 左上
							new Vector3( xMax , yMax , z ) ,// 右上
							new Vector3( xMax , y , z ) ,	// 右下
							new Vector3( x , y , z ) ,		// 左下	
						};
					}
				}
			}
		}
		
		// 破棄
		CleanupAnimation();

		// アニメ適用
		_sprite.Animation = anime;
		// When a tint is active, the new animation's own colors are saved to mOrgColors before
		// being overwritten, so SetColor(null) can restore them.
		if( mColor != null )
		{
			mOrgColors = new Color[ _sprite._colors.Length ];
			for( int i = 0; i < _sprite._colors.Length; ++i )
			{
				mOrgColors[ i ] = _sprite._colors[ i ];
				_sprite._colors[ i ] = mColor.Value;
			}
			_sprite._colorChanged = true;
		}

		_sprite.UpdateAlways();
		_sprite.Play();
		// PlayAnime always passes 1, so each animation it starts ends and hands control to
		// OnAnimeFinished.
		_sprite.PlayCount = playCount;
		
		BoxCollider target =  this.gameObject.GetComponent<BoxCollider>();
		// The collider is recreated only if one already exists, which rebuilds it from the new
		// vertices.
		if(target != null)
		{
			//別の頂点の形でポイントを使用しているため当たり判定(BoxCollider)を再処理
			GameObject.DestroyImmediate( target );
			target =  this.gameObject.AddComponent<BoxCollider>();
		}
		
		return true;
	}

	// 城にタッチしてお祝い（道塞ぎ報酬が無かった場合）
	public void Celebrate()
	{
		// マップの状態別でタップされた場合のアニメーションを再生
		PlayAnime( mData.storyCharAimeTapped + "_ssa"
			, false , mRoadBlockEnable , mRoadBlockRewardEnable );
	}

}
