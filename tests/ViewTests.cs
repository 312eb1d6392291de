using System;
using System.Threading;
using UnityEngine;
using Xunit;

// The screens built from the plain views under Resources/UI, opened from the map as a player does, through the game's own handlers.
public class ViewTests : IDisposable
{
	// the boot test's own start and clean-up: server stand-in, data folder, the game's statics
	readonly BootTests mStart = new BootTests();

	public void Dispose() { mStart.Dispose(); }

	internal static void Until(Func<bool> done, string what) { BootTests.Until(done, what); }

	static void Tap(string name)
	{
		GameObject button = GameObject.Find(name);
		Assert.True(button != null, "no " + name);
		UICamera.Click(button);
		for (int i = 0; i < 3; i++) EnginePlayer.RunFrame();
	}

	// Taps the button (once it answers) until the result shows.
	internal static void TapUntil(string name, Func<bool> done, string what)
	{
		Until(() => {
			GameObject button = done() ? null : GameObject.Find(name);
			if (button != null) UICamera.Click(button);
			return done();
		}, what);
	}

	// A finger on the object's middle reaches it: nothing that takes touches lies over it there.
	static bool Touched(string name)
	{
		GameObject go = GameObject.Find(name);
		return go != null && UICamera.Raycast(UICamera.mainCamera.WorldToScreenPoint(go.GetComponent<Collider>().bounds.center)) == go;
	}

	// A player past the tutorials (and past stage 1, or the first `stages`, if cleared: the map then fetches the game info), on the map with nothing else open.
	internal static GameStateMap Map(bool cleared, int stages = 1)
	{
		Program.LoadFirstScene();
		GameStateMain main = GameObject.Find("GameStateMain").GetComponent<GameStateMain>();
		// the title takes a touch once its startup wipe (and the collider that holds touches under it) is over
		Until(() => GameMain.IsBootLoaded && GameObject.Find("StartButton") != null && GameObject.Find("LoadingGhostClider") == null, "no title");
		Player player = GameMain.Instance.mPlayer;
		foreach (Def.TUTORIAL_INDEX done in Enum.GetValues(typeof(Def.TUTORIAL_INDEX))) player.TutorialComplete(done);
		if (cleared) {
			for (int stage = 1; stage <= stages; stage++) player.AddStageData(new PlayerStageData { StageNo = stage, HightScore = 1000, GotStars = 3 });
			// the last stage that the game has is as far as a player gets
			player.PlayableMaxLevel = player.OpenNoticeLevel = Math.Min(stages + 1, player.MaxLevel);
		}
		Until(() => {
			GameObject start = GameObject.Find("StartButton") ?? GameObject.Find("Dialog_MusicDL/Filter");
			if (start != null) UICamera.Click(start);
			return main.mGameState is GameStateMap && main.mGameState.isLoadFinished();
		}, "no map");
		GameStateMap map = (GameStateMap)main.mGameState;
		// what the map offers on its own (a sale) is declined, its notices, tutorials and transfer code offer closed, until it waits for the player for a second
		int calm = 0;
		Until(() => {
			GameObject offer = null;
			foreach (string close in new[] { "ConfirmDialog/ButtonPositive", "TutMessageDialog/ButtonNext", "TutMessageDialog/ButtonSkip", "View_OfferTransferCode/ButtonPositive", "View_DispTransferCode/CloseButton", "ButtonCancel" }) offer = offer ?? GameObject.Find(close);
			if (offer != null) UICamera.Click(offer);
			calm = map.IsEnableButton() && (!cleared || GameMain.IsGetGameInfoDone) ? calm + 1 : 0;
			return calm > 60;
		}, "the map never waits for the player");
		return map;
	}

