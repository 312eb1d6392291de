/*
 * Builds a debug dialog with two pages of controls for resource download files: one page deletes
 * download records or downloaded files, and the other passes two toggle states to ResourceDLUtils
 * setters. BuildDialog creates one page button per PAGE value and then opens page 0 through
 * SetPage. SetPage leaves and destroys the previous page object, resets the state to INIT, creates
 * a new page object and runs the page's Enter method. While the dialog is not busy, Update runs
 * the handler for the current state. INIT refreshes the page button highlight and moves to MAIN,
 * where the current page's Update method polls its controls by GameObject name each frame. Cancel
 * or the back key stores CANCEL and closes; OnCloseFinished then hands the stored choice to the
 * registered callback, leaves the page and destroys the dialog.
 */
using UnityEngine;
using System;

/// <summary>
/// リソースDLのデバッグダイアログ。
/// </summary>
public class DLDebugDialog : DialogBase
{
    //--------------------------------------------------------------
    // 列挙、定数
    //--------------------------------------------------------------

    //--------------------------------------------------------------
    /// <summary>
    /// ダイアログ終了時に返すボタンの種類
    /// 明示的にCloseを呼んだ場合はCANCELを返す
    /// </summary>
    public enum SELECT_ITEM
    {
        OK = 0, //!< OKボタン
        CANCEL  //!< キャンセルボタン
    }

    /// <summary>
    /// Each value is a page index: the number of values sets how many page buttons BuildDialog
    /// creates, and the numeric suffix of each button name maps back to a value through EnumHelper.
    /// </summary>
    private enum PAGE
    {
        RESOURCEDL = 0,
        TEST_SETTING
    }

    public enum STATE
    {
        INIT,
        MAIN,
        QUIT,
    }

    //--------------------------------------------------------------
    // private変数
    //--------------------------------------------------------------

    /// <summary>
    /// 通信処理を通る
    /// </summary>
    private static bool on_testcheck_processing = false;

    /// <summary>
    /// Starts as OK, the enum's zero value. OnCancelPushed sets CANCEL before closing, and
    /// OnCloseFinished passes whichever value is held at that point.
    /// </summary>
    private SELECT_ITEM mSelectItem;
    /// <summary>
    /// Index of the visible page, written by SetPage. OnStateInit compares it with each button
    /// index to pick the opaque button.
    /// </summary>
    private int mCurrentPage;
    /// <summary>
    /// Parent of all controls on the current page, so destroying it removes them together. It is
    /// null until the first SetPage, which is why that first call skips the leave step.
    /// </summary>
    private GameObject mCurrentPageObject;
    private OnDialogClosed mCallback;

