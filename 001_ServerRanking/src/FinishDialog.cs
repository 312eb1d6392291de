/*
 * Shows the end-of-play dialog with the stage title, the final score and a retry button, and
 * reports the player's choice through the closed callback. Retry needs a life. When
 * PushPlayStageButton fails, it opens a heart-purchase dialog and, if conditions allow, offers a
 * one-more-heart ad after a short delay. Watching the ad adds a life and runs the retry press
 * again. Declining or failing goes through SelectedViewMovie, which also reports the result to the
 * server. While any child dialog field is set, the retry and no buttons and the back key are
 * ignored.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;

public class FinishDialog : DialogBase
{
	public enum SELECT_ITEM
	{
		RETRY = 0,
		NO,
		/// <summary>
		/// YES shares the value 0 with RETRY.
		/// </summary>
		YES = RETRY,
	}
	public delegate void OnDialogClosed(SELECT_ITEM i);

	private PuzzleManager mManager;
	private SELECT_ITEM mSelectItem;
	private OnDialogClosed mCallback;
	private BuyHeartDialog mBuyHeartDialog;
	private OneMoreHeartDialog mOneMoreHeartDialog;
	private ConfirmDialog mGetHeartDialog;
	/// <summary>
	/// Passed in through Init, and used to check and mark whether the ad offer may be shown.
	/// </summary>
	private PuzzuleAdMovie mPuzzuleAdMovie;	
	
	public FinishDialog() : base()
	{
	}
	
	public override void Start()
	{
		// Looked up by object name before base.Start. BuildDialog reads mManager.mScore, and if no
		// object named PuzzleManager exists this line throws.
		mManager = GameObject.Find("PuzzleManager").GetComponent<PuzzleManager>();

		base.Start();
	}
	
	public override void Update()
	{
		base.Update();
	}

	public void Init(PuzzuleAdMovie pa)
	{
		mPuzzuleAdMovie = pa;
	}

	// ダイアログ作成
	public override void BuildDialog()
	{
		// タイトル
		// アトラス読み込み
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlasL = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont font = SDGraphics.LoadFont();

		string title;        
		DIALOG_STYLE style = DIALOG_STYLE.TITLED;

		if (mGame.mEventMode == true)
		{
			// When GameMain.EN is true, a space separates the event name from the stage number.
			if (GameMain.EN == true)
			{
				title = mGame.mEventName + " " + mGame.mCurrentStage.DisplayStageNumber;
			}
			else
			{
				title = mGame.mEventName + mGame.mCurrentStage.DisplayStageNumber;
			}
			style = DIALOG_STYLE.MULTILINE_TITLE;
		}
		else if (mGame.mTrialEventMode == true)
		{
			// Special trial stages show only the event name, while other trial stages add the
			// stage number.
			if (mGame.mTrialEventInfo.eventBaseInfo.TrialType == TrialEventType.SPECIALSTAGE)
			{
				title = mGame.mEventName;
			}
			else
			{
				title = mGame.mEventName + mGame.mCurrentStage.DisplayStageNumber;
			}
			style = DIALOG_STYLE.MULTILINE_TITLE;
		}
		else
		{        
			// Outside event modes, the title is the localized level text plus the stage number, in
			// the single-line TITLED style.
			title = Localization.Get("LevelInfo_Level") + mGame.mCurrentStage.DisplayStageNumber;
		}
		
		InitDialogFrame(DIALOG_SIZE.LARGE,
		                style,
		                title,
		                0.0f, "61");

		// Desc
		UILabel desc = Util.CreateLabel("Desc", gameObject, font);
		Util.SetLabelInfo(desc, Localization.Get("Finish_Desc"), mBaseDepth + 3, new Vector3(0.0f, -70.0f, 0.0f), 28, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(desc);

		desc = Util.CreateLabel("Desc", gameObject, font);
		Util.SetLabelInfo(desc, Localization.Get("Score"), mBaseDepth + 3, new Vector3(0.0f, -120.0f, 0.0f), 36, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(desc);

		// Score
		NumberImageString Ex_score = Util.CreateGameObject("Score", gameObject).AddComponent<NumberImageString>();
		Ex_score.Init(7, mManager.mScore, mBaseDepth + 3, 1.2f, UIWidget.Pivot.Center, false, false, 0);
		Ex_score.transform.localPosition = new Vector3(0, -180f, 0);
		Ex_score.SetColor(Def.DEFAULT_MESSAGE_COLOR);

		// snoopy
		UISprite snpoopy = Util.CreateSprite("Snoopy", gameObject, atlas);
		Util.SetSpriteInfo(snpoopy, "106", mBaseDepth + 3, new Vector3(0.0f, -320.0f, 0.0f), Vector3.one, false);

		// button
		UIImageButton button;
		button = Util.CreateJellyImageButton("ButtonRetry", gameObject, atlasL);
		Util.SetImageButtonInfo(button, "5", "5", "5", mBaseDepth + 4, new Vector3(0.0f, -480.0f, 0.0f), Vector3.one);
		Util.AddImageButtonMessage(button, gameObject, "OnRetryPushed", UIButtonMessage.Trigger.OnClick);

		// Cancel
		CreateCancelButton("OnNoPushed");

		// Filter
		JALTAROImage atlasFade = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UISprite Fade = Util.CreateSprite("Filter", gameObject, atlasFade);
		Util.SetSpriteInfo(Fade, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		Fade.type = UIBasicSprite.Type.Sliced;
		Fade.SetDimensions(3000, 3000);
		Fade.color = new Color(0, 0, 0, 0.01f);	//;^ 領域だけ作る
		// At 1% alpha the filter is nearly invisible, but its collider still takes presses aimed
		// behind the dialog.
		NGUITools.AddWidgetCollider(Fade.gameObject);
	}

	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			// Passes the last choice set by OnRetryPushed or OnNoPushed.
			mCallback(mSelectItem);
		}
	}

	//;^ ハードウェアキー用
	public override void OnBackKeyPress()
	{
		OnNoPushed(null);
	}

	public override void OnOpenFinished()
	{
	}


	public void OnRetryPushed(GameObject go)
	{
		// This press is ignored while any of the three child dialog fields is set.
		if (IsChildDialogOpened() == true)
		{	//;^ 子ダイアログが表示されているときはスルー
			return;
		}
		if (GetBusy() == false)
		{
			// The current infinite-life value is saved both in the field and through the setter
			// before the stage start is tried.
			mGame.mPlayer.LastInfiniteLife = mGame.mPlayer.InfiniteLife;	//For ServerCram
			mGame.mPlayer.SetLastInfiniteLife(mGame.mPlayer.InfiniteLife);	// バックアップ
			// A false result means there is no life to play. A heart-purchase dialog then opens on
			// the parent object at depth 65, and closing it clears mBuyHeartDialog.
			if (mGame.mPlayer.PushPlayStageButton() == false)
			{
				mBuyHeartDialog = Util.CreateGameObject("HeartDialog", gameObject.transform.parent.gameObject).AddComponent<BuyHeartDialog>();
				mBuyHeartDialog.SetBaseDepth(65);					
				mBuyHeartDialog.Place = (int)BuyHeartDialog.PLACE_TYPE.AFTER_PUZZLE;
				mBuyHeartDialog.SetClosedCallback(OnHeartDialogClosed);	
				//リトライ時ライフがない場合のみ1ハートゲットできるようにする
				//一人用の時だけ、イベント中及びオーバー以外の通常ならって事だが
				if(mGame.IsUnlockBoosterChance()&& mPuzzuleAdMovie.IsDisp() 
				   && mGame.mTutorial.IsTutorialFinished()&& !Event3SaveData.IsExtraStage()){
					// The ad offer is marked shown, and the purchase dialog switched to
					// one-more-heart mode, only when all four conditions hold and this check
					// passes.
					bool procDisp = mGame.mPlayer.OneMoreHeart.CheckProcDispOneMoreHeart();
					if(procDisp){
						mPuzzuleAdMovie.SetDisped();
						mGame.mPlayer.OneMoreHeart.mLastPlayWatch = true;
						mBuyHeartDialog.InitStartOneMoreHeart();
						StartCoroutine(this.OneMoreHeart());
					}
				}
			}
			else {
				// With a life available, the dialog closes with RETRY.
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE, -1, 1f);
				mSelectItem = SELECT_ITEM.RETRY;
				Close();
			}
		}
	}


	public void OnNoPushed(GameObject go)
	{
		if (IsChildDialogOpened() == true)
		{	//;^ 子ダイアログが表示されているときはスルー
			return;
		}
		if (GetBusy() == false)
		{		
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
			// OnCloseFinished reports this NO to the callback.
			mSelectItem = SELECT_ITEM.NO;
			Close();
		}
	}
	
	public void OnHeartDialogClosed(BuyHeartDialog.SELECT_ITEM i)
	{
		mBuyHeartDialog = null;
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback=callback;
	}

	//
	// ヘルパーメソッド
	//
	private bool IsChildDialogOpened()
	{
		// Each field is cleared in its dialog's close callback, which lets the buttons respond
		// again.
		return mBuyHeartDialog != null
			|| mOneMoreHeartDialog != null
			|| mGetHeartDialog != null;
	}

	private IEnumerator OneMoreHeart()
	{
		// Waits 0.8 seconds, then opens the offer at depth 80 so it draws above the purchase
		// dialog at 65.
		yield return new WaitForSeconds(0.8f);	
		GameObject topObject = gameObject.transform.parent.gameObject;
		mOneMoreHeartDialog = Util.CreateGameObject("OneMoreHeartDialog", topObject).AddComponent<OneMoreHeartDialog>();
		mOneMoreHeartDialog.SetBaseDepth(80);
		mOneMoreHeartDialog.Init();
		mOneMoreHeartDialog.SetClosedCallback((OneMoreHeartDialog.SELECT_ITEM i)=>{
			mOneMoreHeartDialog = null;
			// Accepting goes on to play the ad. Any other choice counts as declining, and
			// fromError is false so the decline is counted.
			SelectedViewMovie(i==OneMoreHeartDialog.SELECT_ITEM.POSITIVE,false);
		});
	}

	/// <summary>
	/// When isView is true, this tries to play the ad and falls back to the error dialog if none is
	/// available. When false, it ends the purchase dialog's one-more-heart mode and reports a
	/// no-view result to the server. A true fromError skips the view count.
	/// </summary>
	public void SelectedViewMovie(bool isView,bool fromError)
	{
		if(isView)
		{
			//動画見ますの選択
			if(Marketing.AdMovie.IsAvailable(AdMovie.UseType.OneMoreHeartChance)){
				//動画広告再生可能
				Marketing.AdMovie.PlayVideo(onEndMovie,AdMovie.UseType.OneMoreHeartChance);
			}else{
				//動画視聴可能でない場合のエラー処理
				RetryError();
			}
		}
		else
		{
			//Null復帰
			mBuyHeartDialog.EndOneMoreHeart();
			//ビュー回数カウント　
			if(!fromError){
				mGame.mPlayer.OneMoreHeart.CountViewNum();
			}
			//エラーの場合のエラーの場合だけコールされる事はないので、自然にFalseとしていいや
			ServerCram.AdWatch((int)ServerDefs.AdWatchResult.MOVIE_VIEW_NO, (int)ServerDefs.AdWatchResult.FALSE , "0" ,mGame.mPlayer.OneMoreHeart.GetCount() , 
			                   mGame.mPlayer.TodayPlayNum , (int)AdMovie.UseType.OneMoreHeartChance, mGame.mPlayer.CurrentEventID/* この辺はイベント用で使う値*/, 
			                   mGame.mPlayer.CurrentLevel, 0, 0);
		}
	}

	/// <summary>
	/// The error dialog offers retry or give up, and its choice returns through
	/// OnErrorAdConfirmClosed.
	/// </summary>
	private void RetryError()
	{
		GameObject topObject = gameObject.transform.parent.gameObject;
		ConfirmDialog confirmDialog = null;
		confirmDialog = Util.CreateGameObject("ConfirmDialog", topObject).AddComponent<ConfirmDialog>();
		confirmDialog.Init(Localization.Get("BoosterChance_Error_AfterPlay_Title")
		                   , Localization.Get("BoosterChance_Error_AfterPlay_Desc")
		                   , ConfirmDialog.CONFIRM_DIALOG_STYLE.RETRY_GIVEUP, true);
		confirmDialog.SetOffsetMessageY(-20); //メッセージが上に被るので少し下げる
		confirmDialog.SetClosedCallback(OnErrorAdConfirmClosed);
		confirmDialog.SetBaseDepth(80);	
	}


	private void onEndMovie(bool success)
	{
		// Called when the ad ends. A failed ad shows the same error dialog as an unavailable one.
		if(success){
			//成功している場合
			Success();
		} else {
			//動画の取得が失敗した場合
			RetryError();
		}
	}	

	/// <summary>
	/// Closes the purchase dialog and shows a notice. The life is added and the view counted only
	/// when that notice closes, and then the retry press runs again with the new life. The watch
	/// result is reported to the server as soon as the notice opens.
	/// </summary>
	private void Success()
	{		
		GameObject topObject = gameObject.transform.parent.gameObject;
		mBuyHeartDialog.Close();
		mGetHeartDialog = Util.CreateGameObject("GetHeartDialog",topObject).AddComponent<ConfirmHeartGetDialog>();
		mGetHeartDialog.Init(Localization.Get("OneMoreHeart_Get_Title")
		                   , string.Empty
		                   , ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
		//不具合有った時ようにここでカウントを増やす
		mGetHeartDialog.SetClosedCallback((ConfirmDialog.SELECT_ITEM i)=>{
			mGetHeartDialog = null;
			mGame.mPlayer.AddLifeCount(1);
			mGame.mPlayer.OneMoreHeart.CountViewNum();
			OnRetryPushed(null);
		});
		mGetHeartDialog.SetBaseDepth(80);
		ServerCram.AdWatch((int)ServerDefs.AdWatchResult.MOVIE_VIEW_YES, (int)Marketing.AdMovie.GetLastWatchAdMedia() , "0", mGame.mPlayer.OneMoreHeart.GetCount() , mGame.mPlayer.TodayPlayNum , 
		                   (int)AdMovie.UseType.OneMoreHeartChance, mGame.mPlayer.CurrentEventID/* この辺はイベント用で使う値*/, 
		                   mGame.mPlayer.CurrentLevel, 0, (int)ServerDefs.AdWatchResult.TRUE);
	}

	private void OnErrorAdConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		// Choosing retry in the error dialog tries the ad again. Giving up ends the offer with
		// fromError true, so no view is counted.
		SelectedViewMovie(item==ConfirmDialog.SELECT_ITEM.POSITIVE,true);
	}
}
