/*
 * Begins one tutorial step on the puzzle screen. It first tells mGame.mTutorial that the step has
 * started. If the step's row in Def.TUTORIAL_START_DATA asks for a message, it then builds a
 * TutorialMessageDialog under mRoot, and closing that dialog calls OnTutorialFinished. A large
 * switch on the step index then prepares the board. Most steps gather tiles into a list for
 * TutorialHighlight, record in mGame.mTutorial the tile and direction to be moved plus a reverse
 * partner, and place a finger pointer; others invoke arrow delegates, grant a booster first, or
 * forward to Tut-prefixed helpers shared by event variants. Nothing is returned: all results land
 * in PuzzleManager fields and in mGame.mTutorial.
 */
using UnityEngine;
using System.Collections.Generic;

///プレイマネージャ
public partial class PuzzleManager : MonoBehaviour
{
    /// <summary>
    /// Takes the step to begin. Board cells are (x, y) pairs read through GetCandy and
    /// GetAttribute. Every finger call reads the looked-up tile's gameObject, so that tile must be
    /// non-null, which means the step's board has to be in place before this runs. Only the two
    /// BOOSTER_11 pointer steps test a looked-up tile for null. BOOSTER_3_4 and BOOSTER_5_4 test
    /// only their target array, and every fixed-cell case uses its tiles directly.
    /// </summary>
    protected void TutorialStart(Def.TUTORIAL_INDEX index)
    {
        // A new list on every call, so each step's highlight set starts empty and nothing is
        // carried over through it. The following mGame.mTutorial.TutorialStart(index) runs before
        // any case writes mWantMoveTile, mWantMoveDir or their R counterparts, so those later
        // writes are not undone by that call. It runs for every index, including those whose case
        // is only break and those with no case at all. Helper-based cases near the end receive
        // this list while it is still empty.
        List<PuzzleTile> highlights = new List<PuzzleTile>();

        //チュートリアル開始
        mGame.mTutorial.TutorialStart(index);

        //メッセージ有りなら
        if (Def.TUTORIAL_START_DATA[(int)index].messageDisp)
        {
            //メッセージ
            GameObject obj    = Util.CreateGameObject("TutMessageDialog", mRoot);
            // This branch runs only when the table row, picked by the enum's integer value, has
            // messageDisp set. Def.TUTORIAL_START_DATA therefore needs an entry at (int)index for
            // every step passed in, or the lookup throws. When messageDisp is false, no dialog is
            // made, no closed callback is set here, and mTutMessageDialog keeps whatever it
            // already held. The new GameObject is a child of mRoot, the same root later given to
            // every finger and arrow call, and this field holds its component so Init, the depth
            // change and the callback all act on this one dialog.
            mTutMessageDialog = obj.AddComponent<TutorialMessageDialog>();

            //通常
            switch (GameMain.GetPuzzleLayoutType())
            {
                // Reached by every layout value other than B, C, E and F.
                default:
                    // Only Init's first number depends on the layout: -410 here, -345 for B and E,
                    // and -330 for C and F. The second number stays -70 in all three branches.
                    // Every branch passes the same index, the row's showSkip flag and its isNext()
                    // result, read again from the table each time.
                    mTutMessageDialog.Init(index, -410f, -70f, (Def.TUTORIAL_START_DATA[(int)index].showSkip), (Def.TUTORIAL_START_DATA[(int)index].isNext()));
                    break;

                //横持ち、ツインの場合
                case GameMain.PUZZLE_LAYOUT_TYPE.B:
                case GameMain.PUZZLE_LAYOUT_TYPE.E:
                    // Second of the three Init variants; it differs from the default only in its
                    // first number, -345 instead of -410.
                    mTutMessageDialog.Init(index, -345f, -70f, (Def.TUTORIAL_START_DATA[(int)index].showSkip), (Def.TUTORIAL_START_DATA[(int)index].isNext()));
                    break;

                //ダブルの場合
                case GameMain.PUZZLE_LAYOUT_TYPE.C:
                case GameMain.PUZZLE_LAYOUT_TYPE.F:
                    // Third variant; its first number is -330, and the -70 and the two
                    // table-derived flags match the other branches.
                    mTutMessageDialog.Init(index, -330f, -70f, (Def.TUTORIAL_START_DATA[(int)index].showSkip), (Def.TUTORIAL_START_DATA[(int)index].isNext()));
                    break;
            }

            //ミッションマンション中はメッセージ表示深度調整
            if (Def.TUTORIAL_INDEX.MISSIONMANSION_MISSION_IN_PUZZLE_2 == index)
            {
                // This is the only step that changes the dialog's base depth, setting it to 150,
                // and it happens after Init. The same index is the step whose case at the end of
                // the switch calls mOpenMissionFunc, so both happen within one start.
                mTutMessageDialog.SetBaseDepth(150);
            }

            // Set last inside the message branch, after Init and any depth change. When this
            // dialog closes, OnTutorialFinished is the method called.
            mTutMessageDialog.SetClosedCallback(OnTutorialFinished);
        }

        // There is no default label, so indices without a case, and cases whose body is only
        // break, get nothing beyond the start call and the optional dialog. Where a case sets both
        // a moving tile and an R partner, the partner is the neighbour the first tile moves into
        // and its direction is the reverse. Across every such case here, RIGHT pairs with x+1,
        // LEFT with x-1, UP with y+1 and DOWN with y-1. For example, LEVEL1_2 moves (6,6) DOWN and
        // names (6,5) moving UP.
        switch (index)
        {
            //レベル1-1
            case Def.TUTORIAL_INDEX.LEVEL1_1:
                // Highlights the four cells of row 5 from x 2 to x 5. The finger goes on the
                // leftmost cell, (2,5), pointing RIGHT, and the partner is (3,5), one step along
                // x, moving LEFT.
                highlights.Add(GetCandy(new IntVector2(2, 5)));
                highlights.Add(GetCandy(new IntVector2(3, 5)));
                highlights.Add(GetCandy(new IntVector2(4, 5)));
                highlights.Add(GetCandy(new IntVector2(5, 5)));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(2, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(3, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
                // SetTutorialFinger reads mWantMoveTile and mWantMoveDir, so here and in every
                // similar case those fields must be written before the call. Placed above them,
                // the finger would use whatever the fields held before this step.
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            //レベル1-2
            case Def.TUTORIAL_INDEX.LEVEL1_2:
                // Highlights column 6 from y 3 to y 6. The finger starts on the highest cell,
                // (6,6), pointing DOWN, and the partner (6,5), at y-1, is set to move UP.
                highlights.Add(GetCandy(new IntVector2(6, 3)));
                highlights.Add(GetCandy(new IntVector2(6, 4)));
                highlights.Add(GetCandy(new IntVector2(6, 5)));
                highlights.Add(GetCandy(new IntVector2(6, 6)));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 6));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            //レベル1-3
            case Def.TUTORIAL_INDEX.LEVEL1_3:
                // Steps that point at something other than a board cell invoke the
                // mTutorialArrowCallback delegate with their own index and false. The delegate
                // field must be assigned before such a step starts, because invoking a null
                // delegate throws NullReferenceException. Only the four booster steps that grant
                // an item pass true.
                mTutorialArrowCallback(Def.TUTORIAL_INDEX.LEVEL1_3, false);
                break;

            //レベル1-4
            case Def.TUTORIAL_INDEX.LEVEL1_4:
                // Same index-and-false arrow call as LEVEL1_3; no cell is highlighted and no move
                // field is written.
                mTutorialArrowCallback(Def.TUTORIAL_INDEX.LEVEL1_4, false);
                break;

            //レベル2-1
            case Def.TUTORIAL_INDEX.LEVEL2_1:
                // Highlights five cells: column 4 from y 4 to y 7, plus (3,5) beside it. The
                // finger is on the outlying cell (3,5), moving RIGHT into (4,5), which is the
                // partner moving LEFT. LEVEL5_0 later repeats these five cells and this pair.
                highlights.Add(GetCandy(new IntVector2(4, 4)));
                highlights.Add(GetCandy(new IntVector2(4, 5)));
                highlights.Add(GetCandy(new IntVector2(4, 6)));
                highlights.Add(GetCandy(new IntVector2(4, 7)));
                highlights.Add(GetCandy(new IntVector2(3, 5)));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(3, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            //レベル2-2
            case Def.TUTORIAL_INDEX.LEVEL2_2:
                // Highlights column 4 from y 2 to y 4, plus (5,3) on its x+1 side. The finger
                // starts on (5,3) pointing LEFT, and the partner (4,3) moves RIGHT, so again the
                // outlying cell is the one under the finger.
                highlights.Add(GetCandy(new IntVector2(4, 2)));
                highlights.Add(GetCandy(new IntVector2(4, 3)));
                highlights.Add(GetCandy(new IntVector2(4, 4)));
                highlights.Add(GetCandy(new IntVector2(5, 3)));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(5, 3));
                mGame.mTutorial.mWantMoveDir = Def.DIR.LEFT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 3));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.RIGHT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            //レベル2-4
            case Def.TUTORIAL_INDEX.LEVEL2_4:
                // Highlights row 5 from x 4 to x 7, plus (5,6), one step up in y from (5,5). The
                // finger is on (5,6) pointing DOWN, and the partner (5,5) moves UP.
                highlights.Add(GetCandy(new IntVector2(4, 5)));
                highlights.Add(GetCandy(new IntVector2(5, 5)));
                highlights.Add(GetCandy(new IntVector2(6, 5)));
                highlights.Add(GetCandy(new IntVector2(7, 5)));
                highlights.Add(GetCandy(new IntVector2(5, 6)));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(5, 6));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(5, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            //レベル2-5
            case Def.TUTORIAL_INDEX.LEVEL2_5:
                // Highlights column 6 from y 4 to y 6, plus (5,5). The finger moves (5,5) RIGHT
                // into (6,5), the middle of that column, whose partner direction is LEFT.
                highlights.Add(GetCandy(new IntVector2(6, 4)));
                highlights.Add(GetCandy(new IntVector2(6, 5)));
                highlights.Add(GetCandy(new IntVector2(6, 6)));
                highlights.Add(GetCandy(new IntVector2(5, 5)));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(5, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            //レベル3-1
            case Def.TUTORIAL_INDEX.LEVEL3_1:
                // Highlights six cells in two runs that meet at (5,6): column 5 from y 6 to y 8,
                // and row 6 at x 6 and 7, plus the outlying (4,6). The finger moves (4,6) RIGHT
                // into the shared corner (5,6), the partner moving LEFT.
                highlights.Add(GetCandy(new IntVector2(5, 6)));
                highlights.Add(GetCandy(new IntVector2(5, 7)));
                highlights.Add(GetCandy(new IntVector2(5, 8)));
                highlights.Add(GetCandy(new IntVector2(6, 6)));
                highlights.Add(GetCandy(new IntVector2(7, 6)));
                highlights.Add(GetCandy(new IntVector2(4, 6)));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(4, 6));
                mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(5, 6));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            //レベル3-2
            case Def.TUTORIAL_INDEX.LEVEL3_2:
                // Highlights column 5 from y 4 to y 6, plus (4,5). The finger moves (4,5) RIGHT
                // into the middle cell (5,5), the partner moving LEFT.
                highlights.Add(GetCandy(new IntVector2(5, 4)));
                highlights.Add(GetCandy(new IntVector2(5, 5)));
                highlights.Add(GetCandy(new IntVector2(5, 6)));
                highlights.Add(GetCandy(new IntVector2(4, 5)));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(4, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(5, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            //レベル4-1
            case Def.TUTORIAL_INDEX.LEVEL4_1:
                // The longest column among the level steps: column 5 from y 5 to y 9 (five cells),
                // plus (4,7) beside its middle. The finger moves (4,7) RIGHT into (5,7), the
                // partner moving LEFT.
                highlights.Add(GetCandy(new IntVector2(5, 5)));
                highlights.Add(GetCandy(new IntVector2(5, 6)));
                highlights.Add(GetCandy(new IntVector2(5, 7)));
                highlights.Add(GetCandy(new IntVector2(5, 8)));
                highlights.Add(GetCandy(new IntVector2(5, 9)));
                highlights.Add(GetCandy(new IntVector2(4, 7)));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(4, 7));
                mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(5, 7));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            //レベル4-2
            case Def.TUTORIAL_INDEX.LEVEL4_2:
                // Only the two cells of the pair are highlighted. Unlike most cases, the finger
                // starts on the x+1 cell, (5,5), pointing LEFT, and the partner (4,5) moves RIGHT.
                highlights.Add(GetCandy(new IntVector2(5, 5)));
                highlights.Add(GetCandy(new IntVector2(4, 5)));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(5, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.LEFT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.RIGHT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            //レベル5-0
            case Def.TUTORIAL_INDEX.LEVEL5_0:
                // Same five cells as LEVEL2_1, added in a different order, with the same pair:
                // (3,5) RIGHT and (4,5) LEFT.
                highlights.Add(GetCandy(new IntVector2(4, 6)));
                highlights.Add(GetCandy(new IntVector2(4, 7)));
                highlights.Add(GetCandy(new IntVector2(4, 5)));
                highlights.Add(GetCandy(new IntVector2(4, 4)));
                highlights.Add(GetCandy(new IntVector2(3, 5)));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(3, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            //レベル5-1
            case Def.TUTORIAL_INDEX.LEVEL5_1:
                // Highlights only one cell, (4,9). No finger is placed and none of the move fields
                // are written in this case.
                highlights.Add(GetCandy(new IntVector2(4, 9)));
                TutorialHighlight(highlights);
                break;

            //レベル5-3
            case Def.TUTORIAL_INDEX.LEVEL5_3:
                // TutorialHighlightEnd is called before this step's TutorialHighlight, so whatever
                // it ends is finished before the new two-cell set is applied. LEVEL5_1, listed
                // just above, is a step that leaves a single-cell highlight. The same
                // end-then-highlight order recurs in the WARP _2 steps, the SECRET_CANDY _1 steps
                // and the LEMONADE _2 steps.
                TutorialHighlightEnd();

                highlights.Add(GetCandy(new IntVector2(4, 4)));
                highlights.Add(GetCandy(new IntVector2(5, 4)));
                TutorialHighlight(highlights);
                // The finger starts on (5,4), the x+1 cell of the pair, pointing LEFT into (4,4),
                // as LEVEL4_2 does.
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(5, 4));
                mGame.mTutorial.mWantMoveDir = Def.DIR.LEFT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 4));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.RIGHT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            //レベル5-4
            case Def.TUTORIAL_INDEX.LEVEL5_4:
                // Like LEVEL1_3 and LEVEL1_4, passes its own index and false to the arrow delegate
                // and touches no board cell.
                mTutorialArrowCallback(Def.TUTORIAL_INDEX.LEVEL5_4, false);
                break;

            //レベル6-0
            case Def.TUTORIAL_INDEX.LEVEL6_0:
                mTutorialArrowCallback(Def.TUTORIAL_INDEX.LEVEL6_0, false);
                break;

            //レベル6-1
            case Def.TUTORIAL_INDEX.LEVEL6_1:
                // Ten positions, the block x 3 to 7 by y 4 to 5, are added twice: first as
                // GetCandy tiles, then as GetAttribute tiles at the same positions. The list
                // therefore reaches twenty entries, and TutorialHighlight gets both tiles for each
                // cell. No finger or move is set.
                highlights.Add(GetCandy(new IntVector2(3, 4)));
                highlights.Add(GetCandy(new IntVector2(3, 5)));
                highlights.Add(GetCandy(new IntVector2(4, 4)));
                highlights.Add(GetCandy(new IntVector2(4, 5)));
                highlights.Add(GetCandy(new IntVector2(5, 4)));
                highlights.Add(GetCandy(new IntVector2(5, 5)));
                highlights.Add(GetCandy(new IntVector2(6, 4)));
                highlights.Add(GetCandy(new IntVector2(6, 5)));
                highlights.Add(GetCandy(new IntVector2(7, 4)));
                highlights.Add(GetCandy(new IntVector2(7, 5)));
                // Second pass over the same ten positions, in the same order as the GetCandy pass
                // above; the two blocks must stay in step if a cell is changed.
                highlights.Add(GetAttribute(new IntVector2(3, 4)));
                highlights.Add(GetAttribute(new IntVector2(3, 5)));
                highlights.Add(GetAttribute(new IntVector2(4, 4)));
                highlights.Add(GetAttribute(new IntVector2(4, 5)));
                highlights.Add(GetAttribute(new IntVector2(5, 4)));
                highlights.Add(GetAttribute(new IntVector2(5, 5)));
                highlights.Add(GetAttribute(new IntVector2(6, 4)));
                highlights.Add(GetAttribute(new IntVector2(6, 5)));
                highlights.Add(GetAttribute(new IntVector2(7, 4)));
                highlights.Add(GetAttribute(new IntVector2(7, 5)));
                TutorialHighlight(highlights);
                break;

            //レベル6-2
            case Def.TUTORIAL_INDEX.LEVEL6_2:
                // Highlights row 4 from x 5 to x 7, plus (6,5). Each position is added from
                // GetCandy and again from GetAttribute, eight entries in all.
                highlights.Add(GetCandy(new IntVector2(5, 4)));
                highlights.Add(GetCandy(new IntVector2(6, 4)));
                highlights.Add(GetCandy(new IntVector2(7, 4)));
                highlights.Add(GetCandy(new IntVector2(6, 5)));
                highlights.Add(GetAttribute(new IntVector2(5, 4)));
                highlights.Add(GetAttribute(new IntVector2(6, 4)));
                highlights.Add(GetAttribute(new IntVector2(7, 4)));
                highlights.Add(GetAttribute(new IntVector2(6, 5)));
                TutorialHighlight(highlights);

                // The partner tile (6,4) gets SetTutorialActivate(true) before the move fields are
                // written; no other case in this switch calls it. The finger then moves (6,5) DOWN
                // into (6,4), the middle of the highlighted row.
                GetCandy(new IntVector2(6, 4)).SetTutorialActivate(true);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 4));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.INGREDIENT_0:
                // The ingredient intro uses the arrow delegate with its index and false, as the
                // level arrow steps do.
                mTutorialArrowCallback(Def.TUTORIAL_INDEX.INGREDIENT_0, false);
                break;

            case Def.TUTORIAL_INDEX.INGREDIENT_1:
                // Highlights one cell, (5,9), with no finger and no move fields.
                highlights.Add(GetCandy(new IntVector2(5, 9)));
                TutorialHighlight(highlights);
                break;

            case Def.TUTORIAL_INDEX.COLORTILE_0:
                // The color-tile intro is another index-and-false arrow step with no board work.
                mTutorialArrowCallback(Def.TUTORIAL_INDEX.COLORTILE_0, false);
                break;

            //クッキーチュートリアル
            case Def.TUTORIAL_INDEX.COOKIE_0:
                // Twenty-one cells, all from GetAttribute with no GetCandy tile. They are columns
                // 2 and 8 from y 4 down to y 1, row 1 from x 3 to x 7 joining them, and the eight
                // cells ringing (5,5) without (5,5) itself. Nothing is pointed at.
                highlights.Add(GetAttribute(new IntVector2(2, 4)));
                highlights.Add(GetAttribute(new IntVector2(2, 3)));
                highlights.Add(GetAttribute(new IntVector2(2, 2)));
                highlights.Add(GetAttribute(new IntVector2(2, 1)));
                highlights.Add(GetAttribute(new IntVector2(3, 1)));
                highlights.Add(GetAttribute(new IntVector2(4, 1)));
                highlights.Add(GetAttribute(new IntVector2(5, 1)));
                highlights.Add(GetAttribute(new IntVector2(6, 1)));
                highlights.Add(GetAttribute(new IntVector2(7, 1)));
                highlights.Add(GetAttribute(new IntVector2(8, 4)));
                highlights.Add(GetAttribute(new IntVector2(8, 3)));
                highlights.Add(GetAttribute(new IntVector2(8, 2)));
                highlights.Add(GetAttribute(new IntVector2(8, 1)));
                highlights.Add(GetAttribute(new IntVector2(4, 6)));
                highlights.Add(GetAttribute(new IntVector2(5, 6)));
                highlights.Add(GetAttribute(new IntVector2(6, 6)));
                highlights.Add(GetAttribute(new IntVector2(6, 5)));
                highlights.Add(GetAttribute(new IntVector2(6, 4)));
                highlights.Add(GetAttribute(new IntVector2(5, 4)));
                highlights.Add(GetAttribute(new IntVector2(4, 4)));
                highlights.Add(GetAttribute(new IntVector2(4, 5)));
                TutorialHighlight(highlights);
                break;

            //タイム貯め
            case Def.TUTORIAL_INDEX.TIME_0:
                // The time-charge step is an index-and-false arrow call.
                mTutorialArrowCallback(Def.TUTORIAL_INDEX.TIME_0, false);
                break;

            //ゼリー2
            case Def.TUTORIAL_INDEX.JELLY2_0:
                // Twelve cells are listed twice, first through GetCandy with true, then through
                // GetAttribute, giving twenty-four entries. Every cell has an odd x + y, e.g.
                // (3,6) and (4,5), so the set is a checkerboard over x 3 to 7 and y 3 to 7.
                highlights.Add(GetCandy(new IntVector2(3, 6), true));
                highlights.Add(GetCandy(new IntVector2(3, 4), true));
                highlights.Add(GetCandy(new IntVector2(4, 7), true));
                highlights.Add(GetCandy(new IntVector2(4, 5), true));
                highlights.Add(GetCandy(new IntVector2(4, 3), true));
                highlights.Add(GetCandy(new IntVector2(5, 6), true));
                highlights.Add(GetCandy(new IntVector2(5, 4), true));
                highlights.Add(GetCandy(new IntVector2(6, 7), true));
                highlights.Add(GetCandy(new IntVector2(6, 5), true));
                highlights.Add(GetCandy(new IntVector2(6, 3), true));
                highlights.Add(GetCandy(new IntVector2(7, 6), true));
                highlights.Add(GetCandy(new IntVector2(7, 4), true));

                // Repeats the twelve positions above, in the same order, with GetAttribute.
                highlights.Add(GetAttribute(new IntVector2(3, 6)));
                highlights.Add(GetAttribute(new IntVector2(3, 4)));
                highlights.Add(GetAttribute(new IntVector2(4, 7)));
                highlights.Add(GetAttribute(new IntVector2(4, 5)));
                highlights.Add(GetAttribute(new IntVector2(4, 3)));
                highlights.Add(GetAttribute(new IntVector2(5, 6)));
                highlights.Add(GetAttribute(new IntVector2(5, 4)));
                highlights.Add(GetAttribute(new IntVector2(6, 7)));
                highlights.Add(GetAttribute(new IntVector2(6, 5)));
                highlights.Add(GetAttribute(new IntVector2(6, 3)));
                highlights.Add(GetAttribute(new IntVector2(7, 6)));
                highlights.Add(GetAttribute(new IntVector2(7, 4)));
                TutorialHighlight(highlights);
                break;

            //クッキーチュートリアル
            case Def.TUTORIAL_INDEX.COOKIE2_0:
                // Twelve GetAttribute cells only: columns 2 and 8 from y 3 to y 5, (3,4), (3,5),
                // (7,4), (7,5), and (4,5) and (6,5) in row 5, leaving (5,5) out. No finger.
                highlights.Add(GetAttribute(new IntVector2(2, 3)));
                highlights.Add(GetAttribute(new IntVector2(2, 4)));
                highlights.Add(GetAttribute(new IntVector2(2, 5)));
                highlights.Add(GetAttribute(new IntVector2(3, 4)));
                highlights.Add(GetAttribute(new IntVector2(3, 5)));
                highlights.Add(GetAttribute(new IntVector2(4, 5)));
                highlights.Add(GetAttribute(new IntVector2(6, 5)));
                highlights.Add(GetAttribute(new IntVector2(7, 4)));
                highlights.Add(GetAttribute(new IntVector2(7, 5)));
                highlights.Add(GetAttribute(new IntVector2(8, 3)));
                highlights.Add(GetAttribute(new IntVector2(8, 4)));
                highlights.Add(GetAttribute(new IntVector2(8, 5)));
                TutorialHighlight(highlights);
                break;

            //ラッピングチュートリアル
            case Def.TUTORIAL_INDEX.RAPPING_0:
                // Fourteen cells, each from GetCandy with true and then from GetAttribute,
                // twenty-eight entries in all. They outline two 2x2 areas, x 3 to 4 and x 6 to 7
                // over y 3 to 4, with column 5 at y 3 and 4 as their shared side. The inner cells
                // are not listed.
                highlights.Add(GetCandy(new IntVector2(2, 3), true));
                highlights.Add(GetCandy(new IntVector2(2, 4), true));
                highlights.Add(GetCandy(new IntVector2(3, 2), true));
                highlights.Add(GetCandy(new IntVector2(3, 5), true));
                highlights.Add(GetCandy(new IntVector2(4, 2), true));
                highlights.Add(GetCandy(new IntVector2(4, 5), true));
                highlights.Add(GetCandy(new IntVector2(5, 3), true));
                highlights.Add(GetCandy(new IntVector2(5, 4), true));
                highlights.Add(GetCandy(new IntVector2(6, 2), true));
                highlights.Add(GetCandy(new IntVector2(6, 5), true));
                highlights.Add(GetCandy(new IntVector2(7, 2), true));
                highlights.Add(GetCandy(new IntVector2(7, 5), true));
                highlights.Add(GetCandy(new IntVector2(8, 3), true));
                highlights.Add(GetCandy(new IntVector2(8, 4), true));

                highlights.Add(GetAttribute(new IntVector2(2, 3)));
                highlights.Add(GetAttribute(new IntVector2(2, 4)));
                highlights.Add(GetAttribute(new IntVector2(3, 2)));
                highlights.Add(GetAttribute(new IntVector2(3, 5)));
                highlights.Add(GetAttribute(new IntVector2(4, 2)));
                highlights.Add(GetAttribute(new IntVector2(4, 5)));
                highlights.Add(GetAttribute(new IntVector2(5, 3)));
                highlights.Add(GetAttribute(new IntVector2(5, 4)));
                highlights.Add(GetAttribute(new IntVector2(6, 2)));
                highlights.Add(GetAttribute(new IntVector2(6, 5)));
                highlights.Add(GetAttribute(new IntVector2(7, 2)));
                highlights.Add(GetAttribute(new IntVector2(7, 5)));
                highlights.Add(GetAttribute(new IntVector2(8, 3)));
                highlights.Add(GetAttribute(new IntVector2(8, 4)));
                TutorialHighlight(highlights);
                break;

            //特殊アイテム入手
            case Def.TUTORIAL_INDEX.SPECIALEATEN_0:
                // The three special-item steps each pass their own index and false to the arrow
                // delegate.
                mTutorialArrowCallback(Def.TUTORIAL_INDEX.SPECIALEATEN_0, false);
                break;

            case Def.TUTORIAL_INDEX.SPECIALEATEN_1:
                mTutorialArrowCallback(Def.TUTORIAL_INDEX.SPECIALEATEN_1, false);
                break;

            case Def.TUTORIAL_INDEX.SPECIALEATEN_2:
                mTutorialArrowCallback(Def.TUTORIAL_INDEX.SPECIALEATEN_2, false);
                break;

            //特殊アイテムコンボ入手
            case Def.TUTORIAL_INDEX.SPECIALCOMBOEATEN_0:
                // The special-combo intro is another index-and-false arrow step.
                mTutorialArrowCallback(Def.TUTORIAL_INDEX.SPECIALCOMBOEATEN_0, false);
                break;

            case Def.TUTORIAL_INDEX.SPECIALCOMBOEATEN_1:
                // The only case that both calls the arrow delegate and builds a highlight. The
                // arrow call comes first, then (4,7) and (5,7) from GetCandy with true are
                // highlighted, with no finger.
                mTutorialArrowCallback(Def.TUTORIAL_INDEX.SPECIALCOMBOEATEN_1, false);
                highlights.Add(GetCandy(new IntVector2(4, 7), true));
                highlights.Add(GetCandy(new IntVector2(5, 7), true));
                TutorialHighlight(highlights);
                break;

            //水
            case Def.TUTORIAL_INDEX.WATER_0:
                // Seven GetAttribute cells placed symmetrically about column 5: (3,7) and (7,7),
                // (3,3) and (7,3), (2,1) and (8,1), plus the centre (5,5). WATER_EV1_0 lists the
                // same seven.
                highlights.Add(GetAttribute(new IntVector2(3, 7)));
                highlights.Add(GetAttribute(new IntVector2(7, 7)));
                highlights.Add(GetAttribute(new IntVector2(5, 5)));
                highlights.Add(GetAttribute(new IntVector2(3, 3)));
                highlights.Add(GetAttribute(new IntVector2(7, 3)));
                highlights.Add(GetAttribute(new IntVector2(2, 1)));
                highlights.Add(GetAttribute(new IntVector2(8, 1)));
                TutorialHighlight(highlights);
                break;

            //階層ギミック
            case Def.TUTORIAL_INDEX.LAYERED_GIMMICK_0:
                // The same eighteen positions are requested twice, once with 0 and once with 1 as
                // GetAttribute's second argument, giving thirty-six entries. They form two
                // mirrored triangles. One is x 2 from y 3 to y 7, x 3 from y 4 to y 6, and x 4 at
                // y 5; the other is x 8, 7 and 6 the same way.
                highlights.Add(GetAttribute(new IntVector2(2, 3), 0));
                highlights.Add(GetAttribute(new IntVector2(2, 4), 0));
                highlights.Add(GetAttribute(new IntVector2(2, 5), 0));
                highlights.Add(GetAttribute(new IntVector2(2, 6), 0));
                highlights.Add(GetAttribute(new IntVector2(2, 7), 0));
                highlights.Add(GetAttribute(new IntVector2(3, 4), 0));
                highlights.Add(GetAttribute(new IntVector2(3, 5), 0));
                highlights.Add(GetAttribute(new IntVector2(3, 6), 0));
                highlights.Add(GetAttribute(new IntVector2(4, 5), 0));
                highlights.Add(GetAttribute(new IntVector2(8, 3), 0));
                highlights.Add(GetAttribute(new IntVector2(8, 4), 0));
                highlights.Add(GetAttribute(new IntVector2(8, 5), 0));
                highlights.Add(GetAttribute(new IntVector2(8, 6), 0));
                highlights.Add(GetAttribute(new IntVector2(8, 7), 0));
                highlights.Add(GetAttribute(new IntVector2(7, 4), 0));
                highlights.Add(GetAttribute(new IntVector2(7, 5), 0));
                highlights.Add(GetAttribute(new IntVector2(7, 6), 0));
                highlights.Add(GetAttribute(new IntVector2(6, 5), 0));
                // Second pass over the identical position list, now with 1 instead of 0. Both
                // blocks must change together if a cell is added or moved.
                highlights.Add(GetAttribute(new IntVector2(2, 3), 1));
                highlights.Add(GetAttribute(new IntVector2(2, 4), 1));
                highlights.Add(GetAttribute(new IntVector2(2, 5), 1));
                highlights.Add(GetAttribute(new IntVector2(2, 6), 1));
                highlights.Add(GetAttribute(new IntVector2(2, 7), 1));
                highlights.Add(GetAttribute(new IntVector2(3, 4), 1));
                highlights.Add(GetAttribute(new IntVector2(3, 5), 1));
                highlights.Add(GetAttribute(new IntVector2(3, 6), 1));
                highlights.Add(GetAttribute(new IntVector2(4, 5), 1));
                highlights.Add(GetAttribute(new IntVector2(8, 3), 1));
                highlights.Add(GetAttribute(new IntVector2(8, 4), 1));
                highlights.Add(GetAttribute(new IntVector2(8, 5), 1));
                highlights.Add(GetAttribute(new IntVector2(8, 6), 1));
                highlights.Add(GetAttribute(new IntVector2(8, 7), 1));
                highlights.Add(GetAttribute(new IntVector2(7, 4), 1));
                highlights.Add(GetAttribute(new IntVector2(7, 5), 1));
                highlights.Add(GetAttribute(new IntVector2(7, 6), 1));
                highlights.Add(GetAttribute(new IntVector2(6, 5), 1));
                TutorialHighlight(highlights);
                break;

            //ゼリー3
            case Def.TUTORIAL_INDEX.JELLY3_0:
                // Nine cells forming a diamond around (5,5), each an even number of steps from it,
                // e.g. (3,5), (4,4) and (5,3). Each is added from GetCandy with true and again
                // from GetAttribute, eighteen entries.
                highlights.Add(GetCandy(new IntVector2(3, 5), true));
                highlights.Add(GetCandy(new IntVector2(4, 4), true));
                highlights.Add(GetCandy(new IntVector2(4, 6), true));
                highlights.Add(GetCandy(new IntVector2(5, 3), true));
                highlights.Add(GetCandy(new IntVector2(5, 5), true));
                highlights.Add(GetCandy(new IntVector2(5, 7), true));
                highlights.Add(GetCandy(new IntVector2(6, 4), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(7, 5), true));

                highlights.Add(GetAttribute(new IntVector2(3, 5)));
                highlights.Add(GetAttribute(new IntVector2(4, 4)));
                highlights.Add(GetAttribute(new IntVector2(4, 6)));
                highlights.Add(GetAttribute(new IntVector2(5, 3)));
                highlights.Add(GetAttribute(new IntVector2(5, 5)));
                highlights.Add(GetAttribute(new IntVector2(5, 7)));
                highlights.Add(GetAttribute(new IntVector2(6, 4)));
                highlights.Add(GetAttribute(new IntVector2(6, 6)));
                highlights.Add(GetAttribute(new IntVector2(7, 5)));
                TutorialHighlight(highlights);
                break;

            //タイマー
            case Def.TUTORIAL_INDEX.TIMER_0:
                // Highlights one cell, (7,4), from GetCandy with true. TIMER_EV1_0, TIMER_EV2_0
                // and TIMER_EV_WEDDING_0 repeat it exactly.
                highlights.Add(GetCandy(new IntVector2(7, 4), true));
                TutorialHighlight(highlights);
                break;

            //ドロップ!
            case Def.TUTORIAL_INDEX.BOOSTER_3_3:
                // One SELECT_ONE booster is granted with ITEM_GET_KIND.TUTORIAL and a trailing 0,
                // and then the arrow delegate is called with true. The same grant-then-arrow order
                // is used below for SELECT_LINE, ADD_MOVES and FORCE_SWAP.
                mGame.AddBoosterWithCRAM(Def.BOOSTER_KIND.SELECT_ONE, 1, Def.ITEM_GET_KIND.TUTORIAL, 0);
                mTutorialArrowCallback(Def.TUTORIAL_INDEX.BOOSTER_3_3, true);
                break;

            case Def.TUTORIAL_INDEX.BOOSTER_3_4:
                {
                    // Takes the first tile from GetPaperTiles, reads its position, and fetches the
                    // GetCandy tile at that same position to point at. With a null or empty array
                    // nothing happens: there is no finger and no write to mWantMoveTile. When a
                    // target exists, the finger uses DIR.NONE and only mWantMoveTile is written;
                    // mWantMoveDir and both R fields keep their previous values.
                    PuzzleTile[] targets = GetPaperTiles();
                    if (targets != null && targets.Length > 0)
                    {
                        IntVector2 pt = targets[0].getTilePos();
                        PuzzleTile tile = GetCandy(pt);
                        mGame.mTutorial.SetTutorialFinger(mRoot, tile.gameObject, Def.DIR.NONE);
                        mGame.mTutorial.mWantMoveTile = tile;
                    }
                    break;
                }

            //ボンバー!
            case Def.TUTORIAL_INDEX.BOOSTER_5_3:
                // The same grant-then-arrow pattern, with one SELECT_LINE booster.
                mGame.AddBoosterWithCRAM(Def.BOOSTER_KIND.SELECT_LINE, 1, Def.ITEM_GET_KIND.TUTORIAL, 0);
                mTutorialArrowCallback(Def.TUTORIAL_INDEX.BOOSTER_5_3, true);
                break;

            case Def.TUTORIAL_INDEX.BOOSTER_5_4:
                {
                    // The finger target is the cell one below the first ingredient tile in y, the
                    // DOWN neighbour under the pairing used by the swap steps. For example, an
                    // ingredient at (5,8) puts the finger on (5,7). The array is checked for null
                    // and empty, but the fetched tile is used directly, so that lower cell must
                    // hold a tile.
                    PuzzleTile[] targets = GetIngredientTiles();
                    if (targets != null && targets.Length > 0)
                    {
                        IntVector2 pt = targets[0].getTilePos();
                        PuzzleTile tile = GetCandy(new IntVector2(pt.x, pt.y - 1));
                        // This is the only SetTutorialFinger call in the method that passes a
                        // fourth argument, true. As in BOOSTER_3_4, only mWantMoveTile is written.
                        mGame.mTutorial.SetTutorialFinger(mRoot, tile.gameObject, Def.DIR.NONE, true);
                        mGame.mTutorial.mWantMoveTile = tile;
                    }
                    break;
                }

            //みずでっぽう!
            case Def.TUTORIAL_INDEX.BOOSTER_6_3:
                // One ADD_MOVES booster is granted, then the arrow delegate is called with true.
                mGame.AddBoosterWithCRAM(Def.BOOSTER_KIND.ADD_MOVES, 1, Def.ITEM_GET_KIND.TUTORIAL, 0);
                mTutorialArrowCallback(Def.TUTORIAL_INDEX.BOOSTER_6_3, true);
                break;

            //たくみなてさばきチュートリアル
            case Def.TUTORIAL_INDEX.BOOSTER_7_0:
                // The intro of the BOOSTER_7 sequence points through the arrow delegate with false
                // and grants nothing.
                mTutorialArrowCallback(Def.TUTORIAL_INDEX.BOOSTER_7_0, false);
                break;

            case Def.TUTORIAL_INDEX.BOOSTER_7_1:
                // Highlights column 3 at y 7 and 8. The finger moves (3,7) UP into (3,8), and the
                // partner moves DOWN.
                highlights.Add(GetCandy(new IntVector2(3,7)));
                highlights.Add(GetCandy(new IntVector2(3, 8)));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(3, 7));
                mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(3, 8));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
                // This case alone uses SetTutorialFinger2 instead of SetTutorialFinger, with the
                // same three arguments.
                mGame.mTutorial.SetTutorialFinger2(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.BOOSTER_7_2:
                // Highlights two separate cells, (4,5) and (5,3), with no finger and no move
                // fields.
                highlights.Add(GetCandy(new IntVector2(4, 5)));
                highlights.Add(GetCandy(new IntVector2(5, 3)));
                TutorialHighlight(highlights);
                break;

            // Three consecutive steps share one empty body, so they get only the start call and
            // the optional dialog.
            case Def.TUTORIAL_INDEX.BOOSTER_7_3:
            case Def.TUTORIAL_INDEX.BOOSTER_7_4:
            case Def.TUTORIAL_INDEX.BOOSTER_7_5:
                break;

            //創作とスワップチュートリアル
            case Def.TUTORIAL_INDEX.BOOSTER_7_6:
                // Grants one FORCE_SWAP booster, then calls the arrow delegate with true; this is
                // the fourth grant-then-arrow step.
                mGame.AddBoosterWithCRAM(Def.BOOSTER_KIND.FORCE_SWAP, 1, Def.ITEM_GET_KIND.TUTORIAL, 0);
                mTutorialArrowCallback(Def.TUTORIAL_INDEX.BOOSTER_7_6, true);
                break;

            case Def.TUTORIAL_INDEX.BOOSTER_7_7:
                // Highlights and points at the single cell (5,3) with DIR.NONE. Only mWantMoveTile
                // and mWantMoveDir are written, so mWantMoveTileR and mWantMoveDirR keep their
                // earlier values.
                highlights.Add(GetCandy(new IntVector2(5, 3)));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(5,3));
                mGame.mTutorial.mWantMoveDir = Def.DIR.NONE;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.BOOSTER_7_8:
                // The same single-cell pattern on (5,5), also with DIR.NONE and no R fields.
                highlights.Add(GetCandy(new IntVector2(5, 5)));
                TutorialHighlight(highlights);

                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(5, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.NONE;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.BOOSTER_7_9:
                // Pair (4,5) RIGHT and (5,5) LEFT. (5,5) is the cell BOOSTER_7_8 pointed at, now
                // the partner of a swap.
                highlights.Add(GetCandy(new IntVector2(5, 5)));
                highlights.Add(GetCandy(new IntVector2(4, 5)));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(4, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(5, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            // Final step of the BOOSTER_7 sequence; it does no board work.
            case Def.TUTORIAL_INDEX.BOOSTER_7_10:
                break;



            //ハートチュートリアル1
            case Def.TUTORIAL_INDEX.HUGHEART_0:
                // The first heart step uses the arrow delegate, and _1 and _4 are empty. The _2
                // and _3 swaps below recur in every numbered heart event block; only HUGHEART_EV_3
                // changes a cell.
                mTutorialArrowCallback(Def.TUTORIAL_INDEX.HUGHEART_0, false);
                break;

            case Def.TUTORIAL_INDEX.HUGHEART_1:
                break;

            case Def.TUTORIAL_INDEX.HUGHEART_2:
                // A row-5 pair: (3,5) moves RIGHT into (4,5). Only those two cells are
                // highlighted.
                highlights.Add(GetCandy(new IntVector2(3, 5)));
                highlights.Add(GetCandy(new IntVector2(4, 5)));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(3, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.HUGHEART_3:
                // A column-6 pair: (6,5) moves UP into (6,6). Like _2, only the pair itself is
                // highlighted.
                highlights.Add(GetCandy(new IntVector2(6, 5)));
                highlights.Add(GetCandy(new IntVector2(6, 6)));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.HUGHEART_4:
                break;

		//ハートチュートリアル_EV1
		case Def.TUTORIAL_INDEX.HUGHEART_EV_0:
			// Event copy of the heart sequence: the arrow on _0, _1 and _4 empty, and _2 identical
			// to HUGHEART_2.
			mTutorialArrowCallback(Def.TUTORIAL_INDEX.HUGHEART_EV_0, false);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV_1:
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV_2:
			highlights.Add(GetCandy(new IntVector2(3, 5)));
			highlights.Add(GetCandy(new IntVector2(4, 5)));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(3, 5));
			mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 5));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV_3:
			// Differs from HUGHEART_3 only in the column: the pair is (7,5) UP into (7,6) instead
			// of column 6.
			highlights.Add(GetCandy(new IntVector2(7, 5)));
			highlights.Add(GetCandy(new IntVector2(7, 6)));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(7, 5));
			mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(7, 6));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV_4:
			break;


            //ダイヤデバフチュートリアル1
            case Def.TUTORIAL_INDEX.JEWEL_0:
                // Highlights row 6 from x 4 to x 6, plus (4,7) above its left end. The finger
                // moves (4,7) DOWN into (4,6), partner UP. The same four cells and pair recur in
                // JEWEL_EV2_0, EV3_0, EV4_0, EV5_0, EV7_0 and JEWEL_EV_PIRATE_0.
                highlights.Add(GetCandy(new IntVector2(5, 6), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(4, 7), true));
                highlights.Add(GetCandy(new IntVector2(4, 6), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(4, 7));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 6));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.JEWEL_1:
                break;

            //サンキューチュートリアル1
            case Def.TUTORIAL_INDEX.JEWEL_2_0:
                // Highlights column 1 from y 7 to y 9, via GetCandy with true.
                highlights.Add(GetCandy(new IntVector2(1, 7), true));
                highlights.Add(GetCandy(new IntVector2(1, 8), true));
                highlights.Add(GetCandy(new IntVector2(1, 9), true));
                TutorialHighlight(highlights);
                break;

            case Def.TUTORIAL_INDEX.JEWEL_2_1:
                // The next step of the same sequence switches to the arrow delegate with its index
                // and false.
                mTutorialArrowCallback(Def.TUTORIAL_INDEX.JEWEL_2_1, false);
                break;

            //ダイヤデバフチュートリアル1_EV1
            case Def.TUTORIAL_INDEX.JEWEL_EV_0:
                // Highlights (4,5) and (6,5) on either side of (5,5), plus (5,6). The finger moves
                // (5,6) DOWN into (5,5). JEWEL_EV6_0 repeats this layout.
                highlights.Add(GetCandy(new IntVector2(4, 5), true));
                highlights.Add(GetCandy(new IntVector2(6, 5), true));
                highlights.Add(GetCandy(new IntVector2(5, 6), true));
                highlights.Add(GetCandy(new IntVector2(5, 5), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(5, 6));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(5, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.JEWEL_EV_1:
                break;




            //ハートチュートリアル2_EV1
            case Def.TUTORIAL_INDEX.HUGHEART_EV2_0:
                // Heart event block 2 follows HUGHEART_0 to _4 exactly: the arrow on _0, the pairs
                // (3,5)/(4,5) and (6,5)/(6,6), and empty _1 and _4. Blocks EV3 to EV12 below do
                // the same.
                mTutorialArrowCallback(Def.TUTORIAL_INDEX.HUGHEART_EV2_0, false);
                break;

            case Def.TUTORIAL_INDEX.HUGHEART_EV2_1:
                break;

            case Def.TUTORIAL_INDEX.HUGHEART_EV2_2:
                // Same (3,5) RIGHT / (4,5) LEFT pair as HUGHEART_2.
                highlights.Add(GetCandy(new IntVector2(3, 5)));
                highlights.Add(GetCandy(new IntVector2(4, 5)));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(3, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.HUGHEART_EV2_3:
                highlights.Add(GetCandy(new IntVector2(6, 5)));
                highlights.Add(GetCandy(new IntVector2(6, 6)));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.HUGHEART_EV2_4:
                break;



            //フラッシュクッキーチュートリアル1
		case Def.TUTORIAL_INDEX.FCOOKIE_0:
			// Highlights column 5 from y 6 to y 8, plus (6,7) beside its middle. The finger moves
			// (6,7) LEFT into (5,7), partner RIGHT. FCOOKIE_EV_0, FCOOKIE_EV2_0 and FCOOKIE_EV3_0
			// repeat it, and the _1 and _2 steps are empty.
			highlights.Add(GetCandy(new IntVector2(5, 6), true));
			highlights.Add(GetCandy(new IntVector2(5, 7), true));
			highlights.Add(GetCandy(new IntVector2(6, 7), true));
			highlights.Add(GetCandy(new IntVector2(5, 8), true));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 7));
			mGame.mTutorial.mWantMoveDir = Def.DIR.LEFT;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(5, 7));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.RIGHT;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.FCOOKIE_1:
			break;
		
		case Def.TUTORIAL_INDEX.FCOOKIE_2:
			break;

            //ラッピングチュートリアル2
            case Def.TUTORIAL_INDEX.RAPPING2_0:
		    	// Eight GetAttribute cells, row 5 from x 3 to x 7 and row 4 from x 4 to x 6,
		    	// highlighted without a finger.
		    	highlights.Add(GetAttribute(new IntVector2(3, 5)));
		    	highlights.Add(GetAttribute(new IntVector2(4, 5)));
		    	highlights.Add(GetAttribute(new IntVector2(5, 5)));
		    	highlights.Add(GetAttribute(new IntVector2(6, 5)));
		    	highlights.Add(GetAttribute(new IntVector2(7, 5)));
		    	highlights.Add(GetAttribute(new IntVector2(4, 4)));
		    	highlights.Add(GetAttribute(new IntVector2(5, 4)));
		    	highlights.Add(GetAttribute(new IntVector2(6, 4)));

		    	TutorialHighlight(highlights);
        		break;

            //ハートチュートリアル1_フラッシュクッキー混ぜ起きチュートリアル
            case Def.TUTORIAL_INDEX.HUGHEART_EV3_0:
			// Heart event block 3 begins with the same index-and-false arrow call.
			mTutorialArrowCallback(Def.TUTORIAL_INDEX.HUGHEART_EV3_0, false);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV3_1:
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV3_2:
			// The usual (3,5) to (4,5) swap; only the pair is highlighted.
			highlights.Add(GetCandy(new IntVector2(3, 5)));
			highlights.Add(GetCandy(new IntVector2(4, 5)));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(3, 5));
			mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 5));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV3_3:
			highlights.Add(GetCandy(new IntVector2(6, 5)));
			highlights.Add(GetCandy(new IntVector2(6, 6)));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 5));
			mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV3_4:
			break;

            //ハートチュートリアル1_フラッシュクッキー見つかったチュートリアル
            case Def.TUTORIAL_INDEX.HUGHEART_EV4_0:
			// Heart event block 4, again the arrow on _0 with the same _2 and _3 pairs below.
			mTutorialArrowCallback(Def.TUTORIAL_INDEX.HUGHEART_EV4_0, false);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV4_1:
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV4_2:
			highlights.Add(GetCandy(new IntVector2(3, 5)));
			highlights.Add(GetCandy(new IntVector2(4, 5)));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(3, 5));
			mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 5));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV4_3:
			highlights.Add(GetCandy(new IntVector2(6, 5)));
			highlights.Add(GetCandy(new IntVector2(6, 6)));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 5));
			mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV4_4:
			break;

            //ワープチュートリアル1
            case Def.TUTORIAL_INDEX.WARP_0:
                // The first warp step sets nothing on the board, and WARP_EV_0, WARP_EV2_0 and
                // WARP_EV3_0 are empty the same way.
                break;

            case Def.TUTORIAL_INDEX.WARP_1:
		    	// Two four-cell GetAttribute runs at opposite corners: row 2 from x 1 to x 4, and
		    	// row 9 from x 6 to x 9. There is no finger. WARP_EV_1, WARP_EV2_1, WARP_EV3_1 and
		    	// WARP_EV4_1 list the same eight cells.
		    	highlights.Add(GetAttribute(new IntVector2(1, 2)));
		    	highlights.Add(GetAttribute(new IntVector2(2, 2)));
		    	highlights.Add(GetAttribute(new IntVector2(3, 2)));
		    	highlights.Add(GetAttribute(new IntVector2(4, 2)));
		    	highlights.Add(GetAttribute(new IntVector2(6, 9)));
		    	highlights.Add(GetAttribute(new IntVector2(7, 9)));
		    	highlights.Add(GetAttribute(new IntVector2(8, 9)));
		    	highlights.Add(GetAttribute(new IntVector2(9, 9)));

		    	TutorialHighlight (highlights);
        		break;

            case Def.TUTORIAL_INDEX.WARP_2:
                    // Ends the earlier highlight first, then highlights (6,6), (7,6), (8,7) and
                    // (8,6). The finger moves (8,7) DOWN into (8,6), so the highlighted cells
                    // include all of row 6 from x 6 to x 8.
                    TutorialHighlightEnd();
                    highlights.Add(GetCandy(new IntVector2(6, 6)));
                    highlights.Add(GetCandy(new IntVector2(7, 6)));
                    highlights.Add(GetCandy(new IntVector2(8, 7)));
                    highlights.Add(GetCandy(new IntVector2(8, 6)));
                    TutorialHighlight(highlights);
                    // The later warp event copies keep this same (8,7) DOWN and (8,6) UP pair.
                    mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(8, 7));
                    mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                    mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(8, 6));
                    mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                    mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                    break;

		//ダイヤデバフチュートリアル1_EV2
		case Def.TUTORIAL_INDEX.JEWEL_EV2_0:
			// Jewel layout again: (4,7) DOWN into (4,6), with row 6 from x 4 to x 6 highlighted.
			highlights.Add(GetCandy(new IntVector2(5, 6), true));
			highlights.Add(GetCandy(new IntVector2(6, 6), true));
			highlights.Add(GetCandy(new IntVector2(4, 7), true));
			highlights.Add(GetCandy(new IntVector2(4, 6), true));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(4, 7));
			mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 6));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.JEWEL_EV2_1:
			break;


            //フラッシュクッキーチュートリアル1_EV2
		case Def.TUTORIAL_INDEX.FCOOKIE_EV_0:
			// Flash-cookie layout again: (6,7) LEFT into (5,7), with column 5 from y 6 to y 8
			// highlighted.
			highlights.Add(GetCandy(new IntVector2(5, 6), true));
			highlights.Add(GetCandy(new IntVector2(5, 7), true));
			highlights.Add(GetCandy(new IntVector2(6, 7), true));
			highlights.Add(GetCandy(new IntVector2(5, 8), true));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 7));
			mGame.mTutorial.mWantMoveDir = Def.DIR.LEFT;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(5, 7));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.RIGHT;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.FCOOKIE_EV_1:
			break;
		
		case Def.TUTORIAL_INDEX.FCOOKIE_EV_2:
			break;

            //ワープチュートリアル1_EV1
            case Def.TUTORIAL_INDEX.WARP_EV_0:
                // Empty, like WARP_0.
                break;

            case Def.TUTORIAL_INDEX.WARP_EV_1:
		    	// The same eight warp corner cells as WARP_1.
		    	highlights.Add(GetAttribute(new IntVector2(1, 2)));
		    	highlights.Add(GetAttribute(new IntVector2(2, 2)));
		    	highlights.Add(GetAttribute(new IntVector2(3, 2)));
		    	highlights.Add(GetAttribute(new IntVector2(4, 2)));
		    	highlights.Add(GetAttribute(new IntVector2(6, 9)));
		    	highlights.Add(GetAttribute(new IntVector2(7, 9)));
		    	highlights.Add(GetAttribute(new IntVector2(8, 9)));
		    	highlights.Add(GetAttribute(new IntVector2(9, 9)));

		    	TutorialHighlight (highlights);
        		break;

            case Def.TUTORIAL_INDEX.WARP_EV_2:
                    // The same end-then-highlight order as WARP_2, with three cells: (6,6), (7,6)
                    // and (8,7). The move fields still name (8,7) DOWN and (8,6) UP.
                    TutorialHighlightEnd();
                    highlights.Add(GetCandy(new IntVector2(6, 6)));
                    highlights.Add(GetCandy(new IntVector2(7, 6)));
                    highlights.Add(GetCandy(new IntVector2(8, 7)));
                    TutorialHighlight(highlights);
                    mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(8, 7));
                    mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                    mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(8, 6));
                    mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                    mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                    break;

            //グロウナップ演出説明1
            case Def.TUTORIAL_INDEX.GROWNUP_0:
                // The grow-up intro uses the arrow delegate with false. Its numbered event copies
                // EV1 to EV7 do the same, while GROWNUP_EV_GW16_0 uses the place-based arrow
                // instead.
                mTutorialArrowCallback(Def.TUTORIAL_INDEX.GROWNUP_0, false);
                break;

            case Def.TUTORIAL_INDEX.GROWNUP_1:
                // Highlights row 6 from x 4 to x 6, plus (6,7). The finger moves (6,7) DOWN into
                // (6,6), partner UP. GROWNUP_EV_GW16_1 matches it, while the numbered event copies
                // list only (4,6), (5,6) and (6,7) and keep the same pair. _2 and _3 are empty.
                highlights.Add(GetCandy(new IntVector2(4, 6), true));
                highlights.Add(GetCandy(new IntVector2(5, 6), true));
                highlights.Add(GetCandy(new IntVector2(6, 7), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 7));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.GROWNUP_2:
                break;

            case Def.TUTORIAL_INDEX.GROWNUP_3:
                break;

            //ダイヤデバフチュートリアル1_EV4
            case Def.TUTORIAL_INDEX.JEWEL_EV4_0:
                // Jewel event copy 4 with the same four cells and the (4,7) to (4,6) move.
                highlights.Add(GetCandy(new IntVector2(5, 6), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(4, 7), true));
                highlights.Add(GetCandy(new IntVector2(4, 6), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(4, 7));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 6));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.JEWEL_EV4_1:
                break;


            case Def.TUTORIAL_INDEX.HUGHEART_EV5_0:
			// Heart event block 5: the arrow on _0, then the standard _2 and _3 pairs.
			mTutorialArrowCallback(Def.TUTORIAL_INDEX.HUGHEART_EV5_0, false);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV5_1:
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV5_2:
			highlights.Add(GetCandy(new IntVector2(3, 5)));
			highlights.Add(GetCandy(new IntVector2(4, 5)));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(3, 5));
			mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 5));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV5_3:
			highlights.Add(GetCandy(new IntVector2(6, 5)));
			highlights.Add(GetCandy(new IntVector2(6, 6)));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 5));
			mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir); 
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV5_4:
			break;

            //ダイヤデバフチュートリアル1_EV3
		case Def.TUTORIAL_INDEX.JEWEL_EV3_0:
			// Jewel event copy 3, identical to JEWEL_0.
			highlights.Add(GetCandy(new IntVector2(5, 6), true));
			highlights.Add(GetCandy(new IntVector2(6, 6), true));
			highlights.Add(GetCandy(new IntVector2(4, 7), true));
			highlights.Add(GetCandy(new IntVector2(4, 6), true));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(4, 7));
			mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 6));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.JEWEL_EV3_1:
			break;

            //ダイヤデバフチュートリアル1_EV5
            case Def.TUTORIAL_INDEX.JEWEL_EV5_0:
                // Jewel event copy 5, identical to JEWEL_0; _1 is empty.
                highlights.Add(GetCandy(new IntVector2(5, 6), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(4, 7), true));
                highlights.Add(GetCandy(new IntVector2(4, 6), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(4, 7));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 6));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.JEWEL_EV5_1:
                break;

            //ロケットチュートリアル1
            case Def.TUTORIAL_INDEX.ROCKET_0:
                // Eight cells in two groups: (5,6), (6,6) and (7,6) with (7,5) below, and row 2
                // from x 5 to x 8. The finger moves (7,5) UP into (7,6); row 2 is highlighted but
                // not pointed at. _1 and _2 are empty.
                highlights.Add(GetCandy(new IntVector2(5, 6), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(7, 5), true));
                highlights.Add(GetCandy(new IntVector2(7, 6), true));
                highlights.Add(GetCandy(new IntVector2(5, 2), true));
                highlights.Add(GetCandy(new IntVector2(6, 2), true));
                highlights.Add(GetCandy(new IntVector2(7, 2), true));
                highlights.Add(GetCandy(new IntVector2(8, 2), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(7, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(7, 6));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.ROCKET_1:
                break;

            case Def.TUTORIAL_INDEX.ROCKET_2:
                break;

            //ロケットチュートリアル1_EV1
            case Def.TUTORIAL_INDEX.ROCKET_EV1_0:
                // Rocket event copy with seven cells, omitting (7,6), and the same pair: (7,5) UP
                // and (7,6) DOWN.
                highlights.Add(GetCandy(new IntVector2(5, 6), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(7, 5), true));
                highlights.Add(GetCandy(new IntVector2(5, 2), true));
                highlights.Add(GetCandy(new IntVector2(6, 2), true));
                highlights.Add(GetCandy(new IntVector2(7, 2), true));
                highlights.Add(GetCandy(new IntVector2(8, 2), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(7, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(7, 6));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.ROCKET_EV1_1:
                break;

            case Def.TUTORIAL_INDEX.ROCKET_EV1_2:
                break;


            //グロウナップ演出説明1_EV1
            case Def.TUTORIAL_INDEX.GROWNUP_EV1_0:
			// Grow-up event copy 1 starts with the index-and-false arrow call.
			mTutorialArrowCallback(Def.TUTORIAL_INDEX.GROWNUP_EV1_0, false);
			break;
		
		case Def.TUTORIAL_INDEX.GROWNUP_EV1_1:
			// Three cells, (4,6), (5,6) and (6,7); the move fields still name (6,7) DOWN into
			// (6,6).
			highlights.Add(GetCandy(new IntVector2(4, 6), true));
			highlights.Add(GetCandy(new IntVector2(5, 6), true));
			highlights.Add(GetCandy(new IntVector2(6, 7), true));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 7));
			mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.GROWNUP_EV1_2:
			break;
		
		case Def.TUTORIAL_INDEX.GROWNUP_EV1_3:
			break;


            //グロウナップ演出説明2_EV2
            case Def.TUTORIAL_INDEX.GROWNUP_EV2_0:
			// Grow-up event copy 2, the same arrow start.
			mTutorialArrowCallback(Def.TUTORIAL_INDEX.GROWNUP_EV2_0, false);
			break;
		
		case Def.TUTORIAL_INDEX.GROWNUP_EV2_1:
			// The same three cells and (6,7) to (6,6) move as GROWNUP_EV1_1.
			highlights.Add(GetCandy(new IntVector2(4, 6), true));
			highlights.Add(GetCandy(new IntVector2(5, 6), true));
			highlights.Add(GetCandy(new IntVector2(6, 7), true));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 7));
			mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.GROWNUP_EV2_2:
			break;
		
		case Def.TUTORIAL_INDEX.GROWNUP_EV2_3:
			break;


            //フラッシュクッキーチュートリアル1_EV3
		case Def.TUTORIAL_INDEX.FCOOKIE_EV2_0:
			// Flash-cookie event copy 2, identical to FCOOKIE_0.
			highlights.Add(GetCandy(new IntVector2(5, 6), true));
			highlights.Add(GetCandy(new IntVector2(5, 7), true));
			highlights.Add(GetCandy(new IntVector2(6, 7), true));
			highlights.Add(GetCandy(new IntVector2(5, 8), true));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 7));
			mGame.mTutorial.mWantMoveDir = Def.DIR.LEFT;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(5, 7));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.RIGHT;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.FCOOKIE_EV2_1:
			break;
		
		case Def.TUTORIAL_INDEX.FCOOKIE_EV2_2:
			break;

            //ハートチュートリアル2_EV6
            case Def.TUTORIAL_INDEX.HUGHEART_EV6_0:
			// Heart event block 6, the arrow on _0.
			mTutorialArrowCallback(Def.TUTORIAL_INDEX.HUGHEART_EV6_0, false);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV6_1:
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV6_2:
			highlights.Add(GetCandy(new IntVector2(3, 5)));
			highlights.Add(GetCandy(new IntVector2(4, 5)));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(3, 5));
			mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 5));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV6_3:
			highlights.Add(GetCandy(new IntVector2(6, 5)));
			highlights.Add(GetCandy(new IntVector2(6, 6)));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 5));
			mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV6_4:
			break;

            //ロケットチュートリアル_EV2
            case Def.TUTORIAL_INDEX.ROCKET_EV2_0:
                // Rocket event copy 2, with the same seven cells and pair as ROCKET_EV1_0.
                highlights.Add(GetCandy(new IntVector2(5, 6), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(7, 5), true));
                highlights.Add(GetCandy(new IntVector2(5, 2), true));
                highlights.Add(GetCandy(new IntVector2(6, 2), true));
                highlights.Add(GetCandy(new IntVector2(7, 2), true));
                highlights.Add(GetCandy(new IntVector2(8, 2), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(7, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(7, 6));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.ROCKET_EV2_1:
                break;

            case Def.TUTORIAL_INDEX.ROCKET_EV2_2:
                break;

            //ハートチュートリアル_EV7
            case Def.TUTORIAL_INDEX.HUGHEART_EV7_0:
			// Heart event block 7, the arrow on _0.
			mTutorialArrowCallback(Def.TUTORIAL_INDEX.HUGHEART_EV7_0, false);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV7_1:
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV7_2:
			highlights.Add(GetCandy(new IntVector2(3, 5)));
			highlights.Add(GetCandy(new IntVector2(4, 5)));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(3, 5));
			mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 5));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV7_3:
			highlights.Add(GetCandy(new IntVector2(6, 5)));
			highlights.Add(GetCandy(new IntVector2(6, 6)));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 5));
			mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV7_4:
			break;

            //グロウナップ演出説明1_EV3
            case Def.TUTORIAL_INDEX.GROWNUP_EV3_0:
			// Grow-up event copy 3, the arrow on _0 and the three-cell set on _1.
			mTutorialArrowCallback(Def.TUTORIAL_INDEX.GROWNUP_EV3_0, false);
			break;
		
		case Def.TUTORIAL_INDEX.GROWNUP_EV3_1:
			highlights.Add(GetCandy(new IntVector2(4, 6), true));
			highlights.Add(GetCandy(new IntVector2(5, 6), true));
			highlights.Add(GetCandy(new IntVector2(6, 7), true));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 7));
			mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.GROWNUP_EV3_2:
			break;
		
		case Def.TUTORIAL_INDEX.GROWNUP_EV3_3:
			break;


            //ポップコーンチュートリアル1_EV1
            case Def.TUTORIAL_INDEX.POPCORN_0:
                // The first popcorn move: (5,5) and (7,5) flank (6,5), and (6,6) sits above it.
                // The finger moves (6,6) DOWN into (6,5). The POPCORN_EV1, EV2 and EV_TRIAL copies
                // use identical cells for _0, _1 and _3.
                highlights.Add(GetCandy(new IntVector2(5, 5), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(7, 5), true));
                highlights.Add(GetCandy(new IntVector2(6, 5), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 6));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.POPCORN_1:
                // Highlights row 4 at x 2 and 3, plus (4,4), with (4,3) below. The finger moves
                // (4,3) UP into (4,4), so the highlighted part of row 4 runs from x 2 to x 4.
                highlights.Add(GetCandy(new IntVector2(2, 4), true));
                highlights.Add(GetCandy(new IntVector2(3, 4), true));
                highlights.Add(GetCandy(new IntVector2(4, 3), true));
                highlights.Add(GetCandy(new IntVector2(4, 4), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(4, 3));
                mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 4));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            // Between the two later moves, _2 sets nothing on the board.
            case Def.TUTORIAL_INDEX.POPCORN_2:
                break;

            case Def.TUTORIAL_INDEX.POPCORN_3:
                // Highlights column 6 from y 3 to y 5, plus (7,5). The finger moves (7,5) LEFT
                // into (6,5), the top of that column.
                highlights.Add(GetCandy(new IntVector2(7, 5), true));
                highlights.Add(GetCandy(new IntVector2(6, 4), true));
                highlights.Add(GetCandy(new IntVector2(6, 3), true));
                highlights.Add(GetCandy(new IntVector2(6, 5), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(7, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.LEFT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.RIGHT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.POPCORN_4:
                break;



            //ハートチュートリアル2_EV8
		case Def.TUTORIAL_INDEX.HUGHEART_EV8_0:
			// Heart event block 8, the arrow on _0.
			mTutorialArrowCallback(Def.TUTORIAL_INDEX.HUGHEART_EV8_0, false);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV8_1:
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV8_2:
			highlights.Add(GetCandy(new IntVector2(3, 5)));
			highlights.Add(GetCandy(new IntVector2(4, 5)));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(3, 5));
			mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 5));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV8_3:
			highlights.Add(GetCandy(new IntVector2(6, 5)));
			highlights.Add(GetCandy(new IntVector2(6, 6)));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 5));
			mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV8_4:
			break;

            //ロケットチュートリアル_EV3
            case Def.TUTORIAL_INDEX.ROCKET_EV3_0:
                // Rocket event copy 3, with all eight cells of ROCKET_0, including (7,6).
                highlights.Add(GetCandy(new IntVector2(5, 6), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(7, 5), true));
                highlights.Add(GetCandy(new IntVector2(7, 6), true));
                highlights.Add(GetCandy(new IntVector2(5, 2), true));
                highlights.Add(GetCandy(new IntVector2(6, 2), true));
                highlights.Add(GetCandy(new IntVector2(7, 2), true));
                highlights.Add(GetCandy(new IntVector2(8, 2), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(7, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(7, 6));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.ROCKET_EV3_1:
                break;

            case Def.TUTORIAL_INDEX.ROCKET_EV3_2:
                break;

            //グミチュートリアル
            case Def.TUTORIAL_INDEX.GUMMY_0:
                // The first gummy step is empty. GUMMY_EV1_0, EV2_0, EV3_0, EV_PIRATE_0 and
                // EV_TRIAL_0 are empty as well.
                break;

            case Def.TUTORIAL_INDEX.GUMMY_1:
                // Highlights column 7 from y 3 to y 5, plus (6,4). The finger moves (6,4) RIGHT
                // into (7,4), the middle of that column, partner LEFT.
                highlights.Add(GetCandy(new IntVector2(7, 3), true));
                highlights.Add(GetCandy(new IntVector2(7, 4), true));
                highlights.Add(GetCandy(new IntVector2(7, 5), true));
                highlights.Add(GetCandy(new IntVector2(6, 4), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 4));
                mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(7, 4));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.GUMMY_2:
                // Highlights column 6 at y 3, 4, 6 and 5, in that order. The finger moves (6,6)
                // DOWN into (6,5), so the highlighted cells are the whole run of column 6 from y 3
                // to y 6.
                highlights.Add(GetCandy(new IntVector2(6, 3), true));
                highlights.Add(GetCandy(new IntVector2(6, 4), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(6, 5), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 6));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.GUMMY_3:
                break;

            //ポップコーンチュートリアル1_EV3
            case Def.TUTORIAL_INDEX.POPCORN_EV1_0:
                // Popcorn event copy 1, cell for cell the same as POPCORN_0.
                highlights.Add(GetCandy(new IntVector2(5, 5), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(7, 5), true));
                highlights.Add(GetCandy(new IntVector2(6, 5), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 6));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.POPCORN_EV1_1:
                highlights.Add(GetCandy(new IntVector2(2, 4), true));
                highlights.Add(GetCandy(new IntVector2(3, 4), true));
                highlights.Add(GetCandy(new IntVector2(4, 3), true));
                highlights.Add(GetCandy(new IntVector2(4, 4), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(4, 3));
                mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 4));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.POPCORN_EV1_2:
                break;

            case Def.TUTORIAL_INDEX.POPCORN_EV1_3:
                highlights.Add(GetCandy(new IntVector2(7, 5), true));
                highlights.Add(GetCandy(new IntVector2(6, 4), true));
                highlights.Add(GetCandy(new IntVector2(6, 3), true));
                highlights.Add(GetCandy(new IntVector2(6, 5), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(7, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.LEFT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.RIGHT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.POPCORN_EV1_4:
                break;



            //ハートチュートリアル2_EV9
            case Def.TUTORIAL_INDEX.HUGHEART_EV9_0:
			// Heart event block 9, the arrow on _0.
			mTutorialArrowCallback(Def.TUTORIAL_INDEX.HUGHEART_EV9_0, false);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV9_1:
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV9_2:
			highlights.Add(GetCandy(new IntVector2(3, 5)));
			highlights.Add(GetCandy(new IntVector2(4, 5)));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(3, 5));
			mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 5));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV9_3:
			highlights.Add(GetCandy(new IntVector2(6, 5)));
			highlights.Add(GetCandy(new IntVector2(6, 6)));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 5));
			mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV9_4:
			break;

            //ダイヤデバフチュートリアル1_EV6
            case Def.TUTORIAL_INDEX.JEWEL_EV6_0:
                // Jewel event copy 6, using the JEWEL_EV_0 layout: (5,6) DOWN into (5,5).
                highlights.Add(GetCandy(new IntVector2(4, 5), true));
                highlights.Add(GetCandy(new IntVector2(6, 5), true));
                highlights.Add(GetCandy(new IntVector2(5, 6), true));
                highlights.Add(GetCandy(new IntVector2(5, 5), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(5, 6));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(5, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.JEWEL_EV6_1:
                break;

            //ロケットチュートリアル_EV4
            case Def.TUTORIAL_INDEX.ROCKET_EV4_0:
                // Rocket event copy 4, with the full eight cells.
                highlights.Add(GetCandy(new IntVector2(5, 6), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(7, 5), true));
                highlights.Add(GetCandy(new IntVector2(7, 6), true));
                highlights.Add(GetCandy(new IntVector2(5, 2), true));
                highlights.Add(GetCandy(new IntVector2(6, 2), true));
                highlights.Add(GetCandy(new IntVector2(7, 2), true));
                highlights.Add(GetCandy(new IntVector2(8, 2), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(7, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(7, 6));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.ROCKET_EV4_1:
                break;

            case Def.TUTORIAL_INDEX.ROCKET_EV4_2:
                break;

            //グロウナップ演出説明1_EV4
		case Def.TUTORIAL_INDEX.GROWNUP_EV4_0:
			// Grow-up event copy 4, the arrow on _0.
			mTutorialArrowCallback(Def.TUTORIAL_INDEX.GROWNUP_EV4_0, false);
			break;
		
		case Def.TUTORIAL_INDEX.GROWNUP_EV4_1:
			highlights.Add(GetCandy(new IntVector2(4, 6), true));
			highlights.Add(GetCandy(new IntVector2(5, 6), true));
			highlights.Add(GetCandy(new IntVector2(6, 7), true));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 7));
			mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.GROWNUP_EV4_2:
			break;
		
		case Def.TUTORIAL_INDEX.GROWNUP_EV4_3:
			break;
		
            //ワープチュートリアル1_EV2
            case Def.TUTORIAL_INDEX.WARP_EV2_0:
                // Empty first step of warp event copy 2.
                break;

            case Def.TUTORIAL_INDEX.WARP_EV2_1:
		    	// The eight warp corner cells again.
		    	highlights.Add(GetAttribute(new IntVector2(1, 2)));
		    	highlights.Add(GetAttribute(new IntVector2(2, 2)));
		    	highlights.Add(GetAttribute(new IntVector2(3, 2)));
		    	highlights.Add(GetAttribute(new IntVector2(4, 2)));
		    	highlights.Add(GetAttribute(new IntVector2(6, 9)));
		    	highlights.Add(GetAttribute(new IntVector2(7, 9)));
		    	highlights.Add(GetAttribute(new IntVector2(8, 9)));
		    	highlights.Add(GetAttribute(new IntVector2(9, 9)));

		    	TutorialHighlight (highlights);
        		break;

            case Def.TUTORIAL_INDEX.WARP_EV2_2:
                    // Ends the earlier highlight, then uses the three-cell set with the (8,7) DOWN
                    // pair.
                    TutorialHighlightEnd();
                    highlights.Add(GetCandy(new IntVector2(6, 6)));
                    highlights.Add(GetCandy(new IntVector2(7, 6)));
                    highlights.Add(GetCandy(new IntVector2(8, 7)));
                    TutorialHighlight(highlights);
                    mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(8, 7));
                    mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                    mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(8, 6));
                    mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                    mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                    break;

            //フラッシュクッキーチュートリアル1_EV4
		case Def.TUTORIAL_INDEX.FCOOKIE_EV3_0:
			// Flash-cookie event copy 3, identical to FCOOKIE_0.
			highlights.Add(GetCandy(new IntVector2(5, 6), true));
			highlights.Add(GetCandy(new IntVector2(5, 7), true));
			highlights.Add(GetCandy(new IntVector2(6, 7), true));
			highlights.Add(GetCandy(new IntVector2(5, 8), true));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 7));
			mGame.mTutorial.mWantMoveDir = Def.DIR.LEFT;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(5, 7));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.RIGHT;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.FCOOKIE_EV3_1:
			break;
		
		case Def.TUTORIAL_INDEX.FCOOKIE_EV3_2:
			break;

            //グロウナップ演出説明2_EV5
            case Def.TUTORIAL_INDEX.GROWNUP_EV5_0:
			// Grow-up event copy 5, the arrow on _0.
			mTutorialArrowCallback(Def.TUTORIAL_INDEX.GROWNUP_EV5_0, false);
			break;
		
		case Def.TUTORIAL_INDEX.GROWNUP_EV5_1:
			highlights.Add(GetCandy(new IntVector2(4, 6), true));
			highlights.Add(GetCandy(new IntVector2(5, 6), true));
			highlights.Add(GetCandy(new IntVector2(6, 7), true));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 7));
			mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.GROWNUP_EV5_2:
			break;
		
		case Def.TUTORIAL_INDEX.GROWNUP_EV5_3:
			break;

            //グミチュートリアル_EV1
            case Def.TUTORIAL_INDEX.GUMMY_EV1_0:
                // Empty first step of gummy event copy 1; _1 and _2 below match GUMMY_1 and
                // GUMMY_2.
                break;

            case Def.TUTORIAL_INDEX.GUMMY_EV1_1:
                highlights.Add(GetCandy(new IntVector2(7, 3), true));
                highlights.Add(GetCandy(new IntVector2(7, 4), true));
                highlights.Add(GetCandy(new IntVector2(7, 5), true));
                highlights.Add(GetCandy(new IntVector2(6, 4), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 4));
                mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(7, 4));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.GUMMY_EV1_2:
                highlights.Add(GetCandy(new IntVector2(6, 3), true));
                highlights.Add(GetCandy(new IntVector2(6, 4), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(6, 5), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 6));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.GUMMY_EV1_3:
                break;

            //ハートチュートリアル_EV10
		case Def.TUTORIAL_INDEX.HUGHEART_EV10_0:
			// Heart event block 10, the arrow on _0.
			mTutorialArrowCallback(Def.TUTORIAL_INDEX.HUGHEART_EV10_0, false);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV10_1:
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV10_2:
			highlights.Add(GetCandy(new IntVector2(3, 5)));
			highlights.Add(GetCandy(new IntVector2(4, 5)));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(3, 5));
			mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 5));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV10_3:
			highlights.Add(GetCandy(new IntVector2(6, 5)));
			highlights.Add(GetCandy(new IntVector2(6, 6)));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 5));
			mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV10_4:
			break;

            //ワープチュートリアル1_EV3
            case Def.TUTORIAL_INDEX.WARP_EV3_0:
                // Empty first step of warp event copy 3.
                break;

            case Def.TUTORIAL_INDEX.WARP_EV3_1:
		    	// The eight warp corner cells again.
		    	highlights.Add(GetAttribute(new IntVector2(1, 2)));
		    	highlights.Add(GetAttribute(new IntVector2(2, 2)));
		    	highlights.Add(GetAttribute(new IntVector2(3, 2)));
		    	highlights.Add(GetAttribute(new IntVector2(4, 2)));
		    	highlights.Add(GetAttribute(new IntVector2(6, 9)));
		    	highlights.Add(GetAttribute(new IntVector2(7, 9)));
		    	highlights.Add(GetAttribute(new IntVector2(8, 9)));
		    	highlights.Add(GetAttribute(new IntVector2(9, 9)));

		    	TutorialHighlight (highlights);
        		break;

            case Def.TUTORIAL_INDEX.WARP_EV3_2:
                    // End, then the three-cell set with the (8,7) DOWN pair.
                    TutorialHighlightEnd();
                    highlights.Add(GetCandy(new IntVector2(6, 6)));
                    highlights.Add(GetCandy(new IntVector2(7, 6)));
                    highlights.Add(GetCandy(new IntVector2(8, 7)));
                    TutorialHighlight(highlights);
                    mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(8, 7));
                    mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                    mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(8, 6));
                    mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                    mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                    break;

            //秘密のキャンディチュートリアル
            case Def.TUTORIAL_INDEX.SECRET_CANDY_0:
                // Highlights four cells from GetCandy with true: (2,2), (4,4) and (6,6) on the
                // diagonal where x equals y, and (9,5). There is no finger, and SECRET_CANDY_EV1_0
                // repeats the set.
                highlights.Add(GetCandy(new IntVector2(2, 2), true));
                highlights.Add(GetCandy(new IntVector2(4, 4), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(9, 5), true));
                TutorialHighlight(highlights);
                break;

            case Def.TUTORIAL_INDEX.SECRET_CANDY_1:
                // Ends the previous highlight, then highlights column 8 from y 5 to y 7, plus
                // (9,5). The finger moves (9,5) LEFT into (8,5). (9,5) is the one cell carried
                // over from SECRET_CANDY_0's set.
                TutorialHighlightEnd();
                highlights.Add(GetCandy(new IntVector2(8, 5), true));
                highlights.Add(GetCandy(new IntVector2(8, 6), true));
                highlights.Add(GetCandy(new IntVector2(8, 7), true));
                highlights.Add(GetCandy(new IntVector2(9, 5), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(9, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.LEFT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(8, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.RIGHT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            // The last three secret-candy steps share an empty body.
            case Def.TUTORIAL_INDEX.SECRET_CANDY_2:
            case Def.TUTORIAL_INDEX.SECRET_CANDY_3:
            case Def.TUTORIAL_INDEX.SECRET_CANDY_4:
                break;

            //ハートチュートリアル1_グローアップ演出説明1_EV5
            case Def.TUTORIAL_INDEX.GROWNUP_EV6_0:
			// Grow-up event copy 6, the arrow on _0.
			mTutorialArrowCallback(Def.TUTORIAL_INDEX.GROWNUP_EV6_0, false);
			break;
		
		case Def.TUTORIAL_INDEX.GROWNUP_EV6_1:
			highlights.Add(GetCandy(new IntVector2(4, 6), true));
			highlights.Add(GetCandy(new IntVector2(5, 6), true));
			highlights.Add(GetCandy(new IntVector2(6, 7), true));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 7));
			mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.GROWNUP_EV6_2:
			break;
		
		case Def.TUTORIAL_INDEX.GROWNUP_EV6_3:
			break;

            //タイマーチュートリアル_EV1
            case Def.TUTORIAL_INDEX.TIMER_EV1_0:
                // Same single (7,4) highlight as TIMER_0.
                highlights.Add(GetCandy(new IntVector2(7, 4), true));
                TutorialHighlight(highlights);
                break;

            //ハートチュートリアル_EV11
		case Def.TUTORIAL_INDEX.HUGHEART_EV11_0:
			// Heart event block 11, the arrow on _0.
			mTutorialArrowCallback(Def.TUTORIAL_INDEX.HUGHEART_EV11_0, false);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV11_1:
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV11_2:
			highlights.Add(GetCandy(new IntVector2(3, 5)));
			highlights.Add(GetCandy(new IntVector2(4, 5)));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(3, 5));
			mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 5));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV11_3:
			highlights.Add(GetCandy(new IntVector2(6, 5)));
			highlights.Add(GetCandy(new IntVector2(6, 6)));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 5));
			mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV11_4:
			break;


            //ポップコーンチュートリアル1_EV2
            case Def.TUTORIAL_INDEX.POPCORN_EV2_0:
                // Popcorn event copy 2, identical cells and pairs to POPCORN_0, _1 and _3.
                highlights.Add(GetCandy(new IntVector2(5, 5), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(7, 5), true));
                highlights.Add(GetCandy(new IntVector2(6, 5), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 6));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.POPCORN_EV2_1:
                highlights.Add(GetCandy(new IntVector2(2, 4), true));
                highlights.Add(GetCandy(new IntVector2(3, 4), true));
                highlights.Add(GetCandy(new IntVector2(4, 3), true));
                highlights.Add(GetCandy(new IntVector2(4, 4), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(4, 3));
                mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 4));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.POPCORN_EV2_2:
                break;

            case Def.TUTORIAL_INDEX.POPCORN_EV2_3:
                highlights.Add(GetCandy(new IntVector2(7, 5), true));
                highlights.Add(GetCandy(new IntVector2(6, 4), true));
                highlights.Add(GetCandy(new IntVector2(6, 3), true));
                highlights.Add(GetCandy(new IntVector2(6, 5), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(7, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.LEFT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.RIGHT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.POPCORN_EV2_4:
                break;

            //ワープチュートリアル1_EV4
            case Def.TUTORIAL_INDEX.WARP_EV4_1:
                // Warp event copy 4 starts at _1 with the eight corner cells.
                highlights.Add(GetAttribute(new IntVector2(1, 2)));
                highlights.Add(GetAttribute(new IntVector2(2, 2)));
                highlights.Add(GetAttribute(new IntVector2(3, 2)));
                highlights.Add(GetAttribute(new IntVector2(4, 2)));
                highlights.Add(GetAttribute(new IntVector2(6, 9)));
                highlights.Add(GetAttribute(new IntVector2(7, 9)));
                highlights.Add(GetAttribute(new IntVector2(8, 9)));
                highlights.Add(GetAttribute(new IntVector2(9, 9)));
                TutorialHighlight(highlights);
                break;

            case Def.TUTORIAL_INDEX.WARP_EV4_2:
                // End, then the three-cell set with the (8,7) DOWN pair.
                TutorialHighlightEnd();
                highlights.Add(GetCandy(new IntVector2(6, 6)));
                highlights.Add(GetCandy(new IntVector2(7, 6)));
                highlights.Add(GetCandy(new IntVector2(8, 7)));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(8, 7));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(8, 6));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            //レモネードチュートリアル
            case Def.TUTORIAL_INDEX.LEMONADE_0:
                // The lemonade intro points through the arrow delegate with false.
                // LEMONADE_EV_TRIAL_0 does the same step through the place-based arrow with
                // CLEAR_BOARD.
                mTutorialArrowCallback(Def.TUTORIAL_INDEX.LEMONADE_0, false);
                break;

            case Def.TUTORIAL_INDEX.LEMONADE_1:
                // Highlights three separate cells, (3,9), (5,8) and (6,9), from GetCandy with
                // true.
                highlights.Add(GetCandy(new IntVector2(3, 9), true));
                highlights.Add(GetCandy(new IntVector2(5, 8), true));
                highlights.Add(GetCandy(new IntVector2(6, 9), true));
                TutorialHighlight(highlights);
                break;

            case Def.TUTORIAL_INDEX.LEMONADE_2:
                // Ends the previous highlight, then highlights column 5 from y 2 to y 4, plus
                // (4,2). The finger moves (4,2) RIGHT into (5,2), the bottom of that column.
                TutorialHighlightEnd();
                highlights.Add(GetCandy(new IntVector2(4, 2), true));
                highlights.Add(GetCandy(new IntVector2(5, 3), true));
                highlights.Add(GetCandy(new IntVector2(5, 4), true));
                highlights.Add(GetCandy(new IntVector2(5, 2), true));

                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(4, 2));
                mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(5, 2));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            // _3, _4 and _5 of the lemonade sequence do no board work.
            case Def.TUTORIAL_INDEX.LEMONADE_3:
                break;

            case Def.TUTORIAL_INDEX.LEMONADE_4:
                break;

            case Def.TUTORIAL_INDEX.LEMONADE_5:
                break;

            //グミチュートリアル_EV2
            case Def.TUTORIAL_INDEX.GUMMY_EV2_0:
                // Empty first step of gummy event copy 2.
                break;

            case Def.TUTORIAL_INDEX.GUMMY_EV2_1:
                highlights.Add(GetCandy(new IntVector2(7, 3), true));
                highlights.Add(GetCandy(new IntVector2(7, 4), true));
                highlights.Add(GetCandy(new IntVector2(7, 5), true));
                highlights.Add(GetCandy(new IntVector2(6, 4), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 4));
                mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(7, 4));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.GUMMY_EV2_2:
                highlights.Add(GetCandy(new IntVector2(6, 3), true));
                highlights.Add(GetCandy(new IntVector2(6, 4), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(6, 5), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 6));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.GUMMY_EV2_3:
                break;

            //ロケットチュートリアル_EV5
            case Def.TUTORIAL_INDEX.ROCKET_EV5_0:
                // Rocket event copy 5, with the full eight cells.
                highlights.Add(GetCandy(new IntVector2(5, 6), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(7, 5), true));
                highlights.Add(GetCandy(new IntVector2(7, 6), true));
                highlights.Add(GetCandy(new IntVector2(5, 2), true));
                highlights.Add(GetCandy(new IntVector2(6, 2), true));
                highlights.Add(GetCandy(new IntVector2(7, 2), true));
                highlights.Add(GetCandy(new IntVector2(8, 2), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(7, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(7, 6));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.ROCKET_EV5_1:
                break;

            case Def.TUTORIAL_INDEX.ROCKET_EV5_2:
                break;

            //グロウナップチュートリアル_EV7
		case Def.TUTORIAL_INDEX.GROWNUP_EV7_0:
			// Grow-up event copy 7, the arrow on _0.
			mTutorialArrowCallback(Def.TUTORIAL_INDEX.GROWNUP_EV7_0, false);
			break;
		
		case Def.TUTORIAL_INDEX.GROWNUP_EV7_1:
			highlights.Add(GetCandy(new IntVector2(4, 6), true));
			highlights.Add(GetCandy(new IntVector2(5, 6), true));
			highlights.Add(GetCandy(new IntVector2(6, 7), true));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 7));
			mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.GROWNUP_EV7_2:
			break;
		
		case Def.TUTORIAL_INDEX.GROWNUP_EV7_3:
			break;

            //ダイヤデバフチュートリアル1_EV7
            case Def.TUTORIAL_INDEX.JEWEL_EV7_0:
                // Jewel event copy 7, the JEWEL_0 layout.
                highlights.Add(GetCandy(new IntVector2(5, 6), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(4, 7), true));
                highlights.Add(GetCandy(new IntVector2(4, 6), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(4, 7));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 6));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.JEWEL_EV7_1:
                break;

            //グミチュートリアル_EV3
            case Def.TUTORIAL_INDEX.GUMMY_EV3_0:
                // Empty first step of gummy event copy 3.
                break;

            case Def.TUTORIAL_INDEX.GUMMY_EV3_1:
                highlights.Add(GetCandy(new IntVector2(7, 3), true));
                highlights.Add(GetCandy(new IntVector2(7, 4), true));
                highlights.Add(GetCandy(new IntVector2(7, 5), true));
                highlights.Add(GetCandy(new IntVector2(6, 4), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 4));
                mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(7, 4));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.GUMMY_EV3_2:
                highlights.Add(GetCandy(new IntVector2(6, 3), true));
                highlights.Add(GetCandy(new IntVector2(6, 4), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(6, 5), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 6));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.GUMMY_EV3_3:
                break;

            //ハートチュートリアル_EV12
            case Def.TUTORIAL_INDEX.HUGHEART_EV12_0:
			// Heart event block 12, the arrow on _0.
			mTutorialArrowCallback(Def.TUTORIAL_INDEX.HUGHEART_EV12_0, false);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV12_1:
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV12_2:
			highlights.Add(GetCandy(new IntVector2(3, 5)));
			highlights.Add(GetCandy(new IntVector2(4, 5)));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(3, 5));
			mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 5));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;

		case Def.TUTORIAL_INDEX.HUGHEART_EV12_3:
			highlights.Add(GetCandy(new IntVector2(6, 5)));
			highlights.Add(GetCandy(new IntVector2(6, 6)));
			TutorialHighlight(highlights);
			mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 5));
			mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
			mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6));
			mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
			mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
			break;
		
		case Def.TUTORIAL_INDEX.HUGHEART_EV12_4:
			break;

            //水チュートリアル_EV1
            case Def.TUTORIAL_INDEX.WATER_EV1_0:
                // The same seven symmetric GetAttribute cells as WATER_0.
                highlights.Add(GetAttribute(new IntVector2(3, 7)));
                highlights.Add(GetAttribute(new IntVector2(7, 7)));
                highlights.Add(GetAttribute(new IntVector2(5, 5)));
                highlights.Add(GetAttribute(new IntVector2(3, 3)));
                highlights.Add(GetAttribute(new IntVector2(7, 3)));
                highlights.Add(GetAttribute(new IntVector2(2, 1)));
                highlights.Add(GetAttribute(new IntVector2(8, 1)));
                TutorialHighlight(highlights);
                break;

            //秘密のキャンディチュートリアル_EV1
            case Def.TUTORIAL_INDEX.SECRET_CANDY_EV1_0:
                // Secret-candy event copy; _0 and _1 repeat SECRET_CANDY_0 and _1.
                highlights.Add(GetCandy(new IntVector2(2, 2), true));
                highlights.Add(GetCandy(new IntVector2(4, 4), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(9, 5), true));
                TutorialHighlight(highlights);
                break;

            case Def.TUTORIAL_INDEX.SECRET_CANDY_EV1_1:
                // End, then column 8 from y 5 to y 7 plus (9,5), with (9,5) moving LEFT.
                TutorialHighlightEnd();
                highlights.Add(GetCandy(new IntVector2(8, 5), true));
                highlights.Add(GetCandy(new IntVector2(8, 6), true));
                highlights.Add(GetCandy(new IntVector2(8, 7), true));
                highlights.Add(GetCandy(new IntVector2(9, 5), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(9, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.LEFT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(8, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.RIGHT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.SECRET_CANDY_EV1_2:
                break;

            case Def.TUTORIAL_INDEX.SECRET_CANDY_EV1_3:
                break;

            case Def.TUTORIAL_INDEX.SECRET_CANDY_EV1_4:
                break;

            //タイマーチュートリアル_EV2
            case Def.TUTORIAL_INDEX.TIMER_EV2_0:
                // The third copy of the single (7,4) timer highlight.
                highlights.Add(GetCandy(new IntVector2(7, 4), true));
                TutorialHighlight(highlights);
                break;

            //ハングリーウルフチュートリアル_000
            case Def.TUTORIAL_INDEX.HUNGRY_WS_0:
                // Hungry-wolf steps 0 and 7 set nothing. The WSFES copy below repeats every step
                // of this sequence.
                break;

            //ハングリーウルフチュートリアル_001
            case Def.TUTORIAL_INDEX.HUNGRY_WS_1:
                // Places an arrow on mBossCharacter's GameObject under mRoot with offset vector
                // (65, 8, 0). Steps 1 and 6 use that offset, and step 4 uses (5, 3, 0).
                // mBossCharacter must be set when these steps start, since its gameObject is read.
                mGame.mTutorial.SetTutorialArrow2(mRoot, mBossCharacter.gameObject, new Vector3(65.0f, 8.0f, 0.0f));

                break;

            //ハングリーウルフチュートリアル_002
            case Def.TUTORIAL_INDEX.HUNGRY_WS_2:
                // Place-based arrow with CLEAR_BOARD and false. The mTutorialArrowByPlaceCallback
                // delegate must be assigned, like mTutorialArrowCallback.
                mTutorialArrowByPlaceCallback(Def.TUTORIAL_ALLOW_PLACE.CLEAR_BOARD, false);
                break;

            //ハングリーウルフチュートリアル_003
            case Def.TUTORIAL_INDEX.HUNGRY_WS_3:
                // Highlights row 4 from x 3 to x 5, plus (5,5). The finger moves (5,5) DOWN into
                // (5,4), the right end of that row.
                highlights.Add(GetCandy(new IntVector2(3, 4), true));
                highlights.Add(GetCandy(new IntVector2(4, 4), true));
                highlights.Add(GetCandy(new IntVector2(5, 4), true));
                highlights.Add(GetCandy(new IntVector2(5, 5), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(5, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(5, 4));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            //ハングリーウルフチュートリアル_004
            case Def.TUTORIAL_INDEX.HUNGRY_WS_4:
                // The second boss arrow, using offset (5, 3, 0).
                mGame.mTutorial.SetTutorialArrow2(mRoot, mBossCharacter.gameObject, new Vector3(5.0f, 3.0f, 0.0f));
                break;

            //ハングリーウルフチュートリアル_005
            case Def.TUTORIAL_INDEX.HUNGRY_WS_5:
                // Highlights column 1 from y 5 to y 8. The finger moves the top cell (1,8) DOWN
                // into (1,7), partner UP.
                highlights.Add(GetCandy(new IntVector2(1, 5), true));
                highlights.Add(GetCandy(new IntVector2(1, 6), true));
                highlights.Add(GetCandy(new IntVector2(1, 7), true));
                highlights.Add(GetCandy(new IntVector2(1, 8), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(1, 8));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(1, 7));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            //ハングリーウルフチュートリアル_006
            case Def.TUTORIAL_INDEX.HUNGRY_WS_6:
                // The same offset as step 1, (65, 8, 0).
                mGame.mTutorial.SetTutorialArrow2(mRoot, mBossCharacter.gameObject, new Vector3(65.0f, 8.0f, 0.0f));
                break;

            //ハングリーウルフチュートリアル_007
            case Def.TUTORIAL_INDEX.HUNGRY_WS_7:
                break;

            //カラークラッシュチュートリアル_000
            case Def.TUTORIAL_INDEX.BOOSTER_11_3:
                // Grants one COLOR_CRUSH booster, then points with the place-based arrow at
                // BOOSTERBUTTON_COLORCRUSH with true. This is the place-based form of the
                // grant-then-arrow booster steps.
                mGame.AddBoosterWithCRAM(Def.BOOSTER_KIND.COLOR_CRUSH, 1, Def.ITEM_GET_KIND.TUTORIAL, 0);
                mTutorialArrowByPlaceCallback(Def.TUTORIAL_ALLOW_PLACE.BOOSTERBUTTON_COLORCRUSH, true);
                break;

            //カラークラッシュチュートリアル_001
            case Def.TUTORIAL_INDEX.BOOSTER_11_4:
                {
                    // The target comes from GetBooster11TutorialTarget. When it is null, no finger
                    // is placed and mWantMoveTile is not written. When it is found, the finger
                    // uses DIR.NONE and the other move fields are left alone.
                    PuzzleTile tile = GetBooster11TutorialTarget();
                    if (null != tile)
                    {
                        mGame.mTutorial.SetTutorialFinger(mRoot, tile.gameObject, Def.DIR.NONE);
                        mGame.mTutorial.mWantMoveTile = tile;
                    }
                    break;
                }

            //カラークラッシュチュートリアル_EV1
            case Def.TUTORIAL_INDEX.BOOSTER_11_EV0_3:
                // Event copy of BOOSTER_11_3, with the identical grant and arrow.
                mGame.AddBoosterWithCRAM(Def.BOOSTER_KIND.COLOR_CRUSH, 1, Def.ITEM_GET_KIND.TUTORIAL, 0);
                mTutorialArrowByPlaceCallback(Def.TUTORIAL_ALLOW_PLACE.BOOSTERBUTTON_COLORCRUSH, true);
                break;

            case Def.TUTORIAL_INDEX.BOOSTER_11_EV0_4:
                {
                    // Event copy of BOOSTER_11_4, but the target is the fixed cell (5,6) from
                    // GetCandy with true, behind the same null check.
                    PuzzleTile tile = GetCandy(new IntVector2(5,6), true);
                    if (null != tile)
                    {
                        mGame.mTutorial.SetTutorialFinger(mRoot, tile.gameObject, Def.DIR.NONE);
                        mGame.mTutorial.mWantMoveTile = tile;
                    }
                    break;
                }

            //グロウナップ演出説明_GW16
            case Def.TUTORIAL_INDEX.GROWNUP_EV_GW16_0:
                // A grow-up start that uses the place-based arrow with CLEAR_BOARD instead of the
                // index-based delegate used by GROWNUP_0.
                mTutorialArrowByPlaceCallback(Def.TUTORIAL_ALLOW_PLACE.CLEAR_BOARD, false);
                break;

            //グロウナップ演出説明_GW16
            case Def.TUTORIAL_INDEX.GROWNUP_EV_GW16_1:
                // The same four cells and pair as GROWNUP_1, including (6,6).
                highlights.Add(GetCandy(new IntVector2(4, 6), true));
                highlights.Add(GetCandy(new IntVector2(5, 6), true));
                highlights.Add(GetCandy(new IntVector2(6, 7), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 7));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            //グロウナップ演出説明_GW16
            case Def.TUTORIAL_INDEX.GROWNUP_EV_GW16_2:
                break;

            //グロウナップ演出説明_GW16
            case Def.TUTORIAL_INDEX.GROWNUP_EV_GW16_3:
                break;

            //ダイヤデバフチュートリアル1_EV_PIRATE
            case Def.TUTORIAL_INDEX.JEWEL_EV_PIRATE_0:
                // Pirate jewel copy, the JEWEL_0 layout.
                highlights.Add(GetCandy(new IntVector2(5, 6), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(4, 7), true));
                highlights.Add(GetCandy(new IntVector2(4, 6), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(4, 7));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 6));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.JEWEL_EV_PIRATE_1:
                break;

            //グミチュートリアル_PIRATE1
            case Def.TUTORIAL_INDEX.GUMMY_EV_PIRATE_0:
                break;

            case Def.TUTORIAL_INDEX.GUMMY_EV_PIRATE_1:
                // Pirate gummy copy of GUMMY_1: (6,4) RIGHT into (7,4).
                highlights.Add(GetCandy(new IntVector2(7, 3), true));
                highlights.Add(GetCandy(new IntVector2(7, 4), true));
                highlights.Add(GetCandy(new IntVector2(7, 5), true));
                highlights.Add(GetCandy(new IntVector2(6, 4), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 4));
                mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(7, 4));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            //グミチュートリアル_PIRATE2
            case Def.TUTORIAL_INDEX.GUMMY_EV_PIRATE_2:
                // Pirate gummy copy of GUMMY_2: (6,6) DOWN into (6,5).
                highlights.Add(GetCandy(new IntVector2(6, 3), true));
                highlights.Add(GetCandy(new IntVector2(6, 4), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(6, 5), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 6));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            //グミチュートリアル_PIRATE3
            case Def.TUTORIAL_INDEX.GUMMY_EV_PIRATE_3:
                break;

            //ハングリーウルフチュートリアル_000
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_WSFES_0:
                // The WSFES hungry-wolf copy starts, matching HUNGRY_WS_0 to _7 step for step.
                break;

            //ハングリーウルフチュートリアル_001
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_WSFES_1:
                // Boss arrow at offset (65, 8, 0), as in HUNGRY_WS_1.
                mGame.mTutorial.SetTutorialArrow2(mRoot, mBossCharacter.gameObject, new Vector3(65.0f, 8.0f, 0.0f));

                break;

            //ハングリーウルフチュートリアル_002
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_WSFES_2:
                // CLEAR_BOARD place arrow, as in HUNGRY_WS_2.
                mTutorialArrowByPlaceCallback(Def.TUTORIAL_ALLOW_PLACE.CLEAR_BOARD, false);
                break;

            //ハングリーウルフチュートリアル_003
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_WSFES_3:
                // Row 4 plus (5,5), with (5,5) DOWN into (5,4), as in HUNGRY_WS_3.
                highlights.Add(GetCandy(new IntVector2(3, 4), true));
                highlights.Add(GetCandy(new IntVector2(4, 4), true));
                highlights.Add(GetCandy(new IntVector2(5, 4), true));
                highlights.Add(GetCandy(new IntVector2(5, 5), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(5, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(5, 4));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            //ハングリーウルフチュートリアル_004
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_WSFES_4:
                // Boss arrow at (5, 3, 0), as in HUNGRY_WS_4.
                mGame.mTutorial.SetTutorialArrow2(mRoot, mBossCharacter.gameObject, new Vector3(5.0f, 3.0f, 0.0f));
                break;

            //ハングリーウルフチュートリアル_005
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_WSFES_5:
                // Column 1 from y 5 to y 8, with (1,8) DOWN into (1,7), as in HUNGRY_WS_5.
                highlights.Add(GetCandy(new IntVector2(1, 5), true));
                highlights.Add(GetCandy(new IntVector2(1, 6), true));
                highlights.Add(GetCandy(new IntVector2(1, 7), true));
                highlights.Add(GetCandy(new IntVector2(1, 8), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(1, 8));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(1, 7));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            //ハングリーウルフチュートリアル_006
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_WSFES_6:
                // Boss arrow at (65, 8, 0), as in HUNGRY_WS_6.
                mGame.mTutorial.SetTutorialArrow2(mRoot, mBossCharacter.gameObject, new Vector3(65.0f, 8.0f, 0.0f));
                break;

            //ハングリーウルフチュートリアル_007
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_WSFES_7:
                break;


            //レモネードチュートリアルEV_TRIAL
            //チュートリアル0
            case Def.TUTORIAL_INDEX.LEMONADE_EV_TRIAL_0:
                // The trial lemonade intro uses the place-based CLEAR_BOARD arrow rather than
                // LEMONADE_0's index-based delegate.
                mTutorialArrowByPlaceCallback(Def.TUTORIAL_ALLOW_PLACE.CLEAR_BOARD, false);
                break;

            //チュートリアル1
            case Def.TUTORIAL_INDEX.LEMONADE_EV_TRIAL_1:
                // The same three scattered cells as LEMONADE_1.
                highlights.Add(GetCandy(new IntVector2(3, 9), true));
                highlights.Add(GetCandy(new IntVector2(5, 8), true));
                highlights.Add(GetCandy(new IntVector2(6, 9), true));
                TutorialHighlight(highlights);
                break;

            //チュートリアル2
            case Def.TUTORIAL_INDEX.LEMONADE_EV_TRIAL_2:
                // End, then the LEMONADE_2 cells, with (4,2) RIGHT into (5,2).
                TutorialHighlightEnd();
                highlights.Add(GetCandy(new IntVector2(4, 2), true));
                highlights.Add(GetCandy(new IntVector2(5, 3), true));
                highlights.Add(GetCandy(new IntVector2(5, 4), true));
                highlights.Add(GetCandy(new IntVector2(5, 2), true));

                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(4, 2));
                mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(5, 2));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            //チュートリアル3
            case Def.TUTORIAL_INDEX.LEMONADE_EV_TRIAL_3:
                break;

            //チュートリアル4
            case Def.TUTORIAL_INDEX.LEMONADE_EV_TRIAL_4:
                break;

            //チュートリアル5
            case Def.TUTORIAL_INDEX.LEMONADE_EV_TRIAL_5:
                break;

            //ロケットチュートリアル_EVNT_TRIAL
            //ロケットチュートリアル0
            case Def.TUTORIAL_INDEX.ROCKET_EV_TRIAL_0:
                // Trial rocket copy, with the full eight cells of ROCKET_0.
                highlights.Add(GetCandy(new IntVector2(5, 6), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(7, 5), true));
                highlights.Add(GetCandy(new IntVector2(7, 6), true));
                highlights.Add(GetCandy(new IntVector2(5, 2), true));
                highlights.Add(GetCandy(new IntVector2(6, 2), true));
                highlights.Add(GetCandy(new IntVector2(7, 2), true));
                highlights.Add(GetCandy(new IntVector2(8, 2), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(7, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(7, 6));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.ROCKET_EV_TRIAL_1:
                break;

            case Def.TUTORIAL_INDEX.ROCKET_EV_TRIAL_2:
                break;

            //グミチュートリアル_EV_TRIAL
            case Def.TUTORIAL_INDEX.GUMMY_EV_TRIAL_0:
                // Empty first step of the trial gummy copy.
                break;

            case Def.TUTORIAL_INDEX.GUMMY_EV_TRIAL_1:
                highlights.Add(GetCandy(new IntVector2(7, 3), true));
                highlights.Add(GetCandy(new IntVector2(7, 4), true));
                highlights.Add(GetCandy(new IntVector2(7, 5), true));
                highlights.Add(GetCandy(new IntVector2(6, 4), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 4));
                mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(7, 4));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.GUMMY_EV_TRIAL_2:
                highlights.Add(GetCandy(new IntVector2(6, 3), true));
                highlights.Add(GetCandy(new IntVector2(6, 4), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(6, 5), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 6));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.GUMMY_EV_TRIAL_3:
                break;


            //ポップコーンチュートリアル1_EV_TRIAL
            case Def.TUTORIAL_INDEX.POPCORN_EV_TRIAL_0:
                // Trial popcorn copy, identical to POPCORN_0, _1 and _3.
                highlights.Add(GetCandy(new IntVector2(5, 5), true));
                highlights.Add(GetCandy(new IntVector2(6, 6), true));
                highlights.Add(GetCandy(new IntVector2(7, 5), true));
                highlights.Add(GetCandy(new IntVector2(6, 5), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 6));
                mGame.mTutorial.mWantMoveDir = Def.DIR.DOWN;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.UP;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.POPCORN_EV_TRIAL_1:
                highlights.Add(GetCandy(new IntVector2(2, 4), true));
                highlights.Add(GetCandy(new IntVector2(3, 4), true));
                highlights.Add(GetCandy(new IntVector2(4, 3), true));
                highlights.Add(GetCandy(new IntVector2(4, 4), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(4, 3));
                mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 4));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.POPCORN_EV_TRIAL_2:
                break;

            case Def.TUTORIAL_INDEX.POPCORN_EV_TRIAL_3:
                highlights.Add(GetCandy(new IntVector2(7, 5), true));
                highlights.Add(GetCandy(new IntVector2(6, 4), true));
                highlights.Add(GetCandy(new IntVector2(6, 3), true));
                highlights.Add(GetCandy(new IntVector2(6, 5), true));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(7, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.LEFT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.RIGHT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.POPCORN_EV_TRIAL_4:
                break;

            //ハートチュートリアル2_EV_WEDDING
            case Def.TUTORIAL_INDEX.HUGHEART_EV_WEDDING_0:
                // The wedding heart copy starts with the place-based CLEAR_BOARD arrow instead of
                // the index-based delegate; its _2 and _3 are the standard pairs.
                mTutorialArrowByPlaceCallback(Def.TUTORIAL_ALLOW_PLACE.CLEAR_BOARD, false);
                break;

            case Def.TUTORIAL_INDEX.HUGHEART_EV_WEDDING_1:
                break;

            case Def.TUTORIAL_INDEX.HUGHEART_EV_WEDDING_2:
                highlights.Add(GetCandy(new IntVector2(3, 5)));
                highlights.Add(GetCandy(new IntVector2(4, 5)));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(3, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.RIGHT;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(4, 5));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.LEFT;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.HUGHEART_EV_WEDDING_3:
                highlights.Add(GetCandy(new IntVector2(6, 5)));
                highlights.Add(GetCandy(new IntVector2(6, 6)));
                TutorialHighlight(highlights);
                mGame.mTutorial.mWantMoveTile = GetCandy(new IntVector2(6, 5));
                mGame.mTutorial.mWantMoveDir = Def.DIR.UP;
                mGame.mTutorial.mWantMoveTileR = GetCandy(new IntVector2(6, 6));
                mGame.mTutorial.mWantMoveDirR = Def.DIR.DOWN;
                mGame.mTutorial.SetTutorialFinger(mRoot, mGame.mTutorial.mWantMoveTile.gameObject, mGame.mTutorial.mWantMoveDir);
                break;

            case Def.TUTORIAL_INDEX.HUGHEART_EV_WEDDING_4:
                break;

            //タイマーチュートリアル_EV_WEDDING_0
            case Def.TUTORIAL_INDEX.TIMER_EV_WEDDING_0:
                // The single (7,4) timer highlight once more.
                highlights.Add(GetCandy(new IntVector2(7, 4), true));
                TutorialHighlight(highlights);
                break;

            //ハートチュートリアル
            case Def.TUTORIAL_INDEX.HUGHEART_EV_TRIAL_0:
            case Def.TUTORIAL_INDEX.HUGHEART_EV_CIRCUS_0:
            case Def.TUTORIAL_INDEX.HUGHEART_EV_NINJA_0:
            case Def.TUTORIAL_INDEX.HUGHEART_EV_AUTUMN_0:
            case Def.TUTORIAL_INDEX.HUGHEART_EV_NEWYEAR2017_0:
            case Def.TUTORIAL_INDEX.HUGHEART_EV_VALENTINE2017_0:
            case Def.TUTORIAL_INDEX.HUGHEART_EV_TRIAL2_0:
            case Def.TUTORIAL_INDEX.HUGHEART_EV_FLUFFY_0:
                // From here, event variants share one case group per step and call a helper. The
                // heart step-0 helper receives the index, as the index-based arrow steps above
                // did. The _2 and _3 helpers receive the still-empty highlights list, matching the
                // fixed heart steps that highlight a pair.
                TutHug0(index);
                break;

            case Def.TUTORIAL_INDEX.HUGHEART_EV_TRIAL_2:
            case Def.TUTORIAL_INDEX.HUGHEART_EV_CIRCUS_2:
            case Def.TUTORIAL_INDEX.HUGHEART_EV_NINJA_2:
            case Def.TUTORIAL_INDEX.HUGHEART_EV_AUTUMN_2:
            case Def.TUTORIAL_INDEX.HUGHEART_EV_NEWYEAR2017_2:
            case Def.TUTORIAL_INDEX.HUGHEART_EV_VALENTINE2017_2:
            case Def.TUTORIAL_INDEX.HUGHEART_EV_TRIAL2_2:
            case Def.TUTORIAL_INDEX.HUGHEART_EV_FLUFFY_2:
                TutHug2(highlights);
                break;

            case Def.TUTORIAL_INDEX.HUGHEART_EV_TRIAL_3:
            case Def.TUTORIAL_INDEX.HUGHEART_EV_CIRCUS_3:
            case Def.TUTORIAL_INDEX.HUGHEART_EV_NINJA_3:
            case Def.TUTORIAL_INDEX.HUGHEART_EV_AUTUMN_3:
            case Def.TUTORIAL_INDEX.HUGHEART_EV_NEWYEAR2017_3:
            case Def.TUTORIAL_INDEX.HUGHEART_EV_VALENTINE2017_3:
            case Def.TUTORIAL_INDEX.HUGHEART_EV_TRIAL2_3:
            case Def.TUTORIAL_INDEX.HUGHEART_EV_FLUFFY_3:
                TutHug3(highlights);
                break;

            //ワープチュートリアルEV_TRIAL
            case Def.TUTORIAL_INDEX.WARP_EV_TRIAL_0:
                // Each warp trial step calls its own helper. Only TutWarp1 and TutWarp2 receive
                // the list, matching the fixed warp _1 and _2 steps, which highlight cells.
                TutWarp0();
                break;

            case Def.TUTORIAL_INDEX.WARP_EV_TRIAL_1:
                TutWarp1(highlights);
                break;

            case Def.TUTORIAL_INDEX.WARP_EV_TRIAL_2:
                TutWarp2(highlights);
                break;

            case Def.TUTORIAL_INDEX.GROWNUP_EV_PHANTOMTHIEF_0:
            case Def.TUTORIAL_INDEX.GROWNUP_EV_TRIAL_0:
            case Def.TUTORIAL_INDEX.GROWNUP_EV_GRAPE_0:
            case Def.TUTORIAL_INDEX.GROWNUP_EV_PLAZAXMAS_0:
            case Def.TUTORIAL_INDEX.GROWNUP_EV_TRIAL2_0:
				// The step-0 grow-up helper receives the index. This group lists five variants,
				// while the _1 group below lists six.
				TutGrownup0(index);
                break;

            case Def.TUTORIAL_INDEX.GROWNUP_EV_PHANTOMTHIEF_1:
            case Def.TUTORIAL_INDEX.GROWNUP_EV_TRIAL_1:
            case Def.TUTORIAL_INDEX.GROWNUP_EV_GRAPE_1:
            case Def.TUTORIAL_INDEX.GROWNUP_EV_PLAZAXMAS_1:
            case Def.TUTORIAL_INDEX.GROWNUP_EV_TRIAL2_1:
            // GROWNUP_EV_Easter2017_1 appears in this group with no matching label in the _0 group
            // above. The helper receives the list, like the fixed GROWNUP_1 step, which highlights
            // and points.
            case Def.TUTORIAL_INDEX.GROWNUP_EV_Easter2017_1:
                TutGrownup1(highlights);
                break;

            case Def.TUTORIAL_INDEX.ROCKET_EV_PHANTOMTHIEF_0:
            case Def.TUTORIAL_INDEX.ROCKET_EV_CIRCUS_0:
            case Def.TUTORIAL_INDEX.ROCKET_EV_TRIAL2_0:
            case Def.TUTORIAL_INDEX.ROCKET_EV_PTC2017_SPRING_0:
            case Def.TUTORIAL_INDEX.ROCKET_EV_TRAIN_0:
                // Rocket variants have only a step-0 group here. Its helper gets the highlights
                // list, matching the fixed rocket _0 steps.
                TutRocket0(highlights);
                break;

            //レモネードチュートリアル
            case Def.TUTORIAL_INDEX.LEMONADE_EV_MARINE_0:
            case Def.TUTORIAL_INDEX.LEMONADE_EV_TRIAL2_0:
            case Def.TUTORIAL_INDEX.LEMONADE_EV_FAIRY_0:
            case Def.TUTORIAL_INDEX.LEMONADE_EV_AMIMONO_0:
            case Def.TUTORIAL_INDEX.LEMONADE_EV_WhiteDay2017_0:
            case Def.TUTORIAL_INDEX.LEMONADE_EV_THANKS2017_0:
                // The lemonade step-0 helper receives the index. The step 1 and step 2 helpers
                // below receive the list.
                TutLemonade0(index);
                break;

            case Def.TUTORIAL_INDEX.LEMONADE_EV_MARINE_1:
            case Def.TUTORIAL_INDEX.LEMONADE_EV_TRIAL2_1:
            case Def.TUTORIAL_INDEX.LEMONADE_EV_FAIRY_1:
            case Def.TUTORIAL_INDEX.LEMONADE_EV_AMIMONO_1:
            case Def.TUTORIAL_INDEX.LEMONADE_EV_WhiteDay2017_1:
            case Def.TUTORIAL_INDEX.LEMONADE_EV_THANKS2017_1:
                TutLemonade1(highlights);
                break;

            case Def.TUTORIAL_INDEX.LEMONADE_EV_MARINE_2:
            case Def.TUTORIAL_INDEX.LEMONADE_EV_TRIAL2_2:
            case Def.TUTORIAL_INDEX.LEMONADE_EV_FAIRY_2:
            case Def.TUTORIAL_INDEX.LEMONADE_EV_AMIMONO_2:
            case Def.TUTORIAL_INDEX.LEMONADE_EV_WhiteDay2017_2:
            case Def.TUTORIAL_INDEX.LEMONADE_EV_THANKS2017_2:
                TutLemonade2(highlights);
                break;

            //ハングリーウルフチュートリアル
            case Def.TUTORIAL_INDEX.HUNGRY_WS_TRIAL_1:
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_SUMMERBINGO_1:
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_PAJAMA_1:
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_TRIAL_1:
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_DINOSAUR_1:
                // Hungry-wolf variants call helpers with no argument for steps 1, 2, 4 and 6.
                // Steps 3 and 5 pass the list; those are the steps whose fixed versions highlight
                // and point at cells.
                TutHungryWS1();
                break;

            case Def.TUTORIAL_INDEX.HUNGRY_WS_TRIAL_2:
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_SUMMERBINGO_2:
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_PAJAMA_2:
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_TRIAL_2:
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_DINOSAUR_2:
                TutHungryWS2();
                break;

            case Def.TUTORIAL_INDEX.HUNGRY_WS_TRIAL_3:
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_SUMMERBINGO_3:
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_PAJAMA_3:
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_TRIAL_3:
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_DINOSAUR_3:
                TutoHungryWS3(highlights);
                break;

            case Def.TUTORIAL_INDEX.HUNGRY_WS_TRIAL_4:
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_SUMMERBINGO_4:
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_PAJAMA_4:
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_TRIAL_4:
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_DINOSAUR_4:
                TutHungryWS4();
                break;

            case Def.TUTORIAL_INDEX.HUNGRY_WS_TRIAL_5:
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_SUMMERBINGO_5:
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_PAJAMA_5:
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_TRIAL_5:
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_DINOSAUR_5:
                TutHungryWS5(highlights);
                break;

            case Def.TUTORIAL_INDEX.HUNGRY_WS_TRIAL_6:
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_SUMMERBINGO_6:
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_PAJAMA_6:
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_TRIAL_6:
            case Def.TUTORIAL_INDEX.HUNGRY_WS_EV_DINOSAUR_6:
                TutHungryWS6();
                break;

            //マカロンチュートリアル
            case Def.TUTORIAL_INDEX.MACARON_0:
            case Def.TUTORIAL_INDEX.MACARON_TRIAL_0:
            case Def.TUTORIAL_INDEX.MACARON_TRIAL2_0:
            case Def.TUTORIAL_INDEX.MACARON_TRIAL3_0:
                // Macaron steps 0 and 1 for the base and three trial variants pass the list, and
                // step 2 passes nothing.
                TutMacaron0(highlights);
                break;

            case Def.TUTORIAL_INDEX.MACARON_1:
            case Def.TUTORIAL_INDEX.MACARON_TRIAL_1:
            case Def.TUTORIAL_INDEX.MACARON_TRIAL2_1:
            case Def.TUTORIAL_INDEX.MACARON_TRIAL3_1:
                TutMacaron1(highlights);
                break;

            case Def.TUTORIAL_INDEX.MACARON_2:
            case Def.TUTORIAL_INDEX.MACARON_TRIAL_2:
            case Def.TUTORIAL_INDEX.MACARON_TRIAL2_2:
            case Def.TUTORIAL_INDEX.MACARON_TRIAL3_2:
                TutMacaron2();
                break;

            //秘密のキャンディチュートリアル
            case Def.TUTORIAL_INDEX.SECRET_CANDY_EV_SURF_0:
            case Def.TUTORIAL_INDEX.SECRET_CANDY_EV_HALLOWEEN16_0:
            case Def.TUTORIAL_INDEX.SECRET_CANDY_EV_TRIAL2_0:
            case Def.TUTORIAL_INDEX.SECRET_CANDY_EV_WS_0:
            case Def.TUTORIAL_INDEX.SECRET_CANDY_EV_TRIAL3_0:
            case Def.TUTORIAL_INDEX.SECRET_CANDY_EV_JUNE_0:
                // Secret-candy variants have groups for steps 0 and 1 only, both given the list,
                // matching the fixed steps that highlight.
                TutSecretCandy0(highlights);
                break;

            case Def.TUTORIAL_INDEX.SECRET_CANDY_EV_SURF_1:
            case Def.TUTORIAL_INDEX.SECRET_CANDY_EV_HALLOWEEN16_1:
            case Def.TUTORIAL_INDEX.SECRET_CANDY_EV_TRIAL2_1:
            case Def.TUTORIAL_INDEX.SECRET_CANDY_EV_WS_1:
            case Def.TUTORIAL_INDEX.SECRET_CANDY_EV_TRIAL3_1:
            case Def.TUTORIAL_INDEX.SECRET_CANDY_EV_JUNE_1:
                TutSecretCandy1(highlights);
                break;

            //グミチュートリアル
            case Def.TUTORIAL_INDEX.GUMMY_EV_SURF_1:
            case Def.TUTORIAL_INDEX.GUMMY_EV_TANTEI_1:
            case Def.TUTORIAL_INDEX.GUMMY_EV_CATS_1:
            case Def.TUTORIAL_INDEX.GUMMY_EV_ONSEN_1:
            case Def.TUTORIAL_INDEX.GUMMY_EV_KUNGFU_1:
            case Def.TUTORIAL_INDEX.GUMMY_EV_TRIAL3_1:
                // Gummy variants have groups for steps 1 and 2 only, the steps whose fixed
                // versions point at a swap.
                TutGummy1(highlights);
                break;

            case Def.TUTORIAL_INDEX.GUMMY_EV_SURF_2:
            case Def.TUTORIAL_INDEX.GUMMY_EV_TANTEI_2:
            case Def.TUTORIAL_INDEX.GUMMY_EV_CATS_2:
            case Def.TUTORIAL_INDEX.GUMMY_EV_ONSEN_2:
            case Def.TUTORIAL_INDEX.GUMMY_EV_KUNGFU_2:
            case Def.TUTORIAL_INDEX.GUMMY_EV_TRIAL3_2:
                TutGummy2(highlights);
                break;

            // The timer variants share TutTimer0, which is given the list.
            case Def.TUTORIAL_INDEX.TIMER_EV_NISHIKAWA_0:
            case Def.TUTORIAL_INDEX.TIMER_EV_PAJAMA_0:
            case Def.TUTORIAL_INDEX.TIMER_EV_TRAIAL2_0:
            case Def.TUTORIAL_INDEX.TIMER_EV_TRAIAL3_0:
                TutTimer0(highlights);
                break;

            //フラッシュクッキーチュートリアルEV_TRIAL
            case Def.TUTORIAL_INDEX.FCOOKIE_EV_TRIAL_0:
            case Def.TUTORIAL_INDEX.FCOOKIE_EV_TRIAL2_0:
                // The flash-cookie trials share TutFCookie0, and the jewel trials below share
                // TutJewel0, both given the list.
                TutFCookie0(highlights);
                break;

            case Def.TUTORIAL_INDEX.JEWEL_TRIAL_0:
            case Def.TUTORIAL_INDEX.JEWEL_TRIAL3_0:
                TutJewel0(highlights);
                break;

            case Def.TUTORIAL_INDEX.MARSHMALLOW_0:
            case Def.TUTORIAL_INDEX.MARSHMALLOW_EV_TRIAL_0:
            case Def.TUTORIAL_INDEX.MARSHMALLOW_EV_HALLOWEEN16_0:
            case Def.TUTORIAL_INDEX.MARSHMALLOW_EV_TRIAL2_0:
                // Marshmallow groups exist for steps 0, 1 and 3, each given the list.
                TutMarshmallow0(highlights);
                break;

            case Def.TUTORIAL_INDEX.MARSHMALLOW_1:
            case Def.TUTORIAL_INDEX.MARSHMALLOW_EV_TRIAL_1:
            case Def.TUTORIAL_INDEX.MARSHMALLOW_EV_HALLOWEEN16_1:
            case Def.TUTORIAL_INDEX.MARSHMALLOW_EV_TRIAL2_1:
                TutMarshmallow1(highlights);
                break;

            case Def.TUTORIAL_INDEX.MARSHMALLOW_3:
            case Def.TUTORIAL_INDEX.MARSHMALLOW_EV_TRIAL_3:
            case Def.TUTORIAL_INDEX.MARSHMALLOW_EV_HALLOWEEN16_3:
            case Def.TUTORIAL_INDEX.MARSHMALLOW_EV_TRIAL2_3:
                TutMarshmallow3(highlights);
                break;

            case Def.TUTORIAL_INDEX.POPCORN_EV_ANNIV2_0:
            case Def.TUTORIAL_INDEX.POPCORN_EV_WS_0:
                // Popcorn variants have groups for steps 0, 1 and 3, the same steps that highlight
                // and point in the fixed popcorn sequence, where _2 is empty.
                TutPopCorn0(highlights);
                break;

            case Def.TUTORIAL_INDEX.POPCORN_EV_ANNIV2_1:
            case Def.TUTORIAL_INDEX.POPCORN_EV_WS_1:
                TutPopCorn1(highlights);
                break;

            case Def.TUTORIAL_INDEX.POPCORN_EV_ANNIV2_3:
            case Def.TUTORIAL_INDEX.POPCORN_EV_WS_3:
                TutPopCorn3(highlights);
                break;



            //水チュートリアルEV_TRIAL2
            case Def.TUTORIAL_INDEX.WATER_EV_TRIAL2_0:
                // The water trial helper receives the list, as WATER_0 fills one with seven cells.
                TutWater0(highlights);
                break;




            //3コマシャッフルチャンス
            case Def.TUTORIAL_INDEX.SHUFFLECHANCE_0:
            // Three shuffle-chance steps share one place-based arrow at SHUFFLE_CHANCE with false.
            case Def.TUTORIAL_INDEX.SHUFFLECHANCE_1:
            case Def.TUTORIAL_INDEX.SHUFFLECHANCE_2:
                mTutorialArrowByPlaceCallback(Def.TUTORIAL_ALLOW_PLACE.SHUFFLE_CHANCE, false);
                break;

            //スペシャルマスコットEv
            case Def.TUTORIAL_INDEX.SMALL_POPCORN_0:
            case Def.TUTORIAL_INDEX.SMALL_POPCORN_EV_TRIAL_0:
            case Def.TUTORIAL_INDEX.SMALL_POPCORN_EV_TRIAL2_0:
                // Special-mascot steps 0 and 1 for the base and two trials each pass the list.
                TutSmallPopCorn0(highlights);
                break;

            case Def.TUTORIAL_INDEX.SMALL_POPCORN_1:
            case Def.TUTORIAL_INDEX.SMALL_POPCORN_EV_TRIAL_1:
            case Def.TUTORIAL_INDEX.SMALL_POPCORN_EV_TRIAL2_1:
                TutSmallPopCorn1(highlights);
                break;

            //チョコチップチュートリアル
            case Def.TUTORIAL_INDEX.CHOCOCHIPCOOKIE_0:
                // The chocolate-chip step passes the list to its helper.
                TutChocoChipCookie0(highlights);
                break;

            //コットンキャンディEV
            case Def.TUTORIAL_INDEX.COTTONCANDY_0:
            case Def.TUTORIAL_INDEX.COTTONCANDY_EV_TRIAL0_0:
                // Cotton-candy steps 0, 2 and 4 call helpers with no argument, while step 1 passes
                // the list.
                TutCottonCandy0();
                break;
            case Def.TUTORIAL_INDEX.COTTONCANDY_1:
            case Def.TUTORIAL_INDEX.COTTONCANDY_EV_TRIAL0_1:
                TutCottonCandy1(highlights);
                break;
            case Def.TUTORIAL_INDEX.COTTONCANDY_2:
            case Def.TUTORIAL_INDEX.COTTONCANDY_EV_TRIAL0_2:
                TutCottonCandy2();
                break;
            case Def.TUTORIAL_INDEX.COTTONCANDY_4:
            case Def.TUTORIAL_INDEX.COTTONCANDY_EV_TRIAL0_4:
                TutCottonCandy4();
                break;

            //チュートリアルラブリーキー
            case Def.TUTORIAL_INDEX.RALLY_KEY_0:
                // The remaining single-step gimmicks each map one index to one helper that
                // receives the list.
                TutRallyKey0(highlights);
                break;

            //チュートリアルパールオイスター
            case Def.TUTORIAL_INDEX.PEARL_OYSTER_1:
                TutPearlOyster1(highlights);
                break;

            //チュートリアルカラーシュガー
            case Def.TUTORIAL_INDEX.COLORSUGAR_1:
                TutColorSugar1(highlights);
                break;

            //チュートリアルシルクハット
            case Def.TUTORIAL_INDEX.SILK_HAT_0:
                TutSilkHat0(highlights);
                break;

            case Def.TUTORIAL_INDEX.SILK_HAT_2:
                TutSilkHat2(highlights);
                break;

            //チュートリアルメイクキャンディ
            case Def.TUTORIAL_INDEX.MAKECANDY_0:
                TutMakeCandy0(highlights);
                break;

            case Def.TUTORIAL_INDEX.MAKECANDY_1:
                TutMakeCandy1(highlights);
                break;

            case Def.TUTORIAL_INDEX.MAKECANDY_2:
                TutMakeCandy2(highlights);
                break;

            //チュートリアルマシュマロ2
            case Def.TUTORIAL_INDEX.MARSHMALLOW2_0:
                // Marshmallow2 has helpers for steps 0, 1 and 3, each given the list.
                TutMarshmallow2_0(highlights);
                break;

            case Def.TUTORIAL_INDEX.MARSHMALLOW2_1:
                TutMarshmallow2_1(highlights);
                break;

            case Def.TUTORIAL_INDEX.MARSHMALLOW2_3:
                TutMarshmallow2_3(highlights);
                break;

	    	//エキストラステージのチュートリアル
	    	case Def.TUTORIAL_INDEX.EXTRA_STAGE_FIRSTPLAY_IN_PUZZLE_2:
			    // The extra-stage step passes the list to its helper.
			    TutExtraStageFirstPlay2(highlights);	
			    break;

            //ベルトコンベア
            case Def.TUTORIAL_INDEX.BELTCONVEYOR_1:
                TutBeltConver_1(highlights);
                break;

            //上ボーンがお菓子出現
            case Def.TUTORIAL_INDEX.BONECOOKIE_2:
                TutBoneCookie_2(highlights);
                break;

            //プラネットツアー
            //救出0
            case Def.TUTORIAL_INDEX.PLANETTOUR_KEYGET_0:
                // The planet-tour rescue and key-fall steps each pass the list.
                TutPlanetTour_0(highlights);
                break;
            
            //カギ破壊0
            case Def.TUTORIAL_INDEX.PLANETTOUR_KEYFALL_0:
                TutPlanetTour_KeyFall_0(highlights);
                break;
			
			case Def.TUTORIAL_INDEX.SODA_0:
				// Soda steps 0, 1 and 3 each have their own helper taking the list.
				TutSoda_0(highlights);
				break;
			case Def.TUTORIAL_INDEX.SODA_1:
				TutSoda_1(highlights);
				break;
			case Def.TUTORIAL_INDEX.SODA_3:
				TutSoda_3(highlights);
				break;

			//バタフライチュートリアル
			case Def.TUTORIAL_INDEX.BUTTERFLY_1:
				// The butterfly step passes the list.
				TutButterfly_1(highlights);
				break;

            //ミッションマンションチュートリアル
            case Def.TUTORIAL_INDEX.MISSIONMANSION_MISSION_IN_PUZZLE_1:
                // Mission-mansion step 1 points with the place-based arrow at
                // MISSIONMANSION_MISSION with false.
                mTutorialArrowByPlaceCallback(Def.TUTORIAL_ALLOW_PLACE.MISSIONMANSION_MISSION, false);
                break;

            case Def.TUTORIAL_INDEX.MISSIONMANSION_MISSION_IN_PUZZLE_2:
                // Step 2 invokes the mOpenMissionFunc delegate, which must be assigned. This is
                // the step whose dialog was given base depth 150 before the switch.
                mOpenMissionFunc();
                break;
        }
    }
}
