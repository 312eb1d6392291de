/*
 * Drives the game's own request code (Server, Network, HttpAsync) against a local game-server
 * host, and against one-off raw listeners for HTTP edge cases. The constructor clears the engine's
 * statics, gives the test a temporary data folder, starts the host on ports 18080 and 18443, and
 * clears Server's cached instance. It then installs the Android constants and the fake player Me
 * before creating a fresh Network; Dispose undoes this. Every request goes through Send, which
 * attaches a handler to one of Server's static events by name, starts the call and pumps frames
 * until the handler stores a result in the shared field mResult. Calls that send the player's uuid
 * need Register to have run first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using ServerRanking;
using UnityEngine;
using Xunit;

// The game's own request code (Server, Network, HttpAsync) against the game-server stand-in, at the addresses the game's constants give.
public class ServerTests : IDisposable
{
	/// <summary>
	/// Fake player and network interface in one. NetworkProfile and UserProfile are created once
	/// per Me, so whatever a request writes into them (such as getEntry's uuid) can be read back by
	/// the test.
	/// </summary>
	class Me : IPlayer, NetworkInterface
	{
		/// <summary>
		/// Returned by UUID. Tests set it to empty to register as a new device, and set it to the
		/// registered uuid to come back as that device.
		/// </summary>
		public string Uuid = "100500";
		public string RegisteredGUID { get { return ""; } }
		public string SupportID { get { return NetworkProfile.SupportID; } }
		public string HiveId { get { return ""; } }
		public string InitialHiveId { get { return ""; } }
		public string UUID { get { return Uuid; } }
		public string NickName { get { return ""; } }
		public int Level { get { return 1; } }
		public int MasterCurrency { get { return 0; } }
		public int SecondaryCurrency { get { return 0; } }
		public int Experience { get { return 0; } }
		public IOptions Options { get { return null; } }
		public IPlayer Player { get { return this; } }
		public NetworkProfile NetworkProfile { get; } = new NetworkProfile();
		public UserProfile UserProfile { get; } = new UserProfile();
	}

	readonly GameServer.Host mHost;
	readonly Me mMe = new Me();
	/// <summary>
	/// Created when the field is initialised, before the constructor body runs; Dispose deletes it
	/// recursively.
	/// </summary>
	readonly string mData = Directory.CreateTempSubdirectory().FullName;

	public ServerTests()
	{
		// Reset runs before DataFolder is set, so the previous test's engine state cannot point at
		// this folder.
		EnginePlayer.Reset();
		EnginePlayer.DataFolder = mData;
		// The ports are fixed; TestSetup turns off parallel test runs, so only one host holds them
		// at a time.
		mHost = GameServer.Host.Start(18080, 18443);
		// Server caches the component it finds under "Network"; a new Network per test needs it cleared.
		typeof(Server).GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		// The constants and the interface are assigned before CreateInstance, so the new Network
		// starts with both already in place.
		Network.NetworkConstants = NetworkConstants_Android.Load();
		Network.NetworkInterface = mMe;
		Network.CreateInstance(null);
	}

	public void Dispose()
	{
		EnginePlayer.Reset();
		// The host is disposed before the data folder is deleted.
		mHost.Dispose();
		Directory.Delete(mData, true);
	}

	/// <summary>
	/// Fixes the failure message for every wait in this class.
	/// </summary>
	static void Until(Func<bool> done) { BootTests.Until(done, "no answer from the stand-in"); }

	/// <summary>
	/// Result code of the last request; -1 until a handler answers. Every helper shares it, so only
	/// one Send may be in flight at a time.
	/// </summary>
	int mResult;

	// Sends through one of Server's calls and runs frames until the handler h (on Server's event evt) sets mResult.
	void Send(string evt, Delegate h, Func<bool> send)
	{
		// The wait below ends only once a handler stores a non-negative value, so -1 marks "no
		// answer yet".
		mResult = -1;
		// Server's events are static, hence the null target; if h's delegate type does not match
		// the event's type, AddEventHandler throws.
		System.Reflection.EventInfo e = typeof(Server).GetEvent(evt);
		e.AddEventHandler(null, h);
		try {
			// send returns whether the request was started; false fails the test before any
			// waiting.
			Assert.True(send());
			Until(() => mResult >= 0);
		} finally {
			// The handler is removed even when the wait fails, so it cannot write into mResult
			// during a later request.
			e.RemoveEventHandler(null, h);
		}
	}

	int Done(string evt, Func<bool> send)
	{
		// For events that pass only a result code.
		Send(evt, new Action<int>(x => mResult = x), send);
		return mResult;
	}

	/// <summary>
	/// For (result, payload) events. The payload is cast with "as", so a payload of another type
	/// comes back as null rather than throwing.
	/// </summary>
	T Ranking<T>(string evt, Func<bool> send) where T : class
	{
		T res = null;
		// res is assigned before mResult because mResult is the wait condition; once the wait
		// ends, res is already set.
		Send(evt, new Action<int, object>((x, o) => { res = o as T; mResult = x; }), send);
		Assert.Equal(Server.SUCCESS, mResult);
		return res;
	}

	// The body handed to a (result, stream) event, read during the call as the game's handlers do.
	string Body(string evt, Func<bool> send)
	{
		string text = null;
		// A null stream leaves text null. mResult is set last, after the read is complete.
		Send(evt, new Action<int, Stream>((x, st) => { if (st != null) text = new StreamReader(st).ReadToEnd(); mResult = x; }), send);
		Assert.Equal(Server.SUCCESS, mResult);
		return text;
	}

	// Registers this device (getEntry); the common parameters read GameMain's player, so GameMain exists but is left unstarted.
	string Register()
	{
		GameMain.Instance.enabled = false;
		Assert.Equal(Server.SUCCESS, Done("GetEntryEvent", Server.GetEntry));
		// getEntry's answer writes the uuid into Me's NetworkProfile, which is returned here.
		return mMe.NetworkProfile.uuid;
	}

	[Fact]
	public void ScorePostedThenRankReadBack()
	{
		// code 0 means the score was accepted; compare the nonzero code for the ended ranking
		// below.
		ScoreResponse score = Ranking<ScoreResponse>("RankingScoreEvent", () => Server.RankingScore("mp_open", 2000, 2000, 3));
		Assert.Equal(0, score.code);

		GetRankResponse rank = Ranking<GetRankResponse>("RankingGetRankEvent", () => Server.RankingGetRank("mp_open", 2000, 3));
		Assert.True(rank.IsNotError());
		// total_score arrives as a string.
		Assert.Equal("2000", rank.total_score);
		// Above the rival's 1800.
		Assert.Equal(1, rank.rank);
		Assert.Equal(1, rank.grade);
		Assert.Equal(3, rank.grade_info.Count);
		Assert.Equal(10, rank.grade_info[0].reward_infos[0].quantity);
	}

	[Fact]
	public void RankingStatusEndedDecidedAndUnknown()
	{
		// Three ranking ids cover the ended, decided and unknown cases; the index 0 arguments read
		// the first entry of results.
		StatusResponse ended = Ranking<StatusResponse>("RankingStatusEvent", () => Server.RankingStatus("mp_ended"));
		Assert.True(ended.IsNotError(0) && ended.IsEndStatus(0));
		Assert.False(ended.IsInvalidRankID());
		StatusResponse decided = Ranking<StatusResponse>("RankingStatusEvent", () => Server.RankingStatus("mp_decided"));
		Assert.True(decided.IsNotError(0) && decided.IsDecideStatus(0));
		// Both sides are Unix seconds, so a decided ranking's end lies in the past.
		Assert.True(decided.results[0].endtime < DateTimeOffset.UtcNow.ToUnixTimeSeconds());
		StatusResponse unknown = Ranking<StatusResponse>("RankingStatusEvent", () => Server.RankingStatus("no_such"));
		// The unknown id still arrives as a successful request (Ranking asserted SUCCESS); only
		// the answer's own fields mark it invalid.
		Assert.True(unknown.IsInvalidRankID());
		Assert.False(unknown.IsNotError(0));
	}

	[Fact]
	public void ErrorCodesReachTheGameAsErrors()
	{
		// Score to a ranking that has ended: the post itself succeeds, the code says no.
		ScoreResponse score = Ranking<ScoreResponse>("RankingScoreEvent", () => Server.RankingScore("mp_ended", 10, 10, 1));
		// Ranking has already asserted Server.SUCCESS, so the refusal shows only in code.
		Assert.NotEqual(0, score.code);
		GetRankResponse rank = Ranking<GetRankResponse>("RankingGetRankEvent", () => Server.RankingGetRank("no_such", 10, 1));
		Assert.False(rank.IsNotError());
	}

	[Fact]
	public void EntryRegistersTheDeviceOnceAndKeepsIt()
	{
		// With an empty uuid the device registers as new, and the answer supplies its uuid.
		mMe.Uuid = "";
		string uuid = Register();
		NetworkProfile p = mMe.NetworkProfile;
		Assert.Equal(1, p.IsGuid);
		Assert.False(string.IsNullOrEmpty(uuid));
		// The transfer screen takes a 6-character support id.
		Assert.Equal(6, p.SupportID.Length);
		Assert.Equal(1, p.ranking_flag);

		mMe.Uuid = uuid;
		// Clearing the profile's uuid means the value compared below can only come from the second
		// answer.
		p.uuid = null;
		Assert.Equal(uuid, Register());
	}

	// A device whose account moved to another device: getEntry gives it a new uuid, the hive server its own hive id,
	// which the game's Player takes as its data having moved away (as GameMain's handlers call it).
	[Fact]
	public void DeviceWhoseAccountMovedAwayLearnsItFromItsHiveId()
	{
		// entry feeds getEntry's uuid and support id to the player's check; hive sends one of the
		// two hive calls with empty and zero arguments, then hands the player UserProfile's name
		// and uid.
		Player me = new Player();
		Action entry = () => me.CheckRegistGUIDToServer(true, true, Register(), mMe.NetworkProfile.SupportID);
		Action<Func<string, int, bool>> hive = r => {
			Assert.Equal(Server.SUCCESS, Done("RegisterToJiveEvent", () => r("", 0)));
			me.UpdataForRegistHiveServer(mMe.UserProfile.name, mMe.UserProfile.uid);
		};
		entry();
		hive(Server.RegisterToJive);
		// what the transfer's gotTransfer does with the account
		mHost.Api.S.Players.Single(x => x.Uuid == me.UUID).Ud = "the other device";
		entry();
		// After the account has moved, getEntry alone only marks the account as possibly
		// transferred; the two hive calls that follow move the state to its final
		// AlreadyTransfered.
		Assert.Equal(Player.TransferSourceState.MaybeTransfered, me.NowTransferSourceState);
		hive(Server.RegisterToJive);
		Assert.Equal(Player.TransferSourceState.WillAlreadyTransferedProc, me.NowTransferSourceState);
		hive(Server.RegisterToJiveForTransfered);
		Assert.Equal(Player.TransferSourceState.AlreadyTransfered, me.NowTransferSourceState);
	}

	// The server's clock (entry.json's time, seconds from now) two days ahead of the device's: GameMain's handler takes it, its check finds a cheat.
	[Fact]
	public void ServerClockTwoDaysAheadIsATimeCheat()
	{
		// A separate host data folder inside the test folder, so the edited entry.json leaves the
		// default data untouched.
		mHost.Api.DataDir = Directory.CreateDirectory(Path.Combine(mData, "server")).FullName;
		// 172800 seconds is 2 × 24 × 3600, the two days the test names.
		File.WriteAllText(Path.Combine(mHost.Api.DataDir, "entry.json"), File.ReadAllText(Path.Combine(GameServer.Program.DefaultData(), "entry.json")).Replace("{", "{ \"time\": 172800,"));
		GameMain game = GameMain.Instance;
		game.mNetworkProfile = mMe.NetworkProfile;
		game.mPlayer = new Player();
		game.mPlayer.ReservedNetworkID();
		Register();
		// Calls GameMain's private getEntry handler through reflection, as the game does after a
		// successful entry, so it takes the server time from the answer.
		typeof(GameMain).GetMethod("Server_OnGetEnrty", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game, new object[] { Server.SUCCESS });
		try {
			Assert.True(game.CheckTimeCheater());
		} finally {
			// ServerTime is static; resetting it to null keeps the two-day offset out of later
			// tests.
			typeof(GameMain).GetProperty("ServerTime").SetValue(null, null);
		}
	}

	[Fact]
	public void GameInfoGivesTheRunningEvents()
	{
		GameMain.Instance.enabled = false;
		EventInfo info = new EventInfo();
		// The body is parsed with the game's own serializer into EventInfo.
		new MiniJSONSerializer().Populate(ref info, Body("GetGameInfoEvent", Server.GetGameInfo));
		Assert.True(info.DisplayFlag);
		// The season event is checked against the device's local time.
		Assert.True(info.SeasonEvent.IsEnableSeasonEvent(DateTime.Now));
		Assert.Single(info.TrialEvents);
		Assert.NotNull(info.MedalStore);
	}

	[Fact]
	public void SavedBackupMetadataReadsBack()
	{
		string uuid = Register();
		byte[] meta = { 1, 2, 3, 250 };
		Assert.Equal(Server.SUCCESS, Done("SetBackupDataEvent", () => Server.SetBackupData(
			new JALTAROMemoryBinaryReader(new byte[] { 9, 9 }, "player.dat"), new JALTAROMemoryBinaryReader(meta, "meta.dat"), false)));
		byte[] got = null;
		// The stream is copied to an array while the handler runs. The result must equal meta, not
		// the player data { 9, 9 } sent with it.
		Send("GetMetadataEvent", new Action<int, Stream>((x, st) => { MemoryStream ms = new MemoryStream(); st.CopyTo(ms); got = ms.ToArray(); mResult = x; }), () => Server.GetMetadata(uuid));
		Assert.Equal(meta, got);
	}

	List<GiftItem> Gifts(Server.GetGiftKind kind)
	{
		string json = null;
		// Reads the whole body inside the handler, then parses it as a list of GiftItem.
		Send("GetGiftEvent", new Action<int, Server.GetGiftKind, Stream>((x, k, st) => { json = new StreamReader(st).ReadToEnd(); mResult = x; }), () => Server.GetGift(kind, 10));
		List<GiftItem> gifts = new List<GiftItem>();
		new MiniJSONSerializer().Populate(ref gifts, json);
		return gifts;
	}

	void Got(Server.GetGiftKind kind, List<string> ids)
	{
		// Marks the listed gifts as received; the kind argument the event passes back is ignored.
		Send("GotGiftEvent", new Action<int, Server.GetGiftKind>((x, k) => mResult = x), () => Server.GotGift(kind, ids));
		Assert.Equal(Server.SUCCESS, mResult);
	}

	[Fact]
	public void GiftSentIsReceivedOnceThenMarkedGot()
	{
		string uuid = Register();
		// Addressed to the device that was just registered, so it shows up in that device's gift
		// list.
		GiftItem sent = new GiftItem { FromID = "900001", FromName = "Rival", ToID = uuid, Kind = 1, ItemKind = 2, ItemID = 3, Quantity = 4 };
		Assert.Equal(Server.SUCCESS, Done("GiveGiftEvent", () => Server.GiveGift(sent)));

		// Assert.Single returns the one gift, and fails on zero gifts or on more than one.
		GiftItem got = Assert.Single(Gifts(Server.GetGiftKind.GIFT));
		Assert.Equal("900001", got.FromID);
		Assert.Equal(3, got.ItemID);
		Assert.Equal(4, got.Quantity);
		// RemoteID is the server's id for the gift; once it is marked got, the next fetch is
		// empty.
		Got(Server.GetGiftKind.GIFT, new List<string> { got.RemoteID });
		Assert.Empty(Gifts(Server.GetGiftKind.GIFT));
	}

	// Support's gifts bring message cards, whose links the game reads from the edge.
	[Fact]
	public void SupportGivesMessageCardsWithTheirLinks()
	{
		Register();
		List<GiftItem> support = Gifts(Server.GetGiftKind.SUPPORT);
		// Other support gifts may be present; only message cards are counted.
		Assert.Equal(2, support.Count(g => g.GiftKind == GiftKind.MESSAGECARD));

		bool done = false;
		// The callback flips done, and frames are pumped until it has run.
		GameMain.Instance.GetMessageCardUrlDataFromCDNServer(() => done = true);
		Until(() => done);
		Assert.StartsWith("http://127.0.0.1:", GameMain.Instance.GetMessageCardURL(support.First(g => g.GiftKind == GiftKind.MESSAGECARD).ItemID));
	}

	/// <summary>
	/// A fixed stage result. GetMetaData builds a new array on each call, so the test compares
	/// contents.
	/// </summary>
	class Clear : IStageInfo
	{
		public int ClearScore { get { return 1234; } }
		public int ClearTime { get { return 60; } }
		public byte[] GetMetaData() { return new byte[] { 7 }; }
	}

	/// <summary>
	/// Shape of the stage ranking JSON; the property names match its keys.
	/// </summary>
	class StageRanks
	{
		public int stg { get; set; }
		public List<StageRankingData> results { get; set; }
	}

	[Fact]
	public void StageClearScoreShowsInTheStageRanking()
	{
		string uuid = Register();
		Assert.Equal(Server.SUCCESS, Done("SetStageClearDataEvent", () => Server.SetStageClearData(5, "", uuid, "Me", new Clear())));
		StageRanks ranks = new StageRanks();
		// Asks for this player and 900001; only this player's clear is expected back.
		new MiniJSONSerializer().Populate(ref ranks, Body("GetStageRankingDataEvent", () => Server.GetStageRankingData(5, new List<string> { uuid, "900001" })));
		Assert.Equal(5, ranks.stg);
		StageRankingData mine = Assert.Single(ranks.results);
		Assert.Equal(uuid, mine.uuid);
		Assert.Equal(1234, mine.clrscore);
		// the clear's metadata comes back as it was sent
		byte[] meta = null;
		Send("GetStageMetaDataEvent", new Action<int, Stream>((x, st) => { MemoryStream ms = new MemoryStream(); st.CopyTo(ms); meta = ms.ToArray(); mResult = x; }), () => Server.GetStageMetaData(5, "", uuid));
		Assert.Equal(new Clear().GetMetaData(), meta);
	}

	// A body sent in chunks, with no Content-Length, still comes whole to the request's handler.
	[Fact]
	public void ChunkedBodyComesWholeToTheHandler()
	{
		// Port 0 takes a free port from the OS; the listener is stopped so that HttpListener can
		// bind that port.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
		free.Stop();
		byte[] body = Encoding.UTF8.GetBytes("{\"code\":0}");
		using (HttpListener http = new HttpListener()) {
			http.Prefixes.Add(url);
			http.Start();
			// One BeginGetContext, so exactly one request is served.
			http.BeginGetContext(ar => {
				HttpListenerContext ctx = http.EndGetContext(ar);
				// Chunked transfer encoding sends no Content-Length header.
				ctx.Response.SendChunked = true;
				ctx.Response.OutputStream.Write(body, 0, body.Length);
				ctx.Response.Close();
			}, null);
			HttpAsync res = null;
			Network.DoCreateHttpGetAsync(Network.Instance, url, new Dictionary<string, object>(), 10000, r => res = r, true);
			Until(() => res != null);
			Assert.Equal(HttpAsync.RESULT.SUCCESS, res.Result);
			Assert.Equal(body, res.ResponseData);
		}
	}

	// A music file whose bytes come two seconds after its headers downloads while the frames go on.
	[Fact]
	public void MusicWhoseBytesComeLateDownloadsWhileTheFramesGoOn()
	{
		SingletonMonoBehaviour<GameMain>.Instance.enabled = false;
		TcpListener server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		// Reads until the blank line that ends the headers, sends headers promising 4 bytes, then
		// waits 2000 ms before sending the body "song".
		System.Threading.Tasks.Task.Run(() => {
			using (TcpClient c = server.AcceptTcpClient()) {
				NetworkStream s = c.GetStream();
				byte[] buf = new byte[4096];
				string req = "";
				while (!req.Contains("\r\n\r\n")) req += Encoding.ASCII.GetString(buf, 0, s.Read(buf, 0, buf.Length));
				s.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 4\r\nConnection: close\r\n\r\n"));
				Thread.Sleep(2000);
				s.Write(Encoding.ASCII.GetBytes("song"));
			}
		});
		MusicDLManager dl = new GameObject("MusicDLManager").AddComponent<MusicDLManager>();
		dl.Init();
		// DataSize 4 matches the Content-Length the raw server sends.
		dl.SetMusicDLList(new MusicDownloadInfo { BaseURL_Android = "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/" }, new List<MusicDLInfo> { new MusicDLInfo { Name = "Sound/late.mp3", DataSize = 4 } });
		dl.RegisterServerDLList();
		dl.DoDownload();
		Stopwatch frame = Stopwatch.StartNew();
		long longest = 0;
		// Each call of the predicate comes once per pumped frame, so longest is the largest gap
		// between frames. Keeping it within 1000 ms shows the 2000 ms stall did not block a frame.
		Until(() => { longest = Math.Max(longest, frame.ElapsedMilliseconds); frame.Restart(); return dl.IsDownloadFinished; });
		server.Stop();
		Assert.InRange(longest, 0, 1000);
		// The file is stored under the download folder at the same relative path as its Name.
		Assert.Equal("song", File.ReadAllText(Path.Combine(JALTAROUnity.getResourceDLPath(), "Sound", "late.mp3")));
	}

	byte[] EventData(CDNDataDownloader.DataType type, int id)
	{
		byte[] raw = null;
		bool done = false;
		// The coroutine runs on Network's component; the callback stores the raw bytes and ends
		// the wait.
		Network.Instance.StartCoroutine(new CDNDataDownloader().DownloadParamData(type, id, b => { raw = b; done = true; }));
		Until(() => done);
		Assert.NotNull(raw);
		return raw;
	}

	// Each event kind's data, fetched from the pinned TLS edge, goes through the game's own dialog info and save data set-up.
	[Fact]
	public void EachEventKindIsReadFromThePinnedTlsEdge()
	{
		GameMain.Instance.enabled = false;
		Player me = GameMain.Instance.mPlayer;
		// Builds an info carrying only the id and an empty base info, then lets the game's
		// converter fill it from the downloaded bytes.
		Func<int, SeasonEventInfo> season = id => SeasonEventInfo.ConvertRawData(new SeasonEventInfo { ID = id, eventBaseInfo = new EventBaseInfo() }, EventData(CDNDataDownloader.DataType.SeasonEvent, id));

		SeasonEventDialogInfo bingo = season(1).GetSeasonEventDialogInfo(me);
		Assert.Equal(2, bingo.GetPageMax());
		Assert.Equal(3, bingo.GetBingoSize(0));
		Assert.True(bingo.StageInfoList[0].Difficulty >= 1);
		// Each dialog info is then passed to its save data's reset, so the save set-up runs on the
		// parsed data.
		new EventSaveData().ResetEventSaveData(bingo);

		SeasonEvent2DialogInfo rally = season(2).GetSeasonEvent2DialogInfo(me);
		// On map 1, each level has one layout stage.
		Assert.Equal(rally.MapInfoList[1].LevelInfoList.Count, rally.MapInfoList[1].LayoutList.StageInfoList.Count);
		new Event2SaveData().ResetEventSaveData(rally);

		SeasonEventInfo treasureEv = season(3);
		Assert.False(treasureEv.collaboInfo.Enable);
		SeasonEvent3DialogInfo treasure = treasureEv.GetSeasonEvent3DialogInfo();
		Assert.Equal(2, treasure.GetTotalTreasureNum());
		new Event3SaveData().ResetEventSaveData(treasure);

		SeasonEvent5DialogInfo dungeon = season(4).GetSeasonEvent5DialogInfo(me);
		Assert.Equal(1, dungeon.GetRootMax(0));
		Assert.Equal(4001, dungeon.GetFirstPlayStage());
		Assert.NotNull(dungeon.DungeonMap[1].GetOnRootRewardCell(0));
		new Event5SaveData().ResetEventSaveData(dungeon);

		SeasonEventInfo mansionEv = season(5);
		Assert.Equal(SeasonEventType.MISSIONMANSION, mansionEv.eventBaseInfo.EventType);
		SeasonEvent6DialogInfo mansion = mansionEv.GetSeasonEvent6DialogInfo();
		Assert.Equal(new List<int> { 0, 1 }, mansion.mMissionMansionRoomInfo[0].mKeys);
		Assert.Single(mansion.mMissionMansionRoomInfo[1].mCompleteScenarios);
		new Event6SaveData().ResetEventSaveData(mansion);

		// The same construction as season, for trial events.
		Func<int, TrialEventInfo> trial = id => TrialEventInfo.ConvertRawData(new TrialEventInfo { ID = id, eventBaseInfo = new EventBaseInfo() }, EventData(CDNDataDownloader.DataType.TrialEvent, id));
		TrialEventInfo mountainEv = trial(1);
		// a normal and a hard grade
		Assert.Equal(2, mountainEv.mountainInfo.gradeInfos.Count);
		new TrialEventSaveData().ResetEventSaveData(mountainEv.GetTrialEventDialogInfo(me));
		SeasonEvent4DialogInfo race = trial(2).GetTrialEvent2DialogInfo(me);
		Assert.Equal(3, race.MapInfoList[0].LevelInfoList.Count);
		// a room carries its stage's number, by which the other game's room list finds the stage (NoticeStageNo)
		Assert.All(race.MapInfoList[0].LevelInfoList, l => Assert.Equal(l.StageNo, l.NoticeStageNo));
		new Event4SaveData().ResetEventSaveData(race);
		// Trial 3 is checked only for its type.
		Assert.Equal(TrialEventType.SPECIALSTAGE, trial(3).eventBaseInfo.TrialType);
		PlanetTourEventInfo planets = trial(4).GetPlanetTourDialogInfo(me).PlanetTourInfo;
		// a box for each reward the tour's dialog lists, and each map as many levels as its route
		Assert.Equal(PlanetTourEventDialogInfo.RewatdMax, planets.Rewards.Count);
		Assert.All(planets.LevelInfos, map => Assert.Equal(PlanetTourEventDialogInfo.PlayableLevelMax, map.Count));
	}
}
