/*
 * Handles the board side of scripted tutorial steps in the puzzle scene. TutorialMessageClose
 * compares the step held in mGame.mTutorial.mCurrentTutorial against fixed sets of step indices
 * and closes the tutorial message dialog for the listed ones. The per-step Tut methods do one of
 * two things. Some forward a step index to mTutorialArrowCallback. The others collect tiles at
 * hard-coded grid coordinates into a caller-supplied list and pass it to TutorialHighlight. Most
 * of the highlighting methods also store the swap the player is asked to make in mGame.mTutorial:
 * a tile and direction, plus the partner tile and the opposite direction. They then place the
 * guiding finger on that tile, so a changed stage layout needs its coordinates updated here.
 */
using UnityEngine;
using System.Collections.Generic;
using M2DCol = System.Collections.Generic.Dictionary<IntVector2, PuzzleTile>;

public partial class PuzzleManager : MonoBehaviour
{
	#region for TUTORIAL
	/// <summary>
	/// Closes mTutMessageDialog when the current step is one of the indices named below, and does
	/// nothing for any other step, leaving the dialog as it is. Every branch, in the if chains and
	/// in both switches, runs the same single Close call, so the groups only sort steps by stage.
	/// To make another step dismiss its message, add its index to any one of the lists.
	/// </summary>
	private void TutorialMessageClose()
	{
		//アニメーションする場合は、close処理を外してアニメーションを入れる
		if(mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.LEVEL1_1)
		{
			mTutMessageDialog.Close();
		}
		else if(mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.LEVEL1_2)
		{
			mTutMessageDialog.Close();
		}

		//アニメーションする場合は、close処理を外してアニメーションを入れる
		if(mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.LEVEL2_1)
		{
			mTutMessageDialog.Close();
		}
		else if(mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.LEVEL2_2)
		{
			mTutMessageDialog.Close();
		}
		else if(mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.LEVEL2_4)
		{
			mTutMessageDialog.Close();
		}
		else if(mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.LEVEL2_5)
		{
			mTutMessageDialog.Close();
		}

		// Each level group begins a fresh if instead of continuing the else-if chain above it, so
		// the current step is compared against every group in turn, even after an earlier group
		// has matched.
		if(mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.LEVEL3_1)
		{
			mTutMessageDialog.Close();
		}
		else if(mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.LEVEL3_2)
		{
			mTutMessageDialog.Close();
		}

		if(mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.LEVEL4_1)
		{
			mTutMessageDialog.Close();
		}
		else if(mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.LEVEL4_2)
		{
			mTutMessageDialog.Close();
		}

		if(mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.LEVEL5_0)
		{
			mTutMessageDialog.Close();
		}
		else if(mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.LEVEL5_3)
		{
			mTutMessageDialog.Close();
		}

		if(mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.LEVEL6_2)
		{
			mTutMessageDialog.Close();
		}

		if(mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.BOOSTER_7_1)
		{
			mTutMessageDialog.Close();
		}
		else if(mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.BOOSTER_7_9)
		{
			mTutMessageDialog.Close();
		}

		//通常ステージ
		switch(mGame.mTutorial.mCurrentTutorial)
		{
		/*******
		 * jelly
		 */
		//Level10p
		case Def.TUTORIAL_INDEX.HUGHEART_2:
			// Each case here carries its own Close and break because C# does not let a case body
			// run on into the next label. Labels can share one body only when stacked with nothing
			// between them, as GUMMY_EV1_1 and GUMMY_EV1_2 are further down.
			mTutMessageDialog.Close();
			break;
		case Def.TUTORIAL_INDEX.HUGHEART_3:
			mTutMessageDialog.Close();
			break;
		//Level10p_Ev
		case Def.TUTORIAL_INDEX.HUGHEART_EV_2:
			mTutMessageDialog.Close();
			break;

		case Def.TUTORIAL_INDEX.HUGHEART_EV_3:
			mTutMessageDialog.Close();
			break;

		//Level21p_Ev
		case Def.TUTORIAL_INDEX.HUGHEART_EV2_2:
			mTutMessageDialog.Close();
			break;

		case Def.TUTORIAL_INDEX.HUGHEART_EV2_3:
			mTutMessageDialog.Close();
			break;

		//Level31p_Ev
		case Def.TUTORIAL_INDEX.HUGHEART_EV3_2:
			mTutMessageDialog.Close();
			break;

		case Def.TUTORIAL_INDEX.HUGHEART_EV3_3:
			mTutMessageDialog.Close();
			break;

		//Level41p_Ev
		case Def.TUTORIAL_INDEX.HUGHEART_EV4_2:
			mTutMessageDialog.Close();
			break;

		case Def.TUTORIAL_INDEX.HUGHEART_EV4_3:
			mTutMessageDialog.Close();
			break;

		//Level51p_Ev
		case Def.TUTORIAL_INDEX.HUGHEART_EV5_2:
			mTutMessageDialog.Close();
			break;

		case Def.TUTORIAL_INDEX.HUGHEART_EV5_3:
			mTutMessageDialog.Close();
			break;

		//Level61p_Ev
		case Def.TUTORIAL_INDEX.HUGHEART_EV6_2:
			mTutMessageDialog.Close();
			break;

		case Def.TUTORIAL_INDEX.HUGHEART_EV6_3:
			mTutMessageDialog.Close();
			break;

		//Level71p_Ev
		case Def.TUTORIAL_INDEX.HUGHEART_EV7_2:
			mTutMessageDialog.Close();
			break;

		case Def.TUTORIAL_INDEX.HUGHEART_EV7_3:
			mTutMessageDialog.Close();
			break;

		//Level81p_Ev
		case Def.TUTORIAL_INDEX.HUGHEART_EV8_2:
			mTutMessageDialog.Close();
			break;

		case Def.TUTORIAL_INDEX.HUGHEART_EV8_3:
			mTutMessageDialog.Close();
			break;

		//Level91p_Ev
		case Def.TUTORIAL_INDEX.HUGHEART_EV9_2:
			mTutMessageDialog.Close();
			break;

		case Def.TUTORIAL_INDEX.HUGHEART_EV9_3:
			mTutMessageDialog.Close();
			break;

		//Level101p_Ev
		case Def.TUTORIAL_INDEX.HUGHEART_EV10_2:
			mTutMessageDialog.Close();
			break;

		case Def.TUTORIAL_INDEX.HUGHEART_EV10_3:
			mTutMessageDialog.Close();
			break;

		//Level111p_Ev
		case Def.TUTORIAL_INDEX.HUGHEART_EV11_2:
			mTutMessageDialog.Close();
			break;

		case Def.TUTORIAL_INDEX.HUGHEART_EV11_3:
			mTutMessageDialog.Close();
			break;

		//Trial1p(Fruit)
		case Def.TUTORIAL_INDEX.HUGHEART_EV_TRIAL_2:
			mTutMessageDialog.Close();
			break;

		case Def.TUTORIAL_INDEX.HUGHEART_EV_TRIAL_3:
			mTutMessageDialog.Close();
			break;

		//Level1212p
		case Def.TUTORIAL_INDEX.HUGHEART_EV12_2:
			mTutMessageDialog.Close();
			break;

		case Def.TUTORIAL_INDEX.HUGHEART_EV12_3:
			mTutMessageDialog.Close();
			break;

		//結婚イベント
		case Def.TUTORIAL_INDEX.HUGHEART_EV_WEDDING_2:
			mTutMessageDialog.Close();
			break;

		case Def.TUTORIAL_INDEX.HUGHEART_EV_WEDDING_3:
			mTutMessageDialog.Close();
			break;

		//Fu0p
		case Def.TUTORIAL_INDEX.JEWEL_0:
			// The order of cases in a switch does not affect which one runs, so the JEWEL,
			// FCOOKIE, WARP and later groups can sit in any order. Each index value may appear
			// only once among this switch's labels, or the switch will not compile.
			mTutMessageDialog.Close();
			break;
		//Fu21p_1
		case Def.TUTORIAL_INDEX.JEWEL_2_1:
			mTutMessageDialog.Close();
			break;
		//Fu21p_Ev
		case Def.TUTORIAL_INDEX.JEWEL_EV_0:
			mTutMessageDialog.Close();
			break;
		/*******
		 * fcookie
		 */
		//Level70p
		case Def.TUTORIAL_INDEX.FCOOKIE_0:
			mTutMessageDialog.Close();
			break;
		/*******
		 * rapping
		 */
		//Level70p2
		case Def.TUTORIAL_INDEX.RAPPING2_0:
			mTutMessageDialog.Close();
			break;
		/*******
		 * jewel
		 */
		//Fu21p_2_Ev
		case Def.TUTORIAL_INDEX.JEWEL_EV2_0:
			mTutMessageDialog.Close();
			break;
		/*******
		 * FWARP
		 */
		//LevelPW1p
		case Def.TUTORIAL_INDEX.WARP_0:
			mTutMessageDialog.Close();
			break;
		case Def.TUTORIAL_INDEX.WARP_2:
			mTutMessageDialog.Close();
			break;
		//Fu21p_3_Ev
		case Def.TUTORIAL_INDEX.JEWEL_EV3_0:
			mTutMessageDialog.Close();
			break;
		//FCookie_Ev
		case Def.TUTORIAL_INDEX.FCOOKIE_EV_0:
			mTutMessageDialog.Close();
			break;
		//WARP_EV
		case Def.TUTORIAL_INDEX.WARP_EV_0:
			mTutMessageDialog.Close();
			break;
		case Def.TUTORIAL_INDEX.WARP_EV_2:
			mTutMessageDialog.Close();
			break;
		//GROWNUP
		case Def.TUTORIAL_INDEX.GROWNUP_1:
			mTutMessageDialog.Close();
			break;
		//GROWNUP_EV
		case Def.TUTORIAL_INDEX.GROWNUP_EV1_1:
			mTutMessageDialog.Close();
			break;
		/****************
		 * LEMONADE 20141205
		 */
		//Level40
		case Def.TUTORIAL_INDEX.GROWNUP_EV2_1:
			mTutMessageDialog.Close();
			break;
		//Level50
		case Def.TUTORIAL_INDEX.GROWNUP_EV3_1:
			mTutMessageDialog.Close();
			break;
		//Level60
		case Def.TUTORIAL_INDEX.GROWNUP_EV4_1:
			mTutMessageDialog.Close();
			break;
		//Level70
		case Def.TUTORIAL_INDEX.GROWNUP_EV5_1:
			mTutMessageDialog.Close();
			break;
		//Level80
		case Def.TUTORIAL_INDEX.GROWNUP_EV6_1:
			mTutMessageDialog.Close();
			break;
		//Level90
		case Def.TUTORIAL_INDEX.GROWNUP_EV7_1:
			mTutMessageDialog.Close();
			break;
		//Level
		case Def.TUTORIAL_INDEX.GROWNUP_EV_GW16_1:
			mTutMessageDialog.Close();
			break;
		//Phantom Thief
		case Def.TUTORIAL_INDEX.GROWNUP_EV_PHANTOMTHIEF_1:
			mTutMessageDialog.Close();
			break;
		//Level30
		case Def.TUTORIAL_INDEX.JEWEL_EV4_0:
			mTutMessageDialog.Close();
			break;
		//Level40
		case Def.TUTORIAL_INDEX.JEWEL_EV5_0:
			mTutMessageDialog.Close();
			break;
		//Rocket20141118
		case Def.TUTORIAL_INDEX.ROCKET_0:
			mTutMessageDialog.Close();
			break;
		//Rocket_EV20141226
		case Def.TUTORIAL_INDEX.ROCKET_EV1_0:
			mTutMessageDialog.Close();
			break;

		case Def.TUTORIAL_INDEX.ROCKET_EV2_0:
			mTutMessageDialog.Close();
			break;

		case Def.TUTORIAL_INDEX.ROCKET_EV3_0:
			mTutMessageDialog.Close();
			break;

		case Def.TUTORIAL_INDEX.ROCKET_EV4_0:
			mTutMessageDialog.Close();
			break;

		case Def.TUTORIAL_INDEX.ROCKET_EV5_0:
			mTutMessageDialog.Close();
			break;

		//Rocket trial
		case Def.TUTORIAL_INDEX.ROCKET_EV_TRIAL_0:
			mTutMessageDialog.Close();
			break;

		//Rocket Phantom Thief
		case Def.TUTORIAL_INDEX.ROCKET_EV_PHANTOMTHIEF_0:
			mTutMessageDialog.Close();
			break;

		//Fcookie_EV2
		case Def.TUTORIAL_INDEX.FCOOKIE_EV2_0:
			mTutMessageDialog.Close();
			break;
		//l8p
		case Def.TUTORIAL_INDEX.POPCORN_0:
			mTutMessageDialog.Close();
			break;
		// Within a step family only some numbered steps are listed, here POPCORN 0, 1 and 3 but
		// not 2. A step left out of every list reaches no Close call, so its dialog stays open
		// when this method runs.
		case Def.TUTORIAL_INDEX.POPCORN_1:
			mTutMessageDialog.Close();
			break;
		case Def.TUTORIAL_INDEX.POPCORN_3:
			mTutMessageDialog.Close();
			break;
		//POPCORNl9p
		case Def.TUTORIAL_INDEX.GUMMY_1:
			mTutMessageDialog.Close();
			break;
		case Def.TUTORIAL_INDEX.GUMMY_2:
			mTutMessageDialog.Close();
			break;
		//POPCORNl9p_EV1
		case Def.TUTORIAL_INDEX.POPCORN_EV1_0:
			mTutMessageDialog.Close();
			break;
		case Def.TUTORIAL_INDEX.POPCORN_EV1_1:
			mTutMessageDialog.Close();
			break;
		case Def.TUTORIAL_INDEX.POPCORN_EV1_3:
			mTutMessageDialog.Close();
			break;
		//Friut_EV2
		case Def.TUTORIAL_INDEX.JEWEL_EV6_0:
			mTutMessageDialog.Close();
			break;
		//WarpEV2
		case Def.TUTORIAL_INDEX.WARP_EV2_0:
			mTutMessageDialog.Close();
			break;
		case Def.TUTORIAL_INDEX.WARP_EV2_2:
			mTutMessageDialog.Close();
			break;

		//7pFCookieEV3
		case Def.TUTORIAL_INDEX.FCOOKIE_EV3_0:
			mTutMessageDialog.Close();
			break;
		//gummyEV1
		case Def.TUTORIAL_INDEX.GUMMY_EV1_1:
		// Stacked labels: GUMMY_EV1_1 has no statements of its own, so it shares this Close and
		// break with GUMMY_EV1_2.
		case Def.TUTORIAL_INDEX.GUMMY_EV1_2:
			mTutMessageDialog.Close();
			break;
		//WarpEV3
		case Def.TUTORIAL_INDEX.WARP_EV3_0:
			mTutMessageDialog.Close();
			break;
		case Def.TUTORIAL_INDEX.WARP_EV3_2:
			mTutMessageDialog.Close();
			break;
		//SECRET_CANDY_1
		case Def.TUTORIAL_INDEX.SECRET_CANDY_1:
			mTutMessageDialog.Close();
			break;
		//POPCORNEV2
		case Def.TUTORIAL_INDEX.POPCORN_EV2_0:
			mTutMessageDialog.Close();
			break;
		case Def.TUTORIAL_INDEX.POPCORN_EV2_1:
			mTutMessageDialog.Close();
			break;
		case Def.TUTORIAL_INDEX.POPCORN_EV2_3:
			mTutMessageDialog.Close();
			break;
		//WarpEV4
		case Def.TUTORIAL_INDEX.WARP_EV4_0:
			mTutMessageDialog.Close();
			break;
		case Def.TUTORIAL_INDEX.WARP_EV4_2:
			mTutMessageDialog.Close()	;
			break;
		//marine
		case Def.TUTORIAL_INDEX.LEMONADE_2:
			mTutMessageDialog.Close();
			break;
		//marineEV
		case Def.TUTORIAL_INDEX.LEMONADE_EV_MARINE_2:
			mTutMessageDialog.Close();
			break;
		//gummyEV2
		case Def.TUTORIAL_INDEX.GUMMY_EV2_1:
		case Def.TUTORIAL_INDEX.GUMMY_EV2_2:
			mTutMessageDialog.Close();
			break;
		//GautyEV2014shadow
		case Def.TUTORIAL_INDEX.JEWEL_EV7_0:
			mTutMessageDialog.Close();
			break;
		//gummyEV3
		case Def.TUTORIAL_INDEX.GUMMY_EV3_1:
		case Def.TUTORIAL_INDEX.GUMMY_EV3_2:
			mTutMessageDialog.Close();
			break;
		//SECRET_CANDY_EV1
		case Def.TUTORIAL_INDEX.SECRET_CANDY_EV1_1:
			mTutMessageDialog.Close();
			break;
		case Def.TUTORIAL_INDEX.HUNGRY_WS_3:
			mTutMessageDialog.Close();
			break;
		case Def.TUTORIAL_INDEX.HUNGRY_WS_5:
			mTutMessageDialog.Close();
			break;
		//trial
		case Def.TUTORIAL_INDEX.HUNGRY_WS_TRIAL_3:
			mTutMessageDialog.Close();
			break;
		case Def.TUTORIAL_INDEX.HUNGRY_WS_TRIAL_5:
			mTutMessageDialog.Close();
			break;
		//jelly_EV_PIRATE
		case Def.TUTORIAL_INDEX.JEWEL_EV_PIRATE_0:
			mTutMessageDialog.Close();
			break;
		//gummyEV_PIRATE
		case Def.TUTORIAL_INDEX.GUMMY_EV_PIRATE_1:
		case Def.TUTORIAL_INDEX.GUMMY_EV_PIRATE_2:
			mTutMessageDialog.Close();
			break;
		//marine_EV_TRIAL
		case Def.TUTORIAL_INDEX.LEMONADE_EV_TRIAL_2:
			mTutMessageDialog.Close();
			break;
		//HUNGRY_WS_EV_WSFES	2014/11/15
		case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_WSFES_3:
		case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_WSFES_5:
			mTutMessageDialog.Close();
			break;
		case Def.TUTORIAL_INDEX.GUMMY_EV_TRIAL_1:
		case Def.TUTORIAL_INDEX.GUMMY_EV_TRIAL_2:
			mTutMessageDialog.Close();
			break;
		//l8p_EV_TRIAL
		case Def.TUTORIAL_INDEX.POPCORN_EV_TRIAL_0:
			mTutMessageDialog.Close();
			break;
		case Def.TUTORIAL_INDEX.POPCORN_EV_TRIAL_1:
			mTutMessageDialog.Close();
			break;
		case Def.TUTORIAL_INDEX.POPCORN_EV_TRIAL_3:
			mTutMessageDialog.Close();
			break;
		//marshmallow
		case Def.TUTORIAL_INDEX.MACARON_1:
			mTutMessageDialog.Close();
			break;
		}

		// In this second switch every label is stacked with no statements between them, so all of
		// them fall through to the single Close at the bottom. A new step added anywhere in this
		// list shares that call without needing a body of its own.
		switch(mGame.mTutorial.mCurrentTutorial)
		{
		//HeartJelly_EV_NINJA_2
		case Def.TUTORIAL_INDEX.HUGHEART_EV_NINJA_2:
		case Def.TUTORIAL_INDEX.HUGHEART_EV_NINJA_3:

		//小l8p
		case Def.TUTORIAL_INDEX.SMALL_POPCORN_0:
		case Def.TUTORIAL_INDEX.SMALL_POPCORN_1:

		//HeartJelly_EV_AUTUMN
		case Def.TUTORIAL_INDEX.HUGHEART_EV_AUTUMN_2:
		case Def.TUTORIAL_INDEX.HUGHEART_EV_AUTUMN_3:

		//SecretCandy_EV_TRIAL
		case Def.TUTORIAL_INDEX.SECRET_CANDY_EV_TRIAL2_1:

		//l8p_EV_WS
		case Def.TUTORIAL_INDEX.POPCORN_EV_WS_0:
		case Def.TUTORIAL_INDEX.POPCORN_EV_WS_1:
		case Def.TUTORIAL_INDEX.POPCORN_EV_WS_3:

		//WARP_EV_TRIAL
		case Def.TUTORIAL_INDEX.WARP_EV_TRIAL_0:
		case Def.TUTORIAL_INDEX.WARP_EV_TRIAL_2:

		//HUNGRY_WS_EV_DINOSAUR
		case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_DINOSAUR_3:
		case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_DINOSAUR_5:

		//Jelly_TRIAL
		case Def.TUTORIAL_INDEX.JEWEL_TRIAL_0:

		//MARSHMALLOW
		case Def.TUTORIAL_INDEX.MARSHMALLOW_1:
		case Def.TUTORIAL_INDEX.MARSHMALLOW_3:

		//l8p_EV_ANNIV2
		case Def.TUTORIAL_INDEX.POPCORN_EV_ANNIV2_0:
		case Def.TUTORIAL_INDEX.POPCORN_EV_ANNIV2_1:
		case Def.TUTORIAL_INDEX.POPCORN_EV_ANNIV2_3:

		//HeartJelly_EV_NEWYEAR2017
		case Def.TUTORIAL_INDEX.HUGHEART_EV_NEWYEAR2017_2:
		case Def.TUTORIAL_INDEX.HUGHEART_EV_NEWYEAR2017_3:

		//GUMMY_EV_ONSEN
		case Def.TUTORIAL_INDEX.GUMMY_EV_ONSEN_1:
		case Def.TUTORIAL_INDEX.GUMMY_EV_ONSEN_2:

		//LEMONADE_EV_AMIMONO
		case Def.TUTORIAL_INDEX.LEMONADE_EV_AMIMONO_2:

		//HEARTJEL_EV_VALENTINE2017
		case Def.TUTORIAL_INDEX.HUGHEART_EV_VALENTINE2017_2:
		case Def.TUTORIAL_INDEX.HUGHEART_EV_VALENTINE2017_3:

		//MARSHMALLOW_EV_TRIAL2
		case Def.TUTORIAL_INDEX.MARSHMALLOW_EV_TRIAL2_1:
		case Def.TUTORIAL_INDEX.MARSHMALLOW_EV_TRIAL2_3:

		//SECRET_CANDY_EV_WS
		case Def.TUTORIAL_INDEX.SECRET_CANDY_EV_WS_1:

		//GUMMY_EV_TRIAL3
		case Def.TUTORIAL_INDEX.GUMMY_EV_TRIAL3_1:
		case Def.TUTORIAL_INDEX.GUMMY_EV_TRIAL3_2:

		//SMALL_POPCORN_EV_TRIAL2
		case Def.TUTORIAL_INDEX.SMALL_POPCORN_EV_TRIAL2_0:
		case Def.TUTORIAL_INDEX.SMALL_POPCORN_EV_TRIAL2_1:

		//LEMONADE_EV_THANKS2017
		case Def.TUTORIAL_INDEX.LEMONADE_EV_THANKS2017_2:

		//HEARTJEL_EV_CIRCUS
		case Def.TUTORIAL_INDEX.HUGHEART_EV_CIRCUS_2:
		case Def.TUTORIAL_INDEX.HUGHEART_EV_CIRCUS_3:

		//ROCKET_EV_CIRCUS
		case Def.TUTORIAL_INDEX.ROCKET_EV_CIRCUS_0:

		case Def.TUTORIAL_INDEX.MACARON_TRIAL_1:

		//ROCKET_EV_TRIAL2
		case Def.TUTORIAL_INDEX.ROCKET_EV_TRIAL2_0:

		//SMALL_POPCORN_EV_TRIAL
		case Def.TUTORIAL_INDEX.SMALL_POPCORN_EV_TRIAL_0:
		case Def.TUTORIAL_INDEX.SMALL_POPCORN_EV_TRIAL_1:

		//MARSHMALLOW_EV_TRIAL2
		case Def.TUTORIAL_INDEX.MACARON_TRIAL2_1:

		//GUMMY_EV_KUNGFU
		case Def.TUTORIAL_INDEX.GUMMY_EV_KUNGFU_1:
		case Def.TUTORIAL_INDEX.GUMMY_EV_KUNGFU_2:

		//GROWNUP_EV_TRIAL2
		case Def.TUTORIAL_INDEX.GROWNUP_EV_TRIAL2_1:

		//FCookie_EV_TRIAL2
		case Def.TUTORIAL_INDEX.FCOOKIE_EV_TRIAL2_0:

		//GUMMY_EV_TANTEI
		case Def.TUTORIAL_INDEX.GUMMY_EV_TANTEI_1:
		case Def.TUTORIAL_INDEX.GUMMY_EV_TANTEI_2:

		//LEMONADE_EV_TRIAL2
		case Def.TUTORIAL_INDEX.LEMONADE_EV_TRIAL2_2:

		//MARSHMALLOW_EV_TRIAL
		case Def.TUTORIAL_INDEX.MARSHMALLOW_EV_TRIAL_1:
		case Def.TUTORIAL_INDEX.MARSHMALLOW_EV_TRIAL_3:

		//SECRET_CANDY_EV_HALLOWEEN16
		case Def.TUTORIAL_INDEX.SECRET_CANDY_EV_HALLOWEEN16_1:

		//HUGHEART_EV_FLUFFY
		case Def.TUTORIAL_INDEX.HUGHEART_EV_FLUFFY_2:
		case Def.TUTORIAL_INDEX.HUGHEART_EV_FLUFFY_3:

		case Def.TUTORIAL_INDEX.MACARON_TRIAL3_1:

		case Def.TUTORIAL_INDEX.MAKECANDY_0:
		case Def.TUTORIAL_INDEX.MAKECANDY_1:
		case Def.TUTORIAL_INDEX.MAKECANDY_2:

		case Def.TUTORIAL_INDEX.SODA_0:
		case Def.TUTORIAL_INDEX.SODA_1:
		case Def.TUTORIAL_INDEX.SODA_3:

		//GUMMY_EV_SURF
		case Def.TUTORIAL_INDEX.GUMMY_EV_SURF_1:
		case Def.TUTORIAL_INDEX.GUMMY_EV_SURF_2:

		//HUNGRY_WS_EV_SUMMERBINGO
		case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_SUMMERBINGO_3:
		case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_SUMMERBINGO_5:

		//HUNGRY_WS_EV_PAJAMA
		case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_PAJAMA_3:
		case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_PAJAMA_5:

		//MARSHMALLOW_EV_HALLOWEEN16
		case Def.TUTORIAL_INDEX.MARSHMALLOW_EV_HALLOWEEN16_1:
		case Def.TUTORIAL_INDEX.MARSHMALLOW_EV_HALLOWEEN16_3:

		//GUMMY_EV_CATS
		case Def.TUTORIAL_INDEX.GUMMY_EV_CATS_1:
		case Def.TUTORIAL_INDEX.GUMMY_EV_CATS_2:

		//HUNGRY_WS_EV_TRIAL
		case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_TRIAL_3:
		case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_TRIAL_5:

		//HUGHEART_EV_TRIAL2
		case Def.TUTORIAL_INDEX.HUGHEART_EV_TRIAL2_2:
		case Def.TUTORIAL_INDEX.HUGHEART_EV_TRIAL2_3:

		//JEWEL_TRIAL3
		case Def.TUTORIAL_INDEX.JEWEL_TRIAL3_0:

		//SECRET_CANDY_EV_JUNE
		case Def.TUTORIAL_INDEX.SECRET_CANDY_EV_JUNE_1:

		//SILK_HAT
		case Def.TUTORIAL_INDEX.SILK_HAT_0:
		case Def.TUTORIAL_INDEX.SILK_HAT_2:

		//MARSHMALLOW2
		case Def.TUTORIAL_INDEX.MARSHMALLOW2_1:
		case Def.TUTORIAL_INDEX.MARSHMALLOW2_3:

		//EXTRA_STAGE_FIRSTPLAY_IN_PUZZLE
		case Def.TUTORIAL_INDEX.EXTRA_STAGE_FIRSTPLAY_IN_PUZZLE_2:

		//BELTCONVEYOR
		case Def.TUTORIAL_INDEX.BELTCONVEYOR_1:

		//SECRET_CANDY_EV_SURF
		case Def.TUTORIAL_INDEX.SECRET_CANDY_EV_SURF_1:

		//FCookie_EV_TRIAL
		case Def.TUTORIAL_INDEX.FCOOKIE_EV_TRIAL_0:

		//GROWNUP_EV_TRIAL
		case Def.TUTORIAL_INDEX.GROWNUP_EV_TRIAL_1:

		case Def.TUTORIAL_INDEX.GROWNUP_EV_GRAPE_1:

		//LEMONADE_EV_FAIRY
		case Def.TUTORIAL_INDEX.LEMONADE_EV_FAIRY_2:

		//GROWNUP_EV_PLAZAXMAS
		case Def.TUTORIAL_INDEX.GROWNUP_EV_PLAZAXMAS_1:

		case Def.TUTORIAL_INDEX.COTTONCANDY_1:

		//LEMONADE_EV_WhiteDay2017
		case Def.TUTORIAL_INDEX.LEMONADE_EV_WhiteDay2017_2:

		//ROCKET_EV_PTC2017_SPRING
		case Def.TUTORIAL_INDEX.ROCKET_EV_PTC2017_SPRING_0:

		case Def.TUTORIAL_INDEX.PEARL_OYSTER_1:

		case Def.TUTORIAL_INDEX.GROWNUP_EV_Easter2017_1:

		case Def.TUTORIAL_INDEX.COTTONCANDY_EV_TRIAL0_1:

		//SECRET_CANDY_EV_TRIAL3
		case Def.TUTORIAL_INDEX.SECRET_CANDY_EV_TRIAL3_1:

		case Def.TUTORIAL_INDEX.ROCKET_EV_TRAIN_0:

		case Def.TUTORIAL_INDEX.COLORSUGAR_1:

		case Def.TUTORIAL_INDEX.BONECOOKIE_2:

		case Def.TUTORIAL_INDEX.BUTTERFLY_1:
			// This call serves every label above it in the second switch. Inserting a label with
			// its own body and break part-way up would split the list, and the labels above that
			// insertion would then run the new body instead of this Close.
			mTutMessageDialog.Close();
			break;
		}
	}

