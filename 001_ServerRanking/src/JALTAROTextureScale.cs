/*
 * Scales a Texture2D in place by bilinear sampling: it reads all source pixels first, builds the
 * new pixel array, then resizes the texture, writes the pixels and applies them.
 */
using UnityEngine;

public static class JALTAROTextureScale
{
	// Resizes the texture in place to width x height, each new pixel blended from its 4 nearest source pixels.
	public static void Bilinear(Texture2D tex, int width, int height)
	{
		if (tex == null || width < 1 || height < 1 || tex.width < 1 || tex.height < 1)
		{
			return;
		}
		Color[] src = tex.GetPixels();
		int sw = tex.width, sh = tex.height;
		Color[] dst = new Color[width * height];
		// Maps the first and last pixels onto each other: for sw=4 and width=7, rx=0.5, so x=3
		// reads fx=1.5 and blends columns 1 and 2 half and half; a width of 1 reads only column 0.
		float rx = (width > 1) ? (float)(sw - 1) / (width - 1) : 0f;
		float ry = (height > 1) ? (float)(sh - 1) / (height - 1) : 0f;
		for (int y = 0; y < height; y++)
		{
			float fy = y * ry;
			int y0 = (int)fy, y1 = Mathf.Min(y0 + 1, sh - 1);
			float ty = fy - y0;
			for (int x = 0; x < width; x++)
			{
				float fx = x * rx;
				int x0 = (int)fx, x1 = Mathf.Min(x0 + 1, sw - 1);
				float tx = fx - x0;
				Color top = Color.Lerp(src[y0 * sw + x0], src[y0 * sw + x1], tx);
				Color bottom = Color.Lerp(src[y1 * sw + x0], src[y1 * sw + x1], tx);
				dst[y * width + x] = Color.Lerp(top, bottom, ty);
			}
		}
		tex.Resize(width, height);
		tex.SetPixels(dst);
		tex.Apply();
	}
}
