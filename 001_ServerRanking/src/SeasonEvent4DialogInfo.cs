/*
 * Holds the data for a season event dialog: map info, rewards keyed by index, and the reward-info
 * entries with a sorted copy for display. Both constructors and SetDialogInfo replace the lists
 * and then rebuild SortedMPRewardInfoList, so the sorted copy always follows the latest
 * MPRewardInfoList. Lookups go from a position in the sorted list to an MPRewardInfo, then through
 * RewardList by its RewardIndex, switching to AltRewardIndex for companion rewards the player has
 * already unlocked.
 */
using System;
using System.Collections.Generic;

public class			SeasonEvent4DialogInfo
{
    public string		Name;
	public int			ID;
	public string		URL;
	public string		Description;
	public DateTime		Start;
	public DateTime		End;
    public List<MPMapInfo>			MapInfoList { get; private set; }
    public Dictionary<int, E2RewardData>			RewardList { get; private set; }
    public List<MPRewardInfo>		MPRewardInfoList { get; private set; }
    /// <summary>
    /// Indices passed to GetTrophyFromIndex refer to this list, not to MPRewardInfoList.
    /// </summary>
    public List<MPRewardInfo>		SortedMPRewardInfoList;

    // =========================================================================
    // Methoods
    // =========================================================================
    public		SeasonEvent4DialogInfo()
    {
		Name = string.Empty;
		ID = 0;
		URL = string.Empty;
		Description = string.Empty;
		Start = new DateTime();
		End = new DateTime();

		MapInfoList = new List<MPMapInfo>();
		RewardList = new Dictionary<int, E2RewardData>();
        MPRewardInfoList = new List<MPRewardInfo>();

		CopyAndSortMPRewardInfoList();
    }

	public		SeasonEvent4DialogInfo(List<MPMapInfo> MPMapInfoList, Dictionary<int, E2RewardData> RewardList, List<MPRewardInfo> _MPRewardInfoList, int PageMax, int KeyNum, int OpenPageIndex, int OpenStageIndex)
	{
		this.MapInfoList = MPMapInfoList;
		this.RewardList = RewardList;
		this.MPRewardInfoList = _MPRewardInfoList;
		
		CopyAndSortMPRewardInfoList();
	}

	public void SetDialogInfo(List<MPMapInfo> MPMapInfoList, Dictionary<int, E2RewardData> RewardList, List<MPRewardInfo> _MPRewardInfoList)
	{
		this.MapInfoList = MPMapInfoList;
		this.RewardList = RewardList;
		this.MPRewardInfoList = _MPRewardInfoList;

		CopyAndSortMPRewardInfoList();
	}

    //	表示用にコピーしてソート
    private void CopyAndSortMPRewardInfoList()
    {
        // A new list is built, so sorting leaves the caller's MPRewardInfoList order untouched;
        // List.Sort uses MPRewardInfo's default comparison.
        SortedMPRewardInfoList = new List<MPRewardInfo>();
        foreach (var s in MPRewardInfoList)
        {
            SortedMPRewardInfoList.Add(s);
        }
        SortedMPRewardInfoList.Sort();
    }

	public E2RewardData GetTrophyFromIndex(int _index, bool enableAltReward = false)
	{
		// An index outside the sorted list throws ArgumentOutOfRangeException rather than
		// returning null.
		MPRewardInfo info = SortedMPRewardInfoList[_index];
		return GetTrophyFromInfo(info, enableAltReward);
	}
	
	public E2RewardData GetTrophyFromInfo(MPRewardInfo _info, bool enableAltReward)
	{
		E2RewardData item = null;
		// A RewardIndex with no entry leaves item null, which is returned to the caller.
		RewardList.TryGetValue(_info.RewardIndex, out item);
		if (item == null)
			return item;

		if (item.GiftSendType != 0)
		{
			// The alternate reward replaces the main one only when the caller asks for it, the
			// reward is GiftSendType 5 with ItemType 2, a player exists, and that player has
			// already unlocked the companion with this ItemId.
			if (enableAltReward &&
				item.GiftSendType == 5 &&
				item.ItemType == 2 &&
				SingletonMonoBehaviour<GameMain>.Instance.mPlayer != null &&
				SingletonMonoBehaviour<GameMain>.Instance.mPlayer.IsCompanionUnlock(item.ItemId))
			{
				// If AltRewardIndex has no entry the result is null, not the original reward.
				RewardList.TryGetValue(_info.AltRewardIndex, out item);
				if (item == null)
					return item;
			}
		}

		return item;
	}
}
