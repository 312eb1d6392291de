/*
 * Provides a paged in-game debug dialog. Each page creates DebugDialogParam controls under one
 * page object, then reads them back every frame while the page is shown and writes their values
 * into player data, static tuning values, server poll intervals or static season-event overrides.
 * BuildDialog makes one button per PAGE value and opens page 0. SetPage runs the old page's Leave
 * handler, destroys the old page, builds a fresh page object and runs the Enter handler. Update
 * steps through INIT, MAIN and QUIT, and MAIN calls the current page's Update handler. Controls
 * are found again each frame with GameObject.Find, so the names used in each Enter and Update pair
 * must match exactly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All per-page state lives either in scene objects parented to mCurrentPageObject, which SetPage
/// destroys on every page change, or in statics of this class and of GameMain and Def, which
/// outlive the dialog.
/// </summary>
public class DebugDialog : DialogBase
{
    private GameMain kr { get { return mGame; } }	// the game instance, under the name this dialog uses
    /// <summary>
    /// The numeric value of each entry is also its page index, the suffix of its PageButton_ name
    /// and its button slot. BuildDialog and OnStateInit loop over the count of values, so adding an
    /// entry adds a button, and a new entry needs a case in the three CallPage switches or a case
    /// in SetPage and OnStateMain.
    /// </summary>
    private enum PAGE
    {
        CHEAT = 0,
        MOVABLE_PARAM,
        GIFT,
        SERVER,
        ACHIEVEMENTS,
        PUZZLE,
        PUZZLE_B,
        SEASON_EVENT
    }

    /// <summary>
    /// Given to the closed callback. The field starts at OK, the zero value, and the only
    /// assignment in this class sets CANCEL in OnCancelPushed.
    /// </summary>
    public enum SELECT_ITEM
    {
        OK = 0,
        CANCEL
    }

    /// <summary>
    /// INIT redraws the page button highlight and moves to MAIN. MAIN runs the current page every
    /// frame. QUIT waits until no server save is running and then ends the application.
    /// </summary>
    public enum STATE
    {
        INIT = 0,
        MAIN,
        QUIT
    }

    public delegate void OnDialogClosed(SELECT_ITEM i);

    /// <summary>
    /// Non-null while a cheat-page confirm is open. OnUpdate_Cheat opens a confirm only when this
    /// is null, and each close callback sets it back to null, so at most one confirm exists at a
    /// time.
    /// </summary>
    private ConfirmDialog mCheatConfirmDialog;

    /// <summary>
    /// Static so the chosen season event outlives this dialog. It is set by the season event page's
    /// Set button and is null while no event is chosen.
    /// </summary>
    public static SeasonEventInfo DEBUG_EVENT_INFO;
    /// <summary>
    /// Rebuilt by the season event page's clear button for a BINGO event and set to null whenever
    /// the override changes or that button is pressed.
    /// </summary>
    public static EventSaveData DEBUG_EVENT_SAVE_DATA;
    /// <summary>
    /// Rebuilt for RALLY and other event types by the same clear button, and set to null under the
    /// same conditions as DEBUG_EVENT_SAVE_DATA.
    /// </summary>
    public static Event2SaveData DEBUG_EVENT2_SAVE_DATA;

    /// <summary>
    /// The four season event labels are assigned only in OnEnter_SeasonEvent and are rewritten by
    /// OnUpdate_SeasonEvent on each frame.
    /// </summary>
    private UILabel Debug_SeasonEvent_ID;
    private UILabel Debug_SeasonEvent_Time;
    private UILabel Debug_SeasonEvent_Detail;
    private UILabel Debug_SeasonEvent_Now;

    /// <summary>
    /// Starts in INIT. SetPage puts it back to INIT on every page change, so the button highlight
    /// follows the page.
    /// </summary>
    protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);
    private SELECT_ITEM mSelectItem;
    /// <summary>
    /// Index into PAGE. It is 0 (CHEAT) until SetPage assigns the requested page.
    /// </summary>
    private int mCurrentPage;
    /// <summary>
    /// Parent of every control on the current page, so destroying it in SetPage removes the whole
    /// page at once.
    /// </summary>
    private GameObject mCurrentPageObject;
    private OnDialogClosed mCallback;

    public DebugDialog()
    {

    }

    /// <summary>
    /// Set while a gift request is in flight and blocks all four gift buttons. It is cleared by the
    /// server reply handler, by an immediate send failure, and on entering or leaving the gift
    /// page.
    /// </summary>
    private static bool on_gift_processing = false;

    // 実績解除
    private void OnEnter_Achievements(DebugDialog self)
    {
        // Rows are placed from y = -180 downward in 70-unit steps. The two buttons sit at -180 and
        // -250, one blank row follows, and the app rows start at -390; two app entries would sit
        // at -390 and -460.
        GameObject co_page = mCurrentPageObject;
        float offset_y = -180f;
        float diff_y = 70f;

        // Controls created with only a label and one value are the ones the matching Update
        // handler polls with CheckPushed. The GameObject name is the key that the handler uses to
        // find the control again.
        DebugDialogParam dialog_param = Util.CreateGameObject("PlayCount_99", mCurrentPageObject).AddComponent<DebugDialogParam>();

        dialog_param.Init(
                Localization.Get("Debug_PlayCount_99"),
                0f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;

        dialog_param = Util.CreateGameObject("CheatTempOFF", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(
                Localization.Get("Debug_CheatTempOFF"),
                0f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;

        offset_y -= diff_y; // 1行空ける
        // App rows are named Package_ plus the dictionary key. This ties each row to the lookup in
        // OnUpdate_Achievements, which rebuilds the same names from the same keys.
        if (PlaySessionManager.CHECK_OTHER_APPS.Count > 0)
        {
            foreach (KeyValuePair<int, string> app_pkg in PlaySessionManager.CHECK_OTHER_APPS)
            {
                int api_kind = app_pkg.Key;
                dialog_param = Util.CreateGameObject("Package_" + api_kind, mCurrentPageObject).AddComponent<DebugDialogParam>();
                // The installed check runs only once, on page entry. Its result sets the row's
                // starting value to 1 or 0 and is not refreshed while the page stays open.
                bool is_installed = JALTAROUnity.checkInstalledPackage(app_pkg.Value);
            
                dialog_param.Init(
                        Localization.Get("Debug_Package_" + api_kind),
                        (is_installed) ? 1f : 0f);
                dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
                offset_y -= diff_y;
            }
        }
    }

    /// <summary>
    /// Returns the base dialog state to MAIN when the page is left.
    /// </summary>
    private void OnLeave_Achievements(DebugDialog self)
    {
        mBaseState.Change(BASE_STATE.MAIN);
    }

    private void OnUpdate_Achievements(DebugDialog self)
    {
        GameObject co_page = mCurrentPageObject;
        DebugDialogParam dialog_param;

        BIJSNS base_sns = SocialManager.Instance[SNS.GooglePlus];

        #region 実績ステータスアップ
        string req_url;
        int order = 1;
        dialog_param = GameObject.Find("PlayCount_99").GetComponent<DebugDialogParam>();
        if (dialog_param.CheckPushed())
        {
            // Each press adds 99 losses, which raises the logged total TotalWin + TotalLose by 99.
            // For example, 3 wins and 10 losses log a count of 112 after one press.
            kr.mPlayer.TotalLose += 99;
            long total_play = kr.mPlayer.TotalWin + kr.mPlayer.TotalLose;
            JALTAROLog.I("Play Count=" + total_play);
        }
        #endregion
        // CheatOff
        dialog_param = GameObject.Find("CheatTempOFF").GetComponent<DebugDialogParam>();
        if (dialog_param.CheckPushed())
        {
            // デバッグボタン表示切替
            GameObject go_parent = GameObject.Find("DebugButton");
            // DebugButton is looked up by name across the whole scene. If no such object exists
            // the press does nothing; otherwise each press flips its active state.
            if (go_parent != null)
            {
                bool is_active = NGUITools.GetActive(go_parent);
                NGUITools.SetActive(go_parent, !is_active);
            }
        }

        // 別アプリケーション
        if (PlaySessionManager.CHECK_OTHER_APPS.Count > 0)
        {
            // Each row is found by the name built from its key. The dictionary must therefore hold
            // the same keys it had when OnEnter_Achievements built the rows.
            foreach (KeyValuePair<int, string> app_pkg in PlaySessionManager.CHECK_OTHER_APPS)
            {
                int api_kind = app_pkg.Key;
                dialog_param = GameObject.Find("Package_" + api_kind).GetComponent<DebugDialogParam>();
                string run_package;
                // The package is looked up again by key and is launched only if that value is
                // non-empty. A press on a row whose value is null or empty does nothing.
                if (dialog_param.CheckPushed()
                    && PlaySessionManager.CHECK_OTHER_APPS.TryGetValue(api_kind, out run_package)
                    && ! string.IsNullOrEmpty(run_package))
                {
                    JALTAROUnity.runInstalledPackage(run_package, null);
                }
            }
        }
        
    }

    // チートページ
    private void OnEnter_Cheat(DebugDialog self)
    {
        // Rows start at y = -150 and step down by 70. After five sliders and two unlock buttons, a
        // quarter-row gap of 17.5 is inserted, so ClearData sits at -657.5 and ClearCompleteData
        // at -727.5.
        GameObject co_page = mCurrentPageObject;
        float offset_y = -150f;
        float diff_y = 70f;

        // ステージクリア ここから下はクリアする
        DebugDialogParam dialog_param = Util.CreateGameObject("ClearLevel", mCurrentPageObject).AddComponent<DebugDialogParam>();

        // Seeded with the player's current ClearLevel. OnUpdate_Cheat compares the control's value
        // with ClearLevel every frame, so moving this slider is what starts a clear cheat.
        dialog_param.Init(
                Localization.Get("Debug_ClearLevel"),
                (float)kr.mPlayer.ClearLevel,
                1f,1f, (Constants.MAX_LEVEL - 1),10f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;

        // ライフ
        dialog_param = Util.CreateGameObject("DebugLife", mCurrentPageObject).AddComponent<DebugDialogParam>();

        // Each of the four value sliders is seeded from the current player value, so opening the
        // page changes nothing until a slider moves. OnUpdate_Cheat then writes all four back
        // every frame.
        dialog_param.Init(
                Localization.Get("Debug_Life"),
                (float)kr.mPlayer.NormalLifeCount,
                1f, 0f, 5f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;

        
        // ギフト分
        dialog_param = Util.CreateGameObject("DebugGiftSD", mCurrentPageObject).AddComponent<DebugDialogParam>();

        dialog_param.Init(
                Localization.Get("Debug_SD_Gift"),
                (float)kr.mPlayer.DollarAtGift,
                1f, 0f, 2000f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;

        // 購入分
        dialog_param = Util.CreateGameObject("DebugPurchaseSD", mCurrentPageObject).AddComponent<DebugDialogParam>();

        dialog_param.Init(
                Localization.Get("Debug_SD_Purchase"),
                (float)kr.mPlayer.DollarAtPurchase,
                1f, 0f, 2000f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;

        // 道路チケット
        dialog_param = Util.CreateGameObject("DebugRBT", mCurrentPageObject).AddComponent<DebugDialogParam>();

        dialog_param.Init(
                Localization.Get("Debug_RBT"),
                (float)kr.mPlayer.RoadBlockTicket,
                1f, 0f, 2000f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;

        // Companion and accessory buttons unlock every entry of the matching game list on one
        // press.
        dialog_param = Util.CreateGameObject("DebugCompanion", mCurrentPageObject).AddComponent<DebugDialogParam>();

        dialog_param.Init(
                Localization.Get("Debug_CompanionOpen"),
                0f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;

        dialog_param = Util.CreateGameObject("DebugAccessory", mCurrentPageObject).AddComponent<DebugDialogParam>();

        dialog_param.Init(
                Localization.Get("Debug_AccessoryOpen"),
                0f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;

        // 区分け
        offset_y -= diff_y / 4;

        // データ削除 (ハイスコア残す)
        dialog_param = Util.CreateGameObject("ClearData", mCurrentPageObject).AddComponent<DebugDialogParam>();

        // Both wipe buttons only open a YES/NO confirm in OnUpdate_Cheat. The wipe itself runs in
        // the confirm's close callback.
        dialog_param.Init(
                Localization.Get("Debug_ClearData"),
                0f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;

        // データ削除 ハイスコアまで削除
        dialog_param = Util.CreateGameObject("ClearCompleteData", mCurrentPageObject).AddComponent<DebugDialogParam>();

        dialog_param.Init(
                Localization.Get("Debug_ClearCompleteData"),
                0f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
    }

    private void OnLeave_Cheat(DebugDialog self)
    {
        // An open confirm is closed before SetPage destroys the page object it was created under.
        if (mCheatConfirmDialog != null)
        {
            mCheatConfirmDialog.Close();
        }
        // Brings the base state back to MAIN, undoing the WAIT that opening a confirm sets.
        mBaseState.Change(BASE_STATE.MAIN);
    }

    private void OnUpdate_Cheat(DebugDialog self)
    {
        GameObject co_page = mCurrentPageObject;

        // ステージクリア
        DebugDialogParam dialog_param = GameObject.Find("ClearLevel").GetComponent<DebugDialogParam>();
        // Runs only when the slider disagrees with ClearLevel. Moving the slider up clears from
        // the current level to the chosen one. Moving it down does not lower progress: it clears
        // 10 more levels, capped at MAX_LEVEL - 1, and resets the slider from ClearLevel as read
        // after the cheat. With ClearLevel 40 and the slider set to 30, levels are cleared up to
        // 50 when MAX_LEVEL is above 51.
        if (((int)dialog_param.mParamValue) != kr.mPlayer.ClearLevel)
        {
            int cheat_level = kr.mPlayer.ClearLevel;
            int need_level = (int)dialog_param.mParamValue;
            int goal_level;
            
            if (need_level < cheat_level)
            {
                need_level = cheat_level + 10;
                need_level = Mathf.Min(need_level, Constants.MAX_LEVEL - 1);
                goal_level = GameMain.DebugCheatStageClear(co_page, cheat_level, need_level);
                // PlayableMaxLevel becomes one past the level the cheat reports reaching, so a
                // goal of 50 makes level 51 playable.
                kr.mPlayer.PlayableMaxLevel = goal_level + 1;
                dialog_param.SetRange((float)kr.mPlayer.ClearLevel, 1f, 1f, (Constants.MAX_LEVEL - 1));
            }
            else
            {
                goal_level = GameMain.DebugCheatStageClear(co_page, cheat_level, need_level);
                kr.mPlayer.PlayableMaxLevel = goal_level + 1;
            }
        }
        // ライフ付与
        dialog_param = GameObject.Find("DebugLife").GetComponent<DebugDialogParam>();
        // These four assignments run on every frame, so while the page is open any change to these
        // values made elsewhere is overwritten by the sliders. The int cast truncates, so 3.9
        // becomes 3.
        kr.mPlayer.NormalLifeCount = (int)dialog_param.mParamValue;
        
        // ギフト分付与
        dialog_param = GameObject.Find("DebugGiftSD").GetComponent<DebugDialogParam>();
        kr.mPlayer.DollarAtGift = (int)dialog_param.mParamValue;
        
        // 購入分付与
        dialog_param = GameObject.Find("DebugPurchaseSD").GetComponent<DebugDialogParam>();
        kr.mPlayer.DollarAtPurchase = (int)dialog_param.mParamValue;
        
        // 道路チケット付与
        dialog_param = GameObject.Find("DebugRBT").GetComponent<DebugDialogParam>();
        kr.mPlayer.RoadBlockTicket = (int)dialog_param.mParamValue;
        
        dialog_param = GameObject.Find("DebugCompanion").GetComponent<DebugDialogParam>();
        if (dialog_param.CheckPushed())
        {
            // Unlocks by index from 0 to Count - 1 of the game's companion list. An empty list
            // unlocks nothing.
            for (int i = 0; i < kr.mCompanionData.Count; i++)
            {
                kr.mPlayer.UnlockCompanion(i);
            }
        }
        dialog_param = GameObject.Find("DebugAccessory").GetComponent<DebugDialogParam>();
        if (dialog_param.CheckPushed())
        {
            // Same pattern as the companion loop, over the accessory list.
            for (int i = 0; i < kr.mAccessoryData.Count; i++)
            {
                kr.mPlayer.UnlockAccessory(i);
            }
        }
        
        // データ削除 (メダル、ライフ、最高記録)
        dialog_param = GameObject.Find("ClearData").GetComponent<DebugDialogParam>();
        // The null check ignores a press while a confirm is already open. The confirm is drawn at
        // base depth 70, and the base state stays WAIT until its close callback sets MAIN again.
        if (dialog_param.CheckPushed() && mCheatConfirmDialog == null)
        {
            mCheatConfirmDialog = Util.CreateGameObject("ConfirmDialog", co_page).AddComponent<ConfirmDialog>();
            mCheatConfirmDialog.Init(
                Localization.Get("Debug_ClearData_Title"), Localization.Get("Debug_ClearData_Desc"),
                ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
            mCheatConfirmDialog.SetClosedCallback(OnCheatClearDataConfirmDialogClosed);
            mCheatConfirmDialog.SetBaseDepth(70);

            mBaseState.Change(BASE_STATE.WAIT);
        }
        
        // データ削除 (実績とか、課金以外全部！)
        dialog_param = GameObject.Find("ClearCompleteData").GetComponent<DebugDialogParam>();
        // Same flow as ClearData, but it routes to the complete-wipe callback.
        if (dialog_param.CheckPushed() && mCheatConfirmDialog == null)
        {
            mCheatConfirmDialog = Util.CreateGameObject("ConfirmDialog", co_page).AddComponent<ConfirmDialog>();
            mCheatConfirmDialog.Init(
                Localization.Get("Debug_ClearCompleteData_Title"), Localization.Get("Debug_ClearCompleteData_Desc"),
                ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
            mCheatConfirmDialog.SetClosedCallback(OnCheatClearCompleteDataConfirmDialogClosed);
            mCheatConfirmDialog.SetBaseDepth(70);

            mBaseState.Change(BASE_STATE.WAIT);
        }
    }

    public void OnCheatClearLevelErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
    {
        mCheatConfirmDialog = null;
        mBaseState.Change(BASE_STATE.MAIN);
    }
    
    /// <summary>
    /// On YES, player data is reset with false and the dialog moves to QUIT, which ends the
    /// application once no server save is pending. Unlike the complete wipe, no Save call follows
    /// here. Any other choice only releases the confirm.
    /// </summary>
    public void OnCheatClearDataConfirmDialogClosed(ConfirmDialog.SELECT_ITEM item)
    {
        if (item == ConfirmDialog.SELECT_ITEM.YES)
        {
            kr.ResetPlayerData(false);
            mState.Change(STATE.QUIT);
        }
        mCheatConfirmDialog = null;
        mBaseState.Change(BASE_STATE.MAIN);
    }
    
    /// <summary>
    /// The complete wipe resets with true and calls Save(true, true) before QUIT. OnStateQuit then
    /// waits while GameMain.IsServerSaving is true before it ends the application.
    /// </summary>
    public void OnCheatClearCompleteDataConfirmDialogClosed(ConfirmDialog.SELECT_ITEM item)
    {
        if (item == ConfirmDialog.SELECT_ITEM.YES)
        {
            kr.ResetPlayerData(true);
            kr.Save(true, true);
            mState.Change(STATE.QUIT);
        }
        mCheatConfirmDialog = null;
        mBaseState.Change(BASE_STATE.MAIN);
    }
    
    private void OnEnter_Gift(DebugDialog self)
    {
        // The Friend slider runs from 0 to the friend count. Value 0 targets the player, and value
        // n targets the n-th friend after sorting, as resolved in OnUpdate_Gift. The four send
        // buttons follow one row apart.
        GameObject co_page = mCurrentPageObject;
        float offset_y = -180f;
        float diff_y = 70f;

        DebugDialogParam dialog_param;

        #region ギフトを送る
        dialog_param = Util.CreateGameObject("Friend", co_page).AddComponent<DebugDialogParam>();
        dialog_param.Init(
            kr.mOptions.FbName,
                0f,
                1f,
                0f,
                kr.mPlayer.Friends.Count);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;

        dialog_param = Util.CreateGameObject("MC_10", co_page).AddComponent<DebugDialogParam>();

        dialog_param.Init(
                Localization.Get("Debug_MC_10"),
                0f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
        
        // ギフトを送る
        dialog_param = Util.CreateGameObject("MC_100", co_page).AddComponent<DebugDialogParam>();

        dialog_param.Init(
                Localization.Get("Debug_MC_100"),
                0f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;

        // ギフトを送る
        dialog_param = Util.CreateGameObject("MC_1000", co_page).AddComponent<DebugDialogParam>();

        dialog_param.Init(
                Localization.Get("Debug_MC_1000"),
                0f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;

        dialog_param = Util.CreateGameObject("HEART_100", co_page).AddComponent<DebugDialogParam>();

        dialog_param.Init(
                Localization.Get("Debug_HEART_100"),
                0f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
        #endregion

        // The reply handler is subscribed for the life of the page, and OnLeave_Gift removes it.
        // Resetting the flag here clears any request left pending from an earlier visit.
        Server.GiveGiftEvent += Sever_OnGiveGift;
        on_gift_processing = false;
    }

    private void OnLeave_Gift(DebugDialog self)
    {
        // Unsubscribing here keeps the handler from being added twice when the page is entered
        // again. OnCloseFinished also routes here when the dialog closes on this page.
        Server.GiveGiftEvent -= Sever_OnGiveGift;
        on_gift_processing = false;
    }

    private void OnUpdate_Gift(DebugDialog self)
    {
        GameObject co_page = mCurrentPageObject;

        DebugDialogParam dialog_param;
        dialog_param = GameObject.Find("Friend").GetComponent<DebugDialogParam>();

        // The friend map's values are copied and sorted by MyFriend's own ordering every frame,
        // and the slider value is a one-based index into that list. With 3 friends, value 2 picks
        // the second after sorting. Value 0, or any value outside 1 to the count, falls back to
        // the player's own name and UUID.
        int index = (int)dialog_param.mParamValue;

        string to_name, to_uuid;
        if (index > 0 && index <= kr.mPlayer.Friends.Count)
        {
            List<MyFriend> friend_list = new List<MyFriend>(kr.mPlayer.Friends.Values);
            friend_list.Sort();

            var _friend = friend_list[index - 1];
            to_name = _friend.Name;
            to_uuid = _friend.UUID;            
        }
        else
        {
            to_name = kr.mOptions.FbName;
            to_uuid = kr.mPlayer.UUID;
        }

        // The slider's description shows who the buttons will send to.
        dialog_param.SetDesc(to_name);

        dialog_param = GameObject.Find("MC_10").GetComponent<DebugDialogParam>();
        // Each button is checked only while no request is pending, and Server_GiveGift sets the
        // flag before returning. So at most one of the four sends per frame, and CheckPushed is
        // not called on the later buttons, unless a send fails at once and clears the flag.
        if (on_gift_processing == false && dialog_param.CheckPushed())
        {
            GiftItem gift_item = CreateGift(to_uuid);
            gift_item.GiftKind = GiftKind.MC;
            gift_item.Quantity = 10;
            Server_GiveGift(gift_item);           
        }

        dialog_param = GameObject.Find("MC_100").GetComponent<DebugDialogParam>();
        if (on_gift_processing == false && dialog_param.CheckPushed())
        {
            GiftItem gift_item = CreateGift(to_uuid);
            gift_item.GiftKind = GiftKind.MC;
            gift_item.Quantity = 100;
            Server_GiveGift(gift_item);
        }

        dialog_param = GameObject.Find("MC_1000").GetComponent<DebugDialogParam>();
        if (on_gift_processing == false && dialog_param.CheckPushed())
        {
            GiftItem gift_item = CreateGift(to_uuid);
            gift_item.GiftKind = GiftKind.MC;
            gift_item.Quantity = 1000;
            Server_GiveGift(gift_item);
        }
        dialog_param = GameObject.Find("HEART_100").GetComponent<DebugDialogParam>();
        if (on_gift_processing == false && dialog_param.CheckPushed())
        {
            // Unlike the MC buttons, this gift is an ITEM gift whose ItemKind is the HEART value
            // cast to int.
            GiftItem gift_item = CreateGift(to_uuid);
            gift_item.GiftKind = GiftKind.ITEM;
            gift_item.ItemKind = (int)ItemKind.HEART;
            gift_item.Quantity = 100;
            Server_GiveGift(gift_item);
        }
    }

    /// <summary>
    /// Fills only the sender from the player's UUID and name and the recipient UUID. Each caller
    /// sets the kind, item kind and quantity afterwards.
    /// </summary>
    private GiftItem CreateGift(string to_uuid)
    {
        GiftItem gift_item = new GiftItem()
        {
                FromID = kr.mPlayer.UUID,
                FromName = kr.mOptions.FbName,
                ToID = to_uuid,
        };
        return gift_item;
    }

    /// <summary>
    /// Sets the shared flag before sending. If GiveGift returns false, it logs a warning and clears
    /// the flag at once, so the buttons work again without waiting for a reply event.
    /// </summary>
    private static void Server_GiveGift(IGiftItem gift)
    {
        on_gift_processing = true;
        if (Server.GiveGift(gift) == false)
        {
            JALTAROLog.W("GiveGift failed.");
            on_gift_processing = false;
        }
    }

    /// <summary>
    /// Clears the in-flight flag whatever the result code is. The result is only logged through
    /// GameMain.Server_Result.
    /// </summary>
    private void Sever_OnGiveGift(int result)
    {
        JALTAROLog.I("Sever_OnGiveGift = " + GameMain.Server_Result(result));

        on_gift_processing = false;
    }

    private void OnEnter_Puzzle(DebugDialog self)
    {
        // Six sliders from 0 to 100 edit entries 0 to 5 of Def.CANDY_GENERATE_RATIO, each seeded
        // from the current value, so that array must hold at least six entries. The last row is
        // seeded from kr.mColorModifyMode and read back through mToggle.
        GameObject co_page = mCurrentPageObject;
        float offset_y = -180f;
        float diff_y = 70f;

        // 生成比率： 通常
        DebugDialogParam dialog_param;
        dialog_param = Util.CreateGameObject("Puzzle_00", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(
                Localization.Get("Debug_Puzzle_Candy_00"),
                (float)Def.CANDY_GENERATE_RATIO[0], 1f, 0f, 100f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
        
        dialog_param = Util.CreateGameObject("Puzzle_01", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(
                Localization.Get("Debug_Puzzle_Candy_01"),
                (float)Def.CANDY_GENERATE_RATIO[1], 1f, 0f, 100f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
        
        dialog_param = Util.CreateGameObject("Puzzle_02", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(
                Localization.Get("Debug_Puzzle_Candy_02"),
                (float)Def.CANDY_GENERATE_RATIO[2], 1f, 0f, 100f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
        
        dialog_param = Util.CreateGameObject("Puzzle_03", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(
                Localization.Get("Debug_Puzzle_Candy_03"),
                (float)Def.CANDY_GENERATE_RATIO[3], 1f, 0f, 100f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
        
        dialog_param = Util.CreateGameObject("Puzzle_04", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(
                Localization.Get("Debug_Puzzle_Candy_04"),
                (float)Def.CANDY_GENERATE_RATIO[4], 1f, 0f, 100f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
        
        dialog_param = Util.CreateGameObject("Puzzle_05", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(
                Localization.Get("Debug_Puzzle_Candy_05"),
                (float)Def.CANDY_GENERATE_RATIO[5], 1f, 0f, 100f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;

        // 色変えモード
        dialog_param = Util.CreateGameObject("Puzzle_ColorModify", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(
                Localization.Get("Debug_Puzzle_ColorModify"),
                kr.mColorModifyMode);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
    }

    private void OnLeave_Puzzle(DebugDialog self)
    {
        mBaseState.Change(BASE_STATE.MAIN);
    }

    private void OnUpdate_Puzzle(DebugDialog self)
    {
        GameObject co_page = mCurrentPageObject;

        // 生成比率変更
        DebugDialogParam dialog_param = GameObject.Find("Puzzle_00").GetComponent<DebugDialogParam>();
        // Ratios are written back every frame as truncated ints. Nothing here adjusts them to
        // reach any total, so each is stored exactly as set.
        Def.CANDY_GENERATE_RATIO[0] = (int)dialog_param.mParamValue;
        
        dialog_param = GameObject.Find("Puzzle_01").GetComponent<DebugDialogParam>();
        Def.CANDY_GENERATE_RATIO[1] = (int)dialog_param.mParamValue;
        
        dialog_param = GameObject.Find("Puzzle_02").GetComponent<DebugDialogParam>();
        Def.CANDY_GENERATE_RATIO[2] = (int)dialog_param.mParamValue;
        
        dialog_param = GameObject.Find("Puzzle_03").GetComponent<DebugDialogParam>();
        Def.CANDY_GENERATE_RATIO[3] = (int)dialog_param.mParamValue;
        
        dialog_param = GameObject.Find("Puzzle_04").GetComponent<DebugDialogParam>();
        Def.CANDY_GENERATE_RATIO[4] = (int)dialog_param.mParamValue;
        
        dialog_param = GameObject.Find("Puzzle_05").GetComponent<DebugDialogParam>();
        Def.CANDY_GENERATE_RATIO[5] = (int)dialog_param.mParamValue;
        
        dialog_param = GameObject.Find("Puzzle_ColorModify").GetComponent<DebugDialogParam>();
        // The color-modify flag follows the control's toggle state on every frame the page is
        // open.
        kr.mColorModifyMode = dialog_param.mToggle;
    }

    private void OnEnter_PuzzleB(DebugDialog self)
    {
        // Rows step by 60 here, not 70. The three score rows pass the score as the value and as
        // both of the last two arguments, so they show the current stage's thresholds, or 0 when
        // there is no current stage. OnUpdate_PuzzleB never reads them back.
        GameObject co_page = mCurrentPageObject;
        float offset_y = -180f;
        float diff_y = 60f;
        
        int bronze_score = 0;
        int silver_score = 0;
        int gold_score = 0;

        if (kr.mCurrentStage != null)
        {
            bronze_score = kr.mCurrentStage.BronzeScore;
            silver_score = kr.mCurrentStage.SilverScore;
            gold_score = kr.mCurrentStage.GoldScore;
        }

        DebugDialogParam dialog_param = Util.CreateGameObject("BronzeScore", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(Localization.Get("Debug_BronzeScore"), bronze_score, 0f, bronze_score, bronze_score);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
        
        dialog_param = Util.CreateGameObject("SliverScore", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(Localization.Get("Debug_SliverScore"), silver_score, 0f, silver_score, silver_score);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
        
        dialog_param = Util.CreateGameObject("GoldScore", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(Localization.Get("Debug_GoldScore"), gold_score, 0f, gold_score, gold_score);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
        
        // Half-row gaps of 30 put Rainbow at -390 and the star buttons at -480, -540 and -600,
        // followed by ForceClear at -660.
        offset_y -= diff_y / 2f;

        // レインボー
        dialog_param = Util.CreateGameObject("Rainbow", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(
                Localization.Get("Debug_Rainbow"),
                0f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;

        offset_y -= diff_y / 2f;

        // 強制星1
        dialog_param = Util.CreateGameObject("DebugStar1", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(
                Localization.Get("Debug_Star1"),
                0f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;

        // 強制星2
        dialog_param = Util.CreateGameObject("DebugStar2", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(
                Localization.Get("Debug_Star2"),
                0f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
        
        // 強制星3
        dialog_param = Util.CreateGameObject("DebugStar3", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(
                Localization.Get("Debug_Star3"),
                0f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;

        // 強制クリア
        dialog_param = Util.CreateGameObject("DebugForceClear", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(
                Localization.Get("Debug_ForceClear"),
                0f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
    }

    private void OnLeave_PuzzleB(DebugDialog self)
    {
        mBaseState.Change(BASE_STATE.MAIN);
    }

    private void OnUpdate_PuzzleB(DebugDialog self)
    {
        GameObject co_page = mCurrentPageObject;
        DebugDialogParam dialog_param = GameObject.Find("Rainbow").GetComponent<DebugDialogParam>();
        GameObject go_puzzle = null;
        // Acts only when an object named PuzzleManager with that component exists in the scene.
        // Every tile returned by GetRushTiles(2, false, ...) is changed to a special rainbow form,
        // and the out count is discarded.
        if (dialog_param.CheckPushed())
        {
            if ((go_puzzle = GameObject.Find("PuzzleManager")) != null)
            {
                PuzzleManager mgr = go_puzzle.GetComponent<PuzzleManager>();
                if (mgr != null)
                {
                    PuzzleTile[] pt_rush = mgr.GetRushTiles(2, false, out int _);
                    if (pt_rush != null && pt_rush.Length > 0)
                    {
                        for (int i = 0; i < pt_rush.Length; i++)
                        {
                            pt_rush[i].changeForm(Def.TILE_KIND.SPECIAL,Def.TILE_FORM.RAINBOW,0f,0f,1000);
                        }
                    }
                }
            }
        }
        // スコアー変更
        kr.mDebugForceScore = -1;
        // mDebugForceScore is reset to -1 each frame just above, so a forced score holds only for
        // a frame in which a star button reports a press. If several are pressed in one frame, the
        // later check wins: star 3 over star 2 over star 1.
        dialog_param = GameObject.Find("DebugStar1").GetComponent<DebugDialogParam>();
        if (dialog_param.CheckPushed() && kr.mCurrentStage != null)
        {
            kr.mDebugForceScore = kr.mCurrentStage.BronzeScore;
        }
        
        dialog_param = GameObject.Find("DebugStar2").GetComponent<DebugDialogParam>();
        if (dialog_param.CheckPushed() && kr.mCurrentStage != null)
        {
            kr.mDebugForceScore = kr.mCurrentStage.SilverScore;
        }
        
        dialog_param = GameObject.Find("DebugStar3").GetComponent<DebugDialogParam>();
        if (dialog_param.CheckPushed() && kr.mCurrentStage != null)
        {
            kr.mDebugForceScore = kr.mCurrentStage.GoldScore;
        }
        
        // クリア強制
        dialog_param = GameObject.Find("DebugForceClear").GetComponent<DebugDialogParam>();
        // The force-clear flag follows the button every frame, so it is true only on a frame where
        // CheckPushed reports a press.
        if (dialog_param.CheckPushed())
        {
            kr.mDebugForceClear = true;
        }
        else
        {
            kr.mDebugForceClear = false;
        }
    }
    
    private void OnEnter_SeasonEvent(DebugDialog self)
    {
        // Builds, top to bottom: an event selector from 0 to the number of season events (0 when
        // EventInfo or its list is absent), three info labels, the Set button, a clock label, two
        // count sliders and the clear button. The labels use depth mBaseDepth + 2 and shrink their
        // text to fit.
        GameObject co_page = mCurrentPageObject;
        float offset_y = -180f;
        float diff_y = 70f;

        // ラベルで必要なため、先にフォント取得
        UILabel label;
        UIFont font = SDGraphics.LoadFont();

        // イベントID
        DebugDialogParam dialog_param = Util.CreateGameObject("SeasonEvent", co_page).AddComponent<DebugDialogParam>();
        // ボタンの数
        int max_event_count = 0;
        if (GameMain.EventInfo != null && GameMain.EventInfo.SeasonEvents != null && GameMain.EventInfo.SeasonEvents.Count > 0)
        {
            max_event_count = GameMain.EventInfo.SeasonEvents.Count;
        }
        dialog_param.Init("---", 0f, 1f, 0f, max_event_count);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
        // イベントデータ
        label = Util.CreateLabel("SeasonEvent_ID", co_page, font);
        Util.SetLabelInfo(label, string.Empty, this.mBaseDepth + 2, new Vector3(0f, offset_y, 0f), 24, 0, 0, UIWidget.Pivot.Center);
        DialogBase.SetDialogLabelEffect(label);
        label.overflowMethod = UILabel.Overflow.ShrinkContent;
        label.SetDimensions(450, 30);
        this.Debug_SeasonEvent_ID = label;
        offset_y -= diff_y;
        // イベントデータ
        label = Util.CreateLabel("SeasonEvent_Time", co_page, font);
        Util.SetLabelInfo(label, string.Empty, this.mBaseDepth + 2, new Vector3(0f, offset_y, 0f), 24, 0, 0, UIWidget.Pivot.Center);
        DialogBase.SetDialogLabelEffect(label);
        label.overflowMethod = UILabel.Overflow.ShrinkContent;
        label.SetDimensions(450, 30);
        this.Debug_SeasonEvent_Time = label;
        offset_y -= diff_y;
        // イベントデータ
        label = Util.CreateLabel("SeasonEvent_Detail", co_page, font);
        Util.SetLabelInfo(label, string.Empty, this.mBaseDepth + 2, new Vector3(0f, offset_y, 0f), 24, 0, 0, UIWidget.Pivot.Center);
        DialogBase.SetDialogLabelEffect(label);
        label.overflowMethod = UILabel.Overflow.ShrinkContent;
        // The detail label is 80 high against 30 for the ID and time labels, so longer
        // descriptions get more room before shrinking.
        label.SetDimensions(450, 80);
        this.Debug_SeasonEvent_Detail = label;
        offset_y -= diff_y;

        dialog_param = Util.CreateGameObject("SeasonEventSet", this.mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(Localization.Get("Debug_SeasonEventSet"), 0f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;

        // イベントデータ
        label = Util.CreateLabel("SeasonEvent_Now", co_page, font);
        Util.SetLabelInfo(label, string.Empty, this.mBaseDepth + 2, new Vector3(0f, offset_y, 0f), 24, 0, 0, UIWidget.Pivot.Center);
        DialogBase.SetDialogLabelEffect(label);
        label.overflowMethod = UILabel.Overflow.ShrinkContent;
        label.SetDimensions(450, 40);
        this.Debug_SeasonEvent_Now = label;
        offset_y -= diff_y;

        // クリアカウント
        int clear_count1 = 0;
        dialog_param = Util.CreateGameObject("SeasonEventClearCount1", mCurrentPageObject).AddComponent<DebugDialogParam>();
        // Both counts start with 0 as value and upper bound. OnUpdate_SeasonEvent widens them only
        // after an event is set.
        dialog_param.Init(Localization.Get("Debug_SeasonEventClearCount1"), clear_count1, 1f, 0f, clear_count1);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;

        // クリアカウント
        int clear_count2 = 0;
        dialog_param = Util.CreateGameObject("SeasonEventClearCount2", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(Localization.Get("Debug_SeasonEventClearCount2"), clear_count2, 1f, 0f, clear_count2);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;

        dialog_param = Util.CreateGameObject("SeasonEventClear", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(Localization.Get("Debug_SeasonEventClear"), 0f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
    }

    private void OnLeave_SeasonEvent(DebugDialog self)
    {
        mBaseState.Change(BASE_STATE.MAIN);
    }

    private void OnUpdate_SeasonEvent(DebugDialog self)
    {
        GameObject co_page = mCurrentPageObject;

        DebugDialogParam dialog_param;
        int clear_count1 = 0;
        int clear_count2 = 0;

        // データ選択
        dialog_param = GameObject.Find("SeasonEvent").GetComponent<DebugDialogParam>();
        // The event list is copied and sorted by SeasonEventInfo's own ordering each frame, and
        // the slider value is a one-based index into it. Value 0, or a value past the count,
        // selects nothing and blanks the description and labels.
        int index = (int)dialog_param.mParamValue;
        string event_name = string.Empty;
        int max_event_count = 0;
        if (GameMain.EventInfo != null && GameMain.EventInfo.SeasonEvents != null && GameMain.EventInfo.SeasonEvents.Count > 0)
        {
            max_event_count = GameMain.EventInfo.SeasonEvents.Count;
        }
        SeasonEventInfo event_info = null;
        if (index > 0 && index <= max_event_count)
        {
            List<SeasonEventInfo> event_list = new List<SeasonEventInfo>(GameMain.EventInfo.SeasonEvents);
            event_list.Sort();
            event_info = event_list[index - 1];
            event_name = string.Format("{1}", event_info.eventBaseInfo.Id, event_info.eventBaseInfo.Name);
        }
        dialog_param.SetDesc(event_name);
        // イベントデータ
        if (this.Debug_SeasonEvent_Time != null)
        {
            if (event_info != null)
            {
                this.Debug_SeasonEvent_ID.text = string.Empty + event_info.eventBaseInfo.Id;
            }
            else
            {
                this.Debug_SeasonEvent_ID.text = string.Empty;
            }
        }
        // イベントデータ
        if (this.Debug_SeasonEvent_Time != null)
        {
            if (event_info != null)
            {
                // Start and end times are shown on two lines in the same date format used by the
                // clock label below.
                this.Debug_SeasonEvent_Time.text = string.Format("{0}\n{1}",
                    event_info.eventBaseInfo.StartTime.ToString("yyyy/MM/dd hh:mm:ss"),
                    event_info.eventBaseInfo.EndTime.ToString("yyyy/MM/dd hh:mm:ss"));
            }
            else
            {
                this.Debug_SeasonEvent_Time.text = string.Empty;
            }
        }
        // イベントデータ
        if (this.Debug_SeasonEvent_Time != null)
        {
            if (event_info != null)
            {
                this.Debug_SeasonEvent_Detail.text = event_info.eventBaseInfo.Description;
            }
            else
            {
                this.Debug_SeasonEvent_Detail.text = string.Empty;
            }
        }

        // Pressing Set copies the current selection into DEBUG_EVENT_INFO. isSet is true only if
        // that changed the reference, so pressing again with the same selection does nothing more.
        // Pressing Set while nothing is selected clears the override.
        bool isSet = false;
        dialog_param = GameObject.Find("SeasonEventSet").GetComponent<DebugDialogParam>();
        if (dialog_param.CheckPushed())
        {
            var oldSet = DEBUG_EVENT_INFO;
            DEBUG_EVENT_INFO = event_info;
            isSet = !(oldSet == DEBUG_EVENT_INFO);
        }
        if (isSet)
        {
            // Clearing the override also drops both debug save data objects and collapses both
            // count sliders to 0.
            if(DEBUG_EVENT_INFO == null)
            {
                dialog_param.SetDesc(Localization.Get("Debug_SeasonEventSet"));
                DEBUG_EVENT_SAVE_DATA = null;
                DEBUG_EVENT2_SAVE_DATA = null;

                dialog_param = GameObject.Find("SeasonEventClearCount1").GetComponent<DebugDialogParam>();
                dialog_param.SetDesc(Localization.Get("Debug_SeasonEventClearCount1"));
                dialog_param.SetRange(0f, 0f, 0f, 0f);

                dialog_param = GameObject.Find("SeasonEventClearCount2").GetComponent<DebugDialogParam>();
                dialog_param.SetDesc(Localization.Get("Debug_SeasonEventClearCount2"));
                dialog_param.SetRange(0f, 0f, 0f, 0f);

            }
            else
            {
                // The Set button's description now shows the chosen event's Id and Name on two
                // lines.
                event_name = string.Format("{0}\n{1}", DEBUG_EVENT_INFO.eventBaseInfo.Id, DEBUG_EVENT_INFO.eventBaseInfo.Name);
                dialog_param.SetDesc(event_name);

                string text1 = Localization.Get("Debug_SeasonEventClearCount1");
                string text2 = Localization.Get("Debug_SeasonEventClearCount2");
                // BINGO uses the bingo sheet count for both sliders. RALLY and any other type use
                // the map count for the first slider and 9 for the second.
                switch (DEBUG_EVENT_INFO.eventBaseInfo.EventType)
                {
                    case SeasonEventType.BINGO:
                        clear_count1 = DEBUG_EVENT_INFO.bingoSheetInfo.Count;
                        clear_count2 = DEBUG_EVENT_INFO.bingoSheetInfo.Count;
                        text1 = Localization.Get("Debug_SeasonEvent_Bingo_Stage");
                        text2 = Localization.Get("Debug_SeasonEvent_Bingo_Stage");
                        break;
                    case SeasonEventType.RALLY:
                    default:
                        clear_count1 = DEBUG_EVENT_INFO.mapInfo.Count;
                        clear_count2 = 9;
                        text1 = Localization.Get("Debug_SeasonEvent_Rally_Course");
                        text2 = Localization.Get("Debug_SeasonEvent_Rally_Level");
                        break;
                }

                dialog_param = GameObject.Find("SeasonEventClearCount1").GetComponent<DebugDialogParam>();
                dialog_param.SetDesc(text1);
                // SetRange receives the count as both its first and last argument, so the first
                // slider starts at its top value. The second starts at its preset count with 100
                // as its last argument. A rally with 4 maps starts the sliders at 4 and 9.
                dialog_param.SetRange((float)clear_count1, 1f, 1f, (float)clear_count1);

                dialog_param = GameObject.Find("SeasonEventClearCount2").GetComponent<DebugDialogParam>();
                dialog_param.SetDesc(text2);
                dialog_param.SetRange((float)clear_count2, 1f, 1f, 100f);
            }
        }

        // 時間
        if(this.Debug_SeasonEvent_Now != null && GameMain.EventInfo != null)
        {
            // Shows the event time held by GameMain.EventInfo above the device's local time. It is
            // refreshed every frame while the page is open.
            Debug_SeasonEvent_Now.text = string.Format("{0}\n{1}",
                GameMain.EventInfo.EventTime.ToString("yyyy/MM/dd hh:mm:ss"),
                System.DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss"));
        }

        // The counts are read back from the sliders every frame and are used only by the clear
        // button below.
        dialog_param = GameObject.Find("SeasonEventClearCount1").GetComponent<DebugDialogParam>();
        clear_count1 = (int)dialog_param.mParamValue;
        
        dialog_param = GameObject.Find("SeasonEventClearCount2").GetComponent<DebugDialogParam>();
        clear_count2 = (int)dialog_param.mParamValue;


        dialog_param = GameObject.Find("SeasonEventClear").GetComponent<DebugDialogParam>();
        // Each press first sets both debug save data objects to null, then rebuilds one for the
        // set event. BINGO fills an EventSaveData from the event info alone. RALLY and others fill
        // an Event2SaveData with the slider counts made zero-based, so course 4 and level 9 pass 3
        // and 8. With no event set, both stay null.
        if (dialog_param.CheckPushed())
        {
            // クリアデータ削除
            DEBUG_EVENT_SAVE_DATA = null ;
            DEBUG_EVENT2_SAVE_DATA = null;

            if (DEBUG_EVENT_INFO != null)
            {
                switch (DEBUG_EVENT_INFO.eventBaseInfo.EventType)
                {
                    case SeasonEventType.BINGO:
                        DEBUG_EVENT_SAVE_DATA = new EventSaveData();
                        DEBUG_EVENT_SAVE_DATA.debugSetAllClear(DEBUG_EVENT_INFO);
                        break;
                    case SeasonEventType.RALLY:
                    default:
                        DEBUG_EVENT2_SAVE_DATA = new Event2SaveData();
                        DEBUG_EVENT2_SAVE_DATA.debugSetAllClear(DEBUG_EVENT_INFO, clear_count1 - 1, clear_count2 -1);
                        break;
                }
            }
        }
    }
    
    private void OnEnter_Server(DebugDialog self)
    {
        // Seven sliders edit the GameMain poll-interval statics, each seeded from its current
        // value with step 1 and the shared bounds. Two buttons follow for clearing stage data and
        // SNS data.
        GameObject co_page = mCurrentPageObject;
        float offset_y = -180f;
        float diff_y = 70f;
        // min_value and max_value are the shared bounds for all seven interval sliders.
        float min_value = 0;
        float max_value = 60 * 24 * 7; // 10080

        // 通信間隔
        DebugDialogParam dialog_param = Util.CreateGameObject("GET_GAME_INFO_FREQ", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(
                Localization.Get("Debug_GET_GAME_INFO_FREQ"),
                (float)GameMain.GET_GAME_INFO_FREQ,
                1f,
                min_value,
                max_value);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
        
        // 通信間隔
        dialog_param = Util.CreateGameObject("GET_SUPPORT_FREQ", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(
                Localization.Get("Debug_GET_SUPPORT_FREQ"),
                (float)GameMain.GET_SUPPORT_FREQ,
                1f,
                min_value,
                max_value);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
        
        // 通信間隔
        dialog_param = Util.CreateGameObject("GET_GIFT_FREQ", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(
                Localization.Get("Debug_GET_GIFT_FREQ"),
                (float)GameMain.GET_GIFT_FREQ,
                1f,
                min_value,
                max_value);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
        
        // 通信間隔
        dialog_param = Util.CreateGameObject("GET_FRIEND_FREQ", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(
                Localization.Get("Debug_GET_FRIEND_FREQ"),
                (float)GameMain.GET_FRIEND_FREQ,
                1f,
                min_value,
                max_value);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
        
        // 通信間隔
        dialog_param = Util.CreateGameObject("GET_SOCIAL_FREQ", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(
                Localization.Get("Debug_GET_SOCIAL_FREQ"),
                (float)GameMain.GET_SOCIAL_FREQ,
                1f,
                min_value,
                max_value);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
        
        // 通信間隔
        dialog_param = Util.CreateGameObject("GET_FRIEND_ICON_FREQ", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(
                Localization.Get("Debug_GET_FRIEND_ICON_FREQ"),
                (float)GameMain.GET_FRIEND_ICON_FREQ,
                1f,
                min_value,
                max_value);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
        
        // 通信間隔
        dialog_param = Util.CreateGameObject("GET_ONE_ICON_FREQ", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(
                Localization.Get("Debug_GET_ONE_ICON_FREQ"),
                (float)GameMain.GET_ONE_ICON_FREQ,
                1f,
                min_value,
                max_value);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
        
        // キャッシュクリア
        dialog_param = Util.CreateGameObject("ClearCache", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(
                Localization.Get("Debug_ClearCache"),
                0f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
        
        // SNSキャッシュクリア
        dialog_param = Util.CreateGameObject("ClearSNS", mCurrentPageObject).AddComponent<DebugDialogParam>();
        dialog_param.Init(
                Localization.Get("Debug_ClearSNS"),
                0f);
        dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
        offset_y -= diff_y;
    }

    /// <summary>
    /// Nothing to undo here: this page opens no confirm and subscribes to no event.
    /// </summary>
    private void OnLeave_Server(DebugDialog self)
    {
    }

    private void OnUpdate_Server(DebugDialog self)
    {
        GameObject co_page = mCurrentPageObject;

        DebugDialogParam dialog_param;
        // All seven intervals are written back every frame as truncated ints. They apply wherever
        // GameMain reads these statics, and no check is made beyond the slider's own range.
        dialog_param = GameObject.Find("GET_GAME_INFO_FREQ").GetComponent<DebugDialogParam>();
        GameMain.GET_GAME_INFO_FREQ = (int)dialog_param.mParamValue;
        dialog_param = GameObject.Find("GET_SUPPORT_FREQ").GetComponent<DebugDialogParam>();
        GameMain.GET_SUPPORT_FREQ = (int)dialog_param.mParamValue;
        dialog_param = GameObject.Find("GET_GIFT_FREQ").GetComponent<DebugDialogParam>();
        GameMain.GET_GIFT_FREQ = (int)dialog_param.mParamValue;
        dialog_param = GameObject.Find("GET_FRIEND_FREQ").GetComponent<DebugDialogParam>();
        GameMain.GET_FRIEND_FREQ = (int)dialog_param.mParamValue;
        dialog_param = GameObject.Find("GET_SOCIAL_FREQ").GetComponent<DebugDialogParam>();
        GameMain.GET_SOCIAL_FREQ = (int)dialog_param.mParamValue;
        dialog_param = GameObject.Find("GET_FRIEND_ICON_FREQ").GetComponent<DebugDialogParam>();
        GameMain.GET_FRIEND_ICON_FREQ = (int)dialog_param.mParamValue;
        dialog_param = GameObject.Find("GET_ONE_ICON_FREQ").GetComponent<DebugDialogParam>();
        GameMain.GET_ONE_ICON_FREQ = (int)dialog_param.mParamValue;
        
        dialog_param = GameObject.Find("ClearCache").GetComponent<DebugDialogParam>();
        if (dialog_param.CheckPushed())
        {
            // Clears StageData's cache through its static call and logs that it did.
            StageData.ClearCache();
            JALTAROLog.I("Stage Data Clear Cache!!");
        }
        
        dialog_param = GameObject.Find("ClearSNS").GetComponent<DebugDialogParam>();
        if (dialog_param.CheckPushed())
        {
            // Clears the data of the Facebook SNS entry. The completion callback only logs and
            // ignores the response and user data.
            BIJSNS sns = SocialManager.Instance[SNS.Facebook];
            sns.ClearData(delegate (BIJSNS.Response res, object userdata)
            {
                JALTAROLog.I("SNS Data Clear Cache!!");
            }, null);
        }
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        // While GetBusy() is true, no state handler runs, but mState.Update and base.Update still
        // run every frame. So no page reads or writes values during busy periods.
        if (GetBusy())
        {
            mState.Update();
            base.Update();
            return;
        }

        switch (mState.GetStatus())
        {
        case STATE.INIT:
            OnStateInit();
            break;
        case STATE.MAIN:
            OnStateMain();
            break;
        case STATE.QUIT:
            OnStateQuit();
            break;
        }
        mState.Update();
        base.Update();
    }

    public void OnStateInit()
    {
        // The button for mCurrentPage gets full alpha and the others get 0.7. A PageButton_i
        // object must exist for every PAGE value, as BuildDialog creates them. The change to MAIN
        // means this runs once per page change.
        for (int i = 0; i < Enum.GetValues(typeof(PAGE)).Length; i++)
        {
            UIImageButton image_button = GameObject.Find("PageButton_" + i).GetComponent<UIImageButton>();
            if (mCurrentPage == i)
                image_button.target.color = new Color(1f, 1f, 1f, 1f);
            else
                image_button.target.color = new Color(1f, 1f, 1f, 0.7f);
        }
        mState.Change(STATE.MAIN);
    }

    public void OnStateMain()
    {
        // Pages with their own Update handler are handled by CallPageUpdate. Only MOVABLE_PARAM
        // reaches the switch below, which writes eight Def tuning values back every frame; the
        // last is truncated to int.
        PAGE page = (PAGE)mCurrentPage;
        bool isUpdated = false;
        isUpdated = CallPageUpdate(page);
        if (isUpdated) return;
        switch (page)
        {
        case PAGE.MOVABLE_PARAM:
            DebugDialogParam dialog_param;
            dialog_param = GameObject.Find("Gravity").GetComponent<DebugDialogParam>();
            Def.GRAVITY = dialog_param.mParamValue;
            dialog_param = GameObject.Find("Fall").GetComponent<DebugDialogParam>();
            Def.FALL_INIT_SPEED_RATIO = dialog_param.mParamValue;
            dialog_param = GameObject.Find("ComboTime").GetComponent<DebugDialogParam>();
            Def.MOVE_FINISH_CHECK_TIMER = dialog_param.mParamValue;
            dialog_param = GameObject.Find("Swap").GetComponent<DebugDialogParam>();
            Def.SWAP_SPEED = dialog_param.mParamValue;
            dialog_param = GameObject.Find("SwapRet").GetComponent<DebugDialogParam>();
            Def.SWAPRET_SPEED = dialog_param.mParamValue;
            dialog_param = GameObject.Find("GatherTime").GetComponent<DebugDialogParam>();
            Def.GATHER_CHECK_WAIT_TIMER = dialog_param.mParamValue;
            dialog_param = GameObject.Find("FallSpeedMax").GetComponent<DebugDialogParam>();
            Def.FALL_SPEED_MAX = dialog_param.mParamValue;
            dialog_param = GameObject.Find("WSBonus").GetComponent<DebugDialogParam>();
            Def.WOODSTOCK_BONUS_SCORE = (int)dialog_param.mParamValue;
            break;
        default:
            break;
        }
    }

    public void OnStateQuit()
    {
        // サーバ送信待ちは無視
        if (GameMain.IsServerSaving)
        {
            return;
        }
        // QUIT stays set, so the server-saving check repeats every frame until a frame with no
        // save running reaches this call.
        GameMain.ApplicationQuit();
    }

    public override void BuildDialog()
    {
        // The HUD atlas supplies the page button sprites.
        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);

        InitDialogFrame(DIALOG_SIZE.XLARGE, DIALOG_STYLE.TITLED, Localization.Get("Debug_Title"), 0f);

        for (int i = 0; i < Enum.GetValues(typeof(PAGE)).Length; i++)
        {
            // Button i is placed at x = -220 + 60i, y = -80, so page 7 sits at x = 200. Its name
            // PageButton_i carries the index that OnPagePushed parses back. All three sprite
            // states use the same name, 26 + i.
            UIImageButton page = Util.CreateJellyImageButton("PageButton_" + i, gameObject, atlas);
            Util.SetImageButtonInfo(page, string.Empty + (26 + i), string.Empty + (26 + i), string.Empty + (26 + i), mBaseDepth + 3,
                                    new Vector3(-220f + i * 60f, -80f, 0f), Vector3.one);
            Util.AddImageButtonMessage(page, gameObject, "OnPagePushed", UIButtonMessage.Trigger.OnClick);
        }

        CreateCancelButton("OnCancelPushed");

        // Opens page 0 (CHEAT). No page object exists yet, so SetPage runs no Leave handler on
        // this first call.
        SetPage(0);
    }

    private void SetPage(int num)
    {
        // The old page's Leave handler runs and its object is destroyed before the new page is
        // built. Controls with the same name therefore do not pile up between visits.
        if (mCurrentPageObject != null)
        {
            CallPageLeave((PAGE)mCurrentPage);
            Destroy(mCurrentPageObject);
        }

        // Resetting to INIT makes the next frame redraw the button highlight for the new page.
        mState.Change(STATE.INIT);

        mCurrentPageObject = Util.CreateGameObject("Page" + num, gameObject);
            mCurrentPage = num;
        PAGE page = (PAGE)mCurrentPage;
        float offset_y = -180f;
        float diff_y = 70f;

        DebugDialogParam dialog_param;
        // Pages with an Enter handler return here. Only MOVABLE_PARAM is built by the switch
        // below.
        if (CallPageEnter(page))
        {
            return;
        }

        switch (page)
        {
        case PAGE.MOVABLE_PARAM:
            // Each slider is seeded from the current Def value and written back by OnStateMain
            // under the same GameObject name.
            dialog_param = Util.CreateGameObject("Gravity", mCurrentPageObject).AddComponent<DebugDialogParam>();
            dialog_param.Init(
                    Localization.Get("Debug_Gravity"),
                    Def.GRAVITY,
                    0.1f,
                    0.1f,99f);
            dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
            offset_y -= diff_y;
            
            dialog_param = Util.CreateGameObject("Fall", mCurrentPageObject).AddComponent<DebugDialogParam>();
            dialog_param.Init(
                    Localization.Get("Debug_FallInit"),
                    Def.FALL_INIT_SPEED_RATIO,
                    0.1f,
                    0.01f,1f);
            dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
            offset_y -= diff_y;
            
            dialog_param = Util.CreateGameObject("ComboTime", mCurrentPageObject).AddComponent<DebugDialogParam>();
            dialog_param.Init(
                    Localization.Get("Debug_ComboTime"),
                    Def.MOVE_FINISH_CHECK_TIMER,
                    0.01f,
                    0.01f,9f);
            dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
            offset_y -= diff_y;
            
            dialog_param = Util.CreateGameObject("Swap", mCurrentPageObject).AddComponent<DebugDialogParam>();
            dialog_param.Init(
                    Localization.Get("Debug_Swap"),
                    Def.SWAP_SPEED,
                    10f,
                    10f,1280);
            dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
            offset_y -= diff_y;
            
            dialog_param = Util.CreateGameObject("SwapRet", mCurrentPageObject).AddComponent<DebugDialogParam>();
            dialog_param.Init(
                    Localization.Get("Debug_SwapRet"),
                    Def.SWAPRET_SPEED,
                    10f,
                    10f,1280);
            dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
            offset_y -= diff_y;
            
            dialog_param = Util.CreateGameObject("GatherTime", mCurrentPageObject).AddComponent<DebugDialogParam>();
            dialog_param.Init(
                    Localization.Get("Debug_GatherTime"),
                    Def.GATHER_CHECK_WAIT_TIMER,
                    0.01f,
                    0.01f,1f);
            dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
            offset_y -= diff_y;
            
            dialog_param = Util.CreateGameObject("FallSpeedMax", mCurrentPageObject).AddComponent<DebugDialogParam>();
            // FallSpeedMax is given -20 and -1 as its last two arguments, keeping it in a negative
            // range unlike the other rows.
            dialog_param.Init(
                    Localization.Get("Debug_FallSpeedMax"),
                    Def.FALL_SPEED_MAX,
                    0.1f, -20, -1);
            dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
            offset_y -= diff_y;

            dialog_param = Util.CreateGameObject("WSBonus", mCurrentPageObject).AddComponent<DebugDialogParam>();
            dialog_param.Init(
                    Localization.Get("Debug_WSBonus"),
                    Def.WOODSTOCK_BONUS_SCORE,
                    100,
                    100,10000);
            dialog_param.transform.localPosition = new Vector3(0f, offset_y, 0f);
            offset_y -= diff_y;
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Returns false only for a page with no Update handler; among the PAGE values that is
    /// MOVABLE_PARAM. OnStateMain then handles that page inline.
    /// </summary>
    private bool CallPageUpdate(PAGE _page)
    {
        bool rc = true;
        switch (_page)
        {
            case PAGE.CHEAT:
                OnUpdate_Cheat(this);
                break;
            case PAGE.GIFT:
                OnUpdate_Gift(this);
                break;
            case PAGE.SERVER:
                OnUpdate_Server(this);
                break;
            case PAGE.ACHIEVEMENTS:
                OnUpdate_Achievements(this);
                break;
            case PAGE.PUZZLE:
                OnUpdate_Puzzle(this);
                break;
            case PAGE.PUZZLE_B:
                OnUpdate_PuzzleB(this);
                break;
            case PAGE.SEASON_EVENT:
                OnUpdate_SeasonEvent(this);
                break;
            default:
                rc = false;
                break;
        }
        return rc;
    }
    /// <summary>
    /// Same dispatch for Enter handlers. False sends SetPage on to its own switch for
    /// MOVABLE_PARAM.
    /// </summary>
    private bool CallPageEnter(PAGE _page)
    {
        bool rc = true;
        switch (_page)
        {
            case PAGE.CHEAT:
                OnEnter_Cheat(this);
                break;
            case PAGE.GIFT:
                OnEnter_Gift(this);
                break;
            case PAGE.SERVER:
                OnEnter_Server(this);
                break;
            case PAGE.ACHIEVEMENTS:
                OnEnter_Achievements(this);
                break;
            case PAGE.PUZZLE:
                OnEnter_Puzzle(this);
                break;
            case PAGE.PUZZLE_B:
                OnEnter_PuzzleB(this);
                break;
            case PAGE.SEASON_EVENT:
                OnEnter_SeasonEvent(this);
                break;
            default:
                rc = false;
                break;
        }
        return rc;
    }
    /// <summary>
    /// Same dispatch for Leave handlers. The return value is not used by SetPage or
    /// OnCloseFinished.
    /// </summary>
    private bool CallPageLeave(PAGE _page)
    {
        bool rc = true;
        switch (_page)
        {
            case PAGE.CHEAT:
                OnLeave_Cheat(this);
                break;
            case PAGE.GIFT:
                OnLeave_Gift(this);
                break;
            case PAGE.SERVER:
                OnLeave_Server(this);
                break;
            case PAGE.ACHIEVEMENTS:
                OnLeave_Achievements(this);
                break;
            case PAGE.PUZZLE:
                OnLeave_Puzzle(this);
                break;
            case PAGE.PUZZLE_B:
                OnLeave_PuzzleB(this);
                break;
            case PAGE.SEASON_EVENT:
                OnLeave_SeasonEvent(this);
                break;
            default:
                rc = false;
                break;
        }
        return rc;
    }

    public override void OnOpenFinished()
    {

    }

    public override void OnCloseFinished()
    {
        // The callback receives mSelectItem, which is CANCEL after OnCancelPushed. The current
        // page's Leave handler then runs before the object is destroyed, so the gift page
        // unsubscribes from the server event.
        if (mCallback != null)
            mCallback(mSelectItem);
        CallPageLeave((PAGE)mCurrentPage);
        Destroy(gameObject);
    }

    public override void OnBackKeyPress()
    {
        // The back key takes the same path as the cancel button, including the busy check.
        OnCancelPushed(null);
    }

    public void OnCancelPushed(GameObject go)
    {
        // Presses are ignored while the dialog is busy.
        if (!GetBusy())
        {
            mSelectItem = SELECT_ITEM.CANCEL;
            Close();
        }
    }

    public void OnPagePushed(GameObject go)
    {
        if (!GetBusy())
        {
            // Parses the page index after the underscore in the button name, so PageButton_3 opens
            // page 3 (SERVER). Pressing the current page's button rebuilds that page and reseeds
            // its controls from current values.
            string[] buf = go.name.Split('_');
            JALTAROLog.I("Debug Page: " + buf[0] + " " + buf[1]);
            SetPage(int.Parse(buf[1]));
        }
    }

    public void SetClosedCallback(OnDialogClosed callback)
    {
        // Only one callback is kept; a later call replaces the earlier one.
        mCallback = callback;
    }
}
