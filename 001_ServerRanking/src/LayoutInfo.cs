/*
 * Groups placement data into three lists by block kind, and Add routes each block into the
 * matching list by its runtime type.
 */
using System.Collections.Generic;
using UnityEngine;

// 配置情報
public class LayoutInfo : BaseEventData<LayoutInfo>
{
	public LayoutInfo()
	{
		// Starts with empty lists so that Add can append without null checks.
		this.RoadInfoList = new List<RoadInfo>();
		this.StageInfoList = new List<StageInfo>();
		this.CharmInfoList = new List<CharmInfo>();
	}

	/// <summary>
	/// Stores the given list references as they are, so later Add calls change the caller's own
	/// lists.
	/// </summary>
	public LayoutInfo(List<RoadInfo> RoadInfoList ,List<StageInfo> StageInfoList ,List<CharmInfo> CharmInfoList)
	{
		this.RoadInfoList = RoadInfoList;
		this.StageInfoList = StageInfoList;
		this.CharmInfoList = CharmInfoList;
	}

	public List<RoadInfo>  RoadInfoList{get; set;}				// 土台
	public List<StageInfo> StageInfoList{get; set;}				// 物体
	public List<CharmInfo> CharmInfoList{get; set;}				// チャーム

	// Layouts named by MapInfo.LayoutType (MapInfoExtension); this build carries no preset layout data.
	public static readonly LayoutInfo Layout1 = new LayoutInfo(), Layout2 = new LayoutInfo(), Layout3 = new LayoutInfo(), Layout4 = new LayoutInfo(), Layout5 = new LayoutInfo();

	/// <summary>
	/// A block that is none of the three types, or is null, is ignored.
	/// </summary>
	public void Add(BrockInfo block)
	{
		RoadInfo   road   = block as RoadInfo;
		StageInfo  stage  = block as StageInfo;
		CharmInfo  charm  = block as CharmInfo;
		
		if (road != null) {
			this.RoadInfoList.Add(road);
		}
		else if (stage != null) {
			this.StageInfoList.Add(stage);
		}
		else if (charm != null) {
			this.CharmInfoList.Add(charm);
		}
	}
}
