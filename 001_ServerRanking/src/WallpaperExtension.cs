/*
 * Maps an image size type to pixel dimensions by indexing a fixed table with the enum's integer
 * value.
 */
using UnityEngine;

public static class WallpaperExtension 
{
    private static readonly Vector2[] dimensionSizeTbl = new Vector2[] {
        new Vector2(1080, 1920), //IMG_S
        new Vector2(2160, 1920), //IMG_L
    };

    public static Vector2 GetDimension(this Wallpaper.ImgSizeType type)
    {
        return dimensionSizeTbl[(int)type];
    }


}
