/*
 * Drives three parts of the map screen's state machine: choosing and opening at most one sale
 * dialog, keeping a three-slot ring of map pages with their scroll buttons and rainbow fade in
 * step with the page on screen, and starting story demos and tutorials and routing the state once
 * they end. Every dialog or demo opened here changes mState to WAIT or STORY_DEMO, and its close
 * callback later moves it back to MAIN or INIT, so the state loop is held until the user finishes.
 * Page helpers reach mPage through GetRingIndex, with offset 0 as the centre page, and most checks
 * read that page's MapPageData. The move start and finish callbacks toggle neighbour pages, friend
 * icons and the rainbow around each scroll.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public partial class GameStateMap : GameState ,IMapAvater
{
    //--------------------------------------------------
    private bool DispSaleDialog()
    {
        // Until the game info request has finished no sale is considered at all, and false tells
        // the caller nothing was opened.
        if (!GameMain.IsGetGameInfoDone)
        {
            return false;
        }

        List<CampaignSaleEntry> campaigns;
        List<SpotlightSale> sales;
        List<GemSaleEntry> gemsales;
        // IsDispSaleDialog fills all three candidate lists and decides whether any sale should be
        // shown; the lists are consumed (RemoveAt) by the loop below.
        bool is_disp = IsDispSaleDialog(
            out campaigns,
            out sales,
            out gemsales);
        if (is_disp)
        {
            // 強制表示を更新
            UpdateForceDispSaleFlag(campaigns, sales, gemsales);

            // Priority で sort 処理
            if (campaigns != null && campaigns.Count > 0)
            {
                // The comparator returns b minus a, so the list ends up in descending Priority:
                // priorities 3, 9, 5 sort to 9, 5, 3 and index 0 is always the highest.
                campaigns.Sort(
                    (CampaignSaleEntry a, CampaignSaleEntry b)
                    => {
                        return (int)b.storeData.Priority - (int)a.storeData.Priority;
                    });
            }
            
            if (sales != null && sales.Count > 0)
            {
                sales.Sort(
                    (SpotlightSale a, SpotlightSale b)
                    =>{
                        return (int)b.storeData.Priority - (int)a.storeData.Priority;
                    });
            }
            
            if (gemsales != null && gemsales.Count > 0)
            {
                gemsales.Sort(
                    (GemSaleEntry a, GemSaleEntry b)
                    =>{
                        return (int)b.storeData.Priority - (int)a.storeData.Priority;
                    });
            }
            
            // Each pass takes the highest-priority head among the three lists; a pass that skips
            // its entry with continue moves on to the next head, and when all lists are empty the
            // method falls through to return false.
            while ((campaigns.Count > 0)
                   || (sales.Count > 0)
                   || (gemsales.Count > 0))
            {
                CampaignSaleEntry campaign = null;
                SpotlightSale spot = null;
                GemSaleEntry gemsale = null;
                


                // A campaign wins only when its priority is strictly greater than both other
                // heads, and a spotlight sale only when strictly greater than the gem head, so
                // ties go to gem sales first, then spotlight: campaign 5, spotlight 5, gem 5 picks
                // the gem sale.
                if((campaigns.Count > 0)
                   && (sales.Count <= 0
                       || (int)campaigns[0].storeData.Priority > (int)sales[0].storeData.Priority)
                   && (gemsales.Count <= 0
                       || (int)campaigns[0].storeData.Priority > (int)gemsales[0].storeData.Priority))
                {
                    // campaign を表示
                    campaign = campaigns[0];
                    campaigns.RemoveAt(0);
                }
                else if(sales.Count > 0
                        && (gemsales.Count <= 0
                            || (int)sales[0].storeData.Priority > (int)gemsales[0].storeData.Priority))
                {
                    // スポットライトセール価格を表示
                    spot = sales[0];
                    sales.RemoveAt(0);
                }
                else
                {
                    // ジェム購入セールを表示
                    gemsale = gemsales[0];
                    gemsales.RemoveAt(0);
                }



                // At most one of campaign, spot and gemsale is non-null here; campaign and
                // spotlight paths either return true after opening a dialog or continue to the
                // next candidate.
                if(campaign != null)
                {
                    // Kinds other than HEART and BOOSTER reach the default case and are skipped.
                    switch((CampaignSaleEntry.CANPEIGNKIND)campaign.Kind)
                    {
                    case CampaignSaleEntry.CANPEIGNKIND.HEART:
                    {
                        const int dialog_place = 7; // ライフ上限値引く
                        // A heart discount is not offered when normal life is already full;
                        // continue here acts on the enclosing while loop, not the switch.
                        if (mGame.mPlayer.IsNormalLifeFull())
                        {
                            continue;
                        }
                        
                        // The dialog is parented under mRoot and drawn at base depth 70, the same
                        // depth used by every sale dialog in this method.
                        BuyHeartDialog dialog = Util.CreateGameObject("HeartDialog", mRoot).AddComponent<BuyHeartDialog>();
                        dialog.Place = dialog_place;
                        dialog.SetBaseDepth(70);
                        // Whichever item is selected, closing returns the map to STATE.MAIN
                        // through OnSaleDialogClosed.
                        dialog.SetClosedCallback(
                            (BuyHeartDialog.SELECT_ITEM i) => {
                                OnSaleDialogClosed();
                            });
                        
                        // The close animation moves the dialog toward the cockpit's special sale
                        // button.
                        dialog.SetMoveCloseAnim(this.mCockpit.SpecialSaleButtonPos());
                        // Stays true until EndDispSaleDialog is called, so other code can tell a
                        // sale dialog was shown.
                        IsDidDispSaleDialog = true;
                        mState.Change(STATE.WAIT);
                        return true;
                    }
                    case CampaignSaleEntry.CANPEIGNKIND.BOOSTER:
                    {
                        int booster_kind_int;
                        // The campaign Key carries the booster kind as a number; a Key such as
                        // "12" parses to 12, while a non-numeric Key falls back to 0 before
                        // conversion, with NONE passed as the conversion's fallback.
                        if (!int.TryParse(campaign.Key, out booster_kind_int))
                        {
                            booster_kind_int = 0;
                        }
                        Def.BOOSTER_KIND booster_kind
                            = EnumHelper.FromObject<Def.BOOSTER_KIND>(
                                booster_kind_int,
                                Def.BOOSTER_KIND.NONE);


                        int dialog_place;
                        // The three MP_POINTUP kinds are skipped via continue, which again moves
                        // the while loop on to the next candidate; every other kind uses place 6.
                        switch(booster_kind)
                        {
                            // ガチャセールでは表示しない
                            case Def.BOOSTER_KIND.MP_POINTUP2:
                            case Def.BOOSTER_KIND.MP_POINTUP3:
                            case Def.BOOSTER_KIND.MP_POINTUP5:
                                continue;
                                
                            default:
                                dialog_place = 6;   // ブースター値引く
                                break;

                        }
                        
                        BuyBoosterDialog dialog = Util.CreateGameObject("BuyBoosterDialog", mRoot).AddComponent<BuyBoosterDialog>();
                        dialog.Place = dialog_place;
                        dialog.SetBaseDepth(70);
                        // Init receives the parsed booster kind before the callback and close
                        // animation are set.
                        dialog.Init(booster_kind, true);
                        dialog.SetClosedCallback(
                            (BuyBoosterDialog.SELECT_ITEM i, Def.BOOSTER_KIND kind) => {
                                OnSaleDialogClosed();
                            });
                        dialog.SetMoveCloseAnim(this.mCockpit.SpecialSaleButtonPos());
                        IsDidDispSaleDialog = true;
                        mState.Change(STATE.WAIT);
                        return true;
                    }
                    default:
                        continue;
                    }
                }
                else if (spot != null)
                {
                    // Save data can be null for a sale never bought; the purchase-count limit
                    // below is only checked when it exists.
                    SpotlightSaleSaveData save_data = mGame.mPlayer.GetSpotLightSaveData(spot.ID);
                    
                    int dialog_place = 6;   // ブースター値引く

                    // An infinite-life sale is skipped while the player already has infinite life,
                    // and a max-heart-up sale while that is already active.
                    if (spot.Kind == (int)SpotlightSale.KIND.INFINITE_LIFE)
                    {
                        if (mGame.mPlayer.InfiniteLife)
                        {
                            continue;
                        }
                    }

                    if (spot.Kind == (int)SpotlightSale.KIND.MAX_HEART_UP)
                    {
                        if (mGame.mPlayer.MaxHeartUp)
                        {
                            continue;
                        }
                    }

                    // IsOverBuyNum compares the saved purchases against this sale, and a sale past
                    // its limit is skipped.
                    if (save_data != null && save_data.IsOverBuyNum(spot))
                    {
                        continue;
                    }

                    // Remote保存データを更新
                    mGame.UpdateSpotLightSaleSaveData();

                    
                    SpotlightSaleDialog dialog = Util.CreateGameObject("SpotlightSaleDialog", mRoot).AddComponent<SpotlightSaleDialog>();
                    dialog.Place = dialog_place;
                    // Init receives the sale itself, unlike the other dialogs here, which take a
                    // place or booster kind.
                    dialog.Init(spot);
                    dialog.SetBaseDepth(70);
                    dialog.SetClosedCallback((SpotlightSaleDialog.SELECT_ITEM i, SpotlightSale _ss) => {
                        OnSaleDialogClosed();
                    });
                    dialog.SetMoveCloseAnim(this.mCockpit.SpecialSaleButtonPos());
                    IsDidDispSaleDialog = true;
                    mState.Change(STATE.WAIT);
                    return true;
                }
                else if (gemsale != null)
                {
                    // Only gem sales reach this branch and the WAIT change below; its close
                    // callback also returns to MAIN.
                    PurchaseDialog dialog = Util.CreateGameObject("PurchaseDialog", mRoot).AddComponent<PurchaseDialog>();
                    dialog.SetClosedCallback(() => {
                        OnSaleDialogClosed();
                    });
                    dialog.SetBaseDepth(70);
                }
                
                // Reached only after the gem sale branch, because the campaign and spotlight
                // branches always return or continue first.
                mState.Change(STATE.WAIT);
                return true;
            }
        }
        
        return false;
    }


    /// <summary>
    /// Replaces the three stored ID lists with the current candidates, stamps the remote clock time
    /// and saves options locally, so the record always reflects the latest call.
    /// </summary>
    private void UpdateForceDispSaleFlag(
        List<CampaignSaleEntry> campaigns,
        List<SpotlightSale> sales,
        List<GemSaleEntry> gemsales)
    {

        // The lists are cleared first so IDs from an earlier call never linger next to the new
        // ones.
        mGame.mOptions.ForceDispedCampeignSales.Clear();
        mGame.mOptions.ForceDispedSpotLightSales.Clear();
        mGame.mOptions.ForceDispedGemSales.Clear();

        // Campaign and gem entries are recorded by their No, spotlight sales by their ID.
        foreach (CampaignSaleEntry e in campaigns)
        {
            mGame.mOptions.ForceDispedCampeignSales.Add(e.No);
        }
        foreach (SpotlightSale e in sales)
        {
            mGame.mOptions.ForceDispedSpotLightSales.Add(e.ID);
        }
        foreach (GemSaleEntry e in gemsales)
        {
            mGame.mOptions.ForceDispedGemSales.Add(e.No);
        }
        // Uses the remote time from GameMain rather than the device clock.
        mGame.mOptions.LastForceDispUnixTime = GameMain.GetRemoteUnixTime();

        // ローカル保存を更新
        this.mGame.SaveOptions();

        return;
    }


    //--------------------------------------------------
    // wait

    private void OnSaleDialogClosed()
    {
        // Shared close callback of all sale dialogs; the map goes back to MAIN, while
        // IsDidDispSaleDialog is left for EndDispSaleDialog to clear.
        mState.Change(STATE.MAIN);
    }
    
    // セール用ダイアログを閉じる時に呼ぶ
    public void EndDispSaleDialog()
    {
        // Public counterpart to the flag set when a sale dialog opens; clears it only and changes
        // no state.
        IsDidDispSaleDialog = false;
    }

    // 透明ブロックを解除するコースの解放ダイアログ
    private void OnMaxLevelOpenDialogClosed(ConfirmDialog.SELECT_ITEM item)
    {
        // The stored dialog reference is dropped before going back to MAIN, whichever button
        // closed it.
        mConfirmDialog = null;
        mState.Change(STATE.MAIN);
    }

    // page ---------------------------------------------------------

    private int GetRingIndex(int offset)
    {
        // mPage is a three-slot ring: the slot is (mCurrentPage + offset) mod 3, with 3 added
        // first when the sum is negative, e.g. page 0 offset -1 gives -1, then 2; page 4 offset 1
        // gives 5 mod 3 = 2.
        int index = mCurrentPage + offset;
        if (index < 0)
        {
            index += 3;
        }
        return (index % 3);
    }

    //--------------------------------------------------
    private void UpdateMapPages()
    {
        // Repositioning is skipped while the angle's magnitude lies strictly between 0 and 2.5,
        // unless the page is moving back; at exactly 0 or from 2.5 upward the pages are placed
        // again.
        float nowangle = Mathf.Abs(mNowAngle);
        if (mPageMoveBacking == false && 0.0f < nowangle && nowangle < 2.5f)
        {
            return;
        }

        // Offsets -1, 0 and 1 place the previous, current and next pages, each given the negated
        // angle so they turn against mNowAngle.
        for (int i = -1; i <= 1; ++i)
        {
            int n = GetRingIndex(i);
            if (mPage[n] != null)
            {
                mPage[n].SetPosition(i, -mNowAngle, mFriendIconVisible);
            }
        }
        // Only on 2:1 screens the preloaded page is placed two slots away, above when scrolling up
        // and below when scrolling down; with no scroll direction it is left where it is.
        if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1
            && mPreLoadMapPage != null)
        {
            if (mScrollDir == SCROLL_DIR.UP)
            {
                mPreLoadMapPage.SetPosition(2.0f, -mNowAngle, mFriendIconVisible);
            }
            else if (mScrollDir == SCROLL_DIR.DOWN)
            {
                mPreLoadMapPage.SetPosition(-2.0f, -mNowAngle, mFriendIconVisible);
            }
        }
    }
    //--------------------------------------------------
    private void RainbowVisibleCheck()
    {
        // Works on the centre page only; with no page loaded nothing changes.
        MapPage page = mPage[GetRingIndex(0)];
        if (page == null)
        {
            return;
        }

        MapPageData data = page.mData;

        //開閉アニメーション中は一旦中止
        if (mRainbowRoutine != null)
        {
            // Both fade directions share mBgRainbow and mRainbowVisible, so a running fade is
            // stopped before a new one starts.
            StopCoroutine(mRainbowRoutine);
            mRainbowRoutine = null;
        }

        // Star数で判断
        if (this.mGame.mPlayer.GotMapStars(data) >= data.GetMaxStarNum())
        {
            //七色の星をゲットし終えているか(演出が終わっているか)
            if (!mGame.mPlayer.IsStarEffectCompleted(data.pageIndex))
            {
                //演出中はゲット演出が終わるまで待つ
                return;
            }

            //七色の星がすべてゲットできたマップ
            mRainbowRoutine = VisibleRainbow(page, true);
            StartCoroutine(mRainbowRoutine);
        }
        else
        {
            mRainbowRoutine = VisibleRainbow(page, false);
            StartCoroutine(mRainbowRoutine);
        }
    }
    //--------------------------------------------------
    //移動が開始された時点で虹非表示
    private void RainbowInvisibleCheck()
    {
        // Called when a page move starts, so the rainbow always fades out, again stopping any fade
        // already running.
        MapPage page = mPage[GetRingIndex(0)];
        if (page == null)
        {
            return;
        }

        //開閉アニメーション中は一旦中止
        if (mRainbowRoutine != null)
        {
            StopCoroutine(mRainbowRoutine);
            mRainbowRoutine = null;
        }
        mRainbowRoutine = VisibleRainbow(page, false);
        StartCoroutine(mRainbowRoutine);
    }
    //--------------------------------------------------
    private IEnumerator VisibleRainbow(MapPage page, bool visible)
    {
        // Waits one frame before moving the rainbow to the page's depth plus RAINBOW_Z, and one
        // more before fading.
        yield return 0;
        mBgRainbow.transform.localPosition = new Vector3(0.0f, 0, page.gameObject.transform.localPosition.z + RAINBOW_Z);

        yield return 0;
        float alpha;
        // mRainbowVisible is flipped at the start of the fade, so if the coroutine is stopped
        // midway the flag already holds the target state.
        if (visible == true && mRainbowVisible == false)
        {
            mRainbowVisible = true;
            alpha = 0.0f;
            while (alpha < 1.0f)
            {
                // Fades in at 2 alpha per second, about half a second; at 60 frames per second
                // alpha rises by roughly 0.033 per frame, about 30 frames.
                alpha += (Time.deltaTime * 2.0f);
                if (alpha > 1.0f)
                {
                    alpha = 1.0f;
                }
                for (int i = 0; i < mBgRainbow.PartResList.Length; i++)
                {
                    // Root parts are never recoloured; only their child parts get the alpha.
                    if (mBgRainbow.PartResList[i].IsRoot == true)
                    {
                        continue;
                    }

                    mBgRainbow.GetPart(i).SetColor(new Color(1.0f, 1.0f, 1.0f, alpha));
                }
                yield return 0;
            }

            yield return 0;
        }
        else if (visible == false && mRainbowVisible == true)
        {
            // Waits a further frame before fading out, at 8 alpha per second, about an eighth of a
            // second.
            yield return 0;
            mRainbowVisible = false;
            alpha = 1.0f;
            while (alpha > 0.0f)
            {
                alpha -= (Time.deltaTime * 8.0f);
                if (alpha < 0.0f)
                {
                    alpha = 0.0f;
                }
                for (int i = 0; i < mBgRainbow.PartResList.Length; i++)
                {
                    if (mBgRainbow.PartResList[i].IsRoot == true)
                    {
                        continue;
                    }
                    
                    mBgRainbow.GetPart(i).SetColor(new Color(1.0f, 1.0f, 1.0f, alpha));
                }
                yield return 0;
            }
        }
        else if (visible == false && mRainbowVisible == false)
        {
            // When the rainbow is already hidden, all non-root parts are set straight to zero
            // alpha with no fade; a request to show an already visible rainbow matches no branch
            // and changes nothing.
            if (mBgRainbow != null)
            {
                // 先読み時に生成処理が入った場合の保険
                for (int i = 0; i < mBgRainbow.PartResList.Length; i++)
                {
                    if (mBgRainbow.PartResList[i].IsRoot == true)
                    {
                        continue;
                    }
                    
                    mBgRainbow.GetPart(i).SetColor(new Color(1.0f, 1.0f, 1.0f, 0.0f));
                }
            }
        }

        yield return 0;
    }
    //--------------------------------------------------
    private void MapEffectVisibleCheck()
    {
        // Passes the effect check on to the centre page, doing nothing when that slot is empty.
        if (mPage[GetRingIndex(0)] == null)
        {
            return;
        }

        mPage[GetRingIndex(0)].MapEffectVisibleCheck();
    }
    //-------------------------------------------------- 
    private MapPage CreatePrevMapPage(int offset)
    {
        MapPage page = null;
        
        // Builds the page only when its index is 0 or more; otherwise null is returned, so callers
        // must handle an empty slot.
        int n = mCurrentPage + offset;
        if (n >= 0)
        {
            page = Util.CreateGameObject("Page" + n, mAnchorCenter.gameObject).AddComponent<MapPage>();
            // The page whose index equals mMaxPage is set up as the boss page.
            bool is_boss_level = (n == mMaxPage) ? true : false;

            // The page receives this state's stage, character and accessory tap handlers, plus
            // whether its balloon shows at first for this offset.
            page.Init(this, n, OnStageButtonPushed, OnCharacterTapped, OnMapAccessoryTapped, is_boss_level, IsDispBallonAtFirst(offset));
        }

        return page;
    }
    //--------------------------------------------------
    private MapPage CreateNextMapPage(int offset)
    {
        MapPage page = null;
        
        // Mirrors CreatePrevMapPage, but the bound is mMaxAvailablePage: page 5 with
        // mMaxAvailablePage 4 returns null.
        int n = mCurrentPage + offset;
        if (n <= mMaxAvailablePage)
        {
            page = Util.CreateGameObject("Page" + n, mAnchorCenter.gameObject).AddComponent<MapPage>();
            bool is_boss_level = (n == mMaxPage) ? true : false;
            page.Init(this, n, OnStageButtonPushed, OnCharacterTapped, OnMapAccessoryTapped, is_boss_level, IsDispBallonAtFirst(offset));
        }
        
        return page;
    }

    //--------------------------------------------------
    // スクロールボタンの有効表示の切り替え
    private bool CanScrollButton()
    {
    	// In MAIN the buttons show only while the cockpit is off screen; during all four page-move
    	// states they always show, and every other state hides them.
    	switch(mState.GetStatus())
    	{
    	case STATE.MAIN:
			return !IsOnScreenCockpit();  // カウンターへのボタンが開いていたら表示しない
    	case STATE.PAGEDOWN:
    	case STATE.PAGEDOWN_DO:
    	case STATE.PAGEUP:
    	case STATE.PAGEUP_DO:
    		return true;  // カウンターへのボタンが開いていても表示する
    	}
    	return false;
    }

    //--------------------------------------------------
    // スクロールボタンの表示を更新する
    private void UpdateScroll()
    {
        // Advances 180 degrees per second, so the bob repeats every 2 seconds.
        mScrollButtonAngle += Time.deltaTime * 180;	// 1回転で2秒
        // 初期Pos = Def.SCROLL_BUTTON_Y
        float sinpos = (1.0f + Mathf.Cos(mScrollButtonAngle * Mathf.Deg2Rad)) * 16.0f;
        bool isactive;
        if(mScrollUpButton != null)
        {
            // The up button needs the flag set by the cockpit callbacks, a page above the current
            // one within mMaxAvailablePage, and CanScrollButton.
            isactive = mCockpitOpen && mCurrentPage < mMaxAvailablePage && CanScrollButton();
            bool state = NGUITools.GetActive(mScrollUpButton.gameObject);
            // SetActive is called only when the wanted state differs from the current one.
            if(state != isactive)
            {
                NGUITools.SetActive(mScrollUpButton.gameObject, isactive);
            }
			// The up button sits below by SCROLL_BUTTON_Y and the down button above by it, each
			// pushed further out by the bob offset.
			mScrollUpButton.transform.localPosition = new Vector3(0.0f, -SCROLL_BUTTON_Y - sinpos, 0.0f);
        }
        if(mScrollDownButton != null)
        {
            isactive = mCockpitOpen && mCurrentPage > 0 && CanScrollButton();
            bool state = NGUITools.GetActive(mScrollDownButton.gameObject);
            if(state != isactive)
            {
                NGUITools.SetActive(mScrollDownButton.gameObject, isactive);
            }
			mScrollDownButton.transform.localPosition = new Vector3(0.0f, SCROLL_BUTTON_Y + sinpos, 0.0f);
        }

        // Press flags set by OnPageScrollUp and OnPageScrollDown last only until this call clears
        // them.
        mScrollUpPress = false;
        mScrollDownPress = false;
    }

    //--------------------------------------------------
    // カウンターが開いた
    private void OnCockpitOpend(bool opening)
    {
    	// An opening event sets mCockpitOpen false, which hides both scroll buttons in
    	// UpdateScroll; a false argument changes nothing.
    	if (opening)
    	{
           	// カウンターが開いているときはボタンを隠す
        	mCockpitOpen = false;
    	}
    }

    //--------------------------------------------------
    // カウンターが閉じた
    private void OnCockpitClosed(bool closing)
    {
    	// A closing event sets mCockpitOpen true so the buttons can show again; a false argument
    	// changes nothing.
    	if (closing)
    	{
    		// カウンターが閉じたあとはボタンを表示させる
        	mCockpitOpen = true;
    	}
    }

    //--------------------------------------------------
    // スクロール ボタンの押下時
    private void OnPageScrollUp(GameObject go)
    {
    	// 無効な状態であったので数
    	if(NGUITools.GetActive(go) == false)
    	{
    		// A press on an inactive button, or in a state where CanScrollButton is false, is
    		// ignored.
    		return;
    	}
    	if(CanScrollButton() == false)
    	{
    		return;
    	}
        mScrollUpPress = true;
    }
    //--------------------------------------------------
    // スクロールダウン ボタンの押下時
    private void OnPageScrollDown(GameObject go)
    {
    	// 無効な状態であったので数
    	if(NGUITools.GetActive(go) == false)
    	{
    		return;
    	}
    	if(CanScrollButton() == false)
    	{
    		return;
    	}
        mScrollDownPress = true;
    }

    //--------------------------------------------------
    // マップが回転を始めたときの処理
    private void OnMapPageMoveStart(int dir)
    {
        // A dir of 1 means up; any other value is taken as down.
        mScrollDir = (dir == 1) ? SCROLL_DIR.UP : SCROLL_DIR.DOWN;
        // 隣のページを有効にする
        SetOtherPageEnable(true);
		// Hides the rainbow as soon as the map starts turning.
		RainbowInvisibleCheck();
    }

    //--------------------------------------------------
    // マップが回転し終わったときの処理
    private void OnMapPageMoveFinish()
    {
        // Clearing the direction stops UpdateMapPages from moving the preloaded page.
        mScrollDir = SCROLL_DIR.NONE;
        for(int i = -1; i <= 1 ; i++)
        {
            int n = GetRingIndex(i);
            {
                if(mPage[n] == null)
                {
                    continue;
                }
                // Only the centre slot updates its friend icons as the centre; empty slots are
                // skipped.
                bool isCenter = (i == 0);
                mPage[n].UpdateFriendIcons(isCenter);
            }
        }

        oldDrag = false;
        // Neighbour pages enabled at move start are disabled again once the move ends.
        SetOtherPageEnable(false);

        // ゲート他が表示されないので、セットしなおす
        mGame.Graphics.mClippingCamera.UpdateClippingRect();
    }

    //--------------------------------------------------
    // 子以下のゲームオブジェクトの配列を返す
    private static GameObject[] GetGameObjectsInChildren(GameObject _go)
    {
        // Collects every descendant of _go, not _go itself, into a new array.
        List<GameObject> list = new List<GameObject>();
        GetGameObjectsInChildren(_go, ref list);
        return list.ToArray();
    }

    //--------------------------------------------------
    // 子以下のゲームオブジェクトのリストを返す
    private static void GetGameObjectsInChildren(GameObject _go, ref List<GameObject> list)
    {
        // Recursion is depth-first and each child is added after its own descendants: root A with
        // child B holding C yields C, then B.
        if (_go == null)
        {
            return;
        }
        int nCount = _go.transform.childCount;
        for (int i=0; i<nCount; ++i)
        {
            Transform tfChild = _go.transform.GetChild(i);
            GetGameObjectsInChildren(tfChild.gameObject, ref list);
            list.Add(tfChild.gameObject);
        }
    }
    //--------------------------------------------------
    // MapPageの有効化を切り替える
    private void MapPageEnabled(MapPage page, int level)
    {
        if (page == null)
        {
            return;
        }
        // Level 0 deactivates every descendant, deepest first, and then the page itself.
        if (level == 0)
        {
            // Plate以下も含めて全て切る
            GameObject[] gos = GetGameObjectsInChildren(page.gameObject);
            if (gos != null && gos.Length > 0)
            {
                foreach (GameObject go in gos)
                {
                    go.SetActive(false);
                }
            }
            page.gameObject.SetActive(false);
        }
        else if (level == 1)
        {
            // Plate以下の子にもSetActiveを有効にする
            GameObject[] gos = GetGameObjectsInChildren(page.gameObject);
            if (gos != null && gos.Length > 0)
            {
                foreach (GameObject go in gos)
                {
                    MeshRenderer r = go.GetComponent<MeshRenderer>();
                    if (r != null)
                    {
                        r.enabled = true;
                    }
                    go.SetActive(true);
                }
            }
            page.gameObject.SetActive(true);
        }
        else if (level == -1)
        {
            // トビラのカメラ差分で見えなくなるゲージやステージ数だけをワンショットで非表示にする
            // Plate以下も含めて子にもSetActiveを有効にする
            GameObject[] gos = GetGameObjectsInChildren(page.gameObject);
            if (gos != null && gos.Length > 0)
            {
                foreach (GameObject go in gos)
                {
                    // ホーム背景は切らないようにする
                    if ("BgGround".CompareTo(go.name) == 0)
                    {
                        continue;
                    }
                    MeshRenderer r = go.GetComponent<MeshRenderer>();
                    if (r != null)
                    {
                        r.enabled = false;
                    }
                }
            }
        }
    }

    private void MapImageCheck()
    {
        // All map animations are marked unneeded first, the atlases of the pages now in mPage are
        // preloaded, and only then are the unneeded ones unloaded, so this order decides what
        // survives the unload.
        GameMain.SetAllMapAnimationNoNeed();

        int mapSize = mPage.Length;
        for (int i = 0; i < mapSize; ++i)
        {
            if (mPage[i] != null)
            {
                GameMain.PreloadMapAnimation(mPage[i].mData.mapAtlasNumber);
            }
        }
        GameMain.UnloadNoNeedMapAnimation();
        GameMain.CheckAndClearMapAnimationDust();
    }
    //==============================================================================

	// マップナビMessage
  	private void SetMapNaviMessage()
	{
		List<string> messages = new List<string>();

		// マップ通常遷移のチュートリアルコンプリート？
		if (!mGame.mTutorial.IsTutorialPlaying() && mGame.mPlayer.IsTutorialCompleted(Def.TUTORIAL_INDEX.MAP_MESSAGE))
		{

			// Reads the page data for the map that holds the player's highest playable level.
			MapPageData stageInfo = mGame.mMapPageData[mGame.mPlayer.MapNumber(mGame.mPlayer.PlayableMaxLevel)];

			// 現在地は道（ロードブロックのレベル）か
			if (stageInfo.roadBlockLevel == mGame.mPlayer.PlayableMaxLevel)
       		{
				messages.Add(Localization.Get("MapNavi_Status2"));
			}
			else if (stageInfo.pageIndex == 0)	// 1ページ目
			{
				messages.Add(Localization.Get("MapNavi_Status0"));
			}
			else if (stageInfo.pageIndex == 1)	// 2ページ目
			{
				messages.Add(Localization.Get("MapNavi_Status1"));
			}

			// Tips をランダムでメッセージに加える
			int tipsNo = UnityEngine.Random.Range(0,5);
			messages.Add(Localization.Get("MapNavi_Tips" + tipsNo));			
		}
    }
    //--------------------------------------------------
    // ストリーのチュートリアルのスタートを判定
    private bool StoryDemoStartCheck()
    {
        // Answer : このタイミングでゆっくりするかどうか
        if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.PROLOGUE))
        {
            // The prologue demo is checked first; the tutorial is marked started right after the
            // demo begins, and true tells the caller a demo now owns the state.
            StartStoryDemo("SYS_000");
            mGame.mTutorial.TutorialStart(Def.TUTORIAL_INDEX.PROLOGUE);
            return true;
        }
        // The post-level-1 demo plays only while the highest playable level is exactly 2.
        if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.LEVEL1_AFTER) && mGame.mPlayer.PlayableMaxLevel == 2)
        {
            StartStoryDemo("SYS_001");
            mGame.mTutorial.TutorialStart(Def.TUTORIAL_INDEX.LEVEL1_AFTER);
            return true;
        }
        return false;
    }
    //--------------------------------------------------
    // ロード地点のストーリーデモチェック（ページをめくって止まるたびにチェック）
    private bool RoadBlockDemoStartCheck()
    {
        // Checked against the centre page each time a page move stops.
        if (mPage[GetRingIndex(0)] != null)
        {
            PlayerStageData playerStageData;
            MapPageData mapData = mPage[GetRingIndex(0)].mData;
            // The demo plays only if the player has stage data for the page's road block level and
            // the page's story demo is not yet complete.
            mGame.mPlayer.GetStageData(mapData.roadBlockLevel, out playerStageData);
            if (mGame.mPlayer.IsStoryCompleted(mapData.storyCharDemo) == false && playerStageData != null)
            {
                StartStoryDemo(mapData.storyCharDemo);
                return true;
            }
        }
        return false;
    }
    //--------------------------------------------------
    // ストーリー・デモの開始
    private void StartStoryDemo(string demoName)
    {
        StoryDemoManager story_demo = Util.CreateGameObject("DemoManager", this.gameObject).AddComponent<StoryDemoManager>();
        // The demo is loaded from Data/Story/ followed by the name and .bin; its end comes back
        // through OnStoryDemoFinished.
        story_demo.ChangeStoryDemo("Data/Story/" + demoName + ".bin", demoName, OnStoryDemoFinished);

        //画面を暗くする
        StartCoroutine("GrayOut");

        // BGMを止める
        mGame.Sound.StopMusic(0, 0.5f, true);

        // STORY_DEMO holds the map state loop until the demo ends.
        mState.Change(STATE.STORY_DEMO);
    }
    //--------------------------------------------------
    // ストーリー・デモの中断
    public void OnStoryDemoFinished(string key)
    {
        // The menu music is restarted on every exit path.
        mGame.Sound.PlayMusic(Res.SOUND_INDEX.BGM_MENU, 0, true, false);

        if (mGame.mTutorial.IsTutorialPlaying())
        {
            // チュートリアルを再開する
            mGame.mTutorial.TutorialComplete(mGame.mTutorial.mCurrentTutorial);
            StartCoroutine("GrayIn");
            mState.Change(STATE.INIT);
        }
        else
        {
            // 終わったデモの番号とRootData中のデモ番号を比較
            if (mPage[GetRingIndex(0)] != null)
            {
                string chk_key = mPage[GetRingIndex(0)].mData.storyCharDemo;
                // A key equal to the centre page's story demo is that page's road block demo; any
                // other key is handled as an accessory demo below.
                if (chk_key == key)
                {
                    // ロードブロックのダイアログを確認する
                    mGame.mPlayer.StoryComplete(key);

                    // Only when the road block level is the highest playable level are reach
                    // level, local time and open date recorded.
                    if (mPage[GetRingIndex(0)].mData.roadBlockLevel == mGame.mPlayer.PlayableMaxLevel)
                    {
						int reachLevel = mPage[GetRingIndex(0)].mData.roadBlockLevel;
						DateTime nowTime = DateTime.Now;

						// 到達したレベルと時間を記録する
						mGame.mPlayer.RoadblockReachLevel = reachLevel;
						mGame.mPlayer.RoadblockReachTime = nowTime;

						// 開放予定時間を記録する
						mGame.mPlayer.LastReachRoadBlockOpenDate = nowTime.AddSeconds((double)GameMain.GetRoadBlockOpenSecond());

                        // ロードブロックダイアログ確認
                        CheckRoadBlockDialogAfterStoryDemo();
                    }
                    else if (mPage[GetRingIndex(0)].mData.roadBlockRewardExist && !mGame.mPlayer.IsCompleteRoadBlockReward(mPage[GetRingIndex(0)].mData.pageIndex))
                    {
                        // ロードブロック報酬表示
                        OpenRoadBlockRewardDialog(mPage[GetRingIndex(0)].mData);
                    }
                    else
                    {
                        StartCoroutine("GrayIn");
                        mState.Change(STATE.MAIN);
                    }
                }
                else
                {
                    // An accessory demo already completed gives nothing; otherwise it is marked
                    // complete and the centre page's levels are searched for the matching demo.
                    if (mGame.mPlayer.IsStoryCompleted(key) == false)
                    {
                        // ストーリー・デモを終了させる
                        mGame.mPlayer.StoryComplete(key);
                        foreach (MapPageData.LEVEL_INFO c in mPage[GetRingIndex(0)].mData.levelInfoList)
                        {
                            if (c.accessoryDemo == key)
                            {
                                // Entries with -1 as the reward are passed over; the first entry
                                // with a reward adds it as a local collection gift and opens an
                                // OK-only dialog.
                                if (c.accessoryReward != -1)
                                {
                                    GiftItem gift = new GiftItem();
                                    gift.FromName = Localization.Get("Gift_CollectionReward");
                                    gift.GiftKind = GiftKind.ITEM;
                                    gift.ItemKind = (int)Def.ITEM_CATEGORY.ACCESSORY;
                                    gift.ItemID = c.accessoryReward;
                                    mGame.AddGiftLocal(
                                        gift,
                                        global::Def.ITEM_GET_KIND.COLLECTION);
                                    
                                    ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", this.mRoot).AddComponent<ConfirmDialog>();
                                    dialog.Init(Localization.Get("Collection_RewardTitle"),
                                                Localization.Get("Collection_RewardDesc"),
                                                ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
                                    dialog.SetClosedCallback(OnCollectionRewardDialogClosed);
                                    dialog.SetBaseDepth(70);
                                    mState.Change(STATE.WAIT);
                                    // Returns early so INIT is reached through
                                    // OnCollectionRewardDialogClosed once the dialog closes.
                                    return;
                                }
                            }
                        }
                    }

                    // Used when no reward dialog opened, including a repeat of a completed demo.
                    StartCoroutine("GrayIn");
                    mState.Change(STATE.INIT);
                    return;
                }
            }
            else
            {
                // With no centre page the map simply returns to MAIN.
                StartCoroutine("GrayIn");
                mState.Change(STATE.MAIN);
            }
        }
    }
    //--------------------------------------------------
    private void CheckRoadBlockDialogAfterStoryDemo()
    {
        // Expects a loaded centre page; it is only called from a branch that has checked one. A
        // road block reward dialog takes precedence over the road block itself.
        if (mPage[GetRingIndex(0)].mData.roadBlockRewardExist)
        {
            OpenRoadBlockRewardDialog(mPage[GetRingIndex(0)].mData);
        }
        else if (mPage[GetRingIndex(0)].mData.roadBlockExist || mPage[GetRingIndex(0)].mData.roadBlockLevel >= mGame.mPlayer.MaxLevel)
        {
            OpenRoadBlock(mPage[GetRingIndex(0)].mData);
        }
        else
        {
            AutoOpenRoadBlock();
            OnMapPageMoveFinish();
            StartCoroutine("GrayIn");
        }
    }
    public void OnCollectionRewardDialogClosed(ConfirmDialog.SELECT_ITEM i)
    {
        // Leads to INIT rather than MAIN so the state starts its checks again after the reward.
        StartCoroutine("GrayIn");
        mState.Change(STATE.INIT);
    }
    //--------------------------------------------------
    // チュートリアルのスタートを判定
    private bool TutorialStartCheckOnInit()
    {
        // The checks run in fixed order (collection, booster, first gem, partner), and the first
        // that starts a tutorial sets WAIT and returns true.
        if (!mGame.mPlayer.IsTutorialCompleted(Def.TUTORIAL_INDEX.COLLECTION_0) && mGame.mPlayer.UnlockAccessoriesNoticeCount > 0)
        {
            // Ver1.4.0
            // もしアクセサリコレクションが未解放だった場合はコレクションモード開放のチュートリアルを表示する
            mSkipNoIAPCampaignSaleTutorial = true;  // ★Ver1.4.0アクセサリ機能はまだ実装しないためスキップさせる
            TutorialStart(Def.TUTORIAL_INDEX.COLLECTION_0);
            mState.Change(STATE.WAIT);
            return true;
        }

        // Ver1.4.0 ブースター追加チュートリアルが未実行かつ初回プレイチュートリアル完了済みでブースター追加チュートリアルを表示する
        if (!mGame.mPlayer.IsTutorialCompleted(Def.TUTORIAL_INDEX.BOOSTER_0) && mGame.mPlayer.IsTutorialCompleted(Def.TUTORIAL_INDEX.FIRST_PLAY)) 
        {
            // These defaults are also passed as fallbacks to the remote attribute lookup.
            mFirstBooster1 = Def.BOOSTER_KIND.RAINBOW;
            mFirstBooster2 = Def.BOOSTER_KIND.SELECT_LINE;

            try
            {
                int booster1_kind = Marketing.Instance.SwrveGetResourceAttribute<int>("FIRST_BOOSTER", "Booster1", (int)mFirstBooster1);
                // Only RAINBOW, COLOR_BOMB and SELECT_LINE are accepted for the first booster; any
                // other remote value is logged and replaced by SELECT_LINE, while a thrown lookup
                // falls back to RAINBOW instead.
                switch (booster1_kind) {
                case (int)Def.BOOSTER_KIND.RAINBOW:
                case (int)Def.BOOSTER_KIND.COLOR_BOMB:
                case (int)Def.BOOSTER_KIND.SELECT_LINE:
                    break;
                default:
                    JALTAROLog.W("First Booster1 is invalid kind: " + booster1_kind);
                    booster1_kind = (int)Def.BOOSTER_KIND.SELECT_LINE;
                    break;
                }
                mFirstBooster1 = EnumHelper.FromObject<Def.BOOSTER_KIND>(booster1_kind);
            }
            catch (Exception e)
            {
                // Swrve側の取得に成功しなかったらデフォルト値とする
                JALTAROLog.W("Not found First booster1 at tutrorial end.", e);
                mFirstBooster1 = Def.BOOSTER_KIND.RAINBOW;
            }

            try
            {
                int booster2_kind = Marketing.Instance.SwrveGetResourceAttribute<int>("FIRST_BOOSTER", "Booster2", (int)mFirstBooster2);
                // The second booster accepts SELECT_LINE, SELECT_3_MATCH, SELECT_4_MATCH and
                // ALL_SELECT_NORMAL; an invalid value becomes ALL_SELECT_NORMAL, and an exception
                // SELECT_LINE.
                switch (booster2_kind) {
                case (int)Def.BOOSTER_KIND.SELECT_LINE:
                case (int)Def.BOOSTER_KIND.SELECT_3_MATCH:
                case (int)Def.BOOSTER_KIND.SELECT_4_MATCH:
                case (int)Def.BOOSTER_KIND.ALL_SELECT_NORMAL:
                    break;
                default:
                    JALTAROLog.W("First Booster2 is invalid kind: " + booster2_kind);
                     booster2_kind = (int)Def.BOOSTER_KIND.ALL_SELECT_NORMAL;
                    break;
                }
                mFirstBooster2 = EnumHelper.FromObject<Def.BOOSTER_KIND>(booster2_kind);
            }
            catch (Exception e)
            {
                // Swrve側の取得に成功しなかったらデフォルト値とする
                JALTAROLog.W("Not found first booster at tutrorial end.", e);
                mFirstBooster2 = Def.BOOSTER_KIND.SELECT_LINE;
            }
            
            TutorialStart(Def.TUTORIAL_INDEX.BOOSTER_0);
            mSkipNoIAPCampaignSaleTutorial = true;  // ★Ver1.4.0ブースター機能はまだ実装しないためスキップさせる
            mState.Change(STATE.WAIT);
            return true;
        }

        // Ver1.4.0 初回ジェム差し替え
        if (!mGame.mPlayer.IsTutorialCompleted(Def.TUTORIAL_INDEX.FIRST_GEM_0) && mGame.mPlayer.IsTutorialCompleted(Def.TUTORIAL_INDEX.FIRST_PLAY)) 
        {
            mFirstGemAmount = 0;
            
            try
            {
                // The gem amount comes from the remote attribute, with 0 on failure.
                mFirstGemAmount = Marketing.Instance.SwrveGetResourceAttribute<int>("FIRST_GEM", "Gem", 0);
            }
            catch (Exception e)
            {
                // Swrve側の取得に成功しなかったらデフォルト値とする
                JALTAROLog.W("Not found first gem at tutrorial end.", e);
                mFirstGemAmount = 0;
            }

            // A positive amount starts the tutorial; 0 or less marks it complete without showing,
            // so it is not checked again and the partner check runs next.
            if (mFirstGemAmount > 0)
            {
                TutorialStart(Def.TUTORIAL_INDEX.FIRST_GEM_0);
                mState.Change(STATE.WAIT);

                return true;
            }
            else
            {
                mGame.mTutorial.TutorialComplete(Def.TUTORIAL_INDEX.FIRST_GEM_0);
            }
        }

        if (PartnerTutorialStartCheck())
        {
            return true;
        }

        return false;
    }

    //--------------------------------------------------
    private bool PartnerTutorialStartCheck()
    {
        // Once the partner tutorial is complete, only the present flow can start, and only after
        // PRESENT_PAETER2_2 while neither coin shop tutorial has run.
        if (mGame.mPlayer.IsPartnerTutorialCompleted())
        {
            if (mGame.mPlayer.IsTutorialCompleted(Def.TUTORIAL_INDEX.PRESENT_PAETER2_2) &&
               !mGame.mPlayer.IsTutorialCompleted(Def.TUTORIAL_INDEX.COINSHOP_FOR_PAETER_0) &&
               !mGame.mPlayer.IsTutorialCompleted(Def.TUTORIAL_INDEX.COINSHOP_FOR_BASCO_0))
            {
                return PartnerTutorialPrezentStartCheck();
            }
        }
        else
        {
			// The first partner tutorial needs level exactly 19, above OpenNoticeLevel, with a
			// companion count of 1.
			if (mGame.mPlayer.PlayableMaxLevel == 19 &&
				mGame.mPlayer.PlayableMaxLevel > mGame.mPlayer.OpenNoticeLevel &&
				mGame.mPlayer.Companion.HasCount == 1)
			{
				TutorialStart(Def.TUTORIAL_INDEX.FIRST_PAETER_0);
				mState.Change(STATE.WAIT);
				return true;
			}
            // Between levels 7 and 18 inclusive, a partner waiting in gifts starts EV_PAETER_0.
            if (mGame.mPlayer.PlayableMaxLevel >= 7 &&
                mGame.mPlayer.PlayableMaxLevel <= 18 &&
                mGame.mPlayer.IsPartnerInGift())
            {
                TutorialStart(Def.TUTORIAL_INDEX.EV_PAETER_0);
                mState.Change(STATE.WAIT);
                return true;
            }
            if (PartnerTutorialPrezentStartCheck())
            {
                return true;
            }
        }

        return false;
    }

    //--------------------------------------------------
    private bool PartnerTutorialPrezentStartCheck()
    {
        // Below level 19 nothing starts, and an unlocked companion 1 also returns false.
        if (mGame.mPlayer.PlayableMaxLevel >= 19)
        {
            if (!mGame.mPlayer.IsCompanionUnlock(1))
            {
                // PRESENT_PAETER_0 needs no companion selected and that tutorial not yet done;
                // otherwise PRESENT_PAETER2_0 starts.
                if (mGame.mPlayer.SelectedCompanion == 0 &&
                   !mGame.mPlayer.IsTutorialCompleted(Def.TUTORIAL_INDEX.PRESENT_PAETER_0))
                {
                    TutorialStart(Def.TUTORIAL_INDEX.PRESENT_PAETER_0);
                    mState.Change(STATE.WAIT);
                    return true;
                }
                else
                {
                    TutorialStart(Def.TUTORIAL_INDEX.PRESENT_PAETER2_0);
                    mState.Change(STATE.WAIT);
                    return true;
                }
            }
        }
        else
        {
			return false;
        }

        return false;
    }


}
