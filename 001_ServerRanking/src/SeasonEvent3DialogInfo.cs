/*
 * Holds the parameter set for a season event dialog: basic event fields plus map, reward, key and
 * roulette data, which SetDialogInfo installs together. The queries walk that data to total
 * treasures and stars across maps, read 1-based key entries, find maps by number or grid position
 * with neighbour helpers, and find roads inside a map. GetReachGateStarNum combines GetRoad and
 * GetConnectRoadPosition to read the star requirement of the roads touching a gate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ハロウィンイベント　ダイアログ用パラメーターセット
/// </summary>
public class SeasonEvent3DialogInfo
{
	public string Name;
	public int ID;
	public string URL;
	public string Description;
	public DateTime Start;
	public DateTime End;

	public List<Map> MapList { get; private set; }
	public Dictionary<int, E2RewardData> RewardList { get; private set; }
	public List<TresureEventStartReward> starReward { get; set; }
	public List<TresureKeyInfo> keyInfo { get; set; }
	public List<int> rouletteInfo { get; set; }

	/// <summary>
	/// Every collection starts empty rather than null, so the totals and key lookups work before
	/// SetDialogInfo is called; Start and End hold DateTime's default value.
	/// </summary>
	public SeasonEvent3DialogInfo()
	{
		Name = string.Empty;
		ID = 0;
		URL = string.Empty;
		Description = string.Empty;
		Start = new DateTime();
		End = new DateTime();
		MapList = new List<Map>();
		RewardList = new Dictionary<int, E2RewardData>();
		starReward = new List<TresureEventStartReward>();
		keyInfo = new List<TresureKeyInfo>();
		rouletteInfo = new List<int>();
	}

	/// <summary>
	/// Replaces all five collections with the references given, so later changes to the caller's
	/// lists show through here; a null argument is stored as is, and only the two total methods
	/// test MapList for null.
	/// </summary>
	public void SetDialogInfo(
		List<Map> MapList,
		Dictionary<int, E2RewardData> RewardList,
		List<TresureEventStartReward> starReward,
		List<TresureKeyInfo> keyInfo,
		List<int> rouletteInfo)
	{
		this.MapList = MapList;
		this.RewardList = RewardList;
		this.starReward = starReward;
		this.keyInfo = keyInfo;
		this.rouletteInfo = rouletteInfo;
	}

	/// <summary>
	/// 宝箱数を返す
	/// </summary>
	/// <returns>宝箱数</returns>
	public int GetTotalTreasureNum()
	{
		int n = 0;
		if (MapList != null)
		{
			foreach (Map m in MapList)
			{
				if (m.TreasureList != null)
				{
					n += m.TreasureList.Count;
				}
			}
		}
		return n;
	}

	/// <summary>
	/// 星の数を返す
	/// </summary>
	/// <returns>総獲得可能数</returns>
	public int GetTotalStarNum()
	{
		int n = 0;
		if (MapList != null)
		{
			foreach (Map m in MapList)
			{
				if (m.StageList != null)
				{
					n += m.StageList.Count;
				}
			}
		}
		// Each stage counts as three stars, so two maps with 5 and 4 stages give (5 + 4) * 3 = 27.
		return n * 3;
	}

	/// <summary>
	/// 鍵の数に対応する宝箱から出るメダルの数を返す
	/// </summary>
	/// <param name="keyNum">鍵の数</param>
	/// <returns>メダルの数</returns>
	public int GetTreasureMedalNum(int keyNum)
	{
		// keyNum is 1-based, so keyNum 1 reads keyInfo[0]; 0, negatives and anything past
		// keyInfo.Count return 0 instead of indexing.
		if (keyNum - 1 < 0 || keyNum - 1 >= keyInfo.Count)
		{
			return 0;
		}
		return keyInfo[keyNum - 1].GainMedalNum;
	}

	/// <summary>
	/// 鍵の数に対応する解除に必要な星数を返す
	/// </summary>
	/// <param name="keyNum">鍵の数</param>
	/// <returns>必要な星数</returns>
	public int GetGateOpenStarlNum(int keyNum)
	{
		if (keyNum - 1 < 0 || keyNum - 1 >= keyInfo.Count)
		{
			return 0;
		}
		return keyInfo[keyNum - 1].ClearStarNum;
	}

	/// <summary>
	/// MapNoに一致するMapデータを返す
	/// </summary>
	/// <param name="MapNo">マップ番号</param>
	/// <returns>Mapデータ(見つからなければnull)</returns>
	public Map GetMap(int MapNo)
	{
		// Linear search that returns the first map with a matching MapNo, so a later map with the
		// same number is never returned.
		foreach (Map m in MapList)
		{
			if (m.MapNo == MapNo)
			{
				return m;
			}
		}
		return null;
	}

	/// <summary>
	/// 座標が一致するMapデータを返す
	/// </summary>
	/// <param name="Pos">座標</param>
	/// <returns>Mapデータ(見つからなければnull)</returns>
	public Map GetMap(JALTAROPoint Pos)
	{
		foreach (Map m in MapList)
		{
			if (m.Pos.X == Pos.X && m.Pos.Y == Pos.Y)
			{
				return m;
			}
		}
		return null;
	}

	/// <summary>
	/// MapNoに一致するMapデータのインデックスを返す
	/// </summary>
	/// <param name="MapNo">マップ番号</param>
	/// <returns>インデックス(見つからなければ-1)</returns>
	public int GetMapIndex(int MapNo)
	{
		foreach (Map m in MapList)
		{
			if (m.MapNo == MapNo)
			{
				// Returns the index of the first matching map, or -1 when none matches.
				return MapList.IndexOf(m);
			}
		}
		return -1;
	}

	/// <summary>
	/// 指定したマップの左マップのデータを返す
	/// </summary>
	/// <param name="m">マップデータ</param>
	/// <returns>左マップ(見つからなければnull)</returns>
	public Map GetLeftMap(Map m)
	{
		// On the map grid X grows to the right and Y grows upward: left is X-1, top Y+1, right X+1
		// and bottom Y-1. Each neighbour helper returns null at the grid edge through
		// GetMap(JALTAROPoint).
		JALTAROPoint pos = new JALTAROPoint(m.Pos.X - 1, m.Pos.Y);
		return GetMap(pos);
	}

	/// <summary>
	/// 指定したマップの上マップのデータを返す
	/// </summary>
	/// <param name="m">マップデータ</param>
	/// <returns>上マップ(見つからなければnull)</returns>
	public Map GetTopMap(Map m)
	{
		JALTAROPoint pos = new JALTAROPoint(m.Pos.X, m.Pos.Y + 1);
		return GetMap(pos);
	}

	/// <summary>
	/// 指定したマップの右マップのデータを返す
	/// </summary>
	/// <param name="m">マップデータ</param>
	/// <returns>右マップ(見つからなければnull)</returns>
	public Map GetRightMap(Map m)
	{
		JALTAROPoint pos = new JALTAROPoint(m.Pos.X + 1, m.Pos.Y);
		return GetMap(pos);
	}

	/// <summary>
	/// 指定したマップの下マップのデータを返す
	/// </summary>
	/// <param name="m">マップデータ</param>
	/// <returns>下マップ(見つからなければnull)</returns>
	public Map GetBottomMap(Map m)
	{
		JALTAROPoint pos = new JALTAROPoint(m.Pos.X, m.Pos.Y - 1);
		return GetMap(pos);
	}

	/// <summary>
	/// 指定したマップの道情報を返す
	/// </summary>
	/// <param name="m">マップデータ</param>
	/// <param name="X">x座標</param>
	/// <param name="Y">y座標</param>
	/// <returns>道情報　なければnull</returns>
	public Road GetRoad(Map m, int X, int Y)
	{
		foreach (Road r in m.RoadList)
		{
			if (r.X == X && r.Y == Y)
			{
				return r;
			}
		}
		return null;
	}

	/// <summary>
	/// 指定した道情報と接している道情報の座標リストを返す
	/// </summary>
	public List<Vector2> GetConnectRoadPosition(Road road)
	{
		Vector2 left = new Vector2(road.X - 1, road.Y);
		// Road cells use the opposite vertical sense from the map grid: top is Y-1 and bottom Y+1.
		Vector2 top = new Vector2(road.X, road.Y - 1);
		Vector2 right = new Vector2(road.X + 1, road.Y);
		Vector2 bottom = new Vector2(road.X, road.Y + 1);
		List<Vector2> connectList = new List<Vector2>();
		// Each road type adds the neighbour cells its shape opens onto, and the END_ types add
		// only the side opposite their name, so END_L connects right. NONE gives an empty list.
		switch (road.Type)
		{
		case RoadType.NONE:
			// 有り得ない…
			break;
		case RoadType.CROSS:
			connectList.Add(left);
			connectList.Add(top);
			connectList.Add(right);
			connectList.Add(bottom);
			break;
		case RoadType.BAR_H:
			connectList.Add(left);
			connectList.Add(right);
			break;
		case RoadType.BAR_V:
			connectList.Add(top);
			connectList.Add(bottom);
			break;
		case RoadType.CORNER_LT:
			connectList.Add(left);
			connectList.Add(top);
			break;
		case RoadType.CORNER_TR:
			connectList.Add(top);
			connectList.Add(right);
			break;
		case RoadType.CORNER_RB:
			connectList.Add(right);
			connectList.Add(bottom);
			break;
		case RoadType.CORNER_BL:
			connectList.Add(left);
			connectList.Add(bottom);
			break;
		case RoadType.THREE_L:
			connectList.Add(left);
			connectList.Add(top);
			connectList.Add(bottom);
			break;
		case RoadType.THREE_T:
			connectList.Add(left);
			connectList.Add(top);
			connectList.Add(right);
			break;
		case RoadType.THREE_R:
			connectList.Add(top);
			connectList.Add(right);
			connectList.Add(bottom);
			break;
		case RoadType.THREE_B:
			connectList.Add(left);
			connectList.Add(right);
			connectList.Add(bottom);
			break;
		case RoadType.END_L:
			connectList.Add(right);
			break;
		case RoadType.END_T:
			connectList.Add(bottom);
			break;
		case RoadType.END_R:
			connectList.Add(left);
			break;
		case RoadType.END_B:
			connectList.Add(top);
			break;
		}
		return connectList;
	}

	/// <summary>
	/// 指定したマップに対して指定したゲートと繋がっている道を全確認して取れる最小獲得星数を返す
	/// </summary>
	/// <param name="m">確認するマップ</param>
	/// <param name="g">確認するゲート</param>
	/// <returns>取れる最小獲得星数</returns>
	public int GetReachGateStarNum(Map m, Gate g)
	{
		// Starting at int.MaxValue lets Math.Min keep the smallest OpenNum; if no neighbour cell
		// holds a road, int.MaxValue is returned.
		int starNum = int.MaxValue;
		Road startRoad = null;

		// ゲートの座標から道を逆に辿る
		startRoad = GetRoad(m, g.X, g.Y);
		List<Vector2> startConnectRoad = GetConnectRoadPosition(startRoad);
		// Checks each cell the gate's road opens onto and keeps the lowest OpenNum among the roads
		// that exist there, so neighbours with 6 and 3 give 3.
		for (int i = 0; i < startConnectRoad.Count; i++)
		{
			startRoad = GetRoad(m, (int)startConnectRoad[i].x, (int)startConnectRoad[i].y);
			if (startRoad != null)
			{
				starNum = Math.Min(starNum, startRoad.OpenNum);
			}
		}
		return starNum;
	}
}
