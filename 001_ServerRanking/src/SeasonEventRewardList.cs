/*
 * Shows season event rewards as a horizontal scrolling strip of cells whose widths depend on the
 * reward type: a partner accessory is 96, a sheet reward is 70 and any other reward is 60. Init
 * must run first. It stores the layout values, copies the rewards, works out how far the start may
 * be scrolled, and adds arrow sprites on a front panel. Update then moves through CHECK, SETUP,
 * CONTENTS_SET and MAIN, one step per frame: CHECK builds the scroll view and SETUP calls
 * UpdateList, which places the cells and scrolls to FirstIndex. Callers then use Stamp, Scroll and
 * EnableTouch to mark cells and move the view.
 */
using UnityEngine;
using System.Collections.Generic;

public class SeasonEventRewardList : ListBase<SeasonEventRewatdData>
{
	#region statusManagement
	public enum STATE
	{
		CHECK,
		SETUP,
		CONTENTS_SET,
		MAIN,
	}

	/// <summary>
	/// Starts at CHECK so that the first Update builds the contents before anything is laid out.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.CHECK);
	#endregion

	#region OverrideMethod
	public SeasonEventRewardList() : base()
	{
	}

	public override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Each cell sits half its own width plus half its predecessor's width to the right of the
	/// previous centre, so the cells touch edge to edge. For example, a normal cell after a normal
	/// cell moves x by 30 + 30 = 60, and a partner cell after it by 30 + 48 = 78. The widths of all
	/// cells before FirstIndex are summed as negatives into itempos, which becomes the initial
	/// scroll at the end.
	/// </summary>
	public override void UpdateList()
	{
		ClearList();

		SeasonEventRewatdData[] items = GetListItem().ToArray();

		GameObject item;
		int i = 0;
		BoxCollider collider;

		// 各商品のポジション
		Vector3 pos = new Vector3(0, -5f, 0);
		SeasonEventRewatdData lastItem = null;

		// 各商品への位置座標
		Vector3 itempos = new Vector3(0, -5f, 0);

		foreach (SeasonEventRewatdData data in items)
		{
			item = Util.CreateGameObject("Item" + i, mList.gameObject);
			float width = 0f;

			// The first cell has no predecessor and stays at x 0.
			if (lastItem != null)
			{
				if ((lastItem.giftkind == GiftKind.ACCESSORIES) && (lastItem.itemKind == 2))
				{
					width += cPartnerIconWidth / 2f;
				}
				else if ((lastItem.giftkind == GiftKind.NONE) && (lastItem.unlockIndex > 0) && lastItem.bStamped == false)
				{
					width += cSheetIconWidth / 2f;
				}
				else
				{
					width += cNormalIconWidth / 2f;
				}

				if ((data.giftkind == GiftKind.ACCESSORIES) && (data.itemKind == 2))
				{
					width += cPartnerIconWidth / 2f;
				}
				else if ((data.giftkind == GiftKind.NONE) && (data.unlockIndex > 0))
				{
					width += cSheetIconWidth / 2f;
				}
				else
				{
					width += cNormalIconWidth / 2f;
				}
				pos.x += width;
			}

			// Example: FirstIndex 2 with two normal cells before it gives itempos.x = -120, which
			// scrolls the strip left by two cells.
			if (FirstIndex > i)
			{
				if ((data.giftkind == GiftKind.ACCESSORIES) && (data.itemKind == 2))
				{
					itempos.x -= cPartnerIconWidth;
				}
				else if ((data.giftkind == GiftKind.NONE) && (data.unlockIndex > 0))
				{
					itempos.x -= cSheetIconWidth;
				}
				else
				{
					itempos.x -= cNormalIconWidth;
				}
			}

			item.transform.localPosition = pos;

			// The drag component lets swipes on a cell scroll the list, and
			// GetSeasonEventRewardData later finds the cell through it.
			UIDragScrollView dragScroll = item.AddComponent<UIDragScrollView>();
			dragScroll.scrollView = mListScrollView;
			mItems.Add(item);
			mMapItems.Add(item, i);

			// lastItem is updated only after CreateItem, so CreateItem still receives the previous
			// reward.
			CreateItem(item, i, data, lastItem);

			lastItem = data;

			NGUITools.AddWidgetCollider(item);

			collider = item.GetComponent<BoxCollider>();
			collider.size = new Vector3(collider.size.x, collider.size.y, 1.0f);
			collider.center = new Vector3(collider.center.x, collider.center.y, -1.0f);
			++i;
		}

		// The initial offset is applied last, after the view has been reset to its start, so
		// itempos, including its y of -5, is measured from that start.
		mListScrollView.ResetPosition();
		mScroll.ForceUpdate();
		mListScrollView.UpdatePosition();
		OnScrollAdjust();
		mListScrollView.MoveRelative(itempos);
	}

