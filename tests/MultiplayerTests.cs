using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

// The race's network layer as two games use it (NetworkManager) through the Photon stand-in's relay in the game server
// stand-in: this test is the room master; the other game is a second process, this assembly's Main.
public class MultiplayerTests : IDisposable
{
	readonly string mData = Directory.CreateTempSubdirectory().FullName;
	readonly GameServer.Host mHost;
	readonly List<string> mPeerSaid = new List<string>();

	public MultiplayerTests()
	{
		EnginePlayer.Reset();
		EnginePlayer.DataFolder = mData;
		mHost = GameServer.Host.Start(18080, 18443);
	}

	public void Dispose()
	{
		PhotonNetwork.Disconnect();
		if (NetworkManager.instance != null) NetworkManager.instance.SelfKill();
		EnginePlayer.Reset();
		mHost.Dispose();
		Directory.Delete(mData, true);
	}

	static bool Until(Func<bool> done)
	{
		Stopwatch sw = Stopwatch.StartNew();
		while (!done() && sw.ElapsedMilliseconds < 20000) {
			EnginePlayer.RunFrame();
			Thread.Sleep(10);
		}
		return done();
	}

	bool PeerSaid(string line)
	{
		lock (mPeerSaid) return mPeerSaid.Contains(line);
	}

	// One game's player on the relay, with the player info the room dialog gives it.
	static NetworkManager Online(string hiveId, string nickName)
	{
		NetworkManager nm = NetworkManager.CreateInstance(false);
		Assert.True(nm.ConnectPhotonCloud(true));
		NetworkManager.SetHiveID(nm.player, hiveId);
		nm.player.SetCustomProperties(new Hashtable { { "0", hiveId + "," + nickName + ",3,1,2,1,0,END" } }, null, false);
		Assert.True(Until(() => PhotonNetwork.connected), "not connected");
		return nm;
	}

	[Fact]
	public void JoinerReadsTheRoomFromTheListAndTheMasterReadsTheJoinersInfo()
	{
		NetworkManager nm = Online("H1", "Ann");
		Assert.True(nm.CreateRoom(new Player { MPNickName = "Ann" }, new StageDataImpl { StageNumber = 7 }, 35.6f, 139.7f, DateTime.Now));
		Assert.True(Until(() => nm.isJoinRoom), "no room");

		Process peer = Process.Start(new ProcessStartInfo("dotnet", "\"" + typeof(MultiplayerTests).Assembly.Location + "\" " + mData) { RedirectStandardOutput = true });
		peer.OutputDataReceived += (s, e) => { if (e.Data != null) lock (mPeerSaid) mPeerSaid.Add(e.Data); };
		peer.BeginOutputReadLine();
		try {
			// the joiner comes in with its player info; it reads the room's master and stage from the lobby's list
			Assert.True(Until(() => nm.GetMpInfo("H2") != null), "the other game did not join");
			Assert.Equal("Bob", nm.GetMpInfo("H2").NickName);
			Assert.Equal(2, nm.GetLivePlayerCount());
			Assert.True(Until(() => PeerSaid("room Ann stage 7, players Ann Bob")), string.Join("\n", mPeerSaid));
		}
		finally {
			PhotonNetwork.Disconnect();
			if (!peer.WaitForExit(10000)) peer.Kill();
		}
	}

	// The other game: joins the master's room from the lobby list, says what it sees, and leaves once the master has.
	public static int Main(string[] args)
	{
		EnginePlayer.DataFolder = args[0] + "/peer";
		NetworkManager nm = Online("H2", "Bob");
		NetworkManager.ROOMDATA room = nm.CreateRoomData(nm.GetRoomList()[0]);
		nm.JoinRoom(room);
		Until(() => nm.isJoinRoom && nm.mpInfoArray.Length == 2);
		Console.WriteLine("room {0} stage {1}, players {2} {3}", room.nickname, NetworkManager.GetRoomInfoStageNumber(room.roomInfo),
			nm.mpInfoArray[0].NickName, nm.mpInfoArray[1].NickName);
		Until(() => nm.playerList.Length == 1);
		return 0;
	}

	// The race's tutorial with the game's dummy players, from the map's TrialEvent button: its HUD shows the seconds left, the score and the jelly race's papers left.
	[Fact]
	public void RaceHudShowsTheTimeLeftAndTheScore()
	{
		// the boot test's own start and server in place of this class's
		mHost.Dispose();
		BootTests start = new BootTests();
		try {
			start.Serve("gameinfo.json", s => s.Replace("\"trialEvent\": [ { \"ID\": 1", "\"trialEvent\": [ { \"ID\": 2"));
			ViewTests.Map(true, 15);
			ViewTests.TapUntil("TrialEvent", () => GameObject.Find("TrialEven2tDialog") != null, "the race does not open");
			// its tutorial, how-to, ranks, name and partner, until it points at All rooms, whose level info joins a room of dummy players
			ViewTests.Until(() => {
				foreach (string tap in new[] { "TutMessageDialog/ButtonNext", "HowToDialog/ButtonCancel", "MRankDialog/ButtonCancel", "MPNickNameDialog/Root/ButtonPositive", "MPWoodStockSelectDialog/ButtonDecide" })
					if (GameObject.Find(tap) != null) { UICamera.Click(GameObject.Find(tap)); break; }
				return GameObject.Find("TrialEven2tDialog/TutorialArrow") != null;
			}, "the race's tutorial does not point at All rooms");
			ViewTests.TapUntil("AllRoomButtun", () => GameObject.Find("StageInfoDialog/ButtonJoin") != null, "All rooms does not open the level info");
			GameStateMultiPuzzle race = null;
			ViewTests.TapUntil("StageInfoDialog/ButtonJoin", () => (race = UnityEngine.Object.FindObjectOfType<GameStateMultiPuzzle>()) != null && race.mMPPuzzleManager != null && race.mMPPuzzleManager.IsMovable(), "the race does not start");
			MPPuzzleManager pm = race.mMPPuzzleManager;
			UILabel limit = GameObject.Find("MPHudManager/Limit").GetComponent<UILabel>(), score = GameObject.Find("MPHudManager/Score").GetComponent<UILabel>(), papers = GameObject.Find("MPHudManager/Target").GetComponent<UILabel>();
			Assert.Equal("0", score.text);
			Assert.Equal("9", papers.text);
			int first = int.Parse(limit.text);
			Assert.True(first > 0);
			ViewTests.Until(() => int.Parse(limit.text) < first, "the time left does not count down");
			// stage 3's board: three of a colour over two of the papers in the middle
			pm.BeginMove(pm.GetCandy(5, 6), Def.DIR.LEFT);
			ViewTests.Until(() => pm.mScore > 0 && score.text == pm.mScore.ToString(), "the score does not follow");
			ViewTests.Until(() => pm.GetPaperTiles().Length < 9 && papers.text == pm.GetPaperTiles().Length.ToString() && pm.GetStageCompletePer() > 0, "the papers left do not follow");
		}
		finally {
			start.Dispose();
		}
	}
}