	[Fact]
	public void MenuTogglesMusicAndOpensMapSelect()
	{
		Map(false);
		Tap("Menu");
		bool music = GameMain.Instance.mOptions.BGMEnable;
		Tap("MainMenu_Icon_Bgm");
		Assert.NotEqual(music, GameMain.Instance.mOptions.BGMEnable);
		// the notices need a cleared stage: the button is off and the menu stays
		Tap("MainMenu_Icon_Infomation");
		Tap("MainMenu_Icon_MapSelect");
		Assert.Null(GameObject.Find("MainMenu"));
		// map 1, where the player is, is reached: its row shows its stars
		Until(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<View_MapSelectItem>(), v => v.Item.Kind == 1 && v.mStarNum != null && v.mStarNum.text == "0/45"), "map 1 not listed");
		// a map beyond the player's reach is listed locked under its number
		Until(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<View_MapSelectItem>(), v => v.Item.Kind == 3 && v.mMapName.text == "Map 3"), "map 3 not listed");
	}

	[Fact]
	public void SaleListsTheServersSalesAndOffersOne()
	{
		Map(true);
		Until(() => GameObject.Find("SpecialSale") != null, "no sale button");
		Tap("SpecialSale");
		// the server stand-in's two sales (a booster and hearts), each with its price
		Until(() => Array.FindAll(UnityEngine.Object.FindObjectsOfType<UILabel>(), l => l.name == "NewPriceDesc" && l.text.Length > 0).Length == 2, "the sales are not listed");
		Until(() => Touched("View_SpecialStoreItem(Clone)"), "a touch on the sale reaches its row");
		TapUntil("View_SpecialStoreItem(Clone)", () => GameObject.Find("BuyBoosterDialog") != null, "the sale is not offered");
	}

	[Fact]
	public void SpotlightSaleIsBoughtWithGemsElseOffersTheGemStore()
	{
		Map(true);
		Player player = GameMain.Instance.mPlayer;
		SpotlightSale sale = new SpotlightSale { ID = 1, Kind = (int)SpotlightSale.KIND.INFINITE_LIFE, Value = 60, RemainNum = 1, CampaignPrice = 5 };
		player.SpotlightSaleSaveDatas = new System.Collections.Generic.Dictionary<int, SpotlightSaleSaveData> { { 1, new SpotlightSaleSaveData() } };
		SpotlightSaleDialog.SELECT_ITEM? closed = null;
		SpotlightSaleDialog dialog = Util.CreateGameObject("SpotlightSaleDialog", GameObject.Find("GameStateMapRoot")).AddComponent<SpotlightSaleDialog>();
		dialog.Init(sale);
		dialog.SetClosedCallback((i, s) => closed = i);
		// short of gems: the usual confirm, whose yes opens the gem store, and nothing is taken
		Assert.True(player.Dollar < 5);
		TapUntil("SpotlightSaleDialog/BuyButton", () => GameObject.Find("ConfirmDialog/ButtonPositive") != null, "no gem confirm");
		TapUntil("ConfirmDialog/ButtonPositive", () => GameObject.Find("PurchasDialog") != null, "no gem store");
		Assert.False(player.InfiniteLife);
		// with gems: the price is taken, the hearts given, the purchase counted where the store reads it
		player.AddDollar(10, false);
		int gems = player.Dollar;
		TapUntil("SpotlightSaleDialog/BuyButton", () => closed != null, "the sale never closes");
		Assert.Equal(SpotlightSaleDialog.SELECT_ITEM.BUY, closed);
		Assert.Equal(gems - 5, player.Dollar);
		Assert.True(player.InfiniteLife);
		Assert.True(player.GetSpotLightSaveData(1).IsOverBuyNum(sale));
	}

	[Fact]
	public void StampBonusShowsItsCardAndRewards()
	{
		GameStateMap map = Map(true);
		// what the map's stamp bonus icon sends (the icon gives its place to the trial event's button while one runs)
		map.OnStampBonusPushed(null);
		Until(() => GameObject.Find("Card/Up/StampBordU") != null && GameObject.Find("Card/Up/StampBordU").transform.childCount == 7, "no stamp card");
		Until(() => GameObject.Find("Card/Down/Reward").GetComponent<Collider>().enabled, "the card never answers");
		Until(() => Touched("Card/Up/Close") && Touched("Card/Down/Reward") && Touched("Card/Down/Play"), "a touch on one of the card's buttons reaches another");
		TapUntil("Reward", () => GameObject.Find("Row3/RewardNum3") != null, "no reward list");
		// the rewards for 3, 8 and 13 stamps: the last row has three items
		Until(() => GameObject.Find("Row3/RewardNum3") != null && GameObject.Find("Row3/RewardNum3").GetComponent<UILabel>().text.Length > 0, "no reward list");
	}

	[Fact]
	public void ClearedPagePlaysItsDemoThenOpensItsGate()
	{
		// map 1 cleared: its page's demo plays, and the gate after its last stage, its countdown over, opens to map 2's first stage
		GameStateMap map = Map(true, 15);
		Player player = GameMain.Instance.mPlayer;
		Assert.True(player.IsStoryCompleted(GameMain.GetPageMapData(0).storyCharDemo));
		Assert.Equal(15, player.RoadblockReachLevel);
		// the player may play map 2's first stage, and the map has moved on to its page
		Assert.Equal(GameMain.GetPageMapData(1).startLevel, player.PlayableMaxLevel);
		Assert.Equal(1, map.GetCurrentMapPageData().pageIndex);
	}

	[Fact]
	public void CollectedPageGivesItsRewardOnOpening()
	{
		// map 1 played up to its gate: its collection, all there is on it collected, gives the page's reward on opening (once)
		Map(true, 14);
		Player player = GameMain.Instance.mPlayer;
		foreach (MapPageData.LEVEL_INFO box in GameMain.GetPageMapData(0).levelInfoList)
			if (box.boxItemIndex != 0) player.UnlockAccessory(box.boxItemIndex);
		Tap("Menu");
		Tap("MainMenu_Icon_Collection");
		Until(() => GameObject.Find("ConfirmDialog/ButtonPositive") != null, "no collection reward");
		Assert.Equal(2, player.GetCollectionRewardProgression(0));
	}

	[Fact]
	public void LoginLotteryDrawsOnePrizeADay()
	{
		Map(true);
		Player player = GameMain.Instance.mPlayer;
		// hearts below the top, so that each prize of the table (gems, a booster, a heart) adds to what the player holds
		player.SubLifeCountAtStageSkip(4, false);
		Func<int> held = () => player.Dollar + player.LifeCount + player.GetBoosterNum((Def.BOOSTER_KIND)2);
		int before = held();
		Tap("Items/LoginLottery");
		LoginLotteryReserveSaveData prize = null;
		TapUntil("ButtonStart", () => {
			if (player.LoginLotteryData.mReservedReward != null && player.LoginLotteryData.mReservedReward.Count > 0) prize = player.LoginLotteryData.mReservedReward[0];
			return GameObject.Find("ScaleObject/Close") != null;
		}, "no prize shown");
		Assert.Equal(before + prize.Quantity, held());
		// the day's draw is spent: the lottery says so, and the map's button no longer opens it
		TapUntil("ScaleObject/Close", () => GameObject.Find("LoginLottery/ConfirmDialog") != null, "no next-day notice");
		TapUntil("LoginLottery/ConfirmDialog/ButtonPositive", () => GameObject.Find("LoginLottery/LoginLotteryDialog") == null, "the lottery stays");
		Tap("Items/LoginLottery");
		for (int i = 0; i < 60; i++) EnginePlayer.RunFrame();
		Assert.Null(GameObject.Find("LoginLottery/LoginLotteryDialog"));
		Assert.Equal(before + prize.Quantity, held());
	}

	[Fact]
	public void FittingRoomSelectsAPartnerThePlayerHas()
	{
		Map(false);
		Player player = GameMain.Instance.mPlayer;
		// a player who has got the medal store's partner 86 (88 not yet)
		player.Companion.Unlock(86);
		Tap("Menu");
		Tap("MainMenu_Icon_Partner");
		UILabel name = null;
		Until(() => (name = GameObject.Find("MyPageDialog/Name")?.GetComponent<UILabel>()) != null && name.text == "c00", "the fitting room does not show the player's partner");
		// the partners are listed in their order (0, the first partner 1, 86, 88), those not got yet masked (no button)
		Assert.Null(GameObject.Find("Op/Pt_1").GetComponent<Collider>());
		TapUntil("Op/Pt_2", () => name.text == "c86", "partner 86 is not shown");
		TapUntil("MyPageDialog/SelectButton", () => player.CompanionID == 86, "partner 86 is not chosen");
		TapUntil("MyPageDialog/ButtonCancel", () => GameObject.Find("MyPageDialog") == null, "the fitting room stays");
	}

	[Fact]
	public void GemPurchaseIsRefusedAndGivesNothing()
	{
		Map(false);
		Tap("GemPlus");
		// the store's six gem packs, a tile each
		Until(() => UnityEngine.Object.FindObjectsOfType<View_PurchaseSD>().Length == 6, "no gem packs");
		// the billing stand-in answers unpaid: the store says so and the player has no gem more
		TapUntil("SD0", () => GameObject.Find("ConfirmDialog/Title") != null, "the purchase is not answered");
		Assert.Equal(Localization.Get("Purchase fail title"), GameObject.Find("ConfirmDialog/Title").GetComponent<UILabel>().text);
		Assert.Equal(0, GameMain.Instance.mPlayer.Dollar);
	}

	[Fact]
	public void MailListsTheMessageCardsRead()
	{
		Map(false);
		// a player who has read the first card from support
		GameMain.Instance.mPlayer.MessageCard.ReadMessage(1);
		Tap("Mail");
		Until(() => Touched("Footer_GiftDialog(Clone)/Go"), "a touch on the card footer reaches the gift list");
		TapUntil("Footer_GiftDialog(Clone)/Go", () => UnityEngine.Object.FindObjectsOfType<View_MessageCardItem>().Length > 0, "no card list");
		View_MessageCardItem card = UnityEngine.Object.FindObjectsOfType<View_MessageCardItem>()[0];
		Until(() => card.mTitle.text.Length > 0, "the card has no title");
		Assert.Equal(GameMain.Instance.GetMessageCardData(1).Title, card.mTitle.text);
		// read again, the card plays its story over its own atlas
		Until(() => Touched("Group/Read"), "a touch on Read reaches the card's row");
		TapUntil("Group/Read", () => GameObject.Find("MessageCardStoryDemo") != null, "the card's story does not start");
		Until(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<MessageCardStoryDemoManager>(), d => d.transform.Find("Filter") != null), "the card's story does not show");
	}

	[Fact]
	public void WallpaperIsDownloadedFromTheServerAndShown()
	{
		Map(false);
		// a wallpaper the player has won
		GameMain.Instance.mPlayer.UnlockWallpaper(1);
		Wallpaper paper = GameMain.Instance.WallpaperDatas[0];
		Tap("Menu");
		Tap("MainMenu_Icon_WallPaper");
		Until(() => GameObject.Find("Thumbnail_0/Name") != null, "no wallpaper shelf");
		Assert.Equal(paper.DispName, GameObject.Find("Thumbnail_0/Name").GetComponent<UILabel>().text);
		Assert.Equal("------", GameObject.Find("Thumbnail_1/Name").GetComponent<UILabel>().text);
		// once the shelf has opened, one tap (a second would start the download again)
		Until(() => GameObject.Find("Anchor/Close").GetComponent<Collider>().enabled, "the shelf never answers");
		Assert.True(Touched("Anchor/Close"), "a touch on Close reaches a thumbnail");
		Tap("Thumbnail_0");
		Until(() => GameObject.Find("Dialog_WallpaperDetail(Clone)/Image") != null, "the wallpaper is not shown");
		// the image came down from the server stand-in into local storage, and the detail shows it
		Assert.True(paper.IsExistInLocalStorage);
		UITexture shown = GameObject.Find("Dialog_WallpaperDetail(Clone)/Image").GetComponent<UITexture>();
		Until(() => shown.mainTexture != null, "no picture");
		Assert.Equal(paper.GetTextureFromLocalStorage().width, shown.mainTexture.width);
		Until(() => Touched("Dialog_WallpaperDetail(Clone)/Cancel") && Touched("Dialog_WallpaperDetail(Clone)/Save"), "a touch on Cancel or Save reaches the other");
	}

	[Fact]
	public void ComicPanelIsUnlockedWithTicketsAndRefusedWithout()
	{
		Map(false);
		Player player = GameMain.Instance.mPlayer;
		Tap("Menu");
		Tap("MainMenu_Icon_ComicList");
		// the first page comes down from the server stand-in: panel 1 open, the others covered, each with its cost
		Until(() => GameObject.Find("ComicView_1(Clone)/mask2/cost") != null, "no comic page");
		Assert.Equal("1", GameObject.Find("ComicView_1(Clone)/mask2/cost").GetComponent<UILabel>().text);
		TapUntil("ComicView_1(Clone)/mask2", () => GameObject.Find("UnlockGroup/Unlock") != null, "the panel does not open");
		TapUntil("UnlockGroup/Unlock", () => GameObject.Find("Dialog_ComicKomaUnlock(Clone)/OK") != null, "no unlock offer");
		// without a ticket the unlock is refused
		TapUntil("Dialog_ComicKomaUnlock(Clone)/OK", () => GameObject.Find("ConfirmDialog/Title") != null, "not refused");
		Assert.Equal(Localization.Get("ComicList_LessTicket_Title"), GameObject.Find("ConfirmDialog/Title").GetComponent<UILabel>().text);
		Assert.False(player.UnlockComic.IsUnlocked(1, 2));
		TapUntil("ConfirmDialog/ButtonPositive", () => GameObject.Find("ConfirmDialog") == null, "the refusal stays");
		// with three tickets it takes the panel's one
		player.ComicTicket = 3;
		TapUntil("Dialog_ComicKomaUnlock(Clone)/OK", () => player.UnlockComic.IsUnlocked(1, 2), "not unlocked");
		Assert.Equal(2, player.ComicTicket);
		Until(() => GameObject.Find("ComicView_1(Clone)/koma2") != null && GameObject.Find("ComicView_1(Clone)/mask2") == null, "the panel stays covered");
	}

	[Fact]
	public void NoticePageLinkLeadsWhereItsDeepLinkSays()
	{
		Map(true);
		Tap("Menu");
		Tap("MainMenu_Icon_Infomation");
		// the info page's "Mailbox" link, sent once as the page's script sends it
		bool sent = false;
		Until(() => sent = sent || WebViewObject.Message("Webview_onJson{\"command\":6,\"campaign_id\":\"1\"}"), "no notice page");
		Until(() => GameObject.Find("GiftDialog") != null, "the link does not open the mailbox");
	}

	[Fact]
	public void HelpPageIsGivenTheServersHelpBaseFromTheMenuAndTheTitle()
	{
		Map(false);
		// getEntry's help base (the server stand-in's help_url) goes to the help page with the support parameters
		string help_base = GameMain.Instance.mNetworkProfile.help_url;
		Assert.False(string.IsNullOrEmpty(help_base));
		Func<string> loaded = () => {
			WebViewObject view = UnityEngine.Object.FindObjectOfType<WebViewObject>();
			return view == null ? null : view.Calls.Find(c => c.StartsWith("LoadURL "));
		};
		Tap("Menu");
		Tap("MainMenu_Icon_Help");
		Until(() => loaded() != null, "the menu's help loads no page");
		Assert.Contains("base=" + Uri.EscapeDataString(help_base), loaded());
		TapUntil("HelpDialog/ButtonCancel", () => GameObject.Find("HelpDialog") == null, "the help stays");
		// back on the title, its own help button
		TapUntil("Menu", () => GameObject.Find("MainMenu_Icon_Title") != null, "no menu");
		Tap("MainMenu_Icon_Title");
		TapUntil("HelpButton", () => loaded() != null, "the title's help loads no page");
		Assert.Contains("base=" + Uri.EscapeDataString(help_base), loaded());
	}

	[Fact]
	public void GeneralDialogShowsItsLabelsWithoutSprites()
	{
		Map(false);
		// text only: no sprite list is set
		GeneralDialog dialog = Util.CreateGameObject("GeneralDialog", GameObject.Find("GameStateMapRoot")).AddComponent<GeneralDialog>();
		dialog.Init(DialogBase.DIALOG_SIZE.MEDIUM_L, "Help", null);
		dialog.SetLabelData(new System.Collections.Generic.List<GenelalDialogUILabelData> { GenelalDialogUILabelData.Create("Only words", 26, Vector3.zero, 2, UIWidget.Pivot.Top) });
		Until(() => GameObject.Find("GeneralDialog/Text") != null, "the label is not shown");
		Assert.Equal("Only words", GameObject.Find("GeneralDialog/Text").GetComponent<UILabel>().text);
	}

	[Fact]
	public void CollectionCountsUpAsItsBoxStagesAreWon()
	{
		// map 1 played up to stage 12, whose box is the first one won: its accessory is shown collected, 1 of the page's 4, no reward yet
		GameStateMap map = Map(true, 11);
		Player player = GameMain.Instance.mPlayer;
		map.OnStageButtonPushed(12);
		TapUntil("StageInfoDialog/ButtonPlay", () => UnityEngine.Object.FindObjectOfType<GameStatePuzzle>() != null, "stage 12 does not start");
		PuzzleManager pm = PuzzleTests.Play(UnityEngine.Object.FindObjectOfType<GameStatePuzzle>());
		GameMain.Instance.mCurrentStage.BronzeScore = 50;
		// a three on the bottom row
		foreach (int x in new[] { 1, 2, 4 }) {
			PuzzleTile t = pm.GetCandy(x, 1);
			t.changeColorForInitialShuffle(Def.TILE_KIND.COLOR1);
			pm.PlaceCandy(new IntVector2(x, 1), t);
		}
		pm.BeginMove(pm.GetCandy(4, 1), Def.DIR.LEFT);
		Until(() => GameObject.Find("WinDialog/GetIcon") != null, "the win shows no box");
		Assert.True(player.IsAccessoryUnlock(3));
		TapUntil("WinDialog/ButtonNext", () => GameObject.Find("CollectionDialog/CollectNum") != null, "the map does not show the collection");
		Until(() => GameObject.Find("CollectionDialog/CollectNum").GetComponent<UILabel>().text == "1/4", "the collection does not count the box");
		for (int i = 0; i < 300; i++) EnginePlayer.RunFrame();
		Assert.Equal(0, player.GetCollectionRewardProgression(0));
	}

	[Fact]
	public void FirstPartnerGivenAfterTheLoadingShowsItsAnimation()
	{
		// a player without partner 1 reaches the map; the tutorial then gives it, and its screen shows it moving
		Map(false);
		Player player = GameMain.Instance.mPlayer;
		Assert.False(player.Companion.IsUnlock(1));
		player.Companion.Unlock(1);
		Tap("Menu");
		Tap("MainMenu_Icon_Partner");
		UILabel name = null;
		Until(() => (name = GameObject.Find("MyPageDialog/Name")?.GetComponent<UILabel>()) != null && name.text == "c00", "the fitting room does not open");
		TapUntil("Op/Pt_1", () => name.text == "c01", "partner 1 is not shown");
		Until(() => GameObject.Find("MyPageDialog/Companion").GetComponent<UISsSpriteP>().Animation?.OriginalPath == "c01/c01_idle0", "partner 1's animation is not loaded");
	}

	[Fact]
	public void TitlesAndGiftNamesShowTheirNumbersInWords()
	{
		Map(true);
		// the level info's title: its text, then the stage's number
		Program.Command("tap level_1");
		Until(() => GameObject.Find("StageInfoDialog/Title") != null, "stage 1's info does not open");
		Assert.Equal("Level #1", GameObject.Find("StageInfoDialog/Title").GetComponent<UILabel>().text);
		TapUntil("StageInfoDialog/ButtonCancel", () => GameObject.Find("StageInfoDialog") == null, "the info stays");
		// support's gifts in Mail: each named, with its count; the wallpaper by its table's name
		TapUntil("Mail", () => GameObject.Find("ItemList/Item4/GiftName") != null, "no gifts");
		string[] names = Array.ConvertAll(UnityEngine.Object.FindObjectsOfType<UILabel>(), l => l.name == "GiftName" ? l.text : null);
		Assert.Contains("Heart x 3", names);
		Assert.Contains("Wallpaper 1", names);
		Assert.Contains("Comic Ticket x 3", names);
	}
}
