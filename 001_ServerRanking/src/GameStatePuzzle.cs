using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The single-player puzzle state: loads the stage the map chose, builds PuzzleManager and the
// HUD, runs play and, on a win or a loss, opens the result dialog and returns to the map.
public class GameStatePuzzle : GameState
{
	public enum STATE
	{
		LOAD_WAIT,
		START,
		PLAY,
		WIN_WAIT,
		WIN_DIALOG,
		LOSE_DIALOG,
		STAGE_ERROR,
		END,
		UNLOAD_WAIT,
		WAIT,
	}

	// Set by the map before it switches here.
	public static int STAGE_DISPLAY_NUMBER { get; set; }
	public static int STAGE_LIMIT_TIMES_OR_MOVES { get; set; }
	public static bool STAGE_DATA_REQUIRE { get; set; }

	public StatusManager<STATE> mState = new StatusManager<STATE>(STATE.LOAD_WAIT);
	public PuzzleManager mPuzzleManager;
	public HudManager mHudManager;
	public bool mIsWin;
	public bool mIsLose;
	public bool mWinEffectEnable = true;
	public WinDialog.SELECT_ITEM mWinSelect = WinDialog.SELECT_ITEM.MAP;

	private GameStateMain mGameState;
	private GameStateMain.GAME_STATE mNextState = GameStateMain.GAME_STATE.MAP;
	private WinDialog mWinDialog;
	private LoseDialog mLoseDialog;

	public override IEnumerator LoadGameState()
	{
		GameObject main = GameObject.Find("GameStateMain");
		if (main != null)
		{
			mGameState = main.GetComponent<GameStateMain>();
		}
		// The map loads the stage first; a replay or a direct start loads it here.
		if (STAGE_DATA_REQUIRE || mGame.mCurrentStage == null)
		{
			mGame.mCurrentStage = StageData.Load(mGame.mPlayer.CurrentLevel);
			STAGE_DATA_REQUIRE = false;
			// The map's overrides, as it applies them after its own load.
			if (mGame.mCurrentStage != null && STAGE_DISPLAY_NUMBER > 0)
			{
				mGame.mCurrentStage.DisplayStageNumber = STAGE_DISPLAY_NUMBER;
			}
			if (mGame.mCurrentStage != null && STAGE_LIMIT_TIMES_OR_MOVES > 0)
			{
				if (Def.ToLose(mGame.mCurrentStage.StageType) == Def.STAGE_LOSE_CONDITION.TIME)
				{
					mGame.mCurrentStage.OverwriteLimitTimeSec = STAGE_LIMIT_TIMES_OR_MOVES;
				}
				else
				{
					mGame.mCurrentStage.OverwriteLimitMoves = STAGE_LIMIT_TIMES_OR_MOVES;
				}
			}
		}
		if (mGame.mCurrentStage != null)
		{
			// the screen's anchors that the board and the HUD hang from, as the multiplayer puzzle makes them
			Camera cam = GameObject.Find("Camera").GetComponent<Camera>();
			UIAnchor.Side[] sides = { UIAnchor.Side.Top, UIAnchor.Side.TopLeft, UIAnchor.Side.Bottom, UIAnchor.Side.BottomLeft, UIAnchor.Side.BottomRight };
			string[] names = { "PuzzleAnchorTop", "PuzzleAnchorTopLeft", "PuzzleAnchorBottom", "PuzzleAnchorBottomLeft", "PuzzleAnchorBottomRight" };
			for (int i = 0; i < names.Length; i++)
			{
				if (GameObject.Find(names[i]) == null)
				{
					Util.CreateAnchor(names[i], mRoot, sides[i], cam).runOnlyOnce = true;
				}
			}
			// WinDialog looks the manager up by this name.
			mPuzzleManager = Util.CreateGameObject("PuzzleManager", gameObject).AddComponent<PuzzleManager>();
			mPuzzleManager.InitUseBooster(mGame.mUseBooster0, mGame.mUseBooster1, mGame.mUseBooster2,
				mGame.mDailyPreBoosterExpirationDate, mGame.mFreeBooster0, mGame.mFreeBooster1, mGame.mFreeBooster2, false);
			mPuzzleManager.InitStage(mGame.mCurrentStageInfo, false);

			mHudManager = Util.CreateGameObject("HudManager", gameObject).AddComponent<HudManager>();
			mHudManager.Init(mPuzzleManager, this);

			mPuzzleManager.SetWinCallback(OnWin);
			mPuzzleManager.SetClearBonusFinishedCallback(OnClearBonusFinished);
			mPuzzleManager.SetLoseCallback(OnLose);
			mPuzzleManager.SetForceLoseCallback(OnForceLose);
			mPuzzleManager.SetBeforeBoosterFinishedCallback(OnBeforeBoosterFinished);
			mPuzzleManager.SetBooster6EffectEndCallback(OnBooster6EffectEnd);
			mPuzzleManager.SetTutorialArrowCallback(OnTutorialArrow);
		}
		yield return 0;
		LoadGameStateFinished();
	}