	/// <summary>
	/// Forwards the step index to mTutorialArrowCallback with false as the second argument. Nothing
	/// is highlighted and no wanted move is recorded for this step; TutGrownup0 and TutLemonade0
	/// follow the same pattern.
	/// </summary>
	private void TutHug0(Def.TUTORIAL_INDEX index)
	{
		mTutorialArrowCallback(index, false);
	}

	/// <summary>
	/// Appends the candies at (3,5) and (4,5), which differ by one in x and so sit side by side, to
	/// the caller's list and passes it to TutorialHighlight. The list is added to rather than
	/// cleared, so anything the caller already put in it is handed over as well.
	/// </summary>
	private void TutHug2(List<PuzzleTile> tutHighlightList)
	{
		tutHighlightList.Add(GetCandy(new IntVector2(3, 5)));
		tutHighlightList.Add(GetCandy(new IntVector2(4, 5)));
		TutorialHighlight(tutHighlightList);

		// The wanted swap is stored from both sides: (3,5) moving RIGHT and its partner (4,5)
		// moving LEFT describe one exchange. mWantMoveTileR with mWantMoveDirR therefore mirrors
		// mWantMoveTile with mWantMoveDir, and changing one pair means changing the other to
		// match.
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(3, 5));
		mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 5));
		mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;

		// SetTutorialFinger is given mWantMoveTile and mWantMoveDir as just assigned, so it has to
		// come after those assignments. Called earlier, it would receive whatever tile and
		// direction the fields held before this step.
		mGame.mTutorial.SetTutorialFinger( mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}

	/// <summary>
	/// Same shape as TutHug2 but vertical: (6,5) moving UP pairs with (6,6) moving DOWN. Across
	/// these methods, UP pairs a tile with the one whose y is one greater, DOWN with the one whose
	/// y is one less, and RIGHT with the one whose x is one greater.
	/// </summary>
	private void TutHug3(List<PuzzleTile> tutHighlightList)
	{
		tutHighlightList.Add(GetCandy(new IntVector2(6, 5)));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 6)));
		TutorialHighlight(tutHighlightList);

		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 5));
		mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6));
		mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;

		mGame.mTutorial.SetTutorialFinger( mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}

	private void TutWarp0()
	{
	}

	/// <summary>
	/// Highlights two rows of four cells, x 1 to 4 at y 2 and x 6 to 9 at y 9. The cells are
	/// fetched with GetAttribute and -1 and cast to PuzzleTile, instead of through GetCandy. No
	/// wanted move is set and no finger is placed, so this step only points the cells out.
	/// </summary>
	private void TutWarp1(List<PuzzleTile> tutHighlightList)
	{
		tutHighlightList.Add((PuzzleTile)GetAttribute(new IntVector2(1, 2), -1));
		tutHighlightList.Add((PuzzleTile)GetAttribute(new IntVector2(2, 2), -1));
		tutHighlightList.Add((PuzzleTile)GetAttribute(new IntVector2(3, 2), -1));
		tutHighlightList.Add((PuzzleTile)GetAttribute(new IntVector2(4, 2), -1));
		tutHighlightList.Add((PuzzleTile)GetAttribute(new IntVector2(6, 9), -1));
		tutHighlightList.Add((PuzzleTile)GetAttribute(new IntVector2(7, 9), -1));
		tutHighlightList.Add((PuzzleTile)GetAttribute(new IntVector2(8, 9), -1));
		tutHighlightList.Add((PuzzleTile)GetAttribute(new IntVector2(9, 9), -1));
		TutorialHighlight(tutHighlightList);
	}

	/// <summary>
	/// Highlights (6,6), (7,6) and (8,7) and asks for (8,7) to move DOWN, with (8,6) moving UP as
	/// the partner. Of the methods here, it is the only one that ends an earlier highlight before
	/// starting its own.
	/// </summary>
	private void TutWarp2(List<PuzzleTile> tutHighlightList)
	{
		TutorialHighlightEnd();	//前回のハイライト解除してから
		tutHighlightList.Add(GetCandy(new IntVector2(6, 6)));
		tutHighlightList.Add(GetCandy(new IntVector2(7, 6)));
		tutHighlightList.Add(GetCandy(new IntVector2(8, 7)));
		TutorialHighlight(tutHighlightList);

		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(8, 7));
		mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(8, 6));
		mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;

		mGame.mTutorial.SetTutorialFinger( mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}

	//GROWUP_1
	private void TutGrownup0(Def.TUTORIAL_INDEX index)
	{
		// Same forwarding as TutHug0, applied to this step.
		mTutorialArrowCallback(index, false);
	}

	/// <summary>
	/// Highlights four candies, (4,6), (5,6), (6,7) and (6,6), looked up with true as the second
	/// GetCandy argument. The wanted-move lookups below pass the position alone, so the same cells
	/// are fetched through two different calls.
	/// </summary>
	private void TutGrownup1(List<PuzzleTile> tutHighlightList)
	{
		tutHighlightList.Add(GetCandy(new IntVector2(4, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(5, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 7), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 6), true));
		TutorialHighlight(tutHighlightList);

		// Both tiles of the swap, (6,7) moving DOWN and (6,6) moving UP, are among the four
		// highlighted, so the finger is placed on a tile that is also highlighted.
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 7));
		mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6));
		mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;

		mGame.mTutorial.SetTutorialFinger( mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}

	/// <summary>
	/// Highlights eight candies in two groups: (5,6), (6,6), (7,5) and (7,6) around the swap, and
	/// the row from x 5 to x 8 at y 2. Only the first group takes part in the wanted move of (7,5)
	/// UP with (7,6) DOWN.
	/// </summary>
	private void TutRocket0(List<PuzzleTile> tutHighlightList)
	{
		tutHighlightList.Add(GetCandy(new IntVector2(5, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(7, 5), true));
		tutHighlightList.Add(GetCandy(new IntVector2(7, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(5, 2), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 2), true));
		tutHighlightList.Add(GetCandy(new IntVector2(7, 2), true));
		tutHighlightList.Add(GetCandy(new IntVector2(8, 2), true));
		TutorialHighlight(tutHighlightList);

		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(7, 5));
		mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(7, 6));
		mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;

		mGame.mTutorial.SetTutorialFinger( mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}

	/// <summary>
	/// Forwards the step index to mTutorialArrowCallback exactly as TutHug0 does.
	/// </summary>
	private void TutLemonade0(Def.TUTORIAL_INDEX index)
	{
		mTutorialArrowCallback(index, false);
	}

	/// <summary>
	/// Highlights three candies, (3,9), (5,8) and (6,9), no two of which share an edge. It records
	/// no wanted move and places no finger, so the step marks these tiles without asking for a
	/// particular swap.
	/// </summary>
	private void TutLemonade1(List<PuzzleTile> tutHighlightList)
	{
		tutHighlightList.Add(GetCandy(new IntVector2(3, 9), true));
		tutHighlightList.Add(GetCandy(new IntVector2(5, 8), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 9), true));
		TutorialHighlight(tutHighlightList);
	}

	#endregion
}
