/*
 * Builds a strip of comic page thumbnails that scrolls sideways, on top of ListBase. It turns a
 * caller-owned list of ComicPageSelectListItem entries into one child GameObject per entry. Make
 * only creates and configures the component, and Start loads the item prefab. The first Update
 * then runs a small state machine that builds the window, the scroll list and every item view, and
 * the frame after that readjusts the scroll offset. Reconstruct returns the state to 0 so the next
 * Update tears everything down and rebuilds it. A map from each entry to its GameObject lets
 * ChangeSelectItem refresh selection cursors without a rebuild.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ComicPageSelectList : ListBase<ComicPageSelectListItem>
{
    public GameObject messageTagetGO;
    /// <summary>
    /// posX and posY are the centre of the list's parent object and window rect; only Make sets
    /// them.
    /// </summary>
    private float posX = 0.0F;
    private float posY = 0.0F;
    private float listHeight= 0.0F;
    protected const float LIST_WIDTH  = 640.0f;
    public const  float LIST_HEIGHT = 640.0f;
    public bool initilized = false;
    /// <summary>
    /// Drives Update: 0 builds everything, 4096 readjusts the scroll once, and 8192 idles. An int
    /// starts at 0, so the first Update after creation builds the list.
    /// </summary>
    private int gamestate;
    public GameObject mTween;

    public GameObject mItemPrefab_Active;

    /// <summary>
    /// Make assigns the caller's list itself, not a copy, so ClearListItem and any later additions
    /// also change the caller's list; every UpdateList reads whatever it holds at that moment.
    /// </summary>
    public List<ComicPageSelectListItem> items = new List<ComicPageSelectListItem>();
    /// <summary>
    /// UpdateList fills this map; ChangeSelectItem uses it to reach the view built for an entry.
    /// </summary>
    private Dictionary<ComicPageSelectListItem, GameObject> mItemGODict = new Dictionary<ComicPageSelectListItem, GameObject>();

    private Action<View_ComicPageSelectItem> DidTapEvent;

    /// <summary>
    /// Nothing visible is created here; the window, list and items appear on the first Update.
    /// mBaseDepth and mListDepth both receive _baseDepth.
    /// </summary>
    public static ComicPageSelectList Make(GameObject _parent, GameObject _messageTagetGO, List<ComicPageSelectListItem> _items, float _posX, float _posY, int _baseDepth, float _listHeight, int ScrollCell, Action<View_ComicPageSelectItem> didTapEvent)
    {
        GameObject list_go = Util.CreateGameObject("ComicPageSelectList", _parent);
        ComicPageSelectList list = list_go.AddComponent<ComicPageSelectList>();
        //通常は縦
        list.movement = UIScrollView.Movement.Horizontal;
        list.items = _items;
        list.posX = _posX;
        list.posY = _posY;
        list.mBaseDepth = _baseDepth;
        list.mListDepth = _baseDepth;
        list.messageTagetGO = _messageTagetGO;

        list.listHeight = _listHeight;
        list.DidTapEvent = didTapEvent;
        return list;
    }

    public static void MakeAddItem(List<ComicPageSelectListItem> _tgList,
                                   int _pnum,
                                   int _knum,
                                   int _knumfull,
                                   bool _newflag,
                                   bool _selectflag)
    {
        // This overload always creates a locked entry; use the other overload to choose the
        // status.
        _tgList.Add(
            new ComicPageSelectListItem(_pnum, _knum, _knumfull, ComicPageSelectListItem.Status.Lock, _newflag, _selectflag));
    }

    public static void MakeAddItem(List<ComicPageSelectListItem> _tgList,
                                   int _pnum,
                                   int _knum,
                                   int _knumfull,
                                   ComicPageSelectListItem.Status status,
                                   bool _newflag,
                                   bool _selectflag)
    {
        _tgList.Add(
            new ComicPageSelectListItem(_pnum, _knum, _knumfull, status, _newflag, _selectflag));
    }

    public override void Start()
    {
        base.Start();

        // Unity runs Start before the first Update, so the prefab is loaded before the gamestate-0
        // build hands it to every item view.
        mItemPrefab_Active  = Resources.Load("UI/Comic/View_ComicPageItem", typeof(GameObject)) as GameObject;
    }

    protected override int GetScrollingDeltaY()
    {
        return 1;
    }

    protected override int GetCellHeight()
    {
        //サムネイルの横幅
        return 170; //見た目に直接出ているのでここで値を修正してやるといいかと。。
    }

    public void OnDestroy()
    {
        DidTapEvent = null;
    }

    protected void CreateWindow( GameObject parent, string name )
    {
        GameObject go = Util.CreateGameObject("ListParentObject", parent );
        go.transform.localPosition = new Vector3(posX, posY, 0);

        mTween = go;
        // The rect is centred on (posX, posY). For example, posX 0, posY 0 and listHeight 400 give
        // x -320, y -200, width 640, height 400.
        mWindowRect = new UnityEngine.Rect(posX - LIST_WIDTH/2,
                                           posY - listHeight / 2,
                                           LIST_WIDTH,
                                           listHeight);
    }

    protected override void CreateContents( GameObject parent, string name )
    {
        JALTAROLog.V("Window Rect:" + mWindowRect + " Center: " + mWindowRect.center);

        CreateList(parent, "List" );
    }

    protected override void CreateList( GameObject parent, string name )
    {
        base.CreateList( parent, name);

        mListScrollView.restrictWithinPanel = true;
        mCenterOnChild.enabled = false;
        mListScrollView.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;
    }

    protected override void CreateItem( GameObject itemGO,
                                       int index,
                                       ComicPageSelectListItem item,
                                       ComicPageSelectListItem lastItem)
    {
        // Every view gets the same base depth, cell size, prefab and tap callback; only the entry
        // differs.
        View_ComicPageSelectItem.Create(itemGO, item, mBaseDepth, GetCellHeight(), mItemPrefab_Active, DidTapEvent);
        //Colliderを内して、パネルのObjを反応させる
        BoxCollider cllid = itemGO.GetComponent<BoxCollider>();
        if (cllid != null)
        {
            cllid.enabled = false;
        }
    }

    public override void UpdateList()
    {
        // Old item objects are cleared first, so repeated calls do not stack copies.
        ClearList();

        ComicPageSelectListItem[] items = GetListItem().ToArray();

        int count = 0;

        ComicPageSelectListItem tayoriLastItem = null;

        foreach ( var item in items )
        {
            // Objects are named Item0, Item1 and so on; mMapItems records each object's index in
            // the order of items.
            GameObject goListItem = Util.CreateGameObject( "Item" + count, mList.gameObject);
            mItems.Add(goListItem);
            mMapItems.Add(goListItem, count);
            CreateItem(goListItem, count, item, tayoriLastItem);
            // The indexer overwrites, so if the same entry appears twice, only its last GameObject
            // is kept.
            mItemGODict[item] = goListItem;

            tayoriLastItem = item;
            count++;
        }

        // The scroll position is reset and the grid laid out before the position is updated, so
        // OnScrollAdjust works on the new layout.
        mListScrollView.ResetPosition();
        mList.Reposition();
        mScroll.ForceUpdate();
        mListScrollView.UpdatePosition();

        //スクロールオフセットを見えるようにする
        OnScrollAdjust();
    }

    public override void Update()
    {
        switch (gamestate)
        {
            case 0:
                ResetContents();
                CreateWindow(this.gameObject, "Window");
                CreateContents(mTween, "Contents");
                //表示データチェンジ時にUpdateListを呼ぶ
                UpdateList();
                //最初左端、キタイ
                NGUITools.SetActive(this.mListScrollView.gameObject, false);
                NGUITools.SetActive(this.mListScrollView.gameObject, true);
                
                initilized = true;
                // Moving to 4096 makes OnScrollAdjust run once more on the next frame, after this
                // frame's rebuild.
                gamestate = 4096;
                break;

            case 4096:
                //スクロールオフセットを見えるようにする
                OnScrollAdjust();
                gamestate = 8192;
                break;
            case 8192:
                break;

        }
        
    }
    private void ResetContents()
    {
        // On the first build mTween is null and nothing is destroyed; on a rebuild this removes
        // the old parent with all its contents.
        if (mTween != null &&
            mTween.gameObject != null)
        {
            SDGraphics.SafeDestroy(mTween.gameObject);
            mTween = null;
        }
    }
    public void Reconstruct()
    {
        // The rebuild happens on the next Update, not during this call.
        gamestate = 0;
    }

    // call from external
    public void ScrollLeftPage()
    {
        OnScrollTop(null);
    }

    public void ScrollRightPage()
    {
        OnScrollBottom(null);
    }

    protected override void OnScrollTop( GameObject go )
    {
        // In horizontal mode a +170 x move shifts the content right and shows earlier items.
        // RestrictWithinBounds then pulls the view back if the move went past the end.
        float height = (float)GetCellHeight();
        if (IsHorizontal())
        {
            mListScrollView.MoveRelative(new UnityEngine.Vector3(height, 0, 0));
        }
        else
        {
            mListScrollView.MoveRelative(new UnityEngine.Vector3(0, -height, 0));
        }
        mListScrollView.RestrictWithinBounds(true);
    }

    protected override void OnScrollBottom( GameObject go )
    {
        float height = (float)GetCellHeight();
        if (IsHorizontal())
        {
            mListScrollView.MoveRelative(new UnityEngine.Vector3(-height, 0, 0));
        }
        else
        {
            mListScrollView.MoveRelative(new UnityEngine.Vector3(0, height, 0));
        }
        mListScrollView.RestrictWithinBounds(true);
    }

    public bool NeedLeftCursor()
    {
        if (mListScrollView == null)
        {
            return false;
        }
		// For example, a clip offset of 100 returns false; 300 returns true only if the content is
		// wider than the panel.
		if( mListScrollView.panel.clipOffset.x < 230) return false;
        return mListScrollView.shouldMoveHorizontally;
    }
    
    public bool NeedRightCursor()
    {
        if (mListScrollView == null)
        {
            return false;
        }
		float now_posX = mListScrollView.bounds.size.x;

		// For example, 10 items at 170 give bounds about 1700 wide; with clipOffset.x at 1300 the
		// margin is 400, below 500, so false.
		float margin = now_posX - mListScrollView.panel.clipOffset.x;
		if( margin < 500) return false;
        return mListScrollView.shouldMoveHorizontally;
    }
    
    public ComicPageSelectListItem FindListItem( GameObject go )
    {
        int idx = FindListIndexOf( go );
        // A lookup that fails, such as index -1, or a stale index beyond the current items,
        // returns null.
        if (idx < 0 || items.Count <= idx)
        {
            return null;
        }
        return items[idx];
    }

    public void ClearListItem()
    {
        // Because items is the caller's list, the caller's list is emptied too. Item GameObjects
        // already built remain until the next UpdateList.
        items.Clear();
        mItemGODict.Clear();
    }
    
    protected override List<ComicPageSelectListItem> GetListItem()
    {
        return items;
    }
    
    public void ChangeSelectItem(int _selectcomicid)
    {
        List<ComicPageSelectListItem> itemList = GetListItem();
        foreach ( var item in itemList )
        {
            // Entries are matched on pageNum. Every match is selected and every other entry
            // deselected. Entries with no built view only get the flag change.
            if (item.pageNum == _selectcomicid)
            {
                item.selectflag = true;
                
                GameObject go = null;
                mItemGODict.TryGetValue(item, out go);
                if (go != null)
                {
                    View_ComicPageSelectItem view_item = go.GetComponentInChildren<View_ComicPageSelectItem>();
                    if (view_item != null)
                    {
                        view_item.UpdateSelectCursor();
                    }
                }
                
                
            }else{
                item.selectflag = false;

                GameObject go = null;
                mItemGODict.TryGetValue(item, out go);
                if (go != null)
                {
                    View_ComicPageSelectItem view_item = go.GetComponentInChildren<View_ComicPageSelectItem>();
                    if (view_item != null)
                    {
                        view_item.UpdateSelectCursor();
                    }
                }

            }
            
        }
    }
}
