/*
 * SeasonEvent5DialogInfo holds event details and dungeon map data, and answers questions about
 * star totals, pages and routes by looking up each page in DungeonMapInfo and DungeonMap.
 * SeasonEvent5RewardList is a horizontal NGUI scroll list of reward icons. Init copies the
 * rewards, works out how many icons fit at the end of the list, and clamps the first visible index
 * and the next-reward index. Update then moves once through a state machine: it builds the
 * contents, and UpdateList lays out icons of different widths, marks the next unstamped reward and
 * scrolls the list to its starting offset. Stamp marks one item, moves the marker on and returns a
 * scroll distance that Scroll can apply.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

// dialog info class
public class SeasonEvent5DialogInfo
{

	/// <summary>
	/// Empty collections are set up here, so GetPageMax and GetAllTotalStarMax return 0 until
	/// SetDialogInfo supplies real data.
	/// </summary>
	public SeasonEvent5DialogInfo()
	{
		DungeonMapInfo = new List<DungeonMapInfo>(8);
		DungeonMap = new List<DungeonMap>(8);
		DungeonWallpaperInfo = new DungeonWallpaperInfo();
		DungeonReward = new DungeonReward();
		RewardList = new Dictionary<int, E2RewardData>();
		name = string.Empty;
		id = 0;
		url = string.Empty;
		description = string.Empty;
		start = new DateTime();
		end = new DateTime();
	}

	public string name;
	public int id;
	public string url;
	public string description;
	public DateTime start;
	public DateTime end;

	/** http通信で取得する情報 */
	public List<DungeonMapInfo> DungeonMapInfo { get; set; }
	public List<DungeonMap> DungeonMap { get; set; }
	public DungeonWallpaperInfo DungeonWallpaperInfo { get; set; }
	public DungeonReward DungeonReward { get; set; }

	/** Table情報 */
	public Dictionary<int, E2RewardData> RewardList { get; private set; }

	/// <summary>
	/// Each stage is worth at most three stars, so 12 stages give 36. The page must be a valid
	/// index into DungeonMapInfo.
	/// </summary>
	public int GetStarMax(int page)
	{
		int stages = DungeonMapInfo[page].StageLevelList.Count;
		return stages * 3;
	}

	/// <summary>
	/// Adds GetStarMax over every page. An empty DungeonMapInfo gives 0.
	/// </summary>
	public int GetAllTotalStarMax()
	{
		int total_max = 0;
		for (int i = 0; i < DungeonMapInfo.Count; i++)
		{
			total_max += GetStarMax(i);
		}

		return total_max;
	}

	/// <summary>
	/// The passed references are stored as they are and replace the constructor's defaults. Because
	/// RewardList has a private setter, this is its only outside setter.
	/// </summary>
	public void SetDialogInfo(
		List<DungeonMapInfo> DungeonMapInfo,
		List<DungeonMap> DungeonMap,
		DungeonWallpaperInfo DungeonWallpaperInfo,
		DungeonReward DungeonReward,
		Dictionary<int, E2RewardData> RewardList)
	{
		this.DungeonMapInfo = DungeonMapInfo;
		this.DungeonMap = DungeonMap;
		this.DungeonWallpaperInfo = DungeonWallpaperInfo;
		this.DungeonReward = DungeonReward;
		this.RewardList = RewardList;
	}

	public int GetPageMax() { return DungeonMapInfo.Count; }

	/// <summary>
	/// Delegates to the page's DungeonMap to get the stage indexes that lie on route root.
	/// </summary>
	public List<int> GetRootStage(int page, int root)
	{
		return DungeonMap[page].GetOnRootStageIndex(root);
	}
	/// <summary>
	/// The number of routes is the number of start points on that page's map.
	/// </summary>
	public int GetRootMax(int page)
	{
		return DungeonMap[page].GetStartPointList().Count;
	}

	/// <summary>
	/// Takes the first stage index on route 0 of page 0 and looks it up in StageLevelList to get
	/// its NoticeStageNo. Page 0 must exist, and route 0 must not be empty.
	/// </summary>
	public int GetFirstPlayStage()
	{
		List<int> firstList = GetRootStage(0, 0);
		return DungeonMapInfo[0].StageLevelList[firstList[0]].NoticeStageNo;
	}
}

