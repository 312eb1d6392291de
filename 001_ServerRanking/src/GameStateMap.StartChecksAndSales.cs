/*
 * Drives the map screen's lifecycle and its start-up checks. LoadGameState builds anchors, the
 * rainbow, up to three map pages, the avatar and the cockpit, spreading the work across frames;
 * UnloadGameState tears it down the same way. Each *StartCheck, EventForceMove and sale check
 * returns true only when it has taken over the screen, usually by opening a dialog or tutorial and
 * moving mState to WAIT. The close callbacks then return mState to MAIN or exit. Shared flags such
 * as mDeepLink, mArleadyHandleDeepLink, mbSkipPcoTutorial and mPlayNoIAPCampaignSaleTutorial carry
 * state between these checks and later polling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class GameStateMap : GameState, IMapAvater
{
	/// <summary>
	/// Only ring offset +1 passes the filter in both loops, so the current page (0) and the
	/// previous page (-1) keep their children. mDisableOtherPage makes repeated calls with the same
	/// flag do nothing.
	/// </summary>
	private void SetOtherPageEnable(bool _flag)
	{
		int index;
		int num;
		if (_flag)
		{
			if (mDisableOtherPage)
			{
				for (num = -1; num <= 1; num++)
				{
					index = GetRingIndex(num);
					if (num != 0 && num != -1 && mPage[index] != null)
					{
						NGUITools.SetActiveChildren(mPage[index].gameObject, true);
						mPage[index].childrenEnable = true;
					}
				}
				mDisableOtherPage = false;
			}
			return;
		}
		if (mDisableOtherPage)
		{
			return;
		}
		for (num = -1; num <= 1; num++)
		{
			index = GetRingIndex(num);
			// On 2:1 aspect screens the next page is left visible, but mDisableOtherPage is still
			// set to true. A later enable call then reactivates children on a page that was never
			// hidden.
			if (num != 0 && num != -1 && mPage[index] != null && Def.ScreenResolutionType != Def.ScreenResolution.Aspect2_1)
			{
				NGUITools.SetActiveChildren(mPage[index].gameObject, false);
				mPage[index].childrenEnable = false;
			}
		}
		mDisableOtherPage = true;
	}

	/// <summary>
	/// Each yield return 0 hands control back for a frame, so the heavy steps are spread out
	/// instead of stalling one frame. LoadGameStateFinished is reached only after every step,
	/// including the companion-map wait below.
	/// </summary>
	public override IEnumerator LoadGameState()
	{
		SDGraphics.LoadImage(Res.IMAGE.BACKGROUND);
		float start = Time.realtimeSinceStartup;
		UIDrawCall.ReleaseInactive();
		if (GameMain.PERFORMANCE_LOG)
		{
			JALTAROLog.I("@@@ UIDrawCall.ReleaseInactive : " + (Time.realtimeSinceStartup - start).ToString("0.000") + "s");
		}
		start = Time.realtimeSinceStartup;
		// Yielding on the unload operation makes the next step wait until unused assets are
		// actually released.
		yield return Resources.UnloadUnusedAssets();
		if (GameMain.PERFORMANCE_LOG)
		{
			JALTAROLog.I("@@@ Resources.UnloadUnusedAssets : " + (Time.realtimeSinceStartup - start).ToString("0.000") + "s");
		}
		Camera uiCamera = GameObject.Find("Camera").GetComponent<Camera>();
		GameObject uiRoot = StateUIRoot;
		GameObject mapRoot = GameObject.Find("MapRoot");
		mAnchorTop = Util.CreateAnchor("MapAnchorTop", uiRoot, UIAnchor.Side.Top, uiCamera);
		mAnchorTopLeft = Util.CreateAnchor("MapAnchorTopLeft", uiRoot, UIAnchor.Side.TopLeft, uiCamera);
		mAnchorBottom = Util.CreateAnchor("MapAnchorBottom", uiRoot, UIAnchor.Side.Bottom, uiCamera);
		mAnchorBottomRight = Util.CreateAnchor("MapAnchorBottomRight", uiRoot, UIAnchor.Side.BottomRight, uiCamera);
		mAnchorBottomLeft = Util.CreateAnchor("MapAnchorBottomLeft", uiRoot, UIAnchor.Side.BottomLeft, uiCamera);
		mAnchorCenter = Util.CreateAnchor("MapAnchorCenter", mapRoot, UIAnchor.Side.Center, uiCamera);
		// With runOnlyOnce set, each anchor positions itself once and then stops updating.
		mAnchorTop.runOnlyOnce = true;
		mAnchorTopLeft.runOnlyOnce = true;
		mAnchorBottom.runOnlyOnce = true;
		mAnchorBottomRight.runOnlyOnce = true;
		mAnchorBottomLeft.runOnlyOnce = true;
		mAnchorCenter.runOnlyOnce = true;
		yield return 0;
		bool needPlayDelayedBGM = false;
		if (mGame.mPlayer.IsTutorialCompleted(0))
		{
			if (mGame.mEventMode)
			{
				needPlayDelayedBGM = true;
			}
			else if (mGame.mTrialEventMode && (mGame.mTrialEventInfo.eventBaseInfo.TrialType == TrialEventType.MOUNTAIN || mGame.mTrialEventInfo.eventBaseInfo.TrialType == TrialEventType.PLANETTOUR))
			{
				needPlayDelayedBGM = true;
			}
			// Coming from the title screen, menu music plays only if mNeedReplayBGMAtMap is set.
			// From any other state it plays now unless event or mountain/planet-tour trial mode
			// deferred it to the end of loading.
			if (((mGameState.mPrevGameState == GameStateMain.GAME_STATE.TITLE) ? mGame.mNeedReplayBGMAtMap : (!needPlayDelayedBGM)))
			{
				mGame.Sound.PlayMusic(Res.SOUND_INDEX.BGM_MENU, 0);
				mGame.Sound.SetMusicVolume(1f, 0);
			}
		}
		yield return 0;
		mBgRainbow = Util.CreateGameObject("BgRainbow", mAnchorCenter.gameObject).AddComponent<SsSprite>();
		mBgRainbow.Animation = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.MAP_RAINBOW);
		mBgRainbow.PlayCount = 0;
		mBgRainbow.Play();
		mBgRainbow.transform.localPosition = new Vector3(0f, 0f, -39f);
		// Non-root parts get alpha 0, so the rainbow starts fully transparent, matching
		// mRainbowVisible = false.
		for (int rainbowResIndex = 0; rainbowResIndex < mBgRainbow.PartResList.Length; rainbowResIndex++)
		{
			if (!mBgRainbow.PartResList[rainbowResIndex].IsRoot)
			{
				mBgRainbow.GetPart(rainbowResIndex).SetColor(new Color(1f, 1f, 1f, 0f));
			}
		}
		mRainbowVisible = false;
		yield return 0;
		mMaxPage = mGame.mPlayer.MapNumber(mGame.mPlayer.MaxLevel);
		mMaxAvailablePage = mGame.mPlayer.MapNumber(Constants.MAX_AVAILABLE_LEVEL);
		mPageMoveLock = MapPage.PRESS.NONE;
		mPageMoved = false;
		mNowAngle = 0f;
		mFriendIconVisible = true;
		// The current page is decided in priority order, with each later rule overriding the
		// earlier ones. It starts as the current level's map, or the playable max level's map if
		// that map number is negative. It then becomes an accessory present's page (outside event
		// mode), then an explicit map selection, and finally the page of a newly opened level.
		mCurrentPage = mGame.mPlayer.MapNumber(mGame.mPlayer.CurrentLevel);
		if (mCurrentPage < 0)
		{
			mCurrentPage = mGame.mPlayer.MapNumber(mGame.mPlayer.PlayableMaxLevel);
		}
		GameMain.PresentBox presentBox = mGame.GetPresentBox(Def.BOX_TYPE.ACCESSORY);
		if (!mGame.mEventMode && presentBox != null)
		{
			mCurrentPage = mGame.mAccessoryData[presentBox.itemIndex].page;
		}
		// mMapSelect is one-based: a value of 3 selects page 2 if that is within
		// mMaxAvailablePage. Resetting it to 0 makes the selection apply only once.
		if (mGame.mMapSelect > 0 && mGame.mMapSelect - 1 <= mMaxAvailablePage)
		{
			mCurrentPage = mGame.mMapSelect - 1;
			mGame.mMapSelect = 0;
		}
		// If PlayableMaxLevel is 41 and OpenNoticeLevel is 40, level 40's page is checked first.
		// If it equals level 41's page, that page shows and OpenNoticeLevel becomes 40. Otherwise
		// level 41's page shows and OpenNoticeLevel becomes 41, which stops this branch until
		// PlayableMaxLevel rises.
		if (mGame.mPlayer.PlayableMaxLevel > mGame.mPlayer.OpenNoticeLevel)
		{
			int noticePageLevel = mGame.mPlayer.PlayableMaxLevel - 1;
			if (noticePageLevel < 0)
			{
				noticePageLevel = 0;
			}
			mCurrentPage = mGame.mPlayer.MapNumber(noticePageLevel);
			int playableMapNumber = mGame.mPlayer.MapNumber(mGame.mPlayer.PlayableMaxLevel);
			if (mCurrentPage == playableMapNumber)
			{
				mGame.mPlayer.OpenNoticeLevel = mGame.mPlayer.PlayableMaxLevel - 1;
			}
			else
			{
				mGame.mPlayer.OpenNoticeLevel = mGame.mPlayer.PlayableMaxLevel;
				mCurrentPage = playableMapNumber;
			}
		}
		// Pages are built for the current page and its two neighbours, skipping any outside
		// 0..mMaxAvailablePage. With current page 0, only pages 0 and 1 are created and the -1
		// ring slot stays null. Only the page equal to mMaxPage is marked received.
		for (int i = -1; i <= 1; i++)
		{
			int page = mCurrentPage + i;
			if (page < 0 || page > mMaxAvailablePage)
			{
				continue;
			}
			int ri = GetRingIndex(i);
			mPage[ri] = Util.CreateGameObject("Page" + page, mAnchorCenter.gameObject).AddComponent<MapPage>();
			bool received = page == mMaxPage;
			mPage[ri].Init(this, page, OnStageButtonPushed, OnCharacterTapped, OnMapAccessoryTapped, received, IsDispBallonAtFirst(i));
		}
		// These checks run after the pages exist, since they work on the slots just filled in
		// mPage.
		MapImageCheck();
		OnMapPageMoveFinish();
		RainbowVisibleCheck();
		UpdateMapPages();
		mAvater = Util.CreateGameObject("Avater", mAnchorCenter.gameObject).AddComponent<MapAvater>();
		mCockpit = Util.CreateGameObject("Cockpit", base.gameObject).AddComponent<Cockpit>();
		mCockpit.SetCallback(OnCockpitOpend, OnCockpitClosed);
		yield return 0;
		// Booster choices and the daily pre-booster expiration are cleared on every map entry.
		mGame.mUseBooster0 = false;
		mGame.mUseBooster1 = false;
		mGame.mUseBooster2 = false;
		mGame.mDailyPreBoosterExpirationDate = DateTimeUtil.UnitTimeEpoch;
		mGame.mFreeBooster0 = false;
		mGame.mFreeBooster1 = false;
		mGame.mFreeBooster2 = false;
		// This records whether an event dialog opened; it decides below whether the deferred menu
		// music still plays.
		bool eventDialogCrated = false;
		if (mGame.mEventMode)
		{
			// In maintenance mode the event info is dropped instead of opening the event dialog.
			if (GameMain.MaintenanceMode)
			{
				mGame.mEventInfo = null;
			}
			else
			{
				mState.Reset(STATE.WAIT);
				eventDialogCrated = CreateSeasonEventDialog();
			}
		}
		else if (mGame.mTrialEventMode)
		{
			if (GameMain.MaintenanceMode)
			{
				mGame.mTrialEventInfo = null;
			}
			else
			{
				mState.Reset(STATE.WAIT);
				mGame.mNeedLoadWaitCompanionMap = false;
				eventDialogCrated = CreateTrialEventDialog(true);
				if (eventDialogCrated && (mGame.mTrialMountainMode || mGame.mPlanetTourEventMode))
				{
					mGame.mNeedLoadWaitCompanionMap = true;
					// The load spins one frame at a time until other code clears
					// mNeedLoadWaitCompanionMap. If it is never cleared, loading never finishes.
					while (mGame.mNeedLoadWaitCompanionMap)
					{
						yield return 0;
					}
				}
			}
		}
		yield return 0;
		// Deferred menu music plays only when no event dialog opened.
		if (needPlayDelayedBGM && !eventDialogCrated)
		{
			mGame.Sound.PlayMusic(Res.SOUND_INDEX.BGM_MENU, 0);
			mGame.Sound.SetMusicVolume(1f, 0);
		}
		LoadGameStateFinished();
		yield return 0;
	}

	/// <summary>
	/// Assumes LoadGameState ran: the anchors and cockpit are used without null checks. Destroying
	/// mAnchorCenter also destroys the pages, rainbow and avatar parented under it.
	/// </summary>
	public override IEnumerator UnloadGameState()
	{
		UnityEngine.Object.Destroy(mAnchorTop.gameObject);
		mAnchorTop = null;
		yield return 0;
		UnityEngine.Object.Destroy(mAnchorTopLeft.gameObject);
		mAnchorTopLeft = null;
		yield return 0;
		UnityEngine.Object.Destroy(mAnchorBottom.gameObject);
		mAnchorBottom = null;
		yield return 0;
		UnityEngine.Object.Destroy(mAnchorBottomRight.gameObject);
		mAnchorBottomRight = null;
		yield return 0;
		UnityEngine.Object.Destroy(mAnchorBottomLeft.gameObject);
		mAnchorBottomLeft = null;
		UnityEngine.Object.Destroy(mAnchorCenter.gameObject);
		mAnchorCenter = null;
		yield return 0;
		SDGraphics.SafeDestroy(mCockpit.gameObject);
		mCockpit = null;
		yield return 0;
		UnityEngine.Object.Destroy(mRoot);
		SDGraphics.UnloadAnimationAll();
		yield return 0;
		SDGraphics.UnloadImageAll();
		// These event and story tracks are force-unloaded by name before the general sound unload.
		mGame.Sound.UnloadSoundResoueceForce("Sound/story.mp3");
		mGame.Sound.UnloadSoundResoueceForce("Sound/bgmDungeon.mp3");
		mGame.Sound.UnloadSoundResoueceForce("Sound/event3.mp3");
		mGame.Sound.UnloadSoundResoueceForce("Sound/event2.mp3");
		mGame.Sound.UnloadSoundResoueceForce("Sound/event1.mp3");
		mGame.Sound.UnloadSoundResoueceForce("Sound/bgmMountain.mp3");
		mGame.Sound.UnloadSoundResoueceForce("Sound/bgmPlanet.mp3");
		mGame.Sound.UnloadSoundResources();
		yield return 0;
		UnloadGameStateFinished();
		yield return 0;
	}

	/// <summary>
	/// Returns false outside maintenance mode. Otherwise it shows an OK-only dialog at depth 70
	/// whose closing leaves the map through OnExit.
	/// </summary>
	private bool MaintenanceModeStartCheck()
	{
		if (!GameMain.MaintenanceMode)
		{
			return false;
		}
		mState.Reset(STATE.WAIT);
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
		string message = string.Format(Localization.Get("MaintenanceMode_ReturnTitle_Desc"));
		mConfirmDialog.Init(Localization.Get("MaintenanceMode_ReturnTitle_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
		mConfirmDialog.SetClosedCallback(OnMaintenanceModeDialogClosed);
		mConfirmDialog.SetBaseDepth(70);
		return true;
	}

	private void OnMaintenanceModeDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmDialog = null;
		OnExit();
	}

	/// <summary>
	/// When CheckTimeCheater reports a time cheat, a close-only dialog is shown, and closing it
	/// exits through OnExit just like maintenance mode.
	/// </summary>
	private bool CheaterStartCheck()
	{
		if (!mGame.CheckTimeCheater())
		{
			return false;
		}
		mState.Change(STATE.WAIT);
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
		string message = string.Format(Localization.Get("Cheater_TimeCheat_Desc"));
		mConfirmDialog.Init(Localization.Get("Cheater_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY);
		mConfirmDialog.SetClosedCallback(OnTimeCheatErrorDialogClosed);
		mConfirmDialog.SetBaseDepth(70);
		return true;
	}

	private void OnTimeCheatErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmDialog = null;
		OnExit();
	}

	/// <summary>
	/// The display time is stored and saved as soon as the review request starts, whether or not
	/// the user responds.
	/// </summary>
	private bool RatingStartCheck()
	{
		bool result = mGame.IsEnableReview();
		if (result)
		{
			mGame.mPlayer.LastRatingDisplayTime = DateTime.Now;
			mGame.Save();
			mState.Reset(STATE.WAIT);
			StartCoroutine(WaitInvokeRating());
		}
		return result;
	}

	/// <summary>
	/// After requesting the store review, the screen waits a fixed 1.5 seconds and then returns to
	/// MAIN regardless of the outcome.
	/// </summary>
	private IEnumerator WaitInvokeRating()
	{
		JALTAROUnity.requestReview();
		yield return new WaitForSeconds(1.5f);
		mState.Change(STATE.MAIN);
	}

	/// <summary>
	/// Only shows or hides the ranking button; it always returns false, so it never blocks the
	/// checks that follow.
	/// </summary>
	private bool RankingStartCheck()
	{
		bool isRankingEnabled = SDFriendRanking.IsRankingEnabled;
		if (mRankingButton != null)
		{
			NGUITools.SetActive(mRankingButton.gameObject, isRankingEnabled);
		}
		return false;
	}

	/// <summary>
	/// CheckRankUpFriendsLevel supplies the friend and that friend's best level and score through
	/// out parameters. When it reports a rank-up, the dialog opens at depth 75, above the depth-70
	/// dialogs, and closing it returns to MAIN.
	/// </summary>
	private bool RankingRankUpStartCheck()
	{
		int currentLevel = mGame.mPlayer.CurrentLevel;
		MyFriend friend = null;
		int friendBestScore = -1;
		int friendBestLevel = -1;
		if (!mGame.FriendRanking.CheckRankUpFriendsLevel(currentLevel, out friend, out friendBestLevel, out friendBestScore))
		{
			return false;
		}
		mState.Reset(STATE.WAIT);
		mRankUpDialog = Util.CreateGameObject("RankUpDialog", mRoot).AddComponent<RankUpDialog>();
		mRankUpDialog.Init(friendBestLevel, friendBestScore, friend, RankUpDialog.MODE.LEVEL);
		mRankUpDialog.SetClosedCallback(OnRankUpDialogClosed);
		mRankUpDialog.SetBaseDepth(75);
		return true;
	}

	private void OnRankUpDialogClosed()
	{
		mRankUpDialog = null;
		mState.Change(STATE.MAIN);
	}

	/// <summary>
	/// Takes the pending link from GameMain and clears it there, so each link is consumed once. It
	/// is kept in mDeepLink for HandleDeepLink to poll. Returns true only when the command's action
	/// actually opened something.
	/// </summary>
	private bool DeepLinkStartCheck()
	{
		if (GameMain.appDeepLink == null)
		{
			return false;
		}
		mDeepLink = GameMain.appDeepLink;
		GameMain.appDeepLink = null;
		mArleadyHandleDeepLink = false;
		mIsEventRouteDeepLink = true;
		switch (mDeepLink.command)
		{
		case DeepLink.COMMAND.SHOW_IAP:
			if (DoSDPushed(false))
			{
				return true;
			}
			break;
		case DeepLink.COMMAND.JOIN_EVENT:
			if (GameMain.USE_EVENT_BUTTON && DoSeasonEventPushed(null, true))
			{
				return true;
			}
			break;
		case DeepLink.COMMAND.JOIN_DAYLY_EVENT:
			if (DoTrialEventPushed(null, true))
			{
				return true;
			}
			break;
		case DeepLink.COMMAND.SPECIAL_SALE:
			if (mCockpit != null && DoSpecialSalePushed(mCockpit.SpecialSaleButton, true))
			{
				return true;
			}
			break;
		case DeepLink.COMMAND.MAILBOX:
			if (mCockpit != null && OnGiftPushed(mCockpit.MailBoxButton))
			{
				return true;
			}
			break;
		// The medal store is pushed but the method still returns false, as it does for any
		// unlisted command.
		case DeepLink.COMMAND.MEDALSTORE:
			if (mCockpit != null)
			{
				DoMedalStorePushed(mCockpit.MedalStoreButton, true);
			}
			break;
		}
		return false;
	}

	/// <summary>
	/// Polled after a deep link was taken. It returns false on every path and only marks the link
	/// handled and logs it once the target state is reached. MAILBOX and MEDALSTORE have no case,
	/// and CheckDeepLinkSpecialSaleHandled always returns false, so those links are never marked
	/// here.
	/// </summary>
	private bool HandleDeepLink()
	{
		if (mDeepLink == null)
		{
			return false;
		}
		if (mArleadyHandleDeepLink)
		{
			return false;
		}
		bool success = false;
		switch (mDeepLink.command)
		{
		case DeepLink.COMMAND.SHOW_IAP:
			success = CheckDeepLinkIAPHandled();
			break;
		case DeepLink.COMMAND.JOIN_EVENT:
			success = CheckDeepLinkEventHandled();
			break;
		case DeepLink.COMMAND.JOIN_DAYLY_EVENT:
			success = CheckDeepLinkDaylyEventHandled();
			break;
		case DeepLink.COMMAND.SPECIAL_SALE:
			success = CheckDeepLinkSpecialSaleHandled();
			break;
		}
		if (!success)
		{
			return false;
		}
		DeepLink deepLink = mDeepLink;
		JALTAROLog.I("DeepLink SUCCESS : " + deepLink);
		mArleadyHandleDeepLink = true;
		return false;
	}

	/// <summary>
	/// Counts as handled only once the purchase dialog exists and reports a completed purchase.
	/// </summary>
	private bool CheckDeepLinkIAPHandled()
	{
		if (mPurchaseDialog != null && mPurchaseDialog.Purchased)
		{
			return true;
		}
		return false;
	}

	private bool CheckDeepLinkEventHandled()
	{
		if (mGame.mEventMode)
		{
			return true;
		}
		return false;
	}

	private bool CheckDeepLinkDaylyEventHandled()
	{
		if (mGame.mTrialEventMode)
		{
			return true;
		}
		return false;
	}

	private bool CheckDeepLinkSpecialSaleHandled()
	{
		return false;
	}

	/// <summary>
	/// Forces the season event at most once per event ID. It requires game info to be loaded, an
	/// enabled event button, a non-empty FMsg, and an event not already in the season save data.
	/// The BetweenDays0 value from the event start to remote time must also be below 2.
	/// </summary>
	private bool EventForceMove()
	{
		bool isGetGameInfoDone = GameMain.IsGetGameInfoDone;
		if (!isGetGameInfoDone)
		{
			return false;
		}
		if (mCockpit == null || mCockpit.EventButton == null || !mCockpit.EventButtonEnble)
		{
			return false;
		}
		SeasonEventInfo eventInfo;
		if (!mGame.GetSeasonEvent(out eventInfo))
		{
			return false;
		}
		if (eventInfo == null || eventInfo.ID == mGame.mPlayer.LastForceTransitionEventID || eventInfo.eventBaseInfo == null)
		{
			return false;
		}
		string text = eventInfo.eventBaseInfo.FMsg;
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		if (GetSeasonEventSaveDataID(eventInfo.eventBaseInfo.EventType) == eventInfo.ID)
		{
			return false;
		}
		DateTime now = mGame.GetRemoteTime();
		long daysByDecimalFractionRoundUp = DateTimeUtil.BetweenDays0(eventInfo.eventBaseInfo.StartTime, now);
		if (daysByDecimalFractionRoundUp >= 2)
		{
			return false;
		}
		// The ID is saved before the dialog shows, so the forced move is not repeated even if the
		// dialog is interrupted.
		mGame.mPlayer.LastForceTransitionEventID = eventInfo.ID;
		mGame.Save();
		CharlieMessageListDialog charlieDialog = Util.CreateGameObject("CharlieMessageDialog", mRoot).AddComponent<CharlieMessageListDialog>();
		charlieDialog.Init(text, 0f, -90f);
		charlieDialog.SetBaseDepth(70);
		charlieDialog.SetEndButtonImage(50);
		// Closing removes the tutorial arrow, returns to MAIN and opens the season event.
		charlieDialog.SetClosedCallback(delegate(CharlieMessageListDialog.SELECT_ITEM selectItem)
		{
			mGame.mTutorial.DeleteTutorialArrow();
			mState.Change(STATE.MAIN);
			DoSeasonEventPushed(null, false, true);
		});
		mGame.mTutorial.SetTutorialArrow2(mCockpit.EventButton.transform.parent.gameObject, mCockpit.EventButton, new Vector3(0f, -90f, 0f), false);
		mState.Reset(STATE.COOKPITONWAIT);
		return true;
	}

	/// <summary>
	/// Shows the no-purchase campaign tutorial once per campaign ID, in ascending order. For
	/// example, with a last shown ID of 5, npcpid 6 is shown and recorded, while npcpid 5 is
	/// skipped.
	/// </summary>
	private bool NoIAPCampaignSaleCheckOnStateMainLast()
	{
		bool isGetGameInfoDone = GameMain.IsGetGameInfoDone;
		if (!isGetGameInfoDone)
		{
			return false;
		}
		int onetimePCOSaleId;
		if (GameMain.EventInfo != null && GameMain.EventInfo.campaign_sales != null && GameMain.EventInfo.campaign_sales.ggcp != null && GameMain.EventInfo.campaign_sales.ggcp.npcpid > 0)
		{
			onetimePCOSaleId = GameMain.EventInfo.campaign_sales.ggcp.npcpid;
		}
		else
		{
			return false;
		}
		if (!mGame.mPlayer.IsTutorialCompleted(35))
		{
			return false;
		}
		if (mCockpit == null)
		{
			return false;
		}
		if (!mGame.mPlayer.ForceDispPurchace.IsispNoIAPCampaign(onetimePCOSaleId))
		{
			return false;
		}
		JALTAROLog.I("GameMain.EventInfo.campaign_sales.npcpid ==" + onetimePCOSaleId);
		if (mGame.mPlayer.LastForceDispNonPurchasCampaignID >= onetimePCOSaleId)
		{
			return false;
		}
		// The ID is recorded before the gem button check, so a missing button still marks the
		// campaign as seen.
		mGame.mPlayer.LastForceDispNonPurchasCampaignID = onetimePCOSaleId;
		GameObject gemPlus = GetGemPlus();
		if (gemPlus == null)
		{
			return false;
		}
		TutorialStart(Def.TUTORIAL_INDEX.NOIAP_REPEAT_CP_0);
		mPlayNoIAPCampaignSaleTutorial = true;
		mbSkipPcoTutorial = true;
		mState.Change(STATE.WAIT);
		return true;
	}

	/// <summary>
	/// Sales are tried in priority order. The limited PCO comes first and runs even when
	/// purchase-dialog tutorials are skipped; then the no-purchase campaign; then normal or level
	/// PCO unless mbSkipPcoTutorial was set, which the limited check may do even when it returns
	/// false.
	/// </summary>
	private bool DispPurchaseDialogForceDisp()
	{
		if (LimitedPCOSaleCheckOnStateMainLast())
		{
			return true;
		}
		if (mbSkipPurchaseDaialogTutorial)
		{
			return false;
		}
		if (!mSkipNoIAPCampaignSaleTutorial && NoIAPCampaignSaleCheckOnStateMainLast())
		{
			return true;
		}
		if (!mSkipNoIAPCampaignSaleTutorial && !mbSkipPcoTutorial && PCOSaleCheckOnStateMainLast())
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Both branches need a limited PCO entry. When LimitedPcoStartCheck is false, the entry may
	/// also trigger a remind offer. Only the TutorialLimitedPack kind is shown.
	/// </summary>
	private bool LimitedPCOSaleCheckOnStateMainLast()
	{
		bool remind = false;
		if (mCockpit == null)
		{
			return false;
		}
		GameObject gemPlus = GetGemPlus();
		if (gemPlus == null)
		{
			return false;
		}
		if (!mGame.mPlayer.ForceDispPurchace.IsDispLimitedPCO())
		{
			return false;
		}
		if (mGame.LimitedPcoStartCheck())
		{
			PCOSaleEntry pcoSaleEntry = mGame.GetLimitedPco();
			if (pcoSaleEntry == null)
			{
				return false;
			}
		}
		else
		{
			PCOSaleEntry pcoSaleEntry2 = mGame.GetLimitedPco();
			if (pcoSaleEntry2 == null)
			{
				return false;
			}
			// Setting this flag here suppresses the normal and level PCO checks in the same
			// DispPurchaseDialogForceDisp call, even if this check later returns false.
			mbSkipPcoTutorial = true;
			if (mGame.mPlayer.LimitedPcoSaveData.IsRemindOffer(DateTime.Now))
			{
				remind = true;
			}
		}
		if (mGame.mPlayer.LimitedPcoSaveData.PcoKind != PurchaceItemInfo.PCOKind.TutorialLimitedPack)
		{
			return false;
		}
		Def.TUTORIAL_INDEX useTutorialIndex = Def.TUTORIAL_INDEX.TUTORIAL_LIMITED_PCO;
		// A reminder always shows and updates LastOfferTime. The first offer shows only while its
		// tutorial is not yet completed.
		if (remind)
		{
			useTutorialIndex = Def.TUTORIAL_INDEX.TUTORIAL_LIMITED_PCO_REMIND;
			mGame.mPlayer.LimitedPcoSaveData.LastOfferTime = DateTime.Now;
		}
		if (!remind && mGame.mPlayer.IsTutorialCompleted((int)useTutorialIndex))
		{
			return false;
		}
		TutorialStart(useTutorialIndex);
		mPlayNoIAPCampaignSaleTutorial = true;
		mbSkipPcoTutorial = true;
		mState.Change(STATE.WAIT);
		return true;
	}

	/// <summary>
	/// Level-segment PCO is tried only when the server sent no normal PCO list at all.
	/// </summary>
	private bool PCOSaleCheckOnStateMainLast()
	{
		bool notExistNormalPCO;
		if (NomalPCOSaleCheck(out notExistNormalPCO))
		{
			return true;
		}
		if (notExistNormalPCO && LevelPCOSaleCheck())
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// notExistNormalPCO is true only when the list is missing or empty. If the list exists but
	/// GetPco returns null, pcoSaleID stays 0 and level PCO is not tried either.
	/// </summary>
	private bool NomalPCOSaleCheck(out bool notExistNormalPCO)
	{
		notExistNormalPCO = false;
		bool isGetGameInfoDone = GameMain.IsGetGameInfoDone;
		if (!isGetGameInfoDone)
		{
			return false;
		}
		int pcoSaleID = 0;
		int startTimeEpoch = 0;
		if (GameMain.EventInfo != null && GameMain.EventInfo.campaign_sales != null && GameMain.EventInfo.campaign_sales.pcoSales != null && GameMain.EventInfo.campaign_sales.pcoSales.Count > 0)
		{
			PCOSaleEntry pcoSaleEntry = mGame.GetPco();
			if (pcoSaleEntry != null)
			{
				pcoSaleID = pcoSaleEntry.ver;
				startTimeEpoch = pcoSaleEntry.StartTimeEpoch;
			}
		}
		else
		{
			notExistNormalPCO = true;
		}
		if (pcoSaleID <= 0)
		{
			return false;
		}
		// A campaign is shown only when its version is newer than the one stored: ver 12 against a
		// stored 11 proceeds, while ver 11 stops here.
		if (pcoSaleID <= mGame.mPlayer.PCOCampaignID)
		{
			return false;
		}
		if (!mGame.mPlayer.IsTutorialCompleted(35))
		{
			return false;
		}
		if (mCockpit == null)
		{
			return false;
		}
		if (!mGame.mPlayer.ForceDispPurchace.IsDispNormakPCO(startTimeEpoch))
		{
			return false;
		}
		// As with the no-purchase campaign, the version is stored before the gem button check.
		mGame.mPlayer.PCOCampaignID = pcoSaleID;
		GameObject gemPlus = GetGemPlus();
		if (gemPlus == null)
		{
			return false;
		}
		mPlayNoIAPCampaignSaleTutorial = true;
		TutorialStart(Def.TUTORIAL_INDEX.PCO_REPEAT_CP_0);
		mState.Change(STATE.WAIT);
		return true;
	}

	private bool LevelPCOSaleCheck()
	{
		bool isGetGameInfoDone = GameMain.IsGetGameInfoDone;
		if (!isGetGameInfoDone)
		{
			return false;
		}
		if (mCockpit == null)
		{
			return false;
		}
		if (mGame.mPlayer.LevelSegmentPcoSaveData == null)
		{
			return false;
		}
		GameObject gemPlus = GetGemPlus();
		if (gemPlus == null)
		{
			return false;
		}
		PurchaceItemInfo.IAPKind? iapKind = null;
		PCOSaleEntry pcoSaleEntry = mGame.GetLevelSegmentPco(out iapKind);
		if (pcoSaleEntry == null || !iapKind.HasValue)
		{
			return false;
		}
		if (!mGame.mPlayer.ForceDispPurchace.IsDispLevelPCO(iapKind.Value))
		{
			return false;
		}
		Def.TUTORIAL_INDEX tutorialIndex = Def.TUTORIAL_INDEX.TUTORIAL_LEVELSEGMENT_PCO;
		// Every listed kind maps to the same index as the default, so the tutorial is always
		// TUTORIAL_LEVELSEGMENT_PCO.
		switch (iapKind.Value)
		{
		case PurchaceItemInfo.IAPKind.SD41:
		case PurchaceItemInfo.IAPKind.SD43:
		case PurchaceItemInfo.IAPKind.SD44:
			tutorialIndex = Def.TUTORIAL_INDEX.TUTORIAL_LEVELSEGMENT_PCO;
			break;
		}
		// forceDispTable limits each IAP kind to one forced display: a kind already set is
		// skipped, otherwise it is set and the tutorial shown.
		if (mGame.mPlayer.LevelSegmentPcoSaveData.forceDispTable.IsEnable(iapKind.Value))
		{
			return false;
		}
		mGame.mPlayer.LevelSegmentPcoSaveData.forceDispTable.Set(iapKind.Value);
		TutorialStart(tutorialIndex);
		mPlayNoIAPCampaignSaleTutorial = true;
		mbSkipPcoTutorial = true;
		mState.Change(STATE.WAIT);
		return true;
	}

	public bool IsDispSaleDialog()
	{
		return IsDidDispSaleDialog;
	}

	/// <summary>
	/// True when a list has entries and either none of that sale type was ever force-shown or a
	/// redisplay time has passed since the last forced display. Otherwise it is true if any entry's
	/// ID is not yet recorded as shown.
	/// </summary>
	private bool IsDispSaleDialog(out List<CampaignSaleEntry> campaigns, out List<SpotlightSale> sales, out List<GemSaleEntry> gemsales)
	{
		bool result = mGame.GetForceDispSaleDialogData(out campaigns, out sales, out gemsales);
		if (result)
		{
			int time = GameMain.GetRemoteUnixTime();
			bool isDidFroceDisp = false;
			if (mGame.mOptions.LastForceDispUnixTime > 0 && GameMain.EventInfo != null)
			{
				List<int> reDisplayDays = GameMain.EventInfo.ReDisplayDays;
				if (reDisplayDays != null)
				{
					// ReDisplayDays values are compared against unix time. With a last display at
					// 1000, days [900, 1500] and now 2000, the value 1500 qualifies and enables
					// redisplay.
					foreach (int day in reDisplayDays)
					{
						if (day < time && day > mGame.mOptions.LastForceDispUnixTime)
						{
							isDidFroceDisp = true;
							break;
						}
					}
				}
			}
			if (campaigns.Count > 0 && (mGame.mOptions.ForceDispedCampeignSales.Count <= 0 || isDidFroceDisp))
			{
				return true;
			}
			if (sales.Count > 0 && (mGame.mOptions.ForceDispedSpotLightSales.Count <= 0 || isDidFroceDisp))
			{
				return true;
			}
			if (gemsales.Count > 0 && (mGame.mOptions.ForceDispedGemSales.Count <= 0 || isDidFroceDisp))
			{
				return true;
			}
			foreach (CampaignSaleEntry entry in campaigns)
			{
				if (!mGame.mOptions.ForceDispedCampeignSales.Any((int dt) => dt == entry.No))
				{
					return true;
				}
			}
			foreach (SpotlightSale entry2 in sales)
			{
				if (!mGame.mOptions.ForceDispedSpotLightSales.Any((int dt) => dt == entry2.ID))
				{
					return true;
				}
			}
			foreach (GemSaleEntry entry3 in gemsales)
			{
				if (!mGame.mOptions.ForceDispedGemSales.Any((int dt) => dt == entry3.No))
				{
					return true;
				}
			}
		}
		return false;
	}
}