	public override IEnumerator UnloadGameState()
	{
		// A tutorial left unfinished in the stage is not carried to the map.
		if (mGame.mTutorial != null)
		{
			mGame.mTutorial.mCurrentTutorial = Def.TUTORIAL_INDEX.NONE;
		}
		if (mPuzzleManager != null)
		{
			Destroy(mPuzzleManager.gameObject);
			mPuzzleManager = null;
		}
		yield return 0;
		UnloadGameStateFinished();
	}

	public override void Update()
	{
		switch (mState.GetStatus())
		{
		case STATE.LOAD_WAIT:
			if (isLoadFinished() && (mGameState == null || mGameState.IsFadeFinished))
			{
				mState.Change(mGame.mCurrentStage == null ? STATE.STAGE_ERROR : STATE.START);
			}
			break;
		case STATE.START:
			mPuzzleManager.SetPlayStart();
			mState.Change(STATE.PLAY);
			break;
		case STATE.STAGE_ERROR:
			mState.Change(STATE.END);
			break;
		case STATE.END:
			mGame.Sound.StopMusic();
			if (mGameState != null)
			{
				mGameState.SetNextGameState(mNextState);
			}
			mState.Change(STATE.UNLOAD_WAIT);
			break;
		case STATE.UNLOAD_WAIT:
			if (isUnloadFinished())
			{
				mState.Change(STATE.WAIT);
			}
			break;
		}
		mState.Update();
	}

	// A tutorial step points at a HUD element.
	public void OnTutorialArrow(Def.TUTORIAL_INDEX index, bool vFlip = false)
	{
		GameObject target = mHudManager.GetTutorialArrowTarget(index);
		mGame.mTutorial.SetTutorialArrow(target.transform.parent.gameObject, target, vFlip);
	}

	public void OnBeforeBoosterFinished()
	{
		mPuzzleManager.BeginPlay();
	}

	public void OnBooster6EffectEnd()
	{
		mPuzzleManager.UseBooster6();
	}

	// The clear text is up: the stage counts as cleared.
	public void OnWin()
	{
		mIsWin = true;
		RecordClear();
		mState.Change(STATE.WIN_WAIT);
	}

	private void RecordClear()
	{
		int stage = mGame.mCurrentStage.StageNumber;
		int stars = mPuzzleManager.CheckGotStars(0);
		PlayerStageData psd;
		if (mGame.mPlayer.GetStageData(stage, out psd))
		{
			psd.HightScore = Math.Max(psd.HightScore, mPuzzleManager.mScore);
			psd.GotStars = Math.Max(psd.GotStars, stars);
		}
		else
		{
			psd = new PlayerStageData();
			psd.StageNo = stage;
			psd.HightScore = mPuzzleManager.mScore;
			psd.GotStars = stars;
			mGame.mPlayer.AddStageData(psd);
		}
	}

	public void OnClearBonusFinished()
	{
		SendClearData();
		mWinDialog = Util.CreateGameObject("WinDialog", mRoot).AddComponent<WinDialog>();
		mWinDialog.Init(false, false, false, null, SeasonEvent3Dialog.RouletteResultType.None, false);
		mWinDialog.SetClosedCallback(OnWinDialogClosed);
		mState.Change(STATE.WIN_DIALOG);
	}

