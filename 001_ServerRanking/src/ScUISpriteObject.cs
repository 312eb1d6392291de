/*
 * Awake finds or adds a UISsSprite; ChangeAnime loads by index, clears the previous animation and
 * its finished callback, then plays, and OnDestroy clears it as well.
 */
using UnityEngine;

// Base of the UI objects that play a SpriteStudio animation (UISsSprite) on themselves.
public class ScUISpriteObject : MonoBehaviour
{
	public UISsSprite _sprite;
	public Res.ANIMATION_INDEX _animationIndex;

	public virtual void Awake()
	{
		_sprite = GetComponent<UISsSprite>();
		if (_sprite == null)
		{
			_sprite = gameObject.AddComponent<UISsSprite>();
		}
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void OnDestroy()
	{
		CleanupAnimation();
	}

	/// <summary>
	/// On a failed load the index is still recorded and the sprite is left with no animation.
	/// </summary>
	public virtual bool ChangeAnime(Res.ANIMATION_INDEX index)
	{
		_animationIndex = index;
		SsAnimation anime = SDGraphics.LoadAnimation(index);
		CleanupAnimation();
		if (anime == null)
		{
			return false;
		}
		_sprite.Animation = anime;
		_sprite.Play();
		return true;
	}

	public void CleanupAnimation()
	{
		if (_sprite != null)
		{
			_sprite.AnimationFinished = null;
			_sprite.Animation = null;
		}
	}
}
