/*
 * Answers JALTAROImage's sprite queries from an NGUI atlas. Every query first goes through Find,
 * then reports the sprite's rectangle either in pixels or as a fraction of the atlas texture's
 * size. When the atlas, sprite or texture is missing, or the texture has no size, each query
 * returns a fixed default instead of throwing.
 */
using UnityEngine;

// A JALTAROImage over an NGUI atlas: sprite N is the atlas sprite named "N" (or the name given).
public class BIJNGUIImage : JALTAROImage
{
	public UIAtlas Atlas { get; set; }

	public override Texture Texture
	{
		get { return (Atlas != null && Atlas.spriteMaterial != null) ? Atlas.spriteMaterial.mainTexture : null; }
	}

	public override int Count
	{
		get { return (Atlas != null && Atlas.spriteList != null) ? Atlas.spriteList.Count : 0; }
	}

	UISpriteData Find(int index, string name)
	{
		if (Atlas == null)
		{
			return null;
		}
		// A non-empty name takes precedence over the index.
		return Atlas.GetSprite(string.IsNullOrEmpty(name) ? index.ToString() : name);
	}

	public override bool Contains(int index, string name)
	{
		return Find(index, name) != null;
	}

	public override string GetName(int index, string name)
	{
		UISpriteData sp = Find(index, name);
		return sp != null ? sp.name : null;
	}

	public override Vector2 GetOffset(int index, string name)
	{
		UISpriteData sp = Find(index, name);
		Texture tex = Texture;
		if (sp == null || tex == null || tex.width <= 0 || tex.height <= 0)
		{
			return Vector2.zero;
		}
		// The formula treats sprite y as counted from the texture's top, while UV v runs from the
		// bottom, so the bottom edge is flipped. On a 256-high texture, a sprite at y 16 with
		// height 32 gives v = 1 - 48/256 = 0.8125.
		return new Vector2((float)sp.x / tex.width, 1.0f - (float)(sp.y + sp.height) / tex.height);
	}

	public override Vector2 GetSize(int index, string name)
	{
		UISpriteData sp = Find(index, name);
		Texture tex = Texture;
		if (sp == null || tex == null || tex.width <= 0 || tex.height <= 0)
		{
			// One rather than zero, so a missing sprite maps to the whole texture.
			return Vector2.one;
		}
		return new Vector2((float)sp.width / tex.width, (float)sp.height / tex.height);
	}

	public override Vector2 GetPixelOffset(int index, string name)
	{
		UISpriteData sp = Find(index, name);
		return sp != null ? new Vector2(sp.x, sp.y) : Vector2.zero;
	}

	// Untrimmed size: the sprite plus its padding.
	public override Vector2 GetPixelSize(int index, string name)
	{
		UISpriteData sp = Find(index, name);
		if (sp == null)
		{
			return Vector2.zero;
		}
		return new Vector2(sp.width + sp.paddingLeft + sp.paddingRight, sp.height + sp.paddingTop + sp.paddingBottom);
	}

	public override Vector4 GetPixelPadding(int index, string name)
	{
		UISpriteData sp = Find(index, name);
		if (sp == null)
		{
			return Vector4.zero;
		}
		return new Vector4(sp.paddingLeft, sp.paddingTop, sp.paddingRight, sp.paddingBottom);
	}

	public override Vector4 GetPadding(int index, string name)
	{
		// Padding is zero when there is no sprite, but the texture check below still runs.
		Vector4 p = GetPixelPadding(index, name);
		Texture tex = Texture;
		if (tex == null || tex.width <= 0 || tex.height <= 0)
		{
			return Vector4.zero;
		}
		// x and z are the left and right padding, divided by the width; y and w are the top and
		// bottom padding, divided by the height.
		return new Vector4(p.x / tex.width, p.y / tex.height, p.z / tex.width, p.w / tex.height);
	}
}
