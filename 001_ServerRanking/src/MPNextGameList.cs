/*
 * Builds and shows a scrollable list of player rows for the next multiplayer game on top of
 * ListBase. A caller fills a List<MPNextGameListItem> with MakeAddItem and passes it to Make,
 * which adds the component and stores its geometry. The first Update then builds the window, the
 * list and one row per item, and the second Update adjusts the scroll once more. Each row keeps
 * references to the objects created for it, so UpdateBoosterIcon and WillJoin can change a row in
 * place by hiveID without a rebuild. Reconstruct resets the build step so everything is rebuilt on
 * the next frame.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * マルチプレイ  次ゲームリスト表示
 */
public class MPNextGameListItem : ListItem
{
	/// <summary>
	/// CreateItem picks the layout from this value: BLANK and WAIT get one fixed label, while
	/// SERVER and CLIENT get the full row with name, status, avatar and booster icon.
	/// </summary>
	public MPNextGameListItem.KIND kind;
	/// <summary>
	/// UpdateBoosterIcon and WillJoin find rows by comparing this key.
	/// </summary>
	public string hiveID = string.Empty;
	public string nickname;
	public int characterIndex;
	public int woodstockIndex;
	public int level = 1;
	/// <summary>
	/// A 1-based number: CreateItem subtracts 1 to pick the player color and also formats it into
	/// the "Multi Player" label.
	/// </summary>
	public int PlayerNumber;
	/// <summary>
	/// 0 means no booster icon, and any other value shows one (see SetBoosterIcon).
	/// </summary>
	public int boosterKind;
	public bool mPlay;
	/// <summary>
	/// These references stay null until CreateItem builds the row, and WillJoin and
	/// UpdateBoosterIcon test them before use.
	/// </summary>
	public MPUISSWoodStock mWoodStock = null;
	public UILabel mStatus = null;
	public GameObject mItemGO = null;
	public GameObject mBoosterGO = null;

	public enum KIND
	{
		BLANK,
		SERVER,
		CLIENT,
		WAIT,
	}
}

public class MPNextGameList : ListBase<MPNextGameListItem>
{
	/// <summary>
	/// Make assigns the caller's list by reference, so items added to or cleared from either list
	/// are seen by both.
	/// </summary>
	public List<MPNextGameListItem> items = new List<MPNextGameListItem>();

	public GameObject messageTagetGO;
	private float posX;
	private float posY;
	public const float DEFAULT_LIST_WIDTH = 550f;
	public const float DEFAULT_LIST_HEIGHT = 610f;
	public bool initilized = false; // 初期化完了か？
	/// <summary>
	/// Build step run by Update: 0 builds everything, 1 adjusts the scroll, and 2 does nothing
	/// until Reconstruct sets it back to 0.
	/// </summary>
	private int gamestate = 0;
	public GameObject mTween;
	private JALTAROImage eventAtlas;

	/** コンストラクタ */
	// MARK: Make static func.
	public static MPNextGameList Make(GameObject _parent, GameObject _messageTagetGO, JALTAROImage _eventAtlas, List<MPNextGameListItem> _items,
			float _posX, float _posY, int _baseDepth, float _w, float _h, int _sortingOrder = 300, int _listDepth = 0)
	{
		GameObject go = Util.CreateGameObject("MPNextGameList", _parent);
		MPNextGameList li = go.AddComponent<MPNextGameList>();
		li.eventAtlas = _eventAtlas;
		// アイテム
		li.items = _items;
		li.posX = _posX;
		li.posY = _posY;
		li.mBaseDepth = _baseDepth;
		// メッセージターゲット
		li.messageTagetGO = _messageTagetGO;
		// A width or height of zero or less falls back to the default, so _w = 0 gives 550.
		li.LIST_WIDTH = (_w > 0) ? _w : DEFAULT_LIST_WIDTH;
		li.LIST_HEIGHT = (_h > 0) ? _h : DEFAULT_LIST_HEIGHT;
		li.mSortingOrder = _sortingOrder;
		li.mListDepth = _listDepth;
		return li;
	}
	//アイテム追加
	public static void MakeAddItem(List<MPNextGameListItem> _tgList, int _pnumber, MPNextGameListItem.KIND _kind, string _hiveID, string _nickname, int _chindex, int _wdindex, int _level, int _booster)
	{
		MPNextGameListItem item = new MPNextGameListItem();
		item.kind = _kind;
		item.hiveID = _hiveID;
		item.nickname = _nickname;
		item.characterIndex = _chindex;
		item.woodstockIndex = _wdindex;
		item.level = _level;
		item.PlayerNumber = _pnumber;
		item.boosterKind = _booster;
		_tgList.Add(item);
	}

	float LIST_WIDTH { get; set; }
	float LIST_HEIGHT { get; set; }

	/** 初期化 */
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

