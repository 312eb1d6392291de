/*
 * Builds a scrollable friend ranking list on top of ListBase and fills it from friend data. Init
 * turns the friends into ranking items, appends one placeholder item, sorts them by the current
 * mode and stores the window rect, depth and bar width. CreateContents and CreateScrollBar read
 * those fields, so Init has to run before the first Update reaches CHECK. Update then steps CHECK
 * (build containers), SETUP (build rows and refresh scrollbars), CONTENTS_SET and MAIN. ChangeMode
 * re-sorts and returns to SETUP, and GetMyFriend and FindListItem map a tapped row back to its
 * item by index, so list order must match row order.
 */
using UnityEngine;
using System.Collections.Generic;

/*
*	フレンドランキングリスト
*/
public class FriendRankingList : ListBase<FriendRankingItem>
{
	/// <summary>
	/// Steps that Update walks through; MAIN idles until ChangeMode sends the list back to SETUP.
	/// </summary>
	public enum STATE
	{
		CHECK = 0,
		SETUP,
		CONTENTS_SET,

		MAIN,
	}
	
	/// <summary>
	/// Chooses both the sort key and which number is drawn on each row's mat.
	/// </summary>
	public enum MODE
	{
		LEVEL,
		STAR,
	}
    protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.CHECK);
    private MODE mMode = MODE.STAR;
    private JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
    private JALTAROImage atlasLC = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
    private UIFont font = SDGraphics.LoadFont();
	/// <summary>
	/// Kept in rank order; a row's index in the list is also its index here and its rank minus one.
	/// </summary>
	private	List<FriendRankingItem>		mFriendRankingItems = new List<FriendRankingItem>();
	/// <summary>
	/// Overwritten by Init's barWidth; sets the scrollbar sprites' width and the bar's x offset.
	/// </summary>
	private float		mScrollBarWidth				= 14f;
	
	// Constructor
	public FriendRankingList()
	{
	}
	
	// アウェイク
	public override void Awake()
	{
		base.Awake();
	}

	
	// 開始
	public override void Start()
	{
		base.Start();
	}

	
	// 更新
	public override void Update()
	{
		base.Update();
		
		switch(mState.GetStatus())
		{
		// Containers are created only once; later rebuilds from ChangeMode re-enter at SETUP
		// instead.
		case STATE.CHECK:
				CreateContents(base.gameObject, "Contents");

				mState.Reset(STATE.SETUP, true);
			break;
		case STATE.SETUP:
				// Rows are built after CHECK has made the list container, and the scrollbars are
				// refreshed afterwards so they match the new content height.
				UpdateList();
				mListScrollView.UpdateScrollbars(false);

				mState.Reset(STATE.CONTENTS_SET, true);
			break;
		case STATE.CONTENTS_SET:
				mState.Change(STATE.MAIN);
			break;
		case STATE.MAIN:
			break;
		}
        mState.Update();
	}

	// セルの高さを返す(Virtual)
	protected override int GetCellHeight()
	{
		// Fixed row pitch of 105, three more than the 102-high board drawn in CreateItem.
		return 105;
	}
	
	// 中身作成(Virtual)
	protected override void CreateContents(GameObject parent, string name)
	{
		JALTAROLog.V("Window Rect:" + mWindowRect + " Center: "+mWindowRect.center);
		
		// リスト
        CreateList(parent, "List");
		
			// スクロールバーの背景
			UISprite back = Util.CreateSprite("BackShadow", parent, atlas);
			// Backing shadow sized to the window, 10 taller; a 500x400 rect gives a 500x410 sprite
			// at depth base+3.
			Util.SetSpriteInfo(back, "325", mBaseDepth+3, new Vector3(0f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			back.type = UIBasicSprite.Type.Sliced;
			back.width = Mathf.FloorToInt(mWindowRect.width);
			back.height = Mathf.FloorToInt(mWindowRect.height)+10;
	}
	
	public void Init(List<MyFriend> friends, Rect rect, int baseDepth, float barWidth = 14f)
	{
		// フレンド情報設定
		BIJSNS instance = SocialManager.Instance[SNS.Facebook];
		bool isLogined = GameMain.IsSNSLogined(instance);
		// Friends are only added when Facebook is logged in and the list is non-empty; null
		// friends skips them. The list is not cleared, so a second Init appends again.
		if(isLogined && friends != null && friends.Count > 0)
		{
			foreach(MyFriend friend in friends)
			{
				FriendRankingItem item = new FriendRankingItem(friend);
				mFriendRankingItems.Add(item); // ランキングアイテムにする
			}
		}
		
		// ダミー
		FriendRankingItem dummy = new FriendRankingItem();
		// The placeholder is always added, so the list is never empty; it is sorted with the rest,
		// so its row depends on its own values.
		mFriendRankingItems.Add(dummy);
		
		// 星の数で降順
		this.ItemSort(mMode);
		
		// ウィンドウサイズ設定
		mWindowRect = rect;
		mBaseDepth = baseDepth;
		mScrollBarWidth = barWidth;
		
		// Places the object at yMin minus half the height; a rect with yMin -200 and height 400
		// gives y = -400.
		gameObject.transform.localPosition = new Vector3(0f, rect.yMin - rect.height/2f, 0f);
	}
	
	// モードを変える
	public void ChangeMode(MODE mode)
	{
		// An unchanged mode returns early, with no re-sort and no rebuild.
		if(mode == mMode)
		{
			return;
		}
		mMode = mode;
		this.ItemSort(mMode);
		
		// Going back to SETUP makes the next Update rebuild the rows in the new order.
		mState.Reset(STATE.SETUP);
	}
	
	// ソート
	private	void	ItemSort(MODE mode)
	{
		if(mFriendRankingItems == null)
		{
			return;	// ないです
		}
		// Switches on the field mMode; both callers pass mMode, so the parameter and the field
		// agree.
		switch(mMode)
		{
		case MODE.LEVEL:
			// List.Sort is unstable, so items tied on both keys can appear in any order.
			mFriendRankingItems.Sort(LevelSort);
			break;
		case MODE.STAR:
			mFriendRankingItems.Sort(StarSort);
			break;
		}
	}

	// レベルソート(on UnityChan)
	public static int LevelSort(FriendRankingItem a, FriendRankingItem b)
	{
		// Descending order: with a.Level 5 and b.Level 8 it returns 1, so b comes first. Equal
		// levels fall back to TotalScore, also descending.
		if (b.Level > a.Level) {
			return 1;
		} else if (a.Level > b.Level) {
			return -1;
		}
		
		// 累積スコアソート
		if (b.TotalScore > a.TotalScore) {
			return 1;
		} else if (a.TotalScore > b.TotalScore) {
			return -1;
		}
		
		return 0;
	}
	
	// 星ソート(on UnityChan)
	public static int StarSort(FriendRankingItem a, FriendRankingItem b)
	{
		// Same ordering as LevelSort but keyed on TotalStar, with ties broken by TotalScore
		// descending.
		if (b.TotalStar > a.TotalStar) {
			return 1;
		} else if (a.TotalStar > b.TotalStar) {
			return -1;
		}
		
		// 累積スコアソート
		if (b.TotalScore > a.TotalScore) {
			return 1;
		} else if (a.TotalScore > b.TotalScore) {
			return -1;
		}
		
		return 0;
	}
	
	// データで取る
	public MyFriend GetMyFriend(GameObject go)
	{
		// Walks up from the tapped object to the row that owns the UIDragScrollView. It returns
		// null when there is no such row or the row has no index.
		UIDragScrollView scrollView = NGUITools.FindInParents<UIDragScrollView>(go);
		if(scrollView == null)
		{
			return null;
		}
		
		int index = ListIndexOf(scrollView.gameObject);
		if(index < 0)
		{
			return null;
		}
		return mFriendRankingItems[index].Info;
	}
	
	// スクロールバーの作成
	protected override void CreateScrollBar(GameObject parent, string name)
	{
		base.CreateScrollBar(parent, name);
		
		// スクロールバーの作成
		mScroll.fillDirection = UIProgressBar.FillDirection.TopToBottom;
		// Puts the bar at the window's right edge; a width of 500 with a 14 bar gives x = (500 -
		// 14) / 2 - 5 = 238.
		mScroll.transform.localPosition = new Vector3((mWindowRect.width-mScrollBarWidth)/2f-5, 0f, 0f);
			// Foreground at base+5 sits above the background at base+4; both are the bar's width
			// and the window's height.
			UISprite fore = Util.CreateSprite("Scroll_F", mScroll.gameObject, atlas);
			Util.SetSpriteInfo(fore, "173", mBaseDepth+5, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
			fore.type = UIBasicSprite.Type.Sliced;
			fore.width = (int)mScrollBarWidth;
			fore.height = (int)mWindowRect.height;
			UISprite back = Util.CreateSprite("Scroll_B", mScroll.gameObject, atlas);
			Util.SetSpriteInfo(back, "174", mBaseDepth+4, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
			back.type = UIBasicSprite.Type.Sliced;
			back.width = (int)mScrollBarWidth;
			back.height = (int)mWindowRect.height;
		mScroll.foregroundWidget = fore;
		mScroll.backgroundWidget = back;
	}
	
	// アイテムの作成
	protected override void CreateItem(GameObject go, int index, FriendRankingItem item, FriendRankingItem lastItem)
	{
			// 背景
			UISprite board = Util.CreateSprite("Board", go, atlas);
			string boardSpirte;
			// Even and odd indexes alternate between two board sprites to stripe the rows.
			if(index%2 == 0) {
				boardSpirte =  "319";
			} else {
				boardSpirte = "320";
			}
			Util.SetSpriteInfo(board, boardSpirte, mBaseDepth+0, new Vector3(-5f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			board.type = UIBasicSprite.Type.Sliced;
			board.SetDimensions(490, 102);
			
				UISprite rankNo = Util.CreateSprite("RankNo", board.gameObject, atlas);
				Util.SetSpriteInfo(rankNo, "324", mBaseDepth+1, new Vector3(-190f, 0f, 0f), Vector3.one * 0.8f, false, UIWidget.Pivot.Center);
				// Indexes 0 to 2 swap in dedicated sprites; any other row draws index+1 as a
				// number, so index 3 shows 4.
				switch(index) {
				case 0:
					Util.SetSpriteImageName(rankNo, "321", Vector3.one, false);
					break;
				case 1:
					Util.SetSpriteImageName(rankNo, "322", Vector3.one, false);
					break;
				case 2:
					Util.SetSpriteImageName(rankNo, "323", Vector3.one, false);
					break;
				default:
					NumberImageString n = Util.CreateGameObject("Number", rankNo.gameObject).AddComponent<NumberImageString>();
					n.Init(4, index+1, mBaseDepth+2, 0.9f, UIWidget.Pivot.Center, false, false, 0);
					n.transform.localPosition = Vector3.zero;
					n.SetColor(Def.DEFAULT_MESSAGE_COLOR);
					break;
				}
				
				// マットの作成
				UISprite mat = Util.CreateSprite("Mat", board.gameObject, atlasLC);
				NumberImageString num = Util.CreateGameObject("Number", mat.gameObject).AddComponent<NumberImageString>();
				// In STAR mode the first Init argument and the scale step up with the value: below
				// 1000 it is 3 at 0.8, below 10000 it is 4 at 0.6, otherwise 5 at 0.6 with x
				// narrowed further.
				switch(mMode) {
				case MODE.STAR:
					Util.SetSpriteInfo(mat, "77", mBaseDepth+1, new Vector3(-110f, -3f, 0f), new Vector3(0.95f, 0.95f, 1.0f), false, UIWidget.Pivot.Center);
					// TotalStar is cast to int before it is compared and drawn.
					int star = (int)item.TotalStar;
					if(star < 1000) {
						num.Init(3, star, mBaseDepth+2, 0.8f, UIWidget.Pivot.Center, false, false, 0);
						num.transform.localPosition = new Vector3(0f, -8f, 0f);
					} else if(star < 10000) {
						num.Init(4, star, mBaseDepth+2, 0.6f, UIWidget.Pivot.Center, false, false, 0);
						num.transform.localPosition = new Vector3(0f, -8f, 0f);
					} else {
						num.Init(5, star, mBaseDepth+2, 0.6f, UIWidget.Pivot.Center, false, false, 0);
						num.transform.localPosition = new Vector3(0f, -8f, 0f);
						
						Vector3 v = new Vector3(0.8f, 1.0f, 1.0f);
						// Vector3.Scale multiplies component-wise, so only x shrinks to 80% of the
						// current scale.
						v.Scale(num.transform.localScale);
						num.transform.localScale = v;
					}
					break;
				case MODE.LEVEL:
				    // In LEVEL mode both branches use the same mat sprite and position; only the
				    // Init arguments change from 1000 upward.
				    if(item.Level < 1000) {
					    Util.SetSpriteInfo(mat, "76", mBaseDepth+1, new Vector3(-110f, -10f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
						num.Init(3, item.Level, mBaseDepth+2, 0.8f, UIWidget.Pivot.Center, false, false, 0);
						num.transform.localPosition = new Vector3(0f, -5f, 0f);
					} else {
					    Util.SetSpriteInfo(mat, "76", mBaseDepth+1, new Vector3(-110f, -10f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
						num.Init(4, item.Level, mBaseDepth+2, 0.6f, UIWidget.Pivot.Center, false, false, 0);
						num.transform.localPosition = new Vector3(0f, -5f, 0f);
					}
					break;
				}
				// The colour is applied after either mode has set up the number.
				num.SetColor(Def.DEFAULT_MESSAGE_COLOR);
				
				// アイコンの作成
				UIImageButton icon = Util.CreateImageButton("Frame", board.gameObject, atlas);
			    Util.SetImageButtonInfo(icon, "225", "225", "225", mBaseDepth+2, new Vector3(-25f, 0f, 0f), Vector3.one*0.65f);
				// Clicks go to the parent of this list's object as OnFriendProfilePushed, with the
				// row's own objects as sender.
				Util.AddImageButtonMessage(icon, gameObject.transform.parent.gameObject, "OnFriendProfilePushed", UIButtonMessage.Trigger.OnClick);
				
				// アイコン
				if(item.Icon != null)
				{	// テクスチャがある
					UITexture pic_icon = Util.CreateGameObject("Icon", icon.gameObject).AddComponent<UITexture>();
					pic_icon.depth = mBaseDepth+1;
					pic_icon.transform.localPosition = Vector3.zero;
					pic_icon.transform.localScale = Vector3.one;
					pic_icon.mainTexture = item.Icon;
				}
				else
				{	// ない(男女どっちか？適当デフォ用アイコンを用意するかどっち)
				    string defIcon = "200";
				    // Ordinal, case-insensitive match; a null or unknown Gender matches neither,
				    // so it keeps the generic icon.
				    if(string.Compare("male", item.Gender, System.StringComparison.OrdinalIgnoreCase) == 0) {
					    defIcon = "175";
				    } else if(string.Compare("female", item.Gender, System.StringComparison.OrdinalIgnoreCase) == 0) {
					    defIcon = "199";
				    }
				    UISprite pic_icon = Util.CreateSprite("Icon", icon.gameObject, atlas);
				    Util.SetSpriteInfo(pic_icon, defIcon, mBaseDepth+1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
				}
				
			// 名前
			UILabel name = Util.CreateLabel("Name", board.gameObject, font);
			// Long names shrink to fit 200x35 instead of overflowing.
			Util.SetLabelInfo(name, item.Name, mBaseDepth+1, new Vector3(20f, 15f, 0f), 30, 0, 0, UIWidget.Pivot.Left);
			name.color = Def.DEFAULT_MESSAGE_COLOR;
			name.overflowMethod = UILabel.Overflow.ShrinkContent;
			name.SetDimensions(200, 35);
			
			// 累積スコア
			UILabel level = Util.CreateLabel("Level", board.gameObject, font);
			// Despite its name this label shows TotalScore through the localized format string.
			Util.SetLabelInfo(level, string.Format(Localization.Get("Ranking_AccumScoreFormat"), item.TotalScore), mBaseDepth+1, new Vector3(220f, -20f, 0f), 20, 0, 0, UIWidget.Pivot.Right);
			level.color = Def.DEFAULT_MESSAGE_COLOR;
			level.overflowMethod = UILabel.Overflow.ShrinkContent;
			level.SetDimensions(200, 25);
	}
	
	// リストアイテムを返す
	protected override List<FriendRankingItem> GetListItem()
	{
		JALTAROLog.I("mFriendRankingItems="+mFriendRankingItems.Count);
		return mFriendRankingItems;
	}
	
	// 指定した GameObject からリストのアイテムを探して返す
	public FriendRankingItem FindListItem(GameObject go)
	{
		// The index comes from the base lookup and is bounds-checked against this list before use.
		int index = FindListIndexOf(go);
		if( index < 0 || mFriendRankingItems.Count <= index )
		{
			return null;
		}
		return mFriendRankingItems[index];
	}
	
	// リストをクリアする
	public override void ClearList()
	{
		// Clears the base maps and destroys every row under mList at once, so a rebuild in the
		// same frame sees none of the old rows. mFriendRankingItems is kept for that rebuild.
		mMapItems.Clear();
		mItems.Clear();
		
		UIDragScrollView[] items = mList.GetComponentsInChildren<UIDragScrollView>();
		foreach(UIDragScrollView item in items)
		{
			GameObject.DestroyImmediate(item.gameObject);
		}
	}

}
