// Tracks the tutorial in progress, the move it wants (tile and direction) and its markers.
// Completion is kept in the player's save (Player.TutorialComplete).
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager
{
	public PuzzleTile mWantMoveTile { get; set; }
	public Def.DIR mWantMoveDir { get; set; }
	public PuzzleTile mWantMoveTileR { get; set; }
	public Def.DIR mWantMoveDirR { get; set; }
	public Def.TUTORIAL_INDEX mCurrentTutorial { get; set; }
	public List<PuzzleTile> mHighlightList { get; set; }

	// The index shown again from the help list even though it is already complete.
	private Def.TUTORIAL_INDEX mReviewTutorial = Def.TUTORIAL_INDEX.NONE;
	private bool mCockpitOff;
	private GameObject mFinger;
	private GameObject mFinger2;
	private GameObject mArrow;
	private GameObject mArrow2;

	// Completion when no player save is loaded yet.
	private HashSet<Def.TUTORIAL_INDEX> mCompleted = new HashSet<Def.TUTORIAL_INDEX>();

	private GameMain mGame;

	// GameMain creates it with itself; without a game, completion is kept here only.
	public TutorialManager(GameMain game = null)
	{
		mGame = game;
		mCurrentTutorial = Def.TUTORIAL_INDEX.NONE;
		mWantMoveDir = Def.DIR.NONE;
		mWantMoveDirR = Def.DIR.NONE;
		mHighlightList = new List<PuzzleTile>();
	}

	private Player GetPlayer()
	{
		return mGame != null ? mGame.mPlayer : null;
	}

	public bool IsCompleted(Def.TUTORIAL_INDEX index)
	{
		Player p = GetPlayer();
		if (p != null && p.IsTutorialCompleted(index))
		{
			return true;
		}
		return mCompleted.Contains(index);
	}

	// A tutorial may start once: not yet completed and no other one running.
	public bool IsTutorialStart(Def.TUTORIAL_INDEX index)
	{
		return IsTutorialStart(index, false);
	}

	// ignorePlaying lets a chained step start while the previous one is still marked current.
	public bool IsTutorialStart(Def.TUTORIAL_INDEX index, bool ignorePlaying)
	{
		if (index == Def.TUTORIAL_INDEX.NONE)
		{
			return false;
		}
		if (index == mReviewTutorial)
		{
			return true;
		}
		if (IsCompleted(index))
		{
			return false;
		}
		return ignorePlaying || !IsTutorialPlaying();
	}

	public void TutorialStart(Def.TUTORIAL_INDEX index)
	{
		TutorialStart(index, false);
	}

	public void TutorialStart(Def.TUTORIAL_INDEX index, bool cockpitOff)
	{
		mCurrentTutorial = index;
		mCockpitOff = cockpitOff;
	}

	public void TutorialComplete(Def.TUTORIAL_INDEX index)
	{
		if (index == Def.TUTORIAL_INDEX.NONE)
		{
			return;
		}
		mCompleted.Add(index);
		Player p = GetPlayer();
		if (p != null)
		{
			p.TutorialComplete(index);
		}
		if (mReviewTutorial == index)
		{
			mReviewTutorial = Def.TUTORIAL_INDEX.NONE;
		}
		// The last stage tutorial (level 6) ends the beginner's stages: the epilogue, after which
		// the map's mail opens (Cockpit).
		if (index == Def.TUTORIAL_INDEX.LEVEL6_3)
		{
			TutorialComplete(Def.TUTORIAL_INDEX.EPILOGUE);
		}
		if (mCurrentTutorial == index)
		{
			mCurrentTutorial = Def.TUTORIAL_INDEX.NONE;
			mWantMoveTile = null;
			mWantMoveTileR = null;
			mCockpitOff = false;
		}
	}

	// Completes the rest of the chain after index and returns its last step.
	public Def.TUTORIAL_INDEX TutorialSkip(Def.TUTORIAL_INDEX index)
	{
		Def.TUTORIAL_INDEX last = index;
		int guard = 0;
		while ((int)last >= 0 && (int)last < Def.TUTORIAL_START_DATA.Length && guard++ < 64)
		{
			Def.TUTORIAL_INDEX next = Def.TUTORIAL_START_DATA[(int)last].nextIndex;
			if (next == Def.TUTORIAL_INDEX.NONE)
			{
				break;
			}
			TutorialComplete(next);
			last = next;
		}
		mCurrentTutorial = Def.TUTORIAL_INDEX.NONE;
		return last;
	}

	public bool IsTutorialPlaying()
	{
		return mCurrentTutorial != Def.TUTORIAL_INDEX.NONE;
	}

	// The beginner tutorials end with the first map's clear.
	public bool IsTutorialFinished()
	{
		return IsCompleted(Def.TUTORIAL_INDEX.MAP1CLEAR_1);
	}

	public bool IsCockPitOff()
	{
		return mCockpitOff && IsTutorialPlaying();
	}

	public void SetReviewTutorial(Def.TUTORIAL_INDEX index)
	{
		mReviewTutorial = index;
	}

	// Markers: a named object under the parent, placed on the target. Nothing is drawn.
	private GameObject MakeMarker(ref GameObject slot, string name, GameObject parent, GameObject target, Vector3 ofs)
	{
		DeleteMarker(ref slot);
		slot = Util.CreateGameObject(name, parent);
		if (target != null)
		{
			slot.transform.position = target.transform.position;
			slot.transform.localPosition += ofs;
		}
		return slot;
	}

	private void DeleteMarker(ref GameObject slot)
	{
		if (slot != null)
		{
			GameObject.Destroy(slot);
			slot = null;
		}
	}

	public void SetTutorialFinger(GameObject parent, GameObject target, Def.DIR dir, bool flip = false)
	{
		MakeMarker(ref mFinger, "TutorialFinger", parent, target, Vector3.zero);
	}

	public void SetTutorialFinger(GameObject parent, GameObject target, int depth, Vector3 ofs)
	{
		MakeMarker(ref mFinger, "TutorialFinger", parent, target, ofs);
	}

	public void SetTutorialFinger2(GameObject parent, GameObject target, Def.DIR dir)
	{
		MakeMarker(ref mFinger2, "TutorialFinger2", parent, target, Vector3.zero);
	}

	public void SetTutorialArrow(GameObject parent, GameObject target, bool vFlip = false)
	{
		MakeMarker(ref mArrow, "TutorialArrow", parent, target, Vector3.zero);
	}

	public void SetTutorialArrow2(GameObject parent, GameObject target, Vector3 ofs, bool vFlip = false)
	{
		MakeMarker(ref mArrow2, "TutorialArrow2", parent, target, ofs);
	}

	public void SetTutorialArrow2Rot(GameObject parent, GameObject target, Vector3 ofs, bool vFlip, Vector3 rot, Def.DIR dir)
	{
		MakeMarker(ref mArrow2, "TutorialArrow2", parent, target, ofs);
	}

	public void SetTutorialArrowSecondRot(GameObject parent, GameObject target, Vector3 ofs, bool vFlip, Vector3 rot, Def.DIR dir)
	{
		MakeMarker(ref mArrow2, "TutorialArrow2", parent, target, ofs);
	}

	public void SetTutorialArrow3(GameObject parent, GameObject target, int depth, Vector3 ofs, bool vFlip)
	{
		MakeMarker(ref mArrow, "TutorialArrow", parent, target, ofs);
	}

	public void DeleteTutorialFinger()
	{
		DeleteMarker(ref mFinger);
	}

	public void DeleteTutorialFinger2()
	{
		DeleteMarker(ref mFinger2);
	}

	public void DeleteTutorialArrow()
	{
		DeleteMarker(ref mArrow);
	}

	public void DeleteTutorialAllow2()
	{
		DeleteMarker(ref mArrow2);
	}
}
