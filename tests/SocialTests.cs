using System;
using System.IO;
using System.Linq;
using System.Threading;
using Facebook.Unity;
using UnityEngine;
using Xunit;

// Sign-in, friends, stage rankings and posts, from the start against the server stand-in (its data/players.json are the friends).
public class SocialTests : IDisposable
{
	// a start as BootTests makes and ends it: its own data folder, the server stand-in, the game's statics cleared after
	BootTests mStart;

	public void Dispose()
	{
		if (mStart != null) mStart.Dispose();
		EnginePlayer.Reset();
	}

	static void Until(Func<bool> done, string what) { BootTests.Until(done, what); }

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++) EnginePlayer.RunFrame();
	}

	static string Label(string path)
	{
		GameObject go = GameObject.Find(path);
		return go == null ? null : go.GetComponent<UILabel>().text;
	}

	static void Click(string path)
	{
		UICamera.Click(GameObject.Find(path));
		EnginePlayer.RunFrame();
	}

	// The stage ranking under the level info: name and score of each row.
	static string[] Ranking()
	{
		return UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.name == "Name" && l.transform.parent.parent.name == "ItemList")
			.Select(l => l.text + " " + l.transform.parent.Find("Score").GetComponent<UILabel>().text).ToArray();
	}

	// The first scene on the server stand-in, to the title.
	GameStateMain Start()
	{
		mStart = new BootTests();
		Program.LoadFirstScene();
		Until(() => GameMain.IsBootLoaded && GameObject.Find("FacebookButton") != null, "no title");
		return GameObject.Find("GameStateMain").GetComponent<GameStateMain>();
	}

	[Fact]
	public void PostToANetworkWithoutItsAppEndsInNoAppOnALaterFrame()
	{
		EnginePlayer.Reset();
		new GameObject("Network").AddComponent<SocialManager>();
		BIJSNS twitter = SocialManager.Instance[SNS.Twitter];
		BIJSNS.Response got = null;
		int calls = 0;
		twitter.PostMessage(new BIJSNSPostData { Title = "t", Message = "m" }, (res, ud) => { got = res; calls++; }, null);
		Assert.True(SocialManager.Instance.IsNetworking);
		Assert.Equal(0, calls);

		for (int i = 0; i < 120 && calls == 0; i++) EnginePlayer.RunFrame();
		Assert.Equal(1, calls);
		Assert.Equal(BIJSNS.RESULT_CODE.ERROR_INVITE_NO_APP, got.result);
		Assert.False(SocialManager.Instance.IsNetworking);
	}

	[Fact]
	public void TitleSignsInShowsTheNameAndTheOptionsSignOut()
	{
		Start();
		// the user cancels the sign-in: the game says it failed, and nothing is kept
		FB.CancelNextLogin = true;
		Until(() => { Click("FacebookButton"); return GameObject.Find("ConfirmDialog/ButtonPositive") != null; }, "no login error");
		Assert.Equal("SNS Login Error Title", Label("ConfirmDialog/Title"));
		Assert.False(FB.IsLoggedIn);
		Assert.Equal("", GameMain.Instance.mOptions.Fbid);
		Until(() => { Click("ConfirmDialog/ButtonPositive"); return GameObject.Find("ConfirmDialog") == null; }, "error stays");

		Until(() => { Click("FacebookButton"); return FB.IsLoggedIn; }, "no login");
		string[] user = File.ReadAllLines(Path.Combine(EnginePlayer.DataFolder, "facebook.txt"));
		Until(() => Label("FacebookButton/FacebookName") == user[1], "no name");
		Assert.Equal(user[0], GameMain.Instance.mOptions.Fbid);

		Until(() => { if (GameObject.Find("OptionDialog") == null) Click("OptionButton"); return Label("ItemList/Item0/Button/Status") == "Option_Logout"; }, "no option dialog");
		Click("ItemList/Item0/Button");
		Until(() => { Click("ConfirmDialog/ButtonPositive"); return Label("ItemList/Item0/Button/Status") == "Option_Login"; }, "no sign-out");
		Assert.False(FB.IsLoggedIn);
		Assert.Equal("", GameMain.Instance.mOptions.Fbid);
		// the same user signs in again
		Click("ItemList/Item0/Button");
		Until(() => FB.IsLoggedIn && GameMain.Instance.mOptions.Fbid == user[0], "no second login");
	}

	// Plays the stage whose level info is open from its Play button, the stage's target lowered to one match: swaps right until one matches and wins.
	static int Win(GameStateMain main)
	{
		GameMain.Instance.mCurrentStage.BronzeScore = 50;
		GameStatePuzzle puzzle = null;
		Until(() => {
			if (GameObject.Find("StageInfoDialog/ButtonPlay") != null) Click("StageInfoDialog/ButtonPlay");
			if (GameObject.Find("TutMessageDialog/ButtonSkip") != null) Click("TutMessageDialog/ButtonSkip");
			puzzle = main.mGameState as GameStatePuzzle;
			return puzzle != null && puzzle.mPuzzleManager != null && puzzle.mPuzzleManager.IsMovable() && !GameMain.Instance.mTutorial.IsTutorialPlaying();
		}, "no puzzle");
		PuzzleManager pm = puzzle.mPuzzleManager;
		for (int y = 1; y <= 9 && !puzzle.mIsWin; y++)
			for (int x = 1; x <= 8 && !puzzle.mIsWin; x++) {
				pm.BeginMove(pm.GetCandy(x, y), Def.DIR.RIGHT);
				Until(() => pm.IsMovable() || puzzle.mIsWin, "no move");
			}
		Until(() => GameObject.Find("WinDialog/ButtonNext") != null, "no win screen");
		Frames(300);
		return pm.mScore;
	}

	[Fact]
	public void SignedInPlayerSeesFriendsStageRankingWithItsOwnClearAndPostsFromTheWinScreen()
	{
		GameStateMain main = Start();
		Until(() => { Click("FacebookButton"); return FB.IsLoggedIn; }, "no login");
		Until(() => {
			GameObject b = GameObject.Find("StartButton") ?? GameObject.Find("Dialog_MusicDL/Filter");
			if (b != null) UICamera.Click(b);
			return main.mGameState is GameStateMap && main.mGameState.isLoadFinished();
		}, "no map");
		GameMain game = GameMain.Instance;

		// a new player's first stage, from the prologue: no clear of its own yet and no friends known
		GameObject stage = GameObject.Find("level_1");
		Until(() => game.mTutorial.IsTutorialPlaying() && GameObject.Find("TutMessageDialog") != null, "no prologue tutorial");
		stage.transform.parent.GetComponent<MapPage>().OnLevelButtonPushed(stage);
		Until(() => GameObject.Find("StageInfoDialog/ButtonPlay") != null, "no level info");
		Assert.Empty(Ranking());
		int first = Win(main);

		// posts from the win screen reach the device, which has none of the apps
		Click("WinDialog/ButtonSNS");
		Until(() => GameObject.Find("PostDialog/LINEButton") != null, "no post dialog");
		Frames(60);
		foreach (string sns in new[] { "LINE", "Twitter", "Mail" }) {
			Click("PostDialog/" + sns + "Button");
			Until(() => GameObject.Find("ConfirmDialog/ButtonPositive") != null, "no answer to " + sns);
			Assert.Equal(sns == "Twitter" ? "SNS Login Error No App TW Title" : "Post Error Title", Label("ConfirmDialog/Title"));
			Frames(60);
			Until(() => { Click("ConfirmDialog/ButtonPositive"); return GameObject.Find("ConfirmDialog") == null; }, "answer stays");
			Frames(60);
		}
		Until(() => { Click("PostDialog/CloseButton"); return GameObject.Find("PostDialog") == null; }, "post dialog stays");
		Until(() => { Click("WinDialog/ButtonNext"); return main.mGameState is GameStateMap; }, "no map after the win");

		// the map's network chain runs: the signed-in user's friends (the server's players) at their levels on the map;
		// stage 2's level info lists their scores on it
		Until(() => UnityEngine.Object.FindObjectsOfType<MapSNSIcon>().Length == 3, "no friends on the map");
		Assert.Equal(new[] { "Anna 4", "Ben 3", "Chloe 2" }, game.mOptions.Friends.Values.Select(f => f.Name + " " + f.Level).OrderBy(s => s));
		Until(() => {
			stage = GameObject.Find("level_2");
			if (GameObject.Find("StageInfoDialog") == null) stage.transform.parent.GetComponent<MapPage>().OnLevelButtonPushed(stage);
			return Ranking().Length == 2;
		}, "no stage 2 ranking");
		Assert.Equal(new[] { "Anna 4100", "Ben 2700" }, Ranking());
		int second = Win(main);
		Assert.True(second > 4100);

		// leaving the win screen, the player has passed Anna on this stage
		Until(() => { Click("WinDialog/ButtonNext"); return GameObject.Find("RankUpDialog/ButtonCancel") != null; }, "no rank up");
		Assert.Equal(new[] { "Anna", "Score 4100", game.mOptions.FbName, "Score " + second }, GameObject.Find("RankUpDialog").GetComponentsInChildren<UILabel>().Select(l => l.text));
		Click("RankUpDialog/ButtonCancel");

		// stage 1's ranking now holds the own clear that the server keeps, above the friends'
		Until(() => main.mGameState is GameStateMap && main.mGameState.isLoadFinished() && GameObject.Find("level_1") != null, "no map after the rank up");
		stage = GameObject.Find("level_1");
		Until(() => { stage.transform.parent.GetComponent<MapPage>().OnLevelButtonPushed(stage); return Ranking().Length == 4; }, "no stage 1 ranking");
		Assert.Equal(new[] { game.mPlayer.NickName + " " + first, "Anna 3400", "Ben 1200", "Chloe 700" }, Ranking());
	}
}