	protected override int GetCellHeight()
	{
		return 100;
	}
	protected void CreateWindow(GameObject parent, string name)
	{
		GameObject dialogRoot = Util.CreateGameObject("ListParentObject", parent);
		dialogRoot.transform.localPosition = new Vector3(posX, posY, 0);
		mTween = dialogRoot;
		// The rect is centered on (posX, posY): with the default size at (0, 0) it spans x
		// -275..275 and y -305..305.
		mWindowRect = new Rect(posX - LIST_WIDTH / 2, posY - LIST_HEIGHT / 2, LIST_WIDTH, LIST_HEIGHT);
	}
	protected override void CreateContents(GameObject parent, string name)
	{
		JALTAROLog.V("Window Rect:" + mWindowRect + " Center: " + mWindowRect.center);
		this.CreateList(parent, "List");
	}
	protected override void CreateScrollBar(GameObject parent, string name)
	{
	}
	/**
	 * リスト項目の更新.
	 */
	public override void UpdateList()
	{
		ClearList();

		// Rows are rebuilt from the current item list on each call, and cnt is both the object
		// name suffix and the index stored in mMapItems.
		MPNextGameListItem[] listItems = this.GetListItem().ToArray();

		int cnt = 0;
		MPNextGameListItem lastItem = null;
		foreach (MPNextGameListItem item in listItems) {
			GameObject itemGO = Util.CreateGameObject("Item" + cnt, mList.gameObject);
			UIDragScrollView dsc = itemGO.AddComponent<UIDragScrollView>();
			dsc.scrollView = mListScrollView;
			mItems.Add(itemGO);
			mMapItems.Add(itemGO, cnt);
			CreateItem(itemGO, cnt, item, lastItem);
			lastItem = item;
			NGUITools.AddWidgetCollider(itemGO);
			BoxCollider col = itemGO.GetComponent<BoxCollider>();
			// Keeps the x/y size and center that AddWidgetCollider computed, but gives the
			// collider a depth of 1 and moves its center to z = -1.
			col.size = new Vector3(col.size.x, col.size.y, 1f);
			col.center = new Vector3(col.center.x, col.center.y, -1);
			++cnt;
		}

		// This runs only after every row exists, so the scroll view and grid are laid out over the
		// full set of rows.
		mListScrollView.ResetPosition();
		mList.Reposition();
		mListScrollView.UpdatePosition();
		this.OnScrollAdjust();
	}
	protected override void CreateItem(GameObject _itemGO, int index, MPNextGameListItem item, MPNextGameListItem lastItem)
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		UIFont atlasF = SDGraphics.LoadFont();

		// Stored so SetBoosterIcon can later parent the icon to this row.
		item.mItemGO = _itemGO;       // 親をセットしておく

		UISprite cellBG = Util.CreateSprite("Board", _itemGO, atlas);
		Util.SetSpriteInfo(cellBG, "149", mBaseDepth + 1, new Vector3(-10, 0, 0), Vector3.one, false);
		cellBG.type = UIBasicSprite.Type.Sliced;
		cellBG.SetDimensions((int)470, 100);

