/*
 * Plain data for one room: its position, theme and character, the stage, mission and unlock-room
 * ids, the scenario sequences and the keys. Every list is created empty.
 */
using System.Collections.Generic;

/// <summary>
/// RoomIDとStageIDと等の紐付けや、会話のトリガー条件などを保持する管理
/// </summary>
public class MissionMansionRoomInfo
{
	public int id { get; set; }
	public int x { get; set; }
	public int floor { get; set; }
	public int mThemeID { get; set; }
	public int mCharacterID { get; set; }

	public List<int> mPuzzleStageIDs { get; set; }
	public List<int> mMissionIDs { get; set; }
	public List<int> mMissionRewardUnlockRoomIDs { get; set; }
	public List<MissionMansionScenarioSequence> mInRoomScenarios = new List<MissionMansionScenarioSequence>();
	public List<MissionMansionScenarioSequence> mMissionClearScenarios = new List<MissionMansionScenarioSequence>();
	public List<MissionMansionScenarioSequence> mCompleteScenarios = new List<MissionMansionScenarioSequence>();
	public List<int> mKeys = new List<int>();

	public MissionMansionRoomInfo()
	{
		this.mPuzzleStageIDs = new List<int>();
		this.mMissionIDs = new List<int>();
		this.mMissionRewardUnlockRoomIDs = new List<int>();
		this.mKeys = new List<int>();
	}

	/// <summary>
	/// Returns the first index where mMissionRewardUnlockRoomIDs holds the room id, or -1 when
	/// there is none; for [3, 5, 5] and id 5 it returns 1.
	/// </summary>
	public int GetMissionIndexExistKey(int _roomid)
	{
		for (int index = 0, max = mMissionRewardUnlockRoomIDs.Count; index < max; ++index)
		{
			if (mMissionRewardUnlockRoomIDs[index] == _roomid)
			{
				return index;
			}
		}
		return -1;
	}
}
