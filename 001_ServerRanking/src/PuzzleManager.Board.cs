using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

// Board storage and rules: where tiles sit (mCandy, and mCandyTemp for tiles that are moving,
// falling or crushing and still hold their cell), matching, special pieces, falling, boosters.
public partial class PuzzleManager : MonoBehaviour
{
	private STATE mPauseState = STATE.PLAY;

	//////////////////////////////////////////////////
	// 盤面の読み書き
	//////////////////////////////////////////////////

	public PuzzleTile GetCandy(IntVector2 pos, bool includeTemp = false)
	{
		return GetCandy(pos.x, pos.y, includeTemp, true);
	}

	// includeTemp: a tile moving, falling or crushing in that cell is returned too.
	public PuzzleTile GetCandy(int x, int y, bool includeTemp = false, bool checkArea = false)
	{
		if (mCandy == null || !CheckArea(x, y))
		{
			return null;
		}
		PuzzleTile t = mCandy[y, x];
		if (t == null && includeTemp)
		{
			t = mCandyTemp[y, x];
		}
		return t;
	}

	// Puts the tile at pos and lifts it from wherever it was held before.
	public void PlaceCandy(IntVector2 pos, PuzzleTile tile)
	{
		if (tile == null || !CheckArea(pos))
		{
			return;
		}
		ClearTileCells(tile);
		mCandy[pos.y, pos.x] = tile;
		tile.setTilePos(pos.x, pos.y);
		RefreshNum(pos.x, pos.y);
	}

	// A tile that is moving or crushing keeps its cell (and its updates); a resting one leaves.
	public PuzzleTile RemoveCandy(PuzzleTile tile)
	{
		return RemoveCandy(tile, tile != null && tile.mState != PuzzleTile.TILE_STATE.STAY && tile.mState != PuzzleTile.TILE_STATE.FLOAT);
	}

	// toTemp: the tile leaves the board index but keeps its cell (swap, crush, form change, fall).
	public PuzzleTile RemoveCandy(PuzzleTile tile, bool toTemp)
	{
		if (tile == null || mCandy == null)
		{
			return tile;
		}
		IntVector2 held = ClearTileCells(tile);
		IntVector2 pos = tile.getTilePos();
		if (toTemp && CheckArea(pos) && mCandyTemp[pos.y, pos.x] == null)
		{
			mCandyTemp[pos.y, pos.x] = tile;
		}
		else if (toTemp && CheckArea(held))
		{
			// a falling tile whose own cell is taken keeps the cell it falls to (and its updates)
			mCandyTemp[held.y, held.x] = tile;
		}
		RefreshNum(pos.x, pos.y);
		return tile;
	}

	// Clears the cell, returning what was on it.
	public PuzzleTile RemoveCandy(IntVector2 pos, bool toTemp = false)
	{
		if (mCandy == null || !CheckArea(pos))
		{
			return null;
		}
		PuzzleTile t = mCandy[pos.y, pos.x];
		if (t != null)
		{
			return RemoveCandy(t, toTemp);
		}
		if (!toTemp)
		{
			mCandyTemp[pos.y, pos.x] = null;
		}
		return null;
	}

	// Reserves pos for a falling tile; its own position changes when it lands.
	public void MoveTempCandy(PuzzleTile tile, IntVector2 pos)
	{
		ClearTileCells(tile);
		if (CheckArea(pos))
		{
			mCandyTemp[pos.y, pos.x] = tile;
		}
	}

	// Returns the cell where the tile was held in the temporary grid, (-1, -1) if none.
	private IntVector2 ClearTileCells(PuzzleTile tile)
	{
		IntVector2 p = tile.getTilePos();
		IntVector2 held = new IntVector2(-1, -1);
		if (CheckArea(p))
		{
			if (mCandy[p.y, p.x] == tile)
			{
				mCandy[p.y, p.x] = null;
				RefreshNum(p.x, p.y);
			}
			if (mCandyTemp[p.y, p.x] == tile)
			{
				mCandyTemp[p.y, p.x] = null;
				return p;
			}
		}
		for (int y = 0; y < mFieldSize.y; y++)
		{
			for (int x = 0; x < mFieldSize.x; x++)
			{
				if (mCandyTemp[y, x] == tile)
				{
					mCandyTemp[y, x] = null;
					held = new IntVector2(x, y);
				}
			}
		}
		return held;
	}

