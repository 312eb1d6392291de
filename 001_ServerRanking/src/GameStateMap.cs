/*
 * Handles in-app purchase callbacks and the social-network login and invite flows for the map
 * screen. InitPurchaseManager points the PurchaseManager singleton's callbacks at this instance,
 * and CleanupPurchaseManager must clear them again. A successful consume with state 0 credits gems
 * through AddSD, which stores the balance before and after in oldSD and resultSD. The social flows
 * are keyed by mSNSProcessing. A start check or button handler sets the kind and moves mState to
 * NETWORK_LOGIN_WAIT, and the dispatchers then route the login-wait, login, success and error
 * steps to per-kind handlers. Each handler resets mState to the next state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class GameStateMap : GameState, IMapAvater
{
	/// <summary>
	/// Gem balance read just before a purchase is credited. IsUpdateGem compares it with resultSD.
	/// </summary>
	public int oldSD;

	/// <summary>
	/// Gem balance read back from the player right after a purchase is credited. InitGem zeroes it
	/// together with oldSD.
	/// </summary>
	public int resultSD;

	/// <summary>
	/// Selects which per-kind handler each SNS dispatcher calls. It must be set before mState
	/// enters NETWORK_LOGIN_WAIT.
	/// </summary>
	private GameStateMap.SNS_PROCESSING mSNSProcessing;

	private SocialRankingWindow mSocialRanking;

	private UIPanel mSocialRankingPanel;

	private FacebookInductionDialog mFacebookInduction;

	/// <summary>
	/// Once true, FacebookInductionStartCheck returns false, so the induction dialog is not offered
	/// again by that check.
	/// </summary>
	private bool FacebookInductionFlag;

	private FriendRankingDialog mRankingDialog;

	private RankingInductionDialog mRankingInductionDialog;

	private bool mRankingInductionSilentClose;

	/// <summary>
	/// Matches the length of mPage. The offsets -1 to 1 below also span three values.
	/// </summary>
	private const int PAGEBUFFER_SIZE = 3;

	private const int GETRINGIDX_MIN_OFFSET = -1;

	private const int GETRINGIDX_MAX_OFFSET = 1;

	private const int FADEOUT_DEPTH = 50;

	private GameStateMain mGameState;

	private Camera mCamera;

	private SsSprite mBgRainbow;

	private bool mRainbowVisible;

	private MapPage.PRESS mPageMoveLock;

	private bool mPageMoved;

	private bool mPageMoveBacking;

	private int mMaxPage;

	private int mMaxAvailablePage;

	private int mCurrentPage;

	private float mNowAngle;

	private int mFadeTargetPage;

	private int mFadeBeforePage;

	private MapPage mPreLoadMapPage;

	private MapAvater mAvater;

	private float mWaitTime;

	private int oldMaxLevel;

	private UIAnchor mAnchorTop;

	private UIAnchor mAnchorTopLeft;

	private UIAnchor mAnchorBottom;

	private UIAnchor mAnchorBottomRight;

	private UIAnchor mAnchorBottomLeft;

	private UIAnchor mAnchorCenter;

	private UILabel mSdNum;

	private UILabel mLifeNum;

	private UILabel mLifeTime;

	private UISprite mStarComp;

	private UILabel mStarNum;

	private UISprite mMailAttention;

	private float mMailAttentionCount;

	private OneShotAnime mOneShotAnime;

	private GameMain.PresentBox mPresentBox;

	private bool mFriendIconVisible;

	private TutorialMessageDialog mTutorialMessage;

	private LevelInfoDialog mLevelInfo;

	private SeasonEventDialog mSeasonEventDialog;

	private SeasonEvent2Dialog mSeasonEvent2Dialog;

	private SeasonEvent3Dialog mSeasonEvent3Dialog;

	private CollaboPackage mCollaboPackage;

	private SeasonEvent5Dialog mSeasonEvent5Dialog;

	private SeasonEvent6Dialog mSeasonEvent6Dialog;

	private TrialEventDialog mTrialEventDialog;

	private SeasonEvent4Dialog mTrialEvent2Dialog;

	private SpecialStageEventDialog mTrialEvent3Dialog;

	private PlanetTourEventDialog mTrialEvent4Dialog;

	private CharlieMessageDialog mCharlieMessage;

	private FittingRoomDialog mMyPageDialog;

	private MedalStoreDialog mMedalStoreDialog;

	private MPRoomDialog mMPRoomDialog;

	private MPLastRankDialog mMPLastRankDialog;

	private RankUpDialog mRankUpDialog;

	private GiftDialog mGiftDialog;

	private ConfirmDialog mConfirmDialog;

	private WebViewDialog mHelpDialog;

	private NoticeDialog mNoticeDialog;

	private FadeManager fadeManager;

	private Cockpit mCockpit;

	private bool mSwrveUpdateRequest;

	private DeepLink mDeepLink;

	private bool mArleadyHandleDeepLink;

	private bool mIsEventRouteDeepLink;

	private PurchaseDialog mPurchaseDialog;

	private int mFirstGemAmount;

	private UIImageButton mRankingButton;

	private int mNoticeStageNo;

	private bool mPlayPartnerPageTutorial;

	private bool mPlayEvPartnerTutorial;

	private bool mGetParterInEvent;

	private const float SCROLL_BUTTON_Y = 30f;

	private UIImageButton mScrollUpButton;

	private UIImageButton mScrollDownButton;

	private bool mScrollUpPress;

	private bool mScrollDownPress;

	private float mScrollButtonAngle;

	private bool mCockpitOpen;

	private float mScrollSpeed;

	private GameStateMap.SCROLL_DIR mScrollDir;

	/// <summary>
	/// Equals 20 times SCROLL_G (20 × 9.80665 = 196.133).
	/// </summary>
	private const float SCROLL_SPEED = 196.133f;

	private const float SCROLL_G = 9.80665f;

	private float PurchaseStartTime;

	private const Res.SOUND_INDEX DEFAULT_BGM = Res.SOUND_INDEX.BGM_MENU;

	private BIJSNS mSNS;

	private bool mNetworkDataModified;

	private List<InfoPageEntry> mEventInfoPages;

	private GameStateMap.STATE mGiftNextState;

	private Server.GetGiftKind mGotGiftKind;

	private List<string> mGotGiftIds;

	private FriendManager mFriendManager;

	private List<EventRankingSaveData> mEventRankingList;

	private EventRankingDispData mRequestRankingDispData;

	private bool mbSkipPcoTutorial;

	private bool mbSkipPurchaseDaialogTutorial;

	private bool oldDrag;

	private bool mDisableOtherPage;

	private bool cramPushForce;

	private bool mSkipNoIAPCampaignSaleTutorial;

	private bool requestedTransferCode;

	private bool mAutoOpenLevelInfo;

	private List<EventRankingDispData> mEventRankingResponceRankList;

	private bool IsDidDispSaleDialog;

	private const float RAINBOW_Z = -39f;

	private IEnumerator mRainbowRoutine;

	private const float RAINBOW_MAX_ALPHA = 1f;

	private const float RAINBOW_MIN_ALPHA = 0f;

	private bool mIsAutoOpenStampBonusDialog;

	public GameStateMap.EVENT4STAGELOADING ev4StageLoadingState;

	private GameStateMap._GetRankingData mRankingData;

	private float mPageMoving;

	/// <summary>
	/// The map state machine starts in LOAD_WAIT. The SNS handlers below use Reset for most
	/// transitions.
	/// </summary>
	private StatusManager<GameStateMap.STATE> mState = new StatusManager<GameStateMap.STATE>(GameStateMap.STATE.LOAD_WAIT);

	private MapPage[] mPage = new MapPage[3];

	private Def.BOOSTER_KIND mFirstBooster1 = Def.BOOSTER_KIND.RAINBOW;

	private Def.BOOSTER_KIND mFirstBooster2 = Def.BOOSTER_KIND.SELECT_LINE;

	private List<GiftItem> mGotAllGifts = new List<GiftItem>();

	/// <summary>
	/// Starts at the Unix epoch value from DateTimeUtil, so the first comparison against it sees an
	/// old timestamp.
	/// </summary>
	private DateTime mLastUpdateTimeLoginLotteryButton = DateTimeUtil.UnitTimeEpoch;

	private bool UpdateLotteryForceOnce = true;

	private void OBSupportedEvent()
	{
		JALTAROLog.I("OBSupportedEvent : ");
	}

	private void OBNotSupportedEvent(string reason)
	{
		JALTAROLog.I("OBNotSupportedEvent : _s0 = " + reason);
	}

	private void OQInventorySucceededEvent(List<Prime31.GooglePurchase> purchaseList, List<Prime31.GoogleSkuInfo> skuList)
	{
		JALTAROLog.I("GameStateMap : OQInventorySucceededEvent");
		// An empty purchase list skips the log line and the consume call.
		if (purchaseList.Count > 0)
		{
			// Every product ID in the inventory is consumed, not just one product.
			string[] productIds = purchaseList.Select((Prime31.GooglePurchase i) => i.productId).ToArray();
			JALTAROLog.I("GameStateMap : consume purchase products: " + string.Join(",", productIds));
			PurchaseManager.instance.ConsumeProducts(productIds);
		}
	}

	private void OQInventoryFailedEvent(string error)
	{
		JALTAROLog.I("GameStateMap : OQInventoryFailedEvent : _s0 = " + error);
	}

	private void OPCompleteAwaitingVerificationEvent(string purchaseData, string signature)
	{
		JALTAROLog.I("GameStateMap : OPCompleteAwaitingVerificationEvent : _s0 = " + purchaseData + " : _s1 = " + signature);
	}

	private void OPSucceededEvent(List<PItem> plist)
	{
		JALTAROLog.I("GameStateMap : OPSucceededEvent : ");
		// All purchased item IDs are passed to consume. An empty list yields an empty array.
		string[] itemIds = plist.Select((PItem i) => i.itemID).ToArray();
		JALTAROLog.I("GameStateMap : consume purchase products: " + string.Join(",", itemIds));
		PurchaseManager.instance.ConsumeProducts(itemIds);
	}

	private void OPFailedEvent(string error)
	{
		JALTAROLog.I("OPFailedEvent : __s0 = " + error);
	}

	private void OCPSucceededEvent(Prime31.GooglePurchase _gp, int _state, PItem item)
	{
		JALTAROLog.I("OCPSucceededEvent : item = " + item);
		// Only state 0 credits the item. Any other state is logged and ignored.
		if (_state == 0)
		{
			long elapsedMilliseconds = 0L;
			// A negative PurchaseStartTime means no start was recorded, so the elapsed time stays
			// 0. For example, a start at 10.0 s and a callback at 12.3456 s give
			// FloorToInt(2345.6) = 2345 ms.
			if (PurchaseStartTime >= 0f)
			{
				elapsedMilliseconds = Mathf.FloorToInt((Time.realtimeSinceStartup - PurchaseStartTime) * 1000f);
			}
			GameMain.PurchaseInfo purchaseInfo = GameMain.MakePurchaseInfoAndroid(_gp, item, 0);
			GameMain.SetPurchase(purchaseInfo, elapsedMilliseconds);
			ItemAdd(item);
		}
	}

	private void OCPFailedEvent(string error)
	{
		JALTAROLog.I("OCPFailedEvent : _s0 = " + error);
	}

	/// <summary>
	/// Assignment replaces whatever handlers the singleton held before. Calling this twice leaves
	/// only this instance's handlers, and all nine are set.
	/// </summary>
	public void InitPurchaseManager()
	{
		PurchaseManager.instance.onBillingSupportedEventFunc = new PurchaseManager.OnBillingSupportedEventFunc(OBSupportedEvent);
		PurchaseManager.instance.onBillingNotSupportedEventFunc = new PurchaseManager.OnBillingNotSupportedEventFunc(OBNotSupportedEvent);
		PurchaseManager.instance.onQueryInventorySucceededEventFunc = new PurchaseManager.OnQueryInventorySucceededEventFunc(OQInventorySucceededEvent);
		PurchaseManager.instance.onQueryInventoryFailedEventFunc = new PurchaseManager.OnQueryInventoryFailedEventFunc(OQInventoryFailedEvent);
		PurchaseManager.instance.onPurchaseCompleteAwaitingVerificationEventFunc = new PurchaseManager.OnPurchaseCompleteAwaitingVerificationEventFunc(OPCompleteAwaitingVerificationEvent);
		PurchaseManager.instance.onPurchaseSucceededEventFunc = new PurchaseManager.OnPurchaseSucceededEventFunc(OPSucceededEvent);
		PurchaseManager.instance.onPurchaseFailedEventFunc = new PurchaseManager.OnPurchaseFailedEventFunc(OPFailedEvent);
		PurchaseManager.instance.onConsumePurchaseSucceededEventFunc = new PurchaseManager.OnConsumePurchaseSucceededEventFunc(OCPSucceededEvent);
		PurchaseManager.instance.onConsumePurchaseFailedEventFunc = new PurchaseManager.OnConsumePurchaseFailedEventFunc(OCPFailedEvent);
	}

	/// <summary>
	/// Clears the same nine callbacks that InitPurchaseManager sets. Without this, the singleton
	/// would keep delegates into this object.
	/// </summary>
	public void CleanupPurchaseManager()
	{
		PurchaseManager.instance.onBillingSupportedEventFunc = null;
		PurchaseManager.instance.onBillingNotSupportedEventFunc = null;
		PurchaseManager.instance.onQueryInventorySucceededEventFunc = null;
		PurchaseManager.instance.onQueryInventoryFailedEventFunc = null;
		PurchaseManager.instance.onPurchaseCompleteAwaitingVerificationEventFunc = null;
		PurchaseManager.instance.onPurchaseSucceededEventFunc = null;
		PurchaseManager.instance.onPurchaseFailedEventFunc = null;
		PurchaseManager.instance.onConsumePurchaseSucceededEventFunc = null;
		PurchaseManager.instance.onConsumePurchaseFailedEventFunc = null;
	}

	private void InitGem()
	{
		oldSD = resultSD = 0;
	}

	/// <summary>
	/// True after AddSD whenever the credited amount changed the player's balance. It stays false
	/// after InitGem because both values are zeroed.
	/// </summary>
	private bool IsUpdateGem
	{
		get
		{
			return oldSD != resultSD;
		}
	}

	private void ItemAdd(PItem _item)
	{
		// A null item is ignored, so AddSD can dereference the item freely.
		if (_item == null)
		{
			return;
		}
		AddSD(_item);
	}

	private void AddSD(PItem _item)
	{
		JALTAROLog.W("AddSD + " + _item.amount);
		// The balance is read before and after AddDollar, so resultSD holds whatever AddDollar
		// actually applied.
		oldSD = mGame.mPlayer.Dollar;
		mGame.mPlayer.AddDollar(_item.amount, true);
		resultSD = mGame.mPlayer.Dollar;
		// The lifetime total grows by the raw item amount, independent of the balance snapshots.
		mGame.mOptions.TotalMasterCurrency += _item.amount;
		// Items with no PCO bundle make GetPCOItems return null and get gems only.
		PCOItems pcoItems = PCOItems.GetPCOItems(_item.pcoKind);
		if (pcoItems != null)
		{
			pcoItems.AddItem(mGame);
		}
		if (PurchaceItemInfo.IsLimitedPCOKind(_item))
		{
			mGame.mPlayer.DeleteLimitedPcoSaveData();
		}
		if (PurchaceItemInfo.IsLevelSegmentPCOKind(_item))
		{
			mGame.mPlayer.LevelSegmentPcoSaveData.buyNumTable.AddNum(_item.kind);
		}
		// Saves after the gems, bundle items, limited-offer deletion and segment count have all
		// been applied, so they persist together.
		mGame.Save();
		SingletonMonoBehaviour<Marketing>.Instance.Give("Gem", _item.amount);
	}

	private void SNSSetProcessing(GameStateMap.SNS_PROCESSING _snsProcessing)
	{
		mSNSProcessing = _snsProcessing;
	}

	private void Network_OnLoginWait()
	{
		// Any kind without a login-wait handler, including OPTION_LOGIN, sends the map straight
		// back to MAIN.
		switch (mSNSProcessing)
		{
		case GameStateMap.SNS_PROCESSING.SOCIAL_RANKING:
			LoginWait_SocialRanking();
			break;
		case GameStateMap.SNS_PROCESSING.FACEBOOK_INDUCTION:
			LoginWait_FacebookInduction();
			break;
		case GameStateMap.SNS_PROCESSING.FACEBOOK_INVITE_FRIEND:
			LoginWait_FacebookInvite();
			break;
		case GameStateMap.SNS_PROCESSING.FRIENDS_RANKING:
			LoginWait_FriendsRanking();
			break;
		default:
			mState.Reset(GameStateMap.STATE.MAIN, true);
			break;
		}
	}

	private void DoSNS(BIJSNS _sns)
	{
		// No default branch, so other kinds do nothing at this step.
		switch (mSNSProcessing)
		{
		case GameStateMap.SNS_PROCESSING.SOCIAL_RANKING:
			DoSNS_SocialRanking(_sns);
			break;
		case GameStateMap.SNS_PROCESSING.FACEBOOK_INDUCTION:
			DoSNS_FacebookInduction(_sns);
			break;
		case GameStateMap.SNS_PROCESSING.FACEBOOK_INVITE_FRIEND:
			DoSNS_FacebookInvite(_sns);
			break;
		case GameStateMap.SNS_PROCESSING.FRIENDS_RANKING:
			DoSNS_FriendsRanking(_sns);
			break;
		}
	}

	private bool SNSSuccess(BIJSNS _sns)
	{
		bool result;
		// OPTION_LOGIN has a success handler even though it has no login-wait or DoSNS step.
		// Unknown kinds report success.
		switch (mSNSProcessing)
		{
		case GameStateMap.SNS_PROCESSING.SOCIAL_RANKING:
			result = SNSSuccess_SocialRanking(_sns);
			break;
		case GameStateMap.SNS_PROCESSING.FACEBOOK_INDUCTION:
			result = SNSSuccess_FacebookInduction(_sns);
			break;
		case GameStateMap.SNS_PROCESSING.FACEBOOK_INVITE_FRIEND:
			result = SNSSuccess_FacebookInvite(_sns);
			break;
		case GameStateMap.SNS_PROCESSING.FRIENDS_RANKING:
			result = SNSSuccess_FriendsRanking(_sns);
			break;
		case GameStateMap.SNS_PROCESSING.OPTION_LOGIN:
			result = SNSSuccess_OptionLogin(_sns);
			break;
		default:
			result = true;
			break;
		}
		return result;
	}

	private bool SNSError(BIJSNS _sns)
	{
		// WAIT parks the state machine while the modal error dialog is open. Recovery happens in
		// OnSNSErrorDialogClosed.
		mState.Reset(GameStateMap.STATE.WAIT, true);
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
		// The SNS kind name is appended to "SNS_" to form the localization key shown in the
		// message.
		string description = string.Format(Localization.Get("SNS_Login_Error_Desc"), Localization.Get("SNS_" + _sns.Kind));
		mConfirmDialog.Init(Localization.Get("SNS_Login_Error_Title"), description, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
		mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(OnSNSErrorDialogClosed));
		mConfirmDialog.SetBaseDepth(75);
		return true;
	}

	private void OnSNSErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		// The reference is dropped before recovery, since the dialog has closed itself.
		mConfirmDialog = null;
		// Kinds without an error handler here get no further transition from this callback.
		switch (mSNSProcessing)
		{
		case GameStateMap.SNS_PROCESSING.SOCIAL_RANKING:
			SNSError_SocialRanking();
			break;
		case GameStateMap.SNS_PROCESSING.FACEBOOK_INDUCTION:
			SNSError_FacebookInduction();
			break;
		case GameStateMap.SNS_PROCESSING.FACEBOOK_INVITE_FRIEND:
			SNSError_FacebookInvite();
			break;
		case GameStateMap.SNS_PROCESSING.FRIENDS_RANKING:
			SNSError_FriendsRanking();
			break;
		}
	}

	private bool SNSDoInvite(BIJSNS _sns)
	{
		try
		{
			// Waits in WAIT until the asynchronous invite callback picks the next state.
			mState.Reset(GameStateMap.STATE.WAIT, true);
			mSNS = _sns;
			IBIJSNSPostData postData = GetPostData(_sns);
			_sns.Invite(postData, delegate(BIJSNS.Response _res, object _userdata)
			{
				JALTAROLog.I(string.Format("SNS Invite Result = {0}", _res));
				// Only a non-null response with result 0 counts as success. Anything else shows
				// the invite error dialog.
				if (_res != null && _res.result == 0)
				{
					// The achievement and server report fire only when ProcessInviteResult returns
					// a positive count.
					if (GameMain.ProcessInviteResult(_sns, _res.detail as IBIJSNSPostData) > 0)
					{
						mGame.AchievementFriendInvite();
						ServerCram.SNSInvite((int)_sns.Kind, null);
					}
					bool handled = true;
					// Only the Facebook induction flow has its own finish step. Every other kind
					// returns to MAIN.
					switch (mSNSProcessing)
					{
					case GameStateMap.SNS_PROCESSING.FACEBOOK_INDUCTION:
						SNSInviteFinished_FacebookInduction();
						break;
					default:
						handled = false;
						break;
					}
					if (!handled)
					{
						mState.Change(GameStateMap.STATE.MAIN);
					}
				}
				else
				{
					SNSInviteError(_sns);
				}
			}, null);
		}
		catch (Exception e)
		{
			JALTAROLog.W("Invite failed by: " + _sns, e);
			SNSInviteError(_sns);
		}
		// Always returns true, whether the invite succeeded, failed or threw.
		return true;
	}

	private bool SNSInviteError(BIJSNS _sns)
	{
		mState.Reset(GameStateMap.STATE.WAIT, true);
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
		string description = string.Format(Localization.Get("Invite_Error_Desc"), Localization.Get("SNS_" + _sns.Kind));
		mConfirmDialog.Init(Localization.Get("Invite_Error_Title"), description, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
		mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(OnSNSInviteErrorDialogClosed));
		// Depth 85 places this dialog above the login error dialog, which uses 75.
		mConfirmDialog.SetBaseDepth(85);
		return true;
	}

	private void OnSNSInviteErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmDialog = null;
		bool handled = true;
		// Mirrors the success path, so both outcomes of an invite end in the same state.
		switch (mSNSProcessing)
		{
		case GameStateMap.SNS_PROCESSING.FACEBOOK_INDUCTION:
			SNSInviteFinished_FacebookInduction();
			break;
		default:
			handled = false;
			break;
		}
		if (!handled)
		{
			mState.Change(GameStateMap.STATE.MAIN);
		}
	}

	/// <summary>
	/// Returns false when no ranking window exists. Otherwise it returns the window's own result.
	/// </summary>
	public bool SocialRankingDisappear(string key, bool force = false)
	{
		if (mSocialRanking != null)
		{
			return mSocialRanking.Disappear(key, force);
		}
		return false;
	}

	public bool SocialRankingAppear(string key, bool force = false)
	{
		if (mSocialRanking != null)
		{
			return mSocialRanking.Appear(key, force);
		}
		return false;
	}

	private bool SocialRankingStartCheck()
	{
		// Without connectivity the flow is not started and the caller gets false.
		bool canCommunicate = GameMain.CanCommunication();
		if (canCommunicate)
		{
			SNSSetProcessing(GameStateMap.SNS_PROCESSING.SOCIAL_RANKING);
			mState.Reset(GameStateMap.STATE.NETWORK_LOGIN_WAIT, true);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Runs while mState stays in NETWORK_LOGIN_WAIT. The early returns let it be called repeatedly
	/// until the window can be built, and after that they stop it from building a second one.
	/// </summary>
	private void LoginWait_SocialRanking()
	{
		if (mLevelInfo == null || mLevelInfo.GetBusy())
		{
			return;
		}
		if (mSocialRanking != null)
		{
			return;
		}
		int stageNumber = mGame.mCurrentStage.StageNumber;
		int hiScore = 0;
		// In event mode, a GetHiScore result of 0 holds the window back.
		if (mGame.mEventMode && mGame.mPlayer.GetHiScore(mGame.mEventMode, mGame.mTrialEventMode, stageNumber, out hiScore) == 0)
		{
			return;
		}
		if (mGame.mTrialEventMode)
		{
			return;
		}
		// The panel is created lazily under the bottom anchor and reused by later ranking windows.
		if (mSocialRankingPanel == null)
		{
			UIPanel panel = Util.CreateGameObject("SocialRankingPanel", mAnchorBottom.gameObject).AddComponent<UIPanel>();
			panel.sortingOrder = Def.SORTINGORDER_FBRANKING;
			panel.depth = 0;
			mSocialRankingPanel = panel;
		}
		mSocialRanking = Util.CreateGameObject("RankingWindow", mSocialRankingPanel.gameObject).AddComponent<SocialRankingWindow>();
		mSocialRanking.SetBaseDepth(65);
		mSocialRanking.Init(stageNumber, new SocialRankingWindow.OnLoginPushed(OnFacebookButtonPushed_SocialRanking));
		SNSSetProcessing(GameStateMap.SNS_PROCESSING.SOCIAL_RANKING);
	}

	private void OnFacebookButtonPushed_SocialRanking()
	{
		// Presses outside NETWORK_LOGIN_WAIT are ignored, which also ignores a second press while
		// a login is already running.
		if (mState.GetStatus() != GameStateMap.STATE.NETWORK_LOGIN_WAIT)
		{
			return;
		}
		// With no level info dialog, the press simply closes the ranking window and returns to
		// MAIN.
		if (mLevelInfo == null)
		{
			if (mSocialRanking != null)
			{
				mSocialRanking.Close();
				mSocialRanking = null;
				mState.Reset(GameStateMap.STATE.MAIN, true);
				return;
			}
		}
		else if (!mLevelInfo.CanFBLogin())
		{
			return;
		}
		// Level info input stays disabled during login. SNSSuccess_SocialRanking or
		// SNSError_SocialRanking turns it back on.
		mLevelInfo.SetInputEnabled(false);
		mSNS = SocialManager.Instance[SNS.Facebook];
		mState.Reset(GameStateMap.STATE.NETWORK_LOGIN00, true);
	}

	private void DoSNS_SocialRanking(BIJSNS _sns)
	{
		// The window is closed before friends reload, so a later login wait builds a fresh one.
		if (mSocialRanking != null)
		{
			mSocialRanking.Close();
			mSocialRanking = null;
		}
		mState.Reset(GameStateMap.STATE.NETWORK_FRIENDS_RELOAD00, true);
	}

	private bool SNSSuccess_SocialRanking(BIJSNS _sns)
	{
		mState.Reset(GameStateMap.STATE.NETWORK_STAGE, true);
		mLevelInfo.SetInputEnabled(true);
		return true;
	}

	private void SNSError_SocialRanking()
	{
		// With no level info dialog, the ranking window is closed and the map returns to MAIN.
		// Otherwise it goes back to waiting with input restored, so the player can try again.
		if (mLevelInfo == null && mSocialRanking != null)
		{
			mSocialRanking.Close();
			mSocialRanking = null;
			mState.Reset(GameStateMap.STATE.MAIN, true);
			return;
		}
		mState.Reset(GameStateMap.STATE.NETWORK_LOGIN_WAIT, true);
		mLevelInfo.SetInputEnabled(true);
	}

	/// <summary>
	/// Each check below that fails logs its reason and returns false, leaving mState unchanged.
	/// </summary>
	private bool FacebookInductionStartCheck()
	{
		if (!GameMain.USE_FACEBOOK)
		{
			JALTAROLog.D("Facebook Induction check skip. Not used.");
			return false;
		}
		BIJSNS facebook = SocialManager.Instance[SNS.Facebook];
		if (!GameMain.IsSNSInviteEnabled(facebook))
		{
			JALTAROLog.D("Facebook Induction check skip. Not invitable.");
			return false;
		}
		if (GameMain.IsSNSLogined(facebook))
		{
			JALTAROLog.D("Facebook Induction check skip. Already login.");
			return false;
		}
		if (FacebookInductionFlag)
		{
			JALTAROLog.D("Facebook Induction check skip. It has displayed.");
			return false;
		}
		if (mGame.mPlayer.CurrentLevel > mGame.mPlayer.PlayableMaxLevel)
		{
			JALTAROLog.D("Facebook Induction check skip. Staying at a special stage.");
			return false;
		}
		if (!mGame.mTutorial.IsTutorialFinished())
		{
			JALTAROLog.D("Facebook Induction check skip. Not finished tutorial.");
			return false;
		}
		// ALWAYS_FB_INTRO bypasses the life check. Otherwise, the first startup after an update,
		// while the global flag is unset, marks the flag and shows the dialog regardless of life.
		// On any other run the dialog appears only when the player has zero lives and no infinite
		// life.
		if (!GameMain.ALWAYS_FB_INTRO)
		{
			if (mGame.mPlayer.mIsUpdateFirstStartup && !GameMain.IsSNSFacebookInductionChecked)
			{
				GameMain.IsSNSFacebookInductionChecked = true;
			}
			else if (mGame.mPlayer.LifeCount > 0 || mGame.mPlayer.InfiniteLife)
			{
				JALTAROLog.D("Facebook Induction check skip. Enough life.");
				return false;
			}
		}
		// Order matters: the kind is set before the state change, so the login-wait dispatch
		// reaches LoginWait_FacebookInduction.
		SNSSetProcessing(GameStateMap.SNS_PROCESSING.FACEBOOK_INDUCTION);
		mState.Reset(GameStateMap.STATE.NETWORK_LOGIN_WAIT, true);
		FacebookInductionFlag = true;
		return true;
	}

	private void LoginWait_FacebookInduction()
	{
		// The dialog is created only once per login wait. Repeated calls while it exists do
		// nothing.
		if (mFacebookInduction != null)
		{
			return;
		}
		mFacebookInduction = Util.CreateGameObject("FacebookInduction", mRoot).AddComponent<FacebookInductionDialog>();
		mFacebookInduction.Init(new FacebookInductionDialog.OnLoginPushed(OnFacebookButtonPushed_FacebookInduction), new FacebookInductionDialog.OnDialogClosed(OnFacebookInductionDialogClosed), FacebookInductionDialog.TYPE.LUXURY);
		SNSSetProcessing(GameStateMap.SNS_PROCESSING.FACEBOOK_INDUCTION);
	}

	private void OnFacebookInductionDialogClosed()
	{
		mState.Reset(GameStateMap.STATE.MAIN, true);
	}

	private void OnFacebookButtonPushed_FacebookInduction()
	{
		if (mState.GetStatus() != GameStateMap.STATE.NETWORK_LOGIN_WAIT)
		{
			return;
		}
		if (mFacebookInduction != null)
		{
			// Input is rejected during login. SNSError_FacebookInduction lifts the rejection on
			// failure.
			mFacebookInduction.SetInputRejection(true);
		}
		mSNS = SocialManager.Instance[SNS.Facebook];
		mState.Reset(GameStateMap.STATE.NETWORK_LOGIN00, true);
	}

	private void DoSNS_FacebookInduction(BIJSNS _sns)
	{
		mState.Reset(GameStateMap.STATE.NETWORK_FRIENDS_RELOAD00, true);
	}

	private bool SNSSuccess_FacebookInduction(BIJSNS _sns)
	{
		return SNSDoInvite(_sns);
	}

	private void SNSInviteFinished_FacebookInduction()
	{
		// With the dialog open, only Close is called here. If the dialog is already gone, state
		// returns to MAIN directly.
		if (mFacebookInduction != null)
		{
			mFacebookInduction.Close();
			mFacebookInduction = null;
		}
		else
		{
			mState.Reset(GameStateMap.STATE.MAIN, true);
		}
	}

	private void SNSError_FacebookInduction()
	{
		mState.Reset(GameStateMap.STATE.NETWORK_LOGIN_WAIT, true);
		if (mFacebookInduction != null)
		{
			mFacebookInduction.SetInputRejection(false);
		}
	}

	public void OnFacebookInvitePushed(GameObject go)
	{
		// Ignored unless the map is in its main state with no marketing screen showing, or when
		// the button reports itself disabled.
		if (!IsStateMain || IsShowingMarketingScreen)
		{
			return;
		}
		JellyImageButton button = go.GetComponent<JellyImageButton>();
		if (!button.IsEnable())
		{
			return;
		}
		SNSSetProcessing(GameStateMap.SNS_PROCESSING.FACEBOOK_INVITE_FRIEND);
		mState.Reset(GameStateMap.STATE.NETWORK_LOGIN_WAIT, true);
	}

	private void LoginWait_FacebookInvite()
	{
		if (mState.GetStatus() != GameStateMap.STATE.NETWORK_LOGIN_WAIT)
		{
			return;
		}
		SNSSetProcessing(GameStateMap.SNS_PROCESSING.FACEBOOK_INVITE_FRIEND);
		mSNS = SocialManager.Instance[SNS.Facebook];
		// An already logged-in account skips login and goes straight to the friend reload.
		if (GameMain.IsSNSLogined(mSNS))
		{
			mState.Reset(GameStateMap.STATE.NETWORK_FRIENDS_RELOAD00, true);
		}
		else
		{
			mState.Reset(GameStateMap.STATE.NETWORK_LOGIN00, true);
		}
	}

	private void DoSNS_FacebookInvite(BIJSNS _sns)
	{
		mState.Reset(GameStateMap.STATE.NETWORK_FRIENDS_RELOAD00, true);
	}

	private IBIJSNSPostData GetPostData(BIJSNS _sns)
	{
		BIJSNSPostData postData = new BIJSNSPostData();
		// When set, the invite URL gets a leading newline, for example "\n" + the URL. Otherwise
		// linkUrl stays empty.
		string linkUrl = string.IsNullOrEmpty(Constants.INVITE_URL) ? string.Empty : "\n" + Constants.INVITE_URL;
		string imageUrl = string.Empty;
		string fileName = "SnoopyDrops.png";
		List<string> excludeIds = GameMain.GetInviteExcludeIds(_sns);
		// Facebook and GooglePlus carry the link only in LinkURL, with an empty string formatted
		// into the message. Other networks also embed the link in the message text.
		switch (_sns.Kind)
		{
		case SNS.Facebook:
		case SNS.GooglePlus:
			postData.ImageURL = imageUrl;
			postData.Title = string.Format(Localization.Get("Invite_Contents_Title"), new object[0]);
			postData.Message = string.Format(Localization.Get("Invite_Contents_Desc_NoPresent"), string.Empty);
			postData.LinkURL = linkUrl;
			postData.FileName = fileName;
			postData.ExcludeIds = excludeIds;
			break;
		default:
			postData.ImageURL = imageUrl;
			postData.Title = string.Format(Localization.Get("Invite_Contents_Title"), new object[0]);
			postData.Message = string.Format(Localization.Get("Invite_Contents_Desc_NoPresent"), linkUrl);
			postData.LinkURL = linkUrl;
			postData.FileName = fileName;
			postData.ExcludeIds = excludeIds;
			break;
		}
		JALTAROLog.I("PostData => " + postData);
		return postData;
	}

	/// <summary>
	/// Logging in from the invite button goes straight on to sending the invite, the same as in the
	/// induction flow.
	/// </summary>
	private bool SNSSuccess_FacebookInvite(BIJSNS _sns)
	{
		return SNSDoInvite(_sns);
	}
}
