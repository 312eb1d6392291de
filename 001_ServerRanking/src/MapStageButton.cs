/*
 * Draws a map stage button as a sprite animation whose named parts are swapped to atlas images for
 * the frame, the stage number digits, the stars and an accessory. Init resets every entry of
 * changeImageDict and fills it from mode, stage number, star count and accessory kind. ChangeAnime
 * then rewrites the UVs and vertices of each matching part. ContainsPoint moves the state to ON on
 * a hit. Update stretches the scale while the finger is held, records on release whether the
 * release point is still inside, then shrinks back in OFF and calls the pushed callback unless the
 * button is locked. ChangeMode re-runs Init with the stored values.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapStageButton : ScSpriteObject
{
	public enum BUTTON_MODE
	{
		LOCK,
		UNLOCK,
		CURRENT,
	}

	public enum ACCESSORY_KIND
	{
		NONE,
		CHARACTER,
		CHARACTER_OPEN,
		WOODSTOCK,
		WOODSTOCK_OPEN,
		CLUE,
		CLUE_OPEN,
	}

	public enum STATE	
	{
		STAY,
		ON,
		OFF,
	}

	/// <summary>
	/// These parts are excluded from hit testing through HitIgnoreParts, set in Start.
	/// </summary>
	static readonly HashSet<string> ignorePartsName = new HashSet<string>
	{
		"change010",
		"change011",
	};
	/// <summary>
	/// Maps part names to atlas indices as strings. Init overwrites every key before filling it, so
	/// the initial values here do not survive an Init call.
	/// </summary>
	Dictionary<string, string>	changeImageDict = new Dictionary<string, string>
	{
		{"change000","33"},
		{"change001","0" },
		{"change002","0" },
		{"change003","0" },
		{"change004","0" },
		{"change005","0" },
		{"change006","0" },
		{"change007","0" },
		{"change008","0" },
		{"change009","0" },
		{"change010","0" },
		{"change011","0" },
		{"change012","0" },
		{"change013","0" },
		{"change014","0" },
		{"change015","0" },
	};

	/// <summary>
	/// The element at index i is the atlas entry for digit i.
	/// </summary>
	static readonly string[] numberImageName = 
	{
		"47",
		"38",
		"39",
		"40",
		"41",
		"42",
		"43",
		"44",
		"45",
		"46",
	};

	GameMain mGame;
	Camera mCamera;

	public JALTAROImage mAtlas;

	BUTTON_MODE  mMode;
	ACCESSORY_KIND mAccesoryKind;
	int           mStageNo;
	byte		  mStarNum;	

	/// <summary>
	/// Update skips the scale animation on a frame where IsChanged reports true, and advances
	/// mState at the end of every frame.
	/// </summary>
	private StatusManager<STATE>	mState = new StatusManager<STATE>(STATE.STAY);

	private float mBaseScale;
	private float mSizeAngle;
	
	private bool mCallCallback = false;

	// ボタンが押された時に呼ばれるコールバック
	public delegate void OnPushed(GameObject go);
	private OnPushed mCallback = null;

	public MapStageButton.ACCESSORY_KIND AccesoryKind
	{
		get
		{
			return this.mAccesoryKind;
		}
	}
	
	protected override void Start()
	{
		mGame   = SingletonMonoBehaviour<GameMain>.Instance;
		// Start requires a GameObject named "Camera" with a Camera component, which is used to map
		// touch positions to world space.
		mCamera = GameObject.Find("Camera").GetComponent<Camera>();

		_sprite.DoUpdateBoundingBox2 = true;
		_sprite.HitIgnoreParts =ignorePartsName;
	}
	
	protected override void Update()
	{
		switch (mState.GetStatus())
		{
		case STATE.STAY:
			mSizeAngle = 0f;
			break;
		case STATE.ON:
			if (mState.IsChanged() == false)
			{
				// The angle rises 480 degrees per second and is clamped at 90, reached after about
				// 0.19 seconds. At 90 degrees the scale is 1.2 times base in x and 0.8 times base
				// in y.
				mSizeAngle += (Time.deltaTime * 480f);
				if (mSizeAngle > 90f)
				{
					mSizeAngle = 90f;
				}

				float ofsx = 1f + (Mathf.Sin(mSizeAngle * Mathf.Deg2Rad) * 0.2f);
				float ofsy = 1f - (Mathf.Sin(mSizeAngle * Mathf.Deg2Rad) * 0.2f);
				ofsx *= mBaseScale;
				ofsy *= mBaseScale;
				_sprite.transform.localScale = new Vector3(ofsx, ofsy, 1f);

				// 指が離されていたら、OFF
				if (mGame.mTouchCnd == false)
				{
					// ワールド座標を取得
					Vector3 p = new Vector3(mGame.mTouchPos.x, mGame.mTouchPos.y, 0f);
					
					// 新しいボタンの処理
					mCallCallback = _sprite.ContainsPoint2(mCamera.ScreenToWorldPoint(p), true);
					mState.Change(STATE.OFF);
				}
			}
			break;
		case STATE.OFF:
			if (mState.IsChanged() == false)
			{
				// The angle falls 640 degrees per second, so returning from 90 to 0 takes about
				// 0.14 seconds.
				mSizeAngle -= Time.deltaTime * 640f;
				if (mSizeAngle < 0f)
				{
					mSizeAngle = 0f;
					mState.Change(STATE.STAY);
					// The callback fires only once the angle reaches 0, the release was inside the
					// button and the mode is not LOCK.
					if (mCallback != null && mCallCallback == true)
					{
						if (mMode != BUTTON_MODE.LOCK)
						{
							mCallback(this.gameObject);
						}
					}
				}

				float ofsx = 1f + (Mathf.Sin(mSizeAngle * Mathf.Deg2Rad) * 0.2f);
				float ofsy = 1f - (Mathf.Sin(mSizeAngle * Mathf.Deg2Rad) * 0.2f);
				ofsx *= mBaseScale;
				ofsy *= mBaseScale;
				_sprite.transform.localScale = new Vector3(ofsx, ofsy, 1f);
			}
			break;
		}
		
		// ステータス更新
		mState.Update();
	}

	/// <summary>
	/// モードを変更する
	/// </summary>
	/// <param name="mode"></param>
	public void ChangeMode(BUTTON_MODE mode)
	{
		// モード変更は、自分自身に対しxxで再初期化やね。
		Init(transform.localPosition, mBaseScale, mStageNo, mStarNum, mode, mAccesoryKind, mAtlas);
	}
	public void ChangeMode(BUTTON_MODE mode, ACCESSORY_KIND kind)
	{
		// モード変更は、自分自身に対しxxで再初期化やね。
		Init(transform.localPosition, mBaseScale, mStageNo, mStarNum, mode, kind, mAtlas);
	}

	/// <summary>
	/// Stores all parameters so that ChangeMode can rebuild the button. It then fills
	/// changeImageDict and rebuilds the animation.
	/// </summary>
	public void Init(Vector3 pos, float scale, int stageNo, byte starNum, BUTTON_MODE mode, ACCESSORY_KIND kind, JALTAROImage atlas)
	{
		mMode     = mode;
		mAccesoryKind = kind;
		mAtlas    = atlas;
		mBaseScale= scale;
		mStarNum  = starNum;
		mStageNo  = stageNo;

		changeImageDict["change000"] = "0";
		changeImageDict["change001"] = "0";
		changeImageDict["change002"] = "0";
		changeImageDict["change003"] = "0";
		changeImageDict["change004"] = "0";
		changeImageDict["change005"] = "0";
		changeImageDict["change006"] = "0";
		changeImageDict["change007"] = "0";
		changeImageDict["change008"] = "0";
		changeImageDict["change009"] = "0";
		changeImageDict["change010"] = "0";
		changeImageDict["change011"] = "0";
		changeImageDict["change012"] = "0";
		changeImageDict["change013"] = "0";
		changeImageDict["change014"] = "0";
		changeImageDict["change015"] = "0";

		if (mode == BUTTON_MODE.LOCK)
		{
			changeImageDict["change000"] = "35";
		}
		else if (mode == BUTTON_MODE.UNLOCK)
		{
			changeImageDict["change000"] = "33";
		}
		else if (mode == BUTTON_MODE.CURRENT)
		{
			changeImageDict["change000"] = "34";
		}

		// Each digit count uses its own parts. For 472, change004 gets digit 2, change005 gets 7
		// and change006 gets 4. A stage number of 10000 or more sets no digit parts.
		if (stageNo < 10) 
		{
			changeImageDict["change001"] = numberImageName[stageNo];
		}
		else if (stageNo < 100)
		{
			changeImageDict["change003"] = numberImageName[stageNo % 10];
			changeImageDict["change002"] = numberImageName[stageNo / 10];
		}
		else if (stageNo < 1000)
		{
			int no = stageNo;
			changeImageDict["change004"] = numberImageName[no % 10];
			no = no / 10;
			changeImageDict["change005"] = numberImageName[no % 10];
			changeImageDict["change006"] = numberImageName[no / 10];
		}
		else if (stageNo < 10000)
		{
			int no = stageNo;
			changeImageDict["change012"] = numberImageName[no % 10];
			no = no / 10;
			changeImageDict["change013"] = numberImageName[no % 10];
			no = no / 10;
			changeImageDict["change014"] = numberImageName[no % 10];
			changeImageDict["change015"] = numberImageName[no / 10];
		}

		// Stars are cumulative, so 2 stars fill change007 and change008.
		if (starNum >= 1) changeImageDict["change007"] = "31";
		if (starNum >= 2) changeImageDict["change008"] = "31";
		if (starNum >= 3) changeImageDict["change009"] = "31";

		// NONE, CLUE and CLUE_OPEN leave change010 at its reset value.
		switch (mAccesoryKind)
		{
		case ACCESSORY_KIND.CHARACTER:
			changeImageDict["change010"] = "58";
			break;
		case ACCESSORY_KIND.CHARACTER_OPEN:
			changeImageDict["change010"] = "0";
			break;
		case ACCESSORY_KIND.WOODSTOCK:
			changeImageDict["change010"] = "60";
			break;
		case ACCESSORY_KIND.WOODSTOCK_OPEN:
			changeImageDict["change010"] = "61";
			changeImageDict["change010"] = "0";
			break;
		}
		
		ChangeAnime(Res.ANIMATION_INDEX.MAP_STAGEBUTTON, changeImageDict, false, 0);
		// Scale and position are set after the animation is applied, and the sprite is paused.
		_sprite.transform.localScale    = new Vector3 (scale, scale, 1f);
		_sprite.transform.localPosition = pos;
		_sprite.Pause();
	}

	/// <summary>
	/// ボタンが押された時のコールバックデリゲートを設定
	/// </summary>
	/// <param name="callback"></param>
	public void SetPushedCallback(OnPushed callback)
	{
		mCallback = callback;
	}

	/// <summary>
	/// 色を変更する
	/// </summary>
	/// <param name="col"></param>
	public void SetColor(Color col)
	{
		// Writes the tint straight into the mesh and keeps no copy of the previous colors.
		if (_sprite == null) return;

		// カラーを設定する
		for (int i=0; i<_sprite._colors.Length; i++)
		{
			_sprite._colors[i] = col;
		}
		_sprite._mesh.colors = _sprite._colors;
	}

	/// <summary>
	/// ポインターが領域内に入っていたら、選ばれる。
	/// </summary>
	/// <param name="worldPos"></param>
	/// <returns></returns>
	public bool ContainsPoint(Vector3 worldPos)
	{
		// A hit starts the press sequence that Update animates. A miss leaves the state unchanged.
		bool ret = _sprite.ContainsPoint2(worldPos, true);	
		if (ret == true)
		{
			mState.Change(STATE.ON);
		}

		return ret;
	}
	
	// アニメーションチェンジとか
	public bool ChangeAnime(Res.ANIMATION_INDEX index, Dictionary<string, string> changeParts, bool force, int playCount)
	{
		if (mAtlas == null)
		{
			return false;
		}

		// アニメーションデータ取得
		SsAnimation anim = SDGraphics.LoadAnimation(index);
		if (anim == null)
		{
			_sprite.Animation = null;
			return true;
		}
			
		// 持っているパーツのアイコンを差し替える
		if (changeParts != null)
		{
			SsPartRes[] parts = anim.PartList;
			for (int i = 0; i < parts.Length; ++i)
			{
				SsPartRes part = parts[i];
				if (part.IsRoot == true)
				{
					continue;
				}
				string imgstr;
				// Only parts whose names are keys in changeParts are rebuilt. int.Parse requires
				// each value to be a numeric string.
				if (changeParts.TryGetValue(part.Name, out imgstr) == true)
				{
					int no = int.Parse(imgstr);
					
					Vector2 offset = mAtlas.GetOffset(no);
					Vector2 size   = mAtlas.GetSize(no);

					float l = offset.x;
					float t	= offset.y;
					float r = offset.x + size.x;
					float b = offset.y + size.y;
					
					part.UVs = new Vector2[]
					{
						new Vector2(l, b),
						new Vector2(r, b),
						new Vector2(r, t),
						new Vector2(l, t),
					};
					
					Vector4 padding = mAtlas.GetPixelPadding(no);

					Vector2 sacle = new Vector2();
					// The atlas pixel size is scaled by the part's scale at frame 0 and trimmed by
					// the padding. The quad is then centred on the part, so an 80 by 40 result
					// spans -40 to 40 in x and -20 to 20 in y.
					sacle.x = part.ScaleX(0);
					sacle.y = part.ScaleY(0);
					
					size = mAtlas.GetPixelSize(no);
					size.x *= sacle.x;
					size.y *= sacle.y;
					
					offset.x	= (float)part.OriginX;
					offset.y	= (float)part.OriginY;
					
					offset.x += padding.x;
					offset.y += padding.y;
					size.x	 -= padding.x + padding.z;
					size.y	 -= padding.y + padding.w;
					
					l = -size.x / 2;
					t = -size.y / 2;
					r = size.x / 2;
					b = size.y / 2;
					float z = 0;
					
					part.OrgVertices = new Vector3[]
					{
						new Vector3(l, b, z),
						new Vector3(r, b, z),
						new Vector3(r, t, z),
						new Vector3(l, t, z),
					};
				}
			}
		}

		CleanupAnimation();
		_sprite.Animation = anim;
		// This method does not pause the sprite; Init does so after calling it.
		_sprite.Play();
		_sprite.PlayCount = playCount;

		return true;
	}

	public void Celebrate()
	{
	}
}
