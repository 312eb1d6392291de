/*
 * Builds a horizontal NGUI scroll list of season event rewards on top of ListBase. Init copies the
 * reward data, measures from the end of the list how many items fill the window width, and clamps
 * the first index to show and the next-reward index. Update then advances a one-way state
 * sequence: it creates the list container, and on a later call it lays out the items through
 * UpdateList. UpdateList places each item by icon width, attaches a "Next" marker to the next
 * unstamped reward and scrolls so that mFirstIndex starts the view. Stamp marks an item, moves the
 * marker along and returns a scroll width.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シーズンイベント　報酬リスト
/// </summary>
public class SeasonEvent3RewardList : ListBase<SeasonEvent3RewatdData>
{
	/// <summary>
	/// 状態
	/// </summary>
	public enum STATE
	{
		CHECK = 0,			// チェック中
		SETUP,				// セットアップ中　リストのアイテム作成指示
		CONTENTS_SET,		// セットアップされた
		MAIN
	}

	private GameMain mGame;
	// アトラス
	private JALTAROImage mAtlas;
	private JALTAROImage mAtlasHud;
	/// <summary>
	/// Starts in CHECK, and Update moves it CHECK → SETUP → CONTENTS_SET → MAIN and never back, so
	/// the items are built once.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.CHECK);
	private GameObject mMyItem = null;
	private int mMyItemIndex = -1;
	private int mMaxNum;
	/// <summary>
	/// Index of the item to show at the left edge; Init clamps it to the range 0..Count −
	/// mLastContentsNum.
	/// </summary>
	private int mFirstIndex;
	/// <summary>
	/// Number of items, counted from the end of the list, whose summed widths first reach the
	/// window width; Init and Stamp use it to stop short of the last screenful.
	/// </summary>
	private int mLastContentsNum;
	/// <summary>
	/// Only the partner width differs; sheet and normal items are both 70, so every item is 90 or
	/// 70 wide.
	/// </summary>
	private readonly float PARTNER_ICON_WIDTH = 90.0f;	// パートナー
	private readonly float SHEET_ICON_WIDTH = 70.0f;		// チケット
	private readonly float NORMAL_ICON_WIDTH = 70.0f;		// チケット
	private UISprite mNextSprite = null;
	// 出現にかかるプレートの数はこの星の数に依存する
	private int mNextIndex;
	private List<SeasonEvent3RewatdData> mRewardItems = new List<SeasonEvent3RewatdData>();
	private float mScrollBarWidth = 14.0f;
	private bool mEnableList = true;
	
	public SeasonEvent3RewardList()
	{

	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="atlas">アトラス</param>
	/// <param name="rewardData">表示したい報酬・ステージリスト</param>
	/// <param name="FirstIndex">先頭に表示したいリストアイテムのインデックスナンバー</param>
	/// <param name="rect">位置横幅として使う</param>
	/// <param name="baseDepth">depth</param>
	public void Init(JALTAROImage atlas, List<SeasonEvent3RewatdData> rewardData, int FirstIndex, Rect rect, int baseDepth, int sortingOrder, float barWidth = 14.0f)
	{
		mWindowRect = rect;
		mBaseDepth = baseDepth;
		mSortingOrder = sortingOrder;
		mScrollBarWidth = barWidth;

		mRewardItems.Clear();

		mNextIndex = FirstIndex;
		// Aims to show three items before the requested one, so that item is not flush against the
		// left edge.
		mFirstIndex = FirstIndex - 3;

		// 最初に表示するリストのナンバー (リストを後ろから読んでいて　そこから表示できる数を計算する)
		float width = 0.0f;
		// Walks the data backwards and sums widths until they reach rect.width. In a 300 wide
		// window of 70 wide items the sums are 70, 140, 210, 280 and 350, so mLastContentsNum
		// becomes 4. If the whole list fits, the loop ends without setting it and the earlier
		// value stays.
		for (int i = 0; i < rewardData.Count; i++ )
		{
			SeasonEvent3RewatdData reward = rewardData[rewardData.Count - 1 - i];
			// ギフトアイテムの種類によって、リストアイテムの大きさが変わる
			if (reward.giftkind == GiftKind.ACCESSORIES && reward.itemKind == 2)
			{
				width += PARTNER_ICON_WIDTH;
			}
			else if((int)reward.giftkind == 0 && reward.unlockIndex > 0)
			{
				width += SHEET_ICON_WIDTH;
			}
			else
			{
				width += NORMAL_ICON_WIDTH;
			}
			if (rect.width <= width)
			{
				mLastContentsNum = i;
				break;
			}
		}
		// 足りない分はプールで表示されてないリストを実体化して足す
		if (mFirstIndex > (rewardData.Count - mLastContentsNum))
		{
			// Keeps the first index out of the last screenful. With 10 items and mLastContentsNum
			// 4, FirstIndex 9 gives 6, which stays 6 because 10 − 4 = 6. FirstIndex 2 gives −1,
			// which the next check raises to 0.
			mFirstIndex = (rewardData.Count - mLastContentsNum);
		}
		// 足りない部分は後ろに報酬を足して出す
		if (mFirstIndex < 0)
		{
			mFirstIndex = 0;
		}
		// 自分のミッション番号から戻って大丈夫かをチェック
		if (mNextIndex < 0)
		{
			// mNextIndex is clamped to 0..Count−1 because UpdateList uses it to index both
			// mRewardItems and mItems.
			mNextIndex = 0;
		}
		if (mNextIndex > rewardData.Count - 1)
		{
			mNextIndex = rewardData.Count - 1;
		}
		
		mMaxNum = rewardData.Count;
		// リストパネルには最初のコンテンツ数の分のリストアイテムしか作成しない
		for (int n = 0; n < mMaxNum; n++)
		{
			// Copies every entry, not only the visible ones, so mRewardItems and the created item
			// objects share the same indices.
			mRewardItems.Add(rewardData[n]);
		}

		mGame = SingletonMonoBehaviour<GameMain>.Instance;
		mAtlas = atlas;
		mAtlasHud = SDGraphics.LoadImage(Res.IMAGE.HUD);
	}

	/// <summary>
	/// タッチ無効化
	/// </summary>
	/// <param name="enable">true で 有効　false で無効</param>
	public void EnableTouch(bool enable)
	{
		mEnableList = enable;
		if (mListScrollView != null)
		{
			mListScrollView.enabled = enable;
		}
	}

	public override void UpdateList()
	{
		ClearList();

		SeasonEvent3RewatdData[] array = GetListItem().ToArray();
		int index = 0;
		BoxCollider col = null;

		// pos is each item's centre, and the step between two items is half of each one's width; a
		// partner followed by a normal item moves 45 + 35 = 80.
		Vector3 pos = new Vector3(0.0f, -5.0f, 0.0f);
		SeasonEvent3RewatdData lastItem = null;

		Vector3 adjustMove = new Vector3(0.0f, -5.0f, 0.0f);
		foreach (SeasonEvent3RewatdData item in array)
		{
			GameObject go = Util.CreateGameObject("Item" + index, mList.gameObject);

			// リストアイテム間の大きさを加味
			float cellWidth = 0.0f;
			if (lastItem != null)
			{
				// 一個前のリストアイテムの大きさ
				if (lastItem.giftkind == GiftKind.ACCESSORIES && lastItem.itemKind == 2)
				{
					cellWidth += PARTNER_ICON_WIDTH / 2.0f;
				}
				else if ((int)lastItem.giftkind == 0 && lastItem.unlockIndex > 0 && lastItem.bStamped == false)
				{
					cellWidth += SHEET_ICON_WIDTH / 2.0f;
				}
				else
				{
					cellWidth += NORMAL_ICON_WIDTH / 2.0f;
				}

				// 今追加するリストアイテムの大きさ
				if (item.giftkind == GiftKind.ACCESSORIES && item.itemKind == 2)
				{
					cellWidth += PARTNER_ICON_WIDTH / 2.0f;
				}
				else if ((int)item.giftkind == 0 && item.unlockIndex > 0)
				{
					cellWidth += SHEET_ICON_WIDTH / 2.0f;
				}
				else
				{
					cellWidth += NORMAL_ICON_WIDTH / 2.0f;
				}
				pos.x += cellWidth;
			}
			// Each item before mFirstIndex subtracts its full width from adjustMove, so the final
			// move shifts the view by their total; mFirstIndex 2 over two normal items gives −140.
			if (mFirstIndex > index)
			{
				if (item.giftkind == GiftKind.ACCESSORIES && item.itemKind == 2)
				{
					adjustMove.x -= PARTNER_ICON_WIDTH;
				}
				else if ((int)item.giftkind == 0 && item.unlockIndex > 0)
				{
					adjustMove.x -= SHEET_ICON_WIDTH;
				}
				else
				{
					adjustMove.x -= NORMAL_ICON_WIDTH;
				}
			}
			go.transform.localPosition = pos;

			// リストアイテム内全体で、スクロールのタッチ入力には反応させる
			UIDragScrollView drag = go.AddComponent<UIDragScrollView>();
			drag.scrollView = mListScrollView;

			// Registers the object in mItems and maps it to its index in mMapItems, so mItems[i]
			// matches mRewardItems[i], which the Next marker and Stamp rely on.
			mItems.Add(go);
			mMapItems.Add(go, index);
			CreateItem(go, index, item, lastItem);

			lastItem = item;

			NGUITools.AddWidgetCollider(go);
			col = go.GetComponent<BoxCollider>();
			col.size = new Vector3(col.size.x, col.size.y, 1.0f);
			col.center = new Vector3(col.center.x, col.center.y, -1.0f);

			index++;
		}

		// The marker is created only when the reward at mNextIndex is not yet stamped, and it is
		// parented to that item so it moves with it.
		if(mRewardItems[mNextIndex].bStamped == false)
		{
			// ※必要ないかも知れないが、誤解を招くかも知れないので、わざわざ見せるようにしている
			// 次回の獲得報酬箱
			mNextSprite = Util.CreateSprite("Next", mItems[mNextIndex],mAtlas);
			Util.SetSpriteInfo(mNextSprite, "211", mBaseDepth + 4, new Vector3(0.0f, 34.0f, 0.0f), new Vector3(0.9f, 0.9f, 1.0f), false, UIWidget.Pivot.Center);
		}

		// The scroll view is reset and its bar refreshed before OnScrollAdjust and MoveRelative,
		// so adjustMove is applied from the start position.
		mListScrollView.ResetPosition();
		mScroll.ForceUpdate();
		mListScrollView.UpdatePosition();

		OnScrollAdjust();	// 調整するためのリストサイズの変更をしてから、リストを開始位置に戻す。

		// スクロール出来ないリストの時は、足りない分の大きさを見えないリストアイテムで補っているので、最初は最後のリストアイテムが見えるように調整する
		mListScrollView.MoveRelative(adjustMove);

	}

	/// <summary>
	/// 開始
	/// </summary>
	public override void Start()
	{
		base.Start();

		// リストの移動方向
		movement = UIScrollView.Movement.Horizontal;	// 横方向に移動
		// リストの端切れを調整する値を調べるのだが、横方向の移動だと縦方向の端切れを調整する値になってしまうので、これはやらない
		SetClipSoftness((new Vector2(0.0f, 0.0f)));
	}

	/// <summary>
	/// 更新
	/// </summary>
	public override void Update()
	{
		base.Update();
		
		switch (mState.GetStatus())
		{
		case STATE.CHECK:
			// Only the container is created here. The items are built in SETUP on a later Update,
			// and the touch setting from EnableTouch is applied to the scroll view at that point.
			CreateContents(gameObject, "Contents");
			mState.Reset(STATE.SETUP, true);
			break;
			
		case STATE.SETUP:
			UpdateList();
			mListScrollView.UpdateScrollbars(false);
			mListScrollView.enabled = mEnableList;
			mState.Reset(STATE.CONTENTS_SET, true);
			break;
			
		case STATE.CONTENTS_SET:
			mState.Reset(STATE.MAIN, true);
			break;
			
		case STATE.MAIN:
			break;
		}
	}
	
	/// <summary>
	/// リスト用
	/// </summary>
	/// <returns>リストアイテムの大きさ 60</returns>
	protected override int GetCellHeight()
	{
		return 60;
	}

	protected override void CreateContents(GameObject parent, string name)
	{
		CreateList(parent, "List");
		mListScrollView.restrictWithinPanel = true;	// 今回実は使ってない気はする
		mCenterOnChild.enabled = false;
		mListScrollView.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;
	}
	
	private SeasonEvent3RewatdData GetSeasonEventRewardData(GameObject go)
	{
		// ドラッグスクロールの親が、リストアイテム本体（1タッチで反応したらできるだけパフォーマンスいいはず）
		UIDragScrollView drag = NGUITools.FindInParents<UIDragScrollView>(go);
		if (drag == null)
		{
			return null;
		}
		int index = ListIndexOf(drag.gameObject);
		if (index < 0)
		{
			return null;
		}
		
		return mRewardItems[index];
	}



	/// <summary>
	/// スクロールバー作成
	/// </summary>
	/// <param name="parent">親</param>
	/// <param name="name">名前</param>
	protected override void CreateScrollBar(GameObject parent, string name)
	{
		base.CreateScrollBar(parent, name);
		
		// スクロールバーの伸び方(横方向の為)
		mScroll.fillDirection = UIProgressBar.FillDirection.LeftToRight;

		// スクロールバーを座標調整
		mScroll.transform.localPosition = new Vector3(0.0f, -((mWindowRect.height - mScrollBarWidth) / 2.0f - 5.0f), 0.0f);
	}
	
	/// <summary>
	/// リストアイテム作成
	/// </summary>
	/// <param name="go">リストアイテムの原型</param>
	/// <param name="index">リストの先頭(左)から何番目のアイテムか</param>
	/// <param name="data">ステージ・報酬の情報</param>
	/// <param name="lastItem">一つ前のステージ・報酬の情報</param>
	protected override void CreateItem(GameObject go, int index, SeasonEvent3RewatdData data, SeasonEvent3RewatdData lastItem)
	{
		// 報酬箱
		string name;
		string imageName;
		if (mGame.Gift.IsPartner((int)data.giftkind, (int)data.itemKind))
		{
			// Partner rewards get an image name built from a base number plus partnerIndex. Other
			// rewards take their image name from the gift lookup, and the item name it outputs is
			// not used.
			imageName = "" + (181 + data.partnerIndex);
		}
		else
		{
			mGame.Gift.GetItemName((int)data.giftkind, (int)data.itemKind, data.itemId, data.itemNum, out name, out imageName);
		}

		View_TreasuewRewardListItem item = go.AddComponent<View_TreasuewRewardListItem>();
		// index + 1 is the item's 1-based position in the list.
		item.Init(data, (index+1), mBaseDepth, mAtlas, mAtlasHud, imageName);
	}

	/// <summary>
	/// リストセット
	/// </summary>
	/// <returns>報酬・ステージのリスト</returns>
	protected override List<SeasonEvent3RewatdData> GetListItem()
	{
		return mRewardItems;
	}

	/// <summary>
	/// リストアイテム探し
	/// </summary>
	/// <param name="go">見つけたいo(リストアイテム)</param>
	/// <returns>報酬情報がセットされたリストアイテム</returns>
	private SeasonEvent3RewatdData FindListItem(GameObject go)
	{
		int index = FindListIndexOf(go);
		if (index < 0 || mRewardItems.Count <= index)
		{
			return null;
		}
		
		return mRewardItems[index];
	}

	/// <summary>
	/// センターに持ってく
	/// </summary>
	/// <param name="center">センターに持ってきたいリストアイテム</param>
	private void CenterOn(GameObject center)					// CenterOnChild 使ってる
	{
		if (center == null)
		{
			return;
		}
		// At 60 per item, five items fit a 300 wide window (5 × 60 = 300), so centring is skipped
		// whenever every item fits.
		if (this.GetCellHeight() * this.mRewardItems.Count <= mWindowRect.width)
		{
			return;
		}
		mCenterOnChild.CenterOn(center.transform);
	}
	
	/// <summary>
	/// 基本いらないけど、リストそのものが表示される順番が逆だったらやってもいいかも知れない
	/// </summary>
	private void CenterOnMyself()
	{
		// ずっと0とかもありうる
		if ((mMyItemIndex + 1) * GetCellHeight() <= mWindowRect.width)
		{
			return;
		}
		CenterOn(mMyItem);
	}
	
	/// <summary>
	/// 次回進行入力（ワントラックで実行）
	/// </summary>
	public float Stamp(int index)
	{
		// Shows the stamp on the item at index. The Next marker then moves to index + 1, or is
		// hidden if that was the last reward; mNextIndex changes only when the marker exists.
		GameObject go = mItems[index];
		View_TreasuewRewardListItem item = go.GetComponent<View_TreasuewRewardListItem>();
		item.Stamp((index + 1), mBaseDepth, mAtlas, mAtlasHud);

		if (mNextSprite != null)
		{
			// 親子付けを変える
			mNextIndex = index + 1;
			if (mRewardItems.Count > mNextIndex)
			{
				mNextSprite.gameObject.transform.SetParent(mItems[mNextIndex].transform, false);
			}
			else
			{
				NGUITools.SetActive(mNextSprite.gameObject, false);
			}
		}

		// スタンプで移動する。Parent Alignment (Base) が Left Justifyなのでそこから足した大きさだけ移動する。
		float adjust = 0.0f;
		// Only stamps from the fourth item up to a stop point near the end return a width; with 10
		// items and mLastContentsNum 4 that is index 3..8. The width is that of the item three
		// places back, which matches the three-item lead Init uses for mFirstIndex.
		if (index >= 3 && index < (mItems.Count - (mLastContentsNum - 3)))
		{
			adjust = NORMAL_ICON_WIDTH;

			SeasonEvent3RewatdData reward = mRewardItems[index - 3];
			if (reward.giftkind == GiftKind.ACCESSORIES && reward.itemKind == 2)
			{
				adjust = PARTNER_ICON_WIDTH;
			}
			else if ((int)reward.giftkind == 0 && reward.unlockIndex > 0)
			{
				adjust = SHEET_ICON_WIDTH;
			}
		}
		return adjust;
	}

	/// <summary>
	/// リストスクロール指定
	/// </summary>
	/// <param name="moveX">横方向の移動量</param>
	public void Scroll(float moveX)
	{
		// Moves the list content sideways only, by moveX in the list's local units.
		mListScrollView.MoveRelative(new Vector3(moveX, 0.0f, 0.0f));
	}
}
