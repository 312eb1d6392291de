/*
 * Shows the result of a mission-mansion puzzle as a list of the room's missions that were open and
 * not cleared before play, each one animating from its pre-play progress to its current progress.
 * When the lucky booster is not already enabled, at least one shown mission could still be
 * boosted, and IsFirstClearPuzzle returns false, the dialog goes from an offer panel to a confirm
 * panel where items are toggled, then to a purchase that spends currency, advances the selected
 * missions' saves and replays the progress animation. The per-item lists are parallel and share
 * one index, and the `playing` and `dialogdisplay` flags make the tap handlers ignore input while
 * an animation or a sub-dialog is running. Create must fill the fields before Unity runs Start,
 * and the won request is sent at most once per dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SelvanoLib;
using SelvanoLib.Unity;

public class Dialog_MissionMansionMissionResult : UIController
{
	/// <summary>
	/// Price of one lucky offer; UpdateOfferCost and DidTapLuckyBuy multiply it by mOfferNum
	/// through the Cost property.
	/// </summary>
	private const int LUCKY_OFFER_GEM = 2;
	/// <summary>
	/// Count of booster-valid, not-yet-cleared items whose lucky toggle is on, recounted by
	/// OfferConfirmDisplay.
	/// </summary>
	private int mOfferNum = 0;
	/// <summary>
	/// True while ProgressAnimation or OpenCloseEffect is running; most tap handlers return early
	/// while it is set.
	/// </summary>
	private bool playing = false;

	/// <summary>
	/// Offers cost nothing while the booster tutorial is playing, so with 3 items selected the
	/// total is 3 * 2 = 6 normally and 0 in the tutorial.
	/// </summary>
	private int Cost
	{
		get
		{
			return mIsPlayTutorial ? 0 : LUCKY_OFFER_GEM;
		}
	}

	/// <summary>
	/// Instantiates the dialog prefab under parent, copies every argument into fields and wires the
	/// DialogBase events; the returned dialog does nothing more until Unity calls Start.
	/// </summary>
	public static Dialog_MissionMansionMissionResult Create(
		Transform parent,
		int _adddepth,
		GameStatePuzzle _gsp,
		SeasonEvent6DialogInfo _di,
		Event6SaveData _sd,
		int _roomid,
		List<Event6SaveData.MissionSaveData> _beforeMissionSaveData,
		List<Event6SaveData.UnlockStatus> _beforeUnlockStatus,
		MissionMansionPuzzleChecker _checker,
		bool _buttondouble,
		System.Action _nextcb,
		System.Action _retrycb,
		System.Action _close)
	{
		GameObject go = Instantiate(Resources.Load("UI/MissionMansionEvent/Dialog_MissionMansionMissionResult")) as GameObject;
		go.transform.SetParent(parent.transform, false);
		// The prefab is parented without keeping its world position, then placed at the parent's
		// origin with z pushed to -40.
		go.transform.localPosition = new Vector3(0f, 0f, -40f);

		Dialog_MissionMansionMissionResult dialog = go.GetComponent<Dialog_MissionMansionMissionResult>();
		dialog.mGameStatePuzzle = _gsp;
		dialog.buttondouble = _buttondouble;
		dialog.mDialogInfo = _di;
		dialog.mSaveData = _sd;
		dialog.mRoomID = _roomid;
		// The room info gives the mission id list whose positions index _beforeMissionSaveData and
		// _beforeUnlockStatus, so both lists must be at least as long as mRoomInfo.mMissionIDs.
		dialog.mRoomInfo = _di.GetRoomInfo(_roomid);
		dialog.mBeforeMissionSaveData = _beforeMissionSaveData;
		dialog.mBeforeUnlockStatus = _beforeUnlockStatus;
		dialog.mChecker = _checker;
		dialog.adddepth = _adddepth;
		dialog.dialog = go.GetComponent<DialogBase>();
		dialog.dialog.onOpeningActiveDisable = true;
		dialog.dialog.IsAutoDestroy = true;
		// Animation autoplay is turned off because Start calls dialog.Restart itself once
		// initialisation has finished.
		dialog.dialog.IsAutoPlayAnim = false;
		dialog.dialog.DidCloseFinishedEvent += (a) => { _close(); };
		// The back key acts on whichever panel is showing: on the offer panel it skips the offer,
		// on the confirm panel it skips the purchase, otherwise it behaves like the OK button.
		dialog.dialog.DidTapBackKeyEvent += (a) => {
			if (dialog.mLuckyOfferGO.activeSelf)
			{
				dialog.DidTapConfirmSkip();
			}
			else if (dialog.mLuckyBuyGO.activeSelf)
			{
				dialog.DidTapBuySkip();
			}
			else
			{
				dialog.DidTapNext();
			}
		};
		dialog.mNextCallback = _nextcb;
		dialog.mRetryCallback = _retrycb;
		return dialog;
	}

	protected void OnDestroy()
	{
		base.OnDestroy();
	}

	public int mNeedNum;

	private int adddepth;
	private System.Action mNextCallback;
	private System.Action mRetryCallback;
	private SeasonEvent6DialogInfo mDialogInfo;
	private Event6SaveData mSaveData;
	private int mRoomID;
	private MissionMansionRoomInfo mRoomInfo;
	private List<Event6SaveData.MissionSaveData> mBeforeMissionSaveData;
	private List<Event6SaveData.UnlockStatus> mBeforeUnlockStatus;
	private MissionMansionPuzzleChecker mChecker;
	/// <summary>
	/// The next six lists are parallel: entry i of each belongs to the list item at
	/// mDisplayItems[i], and each StartDisplay pass adds to all of them together.
	/// </summary>
	private List<MissionMansionMissionInfo> mDisplayItemInfos = new List<MissionMansionMissionInfo>();
	private List<Event6SaveData.MissionSaveData> mDisplayItemSaves = new List<Event6SaveData.MissionSaveData>();
	private List<Event6SaveData.MissionSaveData> mDisplayItemTgSaves = new List<Event6SaveData.MissionSaveData>();
	/// <summary>
	/// Copies of the target saves taken at display time, before any purchase changes them, used as
	/// the baseline for the booster difference in ProgressAnimation.
	/// </summary>
	private List<Event6SaveData.MissionSaveData> mBeforeBoosterTgSaves = new List<Event6SaveData.MissionSaveData>();
	private List<View_MissionMansionMissionPuzzleListItem> mDisplayItems = new List<View_MissionMansionMissionPuzzleListItem>();
	/// <summary>
	/// Per-item flag set when that item's offer was bought; it is passed with the won request and
	/// turns on the booster effects in ProgressAnimation.
	/// </summary>
	private List<bool> mBuyLuckyOffers = new List<bool>();
	/// <summary>
	/// Guards SendCramRequest so the won request goes out once, whichever of Next, Retry, buy or
	/// the no-offer path reaches it first.
	/// </summary>
	private bool mIsSendCramRequest = false;

	/// <summary>
	/// mIsPlayTutorial blocks normal input and is cleared when the tutorial chain ends; mIsTutorial
	/// stays set so the won request still reports that a tutorial ran.
	/// </summary>
	private bool mIsPlayTutorial = false;
	private bool mIsTutorial = false;

	[SerializeField] GameObject mVisibleParentGO;
	[SerializeField] GameObject mListParentGO;
	[SerializeField] UIScrollView mScrollView;
	[SerializeField] UIGrid mGrid;
	[SerializeField] GameObject mButtonDoubleGO;
	[SerializeField] GameObject mButtonSingleGO;
	[SerializeField] GameObject mLuckyOfferGO;
	[SerializeField] GameObject mLuckyConfirmButton;
	[SerializeField] GameObject mLuckyBuyGO;
	[SerializeField] GameObject mLuckyBuyButton;
	[SerializeField] UISprite mLuckyBuyButtonImage;
	[SerializeField] UILabel mLuckyBuyCostLabel;
	/// <summary>
	/// Original colour of the cost label, saved in Start so UpdateOfferCost can restore it after
	/// showing the shortfall colour.
	/// </summary>
	private Color mLuckyBuyCostLabelColor;
	[SerializeField]
	private GameObject mEmptyLabel;
	private GameStatePuzzle mGameStatePuzzle;

	private DialogBase dialog;
	private ConfirmDialog mConfirmDialog = null;

	private bool buttondouble = true;

	/// <summary>
	/// True while a confirm or purchase dialog opened by this dialog is up; several handlers ignore
	/// taps until it is reset.
	/// </summary>
	private bool dialogdisplay = false;

	/// <summary>
	/// Runs as a coroutine: buttons stay disabled until the dialog has finished initialising and
	/// its opening animation has finished, and only then does StartDisplay build the list.
	/// </summary>
	private IEnumerator Start()
	{
		InitDisp();
		IsEnableButtons = false;

		//元の色保存しとく
		mLuckyBuyCostLabelColor = mLuckyBuyCostLabel.color;

		while (!dialog.IsInitEnd)
		{
			// Called every frame until IsInitEnd becomes true.
			dialog.WaitJellyAnim();
			yield return null;
		}

		dialog.Restart();

		while (dialog.IsPlayAnim)
		{
			yield return null;
		}
		IsEnableButtons = true;

		StartDisplay();
	}

	private void InitDisp()
	{
		InitButtons();

		//全てのWidgets & 深度
		AddDepthAllWidget(adddepth);
	}

	/// <summary>
	/// Rebuilds the list in two passes: the first only decides whether the lucky offer applies, and
	/// the second creates one list item per open mission not cleared before play, in either of two
	/// branches that differ only in what happens after the progress animation.
	/// </summary>
	public void StartDisplay()
	{
		// Existing list items are destroyed first; the include-inactive flag also catches hidden
		// ones.
		View_MissionMansionMissionPuzzleListItem[] list = mGrid.gameObject.GetComponentsInChildren<View_MissionMansionMissionPuzzleListItem>(true);
		for (int i = 0, max = list.Length; i < max; ++i)
		{
			Destroy(list[i].gameObject);
		}

		bool displayed = false;
		// First pass: `displayed` becomes true if any open mission was not cleared before play,
		// has a booster value, and is still not cleared after this play.
		for (int i = 0, max = mRoomInfo.mMissionIDs.Count; i < max; ++i)
		{
			int missionid = mRoomInfo.mMissionIDs[i];
			MissionMansionMissionInfo info = mDialogInfo.GetMissionInfo(missionid);
			if (info == null)
			{
				continue;
			}
			// Missions whose unlock status before play was CLOSED or NEED_OPEN_EFFECT are skipped
			// in every pass.
			if (mBeforeUnlockStatus[i] == Event6SaveData.UnlockStatus.CLOSED ||
				mBeforeUnlockStatus[i] == Event6SaveData.UnlockStatus.NEED_OPEN_EFFECT)
			{
				continue;
			}
			Event6SaveData.MissionSaveData save = mSaveData.GetMissionSaveData(mRoomID, i);
			Event6SaveData.MissionSaveData beforesave = mBeforeMissionSaveData[i];
			//プレイ前クリアしてない + booster有効値あり + 今回もクリア出来なかった : オファー対象
			if (beforesave.IsClear == false && info.IsBoosterValidValue() && info.CheckClear(save, false, false) == false)
			{
				displayed = true;
			}
		}
		// Stays true when no mission qualifies for a list item, which shows the empty label at the
		// end.
		bool emptyappear = true;
		// The offer branch needs three things: the lucky booster is not already enabled globally,
		// at least one mission qualified in the first pass, and IsFirstClearPuzzle returned false.
		if (!SingletonMonoBehaviour<GameMain>.Instance.mEv6LuckyBoosterEnable && displayed &&
			!SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Event6SaveData.IsFirstClearPuzzle(mDialogInfo))
		{
			//ブースターチュートリアルあり
			if (SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Event6SaveData.StartPlayBoostTutorial(mDialogInfo, SingletonMonoBehaviour<GameMain>.Instance.mPlayer))
			{
				mIsPlayTutorial = true;
				mIsTutorial = true;
			}


			// The item prefab is loaded once, on the first mission that needs a list item, and
			// reused for the rest.
			Object gomodel = null;
			for (int i = 0, max = mRoomInfo.mMissionIDs.Count; i < max; ++i)
			{
				int missionid = mRoomInfo.mMissionIDs[i];
				MissionMansionMissionInfo info = mDialogInfo.GetMissionInfo(missionid);
				if (info == null)
				{
					continue;
				}
				if (mBeforeUnlockStatus[i] == Event6SaveData.UnlockStatus.CLOSED ||
					mBeforeUnlockStatus[i] == Event6SaveData.UnlockStatus.NEED_OPEN_EFFECT)
				{
					continue;
				}
				Event6SaveData.MissionSaveData save = mSaveData.GetMissionSaveData(mRoomID, i);
				Event6SaveData.MissionSaveData beforesave = mBeforeMissionSaveData[i];
				//プレイ前クリアしてない
				if (beforesave.IsClear)
				{
					continue;
				}
				// The checker's cached save is passed as the comparison data for the item display.
				Event6SaveData.MissionSaveData olddbsave = mChecker.GetCacheSaveData(info.id);


				if (gomodel == null)
				{
					gomodel = Resources.Load("UI/MissionMansionEvent/View_MissionMansionMissionPuzzleListItem");
				}
				GameObject goitem = Instantiate(gomodel) as GameObject;
				goitem.transform.parent = mGrid.gameObject.transform;
				goitem.transform.localScale = Vector3.one;
				goitem.transform.localPosition = Vector3.zero;

				View_MissionMansionMissionPuzzleListItem itemdata = goitem.GetComponent<View_MissionMansionMissionPuzzleListItem>();
				itemdata.Init(() =>
				{
					OfferConfirmDisplay();
				});
				// Starts each item at its pre-play progress with a booster value of 0.
				itemdata.UpdateResultProgressDisplay(mDialogInfo, mSaveData, info, beforesave, 0f, olddbsave, SingletonMonoBehaviour<GameMain>.Instance.mEv6LuckyBoosterEnable);

				mDisplayItems.Add(itemdata);
				mDisplayItemInfos.Add(info);
				mDisplayItemSaves.Add(beforesave);
				mDisplayItemTgSaves.Add(save);
				mBeforeBoosterTgSaves.Add(save.Clone());
				mBuyLuckyOffers.Add(false);

				emptyappear = false;
			}
			mGrid.Reposition();
			mScrollView.UpdatePosition();

			// In the offer branch the won request is not sent yet, so a later purchase can include
			// its bought flags; when the animation ends, the offer panel appears and tutorial step
			// 0 may start.
			StartProgress(() =>
			{
				SetLuckyOffer();
				if (mIsPlayTutorial)
				{
					TutorialStart(Def.TUTORIAL_INDEX.MISSIONMANSION_LUCKY_IN_PUZZLE_0);
				}
			}, false);
		}
		else
		{

			// No-offer branch: builds the same items, sends the won request at once with every
			// bought flag false, and shows the normal buttons once the animation ends.
			Object gomodel = null;
			for (int i = 0, max = mRoomInfo.mMissionIDs.Count; i < max; ++i)
			{
				int missionid = mRoomInfo.mMissionIDs[i];
				MissionMansionMissionInfo info = mDialogInfo.GetMissionInfo(missionid);
				if (info == null)
				{
					continue;
				}
				if (mBeforeUnlockStatus[i] == Event6SaveData.UnlockStatus.CLOSED ||
					mBeforeUnlockStatus[i] == Event6SaveData.UnlockStatus.NEED_OPEN_EFFECT)
				{
					continue;
				}
				Event6SaveData.MissionSaveData save = mSaveData.GetMissionSaveData(mRoomID, i);
				Event6SaveData.MissionSaveData beforesave = mBeforeMissionSaveData[i];
				//プレイ前クリアしてない
				if (beforesave.IsClear)
				{
					continue;
				}
				Event6SaveData.MissionSaveData olddbsave = mChecker.GetCacheSaveData(info.id);


				if (gomodel == null)
				{
					gomodel = Resources.Load("UI/MissionMansionEvent/View_MissionMansionMissionPuzzleListItem");
				}
				GameObject goitem = Instantiate(gomodel) as GameObject;
				goitem.transform.parent = mGrid.gameObject.transform;
				goitem.transform.localScale = Vector3.one;
				goitem.transform.localPosition = Vector3.zero;

				View_MissionMansionMissionPuzzleListItem itemdata = goitem.GetComponent<View_MissionMansionMissionPuzzleListItem>();
				itemdata.Init(() =>
				{
					OfferConfirmDisplay();
				});
				itemdata.UpdateResultProgressDisplay(mDialogInfo, mSaveData, info, beforesave, 0f, olddbsave, SingletonMonoBehaviour<GameMain>.Instance.mEv6LuckyBoosterEnable);

				mDisplayItems.Add(itemdata);
				mDisplayItemInfos.Add(info);
				mDisplayItemSaves.Add(beforesave);
				mDisplayItemTgSaves.Add(save);
				mBeforeBoosterTgSaves.Add(save.Clone());
				mBuyLuckyOffers.Add(false);

				emptyappear = false;
			}
			mGrid.Reposition();
			mScrollView.UpdatePosition();
			SendCramRequest();

			StartProgress(() =>
			{
				if (mIsPlayTutorial)
				{
					StartCoroutine(MessageTutorial(Def.TUTORIAL_INDEX.MISSIONMANSION_LUCKY_IN_PUZZLE_4));
				}
				ButtonObject.SetActive(true);
			}, false);
		}
		if (emptyappear)
		{
			mEmptyLabel.SetActive(true);
		}
	}

	/// <summary>
	/// Redraws every item from the checker's cached save with its offer marking off.
	/// </summary>
	private void OfferDisplay()
	{
		for (int i = 0, max = mDisplayItems.Count; i < max; ++i)
		{
			View_MissionMansionMissionPuzzleListItem itemdata = mDisplayItems[i];
			MissionMansionMissionInfo info = mDisplayItemInfos[i];
			Event6SaveData.MissionSaveData beforesave = mDisplayItemSaves[i];
			Event6SaveData.MissionSaveData beforetg = mDisplayItemTgSaves[i];
			Event6SaveData.MissionSaveData save = mChecker.GetCacheSaveData(info.id);
			itemdata.UpdateResultDisplay(mDialogInfo, mSaveData, info, save, false);
		}
	}

	/// <summary>
	/// Refreshes the confirm panel and recounts mOfferNum; the callback each list item receives in
	/// Init calls this again, so the count and cost label follow every change on an item.
	/// </summary>
	private void OfferConfirmDisplay()
	{
		mOfferNum = 0;
		for (int i = 0, max = mDisplayItems.Count; i < max; ++i)
		{
			View_MissionMansionMissionPuzzleListItem itemdata = mDisplayItems[i];
			MissionMansionMissionInfo info = mDisplayItemInfos[i];
			Event6SaveData.MissionSaveData beforesave = mDisplayItemSaves[i];
			Event6SaveData.MissionSaveData beforetg = mDisplayItemTgSaves[i];
			Event6SaveData.MissionSaveData save = mChecker.GetCacheSaveData(info.id);

			// Missions already cleared by the target save show as cleared and are never counted.
			if (info.CheckClear(beforetg, false, false))
			{
				itemdata.SetClear(info.GetIconAtlas(), info.GetIconSpriteNumber(), info.GetDecription(), false);
			}
			else
			{
				itemdata.UpdateResultDisplay(mDialogInfo, mSaveData, info, save, itemdata.IsLuckyOfferON);
				// Only missions with a booster value can be offered; for the rest the toggle is
				// forced off and its marker removed.
				if (info.IsBoosterValidValue())
				{
					itemdata.SetOfferConfirmDisplay(itemdata.IsLuckyOfferON);
					if (itemdata.IsLuckyOfferON)
					{
						++mOfferNum;
					}
				}
				else
				{
					itemdata.IsLuckyOfferON = false;
					itemdata.EraseOfferConfirmDisplay();
				}
			}
		}
		UpdateOfferCost();
	}

	/// <summary>
	/// The text is always the total; only the colour changes. Example: 2 offers cost 4, so a
	/// balance of 3 shows it red and a balance of 4 keeps the saved colour.
	/// </summary>
	private void UpdateOfferCost()
	{
		int cost = mOfferNum * Cost;
		if (cost > SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Dollar)
		{
			mLuckyBuyCostLabel.text = "" + cost;
			mLuckyBuyCostLabel.color = new Color(1f, 0.1f, 0.1f);
		}
		else
		{
			mLuckyBuyCostLabel.text = "" + cost;
			mLuckyBuyCostLabel.color = mLuckyBuyCostLabelColor;
		}
	}

	private void EraseOfferConfirmDisplay()
	{
		for (int i = 0, max = mDisplayItems.Count; i < max; ++i)
		{
			View_MissionMansionMissionPuzzleListItem itemdata = mDisplayItems[i];
			MissionMansionMissionInfo info = mDisplayItemInfos[i];
			Event6SaveData.MissionSaveData beforesave = mDisplayItemSaves[i];
			Event6SaveData.MissionSaveData beforetg = mDisplayItemTgSaves[i];
			itemdata.EraseOfferConfirmDisplay();
		}
	}

	/// <summary>
	/// Picks the two-button or one-button group from the buttondouble flag given to Create.
	/// </summary>
	private GameObject ButtonObject
	{
		get
		{
			if (buttondouble)
			{
				return mButtonDoubleGO;
			}
			return mButtonSingleGO;
		}
	}

	/// <summary>
	/// The offer panel, the confirm panel and the button group are kept mutually exclusive by this
	/// method, SetLuckyConfirm and StartProgress.
	/// </summary>
	private void SetLuckyOffer()
	{
		mLuckyOfferGO.SetActive(true);
		mLuckyBuyGO.SetActive(false);
		ButtonObject.SetActive(false);
	}

	private void SetLuckyConfirm()
	{
		mLuckyOfferGO.SetActive(false);
		mLuckyBuyGO.SetActive(true);
		ButtonObject.SetActive(false);
		// Entering the confirm panel counts the current toggles so the cost label is correct from
		// the start.
		OfferConfirmDisplay();
	}

	/// <summary>
	/// Hides all three panels before the animation so nothing can be tapped mid-run, then hands off
	/// to the coroutine; _afteroffer selects the post-purchase display.
	/// </summary>
	private void StartProgress(System.Action _finishcb, bool _afteroffer)
	{
		//ボタン切り替え
		mLuckyOfferGO.SetActive(false);
		mLuckyBuyGO.SetActive(false);
		ButtonObject.SetActive(false);

		StartCoroutine(ProgressAnimation(_finishcb, _afteroffer));
	}

	/// <summary>
	/// Sets each item's starting display, waits for any earlier run to finish, starts every item
	/// animation, polls until none is playing, then calls _finishcb before clearing `playing`.
	/// </summary>
	private IEnumerator ProgressAnimation(System.Action _finishcb, bool _afteroffer)
	{
		for (int i = 0, max = mDisplayItems.Count; i < max; ++i)
		{
			View_MissionMansionMissionPuzzleListItem itemdata = mDisplayItems[i];
			MissionMansionMissionInfo info = mDisplayItemInfos[i];
			Event6SaveData.MissionSaveData beforesave = mDisplayItemSaves[i];
			Event6SaveData.MissionSaveData beforetg = mDisplayItemTgSaves[i];
			Event6SaveData.MissionSaveData beforebst = mBeforeBoosterTgSaves[i];
			Event6SaveData.MissionSaveData save = mChecker.GetCacheSaveData(info.id);

			if (!_afteroffer)
			{
				itemdata.UpdateResultProgressDisplay(mDialogInfo, mSaveData, info, beforesave, 0.0f, save, false);
			}
			else
			{
				// After a purchase, items not cleared before play start from the difference
				// between the snapshot and the pre-play value; example: mValue0 10 before play and
				// 14 after play gives 4.
				if (info.CheckClear(beforesave, true, false) == false)
				{
					int boostervalue = beforebst.mValue0 - beforesave.mValue0;
					itemdata.UpdateResultProgressDisplay(mDialogInfo, mSaveData, info, beforesave, boostervalue, save, false);
				}
				else
				{
					// Items that were already cleared before play are drawn as cleared and get no
					// animation in the second loop.
					itemdata.SetClear(info.GetIconAtlas(), info.GetIconSpriteNumber(), info.GetDecription(), false);
				}
			}
		}

		// Serialises runs: a second call waits here until the first has cleared `playing`.
		while (playing)
		{
			yield return null;
		}
		playing = true;
		ButtonObject.SetActive(false);

		//SE
		SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_ADDTIME_CANDY, 3);

		//演出開始
		for (int i = 0, max = mDisplayItems.Count; i < max; ++i)
		{
			View_MissionMansionMissionPuzzleListItem itemdata = mDisplayItems[i];
			MissionMansionMissionInfo info = mDisplayItemInfos[i];
			Event6SaveData.MissionSaveData beforesave = mDisplayItemSaves[i];
			Event6SaveData.MissionSaveData beforetg = mDisplayItemTgSaves[i];
			Event6SaveData.MissionSaveData beforebst = mBeforeBoosterTgSaves[i];
			// The booster effects play if the lucky booster is enabled globally or this item's
			// offer was bought.
			bool unlockbooster = (SingletonMonoBehaviour<GameMain>.Instance.mEv6LuckyBoosterEnable || mBuyLuckyOffers[i]);
			Event6SaveData.MissionSaveData save = mChecker.GetCacheSaveData(info.id);

			if (!_afteroffer)
			{
				itemdata.StartResultAnimation(mDialogInfo, mSaveData, info, beforesave, beforetg, unlockbooster, save, 0);
			}
			else
			{
				if (info.CheckClear(beforesave, true, false) == false)
				{
					int boostervalue = beforebst.mValue0 - beforesave.mValue0;
					itemdata.StartResultAnimation(mDialogInfo, mSaveData, info, beforesave, beforetg, unlockbooster, save, boostervalue);
				}
			}
			if (unlockbooster)
			{
				// The booster balloon shows only on items that have a booster value and were not
				// cleared before play.
				if (info.IsBoosterValidValue() && !info.CheckClear(beforesave, true, false))
				{
					itemdata.EnableResultBoosterBalloon(true);
				}
				else
				{
					itemdata.EnableResultBoosterBalloon(false);
				}
			}
		}

		//演出終了ポーリング
		bool uncompleted;
		// Checks the items once per frame and leaves as soon as a full scan finds none still
		// animating.
		while (true)
		{
			uncompleted = false;
			for (int i = 0, max = mDisplayItems.Count; i < max; ++i)
			{
				View_MissionMansionMissionPuzzleListItem itemdata = mDisplayItems[i];
				if (itemdata.IsResultAnimationPlaying)
				{
					uncompleted = true;
					break;
				}
			}
			if (!uncompleted)
			{
				break;
			}
			yield return null;
		}

		if (_finishcb != null)
		{
			_finishcb();
		}
		// `playing` is still true while _finishcb runs, so taps triggered from inside the callback
		// are ignored.
		playing = false;
	}

	/// <summary>
	/// Returns every item to its plain result view: cleared targets show as cleared, the rest are
	/// redrawn from the cached save with offer markers removed.
	/// </summary>
	private void OfferSkipListItem()
	{
		for (int i = 0, max = mDisplayItems.Count; i < max; ++i)
		{
			View_MissionMansionMissionPuzzleListItem itemdata = mDisplayItems[i];
			MissionMansionMissionInfo info = mDisplayItemInfos[i];
			Event6SaveData.MissionSaveData beforesave = mDisplayItemSaves[i];
			Event6SaveData.MissionSaveData beforetg = mDisplayItemTgSaves[i];
			Event6SaveData.MissionSaveData save = mChecker.GetCacheSaveData(info.id);

			if (info.CheckClear(beforetg, false, false))
			{
				itemdata.SetClear(info.GetIconAtlas(), info.GetIconSpriteNumber(), info.GetDecription(), false);
			}
			else
			{
				itemdata.UpdateResultDisplay(mDialogInfo, mSaveData, info, save, false);
				itemdata.EraseOfferConfirmDisplay();
			}
		}
	}

	/// <summary>
	/// Closes without running either callback and without sending the won request, and is refused
	/// while animating, in tutorial mode or while mConfirmDialog is set.
	/// </summary>
	private void DidTapClose()
	{
		if (playing)
		{
			return;
		}

		if (dialog == null)
		{
			return;
		}
		if (mIsPlayTutorial)
		{
			return;
		}
		if (mConfirmDialog != null)
		{
			return;
		}
		SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);

		IsEnableButtons = false;
		dialog.Close();
	}

	/// <summary>
	/// Refused while animating, while a sub-dialog is open, when the OK button's collider is
	/// disabled or in tutorial mode; otherwise the won request is sent before the next callback and
	/// the close.
	/// </summary>
	private void DidTapNext()
	{
		if (playing || dialogdisplay)
		{
			return;
		}

		if (dialog == null)
		{
			return;
		}

		if (Buttons != null)
		{
			if (Buttons["OK"].GetComponent<Collider>().enabled == false)
			{
				return;
			}
		}
		if (mIsPlayTutorial)
		{
			return;
		}

		SendCramRequest();
		SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);

		IsEnableButtons = false;
		if (mNextCallback != null)
		{
			mNextCallback();
		}
		dialog.Close();
	}
	/// <summary>
	/// Follows the same checks and order as DidTapNext, using the Retry button and the retry
	/// callback.
	/// </summary>
	private void DidTapRetry()
	{
		if (playing)
		{
			return;
		}

		if (dialog == null)
		{
			return;
		}
		if (Buttons != null)
		{
			if (Buttons["Retry"].GetComponent<Collider>().enabled == false)
			{
				return;
			}
		}
		if (mIsPlayTutorial)
		{
			return;
		}

		SendCramRequest();
		SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);

		IsEnableButtons = false;

		if (mRetryCallback != null)
		{
			mRetryCallback();
		}
		dialog.Close();
	}

	/// <summary>
	/// Closes the jelly animation, hides the content, waits 0.1 seconds, runs _cb while hidden so
	/// panel swaps are not seen, then reopens; `playing` blocks input for the whole sequence.
	/// </summary>
	private IEnumerator OpenCloseEffect(System.Action _cb)
	{
		playing = true;
		JellyDialog jellyd = GetComponent<JellyDialog>();
		jellyd.Close();
		while (!jellyd.IsMoveFinished())
		{
			yield return null;
		}
		mVisibleParentGO.SetActive(false);
		yield return new WaitForSeconds(0.1f);
		if (_cb != null)
		{
			_cb();
		}
		mVisibleParentGO.SetActive(true);
		jellyd.Open(false);
		while (!jellyd.IsMoveFinished())
		{
			yield return null;
		}
		playing = false;
	}

	/// <summary>
	/// Moves from the offer panel to the confirm panel; in tutorial mode it is accepted only when
	/// tutorial step 1 is the current step.
	/// </summary>
	private void DidTapLuckyConfirm()
	{
		if (playing)
		{
			return;
		}

		if (dialog == null)
		{
			return;
		}
		if (Buttons != null)
		{
			if (Buttons["LuckyConfirm"].GetComponent<Collider>().enabled == false)
			{
				return;
			}
		}
		if(mIsPlayTutorial && 
			SingletonMonoBehaviour <GameMain>.Instance.mTutorial.mCurrentTutorial != Def.TUTORIAL_INDEX.MISSIONMANSION_LUCKY_IN_PUZZLE_1)
		{
			return;
		}
		// Called for every accepted tap, so step 1 is completed and the chain moves on to its next
		// step.
		OnTutorialFinished(Def.TUTORIAL_INDEX.MISSIONMANSION_LUCKY_IN_PUZZLE_1, TutorialMessageDialog.SELECT_ITEM.TAP);

		SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_DIALOG_OPEN);
		StartCoroutine(OpenCloseEffect(() =>
		{
			SetLuckyConfirm();
			// During the tutorial, list item input is disabled so the player cannot change the
			// toggles, and step 2's message is queued.
			if (mIsPlayTutorial)
			{
				View_MissionMansionMissionPuzzleListItem[] list = mGrid.gameObject.GetComponentsInChildren<View_MissionMansionMissionPuzzleListItem>(true);
				foreach (View_MissionMansionMissionPuzzleListItem item in list)
				{
					item.SetInputEnable(false);
				}

				StartCoroutine(MessageTutorial(Def.TUTORIAL_INDEX.MISSIONMANSION_LUCKY_IN_PUZZLE_2));
			}
		}));
	}

	/// <summary>
	/// Buys the toggled offers; in tutorial mode it is accepted only on step 3, and it first
	/// completes that step.
	/// </summary>
	private void DidTapLuckyBuy()
	{
		if (playing || dialogdisplay)
		{
			return;
		}

		if (dialog == null)
		{
			return;
		}
		if (Buttons != null)
		{
			if (Buttons["LuckyBuy"].GetComponent<Collider>().enabled == false)
			{
				return;
			}
		}
		if (mIsPlayTutorial && 
			SingletonMonoBehaviour<GameMain>.Instance.mTutorial.mCurrentTutorial != Def.TUTORIAL_INDEX.MISSIONMANSION_LUCKY_IN_PUZZLE_3)
		{
			return;
		}
		OnTutorialFinished(Def.TUTORIAL_INDEX.MISSIONMANSION_LUCKY_IN_PUZZLE_3, TutorialMessageDialog.SELECT_ITEM.TAP);

		// With nothing selected, an OK-only notice opens; this dialog is moved to x = 10000 until
		// that notice closes.
		if (mOfferNum == 0)
		{
			dialogdisplay = true;
			transform.localPosition = new Vector3(10000f, 0f, 0f);
			//ダイアログ
			ConfirmDialog dlg = Util.CreateGameObject("ConfirmDialog", transform.parent.gameObject).AddComponent<ConfirmDialog>();
			dlg.Init(
				Localization.Get("SeasonEvent6_NoChoiceRUpTitle"),
				Localization.Get("SeasonEvent6_NoChoiceRUpDesc"),
				ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY,
				true
			);
			dlg.SetClosedCallback((r) => 
			{
				transform.localPosition = new Vector3(0f, 0f, 0f);
				dialogdisplay = false;
			});
			dlg.SetBaseDepth(150);
			return;
		}

		// The total is mOfferNum * Cost, so it is 0 during the tutorial and the purchase always
		// goes through there.
		int cost = mOfferNum * Cost;
		//ジェム有効
		if (cost <= SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Dollar)
		{
			StartCoroutine(OpenCloseEffect(() =>
			{
				SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);

				// The id and kind arrays have at least 3 slots; only the indices of bought items
				// are filled and the rest stay 0.
				int max = System.Math.Max(3, mDisplayItems.Count);
				int[] items = new int[max];
				int[] itemkinds = new int[max];
				for (int i = 0, maxsub = mDisplayItems.Count; i < maxsub; ++i)
				{
					View_MissionMansionMissionPuzzleListItem itemdata = mDisplayItems[i];
					MissionMansionMissionInfo info = mDisplayItemInfos[i];
					Event6SaveData.MissionSaveData beforesave = mDisplayItemSaves[i];
					Event6SaveData.MissionSaveData save = mDisplayItemTgSaves[i];

					// For each bought item the target save is advanced by the booster progress and
					// marked CLEAR if that is now enough.
					if (info.IsBoosterValidValue() && itemdata.IsLuckyOfferON)
					{
						mBuyLuckyOffers[i] = true;
						save.ProgressUpdate(info.GetProgressValue(beforesave, true, true));
						if (!save.IsClear)
						{
							if (save.mMissionMansionMissionInfo.CheckClear(save, false, false))
							{
								save.mStatus = Event6SaveData.MissionSaveData.STATUS.CLEAR;
							}
						}
						items[i] = info.id;
						itemkinds[i] = info.kind;
					}
				}

				int currencybefore = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.MasterCurrency;
				SingletonMonoBehaviour<GameMain>.Instance.mPlayer.SubDollar(cost);
				SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_PAY);
				// Currency is subtracted and saved before the spend is recorded; a cost of 0 skips
				// the record.
				SingletonMonoBehaviour<GameMain>.Instance.Save();
				if (cost > 0)
				{
					//GA支払い
					SingletonMonoBehaviour<GameMain>.Instance.CramSpendGemBooster(Def.BOOSTER_KIND.EV6_REQUESTUP,currencybefore,cost,SingletonMonoBehaviour<GameMain>.Instance.mEventId,1);
				}
				// Must come after the bought flags are set so the won request includes them; if
				// the request was already sent, this call does nothing.
				SendCramRequest();

				EraseOfferConfirmDisplay();

				// Replays the progress animation in post-purchase mode, then shows the normal
				// buttons and, in tutorial mode, queues step 4.
				StartProgress(() =>
				{
					if (mIsPlayTutorial)
					{
						StartCoroutine(MessageTutorial(Def.TUTORIAL_INDEX.MISSIONMANSION_LUCKY_IN_PUZZLE_4));
					}
					ButtonObject.SetActive(true);
				}, true);
			}));
		}
		//ジェム無効
		else
		{
			// The balance is too low: a yes/no dialog opens and this dialog is moved away until
			// OnConfirmClosed or OnPurchaseDialogClosed brings it back.
			dialogdisplay = true;
			transform.localPosition = new Vector3(10000f, 0f, 0f);
			//ダイアログ
			ConfirmDialog dlg = Util.CreateGameObject("ConfirmDialog", transform.parent.gameObject).AddComponent<ConfirmDialog>();
			dlg.Init(
				Localization.Get("NoMoreSD_Title"),
				Localization.Get("NoMoreSD_Desc"),
				ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO,
				true
			);
			dlg.SetClosedCallback(OnConfirmClosed);
			dlg.SetBaseDepth(150);
		}
	}

	/// <summary>
	/// YES opens the purchase dialog and keeps this dialog hidden with the win effect off; any
	/// other choice brings this dialog straight back.
	/// </summary>
	void OnConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (item == ConfirmDialog.SELECT_ITEM.YES)
		{
			dialogdisplay = true;
			PurchaseDialog pdlg = Util.CreateGameObject("PurchasDialog", transform.parent.gameObject).AddComponent<PurchaseDialog>();
			pdlg.SetBaseDepth(180);
			pdlg.SetClosedCallback(OnPurchaseDialogClosed);
			mGameStatePuzzle.EnableWinEffect(false);
		}
		else
		{
			dialogdisplay = false;
			transform.localPosition = new Vector3(0f, 0f, 0f);
		}
	}

	/// <summary>
	/// The balance may have changed in the purchase dialog, so the cost label is recomputed before
	/// this dialog returns to the origin.
	/// </summary>
	public virtual void OnPurchaseDialogClosed()
	{
		UpdateOfferCost();
		transform.localPosition = new Vector3(0f, 0f, 0f);
		mGameStatePuzzle.EnableWinEffect(true);
		dialogdisplay = false;
	}

	/// <summary>
	/// Skips the offer: with two buttons the list returns to its plain result view and the buttons
	/// appear; with one button it acts like Next.
	/// </summary>
	private void DidTapConfirmSkip()
	{
		if (playing || dialogdisplay)
		{
			return;
		}

		if (dialog == null)
		{
			return;
		}
		if (mIsPlayTutorial)
		{
			return;
		}
		if (Buttons != null)
		{
			if (Buttons["LuckyOfferSkip"].GetComponent<Collider>().enabled == false)
			{
				return;
			}
		}

		SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		if (buttondouble)
		{
			StartCoroutine(OpenCloseEffect(() =>
			{
				OfferSkipListItem();
				mLuckyOfferGO.SetActive(false);
				mLuckyBuyGO.SetActive(false);
				ButtonObject.SetActive(true);
			}));
		}
		else
		{
			DidTapNext();
		}
	}

	/// <summary>
	/// Same as DidTapConfirmSkip but for the confirm panel, and it also removes every item's
	/// confirm marker first.
	/// </summary>
	private void DidTapBuySkip()
	{
		if (playing || dialogdisplay)
		{
			return;
		}

		if (dialog == null)
		{
			return;
		}
		if (mIsPlayTutorial)
		{
			return;
		}
		if (Buttons != null)
		{
			if (Buttons["LuckyBuySkip"].GetComponent<Collider>().enabled == false)
			{
				return;
			}
		}

		if (buttondouble)
		{
			StartCoroutine(OpenCloseEffect(() =>
			{
				EraseOfferConfirmDisplay();
				OfferSkipListItem();
				mLuckyOfferGO.SetActive(false);
				mLuckyBuyGO.SetActive(false);
				ButtonObject.SetActive(true);
			}));
		}
		else
		{
			DidTapNext();
		}
	}

	/// <summary>
	/// Sends the won request at most once; whatever mBuyLuckyOffers holds at the first call is what
	/// goes out.
	/// </summary>
	private void SendCramRequest()
	{
		if (mIsSendCramRequest)
		{
			return;
		}
		mIsSendCramRequest = true;
		mGameStatePuzzle.CramMissionMansionRequestWon(mBuyLuckyOffers, mIsTutorial);
	}

	/// <summary>
	/// Does nothing for steps without the messageDisp flag; otherwise it starts the step and opens
	/// a message dialog whose close calls OnTutorialFinished.
	/// </summary>
	private void TutorialStart(Def.TUTORIAL_INDEX index)
	{
		if (Def.TUTORIAL_START_DATA[(int)index].messageDisp)
		{
			SingletonMonoBehaviour<GameMain>.Instance.mTutorial.TutorialStart(index);
			TutorialMessageDialog dialog = Util.CreateGameObject("TutMessageDialog", gameObject).AddComponent<TutorialMessageDialog>();
			dialog.Init(index, -480.0f, -70.0f, Def.TUTORIAL_START_DATA[(int)index].showSkip, Def.TUTORIAL_START_DATA[(int)index].isNext());
			dialog.SetDarkFilterFlag(false);
			dialog.SetBaseDepth(150);
			dialog.SetClosedCallback(OnTutorialFinished);
		}
	}

	/// <summary>
	/// Waits until the target button is active, then starts the step and points the tutorial finger
	/// at it.
	/// </summary>
	private IEnumerator ButtonTapTutorial(Def.TUTORIAL_INDEX index, GameObject parent, GameObject targetButton, Vector3 ofs)
	{
		while (!targetButton.activeSelf)
		{
			yield return null;
		}
		SingletonMonoBehaviour<GameMain>.Instance.mTutorial.TutorialStart(index);
		SingletonMonoBehaviour<GameMain>.Instance.mTutorial.SetTutorialFinger(parent, targetButton,150,ofs);
	}

	/// <summary>
	/// Waits until the dialog exists and its animation has finished before the message step starts.
	/// </summary>
	private IEnumerator MessageTutorial(Def.TUTORIAL_INDEX index)
	{
		while (dialog == null)
		{
			yield return null;
		}
		//演出完了待ち
		while (dialog.IsPlayAnim)
		{
			yield return null;
		}
		TutorialStart(index);
	}

	/// <summary>
	/// Completes the given step and starts the next one from the tutorial table: NONE ends tutorial
	/// mode and unlocks the blocked buttons, and steps 1 and 3 point at the confirm and buy
	/// buttons.
	/// </summary>
	public void OnTutorialFinished(Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem)
	{
		SingletonMonoBehaviour<GameMain>.Instance.mTutorial.TutorialComplete(index);

		//次のチュートリアル開始
		Def.TUTORIAL_INDEX nexttutorial = Def.TUTORIAL_START_DATA[(int)index].nextIndex;
		if (nexttutorial == Def.TUTORIAL_INDEX.NONE)
		{
			mIsPlayTutorial = false;
		}
		else if (nexttutorial == Def.TUTORIAL_INDEX.MISSIONMANSION_LUCKY_IN_PUZZLE_1)
		{
			StartCoroutine(ButtonTapTutorial(nexttutorial, mLuckyConfirmButton,mLuckyConfirmButton ,new Vector3(0, 60, 0)));
		}
		else if (nexttutorial == Def.TUTORIAL_INDEX.MISSIONMANSION_LUCKY_IN_PUZZLE_3)
		{
			StartCoroutine(ButtonTapTutorial(nexttutorial, mLuckyBuyButton, mLuckyBuyButtonImage.gameObject,new Vector3(0, 0, 0)));
		}
	}
} 
