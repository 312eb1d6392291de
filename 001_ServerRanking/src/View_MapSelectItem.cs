/*
 * Builds and fills one row of the map select list. Create instantiates the prefab that matches the
 * item's status under the list's row object, calls Init, and moves Lock and NoReached rows 40
 * units left. Init stores the item, depth and tap callback and, for Active rows, sets up the
 * stage-number image. The Start coroutine then waits for Item, adds the base depth to every child
 * widget, and fills labels and sprites from GameMain's map page data at index Kind - 1. DidTapIcon
 * passes this view to the callback when one is set.
 */
using System;
using System.Collections;
using UnityEngine;
using SelvanoLib.Unity;

public class View_MapSelectItem : UIController
{
	public MapSelectListItem Item;

	private int mBaseDepth;

	private Action<View_MapSelectItem> mDidTapEvent;

	public UIImageButton mGoButton;
	public UILabel mMapName;
	public UISprite mCharacter;
	public UISprite mRainbow;
	public NumberImageString mStageNumber;
	public UILabel mStarNum;
	public UISprite mPresent;
	public UISprite mClear;
	public GameObject mOutDispOffGroup;

	public static View_MapSelectItem Create(GameObject parent, MapSelectListItem item, int baseDepth, int cellHeight
		, GameObject itemPrefab_Lock, GameObject itemPrefab_NoReached, GameObject itemPrefab_Active, Action<View_MapSelectItem> didTap)
	{
		GameObject gameObject = null;
		switch (item.Status)
		{
		case MapSelectListItem.MapStatus.Lock:
			gameObject = (UnityEngine.Object.Instantiate(itemPrefab_Lock) as GameObject);
			break;
		case MapSelectListItem.MapStatus.NoReached:
			gameObject = (UnityEngine.Object.Instantiate(itemPrefab_NoReached) as GameObject);
			break;
		case MapSelectListItem.MapStatus.Active:
			gameObject = (UnityEngine.Object.Instantiate(itemPrefab_Active) as GameObject);
			break;
		}
		gameObject.transform.SetParent(parent.transform, false);
		View_MapSelectItem component = gameObject.GetComponent<View_MapSelectItem>();
		component.Init(parent, item, baseDepth, cellHeight, didTap);
		// Lock and NoReached rows sit 40 units to the left of Active rows.
		if (item.Status != MapSelectListItem.MapStatus.Active)
		{
			Vector3 localPosition = gameObject.transform.localPosition;
			localPosition.x -= 40f;
			gameObject.transform.localPosition = localPosition;
		}
		return component;
	}

	public void Init(GameObject itemGO, MapSelectListItem item, int baseDepth, int cellHeight, Action<View_MapSelectItem> didTap)
	{
		this.Item = item;
		this.mDidTapEvent = didTap;
		this.mBaseDepth = baseDepth;
		if (this.Item.Status == MapSelectListItem.MapStatus.Active)
		{
			float scale = 1.05f;
			// A Kind of 100 or more shrinks the number: 1.05 × 0.85 = 0.8925.
			if (this.Item.Kind >= 100)
			{
				scale *= 0.85f;
			}
			// Drawn at base depth + 3.
			this.mStageNumber.Init(3, this.Item.Kind, this.mBaseDepth + 3, scale, UIWidget.Pivot.Center, false, false, 0);
			this.mStageNumber.SetColor(new Color(0.36078432f, 0.25490198f, 0.2f, 1f));
		}
	}

	public IEnumerator Start()
	{
		// Item is set by Init, so filling the row waits until Init has run.
		while (this.Item == null)
		{
			yield return null;
		}
		RegistAtlasToSDGraphics();
		this.InitDisp();
		yield break;
	}

	private void InitDisp()
	{
		UIWidget[] componentsInChildren = base.GetComponentsInChildren<UIWidget>();
		UIWidget[] array = componentsInChildren;
		for (int i = 0; i < array.Length; i++)
		{
			UIWidget uiwidget = array[i];
			uiwidget.depth += this.mBaseDepth;
		}
		switch (this.Item.Status)
		{
		case MapSelectListItem.MapStatus.Active:
			InitActiveMap();
			break;
		case MapSelectListItem.MapStatus.Lock:
			InitLock();
			break;
		case MapSelectListItem.MapStatus.NoReached:
			InitNotReached();
			break;
		}
	}

	private void InitActiveMap()
	{
		// Kind is 1-based: Kind 1 reads mMapPageData[0].
		MapPageData mapPageData = GameMain.Instance.mMapPageData[this.Item.Kind - 1];
		this.mMapName.text = mapPageData.mapTitle;
		// The rainbow shows once the stars collected on this map reach its maximum.
		NGUITools.SetActive(this.mRainbow.gameObject, GameMain.Instance.mPlayer.GotMapStars(mapPageData) >= mapPageData.GetMaxStarNum());
		this.mStarNum.text = GameMain.Instance.mPlayer.GotMapStars(mapPageData) + "/" + mapPageData.GetMaxStarNum();
		// Sprite "20" when PlayableMaxLevel lies within this map's level range; otherwise "22" if
		// the road block reward at index Kind - 1 is complete, otherwise "21".
		if (mapPageData.startLevel <= GameMain.Instance.mPlayer.PlayableMaxLevel && mapPageData.endLevel >= GameMain.Instance.mPlayer.PlayableMaxLevel)
		{
			Util.SetSpriteImageName(this.mPresent, "20", Vector3.one, false);
		}
		else if (GameMain.Instance.mPlayer.IsCompleteRoadBlockReward(this.Item.Kind - 1))
		{
			Util.SetSpriteImageName(this.mPresent, "22", Vector3.one, false);
		}
		else
		{
			Util.SetSpriteImageName(this.mPresent, "21", Vector3.one, false);
		}
		Util.SetSpriteImageName(this.mCharacter, mapPageData.mapSelectChara.ToString(), Vector3.one, mapPageData.mapSelectCharaFlip);
		// The clear mark shows once ClearLevel reaches the map's roadBlockLevel.
		NGUITools.SetActive(this.mClear.gameObject, mapPageData.roadBlockLevel <= GameMain.Instance.mPlayer.ClearLevel);
		// Rows made without a tap callback hide their Go button.
		if (this.mDidTapEvent == null && this.mGoButton != null)
		{
			NGUITools.SetActive(this.mGoButton.gameObject, false);
		}
	}

	private void InitNotReached()
	{
		MapPageData mapPageData = GameMain.Instance.mMapPageData[this.Item.Kind - 1];
		// The label is 1-based: pageIndex 2 shows "Map 3".
		this.mMapName.text = "Map " + (mapPageData.pageIndex + 1);
		Util.SetSpriteImageName(this.mCharacter, mapPageData.mapSelectChara.ToString(), Vector3.one, mapPageData.mapSelectCharaFlip);
	}

	private void InitLock()
	{
		MapPageData mapPageData = GameMain.Instance.mMapPageData[this.Item.Kind - 1];
		this.mMapName.text = "Map " + (mapPageData.pageIndex + 1);
	}

	private void OnDestroy()
	{
		// Drops the item and callback references when the row is destroyed.
		this.Item = null;
		this.mDidTapEvent = null;
	}

	private void DidTapIcon()
	{
		if (this.mDidTapEvent != null)
		{
			this.mDidTapEvent.Invoke(this);
		}
	}
}
