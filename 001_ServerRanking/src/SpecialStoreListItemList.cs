/*
 * Shows the special-store sale items as a scrolling list. Make only stores the items, position,
 * depth, height and tap callback. Start loads the three item prefabs, and Update builds the
 * window, list and scroll bar on a later frame. Update runs a small state machine: state 0 tears
 * down any previous window and builds a new one, then on the next frame 4096 adjusts the scroll.
 * It then sits in 8192, which no case handles, until Reconstruct sets the state back to 0. The
 * base list reads the same items collection through GetListItem.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpecialStoreListItemList : ListBase<SpecialStoreListItem>
{
	public List<SpecialStoreListItem> items = new List<SpecialStoreListItem>();

	public GameObject messageTagetGO;

	private float posX;

	private float posY;

	private float listHeight;

	protected const float LIST_WIDTH = 640f;

	public bool initilized;

	private int gamestate;

	public GameObject mTween;

	private GameObject mItemPrefab;

	private GameObject mIapPrefab;

	private GameObject mPcoPrefab;

	private System.Action<View_SpecialStoreItem> DidTapSaleEvent;

	/// <summary>
	/// Stays at 970 except on 2:1 screens, where it gains the long side beyond 1136 and loses the
	/// safe-area edges; for example a long side of 1336 with edges 44 and 34 gives 970 + 200 - 78 =
	/// 1092.
	/// </summary>
	public static float LIST_HEIGHT
	{
		get
		{
			if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
			{
				return 970f + (Def.LONG_SIDE_SCREEN_SIZE - 1136f) - (SDGraphics.SafeArea.EdgeTopY + SDGraphics.SafeArea.EdgeBotomY);
			}
			return 970f;
		}
	}

	/// <summary>
	/// No UI exists yet after this call; gamestate starts at 0, so the first Update builds
	/// everything.
	/// </summary>
	public static SpecialStoreListItemList Make(GameObject _parent, GameObject _messageTagetGO, List<SpecialStoreListItem> _items, float _posX, float _posY, int _baseDepth, float _listHeight, System.Action<View_SpecialStoreItem> didTapExchangeEvent)
	{
		GameObject gameObject = Util.CreateGameObject("SpecialStoreListItemList", _parent);
		SpecialStoreListItemList specialStoreListItemList = gameObject.AddComponent<SpecialStoreListItemList>();
		specialStoreListItemList.items = _items;
		specialStoreListItemList.posX = _posX;
		specialStoreListItemList.posY = _posY;
		specialStoreListItemList.mBaseDepth = _baseDepth;
		specialStoreListItemList.messageTagetGO = _messageTagetGO;
		specialStoreListItemList.listHeight = _listHeight;
		specialStoreListItemList.mSortingOrder = 350;
		specialStoreListItemList.DidTapSaleEvent = didTapExchangeEvent;
		return specialStoreListItemList;
	}

	/// <summary>
	/// Appends in call order; nothing here sorts the list.
	/// </summary>
	public static void MakeAddItem(List<SpecialStoreListItem> _tgList, SpecialSaleData spdata)
	{
		SpecialStoreListItem specialStoreListItem = new SpecialStoreListItem();
		specialStoreListItem.mSpecialSaleData = spdata;
		_tgList.Add(specialStoreListItem);
	}

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
		SetClipSoftness(new Vector2(0f, 0f));
		// Start runs before this component's first Update, so the prefabs are loaded before state
		// 0 creates any item views.
		mItemPrefab = Resources.Load("UI/SpecialStore/View_SpecialStoreItem", typeof(GameObject)) as GameObject;
		mIapPrefab = Resources.Load("UI/SpecialStore/View_SpecialStoreItemIAP", typeof(GameObject)) as GameObject;
		mPcoPrefab = Resources.Load("UI/SpecialStore/View_SpecialStoreItemPCO", typeof(GameObject)) as GameObject;
	}

	protected override int GetScrollingDeltaY()
	{
		return 1;
	}

	protected override int GetCellHeight()
	{
		return (int)View_SpecialStoreItem.CellSize().y;
	}

	public override void OnDestroy()
	{
		mItemPrefab = null;
		mIapPrefab = null;
		mPcoPrefab = null;
		DidTapSaleEvent = null;
	}

	protected void CreateWindow(GameObject parent, string name)
	{
		GameObject gameObject = Util.CreateGameObject("ListParentObject", parent);
		gameObject.transform.localPosition = new Vector3(posX, posY, 0f);
		mTween = gameObject;
		// The rect is centred on (posX, posY) and is 640 wide, half of that being 320. Its height
		// comes from the listHeight given to Make, not from LIST_HEIGHT.
		mWindowRect = new Rect(posX - 320f, posY - listHeight / 2f, 640f, listHeight);
	}

	protected override void CreateContents(GameObject parent, string name)
	{
		JALTAROLog.V("Window Rect:" + mWindowRect + " Center: " + mWindowRect.center);
		CreateList(parent, "List");
	}

	protected override void CreateList(GameObject parent, string name)
	{
		base.CreateList(parent, name);
		mListScrollView.restrictWithinPanel = true;
		mCenterOnChild.enabled = false;
		mListScrollView.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;
	}

	protected override void CreateScrollBar(GameObject parent, string name)
	{
		float num = 0f;
		// The track is 50 shorter than LIST_HEIGHT. At x 313 it sits inside the right edge of the
		// 640-wide window, with the foreground one depth above the background.
		int num2 = (int)(LIST_HEIGHT - 50f);
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		UISprite uISprite = Util.CreateSprite("scf", parent, atlas);
		Util.SetSpriteInfo(uISprite, "173", mBaseDepth + 3, new Vector3(313f, num, 0f), Vector3.one, false);
		uISprite.type = UIBasicSprite.Type.Sliced;
		uISprite.width = 14;
		uISprite.height = num2;
		UISprite uISprite2 = Util.CreateSprite("scf", parent, atlas);
		Util.SetSpriteInfo(uISprite2, "174", mBaseDepth + 2, new Vector3(313f, num, 0f), Vector3.one, false);
		uISprite2.type = UIBasicSprite.Type.Sliced;
		uISprite2.width = 14;
		uISprite2.height = num2;
		GameObject gameObject = Util.CreateGameObject("Scroll", parent);
		mScroll = gameObject.AddComponent<UIScrollBar>();
		mScroll.fillDirection = UIProgressBar.FillDirection.TopToBottom;
		mScroll.foregroundWidget = uISprite;
		mScroll.backgroundWidget = uISprite2;
	}

	private void CreateItemBord(GameObject itemGO, int baseDepth, SpecialStoreListItem item, bool innerList = true)
	{
		if (item == null)
		{
			return;
		}
		View_SpecialStoreItem.Create(itemGO, item, mItemPrefab, mIapPrefab, mPcoPrefab, baseDepth, DidTapSaleEvent);
	}

	protected override void CreateItem(GameObject itemGO, int index, SpecialStoreListItem item, SpecialStoreListItem lastItem)
	{
		CreateItemBord(itemGO, mBaseDepth, item);
	}

	/// <summary>
	/// Lets the caller choose the depth instead of using mBaseDepth.
	/// </summary>
	public void CreatePreviewItem(GameObject itemGO, int baseDepth, SpecialStoreListItem item)
	{
		CreateItemBord(itemGO, baseDepth, item, false);
	}

	public override void Update()
	{
		switch (gamestate)
		{
		case 0:
			ResetContents();
			CreateWindow(base.gameObject, "Window");
			CreateContents(mTween, "Contents");
			UpdateList();
			initilized = true;
			// The scroll adjustment is deferred to the frame after the list is built.
			gamestate = 4096;
			break;
		case 4096:
			OnScrollAdjust();
			gamestate = 8192;
			break;
		}
	}

	private void ResetContents()
	{
		// Destroys the previous ListParentObject so that a rebuild does not leave two windows.
		if (mTween != null && mTween.gameObject != null)
		{
			SDGraphics.SafeDestroy(mTween.gameObject);
			mTween = null;
		}
	}

	public void Reconstruct()
	{
		gamestate = 0;
	}

	public SpecialStoreListItem FindListItem(GameObject go)
	{
		int num = FindListIndexOf(go);
		// Both a negative result and an index past the end of items return null.
		if (num < 0 || items.Count <= num)
		{
			return null;
		}
		return items[num];
	}

	public void RemoveListItem(SpecialStoreListItem item)
	{
		items.Remove(item);
		// Only removal triggers a rebuild. After AddListItem or ClearListItem, the caller must
		// call Reconstruct for the list to show the change.
		Reconstruct();
	}

	public void AddListItem(SpecialStoreListItem item)
	{
		items.Add(item);
	}

	public int GetListCount()
	{
		return items.Count;
	}

	public SpecialStoreListItem GetFirstItem()
	{
		if (GetListCount() > 0)
		{
			return items[0];
		}
		return null;
	}

	public void ClearListItem()
	{
		items.Clear();
	}

	protected override List<SpecialStoreListItem> GetListItem()
	{
		return items;
	}
}