	// The attribute goes to the first free layer; layer 0 is the one on top.
	public void PlaceAttribute(IntVector2 pos, PuzzleAttribute attr)
	{
		if (attr == null || !CheckArea(pos))
		{
			return;
		}
		for (int i = 0; i < Def.ATTRIBUTE_LAYER_NUM; i++)
		{
			if (mAttribute[i, pos.y, pos.x] == null || mAttribute[i, pos.y, pos.x] == attr)
			{
				mAttribute[i, pos.y, pos.x] = attr;
				attr.setTilePos(pos.x, pos.y);
				return;
			}
		}
	}

	// The layers under the removed one move up.
	public void RemoveAttribute(PuzzleTile tile)
	{
		if (tile == null)
		{
			return;
		}
		IntVector2 p = tile.getTilePos();
		if (!CheckArea(p))
		{
			return;
		}
		for (int i = 0; i < Def.ATTRIBUTE_LAYER_NUM; i++)
		{
			if (mAttribute[i, p.y, p.x] == (PuzzleAttribute)tile)
			{
				for (int j = i; j < Def.ATTRIBUTE_LAYER_NUM - 1; j++)
				{
					mAttribute[j, p.y, p.x] = mAttribute[j + 1, p.y, p.x];
				}
				mAttribute[Def.ATTRIBUTE_LAYER_NUM - 1, p.y, p.x] = null;
				return;
			}
		}
	}

	// Stage attributes other than the plain background become attribute objects on the board.
	public void OnCreateAttribute(int x, int y, Def.TILE_KIND kind, Def.TILE_FORM form)
	{
		if (kind == Def.TILE_KIND.NONE || kind == Def.TILE_KIND.NORMAL || kind == Def.TILE_KIND.EDGE)
		{
			return;
		}
		PuzzleAttribute attr = CreateAttribute(mRoot, kind, new IntVector2(x, y));
		PlaceAttribute(new IntVector2(x, y), attr);
	}

	public void AddCrushReservedCandy(PuzzleTile tile)
	{
		mCrushReservedCandy[ReserveKey(tile)] = tile;
	}

	public void RemoveCrushReservedCandy(PuzzleTile tile)
	{
		mCrushReservedCandy.Remove(ReserveKey(tile));
	}

	private static string ReserveKey(PuzzleTile tile)
	{
		return RuntimeHelpers.GetHashCode(tile).ToString();
	}

	//////////////////////////////////////////////////
	// 揃い判定
	//////////////////////////////////////////////////

	// A tile crushing (one that landed from a fall while crushing is on the board again) matches nothing.
	private bool IsMatchable(PuzzleTile t, Def.TILE_KIND kind)
	{
		return t != null && t.isCanMuch && !t.isAttributeTile && t.getKind() == kind && !IsCrushing(t);
	}

	private static bool IsCrushing(PuzzleTile t)
	{
		return t.mState == PuzzleTile.TILE_STATE.CRUSHWAIT || t.mState == PuzzleTile.TILE_STATE.CRUSH || t.mState == PuzzleTile.TILE_STATE.CRUSHEND;
	}

	private int CountRun(int x, int y, int dx, int dy)
	{
		PuzzleTile c = GetCandy(x, y);
		if (c == null || !c.isCanMuch || c.isAttributeTile || IsCrushing(c))
		{
			return 0;
		}
		int n = 1;
		for (int s = -1; s <= 1; s += 2)
		{
			int xx = x + dx * s;
			int yy = y + dy * s;
			while (IsMatchable(GetCandy(xx, yy), c.getKind()))
			{
				n++;
				xx += dx * s;
				yy += dy * s;
			}
		}
		return n;
	}

	public int GetCandyNumH(int x, int y)
	{
		return CountRun(x, y, 1, 0);
	}

	public int GetCandyNumV(int x, int y)
	{
		return CountRun(x, y, 0, 1);
	}

	// mNum holds the run lengths (x: across, y: up-down) that the appeal and auto play read.
	private void RefreshNum(int x, int y)
	{
		if (mNum == null)
		{
			return;
		}
		for (int i = 0; i < mFieldSize.x; i++)
		{
			mNum[y, i].x = GetCandyNumH(i, y);
		}
		for (int j = 0; j < mFieldSize.y; j++)
		{
			mNum[j, x].y = GetCandyNumV(x, j);
		}
	}

	public bool IsThreeOrMoreGather(IntVector2 pos)
	{
		return GetCandyNumH(pos.x, pos.y) >= 3 || GetCandyNumV(pos.x, pos.y) >= 3;
	}

