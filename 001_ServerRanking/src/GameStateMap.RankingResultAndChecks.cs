/*
 * Runs the map screen's post-load checks: claiming multi-play ranking rewards, deciding when the
 * cockpit may show, and starting one-off tutorials, transfer-code prompts and leftover login
 * lottery rewards. Ranking rewards move through a chain of states that share mEventRankingList as
 * a queue. Each step works on entry [0], and any failure drops that entry, then goes to
 * NETWORK_06_01 for the next one or to NETWORK_EPILOGUE once the list is empty. Each Check method
 * returns true when it has taken over the state machine, usually by switching to WAIT until a
 * tutorial or dialog finishes.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

public partial class GameStateMap : GameState, IMapAvater
{
	/// <summary>
	/// In minutes, so 1440 is one day between transfer-code prompts; TransferCodeCheck uses it
	/// unless EventInfo supplies a positive RequestTransferCodeFreq.
	/// </summary>
	public static readonly int DEFAULT_TRANSFER_CODE_REQUEST_FREQ = 1440;	// [分]

	private class _GetRankingData
	{
		public _GetRankingData() { }
		public int count { get; set; }
		public int stg { get; set; }
		public List<StageRankingData> results { get; set; }
	}
	private static object mRankingDataLock = new object();

	/// <summary>
	/// Returns true only in MAIN once 0.35 s have passed since the last page move, in WAIT while a
	/// tutorial plays with the cockpit not turned off, or in COOKPITONWAIT. Page-move states stamp
	/// mPageMoving, so a stamp at 10.0 keeps a MAIN check at 10.2 false; at 10.4 it is true and the
	/// stamp resets to 0.
	/// </summary>
	public bool IsOnScreenCockpit()
	{
		switch (mState.GetStatus())
		{
			case STATE.MAIN:
				if ((Time.realtimeSinceStartup - mPageMoving) < 0.35f)
				{
					return false;
				}
				mPageMoving = 0.0f;
				break;
			case STATE.PAGEDOWN:
			case STATE.PAGEDOWN_DO:
			case STATE.PAGEUP:
			case STATE.PAGEUP_DO:
				mPageMoving = Time.realtimeSinceStartup;
				return false;
			case STATE.PAGEUP_FOR_STAGEOPEN:
			case STATE.PAGEUP_FOR_STAGEOPEN_DO:
			case STATE.STAGEOPEN_WAIT:
			case STATE.ACCESSORIEOPEN_WAIT:
			case STATE.STAREFFECT_WAIT:
			case STATE.MAXLEVELOPEN_PAGEMOVE_FADEOUT:
			case STATE.MAXLEVELOPEN_PAGEMOVE_FADEIN:
			case STATE.MAXLEVELOPEN_ANIMEWAIT:
			case STATE.ROADBLOCKOPEN_PAGEMOVE_FADEOUT:
			case STATE.ROADBLOCKOPEN_PAGEMOVE_FADEIN:
				return false;
			case STATE.WAIT:
				if (!mGame.mTutorial.IsTutorialPlaying() || mGame.mTutorial.IsCockPitOff())
				{
					return false;
				}
				break;
			case STATE.COOKPITONWAIT:
				break;
			default:
				return false;
		}
		return true;
	}
	/// <summary>
	/// Reads the page in ring slot GetRingIndex(0) and returns null while that slot holds no page.
	/// </summary>
	public MapPageData GetCurrentMapPageData()
	{
		if (mPage[GetRingIndex(0)] == null)
		{
			return null;
		}
		return mPage[GetRingIndex(0)].mData;
	}
	/// <summary>
	/// Returns true when the running tutorial is one of the two that react to the option button, so
	/// the caller knows the push was consumed.
	/// </summary>
	public bool OnTutorialOptionPushed()
	{
		if (mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.PARTNER_SELECT_IN_MAP_0)
		{
			if(!mPlayEvPartnerTutorial)
			{
				// ツール開放
				if(mTutorialMessage != null)
				{
					mTutorialMessage.Close();
				}
			}
			else
			{
				// 着せ替え開放
				OnTutorialFinished(mGame.mTutorial.mCurrentTutorial, TutorialMessageDialog.SELECT_ITEM.TAP);
			}
			return true;
		}
		else if (mGame.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.COLLECTION_1)
		{
			// 図鑑に行く
			if(mTutorialMessage != null)
			{
				mTutorialMessage.Close();
			}
			return true;
		}
		return false;
	}
	public bool IsEnableButton()
	{
		if (!IsStateMain || IsShowingMarketingScreen)
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// Counts any avatar state other than WAIT as walking; with no avatar it reports false.
	/// </summary>
	bool IMapAvater.IsWalking()
	{
		if (mAvater != null && mAvater.mState.GetStatus() != MapAvater.STATE.WAIT)
		{
			return true;
		}
		return false;
	}
	void IMapAvater.MoveToStageButton(int stageNo)
	{
		if (mAvater != null)
		{
			mAvater.MoveToStageButton(stageNo);
		}
	}
	void IMapAvater.SetAlpha(float alpha)
	{
		if (mAvater != null)
		{
			mAvater.SetAlpha(alpha);
		}
	}

	// Ranking.
	private void Network_OnRankingResultCheck0()
	{
		// 保存データ追加.
		if (mGame.mPlayer.MultiPlayRankingSaveData != null && mGame.mPlayer.MultiPlayRankingSaveData.Count > 0)
		{
			// Copies every non-null saved ranking entry into the work queue before the frequency
			// gate, so the queue is filled even when this run ends early.
			foreach (KeyValuePair<string, EventRankingSaveData> item in mGame.mPlayer.MultiPlayRankingSaveData)
			{
				EventRankingSaveData data = item.Value;
				if (data == null)
				{
					continue;
				}
				mEventRankingList.Add(data);
			}
		}

		// 頻度制限.
		long betweenMinutes = DateTimeUtil.BetweenMinutes(mGame.mPlayer.LastGetMultiPlayRankingGiftTime, System.DateTime.Now);
		// GET_RANK_REWARD_FREQ is a minimum gap in minutes, and a value of 0 or less turns the
		// gate off. With 60, a last claim 45 minutes ago ends the run.
		long ALLOW_OFFSET = GameMain.GET_RANK_REWARD_FREQ;
		if (ALLOW_OFFSET > 0 && (betweenMinutes < ALLOW_OFFSET))
		{
			// 指定分数が経過していなければ処理を行わない.
			mState.Change(STATE.NETWORK_EPILOGUE);
			return;
		}
		
		if (mEventRankingList == null || mEventRankingList.Count <= 0)
		{
			mState.Change(STATE.NETWORK_EPILOGUE);
			return;
		}
		
		// 古い順に処理.
		mEventRankingList.Sort();
		
		// The sort comes first so that entry [0], used by every later step, is the oldest entry.
		mState.Change(STATE.NETWORK_06_01);
	}

	private void Network_OnRankingResultCheck1()
	{
		// Assumes the queue is non-empty, which Check0 guarantees before it switches here.
		EventRankingSaveData saveData = mEventRankingList[0];
		// A false return means the status request could not be sent; that entry is dropped.
		if (!mGame.Server_RankingStatus(saveData.rankingID))
		{
			mEventRankingList.RemoveAt(0);
			if (mEventRankingList.Count <= 0)
			{
				mState.Change(STATE.NETWORK_EPILOGUE);
			}
			// 通信失敗してたら次に進まずここでストップ
			return;
		}

		// 判定が無いと何度も呼ばれてしまうため通信成功した時点で日付セット.
		mGame.mPlayer.LastGetMultiPlayRankingGiftTime = System.DateTime.Now;
		
		// The timestamp is set only after a request was sent, so failed sends do not start the
		// frequency wait.
		mState.Change(STATE.NETWORK_06_02);
	}

	/// <summary>
	/// Polls until the status request completes and does nothing on earlier calls.
	/// </summary>
	private void Network_OnRankingResultCheck2()
	{
		if (GameMain.mRankingStatusDone)
		{
			EventRankingSaveData saveData = mEventRankingList[0];
			
			// Only a decided ranking moves on; running, tallying or errored rankings are dropped
			// from this run.
			if (GameMain.mRankinStatusResponce == null || !GameMain.mRankinStatusResponce.IsNotError(0) || !GameMain.mRankinStatusResponce.IsDecideStatus(0))
			{
				// ステータスが確定になっていない（開催中 or 集計中 or 何らかのエラーの場合）
				// ランキング情報削除・その他.
				if (GameMain.mRankinStatusResponce!=null)
				{
					// Save data is deleted for ended or invalid ranking IDs only; other undecided
					// entries stay saved and are tried on a later run.
					bool isEnd = GameMain.mRankinStatusResponce.IsNotError(0) && GameMain.mRankinStatusResponce.IsEndStatus(0);
					bool isInvaild = GameMain.mRankinStatusResponce.IsInvalidRankID();
					if(isEnd || isInvaild)
					{
						mGame.mPlayer.DeleteEventRankingSaveData(saveData.rankingID);
						mGame.Save();
					}
				}
				mEventRankingList.RemoveAt(0);
				if (mEventRankingList.Count <= 0)
				{
					mState.Change(STATE.NETWORK_EPILOGUE);
				}
				else
				{
					mState.Change(STATE.NETWORK_06_01);
				}
				return;
			}
			// The score sent counts only if it reaches the border. With a border of 1000, a total
			// of 800 sends 0, while 1200 sends 1200.
			int point = 0;
			if(saveData.appTotalPoint >= saveData.scoreBorderPoint)
			{
				point = saveData.appTotalPoint;
			}
			if (!mGame.Server_RankingGetRank(saveData.rankingID, point, saveData.appPlayCount, true))
			{
				// ランキング報酬受け取り失敗.
				mEventRankingList.RemoveAt(0);
				if (mEventRankingList.Count <= 0)
				{
					mState.Change(STATE.NETWORK_EPILOGUE);
				}
				else
				{
					mState.Change(STATE.NETWORK_06_01);
				}
				return;
			}
			
			mState.Change(STATE.NETWORK_06_03);
		}
	}

	private void Network_OnRankingResultCheck3()
	{
		// Waits for the rank request to finish, like Check2 does with the status request.
		if (GameMain.mRankingGetRankDone)
		{
			EventRankingSaveData saveData = mEventRankingList[0];
			// 自身の順位取得失敗.
			if (GameMain.mGetRankResponse == null || !GameMain.mGetRankResponse.IsNotError())
			{
				// ランキング報酬受け取り失敗.
				mEventRankingList.RemoveAt(0);
				if (mEventRankingList.Count <= 0)
				{
					mState.Change(STATE.NETWORK_EPILOGUE);
				}
				else
				{
					mState.Change(STATE.NETWORK_06_01);
				}
				return;
			}
			// ランキング情報を表示用情報に変換.
			mRequestRankingDispData = GameMain.mGetRankResponse.ToEventRankingDispData(saveData.appTotalPoint, saveData.rankingID);

			// プレゼントBOXに追加リクエスト送信.
			bool flag = Server.RankingGetReward(saveData.rankingID, 30);
			// 通信失敗してたら進まない.
			if (!flag)
			{
				// ランキング報酬受け取り失敗.
				mEventRankingList.RemoveAt(0);
				if (mEventRankingList.Count <= 0)
				{
					mState.Change(STATE.NETWORK_EPILOGUE);
				}
				else
				{
					mState.Change(STATE.NETWORK_06_01);
				}
				return;
			}

			// 追加待ち.
			mState.Change(STATE.WAIT);
		}
	}
	
	/// <summary>
	/// Server callback for RankingGetReward. Gifts are granted and save data deleted only when
	/// result is 0 and the response reports no error.
	/// </summary>
	private void Server_OnRankingGetReward(int result, object data)
	{
		if (result == 0)
		{
			EventRankingSaveData saveData = mEventRankingList[0];
			ServerRanking.GetRewardResponse param = data as ServerRanking.GetRewardResponse;
			if (param != null)
			{
				if (param.IsNotError() == true)
				{
					// Collects the IDs of the granted rewards so a single confirmation request can
					// cover all of them.
					List<int> idList = new List<int>();
					if (param.results != null)
					{
						for (int i = 0; i < param.results.Count; i++)
						{
							GiftItem gItem = param.results[i].ToGiftItem();
							idList.Add(param.results[i].id);
							// プレゼントアイテムリストに追加.
							mGame.AddGiftRanking(gItem, Def.ITEM_GET_KIND.MULTIPLAY_RANKING, saveData.rankingID);
						}
					}
					// No confirmation is sent when the response held no rewards.
					if (idList.Count > 0)
					{
						// stgのIDじゃなくて、RANKING_CONFIGのIDなんだな罠。
						Server.RankingGotReward(mRequestRankingDispData.rankingID.ToString(), idList);	// 受け取りリクエストの送信.
					}
					// ランキング報酬受け取り済みに追加リスト.
					mEventRankingResponceRankList.Add(mRequestRankingDispData);

					// 終了した分のデータは消す、受け取り済みにしたもの.
					mGame.mPlayer.DeleteEventRankingSaveData(mRequestRankingDispData.rankingID);
					// 保存.
					mGame.Save();
				}
			}
		}
		
		// The head entry is removed whatever the outcome, so one failed reward does not stall the
		// rest of the queue.
		mEventRankingList.RemoveAt(0);
		if (mEventRankingList.Count <= 0)
		{
			mState.Change(STATE.NETWORK_EPILOGUE);
		}
		else
		{
			mState.Change(STATE.NETWORK_06_01);
		}
	}

	// ランキング結果のチェック.
	private bool RankingResultCheck()
	{
		// 一時ステート処理用リストがもし残っていたら流す.
		if (mEventRankingResponceRankList != null && mEventRankingResponceRankList.Count > 0)
		{
			mState.Change(STATE.RANKING_RESULT_0);
			return true;
		}
		return false;
	}

	// ランキング結果用のダイアログビューい遷移用のコールバック関数
	private void OnRankUpDownDialogClosed()
	{
		// Hands control back to the ranking result states once the rank-change dialog closes.
		mState.Change(STATE.RANKING_RESULT_1);
	}

	private bool MedalTutorialExistingPlayer()
	{
		// Every tutorial check waits for the game info download, since cockpit button flags and
		// settings depend on it.
		if(!GameMain.IsGetGameInfoDone)
		{
			return false;
		}
		if(!mGame.mPlayer.IsTutorialCompleted(498) && mCockpit != null && mCockpit.MedalStorelButtonEnble)
		{
			TutorialStart(Def.TUTORIAL_INDEX.MEDAL_EXISTING_PLAYER_0, false);
			mState.Change(STATE.WAIT);
			return true;
		}
		return false;
	}

	private bool SaleStoreTutorial()
	{
		if(!GameMain.IsGetGameInfoDone)
		{
			return false;
		}
		if (!mGame.mPlayer.IsTutorialCompleted(560) && mCockpit != null && mCockpit.SpecialSaleButtonEnble)
		{
			TutorialStart(Def.TUTORIAL_INDEX.FIRSTOPENSALESHOP_0, false);
			mState.Change(STATE.WAIT);
			return true;
		}
		return false;
	}

	/// <summary>
	/// The skip-ticket tutorial is checked before the login lottery one. The lottery tutorial also
	/// needs network access, its cockpit button, neither tutorial 847 nor 850 completed, and
	/// ClearLevel of at least 8.
	/// </summary>
	private bool TutorialStartCheck()
	{
		if(!GameMain.IsGetGameInfoDone)
		{
			return false;
		}
		if( !mGame.mPlayer.IsTutorialCompleted(799)
		  && mGame.mPlayer.SkipTicket > 0 )
		{
			TutorialStart(Def.TUTORIAL_INDEX.SKIPTICKET_GET0, false);
			mState.Change(STATE.WAIT);
			return true;
		}
		else if( InternetReachability.IsEnable && mCockpit.LoginBonusButtonEnble
		  && !mGame.mPlayer.IsTutorialCompleted(847) && !mGame.mPlayer.IsTutorialCompleted(850)
		  && mGame.mPlayer.ClearLevel >= 8)
		{
			TutorialStart(Def.TUTORIAL_INDEX.LOGINLOTTERY_MAPTUT_0, false);
			mState.Change(STATE.WAIT);
			return true;
		}
		return false;
	}

	private bool TransferCodeCheck()
	{
		if(!GameMain.IsGetGameInfoDone)
		{
			return false;
		}
		TransferScreenFlow.FirstTransferCodeGenerateReason reason;
		// requestedTransferCode limits the prompt to once for this map instance; the time gate
		// below limits it across sessions.
		if(!requestedTransferCode && TransferScreenFlow.ShouldGenerateTransferCode(mGameState.mPrevGameState == GameStateMain.GAME_STATE.TITLE, out reason))
		{
			// 頻度制限
			long betweenMinutes = DateTimeUtil.BetweenMinutes(mGame.mPlayer.LastRequestTransferCode, System.DateTime.Now);
			long requestFrequency = DEFAULT_TRANSFER_CODE_REQUEST_FREQ;
			if(GameMain.EventInfo != null && GameMain.EventInfo.RequestTransferCodeFreq > 0)
			{
				requestFrequency = GameMain.EventInfo.RequestTransferCodeFreq;
			}
			// With the default 1440, a last request 600 minutes ago returns false; with a
			// frequency of 0 or less the gate is skipped.
			if (requestFrequency > 0 && (betweenMinutes < requestFrequency))
			{
				return false;
			}

			// The state and timestamp are set before the flow opens, so a closed or interrupted
			// flow still counts as a request; its callback returns to MAIN.
			mState.Change(STATE.WAIT);
			requestedTransferCode = true;
			mGame.mPlayer.LastRequestTransferCode = System.DateTime.Now;

			TransferScreenFlow.Create(gameObject, mRoot, TransferScreenFlow.ExecuteType.FirstGenerateCode, delegate
			{
				mState.Change(STATE.MAIN);
			}, TransferScreenFlow.FirstTransferCodeGeneratePlace.NormalMap, reason, 60);
			return true;
		}
	
		return false;
	}

	private bool CheckIncompleteLoginLotteryReward()
	{
		if(mGame.mPlayer.LoginLotteryData.mReservedReward == null || mGame.mPlayer.LoginLotteryData.mReservedReward.Count <= 0)
		{
			return false;
		}

		// Only the first two reserved rewards are passed to the dialog; a second one is optional.
		var item = mGame.mPlayer.LoginLotteryData.mReservedReward[0];
		LoginLotteryReserveSaveData secondItem = null;
		if(mGame.mPlayer.LoginLotteryData.mReservedReward.Count > 1)
		{
			secondItem = mGame.mPlayer.LoginLotteryData.mReservedReward[1];
		}

		mState.Change(STATE.WAIT);
		// すでに抽選の結果未受け取りが残っているので、まずはそれを処理する
		// 再度の提供処理になるが、何らかの事情で未付与だったケースもあるので、ここで付与しないと詰む
		LoginLotteryController.AddReservedGift();

		LoginLotteryRewardConfirmDialog dialog = Util.CreateGameObject("confirmDialog", mRoot).AddComponent<LoginLotteryRewardConfirmDialog>();
		dialog.Init(item, secondItem);
		// Closing the dialog is the only path back to MAIN from the WAIT set above.
		dialog.SetClosedCallback((ConfirmDialog.SELECT_ITEM si)=>
																				 {
			mState.Change(STATE.MAIN);
		});
		dialog.SetBaseDepth(70);
		return true;
	}

	/// <summary>
	/// Lets all six anchors recompute on every frame, then SetRunOnlyOnceDelay freezes them again
	/// after 1.5 s.
	/// </summary>
	public void TempUpdateAnchor()
	{
		mAnchorTop.runOnlyOnce = false;
		mAnchorTopLeft.runOnlyOnce = false;
		mAnchorBottom.runOnlyOnce = false;
		mAnchorBottomRight.runOnlyOnce = false;
		mAnchorBottomLeft.runOnlyOnce = false;
		mAnchorCenter.runOnlyOnce = false;

		mAnchorTop.enabled = true;
		mAnchorTopLeft.enabled = true;
		mAnchorBottom.enabled = true;
		mAnchorBottomRight.enabled = true;
		mAnchorBottomLeft.enabled = true;
		mAnchorCenter.enabled = true;

		StartCoroutine(SetRunOnlyOnceDelay());
	}

	private IEnumerator SetRunOnlyOnceDelay()
	{
		yield return new WaitForSeconds(1.5f);

		mAnchorTop.runOnlyOnce = true;
		mAnchorTopLeft.runOnlyOnce = true;
		mAnchorBottom.runOnlyOnce = true;
		mAnchorBottomRight.runOnlyOnce = true;
		mAnchorBottomLeft.runOnlyOnce = true;
		mAnchorCenter.runOnlyOnce = true;
	}

	private GameObject GetGemPlus()
	{
		// Returns null when no cockpit exists, so callers must check for it.
		return (mCockpit != null) ? mCockpit.mGemPlusObject : null;
	}
}
