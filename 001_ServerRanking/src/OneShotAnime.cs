/*
 * Plays a sprite animation once, either straight away or after a delay, and can destroy itself at
 * the end. Init stores the settings and starts playback when the delay is zero; otherwise Update
 * counts the delay down and starts it. When InitSyncParent ties it to a PuzzleTile, Update
 * destroys the object once the tile points at another effect or is disabled. ChangeAnime can swap
 * atlas images into parts named change_N, and sound triggers play effects keyed by a part's user
 * data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * @brief ワンショットアニメーションを管理するクラス
 */
public class OneShotAnime : ScSpriteObject
{
	protected bool mAutoDestroy;
	private float mDelayTime;
	private int[] mReplaceImageArray;
	private JALTAROImage mAtlas;
	private Dictionary<string, Res.SOUND_INDEX> mSoundTriggerDict;
	public int mKillCounter = 0;
	/// <summary>
	/// Stays null unless InitSyncParent sets it. While it is null, Update skips the tile checks.
	/// </summary>
	private PuzzleTile mParentTile = null;

	GameMain mGame;

	protected override void Awake()
	{
		mGame = GameMain.Instance;
		base.Awake();
	}

	protected void Update()
	{
		// With a delay of 0.1, the countdown crosses zero a few frames later and AnimeStart runs
		// once, because mDelayTime then stays at or below zero.
		if ( mDelayTime > 0f ) {
			mDelayTime -= Time.deltaTime;
			if ( mDelayTime <= 0f ) {
				AnimeStart( mReplaceImageArray );
			}
		}

		if ( mParentTile != null ) {
			// The tile's mEffect no longer being this object means another effect replaced it, so
			// this one removes itself.
			if ( object.ReferenceEquals( this, mParentTile.mEffect ) == false ) {
				JALTAROLog.E( "OUT " + this.name );
				Destroy( this.gameObject );
			}

			// OneShotは再利用されない
			if ( mParentTile.enabled == false ) {
				JALTAROLog.E( "OUT DISABLE" );
				Destroy( this.gameObject );
			}
		}
	}

	public void Init( Res.ANIMATION_INDEX index, Vector3 pos, Vector3 scale, float rotateDeg, float delay, bool autoDestroy )
	{
		Init( index, null, null, pos, scale, rotateDeg, delay, autoDestroy );
	}

	public void Init( Res.ANIMATION_INDEX index, int[] replaceArray, JALTAROImage atlas, Vector3 pos, Vector3 scale, float rotateDeg, float delay, bool autoDestroy )
	{
		this._animationIndex = index;
		this.mAutoDestroy = autoDestroy;
		this.mDelayTime = delay;
		this.mReplaceImageArray = replaceArray;
		this.mAtlas = atlas;

		this._sprite.Position = pos;
		this._sprite.Scale = scale;
		this._sprite.Rotation = new Vector3(0, 0, rotateDeg );
		this.mKillCounter = 0;

		if ( delay == 0f ) {
			AnimeStart( replaceArray );
		}
	}

	public void InitSyncParent( Res.ANIMATION_INDEX index, int[] replaceArray, JALTAROImage atlas, Vector3 pos, Vector3 scale, float rotateDeg, float delay, bool autoDestroy, PuzzleTile _pt )
	{
		this._animationIndex = index;
		this.mAutoDestroy = autoDestroy;
		this.mDelayTime = delay;
		this.mReplaceImageArray = replaceArray;
		this.mAtlas = atlas;

		this._sprite.Position = pos;
		this._sprite.Scale = scale;
		this._sprite.Rotation = new Vector3(0, 0, rotateDeg );
		this.mKillCounter = 0;
		this.mParentTile = _pt;

		if ( delay == 0f ) {
			AnimeStart( replaceArray );
		}
	}

	protected virtual void AnimeStart( int[] replaceArray )
	{
		// Without a replacement array, the animation loads directly and DestroyAtEnd follows the
		// autoDestroy flag. With one, ChangeAnime builds the swapped animation instead.
		if ( replaceArray == null ) {
			this._sprite.Animation = SDGraphics.LoadAnimation( this._animationIndex );
			this._sprite.DestroyAtEnd = mAutoDestroy;
			this._sprite.PlayCount = 1;		// 1 loop
			this._sprite.Play();
		}
		else {
			this.ChangeAnime( this._animationIndex, replaceArray, false, 1, null );
		}
	}

	public bool IsAnimationFinished()
	{
		return this._sprite.IsAnimationFinished();
	}

	public bool IsAnimationPlaying()
	{
		// A pending delay counts as playing even though no animation has been loaded yet.
		if ( mDelayTime > 0f ) {
			return true;
		}
		else {
			return this._sprite.IsPlaying();
		}
	}