	public override void Start()
	{
		base.Start();

		movement = UIScrollView.Movement.Horizontal;
		SetClipSoftness(new Vector2(0.0f, 0.0f));
	}

	/// <summary>
	/// Each case advances the state once, so building the list and laying it out happen on separate
	/// frames.
	/// </summary>
	public override void Update()
	{
		base.Update();

		switch (mState.GetStatus())
		{
			case STATE.CHECK:
				{
					CreateContents(gameObject, "Contents");
					mState.Reset(STATE.SETUP, true);
				}
				break;
			case STATE.SETUP:
				{
					UpdateList();
					mListScrollView.UpdateScrollbars(false);
					// Applying enableList here keeps an EnableTouch(false) made before setup in
					// force.
					mListScrollView.enabled = enableList;
					mState.Reset(STATE.CONTENTS_SET, true);
				}
				break;
			case STATE.CONTENTS_SET:
				{
					mState.Reset(STATE.MAIN, true);
				}
				break;
			case STATE.MAIN:
				{
				}
				break;
		}
	}
	#endregion

	#region ListBaseOverrideMethod
	/// <summary>
	/// The strip scrolls horizontally, so the extent reported as a cell's height is the normal cell
	/// width; CenterOn and CenterOnMyself measure with it.
	/// </summary>
	protected override int GetCellHeight()
	{
		return (int)cNormalIconWidth;
	}

	protected override void CreateContents(GameObject parent, string name)
	{
		CreateList(parent, "List");

		// メンバを変更
		mListScrollView.restrictWithinPanel = true;
		mCenterOnChild.enabled = false;
		mListScrollView.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;
	}
	#endregion

