/*
 * Plays a one-shot sprite animation, optionally after a delay and with parts whose names have the
 * form "change_N" redrawn from atlas images. Init or InitSyncParent stores the settings, and the
 * animation starts either right away or once Update has counted the delay down. AnimeStart either
 * loads the animation as it is or hands it to ChangeAnime, which rewrites UVs and vertices before
 * the sprite is given the animation. Each frame, Update also runs the single-shot user-data
 * trigger armed by AddUserDataTrigger. When a parent tile is set, Update destroys this object once
 * the tile is disabled or points to another effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class OneShotAnime_UDK : ScSpriteObject
{
	/// <summary>
	/// Copied to the sprite's DestroyAtEnd whenever an animation starts.
	/// </summary>
	protected bool mAutoDestroy;
	/// <summary>
	/// Seconds left before the animation starts; a value above zero also makes IsAnimationPlaying
	/// report true.
	/// </summary>
	private float mDelayTime;

	/// <summary>
	/// Kept so a delayed start can pass the same replacement table to AnimeStart.
	/// </summary>
	private int[] mReplaceImageArray;

	/// <summary>
	/// Source of the UVs and sizes for replaced parts; while it is null, ChangeAnime does nothing
	/// and returns false.
	/// </summary>
	private JALTAROImage mAtlas;

	private string		mUserDataTriggerPartName;
	private Dictionary<string, string> mUserDataTriggerDict;
	/// <summary>
	/// True once the callback has fired or no valid part was found; while it is true,
	/// CheckUserDataKey does nothing.
	/// </summary>
	private bool		mUserDataTriggerFinished;

	public int mKillCounter = 0;				// delete時にあえて２回まわすため。うーん。

	/// <summary>
	/// Set only by InitSyncParent; while it is null, Update skips the ownership checks.
	/// </summary>
	PuzzleTile			mParentTile = null;

  public delegate void KeyframeCallback(SsPart part, SsAttrValueInterface value);
  /// <summary>
  /// AddUserDataTrigger assigns this with "=", so any earlier subscribers are replaced rather than
  /// joined.
  /// </summary>
  public event KeyframeCallback OnUserDataKey;
	
	protected void Awake()
	{
		base.Awake();
	}
	
	// Update is called once per frame
	protected void Update() 
	{
		// The countdown runs only while the delay is positive, so a negative delay given to Init
		// starts nothing here or in Init.
		if (mDelayTime > 0.0f) {
			mDelayTime -= Time.deltaTime;
			if (mDelayTime <= 0.0f) {
				AnimeStart( mReplaceImageArray );
			}			
		}
		
    CheckUserDataKey(SsKeyAttr.User);

		if (mParentTile != null) 
		{
			// The tile is expected to hold this instance as its current effect; once it refers to
			// anything else, this object removes itself.
			if (!object.ReferenceEquals(this, mParentTile.mEffect)) {
 				JALTAROLog.E ("OUT " + this.name );
				Destroy (this.gameObject);
			}
			if (!mParentTile.enabled) {
 				JALTAROLog.E ("OUT DISABLE");
				Destroy (this.gameObject);
			}
		}
	}

	// Image 置換無し版
	public void Init( Res.ANIMATION_INDEX index, Vector3 pos, Vector3 scale, float rotateDeg, float delay, bool autoDestroy)
	{
		Init (index, null, null, pos, scale, rotateDeg, delay, autoDestroy);
	}
	
	
	// Image文字列置換の入った初期化
	public void Init(Res.ANIMATION_INDEX index, int[] replaceArray, JALTAROImage atlas, Vector3 pos, Vector3 scale, float rotateDeg, float delay, bool autoDestroy)
	{
		_animationIndex = index;
		mAutoDestroy = autoDestroy;
		mDelayTime = delay;
		mReplaceImageArray = replaceArray;
		mAtlas = atlas;
		
		_sprite.Position = pos;
		_sprite.Scale = scale;
		_sprite.Rotation	 = new Vector3(0, 0, rotateDeg);
		
		mKillCounter = 0;
		
		// A non-zero delay leaves the start to Update.
		if(delay == 0.0f)
		{
			AnimeStart(replaceArray);
		}
	}
	
	
	// Image文字列置換の入った初期化
	public void InitSyncParent (Res.ANIMATION_INDEX index, int[] replaceArray, JALTAROImage atlas, Vector3 pos, Vector3 scale, float rotateDeg, float delay, bool autoDestroy, PuzzleTile _pt )
	{
		_animationIndex = index;
		mAutoDestroy = autoDestroy;
		mDelayTime = delay;
		mReplaceImageArray = replaceArray;
		mAtlas = atlas;
		
		_sprite.Position = pos;
		_sprite.Scale = scale;
		_sprite.Rotation	 = new Vector3(0, 0, rotateDeg);
		
		mKillCounter = 0;
		// Unlike Init, this binds the effect to a tile, which Update then watches every frame.
		mParentTile = _pt;
		
		if(delay == 0.0f)
		{
			AnimeStart(replaceArray);
		}
	}

	
	protected virtual void AnimeStart(int[] replaceArray)
	{
		if (replaceArray == null)
		{
			// A plain start plays the animation once with no part replacement and needs no atlas.
			_sprite.Animation = SDGraphics.LoadAnimation(_animationIndex);
			_sprite.DestroyAtEnd = mAutoDestroy;
			_sprite.PlayCount = 1;
			_sprite.Play();
		}
		else 
		{
			// This path plays nothing if no atlas was given, because ChangeAnime returns early.
			ChangeAnime (_animationIndex, replaceArray, false, 1, null );				// forceフラグは必要です。初期値と置き換えがちがうので、
		}
	}

  public bool IsAnimationFinished()
	{
	  return _sprite.IsAnimationFinished();
	}
	
  public bool IsAnimationPlaying()
	{
		if (mDelayTime > 0.0f)		return true;			// 属性の遅れを表示ＯＮにしているときに、親側がアニメーション最終をみてしまうと、まだ始まっていないのに関数がtrueになってしまう。

	  return _sprite.IsPlaying();
	}
	
	public bool ChangeAnime(Res.ANIMATION_INDEX index, int[] replaceArray, bool force, int playCount, SsSprite.AnimationCallback callBackFunc)
	{
		if (mAtlas == null) {
			return false;
		}

		// The loaded animation's part list is modified in place below, before the sprite receives
		// it.
		SsAnimation tmpanime = SDGraphics.LoadAnimation(index);
		
		if (tmpanime == null) {
			// A missing animation clears the sprite and still counts as success.
			_sprite.Animation = null;
			return true;
		}

		if (replaceArray != null) 
		{
			SsPartRes[] ppp = tmpanime.PartList;

			for (int i = 0; i < ppp.Length; i++) 
			{
				if (ppp[i].IsRoot) {
					continue;
				}
				
				// Only names that split into exactly "change" and a number are replaced; for
				// "change_2", the image comes from replaceArray[2], and a negative entry falls
				// back to image 0.
				string[] sss = ppp[i].Name.Split('_');
				if (sss.Length != 2) {
					continue;
				}

				if ("change" != sss[0]) {
					continue;
				}

				int replaceImageIndex = replaceArray[int.Parse(sss[1])];
				if (replaceImageIndex < 0) {
					replaceImageIndex = 0;
				}
				// UV座標の置き換え
				Vector2 offset = mAtlas.GetOffset(replaceImageIndex);	
				Vector2 picsize  = mAtlas.GetSize(replaceImageIndex);
				float x1 = offset.x;
				float y1 = offset.y;
				float x2 = offset.x + picsize.x;
				float y2 = offset.y + picsize.y;

				// The quad's UVs span the atlas rectangle: corners (x1,y2), (x2,y2), (x2,y1),
				// (x1,y1).
				ppp[i].UVs = new Vector2[] { new Vector2(x1, y2), new Vector2(x2, y2), new Vector2(x2, y1), new Vector2(x1, y1) };

				// 座標情報を取得、アトラスに入れた余白情報を削除した座標にする。
				Vector4 pixelPadded	 = mAtlas.GetPixelPadding(replaceImageIndex);		// アトラスに入っている余白情報をとれる。
				picsize = mAtlas.GetPixelSize(replaceImageIndex);
				offset = new Vector2(ppp[i].OriginX, ppp[i].OriginY);

				int w = ppp[i].PicArea.Right - ppp[i].PicArea.Left;
				int h = ppp[i].PicArea.Bottom - ppp[i].PicArea.Top;

				// A 1x1 source area is a point pivot, so the pivot moves to the image centre; e.g.
				// a 64x32 image gets origin (32, 16) before padding is subtracted.
				if( w==1 && h==1 )	// 点の場合  これパターンが３種類ある
				{
					offset.x = picsize.x / 2; 
					offset.y = picsize.y / 2; 
				}

				// Example: a 64x32 image with padding (4,2,4,2) and origin (10,8) gives offset
				// (6,6) and size (56,28), so the vertices span x -6..50 and y -22..6.
				offset.x = offset.x - pixelPadded.x;
				offset.y = offset.y - pixelPadded.y;
				picsize.x = picsize.x - (pixelPadded.x + pixelPadded.z);
				picsize.y = picsize.y - (pixelPadded.y + pixelPadded.w);

				x1 = -offset.x;
				y1 = -(picsize.y - offset.y);
				x2 = (picsize.x - offset.x);
				y2 = (offset.y);
				float z = 0;

				ppp[i].OrgVertices = new Vector3[] { new Vector3(x1, y2, z), new Vector3(x2, y2, z), new Vector3(x2, y1, z), new Vector3(x1, y1, z) };
			}
		}
		
		// 置き換えは先にやらないと結果がでない
		CleanupAnimation();
		_sprite.Animation = tmpanime;
		
		// アニメーションの再生開始
		_sprite.Play();
		// Play count and auto-destroy are applied after Play in this class.
		_sprite.PlayCount = playCount;
		_sprite.DestroyAtEnd = mAutoDestroy;

		return	true;	
	}
	


  // ■ ユーザーデータ

  public bool AddUserDataTrigger(string partName, Dictionary<string, string> dict, KeyframeCallback OnUserDataKeyCallback)
  {
    // The part is looked up on the sprite's current animation, so the trigger has to be added
    // after the animation has been assigned.
    SsPart part = _sprite.GetPart(partName);
    if (part != null)
    {
      mUserDataTriggerPartName = partName;
      mUserDataTriggerDict     = dict;
      OnUserDataKey            = OnUserDataKeyCallback;
      mUserDataTriggerFinished = false;
      return	true;
    }
    else
    {
      // A failed lookup disarms the trigger entirely and drops any earlier callback.
      mUserDataTriggerPartName = null;
      mUserDataTriggerDict     = null;
      OnUserDataKey            = null;
      mUserDataTriggerFinished = true;
      return	false;
    }
  }


  private void CheckUserDataKey(SsKeyAttr attr)
  {
    if (mUserDataTriggerFinished)         return;
		if (_sprite == null)									return;
		if (_sprite._animation == null)				return;
    if (mUserDataTriggerDict == null)     return;

    SsSprite ss = _sprite;
    	
	  // 再生対象のプロパティを取得して、キーフレームがなければ帰る
	  SsPart part = _sprite.GetPart(mUserDataTriggerPartName);
	  if (part == null) return;
	  SsPartRes res = part._res;
	  if (res == null) return;
	  SsAttrValue[] prop = res.GetAttrValues(attr);
	  if (prop.Length == 0) return;
	
	  // 現在フレームから再生方向のキーフレーム
	  if ((int)ss._animeFrame == (int)ss._prevFrame) return;
	  int endFrame  = (int)ss._animeFrame;
	  int frame = (int)ss._prevFrame;
	
	  // The scan walks frame by frame from the previous frame toward the current one, for at most
	  // one full play length, so keys that were skipped over are not missed.
	  for (int idx=0; idx < ss._playFrameLength; ++idx)
	  {
		  // 実際のフレーム値
		  frame = ss._StepFrameFromPrev(frame);
			
	    SsAttrValue value;
	    // A frame past the end of the value array uses the first entry.
	    if ( frame < prop.Length)		value = prop[frame];
	    else														value = prop[0];
	    
		  if (!value.HasValue)
		  {
		    SsKeyFrameInterface key = res.GetKey(attr, value.RefKeyIndex);
		    // Because the finished flag is still false at this point, a key at or before the
		    // stepped frame fires; after that, the flag stops every later call.
		    if (key.Time == frame
					|| (!mUserDataTriggerFinished && key.Time < frame))			
				{
					switch (attr)
					{
					  case SsKeyAttr.User:
				      {
				        SsUserDataKeyFrame sTmp = (SsUserDataKeyFrame)key;
				        OnUserDataKey(part, sTmp.Value);            //  Keyfremeでやる
				      }
				      break;
				    default:
				      Debug.LogWarning("Not implemented event: " + attr);
				      break;
					}
          mUserDataTriggerFinished = true;
			  }
      }
		  // 再生範囲外ならループを終了する
		  if (frame == endFrame) break;
	  }
  }
}