	private List<PuzzleTile> GetRun(PuzzleTile tile, int dx, int dy)
	{
		List<PuzzleTile> run = new List<PuzzleTile>();
		run.Add(tile);
		IntVector2 p = tile.getTilePos();
		for (int s = -1; s <= 1; s += 2)
		{
			int xx = p.x + dx * s;
			int yy = p.y + dy * s;
			PuzzleTile c;
			while (IsMatchable(c = GetCandy(xx, yy), tile.getKind()))
			{
				run.Add(c);
				xx += dx * s;
				yy += dy * s;
			}
		}
		return run;
	}

	// Crushes the match through tile. Four in a line leaves a wave (across for a sideways move),
	// crossing lines a bomb, five in a line a rainbow, at the tile's cell.
	public void CrushTile(PuzzleTile tile, Def.DIR dir)
	{
		if (tile == null)
		{
			return;
		}
		List<PuzzleTile> group = new List<PuzzleTile>();
		int maxH = 0;
		int maxV = 0;
		List<PuzzleTile> seeds = new List<PuzzleTile>();
		seeds.Add(tile);
		for (int i = 0; i < seeds.Count && i < 16; i++)
		{
			List<PuzzleTile> h = GetRun(seeds[i], 1, 0);
			List<PuzzleTile> v = GetRun(seeds[i], 0, 1);
			if (h.Count >= 3)
			{
				maxH = Math.Max(maxH, h.Count);
				foreach (PuzzleTile t in h)
				{
					if (!group.Contains(t)) { group.Add(t); seeds.Add(t); }
				}
			}
			if (v.Count >= 3)
			{
				maxV = Math.Max(maxV, v.Count);
				foreach (PuzzleTile t in v)
				{
					if (!group.Contains(t)) { group.Add(t); seeds.Add(t); }
				}
			}
		}
		if (group.Count < 3)
		{
			return;
		}

		Def.TILE_KIND nextKind = Def.TILE_KIND.NONE;
		Def.TILE_FORM nextForm = Def.TILE_FORM.NORMAL;
		if (maxH >= 5 || maxV >= 5)
		{
			nextKind = Def.TILE_KIND.SPECIAL;
			nextForm = Def.TILE_FORM.RAINBOW;
			mMakeRainbow++;
		}
		else if (maxH >= 3 && maxV >= 3)
		{
			nextForm = Def.TILE_FORM.BOMB;
			mMakePopping++;
		}
		else if (maxH == 4 || maxV == 4)
		{
			nextForm = (dir == Def.DIR.LEFT || dir == Def.DIR.RIGHT) ? Def.TILE_FORM.WAVE_H : Def.TILE_FORM.WAVE_V;
			mMakeStripe++;
		}
		// The special is made from a plain piece, the moved one if it is plain.
		PuzzleTile maker = null;
		if (nextForm != Def.TILE_FORM.NORMAL)
		{
			maker = tile.isNormalForm ? tile : group.Find(t => t.isNormalForm);
			if (maker != null && nextKind == Def.TILE_KIND.NONE)
			{
				nextKind = maker.getKind();
			}
		}

		int score = GetCrushScore(group.Count);
		foreach (PuzzleTile t in group)
		{
			IntVector2 p = t.getTilePos();
			bool crushed;
			if (t == maker)
			{
				crushed = BeginCrush(t, 0.0f, Def.EFFECT_OVERRIDE.NORMAL, nextKind, nextForm, score, 1);
			}
			else
			{
				crushed = BeginCrush(t, 0.0f, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, score, 1);
			}
			if (crushed)
			{
				BeginAttributeCrush(p, 0.0f, false, false);
			}
			BeginArroundTileCrush(p, 0.0f);
		}
	}

	//////////////////////////////////////////////////
	// 特殊キャンディ
	//////////////////////////////////////////////////

	private void EffectCrushCell(int x, int y, float timer)
	{
		if (!IsInPlayArea(x, y))
		{
			return;
		}
		PuzzleTile c = GetCandy(x, y, false, true);
		bool crushed = true;
		if (c != null)
		{
			crushed = BeginCrush(c, timer, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, Def.TILE_EFFECT_CRUSH_SCORE, 1);
		}
		if (crushed)
		{
			BeginAttributeCrush(new IntVector2(x, y), timer, true);
		}
	}

	// Clears row y outward from x; the piece at (x, y) is crushed by its caller.
	public void SpecialWaveH(int x, int y, bool byBooster = false)
	{
		for (int xx = mPlayArea.xMin; xx < mPlayArea.xMax; xx++)
		{
			if (xx != x)
			{
				EffectCrushCell(xx, y, 0.05f * Math.Abs(xx - x));
			}
		}
	}

	public void SpecialWaveV(int x, int y, bool byBooster = false)
	{
		for (int yy = mPlayArea.yMin; yy < mPlayArea.yMax; yy++)
		{
			if (yy != y)
			{
				EffectCrushCell(x, yy, 0.05f * Math.Abs(yy - y));
			}
		}
	}

