/// <summary>
/// Turns a purchase kind into a bundle of hearts, boosters, a wallpaper or infinite-heart time, and
/// then grants that bundle to the player. GetPCOItems fills the bundle for each known kind, returns
/// null for any other kind, and works out the number that is later reported with boosters. AddItem
/// applies each non-zero item through GameMain; hearts that would go past the maximum are sent as a
/// gift instead, and any boosters are reported in a single CramBuyPCOBooster call.
/// </summary>
public class PCOItems {

	private static readonly int CramBaseNo = 1000; //PCOInstantRecoveryとの被りを防ぐ

	/// <summary>
	/// Set only by GetPCOItems; a bundle built with the constructor keeps 0 here.
	/// </summary>
	private int cramKind;
	
	public int Heart;
	public int Medal;
	public int[] Booster;
	public int Wallpaper;

	/// <summary>
	/// 無限ハートの追加時間。単位は秒
	/// </summary>
	public int infiniteHeartSeconds;


	public PCOItems() {

		// Indexed by the integer value of Def.BOOSTER_KIND, so every kind passed to SetBoosterNum
		// has to be below this length.
		Booster = new int[13];


	}

	public void SetBoosterNum( Def.BOOSTER_KIND kind, int num) {

		// Overwrites rather than adds, so a second call for the same kind replaces the earlier
		// count.
		Booster[(int)kind] = num;
	
	}



	public static PCOItems GetPCOItems( PurchaceItemInfo.PCOKind kind ) {

		PCOItems pi = new global::PCOItems();

		switch (kind) {
		
		case PurchaceItemInfo.PCOKind.NoParchacePack0:
			pi.SetBoosterNum(Def.BOOSTER_KIND.RAINBOW, 1 );
			break;

		case PurchaceItemInfo.PCOKind.LightWaightPack0:
			pi.SetBoosterNum(Def.BOOSTER_KIND.RAINBOW , 1  );
			pi.SetBoosterNum(Def.BOOSTER_KIND.SELECT_ONE,1  );
			break;
		case PurchaceItemInfo.PCOKind.HeavyWaightPack0:
			pi.SetBoosterNum(Def.BOOSTER_KIND.SELECT_ONE,1  );
			pi.SetBoosterNum(Def.BOOSTER_KIND.ADD_MOVES  , 1 );

			break;
		case PurchaceItemInfo.PCOKind.UltraWaightPack0:
			pi.SetBoosterNum(Def.BOOSTER_KIND.RAINBOW  , 1 );
			pi.SetBoosterNum(Def.BOOSTER_KIND.WAVE  , 1  );
			pi.SetBoosterNum(Def.BOOSTER_KIND.BOMB  , 1  );
			break;
		
		case PurchaceItemInfo.PCOKind.GW0:
			pi.SetBoosterNum(Def.BOOSTER_KIND.RAINBOW  , 1  );
			break;
		case PurchaceItemInfo.PCOKind.GW1:
			pi.SetBoosterNum(Def.BOOSTER_KIND.RAINBOW  , 3  );
			pi.SetBoosterNum(Def.BOOSTER_KIND.SELECT_ONE,  1 );
			break;

		case PurchaceItemInfo.PCOKind.TutorialLimitedPack:
			pi.Wallpaper = PurchaceItemInfo.GetWallPaperPco_WallPaperID ( kind );
			break;

		case PurchaceItemInfo.PCOKind.InfiniteHeart60:
			//注記：InfiniteHeart60の所は本当は必ず3600が入ってくるが、入るとは考えにくいが駄目なデータだった場合を考慮して、3600を固定にして判定
			pi.infiniteHeartSeconds = 60 * 60; //発売から１年間は60分
			break;
		case PurchaceItemInfo.PCOKind.WallPaper_Regular:
		case PurchaceItemInfo.PCOKind.WallPaper_Regular2:
		case PurchaceItemInfo.PCOKind.WallPaper_Regular3:
			pi.Wallpaper = PurchaceItemInfo.GetWallPaperPco_WallPaperID ( kind );
			break;
		case PurchaceItemInfo.PCOKind.Heart5:
			pi.Heart = 5;
			break;
		case PurchaceItemInfo.PCOKind.Heart10:
			pi.Heart = 10;
			break;
		
		default:
			// Kinds with no case yield null, and callers need to check for it.
			pi = null;
			break;
		}
		
		if (pi != null) {
			// Example: a kind whose value is 5 gives 1000 + 5 - 1 = 1004.
			pi.cramKind = CramBaseNo + (int)kind - 1; //1番から始まっているので、-1してスタートを調整
		}	

		return pi;
		
	}


	public bool AddItem(GameMain g) {

		bool limited = false;

		if (Heart > 0) {
			// Example: with 3 of 5 lives and a 10-heart pack, 2 lives are added, 8 are sent as a
			// gift, and the method returns true.
			if (g.mPlayer.LifeCount + Heart > g.mPlayer.MaxLifeCount) {
				int rest = g.mPlayer.MaxLifeCount - g.mPlayer.LifeCount;

				g.mPlayer.AddLifeCount(rest);

				GiftItem gi = new GiftItem();
				gi.FromName = Localization.Get("BuyHeart_PresentMessage");


				gi.GiftKind = GiftKind.ITEM;
				gi.ItemKind = 1;
				gi.Quantity = Heart - rest;

				//ここでギフトを上げる
				g.AddGiftLocal(gi, Def.ITEM_GET_KIND.UNDEFINED);

				limited = true;

			} else {
				g.mPlayer.AddLifeCount(Heart);
			}
		}

		if (Medal > 0)
			g.mPlayer.AddMedal(Medal, Def.MEDAL_GET_KIND.UNDEFINED );

		//壁紙
		if (Wallpaper > 0) {
			g.mPlayer.UnlockWallpaper (Wallpaper);
		}

		if (this.infiniteHeartSeconds > 0) {
			g.mPlayer.GetInfiniteLife (this.infiniteHeartSeconds);
		}


		bool IfBooster = false;

		// Collects the same counts that are added to the player, so that the report lists exactly
		// what was granted.
		CramBoosterString cbs = new CramBoosterString();

		for (int i = 0; i < Booster.Length; i++) {

			if (Booster[i] > 0) {
				g.mPlayer.AddBoosterNum((Def.BOOSTER_KIND)i, Booster[i] );
				cbs.SetBoosterNum( (Def.BOOSTER_KIND)i, Booster[i]);
				IfBooster = true;
			}
		}

		if (IfBooster) {
			g.CramBuyPCOBooster ( cramKind, cbs );
		}

		// True only when hearts overflowed into a gift.
		return limited;
	}

}
