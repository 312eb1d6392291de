/*
 * Builds a vertically scrolling list of multiplayer room cards and sends taps on their join
 * buttons to another object. Callers fill a list with MakeAddItem, where a null room yields a
 * blank card, and pass it to Make, which attaches the component and stores sizes and depths.
 * Nothing is drawn until Update runs: the first frame discards earlier contents and builds the
 * window, list and cells, the next frame adjusts the scroll, and then it idles until Reconstruct
 * rewinds it. The caller and this component share one list object, so filling or clearing it
 * before Reconstruct changes what the next build shows.
 */
using System.Collections.Generic;
using UnityEngine;

public class MPRoomItem : ListItem
{
	/// <summary>
	/// BLANK cards draw only the empty board; ROOM cards also draw the room details and a join
	/// button.
	/// </summary>
	public enum KIND : int
	{
		BLANK = 0,
		ROOM,
	}

	public KIND kind;
	public NetworkManager.ROOMDATA roomData;
	public bool isFriend;

	// ---------------------------------------------------------
	// デザイン用プロパティ
	public UISprite						filter;
	public UILabel						filterText;
	public JellyImageButton				button;

	// ---------------------------------------------------------
	public	SeasonEvent4Dialog.RULE		rule;
	public int dispStageNumber = 0;
};

public class MPRoomList : ListBase<MPRoomItem>
{
	private const	float		CHECK_SPAN = 1.0f;
	/// <summary>
	/// Object name given to every join button created in CreateItem.
	/// </summary>
	public	const	string		JOINBUTTONNAME		= "MPRL_JoinButton";

	/// <summary>
	/// Receives the "OnRoomPushedFromList" message when a join button is clicked.
	/// </summary>
	public	GameObject			messageTagetGO;
	public	float				posX				= 0.0f;
	public	float				posY				= 0.0f;
	public	const	float 		DEFAULT_LIST_WIDTH	= 550.0f;
	public	const 	float 		DEFAULT_LIST_HEIGHT	= 610.0f;
	/// <summary>
	/// Set true after the first build in Update and left true afterwards, including after
	/// Reconstruct.
	/// </summary>
	public	bool				initilized			= false;

	/// <summary>
	/// Make assigns the caller's list instance here, so changes made on either side are seen by
	/// both.
	/// </summary>
	public	List<MPRoomItem>	items				= new List<MPRoomItem>();

	// ---------------------------------------------------------
	protected int gamestate;
	/// <summary>
	/// Root of the built contents, placed at posX, posY; ResetContents destroys it before each
	/// rebuild.
	/// </summary>
	public	GameObject 			mTween;
	// ---------------------------------------------------------
	protected	JALTAROImage 	eventAtlas;

	// ---------------------------------------------------------
	// MakeList 用のスタティック関数
	// ---------------------------------------------------------
	// シンプルなリストを作成する
	public static MPRoomList Make(
		GameObject _parent,
		GameObject _messageTagetGO, JALTAROImage _eventAtlas,
		List<MPRoomItem> _items,
		float _posX, float _posY,
		int _baseDepth,
		float _w, float _h,
		int _sortingOrder = 300, int _listDepth = 0)
	{
		GameObject GO = Util.CreateGameObject("MPRoomList", _parent);

		MPRoomList win = GO.AddComponent<MPRoomList>();
		win.items				= _items;
		win.posX				= _posX;
		win.posY				= _posY;
		win.mBaseDepth			= _baseDepth;
		win.messageTagetGO		= _messageTagetGO;
		win.eventAtlas			= _eventAtlas;
		// A width or height of zero or less falls back to the defaults of 550 by 610.
		win.LIST_WIDTH			= (_w > 0.0f) ? _w : MPRoomList.DEFAULT_LIST_WIDTH;
		win.LIST_HEIGHT			= (_h > 0.0f) ? _h : MPRoomList.DEFAULT_LIST_HEIGHT;
		win.mSortingOrder		= _sortingOrder;
		win.mListDepth			= _listDepth;	// リストの中で他のリストより手前に表示するための値

		return win;
	}
	public float LIST_WIDTH { get; set; }
	public float LIST_HEIGHT { get; set; }

