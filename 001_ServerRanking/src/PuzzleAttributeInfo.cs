/*
 * Plain mutable data holder pairing a tile kind with an integer 2D position.
 */
using UnityEngine;


public class PuzzleAttributeInfo
{
    public IntVector2 pos;
    public Def.TILE_KIND kind;
}
