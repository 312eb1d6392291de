/*
 * Scans every board cell for swaps the auto player could make and scores them, and counts how many
 * tiles have at least one movable neighbour. UpdateAutoPlayList clears mAutoPlayScores and refills
 * it with AutoPlayScore entries. Each entry names the tile to move, its direction and a score:
 * from SpecialFormFireScore for a special tile, a fixed 3000 for a rainbow swap, or from
 * CalTilesScore for a three-tile line. Both methods read the board through GetCandy and the
 * UpdateAutoPlayListSub_ filters, and the scan also reads mNum to pick which line patterns to try
 * from each anchor cell. The three-slot mAutoPlayTile array is shared scratch for anchor, partner
 * and mover while a pattern is checked; GetMovablePtnNum writes no shared state.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class PuzzleManager : MonoBehaviour
{
	/// <summary>
	/// 自動プレイ時の予定ルート再生成
	/// </summary>
	/// <param name="_exist_sptile_include"></param>
	protected void UpdateAutoPlayList(bool _exist_sptile_include = true)
	{
        {
            // The list is rebuilt from scratch on every call, so entries from an earlier board
            // never survive. Nothing below removes duplicates: if two anchors find the same swap,
            // each adds its own entry.
            mAutoPlayScores.Clear();
            int i, n;
            // Scratch slot 0 holds the anchor cell, slot 1 the same-kind partner and slot 2 the
            // tile that would move; all start empty.
            mAutoPlayTile[0] = null;
            mAutoPlayTile[1] = null;
            mAutoPlayTile[2] = null;
            // Rows are walked by i (y) and columns by n (x). GetCandy takes (x, y) while mNum is
            // indexed [row, column], so the two indices appear in opposite order in the calls
            // below.
            for (i = 0; i < mFieldSize.y; i++)
            {
                for (n = 0; n < mFieldSize.x; n++)
                {
					mAutoPlayTile[0] = GetCandy(new IntVector2(n, i), false);
					// The anchor is filtered with the true flag, while neighbours below use false.
					// A rejected anchor starts no route of any kind, special or line.
					if (UpdateAutoPlayListSub_NullOrAttribute(mAutoPlayTile[0], true)) {
						mAutoPlayTile[0] = null;
						continue; //移動先を取得できない（Gimmick）、もしくは移動元として動かせないゴーストは候補から除外
					}

					#region 特殊アイテムの特殊発動ルートの算出
					// Special-tile routes are tried only when the caller allows special tiles;
					// with _exist_sptile_include false every anchor goes straight to the line
					// patterns below.
					if (_exist_sptile_include && mAutoPlayTile[0].isSpecialForm) {
						// The best of the four neighbour scores is kept with a strict
						// greater-than, so on a tie the earlier direction wins in the order n - 1,
						// n + 1, row i - 1, row i + 1. A best of 0 leaves dir at NONE and adds no
						// special entry.
						int sp_score_high = 0;
						PuzzleTile t_L, t_R, t_U, t_D;
						PuzzleManager.MEARGE_KIND type = PuzzleManager.MEARGE_KIND.NORMAL;
						Def.DIR dir = Def.DIR.NONE;

						t_L = t_R = t_U = t_D = null;

						#region 左
						{
							// A neighbour counts only if it passes the filter and is movable. It
							// is then remembered in t_L for the rainbow check, and its form and
							// the anchor's form give the merge kind that SpecialFormFireScore
							// turns into a score.
							PuzzleTile tempCandy = GetCandy(new IntVector2(n - 1, i), false);
							if ((UpdateAutoPlayListSub_NullOrAttribute(tempCandy, false) == false) && UpdateAutoPlayListSub_Movable(tempCandy)) {
								t_L = tempCandy;
								type = GetCandyMergeKind(mAutoPlayTile[0].Form, t_L.Form);
							}
							int sp_score = AutoPlayScore.SpecialFormFireScore(type);
							if (sp_score > sp_score_high) {
								sp_score_high = sp_score;
								// Each Def.DIR value is the direction the anchor travels toward
								// the neighbour: LEFT toward column n - 1, RIGHT toward n + 1.
								dir = Def.DIR.LEFT;
							}
						}
						#endregion
						#region 右
						{
							PuzzleTile tempCandy = GetCandy(new IntVector2(n + 1, i), false);
							if ((UpdateAutoPlayListSub_NullOrAttribute(tempCandy, false) == false) && UpdateAutoPlayListSub_Movable(tempCandy)) {
								t_R = tempCandy;
								type = GetCandyMergeKind(mAutoPlayTile[0].Form, t_R.Form);
							}
							int sp_score = AutoPlayScore.SpecialFormFireScore(type);
							if (sp_score > sp_score_high) {
								sp_score_high = sp_score;
								dir = Def.DIR.RIGHT;
							}
						}
						#endregion
						#region 上
						{
							PuzzleTile tempCandy = GetCandy(new IntVector2(n, i - 1), false);
							if ((UpdateAutoPlayListSub_NullOrAttribute(tempCandy, false) == false) && UpdateAutoPlayListSub_Movable(tempCandy)) {
								t_U = tempCandy;
								type = GetCandyMergeKind(mAutoPlayTile[0].Form, t_U.Form);
							}
							int sp_score = AutoPlayScore.SpecialFormFireScore(type);
							if (sp_score > sp_score_high) {
								sp_score_high = sp_score;
								// Throughout this method DIR.DOWN moves a tile toward a smaller
								// row index and DIR.UP toward a larger one. So the neighbour at
								// row i - 1 is reached with DOWN and the one at row i + 1 with UP.
								dir = Def.DIR.DOWN;
							}
						}
						#endregion
						#region 下
						{
							PuzzleTile tempCandy = GetCandy(new IntVector2(n, i + 1), false);
							if ((UpdateAutoPlayListSub_NullOrAttribute(tempCandy, false) == false) && UpdateAutoPlayListSub_Movable(tempCandy)) {
								t_D = tempCandy;
								type = GetCandyMergeKind(mAutoPlayTile[0].Form, t_D.Form);
							}
							int sp_score = AutoPlayScore.SpecialFormFireScore(type);
							if (sp_score > sp_score_high) {
								sp_score_high = sp_score;
								dir = Def.DIR.UP;
							}
						}
						#endregion

						#region 特殊発動ルートの追加
						// A positive special score beats every other route for this anchor. The
						// entry is added, and continue skips both the rainbow check and the line
						// patterns.
						if (sp_score_high > 0) {
							AutoPlayScore score = new AutoPlayScore();
							score.willMoveTile = mAutoPlayTile[0];
							score.willMoveDir = dir;
							score.score = sp_score_high;
							mAutoPlayScores.Add(score);
							continue;
						}
						#endregion
						#region レインボーアイテムの特殊ルート
						// Reached only when no neighbour gave a fire score. A rainbow anchor takes
						// the first neighbour whose canRainbowChange is set, checked at n - 1, n +
						// 1, row i + 1, then row i - 1, scores it 3000 and adds exactly one entry.
						if (mAutoPlayTile[0].Form == Def.TILE_FORM.RAINBOW) {
							if ((t_L != null) && t_L.canRainbowChange) {
								AutoPlayScore score = new AutoPlayScore();
								score.willMoveTile = mAutoPlayTile[0];
								score.willMoveDir = Def.DIR.LEFT;
								score.score = 3000;
								mAutoPlayScores.Add(score);
								continue;
							}
							if ((t_R != null) && t_R.canRainbowChange) {
								AutoPlayScore score = new AutoPlayScore();
								score.willMoveTile = mAutoPlayTile[0];
								score.willMoveDir = Def.DIR.RIGHT;
								score.score = 3000;
								mAutoPlayScores.Add(score);
								continue;
							}
							if ((t_D != null) && t_D.canRainbowChange) {
								AutoPlayScore score = new AutoPlayScore();
								score.willMoveTile = mAutoPlayTile[0];
								score.willMoveDir = Def.DIR.UP;
								score.score = 3000;
								mAutoPlayScores.Add(score);
								continue;
							}
							if ((t_U != null) && t_U.canRainbowChange) {
								AutoPlayScore score = new AutoPlayScore();
								score.willMoveTile = mAutoPlayTile[0];
								score.willMoveDir = Def.DIR.DOWN;
								score.score = 3000;
								mAutoPlayScores.Add(score);
								continue;
							}
						}
						#endregion
						
						}
					#endregion

					#region 同色アイテムのマッチング
					// A special anchor that added no route falls through to here and is matched by
					// mKind like any other tile. slotCandy is the empty place in the line that the
					// mover fills: it is checked with the NoThreeeMatch true flag and must be
					// movable, but its kind is never compared.
					PuzzleTile slotCandy;
					// Gap pattern along the row: anchor at n, slot at n + 1, same-kind partner at
					// n + 2, and a same-kind mover just above or below the slot. Example with
					// anchor (3,5): slot (4,5), partner (5,5), and mover (4,6) moving DOWN or
					// (4,4) moving UP.
					if (mNum[i, n].x == 1)
					{		//右向きの mNum
						slotCandy = GetCandy(new IntVector2(n + 1, i), false);
						if ((UpdateAutoPlayListSub_NoThreeeMatch(slotCandy, true) == false) && UpdateAutoPlayListSub_Movable(slotCandy)) {
							mAutoPlayTile[1] = GetCandy(new IntVector2(n + 2, i), false);
							if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[1], false) == false) && mAutoPlayTile[0].mKind == mAutoPlayTile[1].mKind) {
								mAutoPlayTile[2] = GetCandy(new IntVector2(n + 1, i + 1), false);
								if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[2], false) == false) && UpdateAutoPlayListSub_Movable(mAutoPlayTile[2]) && mAutoPlayTile[0].mKind == mAutoPlayTile[2].mKind) {
									AutoPlayScore score = new AutoPlayScore ();
									score.willMoveTile = mAutoPlayTile[2];
									score.willMoveDir = Def.DIR.DOWN;
									// CalTilesScore gets anchor, partner and mover in that order
									// and fills the score. Each qualifying mover adds its own
									// entry, so one gap can give two.
									score.CalTilesScore (this, mAutoPlayTile [0], mAutoPlayTile [1], mAutoPlayTile [2], _exist_sptile_include);
									mAutoPlayScores.Add (score);
								}
								mAutoPlayTile[2] = GetCandy(new IntVector2(n + 1, i - 1), false);
								if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[2], false) == false) && UpdateAutoPlayListSub_Movable(mAutoPlayTile[2]) && mAutoPlayTile[0].mKind == mAutoPlayTile[2].mKind) {
									AutoPlayScore score = new AutoPlayScore ();
									score.willMoveTile = mAutoPlayTile[2];
									score.willMoveDir = Def.DIR.UP;
									score.CalTilesScore (this, mAutoPlayTile [0], mAutoPlayTile [1], mAutoPlayTile [2], _exist_sptile_include);
									mAutoPlayScores.Add (score);
								}
								mAutoPlayTile[2] = null;
							}
						}
						//左
						slotCandy = GetCandy(new IntVector2(n - 1, i), false);
						// Left mirror of the gap pattern: slot at n - 1, partner at n - 2, mover
						// at (n - 1, i ± 1) stepping into the slot.
						if ((UpdateAutoPlayListSub_NoThreeeMatch(slotCandy, true) == false) && UpdateAutoPlayListSub_Movable(slotCandy)) {
							mAutoPlayTile[1] = GetCandy(new IntVector2(n - 2, i), false);
							if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[1], false) == false) && mAutoPlayTile[0].mKind == mAutoPlayTile[1].mKind)
							{
								mAutoPlayTile[2] = GetCandy(new IntVector2(n - 1, i + 1), false);
								if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[2], false) == false) && UpdateAutoPlayListSub_Movable(mAutoPlayTile[2]) && mAutoPlayTile[0].mKind == mAutoPlayTile[2].mKind) {
									AutoPlayScore score = new AutoPlayScore ();
									score.willMoveTile = mAutoPlayTile[2];
									score.willMoveDir = Def.DIR.DOWN;
									score.CalTilesScore (this, mAutoPlayTile [0], mAutoPlayTile [1], mAutoPlayTile [2], _exist_sptile_include);
									mAutoPlayScores.Add (score);
								}
								mAutoPlayTile[2] = GetCandy(new IntVector2(n - 1, i - 1), false);
								if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[2], false) == false) && UpdateAutoPlayListSub_Movable(mAutoPlayTile[2]) && mAutoPlayTile[0].mKind == mAutoPlayTile[2].mKind) {
									AutoPlayScore score = new AutoPlayScore ();
									score.willMoveTile = mAutoPlayTile[2];
									score.willMoveDir = Def.DIR.UP;
									score.CalTilesScore (this, mAutoPlayTile [0], mAutoPlayTile [1], mAutoPlayTile [2], _exist_sptile_include);
									mAutoPlayScores.Add (score);
								}
								mAutoPlayTile[2] = null;
							}
						}
						// The partner slot is cleared once both horizontal gap checks are done;
						// the vertical checks below reload it before reading it.
						mAutoPlayTile[1] = null;
					}
					// Same gap pattern down the column: slot at row i + 1, partner at i + 2, mover
					// at (n ± 1, i + 1) moving LEFT or RIGHT into the slot, then mirrored with
					// slot i - 1 and partner i - 2. These mNum tests are separate ifs, so one
					// anchor can add routes from several patterns.
					if (mNum[i, n].y == 1)
					{
						//下向きのmNum
						slotCandy = GetCandy(new IntVector2(n, i + 1), false);
						if ((UpdateAutoPlayListSub_NoThreeeMatch(slotCandy, true) == false) && UpdateAutoPlayListSub_Movable(slotCandy)) {
							mAutoPlayTile[1] = GetCandy(new IntVector2(n, i + 2), false);
							if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[1], false) == false) && mAutoPlayTile[0].mKind == mAutoPlayTile[1].mKind)
							{
								mAutoPlayTile[2] = GetCandy(new IntVector2(n + 1, i + 1), false);
								if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[2], false) == false) && UpdateAutoPlayListSub_Movable(mAutoPlayTile[2]) && mAutoPlayTile[0].mKind == mAutoPlayTile[2].mKind) {
									AutoPlayScore score = new AutoPlayScore ();
									score.willMoveTile = mAutoPlayTile[2];
									score.willMoveDir = Def.DIR.LEFT;
									score.CalTilesScore (this, mAutoPlayTile [0], mAutoPlayTile [1], mAutoPlayTile [2], _exist_sptile_include);
									mAutoPlayScores.Add (score);
								}
								mAutoPlayTile[2] = GetCandy(new IntVector2(n - 1, i + 1), false);
								if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[2], false) == false) && UpdateAutoPlayListSub_Movable(mAutoPlayTile[2]) && mAutoPlayTile[0].mKind == mAutoPlayTile[2].mKind) {
									AutoPlayScore score = new AutoPlayScore ();
									score.willMoveTile = mAutoPlayTile[2];
									score.willMoveDir = Def.DIR.RIGHT;
									score.CalTilesScore (this, mAutoPlayTile [0], mAutoPlayTile [1], mAutoPlayTile [2], _exist_sptile_include);
									mAutoPlayScores.Add (score);
								}
								mAutoPlayTile[2] = null;
							}
						}
						//上
						slotCandy = GetCandy(new IntVector2(n, i - 1), false);
						if ((UpdateAutoPlayListSub_NoThreeeMatch(slotCandy, true) == false) && UpdateAutoPlayListSub_Movable(slotCandy))
						{
							mAutoPlayTile[1] = GetCandy(new IntVector2(n, i - 2), false);
							if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[1], false) == false) && mAutoPlayTile[0].mKind == mAutoPlayTile[1].mKind)
							{
								mAutoPlayTile[2] = GetCandy(new IntVector2(n + 1, i - 1), false);
								if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[2], false) == false) && UpdateAutoPlayListSub_Movable(mAutoPlayTile[2]) && mAutoPlayTile[0].mKind == mAutoPlayTile[2].mKind) {
									AutoPlayScore score = new AutoPlayScore ();
									score.willMoveTile = mAutoPlayTile[2];
									score.willMoveDir = Def.DIR.LEFT;
									score.CalTilesScore (this, mAutoPlayTile [0], mAutoPlayTile [1], mAutoPlayTile [2], _exist_sptile_include);
									mAutoPlayScores.Add (score);
								}
								mAutoPlayTile[2] = GetCandy(new IntVector2(n - 1, i - 1), false);
								if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[2], false) == false) && UpdateAutoPlayListSub_Movable(mAutoPlayTile[2]) && mAutoPlayTile[0].mKind == mAutoPlayTile[2].mKind) {
									AutoPlayScore score = new AutoPlayScore ();
									score.willMoveTile = mAutoPlayTile[2];
									score.willMoveDir = Def.DIR.RIGHT;
									score.CalTilesScore (this, mAutoPlayTile [0], mAutoPlayTile [1], mAutoPlayTile [2], _exist_sptile_include);
									mAutoPlayScores.Add (score);
								}
								mAutoPlayTile[2] = null;
							}
						}
						mAutoPlayTile[1] = null;
					}
					// Pair pattern along the row: anchor and same-kind partner side by side at n
					// and n + 1, slot at n + 2. A same-kind mover can come from (n + 2, i ± 1) or
					// from (n + 3, i) moving LEFT, so there are up to three entries per side.
					// Example with anchor (1,2): partner (2,2), slot (3,2), movers (3,3) DOWN,
					// (3,1) UP and (4,2) LEFT.
					if (mNum[i, n].x == 2)
					{
						//右向きの mNum
						mAutoPlayTile[1] = GetCandy(new IntVector2(n + 1, i), false);
						// The partner must pass the NoThreeeMatch false check and match the
						// anchor's kind. It is never checked for movability, since it stays in
						// place.
						if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[1], false) == false) && mAutoPlayTile[0].mKind == mAutoPlayTile[1].mKind)
						{
							slotCandy = GetCandy(new IntVector2(n + 2, i), false);
							if ((UpdateAutoPlayListSub_NoThreeeMatch(slotCandy, true) == false) && UpdateAutoPlayListSub_Movable(slotCandy))
							{
								mAutoPlayTile[2] = GetCandy(new IntVector2(n + 2, i + 1), false);
								if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[2], false) == false) && UpdateAutoPlayListSub_Movable(mAutoPlayTile[2]) && mAutoPlayTile[0].mKind == mAutoPlayTile[2].mKind) {
									AutoPlayScore score = new AutoPlayScore ();
									score.willMoveTile = mAutoPlayTile[2];
									score.willMoveDir = Def.DIR.DOWN;
									score.CalTilesScore (this, mAutoPlayTile [0], mAutoPlayTile [1], mAutoPlayTile [2], _exist_sptile_include);
									mAutoPlayScores.Add (score);
								}
								mAutoPlayTile[2] = GetCandy(new IntVector2(n + 2, i - 1), false);
								if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[2], false) == false) && UpdateAutoPlayListSub_Movable(mAutoPlayTile[2]) && mAutoPlayTile[0].mKind == mAutoPlayTile[2].mKind)
                                 {
									AutoPlayScore score = new AutoPlayScore ();
									score.willMoveTile = mAutoPlayTile[2];
									score.willMoveDir = Def.DIR.UP;
									score.CalTilesScore (this, mAutoPlayTile [0], mAutoPlayTile [1], mAutoPlayTile [2], _exist_sptile_include);
									mAutoPlayScores.Add (score);
								}
								mAutoPlayTile[2] = GetCandy(new IntVector2(n + 3, i), false);
								if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[2], false) == false) && UpdateAutoPlayListSub_Movable(mAutoPlayTile[2]) && mAutoPlayTile[0].mKind == mAutoPlayTile[2].mKind) {
									AutoPlayScore score = new AutoPlayScore ();
									score.willMoveTile = mAutoPlayTile[2];
									score.willMoveDir = Def.DIR.LEFT;
									score.CalTilesScore (this, mAutoPlayTile [0], mAutoPlayTile [1], mAutoPlayTile [2], _exist_sptile_include);
									mAutoPlayScores.Add (score);
								}
								mAutoPlayTile[2] = null;
							}
						}
						//左
						mAutoPlayTile[1] = GetCandy(new IntVector2(n - 1, i), false);
						// Left mirror of the pair: partner at n - 1, slot at n - 2, and movers
						// from (n - 2, i ± 1) or from (n - 3, i) moving RIGHT.
						if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[1], false) == false) && mAutoPlayTile[0].mKind == mAutoPlayTile[1].mKind)
						{
							slotCandy = GetCandy(new IntVector2(n - 2, i), false);
							if ((UpdateAutoPlayListSub_NoThreeeMatch(slotCandy, true) == false) && UpdateAutoPlayListSub_Movable(slotCandy))
							{
								mAutoPlayTile[2] = GetCandy(new IntVector2(n - 2, i + 1), false);
								if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[2], false) == false) && UpdateAutoPlayListSub_Movable(mAutoPlayTile[2]) && mAutoPlayTile[0].mKind == mAutoPlayTile[2].mKind) {
									AutoPlayScore score = new AutoPlayScore ();
									score.willMoveTile = mAutoPlayTile[2];
									score.willMoveDir = Def.DIR.DOWN;
									score.CalTilesScore (this, mAutoPlayTile [0], mAutoPlayTile [1], mAutoPlayTile [2], _exist_sptile_include);
									mAutoPlayScores.Add (score);
								}
								mAutoPlayTile[2] = GetCandy(new IntVector2(n - 2, i - 1), false);
								if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[2], false) == false) && UpdateAutoPlayListSub_Movable(mAutoPlayTile[2]) && mAutoPlayTile[0].mKind == mAutoPlayTile[2].mKind) {
									AutoPlayScore score = new AutoPlayScore ();
									score.willMoveTile = mAutoPlayTile[2];
									score.willMoveDir = Def.DIR.UP;
									score.CalTilesScore (this, mAutoPlayTile [0], mAutoPlayTile [1], mAutoPlayTile [2], _exist_sptile_include);
									mAutoPlayScores.Add (score);
								}
								mAutoPlayTile[2] = GetCandy(new IntVector2(n - 3, i), false);
								if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[2], false) == false) && UpdateAutoPlayListSub_Movable(mAutoPlayTile[2]) && mAutoPlayTile[0].mKind == mAutoPlayTile[2].mKind) {
									AutoPlayScore score = new AutoPlayScore ();
									score.willMoveTile = mAutoPlayTile[2];
									score.willMoveDir = Def.DIR.RIGHT;
									score.CalTilesScore (this, mAutoPlayTile [0], mAutoPlayTile [1], mAutoPlayTile [2], _exist_sptile_include);
									mAutoPlayScores.Add (score);
								}
								mAutoPlayTile[2] = null;
							}
						}
					}
					// Pair pattern down the column: partner at row i + 1, slot at i + 2, and
					// movers from (n ± 1, i + 2) moving sideways or from (n, i + 3) moving DOWN
					// toward the smaller row. The i - 1 side mirrors this, with the far mover at
					// (n, i - 3) moving UP.
					if (mNum[i, n].y == 2)
					{
						//下向きのmNum
						mAutoPlayTile[1] = GetCandy(new IntVector2(n, i + 1), false);
						if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[1], false) == false) && mAutoPlayTile[0].mKind == mAutoPlayTile[1].mKind)
						{
							slotCandy = GetCandy(new IntVector2(n, i + 2), false);
							if ((UpdateAutoPlayListSub_NoThreeeMatch(slotCandy, true) == false) && UpdateAutoPlayListSub_Movable(slotCandy))
							{
								mAutoPlayTile[2] = GetCandy(new IntVector2(n + 1, i + 2), false);
								if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[2], false) == false) && UpdateAutoPlayListSub_Movable(mAutoPlayTile[2]) && mAutoPlayTile[0].mKind == mAutoPlayTile[2].mKind) {
									AutoPlayScore score = new AutoPlayScore ();
									score.willMoveTile = mAutoPlayTile[2];
									score.willMoveDir = Def.DIR.LEFT;
									score.CalTilesScore (this, mAutoPlayTile [0], mAutoPlayTile [1], mAutoPlayTile [2], _exist_sptile_include);
									mAutoPlayScores.Add (score);
								}
								mAutoPlayTile[2] = GetCandy(new IntVector2(n - 1, i + 2), false);
								if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[2], false) == false) && UpdateAutoPlayListSub_Movable(mAutoPlayTile[2]) && mAutoPlayTile[0].mKind == mAutoPlayTile[2].mKind) {
									AutoPlayScore score = new AutoPlayScore ();
									score.willMoveTile = mAutoPlayTile[2];
									score.willMoveDir = Def.DIR.RIGHT;
									score.CalTilesScore (this, mAutoPlayTile [0], mAutoPlayTile [1], mAutoPlayTile [2], _exist_sptile_include);
									mAutoPlayScores.Add (score);
								}
								mAutoPlayTile[2] = GetCandy(new IntVector2(n, i + 3), false);
								if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[2], false) == false) && UpdateAutoPlayListSub_Movable(mAutoPlayTile[2]) && mAutoPlayTile[0].mKind == mAutoPlayTile[2].mKind) {
									AutoPlayScore score = new AutoPlayScore ();
									score.willMoveTile = mAutoPlayTile[2];
									score.willMoveDir = Def.DIR.DOWN;
									score.CalTilesScore (this, mAutoPlayTile [0], mAutoPlayTile [1], mAutoPlayTile [2], _exist_sptile_include);
									mAutoPlayScores.Add (score);
								}
								mAutoPlayTile[2] = null;
							}
						}
						//上
						mAutoPlayTile[1] = GetCandy(new IntVector2(n, i - 1), false);
						if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[1], false) == false) && mAutoPlayTile[0].mKind == mAutoPlayTile[1].mKind)
						{
							slotCandy = GetCandy(new IntVector2(n, i - 2), false);
							if ((UpdateAutoPlayListSub_NoThreeeMatch(slotCandy, true) == false) && UpdateAutoPlayListSub_Movable(slotCandy))
							{
								mAutoPlayTile[2] = GetCandy(new IntVector2(n + 1, i - 2), false);
								if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[2], false) == false) && UpdateAutoPlayListSub_Movable(mAutoPlayTile[2]) && mAutoPlayTile[0].mKind == mAutoPlayTile[2].mKind)  {
									AutoPlayScore score = new AutoPlayScore ();
									score.willMoveTile = mAutoPlayTile[2];
									score.willMoveDir = Def.DIR.LEFT;
									score.CalTilesScore (this, mAutoPlayTile [0], mAutoPlayTile [1], mAutoPlayTile [2], _exist_sptile_include);
									mAutoPlayScores.Add (score);
								}
								mAutoPlayTile[2] = GetCandy(new IntVector2(n - 1, i - 2), false);
								if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[2], false) == false) && UpdateAutoPlayListSub_Movable(mAutoPlayTile[2]) && mAutoPlayTile[0].mKind == mAutoPlayTile[2].mKind) {
									AutoPlayScore score = new AutoPlayScore ();
									score.willMoveTile = mAutoPlayTile[2];
									score.willMoveDir = Def.DIR.RIGHT;
									score.CalTilesScore (this, mAutoPlayTile [0], mAutoPlayTile [1], mAutoPlayTile [2], _exist_sptile_include);
									mAutoPlayScores.Add (score);
								}
								mAutoPlayTile[2] = GetCandy(new IntVector2(n, i - 3), false);
								if ((UpdateAutoPlayListSub_NoThreeeMatch(mAutoPlayTile[2], false) == false) && UpdateAutoPlayListSub_Movable(mAutoPlayTile[2]) && mAutoPlayTile[0].mKind == mAutoPlayTile[2].mKind) {
									AutoPlayScore score = new AutoPlayScore ();
									score.willMoveTile = mAutoPlayTile[2];
									score.willMoveDir = Def.DIR.UP;
									score.CalTilesScore (this, mAutoPlayTile [0], mAutoPlayTile [1], mAutoPlayTile [2], _exist_sptile_include);
									mAutoPlayScores.Add (score);
								}
								mAutoPlayTile[2] = null;
							}
						}
					}
					#endregion
					// Slot 0 is cleared at the end of each cell. The continue statements above
					// skip this line, but the next cell overwrites slot 0 before reading it.
					mAutoPlayTile[0] = null;
				}
			}
        }
	}

	/// <summary>
	/// 上下左右に動かせる相手がいる、動かせるタイルの数
	/// </summary>
	/// <returns>The movable ptn number.</returns>
	protected int GetMovablePtnNum()
	{
		// Counts tiles, not swaps: a tile that passes the filter and is movable adds one if any of
		// its four neighbours also passes both checks. Kinds and match potential are not looked
		// at.
		int num = 0;
		// The key is built only from the target's own coordinates, repeated, so all four neighbour
		// checks of one tile make the same key. Example: tile (2,3) with movable left and right
		// neighbours makes "2_3_2_3" on the left check and adds 1; the right check finds the key
		// and adds nothing.
		Dictionary<string, bool> already = new Dictionary<string, bool>();

		for (int i = 0; i < mFieldSize.y; i++)
		{
			for (int n = 0; n < mFieldSize.x; n++)
			{
				PuzzleTile targetCandy, stayCandy;
				targetCandy = GetCandy(new IntVector2(n, i), false);
				// Both the tile and its neighbour use the filter's false flag, unlike the true
				// used for anchors in UpdateAutoPlayList.
				if ((UpdateAutoPlayListSub_NullOrAttribute(targetCandy, false) == false) && UpdateAutoPlayListSub_Movable(targetCandy))
				{
						stayCandy = GetCandy(new IntVector2(n - 1, i), false);
					if ((UpdateAutoPlayListSub_NullOrAttribute(stayCandy, false) == false) && UpdateAutoPlayListSub_Movable(stayCandy)) {
							string key = targetCandy.TilePos.x + "_" + targetCandy.TilePos.y + "_" + targetCandy.TilePos.x + "_" + targetCandy.TilePos.y;
							if (already.ContainsKey (key) == false) {
								already[key] = true;
								num++;
							}
						}

					stayCandy = GetCandy(new IntVector2(n + 1, i), false);
					if ((UpdateAutoPlayListSub_NullOrAttribute(stayCandy, false) == false) && UpdateAutoPlayListSub_Movable(stayCandy)) {
							string key = targetCandy.TilePos.x + "_" + targetCandy.TilePos.y + "_" + targetCandy.TilePos.x + "_" + targetCandy.TilePos.y;
							if (already.ContainsKey (key) == false) {
								already[key] = true;
								num++;
							}
						}

					stayCandy = GetCandy(new IntVector2(n, i - 1), false);
					if ((UpdateAutoPlayListSub_NullOrAttribute(stayCandy, false) == false) && UpdateAutoPlayListSub_Movable(stayCandy)) {
							string key = targetCandy.TilePos.x + "_" + targetCandy.TilePos.y + "_" + targetCandy.TilePos.x + "_" + targetCandy.TilePos.y;
							if (already.ContainsKey (key) == false) {
								already[key] = true;
								num++;
							}
						}

					stayCandy = GetCandy(new IntVector2(n, i + 1), false);
					if ((UpdateAutoPlayListSub_NullOrAttribute(stayCandy, false) == false) && UpdateAutoPlayListSub_Movable(stayCandy)) {
							string key = targetCandy.TilePos.x + "_" + targetCandy.TilePos.y + "_" + targetCandy.TilePos.x + "_" + targetCandy.TilePos.y;
							if (already.ContainsKey (key) == false) {
								already[key] = true;
								num++;
							}
						}
					}
				}
			}
		// Since each cell can add at most one, the result ranges from 0, when no adjacent pair
		// qualifies, up to mFieldSize.x * mFieldSize.y.
		return num;
	}
}
