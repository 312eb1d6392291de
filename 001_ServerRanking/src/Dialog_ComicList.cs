/*
 * Shows one comic page as a dialog. The page's view prefab is loaded from an asset bundle, and
 * each panel sprite gets a tap handler. While a panel is locked, a mask with its unlock ticket
 * count covers it. Create builds the object and wires the DialogBase close and back-key events;
 * Start then binds the shared footer's callbacks, runs ChangeCoroutine to load the page, waits for
 * the opening animation and may begin a tutorial chain. The tap handlers check the mLoading,
 * mClosing, mFailed and mDisableBackKey flags and the tutorial index. The footer's return callback
 * is swapped while a child dialog or the page list window is open and restored by their close
 * callbacks.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SelvanoLib.Unity;
using System.Runtime.CompilerServices;

public class Dialog_ComicList : UIController
{
    /// <summary>
    /// True from the start of Start until the opening animation and tutorial check finish; the tap
    /// and footer handlers ignore input while it is set. Change does not set it.
    /// </summary>
    private bool mLoading;
    /// <summary>
    /// Set when the load-failure confirm dialog closes; Start stops early and OnFooterPageButton
    /// ignores taps afterwards.
    /// </summary>
    private bool mFailed;
    /// <summary>
    /// Set once closing begins, in DidTapClose or after a load failure, and never cleared here, so
    /// every later tap is ignored.
    /// </summary>
    private bool mClosing;
    /// <summary>
    /// Blocks the back key, panel taps and DidTapClose while the dialog is opening, a tutorial is
    /// running, or a panel dialog, unlock dialog or page list window is open.
    /// </summary>
    private bool mDisableBackKey;
    private DialogBase dialog;
    /// <summary>
    /// Current tutorial step; NONE means no tutorial is running, which is what IsTutorial checks.
    /// </summary>
    private Def.TUTORIAL_INDEX mTutorial = Def.TUTORIAL_INDEX.NONE;
    /// <summary>
    /// Maps panel sprite names to their GameObjects; it is cleared and refilled on each page load.
    /// </summary>
    private Dictionary<string, GameObject> comicsDict = new Dictionary<string, GameObject>();
    private int mComicID;
    /// <summary>
    /// Panel data for the current page, indexed by panel id; IsKomaOpen, the mask labels and the
    /// unlock dialog read it.
    /// </summary>
    private List<ComicData> mPageComicDatas;
    [SerializeField]
    private GameObject mBack;
    [SerializeField]
    private GameObject mSPBack;
    [SerializeField]
    private GameObject mCompleted;
    [SerializeField]
    private NumberImageString mComicNumber;
    /// <summary>
    /// Instance of the loaded page prefab, parented under mBack or mSPBack; Change destroys it
    /// before the next page loads.
    /// </summary>
    private GameObject mComicView;
    private Footer_ComicList mFooter;
    private Window_ComicPageList mWindow_ComicPageList;
    
    public Dialog_ComicList()
    {
    }

    /// <summary>
    /// Instantiates the dialog prefab under parent and attaches a DialogBase that destroys itself
    /// on close and does not auto-play its animation; Start restarts that animation after the page
    /// has loaded. didClose receives the captured _id, the id the dialog was created with, even if
    /// Change later switched pages.
    /// </summary>
    public static Dialog_ComicList Create(Transform parent, int _id, Footer_ComicList _footer, Action<int> didClose)
    {
        GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/Comic/Dialog_ComicList"));
        obj.transform.SetParent(parent.transform, false);
        Dialog_ComicList script = obj.GetComponent<Dialog_ComicList>();
        script.mComicID = _id;
        script.mFooter = _footer;
        script.dialog = obj.AddComponent<DialogBase>();
        script.dialog.IsAutoDestroy = true;
        script.dialog.IsAutoPlayAnim = false;
        script.dialog.onOpeningActiveDisable = true;
        script.dialog.DidCloseFinishedEvent += (delegate(DialogBase a)
        {
            didClose.Invoke(_id);
        });
        // The back key does nothing while mDisableBackKey is set; otherwise it goes through the
        // same checks as the footer return button.
        script.dialog.DidTapBackKeyEvent += (delegate(DialogBase a)
        {
            if(script.mDisableBackKey)
            {
                return;
            }
            script.OnFooterReturnButton();
        });
        return script;
    }
    
    protected void OnDestroy()
    {
        base.OnDestroy();
    }
    
    /// <summary>
    /// Order matters: footer callbacks are set first, buttons and the back key are disabled, the
    /// page is loaded, and only then does the dialog wait for init, restart its animation and wait
    /// for it to end. If the player has not completed tutorial 879, COMICLIST_0 starts and input
    /// stays disabled until the chain ends in OnTutorialFinished; otherwise input is enabled here.
    /// </summary>
    private IEnumerator Start()
    {
        mLoading = true;
        mFooter.SetReturnCallback(OnFooterReturnButton);
        mFooter.SetDisplayClose(true);
        mFooter.SetPageCallback(OnFooterPageButton);
        mFooter.SetDisplayPage(true);
        InitDisp();
        IsEnableButtons = false;
        bool disableBackKey = true;
        mDisableBackKey = disableBackKey;
        ////////// ここからコマ表示用ダイアログ { //////////
        if(mComicNumber != null)
        {
            mComicNumber.Init(0x1, mComicID, Sprites["Back"].depth + 1, 0.8F, UIWidget.Pivot.Center, false, false, 0x0);
        }
        // コミック読み込み開始
        yield return StartCoroutine(ChangeCoroutine());
        // After a load failure the dialog is already closing, so the rest is skipped and mLoading
        // stays true, blocking further taps.
        if(mFailed)
        {
            yield break;
        }
        ////////// } ここまでコマ表示用ダイアログ //////////
        
        while(dialog.IsInitEnd == false)
        {
            // WaitJellyAnim is called every frame until DialogBase reports init; then Restart
            // plays the opening animation that was not auto-played.
            dialog.WaitJellyAnim();
            yield return null;
        }
        dialog.Restart();
        
        while(dialog.IsPlayAnim)
        {
            yield return null;
        }

        if(!SingletonMonoBehaviour<GameMain>.Instance.mPlayer.IsTutorialCompleted(879))
        {
            TutorialStart(Def.TUTORIAL_INDEX.COMICLIST_0);
        }
        else
        {
            IsEnableButtons = true;
            mDisableBackKey = false;;
        }
        mLoading = false;
        yield break;
    }

    /// <summary>
    /// Switches to another page. It destroys the current view, updates the page number and the
    /// active background, reloads the panel data for the new id and starts the load without waiting
    /// for it. The panel data must be refreshed here, because ChangeCoroutine only fills
    /// mPageComicDatas when it is null.
    /// </summary>
    public void Change(int _id)
    {
        if(mComicView != null)
        {
            UnityEngine.Object.Destroy(mComicView);
            mComicView = null;
        }
        mComicID = _id;
        if(mComicNumber)
        {
            mComicNumber.SetNum(mComicID);
        }
        // Event comics use mSPBack and the others use mBack; ChangeCoroutine parents the new view
        // under the same object by the same test.
        if(ComicDataHelper.IsEvent(SingletonMonoBehaviour<GameMain>.Instance.ComicDatas, mComicID))
        {
            mSPBack.gameObject.SetActive(true);
            mBack.gameObject.SetActive(false);
        }
        else
        {
            mSPBack.gameObject.SetActive(false);
            mBack.gameObject.SetActive(true);
        }
        mPageComicDatas = ComicDataHelper.ToListForComicID(SingletonMonoBehaviour<GameMain>.Instance.ComicDatas, mComicID, true);
        StartCoroutine(ChangeCoroutine());
    }

    /// <summary>
    /// Loads the page's view prefab from an asset bundle with up to three attempts: retryNum goes
    /// 3, 2, 1, 0, and reaching 0 ends it. Each attempt uses a new downloader whose callback sets
    /// the captured failed and abr locals that the wait loop polls. Once a bundle has given no
    /// asset request or no GameObject, abloadfailed switches later attempts to ExecForce. On
    /// success, each panel gets a collider and a mask, and the first view of the comic is recorded.
    /// </summary>
    private IEnumerator ChangeCoroutine()
    {
        if(mPageComicDatas == null)
        {
            mPageComicDatas = ComicDataHelper.ToListForComicID(SingletonMonoBehaviour<GameMain>.Instance.ComicDatas, mComicID, true);
        }
        GameObject orggo = null;
        AssetBundleRequest abr = null;
        int retryNum = 3;
        bool abloadfailed = false;
        while (true)
        {
            bool failed = false;
            ComicABundleDownloader downloder = new ComicABundleDownloader();
            if(!abloadfailed)
            {
                downloder.Exec(mComicID, (AssetBundle abundle)=>
                {
                    if(abundle != null)
                    {
                        try
                        {
                            abr = abundle.LoadAssetAsync<GameObject>(ComicUtil.GetViewAssetName(mComicID));
                        }
                        catch(Exception e)
                        {
                            JALTAROLog.E("ComicAB load failed.: " + e);
                            abr = null;
                        }
                        if(abr == null)
                        {
                            abloadfailed = true;
                            failed = true;
                        }
                    }
                    else
                    {
                        failed = true;
                    }
                    downloder.Dispose();
                });
            }
            else
            {
                downloder.ExecForce(mComicID, (AssetBundle abundle)=>
                {
                    if(abundle != null)
                    {
                        try
                        {
                            abr = abundle.LoadAssetAsync<GameObject>(ComicUtil.GetViewAssetName(mComicID));
                        }
                        catch(Exception e)
                        {
                            JALTAROLog.E("ComicAB load failed.: " + e);
                            abr = null;
                        }
                        if(abr == null)
                        {
                            abloadfailed = true;
                            failed = true;
                        }
                    }
                    else
                    {
                        failed = true;
                    }
                    downloder.Dispose();
                });
            }
            // Polls each frame until the callback reports failure or the asynchronous asset load
            // completes; Server.ManualConnecting is held true during the wait and reset on both
            // the success and the give-up path.
            while(true)
            {
                if(!Server.ManualConnecting)
                {
                    Server.ManualConnecting = true;
                }
                if(failed || ((abr != null && abr.isDone)))
                {
                    break;
                }
                yield return null;
            }
            if(!failed)
            {
                // A finished request whose asset is not a GameObject counts as a failed attempt
                // and forces ExecForce on the next one.
                orggo = abr.asset as GameObject;
                if(orggo == null)
                {
                    JALTAROLog.E("ComicAB as gameobject failed!");
                    abloadfailed = true;
                    abr = null;
                }
                else
                {
                    break;
                }
            }
            retryNum--;
            if(retryNum <= 0)
            {
                Server.ManualConnecting = false;
                // The confirm dialog's close callback closes this dialog, sets mFailed and
                // mClosing and clears cd; the loop below keeps the coroutine alive until then.
                ConfirmDialog cd = ConfirmDialog.Create(this.transform.parent.gameObject, 200, a=>{});
                cd.Init(Localization.Get("ComicList_LoadFailed_Title"),
                        Localization.Get("ComicList_LoadFailed_Text"),
                        ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
                cd.SetClosedCallback(d =>
                    {
                        dialog.Close();
                        cd = null;
                        mFailed = true;
                        mClosing = true;
                        });
                while(cd != null)
                {
                    yield return null;
                }
                yield break;
            }
            yield return null;
        }
        Server.ManualConnecting = false;
        GameObject go = (GameObject)Instantiate(orggo);
        if(ComicDataHelper.IsEvent(SingletonMonoBehaviour<GameMain>.Instance.ComicDatas, mComicID))
        {
            go.transform.SetParent(mSPBack.transform, false);
        }
        else
        {
            go.transform.SetParent(mBack.transform, false);
        }
        mComicView = go;
        {
            // Each sprite whose name yields a panel id gets a white-tinted UIButton and collider
            // that call OnComicTap. It also gets a mask instance of the same size and position as
            // a sibling. The mask's button also calls OnComicTap with the panel sprite, so taps on
            // a locked panel take the same path.
            UnityEngine.Object orgmask = Resources.Load("UI/Comic/ComicKomaMask");
            comicsDict.Clear();
            List<UISprite> spList = ComicUtil.GetKomaSpritesInView(mComicView);
            foreach(UISprite sp in spList)
            {
                int komaid = ComicUtil.GetKomaIDFromGameObjectName(sp.name);
                // -1 marks a sprite name that is not a panel; such sprites get no button, mask or
                // dictionary entry.
                if(komaid == -1)
                {
                    continue;
                }
                UIButton uib_komacolider = sp.gameObject.AddComponent<UIButton>();
                // All button state colors are white, so pressing or hovering does not tint the
                // panel.
                uib_komacolider.defaultColor = Color.white;
                uib_komacolider.pressed = Color.white;
                uib_komacolider.disabledColor = Color.white;
                uib_komacolider.hover = Color.white;
                sp.color = Color.white;
                NGUITools.AddWidgetCollider(sp.gameObject);
                // EventDelegate calls OnComicTap by name; its single parameter is preset to the
                // panel sprite's GameObject.
                EventDelegate evdel_komacol = new EventDelegate(this, "OnComicTap");
                evdel_komacol.parameters[0].value = sp.gameObject;
                uib_komacolider.onClick.Add(evdel_komacol);
                comicsDict[sp.name] = sp.gameObject;

                ////////// マスク用不透明 { //////////
                GameObject maskgo = (GameObject)Instantiate(orgmask);
                // UnlockKomaDisplay later looks the mask up by this id-derived name.
                maskgo.name = ComicUtil.GetMaskObjectNameFromKomaID(komaid);
                maskgo.transform.SetParent(sp.gameObject.transform.parent, false);
                maskgo.transform.localPosition = sp.gameObject.transform.localPosition;
                UISprite maskspco = maskgo.GetComponent<UISprite>();
                ////////// ココマを不透明で覆う { //////////
                maskspco.width = sp.width;
                maskspco.height = sp.height;
                ////////// ココマを不透明で覆う } //////////
                UILabel unlocknumlab = maskgo.GetComponentInChildren<UILabel>();
                UIButton uib_komamask = maskspco.gameObject.AddComponent<UIButton>();
                uib_komamask.defaultColor = Color.white;
                uib_komamask.pressed = Color.white;
                uib_komamask.disabledColor = Color.white;
                uib_komamask.hover = Color.white;
                maskspco.color = Color.white;
                NGUITools.AddWidgetCollider(maskspco.gameObject);
                EventDelegate evdel_mask = new EventDelegate(this, "OnComicTap");
                evdel_mask.parameters[0].value = sp.gameObject;
                uib_komamask.onClick.Add(evdel_mask);
                ////////// マスク用不透明 } //////////
                ////////// コマのロック状態により前面表示を切り替え { //////////
                ComicData comicdata = mPageComicDatas[komaid];
                // Open panels show the sprite and hide the mask. Locked ones hide the sprite and
                // show the mask with the ticket cost as text, for example UnlockTicketNum 3 gives
                // "3".
                if(IsKomaOpen(mComicID, komaid))
                {
                    maskgo.SetActive(false);
                    sp.gameObject.SetActive(true);
                }
                else
                {
                    maskgo.SetActive(true);
                    sp.gameObject.SetActive(false);
                    unlocknumlab.text = string.Empty + comicdata.UnlockTicketNum;
                }
                ////////// コマのロック状態により前面表示を切り替え } //////////
            }
        }
        // The first view of a comic is marked and saved, and the footer's new-page mark is
        // refreshed.
        if(!SingletonMonoBehaviour<GameMain>.Instance.mPlayer.UnlockComic.IsLooked(mComicID))
        {
            SingletonMonoBehaviour<GameMain>.Instance.mPlayer.UnlockComic.SetLooked(mComicID);
            SingletonMonoBehaviour<GameMain>.Instance.SavePlayerData();
            mFooter.UpdatePageExMark();
        }
        UpdateComplete();
    }

    /// <summary>
    /// Reveals a panel after it is unlocked: it finds the sprite and mask under mComicView by their
    /// id-derived names, swaps their visibility and refreshes the completed marker.
    /// </summary>
    public void UnlockKomaDisplay(int _komaid)
    {
        ComicData comicdata = mPageComicDatas[_komaid];
        GameObject komago = mComicView.transform.Find(ComicUtil.GetGameObjectNameFromKomaID(_komaid)).gameObject;
        GameObject maskgo = mComicView.transform.Find(ComicUtil.GetMaskObjectNameFromKomaID(_komaid)).gameObject;
        maskgo.SetActive(false);
        komago.gameObject.SetActive(true);
        UpdateComplete();
    }
    
    /// <summary>
    /// The completed marker is shown only when player data reports all panels of the current comic
    /// unlocked.
    /// </summary>
    public void UpdateComplete()
    {
        if(mCompleted != null)
        {
            mCompleted.SetActive(IsAllKomaOpen(mComicID));
        }
    }
    
    /// <summary>
    /// Opens the panel dialog for the tapped panel. While it is open, taps and the back key are
    /// blocked, the page button is hidden and the footer return button calls the panel dialog's
    /// DidTapClose. The dialog's close callback restores all three.
    /// </summary>
    public void OnComicTap(GameObject _tapgo)
    {
        ////////// チュートリアル中は処理をしない { //////////
        if(IsTutorial())
        {
            return;
        }
        ////////// チュートリアル中は処理をしない } //////////
        if(mDisableBackKey)
        {
            return;
        }
        if(mClosing || mLoading)
        {
            return;
        }
        mFooter.SetDisplayPage(false);
        int komaid = ComicUtil.GetKomaIDFromGameObjectName(_tapgo.name);
        if(komaid != -1)
        {
            mDisableBackKey = true;
            UISprite komalider = _tapgo.GetComponent<UISprite>();
            Dialog_ComicKoma komaDialog = Dialog_ComicKoma.Create(
                    this.transform,
                    30,
                    mComicID,
                    komaid,
                    this,
                    mComicView,
                    Dialog_ComicKoma.MODE.NORMAL,
                    (()=>
                    {
                        mFooter.SetReturnCallback(OnFooterReturnButton);
                        mDisableBackKey = false;
                        mFooter.SetDisplayPage(true);
                    })
                    );

            mFooter.SetReturnCallback(komaDialog.DidTapClose);
        }
        else
        {
            JALTAROLog.I(_tapgo.name + "は有効なゲームオブジェクト名ではありません。正しいゲームオブジェクト名を指定してください");
        }
    }

    /// <summary>
    /// Opens the unlock dialog with the panel's ticket cost. On success it reveals the panel and
    /// opens a panel dialog in UNLOCK mode, whose close restores the footer buttons and the back
    /// key. The second callback restores them only when opencomplete is still false, leaving that
    /// to the panel dialog otherwise.
    /// </summary>
    public void OnComicMaskTap(GameObject _maskgo, GameObject _komago)
    {
        ////////// チュートリアル中は処理をしない { //////////
        if(IsTutorial())
        {
            return;
        }
        ////////// チュートリアル中は処理をしない } //////////
        if(mDisableBackKey)
        {
            return;
        }
        if(mClosing || mLoading)
        {
            return;
        }

        int komaid = ComicUtil.GetKomaIDFromGameObjectName(_komago.name);
        if(komaid != -1)
        {
            mFooter.SetDisplayClose(false);
            mFooter.SetDisplayPage(false);
            mDisableBackKey = true;
            bool opencomplete = false;
            Dialog_ComicKomaUnlock.Create(
                    this.transform,
                    30,
                    mPageComicDatas[komaid].UnlockTicketNum,
                    mComicID,
                    komaid,
                    () =>
                    {
                        opencomplete = true;
                        UnlockKomaDisplay(komaid);
                        UISprite maskspco = _komago.GetComponent<UISprite>();
                        Dialog_ComicKoma.Create(
                                this.transform,
                                30,
                                mComicID,
                                komaid,
                                this,
                                mComicView,
                                Dialog_ComicKoma.MODE.UNLOCK,
                                (()=>
                                {
                                    mFooter.SetDisplayClose(true);
                                    mFooter.SetDisplayPage(true);
                                    mDisableBackKey = false;
                                })
                                );
                    },
                    ()=>
                    {
                        if(!opencomplete)
                        {
                            mFooter.SetDisplayClose(true);
                            mFooter.SetDisplayPage(true);
                            mDisableBackKey = false;
                        }
                    }
                    );
        }
    }

    private void InitDisp()
    {
        InitSprites();
        InitButtons();
        InitLabels();

        RegistAtlasToSDGraphics();
    }
    
    /// <summary>
    /// Plays the negative sound and closes the dialog, unless input is blocked, a tutorial runs,
    /// the dialog is gone or the Cancel button's collider is disabled. mClosing then stops all
    /// further tap handling.
    /// </summary>
    private void DidTapClose()
    {
        if(mDisableBackKey)
        {
            return;
        }
        if(IsTutorial())
        {
            return;
        }
        if(dialog == null)
        {
            return;
        }
        if((Buttons != null) && (Buttons["Cancel"].GetComponent<Collider>().enabled == false))
        {
            return;
        }
        
        SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1F);
        IsEnableButtons = false;
        mClosing = true;
        dialog.Close();
    }

    /// <summary>
    /// Entry point for the footer return button and the back key; it ignores taps during tutorials,
    /// loading and closing, then leaves the remaining checks to DidTapClose.
    /// </summary>
    private void OnFooterReturnButton()
    {
        ////////// チュートリアル中は処理をしない { //////////
        if(IsTutorial())
        {
            return;
        }
        ////////// チュートリアル中は処理をしない } //////////
        if(mClosing || mLoading)
        {
            return;
        }
        DidTapClose();
    }

    /// <summary>
    /// Opens the page list window, and a non-null mWindow_ComicPageList prevents a second one.
    /// While it is open the back key is blocked and the footer return button closes the window.
    /// Picking an entry calls Change and moves the window's selection. The window's close callback
    /// rebinds OnFooterReturnButton, restores the buttons and the back key and clears the
    /// reference.
    /// </summary>
    private void OnFooterPageButton()
    {
        ////////// チュートリアル中は処理をしない { //////////
        if(IsTutorial())
        {
            return;
        }
        ////////// チュートリアル中は処理をしない } //////////
        if(mClosing || mLoading)
        {
            return;
        }
        if(mFailed)
        {
            return;
        }
        if(mWindow_ComicPageList != null)
        {
            return;
        }
        SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_PUSH, -1, 1F);
        mDisableBackKey = true;
        mFooter.SetReturnCallback((()=>
            {
                mWindow_ComicPageList.Close(true);
                // Cleared right after requesting close, so further return taps do nothing until
                // the window's close callback rebinds OnFooterReturnButton.
                mFooter.SetReturnCallback(null);
            }));
        mFooter.SetDisplayClose(true);
        mFooter.SetDisplayPage(false);
        mWindow_ComicPageList = Window_ComicPageList.Create(mFooter.transform.parent, ((int comicid)=>
        {
            Change(comicid);
            mWindow_ComicPageList.ChangeSelectItem(comicid);
        }), ()=>
        {
            mFooter.SetReturnCallback(OnFooterReturnButton);
            mFooter.SetDisplayClose(true);
            mFooter.SetDisplayPage(true);
            mWindow_ComicPageList = null;
            mDisableBackKey = false;
        }, 115, mComicID);
    }

    //----------------------------------
    // チュートリアル
    //----------------------------------
    private bool IsTutorial()
    {
        return mTutorial != Def.TUTORIAL_INDEX.NONE;
    }
    
    /// <summary>
    /// Records the step, starts it in the game's tutorial system and shows a message dialog
    /// configured from Def.TUTORIAL_START_DATA for that step. The local dialog is that message, not
    /// the DialogBase field, and its close calls OnTutorialFinished.
    /// </summary>
    private void TutorialStart(Def.TUTORIAL_INDEX index)
    {
        mTutorial = index;
        SingletonMonoBehaviour<GameMain>.Instance.mTutorial.TutorialStart(index);
        GameObject tutMsg = Util.CreateGameObject("TutMessageDialog", this.transform.parent.gameObject);
        TutorialMessageDialog dialog = tutMsg.AddComponent<TutorialMessageDialog>();
        dialog.Init(index, Def.TUTORIAL_START_DATA[(int)index].dialogOfsY, -90F, Def.TUTORIAL_START_DATA[(int)index].showSkip, Def.TUTORIAL_START_DATA[(int)index].isNext(), false);
        dialog.SetDarkFilterFlag(false);
        dialog.SetBaseDepth(120);
        dialog.SetClosedCallback(OnTutorialFinished);
    }
    
    /// <summary>
    /// Marks the step complete, and on skip replaces index with what TutorialSkip returns.
    /// COMICLIST_0 leads to 1, 1 to 2 and 2 to 3. Any other resulting index, such as finishing
    /// COMICLIST_3, ends the tutorial, re-enables buttons and the back key and saves player data.
    /// </summary>
    public void OnTutorialFinished(Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem)
    {
        SingletonMonoBehaviour<GameMain>.Instance.mTutorial.TutorialComplete(index);

        if(selectItem == TutorialMessageDialog.SELECT_ITEM.SKIP)
        {
            index = SingletonMonoBehaviour<GameMain>.Instance.mTutorial.TutorialSkip(index);
        }
        if(index == Def.TUTORIAL_INDEX.COMICLIST_0)
        {
            TutorialStart(Def.TUTORIAL_INDEX.COMICLIST_1);
        }
        else if(index == Def.TUTORIAL_INDEX.COMICLIST_1)
        {
            TutorialStart(Def.TUTORIAL_INDEX.COMICLIST_2);
        }
        else if(index == Def.TUTORIAL_INDEX.COMICLIST_2)
        {
            TutorialStart(Def.TUTORIAL_INDEX.COMICLIST_3);
        }
        else
        {
            mTutorial = Def.TUTORIAL_INDEX.NONE;
            IsEnableButtons = true;
            mDisableBackKey = false;;
            SingletonMonoBehaviour<GameMain>.Instance.SavePlayerData();
        }
    }
    
    /// <summary>
    /// A panel is open when it costs zero tickets or the player has unlocked it; _komaid indexes
    /// the current page's mPageComicDatas.
    /// </summary>
    public bool IsKomaOpen(int _comicid, int _komaid)
    {
        return (mPageComicDatas[_komaid].UnlockTicketNum == 0) || SingletonMonoBehaviour<GameMain>.Instance.mPlayer.UnlockComic.IsUnlocked(_comicid, _komaid);
    }
    
    public bool IsAllKomaOpen(int _comicid)
    {
        return SingletonMonoBehaviour<GameMain>.Instance.mPlayer.UnlockComic.IsAllUnlocked(_comicid);
    }
}
