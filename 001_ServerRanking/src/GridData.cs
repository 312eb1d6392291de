/*
 * Keeps three same-sized two-dimensional grids (tiles, attribute tiles and tile infos) indexed as
 * [y, x], with Width and Height read from the tile grid's dimensions. Setting either dimension
 * rebuilds all three grids through MakeGridData, which copies the old contents so they stay
 * centred in the new size. If anything fails during the rebuild, MakeGridData restores the old
 * grids. The accessors check bounds first, so reads outside the grid yield null and writes there
 * are ignored.
 */
using System;
using UnityEngine;


public class GridData
{
	Tile[,] mTiles;	// 101必殺用に配列作ってます。y軸正転で作ってるんで見る際は配列1次≒yで
	AttributeTile[,] mAttributeTiles;	// 属性情報挿入用配列
	TileInfo[,] mTileInfos;		// タイル情報

	/// <summary>
	/// Starts with 0x0 grids, so Width and Height read as zero instead of failing on a null array.
	/// </summary>
	public GridData() : this(0, 0)
	{
	}

	public GridData(int w, int h)
	{
		MakeGridData(w, h);
	}

	public int Width
	{
		get
		{
			return mTiles.GetLength(1);
		}
		set
		{
			if (value != Width)
			{
				MakeGridData(value, Height);
			}
		}
	}

	public int Height
	{
		get
		{
			return mTiles.GetLength(0);
		}
		set
		{
			if (value != Height)
			{
				MakeGridData(Width, value);
			}
		}
	}

	void MakeGridData(int w, int h)
	{
		// エラー対策用に退避
		Tile[,] backupTiles = mTiles;
		AttributeTile[,] backupAttributeTiles = mAttributeTiles;
		TileInfo[,] backupTileInfo = mTileInfos;

		try
		{
			// 作成
			mTiles = new Tile[h, w];
			mAttributeTiles = new AttributeTile[h, w];
			mTileInfos = new TileInfo[h, w];

			// 退避情報あれば再配置
			GridResize<Tile>(ref backupTiles, ref mTiles);
			GridResize<AttributeTile>(ref backupAttributeTiles, ref mAttributeTiles);
			GridResize<TileInfo>(ref backupTileInfo, ref mTileInfos);
		}
		catch (Exception e)
		{
			// 何かエラーだった場合は、値を戻して例外投げる
			mTiles = backupTiles;
			mAttributeTiles = backupAttributeTiles;
			mTileInfos = backupTileInfo;
			throw e;
		}
	}

	// 二次元配列の再配置
	static void GridResize<T>(ref T[,] oldTiles, ref T[,] newTiles)
	{
		// The old arrays are null on first construction, when there is nothing to copy.
		if (oldTiles == null || newTiles == null)
		{
			return;
		}

		int oldW = oldTiles.GetLength(1);
		int oldH = oldTiles.GetLength(0);
		int oldCenterX = oldW / 2;
		int oldCenterY = oldH / 2;

		int newW = newTiles.GetLength(1);
		int newH = newTiles.GetLength(0);
		int newCenterX = newW / 2;
		int newCenterY = newH / 2;

		// Aligns the two centres. Widening 4 to 6 gives centres 2 and 3 and offset 1, so old x
		// 0..3 land on new x 1..4. Narrowing 6 to 4 gives offset -1, so old x 0 and 5 fall outside
		// and are dropped.
		int offsetX = newCenterX - oldCenterX;
		int offsetY = newCenterY - oldCenterY;

		int endX = offsetX + oldW;
		int endY = offsetY + oldH;

		for (int newY = offsetY; newY < endY; newY++)
		{
			for (int newX = offsetX; newX < endX; newX++)
			{
				if (newX < 0 || 
				    newW <= newX ||
				    newY < 0 ||
				    newH <= newY)
				{
					continue;
				}

				newTiles[newY, newX] = oldTiles[newY - offsetY, newX - offsetX];
			}
		}
	}

	public bool IsTileAvailable(int x, int y)
	{
		return x >= 0 && x < Width && y >= 0 && y < Height;
	}

	public Tile GetTile(int x, int y)
	{
		Tile tile = null;

		if (IsTileAvailable(x, y))
		{
			tile = mTiles[y, x];
		}

		return tile;
	}

	public void SetTile(int x, int y, Tile tile)
	{
		if (IsTileAvailable(x, y))
		{
			mTiles[y, x] = tile;
		}
	}

	public AttributeTile GetAttributeTile(int x, int y)
	{
		AttributeTile tile = null;

		if (IsTileAvailable(x, y))
		{
			tile = mAttributeTiles[y, x];
		}

		return tile;
	}

	public void SetAttributeTile(int x, int y, AttributeTile tile)
	{
		if (IsTileAvailable(x, y))
		{
			mAttributeTiles[y, x] = tile;
		}
	}

	public TileInfo GetTileInfo(int x, int y)
	{
		TileInfo info = null;

		if( IsTileAvailable(x, y) )
		{
			info = mTileInfos[y, x];
		}

		return info;
	}

	public void SetTileInfo(int x, int y, TileInfo info)
	{
		if( IsTileAvailable(x, y) )
		{
			mTileInfos[y, x] = info;
		}
	}
}
