/*
 * Plays sprite animations for a puzzle piece and fills in its image from an atlas. When an
 * animation is chosen by index, every non-root part whose name contains "change" gets new texture
 * coordinates and quad corners for the atlas entry at ImageIndex. Changing ImageIndex sets a flag
 * that Start reads after the frame ends, and then replays the current animation with the stored
 * play count and callback. That replay is paused when the animation is DROP_NORMAL. Enabling and
 * disabling the object turns the mesh renderer on and off.
 */
using UnityEngine;
using System.Collections;

public class PuzzleObject : ScSpriteObject
{
	public JALTAROImage Atlas;
	protected MeshFilter mMeshFilter;
	protected MeshRenderer mMeshRenderer;
	
	public Res.ANIMATION_INDEX mCurrentAnimation;
	public int mPlayCount;
	public SsSprite.AnimationCallback mAnimationFinished;
	
	private int mImageIndex = 0;
	[HideInInspector]
	private bool mImageIndexChanged = false;
	[SerializeField]
	private Vector2 mOffset = new Vector2(40, 40);

	public int ImageIndex {
		get {
			return mImageIndex;
		}
		set {
			// Assigning the index it already has leaves the flag unset, so Start does not replay
			// the animation.
			if (mImageIndex != value) {
				mImageIndex = value;
				mImageIndexChanged = true;
			}
		}
	}

	public Vector2 Offset {
		get {
			return mOffset;
		}
		set {
			mOffset = value;
		}
	}
	
	public float OffsetX {
		get {
			return mOffset.x;
		}
	}

	public float OffsetY {
		get {
			return mOffset.y;
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		mMeshFilter = GetComponent<MeshFilter>();
		mMeshRenderer = GetComponent<MeshRenderer>();
		_sprite.UpdateCollider = false;
		_sprite.PlayAtStart = false;
		mPlayCount = 0;
		mAnimationFinished = null;
		mImageIndex = 0;
	}

	public IEnumerator Start()
	{
		// The flag is checked only once the frame has finished, so an ImageIndex set during that
		// frame still triggers the replay.
		yield return new WaitForEndOfFrame();
		if (mImageIndexChanged)
		{
			ChangeAnime(mCurrentAnimation, true, true, mPlayCount, mAnimationFinished);
			if (mCurrentAnimation == Res.ANIMATION_INDEX.DROP_NORMAL)
			{
				_sprite.Pause();
			}
			mImageIndexChanged = false;
		}
	}
	
	public void OnDisable()
	{
		mMeshRenderer.enabled = false;
	}

	public void OnEnable()
	{
		mMeshRenderer.enabled = true;
	}
	
	public override bool ChangeAnime(Res.ANIMATION_INDEX index)
	{
		return ChangeAnime(index, true, true, mPlayCount, mAnimationFinished);
	}

	public virtual bool ChangeAnime(Res.ANIMATION_INDEX index, bool changeImageparts, bool force, int playCount, SsSprite.AnimationCallback callBackFunc)
	{
		// Without force, asking again for the running animation returns false and leaves playback,
		// play count and callback unchanged.
		if (!force && index == mCurrentAnimation)
		{
			return false;
		}
		// With no Atlas, nothing is stored or played, and mCurrentAnimation keeps its previous
		// value.
		if (Atlas == null)
		{
			return false;
		}
		mCurrentAnimation = index;
		mPlayCount = playCount;
		mAnimationFinished = callBackFunc;
		SsAnimation anime = SDGraphics.LoadAnimation(index);
		// A missing animation still returns true: the index, play count and callback are already
		// stored, and the sprite is left with no animation.
		if (anime == null)
		{
			_sprite.Animation = null;
			return true;
		}
		
		if (changeImageparts)
		{
			var list = anime.PartList;
			for (int j = 0; j < list.Length; j++)
			{
				if (list[j].IsRoot)
				{
					continue;
				}
				if (list[j].Name.Contains("change"))
				{
					Vector2 offset = Atlas.GetOffset(ImageIndex);
					Vector2 size = Atlas.GetSize(ImageIndex);
					
					float u = offset.x;
					float v = offset.y;
					float U = offset.x + size.x;
					float V = offset.y + size.y;
					
					// UVs use the same corner order as OrgVertices below, so V pairs with B. For
					// example, offset (0.5,0) and size (0.25,0.25) give u=0.5, U=0.75, v=0,
					// V=0.25.
					list[j].UVs = new Vector2[] { 
						new Vector2(u, V), 
						new Vector2(U, V), 
						new Vector2(U, v), 
						new Vector2(u, v)
					};
					
					Vector4 padding = Atlas.GetPixelPadding(ImageIndex);
					offset = new Vector2(OffsetX, OffsetY);
					size = Atlas.GetPixelSize(ImageIndex);
					offset.x -= padding.x;
					offset.y -= padding.y;
					size.x -= padding.x + padding.z;
					size.y -= padding.y + padding.w;
					float L = -offset.x + 0;
					// The quad is positioned relative to the pivot at Offset, shifted by the
					// left/top padding; e.g. offset (40,40), padding (2,3,0,0), pixel size (80,80)
					// gives size (78,77), L=-38, R=40, T=-40, B=37.
					float T = -(size.y - offset.y) + 0;
					float R = size.x - offset.x + 0;
					float B = offset.y + 0;
					float Z = 0;
					list[j].OrgVertices = new Vector3[] {
						new Vector3(L, B, Z),
						new Vector3(R, B, Z),
						new Vector3(R, T, Z),
						new Vector3(L, T, Z)
					};
				}
			}
		}
		
		// The old animation is cleaned up before the new one is assigned. PlayCount and the
		// callback are applied after Play starts.
		CleanupAnimation();
		_sprite.Animation = anime;
		_sprite.Play();
		_sprite.PlayCount = mPlayCount;
		_sprite.AnimationFinished = mAnimationFinished;
		return true;
	}

	protected virtual void DoUpdate()
	{
	}
	
	public void SetPosition(Vector3 a_pos)
	{
		transform.localPosition = a_pos;
	}
}
