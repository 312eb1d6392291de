/*
 * Builds and refreshes a reward board for the dungeon event. Create adds the component and Init
 * only stores the arguments. Start then waits for the dialog info, loads the font and calls
 * InitDisp, which builds the sprites, labels, front panel and reward list. The public Update
 * methods and getters read objects that InitDisp creates, so they only work after Start has run. A
 * tap on the wallpaper button reaches OnWallpaperButtonPushed by message and is passed on to the
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class View_DungeonReward : MonoBehaviour
{
	private JALTAROImage mEventAtlas;
	private SeasonEvent5DialogInfo mDialogInfo;
	private List<SeasonEvent5RewatdData> mRewardData;
	private int mFirstIndex;
	private int mCookieNum;
	/// <summary>
	/// When true, InitDisp disables touch on the reward list.
	/// </summary>
	private bool mStampFlag;
	/// <summary>
	/// Starting complete state. When false, InitDisp makes the matching icon fully transparent.
	/// </summary>
	private bool mCompPartner;
	private bool mCompWallpaper;
	/// <summary>
	/// Base NGUI depth. InitDisp stacks the board at +1, cookie board, description frame, arrow and
	/// list at +2, text, partner and button at +3, and complete icons at +4.
	/// </summary>
	private int mBaseDepth;
	
	private UIFont mFont;
	private UISprite mPartner;
	private UISprite mCockieBoard;
	private NumberImageString mCookieTotalNum;
	private UILabel mDesc;
	private GameObject mCompPartnerIconParent;
	private UISprite mCompPartnerIcon;
	private GameObject mCompWallpaperIconParent;
	private UISprite mCompWallpaperIcon;

	public SeasonEvent5RewardList RewardList { get; set; }
	/// <summary>
	/// Sorting order of the reward list's panel. The front panel uses this plus 10, so the partner,
	/// icons, button and arrow draw over the list.
	/// </summary>
	private readonly int LIST_SORTING_ODER = 205;

	/// <summary>
	/// Receives the tapped button's GameObject; null means taps are ignored.
	/// </summary>
	private System.Action<GameObject> mDidTapWallpaperEvent;

	/// <summary>
	/// Adds the component to a new child of parent and calls Init in the same call, so the board
	/// itself is only built later in Start.
	/// </summary>
	public static View_DungeonReward Create(
			GameObject parent,
			SeasonEvent5DialogInfo se5di,
			Event5SaveData e5sd,
			List<SeasonEvent5RewatdData> rwdData,
			int firstIndex,
			int cookieNum,
			bool stampFlag,
			bool compPartner,
			bool compWallpaper,
			JALTAROImage atlas,
			int baseDepth,
			System.Action<GameObject> mDidTapWallpaperEvent
		)
	{
		View_DungeonReward reward = Util.CreateGameObject("View_DungeonReward", parent).AddComponent<View_DungeonReward>();
		View_DungeonReward rewardComp = reward.GetComponent<View_DungeonReward>();
		rewardComp.Init(se5di, e5sd, rwdData, firstIndex, cookieNum, stampFlag, compPartner, compWallpaper, atlas, baseDepth, mDidTapWallpaperEvent);
		return rewardComp;
	}
	
	void OnDestroy()
	{
		mEventAtlas = null;
		mDialogInfo = null;
		mRewardData = null;
		mFont = null;
		mPartner = null;
		mCockieBoard = null;
		mCookieTotalNum = null;
		mDesc = null;
		mCompPartnerIconParent = null;
		mCompPartnerIcon = null;
		mCompWallpaperIconParent = null;
		mCompWallpaperIcon = null;
		RewardList = null;
		mDidTapWallpaperEvent = null;
	}

	/// <summary>
	/// Stores values only, with no UI work. The save data argument is accepted but not kept.
	/// </summary>
	public void Init(
			SeasonEvent5DialogInfo se5di,
			Event5SaveData e5sd,
			List<SeasonEvent5RewatdData> rwdData,
			int firstIndex,
			int cookieNum,
			bool stampFlag,
			bool compPartner,
			bool compWallpaper,
			JALTAROImage atlas,
			int baseDepth,
			System.Action<GameObject> mDidTapWallpaperEvent
		)
	{
		mDialogInfo = se5di;
		mRewardData = rwdData;
		mFirstIndex = firstIndex;
		mCookieNum = cookieNum;
		mStampFlag = stampFlag;
		mCompPartner = compPartner;
		mCompWallpaper = compWallpaper;
		mEventAtlas = atlas;
		mBaseDepth = baseDepth;
		this.mDidTapWallpaperEvent = mDidTapWallpaperEvent;
	}
	
	// <!-- create
	IEnumerator Start()
	{
		// Create has already called Init, so this loop exits at once. If the dialog info passed in
		// is null, the board is never built.
		while (mDialogInfo == null){  yield return null;  }
		mFont = SDGraphics.LoadFont();
		InitDisp(mCookieNum);
	}
	// create -->
	
	public void UpdateCookieNum(int cookieNum)
	{
		// Clamps the display, so for example 123456 shows as 99999.
		if (cookieNum > 99999)
		{
			cookieNum = 99999;
		}
		// mCookieTotalNum exists only after InitDisp, so calling this before Start has built the
		// board throws.
		mCookieTotalNum.SetNum(cookieNum);
	}
	
	public void UpdatePartnerImage(int cookieNum)
	{
		// Picks the sprite again from the current count, so the partner image changes once a
		// partner reward's threshold is reached.
		Util.SetSpriteImageName(mPartner, GetPartnerSpriteName(cookieNum), Vector3.one, false);
	}
	
	public void UpdateCompletePartnerIcon(bool completed)
	{
		// Resets to zero scale, then pops to full size over 0.2 s. When not completed, the icon
		// stays hidden at zero scale.
		mCompPartnerIconParent.transform.localScale = Vector3.zero;
		if (completed == true)
		{
			TweenUtil.ScaleTo(mCompPartnerIconParent, Vector3.one, iTween.EaseType.easeInOutSine, iTween.LoopType.none, 0.2f);
			// Undoes the transparency that InitDisp sets when the partner starts incomplete.
			mCompPartnerIcon.alpha = 1.0f;
		}
	}
	
	public void UpdateRewardDesc(int cookieNum)
	{
		mDesc.text = GetRewardDesc(cookieNum);
	}
	
	public void UpdateCompleteWallpaperIcon(bool completed)
	{
		// Same pop-in as the partner icon; an incomplete wallpaper icon stays at zero scale.
		mCompWallpaperIconParent.transform.localScale = Vector3.zero;
		if (completed == true)
		{
			TweenUtil.ScaleTo(mCompWallpaperIconParent, Vector3.one, iTween.EaseType.easeInOutSine, iTween.LoopType.none, 0.2f);
			mCompWallpaperIcon.alpha = 1.0f;
		}
	}
	
	public UISprite GetCookieBord()
	{
		return mCockieBoard;
	}
	
	public GameObject GetCookieRewardBord()
	{
		// RewardList is assigned in InitDisp, so this throws before the board is built.
		return RewardList.gameObject;
	}

	// <!-- privates
	
	/** Cookieに関するパートナー画像を取得 */
	private string GetPartnerSpriteName(int cookieNum)
	{
		// Walks i from 1 up to the last CookieList threshold and steps rewardIndex whenever i
		// equals the current entry's ClearCookieNum, so entries must be ascending with distinct
		// thresholds. Example: thresholds 3, 5, 8 with the partner at 5 and cookieNum 6 gives
		// "53"; cookieNum 4 gives "52".
		string spriteName = "52";
		int rewardIndex = 0;
		// An empty CookieList makes this index -1 and throws.
		for (int i = 1, num = mDialogInfo.DungeonReward.CookieList[mDialogInfo.DungeonReward.CookieList.Count-1].ClearCookieNum; i <= num; ++i)
		{
			if (mDialogInfo.DungeonReward.CookieList.Count <= rewardIndex) { break; } // ないとは思うが無限ループ防止
			CookieReward reward = mDialogInfo.DungeonReward.CookieList[rewardIndex];
			if (reward.ClearCookieNum == i)
			{
				if (mDialogInfo.RewardList.ContainsKey(reward.RewardID) &&
				    mDialogInfo.RewardList[reward.RewardID].IsPartner &&
				    cookieNum >= i)
				{
					spriteName = "53";
					break;
				}
				++rewardIndex;
			}
		}
		return spriteName;
	}

	/** Cookieに関する報酬の表示文字列 */
	private string GetRewardDesc(int cookieNum)
	{
		int mapIndex = 1;
		int rewardIndex = 0;
		for (int i = 1, num = mDialogInfo.DungeonReward.CookieList[mDialogInfo.DungeonReward.CookieList.Count-1].ClearCookieNum; i <= num; ++i)
		{
			if (mDialogInfo.DungeonReward.CookieList.Count <= rewardIndex) { break; } // ないとは思うが無限ループ防止
			// A map threshold is tested first, and only while mapIndex < Count, so the last
			// DungeonMapInfo entry never counts as a milestone. If a map and a reward share a
			// count, only the map is taken at that i.
			if (mapIndex < mDialogInfo.DungeonMapInfo.Count && mDialogInfo.DungeonMapInfo[mapIndex-1].ClearCookieNum == i)
			{
				if (cookieNum < i)
				{
					string returnStr = string.Empty;
					returnStr = string.Format(Localization.Get("SeasonEvent5_CookieReward_Desc_Start"), mDialogInfo.DungeonMapInfo[mapIndex-1].ClearCookieNum - cookieNum); // 解放するのに必要なクッキー枚数のみ
					// Reaching DungeonMapInfo[mapIndex-1] is shown as opening map mapIndex + 1.
					returnStr = returnStr + string.Format(Localization.Get("SeasonEvent5_CookieReward_Desc_End_Map"), mapIndex + 1);
					return returnStr;
				}
				++mapIndex;
			}
			else if (mDialogInfo.DungeonReward.CookieList[rewardIndex].ClearCookieNum == i)
			{
				if (cookieNum < i)
				{
					E2RewardData data = null;
					string returnStr = string.Empty;
					// A known reward shows its item name and count. Otherwise a positive medal
					// count shows medals, and with neither, an empty string is returned without
					// looking further.
					if (mDialogInfo.RewardList.TryGetValue(mDialogInfo.DungeonReward.CookieList[rewardIndex].RewardID, out data))
					{
						returnStr = string.Format(Localization.Get("SeasonEvent5_CookieReward_Desc_Start"),
							mDialogInfo.DungeonReward.CookieList[rewardIndex].ClearCookieNum - cookieNum); // 解放するのに必要なクッキー枚数のみ
						returnStr = returnStr + string.Format(Localization.Get("SeasonEvent5_CookieReward_Desc_End"),
						                                      data.GetItemName(), data.ItemNum);
					}
					else if (mDialogInfo.DungeonReward.CookieList[rewardIndex].GainMedalNum > 0)
					{
						returnStr = string.Format(Localization.Get("SeasonEvent5_CookieReward_Desc_Start"),
							mDialogInfo.DungeonReward.CookieList[rewardIndex].ClearCookieNum - cookieNum); // 解放するのに必要なクッキー枚数のみ
						returnStr = returnStr + string.Format(Localization.Get("SeasonEvent5_CookieReward_Desc_End"),
						                                      Localization.Get("Gift_Medal"), mDialogInfo.DungeonReward.CookieList[rewardIndex].GainMedalNum);
					}
					return returnStr;
				}
				++rewardIndex;
			}
		}
		// Reached when every milestone up to the last reward threshold is at or below cookieNum.
		return Localization.Get("SeasonEvent5_CookieReward_AllComplete");
	}

	/** 横幅取得（ヘルプの次へ矢印も含めに需要あり） */
	private int GetScrollViewWidth(bool intoarrow)
	{
		float width = 420;
		if (intoarrow)
		{
			// The width leaves room for an arrow, giving 403 instead of 420.
			return Mathf.FloorToInt(width - 17f); // 退避するので -17
		}
		
		return Mathf.FloorToInt(width);
	}

	/** 報酬ボードの表示作成 */
	private void InitDisp(int cookieNum)
	{
		// ボード（背面）
		UISprite board = Util.CreateSprite("RewardBoard", gameObject, mEventAtlas);
		Util.SetSpriteInfo(board, "55", mBaseDepth + 1, Vector3.zero, Vector3.one, false);
		// The board is a 640×170 sliced sprite, and every other board part is its child.
		board.SetDimensions(640, 170);
		board.type = UIBasicSprite.Type.Sliced;
		
		// クッキーボード
		mCockieBoard = Util.CreateSprite("CockieBoard", board.gameObject, mEventAtlas);
		Util.SetSpriteInfo(mCockieBoard, "54", mBaseDepth + 2, new Vector3(-5,75, 0), Vector3.one, false);
		
		// クッキー総数表示
		{
			GameObject go = Util.CreateGameObject("CockieNum", board.gameObject);
			NumberImageString num = go.AddComponent<NumberImageString>();
			num.Init(5, 0, mBaseDepth + 3, 0.8f, UIWidget.Pivot.Right, false, false, 0);
			num.transform.localPosition = new Vector3(78, 72, 0);
			num.SetColor(Def.DEFAULT_MESSAGE_COLOR);
			mCookieTotalNum = num;
			// Runs only after mCookieTotalNum is assigned on the line above.
			UpdateCookieNum(cookieNum);
		}
		
		// 報酬説明（文字）
		{
			UISprite sprite = Util.CreateSprite("DescBoard", board.gameObject, mEventAtlas);
			Util.SetSpriteInfo(sprite, "59", mBaseDepth + 2, new Vector3(87,-70, 0), Vector3.one, false);
			sprite.type = UIBasicSprite.Type.Sliced;
			sprite.SetDimensions(410, 40);
			
			mDesc = Util.CreateLabel("Desc", sprite.gameObject, mFont);
			Util.SetLabelInfo(mDesc, string.Empty, mBaseDepth + 3, Vector3.zero, 22, 0,0, UIWidget.Pivot.Center);
			mDesc.color = Color.white;
			// Long descriptions shrink to fit the 400×24 area instead of overflowing.
			mDesc.overflowMethod = UILabel.Overflow.ShrinkContent;
			mDesc.SetDimensions(400, 24);
			// Needs mDesc, which is created just above.
			UpdateRewardDesc(cookieNum);
		}
		
		// 前面のUIPanel作成
		UIPanel panel = Util.CreateGameObject("FrontUIPanel", board.gameObject).AddComponent<UIPanel>();
		// Places this panel above the list panel at 205, so the items added to it draw over the
		// scrolling rewards.
		panel.sortingOrder = LIST_SORTING_ODER + 10;
		panel.transform.localPosition = Vector3.zero;
		panel.depth = 0;

		// パートナー
		mPartner = Util.CreateSprite("Partner", panel.gameObject, mEventAtlas);
		Util.SetSpriteInfo(mPartner, GetPartnerSpriteName(cookieNum), mBaseDepth + 3, new Vector3(-230, 20, 0), Vector3.one, false);

		// パートナー完了フラグ
		{
			mCompPartnerIconParent = Util.CreateGameObject("CompleteIcon", panel.gameObject);
			mCompPartnerIconParent.transform.localPosition = new Vector3(-230, -52, 0);
			mCompPartnerIcon = Util.CreateSprite("CompleteIcon", mCompPartnerIconParent.gameObject, mEventAtlas);
			Util.SetSpriteInfo(mCompPartnerIcon, "80", mBaseDepth + 4, Vector3.zero, Vector3.one, false);
			// The icon is still created when incomplete but is transparent, so
			// UpdateCompletePartnerIcon can reveal it later.
			if (mCompPartner == false) { mCompPartnerIcon.alpha = 0f; }
		}

		// 壁紙ボタン
		{
			UIImageButton btn = Util.CreateJellyImageButton("WallpaperButton", panel.gameObject , mEventAtlas);
			Util.SetImageButtonInfo(btn, "60", "60", "60", mBaseDepth + 3, new Vector3(240, 82, 0), Vector3.one);
			// The click is delivered by method name, so OnWallpaperButtonPushed must stay public
			// with this exact name.
			Util.AddImageButtonMessage(btn, gameObject, "OnWallpaperButtonPushed", UIButtonMessage.Trigger.OnClick);

			mCompWallpaperIconParent = Util.CreateGameObject("CompleteIcon", panel.gameObject);
			mCompWallpaperIconParent.transform.localPosition = new Vector3(240, 53, 0);
			mCompWallpaperIcon = Util.CreateSprite("CompleteIcon", mCompWallpaperIconParent.gameObject, mEventAtlas);
			Util.SetSpriteInfo(mCompWallpaperIcon, "63", mBaseDepth + 4, Vector3.zero, Vector3.one, false);
			if (mCompWallpaper == false) { mCompWallpaperIcon.alpha = 0f; }
		}

		// 矢印
		UISprite arrow = Util.CreateSprite("Arrow", panel.gameObject, mEventAtlas);
		Util.SetSpriteInfo(arrow, "56", mBaseDepth + 2, new Vector3(308, 0, 0), Vector3.one, false);

		// 横4列の報酬
		Rect listRect = new Rect(0, 0, (float)GetScrollViewWidth(false), 210);
		GameObject contents = Util.CreateGameObject("Contents", gameObject);
		// The list is parented to this object rather than the board, so it is not a child of the
		// front panel.
		contents.transform.localPosition = new Vector3(76, 0, 0);
		RewardList = contents.AddComponent<SeasonEvent5RewardList>();
		RewardList.Init(mEventAtlas, mRewardData, mFirstIndex,
			listRect,
			mBaseDepth + 2,
			LIST_SORTING_ODER,
			0);
		// Sets sorting order and depth again after Init, so these fields hold these values
		// whatever Init did.
		RewardList.mSortingOrder = LIST_SORTING_ODER;
		RewardList.mListDepth = 0;

		if (mStampFlag == true)
		{
			// Stops touches on the list while the stamp flag is set.
			RewardList.EnableTouch(false); // 触れなくする
		}
	}

	public void OnWallpaperButtonPushed(GameObject go)
	{
		if(mDidTapWallpaperEvent != null)
		{
			// Forwards the tapped object to the callback given at creation.
			mDidTapWallpaperEvent(go);
		}
	}
	// privates -->
}
