using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class PuzzleTests : IDisposable
{
	public void Dispose()
	{
		EnginePlayer.Reset();
	}

	// The puzzle state as the map starts it, under the first scene's UI root, with a player, options, sound and a companion.
	internal static GameStatePuzzle StartStage(int stage, bool tutorialsDone)
	{
		EnginePlayer.Reset();
		EnginePlayer.DataFolder = Path.Combine(Path.GetTempPath(), "puzzle-" + Guid.NewGuid().ToString("N"));
		Network.NetworkConstants = NetworkConstants_Android.Load();
		// the start and rule dialogs' atlases, downloaded on the way to the map
		string dl = Path.Combine(JALTAROUnity.getResourceDLPath(), "Asset");
		Directory.CreateDirectory(dl);
		foreach (string f in new[] { "hudrule.dat", "hudtutorial.dat" })
			File.Copy(Path.Combine(GameServer.Program.DefaultData(), "asdjp/v1560/DL/Asset", f), Path.Combine(dl, f));
		GameObject ui = new GameObject("UI Root (2D)");
		GameObject cam = new GameObject("Camera");
		cam.transform.parent = ui.transform;
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<UICamera>();
		new GameObject("StateUIRoot").transform.parent = ui.transform;
		new GameObject("SoundManager").AddComponent<SoundManager>();
		GameMain game = SingletonMonoBehaviour<GameMain>.Instance;
		game.enabled = false;
		game.mPlayer = Player.CreateForNewPlayer();
		game.mPlayer.CurrentLevel = stage;
		if (tutorialsDone)
			foreach (Def.TUTORIAL_INDEX t in Enum.GetValues(typeof(Def.TUTORIAL_INDEX))) game.mPlayer.TutorialComplete(t);
		game.mOptions = Options.CreateForNewPlayer();
		game.mPlayerMetaData = new PlayerMetaData();
		game.mCompanionData.Add(new CompanionData());
		game.mCurrentStage = null;
		// the same refills every run
		UnityEngine.Random.InitState(1);
		return new GameObject("GameStatePuzzle").AddComponent<GameStatePuzzle>();
	}

	internal static void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 1200 && !done(); i++) EnginePlayer.RunFrame();
		Assert.True(done(), "not reached in 1200 frames");
	}

	internal static PuzzleManager Play(GameStatePuzzle state)
	{
		RunUntil(() => state.mPuzzleManager != null && state.mPuzzleManager.IsMovable());
		return state.mPuzzleManager;
	}

	[Fact]
	public void StageIsReadFromItsJsonAsTheMapLoadsIt()
	{
		GameStatePuzzle state = StartStage(1, true);
		StageData.ClearCache();
		Dictionary<int, IStageData> got = new Dictionary<int, IStageData>();
		foreach (int n in new[] { 1, 3, 99 })
			state.StartCoroutine(StageData.CreateAsync(n, "", (stage, e) => got[stage] = e.StageData));
		EnginePlayer.RunFrame();

		IStageData s1 = got[1];
		Assert.Equal(1, s1.StageNumber);
		Assert.Equal(11, s1.Width);
		Assert.Equal(11, s1.Height);
		Assert.Equal(15, s1.LimitMoves);
		Assert.Equal(Def.STAGE_WIN_CONDITION.SCORE, s1.StageType.ToWin());
		Assert.Equal(Def.STAGE_LOSE_CONDITION.MOVES, s1.StageType.ToLose());
		Assert.Equal(500, s1.BronzeScore);
		Assert.Equal(Def.TILE_KIND.COLOR3, s1.GetTile(1, 1).Kind);
		Assert.Equal(Def.TILE_KIND.NONE, s1.GetTile(0, 0).Kind);
		Assert.Equal(Def.TILE_KIND.SPAWN, s1.GetAttributeTile(1, 10).Kind);
		s1.OverwriteLimitMoves = 30;
		Assert.Equal(30, s1.LimitMoves);

		IStageData s3 = got[3];
		Assert.Equal(25, s3.LimitMoves);
		Assert.Equal(Def.STAGE_WIN_CONDITION.CLEAN, s3.StageType.ToWin());
		Assert.Equal(Def.TILE_KIND.BLUE_PAPER, s3.GetAttributeTile(5, 5).Next.Kind);
		Assert.Null(s3.GetAttributeTile(1, 1).Next);
		Assert.Null(got[99]);
	}

	[Fact]
	public void SwapMakingThreeIsCrushedAndScoredOtherwiseSwappedBack()
	{
		PuzzleManager pm = Play(StartStage(1, true));
		Assert.Equal(15, pm.mMoves);
		PuzzleTile a = pm.GetCandy(3, 3), b = pm.GetCandy(4, 3);
		Assert.NotEqual(a.getKind(), b.getKind());
		pm.BeginMove(a, Def.DIR.RIGHT);
		Assert.False(pm.IsMovable());
		RunUntil(pm.IsMovable);
		Assert.Same(a, pm.GetCandy(3, 3));
		Assert.Same(b, pm.GetCandy(4, 3));
		Assert.Equal(15, pm.mMoves);
		Assert.Equal(0, pm.mScore);

		// nothing to swap with beyond the board's edge
		pm.BeginMove(pm.GetCandy(9, 3), Def.DIR.RIGHT);
		Assert.True(pm.IsMovable());

		// row 5 reads 1 0 1 0 0: the 0 moved right makes three
		PuzzleTile c = pm.GetCandy(2, 5);
		pm.BeginMove(c, Def.DIR.RIGHT);
		RunUntil(pm.IsMovable);
		Assert.Equal(14, pm.mMoves);
		Assert.True(pm.mScore > 0);
		// the HUD's numbers follow: moves left, score, the target score
		Assert.Equal("14", GameObject.Find("HudRoot/Limit").GetComponent<UILabel>().text);
		Assert.Equal(pm.mScore.ToString(), GameObject.Find("HudRoot/Score").GetComponent<UILabel>().text);
		Assert.Equal("500", GameObject.Find("HudRoot/Target").GetComponent<UILabel>().text);
		for (int y = 1; y <= 9; y++)
			for (int x = 1; x <= 9; x++) {
				Assert.NotNull(pm.GetCandy(x, y));
				Assert.NotSame(c, pm.GetCandy(x, y));
				Assert.False(pm.IsThreeOrMoreGather(new IntVector2(x, y)));
			}
	}

	// A board whose only swap is between two tiles waiting on spawn points (row 10), neither of which is lifted, is reshuffled.
	[Fact]
	public void BoardWhoseOnlySwapIsBetweenSpawnPointsIsReshuffled()
	{
		PuzzleManager pm = Play(StartStage(3, true));
		for (int y = 1; y <= 10; y++)
			for (int x = 1; x <= 9; x++) {
				// (x + y) % 5 holds no swap; row 10 reads 4 4 _ 4: its fourth tile moved left makes three
				PuzzleTile t = pm.GetCandy(x, y);
				t.changeColorForInitialShuffle(Def.TILE_KIND.COLOR0 + (y == 10 && x != 3 && x < 5 ? 4 : (x + y) % 5));
				pm.PlaceCandy(new IntVector2(x, y), t);
			}
		// a swap that matches nothing goes back, and the board is looked at again
		pm.BeginMove(pm.GetCandy(1, 1), Def.DIR.RIGHT);
		RunUntil(() => pm.Shuffling);
	}

	// Stage 1 with one move (the map's override), spent on a match worth less than the target.
	static GameStatePuzzle LoseStageOne()
	{
		GameStatePuzzle.STAGE_LIMIT_TIMES_OR_MOVES = 1;
		try {
			GameStatePuzzle state = StartStage(1, true);
			PuzzleManager pm = Play(state);
			Assert.Equal(1, pm.mMoves);
			pm.BeginMove(pm.GetCandy(2, 5), Def.DIR.RIGHT);
			RunUntil(() => state.mIsLose);
			return state;
		} finally {
			GameStatePuzzle.STAGE_LIMIT_TIMES_OR_MOVES = 0;
		}
	}

	[Fact]
	public void StageIsWonWhenItsGoalIsMetAndLostWhenItsMovesRunOut()
	{
		GameStatePuzzle state = LoseStageOne();
		EnginePlayer.RunFrame();
		Assert.Equal(0, state.mPuzzleManager.mMoves);
		Assert.False(state.mIsWin);
		Assert.Equal(GameStatePuzzle.STATE.LOSE_DIALOG, state.mState.GetStatus());
		PlayerStageData psd;
		Assert.False(GameMain.Instance.mPlayer.GetStageData(1, out psd));

		// the stage the map loaded, its target below one match; its first move spends a heart, kept for a quit
		state = StartStage(1, true);
		GameMain.Instance.mCurrentStage = StageData.Load(1);
		GameMain.Instance.mCurrentStage.BronzeScore = 50;
		PuzzleManager won = Play(state);
		Player player = GameMain.Instance.mPlayer;
		int hearts = player.LifeCount;
		won.BeginMove(won.GetCandy(2, 5), Def.DIR.RIGHT);
		RunUntil(() => state.mIsWin);
		Assert.Equal(14, won.mMoves);
		Assert.False(state.mIsLose);
		Assert.True(won.IsGameFinished());
		Assert.Equal(hearts - 1, player.LifeCount);
		Assert.Equal(1, PlayerPrefs.GetInt(Player.PPKEY_LIFE, 0));
		// the clear is saved once the heart is given back
		RunUntil(() => state.mState.GetStatus() == GameStatePuzzle.STATE.WIN_DIALOG);
		Player saved = GameMain.LoadPlayerData(Application.persistentDataPath, Constants.PLAYER_FILE, Constants.PLAYER_FILE_HASH, false, GameMain.Instance.ComicDatas);
		Assert.Equal(hearts, saved.LifeCount);
		Assert.True(saved.GetStageData(1, out psd));
		Assert.Equal(won.mScore, psd.HightScore);

		// a jelly stage past its target is not won while jelly is left; a match over jelly clears it
		state = StartStage(3, true);
		GameMain.Instance.mCurrentStage = StageData.Load(3);
		GameMain.Instance.mCurrentStage.BronzeScore = 50;
		PuzzleManager jelly = Play(state);
		Assert.Equal(9, jelly.GetPaperTiles().Length);
		Assert.Equal("9", GameObject.Find("HudRoot/Target").GetComponent<UILabel>().text);
		jelly.BeginMove(jelly.GetCandy(4, 7), Def.DIR.RIGHT);
		RunUntil(jelly.IsMovable);
		for (int i = 0; i < 30; i++) EnginePlayer.RunFrame();
		Assert.Equal(7, jelly.GetPaperTiles().Length);
		Assert.Equal("7", GameObject.Find("HudRoot/Target").GetComponent<UILabel>().text);
		Assert.True(jelly.mScore >= 50);
		Assert.False(state.mIsWin);
		Assert.True(jelly.IsMovable());
	}

	[Fact]
	public void LostStageOffersAContinueRefusedWithoutGemsAndTakenWithThem()
	{
		GameStatePuzzle state = LoseStageOne();
		LoseDialog offer = null;
		RunUntil(() => (offer = UnityEngine.Object.FindObjectOfType<LoseDialog>()) != null);
		Player player = GameMain.Instance.mPlayer;
		Assert.Equal(0, player.Dollar);
		Assert.Equal(Def.CONTINUE_STEP[0].price, offer.ContinuePrice);

		// no gems: the dialog (tapped until it has slid in) asks to buy some and the stage stays lost
		ConfirmDialog buy = null;
		RunUntil(() => { offer.OnContinuePushed(null); return (buy = UnityEngine.Object.FindObjectOfType<ConfirmDialog>()) != null; });
		RunUntil(() => { buy.OnNegativePushed(null); return UnityEngine.Object.FindObjectOfType<ConfirmDialog>() == null; });
		Assert.Equal(0, state.mPuzzleManager.mMoves);
		Assert.Equal(GameStatePuzzle.STATE.LOSE_DIALOG, state.mState.GetStatus());

		// with gems: paid, five more moves, play goes on
		player.AddDollar(25, false);
		RunUntil(() => { offer.OnContinuePushed(null); return state.mPuzzleManager.IsMovable(); });
		Assert.Equal(15, player.Dollar);
		Assert.Equal(Def.CONTINUE_STEP[0].addMove, state.mPuzzleManager.mMoves);
		Assert.Equal(1, state.mPuzzleManager.mContinueCount);
		Assert.Null(UnityEngine.Object.FindObjectOfType<LoseDialog>());
		Assert.False(state.mIsLose);
	}

	[Fact]
	public void TutorialStartsOnceAndItsCompletionIsSavedWithThePlayer()
	{
		StartStage(1, false);
		GameMain game = GameMain.Instance;
		TutorialManager tut = game.mTutorial;
		Assert.True(tut.IsTutorialStart(Def.TUTORIAL_INDEX.PROLOGUE));
		tut.TutorialStart(Def.TUTORIAL_INDEX.PROLOGUE);
		Assert.True(tut.IsTutorialPlaying());
		Assert.False(tut.IsTutorialStart(Def.TUTORIAL_INDEX.LEVEL1_AFTER));
		tut.TutorialComplete(Def.TUTORIAL_INDEX.PROLOGUE);
		Assert.False(tut.IsTutorialPlaying());
		Assert.False(tut.IsTutorialStart(Def.TUTORIAL_INDEX.PROLOGUE));
		Assert.True(tut.IsTutorialStart(Def.TUTORIAL_INDEX.LEVEL1_AFTER));

		game.SavePlayerData(game.mPlayer);
		game.mPlayer = GameMain.LoadPlayerData(Application.persistentDataPath, Constants.PLAYER_FILE, Constants.PLAYER_FILE_HASH, false, game.ComicDatas);
		Assert.True(game.mPlayer.IsTutorialCompleted(Def.TUTORIAL_INDEX.PROLOGUE));
		Assert.False(new TutorialManager(game).IsTutorialStart(Def.TUTORIAL_INDEX.PROLOGUE));
		game.mPlayer = Player.CreateForNewPlayer();
		Assert.True(new TutorialManager(game).IsTutorialStart(Def.TUTORIAL_INDEX.PROLOGUE));
	}

	[Fact]
	public void AddMovesTutorialAfterTwoLossesEndsWithTheBoosterAndGivesTheBoardBack()
	{
		GameStatePuzzle state = StartStage(7, false);
		GameMain game = GameMain.Instance;
		TutorialManager tut = game.mTutorial;
		game.mPlayerMetaData.Init(7, game.mPlayer);
		for (int i = 0; i < 2; i++) game.mPlayerMetaData.Update(7, 18, 0, 0, new Dictionary<Def.BOOSTER_KIND, int>(), new Dictionary<Def.TILE_KIND, int>(), game.mPlayer, false, -1);
		// its messages' Next until the arrow points at the booster, which the tutorial gives
		RunUntil(() => { TutorialMessageDialog m = UnityEngine.Object.FindObjectOfType<TutorialMessageDialog>(); if (m != null) m.OnNextPushed(); return tut.mCurrentTutorial == Def.TUTORIAL_INDEX.BOOSTER_6_3; });
		PuzzleManager pm = state.mPuzzleManager;
		int moves = pm.mMoves;
		state.OnBoosterPushed(Def.BOOSTER_KIND.ADD_MOVES);
		RunUntil(pm.IsMovable);
		Assert.Equal(moves + Def.CONTINUE_EXTEND_MOVE, pm.mMoves);
		Assert.True(game.mPlayer.IsTutorialCompleted(Def.TUTORIAL_INDEX.BOOSTER_6_4));
	}

	[Fact]
	public void StageTutorialStartsOnceTakesOnlyItsSwapAndIsKeptDone()
	{
		GameStatePuzzle state = StartStage(1, false);
		GameMain game = GameMain.Instance;
		TutorialManager tut = game.mTutorial;
		RunUntil(() => UnityEngine.Object.FindObjectOfType<TutorialMessageDialog>() != null);
		Assert.Equal(Def.TUTORIAL_INDEX.LEVEL1_0, tut.mCurrentTutorial);
		PuzzleManager pm = state.mPuzzleManager;
		// the message's Next button, tapped until it closes
		TutorialMessageDialog message = UnityEngine.Object.FindObjectOfType<TutorialMessageDialog>();
		RunUntil(() => { if (message != null) message.OnNextPushed(); return tut.mWantMoveTile != null; });
		Assert.Equal(Def.TUTORIAL_INDEX.LEVEL1_1, tut.mCurrentTutorial);
		Assert.True(game.mPlayer.IsTutorialCompleted(Def.TUTORIAL_INDEX.LEVEL1_0));

		PuzzleTile a = pm.GetCandy(3, 3);
		pm.BeginMove(a, Def.DIR.RIGHT);
		pm.BeginMove(tut.mWantMoveTile, Def.DIR.UP);
		EnginePlayer.RunFrame();
		Assert.Same(a, pm.GetCandy(3, 3));
		Assert.Equal(15, pm.mMoves);
		pm.BeginMove(tut.mWantMoveTile, tut.mWantMoveDir);
		RunUntil(() => tut.mCurrentTutorial == Def.TUTORIAL_INDEX.LEVEL1_2);
		Assert.Equal(14, pm.mMoves);
		Assert.True(pm.mScore > 0);
		Assert.True(game.mPlayer.IsTutorialCompleted(Def.TUTORIAL_INDEX.LEVEL1_1));
		// the next step's swap, then a step that points at the HUD
		pm.BeginMove(tut.mWantMoveTile, tut.mWantMoveDir);
		RunUntil(() => tut.mCurrentTutorial == Def.TUTORIAL_INDEX.LEVEL1_3);
		Assert.NotNull(GameObject.Find("TutorialArrow"));

		// the same player plays the stage again: no tutorial, free play
		Player player = game.mPlayer;
		state = StartStage(1, false);
		GameMain.Instance.mPlayer = player;
		Play(state);
		Assert.False(GameMain.Instance.mTutorial.IsTutorialPlaying());
	}
	// The pause button's menu, then its exit: the pause dialog.
	static LevelStartDialog PauseDialog(GameStatePuzzle state)
	{
		QuickOption menu = UnityEngine.Object.FindObjectOfType<QuickOption>();
		RunUntil(() => { menu.OnPausePushed(); return state.mPuzzleManager.GetPause(); });
		LevelStartDialog pause = null;
		RunUntil(() => { menu.OnExitPushed(); return (pause = UnityEngine.Object.FindObjectOfType<LevelStartDialog>()) != null; });
		return pause;
	}

	static void Confirm(Action push)
	{
		ConfirmDialog confirm = null;
		RunUntil(() => { push(); return (confirm = UnityEngine.Object.FindObjectOfType<ConfirmDialog>()) != null; });
		RunUntil(() => { confirm.OnPositivePushed(null); return UnityEngine.Object.FindObjectOfType<ConfirmDialog>() == null; });
	}

	[Fact]
	public void StageStartsWithItsGoalAndIsLeftOrRetriedFromThePauseDialog()
	{
		// the goal first: the board waits for the start dialog to close
		GameStatePuzzle state = StartStage(3, true);
		RunUntil(() => UnityEngine.Object.FindObjectOfType<LevelStartDialog>() != null);
		Assert.False(state.mPuzzleManager.IsMovable());
		PuzzleManager pm = Play(state);
		Player player = GameMain.Instance.mPlayer;
		int hearts = player.LifeCount;

		// the rules of this discard-papers stage (the rule table the game loads at boot), then back to play
		GameMain.Instance.LoadRuleData();
		LevelStartDialog pause = PauseDialog(state);
		LevelRuleDialog rules = null;
		RunUntil(() => { pause.OnRulePushed(); return (rules = UnityEngine.Object.FindObjectOfType<LevelRuleDialog>()) != null; });
		RunUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<UILabel>(), l => l.text == "Clear every paper on the board and reach the target score."));
		RunUntil(() => { rules.OnCancelPushed(null); return UnityEngine.Object.FindObjectOfType<LevelRuleDialog>() == null; });
		RunUntil(() => { pause.OnReturnPushed(null); return !pm.GetPause(); });

		// before the first move giving up only leaves
		pause = PauseDialog(state);
		Confirm(() => pause.OnGiveupPushed(null));
		RunUntil(() => state.mState.GetStatus() == GameStatePuzzle.STATE.UNLOAD_WAIT);
		Assert.False(state.mIsLose);
		Assert.Equal(hearts, player.LifeCount);

		// after a move giving up loses the stage (the heart stays spent, saved); a retry loses it too and plays it again
		foreach (bool retry in new[] { false, true })
		{
			state = StartStage(1, true);
			GameMain.Instance.mPlayer = player;
			pm = Play(state);
			pm.BeginMove(pm.GetCandy(2, 5), Def.DIR.RIGHT);
			RunUntil(pm.IsMovable);
			pause = PauseDialog(state);
			if (retry) Confirm(() => pause.OnRetryPushed(GameObject.Find("PauseDialog/ButtonRetry")));
			else Confirm(() => pause.OnGiveupPushed(null));
			RunUntil(() => state.mState.GetStatus() == GameStatePuzzle.STATE.UNLOAD_WAIT);
			Assert.True(state.mIsLose);
			Assert.Equal(retry, GameMain.Instance.mReplay && GameStatePuzzle.STAGE_DATA_REQUIRE);
			Assert.Equal(hearts - (retry ? 2 : 1), GameMain.LoadPlayerData(Application.persistentDataPath, Constants.PLAYER_FILE, Constants.PLAYER_FILE_HASH, false, GameMain.Instance.ComicDatas).LifeCount);
		}
		GameStatePuzzle.STAGE_DATA_REQUIRE = false;
	}

	// Stages 2 and 3's tutorials: every step's swap is taken; a stripe (two in stage 2) or a bomb made by one step is fired by the next.
	[Fact]
	public void StageTutorialSwapsMakeTheirSpecialsAndFireThem()
	{
		foreach (int stage in new[] { 2, 3 })
		{
			GameStatePuzzle state = StartStage(stage, false);
			TutorialManager tut = GameMain.Instance.mTutorial;
			int[] specials = stage == 2 ? new[] { 1, 0, 1, 0 } : new[] { 1, 0 };
			int swaps = 0;
			for (Def.TUTORIAL_INDEX step = Def.TUTORIAL_INDEX.NONE; ; )
			{
				// the messages' Next until the next step's finger
				for (int i = 0; i < 600 && (tut.mWantMoveTile == null || tut.mCurrentTutorial == step); i++)
				{
					TutorialMessageDialog m = UnityEngine.Object.FindObjectOfType<TutorialMessageDialog>();
					if (m != null && tut.mWantMoveTile == null) m.OnNextPushed();
					EnginePlayer.RunFrame();
				}
				if (tut.mWantMoveTile == null || tut.mCurrentTutorial == step) break;
				PuzzleManager pm = state.mPuzzleManager;
				step = tut.mCurrentTutorial;
				for (int i = 0; i < 60; i++) EnginePlayer.RunFrame();
				// the same refills whatever drew before (the stage's partner picks its idles at random)
				UnityEngine.Random.InitState(1);
				pm.BeginMove(tut.mWantMoveTile, tut.mWantMoveDir);
				for (int i = 0; i < 400; i++) EnginePlayer.RunFrame();
				Assert.Equal(++swaps, pm.PlayMoves);
				int n = 0;
				for (int y = 1; y <= 9; y++)
					for (int x = 1; x <= 9; x++)
						if (pm.GetCandy(x, y) != null && (stage == 2 ? pm.GetCandy(x, y).isWave : pm.GetCandy(x, y).Form == Def.TILE_FORM.BOMB)) n++;
				Assert.Equal(specials[swaps - 1], n);
			}
			Assert.Equal(specials.Length, swaps);
		}
	}

	// The rally's key (stage 2001) falls onto the exit under it once the candies below are matched, and is collected there.
	[Fact]
	public void RallyKeyFallingOntoTheExitIsCollected()
	{
		PuzzleManager pm = Play(StartStage(2001, true));
		Assert.Equal(Def.TILE_KIND.PRESENTBOX2, pm.GetCandy(5, 2).getKind());
		pm.BeginMove(pm.GetCandy(7, 2), Def.DIR.DOWN);
		RunUntil(() => pm.GetExitCount(Def.TILE_KIND.PRESENTBOX2) == 1);
	}

	// A belt whose last tile holds a candy that cannot move (a pearl oyster) does not move, and the candies on its other tiles stay.
	[Fact]
	public void BeltStoppedByAnImmovableCandyKeepsTheCandiesOnIt()
	{
		PuzzleManager pm = Play(StartStage(1, true));
		PuzzleTile first = pm.GetCandy(3, 3), oyster = pm.GetCandy(4, 3);
		oyster.isPearlOyster = true;
		BeltConveyor belt = new GameObject("BeltConveyor").AddComponent<BeltConveyor>();
		belt.AddBeltConverTile(new BeltConveyorTile(Def.DIR.RIGHT, new IntVector2(3, 3)));
		belt.AddBeltConverTile(new BeltConveyorTile(Def.DIR.RIGHT, new IntVector2(4, 3)));
		belt.StartBeltConveyor(pm);
		Assert.Same(first, pm.GetCandy(3, 3));
		Assert.Same(oyster, pm.GetCandy(4, 3));
	}

	// A map stage's loss and win count in the player's plays (my page's), saved with the player.
	[Fact]
	public void MapStageLossAndWinCountInThePlayersPlays()
	{
		GameStatePuzzle state = StartStage(1, true);
		Player player = GameMain.Instance.mPlayer;
		PuzzleManager pm = Play(state);
		pm.BeginMove(pm.GetCandy(2, 5), Def.DIR.RIGHT);
		RunUntil(pm.IsMovable);
		state.OnForceLose();
		state = StartStage(1, true);
		GameMain.Instance.mPlayer = player;
		GameMain.Instance.mCurrentStage = StageData.Load(1);
		GameMain.Instance.mCurrentStage.BronzeScore = 50;
		pm = Play(state);
		pm.BeginMove(pm.GetCandy(2, 5), Def.DIR.RIGHT);
		RunUntil(() => state.mState.GetStatus() == GameStatePuzzle.STATE.WIN_DIALOG);
		Player saved = GameMain.LoadPlayerData(Application.persistentDataPath, Constants.PLAYER_FILE, Constants.PLAYER_FILE_HASH, false, GameMain.Instance.ComicDatas);
		Assert.Equal(1, saved.TotalWin);
		Assert.Equal(1, saved.TotalLose);
	}

	// The selected partner (c00, whose missing art loads as blank animations named after it) idles on the stage's HUD, then plays its lose, or its win.
	[Fact]
	public void StagesPartnerIdlesThenPlaysItsLoseOrWin()
	{
		foreach (bool win in new[] { false, true })
		{
			GameStatePuzzle.STAGE_LIMIT_TIMES_OR_MOVES = win ? 0 : 1;
			try {
				GameStatePuzzle state = StartStage(1, true);
				GameMain.Instance.mCompanionData.Clear();
				GameMain.Instance.LoadCompanionData();
				if (win)
				{
					GameMain.Instance.mCurrentStage = StageData.Load(1);
					GameMain.Instance.mCurrentStage.BronzeScore = 50;
				}
				PuzzleManager pm = Play(state);
				SsSprite partner = GameObject.Find("HudRoot/Companion").GetComponent<SsSprite>();
				Assert.StartsWith("c00_idle", partner.Animation.name);
				pm.BeginMove(pm.GetCandy(2, 5), Def.DIR.RIGHT);
				RunUntil(() => (win ? state.mIsWin : state.mIsLose) && partner.Animation.name == (win ? "c00_win_ssa" : "c00_lose_ssa"));
			} finally {
				GameStatePuzzle.STAGE_LIMIT_TIMES_OR_MOVES = 0;
			}
		}
	}
}
