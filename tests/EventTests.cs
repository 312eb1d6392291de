using System;
using UnityEngine;
using Xunit;

// Season and trial events opened from the map's event buttons, with the server stand-in's event data, as a player past map 1 plays them.
public class EventTests : IDisposable
{
	// the boot test's own start and clean-up: server stand-in, data folder, the game's statics
	readonly BootTests mStart = new BootTests();

	public void Dispose() { mStart.Dispose(); }

	static bool Shown(string name) { return GameObject.Find(name) != null; }

	// An event's first level info teaches its rules (an arrow on its rule button): skipped as a player skips it.
	static void RuleTutorialSkipped()
	{
		ViewTests.Until(() => Shown("TutMessageDialog/ButtonSkip"), "no rule tutorial");
		ViewTests.TapUntil("TutMessageDialog/ButtonSkip", () => !Shown("TutMessageDialog"), "the rule tutorial stays");
	}

	// Play tapped: the stage starts, and its first tutorial's messages are read through until the board takes a swap.
	static GameStatePuzzle Played(string tutorial)
	{
		ViewTests.TapUntil("StageInfoDialog/ButtonPlay", () => UnityEngine.Object.FindObjectOfType<GameStatePuzzle>() != null, "the stage does not start");
		GameStatePuzzle puzzle = UnityEngine.Object.FindObjectOfType<GameStatePuzzle>();
		ViewTests.Until(() => {
			string tut = Shown("TutMessageDialog/ButtonNext") ? "TutMessageDialog/ButtonNext" : "TutMessageDialog/ButtonSkip";
			if (Shown(tut)) UICamera.Click(GameObject.Find(tut));
			return puzzle.mPuzzleManager != null && puzzle.mPuzzleManager.IsMovable();
		}, "the " + tutorial + " stays");
		return puzzle;
	}

	// The server stand-in's game info running season event `season` (ev_N.json) and trial event `trial`; a player who cleared map 1, on the map with its event buttons.
	void MapWithEvents(int season, int trial = 1)
	{
		mStart.Serve("gameinfo.json", s => s.Replace("\"seasonEvent\": { \"ID\": 1", "\"seasonEvent\": { \"ID\": " + season).Replace("\"trialEvent\": [ { \"ID\": 1", "\"trialEvent\": [ { \"ID\": " + trial));
		ViewTests.Map(true, 15);
		ViewTests.Until(() => Shown("Event") && Shown("TrialEvent"), "no event buttons");
	}

