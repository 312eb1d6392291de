/*
 * Shows a tappable character animation. Create builds a GameObject and stores the settings through
 * Init, and Unity's Start then calls InitDisp, which builds the sprite, a box collider and a click
 * message, and loads the tap animations. A click during the idle animation plays one randomly
 * chosen tap animation once, and OnAnimationFinished switches back to idle. Destroy drops the
 * references and unloads each animation by index.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ミュージックダウンロード
/// タップキャラクタ
/// </summary>
public class View_MusicDLTapCharacter : MonoBehaviour
{
	Res.ANIMATION_INDEX		mIidleAnimeIndex	= Res.ANIMATION_INDEX.NONE;	// 待機アニメーション
	List<Res.ANIMATION_INDEX>	mTapAnimeIndex		= null;		// タップアニメーション
	Vector3						mColliderOfs		= Vector3.zero;		// コライダー位置調整
	Vector3						mColliderSize		= Vector3.zero;		// コライダーサイズ
	int							mBaseDepth			= 0;		// 表示深度
	
	UISsSprite					mAnime				= null;		// アニメーション表示
	SsAnimation					mIdleAnime			= null;		// 待機アニメーションデータ
	List<SsAnimation>			mTapAnime			= null;		// タップアニメーションデータ
	
	
	// 生成
	public static View_MusicDLTapCharacter Create( GameObject parent ,
												   Res.ANIMATION_INDEX idle ,
												   List<Res.ANIMATION_INDEX> tap ,
												   Vector3 colliderOfs ,
												   Vector3 colliderSize ,
												   int depth )
	{
		View_MusicDLTapCharacter view = Util.CreateGameObject( "View_MusicDLTapCharacter" , parent ).AddComponent<View_MusicDLTapCharacter>();
		view.Init( idle , tap , colliderOfs , colliderSize , depth );
		return( view );
	}
	
	// 初期化
	public void Init( Res.ANIMATION_INDEX idle ,
					  List<Res.ANIMATION_INDEX> tap ,
					  Vector3 colliderOfs ,
					  Vector3 colliderSize ,
					  int depth )
	{
		mIidleAnimeIndex = idle;
		mTapAnimeIndex   = tap;
		mColliderOfs     = colliderOfs;
		mColliderSize    = colliderSize;
		mBaseDepth       = depth;
	}
	
	/// <summary>
	/// 破棄
	/// </summary>
	public void Destroy()
	{
		// 表示情報
		mAnime     = null;
		mIdleAnime = null;
		// mTapAnime is only built in InitDisp, so Destroy expects Start to have run.
		for ( int i = 0 ; i < mTapAnime.Count ; i++ )
		{
			mTapAnime[ i ] = null;	// アニメーションデータ参照解除
		}
		
		// アニメーションの読み込み終了
		SDGraphics.UnloadAnimation( mIidleAnimeIndex );
		// Unloads by index, matching the LoadAnimation calls in InitDisp.
		for ( int i = 0 ; i < mTapAnimeIndex.Count ; i++ )
		{
			SDGraphics.UnloadAnimation( mTapAnimeIndex[ i ] );
		}
	}
	
	// Use this for initialization
	public void Start()
	{
		// ディスプレイ初期化
		InitDisp();
	}
	
	/// <summary>
	/// ディスプレイ初期化
	/// </summary>
	void InitDisp()
	{
		// キャラクタアニメーション アニメーションスプライト作成
		mAnime = Util.CreateUISsSprite( "View_MusicDLTapCharacter" , gameObject ,
										mIidleAnimeIndex , Vector3.one , Vector3.one , mBaseDepth + 1 );
		
		// コライダーを追加
		BoxCollider collider = mAnime.gameObject.AddComponent<BoxCollider>();
		// Takes the first non-root part whose MyId is 1 as the anchor for the collider.
		SsPartRes root = null;	// ルートパーツを探す
		foreach ( SsPartRes part in mAnime._animation.PartList )
		{
			// ルートパーツは除外
			if ( part.IsRoot )
			{
				continue;
			}
			
			// 顔を位置基準にする
			if ( part.MyId == 1 )
			{
				root = part;
				break;
			}
		}
		if ( root != null )
		{
			// The Y position is negated when converted into the collider's local space; without an
			// anchor part, only the given offset is used.
			collider.center = mColliderOfs + new Vector3( root.PosX( 0 ) , -root.PosY( 0 ) , 0 );	// コライダー位置	// タップ判定位置をずらす
		}
		else
		{
			collider.center = mColliderOfs;	// コライダー位置		// タップ判定位置をずらす
		}
		collider.size = mColliderSize;			// コライダーサイズ	// タップ判定サイズを調整
		
		// タップハンドラを設定
		Util.AddUISsSpriteButtonMessage( mAnime, gameObject , "OnPushed" , UIButtonMessage.Trigger.OnClick );
		
		// アニメーションデータを保存
		mIdleAnime = mAnime._animation;
		// Loaded in the same order as mTapAnimeIndex, so index i of both lists refers to the same
		// animation.
		mTapAnime = new List<SsAnimation>( mTapAnimeIndex.Count );
		for ( int i = 0 ; i < mTapAnimeIndex.Count ; i++ )
		{
			mTapAnime.Add( SDGraphics.LoadAnimation( mTapAnimeIndex[ i ] ) );
		}
	}
	
	/// <summary>
	/// 押された時のコールバック
	/// </summary>
	/// <param name="go"></param>
	public void OnPushed( GameObject go )
	{
		// 待機アニメーション中以外で押された場合は無視する
		if ( mAnime.Animation != mIdleAnime )
		{
			// Taps during a tap animation are ignored, so one can't interrupt another.
			return;
		}
		
		// ランダムでアニメーションを決める
		SsAnimation anime = mTapAnime[ 0 ];
		// Each animation gets an integer share of 0–99; with 3 animations prob is 33, the
		// thresholds are 33, 66 and 99, and point 99 matches none, so index 0 keeps that leftover
		// and gets 34 of the 100 values.
		int prob = 100 / mTapAnime.Count;
		int val = prob;
		int point = UnityEngine.Random.Range( 0 , 100 );
		for ( int i = 0 ; i < mTapAnime.Count ; i++ )
		{
			if ( point < val )
			{
				anime = mTapAnime[ i ];
				break;
			}
			val += prob;
		}
		
		// タップアニメーションを開始する
		mAnime.Animation = anime;
		mAnime.AnimFrame = 0.0f;
		// Played once, so AnimationFinished fires and OnAnimationFinished restores the idle loop.
		mAnime.PlayCount = 1;
		mAnime.Play();
		
		// アニメーション終了を受け取る
		mAnime.AnimationFinished = OnAnimationFinished;
	}
	
	/// <summary>
	/// アニメーション終了時のコールバック
	/// </summary>
	public void OnAnimationFinished( UISsSprite sprite )
	{
		// The next tap is accepted again once the idle animation is back.
		mAnime.Animation = mIdleAnime;	// 待機アニメーションに切り替える
		mAnime.AnimFrame = 0.0f;
		mAnime.Play();
	}
}
