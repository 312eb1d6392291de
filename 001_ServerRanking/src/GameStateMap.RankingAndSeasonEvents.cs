/*
 * Runs the map screen's friends-ranking flow and its entry into season events. A ranking tap grays
 * the screen and moves the state machine to WAIT. GoRanking then opens FriendRankingDialog, starts
 * a Facebook friends reload through NETWORK_FRIENDS_RELOAD00, or shows a login induction dialog.
 * The SNS success and error handlers close whichever dialog is open and return to MAIN, using
 * mRankingInductionSilentClose so that GrayIn and the MAIN reset happen once.
 * CreateSeasonEventDialog picks the current event and either shows an error dialog or starts
 * LoadEventScene. The Prepare methods rebuild or reuse each event type's save data, sync and grant
 * rewards, and report entry through ServerCram.EventEnter unless the call is a re-entrance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class GameStateMap : GameState, IMapAvater
{
	/// <summary>
	/// A Facebook invite error only sends the state machine back to MAIN; nothing else is undone
	/// here.
	/// </summary>
	private void SNSError_FacebookInvite()
	{
		mState.Reset(STATE.MAIN);
	}

	// ランキング
	public void OnRankingPushed(GameObject go)
	{
		// A tap is ignored unless the map is in its main state and no marketing screen is up, so a
		// ranking flow cannot start over another one.
		if (IsStateMain == false
		|| IsShowingMarketingScreen)
		{
			return;
		}

		// 有効になっているボタンじゃなかったら処理しない(タップ時有効になっているボタンがランキングボタンではなかった時ランキングボタンが押されたとみなしてしまうため)
		JellyImageButton button = go.GetComponent<JellyImageButton>();
		// A disabled button returns here before GrayOut starts, so the screen and state are left
		// as they were.
		if (button.IsEnable() == false)
		{
			return;
		}

		// The coroutine is started by name; the matching GrayIn is run by OnRankingDialogClosed,
		// OnRankingInductionDialogClosed or the SNS handlers when the flow ends.
		StartCoroutine("GrayOut");
		// Passing true asks for a fresh friends reload when the player is already logged in.
		CreateFriendsRankingDialog(true);
	}

	private void CreateFriendsRankingDialog(bool reloadRanking)
	{
		// The state leaves MAIN before any dialog or network step starts; every exit path below
		// brings it back.
		mState.Reset(STATE.WAIT, false);
		GoRanking(reloadRanking);
	}

	public void GoRanking(bool reloadRanking)
	{
		GameObject root = mRoot;

		// Ranking uses only the Facebook entry from SocialManager.
		BIJSNS sns = SocialManager.Instance[SNS.Facebook];
		// With the intro enabled, a logged-out player gets the induction dialog; with it disabled,
		// a logged-out player goes straight to the ranking dialog.
		if (GameMain.USE_RANKING_INTRO == true)
		{
			if (GameMain.IsSNSLogined(sns) == true)
			{
				if (reloadRanking == true)
				{
					// The processing kind and mSNS are set before the state change, so the reload
					// state runs with Facebook as the active SNS.
					SNSSetProcessing(SNS_PROCESSING.FRIENDS_RANKING);
					mSNS = sns;
					mState.Reset(STATE.NETWORK_FRIENDS_RELOAD00);
				}
				else
				{
					// reloadRanking false shows the dialog with data already loaded;
					// SNSSuccess_FriendsRanking takes this path after a reload finishes.
					GameObject objectRankingDialog = Util.CreateGameObject("RankingDialog", root);
					mRankingDialog = objectRankingDialog.AddComponent<FriendRankingDialog>();
					mRankingDialog.Init(OnRankingDialogClosed);
				}
			}
			else
			{
				// The flag is cleared so that closing this induction dialog by the player runs the
				// full GrayIn and MAIN reset.
				mRankingInductionSilentClose = false;
				GameObject rankingInductionDialog = Util.CreateGameObject("RankingInductionDialog", root);
				mRankingInductionDialog = rankingInductionDialog.AddComponent<RankingInductionDialog>();
				// The login button leads to OnFacebookButtonPushed_OnRankingInduction and the
				// close leads to OnRankingInductionDialogClosed.
				mRankingInductionDialog.Init(OnFacebookButtonPushed_OnRankingInduction, OnRankingInductionDialogClosed, RankingInductionDialog.TYPE.SIMPLE);
			}
		}
		else
		{
			// A reload needs both a login and a reload request; every other case, including a
			// logged-out player, opens the dialog directly.
			if (GameMain.IsSNSLogined(sns) == true && reloadRanking == true)
			{
				SNSSetProcessing(SNS_PROCESSING.FRIENDS_RANKING);
				mSNS = sns;
				mState.Reset(STATE.NETWORK_FRIENDS_RELOAD00);
			}
			else
			{
				GameObject objectRankingDialog = Util.CreateGameObject("RankingDialog", root);
				mRankingDialog = objectRankingDialog.AddComponent<FriendRankingDialog>();
				mRankingDialog.Init(OnRankingDialogClosed);
			}
		}
	}

	private void OnRankingDialogClosed()
	{
		StartCoroutine("GrayIn");
		// Undoes the GrayOut from OnRankingPushed and hands the map back to its main state.
		mState.Change(STATE.MAIN);
	}

	private void OnRankingInductionDialogClosed()
	{
		// The silent flag is set when a successful login has already opened the ranking dialog, or
		// when SNSError_FriendsRanking restores MAIN itself. Returning here stops a second GrayIn
		// and stops MAIN from replacing the WAIT state that the new ranking dialog needs.
		if (mRankingInductionSilentClose == true)
		{
			return;
		}

		StartCoroutine("GrayIn");
		mState.Reset(STATE.MAIN);
	}

	private void OnFacebookButtonPushed_OnRankingInduction()
	{
		SNSSetProcessing(SNS_PROCESSING.FRIENDS_RANKING);
		// NETWORK_LOGIN_WAIT is the state that LoginWait_FriendsRanking checks before it starts
		// the actual login.
		mState.Reset(STATE.NETWORK_LOGIN_WAIT);
	}

	private void LoginWait_FriendsRanking()
	{
		// Outside NETWORK_LOGIN_WAIT this is a no-op, so a stray call cannot restart a login.
		if (mState.GetStatus() != STATE.NETWORK_LOGIN_WAIT)
		{
			return;
		}

		if (mRankingInductionDialog != null)
		{
			// Input on the induction dialog is blocked while the login runs, so it cannot be
			// closed or tapped again mid-login.
			mRankingInductionDialog.SetInputRejection(true);
		}

		SNSSetProcessing(SNS_PROCESSING.FRIENDS_RANKING);
		mSNS = SocialManager.Instance[SNS.Facebook];
		// NETWORK_LOGIN00 starts the login with mSNS already pointing at Facebook.
		mState.Reset(STATE.NETWORK_LOGIN00);
	}

	private void DoSNS_FriendsRanking(BIJSNS _sns)
	{
		// After a login the flow continues into the friends reload; the passed SNS is not used
		// because mSNS was set earlier.
		mState.Reset(STATE.NETWORK_FRIENDS_RELOAD00);
	}

	private bool SNSSuccess_FriendsRanking(BIJSNS _sns)
	{
		// The flag is set before the induction dialog is closed below, so its close callback
		// returns early and does not undo the ranking dialog that
		// CreateFriendsRankingDialog(false) has just opened.
		mRankingInductionSilentClose = false;
		if (GameMain.IsSNSLogined(_sns) == true)
		{
			mRankingInductionSilentClose = true;
			CreateFriendsRankingDialog(false);
		}

		// If an induction dialog exists, closing it ends this path. If there is neither an
		// induction dialog nor a ranking dialog, the screen is restored here instead. For example,
		// a reload started from the ranking button that ends logged out falls into that second
		// case.
		if (mRankingInductionDialog != null)
		{
			mRankingInductionDialog.Close();
			mRankingInductionDialog = null;
		}
		else if (mRankingDialog == null)
		{
			StartCoroutine("GrayIn");
			mState.Reset(STATE.MAIN);
		}

		// Success is reported as true whether or not the player ended up logged in.
		return true;
	}

	private void SNSError_FriendsRanking()
	{
		if (mRankingInductionDialog != null)
		{
			// The silent close keeps OnRankingInductionDialogClosed from repeating the GrayIn and
			// MAIN reset done just below.
			mRankingInductionSilentClose = true;
			mRankingInductionDialog.Close();
			mRankingInductionDialog = null;
		}

		StartCoroutine("GrayIn");
		mState.Reset(STATE.MAIN);
	}

	private bool SNSSuccess_OptionLogin(BIJSNS _sns)
	{
		// An options-screen login only needs the screen restored and the main state back.
		StartCoroutine("GrayIn");
		mState.Reset(STATE.MAIN);
		return true;
	}

	public bool CreateSeasonEventDialog(bool _reentrance = false)
	{
		// The deep-link flag is read and cleared at once, so it affects only this entry; it is
		// then passed on as the route value.
		bool isDeepLink = mIsEventRouteDeepLink;
		mIsEventRouteDeepLink = false;
		mGame.LastUnlockCompanions.Clear();
		
		SeasonEventInfo ev = null;
		bool is_debug = false;
        // ev is filled with the current season event, if there is one.
        mGame.GetSeasonEvent(out ev, true);
        // A first entry (not a re-entrance) into a real event while game info failed to load stops
        // at a network error. For example, a RALLY event with _reentrance false and
        // IsGetGameInfoSucces false returns false here.
        if (ev != null
			&& ev.eventBaseInfo != null
			&& ev.eventBaseInfo.EventType != SeasonEventType.NONE
			&& _reentrance == false
			&& GameMain.IsGetGameInfoSucces == false)
		{
			CreateEventErrorDialog(Localization.Get("Network_Error_Title"),
				Localization.Get("Network_Error_Desc"), OnSeasonEventErrorDialogClosed);
			return false;
		}

		SeasonEventType eventType = SeasonEventType.NONE;
		// eventType stays NONE when there is no event info or the event is MULTIPLAY, so both of
		// those cases take the NONE branch below.
		if (ev != null
			&& ev.eventBaseInfo != null
			&& ev.eventBaseInfo.EventType != SeasonEventType.MULTIPLAY)
		{
            // マルチプレイは別ダイアログ表示が確定しているため表示しない      
            eventType = ev.eventBaseInfo.EventType;
        }

		// Before the error dialog, rewards of the player's last played event are still settled. ev
		// is replaced only when the second lookup succeeds, the last play ID is positive, and that
		// ID equals the event's Id; a last play ID of 0 skips the swap.
		if (eventType == SeasonEventType.NONE)
		{
			SeasonEventInfo debug_ev;
			if (mGame.GetSeasonEvent(out debug_ev, false))
			{
				int lastPlayID = mGame.mPlayer.GetLastPlayEventID();
				if (lastPlayID > 0 && debug_ev.eventBaseInfo != null)
				{
					if (debug_ev.eventBaseInfo.Id == lastPlayID)
					{
						ev = debug_ev;
					}
				}
			}
			if (ev != null && ev.eventBaseInfo != null)
			{
				switch (ev.eventBaseInfo.EventType)
				{
				case SeasonEventType.MISSIONMANSION:
					{
						SeasonEvent6DialogInfo _se6di;
						Event6SaveData _e6sd;
						// ミッションマンションセーブ情報作成
						PrepareSeasonEventMissionMansion(ref ev, out _se6di, out _e6sd, _reentrance, isDeepLink);
						MissionMansionRewardCheck(_se6di, _e6sd);
					}
					break;
				case SeasonEventType.DUNGEON:
					{
						List<GiftItem> mapGiftList;
						List<GiftItem> cookieGiftList;
						List<GiftItem> afterCookieGiftList;
						SeasonEvent5DialogInfo _se5di;
						Event5SaveData _e5sd;
						PrepareSeasonEventDungeon(ref ev, out _se5di, out _e5sd, out mapGiftList, out cookieGiftList, out afterCookieGiftList, _reentrance, isDeepLink);
					}
					break;
				case SeasonEventType.TREASURE:
					{
						List<GiftItem> gift_list;
						List<GiftItem> gift_list2;
						SeasonEvent3DialogInfo _se3di;
						Event3SaveData _e3sd;
                        PrepareSeasonEventTreasure(ref ev, out _se3di, out _e3sd, out gift_list, out gift_list2, true, _reentrance, isDeepLink);

						CollaboSaveData collabo_csd = null;
						// Collabo data is handled only for treasure events. firstPlay false keeps
						// and checks the existing collabo save, and add_reward true grants collabo
						// gifts.
						if (ev.collaboInfo.Enable == true)
						{
							PrepareCollaboEvent(ref ev, out collabo_csd, false, true);
						}
					}
					break;
				case SeasonEventType.RALLY:
					{
						List<GiftItem> gift_list;
						SeasonEvent2DialogInfo _se2di;
						Event2SaveData _e2sd;
						PrepareSeasonEventRally(ref ev, out _se2di, out _e2sd, out gift_list, _reentrance, isDeepLink);
					}
					break;
				case SeasonEventType.BINGO:
					{
						List<GiftItem> gift_list;
						SeasonEventDialogInfo _sedi;
						EventSaveData _esd;
						PrepareSeasonEventBingo(ref ev, out _sedi, out _esd, out gift_list, _reentrance, isDeepLink);
					}
					break;
				}
			}

			// Rewards granted by the Prepare call are saved before the error dialog is shown, and
			// the cached event info is dropped.
			mGame.Save();
			mGame.mEventInfo = null;

			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
			string message = string.Format(Localization.Get("SeasonEvent_Error_Desc"));
			string title = string.Format(Localization.Get("SeasonEvent_Error_Title"));
			// When game info failed, the network error text replaces the generic season event
			// error text.
			if (GameMain.IsGetGameInfoSucces == false)
			{
				message = string.Format(Localization.Get("Network_Error_Desc"));
				title = string.Format(Localization.Get("Network_Error_Title"));
            }
			mConfirmDialog.Init(title, message, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
			mConfirmDialog.SetClosedCallback(OnSeasonEventErrorDialogClosed);
			mConfirmDialog.SetBaseDepth(70);
			return false;
		}

		if (eventType == SeasonEventType.MULTIPLAY)
		{
			if (GameMain.MaintenanceMode == true
				|| GameMain.GetMPProfile().IsMaintenance())
			{
				mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
				string url_comment = string.Empty;
				ConfirmDialog.CONFIRM_DIALOG_STYLE style = ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY;
				if (string.IsNullOrEmpty(GameMain.GetMPProfile().MNT_url) == false)
				{
					url_comment = Localization.Get("SeasonEvent_Maintenance_Desc_URL");
					style = ConfirmDialog.CONFIRM_DIALOG_STYLE.CONFIRM_CLOSE;
				}
				string message = string.Format(Localization.Get("SeasonEvent_Maintenance_Desc"), url_comment);
				if (string.IsNullOrEmpty(GameMain.GetMPProfile().MNT_txt) == false)
				{
					message = GameMain.GetMPProfile().MNT_txt;
				}
				mConfirmDialog.Init(Localization.Get("SeasonEvent_Maintenance_Title"), message, style);
				mConfirmDialog.SetClosedCallback(OnSeasonEventMaintenanceDialogClosed);
				mConfirmDialog.SetBaseDepth(70);
				return false;
			}
		}

        // The event scene loads in a coroutine; true tells the caller that loading has started and
        // not that it has finished.
        StartCoroutine(LoadEventScene(eventType, ev, is_debug, _reentrance, isDeepLink));

		return true;
	}

	/// <summary>
	/// Builds the same OK-only confirm dialog as the inline blocks above and wires the given close
	/// callback.
	/// </summary>
	void CreateEventErrorDialog(string title, string message, ConfirmDialog.OnDialogClosed callback)
	{
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
		mConfirmDialog.Init(title, message, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
		mConfirmDialog.SetClosedCallback(callback);
		mConfirmDialog.SetBaseDepth(70);
	}

	/// <summary>
	/// Prepares bingo entry. It builds dialog info, keeps or rebuilds the bingo save, syncs
	/// rewards, reports entry, and grants newly earned gifts. It returns true only when the save
	/// was rebuilt.
	/// </summary>
	private bool PrepareSeasonEventBingo(ref SeasonEventInfo _ev, out SeasonEventDialogInfo _sedi, out EventSaveData _esd, out List<GiftItem> _gift_list, bool _reentrance, bool _routeDeepLink)
	{
		_sedi = _ev.GetSeasonEventDialogInfo(mGame.mPlayer);
		_esd = mGame.mPlayer.EventSaveData;
		_gift_list = new List<GiftItem>();

		Event2SaveData _e2sd = mGame.mPlayer.Event2SaveData;
		Event3SaveData _e3sd = mGame.mPlayer.Event3SaveData;
		Event4SaveData _e4sd = mGame.mPlayer.Event4SaveData;
		Event5SaveData _e5sd = mGame.mPlayer.Event5SaveData;

		bool is_first = false;
		// The save is rebuilt when any other event type's save exists, when there is no bingo
		// save, or when its ID differs from the current event. For example, a player holding
		// Event2SaveData who enters bingo gets a fresh save and an entry count of 0.
		if ((_e2sd != null
			|| _e3sd != null
			|| _e4sd != null
			|| _e5sd != null)
			|| _esd == null
			|| _esd.ID != _sedi.id)
		{
			_esd = new EventSaveData();
			_esd.ResetEventSaveData(_sedi);
			is_first = true;
			mGame.mPlayer.EventEnterNum = 0;
		}
		else
		{
			// For the same event with a changed stage count, the save is reset in place; is_first
			// stays false and the entry count is kept.
			if (_esd.StageData.Count != _sedi.StageInfoList.Count)
			{
				_esd.ResetEventSaveData(_sedi);
			}
		}

		// Rewards are synced before the gift list is built, so the list reflects the synced save.
		SyncSeasonEventReward(_sedi, ref _esd);

		if (_esd != null && _reentrance == false)
		{
			// The count is incremented before it is reported, so the first entry after a rebuild
			// is sent as 1.
			mGame.mPlayer.EventEnterNum++;
			int id = _esd.ID;
			int no = mGame.mPlayer.EventEnterNum;
			// Route 1 marks an entry through a deep link; 0 marks any other entry.
			int route = _routeDeepLink ? 1 : 0;

			int itemKind = mGame.mPlayer.LastBuyItemKind;
			int itemId = mGame.mPlayer.LastBuyItemID;
			long secondsAgo = DateTimeUtil.BetweenSeconds(mGame.mPlayer.LastBuyTime, DateTime.Now);
			// With no recorded purchase kind, the elapsed time is sent as 0 instead of time since
			// an unset purchase.
			if (itemKind == 0)
			{
				secondsAgo = 0L;
			}
			long telephoneNumber = mGame.mOptions.PurchaseCount;
			int lv = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel;
			int lf = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
			int restart = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;
			ServerCram.EventEnter(id, no, route, itemKind, itemId, secondsAgo, telephoneNumber, lv, lf, restart);
		}

		if (_sedi != null && _esd != null)
		{
			_gift_list = AddSeasonEventGiftItem(_sedi, _esd);

			// SetBeforeGainMedal is called before the loop that may add medals.
			mGame.SetBeforeGainMedal();
			foreach (GiftItem gi in _gift_list)
			{
				// Gifts are routed by kind. Kind 9 adds medals, and kind 4 with ItemKind 7 adds
				// infinite life at Quantity times 60 (3 gives 180). Partners go to
				// GetSeasonEventGiftPartner, and everything else is added as a BINGO gift tagged
				// with the event ID.
				if (gi.Kind == 9)
				{
					mGame.mPlayer.AddMedal(gi.Quantity, Def.MEDAL_GET_KIND.BINGO_LINE);
				}
				else if (gi.Kind == 4
					&& gi.ItemKind == 7)
				{
					mGame.mPlayer.GetInfiniteLife(gi.Quantity * 60);
				}
				else if (mGame.Gift.IsPartner(gi) == true)
				{
					GetSeasonEventGiftPartner(gi);
				}
				else
				{
					mGame.AddGiftEvent(gi, Def.ITEM_GET_KIND.BINGO, _esd.ID);
				}
			}
		}

		return is_first;
	}

	/// <summary>
	/// Rally version of the bingo preparation. It matches the save by ID against the dialog info
	/// and checks the stage count against MapInfoList.
	/// </summary>
	private bool PrepareSeasonEventRally(ref SeasonEventInfo _ev, out SeasonEvent2DialogInfo _se2di, out Event2SaveData _e2sd, out List<GiftItem> _gift_list, bool _reentrance, bool _routeDeepLink)
	{
		_se2di = _ev.GetSeasonEvent2DialogInfo(mGame.mPlayer);
		_e2sd = mGame.mPlayer.Event2SaveData;
		_gift_list = new List<GiftItem>();

		EventSaveData _esd = mGame.mPlayer.EventSaveData;
		Event3SaveData _e3sd = mGame.mPlayer.Event3SaveData;
		Event4SaveData _e4sd = mGame.mPlayer.Event4SaveData;
		Event5SaveData _e5sd = mGame.mPlayer.Event5SaveData;

		bool is_first = false;
		// Any save of another event type, a missing rally save, or a different ID triggers a
		// rebuild and resets the entry count to 0.
		if ((_esd != null
			|| _e3sd != null
			|| _e4sd != null
			|| _e5sd != null)
			|| _e2sd == null
			|| _e2sd.ID != _se2di.ID)
		{
			_e2sd = new Event2SaveData();
			_e2sd.ResetEventSaveData(_se2di);
			is_first = true;
			mGame.mPlayer.EventEnterNum = 0;
		}
		else
		{
			// A changed map count resets the same event's save in place without counting as a
			// first entry.
			if (_e2sd.StageData.Count != _se2di.MapInfoList.Count)
			{
				_e2sd.ResetEventSaveData(_se2di);
			}
		}

		SyncSeasonEvent2Reward(_se2di, ref _e2sd);

		if (_e2sd != null && _reentrance == false)
		{
			mGame.mPlayer.EventEnterNum++;
			int id = _e2sd.ID;
			int no = mGame.mPlayer.EventEnterNum;
			int route = _routeDeepLink ? 1 : 0;

			int itemKind = mGame.mPlayer.LastBuyItemKind;
			int itemId = mGame.mPlayer.LastBuyItemID;
			long secondsAgo = DateTimeUtil.BetweenSeconds(mGame.mPlayer.LastBuyTime, DateTime.Now);
			if (itemKind == 0)
			{
				secondsAgo = 0L;
			}
			long telephoneNumber = mGame.mOptions.PurchaseCount;
			int lv = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel;
			int lf = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
			int restart = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;
			ServerCram.EventEnter(id, no, route, itemKind, itemId, secondsAgo, telephoneNumber, lv, lf, restart);
		}

		if (_se2di != null && _e2sd != null)
		{
			_gift_list = AddSeasonEvent2GiftItem(_se2di, _e2sd);

			mGame.SetBeforeGainMedal();
			foreach (GiftItem gi in _gift_list)
			{
				// Unlike bingo there is no infinite-life case here, so a kind 4 item goes through
				// the partner check or AddGiftEvent as a RALLY gift.
				if (gi.Kind == 9)
				{
					mGame.mPlayer.AddMedal(gi.Quantity, Def.MEDAL_GET_KIND.RALLY_StAGECLEAR);
				}
				else if (mGame.Gift.IsPartner(gi) == true)
				{
					GetSeasonEventGiftPartner(gi);
				}
				else
				{
					mGame.AddGiftEvent(gi, Def.ITEM_GET_KIND.RALLY, _e2sd.ID);
				}
			}
		}

		return is_first;
	}

	/// <summary>
	/// Treasure version of the preparation. It grants two gift lists in turn, star gifts and then
	/// key gifts, each with SetBeforeGainMedal called first.
	/// </summary>
	private bool PrepareSeasonEventTreasure(ref SeasonEventInfo _ev, out SeasonEvent3DialogInfo _se3di, out Event3SaveData _e3sd, out List<GiftItem> _gift_list, out List<GiftItem> _gift_list2, bool add_reward, bool _reentrance, bool _routeDeepLink)
	{
		_se3di = _ev.GetSeasonEvent3DialogInfo();
		_e3sd = mGame.mPlayer.Event3SaveData;
		_gift_list = new List<GiftItem>();
		_gift_list2 = new List<GiftItem>();

		EventSaveData _esd = mGame.mPlayer.EventSaveData;
		Event2SaveData _e2sd = mGame.mPlayer.Event2SaveData;
		Event4SaveData _e4sd = mGame.mPlayer.Event4SaveData;
		Event5SaveData _e5sd = mGame.mPlayer.Event5SaveData;

		bool is_first = false;
		// The missing-save check sits inside the same OR group as the other event saves, which
		// gives the same rebuild result as in the other Prepare methods.
		if ((_esd != null
			|| _e2sd != null
			|| _e3sd == null
			|| _e4sd != null
			|| _e5sd != null)
			|| _e3sd.ID != _se3di.ID)
		{
			_e3sd = new Event3SaveData();
			_e3sd.ResetEventSaveData(_se3di);
			is_first = true;
			mGame.mPlayer.EventEnterNum = 0;
		}
		else
		{
			// A changed map count resets the save in place without counting as a first entry.
			if (_e3sd.StageData.Count != _se3di.MapList.Count)
			{
				_e3sd.ResetEventSaveData(_se3di);
			}
		}

		SyncSeasonEvent3Reward(_se3di, ref _e3sd);

		if (_e3sd != null && _reentrance == false)
		{
			mGame.mPlayer.EventEnterNum++;
			int id = _e3sd.ID;
			int no = mGame.mPlayer.EventEnterNum;
			int route = _routeDeepLink ? 1 : 0;

			int itemKind = mGame.mPlayer.LastBuyItemKind;
			int itemId = mGame.mPlayer.LastBuyItemID;
			long secondsAgo = DateTimeUtil.BetweenSeconds(mGame.mPlayer.LastBuyTime, DateTime.Now);
			if (itemKind == 0)
			{
				secondsAgo = 0L;
			}
			long telephoneNumber = mGame.mOptions.PurchaseCount;
			int lv = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel;
			int lf = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
			int restart = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;
			ServerCram.EventEnter(id, no, route, itemKind, itemId, secondsAgo, telephoneNumber, lv, lf, restart);
		}

		if (_se3di != null && _e3sd != null)
		{
			_gift_list = AddSeasonEvent3StarGiftItem(_se3di, _e3sd);

			mGame.SetBeforeGainMedal();
			foreach (GiftItem gi in _gift_list)
			{
				if (gi.Kind == 9)
				{
					mGame.mPlayer.AddMedal(gi.Quantity, Def.MEDAL_GET_KIND.TRESURE_BOXOPEN);
				}
				else if (mGame.Gift.IsPartner(gi) == true)
				{
					GetSeasonEventGiftPartner(gi);
				}
				else
				{
					mGame.AddGiftEvent(gi, Def.ITEM_GET_KIND.TREASURE, _e3sd.ID);
				}
			}

			// Key gifts are computed only after the star gifts have been granted, and both lists
			// go out through the out parameters.
			_gift_list2 = AddSeasonEvent3KeyGiftItem(_se3di, _e3sd);

			mGame.SetBeforeGainMedal();
			foreach (GiftItem gi in _gift_list2)
			{
				if (gi.Kind == 9)
				{
					mGame.mPlayer.AddMedal(gi.Quantity, Def.MEDAL_GET_KIND.TRESURE_BOXOPEN);
				}
				else if (mGame.Gift.IsPartner(gi) == true)
				{
					GetSeasonEventGiftPartner(gi);
				}
				else
				{
					mGame.AddGiftEvent(gi, Def.ITEM_GET_KIND.TREASURE, _e3sd.ID);
				}
			}
		}

		return is_first;
	}

	/// <summary>
	/// Looks up the collabo save by event Id. _firstPlay true always starts a fresh save; otherwise
	/// a missing save is created and then checked against the current collabo info.
	/// </summary>
	private bool PrepareCollaboEvent(ref SeasonEventInfo _ev, out CollaboSaveData _csd, bool _firstPlay, bool add_reward = false)
	{
		CollaboInfo _ci = _ev.collaboInfo;
		_csd = null;
		if (mGame.mPlayer.CollaboEvent.ContainsKey(_ev.eventBaseInfo.Id))
		{
			_csd = mGame.mPlayer.CollaboEvent[_ev.eventBaseInfo.Id];
		}

		if (_firstPlay == true)
		{
			_csd = new CollaboSaveData();
			_csd.ResetCollaboSaveData(_ev.eventBaseInfo.Id, _ev.eventBaseInfo.EventType, _ev.collaboInfo);
		}
		else
		{
			if (_csd == null)
			{
				_csd = new CollaboSaveData();
			}
			_csd.CheckCollaboSaveData(_ev.eventBaseInfo.Id, _ev.eventBaseInfo.EventType, _ev.collaboInfo);
		}

		// Collabo gifts need the treasure save, so nothing is granted when Event3SaveData, the
		// collabo info or the collabo save is null.
		if (add_reward == true)
		{
			Event3SaveData _e3sd = mGame.mPlayer.Event3SaveData;
			if (_ci != null && _csd != null && _e3sd != null)
			{
				List<GiftItem> _gift_list3 = new List<GiftItem>();
				SeasonEvent3DialogInfo _se3di = _ev.GetSeasonEvent3DialogInfo();
				_gift_list3 = AddSeasonEvent3CollaboGiftItem(_ev, _se3di, _ci, _e3sd, _csd);
				foreach (GiftItem gi in _gift_list3)
				{
					mGame.AddGiftEvent(gi, Def.ITEM_GET_KIND.TREASURE, _e3sd.ID);
				}
			}
		}
		// IDs are collected first and removed afterwards, because removing from a Dictionary
		// during its foreach enumeration throws InvalidOperationException.
		List<int> _remove_ev_id_list = new List<int>();
		foreach (KeyValuePair<int, CollaboSaveData> pair in mGame.mPlayer.CollaboEvent)
		{
			// Only entries of the same event type as the current event are dropped, and the
			// current event's own entry is kept.
			if (_ev.eventBaseInfo.Id != pair.Key && _ev.eventBaseInfo.EventType == pair.Value.EventType)
			{
				_remove_ev_id_list.Add(pair.Key);
			}
		}
		foreach (var id in _remove_ev_id_list)
		{
			mGame.mPlayer.CollaboEvent.Remove(id);
		}

		return _firstPlay;
	}

	/// <summary>
	/// Dungeon version of the preparation. It grants cookie gifts, then map gifts, and then cookie
	/// gifts again if the map gifts added cookies.
	/// </summary>
	private bool PrepareSeasonEventDungeon(ref SeasonEventInfo _ev, out SeasonEvent5DialogInfo _se5di, out Event5SaveData _e5sd, out List<GiftItem> _mapGift_list, out List<GiftItem> _cookieGift_list, out List<GiftItem> _afterCookieGift_list, bool _reentrance, bool _routeDeepLink)
	{
		_se5di = _ev.GetSeasonEvent5DialogInfo(mGame.mPlayer);
		_e5sd = mGame.mPlayer.Event5SaveData;
		_mapGift_list = new List<GiftItem>();
		_cookieGift_list = new List<GiftItem>();
		_afterCookieGift_list = new List<GiftItem>();

		EventSaveData _esd = mGame.mPlayer.EventSaveData;
		Event2SaveData _e2sd = mGame.mPlayer.Event2SaveData;
		Event3SaveData _e3sd = mGame.mPlayer.Event3SaveData;
		Event4SaveData _e4sd = mGame.mPlayer.Event4SaveData;

		bool is_first = false;
		// Any other event type's save, a missing dungeon save, or a different ID triggers a
		// rebuild and resets the entry count to 0.
		if ((_esd != null
			|| _e2sd != null
			|| _e3sd != null
			|| _e4sd != null)
			|| _e5sd == null
			|| _e5sd.ID != _se5di.id)
		{
			_e5sd = new Event5SaveData();
			_e5sd.ResetEventSaveData(_se5di);
			is_first = true;
			mGame.mPlayer.EventEnterNum = 0;
		}
		else
		{
			// A changed dungeon map count resets the same event's save in place.
			if (_e5sd.StageData.Count != _se5di.DungeonMapInfo.Count)
			{
				_e5sd.ResetEventSaveData(_se5di);
			}
		}

		SyncSeasonEvent5Reward(_se5di, ref _e5sd);

		if (_e5sd != null && _reentrance == false)
		{
			mGame.mPlayer.EventEnterNum++;
			int id = _e5sd.ID;
			int no = mGame.mPlayer.EventEnterNum;
			int route = _routeDeepLink ? 1 : 0;

			int itemKind = mGame.mPlayer.LastBuyItemKind;
			int itemId = mGame.mPlayer.LastBuyItemID;
			long secondsAgo = DateTimeUtil.BetweenSeconds(mGame.mPlayer.LastBuyTime, DateTime.Now);
			if (itemKind == 0)
			{
				secondsAgo = 0L;
			}
			long telephoneNumber = mGame.mOptions.PurchaseCount;
			int lv = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel;
			int lf = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
			int restart = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;
			ServerCram.EventEnter(id, no, route, itemKind, itemId, secondsAgo, telephoneNumber, lv, lf, restart);
		}

		if (_se5di != null && _e5sd != null)
		{
			bool unlockNewWPpiece = false;
			bool isGetCCCookie = false;

			mGame.SetBeforeGainMedal();
			// Cookie gifts are granted first, based on the cookie count held before this entry.
			_cookieGift_list = AddSeasonEvent5CookieGiftItem(_se5di, _e5sd);
			foreach (GiftItem gi in _cookieGift_list)
			{
				if (gi.Kind == 9)
				{
					mGame.mPlayer.AddMedal(gi.Quantity, Def.MEDAL_GET_KIND.DUNGEON_CHOCOCHIP_COOKIE);
				}
				else if (mGame.Gift.IsPartner(gi) == true)
				{
					GetSeasonEventGiftPartner(gi);
				}
				else
				{
					mGame.AddGiftEvent(gi, Def.ITEM_GET_KIND.DUNGEON, _e5sd.ID);
				}
			}

			_mapGift_list = AddSeasonEvent5MapGiftItem(_se5di, _e5sd);
			foreach (GiftItem gi in _mapGift_list)
			{
				if (gi.Kind == 9)
				{
					mGame.mPlayer.AddMedal(gi.Quantity, Def.MEDAL_GET_KIND.DUNGEON_AMIDA);
				}
				else if (gi.Kind == 10)
				{
					// Kind 10 adds chocolate chip cookies and reports the gain together with the
					// save's cookie count. It also sets isGetCCCookie so that cookie rewards are
					// checked again afterwards.
					mGame.mPlayer.AddChocoChipCookie(gi.Quantity);
					ServerCram.GetCCCookie(_e5sd.LastPlayStageNo, _se5di.id, (int)Constants.COOKIE_HAVE_PLACE.EVENT5, gi.Quantity, _e5sd.CookieNum);
					isGetCCCookie = true;
				}
				else if (gi.Kind == 5 && gi.ItemKind == 5)
				{
					// Kind 5 with ItemKind 5 unlocks a wallpaper piece in the dungeon save instead
					// of adding an item.
					_e5sd.UnlockWallpaperPiece(gi.ItemID);
					unlockNewWPpiece = true;
				}
				else
				{
					mGame.AddGiftEvent(gi, Def.ITEM_GET_KIND.DUNGEON, _e5sd.ID);
				}
			}

			// The full wallpaper is unlocked and reported only when a piece was unlocked in this
			// pass and the completion check passes, so an already finished wallpaper is not
			// reported again on later entries.
			if (unlockNewWPpiece == true
				&& _e5sd.IsWallpaperCompleted(12) == true)
			{
				mGame.mPlayer.UnlockWallpaper(_se5di.DungeonWallpaperInfo.WallpaperID);

				int stage_no = _e5sd.LastPlayStageNo;
				int event_id = _e5sd.ID;
				int message_id = _e5sd.LastPlayPage;
				int root_no = _e5sd.LastPlayRootNo;
				int reward_wallpaper_kind = (int)WallpaperConstants.RewardWallpaperKind.NEW;
				int reward_wallpaper_id = _se5di.DungeonWallpaperInfo.WallpaperID;
				int total_chocochip_cookie_num = _e5sd.CookieNum;

				ServerCram.EventReward5(stage_no, event_id, message_id, root_no, reward_wallpaper_kind, reward_wallpaper_id, total_chocochip_cookie_num);
			}

			if (isGetCCCookie == true)
			{
				// Cookies gained from map gifts can reach new cookie rewards, so the cookie list
				// is built again and granted in the same entry.
				_afterCookieGift_list = AddSeasonEvent5CookieGiftItem(_se5di, _e5sd);
				foreach (GiftItem gi in _afterCookieGift_list)
				{
					if (gi.Kind == 9)
					{
						mGame.mPlayer.AddMedal(gi.Quantity, Def.MEDAL_GET_KIND.DUNGEON_CHOCOCHIP_COOKIE);
					}
					else if (mGame.Gift.IsPartner(gi) == true)
					{
						GetSeasonEventGiftPartner(gi);
					}
					else
					{
						mGame.AddGiftEvent(gi, Def.ITEM_GET_KIND.DUNGEON, _e5sd.ID);
					}
				}
			}
		}

		return is_first;
	}

	/// <summary>
	/// Mission mansion version of the preparation. No gifts are granted here; the caller runs
	/// MissionMansionRewardCheck on the returned info and save.
	/// </summary>
	private bool PrepareSeasonEventMissionMansion(ref SeasonEventInfo _ev, out SeasonEvent6DialogInfo _se6di, out Event6SaveData _e6sd, bool _reentrance, bool _routeDeepLink)
	{
		_se6di = _ev.GetSeasonEvent6DialogInfo();
		_e6sd = mGame.mPlayer.Event6SaveData;

		EventSaveData _esd = mGame.mPlayer.EventSaveData;
		Event2SaveData _e2sd = mGame.mPlayer.Event2SaveData;
		Event3SaveData _e3sd = mGame.mPlayer.Event3SaveData;
		Event4SaveData _e4sd = mGame.mPlayer.Event4SaveData;
		Event5SaveData _e5sd = mGame.mPlayer.Event5SaveData;

		bool _is_first = false;
		// The rebuild rule matches the other Prepare methods, and a rebuild here also clears the
		// EV6_REQUESTUP booster count to 0.
		if ((_esd != null
			|| _e2sd != null
			|| _e3sd != null
			|| _e4sd != null
			|| _e5sd != null)
			|| _e6sd == null
			|| _e6sd.ID != _se6di.id)
		{
			_e6sd = new Event6SaveData();
			_e6sd.ResetEventSaveData(_se6di);
			_is_first = true;
			mGame.mPlayer.EventEnterNum = 0;
			mGame.mPlayer.SetBoosterNum(Def.BOOSTER_KIND.EV6_REQUESTUP, 0);
		}
		// SyncInfo runs on every entry, kept or rebuilt, instead of the stage-count check used by
		// the other event types.
		_e6sd.SyncInfo(_se6di);
		SyncSeasonEvent6Reward(_se6di, ref _e6sd);

		if (_e6sd != null && _reentrance == false)
		{
			mGame.mPlayer.EventEnterNum++;
			int id = _e6sd.ID;
			int no = mGame.mPlayer.EventEnterNum;
			int route = _routeDeepLink ? 1 : 0;

			int itemKind = mGame.mPlayer.LastBuyItemKind;
			int itemId = mGame.mPlayer.LastBuyItemID;
			long secondsAgo = DateTimeUtil.BetweenSeconds(mGame.mPlayer.LastBuyTime, DateTime.Now);
			if (itemKind == 0)
			{
				secondsAgo = 0L;
			}
			long telephoneNumber = mGame.mOptions.PurchaseCount;
			int lv = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel;
			int lf = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
			int restart = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;
			ServerCram.EventEnter(id, no, route, itemKind, itemId, secondsAgo, telephoneNumber, lv, lf, restart);
		}
		return _is_first;
	}
}