	[Fact]
	public void MissionMansionOpensARoomAndItsStageWhoseWinCountsOnce()
	{
		MapWithEvents(5);
		ViewTests.TapUntil("Event", () => Shown("Dialog_MissionMansionTutorial(Clone)"), "the mansion does not open");
		// its room tutorial ends pointing at room 1 (its block on the mansion's map), whose room shows its stage buttons
		ViewTests.TapUntil("Next", () => Shown("View_MissionMansionMap(Clone)/TutorialArrow"), "the room tutorial does not point at room 1");
		ViewTests.TapUntil("MissionMansionBlock0_0", () => Shown("View_MissionMansionRoom(Clone)/Buttons/Stage1"), "room 1 does not open");
		ViewTests.Until(() => UnityEngine.Object.FindObjectsOfType<View_MissionMansionMissionListItem>().Length == 2, "room 1's two missions are not listed");
		// the list stays where it is when it lays its rows out again
		Dialog_MissionMansionMissionListMini list = UnityEngine.Object.FindObjectOfType<Dialog_MissionMansionMissionListMini>();
		float top = list.transform.Find("ScrollView").localPosition.y;
		list.Reposition();
		Assert.Equal(top, list.transform.Find("ScrollView").localPosition.y);
		// the mission tutorial points at stage 1, whose tap opens the level info of the mansion's stage 1
		ViewTests.TapUntil("Next", () => Shown("Buttons/TutorialArrow"), "the mission tutorial does not point at stage 1");
		ViewTests.TapUntil("Stage1", () => Shown("StageInfoDialog/ButtonPlay"), "stage 1 does not open");
		Assert.Equal(1, GameMain.Instance.mPlayer.Event6SaveData.LastPlayRoomID);
		// Play starts the stage in the puzzle; its mission list's tutorial is read through
		GameStatePuzzle puzzle = Played("mission list's tutorial");
		// won (its score reaching request 1's): the room's clear-all request counts the win once (1 of its 2 stages); the result shows its one row of buttons
		PuzzleManager pm = puzzle.mPuzzleManager;
		GameMain.Instance.mCurrentStage.BronzeScore = GameMain.Instance.mCurrentStage.SilverScore = GameMain.Instance.mCurrentStage.GoldScore = 50;
		pm.BeginMove(pm.GetCandy(2, 5), Def.DIR.RIGHT);
		ViewTests.TapUntil("WinDialog/ButtonNext", () => Shown("ButtonDouble/OK"), "the mansion's result does not show");
		Assert.Equal(1, GameMain.Instance.mPlayer.Event6SaveData.GetMissionSaveData(1, 1).mValue0);
		Assert.False(Shown("ButtonSingle/OK"));
		// back in the mansion: request 1's reward and room 2's key, whose room opens on the mansion's map with the route
		// tutorial (its arrows on the rooms that room 1's keys open); then the mansion's close gives the map back its event buttons
		ViewTests.TapUntil("ButtonDouble/OK", () => Shown("SeasonEvent6Dialog(Clone)"), "the result does not go back to the mansion");
		// in room 1 again, a finger on a mission row (past the dialogs that come) shows the stage hint, with its text
		int frame = 0;
		ViewTests.Until(() => {
			foreach (string tap in new[] { "ButtonNextClose/Next", "ButtonNextClose/Close", "SeasonEventCelebrateDialog/ButtonNext", "MedalGainDialog/ButtonNext",
				"Dialog_MissionMansionGetKey(Clone)/Cancel", "Dialog_MissionMansionRequestClear(Clone)/OK", "Dialog_MissionMansionUnlockRoom(Clone)/Cancel" })
				if (Shown(tap)) { UICamera.Click(GameObject.Find(tap)); return false; }
			if (frame++ % 60 == 0) Program.Command("tap View_MissionMansionMissionListItem(Clone)");
			return Shown("Buttons/Stage1/Hintlabel") || Shown("Buttons/Stage2/Hintlabel");
		}, "a finger on a mission row shows no stage hint");
		Assert.Contains(new[] { "Buttons/Stage1/Hintlabel", "Buttons/Stage2/Hintlabel" }, h => Shown(h) && GameObject.Find(h).GetComponent<UILabel>().text.Length > 0);
		ViewTests.Until(() => {
			foreach (string tap in new[] { "ButtonNextClose/Next", "ButtonNextClose/Close", "SeasonEventCelebrateDialog/ButtonNext", "MedalGainDialog/ButtonNext",
				"Dialog_MissionMansionGetKey(Clone)/Cancel", "Dialog_MissionMansionRequestClear(Clone)/OK", "Dialog_MissionMansionUnlockRoom(Clone)/Cancel", "Screen/CancelButton", "Screen/MapButton" })
				if (Shown(tap)) { UICamera.Click(GameObject.Find(tap)); break; }
			return !Shown("SeasonEvent6Dialog(Clone)");
		}, "the mansion does not close");
		Assert.True(GameMain.Instance.mPlayer.Event6SaveData.IsTutorialCompleted(Event6SaveData.TUTORIAL.TUTO_ROOT_OPEN));
		GameStateMap map = (GameStateMap)GameObject.Find("GameStateMain").GetComponent<GameStateMain>().mGameState;
		ViewTests.Until(() => map.IsEnableButton() && Shown("Event") && Shown("TrialEvent"), "the map does not get its event buttons back");
	}

	[Fact]
	public void MissionMansionRoomsKeepEachScenarioOnceWhenTheEventIsReadAgain()
	{
		MapWithEvents(5);
		ViewTests.TapUntil("Event", () => Shown("Dialog_MissionMansionTutorial(Clone)"), "the mansion does not open");
		// the game reads the event's info again for each stage and dialog: room 1 keeps one copy of each of its scenarios
		MissionMansionRoomInfo room = GameMain.Instance.mEventInfo.GetSeasonEvent6DialogInfo().GetRoomInfo(1);
		int[] counts = { room.mInRoomScenarios.Count, room.mMissionClearScenarios.Count, room.mCompleteScenarios.Count };
		Assert.True(counts[0] > 0);
		GameMain.Instance.mEventInfo.GetSeasonEvent6DialogInfo();
		Assert.Equal(counts, new[] { room.mInRoomScenarios.Count, room.mMissionClearScenarios.Count, room.mCompleteScenarios.Count });
	}

