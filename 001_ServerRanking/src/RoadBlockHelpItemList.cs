/*
 * Shows a scrolling list of GiftListItem rows, built by a small state machine that Update advances
 * one frame at a time. Make creates the component and stores the rows, position, depth and the
 * GameObject that receives send-button clicks; nothing is drawn yet. On the first Update
 * (gamestate 0) it destroys old contents, creates the parent object and window rect, and builds
 * rows through the ListBase hooks. On the next frame it adjusts the scroll, then idles.
 * Reconstruct and RemoveListItem set gamestate back to 0, so the whole list is rebuilt from items.
 * A clicked button is mapped back to its row through its UIDragScrollView ancestor and mMapItems.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RoadBlockHelpItemList : ListBase<GiftListItem>
{

	/*
	* public field
	*/
	public GameObject messageTagetGO;

	/*
	* private field
	*/
	//// 初期化パラメータ
	private float posX;

	/// <summary>
	/// Make sets posX and posY, which form the centre of the list's parent object and of
	/// mWindowRect.
	/// </summary>
	private float posY;
	protected const float LIST_WIDTH = 520f;
	protected const float LIST_HEIGHT = 400f;
	/// <summary>
	/// Set to true after the first build finishes in Update.
	/// </summary>
	public bool initilized;
	//// ゲーム状態管理
	private int gamestate;

	/// <summary>
	/// Make stores the caller's list itself, so RemoveListItem and ClearListItem also change the
	/// caller's list.
	/// </summary>
	public List<GiftListItem> items = new List<GiftListItem>();
	/// <summary>
	/// Holds the parent of the list contents; it is destroyed and recreated on every rebuild.
	/// </summary>
	public GameObject mTween;

	/*
	* static methods
	*/

	public static RoadBlockHelpItemList Make(GameObject _parent, GameObject _messageTagetGO, List<GiftListItem> _items, float _posX, float _posY, int _baseDepth)
	{
		// Building waits for Update, which starts at gamestate 0 because a new int field defaults
		// to 0.
		GameObject gameObject = Util.CreateGameObject("RBHelpItemList", _parent);
		RoadBlockHelpItemList c = gameObject.AddComponent<RoadBlockHelpItemList>();
		c.items = _items;
		c.posX = _posX;
		c.posY = _posY;
		c.mBaseDepth = _baseDepth;
		c.messageTagetGO = _messageTagetGO;
		return c;
	}

	/** データ作成 */
	public static void MakeAddItem(List<GiftListItem> _tgList, GiftItem _gift, MyFriend _friend)
	{
		// A row with only a friend is a send row, a row with a gift is a receive row, and a row
		// with both null is drawn blank.
		GiftListItem item = new GiftListItem();
		item.gift = _gift;
		item.friend = _friend;
		_tgList.Add(item);
	}

	/*
	* Member functions
	*/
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
		// Returns a fixed scroll step of 1 to ListBase.
		return 1;
	}

	protected override int GetCellHeight()
	{
		// Each cell is 168 tall, which leaves a 3-unit gap below the 165-tall board sprite.
		int height = 168;
		return height;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	protected void CreateWindow(GameObject parent, string name)
	{
		GameObject gameObject = Util.CreateGameObject("ListParentObject", parent);
		gameObject.transform.localPosition = new Vector3(this.posX, this.posY, 0f);
		mTween = gameObject;
		// The rect is centred on posX, posY; for example, Make with (0, -250) gives x = -260, y =
		// -450, width 520, height 400.
		mWindowRect = new Rect(this.posX - 260f, this.posY - 200f, LIST_WIDTH, LIST_HEIGHT);
	}

	protected override void CreateContents(GameObject parent, string name)
	{
		JALTAROLog.V("Window Rect:" + mWindowRect + " Center: " + mWindowRect.center);
		CreateList(parent, "List");
	}

	protected override void CreateScrollBar(GameObject parent, string name)
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		UISprite scrollBarFore = Util.CreateSprite("scf", parent, atlas);
		// Both scroll bar sprites sit at x = 253 on the right edge and match the 400 list height;
		// the foreground is drawn one depth above the background.
		Util.SetSpriteInfo(scrollBarFore, "173", mBaseDepth + 3, new Vector3(253f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		scrollBarFore.type = UIBasicSprite.Type.Sliced;
		scrollBarFore.width = 14;
		scrollBarFore.height = 400;
		UISprite scrollBarBack = Util.CreateSprite("scf", parent, atlas);
		Util.SetSpriteInfo(scrollBarBack, "174", mBaseDepth + 2, new Vector3(253f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		scrollBarBack.type = UIBasicSprite.Type.Sliced;
		scrollBarBack.width = 14;
		scrollBarBack.height = 400;

		GameObject ScBarObj = Util.CreateGameObject("Scroll", parent);
		this.mScroll = ScBarObj.AddComponent<UIScrollBar>();
		mScroll.fillDirection = UIProgressBar.FillDirection.TopToBottom;
		mScroll.foregroundWidget = scrollBarFore;
		mScroll.backgroundWidget = scrollBarBack;
	}

	protected override void CreateItem(GameObject itemGO, int index, GiftListItem item, GiftListItem lastItem)
	{
		JALTAROImage ItemAtlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage LocalizedAtlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont atlasFont = SDGraphics.LoadFont();
		UISprite back_base = null;
		UILabel name_label;
		string str;

		float width = mList.cellWidth;
		float height = mList.cellHeight;

		// A row with neither a friend nor a gift gets only a blank backing the size of the cell.
		if (item.friend == null && item.gift == null) {
			back_base = Util.CreateSprite ("BlankBack", itemGO, ItemAtlas);
			Util.SetSpriteInfo (back_base, "0", mBaseDepth + 1, new Vector3 (0f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			back_base.width = (int)width;
			back_base.height = (int)height;
		} else {
			back_base = Util.CreateSprite("GiftBoard", itemGO, ItemAtlas);
			Util.SetSpriteInfo(back_base, "149", mBaseDepth + 1, new Vector3(-10f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			back_base.type = UIBasicSprite.Type.Sliced;
			back_base.SetDimensions(500, 165);

			// With GameMain.EN the localized text comes before the name; otherwise it follows the
			// name.
			if (item.gift == null) {
				if (!GameMain.EN)
				{
					str = item.friend.Name + Localization.Get("Gift_To");
				}
				else
				{
					str = Localization.Get("Gift_To") + " " + item.friend.Name;
				}
			} else {
				if (!GameMain.EN)
				{
					str = item.gift.FromName + Localization.Get("Gift_From");
				}
				else
				{
					str = Localization.Get("Gift_From") + " " + item.gift.FromName;
				}
			}
				
			name_label = Util.CreateLabel("Name", itemGO, atlasFont);
			Util.SetLabelInfo(name_label, str, mBaseDepth + 2, new Vector3(-10f, 54f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
			name_label.color = Def.DEFAULT_MESSAGE_COLOR;
			name_label.overflowMethod = UILabel.Overflow.ShrinkContent;
			name_label.SetDimensions(480, 24);

			UIImageButton Btn;

			bool see_texture = false;
			// Uses the friend's icon texture when there is one; otherwise a sprite is chosen by
			// gift source.
			if (item.friend != null && item.friend.Icon != null)
			{
				UITexture tex = Util.CreateGameObject("Icon", itemGO).AddComponent<UITexture>();
				tex.depth = mBaseDepth + 1;
				tex.transform.localPosition = new Vector3(-198f, -18f, 0f);
				tex.mainTexture = item.friend.Icon;
				see_texture = true;
			}
			if (!see_texture)
			{
				// Reassigns back_base, but the board sprite stays in the row's hierarchy.
				back_base = Util.CreateSprite("Icon", itemGO, ItemAtlas);
				if (item.gift != null && (item.gift.GiftSource == GiftSource.SUPPORT || item.gift.GiftSource == GiftSource.CAMPAIGN))
				{
					Util.SetSpriteInfo(back_base, "223", mBaseDepth + 2, new Vector3(-198f, -18f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
				}
				else
				{
					Util.SetSpriteInfo(back_base, "175", mBaseDepth + 2, new Vector3(-198f, -18f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
				}
			}

			if (item.gift == null) {
				str = Localization.Get ("RoadBlockHelp_SendDesc");
			} else {
				str = Localization.Get ("RoadBlockHelp_ReceiveDesc");
			}
			name_label = Util.CreateLabel("GiftName", itemGO, atlasFont);
			Util.SetLabelInfo(name_label, str, mBaseDepth + 2,  new Vector3(-130f, 18f, 0f), 24, 0, 0, UIWidget.Pivot.Left);
			name_label.color = Def.DEFAULT_MESSAGE_COLOR;
			name_label.overflowMethod = UILabel.Overflow.ResizeHeight;
			name_label.SetDimensions(350, 24);
			
			// Only send rows get a button; clicking it calls OnSendGiftPushed on messageTagetGO.
			if (item.gift == null) {
				// Send
				Btn = Util.CreateJellyImageButton("SendButton", itemGO, LocalizedAtlas);
				Util.SetImageButtonInfo(Btn, "30", "30", "30", mBaseDepth + 2, new Vector3(164f, -40f, 0f), Vector3.one);
				Util.AddImageButtonMessage(Btn, messageTagetGO, "OnSendGiftPushed", UIButtonMessage.Trigger.OnClick);
			}
		}
	}

	public override void Update()
	{
		switch (this.gamestate)
		{
			// Destroying the old contents before rebuilding stops rows from being duplicated when
			// Reconstruct runs again.
			case 0:
			{
				this.ResetContents();
			
				this.CreateWindow(gameObject, "Window");
			
				this.CreateContents(this.mTween, "Contents");

				this.UpdateList();
			
				this.initilized = true;
				this.gamestate = 4096;
				break;
			}
			// The scroll adjustment runs one frame after the build, then the list idles at 8192
			// until Reconstruct.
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

	public void Reconstruct()
	{
		this.gamestate = 0;
	}

	public int ListIndexOf(GameObject go)
	{
		// mMapItems maps a row's root GameObject to its index; an empty map or a missing key gives
		// -1.
		if (this.mMapItems == null || this.mMapItems.Count < 1)
		{
			return -1;
		}
		int value = -1;
		if (!mMapItems.TryGetValue(go, out value))
		{
			return -1;
		}
		return value;
	}

	public int FindListIndexOf(GameObject go)
	{
		// Clicks come from child widgets, so the search walks up to the row root that carries the
		// UIDragScrollView.
		UIDragScrollView uIDragScrollView = NGUITools.FindInParents<UIDragScrollView>(go);
		if (uIDragScrollView == null)
		{
			return -1;
		}
		return this.ListIndexOf(uIDragScrollView.gameObject);
	}

	public GiftListItem FindListItem(GameObject go)
	{
		int index = FindListIndexOf(go);
		// An index outside items gives null, not an exception.
		if (index < 0 || this.items.Count <= index)
		{
			return null;
		}
		return items[index];
	}

	public void RemoveListItem(GiftListItem item)
	{
		// Removes the row by reference; the list is rebuilt on the next Update, even if the item
		// was absent.
		this.items.Remove(item);
		this.Reconstruct();
	}

	public void ClearListItem()
	{
		// Unlike RemoveListItem, this does not trigger a rebuild, so the rows on screen stay until
		// the next Reconstruct.
		this.items.Clear();
	}

	protected override List<GiftListItem> GetListItem()
	{
		return this.items;
	}
}
