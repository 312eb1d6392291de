/*
 * A scrolling list of message-card rows built on ListBase. It is built by a small state machine in
 * Update, not at construction. Make creates the host object and stores the items, position, depth,
 * height, tap callback and start scroll offset, and Start loads the row prefab. On the next
 * Update, state 0 removes old content, creates the window container and rect, builds the list,
 * fills it, and scrolls it. It then passes through state 0x1000, which adjusts the scroll once, to
 * the idle state 0x2000. Each row gets a View_MessageCardItem and a MessageCardItemOutDispOff.
 * Reconstruct sets the state back to 0, so the list rebuilds on the next frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SelvanoLib.Unity;

public class MessageCardItemList : ListBase<MessageCardListItem>
{
	public GameObject messageTagetGO;	// ダイアログgameobject

	private float posX;
	private float posY;

	private float listHeight = 0;
	protected const float LIST_WIDTH = 640;
	public const float LIST_HEIGHT = 640;

	public bool initilized = false;

	/// <summary>
	/// The states are 0 (build), 0x1000 (one scroll adjustment) and 0x2000 (idle).
	/// </summary>
	private int gamestate = 0;

	public GameObject mTween = null;

	////////////////////

	// 開始時にスクロールを移動する数（1～）
	private int startScrollCell = 0;

	// Item prefab
	private GameObject mItemPrefab;

	/// <summary>
	/// Make assigns the caller's list by reference, so ClearListItem and later changes affect that
	/// same list.
	/// </summary>
	public List<MessageCardListItem> items = new List<MessageCardListItem>();

	////////////////////

	// 項目が押された時に呼ばれる
	private Action<View_MessageCardItem> DidTapEvent;

	/// <summary>
	/// 生成
	/// </summary>
	public static MessageCardItemList Make(
		GameObject _parent,
		GameObject _messageTagetGO,
		List<MessageCardListItem> _items,
		float _posX, float _posY,
		int _baseDepth,
		float _listHeight,
		int ScrollCell,
		Action<View_MessageCardItem> didTapEvent
		)
	{
		GameObject go = Util.CreateGameObject ("MessageCardItemList", _parent);
		MessageCardItemList ret = go.AddComponent<MessageCardItemList> ();

		ret.items = _items;
		ret.posX = _posX;
		ret.posY = _posY;
		ret.mBaseDepth = _baseDepth;
		ret.messageTagetGO = _messageTagetGO;
		ret.listHeight = _listHeight;
		ret.DidTapEvent = didTapEvent;
		ret.startScrollCell = ScrollCell;

		return ret;
	}
		
	/// <summary>
	/// 生成用アイテムAdd
	/// </summary>
	public static void MakeAddItem( List<MessageCardListItem> _tgList, int kind, string spriteName )
	{
		_tgList.Add( new MessageCardListItem(kind, spriteName) );
	}

	public override void Start()
	{
		base.Start();

		// Item prefab
		mItemPrefab = Resources.Load("UI/MessageCard/View_MessageCard", typeof(GameObject)) as GameObject;
	}

	protected override int GetScrollingDeltaY()
	{
		return 1;
	}

	protected override int GetCellHeight()
	{
		// Besides sizing each row, 175 is also the unit of the initial scroll in state 0.
		return 175;
	}

	public void OnDestroy()
	{
		DidTapEvent = null;
	}

	/// <summary>
	/// ウィンドウを作る
	/// </summary>
	/// <param name="parent">親</param>
	/// <param name="name">Name.</param>
	protected void CreateWindow(GameObject parent, string name)
	{
		GameObject go = Util.CreateGameObject("ListParentObject", parent);
		go.transform.localPosition = new Vector3(posX, posY, 0);
		mTween = go;

		// The rect is centred on posX and posY. With posX 0, posY -50 and a height of 1080, it
		// spans x from -320 to 320 and y from -590 to 490.
		mWindowRect = new Rect(posX - (LIST_WIDTH / 2), posY - listHeight/2, LIST_WIDTH, listHeight);
	}

	/// <summary>
	/// ウィンドウの中身を作る
	/// </summary>
	protected override void CreateContents(GameObject parent, string name)
	{
		JALTAROLog.V("Window Rect:" + mWindowRect + " Center: " + mWindowRect.center);

		CreateList(parent, "List");
	}

	/// <summary>
	/// リストを作る
	/// </summary>
	protected override void CreateList(GameObject parent, string name)
	{
		base.CreateList(parent, name);

		mListScrollView.restrictWithinPanel = true;
		// With centre-on-child off, the list rests where the drag leaves it instead of snapping to
		// a row.
		mCenterOnChild.enabled = false;
		mListScrollView.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;
	}

	/// <summary>
	/// リストのアイテムを作成
	/// </summary>
	protected override void CreateItem(GameObject itemGO, int index, MessageCardListItem item, MessageCardListItem lastItem)
	{
		var itemBehaviour = View_MessageCardItem.Create(
			itemGO,
			item,
			mBaseDepth,
			this.GetCellHeight(),
			mItemPrefab,
			DidTapEvent
		);

		// 画面外が処理されるようにする
		MessageCardItemOutDispOff itoff = itemGO.AddComponent<MessageCardItemOutDispOff> ();
		itoff.Init (itemBehaviour);
	}
		
	/// <summary>
	/// 状態毎の更新処理
	/// </summary>
	public override void Update()
	{
		switch( gamestate )
		{
		case 0:
			{
				ResetContents();

				// ウィンドウ作成
				CreateWindow(this.gameObject, "Window");

				// ウィンドウの中身
				CreateContents(mTween, "Contents");

				// リスト更新
				UpdateList();

				// startScrollCell個分移動させる
				mListScrollView.MoveRelative(new Vector3(0f, GetCellHeight() * startScrollCell, 0f));
				NGUITools.SetActive(mListScrollView.gameObject, false);
				NGUITools.SetActive(mListScrollView.gameObject, true);

				// 初期化完了
				initilized = true;

				// 終了
				gamestate = 0x1000;
			}
			break;


		case 0x1000:	// スクロールを位置調整する
			{
				OnScrollAdjust();

				gamestate = 0x2000;
			}
			break;

			// 終了
		case 0x2000:
			{
			}
			break;
		}
	}

	/// <summary>
	/// コンテンツを消す
	/// </summary>
	private void ResetContents()
	{
		// The previous container is destroyed so that a rebuild started by Reconstruct does not
		// stack a second list on the old one.
		if (mTween != null && mTween.gameObject != null) {
			SDGraphics.SafeDestroy(mTween.gameObject);
			mTween = null;
		}
	}

	/// <summary>
	/// 再構築
	/// </summary>
	public void Reconstruct()
	{
		 
		// リストを作り直す
		gamestate = 0;
	}

	/// <summary>
	/// go対応のItem検索
	/// </summary>
	public MessageCardListItem FindListItem( GameObject go )
	{
		int index = FindListIndexOf( go );
		// A negative or out-of-range index from FindListIndexOf yields null instead of throwing.
		if( index < 0 || items.Count <= index ) { return( null ); }

		// アイテム返却
		return( items[index] );
	}

	/// <summary>
	/// ItemList全消去
	/// </summary>
	public void ClearListItem()
	{
		// This only empties the data; the visible rows stay until Reconstruct rebuilds the list.
		items.Clear();
	}

	/// <summary>
	/// ListItem.
	/// </summary>
	protected override List<MessageCardListItem> GetListItem()
	{
		return items;
	}
}
