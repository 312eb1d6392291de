using System;
using System.Collections.Generic;
using UnityEngine;

// An image atlas: a texture plus the rectangle of each sprite in it, looked up by index (and, for packed sheets, pack name).
// JALTAROPackImage (packed sheets) and BIJNGUIImage (NGUI atlases) supply the data.
public class JALTAROImage : MonoBehaviour
{
	public virtual Texture Texture { get { return null; } }

	public virtual int Count { get { return 0; } }

	public virtual bool Contains(int index, string name) { return false; }
	public virtual string GetName(int index, string name) { return null; }
	// Offset and size in texture (UV) units.
	public virtual Vector2 GetOffset(int index, string name) { return Vector2.zero; }
	public virtual Vector2 GetSize(int index, string name) { return Vector2.one; }
	public virtual Vector2 GetPixelOffset(int index, string name) { return Vector2.zero; }
	public virtual Vector2 GetPixelSize(int index, string name) { return Vector2.zero; }
	// left, top, right, bottom
	public virtual Vector4 GetPixelPadding(int index, string name) { return Vector4.zero; }
	public virtual Vector4 GetPadding(int index, string name) { return Vector4.zero; }

	public bool Contains(int index) { return Contains(index, null); }
	public string GetName(int index) { return GetName(index, null); }
	public Vector2 GetOffset(int index) { return GetOffset(index, null); }
	public Vector2 GetSize(int index) { return GetSize(index, null); }
	public Vector2 GetPixelOffset(int index) { return GetPixelOffset(index, null); }
	public Vector2 GetPixelSize(int index) { return GetPixelSize(index, null); }
	public Vector4 GetPixelPadding(int index) { return GetPixelPadding(index, null); }
	public Vector4 GetPadding(int index) { return GetPadding(index, null); }

	// Lays the blocks out in rows (tallest first) inside a width x height pack; with canGrow the pack doubles
	// (narrow side first) until all fit. Returns each block's placed rect in the blocks' order, or null.
	protected static Rect[] FitPack(Rect[] blocks, int width, int height, bool canGrow, out Rect packRect)
	{
		packRect = new Rect(0, 0, width, height);
		if (blocks == null || width < 1 || height < 1)
		{
			return null;
		}
		int[] order = new int[blocks.Length];
		for (int i = 0; i < order.Length; i++)
		{
			order[i] = i;
		}
		Array.Sort(order, (a, b) => blocks[b].height.CompareTo(blocks[a].height));
		while (true)
		{
			Rect[] placed = new Rect[blocks.Length];
			float x = 0, y = 0, rowHeight = 0;
			bool fit = true;
			foreach (int i in order)
			{
				float w = blocks[i].width, h = blocks[i].height;
				if (x + w > width)
				{
					x = 0;
					y += rowHeight;
					rowHeight = 0;
				}
				if (w > width || y + h > height)
				{
					fit = false;
					break;
				}
				placed[i] = new Rect(x, y, w, h);
				x += w;
				rowHeight = Mathf.Max(rowHeight, h);
			}
			if (fit)
			{
				packRect = new Rect(0, 0, width, height);
				return placed;
			}
			if (!canGrow || width > 65536 || height > 65536)
			{
				return null;
			}
			if (width <= height)
			{
				width *= 2;
			}
			else
			{
				height *= 2;
			}
		}
	}
}
