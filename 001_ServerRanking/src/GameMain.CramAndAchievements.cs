/*
 * Reports gem spending and booster gains to ServerCram, sends milestone stage rewards as local
 * gifts, unlocks Google Play Games achievements from player statistics, and runs the boot
 * coroutine. The reporting methods share one pattern: they read level, lives, stars and event
 * context from mPlayer and the event-mode flags, then make a positional ServerCram.GetBooster
 * call. Each report includes the comma-separated booster snapshot from GetCramBoosterString.
 * BootLoadProc sets IsBootLoaded as its very last step, and the static achievement helpers return
 * false until then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GameMain : SingletonMonoBehaviour<GameMain>, NetworkInterface
{
	/// <summary>
	/// Maps the purchase segment to a gem-spend kind and forwards it to CramSpendGem. A segment
	/// outside the three cases still gets reported, as UNDEFINED. For example, LOW_PURCHASE is sent
	/// as SPECIAL_CANCE_LOW_BILLING.
	/// </summary>
	public void CramSpendGemSpecialChance(PurchaseSegment.KIND kind, int mc, int price, int evntID)
	{
		Def.GEM_SPEND_KIND spendKind = Def.GEM_SPEND_KIND.UNDEFINED;
		switch (kind)
		{
		case PurchaseSegment.KIND.NON_PURCHASE:
			spendKind = Def.GEM_SPEND_KIND.SPECIAL_CANCE_NO_BILLING;
			break;
		case PurchaseSegment.KIND.LOW_PURCHASE:
			spendKind = Def.GEM_SPEND_KIND.SPECIAL_CANCE_LOW_BILLING;
			break;
		case PurchaseSegment.KIND.HIGH_PURCHASE:
			spendKind = Def.GEM_SPEND_KIND.SPECIAL_CANCE_HIGH_BILLING;
			break;
		}
		CramSpendGem(spendKind, mc, price, evntID);
	}
	/// <summary>
	/// Two-level mapping. packKind is only consulted when kind is BOOSTER_PACK and is ignored for
	/// the other sale kinds. Any unmatched combination is still forwarded, as UNDEFINED.
	/// </summary>
	public void CramSpendGemSpotLightSale(SpotlightSale.KIND kind, SpotlightSale.BOOSTER_PACK_KIND packKind, int mc, int price, int evntID)
	{
		Def.GEM_SPEND_KIND spendKind = Def.GEM_SPEND_KIND.UNDEFINED;
		switch (kind)
		{
		case SpotlightSale.KIND.BOOSTER_PACK:
			switch (packKind)
			{
			case SpotlightSale.BOOSTER_PACK_KIND.A_SET:
				spendKind = Def.GEM_SPEND_KIND.SPOTLIGHTSALE_BOOSTERSET;
				break;
			case SpotlightSale.BOOSTER_PACK_KIND.BEGINNER_SET:
				spendKind = Def.GEM_SPEND_KIND.SPOTLIGHTSALE_BOOSTERSET_BEGINNER_SET;
				break;
			case SpotlightSale.BOOSTER_PACK_KIND.BARGAIN_SET:
				spendKind = Def.GEM_SPEND_KIND.SPOTLIGHTSALE_BOOSTERSET_BARGAIN_SET;
				break;
			case SpotlightSale.BOOSTER_PACK_KIND.JELLY_EFFECTIVE:
				spendKind = Def.GEM_SPEND_KIND.SPOTLIGHTSALE_BOOSTERSET_JELLY_EFFECTIVE;
				break;
			case SpotlightSale.BOOSTER_PACK_KIND.HUG_EFFECTIVE:
				spendKind = Def.GEM_SPEND_KIND.SPOTLIGHTSALE_BOOSTERSET_HUG_EFFECTIVE;
				break;
			case SpotlightSale.BOOSTER_PACK_KIND.DOUBLE_WOODSTOCKPLUS:
				spendKind = Def.GEM_SPEND_KIND.SPOTLIGHTSALE_BOOSTERSET_DOUBLE_WOODSTOCKPLUS;
				break;
			case SpotlightSale.BOOSTER_PACK_KIND.TEN_RAINBOW:
				spendKind = Def.GEM_SPEND_KIND.SPOTLIGHTSALE_BOOSTERSET_TEN_RAINBOW;
				break;
			case SpotlightSale.BOOSTER_PACK_KIND.TEN_KICK:
				spendKind = Def.GEM_SPEND_KIND.SPOTLIGHTSALE_BOOSTERSET_TEN_KICK;
				break;
			}
			break;
		case SpotlightSale.KIND.INFINITE_LIFE:
			spendKind = Def.GEM_SPEND_KIND.SPOTLIGHTSALE_INFINITE_HEART;
			break;
		case SpotlightSale.KIND.MAX_HEART_UP:
			spendKind = Def.GEM_SPEND_KIND.SPOTLIGHTSALE_MAX_HEART_UP;
			break;
		}
		CramSpendGem(spendKind, mc, price, evntID);
	}
	/// <summary>
	/// Builds a fixed-position snapshot of 13 values: 8 standard booster counts, three 0/1 trial
	/// point-up flags, the COLOR_CRUSH count, and the EV6_REQUESTUP count. Commas are then padded
	/// so the string always has 16 fields. Example result: "3,0,1,0,0,2,0,0,0,1,0,4,0,,,".
	/// </summary>
	public string GetCramBoosterString()
	{
		int boosterNum = mPlayer.GetBoosterNum(Def.BOOSTER_KIND.WAVE);
		int boosterNum2 = mPlayer.GetBoosterNum(Def.BOOSTER_KIND.BOMB);
		int boosterNum3 = mPlayer.GetBoosterNum(Def.BOOSTER_KIND.RAINBOW);
		int boosterNum4 = mPlayer.GetBoosterNum(Def.BOOSTER_KIND.SELECT_ONE);
		int boosterNum5 = mPlayer.GetBoosterNum(Def.BOOSTER_KIND.RANDOM_THREE);
		int boosterNum6 = mPlayer.GetBoosterNum(Def.BOOSTER_KIND.SELECT_LINE);
		int boosterNum7 = mPlayer.GetBoosterNum(Def.BOOSTER_KIND.ADD_MOVES);
		int boosterNum8 = mPlayer.GetBoosterNum(Def.BOOSTER_KIND.FORCE_SWAP);
		List<string> list = new List<string>
		{
			string.Empty + boosterNum,
			string.Empty + boosterNum2,
			string.Empty + boosterNum3,
			string.Empty + boosterNum4,
			string.Empty + boosterNum5,
			string.Empty + boosterNum6,
			string.Empty + boosterNum7,
			string.Empty + boosterNum8
		};
		// The flags are only filled when trial mode is on, the trial save belongs to mEventId, and
		// booster time remains. Because all three compare the same UseBoosterKind, at most one
		// flag can be "1".
		if (mTrialEventMode && mPlayer != null && mPlayer.TrialEvent2SaveData != null && mPlayer.TrialEvent2SaveData.ID == mEventId && mPlayer.TrialEvent2SaveData.ReminingTimeBooster > 0.0)
		{
			if (mPlayer.TrialEvent2SaveData.UseBoosterKind == Def.BOOSTER_KIND.MP_POINTUP2)
			{
				list.Add("1");
			}
			else
			{
				list.Add("0");
			}
			if (mPlayer.TrialEvent2SaveData.UseBoosterKind == Def.BOOSTER_KIND.MP_POINTUP3)
			{
				list.Add("1");
			}
			else
			{
				list.Add("0");
			}
			if (mPlayer.TrialEvent2SaveData.UseBoosterKind == Def.BOOSTER_KIND.MP_POINTUP5)
			{
				list.Add("1");
			}
			else
			{
				list.Add("0");
			}
		}
		else
		{
			// Three zeros keep the field positions stable, so the COLOR_CRUSH and EV6 counts
			// always land at indices 11 and 12.
			list.Add("0");
			list.Add("0");
			list.Add("0");
		}
		int boosterNum9 = mPlayer.GetBoosterNum(Def.BOOSTER_KIND.COLOR_CRUSH);
		list.Add(string.Empty + boosterNum9);
		// Without Event6SaveData the count is reported as "0" rather than queried, which keeps the
		// field count at 13.
		if (mPlayer != null && mPlayer.Event6SaveData != null)
		{
			int boosterNum10 = mPlayer.GetBoosterNum(Def.BOOSTER_KIND.EV6_REQUESTUP);
			list.Add(string.Empty + boosterNum10);
		}
		else
		{
			list.Add("0");
		}
		string text = string.Join(",", list.ToArray());
		// With 13 entries, Join yields 12 commas; the loop runs for i = 13, 14, 15, adding 3 more.
		// The result is 15 commas and 16 fields, the last three empty.
		for (int i = list.Count; i < 16; i++)
		{
			text += ",";
		}
		return text;
	}
	/// <summary>
	/// Collects the player context for a booster report and sends it with no callback. cb carries
	/// only the gained amounts, while the snapshot string carries the whole inventory as it stands
	/// when this runs.
	/// </summary>
	private void CramGetBooster(int price, int num, Def.ITEM_GET_KIND getkind, Def.BOOSTER_GET_TYPE getType, int kind, CramBoosterString cb)
	{
		string cramBoosterString = GetCramBoosterString();
		int num2 = mPlayer.CurrentLevel;
		int lifeCount = mPlayer.LifeCount;
		int totalStarts = mPlayer.TotalStarts;
		int eventCode = 0;
		int challengeLifeCount = 0;
		int playCount = 0;
		int currentEventID = mPlayer.CurrentEventID;
		if (mEventMode || mTrialEventMode)
		{
			// eventCode stays 0 outside event and trial modes, so normal-map reports carry no
			// event.
			eventCode = mEventId;
		}
		// Trial lives and play count are only sent when the trial save matches the player's
		// current event ID; otherwise both stay 0.
		if (mPlayer.TrialEventSaveData != null && mPlayer.TrialEventSaveData.ID == currentEventID)
		{
			challengeLifeCount = mPlayer.TrialEventSaveData.ChallengeLifeCount;
			playCount = (int)mPlayer.TrialEventSaveData.PlayCount;
		}
		// On a treasure-event extra stage, the extra stage number is reported in place of
		// CurrentLevel.
		if (mTresureEventMode && Event3SaveData.IsExtraStage())
		{
			num2 = mPlayer.Event3SaveData.extraStageNo;
		}
		// The arguments are positional integers, so their order must match GetBooster's parameter
		// list. The get type is sent after the get kind.
		ServerCram.GetBooster(eventCode, challengeLifeCount, playCount, price, num, (int)getkind, (int)getType, kind, cb.GetCramString(), cramBoosterString, currentEventID, num2, lifeCount, totalStarts, null);
	}
	/// <summary>
	/// Wraps a single booster grant in a CramBoosterString with just that kind's amount set.
	/// </summary>
	private void CramGetBooster(Def.BOOSTER_KIND kind, int num, Def.ITEM_GET_KIND getkind, Def.BOOSTER_GET_TYPE getType, int price)
	{
		CramBoosterString cramBoosterString = new CramBoosterString();
		cramBoosterString.SetBoosterNum(kind, num);
		CramGetBooster(price, num, getkind, getType, (int)kind, cramBoosterString);
	}
	/// <summary>
	/// The booster is added before reporting, so the snapshot read inside CramGetBooster already
	/// includes the new amount.
	/// </summary>
	public void AddBoosterWithCRAM(Def.BOOSTER_KIND kind, int num, Def.ITEM_GET_KIND getkind, int price = 0)
	{
		mPlayer.AddBoosterNum(kind, num);
		CramGetBooster(kind, num, getkind, Def.BOOSTER_GET_TYPE.BUY_OR_REWARD, price);
	}
	/// <summary>
	/// Same flow as AddBoosterWithCRAM, but it adds to the daily stock and is reported as FREE
	/// instead of BUY_OR_REWARD.
	/// </summary>
	public void AddDailyBoosterWithCRAM(Def.BOOSTER_KIND kind, int num, Def.ITEM_GET_KIND getkind, int price = 0)
	{
		mPlayer.AddDailyBoosterNum(kind, num);
		CramGetBooster(kind, num, getkind, Def.BOOSTER_GET_TYPE.FREE, price);
	}
	/// <summary>
	/// The report uses the gift's own event IDs, stage and get kind rather than the live player
	/// context. Challenge lives, play count, price and get type are all sent as 0.
	/// </summary>
	public void AddBoosterWithCRAM(GiftItem gift)
	{
		mPlayer.AddBoosterNum((Def.BOOSTER_KIND)gift.ItemID, gift.Quantity);
		// Read after AddBoosterNum, so the snapshot includes the gifted quantity.
		string cramBoosterString = GetCramBoosterString();
		CramBoosterString cramBoosterString2 = new CramBoosterString();
		cramBoosterString2.SetBoosterNum((Def.BOOSTER_KIND)gift.ItemID, gift.Quantity);
		ServerCram.GetBooster(gift.EventID, 0, 0, 0, gift.Quantity, gift.GetKind, 0, gift.ItemID, cramBoosterString2.GetCramString(), cramBoosterString, gift.LastEventID, gift.CurrentStage, mPlayer.LifeCount, mPlayer.TotalStarts, null);
	}
	/// <summary>
	/// Reports with the player's current life count as the heart value.
	/// </summary>
	public void CramBuyBooster(int price, int amount, int place, int kind, CramBoosterString cb, bool checkLastEventTrial = false)
	{
		CramBuyBooster(price, amount, place, kind, cb, checkLastEventTrial, mPlayer.LifeCount);
	}
	/// <summary>
	/// heart replaces mPlayer.LifeCount in the report. The rest of the context is gathered as in
	/// CramGetBooster, except for how the trial values are chosen.
	/// </summary>
	public void CramBuyBooster(int price, int amount, int place, int kind, CramBoosterString cb, bool checkLastEventTrial, int heart)
	{
		string cramBoosterString = GetCramBoosterString();
		int num = mPlayer.CurrentLevel;
		int lifeCount = heart;
		int totalStarts = mPlayer.TotalStarts;
		int eventCode = 0;
		int challengeLifeCount = 0;
		int playCount = 0;
		int currentEventID = mPlayer.CurrentEventID;
		if (mEventMode || mTrialEventMode)
		{
			eventCode = mEventId;
		}
		// With checkLastEventTrial, the trial values come from the save only when its ID matches
		// the current event. Without it, they are read only in trial mode for a MOUNTAIN trial,
		// and no ID comparison is made.
		if (checkLastEventTrial)
		{
			if (mPlayer.TrialEventSaveData != null && mPlayer.TrialEventSaveData.ID == currentEventID)
			{
				challengeLifeCount = mPlayer.TrialEventSaveData.ChallengeLifeCount;
				playCount = (int)mPlayer.TrialEventSaveData.PlayCount;
			}
		}
		else if (mTrialEventMode && mTrialEventInfo.eventBaseInfo.TrialType == TrialEventType.MOUNTAIN)
		{
			challengeLifeCount = mPlayer.TrialEventSaveData.ChallengeLifeCount;
			playCount = (int)mPlayer.TrialEventSaveData.PlayCount;
		}
		if (mTresureEventMode && Event3SaveData.IsExtraStage())
		{
			num = mPlayer.Event3SaveData.extraStageNo;
		}
		Def.ITEM_GET_KIND itemGetKind = Def.ITEM_GET_KIND.UNDEFINED;
		// place is a raw index into the shop locations. For example, 4 becomes BUYB_STORE_NORMAL.
		// Case 7, and any value not listed, leaves UNDEFINED.
		switch (place)
		{
		case 0:
			itemGetKind = Def.ITEM_GET_KIND.BUYB_BEFOREPUZZLE;
			break;
		case 1:
			itemGetKind = Def.ITEM_GET_KIND.BUYB_INNERPUZZLE;
			break;
		case 2:
			itemGetKind = Def.ITEM_GET_KIND.BUYB_WSRACE_JOIN;
			break;
		case 3:
			itemGetKind = Def.ITEM_GET_KIND.BUYB_WSRACE_AUTO;
			break;
		case 4:
			itemGetKind = Def.ITEM_GET_KIND.BUYB_STORE_NORMAL;
			break;
		case 5:
			itemGetKind = Def.ITEM_GET_KIND.BUYB_STORE_EVENT;
			break;
		case 6:
			itemGetKind = Def.ITEM_GET_KIND.BUYB_STORE_FORCE;
			break;
		case 7:
			break;
		case 8:
			itemGetKind = Def.ITEM_GET_KIND.BUYB_MISSION_ROOM;
			break;
		}
		// The get type is always 0 for purchases, unlike CramGetBooster, which passes its
		// BOOSTER_GET_TYPE.
		ServerCram.GetBooster(eventCode, challengeLifeCount, playCount, price, amount, (int)itemGetKind, 0, kind, cb.GetCramString(), cramBoosterString, currentEventID, num, lifeCount, totalStarts, null);
	}
	/// <summary>
	/// Uses the same context gathering as CramGetBooster, without the extra-stage substitution. It
	/// always reports price 0, amount 1, and the fixed get-kind value 27.
	/// </summary>
	public void CramBuyPCOBooster(int kind, CramBoosterString cb)
	{
		string cramBoosterString = GetCramBoosterString();
		int num = mPlayer.CurrentLevel;
		int lifeCount = mPlayer.LifeCount;
		int totalStarts = mPlayer.TotalStarts;
		int eventCode = 0;
		int challengeLifeCount = 0;
		int playCount = 0;
		int currentEventID = mPlayer.CurrentEventID;
		if (mEventMode || mTrialEventMode)
		{
			eventCode = mEventId;
		}
		if (mPlayer.TrialEventSaveData != null && mPlayer.TrialEventSaveData.ID == currentEventID)
		{
			challengeLifeCount = mPlayer.TrialEventSaveData.ChallengeLifeCount;
			playCount = (int)mPlayer.TrialEventSaveData.PlayCount;
		}
		ServerCram.GetBooster(eventCode, challengeLifeCount, playCount, 0, 1, 27, 0, kind, cb.GetCramString(), cramBoosterString, currentEventID, num, lifeCount, totalStarts, null);
	}
	/// <summary>
	/// Queues five gifts that share one sender text. The arguments are gift kind, item kind, item
	/// ID, quantity and list priority; here the priorities run from 9 down to 5.
	/// </summary>
	public void Stage1000ClearReward()
	{
		AddStage1000ClearReward(Localization.Get("Stage1000_MailItem_Message"), GiftKind.ITEM, 2, 7, 2, 9);
		AddStage1000ClearReward(Localization.Get("Stage1000_MailItem_Message"), GiftKind.ITEM, 2, 11, 2, 8);
		AddStage1000ClearReward(Localization.Get("Stage1000_MailItem_Message"), GiftKind.ITEM, 2, 3, 2, 7);
		AddStage1000ClearReward(Localization.Get("Stage1000_MailItem_Message"), GiftKind.MEDAL, 0, 0, 50, 6);
		AddStage1000ClearReward(Localization.Get("Stage1000_MailItem_Message"), GiftKind.MC, 0, 0, 30, 5);
	}
	/// <summary>
	/// Same pattern as Stage1000ClearReward, with list priorities running from 4 down to 0.
	/// </summary>
	public void Stage1500ClearReward()
	{
		AddStage1500ClearReward(Localization.Get("Stage1500_MailItem_Message"), GiftKind.ITEM, 2, 5, 2, 4);
		AddStage1500ClearReward(Localization.Get("Stage1500_MailItem_Message"), GiftKind.ITEM, 2, 11, 2, 3);
		AddStage1500ClearReward(Localization.Get("Stage1500_MailItem_Message"), GiftKind.ITEM, 2, 3, 2, 2);
		AddStage1500ClearReward(Localization.Get("Stage1500_MailItem_Message"), GiftKind.MEDAL, 0, 0, 50, 1);
		AddStage1500ClearReward(Localization.Get("Stage1500_MailItem_Message"), GiftKind.MC, 0, 0, 20, 0);
	}
	/// <summary>
	/// Fills a GiftItem field by field and hands it to AddGiftLocal tagged STAGE_1000.
	/// </summary>
	public void AddStage1000ClearReward(string name, GiftKind item, int kind, int id, int quanty, int priority)
	{
		GiftItem giftItem = new GiftItem();
		giftItem.FromName = name;
		giftItem.GiftKind = item;
		giftItem.ItemKind = kind;
		giftItem.ItemID = id;
		giftItem.Quantity = quanty;
		giftItem.ListPriority = priority;
		AddGiftLocal(giftItem, Def.ITEM_GET_KIND.STAGE_1000);
	}
	/// <summary>
	/// Identical to AddStage1000ClearReward except that the gift is tagged STAGE_1500.
	/// </summary>
	public void AddStage1500ClearReward(string name, GiftKind item, int kind, int id, int quanty, int priority)
	{
		GiftItem giftItem = new GiftItem();
		giftItem.FromName = name;
		giftItem.GiftKind = item;
		giftItem.ItemKind = kind;
		giftItem.ItemID = id;
		giftItem.Quantity = quanty;
		giftItem.ListPriority = priority;
		AddGiftLocal(giftItem, Def.ITEM_GET_KIND.STAGE_1500);
	}
	/// <summary>
	/// A true result only means the unlock request was issued. The callbacks are null, so the
	/// outcome is never seen. It returns false before boot completes, or when the SNS is null,
	/// disabled, or lacks the operation checked here.
	/// </summary>
	public static bool UnlockAchievement(BIJSNS _sns, string id)
	{
		if (!IsBootLoaded)
		{
			return false;
		}
		if (_sns == null || !_sns.IsEnabled() || !_sns.IsOpEnabled(10))
		{
			return false;
		}
		_sns.UnlockAchievement(id, null, null);
		return true;
	}
	/// <summary>
	/// Same gating as UnlockAchievement, with a different operation code, and step is passed
	/// through unchanged.
	/// </summary>
	public static bool IncrementAchievement(BIJSNS _sns, string id, int step)
	{
		if (!IsBootLoaded)
		{
			return false;
		}
		if (_sns == null || !_sns.IsEnabled() || !_sns.IsOpEnabled(11))
		{
			return false;
		}
		_sns.IncrementAchievement(id, step, null, null);
		return true;
	}
	/// <summary>
	/// Same gating, with its own operation code. handler and userdata go straight to the SNS.
	/// </summary>
	public static bool ShowAchievements(BIJSNS _sns, BIJSNS.Handler handler, object userdata)
	{
		if (!IsBootLoaded)
		{
			return false;
		}
		if (_sns == null || !_sns.IsEnabled() || !_sns.IsOpEnabled(12))
		{
			return false;
		}
		_sns.ShowAchievements(handler, userdata);
		return true;
	}
	/// <summary>
	/// Checks every stage-related achievement on each call. Already-earned tiers are requested
	/// again every time, since the return values are ignored. The tutorial achievement depends only
	/// on the tutorial being finished, not on stageNo.
	/// </summary>
	public void AchievementStageClear(int stageNo)
	{
		JALTAROLog.D("Achievement stage clear: " + stageNo);
		BIJSNS sns = SocialManager.Instance[SNS.GooglePlayGameServices];
		if (mTutorial.IsTutorialFinished())
		{
			JALTAROLog.I("Achievement stage 6 clear.");
			UnlockAchievement(sns, Def.GPAchievements.GetKey(Def.GPAchievements.KIND.TUTORIAL_COMPLETE));
		}
		Dictionary<int, string> dictionary = ACHIEVEMENT_LEVELS;
		// Level achievements need an exact match, so only the entry whose key equals stageNo is
		// unlocked.
		foreach (KeyValuePair<int, string> item in dictionary)
		{
			int key = item.Key;
			string value = item.Value;
			if (stageNo == key)
			{
				JALTAROLog.I(string.Format("Achievement stage {0} clear.", key));
				UnlockAchievement(sns, value);
			}
		}
		int totalStarts = mPlayer.TotalStarts;
		JALTAROLog.D("Achievement stars: " + totalStarts);
		dictionary = ACHIEVEMENT_STARS;
		foreach (KeyValuePair<int, string> item2 in dictionary)
		{
			int key2 = item2.Key;
			string value2 = item2.Value;
			// Star tiers are cumulative: every key at or below TotalStarts qualifies. For example,
			// 120 stars unlocks the 50 and 100 tiers, but not a 150 tier.
			if (totalStarts >= key2)
			{
				JALTAROLog.I(string.Format("Achievement star {0}.", key2));
				UnlockAchievement(sns, value2);
			}
		}
		long maxScore = mPlayer.MaxScore;
		JALTAROLog.D("Achievement high-score: " + maxScore);
		// The score thresholds are independent ifs. A MaxScore of 60000 unlocks the 5000 and 50000
		// achievements, but not the 100000 one.
		if (maxScore >= 5000)
		{
			JALTAROLog.I("Achievement high score 5000.");
			UnlockAchievement(sns, Def.GPAchievements.GetKey(Def.GPAchievements.KIND.IMPRESSIVE_SCORE));
		}
		if (maxScore >= 50000)
		{
			JALTAROLog.I("Achievement high score 50000.");
			UnlockAchievement(sns, Def.GPAchievements.GetKey(Def.GPAchievements.KIND.AMAZING_SCORE));
		}
		if (maxScore >= 100000)
		{
			JALTAROLog.I("Achievement high score 100000.");
			UnlockAchievement(sns, Def.GPAchievements.GetKey(Def.GPAchievements.KIND.STUPENDOUS_SCORE));
		}
		// Play count is wins plus losses. For example, 80 + 30 = 110 unlocks the 10 and 100 tiers.
		long num = mPlayer.TotalWin + mPlayer.TotalLose;
		JALTAROLog.D("Achievement play count: " + num);
		if (num >= 10)
		{
			JALTAROLog.I("Achievement play count 10.");
			UnlockAchievement(sns, Def.GPAchievements.GetKey(Def.GPAchievements.KIND.ITCHING_TO_PLAY));
		}
		if (num >= 100)
		{
			JALTAROLog.I("Achievement play count 100.");
			UnlockAchievement(sns, Def.GPAchievements.GetKey(Def.GPAchievements.KIND.CANT_GET_ENOUGH));
		}
		if (num >= 400)
		{
			JALTAROLog.I("Achievement play count 400.");
			UnlockAchievement(sns, Def.GPAchievements.GetKey(Def.GPAchievements.KIND.HOOKED_ON_PUZZLES));
		}
		if (num >= 1000)
		{
			JALTAROLog.I("Achievement play count 1000.");
			UnlockAchievement(sns, Def.GPAchievements.GetKey(Def.GPAchievements.KIND.I_HEART_SNOOPY_SUGAR_DROPS));
		}
	}
	/// <summary>
	/// Groups the map accessory indices by page, then unlocks each collection achievement whose
	/// page has every listed accessory owned.
	/// </summary>
	public void AchievementStarCollection()
	{
		JALTAROLog.D("Achievement collection");
		BIJSNS sns = SocialManager.Instance[SNS.GooglePlayGameServices];
		Dictionary<int, List<int>> dictionary = new Dictionary<int, List<int>>();
		if (mAccessoryData.Count > 0)
		{
			foreach (MapAccessoryData item in mAccessoryData)
			{
				List<int> value = null;
				// The first accessory seen on a page creates that page's list.
				if (!dictionary.TryGetValue((int)item.page, out value) || value == null)
				{
					value = new List<int>();
					dictionary[(int)item.page] = value;
				}
				value.Add((int)item.index);
			}
		}
		Dictionary<int, string> dictionary2 = ACHIEVEMENT_COLLECTIONS;
		foreach (KeyValuePair<int, string> item2 in dictionary2)
		{
			int key = item2.Key;
			string value2 = item2.Value;
			if (CheckCollectionAllDone(ref dictionary, key))
			{
				JALTAROLog.I(string.Format("Achievement collection Map.{0}.", key));
				UnlockAchievement(sns, value2);
			}
		}
	}
	/// <summary>
	/// Returns true only when the page has a non-empty list and every index maps to true in
	/// mPlayer.Accessories. A missing or empty page returns false. For example, indices [5,8] with
	/// Accessories {5:true, 8:false} gives false.
	/// </summary>
	private bool CheckCollectionAllDone(ref Dictionary<int, List<int>> _checkmap, int mapNo)
	{
		List<int> value = null;
		if (_checkmap.TryGetValue(mapNo, out value) && value != null && value.Count > 0)
		{
			foreach (int item in value)
			{
				bool value2 = false;
				if (mPlayer.Accessories.TryGetValue(item, out value2) && value2)
				{
					continue;
				}
				return false;
			}
			return true;
		}
		return false;
	}
	/// <summary>
	/// The combo tiers are cumulative. A combo of 90 unlocks the 20, 40 and 80 achievements.
	/// </summary>
	public void AchievementCombo(int comboNum)
	{
		JALTAROLog.D("Achievement combo: " + comboNum);
		BIJSNS sns = SocialManager.Instance[SNS.GooglePlayGameServices];
		if (comboNum >= 20)
		{
			JALTAROLog.I("Achievement combo 20.");
			UnlockAchievement(sns, Def.GPAchievements.GetKey(Def.GPAchievements.KIND.YOUR_FIRST_COMBO));
		}
		if (comboNum >= 40)
		{
			JALTAROLog.I("Achievement combo 40.");
			UnlockAchievement(sns, Def.GPAchievements.GetKey(Def.GPAchievements.KIND.COMBO_SAVVY));
		}
		if (comboNum >= 80)
		{
			JALTAROLog.I("Achievement combo 80.");
			UnlockAchievement(sns, Def.GPAchievements.GetKey(Def.GPAchievements.KIND.COMBO_PRO));
		}
		if (comboNum >= 100)
		{
			JALTAROLog.I("Achievement combo 100.");
			UnlockAchievement(sns, Def.GPAchievements.GetKey(Def.GPAchievements.KIND.COMBO_MASTER));
		}
		if (comboNum >= 200)
		{
			JALTAROLog.I("Achievement combo 200.");
			UnlockAchievement(sns, Def.GPAchievements.GetKey(Def.GPAchievements.KIND.COMBO_GENIUS));
		}
	}
	/// <summary>
	/// Friend tiers at 1, 10 and 20 are checked independently, so a count of 12 unlocks the first
	/// two.
	/// </summary>
	public void AchievementFriend()
	{
		BIJSNS sns = SocialManager.Instance[SNS.GooglePlayGameServices];
		int gotFriends = mPlayer.GotFriends;
		JALTAROLog.D("Achievement friends: " + gotFriends);
		if (gotFriends >= 1)
		{
			JALTAROLog.I("Achievement friends 1.");
			UnlockAchievement(sns, Def.GPAchievements.GetKey(Def.GPAchievements.KIND.YOUR_FIRST_FRIEND));
		}
		if (gotFriends >= 10)
		{
			JALTAROLog.I("Achievement friends 10.");
			UnlockAchievement(sns, Def.GPAchievements.GetKey(Def.GPAchievements.KIND.POPULAR));
		}
		if (gotFriends >= 20)
		{
			JALTAROLog.I("Achievement friends 20.");
			UnlockAchievement(sns, Def.GPAchievements.GetKey(Def.GPAchievements.KIND.YOURE_A_STAR));
		}
	}
	/// <summary>
	/// Unlocks unconditionally on every call; fuuid only appears in the log.
	/// </summary>
	public void AchievementFriendHeart(string fuuid)
	{
		BIJSNS sns = SocialManager.Instance[SNS.GooglePlayGameServices];
		JALTAROLog.I("Achievement friend to heart: " + fuuid);
		UnlockAchievement(sns, Def.GPAchievements.GetKey(Def.GPAchievements.KIND.HAVE_A_HEART));
	}
	/// <summary>
	/// Unconditional unlock; fuuid is only logged.
	/// </summary>
	public void AchievementFriendRoadblock(string fuuid)
	{
		BIJSNS sns = SocialManager.Instance[SNS.GooglePlayGameServices];
		JALTAROLog.I("Achievement friend to roadblock resucure: " + fuuid);
		UnlockAchievement(sns, Def.GPAchievements.GetKey(Def.GPAchievements.KIND.A_FRIEND_IN_NEED));
	}
	/// <summary>
	/// Unconditional unlock on every call.
	/// </summary>
	public void AchievementFriendPost(bool isScreenShot = false)
	{
		BIJSNS sns = SocialManager.Instance[SNS.GooglePlayGameServices];
		JALTAROLog.I("Achievement post to SNS");
		UnlockAchievement(sns, Def.GPAchievements.GetKey(Def.GPAchievements.KIND.POST_IT));
	}
	/// <summary>
	/// Unconditional unlock on every call.
	/// </summary>
	public void AchievementFriendInvite()
	{
		BIJSNS sns = SocialManager.Instance[SNS.GooglePlayGameServices];
		JALTAROLog.I("Achievement invite by SNS");
		UnlockAchievement(sns, Def.GPAchievements.GetKey(Def.GPAchievements.KIND.INVITE_A_FRIEND));
	}
	/// <summary>
	/// Returns an empty string when no ad manager exists.
	/// </summary>
	public string GetAdId()
	{
		if (mAdManger == null)
		{
			return string.Empty;
		}
		return mAdManger.AdvertisingID;
	}
	/// <summary>
	/// Returns 0 when no ad manager exists.
	/// </summary>
	public int GetAdIdState()
	{
		if (mAdManger == null)
		{
			return 0;
		}
		return mAdManger.AdvertisingIDState;
	}
	/// <summary>
	/// The result text is only logged, and mPermissionCheckFinished is set true whatever the result
	/// says.
	/// </summary>
	public void OnRequestPermissionResult(string result)
	{
		JALTAROLog.D("~~~~~~PermissionResult:" + result);
		mPermissionCheckFinished = true;
	}
	/// <summary>
	/// Boot coroutine with four stages: it repeats the permission checks until all three are
	/// granted, shows the logo, runs InitGameStep one step per frame, then holds the tips screen.
	/// IsBootLoaded becomes true only after all of these finish.
	/// </summary>
	private IEnumerator BootLoadProc()
	{
		while (true)
		{
			// The results are reset on every pass, so each retry reflects fresh checks.
			bool ret_READ_PHONE_STATE = false;
			bool should_READ_PHONE_STATE = false;
			bool ret_GET_ACCOUNTS = false;
			bool should_GET_ACCOUNTS = false;
			bool ret_WRITE_EXTERNAL_STORAGE = false;
			bool should_WRITE_EXTERNAL_STORAGE = false;
			// The checks run one after another as nested coroutines, and their results come back
			// through these captured-variable callbacks.
			yield return StartCoroutine(CheckPermission_READ_PHONE_STATE(delegate(bool rslt, bool shouldPD)
			{
				ret_READ_PHONE_STATE = rslt;
				should_READ_PHONE_STATE = shouldPD;
			}));
			yield return StartCoroutine(CheckPermission_GET_ACCOUNTS(delegate(bool rslt, bool shouldPD)
			{
				ret_GET_ACCOUNTS = rslt;
				should_GET_ACCOUNTS = shouldPD;
			}));
			yield return StartCoroutine(CheckPermission_WRITE_EXTERNAL_STORAGE(delegate(bool rslt, bool shouldPD)
			{
				ret_WRITE_EXTERNAL_STORAGE = rslt;
				should_WRITE_EXTERNAL_STORAGE = shouldPD;
			}));
			if (!ret_READ_PHONE_STATE || !ret_GET_ACCOUNTS || !ret_WRITE_EXTERNAL_STORAGE)
			{
				// Counts the denied permissions for which shouldPD came back true.
				int permissionNum = 0;
				if (!ret_READ_PHONE_STATE && should_READ_PHONE_STATE)
				{
					permissionNum++;
				}
				if (!ret_GET_ACCOUNTS && should_GET_ACCOUNTS)
				{
					permissionNum++;
				}
				if (!ret_WRITE_EXTERNAL_STORAGE && should_WRITE_EXTERNAL_STORAGE)
				{
					permissionNum++;
				}
				// Zero means every denied permission had shouldPD false. In that case the list
				// dialog is followed by a dialog whose close opens the app's settings page, and
				// then the loop waits one second before checking again.
				if (permissionNum == 0)
				{
					GameObject StateUIRoot = GameObject.Find("StateUIRoot");
					GameObject mRoot = Util.CreateGameObject(GetType().Name + "Root", StateUIRoot);
					PermissionADListDialog dlg = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<PermissionADListDialog>();
					// Clearing the local variable in the close callback is what ends the wait loop
					// below.
					dlg.Init(delegate
					{
						dlg = null;
					});
					while (dlg != null)
					{
						yield return null;
					}
					string title = string.Empty;
					string desc = string.Empty;
					DialogBase.DIALOG_SIZE dialogSize = DialogBase.DIALOG_SIZE.MEDIUM;
					title = Localization.Get("PermissionDeniedTitle");
					desc = Localization.Get("PermissionDeniedText_Setting");
					dialogSize = DialogBase.DIALOG_SIZE.LARGE;
					ConfirmDialog mDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
					mDialog.Init(title, desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, dialogSize);
					mDialog.SetOpenSeEnable(false);
					mDialog.SetButtonSeEnable(false);
					mDialog.SetClosedCallback(delegate
					{
						mDialog = null;
						JALTAROUnity.OpenApplicationDetailsSettings();
					});
					while (mDialog != null)
					{
						yield return null;
					}
					yield return new WaitForSeconds(1f);
				}
				else
				{
					// At least one denied permission had shouldPD true, so only the list dialog is
					// shown before the checks run again.
					GameObject StateUIRoot2 = GameObject.Find("StateUIRoot");
					GameObject mRoot2 = Util.CreateGameObject(GetType().Name + "Root", StateUIRoot2);
					PermissionADListDialog perDlg = Util.CreateGameObject("ConfirmDialog", mRoot2).AddComponent<PermissionADListDialog>();
					perDlg.Init(delegate
					{
						perDlg = null;
					});
					while (perDlg != null)
					{
						yield return null;
					}
					yield return null;
				}
				// Loops back to recheck all three permissions. The loop is only left through the
				// break below, once none are denied.
				continue;
			}
			break;
		}
		bool bDispLogo = true;
		if (bDispLogo)
		{
			GameObject StateUIRoot2 = GameObject.Find("StateUIRoot");
			MirerelLogoNoAnimation _logo = Util.CreateGameObject("LOGO", StateUIRoot2).AddComponent<MirerelLogoNoAnimation>();
			float duration = Constants.MIREREL_LOGO_TIME;
			// The logo stays up for MIREREL_LOGO_TIME seconds and a touch skips it. The frame is
			// yielded before the touch test, so the logo is always shown for at least one frame.
			do
			{
				yield return 0;
				if (mTouchDownTrg)
				{
					break;
				}
				duration -= Time.deltaTime;
			}
			while (duration > 0f);
			// Destroys the logo on timeout or touch and drops the reference.
			UnityEngine.Object.Destroy(_logo.gameObject);
			_logo = null;
		}
		yield return null;
		// IsBootLogoFinished is set before loading starts, while IsBootLoaded waits until the end.
		IsBootLogoFinished = true;
		LoadTipsData();
		SingletonMonoBehaviour<GameMain>.Instance.Graphics.CalcSafeAreaInUISpace(UICamera.mainCamera);
		// _start is taken before loading, so the time spent initialising counts toward the tips
		// display time.
		float _start = Time.time;
		StartLoadingDisp();
		yield return null;
		bool loaded = false;
		// init_step only advances when init_step_wait is false, so a step can be run again on
		// later frames until it stops asking to wait. The loop exits on the first frame that
		// InitGameStep reports completion.
		init_step = 0;
		do
		{
			loaded = InitGameStep(init_step);
			if (!init_step_wait)
			{
				init_step++;
			}
			yield return null;
		}
		while (!loaded);
		bool bdispTapAndGo = false;
		// Keeps the tips screen up until TipsViewMaxSconds after _start. After
		// TipsViewLowerSconds, a touch ends it and the tap prompt is shown once. For example, with
		// 2 and 5 seconds and 3 seconds of loading, a touch exits at once and otherwise it ends at
		// 5 seconds. If loading took past the maximum, this loop is skipped.
		while (Time.time - _start < TipsViewMaxSconds)
		{
			if (Time.time - _start >= TipsViewLowerSconds)
			{
				if (mTouchDownTrg)
				{
					break;
				}
				if (!bdispTapAndGo)
				{
					bdispTapAndGo = true;
					SingletonMonoBehaviour<LoadingManager>.Instance.TipsSetTapGo();
				}
			}
			yield return null;
		}
		IsFirstTitleDisped = true;
		FinishLoadingDisp();
		yield return null;
		// Set last, which opens the achievement helpers and marks boot as complete.
		IsBootLoaded = true;
	}
}
