/*
 * Holds one event's display details together with its page maps and reward table.
 * ResetEventSaveData sizes its save lists from MapInfoList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class SeasonEvent2DialogInfo{

	public string Name;
	public int ID;
	public string URL;
	public string Description;
	public DateTime Start;
	public DateTime End;

	public SeasonEvent2DialogInfo (){
		this.Name = string.Empty;
		this.ID = 0;
		this.URL = string.Empty;
		this.Description = string.Empty;
		this.Start = new DateTime();
		this.End = new DateTime();
		this.MapInfoList = new List<MapInfo>();
		this.RewardList = new Dictionary<int, E2RewardData>();
	}

	/// <summary>
	/// Only the two lists are set here; Name, ID, URL and the other fields keep their type
	/// defaults, unlike the parameterless constructor.
	/// </summary>
	public SeasonEvent2DialogInfo (List<MapInfo>MapInfoList, Dictionary<int, E2RewardData> RewardList, int PageMax, int KeyNum, int OpenPageIndex, int OpenStageIndex){
		this.MapInfoList = MapInfoList;
		this.RewardList = RewardList;
	}

	public List<MapInfo> MapInfoList
	{
		get;
		private set;
	}
	public Dictionary<int, E2RewardData> RewardList
	{
		get;
		private set;
	}

	/// <summary>
	/// Replaces both references without copying, so later changes to the passed lists are visible
	/// here.
	/// </summary>
	public void SetDialogInfo(List<MapInfo> MapInfoList, Dictionary <int, E2RewardData> RewardList){
		this.MapInfoList = MapInfoList;
		this.RewardList = RewardList;
	}

}
