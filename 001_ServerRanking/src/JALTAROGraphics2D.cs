using UnityEngine;

public static class JALTAROGraphics2D
{
	// Loads a texture from Resources; missing art gives a blank 2x2 placeholder.
	public static Texture2D LoadTextureFromResource(string name, TextureFormat format, bool mipmap)
	{
		Texture2D tex = string.IsNullOrEmpty(name) ? null : Resources.Load(name, typeof(Texture2D)) as Texture2D;
		if (tex == null)
		{
			JALTAROLog.W("Texture not found: " + name);
			tex = new Texture2D(2, 2, format, mipmap);
		}
		return tex;
	}
}
