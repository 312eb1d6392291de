/*
 * Picks which tutorial, if any, should start as a puzzle stage opens, and returns NONE when none
 * applies. An add-moves booster check runs first, then a gate on revised stages. After that comes
 * a long chain that matches mLevelNumber against fixed TUTORIAL_START_DATA entries, and then two
 * fallback lists, tutorialIndexs and TrialTutorialIndexs. Each candidate is confirmed through
 * mGame.mTutorial.IsTutorialStart. Only when nothing is chosen are the event tutorials tried.
 * Several branches also write state while choosing: mBoosterTutorialFinished,
 * mBoosterTutorialIndex, or flags in the player's event save data. A second call can therefore
 * return a different result from the first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class PuzzleManager : MonoBehaviour
{
	/// <summary>
	/// Checks are tried in a fixed priority order, and the first one that commits to an answer
	/// decides the result. The booster and event branches return at once and record their choice as
	/// they do. The stage-number chain instead stores its pick in tutorialIndex and falls through
	/// to the final return.
	/// </summary>
	protected Def.TUTORIAL_INDEX TutorialStartCheck()
	{
		// NONE is the default, so every path that matches nothing, or matches a stage whose
		// tutorial is not ready, ends up returning NONE.
		Def.TUTORIAL_INDEX tutorialIndex = Def.TUTORIAL_INDEX.NONE;
		// The add-moves booster tutorial needs all of these at once: free-play ADD_MOVES is not
		// enabled, BOOSTER_6_0 is ready, the stage's booster slots include ADD_MOVES, the level is
		// 7 to 30 inclusive, LoseCount is at least 2, and no booster tutorial has run yet. For
		// example, level 12 with two losses qualifies, but level 31 or one loss does not. This
		// check comes before the revision gate, so it applies even on revised stages.
		if (!mFreePlayBooster.IsEnable(Def.BOOSTER_KIND.ADD_MOVES) && mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.BOOSTER_6_0) && mGame.mCurrentStage.InPazzleBoosterSlots.Contains(Def.BOOSTER_KIND.ADD_MOVES) && mLevelNumber <= 30 && mLevelNumber >= 7 && mGame.mPlayerMetaData.LoseCount >= 2 && !mBoosterTutorialFinished)
		{
			tutorialIndex = Def.TUTORIAL_INDEX.BOOSTER_6_0;
			// Recording the index and setting the finished flag keeps this tutorial from being
			// offered again. The same flag also blocks the BOOSTER_11 tutorial further down for as
			// long as it stays set.
			mBoosterTutorialIndex = tutorialIndex;
			mBoosterTutorialFinished = true;
			return tutorialIndex;
		}
		// This gate applies only when the current stage has a revision above zero and its
		// StageNumber is the level being played. It then suppresses every tutorial unless TestCode
		// is exactly "1". A null, empty or any other code returns NONE at once, which also skips
		// the event tutorials at the end.
		if (mGame.mCurrentStage.Revision > 0 && mLevelNumber == mGame.mCurrentStage.StageNumber)
		{
			// string.Compare returns 0 only when the two strings compare equal, so any TestCode
			// other than "1" takes the early return.
			if (string.IsNullOrEmpty(mGame.mCurrentStage.TestCode) || string.Compare(mGame.mCurrentStage.TestCode, "1") != 0)
			{
				return Def.TUTORIAL_INDEX.NONE;
			}
		}
		// Each branch compares the level with the stage number stored at one fixed
		// TUTORIAL_START_DATA index. The first branch whose stage number matches wins, even if
		// IsTutorialStart then declines. In that case the result stays NONE, and neither the later
		// branches nor the fallback lists are examined.
		if (mLevelNumber == Def.TUTORIAL_START_DATA[2].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.LEVEL1_0))
			{
				// For example, if the level equals TUTORIAL_START_DATA[2].stageNumber but LEVEL1_0
				// is not ready, the result is NONE. Only the event checks after the chain can
				// still supply a tutorial.
				tutorialIndex = Def.TUTORIAL_INDEX.LEVEL1_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[9].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.LEVEL2_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.LEVEL2_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[16].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.LEVEL3_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.LEVEL3_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[21].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.LEVEL4_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.LEVEL4_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[26].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.LEVEL5_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.LEVEL5_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[31].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.LEVEL6_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.LEVEL6_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[42].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.INGREDIENT_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.INGREDIENT_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[44].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.COLORTILE_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.COLORTILE_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[46].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.COOKIE_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.COOKIE_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[48].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.TIME_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.TIME_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[58].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.JELLY2_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.JELLY2_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[59].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.COOKIE2_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.COOKIE2_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[60].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.RAPPING_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.RAPPING_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[71].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.LAYERED_GIMMICK_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.LAYERED_GIMMICK_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[73].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.JELLY3_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.JELLY3_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[74].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.TIMER_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.TIMER_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[108].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.HUGHEART_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.HUGHEART_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[118].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.HUGHEART_EV_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.HUGHEART_EV_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[128].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.JEWEL_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.JEWEL_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[130].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.JEWEL_2_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.JEWEL_2_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[148].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.JEWEL_EV_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.JEWEL_EV_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[132].stageNumber)
		{
			// The branches do not run in ascending index order; entry 148 is tested before entry
			// 132. If two entries share a stage number, the position of the branch in this chain
			// decides which one is offered, not the index.
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.HUGHEART_EV2_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.HUGHEART_EV2_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[145].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.FCOOKIE_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.FCOOKIE_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[150].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.RAPPING2_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.RAPPING2_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[151].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.JEWEL_EV2_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.JEWEL_EV2_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[153].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.HUGHEART_EV3_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.HUGHEART_EV3_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[163].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.HUGHEART_EV4_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.HUGHEART_EV4_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[173].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.WARP_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.WARP_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[176].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.JEWEL_EV3_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.JEWEL_EV3_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[181].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.WARP_EV_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.WARP_EV_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[184].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.GROWNUP_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.GROWNUP_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[188].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.JEWEL_EV4_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.JEWEL_EV4_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[190].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.HUGHEART_EV5_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.HUGHEART_EV5_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[195].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.JEWEL_EV5_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.JEWEL_EV5_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[197].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.ROCKET_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.ROCKET_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[200].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.ROCKET_EV1_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.ROCKET_EV1_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[203].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.GROWNUP_EV1_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.GROWNUP_EV1_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[207].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.GROWNUP_EV2_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.GROWNUP_EV2_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[211].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.FCOOKIE_EV2_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.FCOOKIE_EV2_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[220].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.HUGHEART_EV6_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.HUGHEART_EV6_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[225].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.ROCKET_EV2_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.ROCKET_EV2_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[228].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.HUGHEART_EV7_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.HUGHEART_EV7_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[234].stageNumber)
		{
			// Some branches pass true as a second argument to IsTutorialStart, the same form the
			// trial fallback list uses below. Whether a branch passes it is fixed per branch, so
			// adding a new branch means choosing the matching form.
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.GROWNUP_EV3_0, true))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.GROWNUP_EV3_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[238].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.POPCORN_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.POPCORN_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[243].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.HUGHEART_EV8_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.HUGHEART_EV8_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[248].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.ROCKET_EV3_0, true))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.ROCKET_EV3_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[251].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.GUMMY_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.GUMMY_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[255].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.POPCORN_EV1_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.POPCORN_EV1_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[260].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.HUGHEART_EV9_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.HUGHEART_EV9_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[265].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.JEWEL_EV6_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.JEWEL_EV6_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[267].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.ROCKET_EV4_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.ROCKET_EV4_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[270].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.GROWNUP_EV4_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.GROWNUP_EV4_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[274].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.WARP_EV2_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.WARP_EV2_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[277].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.FCOOKIE_EV3_0, true))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.FCOOKIE_EV3_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[280].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.GROWNUP_EV5_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.GROWNUP_EV5_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[284].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.GUMMY_EV1_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.GUMMY_EV1_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[288].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.HUGHEART_EV10_0, true))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.HUGHEART_EV10_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[293].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.WARP_EV3_0, true))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.WARP_EV3_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[296].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.SECRET_CANDY_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.SECRET_CANDY_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[301].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.GROWNUP_EV6_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.GROWNUP_EV6_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[305].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.TIMER_EV1_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.TIMER_EV1_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[310].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.HUGHEART_EV11_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.HUGHEART_EV11_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[315].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.POPCORN_EV2_0, true))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.POPCORN_EV2_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[320].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.WARP_EV4_0, true))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.WARP_EV4_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[323].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.LEMONADE_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.LEMONADE_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[329].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.GUMMY_EV2_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.GUMMY_EV2_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[333].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.ROCKET_EV5_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.ROCKET_EV5_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[336].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.GROWNUP_EV7_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.GROWNUP_EV7_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[340].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.JEWEL_EV7_0, true))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.JEWEL_EV7_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[342].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.GUMMY_EV3_0, true))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.GUMMY_EV3_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[346].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.HUGHEART_EV12_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.HUGHEART_EV12_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[351].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.WATER_EV1_0, true))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.WATER_EV1_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[354].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.SECRET_CANDY_EV1_0, true))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.SECRET_CANDY_EV1_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[359].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.TIMER_EV2_0, true))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.TIMER_EV2_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[364].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.HUNGRY_WS_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.HUNGRY_WS_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[377].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.BOOSTER_11_EV0_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.BOOSTER_11_EV0_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[382].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.GROWNUP_EV_GW16_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.GROWNUP_EV_GW16_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[386].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.JEWEL_EV_PIRATE_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.JEWEL_EV_PIRATE_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[388].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.GUMMY_EV_PIRATE_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.GUMMY_EV_PIRATE_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[392].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.HUNGRY_WS_EV_WSFES_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.HUNGRY_WS_EV_WSFES_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[400].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.LEMONADE_EV_TRIAL_0, true))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.LEMONADE_EV_TRIAL_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[406].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.ROCKET_EV_TRIAL_0, true))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.ROCKET_EV_TRIAL_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[428].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.GUMMY_EV_TRIAL_0, true))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.GUMMY_EV_TRIAL_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[432].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.POPCORN_EV_TRIAL_0, true))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.POPCORN_EV_TRIAL_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[437].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.HUGHEART_EV_WEDDING_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.HUGHEART_EV_WEDDING_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[442].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.TIMER_EV_WEDDING_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.TIMER_EV_WEDDING_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[447].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.HUNGRY_WS_TRIAL_0, true))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.HUNGRY_WS_TRIAL_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[455].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.GROWNUP_EV_PHANTOMTHIEF_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.GROWNUP_EV_PHANTOMTHIEF_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[459].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.ROCKET_EV_PHANTOMTHIEF_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.ROCKET_EV_PHANTOMTHIEF_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[462].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.HUGHEART_EV_TRIAL_0, true))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.HUGHEART_EV_TRIAL_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[467].stageNumber)
		{
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.LEMONADE_EV_MARINE_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.LEMONADE_EV_MARINE_0;
			}
		}
		else if (mLevelNumber == Def.TUTORIAL_START_DATA[473].stageNumber)
		{
			// This is the last fixed branch. Any level that matches none of the fixed stage
			// numbers goes on to the list-driven search below.
			if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.MACARON_0))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.MACARON_0;
			}
		}
		else
		{
			// The enum value is cast to int and used as an index into TUTORIAL_START_DATA, so
			// every entry in both lists must lie within that array's bounds. The matched flag
			// records whether the first list claimed this stage.
			bool matched = false;
			foreach (Def.TUTORIAL_INDEX value in tutorialIndexs)
			{
				// As in the fixed chain, the first list entry whose stage number equals the level
				// ends the search.
				if (mLevelNumber == Def.TUTORIAL_START_DATA[(int)value].stageNumber)
				{
					if (mGame.mTutorial.IsTutorialStart(value))
					{
						tutorialIndex = value;
					}
					// Matched is set even when the tutorial is not ready. A stage number claimed
					// by tutorialIndexs therefore never reaches TrialTutorialIndexs, even if the
					// trial entry could start.
					matched = true;
					break;
				}
			}
			if (!matched)
			{
				// The trial list is searched only when the first list had no entry for this stage.
				// Its entries are checked with the second argument true.
				foreach (Def.TUTORIAL_INDEX item in TrialTutorialIndexs)
				{
					if (mLevelNumber == Def.TUTORIAL_START_DATA[(int)item].stageNumber)
					{
						if (mGame.mTutorial.IsTutorialStart(item, true))
						{
							tutorialIndex = item;
						}
						// The first trial entry with a matching stage number ends the loop,
						// whether or not it starts. A later trial entry with the same stage number
						// is never considered.
						break;
					}
				}
			}
		}
		// The event checks run only when the stage-number search produced nothing, including the
		// case where a stage matched but its tutorial was not ready. Each check returns as soon as
		// it applies, so their order sets their priority.
		if (tutorialIndex == Def.TUTORIAL_INDEX.NONE)
		{
			// This shares mBoosterTutorialFinished with the add-moves branch. Once either booster
			// tutorial has set the flag, IsStartBooster11Tutorial is not even called.
			if (!mBoosterTutorialFinished && IsStartBooster11Tutorial())
			{
				tutorialIndex = Def.TUTORIAL_INDEX.BOOSTER_11_0;
				mBoosterTutorialIndex = tutorialIndex;
				mBoosterTutorialFinished = true;
				return tutorialIndex;
			}
			// The mission tutorial is returned whenever the mansion check passes. The Event6
			// completion call only decides whether the player's MISSIONMANSION event tutorial is
			// also marked complete; it does not affect the return value.
			if (mGame.IsMansionTutorialInPuzzle(mLevelNumber))
			{
				if (mGame.mPlayer.Event6SaveData.TutorialComplete(Event6SaveData.TUTORIAL.TUTO_MISSION_IN_PUZZLE))
				{
					mGame.mPlayer.EventTutorialComplete(SeasonEventType.MISSIONMANSION);
				}
				return Def.TUTORIAL_INDEX.MISSIONMANSION_MISSION_IN_PUZZLE_0;
			}
			// The cookie tutorial is tied to a single stage: the notice stage of the first
			// root-stage index of the first dungeon map. That index comes from
			// GetOnRootStageIndex(0), and only element 0 is read, so the list must not be empty
			// when this branch runs.
			if (mGame.mDungeonEventMode && !mGame.mPlayer.Event5SaveData.IsTutorialCompleted(Event5SaveData.TUTORIAL_INDEX.INPUZZLECOOKIE))
			{
				List<int> onRootStageIndex = mGame.mEventInfo.DungeonMap[0].GetOnRootStageIndex(0);
				int noticeStageNo = mGame.mEventInfo.DungeonMapInfo[0].StageLevelList[onRootStageIndex[0]].NoticeStageNo;
				if (mLevelNumber == noticeStageNo)
				{
					tutorialIndex = Def.TUTORIAL_INDEX.CHOCOCHIPCOOKIE_0;
					// Completion is saved as soon as the tutorial is chosen, not after it is
					// shown. Because the check above tests that same completion, the tutorial is
					// returned only once.
					mGame.mPlayer.Event5SaveData.TutorialComplete(Event5SaveData.TUTORIAL_INDEX.INPUZZLECOOKIE);
					return tutorialIndex;
				}
			}
			if (mGame.IsRallyTutorialInPuzzle(mLevelNumber))
			{
				tutorialIndex = Def.TUTORIAL_INDEX.RALLY_KEY_0;
				// The Tut_InPuzzleGetKey flag is set as the tutorial is chosen, again before it is
				// displayed.
				mGame.mPlayer.Event2SaveData.flagTable.Set(Event2SaveData.FLAG_INDEX.Tut_InPuzzleGetKey);
				return tutorialIndex;
			}
			// The key-get tutorial needs planet tour mode, the KEYGET flag not yet set, and both
			// GoalCount and PlayableLevel at 0. A player with even one goal counted no longer
			// qualifies.
			if (mGame.mPlanetTourEventMode && !mGame.mPlayer.TrialEvent4SaveData.flagTable.IsEnable(PlanetTourEventSaveData.FLAG_INDEX.KEYGET) && mGame.mPlayer.TrialEvent4SaveData.GoalCount == 0 && mGame.mPlayer.TrialEvent4SaveData.PlayableLevel == 0)
			{
				tutorialIndex = Def.TUTORIAL_INDEX.PLANETTOUR_KEYGET_0;
				// Setting KEYGET here makes the KEYGET check above fail on later calls, so this
				// tutorial is offered once.
				mGame.mPlayer.TrialEvent4SaveData.flagTable.Set(PlanetTourEventSaveData.FLAG_INDEX.KEYGET);
				return tutorialIndex;
			}
			// The key-fall tutorial needs planet tour mode, KEYFALL not yet set, and level info
			// whose box type is EVENT and unlock type is BOX. The null test comes first, and the
			// && short-circuit keeps mLevelInfo from being read when it is null.
			if (mGame.mPlanetTourEventMode && !mGame.mPlayer.TrialEvent4SaveData.flagTable.IsEnable(PlanetTourEventSaveData.FLAG_INDEX.KEYFALL) && mLevelInfo != null && mLevelInfo.boxType == Def.BOX_TYPE.EVENT && mLevelInfo.boxUnlockType == Def.UNLOCK_TYPE.BOX)
			{
				tutorialIndex = Def.TUTORIAL_INDEX.PLANETTOUR_KEYFALL_0;
				mGame.mPlayer.TrialEvent4SaveData.flagTable.Set(PlanetTourEventSaveData.FLAG_INDEX.KEYFALL);
				return tutorialIndex;
			}
			// No flag is written on this path, so the extra-stage tutorial is returned on every
			// call for as long as mExtraStageTutorialMode stays on and nothing earlier claims the
			// stage.
			if (mGame.mExtraStageTutorialMode)
			{
				return Def.TUTORIAL_INDEX.EXTRA_STAGE_FIRSTPLAY_IN_PUZZLE_0;
			}
		}
		// This returns the pick from the stage-number chain or the fallback lists, or NONE when
		// neither they nor any event check produced a tutorial.
		return tutorialIndex;
	}
}
