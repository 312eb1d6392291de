// ステージデータの作成クラス

using UnityEngine;

public class StageCreator
{
	public delegate void CreateTileHandler(int x, int y, Def.TILE_KIND kind, Def.TILE_FORM form);
	/// <summary>
	/// Every hook defaults to a no-op, so Execute can call unset hooks directly; assigning null to
	/// one makes Execute throw NullReferenceException.
	/// </summary>
	public CreateTileHandler HandleCreateBackground = new CreateTileHandler(EmptyCreateTileHandler);
	public CreateTileHandler HandleCreateAttribute = new CreateTileHandler(EmptyCreateTileHandler);
	public CreateTileHandler HandleCreateEdge = new CreateTileHandler(EmptyCreateTileHandler);
	public CreateTileHandler HandleReservedTile = new CreateTileHandler(EmptyCreateTileHandler);
	public CreateTileHandler HandleCreateTile = new CreateTileHandler(EmptyCreateTileHandler);
	public CreateTileHandler HandleAfterCreatedTile = new CreateTileHandler(EmptyCreateTileHandler);
	private IStageData mCurrentStage;
	private IntVector2 mFieldSize;
	private IntRect mPlayArea;

	/// <summary>
	/// Only the reference is read; the ref does not let this class replace the caller's variable.
	/// </summary>
	public StageCreator(ref IStageData stageData)
	{
		mCurrentStage = stageData;
		mFieldSize = new IntVector2(mCurrentStage.Width, mCurrentStage.Height);
		// The play area is inset by one cell from the origin; a 10 by 12 field gives IntRect(1, 1,
		// 9, 11).
		mPlayArea = new IntRect(1, 1, mFieldSize.x - 1, mFieldSize.y - 1);
		return;
	}

	private static void EmptyCreateTileHandler(int x, int y, Def.TILE_KIND kind, Def.TILE_FORM form)
	{
		return;
	}
	public IntVector2 FieldSize
	{
		get
		{
			return this.mFieldSize;
		}
	}
	public IntRect PlayArea
	{
		get
		{
			return this.mPlayArea;
		}
	}
	/// <summary>
	/// Runs five full passes, each row by row with x inner: background and attributes, edges,
	/// reserved tiles, tile creation, post-creation. Each pass covers the whole field before the
	/// next begins, so a later hook can rely on every cell from earlier passes.
	/// </summary>
	public void Execute()
	{
		JALTAROLog.I((("PlayArea " + this.mFieldSize) + " (" + this.mPlayArea) + ")");
		for (int i = 0; i < this.mFieldSize.y; ++i)
		{
			for (int j = 0; j < this.mFieldSize.x; ++j)
			{
				IAttributeTile attr = mCurrentStage.GetAttributeTile(j, i);
				if (attr != null)
				{
					// The background hook gets only the first attribute node; the attribute hook
					// then runs for every node in the chain, including that first one.
					HandleCreateBackground(j, i, attr.Kind, attr.Form);
					IAttributeTile node = attr;
					while (node != null)
					{
						HandleCreateAttribute(j, i, node.Kind, node.Form);
						node = node.Next;
					}
				}
			}
		}
		for (int y = 0; y < this.mFieldSize.y; ++y)
		{
			for (int x = 0; x < this.mFieldSize.x; ++x)
			{
				// Edges are raised for every cell, whether or not a tile or attribute exists,
				// always with EDGE and NORMAL.
				HandleCreateEdge(x, y, Def.TILE_KIND.EDGE, Def.TILE_FORM.NORMAL);
			}
		}
		for (int y = 0; y < this.mFieldSize.y; ++y)
		{
			for (int x = 0; x < this.mFieldSize.x; ++x)
			{
				// Cells with no tile are skipped in this pass and the two that follow, so those
				// hooks see only occupied cells.
				ITile tile = mCurrentStage.GetTile(x, y);
				if (tile != null)
				{
					HandleReservedTile(x, y, tile.Kind, tile.Form);
				}
			}
		}
		for (int y = 0; y < this.mFieldSize.y; ++y)
		{
			for (int x = 0; x < this.mFieldSize.x; ++x)
			{
				ITile tile = mCurrentStage.GetTile(x, y);
				if (tile != null)
				{
					HandleCreateTile(x, y, tile.Kind, tile.Form);
				}
			}
		}
		for (int y = 0; y < this.mFieldSize.y; ++y)
		{
			for (int x = 0; x < this.mFieldSize.x; ++x)
			{
				ITile tile = mCurrentStage.GetTile(x, y);
				if (tile != null)
				{
					HandleAfterCreatedTile(x, y, tile.Kind, tile.Form);
				}
			}
		}
		return;
	}
}
