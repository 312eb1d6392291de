/*
 * Holds display data for an event dialog: name, ID, link, description and start and end times,
 * plus event info and a reward table keyed by int. The constructor fills every field with an empty
 * value so that none starts null. SetDialogInfo replaces the event info and the reward table
 * together.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class PlanetTourEventDialogInfo
{
	public string Name;
	public int ID;
	public string URL;
	public string Description;
	public DateTime Start;
	public DateTime End;
	
	public static readonly int PlayableLevelMax = 5;
	public static readonly int RewatdMax = 10;
	public static readonly int LevelSegment = 500;

	public PlanetTourEventDialogInfo()
	{
		Name = String.Empty;
		ID = 0;
		URL = String.Empty;
		Description = String.Empty;
		Start = new DateTime();
		End = new DateTime();

		PlanetTourInfo = new PlanetTourEventInfo();
		RewardList = new Dictionary<int,E2RewardData>();
	}
	
	public PlanetTourEventInfo PlanetTourInfo {get;private set;}
	public Dictionary<int,E2RewardData> RewardList {get;private set;}
	
	public void SetDialogInfo(PlanetTourEventInfo info, Dictionary<int,E2RewardData> RewardList)
	{
		this.PlanetTourInfo = info;
		this.RewardList = RewardList;
	}
}
