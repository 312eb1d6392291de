/*
 * Shows a titled dialog with a scrollable list of explanatory text and a button that closes it.
 * PermissionADListItem holds an index and text and orders items by index. PermissionADItemList is
 * created through Make, which only stores its settings; its first Update builds the window, list
 * and scroll bar, and its second Update adjusts the scroll. The dialog fills a one-item list from
 * localized text, closes on the button or back key, calls the close action and destroys itself.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary> 説明文リストアイテム </summary>
public class PermissionADListItem : ListItem, IComparable
{
	public int Index;
	public string Text = string.Empty;

	#region - IComparable

	public PermissionADListItem()
	{
		Index = 0;
		Text = string.Empty;
	}
	
	public PermissionADListItem(int index, string desc)
	{
		Index = index;
		Text = desc;
	}
	
	/// <summary>
	/// Any argument that is not a PermissionADListItem becomes null through the cast and follows
	/// the null branch below.
	/// </summary>
	int IComparable.CompareTo(object _obj)
	{
		return CompareTo(_obj as PermissionADListItem);
	}

	public int CompareTo(PermissionADListItem _obj)
	{
		try
		{
			if (_obj == null)
			{
				return int.MinValue;
			}
			// Subtraction gives ascending Index order, e.g. 3 against 1 returns 2; a null other
			// item returns int.MinValue, placing this item first.
			return (this.Index - _obj.Index);
		}
		catch
		{
		}
		return (int.MinValue);
	}

	#endregion - IComparable
}

public class PermissionADItemList : ListBase<PermissionADListItem>
{
	#region - private

	/// <summary>
	/// Set only by Make and read when CreateWindow and CreateScrollBar build the layout.
	/// </summary>
	float posX;
	float posY;
	float listHeight;

	#endregion - private

	#region - protected

	/// <summary>
	/// Half of this width, 260, is the left offset used in CreateWindow.
	/// </summary>
	protected const float LIST_WIDTH = 520f;

	#endregion - protected

	#region - public

	public bool initilized = false;
	/// <summary>
	/// 0 builds the contents, 4096 adjusts the scroll on the next frame, and 8192 idles until
	/// Reconstruct sets 0 again.
	/// </summary>
	int gamestate = 0;
	public GameObject mTween;

	public List <PermissionADListItem> items = new List <PermissionADListItem>();

	#endregion - public

	#region - Table Make

	/// <summary> 新規生成時に必ず呼ばれる処理 </summary>
	public static PermissionADItemList Make(
		GameObject _parent, List <PermissionADListItem>_items,
		float _posX, float _posY, int _baseDepth, float _listHeight)
	{
		GameObject go = Util.CreateGameObject("PermissionADItemList", _parent);
		
		PermissionADItemList c = go.AddComponent<PermissionADItemList>();
		
		// The caller's list is kept by reference, so changes made to it later show up after
		// Reconstruct.
		c.items = _items;
		
		c.posX = _posX;
		c.posY = _posY;
		c.mBaseDepth = _baseDepth;
		c.listHeight = _listHeight;
		return c;
	}

	public static void MakeAddItem(List <PermissionADListItem> _tgList, int index, string desc)
	{
		PermissionADListItem item = new PermissionADListItem(index, desc);
		_tgList.Add(item);
	}

	#endregion - Table Make

	/// <summary> リスト枠の生成 </summary>
	protected void CreateWindow(GameObject parent, string name)
	{
		GameObject Content = Util.CreateGameObject("ListParentObject", parent);
		Content.transform.localPosition = new Vector3(posX, posY, 0);	// 位置ちょうせい
		mTween = Content;
		
		// The rect is centered on (posX, posY); for the dialog's values 0, -340 and 555 it becomes
		// x -260, y -617.5, width 520, height 555.
		mWindowRect = new Rect(posX - 260f, posY - listHeight / 2, LIST_WIDTH, listHeight);
	}

	protected override void CreateContents(GameObject parent, string name)
	{
		JALTAROLog.V("Window Rect:" + mWindowRect + " Center: " + mWindowRect.center);

		CreateList(parent, "List");
	}

	/// <summary> リスト本体の生成 </summary>
	protected override void CreateList(GameObject parent, string name)
	{
		base.CreateList(parent, name);

		mListScrollView.restrictWithinPanel = true;
		// Center-on-child is turned off so the long text scrolls freely and springs back at the
		// edges.
		mCenterOnChild.enabled = false;
		mListScrollView.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;
	}

	/// <summary> スクロールバーの生成 </summary>
	protected override void CreateScrollBar(GameObject parent, string name)
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		
		// ScrollBarの下敷き
		UISprite spr = Util.CreateSprite("scf", parent, atlas);
		// Placed at x 253, just inside the 260 half-width, with its height matching the list.
		Util.SetSpriteInfo(spr, "173", mBaseDepth + 3, new Vector3(253f, 0, 0), Vector3.one);
		spr.type = UIBasicSprite.Type.Sliced;
		spr.width = 14;
		spr.height = (int)listHeight;
		
		// ScrollBarの地面(背景色)
		UISprite spr2 = Util.CreateSprite("scf", parent, atlas);
		Util.SetSpriteInfo(spr2, "174", mBaseDepth + 2, new Vector3(253f, 0, 0), Vector3.one);
		spr2.type = UIBasicSprite.Type.Sliced;
		spr2.width = 14;
		spr2.height = (int)listHeight;

		// ScrollBarのつまみ
		GameObject go = Util.CreateGameObject("Scroll", parent);
		mScroll = go.AddComponent<UIScrollBar>();
		mScroll.fillDirection = UIProgressBar.FillDirection.TopToBottom;
		mScroll.foregroundWidget = spr;
		mScroll.backgroundWidget = spr2;
	}

	/// <summary>
	/// リストアイテムの生成
	/// </summary>
	protected override void CreateItem(
		GameObject itemGO,			/// リストアイテム
		int index,					/// リストアイテムインデックス
		PermissionADListItem item,	/// リストアイテム(表示値)
		PermissionADListItem lastItem/// リストアイテム(選択値)
		)
	{
		UIFont font = SDGraphics.LoadFont();

		UILabel label = Util.CreateLabel("Text", itemGO, font);
		// Created 485 wide and then narrowed to 460 with ResizeHeight, so long text wraps and the
		// row grows taller.
		Util.SetLabelInfo(label, item.Text, mBaseDepth + 1,
			new Vector3(0, 0, 0), 24, 485, 0, UIWidget.Pivot.Center);

		label.fontSize = 24;
		label.alignment=NGUIText.Alignment.Left;
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		label.overflowMethod = UILabel.Overflow.ResizeHeight;
		label.width = 460;
	}

	/// <summary> 更新処理 </summary>
	public override void Update()
	{
		switch (this.gamestate)
		{
		case 0:
			// Destroys the previous content root so a Reconstruct rebuilds everything from items.
			ResetContents();
			CreateWindow(this.gameObject, "Window");
			CreateContents(mTween, "Contents");
			UpdateList();
			initilized = true;
			gamestate = 4096;
			break;
		
		case 4096:
			OnScrollAdjust();
			gamestate = 8192;
			break;

		case 8192:
			break;
		}
	}

	/// <summary> 初期化 </summary>
	void ResetContents()
	{
		if (mTween != null && mTween.gameObject != null)
		{
			SDGraphics.SafeDestroy(mTween.gameObject);
			mTween = null;
		}
	}

	public void Reconstruct()
	{
		this.gamestate = 0;
	}

	/// <summary> クリックされたリストアイテムを返す </summary>
	public PermissionADListItem FindListItem(GameObject go)
	{
		int index = FindListIndexOf(go);
		// Indexes outside items, including the negative value for an object not in the list,
		// return null.
		if (index < 0 || this.items.Count <= index)
		{
			return null;
		}

		return this.items[index];
	}

	/** 保持するアイテムを全てクリア */
	public void ClearListItem()
	{
		// Empties the same list object the caller passed to Make.
		this.items.Clear();
	}

	protected override List <PermissionADListItem> GetListItem()
	{
		return items;
	}
}

