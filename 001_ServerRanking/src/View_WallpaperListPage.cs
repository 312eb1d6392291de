/*
 * Builds one page of up to six wallpaper thumbnails, in two rows of three, and slides it in or out
 * when the list changes page. Create only stores the data and the page's first index, which is the
 * page index times six. Start lays the thumbnails out relative to the screen, hangs a shelf frame
 * under each row and finally sets isInitEnd. PlayAnimOfPageIn waits for that flag, keeping the
 * thumbnails hidden meanwhile, then slides the page from one screen width away to x = 0.
 * PlayAnimOfPageOut slides the page off and destroys it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

public class View_WallpaperListPage : SelvanoLib.Unity.UIController
{
	public GameObject ThumbnailPrefab;
	public const int ThumbnailNumInPage = 6;
	const int ThumbnailLineNum = 2;
	const int ThumbnailColumNum = 3;
	const float MoveAnimTime = 0.5f;

	private UIRoot uiRoot;
	private bool isInitEnd = false;

	private ReadOnlyCollection<Wallpaper> dataList = null;
	private List<bool> isNewList = null;
	private View_WallpaperThumbnail[] thumbnailList = null;
	private int baseIdx;

	private Action<View_WallpaperThumbnail> didTapEvent;

	public static View_WallpaperListPage Create(Transform parent, ReadOnlyCollection<Wallpaper> _dataList, List<bool> _isNewList, int pageIdx, Action<View_WallpaperThumbnail> didTapThumbnail)
	{
		GameObject go = Instantiate(Resources.Load("UI/Wallpaper/View_WallpaperListPage")) as GameObject;
		go.name = "Page_" + pageIdx;
		go.transform.SetParent(parent, false);

		View_WallpaperListPage ui = go.GetComponent<View_WallpaperListPage>();
		ui.dataList = _dataList;
		ui.baseIdx = pageIdx * ThumbnailNumInPage;
		ui.didTapEvent = didTapThumbnail;
		ui.isNewList = _isNewList;
		return ui;
	}

	protected override void OnDestroy()
	{
		didTapEvent = null;
		base.OnDestroy();
	}

	// Use this for initialization
	IEnumerator Start()
	{
		while (dataList == null || isNewList == null) { yield return null; }

		int pageHeight = Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1 ? 1000 : 800;

		float screenWidth = SDGraphics.ScreenWidth;
		float screenHeight = Def.LONG_SIDE_SCREEN_SIZE;

		// The 40-unit side margin is split evenly: on a 640-wide screen each column gets 600/640/3
		// = 0.3125 and offsetX is 0.03125, so the middle column's centre lands at 0.5.
		float relativeWidth = (screenWidth -40f) / screenWidth / ThumbnailColumNum;
		float offsetX = 40f / screenWidth * 0.5f;

		float relativeHeight = (pageHeight + 20f) / screenHeight / ThumbnailLineNum;
		// The row offset is 35 percent of the height left over after the page, as a fraction of
		// the screen height.
		float offsetY = (screenHeight - pageHeight) * 0.35f / screenHeight;

		GameObject[] lineGoList = new GameObject[ThumbnailLineNum];
		thumbnailList = new View_WallpaperThumbnail[ThumbnailNumInPage];

		for (int i = 0; i < ThumbnailNumInPage; i++)
		{
			int rawNo = i % ThumbnailColumNum;
			int LineNo = i / ThumbnailColumNum;
			GameObject go = Instantiate(ThumbnailPrefab) as GameObject;
			go.transform.SetParent(this.transform, false);

			// The middle thumbnail of each row carries that row's shelf frame.
			if (rawNo == 1) { lineGoList[LineNo] = go; }
			View_WallpaperThumbnail view = go.GetComponent<View_WallpaperThumbnail>();
			// Slots past the end of the list get null data and become empty placeholders; missing
			// new flags count as false.
			view.Init(i
			          , (baseIdx + i) < dataList.Count ? dataList[baseIdx + i] : null
			          , new Vector2(offsetX + relativeWidth * rawNo + relativeWidth * 0.5f, offsetY + relativeHeight * LineNo)
			          , didTapEvent
					  , (baseIdx + i) < isNewList.Count ? isNewList[baseIdx + i] : false
			          );
			thumbnailList[i] = view;
		}

		// 棚のフレーム作成
		UnityEngine.Object prefab = Resources.Load("UI/Wallpaper/ShelfFrame");
		for (int i = ThumbnailLineNum - 1; i >= 0; i--)
		{
			GameObject shelf = Instantiate(prefab) as GameObject;
			shelf.transform.SetParent(lineGoList[i].transform, false);
		}

		RegistAtlasToSDGraphics();
		yield return null;

		if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
		{
			Vector3 pos = this.transform.localPosition;
			pos.y = -100f;
			this.transform.localPosition = pos;
		}

		InitButtons();

		isInitEnd = true;
	}

	public IEnumerator PlayAnimOfPageIn(bool bNextPage)
	{
		while (!isInitEnd)
		{
			DispThumbnails(false);
			yield return null;
		}

		IsEnableButtons = false;
		Vector3 prevPos = this.transform.localPosition;
		// Starts one screen width to the right for the next page or to the left for the previous
		// one, tweens x to 0 over MoveAnimTime, then sets it to exactly 0.
		this.transform.localPosition = new Vector3((bNextPage ? 1f : -1f) * SDGraphics.SafeArea.ScreenRect.width, prevPos.y, 0f);

		DispThumbnails(true);

		Hashtable param = new Hashtable();
		param["x"] = 0f;
		param["islocal"] = true;
		param["easetype"] = iTween.EaseType.linear;
		param["time"] = MoveAnimTime;
		iTween.MoveTo(this.gameObject, param);
		yield return new WaitForSeconds(MoveAnimTime);

		this.transform.localPosition = new Vector3(0f, prevPos.y, 0f);
		yield return new WaitForSeconds(0.1f);

		IsEnableButtons = true;
	}

	private void DispThumbnails(bool bDisp)
	{
		if (thumbnailList == null) { return; }

		foreach (View_WallpaperThumbnail item in thumbnailList)
		{
			if (item != null)
			{
				item.gameObject.SetActive(bDisp);
			}
		}
	}

	public void PlayAnimOfPageOut(bool bNextPage)
	{
		IsEnableButtons = false;

		Vector3 pos = this.transform.localPosition;
		this.transform.localPosition = new Vector3(0f, pos.y, 0f);

		StartCoroutine(PlayAnimOfPageOutEx(bNextPage));
	}

	IEnumerator PlayAnimOfPageOutEx(bool bNextPage)
	{
		Hashtable param = new Hashtable();
		param["x"] = (bNextPage ? -1f : 1f) * SDGraphics.SafeArea.ScreenRect.width;
		param["islocal"] = true;
		param["easetype"] = iTween.EaseType.linear;
		param["time"] = MoveAnimTime;
		iTween.MoveTo(this.gameObject, param);

		// Waits twice the slide time, so the page is destroyed 1 s after its move starts, which is
		// 0.5 s after the slide ends.
		yield return new WaitForSeconds(MoveAnimTime * 2f);

		Destroy(this.gameObject);
	}
}
