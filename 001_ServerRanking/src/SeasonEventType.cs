// Season event kinds; the number matches the save data of each (EventSaveData = 1 ... Event6SaveData = 6).
public enum SeasonEventType
{
	NONE = 0,
	BINGO = 1,
	RALLY = 2,
	TREASURE = 3,
	MULTIPLAY = 4,
	DUNGEON = 5,
	MISSIONMANSION = 6,
}
