/*
 * Shows a social icon on the map as a sprite animation. Its one part named "null" displays either
 * a gender-based atlas image or, when a texture is given, a separate child SpriteRenderer. Init
 * loads the atlas, stores the icon and gender, places the sprite with a depth-based z offset, then
 * calls ChangeAnime to build the geometry. SetColor tints every sprite color and keeps the earlier
 * colors in mOrgColors, so passing null restores them. ChangeAnime reapplies a stored tint after
 * it swaps the animation.
 */
using System;
using UnityEngine;

public class MapSNSIcon : ScSpriteObject
{
	private JALTAROImage mAtlas;
	private Color[] mOrgColors;
	/// <summary>
	/// Null means no tint is applied.
	/// </summary>
	private Color? mColor;

	private Texture2D mIcon;
	private string mGender;

	private SpriteRenderer mSpriteRenderer = null;

	public Color? color
	{
		set
		{
			SetColor(value);
		}
		get
		{
			return this.mColor;
		}
	}

	public MapSNSIcon()
	{
	}

	public void Init(Texture2D icon, string gender, int depth, Vector3 pos, Vector3 scale)
	{
		mAtlas = SDGraphics.LoadImage(Res.IMAGE.MAPEFFECT);

		mIcon    = icon;
		mGender  = gender;

		// Each depth step subtracts 0.1 from z; for example, depth 3 places the sprite at pos.z -
		// 0.3.
		_sprite.Position = new Vector3(pos.x, pos.y, pos.z - (float)depth * 0.1f);
		ChangeAnime(Res.ANIMATION_INDEX.MAP_SNS_ICON, true, 1);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		mAtlas = null;
		mIcon  = null;

		mSpriteRenderer = null;
	}

	public void SetColor(Color? col)
	{
		// mColor is updated even when there is no sprite yet, so ChangeAnime can apply it later.
		Color? prevColor = mColor;
		mColor = col;
		if (_sprite == null) return;

		// カラーがあれば、新しく設定する
		if (col != null)
		{
			if (prevColor != col)
			{
				// Original colors are captured only when going from no tint to a tint. Switching
				// between two tints keeps the untinted colors from before the first one.
				if (prevColor == null)
				{
					mOrgColors = new Color[_sprite._colors.Length];
				}
				for (int i=0; i<_sprite._colors.Length; i++)
				{
					if (prevColor == null)
					{
						mOrgColors[i] = _sprite._colors[i];
					}
					_sprite._colors[i] = col.Value;
				}
				_sprite._colorChanged = true;
				_sprite.UpdateAlways();
			}
		}
		else
		{
			// カラーが無ければ、元の色を設定する
			if (mOrgColors != null && mOrgColors.Length == _sprite._colors.Length)
			{
				for (int i=0; i<_sprite._colors.Length; i++)
				{
					_sprite._colors[i] = mOrgColors[i];
				}
				_sprite._colorChanged = true;
				_sprite.UpdateAlways();
			}
		}
	}

	public bool ChangeAnime(Res.ANIMATION_INDEX index, bool force, int playCount)
	{
		if (mAtlas == null)
		{
			return false;
		}

		SsAnimation anim = SDGraphics.LoadAnimation(index);
		if (anim == null)
		{
			_sprite.Animation = null;
			return true;
		}

		SsPartRes[] parts = anim.PartList;
		for (int i = 0; i < parts.Length; ++i)
		{
			SsPartRes part = parts[i];
			if (part.IsRoot)
			{
				continue;
			}

			// Only the part named exactly "null" is rebuilt. Every other part keeps its animation
			// data.
			if ("null".CompareTo(part.Name) != 0)
			{
				continue;
			}

			if (mIcon == null)
			{
				// アトラスから取る
				string imgstr = "71";
				// The gender match is case-insensitive. Any other value keeps the default atlas
				// entry.
				if (string.Compare("male", mGender, StringComparison.OrdinalIgnoreCase) == 0)
				{
					imgstr = "69";
				}
				else if (string.Compare("female", mGender, StringComparison.OrdinalIgnoreCase) == 0)
				{
					imgstr = "70";
				}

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
				
				size = mAtlas.GetPixelSize(no);
				// Pixel size is halved, and the origin is then shifted by half of that halved
				// size. For example, 64 by 64 becomes 32 by 32 with the offset at origin plus 16,
				// before padding is subtracted.
				size *= 0.5f;
					
				offset.x	= (float)part.OriginX;
				offset.y	= (float)part.OriginY;
					
				offset.x += size.x / 2f;
				offset.y += size.y / 2f;
					
				offset.x -= padding.x;
				offset.y -= padding.y;
				size.x	 -= padding.x + padding.z;
				size.y	 -= padding.y + padding.w;
					
				// The quad's corners are placed relative to the adjusted origin, with padding
				// trimmed from the size.
				l = -offset.x;
				t = -(size.y - offset.y);
				r = size.x - offset.x;
				b =   offset.y;
				float z = 0;
					
				part.OrgVertices = new Vector3[]
					{
						new Vector3(l, b, z),
						new Vector3(r, b, z),
						new Vector3(r, t, z),
						new Vector3(l, t, z),
					};
			}
			else
			{
				// テクスチャから取る
				Sprite tex = Sprite.Create(mIcon, new Rect(0f, 0f, mIcon.width, mIcon.height), new Vector2(0.5f, 0.5f), 2f);

				// The child renderer is created once and reused. Each call builds a new Sprite
				// from the whole texture, centred, at 2 pixels per unit, placed 0.1 behind in
				// local z.
				if (mSpriteRenderer == null)
				{
					mSpriteRenderer = Util.CreateGameObject("SNSIcon", this.gameObject).AddComponent<SpriteRenderer>();
					mSpriteRenderer.transform.localPosition = new Vector3(0f, 0f, -0.1f);
				}
				mSpriteRenderer.sprite = tex;
			}
		}

		CleanupAnimation();
		_sprite.Animation = anim;

		// The new animation brings its own colors, so the originals are captured again before the
		// stored tint is applied.
		if (mColor != null)
		{
			mOrgColors = new Color[_sprite._colors.Length];
			for (int i=0; i<_sprite._colors.Length; i++)
			{
				mOrgColors[i] = _sprite._colors[i];
				_sprite._colors[i] = mColor.Value;
			}
			_sprite._colorChanged = true;
		}

		// Play, then setting PlayCount, then Pause leaves the animation prepared but stopped.
		_sprite.UpdateAlways();
		_sprite.Play();
		_sprite.PlayCount = playCount;
		_sprite.Pause();

		return true;
	}
}
