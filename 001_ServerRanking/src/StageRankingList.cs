/*
 * Shows up to ten stage ranking entries in a horizontally scrolling list with a horizontal
 * scrollbar, each cell carrying a rank badge, a name, a score and an icon. Init copies the data
 * and positions the list, then the first Update frames run CHECK, SETUP and CONTENTS_SET once
 * each, creating the list, filling it through UpdateList and refreshing the scrollbars before
 * settling in MAIN. In LOGIN mode CreateItem remembers which cell belongs to the current player so
 * CenterOnMyself can scroll to it later. In NOLOGIN mode the scrollbar is hidden and cells show
 * the player's companion icon instead.
 */
using UnityEngine;

using System.Collections.Generic;

public class StageRankingList : ListBase <StageRankingData>
{
	public enum STATE {
		CHECK,
		SETUP,
		CONTENTS_SET,
		MAIN
	};
	public enum MODE {
		LOGIN,
		NOLOGIN
	};
	/// <summary>
	/// Starts at CHECK so the first Update builds the contents; each state advances one step per
	/// frame until MAIN, which does nothing further.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.CHECK);

	GameObject 					    mMyItem;
	/// <summary>
	/// Index of the player's own cell, set by CreateItem in LOGIN mode; it stays -1 otherwise and
	/// mMyItem stays null.
	/// </summary>
	int							    mMyItemIndex = -1;
	/// <summary>
	/// Number of entries Init copied, capped at 10.
	/// </summary>
	int 						    mMaxNum;
	List<StageRankingData>			mStageRankingItems = new List<StageRankingData>();
	/// <summary>
	/// Thickness of both scrollbar sprites; CreateScrollBar also uses it to offset the bar's
	/// vertical position.
	/// </summary>
	float							mScrollBarWidth = 14.0f;
	public MODE					    mode;

	GameMain mGame = SingletonMonoBehaviour<GameMain>.Instance;
	JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
	UIFont font = SDGraphics.LoadFont();

	public StageRankingList()
		:base()
	{

	}

	// Use this for initialization
	public override void Awake()
	{
	  	base.Awake();

	}

	public override void Start()
	{
		base.Start();

		// Entries run left to right, so the cell size from GetCellHeight serves as the per-entry
		// width in CenterOn and CenterOnMyself.
		movement = UIScrollView.Movement.Horizontal;
		SetClipSoftness(new Vector2(10, 0));
	}

	// Update is called once per frame
	public override void Update ()
	{
	  	base.Update();

		switch (mState.GetStatus())
		{
		case STATE.CHECK:
			CreateContents(gameObject, "Contents");
			mState.Reset(STATE.SETUP, true);
			break;
		case STATE.SETUP:
			UpdateList();

			mListScrollView.UpdateScrollbars(false);
			mState.Reset(STATE.CONTENTS_SET, true);				
			break;
		case STATE.CONTENTS_SET:		
			mState.Reset(STATE.MAIN, true);				
			break;			
		case STATE.MAIN:
			break;
		}
	}

	protected override int GetCellHeight()
	{
		return 200;
	}

	protected override void CreateContents(GameObject parent, string name)
	{
		JALTAROLog.V ("Window Rect:" + mWindowRect + " Center: " + mWindowRect.center);

		CreateList (parent, "List");
	}

	/// <summary>
	/// Needs to run before the Update that builds the contents, since CreateScrollBar and
	/// CreateItem read mWindowRect, mBaseDepth, mScrollBarWidth and mode. Only the first ten
	/// entries are kept: 25 entries give mMaxNum 10, 3 give 3, and an empty list gives none.
	/// </summary>
	public void Init(List<StageRankingData> rankingData, Rect rect, int baseDepth, float barWidth = 14.0f, MODE _mode = MODE.LOGIN, float yoffset = 0.0f)
	{
		mode = _mode;
		mWindowRect = rect;
		mBaseDepth = baseDepth;
		mScrollBarWidth = barWidth;

		mStageRankingItems.Clear ();
		mMaxNum = Mathf.Min (rankingData.Count, 10);
		for(int i = 0; i < mMaxNum; ++i){
			mStageRankingItems.Add (rankingData [i]);
		}

		// Vertical placement is rect.yMin minus half the height plus yoffset; for example yMin
		// -100, height 200 and yoffset 0 put the list at y -200.
		gameObject.transform.localPosition = new Vector3 (0.0f, rect.yMin - rect.height / 2.0f + yoffset, 0.0f);
	}

