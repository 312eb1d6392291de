using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// The start as the program runs it: first scene, boot against the game-server stand-in, title, start button, map's first page.
public class BootTests : IDisposable
{
	readonly string mData = Directory.CreateTempSubdirectory().FullName;
	readonly GameServer.Host mHost;

	public BootTests()
	{
		EnginePlayer.Reset();
		EnginePlayer.DataFolder = mData;
		mHost = GameServer.Host.Start(18080, 18443);
		typeof(Server).GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	public void Dispose()
	{
		// the game's own unsubscribing from Server's static events, as on quit
		typeof(GameMain).GetMethod("TermNetwork", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(GameMain.Instance, null);
		EnginePlayer.Reset();
		// the boot's singletons (GameMain, Network, LoadingManager...) stay in their statics: clear them for the next test
		foreach (Type t in typeof(GameMain).Assembly.GetTypes())
			if (t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(SingletonMonoBehaviour<>))
				t.BaseType.GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		// and a request still in flight keeps its kind marked busy
		((System.Collections.IDictionary)typeof(Server).GetField("mConnectFlags", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		mHost.Dispose();
		Directory.Delete(mData, true);
	}

	// Runs frames (in about real time, as the network answers between them) until done, at most a minute.
	internal static void Until(Func<bool> done, string what)
	{
		Stopwatch sw = Stopwatch.StartNew();
		while (!done() && sw.ElapsedMilliseconds < 60000) {
			EnginePlayer.RunFrame();
			Thread.Sleep(1);
		}
		Assert.True(done(), what);
	}

	// Serves a copy of the server stand-in's data (in the data folder) with `file` edited.
	internal void Serve(string file, Func<string, string> edit)
	{
		string from = GameServer.Program.DefaultData(), data = Path.Combine(mData, "server");
		foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories)) {
			string to = Path.Combine(data, Path.GetRelativePath(from, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		File.WriteAllText(Path.Combine(data, file), edit(File.ReadAllText(Path.Combine(data, file))));
		mHost.Api.DataDir = data;
	}

	// A button answers once its screen has settled: tap it, give it a second, and tap again until done.
	static void TapUntil(string name, Func<bool> done, string what)
	{
		int frame = 0;
		Until(() => done() || frame++ % 60 == 0 && !Program.Command("tap " + name), what);
	}

	[Fact]
	public void MaintenanceHoldsTheTitleWithTheServersMessage()
	{
		// the server stand-in's data with its maintenance switch on
		Serve("entry.json", s => s.Replace("\"mnt_mode\": 0, \"mnt_txt\": \"\"", "\"mnt_mode\": 1, \"mnt_txt\": \"Back at noon\""));
		Program.LoadFirstScene();
		GameStateMain main = GameObject.Find("GameStateMain").GetComponent<GameStateMain>();
		Until(() => GameObject.Find("ConfirmDialog/Desc") != null, "no maintenance notice");
		Assert.Equal("Back at noon", GameObject.Find("ConfirmDialog/Desc").GetComponent<UILabel>().text);
		// the start button under the notice takes no tap (its OK quits the app)
		for (int i = 0; i < 120; i++) {
			if (i % 30 == 0) Program.Command("tap StartButton");
			EnginePlayer.RunFrame();
		}
		Assert.Equal(GameStateMain.GAME_STATE.TITLE, main.mCurrentGameState);
		Assert.NotNull(GameObject.Find("ConfirmDialog/Desc"));
	}

	[Fact]
	public void BootReachesTitleThenMap()
	{
		Program.LoadFirstScene();
		GameStateMain main = GameObject.Find("GameStateMain").GetComponent<GameStateMain>();
		Until(() => GameMain.IsBootLoaded && GameObject.Find("StartButton") != null, "no title");
		Assert.Equal(GameStateMain.GAME_STATE.TITLE, main.mCurrentGameState);
		Assert.True((bool)typeof(GameMain).GetField("IsSucessOfServerGetEntry", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null), "getEntry failed");
		Assert.Equal("c00", GameMain.Instance.mCompanionData[0].name);

		TapUntil("StartButton", () => GameObject.Find("StartButton") == null, "the start button stays");
		// the downloads (bundles, music) end with a tap to start
		TapUntil("Dialog_MusicDL/Filter", () => GameObject.Find("Dialog_MusicDL/Filter") == null && main.mCurrentGameState == GameStateMain.GAME_STATE.MAP && main.mGameState is GameStateMap && main.mGameState.isLoadFinished(), "no map");
		// on its way the game's downloader put the server's bundles in DL/Asset
		Assert.True(File.Exists(Path.Combine(JALTAROUnity.getResourceDLPath(), "Asset", "hudrule.dat")));
		// the first map page, read from Data/MapPage
		Assert.Equal(0, ((GameStateMap)main.mGameState).GetCurrentMapPageData().pageIndex);

		// the prologue's story demo shows its line, over the background that brings its screenshot button
		UILabel line = null;
		Until(() => (line = GameObject.Find("StoryAnchorBottom/Balloon/BalloonText")?.GetComponent<UILabel>()) != null && line.text.Length > 0 && GameObject.Find("ScreenShotButton") != null, "the prologue shows no line");
		// it ends on the map with its closing message, which points at stage 1; its button, placed
		// from the route animation's level_1 part and hit-tested by the map from the raw touch, answers once the map has
		// settled; the level info dialog opens, its rules from the downloaded bundle's atlas
		Until(() => GameObject.Find("TutMessageDialog") != null, "the prologue does not end on the map");
		TapUntil("level_1", () => GameObject.Find("StageInfoDialog/ButtonPlay") != null, "no level info");
	}

	[Fact]
	public void StaffRollAndEventStatesLoadWhenSetNext()
	{
		Program.LoadFirstScene();
		GameStateMain main = GameObject.Find("GameStateMain").GetComponent<GameStateMain>();
		Until(() => GameMain.IsBootLoaded && GameObject.Find("StartButton") != null, "no title");
		// each set next from the screen before it, once that has loaded and faded in (GameStateMain's MAIN)
		object state = typeof(GameStateMain).GetField("mState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
		foreach (GameStateMain.GAME_STATE next in new[] { GameStateMain.GAME_STATE.STAFFROLL, GameStateMain.GAME_STATE.EVENT }) {
			main.SetNextGameState(next);
			Until(() => main.mCurrentGameState == next && main.mGameState != null && main.mGameState.isLoadFinished() && state.GetType().GetMethod("GetStatus").Invoke(state, null).ToString() == "MAIN", next + " does not load");
		}
	}

	[Fact]
	public void DownloadScreenLeftForTheBackgroundGoesOnToTheMap()
	{
		Program.LoadFirstScene();
		GameStateMain main = GameObject.Find("GameStateMain").GetComponent<GameStateMain>();
		Until(() => GameMain.IsBootLoaded && GameObject.Find("StartButton") != null, "no title");
		TapUntil("StartButton", () => GameObject.Find("Dialog_MusicDL") != null, "no download screen");
		// the player leaves the app while the download screen comes in, and comes back
		Program.Command("frames 10");
		Program.Command("pause");
		Program.Command("resume");
		TapUntil("Dialog_MusicDL/Filter", () => GameObject.Find("Dialog_MusicDL/Filter") == null && main.mCurrentGameState == GameStateMain.GAME_STATE.MAP && main.mGameState is GameStateMap && main.mGameState.isLoadFinished(), "no map");
	}

	[Fact]
	public void TransferPasswordGivesThePlayerToAnotherDeviceAndAWrongOneIsRefused()
	{
		Program.LoadFirstScene();
		Until(() => GameMain.IsBootLoaded && GameObject.Find("StartButton") != null, "no title");
		Player player = GameMain.Instance.mPlayer;
		TransferPlayerData transfer = GameMain.Instance.TransferDataControl;
		TransferPlayerData.ErrorCode? end = null;
		Assert.True(transfer.SetTransfer(e => end = e));
		Until(() => end != null && player.IsValidTransferCode, "no password issued");
		string supportId = player.SupportID, password = player.TransferCode.Replace("-", "");
		// another device: its own data folder and device id
		EnginePlayer.DataFolder = Path.Combine(mData, "b");
		typeof(Network).GetField("mUniqueDeviceIdentifierCache", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		end = null;
		Assert.True(transfer.GetTransfer(supportId, "AAAABBBBCCCCDDDD", e => end = e));
		Until(() => end != null, "no answer to a wrong password");
		Assert.False(transfer.GetTransferResData.IsSuccess);
		end = null;
		Assert.True(transfer.GetTransfer(supportId, password, e => end = e));
		Until(() => end != null, "no answer to the password");
		Assert.Equal(TransferPlayerData.ErrorCode.NONE, end);
		Assert.Equal(supportId, transfer.TransferData.SupportID);
	}

	[Fact]
	public void PlaySessionIsReportedToTheAnalyticsServerOnPause()
	{
		Program.LoadFirstScene();
		Until(() => GameMain.IsBootLoaded && GameObject.Find("StartButton") != null, "no title");
		Program.Command("pause");
		// the session's report (start, end and length) reaches the server, as the daily one did at boot
		Until(() => mHost.Api.Analytics.Exists(r => r.StartsWith("PST ") && r.Contains(" pst=")), "no play session report");
		Assert.Contains(mHost.Api.Analytics, r => r.StartsWith("dau "));
	}
}
