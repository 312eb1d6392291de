/*
 * Builds and runs a vertically scrolling map-selection list. Make attaches this component to a new
 * GameObject and stores the layout, items and tap callback, and Start loads the row prefabs from
 * Resources before the first Update. Update is a small state machine: state 0 destroys any
 * previous container, builds the window and list, scrolls to the starting cell and sets
 * initilized; the next frame calls OnScrollAdjust; after that it idles until Reconstruct sets
 * state 0 again. Each row is built by View_MapSelectItem.Create, which picks a prefab by the
 * item's status, and gets a MapSelectItemOutDispOff component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapSelectListItem : ListItem
{
	public enum MapStatus
	{
		Lock,
		NoReached,
		Active
	}

	public int Kind;

	public string ImageName;

	public MapSelectListItem.MapStatus Status;

	/// <summary>
	/// Defaults to kind 0, an empty image name and Lock status.
	/// </summary>
	public MapSelectListItem()
	{
		this.Kind = 0;
		this.ImageName = string.Empty;
		this.Status = MapSelectListItem.MapStatus.Lock;
	}

	public MapSelectListItem(int kind, string imageName, MapSelectListItem.MapStatus status)
	{
		this.Kind = kind;
		this.ImageName = imageName;
		this.Status = status;
	}
}
public class MapSelectItemList : ListBase<MapSelectListItem>
{
	public List<MapSelectListItem> items = new List<MapSelectListItem>();

	public GameObject messageTagetGO;

	private float posX;

	private float posY;

	private float listHeight;

	protected const float LIST_WIDTH = 640f;

	public const float LIST_HEIGHT = 640f;

	public bool initilized;

	private int gamestate;

	public GameObject mTween;

	private int startScrollCell;

	private GameObject mItemPrefab_Lock;

	private GameObject mItemPrefab_NoReached;

	public GameObject mItemPrefab_Active;

	public GameObject mItemPrefab_Active_Dialog;

	private Action<View_MapSelectItem> DidTapEvent;

	/// <summary>
	/// Fields are set right after AddComponent, and Start and Update run only on later frames, so
	/// every value here is in place before Update state 0 builds the list.
	/// </summary>
	public static MapSelectItemList Make(GameObject _parent, GameObject _messageTagetGO, List<MapSelectListItem> _items, float _posX, float _posY, int _baseDepth, float _listHeight, int ScrollCell, Action<View_MapSelectItem> didTapEvent)
	{
		GameObject gameObject = Util.CreateGameObject("MapSelectItemList", _parent);
		MapSelectItemList mapSelectItemList = gameObject.AddComponent<MapSelectItemList>();
		mapSelectItemList.items = _items;
		mapSelectItemList.posX = _posX;
		mapSelectItemList.posY = _posY;
		mapSelectItemList.mBaseDepth = _baseDepth;
		mapSelectItemList.messageTagetGO = _messageTagetGO;
		mapSelectItemList.listHeight = _listHeight;
		mapSelectItemList.DidTapEvent = didTapEvent;
		mapSelectItemList.startScrollCell = ScrollCell;
		return mapSelectItemList;
	}

	/// <summary>
	/// Rows added through this overload are always Lock.
	/// </summary>
	public static void MakeAddItem(List<MapSelectListItem> _tgList, int kind, string spriteName)
	{
		_tgList.Add(new MapSelectListItem(kind, spriteName, MapSelectListItem.MapStatus.Lock));
	}

	public static void MakeAddItem(List<MapSelectListItem> _tgList, int kind, string spriteName, MapSelectListItem.MapStatus status)
	{
		_tgList.Add(new MapSelectListItem(kind, spriteName, status));
	}

	public override void Start()
	{
		base.Start();
		this.mItemPrefab_Active = (Resources.Load("UI/MainMenu/View_MapSelect_Actived", typeof(GameObject)) as GameObject);
		this.mItemPrefab_NoReached = (Resources.Load("UI/MainMenu/View_MapSelect_NoReaced", typeof(GameObject)) as GameObject);
		this.mItemPrefab_Lock = (Resources.Load("UI/MainMenu/View_MapSelect_Lock", typeof(GameObject)) as GameObject);
		this.mItemPrefab_Active_Dialog = (Resources.Load("UI/MainMenu/View_MapSelect_Actived_dialog", typeof(GameObject)) as GameObject);
	}

	protected override int GetScrollingDeltaY()
	{
		return 1;
	}

	/// <summary>
	/// Row spacing, also used in Update for the initial scroll offset.
	/// </summary>
	protected override int GetCellHeight()
	{
		return 130;
	}

	public void OnDestroy()
	{
		this.DidTapEvent = null;
	}

	protected void CreateWindow(GameObject parent, string name)
	{
		GameObject gameObject = Util.CreateGameObject("ListParentObject", parent);
		gameObject.transform.localPosition = new Vector3(this.posX, this.posY, 0f);
		// Kept so ResetContents can destroy the whole container on the next rebuild.
		this.mTween = gameObject;
		// The rect is 640 wide and centered on (posX, posY): with posX 0, posY 0 and listHeight
		// 800 it spans x -320..320 and y -400..400.
		this.mWindowRect = new Rect(this.posX - 320f, this.posY - this.listHeight / 2f, 640f, this.listHeight);
	}

	protected override void CreateContents(GameObject parent, string name)
	{
		JALTAROLog.V("Window Rect:" + this.mWindowRect + " Center: " + this.mWindowRect.center);
		this.CreateList(parent, "List");
	}

	protected override void CreateList(GameObject parent, string name)
	{
		base.CreateList(parent, name);
		// These settings override what base.CreateList configured: content stays inside the panel,
		// there is no snapping to a child, and drags carry momentum and spring back.
		this.mListScrollView.restrictWithinPanel = true;
		this.mCenterOnChild.enabled = false;
		this.mListScrollView.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;
	}

	protected override void CreateItem(GameObject itemGO, int index, MapSelectListItem item, MapSelectListItem lastItem)
	{
		// Every row gets the cell height from GetCellHeight and the tap callback given to Make.
		View_MapSelectItem view_MapSelectItem = View_MapSelectItem.Create(itemGO, item, this.mBaseDepth, GetCellHeight(), 
			this.mItemPrefab_Lock, this.mItemPrefab_NoReached, this.mItemPrefab_Active, this.DidTapEvent);

		//Add Disable Component
		MapSelectItemOutDispOff mapSelectItemOutDispOff = itemGO.AddComponent<MapSelectItemOutDispOff>();
		mapSelectItemOutDispOff.Init( view_MapSelectItem );
	}

	public override void Update()
	{
		// States: 0 builds, 4096 adjusts the scroll once, 8192 idles.
		switch (this.gamestate)
		{
		case 0:
			// Without this a rebuild after Reconstruct would stack a second list on top of the
			// first.
			this.ResetContents();
			this.CreateWindow(base.gameObject, "Window");
			this.CreateContents(this.mTween, "Contents");
			this.UpdateList();
			// The offset is cell height times startScrollCell: with startScrollCell 4 the list
			// moves up 130 × 4 = 520.
			this.mListScrollView.MoveRelative(new Vector3(0f, (float)(this.GetCellHeight() * this.startScrollCell), 0f));
			// Turning the scroll view off and on makes Unity call OnDisable and OnEnable on its
			// components after the offset has been applied.
			NGUITools.SetActive(this.mListScrollView.gameObject, false);
			NGUITools.SetActive(this.mListScrollView.gameObject, true);
			this.initilized = true;
			this.gamestate = 4096;
			break;
		// Runs one frame after the build.
		case 4096:
			this.OnScrollAdjust();
			this.gamestate = 8192;
			break;
		case 8192:
			break;
		}
	}

	private void ResetContents()
	{
		if (this.mTween != null && this.mTween.gameObject != null)
		{
			SDGraphics.SafeDestroy(this.mTween.gameObject);
			this.mTween = null;
		}
	}

	/// <summary>
	/// The rebuild happens on the next Update and reads items again, so change the list
	/// (ClearListItem, MakeAddItem) before calling this.
	/// </summary>
	public void Reconstruct()
	{
		this.gamestate = 0;
	}

	public MapSelectListItem FindListItem(GameObject go)
	{
		// An index outside items, including a negative one from FindListIndexOf, gives null.
		int num = this.FindListIndexOf(go);
		if (num < 0 || this.items.Count <= num)
		{
			return null;
		}
		return this.items[num];
	}

	public void ClearListItem()
	{
		this.items.Clear();
	}

	/// <summary>
	/// Returns the live list rather than a copy, so edits to items show up on the next rebuild.
	/// </summary>
	protected override List<MapSelectListItem> GetListItem()
	{
		return this.items;
	}
}
