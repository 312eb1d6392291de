/*
 * Plays a one-shot animation on a UI sprite, with an optional start delay and with parts whose
 * names have the form "change_N" swapped for atlas images. Init stores the settings and either
 * starts the animation at once or leaves the start to Update's countdown. AnimeStart picks a plain
 * start or ChangeAnime, and ChangeAnime passes each matching part to ChangeParts to rebuild its
 * UVs and vertices. Separately, AddSoundTrigger and RemoveSoundTrigger attach OnUserDataKey to a
 * part's user-data event, so that key strings are mapped to sound effects.
 */
using UnityEngine;
using System.Collections.Generic;
/**
 * ワンショットアニメクラス
 * アニメーション再生完了とともにスプライトが破棄される
 */
public class OneShotAnime_UI : ScUISpriteObject
{
	/**
	 * コールバック関数
	 * 指定したキーフレームで呼ばれる
	 */
	public UISsSprite.AnimationCallback mAnimationFinished;
	
	/// <summary>
	/// One table is shared by every part subscribed through AddSoundTrigger; replacing or clearing
	/// it affects all of them.
	/// </summary>
	private Dictionary <string, Res.SOUND_INDEX>	mSoundTriggerDict;
	
	
	private JALTAROImage mAtlas;
	
	protected bool mAutoDestroy;
	private float mDelayTime;

	private int[] mReplaceImageArray;


	/**
	 * 初期化処理
	 */
	public override void Awake()
	{
		base.Awake();
		
		// Turning off PlayAtStart keeps the sprite still until Init or the delay countdown starts
		// it.
		_sprite.UpdateCollider = false;
		_sprite.PlayAtStart = false;
		mAnimationFinished = null;
	}
		