	public void SpecialCombo_WaveWave(int x, int y)
	{
		SpecialWaveH(x, y, false);
		SpecialWaveV(x, y, false);
	}

	// Size 1 (or less) clears the 3x3 square around the bomb, size 2 the 5x5.
	public void SpecialBomb(int x, int y, int size)
	{
		int r = Math.Max(1, size);
		for (int yy = y - r; yy <= y + r; yy++)
		{
			for (int xx = x - r; xx <= x + r; xx++)
			{
				if (xx != x || yy != y)
				{
					EffectCrushCell(xx, yy, 0.1f);
				}
			}
		}
	}

	// Crushes every candy of kind that is not crushing already; NONE picks the colour most present on the board.
	public void SpecialRainbow(int x, int y, Def.TILE_KIND kind)
	{
		if (kind == Def.TILE_KIND.NONE || kind == Def.TILE_KIND.SPECIAL)
		{
			int best = 0;
			foreach (Def.TILE_KIND k in useCandyList)
			{
				int n = GetColorTilesByKind(k).Length;
				if (n > best)
				{
					best = n;
					kind = k;
				}
			}
		}
		foreach (PuzzleTile c in GetColorTilesByKind(kind))
		{
			if (c.mState == PuzzleTile.TILE_STATE.CRUSHWAIT || c.mState == PuzzleTile.TILE_STATE.CRUSH || c.mState == PuzzleTile.TILE_STATE.CRUSHEND)
			{
				continue;
			}
			IntVector2 p = c.getTilePos();
			float dist = Mathf.Sqrt((p.x - x) * (p.x - x) + (p.y - y) * (p.y - y));
			if (BeginCrush(c, 0.1f * dist, Def.EFFECT_OVERRIDE.NORMAL, Def.TILE_KIND.NONE, Def.TILE_FORM.NORMAL, Def.TILE_EFFECT_CRUSH_SCORE, 1))
			{
				BeginAttributeCrush(p, 0.1f * dist, true);
			}
		}
	}

	//////////////////////////////////////////////////
	// 落下
	//////////////////////////////////////////////////

	private bool IsSwapReserved(int x, int y)
	{
		foreach (SwapPair p in mSwapList)
		{
			if (IsSwapCell(p.mTile1, p.mMoveDir1, x, y) || IsSwapCell(p.mTile2, p.mMoveDir2, x, y))
			{
				return true;
			}
		}
		return false;
	}

	private static bool IsSwapCell(PuzzleTile t, Def.DIR dir, int x, int y)
	{
		IntVector2 p = t.getTilePos();
		if (p.x == x && p.y == y)
		{
			return true;
		}
		return p.x + Def.DIR_OFS[(int)dir].x == x && p.y + Def.DIR_OFS[(int)dir].y == y;
	}

	// A board cell a candy may stay in: background with no attribute over it, or one it passes.
	private bool CanHoldCandy(int x, int y)
	{
		if (!CheckArea(x, y) || !mBackground[y, x])
		{
			return false;
		}
		PuzzleAttribute attr = GetAttribute(x, y);
		return attr == null || (attr.isThrough && !attr.isCandyCaptor);
	}

	// A free cell a tile may fall into (an exit too, for tiles that leave the board).
	private bool IsFallOpen(int x, int y, bool exitable)
	{
		if (!CheckArea(x, y))
		{
			return false;
		}
		PuzzleAttribute attr = GetAttribute(x, y);
		bool exit = exitable && attr != null && attr.getKind() == Def.TILE_KIND.EXIT;
		if (!exit && !CanHoldCandy(x, y))
		{
			return false;
		}
		return mCandy[y, x] == null && mCandyTemp[y, x] == null && !IsSwapReserved(x, y);
	}

	// A cell that tiles can come down through (board cell or spawn point).
	private bool IsFallSource(int x, int y)
	{
		if (CanHoldCandy(x, y))
		{
			return true;
		}
		PuzzleAttribute attr = GetAttribute(x, y);
		return attr != null && attr.isSpawnPoint;
	}

