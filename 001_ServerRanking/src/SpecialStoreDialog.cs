/*
 * Shows a store dialog that lists time-limited sales, built from the game's campaign, spotlight,
 * gem and PCO sale data, and opens a purchase or error sub-dialog when an entry is tapped. Init
 * records the route and close callback and reports the visit to the server; BuildDialog then
 * creates the panels, header, scrolling background, gem counter and list. A tap flows through
 * DidTapExchange to a sub-dialog whose close callback reaches ClosedSaleDialog, which refreshes
 * the list and returns the state to MAIN. The MAIN/WAIT/EXCHANGE state gates input, and
 * mLastMakeListTime is shared between the list builders and ClosedSaleDialog to detect that time
 * has moved on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpecialStoreDialog : DialogBase
{
	/// <summary>
	/// Only MAIN accepts taps and the back key; WAIT covers an open error confirm or tutorial,
	/// EXCHANGE an open purchase sub-dialog, and both go back to MAIN through ClosedSaleDialog or
	/// the end of the tutorial.
	/// </summary>
	public enum STATE
	{
		MAIN = 0,
		WAIT = 1,
		EXCHANGE = 2
	}

	/// <summary>
	/// Read from each entry's sale data to pick the DidTapExchange branch and the clock used for
	/// the expiry check.
	/// </summary>
	public enum SaleDataType
	{
		CampaignSale = 0,
		SpotlightSale = 1,
		GemSale = 2,
		PCOSale = 3
	}

	/// <summary>
	/// Sent to the server as an int in Init; Event and WoodStockRace raise PurchasePlace and each
	/// sub-dialog's Place by one, and only WoodStockRace allows the race point-up boosters.
	/// </summary>
	public enum Route
	{
		Normal = 0,
		Event = 1,
		WoodStockRace = 2,
		Deeplink = 3
	}

	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

	/// <summary>
	/// Read by CreateUI to place the background top below the header.
	/// </summary>
	public float mTitleHeaderHeight { get; private set; }

	private Action mClosedEvent;

	private UILabel mGemNum;

	private SpecialStoreListItemList mPrizeItemList;

	private SpecialStoreListItem mChoicedSaleItem;

	/// <summary>
	/// Last Dollar value written to the gem label, so UpdateGemNum rewrites the text only when the
	/// value differs or is forced.
	/// </summary>
	private int oldGemNum;

	private UISprite mTutoFilter;

	private UIAnchor mAnchorB;

	private UIPanel mUIPanel;

	private UIPanel mDialogPanel;

	/// <summary>
	/// Remote time at the last list build; ClosedSaleDialog refills the list when GetRemoteTime no
	/// longer matches it.
	/// </summary>
	private DateTime mLastMakeListTime = DateTimeUtil.UnitTimeEpoch;

	/// <summary>
	/// Extra size of the scrolling background and the span of its drift: 150 lets the sprite move
	/// from 75 below to 75 above its base position on each axis.
	/// </summary>
	private readonly int scrollbgSize = 150;

	private GameObject mSoldOutNotice;

	private UILabel mNoticeLabel;

	private Route mRoute;

	/// <summary>
	/// Applied only inside BuildDialog, so SetDialogPanelDepth has to be called before the dialog
	/// is built to take effect.
	/// </summary>
	private int mDialogPanelDepth;
	/// <summary>
	/// The enter count is incremented before it is read, so a player's first visit reports 1.
	/// PurchasePlace is 2 for event and race routes and 1 otherwise; OnCloseFinished sets it back
	/// to 0.
	/// </summary>
	public void Init(Action closedEvent , Route route)
	{
		this.mClosedEvent = closedEvent;
		this.mRoute = route;
		SingletonMonoBehaviour<GameMain>.Instance.mPlayer.SpecialStoreEnterNum++;
		int specialStoreEnterNum = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.SpecialStoreEnterNum;
		int medal = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Medal;
		int currentEventID = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentEventID;
		int currentLevel = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel;
		ServerCram.SpecialStoreEnter(specialStoreEnterNum, (int)this.mRoute, medal, currentEventID, currentLevel, null);
		if (route == Route.Event || route == Route.WoodStockRace)
		{
			SingletonMonoBehaviour<GameMain>.Instance.PurchasePlace = 2;
		}
		else
		{
			SingletonMonoBehaviour<GameMain>.Instance.PurchasePlace = 1;
		}
	}

	/// <summary>
	/// UpdatedStoreInfo is cleared after base startup so ClosedSaleDialog only reacts to store
	/// updates that arrive while this dialog is open.
	/// </summary>
	public override void Start()
	{
		UpdateSpotLightSaleSaveData();
		base.Start();
		mGame.UpdatedStoreInfo = false;
	}

	/// <summary>
	/// Destroys the bottom anchor's object when BuildDialog created one.
	/// </summary>
	public override void OnDestroy()
	{
		if (this.mAnchorB != null)
		{
			SDGraphics.SafeDestroy(this.mAnchorB.gameObject);
		}
	}

	/// <summary>
	/// While busy only the state machine advances; otherwise the gem label is polled each frame so
	/// Dollar changes made elsewhere show up. The switch does no per-state work.
	/// </summary>
	public override void Update()
	{
		base.Update();
		if (GetBusy())
		{
			mState.Update();
			return;
		}
		switch (mState.GetStatus())
		{
		case STATE.MAIN:
			break;
		case STATE.WAIT:
			break;
		case STATE.EXCHANGE:
			break;
		}
		UpdateGemNum();
		mState.Update();
	}

	/// <summary>
	/// Two panels are made: mUIPanel (sorting order 400) holds the header, gem counter and bottom
	/// bar, and mDialogPanel (500) hosts every sub-dialog so they draw above it. Both are shifted
	/// by the negative world y of this object to cancel its offset.
	/// </summary>
	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		Vector2 vector = Util.LogScreenSize();
		this.mBaseDepth = 70;
		this.mUIPanel = Util.CreateGameObject("UIPanel", base.gameObject).AddComponent<UIPanel>();
		this.mUIPanel.sortingOrder = 400;
		this.mUIPanel.transform.localPosition = new Vector3(0f, 0f - base.transform.position.y, 0f);
		this.mUIPanel.depth = 0;
		this.mAnchorB = Util.CreateAnchor("SpecialStoreAnchorB", this.mUIPanel.gameObject, UIAnchor.Side.Bottom, this.GetComponent<Camera>(), false);
		this.mAnchorB.runOnlyOnce = true;
		this.mDialogPanel = Util.CreateGameObject("DialogPanel", base.gameObject).AddComponent<UIPanel>();
		this.mDialogPanel.sortingOrder = 500;
		this.mDialogPanel.transform.localPosition = new Vector3(0f, 0f - base.transform.position.y, 0f);
		this.mDialogPanel.depth = this.mDialogPanelDepth;
		CreateUI();
		UISprite uISprite = Util.CreateSprite("Background", this.mAnchorB.gameObject, atlas);
		Util.SetSpriteInfo(uISprite, "453", mBaseDepth + 11, new Vector3(0f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Bottom);
		uISprite.type = UIBasicSprite.Type.Tiled;
		// Bottom bar height is 100 plus the bottom safe-area inset, e.g. an inset of 34 gives 134;
		// width is screen width plus 4.
		int dimensionY = 100 + (int)SDGraphics.SafeArea.EdgeBotomY;
		uISprite.SetDimensions((int)vector.x + 4, dimensionY);
		CreateList();
	}

	/// <summary>
	/// Any previous list is destroyed before a new one is made, so the dialog never holds two
	/// lists.
	/// </summary>
	private void CreateList()
	{
		if (this.mPrizeItemList != null)
		{
			UnityEngine.Object.Destroy(this.mPrizeItemList.gameObject);
			this.mPrizeItemList = null;
		}
		DateTime remoteTime = GetRemoteTime();
		List<SpecialStoreListItem> saleList = GetSaleList();
		float num = 10f;
		this.mLastMakeListTime = remoteTime;
		// Vertical offset is 10 on most screens and 10 - 25 = -15 on 2:1 aspect screens.
		int num2 = Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1 ? (-25) : 0;
		this.mPrizeItemList = SpecialStoreListItemList.Make(base.gameObject, base.gameObject, saleList, 0f, num + (float)num2, mBaseDepth + 10, SpecialStoreListItemList.LIST_HEIGHT, DidTapExchange);
		this.mLastMakeListTime = remoteTime;
		if (saleList.Count == 0)
		{
			SetDispSoldOutNotice(isDisp: true);
		}
		else
		{
			SetDispSoldOutNotice(isDisp: false);
		}
	}

	/// <summary>
	/// Reuses the existing list object, so CreateList must have run first; the items are replaced
	/// and the list rebuilt in place.
	/// </summary>
	private void UpdateList()
	{
		List<SpecialStoreListItem> saleList = GetSaleList();
		DateTime remoteTime = GetRemoteTime();
		this.mLastMakeListTime = remoteTime;
		this.mPrizeItemList.ClearListItem();
		foreach (SpecialStoreListItem item in saleList)
		{
			this.mPrizeItemList.AddListItem(item);
		}
		this.mPrizeItemList.Reconstruct();
		this.mLastMakeListTime = remoteTime;
		if (saleList.Count == 0)
		{
			SetDispSoldOutNotice(isDisp: true);
		}
		else
		{
			SetDispSoldOutNotice(isDisp: false);
		}
	}

	/// <summary>
	/// An entry is marked last-time when fewer than 24 hours remain before its EndTime relative to
	/// GetRemoteTime: 23.5 hours left gives true, exactly 24 gives false. Spotlight entries are
	/// also marked sold out once the player's save data reports the buy limit reached. The PCO
	/// entry is added first, but list.Sort reorders everything by the items' own comparison.
	/// </summary>
	private List<SpecialStoreListItem> GetSaleList()
	{
		DateTime remoteTime = GetRemoteTime();
		List<SpecialStoreListItem> list = new List<SpecialStoreListItem>();
		List<CampaignSaleEntry> campaignSaleList = null;
		List<SpotlightSale> spotlightSaleList = null;
		List<GemSaleEntry> gemSaleList = null;
		PCOSaleEntry pCOSaleEntry = null;
		mGame.IsSpecialStoreEnable(out campaignSaleList, out spotlightSaleList, out gemSaleList, out pCOSaleEntry, true, false, false, false);
		if (pCOSaleEntry != null)
		{
			TimeSpan timeSpan = pCOSaleEntry.EndTime - remoteTime;
			bool flag = timeSpan.TotalHours < 24.0;
			SpecialStoreListItemList.MakeAddItem(list, new SpecialSaleData(pCOSaleEntry, false, flag));
		}
		foreach (CampaignSaleEntry item in campaignSaleList)
		{
			TimeSpan timeSpan2 = item.EndTime - remoteTime;
			bool lastTime = timeSpan2.TotalHours < 24.0;
			SpecialStoreListItemList.MakeAddItem(list, new SpecialSaleData(item, false, lastTime));
		}
		foreach (SpotlightSale item2 in spotlightSaleList)
		{
			TimeSpan timeSpan3 = item2.EndTime - remoteTime;
			bool flag2 = timeSpan3.TotalHours < 24.0;
			SpotlightSaleSaveData spotLightSaveData = mGame.mPlayer.GetSpotLightSaveData(item2.ID);
			bool flag3 = spotLightSaveData.IsOverBuyNum(item2);
			SpecialStoreListItemList.MakeAddItem(list, new SpecialSaleData(item2, flag3, flag2));
		}
		foreach (GemSaleEntry item3 in gemSaleList)
		{
			TimeSpan timeSpan4 = item3.EndTime - remoteTime;
			bool lastTime2 = timeSpan4.TotalHours < 24.0;
			SpecialStoreListItemList.MakeAddItem(list, new SpecialSaleData(item3, false, lastTime2));
		}
		list.Sort();
		return list;
	}

	/// <summary>
	/// With no event info the epoch is returned. With a network profile, the later of the event
	/// timestamp and the profile's time is converted from a Unix timestamp to local time, so the
	/// result never falls behind the event time; otherwise EventInfo.EventTime is used as is.
	/// </summary>
	public DateTime GetRemoteTime()
	{
		if (GameMain.EventInfo == null)
		{
			return DateTimeUtil.UnitTimeEpoch;
		}
		DateTime result;
		if (SingletonMonoBehaviour<GameMain>.Instance.NetworkProfile != null)
		{
			result = DateTimeUtil.UnixTimeStampToDateTime(Math.Max(GameMain.EventInfo.EventTimeEpoch, SingletonMonoBehaviour<GameMain>.Instance.NetworkProfile.time)).ToLocalTime();
		}
		else
		{
			result = GameMain.EventInfo.EventTime;
		}
		return result;
	}

	public override void OnOpenFinished()
	{
		if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.FIRSTINSALESHOP_0))
		{
			TutorialStart(Def.TUTORIAL_INDEX.FIRSTINSALESHOP_0);
		}
		// The list is moved up one unit and then back, so its final position is unchanged.
		Vector3 localPosition = this.mPrizeItemList.gameObject.transform.localPosition;
		Vector3 localPosition2 = localPosition;
		localPosition2.y += 1f;
		this.mPrizeItemList.gameObject.transform.localPosition = localPosition2;
		this.mPrizeItemList.gameObject.transform.localPosition = localPosition;
	}

	/// <summary>
	/// The close callback runs before PurchasePlace is reset to 0 and the object is destroyed.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (this.mClosedEvent != null)
		{
			this.mClosedEvent();
		}
		SingletonMonoBehaviour<GameMain>.Instance.PurchasePlace = 0;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// After closing, mPrizeItemList is null, so list methods such as UpdateList or OnOpenFinished
	/// must not run afterwards.
	/// </summary>
	public override void Close()
	{
		CloseSubDialogs();
		base.Close();
		if (this.mPrizeItemList != null)
		{
			SDGraphics.SafeDestroy(this.mPrizeItemList.gameObject);
			this.mPrizeItemList = null;
		}
	}

	private void CloseSubDialogs()
	{
	}

	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	/// <summary>
	/// Ignored unless idle and in MAIN, so the back key does nothing while a sub-dialog or tutorial
	/// is up.
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		if (!GetBusy() && mState.GetStatus() == STATE.MAIN)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
			Close();
		}
	}

	/// <summary>
	/// The tapped view is matched back to its list item; gem and PCO sales are checked against
	/// GetFastTime, the others against mGame's GetRemoteTime (not this class's method). Each
	/// refusal goes through ErrorOpenSaleConfirmDialog and returns before the final EXCHANGE reset;
	/// campaign kinds and sale types without a case return still in MAIN, with mChoicedSaleItem
	/// already set.
	/// </summary>
	private void DidTapExchange(View_SpecialStoreItem view)
	{
		if (GetBusy())
		{
			return;
		}
		STATE status = mState.GetStatus();
		if (status != STATE.MAIN)
		{
			return;
		}
		SpecialStoreListItem item = mPrizeItemList.FindListItem(view.gameObject);
		if (item == null)
		{
			return;
		}
		// With the base depth of 70 from BuildDialog this is 85, above the list (80) and
		// background widgets (81 to 83).
		int baseDepth = mBaseDepth + 15;
		mChoicedSaleItem = item;
		DateTime time;
		if (mChoicedSaleItem.mSpecialSaleData.mType == SaleDataType.GemSale || mChoicedSaleItem.mSpecialSaleData.mType == SaleDataType.PCOSale)
		{
			time = mGame.GetFastTime(false);
		}
		else
		{
			time = mGame.GetRemoteTime();
		}
		if (!item.mSpecialSaleData.IsInTime(time))
		{
			ErrorOpenSaleConfirmDialog(Util.MakeLText("SaleShop_Error_Title_Oops"), Util.MakeLText("SaleShop_Error_Desc_OverTime"), false);
			return;
		}
		switch (mChoicedSaleItem.mSpecialSaleData.mType)
		{
		case SaleDataType.CampaignSale:
			switch ((CampaignSaleEntry.CANPEIGNKIND)mChoicedSaleItem.mSpecialSaleData.mCampaignSale.Kind)
			{
			case CampaignSaleEntry.CANPEIGNKIND.HEART:
			{
				// Heart purchases use Place 5, or 6 when entered from an event or race route; a
				// full normal life refuses the purchase.
				int place4 = 5;
				if (mRoute == Route.Event || mRoute == Route.WoodStockRace)
				{
					place4 = 6;
				}
				if (mGame.mPlayer.IsNormalLifeFull())
				{
					ErrorOpenSaleConfirmDialog(Util.MakeLText("SaleShop_Error_Title_Oops"), Util.MakeLText("SaleShop_Error_Desc_OverHeart"), false);
					return;
				}
				else
				{
					BuyHeartDialog buyHeartDialog = Util.CreateGameObject("HeartDialog", mDialogPanel.gameObject).AddComponent<BuyHeartDialog>();
					buyHeartDialog.InitSetFromStore();
					buyHeartDialog.Place = place4;
					buyHeartDialog.SetBaseDepth(baseDepth);
					buyHeartDialog.SetClosedCallback(delegate
					{
						ClosedSaleDialog(reconstruct: false);
					});
				}
				break;
			}
			case CampaignSaleEntry.CANPEIGNKIND.BOOSTER:
			{
				// An unparsable key becomes 0, which EnumHelper maps to a booster kind with NONE
				// as fallback.
				if (!int.TryParse(mChoicedSaleItem.mSpecialSaleData.mCampaignSale.Key, out int result))
				{
					result = 0;
				}
				Def.BOOSTER_KIND boosterKind = EnumHelper.FromObject(result, Def.BOOSTER_KIND.NONE);
				int place3 = 4;
				if (mRoute == Route.Event || mRoute == Route.WoodStockRace)
				{
					place3 = 5;
				}
				switch (boosterKind)
				{
				// Point-up boosters need the race route, existing race save data and no booster
				// still running (remaining time above 0); the first failing check picks the
				// message.
				case Def.BOOSTER_KIND.MP_POINTUP2:
				case Def.BOOSTER_KIND.MP_POINTUP3:
				case Def.BOOSTER_KIND.MP_POINTUP5:
					if (mRoute != Route.WoodStockRace)
					{
						ErrorOpenSaleConfirmDialog(Util.MakeLText("SaleShop_Error_Title_Oops"), Util.MakeLText("SaleShop_Error_Desc_OutRace"), false);
						return;
					}
					else if (mGame.mPlayer.TrialEvent2SaveData == null)
					{
						ErrorOpenSaleConfirmDialog(Util.MakeLText("SaleShop_Error_Title_Oops"), Util.MakeLText("SaleShop_Error_Desc_NoDataRace"), false);
						return;
					}
					else if (mGame.mPlayer.TrialEvent2SaveData.ReminingTimeBooster > 0.0)
					{
						ErrorOpenSaleConfirmDialog(Util.MakeLText("SaleShop_Error_Title_Activated"), Util.MakeLText("SaleShop_Error_Desc_PUP"), false);
						return;
					}
					else
					{
						MPBuyBoosterDialog mPBuyBoosterDialog = Util.CreateGameObject("MPBuyBoosterDialog", mDialogPanel.gameObject).AddComponent<MPBuyBoosterDialog>();
						mPBuyBoosterDialog.Place = place3;
						mPBuyBoosterDialog.SetBaseDepth(baseDepth);
						mPBuyBoosterDialog.Init(boosterKind, MPBuyBoosterDialog.TUTORIALMODE.NONE, true);
						// On BUY the chosen kind and effect time are stored on the race save data,
						// one booster of a point-up kind is subtracted and the game saved; the
						// list is closed without a rebuild whatever was chosen.
						mPBuyBoosterDialog.SetClosedCallback(delegate(MPBuyBoosterDialog.SELECT_ITEM i, Def.BOOSTER_KIND kind, int effectTime)
						{
							if (i == MPBuyBoosterDialog.SELECT_ITEM.BUY)
							{
								mGame.mPlayer.TrialEvent2SaveData.UseBoosterKind = kind;
								mGame.mPlayer.TrialEvent2SaveData.ReminingTimeBooster = effectTime;
								switch (kind)
								{
								case Def.BOOSTER_KIND.MP_POINTUP2:
								case Def.BOOSTER_KIND.MP_POINTUP3:
								case Def.BOOSTER_KIND.MP_POINTUP5:
									mGame.mPlayer.SubBoosterNum(kind, 1);
									break;
								}
								mGame.Save();
							}
							ClosedSaleDialog(reconstruct: false);
						});
					}
					break;
				default:
				{
					BuyBoosterDialog buyBoosterDialog = Util.CreateGameObject("BuyBoosterDialog", mDialogPanel.gameObject).AddComponent<BuyBoosterDialog>();
					buyBoosterDialog.Place = place3;
					buyBoosterDialog.SetBaseDepth(baseDepth);
					buyBoosterDialog.Init(boosterKind, true);
					buyBoosterDialog.SetClosedCallback(delegate
					{
						ClosedSaleDialog(reconstruct: false);
					});
					break;
				}
				}
				break;
			}
			default:
				return;
			}
			break;
		case SaleDataType.SpotlightSale:
		{
			// Checks run in order: missing save data, kind 2 while InfiniteLife is on, kind 3
			// while MaxHeartUp is on, then the buy limit; only the first match is shown.
			SpotlightSale spotlightSale = mChoicedSaleItem.mSpecialSaleData.mSpotlightSale;
			SpotlightSaleSaveData spotLightSaveData = mGame.mPlayer.GetSpotLightSaveData(spotlightSale.ID);
			int place2 = 4;
			if (mRoute == Route.Event || mRoute == Route.WoodStockRace)
			{
				place2 = 5;
			}
			if (spotLightSaveData == null)
			{
				ErrorOpenSaleConfirmDialog(Util.MakeLText("SaleShop_Error_Title_Oops"), Util.MakeLText("SaleShop_Error_Desc_NoDataSSale"), false);
				return;
			}
			else if (spotlightSale.Kind == 2 && mGame.mPlayer.InfiniteLife)
			{
				ErrorOpenSaleConfirmDialog(Util.MakeLText("SaleShop_Error_Title_Activated"), Util.MakeLText("SaleShop_Error_Desc_InfHeart"), false);
				return;
			}
			else if (spotlightSale.Kind == 3 && mGame.mPlayer.MaxHeartUp)
			{
				ErrorOpenSaleConfirmDialog(Util.MakeLText("SaleShop_Error_Title_Activated"), Util.MakeLText("SaleShop_Error_Desc_MaxUp"), false);
				return;
			}
			else if (spotLightSaveData.IsOverBuyNum(spotlightSale))
			{
				ErrorOpenSaleConfirmDialog(Util.MakeLText("SaleShop_Error_Title_Oops"), Util.MakeLText("SaleShop_Error_Desc_NoRemain"), false);
				return;
			}
			else
			{
				SpotlightSaleDialog spotlightSaleDialog = Util.CreateGameObject("SpotlightSaleDialog", mDialogPanel.gameObject).AddComponent<SpotlightSaleDialog>();
				spotlightSaleDialog.Place = place2;
				spotlightSaleDialog.Init(mChoicedSaleItem.mSpecialSaleData.mSpotlightSale);
				spotlightSaleDialog.SetClosedCallback(ClosedSpotLightSaleDialog);
				spotlightSaleDialog.SetBaseDepth(baseDepth);
			}
			break;
		}
		case SaleDataType.GemSale:
		{
			// Gem and PCO sales both open a PurchaseDialog and ask for a list rebuild when it
			// closes.
			PurchaseDialog purchaseDialog2 = Util.CreateGameObject("PurchaseDialog", mDialogPanel.gameObject).AddComponent<PurchaseDialog>();
			purchaseDialog2.SetClosedCallback(delegate
			{
				ClosedSaleDialog(reconstruct: true);
			});
			purchaseDialog2.SetBaseDepth(baseDepth);
			break;
		}
		case SaleDataType.PCOSale:
		{
			PurchaseDialog purchaseDialog = Util.CreateGameObject("PurchaseDialog", mDialogPanel.gameObject).AddComponent<PurchaseDialog>();
			purchaseDialog.SetClosedCallback(delegate
			{
				ClosedSaleDialog(reconstruct: true);
			});
			purchaseDialog.SetBaseDepth(baseDepth);
			break;
		}
		default:
			return;
		}
		// Reached only when a sub-dialog was created in one of the cases above.
		mState.Reset(STATE.EXCHANGE, true);
	}

	/// <summary>
	/// Both arguments are ignored; the save data is re-read, the chosen item is marked sold out
	/// when its limit is reached, and the list is rebuilt only in that case.
	/// </summary>
	private void ClosedSpotLightSaleDialog(SpotlightSaleDialog.SELECT_ITEM i, SpotlightSale _ss)
	{
		SpotlightSale mSpotlightSale = mChoicedSaleItem.mSpecialSaleData.mSpotlightSale;
		SpotlightSaleSaveData spotLightSaveData = mGame.mPlayer.GetSpotLightSaveData(mSpotlightSale.ID);
		bool flag = spotLightSaveData.IsOverBuyNum(mSpotlightSale);
		mChoicedSaleItem.mSpecialSaleData.mbSoldOut = flag;
		ClosedSaleDialog(flag);
	}

	/// <summary>
	/// Clears the choice and enters WAIT; closing the confirm runs ClosedSaleDialog, which restores
	/// MAIN.
	/// </summary>
	private void ErrorOpenSaleConfirmDialog(string title, string desc, bool reconstruct)
	{
		int depth = mBaseDepth + 15;
		ConfirmDialog confirmDialog = Util.CreateGameObject("ConfirmDialog", mDialogPanel.gameObject).AddComponent<ConfirmDialog>();
		confirmDialog.Init(title, desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
		confirmDialog.SetClosedCallback(delegate
		{
			ClosedSaleDialog(reconstruct);
		});
		confirmDialog.SetBaseDepth(depth);
		mChoicedSaleItem = null;
		mState.Reset(STATE.WAIT, true);
	}

	/// <summary>
	/// Priority: a store data update refreshes spotlight save data and refills the list; else a
	/// remote time different from the last build refills it even when reconstruct is false; else
	/// the list is only rebuilt when asked. The gem label is then forced and input reopened.
	/// </summary>
	public void ClosedSaleDialog(bool reconstruct)
	{
		if (mGame.UpdatedStoreInfo)
		{
			UpdateSpotLightSaleSaveData();
			UpdateList();
			mGame.UpdatedStoreInfo = false;
		}
		else if (mLastMakeListTime != GetRemoteTime())
		{
			UpdateList();
		}
		else if (reconstruct)
		{
			mPrizeItemList.Reconstruct();
		}
		UpdateGemNum(force: true);
		mState.Reset(STATE.MAIN, false);
	}

	/// <summary>
	/// force rewrites the label even when Dollar equals oldGemNum; a missing label only skips the
	/// text.
	/// </summary>
	private void UpdateGemNum(bool force = false)
	{
		if (oldGemNum != mGame.mPlayer.Dollar || force)
		{
			oldGemNum = mGame.mPlayer.Dollar;
			if (mGemNum != null)
			{
				Util.SetLabelText(mGemNum, string.Format("{0}", mGame.mPlayer.Dollar));
			}
		}
	}

	/// <summary>
	/// Background top is half the screen height minus the header height plus 10, and its height is
	/// that top plus half the screen: with height 1136 and header 100, top is 478 and height 1046,
	/// so it ends at -568, the screen bottom.
	/// </summary>
	private void CreateUI()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage header = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage atlas2 = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		UIFont atlasFont = SDGraphics.LoadFont();
		Vector2 vector = Util.LogScreenSize();
		CreateHeader("147", atlas, header, true, 172, 10, mUIPanel.gameObject);
		float bgTop = vector.y / 2f - mTitleHeaderHeight + 10f;
		float bgHeight = bgTop + vector.y / 2f;
		UISprite bgSprite = Util.CreateSprite("Bg", base.gameObject, atlas2);
		Util.SetSpriteInfo(bgSprite, "112", mBaseDepth + 10, new Vector3(0f, bgTop, 0f), Vector3.one, false, UIWidget.Pivot.Top);
		bgSprite.type = UIBasicSprite.Type.Advanced;
		bgSprite.fillDirection = UIBasicSprite.FillDirection.Radial360;
		bgSprite.SetDimensions((int)vector.x + 30, (int)bgHeight);
		bgSprite = Util.CreateSprite("BgPageScroll", base.gameObject, atlas2);
		// The tiled scrolling layer is centred on the background and 150 larger each way, so its
		// drift never exposes an edge.
		Util.SetSpriteInfo(bgSprite, "113", mBaseDepth + 11, new Vector3(0f, bgTop - bgHeight / 2f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		bgSprite.SetDimensions((int)vector.x + 4 + scrollbgSize, (int)bgHeight + scrollbgSize);
		bgSprite.type = UIBasicSprite.Type.Tiled;
		StartCoroutine(ScrollBg(bgSprite));
		UISprite uISprite = Util.CreateSprite("Gem", mUIPanel.gameObject, atlas2);
		// Gem icon sits 65 above the screen bottom plus the safe-area inset; the count label hangs
		// right-aligned 75 to its right.
		Util.SetSpriteInfo(uISprite, "97", mBaseDepth + 12, new Vector3(200f, (0f - vector.y) / 2f + 50f + 15f + SDGraphics.SafeArea.EdgeBotomY, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		oldGemNum = mGame.mPlayer.Dollar;
		UILabel uILabel2 = (mGemNum = Util.CreateLabel("GemNum", uISprite.gameObject, atlasFont));
		Util.SetLabelInfo(uILabel2, string.Empty + mGame.mPlayer.Dollar, mBaseDepth + 13, new Vector3(75f, -3f, 0f), 28, 0, 0, UIWidget.Pivot.Right);
		DialogBase.SetDialogLabelEffect(uILabel2);
	}

	/// <summary>
	/// Moves the sprite one unit left and down per frame; when the offset on an axis reaches -75
	/// (150 / 2 in integer math) it jumps to +75. The loop ends once the sprite is destroyed.
	/// </summary>
	private IEnumerator ScrollBg(UISprite sprite)
	{
		Vector3 basePos = sprite.transform.localPosition;
		while (true)
		{
			if (sprite == null)
			{
				yield break;
			}
			Vector3 nextPos = sprite.transform.localPosition;
			nextPos.x -= 1f;
			if (nextPos.x <= basePos.x - (float)(scrollbgSize / 2))
			{
				nextPos.x = basePos.x + (float)(scrollbgSize / 2);
			}
			nextPos.y -= 1f;
			if (nextPos.y <= basePos.y - (float)(scrollbgSize / 2))
			{
				nextPos.y = basePos.y + (float)(scrollbgSize / 2);
			}
			sprite.transform.localPosition = nextPos;
			yield return null;
		}
	}

	/// <summary>
	/// A 3000 by 3000 black filter at 65 percent opacity with a collider blocks taps on the store;
	/// at depth 84 it sits below sub-dialogs (85) and the tutorial message (95). State stays WAIT
	/// until the tutorial chain ends.
	/// </summary>
	private void TutorialStart(Def.TUTORIAL_INDEX index)
	{
		TutorialStartSub_Message(index);
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
		mTutoFilter = Util.CreateSprite("Filter", mDialogPanel.gameObject, atlas);
		Util.SetSpriteInfo(mTutoFilter, "2", mBaseDepth + 14, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		mTutoFilter.type = UIBasicSprite.Type.Sliced;
		mTutoFilter.SetDimensions(3000, 3000);
		mTutoFilter.color = new Color(0f, 0f, 0f, 0.65f);
		NGUITools.AddWidgetCollider(mTutoFilter.gameObject);
		mState.Reset(STATE.WAIT, true);
	}

	/// <summary>
	/// Offsets, skip button and next-step flag come from Def.TUTORIAL_START_DATA indexed by the
	/// tutorial enum value.
	/// </summary>
	private void TutorialStartSub_Message(Def.TUTORIAL_INDEX index)
	{
		mGame.mTutorial.TutorialStart(index, true);
		TutorialMessageDialog tutorialMessageDialog = Util.CreateGameObject("TutMessageDialog", mDialogPanel.gameObject).AddComponent<TutorialMessageDialog>();
		tutorialMessageDialog.Init(index, Def.TUTORIAL_START_DATA[(int)index].dialogOfsY, -90f, Def.TUTORIAL_START_DATA[(int)index].showSkip, Def.TUTORIAL_START_DATA[(int)index].isNext(), false);
		tutorialMessageDialog.SetDarkFilterFlag(false);
		tutorialMessageDialog.SetBaseDepth(mBaseDepth + 25);
		tutorialMessageDialog.SetClosedCallback(OnTutorialFinished);
	}

	/// <summary>
	/// A skip replaces the index with the step TutorialSkip returns. When that step has no next
	/// index the filter is removed, input reopens and the game is saved; otherwise the next message
	/// is shown and the filter stays.
	/// </summary>
	public void OnTutorialFinished(Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem)
	{
		mGame.mTutorial.TutorialComplete(index);
		mGame.mTutorial.DeleteTutorialArrow();
		mGame.mTutorial.DeleteTutorialAllow2();
		mGame.mTutorial.DeleteTutorialFinger();
		mGame.mTutorial.DeleteTutorialFinger2();
		if (selectItem == TutorialMessageDialog.SELECT_ITEM.SKIP)
		{
			index = mGame.mTutorial.TutorialSkip(index);
		}
		if (Def.TUTORIAL_START_DATA[(int)index].nextIndex == Def.TUTORIAL_INDEX.NONE)
		{
			if (mTutoFilter != null)
			{
				UnityEngine.Object.Destroy(mTutoFilter.gameObject);
				mTutoFilter = null;
			}
			mState.Reset(STATE.MAIN, true);
			mGame.Save();
		}
		else
		{
			TutorialStartSub_Message(Def.TUTORIAL_START_DATA[(int)index].nextIndex);
		}
	}

	/// <summary>
	/// The notice is built once and then only toggled; its text is reset on each show, using the
	/// error message when there is no event info and the plain no-sale message otherwise.
	/// </summary>
	private void SetDispSoldOutNotice(bool isDisp)
	{
		if (isDisp)
		{
			if (mSoldOutNotice == null)
			{
				JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
				UIFont atlasFont = SDGraphics.LoadFont();
				mSoldOutNotice = Util.CreateGameObject("SoldOutNotice", base.gameObject);
				UISprite uISprite = Util.CreateSprite("NoticeBg", mSoldOutNotice.gameObject, atlas);
				Util.SetSpriteInfo(uISprite, "350", mBaseDepth + 11, new Vector3(0f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
				uISprite.type = UIBasicSprite.Type.Sliced;
				uISprite.SetDimensions(500, 166);
				mNoticeLabel = Util.CreateLabel("ItemName", uISprite.gameObject, atlasFont);
			}
			else
			{
				NGUITools.SetActive(mSoldOutNotice, true);
			}
			string label = string.Empty;
			if (GameMain.EventInfo == null)
			{
				label = Localization.Get("SaleShop_NoSale_Error_Message");
			}
			else
			{
				label = Localization.Get("SaleShop_NoSale_Message");
			}
			Util.SetLabelInfo(mNoticeLabel, label, mBaseDepth + 12, new Vector3(0f, 0f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(mNoticeLabel);
		}
		else if (mSoldOutNotice != null)
		{
			NGUITools.SetActive(mSoldOutNotice, false);
		}
	}

	/// <summary>
	/// Runs the game-wide spotlight save data refresh only when event info carries campaign sales
	/// with at least one spotlight entry.
	/// </summary>
	private void UpdateSpotLightSaleSaveData()
	{
		if (GameMain.EventInfo != null && GameMain.EventInfo.campaign_sales != null && GameMain.EventInfo.campaign_sales.GetSpotLightSaleDataNum() > 0)
		{
			SingletonMonoBehaviour<GameMain>.Instance.UpdateSpotLightSaleSaveData();
		}
	}

	/// <summary>
	/// Stored for BuildDialog, which applies it to mDialogPanel's depth.
	/// </summary>
	public void SetDialogPanelDepth(int depth)
	{
		mDialogPanelDepth = depth;
	}
}
