/*
 * Shows a list of notice pages in an embedded web view, one page for each open and close cycle of
 * the dialog. Init stores the pages, BuildDialog places the web view and hidden buttons, and
 * OnOpenFinished loads the current page URL. String messages sent back from the web view drive the
 * load state and the button layout. Close advances the page index, and OnCloseFinished then either
 * resets the base state for the next page, or reports viewing stats to ServerCram and runs the
 * closed callback. Buttons stay hidden while a page loads, and reappear once it finishes or five
 * seconds pass.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class NoticeDialog : DialogBase
{
	public enum STATE
	{
		MAIN,
		WAIT
	}

	public delegate void OnDialogClosed();

	public delegate void OnPageMoved(bool first, bool error);

	public enum WEBVIEW_STATE
	{
		NONE,
		PROGRESS,
		ERROR
	}

	private const float CLOSE_POS_Y = -1040f;

	private const string II_CHECK_ON = "299";

	private const string II_CHECK_OFF = "300";

	private const float BUTTON_TIMEOUT = 5f;

	/// <summary>
	/// MAIN accepts button input; WAIT makes the button handlers ignore it, and is entered through
	/// SetInputRejection or when the page asks to close.
	/// </summary>
	private StatusManager<NoticeDialog.STATE> mState = new StatusManager<NoticeDialog.STATE>(NoticeDialog.STATE.MAIN);

	/// <summary>
	/// PROGRESS runs from page-started until page-finished, ERROR follows a failed load, and NONE
	/// means idle, which is the only state in which close, JSON and detail messages are acted on.
	/// </summary>
	private NoticeDialog.WEBVIEW_STATE mWebViewState;

	/// <summary>
	/// Set by Reload and cleared when the page finishes, so Next and Cancel are ignored until the
	/// reloaded page arrives.
	/// </summary>
	private bool mReloadWait;

	private WebViewObject mWebViewObject;

	/// <summary>
	/// Marks that the next finish or error answers an explicit LoadURL or Reload; it becomes the
	/// first flag of OnWebViewPageMoved, so in-page navigation does not refresh the buttons.
	/// </summary>
	private bool mLoadURLCall;

	private List<InfoPageEntry> mInfoPages;

	/// <summary>
	/// Index into mInfoPages; a value of Count or more means every page has been shown.
	/// </summary>
	private int mPageIndex;

	private bool mNeedClearCache;

	private NoticeDialog.OnDialogClosed mCallback;

	private NoticeDialog.OnPageMoved mPageMovedCallback;

	private UIImageButton mCloseButton;

	private UIImageButton mNextButton;

	private UIImageButton mNotNeedTodayCheckButton;

	private UILabel mNotNeedTodayLabel;

	/// <summary>
	/// Deadline in realtimeSinceStartup seconds at which hidden buttons are forced back on; 0 means
	/// no deadline is pending.
	/// </summary>
	private float mButtonTimeout;

	private bool mClickDeepLink;

	private bool mClidkDetailLink;

	private bool mLookNewInfoPage;

	/// <summary>
	/// Message names sent by the web view; onJson, onDetail and onNotificationId are prefixes
	/// followed by a payload.
	/// </summary>
	private const string CB_Webview_onError = "Webview_onError";

	private const string CB_Webview_onClose = "Webview_onClose";

	private const string CB_Webview_onPageStarted = "Webview_onPageStarted";

	private const string CB_Webview_onPageFinished = "Webview_onPageFinished";

	private const string CB_Webview_onProgress = "Webview_onProgress";

	private const string CB_Webview_onJson = "Webview_onJson";

	private const string CB_Webview_onNotificationId = "Webview_onNotificationId";

	private const string CB_Webview_onDetail = "Webview_onDetail";

	/// <summary>
	/// The cram fields feed ServerCram.WebViewFinish: play time at Init, end status 1 for a deep
	/// link, display status 1 for a forced display, and the page index at the last close.
	/// </summary>
	private double cramStayTimeStart;

	private int cramEndStatus;

	private int cramDispStatus;

	private int cramLastClosePage;

	public string CurrentPageURL { get; private set; }

	public string DetailPageURL { get; private set; }

	public bool NoTodayChecked { get; private set; }

	public void Init(List<InfoPageEntry> pages, bool needClearCache, bool fromForceDisp = false)
	{
		JALTAROLog.I(string.Format("NoticeDialog:{0} {1}", (pages == null) ? 0 : pages.Count, needClearCache));
		this.mInfoPages = pages;
		this.mPageIndex = 0;
		// The "not needed today" box starts ticked.
		this.NoTodayChecked = true;
		this.mButtonTimeout = 0f;
		this.mNeedClearCache = needClearCache;
		this.mClickDeepLink = false;
		this.cramStayTimeStart = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalPlayTime;
		if (fromForceDisp)
		{
			this.cramDispStatus = 1;
		}
	}

	public override void Update()
	{
		base.Update();
		if (this.GetBusy())
		{
			this.mState.Update();
			return;
		}
		switch (this.mState.GetStatus())
		{
		case NoticeDialog.STATE.MAIN:
			break;
		case NoticeDialog.STATE.WAIT:
			break;
		}
		// Fallback for when the page-finished message never comes: five seconds after the buttons
		// were hidden they are shown again anyway.
		if (this.mButtonTimeout > 0f && Time.realtimeSinceStartup >= this.mButtonTimeout)
		{
			this.UpdateButton(true);
		}
		this.mState.Update();
	}

	private void OnDestroy()
	{
		this.mWebViewObject = null;
	}

	public override void BuildDialog()
	{
		JALTAROImage image = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage image2 = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont font = SDGraphics.LoadFont();
		UIImageButton uIImageButton = null;
		UILabel uILabel = null;
		string spriteName;
		string text = Localization.Get("Webview_Title");
		base.InitDialogFrame(DialogBase.DIALOG_SIZE.XXLARGE, DialogBase.DIALOG_STYLE.NONTITLED, string.Empty, 64f, "61");
		this.mTitleBoard = Util.CreateSprite("TitleBoard", base.gameObject, image2);
		Util.SetSpriteInfo(this.mTitleBoard, "181", this.mBaseDepth + 2, new Vector3(-80f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		uILabel = Util.CreateLabel("Title", base.gameObject, font);
		Util.SetLabelInfo(uILabel, string.Empty, this.mBaseDepth + 3, new Vector3(-50f, 0f, 0f), 38, 0, 0, UIWidget.Pivot.Center);
		Util.SetLabelText(uILabel, text);
		DialogBase.SetDialogLabelEffect(uILabel);
		uILabel.color = Color.white;
		uILabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		uILabel.SetDimensions(370, 38);
		this.mTitleLabel = uILabel;
		GameObject gameObject = Util.CreateGameObject("WebView", base.gameObject);
		// Design-unit layout of the web view: num is the downward offset of its centre, num2 its
		// width and num3 its height.
		float num = 458f;
		float num2 = 500f;
		float num3 = 805f;
		this.mWebViewObject = gameObject.AddComponent<WebViewObject>();
		// Every notification from the web view arrives as a string in OnWebViewObjectCallback.
		this.mWebViewObject.Init(new Action<string>(this.OnWebViewObjectCallback), true);
		// The view stays hidden until a caller uses ShowWebview.
		this.mWebViewObject.SetVisibility(false);
		if (this.mNeedClearCache)
		{
			JALTAROLog.I("NoticeDialog.clearCacheAll");
			this.mWebViewObject.ClearCacheAll();
		}
		this.mWebViewObject.SetExternalSpawnMode(2);
		// Margins are measured from the screen edges inward. For example, with a converted
		// half-width of 250 and the anchor at x 540 on a 1080-wide screen, left and right both
		// come out as 290.
		Vector3 vector = Camera.main.WorldToScreenPoint(gameObject.transform.position);
		float num4 = Util.ToDevX(num2) / 2f;
		float num5 = Util.ToDevX(num3) / 2f;
		// Screen y grows upward, so subtracting from Screen.height converts it to a top-down
		// coordinate before the centre is moved down by num.
		float num6 = (float)Screen.height - vector.y + Util.ToDevY(num);
		int left = Mathf.FloorToInt(vector.x - num4);
		int right = Mathf.FloorToInt((float)Screen.width - (vector.x + num4));
		int top = Mathf.FloorToInt(num6 - num5);
		int bottom = Mathf.FloorToInt((float)Screen.height - (num6 + num5));
		this.mWebViewObject.SetMargins(left, top, right, bottom);
		JALTAROLog.I(string.Format("@@@ NoticeDialog: ({0}x{1}) - ({2},{3}) - [{4},{5},{6},{7}]", new object[]
		{
			Screen.width,
			Screen.height,
			vector.x,
			vector.y,
			left,
			top,
			right,
			bottom
		}));
		uIImageButton = Util.CreateJellyImageButton("Checkbox", base.gameObject, image);
		spriteName = NoticeDialog.II_CHECK_OFF;
		Util.SetImageButtonInfo(uIImageButton, spriteName, spriteName, spriteName, this.mBaseDepth + 2, new Vector3(-180f, -920f, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnCheckboxPushed", UIButtonMessage.Trigger.OnClick);
		this.mNotNeedTodayCheckButton = uIImageButton;
		// All the buttons start hidden; UpdateButton decides which ones to show after a page
		// loads.
		NGUITools.SetActive(this.mNotNeedTodayCheckButton.gameObject, false);
		text = string.Format(Localization.Get("Webview_Checkbox_Desc"), new object[0]);
		uILabel = Util.CreateLabel("CheckBoxLabel", base.gameObject, font);
		Util.SetLabelInfo(uILabel, text, this.mBaseDepth + 3, Vector3.zero, 24, 0, 0, UIWidget.Pivot.Left);
		uILabel.gameObject.transform.localPosition = new Vector3(-130f, -920f, 0f);
		DialogBase.SetDialogLabelEffect(uILabel);
		this.mNotNeedTodayLabel = uILabel;
		NGUITools.SetActive(this.mNotNeedTodayLabel.gameObject, false);
		uIImageButton = Util.CreateJellyImageButton("ButtonCancel", base.gameObject, image2);
		spriteName = "7";
		Util.SetImageButtonInfo(uIImageButton, spriteName, spriteName, spriteName, this.mBaseDepth + 4, new Vector3(0f, -1040f, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
		this.mCloseButton = uIImageButton;
		NGUITools.SetActive(this.mCloseButton.gameObject, false);
		uIImageButton = Util.CreateJellyImageButton("ButtonNext", base.gameObject, image2);
		spriteName = "6";
		Util.SetImageButtonInfo(uIImageButton, spriteName, spriteName, spriteName, this.mBaseDepth + 5, new Vector3(0f, -1040f, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnNextPushed", UIButtonMessage.Trigger.OnClick);
		this.mNextButton = uIImageButton;
		NGUITools.SetActive(this.mNextButton.gameObject, false);
		// Swaps the unticked sprite set above for the ticked one, to match NoTodayChecked.
		this.UpdateCheckBox(this.NoTodayChecked);
	}

	/// <summary>
	/// toEnd jumps past the last page so IsAllDone becomes true. Otherwise the index advances only
	/// when no detail URL is pending, so opening or leaving a detail page keeps the same page
	/// index.
	/// </summary>
	private void GoPageIndex(bool toEnd = false)
	{
		if (toEnd)
		{
			this.mPageIndex = this.mInfoPages.Count;
		}
		else if (string.IsNullOrEmpty(this.DetailPageURL))
		{
			this.mPageIndex++;
		}
	}

	private bool IsLastPage()
	{
		// With three pages this is true at index 2; with an empty list it is true at once, because
		// Count - 1 is -1.
		return this.mPageIndex >= this.mInfoPages.Count - 1;
	}

	private bool IsAllDone()
	{
		return this.mPageIndex < 0 || this.mPageIndex >= this.mInfoPages.Count;
	}

	/// <summary>
	/// Shown after a load: a detail page offers only Close, the last page offers Close plus the
	/// checkbox, and any other page offers only Next. Hiding everything instead arms the
	/// five-second fallback.
	/// </summary>
	private void UpdateButton(bool enabled = true)
	{
		if (enabled)
		{
			if (!string.IsNullOrEmpty(this.DetailPageURL))
			{
				NGUITools.SetActive(this.mNextButton.gameObject, false);
				NGUITools.SetActive(this.mCloseButton.gameObject, true);
				NGUITools.SetActive(this.mNotNeedTodayCheckButton.gameObject, false);
				NGUITools.SetActive(this.mNotNeedTodayLabel.gameObject, false);
			}
			else if (this.IsLastPage())
			{
				NGUITools.SetActive(this.mNextButton.gameObject, false);
				NGUITools.SetActive(this.mCloseButton.gameObject, true);
				NGUITools.SetActive(this.mNotNeedTodayCheckButton.gameObject, true);
				NGUITools.SetActive(this.mNotNeedTodayLabel.gameObject, true);
			}
			else
			{
				NGUITools.SetActive(this.mNextButton.gameObject, true);
				NGUITools.SetActive(this.mCloseButton.gameObject, false);
				NGUITools.SetActive(this.mNotNeedTodayCheckButton.gameObject, false);
				NGUITools.SetActive(this.mNotNeedTodayLabel.gameObject, false);
			}
			this.mButtonTimeout = 0f;
		}
		else
		{
			NGUITools.SetActive(this.mCloseButton.gameObject, false);
			NGUITools.SetActive(this.mNextButton.gameObject, false);
			NGUITools.SetActive(this.mNotNeedTodayCheckButton.gameObject, false);
			NGUITools.SetActive(this.mNotNeedTodayLabel.gameObject, false);
			this.mButtonTimeout = Time.realtimeSinceStartup + 5f;
		}
	}

	private void UpdateCheckBox(bool isChecked)
	{
		if (this.mNotNeedTodayCheckButton == null)
		{
			return;
		}
		string spriteName;
		if (isChecked)
		{
			spriteName = NoticeDialog.II_CHECK_ON;
		}
		else
		{
			spriteName = NoticeDialog.II_CHECK_OFF;
		}
		Util.SetImageButtonGpathic(this.mNotNeedTodayCheckButton, spriteName, spriteName, spriteName);
	}

	/// <summary>
	/// The checkbox toggles only when the dialog is idle, in MAIN state, and not waiting on a load.
	/// </summary>
	private void OnCheckboxPushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != NoticeDialog.STATE.MAIN)
		{
			return;
		}
		if (this.IsWebBusy())
		{
			return;
		}
		this.NoTodayChecked = !this.NoTodayChecked;
		this.UpdateCheckBox(this.NoTodayChecked);
	}

	public void LoadURL(string url)
	{
		this.LoadURL(url, null);
	}

	public void LoadURL(string url, string fallback)
	{
		// Resets the load state before loading. With no web view, an error page move is reported
		// at once, so the buttons still appear.
		this.mLoadURLCall = true;
		this.mWebViewState = NoticeDialog.WEBVIEW_STATE.NONE;
		if (this.mWebViewObject != null)
		{
			this.mWebViewObject.LoadURL(url);
		}
		else
		{
			this.OnWebViewPageMoved(true, true);
		}
	}

	public void Reload()
	{
		if (this.mWebViewObject != null)
		{
			this.mLoadURLCall = true;
			this.mWebViewState = NoticeDialog.WEBVIEW_STATE.NONE;
			this.mReloadWait = true;
			this.mWebViewObject.Reload();
		}
		else
		{
			this.OnWebViewPageMoved(true, true);
		}
	}

	public void ShowWebview(bool show)
	{
		if (this.mWebViewObject != null)
		{
			this.mWebViewObject.SetVisibility(show);
		}
	}

	/// <summary>
	/// Busy only while a load is in progress or has failed and the fallback deadline has not
	/// passed; once it passes, input is allowed again even mid-load.
	/// </summary>
	private bool IsWebBusy()
	{
		if (this.mWebViewState == NoticeDialog.WEBVIEW_STATE.NONE)
		{
			return false;
		}
		if (this.mButtonTimeout > 0f && Time.realtimeSinceStartup < this.mButtonTimeout)
		{
			return true;
		}
		return false;
	}

	private void OnWebViewObjectCallback(string message)
	{
		// Exact message names are checked first and prefixed messages after them; payloads are cut
		// from the prefixed ones.
		if (string.Compare("Webview_onPageStarted", message) == 0)
		{
			if (this.mWebViewState == NoticeDialog.WEBVIEW_STATE.NONE)
			{
				JALTAROLog.I("### OnWebViewObjectCallback ::: OnPageStart");
				this.mWebViewState = NoticeDialog.WEBVIEW_STATE.PROGRESS;
			}
		}
		else if (string.Compare("Webview_onPageFinished", message) == 0)
		{
			if (this.mWebViewState == NoticeDialog.WEBVIEW_STATE.PROGRESS || this.mWebViewState == NoticeDialog.WEBVIEW_STATE.NONE)
			{
				JALTAROLog.I("### OnWebViewObjectCallback ::: OnPageFinish");
				// Calls the page's initWithUnity after each load, then lets the buttons refresh if
				// this load was explicitly requested.
				this.mWebViewObject.EvaluateJS("initWithUnity();");
				this.mWebViewState = NoticeDialog.WEBVIEW_STATE.NONE;
				this.mReloadWait = false;
				this.OnWebViewPageMoved(this.mLoadURLCall, false);
				this.mLoadURLCall = false;
			}
		}
		else if (string.Compare("Webview_onProgress", message) == 0)
		{
			if (this.mWebViewState == NoticeDialog.WEBVIEW_STATE.PROGRESS)
			{
			}
		}
		else if (string.Compare("Webview_onError", message) == 0)
		{
			// An error counts only while a load is in progress, and is reported as a failed page
			// move.
			if (this.mWebViewState == NoticeDialog.WEBVIEW_STATE.PROGRESS)
			{
				JALTAROLog.I("### OnWebViewObjectCallback ::: OnError");
				this.mWebViewState = NoticeDialog.WEBVIEW_STATE.ERROR;
				this.OnWebViewPageMoved(this.mLoadURLCall, true);
				this.mLoadURLCall = false;
			}
		}
		else if (string.Compare("Webview_onClose", message) == 0)
		{
			if (this.mWebViewState == NoticeDialog.WEBVIEW_STATE.NONE)
			{
				JALTAROLog.I("### OnWebViewObjectCallback ::: OnClose");
				// WAIT stops the button handlers from acting while the dialog closes.
				this.mState.Change(NoticeDialog.STATE.WAIT);
				this.Close();
			}
		}
		else if (message.StartsWith("Webview_onJson"))
		{
			if (this.mWebViewState == NoticeDialog.WEBVIEW_STATE.NONE)
			{
				JALTAROLog.I("### OnWebViewObjectCallback ::: onJson");
				// The text after the prefix is passed on unchanged as the marketing action; the
				// dialog closes with end status 1.
				string text = message.Remove(0, "Webview_onJson".Length);
				SingletonMonoBehaviour<Marketing>.Instance.OnAction(text);
				this.mClickDeepLink = true;
				this.mState.Change(NoticeDialog.STATE.WAIT);
				this.cramEndStatus = 1;
				this.Close();
			}
		}
		else if (message.StartsWith("Webview_onDetail"))
		{
			if (this.mWebViewState == NoticeDialog.WEBVIEW_STATE.NONE)
			{
				JALTAROLog.I("### OnWebViewObjectCallback ::: onDetail");
				string text2 = message.Remove(0, "Webview_onDetail".Length);
				// Braces are stripped, and the rest becomes the detail URL that OnOpenFinished
				// loads when the dialog reopens.
				text2 = text2.Replace("{", string.Empty);
				text2 = text2.Replace("}", string.Empty);
				JALTAROLog.I(string.Format("DetailPrevPageURL:{0}", text2));
				this.DetailPageURL = text2;
				this.mClidkDetailLink = true;
				// Because DetailPageURL is already set, Close does not advance the index, and the
				// same dialog reopens on the detail page.
				this.Close();
			}
		}
		else if (message.StartsWith("Webview_onNotificationId"))
		{
			// Handled in any load state. For example, a payload of {3,7} becomes "3,7", and each
			// id not seen before is saved, flagged for SaveOptions and marked new on the page
			// through dispNew.
			string text3 = message.Remove(0, "Webview_onNotificationId".Length);
			text3 = text3.Replace("{", string.Empty);
			text3 = text3.Replace("}", string.Empty);
			string[] array = text3.Split(new char[]
			{
				','
			});
			foreach (string s in array)
			{
				int num = 0;
				if (int.TryParse(s, out num) && !this.mGame.mOptions.IsOldInfoPage(num))
				{
					this.mGame.mOptions.AddInfoPageId(num);
					this.mLookNewInfoPage = true;
					this.mWebViewObject.EvaluateJS("dispNew('id" + num + "');");
				}
			}
		}
		else
		{
			JALTAROLog.I("### OnWebViewObjectCallback ::: " + message);
		}
	}

	/// <summary>
	/// Buttons refresh only for explicitly requested loads; the page-moved callback runs every
	/// time.
	/// </summary>
	private void OnWebViewPageMoved(bool first, bool error)
	{
		if (first)
		{
			this.UpdateButton(true);
		}
		if (this.mPageMovedCallback != null)
		{
			this.mPageMovedCallback(first, error);
		}
	}

	public override void OnOpening()
	{
		JALTAROLog.I("OnOpening " + this.mPageIndex);
		this.mWebViewState = NoticeDialog.WEBVIEW_STATE.NONE;
		base.OnOpening();
		// Buttons stay hidden during the opening animation.
		this.UpdateButton(false);
	}

	public override void OnOpenFinished()
	{
		JALTAROLog.I("OnOpenFinished " + this.mPageIndex);
		this.UpdateButton(false);
		this.CurrentPageURL = null;
		// An index out of range leaves the URL null, which leads to the error page move below.
		if (this.mPageIndex >= 0 && this.mPageIndex < this.mInfoPages.Count)
		{
			JALTAROLog.I("Pege : " + this.mInfoPages[this.mPageIndex]);
			this.CurrentPageURL = this.mInfoPages[this.mPageIndex].url;
		}
		// A pending detail link replaces the list page's URL.
		if (this.mClidkDetailLink && !string.IsNullOrEmpty(this.DetailPageURL))
		{
			this.CurrentPageURL = this.DetailPageURL;
		}
		if (!string.IsNullOrEmpty(this.CurrentPageURL))
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(this.CurrentPageURL);
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			// GetSupportParams fills the dictionary, and the query string is appended only when at
			// least one entry was added, giving url?params.
			string supportParams = Network.GetSupportParams(parameters);
			if (parameters.Count > 0)
			{
				stringBuilder.Append("?");
				stringBuilder.Append(supportParams);
			}
			JALTAROLog.I("INFO PAGE URL = " + stringBuilder);
			this.LoadURL(stringBuilder.ToString());
			this.mReloadWait = false;
		}
		else
		{
			this.OnWebViewPageMoved(true, true);
		}
	}

	public override void OnCloseFinished()
	{
		JALTAROLog.I("OnCloseFinished = " + this.IsAllDone() + " pageIndex=" + this.mPageIndex);
		this.UpdateButton(false);
		// After the last page, or after a deep link, the dialog reports and finishes; otherwise it
		// resets to INIT and stays alive for the next or detail page.
		if (this.IsAllDone() || this.mClickDeepLink)
		{
			long num = (long)(this.mGame.mPlayer.TotalPlayTime - this.cramStayTimeStart);
			// cramLastClosePage + 1 turns the last closed index into a one-based page count.
			ServerCram.WebViewFinish(this.cramLastClosePage + 1, this.mInfoPages.Count, num, this.cramEndStatus, this.cramDispStatus, null);
			if (this.mLookNewInfoPage)
			{
				this.mGame.SaveOptions();
			}
			if (this.mCallback != null)
			{
				this.mCallback();
			}
		}
		else
		{
			this.mBaseState.Reset(DialogBase.BASE_STATE.INIT, true);
		}
	}

	public override void Close()
	{
		this.Close(false);
	}

	public void Close(bool force)
	{
		if (this.mWebViewObject != null)
		{
			this.mWebViewObject.SetVisibility(false);
		}
		// The index is recorded before GoPageIndex moves it, so the stats refer to the page that
		// was on screen.
		this.cramLastClosePage = this.mPageIndex;
		this.GoPageIndex(force);
		base.Close();
	}

	public override void OnBackKeyPress()
	{
		this.OnCancelPushed(null);
	}

	public void OnNextPushed(GameObject go)
	{
		JALTAROLog.I(string.Format("OnNextPushed: {0}:{1}:{2}", this.GetBusy(), this.mState.GetStatus(), this.IsWebBusy()));
		if (this.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != NoticeDialog.STATE.MAIN)
		{
			return;
		}
		if (this.mReloadWait)
		{
			return;
		}
		if (this.IsWebBusy())
		{
			return;
		}
		// Uses the same guards as Cancel: no dialog animation, MAIN state, no pending reload, and
		// no busy load.
		this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
		this.Close();
	}

	public virtual void OnCancelPushed(GameObject go)
	{
		JALTAROLog.I(string.Format("OnCancelPushed: {0}:{1}:{2}", this.GetBusy(), this.mState.GetStatus(), this.IsWebBusy()));
		if (this.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != NoticeDialog.STATE.MAIN)
		{
			return;
		}
		if (this.mReloadWait)
		{
			return;
		}
		if (this.IsWebBusy())
		{
			return;
		}
		this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
		this.Close();
		// The detail URL is cleared only after Close, so GoPageIndex still sees it and keeps the
		// index. The dialog therefore reopens on the page that linked to the detail.
		if (this.mClidkDetailLink)
		{
			this.mClidkDetailLink = false;
			this.DetailPageURL = string.Empty;
		}
	}

	public void SetClosedCallback(NoticeDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}

	public void SetPageMovedCallback(NoticeDialog.OnPageMoved callback)
	{
		this.mPageMovedCallback = callback;
	}

	/// <summary>
	/// true moves to WAIT so button presses are ignored; false returns to MAIN.
	/// </summary>
	public void SetInputRejection(bool flag)
	{
		if (flag)
		{
			this.mState.Reset(NoticeDialog.STATE.WAIT, true);
		}
		else
		{
			this.mState.Reset(NoticeDialog.STATE.MAIN, true);
		}
	}
}
