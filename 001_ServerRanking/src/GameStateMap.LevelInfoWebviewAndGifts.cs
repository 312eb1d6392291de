/*
 * Handles the map screen's server replies and dialog results. It parses stage ranking JSON into
 * RankingData, and the level-info close handlers pass that list to mGame.FriendRanking before
 * switching mState to PLAY or MP_PLAY, or going back to MAIN. Skipping the frontier stage records
 * it with zero score, advances PlayableMaxLevel, spends a skip ticket and reports the use to
 * ServerCram. The network handlers form a chain of states: fetching game info fills
 * mEventInfoPages for the webview notice dialog, then each gift fetch sets mGiftNextState before
 * waiting, and Server_OnGetGifts either goes on to report received IDs or resumes at that stored
 * state. Each of the five level-info close handlers ends by releasing mLevelInfo, closing
 * mSocialRanking, calling OnExit(true) under MaintenanceMode and zeroing mNoticeStageNo.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ExitGames.Client.Photon;


public partial class GameStateMap : GameState, IMapAvater
{
    #region Server_OnGetStageRankingData
    // ステージランキング情報取得受信.
    void Server_OnGetStageRankingData(int result, Stream resStream)
    {
        // A reply that arrives once the state has left NETWORK_STAGE_WAIT is dropped, so
        // RankingData is left as it was.
        if (mState.GetStatus() != STATE.NETWORK_STAGE_WAIT)
        {
            JALTAROLog.I("GetStageRankingData skip.");
            return;
        }

        // On a non-success result nothing is parsed, RankingData keeps its earlier value, and the
        // state is not changed here.
        if (result == Server.SUCCESS)
        {
            try
            {
                using (StreamReader reader = new StreamReader(resStream, Encoding.UTF8))
                {
                    string json = reader.ReadToEnd();
                    JALTAROLog.D(string.Format("GetStageRankingData: event={0} trial_event{1} json={2}", mGame.mEventMode, mGame.mTrialEventMode, json));

                    // _GetRankingData
                    _GetRankingData rankingData = new _GetRankingData();
                    MiniJSONSerializer ser = new MiniJSONSerializer();
                    // Populate fills the new instance from the JSON text. A parse exception jumps
                    // to the catch below before the assignment, so a malformed reply never
                    // replaces RankingData.
                    ser.Populate<_GetRankingData>(ref rankingData, json);
                    JALTAROLog.I("@@@ RankingData : " + rankingData);
                    if (rankingData != null && rankingData.results != null)
                    {
                        // The sort uses StageRankingData's own comparison, so every later
                        // FriendRanking.Init call gets an ordered list. A null results list is
                        // kept as is.
                        rankingData.results.Sort();
                    }
                    // The reference is replaced as a whole. The close handlers read
                    // RankingData.results later and pass null when no ranking has been stored.
                    RankingData = rankingData;
                }
            }
            catch (System.Exception e)
            {
                JALTAROLog.W("GetStageRankingData format error.", e);
            }
        }
    }
    #endregion

    #region スキップ処理
    /// <summary>
    /// Routes the standard level-info dialog result. PLAY starts the stage, CANCEL returns to MAIN
    /// outside event modes, and SKIP may record the stage as passed and then reinitialise the map.
    /// All three then share the cleanup at the end.
    /// </summary>
    public void OnLevelInfoDialogClosed(LevelInfoDialog.SELECT_ITEM selectItem)
    {
        switch (selectItem)
        {
            case LevelInfoDialog.SELECT_ITEM.PLAY:
                // The fade-in runs only when none of the four season event dialogs exists. The
                // ranking setup and the switch to PLAY happen either way.
                if (mSeasonEventDialog == null && mSeasonEvent2Dialog == null && mSeasonEvent3Dialog == null && mSeasonEvent5Dialog == null)
                {
                    StartCoroutine("GrayIn");
                }

                {
                    List<StageRankingData> list = null;
                    if (RankingData != null)
                        list = RankingData.results;
                    // The list is passed by ref, so Init may reassign the local. RankingData
                    // itself is not updated from it.
                    mGame.FriendRanking.Init(mGame.mCurrentStage.StageNumber, ref list, mGame.mPlayer);
                }
                HandleDeepLink();
                // HandleDeepLink runs before the switch to PLAY, while the map state is still
                // current.
                mState.Change(STATE.PLAY);
                break;

            case LevelInfoDialog.SELECT_ITEM.CANCEL:
                // In event or trial-event mode a cancel neither fades nor changes state. Only the
                // stamp-bonus clearing below and the shared cleanup run.
                if ((false == mGame.mEventMode)&&(false == mGame.mTrialEventMode))
                {
                    StartCoroutine("GrayIn");
                    mState.Change(STATE.MAIN);
                }

                if (mGame.mStampBonusMode)
                {
                    // This clearing depends only on mStampBonusMode, so it also happens in event
                    // modes.
                    mGame.mStampBonusInfo = null;
                }
                break;
            case LevelInfoDialog.SELECT_ITEM.SKIP:
                // Skip is handled only outside event and trial-event modes. Inside them this case
                // does nothing beyond the shared cleanup.
                if ((false == mGame.mEventMode)&&(false == mGame.mTrialEventMode))
                {
                    StartCoroutine("GrayIn");
                    // Only a skip of the frontier stage (the one equal to PlayableMaxLevel) grants
                    // rewards, stores data and spends a ticket. Skipping an earlier stage runs
                    // only the road-block check and the switch to INIT.
                    if( mGame.mPlayer.PlayableMaxLevel == mGame.mCurrentStage.StageNumber )
                    {
                        // 1000 クリアボーナス
                        if( mGame.mCurrentStage.StageNumber == 1000 )
                        {
                            PlayerStageData tmpData;
                            // A false return means stage 1000 has no record yet, so the reward is
                            // granted the first time only. The AddStageData call below then stores
                            // a record for this same stage, which blocks a repeat.
                            if (mGame.mPlayer.GetStageData(1000, out tmpData) == false)
                            {
                                mGame.Stage1000ClearReward();
                            }
                        }

                        // 1500 クリアボーナス
                        if (mGame.mCurrentStage.StageNumber == 1500)
                        {
                            PlayerStageData tmpData;
                            if (mGame.mPlayer.GetStageData(1500, out tmpData) == false)
                            {
                                // Same first-time rule as stage 1000, checked against the record
                                // for stage 1500.
                                mGame.Stage1500ClearReward();
                            }
                        }

                        // スタンプボーナスを更新
                        if( mGame.mStampBonusMode )
                        {
                            if( mGame.mPlayer.StampBonusSaveData != null )
                            {
                                // The stamp-bonus save data is updated only in stamp-bonus mode
                                // and only if the save data exists.
                                mGame.mPlayer.StampBonusSaveData.SetClearInfo( mGame.mCurrentStage.StageNumber );
                            }
                        }

                        // Skip時は記録してない
                        PlayerStageData newData = null;                        
                        // A record with zero score and zero stars is stored, so later GetStageData
                        // lookups for this stage succeed even though the stage was never played.
                        newData = new PlayerStageData();
                        newData.StageNo = mGame.mCurrentStage.StageNumber;
                        newData.HightScore = 0;
                        newData.GotStars = 0;
                        mGame.mPlayer.AddStageData(newData);

                        // The map page data for the current stage supplies roadBlockLevel, which
                        // decides whether progress may move past this stage.
                        MapPageData mapPageData = GameMain.GetStageMapData(mGame.mCurrentStage.StageNumber);

                        // ロードブロックでもないし、最終ステージでもない
                        if (mGame.mCurrentStage.StageNumber != mapPageData.roadBlockLevel
                         && mGame.mPlayer.MaxLevel >= mGame.mCurrentStage.StageNumber + 1
                         && mGame.mPlayer.PlayableMaxLevel <= mGame.mCurrentStage.StageNumber)
                        {
                            // Example: skipping stage 40 with PlayableMaxLevel 40, MaxLevel 50 and
                            // road block 45 sets PlayableMaxLevel to 41. If stage 40 were the
                            // road-block level, or MaxLevel were 40, it would stay 40.
                            mGame.mPlayer.PlayableMaxLevel = mGame.mCurrentStage.StageNumber + 1;
                        }

                        // The ticket is taken after the progress update and before the report, so
                        // the report carries the reduced count.
                        mGame.mPlayer.SubSkipTicket(1);

                        // クラム
                        int start = mGame.mCurrentStage.StageNumber;
                        int lifecnt = mGame.mPlayer.LifeCount;
                        int aura = 0;
                        int shopEntranceType = 0;
                        int assets = mGame.mPlayer.mPurchaseAmount;
                        int totalAssets = mGame.mPlayer.mTotalPurchaseAmount;
                        int monthlyAssets = mGame.mPlayer.mMonthlyPurchaseSegment;
                        int monthlyRatio = mGame.mPlayer.mMonthlyPurchaseAmount;
                        // SkipTicket is read after SubSkipTicket, so the remaining count is sent.
                        // FrontierStageLoseNum is sent before it is zeroed on the next line.
                        ServerCram.UseItem(aura, start, 4, 5, 1, 1, shopEntranceType, mGame.mPlayer.SkipTicket, mGame.mPlayer.FrontierStageLoseNum, assets, totalAssets, monthlyAssets, monthlyRatio, lifecnt, null);
                        mGame.mPlayer.FrontierStageLoseNum = 0;
                    }

                    // 道路ができたかどうか確認する
                    MapPage tmpPage = mPage[GetRingIndex(0)];
                    // The page at ring index 0 is inspected whether or not a stage was actually
                    // recorded above. A missing page or page data skips the balloon check
                    // entirely.
                    if (tmpPage != null && tmpPage.mData != null)
                    {
                        // スキップした時以外に、上の段の道路ができたときなら処理
                        MapPageData pageData = tmpPage.mData;
                        bool bRoadBlockExistFlg = false;
                        bool bRoadBlockRewardExistExFlg = false;
                        PlayerStageData outdata;
                        // The bool result is ignored; the null checks on outdata below decide
                        // whether the road-block stage has a record.
                        mGame.mPlayer.GetStageData(pageData.roadBlockLevel, out outdata);

                        // 道路封鎖チェック
                        if (outdata != null && mGame.mPlayer.PlayableMaxLevel == pageData.roadBlockLevel)
                        {
                            //道路封鎖ステージチェック
                            if (pageData.roadBlockExist)
                            {
                                //道路封鎖
                                bRoadBlockExistFlg = true;
                            }
                        }

                        // 道路封鎖のリワードチェック
                        if (outdata != null)
                        {
                            // Both flags need a record for the road-block stage and
                            // PlayableMaxLevel equal to it. The reward flag also needs
                            // roadBlockRewardExist and a page reward not yet marked complete
                            // through IsCompleteRoadBlockReward.
                            if (mGame.mPlayer.PlayableMaxLevel == pageData.roadBlockLevel)
                            {
                                if (pageData.roadBlockRewardExist)
                                {
                                    //道路封鎖未チェック報酬
                                    if (false == mGame.mPlayer.IsCompleteRoadBlockReward(pageData.pageIndex))
                                    {
                                        bRoadBlockRewardExistExFlg = true;
                                    }
                                }
                            }
                        }

                        if (bRoadBlockExistFlg || bRoadBlockRewardExistExFlg)
                        {
                            if (tmpPage != null)
                            {
                                // The balloon is set only when at least one flag is true, and both
                                // flags are passed so the page can show either or both.
                                tmpPage.RoadBlockBaloonSetting(bRoadBlockExistFlg, bRoadBlockRewardExistExFlg);
                            }
                        }
                    }

                    // INIT follows every handled skip, whether or not the stage was the frontier
                    // one.
                    mState.Change(STATE.INIT);
                }
                break;
        }
        // The shared cleanup runs for every selection, including ones the switch ignored, so the
        // dialog object is destroyed and the reference dropped.
        if( mLevelInfo != null )
        {
            Destroy(mLevelInfo.gameObject);
            mLevelInfo = null;
        }

        if( mSocialRanking != null )
        {
            mSocialRanking.Close();
            mSocialRanking = null;
        }
        // OnExit(true) bypasses the main-state and marketing-screen check, so maintenance mode
        // leaves for the title even mid-transition.
        if( GameMain.MaintenanceMode )
        {
            OnExit( true );
        }

        // Zeroing mNoticeStageNo after every close means any stage notice is consumed once the
        // dialog is gone.
        mNoticeStageNo = 0;
    }
    #endregion

    #region MP
    public void OnLevelInfoDialogOpend_MP()
    {
    }

    public void OnLevelInfoDialogCloseStart_MP(LevelInfoDialog.SELECT_ITEM selectItem)
    {
    }


    /// <summary>
    /// Routes the multiplayer level-info result. Make-room and join open an MPRoomDialog only while
    /// mTrialEvent2Dialog exists; without it they fade back to MAIN.
    /// </summary>
    public void OnLevelInfoDialogClosed_MP(LevelInfoDialog.SELECT_ITEM selectItem)
    {
        switch (selectItem)
        {
            case LevelInfoDialog.SELECT_ITEM.MP_MAKEROOM:
                if (mTrialEvent2Dialog != null)
                {
                    List<StageRankingData> list = null;
                    if (RankingData != null)
                        list = RankingData.results;
                    // FriendRanking is set up here, and set up again in OnMPRoomDialogClosed
                    // before play starts.
                    mGame.FriendRanking.Init(mGame.mCurrentStage.StageNumber, ref list, mGame.mPlayer);

                    mMPRoomDialog = Util.CreateGameObject("MPRoomDialog", this.mRoot).AddComponent<MPRoomDialog>();
                    // The room creator gets ROOMMASTER mode, and mTrialEvent2Dialog is handed to
                    // the room dialog along with this screen.
                    mMPRoomDialog.Init(MPRoomDialog.Mode.ROOMMASTER, mGame.mCurrentStage, this, mTrialEvent2Dialog);
                    mMPRoomDialog.SetClosedCallback(OnMPRoomDialogClosed);
                    // The room dialog's base depth is set to 80, after its close callback is
                    // registered.
                    mMPRoomDialog.SetBaseDepth(80);
                }
                else
                {
                    StartCoroutine("GrayIn");
                    mState.Change(STATE.MAIN);
                }
                break;

            case LevelInfoDialog.SELECT_ITEM.MP_JOIN:
                if (mTrialEvent2Dialog != null)
                {
                    List<StageRankingData> list = null;
                    if (RankingData != null)
                        list = RankingData.results;
                    mGame.FriendRanking.Init(mGame.mCurrentStage.StageNumber, ref list, mGame.mPlayer);

                    mMPRoomDialog = Util.CreateGameObject("MPRoomDialog", this.mRoot).AddComponent<MPRoomDialog>();
                    // The JOINROOMONLY tutorial mode selects TUT_OTHERS; any other mode joins as
                    // OTHERS.
                    if (mTrialEvent2Dialog.mTutMPLevelInfoDialogMode == MPLevelInfoDialog.TUTORIALMODE.JOINROOMONLY)
                    {
                        mMPRoomDialog.Init(MPRoomDialog.Mode.TUT_OTHERS, mGame.mCurrentStage, this, mTrialEvent2Dialog);
                    }
                    else
                    {
                        mMPRoomDialog.Init(MPRoomDialog.Mode.OTHERS, mGame.mCurrentStage, this, mTrialEvent2Dialog);
                    }
                    mMPRoomDialog.SetClosedCallback(OnMPRoomDialogClosed);
                    mMPRoomDialog.SetBaseDepth(80);
                }
                else
                {
                    StartCoroutine("GrayIn");
                    mState.Change(STATE.MAIN);
                }
                break;

            case LevelInfoDialog.SELECT_ITEM.CANCEL:
                // Cancel behaves as in the standard handler, except that there is no stamp-bonus
                // clearing here.
                if ((false == mGame.mEventMode) && (false == mGame.mTrialEventMode))
                {
                    StartCoroutine("GrayIn");
                    mState.Change(STATE.MAIN);
                }
                break;
        }

        if (mLevelInfo != null)
        {
            Destroy(mLevelInfo.gameObject);
            mLevelInfo = null;
        }

        if (mSocialRanking != null)
        {
            mSocialRanking.Close();
            mSocialRanking = null;
        }
        if (GameMain.MaintenanceMode)
        {
            OnExit(true);
        }
        mNoticeStageNo = 0;
    }

    /// <summary>
    /// The room dialog's resultflag picks the outcome. Values 16 and 32 both run the same start
    /// sequence and switch to MP_PLAY; any other value hands control back to mTrialEvent2Dialog
    /// when it exists. Nothing happens if mMPRoomDialog is already null.
    /// </summary>
    void OnMPRoomDialogClosed()
    {
        if (mMPRoomDialog != null)
        {
            // Unlike the single-player PLAY path, the fade check here also requires
            // mTrialEvent2Dialog to be null.
            if (mMPRoomDialog.resultflag == 16)
            {
                //ゲーム開始
                if (mSeasonEventDialog == null && mSeasonEvent2Dialog == null && mSeasonEvent3Dialog == null && mSeasonEvent5Dialog == null && mTrialEvent2Dialog == null)
                {
                    StartCoroutine("GrayIn");
                }

                {
                    List<StageRankingData> list = null;
                    if (RankingData != null)
                        list = RankingData.results;
                    mGame.FriendRanking.Init(mGame.mCurrentStage.StageNumber, ref list, mGame.mPlayer);
                }
                HandleDeepLink();
                mState.Change(STATE.MP_PLAY);
            }
            else if (mMPRoomDialog.resultflag == 32)
            {
                //すでにマッチングが完了し始まっているためゲーム開始
                if (mSeasonEventDialog == null && mSeasonEvent2Dialog == null && mSeasonEvent3Dialog == null && mSeasonEvent5Dialog == null && mTrialEvent2Dialog == null)
                {
                    StartCoroutine("GrayIn");
                }

                {
                    List<StageRankingData> list = null;
                    if (RankingData != null)
                        list = RankingData.results;
                    mGame.FriendRanking.Init(mGame.mCurrentStage.StageNumber, ref list, mGame.mPlayer);
                }
                HandleDeepLink();
                mState.Change(STATE.MP_PLAY);
            }
            else if (mTrialEvent2Dialog != null)
            {
                //全部に戻る
                mTrialEvent2Dialog.MPAllRoomDialogClosedProcess();
            }

            mMPRoomDialog = null;
        }
    }
    #endregion

    /// <summary>
    /// Trial-event variant of the close handler. The fade on PLAY depends only on
    /// mTrialEventDialog, and this handler nulls mLevelInfo without calling Destroy on it.
    /// </summary>
    public void OnLevelInfoDialogClosed_TE(LevelInfoDialog.SELECT_ITEM selectItem)
    {
        switch (selectItem)
        {
            case LevelInfoDialog.SELECT_ITEM.PLAY:
                if (mTrialEventDialog == null)
                {
                    StartCoroutine("GrayIn");
                }

                {
                    List<StageRankingData> list = null;
                    if (RankingData != null)
                        list = RankingData.results;
                    mGame.FriendRanking.Init(mGame.mCurrentStage.StageNumber, ref list, mGame.mPlayer);

                }
                HandleDeepLink();
                mState.Change(STATE.PLAY);
                break;
            case LevelInfoDialog.SELECT_ITEM.CANCEL:
                // Cancel checks only trial-event mode here, so in plain event mode it still fades
                // and returns to MAIN.
                if (false == mGame.mTrialEventMode)
                {
                    StartCoroutine("GrayIn");
                    mState.Change(STATE.MAIN);
                }
                break;
        }
        mLevelInfo = null;

        if (mSocialRanking != null)
        {
            mSocialRanking.Close();
            mSocialRanking = null;
        }
        if (GameMain.MaintenanceMode)
        {
            OnExit(true);
        }

        mNoticeStageNo = 0;
    }

    /// <summary>
    /// Special-stage variant. PLAY fades only when mTrialEvent3Dialog is null, and cancel and
    /// cleanup match the standard handler without the stamp-bonus step.
    /// </summary>
    public void OnLevelInfoDialogClosed_SPSTAGE(LevelInfoDialog.SELECT_ITEM selectItem)
    {
        switch (selectItem)
        {
            case LevelInfoDialog.SELECT_ITEM.PLAY:
                if (mTrialEvent3Dialog == null)
                {
                    StartCoroutine("GrayIn");
                }

                {
                    List<StageRankingData> list = null;
                    if (RankingData != null)
                        list = RankingData.results;
                    mGame.FriendRanking.Init(mGame.mCurrentStage.StageNumber, ref list, mGame.mPlayer);
                }
                HandleDeepLink();
                mState.Change(STATE.PLAY);
                break;
            case LevelInfoDialog.SELECT_ITEM.CANCEL:
                if ((false == mGame.mEventMode) && (false == mGame.mTrialEventMode))
                {
                    StartCoroutine("GrayIn");
                    mState.Change(STATE.MAIN);
                }
                break;
        }
        if (mLevelInfo != null)
        {
            Destroy(mLevelInfo.gameObject);
            mLevelInfo = null;
        }

        if (mSocialRanking != null)
        {
            mSocialRanking.Close();
            mSocialRanking = null;
        }
        if (GameMain.MaintenanceMode)
        {
            OnExit(true);
        }

        mNoticeStageNo = 0;
    }

    /// <summary>
    /// Same flow as the special-stage handler, including the mTrialEvent3Dialog fade check.
    /// </summary>
    public void OnLevelInfoDialogClosed_PlanetTour(LevelInfoDialog.SELECT_ITEM selectItem)
    {
        switch (selectItem)
        {
            case LevelInfoDialog.SELECT_ITEM.PLAY:
                if (mTrialEvent3Dialog == null)
                {
                    StartCoroutine("GrayIn");
                }

                {
                    List<StageRankingData> list = null;
                    if (RankingData != null)
                        list = RankingData.results;
                    mGame.FriendRanking.Init(mGame.mCurrentStage.StageNumber, ref list, mGame.mPlayer);
                }

                HandleDeepLink();
                mState.Change(STATE.PLAY);
                break;

            case LevelInfoDialog.SELECT_ITEM.CANCEL:
                if ((false == mGame.mEventMode) && (false == mGame.mTrialEventMode))
                {
                    StartCoroutine("GrayIn");
                    mState.Change(STATE.MAIN);
                }
                break;
        }
        if (mLevelInfo != null)
        {
            Destroy(mLevelInfo.gameObject);
            mLevelInfo = null;
        }

        if (mSocialRanking != null)
        {
            mSocialRanking.Close();
            mSocialRanking = null;
        }
        if (GameMain.MaintenanceMode)
        {
            OnExit(true);
        }

        mNoticeStageNo = 0;
    }

    #region オプション
    /// <summary>
    /// The option close is accepted only in PAUSE; any other state returns false and leaves
    /// everything as is. Otherwise the state is reset to MAIN and the screen fades in.
    /// </summary>
    public bool OnOptionClose()
    {
        if (mState.GetStatus() != STATE.PAUSE)
        {
            return false;
        }
        mState.Reset(STATE.MAIN, true);

        StartCoroutine("GrayIn");
        return true;
    }
    #endregion

    #region 誘導
    /// <summary>
    /// The exit is refused outside the main state, or while the marketing screen is shown, unless
    /// force is true. OnExitPushed passes false, while the maintenance path passes true.
    /// </summary>
    public void OnExit(bool force = true)
    {
        if ((IsStateMain == false) || IsShowingMarketingScreen)
        {
            if (force == false)
            {
                return;
            }
        }

        GoExit();
    }

    /// <summary>
    /// The exit sets TITLE as the next game state and moves to UNLOAD_WAIT; the switch itself is
    /// left to the state machine.
    /// </summary>
    public void GoExit()
    {
        mGame.Sound.StopMusic(0, 0.5f, true);
        mGameState.SetNextGameState(GameStateMain.GAME_STATE.TITLE);
        mState.Change(STATE.UNLOAD_WAIT);
    }
    #endregion

    #region ボタン処理
    /// <summary>
    /// The same guard is checked here and again inside OnExit(false), so a button press never
    /// forces an exit.
    /// </summary>
    public void OnExitPushed()
    {
        if ((IsStateMain == false) || IsShowingMarketingScreen)
        {
            return;
        }

        OnExit(false);
    }

    public void OnBgmPushed()
    {
        if ((IsStateMain == false) || IsShowingMarketingScreen)
        {
            return;
        }

        // The toggle happens before the push sound plays, so PlaySe runs with the new setting in
        // effect.
        mGame.Sound.ToggleBGM();
        mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PUSH);
    }

    public void OnSePushed()
    {
        if ((IsStateMain == false) || IsShowingMarketingScreen)
        {
            return;
        }

        // As with BGM, the SE setting is flipped before the push sound is played.
        mGame.Sound.ToggleSE();
        mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PUSH);
    }

    public void OnDebugDLPushed()
    {
    }
    #endregion

    #region WebView
    // webviewのスタートチェック
    bool WebviewStartCheck()
    {
        // Returns false without touching state when not in the main state, when announcements are
        // disabled, or when there are no pages. Otherwise it fades out, builds the NoticeDialog
        // and enters WEBVIEW.
        if ((IsStateMain == false) || IsShowingMarketingScreen)
        {
            return false;
        }

        if (GameMain.USE_ANNOUNCE == false)
        {
            return false;
        }

        if ((mEventInfoPages == null) || (mEventInfoPages.Count < 1))
        {
            return false;
        }
        
        StartCoroutine("GrayOut");
        GameObject carrierObj = Util.CreateGameObject("WebviewDialog", this.mRoot);
        mNoticeDialog = carrierObj.AddComponent<NoticeDialog>();
        // cramPushForce carries the isForceDisp value from the last ParseGameInfo call into the
        // dialog.
        mNoticeDialog.Init(mEventInfoPages, false, cramPushForce);
        mNoticeDialog.SetClosedCallback(OnWebviewClosed);
        // Both callbacks are registered before the state switch, so page-load results and closing
        // come back to the handlers below.
        mNoticeDialog.SetPageMovedCallback(OnWebviewPageMoved);

        mState.Change(STATE.WEBVIEW);
        return true;
    }

    // 表示する情報がない場合などwebviewが表示されない場合の先のステートへ進める処理
    void OnWebview()
    {
        // NoticeDialogが生成されなかった場合
        if (mNoticeDialog == null)
        {
            // With no dialog created, the screen fades back in and returns to MAIN instead of
            // waiting on a dialog that will never close.
            StartCoroutine("GrayIn");

            mState.Change(STATE.MAIN);
            return;
        }

        // WAIT holds the state until OnWebviewClosed moves it to MAIN.
        mState.Change(STATE.WAIT);
    }

    // webviewが閉じられた時の処理
    public void OnWebviewClosed()
    {
        // An open error dialog is closed first so it does not outlive the notice dialog.
        if (mConfirmDialog != null)
        {
            mConfirmDialog.Close();
        }

        StartCoroutine("GrayIn");

        // When the user opted out for today, the display time is stored and saved. ParseGameInfo
        // compares it by day, so forced notices with an unchanged ID stay hidden until the day
        // difference is above zero.
        if (mNoticeDialog.NoTodayChecked)
        {
            mGame.mPlayer.LastEventInfoDisplayTime = System.DateTime.Now;
            mGame.Save();
        }

        mState.Change(STATE.MAIN);
        // Clearing mEventInfoPages makes WebviewStartCheck return false until ParseGameInfo fills
        // the list again.
        Destroy(mNoticeDialog.gameObject);
        mNoticeDialog = null;
        mEventInfoPages = null;
    }

    // webviewのページ送りが行われた時の処理
    public void OnWebviewPageMoved(bool first, bool error)
    {
        JALTAROLog.D("OnWebviewPageMoved: " + first + "  " + error);

        // ページ送りに成功
        if (!error)
        {
            // On a successful page move the webview is simply made visible again.
            mNoticeDialog.ShowWebview(true);
        }
        else
        {
            mNoticeDialog.ShowWebview(false);
            // Input to the notice dialog is blocked while the retry/close dialog is up, and a
            // retry lifts the block.
            mNoticeDialog.SetInputRejection(true);
            mConfirmDialog = Util.CreateGameObject("ConfirmDialog", this.mRoot).AddComponent<ConfirmDialog>();
            string message = string.Format(Localization.Get("Network_Error_Desc"));
            mConfirmDialog.Init(Localization.Get("Network_Error_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.RETRY_CLOSE);
            mConfirmDialog.SetClosedCallback(OnWebviewErrorDialogClosed);
            mConfirmDialog.SetBaseDepth(70);
        }
    }

    // エラーダイアログが閉じられた時の処理
    void OnWebviewErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
    {
        if (mNoticeDialog != null)
        {
            // POSITIVE reloads the page after unblocking input, and NEGATIVE closes the notice
            // dialog. In both cases mConfirmDialog is cleared, and any other value does nothing
            // else.
            if (item == ConfirmDialog.SELECT_ITEM.POSITIVE)
            {

                mNoticeDialog.SetInputRejection(false);
                mNoticeDialog.Reload();
            }
            else if (item == ConfirmDialog.SELECT_ITEM.NEGATIVE)
            {
                mNoticeDialog.Close(true);
            }
        }

        mConfirmDialog = null;
    }
    #endregion

    #region network

    // 通信:GameInfo取得
    void Network_OnGetGameInfo()
    {
        // Throttled fetch: example, with GET_GAME_INFO_FREQ 30 and a last fetch 10 minutes ago,
        // diff 10 < 30 skips straight to NETWORK_01. A frequency of zero or less turns the
        // throttle off.
        STATE next = STATE.NETWORK_01;
        STATE search = STATE.NETWORK_00_00;

        // 取得し過ぎを防止
        System.DateTime now = System.DateTime.Now;
        long diff = DateTimeUtil.BetweenMinutes(mGame.mPlayer.LastGetGameInfo, now);
        long freq = GameMain.GET_GAME_INFO_FREQ;
        JALTAROLog.I(string.Format("Network_OnGetGameInfo : {0}/{1}",diff, freq));
        if (freq > 0 && diff < freq)
        {
            JALTAROLog.I("Network_OnGetGameInfo skip.");
            mState.Change(next);
            return;
        }

        // If the request cannot be sent, the chain continues without game info. Otherwise it waits
        // in NETWORK_00_00.
        if (! mGame.Server_GetGameInfo(true, true, true, true))
        {
            mState.Change(next);
            return;
        }

        mState.Change(search);
    }
    void Network_OnGetGameInfoWait()
    {
        STATE next = STATE.NETWORK_01;

        // Polled on every call until the game info request has finished; no state change happens
        // while it is pending.
        if (!GameMain.IsGetGameInfoDone)
        {
            return;
        }

        // サーバから情報取得
        bool bErr = ParseGameInfo(true);

        // ParseGameInfo returns true whenever EventInfo exists, so mNetworkDataModified is set
        // after any received game info.
        if (bErr)
        {
            mNetworkDataModified = true;
        }

        // 情報取得ウエイト
        // 時間取得
        mGame.mPlayer.LastGetGameInfo = System.DateTime.Now;

        // LastGetGameInfo is written before moving on, whatever the parse result, which restarts
        // the window checked in Network_OnGetGameInfo.
        mState.Change(next);
    }

    // お知らせ内容を解析
    // isForceDisp: お知らせ・緊急を表示する(トップ画面からの通信)
    bool ParseGameInfo(bool isForceDisp)
    {
        bool isChanged = false;
        // idChanged is only logged here, while the isForceDisp value is kept in cramPushForce for
        // the notice dialog.
        bool ret = ParseGameInfo(isForceDisp, out isChanged);
        JALTAROLog.I("NoticeDialog: " + isChanged);
        cramPushForce = isForceDisp;
        return ret;
    }

    // お知らせ内容を解析
    // isForceDisp: お知らせ・緊急を表示する(トップ画面からの通信)
    // idChanged: EventInfoに設定されていたお知らせ情報のIDが未通知の情報だった場合にtrue
    bool ParseGameInfo(bool isForceDisp, out bool idChanged)
    {
        idChanged = false;

        // Without event info the page list is cleared and false is returned, and LastEventInfoID
        // is left unchanged.
        if (GameMain.EventInfo == null)
        {
            mEventInfoPages = null;
            return false;
        }

        // 未通知のIDなら覚えておく
        if (mGame.mPlayer.LastEventInfoID != GameMain.EventInfo.InfoPageID)
        {
            // The new ID is stored at once, even if no page ends up being shown, so the same ID
            // never counts as changed twice.
            mGame.mPlayer.LastEventInfoID = GameMain.EventInfo.InfoPageID;
            idChanged = true;
        }

        bool doCheck = false;

        // doCheck is true under ALWAYS_WEBVIEW or for a non-forced call. A forced call needs a new
        // ID or a day difference above zero since the last opt-out display.
        if (GameMain.ALWAYS_WEBVIEW)
        {
            doCheck = true;
        }
        else if (! isForceDisp)
        {
			doCheck = true;
        }
        else
        {
            // お知らせIDの更新があったかどうか、
            // なかったとしても最後に表示した日付から1日以上過ぎたかどうか、をチェックする
            if (idChanged)
            {
                doCheck = true;
            }
            long diff = DateTimeUtil.BetweenDays0(mGame.mPlayer.LastEventInfoDisplayTime, System.DateTime.Now);
            if (diff > 0)
            {
                doCheck = true;
            }
        }

        // The list is reset on each call and stays null when doCheck is false or the source has no
        // pages.
        mEventInfoPages = null;
        if (doCheck
         && GameMain.EventInfo.InfoPages != null
         && GameMain.EventInfo.InfoPages.Count > 0)
        {
			string moduleAppName = SingletonMonoBehaviour<Network>.Instance.AppName;
            mEventInfoPages = new List<InfoPageEntry>(GameMain.EventInfo.InfoPages.Count);
            foreach (InfoPageEntry info in GameMain.EventInfo.InfoPages)
            {
                if (info == null || !info.valid)
                {
                    continue;
                }

				// Case-insensitive match against the network module's AppName; entries for any
				// other category are dropped.
				if (string.Compare(info.cat, moduleAppName, true) != 0)
				{
					continue;
				}

                // Example: a forced display for a level-20 player keeps only emergency pages, and
                // only if DispEmergencyInfo is set. At level 21 or above, or on a non-forced call,
                // every valid matching page is kept.
                if (isForceDisp && mGame.mPlayer.Level < 21)
                {
                    // 緊急メッセージの表示有無がfalseなら除外する
                    if (!GameMain.EventInfo.DispEmergencyInfo)
                    {
                        continue;
                    }
                    // 緊急メッセージでなければ除外する
                    if (!info.IsEmergency)
                    {
                        continue;
                    }
                }

                // チェック対象
                mEventInfoPages.Add(info.Clone());
            }

            // Clones are sorted by InfoPageEntry's own ordering. The list can end up empty but not
            // null, and WebviewStartCheck then rejects it through its Count check.
            mEventInfoPages.Sort();
        }

        return true;
    }

    // 通信:Gift 設置メッセージ
    void Network_OnGiftCheck()
    {
        // With the tutorial unfinished the chain jumps to NETWORK_01_99 and skips the support,
        // regular and campaign gift fetches.
        STATE search;
        if (! mGame.mTutorial.IsTutorialFinished())
        {
            search = STATE.NETWORK_01_99;
        }
        else
        {
            search = STATE.NETWORK_01_00;
        }
        mState.Change(search);
    }

    // 通信:応援
    void Network_OnGiftSupport()
    {
        // mGiftNextState is set before any early exit, so Server_OnGetGifts resumes at
        // NETWORK_01_01 after a reply.
        STATE next = STATE.NETWORK_01_01;
        STATE wait = STATE.WAIT;

        mGiftNextState = next;

        JALTAROLog.I(string.Format("Network_OnGiftSupport : {0}", mGame.mPlayer.mGetSupport));
        // When getfs is 1 the fetch is throttled by LastGetSupportTime; otherwise it runs only
        // while mGetSupport is set. Both are updated in Server_OnGetGifts.
        if (mGame.NetworkProfile.getfs == 1)
        {
            // 取得し過ぎを防止
            System.DateTime now = System.DateTime.Now;
            long diff = DateTimeUtil.BetweenMinutes(mGame.mPlayer.LastGetSupportTime, now);
            long freq = GameMain.GET_SUPPORT_FREQ;
            JALTAROLog.I(string.Format("Network_OnGiftSupport : {0}/{1}",diff, freq));
            if (freq > 0 && diff < freq)
            {
                JALTAROLog.I("Network_OnGiftSupport skip.");
                mState.Change(next);
                return;
            }
        }
        else if (! mGame.mPlayer.mGetSupport)
        {
            mState.Change(next);
            return;
        }

        // A request that cannot be sent moves on at once; a sent one waits in WAIT for
        // Server_OnGetGifts.
        if (! Server.GetSupportGift(Constants.GIFT_SUPPORT_AMOUNT))
        {
            mState.Change(next);
            return;
        }

        mState.Change(wait);
    }

    // 通信:プレゼント
    void Network_OnGift()
    {
        STATE next = STATE.NETWORK_01_02;
        STATE wait = STATE.WAIT;
        // Regular gifts are throttled by LastGetGiftTime the same way as game info, and a
        // frequency of zero or less disables the check.
        mGiftNextState = next;
        System.DateTime now = System.DateTime.Now;
        long diff = DateTimeUtil.BetweenMinutes(mGame.mPlayer.LastGetGiftTime, now);
        long freq = GameMain.GET_GIFT_FREQ;
        JALTAROLog.I(string.Format("Network_OnGift : {0}/{1}", diff, freq));
        if (freq > 0 && diff < freq)
        {
            JALTAROLog.I("Network_OnGift skip.");
            mState.Change(next);
            return;
        }
        if (! Server.GetGift(Constants.GIFT_AMOUNT))
        {
            mState.Change(next);
            return;
        }
        mState.Change(wait);
    }

    // 通信:キャンペーンプレゼント
    void Network_OnGiftCampaign()
    {
        STATE next = STATE.NETWORK_01_04;
        STATE wait = STATE.WAIT;
        mGiftNextState = next;
        JALTAROLog.I(string.Format("Network_OnGiftCampaign : {0}", mGame.mPlayer.mGetCampaign));
        // Campaign gifts are requested only while mGetCampaign is set, and a successful reply
        // clears it.
        if ( !mGame.mPlayer.mGetCampaign)
        {
            mState.Change(next);
            return;
        }
        if ( !Server.GetCampaignGift(Constants.GIFT_SUPPORT_AMOUNT))
        {
            mState.Change(next);
            return;
        }
        mState.Change(wait);
    }

    // Offer walls' rewards: fetched while LastRewardBonusTime is left at the epoch (a new player, or an offer wall's reward).
    void Network_OnGiftReward()
    {
        // Server_OnGetGifts writes the current time into LastRewardBonusTime after a successful
        // reply, so this request is sent only while the time is still at the epoch.
        STATE next = STATE.NETWORK_01_99;
        mGiftNextState = next;
        if (mGame.mPlayer.LastRewardBonusTime != DateTimeUtil.UnitTimeEpoch || !Server.GetGift(Server.GetGiftKind.REWARD, Constants.GIFT_SUPPORT_AMOUNT))
        {
            mState.Change(next);
            return;
        }
        mState.Change(STATE.WAIT);
    }

    // 通信:プレゼント受信
    void Server_OnGetGifts(int result, Server.GetGiftKind _kind, Stream resStream)
    {
        // The resume state comes from whichever fetch step sent the request.
        STATE next = mGiftNextState;
        {
            STATE succ = STATE.NETWORK_01_80;
            JALTAROLog.I("Server_OnGetGifts(" + _kind + "): " + GameMain.Server_Result(result));
            if (result == Server.SUCCESS)
            {
                try
                {
                    using (StreamReader reader = new StreamReader(resStream, Encoding.UTF8))
                    {
                        List<string> gotIds = new List<string>();
                        string json = reader.ReadToEnd();
                        // gotIds collects the RemoteID of every gift parsed from the reply.
                        SynchronizeGiftData(json, _kind, ref gotIds);

                        // サーバから取得したので取得フラグを落とす
                        switch (_kind)
                        {
                            // The per-kind flags and times are updated only after parsing
                            // succeeds. An exception skips them, so the same fetch is tried again
                            // next time.
                            case Server.GetGiftKind.SUPPORT:
                                mGame.mPlayer.mGetSupport = false;
                                mGame.mPlayer.LastGetSupportTime = System.DateTime.Now;
                                break;
                            case Server.GetGiftKind.GIFT:
                                mGame.mPlayer.LastGetGiftTime = System.DateTime.Now;
                                break;
                            case Server.GetGiftKind.CAMPAIGN:
                                mGame.mPlayer.mGetCampaign = false;
                                break;
                            case Server.GetGiftKind.REWARD:
                                mGame.mPlayer.LastRewardBonusTime = System.DateTime.Now;
                                break;
                        }
                        // When gifts arrived, their IDs and kind are kept and the state goes to
                        // NETWORK_01_80. mGiftNextState stays set, so the acknowledgement step
                        // resumes the chain from there.
                        if (gotIds.Count > 0)
                        {
                            // Clearing before AddRange keeps only this reply's IDs for the
                            // acknowledgement.
                            mGotGiftIds.Clear();
                            mGotGiftIds.AddRange(gotIds);
                            mGotGiftKind = _kind;
                            mState.Change(succ);
                            return;
                        }
                    }
                }
                catch (System.Exception e)
                {
                    JALTAROLog.W("GetGifts(" + _kind + ") format error.", e);
                }
            }
        }
        // Reached on failure, on a format error, or when the reply held no gifts; the chain
        // resumes at the stored next state.
        mState.Change(next);
    }

    /// <summary>
    /// Each parsed gift is tagged with its source kind before it is handed to mGame.AddGiftServer.
    /// Its ID goes into _ids, and the gift is added to mGotAllGifts, which collects gifts across
    /// all kinds. If an exception occurs partway through, the gifts handled before it stay added.
    /// </summary>
    private void SynchronizeGiftData(string json, Server.GetGiftKind _kind, ref List<string> _ids)
    {
        JALTAROLog.I("SynchronizeGiftData(" + _kind + ") json=" + json);

        // ふくろプレゼント
        List<GiftItem> gifts = new List<GiftItem>();
        MiniJSONSerializer ser = new MiniJSONSerializer();
        ser.Populate<List<GiftItem>>(ref gifts, json);
        if (gifts != null && gifts.Count > 0)
        {
            foreach (GiftItem gift in gifts)
            {
                JALTAROLog.I("@@@ GetGift : " + gift);

                // プレゼントタイプ
                gift.SetGiftSource(_kind);

                // The source is set before AddGiftServer so the stored gift already carries its
                // kind.
                mGame.AddGiftServer(gift, _kind);

                // 未取得プレゼントリストに追加
                JALTAROLog.I("GotGift = " + gift.RemoteID);
                _ids.Add(gift.RemoteID);
                mGotAllGifts.Add(gift);
                mNetworkDataModified = true;
            }
        }
    }

    // 通信:プレゼント受信ID通知
    void Network_OnGotGift()
    {
        // The received IDs are reported, then the kind is reset to GIFT and the list cleared
        // before the chain resumes. The reply only reaches Server_OnGotGifts, which logs it.
        STATE next = mGiftNextState;

        JALTAROLog.I(string.Format("Network_OnGotGift : {0}({1}) ==> {2}", mGotGiftKind, mGotGiftIds.Count, next));
        Server.GotGift(mGotGiftKind, mGotGiftIds);
        mGotGiftKind = Server.GetGiftKind.GIFT;
        mGotGiftIds.Clear();

        mState.Change(next);
    }

    void Server_OnGotGifts(int result, Server.GetGiftKind _kind)
    {
        JALTAROLog.I("Server_OnGotGifts: " + GameMain.Server_Result(result));
    }

    /// <summary>
    /// Finishes the gift chain by moving to NETWORK_02.
    /// </summary>
    private void Network_OnAllGiftFinish()
    {
        if (mGotAllGifts != null && mGotAllGifts.Count > 0)
        {
            System.DateTime now = System.DateTime.Now;
            foreach(GiftItem gift in mGotAllGifts)
            {
                if (gift.GiftSource != GiftSource.GIFT)
                {
                    continue;
                }
            }
        }

        // プレゼント受け取り完了
        mState.Change(STATE.NETWORK_02);
    }
    #endregion
}
