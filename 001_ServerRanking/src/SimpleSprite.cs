/*
 * Shows one rectangle of a JALTAROImage atlas through the attached SpriteRenderer, building a
 * fresh Sprite from the atlas texture whenever the index or pivot changes. Setters for SpriteIndex
 * and Pivot only raise the Modified flag, and Update rebuilds once on the next frame, while Init
 * rebuilds at once; Color, by contrast, goes straight to the renderer. Awake must run before Init,
 * Start or any Color set, since each of these reaches the renderer that Awake caches.
 */
using UnityEngine;
using UnityEngine.Rendering;

[RequireComponent(typeof(SpriteRenderer))]
public class SimpleSprite : MonoBehaviour {
	
	/// <summary>
	/// One pixel per world unit, so a 32-pixel-wide cell builds a sprite 32 units wide.
	/// </summary>
	public const float PIXELS_PER_UNIT = 1f;
	
	public int mSpriteIndex;
	
	private Vector2 mPivotVector;
	
	public JALTAROImage mAtlas;
	
	protected SpriteRenderer mSpriteRenderer;
	
	private UIWidget.Pivot mPivot = UIWidget.Pivot.Center;
	
	private Color mColor = new Color(1f, 1f, 1f, 1f);
	
	private bool mModified;
	
	private Transform _transform;
	
	void Awake () {
		_transform = transform;
		mSpriteRenderer = GetComponent<SpriteRenderer>();
		mSpriteRenderer.shadowCastingMode = ShadowCastingMode.Off;
		mSpriteRenderer.receiveShadows = false;
	}
	
	public void Init () {
		mPivotVector = NGUIMath.GetPivotOffset(mPivot);
		UpdateSprite();
	}
	
	protected virtual void Start ()
	{
		// Pushes the stored color, white by default, onto the renderer now that Awake has cached
		// it.
		Color = mColor;
	}
	
	protected virtual void Update () {
		// Several index or pivot changes within one frame cost a single rebuild.
		if(Modified) {
			UpdateSprite();
			Modified = false;
		}
	}

	private void DebugOut() {
	}
	
	private void UpdateSprite() {
		mPivotVector = NGUIMath.GetPivotOffset(mPivot);
		
		Vector2 pixelSize = mAtlas.GetPixelSize(mSpriteIndex);
		Vector2 pixelOffset = mAtlas.GetPixelOffset(mSpriteIndex);

		// Atlas offsets count down from the top while texture rects count up from the bottom, so y
		// is flipped: with a 512-pixel-high texture, offset y 10 and height 32, the rect starts at
		// 512 - (10 + 32) = 470. The pivot offset is passed as the sprite's pivot.
		var sprite = Sprite.Create((Texture2D)mAtlas.Texture, new Rect(pixelOffset.x, mAtlas.Texture.height - (pixelOffset.y + pixelSize.y), pixelSize.x, pixelSize.y), mPivotVector, PIXELS_PER_UNIT);	
		mSpriteRenderer.sprite = sprite;
	}
#region Properties
	
	public int SpriteIndex {
		get { return mSpriteIndex; }
		set {
			mSpriteIndex = value;
			Modified = true;
		}
	}	
	
	public Color Color {
		get { return mColor; }
		set {
			mColor = value;
			mSpriteRenderer.color = mColor;
		}
	}
#endregion
	
#region Position, Rotation, Scale
	
	public UIWidget.Pivot Pivot {
		get { return mPivot; }
		set {
			mPivot = value;
			mPivotVector = NGUIMath.GetPivotOffset(mPivot);
			Modified = true;
		}
	}

	public Vector3 _pos {
		get { return _transform.localPosition; }
		set { _transform.localPosition = value; }
	}	
	
	public float _xpos {
		get { return _pos.x; }
		set {
			Vector3 pos = _pos;
			pos.x = value;
			_pos = pos;
		}
	}

	public float _ypos {
		get { return _pos.y; }
		set {
			Vector3 pos = _pos;
			pos.y = value;
			_pos = pos;
		}
	}

	public float _zpos {
		get { return _pos.z; }
		set {
			Vector3 pos = _pos;
			pos.z = value;
			_pos = pos;
		}
	}
	
	public Vector3 _rot {
		// Unity reports Euler angles in the 0 to 360 range, so an axis set to -90 reads back as
		// 270.
		get { return _transform.localRotation.eulerAngles; }
		set {
			Quaternion q = Quaternion.identity;
			q.eulerAngles = value;
			_transform.localRotation = q;
		}
	}	
	
	public float _xrot {
		get { return _rot.x; }
		set {
			Vector3 rot = _rot;
			rot.x = value;
			_rot = rot;
		}
	}
	
	public float _yrot {
		get { return _rot.y; }
		set {
			Vector3 rot = _rot;
			rot.y = value;
			_rot = rot;
		}
	}
	
	public float _zrot {
		get { return _rot.z; }
		set {
			Vector3 rot = _rot;
			rot.z = value;
			_rot = rot;
		}
	}
	
	public Vector3 _scl {
		get { return _transform.localScale; }
		set { _transform.localScale = value; }
	}

	public float _xscl {
		get { return _scl.x; }
		set {
			Vector3 scale = _scl;
			scale.x = value;
			_scl = scale;
		}
	}

	public float _yscl {
		get { return _scl.y; }
		set {
			Vector3 scale = _scl;
			scale.y = value;
			_scl = scale;
		}
	}

	public float _zscl {
		get { return _scl.z; }
		set {
			Vector3 scale = _scl;
			scale.z = value;
			_scl = scale;
		}
	}
	
#endregion
	
	public bool Modified {
		get { return mModified; }
		set { mModified = value; }
	}
}
