/*
 * Awake makes sure an SsSprite is on the object; ChangeAnime then loads by index, clears the old
 * animation and plays the new one, and OnDestroy clears it too. The underscore properties wrap the
 * local transform.
 */
using UnityEngine;

// Base of the objects that play a SpriteStudio animation (SsSprite) on themselves.
public class ScSpriteObject : MonoBehaviour
{
	public SsSprite _sprite;
	public Res.ANIMATION_INDEX _animationIndex;

	public Vector3 _pos { get { return transform.localPosition; } set { transform.localPosition = value; } }
	/// <summary>
	/// Vector3 is a struct, so each axis setter copies the position, changes one value and writes
	/// the whole vector back.
	/// </summary>
	public float _xpos { get { return _pos.x; } set { Vector3 t = _pos; t.x = value; _pos = t; } }
	public float _ypos { get { return _pos.y; } set { Vector3 t = _pos; t.y = value; _pos = t; } }
	public float _zpos { get { return _pos.z; } set { Vector3 t = _pos; t.z = value; _pos = t; } }
	public Vector3 _rot { get { return transform.localRotation.eulerAngles; } set { transform.localRotation = Quaternion.Euler(value); } }
	public Vector3 _scl { get { return transform.localScale; } set { transform.localScale = value; } }

	protected virtual void Awake()
	{
		_sprite = GetComponent<SsSprite>();
		if (_sprite == null)
		{
			_sprite = gameObject.AddComponent<SsSprite>();
		}
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}

	protected virtual void OnDestroy()
	{
		CleanupAnimation();
	}

	/// <summary>
	/// The index is stored and the old animation cleared even when loading fails, so a false result
	/// leaves the sprite with no animation.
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

	// Drops the current animation and its finished callback before another is set.
	public void CleanupAnimation()
	{
		if (_sprite != null)
		{
			_sprite.AnimationFinished = null;
			_sprite.Animation = null;
		}
	}
}