	/// <summary>
	/// Walks up from a touched object to the cell's UIDragScrollView and maps that cell back to its
	/// entry; returns null when no such parent exists or the cell is not found in the list.
	/// </summary>
	public StageRankingData GetRankingData(GameObject go)
	{
		UIDragScrollView ds = NGUITools.FindInParents<UIDragScrollView>(go);

		if (ds == null) 
		{
			return null;
		}

		int result = ListIndexOf(ds.gameObject);

		if (result < 0)
		{
			return null;
		}

		return mStageRankingItems[result];
	}

	protected override void CreateScrollBar(GameObject parent, string name)
	{
		base.CreateScrollBar(parent, name);

		mScroll.fillDirection = UIProgressBar.FillDirection.LeftToRight;
		// Puts the bar near the bottom edge: a window 400 high with a 14-wide bar gives y = -((400
		// - 14) / 2 - 5) = -188.
		mScroll.transform.localPosition = new Vector3(0.0f, -((mWindowRect.height - mScrollBarWidth) / 2.0f - 5.0f), 0.0f);

		UISprite fore = Util.CreateSprite ("Scroll_F", mScroll.gameObject, atlas);
		// Foreground draws one depth above the background, and both are stretched to the full
		// window width.
		Util.SetSpriteInfo (fore, "173", mBaseDepth + 5, Vector3.zero, Vector3.one, false);
		fore.type = UIBasicSprite.Type.Sliced;
		fore.width = (int)mWindowRect.width;
		fore.height = (int)mScrollBarWidth;
		
		UISprite back = Util.CreateSprite ("Scroll_B", mScroll.gameObject, atlas);
		Util.SetSpriteInfo (back, "174", mBaseDepth + 4, Vector3.zero, Vector3.one, false);
		back.type = UIBasicSprite.Type.Sliced;
		back.width = (int)mWindowRect.width;
		back.height = (int)mScrollBarWidth;
		
		mScroll.foregroundWidget = fore;
		mScroll.backgroundWidget = back;

		// NOLOGIN lists still build the bar but hide it.
		if (mode == MODE.NOLOGIN) {
			NGUITools.SetActive(mScroll.gameObject, false);
		}
	}
	
