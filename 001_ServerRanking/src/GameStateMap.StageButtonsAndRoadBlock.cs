/*
 * Handles the map screen's stage and road-block taps. Stage buttons from the main map and from the
 * event dialogs lead into StartStage, which loads StageData asynchronously, applies
 * display-number, limit and notice-number overrides, then builds the stage info dialog that
 * matches the current event mode and open event dialog. Event4StageLoading runs the same load
 * without a dialog and reports through ev4StageLoadingState instead. Character and accessory taps
 * open story demos, road-block dialogs or road-block reward dialogs, whose close callbacks either
 * return the state machine to MAIN or call AutoOpenRoadBlock to raise PlayableMaxLevel, prune
 * gifts and save. Network_OnStage and Network_OnStageWait request Facebook friend rankings for the
 * current level and show them once RankingData, guarded by a lock, is filled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GameStateMap : GameState, IMapAvater
{
	/// <summary>
	/// Ignores the tap while mLevelInfo is set, so a stage info dialog that already exists is not
	/// joined by a second one. mNoticeStageNo is stored before loading because Network_OnStage
	/// reads it for some event types.
	/// </summary>
	public void OnEvent2StageButtonPushed(int stage, int displayStageNumber, int limitTimeOrMoves, int noticeStageNo = 0)
	{
		if (!(mLevelInfo != null))
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_BUTTON);
			mNoticeStageNo = noticeStageNo;
			StartCoroutine(StartStage(mRoot, stage, displayStageNumber, limitTimeOrMoves, noticeStageNo));
		}
	}

	/// <summary>
	/// Same as the Event2 handler, except the dialogs are parented under the given root instead of
	/// mRoot.
	/// </summary>
	public void OnEvent3StageButtonPushed(GameObject root, int stage, int displayStageNumber, int limitTimeOrMoves, int noticeStageNo = 0)
	{
		if (!(mLevelInfo != null))
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_BUTTON);
			mNoticeStageNo = noticeStageNo;
			StartCoroutine(StartStage(root, stage, displayStageNumber, limitTimeOrMoves, noticeStageNo));
		}
	}

	/// <summary>
	/// Same as the Event2 handler; dialogs go under mRoot.
	/// </summary>
	public void OnEvent4StageButtonPushed(int stage, int displayStageNumber, int limitTimeOrMoves, int noticeStageNo = 0)
	{
		if (!(mLevelInfo != null))
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_BUTTON);
			mNoticeStageNo = noticeStageNo;
			StartCoroutine(StartStage(mRoot, stage, displayStageNumber, limitTimeOrMoves, noticeStageNo));
		}
	}

	/// <summary>
	/// Uses groot as the parent; it defaults to null, and that value is passed unchanged to
	/// StartStage.
	/// </summary>
	public void OnEvent5StageButtonPushed(int stage, int displayStageNumber, int limitTimeOrMoves, int noticeStageNo = 0, GameObject groot = null)
	{
		if (!(mLevelInfo != null))
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_BUTTON);
			mNoticeStageNo = noticeStageNo;
			StartCoroutine(StartStage(groot, stage, displayStageNumber, limitTimeOrMoves, noticeStageNo));
		}
	}

	/// <summary>
	/// Opens the multiplayer room list instead of loading a stage; the same mLevelInfo guard
	/// applies.
	/// </summary>
	public void OnEvent4AllRoomButtonPushed()
	{
		if (!(mLevelInfo != null))
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_BUTTON);
			StartEvent4AllRoom(mRoot);
		}
	}

	/// <summary>
	/// Same as the Event5 handler, with groot as the parent.
	/// </summary>
	public void OnEvent6StageButtonPushed(int stage, int displayStageNumber, int limitTimeOrMoves, int noticeStageNo = 0, GameObject groot = null)
	{
		if (!(mLevelInfo != null))
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_BUTTON);
			mNoticeStageNo = noticeStageNo;
			StartCoroutine(StartStage(groot, stage, displayStageNumber, limitTimeOrMoves, noticeStageNo));
		}
	}

	/// <summary>
	/// Coroutine shared by every stage button handler. It waits for StageData.CreateAsync to invoke
	/// its callback, then either shows an error dialog or creates mLevelInfo; the dialog's type,
	/// parent, callbacks and depth depend on the event mode and on which event dialog is currently
	/// open.
	/// </summary>
	private IEnumerator StartStage(GameObject root, int stage, int _DisplayStageNumber, int _LimitTimeOrMoves, int _NoticeStageNo = 0)
	{
		mGame.ResetPuzzleRecord();
		// Read before the load, so the dialog shows the infinite-life state as it was at the tap.
		bool infiniteFlag = mGame.mPlayer.InfiniteLife;
		mState.Reset(STATE.NETWORK_STAGE, true);
		mGame.mPlayer.CurrentLevel = stage;
		// Event and trial event stages keep mEventId; normal map stages use 0.
		if (mGame.mEventMode || mGame.mTrialEventMode)
		{
			mGame.mPlayer.CurrentEventID = mGame.mEventId;
		}
		else
		{
			mGame.mPlayer.CurrentEventID = 0;
		}
		// ManualConnecting stays true only while the load runs and is cleared right after the wait
		// loop.
		Server.ManualConnecting = true;
		bool _stage_load_finished = false;
		// These statics carry the overrides to GameStatePuzzle separately from the StageData
		// fields set in the callback.
		GameStatePuzzle.STAGE_DISPLAY_NUMBER = _DisplayStageNumber;
		GameStatePuzzle.STAGE_LIMIT_TIMES_OR_MOVES = _LimitTimeOrMoves;
		string _user_segment = mGame.GetUserSegment();
		// The callback sets _stage_load_finished, which the loop below checks once per frame;
		// nothing past the loop runs until it does.
		StartCoroutine(StageData.CreateAsync(stage, _user_segment, delegate(int _stage, StageData.EventArgs _e)
		{
			GameStatePuzzle.STAGE_DATA_REQUIRE = false;
			// If the load failed, StageData may be null, so the overrides below are skipped and
			// the null check after the wait loop handles it.
			mGame.mCurrentStage = _e.StageData;
			if (mGame.mCurrentStage != null && _DisplayStageNumber > 0)
			{
				mGame.mCurrentStage.DisplayStageNumber = _DisplayStageNumber;
			}
			// Values of zero or less keep the stage's own limit. Example: 30 on a time-lose stage
			// sets OverwriteLimitTimeSec to 30; under any other lose condition it sets
			// OverwriteLimitMoves to 30.
			if (mGame.mCurrentStage != null && _LimitTimeOrMoves > 0)
			{
				switch (Def.ToLose(mGame.mCurrentStage.StageType))
				{
				case Def.STAGE_LOSE_CONDITION.TIME:
					mGame.mCurrentStage.OverwriteLimitTimeSec = _LimitTimeOrMoves;
					break;
				default:
					mGame.mCurrentStage.OverwriteLimitMoves = _LimitTimeOrMoves;
					break;
				}
			}
			// A positive notice number replaces both StageNumber and CurrentLevel, so loading
			// stage 1005 with notice 5 leaves CurrentLevel at 5 rather than the loaded id.
			if (mGame.mCurrentStage != null && _NoticeStageNo > 0)
			{
				mGame.mCurrentStage.StageNumber = _NoticeStageNo;
				mGame.mPlayer.CurrentLevel = _NoticeStageNo;
			}
			_stage_load_finished = true;
		}));
		while (!_stage_load_finished)
		{
			yield return 0;
		}
		Server.ManualConnecting = false;
		// Reset on every attempt, failed loads included.
		mGame.mPlayer.mSpendGemInLevel = 0;
		// On load failure no info dialog is made, so mLevelInfo stays null and the stage buttons
		// keep accepting taps; closing the error dialog returns to MAIN.
		if (mGame.mCurrentStage == null)
		{
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", root).AddComponent<ConfirmDialog>();
			string message = string.Format(Localization.Get("StageData_Error_Desc"));
			mConfirmDialog.Init(Localization.Get("StageData_Error_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
			mConfirmDialog.SetClosedCallback(OnStageDataErrorDialogClosed);
			mConfirmDialog.SetBaseDepth(70);
			yield break;
		}
		JALTAROLog.I($"%%%%%%%%%%%%%%%%%%%%%%% STAGE {stage} :::: {mGame.mCurrentStage}");
		List<RuleData> puzzleRuleData = mGame.GetPuzzleRuleData();
		// Default depth 65; some event branches raise it to 70 or 80.
		int d_depth = 65;
		// In event mode the first non-null season event dialog, checked in the order below,
		// decides which dialog owns the info dialog's close callback.
		if (mGame.mEventMode)
		{
			if (mSeasonEventDialog != null)
			{
				mLevelInfo = Util.CreateGameObject("StageInfoDialog", root).AddComponent<LevelInfoDialog>();
				mLevelInfo.Init(false, true, mGameState, this, puzzleRuleData, infiniteFlag, false, false);
				// The puzzle-rule tutorial is marked complete before it is shown, so it appears
				// only on the first stage with rule data in this event.
				if (puzzleRuleData.Count > 0 && !mGame.mPlayer.EventSaveData.IsTutorialCompleted(EventSaveData.TUTORIAL_INDEX.PUZZLERULE))
				{
					mGame.mPlayer.EventSaveData.TutorialComplete(EventSaveData.TUTORIAL_INDEX.PUZZLERULE);
					mLevelInfo.SetTutorialIndex(Def.TUTORIAL_INDEX.EV_PUZZLE_RULE);
				}
				mSeasonEventDialog.SetStageDialogClosedCallback(mLevelInfo, OnLevelInfoDialogClosed);
			}
			else if (mSeasonEvent2Dialog != null)
			{
				mLevelInfo = Util.CreateGameObject("StageInfoDialog", root).AddComponent<LevelInfoDialog>();
				d_depth = 70;
				mLevelInfo.Init(false, true, mGameState, this, puzzleRuleData, infiniteFlag, false, false);
				if (puzzleRuleData.Count > 0 && !mGame.mPlayer.Event2SaveData.flagTable.IsEnable(Event2SaveData.FLAG_INDEX.Tut_PuzzleRule))
				{
					mGame.mPlayer.Event2SaveData.flagTable.Set(Event2SaveData.FLAG_INDEX.Tut_PuzzleRule);
					mLevelInfo.SetTutorialIndex(Def.TUTORIAL_INDEX.EV_PUZZLE_RULE);
				}
				mSeasonEvent2Dialog.SetStageDialogClosedCallback(mLevelInfo, OnLevelInfoDialogClosed);
			}
			else if (mSeasonEvent3Dialog != null)
			{
				mLevelInfo = Util.CreateGameObject("StageInfoDialog", root).AddComponent<LevelInfoDialog>();
				mLevelInfo.Init(false, true, mGameState, this, puzzleRuleData, infiniteFlag, false, false);
				if (puzzleRuleData.Count > 0 && !mGame.mPlayer.Event3SaveData.IsTutorialCompleted(Event3SaveData.TUTORIAL_INDEX.PUZZLE_RULE))
				{
					mGame.mPlayer.Event3SaveData.TutorialComplete(Event3SaveData.TUTORIAL_INDEX.PUZZLE_RULE);
					mLevelInfo.SetTutorialIndex(Def.TUTORIAL_INDEX.EV_PUZZLE_RULE);
				}
				mSeasonEvent3Dialog.SetStageDialogClosedCallback(mLevelInfo, OnLevelInfoDialogClosed);
			}
			else if (mSeasonEvent5Dialog != null)
			{
				mLevelInfo = Util.CreateGameObject("StageInfoDialog", root).AddComponent<LevelInfoDialog>();
				d_depth = 70;
				bool flag = false;
				// The dialog's skip option depends on whether the last played page and level
				// recorded in Event5SaveData are marked Open.
				if (mGame.mPlayer.Event5SaveData != null && mGame.mPlayer.Event5SaveData.StageData[mGame.mPlayer.Event5SaveData.LastPlayPage][mGame.mPlayer.Event5SaveData.LastPlayLevel].Open)
				{
					flag = true;
				}
				mLevelInfo.Init(false, true, mGameState, this, puzzleRuleData, infiniteFlag, flag, false);
				mSeasonEvent5Dialog.SetStageDialogClosedCallback(mLevelInfo, OnLevelInfoDialogClosed);
				if (flag)
				{
					mSeasonEvent5Dialog.SetStageDialogSkipedCallback(mLevelInfo);
				}
				if (puzzleRuleData.Count > 0 && !mGame.mPlayer.Event5SaveData.IsTutorialCompleted(Event5SaveData.TUTORIAL_INDEX.PUZZLERULE))
				{
					mGame.mPlayer.Event5SaveData.TutorialComplete(Event5SaveData.TUTORIAL_INDEX.PUZZLERULE);
					mLevelInfo.SetTutorialIndex(Def.TUTORIAL_INDEX.EV_PUZZLE_RULE);
				}
			}
			else if (mSeasonEvent6Dialog != null)
			{
				mLevelInfo = Util.CreateGameObject("StageInfoDialog", root).AddComponent<LevelInfoDialog>();
				d_depth = 70;
				bool bSkip = false;
				mLevelInfo.Init(false, true, mGameState, this, puzzleRuleData, infiniteFlag, bSkip, false);
				// Whether the lucky booster can be bought is taken from the event dialog's info.
				mLevelInfo.SetEv6CanBuyLuckyBooster(mGame.mPlayer.Event6SaveData.IsExistBoosterValidRequest(mSeasonEvent6Dialog.mDialogInfo));
				mSeasonEvent6Dialog.SetStageDialogClosedCallback(mLevelInfo, OnLevelInfoDialogClosed);
				if (bSkip)
				{
					mSeasonEvent6Dialog.SetStageDialogSkipedCallback(mLevelInfo);
				}
			}
			else
			{
				// No season event dialog is open: a plain dialog without rule data, so no tutorial
				// is set.
				mLevelInfo = Util.CreateGameObject("StageInfoDialog", root).AddComponent<LevelInfoDialog>();
				mLevelInfo.Init(false, false, mGameState, this, null, infiniteFlag, false, false);
				mLevelInfo.SetClosedCallback(OnLevelInfoDialogClosed);
			}
		}
		else if (mGame.mTrialEventMode)
		{
			// Each trial event dialog supplies its own dialog subclass; the map-based one parents
			// the dialog under the map instead of root.
			if (mTrialEventDialog != null)
			{
				TrialEventMap map = mTrialEventDialog.GetMap();
				GameObject levelInfoDialogParent = map.GetLevelInfoDialogParent();
				mLevelInfo = Util.CreateGameObject("StageInfoDialog", levelInfoDialogParent).AddComponent<TMLevelInfoDialog>();
				(mLevelInfo as TMLevelInfoDialog).Init(false, false, mGameState, this, puzzleRuleData, infiniteFlag, map.eventAtlas);
				map.SetStageDialogClosedCallback(mLevelInfo as TMLevelInfoDialog, OnLevelInfoDialogClosed_TE);
				map.SetLevelInfoDialog(mLevelInfo as TMLevelInfoDialog);
				if (puzzleRuleData.Count > 0 && !mGame.mPlayer.TrialEventSaveData.IsEventCompleted(TrialEventSaveData.EVENT_INDEX.TUTORIAL_PUZZLE_RULE))
				{
					mGame.mPlayer.TrialEventSaveData.EventComplete(TrialEventSaveData.EVENT_INDEX.TUTORIAL_PUZZLE_RULE);
					mLevelInfo.SetTutorialIndex(Def.TUTORIAL_INDEX.EV_PUZZLE_RULE);
				}
			}
			else if (mTrialEvent2Dialog != null)
			{
				// The multiplayer dialog takes the rule and course number from mGame and three
				// callbacks for opened, close start and closed; depth 80 is the highest used here.
				mLevelInfo = Util.CreateGameObject("StageInfoDialog", root).AddComponent<MPLevelInfoDialog>();
				(mLevelInfo as MPLevelInfoDialog).Init(false, true, mGameState, this, infiniteFlag, mGame.mMPEventRule, mGame.mMPCourseNumber);
				(mLevelInfo as MPLevelInfoDialog).tutorialMode = mTrialEvent2Dialog.mTutMPLevelInfoDialogMode;
				(mLevelInfo as MPLevelInfoDialog).eventAtlas = mTrialEvent2Dialog.eventAtlas;
				mTrialEvent2Dialog.SetStageDialogClosedCallback(mLevelInfo as MPLevelInfoDialog, OnLevelInfoDialogOpend_MP, OnLevelInfoDialogCloseStart_MP, OnLevelInfoDialogClosed_MP);
				d_depth = 80;
			}
			else if (mTrialEvent3Dialog != null)
			{
				// Takes a special title from the event dialog and a single callback.
				mLevelInfo = Util.CreateGameObject("StageInfoDialog", root).AddComponent<ButtonRemoteLevelInfoDialog>();
				mLevelInfo.Init(false, false, mGameState, this, puzzleRuleData, infiniteFlag, false, true);
				mLevelInfo.SetSpecialTitle(mTrialEvent3Dialog.GetStageTitle());
				mTrialEvent3Dialog.SetStageDialogCallback(mLevelInfo as ButtonRemoteLevelInfoDialog, OnLevelInfoDialogClosed_SPSTAGE);
				d_depth = 65;
				if (puzzleRuleData.Count > 0 && !mGame.mPlayer.TrialEvent3SaveData.flagTable.IsEnable(SpecialStageEventSaveData.FLAG_INDEX.TUT_PUZZLE_RULE))
				{
					mGame.mPlayer.TrialEvent3SaveData.flagTable.Set(SpecialStageEventSaveData.FLAG_INDEX.TUT_PUZZLE_RULE);
					mLevelInfo.SetTutorialIndex(Def.TUTORIAL_INDEX.EV_PUZZLE_RULE);
				}
			}
			else if (mTrialEvent4Dialog != null)
			{
				// Parented under the event's own level info parent rather than root.
				mLevelInfo = Util.CreateGameObject("StageInfoDialog", mTrialEvent4Dialog.GetLevelInfoParent()).AddComponent<PlanetTourLevelInfoDialog>();
				mLevelInfo.Init(false, false, mGameState, this, puzzleRuleData, infiniteFlag, false, true);
				mTrialEvent4Dialog.SetStageDialogCallback(mLevelInfo as PlanetTourLevelInfoDialog, OnLevelInfoDialogClosed_PlanetTour);
				d_depth = 65;
			}
			else
			{
				mLevelInfo = Util.CreateGameObject("StageInfoDialog", root).AddComponent<LevelInfoDialog>();
				mLevelInfo.Init(false, false, mGameState, this, null, infiniteFlag, false, false);
				mLevelInfo.SetClosedCallback(OnLevelInfoDialogClosed);
			}
		}
		else
		{
			// Normal map stage: the skip ticket is shown and the puzzle-rule tutorial uses the
			// player's own tutorial flags rather than event save data.
			mLevelInfo = Util.CreateGameObject("StageInfoDialog", root).AddComponent<LevelInfoDialog>();
			mLevelInfo.Init(false, false, mGameState, this, puzzleRuleData, infiniteFlag, false, false);
			mLevelInfo.SetDispSkipChicket(true);
			if (puzzleRuleData.Count > 0 && !mGame.mPlayer.IsTutorialCompleted(794))
			{
				mGame.mPlayer.TutorialComplete(794);
				mLevelInfo.SetTutorialIndex(Def.TUTORIAL_INDEX.PUZZLE_RULE);
			}
			mLevelInfo.SetClosedCallback(OnLevelInfoDialogClosed);
		}
		// Every branch above assigns mLevelInfo, so it is set by the time the depth is applied.
		mLevelInfo.SetBaseDepth(d_depth);
	}

	/// <summary>
	/// Beyond the state reset, acts only in trial event mode with mTrialEvent2Dialog open. The
	/// join-room-only tutorial mode passes the current stage; otherwise all rooms are listed with
	/// no stage.
	/// </summary>
	private void StartEvent4AllRoom(GameObject root)
	{
		mState.Reset(STATE.NETWORK_STAGE, true);
		if (mGame.mTrialEventMode && mTrialEvent2Dialog != null)
		{
			mMPRoomDialog = Util.CreateGameObject("MPRoomDialog", mRoot).AddComponent<MPRoomDialog>();
			if (mTrialEvent2Dialog.mTutMPLevelInfoDialogMode == MPLevelInfoDialog.TUTORIALMODE.JOINROOMONLY)
			{
				mMPRoomDialog.Init(MPRoomDialog.Mode.TUT_OTHERS, mGame.mCurrentStage, this, mTrialEvent2Dialog);
			}
			else
			{
				mMPRoomDialog.Init(MPRoomDialog.Mode.OTHERS_ALLROOM, null, this, mTrialEvent2Dialog);
			}
			mMPRoomDialog.SetClosedCallback(OnMPRoomDialogClosed);
			mMPRoomDialog.SetBaseDepth(80);
		}
	}

	/// <summary>
	/// Entry point for loading without a dialog; callers read ev4StageLoadingState for SUCCESS or
	/// FAIL.
	/// </summary>
	public void StartEvent4StageLoading(int stage, int _DisplayStageNumber, int _LimitTimeOrMoves, int _NoticeStageNo = 0)
	{
		StartCoroutine(Event4StageLoading(stage, _DisplayStageNumber, _LimitTimeOrMoves, _NoticeStageNo));
	}

	/// <summary>
	/// Same loading steps as StartStage, but it does not reset the puzzle record, always uses
	/// mEventId as the event id, and ends by setting ev4StageLoadingState instead of building a
	/// dialog.
	/// </summary>
	private IEnumerator Event4StageLoading(int stage, int _DisplayStageNumber, int _LimitTimeOrMoves, int _NoticeStageNo = 0)
	{
		ev4StageLoadingState = EVENT4STAGELOADING.LOADING;
		mState.Reset(STATE.NETWORK_STAGE, true);
		mGame.mPlayer.CurrentLevel = stage;
		mGame.mPlayer.CurrentEventID = mGame.mEventId;
		Server.ManualConnecting = true;
		bool _stage_load_finished = false;
		GameStatePuzzle.STAGE_DISPLAY_NUMBER = _DisplayStageNumber;
		GameStatePuzzle.STAGE_LIMIT_TIMES_OR_MOVES = _LimitTimeOrMoves;
		string _user_segment = mGame.GetUserSegment();
		StartCoroutine(StageData.CreateAsync(stage, _user_segment, delegate(int _stage, StageData.EventArgs _e)
		{
			GameStatePuzzle.STAGE_DATA_REQUIRE = false;
			mGame.mCurrentStage = _e.StageData;
			if (mGame.mCurrentStage != null && _DisplayStageNumber > 0)
			{
				mGame.mCurrentStage.DisplayStageNumber = _DisplayStageNumber;
			}
			if (mGame.mCurrentStage != null && _LimitTimeOrMoves > 0)
			{
				switch (Def.ToLose(mGame.mCurrentStage.StageType))
				{
				case Def.STAGE_LOSE_CONDITION.TIME:
					mGame.mCurrentStage.OverwriteLimitTimeSec = _LimitTimeOrMoves;
					break;
				default:
					mGame.mCurrentStage.OverwriteLimitMoves = _LimitTimeOrMoves;
					break;
				}
			}
			if (mGame.mCurrentStage != null && _NoticeStageNo > 0)
			{
				mGame.mCurrentStage.StageNumber = _NoticeStageNo;
				mGame.mPlayer.CurrentLevel = _NoticeStageNo;
			}
			_stage_load_finished = true;
		}));
		while (!_stage_load_finished)
		{
			yield return 0;
		}
		Server.ManualConnecting = false;
		mGame.mPlayer.mSpendGemInLevel = 0;
		if (mGame.mCurrentStage == null)
		{
			ev4StageLoadingState = EVENT4STAGELOADING.FAIL;
		}
		else
		{
			JALTAROLog.I($"%%%%%%%%%%%%%%%%%%%%%%% STAGE {stage} :::: {mGame.mCurrentStage}");
			ev4StageLoadingState = EVENT4STAGELOADING.SUCCESS;
		}
	}

	/// <summary>
	/// Same as the Event2 handler, for trial event stage buttons.
	/// </summary>
	public void OnTrialEventStageButtonPushed(int stage, int displayStageNumber, int limitTimeOrMoves, int noticeStageNo = 0)
	{
		if (!(mLevelInfo != null))
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_BUTTON);
			mNoticeStageNo = noticeStageNo;
			StartCoroutine(StartStage(mRoot, stage, displayStageNumber, limitTimeOrMoves, noticeStageNo));
		}
	}

	/// <summary>
	/// Acts only in the main state. When the character's story demo is completed, the road block's
	/// level decides: below PlayableMaxLevel it is already passed, so the demo replays; otherwise a
	/// pending reward dialog takes priority over the road block dialog, and both gray out the map.
	/// If the story is not completed, nothing happens here.
	/// </summary>
	public void OnCharacterTapped(MapPageData data)
	{
		if (IsStateMain)
		{
			mNowAngle = 0f;
			UpdateMapPages();
			string text = data.storyCharDemo;
			if (mGame.mPlayer.IsStoryCompleted(text))
			{
				if (data.roadBlockLevel < mGame.mPlayer.PlayableMaxLevel)
				{
					StartStoryDemo(text);
				}
				else if (data.roadBlockRewardExist)
				{
					OpenRoadBlockRewardDialog(data);
					StartCoroutine("GrayOut");
				}
				else
				{
					OpenRoadBlock(data);
					StartCoroutine("GrayOut");
				}
			}
		}
	}

	/// <summary>
	/// "NONE" marks an accessory without a demo.
	/// </summary>
	public void OnMapAccessoryTapped(MapAccessoryData data)
	{
		if (data.demoName != "NONE" && IsStateMain)
		{
			mNowAngle = 0f;
			UpdateMapPages();
			StartStoryDemo(data.demoName);
			StartCoroutine("GrayOut");
		}
	}

	/// <summary>
	/// On a 2:1 screen only the centre page, offset 0, shows its balloon at first; on every other
	/// resolution each page does.
	/// </summary>
	private bool IsDispBallonAtFirst(int offset)
	{
		if (Def.ScreenResolutionType != Def.ScreenResolution.Aspect2_1)
		{
			return true;
		}
		return offset == 0;
	}

	/// <summary>
	/// On 2:1 screens, walks the pages at offsets -1, 0 and 1 and shows the balloon only on the
	/// centre one, skipping empty ring slots.
	/// </summary>
	private void UpdateDispBallon()
	{
		if (Def.ScreenResolutionType != Def.ScreenResolution.Aspect2_1)
		{
			return;
		}
		for (int i = -1; i <= 1; i++)
		{
			int ringIndex = GetRingIndex(i);
			if (!(mPage[ringIndex] == null))
			{
				mPage[ringIndex].DispRoadBlockBalloon(i == 0);
			}
		}
	}

	/// <summary>
	/// Turns on the balloon for the page at offset on 2:1 screens; on other resolutions it does
	/// nothing.
	/// </summary>
	private void SetDispBallon(int offset)
	{
		if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
		{
			int ringIndex = GetRingIndex(offset);
			if (mPage[ringIndex] != null)
			{
				mPage[ringIndex].DispRoadBlockBalloon(true);
			}
		}
	}

	/// <summary>
	/// The state stays WAIT until the dialog's closed callback changes it.
	/// </summary>
	private void OpenRoadBlock(MapPageData data)
	{
		RoadBlockDialog roadBlockDialog = Util.CreateGameObject("RoadBlockDialog", mRoot).AddComponent<RoadBlockDialog>();
		roadBlockDialog.Init(data);
		roadBlockDialog.SetClosedCallback(OnRoadBlockDialogClosed);
		mState.Reset(STATE.WAIT, true);
	}

	/// <summary>
	/// Choosing OPEN unlocks through AutoOpenRoadBlock, which sets its own state; any other choice
	/// returns to MAIN. In both cases the page-move finish handling and gray-in run.
	/// </summary>
	public void OnRoadBlockDialogClosed(RoadBlockDialog.SELECT_ITEM i)
	{
		if (i == RoadBlockDialog.SELECT_ITEM.OPEN)
		{
			AutoOpenRoadBlock();
		}
		else
		{
			mState.Change(STATE.MAIN);
		}
		OnMapPageMoveFinish();
		StartCoroutine("GrayIn");
	}

	private void OpenRoadBlockRewardDialog(MapPageData data)
	{
		RoadBlockRewardDialog roadBlockRewardDialog = Util.CreateGameObject("RoadBlockRewardDialog", mRoot).AddComponent<RoadBlockRewardDialog>();
		roadBlockRewardDialog.Init(data, OnRoadBlockRewardDialogClosed);
		mState.Reset(STATE.WAIT, true);
	}

	/// <summary>
	/// Works on the centre page. Its reward balloon is hidden once that page's reward is complete.
	/// Then: a road block already passed returns to MAIN; a page without a road block whose level
	/// is below MaxLevel unlocks at once; otherwise the road block dialog opens and the gray-out
	/// stays until it closes.
	/// </summary>
	public void OnRoadBlockRewardDialogClosed()
	{
		if (mPage[GetRingIndex(0)] != null && mGame.mPlayer.IsCompleteRoadBlockReward(mPage[GetRingIndex(0)].mData.pageIndex))
		{
			mPage[GetRingIndex(0)].RoadBlockRewardBalloonEnable(false);
		}
		if (mPage[GetRingIndex(0)].mData.roadBlockLevel < mGame.mPlayer.PlayableMaxLevel)
		{
			mState.Change(STATE.MAIN);
			OnMapPageMoveFinish();
			StartCoroutine("GrayIn");
		}
		else if (!mPage[GetRingIndex(0)].mData.roadBlockExist && mPage[GetRingIndex(0)].mData.roadBlockLevel < mGame.mPlayer.MaxLevel)
		{
			AutoOpenRoadBlock();
			OnMapPageMoveFinish();
			StartCoroutine("GrayIn");
		}
		else
		{
			OpenRoadBlock(mPage[GetRingIndex(0)].mData);
		}
	}

	/// <summary>
	/// Unlocks the next level. Example: PlayableMaxLevel 60 becomes 61, CurrentLevel becomes 61
	/// with event id 0, and gifts below 61 are pruned. The unlock effect sits 100 units lower on z
	/// than the centre page. mAutoOpenLevelInfo is left true for other code to act on.
	/// </summary>
	public void AutoOpenRoadBlock()
	{
		mGame.mPlayer.PlayableMaxLevel++;
		mGame.mPlayer.CurrentLevel = mGame.mPlayer.PlayableMaxLevel;
		mGame.mPlayer.CurrentEventID = 0;
		mState.Change(STATE.PAGEUP_FOR_STAGEOPEN);
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_MAP_CLEAR, 3);
		GameObject gameObject = mPage[GetRingIndex(0)].gameObject;
		float z = gameObject.transform.localPosition.z - 100f;
		Util.CreateOneShotAnime("CrearEffect", Res.ANIMATION_INDEX.EFFECT_ROADBLOCK_UNLOCK, mRoot, new Vector3(0f, 0f, z), Vector3.one, 0f, 0.2f);
		// Runs after the increment so the new PlayableMaxLevel is the cut-off; Save then stores
		// both changes.
		CompactionRoadBlockResponses();
		mGame.Save();
		mAutoOpenLevelInfo = true;
	}

	/// <summary>
	/// Removes item gifts with ItemKind 4 whose ItemID is below PlayableMaxLevel; with
	/// PlayableMaxLevel 61, ItemID 60 is removed and 61 stays.
	/// </summary>
	public void CompactionRoadBlockResponses()
	{
		List<GiftItem> list = new List<GiftItem>();
		if (mGame.mPlayer.Gifts.Count > 0)
		{
			foreach (KeyValuePair<string, GiftItem> gift in mGame.mPlayer.Gifts)
			{
				GiftItem value = gift.Value;
				if (value != null && value.GiftKind == GiftKind.ITEM && value.ItemKind == 4 && value.ItemID < mGame.mPlayer.PlayableMaxLevel)
				{
					list.Add(value);
				}
			}
		}
		// Matches are collected first and removed afterwards, so the Gifts dictionary is not
		// changed while it is being enumerated.
		if (list.Count <= 0)
		{
			return;
		}
		foreach (GiftItem item in list)
		{
			mGame.mPlayer.RemoveGift(item);
		}
	}

	/// <summary>
	/// Besides restoring the map, closes any open social ranking window and returns to MAIN.
	/// </summary>
	private void OnStageDataErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		StartCoroutine("GrayIn");
		mConfirmDialog = null;
		if (mSocialRanking != null)
		{
			mSocialRanking.Close();
			mSocialRanking = null;
		}
		mState.Change(STATE.MAIN);
	}

	/// <summary>
	/// Locks on mRankingDataLock so a reference stored on one thread is read whole on another; only
	/// the reference is guarded, not the results inside it.
	/// </summary>
	private _GetRankingData RankingData
	{
		get
		{
			lock (mRankingDataLock)
			{
				return mRankingData;
			}
		}
		set
		{
			lock (mRankingDataLock)
			{
				mRankingData = value;
			}
		}
	}

	private void Network_OnStage()
	{
		STATE nextState = STATE.WAIT;
		int level = mGame.mPlayer.CurrentLevel;
		// Cleared first so results left from an earlier stage are not shown for this one.
		RankingData = null;
		if (!GameMain.USE_FACEBOOK)
		{
			mState.Change(nextState);
			return;
		}
		if (mGame.mTrialEventMode)
		{
			mState.Change(nextState);
			return;
		}
		BIJSNS sNS = SocialManager.Instance[SNS.Facebook];
		// Not logged in: goes to WAIT and hands over to SocialRankingStartCheck.
		if (!GameMain.IsSNSLogined(sNS))
		{
			mState.Reset(nextState, true);
			SocialRankingStartCheck();
			return;
		}
		// The request list holds the player's own UUID and each friend's, skipping empty ones; an
		// empty list means no request is sent.
		List<string> list = new List<string>();
		if (!string.IsNullOrEmpty(mGame.mPlayer.UUID))
		{
			list.Add(mGame.mPlayer.UUID);
		}
		foreach (MyFriend value in mGame.mOptions.Friends.Values)
		{
			if (!string.IsNullOrEmpty(value.UUID))
			{
				list.Add(value.UUID);
			}
		}
		if (list.Count < 1)
		{
			mState.Change(nextState);
			return;
		}
		// Switched before the request so Network_OnStageWait handles the answer.
		mState.Change(STATE.NETWORK_STAGE_WAIT);
		bool flag = false;
		if (mGame.mEventMode)
		{
			// For these event types a positive mNoticeStageNo, stored by the button handler, is
			// the ranking key instead of CurrentLevel.
			switch (mGame.mEventInfo.eventBaseInfo.EventType)
			{
			case SeasonEventType.BINGO:
			case SeasonEventType.RALLY:
			case SeasonEventType.TREASURE:
			case SeasonEventType.DUNGEON:
			case SeasonEventType.MISSIONMANSION:
				if (mNoticeStageNo > 0)
				{
					flag = Server.GetEventStageRankingData(mNoticeStageNo, list);
					break;
				}
				flag = Server.GetEventStageRankingData(level, list);
				break;
			default:
				flag = Server.GetEventStageRankingData(level, list);
				break;
			}
		}
		else if (!mGame.mTrialEventMode)
		{
			flag = Server.GetStageRankingData(level, list);
		}
		// A false result means the request was not started, so the state falls back to WAIT
		// instead of staying in NETWORK_STAGE_WAIT.
		if (!flag)
		{
			mState.Change(nextState);
		}
	}

	/// <summary>
	/// A null or empty result changes nothing. Once results exist the state moves to WAIT, the
	/// ranking panel is created on first use and reused later, and a new SocialRankingWindow is
	/// built under it at depth 65.
	/// </summary>
	private void Network_OnStageWait()
	{
		_GetRankingData rankingData = RankingData;
		if (rankingData != null && rankingData.results.Count > 0)
		{
			mState.Change(STATE.WAIT);
			if (mSocialRankingPanel == null)
			{
				UIPanel uIPanel = Util.CreateGameObject("SocialRankingPanel", mAnchorBottom.gameObject).AddComponent<UIPanel>();
				uIPanel.sortingOrder = Def.SORTINGORDER_FBRANKING;
				uIPanel.depth = 0;
				mSocialRankingPanel = uIPanel;
			}
			mSocialRanking = Util.CreateGameObject("SocialRanking", mSocialRankingPanel.gameObject).AddComponent<SocialRankingWindow>();
			mSocialRanking.SetBaseDepth(65);
			mSocialRanking.Init(rankingData.results);
		}
	}
}