	// Straight down first; sideways-down only into a cell nothing can fall into from above.
	public IntVector2 SearchFallTarget(IntVector2 pos, bool exitable, out bool warp)
	{
		warp = false;
		PuzzleAttribute here = GetAttribute(pos);
		if (here != null && here.isCandyCaptor)
		{
			return IntVector2.NullVector;
		}
		if (IsFallOpen(pos.x, pos.y - 1, exitable))
		{
			return new IntVector2(pos.x, pos.y - 1);
		}
		if (CheckArea(pos.x, pos.y - 1) && mCandy[pos.y - 1, pos.x] == null && mCandyTemp[pos.y - 1, pos.x] == null && IsFallSource(pos.x, pos.y - 1))
		{
			return IntVector2.NullVector;
		}
		for (int s = -1; s <= 1; s += 2)
		{
			int tx = pos.x + s;
			int ty = pos.y - 1;
			if (IsFallOpen(tx, ty, exitable) && !IsFallSource(tx, ty + 1))
			{
				return new IntVector2(tx, ty);
			}
		}
		return IntVector2.NullVector;
	}

	// True once nothing on the board moves, falls, swaps or crushes, held for a short moment.
	public bool IsMoveFinishAll(bool includeEffects)
	{
		bool moving = mCandy == null || mSwapList.Count > 0 || mCottonSwapList.Count > 0 || mCrushList.Count > 0 || mChangeFormYellowCandyList.Count > 0;
		if (includeEffects && (mCollectEffectBusy > 0 || mAttackEffectBusy > 0))
		{
			moving = true;
		}
		for (int y = 0; !moving && y < mFieldSize.y; y++)
		{
			for (int x = 0; x < mFieldSize.x; x++)
			{
				PuzzleTile c = mCandy[y, x];
				if (mCandyTemp[y, x] != null || (c != null && !c.isMovableState()))
				{
					moving = true;
					break;
				}
			}
		}
		if (moving)
		{
			mMoveFinishCheckTimer = Def.MOVE_FINISH_CHECK_TIMER;
			return false;
		}
		// Counted down once a frame however many times it is asked.
		if (frameIsMoveFinishAllSub == 0)
		{
			mMoveFinishCheckTimer -= Time.deltaTime;
		}
		frameIsMoveFinishAllSub++;
		return mMoveFinishCheckTimer <= 0.0f;
	}

	//////////////////////////////////////////////////
	// 盤面の集計
	//////////////////////////////////////////////////

	private PuzzleTile[] CollectTiles(Predicate<PuzzleTile> match)
	{
		List<PuzzleTile> list = new List<PuzzleTile>();
		if (mCandy == null)
		{
			return list.ToArray();
		}
		for (int y = mPlayArea.yMin; y < mPlayArea.yMax; y++)
		{
			for (int x = mPlayArea.xMin; x < mPlayArea.xMax; x++)
			{
				PuzzleTile c = GetCandy(x, y, true);
				if (c != null && match(c))
				{
					list.Add(c);
				}
			}
		}
		return list.ToArray();
	}

	public PuzzleTile[] GetPaperTiles()
	{
		List<PuzzleTile> list = new List<PuzzleTile>();
		for (int y = mPlayArea.yMin; y < mPlayArea.yMax; y++)
		{
			for (int x = mPlayArea.xMin; x < mPlayArea.xMax; x++)
			{
				for (int i = 0; i < Def.ATTRIBUTE_LAYER_NUM; i++)
				{
					PuzzleAttribute a = mAttribute[i, y, x];
					if (a != null && a.isPaper)
					{
						list.Add(a);
					}
				}
			}
		}
		return list.ToArray();
	}

	public PuzzleTile[] GetColorTiles()
	{
		return CollectTiles(c => c.isColor);
	}

	public PuzzleTile[] GetColorTilesByKind(Def.TILE_KIND kind)
	{
		return CollectTiles(c => c.isColor && c.getKind() == kind);
	}

	public PuzzleTile[] GetIngredientTiles()
	{
		return CollectTiles(c => c.isIngredient);
	}

	public PuzzleTile[] GetPairTiles()
	{
		return CollectTiles(c => c.isPair);
	}

	public PuzzleTile[] GetLemonadeIngredientTiles()
	{
		return CollectTiles(c => c.isLemonadeIngredient);
	}

	//////////////////////////////////////////////////
	// 自動プレイ
	//////////////////////////////////////////////////

	protected bool UpdateAutoPlayListSub_NullOrAttribute(PuzzleTile tile, bool firstCandy)
	{
		return UpdateAppealListSub_NullOrAttribute(tile, firstCandy);
	}

	protected bool UpdateAutoPlayListSub_Movable(PuzzleTile tile)
	{
		return UpdateAppealListSub_Movable(tile) && tile.isMovable();
	}

	// True when the tile cannot take part: as the gap (slot) it must be a movable piece, as a
	// member of the line a matchable one.
	protected bool UpdateAutoPlayListSub_NoThreeeMatch(PuzzleTile tile, bool slot)
	{
		if (slot)
		{
			return UpdateAppealListSub_NullOrAttribute(tile, false);
		}
		return tile == null || !tile.isCanMuch || tile.isAttributeTile;
	}

