/*
 * Builds and shows a scrollable list of player rows for a multiplayer room. Make creates the
 * component and stores the caller's item list, position and size, but builds no widgets. The first
 * Update builds the widgets. It creates a parent object, gives it a window rectangle, then makes
 * one row GameObject per item. Each row's look is chosen by its KIND. Each item keeps references
 * to its row and booster icon, so UpdateBoosterIcon can later swap one player's icon in place.
 * Reconstruct sets the state back so the next Update rebuilds everything.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-player row data. It also carries the row and booster-icon GameObjects that CreateItem and
/// SetBoosterIcon create, so later updates can find them.
/// </summary>
public class MPInRoomPlayersListItem : ListItem
{
    /// <summary>
    /// CreateItem draws BLANK and WAIT rows with only a "waiting" label. SERVER and CLIENT rows get
    /// a player-number label, the nickname, a character sprite and a booster icon.
    /// </summary>
    public enum KIND {
        BLANK,
        SERVER,
        CLIENT,
        WAIT
    }

	public KIND kind;
    public int characterIndex;
    public int woodstockIndex;
    /// <summary>
    /// Treated as 1-based: CreateItem passes PlayerNumber-1 as the colour index, so player 1 uses
    /// colour 0.
    /// </summary>
    public int PlayerNumber;
    public string nickname;
    /// <summary>
    /// Key that UpdateBoosterIcon matches on. Every item with an equal hiveID is updated, not just
    /// the first.
    /// </summary>
    public string hiveID;
	public int level = 1;
    /// <summary>
    /// Zero means no booster icon. Any other value is cast to Def.BOOSTER_KIND in SetBoosterIcon.
    /// </summary>
    public int boosterKind;
    public JellyImageButton button;
    /// <summary>
    /// Stays null until CreateItem builds the row. UpdateBoosterIcon skips icon drawing while it is
    /// null.
    /// </summary>
    public GameObject mItemGO;
    /// <summary>
    /// Current icon. SetBoosterIcon destroys it before drawing a new one, so a row never holds two
    /// icons.
    /// </summary>
    public GameObject mBoosterGO;
}

public class MPInRoomPlayersList : ListBase<MPInRoomPlayersListItem>
{
	public GameObject messageTagetGO;
    private float posX;
    private float posY;
    /// <summary>
    /// Make assigns the caller's list itself, not a copy. Adding items through MakeAddItem or
    /// calling ClearListItem therefore affects the list that the next rebuild reads.
    /// </summary>
    public List<MPInRoomPlayersListItem> items = new List<MPInRoomPlayersListItem>();
    public const float DEFAULT_LIST_WIDTH = 550f;
    public const float DEFAULT_LIST_HEIGHT = 610f;

    /// <summary>
    /// Set after the first build in Update. Reconstruct does not reset it.
    /// </summary>
    public bool initilized = false;

    private float LIST_WIDTH
    {
        get;
        set;
    }

    private float LIST_HEIGHT
    {
        get;
        set;
    }

	/// <summary>
	/// Build steps run by Update: 0 means a build is pending, 4096 means scroll adjustment is due
	/// on the next frame, and 8192 means idle.
	/// </summary>
	int gamestate = 0;
	public GameObject mTween = null;

	JALTAROImage eventAtlas;
	
	/// <summary>
	/// Factory that stores settings only; the widgets appear once Update runs. A width or height of
	/// zero or less falls back to the defaults. For example, _w = 0 and _h = 400 give a 550 x 400
	/// list.
	/// </summary>
	public static MPInRoomPlayersList Make(GameObject _parent, GameObject _messageTagetGO, JALTAROImage _eventAtlas, List<MPInRoomPlayersListItem> _items, float _posX, float _posY, int _baseDepth, float _w, float _h,  int _sortingOrder = 300, int _listDepth = 0)
	{
		GameObject go = Util.CreateGameObject("MPInRoomPlayersList", _parent);
        MPInRoomPlayersList list = go.AddComponent<MPInRoomPlayersList>();
		list.eventAtlas = _eventAtlas;
        list.items = _items;
        list.posX = _posX;
        list.posY = _posY;
        list.mBaseDepth = _baseDepth;
		list.messageTagetGO = _messageTagetGO;

        list.LIST_WIDTH = (_w > 0.0f) ? _w: DEFAULT_LIST_WIDTH;
        list.LIST_HEIGHT = (_h > 0.0f) ? _h: DEFAULT_LIST_HEIGHT;

		list.mSortingOrder = _sortingOrder;
        list.mListDepth = _listDepth;

        return list;
	}
	
    /// <summary>
    /// Appends a new item to _tgList only. A list already on screen shows it only after Reconstruct
    /// triggers a rebuild.
    /// </summary>
    public static void MakeAddItem(List<MPInRoomPlayersListItem> _tgList, int _pnumber, MPInRoomPlayersListItem.KIND _kind, string _hiveID, string _nickname, int _chindex, int _wdindex, int _level, int _booster)
	{
	    MPInRoomPlayersListItem item = new MPInRoomPlayersListItem();
        item.kind = _kind;
        item.nickname = _nickname;
        item.hiveID = _hiveID;
        item.characterIndex = _chindex;
        item.woodstockIndex = _wdindex;
		item.level = _level;
        item.PlayerNumber = _pnumber;
        item.boosterKind = _booster;
        _tgList.Add(item);
    }

    public override void Awake()
    {
        base.Awake();
    }
    public override void Start()
    {
        base.Start();
    }


	protected override int GetScrollingDeltaY()
	{
		return 1;
	}

	/// <summary>
	/// Matches the 100-pixel row background height that CreateItem sets.
	/// </summary>
	protected override int GetCellHeight()
	{
		return 100;
	}

    public void OnDestroy()
    {
    }

    /// <summary>
    /// Creates the parent object at (posX, posY) and keeps it in mTween so CreateContents and
    /// ResetContents can use it. The window rectangle is centred on that point. For example,
    /// position (0, 0) with the default size gives Rect(-275, -305, 550, 610).
    /// </summary>
    protected void CreateWindow(GameObject parent, string name)
    {
		GameObject listParent = Util.CreateGameObject("ListParentObject", parent);
		listParent.transform.localPosition = new Vector3(posX,posY,0.0f);
		mTween = listParent;
		
        // Root
        mWindowRect = new Rect(posX - LIST_WIDTH / 2, posY - LIST_HEIGHT / 2, LIST_WIDTH, LIST_HEIGHT);
    }

    protected override void CreateContents(GameObject parent, string name)
    {
        JALTAROLog.V("Window Rect:" + mWindowRect + " Center: " + mWindowRect.center);
        
        // List
        CreateList(parent, "List");
    }

    protected override void CreateScrollBar(GameObject parent, string name)
    {
    }

    /// <summary>
    /// Rebuilds every row from scratch. ClearList runs first, then each item gets a GameObject with
    /// drag-scroll support, is recorded in mItems and mMapItems under its index, and is filled by
    /// CreateItem.
    /// </summary>
    public override void UpdateList()
    {
        ClearList();

		MPInRoomPlayersListItem prevItem = null;

        int index = 0;
        // Loops over an array snapshot, so changes to the list during the build do not disturb the
        // loop.
        foreach (var item in GetListItem().ToArray())
        {
            GameObject go = Util.CreateGameObject("Item" + index, mList.gameObject);
            UIDragScrollView dsv0 = go.AddComponent<UIDragScrollView>();
            dsv0.scrollView = mListScrollView;

            mItems.Add(go);
            mMapItems.Add(go, index);
            CreateItem(go, index, item, prevItem);
			prevItem = item;

            NGUITools.AddWidgetCollider(go);
            BoxCollider collider = go.GetComponent<BoxCollider>();
            // Gives the collider depth 1 and moves it forward by -1 on z, in front of the row's
            // widgets.
            collider.size = new Vector3(collider.size.x, collider.size.y, 1.0f);
            collider.center = new Vector3(collider.center.x, collider.center.y, -1.0f);

            index++;
        }
        // The scroll view is reset before the grid repositions the rows. Its position is then
        // refreshed from the new layout before the scroll adjustment runs.
        mListScrollView.ResetPosition();
        mList.Reposition();
        mListScrollView.UpdatePosition();

        OnScrollAdjust();
    }
	protected override void CreateItem(GameObject _itemGO, int index, MPInRoomPlayersListItem item, MPInRoomPlayersListItem lastItem)
    {
		JALTAROImage hudAtlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		UIFont font = SDGraphics.LoadFont();

		// Must be set before SetBoosterIcon runs further down, because the icon is parented to
		// this object.
		item.mItemGO = _itemGO;
		UISprite m_item_bk = Util.CreateSprite("Board", _itemGO, hudAtlas);
		Util.SetSpriteInfo(m_item_bk, "149", mBaseDepth + 0 + 1, new Vector3(-10.0f, 0.0f, 0.0f), Vector3.one, false);
		m_item_bk.type = UIBasicSprite.Type.Sliced;
		m_item_bk.SetDimensions(470, 100);

		UILabel label = null;

		switch(item.kind) {
		case MPInRoomPlayersListItem.KIND.BLANK:
		case MPInRoomPlayersListItem.KIND.WAIT:
			{
				// BLANK rows also take their colour from PlayerNumber, so they need a valid player
				// number too.
				Color txcolor = Util.GetMPPlayerColor(item.PlayerNumber-1);
				
				label = Util.CreateLabel("Name", _itemGO, font);
				Util.SetLabelInfo(label, Localization.Get("Multi Player waiting"), mBaseDepth + 0 + 2, new Vector3(0.0f, -15.0f, 0.0f), 30, 0, 0, UIWidget.Pivot.Center);
				label.color = txcolor;
				label.overflowMethod = UILabel.Overflow.ShrinkContent;
				label.SetDimensions(340, 24);
			}
			break;
		case MPInRoomPlayersListItem.KIND.SERVER:
		case MPInRoomPlayersListItem.KIND.CLIENT:
			{
				Color txcolor = Util.GetMPPlayerColor(item.PlayerNumber-1);

				label = Util.CreateLabel("Player", _itemGO, font);
				Util.SetLabelInfo(label, string.Format(Localization.Get("Multi Player"), item.PlayerNumber), mBaseDepth + 0 + 2, new Vector3(-50.0f, 17.0f, 0.0f), 28, 0, 0, UIWidget.Pivot.Left);
				label.color = txcolor;
				label.overflowMethod = UILabel.Overflow.ShrinkContent;
				label.SetDimensions(340, 24);
				
				label = Util.CreateLabel("Name", _itemGO, font);
				Util.SetLabelInfo(label, item.nickname, mBaseDepth + 0 + 2, new Vector3(-50.0f, -15.0f, 0.0f), 28, 0, 0, UIWidget.Pivot.Left);
				label.color = txcolor;
				label.overflowMethod = UILabel.Overflow.ShrinkContent;
				label.SetDimensions(265, 30);

				Vector3 scale0 = Vector3.one;
				// The character sprite sits at the row's left edge, left of the name labels at x =
				// -50.
				MPUISSWoodStock.Make(_itemGO, "plchar", item.woodstockIndex,  new Vector3(-176.0f, -15, 0), mBaseDepth + 2, scale0);
				
				SetBoosterIcon(item);
			}
			break;
		}

    }

	/// <summary>
	/// Stores the new booster kind even for rows not yet built. When the rows are built later,
	/// CreateItem draws the stored value.
	/// </summary>
	public void UpdateBoosterIcon(string hiveID, int _boosterKind)
	{
		foreach (var it in items) 
		{
			if(it.hiveID == hiveID)
			{
				it.boosterKind = _boosterKind;

				if(it.mItemGO != null)
				{
					SetBoosterIcon(it);
				}
			}
		}
	}
	
	/// <summary>
	/// Replaces the row's booster icon. The old icon is destroyed first, and a new one is drawn
	/// only when boosterKind is nonzero. The icon is placed at x = -100 on the row and pulses in
	/// scale between 0.45 and 0.47 over 0.5 seconds, looping.
	/// </summary>
	public void SetBoosterIcon(MPInRoomPlayersListItem _item)
	{
		if (_item.mBoosterGO != null) 
		{
			SDGraphics.SafeDestroy(_item.mBoosterGO);
			_item.mBoosterGO = null;
		}
		
		if (_item.boosterKind != 0) {
			string spriteName = string.Empty;
			switch ((Def.BOOSTER_KIND)(_item.boosterKind)) {
			case Def.BOOSTER_KIND.MP_POINTUP2:
			// Any nonzero value not listed below also gets the MP_POINTUP2 sprite.
			default:
				spriteName = "62";
				break;
			case Def.BOOSTER_KIND.MP_POINTUP3:
				spriteName = "64";
				break;
			case Def.BOOSTER_KIND.MP_POINTUP5:
				spriteName = "66";
				break;
			}
			
			GameObject effectIconGO = Util.CreateGameObject ("iconpt", _item.mItemGO);
            effectIconGO.transform.localScale = new Vector3(0.45f, 0.45f, 1.0f);
			UISprite iconeff = Util.CreateSprite ("UseBoosterIcon", effectIconGO, eventAtlas);
			Util.SetSpriteInfo (iconeff, spriteName, mBaseDepth+3, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);

            effectIconGO.transform.localPosition = new Vector3(-100f, 0f, 0f);
			TweenUtil.ScaleTo(effectIconGO, new Vector3(0.47f, 0.47f, 0f), iTween.EaseType.easeInOutSine, iTween.LoopType.pingPong, 0.5f);
			_item.mBoosterGO = effectIconGO;
		} 
	}
    /// <summary>
    /// Runs the build on the first frame after creation or after Reconstruct. It calls
    /// OnScrollAdjust once more on the following frame, then stays idle in state 8192.
    /// </summary>
    public override void Update()
    {
		switch (gamestate)
		{
		case 0:
			{
				// Destroys any earlier parent object first, so a rebuild does not leave duplicate
				// rows behind.
				ResetContents();
				CreateWindow(this.gameObject, "Window");
				CreateContents(mTween, "Contents");
				UpdateList();
				initilized = true;
				gamestate = 4096;
			}
			break;

		case 4096:
		{
            OnScrollAdjust();
			gamestate = 8192;
		}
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

    /// <summary>
    /// Only resets the state; the rebuild itself happens on the next Update.
    /// </summary>
    public void Reconstruct()
    {
        gamestate = 0;
    }


    /// <summary>
    /// Empties the shared item list. Rows already on screen stay until the next rebuild.
    /// </summary>
    public void ClearListItem()
    {
        items.Clear();
    }

    protected override List<MPInRoomPlayersListItem> GetListItem()
    {
        return items;
    }
}