/// <summary>
/// Data for one reward cell, filled by Set. UpdateList adds the next marker only when the next item
/// has bStamped false. For a SHEET with unlockIndex above 0, bStamped also changes the spacing that
/// follows the item.
/// </summary>
public class SeasonEvent5RewatdData : ListItem
{
	public bool				bStamped;

	public GiftKind giftkind;
	public int itemKind;
	public int itemId;
	public int itemNum;
	public int partnerIndex;
	public int unlockIndex;
	public int	cookieNum;

	
	public SeasonEvent5RewatdData()
	{
	}

	public void Set(bool bStamped, GiftKind giftkind, int itemKind, int itemId, int itemNum, int partnerIndex, int unlockIndex, int	cookieNum)
	{
		this.bStamped = bStamped;
		this.giftkind = giftkind;
		this.itemKind = itemKind;
		this.itemId = itemId;
		this.itemNum = itemNum;
		this.partnerIndex = partnerIndex;
		this.unlockIndex = unlockIndex;
		this.cookieNum = cookieNum;
	}
}

public class SeasonEvent5RewardList : ListBase<SeasonEvent5RewatdData>
{
	/// <summary>
	/// Update moves through these states once, in order: CHECK, SETUP, CONTENTS_SET, then MAIN,
	/// which does nothing.
	/// </summary>
	public enum STATE
	{
		CHECK = 0,
		SETUP,
		CONTENTS_SET,
		MAIN,
	}

