// Cell of a dungeon map. Stages run STAR_1..BOSS_S (STAGE_1 is the same cell), the stage index being the type less 4
// (SeasonEvent5Dialog, Event5SaveData) or less STAR_1 (DungeonMap, View_DungeonMap); start points are 17 + root.
public enum DungeonCellType
{
	NONE = 0,
	BAR_H = 1,
	BAR_V = 2,
	STAR_1 = 4,
	STAGE_1 = STAR_1,
	STAR_2 = 5,
	STAR_3 = 6,
	STAR_4 = 7,
	BOSS_S = 8,
	CHARM_1 = 9,
	CHARM_2 = 10,
	CHARM_3 = 11,
	CHARM_4 = 12,
	REWORD_1 = 13,
	REWORD_2 = 14,
	REWORD_3 = 15,
	REWORD_4 = 16,
	START_00 = 17,
	START_01 = 18,
	START_02 = 19,
	START_03 = 20,
}