	#region OriginalMethod
	/// <summary>
	/// FirstIndex is taken three cells before the requested one. The loop walks back from the last
	/// reward, adding widths until they reach the window width, and stores that index in
	/// LastContentsNum; a 300-wide window of normal cells reaches 300 at index 4. FirstIndex is
	/// then clamped to at most Count - LastContentsNum (6 for 10 rewards) and at least 0. If the
	/// window is never filled, LastContentsNum keeps its previous value.
	/// </summary>
	public void Init(JALTAROImage atlas, List<SeasonEventRewatdData> rewardData, int FirstIndex, Rect rect, int baseDepth
	  , int sortingOrder, float barWidth = 14.0f)
	{
		mWindowRect = rect;
		mBaseDepth = baseDepth;
		mSortingOrder = sortingOrder;
		mScrollBarWidth = barWidth;

		mRewardItems.Clear();
		this.FirstIndex = FirstIndex - 3;
		float contentsWidth = 0f;
		for (int index = 0; index < rewardData.Count; index++)
		{
			var reward = rewardData[rewardData.Count - 1 - index];
			if ((reward.giftkind == GiftKind.ACCESSORIES)
			   && (reward.itemKind == 2))
			{
				contentsWidth += cPartnerIconWidth;
			}
			else if ((reward.giftkind == GiftKind.NONE) && (reward.unlockIndex > 0))
			{
				contentsWidth += cSheetIconWidth;
			}
			else
			{
				contentsWidth += cNormalIconWidth;
			}

			if (mWindowRect.width <= contentsWidth)
			{
				LastContentsNum = index;
				break;
			}
		}

		if (this.FirstIndex > rewardData.Count - LastContentsNum)
		{
			this.FirstIndex = rewardData.Count - LastContentsNum;
		}

		if (this.FirstIndex < 0)
		{
			this.FirstIndex = 0;
		}

		mMaxNum = rewardData.Count;

		for (int i = 0; i < mMaxNum; ++i)
		{
			mRewardItems.Add(rewardData[i]);
		}

		this.atlas = atlas;

		// The front panel sorts ten above the list so the arrows draw over the cells;
		// SetSortingOrder keeps the same gap.
		UIPanel frontUIPanel = Util.CreateGameObject("FrontUIPanel", gameObject).AddComponent<UIPanel>();
		frontUIPanel.sortingOrder = mSortingOrder + 10;
		frontUIPanel.transform.localPosition = Vector3.zero;
		frontUIPanel.depth = 0;
		mFrontUIPanel = frontUIPanel;

		// UI表示
		UISprite ArrowL = Util.CreateSprite("arrowL", mFrontUIPanel.gameObject, atlas);
		Util.SetSpriteInfo(ArrowL, "128", mBaseDepth, new Vector3(-rect.width / 2f - 25.0f, rect.y, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);

		UISprite ArrowR = Util.CreateSprite("arrowR", mFrontUIPanel.gameObject, atlas);
		Util.SetSpriteInfo(ArrowR, "128", mBaseDepth, new Vector3(rect.width / 2f + 25.0f, rect.y, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
		ArrowR.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 180.0f, 0.0f));
	}

	/// <summary>
	/// Walks up from the touched object to the UIDragScrollView added to each cell, so a touch on a
	/// child sprite resolves to its cell. Returns null when no cell is found.
	/// </summary>
	public SeasonEventRewatdData GetSeasonEventRewardData(GameObject go)
	{
		var dragitem = NGUITools.FindInParents<UIDragScrollView>(go);
		if (dragitem == null)
		{
			return null;
		}

		var index = ListIndexOf(dragitem.gameObject);
		if (index < 0)
		{
			return null;
		}

		return mRewardItems[index];
	}

	/// <summary>
	/// Ignored while touch is disabled or the button reports itself disabled. The arrow is matched
	/// by object name: arrowL moves the content by +60 so that earlier cells come into view, and
	/// arrowR moves it by -60.
	/// </summary>
	public void OnArrowPushed(GameObject go)
	{
		if (!enableList)
		{
			return;
		}

		if (!go.GetComponent<JellyImageButton>().IsEnable())
		{
			return;
		}

		switch (go.name)
		{
			case "arrowL":
				{
					mListScrollView.MoveRelative(new Vector3(cNormalIconWidth, 0.0f, 0.0f));
					break;
				}
			case "arrowR":
				{
					mListScrollView.MoveRelative(new Vector3(-cNormalIconWidth, 0.0f, 0.0f));
					break;
				}
		}
	}
	#endregion

	#region overrideGeneralMethod
	protected override void CreateScrollBar(GameObject parent, string name)
	{
		base.CreateScrollBar(parent, name);

		// メンバを変更
		mScroll.fillDirection = UIProgressBar.FillDirection.LeftToRight;
		// Puts the bar near the bottom edge: a 200-high window with a 14-wide bar gives y = -((200
		// - 14) / 2 - 5) = -88.
		mScroll.transform.localPosition = new Vector3(0.0f, -((mWindowRect.height - mScrollBarWidth) / 2.0f - 5), 0.0f);

		UISprite fSlider = Util.CreateSprite("Scroll_F", mScroll.gameObject, atlas);
		Util.SetSpriteInfo(fSlider, "173", mBaseDepth + 5, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		fSlider.type = UIBasicSprite.Type.Sliced;
		fSlider.width = (int)mWindowRect.width;
		fSlider.height = (int)mScrollBarWidth;

		UISprite tSlider = Util.CreateSprite("Scroll_B", mScroll.gameObject, atlas);
		Util.SetSpriteInfo(tSlider, "174", mBaseDepth + 4, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		tSlider.type = UIBasicSprite.Type.Sliced;
		tSlider.width = (int)mWindowRect.width;
		tSlider.height = (int)mScrollBarWidth;

		mScroll.foregroundWidget = fSlider;
		mScroll.backgroundWidget = tSlider;
	}

	protected override void CreateItem(GameObject go, int index, SeasonEventRewatdData data, SeasonEventRewatdData lastItem)
	{
		SeasonEventRewardListItem item = go.AddComponent<SeasonEventRewardListItem>();
		// The index is passed one-based; the item uses it to number every fifth cell.
		item.Init(data, (int)index + 1, mBaseDepth, atlas, atlas_hud);
	}

	private void CenterOn(GameObject center)
	{
		if (center == null)
		{
			return;
		}

		// No centring is needed when every cell, at normal width, already fits in the window.
		if ((float)GetCellHeight() * mRewardItems.Count <= mWindowRect.width)
		{
			return;
		}

		mCenterOnChild.CenterOn(center.transform);
	}

	public void CenterOnMyself()
	{
		// Returns when the right edge of the own cell, (mMyItemIndex + 1) * 60, fits in the
		// window; with the default index of -1 that edge is 0.
		if (((mMyItemIndex + 1) * (float)GetCellHeight()) <= mWindowRect.width)
		{
			return;
		}

		CenterOn(mMyItem);
	}
	#endregion

	private JALTAROImage atlas;
	private JALTAROImage atlas_hud = SDGraphics.LoadImage(Res.IMAGE.HUD);

	//内定時の再配置用
	private GameObject mMyItem;
	private int mMyItemIndex = -1;

	// 商品一覧
	private List<SeasonEventRewatdData> mRewardItems = new List<SeasonEventRewatdData>();
	private UIPanel mFrontUIPanel;

	protected override List<SeasonEventRewatdData> GetListItem()
	{
		return mRewardItems;
	}

	public SeasonEventRewatdData FindListItem(GameObject go)
	{
		int index = FindListIndexOf(go);
		if ((index < 0) || (mRewardItems.Count <= index))
		{
			return null;
		}
		return mRewardItems[index];
	}

	private int mMaxNum;
	private int FirstIndex;
	private int LastContentsNum;

	private float mScrollBarWidth = 14.0f;
	private bool enableList = true;

	/// <summary>
	/// スタンプする
	/// </summary>
	/// <param name="index">Index.</param>
	public float Stamp(int index)
	{
		GameObject go = mItems[index];

		SeasonEventRewardListItem item = go.GetComponent<SeasonEventRewardListItem>();
		item.Stamp(index + 1, mBaseDepth, atlas, atlas_hud);

		// The width is non-zero only for 3 <= index < Count - (LastContentsNum - 3), the same
		// three-cell offset applied to FirstIndex in Init, and it is the width of the reward three
		// places earlier. Example: 20 cells with LastContentsNum 4 accept index 3 to 18, and index
		// 5 returns the width of reward 2, which is 60 for a normal reward.
		float width = 0f;
		if ((3 <= index) && (index < (mItems.Count - (LastContentsNum - 3))))
		{
			width = cNormalIconWidth;
			SeasonEventRewatdData reward = mRewardItems[index - 3];
			if ((reward.giftkind == GiftKind.ACCESSORIES)
			   && (reward.itemKind == 2))
			{
				width = cPartnerIconWidth;
			}
			else if ((reward.giftkind == GiftKind.NONE) && (reward.unlockIndex > 0))
			{
				width = cSheetIconWidth;
			}
		}
		return width;
	}

	/// <summary>
	///スクロールさせる
	/// </summary>
	/// <param name="moveX">Move x.</param>
	public void Scroll(float moveX)
	{
		mListScrollView.MoveRelative(new Vector3(moveX, 0.0f, 0.0f));
	}

	/// <summary>
	/// 操作有効状態変更
	/// </summary>
	/// <param name="enable">操作の有効状態</param>
	public void EnableTouch(bool enable)
	{
		// OnArrowPushed and the SETUP state also read this flag, so it takes effect even before
		// the scroll view exists.
		enableList = enable;
		if (mListScrollView != null)
		{
			mListScrollView.enabled = enable;
		}
	}

	/// <summary>
	/// ソーティングオーダー変更
	/// </summary>
	/// <param name="num"></param>
	public void SetSortingOrder(int num)
	{
		// Keeps the front panel ten sorting orders above the list panel, as Init set it.
		mSortingOrder = num;

		mFrontUIPanel.sortingOrder = num + 10;
		mListScrollView.gameObject.GetComponent<UIPanel>().sortingOrder = num;
	}

	#region consts
	// 専用モノは表示サイズが大きい為 パネル外側に専用モノの横幅の半分の大きさ分を確保して、高さで合わせる必要がある
	// 余白計算の為の各サイズ格納
	private const float cPartnerIconWidth = 96.0f;
	private const float cSheetIconWidth = 70.0f;
	private const float cNormalIconWidth = 60.0f;
	#endregion
}
