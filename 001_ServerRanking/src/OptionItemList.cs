/*
 * Shows a vertical, scrollable list of option buttons, one View_OptionButton per OptionListItem,
 * with 118-unit cells and a custom scroll bar. Make only records position, height, depth, items
 * and the tap callback. The list is built in Update through a small state machine: on the first
 * frame it destroys any old contents, creates the window and the list, and fills it; on the next
 * frame it adjusts the scroll once. Reconstruct rewinds that state so the same steps run again on
 * the next frame. Every button receives the callback passed to Make.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Plain data for one row. Kind is stored for callers, ImageName is used for all three button
/// sprites, and Status becomes a label only when it is non-empty.
/// </summary>
public class OptionListItem : ListItem
{
	public int Kind;
	public string ImageName;
	public string Status;

	public OptionListItem()
	{
		Kind = 0;
		ImageName = string.Empty;
		Status = string.Empty;
	}

	public OptionListItem(int kind, string imageName, string status)
	{
		Kind = kind;
		ImageName = imageName;
		Status = status;
	}
}

public class OptionItemList : ListBase<OptionListItem>
{
	public List<OptionListItem> items = new List<OptionListItem>();
	public GameObject messageTagetGO;

	private float posX;
	private float posY;
	private float listHeight;

    protected const float LIST_WIDTH = 640f;
	public const float LIST_HEIGHT = 640f;

	public bool initilized = false;
	int gamestate = 0;

	public GameObject mTween;

	private Action<View_OptionButton> DidTapEvent = null;

	/// <summary>
	/// Nothing visible is created here. The contents are built on the object's first Update.
	/// </summary>
	public static OptionItemList Make(GameObject _parent, GameObject _messageTagetGO, List<OptionListItem> _items, float _posX, float _posY, int _baseDepth, float _listHeight, Action<View_OptionButton> didTapEvent)
	{
		GameObject o = Util.CreateGameObject("OptionItemList", _parent);
		OptionItemList itemList = o.AddComponent<OptionItemList>();
		itemList.items = _items;
		itemList.posX = _posX;
		itemList.posY = _posY;
		itemList.mBaseDepth = _baseDepth;
		itemList.messageTagetGO = _messageTagetGO;
		itemList.listHeight = _listHeight;
		itemList.DidTapEvent = didTapEvent;
		return itemList;
	}

	public static void MakeAddItem(List<OptionListItem> _tgList, int kind, string spriteName)
	{
		OptionListItem item = new OptionListItem(kind, spriteName, string.Empty);
		_tgList.Add(item);
	}

	public static void MakeAddItem(List<OptionListItem> _tgList, int kind, string spriteName, string status)
	{
		OptionListItem item = new OptionListItem(kind, spriteName, status);
		_tgList.Add(item);
	}
	
	public override void Start()
	{
		base.Start();
	}

	protected override int GetScrollingDeltaY()
	{
		return 1;
	}

	protected override int GetCellHeight()
	{
		return 118;
	}

	public void OnDestroy()
	{
		DidTapEvent = null;
	}

	protected void CreateWindow(GameObject parent, string name)
	{
		GameObject listObject = Util.CreateGameObject("ListParentObject", parent);
		listObject.transform.localPosition = new Vector3(this.posX, this.posY, 0);
		this.mTween = listObject;

		// The window rect is centred on (posX, posY). For example, posX 0, posY 0 and listHeight
		// 500 give x -320, y -250, width 640, height 500.
		mWindowRect = new Rect((this.posX - LIST_WIDTH * 0.5f), (this.posY - this.listHeight * 0.5f), LIST_WIDTH, this.listHeight);
	}

	protected override void CreateContents(GameObject parent, string name)
	{
		JALTAROLog.V("Window Rect:" + this.mWindowRect + " Center: " + this.mWindowRect.center);

		this.CreateList(parent, "List");
	}

	protected override void CreateList(GameObject parent, string name)
	{
		base.CreateList(parent, name);

		mListScrollView.restrictWithinPanel = true;

		mCenterOnChild.enabled = false;
		mListScrollView.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;
		
		// On the Aspect2_1 screen type the scroll view is enlarged by 10% on both axes.
		if(Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
		{
			mListScrollView.transform.localScale = new Vector3(1.1f, 1.1f, 1.0f);
		}
   }
	
	protected override void CreateScrollBar(GameObject parent, string name)
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);

		UISprite back_sprite = Util.CreateSprite("scf", parent, atlas);
		// Both bar sprites sit at x 313 and match listHeight. Sprite "173" at depth +3 becomes the
		// foreground and "174" at depth +2 the background, so the foreground draws on top.
		Util.SetSpriteInfo(back_sprite, "173", mBaseDepth + 3, new Vector3(313f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		back_sprite.type = UIBasicSprite.Type.Sliced;
		back_sprite.width = 14;
		back_sprite.height = (int)this.listHeight;

		UISprite front_sprite = Util.CreateSprite("scf", parent, atlas);
		Util.SetSpriteInfo(front_sprite, "174", mBaseDepth + 2, new Vector3(313f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		front_sprite.type = UIBasicSprite.Type.Sliced;
		front_sprite.width = 14;
		front_sprite.height = (int)this.listHeight;

		GameObject scroll_parent = Util.CreateGameObject("Scroll", parent);
		this.mScroll = scroll_parent.AddComponent<UIScrollBar>();
		this.mScroll.fillDirection = UIProgressBar.FillDirection.TopToBottom;

		this.mScroll.foregroundWidget = back_sprite;
		this.mScroll.backgroundWidget = front_sprite;
	}

	protected override void CreateItem(GameObject itemGO, int index, OptionListItem item, OptionListItem lastItem)
	{
		// Every row gets the same DidTapEvent, which OnDestroy later clears.
		View_OptionButton.Create(itemGO, item, mBaseDepth, this.GetCellHeight(), this.DidTapEvent);
	}
	
	public override void Update()
	{
		switch(gamestate)
		{
		case 0:

			// Destroys the previous contents first, so a Reconstruct rebuild does not leave a
			// duplicate list.
			ResetContents();

			this.CreateWindow(this.gameObject, "Window");

			this.CreateContents(this.mTween, "Contents");

			this.UpdateList();

			initilized = true;

			// 0x1000 makes the next frame run OnScrollAdjust once. 0x2000 matches no case, so
			// Update does nothing after that until Reconstruct.
			gamestate = 0x1000;
			break;
		case 0x1000:
			OnScrollAdjust();
			gamestate = 0x2000;
			break;
		}
	}
	void ResetContents()
	{
		if(this.mTween != null && this.mTween.gameObject != null)
		{
			SDGraphics.SafeDestroy(this.mTween.gameObject);
			this.mTween = null;
		}
	}

	/// <summary>
	/// Rebuilds from the current items on the next Update. Changes made through MakeAddItem or
	/// ClearListItem need this before they show.
	/// </summary>
	public void Reconstruct()
	{
		gamestate = 0;
	}

	public OptionListItem FindListItem(GameObject go)
	{
		int index = this.FindListIndexOf(go);
		// Returns null when the object is not found (negative index) or the index lies past the
		// current items.
		if(index < 0 || this.items.Count <= index)
		{
			return null;
		}
		return items[index];
	}

	public void ClearListItem()
	{
		items.Clear();
	}

	protected override List<OptionListItem> GetListItem()
	{
		// Returns the live list, not a copy, so whatever it holds when UpdateList runs is what
		// gets drawn.
		return this.items;
	}

	public View_OptionButton[] GetArrayViewOptionButtons()
	{
		return this.gameObject.GetComponentsInChildren<View_OptionButton>();
	}
}