    /// <summary>
    /// SetPage resets this to INIT so that the button highlight is refreshed once after every page
    /// change before MAIN polling starts.
    /// </summary>
    protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);

    //--------------------------------------------------------------
    // delegate
    //--------------------------------------------------------------
    public delegate void OnDialogClosed(SELECT_ITEM i);

    /// <summary>
    /// The flag is static, so every instance of the dialog shares it. Enter and Leave reset it to
    /// false, and while it is true the page's update method ignores button presses.
    /// </summary>
    private static bool on_resourcedl_processing = false;
    /// <summary>
    /// Stacks three buttons under the page object, starting at y = -180 and stepping down by 70,
    /// which gives y values of -180, -250 and -320. The GameObject names must match the names
    /// OnUpdate_ResourceDL passes to GameObject.Find.
    /// </summary>
    private void OnEnter_ResourceDL(DLDebugDialog self)
    {
        GameObject work_object = self.mCurrentPageObject;
        DebugDialogParam work_parame = null;
        float ui_pos_y = -180f;
        float ui_interval = 70f;

        //DLファイル削除
        work_parame = Util.CreateGameObject("DL_DelRecordDLFilelist", work_object).AddComponent<DebugDialogParam>();
        work_parame.Init(Localization.Get("Debug_DL_DelRecordDLFilelist"), 0);
        work_parame.transform.localPosition = new Vector3(0, ui_pos_y, 0);
        ui_pos_y -= ui_interval;
        //DL記録ファイル削除
        work_parame = Util.CreateGameObject("DL_DelRecordFilelist", work_object).AddComponent<DebugDialogParam>();
        work_parame.Init(Localization.Get("Debug_DL_DelRecordFilelist"), 0);
        work_parame.transform.localPosition = new Vector3(0, ui_pos_y, 0);
        ui_pos_y -= ui_interval;
        //全てのファイルを削除
        work_parame = Util.CreateGameObject("DL_DelAllFile", work_object).AddComponent<DebugDialogParam>();
        work_parame.Init(Localization.Get("Debug_DL_DelAllFile"), 0);
        work_parame.transform.localPosition = new Vector3(0, ui_pos_y, 0);
        ui_pos_y -= ui_interval;


        on_resourcedl_processing = false;
    }
    private void OnLeave_ResourceDL(DLDebugDialog self)
    {
        on_resourcedl_processing = false;
    }
    /// <summary>
    /// Runs every frame while the state is MAIN. Each control is found by name across the scene,
    /// and a true CheckPushed triggers the delete for the matching DEL_TYPE.
    /// </summary>
    private void OnUpdate_ResourceDL(DLDebugDialog self)
    {
        DebugDialogParam work_parame;
        work_parame = GameObject.Find("DL_DelRecordDLFilelist").GetComponent<DebugDialogParam>();
        if (work_parame != null && !on_resourcedl_processing)
        {
            if (work_parame.CheckPushed())
            {
                ResourceDLUtils.DeleteDLFile(ResourceDLUtils.DEL_TYPE.RecordDLFilelist);
            }
        }
        work_parame = GameObject.Find("DL_DelRecordFilelist").GetComponent<DebugDialogParam>();
        if (work_parame != null && !on_resourcedl_processing)
        {
            if (work_parame.CheckPushed())
            {
                ResourceDLUtils.DeleteDLFile(ResourceDLUtils.DEL_TYPE.RecordFilelist);
            }
        }
        work_parame = GameObject.Find("DL_DelAllFile").GetComponent<DebugDialogParam>();
        if (work_parame != null && !on_resourcedl_processing)
        {
            if (work_parame.CheckPushed())
            {
                ResourceDLUtils.DeleteDLFile(ResourceDLUtils.DEL_TYPE.AllDLFile);
            }
        }
    }
    /// <summary>
    /// Builds two controls at y = -180 and y = -250, with false as the starting Init value. The
    /// names must match the lookups in OnUpdate_TestSetting.
    /// </summary>
    private void OnEnter_TestSetting(DLDebugDialog self)
    {
        GameObject work_object = self.mCurrentPageObject;
        DebugDialogParam work_parame = null;
        float ui_pos_y = -180f;
        float ui_interval = 70f;
        //サーバーから返ってくるリストをヌルで返す
        work_parame = Util.CreateGameObject("DL_DLFILENULL", work_object).AddComponent<DebugDialogParam>();
        work_parame.Init(Localization.Get("Debug_DL_DLFILENULL"), false);
        work_parame.transform.localPosition = new Vector3(0, ui_pos_y, 0);
        ui_pos_y -= ui_interval;
        //ローカルにあるリストをヌルにする
        work_parame = Util.CreateGameObject("DL_DLFILELOCALNULL", work_object).AddComponent<DebugDialogParam>();
        work_parame.Init(Localization.Get("Debug_DL_DLFILELOCALNULL"), false);
        work_parame.transform.localPosition = new Vector3(0, ui_pos_y, 0);
        ui_pos_y -= ui_interval;

        on_testcheck_processing = false;
    }
    private void OnLeave_TestSetting(DLDebugDialog self)
    {
        on_testcheck_processing = false;
    }
    /// <summary>
    /// On a press, each control's current mToggle value is forwarded to the ResourceDLUtils setter
    /// for that control.
    /// </summary>
    private void OnUpdate_TestSetting(DLDebugDialog self)
    {
        DebugDialogParam work_parame;

        //DLFILE NULL
        work_parame = GameObject.Find("DL_DLFILENULL").GetComponent<DebugDialogParam>();
        if (work_parame != null && !on_testcheck_processing)
        {
            if (work_parame.CheckPushed())
            {
                ResourceDLUtils.SetDebugDLFileListToNull(work_parame.mToggle);
            }
        }
        //ローカルDLFILE NULL
        work_parame = GameObject.Find("DL_DLFILELOCALNULL").GetComponent<DebugDialogParam>();
        if (work_parame != null && !on_testcheck_processing)
        {
            if (work_parame.CheckPushed())
            {
                ResourceDLUtils.SetDebugLocalDLFileListToNull(work_parame.mToggle);
            }
        }

    }



    // -------------------------------------------------------
    // Monobehaviour
    // -------------------------------------------------------
    public override void Start()
    {
        base.Start();
    }


    /// <summary>
    /// While GetBusy is true, only the state handlers are skipped; mState.Update and base.Update
    /// still run every frame.
    /// </summary>
    public override void Update()
    {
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
        // Finds the buttons by the "PageButton_N" names that BuildDialog gave them. For example,
        // when mCurrentPage is 1, PageButton_1 gets alpha 1.0 and PageButton_0 gets alpha 0.7.
        int length = Enum.GetValues(typeof(PAGE)).Length;
        for (int ii = 0; ii < length; ++ii)
        {
            UIImageButton button;
            button = GameObject.Find("PageButton_" + ii).GetComponent<UIImageButton>();
            if (mCurrentPage == ii)
                button.target.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            else
                button.target.color = new Color(1.0f, 1.0f, 1.0f, 0.7f);
        }

        mState.Change(STATE.MAIN);
    }

    public void OnStateMain()
    {
        // Converts the stored index back to a PAGE value and runs that page's update method.
        PAGE _target = EnumHelper.FromObject<PAGE>(mCurrentPage);
        bool ret;
        ret = CallPageUpdate(_target);
        if (ret == true)
            return;
    }

    /// <summary>
    /// If a server save is in progress, the method returns without quitting. Because Update calls
    /// it again every frame while the state stays QUIT, the quit happens on the first frame after
    /// saving ends.
    /// </summary>
    public void OnStateQuit()
    {
        // セーブ中は結果出力に受け付けない
        if (GameMain.IsServerSaving)
        {
            return;
        }

        GameMain.ApplicationQuit();
    }

    public override void BuildDialog()
    {
        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);

        string titleText = "DL" + Localization.Get("Debug_Title");
        InitDialogFrame(DIALOG_SIZE.XLARGE, DIALOG_STYLE.TITLED, titleText);

        int length = Enum.GetValues(typeof(PAGE)).Length;
        for (int ii = 0; ii < length; ++ii)
        {
            UIImageButton button = Util.CreateJellyImageButton("PageButton_" + ii, base.gameObject, atlas);
            // Buttons sit at x = -220 + 60 * ii, which gives -220 and -160, all at y = -80. The
            // sprite key is the string of 26 + ii. Every click sends OnPagePushed with the clicked
            // button's GameObject.
            Util.SetImageButtonInfo(button, "" + (26 + ii), "" + (26 + ii), "" + (26 + ii), mBaseDepth + 3, new Vector3(-220 + (ii * 60), -80, 0f), Vector3.one);
            Util.AddImageButtonMessage(button, base.gameObject, "OnPagePushed", UIButtonMessage.Trigger.OnClick);
        }
        CreateCancelButton("OnCancelPushed");

        SetPage(0);
    }

    /// <summary>
    /// Leave runs before the destroy and before mCurrentPage is overwritten, so the old page's
    /// Leave method receives the old index.
    /// </summary>
    private void SetPage(int num)
    {
        if (mCurrentPageObject != null)
        {
            CallPageLeave(EnumHelper.FromObject<PAGE>(mCurrentPage));
            Destroy(mCurrentPageObject);
        }

        // Returning to INIT makes the next Update re-highlight the buttons for the new page.
        mState.Change(STATE.INIT);

        mCurrentPageObject = Util.CreateGameObject("Page" + num, this.gameObject);
        mCurrentPage = num;

        PAGE _curr = EnumHelper.FromObject<PAGE>(mCurrentPage);
        if (CallPageEnter(_curr) == true)
            return;
    }
    /// <summary>
    /// These three dispatchers return true when the value matches a page and false in the default
    /// branch.
    /// </summary>
    private bool CallPageUpdate(PAGE _page)
    {
        bool ret = true;
        switch (_page)
        {
            case PAGE.RESOURCEDL:
                OnUpdate_ResourceDL(this);
                break;
            case PAGE.TEST_SETTING:
                OnUpdate_TestSetting(this);
                break;
            default:
                {
                    ret = false;
                    break;
                }
        }
        return ret;
    }
    private bool CallPageEnter(PAGE _page)
    {
        bool ret = true;
        switch (_page)
        {
            case PAGE.RESOURCEDL:
                OnEnter_ResourceDL(this);
                break;
            case PAGE.TEST_SETTING:
                OnEnter_TestSetting(this);
                break;
            default:
                {
                    ret = false;
                    break;
                }
        }
        return ret;
    }
    private bool CallPageLeave(PAGE _page)
    {
        bool ret = true;
        switch (_page)
        {
            case PAGE.RESOURCEDL:
                OnLeave_ResourceDL(this);
                break;
            case PAGE.TEST_SETTING:
                OnLeave_TestSetting(this);
                break;
            default:
                {
                    ret = false;
                    break;
                }
        }
        return ret;
    }

    //--------------------------------------------------------------
    //* @name オーバーライドメソッド
    //*/
    //@{
    /// <summary>
    /// <para>開ききった時に呼ばれる。</para>
    /// <para>ボタン操作はここで初めて受け付ける。</para>
    /// </summary>
    public override void OnOpenFinished()
    {
    }

    /// <summary>
    /// <para>完全に閉じた時に呼ばれる。</para>
    /// <para>コールバックを呼び出す。</para>
    /// </summary>
    public override void OnCloseFinished()
    {
        // The callback is skipped when none is registered. It runs before the page's Leave method
        // and before the dialog object is destroyed.
        if (mCallback != null)
        {
            mCallback(mSelectItem);
        }

        CallPageLeave(EnumHelper.FromObject<PAGE>(mCurrentPage));
        Destroy(gameObject);
    }

    /// <summary>
    /// <para>呼び出し元からダイアログを閉じる。</para>
    /// <para>基本的にはCloseではなくCloseボタンからの終了が自然。</para>
    /// </summary>
    public override void OnBackKeyPress()
    {
        // The back key takes the same path as the cancel button, so it is also ignored while the
        // dialog is busy.
        OnCancelPushed(null);
    }
    //@}

    /// <summary>
    /// "閉じる"タップ時処理
    /// </summary>
    /// <param name="go"></param>
    public void OnCancelPushed(GameObject go)
    {
        if (GetBusy())
        {
            return;
        }
        mSelectItem = SELECT_ITEM.CANCEL;
        Close();
    }

    public void OnPagePushed(GameObject go)
    {
        if (GetBusy())
        {
            return;
        }
        // Recovers the page index from the button name. "PageButton_1" splits into ["PageButton",
        // "1"], so the call becomes SetPage(1). A name without '_' or with a non-numeric suffix
        // would throw. Clicking the current page rebuilds it.
        string[] name = go.name.Split('_');
        JALTAROLog.I("Debug Page: " + name[0] + " " + name[1]);
        SetPage(int.Parse(name[1]));
    }

    /// <summary>
    /// クローズ後に呼ばれるコールバックを登録。
    /// </summary>
    /// <param name="callback">登録するデリゲート</param>
    public void SetClosedCallback(OnDialogClosed callback)
    {
        // Holds only one callback at a time, so each call replaces any earlier one.
        mCallback = callback;
    }
}
