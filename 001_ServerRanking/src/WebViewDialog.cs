/*
 * Settings made before BuildDialog are kept in fields and applied when the frame and the
 * WebViewObject are built. The web view starts hidden and shows only through ShowWebview(true).
 * Native messages arrive in OnWebViewObjectCallback, which turns them into one PageMoved report
 * per load. The closed callback runs from OnCloseFinished after the base class's handling.
 */
using System;
using UnityEngine;

// A dialog showing one web page in a WebViewObject (help, terms, present code...). The owner waits for
// IsOpend, calls LoadURL, and hears each page load (first = started by LoadURL/Reload) and the close.
public class WebViewDialog : DialogBase
{
	public delegate void OnDialogClosed();
	public delegate void OnPageMoved(bool first, bool error);

	public enum EXTERNAL_SPAWN_MODE
	{
		NONE = 0,
		SPAWN_AT_OUT_OF_DOMAIN = 1,
		SPAWN_AT_OUT_OF_PAGE = 2,
	}

	public enum WEBVIEW_TYPE
	{
		NORMAL = 0,
		FULL,
	}

	public enum MODE
	{
		NORMAL = 0,
		EULA,
	}

	enum WEBVIEW_STATE
	{
		NONE,
		PROGRESS,
		ERROR,
	}

	public string Title { get; set; }
	public MODE mode { get; set; }
	public bool IsOpend { get; private set; }

	WebViewObject mWebViewObject;
	WEBVIEW_STATE mWebViewState;
	bool mLoadURLCall;
	OnDialogClosed mCallback;
	OnPageMoved mPageMovedCallback;
	EXTERNAL_SPAWN_MODE mSpawnMode = EXTERNAL_SPAWN_MODE.NONE;
	WEBVIEW_TYPE mWebViewType = WEBVIEW_TYPE.NORMAL;
	float mWebViewScale = 1f;
	int mTitleLabelSize = 38;
	bool mIOSBGTransparent = true;

	public override void BuildDialog()
	{
		// FULL picks XLARGE_SCREENFIT_W, every other type XXLARGE; a null Title becomes an empty
		// title.
		DIALOG_SIZE size = (mWebViewType == WEBVIEW_TYPE.FULL) ? DIALOG_SIZE.XLARGE_SCREENFIT_W : DIALOG_SIZE.XXLARGE;
		InitDialogFrame(size, DIALOG_STYLE.TITLED, Title ?? string.Empty);
		if (mTitleLabel != null)
		{
			mTitleLabel.fontSize = mTitleLabelSize;
		}
		CreateCancelButton("OnCancelPushed");

		GameObject go = Util.CreateGameObject("WebView", gameObject);
		mWebViewObject = go.AddComponent<WebViewObject>();
		mWebViewObject.Init(OnWebViewObjectCallback, mIOSBGTransparent);
		mWebViewObject.SetVisibility(false);
		mWebViewObject.SetExternalSpawnMode((int)mSpawnMode);
		// The page sits under the title header; FULL leaves only the header, scaled.
		int top = Mathf.FloorToInt(Util.ToDevY(120f * mWebViewScale));
		// Margins are in device pixels: top is 120 design units times the scale, so scale 1.5
		// gives ToDevY(180), floored; bottom keeps 120 units for NORMAL and is 0 for FULL.
		int bottom = (mWebViewType == WEBVIEW_TYPE.FULL) ? 0 : Mathf.FloorToInt(Util.ToDevY(120f));
		mWebViewObject.SetMargins(0, top, 0, bottom);
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}

	public void SetPageMovedCallback(OnPageMoved callback)
	{
		mPageMovedCallback = callback;
	}

	public void SetExternalSpawnMode(EXTERNAL_SPAWN_MODE spawnMode)
	{
		mSpawnMode = spawnMode;
		if (mWebViewObject != null)
		{
			mWebViewObject.SetExternalSpawnMode((int)spawnMode);
		}
	}

	public void SetWebViewType(WEBVIEW_TYPE type)
	{
		SetWebViewType(type, 1f);
	}

	/// <summary>
	/// Only stored: it changes the frame and margins only when set before BuildDialog.
	/// </summary>
	public void SetWebViewType(WEBVIEW_TYPE type, float scale)
	{
		mWebViewType = type;
		mWebViewScale = scale;
	}

	public void SetTitleLabelSize(int size)
	{
		mTitleLabelSize = size;
		if (mTitleLabel != null)
		{
			mTitleLabel.fontSize = size;
		}
	}

	public void SetIOSBGTransparent(bool transparent)
	{
		// Read by Init in BuildDialog, so a later call leaves an existing web view unchanged.
		mIOSBGTransparent = transparent;
	}

	public void LoadURL(string url)
	{
		// The next finished or failed load is reported as first. Resetting the state clears an
		// error from an earlier load. Without a web view, the owner hears first=true, error=true
		// at once.
		mLoadURLCall = true;
		mWebViewState = WEBVIEW_STATE.NONE;
		if (mWebViewObject != null)
		{
			mWebViewObject.LoadURL(url);
		}
		else
		{
			PageMoved(true, true);
		}
	}

	public void Reload()
	{
		mLoadURLCall = true;
		mWebViewState = WEBVIEW_STATE.NONE;
		if (mWebViewObject != null)
		{
			mWebViewObject.Reload();
		}
		else
		{
			PageMoved(true, true);
		}
	}

	public void ShowWebview(bool show)
	{
		if (mWebViewObject != null)
		{
			mWebViewObject.SetVisibility(show);
		}
	}

	void PageMoved(bool first, bool error)
	{
		if (mPageMovedCallback != null)
		{
			mPageMovedCallback(first, error);
		}
	}

	void OnWebViewObjectCallback(string message)
	{
		// Started only moves NONE to PROGRESS, so it never hides an error.
		if (message == "Webview_onPageStarted")
		{
			if (mWebViewState == WEBVIEW_STATE.NONE)
			{
				mWebViewState = WEBVIEW_STATE.PROGRESS;
			}
		}
		else if (message == "Webview_onPageFinished")
		{
			// After an error the matching finish is skipped, giving one report per load: LoadURL,
			// started, finished gives (true,false); a link followed afterwards gives
			// (false,false).
			if (mWebViewState != WEBVIEW_STATE.ERROR)
			{
				mWebViewState = WEBVIEW_STATE.NONE;
				PageMoved(mLoadURLCall, false);
				mLoadURLCall = false;
			}
		}
		else if (message == "Webview_onError")
		{
			// The state stays ERROR until LoadURL or Reload, so later finishes go unreported.
			mWebViewState = WEBVIEW_STATE.ERROR;
			PageMoved(mLoadURLCall, true);
			mLoadURLCall = false;
		}
		else if (message == "Webview_onClose")
		{
			// A close asked by the page is dropped, not queued, while the dialog is busy.
			if (!GetBusy())
			{
				Close();
			}
		}
	}

	public override void OnOpenFinished()
	{
		base.OnOpenFinished();
		IsOpend = true;
	}

	public override void Close()
	{
		ShowWebview(false);
		IsOpend = false;
		base.Close();
	}

	public override void OnCloseFinished()
	{
		base.OnCloseFinished();
		if (mCallback != null)
		{
			mCallback();
		}
	}

	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		// While GetBusy is true no sound plays and Close is not repeated.
		if (GetBusy())
		{
			return;
		}
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
		Close();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		mWebViewObject = null;
	}
}
