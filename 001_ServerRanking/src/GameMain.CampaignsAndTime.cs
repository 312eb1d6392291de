/*
 * Works out which shop campaigns and sales apply right now, and supplies the time sources and
 * tutorial-progress reporting used alongside them. Most lookups read the sale lists in EventInfo
 * and check each entry's start and end against GetRemoteTime, which is server-derived. Those
 * results feed the public TryGet*Campaign wrappers, the Is*Campeign price checks and the
 * special-store aggregators. GetPco additionally caches its chosen PCO entry in mPCOSaleEntryCache
 * and records the matched segment values in the mPco*ForCram fields. SendTutorialStep and
 * DebugCheatStageClear both read TUTORIAL_MATRIX, whose column 0 holds the tutorial index and
 * column 2 its level.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public partial class GameMain : SingletonMonoBehaviour<GameMain>, NetworkInterface {
	/// <summary>
	/// Finds the gem sale for itemName that is active at the server time, with inclusive start and
	/// end bounds. When several entries match, the list is sorted by GemSaleEntry's own ordering
	/// and the first one wins. On any failure the out values stay 0 and the epoch value, and the
	/// method returns false.
	/// </summary>
	private bool TryGetGemCampaign(string itemName, out int newAmount, out int campaignIconID, out DateTime startTime, out DateTime endTime) {
		newAmount = 0;
		campaignIconID = 0;
		startTime = DateTimeUtil.UnitTimeEpoch;
		endTime = DateTimeUtil.UnitTimeEpoch;
		if (EventInfo == null) {
			return false;
		}
		// Both a null list and an empty list count as "no campaign".
		if (EventInfo.GemSales == null || EventInfo.GemSales.Count < 1) {
			return false;
		}
		DateTime now = GetRemoteTime();
		List<GemSaleEntry> matches = new List<GemSaleEntry>();
		foreach (GemSaleEntry entry in EventInfo.GemSales) {
			if (!(now >= entry.StartTime) || !(now <= entry.EndTime)) {
				continue;
			}
			if (string.Compare(itemName, entry.Key) == 0) {
				matches.Add(entry);
			}
		}
		if (matches.Count < 1) {
			return false;
		}
		// The ordering comes from GemSaleEntry's comparer, so which overlapping sale wins depends
		// on that type and not on list order.
		matches.Sort();
		newAmount = matches[0].Value;
		campaignIconID = matches[0].ImageNo;
		startTime = matches[0].StartTime;
		endTime = matches[0].EndTime;
		return true;
	}

	/// <summary>
	/// Shared lookup for every CampaignSaleEntry kind: entries are filtered by Kind, then by the
	/// server-time window, then by a rule specific to each kind. BOOSTER needs an exact key match,
	/// and HEART and TIMER_CONTINUE accept any active entry. CONTINUE accepts an entry only if its
	/// ContinuePrice list has a slot at index. The first entry after sorting supplies the outputs.
	/// </summary>
	private bool TryGetCampaign(CampaignSaleEntry.CANPEIGNKIND _kind, string itemName, int index, out int newAmount, out int campaignIconID, out int price, out int dispPriceOff, out DateTime startTime, out DateTime endTime, out string message) {
		newAmount = 0;
		campaignIconID = 0;
		price = 0;
		dispPriceOff = 0;
		startTime = DateTimeUtil.UnitTimeEpoch;
		endTime = DateTimeUtil.UnitTimeEpoch;
		message = string.Empty;
		if (EventInfo == null) {
			return false;
		}
		if (EventInfo.CampaignSales == null || EventInfo.CampaignSales.Count < 1) {
			return false;
		}
		DateTime now = GetRemoteTime();
		List<CampaignSaleEntry> matches = new List<CampaignSaleEntry>();
		foreach (CampaignSaleEntry entry in EventInfo.CampaignSales) {
			if (entry.Kind != (int)_kind) {
				continue;
			}
			if (!(now >= entry.StartTime) || !(now <= entry.EndTime)) {
				continue;
			}
			bool match = false;
			switch (_kind) {
			case CampaignSaleEntry.CANPEIGNKIND.BOOSTER:
				match = string.Compare(itemName, entry.Key) == 0;
				break;
			case CampaignSaleEntry.CANPEIGNKIND.HEART:
				match = true;
				break;
			case CampaignSaleEntry.CANPEIGNKIND.CONTINUE:
				// index is a zero-based continue step, so with ContinuePrice [5, 8] step 1 matches
				// and later yields price 8, while step 2 rejects the entry.
				match = entry.ContinuePrice != null && entry.ContinuePrice.Count > index;
				break;
			case CampaignSaleEntry.CANPEIGNKIND.TIMER_CONTINUE:
				match = true;
				break;
			}
			if (match) {
				matches.Add(entry);
			}
		}
		if (matches.Count < 1) {
			return false;
		}
		matches.Sort();
		CampaignSaleEntry best = matches[0];
		newAmount = best.Value;
		campaignIconID = best.ImageNo;
		// Only CONTINUE prices are indexed by step, and the discount list is read only if it too
		// is long enough, otherwise dispPriceOff stays 0. Every other kind, TIMER_CONTINUE
		// included, takes the flat Price and DispPriceOff, so its step argument has no effect
		// here.
		if (_kind == CampaignSaleEntry.CANPEIGNKIND.CONTINUE) {
			if (best.ContinuePrice != null && best.ContinuePrice.Count > index) {
				price = best.ContinuePrice[index];
			}
			if (best.ContinueDispPriceOff != null && best.ContinueDispPriceOff.Count > index) {
				dispPriceOff = best.ContinueDispPriceOff[index];
			}
		} else {
			price = best.Price;
			dispPriceOff = best.DispPriceOff;
		}
		startTime = best.StartTime;
		endTime = best.EndTime;
		message = best.Message;
		return true;
	}

	/// <summary>
	/// Public gem-sale lookup that discards the campaign's start and end times.
	/// </summary>
	public bool TryGetIAPCampaign(string itemName, out int newAmount, out int campaignIconID) {
		DateTime startTime, endTime;
		return TryGetGemCampaign(itemName, out newAmount, out campaignIconID, out startTime, out endTime);
	}

	public bool TryGetBoosterCampaign(string itemName, out int newAmount, out int campaignIconID, out int price, out int dispPriceDown, out DateTime startTime, out DateTime endTime, out string message) {
		return TryGetCampaign(CampaignSaleEntry.CANPEIGNKIND.BOOSTER, itemName, 0, out newAmount, out campaignIconID, out price, out dispPriceDown, out startTime, out endTime, out message);
	}

	public bool TryGetHeartCampaign(out int newAmount, out int campaignIconID, out int price, out int dispPriceDown, out DateTime startTime, out DateTime endTime, out string message) {
		return TryGetCampaign(CampaignSaleEntry.CANPEIGNKIND.HEART, string.Empty, 0, out newAmount, out campaignIconID, out price, out dispPriceDown, out startTime, out endTime, out message);
	}

	/// <summary>
	/// newAmount and campaignIconID are computed but thrown away, so callers get only price data
	/// for the given step.
	/// </summary>
	public bool TryGetContinueCampaign(int step, out int price, out int dispPriceDown, out DateTime startTime, out DateTime endTime, out string message) {
		int newAmount, campaignIconID;
		return TryGetCampaign(CampaignSaleEntry.CANPEIGNKIND.CONTINUE, string.Empty, step, out newAmount, out campaignIconID, out price, out dispPriceDown, out startTime, out endTime, out message);
	}

	public bool TryGetTimerContinueCampaign(int step, out int price, out int dispPriceDown, out DateTime startTime, out DateTime endTime, out string message) {
		int newAmount, campaignIconID;
		return TryGetCampaign(CampaignSaleEntry.CANPEIGNKIND.TIMER_CONTINUE, string.Empty, step, out newAmount, out campaignIconID, out price, out dispPriceDown, out startTime, out endTime, out message);
	}

	/// <summary>
	/// Starts the new-user limited pack only for a player who has completed tutorial 35 but not
	/// tutorial 755, and whose PlaybleMaxLevelAtVersionUp is below 7. The window runs from the
	/// device's local now for the hours configured for that pack and segment. The return value is
	/// whatever SetLimitedPcoSaveData reports; every other path returns false.
	/// </summary>
	public bool LimitedPcoStartCheck() {
		if (!mPlayer.IsTutorialCompleted(35)) {
			return false;
		}
		if (mPlayer.IsTutorialCompleted(755)) {
			return false;
		}
		DateTime now = DateTime.Now;
		if (mPlayer.PlaybleMaxLevelAtVersionUp < 7) {
			int spawnHours = PurchaceItemInfo.GetLimitedPcoSpawnHour(PurchaceItemInfo.PCOKind.TutorialLimitedPack, PurchaceItemInfo.LimitedPCOSegment.NEW_USER);
			return mPlayer.SetLimitedPcoSaveData(PurchaceItemInfo.PCOKind.TutorialLimitedPack, PurchaceItemInfo.LimitedPCOSegment.NEW_USER, now, now.AddHours(spawnHours));
		}
		return false;
	}

	/// <summary>
	/// Builds a local PCO sale entry from the player's saved limited-pack window. Unlike the
	/// campaign lookups, it uses the device clock (DateTime.Now) to decide whether the window is
	/// open. The saved local start and end times are converted to UTC Unix timestamps for the
	/// entry. It returns null when there is no save data, the window is closed, or the pack kind
	/// has no IAP item id.
	/// </summary>
	public PCOSaleEntry GetLimitedPco() {
		DateTime now = DateTime.Now;
		if (mPlayer.LimitedPcoSaveData == null) {
			return null;
		}
		if (!mPlayer.LimitedPcoSaveData.IsEnableCampaign(now)) {
			return null;
		}
		string itemId = PurchaceItemInfo.GetLimitedPcoIapItemId(mPlayer.LimitedPcoSaveData.PcoKind);
		if (string.IsNullOrEmpty(itemId)) {
			return null;
		}
		return PCOSaleEntry.CreateLocalPCOSaleEntry(itemId, DateTimeUtil.DateTimeToUnixTimeStamp(mPlayer.LimitedPcoSaveData.StartTime.ToUniversalTime()), DateTimeUtil.DateTimeToUnixTimeStamp(mPlayer.LimitedPcoSaveData.EndTime.ToUniversalTime()), PCOSaleEntry.PCOLocalSaleKind.BEGGINER);
	}

	public PCOSaleEntry GetLevelSegmentPco() {
		Nullable<PurchaceItemInfo.IAPKind> kind;
		return GetLevelSegmentPco(out kind);
	}

	/// <summary>
	/// Picks a level-segment pack from the player's level. Levels 31–45 pick SD43, 46–60 pick SD44
	/// and 61–75 pick SD41, so level 50 picks SD44 and level 30 or 76 picks nothing. outkind is set
	/// only when an entry is returned. A pack already bought at least once is no longer offered.
	/// The entry has 0 for both start and end.
	/// </summary>
	public PCOSaleEntry GetLevelSegmentPco(out Nullable<PurchaceItemInfo.IAPKind> outkind) {
		outkind = null;
		Nullable<PurchaceItemInfo.IAPKind> kind = null;
		if (mPlayer.Level >= 31 && mPlayer.Level <= 45) {
			kind = PurchaceItemInfo.IAPKind.SD43;
		}
		if (mPlayer.Level >= 46 && mPlayer.Level <= 60) {
			kind = PurchaceItemInfo.IAPKind.SD44;
		}
		if (mPlayer.Level >= 61 && mPlayer.Level <= 75) {
			kind = PurchaceItemInfo.IAPKind.SD41;
		}
		if (!kind.HasValue || mPlayer.LevelSegmentPcoSaveData == null) {
			return null;
		}
		if (mPlayer.LevelSegmentPcoSaveData.buyNumTable.GetNum(kind.Value) >= 1) {
			return null;
		}
		PItem item = PurchaseManager.instance.GetPItem(kind.Value);
		if (item == null) {
			return null;
		}
		outkind = kind;
		return PCOSaleEntry.CreateLocalPCOSaleEntry(item.ItemID, 0d, 0d, PCOSaleEntry.PCOLocalSaleKind.LEVEL);
	}

	/// <summary>
	/// Chooses the PCO sale to show in two passes over the active entries, sorted by PCOSaleEntry's
	/// own ordering. The first pass matches the player's ARPPU segment and the second matches the
	/// purchase segment. A segment value below zero in the second pass matches any player. The
	/// chosen entry is cached in mPCOSaleEntryCache and the matched segment data goes to the
	/// ForCram fields. The method returns null and clears the cache when nothing matches.
	/// </summary>
	public PCOSaleEntry GetPco(bool usePcoChase = false) {
		if (EventInfo == null) {
			InitCramPcoSegment();
			mPCOSaleEntryCache = null;
			return null;
		}
		// EventInfo.PCOSales is not null-checked here, unlike the gem and campaign lists elsewhere
		// in this file.
		if (EventInfo.PCOSales.Count < 1) {
			InitCramPcoSegment();
			mPCOSaleEntryCache = null;
			return null;
		}
		DateTime now = GetRemoteTime();
		List<PCOSaleEntry> activeSales = new List<PCOSaleEntry>();
		foreach (PCOSaleEntry entry in EventInfo.PCOSales) {
			if (string.IsNullOrEmpty(entry.Kind)) {
				continue;
			}
			// Entries without a Kind or outside their own time check are never offered.
			if (!entry.IsInTime(now)) {
				continue;
			}
			activeSales.Add(entry);
		}
		// With usePcoChase the previous choice is kept as long as it is still active, so the offer
		// does not flip between calls. A cached entry that has expired is dropped and a new
		// selection is made.
		if (usePcoChase && mPCOSaleEntryCache != null) {
			if (activeSales.IndexOf(mPCOSaleEntryCache) >= 0) {
				return mPCOSaleEntryCache;
			}
			mPCOSaleEntryCache = null;
		}
		activeSales.Sort();
		// InitCramPcoSegment runs before the passes, and the passes write the ForCram fields only
		// for the entry they return.
		InitCramPcoSegment();

		Nullable<PCOArppuSegment> arppuSegment = null;
		int segmentStartEpoch = -1;
		long arppu = 0L;
		foreach (PCOSaleEntry entry in activeSales) {
			if (entry.ArppuSegment == null || entry.ArppuSegment.Count == 0) {
				continue;
			}
			// A segment is computed over 30 days from the entry's start time. It is recomputed
			// only when an entry has a different StartTimeEpoch from the last one computed, so
			// consecutive entries with the same start reuse one server calculation.
			if (!arppuSegment.HasValue || segmentStartEpoch != entry.StartTimeEpoch) {
				int days = 30;
				arppuSegment = GetPCOArppuSegment(entry.StartTime, days, out arppu);
				segmentStartEpoch = entry.StartTimeEpoch;
			}
			// An entry may list several segments, and any one of them equal to the player's
			// segment selects that entry. The first matching entry in sorted order wins.
			foreach (int segment in entry.ArppuSegment) {
				if (arppuSegment.HasValue && segment == (int)arppuSegment.Value) {
					mPcoArppuForCram = (int)arppu;
					mPcoArppuSegmentForCram = segment;
					mPCOSaleEntryCache = entry;
					return entry;
				}
			}
		}

		Nullable<PCOSegment> purchaseSegment = null;
		segmentStartEpoch = -1;
		long purchase = 0L;
		foreach (PCOSaleEntry entry in activeSales) {
			if (entry.Segment == null || entry.Segment.Count == 0) {
				continue;
			}
			if (!purchaseSegment.HasValue || segmentStartEpoch != entry.StartTimeEpoch) {
				int days = 30;
				purchaseSegment = GetPCOSegment(entry.StartTime, days, out purchase);
				segmentStartEpoch = entry.StartTimeEpoch;
			}
			foreach (int segment in entry.Segment) {
				// This check comes before the computed segment is tested, so an entry listing a
				// negative segment is chosen even if the player's segment could not be determined.
				if (segment < 0) {
					mPcoIapPurchaseForCram = (int)purchase;
					mPcoIapSegmentForCram = segment;
					mPCOSaleEntryCache = entry;
					return entry;
				}
				if (purchaseSegment.HasValue && segment == (int)purchaseSegment.Value) {
					mPcoIapPurchaseForCram = (int)purchase;
					mPcoIapSegmentForCram = segment;
					mPCOSaleEntryCache = entry;
					return entry;
				}
			}
		}
		mPCOSaleEntryCache = null;
		return null;
	}

	/// <summary>
	/// Always false until the tutorial is finished. After that it is true if a PCO sale item is
	/// available or any gem sale appears in the special store. With getResult false, the gem scan
	/// stops at its first hit.
	/// </summary>
	public bool IsGemCampeign() {
		if (!mTutorial.IsTutorialFinished()) {
			return false;
		}
		PItem item = null;
		PCODSaleOption option = null;
		PCOSaleEntry pcoSale = GetPcoSaleItem(ref item, ref option, true);
		if (pcoSale != null) {
			return true;
		}
		List<GemSaleEntry> gemSales;
		if (IsSpecialStoreGemSale(out gemSales, false, false)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// An active heart campaign counts as a price-off only if its price is from 1 to 9, below the
	/// 10 that GetOrigialCampaignPrice gives for hearts. A campaign offering only extra amount at
	/// price 0 does not count.
	/// </summary>
	public bool IsHeartPriceOffCampeign() {
		int newAmount, iconId, price, dispPriceDown;
		DateTime startTime, endTime;
		string message;
		if (TryGetHeartCampaign(out newAmount, out iconId, out price, out dispPriceDown, out startTime, out endTime, out message)) {
			return price > 0 && 10 > price;
		}
		return false;
	}

	/// <summary>
	/// Keys are tried in order, and the first one with an active campaign decides the result alone.
	/// If key "0" is active at price 25, the method returns false without ever checking "1" or "2".
	/// </summary>
	public bool IsBeforeBoosterCampeign() {
		int newAmount, iconId, price, dispPriceDown;
		DateTime startTime, endTime;
		string message;
		if (TryGetBoosterCampaign("0", out newAmount, out iconId, out price, out dispPriceDown, out startTime, out endTime, out message)) {
			return price > 0 && 20 > price;
		}
		if (TryGetBoosterCampaign("1", out newAmount, out iconId, out price, out dispPriceDown, out startTime, out endTime, out message)) {
			return price > 0 && 20 > price;
		}
		if (TryGetBoosterCampaign("2", out newAmount, out iconId, out price, out dispPriceDown, out startTime, out endTime, out message)) {
			return price > 0 && 10 > price;
		}
		return false;
	}

	/// <summary>
	/// Works the same way as IsBeforeBoosterCampeign over a different key set and limits. Only the
	/// first active key's price is tested against its own limit.
	/// </summary>
	public bool IsAfterBoosterCampeign() {
		int newAmount, iconId, price, dispPriceDown;
		DateTime startTime, endTime;
		string message;
		if (TryGetBoosterCampaign("3", out newAmount, out iconId, out price, out dispPriceDown, out startTime, out endTime, out message)) {
			return price > 0 && 20 > price;
		}
		if (TryGetBoosterCampaign("5", out newAmount, out iconId, out price, out dispPriceDown, out startTime, out endTime, out message)) {
			return price > 0 && 40 > price;
		}
		if (TryGetBoosterCampaign("6", out newAmount, out iconId, out price, out dispPriceDown, out startTime, out endTime, out message)) {
			return price > 0 && 9 > price;
		}
		if (TryGetBoosterCampaign("7", out newAmount, out iconId, out price, out dispPriceDown, out startTime, out endTime, out message)) {
			return price > 0 && 30 > price;
		}
		if (TryGetBoosterCampaign("11", out newAmount, out iconId, out price, out dispPriceDown, out startTime, out endTime, out message)) {
			return price > 0 && 30 > price;
		}
		return false;
	}

	/// <summary>
	/// Works the same way for keys "8", "9" and "10", with limits 10, 15 and 30 respectively.
	/// </summary>
	public bool IsMPBoosterCampeign() {
		int newAmount, iconId, price, dispPriceDown;
		DateTime startTime, endTime;
		string message;
		if (TryGetBoosterCampaign("8", out newAmount, out iconId, out price, out dispPriceDown, out startTime, out endTime, out message)) {
			return price > 0 && 10 > price;
		}
		if (TryGetBoosterCampaign("9", out newAmount, out iconId, out price, out dispPriceDown, out startTime, out endTime, out message)) {
			return price > 0 && 15 > price;
		}
		if (TryGetBoosterCampaign("10", out newAmount, out iconId, out price, out dispPriceDown, out startTime, out endTime, out message)) {
			return price > 0 && 30 > price;
		}
		return false;
	}

	/// <summary>
	/// Undiscounted price for a campaign entry. Booster entries parse Key as a Def.BOOSTER_KIND and
	/// look it up in the table below, and heart entries give 10. A non-numeric key, a booster kind
	/// not in the table, or any other campaign kind gives 0.
	/// </summary>
	public int GetOrigialCampaignPrice(CampaignSaleEntry _entry) {
		int price = 0;
		switch ((CampaignSaleEntry.CANPEIGNKIND)_entry.Kind) {
		case CampaignSaleEntry.CANPEIGNKIND.BOOSTER:
			int boosterKind;
			if (int.TryParse(_entry.Key, out boosterKind)) {
				// This table is repeated inside IsSpecialStoreCampaign, so any price change has to
				// be made in both places.
				switch ((Def.BOOSTER_KIND)boosterKind) {
				case Def.BOOSTER_KIND.WAVE:
					price = 20;
					break;
				case Def.BOOSTER_KIND.BOMB:
					price = 20;
					break;
				case Def.BOOSTER_KIND.RAINBOW:
					price = 10;
					break;
				case Def.BOOSTER_KIND.SELECT_ONE:
					price = 20;
					break;
				case Def.BOOSTER_KIND.SELECT_LINE:
					price = 40;
					break;
				case Def.BOOSTER_KIND.ADD_MOVES:
					price = 9;
					break;
				case Def.BOOSTER_KIND.FORCE_SWAP:
					price = 30;
					break;
				case Def.BOOSTER_KIND.COLOR_CRUSH:
					price = 15;
					break;
				case Def.BOOSTER_KIND.MP_POINTUP2:
					price = 10;
					break;
				case Def.BOOSTER_KIND.MP_POINTUP3:
					price = 15;
					break;
				case Def.BOOSTER_KIND.MP_POINTUP5:
					price = 30;
					break;
				}
			}
			break;
		case CampaignSaleEntry.CANPEIGNKIND.HEART:
			price = 10;
			break;
		}
		return price;
	}

	/// <summary>
	/// Undiscounted amount for a campaign entry, resolved the same way as the price. Boosters use
	/// the table below, hearts give 5, and anything unrecognized gives 0.
	/// </summary>
	public int GetOrigialCampaignAmount(CampaignSaleEntry _entry) {
		int amount = 0;
		switch ((CampaignSaleEntry.CANPEIGNKIND)_entry.Kind) {
		case CampaignSaleEntry.CANPEIGNKIND.BOOSTER:
			int boosterKind;
			if (int.TryParse(_entry.Key, out boosterKind)) {
				switch ((Def.BOOSTER_KIND)boosterKind) {
				case Def.BOOSTER_KIND.WAVE:
					amount = 3;
					break;
				case Def.BOOSTER_KIND.BOMB:
					amount = 3;
					break;
				case Def.BOOSTER_KIND.RAINBOW:
					amount = 3;
					break;
				case Def.BOOSTER_KIND.SELECT_ONE:
					amount = 3;
					break;
				case Def.BOOSTER_KIND.SELECT_LINE:
					amount = 3;
					break;
				case Def.BOOSTER_KIND.ADD_MOVES:
					amount = 1;
					break;
				case Def.BOOSTER_KIND.FORCE_SWAP:
					amount = 2;
					break;
				case Def.BOOSTER_KIND.COLOR_CRUSH:
					amount = 1;
					break;
				case Def.BOOSTER_KIND.MP_POINTUP2:
					amount = 1;
					break;
				case Def.BOOSTER_KIND.MP_POINTUP3:
					amount = 1;
					break;
				case Def.BOOSTER_KIND.MP_POINTUP5:
					amount = 1;
					break;
				}
			}
			break;
		case CampaignSaleEntry.CANPEIGNKIND.HEART:
			amount = 5;
			break;
		}
		return amount;
	}

	/// <summary>
	/// Collects the booster and heart campaigns that are active at server time, have storeData and
	/// are real deals. The special-store unlock check must pass first. With getResult false it
	/// stops at the first hit, so the list holds at most one entry and only the bool is meaningful.
	/// </summary>
	private bool IsSpecialStoreCampaign(out List<CampaignSaleEntry> results, bool getResult = false) {
		results = new List<CampaignSaleEntry>();
		if (!IsUnlockEventAndSallShopTutorial()) {
			return false;
		}
		if (EventInfo == null) {
			return false;
		}
		if (EventInfo.CampaignSales == null || EventInfo.CampaignSales.Count < 1) {
			return false;
		}
		DateTime now = GetRemoteTime();
		foreach (CampaignSaleEntry entry in EventInfo.CampaignSales) {
			if (entry.storeData == null) {
				continue;
			}
			if (!(now >= entry.StartTime) || !(now <= entry.EndTime)) {
				continue;
			}
			bool isSale = false;
			switch ((CampaignSaleEntry.CANPEIGNKIND)entry.Kind) {
			case CampaignSaleEntry.CANPEIGNKIND.BOOSTER:
				int boosterKind;
				int originalPrice = 0;
				if (int.TryParse(entry.Key, out boosterKind)) {
					// A booster kind not in the table skips the whole entry, because this continue
					// applies to the foreach loop. A non-numeric key leaves isSale false.
					switch ((Def.BOOSTER_KIND)boosterKind) {
					case Def.BOOSTER_KIND.WAVE:
						originalPrice = 20;
						break;
					case Def.BOOSTER_KIND.BOMB:
						originalPrice = 20;
						break;
					case Def.BOOSTER_KIND.RAINBOW:
						originalPrice = 10;
						break;
					case Def.BOOSTER_KIND.SELECT_ONE:
						originalPrice = 20;
						break;
					case Def.BOOSTER_KIND.SELECT_LINE:
						originalPrice = 40;
						break;
					case Def.BOOSTER_KIND.ADD_MOVES:
						originalPrice = 9;
						break;
					case Def.BOOSTER_KIND.FORCE_SWAP:
						originalPrice = 30;
						break;
					case Def.BOOSTER_KIND.COLOR_CRUSH:
						originalPrice = 15;
						break;
					case Def.BOOSTER_KIND.MP_POINTUP2:
						originalPrice = 10;
						break;
					case Def.BOOSTER_KIND.MP_POINTUP3:
						originalPrice = 15;
						break;
					case Def.BOOSTER_KIND.MP_POINTUP5:
						originalPrice = 30;
						break;
					default:
						continue;
					}
					// && binds tighter than ||, so an entry is a sale when its price is positive
					// and below the base price, or when Value is positive. For WAVE, price 15 or
					// price 0 with Value 2 are sales; price 20 with Value 0 is not.
					if (entry.Price > 0 && originalPrice > entry.Price || entry.Value > 0) {
						isSale = true;
					}
				}
				break;
			case CampaignSaleEntry.CANPEIGNKIND.HEART:
				if (entry.Price > 0 && 10 > entry.Price || entry.Value > 0) {
					isSale = true;
				}
				break;
			// Campaign kinds other than booster and heart never appear in the special store.
			default:
				continue;
			}
			if (isSale) {
				results.Add(entry);
				if (!getResult) {
					break;
				}
			}
		}
		return results.Count > 0;
	}

	/// <summary>
	/// Collects gem sales that are active at server time, have storeData and a positive Value,
	/// subject to the same unlock check. When exitIAP is true, every entry is skipped and the
	/// result is always false with an empty list.
	/// </summary>
	private bool IsSpecialStoreGemSale(out List<GemSaleEntry> results, bool getResult = false, bool exitIAP = false) {
		results = new List<GemSaleEntry>();
		if (!IsUnlockEventAndSallShopTutorial()) {
			return false;
		}
		if (EventInfo == null) {
			return false;
		}
		if (EventInfo.GemSales == null || EventInfo.GemSales.Count < 1) {
			return false;
		}
		DateTime now = GetRemoteTime();
		foreach (GemSaleEntry entry in EventInfo.GemSales) {
			if (entry.storeData == null) {
				continue;
			}
			if (!(now >= entry.StartTime) || !(now <= entry.EndTime)) {
				continue;
			}
			if (exitIAP) {
				continue;
			}
			if (entry.Value > 0) {
				results.Add(entry);
				if (!getResult) {
					break;
				}
			}
		}
		return results.Count > 0;
	}

	/// <summary>
	/// Collects spotlight sales by index from campaign_sales, skipping null entries, entries
	/// without storeData, those outside their window and those with Kind 0. With checkOverBuyNum,
	/// sales whose saved purchase count has reached the limit are skipped too. An entry with no
	/// save data is still kept.
	/// </summary>
	private bool IsSpecialStoreSale(out List<SpotlightSale> results, bool getResult = false, bool checkOverBuyNum = false) {
		results = new List<SpotlightSale>();
		if (!IsUnlockEventAndSallShopTutorial()) {
			return false;
		}
		if (EventInfo == null) {
			return false;
		}
		if (EventInfo.campaign_sales == null) {
			return false;
		}
		int saleNum = EventInfo.campaign_sales.GetSpotLightSaleDataNum();
		if (saleNum < 1) {
			return false;
		}
		DateTime now = GetRemoteTime();
		for (int i = 0; i < saleNum; i++) {
			SpotlightSale sale = EventInfo.campaign_sales.GetSpotLightSaleData(i);
			if (sale == null) {
				continue;
			}
			if (sale.storeData == null) {
				continue;
			}
			if (!(now >= sale.StartTime) || !(now <= sale.EndTime)) {
				continue;
			}
			if (sale.Kind == 0) {
				continue;
			}
			if (checkOverBuyNum) {
				SpotlightSaleSaveData saveData = mPlayer.GetSpotLightSaveData(sale.ID);
				if (saveData != null && saveData.IsOverBuyNum(sale)) {
					continue;
				}
			}
			results.Add(sale);
			if (!getResult) {
				break;
			}
		}
		return results.Count > 0;
	}

	/// <summary>
	/// All three scans run before the results are combined, so every out list is filled even when
	/// an earlier one already found something.
	/// </summary>
	public bool GetForceDispSaleDialogData(out List<CampaignSaleEntry> campaigns, out List<SpotlightSale> sales, out List<GemSaleEntry> gemSales, bool getResult = false, bool exitIAP = false, bool checkOverBuyNum = false) {
		bool hasCampaign = IsSpecialStoreCampaign(out campaigns, getResult);
		bool hasSale = IsSpecialStoreSale(out sales, getResult, checkOverBuyNum);
		bool hasGemSale = IsSpecialStoreGemSale(out gemSales, getResult, exitIAP);
		return hasCampaign || hasSale || hasGemSale;
	}

	/// <summary>
	/// Same as GetForceDispSaleDialogData plus the PCO check. usePcoCache is passed through to
	/// IsSpecialStorePCOSale.
	/// </summary>
	public bool IsSpecialStoreEnable(out List<CampaignSaleEntry> campaigns, out List<SpotlightSale> sales, out List<GemSaleEntry> gemSales, out PCOSaleEntry pcoSale, bool getResult = false, bool exitIAP = false, bool checkOverBuyNum = false, bool usePcoCache = true) {
		bool hasCampaign = IsSpecialStoreCampaign(out campaigns, getResult);
		bool hasSale = IsSpecialStoreSale(out sales, getResult, checkOverBuyNum);
		bool hasGemSale = IsSpecialStoreGemSale(out gemSales, getResult, exitIAP);
		bool hasPcoSale = IsSpecialStorePCOSale(out pcoSale, usePcoCache);
		return hasCampaign || hasSale || hasGemSale || hasPcoSale;
	}

	/// <summary>
	/// Yes/no form that stops each scan at its first hit, includes IAP gem sales and ignores buy
	/// limits.
	/// </summary>
	public bool IsSpecialStoreEnable() {
		List<CampaignSaleEntry> campaigns;
		List<SpotlightSale> sales;
		List<GemSaleEntry> gemSales;
		PCOSaleEntry pcoSale;
		return IsSpecialStoreEnable(out campaigns, out sales, out gemSales, out pcoSale, false, false, false, true);
	}

	/// <summary>
	/// Server-side "now" as local time: the later of EventInfo's event time and the network
	/// profile's time, in Unix seconds. With event time 1000 and profile time 1200 it uses 1200.
	/// Without EventInfo it returns the Unix epoch, which falls before every sale window, so the
	/// campaign lookups then find nothing.
	/// </summary>
	public DateTime GetRemoteTime() {
		if (EventInfo == null) {
			return DateTimeUtil.UnitTimeEpoch;
		}
		if (SingletonMonoBehaviour<GameMain>.Instance.NetworkProfile != null) {
			return DateTimeUtil.UnixTimeStampToDateTime(Math.Max(EventInfo.EventTimeEpoch, SingletonMonoBehaviour<GameMain>.Instance.NetworkProfile.time)).ToLocalTime();
		}
		return EventInfo.EventTime;
	}

	/// <summary>
	/// Same choice as GetRemoteTime but as raw Unix seconds, with 0 when EventInfo is null.
	/// </summary>
	public static int GetRemoteUnixTime() {
		if (EventInfo == null) {
			return 0;
		}
		if (SingletonMonoBehaviour<GameMain>.Instance.NetworkProfile != null) {
			return Math.Max(EventInfo.EventTimeEpoch, SingletonMonoBehaviour<GameMain>.Instance.NetworkProfile.time);
		}
		return EventInfo.EventTimeEpoch;
	}

	/// <summary>
	/// Like GetRemoteTime, but the device's UTC clock also takes part in the maximum, so the result
	/// never runs behind the device. With checkLastEventInfo, LastEventInfo stands in when
	/// EventInfo is missing. If neither is present the server part is 0, and the device or profile
	/// time decides.
	/// </summary>
	public DateTime GetFastTime(bool checkLastEventInfo = false) {
		int eventTime = 0;
		if (EventInfo != null) {
			eventTime = EventInfo.EventTimeEpoch;
		} else if (checkLastEventInfo && LastEventInfo != null) {
			eventTime = LastEventInfo.EventTimeEpoch;
		}
		double unixTime;
		if (SingletonMonoBehaviour<GameMain>.Instance.NetworkProfile != null) {
			unixTime = Math.Max(DateTimeUtil.DateTimeToUnixTimeStamp(DateTime.UtcNow), (double)Math.Max(eventTime, SingletonMonoBehaviour<GameMain>.Instance.NetworkProfile.time));
		} else {
			unixTime = Math.Max(DateTimeUtil.DateTimeToUnixTimeStamp(DateTime.UtcNow), (double)eventTime);
		}
		return DateTimeUtil.UnixTimeStampToDateTime(unixTime).ToLocalTime();
	}

	/// <summary>
	/// Integer form of GetFastTime; the device's fractional seconds are dropped before the
	/// comparison.
	/// </summary>
	public int GetFastUnixTime(bool checkLastEventInfo = false) {
		int eventTime = 0;
		if (EventInfo != null) {
			eventTime = EventInfo.EventTimeEpoch;
		} else if (checkLastEventInfo && LastEventInfo != null) {
			eventTime = LastEventInfo.EventTimeEpoch;
		}
		int localTime = (int)DateTimeUtil.DateTimeToUnixTimeStamp(DateTime.UtcNow);
		if (SingletonMonoBehaviour<GameMain>.Instance.NetworkProfile != null) {
			return Math.Max(localTime, Math.Max(eventTime, SingletonMonoBehaviour<GameMain>.Instance.NetworkProfile.time));
		}
		return Math.Max(localTime, eventTime);
	}

	/// <summary>
	/// Maps the profile's puzzle_layout of 1 to 5 onto layouts B to F. Any other value, or a
	/// missing profile, gives A.
	/// </summary>
	public static PUZZLE_LAYOUT_TYPE GetPuzzleLayoutType() {
		int layout = 0;
		GameMain game = SingletonMonoBehaviour<GameMain>.Instance;
		if (game.mNetworkProfile != null) {
			layout = game.mNetworkProfile.puzzle_layout;
		}
		switch (layout) {
		case 1:
			return PUZZLE_LAYOUT_TYPE.B;
		case 2:
			return PUZZLE_LAYOUT_TYPE.C;
		case 3:
			return PUZZLE_LAYOUT_TYPE.D;
		case 4:
			return PUZZLE_LAYOUT_TYPE.E;
		case 5:
			return PUZZLE_LAYOUT_TYPE.F;
		default:
			return PUZZLE_LAYOUT_TYPE.A;
		}
	}

	/// <summary>
	/// Looks up index in column 0 of TUTORIAL_MATRIX and uses the first matching row. That row's
	/// step in column 1 and level in column 2 are reported through ServerCram. A non-zero column 5
	/// additionally sends a marketing event, where PROLOGUE and EPILOGUE get dedicated start and
	/// end events. An index with no row sends nothing.
	/// </summary>
	public void SendTutorialStep(Def.TUTORIAL_INDEX index) {
		int row = -1;
		for (int i = 0; i < TUTORIAL_MATRIX.GetLength(0); i++) {
			if (TUTORIAL_MATRIX[i, 0] == (int)index) {
				row = i;
				break;
			}
		}
		if (row < 0 || row >= TUTORIAL_MATRIX.GetLength(0)) {
			return;
		}
		int step = TUTORIAL_MATRIX[row, 1];
		int level = TUTORIAL_MATRIX[row, 2];
		ServerCram.TutorialState(step, level, 1000, null);
		int track = TUTORIAL_MATRIX[row, 5];
		if (track != 0) {
			Dictionary<string, string> properties = UniversalProperties();
			switch (index) {
			case Def.TUTORIAL_INDEX.PROLOGUE:
				SingletonMonoBehaviour<Marketing>.Instance.TrackTutorialStart(properties);
				break;
			case Def.TUTORIAL_INDEX.EPILOGUE:
				SingletonMonoBehaviour<Marketing>.Instance.TrackTutorialEnd(properties);
				break;
			default:
				SingletonMonoBehaviour<Marketing>.Instance.TrackTutorialStep(index.ToString(), properties);
				break;
			}
		}
	}

	/// <summary>
	/// Reports a step only while tutorial 0 is not yet complete, and only once per index. The step
	/// is marked complete before sending, so repeated calls do nothing.
	/// </summary>
	public void SendTutorialStepBeforePrologue(Def.TUTORIAL_INDEX index) {
		if (mPlayer.IsTutorialCompleted(0)) {
			return;
		}
		if (mPlayer.IsTutorialCompleted((int)index)) {
			return;
		}
		mPlayer.TutorialComplete((int)index);
		SendTutorialStep(index);
	}

	/// <summary>
	/// Moves a player from _oldLevel to _newLevel. Every tutorial whose level is at or below
	/// _newLevel is completed first. Each stage after _oldLevel up to _newLevel that has no save
	/// data is then created with one star and score 0; with old 3 and new 5, stages 4 and 5 are
	/// added. Returns the level now reached, which is _oldLevel when _newLevel is not higher.
	/// </summary>
	public static int DebugCheatStageClear(GameObject _parent, int _oldLevel, int _newLevel) {
		GameMain game = SingletonMonoBehaviour<GameMain>.Instance;
		if (_newLevel <= _oldLevel) {
			return _oldLevel;
		}
		for (int i = 0; i < TUTORIAL_MATRIX.GetLength(0); i++) {
			int tutorialIndex = TUTORIAL_MATRIX[i, 0];
			int tutorialLevel = TUTORIAL_MATRIX[i, 2];
			// The break assumes TUTORIAL_MATRIX rows are in ascending level order. A lower-level
			// row placed after a higher one would be left incomplete.
			if (tutorialLevel > _newLevel) {
				break;
			}
			game.mPlayer.TutorialComplete(tutorialIndex);
		}
		for (int stageNo = _oldLevel + 1; stageNo <= _newLevel; stageNo++) {
			PlayerStageData stageData = null;
			if (game.mPlayer.GetStageData(stageNo, out stageData)) {
				continue;
			}
			stageData = new PlayerStageData();
			stageData.StageNo = stageNo;
			stageData.HightScore = 0;
			stageData.GotStars = 1;
			game.mPlayer.AddStageData(stageData);
		}
		return _newLevel;
	}

	/// <summary>
	/// Because of the Conditional attribute, calls to this method are removed at compile time
	/// unless _USE_DEBUG_DIALOG is defined, and the body is empty in any case.
	/// </summary>
	[Conditional("_USE_DEBUG_DIALOG")]
	public static void OnGuiDebugMessage(string message) {
	}
}