	[Fact]
	public void BingoCancelOnACellsLevelInfoBringsTheCardBack()
	{
		MapWithEvents(1);
		ViewTests.TapUntil("Event", () => Shown("FrontPanel/Board/Tap"), "the bingo card does not open");
		ViewTests.TapUntil("FrontPanel/Board/Tap", () => !Shown("FrontPanel/Board"), "the first board stays");
		ViewTests.TapUntil("CellButton_4", () => Shown("StageInfoDialog/ButtonCancel"), "cell 4 does not open");
		RuleTutorialSkipped();
		ViewTests.TapUntil("StageInfoDialog/ButtonCancel", () => !Shown("StageInfoDialog"), "the level info stays");
		// the card takes taps again: cell 4 opens once more
		ViewTests.TapUntil("CellButton_4", () => Shown("StageInfoDialog/ButtonPlay"), "the card stays frozen");
	}

	// The bingo's reward track: its left arrow shows the earlier rewards, its right arrow the later ones (the track moves left).
	[Fact]
	public void BingoRewardListsArrowsScrollTowardTheirSide()
	{
		MapWithEvents(1);
		ViewTests.TapUntil("Event", () => Shown("FrontPanel/Board/Tap"), "the bingo card does not open");
		ViewTests.TapUntil("FrontPanel/Board/Tap", () => !Shown("FrontPanel/Board"), "the first board stays");
		SeasonEventRewardList list = UnityEngine.Object.FindObjectOfType<SeasonEventRewardList>();
		Transform track = list.GetComponentInChildren<UIScrollView>().transform;
		float x = track.localPosition.x;
		list.OnArrowPushed(Util.CreateJellyImageButton("arrowR", list.gameObject, null).gameObject);
		Assert.Equal(x - 60f, track.localPosition.x);
		list.OnArrowPushed(Util.CreateJellyImageButton("arrowL", list.gameObject, null).gameObject);
		Assert.Equal(x, track.localPosition.x);
	}

	[Fact]
	public void DungeonCancelOnAStagesLevelInfoBringsTheMapBack()
	{
		MapWithEvents(4);
		ViewTests.TapUntil("Event", () => Shown("View_DungeonTutorial/Board/Tap"), "the dungeon does not open");
		ViewTests.TapUntil("View_DungeonTutorial/Board/Tap", () => Shown("FrontPanel/TutorialFinger"), "the first boards stay");
		// its first route, which the tutorial's finger points at, opens stage 1
		ViewTests.TapUntil("FrontPanel/root_0_0", () => Shown("StageInfoDialog/ButtonCancel"), "the first route does not open stage 1");
		RuleTutorialSkipped();
		ViewTests.TapUntil("StageInfoDialog/ButtonCancel", () => !Shown("StageInfoDialog"), "the level info stays");
		ViewTests.TapUntil("MapContainer/stage_0", () => Shown("StageInfoDialog/ButtonPlay"), "the dungeon stays frozen");
	}

	// Back from the rally's first stage (the event's own) the map is on the player's page, not on the map that its number would name.
	[Fact]
	public void RallyStageLostComesBackToTheMapOnThePlayersPage()
	{
		MapWithEvents(2);
		ViewTests.TapUntil("Event", () => Shown("Course/Stage_0"), "the rally does not open");
		ViewTests.TapUntil("Course/Stage_0", () => Shown("StageInfoDialog/ButtonPlay"), "stage 1 does not open");
		RuleTutorialSkipped();
		Played("stage's tutorial").OnForceLose();
		GameStateMain main = GameObject.Find("GameStateMain").GetComponent<GameStateMain>();
		ViewTests.Until(() => main.mGameState is GameStateMap && main.mGameState.isLoadFinished(), "the map does not come back");
		Player player = GameMain.Instance.mPlayer;
		Assert.Equal(player.MapNumber(player.PlayableMaxLevel), ((GameStateMap)main.mGameState).GetCurrentMapPageData().pageIndex);
	}

