/*
 * Runs a modal friend-ranking dialog whose two tabs switch a FriendRankingList between STAR and
 * LEVEL modes, and shows a friend's profile fetched from the server. BuildDialog draws the board,
 * title, tabs and cancel button. Update waits in INIT until mJelly has finished moving, then
 * builds the list and enters MAIN. Tapping a row requests that friend's metadata; the server event
 * handler only stores the result and sets a NETWORK state, and the next Update opens a
 * ProfileDialog or a ConfirmDialog from it. Taps count only in MAIN, so WAIT and WATCH_PROFILE
 * block the tabs, cancel and new profile requests until a child dialog closes and returns the
 * state to MAIN.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class FriendRankingDialog : DialogBase
{
    public delegate void OnDialogClosed();

    /// <summary>
    /// Created in MakeList once the opening motion ends and destroyed in Close. EnableList and
    /// SettingList check it for null.
    /// </summary>
    private FriendRankingList mFriendRankingList = null;

    /// <summary>
    /// A separate panel next to this dialog that parents the ProfileDialog, so the profile can be
    /// sorted above the list.
    /// </summary>
    private UIPanel mFrontPanel;

    // ダイアログ.
    private UISprite mDialogBoard;
    // ランキングデータ切り替えタブ.
    private UIImageButton mStarRankTab;
    private UIImageButton mLevelRankTab;

    // メッセージ.
    private ConfirmDialog mConfirmDialog;

    // 状態.
    public enum STATE
    {
        INIT,                               // 初期化.
        MAIN,                               // 通常.
        WAIT,                               // 入力待ち.

        WATCH_PROFILE,                      // プロフィール作成.

        NETWORK_00_00,                      // フレンドプロフィール取得結果.
        NETWORK_00_01,

    }
    /// <summary>
    /// Success and failure of the metadata request each have their own NETWORK state, so their
    /// handling runs from Update and not inside the server callback.
    /// </summary>
    protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);

    // ランキング表示モード.
    public enum MODE
    {
        LEVEL,
        STAR,
    };

    /// <summary>
    /// Starts in STAR, which matches the initial tab depths set in BuildDialog.
    /// </summary>
    private MODE mRankingMode = MODE.STAR;                       // ランキングデータ.

    // リストが可視化する位置.
    private Rect LIST_RECT = new Rect(260.0f, -65.0f, 520.0f, 530.0f);

    private OnDialogClosed mCloseDialogCallback;

    // Use this for initialization
    override public void Start()
    {
        // Subscribed here and removed in OnDestroy, so metadata responses reach this dialog only
        // while it exists.
        Server.GetMetadataEvent += Server_OnGetMetadata;
        base.Start();

        // When the list already exists, the panel's order is the list panel's order plus 100;
        // otherwise it gets the fixed order 400.
        if (mFrontPanel == null)
        {
            mFrontPanel = Util.CreateGameObject("FrontPanel", gameObject.transform.parent.gameObject).AddComponent<UIPanel>();
            if (mFriendRankingList != null && mFriendRankingList.ListPanel != null)
            {
                mFrontPanel.sortingOrder = mFriendRankingList.ListPanel.sortingOrder + 100;
            }
            else
            {
                mFrontPanel.sortingOrder = 400;
            }
            mFrontPanel.depth = 0;
        }
    }

    // Update is called once per frame
    override public void Update()
    {
        base.Update();

        // INIT switches to MAIN before building, so the list is built only once. Each NETWORK
        // handler moves the state away from its own value, so it runs once per response.
        switch (mState.GetStatus())
        {
            case STATE.INIT:
                // ジェリー表示待ち.
                if (mJelly.IsMoveFinished() == false)
                {
                    break;
                }
                mState.Reset(STATE.MAIN, true);
                MakeList(gameObject);
                SettingList();
                break;

            case STATE.MAIN:
                break;

            case STATE.WAIT:
                break;

            case STATE.NETWORK_00_00:
                OnNetwork_GetMetadataSuccess();
                break;

            case STATE.NETWORK_00_01:
                OnNetwork_GetMetadataFail();
                break;
        }

        mState.Update();
    }

    override public void OnDestroy()
    {
        Server.GetMetadataEvent -= Server_OnGetMetadata;
    }

    public void Init(OnDialogClosed close_callback)
    {
        mCloseDialogCallback = close_callback;
    }
    
    /*
     * ダイアログ作ります.
     */ 
    override public void BuildDialog()
    {
        JALTAROImage atlas_ui = SDGraphics.LoadImage(Res.IMAGE.HUD);
        JALTAROImage atlas_loc = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
        gameObject.transform.localPosition = new Vector3(0.0f, 260.0f, 0.0f);

        // ダイアログ.
        mDialogBoard = Util.CreateSprite("DlgBase", gameObject, atlas_ui);
        Util.SetSpriteInfo(mDialogBoard, "318", mBaseDepth, new Vector3(0.0f, -92.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
        mDialogBoard.type = UIBasicSprite.Type.Advanced;
        mDialogBoard.centerType = UIBasicSprite.AdvancedType.Tiled;
        mDialogBoard.leftType = UIBasicSprite.AdvancedType.Tiled;
        mDialogBoard.topType = UIBasicSprite.AdvancedType.Tiled;
        mDialogBoard.rightType = UIBasicSprite.AdvancedType.Tiled;
        mDialogBoard.bottomType = UIBasicSprite.AdvancedType.Tiled;
        mDialogBoard.SetDimensions(560, 690);
        // The board's final local position is y -285, which replaces the -92 given to
        // SetSpriteInfo. SettingDialogTab tints its tiled 560x690 area per mode.
        mDialogBoard.gameObject.transform.localPosition = new Vector3(0.0f, -285.0f, 0.0f);

        // 後ろのタップ封じ.
        BoxCollider box = gameObject.AddComponent<BoxCollider>();
        // A 700x700 collider centred 280 below this object covers the board, which spans 560x690
        // around y -285.
        box.center = new Vector3(0.0f, -280.0f, 0.0f);
        box.size = new Vector3(700.0f, 700.0f, 1.0f);

        // ダイアログタイトル.
        mTitleBoard = Util.CreateSprite("TitleBoard", gameObject, atlas_loc);
        // The title is scaled to 0.9 only on the 2:1 screen resolution type.
        Util.SetSpriteInfo(mTitleBoard, "74", mBaseDepth + 1, Vector3.zero, (Def.ScreenResolutionType != Def.ScreenResolution.Aspect2_1) ? Vector3.one : new Vector3(0.9f, 0.9f, 1f), false, UIWidget.Pivot.Center);

        // ぺろっぷたぶ.
        Vector3 pos = new Vector3(-110.0f, -662.0f, 0.0f);              // 貼る位置.
        // Both tabs send OnTabPushed to this dialog, which tells them apart by the tapped object.
        mStarRankTab = Util.CreateImageButton("StarRankTab", gameObject, atlas_loc);
        Util.SetImageButtonInfo(mStarRankTab, "78", "78", "78", mBaseDepth + 1, pos, Vector3.one);
        Util.AddImageButtonMessage(mStarRankTab, gameObject, "OnTabPushed", UIButtonMessage.Trigger.OnClick);

        // ぺろっぷたぶ.
        pos.x = 110.0f;                                             // 貼る位置.
        mLevelRankTab = Util.CreateImageButton("LevelRankTab", gameObject, atlas_loc);
        Util.SetImageButtonInfo(mLevelRankTab, "79", "79", "79", mBaseDepth - 1, pos, Vector3.one);
        Util.AddImageButtonMessage(mLevelRankTab, gameObject, "OnTabPushed", UIButtonMessage.Trigger.OnClick);

        // Applies the current mode's colours and depths without a sound; later tab changes pass
        // true so that one plays.
        SettingDialogTab(false);

        // キャンセルボタン.
        UIImageButton button = CreateCancelButton("OnCancelPushed");
        // The x position is shifted left by SDGraphics.SafeArea.EdgeRightX from 270.
        button.gameObject.transform.localPosition = new Vector3(270.0f - SDGraphics.SafeArea.EdgeRightX, 30.0f, 0.0f);
    }

    /*
     * ランキングリスト作ります.
     */ 
    public void MakeList(GameObject parent)
    {
        BIJSNS sns = SocialManager.Instance[SNS.Facebook];
        float height = LIST_RECT.height;

        // リストの大きさリサイズ.
        bool logout_flag = true;
        // When Facebook is in use and the player is not logged in, the list is 180 pixels shorter
        // to make room for the login announcement; 530 becomes 350. Otherwise the full height is
        // kept and no announcement is created.
        height = LIST_RECT.height - 180.0f;
        if (GameMain.USE_FACEBOOK == false || GameMain.IsSNSLogined(sns) == true)
        {
            logout_flag = false;
            height = LIST_RECT.height;
        }

        Rect rect = new Rect(LIST_RECT.xMin, LIST_RECT.yMin, LIST_RECT.width, height);

        // リスト作成.
        GameObject paret = Util.CreateGameObject("Contents", parent);
        mFriendRankingList = paret.AddComponent<FriendRankingList>();
        // The friends are passed as a new List built from the values of mGame.mOptions.Friends.
        mFriendRankingList.Init(new List<MyFriend>(mGame.mOptions.Friends.Values), rect, mBaseDepth + 1, 14.0f);

        if (logout_flag == true)
        {
            // メッセージ.
            UIFont font = SDGraphics.LoadFont();
            UILabel label;
            // The announcement's top sits 20 below the shortened list: -65 - 350 - 20 = -435.
            float posy = LIST_RECT.yMin - height - 20.0f;
            label = Util.CreateLabel("Announce", parent, font);
            Util.SetLabelInfo(label, Localization.Get("Ranking_Login_Announce"), mBaseDepth + 2, new Vector3(0.0f, posy, 0.0f), 28, 0, 0, UIWidget.Pivot.Top);
            SetDialogLabelEffect(label);
            int width = 480, height2 = 120;        // ハードコーティング.
            label.SetDimensions(width, height2);
            label.overflowMethod = UILabel.Overflow.ShrinkContent;
            label.color = new Color32(0xff, 0xff, 0xff, 0xff);
        }
    }

    // ダイアログが閉じ切った.
    public override void OnCloseFinished()
    {
        // The owner's callback runs before this object is destroyed; with no callback, only the
        // destroy happens.
        if (mCloseDialogCallback != null)
        {
            mCloseDialogCallback();
        }
        Destroy(gameObject);
    }

    // BackKeyが押された.
    public override void OnBackKeyPress()
    {
        OnCancelPushed(null);
    }

    // ダイアログクローズ開始.
    public override void Close()
    {
        // The list and the front panel are destroyed here, when closing starts, and not in
        // OnCloseFinished.
        base.Close();
        if (mFriendRankingList != null)
        {
            SDGraphics.SafeDestroy(mFriendRankingList.gameObject);
            mFriendRankingList = null;
        }
        if (mFrontPanel != null)
        {
            SDGraphics.SafeDestroy(mFrontPanel.gameObject);
            mFrontPanel = null;
        }
    }

    // 選択キャンセル.
    public void OnCancelPushed(GameObject go)
    {
        // 汎用処理.
        if (GetBusy())
        {
            return;
        }
        // Closing is refused outside MAIN, so a pending profile request or an open child dialog
        // keeps this dialog open. The back key goes through the same checks.
        if (mState.GetStatus() != STATE.MAIN)
        {
            return;
        }

        PlaySE(Res.SOUND_INDEX.SE_NEGATIVE, Res.SE_CHANNEL.AUTO, 1.0f);

        Close();
    }

    /*
     * 切り替えタブ.
     */
    public void OnTabPushed(GameObject go)
    {
        if (GetBusy())
        {
            return;
        }
        if (mState.GetStatus() != STATE.MAIN)
        {
            return;
        }

        // Only a tap on the tab that is not the current mode switches. Tapping the active tab
        // changes nothing and plays no sound.
        bool flag = false;
        // LEVELタブ　STARモード.
        if (mRankingMode == MODE.STAR && go == mLevelRankTab.gameObject)
        {
            mRankingMode = MODE.LEVEL;
            flag = true;
        }
        // STARタブ　LEVELモード.
        else if (mRankingMode == MODE.LEVEL && go == mStarRankTab.gameObject)
        {
            mRankingMode = MODE.STAR;
            flag = true;
        }

        if (flag == true)
        {
            SettingDialogTab(true);
            SettingList();
        }
    }

    /*
     * ダイアログタブで見た目指定.
     */
    public void SettingDialogTab(bool se_flag = false)
    {
        // Does nothing until BuildDialog has created the tabs, the board and the title.
        if (mLevelRankTab == null || mStarRankTab == null || mDialogBoard == null || mTitleBoard == null)
        {
            return;
        }
        switch (mRankingMode)
        {
            case MODE.STAR:
                Util.SetImageButtonColor(mStarRankTab, Color.white);
                Util.SetImageButtonColor(mLevelRankTab, Color.grey);
                // The active tab is raised above the board at mBaseDepth, and the inactive one
                // drops below it.
                mStarRankTab.target.depth = mBaseDepth + 1;
                mLevelRankTab.target.depth = mBaseDepth - 1;
                // Colour components are written on a 0–255 scale and divided by 255 for Unity's
                // 0–1 range.
                mDialogBoard.color = new Color(173 / 255.0f, 34 / 255.0f, 34 / 255.0f);
                mTitleBoard.spriteName = "74";
                break;
            case MODE.LEVEL:
                Util.SetImageButtonColor(mStarRankTab, Color.grey);
                Util.SetImageButtonColor(mLevelRankTab, Color.white);
                mStarRankTab.target.depth = mBaseDepth - 1;
                mLevelRankTab.target.depth = mBaseDepth + 1;
                mDialogBoard.color = new Color(48 / 255.0f, 102 / 255.0f, 29 / 255.0f);
                mTitleBoard.spriteName = "75";
                break;
        }

        if (se_flag == true)
        {
           // SE
           PlaySE(Res.SOUND_INDEX.SE_PUSH, Res.SE_CHANNEL.AUTO, 1.0f);
       }
    }

    /*
     * リスト指定.
     */
    public void SettingList()
    {
        if (mFriendRankingList == null)
        {
            return;
        }

        // Translates the dialog's MODE into the list's own MODE enum, which is a separate type.
        switch (mRankingMode)
        {
            // ダイアログモード.
            case MODE.STAR:
                mFriendRankingList.ChangeMode(FriendRankingList.MODE.STAR);
                break;
            case MODE.LEVEL:
                mFriendRankingList.ChangeMode(FriendRankingList.MODE.LEVEL);
                break;
        }
    }


    /*
     * 効果音.
     */
    private void PlaySE(Res.SOUND_INDEX index, Res.SE_CHANNEL cannel = Res.SE_CHANNEL.AUTO, float vol = 1.0f)
    {
        mGame.Sound.PlaySe(index, (int)cannel, vol);
    }

    #region Battle時のプロフィール用.
    public void OnFriendProfilePushed(GameObject go)
    {
        // 汎用処理.
        if (GetBusy())
        {
            return;
        }
        if (mState.GetStatus() != STATE.MAIN)
        {
            return;
        }

        // Maps the tapped object to its row; a tap that hits no row ends here.
        FriendRankingItem item = mFriendRankingList.FindListItem(go);
        if (item == null)
        {
            return;
        }

        // UUIDなしの場合は未ログイン扱い.
        if (string.IsNullOrEmpty(item.UUID))
        {
            return;
        }

        // WAIT blocks further taps until the request resolves. Metadata and the error flag are
        // cleared so an earlier response cannot carry into this one. SelectedItem later supplies
        // the name, icon and gender.
        mState.Reset(STATE.WAIT, true);
        Metadata = null;
        IsMetadataFormatError = false;

        SelectedItem = item;

        JALTAROLog.I("Server.GetMetadata = " + item.UUID);
        // If the request cannot be started, the network-error dialog opens at once, with
        // IsMetadataFormatError still false.
        if (Server.GetMetadata(item.UUID) != true)
        {
            JALTAROLog.I("Server.GetMetadata failed.");
            OnNetwork_GetMetadataFail();
            return;
        }
    }

    private void Server_OnGetMetadata(int result, Stream resStream)
    {
        Metadata = null;
        IsMetadataFormatError = false;
        // Only result 0 is parsed. Any other result leaves Metadata null and the format flag
        // false, which leads to the network-error dialog.
        if (result == 0)
        {
            try
            {
                int len = 0;
                byte[] data = new byte[1024];
                using (var ms = new JALTAROMemoryBinaryWriter())
                {
                    // The stream is copied in 1024-byte chunks into one buffer until Read returns
                    // 0, and the buffer is then deserialized as a whole.
                    while ((len = resStream.Read(data, 0, data.Length)) > 0)
                    {
                        ms.WriteRaw(data, 0, len);
                    }

                    using (var reader = new JALTAROMemoryBinaryReader(ms.Bytes))
                    {
                        // A null result, or any exception while reading or parsing, counts as a
                        // format error. That shows the profile-error dialog, not the network
                        // error.
                        Metadata = PlayerMetaData.Deserialize(reader, 1560);
                        if (Metadata == null)
                        {
                            IsMetadataFormatError = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                JALTAROLog.I("Server.GetMetadata deserialize failed: " + e);
                Metadata = null;
                IsMetadataFormatError = true;
            }
        }

        // No UI is touched here; the state change passes the outcome on to Update.
        if (Metadata != null)
        {
            mState.Reset(STATE.NETWORK_00_00, true);
        }
        else
        {
            mState.Reset(STATE.NETWORK_00_01, true);
        }
    }

    private PlayerMetaData Metadata { get; set; }
    private bool IsMetadataFormatError { get; set; }
    private FriendRankingItem SelectedItem { get; set; }

    private void OnNetwork_GetMetadataSuccess()
    {
        // Missing metadata or a missing selected row is reported as a network error.
        if (Metadata == null || SelectedItem == null)
        {
            IsMetadataFormatError = false;
            OnNetwork_GetMetadataFail();
            return;
        }

        // Metadata without a profile is reported as the profile-format error.
        if (Metadata.HasProfile == false)
        {
            IsMetadataFormatError = true;
            OnNetwork_GetMetadataFail();
            return;
        }

        // A profile whose AppVersion exceeds 1560, the same number passed to Deserialize, opens
        // the version dialog instead.
        if (Metadata.AppVersion > 1560)
        {
            OnVersionError();
            return;
        }

        mState.Reset(STATE.WATCH_PROFILE, true);

        JALTAROLog.I(string.Format("PlayerMetadata"));

        string name = SelectedItem.Name;
        Texture2D icon = SelectedItem.Icon;
        string gender = SelectedItem.Gender;

        // The profile dialog is created under mFrontPanel, 20 depth steps above this dialog, and
        // calls OnProfileDialogClosed to return to MAIN.
        ProfileDialog profile_dialog = Util.CreateGameObject("ProfileDialog", mFrontPanel.gameObject).AddComponent<ProfileDialog>();
        profile_dialog.Init(Metadata, name, icon, gender, OnProfileDialogClosed);
        profile_dialog.SetBaseDepth(mBaseDepth + 20);
    }

    /*
     * プロフィールダイアログが閉じた.
     */ 
    public void OnProfileDialogClosed()
    {
        mState.Change(STATE.MAIN);
    }

    private void OnNetwork_GetMetadataFail()
    {
        // The list is hidden while the error dialog is open; OnProfileErrorDialogClosed shows it
        // again.
        mState.Reset(STATE.WAIT, true);

        EnableList(false);

        GameObject parent = gameObject.transform.parent.gameObject;
        // The confirm dialog is created on this dialog's parent at depth +70, above the profile
        // dialog's +20.
        mConfirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
        string title = string.Empty;
        string message = string.Empty;
        ConfirmDialog.CONFIRM_DIALOG_STYLE style = ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY;
        // A format error offers only a close button with profile-error text; anything else shows
        // an OK-only network-error message.
        if (IsMetadataFormatError == true)
        {
            title = Localization.Get("Ranking_Profile_Error_Title");
            message = string.Format(Localization.Get("Ranking_Profile_Error_Desc"));
            style = ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY;
        }
        else
        {
            title = Localization.Get("Network_Error_Title");
            message = string.Format(Localization.Get("Network_Error_Desc"));
            style = ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY;
        }
        mConfirmDialog.Init(title, message, style, true);
        mConfirmDialog.SetClosedCallback(OnProfileErrorDialogClosed);
        mConfirmDialog.SetBaseDepth(mBaseDepth + 70);
    }

    private void OnProfileErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
    {
        EnableList(true);

        mConfirmDialog = null;

        mState.Change(STATE.MAIN);
    }

    private void OnVersionError()
    {
        mState.Reset(STATE.WAIT, true);

        EnableList(false);

        GameObject parent = gameObject.transform.parent.gameObject;
        mConfirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
        ConfirmDialog.CONFIRM_DIALOG_STYLE style = ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO;
        string title = Localization.Get("Ranking_Profile_Version_Error_Title");
        string message = string.Format(Localization.Get("Ranking_Profile_Version_Error_Desc"));
        mConfirmDialog.Init(title, message, style, true);
        mConfirmDialog.SetClosedCallback(OnVersionErrorDialogClosed);
        mConfirmDialog.SetBaseDepth(mBaseDepth + 70);
    }

    private void OnVersionErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
    {
        // Only the YES choice opens the store page from Network. Any choice restores the list and
        // returns to MAIN.
        if (item == ConfirmDialog.SELECT_ITEM.BUTTON_YES)
        {
            Application.OpenURL(SingletonMonoBehaviour<Network>.Instance.Store_URL);
        }

        EnableList(true);

        mConfirmDialog = null;

        mState.Change(STATE.MAIN);
    }

    /// <summary>
    /// Shows or hides the whole list object; does nothing before MakeList or after Close.
    /// </summary>
    private void EnableList(bool enabled)
    {
        if (mFriendRankingList == null)
        {
            return;
        }

        NGUITools.SetActive(mFriendRankingList.gameObject, enabled);
    }

    #endregion
}
