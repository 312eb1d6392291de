using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's and the device's part of the jobs: views, pause and quit.
public class EngineTests : IDisposable
{
	readonly string mData = Directory.CreateTempSubdirectory().FullName;

	public EngineTests()
	{
		EnginePlayer.Reset();
		EnginePlayer.DataFolder = mData;
	}

	public void Dispose()
	{
		EnginePlayer.Reset();
		Directory.Delete(mData, true);
	}

	// GameMain as the first scene wakes it (its screen set up from the UI camera), its boot not run
	static GameMain Game()
	{
		GameObject cam = new GameObject("Camera");
		cam.transform.parent = new GameObject("UI Root (2D)").transform;
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<UICamera>();
		GameMain game = SingletonMonoBehaviour<GameMain>.Instance;
		game.enabled = false;
		return game;
	}

	[Fact]
	public void LoadingTipIsLaidOutOnTheAnchorsOfItsView()
	{
		GameMain game = Game();
		game.LoadTipsData();
		GameObject root = new GameObject("UIRoot");
		TipsMaker boot = TipsMaker.Make(root, game.Tips.GetPlayTipsData(SDTips.TipsDispScene.STARTUP), game.Tips.GetPlayTipsCharacterData());
		TipsMaker other = TipsMaker.Make(root, game.Tips.GetPlayTipsData(SDTips.TipsDispScene.STARTUP), game.Tips.GetPlayTipsCharacterData());
		EnginePlayer.RunFrame();
		// each copy's anchors are its own objects, and the boot tip's texts moved onto them
		Assert.Same(boot.transform, boot.BootDescAnchor.transform.parent);
		Assert.NotSame(boot.BootDescAnchor, other.BootDescAnchor);
		Assert.Same(boot.BootDescAnchor.transform, boot.Labels["Desc"].transform.parent);
		Assert.Same(boot.BootAnchor.transform, boot.Labels["Title"].transform.parent);
		Assert.NotEqual("", boot.Labels["Desc"].text);
	}

	[Fact]
	public void PauseSchedulesTheGamesNotificationsAsTheDeviceReportsThem()
	{
		using (new BootTests()) {
			Program.LoadFirstScene();
			for (int i = 0; i < 3000 && !(GameMain.IsBootLoaded && GameObject.Find("StartButton") != null); i++) {
				EnginePlayer.RunFrame();
				System.Threading.Thread.Sleep(2);
			}
			// a heart spent: its refill is what the game reminds of, once the player leaves the app
			GameMain.Instance.mPlayer.SubLifeCountAtPuzzleStart(false);
			StringWriter device = new StringWriter();
			TextWriter was = Console.Out;
			Console.SetOut(device);
			try {
				Program.Command("pause");
				Program.Command("resume");
				// the player turned reminders off in the options: nothing is scheduled
				NotificationManager.IsNotificationEnabled = false;
				Program.Command("pause");
			} finally {
				Console.SetOut(was);
			}
			string[] shown = Array.FindAll(device.ToString().Split('\n'), l => l.StartsWith("notification "));
			Assert.Single(shown);
			Assert.Contains("Heart", shown[0]);
		}
	}
}
