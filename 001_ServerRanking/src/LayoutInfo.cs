using System.Collections.Generic;
using UnityEngine;
using Neko;

// 配置情報
public class LayoutInfo : BaseEventData<LayoutInfo>
{
	public LayoutInfo()
	{
		this.RoadInfoList = new List<RoadInfo>();
		this.StageInfoList = new List<StageInfo>();
		this.CharmInfoList = new List<CharmInfo>();
	}

	public LayoutInfo(List<RoadInfo> RoadInfoList ,List<StageInfo> StageInfoList ,List<CharmInfo> CharmInfoList)
	{
		this.RoadInfoList = RoadInfoList;
		this.StageInfoList = StageInfoList;
		this.CharmInfoList = CharmInfoList;
	}

	public List<RoadInfo>  RoadInfoList{get; set;}				// 土台
	public List<StageInfo> StageInfoList{get; set;}				// 物体
	public List<CharmInfo> CharmInfoList{get; set;}				// チャーム

	/// <summary>
	/// Each block goes into exactly one list, picked by its runtime type with road checked first; a
	/// block of none of the three types is dropped silently.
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
