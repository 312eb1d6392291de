using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The game's own data and the parts it joins at boot, without the server.
public class GameCodeTests : IDisposable
{
	public void Dispose()
	{
		EnginePlayer.Reset();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	static GameMain NewGame()
	{
		EnginePlayer.Reset();
		EnginePlayer.DataFolder = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
		Marketing.MarketingConstants = Network.NetworkConstants = NetworkConstants_Android.Load();
		// GameMain made but not started: its boot does not run
		SingletonMonoBehaviour<GameMain>.Instance.enabled = false;
		return GameMain.Instance;
	}

	[Fact]
	public void MapPagesNameTheirStoryScriptsAndPlaceStagesThatLoad()
	{
		GameMain game = NewGame();
		typeof(GameMain).GetMethod("LoadMapPageData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(game, null);
		foreach (MapPageData page in game.mMapPageData)
		{
			// the map's road-block check reads each page's demo key; the demo plays its script
			Assert.False(string.IsNullOrEmpty(page.storyCharDemo));
			Assert.NotNull(Resources.Load("Data/Story/" + page.storyCharDemo + ".bin"));
			// a page's stage buttons stand on one of the game's route animations (MapPage.Init reads it unchecked)
			Assert.Contains(Res.AnimationDatas, a => a.animeName == page.roadAnime + "_ssa");
		}
		// the first page places stages 1 to 15; the next page starts where clearing it leads
		MapPageData first = GameMain.GetPageMapData(0);
		for (int stage = first.startLevel; stage <= first.endLevel; stage++)
		{
			IStageData data = StageData.Load(stage);
			Assert.Equal(stage, data.StageNumber);
			Assert.True(data.LimitMoves > 0 && data.BronzeScore > 0);
		}
		Assert.Equal(first.endLevel + 1, GameMain.GetPageMapData(1).startLevel);
	}

	[Fact]
	public void OfferWallShowsUntilTheAppComesBackAndOpensOnlyOnline()
	{
		GameMain game = NewGame();
		typeof(GameMain).GetMethod("InitOfferWalls", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(game, null);
		// CAReward's wall, set up at boot, is offered; opened, it shows until the app comes back from it
		Assert.True(game.OpenOffer(GameMain.OfferWallKind.CAREWARD));
		Assert.True(game.IsOfferShowing(GameMain.OfferWallKind.CAREWARD));
		game.SendMessage("OnApplicationPause", false);
		Assert.False(game.IsOfferShowing(GameMain.OfferWallKind.CAREWARD));
		// offline it does not open
		Application.internetReachability = NetworkReachability.NotReachable;
		Assert.False(game.OpenOffer(GameMain.OfferWallKind.CAREWARD));
	}

	[Fact]
	public void StoreSortsASaleWithoutStoreInfoAfterTheOthersFromEitherOrder()
	{
		// a PCO sale has no store info, a gem sale has
		SpecialStoreListItem pco = new SpecialStoreListItem { mSpecialSaleData = new SpecialSaleData(new PCOSaleEntry(), false, false) };
		SpecialStoreListItem gem = new SpecialStoreListItem { mSpecialSaleData = new SpecialSaleData(new GemSaleEntry { storeData = new SpecialStoreSaleInfo { Priority = 1 } }, false, false) };
		foreach (List<SpecialStoreListItem> list in new[] { new List<SpecialStoreListItem> { pco, gem }, new List<SpecialStoreListItem> { gem, pco } }) {
			list.Sort();
			Assert.Same(gem, list[0]);
		}
	}

	[Fact]
	public void DownloadErrorCopiedToAnotherGivesItItsCodeAndMessage()
	{
		ResourceDLErrorInfo error = new ResourceDLErrorInfo(null, ResourceDLErrorInfo.ERROR_CODE.CONNECTION_TIMEOUT, "Download", "Timed out");
		ResourceDLErrorInfo other = new ResourceDLErrorInfo(null, ResourceDLErrorInfo.ERROR_CODE.NO_ERROR, "", "");
		error.CopyTo(other);
		Assert.Equal(ResourceDLErrorInfo.ERROR_CODE.CONNECTION_TIMEOUT, other.ErrorCode);
		Assert.Equal("Timed out", other.GetMessage());
	}
}
