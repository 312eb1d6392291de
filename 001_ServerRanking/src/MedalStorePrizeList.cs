/*
 * Builds the medal store prize list and the card drawn for each prize, plus a small dialog shown
 * when a wallpaper is obtained. Callers fill a list of PrizeListItem through
 * PrizeItemList.MakeAddItem and hand it to PrizeItemList.Make. Once the list is on screen, its
 * Update builds the window, the scroll view and the rows. Each row that has a gift and a saved
 * purchase history gets a View_MedalStorePrizeItem card. The card's icon and exchange taps go back
 * to the caller through the two callbacks passed to Make. Reconstruct or RemoveListItem resets the
 * build state, so the next frame destroys the old window and rebuilds it from the items list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PrizeGiftItem
{
	public PrizeGiftItem(int kind, int itemKind, int itemID, int quantity)
	{
		this.Kind = kind;
		this.ItemKind = itemKind;
		this.ItemID = itemID;
		this.Quantity = quantity;
	}

	public int Kind { get; set; }
	public int ItemKind { get; set; }
	public int ItemID { get; set; }
	public int Quantity { get; set; }
}
	
/// <summary>
/// One row's data: the prize definition, its gift (null means an empty placeholder row), an
/// optional expiry shown as a countdown and the medal price.
/// </summary>
public class PrizeListItem : ListItem, IComparable
{
	public bool selected;

	public IPrizeData prizeData;

	public PrizeGiftItem gift;

	public DateTime? expired;

	public int medalNum;
	
	#region IComparable
	
	int System.IComparable.CompareTo(object _obj)
	{
		return this.CompareTo(_obj as PrizeListItem);
	}

	/// <summary>
	/// Sorts by prizeData.Order with higher values first: if this.Order is 2 and the other's is 5,
	/// it returns 3, so this item sorts after the other. When the other item or either prizeData is
	/// null, or the subtraction throws, it returns int.MinValue instead of a signed difference.
	/// </summary>
	public int CompareTo(PrizeListItem _obj)
	{
		try {
			if (_obj == null) {
				return int.MinValue; 
			}
			if (prizeData != null && _obj.prizeData != null) {
				return _obj.prizeData.Order - prizeData.Order;
			}
		} catch {
		}
		
		return int.MinValue;
	}
	#endregion
}
/// <summary>
/// Scrollable NGUI list of prize rows; it keeps the row data, the window placement, the prize tag
/// that picks cell sizes, and the tap callbacks passed on to each card.
/// </summary>
public class PrizeItemList : ListBase<PrizeListItem>
{
	private GameMain mGame;
	public List<PrizeListItem> items = new List<PrizeListItem>();

	public GameObject messageTagetGO;
	
	/// <summary>
	/// Centre of the list window in the parent's local space, set by Make and used by CreateWindow.
	/// </summary>
	private float posX;
	private float posY;
	private float listHeight;
	
	/// <summary>
	/// Selects the cell height, the icon layout and the purchase-history bucket for every row of
	/// this list.
	/// </summary>
	private Def.MEDAL_STORE_PRIZE_TAG prizeTag;
	
	// NGUIに合わせる
	protected const float LIST_WIDTH = 640.0f; 
	public const float LIST_HEIGHT_DEFAULT = 640.0f;

	public bool initilized;

	/// <summary>
	/// Build state read by Update: 0 means build on the next frame, 0x1000 means adjust scrolling
	/// once, 0x2000 means idle.
	/// </summary>
	private int gamestate = 0;
	public GameObject mTween = null; // 窓とか
	
	// Event
	private Action<View_MedalStorePrizeItem> DidTapIconEvent;
	private Action<View_MedalStorePrizeItem> DidTapExchangeEvent;
	
	/// <summary>
	/// Adds the component to a new child object and then copies the arguments in. Unity runs Awake
	/// during AddComponent, before these fields are set, so nothing that needs them may run there;
	/// the build happens later in Update.
	/// </summary>
	public static PrizeItemList Make(GameObject _parent
	                                 , GameObject _messageTagetGO
	                                 , List<PrizeListItem> _items
	                                 , float _posX, float _posY
	                                 , int _baseDepth
	                                 , float _listHeight
	                                 , Def.MEDAL_STORE_PRIZE_TAG _prizeTag
	                                 , Action<View_MedalStorePrizeItem> didTapIconEvent
	                                 , Action<View_MedalStorePrizeItem> didTapExchangeEvent )
	{
		GameObject PrizeListObject = Util.CreateGameObject("PrizeItemList", _parent);
		PrizeItemList list = PrizeListObject.AddComponent<PrizeItemList>() as PrizeItemList;;

		list.items = _items;
		list.posX = _posX;		
		list.posY = _posY;
		list.mBaseDepth = _baseDepth;
		list.messageTagetGO = _messageTagetGO;
		list.listHeight = _listHeight;
		list.prizeTag = _prizeTag;

		list.DidTapIconEvent   = didTapIconEvent;
		list.DidTapExchangeEvent = didTapExchangeEvent;
		
		return list;
	}
	
	/// <summary>
	/// Appends a new row to the given list; selected stays false. Pass a null gift to get a blank
	/// placeholder cell.
	/// </summary>
	public static void MakeAddItem(List<PrizeListItem> _tgList, IPrizeData prizeData, PrizeGiftItem _gift, DateTime? expired, int medalNum)
	{
		PrizeListItem item = new PrizeListItem();
		item.prizeData = prizeData;
		item.gift = _gift;
		item.expired = expired;
		item.medalNum = medalNum;
		_tgList.Add(item);
	}
	
	public override  void Awake()
	{
		mGame = GameMain.Instance;	
		base.Awake();
	}
	
	/// <summary>
	/// Zero clip softness makes rows cut off sharply at the panel edge.
	/// </summary>
	public override void Start()
	{
		base.Start();

		SetClipSoftness(new Vector2(0f, 0f));
	}

	protected override int GetScrollingDeltaY ()
	{
		return 1;	
	}
	
	/// <summary>
	/// Row pitch follows the tag: 174 for COMPANION, 188 for WALLPAPER, 166 otherwise, truncated to
	/// int.
	/// </summary>
	protected override int GetCellHeight()
	{
		return (int)View_MedalStorePrizeItem.CellSize(this.prizeTag).y;
	}
	
	/// <summary>
	/// Drops the callbacks so a destroyed list keeps no references to its owner.
	/// </summary>
	public override void OnDestroy()
	{
		this.DidTapIconEvent   = null;
		this.DidTapExchangeEvent = null;
	}

	/// <summary>
	/// The new object becomes mTween, the root that ResetContents destroys on a rebuild. With posX
	/// 0, posY 0 and listHeight 640, the window rect is (-320, -320, 640, 640).
	/// </summary>
	protected void CreateWindow(GameObject parent, string name)
	{
		GameObject obj = Util.CreateGameObject("ListParentObject", parent);
		obj.transform.localPosition = new Vector3(this.posX, this.posY, 0.0f);
		
		this.mTween = obj;
		this.mWindowRect = new Rect(this.posX - LIST_WIDTH / 2.0f, this.posY - this.listHeight / 2.0f, LIST_WIDTH, this.listHeight);
	}

	protected override void CreateContents(GameObject parent, string name)
	{
		JALTAROLog.V ("Window Rect:" + this.mWindowRect + " Center: " + this.mWindowRect.center);
		CreateList(parent, "List");
	}

	/// <summary>
	/// The list is clamped inside the panel, does not snap to a child, and drags with momentum plus
	/// spring-back at the ends.
	/// </summary>
	protected override void CreateList(GameObject parent, string name)
	{
		base.CreateList(parent, name);
		mListScrollView.restrictWithinPanel = true;
		this.mCenterOnChild.enabled = false;
		this.mListScrollView.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;
	}
	
	/// <summary>
	/// Draws the bar 90 units below the negated parent Y and 40 units shorter than the list, so a
	/// 640-high list gets a 600-high bar. The two sprites sit at depths base+3 and base+2 and are
	/// wired to the UIScrollBar widgets.
	/// </summary>
	protected override void CreateScrollBar(GameObject parent, string name)
	{
		// スクロールバー
		float barY =  -parent.transform.localPosition.y - 90;
		int barHeight = (int)(this.listHeight - 40);
		
		JALTAROImage bar_atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		UISprite back_graphics = Util.CreateSprite("scf", parent, bar_atlas);
		Util.SetSpriteInfo(back_graphics, "173", mBaseDepth+3, new Vector3(313, barY, 0), Vector3.one, false);
		back_graphics.type = UIBasicSprite.Type.Sliced;
		back_graphics.width = 14;
		back_graphics.height = barHeight;
		
		UISprite fore_graphics = Util.CreateSprite("scf", parent, bar_atlas);
		Util.SetSpriteInfo(fore_graphics, "174", mBaseDepth+2, new Vector3(313, barY, 0), Vector3.one, false);
		fore_graphics.type = UIBasicSprite.Type. Sliced;
		fore_graphics.width = 14;
		fore_graphics.height = barHeight;

		GameObject scroll = Util.CreateGameObject("Scroll", parent);
	   	this.mScroll = scroll.AddComponent<UIScrollBar>();
		this.mScroll.fillDirection = UIProgressBar.FillDirection.TopToBottom;
		this.mScroll.foregroundWidget = back_graphics;
		this.mScroll.backgroundWidget = fore_graphics;
	}
	
	/// <summary>
	/// Draws a card only when the item has a gift and a purchase history exists for this tag and
	/// the prize's code; otherwise the cell stays empty. item.prizeData must be non-null here,
	/// since its PrizeCode is read before any check. The exchange button is enabled by the current
	/// medal count.
	/// </summary>
	private void CreateItemBord(GameObject itemGO, int baseDepth, PrizeListItem item, bool innerList = true)
	{
		if(item == null || item.gift == null){
			return;
		}
		
		// 購入履歴を参照
		PrizeHistory prizeHistory = GameMain.Instance.mPlayer.MedalStoreSaveData.GetPrizeHistory(this.prizeTag, item.prizeData.PrizeCode);
				
		if (prizeHistory != null){
			Res.IMAGE atlasName;
			string 	  desc;
			string 	  iconImage;
			
			GameMain.Instance.Gift.GetItemName(
				item.gift.Kind, item.gift.ItemKind, item.gift.ItemID, item.gift.Quantity, out desc, out iconImage, out atlasName
			);
						
			View_MedalStorePrizeItem.Create(itemGO, this.prizeTag, item, prizeHistory, desc, atlasName, iconImage, IsExchangeable(item.medalNum), baseDepth, this.DidTapIconEvent, this.DidTapExchangeEvent);
		}	
	}
	
	/// <summary>
	/// item must be non-null. A null gift gets a plain sprite the size of the cell; any other item
	/// gets a full card at the list's base depth.
	/// </summary>
	protected override void CreateItem(GameObject itemGO, int index, PrizeListItem item, PrizeListItem lastItem)
	{

		JALTAROImage 	atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		UISprite 	back_graphics = null;
		
	    float cellWidth  = mList.cellWidth;
	    float cellHeight = mList.cellHeight;
		
		if( item.gift == null) // 何もないプレゼント
		{
			// ウインドウ境界
			back_graphics = Util.CreateSprite("BlankBack", itemGO, atlas);
			Util.SetSpriteInfo(back_graphics, "0", this.mBaseDepth+1, new Vector3(0, 0, 0), Vector3.one, false);
			back_graphics.width = (int)cellWidth;
			back_graphics.height = (int)cellHeight;
		}
		else
		{
			CreateItemBord( itemGO, this.mBaseDepth, item);
		}
	}

	/// <summary>
	/// Draws one card into any object at a given depth, so the same layout can be used outside the
	/// scrolling list.
	/// </summary>
	public void CreatePreviewItem(GameObject itemGO, int baseDepth, PrizeListItem item)
	{
		this.CreateItemBord( itemGO, baseDepth, item, false );
	}
	
	/// <summary>
	/// Building happens across two frames. The first frame clears the old window, creates the
	/// window and the contents and fills the rows. The next frame runs OnScrollAdjust once, after
	/// which the list idles until Reconstruct sets the state back to 0.
	/// </summary>
	public override void Update()
	{
		switch (this.gamestate)
		{
		case 0:
			ResetContents();
			CreateWindow(this.gameObject, "Window");
			CreateContents(this.mTween, "Contents");
			UpdateList(); // リストデータのセット
			this.initilized = true;
			this.gamestate = 0x1000;
			break;
		case 0x1000: // Window表示待ち
			OnScrollAdjust();		
			this.gamestate = 0x2000;
			break;
		case 0x2000: // 待機
			break;
		}
	}
	
	/// <summary>
	/// Destroys the previous window root so that a rebuild does not stack a second copy of the
	/// list.
	/// </summary>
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

	/// <summary>
	/// Maps a row object back to its data through the base class index; an index that is negative
	/// or past the end gives null.
	/// </summary>
	public PrizeListItem FindListItem(GameObject go)
	{
		int index = FindListIndexOf(go);
		if (index < 0 || this.items.Count <= index) {
			return null;
		}
		return this.items[index];
	}
	
	/// <summary>
	/// The row disappears on the next frame, when Update rebuilds the whole list.
	/// </summary>
	public void RemoveListItem(PrizeListItem item)
	{
		items.Remove(item);
		Reconstruct();
	}

	public int GetListCount()
	{
		return this.items.Count;
	}
	public PrizeListItem GetFirstItem()
	{
		if(0 < this.GetListCount()){
			return this.items[0];	
		}
		
		return null;
	}
	/// <summary>
	/// Only empties the data; the visible rows stay until Reconstruct is called.
	/// </summary>
	public void ClearListItem()
	{
		items.Clear();
	}
	protected override List<PrizeListItem> GetListItem()
	{
		return this.items;
	}
	
	/// <summary>
	/// True when the player's medals, cast to int, reach the price: 100 medals against a price of
	/// 100 is exchangeable, 99 is not.
	/// </summary>
	private bool IsExchangeable(int needMedal){
		if( (int)this.mGame.mPlayer.Medal >= needMedal){
			return true;
		}
		return false;
	}
}
#region WallpaperDialog

/// <summary>
/// Modal dialog that shows an obtained wallpaper's icon and offers to go to the wallpaper screen or
/// go back; after it closes, the caller reads IsMoveWallpaper to see which was picked.
/// </summary>
public class Dialog_MedalStoreGetWallpaperDialog : DialogBase
{
	public enum STATE
	{
		INIT = 0,
		MAIN,
		WAIT,
	}

	public bool IsMoveWallpaper {
		get ;
		private set ;
	}
	
	public Res.IMAGE mAtlasName {get; private set;}
	public string mIconName {get; private set;}
	
	/// <summary>
	/// Stays in INIT until the first Update where the dialog is not busy, then moves to MAIN; the
	/// button handlers only act in MAIN.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);

	/// <summary>
	/// BuildDialog loads this atlas and sprite name, so they must be set before the dialog builds.
	/// </summary>
	public void Init(Res.IMAGE atlasName, string iconName)
	{
		this.mAtlasName = atlasName;
		this.mIconName = iconName;
	}
	

	public override void Start ()
	{
		base.Start();
	}
	
	public override void Update()
	{
		base.Update();
		
		if (GetBusy())
		{ // ダイアログの準備中はため
			return;
		}

		switch (this.mState.GetStatus())
		{
		case STATE.INIT:
			this.mState.Reset(STATE.MAIN);
			break;
		case STATE.MAIN:
			break;
		case STATE.WAIT:
			break;
		}
		
		this.mState.Update();
	}
	
	/// <summary>
	/// Lays out the title frame, a 3000 by 3000 translucent black filter with a collider that
	/// catches taps behind the dialog, the wallpaper icon at 0.9 scale, a message that shrinks to
	/// fit, and two buttons that send messages to this object.
	/// </summary>
	public override void BuildDialog ()
	{
		JALTAROImage	ImageLocalize = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage    atlasFade = SDGraphics.LoadImage(Res.IMAGE.FADE);
		JALTAROImage	atlasWallpaper = SDGraphics.LoadImage(this.mAtlasName);	
		UIFont		atlasFont = SDGraphics.LoadFont();		
		
		// タイトル
		string title = Localization.Get("MedalStore_GetWallpaperTitle");	
		this.InitDialogFrame(DIALOG_SIZE.LARGE, DIALOG_STYLE.TITLED, title);
		
		// フィルター
		UISprite filter = Util.CreateSprite("Filter", this.gameObject, atlasFade);
		Util.SetSpriteInfo(filter, "2.0", this.mBaseDepth + 0, Vector3.zero, Vector3.one, false);
		filter.type = UIBasicSprite.Type.Sliced;
		filter.SetDimensions(3000,3000);
		filter.color = new Color(0,0,0,0.25f);
		NGUITools.AddWidgetCollider(filter.gameObject);
		
		// アイコン
		UISprite icon = Util.CreateSprite("Icon", this.gameObject, atlasWallpaper);
		Util.SetSpriteInfo(icon, this.mIconName, this.mBaseDepth + 3, new Vector3(0, -205f, 0), Vector3.one * 0.9f, false);
				
		// メッセージ

		UILabel message = Util.CreateLabel("Desc", this.gameObject, atlasFont);
		Util.SetLabelInfo(message, Localization.Get("MedalStore_GetWallpaperDesc"), mBaseDepth + 3, new Vector3(0, -390f, 0), 28, 0, 0, UIWidget.Pivot.Center);
		message.SetDimensions(this.mDialogFrame.width - 100, 56);
		message.overflowMethod = UILabel.Overflow.ShrinkContent;
		message.color = Def.DEFAULT_MESSAGE_COLOR;
		// 壁紙へボタン
		UIImageButton buttonWallpaper = Util.CreateJellyImageButton("ButtonToWallpaper", this.gameObject, ImageLocalize);
		Util.SetImageButtonInfo(buttonWallpaper, "LC_button_to_wall", "LC_button_to_wall", "LC_button_to_wall", mBaseDepth + 3, new Vector3(0, -476f, 0), Vector3.one);
		Util.AddImageButtonMessage(buttonWallpaper, this.gameObject, "OnToWallpaperPushed", UIButtonMessage.Trigger.OnClick);
		
		// 戻る
		UIImageButton buttonBack = Util.CreateJellyImageButton("ButtonCancel", this.gameObject, ImageLocalize);
		Util.SetImageButtonInfo(buttonBack, "LC_button_back", "LC_button_back", "LC_button_back", mBaseDepth + 3, new Vector3(0, -630, 0), Vector3.one);
		Util.AddImageButtonMessage(buttonBack, this.gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
	}

	public override void Close()
	{
		base.Close();
	}
	
	/// <summary>
	/// The hardware back key acts exactly like the back button, including the busy and state
	/// checks.
	/// </summary>
	public override void OnBackKeyPress()
	{
		this.OnCancelPushed(null);
	}
	
	/// <summary>
	/// Ignored while busy or before MAIN, so a tap during setup cannot close the dialog; otherwise
	/// it closes with IsMoveWallpaper false.
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy() || this.mState.GetStatus() != STATE.MAIN)
		{ // ダイアログの準備中はため
			return;
		}
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
		Close();
		this.IsMoveWallpaper = false;
	}
	
	/// <summary>
	/// Same guard as OnCancelPushed, but sets IsMoveWallpaper true so the caller moves on to the
	/// wallpaper screen.
	/// </summary>
	public void OnToWallpaperPushed(GameObject go)
	{
		if (GetBusy() || this.mState.GetStatus() != STATE.MAIN)
		{ // ダイアログの準備中はため
			return;
		}
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE, -1, 1f);
		Close();
		this.IsMoveWallpaper = true;
	}
}

#endregion
/// <summary>
/// One prize card: it lays out the frame, icon, name, remaining count or time, price and exchange
/// button, runs the countdown and badge animations, and forwards taps to the list's callbacks with
/// itself as the argument.
/// </summary>
public class View_MedalStorePrizeItem : MonoBehaviour
{
	private int				mBaseDepth;
	private Action<View_MedalStorePrizeItem> DidTapIconEvent;
	private Action<View_MedalStorePrizeItem> DidTapExchangeEvent;
		
	public static View_MedalStorePrizeItem Create (GameObject parent, Def.MEDAL_STORE_PRIZE_TAG prizeTag, PrizeListItem item, PrizeHistory prizeHistory, string desc, Res.IMAGE atlasName, string iconImage, bool IsExchangeable, int baseDepth, Action<View_MedalStorePrizeItem> didTapIcon, Action<View_MedalStorePrizeItem> didTapExchange)
	{
	    GameObject itemGO = Util.CreateGameObject("Item", parent);
	    View_MedalStorePrizeItem vmspi = itemGO.AddComponent<View_MedalStorePrizeItem> ();
		vmspi.Init(parent, prizeTag, item, prizeHistory, desc, atlasName, iconImage, IsExchangeable, baseDepth, didTapIcon, didTapExchange);
		return vmspi;
	}
	
	/// <summary>
	/// Target icon height in units; the icon sprite is scaled so that its height matches this
	/// value.
	/// </summary>
	private int IconSize(Def.MEDAL_STORE_PRIZE_TAG tag)
	{
		switch(tag)
		{
			case Def.MEDAL_STORE_PRIZE_TAG.COMPANION:
				return 124;
			case Def.MEDAL_STORE_PRIZE_TAG.WALLPAPER:
				return 150;
			case Def.MEDAL_STORE_PRIZE_TAG.ITEM:
				return 110;
		}	
			
		return 110;
	}
	
	/// <summary>
	/// Width is always 600; heights include an 18-unit margin, giving 174, 188 and 166, with
	/// unknown tags treated like ITEM.
	/// </summary>
	public static Vector2 CellSize(Def.MEDAL_STORE_PRIZE_TAG tag){
		int offsetY = 18;
		switch(tag)
		{
			case Def.MEDAL_STORE_PRIZE_TAG.COMPANION:
				return new Vector2(600, 156+offsetY);
			case Def.MEDAL_STORE_PRIZE_TAG.WALLPAPER:
				return new Vector2(600, 170+offsetY);
			case Def.MEDAL_STORE_PRIZE_TAG.ITEM:
				return new Vector2(600, 148+offsetY);
		}		
		return new Vector2(600, 148+offsetY);
	}
	
	/// <summary>
	/// COMPANION gets a tappable jelly icon button, WALLPAPER a plain tappable button with line
	/// breaks stripped from its name, and other tags a static sprite. Each icon is scaled to
	/// IconSize / sprite height: a 248-high sprite under COMPANION gets 124/248 = 0.5. The detail
	/// badge is scaled by 1 + (1 - scale), here 1.5, to offset the parent's shrink.
	/// </summary>
	public void Init (GameObject itemGO, Def.MEDAL_STORE_PRIZE_TAG prizeTag, PrizeListItem item, PrizeHistory prizeHistory, string desc, Res.IMAGE atlasName, string iconImage, bool IsExchangeable, int baseDepth, Action<View_MedalStorePrizeItem> didTapIcon, Action<View_MedalStorePrizeItem> didTapExchange)
	{		
		JALTAROImage 	atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage 	atlasLocalize = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage	ImageETC = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		UIFont 		atlasFont = SDGraphics.LoadFont();
		
		this.DidTapIconEvent   = didTapIcon;
		this.DidTapExchangeEvent = didTapExchange;
		
		UISprite back_graphics = null;
		UILabel 	label;
		
		bool bEnableItem = true;

		float buttonPos = 0;
		int iconSize = this.IconSize(prizeTag);
	
		back_graphics = Util.CreateSprite("GiftBoard", itemGO, ImageETC);
		if( bEnableItem ){
			Util.SetSpriteInfo(back_graphics, "window_02", baseDepth+1, new Vector3(-10,0,0), Vector3.one, false);
		}else{
			Util.SetSpriteInfo(back_graphics, "window_02", baseDepth+1, new Vector3(0,0,0), Vector3.one, false);
		}
		back_graphics.type = UIBasicSprite.Type.Sliced;
		Vector2 size = View_MedalStorePrizeItem.CellSize(prizeTag);
		back_graphics.SetDimensions((int)size.x, (int)size.y);
		
		// アイコン
		if( prizeTag==Def.MEDAL_STORE_PRIZE_TAG.COMPANION )
		{
			JALTAROImage IconImage = SDGraphics.LoadImage(atlasName);;			
			UIImageButton button = Util.CreateJellyImageButton("Icon", itemGO, IconImage);
			UISpriteData sprite = button.target.atlas.GetSprite(iconImage);
			float scale = (float)iconSize/sprite.height;
			Util.SetImageButtonInfo(button, iconImage, iconImage, iconImage, baseDepth+3, new Vector3(-227, buttonPos, 0), new Vector3( scale, scale, 1.0f));
			Util.AddImageButtonMessage(button, this.gameObject, "DidTapIcon", UIButtonMessage.Trigger.OnClick);
			JellyImageButton jellyButton = button.GetComponent<JellyImageButton>();
			
			// The jelly button's press animation scales from its base scale, so the base has to
			// match the icon scale or the icon would jump size on tap.
			if( jellyButton != null ){ // タップ時等のscaleも調整
				jellyButton.SetBaseScale( scale );
			}
			if(!bEnableItem){
				BoxCollider box = button.GetComponent< BoxCollider >(); //無効化
				box.enabled = false;
			}
			// 詳細
			
			UISprite detailIcon = Util.CreateSprite("DeteilIcon", button.gameObject, ImageETC);
			Util.SetSpriteInfo(detailIcon, "Detailedform_icon_L", baseDepth+4, new Vector3( 40.0f, -40.0f, 0.0f), new Vector3( 1.0f+(1.0f - scale), 1.0f+(1.0f-scale), 1.0f), false);
		}
		else if(prizeTag==Def.MEDAL_STORE_PRIZE_TAG.WALLPAPER)
		{
			JALTAROImage IconImage = SDGraphics.LoadImage(atlasName);;			
			UIImageButton button = Util.CreateImageButton("Icon", itemGO, IconImage);
			UISpriteData sprite = button.target.atlas.GetSprite(iconImage);
			float scale = (float)iconSize/sprite.height;

			Util.SetImageButtonInfo(button, iconImage, iconImage, iconImage, baseDepth+3, new Vector3(-234, buttonPos, 0), new Vector3( scale, scale, 1.0f));
			Util.AddImageButtonMessage(button, this.gameObject, "DidTapIcon", UIButtonMessage.Trigger.OnClick);
			
			if(!bEnableItem){
				BoxCollider box = button.GetComponent< BoxCollider >(); //無効化
				box.enabled = false;
			}
			// 詳細
			UISprite detailIcon = Util.CreateSprite("DeteilIcon", button.gameObject, ImageETC);
			Util.SetSpriteInfo(detailIcon, "Detailedform_icon_L", baseDepth+4, new Vector3( 50.0f, -112.0f, 0.0f), new Vector3( 1.0f+(1.0f - scale), 1.0f+(1.0f-scale), 1.0f), false);
			// Overrides the offset scale just set, so the wallpaper badge is always 1.4.
			detailIcon.transform.localScale = new Vector3(1.4f,1.4f, 1.0f);
			
			desc = desc.Replace( "\r", "" );
			desc = desc.Replace( "\n", "" );
		}
		else
		{
			// アイコン
			UISprite icon = Util.CreateSprite("Icon", itemGO, atlas);
			Util.SetSpriteInfo(icon, iconImage, baseDepth+3, new Vector3(-230, buttonPos, 0), Vector3.one, false);
			float scale = (float)iconSize/icon.height;
			icon.transform.localScale = new Vector3( scale, scale, 1.0f);
		}
		// プレゼント名
		label = Util.CreateLabel("GiftName", itemGO, atlasFont);
		Util.SetLabelInfo(label, desc, baseDepth+2, new Vector3(-160f, 45f, 0), 26, 0, 0, UIWidget.Pivot.Left);
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		label.spacingX = 2;
		label.SetDimensions(430, 48);
		// Companion names get a 28-high label instead of 48, since the label shrinks its text to
		// fit.
		if(prizeTag==Def.MEDAL_STORE_PRIZE_TAG.COMPANION)
		{ // コンパニオンの名前は、説明文の表示あるので短く。
			label.SetDimensions(430, 28);
		}

		if (prizeHistory.IsNewSale)
		{
			UISprite newIcon = Util.CreateSprite("New", itemGO, ImageETC);
			Util.SetSpriteInfo(newIcon, "New", baseDepth + 5, new Vector3( -250, size.y * 0.5f - 20  , 0), Vector3.one, false);
			StartCoroutine( this.DoNewEffect( newIcon ));
		}
		
		// A prize with an expiry gets a countdown label refreshed every frame. When more than one
		// unit can be bought, a "/" follows, and the remaining count is drawn after it.
		if (null != item.expired)
		{
			label = Util.CreateLabel("PrizeRemaining", itemGO, atlasFont);
			Util.SetLabelInfo(label , string.Empty, baseDepth+2, new Vector3(-160f, 10f, 0), 20, 0, 0, UIWidget.Pivot.Left);
			label.SetDimensions(180, 30);
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
			label.color = Def.DEFAULT_MESSAGE_COLOR;
			StartCoroutine(this.UpdateRemainTime(label, item.expired.Value));
			if( item.prizeData.RemainNum > 1 ){
				label = Util.CreateLabel("Separator", itemGO, atlasFont);
				Util.SetLabelInfo(label , "/", baseDepth+2, new Vector3(20f, 10f, 0), 20, 0, 0, UIWidget.Pivot.Left);
				label.SetDimensions(30, 30);
				label.overflowMethod = UILabel.Overflow.ShrinkContent;
				label.color = Def.DEFAULT_MESSAGE_COLOR;
			}
		}		

		if(item.prizeData.RemainNum > 1)
		{ // 残り数表示
			// The count left is the stock minus the player's own purchases, for example 5 - 2 = 3.
			string rem = Util.MakeLText("Prize_RemainingNum", (item.prizeData.RemainNum - prizeHistory.BuyNum));	
			label = Util.CreateLabel("PrizeRemainingNum", itemGO, atlasFont);
			Util.SetLabelInfo(label , rem, baseDepth+2, new Vector3(35f, 10f, 0), 18, 0, 0, UIWidget.Pivot.Left);
			label.SetDimensions(180, 30);
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
			label.spacingX = 1;
			label.color = Def.DEFAULT_MESSAGE_COLOR;
		}
		
		// メダルアイコン
		UISprite medalIcon = Util.CreateSprite("Medal", itemGO, ImageETC);
		Util.SetSpriteInfo(medalIcon, "menu_medal", baseDepth+2, new Vector3(-38f, -size.y*0.5f+20, 0) , Vector3.one, false, UIWidget.Pivot.Bottom);
		label = Util.CreateLabel("Purchase_mul", itemGO, atlasFont);
		desc = Localization.Get("Purchase_mul");
		Util.SetLabelInfo(label, desc, baseDepth+2, new Vector3(20f, -size.y*0.5f+33, 0) , 28, 0, 0, UIWidget.Pivot.BottomRight);
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		label.SetDimensions(30,30);
		// メダル数
		label = Util.CreateLabel("MedalNum", itemGO, atlasFont);
		// Pads the price to four characters on the left, so 50 becomes "  50" and the
		// right-aligned numbers line up.
		desc = string.Format("{0,4}", item.medalNum); 
		Util.SetLabelInfo(label, desc, baseDepth+2, new Vector3(110f, -size.y*0.5f+33, 0), 28, 0, 0, UIWidget.Pivot.BottomRight);
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		label.spacingX = 1;
		label.SetDimensions(120,30);
		
		// 交換ボタン
		UIImageButton buttonExchange = Util.CreateJellyImageButton("Exchange", itemGO, atlasLocalize);		
		// Button Y is half the cell height down plus half the button height plus 5, which puts its
		// bottom 5 units above the card's bottom edge.
		Util.SetImageButtonInfo(buttonExchange, "LC_button_exchange", "LC_button_exchange", "LC_button_exchange", baseDepth+2, new Vector3(202, -size.y*0.5f+buttonExchange.target.height/2+5, 0), Vector3.one);
		Util.AddImageButtonMessage(buttonExchange, this.gameObject, "DidTapExchange", UIButtonMessage.Trigger.OnClick);		
		// 交換可能なものだけボタン有効
		buttonExchange.GetComponent<JellyImageButton>().SetButtonEnable(IsExchangeable);
		
		if(!bEnableItem){
			BoxCollider box = buttonExchange.GetComponent< BoxCollider >(); //無効化
			box.enabled = false;
		}
		

	}
	
		
	private void OnDestroy()
	{
		this.DidTapIconEvent   = null;
		this.DidTapExchangeEvent = null;
	}
	
	/// <summary>
	/// Runs once per frame until the label is destroyed. One day or more shows whole days in the
	/// default colour; anything under a day turns red. 2h30m shows 2 hours, and 45 seconds shows
	/// minutes, which reads 0; zero or negative time shows the over message. The text and the
	/// colour are written only when they change.
	/// </summary>
	private IEnumerator UpdateRemainTime(UILabel label, System.DateTime expired)
	{
		bool bTimeRed = false;
		bool bOldTimeRed = false;
		while (true)
		{
			if (label == null)
			{
				break;
			}
			
			string s = label.text;
			System.TimeSpan ts = expired - System.DateTime.Now;
			if (1 <= ts.Days){
				s = Util.MakeLText ("Prize_Remaining", ts.Days);
			}else if (1 <= ts.Hours) {
				bTimeRed = true;
				s = Util.MakeLText("Prize_RemainingHours", ts.Hours);				
			}else if (1 <= ts.Minutes || 1 <= ts.Seconds) {
				bTimeRed = true;
				s = Util.MakeLText ("Prize_RemainingMinutes", ts.Minutes);
			}else{
				bTimeRed = true;
				s = Localization.Get ("Prize_RemainingOver");	
			}
			if (0 != string.Compare (s, label.text)) {
				label.text = s;
			}
			
			if(bOldTimeRed != bTimeRed ){
				bOldTimeRed = bTimeRed;
				if(bTimeRed){
					label.color = Color.red;	
				}else{
					label.color = Def.DEFAULT_MESSAGE_COLOR;
				}
			}
			
			yield return 0;
		}
	}
	
	/// <summary>
	/// Every 2.4 seconds it rocks the badge by up to ±10 degrees along a sine wave. The phase gains
	/// 1569.064 degrees a second, and four wraps past 360 take about 1440 / 1569.064 ≈ 0.92 s.
	/// After that the rotation resets and the loop repeats, ending once the sprite is destroyed.
	/// </summary>
	private IEnumerator DoNewEffect(UISprite sprite)
	{		
		float angle = 0;
		int count = 0;
		while (true)
		{
			if (sprite != null)
			{
				yield return new WaitForSeconds( 2.4f );
				angle = 0; count = 0;
				while(count < 4)
				{
					angle += Time.deltaTime * 1569.064f;
					if(angle > 360.0f){
						angle -= 360.0f;
						count++;	
					}
					float rot =  10.0f * Mathf.Sin(angle * (Mathf.PI/180));
					sprite.transform.localRotation = Quaternion.Euler(0, 0, rot);
					yield return 0;
				}
				sprite.transform.localRotation = Quaternion.Euler(0, 0, 0);
				yield return 0;
			}
			else
			{
				angle = 0;	
				yield break;
			}
		}
	}
	
	/// <summary>
	/// Called by the icon button's UIButtonMessage; with no callback set, the tap does nothing.
	/// </summary>
	private void DidTapIcon(){
		if (this.DidTapIconEvent != null) {
			this.DidTapIconEvent(this);
		}
			
	}
	
	/// <summary>
	/// Called by the exchange button's UIButtonMessage; the caller finds the prize from the card it
	/// receives.
	/// </summary>
	private void DidTapExchange(){
		
		if (this.DidTapExchangeEvent != null) {
			this.DidTapExchangeEvent(this);
		}
	}	
}