	[Fact]
	public void MailsMessageCardShowsItsStoryAndGoListsTheCardsTaken()
	{
		MapWithEvents(1);
		ViewTests.TapUntil("Mail", () => Shown("GiftDialog/GiftItemList/ListParentObject/List/ItemList/Item0/ReceiveButton"), "the mailbox does not open");
		// the support's first gift is a message card: its story shows its line
		UILabel line = null;
		ViewTests.TapUntil("Item0/ReceiveButton", () => (line = GameObject.Find("MessageCardStoryDemo/StoryAnchorBottom/Balloon/BalloonText")?.GetComponent<UILabel>()) != null && line.text.Length > 0, "the card's story shows no line");
		ViewTests.Until(() => Shown("Footer_GiftDialog(Clone)/Go") && !Shown("MessageCardStoryDemo"), "the card's story does not end");
		// Go lists the card taken, whose Read shows its story again
		ViewTests.TapUntil("Footer_GiftDialog(Clone)/Go", () => Shown("MessageCardListDialog/MessageCardItemList/ListParentObject/List/ItemList/Item0/View_MessageCard(Clone)/Group/Read"), "Go does not list the card");
		Assert.False(Shown("MessageCardListDialog/MessageCardItemList/ListParentObject/List/ItemList/Item1"));
		ViewTests.TapUntil("View_MessageCard(Clone)/Group/Read", () => Shown("MessageCardListDialog/FrontPanel/MessageCardStoryDemo/StoryAnchorBottom/Balloon/BalloonText"), "the card's story does not open from the list");
	}

	[Fact]
	public void MyPageShowsThePlayersNumbers()
	{
		MapWithEvents(1);
		Player player = GameMain.Instance.mPlayer;
		player.MaxScore = 12345;
		ViewTests.TapUntil("Menu", () => Shown("MainMenu_Icon_MyData"), "the menu does not open");
		ViewTests.TapUntil("MainMenu_Icon_MyData", () => Shown("PlayData/HighScore/Score"), "my page does not open");
		Assert.Equal("12345", GameObject.Find("PlayData/HighScore/Score").GetComponent<UILabel>().text);
		Assert.Matches(@"^\d+h \d+m \d+s$", GameObject.Find("PlayData/PlayTime/Score").GetComponent<UILabel>().text);
	}

	[Fact]
	public void TreasureStageWonOpensTheBoxItsKeyOpens()
	{
		MapWithEvents(3);
		ViewTests.TapUntil("Event", () => Shown("SeasonEvent3Dialog/FrontPanel/Board/Tap"), "the treasure map does not open");
		// its star rewards' partner (reward 4, an accessory gift's partner) lies 18 stars ahead
		Assert.Equal(18, UnityEngine.Object.FindObjectOfType<SeasonEvent3Dialog>().GetNextPartnerStarNum(0));
		// its first boards and how-to are closed; stage 1 starts from its level info
		ViewTests.TapUntil("FrontPanel/Board/Tap", () => Shown("HowToDialog/ButtonCancel"), "the first boards stay");
		ViewTests.TapUntil("HowToDialog/ButtonCancel", () => !Shown("HowToDialog"), "the how-to stays");
		ViewTests.TapUntil("Route/stage_1", () => Shown("StageInfoDialog/ButtonPlay"), "stage 1 does not open");
		RuleTutorialSkipped();
		ViewTests.TapUntil("StageInfoDialog/ButtonPlay", () => UnityEngine.Object.FindObjectOfType<GameStatePuzzle>() != null, "the stage does not start");
		// won with three stars: key 1, which opens map 1's box, whose medal the map then gives
		PuzzleManager pm = PuzzleTests.Play(UnityEngine.Object.FindObjectOfType<GameStatePuzzle>());
		GameMain.Instance.mCurrentStage.BronzeScore = GameMain.Instance.mCurrentStage.SilverScore = GameMain.Instance.mCurrentStage.GoldScore = 50;
		pm.BeginMove(pm.GetCandy(2, 5), Def.DIR.RIGHT);
		ViewTests.TapUntil("WinDialog/ButtonNext", () => Shown("SeasonEvent3Dialog/FrontPanel/SeasonEventMedalGainDialog"), "the box does not open");
		Assert.Equal("Medal_Gain_TresureOpen", GameObject.Find("SeasonEventMedalGainDialog/Desc").GetComponent<UILabel>().text);
		Assert.Equal(3, GameMain.Instance.mPlayer.Event3SaveData.GetTotalStar());
		// stage 2, then map 2's stage 4 (map 2 lies right of map 1), won with three stars: nine stars give key 2, which opens map 1's stage 3
		TreasureStageWon("Route/stage_2");
		TreasureMapTapUntil("Arrow_R", () => Shown("Map_2/Route/stage_4"), "map 2 does not open");
		TreasureStageWon("Route/stage_4");
		TreasureMapTapUntil("Arrow_L", () => Shown("Map_1/Route/stage_3"), "map 1 does not come back");
		TreasureMapTapUntil("Route/stage_3", () => Shown("StageInfoDialog/ButtonPlay"), "stage 3 does not open");
	}

