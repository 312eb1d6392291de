/*
 * Builds a scrolling list of purchase rows whose buy buttons send click messages to a
 * caller-chosen object. Make creates the component and stores the row list, position, depth and
 * size. The first Update destroys any earlier contents, creates the list parent and window rect,
 * builds the cells and refreshes the list. The second Update adjusts the scroll, and later frames
 * do nothing until Reconstruct restarts the sequence. CreateItem draws each row from its PLItem as
 * either a blank filler or an item with icon, price, buy button and amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PurchaseItemList : ListBase<PLItem>
{
	public const float DEFAULT_LIST_WIDTH = 520f;
	public const float DEFAULT_LIST_HEIGHT = 610f;
	public GameObject messageTagetGO;
	
	// 位置情報
	private float posX;
	private float posY;
	public bool initilized = false;
	
	// ゲーム状態
	int gamestate = 0;

	// 項目
	public List<PLItem> items = new List<PLItem>();
	
	/// <summary>
	/// Parent of all list contents; ResetContents destroys this object on a rebuild.
	/// </summary>
	public GameObject mTween;
	
	public static PurchaseItemList Make(
		GameObject _parent,
		GameObject _messageTagetGO,
		List<PLItem> _items,
		float _posX, float _posY,
		int _baseDepth)
	{
		return Make(_parent,
		            _messageTagetGO,
		            _items,
		            _posX, _posY,
		            _baseDepth,
		            0.0f, 0.0f);
	}
	
	public static PurchaseItemList Make(
		GameObject _parent,
		GameObject _messageTagetGO,
		List<PLItem> _items,
		float _posX, float _posY,
		int _baseDepth,
		float _w, float _h)
	{
		GameObject localobj;
		
		localobj = Util.CreateGameObject ("PurchaseItemList", _parent);
		PurchaseItemList localobjscript = localobj.AddComponent<PurchaseItemList> ();
		
		// Keeps the caller's list object, not a copy, so later changes to it, or ClearListItem,
		// act on the same list.
		localobjscript.items = _items;
		localobjscript.posX = _posX;
		localobjscript.posY = _posY;
		localobjscript.mBaseDepth = _baseDepth;
		localobjscript.messageTagetGO = _messageTagetGO;
		
		// サイズ未指定なら規定値
		localobjscript.LIST_WIDTH  = _w > 0.0f ? _w : DEFAULT_LIST_WIDTH;
		localobjscript.LIST_HEIGHT = _h > 0.0f ? _h : DEFAULT_LIST_HEIGHT;
		
		return localobjscript;
	}
	
	public static void MakeAddItem(List<PLItem> _tgList, PItem _pitem )
	{
		PLItem localitem = new PLItem();
		// A null item still adds a row, of kind DUMMY, drawn as a blank cell.
		if (_pitem != null) {
			localitem.pitem = _pitem;
			localitem.kind = PLItem.KIND.SD;
		} else {
			localitem.kind = PLItem.KIND.DUMMY;
		}
		
		_tgList.Add (localitem);
	}

	/// <summary>List渡しの幅</summary>
	private float LIST_WIDTH { get; set; }
	
	/// <summary>List渡しの高さ</summary>
	private float LIST_HEIGHT { get; set; }

	/// <summary>コンテンツ初期化</summary>
	public override void Awake()
	{
		base.Awake();
	}
	
	/// <summary>表示コンテンツ作成</summary>
	public override void Start()
	{
		base.Start();
	}
	
	// スクロールバーの量
	protected override int GetScrollingDeltaY() {
		return 1;
	}
	
	// 表示個数の設定
	protected override int GetCellHeight() {
		return 130;
	}
	
	
	/// <summary>コンテンツ破棄</summary>
	public virtual void OnDestroy()
	{
	}
	
	// ウインドウ表示の定義
	protected void CreateWindow(GameObject parent, string name)
	{
		GameObject drawparent = Util.CreateGameObject("ListParentObject", parent);
		drawparent.transform.localPosition = new Vector3( posX, posY, 0f );
		mTween = drawparent;
		
		// Window rect centered on the list position: at (0, 0) with the default size it spans x
		// from -260 to 260 and y from -305 to 305.
		mWindowRect = new Rect(
			posX - LIST_WIDTH / 2.0f,
			posY - LIST_HEIGHT  / 2.0f,
			LIST_WIDTH, LIST_HEIGHT
		);
	}
	
	protected override void CreateContents(GameObject parent, string name)
	{
		JALTAROLog.V("Window Rect:" + mWindowRect + " Center: " + mWindowRect.center );
		CreateList(parent, "List");
	}

	/// <summary>
	/// Builds two 14-wide sliced sprites of list height, with the foreground drawn one depth above
	/// the background, and joins them into a top-to-bottom scroll bar.
	/// </summary>
	protected override void CreateScrollBar(GameObject parent, string name)
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		UISprite oNormalScrollbar = Util.CreateSprite("scf", parent, atlas );
		// x = LIST_WIDTH / 2 - 7 puts the bar's right side on the list's right edge: for the
		// default width, 253 plus half of 14 is 260.
		Util.SetSpriteInfo(oNormalScrollbar, "173", mBaseDepth + 3, new Vector3(LIST_WIDTH / 2.0f - 7, 0f, 0f), Vector3.one, false);
		oNormalScrollbar.type = UIBasicSprite.Type.Sliced;
		oNormalScrollbar.width = 14;
		oNormalScrollbar.height = (int)LIST_HEIGHT;
		UISprite oUnderScrollbar = Util.CreateSprite("scf", parent, atlas );
		Util.SetSpriteInfo(oUnderScrollbar, "174", mBaseDepth + 2, new Vector3(LIST_WIDTH / 2.0f - 7, 0f, 0f), Vector3.one, false);
		oUnderScrollbar.type = UIBasicSprite.Type.Sliced;
		oUnderScrollbar.width = 14;
		oUnderScrollbar.height = (int)LIST_HEIGHT;
		GameObject go = Util.CreateGameObject("Scroll", parent);
		mScroll = go.AddComponent<UIScrollBar>();
		mScroll.fillDirection = UIProgressBar.FillDirection.TopToBottom;
		mScroll.foregroundWidget = oNormalScrollbar;
		mScroll.backgroundWidget = oUnderScrollbar;

	}
	
	/// <summary>
	/// Draws one cell under itemGO using the list's cell size; any kind other than SD, not only
	/// DUMMY, gets just a blank background of cell size.
	/// </summary>
	protected override void CreateItem(
		GameObject itemGO, int index, PLItem item, PLItem lastItem)
	{
		JALTAROImage atlas  = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlasL = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont font = SDGraphics.LoadFont();
		UISprite oItemBaseSprite = null;
		float itemwidth = mList.cellWidth;
		float itemheight = mList.cellHeight;
		string resStr = string.Empty;
		UILabel label = null;
		
		switch( item.kind )
		{
			// ダミー
		case PLItem.KIND.DUMMY:
		default:
			oItemBaseSprite = Util.CreateSprite("BlankBack", itemGO, atlas);
			Util.SetSpriteInfo(
				oItemBaseSprite, "0",
				mBaseDepth + 1,
				new Vector3(0f, 0f, 0.0f),
				Vector3.one, false );
			oItemBaseSprite.width = (int)itemwidth;
			oItemBaseSprite.height = (int)itemheight;
			break;

			// SD
		case PLItem.KIND.SD:
			// 区切り線
			if( index != 0 )
			{
				// Rows after the first get a divider at the cell's top edge, y = cellHeight / 2,
				// 50 units narrower than the cell.
				UISprite oDividerSprite = Util.CreateSprite("Line", itemGO, atlas);
				
				Util.SetSpriteInfo(
					oDividerSprite, "171",
					mBaseDepth + 2,
					new Vector3(0f, itemheight/2.0f, 0.0f),
					Vector3.one, false );
				oDividerSprite.type = UIBasicSprite.Type.Sliced;
				oDividerSprite.width = (int)itemwidth - 50;
				oDividerSprite.height = 10;
			}
			
			// 背景
			oItemBaseSprite = Util.CreateSprite("BlankBack", itemGO, atlas);

			Util.SetSpriteInfo(
				oItemBaseSprite, "0",
				mBaseDepth + 1,
				new Vector3(0f, 0f, 0.0f),
				Vector3.one, false );
			oItemBaseSprite.width = (int)itemwidth;
			oItemBaseSprite.height = (int)itemheight;
			
			// SD画像
			string imageStr="0";
			// Icon IDs 1 to 5 have their own sprite; 0 and any other ID use the case 0 sprite.
			switch ( item.pitem.iconID )
			{
                case 0:
                default:
                    imageStr = "133";
					break;
				case 1:
					imageStr = "134";
					break;
				case 2:
					imageStr = "135";
					break;
				case 3:
					imageStr = "136";
					break;
				case 4:
					imageStr = "137";
					break;
				case 5:
					imageStr = "138";
					break;
			}

			UISprite oCharacterSprite = Util.CreateSprite("Snoopy", itemGO, atlas);
			Util.SetSpriteInfo(
				oCharacterSprite, imageStr,
				mBaseDepth + 2,
				new Vector3(-itemwidth/2+70,0,0),
				new Vector3(1.20f, 1.20f, 1.0f), false );

			// ラベル
			oItemBaseSprite = Util.CreateSprite("CostBack", itemGO, atlas);
			Util.SetSpriteInfo(
				oItemBaseSprite, "164",
				mBaseDepth + 2,
				new Vector3(itemwidth/2 - 235f, 0f, 0f),
				Vector3.one, false );
			oItemBaseSprite.type = UIBasicSprite.Type.Sliced;
			oItemBaseSprite.width = 150;
			oItemBaseSprite.height = 70;
			
			label = Util.CreateLabel ("Cost", itemGO, font);
			// The right-aligned price sits 20 inside the right end of its 150-wide backing. The
			// backing is centered at cellWidth / 2 - 235, so its right end is at cellWidth / 2 -
			// 160 and the label at cellWidth / 2 - 180.
			Util.SetLabelInfo (label, 
			                  Localization.Get("Purchase_yen") + item.pitem.cost,
			                  mBaseDepth + 4, new Vector3(itemwidth/2 - 235.0f + 75.0f - 20.0f, 0f, 0f),
			                  22, 0, 0, UIWidget.Pivot.Right);
			DialogBase.SetDialogLabelEffect( label );

			// 購入ボタン
			resStr = "25";
			UIImageButton btn0 = Util.CreateJellyImageButton(
				"SDButton", itemGO, atlasL );
			Util.SetImageButtonInfo(
				btn0, resStr, resStr, resStr,
				mBaseDepth + 3, new Vector3(itemwidth/2-85,0,0), Vector3.one);
			// The message name carries the item kind, so the target needs a handler named
			// OnSDPushedFromList_ plus the kind for each kind shown.
			Util.AddImageButtonMessage(
				btn0, messageTagetGO, "OnSDPushedFromList_" + item.pitem.kind.ToString(), UIButtonMessage.Trigger.OnClick );
            
        	// 取得コイン個数 値
			label = Util.CreateLabel ("Amount", itemGO, font);
			Util.SetLabelInfo (label, "x" + item.pitem.amount,
			                   mBaseDepth + 4, new Vector3(-itemwidth/2+130f, 0f, 0f),
			                   26, 0, 0, UIWidget.Pivot.Left);
			DialogBase.SetDialogLabelEffect( label );
			
			break;
		}
	}
	
	// ゲーム状態更新
	public override void Update ()
	{
		// ゲーム状態で分岐
		switch (gamestate)
		{
			// 生成で１回だけ来るはず
		case 0:
			// Step 0 runs once after Make or Reconstruct; it first removes contents from an
			// earlier build, so a rebuild does not stack a second list.
			ResetContents();
			CreateWindow(gameObject, "Window");
			// ウインドウ生成後じゃないと描画位置が計算できない
			CreateContents(mTween, "Contents");
			UpdateList();
			
			initilized = true;
			
			// 4096 and 8192 serve only as step values: the next frame adjusts the scroll once, and
			// then the list stays idle.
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

	// コンテンツを破棄
	private void ResetContents()
	{
		// Destroys the previous list parent and drops the reference, so a rebuild replaces the
		// contents rather than adding to them.
		if( mTween != null && mTween.gameObject != null)
		{
			JALTARO.SafeDestroy(mTween.gameObject);
			mTween = null;
		}
	}

	public void Reconstruct()
	{
		// Schedules a full rebuild on the next Update.
		gamestate = 0;
	}

	/// <summary>ハッシュテーブルからボタンに対応するインデックスを取得</summary>
	/// <param name="go"></param>
	/// <returns>インデックス値、なければ -1</returns>
	protected int ListIndexOf( GameObject go )
	{
		// Returns -1 when the base class map is missing, empty or lacks the object.
		if( mMapItems == null || mMapItems.Count < 1) return -1;
		
		int index = -1;
		if( !mMapItems.TryGetValue(go, out index) )
		{
			return -1;
		}
		return index;
	}
	
	/// <summary>親を探索してハッシュテーブルからボタンに対応するインデックスを取得</summary>
	/// <param name="go"></param>
	/// <returns>インデックス値、なければ -1</returns>
	protected int FindListIndexOf( GameObject go )
	{
		// Walks up from a clicked child to the nearest UIDragScrollView and looks up that object,
		// so a control inside a cell resolves through its ancestor; returns -1 if there is none.
		UIDragScrollView drag = NGUITools.FindInParents<UIDragScrollView>(go);
		if( drag == null ) return -1;
		return ListIndexOf( ((Component)drag).gameObject );
	}
	
	/// <summary>リストの項目をクリアする</summary>
	/// <returns>リストの項目</returns>
	public void ClearListItem()
	{
		// Empties the list object passed to Make, which the caller also holds.
		items.Clear ();
	}
	
	/// <summary>リストの項目を作る</summary>
	/// <returns>リストの項目</returns>
	protected override List<PLItem> GetListItem()
	{
		return items;
	}
	
}
