/*
 * Stores every cell of one dungeon map in a flat list and answers queries by filtering on ranges
 * of the cell type. These ranges depend on the declaration order of DungeonCellType. Routes are
 * traced from a start point by walking from cell to adjacent road, stage or reward cells. Every
 * lookup rescans the whole list, and each GetRoad call builds three filtered lists.
 */
using System.Collections.Generic;
using System.Linq;

public class DungeonMap : BaseEventData<DungeonMap>
{
	public DungeonMap()
	{
		this.MapNo = 0;
		this.DungeonCellList = new List<DungeonCell>(0x3F);
	}

	public DungeonMap(int MapNo)
	{
		this.MapNo = MapNo;
		this.DungeonCellList = new List<DungeonCell>(0x3F);
	}

	public int MapNo { get; set; }

	public List<DungeonCell> DungeonCellList { get; set; }

	public void Add(BrockInfo block)
	{
		// Cells of any other BrockInfo type are silently ignored.
		DungeonCell item = block as DungeonCell;
		if (item != null)
		{
			this.DungeonCellList.Add(item);
		}
	}

	public List<DungeonCell> GetRoute(DungeonCell start)
	{
		List<DungeonCell> list = new List<DungeonCell>(0x3F);
		this.GetConnectRoute(list, start);
		return list;
	}

	public List<DungeonCell> GetRouteStage(List<DungeonCell> route)
	{
		List<DungeonCell> list = new List<DungeonCell>(0x3F);
		foreach (DungeonCell dungeonCell in route)
		{
			DungeonCell stage = this.GetStage(dungeonCell.X, dungeonCell.Y);
			if (stage != null)
			{
				list.Add(stage);
			}
		}
		return list;
	}

	public List<DungeonCell> GetOnRootRoadCell(int root)
	{
		DungeonCell startPoint = this.GetStartPoint(root);
		// The walk begins one row below the start point, so the start cell itself is left out. If
		// there is no start point for this root, startPoint is null and the call throws
		// NullReferenceException.
		return this.GetRoute(this.GetRoad(startPoint.X, startPoint.Y + 1));
	}

	public List<DungeonCell> GetOnRootStageCell(int root)
	{
		// This walk includes the start cell, and it keeps only the stage cells it passes, in the
		// order they were walked.
		return this.GetRouteStage(this.GetRoute(this.GetStartPoint(root)));
	}

	public List<int> GetOnRootStageIndex(int root)
	{
		List<int> list = new List<int>(10);
		List<DungeonCell> onRootStageCell = this.GetOnRootStageCell(root);
		foreach (DungeonCell dungeonCell in onRootStageCell)
		{
			// Each stage type becomes its offset from STAR_1, so STAR_1 yields 0.
			list.Add((int)(dungeonCell.Type - DungeonCellType.STAR_1));
		}
		return list;
	}

	public DungeonCell GetOnRootRewardCell(int root)
	{
		List<DungeonCell> onRootRoadCell = this.GetOnRootRoadCell(root);
		// The last cell of the road walk is returned only when it is a reward cell; otherwise the
		// result is null. The list is never empty, because the walk adds its starting cell first.
		return this.GetReward(onRootRoadCell[onRootRoadCell.Count - 1].X, onRootRoadCell[onRootRoadCell.Count - 1].Y);
	}

	public List<DungeonCell> GetStartPointList()
	{
		return (from t in this.DungeonCellList
		where t.Type >= DungeonCellType.START_00 && t.Type <= DungeonCellType.START_03
		select t).ToList<DungeonCell>();
	}

	public DungeonCell GetStartPoint(int root)
	{
		// root is added to the raw enum value 17. A root with no matching cell yields null.
		return (from t in this.DungeonCellList
		where t.Type == (DungeonCellType)(17 + root)
		select t).FirstOrDefault<DungeonCell>();
	}

	public List<DungeonCell> GetRoadList()
	{
		return (from t in this.DungeonCellList
		where t.Type == DungeonCellType.BAR_H || t.Type == DungeonCellType.BAR_V
		select t).ToList<DungeonCell>();
	}

	public List<DungeonCell> GetStageList()
	{
		return (from t in this.DungeonCellList
		where t.Type >= DungeonCellType.STAR_1 && t.Type <= DungeonCellType.BOSS_S
		select t).ToList<DungeonCell>();
	}

	public List<DungeonCell> GetCharmList()
	{
		return (from t in this.DungeonCellList
		where t.Type >= DungeonCellType.CHARM_1 && t.Type <= DungeonCellType.CHARM_4
		select t).ToList<DungeonCell>();
	}

	public List<DungeonCell> GetRewardList()
	{
		return (from t in this.DungeonCellList
		where t.Type >= DungeonCellType.REWORD_1 && t.Type <= DungeonCellType.REWORD_4
		select t).ToList<DungeonCell>();
	}

	private DungeonCell GetRoad(int X, int Y)
	{
		// Cells are searched as roads first, then stages, then rewards, and the first match at the
		// position wins. Start points and charm cells are never walkable.
		List<DungeonCell> roadList = this.GetRoadList();
		foreach (DungeonCell dungeonCell in roadList)
		{
			if (dungeonCell.X == X && dungeonCell.Y == Y)
			{
				return dungeonCell;
			}
		}
		List<DungeonCell> stageList = this.GetStageList();
		foreach (DungeonCell dungeonCell2 in stageList)
		{
			if (dungeonCell2.X == X && dungeonCell2.Y == Y)
			{
				return dungeonCell2;
			}
		}
		List<DungeonCell> rewardList = this.GetRewardList();
		foreach (DungeonCell dungeonCell3 in rewardList)
		{
			if (dungeonCell3.X == X && dungeonCell3.Y == Y)
			{
				return dungeonCell3;
			}
		}
		return null;
	}

	/// <summary>
	/// A single-path, depth-first walk that prefers left, then right, then down, and never goes up.
	/// Only the first unvisited neighbour found is followed. For example, from (3,0) it goes to
	/// (2,0) if that is walkable and not yet listed, and tries (4,0) and then (3,1) only if it is
	/// not. The list.Contains check stops it stepping back onto cells it already visited.
	/// </summary>
	private void GetConnectRoute(List<DungeonCell> list, DungeonCell start)
	{
		list.Add(start);
		DungeonCell road = this.GetRoad(start.X - 1, start.Y);
		if (road != null && !list.Contains(road))
		{
			this.GetConnectRoute(list, road);
		}
		else
		{
			road = this.GetRoad(start.X + 1, start.Y);
			if (road != null && !list.Contains(road))
			{
				this.GetConnectRoute(list, road);
			}
			else
			{
				road = this.GetRoad(start.X, start.Y + 1);
				if (road != null && !list.Contains(road))
				{
					this.GetConnectRoute(list, road);
				}
			}
		}
	}

	private DungeonCell GetStage(int X, int Y)
	{
		List<DungeonCell> stageList = this.GetStageList();
		foreach (DungeonCell dungeonCell in stageList)
		{
			if (dungeonCell.X == X && dungeonCell.Y == Y)
			{
				return dungeonCell;
			}
		}
		return null;
	}

	private DungeonCell GetReward(int X, int Y)
	{
		List<DungeonCell> rewardList = this.GetRewardList();
		foreach (DungeonCell dungeonCell in rewardList)
		{
			if (dungeonCell.X == X && dungeonCell.Y == Y)
			{
				return dungeonCell;
			}
		}
		return null;
	}
}
