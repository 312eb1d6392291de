/*
 * Shows a tappable map decoration that loops a normal or locked animation, chosen by the unlock
 * flag, and can recolour its sprite. Init stores the data and atlas, starts the looping animation
 * and sets the depth. A hit in ContainsPoint plays the tapped animation once and moves a small
 * STAY/ON/OFF state machine to ON. Update then waits for the touch to end, checks whether it ended
 * over the sprite, and reports the data through the OnPushed callback. PlayAnime finds the
 * animation by name, and ChangeAnime swaps listed parts to atlas images chosen by mData.variation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapAccessory : ScSpriteObject
{
	private GameMain mGame;

	private Camera mCamera;

	private MapAccessory.OnPushed mCallback;

	public MapAccessoryData mData;

	public JALTAROImage mAtlas;

	/// <summary>
	/// Set in the ON state from whether the touch ended over the sprite; read in OFF to decide
	/// whether mCallback fires.
	/// </summary>
	private bool mCallCallback;

	private StatusManager<MapAccessory.STATE> mState = new StatusManager<MapAccessory.STATE>(MapAccessory.STATE.STAY);

	public bool unlock;

	/// <summary>
	/// Maps animation part names to atlas image indices, kept as strings that ChangeAnime turns
	/// into numbers with int.Parse; several parts share one index.
	/// </summary>
	private static readonly Dictionary<string, string> changeImage_normal = new Dictionary<string, string>
	{
		{
			"change000",
			"205"
		},
		{
			"change001",
			"207"
		},
		{
			"change002",
			"209"
		},
		{
			"change003",
			"211"
		},
		{
			"change004",
			"213"
		},
		{
			"change005",
			"215"
		},
		{
			"change006",
			"217"
		},
		{
			"change007",
			"219"
		},
		{
			"change008",
			"221"
		},
		{
			"change009",
			"223"
		},
		{
			"change010",
			"225"
		},
		{
			"change011",
			"230"
		},
		{
			"change012",
			"215"
		},
		{
			"change013",
			"217"
		},
		{
			"change014",
			"219"
		},
		{
			"change015",
			"223"
		},
		{
			"change016",
			"225"
		},
		{
			"change017",
			"230"
		},
		{
			"change018",
			"230"
		}
	};

	private static readonly Dictionary<string, string> changeImage_raymond = new Dictionary<string, string>
	{
		{
			"change000",
			"206"
		},
		{
			"change001",
			"208"
		},
		{
			"change002",
			"210"
		},
		{
			"change003",
			"212"
		},
		{
			"change004",
			"214"
		},
		{
			"change005",
			"216"
		},
		{
			"change006",
			"218"
		},
		{
			"change007",
			"220"
		},
		{
			"change008",
			"222"
		},
		{
			"change009",
			"224"
		},
		{
			"change010",
			"226"
		},
		{
			"change011",
			"230"
		},
		{
			"change012",
			"216"
		},
		{
			"change013",
			"218"
		},
		{
			"change014",
			"220"
		},
		{
			"change015",
			"224"
		},
		{
			"change016",
			"226"
		},
		{
			"change017",
			"230"
		},
		{
			"change018",
			"230"
		}
	};

	private static readonly Dictionary<string, string> changeImage_harriet = new Dictionary<string, string>
	{
		{
			"change000",
			"205"
		},
		{
			"change001",
			"207"
		},
		{
			"change002",
			"209"
		},
		{
			"change003",
			"211"
		},
		{
			"change004",
			"213"
		},
		{
			"change005",
			"215"
		},
		{
			"change006",
			"217"
		},
		{
			"change007",
			"219"
		},
		{
			"change008",
			"221"
		},
		{
			"change009",
			"223"
		},
		{
			"change010",
			"225"
		},
		{
			"change011",
			"228"
		},
		{
			"change012",
			"215"
		},
		{
			"change013",
			"217"
		},
		{
			"change014",
			"219"
		},
		{
			"change015",
			"223"
		},
		{
			"change016",
			"225"
		},
		{
			"change017",
			"228"
		},
		{
			"change018",
			"228"
		}
	};

	/// <summary>
	/// Indexed by mData.variation. Entry 0 is null, so variation 0 keeps each part's own image,
	/// while 1 to 3 use the matching table.
	/// </summary>
	private static readonly Dictionary<string, string>[] changeImageTbl = new Dictionary<string, string>[]
	{
		null,
		MapAccessory.changeImage_normal,
		MapAccessory.changeImage_raymond,
		MapAccessory.changeImage_harriet
	};

	public MapAccessory()
	{
	}

	public void SetPushedCallback(MapAccessory.OnPushed callback)
	{
		this.mCallback = callback;
	}

	protected override void Awake()
	{
		base.Awake();
		this.mGame = SingletonMonoBehaviour<GameMain>.Instance;
	}

	protected override void Start()
	{
		base.Start();
		this.mCamera = this.mGame.Graphics.mUICamera.GetComponent<Camera>();
	}

	protected override void Update()
	{
		base.Update();
		// Once a one-shot animation such as the tapped one ends, the looping normal or locked
		// animation is started again.
		if (this._sprite.IsAnimationFinished())
		{
			if (this.unlock)
			{
				this.PlayAnime(this.mData.normalAnimeName + "_ssa", true);
			}
			else
			{
				this.PlayAnime(this.mData.lockAnimeName + "_ssa", true);
			}
		}
		switch (this.mState.GetStatus())
		{
		case MapAccessory.STATE.ON:
			// Acts only when mState does not report a fresh change, and keeps waiting here for as
			// long as the touch is held.
			if (!this.mState.IsChanged())
			{
				if (!this.mGame.mTouchCnd)
				{
					Vector3 pos = new Vector3(this.mGame.mTouchPos.x, this.mGame.mTouchPos.y, 0f);
					// The end point of the touch decides the callback, so a press that slides off
					// the sprite before release reports nothing.
					this.mCallCallback = this._sprite.ContainsPoint(this.mCamera.ScreenToWorldPoint(pos), true);
					this.mState.Change(MapAccessory.STATE.OFF);
				}
			}
			break;
		case MapAccessory.STATE.OFF:
			if (!this.mState.IsChanged())
			{
				// The callback runs after the state is back to STAY and one frame after the
				// release was tested; it gets mData.
				this.mState.Change(MapAccessory.STATE.STAY);
				if (this.mCallback != null && this.mCallCallback)
				{
					this.mCallback(this.mData);
				}
			}
			break;
		}
		this.mState.Update();
	}

	public void Init(int _counter, MapAccessoryData data, JALTAROImage atlas, bool _unlock)
	{
		this.unlock = _unlock;
		this.mData = data;
		this.mAtlas = atlas;
		if (this.unlock)
		{
			this.PlayAnime(data.normalAnimeName + "_ssa", true);
		}
		else
		{
			this.PlayAnime(data.lockAnimeName + "_ssa", true);
		}
		// Later accessories sit slightly nearer in z: counter 0 gives -23.0, counter 3 gives
		// -23.3, and counter 10 reaches -24.0.
		this._pos = new Vector3(data.x, data.y, -23f - (float)_counter * 0.1f);
	}

	private void PlayAnime(string animeName, bool loop)
	{
		// Searches only animation entries 157 to 290 for an exact name match, and calls
		// ChangeAnime for each entry that matches. With no match the animation is left unchanged.
		for (int i = 157; i < 291; i++)
		{
			if (string.Compare(Res.AnimationDatas[i].animeName, animeName) == 0)
			{
				int playCount;
				if (loop)
				{
					// A play count of 0 is used for looping and 1 for a single play.
					playCount = 0;
				}
				else
				{
					playCount = 1;
				}
				this.ChangeAnime((Res.ANIMATION_INDEX)i, MapAccessory.changeImageTbl[(int)this.mData.variation], false, playCount);
			}
		}
		// A negative x scale mirrors the sprite; the scale is applied even when no animation name
		// matched.
		float x = this.mData.scale;
		if (this.mData.flip)
		{
			x = this.mData.scale * -1f;
		}
		this._sprite.transform.localScale = new Vector3(x, this.mData.scale, 1f);
	}

	public void SetColor(Color col)
	{
		if (this._sprite == null)
		{
			return;
		}
		for (int i = 0; i < this._sprite._colors.Length; i++)
		{
			this._sprite._colors[i] = col;
		}
		this._sprite._mesh.colors = this._sprite._colors;
	}

	public bool ContainsPoint(Vector3 worldPos)
	{
		bool flag = this._sprite.ContainsPoint(worldPos, true);
		if (flag)
		{
			this.PlayAnime(this.mData.tappedAnimeName + "_ssa", false);
			if (this.mData.IsWoodStock())
			{
				// Range gives 0 to 99, so voice 1 covers 33 values, voice 2 covers 33 and voice 3
				// covers 34.
				int num = UnityEngine.Random.Range(0, 100);
				if (num < 33)
				{
					this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_WOODSTOCK_VOICE1, -1, 1f);
				}
				else if (num < 66)
				{
					this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_WOODSTOCK_VOICE2, -1, 1f);
				}
				else
				{
					this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_WOODSTOCK_VOICE3, -1, 1f);
				}
			}
			this.mState.Change(MapAccessory.STATE.ON);
		}
		return flag;
	}

	public bool ChangeAnime(Res.ANIMATION_INDEX index, Dictionary<string, string> changeParts, bool force, int playCount)
	{
		// Without an atlas nothing changes and false is returned; every other path returns true.
		if (this.mAtlas == null)
		{
			return false;
		}
		SsAnimation ssAnimation = SDGraphics.LoadAnimation(index);
		if (ssAnimation == null)
		{
			// An animation that fails to load leaves the sprite with no animation.
			this._sprite.Animation = null;
			return true;
		}
		if (changeParts != null)
		{
			SsPartRes[] partList = ssAnimation.PartList;
			for (int i = 0; i < partList.Length; i++)
			{
				if (!partList[i].IsRoot)
				{
					string name;
					// Parts without an entry in the table, and the root part, keep their own UVs
					// and vertices.
					if (changeParts.TryGetValue(partList[i].Name, out name))
					{
						int index2 = int.Parse(name);
						Vector2 offset = this.mAtlas.GetOffset(index2);
						Vector2 size = this.mAtlas.GetSize(index2);
						float x = offset.x;
						float y = offset.y;
						float x2 = offset.x + size.x;
						float y2 = offset.y + size.y;
						// The UV corners run from top-left clockwise, using the atlas offset and
						// size of the chosen image.
						partList[i].UVs = new Vector2[]
						{
							new Vector2(x, y2),
							new Vector2(x2, y2),
							new Vector2(x2, y),
							new Vector2(x, y)
						};
						// Padding is removed from the pixel size and subtracted from the origin so the
						// quad covers only the visible pixels while the pivot stays in place.
						Vector4 pixelPadding = this.mAtlas.GetPixelPadding(index2);
						size = this.mAtlas.GetPixelSize(index2);
						offset = new Vector2((float)partList[i].OriginX, (float)partList[i].OriginY);
						offset.x -= pixelPadding.x;
						offset.y -= pixelPadding.y;
						size.x -= pixelPadding.x + pixelPadding.z;
						size.y -= pixelPadding.y + pixelPadding.w;
						// Example: pixel size 40x30, padding (2,3,4,5) and origin (20,15) give
						// origin (18,12) and size (34,22), so x runs from -18 to 16 and y from 12
						// down to -10.
						float x3 = -offset.x;
						float num = -(size.y - offset.y);
						float x4 = size.x - offset.x;
						float num2 = offset.y;
						float z = 0f;
						partList[i].OrgVertices = new Vector3[]
						{
							new Vector3(x3, num2, z),
							new Vector3(x4, num2, z),
							new Vector3(x4, num, z),
							new Vector3(x3, num, z)
						};
					}
				}
			}
		}
		// The old animation is cleaned up before the new one and its index are set, and play
		// starts before the play count is set.
		this.CleanupAnimation();
		this._animationIndex = index;
		this._sprite.Animation = ssAnimation;
		this._sprite.UpdateAlways();
		this._sprite.Play();
		this._sprite.PlayCount = playCount;
		// An existing box collider is replaced by a new one so that its size follows the new
		// sprite. When there is none, none is added.
		BoxCollider boxCollider = base.gameObject.GetComponent<BoxCollider>();
		if (boxCollider != null)
		{
			UnityEngine.Object.DestroyImmediate(boxCollider);
			boxCollider = base.gameObject.AddComponent<BoxCollider>();
		}
		return true;
	}

	/// <summary>
	/// Plays the tapped animation once without sound or a state change; Update brings back the
	/// looping animation afterwards.
	/// </summary>
	public void Celebrate()
	{
		this.PlayAnime(this.mData.tappedAnimeName + "_ssa", false);
	}

	public delegate void OnPushed(MapAccessoryData data);

	/// <summary>
	/// STAY means idle, ON means pressed and waiting for release, and OFF means released and about
	/// to report.
	/// </summary>
	public enum STATE
	{
		STAY,
		ON,
		OFF
	}
}
