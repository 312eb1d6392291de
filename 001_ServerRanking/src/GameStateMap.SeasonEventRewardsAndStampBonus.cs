/*
 * Grants season-event rewards and drives the stamp-bonus entry flow for the map state. Each
 * Add…GiftItem method walks one event's reward table and checks the player's progress in that
 * event's save data. When a slot's threshold is met and its bool flag is still false, it collects
 * the gift, adds a medal item if the slot gives medals, reports the grant through ServerCram and
 * sets the flag, so these methods do not grant that slot again. The Sync… methods resize those
 * flag lists to the reward tables' lengths, because the Add methods index both by the same
 * position. The stamp-bonus methods look up the active campaign and either show an error dialog or
 * start LoadStampBonusScene, then return the map state to MAIN, INIT or WAIT.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GameStateMap : GameState, IMapAvater
{
	/// <summary>
	/// Settles Event6 missions in CLEAR status: each one is moved to CLOSE and its gifts are
	/// delivered at once rather than returned, then the summed reward is refreshed. A null dialog
	/// info or save data makes the call do nothing beyond the first log line.
	/// </summary>
	private void MissionMansionRewardCheck(SeasonEvent6DialogInfo _se6di, Event6SaveData _e6sd)
	{
		JALTAROLog.I("MissionMansionRewardCheck : 0");
		if (_se6di != null)
		{
			if (_e6sd != null)
			{
				JALTAROLog.I("MissionMansionRewardCheck : 1");
				List<Event6SaveData.MissionSaveData> needClosedMissionSaveDatas = _e6sd.GetNeedClosedMissionSaveDatas();
				foreach (Event6SaveData.MissionSaveData current in needClosedMissionSaveDatas)
				{
					JALTAROLog.I("MissionMansionRewardCheck : 2 : " + current.mMissionMansionMissionInfo.id);
					Event6SaveData.MissionSaveData.STATUS mStatus = current.mStatus;
					// Only CLEAR missions are paid. Because the status is set to CLOSE here, a
					// later call that sees the same mission skips it and its gifts are not added
					// again.
					if (mStatus == Event6SaveData.MissionSaveData.STATUS.CLEAR)
					{
						current.mStatus = Event6SaveData.MissionSaveData.STATUS.CLOSE;
						current.watchedOpenEffect = true;
						List<GiftItem> list = SeasonEvent6Dialog.AddSeasonEvent6GiftItem(_se6di, _e6sd, current.mMissionMansionMissionInfo);
						foreach (GiftItem current2 in list)
						{
							// Kind 9 is the value CreateDummyMedalGiftItem sets, so medal items
							// built for reward slots go straight to the player's medal count
							// instead of the gift box.
							if (current2.Kind == 9)
							{
								SingletonMonoBehaviour<GameMain>.Instance.mPlayer.AddMedal(current2.Quantity, Def.MEDAL_GET_KIND.DUNGEON_CHOCOCHIP_COOKIE);
							}
							else if (SingletonMonoBehaviour<GameMain>.Instance.Gift.IsPartner(current2))
							{
								// Partner gifts unlock the companion directly instead of being
								// queued as a gift event.
								this.GetSeasonEventGiftPartner(current2);
							}
							else
							{
								// Every other gift is queued as a gift tagged MISSIONMANSION with
								// this event's ID.
								SingletonMonoBehaviour<GameMain>.Instance.AddGiftEvent(current2, Def.ITEM_GET_KIND.MISSIONMANSION, _e6sd.ID);
							}
						}
					}
				}
				// Runs once, after the loop, when every CLEAR mission has already been set to
				// CLOSE.
				SeasonEvent6Dialog.CheckAndUpdateSumReward(_se6di, _e6sd);
			}
		}
	}

	private void OnSeasonEventErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		this.mConfirmDialog = null;
		this.mState.Change(GameStateMap.STATE.MAIN);
	}

	private void OnSeasonEventMaintenanceDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		// The maintenance URL opens only when the player chose YES and the profile holds a
		// non-empty URL. In every case the dialog reference is dropped and the map returns to
		// MAIN.
		if (item == ConfirmDialog.SELECT_ITEM.YES && !string.IsNullOrEmpty(GameMain.GetMPProfile().MNT_url))
		{
			Application.OpenURL(GameMain.GetMPProfile().MNT_url);
		}
		this.mConfirmDialog = null;
		this.mState.Change(GameStateMap.STATE.MAIN);
	}

	/// <summary>
	/// Unlocks the companion named by the gift's ItemID only while it is still locked, so a
	/// companion that is already unlocked is neither unlocked nor added to LastUnlockCompanions
	/// again.
	/// </summary>
	private void GetSeasonEventGiftPartner(GiftItem gift)
	{
		if (!base.mGame.mPlayer.IsCompanionUnlock(gift.ItemID))
		{
			base.mGame.mPlayer.UnlockCompanion(gift.ItemID);
			base.mGame.LastUnlockCompanions.Add(gift.ItemID);
		}
	}

	/// <summary>
	/// Collects the bingo-event rewards now due: line rewards are keyed by the completed bingo
	/// count and star rewards by per-page star totals. Player stats are read once up front and sent
	/// with each server report. Flags in LineGift and StarGift are set as a side effect, so a
	/// repeat call returns only newly earned rewards.
	/// </summary>
	private List<GiftItem> AddSeasonEventGiftItem(SeasonEventDialogInfo d_info, EventSaveData s_data)
	{
		int lastPlayStageNo = s_data.LastPlayStageNo;
		int lastPlayPage = s_data.LastPlayPage;
		int iD = s_data.ID;
		List<GiftItem> list = new List<GiftItem>();
		int allBingoNum = s_data.GetAllBingoNum();
		int allTotalStar = s_data.GetAllTotalStar();
		int currentLevel = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel;
		int lifeCount = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
		int totalStarts = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;
		for (int i = 0; i < d_info.LineRewardList.Count; i++)
		{
			bool flag = false;
			E2RewardData e2RewardData = null;
			// Looks up the slot's reward. A missing index leaves flag false, and the slot can
			// still pay out its medals alone.
			if (d_info.RewardList.TryGetValue(d_info.LineRewardList[i].RewardIndex, out e2RewardData))
			{
				// If the reward has send type 5 and item type 2, and the player already has the
				// companion named by its ItemId, the alternate index is looked up instead.
				// TryGetValue then overwrites e2RewardData with the alternate entry, or with null
				// when that index is absent, and in the null case no item is given.
				if (e2RewardData.GiftSendType != 0 && e2RewardData.GiftSendType == 5 && e2RewardData.ItemType == 2 && base.mGame.mPlayer != null && base.mGame.mPlayer.IsCompanionUnlock(e2RewardData.ItemId) && !d_info.RewardList.TryGetValue(d_info.LineRewardList[i].AltRewardIndex, out e2RewardData))
				{
					e2RewardData = null;
				}
				if (e2RewardData != null && e2RewardData.Valid)
				{
					flag = true;
				}
			}
			int gainMedal = d_info.LineRewardList[i].GainMedal;
			// A slot is processed only if it has a valid reward or a positive medal count, and
			// only while LineGift[i] is still false.
			if (flag || gainMedal > 0)
			{
				if (!s_data.LineGift[i])
				{
					int num = allBingoNum;
					// Line thresholds are compared with the total bingo count. With 3 bingos,
					// slots whose lineNum is 1, 2 or 3 pay out, while a slot needing 4 waits.
					if (d_info.LineRewardList[i].lineNum <= num)
					{
						if (flag)
						{
							GiftItem gift = e2RewardData.Gift;
							list.Add(gift);
							int iD2 = e2RewardData.ID;
							// Line-reward grants are reported with type 0; the star rewards below
							// use 1.
							ServerCram.EventReward(lastPlayStageNo, iD, lastPlayPage, 0, iD2, allBingoNum, allTotalStar, currentLevel, lifeCount, totalStarts, null);
						}
						if (gainMedal > 0)
						{
							GiftItem item = this.CreateDummyMedalGiftItem(gainMedal);
							list.Add(item);
						}
						// The flag is set only after paying, so a slot whose threshold is not yet
						// met stays open for a later call.
						s_data.LineGift[i] = true;
					}
				}
			}
		}
		for (int j = 0; j < d_info.StarRewardList.Count; j++)
		{
			bool flag2 = false;
			E2RewardData e2RewardData2 = null;
			if (d_info.RewardList.TryGetValue(d_info.StarRewardList[j].RewardIndex, out e2RewardData2))
			{
				if (e2RewardData2.GiftSendType != 0 && e2RewardData2.GiftSendType == 5 && e2RewardData2.ItemType == 2 && base.mGame.mPlayer != null && base.mGame.mPlayer.IsCompanionUnlock(e2RewardData2.ItemId) && !d_info.RewardList.TryGetValue(d_info.StarRewardList[j].AltRewardIndex, out e2RewardData2))
				{
					e2RewardData2 = null;
				}
				if (e2RewardData2 != null && e2RewardData2.Valid)
				{
					flag2 = true;
				}
			}
			int gainMedalNum = d_info.StarRewardList[j].GainMedalNum;
			if (flag2 || gainMedalNum > 0)
			{
				if (!s_data.StarGift[j])
				{
					// Star slot j is measured against the stars on page j alone, not the event
					// total. For example, with 12 stars on page 1, slot 1 needing 10 pays out even
					// if the other pages have none.
					int pageTotalStar = s_data.GetPageTotalStar(j);
					if (d_info.StarRewardList[j].StarNum <= pageTotalStar)
					{
						if (flag2)
						{
							GiftItem gift2 = e2RewardData2.Gift;
							list.Add(gift2);
							int iD3 = e2RewardData2.ID;
							ServerCram.EventReward(lastPlayStageNo, iD, lastPlayPage, 1, iD3, allTotalStar, allTotalStar, currentLevel, lifeCount, totalStarts, null);
						}
						if (gainMedalNum > 0)
						{
							GiftItem item2 = this.CreateDummyMedalGiftItem(gainMedalNum);
							list.Add(item2);
						}
						s_data.StarGift[j] = true;
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Collects rally-event rewards for cleared stages and for per-page star thresholds, limited to
	/// the pages and levels the player can reach. StageGift and StarGift are nested per page and
	/// indexed by page and slot, so their shape must match MapInfoList, which
	/// SyncSeasonEvent2Reward provides; otherwise indexing throws.
	/// </summary>
	private List<GiftItem> AddSeasonEvent2GiftItem(SeasonEvent2DialogInfo d_info, Event2SaveData s_data)
	{
		int lastPlayStageNo = s_data.LastPlayStageNo;
		int playableLevel = s_data.PlayableLevel;
		int iD = s_data.ID;
		int currentLevel = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel;
		int lifeCount = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
		int totalStarts = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;
		List<GiftItem> list = new List<GiftItem>();
		// Pages 0 through PlayablePage are scanned, capped by the map count. PlayablePage 2 with 5
		// maps scans pages 0, 1 and 2; PlayablePage 7 with 5 maps scans all 5.
		int num = Mathf.Min(s_data.PlayablePage + 1, d_info.MapInfoList.Count);
		for (int i = 0; i < num; i++)
		{
			int pageTotalStar = s_data.GetPageTotalStar(i);
			int num2;
			// On the current page only levels up to PlayableLevel count. PlayableLevel 3 on a page
			// of 10 levels checks levels 0 to 3, while earlier pages check all their levels.
			if (i == s_data.PlayablePage)
			{
				num2 = Mathf.Min(s_data.PlayableLevel + 1, d_info.MapInfoList[i].LevelInfoList.Count);
			}
			else if (i < s_data.PlayablePage)
			{
				num2 = d_info.MapInfoList[i].LevelInfoList.Count;
			}
			else
			{
				num2 = 0;
			}
			for (int j = 0; j < num2; j++)
			{
				if (!s_data.StageGift[i][j])
				{
					// A stage pays only when it is cleared and its StageGift flag is still false.
					if (s_data.StageData[i][j].Clear)
					{
						bool flag = false;
						E2RewardData e2RewardData = null;
						if (d_info.RewardList.TryGetValue(d_info.MapInfoList[i].LevelInfoList[j].RewardIndex, out e2RewardData))
						{
							if (e2RewardData.GiftSendType != 0 && e2RewardData.GiftSendType == 5 && e2RewardData.ItemType == 2 && base.mGame.mPlayer != null && base.mGame.mPlayer.IsCompanionUnlock(e2RewardData.ItemId) && !d_info.RewardList.TryGetValue(d_info.MapInfoList[i].LevelInfoList[j].AltRewardIndex, out e2RewardData))
							{
								e2RewardData = null;
							}
							if (e2RewardData != null && e2RewardData.Valid)
							{
								flag = true;
							}
						}
						int gainMedalNum = d_info.MapInfoList[i].LevelInfoList[j].GainMedalNum;
						if (flag || gainMedalNum > 0)
						{
							if (flag)
							{
								list.Add(e2RewardData.Gift);
								// Stage grants send the level index j and page i with type 0.
								ServerCram.EventReward2(lastPlayStageNo, iD, j, i, 0, e2RewardData.ID, pageTotalStar, currentLevel, lifeCount, totalStarts, null);
							}
							if (gainMedalNum > 0)
							{
								GiftItem item = this.CreateDummyMedalGiftItem(gainMedalNum);
								list.Add(item);
							}
							s_data.StageGift[i][j] = true;
						}
					}
				}
			}
			// Star rewards are checked for every page in range, using the page's star total read
			// before the stage loop.
			for (int k = 0; k < d_info.MapInfoList[i].StarRewardInfoList.Count; k++)
			{
				if (!s_data.StarGift[i][k])
				{
					if (pageTotalStar >= d_info.MapInfoList[i].StarRewardInfoList[k].StarNum)
					{
						bool flag2 = false;
						E2RewardData e2RewardData2 = null;
						// Unlike stage rewards, these star rewards have no alternate swap for
						// companions the player already owns. A missing or invalid reward leaves
						// only the medal count to pay.
						if (d_info.RewardList.TryGetValue(d_info.MapInfoList[i].StarRewardInfoList[k].RewardIndex, out e2RewardData2) && e2RewardData2.Valid)
						{
							flag2 = true;
						}
						int gainMedalNum2 = d_info.MapInfoList[i].StarRewardInfoList[k].GainMedalNum;
						if (flag2 || gainMedalNum2 > 0)
						{
							if (flag2)
							{
								list.Add(e2RewardData2.Gift);
								// Star grants are reported with type 1.
								ServerCram.EventReward2(lastPlayStageNo, iD, playableLevel, i, 1, e2RewardData2.ID, pageTotalStar, currentLevel, lifeCount, totalStarts, null);
							}
							if (gainMedalNum2 > 0)
							{
								GiftItem item2 = this.CreateDummyMedalGiftItem(gainMedalNum2);
								list.Add(item2);
							}
							s_data.StarGift[i][k] = true;
						}
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Builds a medal-only gift: Kind 9, zero item kind and item ID, the given quantity and an
	/// empty sender name. Delivery code such as MissionMansionRewardCheck tests Kind 9 to add
	/// medals directly.
	/// </summary>
	private GiftItem CreateDummyMedalGiftItem(int quantity)
	{
		return new GiftItem
		{
			Kind = 9,
			ItemKind = 0,
			ItemID = 0,
			Quantity = quantity,
			FromName = string.Empty
		};
	}

	/// <summary>
	/// Treasure-event key rewards carry medals only. A key with a positive medal count pays once
	/// the event's total stars reach its ClearStarNum, tracked by KeyGift. Keys with no medals are
	/// skipped and never flagged, and no server report is sent.
	/// </summary>
	private List<GiftItem> AddSeasonEvent3KeyGiftItem(SeasonEvent3DialogInfo d_info, Event3SaveData s_data)
	{
		List<GiftItem> list = new List<GiftItem>();
		int totalStar = s_data.GetTotalStar();
		for (int i = 0; i < d_info.keyInfo.Count; i++)
		{
			int gainMedalNum = d_info.keyInfo[i].GainMedalNum;
			if (gainMedalNum > 0)
			{
				if (!s_data.KeyGift[i])
				{
					if (d_info.keyInfo[i].ClearStarNum <= totalStar)
					{
						if (gainMedalNum > 0)
						{
							GiftItem item = this.CreateDummyMedalGiftItem(gainMedalNum);
							list.Add(item);
						}
						s_data.KeyGift[i] = true;
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Treasure-event star rewards: each slot pays once the event-wide star total reaches
	/// ClearStarNum, uses the same alternate swap for companions the player already owns, and
	/// reports through EventReward3Neo with the last played map number.
	/// </summary>
	private List<GiftItem> AddSeasonEvent3StarGiftItem(SeasonEvent3DialogInfo d_info, Event3SaveData s_data)
	{
		int iD = s_data.ID;
		int currentLevel = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel;
		int lifeCount = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
		int totalStarts = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;
		List<GiftItem> list = new List<GiftItem>();
		int totalStar = s_data.GetTotalStar();
		for (int i = 0; i < d_info.starReward.Count; i++)
		{
			bool flag = false;
			E2RewardData e2RewardData = null;
			if (d_info.RewardList.TryGetValue(d_info.starReward[i].RewardID, out e2RewardData))
			{
				if (e2RewardData.GiftSendType != 0 && e2RewardData.GiftSendType == 5 && e2RewardData.ItemType == 2 && base.mGame.mPlayer != null && base.mGame.mPlayer.IsCompanionUnlock(e2RewardData.ItemId) && !d_info.RewardList.TryGetValue(d_info.starReward[i].AltRewardID, out e2RewardData))
				{
					e2RewardData = null;
				}
				if (e2RewardData != null && e2RewardData.Valid)
				{
					flag = true;
				}
			}
			int gainMedalNum = d_info.starReward[i].GainMedalNum;
			if (flag || gainMedalNum > 0)
			{
				if (!s_data.StarGift[i])
				{
					if (d_info.starReward[i].ClearStarNum <= totalStar)
					{
						if (flag)
						{
							GiftItem gift = e2RewardData.Gift;
							list.Add(gift);
							int iD2 = e2RewardData.ID;
							ServerCram.EventReward3Neo(iD, s_data.LastPlayMapNo, d_info.starReward[i].ClearStarNum, iD2, totalStar, currentLevel, lifeCount, totalStarts, null);
						}
						if (gainMedalNum > 0)
						{
							GiftItem item = this.CreateDummyMedalGiftItem(gainMedalNum);
							list.Add(item);
						}
						s_data.StarGift[i] = true;
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Gathers the collaboration rewards reserved for this event. A new CollaboPackage is
	/// initialised from the event and the collab save data, checks app-install rewards, then
	/// returns reserve rewards whose gifts are looked up by ID. A non-empty Description replaces
	/// each gift's FromName.
	/// </summary>
	private List<GiftItem> AddSeasonEvent3CollaboGiftItem(SeasonEventInfo _ev, SeasonEvent3DialogInfo d_info, CollaboInfo c_info, Event3SaveData s_data, CollaboSaveData cs_data)
	{
		List<GiftItem> list = new List<GiftItem>();
		CollaboPackage collaboPackage = new CollaboPackage();
		collaboPackage.Init(_ev, cs_data);
		collaboPackage.CheckAppInstallReward();
		List<CollaboPackage.ReserveReward> list2 = collaboPackage.CheckReserveRewardList(_ev, s_data);
		foreach (CollaboPackage.ReserveReward current in list2)
		{
			List<GiftItem> list3 = this.AddSeasonEvent3CollaboGiftItem(d_info, s_data, 0, current.Id);
			foreach (GiftItem current2 in list3)
			{
				if (!string.IsNullOrEmpty(current.Description))
				{
					current2.FromName = current.Description;
				}
				list.Add(current2);
			}
		}
		collaboPackage = null;
		return list;
	}

	/// <summary>
	/// Returns a one-item list holding the reward for RewordID, or an empty list when the ID is
	/// missing or the reward is not Valid. It sets no flags in s_data.
	/// </summary>
	private List<GiftItem> AddSeasonEvent3CollaboGiftItem(SeasonEvent3DialogInfo d_info, Event3SaveData s_data, int MapNo, int RewordID)
	{
		List<GiftItem> list = new List<GiftItem>();
		E2RewardData e2RewardData = null;
		int rewardID = RewordID;
		if (d_info.RewardList.TryGetValue(rewardID, out e2RewardData))
		{
			if (!e2RewardData.Valid)
			{
				return list;
			}
			list.Add(e2RewardData.Gift);
		}
		return list;
	}

	/// <summary>
	/// Dungeon-event cookie rewards: each slot pays once the saved CookieNum reaches ClearCookieNum
	/// and is flagged in CookieGift. It uses the alternate swap for companions the player already
	/// owns, and its type 1 EventReward5 report carries page, root and cookie count.
	/// </summary>
	private List<GiftItem> AddSeasonEvent5CookieGiftItem(SeasonEvent5DialogInfo d_info, Event5SaveData s_data)
	{
		int lastPlayStageNo = s_data.LastPlayStageNo;
		int iD = s_data.ID;
		int cookieNum = s_data.CookieNum;
		List<GiftItem> list = new List<GiftItem>();
		for (int i = 0; i < d_info.DungeonReward.CookieList.Count; i++)
		{
			bool flag = false;
			E2RewardData e2RewardData = null;
			if (d_info.RewardList.TryGetValue(d_info.DungeonReward.CookieList[i].RewardID, out e2RewardData))
			{
				if (e2RewardData.GiftSendType != 0 && e2RewardData.GiftSendType == 5 && e2RewardData.ItemType == 2 && base.mGame.mPlayer != null && base.mGame.mPlayer.IsCompanionUnlock(e2RewardData.ItemId) && !d_info.RewardList.TryGetValue(d_info.DungeonReward.CookieList[i].AltRewardID, out e2RewardData))
				{
					e2RewardData = null;
				}
				if (e2RewardData != null && e2RewardData.Valid)
				{
					flag = true;
				}
			}
			int gainMedalNum = d_info.DungeonReward.CookieList[i].GainMedalNum;
			if (flag || gainMedalNum > 0)
			{
				if (!s_data.CookieGift[i])
				{
					if (d_info.DungeonReward.CookieList[i].ClearCookieNum <= s_data.CookieNum)
					{
						if (flag)
						{
							GiftItem gift = e2RewardData.Gift;
							list.Add(gift);
							int iD2 = e2RewardData.ID;
							int lastPlayPage = s_data.LastPlayPage;
							int lastPlayRootNo = s_data.LastPlayRootNo;
							ServerCram.EventReward5(lastPlayStageNo, iD, lastPlayPage, lastPlayRootNo, 1, iD2, cookieNum, null);
						}
						if (gainMedalNum > 0)
						{
							GiftItem item = this.CreateDummyMedalGiftItem(gainMedalNum);
							list.Add(item);
						}
						s_data.CookieGift[i] = true;
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Dungeon-event map rewards: each dungeon map is taken in order, and each of its roots up to
	/// GetRootMax is checked. The reward cell on a root gives an index into MapList and MapGift,
	/// and that slot pays once IsRootComplete reports the root done.
	/// </summary>
	private List<GiftItem> AddSeasonEvent5MapGiftItem(SeasonEvent5DialogInfo d_info, Event5SaveData s_data)
	{
		int lastPlayStageNo = s_data.LastPlayStageNo;
		int iD = s_data.ID;
		int cookieNum = s_data.CookieNum;
		List<GiftItem> list = new List<GiftItem>();
		// num counts maps in enumeration order and serves as the map index passed to GetRootMax,
		// IsRootComplete and the server report. It must advance once per map, after that map's
		// root loop.
		int num = 0;
		foreach (DungeonMap current in d_info.DungeonMap)
		{
			int rootMax = d_info.GetRootMax(num);
			for (int i = 0; i < rootMax; i++)
			{
				// MapGift is indexed by the cell's Index rather than by map or root number, so one
				// flag list covers all maps.
				int index = current.GetOnRootRewardCell(i).Index;
				bool flag = false;
				E2RewardData e2RewardData = null;
				if (d_info.RewardList.TryGetValue(d_info.DungeonReward.MapList[index].RewardID, out e2RewardData) && e2RewardData != null && e2RewardData.Valid)
				{
					flag = true;
				}
				int gainMedalNum = d_info.DungeonReward.MapList[index].GainMedalNum;
				if (flag || gainMedalNum > 0)
				{
					if (!s_data.MapGift[index])
					{
						if (s_data.IsRootComplete(current, num, i))
						{
							if (flag)
							{
								GiftItem gift = e2RewardData.Gift;
								list.Add(gift);
								int iD2 = e2RewardData.ID;
								// Map grants report type 0 with the map index and root, where
								// cookie grants use 1.
								ServerCram.EventReward5(lastPlayStageNo, iD, num, i, 0, iD2, cookieNum, null);
							}
							if (gainMedalNum > 0)
							{
								GiftItem item = this.CreateDummyMedalGiftItem(gainMedalNum);
								list.Add(item);
							}
							s_data.MapGift[index] = true;
						}
					}
				}
			}
			num++;
		}
		return list;
	}

	/// <summary>
	/// Resizes LineGift and StarGift to the reward tables. Missing entries are appended as false
	/// and extra ones are removed from the end, so existing flags keep their positions. For
	/// example, 5 line rewards against 3 flags appends false at 3 and 4, and against 7 flags
	/// removes index 6 then 5.
	/// </summary>
	private void SyncSeasonEventReward(SeasonEventDialogInfo sedi, ref EventSaveData esd)
	{
		if (sedi.LineRewardList.Count > esd.LineGift.Count)
		{
			for (int i = esd.LineGift.Count; i < sedi.LineRewardList.Count; i++)
			{
				esd.LineGift.Add(false);
			}
		}
		else if (sedi.LineRewardList.Count < esd.LineGift.Count)
		{
			for (int j = esd.LineGift.Count - 1; j >= sedi.LineRewardList.Count; j--)
			{
				esd.LineGift.RemoveAt(j);
			}
		}
		if (sedi.StarRewardList.Count > esd.StarGift.Count)
		{
			for (int k = esd.StarGift.Count; k < sedi.StarRewardList.Count; k++)
			{
				esd.StarGift.Add(false);
			}
		}
		else if (sedi.StarRewardList.Count < esd.StarGift.Count)
		{
			for (int l = esd.StarGift.Count - 1; l >= sedi.StarRewardList.Count; l--)
			{
				esd.StarGift.RemoveAt(l);
			}
		}
	}

	/// <summary>
	/// Applies the same resizing to the rally event's nested lists. The outer per-page list of
	/// StageGift comes first, with new pages getting empty lists; then each page's inner list is
	/// sized to its level count. StarGift is handled the same way against each page's star rewards.
	/// </summary>
	private void SyncSeasonEvent2Reward(SeasonEvent2DialogInfo se2di, ref Event2SaveData e2sd)
	{
		if (se2di.MapInfoList.Count > e2sd.StageGift.Count)
		{
			for (int i = e2sd.StageGift.Count; i < se2di.MapInfoList.Count; i++)
			{
				List<bool> item = new List<bool>();
				e2sd.StageGift.Add(item);
			}
		}
		else if (se2di.MapInfoList.Count < e2sd.StageGift.Count)
		{
			for (int j = e2sd.StageGift.Count - 1; j >= se2di.MapInfoList.Count; j--)
			{
				e2sd.StageGift.RemoveAt(j);
			}
		}
		// Runs after the outer resize, so StageGift[k] exists for every page k.
		for (int k = 0; k < se2di.MapInfoList.Count; k++)
		{
			if (se2di.MapInfoList[k].LevelInfoList.Count > e2sd.StageGift[k].Count)
			{
				for (int l = e2sd.StageGift[k].Count; l < se2di.MapInfoList[k].LevelInfoList.Count; l++)
				{
					e2sd.StageGift[k].Add(false);
				}
			}
			else if (se2di.MapInfoList[k].LevelInfoList.Count < e2sd.StageGift[k].Count)
			{
				for (int m = e2sd.StageGift[k].Count - 1; m >= se2di.MapInfoList[k].LevelInfoList.Count; m--)
				{
					e2sd.StageGift[k].RemoveAt(m);
				}
			}
		}
		if (se2di.MapInfoList.Count > e2sd.StarGift.Count)
		{
			for (int p = e2sd.StarGift.Count; p < se2di.MapInfoList.Count; p++)
			{
				List<bool> item2 = new List<bool>();
				e2sd.StarGift.Add(item2);
			}
		}
		else if (se2di.MapInfoList.Count < e2sd.StarGift.Count)
		{
			for (int n = e2sd.StarGift.Count - 1; n >= se2di.MapInfoList.Count; n--)
			{
				e2sd.StarGift.RemoveAt(n);
			}
		}
		for (int num = 0; num < se2di.MapInfoList.Count; num++)
		{
			if (se2di.MapInfoList[num].StarRewardInfoList.Count > e2sd.StarGift[num].Count)
			{
				for (int num2 = e2sd.StarGift[num].Count; num2 < se2di.MapInfoList[num].StarRewardInfoList.Count; num2++)
				{
					e2sd.StarGift[num].Add(false);
				}
			}
			else if (se2di.MapInfoList[num].StarRewardInfoList.Count < e2sd.StarGift[num].Count)
			{
				for (int num3 = e2sd.StarGift[num].Count - 1; num3 >= se2di.MapInfoList[num].StarRewardInfoList.Count; num3--)
				{
					e2sd.StarGift[num].RemoveAt(num3);
				}
			}
		}
	}

	/// <summary>
	/// Resizes StarGift and KeyGift to the treasure event's starReward and keyInfo counts, padding
	/// with false or trimming from the end.
	/// </summary>
	private void SyncSeasonEvent3Reward(SeasonEvent3DialogInfo se3di, ref Event3SaveData e3sd)
	{
		if (se3di.starReward.Count > e3sd.StarGift.Count)
		{
			for (int i = e3sd.StarGift.Count; i < se3di.starReward.Count; i++)
			{
				e3sd.StarGift.Add(false);
			}
		}
		else if (se3di.starReward.Count < e3sd.StarGift.Count)
		{
			for (int j = e3sd.StarGift.Count - 1; j >= se3di.starReward.Count; j--)
			{
				e3sd.StarGift.RemoveAt(j);
			}
		}
		if (se3di.keyInfo.Count > e3sd.KeyGift.Count)
		{
			for (int k = e3sd.KeyGift.Count; k < se3di.keyInfo.Count; k++)
			{
				e3sd.KeyGift.Add(false);
			}
		}
		else if (se3di.keyInfo.Count < e3sd.KeyGift.Count)
		{
			for (int l = e3sd.KeyGift.Count - 1; l >= se3di.keyInfo.Count; l--)
			{
				e3sd.KeyGift.RemoveAt(l);
			}
		}
	}

	/// <summary>
	/// Resizes CookieGift to the cookie reward list. MapGift is not changed here.
	/// </summary>
	private void SyncSeasonEvent5Reward(SeasonEvent5DialogInfo se5di, ref Event5SaveData e5sd)
	{
		if (se5di.DungeonReward.CookieList.Count > e5sd.CookieGift.Count)
		{
			for (int i = e5sd.CookieGift.Count; i < se5di.DungeonReward.CookieList.Count; i++)
			{
				e5sd.CookieGift.Add(false);
			}
		}
		else if (se5di.DungeonReward.CookieList.Count < e5sd.CookieGift.Count)
		{
			for (int j = e5sd.CookieGift.Count - 1; j >= se5di.DungeonReward.CookieList.Count; j--)
			{
				e5sd.CookieGift.RemoveAt(j);
			}
		}
	}

	private void SyncSeasonEvent6Reward(SeasonEvent6DialogInfo se6di, ref Event6SaveData e6sd)
	{
	}

	/// <summary>
	/// Returns the ID stored in the player's save data for the given event type, or -1 when that
	/// save data is null or the type has no case here.
	/// </summary>
	public static int GetSeasonEventSaveDataID(SeasonEventType type)
	{
		switch (type)
		{
		case SeasonEventType.BINGO:
		{
			EventSaveData eventSaveData = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.EventSaveData;
			if (eventSaveData != null)
			{
				return eventSaveData.ID;
			}
			break;
		}
		case SeasonEventType.RALLY:
		{
			Event2SaveData event2SaveData = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Event2SaveData;
			if (event2SaveData != null)
			{
				return event2SaveData.ID;
			}
			break;
		}
		case SeasonEventType.TREASURE:
		{
			Event3SaveData event3SaveData = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Event3SaveData;
			if (event3SaveData != null)
			{
				return event3SaveData.ID;
			}
			break;
		}
		case SeasonEventType.DUNGEON:
		{
			Event5SaveData event5SaveData = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Event5SaveData;
			if (event5SaveData != null)
			{
				return event5SaveData.ID;
			}
			break;
		}
		case SeasonEventType.MISSIONMANSION:
		{
			Event6SaveData event6SaveData = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Event6SaveData;
			if (event6SaveData != null)
			{
				return event6SaveData.ID;
			}
			break;
		}
		}
		return -1;
	}

	private bool SeasonEventLastDayCheck()
	{
		return base.mGame.IsSeasonEventLastDay();
	}

	/// <summary>
	/// If event info has loaded, the in-session event tutorial is not completed and the cockpit's
	/// event button is enabled, this records the current season event's ID as the forced-transition
	/// target, starts that tutorial, moves to WAIT and returns true. Every other path returns false
	/// without changing anything.
	/// </summary>
	private bool SeasonEventCheckOnStateMainLast()
	{
		if (!GameMain.IsGetGameInfoDone)
		{
			return false;
		}
		if (!this.mGame.mPlayer.IsTutorialCompleted(Def.TUTORIAL_INDEX.EVENT_IN_SESSION) && this.mCockpit != null && this.mCockpit.EventButtonEnble)
		{
			SeasonEventInfo seasonEventInfo;
			bool seasonEvent = this.mGame.GetSeasonEvent(out seasonEventInfo, true);
			if (!seasonEvent)
			{
				return false;
			}
			if (seasonEventInfo == null)
			{
				return false;
			}
			this.mGame.mPlayer.LastForceTransitionEventID = seasonEventInfo.ID;
			TutorialStart(Def.TUTORIAL_INDEX.EVENT_IN_SESSION, false);
			this.mState.Change(GameStateMap.STATE.WAIT);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Opens the stamp-bonus flow for the active campaign. With no active entry it picks an error
	/// text, saves, clears mStampBonusInfo, shows the error and returns false. A campaign already
	/// completed also shows an error unless _reentrance is set. Otherwise it starts
	/// LoadStampBonusScene and returns true.
	/// </summary>
	public bool CreateStampBonusDialog(bool _reentrance = false)
	{
		this.mIsEventRouteDeepLink = false;
		DailyCampaignEntry dailyCampaignEntry = null;
		bool flag = false;
		base.mGame.GetStampBonusList(out dailyCampaignEntry, true);
		if (dailyCampaignEntry == null)
		{
			string title = string.Format(Localization.Get("SeasonEvent_Error_Title"), new object[0]);
			string desc = string.Format(Localization.Get("SeasonEvent_Error_Desc"), new object[0]);
			// A failed game-info fetch replaces the generic event error with the network error
			// text.
			if (!GameMain.IsGetGameInfoSucces)
			{
				desc = string.Format(Localization.Get("Network_Error_Desc"), new object[0]);
				title = string.Format(Localization.Get("Network_Error_Title"), new object[0]);
			}
			DailyCampaignEntry dailyCampaignEntry2;
			// The second lookup passes false and may find an entry the first one missed. It is
			// used only when its ID matches the player's saved stamp-bonus data, so a finished
			// campaign can show the completed-stamps message.
			base.mGame.GetStampBonusList(out dailyCampaignEntry2, false);
			if (dailyCampaignEntry2 != null && base.mGame.mPlayer.StampBonusSaveData != null && base.mGame.mPlayer.StampBonusSaveData.ID == dailyCampaignEntry2.ID)
			{
				dailyCampaignEntry = dailyCampaignEntry2;
			}
			if (dailyCampaignEntry != null)
			{
				List<List<GiftItem>> gift_item;
				StampBonusDialogInfo stampBonusDialogInfo;
				StampBonusSaveData stampBonusSaveData;
				// Here PrepareStampBonus is used only to learn whether the stamps are completed;
				// its dialog info and gifts are not used.
				StampBonusDialogController.PrepareStampBonus(ref dailyCampaignEntry, out stampBonusDialogInfo, out stampBonusSaveData, out gift_item, _reentrance);
				if (stampBonusSaveData != null && stampBonusSaveData.IsStampCompleted)
				{
					title = string.Format(Localization.Get("SpStageEvent_Error_Title"), new object[0]);
					desc = string.Format(Localization.Get("SpStageEvent_Error_Desc"), new object[0]);
				}
			}
			base.mGame.Save();
			base.mGame.mStampBonusInfo = null;
			this.DispStampBonusConfirmDialog(title, desc);
			return false;
		}
		// Reentrant calls skip this check, so a completed campaign can still be reopened.
		if (!_reentrance && base.mGame.mPlayer.StampBonusSaveData != null && base.mGame.mPlayer.StampBonusSaveData.ID == dailyCampaignEntry.ID && base.mGame.mPlayer.StampBonusSaveData.IsStampCompleted)
		{
			this.DispStampBonusConfirmDialog(Localization.Get("SpStageEvent_Error_Title"), Localization.Get("SpStageEvent_Error_Desc"));
			return false;
		}
		base.StartCoroutine(this.LoadStampBonusScene(dailyCampaignEntry, flag, _reentrance));
		return true;
	}

	/// <summary>
	/// Shows an OK-only error dialog at depth 70. On close it clears the dialog reference, ends a
	/// pending beginner stamp-bonus period reward, and returns to INIT if the stamp dialog was
	/// opened automatically, otherwise to MAIN.
	/// </summary>
	private void DispStampBonusConfirmDialog(string title, string desc)
	{
		this.mConfirmDialog = Util.CreateGameObject("ConfirmDialog", this.mRoot).AddComponent<ConfirmDialog>();
		this.mConfirmDialog.Init(title, desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
		this.mConfirmDialog.SetClosedCallback(delegate(ConfirmDialog.SELECT_ITEM item)
		{
			this.mConfirmDialog = null;
			if (base.mGame.mWaitBeginnerStampBonusPeriodReward)
			{
				base.mGame.mWaitBeginnerStampBonusPeriodReward = false;
				base.mGame.TermBeginnerStampBonus(false, true);
			}
			if (this.mIsAutoOpenStampBonusDialog)
			{
				this.mIsAutoOpenStampBonusDialog = false;
				this.mState.Change(GameStateMap.STATE.INIT);
			}
			else
			{
				this.mState.Change(GameStateMap.STATE.MAIN);
			}
		});
		this.mConfirmDialog.SetBaseDepth(70);
	}

	/// <summary>
	/// Does all its work before its first yield. It starts the GrayOut2 coroutine and clears the
	/// other event infos so only the stamp bonus is current. Then it prepares and saves the
	/// stamp-bonus data and builds the dialog, whose close callback passes the campaign ID to
	/// OnStampBonusDialogClosed.
	/// </summary>
	public IEnumerator LoadStampBonusScene(DailyCampaignEntry _ev, bool is_debug, bool _reentrance)
	{
		base.StartCoroutine("GrayOut2");
		base.mGame.mEventInfo = null;
		base.mGame.mTrialEventInfo = null;
		base.mGame.mStampBonusInfo = _ev;
		base.mGame.mNeedReplayBGMAtMap = false;
		bool flag = false;
		List<List<GiftItem>> gift_item;
		StampBonusDialogInfo stampBonusDialogInfo;
		StampBonusSaveData stampBonusSaveData;
		flag = StampBonusDialogController.PrepareStampBonus(ref _ev, out stampBonusDialogInfo, out stampBonusSaveData, out gift_item, _reentrance);
		// The prepared data is stored on the player and saved before the dialog is created.
		base.mGame.mPlayer.StampBonusSaveData = stampBonusSaveData;
		base.mGame.Save();
		StampBonusDialogController.Create(this.mRoot, 70, _ev, stampBonusDialogInfo, gift_item, delegate(bool isPlay)
		{
			this.OnStampBonusDialogClosed(_ev.ID, isPlay);
		});
		yield break;
	}

	/// <summary>
	/// Returns true when the stamp-bonus button is available, an active campaign exists, and the
	/// player's saved stamp data is missing or belongs to another campaign. Unless isCheckOnly is
	/// set, it then starts the stamp-bonus tutorial and moves to WAIT. Otherwise it returns false.
	/// </summary>
	private bool StampBonusCheckOnStateMainLast(bool isCheckOnly = false)
	{
		if (!GameMain.IsGetGameInfoDone)
		{
			return false;
		}
		if (this.mCockpit == null || this.mCockpit.StampBonusButton == null || !this.mCockpit.StampBonusButtonEnble)
		{
			return false;
		}
		DailyCampaignEntry dailyCampaignEntry = null;
		base.mGame.GetStampBonusList(out dailyCampaignEntry, true);
		if (dailyCampaignEntry == null)
		{
			return false;
		}
		if (base.mGame.mPlayer.StampBonusSaveData == null || base.mGame.mPlayer.StampBonusSaveData.ID != dailyCampaignEntry.ID)
		{
			if (!isCheckOnly)
			{
				TutorialStart(Def.TUTORIAL_INDEX.STAMP_BONUS_IN_SESSION, false);
				this.mState.Change(GameStateMap.STATE.WAIT);
			}
			return true;
		}
		return false;
	}
}