	public void RemoveSoundTrigger( string partName )
	{
		// One dictionary serves every part, so removing the trigger of one part clears the sounds
		// for every other subscribed part too.
		mSoundTriggerDict = null;
		var sspart = this._sprite.GetPart( partName );
		if ( sspart != null ) {
			sspart.OnUserDataKey -= OnUserDataKey;
		}
	}

	/// <summary>
	/// Adding the same part twice subscribes the handler twice, so each key then plays its sound
	/// twice.
	/// </summary>
	public void AddSoundTrigger( string partName, Dictionary<string, Res.SOUND_INDEX> dict )
	{
		mSoundTriggerDict = dict;
		var sspart = this._sprite.GetPart( partName );
		if ( sspart != null ) {
			sspart.OnUserDataKey += OnUserDataKey;
		}
	}

	public void OnUserDataKey( SsPart part, SsAttrValueInterface val )
	{
		// Assumes the key is user data; a non-user-data value throws here. A null table plays
		// nothing.
		var userData = val as SsUserDataKeyValue;
		Res.SOUND_INDEX index;
		if ( mSoundTriggerDict != null && mSoundTriggerDict.TryGetValue( userData.String, out index ) == true ) {
			mGame.Sound.PlaySe(index);
		}
	}

	public bool ChangeAnime( Res.ANIMATION_INDEX index, int[] replaceArray, bool force, int playCount, SsSprite.AnimationCallback callBackFunc )
	{
		// Returns false only when no atlas is set. A missing animation clears the sprite's
		// animation and still returns true.
		if ( this.mAtlas == null ) {
			return false;
		}
		var anime = SDGraphics.LoadAnimation( index );
		if ( anime == null ) {
			this._sprite.Animation = null;
			return true;
		}
		if ( replaceArray != null ) {
			var parts = anime.PartList;
			for ( int i = 0; i < parts.Length; i++ ) {
				if ( parts[i].IsRoot ) {
					continue;
				}
				// Only non-root parts named like change_2 are swapped. The number indexes
				// replaceArray, and a negative tile type falls back to image 0.
				var spNames = parts[i].Name.Split('_');
				if ( spNames.Length != 2 ) {
					continue;
				}
				if ( spNames[0] != "change" ) {
					continue;
				}
				
				var tileType = replaceArray[int.Parse( spNames[1] )];
				if ( tileType < 0 ) tileType = 0;
				
				Vector2 replaceOffset = mAtlas.GetOffset( tileType ); 
				Vector2 size = mAtlas.GetSize( tileType );
				float x0 = replaceOffset.x;
				float y0 = replaceOffset.y;
				float x1 = replaceOffset.x + size.x;
				float y1 = replaceOffset.y + size.y;
				
				// UV corners run top-left, top-right, bottom-right, bottom-left over the tile
				// image's atlas offset and size.
				parts[i].UVs = new Vector2[4] {
					new Vector2(x0,y1),
					new Vector2(x1,y1),
					new Vector2(x1,y0),
					new Vector2(x0,y0)
				};
				UnityEngine.Vector4 padding = mAtlas.GetPixelPadding( tileType );
				size = mAtlas.GetPixelSize( tileType );
				Vector2 originSS = new Vector2( (float)parts[i].OriginX, (float)parts[i].OriginY );
				// SSDTのサイズがドット指定ならoriginを画像の中央に移動し、余白分を加算して位置を補正する
				int wStep = parts[i].PicArea.Right  - parts[i].PicArea.Left;
				int hStep = parts[i].PicArea.Bottom - parts[i].PicArea.Top;
				if ( wStep == 1 && hStep == 1 ) {
					originSS.x = size.x / 2f;
					originSS.y = size.y / 2f;
				}
				// Example: pixel size 64x48, padding (4,2,4,6) and a 1x1 area give origin (32,24),
				// then (28,22), with size (56,40). That yields x from -28 to 28 and y from -18 to
				// 22.
				originSS.x -= padding.x;
				originSS.y -= padding.y;
				size.x -= padding.x + padding.z;
				size.y -= padding.y + padding.w;
				x0 = -originSS.x;
				y0 = -(size.y - originSS.y);
				x1 = size.x - originSS.x;
				y1 = originSS.y;
				float z = 0f;
				parts[i].OrgVertices = new Vector3[4] {
					new Vector3(x0,y1,z),
					new Vector3(x1,y1,z),
					new Vector3(x1,y0,z),
					new Vector3(x0,y0,z)
				};
			}
		}

		// The previous animation is cleaned up before the new one is assigned and played.
		// PlayCount and DestroyAtEnd are applied after Play.
		this.CleanupAnimation();
		this._sprite.Animation = anime;
		this._sprite.Play();
		this._sprite.PlayCount = playCount;
		this._sprite.DestroyAtEnd = this.mAutoDestroy;
		return true;
	}
}