	// local variable
	private GameMain mGame;
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.CHECK);
	private JALTAROImage mAtlas;
	private JALTAROImage mAtlasHud;
	private int mMyItemIndex = -1;
	private GameObject mMyItem;
	private List<SeasonEvent5RewatdData> mRewardItems = new List<SeasonEvent5RewatdData>();

	/// <summary>
	/// Number of rewards copied by Init.
	/// </summary>
	private int mMaxNum;
	/// <summary>
	/// Index of the item that UpdateList scrolls to the left edge.
	/// </summary>
	private int mFirstIndex;
	/// <summary>
	/// Number of items at the end of the list, counted backward, that it takes to fill the window
	/// width.
	/// </summary>
	private int	mLastContentsNum;	

	private UISprite mNextSprite;
	private int mNextIndex;
	/// <summary>
	/// Layout widths. Partner accessories are wider than the other icons, and the same values drive
	/// the spacing, the start offset and the Stamp scroll distance.
	/// </summary>
	private readonly float PARTNER_ICON_WIDTH = 90.0f;
	private readonly float SHEET_ICON_WIDTH = 70.0f;
	private readonly float NORMAL_ICON_WIDTH = 70.0f;
	private float mScrollBarWidth = 14.0f;
	private bool			mEnableList = true;

	/// <summary>
	/// Walks backward from the last reward, adding icon widths until they reach rect.width. With a
	/// width of 300 and only normal icons, the sums are 70, 140, 210, 280 and then 350, so
	/// mLastContentsNum becomes 4. If the width is never reached, mLastContentsNum keeps its
	/// earlier value.
	/// </summary>
	public void Init(JALTAROImage atlas, List<SeasonEvent5RewatdData> rewardData, int FirstIndex, Rect rect, int baseDepth, int sortingOrder, float barWidth = 14.0f)
	{
		mWindowRect = rect;
		mBaseDepth = baseDepth;
		mSortingOrder = sortingOrder;
		mScrollBarWidth = barWidth;
		mRewardItems.Clear();

		mNextIndex	= FirstIndex;
		// Starting three items before the next reward keeps that reward visible with three earlier
		// items to its left.
		mFirstIndex = FirstIndex - 3;
		float sheetWidth = 0;
		for (int i = 0; i < rewardData.Count; i++)
		{
			SeasonEvent5RewatdData data = rewardData[rewardData.Count - 1 - i];
			if (data.giftkind == GiftKind.ACCESSORIES && data.itemKind == (int)AccessoriesKind.PARTNER)
			{
				sheetWidth += PARTNER_ICON_WIDTH;
			}
			else if (data.giftkind == GiftKind.SHEET && data.unlockIndex > 0)
			{
				sheetWidth += SHEET_ICON_WIDTH;
			}
			else
			{
				sheetWidth += NORMAL_ICON_WIDTH;
			}

			if (rect.width <= sheetWidth)
			{
				mLastContentsNum = i;
				break;
			}
		}

		// Stops the start index from passing the point where the last items fill the window. With
		// 10 items, mLastContentsNum 4 and FirstIndex 12, the value 9 is clamped to 6.
		if (mFirstIndex > (rewardData.Count - mLastContentsNum))
		{
			mFirstIndex = rewardData.Count - mLastContentsNum;
		}
		if (mFirstIndex < 0)
		{
			mFirstIndex = 0;
		}

		// The next-reward index is clamped to the range 0 to Count - 1.
		if (mNextIndex < 0)
		{
			mNextIndex = 0;
		}
		if (mNextIndex > (rewardData.Count - 1))
		{
			mNextIndex = rewardData.Count - 1;
		}

		mMaxNum = rewardData.Count;

		for (int i = 0; i < mMaxNum; i++)
		{
			mRewardItems.Add(rewardData[i]);
		}

		// CreateItem uses mGame and mAtlasHud, so Init must run before the list is built.
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
		mAtlas = atlas;
		mAtlasHud = SDGraphics.LoadImage(Res.IMAGE.HUD);
	}


	/// <summary>
	/// The flag is stored so that the SETUP state can apply it if the scroll view does not exist
	/// yet.
	/// </summary>
	public void EnableTouch(bool enable)
	{
		mEnableList = enable;
		if (mListScrollView != null)
		{
			mListScrollView.enabled = enable;
		}
	}

	public override void UpdateList()
	{
		ClearList();
		
		SeasonEvent5RewatdData[] items = GetListItem().ToArray();

		int id = 0;
		BoxCollider BC;
		UnityEngine.Vector3 pos = new UnityEngine.Vector3(0f, -5f, 0);
		SeasonEvent5RewatdData lastItem = null;
		Vector3 BasePos = new Vector3(0f, -5f, 0);
		foreach (SeasonEvent5RewatdData data in items)
		{
			GameObject go = Util.CreateGameObject("Item" + id, mList.gameObject);

			// The distance between two icon centres is half the previous icon's width plus half
			// the current one's. A partner after a normal icon gives 35 + 45 = 80. On the
			// previous-item side, a SHEET that is already stamped counts as normal width.
			float itemWidth = 0;
			if (lastItem != null)
			{
				if (lastItem.giftkind == GiftKind.ACCESSORIES && lastItem.itemKind == (int)AccessoriesKind.PARTNER)
				{
					itemWidth += (PARTNER_ICON_WIDTH / 2);
				}
				else if (lastItem.giftkind == GiftKind.SHEET && lastItem.unlockIndex > 0 && !lastItem.bStamped)
				{
					itemWidth += (SHEET_ICON_WIDTH / 2);
				}
				else
				{
					itemWidth += (NORMAL_ICON_WIDTH / 2);
				}

				if (data.giftkind == GiftKind.ACCESSORIES && data.itemKind == (int)AccessoriesKind.PARTNER)
				{
					itemWidth += (PARTNER_ICON_WIDTH / 2);
				}
				else if (data.giftkind == GiftKind.SHEET && data.unlockIndex > 0)
				{
					itemWidth += (SHEET_ICON_WIDTH / 2);
				}
				else
				{
					itemWidth += (NORMAL_ICON_WIDTH / 2);
				}
				pos.x += itemWidth;
			}

			// For each item before mFirstIndex, its width is subtracted from BasePos. The final
			// MoveRelative then shifts the content by that total.
			if (mFirstIndex > id)
			{
				if (data.giftkind == GiftKind.ACCESSORIES && data.itemKind == (int)AccessoriesKind.PARTNER)
				{
					BasePos.x -= PARTNER_ICON_WIDTH;
				}
				else if (data.giftkind == GiftKind.SHEET && data.unlockIndex > 0)
				{
					BasePos.x -= SHEET_ICON_WIDTH;
				}
				else
				{
					BasePos.x -= NORMAL_ICON_WIDTH;
				}
			}

			go.transform.localPosition = pos;

			// Each item root gets a UIDragScrollView. GetSeasonEventRewardData relies on it to map
			// a touched child back to its item.
			UIDragScrollView dragScrollView = go.AddComponent<UIDragScrollView>();
			dragScrollView.scrollView = mListScrollView;

			mItems.Add(go);
			mMapItems.Add(go, id);

			CreateItem(go, id, data, lastItem);

			lastItem = data;

			NGUITools.AddWidgetCollider(go);
			BC = go.GetComponent<BoxCollider>();
			BC.size = new Vector3(BC.size.x, BC.size.y, 1);
			BC.center = new Vector3(BC.center.x, BC.center.y, -1);

			id++;
		}

		// The marker sits 38 units above the centre of the next reward and is added only if that
		// reward is not yet stamped.
		if (!mRewardItems[mNextIndex].bStamped)
		{

			mNextSprite = Util.CreateSprite("Next", mItems[mNextIndex], mAtlas);
			Util.SetSpriteInfo(mNextSprite, "141", mBaseDepth + 4, new UnityEngine.Vector3(0f, 38f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		}

		// The scroll view is reset and its scrollbar and position updated before the BasePos
		// shift, so the offset is measured from the reset start.
		mListScrollView.ResetPosition();
		mScroll.ForceUpdate();
		mListScrollView.UpdatePosition();
		OnScrollAdjust();
		mListScrollView.MoveRelative(BasePos);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Start()
	{
		base.Start();
		movement = UIScrollView.Movement.Horizontal;
		SetClipSoftness(new Vector2(0.0f, 0.0f));

	}

	/// <summary>
	/// 更新
	/// </summary>
	public override void Update()
	{
		// ベースクラス更新
		base.Update();

		switch (mState.GetStatus())
		{
			// 初期化待ち
			case STATE.CHECK:
				{
					// CHECK builds the list contents on the first frame.
					CreateContents(gameObject, "Contents");
					mState.Reset(STATE.SETUP, true);
					break;
				}

			// リスト更新
			case STATE.SETUP:
				{
					// SETUP fills the list and applies mEnableList now that mListScrollView
					// exists.
					UpdateList();
					mListScrollView.UpdateScrollbars(false);
					mListScrollView.enabled = mEnableList;
					mState.Reset(STATE.CONTENTS_SET, true);
					break;
				}

			// コンテンツ設定
			case STATE.CONTENTS_SET:
				{
					mState.Reset(STATE.MAIN, true);
					break;
				}

			// メイン
			case STATE.MAIN:
				break;
		}
	}

	// 表示スタイル
	protected override int GetCellHeight()
	{
		// CenterOn also uses this value as each item's extent along the horizontal list.
		return 60;
	}

	// マウスチェック
	private SeasonEvent5RewatdData GetSeasonEventRewardData(GameObject go)
	{
		UIDragScrollView dragScrollView = NGUITools.FindInParents<UIDragScrollView>(go);
		if (dragScrollView == null)
		{
			return null;
		}
		// Returns null if the object is not under any item root or its index is unknown.
		int index = this.ListIndexOf(dragScrollView.gameObject);
		if (index < 0)
		{
			return null;
		}
		return mRewardItems[index];
	}

	// スクロール表示設定
	protected override void CreateScrollBar(GameObject parent, string name)
	{
		base.CreateScrollBar(parent, name);
		mScroll.fillDirection = UIProgressBar.FillDirection.LeftToRight;
		// Places the scrollbar below the centre by half of the window height minus the bar width,
		// less 5.
		mScroll.transform.localPosition = new Vector3(0, -(((float)mWindowRect.height - mScrollBarWidth)/2 - 5.0f), 0);
	}
	// 表示コンテンツ設定
	protected override void CreateContents(GameObject parent, string name)
	{
		// 作成
		CreateList(parent, "List");
		mListScrollView.restrictWithinPanel = true;
		// Automatic centring is turned off, and the position is set through MoveRelative.
		mCenterOnChild.enabled = false;
		mListScrollView.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;
	}

	// アイテム作成
	protected override void CreateItem(GameObject go, int index, SeasonEvent5RewatdData data, SeasonEvent5RewatdData lastItem)
	{
		string itemName;
		string spriteName;
		Res.IMAGE resImage = Res.IMAGE.HUD;
		// Partner rewards use sprite "70", or "71" when partnerIndex is 1. Every other reward gets
		// its name, sprite and image set from Gift.GetItemName.
		if (mGame.Gift.IsPartner((int)data.giftkind, data.itemKind))
		{
			spriteName = "70";
			if (data.partnerIndex == 1)
			{
				spriteName = "71";
			}
		}
		else
		{
			mGame.Gift.GetItemName((int)data.giftkind, data.itemKind, data.itemId, data.itemNum, out itemName, out spriteName, out resImage);
		}

		View_DungeonRewardListItem con = go.AddComponent<View_DungeonRewardListItem>();

		// The HUD atlas loaded in Init is reused. Any other image set is loaded for each item.
		JALTAROImage atlas = mAtlasHud;
		if (resImage != Res.IMAGE.HUD)
		{
			atlas = SDGraphics.LoadImage(resImage);
		}
		// Passes index + 1, the one-based position of the item.
		con.Init(data, index + 1, mBaseDepth, mAtlas, atlas, spriteName);
	}

	// リストアイテム取得
	protected override List<SeasonEvent5RewatdData> GetListItem()
	{
		return mRewardItems;
	}

	// リストアイテム検索
	private SeasonEvent5RewatdData FindListItem(GameObject go)
	{
		int index = FindListIndexOf(go);
		if (index < 0 || mRewardItems.Count <= index)
		{
			return null;
		}

		return mRewardItems[index];
	}

	// 指定Viewを中央にもってくる
	private void CenterOn(GameObject center)
	{
		if (center == null)
		{
			return;
		}

		// Nothing is centred when all items, at 60 each, fit within the window width.
		if ((float)GetCellHeight() * (float)mRewardItems.Count <= mWindowRect.width)
		{
			return;
		}

		mCenterOnChild.CenterOn(center.transform);
	}

	private void CenterOnMyself()
	{
		// リスト表示と項目数が固定数になっているため、項目数が固定数以下だったら処理を強制終了させる
		if ((float)(mMyItemIndex + 1) * (float)GetCellHeight() <= mWindowRect.width)
		{
			return;
		}

		CenterOn(mMyItem);
	}

	/// <summary>
	/// Stamps the item, then moves the marker to the following item, or hides it after the last
	/// one. The return value is the width of the item three places back, which lets the list
	/// advance by one icon. It is 0 near the start (index below 3) and near the end. With 20 items
	/// and mLastContentsNum 6, a width is returned only for 3 ≤ index &lt; 17.
	/// </summary>
	public float Stamp(int index)
	{
		GameObject go = mItems[index];
		View_DungeonRewardListItem item = go.GetComponent<View_DungeonRewardListItem>();
		item.Stamp(index + 1, mBaseDepth, mAtlas, mAtlasHud);

		if (mNextSprite != null)
		{
			mNextIndex = index+1;
			if (mRewardItems.Count > mNextIndex)
			{
				mNextSprite.gameObject.transform.SetParent(mItems[mNextIndex].transform, false);
			}
			else
			{
				NGUITools.SetActive(mNextSprite.gameObject, false);
			}
		}

		float moveX = 0;
		if (index >= 3 && index < (mItems.Count - (mLastContentsNum - 3)))
		{
			moveX = NORMAL_ICON_WIDTH;
			SeasonEvent5RewatdData data = mRewardItems[index - 3];
			if (data.giftkind == GiftKind.ACCESSORIES && data.itemKind == (int)AccessoriesKind.PARTNER)
			{
				moveX = PARTNER_ICON_WIDTH;
			}
			else if (data.giftkind == GiftKind.SHEET && data.unlockIndex > 0)
			{
				moveX = SHEET_ICON_WIDTH;
			}
		}

		return moveX;
	}

	/// <summary>
	/// Shifts the list sideways by moveX, for example by the value Stamp returns.
	/// </summary>
	public void Scroll(float moveX)
	{

		mListScrollView.MoveRelative(new Vector3(moveX, 0, 0f));

	}
}
