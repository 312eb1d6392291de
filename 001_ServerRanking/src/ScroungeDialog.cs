/*
 * Dialog that lists the player's friends with check boxes and enables a send button while at least
 * one friend is checked. The friend list is built only after the dialog's opening movement
 * finishes, and the state then moves from INIT to MAIN. Cancel and back-key input are accepted
 * only in MAIN. Closing destroys the list, and the close callback runs before the dialog object is
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScroungeDialog : DialogBase {
    public enum STATE
	{
		INIT = 0,
		MAIN,
		WAIT
	}
	
	private FriendList  mFriendList;
	private JellyImageButton mSendButton = null;
	private UIImageButton mAllCheckButton = null;
	/// <summary>
	/// The value applied to every friend on the next all-check press; it flips after each press.
	/// </summary>
	private bool mCheckFlag = true;
	private OnDialogClosed mCloseDialogCallback;
	/// <summary>
	/// Position and size passed to the friend list when it is created.
	/// </summary>
	private Rect LIST_RECT = new Rect(260.0f, -60.0f, 520.0f, 600.0f);

	public delegate void OnDialogClosed();

	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);

	public ScroungeDialog() : base() {
	}
	
	public override void Start()
	{
		base.Start();
	}
	
	public override void Update()
	{
		base.Update();

		switch(mState.GetStatus()){
		case STATE.INIT:
			// Building waits for the opening movement; until then this case does nothing on each
			// frame.
			if(!mJelly.IsMoveFinished())
			{
				break;
			}
			mState.Reset(STATE.MAIN, true);
			
			GameObject listObj = Util.CreateGameObject("Contents", base.gameObject);
			mFriendList = listObj.AddComponent<FriendList>();
			// The list holds a snapshot of every friend in the options at this moment and reports
			// check counts back through SetSendScroungeButtonEnable.
			mFriendList.Init(new List<MyFriend>(mGame.mOptions.Friends.Values), LIST_RECT, mBaseDepth + 1, 14.0f);
			mFriendList.SetSendButtonEnableCallback(SetSendScroungeButtonEnable);
			break;
		case STATE.MAIN:
			break;
		}
		
		mState.Update();
	}
	
	//ダイアログ表示
	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		//ダイアログのベースとコンテンツ部分を作る
		InitDialogFrame(DIALOG_SIZE.XLARGE, DIALOG_STYLE.TITLED, Localization.Get("Scrounge_Title"), 0, "61");

		// 全てのフレンドのチェックボタン
		mAllCheckButton = Util.CreateJellyImageButton("CheckButton", gameObject, atlas);
		Util.SetImageButtonInfo(mAllCheckButton, "56", "56", "56", mBaseDepth + 3, new Vector3(-128, -710, 0.0f), Vector3.one);
		Util.AddImageButtonMessage(mAllCheckButton, gameObject, "OnAllCheckButtonPushed", UIButtonMessage.Trigger.OnClick);
		
		// OKボタン
		UIImageButton Button = Util.CreateJellyImageButton("SendButton", gameObject, atlas);
		Util.SetImageButtonInfo(Button, "58", "58", "58", mBaseDepth + 3, new Vector3(128, -710, 0.0f), Vector3.one);
		Util.AddImageButtonMessage(Button, gameObject, "OnSendScroungePushed", UIButtonMessage.Trigger.OnClick);
		mSendButton = Button.gameObject.GetComponent<JellyImageButton>();
		// Starts disabled because no friend is checked yet; the list's callback enables it later.
		mSendButton.SetButtonEnable(false);

		//X button
		CreateCancelButton("OnCancelPushed");

	}

	public void SetCloseDialogCallback(OnDialogClosed callback)
	{
		mCloseDialogCallback = callback;
	}
	
	/// <summary>
	/// Runs the caller's callback first, then destroys the dialog object.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (mCloseDialogCallback != null)
		{
			mCloseDialogCallback();
		}

		Destroy(gameObject);
	}
	
	public override void OnBackKeyPress()
	{
		// Back key takes the same path as the X button, including its busy and state checks.
		OnCancelPushed(null);
	}

	public override void Close()
	{
		base.Close();
		// The list is destroyed and cleared right away so later handlers, which test mFriendList
		// for null, do nothing.
		if (mFriendList != null) {
			SDGraphics.SafeDestroy(mFriendList.gameObject);
			mFriendList = null;
		}
	}

	// ダイアログを閉じる
	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy())
			return;
		
		// Ignored during INIT, so the dialog cannot be closed before the list exists.
		if(mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		PlaySE(Res.SOUND_INDEX.SE_NEGATIVE, Res.SE_CHANNEL.AUTO, 1.0f);
		
		//窓を閉じて
		Close();
	}

	private void PlaySE(Res.SOUND_INDEX index, Res.SE_CHANNEL cannel = Res.SE_CHANNEL.AUTO, float vol = 1.0f)
	{
		mGame.Sound.PlaySe(index, (int)cannel, vol);
	}
	/**
	 * 全てのフレンドにチェックを入れるボタンが押された
	 */
	public void OnAllCheckButtonPushed(GameObject go)
	{
		// Does nothing before the list exists in INIT.
		if (mFriendList == null)
			return;

		// The first press checks every friend because mCheckFlag starts true; the flag then flips,
		// so the next press clears them all.
		mFriendList.SetSendScroungeAllFriend(mCheckFlag);

		// チェックフラグと、ボタンを変化させる
		SetCheckFlag(!mCheckFlag);
	}

	/**
	 * チェックが入ったフレンドがいるか
	 */
	public void SetSendScroungeButtonEnable(int checkNum)
	{
		if (mSendButton == null)
			return;
		
		// checkNum is the number of checked friends; zero disables sending.
		if(checkNum > 0)
		{
			mSendButton.SetButtonEnable(true);
		}else{
			mSendButton.SetButtonEnable(false);
		}
	}

	/**
	 * チェックフラグの切り替え
	 */
	public void SetCheckFlag(bool flag)
	{
		mCheckFlag = flag;

		// The flag is stored even when the button does not exist yet, so later presses use the new
		// value.
		if (mAllCheckButton == null)
			return;

		if(mCheckFlag){
			Util.SetImageButtonGpathic(mAllCheckButton, "56", "56", "56");
		}else{
			Util.SetImageButtonGpathic(mAllCheckButton, "57", "57", "57");
		}
	}
	
	public void OnSendScroungePushed(GameObject go)
	{}
}
