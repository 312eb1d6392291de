/*
 * Presents the wallpaper collection as pages of thumbnails inside a dialog and routes the user's
 * choices to outside handlers. Create stores the list, its parallel new-flag list and the page
 * count. Start builds the first page and plays the open animation, then enables buttons only once
 * OpenDialogEvent reports back. A thumbnail tap goes through DownloadImgEvent and, if the image is
 * available, opens Dialog_WallpaperDetail. Save requests from that dialog come back here and go to
 * SaveToDeviceEvent, with at most one save running at a time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

public class Dialog_WallpaperList : SelvanoLib.Unity.UIController
{
	public Transform ThumbnailAnchor;

	public Action<Wallpaper, Action<bool>> DownloadImgEvent = null;
	public Action<Wallpaper, Action<bool>> SaveToDeviceEvent = null;
	public Action<Action<bool>> OpenDialogEvent = null;
	/// <summary>
	/// Holds the completion callback of the current save; each place here that reports a result
	/// invokes it and then nulls it, so a later report finds nothing to call.
	/// </summary>
	public Action<bool> DidSaveToDeviceCloseEvent = null;

	private DialogBase dialog;
	private UIRoot uiRoot;
	private View_WallpaperListPage uiNowPage;
	private ReadOnlyCollection<Wallpaper> dataList;
	private List<bool> isNewList;
	private int nowPageIdx;
	private int pageLength;

	/// <summary>
	/// True while SaveToDeviceEvent is outstanding; a second Save request during that time is
	/// refused with false.
	/// </summary>
	private bool isDeviceSaveing = false;

	public static Dialog_WallpaperList Create(GameObject parent, ReadOnlyCollection<Wallpaper> dataList, List<bool> isNewList, Action didClose)
	{
		GameObject go = Instantiate(Resources.Load("UI/Wallpaper/Dialog_WallpaperList")) as GameObject;
		go.transform.SetParent(parent.transform, false);

		Dialog_WallpaperList ui = go.GetComponent<Dialog_WallpaperList>();
		ui.Init(dataList, isNewList);

		ui.dialog = ui.gameObject.AddComponent<DialogBase>();
		ui.dialog.IsAutoDestroy = true;
		ui.dialog.IsAutoPlayAnim = false;
		ui.dialog.DidCloseFinishedEvent += a => didClose();
		ui.dialog.DidTapBackKeyEvent += a => { ui.DidTapClose(); };
		return ui;
	}

	protected override void OnDestroy()
	{
		uiRoot = null;
		uiNowPage = null;

		OpenDialogEvent = null;
		DownloadImgEvent = null;
		SaveToDeviceEvent = null;
		DidSaveToDeviceCloseEvent = null;
		base.OnDestroy();
	}

	public void Init(ReadOnlyCollection<Wallpaper> _dataList, List<bool> _isNewList)
	{
		dataList = _dataList;
		isNewList = _isNewList;
		nowPageIdx = 0;
		// Rounded up so a partial last page still counts: 13 wallpapers at 6 per page gives 2.17,
		// so 3 pages.
		pageLength = Mathf.CeilToInt((float)dataList.Count / (float)View_WallpaperListPage.ThumbnailNumInPage);
	}

	// Use this for initialization
	public IEnumerator Start()
	{
		while (dataList == null || isNewList == null) { yield return null; }

		InitDisp();
		IsEnableButtons = false;

		while (dialog == null) { yield return null; }

		dialog.WaitJellyAnim();
		while (!dialog.IsInitEnd)
		{
			dialog.WaitJellyAnim();
			yield return null;
		}
		dialog.Restart();

		while (dialog.IsPlayAnim)
		{
			yield return null;
		}

		OpenDialogEvent(bSuccess =>
		{
			if (IsDestroyed) { return; }
			IsEnableButtons = true;
		});
	}

	private void InitDisp()
	{
		InitButtons();
		InitLabels();
		InitSprites();
		InitAnchor();
		RegistAtlasToSDGraphics();

		SafeArea area = SDGraphics.SafeArea;
		uiRoot = NGUITools.FindInParents<UIRoot>(gameObject);
		Sprites["Pages"].SetAnchor(uiRoot.transform);

		uiNowPage = View_WallpaperListPage.Create(ThumbnailAnchor, dataList, isNewList, nowPageIdx, DidTapThumbnail);
		SetDispPageNum();

		// With a single page the cursors stay hidden, which also makes DidDragScreen ignore
		// swipes, because it checks that they are active.
		if (pageLength <= 1)
		{
			Buttons["CursorL"].gameObject.SetActive(false);
			Buttons["CursorR"].gameObject.SetActive(false);
		}
	}

	private void SetDispPageNum()
	{
		Labels["PageNum"].text = (pageLength > 1) ? string.Format("{0} / {1}", nowPageIdx + 1, pageLength) : "";
	}

	private void DidTapClose()
	{
		if (dialog == null) { return; }
		if (Buttons != null && !Buttons["Close"].GetComponent<Collider>().enabled) { return; }

		IsEnableButtons = false;
		dialog.Close();
	}

	public void DidDragScreen(float scrollAngle)
	{
		if (dialog == null) { return; }
		// A positive angle moves to the next page and anything else to the previous one, but only
		// while that cursor is shown and its collider enabled, so swipes are ignored during a page
		// change.
		if (scrollAngle > 0f)
		{
			if (Buttons != null && Buttons["CursorR"].gameObject.activeSelf && Buttons["CursorR"].GetComponent<Collider>().enabled)
			{
				DidTapCursorR();
			}
		}
		else
		{
			if (Buttons != null && Buttons["CursorL"].gameObject.activeSelf && Buttons["CursorL"].GetComponent<Collider>().enabled)
			{
				DidTapCursorL();
			}
		}
	}

	private void DidTapCursorR()
	{
		StartCoroutine(SelectPage((nowPageIdx + 1) % pageLength, true));
	}
	private void DidTapCursorL()
	{
		// Adding pageLength keeps the value non-negative before the modulo: from index 0 of 3
		// pages, (3 + 0 - 1) % 3 = 2; the right cursor likewise wraps from index 2 to 0.
		StartCoroutine(SelectPage((pageLength + nowPageIdx - 1) % pageLength, false));
	}

	private IEnumerator SelectPage(int newPageIdx, bool bNextPage)
	{
		// Out-of-range or same-page requests do nothing, which covers a single-page list where
		// both wraps land on the current index.
		if (newPageIdx < 0 || pageLength <= newPageIdx || nowPageIdx == newPageIdx) { yield break; }

		IsEnableButtons = false;
		int oldPageIdx = nowPageIdx;
		nowPageIdx = newPageIdx;
		JALTAROLog.I(string.Format("[Dialog_WallpaperList] Select Page : {0} => {1}", oldPageIdx, newPageIdx));

		SetDispPageNum();
		Buttons["CursorL"].gameObject.SetActive(false);
		Buttons["CursorR"].gameObject.SetActive(false);

		// The old page slides out and destroys itself, while the new one is created at once and
		// slides in from the opposite side; the cursors stay hidden until that slide-in finishes.
		View_WallpaperListPage oldPage = uiNowPage;
		oldPage.PlayAnimOfPageOut(bNextPage);
		uiNowPage = View_WallpaperListPage.Create(ThumbnailAnchor, dataList, isNewList, nowPageIdx, DidTapThumbnail);
		yield return StartCoroutine(uiNowPage.PlayAnimOfPageIn(bNextPage));

		Buttons["CursorL"].gameObject.SetActive(true);
		Buttons["CursorR"].gameObject.SetActive(true);
		IsEnableButtons = true;
	}

	private void DidTapThumbnail(View_WallpaperThumbnail view)
	{
		if (IsDestroyed) { return; }

		// Clears the flag in the shared list, so pages rebuilt later show the thumbnail without
		// the new mark.
		RemoveNewFlag(view);

		JALTAROLog.I("[Dialog_WallpaperList] DidTapThumbnail : " + view.name);
		IsEnableButtons = false;
		DownloadImgEvent(view.Data, bHaveImg =>
		{
			if (IsDestroyed) { return; }
			if (bHaveImg) { OpenDetailDialog(view.Data); }
			else { IsEnableButtons = true; }
		});
	}

	private void RemoveNewFlag(View_WallpaperThumbnail view)
	{
		for (int i = 0; i < dataList.Count; i++)
		{
			if (dataList[i].ID == view.Data.ID && i < isNewList.Count)
			{
				isNewList[i] = false;
			}
		}
	}

	private void OpenDetailDialog(Wallpaper data)
	{
		StartCoroutine(OpenDeteileDialogCoroutine(data));
	}

	IEnumerator OpenDeteileDialogCoroutine(Wallpaper data){
		Server.ManualConnecting = true;
		
		// Memory is reclaimed on both the managed and the Java side before the detail dialog loads
		// its texture, with ManualConnecting set for the duration.
		System.GC.Collect (10);
		yield return Resources.UnloadUnusedAssets ();
		
		using (AndroidJavaClass up = new AndroidJavaClass ("java.lang.System")) {
			up.CallStatic ("gc");
		}
		
		Server.ManualConnecting = false;

		Dialog_WallpaperDetail detail = Dialog_WallpaperDetail.Create(this.transform.parent, data, w =>
		{
			if (IsDestroyed) { return; }
			IsEnableButtons = true;
		});

		// A null result means the image could not be loaded; the error dialog re-enables the
		// buttons when it closes.
		if (detail == null)
		{
			OpenErrorDialog(Localization.Get("Generic_Error_Title"), Localization.Get("Wallpaper_LoadImage_Error_Desc"), () =>
			{
				IsEnableButtons = true;
			});
			yield break;
		}

		detail.DidTapSaveEvent += DidTapSave;
	}

	public void OpenErrorDialog(string title, string message, Action didCloseEvent)
	{
		Server.ManualConnecting = false;
		// Closing the error dialog also reports false to any pending save callback.
		ConfirmDialog cd = ConfirmDialog.Create(this.gameObject, 100, a =>
		{
			if (IsDestroyed) { return; }
			if (DidSaveToDeviceCloseEvent != null)
			{
				DidSaveToDeviceCloseEvent(false);
				DidSaveToDeviceCloseEvent = null;
			}
			didCloseEvent();
		});
		cd.Init(title, message, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
	}

	private void DidTapSave(Wallpaper data, Action<bool> didCloseEvent)
	{
		DidSaveToDeviceCloseEvent = didCloseEvent;

		if (IsDestroyed)
		{
			if (DidSaveToDeviceCloseEvent != null)
			{
				DidSaveToDeviceCloseEvent(false);
				DidSaveToDeviceCloseEvent = null;
			}
			return;
		}

		if (isDeviceSaveing)
		{
			if (DidSaveToDeviceCloseEvent != null)
			{
				DidSaveToDeviceCloseEvent(false);
				DidSaveToDeviceCloseEvent = null;
			}
			return;
		}

		// ManualConnecting and the busy flag are reset in the completion callback before the
		// destroyed check, so they are cleared even if the dialog is gone.
		Server.ManualConnecting = true;
		isDeviceSaveing = true;

		SaveToDeviceEvent(data, bSuccess =>
		{
			Server.ManualConnecting = false;
			isDeviceSaveing = false;

			if (IsDestroyed) { return; }
			// True is reported only when the confirmation dialog closes, and that is when the
			// detail dialog gets its buttons back.
			if (bSuccess)
			{
				ConfirmDialog cd = ConfirmDialog.Create(this.gameObject, 100);
				cd.Init(Localization.Get("Wallpaper_WriteStorage_Title"), Localization.Get("Wallpaper_WriteStorage_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
				cd.SetClosedCallback(c =>
				{
					if (DidSaveToDeviceCloseEvent != null)
					{
						DidSaveToDeviceCloseEvent(true);
						DidSaveToDeviceCloseEvent = null;
					}
				});
			}
		});
	}
}
