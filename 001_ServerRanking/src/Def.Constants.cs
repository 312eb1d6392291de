/*
 * Holds the game's fixed data as static fields of the partial class Def: a long table of
 * tutorial-step rows, version strings built from numbers, message colors, sorting orders and Z
 * depths, board geometry and motion timing, score values, direction and image lookup tables, and
 * continue-step rows. Every field is set by the static initializer before any of them is first
 * read. None of the initializers here names another static field of Def, so the unspecified order
 * of initializers across the parts of a partial class does not affect them. Most fields are
 * neither const nor readonly, so any code can reassign them and every later reader sees the new
 * value. The readonly arrays fix only the reference, and their elements stay writable.
 */
using UnityEngine;

public static partial class Def
{
	/// <summary>
	/// Each row passes eight positional constructor arguments: a flag, a string key, two more
	/// flags, an int, a Def.TUTORIAL_INDEX value, a float and a final flag. Every row whose first
	/// flag is false carries string.Empty. Within a run that shares a key prefix, the
	/// TUTORIAL_INDEX argument steps through numbered members and the run's last row passes NONE;
	/// for example, Tut1_0 to Tut1_4 pass LEVEL1_1 to LEVEL1_5 and Tut1_5 passes NONE. The same key
	/// can recur in separate runs with a different int. Rows carry no index of their own, so any
	/// code that reads a row by position sees every later row shift if one is inserted or removed.
	/// </summary>
	public static readonly Def.TutorialStartData[] TUTORIAL_START_DATA = new Def.TutorialStartData[]
	{
		new Def.TutorialStartData(false, string.Empty, false, false, 0, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "Tut_PrologueAfter", false, false, 0, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "Tut1_0", true, true, 1, Def.TUTORIAL_INDEX.LEVEL1_1, 0f, true),
		new Def.TutorialStartData(true, "Tut1_1", true, false, 1, Def.TUTORIAL_INDEX.LEVEL1_2, 0f, true),
		new Def.TutorialStartData(true, "Tut1_2", true, false, 1, Def.TUTORIAL_INDEX.LEVEL1_3, 0f, true),
		new Def.TutorialStartData(true, "Tut1_3", true, true, 1, Def.TUTORIAL_INDEX.LEVEL1_4, 0f, true),
		new Def.TutorialStartData(true, "Tut1_4", true, true, 1, Def.TUTORIAL_INDEX.LEVEL1_5, 0f, true),
		new Def.TutorialStartData(true, "Tut1_5", true, true, 1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, 1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "Tut2_0", true, true, 2, Def.TUTORIAL_INDEX.LEVEL2_1, 0f, true),
		new Def.TutorialStartData(true, "Tut2_1", true, false, 2, Def.TUTORIAL_INDEX.LEVEL2_2, 0f, true),
		new Def.TutorialStartData(true, "Tut2_2", true, false, 2, Def.TUTORIAL_INDEX.LEVEL2_3, 0f, true),
		new Def.TutorialStartData(true, "Tut2_3", true, true, 2, Def.TUTORIAL_INDEX.LEVEL2_4, 0f, true),
		new Def.TutorialStartData(true, "Tut2_4", true, false, 2, Def.TUTORIAL_INDEX.LEVEL2_5, 0f, true),
		new Def.TutorialStartData(true, "Tut2_5", true, false, 2, Def.TUTORIAL_INDEX.LEVEL2_6, 0f, true),
		new Def.TutorialStartData(true, "Tut2_6", true, true, 2, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "Tut3_0", true, true, 3, Def.TUTORIAL_INDEX.LEVEL3_1, 0f, true),
		new Def.TutorialStartData(true, "Tut3_1", true, false, 3, Def.TUTORIAL_INDEX.LEVEL3_2, 0f, true),
		new Def.TutorialStartData(true, "Tut3_2", true, false, 3, Def.TUTORIAL_INDEX.LEVEL3_3, 0f, true),
		new Def.TutorialStartData(true, "Tut3_3", true, true, 3, Def.TUTORIAL_INDEX.LEVEL3_4, 0f, true),
		new Def.TutorialStartData(true, "Tut3_4", true, true, 3, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "Tut4_0", true, true, 4, Def.TUTORIAL_INDEX.LEVEL4_1, 0f, true),
		new Def.TutorialStartData(true, "Tut4_1", true, false, 4, Def.TUTORIAL_INDEX.LEVEL4_2, 0f, true),
		new Def.TutorialStartData(true, "Tut4_2", true, false, 4, Def.TUTORIAL_INDEX.LEVEL4_3, 0f, true),
		new Def.TutorialStartData(true, "Tut4_3", true, true, 4, Def.TUTORIAL_INDEX.LEVEL4_4, 0f, true),
		new Def.TutorialStartData(true, "Tut4_4", true, true, 4, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "Tut5_0", true, false, 5, Def.TUTORIAL_INDEX.LEVEL5_1, 0f, true),
		new Def.TutorialStartData(true, "Tut5_1", true, true, 5, Def.TUTORIAL_INDEX.LEVEL5_2, 0f, true),
		new Def.TutorialStartData(true, "Tut5_2", true, true, 5, Def.TUTORIAL_INDEX.LEVEL5_3, 0f, true),
		new Def.TutorialStartData(true, "Tut5_3", true, false, 5, Def.TUTORIAL_INDEX.LEVEL5_4, 0f, true),
		new Def.TutorialStartData(true, "Tut5_4", true, true, 5, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "Tut6_0", true, true, 6, Def.TUTORIAL_INDEX.LEVEL6_1, 0f, true),
		new Def.TutorialStartData(true, "Tut6_1", true, true, 6, Def.TUTORIAL_INDEX.LEVEL6_2, 0f, true),
		new Def.TutorialStartData(true, "Tut6_2", true, false, 6, Def.TUTORIAL_INDEX.LEVEL6_3, 0f, true),
		new Def.TutorialStartData(true, "Tut6_3", true, true, 6, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutCollection_0", true, true, -1, Def.TUTORIAL_INDEX.COLLECTION_1, -160f, true),
		new Def.TutorialStartData(true, "TutCollection_1", true, true, -1, Def.TUTORIAL_INDEX.COLLECTION_MAINMENU, -160f, true),
		new Def.TutorialStartData(true, "TutBooster_0", true, true, -1, Def.TUTORIAL_INDEX.BOOSTER_1, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_1", true, true, -1, Def.TUTORIAL_INDEX.BOOSTER_2, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_2", true, true, -1, Def.TUTORIAL_INDEX.BOOSTER_3, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_3", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutIngredient_0", true, true, 8, Def.TUTORIAL_INDEX.INGREDIENT_1, 0f, true),
		new Def.TutorialStartData(true, "TutIngredient_1", true, true, 8, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutColorTile_0", true, true, 16, Def.TUTORIAL_INDEX.COLORTILE_1, 0f, true),
		new Def.TutorialStartData(true, "TutColorTile_1", true, true, 16, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutCookie_0", true, true, 19, Def.TUTORIAL_INDEX.COOKIE_1, 0f, true),
		new Def.TutorialStartData(true, "TutCookie_1", true, true, 19, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutTime_0", true, true, 20, Def.TUTORIAL_INDEX.TIME_1, 0f, true),
		new Def.TutorialStartData(true, "TutTime_1", true, true, 20, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutRoadBlock_0", true, true, -1, Def.TUTORIAL_INDEX.ROADBLOCK_1, 0f, true),
		new Def.TutorialStartData(true, "TutRoadBlock_1", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutMap1Clear_0", true, true, -1, Def.TUTORIAL_INDEX.MAP1CLEAR_1, 0f, true),
		new Def.TutorialStartData(true, "TutMap1Clear_1", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutCompanion_0", true, true, -1, Def.TUTORIAL_INDEX.COMPANION_1, 0f, true),
		new Def.TutorialStartData(true, "TutCompanion_1", true, true, -1, Def.TUTORIAL_INDEX.COMPANION_2, 0f, true),
		new Def.TutorialStartData(true, "TutCompanion_2", true, true, -1, Def.TUTORIAL_INDEX.COMPANION_3, 0f, true),
		new Def.TutorialStartData(true, "TutCompanion_3", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutJelly2_0", true, true, 31, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutCookie2_0", true, true, 32, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutRapping_0", true, true, 41, Def.TUTORIAL_INDEX.RAPPING_1, 0f, true),
		new Def.TutorialStartData(true, "TutRapping_1", true, true, 41, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutSpecialEaten_0", true, true, -1, Def.TUTORIAL_INDEX.SPECIALEATEN_1, 0f, true),
		new Def.TutorialStartData(true, "TutSpecialEaten_1", true, true, -1, Def.TUTORIAL_INDEX.SPECIALEATEN_2, 0f, true),
		new Def.TutorialStartData(true, "TutSpecialEaten_2", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutSpecialComboEaten_0", true, true, -1, Def.TUTORIAL_INDEX.SPECIALCOMBOEATEN_1, 0f, true),
		new Def.TutorialStartData(true, "TutSpecialComboEaten_1", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutEventSession", true, true, -1, Def.TUTORIAL_INDEX.NONE, -35f, true),
		new Def.TutorialStartData(true, "TutWater_0", true, true, -1, Def.TUTORIAL_INDEX.WATER_1, 0f, true),
		new Def.TutorialStartData(true, "TutWater_1", true, true, -1, Def.TUTORIAL_INDEX.WATER_2, 0f, true),
		new Def.TutorialStartData(true, "TutWater_2", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutLayeredGimmick_0", true, true, 129, Def.TUTORIAL_INDEX.LAYERED_GIMMICK_1, 0f, true),
		new Def.TutorialStartData(true, "TutLayeredGimmick_1", true, true, 129, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutJelly3_0", true, true, 151, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_0", true, true, 181, Def.TUTORIAL_INDEX.TIMER_1, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_1", true, true, 181, Def.TUTORIAL_INDEX.TIMER_2, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_2", true, true, 181, Def.TUTORIAL_INDEX.TIMER_3, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_3", true, true, 181, Def.TUTORIAL_INDEX.TIMER_4, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_4", true, true, 181, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_3_0", true, true, -1, Def.TUTORIAL_INDEX.BOOSTER_3_1, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_3_1", true, true, -1, Def.TUTORIAL_INDEX.BOOSTER_3_2, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_3_2", true, true, -1, Def.TUTORIAL_INDEX.BOOSTER_3_3, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.BOOSTER_3_4, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_5_0", true, true, -1, Def.TUTORIAL_INDEX.BOOSTER_5_1, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_5_1", true, true, -1, Def.TUTORIAL_INDEX.BOOSTER_5_2, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_5_2", true, true, -1, Def.TUTORIAL_INDEX.BOOSTER_5_3, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.BOOSTER_5_4, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_6_0", true, true, -1, Def.TUTORIAL_INDEX.BOOSTER_6_1, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_6_1", true, true, -1, Def.TUTORIAL_INDEX.BOOSTER_6_2, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_6_2", true, true, -1, Def.TUTORIAL_INDEX.BOOSTER_6_3, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.BOOSTER_6_4, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, 180, Def.TUTORIAL_INDEX.NONE, 0f, false),
		new Def.TutorialStartData(true, "TutBooster_7_0", true, true, -1, Def.TUTORIAL_INDEX.BOOSTER_7_1, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_7_1", true, false, -1, Def.TUTORIAL_INDEX.BOOSTER_7_2, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_7_2", true, true, -1, Def.TUTORIAL_INDEX.BOOSTER_7_3, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_7_3", true, true, -1, Def.TUTORIAL_INDEX.BOOSTER_7_4, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_7_4", true, true, -1, Def.TUTORIAL_INDEX.BOOSTER_7_5, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_7_5", true, true, -1, Def.TUTORIAL_INDEX.BOOSTER_7_6, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.BOOSTER_7_7, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.BOOSTER_7_8, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.BOOSTER_7_9, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_7_9", true, false, -1, Def.TUTORIAL_INDEX.BOOSTER_7_10, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_7_10", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_0", true, true, 211, Def.TUTORIAL_INDEX.HUGHEART_1, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_1", true, true, 211, Def.TUTORIAL_INDEX.HUGHEART_2, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_2", true, false, 211, Def.TUTORIAL_INDEX.HUGHEART_3, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_3", true, false, 211, Def.TUTORIAL_INDEX.HUGHEART_4, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_4", true, true, 211, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_0", true, true, 8060, Def.TUTORIAL_INDEX.HUGHEART_EV_1, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_1", true, true, 8060, Def.TUTORIAL_INDEX.HUGHEART_EV_2, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_2", true, false, 8060, Def.TUTORIAL_INDEX.HUGHEART_EV_3, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_3", true, false, 8060, Def.TUTORIAL_INDEX.HUGHEART_EV_4, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_4", true, true, 8060, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutJewel_0", true, false, 241, Def.TUTORIAL_INDEX.JEWEL_1, 0f, true),
		new Def.TutorialStartData(true, "TutJewel_1", true, true, 241, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutJewel_2_0", true, true, 243, Def.TUTORIAL_INDEX.JEWEL_2_1, 0f, true),
		new Def.TutorialStartData(true, "TutJewel_2_1", true, true, 243, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_0", true, true, 8115, Def.TUTORIAL_INDEX.HUGHEART_EV2_1, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_1", true, true, 8115, Def.TUTORIAL_INDEX.HUGHEART_EV2_2, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_2", true, false, 8115, Def.TUTORIAL_INDEX.HUGHEART_EV2_3, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_3", true, false, 8115, Def.TUTORIAL_INDEX.HUGHEART_EV2_4, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_4", true, true, 8115, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutFirstGem_0", true, true, -1, Def.TUTORIAL_INDEX.FIRST_GEM_1, 0f, true),
		new Def.TutorialStartData(true, "TutFirstGem_1", true, true, -1, Def.TUTORIAL_INDEX.FIRST_GEM_2, 0f, true),
		new Def.TutorialStartData(true, "TutFirstGem_2", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutFCookie_0", true, false, 271, Def.TUTORIAL_INDEX.FCOOKIE_1, 0f, true),
		new Def.TutorialStartData(true, "TutFCookie_1", true, true, 271, Def.TUTORIAL_INDEX.FCOOKIE_2, 0f, true),
		new Def.TutorialStartData(true, "TutFCookie_2", true, true, 271, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutJewel_0", true, false, 8300, Def.TUTORIAL_INDEX.JEWEL_EV_1, 0f, true),
		new Def.TutorialStartData(true, "TutJewel_1", true, true, 8300, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutRapping2_0", true, true, 331, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutJewel_0", true, false, 8500, Def.TUTORIAL_INDEX.JEWEL_EV2_1, 0f, true),
		new Def.TutorialStartData(true, "TutJewel_1", true, true, 8500, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_0", true, true, 8455, Def.TUTORIAL_INDEX.HUGHEART_EV3_1, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_1", true, true, 8455, Def.TUTORIAL_INDEX.HUGHEART_EV3_2, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_2", true, false, 8455, Def.TUTORIAL_INDEX.HUGHEART_EV3_3, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_3", true, false, 8455, Def.TUTORIAL_INDEX.HUGHEART_EV3_4, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_4", true, true, 8455, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_0", true, true, 8477, Def.TUTORIAL_INDEX.HUGHEART_EV4_1, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_1", true, true, 8477, Def.TUTORIAL_INDEX.HUGHEART_EV4_2, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_2", true, false, 8477, Def.TUTORIAL_INDEX.HUGHEART_EV4_3, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_3", true, false, 8477, Def.TUTORIAL_INDEX.HUGHEART_EV4_4, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_4", true, true, 8477, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutWarp_0", true, true, 361, Def.TUTORIAL_INDEX.WARP_1, 0f, true),
		new Def.TutorialStartData(true, "TutWarp_1", true, true, 361, Def.TUTORIAL_INDEX.WARP_2, 0f, true),
		new Def.TutorialStartData(true, "TutWarp_2", true, false, 361, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutJewel_0", true, false, 8600, Def.TUTORIAL_INDEX.JEWEL_EV3_1, 0f, true),
		new Def.TutorialStartData(true, "TutJewel_1", true, true, 8600, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutFCookie_0", true, false, 8601, Def.TUTORIAL_INDEX.FCOOKIE_EV_1, 0f, false),
		new Def.TutorialStartData(true, "TutFCookie_1", true, true, 8601, Def.TUTORIAL_INDEX.FCOOKIE_EV_2, 0f, false),
		new Def.TutorialStartData(true, "TutFCookie_2", true, true, 8601, Def.TUTORIAL_INDEX.NONE, 0f, false),
		new Def.TutorialStartData(true, "TutWarp_0", true, true, 8550, Def.TUTORIAL_INDEX.WARP_EV_1, 0f, true),
		new Def.TutorialStartData(true, "TutWarp_1", true, true, 8550, Def.TUTORIAL_INDEX.WARP_EV_2, 0f, true),
		new Def.TutorialStartData(true, "TutWarp_2", true, false, 8550, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_0", true, true, 391, Def.TUTORIAL_INDEX.GROWNUP_1, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_1", true, false, 391, Def.TUTORIAL_INDEX.GROWNUP_2, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_2", true, true, 391, Def.TUTORIAL_INDEX.GROWNUP_3, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_3", true, false, 391, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutJewel_0", true, false, 8652, Def.TUTORIAL_INDEX.JEWEL_EV4_1, 0f, true),
		new Def.TutorialStartData(true, "TutJewel_1", true, true, 8652, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_0", true, true, 8658, Def.TUTORIAL_INDEX.HUGHEART_EV5_1, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_1", true, true, 8658, Def.TUTORIAL_INDEX.HUGHEART_EV5_2, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_2", true, false, 8658, Def.TUTORIAL_INDEX.HUGHEART_EV5_3, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_3", true, false, 8658, Def.TUTORIAL_INDEX.HUGHEART_EV5_4, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_4", true, true, 8658, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutJewel_0", true, false, 8701, Def.TUTORIAL_INDEX.JEWEL_EV5_1, 0f, true),
		new Def.TutorialStartData(true, "TutJewel_1", true, true, 8701, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_0", true, false, 421, Def.TUTORIAL_INDEX.ROCKET_1, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_1", true, true, 421, Def.TUTORIAL_INDEX.ROCKET_2, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_2", true, false, 421, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_0", true, false, 8751, Def.TUTORIAL_INDEX.ROCKET_EV1_1, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_1", true, true, 8751, Def.TUTORIAL_INDEX.ROCKET_EV1_2, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_2", true, false, 8751, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_0", true, true, 8754, Def.TUTORIAL_INDEX.GROWNUP_EV1_1, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_1", true, false, 8754, Def.TUTORIAL_INDEX.GROWNUP_EV1_2, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_2", true, true, 8754, Def.TUTORIAL_INDEX.GROWNUP_EV1_3, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_3", true, false, 8754, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_0", true, true, 8801, Def.TUTORIAL_INDEX.GROWNUP_EV2_1, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_1", true, false, 8801, Def.TUTORIAL_INDEX.GROWNUP_EV2_2, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_2", true, true, 8801, Def.TUTORIAL_INDEX.GROWNUP_EV2_3, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_3", true, false, 8801, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutFCookie_0", true, false, 8803, Def.TUTORIAL_INDEX.FCOOKIE_EV2_1, 0f, true),
		new Def.TutorialStartData(true, "TutFCookie_1", true, true, 8803, Def.TUTORIAL_INDEX.FCOOKIE_EV2_2, 0f, true),
		new Def.TutorialStartData(true, "TutFCookie_2", true, true, 8803, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutRoadBlock_0", true, true, -1, Def.TUTORIAL_INDEX.ROADBLOCK_NEW_1, 0f, true),
		new Def.TutorialStartData(true, "TutRoadBlock_1", true, true, -1, Def.TUTORIAL_INDEX.ROADBLOCK_NEW_2, 0f, true),
		new Def.TutorialStartData(true, "TutRoadBlock_2", true, true, -1, Def.TUTORIAL_INDEX.ROADBLOCK_NEW_3, 0f, true),
		new Def.TutorialStartData(true, "TutRoadBlock_3", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutRoadBlock_Reward_0", true, true, -1, Def.TUTORIAL_INDEX.ROADBLOCK_REWARD_1, 0f, true),
		new Def.TutorialStartData(true, "TutRoadBlock_Reward_1", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_0", true, true, 8850, Def.TUTORIAL_INDEX.HUGHEART_EV6_1, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_1", true, true, 8850, Def.TUTORIAL_INDEX.HUGHEART_EV6_2, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_2", true, false, 8850, Def.TUTORIAL_INDEX.HUGHEART_EV6_3, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_3", true, false, 8850, Def.TUTORIAL_INDEX.HUGHEART_EV6_4, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_4", true, true, 8850, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_0", true, false, 8900, Def.TUTORIAL_INDEX.ROCKET_EV2_1, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_1", true, true, 8900, Def.TUTORIAL_INDEX.ROCKET_EV2_2, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_2", true, false, 8900, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_0", true, true, 8951, Def.TUTORIAL_INDEX.HUGHEART_EV7_1, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_1", true, true, 8951, Def.TUTORIAL_INDEX.HUGHEART_EV7_2, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_2", true, false, 8951, Def.TUTORIAL_INDEX.HUGHEART_EV7_3, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_3", true, false, 8951, Def.TUTORIAL_INDEX.HUGHEART_EV7_4, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_4", true, true, 8951, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutTrialEventSession", true, true, -1, Def.TUTORIAL_INDEX.NONE, -160f, true),
		new Def.TutorialStartData(true, "TutGrown_0", true, true, 4000, Def.TUTORIAL_INDEX.GROWNUP_EV3_1, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_1", true, false, 4000, Def.TUTORIAL_INDEX.GROWNUP_EV3_2, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_2", true, true, 4000, Def.TUTORIAL_INDEX.GROWNUP_EV3_3, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_3", true, false, 4000, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_0", true, false, 511, Def.TUTORIAL_INDEX.POPCORN_1, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_1", true, false, 511, Def.TUTORIAL_INDEX.POPCORN_2, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_2", true, true, 511, Def.TUTORIAL_INDEX.POPCORN_3, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_3", true, false, 511, Def.TUTORIAL_INDEX.POPCORN_4, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_4", true, false, 511, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_0", true, true, 9001, Def.TUTORIAL_INDEX.HUGHEART_EV8_1, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_1", true, true, 9001, Def.TUTORIAL_INDEX.HUGHEART_EV8_2, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_2", true, false, 9001, Def.TUTORIAL_INDEX.HUGHEART_EV8_3, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_3", true, false, 9001, Def.TUTORIAL_INDEX.HUGHEART_EV8_4, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_4", true, true, 9001, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_0", true, false, 4005, Def.TUTORIAL_INDEX.ROCKET_EV3_1, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_1", true, true, 4005, Def.TUTORIAL_INDEX.ROCKET_EV3_2, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_2", true, false, 4005, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_0", true, true, 541, Def.TUTORIAL_INDEX.GUMMY_1, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_1", true, false, 541, Def.TUTORIAL_INDEX.GUMMY_2, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_2", true, false, 541, Def.TUTORIAL_INDEX.GUMMY_3, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_3", true, false, 541, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_0", true, false, 9100, Def.TUTORIAL_INDEX.POPCORN_EV1_1, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_1", true, false, 9100, Def.TUTORIAL_INDEX.POPCORN_EV1_2, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_2", true, true, 9100, Def.TUTORIAL_INDEX.POPCORN_EV1_3, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_3", true, false, 9100, Def.TUTORIAL_INDEX.POPCORN_EV1_4, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_4", true, false, 9100, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_0", true, true, 9101, Def.TUTORIAL_INDEX.HUGHEART_EV9_1, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_1", true, true, 9101, Def.TUTORIAL_INDEX.HUGHEART_EV9_2, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_2", true, false, 9101, Def.TUTORIAL_INDEX.HUGHEART_EV9_3, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_3", true, false, 9101, Def.TUTORIAL_INDEX.HUGHEART_EV9_4, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_4", true, true, 9101, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutJewel_0", true, false, 9150, Def.TUTORIAL_INDEX.JEWEL_EV6_1, 0f, true),
		new Def.TutorialStartData(true, "TutJewel_1", true, true, 9150, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_0", true, false, 9178, Def.TUTORIAL_INDEX.ROCKET_EV4_1, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_1", true, true, 9178, Def.TUTORIAL_INDEX.ROCKET_EV4_2, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_2", true, false, 9178, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_0", true, true, 9181, Def.TUTORIAL_INDEX.GROWNUP_EV4_1, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_1", true, false, 9181, Def.TUTORIAL_INDEX.GROWNUP_EV4_2, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_2", true, true, 9181, Def.TUTORIAL_INDEX.GROWNUP_EV4_3, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_3", true, false, 9181, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutWarp_0", true, true, 9186, Def.TUTORIAL_INDEX.WARP_EV2_1, 0f, true),
		new Def.TutorialStartData(true, "TutWarp_1", true, true, 9186, Def.TUTORIAL_INDEX.WARP_EV2_2, 0f, true),
		new Def.TutorialStartData(true, "TutWarp_2", true, false, 9186, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutFCookie_0", true, false, 4010, Def.TUTORIAL_INDEX.FCOOKIE_EV3_1, 0f, true),
		new Def.TutorialStartData(true, "TutFCookie_1", true, true, 4010, Def.TUTORIAL_INDEX.FCOOKIE_EV3_2, 0f, true),
		new Def.TutorialStartData(true, "TutFCookie_2", true, true, 4010, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_0", true, true, 9200, Def.TUTORIAL_INDEX.GROWNUP_EV5_1, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_1", true, false, 9200, Def.TUTORIAL_INDEX.GROWNUP_EV5_2, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_2", true, true, 9200, Def.TUTORIAL_INDEX.GROWNUP_EV5_3, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_3", true, false, 9200, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_0", true, true, 9250, Def.TUTORIAL_INDEX.GUMMY_EV1_1, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_1", true, false, 9250, Def.TUTORIAL_INDEX.GUMMY_EV1_2, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_2", true, false, 9250, Def.TUTORIAL_INDEX.GUMMY_EV1_3, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_3", true, false, 9250, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_0", true, true, 4015, Def.TUTORIAL_INDEX.HUGHEART_EV10_1, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_1", true, true, 4015, Def.TUTORIAL_INDEX.HUGHEART_EV10_2, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_2", true, false, 4015, Def.TUTORIAL_INDEX.HUGHEART_EV10_3, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_3", true, false, 4015, Def.TUTORIAL_INDEX.HUGHEART_EV10_4, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_4", true, true, 4015, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutWarp_0", true, true, 4020, Def.TUTORIAL_INDEX.WARP_EV3_1, 0f, true),
		new Def.TutorialStartData(true, "TutWarp_1", true, true, 4020, Def.TUTORIAL_INDEX.WARP_EV3_2, 0f, true),
		new Def.TutorialStartData(true, "TutWarp_2", true, false, 4020, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_0", true, true, 601, Def.TUTORIAL_INDEX.SECRET_CANDY_1, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_1", true, false, 601, Def.TUTORIAL_INDEX.SECRET_CANDY_2, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_2", true, true, 601, Def.TUTORIAL_INDEX.SECRET_CANDY_3, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_3", true, true, 601, Def.TUTORIAL_INDEX.SECRET_CANDY_4, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_4", true, true, 601, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_0", true, true, 9351, Def.TUTORIAL_INDEX.GROWNUP_EV6_1, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_1", true, false, 9351, Def.TUTORIAL_INDEX.GROWNUP_EV6_2, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_2", true, true, 9351, Def.TUTORIAL_INDEX.GROWNUP_EV6_3, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_3", true, false, 9351, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_0", true, true, 9352, Def.TUTORIAL_INDEX.TIMER_EV1_1, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_1", true, true, 9352, Def.TUTORIAL_INDEX.TIMER_EV1_2, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_2", true, true, 9352, Def.TUTORIAL_INDEX.TIMER_EV1_3, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_3", true, true, 9352, Def.TUTORIAL_INDEX.TIMER_EV1_4, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_4", true, true, 9352, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_0", true, true, 9400, Def.TUTORIAL_INDEX.HUGHEART_EV11_1, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_1", true, true, 9400, Def.TUTORIAL_INDEX.HUGHEART_EV11_2, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_2", true, false, 9400, Def.TUTORIAL_INDEX.HUGHEART_EV11_3, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_3", true, false, 9400, Def.TUTORIAL_INDEX.HUGHEART_EV11_4, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_4", true, true, 9400, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_0", true, false, 4025, Def.TUTORIAL_INDEX.POPCORN_EV2_1, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_1", true, false, 4025, Def.TUTORIAL_INDEX.POPCORN_EV2_2, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_2", true, true, 4025, Def.TUTORIAL_INDEX.POPCORN_EV2_3, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_3", true, false, 4025, Def.TUTORIAL_INDEX.POPCORN_EV2_4, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_4", true, false, 4025, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutWarp_0", true, true, 4030, Def.TUTORIAL_INDEX.WARP_EV4_1, 0f, true),
		new Def.TutorialStartData(true, "TutWarp_1", true, true, 4030, Def.TUTORIAL_INDEX.WARP_EV4_2, 0f, true),
		new Def.TutorialStartData(true, "TutWarp_2", true, false, 4030, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_0", true, true, 631, Def.TUTORIAL_INDEX.LEMONADE_1, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_1", true, true, 631, Def.TUTORIAL_INDEX.LEMONADE_2, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_2", true, false, 631, Def.TUTORIAL_INDEX.LEMONADE_3, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_3", true, true, 631, Def.TUTORIAL_INDEX.LEMONADE_4, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_4", true, true, 631, Def.TUTORIAL_INDEX.LEMONADE_5, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_5", true, true, 631, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_0", true, true, 9450, Def.TUTORIAL_INDEX.GUMMY_EV2_1, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_1", true, false, 9450, Def.TUTORIAL_INDEX.GUMMY_EV2_2, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_2", true, false, 9450, Def.TUTORIAL_INDEX.GUMMY_EV2_3, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_3", true, false, 9450, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_0", true, false, 9451, Def.TUTORIAL_INDEX.ROCKET_EV5_1, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_1", true, true, 9451, Def.TUTORIAL_INDEX.ROCKET_EV5_2, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_2", true, false, 9451, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_0", true, true, 9500, Def.TUTORIAL_INDEX.GROWNUP_EV7_1, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_1", true, false, 9500, Def.TUTORIAL_INDEX.GROWNUP_EV7_2, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_2", true, true, 9500, Def.TUTORIAL_INDEX.GROWNUP_EV7_3, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_3", true, false, 9500, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutJewel_0", true, false, 4035, Def.TUTORIAL_INDEX.JEWEL_EV7_1, 0f, true),
		new Def.TutorialStartData(true, "TutJewel_1", true, true, 4035, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_0", true, true, 4040, Def.TUTORIAL_INDEX.GUMMY_EV3_1, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_1", true, false, 4040, Def.TUTORIAL_INDEX.GUMMY_EV3_2, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_2", true, false, 4040, Def.TUTORIAL_INDEX.GUMMY_EV3_3, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_3", true, false, 4040, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_0", true, true, 9551, Def.TUTORIAL_INDEX.HUGHEART_EV12_1, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_1", true, true, 9551, Def.TUTORIAL_INDEX.HUGHEART_EV12_2, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_2", true, false, 9551, Def.TUTORIAL_INDEX.HUGHEART_EV12_3, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_3", true, false, 9551, Def.TUTORIAL_INDEX.HUGHEART_EV12_4, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_4", true, true, 9551, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutWater_0", true, true, 4045, Def.TUTORIAL_INDEX.WATER_EV1_1, 0f, true),
		new Def.TutorialStartData(true, "TutWater_1", true, true, 4045, Def.TUTORIAL_INDEX.WATER_EV1_2, 0f, true),
		new Def.TutorialStartData(true, "TutWater_2", true, true, 4045, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_0", true, true, 4050, Def.TUTORIAL_INDEX.SECRET_CANDY_EV1_1, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_1", true, false, 4050, Def.TUTORIAL_INDEX.SECRET_CANDY_EV1_2, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_2", true, true, 4050, Def.TUTORIAL_INDEX.SECRET_CANDY_EV1_3, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_3", true, true, 4050, Def.TUTORIAL_INDEX.SECRET_CANDY_EV1_4, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_4", true, true, 4050, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_0", true, true, 4055, Def.TUTORIAL_INDEX.TIMER_EV2_1, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_1", true, true, 4055, Def.TUTORIAL_INDEX.TIMER_EV2_2, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_2", true, true, 4055, Def.TUTORIAL_INDEX.TIMER_EV2_3, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_3", true, true, 4055, Def.TUTORIAL_INDEX.TIMER_EV2_4, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_4", true, true, 4055, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_0", true, true, 691, Def.TUTORIAL_INDEX.HUNGRY_WS_1, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_1", true, true, 691, Def.TUTORIAL_INDEX.HUNGRY_WS_2, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_2", true, true, 691, Def.TUTORIAL_INDEX.HUNGRY_WS_3, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_3", true, false, 691, Def.TUTORIAL_INDEX.HUNGRY_WS_4, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_4", true, true, 691, Def.TUTORIAL_INDEX.HUNGRY_WS_5, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_5", true, false, 691, Def.TUTORIAL_INDEX.HUNGRY_WS_6, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_6", true, true, 691, Def.TUTORIAL_INDEX.HUNGRY_WS_7, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_7", true, true, 691, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_11_0", true, true, -1, Def.TUTORIAL_INDEX.BOOSTER_11_1, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_11_1", true, true, -1, Def.TUTORIAL_INDEX.BOOSTER_11_2, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_11_2", true, true, -1, Def.TUTORIAL_INDEX.BOOSTER_11_3, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.BOOSTER_11_4, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_11_0", true, true, 9652, Def.TUTORIAL_INDEX.BOOSTER_11_EV0_1, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_11_1", true, true, 9652, Def.TUTORIAL_INDEX.BOOSTER_11_EV0_2, 0f, true),
		new Def.TutorialStartData(true, "TutBooster_11_2", true, true, 9652, Def.TUTORIAL_INDEX.BOOSTER_11_EV0_3, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, 9652, Def.TUTORIAL_INDEX.BOOSTER_11_EV0_4, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, 9652, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_0", true, true, 9650, Def.TUTORIAL_INDEX.GROWNUP_EV_GW16_1, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_1", true, false, 9650, Def.TUTORIAL_INDEX.GROWNUP_EV_GW16_2, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_2", true, true, 9650, Def.TUTORIAL_INDEX.GROWNUP_EV_GW16_3, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_3", true, false, 9650, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutJewel_0", true, false, 9701, Def.TUTORIAL_INDEX.JEWEL_EV_PIRATE_1, 0f, true),
		new Def.TutorialStartData(true, "TutJewel_1", true, true, 9701, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_0", true, true, 9702, Def.TUTORIAL_INDEX.GUMMY_EV_PIRATE_1, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_1", true, false, 9702, Def.TUTORIAL_INDEX.GUMMY_EV_PIRATE_2, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_2", true, false, 9702, Def.TUTORIAL_INDEX.GUMMY_EV_PIRATE_3, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_3", true, false, 9702, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_0", true, true, 9750, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_WSFES_1, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_1", true, true, 9750, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_WSFES_2, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_2", true, true, 9750, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_WSFES_3, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_3", true, false, 9750, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_WSFES_4, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_4", true, true, 9750, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_WSFES_5, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_5", true, false, 9750, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_WSFES_6, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_6", true, true, 9750, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_WSFES_7, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_7", true, true, 9750, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_0", true, true, 4060, Def.TUTORIAL_INDEX.LEMONADE_EV_TRIAL_1, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_1", true, true, 4060, Def.TUTORIAL_INDEX.LEMONADE_EV_TRIAL_2, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_2", true, false, 4060, Def.TUTORIAL_INDEX.LEMONADE_EV_TRIAL_3, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_3", true, true, 4060, Def.TUTORIAL_INDEX.LEMONADE_EV_TRIAL_4, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_4", true, true, 4060, Def.TUTORIAL_INDEX.LEMONADE_EV_TRIAL_5, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_5", true, true, 4060, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_0", true, false, 4070, Def.TUTORIAL_INDEX.ROCKET_EV_TRIAL_1, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_1", true, true, 4070, Def.TUTORIAL_INDEX.ROCKET_EV_TRIAL_2, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_2", true, false, 4070, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutNoIAPFirstCP_0", true, true, -1, Def.TUTORIAL_INDEX.NOIAP_FIRST_CP_1, 0f, true),
		new Def.TutorialStartData(true, "TutNoIAPFirstCP_1", true, true, -1, Def.TUTORIAL_INDEX.NOIAP_FIRST_CP_2, 0f, true),
		new Def.TutorialStartData(true, "TutNoIAPFirstCP_2", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutNoIAPRepeatCP_0", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutRoadBlock_Renew_Map2_0", true, true, -1, Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP2_1, 0f, true),
		new Def.TutorialStartData(true, "TutRoadBlock_Renew_Map2_1", true, true, -1, Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP2_2, 0f, true),
		new Def.TutorialStartData(true, "TutRoadBlock_Renew_Map2_2", true, true, -1, Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP2_3, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutRoadBlock_Renew_Map4_0", true, true, -1, Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP4_1, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutRoadBlock_Renew_Map6_0", true, true, -1, Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP6_1, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutRoadBlock_Renew_Map8a_0", true, true, -1, Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP8A_1, 200f, true),
		new Def.TutorialStartData(true, "TutRoadBlock_Renew_Map8a_1", true, true, -1, Def.TUTORIAL_INDEX.NONE, 200f, true),
		new Def.TutorialStartData(true, "TutRoadBlock_Renew_Map8b_0", true, true, -1, Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP8B_1, 0f, true),
		new Def.TutorialStartData(true, "TutRoadBlock_Renew_Map8b_1", true, true, -1, Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP8B_2, 0f, true),
		new Def.TutorialStartData(true, "TutRoadBlock_Renew_Map8b_2", true, true, -1, Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP8B_3, 0f, true),
		new Def.TutorialStartData(true, "TutRoadBlock_Renew_Map8b_3", true, true, -1, Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP8B_4, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_0", true, true, 4080, Def.TUTORIAL_INDEX.GUMMY_EV_TRIAL_1, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_1", true, false, 4080, Def.TUTORIAL_INDEX.GUMMY_EV_TRIAL_2, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_2", true, false, 4080, Def.TUTORIAL_INDEX.GUMMY_EV_TRIAL_3, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_3", true, false, 4080, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_0", true, false, 4090, Def.TUTORIAL_INDEX.POPCORN_EV_TRIAL_1, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_1", true, false, 4090, Def.TUTORIAL_INDEX.POPCORN_EV_TRIAL_2, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_2", true, true, 4090, Def.TUTORIAL_INDEX.POPCORN_EV_TRIAL_3, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_3", true, false, 4090, Def.TUTORIAL_INDEX.POPCORN_EV_TRIAL_4, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_4", true, false, 4090, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_0", true, true, 9851, Def.TUTORIAL_INDEX.HUGHEART_EV_WEDDING_1, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_1", true, true, 9851, Def.TUTORIAL_INDEX.HUGHEART_EV_WEDDING_2, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_2", true, false, 9851, Def.TUTORIAL_INDEX.HUGHEART_EV_WEDDING_3, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_3", true, false, 9851, Def.TUTORIAL_INDEX.HUGHEART_EV_WEDDING_4, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_4", true, true, 9851, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_0", true, true, 9852, Def.TUTORIAL_INDEX.TIMER_EV_WEDDING_1, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_1", true, true, 9852, Def.TUTORIAL_INDEX.TIMER_EV_WEDDING_2, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_2", true, true, 9852, Def.TUTORIAL_INDEX.TIMER_EV_WEDDING_3, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_3", true, true, 9852, Def.TUTORIAL_INDEX.TIMER_EV_WEDDING_4, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_4", true, true, 9852, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_0", true, true, 4100, Def.TUTORIAL_INDEX.HUNGRY_WS_TRIAL_1, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_1", true, true, 4100, Def.TUTORIAL_INDEX.HUNGRY_WS_TRIAL_2, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_2", true, true, 4100, Def.TUTORIAL_INDEX.HUNGRY_WS_TRIAL_3, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_3", true, false, 4100, Def.TUTORIAL_INDEX.HUNGRY_WS_TRIAL_4, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_4", true, true, 4100, Def.TUTORIAL_INDEX.HUNGRY_WS_TRIAL_5, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_5", true, false, 4100, Def.TUTORIAL_INDEX.HUNGRY_WS_TRIAL_6, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_6", true, true, 4100, Def.TUTORIAL_INDEX.HUNGRY_WS_TRIAL_7, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_7", true, true, 4100, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_0", true, true, 9950, Def.TUTORIAL_INDEX.GROWNUP_EV_PHANTOMTHIEF_1, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_1", true, false, 9950, Def.TUTORIAL_INDEX.GROWNUP_EV_PHANTOMTHIEF_2, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_2", true, true, 9950, Def.TUTORIAL_INDEX.GROWNUP_EV_PHANTOMTHIEF_3, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_3", true, false, 9950, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_0", true, false, 9951, Def.TUTORIAL_INDEX.ROCKET_EV_PHANTOMTHIEF_1, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_1", true, true, 9951, Def.TUTORIAL_INDEX.ROCKET_EV_PHANTOMTHIEF_2, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_2", true, false, 9951, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_0", true, true, 4110, Def.TUTORIAL_INDEX.HUGHEART_EV_TRIAL_1, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_1", true, true, 4110, Def.TUTORIAL_INDEX.HUGHEART_EV_TRIAL_2, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_2", true, false, 4110, Def.TUTORIAL_INDEX.HUGHEART_EV_TRIAL_3, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_3", true, false, 4110, Def.TUTORIAL_INDEX.HUGHEART_EV_TRIAL_4, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_4", true, true, 4110, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_0", true, true, 10004, Def.TUTORIAL_INDEX.LEMONADE_EV_MARINE_1, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_1", true, true, 10004, Def.TUTORIAL_INDEX.LEMONADE_EV_MARINE_2, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_2", true, false, 10004, Def.TUTORIAL_INDEX.LEMONADE_EV_MARINE_3, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_3", true, true, 10004, Def.TUTORIAL_INDEX.LEMONADE_EV_MARINE_4, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_4", true, true, 10004, Def.TUTORIAL_INDEX.LEMONADE_EV_MARINE_5, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_5", true, true, 10004, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutMacaron_0", true, true, 781, Def.TUTORIAL_INDEX.MACARON_1, 0f, true),
		new Def.TutorialStartData(true, "TutMacaron_1", true, false, 781, Def.TUTORIAL_INDEX.MACARON_2, 0f, true),
		new Def.TutorialStartData(true, "TutMacaron_2", true, true, 781, Def.TUTORIAL_INDEX.MACARON_3, 0f, true),
		new Def.TutorialStartData(true, "TutMacaron_3", true, true, 781, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_0", true, true, 10100, Def.TUTORIAL_INDEX.SECRET_CANDY_EV_SURF_1, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_1", true, false, 10100, Def.TUTORIAL_INDEX.SECRET_CANDY_EV_SURF_2, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_2", true, true, 10100, Def.TUTORIAL_INDEX.SECRET_CANDY_EV_SURF_3, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_3", true, true, 10100, Def.TUTORIAL_INDEX.SECRET_CANDY_EV_SURF_4, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_4", true, true, 10100, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_0", true, true, 10101, Def.TUTORIAL_INDEX.GUMMY_EV_SURF_1, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_1", true, false, 10101, Def.TUTORIAL_INDEX.GUMMY_EV_SURF_2, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_2", true, false, 10101, Def.TUTORIAL_INDEX.GUMMY_EV_SURF_3, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_3", true, false, 10101, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_0", true, true, 10154, Def.TUTORIAL_INDEX.TIMER_EV_NISHIKAWA_1, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_1", true, true, 10154, Def.TUTORIAL_INDEX.TIMER_EV_NISHIKAWA_2, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_2", true, true, 10154, Def.TUTORIAL_INDEX.TIMER_EV_NISHIKAWA_3, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_3", true, true, 10154, Def.TUTORIAL_INDEX.TIMER_EV_NISHIKAWA_4, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_4", true, true, 10154, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutFCookie_0", true, false, 4120, Def.TUTORIAL_INDEX.FCOOKIE_EV_TRIAL_1, 0f, true),
		new Def.TutorialStartData(true, "TutFCookie_1", true, true, 4120, Def.TUTORIAL_INDEX.FCOOKIE_EV_TRIAL_2, 0f, true),
		new Def.TutorialStartData(true, "TutFCookie_2", true, true, 4120, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_0", true, true, 4130, Def.TUTORIAL_INDEX.GROWNUP_EV_TRIAL_1, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_1", true, false, 4130, Def.TUTORIAL_INDEX.GROWNUP_EV_TRIAL_2, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_2", true, true, 4130, Def.TUTORIAL_INDEX.GROWNUP_EV_TRIAL_3, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_3", true, false, 4130, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutMedalStore_ExistingPlayer_0", true, true, -1, Def.TUTORIAL_INDEX.MEDAL_EXISTING_PLAYER_1, -160f, true),
		new Def.TutorialStartData(true, "TutMedalStore_ExistingPlayer_1", true, true, -1, Def.TUTORIAL_INDEX.NONE, -160f, true),
		new Def.TutorialStartData(true, "TutMedalStore_0", true, true, -1, Def.TUTORIAL_INDEX.MEDAL_STORE_FIRST_1, 0f, true),
		new Def.TutorialStartData(true, "TutMedalStore_1", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutWallPaper_0", true, true, -1, Def.TUTORIAL_INDEX.WALL_PAPER_FIRST_1, 0f, true),
		new Def.TutorialStartData(true, "TutWallPaper_1", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutWallPaper_Save_0", true, true, -1, Def.TUTORIAL_INDEX.WALL_PAPER_SAVE_1, 0f, true),
		new Def.TutorialStartData(true, "TutWallPaper_Save_1", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_0", true, true, 10204, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_SUMMERBINGO_1, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_1", true, true, 10204, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_SUMMERBINGO_2, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_2", true, true, 10204, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_SUMMERBINGO_3, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_3", true, false, 10204, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_SUMMERBINGO_4, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_4", true, true, 10204, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_SUMMERBINGO_5, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_5", true, false, 10204, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_SUMMERBINGO_6, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_6", true, true, 10204, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_SUMMERBINGO_7, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_7", true, true, 10204, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_0", true, true, 10300, Def.TUTORIAL_INDEX.HUGHEART_EV_CIRCUS_1, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_1", true, true, 10300, Def.TUTORIAL_INDEX.HUGHEART_EV_CIRCUS_2, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_2", true, false, 10300, Def.TUTORIAL_INDEX.HUGHEART_EV_CIRCUS_3, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_3", true, false, 10300, Def.TUTORIAL_INDEX.HUGHEART_EV_CIRCUS_4, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_4", true, true, 10300, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_0", true, false, 10301, Def.TUTORIAL_INDEX.ROCKET_EV_CIRCUS_1, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_1", true, true, 10301, Def.TUTORIAL_INDEX.ROCKET_EV_CIRCUS_2, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_2", true, false, 10301, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutMacaron_0", true, true, 4140, Def.TUTORIAL_INDEX.MACARON_TRIAL_1, 0f, true),
		new Def.TutorialStartData(true, "TutMacaron_1", true, false, 4140, Def.TUTORIAL_INDEX.MACARON_TRIAL_2, 0f, true),
		new Def.TutorialStartData(true, "TutMacaron_2", true, true, 4140, Def.TUTORIAL_INDEX.MACARON_TRIAL_3, 0f, true),
		new Def.TutorialStartData(true, "TutMacaron_3", true, true, 4140, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutJewel_0", true, false, 4150, Def.TUTORIAL_INDEX.JEWEL_TRIAL_1, 0f, true),
		new Def.TutorialStartData(true, "TutJewel_1", true, true, 4150, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow_0", true, true, 841, Def.TUTORIAL_INDEX.MARSHMALLOW_1, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow_1", true, false, 841, Def.TUTORIAL_INDEX.MARSHMALLOW_2, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow_2", true, true, 841, Def.TUTORIAL_INDEX.MARSHMALLOW_3, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow_3", true, false, 841, Def.TUTORIAL_INDEX.MARSHMALLOW_4, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow_4", true, true, 841, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_0", true, false, 10350, Def.TUTORIAL_INDEX.POPCORN_EV_ANNIV2_1, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_1", true, false, 10350, Def.TUTORIAL_INDEX.POPCORN_EV_ANNIV2_2, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_2", true, true, 10350, Def.TUTORIAL_INDEX.POPCORN_EV_ANNIV2_3, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_3", true, false, 10350, Def.TUTORIAL_INDEX.POPCORN_EV_ANNIV2_4, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_4", true, false, 10350, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutWater_0", true, true, 4160, Def.TUTORIAL_INDEX.WATER_EV_TRIAL2_1, 0f, true),
		new Def.TutorialStartData(true, "TutWater_1", true, true, 4160, Def.TUTORIAL_INDEX.WATER_EV_TRIAL2_2, 0f, true),
		new Def.TutorialStartData(true, "TutWater_2", true, true, 4160, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_0", true, true, 10404, Def.TUTORIAL_INDEX.GUMMY_EV_TANTEI_1, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_1", true, false, 10404, Def.TUTORIAL_INDEX.GUMMY_EV_TANTEI_2, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_2", true, false, 10404, Def.TUTORIAL_INDEX.GUMMY_EV_TANTEI_3, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_3", true, false, 10404, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_0", true, true, 4170, Def.TUTORIAL_INDEX.LEMONADE_EV_TRIAL2_1, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_1", true, true, 4170, Def.TUTORIAL_INDEX.LEMONADE_EV_TRIAL2_2, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_2", true, false, 4170, Def.TUTORIAL_INDEX.LEMONADE_EV_TRIAL2_3, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_3", true, true, 4170, Def.TUTORIAL_INDEX.LEMONADE_EV_TRIAL2_4, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_4", true, true, 4170, Def.TUTORIAL_INDEX.LEMONADE_EV_TRIAL2_5, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_5", true, true, 4170, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_0", true, true, 10450, Def.TUTORIAL_INDEX.GROWNUP_EV_GRAPE_1, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_1", true, false, 10450, Def.TUTORIAL_INDEX.GROWNUP_EV_GRAPE_2, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_2", true, true, 10450, Def.TUTORIAL_INDEX.GROWNUP_EV_GRAPE_3, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_3", true, false, 10450, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "ShuffleChance_Tut_0", true, true, -1, Def.TUTORIAL_INDEX.SHUFFLECHANCE_1, 0f, true),
		new Def.TutorialStartData(true, "ShuffleChance_Tut_1", true, true, -1, Def.TUTORIAL_INDEX.SHUFFLECHANCE_2, 0f, true),
		new Def.TutorialStartData(true, "ShuffleChance_Tut_2", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutFirstInSaleShop_0", true, true, -1, Def.TUTORIAL_INDEX.FIRSTINSALESHOP_1, 0f, true),
		new Def.TutorialStartData(true, "TutFirstInSaleShop_1", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutFirstOpenSaleShop_0", true, true, -1, Def.TUTORIAL_INDEX.NONE, -140f, true),
		new Def.TutorialStartData(true, "TutTimer_0", true, true, 10500, Def.TUTORIAL_INDEX.TIMER_EV_PAJAMA_1, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_1", true, true, 10500, Def.TUTORIAL_INDEX.TIMER_EV_PAJAMA_2, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_2", true, true, 10500, Def.TUTORIAL_INDEX.TIMER_EV_PAJAMA_3, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_3", true, true, 10500, Def.TUTORIAL_INDEX.TIMER_EV_PAJAMA_4, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_4", true, true, 10500, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_0", true, true, 10502, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_PAJAMA_1, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_1", true, true, 10502, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_PAJAMA_2, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_2", true, true, 10502, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_PAJAMA_3, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_3", true, false, 10502, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_PAJAMA_4, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_4", true, true, 10502, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_PAJAMA_5, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_5", true, false, 10502, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_PAJAMA_6, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_6", true, true, 10502, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_PAJAMA_7, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_7", true, true, 10502, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow_0", true, true, 4180, Def.TUTORIAL_INDEX.MARSHMALLOW_EV_TRIAL_1, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow_1", true, false, 4180, Def.TUTORIAL_INDEX.MARSHMALLOW_EV_TRIAL_2, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow_2", true, true, 4180, Def.TUTORIAL_INDEX.MARSHMALLOW_EV_TRIAL_3, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow_3", true, false, 4180, Def.TUTORIAL_INDEX.MARSHMALLOW_EV_TRIAL_4, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow_4", true, true, 4180, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_0", true, true, 10550, Def.TUTORIAL_INDEX.SECRET_CANDY_EV_HALLOWEEN16_1, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_1", true, false, 10550, Def.TUTORIAL_INDEX.SECRET_CANDY_EV_HALLOWEEN16_2, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_2", true, true, 10550, Def.TUTORIAL_INDEX.SECRET_CANDY_EV_HALLOWEEN16_3, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_3", true, true, 10550, Def.TUTORIAL_INDEX.SECRET_CANDY_EV_HALLOWEEN16_4, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_4", true, true, 10550, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow_0", true, true, 10551, Def.TUTORIAL_INDEX.MARSHMALLOW_EV_HALLOWEEN16_1, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow_1", true, false, 10551, Def.TUTORIAL_INDEX.MARSHMALLOW_EV_HALLOWEEN16_2, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow_2", true, true, 10551, Def.TUTORIAL_INDEX.MARSHMALLOW_EV_HALLOWEEN16_3, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow_3", true, false, 10551, Def.TUTORIAL_INDEX.MARSHMALLOW_EV_HALLOWEEN16_4, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow_4", true, true, 10551, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_0", true, true, 10604, Def.TUTORIAL_INDEX.HUGHEART_EV_NINJA_1, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_1", true, true, 10604, Def.TUTORIAL_INDEX.HUGHEART_EV_NINJA_2, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_2", true, false, 10604, Def.TUTORIAL_INDEX.HUGHEART_EV_NINJA_3, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_3", true, false, 10604, Def.TUTORIAL_INDEX.HUGHEART_EV_NINJA_4, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_4", true, true, 10604, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutSmallPopCorn_0", true, false, 901, Def.TUTORIAL_INDEX.SMALL_POPCORN_1, 0f, true),
		new Def.TutorialStartData(true, "TutSmallPopCorn_1", true, false, 901, Def.TUTORIAL_INDEX.SMALL_POPCORN_2, 0f, true),
		new Def.TutorialStartData(true, "TutSmallPopCorn_2", true, true, 901, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_0", true, true, 10651, Def.TUTORIAL_INDEX.HUGHEART_EV_AUTUMN_1, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_1", true, true, 10651, Def.TUTORIAL_INDEX.HUGHEART_EV_AUTUMN_2, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_2", true, false, 10651, Def.TUTORIAL_INDEX.HUGHEART_EV_AUTUMN_3, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_3", true, false, 10651, Def.TUTORIAL_INDEX.HUGHEART_EV_AUTUMN_4, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_4", true, true, 10651, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_0", true, true, 4190, Def.TUTORIAL_INDEX.SECRET_CANDY_EV_TRIAL2_1, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_1", true, false, 4190, Def.TUTORIAL_INDEX.SECRET_CANDY_EV_TRIAL2_2, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_2", true, true, 4190, Def.TUTORIAL_INDEX.SECRET_CANDY_EV_TRIAL2_3, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_3", true, true, 4190, Def.TUTORIAL_INDEX.SECRET_CANDY_EV_TRIAL2_4, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_4", true, true, 4190, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_0", true, true, 10704, Def.TUTORIAL_INDEX.LEMONADE_EV_FAIRY_1, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_1", true, true, 10704, Def.TUTORIAL_INDEX.LEMONADE_EV_FAIRY_2, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_2", true, false, 10704, Def.TUTORIAL_INDEX.LEMONADE_EV_FAIRY_3, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_3", true, true, 10704, Def.TUTORIAL_INDEX.LEMONADE_EV_FAIRY_4, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_4", true, true, 10704, Def.TUTORIAL_INDEX.LEMONADE_EV_FAIRY_5, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_5", true, true, 10704, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_0", true, true, 10750, Def.TUTORIAL_INDEX.GUMMY_EV_CATS_1, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_1", true, false, 10750, Def.TUTORIAL_INDEX.GUMMY_EV_CATS_2, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_2", true, false, 10750, Def.TUTORIAL_INDEX.GUMMY_EV_CATS_3, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_3", true, false, 10750, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "SeasonEvent5_Tut_InPuzzleCookie0", true, true, -1, Def.TUTORIAL_INDEX.CHOCOCHIPCOOKIE_1, 0f, true),
		new Def.TutorialStartData(true, "SeasonEvent5_Tut_InPuzzleCookie1", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "SeasonEvent5_Tut_GemBonus0", false, true, -1, Def.TUTORIAL_INDEX.CCCGEMBONUS_1, 0f, true),
		new Def.TutorialStartData(true, "SeasonEvent5_Tut_GemBonus1", false, true, -1, Def.TUTORIAL_INDEX.CCCGEMBONUS_2, 0f, true),
		new Def.TutorialStartData(true, "SeasonEvent5_Tut_GemBonus2", false, true, -1, Def.TUTORIAL_INDEX.CCCGEMBONUS_3, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.CCCGEMBONUS_4, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.CCCGEMBONUS_5, 0f, true),
		new Def.TutorialStartData(true, "SeasonEvent5_Tut_GemBonus3", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_0", true, true, 4200, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_TRIAL_1, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_1", true, true, 4200, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_TRIAL_2, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_2", true, true, 4200, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_TRIAL_3, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_3", true, false, 4200, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_TRIAL_4, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_4", true, true, 4200, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_TRIAL_5, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_5", true, false, 4200, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_TRIAL_6, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_6", true, true, 4200, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_TRIAL_7, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_7", true, true, 4200, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_0", true, true, 11000, Def.TUTORIAL_INDEX.GROWNUP_EV_PLAZAXMAS_1, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_1", true, false, 11000, Def.TUTORIAL_INDEX.GROWNUP_EV_PLAZAXMAS_2, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_2", true, true, 11000, Def.TUTORIAL_INDEX.GROWNUP_EV_PLAZAXMAS_3, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_3", true, false, 11000, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_0", true, true, 4210, Def.TUTORIAL_INDEX.TIMER_EV_TRAIAL2_1, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_1", true, true, 4210, Def.TUTORIAL_INDEX.TIMER_EV_TRAIAL2_2, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_2", true, true, 4210, Def.TUTORIAL_INDEX.TIMER_EV_TRAIAL2_3, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_3", true, true, 4210, Def.TUTORIAL_INDEX.TIMER_EV_TRAIAL2_4, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_4", true, true, 4210, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_0", true, true, 11104, Def.TUTORIAL_INDEX.HUGHEART_EV_NEWYEAR2017_1, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_1", true, true, 11104, Def.TUTORIAL_INDEX.HUGHEART_EV_NEWYEAR2017_2, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_2", true, false, 11104, Def.TUTORIAL_INDEX.HUGHEART_EV_NEWYEAR2017_3, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_3", true, false, 11104, Def.TUTORIAL_INDEX.HUGHEART_EV_NEWYEAR2017_4, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_4", true, true, 11104, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_0", true, true, 11304, Def.TUTORIAL_INDEX.GUMMY_EV_ONSEN_1, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_1", true, false, 11304, Def.TUTORIAL_INDEX.GUMMY_EV_ONSEN_2, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_2", true, false, 11304, Def.TUTORIAL_INDEX.GUMMY_EV_ONSEN_3, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_3", true, false, 11304, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_0", true, true, 11403, Def.TUTORIAL_INDEX.LEMONADE_EV_AMIMONO_1, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_1", true, true, 11403, Def.TUTORIAL_INDEX.LEMONADE_EV_AMIMONO_2, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_2", true, false, 11403, Def.TUTORIAL_INDEX.LEMONADE_EV_AMIMONO_3, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_3", true, true, 11403, Def.TUTORIAL_INDEX.LEMONADE_EV_AMIMONO_4, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_4", true, true, 11403, Def.TUTORIAL_INDEX.LEMONADE_EV_AMIMONO_5, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_5", true, true, 11403, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_0", true, false, 4220, Def.TUTORIAL_INDEX.ROCKET_EV_TRIAL2_1, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_1", true, true, 4220, Def.TUTORIAL_INDEX.ROCKET_EV_TRIAL2_2, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_2", true, false, 4220, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutSmallPopCorn_0", true, false, 4230, Def.TUTORIAL_INDEX.SMALL_POPCORN_EV_TRIAL_1, 0f, true),
		new Def.TutorialStartData(true, "TutSmallPopCorn_1", true, false, 4230, Def.TUTORIAL_INDEX.SMALL_POPCORN_EV_TRIAL_2, 0f, true),
		new Def.TutorialStartData(true, "TutSmallPopCorn_2", true, true, 4230, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutMacaron_0", true, true, 4240, Def.TUTORIAL_INDEX.MACARON_TRIAL2_1, 0f, true),
		new Def.TutorialStartData(true, "TutMacaron_1", true, false, 4240, Def.TUTORIAL_INDEX.MACARON_TRIAL2_2, 0f, true),
		new Def.TutorialStartData(true, "TutMacaron_2", true, true, 4240, Def.TUTORIAL_INDEX.MACARON_TRIAL2_3, 0f, true),
		new Def.TutorialStartData(true, "TutMacaron_3", true, true, 4240, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutCottonCandy_0", true, true, 991, Def.TUTORIAL_INDEX.COTTONCANDY_1, 0f, true),
		new Def.TutorialStartData(true, "TutCottonCandy_1", true, false, 991, Def.TUTORIAL_INDEX.COTTONCANDY_2, 0f, true),
		new Def.TutorialStartData(true, "TutCottonCandy_2", true, true, 991, Def.TUTORIAL_INDEX.COTTONCANDY_3, 0f, true),
		new Def.TutorialStartData(true, "TutCottonCandy_3", true, true, 991, Def.TUTORIAL_INDEX.COTTONCANDY_4, 0f, true),
		new Def.TutorialStartData(true, "TutCottonCandy_4", true, true, 991, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_0", true, true, 11500, Def.TUTORIAL_INDEX.HUGHEART_EV_VALENTINE2017_1, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_1", true, true, 11500, Def.TUTORIAL_INDEX.HUGHEART_EV_VALENTINE2017_2, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_2", true, false, 11500, Def.TUTORIAL_INDEX.HUGHEART_EV_VALENTINE2017_3, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_3", true, false, 11500, Def.TUTORIAL_INDEX.HUGHEART_EV_VALENTINE2017_4, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_4", true, true, 11500, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow_0", true, true, 4250, Def.TUTORIAL_INDEX.MARSHMALLOW_EV_TRIAL2_1, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow_1", true, false, 4250, Def.TUTORIAL_INDEX.MARSHMALLOW_EV_TRIAL2_2, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow_2", true, true, 4250, Def.TUTORIAL_INDEX.MARSHMALLOW_EV_TRIAL2_3, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow_3", true, false, 4250, Def.TUTORIAL_INDEX.MARSHMALLOW_EV_TRIAL2_4, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow_4", true, true, 4250, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_0", true, true, 11600, Def.TUTORIAL_INDEX.SECRET_CANDY_EV_WS_1, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_1", true, false, 11600, Def.TUTORIAL_INDEX.SECRET_CANDY_EV_WS_2, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_2", true, true, 11600, Def.TUTORIAL_INDEX.SECRET_CANDY_EV_WS_3, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_3", true, true, 11600, Def.TUTORIAL_INDEX.SECRET_CANDY_EV_WS_4, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_4", true, true, 11600, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_0", true, false, 11604, Def.TUTORIAL_INDEX.POPCORN_EV_WS_1, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_1", true, false, 11604, Def.TUTORIAL_INDEX.POPCORN_EV_WS_2, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_2", true, true, 11604, Def.TUTORIAL_INDEX.POPCORN_EV_WS_3, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_3", true, false, 11604, Def.TUTORIAL_INDEX.POPCORN_EV_WS_4, 0f, true),
		new Def.TutorialStartData(true, "TutPopCorn_4", true, false, 11604, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutWarp_0", true, true, 4260, Def.TUTORIAL_INDEX.WARP_EV_TRIAL_1, 0f, true),
		new Def.TutorialStartData(true, "TutWarp_1", true, true, 4260, Def.TUTORIAL_INDEX.WARP_EV_TRIAL_2, 0f, true),
		new Def.TutorialStartData(true, "TutWarp_2", true, false, 4260, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_0", true, true, 11704, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_DINOSAUR_1, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_1", true, true, 11704, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_DINOSAUR_2, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_2", true, true, 11704, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_DINOSAUR_3, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_3", true, false, 11704, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_DINOSAUR_4, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_4", true, true, 11704, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_DINOSAUR_5, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_5", true, false, 11704, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_DINOSAUR_6, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_6", true, true, 11704, Def.TUTORIAL_INDEX.HUNGRY_WS_EV_DINOSAUR_7, 0f, true),
		new Def.TutorialStartData(true, "TutHungry_7", true, true, 11704, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutPCO_0", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_0", true, true, 11800, Def.TUTORIAL_INDEX.LEMONADE_EV_WhiteDay2017_1, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_1", true, true, 11800, Def.TUTORIAL_INDEX.LEMONADE_EV_WhiteDay2017_2, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_2", true, false, 11800, Def.TUTORIAL_INDEX.LEMONADE_EV_WhiteDay2017_3, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_3", true, true, 11800, Def.TUTORIAL_INDEX.LEMONADE_EV_WhiteDay2017_4, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_4", true, true, 11800, Def.TUTORIAL_INDEX.LEMONADE_EV_WhiteDay2017_5, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_5", true, true, 11800, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_0", true, false, 12000, Def.TUTORIAL_INDEX.ROCKET_EV_PTC2017_SPRING_1, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_1", true, true, 12000, Def.TUTORIAL_INDEX.ROCKET_EV_PTC2017_SPRING_2, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_2", true, false, 12000, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_0", true, true, 12104, Def.TUTORIAL_INDEX.GUMMY_EV_KUNGFU_1, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_1", true, false, 12104, Def.TUTORIAL_INDEX.GUMMY_EV_KUNGFU_2, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_2", true, false, 12104, Def.TUTORIAL_INDEX.GUMMY_EV_KUNGFU_3, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_3", true, false, 12104, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_0", true, true, 4270, Def.TUTORIAL_INDEX.GROWNUP_EV_TRIAL2_1, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_1", true, false, 4270, Def.TUTORIAL_INDEX.GROWNUP_EV_TRIAL2_2, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_2", true, true, 4270, Def.TUTORIAL_INDEX.GROWNUP_EV_PLAZAXMAS_3, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_3", true, false, 4270, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutFCookie_0", true, false, 4280, Def.TUTORIAL_INDEX.FCOOKIE_EV_TRIAL2_1, 0f, true),
		new Def.TutorialStartData(true, "TutFCookie_1", true, true, 4280, Def.TUTORIAL_INDEX.FCOOKIE_EV_TRIAL2_2, 0f, true),
		new Def.TutorialStartData(true, "TutFCookie_2", true, true, 4280, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_0", true, true, 4290, Def.TUTORIAL_INDEX.HUGHEART_EV_TRIAL2_1, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_1", true, true, 4290, Def.TUTORIAL_INDEX.HUGHEART_EV_TRIAL2_2, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_2", true, false, 4290, Def.TUTORIAL_INDEX.HUGHEART_EV_TRIAL2_3, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_3", true, false, 4290, Def.TUTORIAL_INDEX.HUGHEART_EV_TRIAL2_4, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_4", true, true, 4290, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "SeasonEvent2_Tut_InPuzzleKey0", true, true, -1, Def.TUTORIAL_INDEX.RALLY_KEY_1, 0f, true),
		new Def.TutorialStartData(true, "SeasonEvent2_Tut_InPuzzleKey1", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutPearlOyster_0", true, true, 1051, Def.TUTORIAL_INDEX.PEARL_OYSTER_1, 0f, true),
		new Def.TutorialStartData(true, "TutPearlOyster_1", true, false, 1051, Def.TUTORIAL_INDEX.PEARL_OYSTER_2, 0f, true),
		new Def.TutorialStartData(true, "TutPearlOyster_2", true, true, 1051, Def.TUTORIAL_INDEX.PEARL_OYSTER_3, 0f, true),
		new Def.TutorialStartData(true, "TutPearlOyster_3", true, true, 1051, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_0", true, true, 4300, Def.TUTORIAL_INDEX.TIMER_EV_TRAIAL3_1, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_1", true, true, 4300, Def.TUTORIAL_INDEX.TIMER_EV_TRAIAL3_2, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_2", true, true, 4300, Def.TUTORIAL_INDEX.TIMER_EV_TRAIAL3_3, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_3", true, true, 4300, Def.TUTORIAL_INDEX.TIMER_EV_TRAIAL3_4, 0f, true),
		new Def.TutorialStartData(true, "TutTimer_4", true, true, 4300, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_0", true, true, 12201, Def.TUTORIAL_INDEX.GROWNUP_EV_Easter2017_1, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_1", true, false, 12201, Def.TUTORIAL_INDEX.GROWNUP_EV_Easter2017_2, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_2", true, true, 12201, Def.TUTORIAL_INDEX.GROWNUP_EV_Easter2017_3, 0f, true),
		new Def.TutorialStartData(true, "TutGrown_3", true, false, 12201, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutCottonCandy_0", true, true, 4310, Def.TUTORIAL_INDEX.COTTONCANDY_EV_TRIAL0_1, 0f, true),
		new Def.TutorialStartData(true, "TutCottonCandy_1", true, false, 4310, Def.TUTORIAL_INDEX.COTTONCANDY_EV_TRIAL0_2, 0f, true),
		new Def.TutorialStartData(true, "TutCottonCandy_2", true, true, 4310, Def.TUTORIAL_INDEX.COTTONCANDY_EV_TRIAL0_3, 0f, true),
		new Def.TutorialStartData(true, "TutCottonCandy_3", true, true, 4310, Def.TUTORIAL_INDEX.COTTONCANDY_EV_TRIAL0_4, 0f, true),
		new Def.TutorialStartData(true, "TutCottonCandy_4", true, true, 4310, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_0", true, true, 4320, Def.TUTORIAL_INDEX.SECRET_CANDY_EV_TRIAL3_1, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_1", true, false, 4320, Def.TUTORIAL_INDEX.SECRET_CANDY_EV_TRIAL3_2, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_2", true, true, 4320, Def.TUTORIAL_INDEX.SECRET_CANDY_EV_TRIAL3_3, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_3", true, true, 4320, Def.TUTORIAL_INDEX.SECRET_CANDY_EV_TRIAL3_4, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_4", true, true, 4320, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutLimitedTutorialPco_0", true, true, -1, Def.TUTORIAL_INDEX.NONE, -220f, true),
		new Def.TutorialStartData(true, "TutFirstPater_0", false, true, -1, Def.TUTORIAL_INDEX.FIRST_PAETER_1, 0f, true),
		new Def.TutorialStartData(true, "TutFirstPater_1", false, true, -1, Def.TUTORIAL_INDEX.FIRST_PAETER_2, 0f, true),
		new Def.TutorialStartData(true, string.Empty, true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutEvPater_0", true, true, -1, Def.TUTORIAL_INDEX.EV_PAETER_1, 0f, true),
		new Def.TutorialStartData(true, "TutEvPater_1", true, true, -1, Def.TUTORIAL_INDEX.PARTNER_SELECT_IN_MAP_0, 0f, true),
		new Def.TutorialStartData(true, "TutPresentPater_0", false, true, -1, Def.TUTORIAL_INDEX.PRESENT_PAETER_1, 0f, true),
		new Def.TutorialStartData(true, "TutPresentPater_1", false, true, -1, Def.TUTORIAL_INDEX.FIRST_PAETER_2, 0f, true),
		new Def.TutorialStartData(true, "TutPresentPater2_0", true, true, -1, Def.TUTORIAL_INDEX.PRESENT_PAETER2_1, 0f, true),
		new Def.TutorialStartData(true, "TutPresentPater2_1", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutPartnerSelectInMap_0", true, true, -1, Def.TUTORIAL_INDEX.PARTNER_SELECT_IN_MAP_1, 0f, true),
		new Def.TutorialStartData(true, string.Empty, true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutPaterSelect_0", true, true, -1, Def.TUTORIAL_INDEX.PARTNER_SELECT_1, -300f, true),
		new Def.TutorialStartData(true, "TutPaterSelect_1", true, true, -1, Def.TUTORIAL_INDEX.NONE, -300f, true),
		new Def.TutorialStartData(true, "TutRocket_0", true, false, 12504, Def.TUTORIAL_INDEX.ROCKET_EV_TRAIN_1, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_1", true, true, 12504, Def.TUTORIAL_INDEX.ROCKET_EV_TRAIN_2, 0f, true),
		new Def.TutorialStartData(true, "TutRocket_2", true, false, 12504, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_0", true, true, 4330, Def.TUTORIAL_INDEX.GUMMY_EV_TRIAL3_1, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_1", true, false, 4330, Def.TUTORIAL_INDEX.GUMMY_EV_TRIAL3_2, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_2", true, false, 4330, Def.TUTORIAL_INDEX.GUMMY_EV_TRIAL3_3, 0f, true),
		new Def.TutorialStartData(true, "TutGummy_3", true, false, 4330, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutSmallPopCorn_0", true, false, 4340, Def.TUTORIAL_INDEX.SMALL_POPCORN_EV_TRIAL2_1, 0f, true),
		new Def.TutorialStartData(true, "TutSmallPopCorn_1", true, false, 4340, Def.TUTORIAL_INDEX.SMALL_POPCORN_EV_TRIAL2_2, 0f, true),
		new Def.TutorialStartData(true, "TutSmallPopCorn_2", true, true, 4340, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_0", true, true, 12600, Def.TUTORIAL_INDEX.LEMONADE_EV_THANKS2017_1, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_1", true, true, 12600, Def.TUTORIAL_INDEX.LEMONADE_EV_THANKS2017_2, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_2", true, false, 12600, Def.TUTORIAL_INDEX.LEMONADE_EV_THANKS2017_3, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_3", true, true, 12600, Def.TUTORIAL_INDEX.LEMONADE_EV_THANKS2017_4, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_4", true, true, 12600, Def.TUTORIAL_INDEX.LEMONADE_EV_THANKS2017_5, 0f, true),
		new Def.TutorialStartData(true, "TutLemonade_5", true, true, 12600, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_0", true, true, 12704, Def.TUTORIAL_INDEX.HUGHEART_EV_FLUFFY_1, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_1", true, true, 12704, Def.TUTORIAL_INDEX.HUGHEART_EV_FLUFFY_2, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_2", true, false, 12704, Def.TUTORIAL_INDEX.HUGHEART_EV_FLUFFY_3, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_3", true, false, 12704, Def.TUTORIAL_INDEX.HUGHEART_EV_FLUFFY_4, 0f, true),
		new Def.TutorialStartData(true, "TutHugHeart_4", true, true, 12704, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutMacaron_0", true, true, 4350, Def.TUTORIAL_INDEX.MACARON_TRIAL3_1, 0f, true),
		new Def.TutorialStartData(true, "TutMacaron_1", true, false, 4350, Def.TUTORIAL_INDEX.MACARON_TRIAL3_2, 0f, true),
		new Def.TutorialStartData(true, "TutMacaron_2", true, true, 4350, Def.TUTORIAL_INDEX.MACARON_TRIAL3_3, 0f, true),
		new Def.TutorialStartData(true, "TutMacaron_3", true, true, 4350, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutRule", true, true, -1, Def.TUTORIAL_INDEX.NONE, -166f, true),
		new Def.TutorialStartData(true, "TutRule", true, true, -1, Def.TUTORIAL_INDEX.NONE, -166f, true),
		new Def.TutorialStartData(true, "TutSkipTicket_0", true, true, -1, Def.TUTORIAL_INDEX.SKIPTICKET_1, 0f, true),
		new Def.TutorialStartData(true, "TutSkipTicket_1", true, true, -1, Def.TUTORIAL_INDEX.SKIPTICKET_2, 0f, true),
		new Def.TutorialStartData(true, "TutSkipTicket_2", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutSkipTicket_Get0", true, true, -1, Def.TUTORIAL_INDEX.SKIPTICKET_GET1, 0f, true),
		new Def.TutorialStartData(true, "TutSkipTicket_Get1", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutLevelSegmentTutorialPco_0", true, true, -1, Def.TUTORIAL_INDEX.NONE, -120f, true),
		new Def.TutorialStartData(true, "TutJewel_0", true, false, 4360, Def.TUTORIAL_INDEX.JEWEL_TRIAL3_1, 0f, true),
		new Def.TutorialStartData(true, "TutJewel_1", true, true, 4360, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_0", true, true, 12900, Def.TUTORIAL_INDEX.SECRET_CANDY_EV_JUNE_1, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_1", true, false, 12900, Def.TUTORIAL_INDEX.SECRET_CANDY_EV_JUNE_2, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_2", true, true, 12900, Def.TUTORIAL_INDEX.SECRET_CANDY_EV_JUNE_3, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_3", true, true, 12900, Def.TUTORIAL_INDEX.SECRET_CANDY_EV_JUNE_4, 0f, true),
		new Def.TutorialStartData(true, "TutSecretCandy_4", true, true, 12900, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutColorSugar_0", true, true, 1111, Def.TUTORIAL_INDEX.COLORSUGAR_1, 0f, true),
		new Def.TutorialStartData(true, "TutColorSugar_1", true, false, 1111, Def.TUTORIAL_INDEX.COLORSUGAR_2, 0f, true),
		new Def.TutorialStartData(true, "TutColorSugar_2", true, true, 1111, Def.TUTORIAL_INDEX.COLORSUGAR_3, 0f, true),
		new Def.TutorialStartData(true, "TutColorSugar_3", true, true, 1111, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, string.Empty, true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "DailyCampaign_FreeContinue0", true, true, -1, Def.TUTORIAL_INDEX.DAILYCAMPAIGN_FREECONTINUE_1, 0f, true),
		new Def.TutorialStartData(true, "DailyCampaign_FreeContinue1", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "DailyCampaign_FreeBooster0", true, true, -1, Def.TUTORIAL_INDEX.DAILYCAMPAIGN_FREEBOOSTER_1, 0f, true),
		new Def.TutorialStartData(true, "DailyCampaign_FreeBooster1", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutRoadBlock_FreeOpen_0", true, true, -1, Def.TUTORIAL_INDEX.ROADBLOCK_FREE_OPNE_1, 0f, true),
		new Def.TutorialStartData(true, "TutRoadBlock_FreeOpen_1", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutLimitedTutorialPcoRemind_0", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutSilkHat_0", true, false, 1201, Def.TUTORIAL_INDEX.SILK_HAT_1, 0f, true),
		new Def.TutorialStartData(true, "TutSilkHat_1", true, true, 1201, Def.TUTORIAL_INDEX.SILK_HAT_2, 0f, true),
		new Def.TutorialStartData(true, "TutSilkHat_2", true, false, 1201, Def.TUTORIAL_INDEX.SILK_HAT_3, 0f, true),
		new Def.TutorialStartData(true, "TutSilkHat_3", true, true, 1201, Def.TUTORIAL_INDEX.SILK_HAT_4, 0f, true),
		new Def.TutorialStartData(true, "TutSilkHat_4", true, true, 1201, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "SeasonEvent3_RouletteTutorial_0_0", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "SeasonEvent3_RouletteTutorial_1_0", true, true, -1, Def.TUTORIAL_INDEX.NONE, -320f, true),
		new Def.TutorialStartData(true, "SeasonEvent3_RouletteTutorial_2_0", false, true, -1, Def.TUTORIAL_INDEX.TREASURE_FIRSTROULETTE_2_1, -320f, true),
		new Def.TutorialStartData(true, "SeasonEvent3_RouletteTutorial_2_1", false, true, -1, Def.TUTORIAL_INDEX.TREASURE_FIRSTROULETTE_2_2, -320f, true),
		new Def.TutorialStartData(true, "SeasonEvent3_RouletteTutorial_2_2", true, true, -1, Def.TUTORIAL_INDEX.NONE, -320f, true),
		new Def.TutorialStartData(true, "TutStampBonusSession", true, true, -1, Def.TUTORIAL_INDEX.NONE, -160f, true),
		new Def.TutorialStartData(true, "TutMakeCandy_0", false, false, 1261, Def.TUTORIAL_INDEX.MAKECANDY_1, 0f, true),
		new Def.TutorialStartData(true, "TutMakeCandy_1", false, false, 1261, Def.TUTORIAL_INDEX.MAKECANDY_2, 0f, true),
		new Def.TutorialStartData(true, "TutMakeCandy_2", false, false, 1261, Def.TUTORIAL_INDEX.MAKECANDY_3, 0f, true),
		new Def.TutorialStartData(true, "TutMakeCandy_3", false, true, 1261, Def.TUTORIAL_INDEX.MAKECANDY_4, 0f, true),
		new Def.TutorialStartData(true, "TutMakeCandy_4", true, true, 1261, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, 0, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, 0, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, 0, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, 0, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, 0, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow2_0", true, true, 1321, Def.TUTORIAL_INDEX.MARSHMALLOW2_1, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow2_1", true, false, 1321, Def.TUTORIAL_INDEX.MARSHMALLOW2_2, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow2_2", true, true, 1321, Def.TUTORIAL_INDEX.MARSHMALLOW2_3, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow2_3", true, false, 1321, Def.TUTORIAL_INDEX.MARSHMALLOW2_4, 0f, true),
		new Def.TutorialStartData(true, "TutMarshMallow2_4", true, true, 1321, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "LoginLottery_MapTut_0", true, true, -1, Def.TUTORIAL_INDEX.LOGINLOTTERY_MAPTUT_1, 0f, true),
		new Def.TutorialStartData(true, "LoginLottery_MapTut_1", true, true, -1, Def.TUTORIAL_INDEX.LOGINLOTTERY_MAPTUT_2, 0f, true),
		new Def.TutorialStartData(true, "LoginLottery_MapTut_2", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "LoginLottery_InnerTut_0", true, true, -1, Def.TUTORIAL_INDEX.LOGINLOTTERY_INNERTUT_1, 0f, true),
		new Def.TutorialStartData(true, "LoginLottery_InnerTut_1", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutRoadBlock_General_0", true, true, -1, Def.TUTORIAL_INDEX.ROADBLOCK_GENERAL_1, 0f, true),
		new Def.TutorialStartData(true, "TutRoadBlock_General_1", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "Treasure_ExtraStageTutorial_Buy0", false, true, -1, Def.TUTORIAL_INDEX.EXTRA_STAGE_FIRSTPLAY_1, 0f, true),
		new Def.TutorialStartData(true, "Treasure_ExtraStageTutorial_Buy1", false, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "Treasure_ExtraStageTutorial_InPuzzle0", false, true, -1, Def.TUTORIAL_INDEX.EXTRA_STAGE_FIRSTPLAY_IN_PUZZLE_1, 0f, true),
		new Def.TutorialStartData(true, "Treasure_ExtraStageTutorial_InPuzzle1", false, true, -1, Def.TUTORIAL_INDEX.EXTRA_STAGE_FIRSTPLAY_IN_PUZZLE_2, 0f, true),
		new Def.TutorialStartData(true, "Treasure_ExtraStageTutorial_InPuzzle2", false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "Treasure_ExtraStageTutorial_EndPuzzle0", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutBeltConveyor_0", true, true, 1381, Def.TUTORIAL_INDEX.BELTCONVEYOR_1, 0f, true),
		new Def.TutorialStartData(true, "TutBeltConveyor_1", true, false, 1381, Def.TUTORIAL_INDEX.BELTCONVEYOR_2, 0f, true),
		new Def.TutorialStartData(true, "TutBeltConveyor_2", true, true, 1381, Def.TUTORIAL_INDEX.BELTCONVEYOR_3, 0f, true),
		new Def.TutorialStartData(true, "TutBeltConveyor_3", true, true, 1381, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutSuperRainbow_0", false, true, -1, Def.TUTORIAL_INDEX.SUPER_RAINBOW_1, 0f, true),
		new Def.TutorialStartData(true, "TutSuperRainbow_1", false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, false, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutBoneCookie_0", false, true, 1471, Def.TUTORIAL_INDEX.BONECOOKIE_1, 0f, true),
		new Def.TutorialStartData(true, "TutBoneCookie_1", false, true, 1471, Def.TUTORIAL_INDEX.BONECOOKIE_2, 0f, true),
		new Def.TutorialStartData(true, "TutBoneCookie_2", false, false, 1471, Def.TUTORIAL_INDEX.BONECOOKIE_3, 0f, true),
		new Def.TutorialStartData(true, "TutBoneCookie_3", false, true, 1471, Def.TUTORIAL_INDEX.BONECOOKIE_4, 0f, true),
		new Def.TutorialStartData(true, "TutBoneCookie_4", true, true, 1471, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "Collabo_Tut_Mission_0", false, true, -1, Def.TUTORIAL_INDEX.TREASURE_FIRST_COLLABOMISSION_1, 0f, true),
		new Def.TutorialStartData(true, "Collabo_Tut_Mission_1", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "PlanetTourEvent_KeyGet_Tut0", true, true, -1, Def.TUTORIAL_INDEX.PLANETTOUR_KEYGET_1, 0f, true),
		new Def.TutorialStartData(true, "PlanetTourEvent_KeyGet_Tut1", true, true, -1, Def.TUTORIAL_INDEX.PLANETTOUR_KEYGET_2, 0f, true),
		new Def.TutorialStartData(true, "PlanetTourEvent_KeyGet_Tut2", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "PlanetTourEvent_BuyKey_Tut0", false, true, -1, Def.TUTORIAL_INDEX.PLANETTOUR_BUYKEY_1, 0f, true),
		new Def.TutorialStartData(true, "PlanetTourEvent_BuyKey_Tut1", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "ComicList_Tut0", false, true, -1, Def.TUTORIAL_INDEX.COMICLIST_1, 0f, true),
		new Def.TutorialStartData(true, "ComicList_Tut1", false, true, -1, Def.TUTORIAL_INDEX.COMICLIST_2, 0f, true),
		new Def.TutorialStartData(true, "ComicList_Tut2", false, true, -1, Def.TUTORIAL_INDEX.COMICLIST_3, 0f, true),
		new Def.TutorialStartData(true, "ComicList_Tut3", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "PlanetTourEvent_MapTut0", false, true, -1, Def.TUTORIAL_INDEX.PLANETTOUR_OPEN_1, -130f, true),
		new Def.TutorialStartData(true, "PlanetTourEvent_MapTut1", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "PlanetTourEvent_KeyFall_Tut0", true, true, -1, Def.TUTORIAL_INDEX.PLANETTOUR_KEYFALL_1, 0f, true),
		new Def.TutorialStartData(true, "PlanetTourEvent_KeyFall_Tut1", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutSoda_0", false, false, 1651, Def.TUTORIAL_INDEX.SODA_1, 0f, true),
		new Def.TutorialStartData(true, "TutSoda_1", false, false, 1651, Def.TUTORIAL_INDEX.SODA_2, 0f, true),
		new Def.TutorialStartData(true, "TutSoda_2", false, true, 1651, Def.TUTORIAL_INDEX.SODA_3, 0f, true),
		new Def.TutorialStartData(true, "TutSoda_3", false, false, 1651, Def.TUTORIAL_INDEX.SODA_4, 0f, true),
		new Def.TutorialStartData(true, "TutSoda_4", true, false, 1651, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "SeasonEvent6_Tutorial_InPuzzleMission0", false, true, -1, Def.TUTORIAL_INDEX.MISSIONMANSION_MISSION_IN_PUZZLE_1, 0f, true),
		new Def.TutorialStartData(true, "SeasonEvent6_Tutorial_InPuzzleMission1", false, true, -1, Def.TUTORIAL_INDEX.MISSIONMANSION_MISSION_IN_PUZZLE_2, 0f, true),
		new Def.TutorialStartData(true, "SeasonEvent6_Tutorial_InPuzzleMission2", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "SeasonEvent6_Tutorial_InPuzzleLucky0", false, true, -1, Def.TUTORIAL_INDEX.MISSIONMANSION_LUCKY_IN_PUZZLE_1, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, true, -1, Def.TUTORIAL_INDEX.MISSIONMANSION_LUCKY_IN_PUZZLE_2, 0f, true),
		new Def.TutorialStartData(true, "SeasonEvent6_Tutorial_InPuzzleLucky2", false, true, -1, Def.TUTORIAL_INDEX.MISSIONMANSION_LUCKY_IN_PUZZLE_3, 0f, true),
		new Def.TutorialStartData(false, string.Empty, false, true, -1, Def.TUTORIAL_INDEX.MISSIONMANSION_LUCKY_IN_PUZZLE_4, 0f, true),
		new Def.TutorialStartData(true, "SeasonEvent6_Tutorial_InPuzzleLucky4", true, true, -1, Def.TUTORIAL_INDEX.NONE, 0f, true),
		new Def.TutorialStartData(true, "TutButterfly_0", false, true, 1741, Def.TUTORIAL_INDEX.BUTTERFLY_1, 0f, true),
		new Def.TutorialStartData(true, "TutButterfly_1", false, false, 1741, Def.TUTORIAL_INDEX.BUTTERFLY_2, 0f, true),
		new Def.TutorialStartData(true, "TutButterfly_2", true, false, 1741, Def.TUTORIAL_INDEX.NONE, 0f, true)
	};

	/// <summary>
	/// Adding the int 1560 to string.Empty converts the number with ToString, so the field holds
	/// "1560". The string.Empty operand only makes + pick string concatenation. Because this is
	/// static readonly rather than const, the value is computed once at type initialization and is
	/// not copied into other assemblies at compile time.
	/// </summary>
	public static readonly string VersionStr = string.Empty + 1560;

	/// <summary>
	/// Built the same way as VersionStr and also yields "1560", but from its own literal. Editing
	/// one number leaves the other version strings as they are, so these fields hold equal text
	/// only while each literal is changed together.
	/// </summary>
	public static readonly string AppVersionStr = string.Empty + 1560;

	/// <summary>
	/// Another "1560" built by concatenation. The digits carry no padding, so if such strings are
	/// ever compared as text the comparison runs character by character: "999" would sort after
	/// "1560" because 9 follows 1.
	/// </summary>
	public static readonly string SrvVersionStr = string.Empty + 1560;

	/// <summary>
	/// Prefixes the letter v, giving "v1560". Here the string literal on the left already makes + a
	/// concatenation, so no string.Empty operand is needed. The result holds only letters and
	/// digits, which can sit in a URL path segment without escaping.
	/// </summary>
	public static readonly string URLVersion = "v" + 1560;

	/// <summary>
	/// Yields "1560", the same text as SrvVersionStr, from a separate literal. Code that reads this
	/// field and SrvVersionStr gets equal strings only while both literals match.
	/// </summary>
	public static readonly string ResourceDLSrvVersionStr = string.Empty + 1560;

	/// <summary>
	/// Yields "v1560", the same form as URLVersion: the letter v followed by the decimal digits of
	/// the number, with no separator.
	/// </summary>
	public static readonly string ResourceDLSrvURLVersion = "v" + 1560;

	/// <summary>
	/// Yields "cv1560". The two-letter prefix before the shared number keeps it distinct from
	/// URLVersion's "v1560" even when the numbers agree.
	/// </summary>
	public static readonly string ClientDataVersionStr = "cv" + 1560;

	/// <summary>
	/// Yields "290", from a different number than the 1560 used by the other version strings, so it
	/// changes independently of them. As plain text compared ordinally, "290" sorts after "1560"
	/// because the character 2 follows 1.
	/// </summary>
	public static readonly string DataFormatVersionStr = string.Empty + 290;

	/// <summary>
	/// Unity's three-argument Color constructor sets alpha to 1, so this color is fully opaque. On
	/// the 0 to 255 scale the channels are 66, 27 and 1 (0.25882354 × 255 ≈ 66). Color is a struct
	/// and this field is not readonly, so reading it gives a copy, while assigning a new Color to
	/// the field changes it for every later reader.
	/// </summary>
	public static Color DEFAULT_MESSAGE_COLOR = new Color(0.25882354f, 0.105882354f, 0.003921569f);

	/// <summary>
	/// Opaque color with red at 160/255 (0.627451 × 255 = 160) and no green or blue. The four
	/// MP_MESSAGE_COLOR fields, P1 to P4, are separate struct values, so changing one never alters
	/// the others.
	/// </summary>
	public static Color MP_MESSAGE_COLOR_P1 = new Color(0.627451f, 0f, 0f);

	/// <summary>
	/// Opaque green at 128/255 (0.5019608 × 255 = 128), with red and blue at zero.
	/// </summary>
	public static Color MP_MESSAGE_COLOR_P2 = new Color(0f, 0.5019608f, 0f);

	/// <summary>
	/// Opaque blue at 128/255, with red and green at zero. It has the same channel strength as P2,
	/// on a different channel.
	/// </summary>
	public static Color MP_MESSAGE_COLOR_P3 = new Color(0f, 0f, 0.5019608f);

	/// <summary>
	/// Opaque mix of red at 114/255 (0.44705883 × 255 = 114) and blue at 128/255, with no green.
	/// Alpha is 1, as with the other colors built with the three-argument constructor.
	/// </summary>
	public static Color MP_MESSAGE_COLOR_P4 = new Color(0.44705883f, 0f, 0.5019608f);

	/// <summary>
	/// Used as a sorting order, a larger number draws in front within the same sorting layer. Among
	/// the values in this group, 500 sits above every list value (350 to 480) and below only the
	/// purchase value of 550.
	/// </summary>
	public static int SORTINGORDER_DEBUGDIALOG = 500;

	/// <summary>
	/// The largest sorting value in this group. As an order, it places content above the debug
	/// value of 500 and above all the list values. Items with equal order in one layer fall back to
	/// other tie-breaks, so keeping this value strictly largest avoids depending on them.
	/// </summary>
	public static int SORTINGORDER_PURCHASEDIALOG = 550;

	/// <summary>
	/// Shares the value 450 with SORTINGORDER_MPNEXTGAMELIST and SORTINGORDER_WOODSTOCKSELECTLIST.
	/// As orders in one layer, none of the three is then sure to draw above another. The in-room
	/// list value of 480 sits above all three.
	/// </summary>
	public static int SORTINGORDER_MPROOMLIST = 450;

	/// <summary>
	/// Sits 30 above the three 450 values and 20 below the debug value of 500. As a sorting order
	/// it draws over those lists and under the debug content.
	/// </summary>
	public static int SORTINGORDER_MPINROOMPLAYERSLIST = 480;

	/// <summary>
	/// Equal to the room-list value. If both are drawn in one sorting layer, this number alone does
	/// not settle which one is in front.
	/// </summary>
	public static int SORTINGORDER_MPNEXTGAMELIST = 450;

	/// <summary>
	/// A third field at 450. Raising any one of the three shared 450 values by even 1 is enough to
	/// lift that one above the other two.
	/// </summary>
	public static int SORTINGORDER_WOODSTOCKSELECTLIST = 450;

	/// <summary>
	/// The lowest sorting value in this group, so as an order it draws beneath every other value
	/// here.
	/// </summary>
	public static int SORTINGORDER_FBRANKING = 350;

	/// <summary>
	/// Sits 20 above SORTINGORDER_FBRANKING, so as an order it draws in front of content at 350
	/// while staying below the 450 lists. The gap of 20 leaves integer orders 351 to 369 free
	/// between the two.
	/// </summary>
	public static int SORTINGORDER_FBRANKING_LIST = 370;

	/// <summary>
	/// An int depth paired with the float BG0_Z. With BG1_DEPTH at 10, the two depths differ by 10,
	/// which leaves the integers 1 to 9 free between them.
	/// </summary>
	public static int BG0_DEPTH = 0;

	/// <summary>
	/// The largest Z value in this group: 100, against 89, 82, 81 and 80. Whether a larger Z is
	/// nearer or farther depends on the camera's orientation, which these fields do not set; only
	/// their order relative to each other is fixed here.
	/// </summary>
	public static float BG0_Z = 100f;

	/// <summary>
	/// Ten above BG0_DEPTH. Used as a depth, any integer from 1 to 9 would place content between
	/// the two background depths without touching either.
	/// </summary>
	public static int BG1_DEPTH = 10;

	/// <summary>
	/// The smallest Z value in this group. BG_TOPMASK_Z (81) and COMPANION_Z (82) sit one and two
	/// units past it, so the three keep a fixed order while staying close together. Changing any of
	/// them by more than a unit can swap that order.
	/// </summary>
	public static float BG1_Z = 80f;

	/// <summary>
	/// Despite the number in its name, 89 lies between BG1_Z (80) and BG0_Z (100) rather than
	/// beyond either of them. It is nine units past BG1_Z and eleven short of BG0_Z.
	/// </summary>
	public static float BG2_Z = 89f;

	/// <summary>
	/// One unit past BG1_Z and one unit short of COMPANION_Z, so in Z order it sits between those
	/// two.
	/// </summary>
	public static float BG_TOPMASK_Z = 81f;

	/// <summary>
	/// Two units past BG1_Z and seven short of BG2_Z (89). In Z order it comes after the top mask
	/// at 81 and before the second background value.
	/// </summary>
	public static float COMPANION_Z = 82f;

	/// <summary>
	/// A count, not an index: anything sized by it has two slots, with valid indexes 0 and 1. The
	/// field is writable, but arrays already sized from it keep their length; only code that reads
	/// it later sees a new value.
	/// </summary>
	public static int ATTRIBUTE_LAYER_NUM = 2;

	/// <summary>
	/// An upper bound of 1.15, that is, at most 15 percent above a scale of 1. Used as a cap, a
	/// computed scale of 1.3 would be held at 1.15, while 1.1 would pass unchanged.
	/// </summary>
	public static float DEVICE_SCALE_MAX = 1.15f;

	/// <summary>
	/// Starting scale kept alongside TILE_SCALE, which begins at the same 1f. Because TILE_SCALE is
	/// writable, this field still holds 1 after TILE_SCALE has been changed.
	/// </summary>
	public static float TILE_SCALE_DEFAULT = 1f;

	/// <summary>
	/// Matches the starting value of TILE_PITCH_H. It stays at 66 even if TILE_PITCH_H is
	/// reassigned, so it still holds the starting horizontal spacing.
	/// </summary>
	public static float TILE_PITCH_H_DEFAULT = 66f;

	/// <summary>
	/// Matches the starting value of TILE_PITCH_V. The vertical default is 4 larger than the
	/// horizontal one, so tiles laid out with these values sit slightly farther apart vertically
	/// than horizontally.
	/// </summary>
	public static float TILE_PITCH_V_DEFAULT = 70f;

	/// <summary>
	/// Writable scale, starting equal to TILE_SCALE_DEFAULT. As a multiplier, 1 leaves sizes
	/// unchanged; at 0.9, a 66-unit pitch scaled by it would become 59.4.
	/// </summary>
	public static float TILE_SCALE = 1f;

	/// <summary>
	/// Writable horizontal spacing, starting at 66. With this value, the centres of 9 tiles in a
	/// row lie 8 × 66 = 528 units apart from first to last.
	/// </summary>
	public static float TILE_PITCH_H = 66f;

	/// <summary>
	/// Writable vertical spacing, starting at 70. With this value, the centres of 9 rows lie 8 × 70
	/// = 560 units apart from first to last.
	/// </summary>
	public static float TILE_PITCH_V = 70f;

	/// <summary>
	/// First of three alternative vertical origins, all negative. A, at -640, is the highest of the
	/// three; B is 65 lower and C is 85 lower.
	/// </summary>
	public static float PUZZLE_ORIGN_Y_A = -640f;

	/// <summary>
	/// Sits 65 below the A value and 20 above the C value.
	/// </summary>
	public static float PUZZLE_ORIGN_Y_B = -705f;

	/// <summary>
	/// The lowest of the three single-player origins: 20 below B and 85 below A.
	/// </summary>
	public static float PUZZLE_ORIGN_Y_C = -725f;

	/// <summary>
	/// Sits 100 below PUZZLE_ORIGN_Y_A and 15 below PUZZLE_ORIGN_Y_C, so it is lower than every
	/// single-player origin here.
	/// </summary>
	public static float MP_PUZZLE_ORIGN_Y_A = -740f;

	/// <summary>
	/// A fixed width, separate from the pitch and scale fields and not derived from them. Changing
	/// TILE_PITCH_H or TILE_SCALE leaves it at 36.
	/// </summary>
	public static float TILE_WIDTH = 36f;

	/// <summary>
	/// Equal to TILE_WIDTH, so the shape is square even though the vertical pitch (70) differs from
	/// the horizontal pitch (66).
	/// </summary>
	public static float TILE_HEIGHT = 36f;

	/// <summary>
	/// At 0.01, this is under a third of one frame at the 30 frames per second set by
	/// TARGET_FRAMERATE (one frame ≈ 0.0333). Measured against per-frame time steps, such a
	/// duration runs out within the first frame that passes.
	/// </summary>
	public static float FALL_RESIST_TIME = 0.01f;

	/// <summary>
	/// Thirty frames per second gives about 0.0333 seconds per frame, so the timers in this group
	/// can be read in frames: 0.1 is three frames and 0.05 is one and a half. If assigned to
	/// Application.targetFrameRate, Unity treats it as a target, not a guarantee.
	/// </summary>
	public static int TARGET_FRAMERATE = 30;

	/// <summary>
	/// A positive acceleration, while FALL_SPEED_MAX is negative, so code that combines them has to
	/// apply the sign itself. Starting from rest and adding 24.5 per second, speed reaches a
	/// magnitude of 19.6 after 19.6 / 24.5 = 0.8 seconds, about 24 frames at 30 per second.
	/// </summary>
	public static float GRAVITY = 24.5f;

	/// <summary>
	/// A fraction equal to 1 percent. As a share of FALL_SPEED_MAX's magnitude it would give 0.196,
	/// so a fall starting at that speed begins far below the cap.
	/// </summary>
	public static float FALL_INIT_SPEED_RATIO = 0.01f;

	/// <summary>
	/// One tenth of a second: three frames at 30 per second, and twice GATHER_CHECK_WAIT_TIMER.
	/// </summary>
	public static float MOVE_FINISH_CHECK_TIMER = 0.1f;

	/// <summary>
	/// At 460 per second, a horizontal spacing of 66 takes 66 / 460 ≈ 0.143 seconds, about four
	/// frames at 30 per second. A vertical spacing of 70 takes about 0.152 seconds, if both are
	/// measured in the same units.
	/// </summary>
	public static float SWAP_SPEED = 460f;

	/// <summary>
	/// The same 460 as SWAP_SPEED, so a move and its return take equal time. Raising only one of
	/// the two makes the legs unequal.
	/// </summary>
	public static float SWAPRET_SPEED = 460f;

	/// <summary>
	/// Half of MOVE_FINISH_CHECK_TIMER, or one and a half frames at 30 per second. If time advances
	/// in whole frames, a check that waits on it fires on the second frame: 0.0333 is under 0.05,
	/// while 0.0667 is over it.
	/// </summary>
	public static float GATHER_CHECK_WAIT_TIMER = 0.05f;

	/// <summary>
	/// Negative, unlike GRAVITY. As a cap on a downward speed, a value below -19.6 such as -20
	/// would be held at -19.6, while -15 would pass. At 30 frames per second, 19.6 per second is
	/// about 0.653 per frame.
	/// </summary>
	public static float FALL_SPEED_MAX = -19.6f;

	/// <summary>
	/// An upper bound on repeated attempts. A loop bounded by it gives up after 100 tries, instead
	/// of running without end when no attempt succeeds.
	/// </summary>
	public static int SHUFFLE_TRY_MAXCOUNT = 100;

	/// <summary>
	/// Matches the float (15f) in the first six rows of CONTINUE_STEP, while its last two rows
	/// carry 30f and 60f. This single field does not change with the step.
	/// </summary>
	public static float CONTINUE_EXTEND_TIME = 15f;

	/// <summary>
	/// Matches the second int in the first six rows of CONTINUE_STEP; rows 6 and 7 carry 15 and 30.
	/// Code that uses this single value instead of the row gets 5 at every step.
	/// </summary>
	public static int CONTINUE_EXTEND_MOVE = 5;

	/// <summary>
	/// Starts at 10, like the other two tile score fields. At 10 each, 12 tiles add 120.
	/// </summary>
	public static int TILE_CLASH_SCORE = 10;

	/// <summary>
	/// Also 10, but a separate field, so it can be changed without affecting TILE_CLASH_SCORE or
	/// TILE_EFFECT_CRUSH_SCORE.
	/// </summary>
	public static int TILE_COMBO_SCORE = 10;

	/// <summary>
	/// The third score field at 10. Because the three start equal, a total built from them does not
	/// show which one contributed until one of them is changed.
	/// </summary>
	public static int TILE_EFFECT_CRUSH_SCORE = 10;

	/// <summary>
	/// A base of 200, which is 50 more than WOODSTOCK_BONUS_SCORE_UP.
	/// </summary>
	public static int WOODSTOCK_BONUS_SCORE = 200;

	/// <summary>
	/// If added once per step on top of WOODSTOCK_BONUS_SCORE, the values would run 200, 350, 500.
	/// As ints, such a sum stays within range for over fourteen million steps (2147483647 / 150 ≈
	/// 14.3 million).
	/// </summary>
	public static int WOODSTOCK_BONUS_SCORE_UP = 150;

	/// <summary>
	/// Five seconds, which is 150 frames at 30 frames per second and a third of
	/// CONTINUE_EXTEND_TIME.
	/// </summary>
	public static float ADDTIME_CANDY_SEC = 5f;

	/// <summary>
	/// Seven equal weights of 20. As relative weights they sum to 140, so each entry gets 20 / 140
	/// ≈ 14.3 percent, not 20 percent. Raising one entry to 40 would give it 40 / 160 = 25 percent
	/// and lower each of the others to 12.5 percent. The array is writable, so changing an element
	/// affects every reader.
	/// </summary>
	public static int[] CANDY_GENERATE_RATIO = new int[]
	{
		20,
		20,
		20,
		20,
		20,
		20,
		20
	};

	/// <summary>
	/// Eight neighbour offsets in rotational order, 45 degrees apart, starting from (0, 1). Even
	/// indexes are the four straight neighbours and odd indexes are the diagonals. Entry (i + 4) %
	/// 8 is the negation of entry i in every case, for example index 1 (1, 1) and index 5 (-1, -1),
	/// so the opposite offset needs no separate table. Adding DIR_OFS[2] to a position moves it one
	/// step along +x.
	/// </summary>
	public static IntVector2[] DIR_OFS = new IntVector2[]
	{
		new IntVector2(0, 1),
		new IntVector2(1, 1),
		new IntVector2(1, 0),
		new IntVector2(1, -1),
		new IntVector2(0, -1),
		new IntVector2(-1, -1),
		new IntVector2(-1, 0),
		new IntVector2(-1, 1)
	};

	/// <summary>
	/// Eight Def.DIR names, where entry i and entry i + 4 name opposite directions (DOWN and UP,
	/// LEFT and RIGHT, and so on). DIR_OFS[0] is (0, 1) and DIR_OFS[4] is (0, -1). If Def.DIR is
	/// numbered in the same order as DIR_OFS, then RETURN_DIR[d] is the reverse of d, so stepping
	/// by d and then by RETURN_DIR[d] returns to the start.
	/// </summary>
	public static Def.DIR[] RETURN_DIR = new Def.DIR[]
	{
		Def.DIR.DOWN,
		Def.DIR.DOWN_LEFT,
		Def.DIR.LEFT,
		Def.DIR.UP_LEFT,
		Def.DIR.UP,
		Def.DIR.UP_RIGHT,
		Def.DIR.RIGHT,
		Def.DIR.DOWN_RIGHT
	};

	/// <summary>
	/// Twenty labels indexed by position. Entries are Japanese display text except the uppercase
	/// tokens at indexes 9, 11, 13, 15 and 17 and the closing MAXNUM at 19. Indexes 3 and 4 hold
	/// the same text, so a label lookup cannot tell those two apart. An index of 20 or above throws
	/// IndexOutOfRangeException.
	/// </summary>
	public static string[] formNames = new string[]
	{
		"ノーマル",
		"縦ストライプ",
		"横ストライプ",
		"ポッピング",
		"ポッピング",
		"レインボー",
		"５秒ドロップ",
		"タイマー",
		"宝石",
		"RANDOMTIMER",
		"シークレットキャンディ",
		"RANDOMSECRET",
		"マカロン",
		"RANDOMADDMOVE",
		"カラーシュガー",
		"RANDOMCOLORSUGAR",
		"ふうせん",
		"RANDOMCOTTONCANDY",
		"しんじゅ",
		"MAXNUM"
	};

	/// <summary>
	/// A jagged table of seven rows, each holding twelve ints, the same count of seven as
	/// CANDY_GENERATE_RATIO. Every row repeats one block of four values three times, so column c
	/// gives the same number as column c % 4; for example, row 2, column 5 is 186, the same as
	/// column 1. Rows 0 and 6 hold identical values. Each row is its own array and can be replaced
	/// on its own.
	/// </summary>
	public static int[][] CRUSH_IMAGE_TBL = new int[][]
	{
		new int[]
		{
			175,
			176,
			177,
			178,
			175,
			176,
			177,
			178,
			175,
			176,
			177,
			178
		},
		new int[]
		{
			180,
			182,
			183,
			184,
			180,
			182,
			183,
			184,
			180,
			182,
			183,
			184
		},
		new int[]
		{
			185,
			186,
			187,
			188,
			185,
			186,
			187,
			188,
			185,
			186,
			187,
			188
		},
		new int[]
		{
			193,
			194,
			195,
			196,
			193,
			194,
			195,
			196,
			193,
			194,
			195,
			196
		},
		new int[]
		{
			189,
			190,
			191,
			192,
			189,
			190,
			191,
			192,
			189,
			190,
			191,
			192
		},
		new int[]
		{
			197,
			198,
			199,
			200,
			197,
			198,
			199,
			200,
			197,
			198,
			199,
			200
		},
		new int[]
		{
			175,
			176,
			177,
			178,
			175,
			176,
			177,
			178,
			175,
			176,
			177,
			178
		}
	};

	/// <summary>
	/// A rectangular 16 × 2 table, read as EDGE_NAME[row, column] with a column of 0 or 1. Rows 1,
	/// 2, 4 and 8 hold two different values; every other row repeats one value in both columns.
	/// Counting each distinct value once, the table uses every integer from 10 to 28 exactly once,
	/// plus 0 in row 0. For example, EDGE_NAME[4, 1] is 13 and EDGE_NAME[3, 1] is 18.
	/// </summary>
	public static int[,] EDGE_NAME = new int[,]
	{
		{
			0,
			0
		},
		{
			14,
			15
		},
		{
			16,
			17
		},
		{
			18,
			18
		},
		{
			12,
			13
		},
		{
			28,
			28
		},
		{
			24,
			24
		},
		{
			19,
			19
		},
		{
			10,
			11
		},
		{
			20,
			20
		},
		{
			27,
			27
		},
		{
			21,
			21
		},
		{
			25,
			25
		},
		{
			22,
			22
		},
		{
			26,
			26
		},
		{
			23,
			23
		}
	};

	/// <summary>
	/// Thirteen string keys, where entry i is "Booster" + i + "_Name", from Booster0_Name at index
	/// 0 to Booster12_Name at index 12. readonly fixes only the array reference, so elements can
	/// still be replaced. An index of 13 or more throws IndexOutOfRangeException.
	/// </summary>
	public static readonly string[] BOOSTER_NAME = new string[]
	{
		"Booster0_Name",
		"Booster1_Name",
		"Booster2_Name",
		"Booster3_Name",
		"Booster4_Name",
		"Booster5_Name",
		"Booster6_Name",
		"Booster7_Name",
		"Booster8_Name",
		"Booster9_Name",
		"Booster10_Name",
		"Booster11_Name",
		"Booster12_Name"
	};

	/// <summary>
	/// Eight rows of five constructor arguments: an int, a second int, a float, a
	/// Def.CONTINUE_ADDITIONALITEM value and a final int. The first int rises in pairs: 10, 10, 20,
	/// 20, 30, 30, 40, 40. The second int and the float stay at 5 and 15f for six rows, then become
	/// 15 and 30f, then 30 and 60f. Only row 0 passes NONE and 0; every other row passes 1. Index 8
	/// or above throws, so code counting up through the rows must stop or hold at index 7.
	/// </summary>
	public static Def.ContinueStepData[] CONTINUE_STEP = new Def.ContinueStepData[]
	{
		new Def.ContinueStepData(10, 5, 15f, Def.CONTINUE_ADDITIONALITEM.NONE, 0),
		new Def.ContinueStepData(10, 5, 15f, Def.CONTINUE_ADDITIONALITEM.SELECT_ONE, 1),
		new Def.ContinueStepData(20, 5, 15f, Def.CONTINUE_ADDITIONALITEM.WAVE, 1),
		new Def.ContinueStepData(20, 5, 15f, Def.CONTINUE_ADDITIONALITEM.RAINBOW, 1),
		new Def.ContinueStepData(30, 5, 15f, Def.CONTINUE_ADDITIONALITEM.WAVE_BOMB, 1),
		new Def.ContinueStepData(30, 5, 15f, Def.CONTINUE_ADDITIONALITEM.SELECT_ONE, 1),
		new Def.ContinueStepData(40, 15, 30f, Def.CONTINUE_ADDITIONALITEM.RAINBOW, 1),
		new Def.ContinueStepData(40, 30, 60f, Def.CONTINUE_ADDITIONALITEM.SELECT_LINE, 1)
	};

	/// <summary>
	/// Eight rows of three strings, in two groups of four, each group using two codes of its own.
	/// Within a group, the four rows cover every combination of column 0 and column 1. Column 2 is
	/// "0" when both columns hold the same code, "1" when column 0 has the group's first code and
	/// column 1 its second, and "2" for the reverse. Column 2 is text, so numeric use needs
	/// parsing. Compared with ==, the codes match only with exact case.
	/// </summary>
	public static string[,] TRANSFER_MATRIX = new string[,]
	{
		{
			"asdjp",
			"asdjp",
			"0"
		},
		{
			"asdjp",
			"isdjp",
			"1"
		},
		{
			"isdjp",
			"asdjp",
			"2"
		},
		{
			"isdjp",
			"isdjp",
			"0"
		},
		{
			"assdr",
			"assdr",
			"0"
		},
		{
			"assdr",
			"issdr",
			"1"
		},
		{
			"issdr",
			"assdr",
			"2"
		},
		{
			"issdr",
			"issdr",
			"0"
		}
	};

	/// <summary>
	/// A writable switch that starts true. It is shared by every reader of Def, so code sees
	/// whatever value was last assigned to it.
	/// </summary>
	public static bool HEART_BREAK_RETURN = true;

	/// <summary>
	/// Six one-letter labels, from index 0 (E) to index 5 (S): D, C, B and A run backwards through
	/// the alphabet before S closes the list. A rank used directly as the index must be between 0
	/// and 5; 6 or more, or a negative value, throws IndexOutOfRangeException.
	/// </summary>
	public static string[] MULTIPLAY_PLAYER_RANK_NAME = new string[]
	{
		"E",
		"D",
		"C",
		"B",
		"A",
		"S"
	};

	/// <summary>
	/// Three speed multipliers, where index i holds i + 1: 1f, 2f and 3f. Stepping through them
	/// with (i + 1) % 3 would cycle 0, 1, 2, 0 and never read past index 2.
	/// </summary>
	public static float[] GameSpeedTbl = new float[]
	{
		1f,
		2f,
		3f
	};
}
