// System-wide ids; a PCO with no wallpaper has Wallpaper 0.
public class SystemData
{
	public static class WALLPAPER
	{
		public const int NONE = 0;
	}
}

public class WallpaperConstants
{
	// How a wallpaper reward is reported: NEW = first time obtained.
	public enum RewardWallpaperKind
	{
		NONE = 0,
		NEW = 1,
		DUPLICATE = 2,
	}
}
