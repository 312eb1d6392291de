/*
 * Tests how gifts, boosters, medals and comic unlocks reach the player held by the GameMain
 * singleton. NewGame gives each test a new player and a fresh temporary data folder. The medal
 * store test instead drives the booted game through its screens.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using UnityEngine;
using Xunit;

public class ItemTests
{
	static GameMain NewGame()
	{
		EnginePlayer.Reset();
		EnginePlayer.DataFolder = Path.Combine(Path.GetTempPath(), "items-" + Guid.NewGuid().ToString("N"));
		Network.NetworkConstants = NetworkConstants_Android.Load();
		GameMain game = SingletonMonoBehaviour<GameMain>.Instance;
		game.mPlayer = Player.CreateForNewPlayer();
		return game;
	}

	[Fact]
	public void RankingRewardReplyBecomesGiftsOnlyWithoutAnErrorCode()
	{
		GameMain game = NewGame();
		// The code goes in by Replace because string.Format would read the JSON's own braces as
		// format items.
		const string reply = "{\"code\":{0},\"results\":[{\"id\":71,\"category\":2,\"sub_category\":0,\"ranking_id\":\"r9\",\"itemid\":0,\"quantity\":30,\"message\":\"1st\"}]}";
		ServerRanking.GetRewardResponse res = new MiniJSONSerializer().Deserialize<ServerRanking.GetRewardResponse>(reply.Replace("{0}", "0"));
		Assert.True(res.IsNotError());
		foreach (ServerRanking.GetRewardResponse.Result r in res.results)
			game.AddGiftRanking(r.ToGiftItem(), Def.ITEM_GET_KIND.MULTIPLAY_RANKING, "r9");
		// The gift is keyed by the reply's id 71 as a string, and the third argument of
		// AddGiftRanking becomes its CampeignID.
		GiftItem gift = game.mPlayer.Gifts["71"];
		Assert.Equal(GiftKind.MC, gift.GiftKind);
		Assert.Equal(30, gift.Quantity);
		Assert.Equal("r9", gift.CampeignID);

		// A nonzero code such as 3 makes IsNotError false.
		Assert.False(new MiniJSONSerializer().Deserialize<ServerRanking.GetRewardResponse>(reply.Replace("{0}", "3")).IsNotError());
	}

	[Fact]
	public void GiftFromTheServerIsKeptThenAddedToTheBoosters()
	{
		GameMain game = NewGame();
		List<GiftItem> gifts = new List<GiftItem>();
		new MiniJSONSerializer().Populate<List<GiftItem>>(ref gifts, "[{\"id\":\"500\",\"category\":4,\"subcategory\":2,\"itemid\":1,\"quantity\":3}]");
		GiftItem gift = gifts[0];
		gift.SetGiftSource(Server.GetGiftKind.SUPPORT);
		game.AddGiftServer(gift, Server.GetGiftKind.SUPPORT);
		// The stored entry is the same instance, so the source set on it before AddGiftServer
		// shows in its GetKind.
		Assert.Same(gift, game.mPlayer.Gifts[gift.GiftID]);
		Assert.Equal((int)Def.ITEM_GET_KIND.SUPPORT, gift.GetKind);

		int before = game.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.BOMB);
		// Adding the boosters and removing the gift are separate calls; together they give three
		// more bombs and no gift under its ID.
		game.AddBoosterWithCRAM(gift);
		game.mPlayer.RemoveGift(gift);
		Assert.Equal(before + 3, game.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.BOMB));
		Assert.False(game.mPlayer.Gifts.ContainsKey(gift.GiftID));
	}

	[Fact]
	public void ComicKomaUnlockSpendsTicketsAndIsCounted()
	{
		GameMain game = NewGame();
		// Saving first gives LoadPlayerData a file to read.
		game.SavePlayerData(game.mPlayer);
		List<ComicData> master = new List<ComicData> {
			new ComicData { ID = 1, KomaID = 2, UnlockTicketNum = 2 },
			new ComicData { ID = 1, KomaID = 1 },
			new ComicData { ID = 1, KomaID = 3, UnlockTicketNum = 1 },
			new ComicData { ID = 1001, KomaID = 1, UnlockTicketNum = 1 },
		};
		ReadOnlyCollection<ComicData> datas = master.AsReadOnly();
		// comics the save does not know yet come from the master data on load
		Player p = GameMain.LoadPlayerData(Application.persistentDataPath, Constants.PLAYER_FILE, Constants.PLAYER_FILE_HASH, false, datas);
		p.ComicTicket = 2;

		List<ComicData> page = ComicDataHelper.ToListForComicID(datas, 1, true);
		Assert.Equal(0, page[1].UnlockTicketNum);
		// Two of comic 1's komas cost tickets, and comic 1001 counts as an event, so the ID count
		// is 1.
		Assert.Equal(2, ComicDataHelper.GetUnlockableKomaNum(datas, 1));
		Assert.Equal(1, ComicDataHelper.ComicIDNum(datas));
		Assert.True(ComicDataHelper.IsEvent(datas, 1001));

		// Two tickets pay exactly for koma 2 (cost 2), leaving none for koma 3 (cost 1); false as
		// the third argument unlocks it anyway, and comic 1 is then all unlocked.
		Assert.True(p.IsCanUnlock(1, 2));
		Assert.True(p.UnlockComicInfo(1, 2));
		Assert.Equal(0, p.ComicTicket);
		Assert.False(p.IsCanUnlock(1, 3));
		Assert.False(p.UnlockComicInfo(1, 3));
		Assert.Equal(1, p.UnlockComic.UnlockedKomaNum(1));
		Assert.False(p.UnlockComic.IsAllUnlocked(1));
		Assert.True(p.UnlockComicInfo(1, 3, false));
		Assert.True(p.UnlockComic.IsAllUnlocked(1));
	}

	[Fact]
	public void MedalStorePartnerIsExchangedByAFingerOnItsRow()
	{
		using (new BootTests()) {
			ViewTests.Map(true, 15);
			Player player = GameMain.Instance.mPlayer;
			player.AddMedal(50, Def.MEDAL_GET_KIND.SUPPORT);
			// the store opens on its partners' tab: its first row (partner 88, 40 medals, the larger Order first) lies on the screen, where a finger on Exchange offers it
			ViewTests.TapUntil("MedalStore", () => UnityEngine.Object.FindObjectsOfType<View_MedalStorePrizeItem>().Length > 0, "the medal store does not open");
			int frame = 0;
			// The Exchange tap is sent on frames 0, 60, 120 and so on; a false return from
			// Program.Command also ends the wait.
			ViewTests.Until(() => GameObject.Find("MedalExchangeDialog") != null || frame++ % 60 == 0 && !Program.Command("tap Item0/Exchange"), "the partner's Exchange takes no finger");
			ViewTests.TapUntil("MedalExchangeDialog/ButtonPositive", () => GameObject.Find("MedalStoreCelebrateDialog") != null, "the partner is not exchanged");
			// 50 medals less the partner's 40 leaves 10.
			Assert.Equal(10, player.Medal);
			Assert.Contains(player.Gifts.Values, g => g.GiftKind == GiftKind.ACCESSORIES && g.ItemID == 88);
		}
	}
}
