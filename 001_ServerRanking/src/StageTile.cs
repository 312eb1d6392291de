// The tile shapes of a stage grid (Tile, IAttributeTile, ITileInfo) and the map block interfaces.
public interface IAttributeTile
{
	Def.TILE_KIND Kind { get; }
	Def.TILE_FORM Form { get; }
	IAttributeTile Next { get; }
}

public interface ITileInfo
{
}

public class Tile : ITile
{
	public Def.TILE_KIND Kind { get; set; }
	public Def.TILE_FORM Form { get; set; }

	public Tile() : this(Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL)
	{
	}

	public Tile(Def.TILE_KIND kind, Def.TILE_FORM form)
	{
		Kind = kind;
		Form = form;
	}
}

// A board gimmick cell seen through the attribute on it.
public class TileGimmick
{
	public PuzzleAttribute mAttribute;

	public static implicit operator TileGimmick(PuzzleAttribute attribute)
	{
		if (attribute == null)
		{
			return null;
		}
		TileGimmick g = new TileGimmick();
		g.mAttribute = attribute;
		return g;
	}
}

public interface Block
{
	int X { get; set; }
	int Y { get; set; }
}

public interface BrockInfo
{
	int X { get; set; }
	int Y { get; set; }
}