/** 広告説明ダイアログ */
public class PermissionADListDialog : DialogBase
{
	System.Action mDidCloseEvent = null;

	public PermissionADListDialog(){}

	public void Init(
		System.Action		didClose
		)
	{
		this.mDidCloseEvent = didClose;
	}

	/**
	 * ダイアログの初期化時に呼び出される関数
	 */
	public override void Start()
	{
		base.Start();
	}
	
	/**
	 * 破棄処理
	 */
	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	/**
	 * 更新処理
	 */
	public override void Update()
	{
		base.Update();
	}

	/**
	 * ダイアログを作成する
	 */
	public override void BuildDialog()
	{
		JALTAROImage atlas2 = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);

		//==================================

		// ダイアログの作成
		InitDialogFrame(DIALOG_SIZE.XLARGE, DIALOG_STYLE.TITLED,
		                Localization.Get("PermissionTitle"), 0.0f, "61");

		{
			//==================================
			// ダイアログ内容
		 	List <PermissionADListItem> itemList = new List <PermissionADListItem>();
		 	// One item at index 0; the list sits at (0, -340) with height 555 at mBaseDepth + 5.
		 	PermissionADItemList.MakeAddItem(itemList, 0, Localization.Get("PermissionText_0"));
			PermissionADItemList.Make(gameObject, itemList, 0, -340f, mBaseDepth + 5, 555f);
		}

		//==================================

		UIImageButton	Btn2 = Util.CreateImageButton("Button", gameObject, atlas2);
		
		// Push Btn2
		
		Util.SetImageButtonInfo(Btn2 , "8" , "8" , "8" , mBaseDepth + 5,
		                        new Vector3(0f , -680f , 0f) , Vector3.one);
		// Clicks reach OnCheckPushed by name; the back key uses the same method.
		Util.AddImageButtonMessage(Btn2, gameObject, "OnCheckPushed", UIButtonMessage.Trigger.OnClick);

		SetOpenSeEnable(false);
	}

	/**
	 * ダイアログが開き終わった時のコールバック関数
	 */
	public override void OnOpenFinished()
	{
	}
	
	/**
	 * ダイアログが閉じ終わった時のコールバック関数
	 */
	public override void OnCloseFinished()
	{
		if (mDidCloseEvent != null)
		{
			// Runs before Destroy, so the action fires once the closing animation has ended.
			mDidCloseEvent();
		}

		// ダイアログのGameObjectを削除
		Destroy(gameObject);
	}

	/**
	 * ダイアログを閉じる処理の開始
	 */
	public override void Close()
	{
		base.Close();
	}

	/**
	 * 端末のバックキーが押された時
	 */
	public override void OnBackKeyPress()
	{
		OnCheckPushed(null);
	}

	/**
	 * OKが押された
	 */
	public void OnCheckPushed(GameObject go)
	{
		// Presses while the dialog is busy are ignored, so Close is not started during opening or
		// closing.
		if (GetBusy() == true)
		{	
			return;
		}
		
		// ダイアログを閉じる処理の開始
		Close();
	}
}