		switch (item.kind)
		{
		case MPNextGameListItem.KIND.BLANK:
		case MPNextGameListItem.KIND.WAIT:
		{
				UILabel ss = null;
				// Rows of this kind still use the player color, but they show a fixed localized
				// text instead of a nickname.
				Color clr = Util.GetMPPlayerColor(item.PlayerNumber - 1);
				ss = Util.CreateLabel("Name", _itemGO, atlasF);
				Util.SetLabelInfo(ss, Localization.Get("ME NextGameChance LeavePlayer"), mBaseDepth + 2, new Vector3(0, -15, 0), 30, 0, 0, UIWidget.Pivot.Center);
				ss.color = clr;
				ss.overflowMethod = UILabel.Overflow.ShrinkContent;
				ss.SetDimensions(340, 24);
			}
			break;
		case MPNextGameListItem.KIND.SERVER:
		case MPNextGameListItem.KIND.CLIENT:
		{
				UILabel ss = null;
				// プレイヤーカラーセット
				Color playerColor = Util.GetMPPlayerColor(item.PlayerNumber - 1);
				// X番目
				ss = Util.CreateLabel("Player", _itemGO, atlasF);
				Util.SetLabelInfo(ss, string.Format(Localization.Get("Multi Player"), item.PlayerNumber), mBaseDepth + 2, new Vector3(-50, 17, 0), 28, 0, 0, UIWidget.Pivot.Left);
				ss.color = playerColor;
				ss.overflowMethod = UILabel.Overflow.ShrinkContent;
				ss.SetDimensions(340, 24);
				ss = Util.CreateLabel("Name", _itemGO, atlasF);
				Util.SetLabelInfo(ss, item.nickname, mBaseDepth + 2, new Vector3(-50, -15, 0), 30, 0, 0, UIWidget.Pivot.Left);
				ss.color = playerColor;
				ss.overflowMethod = UILabel.Overflow.ShrinkContent;
				ss.SetDimensions(280, 24);

				ss = Util.CreateLabel("Status", _itemGO, atlasF);
				// The status label is right-aligned at x = 196 and starts with the "thinking"
				// text, which WillJoin later replaces.
				Util.SetLabelInfo(ss, Localization.Get("ME Player Thinking"), mBaseDepth + 2, new Vector3(175 + 21, 17, 0), 28, 0, 0, UIWidget.Pivot.Right);
				ss.color = playerColor;
				ss.overflowMethod = UILabel.Overflow.ShrinkContent;
				ss.SetDimensions(340, 24);
				item.mStatus = ss;  // 保存しておく

				Vector3 woodstockScale = Vector3.one;
				// The avatar starts in its sleep animation, and WillJoin switches it to the win
				// animation.
				item.mWoodStock = MPUISSWoodStock.Make(_itemGO, "plchar", item.woodstockIndex, new Vector3(-176, -15, 0), mBaseDepth + 2, woodstockScale);
				item.mWoodStock.SetAnime_Sleep();

				SetBoosterIcon(item);
			}
			break;
		}
	}

	public void UpdateBoosterIcon(string hiveID, int _boosterKind)
	{
		// Every row whose hiveID matches is updated. A row that is not built yet only gets
		// boosterKind stored, and CreateItem shows the icon when it builds that row.
		foreach (var item in this.items) {
			if (item.hiveID == hiveID) {
				item.boosterKind = _boosterKind;
				if (item.mItemGO != null) {
					SetBoosterIcon(item);
				}
			}
		}
	}

	public void SetBoosterIcon(MPNextGameListItem _item)
	{
		// The old icon is destroyed first, so repeated calls leave at most one icon per row.
		if (_item.mBoosterGO != null) {
			// それまでのアイコンは削除
			SDGraphics.SafeDestroy(_item.mBoosterGO);
			_item.mBoosterGO = null;
		}

		if (_item.boosterKind != 0) {
			// アイコンセット用
			string icon_id = string.Empty;

				// Any kind other than MP_POINTUP3 and MP_POINTUP5 uses the default sprite.
				switch((Def.BOOSTER_KIND)_item.boosterKind){
				default:
					icon_id = "62";
					break;
				case Def.BOOSTER_KIND.MP_POINTUP3:
					icon_id = "64";
					break;
				case Def.BOOSTER_KIND.MP_POINTUP5:
					icon_id = "66";
					break;
				}

				GameObject ii = Util.CreateGameObject("iconpt", _item.mItemGO);
				// The icon starts at scale 0.45 and pulses to 0.47 and back in 0.5 s steps, placed
				// at x = -100 on the row.
				ii.transform.localScale = new Vector3(0.45f, 0.45f, 1.0f);
				UISprite us = Util.CreateSprite("UseBoosterIcon", ii, eventAtlas);
				Util.SetSpriteInfo(us, icon_id, mBaseDepth + 3, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
				ii.transform.localPosition = new Vector3(100 - 200, 0, 0);
				// ここだけアニメ設定
				TweenUtil.ScaleTo(ii, new Vector3(0.47f, 0.47f, 0f), iTween.EaseType.easeInOutSine, iTween.LoopType.pingPong, 0.5f);
				_item.mBoosterGO = ii;
		}
	}

	/**
	 * 0.状態をリセット
	 * 1.グリッドを作成
	 * 2.アイテムを作成
	 */
	public override void Update()
	{
		// Because the build runs inside Update, it happens one frame after Make or Reconstruct,
		// and initilized becomes true only after the first pass.
		switch (this.gamestate)
		{
		case 0:
			// リセット
			ResetContents();
			// 初期化
			CreateWindow(this.gameObject, "Window");
			CreateContents(mTween, "Contents");
			// リスト項目の表示を更新
			UpdateList();
			// 初期化完了
			this.initilized = true;
			++this.gamestate;
			break;
		case 1:
			OnScrollAdjust();
			++this.gamestate;
			break;
		case 2:
			break;
		}
	}

	/**
	 * コンテンツをリセットする
	 */
	private void ResetContents()
	{
		// Destroying the previous root removes every row from an earlier build before CreateWindow
		// makes a new one.
		if (this.mTween != null) {
			if (this.mTween.gameObject != null) {
				SDGraphics.SafeDestroy(this.mTween.gameObject);
				this.mTween = null;
			}
		}
	}

	/** 次ゲームリストの再構築 */
	public void Reconstruct()
	{
		// The rebuild is deferred: the next Update destroys the old content and builds it again
		// from items.
		this.gamestate = 0;
	}

	/* このhiveIDの人が参加する=チャットを出す
	 */
	public void WillJoin(string _hiveID)
	{
		// Unlike UpdateBoosterIcon, this stops at the first matching row. The null checks cover
		// BLANK/WAIT rows and rows that are not built yet.
		foreach (var item in this.items) {
			if (item.hiveID == _hiveID) {
				// マッチ成功した fighting を出す
				if (item.mWoodStock != null) {
					item.mWoodStock.SetAnime_Win();
				}

				if (item.mStatus != null) {
					item.mStatus.text = Localization.Get("ME Player Join");
				}
				break;
			}
		}
	}

	/** リストアイテムをクリアする */
	public void ClearListItem()
	{
		// This also empties the caller's shared list. Rows already on screen stay until the next
		// Reconstruct.
		this.items.Clear();
	}

	protected override List<MPNextGameListItem> GetListItem()
	{
		// UpdateList builds its rows from this list.
		return this.items;
	}
}
