/*
 * Handles taps on the map screen's login lottery, season event, trial event, stamp bonus, special
 * sale, invite and back-key buttons, and the close callbacks of the dialogs they open. Most button
 * handlers follow one path: refuse unless IsStateMain is set and no marketing screen shows, check
 * that the button's JellyImageButton is enabled, start a game-info request with
 * Server_GetGameInfo, and move mState to a NETWORK_*_WAIT state. The matching
 * Network_On*GetGameInfo method returns early until GameMain.IsGetGameInfoDone is set, then opens
 * the dialog. If the request cannot start, mState is reset to WAIT and a network-error
 * ConfirmDialog is shown. Close callbacks undo the gray-out with the GrayIn or GrayIn2 coroutine,
 * clear the dialog fields and move mState to MAIN, INIT or UNLOAD_WAIT.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;

public partial class GameStateMap : GameState, IMapAvater
{
	/// <summary>
	/// Opens the login lottery after a fresh game-info fetch. A true result from Server_GetGameInfo
	/// parks the map in NETWORK_LOGIN_LOTTERTY_WAIT. A false result shows an OK-only network error
	/// dialog instead.
	/// </summary>
	public void OnLoginLotteryPushed(GameObject go)
	{
		if (!IsStateMain || IsShowingMarketingScreen)
		{
			return;
		}
		if (go == null)
		{
			return;
		}
		JellyImageButton component = go.GetComponent<JellyImageButton>();
		if (!component.IsEnable())
		{
			return;
		}
		if (mGame.Server_GetGameInfo())
		{
			mState.Change(STATE.NETWORK_LOGIN_LOTTERTY_WAIT);
			return;
		}
		JALTAROLog.I(string.Format("OnLoginLotteryPushed error"));
		// Resetting to WAIT before the dialog appears keeps further map input from being processed
		// while the error is on screen.
		mState.Reset(STATE.WAIT);
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
		string message = string.Format(Localization.Get("Network_Error_Desc"));
		mConfirmDialog.Init(Localization.Get("Network_Error_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
		mConfirmDialog.SetClosedCallback(OnNoticeErrorDialogClosed);
		mConfirmDialog.SetBaseDepth(70);
	}

	/// <summary>
	/// Shows the lottery only when event info carries a LoginLottery and mCockpit.UpdateLotteryIcon
	/// returns true. Every other outcome ends in an error dialog. If EventInfo or LoginLottery is
	/// null, flag stays false and the generic network text is used. If the lottery is disabled and
	/// the icon update returns false, the LoginLottery_StopError text is used.
	/// </summary>
	private void Network_OnLoginLotteryGetGameInfo()
	{
		if (!GameMain.IsGetGameInfoDone)
		{
			return;
		}
		JALTAROLog.I(string.Format("Network_OnLoginLotteryGetGameInfo"));
		mGame.mPlayer.LastGetGameInfo = global::System.DateTime.Now;
		bool flag = false;
		if (GameMain.EventInfo != null && GameMain.EventInfo.LoginLottery != null)
		{
			if (!GameMain.EventInfo.LoginLottery.Enabled)
			{
				flag = true;
			}
			bool flag2 = mCockpit.UpdateLotteryIcon();
			if (flag2)
			{
				LoginLotterySetting loginLottery = GameMain.EventInfo.LoginLottery;
				// The first delegate runs when the lottery closes: it undoes GrayOut2 and returns
				// to MAIN. The second delegate refreshes the anchors of both the cockpit and the
				// map.
				LoginLotteryController.Create(mRoot, loginLottery.BeginnerSeg, loginLottery.ExpartSeg, loginLottery.IsSpecialTime(), loginLottery.MovieNum, SingletonMonoBehaviour<GameMain>.Instance.GetRemoteTime(), 70, delegate
				{
					StartCoroutine("GrayIn2");
					mState.Change(STATE.MAIN);
				}, delegate
				{
					mCockpit.TempUpdateAnchor();
					TempUpdateAnchor();
				});
				StartCoroutine("GrayOut2");
				mState.Reset(STATE.WAIT);
				return;
			}
		}
		mState.Reset(STATE.WAIT);
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
		string message = ((!flag) ? string.Format(Localization.Get("Network_Error_Desc")) : Localization.Get("LoginLottery_StopError"));
		mConfirmDialog.Init(Localization.Get("Network_Error_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
		mConfirmDialog.SetClosedCallback(OnNoticeErrorDialogClosed);
		mConfirmDialog.SetBaseDepth(70);
	}

	/// <summary>
	/// The menu attention mark stays lit while mGame.mPlayer.UnlockComic.IsLookedAll returns false.
	/// </summary>
	private void MenuCheck()
	{
		if (mCockpit != null)
		{
			mCockpit.SetEnableMenuAttention(!mGame.mPlayer.UnlockComic.IsLookedAll());
		}
	}

	public void OnSeasonEventPushed(GameObject go)
	{
		DoSeasonEventPushed(go, false, false);
	}

	/// <summary>
	/// Returns true when the press was handled, either by opening a dialog or by entering the wait
	/// state. Returns false when it was refused. ignoreState skips the main-state guard.
	/// fromDeeplLink adds a visibility and unlock check before the request is made.
	/// </summary>
	private bool DoSeasonEventPushed(GameObject go, bool fromDeeplLink, bool ignoreState = false)
	{
		if (!ignoreState && (!IsStateMain || IsShowingMarketingScreen))
		{
			return false;
		}
		if (fromDeeplLink)
		{
			bool flag = mGame.IsUnlockEventAndSallShopTutorial();
			// Error text for a deep link: the lock texts when the tutorial unlock is missing.
			// Otherwise the network texts when the last game-info fetch failed, and otherwise the
			// generic season event texts.
			if (!mGame.IsSeasonEventButtonVisible() || !flag)
			{
				mState.Reset(STATE.WAIT);
				mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
				string empty = string.Empty;
				string empty2 = string.Empty;
				empty = string.Format(Localization.Get("SeasonEvent_Error_Title"));
				empty2 = string.Format(Localization.Get("SeasonEvent_Error_Desc"));
				if (!flag)
				{
					empty = string.Format(Localization.Get("SeasonEvent_Error_Lock_Title"));
					empty2 = string.Format(Localization.Get("SeasonEvent_Error_Lock_Desc"));
				}
				else
				{
					empty = string.Format(Localization.Get("SeasonEvent_Error_Title"));
					empty2 = string.Format(Localization.Get("SeasonEvent_Error_Desc"));
					if (!GameMain.IsGetGameInfoSucces)
					{
						empty2 = string.Format(Localization.Get("Network_Error_Desc"));
						empty = string.Format(Localization.Get("Network_Error_Title"));
					}
				}
				// These CLOSE_ONLY errors close through OnSpecialSaleDialogClosed, which returns
				// to MAIN without a GrayIn, because nothing was grayed out on this path.
				mConfirmDialog.Init(empty, empty2, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY);
				mConfirmDialog.SetClosedCallback(OnSpecialSaleDialogClosed);
				mConfirmDialog.SetBaseDepth(70);
				return true;
			}
		}
		// A deep link may pass a null button. The enabled check then runs only when a button
		// object exists.
		if (go != null)
		{
			JellyImageButton component = go.GetComponent<JellyImageButton>();
			if (!component.IsEnable())
			{
				return false;
			}
		}
		if (mGame.Server_GetGameInfo(true, false, true, true))
		{
			mState.Change(STATE.NETWORK_EVENT_WAIT);
			return true;
		}
		JALTAROLog.I(string.Format("OnSeasonEventPushed error"));
		mState.Reset(STATE.WAIT);
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
		string message = string.Format(Localization.Get("Network_Error_Desc"));
		mConfirmDialog.Init(Localization.Get("Network_Error_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
		mConfirmDialog.SetClosedCallback(OnNoticeErrorDialogClosed);
		mConfirmDialog.SetBaseDepth(70);
		return true;
	}

	/// <summary>
	/// Returns early until the fetch is done. It then stamps LastGetGameInfo whether or not the
	/// fetch succeeded and opens the season event dialog.
	/// </summary>
	private void Network_OnSeasonEventGetGameInfo()
	{
		if (!GameMain.IsGetGameInfoDone)
		{
			return;
		}
		JALTAROLog.I(string.Format("Network_OnSeasonEventGetGameInfo"));
		bool flag = false;
		mGame.mPlayer.LastGetGameInfo = global::System.DateTime.Now;
		if (flag)
		{
			mGame.Save();
		}
		mState.Reset(STATE.WAIT);
		CreateSeasonEventDialog(false);
	}

	public void OnTrialEventPushed(GameObject go)
	{
		DoTrialEventPushed(go, false);
	}

	/// <summary>
	/// Mirrors DoSeasonEventPushed but has no ignoreState bypass. It calls Server_GetGameInfo with
	/// a different flag set and waits in NETWORK_TRIAL_EVENT_WAIT. Its deep-link errors reuse the
	/// SeasonEvent localization keys.
	/// </summary>
	private bool DoTrialEventPushed(GameObject go, bool fromDeeplLink)
	{
		if (!IsStateMain || IsShowingMarketingScreen)
		{
			return false;
		}
		if (fromDeeplLink)
		{
			bool flag = mGame.IsUnlockEventAndSallShopTutorial();
			if (!mGame.IsTrialEventButtonVisible() || !flag)
			{
				mState.Reset(STATE.WAIT);
				mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
				string empty = string.Empty;
				string empty2 = string.Empty;
				empty = string.Format(Localization.Get("SeasonEvent_Error_Title"));
				empty2 = string.Format(Localization.Get("SeasonEvent_Error_Desc"));
				if (!flag)
				{
					empty = string.Format(Localization.Get("SeasonEvent_Error_Lock_Title"));
					empty2 = string.Format(Localization.Get("SeasonEvent_Error_Lock_Desc"));
				}
				else
				{
					empty = string.Format(Localization.Get("SeasonEvent_Error_Title"));
					empty2 = string.Format(Localization.Get("SeasonEvent_Error_Desc"));
					if (!GameMain.IsGetGameInfoSucces)
					{
						empty2 = string.Format(Localization.Get("Network_Error_Desc"));
						empty = string.Format(Localization.Get("Network_Error_Title"));
					}
				}
				mConfirmDialog.Init(empty, empty2, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY);
				mConfirmDialog.SetClosedCallback(OnSpecialSaleDialogClosed);
				mConfirmDialog.SetBaseDepth(70);
				return true;
			}
		}
		if (go != null)
		{
			JellyImageButton component = go.GetComponent<JellyImageButton>();
			if (!component.IsEnable())
			{
				return false;
			}
		}
		if (mGame.Server_GetGameInfo(false, true, true, true))
		{
			mState.Change(STATE.NETWORK_TRIAL_EVENT_WAIT);
			return true;
		}
		JALTAROLog.I(string.Format("OnTrialEventPushed error"));
		mState.Reset(STATE.WAIT);
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
		string message = string.Format(Localization.Get("Network_Error_Desc"));
		mConfirmDialog.Init(Localization.Get("Network_Error_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
		mConfirmDialog.SetClosedCallback(OnNoticeErrorDialogClosed);
		mConfirmDialog.SetBaseDepth(70);
		return true;
	}

	public void OnStampBonusPushed(GameObject go)
	{
		DoStampBonusPushed(go, false);
	}

	/// <summary>
	/// fromTutorial jumps straight to NETWORK_STAMP_BONUS_WAIT, with no main-state guard and no
	/// fetch.
	/// </summary>
	public void DoStampBonusPushed(GameObject go, bool fromTutorial)
	{
		if (fromTutorial)
		{
			mState.Change(STATE.NETWORK_STAMP_BONUS_WAIT);
		}
		else
		{
			if (!IsStateMain || IsShowingMarketingScreen)
			{
				return;
			}
			if (mGame.Server_GetGameInfo(false, false, false, true))
			{
				mState.Change(STATE.NETWORK_STAMP_BONUS_WAIT);
				return;
			}
			// When the fetch cannot start, a stamp bonus entry from GetStampBonusList still allows
			// the dialog to open from that data. The error dialog appears only when both the fetch
			// and this lookup fail.
			DailyCampaignEntry stampBonus;
			mGame.GetStampBonusList(out stampBonus, true);
			if (stampBonus != null)
			{
				mState.Change(STATE.NETWORK_STAMP_BONUS_WAIT);
				return;
			}
			JALTAROLog.I(string.Format("OnStampBonusPushed error"));
			mState.Reset(STATE.WAIT);
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
			string message = string.Format(Localization.Get("Network_Error_Desc"));
			mConfirmDialog.Init(Localization.Get("Network_Error_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
			mConfirmDialog.SetClosedCallback(OnNoticeErrorDialogClosed);
			mConfirmDialog.SetBaseDepth(70);
		}
	}

	/// <summary>
	/// Reward must hold at least four values. Index 0 is the gift kind, 1 the item kind, 2 the item
	/// ID and 3 the quantity.
	/// </summary>
	public void OnInvitePHXPushed(GameObject go)
	{
		if (!IsStateMain || IsShowingMarketingScreen)
		{
			return;
		}
		InvitePHXSetting pHXInviteSetting = GameMain.GetPHXInviteSetting();
		if (pHXInviteSetting == null)
		{
			return;
		}
		StartCoroutine("GrayOut");
		mState.Reset(STATE.WAIT);
		string storeURL_Android = pHXInviteSetting.StoreURL_Android;
		int iD = pHXInviteSetting.ID;
		int num = pHXInviteSetting.Reward[0];
		int num2 = pHXInviteSetting.Reward[1];
		int num3 = pHXInviteSetting.Reward[2];
		int num4 = pHXInviteSetting.Reward[3];
		// The store page is opened and the gift is added locally at the same moment.
		// ServerCram.PHXInvite is then told the ID and quantity, and the ID is recorded as
		// LastGetRewardPHXInviteID.
		Application.OpenURL(storeURL_Android);
		GiftItem giftItem = new GiftItem();
		giftItem.FromName = Localization.Get("PHX_Invite_GiftMessage");
		giftItem.GiftKind = (GiftKind)num;
		giftItem.ItemKind = num2;
		giftItem.ItemID = num3;
		giftItem.Quantity = num4;
		mGame.AddGiftLocal(giftItem, Def.ITEM_GET_KIND.PHX_INVITE);
		ServerCram.PHXInvite(iD, num4, 1, null);
		mGame.mPlayer.LastGetRewardPHXInviteID = iD;
		CharlieMessageListDialog charlieMessageListDialog = Util.CreateGameObject("CharlieMessageDialog", mRoot).AddComponent<CharlieMessageListDialog>();
		charlieMessageListDialog.Init(Localization.Get("PHX_Invite_GetRewardDesc"), 0f, -90f, false, true);
		charlieMessageListDialog.SetBaseDepth(70);
		// The message dialog's close undoes the GrayOut started above and returns to MAIN.
		charlieMessageListDialog.SetClosedCallback(delegate
		{
			StartCoroutine("GrayIn");
			mState.Change(STATE.MAIN);
		});
	}

	private void Network_OnTrialEventGetGameInfo()
	{
		if (!GameMain.IsGetGameInfoDone)
		{
			return;
		}
		JALTAROLog.I(string.Format("Network_OnTrialEventGetGameInfo"));
		bool flag = false;
		mGame.mPlayer.LastGetGameInfo = global::System.DateTime.Now;
		if (flag)
		{
			mGame.Save();
		}
		mState.Reset(STATE.WAIT);
		CreateTrialEventDialog(false);
	}

	/// <summary>
	/// Unlike the season and trial handlers, this one stamps LastGetGameInfo only when the fetch
	/// succeeded. It still opens the stamp bonus dialog after a failed fetch.
	/// </summary>
	private void Network_OnStampBonusGetGameInfo()
	{
		if (!GameMain.IsGetGameInfoDone)
		{
			return;
		}
		JALTAROLog.I(string.Format("Network_OnStampBonusGetGameInfo"));
		if (GameMain.IsGetGameInfoSucces)
		{
			mGame.mPlayer.LastGetGameInfo = global::System.DateTime.Now;
		}
		mState.Reset(STATE.WAIT);
		CreateStampBonusDialog(false);
	}

	public void OnSpecialSalePushed(GameObject go)
	{
		DoSpecialSalePushed(go, false);
	}

	/// <summary>
	/// The order of checks differs by route. A normal press requires an enabled button before the
	/// store check. A deep link runs the store check first, so an expired or locked sale shows its
	/// dialog even when go is null. It requires the button only after the store check passes.
	/// </summary>
	public bool DoSpecialSalePushed(GameObject go, bool fromDeepLink)
	{
		if (!IsStateMain || IsShowingMarketingScreen)
		{
			return false;
		}
		if (!fromDeepLink)
		{
			if (go == null)
			{
				return false;
			}
			JellyImageButton component = go.GetComponent<JellyImageButton>();
			if (!component.IsEnable())
			{
				return false;
			}
		}
		if (!mGame.IsSpecialStoreEnable())
		{
			mState.Reset(STATE.WAIT);
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
			string empty = string.Format(Localization.Get("SpecialSale_TimeOut_Title"));
			string empty2 = string.Format(Localization.Get("SpecialSale_TimeOut_Desc"));
			Def.SpotlightSaleStatus specialSaleStatus = mGame.GetSpecialSaleStatus();
			// NOT_TUTORIAL_END selects the lock texts. Every other status keeps the timeout texts.
			if (specialSaleStatus != Def.SpotlightSaleStatus.NOT_TUTORIAL_END)
			{
				empty2 = string.Format(Localization.Get("SpecialSale_TimeOut_Desc"));
			}
			else
			{
				empty = string.Format(Localization.Get("SpotlightSale_Lock_Title"));
				empty2 = string.Format(Localization.Get("SpotlightSale_Lock_Desc"));
			}
			mConfirmDialog.Init(empty, empty2, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY);
			mConfirmDialog.SetClosedCallback(OnSpecialSaleDialogClosed);
			mConfirmDialog.SetBaseDepth(70);
			return true;
		}
		if (fromDeepLink)
		{
			if (go == null)
			{
				return false;
			}
			JellyImageButton component2 = go.GetComponent<JellyImageButton>();
			if (!component2.IsEnable())
			{
				return false;
			}
		}
		StartCoroutine("GrayOut");
		mState.Reset(STATE.WAIT);
		SpecialStoreDialog.Route route = SpecialStoreDialog.Route.Normal;
		if (fromDeepLink)
		{
			route = SpecialStoreDialog.Route.Deeplink;
		}
		SpecialStoreDialog specialStoreDialog = Util.CreateGameObject("SpecialStoreDialog", mRoot).AddComponent<SpecialStoreDialog>();
		// On close, any pending deep link is handled before the gray-out is undone and the state
		// returns to MAIN.
		specialStoreDialog.Init(delegate
		{
			HandleDeepLink();
			StartCoroutine("GrayIn");
			mState.Change(STATE.MAIN);
		}, route);
		return true;
	}

	/// <summary>
	/// Shared close handler for the CLOSE_ONLY error dialogs. It drops the dialog reference and
	/// returns to MAIN.
	/// </summary>
	private void OnSpecialSaleDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmDialog = null;
		mState.Change(STATE.MAIN);
	}

	/// <summary>
	/// Refreshes purchase segments at most once per 480 minutes, and only when EventInfo and its
	/// PartitionInfo are present. For example, a last check 420 minutes ago is skipped, while one
	/// 480 minutes ago runs.
	/// </summary>
	private void UpdatePurchaseUserSegment()
	{
		if (GameMain.EventInfo == null)
		{
			return;
		}
		if (GameMain.EventInfo.PartitionInfo == null)
		{
			return;
		}
		long num = DateTimeUtil.BetweenMinutes(mGame.mPlayer.mLastCheckPurchaseSegment, global::System.DateTime.Now);
		long num2 = 8 * 60;
		JALTAROLog.I(string.Format("PurchaseUserSegmentCheck : {0}/{1}", num, num2));
		if (num2 <= 0 || num >= num2)
		{
			long storeSum = 0L;
			long shop1 = 0L;
			long shop2 = 0L;
			long allIapVol = 0L;
			long monthlyIapVol = 0L;
			int allEntryNumberDefine = 30;
			int daySpan = 0;
			// mLastCheckPurchaseSegment is stamped only when AcquireConsumerStatus succeeds, so a
			// failure is retried on the next call. The long totals are cast to int before being
			// passed on.
			if (GameMain.AcquireConsumerStatus(out allEntryNumberDefine, out daySpan, out storeSum, out shop1, out shop2, out allIapVol, out monthlyIapVol))
			{
				GameMain.UpdatePurchaseSegment((int)storeSum, (int)shop1, (int)shop2);
				GameMain.UpdateMonthlyPurchaseSegment((int)monthlyIapVol);
				mGame.mPlayer.mLastCheckPurchaseSegment = global::System.DateTime.Now;
				JALTAROLog.I(string.Format("PurchaseUserSegmentCheck : iapVol:{0} allIapVol:{1}", storeSum, shop2));
			}
		}
		else
		{
			JALTAROLog.I("PurchaseUserSegmentCheck skip.");
		}
	}

	public void OnStarCompPushed(GameObject go)
	{
		if (!IsStateMain || IsShowingMarketingScreen)
		{
		}
	}

	/// <summary>
	/// The back-key dialog uses depth 65, below the 70 used by the error dialogs. Cancelling
	/// returns to MAIN, and the exit button calls OnExit(true).
	/// </summary>
	public void OnBackKeyPushed()
	{
		if (IsStateMain && !IsShowingMarketingScreen)
		{
			mState.Reset(STATE.WAIT);
			BackKeyDialog backKeyDialog = Util.CreateGameObject("BackKeyDialog", mRoot).AddComponent<BackKeyDialog>();
			backKeyDialog.Init(Localization.Get("MapBackKey_Desc"), OnBackKeyDialogClosed, OnBackKeyDialogExitPushed);
			backKeyDialog.SetBaseDepth(65);
		}
	}

	public void OnBackKeyDialogClosed()
	{
		mState.Change(STATE.MAIN);
	}

	public void OnBackKeyDialogExitPushed()
	{
		OnExit(true);
	}

	/// <summary>
	/// Clears the purchase place, undoes the gray-out and handles any pending deep link. When
	/// LastRewardBonusTime still equals DateTimeUtil.UnitTimeEpoch, the map goes to
	/// NETWORK_PROLOGUE instead of MAIN.
	/// </summary>
	public void OnPurchaseDialogClosed()
	{
		SingletonMonoBehaviour<GameMain>.Instance.PurchasePlace = (int)Def.PURCHASE_PLACE.NONE;
		StartCoroutine("GrayIn");
		HandleDeepLink();
		mPurchaseDialog = null;
		if (mGame.mPlayer.LastRewardBonusTime == DateTimeUtil.UnitTimeEpoch)
		{
			mState.Change(STATE.NETWORK_PROLOGUE);
		}
		else
		{
			mState.Change(STATE.MAIN);
		}
		mCockpit.DoUpdateGemCampeignAttention(false);
	}

	public void OnHeartDialogClosed(BuyHeartDialog.SELECT_ITEM i)
	{
		StartCoroutine("GrayIn");
		mState.Change(STATE.MAIN);
	}

	public void OnMyPageDialogClosed()
	{
		// BGMPath is read before mMyPageDialog is nulled. Reversing these two steps would
		// dereference null.
		StartCoroutine(UnloadMyPageSound(mMyPageDialog.BGMPath, 0));
		mMyPageDialog = null;
	}

	/// <summary>
	/// Each step finishes before the next one starts: force-unload the page BGM, wait for
	/// Resources.UnloadUnusedAssets, then wait for the whole GrayIn coroutine. Only after that does
	/// the menu BGM restart. A pending partner page tutorial sends the map to INIT and clears the
	/// flag; otherwise it goes to MAIN.
	/// </summary>
	public IEnumerator UnloadMyPageSound(string lastBgmPath, int channel)
	{
		if (mGame.mNeedReplayBGMAtMap)
		{
			mGame.Sound.UnloadSoundResoueceForce(lastBgmPath, channel);
			mGame.Sound.UnloadSoundResources();
		}
		yield return Resources.UnloadUnusedAssets();
		yield return StartCoroutine("GrayIn");
		if (mGame.mNeedReplayBGMAtMap)
		{
			mGame.Sound.PlayMusic(Res.SOUND_INDEX.BGM_MENU, 0);
			mGame.Sound.SetMusicVolume(1f);
		}
		if (mPlayPartnerPageTutorial)
		{
			mPlayPartnerPageTutorial = false;
			mState.Change(STATE.INIT);
		}
		else
		{
			mState.Change(STATE.MAIN);
		}
	}

	/// <summary>
	/// The BGM files unloaded here are a fixed list of paths. When the partner tutorial is
	/// incomplete but a partner arrived in the modified gifts, mGetParterInEvent is set and the map
	/// goes to INIT rather than MAIN.
	/// </summary>
	public IEnumerator UnloadEventSound()
	{
		if (mGame.mNeedReplayBGMAtMap)
		{
			mGame.Sound.UnloadSoundResoueceForce("Sound/bgmDungeon.mp3");
			mGame.Sound.UnloadSoundResoueceForce("Sound/event3.mp3");
			mGame.Sound.UnloadSoundResoueceForce("Sound/event2.mp3");
			mGame.Sound.UnloadSoundResoueceForce("Sound/event1.mp3");
			mGame.Sound.UnloadSoundResources();
		}
		yield return Resources.UnloadUnusedAssets();
		if (mGame.mNeedReplayBGMAtMap)
		{
			mGame.Sound.PlayMusic(Res.SOUND_INDEX.BGM_MENU, 0);
			mGame.Sound.SetMusicVolume(1f);
		}
		if (!mGame.mPlayer.IsPartnerTutorialCompleted() && mGame.mPlayer.IsPartnerInModifiedGift())
		{
			mGetParterInEvent = true;
			mState.Change(STATE.INIT);
		}
		else
		{
			mState.Change(STATE.MAIN);
		}
	}

	/// <summary>
	/// The event type is read before mGame.mEventInfo is cleared. Bingo, rally, treasure, dungeon
	/// and mission mansion events undo the GrayIn2 variant; other types, and a missing event info,
	/// use GrayIn. The state change is left to UnloadEventSound.
	/// </summary>
	public void OnSeasonEventDialogClosed()
	{
		if (mGame.mEventInfo != null)
		{
			switch (mGame.mEventInfo.eventBaseInfo.EventType)
			{
			case SeasonEventType.BINGO:
			case SeasonEventType.RALLY:
			case SeasonEventType.TREASURE:
			case SeasonEventType.DUNGEON:
			case SeasonEventType.MISSIONMANSION:
				StartCoroutine("GrayIn2");
				break;
			default:
				StartCoroutine("GrayIn");
				break;
			}
		}
		else
		{
			StartCoroutine("GrayIn");
		}
		mGame.mEventInfo = null;
		mSeasonEventDialog = null;
		mSeasonEvent2Dialog = null;
		mSeasonEvent3Dialog = null;
		mCollaboPackage = null;
		mSeasonEvent5Dialog = null;
		mSeasonEvent6Dialog = null;
		StartCoroutine(UnloadEventSound());
	}

	public IEnumerator UnloadTrialEventSound()
	{
		if (mGame.mNeedReplayBGMAtMap)
		{
			mGame.Sound.UnloadSoundResoueceForce("Sound/bgmMountain.mp3");
			mGame.Sound.UnloadSoundResoueceForce("Sound/bgmPlanet.mp3");
			mGame.Sound.UnloadSoundResources();
		}
		yield return Resources.UnloadUnusedAssets();
		if (mGame.mNeedReplayBGMAtMap)
		{
			mGame.Sound.PlayMusic(Res.SOUND_INDEX.BGM_MENU, 0);
			mGame.Sound.SetMusicVolume(1f);
		}
		mState.Change(STATE.MAIN);
	}

	/// <summary>
	/// GrayIn2 is used when trial event info is still set. The state change to MAIN happens in
	/// UnloadTrialEventSound, after the assets are unloaded.
	/// </summary>
	public void OnTrialEventDialogClosed()
	{
		if (mGame.mTrialEventInfo != null)
		{
			StartCoroutine("GrayIn2");
		}
		else
		{
			StartCoroutine("GrayIn");
		}
		mGame.mTrialEventInfo = null;
		mTrialEventDialog = null;
		mTrialEvent2Dialog = null;
		mTrialEvent3Dialog = null;
		mTrialEvent4Dialog = null;
		StartCoroutine(UnloadTrialEventSound());
		MenuCheck();
	}

	/// <summary>
	/// An auto-opened dialog returns to INIT, and a manual one returns to MAIN. When isPlay is set
	/// and the highest playable level lies on another map page, the map switches to UNLOAD_WAIT. In
	/// that case mMapSelect is the page number plus one; for example, MapNumber 3 gives mMapSelect
	/// 4.
	/// </summary>
	public void OnStampBonusDialogClosed(int evID, bool isPlay)
	{
		if (mGame.mStampBonusInfo != null)
		{
			StartCoroutine("GrayIn2");
		}
		else
		{
			StartCoroutine("GrayIn");
		}
		if (mIsAutoOpenStampBonusDialog)
		{
			mIsAutoOpenStampBonusDialog = false;
			mState.Change(STATE.INIT);
		}
		else
		{
			mState.Change(STATE.MAIN);
		}
		mGame.mIsAutoOpenStampBonusLevelInfo = isPlay;
		if (isPlay)
		{
			int num = mGame.mPlayer.MapNumber(mGame.mPlayer.PlayableMaxLevel);
			if (num != mCurrentPage)
			{
				mGame.mMapSelect = num + 1;
				mGame.Sound.StopMusic(0, 0.5f);
				mGameState.SetNextGameState(GameStateMain.GAME_STATE.MAP);
				mState.Change(STATE.UNLOAD_WAIT);
			}
		}
		else if (mGame.mPlayer.IsBeginnerStampBonusCompleted(evID))
		{
			mGame.TermBeginnerStampBonus(true, true);
		}
	}

	/// <summary>
	/// Returns true only when it auto-opens the stamp bonus dialog. In that case
	/// mIsAutoOpenStampBonusDialog makes the close handler return to INIT.
	/// </summary>
	public bool StampBonusRewardAndPeriodCheck()
	{
		mGame.mWaitBeginnerStampBonusPeriodReward = false;
		StampBonusSaveData stampBonusSaveData = mGame.mPlayer.StampBonusSaveData;
		if (stampBonusSaveData == null)
		{
			return false;
		}
		DailyCampaignEntry stampBonus;
		// When no stamp bonus is currently enabled, the cached mStampBonusInfo is used instead. A
		// beginner bonus that is not yet completed is then flagged as waiting for its period
		// reward.
		if (!mGame.IsStampBonusEnabled(out stampBonus))
		{
			stampBonus = mGame.mStampBonusInfo;
			if (stampBonus != null && stampBonusSaveData != null && stampBonusSaveData.IsBeginner() && !stampBonusSaveData.IsStampCompleted)
			{
				mGame.mWaitBeginnerStampBonusPeriodReward = true;
			}
		}
		// Without a cleared stage, with the stamps completed, or with no entry, the beginner bonus
		// is terminated only when flagged, or when there is no entry and the save data is a
		// beginner one with a period. The dialog auto-opens only when the saved ID matches the
		// entry ID.
		if (!stampBonusSaveData.IsClearStage || stampBonusSaveData.IsStampCompleted || stampBonus == null)
		{
			if (mGame.mWaitBeginnerStampBonusPeriodReward || (stampBonus == null && stampBonusSaveData.IsBeginner() && stampBonusSaveData.HasPeriod()))
			{
				mGame.mWaitBeginnerStampBonusPeriodReward = false;
				mGame.TermBeginnerStampBonus(false, stampBonus != null || mCockpit.mDisplayedBeginnerStampBonusButtonOnce);
			}
		}
		else if (stampBonusSaveData.ID == stampBonus.ID)
		{
			mState.Reset(STATE.WAIT);
			mIsAutoOpenStampBonusDialog = true;
			CreateStampBonusDialog(true);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Fires once, at exactly ClearLevel 1500. The tutorial flag is set before the dialog opens, so
	/// later calls return false.
	/// </summary>
	public bool Stage1500Check()
	{
		if (!mGame.mPlayer.IsTutorialCompleted(Def.TUTORIAL_INDEX.SPECIAL_STAGE_14_CLEAR) && mGame.mPlayer.ClearLevel == 1500)
		{
			mState.Change(STATE.WAIT);
			mGame.mPlayer.TutorialComplete(Def.TUTORIAL_INDEX.SPECIAL_STAGE_14_CLEAR);
			SpecialStageRewardDialog specialStageRewardDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<SpecialStageRewardDialog>();
			specialStageRewardDialog.InitStage1500();
			specialStageRewardDialog.SetClosedCallback(delegate
			{
				mState.Change(STATE.INIT);
			});
			specialStageRewardDialog.SetBaseDepth(70);
			return true;
		}
		return false;
	}

	/// <summary>
	/// With forceReturnTitle, the notice's close leads to OnTitleReturnMessageClosed, which sends
	/// the game to TITLE through UNLOAD_WAIT, with no GrayIn on that path. Otherwise the mail
	/// attention is refreshed and the map returns to MAIN.
	/// </summary>
	public void OnGiftDialogClosed(bool forceReturnTitle)
	{
		if (forceReturnTitle)
		{
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
			mConfirmDialog.Init(Localization.Get("Gift_AferReturnTitle"), Localization.Get("Gift_AferReturnDesc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
			mConfirmDialog.SetClosedCallback(OnTitleReturnMessageClosed);
		}
		else
		{
			if (mCockpit != null)
			{
				mCockpit.SetEnableMailAttention(mGame.mPlayer.HasModifiedGifts());
			}
			StartCoroutine("GrayIn");
			mState.Change(STATE.MAIN);
		}
		mGiftDialog = null;
	}

	public void OnTitleReturnMessageClosed(ConfirmDialog.SELECT_ITEM i)
	{
		mGame.Sound.StopMusic(0, 0.5f);
		mGameState.SetNextGameState(GameStateMain.GAME_STATE.TITLE);
		mState.Change(STATE.UNLOAD_WAIT);
	}

	/// <summary>
	/// Makes no state change here. After the gray-out is undone, control is handed to the
	/// TutorialWaitCockpitOpned coroutine.
	/// </summary>
	public void OnTutorialGiftDialogClosed(bool forceReturnTitle)
	{
		if (mCockpit != null)
		{
			mCockpit.SetEnableMailAttention(mGame.mPlayer.HasModifiedGifts());
		}
		StartCoroutine("GrayIn");
		StartCoroutine(TutorialWaitCockpitOpned());
		mGiftDialog = null;
	}

	/// <summary>
	/// mPresentBox.itemIndex selects the accessory. An animated accessory plays its open effect on
	/// the page at ring index 0 and waits in ACCESSORIEOPEN_WAIT. Any other accessory returns to
	/// INIT.
	/// </summary>
	public void OnUnlockCollectionDialogClosed()
	{
		StartCoroutine("GrayIn");
		if (mGame.mAccessoryData[mPresentBox.itemIndex].IsAnimationAccessory())
		{
			mPage[GetRingIndex(0)].StartAccessoryOpenEffect(mPresentBox.itemIndex);
			mState.Change(STATE.ACCESSORIEOPEN_WAIT);
		}
		else
		{
			mState.Change(STATE.INIT);
		}
	}

	public void OnEventRewardDialogClosed()
	{
		StartCoroutine("GrayIn");
		mState.Change(STATE.INIT);
	}

	/// <summary>
	/// Ignored while a level info dialog exists. During the PROLOGUE_AFTER tutorial the main-state
	/// guard is skipped, and the tutorial message and arrow are removed. The two wallpaper
	/// tutorials keep the guard, and other tutorials pass without it.
	/// </summary>
	public void OnStageButtonPushed(int stage)
	{
		if (mLevelInfo != null)
		{
			return;
		}
		if (mGame.mTutorial.IsTutorialPlaying())
		{
			if (mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.PROLOGUE_AFTER)
			{
				mTutorialMessage.Close();
				mGame.mTutorial.DeleteTutorialArrow();
			}
			else if (mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.WALL_PAPER_FIRST_0 || mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.WALL_PAPER_SAVE_0)
			{
				if (!IsStateMain || IsShowingMarketingScreen)
				{
					return;
				}
			}
		}
		else if (!IsStateMain || IsShowingMarketingScreen)
		{
			return;
		}
		DailyCampaignEntry stampBonus;
		// Outside event and trial modes, an enabled stamp bonus whose ID matches the saved one is
		// cached in mStampBonusInfo before the stage starts.
		if (!mGame.mEventMode && !mGame.mTrialEventMode && mGame.mStampBonusInfo == null && mGame.IsStampBonusEnabled(out stampBonus) && mGame.mPlayer.StampBonusSaveData != null && mGame.mPlayer.StampBonusSaveData.ID == stampBonus.ID)
		{
			mGame.mStampBonusInfo = stampBonus;
		}
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_BUTTON);
		StartCoroutine("GrayOut");
		StartCoroutine(StartStage(mRoot, stage, 0, 0, 0));
	}

	/// <summary>
	/// Has no main-state guard; only an open level info dialog blocks it. groot is passed to
	/// StartStage as the parent, and noticeStageNo is also kept in mNoticeStageNo.
	/// </summary>
	public void OnEventStageButtonPushed(int stage, int displayStageNumber, int limitTimeOrMoves, int noticeStageNo = 0, GameObject groot = null)
	{
		if (!(mLevelInfo != null))
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_BUTTON);
			mNoticeStageNo = noticeStageNo;
			StartCoroutine(StartStage(groot, stage, displayStageNumber, limitTimeOrMoves, noticeStageNo));
		}
	}
}