	// The celebration given a sprite name (not an image maker) shows that sprite from the HUD's atlas.
	[Fact]
	public void CelebrationWithASpriteNameShowsItsIcon()
	{
		ViewTests.Map(false);
		SeasonEventCelebrateDialog2 dialog = Util.CreateGameObject("SeasonEventCelebrateDialog2", GameObject.Find("GameStateMapRoot")).AddComponent<SeasonEventCelebrateDialog2>();
		dialog.Init("213", "title", "desc");
		ViewTests.Until(() => Shown("SeasonEventCelebrateDialog2/Icon1"), "no icon");
		Assert.NotNull(GameObject.Find("SeasonEventCelebrateDialog2/Icon1").GetComponent<UISprite>().atlas);
	}

	// On the treasure map: what a win gained is shown and closed, then NAME is tapped, until `done`.
	static void TreasureMapTapUntil(string name, Func<bool> done, string what)
	{
		ViewTests.Until(() => {
			foreach (string tap in new[] { "SeasonEventMedalGainDialog/ButtonNext", "SeasonEventCelebrateDialog/ButtonCancel", name })
				if (!done() && Shown(tap)) { UICamera.Click(GameObject.Find(tap)); break; }
			return done();
		}, what);
	}

	// A treasure stage opened from its button and won with three stars (its targets lowered under one match), back to the treasure map.
	static void TreasureStageWon(string stage)
	{
		TreasureMapTapUntil(stage, () => Shown("StageInfoDialog/ButtonPlay"), stage + " does not open");
		ViewTests.TapUntil("StageInfoDialog/ButtonPlay", () => UnityEngine.Object.FindObjectOfType<GameStatePuzzle>() != null, "the stage does not start");
		GameStatePuzzle puzzle = UnityEngine.Object.FindObjectOfType<GameStatePuzzle>();
		PuzzleManager pm = PuzzleTests.Play(puzzle);
		GameMain.Instance.mCurrentStage.BronzeScore = GameMain.Instance.mCurrentStage.SilverScore = GameMain.Instance.mCurrentStage.GoldScore = 50;
		for (int y = 1; y <= 9 && !puzzle.mIsWin; y++)
			for (int x = 1; x <= 8 && !puzzle.mIsWin; x++) {
				pm.BeginMove(pm.GetCandy(x, y), Def.DIR.RIGHT);
				ViewTests.Until(() => pm.IsMovable() || puzzle.mIsWin, "no move");
			}
		ViewTests.TapUntil("WinDialog/ButtonNext", () => Shown("SeasonEvent3Dialog"), "the treasure map does not come back");
	}

	[Fact]
	public void MountainOpensAGradeWhoseStageWinAndLossComeBack()
	{
		MapWithEvents(1);
		ViewTests.TapUntil("TrialEvent", () => Shown("TrialEventDialog/Grade"), "the mountain does not open");
		// its first message is skipped; the normal grade opens the mountain's map with stage 1's level info
		ViewTests.Until(() => Shown("TrialEventMessageDialog/ButtonSkip"), "no first message");
		ViewTests.TapUntil("TrialEventMessageDialog/ButtonSkip", () => !Shown("TrialEventMessageDialog"), "the message stays");
		ViewTests.TapUntil("NormalButton", () => Shown("Map/ScrollObject/StageInfoDialog"), "the normal grade does not open its map");
		RuleTutorialSkipped();
		ViewTests.TapUntil("Map/ScrollObject/PlayButton", () => UnityEngine.Object.FindObjectOfType<GameStatePuzzle>() != null, "the stage does not start");
		// won (its target below one match): the mountain's map opens again, on stage 2
		GameStatePuzzle puzzle = UnityEngine.Object.FindObjectOfType<GameStatePuzzle>();
		PuzzleManager pm = PuzzleTests.Play(puzzle);
		GameMain.Instance.mCurrentStage.BronzeScore = 50;
		pm.BeginMove(pm.GetCandy(2, 5), Def.DIR.RIGHT);
		ViewTests.TapUntil("WinDialog/ButtonNext", () => Shown("Map/ScrollObject/PlayButton"), "the mountain's map does not open after the win");
		TrialEventGradeSaveData normal = GameMain.Instance.mPlayer.TrialEventSaveData.GradeSaveData[0];
		Assert.True(normal.StageData[0].Clear);
		ViewTests.Until(() => normal.PlayableLevel == 1 && GameMain.Instance.mCurrentStage.StageNumber == 2, "stage 2 is not next");
		// lost: the map takes the climb back to stage 1
		ViewTests.TapUntil("Map/ScrollObject/PlayButton", () => UnityEngine.Object.FindObjectOfType<GameStatePuzzle>() != null, "stage 2 does not start");
		PuzzleTests.Play(UnityEngine.Object.FindObjectOfType<GameStatePuzzle>());
		UnityEngine.Object.FindObjectOfType<GameStatePuzzle>().OnForceLose();
		ViewTests.Until(() => Shown("Map/ScrollObject/TrialEventMessageDialog"), "the mountain's map does not tell the loss");
		Assert.Equal(0, GameMain.Instance.mPlayer.TrialEventSaveData.GradeSaveData[0].PlayableLevel);
		Assert.Equal(1, GameMain.Instance.mPlayer.TrialEventSaveData.TotalLose);
	}

