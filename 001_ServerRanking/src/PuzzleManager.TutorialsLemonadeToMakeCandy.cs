/*
 * Sets up the board side of individual tutorial steps on PuzzleManager. A step either highlights
 * fixed cells, highlights every tile of certain kinds found by scanning the play area, points an
 * arrow at an object, or sets up a guided swap. A swap step appends four cells to the caller's
 * list and passes the list to TutorialHighlight. It then stores on mGame.mTutorial the tile to
 * move, its direction, the partner tile and the opposite direction, and places the finger on the
 * first tile. No step method calls another step, so the order of steps is set by the caller. The
 * state the steps share is the caller-owned list and the wanted-move fields on mGame.mTutorial.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class PuzzleManager : MonoBehaviour
{
	/// <summary>
	/// Swap step: (4,2) moves RIGHT into (5,2), where it lines up with the highlighted (5,3) and
	/// (5,4) in column 5.
	/// </summary>
	private void TutLemonade2(List<PuzzleTile> tutHighlightList)
	{
		// TutorialHighlightEnd runs before any cell is added, so a previous highlight is handled
		// before TutorialHighlight gets the new list; steps without this call append and highlight
		// directly.
		TutorialHighlightEnd();
		tutHighlightList.Add(GetCandy(new IntVector2(4, 2), true));
		tutHighlightList.Add(GetCandy(new IntVector2(5, 3), true));
		tutHighlightList.Add(GetCandy(new IntVector2(5, 4), true));
		tutHighlightList.Add(GetCandy(new IntVector2(5, 2), true));
		TutorialHighlight(tutHighlightList);
		// In every swap step here, the R tile is the neighbour reached by mWantMoveDir, and
		// mWantMoveDirR is the opposite direction, so both fields describe one swap from either
		// side; RIGHT/LEFT change x by +1/−1 and UP/DOWN change y by +1/−1, e.g. (4,2) RIGHT gives
		// (5,2).
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(4, 2), false);
		mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(5, 2), false);
		mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
		// The finger is placed after the fields are set and reads .gameObject without a null
		// check, so GetCandy must find a tile at the wanted cell.
		mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}

	/// <summary>
	/// Points the second arrow style at the boss character with a fixed offset; TutHungryWS6 uses
	/// the same offset (65, 8, 0).
	/// </summary>
	private void TutHungryWS1()
	{
		mGame.mTutorial.SetTutorialArrow2(mRoot, mBossCharacter.gameObject, new Vector3(65.0f, 8.0f, 0.0f));
	}
	/// <summary>
	/// No board cells are used; the place CLEAR_BOARD and false are handed to the arrow-by-place
	/// callback field.
	/// </summary>
	private void TutHungryWS2()
	{
		mTutorialArrowByPlaceCallback( Def.TUTORIAL_ALLOW_PLACE.CLEAR_BOARD, false );
	}
	/// <summary>
	/// Appends to the caller's list without calling TutorialHighlightEnd first, so anything already
	/// in the list is highlighted too; (5,5) moves DOWN to (5,4), lining up with (3,4) and (4,4) in
	/// row 4.
	/// </summary>
	private void TutoHungryWS3(List<PuzzleTile> tutHighlightList)
	{
		tutHighlightList.Add(GetCandy(new IntVector2(3, 4), true));
		tutHighlightList.Add(GetCandy(new IntVector2(4, 4), true));
		tutHighlightList.Add(GetCandy(new IntVector2(5, 4), true));
		tutHighlightList.Add(GetCandy(new IntVector2(5, 5), true));
		TutorialHighlight(tutHighlightList);
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(5, 5), false);
		mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(5, 4), false);
		mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
		mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}
	/// <summary>
	/// Same boss arrow as TutHungryWS1 but with the smaller offset (5, 3, 0).
	/// </summary>
	private void TutHungryWS4()
	{
		mGame.mTutorial.SetTutorialArrow2(mRoot, mBossCharacter.gameObject, new Vector3(5.0f, 3.0f, 0.0f ) );
	}
	/// <summary>
	/// Column 1 swap: (1,8) moves DOWN to (1,7), lining up with (1,5) and (1,6).
	/// </summary>
	private void TutHungryWS5(List<PuzzleTile> tutHighlightList)
	{
		tutHighlightList.Add(GetCandy(new IntVector2(1, 5), true));
		tutHighlightList.Add(GetCandy(new IntVector2(1, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(1, 7), true));
		tutHighlightList.Add(GetCandy(new IntVector2(1, 8), true));
		TutorialHighlight(tutHighlightList);
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(1, 8), false);
		mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(1, 7), false);
		mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
		mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}
	private void TutHungryWS6()
	{
		mGame.mTutorial.SetTutorialArrow2(mRoot, mBossCharacter.gameObject, new Vector3(65.0f, 8.0f, 0.0f));
	}
	/// <summary>
	/// Highlight-only step with five scattered cells; it sets no finger and leaves the wanted-move
	/// fields as an earlier step left them.
	/// </summary>
	private void TutMacaron0(List<PuzzleTile> tutHighlightList)
	{
		tutHighlightList.Add(GetCandy(new IntVector2(1, 3), true));
		tutHighlightList.Add(GetCandy(new IntVector2(2, 8), true));
		tutHighlightList.Add(GetCandy(new IntVector2(5, 5), true));
		tutHighlightList.Add(GetCandy(new IntVector2(8, 8), true));
		tutHighlightList.Add(GetCandy(new IntVector2(9, 3), true));
		TutorialHighlight(tutHighlightList);
	}
	/// <summary>
	/// (6,4) moves UP to (6,5), lining up with (4,5) and (5,5) in row 5; (5,5) was also among the
	/// cells of TutMacaron0.
	/// </summary>
	private void TutMacaron1(List<PuzzleTile> tutHighlightList)
	{
		TutorialHighlightEnd();
		tutHighlightList.Add(GetCandy(new IntVector2(4, 5), true));
		tutHighlightList.Add(GetCandy(new IntVector2(5, 5), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 5), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 4), true));
		TutorialHighlight(tutHighlightList);
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 4), false);
		mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 5), false);
		mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
		mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}
	/// <summary>
	/// Same callback as TutHungryWS2, but with the place LIMIT_BOARD.
	/// </summary>
	private void TutMacaron2()
	{
		mTutorialArrowByPlaceCallback( Def.TUTORIAL_ALLOW_PLACE.LIMIT_BOARD, false );
	}

	/// <summary>
	/// Highlight-only step; cell (9,5) is also the tile that TutSecretCandy1 asks the player to
	/// move.
	/// </summary>
	private void TutSecretCandy0(List<PuzzleTile> tutHighlightList)
	{
		tutHighlightList.Add(GetCandy(new IntVector2(2, 2), true));
		tutHighlightList.Add(GetCandy(new IntVector2(4, 4), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(9, 5), true));
		TutorialHighlight(tutHighlightList);
	}
	/// <summary>
	/// (9,5) moves LEFT to (8,5); the partner (8,5) goes to (9,5), and (8,5) lines up with (8,6)
	/// and (8,7) in column 8.
	/// </summary>
	private void TutSecretCandy1(List<PuzzleTile> tutHighlightList)
	{
		TutorialHighlightEnd();
		tutHighlightList.Add(GetCandy(new IntVector2(8, 5), true));
		tutHighlightList.Add(GetCandy(new IntVector2(8, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(8, 7), true));
		tutHighlightList.Add(GetCandy(new IntVector2(9, 5), true));
		TutorialHighlight(tutHighlightList);
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(9, 5), false);
		mGame.mTutorial.mWantMoveDir = Def.DIR.LEFT;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(8, 5), false);
		mGame.mTutorial.mWantMoveDirR = Def.DIR.RIGHT;
		mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}

	/// <summary>
	/// (6,4) moves RIGHT to (7,4), between the highlighted (7,3) and (7,5) in column 7.
	/// </summary>
	private void TutGummy1(List<PuzzleTile> tutHighlightList)
	{
		tutHighlightList.Add(GetCandy(new IntVector2(7, 3), true));
		tutHighlightList.Add(GetCandy(new IntVector2(7, 4), true));
		tutHighlightList.Add(GetCandy(new IntVector2(7, 5), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 4), true));
		TutorialHighlight(tutHighlightList);
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 4), false);
		mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(7, 4), false);
		mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
		mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}
	/// <summary>
	/// List order does not follow board order: (6,6) is added before (6,5). It moves DOWN to (6,5),
	/// lining up with (6,3) and (6,4).
	/// </summary>
	private void TutGummy2(List<PuzzleTile> tutHighlightList)
	{
		tutHighlightList.Add(GetCandy(new IntVector2(6, 3), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 4), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 5), true));
		TutorialHighlight(tutHighlightList);
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 6), false);
		mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 5), false);
		mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
		mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}
	/// <summary>
	/// (6,7) moves LEFT to (5,7), between the highlighted (5,6) and (5,8) in column 5.
	/// </summary>
	private void TutFCookie0(List<PuzzleTile> tutHighlightList)
	{
		tutHighlightList.Add(GetCandy(new IntVector2(5, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(5, 7), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 7), true));
		tutHighlightList.Add(GetCandy(new IntVector2(5, 8), true));
		TutorialHighlight(tutHighlightList);
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 7), false);
		mGame.mTutorial.mWantMoveDir = Def.DIR.LEFT;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(5, 7), false);
		mGame.mTutorial.mWantMoveDirR = Def.DIR.RIGHT;
		mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}
	/// <summary>
	/// Highlights the single cell (7,4) and sets no finger.
	/// </summary>
	private void TutTimer0(List<PuzzleTile> tutHighlightList)
	{
		tutHighlightList.Add(GetCandy(new IntVector2(7, 4), true));
		TutorialHighlight(tutHighlightList);
	}
	/// <summary>
	/// Highlight-only: six cells along row 1 (x from 1 to 6) plus the separate cell (7,8).
	/// </summary>
	private void TutMarshmallow0(List<PuzzleTile> tutHighlightList)
	{
		tutHighlightList.Add(GetCandy(new IntVector2(1, 1), true));
		tutHighlightList.Add(GetCandy(new IntVector2(2, 1), true));
		tutHighlightList.Add(GetCandy(new IntVector2(3, 1), true));
		tutHighlightList.Add(GetCandy(new IntVector2(4, 1), true));
		tutHighlightList.Add(GetCandy(new IntVector2(5, 1), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 1), true));
		tutHighlightList.Add(GetCandy(new IntVector2(7, 8), true));
		TutorialHighlight(tutHighlightList);
	}
	/// <summary>
	/// (8,6) moves DOWN to (8,5), lining up with (6,5) and (7,5) in row 5.
	/// </summary>
	private void TutMarshmallow1(List<PuzzleTile> tutHighlightList)
	{
		TutorialHighlightEnd();
		tutHighlightList.Add(GetCandy(new IntVector2(6, 5), true));
		tutHighlightList.Add(GetCandy(new IntVector2(7, 5), true));
		tutHighlightList.Add(GetCandy(new IntVector2(8, 5), true));
		tutHighlightList.Add(GetCandy(new IntVector2(8, 6), true));
		TutorialHighlight(tutHighlightList);
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(8, 6), false);
		mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(8, 5), false);
		mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
		mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}
	/// <summary>
	/// All four cells lie in row 2; (8,2) moves LEFT and trades places with (7,2).
	/// </summary>
	private void TutMarshmallow3(List<PuzzleTile> tutHighlightList)
	{
		tutHighlightList.Add(GetCandy(new IntVector2(5, 2), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 2), true));
		tutHighlightList.Add(GetCandy(new IntVector2(7, 2), true));
		tutHighlightList.Add(GetCandy(new IntVector2(8, 2), true));
		TutorialHighlight(tutHighlightList);
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(8, 2), false);
		mGame.mTutorial.mWantMoveDir = Def.DIR.LEFT;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(7, 2), false);
		mGame.mTutorial.mWantMoveDirR = Def.DIR.RIGHT;
		mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}
	/// <summary>
	/// (4,7) moves DOWN to (4,6), lining up with (5,6) and (6,6) in row 6.
	/// </summary>
	private void TutJewel0(List<PuzzleTile> tutHighlightList)
	{
		tutHighlightList.Add(GetCandy(new IntVector2(5, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(4, 7), true));
		tutHighlightList.Add(GetCandy(new IntVector2(4, 6), true));
		TutorialHighlight(tutHighlightList);
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(4, 7), false);
		mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 6), false);
		mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
		mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}
	/// <summary>
	/// (6,6) moves DOWN to (6,5), between the highlighted (5,5) and (7,5) in row 5.
	/// </summary>
	private void TutPopCorn0(List<PuzzleTile> tutHighlightList)
	{
		tutHighlightList.Add(GetCandy(new IntVector2(5, 5), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(7, 5), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 5), true));
		TutorialHighlight(tutHighlightList);
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 6), false);
		mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 5), false);
		mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
		mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}
	/// <summary>
	/// (4,3) moves UP to (4,4), lining up with (2,4) and (3,4) in row 4.
	/// </summary>
	private void TutPopCorn1(List<PuzzleTile> tutHighlightList)
	{
		tutHighlightList.Add(GetCandy(new IntVector2(2, 4), true));
		tutHighlightList.Add(GetCandy(new IntVector2(3, 4), true));
		tutHighlightList.Add(GetCandy(new IntVector2(4, 3), true));
		tutHighlightList.Add(GetCandy(new IntVector2(4, 4), true));
		TutorialHighlight(tutHighlightList);
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(4, 3), false);
		mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 4), false);
		mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
		mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}
	/// <summary>
	/// (7,5) moves LEFT to (6,5), lining up with (6,3) and (6,4) in column 6.
	/// </summary>
	private void TutPopCorn3(List<PuzzleTile> tutHighlightList)
	{
		tutHighlightList.Add(GetCandy(new IntVector2(7, 5), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 4), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 3), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 5), true));
		TutorialHighlight(tutHighlightList);
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(7, 5), false);
		mGame.mTutorial.mWantMoveDir = Def.DIR.LEFT;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 5), false);
		mGame.mTutorial.mWantMoveDirR = Def.DIR.RIGHT;
		mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}
	/// <summary>
	/// Highlights attribute objects rather than candies; each GetAttribute result is explicitly
	/// cast to PuzzleTile, which throws at runtime unless the object is a PuzzleTile, while a null
	/// result passes through the cast as null.
	/// </summary>
	private void TutWater0(List<PuzzleTile> tutHighlightList)
	{
		tutHighlightList.Add((PuzzleTile)GetAttribute(new IntVector2(3, 7), -1));
		tutHighlightList.Add((PuzzleTile)GetAttribute(new IntVector2(7, 7), -1));
		tutHighlightList.Add((PuzzleTile)GetAttribute(new IntVector2(5, 5), -1));
		tutHighlightList.Add((PuzzleTile)GetAttribute(new IntVector2(3, 3), -1));
		tutHighlightList.Add((PuzzleTile)GetAttribute(new IntVector2(7, 3), -1));
		tutHighlightList.Add((PuzzleTile)GetAttribute(new IntVector2(2, 1), -1));
		tutHighlightList.Add((PuzzleTile)GetAttribute(new IntVector2(8, 1), -1));
		TutorialHighlight(tutHighlightList);
	}
	/// <summary>
	/// (6,7) moves DOWN to (6,6), lining up with (4,6) and (5,6) in row 6.
	/// </summary>
	private void TutSmallPopCorn0(List<PuzzleTile> tutHighlightList)
	{
		tutHighlightList.Add(GetCandy(new IntVector2(4, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(5, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 7), true));
		TutorialHighlight(tutHighlightList);
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 7), false);
		mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6), false);
		mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
		mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}
	/// <summary>
	/// Same cells, swap and finger as TutSmallPopCorn0.
	/// </summary>
	private void TutSmallPopCorn1(List<PuzzleTile> tutHighlightList)
	{
		tutHighlightList.Add(GetCandy(new IntVector2(4, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(5, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 7), true));
		TutorialHighlight(tutHighlightList);
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 7), false);
		mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6), false);
		mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
		mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}
	/// <summary>
	/// Scans the play area row by row and highlights every tile whose kind is one of the four
	/// cookie kinds; if none is found, TutorialHighlight still runs with whatever the caller's list
	/// held.
	/// </summary>
	private void TutChocoChipCookie0(List<PuzzleTile> tutHighlightList)
	{
		// The upper bounds are exclusive (y < yMax, x < xMax), so the list fills in row-major
		// order starting from (xMin, yMin).
		for (int y = mPlayArea.yMin; y < mPlayArea.yMax; y++)
		{
			for (int x = mPlayArea.xMin; x < mPlayArea.xMax; x++)
			{
				IntVector2 vect = new IntVector2(x, y);
				PuzzleTile tile = GetCandy(vect, false);
				// The null test comes first because IsChocoChipCookie reads getKind from the tile;
				// empty cells are skipped.
				if (tile != null && IsChocoChipCookie(tile))
				{
					tutHighlightList.Add(tile);
				}
			}
		}

		TutorialHighlight(tutHighlightList);
	}

	/// <summary>
	/// Returns true only for the four listed kinds; any other kind, including other cookie kinds,
	/// gives false.
	/// </summary>
	private bool IsChocoChipCookie(PuzzleTile tile)
	{
		return tile.getKind() == Def.TILE_KIND.CHOCOCHIPCOOKIE_COPPER ||		// 銅
				tile.getKind() == Def.TILE_KIND.CHOCOCHIPCOCKIE_BROWN ||	// 茶
				tile.getKind() == Def.TILE_KIND.CHOCOCHIPCOOKIE_SILVER ||	// 銀
				tile.getKind() == Def.TILE_KIND.CHOCOCHIPCOOKIE_GOLD;		// 金
	}
	
	/// <summary>
	/// This step has an empty body, so it changes neither highlights nor arrows.
	/// </summary>
	private void TutCottonCandy0()
	{
	}
	/// <summary>
	/// (4,8) moves DOWN to (4,7), lining up with (5,7) and (6,7) in row 7.
	/// </summary>
	private void TutCottonCandy1(List<PuzzleTile> tutHighlightList)
	{
		TutorialHighlightEnd();
		tutHighlightList.Add(GetCandy(new IntVector2(4, 7), true));
		tutHighlightList.Add(GetCandy(new IntVector2(5, 7), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 7), true));
		tutHighlightList.Add(GetCandy(new IntVector2(4, 8), true));
		TutorialHighlight(tutHighlightList);
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(4, 8), false);
		mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 7), false);
		mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
		mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}
	/// <summary>
	/// Points an arrow at the attribute at (4,3) and silently does nothing if GetAttribute returns
	/// null.
	/// </summary>
	private void TutCottonCandy2()
	{
		PuzzleAttribute atr = GetAttribute(new IntVector2(4, 3), -1);
		if (atr != null)
		{
			mGame.mTutorial.SetTutorialArrow(mRoot, atr.gameObject);
		}
	}
	private void TutCottonCandy4()
	{
		// Looks the target up by name, here "CottonOut_5_10"; GameObject.Find only finds active
		// objects, and if none matches, no arrow is shown.
		GameObject gobj = GameObject.Find(string.Format("CottonOut_{0}_{1}", 5, 10));
		if (gobj != null)
		{
			mGame.mTutorial.SetTutorialArrow2(mRoot, gobj.gameObject, new Vector3(0.0f, -12.0f, 0.0f ) );
		}
	}
	/// <summary>
	/// Same row-by-row scan as TutChocoChipCookie0, but it collects tiles that IsEventKey accepts.
	/// </summary>
	private void TutRallyKey0(List<PuzzleTile> tutHighlightList)
	{
		for (int y = mPlayArea.yMin; y < mPlayArea.yMax; y++)
		{
			for (int x = mPlayArea.xMin; x < mPlayArea.xMax; x++)
			{
				IntVector2 vect = new IntVector2(x, y);
				PuzzleTile tile = GetCandy(vect, false);
				if (tile != null && IsEventKey(tile))
				{
					tutHighlightList.Add(tile);
				}
			}
		}
		TutorialHighlight(tutHighlightList);
	}

	/// <summary>
	/// Only the PRESENTBOX2 kind counts.
	/// </summary>
	private bool IsEventKey(PuzzleTile tile)
	{
		return tile.getKind() == Def.TILE_KIND.PRESENTBOX2;
	}

	/// <summary>
	/// (5,7) moves LEFT to (4,7); the partner (4,7) goes to (5,7), lining up with (5,5) and (5,6)
	/// in column 5.
	/// </summary>
	private void TutPearlOyster1( List<PuzzleTile> tutHighlightList )
	{
		TutorialHighlightEnd();
		tutHighlightList.Add(GetCandy(new IntVector2(5, 5), true));
		tutHighlightList.Add(GetCandy(new IntVector2(5, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(5, 7), true));
		tutHighlightList.Add(GetCandy(new IntVector2(4, 7), true));
		TutorialHighlight(tutHighlightList);
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(5, 7), false);
		mGame.mTutorial.mWantMoveDir = Def.DIR.LEFT;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 7), false);
		mGame.mTutorial.mWantMoveDirR = Def.DIR.RIGHT;
		mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}
	/// <summary>
	/// (4,9) moves DOWN to (4,8), lining up with (2,8) and (3,8) in row 8.
	/// </summary>
	private void TutColorSugar1( List<PuzzleTile> tutHighlightList )
	{
		TutorialHighlightEnd();
		tutHighlightList.Add(GetCandy(new IntVector2(2, 8), true));
		tutHighlightList.Add(GetCandy(new IntVector2(3, 8), true));
		tutHighlightList.Add(GetCandy(new IntVector2(4, 8), true));
		tutHighlightList.Add(GetCandy(new IntVector2(4, 9), true));
		TutorialHighlight(tutHighlightList);
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(4, 9), false);
		mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 8), false);
		mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
		mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}
	/// <summary>
	/// (6,8) moves DOWN to (6,7), lining up with (4,7) and (5,7) in row 7.
	/// </summary>
	private void TutSilkHat0( List<PuzzleTile> tutHighlightList )
	{
		TutorialHighlightEnd();
		tutHighlightList.Add(GetCandy(new IntVector2(4, 7), true));
		tutHighlightList.Add(GetCandy(new IntVector2(5, 7), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 7), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 8), true));
		TutorialHighlight(tutHighlightList);
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 8), false);
		mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 7), false);
		mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
		mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}
	/// <summary>
	/// (1,4) moves DOWN; the partner (1,3) goes to (1,4), and (1,4) lands in row 3 with (2,3) and
	/// (3,3).
	/// </summary>
	private void TutSilkHat2( List<PuzzleTile> tutHighlightList )
	{
		TutorialHighlightEnd();
		tutHighlightList.Add(GetCandy(new IntVector2(1, 3), true));
		tutHighlightList.Add(GetCandy(new IntVector2(2, 3), true));
		tutHighlightList.Add(GetCandy(new IntVector2(3, 3), true));
		tutHighlightList.Add(GetCandy(new IntVector2(1, 4), true));
		TutorialHighlight(tutHighlightList);
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(1, 4), false);
		mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(1, 3), false);
		mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
		mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}
	/// <summary>
	/// (6,6) moves UP to (6,7); the partner from (6,7) lands at (6,6) between the highlighted (5,6)
	/// and (7,6).
	/// </summary>
	private void TutMakeCandy0( List<PuzzleTile> tutHighlightList )
	{
		TutorialHighlightEnd();
		tutHighlightList.Add(GetCandy(new IntVector2(6, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 7), true));
		tutHighlightList.Add(GetCandy(new IntVector2(5, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(7, 6), true));
		TutorialHighlight(tutHighlightList);
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 6), false);
		mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 7), false);
		mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
		mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}
	/// <summary>
	/// Same swap as TutMakeCandy0, but the highlight shows (4,6) and (5,6), which the partner
	/// landing at (6,6) lines up with from the left.
	/// </summary>
	private void TutMakeCandy1( List<PuzzleTile> tutHighlightList )
	{
		TutorialHighlightEnd();
		tutHighlightList.Add(GetCandy(new IntVector2(4, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(5, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(6, 7), true));
		TutorialHighlight(tutHighlightList);
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 6), false);
		mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 7), false);
		mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
		mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}
	/// <summary>
	/// All four cells lie in row 6; (2,6) moves RIGHT and trades places with (3,6).
	/// </summary>
	private void TutMakeCandy2( List<PuzzleTile> tutHighlightList )
	{
		TutorialHighlightEnd();
		tutHighlightList.Add(GetCandy(new IntVector2(2, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(3, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(4, 6), true));
		tutHighlightList.Add(GetCandy(new IntVector2(5, 6), true));
		TutorialHighlight(tutHighlightList);
		mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(2, 6), false);
		mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
		mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(3, 6), false);
		mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
		mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
	}
}