	/// <summary>
	/// A null room makes a BLANK item with default flags, which CreateItem draws as an empty board
	/// without a join button.
	/// </summary>
	public static void MakeAddItem(List<MPRoomItem> _tgList, NetworkManager.ROOMDATA _roomdata, bool _isFriend )
	{
		MPRoomItem mpri = new MPRoomItem();
		if (_roomdata != null)
		{
			mpri.kind = MPRoomItem.KIND.ROOM;
			mpri.roomData = _roomdata;
			mpri.isFriend = _isFriend;
		}
		else
		{
			mpri.kind = MPRoomItem.KIND.BLANK;
		}
		_tgList.Add(mpri);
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

	protected override int GetCellHeight()
	{
		// Each cell is 170 tall while CreateItem draws a 165-tall board, which leaves a 5-unit gap
		// between cards.
		return 170;
	}

	public override void OnDestroy()
	{
	}

	// ---------------------------------------------------------
	protected void CreateWindow(GameObject parent, string name)
	{
		GameObject go = Util.CreateGameObject("ListParentObject", parent);
		// The window rect below is centred on the same point as this root; at the default size and
		// position 0,0 it spans -275 to 275 across and -305 to 305 down.
		go.transform.localPosition = new Vector3(posX, posY, 0.0f);
		mTween = go;

		// ウインドウのサイズ
		mWindowRect = new Rect(
			posX - LIST_WIDTH / 2, posY - LIST_HEIGHT / 2, 
			LIST_WIDTH, LIST_HEIGHT);
	}
	
	protected override void CreateContents(GameObject parent, string name)
	{
		JALTAROLog.V("Window Rect:" + mWindowRect + " Center: " + mWindowRect.center);
		CreateList(parent, "List");
	}

	protected override void CreateScrollBar(GameObject parent, string name)
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		UISprite sprite = null;

		// Thumb and track are both 14 wide and as tall as the list, centred at LIST_WIDTH / 2 - 7,
		// so their right edge meets the list edge (268 + 7 = 275 at the default width).
		sprite = Util.CreateSprite("scf", parent, atlas);
		Util.SetSpriteInfo(sprite, "173", mBaseDepth + 3, 
			new Vector3(LIST_WIDTH / 2 - 7, 0, 0),
			Vector3.one, false, UIWidget.Pivot.Center);
		sprite.type = UIBasicSprite.Type.Sliced;
		sprite.width = 14;
		sprite.height = (int)LIST_HEIGHT;
		UISprite foreground = sprite;

		// From here on, sprite refers to the track, which is drawn one depth below the thumb.
		sprite = Util.CreateSprite("scf", parent, atlas);
		Util.SetSpriteInfo(sprite, "174", mBaseDepth + 2,
			new Vector3(LIST_WIDTH / 2 - 7, 0, 0),
			Vector3.one, false, UIWidget.Pivot.Center);
		sprite.type = UIBasicSprite.Type.Sliced;
		sprite.width = 14;
		sprite.height = (int)LIST_HEIGHT;

		GameObject scrollBackground = Util.CreateGameObject("Scroll", parent);
		mScroll = scrollBackground.AddComponent<UIScrollBar>();
		mScroll.fillDirection = UIProgressBar.FillDirection.TopToBottom;
		mScroll.foregroundWidget = foreground;
		mScroll.backgroundWidget = sprite;
	}
	
	protected override void CreateItem(
		GameObject itemGO, int index, MPRoomItem item, MPRoomItem lastItem)
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		UIFont font = SDGraphics.LoadFont();

		UISprite sprite = null;

		// Every item, blank or room, gets this board; room details are drawn over it at higher
		// depths.
		sprite = Util.CreateSprite("Board", itemGO, atlas);
		Util.SetSpriteInfo(sprite, "149", mBaseDepth + 1, new Vector3(-10, 0, 0),
			Vector3.one, false, UIWidget.Pivot.Center);
		sprite.type = UIBasicSprite.Type.Sliced;
		sprite.SetDimensions(470, 165);
		UISprite board = sprite;

