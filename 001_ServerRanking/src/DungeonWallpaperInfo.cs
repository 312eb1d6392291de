/*
 * A wallpaper with its default piece IDs, where pieces are numbered 1 to 12.
 */
using System.Collections.Generic;

public class DungeonWallpaperInfo
{
	public const int MinPieceID = 1;

	public const int MaxPieceID = 12;

	public const int PieceNum = 12;

	public int WallpaperID { get; set; }

	public List<int> DefaultPieceIDs { get; set; }
}
