/*
 * Pools fifteen explosion effects per tile kind so they can be reused instead of created and
 * destroyed. The OP_OneShotAnime_ER constructor instantiates every effect up front, links it back
 * to the pool, initialises it with the explosion animation and the kind's crush images, and
 * deactivates it. GetObject activates a free effect found by scanning the array as a ring, and
 * ReturnObject deactivates it again. An effect with autoDestroy calls ReturnObject on itself once
 * its animation finishes. Reset places a handed-out effect and replays it from frame 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OP_OneShotAnime_ER
{
	public const int SIZE = 15;

	/// <summary>
	/// Number of effects currently handed out. GetObject returns null straight away once it reaches
	/// SIZE.
	/// </summary>
	public int counter;

	/// <summary>
	/// Where the next search starts. It is left on the last effect handed out.
	/// </summary>
	protected int ringidx;

	Def.TILE_KIND kind;

	OneShotAnime_ER[] objectArray = new OneShotAnime_ER[SIZE];

    public OP_OneShotAnime_ER(PuzzleManager _manager, JALTAROImage _atlas, Def.TILE_KIND _kind )
    {
		kind = _kind;
		
		for( int i=0; i<SIZE; ++i )
		{
			GameObject go;

			go = (GameObject)GameObject.Instantiate( SDGraphics.GetOriginalPrefabGOs( Res.PREFAB.ONESHOTANIME_ER ) );
			// Every effect goes under the manager's root with the same name.
			Util.SetGameObject(go, "Effect_0", _manager.mRoot );
			
			OneShotAnime_ER scr = go.GetComponent<OneShotAnime_ER>();
			// The back-reference is set before Init so a finished effect can return itself through
			// it.
			scr.pool = this;

			JALTAROImage atlas = _atlas;

			// Each effect starts at a distant position with autoDestroy true, so it hands itself
			// back to this pool when finished.
			scr.Init( Res.ANIMATION_INDEX.EFFECT_EXPLOSION_R, Def.CRUSH_IMAGE_TBL[(int)kind], atlas, new Vector3( 100000f, 100000f, -2f), Vector3.one, 0f, true);
			
			go.SetActive( false );
			objectArray[i] = scr;
		}
    }

	
	public void ClearObject()
	{
		
	}
	
	public OneShotAnime_ER GetObject()
	{
		if( counter >= objectArray.Length )
			return null;

		// With effects 0 and 1 active and ringidx 0, the scan moves to 2 and hands out effect 2.
		// If the scan wraps back to its start, every effect is active and null is returned.
		int startIdx = ringidx;
		while( objectArray[ringidx].gameObject.activeInHierarchy == true )
		{
			++ringidx;
			if( ringidx >= objectArray.Length )
				ringidx = 0;
			if( startIdx == ringidx )
			{
				return null;
			}
		}

		counter++;

		var effect = objectArray[ringidx];
		
		effect.gameObject.SetActive(true);
		return effect;
	}

	public bool ReturnObject( OneShotAnime_ER _scr )
	{
		// Returning the same effect twice lowers counter twice, and a negative count is only
		// logged.
		_scr.gameObject.SetActive(false);

		counter--;
		if( counter < 0 ){
			JALTAROLog.E( "OP_OneShotAnime_ER Size ERROR!!!!!!!" );
		}
		
		return true;
	}
}

public class OneShotAnime_ER : ScSpriteObject
{
	public OP_OneShotAnime_ER pool;
	
	public float mKillTime = 3.0f;
	bool	mAutoDestroy;

	GameMain mGame;

	// 使い回しで別イメージに変更される可能性がある
	JALTAROImage mAtlas;

	Dictionary<string, Res.SOUND_INDEX> mSoundTriggerDict;

	protected override void Awake()
	{
		mGame = GameMain.Instance;

		base.Awake();
	}
	
	protected void Update()
	{	
		// Instead of being destroyed, an auto-destroy effect hands itself back once the animation
		// finishes. ReturnObject deactivates it, which stops further Update calls.
		if( mAutoDestroy == true)
		{
			mKillTime -= Time.deltaTime;
			if( IsAnimationFinished() == true )
			{
				pool.ReturnObject( this );
			}
		}
	}

	public void Init( Res.ANIMATION_INDEX index, Vector3 pos, Vector3 scale, float rotateDeg, bool autoDestroy )
	{
		Init( index, null, null, pos, scale, rotateDeg, autoDestroy );
	}

	public void Init( Res.ANIMATION_INDEX index, int[] replaceArray, JALTAROImage atlas, Vector3 pos, Vector3 scale, float rotateDeg, bool autoDestroy )
	{
		this._animationIndex = index;
		this.mAutoDestroy = autoDestroy;
		this.mAtlas = atlas;
		
		this._sprite.Position = pos;
		this._sprite.Scale = scale;
		this._sprite.Rotation = new Vector3(0, 0, rotateDeg );
		this.mKillTime = 3.0f;
		
		AnimeStart( replaceArray );
	}
	
	public void Reset( Vector3 pos, Vector3 scale, float rotateDeg)
	{
		this._sprite.Position = pos;
		this._sprite.Scale = scale;
		this._sprite.Rotation = new Vector3(0, 0, rotateDeg );
		this.gameObject.SetActive( true );
		this.mKillTime = 3.0f;
		
		// Rewinds to the first frame and replays the already assigned animation without loading it
		// again.
		this._sprite.AnimFrame = 0;
		this._sprite.Play();
	}
	
	private void AnimeStart( int[] replaceArray )
	{
		if ( replaceArray == null ) {
			this._sprite.Animation = SDGraphics.LoadAnimation( this._animationIndex );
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
	
	/// <summary>
	/// As in OneShotAnime, one dictionary serves every subscribed part, so removing any part's
	/// trigger silences all of them.
	/// </summary>
	public void RemoveSoundTrigger( string partName )
	{
		mSoundTriggerDict = null;
		var sspart = this._sprite.GetPart( partName );
		if ( sspart != null ) {
			sspart.OnUserDataKey -= OnUserDataKey;
		}
	}
	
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
		var userData = val as SsUserDataKeyValue;
		Res.SOUND_INDEX index;
		if ( mSoundTriggerDict != null && mSoundTriggerDict.TryGetValue( userData.String, out index ) == true ) {
			mGame.Sound.PlaySe(index);
		}
	}
	
	public bool ChangeAnime( Res.ANIMATION_INDEX index, int[] replaceArray, bool force, int playCount, SsSprite.AnimationCallback callBackFunc )
	{
		// Any non-root part whose name splits into exactly two pieces at '_' is swapped, whatever
		// the first piece says. The origin here always comes from the part itself, with no 1x1
		// centring.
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

				// タイル置き換え時の処理
				var spNames = parts[i].Name.Split('_');
				if ( spNames.Length != 2 ) {
					continue;
				}

				var tileType = replaceArray[int.Parse( spNames[1] )];

				// 切替え対象の情報
				Vector2 replaceOffset = mAtlas.GetOffset( tileType );
				Vector2 size = mAtlas.GetSize( tileType );
				float x0 = replaceOffset.x;
				float y0 = replaceOffset.y;
				float x1 = replaceOffset.x + size.x;
				float y1 = replaceOffset.y + size.y;

				parts[i].UVs = new Vector2[4] {
					new Vector2(x0,y1),
					new Vector2(x1,y1),
					new Vector2(x1,y0),
					new Vector2(x0,y0)
				};

				UnityEngine.Vector4 padding = mAtlas.GetPixelPadding( tileType );
				size = mAtlas.GetPixelSize( tileType );
				Vector2 originSS = new Vector2( (float)parts[i].OriginX, (float)parts[i].OriginY );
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
		
		// No DestroyAtEnd is set here. The end of playback is handled by Update through the pool.
		this.CleanupAnimation();
		this._sprite.Animation = anime;
		this._sprite.Play();
		this._sprite.PlayCount = playCount;
		return true;
	}
}