		if (item.kind == MPRoomItem.KIND.ROOM)
		{
			float nameX = 72.0f;
			int nameW = 276;
			// Friend cards move the name centre from 72 to 50 and narrow it from 276 to 236. This
			// pulls its right edge in from 210 to 168, clear of the friend badge at the board's
			// top-right corner.
			if (item.isFriend)
			{
				nameX = 50.0f;
				nameW = 236;
			}
			UILabel label = Util.CreateLabel("Name", itemGO, font);
			Util.SetLabelInfo(label, item.roomData.nickname, mBaseDepth + 2,
				new Vector3(nameX, 52, 0), 28, 0, 0, UIWidget.Pivot.Center);
			label.color = Def.DEFAULT_MESSAGE_COLOR;
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
			label.SetDimensions(nameW, 24);

			// The atlas and the icon name both come from the companion entry at the room's
			// characterIndex.
			JALTAROImage atlasC = SDGraphics.LoadImage(
				Res.GetCompanionAtrasType(SingletonMonoBehaviour<GameMain>.Instance.mCompanionData[item.roomData.characterIndex].index));
			sprite = Util.CreateSprite("Icon", itemGO, atlasC);
			Util.SetSpriteInfo(sprite,
				SingletonMonoBehaviour<GameMain>.Instance.mCompanionData[item.roomData.characterIndex].iconName, 
				mBaseDepth + 2, new Vector3(-155, 0, 0), new Vector3(1.1f, 1.1f, 1.0f), false, UIWidget.Pivot.Center);
			if (item.roomData.mBoosterKind != (int)Def.BOOSTER_KIND.NONE)
			{
				string iconName = string.Empty;
				// MP_POINTUP2 shares the default icon with any kind not listed.
				switch ((Def.BOOSTER_KIND)item.roomData.mBoosterKind)
				{
				case Def.BOOSTER_KIND.MP_POINTUP2:
				default: iconName = "62"; break;
				case Def.BOOSTER_KIND.MP_POINTUP3: iconName = "64"; break;
				case Def.BOOSTER_KIND.MP_POINTUP5: iconName = "66"; break;
				}

				GameObject icongo = Util.CreateGameObject("iconpt", itemGO);
				icongo.transform.localScale = new Vector3(0.45f, 0.45f, 1.0f);
				UISprite iconsp = Util.CreateSprite("UseBoosterIcon", icongo, eventAtlas);
				Util.SetSpriteInfo(iconsp, iconName,
					mBaseDepth + 3, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);

				// The icon is centred on its 0.45-scaled parent, so subtracting its scaled half
				// height puts its top edge level with the companion sprite's unscaled top edge, at
				// that sprite's right edge.
				icongo.transform.localPosition = sprite.transform.localPosition + new Vector3(sprite.width / 2, sprite.height / 2 - iconsp.height / 2 * icongo.transform.localScale.y, 0);
				// Pulses the icon between its 0.45 scale and 0.47 on a ping-pong loop.
				TweenUtil.ScaleTo(icongo, new Vector3(0.47f, 0.47f, 0.0f), iTween.EaseType.easeInOutSine, iTween.LoopType.pingPong, 0.5f);
			}
			if (item.isFriend)
			{
				UISprite iconsp = Util.CreateSprite("fbicon", board.gameObject, eventAtlas);
				Util.SetSpriteInfo(iconsp, "166",
					mBaseDepth + 3, new Vector3(board.width / 2, board.height / 2, 0), Vector3.one,
					false, UIWidget.Pivot.TopRight);
			}

			bool isInfinity = true;
			string buttonImgNm = "170";
			// The button image depends only on the player's LastInfiniteLife flag; the button is
			// enabled on every room card.
			if (SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LastInfiniteLife)
			{
				buttonImgNm = "219";
			}
			
			UIImageButton button =
				Util.CreateJellyImageTextButton(JOINBUTTONNAME, itemGO, eventAtlas);
			Util.SetImageButtonInfo(button, buttonImgNm, buttonImgNm, buttonImgNm, mBaseDepth + 2,
				new Vector3(70,-20, 0), Vector3.one);

			// Keeping the button on the item lets FindListItem map a clicked button back to its
			// room.
			item.button = button.gameObject.GetComponent<JellyImageButton>();
			item.button.SetButtonEnable(isInfinity);

			Util.AddImageButtonMessage(button, messageTagetGO, "OnRoomPushedFromList", UIButtonMessage.Trigger.OnClick);
		}
	}
	
	// ---------------------------------------------------------
	// Update is called once per frame
	public override void Update()
	{
		switch (gamestate)
		{
			case 0:
				// The order matters: old contents go first, then CreateWindow sets mTween and the
				// window rect that CreateContents and the list layout use.
				ResetContents();
				CreateWindow(gameObject, "Window");
				CreateContents(mTween, "Contents");
				UpdateList();
				initilized = true;
				gamestate = 0x1000;
				break;
			// The scroll is adjusted one frame after the build.
			case 0x1000:
				OnScrollAdjust();
				gamestate = 0x2000;
				break;
			case 0x2000:
				break;
		}
	}

	private void ResetContents()
	{
		// mTween is null before the first build, so nothing is destroyed then.
		if (mTween != null)
		{
			if (mTween.gameObject != null)
			{
				SDGraphics.SafeDestroy(mTween.gameObject);
				mTween = null;
			}
		}
	}

	public void Reconstruct()
	{
		// Returning to state 0 makes the next Update destroy everything and rebuild it from the
		// current items.
		gamestate = 0;
	}

	public MPRoomItem FindListItem(GameObject go)
	{
		// Blank cards have no button and are skipped. The loop doesn't stop at a match, so if
		// several items match, the last one is returned; if none match, the result is null.
		MPRoomItem ret = null;
		foreach (MPRoomItem item in items)
		{
			if (item.button != null && object.ReferenceEquals(item.button.gameObject, go))
			{
				ret = item;
			}
		}

		return ret;
	}

	public void ClearListItem()
	{
		// This empties the shared list, so the caller's list empties too; the cells on screen stay
		// until Reconstruct.
		items.Clear();
	}

	protected override List<MPRoomItem> GetListItem()
	{
		return items;
	}
}