	protected float SumAutoPlayScore()
	{
		float sum = 0;
		foreach (AutoPlayScore s in mAutoPlayScores)
		{
			sum += s.score;
		}
		return sum;
	}

	protected void ExeAutoPlayList()
	{
		if (mAutoPlayScores.Count == 0)
		{
			return;
		}
		mAutoPlayScores.Sort();
		AutoPlayScore best = mAutoPlayScores[0];
		if (best.willMoveTile != null && best.willMoveDir != Def.DIR.NONE)
		{
			BeginMove(best.willMoveTile, best.willMoveDir);
		}
	}

	//////////////////////////////////////////////////
	// 進行
	//////////////////////////////////////////////////

	// Reads the stage (mGame.mCurrentStage) into the rules and builds the board.
	public void InitStage(MapPageData.LEVEL_INFO levelInfo, bool multiplay)
	{
		IStageData stage = mGame.mCurrentStage;
		mLevelInfo = levelInfo;
		mLevelNumber = stage.StageNumber;
		mWinCondition = stage.StageType.ToWin();
		mLoseCondition = stage.StageType.ToLose();
		mMoves = stage.LimitMoves;
		mTime = stage.LimitTimeSec;
		mScore = 0;
		mCombo = 0;
		mMaxCombo = 0;
		mContinueCount = 0;
		mFirstMove = false;
		mGameFinished = false;
		mExitCount.Clear();
		mSpawnCount.Clear();
		mExitSpecialCandyCount.Clear();
		mSpawnPoints.Clear();
		mSpawnPairLPoints.Clear();
		mSpawnPairRPoints.Clear();
		mSpawnSpecialPoints.Clear();
		mTimerSpawnCountMax = 7;
		InitCountMP();

		mCandyKindNum = Mathf.Clamp(stage.CandyKindNum, 3, 7);
		useCandyList.Clear();
		for (int i = 0; i < mCandyKindNum; i++)
		{
			useCandyList.Add(Def.TILE_KIND.COLOR0 + i);
		}
		AddSpawnCount(Def.TILE_KIND.INGREDIENT0, stage.Ingredient0);
		AddSpawnCount(Def.TILE_KIND.INGREDIENT1, stage.Ingredient1);
		AddSpawnCount(Def.TILE_KIND.INGREDIENT2, stage.Ingredient2);
		AddSpawnCount(Def.TILE_KIND.INGREDIENT3, stage.Ingredient3);

		EnsureTileData();
		CreateStage(levelInfo, multiplay);
	}

	// The tile table (one entry per kind), read once from its data file.
	private void EnsureTileData()
	{
		if (mGame.mTileData.Count == 0)
		{
			mGame.LoadTileData();
		}
	}

	public void InitUseBooster(bool use0, bool use1, bool use2, DateTime dailyExpiration, bool free0, bool free1, bool free2, bool ev6Lucky)
	{
		mUseBooster0 = use0;
		mUseBooster1 = use1;
		mUseBooster2 = use2;
		mDailyPreBoosterExpirationDate = dailyExpiration;
		mFreeBooster0 = free0;
		mFreeBooster1 = free1;
		mFreeBooster2 = free2;
		mUseEv6LuckyBooster = ev6Lucky;
	}

	public void InitDoubleChanceBeforeBooster(int num0, int num1, int num2)
	{
		mDoubleChanceBoosterNum0 = num0;
		mDoubleChanceBoosterNum1 = num1;
		mDoubleChanceBoosterNum2 = num2;
		mDoubleChanceBooster0 = num0 > 0;
		mDoubleChanceBooster1 = num1 > 0;
		mDoubleChanceBooster2 = num2 > 0;
	}

	public void InitAdMoviwCanceBooster(bool use0, bool use1, bool use2)
	{
		mAdMovieChanceBooster0 = use0;
		mAdMovieChanceBooster1 = use1;
		mAdMovieChanceBooster2 = use2;
		mAdMovieChanceBoosterNum0 = use0 ? 1 : 0;
		mAdMovieChanceBoosterNum1 = use1 ? 1 : 0;
		mAdMovieChanceBoosterNum2 = use2 ? 1 : 0;
	}

	// Starts the board: INIT, then the pre-play boosters, then WAIT (see BeginPlay).
	public virtual void SetPlayStart()
	{
		mState.Change(STATE.INIT);
	}

	// After the pre-play boosters: chance boosters, the stage tutorial, then PLAY.
	public void BeginPlay()
	{
		mState.Change(STATE.BEFORE_ANYCHANCE);
	}