	// A cleared grade's rewards (the normal grade's 2 medals) are handed out once, however often the map asks for them.
	[Fact]
	public void MountainGradeClearedGivesItsMedalsOnce()
	{
		MapWithEvents(1);
		GameStateMap map = (GameStateMap)GameObject.Find("GameStateMain").GetComponent<GameStateMain>().mGameState;
		System.Collections.Generic.List<TrialEventInfo> events;
		GameMain.Instance.GetTrialEventList(out events);
		TrialEventDialogInfo info = events[0].GetTrialEventDialogInfo(GameMain.Instance.mPlayer);
		TrialEventSaveData save = new TrialEventSaveData();
		save.ResetEventSaveData(info);
		foreach (TrialEventStageSaveData stage in save.GradeSaveData[0].StageData) stage.UpdateData(true, 3, 1000);
		System.Reflection.MethodInfo gifts = typeof(GameStateMap).GetMethod("AddTrialEventGiftItem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		object[] grade = { info, save, Def.TRIAL_MOUNTAIN_GRADE.NORMAL };
		Assert.Contains((System.Collections.Generic.List<GiftItem>)gifts.Invoke(map, grade), g => g.Kind == 9 && g.Quantity == 2);
		Assert.Empty((System.Collections.Generic.List<GiftItem>)gifts.Invoke(map, grade));
	}

	[Fact]
	public void SpecialStageWonGivesItsPartnerWhoseDownloadALoadingLists()
	{
		MapWithEvents(1, 3);
		Player player = GameMain.Instance.mPlayer;
		// its demo plays, then its stage's level info; a loss brings it back with the box still closed
		ViewTests.TapUntil("TrialEvent", () => Shown("StageInfoDialog/ButtonPlay"), "the special stage does not open its level info");
		RuleTutorialSkipped();
		ViewTests.TapUntil("StageInfoDialog/ButtonPlay", () => UnityEngine.Object.FindObjectOfType<GameStatePuzzle>() != null, "the stage does not start");
		PuzzleTests.Play(UnityEngine.Object.FindObjectOfType<GameStatePuzzle>());
		UnityEngine.Object.FindObjectOfType<GameStatePuzzle>().OnForceLose();
		ViewTests.Until(() => Shown("StageInfoDialog/ButtonPlay"), "the loss does not come back to the special stage");
		Assert.False(player.TrialEvent3SaveData.CollectBox);
		// won: the box is collected and its partner (86) sent to the mailbox
		ViewTests.TapUntil("StageInfoDialog/ButtonPlay", () => UnityEngine.Object.FindObjectOfType<GameStatePuzzle>() != null, "the stage does not start again");
		PuzzleManager pm = PuzzleTests.Play(UnityEngine.Object.FindObjectOfType<GameStatePuzzle>());
		GameMain.Instance.mCurrentStage.BronzeScore = 50;
		pm.BeginMove(pm.GetCandy(4, 3), Def.DIR.RIGHT);
		ViewTests.TapUntil("WinDialog/ButtonNext", () => Shown("CelebrateDialog/ButtonCancel"), "the special stage does not give its reward");
		Assert.True(player.TrialEvent3SaveData.GetPartner);
		Assert.Contains(player.CheckPartnerInGift(), g => g.ItemID == 86);
		// a loading lists the partner's download (by its animations' root folder)
		Assert.Contains("Companion/c86", GameMain.CreateNeedDLFileByCompanion(GameMain.Instance.mCompanionData, player.Companion, player.CheckPartnerInGift(), new System.Collections.Generic.List<MusicDLInfo>()));
	}

	[Fact]
	public void PlanetTourWinMovesOnItsRouteAndALossTakesItBack()
	{
		MapWithEvents(1, 4);
		Player player = GameMain.Instance.mPlayer;
		// its first messages and help page are closed; its first planet's level info comes
		ViewTests.TapUntil("TrialEvent", () => Shown("TrialEventDialog/rewardUpObject"), "the planet tour does not open");
		ViewTests.Until(() => {
			foreach (string close in new[] { "TrialEventMessageDialog/ButtonCancel", "HelpPageDialog/ButtonCancel" })
				if (Shown(close)) UICamera.Click(GameObject.Find(close));
			return Shown("StageInfoDialog/ButtonPlay");
		}, "the first planet's level info does not come");
		// won: the tour's first stage is cleared and the route goes on to the second
		// Play starts the stage; its key tutorial is read through
		GameStatePuzzle puzzle = Played("key tutorial");
		PuzzleManager pm = puzzle.mPuzzleManager;
		GameMain.Instance.mCurrentStage.BronzeScore = 50;
		pm.BeginMove(pm.GetCandy(2, 5), Def.DIR.RIGHT);
		ViewTests.TapUntil("WinDialog/ButtonNext", () => Shown("StageInfoDialog/ButtonPlay"), "the win does not come back to the tour");
		Assert.True(player.TrialEvent4SaveData.StageData[0][0].Clear);
		Assert.Equal(1, player.TrialEvent4SaveData.PlayableLevel);
		// lost on the second: the tour tells it and takes the route back to its first planet
		ViewTests.TapUntil("StageInfoDialog/ButtonPlay", () => UnityEngine.Object.FindObjectOfType<GameStatePuzzle>() != null, "stage 2 does not start");
		PuzzleTests.Play(UnityEngine.Object.FindObjectOfType<GameStatePuzzle>());
		UnityEngine.Object.FindObjectOfType<GameStatePuzzle>().OnForceLose();
		ViewTests.Until(() => Shown("TrialEventMessageDialog/ButtonCancel"), "the tour does not tell the loss");
		Assert.Equal(1, player.TrialEvent4SaveData.TotalLose);
		ViewTests.TapUntil("TrialEventMessageDialog/ButtonCancel", () => Shown("StageInfoDialog/ButtonPlay"), "the tour does not go on after the loss");
		Assert.Equal(0, player.TrialEvent4SaveData.PlayableLevel);
	}

	// The tour ended at its goal (its last planet cleared): each key held opens one box left, once.
	[Fact]
	public void PlanetTourEndedAtItsGoalSpendsItsKeysOnce()
	{
		MapWithEvents(1, 4);
		Player player = GameMain.Instance.mPlayer;
		System.Collections.Generic.List<TrialEventInfo> events;
		GameMain.Instance.GetTrialEventList(out events);
		TrialEventInfo ev = events[0];
		PlanetTourEventDialogInfo info = ev.GetPlanetTourDialogInfo(player);
		PlanetTourEventSaveData save = player.TrialEvent4SaveData = new PlanetTourEventSaveData();
		save.ResetEventSaveData(ev.eventBaseInfo.Id, info.PlanetTourInfo);
		save.PlayableLevel = (short)(PlanetTourEventDialogInfo.PlayableLevelMax - 1);
		save.StageData[save.GetMapNo()][save.PlayableLevel].UpdateData(true, 3, 1000);
		// one key, two boxes left: one box opens, and the next pass opens none
		for (int i = 2; i < save.GetRewardList.Count; i++) save.GetReward(i);
		save.AddKey();
		long gifts = player.GotGifts;
		PlanetTourEventDialog.RewardConvert(ref ev, out info, out save);
		PlanetTourEventDialog.RewardConvert(ref ev, out info, out save);
		Assert.Equal(gifts + 1, player.GotGifts);
	}

	// The dungeon's first stage, started from its first route; its cookie tutorial is read through, then played until a cookie is crushed.
	GameStatePuzzle DungeonStagePlayed(out string track)
	{
		MapWithEvents(4);
		ViewTests.TapUntil("Event", () => Shown("View_DungeonTutorial/Board/Tap"), "the dungeon does not open");
		ViewTests.TapUntil("View_DungeonTutorial/Board/Tap", () => Shown("FrontPanel/TutorialFinger"), "the first boards stay");
		track = GameObject.Find("DescBoard/Desc").GetComponent<UILabel>().text;
		ViewTests.TapUntil("FrontPanel/root_0_0", () => Shown("StageInfoDialog/ButtonPlay"), "the first route does not open stage 1");
		RuleTutorialSkipped();
		GameStatePuzzle puzzle = Played("cookie tutorial");
		// swaps until a cookie is crushed
		SwapUntil(puzzle, () => puzzle.mPuzzleManager.mChocoChipCookieNum > 0 || puzzle.mIsLose);
		Assert.True(puzzle.mPuzzleManager.mChocoChipCookieNum > 0, "no cookie crushed");
		return puzzle;
	}

	// Swaps along the board (its target out of reach unless lowered) until done; its spawn points drop cookies.
	static void SwapUntil(GameStatePuzzle puzzle, Func<bool> done)
	{
		PuzzleManager pm = puzzle.mPuzzleManager;
		for (int pass = 0; pass < 3; pass++)
			for (int y = 1; y <= 9; y++)
				for (int x = 1; x <= 8; x++) {
					if (done()) return;
					pm.BeginMove(pm.GetCandy(x, y), Def.DIR.RIGHT);
					ViewTests.Until(() => pm.IsMovable() || puzzle.mIsWin || puzzle.mIsLose, "no move");
				}
	}

	[Fact]
	public void DungeonStageWonGivesTheCookiesCrushedToTheTrack()
	{
		string track;
		GameStatePuzzle puzzle = DungeonStagePlayed(out track);
		// then swaps until it is won
		PuzzleManager pm = puzzle.mPuzzleManager;
		GameMain.Instance.mCurrentStage.BronzeScore = GameMain.Instance.mCurrentStage.SilverScore = GameMain.Instance.mCurrentStage.GoldScore = 50;
		SwapUntil(puzzle, () => puzzle.mIsWin);
		// the win shows the cookies gained, which the event keeps; back on the dungeon's map its track moves
		ViewTests.TapUntil("WinDialog/ButtonNext", () => Shown("CookieGainDialog/ButtonCancel"), "the cookie gain dialog does not show");
		Assert.Equal(pm.mChocoChipCookieNum, GameMain.Instance.mPlayer.Event5SaveData.CookieNum);
		// closed (ten cookies or more first go through the gem double-up's tutorial, free)
		ViewTests.Until(() => {
			foreach (string tap in new[] { "TutMessageDialog/ButtonNext", "TutMessageDialog/ButtonSkip", "ConfirmDialog/ButtonDoubleUp", "CookieGainDialog/ButtonDoubleUp", "CookieGainDialog/ButtonCancel" })
				if (Shown(tap)) { UICamera.Click(GameObject.Find(tap)); break; }
			return !Shown("CookieGainDialog");
		}, "the cookie gain dialog stays");
		// its tutorial's board on the cookies gained and the rewards they reach are closed
		ViewTests.Until(() => {
			foreach (string tap in new[] { "View_DungeonTutorial/Board/Tap", "SeasonEventCelebrateDialog/ButtonCancel", "SeasonEventMedalGainDialog/ButtonNext" })
				if (Shown(tap)) { UICamera.Click(GameObject.Find(tap)); break; }
			return Shown("DescBoard/Desc") && GameObject.Find("DescBoard/Desc").GetComponent<UILabel>().text != track;
		}, "the track does not move");
	}

	[Fact]
	public void DungeonStageCountsTheCookiesCrushedOnItsHudAndALossTellsThem()
	{
		string track;
		GameStatePuzzle puzzle = DungeonStagePlayed(out track);
		PuzzleManager pm = puzzle.mPuzzleManager;
		// the crushed cookies fly to the HUD's cookie count, which comes to the cookies crushed
		ViewTests.Until(() => Shown("HudRoot/ChocoChipCookieHudParts/ChocoTipNum") && pm.mCollectChocoChipBusy == 0
			&& Program.Number(GameObject.Find("ChocoTipNum").GetComponent<NumberImageString>()) == pm.mChocoChipCookieNum, "the HUD does not count the cookies crushed");
		// out of moves: the lose dialog tells the cookies lost
		pm.mMoves = 1;
		SwapUntil(puzzle, () => puzzle.mIsLose);
		ViewTests.Until(() => Shown("LostCookieNum"), "the lose dialog does not tell the cookies lost");
		Assert.Equal(pm.mChocoChipCookieNum, Program.Number(GameObject.Find("LostCookieNum").GetComponent<NumberImageString>()));
	}
}
