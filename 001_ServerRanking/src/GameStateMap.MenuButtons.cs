/*
 * Handles the map screen's menu and cockpit buttons by opening dialogs for the main menu, partner
 * select, collection, gifts, medal store, help, options, wallpaper, comics, purchases and hearts,
 * and steers the map state machine around them. Most entry points check that the map is in its
 * main state with no marketing screen showing. They then start the GrayOut coroutine and reset the
 * state to WAIT, so no other map input is handled while a dialog is open. Each dialog's closed
 * callback undoes this, usually by starting GrayIn and changing back to MAIN, or to INIT when a
 * tutorial has to be re-evaluated. Notice and medal store first request game info and wait in a
 * network state until a separate handler sees the request done, falling back to a shared
 * network-error ConfirmDialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GameStateMap : GameState, IMapAvater
{
	/// <summary>
	/// If the player has a pending shuffle-to-gem count, shows a character message with that count,
	/// parks the state in WAIT and clears the count at once, so the message appears only once.
	/// Returns true when the message was shown, false when the count is zero or less.
	/// </summary>
	private bool MoveShuffleToGem()
	{
		if (mGame.mPlayer.Shuffle2GemNum > 0)
		{
			mCharlieMessage = Util.CreateGameObject("CharMessageDialog", mAnchorBottom.gameObject).AddComponent<CharlieMessageDialog>();
			mCharlieMessage.Init(string.Format(Localization.Get("ShuffleToGem"), mGame.mPlayer.Shuffle2GemNum), 120f, -90f, true);
			mCharlieMessage.SetBaseDepth(55);
			mCharlieMessage.SetClosedCallback(OnCharlieMessageFinished);
			mState.Change(GameStateMap.STATE.WAIT);
			mGame.mPlayer.ClearShuffle2GemNum();
			return true;
		}
		return false;
	}

	public void OnCharlieMessageFinished(CharlieMessageDialog.SELECT_ITEM a_item)
	{
		// Goes to INIT rather than MAIN, so the map's start-up checks run again after the message
		// closes.
		mState.Change(GameStateMap.STATE.INIT);
	}

	public void OnMenuIconPushed()
	{
		DoMenuIconPushed();
	}

	public void DoMenuIconPushed(Def.TUTORIAL_INDEX tutorial = Def.TUTORIAL_INDEX.NONE)
	{
		// OnTutorialOptionPushed is evaluated first; when it returns true the menu is not opened
		// at all.
		if (OnTutorialOptionPushed() || !IsStateMain || IsShowingMarketingScreen)
		{
			return;
		}
		// GrayOut plus a WAIT reset blocks map input; every branch below either restores MAIN or
		// hands the grayed screen to the next dialog, whose close callback starts GrayIn.
		StartCoroutine("GrayOut");
		mState.Reset(GameStateMap.STATE.WAIT, true);
		View_MainMenu mainMenu = View_MainMenu.Create(mRoot, 70, delegate(View_MainMenu.ButtonType pushButton)
		{
			// Every selection, including ones that fall to the default branch, is reported before
			// it is acted on.
			ServerCram.MainMenuMove((int)pushButton, null);
			switch (pushButton)
			{
			case View_MainMenu.ButtonType.MyData:
				GoMyData();
				break;
			case View_MainMenu.ButtonType.PartnerSelect:
				// The tutorial flag is true only when the menu was opened for that specific
				// tutorial step.
				GoPartnerSelect(tutorial == Def.TUTORIAL_INDEX.PARTNER_SELECT_IN_MAP_1);
				break;
			case View_MainMenu.ButtonType.WallPaper:
				GoWallpaper();
				break;
			case View_MainMenu.ButtonType.Ranking:
				GoRanking(true);
				break;
			case View_MainMenu.ButtonType.Collection:
				GoCollection(tutorial == Def.TUTORIAL_INDEX.COLLECTION_MAINMENU);
				break;
			case View_MainMenu.ButtonType.MapSelect:
				GoMapSelect();
				break;
			case View_MainMenu.ButtonType.Option:
				GoOption();
				break;
			case View_MainMenu.ButtonType.Help:
				GoHelp();
				break;
			case View_MainMenu.ButtonType.Infomation:
				// Unlike the other branches, GrayIn starts here before GoNotice, because GoNotice
				// may only switch to a network wait state or show an error dialog.
				StartCoroutine("GrayIn");
				GoNotice();
				break;
			case View_MainMenu.ButtonType.Title:
				GoExit();
				break;
			case View_MainMenu.ButtonType.ComicList:
				GoComicList();
				break;
			default:
				// Any other button, such as closing the menu, restores the map without opening
				// anything.
				StartCoroutine("GrayIn");
				mState.Change(GameStateMap.STATE.MAIN);
				break;
			}
		});
		if (tutorial != Def.TUTORIAL_INDEX.NONE)
		{
			mainMenu.SetTutorial(tutorial);
		}
	}

	public void OnMedalHelpPushed()
	{
		DoMedalHelpPushed();
	}

	/// <summary>
	/// Returns true only when the help dialog was opened.
	/// </summary>
	private bool DoMedalHelpPushed()
	{
		if (!IsStateMain || IsShowingMarketingScreen)
		{
			return false;
		}
		StartCoroutine("GrayOut");
		mState.Reset(GameStateMap.STATE.WAIT, true);
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
		string desce = string.Format(Localization.Get("MedalHelpConfirm_Desce"));
		mConfirmDialog.Init(Localization.Get("MedalHelpConfirm_Title"), desce, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
		mConfirmDialog.SetClosedCallback(OnMedalHelpDialogClosed);
		mConfirmDialog.SetBaseDepth(70);
		return true;
	}

	private void OnMedalHelpDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmDialog = null;
		StartCoroutine("GrayIn");
		mState.Change(GameStateMap.STATE.MAIN);
	}

	public void OnSDPushed()
	{
		// Opens the purchase dialog through DoSDPushed with fromForceDisp false, so the
		// force-display flag is not set.
		GameMain.Instance.PurchasePlace = 0;
		DoSDPushed(false);
	}

	private bool DoSDPushed(bool fromForceDisp)
	{
		if (!IsStateMain || IsShowingMarketingScreen)
		{
			return false;
		}
		StartCoroutine("GrayOut");
		mState.Reset(GameStateMap.STATE.WAIT, true);
		mPurchaseDialog = Util.CreateGameObject("PurchaseDialog", mRoot).AddComponent<PurchaseDialog>();
		mPurchaseDialog.SetClosedCallback(OnPurchaseDialogClosed);
		if (fromForceDisp)
		{
			mPurchaseDialog.SetForceDispFlag();
		}
		return true;
	}

	/// <summary>
	/// Animates the dollar counter from its value before the latest change to the current value.
	/// Example: Dollar 150, oldSD 100, resultSD 130 gives src 150 - 30 = 120, so the dialog counts
	/// from 120 up to 150.
	/// </summary>
	public IEnumerator SDUpDownEffect()
	{
		int src = mGame.mPlayer.Dollar - (resultSD - oldSD);
		// A change larger than the current balance would give a negative start, so the start is
		// clamped to 0.
		if (src < 0)
		{
			src = 0;
		}
		JALTAROLog.I(string.Format("SDUpDownEffect old:{0} result:{1} dollar:{2} src:{3} dst:{4}", oldSD, resultSD, mGame.mPlayer.Dollar, src, mGame.mPlayer.Dollar));
		SDUpDownDialog sdDialog = SDUpDownDialog.Make(mRoot, new Vector3(0f, 0f, 0f), src, mGame.mPlayer.Dollar);
		sdDialog.SetBaseDepth(70);
		// Polls once per frame until the dialog reports its animation finished.
		while (!sdDialog.endAnimed)
		{
			yield return null;
		}
		SDGraphics.SafeDestroy(sdDialog.gameObject);
		sdDialog = null;
		// The gem display is refreshed before returning to MAIN, so the map shows the new balance.
		InitGem();
		mState.Change(GameStateMap.STATE.MAIN);
	}

	public void OnHeartPushed(GameObject go)
	{
		if (IsStateMain && !IsShowingMarketingScreen)
		{
			// The pushed object must carry a JellyImageButton; a disabled button is ignored
			// without changing state.
			JellyImageButton jellyImg = go.GetComponent<JellyImageButton>();
			if (jellyImg.IsEnable())
			{
				StartCoroutine("GrayOut");
				mState.Reset(GameStateMap.STATE.WAIT, true);
				BuyHeartDialog dlg = Util.CreateGameObject("HeartDialog", mRoot).AddComponent<BuyHeartDialog>();
				dlg.Place = 0;
				dlg.SetClosedCallback(OnHeartDialogClosed);
			}
		}
	}

	public void OnMyPagePushed()
	{
		// While the partner page tutorial runs, the current tutorial step is finished and the MAIN
		// guard is skipped, so the page opens even outside the main state.
		if (mPlayPartnerPageTutorial)
		{
			OnTutorialFinished(mGame.mTutorial.mCurrentTutorial, TutorialMessageDialog.SELECT_ITEM.TAP);
		}
		else
		{
			if (!IsStateMain || IsShowingMarketingScreen)
			{
				return;
			}
		}
		StartCoroutine("GrayOut");
		mState.Reset(GameStateMap.STATE.WAIT, true);
		GoPartnerSelect();
	}

	/// <summary>
	/// Opens the fitting room seeded with the current companion; callers must already have grayed
	/// out and set WAIT, because closing goes through OnMyPageDialogClosed.
	/// </summary>
	public void GoPartnerSelect(bool bTutorlal = false)
	{
		FittingRoomDialog dlg = Util.CreateGameObject("MyPageDialog", mRoot).AddComponent<FittingRoomDialog>();
		dlg.Init(mGame.mPlayer.CompanionID);
		mMyPageDialog = dlg;
		if (bTutorlal)
		{
			dlg.SetPartnerTutorial(Def.TUTORIAL_INDEX.PARTNER_SELECT_0);
			// Setting this flag makes the next OnMyPagePushed finish the tutorial step instead of
			// applying the main-state guard.
			mPlayPartnerPageTutorial = true;
		}
		dlg.SetClosedCallback(OnMyPageDialogClosed);
	}

	public void GoMyData()
	{
		MyPageDialog dlg = Util.CreateGameObject("MyPageDialog", mRoot).AddComponent<MyPageDialog>();
		dlg.Init(MyPageDialog.MODE.STATUS, false, true);
		// Depth 700 places this dialog above the 70-depth dialogs opened elsewhere in this class.
		dlg.SetBaseDepth(700);
		dlg.SetClosedCallback(delegate
		{
			StartCoroutine("GrayIn");
			mState.Change(STATE.MAIN);
		});
	}

	public void OnMapSelectPushed()
	{
		if (IsStateMain && !IsShowingMarketingScreen)
		{
			StartCoroutine("GrayOut");
			mState.Reset(GameStateMap.STATE.WAIT, true);
			GoMapSelect();
		}
	}

	public void GoMapSelect()
	{
		MapSelectDialog dlg = Util.CreateGameObject("MyPageDialog", mRoot).AddComponent<MapSelectDialog>();
		dlg.SetClosedCallback(delegate(int nextmap)
		{
			// Page and map numbers are sent 1-based, hence the +1 on mCurrentPage and on
			// MapNumber.
			ServerCram.MapSelect(mCurrentPage + 1, nextmap, mGame.mPlayer.MapNumber(mGame.mPlayer.PlayableMaxLevel) + 1, SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel, SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentEventID, null);
			// A value of zero or less means the dialog closed without a choice, so the map just
			// returns to MAIN.
			if (nextmap <= 0)
			{
				StartCoroutine("GrayIn");
				mState.Change(GameStateMap.STATE.MAIN);
			}
			else
			{
				// A chosen map is stored, music fades out over 0.5 seconds, and the game state is
				// set to reload the map through UNLOAD_WAIT.
				mGame.mMapSelect = nextmap;
				mGame.Sound.StopMusic(0, 0.5f, true);
				mGameState.SetNextGameState(GameStateMain.GAME_STATE.MAP);
				mState.Change(GameStateMap.STATE.UNLOAD_WAIT);
			}
		});
	}

	public void OnCollectionPushed(GameObject go)
	{
		if (IsStateMain && !IsShowingMarketingScreen)
		{
			JellyImageButton jellyImg = go.GetComponent<JellyImageButton>();
			if (jellyImg.IsEnable())
			{
				StartCoroutine("GrayOut");
				mState.Reset(GameStateMap.STATE.WAIT, true);
				GoCollection();
			}
		}
	}

	public void GoCollection(bool bTutorlal = false)
	{
		mGame.AchievementStarCollection();
		CollectionDialog dlg = Util.CreateGameObject("CollectionDialog", mRoot).AddComponent<CollectionDialog>();
		// The collection is shown for the page data at ring index 0.
		dlg.Init(CollectionDialog.MODE.VIEW, mPage[GetRingIndex(0)].mData, 0, mAnchorBottom, string.Empty);
		dlg.SetClosedCallback(delegate
		{
			StartCoroutine("GrayIn");
			// After a tutorial visit the state goes to INIT, so the tutorial sequence can continue
			// from the map's start-up checks.
			if (bTutorlal)
			{
				mState.Change(STATE.INIT);
			}
			else
			{
				mState.Change(STATE.MAIN);
			}
		});
	}

	public bool OnGiftPushed(GameObject go)
	{
		// During the FIRST_PAETER_1 step with a tutorial message open, a press only advances that
		// message and returns false.
		if (mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.FIRST_PAETER_1 && mTutorialMessage != null)
		{
			mTutorialMessage.OnNextPushed();
			return false;
		}
		if (!IsStateMain || IsShowingMarketingScreen)
		{
			return false;
		}
		if (go == null)
		{
			return false;
		}
		JellyImageButton jellyImg = go.GetComponent<JellyImageButton>();
		// For a disabled button, an explanation appears only while tutorial 35 is incomplete; true
		// means a dialog was opened, false means nothing happened.
		if (!jellyImg.IsEnable())
		{
			if (!mGame.mPlayer.IsTutorialCompleted(35))
			{
				// No GrayOut is started here, and OnGiftErrorDialogClosed starts no GrayIn, so the
				// two stay balanced.
				mState.Reset(GameStateMap.STATE.WAIT, true);
				mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
				string desce = string.Format(Localization.Get("Gift_NoEndTutorial_Desc"));
				mConfirmDialog.Init(Localization.Get("Gift_NoEndTutorial_Title"), desce, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
				mConfirmDialog.SetClosedCallback(OnGiftErrorDialogClosed);
				mConfirmDialog.SetBaseDepth(70);
				return true;
			}
			return false;
		}
		DoGiftOpen();
		return true;
	}

	/// <summary>
	/// Callers get the tutorial callback and FIRST_PAETER_2 step only when Tutorial is true;
	/// otherwise closing goes through OnGiftDialogClosed.
	/// </summary>
	private void DoGiftOpen(bool Tutorial = false)
	{
		StartCoroutine("GrayOut");
		mState.Reset(GameStateMap.STATE.WAIT, true);
		mGiftDialog = Util.CreateGameObject("GiftDialog", mRoot).AddComponent<GiftDialog>();
		if (Tutorial)
		{
			mGiftDialog.SetClosedCallback(OnTutorialGiftDialogClosed);
			mGiftDialog.SetPartnerTutorial(Def.TUTORIAL_INDEX.FIRST_PAETER_2);
		}
		else
		{
			mGiftDialog.SetClosedCallback(OnGiftDialogClosed);
		}
	}

	private void OnGiftErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmDialog = null;
		mState.Change(GameStateMap.STATE.MAIN);
	}

	/// <summary>
	/// Removes gifts older than GIFT_EXPIRED days, but only when GIFT_EXPIRED_CHECK_FREQ days have
	/// passed since LastGiftExpiredCheckTime; a frequency of zero or less checks every time.
	/// Example: frequency 3 and 2 days passed skips the purge. It then refreshes the mail attention
	/// icon.
	/// </summary>
	private bool GiftStartCheck()
	{
		if (!IsStateMain || IsShowingMarketingScreen)
		{
			return false;
		}
		if (mGame.mPlayer.Gifts.Count > 0)
		{
			DateTime now = DateTime.Now;
			long passedDays2 = DateTimeUtil.BetweenDays0(mGame.mPlayer.LastGiftExpiredCheckTime, now);
			long giftExpiredCheckFreq = Constants.GIFT_EXPIRED_CHECK_FREQ;
			JALTAROLog.I(string.Format("GiftStartCheck : {0}/{1}", passedDays2, giftExpiredCheckFreq));
			if (giftExpiredCheckFreq > 0 && passedDays2 < giftExpiredCheckFreq)
			{
				JALTAROLog.I("GiftStartCheck check expired skip.");
			}
			else
			{
				// Expired gifts are collected first and removed afterwards, because removing from
				// the Gifts dictionary while enumerating it would throw.
				List<GiftItem> expiredGifts = new List<GiftItem>();
				// The variable is reused to hold the expiry age in days. Example: GIFT_EXPIRED 30
				// expires a gift created 30 or more days ago; a value of zero or less expires
				// nothing.
				giftExpiredCheckFreq = Constants.GIFT_EXPIRED;
				if (giftExpiredCheckFreq > 0)
				{
					foreach (KeyValuePair<string, GiftItem> gift in mGame.mPlayer.Gifts)
					{
						GiftItem item = gift.Value;
						if (item != null)
						{
							passedDays2 = DateTimeUtil.BetweenDays0(item.CreateTime, now);
							if (passedDays2 >= giftExpiredCheckFreq)
							{
								expiredGifts.Add(item);
							}
						}
					}
				}
				if (expiredGifts.Count > 0)
				{
					foreach (GiftItem gift2 in expiredGifts)
					{
						int giftKind = (int)gift2.GiftKind;
						int itemKind = gift2.ItemKind;
						int itemID = gift2.ItemID;
						int quantity = gift2.Quantity;
						string fromID = gift2.FromID;
						string fromName = gift2.FromName;
						int createTimeEpoch = gift2.CreateTimeEpoch;
						int currentLevel = GameMain.Instance.mPlayer.CurrentLevel;
						int lifeCount = GameMain.Instance.mPlayer.LifeCount;
						int totalStarts = GameMain.Instance.mPlayer.TotalStarts;
						// Each lost gift is reported with the player's current level, lives and
						// total starts before it is removed.
						ServerCram.LostGiftItem(giftKind, itemKind, itemID, quantity, fromID, fromName, createTimeEpoch, currentLevel, lifeCount, totalStarts, null);
						mGame.mPlayer.RemoveGift(gift2);
					}
					// Saves once after the whole batch instead of once per gift.
					mGame.Save();
				}
			}
		}
		if (mCockpit != null)
		{
			// The mail icon lights when either the receive or the rescue gift mode has something
			// to show.
			mCockpit.SetEnableMailAttention(mGame.CheckShowGiftDialog(GameMain.GiftUIMode.RECEIVE) != GameMain.GiftUIMode.NONE || mGame.CheckShowGiftDialog(GameMain.GiftUIMode.RESCUE) != GameMain.GiftUIMode.NONE);
		}
		return false;
	}

	public void OnNoticePushed(GameObject go)
	{
		if (IsStateMain && !IsShowingMarketingScreen)
		{
			JellyImageButton jellyImg = go.GetComponent<JellyImageButton>();
			jellyImg.IsEnable();
		}
	}

	/// <summary>
	/// When the game-info request starts, the map waits in NETWORK_NOTICE_WAIT and
	/// Network_OnNoticeGetGameInfo finishes the flow. Otherwise the webview check runs, and if that
	/// also declines, a network error is shown.
	/// </summary>
	private void GoNotice()
	{
		if (mGame.Server_GetGameInfo(false, false, true, false))
		{
			mState.Change(GameStateMap.STATE.NETWORK_NOTICE_WAIT);
			return;
		}
		mEventInfoPages = null;
		if (WebviewStartCheck())
		{
			return;
		}
		mState.Reset(GameStateMap.STATE.WAIT, true);
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
		string desce = string.Format(Localization.Get("Network_Error_Desc"));
		mConfirmDialog.Init(Localization.Get("Network_Error_Title"), desce, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
		mConfirmDialog.SetClosedCallback(OnNoticeErrorDialogClosed);
		mConfirmDialog.SetBaseDepth(70);
	}

	/// <summary>
	/// Returns without effect until GameMain reports the game-info request done, then parses the
	/// result and stamps LastGetGameInfo.
	/// </summary>
	private void Network_OnNoticeGetGameInfo()
	{
		if (!GameMain.IsGetGameInfoDone)
		{
			return;
		}
		bool parseNeedSave = ParseGameInfo(false);
		mGame.mPlayer.LastGetGameInfo = DateTime.Now;
		if (parseNeedSave)
		{
			mGame.Save();
		}
		// The flag is reused to mean that event info pages were parsed; with none, the network
		// error dialog is shown instead.
		parseNeedSave = mEventInfoPages != null && mEventInfoPages.Count > 0;
		if (!parseNeedSave)
		{
			mState.Change(GameStateMap.STATE.WAIT);
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
			string desce = string.Format(Localization.Get("Network_Error_Desc"));
			mConfirmDialog.Init(Localization.Get("Network_Error_Title"), desce, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
			mConfirmDialog.SetClosedCallback(OnNoticeErrorDialogClosed);
			mConfirmDialog.SetBaseDepth(70);
		}
		else
		{
			mState.Change(GameStateMap.STATE.MAIN);
		}
	}

	private void OnNoticeErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		// A HELP selection also closes the notice dialog when one is open.
		if (item == ConfirmDialog.SELECT_ITEM.HELP && mNoticeDialog != null)
		{
			mNoticeDialog.Close();
		}
		mConfirmDialog = null;
		mState.Change(GameStateMap.STATE.MAIN);
	}

	/// <summary>
	/// retryDialog is a local captured by both callbacks, so the page-moved handler and the close
	/// handler share the same pending retry dialog.
	/// </summary>
	public void GoHelp()
	{
		ConfirmDialog retryDialog = null;
		GameObject hdlgObj = Util.CreateGameObject("HelpDialog", mRoot);
		mHelpDialog = hdlgObj.AddComponent<WebViewDialog>();
		mHelpDialog.Title = Localization.Get("Help_Title");
		mHelpDialog.SetClosedCallback(delegate
		{
			if (retryDialog != null)
			{
				retryDialog.Close();
			}
			StartCoroutine("GrayIn");
			mState.Change(STATE.MAIN);
			UnityEngine.Object.Destroy(mHelpDialog.gameObject);
			mHelpDialog = null;
		});
		mHelpDialog.SetPageMovedCallback(delegate(bool first, bool error)
		{
			JALTAROLog.I("OnHelpDialogPageMoved: " + first + "  " + error);
			// A successful load closes any pending retry prompt and shows the webview again.
			if (!error)
			{
				if (retryDialog != null)
				{
					retryDialog.Close();
				}
				mHelpDialog.ShowWebview(true);
			}
			else
			{
				mHelpDialog.ShowWebview(false);
				retryDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
				string desce = string.Format(Localization.Get("Network_Error_Desc"));
				retryDialog.Init(Localization.Get("Network_Error_Title"), desce, ConfirmDialog.CONFIRM_DIALOG_STYLE.RETRY_CLOSE, true);
				retryDialog.SetClosedCallback(delegate(ConfirmDialog.SELECT_ITEM item)
				{
					if (mHelpDialog != null)
					{
						// With the RETRY_CLOSE style, HELP reloads the page and NEGATIVE closes
						// the help dialog, whose close callback then restores MAIN.
						if (item == ConfirmDialog.SELECT_ITEM.HELP)
						{
							mHelpDialog.Reload();
						}
						else if (item == ConfirmDialog.SELECT_ITEM.NEGATIVE)
						{
							mHelpDialog.Close();
						}
					}
					retryDialog = null;
				});
				retryDialog.SetBaseDepth(70);
			}
		});
		// The HELP state hands control to OnHelp, which loads the page once the dialog is open.
		mState.Reset(GameStateMap.STATE.HELP, true);
	}

	public void OnHelp()
	{
		// With no help dialog the state falls back to MAIN; while the dialog is still opening
		// nothing happens.
		if (mHelpDialog == null)
		{
			mState.Change(STATE.MAIN);
			return;
		}
		if (!mHelpDialog.IsOpend)
		{
			return;
		}
		// The state leaves HELP before the URL loads, so the load does not start again.
		mState.Reset(GameStateMap.STATE.WAIT, true);
		mHelpDialog.SetExternalSpawnMode(WebViewDialog.EXTERNAL_SPAWN_MODE.SPAWN_AT_OUT_OF_PAGE);
		System.Text.StringBuilder url = new System.Text.StringBuilder();
		Dictionary<string, object> vParams = new Dictionary<string, object>();
		url.Append(SingletonMonoBehaviour<Network>.Instance.Help_FileURL);
		if (mGame.mNetworkProfile != null && !string.IsNullOrEmpty(mGame.mNetworkProfile.help_url))
		{
			vParams["base"] = mGame.mNetworkProfile.help_url;
		}
		string supportParams = Network.GetSupportParamsV1330(vParams);
		// The query is appended only when a base help URL was added. Example: with help_url set,
		// the result is Help_FileURL + "?" + supportParams; without it, Help_FileURL alone.
		if (vParams.Count > 0)
		{
			url.Append("?");
			url.Append(supportParams);
		}
		JALTAROLog.I("HELP URL = " + url);
		mHelpDialog.LoadURL(url.ToString());
	}

	public void GoOption()
	{
		GameObject gameObject = Util.CreateGameObject("OptionDialog", mRoot);
		OptionDialog optionDialog = gameObject.AddComponent<OptionDialog>();
		optionDialog.SetFromMainMenu(true);
		// The ad setting is captured now so the close callback can detect a change and force a
		// lottery update.
		bool adSetting = mGame.mPlayer.UseAdMovieUserSetting;
		optionDialog.SetClosedCallback(delegate
		{
			// Options and player data are saved separately, each only when its own flag says it
			// changed.
			if (optionDialog.Modified)
			{
				mGame.SaveOptions();
			}
			if (optionDialog.ModifiedPlayer)
			{
				mGame.Save();
			}
			if (adSetting != mGame.mPlayer.UseAdMovieUserSetting)
			{
				UpdateLotteryForceOnce = true;
			}
			BIJSNS sns = SocialManager.Instance[SNS.Facebook];
			bool isLoginStatus = GameMain.IsSNSLogined(sns);
			// A Facebook login made in the dialog that succeeded moves to the friends reload state
			// with no GrayIn; a logout that took effect refreshes the map page before returning to
			// MAIN.
			if (optionDialog.DoesFbLogin && isLoginStatus)
			{
				SNSSetProcessing(GameStateMap.SNS_PROCESSING.OPTION_LOGIN);
				mSNS = sns;
				mState.Reset(GameStateMap.STATE.NETWORK_FRIENDS_RELOAD00, true);
			}
			else
			{
				if (optionDialog.DoesFbLogout && !isLoginStatus)
				{
					OnMapPageMoveFinish();
				}
				StartCoroutine("GrayIn");
				mState.Change(STATE.MAIN);
			}
			UnityEngine.Object.Destroy(optionDialog.gameObject);
			optionDialog = null;
		});
	}

	public void OnWallpaperPushed(GameObject go)
	{
		if (!(go == null))
		{
			JellyImageButton jellyImg = go.GetComponent<JellyImageButton>();
			if (jellyImg.IsEnable())
			{
				DoWallpaperPushed(go, false);
			}
		}
	}

	private void DoWallpaperPushed(GameObject go, bool fromMedalStore)
	{
		// Coming from the medal store skips the guard and GrayOut, because UnloadMedalStoreSound
		// leaves the screen grayed and the state outside MAIN on that path.
		if (!fromMedalStore)
		{
			if (!IsStateMain || IsShowingMarketingScreen)
			{
				return;
			}
			StartCoroutine("GrayOut");
		}
		mState.Reset(GameStateMap.STATE.WAIT, true);
		GoWallpaper();
	}

	private void GoWallpaper()
	{
		WallpaperDialogController.Create(mRoot, delegate(bool requestSave)
		{
			// The callback does nothing if this map state was destroyed while the wallpaper dialog
			// was open.
			if (!IsDestroyed)
			{
				if (requestSave)
				{
					mGame.Save();
				}
				StartCoroutine("GrayIn");
				mState.Change(STATE.MAIN);
			}
		});
	}

	public void GoComicList()
	{
		// The footer gets an empty callback and is closed by the comic list's close callback.
		Footer_ComicList footer = Footer_ComicList.Create(mRoot.transform, delegate
		{
		});
		// The list opens at the lowest uncompleted comic; the id passed back on close is not used.
		Dialog_ComicList.Create(mRoot.transform, GameMain.Instance.mPlayer.UnlockComic.GetMinUncompletedID(), footer, delegate(int id)
		{
			MenuCheck();
			footer.Close();
			StartCoroutine("GrayIn");
			mState.Change(STATE.MAIN);
		});
		mState.Reset(GameStateMap.STATE.WAIT, true);
	}

	public bool OnMedalStorePushed(GameObject go)
	{
		return DoMedalStorePushed(go, false);
	}

	public bool DoMedalStorePushed(GameObject go, bool fromDeepLink)
	{
		if (!IsStateMain || IsShowingMarketingScreen)
		{
			return false;
		}
		if (go == null)
		{
			return false;
		}
		JellyImageButton jellyImg = go.GetComponent<JellyImageButton>();
		// Same disabled-button rule as gifts, and it reuses OnGiftErrorDialogClosed.
		if (!jellyImg.IsEnable())
		{
			if (!mGame.mPlayer.IsTutorialCompleted(35))
			{
				mState.Reset(GameStateMap.STATE.WAIT, true);
				mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
				string desce = Localization.Get("MedalStore_NoEndTutorial_Desc");
				mConfirmDialog.Init(Localization.Get("MedalStore_NoEndTutorial_Title"), desce, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
				mConfirmDialog.SetClosedCallback(OnGiftErrorDialogClosed);
				mConfirmDialog.SetBaseDepth(70);
				return true;
			}
			return false;
		}
		// The store entry is reported only when the game-info request starts; the store opens
		// later in Network_OnMedalStoreGetGameInfo.
		if (mGame.Server_GetGameInfo(false, false, true, false))
		{
			MedalStoreEnterCram(fromDeepLink);
			mState.Change(STATE.NETWORK_MESAL_STORE_WAIT);
			return true;
		}
		JALTAROLog.I(string.Format("OnMedalStorePushed error"));
		mState.Reset(GameStateMap.STATE.WAIT, true);
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
		string desce2 = string.Format(Localization.Get("Network_Error_Desc"));
		mConfirmDialog.Init(Localization.Get("Network_Error_Title"), desce2, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
		mConfirmDialog.SetClosedCallback(OnNoticeErrorDialogClosed);
		mConfirmDialog.SetBaseDepth(70);
		return true;
	}

	/// <summary>
	/// Increments the saved store entry count and reports it, or reports 0 when there is no store
	/// save data; link_page_flg is 1 for deep-link entries and 0 otherwise.
	/// </summary>
	private void MedalStoreEnterCram(bool fromDeepLink)
	{
		int count = 0;
		if (mGame.mPlayer.MedalStoreSaveData != null)
		{
			mGame.mPlayer.MedalStoreSaveData.mMedalStoreEntryNum++;
			count = mGame.mPlayer.MedalStoreSaveData.mMedalStoreEntryNum;
		}
		int link_page_flg = 0;
		if (fromDeepLink)
		{
			link_page_flg = 1;
		}
		int user_medal_current = mGame.mPlayer.Medal;
		int current_event = mGame.mPlayer.CurrentEventID;
		int current_stage = mGame.mPlayer.CurrentLevel;
		ServerCram.MedalStoreEnter(count, link_page_flg, user_medal_current, current_event, current_stage, null);
	}

	private void Network_OnMedalStoreGetGameInfo()
	{
		// Returns without effect until the game-info request is done.
		if (!GameMain.IsGetGameInfoDone)
		{
			return;
		}
		JALTAROLog.I(string.Format("Network_OnMedalStoreGetGameInfo"));
		mGame.mPlayer.LastGetGameInfo = DateTime.Now;
		mState.Reset(GameStateMap.STATE.WAIT, true);
		// Missing medal store info after the request shows the network error dialog instead of the
		// store.
		if (!mGame.IsEnableMedalStoreInfo())
		{
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
			string desce = string.Format(Localization.Get("Network_Error_Desc"));
			mConfirmDialog.Init(Localization.Get("Network_Error_Title"), desce, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
			mConfirmDialog.SetClosedCallback(OnNoticeErrorDialogClosed);
			mConfirmDialog.SetBaseDepth(70);
		}
		else
		{
			StartCoroutine("GrayOut");
			mState.Reset(STATE.WAIT, true);
			mGame.MedalStore.UpdateSote();
			MedalStoreDialog dlg = Util.CreateGameObject("MedalStoreDialog", mRoot).AddComponent<MedalStoreDialog>();
			dlg.Init(OnMedalStoreDialogClosed);
			mMedalStoreDialog = dlg;
		}
	}

	public void OnMedalStoreDialogClosed(bool toWallpaper, bool requestSave)
	{
		if (mCockpit != null)
		{
			mCockpit.SetEnableMedalStoreAttention(mGame.MedalStore.CheckNewItemAll());
		}
		if (requestSave)
		{
			mGame.Save();
		}
		// BGMPath is read before the field is cleared; the coroutine finishes the return to the
		// map.
		StartCoroutine(UnloadMedalStoreSound(mMedalStoreDialog.BGMPath, 0, toWallpaper));
		mMedalStoreDialog = null;
	}

	public IEnumerator UnloadMedalStoreSound(string lastBgmPath, int channel, bool toWallpaper)
	{
		// The store's music is unloaded only when map music has to be replayed and a path is
		// known.
		if (mGame.mNeedReplayBGMAtMap && !string.IsNullOrEmpty(lastBgmPath))
		{
			mGame.Sound.UnloadSoundResoueceForce(lastBgmPath, channel);
			mGame.Sound.UnloadSoundResources(true);
		}
		// Waits for unused assets to unload before fading back in and restarting the menu music.
		yield return Resources.UnloadUnusedAssets();
		if (!toWallpaper)
		{
			yield return StartCoroutine("GrayIn");
		}
		if (mGame.mNeedReplayBGMAtMap)
		{
			mGame.Sound.PlayMusic(Res.SOUND_INDEX.BGM_MENU, 0, true, false);
			mGame.Sound.SetMusicVolume(1f, 0);
		}
		if (toWallpaper)
		{
			// Passing true opens the wallpaper dialog directly, skipping the MAIN guard and
			// GrayOut while the screen is still grayed from the store.
			DoWallpaperPushed(null, true);
		}
		else
		{
			mState.Change(STATE.MAIN);
		}
	}

	/// <summary>
	/// Refreshes the store contents and the cockpit's new-item marker without opening the store.
	/// </summary>
	private void MedalStoreCheck()
	{
		mGame.MedalStore.UpdateSote();
		if (mCockpit != null)
		{
			mCockpit.SetEnableMedalStoreAttention(mGame.MedalStore.CheckNewItemAll());
		}
	}
}
