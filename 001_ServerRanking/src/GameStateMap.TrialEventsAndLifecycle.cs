/*
 * Decides whether and how the map state can enter the current trial event. It picks the first
 * listed event and blocks entry for network failure, maintenance or an already finished event,
 * each time with a confirm dialog. Otherwise it starts the DoMapTrialEvent coroutine. When no
 * event is open, it settles the player's last played event through the per-type Prepare methods,
 * saves, and shows an error dialog. Those Prepare methods rebuild save data when IsReNew reports a
 * change, count entries for ServerCram, and for the mountain type pay out per-grade rewards. Start
 * subscribes five Server handlers that OnDestroy removes, so the two lists must stay paired.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class GameStateMap : GameState, IMapAvater
{
	//-------------------------------------------------------
	// 外部に見せる項目
	public bool mPlayNoIAPCampaignSaleTutorial { get; private set; }

	/// <summary>
	/// Returns a constant false.
	/// </summary>
	private bool IsShowingMarketingScreen
	{
		get { return false; }
	}

	/// <summary>
	/// True only when both the current and the pending status are MAIN, so a change already
	/// requested from MAIN makes this false before the change takes effect.
	/// </summary>
	private bool IsStateMain
	{
		get {
			return (
				this.mState.GetStatus() == STATE.MAIN
				&&  this.mState.GetNextStatus() == STATE.MAIN);
		}
	}
	
	/// <summary>
	/// Set to true only at the end of OnDestroy.
	/// </summary>
	public bool IsDestroyed { get; private set; }

	// トライアルイベント遷移
	public bool CreateTrialEventDialog(bool _reentrance = false)
	{
        // The deep-link flag is read once and cleared, so a later call without a deep link is not
        // reported as coming from the route.
        bool is_event_route_deep_link = this.mIsEventRouteDeepLink;
        this.mIsEventRouteDeepLink = false;

        TrialEventInfo ev = null;
		bool is_debug = false;
		List<TrialEventInfo> tei_list;
		// Only the first entry of this list is used as the event to enter.
		mGame.GetTrialEventList(out tei_list, true);
		if(tei_list != null && tei_list.Count > 0)
		{
			ev = tei_list[0];
		}
		if(ev != null && ev.eventBaseInfo != null && ev.eventBaseInfo.TrialType != TrialEventType.NONE)
		{
			// Reentrant calls skip the game-info check; on a first entry with failed game info the
			// network error dialog is shown and false returned before any save data is touched.
			if(!_reentrance && !GameMain.IsGetGameInfoSucces)
			{
				CreateTrialErrorDialog(Localization.Get("Network_Error_Title"), Localization.Get("Network_Error_Desc"), OnTrialEventErrorDialogClosed);
				return false;
			}
		}

		TrialEventType event_type = TrialEventType.NONE;
		int event_id = 0;
		if (ev != null && ev.eventBaseInfo != null)
		{
			event_type = ev.eventBaseInfo.TrialType;
			event_id = ev.eventBaseInfo.Id;
		}

		// No enterable event: the default season-event error text is chosen, or the network text
		// if game info failed, and may later become the completion text.
		if (event_type == TrialEventType.NONE)
		{
            string error_title = string.Format(Localization.Get("SeasonEvent_Error_Title"));
            string error_desc = string.Format(Localization.Get("SeasonEvent_Error_Desc"));
            if (!GameMain.IsGetGameInfoSucces)
			{
				error_desc = string.Format(Localization.Get("Network_Error_Desc"));
				error_title = string.Format(Localization.Get("Network_Error_Title"));
			}

			{	// エラーの場合の保険
				List<TrialEventInfo> all_tei_list;
				// The second list is searched for the player's last played event ID so its save
				// data can still be settled; an ID of 0 or less skips the search and leaves ev as
				// it was.
				mGame.GetTrialEventList(out all_tei_list, false);

				if (all_tei_list != null && all_tei_list.Count > 0)
				{
					int lastIndex = mGame.mPlayer.GetLastPlayTrialEventID();
					if (lastIndex > 0)
					{
						for (int i = 0; i < all_tei_list.Count; i++)
						{
							TrialEventInfo e = all_tei_list[i];
							if (e != null && e.eventBaseInfo != null && e.eventBaseInfo.Id == lastIndex)
							{
								ev = e;
								break;
							}
						}
					}
				}
			}

			if (ev != null && ev.eventBaseInfo != null)
			{	// エラーの場合の保険
                // Each Prepare call runs here only for its side effects on save data and rewards;
                // all outputs are dropped except the mountain save data, whose IsEventClearAll
                // switches the message to the completion text. Only the mountain call pays
                // rewards, since add_reward is true.
                switch (ev.eventBaseInfo.TrialType)
                {
                case TrialEventType.MOUNTAIN:
                    {
                        List<GiftItem> gift_item_list = null;
                        TrialEventDialogInfo trdi = null;
                        TrialEventSaveData tesd = null;
                        bool new_event = false;
                        PrepareTrialEventMountain(ref ev, out trdi, out tesd, out gift_item_list, true, _reentrance, is_event_route_deep_link);
                        if (tesd != null)
                        {	// トライアルイベントクリア
                            new_event = tesd.IsEventClearAll();
                        }
                        if(new_event)
                        {
                            error_title = string.Format(Localization.Get("TrialEvent_Comp_Title"));
                            error_desc = string.Format(Localization.Get("TrialEvent_Comp_Desc"));
                        }
                    }
                    break;
                case TrialEventType.WOODSTOCKRACE:
                    {
                        List<GiftItem> gift_item_list = null;
                        List<int> wpoint_list = null;
                        SeasonEvent4DialogInfo trdi = null;
                        Event4SaveData tesd = null;
                        PrepareTrialEventWoodStockRace(ref ev, out trdi, out tesd, out gift_item_list, out wpoint_list, _reentrance);
                    }
                    break;
                case TrialEventType.SPECIALSTAGE:
                    {
                        List<GiftItem> gift_item_list = null;
                        SpecialStageEventSaveData tesd = null;
                        SpecialStageEventDialogInfo trdi = null;
                        SpecialStageEventDialog.PrepareSpecialStageEvent(ref ev, out trdi, out tesd, out gift_item_list, _reentrance, is_event_route_deep_link);
                    }
                    break;
                case TrialEventType.PLANETTOUR:
                    {
                        PlanetTourEventSaveData tesd = null;
                        PlanetTourEventDialogInfo trdi = null;
                        PlanetTourEventDialog.RewardConvert(ref ev, out trdi, out tesd);
                    }
                    break;
                }
			}

			// Saving after the Prepare calls keeps their save-data and reward changes even if the
			// game is left while the dialog is open.
			mGame.Save();

			mGame.mTrialEventInfo = null;
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
            mConfirmDialog.Init(error_title, error_desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
			mConfirmDialog.SetClosedCallback(OnTrialEventErrorDialogClosed);
			// Every confirm dialog in this file uses base depth 70.
			mConfirmDialog.SetBaseDepth(70);

			return false;
		}

		if (event_type == TrialEventType.WOODSTOCKRACE)
		{	// メンテ中もよみにいかない
			// Woodstock race entry is refused during either maintenance flag. The URL line and the
			// CONFIRM_CLOSE style are used only when MNT_url is set, and a non-empty MNT_txt
			// replaces the whole message.
			if(GameMain.MaintenanceMode || GameMain.GetMPProfile().IsMaintenance())
			{
				mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();

				string url_txt = string.Empty;
				ConfirmDialog.CONFIRM_DIALOG_STYLE style = ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY;

				if(!string.IsNullOrEmpty(GameMain.GetMPProfile().MNT_url))
				{
					url_txt = Localization.Get("SeasonEvent_Maintenance_Desc_URL");
					style = ConfirmDialog.CONFIRM_DIALOG_STYLE.CONFIRM_CLOSE;
				}

				string msg = string.Format(Localization.Get("SeasonEvent_Maintenance_Desc"), url_txt);
				if(!string.IsNullOrEmpty(GameMain.GetMPProfile().MNT_txt))
				{
					msg = GameMain.GetMPProfile().MNT_txt;
				}

				mConfirmDialog.Init(
					Localization.Get("SeasonEvent_Maintenance_Title"),
					msg,
					style);
				mConfirmDialog.SetClosedCallback(OnSeasonEventMaintenanceDialogClosed);
				mConfirmDialog.SetBaseDepth(70);

				return false;
			}
		}

		if (event_type == TrialEventType.SPECIALSTAGE)
		{	// 特別ステージのLastPartenerのみ再プレイ抑制
			// A special stage event is refused when the saved data is for this same event ID and
			// the partner was already obtained.
			if(mGame.mPlayer.TrialEvent3SaveData != null)
			{
				if (mGame.mPlayer.TrialEvent3SaveData.ID == event_id)
				{
					if (mGame.mPlayer.TrialEvent3SaveData.GetPartner)
					{
						DispTrial3ErrorDialog();
						return false;
					}
				}
			}
		}

		if (event_type == TrialEventType.PLANETTOUR)
		{	// プラネットツアーのみ再プレイ抑制
			// A planet tour is refused when its saved data matches this event ID and no rewards
			// remain; it reuses the special-stage error dialog.
			if (mGame.mPlayer.TrialEvent4SaveData != null)
			{
				if (mGame.mPlayer.TrialEvent4SaveData.ID == event_id)
				{
					if (mGame.mPlayer.TrialEvent4SaveData.GetRemainRewardNum() <= 0)
					{
						DispTrial3ErrorDialog();
						return false;
					}
				}
			}
		}

        // Every check passed; true tells the caller the event flow has begun in the coroutine.
        StartCoroutine(DoMapTrialEvent(event_type, ev, _reentrance, is_event_route_deep_link));
		return true;
	}

	private void CreateTrialErrorDialog(string title, string message, ConfirmDialog.OnDialogClosed callback)
	{
		mConfirmDialog = Util.CreateGameObject(
			"ConfirmDialog",
			mRoot).AddComponent<ConfirmDialog>();
		mConfirmDialog.Init(title, message, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
		mConfirmDialog.SetClosedCallback(callback);
		mConfirmDialog.SetBaseDepth(70);
	}

	private void DispTrial3ErrorDialog()
	{	
		mConfirmDialog = Util.CreateGameObject(
			"ConfirmDialog",
			mRoot).AddComponent<ConfirmDialog>();
		mConfirmDialog.Init(Localization.Get("SpStageEvent_Error_Title"), Localization.Get("SpStageEvent_Error_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
		mConfirmDialog.SetClosedCallback(OnTrialEventErrorDialogClosed);
		mConfirmDialog.SetBaseDepth(70);
	}

	/// <summary>
	/// Returns the event ID stored in the player's save data for the given type, or -1 when that
	/// save data is null or the type is not one of the four handled.
	/// </summary>
	public static int GetTraialEventSaveDataID(TrialEventType type)
	{
		switch (type)
		{
		case TrialEventType.MOUNTAIN:			// 登山イベント
			{
				TrialEventSaveData Data = GameMain.Instance.mPlayer.TrialEventSaveData;
				if (Data != null)
				{
					return Data.ID;
				}
			}
			break;
		case TrialEventType.WOODSTOCKRACE:	//	WoodStockRaceイベント
			{
				Event4SaveData Data = GameMain.Instance.mPlayer.TrialEvent2SaveData;
				if (Data != null)
				{
					return Data.ID;
				}
			}
			break;
		case TrialEventType.SPECIALSTAGE:
			{
				SpecialStageEventSaveData Data = GameMain.Instance.mPlayer.TrialEvent3SaveData;
				if (Data != null)
				{
					return Data.ID;
				}
			}
			break;
		case TrialEventType.PLANETTOUR:
			{
				PlanetTourEventSaveData Data = GameMain.Instance.mPlayer.TrialEvent4SaveData;
				if (Data != null)
				{
					return Data.ID;
				}
			}
			break;
		default:
			break;
		}
		return -1;
	}

	/// <summary>
	/// True when the given type has no save data, its saved ID differs from EventID, or any other
	/// type has save data. Example: mountain data with ID 5 and no other data gives false for
	/// (MOUNTAIN, 5) and true for (MOUNTAIN, 6); adding woodstock data makes (MOUNTAIN, 5) true.
	/// Any true ends the loop, so key order cannot change the result.
	/// </summary>
	public static bool IsReNew(TrialEventType type, int EventID)
	{
		Dictionary<TrialEventType, bool> SaveDataInfo = new Dictionary<TrialEventType, bool>
		{
			{ TrialEventType.MOUNTAIN,						GameMain.Instance.mPlayer.TrialEventSaveData != null},
			{ TrialEventType.WOODSTOCKRACE,					GameMain.Instance.mPlayer.TrialEvent2SaveData != null},
			{ TrialEventType.SPECIALSTAGE,					GameMain.Instance.mPlayer.TrialEvent3SaveData != null},
			{ TrialEventType.PLANETTOUR,					GameMain.Instance.mPlayer.TrialEvent4SaveData != null},
		};
		foreach (var fKey in SaveDataInfo.Keys)
		{
			if (fKey == type)
			{
				if (SaveDataInfo[fKey] == false)
				{
					return true;
				}
				if (GetTraialEventSaveDataID(fKey) != EventID)
				{
					return true;
				}
			}
			else
			{
				if (SaveDataInfo[fKey] == true)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	private bool PrepareTrialEventMountain(ref TrialEventInfo _ev, out TrialEventDialogInfo _trdi, out TrialEventSaveData _tesd, out List<GiftItem> _gift_list, bool add_reward, bool _reentrance, bool _routeDeepLink)
	{
		// Builds the dialog info from the player, then creates fresh save data for a new or
		// changed event or resets the existing one when NeedResetEventSaveData says so; returns
		// whether fresh data was made.
		_trdi = _ev.GetTrialEventDialogInfo(mGame.mPlayer);
		_tesd = mGame.mPlayer.TrialEventSaveData;
		_gift_list = new List<GiftItem>();
		bool new_event = false;

		bool FirstPlay = IsReNew(TrialEventType.MOUNTAIN, _trdi.ID);
		if(FirstPlay)
		{
			_tesd = new TrialEventSaveData();
			_tesd.ResetEventSaveData(_trdi);
			new_event = true;
		}
		else
		{
			// IsReNew returned false, which requires non-null mountain save data, so _tesd cannot
			// be null here.
			if (_tesd.NeedResetEventSaveData(_trdi))
			{
				_tesd.ResetEventSaveData(_trdi);
			}
		}

		if(_tesd != null)
		{	// デバッグイベントでも記録
			// Reentrant calls neither increment EnterCount nor send the entry report.
			if (!_reentrance)
			{
				_tesd.EnterCount++;

				int event_id = _tesd.ID;
				int event_count = _tesd.EnterCount;
				int is_from_route = _routeDeepLink ? 1 : 0;
				int last_purchased_item_kind = mGame.mPlayer.LastBuyItemKind;
				int last_purchased_item_id = mGame.mPlayer.LastBuyItemID;
				// Seconds since the last purchase, forced to 0 when LastBuyItemKind is 0.
				long last_purchased_time = DateTimeUtil.BetweenSeconds(mGame.mPlayer.LastBuyTime, DateTime.Now);
				if (last_purchased_item_kind == 0)
				{
					last_purchased_time = 0L;
				}
				long purchase_count = mGame.mOptions.PurchaseCount;
				int player_level = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel;
				int player_life = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
				int player_total_star = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;
				ServerCram.EventEnter(event_id, event_count, is_from_route, last_purchased_item_kind, last_purchased_item_id, last_purchased_time, purchase_count, player_level, player_life, player_total_star);						// イベントに入った情報
			}
		}

		// Without add_reward, only the save data setup and entry report happen, and the gift list
		// comes back empty.
		if(!add_reward)
		{
			_gift_list = new List<GiftItem>();
			return new_event;
		}

		if (_trdi != null && _tesd != null)
		{
			// Called once before the grade loop adds any medals.
			mGame.SetBeforeGainMedal();
			for (int i = 0; i < _tesd.GradeSaveData.Count; i++)
			{
				// The list is replaced for each grade and applied inside the loop, so after the
				// loop _gift_list holds only the last grade's gifts.
				_gift_list = AddTrialEventGiftItem(_trdi, _tesd, (Def.TRIAL_MOUNTAIN_GRADE)i);
				foreach (var g in _gift_list)
				{	// レアトロフィー
					// Gifts are split by Kind: Kind 8 with ItemKind 1 goes to the achievement
					// count keyed by ItemID as a grade, Kind 9 goes to medals, and all others go
					// to AddGiftEvent with this event's ID.
					if (g.Kind == 8 && g.ItemKind == 1)
					{
						mGame.mPlayer.AddTrialEventAchievementNum((Def.TRIAL_MOUNTAIN_GRADE)g.ItemID, g.Quantity);
					}
					else if(g.Kind == 9)
					{	// 獲得メダル
						mGame.mPlayer.AddMedal(g.Quantity, Def.MEDAL_GET_KIND.TRIAL_FINISH);
					}
					else
					{
						mGame.AddGiftEvent(g, Def.ITEM_GET_KIND.TRIAL, _tesd.ID);
	
					}
				}
			}
		}

		return new_event;
	}

	private bool PrepareTrialEventWoodStockRace(ref TrialEventInfo _ev,out SeasonEvent4DialogInfo _te2di,out Event4SaveData _te2sd,out List<GiftItem> _gift_list,out List<int> _wpoint_list, bool _reentrance)
	{
		// Same flow as the mountain method, but existing save data is never reset here, a new
		// event also resets the player's multiplay average victory points, and the gift and point
		// lists always come back empty.
		_te2di = _ev.GetTrialEvent2DialogInfo(mGame.mPlayer);
		_te2sd = mGame.mPlayer.TrialEvent2SaveData;
		_gift_list = new List<GiftItem>();
		_wpoint_list = new List<int>();
		bool new_event = false;
		
		bool FirstPlay = IsReNew(TrialEventType.WOODSTOCKRACE, _te2di.ID);
		if (FirstPlay)
		{
			_te2sd = new Event4SaveData();
			_te2sd.ResetEventSaveData(_te2di);
			new_event = true;

			if (mGame.mPlayer != null)
			{
				mGame.mPlayer.ResetMultiPlayAverageVictoryPoint();
			}
		}

		if(_te2sd != null)
		{	// デバッグイベントでも記録
			if (!_reentrance)
			{
				_te2sd.EnterCount++;

				int event_id = _te2sd.ID;
				int event_count = _te2sd.EnterCount;
				int player_point = _te2sd.WPoint;
				int player_level = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel;
				int player_life = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
				int player_total_star = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;
				// The entry report for this type carries the saved WPoint instead of the purchase
				// details sent for the mountain type.
				ServerCram.MPEnterEvent(event_id, event_count, player_point, player_level, player_life, player_total_star);						// イベントに入った情報
			}
		}

		return new_event;
	}

	/// <summary>
	/// Drops the dialog reference and returns the map to MAIN; used by the network, special-stage,
	/// planet-tour and no-event dialogs.
	/// </summary>
	private void OnTrialEventErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmDialog = null;
		mState.Change(STATE.MAIN);
	}
		
	/// <summary>
	/// Returns an empty list when the grade index is outside either list, the grade's last stage is
	/// not cleared, its reward was already received, or the reward entry is missing or invalid.
	/// </summary>
	private List<GiftItem> AddTrialEventGiftItem(TrialEventDialogInfo d_info, TrialEventSaveData s_data, Def.TRIAL_MOUNTAIN_GRADE grade)
	{
        List<GiftItem> gift_item_list = new List<GiftItem>();
		if (s_data.GradeSaveData == null || (int)grade >= s_data.GradeSaveData.Count)
		{
			return gift_item_list;
		}
		if (d_info.MountainInfo.gradeInfos == null || (int)grade >= d_info.MountainInfo.gradeInfos.Count)
		{
			return gift_item_list;
		}
		TrialEventGradeSaveData gss = s_data.GradeSaveData[(int)grade];
		TrialMountainGradeInfo gi = d_info.MountainInfo.gradeInfos[(int)grade];
		
		int event_id = s_data.ID;
		int player_life = gss.ChallengeLifeCount;
		int player_play_count = (int)gss.PlayCount;
		int player_level = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel;
		int player_life_total = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
		int player_total_star = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;

		// The last stage is the last level index: 5 levels check StageData[4]. StageData is read
		// at this index with no length check.
		int last_stage = gi.LevelInfoList.Count - 1;
		if (!gss.StageData[last_stage].Clear)
		{
			return gift_item_list;
		}
		if (gss.ReceivedReward)
		{
			return gift_item_list;
		}
		E2RewardData reward_data = null;
		if (!d_info.RewardList.TryGetValue(gi.RewardIndex, out reward_data))
		{
			return gift_item_list;
		}

		if (!reward_data.Valid)
		{
			return gift_item_list;
		}
		// The grade is marked received here, so its medals and append rewards below are added once;
		// of the main reward only the rare trophy is added.
		gss.ReceivedReward = true;
		if (reward_data.GiftSendType != 0
			&& reward_data.GiftSendType == (int)GiftKind.ACHIEVEMENT
			&& reward_data.ItemType == (int)RareAchievement.TROPHY_TYPE.RARE_ACH_NUM)
		{
			gift_item_list.Add(reward_data.Gift);

			ServerCram.TrialEventReward(event_id, reward_data.ID, player_life, player_play_count, player_level, player_life_total, player_total_star);
		}

		// A medal gift is added only for a positive GainMedalNum.
		if (gi.GainMedalNum > 0)
		{
            GiftItem gift_item = CreateDummyMedalGiftItem(gi.GainMedalNum);
			gift_item_list.Add(gift_item);
		}

		for (int i = 0; i < gi.AppendRewardList.Count; ++i)
		{
			reward_data = null;
			// Append rewards with an unknown index are skipped; each valid one is added and
			// reported to ServerCram.
			if (!d_info.RewardList.TryGetValue(gi.AppendRewardList[i].AppendRewardIndex, out reward_data))
			{
				continue;
			}
			// For a first-series accessory whose companion is already unlocked, the alternate
			// index is looked up instead. If it is found, reward_data now holds the alternate and
			// goes on to the validity check.
			if (reward_data.GiftSendType != 0
				&& reward_data.GiftSendType == (int)GiftKind.ACCESSORIES
				&& reward_data.ItemType == (int)Def.SERIES.SM_FIRST
				&& mGame.mPlayer != null
				&& mGame.mPlayer.IsCompanionUnlock(reward_data.ItemId)
				&& !d_info.RewardList.TryGetValue(gi.AppendRewardList[i].AltAppendRewardIndex, out reward_data))
			{	// 置き換え報酬が無効の場合は加算されない
				continue;
			}
			if (!reward_data.Valid)
			{
				continue;
			}
			gift_item_list.Add(reward_data.Gift);
			ServerCram.TrialEventReward(event_id, reward_data.ID, player_life, player_play_count, player_level, player_life_total, player_total_star);
		}

		return gift_item_list;
	}

	/// <summary>
	/// Returns false until game info has been fetched. It then starts tutorial 233 only while the
	/// cockpit trial button is enabled and the icon type is not a planet tour, and puts the state
	/// into WAIT.
	/// </summary>
	private bool TrialEventCheckOnStateMainLast()
	{
		if (!GameMain.IsGetGameInfoDone)
		{
			return false;
		}

		if (!mGame.mPlayer.IsTutorialCompleted(233)
			&& mCockpit != null
			&& mCockpit.TrialButtonEnble
			&& mGame.GetTrialEventIconType() != TrialEventType.PLANETTOUR)
		{
			TutorialStart(Def.TUTORIAL_INDEX.TRIAL_EVENT_IN_SESSION, false);
			mState.Change(STATE.WAIT);
			return true;
		}
		return false;
	}

	/// <summary>
	/// The planet-tour counterpart of the check above: tutorial 883 starts only when the icon type
	/// is a planet tour, so at most one of the two can start for a given icon type.
	/// </summary>
	private bool PlanetEventCheckOnStateMainLast()
	{
		if (!GameMain.IsGetGameInfoDone)
		{
			return false;
		}

		if (!mGame.mPlayer.IsTutorialCompleted(883)
			&& mGame.GetTrialEventIconType() == TrialEventType.PLANETTOUR
			&& mCockpit != null
			&& mCockpit.TrialButtonEnble)
		{
			TutorialStart(Def.TUTORIAL_INDEX.PLANETTOUR_OPEN_0, false);
			mState.Change(STATE.WAIT);
			return true;
		}
		return false;
	}

	/// <summary>
	/// False on any aspect other than 2:1. On 2:1 it is true before tutorial 1 is completed, during
	/// any page up, page down or stage-open state, or while mPageMoving is non-zero.
	/// </summary>
	public bool IsForceDispItems()
	{
		if (Def.ScreenResolutionType != Def.ScreenResolution.Aspect2_1)
		{
			return false;
		}
		if (!mGame.mPlayer.IsTutorialCompleted(1))
		{
			return true;
		}

		switch (mState.GetStatus())
		{
		case STATE.PAGEDOWN:
		case STATE.PAGEDOWN_DO:
		case STATE.PAGEUP:
		case STATE.PAGEUP_DO:
		case STATE.PAGEUPDOWN_END:
			return true;
		case STATE.PAGEUP_FOR_STAGEOPEN_DO:
		case STATE.STAGEOPEN_WAIT:
			return true;
		default:
			if (mPageMoving != 0.0f)
			{
				return true;
			}
			return false;
		}
	}

	public override void Start()
	{
		base.Start();

		// Both objects are looked up by name, so renaming either scene object breaks this lookup.
		mGameState = GameObject.Find("GameStateMain").GetComponent<GameStateMain>();
		mCamera	= GameObject.Find("Camera").GetComponent<Camera>();

		// These five subscriptions are removed in OnDestroy; a handler added here without removal
		// there would stay attached to Server after the map is destroyed.
		Server.GetStageRankingDataEvent += Server_OnGetStageRankingData;
		Server.GetEventStageRankingDataEvent += Server_OnGetStageRankingData;
		Server.GetGiftEvent += Server_OnGetGifts;
		Server.GotGiftEvent += Server_OnGotGifts;
		Server.RankingGetRewardEvent += Server_OnRankingGetReward;

		// PurchaseStartTime stays -1 while the purchase manager is rebuilt and is set to real time
		// just before pending transactions are retried.
		PurchaseStartTime = -1.0f;
		
		// The manager is cleaned up before being initialised, then pending transactions are
		// retried between UpdateRestoreCount and AddRestoreCount.
		this.CleanupPurchaseManager();
		this.InitPurchaseManager();
		this.InitGem();

		
		
		mGame.mPlayer.UpdateRestoreCount();
		PurchaseStartTime = Time.realtimeSinceStartup;
		PurchaseManager.instance.RetryPendingTransactions();
		mGame.mPlayer.AddRestoreCount();
		
		this.UpdatePurchaseUserSegment();
		
		// Records the max level reached when the map started.
		oldMaxLevel = mGame.mPlayer.MaxLevel;

		fadeManager = Util.CreateGameObject("FadeManager", mRoot).AddComponent<FadeManager>();

        // トライアルイベントの表示
        mGame.mIsForceDispOffTrialEvent = false;
		// スタンプラリーの表示
		mGame.mIsForceDispOffStampEvent = false;
        // PHX招待イベントの表示
        mGame.mIsForceDispOffPHXInvite = false;
    }
	
	public void OnDestroy()
	{
		// The fade manager's object is destroyed with the map and the reference cleared, so
		// nothing keeps using it.
		if(fadeManager != null)
		{
			SDGraphics.SafeDestroy(fadeManager.gameObject);
			fadeManager = null;
		}

		Server.GetStageRankingDataEvent -= Server_OnGetStageRankingData;
		Server.GetEventStageRankingDataEvent -= Server_OnGetStageRankingData;
		Server.GetGiftEvent -= Server_OnGetGifts;
		Server.GotGiftEvent -= Server_OnGotGifts;
		Server.RankingGetRewardEvent -= Server_OnRankingGetReward;
		this.IsDestroyed = true;
	}

    /// <summary>
    /// After base unloading the state moves to UNLOAD_WAIT.
    /// </summary>
    public override void Unload()
    {
        base.Unload();

        // アンロード待ちに遷移
        mState.Change(STATE.UNLOAD_WAIT);
    }
}