	public void OnWinDialogClosed(WinDialog.SELECT_ITEM item)
	{
		mWinSelect = item;
		mWinDialog = null;
		// A replay or the next stage reloads the stage data in the new puzzle state.
		if (item == WinDialog.SELECT_ITEM.REPLAY || item == WinDialog.SELECT_ITEM.NEXT)
		{
			if (item == WinDialog.SELECT_ITEM.NEXT)
			{
				mGame.mPlayer.CurrentLevel = mGame.mCurrentStage.StageNumber + 1;
			}
			mGame.mReplay = item == WinDialog.SELECT_ITEM.REPLAY;
			STAGE_DATA_REQUIRE = true;
			mNextState = GameStateMain.GAME_STATE.PUZZLE;
		}
		// A friend passed on this stage's ranking (taken when the level info opened) is shown before leaving.
		StageRankingData passed;
		int newRank, oldRank;
		if (mGame.FriendRanking.CheckRankUpStageScore(mGame.mCurrentStage.StageNumber, mPuzzleManager.mScore, out passed, out newRank, out oldRank))
		{
			RankUpDialog rankUp = Util.CreateGameObject("RankUpDialog", mRoot).AddComponent<RankUpDialog>();
			rankUp.Init(newRank, oldRank, mGame.mCurrentStage.DisplayStageNumber, mPuzzleManager.mScore, passed);
			rankUp.SetClosedCallback(() => mState.Change(STATE.END));
			rankUp.SetBaseDepth(75);
			mState.Change(STATE.WAIT);
			return;
		}
		mState.Change(STATE.END);
	}

	// Signed in, the clear is sent for the stage's friend ranking, as the multiplayer puzzle sends it.
	private void SendClearData()
	{
		if (!GameMain.IsSNSLogined(SocialManager.Instance[SNS.Facebook]))
		{
			return;
		}
		_StageWonInfo info = new _StageWonInfo();
		info.ClearScore = mPuzzleManager.mScore;
		info.ClearTime = (int)mPuzzleManager.PlayTime;
		using (JALTAROMemoryBinaryWriter writer = new JALTAROMemoryBinaryWriter(Constants.METADATA_FILE))
		{
			mGame.mPlayerMetaData.Serialize(writer, 1560);
			info.Metadata = writer.Bytes;
		}
		mGame.Server_SetStageClearData(mGame.mCurrentStage.StageNumber, mGame.mPlayer.HiveId, mGame.mPlayer.UUID, mGame.mOptions.FbName, info);
	}

	private class _StageWonInfo : IStageInfo
	{
		public int ClearScore { get; set; }
		public int ClearTime { get; set; }
		public byte[] Metadata { get; set; }
		public byte[] GetMetaData() { return Metadata; }
	}

	public void OnLose(int type)
	{
		mIsLose = true;
		Def.STAGE_LOSE_REASON reason = (Def.STAGE_LOSE_REASON)Math.Max(0, type);
		mLoseDialog = Util.CreateGameObject("LoseDialog", mRoot).AddComponent<LoseDialog>();
		mLoseDialog.Init(mPuzzleManager.mContinueCount, reason, 0, 0, false, 0, null);
		mLoseDialog.SetClosedCallback(OnLoseDialogClosed);
		mState.Change(STATE.LOSE_DIALOG);
	}

	public void OnForceLose()
	{
		mIsLose = true;
		mState.Change(STATE.END);
	}

	// No continue is sold offline: both answers give up.
	public void OnLoseDialogClosed(LoseDialog.SELECT_ITEM item, bool isSpecial)
	{
		mLoseDialog = null;
		mState.Change(STATE.END);
	}

	public bool IsEv6LuckyBoost()
	{
		return false;
	}

	public void EnableWinEffect(bool enable)
	{
		mWinEffectEnable = enable;
	}

	public void CramMissionMansionRequestWon(List<bool> buyLuckyOffers, bool isTutorial)
	{
	}
}