	// The first move of a stage costs a life and starts the clock.
	protected void PlayStartAtFirstMove(bool boardChanged)
	{
		mFirstMove = true;
		PlayStartHeartBreak();
		SetTimerEnable(true);
	}

	// The heart is kept spent through a quit before the next save, as the race keeps it (Player.PlayerPrefsDataExecute);
	// not only once the epilogue is done, as there: the stages before it spend hearts too.
	public virtual void PlayStartHeartBreak()
	{
		mGame.mPlayer.SubLifeCountAtPuzzleStart(mGame.mPlayer.LastInfiniteLife);
		if (!mGame.mPlayer.LastInfiniteLife)
		{
			PlayerPrefs.SetInt(Player.PPKEY_LIFE, 1);
			PlayerPrefs.SetString(Player.PPKEY_LIFEUSETIME, mGame.mPlayer.OldestLifeUseTime.ToString());
		}
	}

	protected virtual void SwapComplete()
	{
		PlayMoves++;
		if (mLoseCondition == Def.STAGE_LOSE_CONDITION.MOVES)
		{
			mMoves--;
			if (mMoves < 0)
			{
				mMoves = 0;
			}
			if (mMoves < 5 && mHurryCallback != null)
			{
				mHurryCallback();
			}
		}
	}

	// Waits for the state to answer the continue offer (see Continue).
	protected virtual void StateContinueWait()
	{
		UpdateAll();
	}

	// The continue offer was taken (GameStatePuzzle.OnLoseDialogClosed): the lost stage goes on with
	// the step's moves or time, twice them for a special continue, and the step's bonus, a booster
	// for the player or special candies on the board.
	public void Continue(Def.ContinueStepData step, bool special)
	{
		int rate = special ? 2 : 1;
		if (mLoseCondition == Def.STAGE_LOSE_CONDITION.TIME)
		{
			mTime += step.addTime * rate;
			SetTimerEnable(true);
		}
		else
		{
			mMoves += step.addMove * rate;
		}
		mTimerTimeOver = false;
		mContinueCount++;
		mContinueBonusTiles.Clear();
		switch (step.item)
		{
		case Def.CONTINUE_ADDITIONALITEM.SELECT_ONE:
		case Def.CONTINUE_ADDITIONALITEM.RANDOM_THREE:
		case Def.CONTINUE_ADDITIONALITEM.SELECT_LINE:
			// the booster of the same name
			mGame.mPlayer.AddBoosterNum((Def.BOOSTER_KIND)Enum.Parse(typeof(Def.BOOSTER_KIND), step.item.ToString()), step.num);
			break;
		case Def.CONTINUE_ADDITIONALITEM.WAVE:
			AddContinueBonus(step.num, Def.TILE_FORM.WAVE_H);
			break;
		case Def.CONTINUE_ADDITIONALITEM.BOMB:
			AddContinueBonus(step.num, Def.TILE_FORM.BOMB);
			break;
		case Def.CONTINUE_ADDITIONALITEM.RAINBOW:
			AddContinueBonus(step.num, Def.TILE_FORM.RAINBOW);
			break;
		case Def.CONTINUE_ADDITIONALITEM.WAVE_BOMB:
			AddContinueBonus(step.num, Def.TILE_FORM.WAVE_V);
			AddContinueBonus(step.num, Def.TILE_FORM.BOMB);
			break;
		}
		mGameFinished = false;
		SetInputEnable(true);
		mState.Change(STATE.BEFOREPLAY);
	}

	// Turns candies on the board into specials, as the pre-play boosters do.
	private void AddContinueBonus(int num, Def.TILE_FORM form)
	{
		foreach (PuzzleTile cd in GetRandomTiles(num))
		{
			RemoveCandy(cd, true);
			cd.changeForm(form == Def.TILE_FORM.RAINBOW ? Def.TILE_KIND.SPECIAL : Def.TILE_KIND.NONE, form);
			mContinueBonusTiles.Add(cd);
		}
	}

	private static bool IsEndState(STATE s)
	{
		return s == STATE.WIN || s == STATE.WIN_TEXTLOADWAIT || s == STATE.LOSE || s == STATE.CONTINUEWAIT || s == STATE.WINEFFECTWAIT
			|| s == STATE.CRUSHSPECIALCANDY || s == STATE.CLEARBONUS || s == STATE.CLEARBONUSEND || s == STATE.FINISH;
	}

	public bool IsGameFinished()
	{
		return mGameFinished || IsEndState(mState.GetStatus());
	}

