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

	static void Until(Func<bool> done, string what)
	{
		Stopwatch sw = Stopwatch.StartNew();
		while (!done() && sw.ElapsedMilliseconds < 60000) {
			EnginePlayer.RunFrame();
			Thread.Sleep(1);
		}
		Assert.True(done(), what);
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

		// the button answers once the title has faded in: tap until it leaves; then the downloads (bundles, music) end with a tap to start
		Until(() => {
			GameObject b = GameObject.Find("StartButton") ?? GameObject.Find("Dialog_MusicDL/Filter");
			if (b != null) UICamera.Click(b);
			return main.mCurrentGameState == GameStateMain.GAME_STATE.MAP && main.mGameState is GameStateMap && main.mGameState.isLoadFinished();
		}, "no map");
		// on its way the game's downloader put the server's bundles in DL/Asset
		Assert.True(File.Exists(Path.Combine(JALTAROUnity.getResourceDLPath(), "Asset", "hudrule.dat")));
		// the first map page, read from Data/MapPage
		Assert.Equal(0, ((GameStateMap)main.mGameState).GetCurrentMapPageData().pageIndex);

		// stage 1's button, placed from the route animation's level_1 part: the map hit-tests it from the raw touch, so its press is sent as its own callback
		GameObject stage = GameObject.Find("level_1");
		Assert.NotNull(stage);
		// a new player's map first plays the prologue, whose tutorial points at stage 1
		Until(() => GameMain.Instance.mTutorial.IsTutorialPlaying(), "no prologue tutorial");
		stage.transform.parent.GetComponent<MapPage>().OnLevelButtonPushed(stage);
		// the level info dialog opens (its play button waits for the HUD rule atlas from the downloaded asset bundles, absent here)
		Until(() => GameObject.Find("StageInfoDialog") != null && GameObject.Find("StageInfoDialog").GetComponent<LevelInfoDialog>() != null, "no level info");
	}
}
