/*
 * Builds and runs a scrollable grid of selectable entries for the select dialog. Make only sets
 * fields on a new component; on its first Update the list builds its window rect, a soft-clipped
 * panel, a scroll view and a four-column UIGrid, creates one cell per entry in items and sets
 * initilized, and on the next frame it disables the scroll view, adjusts once more and then idles.
 * A click on a cell's button is sent as OnSelectItemFromList to messageTagetGO, which maps the
 * clicked object back to its entry through FindListItem. SelectItemEffect puts a pulsing cursor on
 * a chosen entry's button. The order of items sets both the grid order and the index stored in
 * mMapItems.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
//ListItemは、MPWoodStockDataを直接持っていませんが、
//MPWoodStockSelectListItemは、Item的に持たせたいので、継承しておきました
/// </summary>
public class MPWoodStockSelectListItem:ListItem
{
	/// <summary>
	/// BLANK cells get only the background sprite, with no button, and the dialog ignores clicks on
	/// them.
	/// </summary>
	public enum KIND
	{
		BLANK = 0,
		NORMAL = 1,
	}
    
	public MPWoodStockData mWoodStockData;
	public KIND kind = KIND.NORMAL;

	/// <summary>
	/// Set by CreateItem for NORMAL entries; SelectItemEffect places nothing when it is null.
	/// </summary>
	public UIImageButton button;
	public MPUISSWoodStock mWoodStockAnime;
	public UISprite mWoodStockIcon = null;
}

// ステータスリスト
public class MPWoodStockSelectList : ListBase<MPWoodStockSelectListItem>
{
	// ボタン押されたらDialogBaseに通知せなあかんと思う
	public GameObject messageTagetGO = null;
	
	// データ.
	public List<MPWoodStockSelectListItem> items = new List<MPWoodStockSelectListItem>();
	
	// アトラス.
	private JALTAROImage eventAtlas = null;
	
	// リスト座標
	private float posX = 0;
	/// <summary>
	/// Center of the window rect and local position of the list's root object.
	/// </summary>
	private float posY = 0;
	
	/// <summary>
	/// Used by Make when the width or height passed in is 0 or less.
	/// </summary>
	public const float DEFAULT_LIST_WIDTH = 520.0f;
	public const float DEFAULT_LIST_HEIGHT = 460.0f;

	
	// 初期化
	public bool initilized = false;
	/// <summary>
	/// 0 builds the contents, 4096 re-adjusts on the next frame, and 8192 idles; Reconstruct sets
	/// it back to 0.
	/// </summary>
	private int gamestate = 0;
	
	public GameObject mSelectCursorParent;
	public UISprite mSelectCursor = null; //カーソル

	// 古い選択者情報
	public MPUISSWoodStock mOldSelectWDAnime = null;
	public UISprite mOldSelectWDIcon = null;

	/// <summary>
	/// Root object of everything CreateWindow and CreateContents build; ResetContents destroys it
	/// before a rebuild.
	/// </summary>
	public GameObject mTween;

	private float LIST_WIDTH { get; set; }
	private float LIST_HEIGHT { get; set; }


	/// <summary>
	/// Make. Create new list
	/// </summary>
	public static MPWoodStockSelectList Make(GameObject _parent, JALTAROImage _eventatlas, GameObject _messageTagetGO, List<MPWoodStockSelectListItem> _items, float _posX, float _posY, int _baseDepth,
	                                      float _w, float _h,
	                                      int _sortingOrder = 300, int _listDepth = 0)
	{
		// Only stores settings; nothing is built until this component's first Update, so callers
		// must wait for initilized.
		GameObject go = Util.CreateGameObject("MPWoodStockSelectList", _parent);
		
		MPWoodStockSelectList _list = go.AddComponent<MPWoodStockSelectList>();
		
		_list.eventAtlas = _eventatlas;
		_list.items = _items;
		
		_list.posX = _posX;
		_list.posY = _posY;
		
		_list.mBaseDepth = _baseDepth;
		_list.messageTagetGO = _messageTagetGO;
		
		// E.g. _w = 0 gives 520 and _h = 0 gives 460.
		_list.LIST_WIDTH = _w>0?_w:DEFAULT_LIST_WIDTH;
		_list.LIST_HEIGHT = _h>0?_h:DEFAULT_LIST_HEIGHT;
		
		_list.mSortingOrder = _sortingOrder;
		_list.mListDepth = _listDepth;

		return _list;
	}

	public static void MakeAddItem(List<MPWoodStockSelectListItem> _tgList, MPWoodStockSelectListItem.KIND _kind, MPWoodStockData _data)
	{
		MPWoodStockSelectListItem add = new MPWoodStockSelectListItem();
		add.kind = _kind;
		add.mWoodStockData = _data;
		
		_tgList.Add(add);
	}

	// 各アイテムの高さの作成
	protected override int GetScrollingDeltaY()
	{
		return (int)1;
	}

	/// <summary>
	/// Cells are 110x110 while the buttons are 100x100, which leaves a 5-unit margin on each side.
	/// </summary>
	protected override int GetCellHeight()
	{
		return (int)110;
	}

	// 各アイテムの幅作成
	protected int GetCellWidth()
	{
		return (int)110;
	}

	// ウィンドウ作成
	protected void CreateWindow(GameObject parent, string name)
	{
		GameObject listParent = Util.CreateGameObject("ListParentObject", parent);
		listParent.transform.localPosition = new Vector3(posX, posY, 0);

		mTween = listParent;

		// E.g. posY = -425 and a height of 460 give a rect with y from -655, 460 tall, centered on
		// posY.
		mWindowRect = new Rect(posX - (LIST_WIDTH / 2), posY - (LIST_HEIGHT / 2), LIST_WIDTH, LIST_HEIGHT);
	}

	// なかみつくり
	protected override void CreateContents(GameObject parent, string name)
	{
		JALTAROLog.V("Window Rect:" + mWindowRect + " Center: " + mWindowRect.center);
		
		// リスト本体
		CreateList(parent, "List");
	}

	// スクロールバー作成
	protected override void CreateScrollBar(GameObject parent, string name)
	{
	}

	// リスト更新
	public override void UpdateList()
	{
		ClearList();

		MPWoodStockSelectListItem[] work = GetListItem().ToArray();
		
		int cnt = 0;
		BoxCollider col;
		MPWoodStockSelectListItem lastitem = null;

		foreach (MPWoodStockSelectListItem item in work)
		{
			// Each row gets a UIDragScrollView so drags on it move the scroll view;
			// FindListIndexOf also uses that component to find the row.
			GameObject go = Util.CreateGameObject("Item" + cnt, mList.gameObject);

			// ドラッグでScrollViewも動かせる。ワンスちゃん横一列の物
			UIDragScrollView view = go.AddComponent<UIDragScrollView>();
			view.scrollView = mListScrollView;
			
			// リストで管理
			mItems.Add(go);
			// Maps the row object to its position in work, which matches its index in items for
			// FindListItem.
			mMapItems.Add(go, cnt);
			
			CreateItem(go, cnt, item, lastitem);

			lastitem = item;

			NGUITools.AddWidgetCollider(go);
			col = go.GetComponent<BoxCollider>();
			col.size = new Vector3(col.size.x, col.size.y, 1);
			col.center = new Vector3(col.center.x, col.center.y, -1);
			
			cnt++;
		}
		
		// Runs after all rows exist, so the grid lays them out and the scroll view measures the
		// final bounds.
		mListScrollView.ResetPosition();
		mList.Reposition();
		mListScrollView.UpdatePosition();
		
		OnScrollAdjust();
	}
	
	// アイテム作成
    protected override void CreateItem(GameObject itemGO, int index, MPWoodStockSelectListItem item, MPWoodStockSelectListItem lastItem)
    {
        // 背景
        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
        // Every cell gets a cell-sized background, BLANK entries included.
        UISprite sprite = Util.CreateSprite("Dummy", itemGO, atlas);
        Util.SetSpriteInfo(sprite, "0", mBaseDepth + 1, new Vector3(0, 0, 0), Vector3.one, false);
        sprite.type = UIBasicSprite.Type.Sliced;
        sprite.SetDimensions(GetCellWidth(), GetCellHeight());

        UIImageButton button;

        switch (item.kind)
        {
            case MPWoodStockSelectListItem.KIND.BLANK:
                break;
            case MPWoodStockSelectListItem.KIND.NORMAL:
                button = Util.CreateImageButton("Board_" + item.mWoodStockData.index, itemGO, atlas);
				button.target.type = UIBasicSprite.Type.Sliced;
				button.target.SetDimensions(100, 100);
				Util.SetImageButtonInfo(button, "350", "350","350", mBaseDepth + 2, new Vector3(0, 0, 0), Vector3.one, UIBasicSprite.Type.Sliced, new Vector2(100, 100));
                // A click sends OnSelectItemFromList to messageTagetGO with the button object as
                // argument.
                Util.AddImageButtonMessage(button, messageTagetGO, "OnSelectItemFromList", UIButtonMessage.Trigger.OnClick);
                item.button = button;

				// ワンスチャンアイコンの背景(丸かったりする)
				sprite = Util.CreateSprite("WoodStockIcon" + item.mWoodStockData.index, itemGO, eventAtlas);
				// The icon's sprite name is the entry's iconIdx, drawn one depth above the button.
				Util.SetSpriteInfo(sprite, "" + item.mWoodStockData.iconIdx, mBaseDepth + 3, new Vector3(0, 0, 0), Vector3.one, false, UIWidget.Pivot.Center);
				item.mWoodStockIcon = sprite;


                break;
        }
    }

	// 選択したキャラの演出
	public void SelectItemEffect(MPWoodStockData _data)
	{
		// Matches by reference; any earlier cursor is destroyed first, and the new one starts at
		// scale 1.1 and ping-pongs to 1.0 every 0.5 s, drawn 2 above the button.
		MPWoodStockSelectListItem item = FindListItem(_data);

		if( item != null && item.button != null ) {
			if (mSelectCursorParent!=null) {
				SDGraphics.SafeDestroy(mSelectCursorParent.gameObject);
				mSelectCursorParent = null;
				mSelectCursor = null;
			}

			mSelectCursorParent = Util.CreateGameObject("cursorparent",item.button.transform.parent.gameObject);
			mSelectCursorParent.transform.localScale = new Vector3(1.1f, 1.1f, 1f);
			
			UISprite sprite = Util.CreateSprite("cursor", mSelectCursorParent, eventAtlas);
			Util.SetSpriteInfo(sprite, "76", item.button.target.depth+2, Vector3.zero, Vector3.one, false);
			
			mSelectCursor = sprite;
			TweenUtil.ScaleTo(mSelectCursorParent, new Vector3(1f, 1f, 1f), iTween.EaseType.easeInOutCirc, iTween.LoopType.pingPong, 0.5f);
		}
	}

	// 更新
	public override void Update()
	{
		switch (gamestate)
		{
			case 0:
				// リストの中身があったら消す
				ResetContents();
				
				// Windowを構築
				CreateWindow(gameObject, "Window");
				
				// 中身を構築
				CreateContents(mTween, "Contents");
				
				UpdateList();

				initilized = true;
				
				gamestate = 4096;
				break;
			case 4096:
				// 強制ダメ押し
				mListScrollView.enabled = false;
				OnScrollAdjust();
				
				// スクロールバー位置調整終了
				
				gamestate = 8192;
				break;
			case 8192:
				break;
		}
	}

	private void ResetContents()
	{
		if (mTween != null && mTween.gameObject != null) {
			SDGraphics.SafeDestroy(mTween.gameObject);
			mTween = null;
		}
	}

	// リセットしてもう一度作る
	public void Reconstruct()
	{
		// The next Update destroys the old contents through ResetContents and builds them again
		// from items.
		gamestate = 0;
	}

	// リスト生成
	protected override void CreateList(GameObject parent, string name)
	{
		// スクロールバー
		CreateScrollBar(parent, name);
		
		// スクロールビュー
		float w, h;
		
		GameObject listParent = Util.CreateGameObject("List", parent);
		listParent.transform.localPosition = new Vector3(0, 0, 0);
		
		UIPanel panel = listParent.AddComponent<UIPanel>();
		panel.sortingOrder = mSortingOrder;
		panel.depth = mListDepth;
		
		// Windowサイズ
		w = mWindowRect.width;
		h = mWindowRect.height;
		
		panel.clipping = UIDrawCall.Clipping.SoftClip;
		// The clip region is the window size centered on the panel; mScrollT and mScrollB are its
		// top and bottom edges offset by the rect center.
		panel.baseClipRegion = new Vector4(0, 0, w, h);
		panel.clipSoftness = mClipSoftness;

		mScrollPage = h;
		
		mScrollT = mWindowRect.center.y + panel.finalClipRegion.y + (h / 2);
		mScrollB = mWindowRect.center.y + panel.finalClipRegion.y - (h / 2);
		
		JALTAROLog.I(( "panel.finalClipRegion: " )+ panel.finalClipRegion);
		
		JALTAROLog.I("mScrollT: " + mScrollT + " mScrollB: " + mScrollB);
		
		ListPanel = panel;
		
		mListScrollView = listParent.AddComponent<UIScrollView>();
		mListScrollView.movement = movement;
		mListScrollView.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;
		mListScrollView.restrictWithinPanel = false;
		mListScrollView.disableDragIfFits = true;
		mListScrollView.momentumAmount = 35;
		mListScrollView.scrollWheelFactor = 1;
		mListScrollView.showScrollBars = UIScrollView.ShowCondition.Always;
		mListScrollView.verticalScrollBar = mScroll;
		
		// こいつとドラッグも連携するからタッチ対応のスクロールビューになる(DragScrollView)
		GameObject itemList = Util.CreateGameObject("ItemList", listParent);
		mList = itemList.AddComponent<UIGrid>();
		// 1列に並べる数
		mList.maxPerLine = 4;
		// 並びの方向
		mList.arrangement = UIGrid.Arrangement.Horizontal;
		// セルの大きさ
		mList.cellWidth = GetCellWidth();
		mList.cellHeight = GetCellHeight();
		
		// 中心位置  均等に配置するのに必要
		float center = -(mList.cellWidth * (mList.maxPerLine - 1)) / 2;
		mList.transform.localPosition = new Vector3(center, 0, 0);
		
		JALTAROLog.I("Cell: " + mList.cellWidth + " x " + mList.cellHeight);
	}

	// ゲームオブジェクトからリストのインデックスを返す
	protected int ListIndexOf(GameObject go)
	{
		// Returns -1 when the map is empty or the object is not a registered row.
		if (mMapItems == null || mMapItems.Count < 1)
		{
			return -1;
		}
		
		int res = -1;
		if (!mMapItems.TryGetValue(go, out res))
		{
			return -1;
		}
		return res;
	}
	
	// 親の/itemから
	protected int FindListIndexOf(GameObject go)
	{
		// Climbs from the clicked button to the row object that carries the UIDragScrollView;
		// returns -1 if there is none.
		UIDragScrollView drag = NGUITools.FindInParents<UIDragScrollView>(go);
		if( drag == null )
		{
			return -1;
		}
		
		return ListIndexOf(drag.gameObject);
	}
	
	
	// アイテムリストから返す
	public MPWoodStockSelectListItem FindListItem(GameObject go)
	{
		int index = FindListIndexOf(go);
		// Also guards against a row index beyond items.
		if (index < 0 || items.Count <= index)
		{
			return null;
		}
		
		return items[index];
	}
	
	// 選択アイテムから返す
	public MPWoodStockSelectListItem FindListItem(MPWoodStockData _data)
	{
		for (int ii=0, max=items.Count; ii<max; ii++) {
			if (object.ReferenceEquals(items[ii].mWoodStockData, _data)) {
				return items[ii];
			}
		}
		
		return null;
	}

	/// <summary>
	/// items is the same List passed to Make, so the caller's list is cleared too.
	/// </summary>
	public void ClearListItem()
	{
		items.Clear();
	}


	// アイテムリスト返しの本体
	protected override List<MPWoodStockSelectListItem> GetListItem()
	{
		// The base class and UpdateList read the entries from here.
		return items;
	}
}
