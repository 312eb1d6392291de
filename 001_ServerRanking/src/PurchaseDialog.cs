/*
 * Runs an in-app purchase dialog as a state machine in PuchaseUpdate, which is meant to be called
 * repeatedly. It fetches game and campaign info, requests store product data, buys and consumes
 * the chosen item, credits currency and shows result or error dialogs. Billing callbacks that
 * InitManager registers on PurchaseManager.instance do not drive the flow themselves. They set
 * shared flags (isSucess, isGetItems, isFailProducts, failKind, consumeProcCnt) that the state
 * machine polls, and a named coroutine sets isTimeout. Button handlers only record a selection and
 * are ignored while a purchase, a product query or a sub-dialog is active. When OnCloseFinished
 * runs, it reports PCO display data, invokes the close callback and destroys the GameObject.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

/// <summary>
/// Sub-dialogs are hosted on the front panel that BuildDialog creates under this GameObject's
/// parent. That panel is removed in OnDestroy, so destroying this GameObject in OnCloseFinished
/// tears down the whole dialog tree.
/// </summary>
public class PurchaseDialog : MonoBehaviour
{
    public const string IAP_ORDER_ID_UNITY = "UNITY EDITOR";
    /// <summary>
    /// PuchaseUpdate writes this into OrderID when GameMain.SDCHEAT makes it credit the item
    /// directly, without going through the store.
    /// </summary>
    public const string IAP_ORDER_ID_DEBUG = "DEBUG";
    /// <summary>
    /// OCPSucceededEvent writes this and the next two constants into the purchase info when the
    /// consume finished sooner than GameMain.PurchaseLimit milliseconds after PurchaseProduct was
    /// called.
    /// </summary>
    public const int IAP_CHEAT_NO = 255;
    public const string IAP_CHEAT_ORDER_NAME = "CHEAT_ITEM";
    public const string IAP_CHEAT_ORDER_ID = "CHEAT_ORDER";

    /// <summary>
    /// These are values of gamestate. The unnamed hex literals in PuchaseUpdate are its other
    /// steps. A named state plus 0x1000 is its waiting step: for example, STATE_FAIL (0x800000)
    /// opens the error dialog, and 0x801000 polls until that dialog is closed.
    /// </summary>
    private const int STATE_NONE = 0;
    private const int STATE_COMPLETE = 0x200000;
    private const int STATE_USE = 0x300000;
    private const int STATE_TRANSFERCODE = 0x600000;
    private const int STATE_FAIL = 0x800000;
    private const int STATE_FAIL_CLOSE = 0x900000;
    private const int STATE_FAIL_CS = 0xA00000;
    private const int STATE_REWARD = 0xA00000;
    private const int STATE_REWARD_ADWAYS = 0xB00000;
    private const int STATE_MOREINFO = 0x1000000;
    private const int STATE_AIDREQUEST = 0x2000000;
    private const int STATE_SD_UPDOWN = 0x20000000;
    public const int STATE_DIALOG = 0x40000000;
    public const int STATE_COM = 0x50000000;
    /// <summary>
    /// The value starts at 0, so the first PuchaseUpdate call begins by fetching game info.
    /// </summary>
    private int gamestate = 0;
    /// <summary>
    /// This is the state entered after the error dialog closes. Errors that happen before the item
    /// list is usable set STATE_FAIL_CLOSE, which closes the whole dialog. Errors during a purchase
    /// set 0x800, which returns to the idle item list.
    /// </summary>
    private int nextgamestate_fail;

    /// <summary>
    /// The order of these members matters, because (int)failKind indexes failTextTbl. A new member
    /// needs a table entry at the same position.
    /// </summary>
    public enum FAILKIND
    {
        NO,
        FAIL,
        CANCEL,
        MAXOVER,
        TIME,
        PARETNAL_CTRL,
        FAIL_PRODUCTS,
        FAIL_GETCAMPAIGN,
    };

    public const float TIMEOUT_TIME = 30.0f;
    /// <summary>
    /// Timeout in seconds for RequestPurchaseData. OQInventorySucceededEvent also uses it when it
    /// restarts the timeout for restore consumes.
    /// </summary>
    private const float REQIAPDATA_TIMEOUT_TIME = 15.0f;
    /// <summary>
    /// Timeout in seconds for the game-info request made in state 0.
    /// </summary>
    private const float GETCAMPAIGN_TIMEOUT_TIME = 10.0f;

    /// <summary>
    /// This is the state to resume in after STATE_DIALOG closes or the SD up/down animation ends.
    /// Both paths share this field, so only one of them can be pending at a time.
    /// </summary>
    private int dialognextgamestate;

    /// <summary>
    /// Set by AddGem to the balance before and after the credit. IsUpdateGem compares the two
    /// values, and InitGem zeroes both.
    /// </summary>
    public int oldSD;
    public int resultSD;

    public bool sheetUpDownEnd;
    public bool saveRequest;

    /// <summary>
    /// Invoked once in OnCloseFinished, just before the GameObject is destroyed.
    /// </summary>
    private PurchaseDialog.OnDialogClosed mCallback;

    public enum ITEMKIND
    {
        DOLLAR,
        REWARD_NOAH,
        REWARD_ADWAYS,
    };

    /// <summary>
    /// Localization keys, looked up in STATE_FAIL by (int)failKind. NO and FAIL share a key, so a
    /// failure raised only by a timeout still gets a network message.
    /// </summary>
    public readonly string[] failTextTbl = new string[]
	{
		"Purchase fail network"                 , // NO
		"Purchase fail network"                 , // FAIL
		"Purchase cancel"                       , // CANCEL
		"Cant Purchase Max SD"                  , // MAXOVER
		"Cant Purchase in continuity"           , // TIME
		"ParentalControl"                       , // PARETNAL_CTRL
		"Purchase fail products"                , // FAIL_PRODUCTS
		"Purchase fail products"                , // FAIL_GETCAMPAIGN
	};

    /// <summary>
    /// Created in STATE_SD_UPDOWN and destroyed once endAnimed reports true.
    /// </summary>
    private SDUpDownDialog mSDUpDownDialog;

    /// <summary>
    /// Set by InnerOnProcessPushed. A non-null value seen in state 0x1000 starts a purchase, and
    /// state 0x800 clears it.
    /// </summary>
    public PItem selectPItem;
    /// <summary>
    /// When true, state 0x201000 restarts from state 0 and refetches game info after a purchase.
    /// </summary>
    private bool requestAfterAct;
    private PCOSaleEntry mPcoSaleItem;

    /// <summary>
    /// Set true by RequestPurchaseData and cleared by FinishOQInventory or OQInventoryFailedEvent.
    /// While it is true, every button handler returns early.
    /// </summary>
    public bool productsConfirming;
    /// <summary>
    /// Set true on selection and cleared in states 0x800 and 0x200C00. While it is true, new taps
    /// and STATE_FAIL_CLOSE are blocked.
    /// </summary>
    public bool purchasing;
    /// <summary>
    /// True while the transfer-code screen is open. The screen's closed callback clears it.
    /// </summary>
    public bool dispTranceferCode;
    /// <summary>
    /// Set true only by OCPSucceededEvent when the last consume of a normal purchase credits the
    /// item. STATE_COMPLETE reads it to choose between its two waits.
    /// </summary>
    public bool purchased;
    public int resultflag = 0;

    /// <summary>
    /// Set only by OnTimeOut. StartCheckTimeOut and StopCheckTimeOut reset it.
    /// </summary>
    public bool isTimeout = false;
    /// <summary>
    /// FinishOQInventory sets this true only when the store returned SKU info. If the SKU list is
    /// empty, neither this nor isFailProducts is set, so state 0x100 keeps waiting until the
    /// timeout fires.
    /// </summary>
    public bool isGetItems = false;
    public bool isConnnection = false;
    /// <summary>
    /// OPSucceededEvent sets this when the store accepts the purchase. State 0x3000 resets it
    /// before consuming, and the final consume callback sets it again to signal completion.
    /// </summary>
    public bool isSucess = false;
    public bool isFailProducts = false;
    /// <summary>
    /// Holds the return value of Server_GetGameInfoGem. False sends state 0x10 straight to the
    /// failure path without waiting for the timeout.
    /// </summary>
    public bool isGetCampaign = false;

    /// <summary>
    /// Holds realtimeSinceStartup from the moment PurchaseProduct was called. State 0x2000 sets it
    /// to -1 first, and a negative value leaves processTime at 0 in OCPSucceededEvent.
    /// </summary>
    float PurchaseStartTime;

    /// <summary>
    /// Item IDs that OPSucceededEvent reported. State 0x3000 passes them to ConsumeProducts, and
    /// their count becomes consumeProcCnt.
    /// </summary>
    string[] successItemID = null;

    private GameStateMain mGameStateMain;
    /// <summary>
    /// Only assigned when the current game state is a GameStateMap, so OnCloseStart restores the
    /// ranking display only if OnOpenStart hid it.
    /// </summary>
    private GameStateMap mGameStateMap;

    /// <summary>
    /// The visible item list built in BuildDialog. Its button and open/close callbacks route back
    /// into this class.
    /// </summary>
    private Dialog_Purchase mPurchaseDialog;

    /// <summary>
    /// A non-null value here or in mConfirmDialog means a sub-dialog is open, and the button guards
    /// refuse input. Their closed callbacks set the fields back to null, which is also what the
    /// STATE_DIALOG and STATE_FAIL wait steps poll for.
    /// </summary>
    private WebViewDialog mSpecifiedCommercialDialog;
    private ConfirmDialog mConfirmDialog;
    
    /// <summary>
    /// Holds every sub-dialog, so they draw above the purchase dialog.
    /// </summary>
    private GameObject mFrontUIPanelGO = null;


    /// <summary>
    /// Items bought through the normal purchase path in this instance; restored items are not
    /// added. The list is created in Start, so Purchased reports false before Start runs.
    /// </summary>
    public List<PItem> PurchasedItems { get; private set; }

    public bool Purchased
    {
        get
        {
            return (PurchasedItems != null && PurchasedItems.Count > 0);
        }
    }

    /// <summary>
    /// Restarts the accumulator that CheckTickWait adds Time.deltaTime to on each call.
    /// </summary>
    protected virtual void SetTickWait(float _time)
    {
        this.duration = 0.0f;
        this.waittime = _time;

    }


    /// <summary>
    /// Returns true once the accumulated time exceeds the wait. With a 0.001 second wait at 60 fps,
    /// deltaTime is about 0.0167, so the first call after SetTickWait already passes.
    /// </summary>
    protected virtual bool CheckTickWait()
    {
        this.duration += Time.deltaTime;
        return this.duration > this.waittime;


    }

    /// <summary>
    /// The coroutine is started by name because Unity's StopCoroutine(string) only stops coroutines
    /// started that way. Stopping first keeps a single timeout running, with isTimeout reset.
    /// </summary>
    public void StartCheckTimeOut(float _time)
    {
        JALTAROLog.I("StartCheckTimeOut");
        StopCoroutine("OnTimeOut");
        this.isTimeout = false;
        StartCoroutine("OnTimeOut", _time);
    }

    public void StopCheckTimeOut()
    {
        StopCoroutine("OnTimeOut");
        this.isTimeout = false;
    }

    /// <summary>
    /// Only raises the flag. The state machine decides what a timeout means in its current step.
    /// </summary>
    public IEnumerator OnTimeOut(float _time)
    {
        yield return new WaitForSeconds(_time);
        this.isTimeout = true;
        JALTAROLog.I("OnTimeOut");
    }

    #region Android
    /// <summary>
    /// Each handler is assigned, not added, so this instance replaces whatever handlers were
    /// registered before.
    /// </summary>
    public void InitManager()
    {
        PurchaseManager.instance.onBillingSupportedEventFunc = OBSupportedEvent;
        PurchaseManager.instance.onBillingNotSupportedEventFunc = OBNotSupportedEvent;
        PurchaseManager.instance.onQueryInventorySucceededEventFunc = OQInventorySucceededEvent;
        PurchaseManager.instance.onQueryInventoryFailedEventFunc = OQInventoryFailedEvent;
        PurchaseManager.instance.onPurchaseCompleteAwaitingVerificationEventFunc = OPCompleteAwaitingVerificationEvent;
        PurchaseManager.instance.onPurchaseSucceededEventFunc = OPSucceededEvent;
        PurchaseManager.instance.onPurchaseFailedEventFunc = OPFailedEvent;
        PurchaseManager.instance.onConsumePurchaseSucceededEventFunc = OCPSucceededEvent;
        PurchaseManager.instance.onConsumePurchaseFailedEventFunc = OCPFailedEvent;
    }

    public void CleanupManager()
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

    /// <summary>
    /// True while purchases left over from an earlier session are being restored. In that mode
    /// OCPSucceededEvent credits through AddGem without touching PurchasedItems, and the last
    /// consume calls FinishOQInventory instead of marking a purchase complete.
    /// </summary>
    private bool isPendingTransactionProc = false;
    /// <summary>
    /// Counts consume callbacks still outstanding. Every success or failure callback decrements it,
    /// and the callback that drives it to 0 or below finishes the batch. For example, with 3
    /// products the third callback finishes.
    /// </summary>
    private int consumeProcCnt;

    private void OBSupportedEvent()
    {
        JALTAROLog.I("OBSupportedEvent : ");
    }

    private void OBNotSupportedEvent(string _s0)
    {
        JALTAROLog.I("OBNotSupportedEvent : _s0 = " + _s0);
    }

    /// <summary>
    /// _l0 holds owned but unconsumed purchases. A non-empty list is converted and consumed as a
    /// restore. An empty list falls back to the local PurchaseLog, and a null list ends the query
    /// at once. Every branch ends in FinishOQInventory, either directly or after the last consume
    /// callback.
    /// </summary>
    private void OQInventorySucceededEvent(List<GooglePurchase> _l0, List<GoogleSkuInfo> _l1)
    {
        JALTAROLog.I("OQInventorySucceededEvent : start");

        for (int i = 0; _l0 != null && i < _l0.Count; i++)
        {
            JALTAROLog.I("_l0[" + i + "] = " + _l0[i]);
        }

        if (_l0 != null)
        {
            if (_l0.Count > 0)
            {
                isPendingTransactionProc = true;

                // On success, the timeout is restarted so the restore consumes get a fresh
                // REQIAPDATA_TIMEOUT_TIME window. consumeProcCnt is set to the number of IDs sent.
                PurchaseManager.instance.PurchaseSuccessProc(_l0,
                    (List<PItem> itemList) =>
                    {
                        StopCheckTimeOut();
                        StartCheckTimeOut(REQIAPDATA_TIMEOUT_TIME);

                        // 消費
                        var ids = itemList.Select(i => i.itemID).ToArray();
                        PurchaseManager.instance.ConsumeProducts(ids);
                        consumeProcCnt = ids.Length;
                    },
                    (string error) =>
                    {
                        JALTAROLog.I("OQInventorySucceededEvent : error restore : " + error);
                        FinishOQInventory();
                    });
            }
            else
            {
                // 決済はできているが「消費処理ができていない」商品が存在するかチェックし、存在した場合は再度消費処理を試みる。
                DateTime IAP_V7_DATE = new DateTime(2017, 6, 1, 0, 0, 0);
                // The 6 is only an initial capacity; any number of keys can be collected.
                List<string> KeyList = new List<string>(6);

                foreach (KeyValuePair<string, PurchaseLog.PLog> kvp in PurchaseManager.LogData.Logs)
                {
                    if (kvp.Value.purchaseState == (int)PurchaseLog.PLog.State.PURCHASED &&
                        DateTimeUtil.JavaTimeStampToDateTime(kvp.Value.purchaseTime) > IAP_V7_DATE)
                    {
                        KeyList.Add(kvp.Key);
                    }
                }

                if (KeyList.Count > 0)
                {
                    JALTAROLog.I(String.Format("OQInventorySucceededEvent : Retry from PurchaseLog : count = {0}, Order ID = {1}", KeyList.Count, String.Join(",", KeyList.ToArray())));

                    isPendingTransactionProc = true;
                    // The count is set before the events are replayed so that each replay
                    // decrements it. With 2 keys, the second event brings it to 0 and calls
                    // FinishOQInventory.
                    consumeProcCnt = KeyList.Count;

                    foreach (string key in KeyList)
                    {
                        PurchaseManager.instance.InvokeConsumePurchaseSucceededEvent(PurchaseManager.LogData.Logs[key]);
                    }
                }
                else
                {
                    // 未処理商品なし
                    FinishOQInventory();
                }
            }
        }
        else
        {
            // 未処理商品なし
            FinishOQInventory();
        }
    }

    /// <summary>
    /// Ends the restore phase and unblocks the buttons. Items count as available only if SKU info
    /// arrived; otherwise state 0x100 waits for the timeout.
    /// </summary>
    private void FinishOQInventory()
    {
        isPendingTransactionProc = false;

        if (PurchaseManager.instance.googleSkuInfos != null && PurchaseManager.instance.googleSkuInfos.Count > 0)
        {
            isGetItems = true;
        }

        productsConfirming = false;
    }

    /// <summary>
    /// State 0x100 or 0x1600 sees isFailProducts and routes to STATE_FAIL.
    /// </summary>
    private void OQInventoryFailedEvent(string _s0)
    {
        JALTAROLog.I("OQInventoryFailedEvent : _s0 = " + _s0);
        isFailProducts = true;
        productsConfirming = false;
    }

    private void OPCompleteAwaitingVerificationEvent(string _s0, string _s1)
    {
        JALTAROLog.I("OPCompleteAwaitingVerificationEvent : _s0 = " + _s0 + " : _s1 = " + _s1);
    }

    /// <summary>
    /// The store accepted the purchase. Recording the IDs and setting isSucess lets state 0x3000
    /// start consuming. An empty or null list is handled as a purchase failure.
    /// </summary>
    private void OPSucceededEvent(List<PItem> _plist)
    {
        JALTAROLog.I("OPSucceededEvent : ");

        if (_plist == null || _plist.Count <= 0)
        {
            OPFailedEvent("Error : Empty PItem list");
            return;
        }

        isConnnection = false;
        isSucess = true;

        successItemID = new string[_plist.Count];
        int i = 0;
        foreach (PItem item in _plist) {
            successItemID[i] = item.itemID;
            i++;
        }

    }

    /// <summary>
    /// Setting failKind makes state 0x3000 or 0x4000 branch to STATE_FAIL and then back to the idle
    /// state 0x800.
    /// </summary>
    private void OPFailedEvent(string _s0)
    {
        JALTAROLog.I("OPFailedEvent : __s0 = " + _s0);
        isConnnection = false;
        isSucess = false;
        successItemID = null;
        failKind = FAILKIND.FAIL;
    }

    /// <summary>
    /// Runs once per consumed product. A _state of 0 takes the credit path; any other value
    /// decrements the counter and, outside a restore, reports CANCEL. processTime is the number of
    /// whole milliseconds since PurchaseProduct: a start at 100.0 s and a callback at 102.5 s gives
    /// 2500.
    /// </summary>
    private void OCPSucceededEvent(GooglePurchase _gp, int _state, PItem item)
    {
        JALTAROLog.I("OCPSucceededEvent : item = " + item);
        if (_state == 0)
        {
            long processTime = 0;

            if (PurchaseStartTime >= 0.0f)
            {
                processTime = Mathf.FloorToInt((Time.realtimeSinceStartup - PurchaseStartTime) * 1000);
            }

            // Every consume with _state 0 counts toward the rate limit that state 0x2000 checks
            // against PURCHASE_MAX_SEQUENCE_COUNT.
            ++GameMain.PurchaseSequenceCount;
            JALTAROLog.I("OCPSucceededEvent : processTime = " + processTime + " : GameMain.PurchaseLimit = " + GameMain.PurchaseLimit);
            // Only consumes that took at least GameMain.PurchaseLimit milliseconds credit the
            // player.
            if (processTime >= GameMain.PurchaseLimit)
            {

                GameMain.PurchaseInfo info = GameMain.MakePurchaseInfoAndroid(_gp, item, itemKind);
                
                GameMain.SetPurchase(info, processTime);
                if (isPendingTransactionProc == true)
                {
                    //リストア処理
                    AddGem(item);
                }
                else
                {
                    // A normal purchase credits selectPItem, the item the player chose, once for
                    // each consumed product, and adds it to PurchasedItems.
                    AddPurchaseItem(selectPItem);
                }

                // The last outstanding consume decides the outcome. In a restore it closes the
                // inventory phase. In a purchase it sets isSucess, which state 0x4000 turns into
                // STATE_COMPLETE.
                if (--consumeProcCnt <= 0)
                {
                    if (isPendingTransactionProc == true)
                    {
                        FinishOQInventory();
                    }
                    else
                    {
                        purchased = true;

                        isConnnection = false;
                        isSucess = true;
                        Server.ManualConnecting = false;
                    }
                }
            }
            else
            {
                // In this branch nothing is credited. The counter is still decremented, a normal
                // purchase is reported as FAIL, and the purchase info is sent with its IAPNo,
                // OrderName and OrderID replaced.
                JALTAROLog.I("OCPSucceededEvent : CHEAT");
                if (--consumeProcCnt <= 0)
                {
                    if (isPendingTransactionProc == true)
                    {
                        FinishOQInventory();
                    }
                    else
                    {
                        isConnnection = false;
                        isSucess = false;
                        Server.ManualConnecting = false;
                        failKind = FAILKIND.FAIL;
                    }
                }
                var info = GameMain.MakePurchaseInfoAndroid(_gp, item, itemKind);
                if (info != null)
                {
                    info.IAPNo = IAP_CHEAT_NO;
                    info.OrderName = IAP_CHEAT_ORDER_NAME;
                    info.OrderID = IAP_CHEAT_ORDER_ID;
                }
                GameMain.SetPurchase(info, processTime);
            }
        }
        else
        {
            if (--consumeProcCnt <= 0)
            {
                if (isPendingTransactionProc == true)
                {
                    FinishOQInventory();
                }
                else
                {
                    isConnnection = false;
                    isSucess = false;
                    Server.ManualConnecting = false;
                    failKind = FAILKIND.CANCEL;
                }
            }
        }
    }

    /// <summary>
    /// A failed consume counts toward consumeProcCnt like a success does, so one failure in a batch
    /// does not stall the batch.
    /// </summary>
    private void OCPFailedEvent(string _s0)
    {
        JALTAROLog.I("OCPFailedEvent : _s0 = " + _s0);

        if (--consumeProcCnt <= 0)
        {
            if (isPendingTransactionProc == true)
            {
                FinishOQInventory();
            }
            else
            {
                isConnnection = false;
                isSucess = false;
                Server.ManualConnecting = false;
                failKind = FAILKIND.FAIL;
            }
        }
    }
    #endregion

    /// <summary>
    /// A one-shot flag. The next pass through state 0x800 updates ForceDispPurchace and clears it.
    /// </summary>
    public void SetForceDispFlag()
    {
        mForceDisp = true;
    }

    /// <summary>
    /// Must be called before Start, because BuildDialog passes mBaseDepth to
    /// Dialog_Purchase.Create. Sub-dialogs are placed at +20 and +30 from it.
    /// </summary>
    public void SetBaseDepth(int depth)
    {
        mBaseDepth = depth;
    }

    /// <summary>
    /// Clears IsNeedResumeServerConnect for as long as the dialog exists; OnDestroy sets it back to
    /// true.
    /// </summary>
    public void Awake()
    {
        GameObject gameStateMainGO = GameObject.Find("GameStateMain");
        if (gameStateMainGO != null)
        {
            mGameStateMain = gameStateMainGO.GetComponent<GameStateMain>();
        }
        else
        {
            mGameStateMain = null;
        }

        transform.position = Vector3.zero;

        SingletonMonoBehaviour<GameMain>.Instance.IsNeedResumeServerConnect = false;
    }

    /// <summary>
    /// CleanupManager then InitManager points every billing callback at this instance.
    /// PurchasedItems and mGame are ready before BuildDialog, whose callbacks use them.
    /// </summary>
    public void Start()
    {
        CleanupManager();
        InitManager();

        PurchasedItems = new List<PItem>();

        mGame = SingletonMonoBehaviour<GameMain>.Instance;

        BuildDialog();

    }

    public void OnDestroy()
    {
        if (mFrontUIPanelGO != null)
        {
            SDGraphics.SafeDestroy(mFrontUIPanelGO.gameObject);
            mFrontUIPanelGO = null;
        }

        SingletonMonoBehaviour<GameMain>.Instance.IsNeedResumeServerConnect = true;
    }

    public void Init()
    {
    }

    private bool mForceDisp = false;
    /// <summary>
    /// Passed to CreatePurchaseItem on every rebuild of the list. State 0x201000 sets it false
    /// after buying a PCO with at most one remaining, and nothing here sets it true again.
    /// </summary>
    private bool mPcoEnable = true;

    public FAILKIND failKind;
    /// <summary>
    /// Forwarded unchanged to GameMain.MakePurchaseInfo and MakePurchaseInfoAndroid.
    /// </summary>
    public int itemKind;
    private GameMain mGame;
    /// <summary>
    /// Set by CheckPurchasedPCO when a PCO item was bought. OnCloseFinished reports the flag and
    /// the time to ServerCram.
    /// </summary>
    private bool mbParchecedPco;
    private DateTime? mParchecedPcoTime;
    /// <summary>
    /// Holds the result of PCOItems.AddItem in AddGem and selects the success message in state
    /// 0x200C00. AddPurchaseItem and that state clear it.
    /// </summary>
    private bool mbOverHeart;
    /// <summary>
    /// GoToStateDialog writes these, and STATE_DIALOG reads them.
    /// </summary>
    private string dialogtitle = string.Empty;
    private string dialogtext = string.Empty;
    private int mBaseDepth = 60;

    /// <summary>
    /// Walks EventInfo, campaign_sales and ggcp, returning false at the first null. ggcp is written
    /// only on true, and callers pass null, so on false it stays null.
    /// </summary>
    public bool HasGemCampaign(ref GemCampaignSale ggcp)
    {
        if (GameMain.EventInfo == null)
        {
            return false;
        }
        if (GameMain.EventInfo.campaign_sales == null)
        {
            return false;
        }
        if (GameMain.EventInfo.campaign_sales.ggcp == null)
        {
            return false;
        }
        ggcp = GameMain.EventInfo.campaign_sales.ggcp;
        return true;
    }

    /// <summary>
    /// The panel is created under the parent with sortingOrder and depth both at
    /// SORTINGORDER_PURCHASEDIALOG + 20, so sub-dialogs placed on it draw above the purchase
    /// dialog.
    /// </summary>
    public void BuildDialog()
    {
        JALTAROLog.I("PurchaseDialog BuildDialog");

        GameObject dialogPanelObj = Util.CreateGameObject("FrontPanel", gameObject.transform.parent.gameObject);
        UIPanel dialogPanel = dialogPanelObj.AddComponent<UIPanel>();
        dialogPanel.sortingOrder = Def.SORTINGORDER_PURCHASEDIALOG + 20;
        dialogPanel.depth = Def.SORTINGORDER_PURCHASEDIALOG + 20;
        mFrontUIPanelGO = dialogPanelObj;


        mPurchaseDialog = Dialog_Purchase.Create(transform, this, mBaseDepth, OnOpenStart, OnOpenFinished, OnCloseStart, OnProcessPushed, OnSpecifiedCommercialButton, OnCancelPushed, OnCloseFinished);
    }

    /// <summary>
    /// Hides the map's social ranking, keyed by this type's full name. OnCloseStart uses the same
    /// key to show it again.
    /// </summary>
    private void OnOpenStart()
    {
        if ((mGameStateMain != null) && (mGameStateMain.mGameState is GameStateMap))
        {
            mGameStateMap = mGameStateMain.mGameState as GameStateMap;
            mGameStateMap.SocialRankingDisappear(GetType().FullName);
        }
    }

    /// <summary>
    /// Counts one more entry into the dialog while a gem campaign with an ID above 0 is active.
    /// State 0x800 resets the count to 1 when a newer campaign ID arrives.
    /// </summary>
    private void OnOpenFinished()
    {
        GemCampaignSale ggcp = null;
        if (HasGemCampaign(ref ggcp))
        {
            if (ggcp.GetGemCampaignID() > 0)
            {
                mGame.mPlayer.GemCpEnterNum += 1;
            }
        }
    }

    private void OnCloseStart()
    {
        if (mGameStateMap != null)
        {
            mGameStateMap.SocialRankingAppear(GetType().FullName);
        }
    }

    /// <summary>
    /// Reports only when the dialog showed a PCO. Times are sent as Unix seconds cast to int. A
    /// missing start or end time is sent as 0, and the purchase time falls back to now when no PCO
    /// was bought. The callback runs before the GameObject is destroyed.
    /// </summary>
    private void OnCloseFinished()
    {
        Server.ManualConnecting = false;
        if (mPurchaseDialog != null && mPurchaseDialog.mDispPcoIapID != null)
        {
            int startTime = 0;
            int parchseTime = 0;
            int endTime = 0;

            if (mPurchaseDialog.mPcoStartTime != null)
            {
                startTime = (int)DateTimeUtil.DateTimeToUnixTimeStamp((System.DateTime)mPurchaseDialog.mPcoStartTime);
            }

            if (mParchecedPcoTime != null)
            {
                parchseTime = (int)DateTimeUtil.DateTimeToUnixTimeStamp((System.DateTime)mParchecedPcoTime);
            }
            else
            {
                parchseTime = (int)DateTimeUtil.DateTimeToUnixTimeStamp(System.DateTime.Now);
            }

            if (mPurchaseDialog.mPcoEndTime != null)
            {
                endTime = (int)DateTimeUtil.DateTimeToUnixTimeStamp((System.DateTime)mPurchaseDialog.mPcoEndTime);
            }

            int pcoKind = (int)mPurchaseDialog.mDispPcoIapID;
            ServerCram.PCOEnter(pcoKind, mbParchecedPco ? 1 : 0, mGame.PurchasePlace, startTime, parchseTime, endTime, mGame.mPcoIapSegmentForCram, mGame.mPcoIapPurchaseForCram, mGame.mPcoArppuSegmentForCram, mGame.mPcoArppuForCram);
        }
        if (mCallback != null)
        {
            mCallback();
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Uses the same busy guard as the other handlers, so closing is refused during a purchase, a
    /// product query or while a sub-dialog is open.
    /// </summary>
    public void OnCancelPushed(GameObject go)
    {
        if (purchasing || dispTranceferCode || mConfirmDialog != null || productsConfirming || mSpecifiedCommercialDialog != null)
        {
            return;
        }
        mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);

        mPurchaseDialog.Close();
    }

    public void SetClosedCallback(OnDialogClosed callback)
    {
        mCallback = callback;
    }

    /// <summary>
    /// Opens a web view at mBaseDepth + 20 on the front panel. The URL is loaded later by a
    /// coroutine, once the view reports it is open.
    /// </summary>
    public void OnSpecifiedCommercialButton(GameObject go)
    {
        if (purchasing || dispTranceferCode || mConfirmDialog != null || productsConfirming || mSpecifiedCommercialDialog != null)
        {
            return;
        }

        GameObject dialog = Util.CreateGameObject("SpecifiedCommercialDialog", mFrontUIPanelGO);
        mSpecifiedCommercialDialog = dialog.AddComponent<WebViewDialog>();
        mSpecifiedCommercialDialog.Title = Localization.Get("Purchase_SpecifiedCommercial_Title");
        mSpecifiedCommercialDialog.SetClosedCallback(OnFundSettlementDialogClosed);
        mSpecifiedCommercialDialog.SetPageMovedCallback(OnFundSettlementDialogPageMoved);
        mSpecifiedCommercialDialog.SetBaseDepth(mBaseDepth + 20);
        StartCoroutine(FundSettlementDialogOpene());
    }

    /// <summary>
    /// Yields one frame at a time until the web view has finished opening, then loads the page.
    /// </summary>
    IEnumerator FundSettlementDialogOpene()
    {
        while (mSpecifiedCommercialDialog.IsOpend == false)
        {
            yield return 0;
        }
        mSpecifiedCommercialDialog.SetExternalSpawnMode(WebViewDialog.EXTERNAL_SPAWN_MODE.SPAWN_AT_OUT_OF_PAGE);
        mSpecifiedCommercialDialog.LoadURL(SingletonMonoBehaviour<Network>.Instance.SpecifiedCommercial_FileURL);
    }

    /// <summary>
    /// Also closes a pending retry dialog. Nulling the field re-enables the button handlers.
    /// </summary>
    private void OnFundSettlementDialogClosed()
    {
        if (mConfirmDialog != null)
        {
            mConfirmDialog.Close();
        }
        Destroy(mSpecifiedCommercialDialog.gameObject);
        mSpecifiedCommercialDialog = null;
    }

    /// <summary>
    /// On a load error, the web view is hidden and a retry/close dialog is shown at +30, above the
    /// view at +20. Retry reloads the page and close shuts the view. A later successful load closes
    /// any leftover error dialog and shows the view again.
    /// </summary>
    private void OnFundSettlementDialogPageMoved(bool first, bool error)
    {
        JALTAROLog.I("OnFundSettlementDialogPageMoved: " + first + "  " + error);
        if (error)
        {
            mSpecifiedCommercialDialog.ShowWebview(false);
            mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mFrontUIPanelGO).AddComponent<ConfirmDialog>();
            string message = String.Format(Localization.Get("Network_Error_Desc"));
            mConfirmDialog.Init(Localization.Get("Network_Error_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.RETRY_CLOSE, true);
            mConfirmDialog.SetClosedCallback(
                (ConfirmDialog.SELECT_ITEM item) =>
                {
                    if (mSpecifiedCommercialDialog != null)
                    {
                        if (item == ConfirmDialog.SELECT_ITEM.POSITIVE)
                        {
                            mSpecifiedCommercialDialog.Reload();
                        }
                        else if (item == ConfirmDialog.SELECT_ITEM.NEGATIVE)
                        {
                            mSpecifiedCommercialDialog.Close();
                        }
                    }
                    mConfirmDialog = null;
                }
            );
            mConfirmDialog.SetBaseDepth(mBaseDepth + 30);
        }
        else
        {
            if (mConfirmDialog != null)
            {
                mConfirmDialog.Close();
            }
            mSpecifiedCommercialDialog.ShowWebview(true);
        }
    }

    /// <summary>
    /// Before a purchase starts, it asks for confirmation if the item would duplicate something the
    /// player already has. That means an infinite-heart PCO while infinite life is active, or a
    /// wallpaper PCO whose wallpaper is already unlocked. Only the positive choice proceeds; any
    /// other choice just clears mConfirmDialog.
    /// </summary>
    public void OnProcessPushed(PItem _item, bool requestAfterAct)
    {
        if (_item == null)
        {
            return;
        }

        if (purchasing || dispTranceferCode || mConfirmDialog != null || productsConfirming || mSpecifiedCommercialDialog != null)
        {
            return;
        }
        mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);

        if (mGame.mPlayer.InfiniteLife && _item.pcoKind != PItem.PCO_KIND.NONE && PCOItems.GetPCOItems(_item.pcoKind).infiniteHeartSeconds > 0)
        {
            mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mFrontUIPanelGO).AddComponent<ConfirmDialog>();
            string message = String.Format(Localization.Get("Purchace_Duplication_InfiniteHeart_Desc"));
            mConfirmDialog.Init(Localization.Get("Purchace_Duplication_InfiniteHeart_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
            mConfirmDialog.SetFontsize(26);
            mConfirmDialog.SetOffsetMessageY(-20);
            mConfirmDialog.SetClosedCallback(
                (ConfirmDialog.SELECT_ITEM i) =>
                {
                    if (i == ConfirmDialog.SELECT_ITEM.POSITIVE)
                    {
                        InnerOnProcessPushed(_item, requestAfterAct);
                    }
                    else if (i == ConfirmDialog.SELECT_ITEM.NEGATIVE)
                    {
                    }
                    mConfirmDialog = null;
                }
            );
        }
        else if (PurchaceItemInfo.IsWallPaperPcoKind(_item.pcoKind) && mGame.mPlayer.IsWallpaperUnlock(PurchaceItemInfo.GetWallPaperPco_WallPaperID(_item.pcoKind)))
        {
            mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mFrontUIPanelGO).AddComponent<ConfirmDialog>();
            string message = String.Format(Localization.Get("Purchace_Duplication_WallPaper_Desc"));
            mConfirmDialog.Init(Localization.Get("Purchace_Duplication_WallPaper_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.CUSTOM_POSITIVE_AND_CLOSEBUTTON, DialogBase.DIALOG_SIZE.CUSTUM);

            mConfirmDialog.SetCustumDimention(560, 300, -100, -200);
            mConfirmDialog.SetCustomImage(25);

            mConfirmDialog.SetClosedCallback(
                (ConfirmDialog.SELECT_ITEM i) =>
                {
                    if (i == ConfirmDialog.SELECT_ITEM.POSITIVE)
                    {
                        InnerOnProcessPushed(_item, requestAfterAct);
                    }
                    else if (i == ConfirmDialog.SELECT_ITEM.NEGATIVE)
                    {
                    }
                    mConfirmDialog = null;
                }
            );
        }
        else
        {
            InnerOnProcessPushed(_item, requestAfterAct);
        }
    }

    /// <summary>
    /// Returns true exactly when the shared busy guard would let a button through.
    /// </summary>
    public bool IsDispWallPaperPreview()
    {
        if (purchasing || dispTranceferCode || mConfirmDialog != null || productsConfirming || mSpecifiedCommercialDialog != null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only records the choice. The purchase itself starts when state 0x1000 of PuchaseUpdate finds
    /// selectPItem set, and purchasing blocks further taps until then.
    /// </summary>
    private void InnerOnProcessPushed(PItem _item, bool requestAfterAct) {
        selectPItem = _item;
        this.requestAfterAct = requestAfterAct;
        purchasing = true;
    }

    /// <summary>
    /// Nulling the field is the signal the STATE_DIALOG and STATE_FAIL wait steps poll for.
    /// </summary>
    public void OnCommonDialogClosed(ConfirmDialog.SELECT_ITEM item)
    {
        mConfirmDialog = null;
    }

    public void OnErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
    {
        mConfirmDialog = null;
    }

    /// <summary>
    /// The out parameters are always assigned by TryGetIAPCampaign, so their initial values are
    /// discarded. On failure the item falls back to amount 0 and its original icon. The return
    /// value tells whether a campaign applies.
    /// </summary>
    public bool CalcCampaignPItem(ref PItem _item)
    {
        if (_item == null)
        {
            return false;
        }

        // IAPカンペーン
        int campaignAmout = 0;
        int campaignIconId = (int)_item.OriginCampeignIcon;
        bool bCampaignSuccess = false;
        bCampaignSuccess = mGame.TryGetIAPCampaign(_item.itemID, out campaignAmout, out campaignIconId);

        if (bCampaignSuccess)
        {
            _item.campaignAmount = campaignAmout;
            _item.campaignIconID = campaignIconId;
        }
        else
        {
            _item.campaignAmount = 0;
            _item.campaignIconID = (int)_item.OriginCampeignIcon;
        }

        return bCampaignSuccess;
    }

    /// <summary>
    /// mbOverHeart is cleared even when _item is null, so a stale value cannot select the wrong
    /// success message.
    /// </summary>
    private void AddPurchaseItem(PItem _item)
    {
        mbOverHeart = false;

        if (_item == null)
        {
            return;
        }
        PurchasedItems.Add(_item);
        AddGem(_item);
        saveRequest = true;
    }
    /// <summary>
    /// Credits the item's amount and reads the balance back after AddDollar to get resultSD. For
    /// example, 100 plus 50 normally gives oldSD 100 and resultSD 150, which the SD up/down
    /// animation displays. It also applies PCO contents, updates limited and level-segment PCO save
    /// data, saves the game and reports the amount to Marketing.
    /// </summary>
    private void AddGem(PItem _item)
    {
        JALTAROLog.W(string.Format("[PurchaseDialog] AddGem {0} : before {1} -> after {2}", _item.amount, mGame.mPlayer.Dollar, mGame.mPlayer.Dollar + _item.amount));
        oldSD = mGame.mPlayer.Dollar;
        mGame.mPlayer.AddDollar(_item.amount, true);
        resultSD = mGame.mPlayer.Dollar;

        mGame.mOptions.TotalMasterCurrency += _item.amount;

        // PCOアイテムの上書きが発生したか
        PCOItems newPCOItems = PCOItems.GetPCOItems(_item.pcoKind);
        if (newPCOItems != null)
        {
            mbOverHeart = newPCOItems.AddItem(mGame);
        }

        //不定期お試しPCO:Ver4.7
        if (PurchaceItemInfo.IsLimitedPCOKind(_item))
        {
            mGame.mPlayer.DeleteLimitedPcoSaveData();
        }

        //レベルセグ限定PCO:Ver4.7
        if (PurchaceItemInfo.IsLevelSegmentPCOKind(_item))
        {
            mGame.mPlayer.LevelSegmentPcoSaveData.buyNumTable.AddNum(_item.kind);
        }

        mGame.Save();

        SingletonMonoBehaviour<Marketing>.Instance.Give("Gem", _item.amount);
    }
    /// <summary>
    /// Zeroing both values makes IsUpdateGem false until AddGem runs again.
    /// </summary>
    private void InitGem()
    {
        oldSD = resultSD = 0;
    }

    /// <summary>
    /// True when AddGem changed the balance since the last InitGem. The idle and pre-purchase
    /// states use it to detect currency granted by a restore.
    /// </summary>
    private bool IsUpdateGem
    {
        get
        {
            return oldSD == resultSD ? false : true;
        }
    }

    protected float waittime;
    protected float duration;
    protected float lastTime;

    /// <summary>
    /// Each case either waits and breaks, or jumps with goto case, so several steps can run in one
    /// call. The main path is: fetch info, request products, idle at 0x1000, refresh products, buy,
    /// consume, complete, animate, show the success dialog, show the transfer code, then return to
    /// idle or refetch.
    /// </summary>
    public void PuchaseUpdate()
    {
        switch (gamestate)
        {
            // State 0 is also re-entered from 0x201000 after purchases that change campaigns or
            // PCO availability.
            case 0x00000000:
                // 課金情報取得（１回だけ試行する）
                Server.ManualConnecting = true;
                isGetCampaign = SingletonMonoBehaviour<GameMain>.Instance.Server_GetGameInfoGem();
                StartCheckTimeOut(GETCAMPAIGN_TIMEOUT_TIME);
                gamestate = 0x00000010;
                goto case 0x00000010;
            case 0x00000010:
                // A request that failed to start, or a timeout after GETCAMPAIGN_TIMEOUT_TIME,
                // closes the dialog with the FAIL_GETCAMPAIGN message.
                if (!isGetCampaign || isTimeout)
                {
                    StopCheckTimeOut();
                    isFailProducts = false;
                    isConnnection = false;
                    isSucess = false;
                    Server.ManualConnecting = false;

                    failKind = FAILKIND.FAIL_GETCAMPAIGN;
                    nextgamestate_fail = STATE_FAIL_CLOSE;
                    gamestate = STATE_FAIL;
                    goto case STATE_FAIL;
                }
                else if (GameMain.IsGetGameInfoDone)
                {
                    StopCheckTimeOut();
                    if (GameMain.IsGetGameInfoSucces)
                    {
                        gamestate = 0x00000020;
                        goto case 0x00000020;
                    }
                    else
                    {
                        isFailProducts = false;
                        isConnnection = false;
                        isSucess = false;
                        Server.ManualConnecting = false;

                        failKind = FAILKIND.FAIL_GETCAMPAIGN;
                        nextgamestate_fail = STATE_FAIL_CLOSE;
                        gamestate = STATE_FAIL;
                        goto case STATE_FAIL;
                    }
                }
                break;

            case 0x00000020:
                RequestPurchaseData();
                gamestate = 0x00000100;
                goto case 0x00000100;

            case 0x00000100:
                {
                    // Failures at this stage close the dialog. CanMakePayments returning false is
                    // reported as PARETNAL_CTRL, and everything else as FAIL_PRODUCTS.
                    bool makePay = PurchaseManager.instance.CanMakePayments();

                    if (makePay == false || isFailProducts || isTimeout)
                    {
                        FinishRequestPurchaseData();

                        isSucess = false;
                        failKind = (makePay == false ? FAILKIND.PARETNAL_CTRL : FAILKIND.FAIL_PRODUCTS);
                        nextgamestate_fail = STATE_FAIL_CLOSE;
                        gamestate = STATE_FAIL;
                        goto case STATE_FAIL;
                    }
                    else
                    {
                        // With SDCHEAT set, the list is built without waiting for store data.
                        if (GameMain.SDCHEAT)
                        {
                            FinishRequestPurchaseData(true);
                            gamestate = 0x00000800;
                            goto case 0x00000800;
                        }
                        else
                        {
                            // If isGetItems is still false, the case breaks and polls again on the
                            // next call.
                            if (isGetItems == true)
                            {
                                if (PurchaseManager.instance.CanMakePayments() && PurchaseManager.instance.IsRecievedProductData())
                                {
                                    FinishRequestPurchaseData(true);
                                    // SD情報取得後に取得した情報をダイアログに反映
                                    if (IsUpdateGem)
                                    {
                                        GoToStateRestoreDialog(0x00000110);
                                        goto case STATE_DIALOG;
                                    }
                                    else
                                    {
                                        gamestate = 0x00000800;
                                        goto case 0x00000800;
                                    }
                                }
                                else
                                {
                                    FinishRequestPurchaseData();
                                    isSucess = false;
                                    failKind = FAILKIND.FAIL_PRODUCTS;
                                    nextgamestate_fail = STATE_FAIL_CLOSE;
                                    gamestate = STATE_FAIL;
                                    goto case STATE_FAIL;
                                }
                            }
                        }
                    }
                }
                break;

            // Runs after the restore dialog closes. It plays the SD animation and then resumes at
            // the idle state 0x800.
            case 0x00000110:
                CheckPurchasedPCO();
                dialognextgamestate = 0x00000800;
                gamestate = STATE_SD_UPDOWN;
                goto case STATE_SD_UPDOWN;

            // Resets the selection and busy flags before idling. A campaign npcpid larger than the
            // stored one replaces it and restarts the entry count: stored 3 and received 5 gives 5
            // with a count of 1, and the game is saved.
            case 0x00000800:
                {
                    // 課金情報GET!!
                    GemCampaignSale ggcp = null;
                    bool retHasCampaign = HasGemCampaign(ref ggcp);
                    if (retHasCampaign && ggcp.npcpid > 0)
                    {
                        JALTAROLog.I("GameMain.EventInfo.campaign_sales.npcpid ==" + ggcp.npcpid);
                        // 保持キャンペーンIDより大きければ入れ替え
                        if (mGame.mPlayer.NonPurchasCampaignID < ggcp.npcpid)
                        {
                            mGame.mPlayer.NonPurchasCampaignID = ggcp.npcpid;
                            mGame.mPlayer.GemCpEnterNum = 1;
                            mGame.Save();
                        }
                    }

                    // Dialoで表示頻度が決まっている購入リストの処理
                    if (mForceDisp == true)
                    {
                        mForceDisp = false;
                        PCOSaleEntry pcoSaleItem = mPurchaseDialog.GetPcoSaleItem();
                        if (retHasCampaign)
                        {
                            mGame.mPlayer.ForceDispPurchace.UodateState(ggcp, pcoSaleItem);
                        }
                        else
                        {
                            mGame.mPlayer.ForceDispPurchace.UodateState(null, pcoSaleItem);
                        }
                    }

                    Server.ManualConnecting = false;
                    selectPItem = null;
                    purchasing = false;
                    dispTranceferCode = false;
                    gamestate = 0x00001000;
                    goto case 0x00001000;
                }

            // The idle step. On each call it first announces any restored currency and then checks
            // whether a selection was made.
            case 0x00001000:
                if (IsUpdateGem)
                {
                    GoToStateRestoreDialog(0x00000110);
                    goto case STATE_DIALOG;
                }
                if (selectPItem != null)
                {
                    gamestate = 0x00001500;
                    goto case 0x00001500;
                }
                break;

            // Product data is requested again before every purchase, which can also restore
            // pending transactions. The break leaves the waiting to later calls.
            case 0x00001500:
                InitGem();
                RequestPurchaseData();
                isFailProducts = false;
                gamestate = 0x1600;
                break;

            case 0x1600:
                if (!(isGetItems || isFailProducts || isTimeout))
                {
                    break;
                }
                // Returns to idle through the error dialog. If only the timeout fired, failKind
                // may still be NO, and that table entry supplies the message.
                if (isFailProducts || isTimeout)
                {
                    nextgamestate_fail = 0x00000800;
                    gamestate = STATE_FAIL;
                    goto case STATE_FAIL;
                }
                // Clears stale success so state 0x3000 only reacts to this purchase's callback.
                FinishRequestPurchaseData();
                isSucess = false;
                goto case 0x00001610;

            // If the refresh restored currency, it is announced and animated through 0x1700, which
            // continues at 0x201000 instead of 0x2000. In that case the selected item is not
            // bought in this pass.
            case 0x00001610:
                if (IsUpdateGem)
                {
                    GoToStateRestoreDialog(0x00001700);
                    goto case STATE_DIALOG;
                }
                gamestate = 0x00002000;
                goto case 0x00002000;

            case 0x00001700:
                CheckPurchasedPCO();
                dialognextgamestate = 0x00201000;
                gamestate = STATE_SD_UPDOWN;
                goto case STATE_SD_UPDOWN;

            // Items with a display effect are refused when the new balance would exceed
            // PURCHASE_LIMIT_SD. For example, a balance of 900 with an amount of 200 exceeds a
            // limit of 1000.
            case 0x00002000:
                JALTAROLog.I("PURCHASE ITEM: ");
                JALTAROLog.I("PURCHASE ITEM: " + selectPItem.cost + " = " + selectPItem.amount);
                if (PItem.IsDispEffect(selectPItem.kind))
                {
                    long sd = 0;
                    sd = mGame.mPlayer.Dollar + selectPItem.amount;
                    if (sd > Constants.PURCHASE_LIMIT_SD)
                    {
                        failKind = FAILKIND.MAXOVER;
                        nextgamestate_fail = 0x00000800;
                        gamestate = STATE_FAIL;
                        goto case STATE_FAIL;
                    }
                }

                bool canPurches = true;
                System.DateTime currentTime = System.DateTime.Now;
                // Purchases are rate-limited over a window of PURCHASE_MAX_SEQUENCE_TIME minutes,
                // compared in seconds. Once the window has passed, its start and the count are
                // reset. Within the window, reaching PURCHASE_MAX_SEQUENCE_COUNT consumes fails
                // with TIME.
                long escapedTime = DateTimeUtil.BetweenSeconds(GameMain.PurchaseSequenceLastTime, currentTime);
                if (escapedTime > Constants.PURCHASE_MAX_SEQUENCE_TIME * 60)
                {
                    GameMain.PurchaseSequenceLastTime = currentTime;
                    GameMain.PurchaseSequenceCount = 0;
                }
                if (GameMain.PurchaseSequenceCount >= Constants.PURCHASE_MAX_SEQUENCE_COUNT)
                {
                    canPurches = false;
                }
                if (canPurches == false)
                {
                    failKind = FAILKIND.TIME;
                    nextgamestate_fail = 0x00000800;
                    gamestate = STATE_FAIL;
                    goto case STATE_FAIL;
                }


                PurchaseStartTime = -1.0f;

                InitGem();

                JALTAROLog.I("OnSelectGold UNITY_ANDROID");
                // Debug path: the item is recorded and credited at once, with the DEBUG order ID,
                // and no store request is made.
                if (GameMain.SDCHEAT)
                {
                    JALTAROLog.I("SetPurchase(DEBUG): " + selectPItem + "  KIND=" + itemKind);
                    GameMain.PurchaseInfo info = GameMain.MakePurchaseInfo(selectPItem, itemKind, null, null, null, null, null);
                    if (info != null)
                    {
                        info.OrderID = IAP_ORDER_ID_DEBUG;
                    }
                    GameMain.SetPurchase(info, 0);

                    AddPurchaseItem(selectPItem);
                    isConnnection = true;
                    isSucess = true;
                    Server.ManualConnecting = false;
                    gamestate = 0x00003000;
                    goto case 0x00003000;
                }
                else
                {
                    // A normal purchase. Clearing the restore flag makes the consume callbacks
                    // credit through AddPurchaseItem, and the recorded start time feeds
                    // processTime in OCPSucceededEvent.
                    isPendingTransactionProc = false;
                    PurchaseStartTime = Time.realtimeSinceStartup;
                    PurchaseManager.instance.PurchaseProduct(selectPItem.itemID, 1, GameMain.MakeDeveloperPayload());
                    isConnnection = true;
                    isSucess = false;
                    Server.ManualConnecting = true;
                    gamestate = 0x00003000;
                    goto case 0x00003000;
                }

            // Waits for OPSucceededEvent or OPFailedEvent. Either a timeout or a failKind other
            // than NO goes to the error dialog and then back to idle.
            case 0x00003000:
                if (isTimeout || (failKind != FAILKIND.NO))
                {
                    nextgamestate_fail = 0x00000800;
                    gamestate = STATE_FAIL;
                    goto case STATE_FAIL;
                }
                if (isSucess)
                {
                    if (GameMain.SDCHEAT)
                    {
                        gamestate = STATE_COMPLETE;
                        goto case STATE_COMPLETE;
                    }
                    else
                    {
                        isConnnection = true;
                        isSucess = false;

                        // Starts consuming the reported products. The count lets the last consume
                        // callback signal completion through isSucess.
                        if (successItemID != null)
                        {
                            PurchaseManager.instance.ConsumeProducts(successItemID);
                            consumeProcCnt = successItemID.Length;
                            gamestate = 0x00004000;
                            goto case 0x00004000;
                        }
                        else
                        {
                            Server.ManualConnecting = false;
                            failKind = FAILKIND.FAIL;
                            nextgamestate_fail = 0x00000800;
                            gamestate = STATE_FAIL;
                            goto case STATE_FAIL;
                        }
                    }
                }
                break;

            // Waits for the last consume callback. That callback sets isSucess on credit, or a
            // failKind of CANCEL or FAIL.
            case 0x00004000:
                if (isTimeout)
                {
                    nextgamestate_fail = 0x00000800;
                    gamestate = STATE_FAIL;
                    goto case STATE_FAIL;
                }
                if (failKind != FAILKIND.NO)
                {
                    nextgamestate_fail = 0x00000800;
                    gamestate = STATE_FAIL;
                    goto case STATE_FAIL;
                }
                if (isSucess)
                {
                    gamestate = STATE_COMPLETE;
                    goto case STATE_COMPLETE;
                }
                break;

            // After a credited purchase, ManualConnecting stays on during the short wait.
            case STATE_COMPLETE:
                {
                    if (purchased)
                    {
                        //残像がおかしくなるので少し待たせる
                        Server.ManualConnecting = true;
                        SetTickWait(0.00001f);
                        gamestate = 0x00200800;
                        goto case 0x00200800;
                    }
                    else
                    {
                        SetTickWait(0.001f);
                        gamestate = 0x00200800;
                        goto case 0x00200800;
                    }
                }

            // Items with a display effect animate the balance first. gamestate is set without a
            // goto, so STATE_SD_UPDOWN starts on the next call and then continues at 0x200C00.
            case 0x00200800:
                if (CheckTickWait())
                {
                    Server.ManualConnecting = false;

                    if (PItem.IsDispEffect(selectPItem.kind))	//=========描画効果あり
                    {
                        dialognextgamestate = 0x00200C00;
                        gamestate = STATE_SD_UPDOWN;
                    }
                    else						//==========描画効果なし
                    {
                        gamestate = 0x00200C00;
                        goto case 0x00200C00;	//とりあえず描画効果なしはすっとばす
                    }
                }
                break;

            // Refreshes the shown balance, records a PCO purchase and queues the success dialog.
            // The over-heart variant is chosen when AddGem reported that PCO contents overlapped.
            case 0x00200C00:
                purchasing = false;
                mPurchaseDialog.UpdateDispSDNum();
                
                CheckPurchasedPCO();
                
                if (mbOverHeart)
                {
                    GoToStateDialog(Localization.Get("Purchase success title"), Localization.Get("Purchase_success_overheart"), STATE_TRANSFERCODE);
                    mbOverHeart = false;
                }
                else
                {
                    GoToStateDialog(Localization.Get("Purchase success title"), Localization.Get("Purchase success"), STATE_TRANSFERCODE);
                }
                goto case STATE_DIALOG;

            // Shows the transfer-code screen when TransferScreenFlow asks for one. The state then
            // waits in the +0x1000 step until the screen's callback moves it to 0x201000.
            case STATE_TRANSFERCODE:
                {
                    TransferScreenFlow.FirstTransferCodeGenerateReason reason;
                    if (TransferScreenFlow.ShouldGenerateTransferCode(false, out reason))
                    {
                        dispTranceferCode = true;
                        gamestate = STATE_TRANSFERCODE + 0x00001000;
                        TransferScreenFlow.Create(gameObject, mFrontUIPanelGO, TransferScreenFlow.ExecuteType.FirstGenerateCode,
                            () =>
                            {
                                dispTranceferCode = false;
                                gamestate = 0x00201000;
                            },
                            TransferScreenFlow.FirstTransferCodeGeneratePlace.Purchace, reason, 60);
                    }
                    else
                    {
                        gamestate = 0x00201000;
                        goto case 0x00201000;
                    }
                }
                break;

            case STATE_TRANSFERCODE + 0x00001000:
                break;

            // Restarts from state 0 to refetch everything when the campaign requests it (afterAct
            // == 1), when the caller asked for it, or when a PCO with at most one remaining was
            // bought, which also disables PCOs in later list builds. Otherwise it returns to idle.
            case 0x00201000:
                dispTranceferCode = false;
                {
                    GemCampaignSale c = null;
                    HasGemCampaign(ref c);
                    bool bConectOnce = false;
                    if ((c != null && c.afterAct == 1) || requestAfterAct)
                    {
                        JALTAROLog.I("purchase afterAct == 1");
                        bConectOnce = true;
                    }

                    if(PurchaceItemInfo.IsPCO(selectPItem))
                    {
                        if(mPurchaseDialog == null || mPurchaseDialog.mPcoRemain == null || mPurchaseDialog.mPcoRemain == 1)
                        {
                            mPcoEnable = false;
                            bConectOnce = true;
                        }
                    }
                    
                    if (bConectOnce)
                    {
                        gamestate = 0x00000000;
                        goto case 0x00000000;
                    }
                    else
                    {
                        gamestate = 0x00000800;
                        goto case 0x00000800;
                    }
                }
            // Animates from oldSD to resultSD. The wait step destroys the animation, refreshes the
            // shown balance and calls InitGem so that IsUpdateGem does not fire again, then
            // resumes at dialognextgamestate.
            case STATE_SD_UPDOWN:
                Server.ManualConnecting = false;
                mSDUpDownDialog = SDUpDownDialog.Make(mFrontUIPanelGO, new Vector3(0, 0, 0), oldSD, resultSD);
                mSDUpDownDialog.SetBaseDepth(mBaseDepth + 20);
                gamestate = STATE_SD_UPDOWN + 0x00001000;
                goto case STATE_SD_UPDOWN + 0x00001000;
            case STATE_SD_UPDOWN + 0x00001000:
                Server.ManualConnecting = false;
                if (mSDUpDownDialog.endAnimed)
                {
                    SDGraphics.SafeDestroy(mSDUpDownDialog.gameObject);
                    mSDUpDownDialog = null;
                    mPurchaseDialog.UpdateDispSDNum();
                    InitGem();
                    gamestate = dialognextgamestate;
                }
                break;
            // Opens an OK-only dialog with the text from GoToStateDialog. The wait step moves to
            // dialognextgamestate once OnCommonDialogClosed nulls mConfirmDialog.
            case STATE_DIALOG:
                {
                    Server.ManualConnecting = false;
                    string text = dialogtext;

                    mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mFrontUIPanelGO).AddComponent<ConfirmDialog>();
                    mConfirmDialog.Init(dialogtitle, text, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
                    mConfirmDialog.SetClosedCallback(OnCommonDialogClosed);
                    mConfirmDialog.SetBaseDepth(mBaseDepth + 20);
                    gamestate = STATE_DIALOG + 0x00001000;
                    goto case STATE_DIALOG + 0x00001000;
                }
            case STATE_DIALOG + 0x00001000:
                {
                    Server.ManualConnecting = false;
                    if (mConfirmDialog == null)
                    {
                        gamestate = dialognextgamestate;
                    }
                }
                break;
            // The message is looked up by failKind. When the dialog closes, failKind is reset to
            // NO so that states 0x3000 and 0x4000 do not fail again at once, and the flow moves to
            // nextgamestate_fail.
            case STATE_FAIL:
                {
                    Server.ManualConnecting = false;
                    string message = Localization.Get(failTextTbl[(int)failKind]);

                    mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mFrontUIPanelGO).AddComponent<ConfirmDialog>();
                    mConfirmDialog.Init(Localization.Get("Purchase fail title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
                    mConfirmDialog.SetClosedCallback(OnErrorDialogClosed);
                    mConfirmDialog.SetBaseDepth(mBaseDepth + 20);
                    gamestate = STATE_FAIL + 0x00001000;
                    goto case STATE_FAIL + 0x00001000;
                }
            case STATE_FAIL + 0x00001000:
                {
                    if (mConfirmDialog == null)
                    {
                        failKind = FAILKIND.NO;
                        gamestate = nextgamestate_fail;
                    }
                }
                break;
            // Closes the purchase dialog only when no purchase or confirm dialog is active and
            // Dialog_Purchase is not busy. It then parks in the +0x1000 step, which does nothing.
            case STATE_FAIL_CLOSE:
                {
                    if (!purchasing && mConfirmDialog == null)
                    {
                        if (mPurchaseDialog.GetBusy() == false)
                        {
                            mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
                            mPurchaseDialog.Close();
                            gamestate = STATE_FAIL_CLOSE + 0x00001000;
                            goto case STATE_FAIL_CLOSE + 0x00001000;
                        }
                    }
                }
                break;
            case STATE_FAIL_CLOSE + 0x00001000:
                break;
        }
    }

    /// <summary>
    /// Records that a PCO item was bought, and when, for the report sent on close.
    /// </summary>
    private void CheckPurchasedPCO()
    {
        //IAP決済監視
        if (selectPItem != null && (selectPItem.pcoKind != PItem.PCO_KIND.NONE))
        {
            mbParchecedPco = true;
            mParchecedPcoTime = System.DateTime.Now;
        }
    }


    /// <summary>
    /// Only sets the state. Either the caller's goto case or the next PuchaseUpdate call actually
    /// opens the dialog.
    /// </summary>
    private void GoToStateDialog(string title, string message, int nextState)
    {
        dialognextgamestate = nextState;
        dialogtitle = title;
        dialogtext = message;
        gamestate = STATE_DIALOG;
    }

    private void GoToStateRestoreDialog(int nextState)
    {
        GoToStateDialog(Localization.Get("Purchase restore title"), Localization.Get("Purchase restore"), nextState);
    }

    /// <summary>
    /// Resets the flags that the inventory callbacks set and starts the REQIAPDATA_TIMEOUT_TIME
    /// timeout. Restores found during this query call AddGem, so IsUpdateGem afterwards reveals
    /// them.
    /// </summary>
    private void RequestPurchaseData()
    {
        Server.ManualConnecting = true;
        productsConfirming = true;
        InitGem();
        isPendingTransactionProc = false;
        isGetItems = false;
        PurchaseManager.instance.RequestProductData();
        StartCheckTimeOut(REQIAPDATA_TIMEOUT_TIME);
    }

    /// <summary>
    /// Stops the timeout and rebuilds the item list with the current mPcoEnable. The shown balance
    /// is refreshed only on request, and the query flags are cleared for the next request.
    /// </summary>
    private void FinishRequestPurchaseData(bool bUpdateSDNum = false)
    {
        StopCheckTimeOut();
        mPurchaseDialog.CreatePurchaseItem(mPcoEnable);
        if (bUpdateSDNum)
        {
            mPurchaseDialog.UpdateDispSDNum();
        }
        isGetItems = false;
        isFailProducts = false;
        isConnnection = false;
        Server.ManualConnecting = false;
    }

    public delegate void OnDialogClosed();
}