	protected override void CreateItem(GameObject go, int index, StageRankingData item, StageRankingData lastItem)
	{
		StageRankingData data = item;

		// Badge sprite by position: indices 0 to 2 each get their own sprite and every later index
		// shares the last one, so index 7 uses the fourth key.
		string[] rankingAtlas = {"159", "160", "161", "326"};
		string rankingAtlasKey = rankingAtlas[Mathf.Min(index, rankingAtlas.Length-1)];
		UISprite sp = Util.CreateSprite ("Status", go, atlas);
		Util.SetSpriteInfo (sp, rankingAtlasKey, mBaseDepth + 2, new Vector3 (0.0f, 35.0f, 0.0f), new Vector3 (0.9f, 0.9f, 1.0f), false);
		
		// Only the shared badge gets a drawn number, showing the 1-based rank, so index 3 shows 4.
		if (index > 2) {
			NumberImageString rankingNumImg = Util.CreateGameObject("Number", sp.gameObject).AddComponent<NumberImageString>();
			rankingNumImg.Init(2, index + 1, mBaseDepth + 3, 0.5f, UIWidget.Pivot.Center, false, false, 0);
			rankingNumImg.transform.localPosition = new Vector3(-37, 38, 0);
			rankingNumImg.SetColor(Def.DEFAULT_MESSAGE_COLOR);
		}

		JALTAROLog.I(string.Format("User {0} => {1}", index, data.dispname));

		UILabel label = Util.CreateLabel("Name", go, font);
		Util.SetLabelInfo (label, data.dispname, mBaseDepth + 1, new Vector3 (0.0f, -45.0f, 0.0f), 22, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(label);
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		label.SetDimensions (180, 30);

		label = Util.CreateLabel("Score", go, font);
		Util.SetLabelInfo (label, ""+data.clrscore, mBaseDepth + 1, new Vector3 (0.0f, -70.0f, 0.0f), 24, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(label);
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		label.SetDimensions (180, 20);

		if (mode == MODE.LOGIN) {

			Texture2D icon;
			string gender;
			
			// Matched by uuid; the player's own cell uses their own icon and gender and is
			// remembered for CenterOnMyself. If several entries share that uuid, the last one
			// built wins.
			if (string.Compare(data.uuid, mGame.mPlayer.UUID) == 0) {
				icon = mGame.mPlayer.Icon;
			 	gender = mGame.mOptions.Gender;

				mMyItem = go;
				mMyItemIndex = index;
			}
			else {
				MyFriend mf;
				// Known friends supply icon and gender; anyone else gets no icon and a gender
				// matching neither male nor female, so the default sprite key below is used.
				if (mGame.mOptions.Friends.TryGetValue(data.uuid, out mf)) {
					icon = mf.Icon;
					gender = mf.Gender;
				} else {
					icon = null;
					gender = "other";
				}
			}
			
			// Without a texture, a placeholder sprite is picked by gender, compared
			// case-insensitively, with a third sprite for any other value.
			if (icon == null) {
				string atlasKey = "200";
				if (string.Compare("male", gender, System.StringComparison.OrdinalIgnoreCase) == 0) {
					atlasKey = "175";
				} else if (string.Compare("female", gender, System.StringComparison.OrdinalIgnoreCase) == 0) {
					atlasKey = "199";
				}
				sp = Util.CreateSprite ("Icon", go, atlas);
				Util.SetSpriteInfo (sp, atlasKey, mBaseDepth + 1, new Vector3 (0.0f, 35.0f, 0.0f), new Vector3 (0.9f, 0.9f, 1.0f), false);
			} else {
				UITexture utex = Util.CreateGameObject("Icon", go).AddComponent<UITexture>();
				utex.depth = mBaseDepth + 1;
				utex.transform.localPosition = new Vector3 (0.0f, 35.0f, 0.0f);
				utex.transform.localScale = new Vector3 (0.9f, 0.9f, 1.0f);
				utex.mainTexture = icon;
			}
		} else {
			// NOLOGIN cells show the current player's companion icon rather than one per entry.
			short companionID = mGame.mPlayer.CompanionID;
			JALTAROImage cAtlas = SDGraphics.LoadImage(Res.GetCompanionAtrasType(companionID));
			sp = Util.CreateSprite("PartnerIcon", go, cAtlas);
			Util.SetSpriteInfo(sp, mGame.mCompanionData[companionID].iconName, mBaseDepth+1, new Vector3 (0.0f, 35.0f, 0.0f), Vector3.one, false);
			sp.SetDimensions(100, 100);
		}
	}

	void CenterOn(GameObject center)
	{

		if (center == null)
		{
			return;
		}
		
		// Skips centering when all entries fit the window width; for example 3 entries × 200 = 600
		// against a 640-wide window does nothing.
		if ((GetCellHeight() * mStageRankingItems.Count) <= mWindowRect.width)
		{
			return;
		}

		mCenterOnChild.CenterOn(center.transform);
	}

	public void CenterOnMyself() {

		// No scroll is needed when the player's cell ends inside the window: index 2 reaches (2 +
		// 1) × 200 = 600. With no own cell, index -1 gives 0, so it returns at once.
		if ((mMyItemIndex + 1) * GetCellHeight() <= mWindowRect.width) {
			return;
		}

		CenterOn (mMyItem);
	}

	protected override List<StageRankingData> GetListItem()
	{
		return mStageRankingItems;
	}

	/// <summary>
	/// Same lookup as GetRankingData but through FindListIndexOf, with an extra upper bound check
	/// against the stored entries.
	/// </summary>
	public StageRankingData FindListItem(GameObject go)
	{
		int index = FindListIndexOf (go);
		
		if(index < 0 || mStageRankingItems.Count <= index)
			return null;
		
		return mStageRankingItems[index];
	}
}
