/*
 * Drives the map screen one frame at a time through a single switch on mState. It covers asset
 * load and unload, the server exchange after arrival (game info, gifts, friends, ranking results),
 * SNS login and friend reload, and the entry checks that may open dialogs or demos. It also
 * handles page scrolling by drag or buttons, and the fade-based page rebuilds that follow a raised
 * maximum level or an opened roadblock. Each case either polls a condition or asks mState for a
 * new state, and many helper checks return true once they have taken over the flow, after which
 * the case just breaks. The page ring mPage, mCurrentPage, mNowAngle and the fade target fields
 * are shared between the scrolling and rebuild states. After the switch, page and scroll updates
 * run every frame, a marketing refresh is requested on entry to MAIN, and mState.Update is called
 * last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class GameStateMap : GameState ,IMapAvater
{
	//==========================================================
	// インターフェース
	//==========================================================

	/// <summary>フレーム処理</summary>
	public override void Update()
	{		
		// Most cases request their next state with mState.Change and break, so only one case body
		// runs per frame; the one exception is the goto from NETWORK_PROLOGUE into
		// NETWORK_EPILOGUE.
		switch (mState.GetStatus())
		{
		case STATE.LOAD_WAIT:	// マップ用の素材のロード待ち
			// Both the asset load and the screen fade are polled every frame, and the state stays
			// in LOAD_WAIT until both report finished.
			if (isLoadFinished() && mGameState.IsFadeFinished)
			{				
				// With the debug loop flag on, the map requests itself as the next game state and
				// unloads at once, so it goes through loading again instead of entering INIT.
				if (GameMain.USE_DEBUG_DL_TEST_LOOP)
				{
					//マップにきた時にROMダウンロードのチェックを強制
					mGameState.SetNextGameState(GameStateMain.GAME_STATE.MAP);
					mState.Change(STATE.UNLOAD_WAIT);
				}
				else
				{
					mState.Change(STATE.INIT);
				}
			}
			break;
		case STATE.UNLOAD_WAIT:	// 素材のアンロード待ち
			if (isUnloadFinished())
			{
				// After unloading, the map sits in WAIT, which ignores input apart from one
				// tutorial case, while the game state requested earlier through SetNextGameState
				// is pending.
				mState.Change(STATE.WAIT);
			}
			break;	
		case STATE.NETWORK_PROLOGUE: //通信前の初期化
			// Every per-exchange buffer is reset before any request is sent, so results from a
			// previous visit start fresh; mGiftNextState begins at NETWORK_01_99, the state that
			// finishes gift handling.
			SingletonMonoBehaviour<GameMain>.Instance.CRAMTrackEvent("IAM.MAP");
			mNetworkDataModified = false;	// こちらのデータが更新されているか
			mEventInfoPages = null;
			mGiftNextState = STATE.NETWORK_01_99;
			mGotGiftKind = Server.GetGiftKind.GIFT;
			mGotGiftIds = new List<string>();
			mGotAllGifts = new System.Collections.Generic.List<GiftItem>();
			mEventRankingList = new System.Collections.Generic.List<EventRankingSaveData>();
			mEventRankingResponceRankList = new System.Collections.Generic.List<EventRankingDispData>();
			mFriendManager = null;
			// When communication is not possible, control jumps into the epilogue in this same
			// frame. Nothing has been modified and mFriendManager is null, so no save happens, the
			// newly made lists are cleared, and the map goes to MAIN.
			if (!GameMain.CanCommunication()) // NETWORK_EPILOGUEに飛ばす場合は通信可能(マニュアルモード)扱いへ設定を変更する事
			{
				goto case STATE.NETWORK_EPILOGUE;
			}
			// Manual mode stays on from here until the epilogue turns it off; the offline jump
			// also reaches that reset, so the flag ends false on both paths.
			Server.ManualConnecting = true;	// マニュアルモード開始
			mState.Change(STATE.NETWORK_00);
			break;
		case STATE.NETWORK_00: // ゲーム情報を取得
			// The network steps are only dispatched here; no Change follows them in this switch,
			// so each handler's own code decides when the state moves on.
			Network_OnGetGameInfo();
			break;
		case STATE.NETWORK_00_00: // App情報を取得待ち
			Network_OnGetGameInfoWait();
			break;
		//----------------------------------------------------------------
		case STATE.NETWORK_01: // gift.check
			Network_OnGiftCheck();
			break;
		//----------------------------------------- 以下 checkのリストで実行される場合とsaved_giftで実行される場合がある
		case STATE.NETWORK_01_00:
			Network_OnGiftSupport();
			break;
		case STATE.NETWORK_01_01:
			Network_OnGift();
			break;
		case STATE.NETWORK_01_02:
			Network_OnGiftCampaign();
			break;
		case STATE.NETWORK_01_04:
			Network_OnGiftReward();
			break;
		//-------------------------------------------
		case STATE.NETWORK_01_80: // 受け取ったギフト反映
			Network_OnGotGift();
			break;
		case STATE.NETWORK_01_99: // 受け取ったギフト反映終了->次の状態へ
			Network_OnAllGiftFinish();
			break;
		//----------------------------------------------------------------
		case STATE.NETWORK_02: // FriendManager Start
			// A new FriendManager is built for each exchange. If its Start returns false the
			// friend step is skipped and the map goes straight to NETWORK_04; otherwise NETWORK_03
			// pumps its Update every frame until IsFinished.
			mFriendManager = new FriendManager(mGame);
			if (!mFriendManager.Start())
			{
				mState.Change(STATE.NETWORK_04);
			}
			else
			{
				mState.Change(STATE.NETWORK_03);
			}
			break;
		case STATE.NETWORK_03: // FriendManager Wait
			// The null check covers a manager that was never created, so this wait state cannot
			// stall on a missing manager.
			if(mFriendManager == null || mFriendManager.IsFinished())
			{
				mState.Change(STATE.NETWORK_04);
			}
			else
			{
				mFriendManager.Update();
			}
			break;
		//----------------------------------------------------------------
		case STATE.NETWORK_04: // マラソン大会結果チェックへ行く前の分岐
			// This branch point always moves on to NETWORK_06, the first of the ranking result
			// steps.
			mState.Change(STATE.NETWORK_06);
			break;
		//----------------------------------------------------------------
		case STATE.NETWORK_06: // MP 結果をserverへ送る
			Network_OnRankingResultCheck0();
			break;
		case STATE.NETWORK_06_01: // MP ランキング結果を受け取る
			Network_OnRankingResultCheck1();
			break;
		case STATE.NETWORK_06_02: // MP ランキング上位者のデータを取得する
			Network_OnRankingResultCheck2();
			break;
		case STATE.NETWORK_06_03: // MP 最終ランキング ダイアログへ情報をセットする
			Network_OnRankingResultCheck3();
			break;
		//----------------------------------------------------------------
		case STATE.NETWORK_EPILOGUE: // 通信後始末#
			// The game is saved once here if the exchange flagged changes through
			// mNetworkDataModified or the friend manager reports modified data; options are saved
			// before the main save.
			if (mNetworkDataModified || 
				(mFriendManager!=null && mFriendManager.IsDataModified))
			{
				mGame.SaveOptions();
				mGame.Save();
			}
			// The gift and ranking save lists are emptied but kept allocated.
			// mEventRankingResponceRankList is not cleared here, because RANKING_RESULT_0 reads
			// from it later.
			mGotGiftIds.Clear();
			mGotAllGifts.Clear();
			mEventRankingList.Clear();
			// New game friends are reported together with their count: three added friends gives
			// SNSFriendAdd(1, 3). Nothing is sent when the count is zero or when no manager
			// exists.
			if (mFriendManager != null && mFriendManager.NewAddedGameFriendCount > 0)
			{
				int AddedSnsFriendCount = mFriendManager.NewAddedGameFriendCount;
				ServerCram.SNSFriendAdd(1, AddedSnsFriendCount);
			}
			mGame.AchievementFriend();
			OnMapPageMoveFinish();
			Server.ManualConnecting = false;	// マニュアルモード終了
			UpdatePurchaseUserSegment();
			mState.Change(STATE.MAIN);
			break;
		//========================================================
		case STATE.NETWORK_STAGE:
			Network_OnStage();
			break;
		case STATE.NETWORK_STAGE_WAIT:
			Network_OnStageWait();
			break;
		//========================================================
		case STATE.NETWORK_NOTICE_WAIT:
			Network_OnNoticeGetGameInfo();
			break;
		//========================================================
		case STATE.NETWORK_EVENT_WAIT:
			Network_OnSeasonEventGetGameInfo();
			break;
		//========================================================
		case STATE.NETWORK_TRIAL_EVENT_WAIT:
			Network_OnTrialEventGetGameInfo();
			break;
		//========================================================
		case STATE.NETWORK_STAMP_BONUS_WAIT:
			Network_OnStampBonusGetGameInfo();
			break;
		//========================================================
		case STATE.NETWORK_MESAL_STORE_WAIT:
			Network_OnMedalStoreGetGameInfo();
			break;
		//========================================================
		case STATE.NETWORK_LOGIN_LOTTERTY_WAIT:
			Network_OnLoginLotteryGetGameInfo();
			break;
		//========================================================
		case STATE.NETWORK_LOGIN_WAIT:
			Network_OnLoginWait();
			break;
		//========================================================
		case STATE.NETWORK_LOGIN00: // logout
			// WAIT is requested before Login is called, so the Change made inside the callback
			// comes after it and decides the next state. Until the callback runs, the map idles in
			// WAIT.
			mState.Change(STATE.WAIT);
			mSNS.Login(delegate(BIJSNS.Response res, object userdata)
			{
				// This part runs on both success and failure: the Photon player name is set to the
				// multi-connect value and the once-cancelled flag is cleared.
				mGame.mPlayer.SetPhotonPlayerName(Def.CONNECT_PHOTON_MULTI);
				mGame.mIsPhotonRndPlayerNameOnceCanceled = false;
				if (res != null && res.result == BIJSNS.RESULT_SUCCEED) //success login
				{
					mState.Change(STATE.NETWORK_LOGIN01); // login success and getuserinfo
				}
				else //error
				{
					// On a failed login the SNS session is logged out and the friend reload is
					// skipped, going straight to the finishing state.
					mSNS.Logout();
					mState.Change(STATE.NETWORK_FRIENDS_RELOAD03); // original friend data
				}
				mCockpit.UpdateFbButtonState();
				// Friend ETags are replaced with an empty dictionary after every login attempt,
				// whatever its result.
				mGame.mPlayer.FriendETags = new Dictionary<string, int>();
			},null);
			break;
		case STATE.NETWORK_LOGIN01:
			mState.Change(STATE.WAIT);
			mSNS.GetUserInfo(null, delegate(BIJSNS.Response res, object userdata)
			{
				// A failed user info request logs out, but the map still moves on to the friend
				// reload in either case.
				if (res == null || res.result != BIJSNS.RESULT_SUCCEED)	//error
				{
					mSNS.Logout();
				}
				mState.Change(STATE.NETWORK_FRIENDS_RELOAD00); // friend
				mCockpit.UpdateFbButtonState();
			},null);
			break;
		//====================================================
		case STATE.NETWORK_FRIENDS_RELOAD00: // FriendManager Start To Force Mode
			Server.ManualConnecting = true;	// マニュアルモード開始
			// FORCE mode is passed here, unlike the manager built during the normal exchange.
			// Manual mode is switched on again because this path does not pass through
			// NETWORK_PROLOGUE.
			mFriendManager = new FriendManager(mGame, FriendManager.MODE.FORCE);
			if (!mFriendManager.Start())
			{
				mState.Change(STATE.NETWORK_FRIENDS_RELOAD02);
			}
			else
			{
				mState.Change(STATE.NETWORK_FRIENDS_RELOAD01);
			}
			break;
		case STATE.NETWORK_FRIENDS_RELOAD01: // FriendManager Wait
			if(mFriendManager == null || mFriendManager.IsFinished())
			{
				mState.Change(STATE.NETWORK_FRIENDS_RELOAD02);
			}
			else
			{
				mFriendManager.Update();
			}
			break;
		case STATE.NETWORK_FRIENDS_RELOAD02: // 通信後始末#
			// This mirrors the epilogue's friend handling without the gift and ranking cleanup or
			// UpdatePurchaseUserSegment, and it ends in NETWORK_FRIENDS_RELOAD03 instead of MAIN.
			if (mFriendManager!=null && mFriendManager.IsDataModified)
			{
				mGame.SaveOptions();
				mGame.Save();
			}
			if (mFriendManager != null && mFriendManager.NewAddedGameFriendCount > 0)
			{
				int AddedSnsFriendCount = mFriendManager.NewAddedGameFriendCount;
				ServerCram.SNSFriendAdd(1, AddedSnsFriendCount);
			}
			mGame.AchievementFriend();
			OnMapPageMoveFinish();
			Server.ManualConnecting = false;	// マニュアルモード終了
			mState.Change(STATE.NETWORK_FRIENDS_RELOAD03);
			break;
		case STATE.NETWORK_FRIENDS_RELOAD03: // 終了
			// This case makes no state change itself, so SNSSuccess is called on every frame until
			// the state is changed elsewhere.
			SNSSuccess(mSNS);
			break;
		//====================================================
		case STATE.INIT: // 準備
			// LoginLottery情報が更新されていたらボタンを更新する
			if(mLastUpdateTimeLoginLotteryButton != mGame.mPlayer.LastGetGameInfo || UpdateLotteryForceOnce)
			{
				// mLastUpdateTimeLoginLotteryButton keeps the game-info time the icon was last
				// built for. The icon is rebuilt only when LastGetGameInfo differs from it or
				// UpdateLotteryForceOnce is set, and the force flag is consumed here.
				mCockpit.UpdateLotteryIcon();
				mLastUpdateTimeLoginLotteryButton = mGame.mPlayer.LastGetGameInfo;
				UpdateLotteryForceOnce = false;
			}

			// The entry checks run in a fixed order, and each returns true when it has started
			// something. Breaking then leaves the next state to whatever that check requested, and
			// the later checks wait for a later pass through INIT.
			if(StampBonusRewardAndPeriodCheck())
			{
				break;
			}
			if(Stage1500Check())
			{
				break;
			}
			if(this.StoryDemoStartCheck())
			{
				break;
			}
			if (mGame.GetPresentBoxNum(Def.BOX_TYPE.ACCESSORY) > 0)//持っているギフトの中にアクセサリがあったら
			{
				// The newest accessory box is taken from the end: with three boxes the index is 2.
				// The box is removed right away, so a later INIT pass shows the next one, one
				// dialog at a time.
				int index = mGame.GetPresentBoxNum(Def.BOX_TYPE.ACCESSORY) - 1;
				mPresentBox = mGame.GetPresentBox(Def.BOX_TYPE.ACCESSORY, index);
				MapPageData.LEVEL_INFO info = mPage[GetRingIndex(0)].mData.GetLevelInfo(mPresentBox.boxType, mPresentBox.itemIndex);
				string msg = string.Empty;
				if (info != null)
				{
					msg = info.accessoryMessage;
				}
				//解放通知炎を表示させないように通知済みに
				mGame.mPlayer.UnlockAccessoriesNoticeCount = mGame.mPlayer.Accessories.Count;
				mGame.AchievementStarCollection();
				CollectionDialog dlg = Util.CreateGameObject("CollectionDialog", mRoot).AddComponent<CollectionDialog>();
				dlg.Init(CollectionDialog.MODE.COLLECT, mPage[GetRingIndex(0)].mData, mPresentBox.itemIndex, mAnchorBottom, msg);
				dlg.SetClosedCallback(OnUnlockCollectionDialogClosed);
				mGame.RemovePresentBox(mPresentBox);
				
				// The map is grayed out and put in WAIT while the collection dialog is open;
				// OnUnlockCollectionDialogClosed is registered for when it closes.
				StartCoroutine("GrayOut");
				mState.Change(STATE.WAIT);
			}
			else if(TutorialStartCheckOnInit())
			{
				break;
			}
			else
			{
				// A stage-open effect plays when the playable level has passed the last announced
				// level. For example, PlayableMaxLevel 12 against OpenNoticeLevel 11 plays the
				// effect for 12 and stores 12, and saving at once keeps it from repeating.
				if (mGame.mPlayer.PlayableMaxLevel > mGame.mPlayer.OpenNoticeLevel)
				{
					//ステージ解放演出を行う
					mPage[GetRingIndex(0)].StartStageOpenEffect(mGame.mPlayer.PlayableMaxLevel);
					mGame.mPlayer.OpenNoticeLevel = mGame.mPlayer.PlayableMaxLevel;
					mGame.Save();
					mState.Change(STATE.STAGEOPEN_WAIT);

					//チュートリアルでなかったらレベル情報表示
					if (mGame.mPlayer.PlayableMaxLevel != 1)
					{
						// Level 1 is left out of the automatic level info. MAIN reads
						// mAutoOpenLevelInfo later to open the stage dialog for PlayableMaxLevel.
						mAutoOpenLevelInfo = true;
					}
				}
				else
				{
					if (StarEffectCheck())
					{
						break;
					}
					if (MoveShuffleToGem())
					{
						break;
					}
					// After a partner is gained in an event, the map returns to MAIN directly and
					// skips the server exchange this time; the flag is cleared, so this happens
					// only once.
					if (mGetParterInEvent)
					{
						mState.Change(STATE.MAIN);
						mGetParterInEvent = false;
						break;
					}
					else
					{ 
						// Only when no entry check fired does INIT go on to the server exchange.
						mState.Change(STATE.NETWORK_PROLOGUE);
					}

				}
			}
			break;
		case STATE.MAIN: // メインループ
			// When IsUpdateGem is set, the map is reset to WAIT and a restore notice with a single
			// OK button is shown; closing it starts the SDUpDownEffect coroutine.
			if (IsUpdateGem)
			{
				mState.Reset(STATE.WAIT, true);

				// ダイアログ作成
				mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
				mConfirmDialog.Init(
					Localization.Get("Purchase restore title"), 
					Localization.Get("Purchase restore"),
					ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY,
					true);
				mConfirmDialog.SetClosedCallback(
					(ConfirmDialog.SELECT_ITEM item) => {
						StartCoroutine(SDUpDownEffect());
					}
				);
				mConfirmDialog.SetBaseDepth(70);
			}
			else
			{
				// LoginLottery情報が更新されていたらボタンを更新する
				if(mLastUpdateTimeLoginLotteryButton != mGame.mPlayer.LastGetGameInfo || UpdateLotteryForceOnce)
				{
					mCockpit.UpdateLotteryIcon();
					mLastUpdateTimeLoginLotteryButton = mGame.mPlayer.LastGetGameInfo;
					UpdateLotteryForceOnce = false;
				}
				// The long check chain below runs only on the first frame of MAIN. Later frames
				// handle the max level and roadblock openings and the scrolling instead.
				if (mState.IsChanged())	// これ以下はメニューから戻って来た時は処理しない
				{
					// Checks run in priority order, and the first that returns true ends this
					// frame's work. The maintenance and cheater checks also cancel the pending
					// automatic stamp bonus level info.
					if (SingletonMonoBehaviour<Marketing>.Instance.IsMessageViewShown)
					{
						mState.Reset(STATE.MARKETINGVIEW, true);
						break;
					}
					else if (this.MaintenanceModeStartCheck())
					{
						mGame.mIsAutoOpenStampBonusLevelInfo = false;
						break;
					}
					else if (CheaterStartCheck())
					{
						mGame.mIsAutoOpenStampBonusLevelInfo = false;
						break;
					}
					else if (this.TutorialStartCheckOnMain())
					{
						break;
					}
					else if (this.RoadBlockDemoStartCheck())
					{			
						break;
					}
					else if (this.TransferCodeCheck())
					{			
						break;
					}
					else if (this.RankingResultCheck())
					{
						break;
					}
					else if (this.RankingStartCheck())
					{
						break;
					}
					else if (this.RankingRankUpStartCheck())
					{
						break;
					}
					else if (mGame.mIsAutoOpenStampBonusLevelInfo)
					{
						// A pending stamp bonus request opens the stage dialog for
						// PlayableMaxLevel and clears both auto-open flags, so the level info is
						// not opened a second time later.
						mGame.mIsAutoOpenStampBonusLevelInfo = false;
						mAutoOpenLevelInfo = false;
						OnStageButtonPushed(mGame.mPlayer.PlayableMaxLevel);
						break;
					}
					else if (this.WebviewStartCheck())
					{
						break;
					}
					else if (this.GiftStartCheck())
					{
						break;
					}
					else if (CheckIncompleteLoginLotteryReward())
					{
						break;
					}
					else if (DeepLinkStartCheck())
					{
						break;
					}
					// --------------------------------------------------------------
					else if (TutorialStartCheck())
					{
						break;
					}
					else if (SeasonEventCheckOnStateMainLast())
					{
						// The event and medal checks set mSkipNoIAPCampaignSaleTutorial. Nothing
						// in this method clears it, so DispSaleDialog below also stays skipped on
						// later entries to MAIN.
						mSkipNoIAPCampaignSaleTutorial = true;
						break;
					}
					else if ( TrialEventCheckOnStateMainLast())
					{
						mSkipNoIAPCampaignSaleTutorial = true;
						break;
					}
					else if (PlanetEventCheckOnStateMainLast())
					{
						mSkipNoIAPCampaignSaleTutorial = true;
						break;
					}
					else if (MedalTutorialExistingPlayer())
					{
						mSkipNoIAPCampaignSaleTutorial = true;
						break;
					}
					else
					{
						// When none of the earlier checks fired, the medal store and menu checks
						// run, and the purchase and sale dialog chain below is evaluated in the
						// same frame.
						this.MedalStoreCheck();
						this.MenuCheck();
					}

					
					if (DispPurchaseDialogForceDisp())//promotion中は(relay_incentive)各機能のチュートリアルやイベント演出を行わずにダイアログ表示
					{
						// mbSkipPurchaseDaialogTutorial is set whenever the forced purchase dialog
						// is shown.
						mbSkipPurchaseDaialogTutorial = true;
						break;
					}
					else if (this.SaleStoreTutorial())
					{
						break;
					}
					else if (!mSkipNoIAPCampaignSaleTutorial && DispSaleDialog())
					{
						break;
					}
					else if (this.EventForceMove())
					{
						break;
					}
					else
					{
						if (mAutoOpenLevelInfo)
						{
							// If the stamp bonus check takes over, mAutoOpenLevelInfo stays true
							// so the level info is tried again on a later entry to MAIN. Otherwise
							// the flag is cleared and the stage dialog opens for PlayableMaxLevel.
							if (this.StampBonusCheckOnStateMainLast(true))
							{
							}
							else
							{
								mAutoOpenLevelInfo = false;
								OnStageButtonPushed(mGame.mPlayer.PlayableMaxLevel);
							}
						}
					}
				}
				else
				{
					// bExec records that a max level or roadblock step ran this frame, which keeps
					// the stamp bonus check below from also running.
					bool bExec = false;
					if (GameMain.EventInfo != null && GameMain.EventInfo.RemoteMaxLevel > 0)
					{
						// A positive remote max level from event info can only raise MaxLevel. For
						// example, 300 against 280 sets 300 and then runs CheckAndAdjustMaxLevel,
						// while a lower remote value changes nothing.
						if (GameMain.EventInfo.RemoteMaxLevel > mGame.mPlayer.MaxLevel)
						{
							mGame.mPlayer.MaxLevel = GameMain.EventInfo.RemoteMaxLevel;
							mGame.mPlayer.CheckAndAdjustMaxLevel();
						}
					}

					// oldMaxLevel holds the max level the map last acted on, so each raise is
					// handled once and then oldMaxLevel catches up.
					if (oldMaxLevel < mGame.mPlayer.MaxLevel)
					{
						// The page holding the playable level is compared with the page of the new
						// max level. With pages 30 and 45, 30 is at least 45 minus 20, so the map
						// fades over to the page of the old max level. With pages 10 and 45, only
						// mMaxPage is updated.
						mGame.Save();
						// playableMaxLevelでのページ
						int currentPageBottom = mGame.mPlayer.MapNumber(mGame.mPlayer.PlayableMaxLevel);
						// maxlevelでのページ
						int maxPage = mGame.mPlayer.MapNumber(mGame.mPlayer.MaxLevel);
						// 今いるページから20ページ以内にmaxlevelのページが存在するか
						if (currentPageBottom >= maxPage - 20)
						{
							mFadeBeforePage = mCurrentPage;	// 現在ページをフェードすると同時にこのページを作る
							mFadeTargetPage = mGame.mPlayer.MapNumber(oldMaxLevel);	// 今はまだ解放されていないメインアバターのいるページ
							mState.Change(STATE.MAXLEVELOPEN_PAGEMOVE_FADEOUT);
							bExec = true;
						}
						else
						{
							mMaxPage = mGame.mPlayer.MapNumber(mGame.mPlayer.MaxLevel);
						}
						oldMaxLevel = mGame.mPlayer.MaxLevel;
					}
					else if (mGame.mPlayer.RoadblockReachLevel == mGame.mPlayer.PlayableMaxLevel && mGame.mPlayer.RoadblockReachLevel < mGame.mPlayer.MaxLevel)
					{
						// RB解放処理は解放イベントを発生させるページが表示過程であっても行う
						// p1:解放すべかりし日付
						DateTime p1 = mGame.mPlayer.LastReachRoadBlockOpenDate;
						// p2:到達時刻から解放時間経過後の日付
						DateTime p2 = mGame.mPlayer.RoadblockReachTime.AddSeconds(GameMain.GetRoadBlockOpenSecond());
						// This branch runs only while the player stands at a roadblock below
						// MaxLevel. p1 ends as the earlier of the stored open time and the reach
						// time plus the open delay: reached at 10:00 with a 3600 second delay and
						// a stored 12:00, p1 becomes 11:00.
						if (p2 < p1)
						{
							p1 = p2;
						}
						//------------------------------------------------------------------
						// キャンペーン
						if (mGame.GetDailyCampaignFreeRB() != null)
						{
							// ダイアログを出した後の挙動の為時間を飛ばす
							p1 = DateTime.Now;
						}

						// With a daily free roadblock campaign, p1 has just been set to now, so
						// the open condition holds at once. The roadblock opens when now reaches
						// p1 or when the stage's page has no roadblock, and the chosen p1 is
						// stored.
						MapPageData sToPageData = GameMain.GetStageMapData(mGame.mPlayer.RoadblockReachLevel);
						if (sToPageData != null)
						{
							if ((DateTime.Now >= p1) || !sToPageData.roadBlockExist)
							{
								// When the map is already on the roadblock page, a page with a
								// real roadblock grays out the map and opens the roadblock dialog,
								// while a page without one is folded away automatically. From any
								// other page the map first fades over to the roadblock page.
								mGame.mPlayer.LastReachRoadBlockOpenDate = p1;
								// 現在いるページに遷移していれば
								if (mCurrentPage == mGame.mPlayer.MapNumber(mGame.mPlayer.RoadblockReachLevel))
								{
									if (sToPageData != null && sToPageData.roadBlockExist)
									{
										//解放可能フラグを解除する
										mMaxPage = mGame.mPlayer.MapNumber(mGame.mPlayer.MaxLevel);
										StartCoroutine("GrayOut");

										//ロードブロック折りたたみ　ロードブロック解放ダイアログ表示
										OpenRoadBlock(sToPageData);
									}
									else
									{
										//ロードブロック折りたたみ 次のページへ
										AutoOpenRoadBlock();
										OnMapPageMoveFinish();	//アバター移動放置防止
									}
								}
								else
								{
									mFadeBeforePage = mCurrentPage;	// 現在ページをフェードすると同時にこのページを作る
									mFadeTargetPage = mGame.mPlayer.MapNumber(mGame.mPlayer.RoadblockReachLevel);	// roadblockのステージページ
									mState.Change(STATE.ROADBLOCKOPEN_PAGEMOVE_FADEOUT);
								}
								bExec = true;
							}
						}
					}

					// This check is skipped when bExec is set; a true result ends the frame before
					// touch handling.
					if (!bExec && StampBonusCheckOnStateMainLast(false))
					{
						break;
					}

					// このあたりはマップの操作処理
					if (mPageMoveLock == MapPage.PRESS.HIT || mState.GetNextStatus() != STATE.MAIN)
					{
						// ページを次か前へ移動させるコードの実行を抑制するだけ
					}
					else
					{
						// Paging is held off while a page element holds the press (mPageMoveLock
						// is HIT) or another state is already requested. mPageMoved limits one
						// touch to a single page move until all touches are released.
						if ((mGame.mTouchWasDrag || mScrollUpPress || mScrollDownPress) && !mPageMoved)
						{
							// どっちへ動かしたか
							Vector2 drag = mGame.mTouchPos - mGame.mTouchPosOld;
							// Each frame's drag length is added to mNowAngle, signed by its
							// vertical direction and scaled by 0.08. A 50 pixel drag with negative
							// y adds 4 and one with positive y subtracts 4, so about 125 pixels in
							// one direction crosses the threshold of 10.
							mNowAngle -= Mathf.Abs(drag.magnitude) * (drag.y < 0 ? -1 : 1) * 0.08f;	// UI操作速度の補正値
							mPageMoveBacking = false;

							// ページを移動させる 次かぜんかいのページがあればページが動くようになっている
							if ((mNowAngle > 10f || mScrollUpPress) && mCurrentPage < mGame.mPlayer.MapNumber(Constants.MAX_AVAILABLE_LEVEL))	// ステージ数による制限
							{
								// Paging up is allowed only below the page of MAX_AVAILABLE_LEVEL,
								// and paging down only above page 0. The scroll buttons start a
								// move without needing any drag angle.
								mState.Change(STATE.PAGEUP);
								mPageMoved = true;
								mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_MAP_PAGE);
							}
							else if (mNowAngle < -10f || mScrollDownPress)
							{
								if (mCurrentPage > 0)
								{
									mState.Change(STATE.PAGEDOWN);
									mPageMoved = true;
									mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_MAP_PAGE);
								}
							}

							// 押し続けによる暴走防止
							if (mCurrentPage <= 0 && mNowAngle < 0f)
							{
								// At either end page the angle is pinned to 0; otherwise it would
								// keep growing where no move can start.
								mNowAngle = 0f;
							}
							if (mCurrentPage >= mGame.mPlayer.MapNumber(Constants.MAX_AVAILABLE_LEVEL) && mNowAngle > 0f)
							{
								mNowAngle = 0f;
							}
							// Neighbour pages are enabled while dragging, and oldDrag remembers
							// this so they are disabled once the drag ends and the angle is back
							// at 0.
							SetOtherPageEnable(true);
							oldDrag = true;
						}

						// 次へ、前へを押していないならView位置を正常位置に戻す動作
						else
						{
							// タッチされていないならスクロールペインの位置を戻す
							mPageMoveBacking = true;
							if (mNowAngle < 0)
							{
								// The angle eases back toward 0 at 35 per second, so from 7 it
								// takes 0.2 seconds. Neighbour pages are disabled once it reaches
								// 0.
								mNowAngle += Time.deltaTime * 35f;
								if (mNowAngle >= 0f)
								{
									mPageMoveBacking = false;
									mNowAngle = 0f;

									SetOtherPageEnable(false);
								}
							}
							else if (mNowAngle > 0)
							{
								mNowAngle -= Time.deltaTime * 35f;
								if (mNowAngle <= 0f)
								{
									mPageMoveBacking = false;
									mNowAngle = 0f;
									
									SetOtherPageEnable(false);
								}
							}
							else
							{
								if (oldDrag)
								{
									SetOtherPageEnable(false);
									oldDrag = false;
								}
							}
						}
					}
				
					// 画面上を全てリリースした
					if (!mGame.mTouchCnd)
					{
						// ホールド解除
						mPageMoved = false;
						// Releasing every touch clears the one-move hold and the press lock, so
						// the next touch can page again.
						mPageMoveLock = MapPage.PRESS.NONE;
					}

					// 画面上にタッチした瞬間の処理
					if (mGame.mTouchDownTrg)
					{
						int ringIndex = GetRingIndex(0);
						if (mPage[ringIndex] != null)
						{
							Vector3 screenPos = new Vector3(mGame.mTouchPos.x, mGame.mTouchPos.y, 0f);
							// The center page decides what the press hit. Its result becomes
							// mPageMoveLock and blocks paging while it is HIT.
							mPageMoveLock = mPage[ringIndex].OnScreenPress(mCamera.ScreenToWorldPoint(screenPos));
						}
					}
					else if (mGame.mBackKeyTrg)	// Android戻るボタン押下
					{
						// The back key is handled only on frames without a new touch.
						OnBackKeyPushed();
					}
				}
			}
			break;

		case STATE.PAGEDOWN: // ページ数の若い方へ
			if (mState.IsChanged())
			{
				// On the first frame of PAGEDOWN the page move is started. On 2:1 screens the page
				// two steps back is created now and handed over when the scroll ends.
				OnMapPageMoveStart( -1 );

				// 2:1画面用の前準備
				if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
				{
					mPreLoadMapPage = CreatePrevMapPage(-2);
					SetDispBallon(-1);
				}
			}

			// The scroll speed is reset each time a move starts; the DO state then advances the
			// angle each frame.
			mScrollSpeed = SCROLL_SPEED;
			mState.Change(STATE.PAGEDOWN_DO);
			break;

		case STATE.PAGEDOWN_DO: //スクロールするが終了か
			// mNowAngle falls by mScrollSpeed per second until it reaches -90, the point where the
			// old page is swapped out.
			mNowAngle -= Time.deltaTime * mScrollSpeed;
			if (mNowAngle <= -90f)
			{
				// 真横で消去などの処理
				mNowAngle = 0f;
				// The page in the offset +1 slot before the move is destroyed and its slot
				// emptied. mCurrentPage then steps back, and a new previous page goes into the
				// offset -1 slot.
				int ringIndex = GetRingIndex(1);	// 移動前に表示されていたページ
				if (mPage[ringIndex] != null)
				{
					mPage[ringIndex].RemoveAvater();
					DestroyImmediate(mPage[ringIndex].gameObject);
					mPage[ringIndex] = null;
				}
				mCurrentPage--;
				int addR = -1;
				int createMapIndex = mCurrentPage + addR;
				// After stepping back to page 0 the new index would be -1, so nothing is created;
				// from page 1 the index is 0 and that page is built.
				if (createMapIndex >= 0)
				{
					ringIndex = GetRingIndex(addR); // 移動前は表示されていなかったが移動後は表示されているページ
									
					if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
					{
						//先にロードおいたやつを入れる
						mPage[ringIndex] = mPreLoadMapPage;
						mPreLoadMapPage = null;
					}
					else
					{
						mPage[ringIndex] = CreatePrevMapPage(addR);
					}
					mAvater.FindPosition(); // アバター次位置
				}
				// Balloons, map images, rainbow and effect visibility are refreshed for the new
				// set of pages before the state moves to PAGEUPDOWN_END.
				UpdateDispBallon();
				MapImageCheck();
				RainbowVisibleCheck();
				MapEffectVisibleCheck();
				OnMapPageMoveFinish();
				mState.Change(STATE.PAGEUPDOWN_END);
			}
			break;

		case STATE.PAGEUP: // ページ数の大きい方へ
			if (mState.IsChanged())
			{
				OnMapPageMoveStart(1);

				// 2:1画面用の前準備
				if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
				{
					// The preparation mirrors PAGEDOWN, preloading the page two steps ahead on 2:1
					// screens.
					mPreLoadMapPage = CreateNextMapPage(2);
					SetDispBallon(1);
				}
			}

			mScrollSpeed = SCROLL_SPEED;
			mState.Change(STATE.PAGEUP_DO);
			break;

		case STATE.PAGEUP_DO: //スクロールするが終了か
			// This mirrors PAGEDOWN_DO: the angle rises to 90, the page at offset -1 is destroyed,
			// mCurrentPage steps forward, and a new next page is added only up to
			// mMaxAvailablePage.
			mNowAngle += Time.deltaTime * mScrollSpeed;
			if (mNowAngle >= 90f)
			{
				// 真横で消去などの処理
				mNowAngle = 0f;
				int ringIndex = GetRingIndex(-1);				
				if (mPage[ringIndex] != null)
				{
					mPage[ringIndex].RemoveAvater();
					Destroy(mPage[ringIndex].gameObject);
					mPage[ringIndex] = null;
				}
				mCurrentPage++;
				int addR = 1;
				int createMapIndex = mCurrentPage + addR;
				if (createMapIndex <= mMaxAvailablePage)
				{
					ringIndex = GetRingIndex(addR);

					if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
					{
						//先にロードおいたやつを入れる
						mPage[ringIndex] = mPreLoadMapPage;
						mPreLoadMapPage = null;
					}
					else
					{
						mPage[ringIndex] = CreateNextMapPage(addR);
					}
					mAvater.FindPosition(); // アバター次位置
				}
				UpdateDispBallon();
				MapImageCheck();
				RainbowVisibleCheck();
				MapEffectVisibleCheck();
				OnMapPageMoveFinish();
				mState.Change(STATE.PAGEUPDOWN_END);
			}
			break;
		case STATE.PAGEUPDOWN_END: // スクロールが終了したのでラインエフェクトなど
			// If StarEffectCheck returns true, the next state is left to it; STAREFFECT_WAIT later
			// returns to MAIN when the previous state was PAGEUPDOWN_END.
			if(!this.StarEffectCheck())
			{
				mState.Change(STATE.MAIN);
			}
			break;
		case STATE.PAGEUP_FOR_STAGEOPEN: // ステージ解放演出用にページ数の大きい方へ
			if (mState.IsChanged())
			{
				// mWaitTime is set to 3 seconds on entry, so the automatic page move for a stage
				// opening starts only after that delay.
				mWaitTime = 3.0f;
			}
			if(mWaitTime > 0f)
			{
				mWaitTime -= Time.deltaTime;
			}
			else
			{
				OnMapPageMoveStart(1);

				// 2:1画面用の前準備
				if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
				{
					mPreLoadMapPage = CreateNextMapPage(2);
				}
				mScrollSpeed = SCROLL_SPEED;
				mState.Change(STATE.PAGEUP_FOR_STAGEOPEN_DO);
			}
			break;

		case STATE.PAGEUP_FOR_STAGEOPEN_DO:
			mNowAngle += Time.deltaTime * mScrollSpeed;
			if (mNowAngle >= 90f)
			{
				// 真横で消去などの処理
				mNowAngle = 0f;
				// The same page swap as PAGEUP_DO, except that the destroyed page's avatar is not
				// removed first and no balloons are prepared when the move starts.
				int ringIndex = GetRingIndex(-1);
			
				if (mPage[ringIndex] != null)
				{
				
					Destroy(mPage[ringIndex].gameObject);
					mPage[ringIndex] = null;
				}
				mCurrentPage++;
				int addR = 1;
				int createMapIndex = mCurrentPage + addR;
				if (createMapIndex <= mMaxAvailablePage)
				{
				
					ringIndex = GetRingIndex(addR);

					if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
					{
						mPage[ringIndex] = mPreLoadMapPage;
						mPreLoadMapPage = null;
					}
					else
					{
						mPage[ringIndex] = CreateNextMapPage(addR);
					}

				}

				UpdateDispBallon();
				MapImageCheck();
				RainbowVisibleCheck();
				MapEffectVisibleCheck();
				OnMapPageMoveFinish();

				// Once on the new page, the opening effect plays for PlayableMaxLevel and
				// OpenNoticeLevel is stored and saved, as in INIT.
				mPage[GetRingIndex(0)].StartStageOpenEffect(mGame.mPlayer.PlayableMaxLevel);
				mGame.mPlayer.OpenNoticeLevel = mGame.mPlayer.PlayableMaxLevel;
				mGame.Save();

				// The page at offset -1 is the former center page, which the move kept. It hides
				// its roadblock balloon, shows its roadblock level button as unlocked, and drops
				// its avatar.
				mPage[GetRingIndex(-1)].RoadBlockBalloonEnable(false);
				mPage[GetRingIndex(-1)].ReplaceStageButton(mPage[GetRingIndex(-1)].mData.roadBlockLevel, MapStageButton.BUTTON_MODE.UNLOCK);
                mPage[GetRingIndex(-1)].RemoveAvater();
                
                mAvater.FindPosition(); // アバター次位置
                mAvater.RemoveAvater();
            
				mState.Change(STATE.STAGEOPEN_WAIT);
			}
			break;

		case STATE.STAGEOPEN_WAIT: //演出が終わるのを待つ
			// The state holds until the center page's effect reports finished, then the normal
			// server exchange begins.
			if (mPage[GetRingIndex(0)].IsEffectFinished())
			{
				mState.Change(STATE.NETWORK_PROLOGUE);
			}
			break;

		case STATE.ACCESSORIEOPEN_WAIT:
			// This reads mPresentBox as chosen in INIT, so that field must still refer to the
			// opened accessory box.
			if (mPage[GetRingIndex(0)].IsEffectFinished())
			{
				//StarCollectionDemoがあれば
				MapPageData.LEVEL_INFO info = mPage[GetRingIndex(0)].mData.GetLevelInfo(mPresentBox.boxType, mPresentBox.itemIndex);
				// A level with an accessory demo starts that demo; otherwise INIT runs again and
				// picks up any further accessory boxes.
				if (info != null && info.accessoryDemo != string.Empty)
				{
					StartStoryDemo(info.accessoryDemo);
				}
				else
				{
					mState.Change(STATE.INIT);
				}
			}
			break;

		case STATE.MAXLEVELOPEN_PAGEMOVE_FADEOUT: //バルーンが増加し、表示欄数が増えたのでフェードイン
			if (mState.IsChanged())
			{
				fadeManager.mBaseDepth = FADEOUT_DEPTH;
				fadeManager.FadeOut();
			}
			// Once the fade has finished, every page is destroyed, the page limits are recomputed
			// from MaxLevel and MAX_AVAILABLE_LEVEL, and the scroll state is reset before the
			// rebuild.
			if (fadeManager.IsFadeFinished())
			{
				// すべてのページを削除
				for (int i = 0, max = mPage.Length; i < max; ++i)
				{
					if (mPage[i] != null)
					{
						SDGraphics.SafeDestroy(mPage[i].gameObject);
						mPage[i] = null;
					}
				}
				mMaxPage = mGame.mPlayer.MapNumber(mGame.mPlayer.MaxLevel);
				mMaxAvailablePage = mGame.mPlayer.MapNumber(Constants.MAX_AVAILABLE_LEVEL);
				
				mPageMoveLock = MapPage.PRESS.NONE;
				mPageMoved = false;
				mNowAngle = 0f;
				mFriendIconVisible = true;

				mCurrentPage = mFadeTargetPage;
				for (int i = -1; i <= 1; ++i)
				{
					int createMapIndex = mCurrentPage + i;
					// The new current page and its two neighbours are built, skipping indexes
					// outside 0 to mMaxAvailablePage; a target of page 0 builds only pages 0 and
					// 1.
					if (createMapIndex < 0 || createMapIndex > mMaxAvailablePage)
					{
						continue;
					}

					int ringIndex = GetRingIndex(i);
					mPage[ringIndex] = Util.CreateGameObject("Page" + createMapIndex, mAnchorCenter.gameObject).AddComponent<MapPage>();
					// Both the fade target page and the max level page are built locked in this
					// rebuild.
					bool isLocked = (createMapIndex == mFadeTargetPage || createMapIndex == mMaxPage) ? true : false;
					mPage[ringIndex].Init(this, createMapIndex, OnStageButtonPushed, OnCharacterTapped, OnMapAccessoryTapped, isLocked, IsDispBallonAtFirst(i));
				}

				MapImageCheck();
				RainbowVisibleCheck();
				MapEffectVisibleCheck();
				UpdateMapPages();

				mState.Change(STATE.MAXLEVELOPEN_PAGEMOVE_FADEIN);
			}
			break;

		case STATE.MAXLEVELOPEN_PAGEMOVE_FADEIN:
			if (mState.IsChanged())
			{
				// The avatar is repositioned only when the fade stayed on the same page and that
				// page holds PlayableMaxLevel.
				if(mFadeTargetPage == mFadeBeforePage && mCurrentPage == mGame.mPlayer.MapNumber(mGame.mPlayer.PlayableMaxLevel))
				{
					mAvater.FindPosition();	//解放可能アバター次位置
				}

				fadeManager.FadeIn();
			}

			if (fadeManager.IsFadeFinished() == true)
			{
				mState.Change(STATE.MAXLEVELOPEN_ANIMEWAIT);
			}
			break;

		case STATE.MAXLEVELOPEN_ANIMEWAIT: //バルーンから吸い出し演出 
			// MAXLEVELがくるステージまで吸い出しアニメが終了するとダイアログ表示
			MapPage lockedPage = null;
			// The page showing mCurrentPage is looked up on every frame, since no such page may
			// exist.
			for (int i = 0, max = mPage.Length; i < max; ++i) {
				if (mPage[i] != null && mPage[i].mPageNum == mCurrentPage) {
					lockedPage = mPage[i];
				}
			}

			if(mState.IsChanged()) {
				// On entry, a missing page means there is no animation, so the max level dialog
				// opens at once; otherwise the page's animation starts. Either way a 10 second
				// limit is set.
				if (lockedPage == null) {	// 吸い出し演出がないのでダイアログ表示
					mMaxPage = mGame.mPlayer.MapNumber(mGame.mPlayer.MaxLevel);
					mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
					string desc = string.Format(Localization.Get("MaxLevelOpen_Desc"));
					mConfirmDialog.Init(
						Localization.Get("MaxLevelOpen_Title"), 
						desc,
						ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY,
						true);
					mConfirmDialog.SetClosedCallback(OnMaxLevelOpenDialogClosed);
					mConfirmDialog.SetBaseDepth(70);
					mState.Change(STATE.MAXLEVELOPEN_DIALOGWAIT);
				}
				else {
					lockedPage.StartMaxLevelOpenAnime();
				}
				mWaitTime = 10;
			}
			else {
				// The dialog opens when the animation reports done or when the 10 seconds run out,
				// whichever comes first, so a stalled animation cannot keep the map here.
				mWaitTime -= Time.deltaTime;
				if (lockedPage != null) {
					if (lockedPage.CheckMaxLevelOpenAnime() || mWaitTime <= 0f) {
						if (lockedPage != null) {
							lockedPage.DestroyMaxLevelOpenAnime();
							mMaxPage = mGame.mPlayer.MapNumber(mGame.mPlayer.MaxLevel);
							mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
							string desc = string.Format(Localization.Get("MaxLevelOpen_Desc"));
							mConfirmDialog.Init(
								Localization.Get("MaxLevelOpen_Title"), 
								desc,
								ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY,
								true);
							mConfirmDialog.SetClosedCallback(OnMaxLevelOpenDialogClosed);
							mConfirmDialog.SetBaseDepth(70);
							mState.Change(STATE.MAXLEVELOPEN_DIALOGWAIT);
						}
					}
				}
			}
			break;

		case STATE.MAXLEVELOPEN_DIALOGWAIT:
			// The map moves on only after mConfirmDialog becomes null. A fade back is needed only
			// when the rebuild moved to another page.
			if (mConfirmDialog == null)
			{
				// すでにロックがかかっているならフェードアウト処理を行わない
				if (mFadeTargetPage == mFadeBeforePage)
				{
					mState.Change(STATE.MAIN);
				}
				else
				{
					mState.Change(STATE.MAXLEVELOPEN_PAGEMOVE_RET_FADEOUT);
				}
			}
			break;
		
		case STATE.MAXLEVELOPEN_PAGEMOVE_RET_FADEOUT: //フェードアウトさせて、ダイアログ開放演出を行うためにページを元に戻す
			if (mState.IsChanged())
			{
				fadeManager.mBaseDepth = FADEOUT_DEPTH;
				fadeManager.FadeOut();
			}
			if (fadeManager.IsFadeFinished())
			{
				// すべてのページを削除
				for (int i = 0, max = mPage.Length; i < max; ++i)
				{
					if (mPage[i] != null)
					{
						SDGraphics.SafeDestroy(mPage[i].gameObject);
						mPage[i] = null;
					}
				}

				mPageMoveLock = MapPage.PRESS.NONE;
				mPageMoved = false;
				mNowAngle = 0f;
				mFriendIconVisible = true;

				// The pages are rebuilt around mFadeBeforePage, the page shown before the fade.
				// Only the max level page is locked here, and mMaxPage is not recomputed.
				mCurrentPage = mFadeBeforePage;
				for (int i = -1; i <= 1; ++i)
				{
					int createMapIndex = mCurrentPage + i;
					if (createMapIndex < 0 || createMapIndex > mMaxAvailablePage)
					{
						continue;
					}

					int ringIndex = GetRingIndex(i);
					mPage[ringIndex] = Util.CreateGameObject("Page" + createMapIndex, mAnchorCenter.gameObject).AddComponent<MapPage>();
					bool isLocked = (createMapIndex == mMaxPage) ? true : false;
					mPage[ringIndex].Init(this, createMapIndex, OnStageButtonPushed, OnCharacterTapped, OnMapAccessoryTapped, isLocked, IsDispBallonAtFirst(i));
				}

				MapImageCheck();
				RainbowVisibleCheck();
				MapEffectVisibleCheck();
				UpdateMapPages();

				mState.Change(STATE.MAXLEVELOPEN_PAGEMOVE_RET_FADEIN);
			}
			break;

		case STATE.MAXLEVELOPEN_PAGEMOVE_RET_FADEIN: //フェードインしても一緒
			if (mState.IsChanged())
			{
				// Unlike the forward fade-in, the avatar is always repositioned here.
				mAvater.FindPosition();	//解放可能アバター次位置
				fadeManager.FadeIn();
			}

			if (fadeManager.IsFadeFinished())
			{
				mState.Change(STATE.MAIN);
			}
			break;

		case STATE.ROADBLOCKOPEN_PAGEMOVE_FADEOUT:
			if (mState.IsChanged())
			{
				fadeManager.mBaseDepth = FADEOUT_DEPTH;
				fadeManager.FadeOut();
			}
			if (fadeManager.IsFadeFinished())
			{
				// すべてのページを削除
				for (int i = 0, max = mPage.Length; i < max; ++i)
				{
					if (mPage[i] != null)
					{
						SDGraphics.SafeDestroy(mPage[i].gameObject);
						mPage[i] = null;
					}
				}
				mMaxPage = mGame.mPlayer.MapNumber(mGame.mPlayer.MaxLevel);
				mMaxAvailablePage = mGame.mPlayer.MapNumber(Constants.MAX_AVAILABLE_LEVEL);
				
				mPageMoveLock = MapPage.PRESS.NONE;
				mPageMoved = false;
				mNowAngle = 0f;
				mFriendIconVisible = true;

				// This is the same rebuild as the max level fade-out, but centred on the roadblock
				// page and with only the max level page locked.
				mCurrentPage = mFadeTargetPage;
				for (int i = -1; i <= 1; ++i)
				{
					int createMapIndex = mCurrentPage + i;
					if (createMapIndex < 0 || createMapIndex > mMaxAvailablePage)
					{
						continue;
					}

					int ringIndex = GetRingIndex(i);
					mPage[ringIndex] = Util.CreateGameObject("Page" + createMapIndex, mAnchorCenter.gameObject).AddComponent<MapPage>();
					bool isLocked = (createMapIndex == mMaxPage) ? true : false;
					mPage[ringIndex].Init(this, createMapIndex, OnStageButtonPushed, OnCharacterTapped, OnMapAccessoryTapped, isLocked, IsDispBallonAtFirst(i));
				}

				MapImageCheck();
				RainbowVisibleCheck();
				MapEffectVisibleCheck();
				UpdateMapPages();

				mState.Change(STATE.ROADBLOCKOPEN_PAGEMOVE_FADEIN);
			}
			break;
		

		case STATE.ROADBLOCKOPEN_PAGEMOVE_FADEIN:
			if (mState.IsChanged())
			{
				if(mFadeTargetPage == mFadeBeforePage && mCurrentPage == mGame.mPlayer.MapNumber(mGame.mPlayer.PlayableMaxLevel))
				{
					mAvater.FindPosition();	//解放可能アバター次位置
				}

				fadeManager.FadeIn();
			}

			if (fadeManager.IsFadeFinished())
			{
				// After the fade-in, the page showing mCurrentPage is found. One with a roadblock
				// grays the map and opens the roadblock dialog, while one without folds the
				// roadblock away; this case makes no state change itself.
				MapPage roadBlockPage = null;
				for (int i = 0, max = mPage.Length; i < max; ++i) {
					if (mPage[i] != null && mPage[i].mPageNum == mCurrentPage) {
						roadBlockPage = mPage[i];
					}
				}
				if(roadBlockPage != null && roadBlockPage.mData.roadBlockExist)
				{
					mMaxPage = mGame.mPlayer.MapNumber(mGame.mPlayer.MaxLevel);
					StartCoroutine("GrayOut");
					OpenRoadBlock(roadBlockPage.mData);
				}
				else
				{
					//ロードブロック折りたたみ 次のページへ
					AutoOpenRoadBlock();
					OnMapPageMoveFinish();	//アバター移動放置防止
				}
			}
			break;

		case STATE.STAREFFECT_WAIT:	// スターエフェクトが終了するまでの時間
			if (mOneShotAnime.IsAnimationFinished())
			{
				Destroy(mOneShotAnime.gameObject);
				// The previous state decides where to go: back to MAIN after a page scroll,
				// otherwise INIT to continue its entry checks.
				if( mState.GetPreStatus() == GameStateMap.STATE.PAGEUPDOWN_END )
				{
					mState.Change(STATE.MAIN);
				}
				else
				{
					mState.Change(STATE.INIT);
				}
			}
			break;

		case STATE.WAIT: // キー操作に関わらずいつものメインループのアクションを行わない
			// WAIT ignores input except during the PROLOGUE_AFTER tutorial, where a new touch is
			// passed on to the center page.
			if(mGame.mTutorial.IsTutorialPlaying() &&
				mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.PROLOGUE_AFTER &&
				mGame.mTouchDownTrg)
			{
				// 触らせるフラグが立っているかキャラの立ち絵演出はキャンセルできる
				int ringIndex = GetRingIndex(0);
				if (mPage[ringIndex] != null)
				{
					// OnScreenTouchは中でフラグチェックしてくれる
					Vector3 screenPos = new Vector3(mGame.mTouchPos.x, mGame.mTouchPos.y, 0f);
					mPage[ringIndex].OnScreenPress(mCamera.ScreenToWorldPoint(screenPos));
				}
			}
			break;


		case STATE.PLAY: // プレイ中 
			mGame.mReplay = false;
			mGame.ClearPresentBox();
			// Event and trial modes use the event skin and companion; otherwise the player's
			// selected ones are used.
			if (mGame.mEventMode || mGame.mTrialEventMode)
			{
				mGame.mSkinIndex = mGame.mEventSkinIndex;
				mGame.mCompanionIndex = mGame.mEventCompanionIndex;
			}
			else
			{
				mGame.mSkinIndex = mGame.mPlayer.SelectedSkin;
				mGame.mCompanionIndex = mGame.mPlayer.CompanionID;
			}
			mGame.Sound.StopAllMusic(0.5f, true);
			// The puzzle is requested as the next game state and the map unloads first;
			// UNLOAD_WAIT then parks the map in WAIT.
			mGameState.SetNextGameState(GameStateMain.GAME_STATE.PUZZLE);
			mState.Change(STATE.UNLOAD_WAIT); // マップ用の素材のアンロード待ち
			break;
		case STATE.MP_PLAY: // スコアアタックプレイ中
			mGame.mReplay = false;
			mGame.ClearPresentBox();
			// The last medal gains are zeroed before a score attack run, and music is stopped with
			// StopMusic rather than StopAllMusic.
			mGame.mMPLastGainMedal = 0;
			mGame.mMPLastGainMedalWPoint = 0;
			if (mGame.mEventMode || mGame.mTrialEventMode)
			{
				mGame.mSkinIndex = mGame.mEventSkinIndex;
				mGame.mCompanionIndex = mGame.mEventCompanionIndex;
			}
			else
			{
				mGame.mSkinIndex = mGame.mPlayer.SelectedSkin;
				mGame.mCompanionIndex = mGame.mPlayer.CompanionID;
			}
			mGame.Sound.StopMusic(0,0.5f, true);
			mGameState.SetNextGameState(GameStateMain.GAME_STATE.MP_PUZZLE);
			mState.Change(STATE.UNLOAD_WAIT); // マップ用の素材のアンロード待ち
			break;

		case STATE.PAUSE: // ポーズ中
			break;

		case STATE.STORY_DEMO:
			break;

		case STATE.WEBVIEW:	// Webview
			OnWebview();
			break;

		case STATE.MARKETINGVIEW: // サーバーメッセージ
			// The map stays here while the marketing message view is shown and returns to MAIN
			// once it closes.
			if(!SingletonMonoBehaviour<Marketing>.Instance.IsMessageViewShown)
			{
				mState.Change(STATE.MAIN);
			}
			break;
		//==========================================================
		case STATE.RANKING_RESULT_0: { //　ランキング結果を表示&&
				// The first queued ranking result is taken and removed, so the list must not be
				// empty on entry; RankDatas is indexed by the rank cast to int.
				EventRankingDispData rankData = mEventRankingResponceRankList[0];
				mEventRankingResponceRankList.RemoveAt(0);
				mMPLastRankDialog = Util.CreateGameObject("MPLastRankDialog", mRoot).AddComponent<MPLastRankDialog>();
				mMPLastRankDialog.Init(rankData.rank, rankData.RankDatas[(int)rankData.rank] );
				mMPLastRankDialog.transform.localPosition = new Vector3(0f, 0f, 0f);
				mMPLastRankDialog.SetClosedCallback(OnRankUpDownDialogClosed);
				mMPLastRankDialog.SetBaseDepth(70);
				// The map waits in WAIT while the dialog is open, with OnRankUpDownDialogClosed
				// registered for its closing.
				mState.Reset(STATE.WAIT, true);
			}
			break;
		case STATE.RANKING_RESULT_1: { //　 次のダイアログがあるかチェック
				// The map checks for more queued results, and if none remain INIT runs again.
				if (RankingResultCheck())
				{
					break;
				}
				mState.Change(STATE.INIT);
			}
			break;
		//==========================================================
		case STATE.HELP:
			OnHelp ();
			break;
		}

		// 常に実行
		UpdateMapPages();
		UpdateScroll();


		// Entering MAIN raises mSwrveUpdateRequest; each request is served once and then cleared.
		if (mState.IsChanged() && mState.GetStatus() == STATE.MAIN)
		{
			mSwrveUpdateRequest = true;
		}
	
		if (mSwrveUpdateRequest)
		{
			SingletonMonoBehaviour<Marketing>.Instance.SwrveRefreshUserResourcesAndCampaigns();
			mSwrveUpdateRequest = false;
		}

		// mState.Update runs last, after every Change, Reset and IsChanged call of the frame.
		mState.Update();
	}

}
