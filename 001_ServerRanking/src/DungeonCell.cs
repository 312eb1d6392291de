/// <summary>
/// One grid cell of a dungeon map, with its X and Y held in the base class plus a cell type and an
/// index. Both constructors default the type to NONE and the index to 0.
/// </summary>
public class DungeonCell : BaseBrockInfo<DungeonCell>
{
	public DungeonCell()
	{
		this.X = 0;
		this.Y = 0;
		this.Type = DungeonCellType.NONE;
		this.Index = 0;
	}

	public DungeonCell(int X, int Y, DungeonCellType Type = DungeonCellType.NONE, int Index = 0)
	{
		this.X = X;
		this.Y = Y;
		this.Type = Type;
		this.Index = Index;
	}

	/// <summary>
	/// 7 columns by 9 rows is 63 cells, which matches the 0x3F capacity that DungeonMap
	/// preallocates.
	/// </summary>
	public const int MaxX = 7;

	public const int MaxY = 9;

	public DungeonCellType Type { get; set; }

	public int Index { get; set; }
}
