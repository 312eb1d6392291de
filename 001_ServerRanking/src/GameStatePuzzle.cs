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
	private FinishDialog mFinishDialog;
	private LevelStartDialog mLevelStartDialog;
	private QuickOption mQuickOption;
	private PuzzuleAdMovie mPuzzuleAdMovie = new PuzzuleAdMovie();
	// The played mansion room's missions (and their unlock states) as they stood before this play, and the play's mission watcher.
	private List<Event6SaveData.MissionSaveData> mEv6BeforeMissions;
	private List<Event6SaveData.UnlockStatus> mEv6BeforeUnlocks = new List<Event6SaveData.UnlockStatus>();
	private MissionMansionPuzzleChecker mEv6Checker;
	// A dungeon win's cookies, which its cookie gain dialogs show.
	private ChocoChipCookieGainData mCookieGainData;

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
				mGame.mDailyPreBoosterExpirationDate, mGame.mFreeBooster0, mGame.mFreeBooster1, mGame.mFreeBooster2, IsEv6LuckyBoost());
			mPuzzleManager.InitStage(mGame.mCurrentStageInfo, false);

			mGame.mPlayerMetaData.Init(mGame.mCurrentStage.StageNumber, mGame.mPlayer);
			if (mGame.mMissionMansionEventMode && mGame.mPlayer.Event6SaveData != null)
			{
				Event6SaveData ev6 = mGame.mPlayer.Event6SaveData;
				mEv6BeforeMissions = ev6.CloneRoomMissionSaveDatas(ev6.LastPlayRoomID);
				for (int i = 0; i < mEv6BeforeMissions.Count; i++)
				{
					mEv6BeforeUnlocks.Add(ev6.GetMissionUnlockStatus(ev6.LastPlayRoomID, i));
				}
				ev6.SetBeforeClearAllStageNum(mGame.mEventInfo.GetSeasonEvent6DialogInfo());
			}
			mPuzzuleAdMovie.SetLastGameInheritingInfo();
			yield return StartCoroutine(mGame.PreloadCompanionAnimation(mGame.mCompanionIndex));

			mHudManager = Util.CreateGameObject("HudManager", mRoot).AddComponent<HudManager>();
			mHudManager.Init(mPuzzleManager, this);
			// The pause button at the bottom right: its menu's exit opens the pause dialog.
			mQuickOption = Util.CreateGameObject("QuickOption", GameObject.Find("PuzzleAnchorBottomRight")).AddComponent<QuickOption>();
			mQuickOption.SetCallback(OnPauseOpen, OnPauseClose, OnPauseExit, mGame.Sound.ToggleBGM, mGame.Sound.ToggleSE);
			if (mEv6BeforeMissions != null)
			{
				mEv6Checker = Util.CreateGameObject("MissionMansionPuzzleChecker", mRoot).AddComponent<MissionMansionPuzzleChecker>();
				mEv6Checker.Init(mRoot, this, mHudManager, mGame.mPlayer.Event6SaveData, mGame.mPlayer.Event6SaveData.CloneRoomMissionSaveDatas(mGame.mPlayer.Event6SaveData.LastPlayRoomID));
				mPuzzleManager.SetOepnMissionFunc(OpenEv6MissionList);
			}

			mPuzzleManager.SetWinCallback(OnWin);
			mPuzzleManager.SetClearBonusFinishedCallback(OnClearBonusFinished);
			mPuzzleManager.SetLoseCallback(OnLose);
			mPuzzleManager.SetForceLoseCallback(OnForceLose);
			mPuzzleManager.SetBeforeBoosterFinishedCallback(OnBeforeBoosterFinished);
			mPuzzleManager.SetBooster6EffectEndCallback(OnBooster6EffectEnd);
			mPuzzleManager.SetTutorialArrowCallback(OnTutorialArrow);
			mPuzzleManager.SetTutorialArrowByPlaceCallback(OnTutorialArrowByPlace);
			mPuzzleManager.SetCollectIngredientCallback(OnCollectIngredient);
			mPuzzleManager.SetUseBoosterFinishedCallback(OnUseBoosterFinished);
			mPuzzleManager.SetChocoChipCookieCrushCallback(OnChocoChipCookieCrush);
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
		Destroy(mRoot);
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
			// The stage's goal first, as the race shows its own start dialog; play starts once it closes.
			mLevelStartDialog = Util.CreateGameObject("LevelStartDialog", mRoot).AddComponent<LevelStartDialog>();
			mLevelStartDialog.Init(LevelStartDialog.MODE.LEVEL_START);
			mLevelStartDialog.SetClosedCallback(item => {
				mLevelStartDialog = null;
				mPuzzleManager.SetPlayStart();
				mState.Change(STATE.PLAY);
			});
			mState.Change(STATE.WAIT);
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

	// The pause button opens its menu and stops play, only while the board waits for a move.
	private bool OnPauseOpen()
	{
		if (mState.GetStatus() != STATE.PLAY || !mPuzzleManager.IsItemUsable())
		{
			return false;
		}
		mPuzzleManager.SetPause(true);
		return true;
	}

	private bool OnPauseClose()
	{
		if (mLevelStartDialog != null)
		{
			return false;
		}
		mPuzzleManager.SetPause(false);
		return true;
	}

	// The menu's exit: the pause dialog (retry, give up, rules, sound); before the first move no heart is spent.
	// Its give-up warns of what a loss costs: the mountain's and the planet tour's run, the treasure's roulette bonus.
	private void OnPauseExit(bool force)
	{
		if (mLevelStartDialog != null)
		{
			return;
		}
		mLevelStartDialog = Util.CreateGameObject("PauseDialog", mRoot).AddComponent<LevelStartDialog>();
		mLevelStartDialog.Init(mPuzzleManager.mFirstMove ? LevelStartDialog.MODE.MOVE_PAUSE : LevelStartDialog.MODE.NOMOVE_PAUSE, 0f,
			mGame.mTrialMountainMode || mGame.mPlanetTourEventMode, mGame.mTresureEventMode && mGame.mPlayer.Event3SaveData.IsValidRouletteBonus());
		mLevelStartDialog.SetClosedCallback(OnPauseDialogClosed);
	}

	// Giving up loses the stage as running out of moves does (the heart stays spent), or only leaves
	// before the first move; a retry loses it and plays it again with another heart; return plays on.
	public void OnPauseDialogClosed(LevelStartDialog.SELECT_ITEM item)
	{
		mLevelStartDialog = null;
		if (item == LevelStartDialog.SELECT_ITEM.GIVEUP && mPuzzleManager.mFirstMove)
		{
			OnForceLose();
		}
		else if (item == LevelStartDialog.SELECT_ITEM.GIVEUP)
		{
			mState.Change(STATE.END);
		}
		else if (item == LevelStartDialog.SELECT_ITEM.RETRY)
		{
			mIsLose = true;
			RecordLose();
			if (mGame.mPlayer.PushPlayStageButton())
			{
				mGame.mReplay = true;
				STAGE_DATA_REQUIRE = true;
				mNextState = GameStateMain.GAME_STATE.PUZZLE;
			}
			mState.Change(STATE.END);
		}
		else
		{
			mQuickOption.OnPausePushed();
		}
	}

	// A tutorial step points at a HUD element.
	public void OnTutorialArrow(Def.TUTORIAL_INDEX index, bool vFlip = false)
	{
		GameObject target = mHudManager.GetTutorialArrowTarget(index);
		mGame.mTutorial.SetTutorialArrow(target.transform.parent.gameObject, target, vFlip);
	}

	// A collected item (an ingredient, a present, the rally's key) counts as exited, as the multiplayer puzzle counts it.
	public void OnCollectIngredient(PuzzleTile candy)
	{
		mPuzzleManager.AddExitCount(candy.getKind(), 1);
		mGame.PuzzleRecord_CollectPieces_Inc((int)candy.getKind());
	}

	// A crushed cookie (the dungeon's) counts for the play by its kind, and flies from its tile to the HUD's
	// cookie count (busy while it flies), which then shows the cookies crushed, as the race's jewels fly.
	public void OnChocoChipCookieCrush(PuzzleTile cookie)
	{
		mPuzzleManager.AddChocoChipCookieNum(cookie.getKind());
		ChocoChipCookieHudParts parts = mHudManager.GetChocoChipCookieHudParts();
		CollectChocoChipCookie cp = Util.CreateGameObject("CollectChocoChipCookie", mRoot).AddComponent<CollectChocoChipCookie>();
		float scale = Def.LONG_SIDE_SCREEN_SIZE / 2f;
		cp.Init(cookie.transform.position * scale, parts.GetWorldBasePos() * scale, cookie.getKind(), cookie.getForm(), false);
		cp.mPuzzleManager = mPuzzleManager;
		mPuzzleManager.SetChocoChipCookieBusy(true);
		cp.SetFinishedCallback(() => {
			mPuzzleManager.SetChocoChipCookieBusy(false);
			parts.SetState(mPuzzleManager.mChocoChipCookieNum, true);
		});
	}

	// A tutorial step points at a place on the HUD (the mansion's mission button, the board...).
	public void OnTutorialArrowByPlace(Def.TUTORIAL_ALLOW_PLACE place, bool vFlip = false)
	{
		GameObject target = place == Def.TUTORIAL_ALLOW_PLACE.MISSIONMANSION_MISSION ? mHudManager.GetMissionButton() : mHudManager.GetTutorialArrowTarget(Def.TUTORIAL_INDEX.NONE);
		mGame.mTutorial.SetTutorialArrow(target.transform.parent.gameObject, target, vFlip);
	}

	// The mansion's room missions during play, as its in-puzzle tutorial opens them.
	private void OpenEv6MissionList()
	{
		Event6SaveData ev6 = mGame.mPlayer.Event6SaveData;
		Dialog_MissionMansionMissionListPuzzle.Create(mRoot.transform, 70, mGame.mEventInfo.GetSeasonEvent6DialogInfo(), ev6, ev6.LastPlayRoomID, this, mEv6Checker, () => { }).PlayTutorial(true);
	}

	// The HUD's booster tutorials, each waiting for its booster's button.
	private static readonly Dictionary<Def.BOOSTER_KIND, Def.TUTORIAL_INDEX> BOOSTER_TUTORIALS = new Dictionary<Def.BOOSTER_KIND, Def.TUTORIAL_INDEX> {
		{ Def.BOOSTER_KIND.SELECT_ONE, Def.TUTORIAL_INDEX.BOOSTER_3_3 },
		{ Def.BOOSTER_KIND.SELECT_LINE, Def.TUTORIAL_INDEX.BOOSTER_5_3 },
		{ Def.BOOSTER_KIND.ADD_MOVES, Def.TUTORIAL_INDEX.BOOSTER_6_3 },
		{ Def.BOOSTER_KIND.FORCE_SWAP, Def.TUTORIAL_INDEX.BOOSTER_7_6 },
	};
	private BuyBoosterDialog mBuyBoosterDialog;

	// A booster's button on the HUD, as the multiplayer state answers it: a tutorial waiting for it
	// goes on; the booster is used from stock, or offered for sale when there is none.
	public void OnBoosterPushed(Def.BOOSTER_KIND kind)
	{
		Def.TUTORIAL_INDEX waiting;
		if (BOOSTER_TUTORIALS.TryGetValue(kind, out waiting) && mGame.mTutorial.mCurrentTutorial == waiting)
		{
			mPuzzleManager.OnTutorialFinished(waiting, TutorialMessageDialog.SELECT_ITEM.TAP);
		}
		else if (!mPuzzleManager.IsItemUsable())
		{
			return;
		}
		if (mPuzzleManager.Shuffling)
		{
			return;
		}
		if (mGame.mPlayer.GetBoosterNum(kind) > 0)
		{
			mPuzzleManager.UseBooster(kind);
		}
		else if (mBuyBoosterDialog == null)
		{
			mBuyBoosterDialog = Util.CreateGameObject("BuyBoosterDialog", mRoot).AddComponent<BuyBoosterDialog>();
			mBuyBoosterDialog.Place = BuyBoosterDialog.PLACE.PUZZLE;
			mBuyBoosterDialog.SetBaseDepth(70);
			mBuyBoosterDialog.Init(kind, false);
			mBuyBoosterDialog.SetClosedCallback(OnBuyBoosterClosed);
			mPuzzleManager.SetPause(true);
		}
	}

	public void OnBuyBoosterClosed(BuyBoosterDialog.SELECT_ITEM item, Def.BOOSTER_KIND kind)
	{
		mBuyBoosterDialog = null;
		mPuzzleManager.SetPause(false);
		if (item == BuyBoosterDialog.SELECT_ITEM.YES)
		{
			mPuzzleManager.UseBooster(kind);
		}
	}

	// A booster used in play leaves the player's stock.
	public void OnUseBoosterFinished(Def.BOOSTER_KIND kind, int amount, Def.USE_BOOSTER_USE_TYPE useType)
	{
		mGame.mPlayer.SubBoosterNum(kind, amount);
	}

	public void OnBeforeBoosterFinished()
	{
		mPuzzleManager.BeginPlay();
	}

	// The moves are added; the add-moves tutorial's last step waited for them, and its end gives the board back.
	public void OnBooster6EffectEnd()
	{
		mPuzzleManager.UseBooster6();
		if (mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.BOOSTER_6_4)
		{
			mPuzzleManager.OnTutorialFinished(Def.TUTORIAL_INDEX.BOOSTER_6_4, TutorialMessageDialog.SELECT_ITEM.TAP);
		}
	}

	// The clear text is up; the clear is recorded once its bonus is counted (OnClearBonusFinished).
	public void OnWin()
	{
		mIsWin = true;
		mHudManager.CompanionAction(Companion.COMPANION_ACTION.WIN, null);
		mState.Change(STATE.WIN_WAIT);
	}

	// The stage's totals for the profile (as the multiplayer state keeps them).
	private void CollectMetaData(bool isWon)
	{
		Dictionary<Def.BOOSTER_KIND, int> boosters = new Dictionary<Def.BOOSTER_KIND, int>();
		foreach (Def.BOOSTER_KIND kind in Enum.GetValues(typeof(Def.BOOSTER_KIND)))
		{
			boosters[kind] = mPuzzleManager.GetUseBoosterCount(kind);
		}
		Dictionary<Def.TILE_KIND, int> presents = new Dictionary<Def.TILE_KIND, int>();
		foreach (Def.TILE_KIND kind in new Def.TILE_KIND[] { Def.TILE_KIND.PRESENTBOX0, Def.TILE_KIND.PRESENTBOX1, Def.TILE_KIND.PRESENTBOX2 })
		{
			presents[kind] = mPuzzleManager.GetExitCount(kind);
		}
		mGame.mPlayerMetaData.Update(mGame.mCurrentStage.StageNumber, mPuzzleManager.PlayMoves, mPuzzleManager.PlayTime, mPuzzleManager.mContinueCount,
			boosters, presents, mGame.mPlayer, isWon, -1);
	}

	// The map's own rules for a passed stage (see its skip): best score and stars, the stage 1000 and
	// 1500 rewards, the stamp bonus, and the next stage opened unless this one is its page's road block.
	private void RecordClear()
	{
		int stage = mGame.mCurrentStage.StageNumber;
		int score = mPuzzleManager.mScore;
		int stars = mPuzzleManager.CheckGotStars(0);
		PlayerStageData psd;
		bool played = mGame.mPlayer.GetStageData(stage, out psd);
		if (!mGame.mEventMode && !mGame.mTrialEventMode)
		{
			if ((stage == Def.STAGE_1000 || stage == Def.STAGE_1500) && !played)
			{
				if (stage == Def.STAGE_1000) mGame.Stage1000ClearReward();
				else mGame.Stage1500ClearReward();
			}
			if (mGame.mStampBonusMode && mGame.mPlayer.StampBonusSaveData != null)
			{
				mGame.mPlayer.StampBonusSaveData.SetClearInfo(stage);
			}
			if (played)
			{
				psd.HightScore = Math.Max(psd.HightScore, score);
				psd.GotStars = Math.Max(psd.GotStars, stars);
			}
			else
			{
				psd = new PlayerStageData();
				psd.StageNo = stage;
				psd.HightScore = score;
				psd.GotStars = stars;
				mGame.mPlayer.AddStageData(psd);
			}
			MapPageData page = GameMain.GetStageMapData(stage);
			// the stage's box (on pages that list their levels), won with the stars it asks: its accessory, which the win and then the map's collection show
			MapPageData.LEVEL_INFO box = page != null && stage - page.startLevel < page.levelInfoList.Count ? page.GetLevelInfo(stage) : null;
			if (box != null && box.boxType == Def.BOX_TYPE.ACCESSORY && box.boxItemIndex != 0 && box.boxUnlockType == Def.UNLOCK_TYPE.STAR
				&& stars >= box.boxUnlockParam && !mGame.mPlayer.IsAccessoryUnlock(box.boxItemIndex))
			{
				mGame.mPlayer.UnlockAccessory(box.boxItemIndex);
				mGame.AddPresentBox(Def.BOX_TYPE.ACCESSORY, box.boxItemIndex);
			}
			if ((page == null || stage != page.roadBlockLevel) && mGame.mPlayer.MaxLevel >= stage + 1 && mGame.mPlayer.PlayableMaxLevel <= stage)
			{
				mGame.mPlayer.PlayableMaxLevel = stage + 1;
				mGame.mPlayer.FrontierStageLoseNum = 0;
			}
			mGame.mPlayer.TotalWin++;
		}
		CollectMetaData(true);
		mGame.Save();
	}

	// The heart is given back by now, so the clear is saved with it.
	public void OnClearBonusFinished()
	{
		RecordClear();
		SendClearData();
		RecordEventResult(true);
		mWinDialog = Util.CreateGameObject("WinDialog", mRoot).AddComponent<WinDialog>();
		mWinDialog.Init(false, false, false, null, SeasonEvent3Dialog.RouletteResultType.None, false);
		mWinDialog.SetClosedCallback(OnWinDialogClosed);
		mState.Change(STATE.WIN_DIALOG);
	}

	public void OnWinDialogClosed(WinDialog.SELECT_ITEM item)
	{
		mWinSelect = item;
		mWinDialog = null;
		// The mansion then shows what the play did for its room's missions: on to the map, or a retry.
		if (mEv6Checker != null && item == WinDialog.SELECT_ITEM.MAP)
		{
			Event6SaveData ev6 = mGame.mPlayer.Event6SaveData;
			Dialog_MissionMansionMissionResult.Create(mRoot.transform, 70, this, mGame.mEventInfo.GetSeasonEvent6DialogInfo(), ev6, ev6.LastPlayRoomID,
				mEv6BeforeMissions, mEv6BeforeUnlocks, mEv6Checker, true, null, () => {
					mGame.mReplay = true;
					STAGE_DATA_REQUIRE = true;
					mNextState = GameStateMain.GAME_STATE.PUZZLE;
				}, () => mState.Change(STATE.END));
			mState.Change(STATE.WAIT);
			return;
		}
		// The dungeon then shows the cookies won, with the gem double-up, on to the map.
		if (mCookieGainData != null && item == WinDialog.SELECT_ITEM.MAP)
		{
			Util.CreateGameObject("CookieGainDialogManager", mRoot).AddComponent<CookieGainDialogManager>().Init(() => mState.Change(STATE.END), mCookieGainData, EnableWinEffect);
			mState.Change(STATE.WAIT);
			return;
		}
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

	// Moves or time run out: the continue offer for this step (LoseDialog), with the day's free
	// continues if the player has any.
	public void OnLose(int type)
	{
		mIsLose = true;
		mHudManager.CompanionAction(Companion.COMPANION_ACTION.LOSE, null);
		Def.STAGE_LOSE_REASON reason = (Def.STAGE_LOSE_REASON)Math.Max(0, type);
		Def.ContinueStepData step = Def.CONTINUE_STEP[Math.Min(mPuzzleManager.mContinueCount, Def.CONTINUE_STEP.Length - 1)];
		float amount = Def.ToLose(mGame.mCurrentStage.StageType) == Def.STAGE_LOSE_CONDITION.TIME ? step.addTime : step.addMove;
		DateTime expiration;
		int free = mGame.mPlayer.GetDailyContinue(out expiration);
		mLoseDialog = Util.CreateGameObject("LoseDialog", mRoot).AddComponent<LoseDialog>();
		if (mEv6Checker != null)
		{
			mLoseDialog.SetEv6Info(mGame.mEventInfo.GetSeasonEvent6DialogInfo(), mGame.mPlayer.Event6SaveData, mGame.mPlayer.Event6SaveData.LastPlayRoomID, mEv6Checker);
		}
		mLoseDialog.Init(mPuzzleManager.mContinueCount, reason, amount, step.addTimerCount, false, mPuzzleManager.mChocoChipCookieNum, new DailyContinue(free, expiration));
		mLoseDialog.SetClosedCallback(OnLoseDialogClosed);
		mState.Change(STATE.LOSE_DIALOG);
	}

	public void OnForceLose()
	{
		mIsLose = true;
		RecordLose();
		mState.Change(STATE.END);
	}

	// A continue (paid in the dialog) resumes play with the step's moves or time, twice them for a
	// special continue; giving up records the loss and offers a retry.
	public void OnLoseDialogClosed(LoseDialog.SELECT_ITEM item, bool isSpecial)
	{
		Destroy(mLoseDialog.gameObject);
		mLoseDialog = null;
		if (item == LoseDialog.SELECT_ITEM.CONTINUE)
		{
			mIsLose = false;
			mHudManager.CompanionAction(Companion.COMPANION_ACTION.STAY, null);
			mPuzzleManager.Continue(Def.CONTINUE_STEP[Math.Min(mPuzzleManager.mContinueCount, Def.CONTINUE_STEP.Length - 1)], isSpecial);
			mState.Change(STATE.PLAY);
			return;
		}
		RecordLose();
		mFinishDialog = Util.CreateGameObject("FinishDialog", mRoot).AddComponent<FinishDialog>();
		mFinishDialog.Init(mPuzzuleAdMovie);
		mFinishDialog.SetClosedCallback(OnFinishDialogClosed);
	}

	private void RecordLose()
	{
		if (!mGame.mEventMode && !mGame.mTrialEventMode)
		{
			mGame.mPlayer.TotalLose++;
			if (mGame.mCurrentStage.StageNumber == mGame.mPlayer.PlayableMaxLevel)
			{
				mGame.mPlayer.FrontierStageLoseNum++;
			}
		}
		RecordEventResult(false);
		CollectMetaData(false);
		mGame.Save();
	}

	// The season event's own record of the play, which its dialog reads back on the map: a win with
	// the stage's stars and score (the rally's keys collected, the mansion's room missions gaining
	// from the play's records), or a loss.
	private void RecordEventResult(bool won)
	{
		if (mGame.mTrialEventMode)
		{
			RecordTrialEventResult(won);
		}
		if (!mGame.mEventMode)
		{
			return;
		}
		int stars = mPuzzleManager.CheckGotStars(0), score = mPuzzleManager.mScore;
		Player player = mGame.mPlayer;
		switch (mGame.mEventInfo.eventBaseInfo.EventType)
		{
		case SeasonEventType.BINGO:
			if (won) player.EventSaveData.SetClearInfo(stars, score);
			else player.EventSaveData.SetLoseInfo();
			break;
		case SeasonEventType.RALLY:
			if (won) player.Event2SaveData.SetClearInfo(stars, score, mPuzzleManager.GetExitCount(Def.TILE_KIND.PRESENTBOX2));
			else player.Event2SaveData.SetLoseInfo();
			break;
		case SeasonEventType.TREASURE:
			if (won) player.Event3SaveData.SetClearInfo(stars, score);
			break;
		case SeasonEventType.DUNGEON:
			if (won)
			{
				// The cookies crushed, with the played map's bonus, go to the event's track.
				int page = player.Event5SaveData.LastPlayPage;
				mCookieGainData = new ChocoChipCookieGainData(mPuzzleManager.mChocoChipCookieNum, page, mGame.mEventInfo.DungeonMapInfo[page].CookieBonusScale);
				player.AddChocoChipCookie(mCookieGainData.mMapBonusedTotalGainCookieNum);
				player.Event5SaveData.SetClearInfo(mGame.mEventInfo.DungeonMap[page], stars, score);
			}
			else player.Event5SaveData.SetLoseInfo();
			break;
		case SeasonEventType.MISSIONMANSION:
			if (won)
			{
				mGame.mPuzzleRecord_Star = stars;
				player.Event6SaveData.SetClearInfo(mGame.mEventInfo.GetSeasonEvent6DialogInfo(), player.Event6SaveData.LastPlayRoomID, player.Event6SaveData.LastPlayStageIndex, stars, score, IsEv6LuckyBoost());
				// After SetClearInfo, which counts this stage among the room's cleared ones; the result reads it.
				mGame.mPuzzleRecord_Win = 1;
			}
			else player.Event6SaveData.SetLoseInfo();
			break;
		}
		mGame.Save();
	}

	// The trial event's record of the play, which its dialog reads back on the map. The mountain and the
	// planet tour raise a challenge flag when a stage starts, and one still raised there is a loss: a win
	// records the stage's stars and score and lowers it, a loss is counted. A won special stage has its
	// box collected, which gives its partner.
	private void RecordTrialEventResult(bool won)
	{
		int stars = mPuzzleManager.CheckGotStars(0), score = mPuzzleManager.mScore;
		Player player = mGame.mPlayer;
		switch (mGame.mTrialEventInfo.eventBaseInfo.TrialType)
		{
		case TrialEventType.MOUNTAIN:
			if (won)
			{
				player.TrialEventSaveData.SetClearInfo(stars, score);
				player.SetTrialMountainChallenge((int)mGame.mTEEventGrade, false);
			}
			else player.TrialEventSaveData.TotalLose++;
			break;
		case TrialEventType.SPECIALSTAGE:
			if (won)
			{
				player.TrialEvent3SaveData.stageData.UpdateData(true, stars, score);
				player.TrialEvent3SaveData.CollectBox = true;
			}
			break;
		case TrialEventType.PLANETTOUR:
			if (won)
			{
				player.TrialEvent4SaveData.SetClearInfo(stars, score);
				player.SetPlanetTourChallenge(false);
			}
			else player.TrialEvent4SaveData.TotalLose++;
			break;
		}
		mGame.Save();
	}

	// Retry (a life was spent by the dialog) plays the stage again; No goes back to the map.
	public void OnFinishDialogClosed(FinishDialog.SELECT_ITEM item)
	{
		Destroy(mFinishDialog.gameObject);
		mFinishDialog = null;
		if (item == FinishDialog.SELECT_ITEM.RETRY)
		{
			mGame.mReplay = true;
			STAGE_DATA_REQUIRE = true;
			mNextState = GameStateMain.GAME_STATE.PUZZLE;
		}
		mState.Change(STATE.END);
	}

	// The mission mansion's lucky booster, taken for this play at the level info.
	public bool IsEv6LuckyBoost()
	{
		return mGame.mEv6LuckyBoosterEnable;
	}

	public void EnableWinEffect(bool enable)
	{
		mWinEffectEnable = enable;
	}

	// The mission mansion's won report: the played room's open missions (up to three, as the result
	// dialog lists them), their progress before this play and now, the boosts bought for each, and
	// how many missions are left in the room and cleared in all.
	public void CramMissionMansionRequestWon(List<bool> buyLuckyOffers, bool isTutorial)
	{
		Event6SaveData save = mGame.mPlayer.Event6SaveData;
		if (save == null || mGame.mEventInfo == null)
		{
			return;
		}
		int room = save.LastPlayRoomID;
		int[] id = new int[3], pre = new int[3], now = new int[3], bought = new int[3], kind = new int[3], max = new int[3], played = new int[3];
		int shown = 0, remain = 0, buyNum = 0;
		List<Event6SaveData.MissionSaveData> missions = save.GetMissionSaveDatasFromRoomID(room) ?? new List<Event6SaveData.MissionSaveData>();
		foreach (Event6SaveData.MissionSaveData msd in missions)
		{
			Event6SaveData.UnlockStatus status = save.GetMissionUnlockStatus(room, msd.mMissionIndex);
			if (!msd.IsClear)
			{
				remain++;
			}
			if (shown >= 3 || msd.IsClosed || status == Event6SaveData.UnlockStatus.LOCK || status == Event6SaveData.UnlockStatus.NEED_OPEN_EFFECT)
			{
				continue;
			}
			Event6SaveData.MissionSaveData before = mEv6BeforeMissions != null ? mEv6BeforeMissions.Find(b => b.mMissionIndex == msd.mMissionIndex) : null;
			id[shown] = msd.mMissionMansionMissionInfo.id;
			kind[shown] = msd.mMissionMansionMissionInfo.kind;
			max[shown] = msd.mMissionMansionMissionInfo.GetClearValue(msd);
			pre[shown] = before != null ? before.mValue0 : msd.mValue0;
			now[shown] = msd.mValue0;
			played[shown] = now[shown] - pre[shown];
			bought[shown] = shown < buyLuckyOffers.Count && buyLuckyOffers[shown] ? 1 : 0;
			buyNum += bought[shown];
			shown++;
		}
		int cleared = save.GetAllMissionClearCount(mGame.mEventInfo.GetSeasonEvent6DialogInfo());
		ServerCram.MissionMansionRequest(save.ID, mGame.mCurrentStage.StageNumber, mGame.mPlayerMetaData.PlayCount, room, 1,
			isTutorial ? 1 : 0, mPuzzleManager.mMoves, buyNum, buyLuckyOffers.Count,
			id[0], id[1], id[2], pre[0], pre[1], pre[2], now[0], now[1], now[2], bought[0], bought[1], bought[2],
			kind[0], kind[1], kind[2], max[0], max[1], max[2], played[0], played[1], played[2], remain, cleared);
	}
}
