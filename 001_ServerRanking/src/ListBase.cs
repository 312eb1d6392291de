/*
 * Builds an NGUI scrolling list and fills it with one row object per item. CreateList sets up a
 * soft-clipped panel, a scroll view, a scrollbar and a grid, all sized from mWindowRect.
 * UpdateList then rebuilds the rows from GetListItem and hands each one to CreateItem. Subclasses
 * supply the rows, their content and any scroll arrows through the virtual methods. mItems and
 * mMapItems record each row with its index, so a touched GameObject can be mapped back to its list
 * position. CreateList must run before UpdateList, because UpdateList relies on mList,
 * mListScrollView and mScroll, which CreateList creates.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ListBase<T> : LtBs where T : ListItem, new() {
	protected UIScrollView.Movement	movement		= UIScrollView.Movement.Vertical;
	protected int mBaseDepth = 60;
	public int mSortingOrder = 300;
	protected UIScrollView mListScrollView;

	public UIGrid mList;
	protected UIScrollBar mScroll;
	protected ScSpriteObject mArrowT;
	protected ScSpriteObject mArrowB;
	/// <summary>
	/// Far and near edges of the visible region along the scroll axis, plus one page length.
	/// Example: vertical, height 400, rect centre y 0, clip y 0 gives mScrollT 200, mScrollB -200
	/// and mScrollPage 400.
	/// </summary>
	protected float mScrollT, mScrollB, mScrollPage;
	protected GameObject mScrollGuardTL, mScrollGuardBR;

	public int mListDepth;
	protected Rect mWindowRect = new Rect();
	protected Vector2 mClipSoftness = new Vector2(1f, 10f);

	protected Dictionary<GameObject, int> mMapItems = new Dictionary<GameObject, int>();
	protected List<GameObject> mItems = new List<GameObject>();
	protected UICenterOnChild mCenterOnChild;

	protected abstract void CreateContents(GameObject parent, string name);

	public UIPanel ListPanel
	{
		get;
		set;
	}

	public virtual void Awake() {
		
	}

	public virtual void Start() {
	}

	protected virtual void CreateScrollBar(GameObject parent, string name) {
		GameObject goScroll = Util.CreateGameObject("Scroll", parent);
		mScroll = goScroll.AddComponent<UIScrollBar>();
	}

	protected bool IsHorizontal() { return movement == UIScrollView.Movement.Horizontal; }
	protected bool IsVertical() { return !IsHorizontal(); }

	protected virtual void CreateList(GameObject parent, string name) {
		CreateScrollBar(parent, name);

		float w, h;
		GameObject goList = Util.CreateGameObject("List", parent);
		goList.transform.localPosition = new Vector3(0f, 0f, 0f);
		UIPanel panel = goList.AddComponent<UIPanel>();
		panel.sortingOrder = this.mSortingOrder;
		panel.depth = mListDepth;
		w = mWindowRect.width;
		h = mWindowRect.height;

		panel.clipping = UIDrawCall.Clipping.SoftClip;
		panel.baseClipRegion = new Vector4(0, 0, w, h);
		panel.clipSoftness = mClipSoftness;

		if (IsHorizontal()) {
			mScrollPage = w;
			// In horizontal mode mScrollT is the right edge and mScrollB the left, so the paging
			// code can treat both axes alike.
			mScrollT = mWindowRect.center.x + panel.finalClipRegion.x + w / 2f;
			mScrollB = mWindowRect.center.x + panel.finalClipRegion.x - w / 2f;
		} else {
			mScrollPage = h;
			mScrollT = mWindowRect.center.y + panel.finalClipRegion.y + h / 2f;
			mScrollB = mWindowRect.center.y + panel.finalClipRegion.y - h / 2f;
		}
		JALTAROLog.I("panel.finalClipRegion: " + panel.finalClipRegion);
		JALTAROLog.I("mScrollT: " + mScrollT + " mScrollB: " + mScrollB);
		ListPanel = panel;

		mListScrollView = goList.AddComponent<UIScrollView>();
		mListScrollView.movement = movement;
		mListScrollView.dragEffect = UIScrollView.DragEffect.None;
		mListScrollView.restrictWithinPanel = false;
		mListScrollView.disableDragIfFits = true;
		mListScrollView.momentumAmount = 35f;
		mListScrollView.scrollWheelFactor = 1f;
		mListScrollView.showScrollBars = UIScrollView.ShowCondition.Always;

		if (IsHorizontal()) {
			mListScrollView.horizontalScrollBar = mScroll;
		} else {
			mListScrollView.verticalScrollBar = mScroll;
		}

		GameObject goItemList = Util.CreateGameObject("ItemList", goList);
		mList = goItemList.AddComponent<UIGrid>();
		if (IsHorizontal()) {
			mList.arrangement = UIGrid.Arrangement.Horizontal;
			// GetCellHeight always gives the row size along the scroll axis; the other cell
			// dimension fills the clipped panel.
			mList.cellWidth = GetCellHeight();
			mList.cellHeight = panel.finalClipRegion.w;
		} else {
			mList.arrangement = UIGrid.Arrangement.Vertical;
			mList.cellWidth = panel.finalClipRegion.z;
			mList.cellHeight = GetCellHeight();
		}

		mCenterOnChild = goItemList.AddComponent<UICenterOnChild>();

		JALTAROLog.I("Cell: " + mList.cellWidth + " x " + mList.cellHeight);
	}

	protected virtual int GetScrollingDeltaY()
	{
		return 1;
	}

	protected virtual int GetCellHeight() { return 150; }

	protected virtual void OnScrollBarChange() {
		JALTAROLog.V("Scroll: " + mScroll.value);

		// t shows the top arrow once the list has moved past 5%, and b shows the bottom arrow
		// until 95%. At exactly 0, b is turned off when every row fits. Example: size 400 and
		// cellHeight 150 give maxItems 2, so with 2 rows no bottom arrow appears.
		bool t = mScroll.value > 0.05f, b = mScroll.value < 0.95f;
		if (mScroll.value == 0f && mMapItems != null) {
			float size = mScrollT - mScrollB;
			JALTAROLog.I(string.Format("ScrollSize={0} ({1})", size, IsHorizontal() ? mList.cellWidth : mList.cellHeight));
			int maxItems;
			if (IsHorizontal()) {
				maxItems = (int)(size / mList.cellWidth);
			} else {
				maxItems = (int)(size / mList.cellHeight);
			}
			if (mMapItems.Count <= maxItems)
				b = false;
		}
		CreateScrollArrow(t, b);
	}

	protected virtual int GetArrowOffsetY() { return 40; }

	protected virtual void CreateScrollArrow(bool t, bool b)
	{
	}

	protected virtual void OnScrollAdjust() {
		mListScrollView.UpdateScrollbars();
	}

	/// <summary>
	/// Shifts the content one page toward the start, which is -y when vertical and +x when
	/// horizontal. RestrictWithinBounds then springs it back if the move overshoots the content.
	/// </summary>
	protected virtual void OnScrollTop(GameObject go) {
		float sy = mScrollPage;
		if (IsHorizontal()) {
			mListScrollView.MoveRelative(new Vector3(sy, 0f, 0f));
		} else {
			mListScrollView.MoveRelative(new Vector3(0f, -sy, 0f));
		}
		mListScrollView.RestrictWithinBounds(true);
	}

	/// <summary>
	/// Mirror of OnScrollTop, shifting one page toward the end.
	/// </summary>
	protected virtual void OnScrollBottom(GameObject go) {
		float sy = mScrollPage;
		if (IsHorizontal()) {
			mListScrollView.MoveRelative(new Vector3(-sy, 0f, 0f));
		} else {
			mListScrollView.MoveRelative(new Vector3(0f, sy, 0f));
		}
		mListScrollView.RestrictWithinBounds(true);
	}

	/// <summary>
	/// Only children carrying UIDragScrollView are destroyed, which are the rows UpdateList made;
	/// other children of mList stay.
	/// </summary>
	public virtual void ClearList() {
		mMapItems.Clear();
		mItems.Clear();

		UIDragScrollView[] components = mList.GetComponentsInChildren<UIDragScrollView>();

		foreach (UIDragScrollView component in components) {
			SDGraphics.SafeDestroy(component.gameObject);
		}
	}

	/// <summary>
	/// Rebuilds every row from scratch on each call, so row indices always restart at 0 and match
	/// positions in GetListItem's result.
	/// </summary>
	public virtual void UpdateList() {
		ClearList();

		T[] array = GetListItem().ToArray();
		int index = 0;

		BoxCollider col;
		T lastItem = null;
		foreach (T item in array) {
			GameObject go = Util.CreateGameObject("Item" + index, mList.gameObject);

			UIDragScrollView dragscrollView = go.AddComponent<UIDragScrollView>();
			dragscrollView.scrollView = mListScrollView;

			mItems.Add(go);
			mMapItems.Add(go, index);

			// lastItem is null for the first row, so CreateItem can compare each row with the one
			// before it.
			CreateItem(go, index, item, lastItem);
			lastItem = item;

			NGUITools.AddWidgetCollider(go);
			col = go.GetComponent<BoxCollider>();
			// Keeps the widget-sized x/y of the collider but forces a z depth of 1 centred at z
			// -1.
			col.size = new Vector3(col.size.x, col.size.y, 1f);
			col.center = new Vector3(col.center.x, col.center.y, -1f);

			index++;
		}

		// The scroll view is reset first, then the grid is laid out, and only then are the
		// scrollbar and position refreshed, so these read the new content bounds.
		mListScrollView.ResetPosition();
		mList.Reposition();
		mScroll.ForceUpdate();
		mListScrollView.UpdatePosition();

		OnScrollAdjust();
	}

	protected virtual List<T> GetListItem() {
		return new List<T>();
	}
		
	protected virtual void CreateItem(GameObject go, int index, T item, T lastItem) {
	}

	public virtual void OnDestroy() {
	}

	public virtual void Update() {
	}

	protected void SetClipSoftness(Vector2 vec)
	{
		mClipSoftness = vec;
	}

	/// <summary>
	/// Returns -1 for an empty map or a GameObject that is not a row root; it does not search
	/// parents.
	/// </summary>
	protected int ListIndexOf(GameObject go) {
		if (mMapItems == null || mMapItems.Count < 1)
			return -1;

		int index = -1;
		if (!mMapItems.TryGetValue(go, out index))
			return -1;

		return index;
	}

	/// <summary>
	/// Walks up from a nested child, such as a label inside a row, to the row object, then looks up
	/// its index.
	/// </summary>
	protected int FindListIndexOf(GameObject go)
	{
		UIDragScrollView parent = NGUITools.FindInParents<UIDragScrollView>(go);
		if (parent == null)
			return -1;

		return ListIndexOf(parent.gameObject);
	}
}