	// Update is called once per frame
	protected void Update() 
	{
		// Only the delay is handled here; this class has no parent-tile check and no polled
		// user-data trigger.
		if (mDelayTime > 0.0f) {
			mDelayTime -= Time.deltaTime;
			if (mDelayTime <= 0.0f) {
				AnimeStart( mReplaceImageArray );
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
		
		if(delay == 0.0f)
		{
			// Any other delay, including a negative one, leaves the start to Update, which acts
			// only while the value is positive.
			AnimeStart(replaceArray);
		}
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
	}
	
	public override void Start()
	{
	}

	
	protected virtual void AnimeStart(int[] replaceArray)
	{
		if (replaceArray == null)
		{
			_sprite.Animation = SDGraphics.LoadAnimation(_animationIndex);
			_sprite.DestroyAtEnd = mAutoDestroy;
			_sprite.PlayCount = 1;
			_sprite.Play();
		}
		else 
		{
			// Nothing plays if the atlas is null, since ChangeAnime then returns false before
			// loading the animation.
			ChangeAnime (_animationIndex, replaceArray, false, 1, null );				// forceフラグは必要です。初期値と置き換えがちがうので、
		}
	}

  public bool IsAnimationFinished()
	{
	  return _sprite.IsAnimationFinished();
	}
	
  public bool IsAnimationPlaying()
	{
		// A pending delay counts as playing, so callers waiting for the end do not see a finish
		// before the start.
		if (mDelayTime > 0.0f)		return true;			// 属性の遅れを表示ＯＮにしているときに、親側がアニメーション最終をみてしまうと、まだ始まっていないのに関数がtrueになってしまう。

	  return _sprite.IsPlaying();
	}
	
  public void RemoveSoundTrigger(string partName)
  {
    mSoundTriggerDict  = null;
    UISsPart part      = _sprite.GetPart(partName);
    // Unsubscribing goes through the part on the current animation, so it has to run before the
    // animation is changed.
    if (part != null)  part.OnUserDataKey -= OnUserDataKey;
  }
	
  public void AddSoundTrigger(string partName, Dictionary<string, Res.SOUND_INDEX> dict)
  {
      mSoundTriggerDict = dict;

      UISsPart part = _sprite.GetPart(partName);
      if (part != null)
      {
        // Each call adds one more subscription; two calls on the same part play the sound twice
        // per key until RemoveSoundTrigger is called.
        part.OnUserDataKey += OnUserDataKey;
      }

  }

  /// <summary>
  /// The keyframe's string picks the sound; strings not in the table are ignored, and so is every
  /// key while no table is set.
  /// </summary>
  public void OnUserDataKey(UISsPart part, SsAttrValueInterface val)	
  {
    SsUserDataKeyValue sVal = val as SsUserDataKeyValue;
    Res.SOUND_INDEX    seIndex;
    if (mSoundTriggerDict != null && mSoundTriggerDict.TryGetValue(sVal.String, out seIndex))
    {
      SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe (seIndex, -1);
    }
  }

	public bool ChangeAnime(Res.ANIMATION_INDEX index, int[] replaceArray, bool force, int playCount, UISsSprite.AnimationCallback callBackFunc)
	{
		if (mAtlas == null) {
			return false;
		}

		SsAnimation tmpanime = SDGraphics.LoadAnimation(index);
		
		// A missing animation clears the sprite and still returns true.
		if (tmpanime == null) {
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
				
				string[] sss = ppp[i].Name.Split('_');
				if (sss.Length != 2) {
					continue;
				}
				
				if ("change" != sss[0]) {
					continue;
				}
				
				// For a part named "change_1", the image comes from replaceArray[1]; negative
				// entries map to image 0.
				int replaceImageIndex = replaceArray[int.Parse(sss[1])];
				if (replaceImageIndex < 0) {
					replaceImageIndex = 0;
				}
				
				ChangeParts( ref ppp[i], replaceImageIndex );
			}
		}
		
		// 置き換えは先にやらないと結果がでない
		CleanupAnimation();
		_sprite.Animation = tmpanime;
		
		// アニメーションの再生開始
		_sprite.PlayCount = playCount;
		// In this class, PlayCount is set before Play, and DestroyAtEnd after it.
		_sprite.Play();

		_sprite.DestroyAtEnd = mAutoDestroy;
		
		return	true;	
	}

	/// <summary>
	/// Works on the part in place, so the animation's own part list is changed.
	/// </summary>
	private void	ChangeParts(ref SsPartRes part, int imageIndex)
	{
		// UV座標の置き換え
		Vector2 offset = mAtlas.GetOffset(imageIndex);	
		Vector2 picsize  = mAtlas.GetSize(imageIndex);
		float x1 = offset.x;
		float y1 = offset.y;
		float x2 = offset.x + picsize.x;
		float y2 = offset.y + picsize.y;
		part.UVs = new Vector2[] { new Vector2(x1, y2), new Vector2(x2, y2), new Vector2(x2, y1), new Vector2(x1, y1) };
		
		// 座標情報を取得、アトラスに入れた余白情報を削除した座標にする。
		Vector4 pixelPadded	 = mAtlas.GetPixelPadding(imageIndex);		// アトラスに入っている余白情報をとれる。
		picsize = mAtlas.GetPixelSize(imageIndex);
		offset = new Vector2(part.OriginX, part.OriginY);
		
		int w = part.PicArea.Right - part.PicArea.Left;
		int h = part.PicArea.Bottom - part.PicArea.Top;
		
		// Example: for a 1x1 source area on a 40x40 image, the origin becomes (20,20); with
		// padding (2,2,2,2), the offset becomes (18,18) and the size (36,36), so the quad spans
		// -18..18 on both axes.
		if( w==1 && h==1 )	// 点の場合  これパターンが３種類ある
		{
			offset.x = picsize.x / 2; 
			offset.y = picsize.y / 2; 
		}
		
		offset.x = offset.x - pixelPadded.x;
		offset.y = offset.y - pixelPadded.y;
		picsize.x = picsize.x - (pixelPadded.x + pixelPadded.z);
		picsize.y = picsize.y - (pixelPadded.y + pixelPadded.w);
		
		x1 = -offset.x;
		y1 = -(picsize.y - offset.y);
		x2 = (picsize.x - offset.x);
		y2 = (offset.y);
		float z = 0;
		part.OrgVertices = new Vector3[] { new Vector3(x1, y2, z), new Vector3(x2, y2, z), new Vector3(x2, y1, z), new Vector3(x1, y1, z) };
	}

	
}