	// Between the start of play and its end, whatever the board is doing.
	public bool IsPlaying()
	{
		STATE s = mState.GetStatus();
		return !IsGameFinished() && (s == STATE.PLAY || s == STATE.CHAIN || s == STATE.EFFECT || s == STATE.GIMMICKCHAINFFECT
			|| s == STATE.BEFOREPLAY || s == STATE.BEFOREPLAYWAIT || s == STATE.SHUFFLE);
	}

	// The player may swap now.
	public bool IsMovable()
	{
		return mState.GetStatus() == STATE.PLAY && mInputEnable && !IsGameFinished();
	}

	public bool IsItemUsable()
	{
		return IsMovable() && !GetPause() && IsMoveFinishAll(false);
	}

	public bool IsAddMove()
	{
		return mLoseCondition == Def.STAGE_LOSE_CONDITION.MOVES && !mGameFinished;
	}

	public void SetPause(bool pause)
	{
		if (pause)
		{
			if (mState.GetStatus() != STATE.PAUSE)
			{
				mPauseState = mState.GetStatus();
				mState.Change(STATE.PAUSE);
			}
		}
		else if (mState.GetStatus() == STATE.PAUSE)
		{
			mState.Change(mPauseState);
		}
	}

	public bool GetPause()
	{
		return mState.GetStatus() == STATE.PAUSE;
	}

	//////////////////////////////////////////////////
	// ブースター
	//////////////////////////////////////////////////

	public int GetUseBoosterCount(Def.BOOSTER_KIND kind)
	{
		int n;
		mUseBoosterCount.TryGetValue(kind, out n);
		return n;
	}

	private void CountUseBooster(Def.BOOSTER_KIND kind)
	{
		mUseBoosterCount[kind] = GetUseBoosterCount(kind) + 1;
		if (mUseBoosterFinishedCallback != null)
		{
			mUseBoosterFinishedCallback(kind, 1, Def.USE_BOOSTER_USE_TYPE.NORMAL);
		}
	}

	private void StartBoosterEffect()
	{
		mAnimationEffect = Util.CreateOneShotAnime("BoosterEffect", Res.ANIMATION_INDEX.TEXT_BOOSTER, mPuzzleAnchorTop, new Vector3(0.0f, -720.0f, -5.0f), Vector3.one, 0.0f, 0.0f, false)._sprite;
		if (mBoosterEffectCallback != null)
		{
			mBoosterEffectCallback();
		}
		SetInputEnable(false);
		mState.Change(STATE.BOOSTERWAIT);
	}

	// Pieces to pick (one, a line, a colour, two to swap) wait in SELECT; the others act at once.
	public void UseBooster(Def.BOOSTER_KIND kind)
	{
		mUsedBooster = kind;
		mTargetCandy = null;
		mTargetCandy2 = null;
		switch (kind)
		{
		case Def.BOOSTER_KIND.SELECT_ONE:
		case Def.BOOSTER_KIND.SELECT_LINE:
		case Def.BOOSTER_KIND.FORCE_SWAP:
		case Def.BOOSTER_KIND.COLOR_CRUSH:
			mSelectingBooster = true;
			mMessageDialog = Util.CreateGameObject("BoosterMessage", mRoot).AddComponent<BoosterMessageDialog>();
			mMessageDialog.Init(Localization.Get("Booster" + (int)kind + "Select"), new Vector2(0.0f, 0.0f), this);
			mState.Change(STATE.SELECT);
			break;
		default:
			CountUseBooster(kind);
			StartBoosterEffect();
			break;
		}
	}

	public void UseBoosterSelectCandyFinished(PuzzleTile candy)
	{
		if (mUsedBooster == Def.BOOSTER_KIND.FORCE_SWAP)
		{
			mTargetCandy = candy;
		}
		else
		{
			mTargetCandy = candy;
			mTargetCandy2 = null;
		}
		mSelectingBooster = false;
		if (mMessageDialog != null)
		{
			Destroy(mMessageDialog.gameObject);
			mMessageDialog = null;
		}
		CountUseBooster(mUsedBooster);
		StartBoosterEffect();
	}

	// The extra-moves booster: 5 moves, or 15 seconds on a timed stage. Returns what it added.
	public float UseBooster6()
	{
		float amount;
		if (mLoseCondition == Def.STAGE_LOSE_CONDITION.TIME)
		{
			amount = Def.CONTINUE_EXTEND_TIME;
			mTime += amount;
		}
		else
		{
			amount = Def.CONTINUE_EXTEND_MOVE;
			mMoves += (int)amount;
			PlayAddMoves += (int)amount;
		}
		return amount;
	}
}
