/*
 * Exercises the game's framework pieces on their own: the player save file and its password, the
 * clock-cheat check, per-day counting on server time, binary date writing, MD5 text, the download
 * path and the JSON serializer. Tests that need the game call NewGame first, which resets
 * EnginePlayer and gives it a new Guid-named data folder under the temp path, so files saved by
 * one test are not seen by another, and loads the Android network constants before the GameMain
 * singleton is taken.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
	static GameMain NewGame()
	{
		EnginePlayer.Reset();
		EnginePlayer.DataFolder = Path.Combine(Path.GetTempPath(), "fw-" + Guid.NewGuid().ToString("N"));
		Network.NetworkConstants = NetworkConstants_Android.Load();
		return SingletonMonoBehaviour<GameMain>.Instance;
	}

	[Fact]
	public void PlayerSavedZippedWithThePasswordLoadsBackOnlyWithIt()
	{
		GameMain game = NewGame();
		Player p = Player.CreateForNewPlayer();
		p.DollarAtPurchase = 12;
		game.SavePlayerData(p);

		string dir = Application.persistentDataPath;
		Assert.True(BIJIOUtils.IsCompressedFile(Path.Combine(dir, Constants.PLAYER_FILE)));
		// The hash constant serves as the password for the compressed player file, and the flag is
		// passed as false.
		Player back = GameMain.LoadPlayerData(dir, Constants.PLAYER_FILE, Constants.PLAYER_FILE_HASH, false, game.ComicDatas);
		Assert.NotNull(back);
		Assert.False(back.mSumError);
		Assert.Equal(p.GUID, back.GUID);
		// The 12 set as DollarAtPurchase comes back as MasterCurrency.
		Assert.Equal(12, back.MasterCurrency);
		Assert.Equal(DateTimeUtil.UnitTimeEpoch, back.FutureLastPlayLocalCheatTime);
		// The same file read with another password gives null, not a player with its sum error
		// set.
		Assert.Null(GameMain.LoadPlayerData(dir, Constants.PLAYER_FILE, "another-password", false, game.ComicDatas));
	}

	[Fact]
	public void ClockSetBackPastTheMarginIsATimeCheatThatHoldsHeartsAnHourAtMost()
	{
		GameMain game = NewGame();
		game.mPlayer = Player.CreateForNewPlayer();
		// the last play half a minute ahead of the device's clock: within the margin
		game.mPlayer.LastPlayTime = DateTime.Now.AddSeconds(30);
		Assert.False(game.CheckTimeCheater());
		// the clock set back two hours since the last play: the hearts wait an hour, the cap
		game.mPlayer.LastPlayTime = DateTime.Now.AddHours(2);
		Assert.True(game.CheckTimeCheater());
		// The 59 to 60 minute range leaves room for the time that passes between the check and
		// this line.
		Assert.InRange((game.mPlayer.OldestLifeUseTime - DateTime.Now).TotalMinutes, 59.0, 60.0);
	}

	[Fact]
	public void ServerTimeIsCountedPerLocalDayAndNeverSurvivesWritingOut()
	{
		GameMain game = NewGame();
		string tz = Environment.GetEnvironmentVariable("TZ");
		// Tokyo is UTC+9, so its day changes at 15:00 UTC. Clearing the cached zone data makes the
		// new TZ take effect, and the finally block restores it for other tests.
		Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
		TimeZoneInfo.ClearCachedData();
		try {
			DateTime late = new DateTime(2026, 3, 1, 23, 50, 0, DateTimeKind.Local);
			Assert.Equal(1772376600L, DateTimeUtil.DateTimeToUnixTimeStamp(late));
			game.mNetworkProfile = new NetworkProfile { time = 1772376600 };
			DayCountData views = new DayCountData();
			views.CountDayViewNum();
			game.mNetworkProfile.time += 5 * 60;
			views.CountDayViewNum();
			// Two views five minutes apart on the same Tokyo day count 2, and the last one is at
			// 23:55 local.
			Assert.Equal(2, views.GetNum());
			Assert.Equal(late.AddMinutes(5), views.GetLastTime());
			game.mNetworkProfile.time += 15 * 60;	// 00:10 the next day in Tokyo, the same day in UTC
			Assert.Equal(0, views.GetNum());

			// The epoch date is written to memory and read back through the reader, and it must
			// come out equal.
			MemoryStream ms = new MemoryStream();
			JALTAROBinaryWriter w = new JALTAROBinaryWriter(new BinaryWriter(ms));
			w.WriteDateTime(DateTimeUtil.UnitTimeEpoch);
			w.Flush();
			JALTAROBinaryReader r = new JALTAROBinaryReader(new BinaryReader(new MemoryStream(ms.ToArray())));
			Assert.Equal(DateTimeUtil.UnitTimeEpoch, r.ReadDateTime());
		} finally {
			Environment.SetEnvironmentVariable("TZ", tz);
			TimeZoneInfo.ClearCachedData();
		}
	}

	[Fact]
	public void Md5IsLowercaseHexOfUtf8Bytes()
	{
		// The MD5 of "abc" is 16 bytes, which print as 32 lowercase hex digits.
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", new BIJMD5("abc").ToString());
		Assert.Equal(16, new BIJMD5("abc").Hash.Length);
	}

	[Fact]
	public void ResourceDownloadPathHasOneSeparatorBeforeDL()
	{
		EnginePlayer.Reset();
		string dir = Path.Combine(Path.GetTempPath(), "fw-" + Guid.NewGuid().ToString("N"));
		EnginePlayer.DataFolder = dir + "/";	// the data path never keeps a trailing slash, so only this case can be produced
		// The trailing slash on the folder is not doubled before "persistent".
		Assert.Equal(dir + "/persistent/DL/", JALTAROUnity.getResourceDLPath());
	}

	/// <summary>
	/// Holds one property of each shape the serializer is checked on: enum and decimal lists,
	/// string and int arrays, and a DateTime.
	/// </summary>
	class Values
	{
		public List<Def.TILE_KIND> Kinds { get; set; }
		public List<decimal> Prices { get; set; }
		public string[] Names { get; set; }
		public int[] Counts { get; set; }
		public DateTime When { get; set; }
	}

	[Fact]
	public void SerializerReadsListsAndArraysOfValues()
	{
		// Enum values are given by their names as strings. When is absent from the text and stays
		// at its default.
		Values v = new MiniJSONSerializer().Deserialize<Values>("{\"Kinds\":[\"COLOR2\",\"COLOR5\"],\"Prices\":[1.5],\"Names\":[\"a\",\"b\"],\"Counts\":[3]}");
		Assert.Equal(new[] { Def.TILE_KIND.COLOR2, Def.TILE_KIND.COLOR5 }, v.Kinds);
		Assert.Equal(new[] { 1.5m }, v.Prices);
		Assert.Equal(new[] { "a", "b" }, v.Names);
		Assert.Equal(new[] { 3 }, v.Counts);
		List<Def.TILE_KIND> kinds = new List<Def.TILE_KIND>();
		// Populate fills a list the caller already has, through ref, from a bare JSON array.
		new MiniJSONSerializer().Populate(ref kinds, "[\"COLOR5\"]");
		Assert.Equal(new[] { Def.TILE_KIND.COLOR5 }, kinds);
	}

	[Fact]
	public void SerializerWritesListsAndDates()
	{
		// The serialized text includes a Count member of 2, and a DateTime includes a Year member.
		Assert.Contains("\"Count\":2", new MiniJSONSerializer().Serialize(new List<int> { 1, 2 }));
		Assert.Contains("\"Year\":2026", new MiniJSONSerializer().Serialize(new Values { When = new DateTime(2026, 3, 1) }));
	}
}
