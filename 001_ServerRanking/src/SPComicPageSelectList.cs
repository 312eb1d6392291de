/*
 * Defines SPComicPageSelectListItem, the data for one entry, and SPComicPageSelectList, a strip
 * that scrolls sideways and builds one View_SPComicPageSelectItem per entry. MakeAddItem appends
 * entries to a caller-owned list, which Make hands to the component by reference. Building waits
 * for Update: state 0 rebuilds the window, list and item views, state 4096 readjusts the scroll
 * offset once more, and 8192 idles until Reconstruct resets it to 0. The drag lock set by
 * DisableDrag survives rebuilds, because UpdateList reapplies it after each one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain mutable data; ChangeSelectItem finds entries by comicID and rewrites selectflag in place.
/// </summary>
public class SPComicPageSelectListItem : ListItem
{
    public int comicID;
    public int komaNum;
    public int komaNumFull;
    public bool newflag;
    public bool selectflag;

    public enum Status
    {
        Lock,
        Active
    }
    public Status status;

    /// <summary>
    /// Defaults: comicID 1, komaNum 0, komaNumFull 1, locked; newflag and selectflag stay false.
    /// </summary>
    public SPComicPageSelectListItem()
    {
        comicID = 1;
        komaNum = 0;
        komaNumFull = 1;
        status = Status.Lock;
    }

    public SPComicPageSelectListItem(
                                     int _comicid,
                                     int _knum,
                                     int _knumfull,
                                     Status _st,
                                     bool _newflag,
                                     bool _selectflag)
    {
        comicID = _comicid;
        komaNum = _knum;
        komaNumFull = _knumfull;
        status = _st;
        newflag = _newflag;
        selectflag = _selectflag;
    }
}

public class SPComicPageSelectList : ListBase<SPComicPageSelectListItem>
{
    public GameObject messageTagetGO;
    private float posX = 0.0F;
    private float posY = 0.0F;
    private float listHeight= 0.0F;
    protected const float LIST_WIDTH  = 640.0f;
    public const  float LIST_HEIGHT = 640.0f;
    public bool initilized = false;
    /// <summary>
    /// Update reads this: 0 builds, 4096 readjusts once, 8192 idles; it starts at 0.
    /// </summary>
    private int gamestate;
    public GameObject mTween;

    /// <summary>
    /// Only DisableDrag sets this, and nothing in this class sets it back to false, so once set it
    /// holds through every rebuild.
    /// </summary>
    private bool disableDrag;

    public GameObject mItemPrefab_Active;

    /// <summary>
    /// Make replaces this with the caller's list by reference, so changes through either side
    /// affect both.
    /// </summary>
    public List<SPComicPageSelectListItem> items = new List<SPComicPageSelectListItem>();
    /// <summary>
    /// Maps each entry to the GameObject built for it by the latest UpdateList.
    /// </summary>
    private Dictionary<SPComicPageSelectListItem, GameObject> mItemGODict = new Dictionary<SPComicPageSelectListItem, GameObject>();

    private Action<View_SPComicPageSelectItem> DidTapEvent;


    /// <summary>
    /// This only stores settings on a new component; all building waits for the first Update.
    /// </summary>
    public static SPComicPageSelectList Make(GameObject _parent, GameObject _messageTagetGO, List<SPComicPageSelectListItem> _items, float _posX, float _posY, int _baseDepth, float _listHeight, int ScrollCell, Action<View_SPComicPageSelectItem> didTapEvent)
    {
        GameObject list_go = Util.CreateGameObject("SPComicPageSelectList", _parent);
        SPComicPageSelectList list = list_go.AddComponent<SPComicPageSelectList>();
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

    public static void MakeAddItem(List<SPComicPageSelectListItem> _tgList,
                                   int _comicid,
                                   int _knum,
                                   int _knumfull,
                                   bool _newflag,
                                   bool _selectflag)
    {
        // Entries added through this overload are always locked.
        _tgList.Add(
            new SPComicPageSelectListItem(_comicid, _knum, _knumfull, SPComicPageSelectListItem.Status.Lock, _newflag, _selectflag));
    }

    public static void MakeAddItem(List<SPComicPageSelectListItem> _tgList,
                                   int _comicid,
                                   int _knum,
                                   int _knumfull,
                                   SPComicPageSelectListItem.Status status,
                                   bool _newflag,
                                   bool _selectflag)
    {
        _tgList.Add(
            new SPComicPageSelectListItem(_comicid, _knum, _knumfull, status, _newflag, _selectflag));
    }

    public override void Start()
    {
        base.Start();

        // Start runs before the first Update, so the prefab is ready when gamestate 0 creates the
        // item views.
        mItemPrefab_Active  = Resources.Load("UI/Comic/View_SPComicPageItem", typeof(GameObject)) as GameObject;
    }

    protected override int GetScrollingDeltaY()
    {
        return 1;
    }

    protected override int GetCellHeight()
    {
        //サムネイルの横幅
        return 210; //見た目に直接出ているのでここで値を修正してやるといいかと。。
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
        // The rect is centred on (posX, posY): posX 100, posY 0 and listHeight 300 give x -220, y
        // -150, width 640, height 300.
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
                                       SPComicPageSelectListItem item,
                                       SPComicPageSelectListItem lastItem)
    {
        // Disabling the item's own collider here means taps are not caught at the item root.
        View_SPComicPageSelectItem.Create(itemGO, item, mBaseDepth, GetCellHeight(), mItemPrefab_Active, DidTapEvent);
        //Colliderを内して、パネルのObjを反応させる
        BoxCollider cllid = itemGO.GetComponent<BoxCollider>();
        if (cllid != null)
        {
            cllid.enabled = false;
        }

    }

    public override void UpdateList()
    {
        ClearList();

        SPComicPageSelectListItem[] items = GetListItem().ToArray();

        int count = 0;

        SPComicPageSelectListItem tayoriLastItem = null;

        foreach ( var item in items )
        {
            // Each object is named from its position (Item0, Item1, ...), and mMapItems gets that
            // same index.
            GameObject goListItem = Util.CreateGameObject( "Item" + count, mList.gameObject);
            mItems.Add(goListItem);
            mMapItems.Add(goListItem, count);
            CreateItem(goListItem, count, item, tayoriLastItem);
            // A duplicate entry keeps only its last GameObject here.
            mItemGODict[item] = goListItem;

            tayoriLastItem = item;
            count++;
        }

        // The grid is laid out before the scroll position is updated and adjusted.
        mListScrollView.ResetPosition();
        mList.Reposition();
        mScroll.ForceUpdate();
        mListScrollView.UpdatePosition();

        //スクロールオフセットを見えるようにする
        OnScrollAdjust();

        // A rebuild can leave the scroll view enabled, so the stored lock is applied again here,
        // last.
        mListScrollView.enabled = !disableDrag;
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
                // OnScrollAdjust runs again on the next frame, then the state idles at 8192.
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
        // Destroys the previous parent with all items on a rebuild; on the first build mTween is
        // null.
        if (mTween != null &&
            mTween.gameObject != null)
        {
            SDGraphics.SafeDestroy(mTween.gameObject);
            mTween = null;
        }
    }
    public void Reconstruct()
    {
        // The rebuild happens on the next Update, which also reapplies any drag lock.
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
        // In horizontal mode this moves +210 in x to reveal earlier entries, then restricts the
        // view to its bounds.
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
        // This is the mirror of OnScrollTop: -210 in x reveals later entries.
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
		// Offsets below 230 hide the left cursor; above that it shows only if the content is wider
		// than the panel.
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

		// With 8 entries at 210 the bounds are about 1680 wide; with clipOffset.x at 1200 the
		// margin is 480, below 500, so no cursor.
		float margin = now_posX - mListScrollView.panel.clipOffset.x;
		if( margin < 500) return false;
        return mListScrollView.shouldMoveHorizontally;
    }

    public SPComicPageSelectListItem FindListItem( GameObject go )
    {
        int idx = FindListIndexOf( go );
        // An index of -1, or one beyond the current list, gives null.
        if (idx < 0 || items.Count <= idx)
        {
            return null;
        }
        return items[idx];
    }

    public void ClearListItem()
    {
        // This also empties the caller's list; built objects stay until the next UpdateList.
        items.Clear();
        mItemGODict.Clear();
    }

    protected override List<SPComicPageSelectListItem> GetListItem()
    {
        return items;
    }

    public void ChangeSelectItem(int _selectcomicid)
    {
        List<SPComicPageSelectListItem> itemList = GetListItem();
        foreach ( var item in itemList )
        {
            // Entries are matched by comicID. Every match is selected, all others are cleared, and
            // only entries with built views refresh their cursor.
            if (item.comicID == _selectcomicid)
            {
                item.selectflag = true;

                GameObject go = null;
                mItemGODict.TryGetValue(item, out go);
                if (go != null)
                {
                    View_SPComicPageSelectItem view_item = go.GetComponentInChildren<View_SPComicPageSelectItem>();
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
                    View_SPComicPageSelectItem view_item = go.GetComponentInChildren<View_SPComicPageSelectItem>();
                    if (view_item != null)
                    {
                        view_item.UpdateSelectCursor();
                    }
                }
            }
        }
    }

    public void DisableDrag()
    {
        // The flag is stored even when no scroll view exists yet, so the first UpdateList still
        // locks dragging.
        disableDrag = true;
        if (mListScrollView != null)
        {
            mListScrollView.enabled = false;
        }
    }
}
