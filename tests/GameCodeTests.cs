using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game's own data and the parts it joins at boot, without the server.
public class GameCodeTests : IDisposable
{
	public void Dispose()
	{
		EnginePlayer.Reset();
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
	public void BootTablesFillWhatTheGameLooksUp()
	{
		GameMain game = NewGame();
		game.LoadCompanionData();
		game.LoadEventThemeData();
		game.LoadMessageCardData();
		game.LoadComicData();
		// the trial mountain's companions by index, and the planet tour's guide
		Assert.Equal("c86", game.mCompanionData[86].name);
		Assert.Equal("c88", game.mCompanionData[88].name);
		Assert.Equal("c319", game.mCompanionData[319].name);
		// each season event kind has its theme 0
		foreach (SeasonEventType type in new[] { SeasonEventType.BINGO, SeasonEventType.RALLY, SeasonEventType.TREASURE, SeasonEventType.DUNGEON, SeasonEventType.MISSIONMANSION })
			Assert.NotNull(game.GetEventThemeData(new EventBaseInfo { EventType = type, ThemeId = 0 }));
		Assert.Null(game.GetEventThemeData(new EventBaseInfo { EventType = SeasonEventType.BINGO, ThemeId = 7 }));
		// the cards support sends, each with its story
		foreach (int card in new[] { 1, 2 })
			Assert.NotNull(Resources.Load("Data/MessageCardStory/CARD_" + game.GetMessageCardData(card).StoryID.ToString("D3") + ".bin"));
		Assert.Null(game.GetMessageCardData(3));
		Assert.Equal(2, ComicDataHelper.ComicIDNum(game.ComicDatas));
		Assert.True(ComicDataHelper.GetUnlockableKomaNum(game.ComicDatas, 1) > 0);
	}

	[Fact]
	public void OfferWallsAnswerFromTheirSdks()
	{
		GameMain game = NewGame();
		typeof(GameMain).GetMethod("InitOfferWalls", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(game, null);
		// Noah's stand-in offers nothing; CAReward's wall opens and shows until the app comes back from it
		Assert.False(game.IsOfferEnabled(GameMain.OfferWallKind.NOAH));
		Assert.False(game.OpenOffer(GameMain.OfferWallKind.NOAH));
		Assert.True(game.IsOfferEnabled(GameMain.OfferWallKind.ANY));
		Assert.True(game.OpenOffer(GameMain.OfferWallKind.CAREWARD));
		Assert.True(game.IsOfferShowing(GameMain.OfferWallKind.CAREWARD));
		Assert.False(game.IsOfferShowing(GameMain.OfferWallKind.ADWAYS));
		game.SendMessage("OnApplicationPause", false);
		Assert.False(game.IsOfferShowing(GameMain.OfferWallKind.CAREWARD));
		Assert.False(game.CheckAndShowRewardNotice(GameMain.OfferWallKind.ANY));
	}
}
