/*
 * Wraps the Prime31 Google in-app billing plugin in a single persistent Unity component that turns
 * the plugin's static events into a per-order purchase log and game-level callbacks. Start
 * subscribes the handlers, initialises billing and waits up to three seconds for a support answer.
 * After that, RequestProductData fills the SKU price cache, while RetryPendingTransactions reuses
 * the same inventory query to replay owned purchases. Each order is stamped in the static LogData
 * with state 0 when it awaits verification, 100 once it is matched to a catalogue item, and 200
 * after consumption. LoadPurchaseData must run before any billing event arrives, and every change
 * to the log is written back through SavePurchaseData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Prime31;
using UnityEngine;

public class PurchaseManager : MonoBehaviour
{
	/// <summary>
	/// Listener signatures mirror the plugin events, except two. Purchase success hands over the
	/// matched catalogue items, and consume success adds the state as an int and the matched item.
	/// </summary>
	public delegate void OnBillingSupportedEventFunc();
	public delegate void OnBillingNotSupportedEventFunc(string _s0);
	public delegate void OnQueryInventorySucceededEventFunc(List<GooglePurchase> _l0, List<GoogleSkuInfo> _l1);
	public delegate void OnQueryInventoryFailedEventFunc(string _s0);
	public delegate void OnPurchaseCompleteAwaitingVerificationEventFunc(string _s0, string _s1);
	public delegate void OnPurchaseSucceededEventFunc(List<PItem> _plist);
	public delegate void OnPurchaseFailedEventFunc(string _s0);
	public delegate void OnConsumePurchaseSucceededEventFunc(GooglePurchase _gp, int _state, PItem _p);
	public delegate void OnConsumePurchaseFailedEventFunc(string _s0);

	public const bool IsCheckReceipt = false;

	/// <summary>
	/// AddPurchaseInfo rejects, with code 100, any purchase whose packageName is empty or differs
	/// from this value.
	/// </summary>
	public static readonly string PACKAGE_NAME = "com.jaltaro.snoopyDrops";
	
	/// <summary>
	/// Compared against GooglePurchase.purchaseState. Only GOOGLE_PURCHASED records an order; any
	/// other state removes that order's log entry.
	/// </summary>
	public const int GOOGLE_PURCHASED = 0;
	public const int GOOGLE_CANCELED = 1;
	public const int GOOGLE_REFUNDED = 2;
	
	private GoogleIABManager iabMangaer;
	/// <summary>
	/// Set only by the billing supported and not supported events. While false, RequestProductData
	/// and RetryPendingTransactions do nothing.
	/// </summary>
	private bool billingSupport;	
	/// <summary>
	/// Routes the next inventory result. True sends it to the query listener, and false replays its
	/// purchases through PurchaseSuccessProc. It is reset to false after every query result,
	/// success or failure.
	/// </summary>
	private bool isGetProductData;
	
	/// <summary>
	/// Store SKU details keyed by productId, rebuilt on each successful inventory query.
	/// GetPItemPrice prefers these prices over the local table.
	/// </summary>
	[NonSerialized]
	public readonly Dictionary<string, GoogleSkuInfo> googleSkuInfos = new Dictionary<string, GoogleSkuInfo>();
	
	/// <summary>
	/// Catalogue built by InitPItem. Its item IDs are what inventory queries ask for, so it must be
	/// filled before RequestProductData.
	/// </summary>
	public readonly List<PItem> mPItems = new List<PItem>();
	
	// Delegate
	[NonSerialized] public OnBillingSupportedEventFunc onBillingSupportedEventFunc;
	[NonSerialized] public OnBillingNotSupportedEventFunc onBillingNotSupportedEventFunc;
	[NonSerialized] public OnQueryInventorySucceededEventFunc onQueryInventorySucceededEventFunc;
	[NonSerialized] public OnQueryInventoryFailedEventFunc onQueryInventoryFailedEventFunc;
	[NonSerialized] public OnPurchaseCompleteAwaitingVerificationEventFunc onPurchaseCompleteAwaitingVerificationEventFunc;
	[NonSerialized] public OnPurchaseSucceededEventFunc onPurchaseSucceededEventFunc;
	[NonSerialized] public OnPurchaseFailedEventFunc onPurchaseFailedEventFunc;
	[NonSerialized] public OnConsumePurchaseSucceededEventFunc onConsumePurchaseSucceededEventFunc;
	[NonSerialized] public OnConsumePurchaseFailedEventFunc onConsumePurchaseFailedEventFunc;
	
	/// <summary>
	/// Set by the first Awake; any later copy of the component destroys itself instead.
	/// </summary>
	public static PurchaseManager instance { get; private set; }
	/// <summary>
	/// Static order log keyed by orderId and loaded by LoadPurchaseData. The event handlers
	/// dereference it, so it must be loaded before billing events arrive.
	/// </summary>
	public static PurchaseLog LogData { get; private set; }

	public bool IsRestoreMode { get; private set; }
	public bool IsInitialized { get; private set; }


	private void Awake ()
	{
		if (instance != null)
		{
			Destroy (gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad (gameObject);

		IsRestoreMode = false;
		IsInitialized = false;
	}


	/// <summary>
	/// Runs as a coroutine. After init it waits frame by frame until a billing support event sets
	/// IsInitialized, giving up after 3 seconds of real time, and then marks itself initialised
	/// regardless. On timeout, billingSupport stays false unless a support event arrives later.
	/// </summary>
	private IEnumerator Start ()
	{
		IsInitialized = false;

		iabMangaer = gameObject.GetComponent<GoogleIABManager>();
		
		// Subscribes before init so that the support answer init triggers reaches the handlers.
		InitEvent();
		
		billingSupport = false;
		
		GoogleIAB.init (Def.Purchase.LICENSE_KEY);
		
		float start = Time.realtimeSinceStartup;
		while(!IsInitialized) {
			yield return null;
			if(Time.realtimeSinceStartup - start > 3f) {
				break;
			}
		}
		
		IsInitialized = true;
	}

	public bool CanMakePayments ()
	{
		return billingSupport;
	}
		
	/// <summary>
	/// Rebuilds the catalogue from PurchaceItemInfo.IapInfoList in list order, taking the cost from
	/// PURCHACE_COST_TBL by item ID.
	/// </summary>
	public void InitPItem ()
	{
		mPItems.Clear();
				
		foreach (PurchaceItemInfo info in PurchaceItemInfo.IapInfoList) {
			var kind = info.kind;
			var itemID = info.id;
			PItem pi = new PItem ();
			pi.kind = kind;
			pi.amount = info.amount;
			pi.cost = PurchaceItemInfo.PURCHACE_COST_TBL [itemID];
			pi.itemID = itemID;
			pi.iconID = info.icon;
			pi.OriginCampeignIcon = info.originCampeignImage;
			pi.pcoKind = info.pcoKind;
			pi.OriginalPriceID = info.originPrice;
			
			mPItems.Add(pi);
		}
	}
		
	/// <summary>
	/// Linear search that returns the first catalogue item with a matching ID, or null if none
	/// matches; the kind overload below works the same way.
	/// </summary>
	public PItem GetPItem (string _itemID)
	{
		if (mPItems != null) {
			foreach (var item in mPItems) {
				if (item.itemID.Equals (_itemID)) {
					return item;
				}
			}
		}
		
		return null;
	}
	
	public PItem GetPItem (PurchaceItemInfo.IAPKind _kind)
	{
		if (mPItems != null) {
			foreach (var item in mPItems) {
				if (item.kind == _kind) {
					return item;
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns 0 when the item is unknown.
	/// </summary>
	public int GetPItemNo (string _itemID)
	{
		var item = GetPItem(_itemID);
		return (item != null ? item.ItemNo : 0);
	}
	
	/// <summary>
	/// Prefers the store's localized price string once a query has cached the SKU. Otherwise it
	/// falls back to the catalogue cost, so a cost of 120 yields the Purchase_yen text followed by
	/// "120". It returns empty if the ID is not in the catalogue.
	/// </summary>
	public string GetPItemPrice (string _itemID)
	{
		var price = string.Empty;
		GoogleSkuInfo skuInfo = null;
		this.googleSkuInfos.TryGetValue(_itemID, out skuInfo);
		if(skuInfo != null) {
			price = skuInfo.price;
		}
		else {
			price = GetPItemPriceEx(_itemID); 
		}
		
		return price;
	}
	
	private string GetPItemPriceEx (string _itemID)
	{
		var item = GetPItem(_itemID);
		if(item != null) {
			return string.Format("{0}{1}", Localization.Get("Purchase_yen"), item.cost.ToString());
		}
		return string.Empty;
	}

	/// <summary>
	/// Clears the price cache and queries every catalogue ID with isGetProductData set, so the
	/// result goes to onQueryInventorySucceededEventFunc rather than the purchase path.
	/// </summary>
	public void RequestProductData()
	{
		if (!billingSupport) {
			return;
		}
		
		this.isGetProductData = true;
		
		googleSkuInfos.Clear();
		var productIdentifiers = mPItems.Select(i => i.itemID).ToArray();
		GoogleIAB.queryInventory(productIdentifiers);
	}
	
	/// <summary>
	/// True once at least one SKU has been cached by a successful query.
	/// </summary>
	public bool IsRecievedProductData ()
	{
		return googleSkuInfos != null && googleSkuInfos.Count > 0;
	}
	
	/// <summary>
	/// Starts the store purchase flow. The outcome arrives later through the purchase events, not
	/// as a return value.
	/// </summary>
	public void PurchaseProduct(string productIdentifier, int amount, string developerPayload)
	{
		GoogleIAB.purchaseProduct(productIdentifier, developerPayload);
	}

	/// <summary>
	/// Runs the same inventory query with isGetProductData cleared, so every purchase the store
	/// still reports goes through PurchaseSuccessProc and on to the purchase success or failure
	/// listeners.
	/// </summary>
	public void RetryPendingTransactions ()
	{
		JALTAROLog.I("PURCHASE - RetryPendingTransactions :: " + billingSupport);
		if (!billingSupport) {
			return;
		}
		
		this.isGetProductData = false;

		var productIdentifiers = mPItems.Select(i => i.itemID).ToArray();
		GoogleIAB.queryInventory(productIdentifiers);
	}

	/// <summary>
	/// Conditional attributes drop calls to these methods at compile time unless the named symbol
	/// is defined. On iPhone builds this method only logs.
	/// </summary>
	[Conditional("UNITY_IPHONE")]
	public void FinishTransaction (string _transactionIdentifier)
	{
		JALTAROLog.I("PURCHASE - FinishTransaction : " + _transactionIdentifier);
	}
	
	[Conditional("UNITY_ANDROID")]
	public void ConsumeProduct (string _s)
	{
		GoogleIAB.consumeProduct(_s);
	}
	
	[Conditional("UNITY_ANDROID")]
	public void ConsumeProducts (string[] _sl)
	{
		GoogleIAB.consumeProducts(_sl);
	}
	
	/// <summary>
	/// Replays consume success for a logged order at state 100 by building a GooglePurchase from a
	/// dictionary of product, order and purchased state. The handler then moves the log to 200;
	/// orders in any other state are ignored.
	/// </summary>
	[Conditional("UNITY_ANDROID")]
	public void InvokeConsumePurchaseSucceededEvent (PurchaseLog.PLog log)
	{
		if(log.purchaseState != 100) {
			return;
		}
		
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict["productId"] = log.itemID;
		dict["orderId"] = log.orderID;
		dict["purchaseState"] = GOOGLE_PURCHASED;
		
		OnConsumePurchaseSucceededEvent(new GooglePurchase(dict));
	}

	private void OnBillingSupportedEvent ()
	{
		JALTAROLog.I("PURCHASE - PurchaseManager.OnBillingSupportedEvent");
		
		// Ends Start's wait loop.
		IsInitialized = true;
		
		billingSupport = true;
		if (this.onBillingSupportedEventFunc != null) {
			this.onBillingSupportedEventFunc();
		}
	}
	
	private void OnBillingNotSupportedEvent (string _s0)
	{
		JALTAROLog.I("PURCHASE - PurchaseManager.OnBillingNotSupportedEvent");
		
		IsInitialized = true;
		
		billingSupport = false;
		if (this.onBillingNotSupportedEventFunc != null) {
			this.onBillingNotSupportedEventFunc(_s0);
		}
	}
	
	/// <summary>
	/// A later SKU with the same productId overwrites an earlier one. Both branches read the
	/// routing flag before it is reset, so each result follows the mode set by the last request.
	/// </summary>
	private void OnQueryInventorySucceededEvent (List<GooglePurchase> _l0, List<GoogleSkuInfo> _l1)
	{
		JALTAROLog.I("PURCHASE - PurchaseManager.OnQueryInventorySucceededEvent : isGet = " + this.isGetProductData);
		
		googleSkuInfos.Clear();
		for (var index = 0; index < _l1.Count; ++index) {
			JALTAROLog.I("_l1[" + index + "] = " + _l1[index]);
			googleSkuInfos[_l1[index].productId] = _l1[index];
		}
		
		if(this.isGetProductData) {
			if (this.onQueryInventorySucceededEventFunc != null) {
				this.onQueryInventorySucceededEventFunc(_l0, _l1);
			}
		}
		else {
			PurchaseSuccessProc(_l0);
		}
		
		this.isGetProductData = false;
	}
	
	/// <summary>
	/// Clearing the flag here too means the next result defaults to the purchase path unless
	/// RequestProductData sets it again.
	/// </summary>
	private void OnQueryInventoryFailedEvent (string _s0)
	{
		JALTAROLog.I("PURCHASE - PurchaseManager.OnQueryInventoryFailedEvent : isGet = " + this.isGetProductData);
		
		this.isGetProductData = false;
		if (this.onQueryInventoryFailedEventFunc != null) {
			this.onQueryInventoryFailedEventFunc(_s0);
		}
	}
	
	/// <summary>
	/// Records the order at state 0 before the purchase is confirmed, keeping its signature so
	/// AddPurchaseInfo can copy it later. If the JSON has a purchaseToken but no orderId, an order
	/// ID is derived from the token with ToSandboxOrderID. Any existing log with the same order ID
	/// is replaced.
	/// </summary>
	private void OnPurchaseCompleteAwaitingVerificationEvent (string _purchaseData, string _signature)
	{
		JALTAROLog.I("PURCHASE - PurchaseManager.OnPurchaseCompleteAwaitingVerificationEvent");
		
		var isChanged = false;
		
		if(!string.IsNullOrEmpty(_purchaseData)) {
			var hashData = MiniJSON.jsonDecode(_purchaseData, true) as Hashtable;
			if(hashData != null) {
				
				if(!hashData.ContainsKey("orderId") && hashData.ContainsKey("purchaseToken")) {
					hashData["orderId"] = GooglePurchase.ToSandboxOrderID(hashData["purchaseToken"].ToString());
				}
				
				// A Hashtable returns null for a missing key, so JSON with neither orderId nor a
				// token leaves orderId empty and nothing is logged.
				var orderId = hashData["orderId"] == null ? string.Empty : hashData["orderId"].ToString();
				if(!string.IsNullOrEmpty(orderId)) {
					PurchaseLog.PLog newLog = new PurchaseLog.PLog();
					newLog.orderID = orderId;
					newLog.itemID = string.Empty;
					if(hashData.ContainsKey("purchaseTime")) {
						// An unparsable purchaseTime becomes 0; if the key is absent, the field
						// keeps its default.
						try {
							newLog.purchaseTime = long.Parse(hashData["purchaseTime"].ToString());
						}
						catch (Exception) {
							newLog.purchaseTime = 0;
						}
					}
					newLog.signature = _signature == null ? string.Empty : _signature;
					newLog.purchaseState = 0;
					
					LogData.Logs[newLog.orderID] = newLog;
					
					isChanged = true;
				}
			}
		}
		
		// The listener runs before the save, gets the raw data, and is called whether or not a log
		// was written.
		if (this.onPurchaseCompleteAwaitingVerificationEventFunc != null) {
			this.onPurchaseCompleteAwaitingVerificationEventFunc(_purchaseData, _signature);
		}
		
		// データが変更されたときだけ
		if(isChanged) {
			PurchaseManager.SavePurchaseData();
		}
	}
	
	private void OnPurchaseSucceededEvent (GooglePurchase _gp)
	{
		JALTAROLog.I("PURCHASE - PurchaseManager.OnPurchaseSucceededEventFunc");
		
		// Stops this component's coroutines, including any delayed failure report scheduled by
		// OnPurchaseFailedEvent, so such a report cannot fire after this success.
		StopAllCoroutines();
		
		List<GooglePurchase> purchaseList = new List<GooglePurchase>(1);
		purchaseList.Add(_gp);
		PurchaseSuccessProc(purchaseList);
	}
	
	/// <summary>
	/// Success goes to the listener. Errors go through OnPurchaseFailedEvent with code 0, so they
	/// are reported after a one-second delay and never trigger a retry.
	/// </summary>
	private void PurchaseSuccessProc (List<GooglePurchase> purchaseList)
	{
		PurchaseSuccessProc(
			purchaseList,
			didSuccess: p => {
				if (this.onPurchaseSucceededEventFunc != null) {
					this.onPurchaseSucceededEventFunc(p);
				}
			},
			didError: error => {
				this.OnPurchaseFailedEvent(error, 0);
			});
	}
	
	/// <summary>
	/// Runs each purchase through AddPurchaseInfo, collecting matched items and one code per
	/// purchase: 0 ok, 100 bad package, 200 unknown product, 300 already consumed. An empty list
	/// counts as success.
	/// </summary>
	public void PurchaseSuccessProc (List<GooglePurchase> purchaseList, Action<List<PItem>> didSuccess, Action<string> didError)
	{
		JALTAROLog.I ("PURCHASE - PurchaseSuccessProc : listNum = " + purchaseList.Count );
		
		var result = 0;
		var isChanged = false;

		var returnArray = new int[purchaseList.Count];
		var seccessPitemList = new List<PItem>( purchaseList.Count );
		for ( var i = 0; i < purchaseList.Count; i++ ) {
			returnArray[i] = AddPurchaseInfo( purchaseList[i], seccessPitemList, ref isChanged );
		}
		
		if ( purchaseList.Count < 1 ) {
			didSuccess ( seccessPitemList );
			return;
		}

		// One zero code is enough for success. Codes [0, 300] report success with the one matched
		// item, while [300] or [100, 200] report the error text "300" or "100, 200".
		var isAllSucceded = returnArray.Any (e => e == 0);
		// Done
		if ( isAllSucceded ) {
			didSuccess ( seccessPitemList );
		}
		// Error
		else {
			var errorLog = string.Join (", ", returnArray.Select (e => e.ToString () ).ToArray () );
			JALTAROLog.I ("PURCHASE - PurchaseSuccessProc : Error=" +  errorLog);
			didError ("PurchaseSuccessProc failed cause by error=" +  errorLog);
		}
		
		// localにデータを保存
		if(isChanged) {
			// This save also runs on the error path, because a log entry may have been updated or
			// removed even when no item was delivered.
			PurchaseManager.SavePurchaseData();
		}
	}
	
	/// <summary>
	/// Returns 0 or an error code and may change LogData and set isSave. Orders already at state
	/// 200 are rejected with 300. Otherwise a purchased order is logged at 100 and its item added,
	/// while a canceled or refunded order has its log entry removed and still returns 0.
	/// </summary>
	private int AddPurchaseInfo (GooglePurchase _gp, List<PItem> pitem, ref bool isSave)
	{
		if(string.IsNullOrEmpty(_gp.packageName) || !_gp.packageName.Equals(PACKAGE_NAME)) {
			JALTAROLog.W("PURCHASE - Invalid PackageName !!!" + _gp.packageName);
			return 100;
		}
		JALTAROLog.I ("PURCHASE - AddPurchaseInfo 1 : " + _gp);
		var result = 0;
		var id = _gp.orderId;
		var productId = _gp.productId;
		var pcTime = _gp.purchaseTime;
		var purchaseState = (int)_gp.purchaseState;
		
		PurchaseLog.PLog newLog = null;
		var sign = string.Empty;
		// A signature stored at state 0 by the awaiting-verification handler is carried over into
		// the updated record.
		if(LogData.Logs.ContainsKey(id)) {
			newLog = LogData.Logs[id];
			if(newLog != null && !string.IsNullOrEmpty(newLog.signature)) {
				sign = newLog.signature;
			}
		}
		
		if(newLog == null || newLog.purchaseState != 200) {
			JALTAROLog.I ("PURCHASE - AddPurchaseInfo 2");
			if(purchaseState == GOOGLE_PURCHASED) {
				JALTAROLog.I ("PURCHASE - AddPurchaseInfo 3");
				var pitemSold = GetPItem(productId);
				if(pitemSold != null) {
					JALTAROLog.I ("PURCHASE - AddPurchaseInfo 4");
					if(newLog == null) {
						newLog = new PurchaseLog.PLog();
					}
					newLog.orderID = id;
					newLog.itemID = productId;
					newLog.purchaseTime = pcTime;
					newLog.signature = sign;
					newLog.purchaseState = 100;
					
					LogData.Logs[id] = newLog;
					
					// The list receives the shared mPItems object, not a copy, so orderID and
					// signature reflect the latest order stamped on it. Two orders of one product
					// add the same object twice.
					pitemSold.orderID = id;
					pitemSold.signature = sign;
					
					pitem.Add(pitemSold);

					isSave = true;
				}
				else {
					JALTAROLog.W("PURCHASE - AddPurchaseInfo : Invalid ProductID !!!" + productId);
					result = 200;	
				}
			}
			else {
				if(LogData.Logs.ContainsKey(id)) {
					LogData.Logs.Remove(id);
					
					isSave = true;
				}
			}
		}
		else {
			// 同じデータあり
			JALTAROLog.W("PURCHASE - AddPurchaseInfo : Same OrderID Exist!! :: " + id);
			result = 300;
		}
		return result;
	}
	
	private void OnPurchaseFailedEvent (string _error, int resCode = 0)
	{
		JALTAROLog.I("PURCHASE - PurchaseManager.OnPurchaseFailedEventFunc : 「" + _error + "」 : resCode = " + resCode );
		StartCoroutine(OnPurchaseFailedEventWaitFunc(_error, resCode));
	}
	
	/// <summary>
	/// Waits one second of scaled game time. For response codes -1002 and 7 it then retries pending
	/// transactions; any other code passes the error to the listener.
	/// </summary>
	private IEnumerator OnPurchaseFailedEventWaitFunc(string _error, int resCode = 0)
	{
		yield return new WaitForSeconds(1);
		JALTAROLog.I("PURCHASE - PurchaseManager.OnPurchaseFailedEvent  WaitFunc");
				
		if(resCode == -1002 || resCode == 7) {
			JALTAROLog.I("PURCHASE - PurchaseManager.OnPurchaseFailedEvent : Retry");
			this.RetryPendingTransactions();
		}
		else {
			if (this.onPurchaseFailedEventFunc != null) {
				this.onPurchaseFailedEventFunc(_error);
			}
		}
	}
	
	/// <summary>
	/// Marks the logged order as consumed (200) and copies its signature onto the item. The
	/// listener is still called when no log exists for the order. An unknown product is reported as
	/// a consume failure with code 200.
	/// </summary>
	private void OnConsumePurchaseSucceededEvent (GooglePurchase _gp)
	{
		JALTAROLog.I("PURCHASE - PurchaseManager.OnConsumePurchaseSucceededEventFunc");
		
		var isChanged = false;
		
		var errCode = 0;
		var pitem = this.GetPItem(_gp.productId);
		if(pitem != null) {
			var orderId = _gp.orderId;
			if(LogData.Logs.ContainsKey(orderId)) {
				PurchaseLog.PLog log = LogData.Logs[orderId];
				log.purchaseState = 200;
				LogData.Logs[orderId] = log;
				
				pitem.signature = log.signature;
				
				isChanged = true;
			}
			
			if (this.onConsumePurchaseSucceededEventFunc != null) {
				var state = (int)_gp.purchaseState;
				this.onConsumePurchaseSucceededEventFunc(_gp, state, pitem);
			}		
		}
		else {
			errCode = 200;
			// 処理エラー
			JALTAROLog.I ("PURCHASE - OnConsumePurchaseSucceededEvent Error=" +  errCode);
			OnConsumePurchaseFailedEvent("purchase failed cause by error=" +  errCode);
		}
		
		// データが変更されたときだけ
		if(isChanged) {
			PurchaseManager.SavePurchaseData();
		}
	}
	
	private void OnConsumePurchaseFailedEvent (string _error)
	{
		JALTAROLog.I("PURCHASE - PurchaseManager.OnConsumePurchaseFailedEventFunc");
		if (this.onConsumePurchaseFailedEventFunc != null) {
			this.onConsumePurchaseFailedEventFunc(_error);
		}
	}

	/// <summary>
	/// Handlers attach to the plugin's static events and stay attached until CleanupEvent removes
	/// them. Calling this twice would run each handler twice per event.
	/// </summary>
	private void InitEvent ()
	{
		IsRestoreMode = false;
		
		GoogleIABManager.billingSupportedEvent += OnBillingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += OnQueryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += OnPurchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += OnConsumePurchaseFailedEvent;
	}
	
	private void CleanupEvent ()
	{
		GoogleIABManager.billingSupportedEvent -= OnBillingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= OnBillingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= OnQueryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= OnQueryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= OnPurchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= OnConsumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= OnConsumePurchaseFailedEvent;
	}
    
	
	#region PURCHASE DATA
	/// <summary>
	/// A read failure or a null result starts a fresh log. That log is written only when isCanBoot
	/// is true; otherwise the file is left as it was until the next save.
	/// </summary>
	public static void LoadPurchaseData (bool isCanBoot)
	{
		JALTAROLog.V("Load Purchase");
		//財産データファイル読み込み
		bool isLoad = false;
		var fileName = Constants.PURCHASE_FILE;
		try {
			using (var br = new JALTARODataBinaryReader( fileName )) {
				LogData = PurchaseLog.Deserialize(br);
				br.Close();
			}
			isLoad = (LogData != null);
		}
		catch (Exception e) {
			JALTAROLog.W ("Load LogData FaileDef.", e);
			isLoad = false;
		}
		
		if (isLoad) {
			JALTAROLog.V("Load LogData Success!!");
		}
		else {
			JALTAROLog.I ("New LogData");
			LogData = PurchaseLog.CreateForNewPurchaseLog();
			if (isCanBoot) {
				PurchaseManager.SavePurchaseData ();
			}
			else {
				JALTAROLog.I ("CanBoot:false LogData not save");
			}
		}
	}
	
	/// <summary>
	/// Writes the whole log to Constants.PURCHASE_FILE. Errors are only logged, so the in-memory
	/// log can run ahead of the file.
	/// </summary>
	public static void SavePurchaseData ()
	{
		JALTAROLog.V ("Save PurchaseData");
		try {
			var fileName = Constants.PURCHASE_FILE;
			using (var bw = new JALTARODataBinaryWriter( fileName ))
			{
				PurchaseManager.LogData.Serialize (bw);
				bw.Close ();
			}
		}
		catch (Exception e) {
			JALTAROLog.W ("Could not save purchase log.", e);
		}
	}
	#endregion PURCHASE DATA
	
	/// <summary>
	/// Returns the table price for the ID, or 0 when the ID has no entry.
	/// </summary>
	public int GetPrice (string _itemID)
	{
		int val = 0;
		if (PurchaceItemInfo.PURCHACE_COST_TBL.TryGetValue (_itemID, out val)) {
			return val;
		}
		return val;
	}

}
