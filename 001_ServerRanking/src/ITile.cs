/// <summary>
/// Read-only tile that exposes its kind and form as Def enum values.
/// </summary>
public interface ITile
{
    Def.TILE_KIND Kind { get; }
    Def.TILE_FORM Form { get; }
}
