/*
 * Runs the bingo lottery of a season event dialog. It picks an unopened, not yet drawn cell on the
 * selected sheet, plays the bingo machine animation, then builds the stage info and opens the
 * stage dialog through mCreateStageDialogCallback. Button and dialog callbacks check the shared
 * mState status first (MAIN, WAIT, LOTTERY, AFTERLOTTERY and others), so input that arrives in the
 * wrong phase is ignored. A paid draw goes through a confirm dialog; with no lives and no infinite
 * life, a heart purchase dialog opens and then leads back to that confirm dialog. The file also
 * builds the reward hint texts and runs the how-to web view, including network error and retry
 * handling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class SeasonEventDialog : DialogBase
{
	#region lottery
	/// <summary>
	/// Builds a candidate list, narrows it by difficulty, picks one index at random and stores it
	/// with SetLotteryStage. When no cell qualifies, nothing is stored and the saved lottery index
	/// keeps its previous value.
	/// </summary>
	void Lottery()
	{
		List<int> check_list = new List<int>();

		for(int index = 0; index < mSave.StageData[mSelectPageNo].Count; index++ ){
			// A candidate must be neither open nor already marked as a lottery stage on this
			// sheet.
			if( !(mSave.StageData[mSelectPageNo][index].Open) && !(mSave.IsRotteryStage(mSelectPageNo, index) ) ){
				check_list.Add( index );
			}
		}

		int	target = 0;
		if (check_list.Count > 0) {
			bool is_firstsheet_recommend = (mSelectPageNo == 0 && !mSave.IsLotteryStageDecided (0) && mDialogInfo.StageInfoList [0].IsValidFirstIndex () && !mSave.StageData[0][mDialogInfo.StageInfoList [0].FirstIndex].Open);
			if( is_firstsheet_recommend ) {
				// 先頭抽出情報を見て、先頭で抽選
				target = mDialogInfo.StageInfoList[mSelectPageNo].FirstIndex;
			}
			else {
				// 「イージー or イージー,ノーマル」カードを優先して抽選する
				LotteryChoiceDifficulty ChoiceLevel = LotteryChoiceDifficulty.ALL;
				// Only sheets 0 to 3 get a difficulty preference. The first draw on a sheet uses
				// EASY. Later draws use EASYNORMAL while the sheet has no reach or bingo. Every
				// other case stays ALL.
				if( mSelectPageNo<4 ) {
					if( !(mSave.IsLotteryStageDecided( mSelectPageNo ) ) ){
						ChoiceLevel = LotteryChoiceDifficulty.EASY;
					}
					else if( mSave.GetReachOrBingoNum(mSelectPageNo)<=0 ) {
						ChoiceLevel = LotteryChoiceDifficulty.EASYNORMAL;
					}
				}

				if( ChoiceLevel==LotteryChoiceDifficulty.EASY || ChoiceLevel==LotteryChoiceDifficulty.EASYNORMAL ) {
					List<int> OnlyEasyList = new List<int>();
	 				List<int> OnlyNormalList = new List<int>();
					foreach(int index in check_list ){
						BingoLevelInfo BingoInfo = mDialogInfo.StageInfoList[mSelectPageNo].BingoLevelInfoList[index];
						int Level = 0;
						// ImageName is parsed as an integer. Level 1 goes into both lists and
						// level 2 only into OnlyEasyList. Values that fail to parse, or any other
						// level, go into neither list, but they remain in check_list if no
						// narrowing happens.
						if( int.TryParse(BingoInfo.ImageName,out Level) ) {
							if( Level==1 ) {
								OnlyNormalList.Add( index );
								OnlyEasyList.Add( index );
							}
							else if( Level==2 ) {
								OnlyEasyList.Add( index );
							}
						}
					}
					// Example: candidates 3, 5 and 7 with levels 1, 2 and 3. EASY draws only 3.
					// EASYNORMAL draws from 3 and 5. If the preferred list is empty, the next list
					// is tried. If that is empty too, all candidates stay in the draw.
					// Random.Range with int bounds excludes the maximum, so the pick is always a
					// valid index.
					if( ChoiceLevel==LotteryChoiceDifficulty.EASY && OnlyNormalList.Count>0 ) {
						check_list = OnlyNormalList;
					}
					else if( OnlyEasyList.Count>0 ) {
						check_list = OnlyEasyList;
					}
				}

				// 抽選 
				target = check_list[UnityEngine.Random.Range(0,check_list.Count)];
			}

			// Later steps read this value back through GetLotteryStageIndex to find the drawn
			// cell.
			mSave.SetLotteryStage(mSelectPageNo, target);
		}
	}
	#endregion

	#region event
	/// <summary>
	/// Acts only in WAIT. On YES with zero lives and no infinite life, it opens the heart purchase
	/// dialog and the state stays WAIT. Otherwise YES starts a draw that costs a heart. Any other
	/// answer returns to MAIN.
	/// </summary>
	public void OnLotteryConfirmClose(ConfirmDialog.SELECT_ITEM item)
	{
		if (mState.GetStatus() != STATE.WAIT)
		{
			return;
		}

		if (item == ConfirmDialog.SELECT_ITEM.YES)
		{
			if ((mGame.mPlayer.LifeCount < 1) && (mTmpInfiniteLife == false))
			{
				BuyHeartDialog heartDialog = Util.CreateGameObject("HeartDialog", mFrontPanel.gameObject).AddComponent<BuyHeartDialog>();
				heartDialog.SetBaseDepth(65);
				heartDialog.Place = 3;
				heartDialog.SetClosedCallback(OnHeartDialogClosed);
			}
			else
			{
				BingoMachineAnimationStart(true);
			}
		}
		else
		{
			mState.Reset(STATE.MAIN, true);
		}
	}

	public void OnCompleteConfirmClose(ConfirmDialog.SELECT_ITEM item)
	{
		if (mState.GetStatus() != STATE.WAIT)
		{
			return;
		}
		mState.Reset(STATE.MAIN, true);
	}

	/// <summary>
	/// Handles only the two arrow objects, matched by GameObject name. Nothing happens outside MAIN
	/// or while the button is disabled.
	/// </summary>
	public void OnArrowPushed(GameObject go)
	{
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		// ボタンが無効なら何もしない
		if (!go.GetComponent<JellyImageButton>().IsEnable())
		{
			return;
		}

		switch (go.name)
		{
		case "Arrow_L":
			UpdatePageNo(CHANGE_TYPE.PREV);
			break;
		case "Arrow_R":
			UpdatePageNo(CHANGE_TYPE.NEXT);
			break;
		default:
			return;
		}
	}

	/// <summary>
	/// OK reopens the same lottery confirmation so the player can try the paid draw again. Its YES
	/// then checks the life count again in OnLotteryConfirmClose. Any other answer goes back to
	/// MAIN.
	/// </summary>
	public void OnHeartDialogClosed(BuyHeartDialog.SELECT_ITEM item)
	{
		if (mState.GetStatus() != STATE.WAIT)
		{
			return;
		}

		if (item == BuyHeartDialog.SELECT_ITEM.OK)
		{
			ConfirmDispHeartDialog confirmDialog = Util.CreateGameObject("ConfirmDialog", mFrontPanel.gameObject).AddComponent<ConfirmDispHeartDialog>();
			confirmDialog.Init(Localization.Get("SeasonEvent_Lottery_Title"), Localization.Get("SeasonEvent_Lottery_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
			confirmDialog.SetClosedCallback(OnLotteryConfirmClose);
			confirmDialog.SetBaseDepth(mBaseDepth + 5);
			mState.Reset(STATE.WAIT, true);
		}
		else
		{
			mState.Reset(STATE.MAIN, true);
		}
	}

	/// <summary>
	/// A draw needs all of these: the dialog is not busy, the state is MAIN, the sheet is open and
	/// IsLottery() is true. A free draw starts at once without using a heart. Otherwise a
	/// confirmation opens and the state becomes WAIT. The positive sound plays in both cases.
	/// </summary>
	public void OnBingoButtonPushed(GameObject go)
	{
		if ( GetBusy() )
		{
			return;
		}

		// ボタンが無効なら何もしない
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		if (mSave.IsOpenSheet(mSelectPageNo) == false)
		{
			return;
		}

		if (IsLottery() == true)
		{
			if (IsFreeLottery(mSelectPageNo) == true)
			{
				BingoMachineAnimationStart(false);
			}
			else
			{
				ConfirmDispHeartDialog confirmDialog = Util.CreateGameObject("ConfirmDialog", mFrontPanel.gameObject).AddComponent<ConfirmDispHeartDialog>();
				// The description text and the dialog's InfiniteLife flag both follow
				// mTmpInfiniteLife, which StageReadyBackAnimation refreshes from the player.
				if (mTmpInfiniteLife == false)
				{
					confirmDialog.Init(Localization.Get("SeasonEvent_Lottery_Title"), Localization.Get("SeasonEvent_Lottery_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
				}
				else
				{
					confirmDialog.Init(Localization.Get("SeasonEvent_Lottery_Title"), Localization.Get("SeasonEvent_Lottery_DescInfiniteHeart"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
				}
				confirmDialog.InfiniteLife = mTmpInfiniteLife;
				confirmDialog.SetClosedCallback(OnLotteryConfirmClose);
				confirmDialog.SetBaseDepth(mBaseDepth + 5);
				mState.Reset(STATE.WAIT, true);
			}
			PlaySE(Res.SOUND_INDEX.SE_POSITIVE);
		}
	}

	/// <summary>
	/// With an empty URL, a network error dialog opens at once in HOWTO_ERROR. Otherwise the web
	/// view dialog is created in HOWTO_READY. The page itself is loaded later by OnHowToWebView,
	/// which is not called here.
	/// </summary>
	public void OnHowToButtonPushed(GameObject go)
	{
		if ( GetBusy() )
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		GameObject dialogBase = mFrontPanel.gameObject;

		string url = mDialogInfo.url;
		bool use_webview = true;

		if( string.IsNullOrEmpty( url ) ){
			use_webview = false;
		}

		if( use_webview )
		{
			mHowToDialog = Util.CreateGameObject("HowToDialog", dialogBase).AddComponent<WebViewDialog>();
			mHowToDialog.Title = Localization.Get("SeasonEvent_HowTo_Title");
			mHowToDialog.SetBaseDepth(mBaseDepth + 5);
			mHowToDialog.SetClosedCallback(OnHowToDialogClosed);
			mHowToDialog.SetPageMovedCallback(OnHowToPageMoved);
			mHowToDialog.SetWebViewType(WebViewDialog.WEBVIEW_TYPE.FULL, 1.0f);

			mState.Reset(STATE.HOWTO_READY, true);
		}
		else
		{
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", dialogBase).AddComponent<ConfirmDialog>();
			string desc = string.Format( Localization.Get( "Network_Error_Desc" ) );
			mConfirmDialog.Init(Localization.Get("Network_Error_Title"), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
			mConfirmDialog.transform.localPosition = new Vector3( 0,-150.0f,0 );
			mConfirmDialog.SetClosedCallback(OnHowToErrorDialogClosed);
			mConfirmDialog.SetBaseDepth(mBaseDepth + 5);
			mState.Reset(STATE.HOWTO_ERROR, true);
		}
		
	}

	/// <summary>
	/// Opens out-of-domain links externally, then loads the event URL. "?" and the support
	/// parameters are appended only when GetSupportParams filled the dictionary; otherwise the bare
	/// URL loads.
	/// </summary>
	void OnHowToWebView()
	{
		mHowToDialog.SetExternalSpawnMode(WebViewDialog.EXTERNAL_SPAWN_MODE.SPAWN_AT_OUT_OF_DOMAIN);

		string url = mDialogInfo.url;

		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		builder.Append(url);

		Dictionary<string, object> supportParams = new Dictionary<string, object>();
		string param = Network.GetSupportParams(supportParams);

		if( supportParams.Count > 0 ) 
		{
			builder.Append( "?" );
			builder.Append( param );
		}

		JALTAROLog.I("WEBVIEW URL = " + builder.ToString());
		mHowToDialog.LoadURL(builder.ToString());
	}
	#endregion


	#region Game End (Rewards)

	/// <summary> 現在の状態からもらえる報酬のテキスト文言を取得する </summary>
	private void GetRewardText(int bingoNum, out string startText, out string endText)
	{
		// Walks the bingo counts from 1 to the last line reward's lineNum, with r_index into
		// LineRewardList and s_index into StageInfoList starting at sheet 1. Each index moves
		// forward only when i equals its lineNum or OpenNum, so both lists must be in ascending
		// order. LineRewardList must not be empty, because its last element is read here.
		int r_index = 0 ;
		int s_index = 1 ;
		int endlineIndex = mDialogInfo.LineRewardList[mDialogInfo.LineRewardList.Count-1].lineNum;

		startText = string.Empty;
		endText = string.Empty;

		for( int i=1 ; i<=endlineIndex ; ++i ){

			if(mDialogInfo.LineRewardList.Count <= r_index) {
				break;
			}
	
			// ライン報酬よりビンゴ開始の方が早い場合
			if( (s_index < mDialogInfo.StageInfoList.Count) && (mDialogInfo.StageInfoList[s_index].OpenNum == i)) {
				if ( bingoNum < i) {
					startText = string.Format( Localization.Get("SeasonEvent_Reward_N_Desc_Start_Bingo"), mDialogInfo.StageInfoList[s_index].OpenNum-bingoNum );
					endText = string.Format( Localization.Get("SeasonEvent_Reward_N_Desc_End_Sheet"), s_index+1);
					return;
				} else {
					++s_index;
					continue;
				}
			}

			// Example: lineNum 5 and bingoNum 3 show 2 more bingos. An item reward found in
			// RewardList takes priority over a medal. If neither applies, both texts stay empty,
			// yet the method still returns here.
			if( mDialogInfo.LineRewardList[r_index].lineNum == i ){

				if ( bingoNum < i) {
					E2RewardData data = null ;
					//アイテムの場合
					if( mDialogInfo.RewardList.TryGetValue(mDialogInfo.LineRewardList[r_index].RewardIndex, out data) ){
						//報酬が出るまでのあと少し数
						startText = string.Format( Localization.Get("SeasonEvent_Reward_N_Desc_Start_Bingo"), mDialogInfo.LineRewardList[r_index].lineNum-bingoNum );
						if(data.IsInfinityHeart) {
							endText = string.Format( Localization.Get("SeasonEvent_Reward_N_Desc_End_InfHeart"), data.ItemNum);
						} else {
							endText = string.Format( Localization.Get("SeasonEvent_Reward_N_Desc_End"), data.GetItemName(), data.ItemNum);
						}
					}
					//勲章
					else if( mDialogInfo.LineRewardList[r_index].GainMedal > 0 ) {
						startText = string.Format( Localization.Get("SeasonEvent_Reward_N_Desc_Start_Bingo"), mDialogInfo.LineRewardList[r_index].lineNum-bingoNum );
						endText = string.Format( Localization.Get("SeasonEvent_Reward_N_Desc_End"), Localization.Get("Gift_Medal"), mDialogInfo.LineRewardList[r_index].GainMedal);
					}
					return;
				} else {
					++r_index;
					continue;
				}
			}
		}

		//ライン全獲得時のみイベント獲得状況が取れる
		for(int i = 0; i < mSave.StarGift.Count; ++i ) {
			// Reached only when bingoNum has passed every line threshold. The first unclaimed
			// StarGift entry sets the next-star text and leaves endText empty. If every entry is
			// claimed, or the list is empty, the all-complete text at the end is used.
			if(mSave.StarGift[i]) {
			continue;
			}
			startText = Localization.Get( "SeasonEvent_Reward_NextStarComp");
			return;
		}

		startText = Localization.Get( "SeasonEvent_Reward_AllComplete");
	}

	/// <summary>
	/// Closes any error dialog still open over the web view, destroys the web view object and
	/// returns to MAIN.
	/// </summary>
	private void OnHowToDialogClosed()
	{
		if( mConfirmDialog != null )
		{
			mConfirmDialog.Close();
		}
		Destroy(mHowToDialog.gameObject);
		mHowToDialog = null;

		mState.Reset(STATE.MAIN, true);
	}

	/// <summary>
	/// On success, any error dialog is closed and the web view is shown. On error, the web view is
	/// hidden behind a RETRY_CLOSE dialog. The first flag is only logged.
	/// </summary>
	void OnHowToPageMoved(bool first, bool error)
	{
		JALTAROLog.I("OnHowToDialogPageMoved: " + first + "  " + error);
		if (!error)
		{
			if (mConfirmDialog != null)
			{
				mConfirmDialog.Close();
			}
			mHowToDialog.ShowWebview(true);
		}
		else
		{
			mHowToDialog.ShowWebview(false);

			GameObject dialogBase = mFrontPanel.gameObject;
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", dialogBase).AddComponent<ConfirmDialog>();
			string desc = string.Format(Localization.Get("Network_Error_Desc"));
			mConfirmDialog.Init(Localization.Get("Network_Error_Title"), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.RETRY_CLOSE, true);
			mConfirmDialog.SetClosedCallback(OnHowToViewErrorDialogClosed);
			mConfirmDialog.SetBaseDepth(mBaseDepth + 5);
		}
	}

	/// <summary>
	/// Closes the OK_ONLY error dialog from the empty-URL path. POSITIVE also closes the web view
	/// if one exists. The state returns to MAIN in every case.
	/// </summary>
	void OnHowToErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (item == ConfirmDialog.SELECT_ITEM.POSITIVE)
		{
			if (mHowToDialog != null)
			{
				mHowToDialog.Close();
			}
		}
		mConfirmDialog = null;
		mState.Reset(STATE.MAIN, true);
	}

	/// <summary>
	/// Retry reloads the page and leaves the state as it is, so the web view session continues.
	/// Close shuts the web view and returns to MAIN. Any other item changes neither. mConfirmDialog
	/// is cleared in all cases.
	/// </summary>
	void OnHowToViewErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (mHowToDialog != null)
		{
			if ( item == ConfirmDialog.SELECT_ITEM.POSITIVE )
			{
				// リトライ
				mHowToDialog.Reload();
			}
			else if ( item == ConfirmDialog.SELECT_ITEM.NEGATIVE )
			{
				mHowToDialog.Close();
				mState.Reset(STATE.MAIN, true);
			}
		}
		mConfirmDialog = null;
	}

	#endregion
	#region Animation,effect

	/// <summary>
	/// The angle grows by 90 degrees per second and wraps at 180, so -sin stays at zero or below.
	/// The board dips up to 5 units below its base and comes back every 2 seconds; for example, at
	/// 90 degrees ofsY is -5. The coroutine ends once the sprite is destroyed.
	/// </summary>
	IEnumerator AppealMainRewardBord(UISprite bord)
	{
		Vector3	basePos = bord.transform.localPosition;
		float time = 0.0f;
		while (true)
		{

			if (bord == null)
			{
				yield break;
			}

			time += Time.deltaTime * 90;		// 最初の角度は 半分ずらしておく
			if (time > 180)
			{
				time -= 180;		// 角度は大きくしないでください
			}

			float ofsY = -Mathf.Sin(time * Mathf.Deg2Rad)*5.0f;

			bord.transform.localPosition = new Vector3(basePos.x, basePos.y+ofsY, basePos.z);
			yield return 0;
		}
	}

	/// <summary>
	/// Sets the state to LOTTERY first, so handlers that need MAIN or WAIT ignore input during the
	/// draw. The previous index is read before Lottery overwrites it; it is used to clear the old
	/// cell's look and for the server log.
	/// </summary>
	void BingoMachineAnimationStart(bool useHeart)
	{
		mState.Reset(STATE.LOTTERY, true);
		int nowSheet = mSelectPageNo;
		int nowStageIndex = mSave.GetLotteryStageIndex(nowSheet);

		if (mSave.IsLottterySheet(mSelectPageNo))
		{
			// ビンゴ抽選済みの場合は前の抽選情報を消しておく。
			CellChange(nowStageIndex, mSelectPageNo, false);
		}

		EndCellBlinkAlWays();

		// 抽選
		Lottery();

		// Only a paid draw subtracts one life (passing the infinite-life flag) and sends
		// EventBingoLottery with the stage numbers before and after the draw. The fifth argument
		// is 1 normally and 99 under infinite life.
		if (useHeart == true)
		{
			mGame.mPlayer.SubLifeCountAtBingoLottery(1, mTmpInfiniteLife);

			int eventID = mSave.ID;
			int sheet = nowSheet;
			int beforeStage = -1;
			// beforeStage stays -1 when the index read before the draw is negative.
			if (nowSheet >= 0 && nowStageIndex >= 0)
			{
				BingoLevelInfo bingoStage = mDialogInfo.StageInfoList[nowSheet].BingoLevelInfoList[nowStageIndex];
				beforeStage = bingoStage.NoticeStageNo;
			}
			// Reads the index that Lottery just stored. If Lottery found no candidate, this is
			// still the previous value.
			BingoLevelInfo bingoInfo = mDialogInfo.StageInfoList[mSelectPageNo].BingoLevelInfoList[mSave.GetLotteryStageIndex(mSelectPageNo)];
			int nextStage = bingoInfo.NoticeStageNo;
			int nowBingoNum = mSave.GetAllBingoNum();
			int nowStarNum = mSave.GetAllTotalStar();
			int nowLv = GameMain.Instance.mPlayer.CurrentLevel;
			int nowHeart = GameMain.Instance.mPlayer.LifeCount;
			int nowCrown = GameMain.Instance.mPlayer.TotalStarts;

			if (mTmpInfiniteLife == false)
			{
				ServerCram.EventBingoLottery(eventID, sheet, beforeStage, nextStage, 1, nowBingoNum, nowStarNum, nowLv, nowHeart, nowCrown);
			}
			else
			{
				ServerCram.EventBingoLottery(eventID, sheet, beforeStage, nextStage, 99, nowBingoNum, nowStarNum, nowLv, nowHeart, nowCrown);
			}
		}

		// Saves the drawn cell and the life change before the animation coroutine starts.
		mGame.Save();

		StartCoroutine(BingoMachineAnimation(useHeart));
	}

	/// <summary>
	/// Over 0.35 seconds, moves the machine background, the machine and the button right by half
	/// the logical screen width, and the main reward sprite left. Example: a width of 1136 gives a
	/// shift of 568. Because the last frame's ratio is below 1, the final assignments snap
	/// everything to the exact end position. The button is activated before it slides back in.
	/// </summary>
	IEnumerator BingoButtonInOut(bool bOut)
	{
		yield return 0;

		float time = 0.0f;
		Vector2 logScreen = Util.LogScreenSize ();
		Vector3 MAP_BASE_OFFSET = new Vector3(-logScreen.x/2,0,0);
		Vector3 MAP_BASE_OFFSET_R = new Vector3(logScreen.x/2,0,0);

		if (bOut == true)
		{
			while (time < 0.35f)
			{
				float ratio = time / 0.35f;

				mBGAnim.transform.localPosition = mBGAnimPos + MAP_BASE_OFFSET_R * ratio;
				mBGMachine.transform.localPosition = mBGMachinePos + MAP_BASE_OFFSET_R * ratio;
				mBingoButton.transform.localPosition = mBingoButtonPos + MAP_BASE_OFFSET_R * ratio;
				mMainRewardSprite.transform.localPosition = mMainRewardPos + MAP_BASE_OFFSET * ratio;

				yield return 0;
				time += Time.deltaTime;
			}

			mBGAnim.transform.localPosition = mBGAnimPos + MAP_BASE_OFFSET_R;
			mBGMachine.transform.localPosition = mBGMachinePos + MAP_BASE_OFFSET_R;
			mBingoButton.transform.localPosition = mBingoButtonPos + MAP_BASE_OFFSET_R;
			mMainRewardSprite.transform.localPosition = mMainRewardPos + MAP_BASE_OFFSET;
		}
		else
		{
			NGUITools.SetActive(mBingoButton.gameObject, true);
			while (time < 0.35f)
			{
				float ratio = time / 0.35f;

				mBGAnim.transform.localPosition = mBGAnimPos + MAP_BASE_OFFSET_R * (1.0f - ratio);
				mBGMachine.transform.localPosition = mBGMachinePos + MAP_BASE_OFFSET_R * (1.0f - ratio);
				mBingoButton.transform.localPosition = mBingoButtonPos + MAP_BASE_OFFSET_R * (1.0f - ratio);
				mMainRewardSprite.transform.localPosition = mMainRewardPos + MAP_BASE_OFFSET * (1.0f - ratio);

				yield return 0;
				time += Time.deltaTime;
			}

			mBGAnim.transform.localPosition = mBGAnimPos;
			mBGMachine.transform.localPosition = mBGMachinePos;
			mBingoButton.transform.localPosition = mBingoButtonPos;
			mMainRewardSprite.transform.localPosition = mMainRewardPos;
		}
	}

	/// <summary>
	/// Slide-in for the event entry. The machine parts are placed relative to mFrontPanel's offset,
	/// and the bingo button is opened in place with no sliding.
	/// </summary>
	IEnumerator BingoButtonInFirtLoseEvent()
	{
		yield return 0;

		float time = 0.0f;
		Vector2 logScreen = Util.LogScreenSize ();
		Vector3 MAP_BASE_OFFSET = new Vector3(-logScreen.x/2,0,0);
		Vector3 MAP_BASE_OFFSET_R = new Vector3(logScreen.x/2,0,0);
		NGUITools.SetActive(mBingoButton.gameObject, true);
		mBingoButton.GetComponent<JellyImageButton>().Open(0.12f);

		Vector3 nowBGAnimPos = mBGAnimPos - mFrontPanel.transform.localPosition;
		Vector3 nowBGMachinePos = mBGMachinePos - mFrontPanel.transform.localPosition;
		while (time < 0.35f)
		{
			float ratio = time / 0.35f;

			mBGAnim.transform.localPosition = nowBGAnimPos + MAP_BASE_OFFSET_R * (1.0f - ratio);
			mBGMachine.transform.localPosition = nowBGMachinePos + MAP_BASE_OFFSET_R * (1.0f - ratio);
			mMainRewardSprite.transform.localPosition = mMainRewardPos + MAP_BASE_OFFSET * (1.0f - ratio);

			yield return 0;
			time += Time.deltaTime;
		}
		mBGAnim.transform.localPosition = nowBGAnimPos;
		mBGMachine.transform.localPosition = nowBGMachinePos;
		mMainRewardSprite.transform.localPosition = mMainRewardPos;
	}

	/// <summary>
	/// Waits one frame, slides the machine UI out and replaces any leftover animation. A 3000 by
	/// 3000 BoxCollider covers the screen so touches land on the animation object. The skip button
	/// sends BingMachineAnimationSkip, and the animation shows the drawn cell's DrawNum before
	/// calling BingMachineAnimationCallback.
	/// </summary>
	IEnumerator BingoMachineAnimation(bool useHeart)
	{
		// 1 frame 遅らせる
		yield return 0;

		// ビンゴマシンを消す
		yield return StartCoroutine(BingoButtonInOut(true));

		if (m_bingoAnim != null)
		{
			Destroy(m_bingoAnim.gameObject);
			m_bingoAnim = null;
		}

		// アニメ作成
		m_bingoAnim = Util.CreateGameObject("BingoMachineAnim", mFrontPanel.gameObject).AddComponent<BingoEventAnimation>();
		m_bingoAnim.transform.localPosition = new Vector3(0, 0, 0);
		// CELL_DIV_WIDTH lifts the animation above the base depth, and the skip button sits one
		// step higher.
		m_bingoAnim._sprite.depth = mBaseDepth + CELL_DIV_WIDTH;

		BoxCollider bingoanimCollider = m_bingoAnim.gameObject.AddComponent<BoxCollider>();
		bingoanimCollider.center = new Vector3(0, 0, 0);
		bingoanimCollider.size = new Vector3(3000, 3000, 1);

		mSkipButton = Util.CreateJellyImageButton("SkipButton", mFrontPanel.gameObject, atlas_lh);
		{
			string button = "55";
			Util.SetImageButtonInfo(mSkipButton, button, button, button, mBaseDepth + CELL_DIV_WIDTH+ 1, new Vector3(200, -250, 0), Vector3.one);
		}
		Util.AddImageButtonMessage(mSkipButton, gameObject, "BingMachineAnimationSkip", UIButtonMessage.Trigger.OnClick);
		m_bingoAnim.SetSkipButton(mSkipButton, SkipFrame);

		BingoLevelInfo _bingoInfo = mDialogInfo.StageInfoList[mSelectPageNo].BingoLevelInfoList[mSave.GetLotteryStageIndex(mSelectPageNo)];
		m_bingoAnim.ChangeAnime(LoadAnimation(EVENT1_ANIM_INDEX.EVENT1_BINGO_MACHINE), this.atlas, _bingoInfo.DrawNum, 0, BingMachineAnimationCallback);
	}

	/// <summary>
	/// Same stage setup as BingMachineAnimationAfter, but for an index passed by the caller.
	/// Enum.Parse ignores case and throws when BoxUnlock names no UNLOCK_TYPE value.
	/// </summary>
	IEnumerator StageReadyAnimation(int index)
	{
		yield return StartCoroutine(BingoButtonInOut(true));
		MapPageData.LEVEL_INFO li = new MapPageData.LEVEL_INFO();
		BingoLevelInfo _bingoInfo = mDialogInfo.StageInfoList[mSelectPageNo].BingoLevelInfoList[index];
		li.boxType = Def.BOX_TYPE.EVENT;
		if (_bingoInfo != null)
		{
			li.boxItemIndex =  (int)_bingoInfo.BoxItemId;
			li.boxUnlockType = (Def.UNLOCK_TYPE)Enum.Parse(typeof(Def.UNLOCK_TYPE), _bingoInfo.BoxUnlock, true);
			li.boxUnlockParam = _bingoInfo.BoxUnlockParam;
        }
        mGame.mCurrentStageInfo = li;
		mState.Reset(STATE.STAGE_READY, true);

		// An alternate skin or partner id of 0 falls back to the event's base skin or partner.
		if (_bingoInfo.AltSkinId != 0) {
			mGame.mEventSkinIndex = _bingoInfo.AltSkinId;
		} else {
			mGame.mEventSkinIndex = mEventInfo.eventBaseInfo.SkinId;
		}
		if (_bingoInfo.AltPartnerId != 0) {
			mGame.mEventCompanionIndex = _bingoInfo.AltPartnerId;
		} else {
			mGame.mEventCompanionIndex = mEventInfo.eventBaseInfo.PartnerId;
		}

		mCreateStageDialogCallback(_bingoInfo.StageNum, _bingoInfo.DrawNum, _bingoInfo.LimitTimesOrMoves, _bingoInfo.NoticeStageNo, mFrontPanel.gameObject);

		mSave.SetPlayInfo (mSelectPageNo, index, _bingoInfo.NoticeStageNo);
	}

	/// <summary>
	/// Refreshes mTmpInfiniteLife from the player, reskins the bingo button to match, slides the
	/// machine back in and then returns to MAIN.
	/// </summary>
	IEnumerator StageReadyBackAnimation()
	{
		mTmpInfiniteLife = mGame.mPlayer.InfiniteLife;
		{
			Vector3 position = mBingoButton.transform.localPosition;
			if (mTmpInfiniteLife == false)
			{
				Util.SetImageButtonInfo(mBingoButton, mDialogInfo.skin[EvSkin.BINGO_BUTTON], mDialogInfo.skin[EvSkin.BINGO_BUTTON], mDialogInfo.skin[EvSkin.BINGO_BUTTON],
					mBaseDepth + 1, position, Vector3.one);
			}
			else
			{
				Util.SetImageButtonInfo(mBingoButton, mDialogInfo.skin[EvSkin.BINGO_BUTTON_INFINITE], mDialogInfo.skin[EvSkin.BINGO_BUTTON_INFINITE], mDialogInfo.skin[EvSkin.BINGO_BUTTON_INFINITE],
					mBaseDepth + 1, position, Vector3.one);
            }

		}
		yield return StartCoroutine(BingoButtonInOut(false));
		mState.Reset(STATE.MAIN, true);
	}

	/// <summary>
	/// Works only during LOTTERY and before SkipFrame. It stops all sound effects, jumps the
	/// animation to SkipFrame and disables the skip button, so a second tap has no effect.
	/// </summary>
	public void BingMachineAnimationSkip(GameObject go)
	{
		if (mState.GetStatus() != STATE.LOTTERY)
		{
			return;
		}
		if (m_bingoAnim._sprite.AnimFrame < SkipFrame)
		{
			mGame.Sound.StopSeAll();
			m_bingoAnim._sprite.AnimFrame = SkipFrame;

			mSkipButton.GetComponent<JellyImageButton>().SetButtonEnable( false );
		}
	}

	/// <summary>
	/// The LOTTERY guard, together with the switch to AFTERLOTTERY, makes the follow-up start only
	/// once.
	/// </summary>
	public void BingMachineAnimationCallback(UISsSprite sprite)
	{
		if (mState.GetStatus() != STATE.LOTTERY)
		{
			return;
		}

		mState.Reset(STATE.AFTERLOTTERY, true);
		StartCoroutine(BingMachineAfterAnimation());
	}

	/// <summary>
	/// Marks the drawn cell, starts a blink effect with argument 3, removes the animation and the
	/// skip button, then waits 1.5 seconds before setting up the stage for the drawn index.
	/// </summary>
	IEnumerator BingMachineAfterAnimation()
	{
		CellChange(mSave.GetLotteryStageIndex(mSelectPageNo), mSelectPageNo, true);
		CreateCellBlinkAlWays(mSelectPageNo, 3);

		if (m_bingoAnim != null)
		{
			Destroy(m_bingoAnim.gameObject);
			m_bingoAnim = null;
		}

		if (mSkipButton != null)
		{
			Destroy(mSkipButton.gameObject);
			mSkipButton = null;
		}

		yield return new WaitForSeconds(1.5f);

 
		{
			MapPageData.LEVEL_INFO li = new MapPageData.LEVEL_INFO();
			int stageIndex = mSave.GetLotteryStageIndex(mSelectPageNo);
			int nowSheet = mSelectPageNo;
			BingoLevelInfo _bingoInfo = mDialogInfo.StageInfoList[nowSheet].BingoLevelInfoList[stageIndex];

			li.boxType = Def.BOX_TYPE.EVENT;
			if (_bingoInfo != null)
			{
				li.boxItemIndex =  (int)_bingoInfo.BoxItemId;
				li.boxUnlockType = (Def.UNLOCK_TYPE)Enum.Parse(typeof(Def.UNLOCK_TYPE), _bingoInfo.BoxUnlock, true);
				li.boxUnlockParam = _bingoInfo.BoxUnlockParam;
            }
            mGame.mCurrentStageInfo = li;
			mState.Reset(STATE.STAGE_READY, true);

			if (_bingoInfo.AltSkinId != 0) {
				mGame.mEventSkinIndex = _bingoInfo.AltSkinId;
			} else {
				mGame.mEventSkinIndex = mEventInfo.eventBaseInfo.SkinId;
			}
			if (_bingoInfo.AltPartnerId != 0) {
				mGame.mEventCompanionIndex = _bingoInfo.AltPartnerId;
			} else {
				mGame.mEventCompanionIndex = mEventInfo.eventBaseInfo.PartnerId;
			}

			mCreateStageDialogCallback(_bingoInfo.StageNum, _bingoInfo.DrawNum, _bingoInfo.LimitTimesOrMoves, _bingoInfo.NoticeStageNo, mFrontPanel.gameObject);

			mSave.SetPlayInfo (nowSheet, stageIndex, _bingoInfo.NoticeStageNo);
		}
	}

	/// <summary>
	/// Plays the clear sound and runs the shine and the clear message at the same time. After both
	/// finish, it clears mCellOpenFlag and changes to EVENT_ROOT.
	/// </summary>
	IEnumerator ClearEvent()
	{
		yield return new WaitForSeconds(0.2f);
		PlaySE(Res.SOUND_INDEX.SE_BINGO_CLEAR, Res.SE_CHANNEL.SPECIAL);
		Coroutine shineCoroutine = StartCoroutine(CreateCellChangeShine());
		Coroutine messCoroutine = StartCoroutine(CreateEventMessage(mDialogInfo.skin[EvSkin.CLEAR_MSG], 0.0f));
		yield return shineCoroutine;
		yield return messCoroutine;
		yield return new WaitForSeconds(0.1f);

		// フラグをここでfalseにして
		mCellOpenFlag = false;

		// story event
		mState.Change(STATE.EVENT_ROOT);
	}

	/// <summary>
	/// Loads the fixed demo from the collaboration story data and polls each frame until the demo's
	/// end callback sets enddemo. Then it switches the music and enters the map.
	/// </summary>
	IEnumerator StartStoryEvent()
	{
		yield return new WaitForSeconds(0.3f); // 親フェードインから少しディレイ

		// デモ開始
		bool enddemo = false;
		string demoName = "COLLABO_000";
		StoryDemoManager demo = Util.CreateGameObject("DemoManager",gameObject).AddComponent<StoryDemoManager>();
		demo.SetLoadFromCollabo();
		demo.ChangeStoryDemo(
		                     "Data/CollaboStory/"+demoName +".bin"
		                     ,demoName
		                     ,delegate (string key) { enddemo = true; });

		while (!enddemo)
			yield return 0;

		yield return new WaitForSeconds(0.3f); // フェードアウトから少しディレイ


		// ここでBGM切り替え
		mGame.Sound.PlayMusic("Sound/event1.mp3");
		mGame.Sound.SetMusicVolume(1.0f);

		// 終わったらマップへ
		mState.Change(STATE.MAP_ENTER);
	}

	/// <summary>
	/// After the tutorial start board, it starts a free draw. mTutorial is cleared right after the
	/// draw starts, while the machine animation keeps running in its own coroutine.
	/// </summary>
	IEnumerator StartTutorialEvent()
	{
		yield return new WaitForSeconds(0.3f); // 親フェードインから少しディレイ

		yield return StartCoroutine(PopUpBoardEvent(BOARD_TYPE.TUTO_START, false, STATE.EVENT_ROOT, 0.5f));

		yield return new WaitForSeconds(0.3f);

		// チュートリアル中の抽選
		BingoMachineAnimationStart( false );

		mTutorial = false;
	}

	// 全消しして抽選
	IEnumerator AutoLotteryEvent()
	{
		// Starts a free draw only when IsLottery() allows it. mAutoLotteryFlag is cleared in
		// either case.
		if ( IsLottery() == true )
		{
			BingoMachineAnimationStart(false);
		}

		mAutoLotteryFlag = false;
		yield return null;
	}
	#endregion						
}
