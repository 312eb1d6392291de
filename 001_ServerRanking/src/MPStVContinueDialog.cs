/*
 * Shows a timed continue offer during a multiplayer puzzle: the player can pay a fixed price to
 * take a target StV count, cancel, or let a 15-second countdown run out. Init must run before the
 * dialog is built so that the count and price exist for the labels. Buying deducts currency,
 * saves, and sends a server report with the ranked player list. Cancelling, the back key and the
 * timeout send the same kind of report through NoBuySendCram, but with different result pages.
 * When funds are short, a tap opens an OK-only notice and holds the dialog in WAIT until the
 * notice closes, and the chosen result reaches the caller's callback once closing finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
// ---------------------------------------------
// チーム残り星数コンティニューダイアログ
// ---------------------------------------------
public class MPStVContinueDialog : DialogBase
{
	public enum SELECT_ITEM
	{
		BUY_COMPLETE = 0,
		CANCEL,
	}

	public enum STATE
	{
		MAIN = 0,
		WAIT,
	}

	/// <summary>
	/// Seconds the player has to decide; Update counts this down only while GetBusy reports false.
	/// </summary>
	private const float					TIMEOUT_COUNT = 15.0f;
	public delegate void				OnDialogClosed(SELECT_ITEM i);

	private SELECT_ITEM					mSelectItem;
	private OnDialogClosed				mCallback;
	/// <summary>
	/// MAIN accepts button presses; WAIT blocks them while a child dialog is open.
	/// </summary>
	protected StatusManager<STATE>		mState = new StatusManager<STATE>(STATE.MAIN);
	private int							mTargetStVNum;
	private int							mPrice;
	private float						mTimeOutCount = TIMEOUT_COUNT;

	private NumberImageString			mTimeNum;
	private JALTAROImage					eventAtlas;
	private GameStateMultiPuzzle		mGameStateMultiPuzzle;

	/// <summary>
	/// Held so that a timeout can close the short-funds notice before this dialog closes.
	/// </summary>
	private ConfirmDialog				mConfirmDialog;

	public int Place { get; set; }
	
	// Use this for initialization
	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
		// While busy, only the state machine advances, so the countdown pauses.
		if (GetBusy())
		{
			mState.Update();
			return;
		}
		switch ((STATE)mState.GetStatus())
		{
			case STATE.MAIN:				break;
			case STATE.WAIT:				break;
		}
		// The timer counts down by frame time; at zero or below, the outcome becomes a cancel and
		// the no-buy report is sent.
		mTimeOutCount -= Time.deltaTime;
		if (mTimeOutCount <= 0.0f)
		{
			// もし ConfirmDialog 起動中に上がったら閉じる
			if (mConfirmDialog != null)
			{
				mConfirmDialog.Close();
				mConfirmDialog = null;
			}
			mSelectItem = SELECT_ITEM.CANCEL;
			NoBuySendCram();
			Close();
		}
		if (mTimeNum != null)
		{
			// The cast truncates, so with 14.7 seconds left the display shows 14, and during the
			// last fraction of a second it shows 0.
			mTimeNum.SetNum((int)mTimeOutCount);
		}

		mState.Update();
	}

	public void Init(GameStateMultiPuzzle _gameStateMultiPuzzle, 
						MPPuzzleManager _puzzleManager,
						int _tgNum,
						JALTAROImage _eventAtlas)
	{
		mGameStateMultiPuzzle = _gameStateMultiPuzzle;
		eventAtlas = _eventAtlas;

		mTargetStVNum = _tgNum;
		// The price is fixed at 10; BuildDialog and OnBuyPushed compare it with the player's
		// Dollar balance.
		mPrice = 10;
	}
	
	public override void BuildDialog()
	{
		UIFont font = SDGraphics.LoadFont();
		string s;

		// 背景フィルター
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UISprite filter = Util.CreateSprite("Filter", gameObject, atlas);
		Util.SetSpriteInfo(filter, "2", mBaseDepth - 0,
							Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		filter.type = UIBasicSprite.Type.Sliced;
		filter.SetDimensions(3000, 3000);

		// タッチが後ろのゲームオブジェクトに影響を及ぼさないようにするため
		filter.color = new Color(0.0f, 0.0f, 0.0f, 0.35f);
		NGUITools.AddWidgetCollider(filter.gameObject);

		//タイトル
		s = Localization.Get("ME STV Continue Title");
		InitDialogFrame(DIALOG_SIZE.MEDIUM, DIALOG_STYLE.TITLED, s, 0, "61");

		// 説明文
		s = string.Format(Localization.Get("ME STV Continue Desc"), mTargetStVNum);
		UILabel label = Util.CreateLabel("EffectTime", gameObject, font);
		Util.SetLabelInfo(label, s, mBaseDepth + 3, new Vector3(0f, -70f, 0f), 28, 0, 0, UIWidget.Pivot.Top);
		DialogBase.SetDialogLabelEffect(label);

		NumberImageString nums = Util.CreateGameObject("SetNum", gameObject).AddComponent<NumberImageString>();
		// Two digits showing the whole seconds left, starting from 15.
		nums.Init(2, (int)mTimeOutCount, mBaseDepth + 3, 1.0f, UIWidget.Pivot.Center, false, false, 0);
		nums.transform.localPosition = new Vector3(0f, -200f, 0f);
		nums.SetColor(Def.DEFAULT_MESSAGE_COLOR);

		mTimeNum = nums;

		// --------------------------------------------------
		// OKボタン
		UIImageButton button = Util.CreateJellyImageButton("BuyButton", gameObject, eventAtlas);
		Util.SetImageButtonInfo(button, "150", "150", "150", mBaseDepth + 3,
								new Vector3(0, -mDialogFrame.height + 80, 0), Vector3.one);
		Util.AddImageButtonMessage(button, gameObject, "OnBuyPushed", UIButtonMessage.Trigger.OnClick);

		// 値段
		label = Util.CreateLabel("Price", button.gameObject, font);
		Util.SetLabelInfo(label, "" + mPrice, mBaseDepth + 4,
							new Vector3(56, -2, 0), 32, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(label);
		// The price turns red when the balance is short; OnPurchaseDialogClosed checks again after
		// a purchase.
		if (mPrice > mGame.mPlayer.Dollar)
		{
			label.color = new Color(1.0f, 0.1f, 0.1f);
		}

		// --------------------------------------------------
		// 閉じるボタン
		CreateCancelButton("OnCancelPushed");
	}

	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		// Runs after the close finishes and passes whichever result the closing path set.
		if (mCallback != null)
		{
			mCallback(mSelectItem);
		}
		GameObject.Destroy(gameObject);
	}
	
	/// <summary>
	/// The back key acts like the cancel button, including its busy and state checks.
	/// </summary>
	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	public void OnBuyPushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}
		if ((STATE)mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		// A tap on a disabled button is ignored entirely.
		if (go.GetComponent<JellyImageButton>().IsEnable())
		{
			if (mPrice <= mGame.mPlayer.Dollar)
			{
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE, -1);
				mSelectItem = SELECT_ITEM.BUY_COMPLETE;

				// Stored before the report is built, so ssgrank below equals mTargetStVNum.
				mGame.mPlayer.TrialEvent2SaveData.StVectoriesNum = mTargetStVNum;

				// Read before SubDollar, so the spend record gets the balance from before the
				// payment.
				int marketcurrency = mGame.mPlayer.MasterCurrency;
				mGame.mPlayer.SubDollar(mPrice);
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PAY, -1);
				mGame.Save();

				// サーバー通信
				int stagenumber = mGame.mCurrentStage.StageNumber;
				int event_id = mGame.mPlayer.TrialEvent2SaveData.ID;
				int ssgrank = mGame.mPlayer.TrialEvent2SaveData.StVectoriesNum;
				int towerpt = mGame.mPlayer.TrialEvent2SaveData.WPoint;

				List<MPGamePlayerInfo>	plList = new List<MPGamePlayerInfo>();
				// If building the ranked list throws, the report is still sent, with zero players.
				try
				{
					plList = MPGamePlayerManager.instance.GetSortedRankPlayers(new MPGamePlayerManager.GetMPGMIScore(mGameStateMultiPuzzle.GetPlayerResult));
				}
				catch
				{
					plList = new List<MPGamePlayerInfo>();
				}
				List<MPGamePlayerInfo> MPInfoM = plList;
				Dictionary<string, string> fbidDic = new Dictionary<string, string>();
				foreach(MyFriend mf in mGame.mOptions.Friends.Values)
				{
					// A later friend with the same HiveId overwrites an earlier one.
					fbidDic[mf.HiveId] = mf.Fbid;
				}

				int playersNum = MPInfoM.Count;
				List<string> ranklist = new List<string>();
				List<string> hiveidList = new List<string>();
				List<string> buaddBoostList = new List<string>();
				List<string> fbidList = new List<string>();
				for (int p = 0; p < playersNum; p++)
				{
					MPGamePlayerInfo info = MPInfoM[p];
					ranklist.Add("" + (info.rank + 1));
					hiveidList.Add(info.HiveID);
					int addBoost = -1;
					// On a miss, TryGetValue writes 0 to its out value, so a player with no
					// booster entry is sent as 0, not -1.
					mGameStateMultiPuzzle.mUsePUBoosters.TryGetValue(info.HiveID, out addBoost);
					buaddBoostList.Add("" + addBoost);

					string fbid = null;
					// A missing or empty id is sent as "0", so each player still has a field.
					if (!fbidDic.TryGetValue(info.HiveID, out fbid) || string.IsNullOrEmpty(fbid))
					{
						fbid = "0";
					}
					fbidList.Add(fbid);
				}
				string ranks = string.Join(",", ranklist.ToArray());
				string hiveids = string.Join(",", hiveidList.ToArray());
				string buaddBoosts = string.Join(",", buaddBoostList.ToArray());
				string fbids = string.Join(",", fbidList.ToArray());
				// Adds one comma per seat missing below four; with two players, ranks "1,2"
				// becomes "1,2,,", which splits into four fields.
				for (int p = playersNum; p < 4; p++)
				{
					ranks += ",";
					hiveids += ",";
					buaddBoosts += ",";
					fbids += ",";
				}

				int masterflg = 0;
				if (NetworkManager.instance != null && 
					NetworkManager.instance.isMasterClient)
				{
					masterflg = 1;
				}

				int page_id = (int)SMVertical.PAGE_PUZZLE_MULTI_JELLY_STAGE3_RESULT;
				MPGamePlayerInfo myinfo = MPGamePlayerManager.instance.MyMPGamePlayerInfo;
				if (myinfo != null)
				{
					int myaddBoost = -1;
					mGameStateMultiPuzzle.mUsePUBoosters.TryGetValue(myinfo.HiveID, out myaddBoost);

					// 結果画面スキンチェック
					if ((myaddBoost > 0) &&
						((myaddBoost == (int)Def.BOOSTER_KIND.MP_POINTUP1) ||
						 (myaddBoost == (int)Def.BOOSTER_KIND.MP_POINTUP2) ||
						 (myaddBoost == (int)Def.BOOSTER_KIND.MP_POINTUP3)))
					{
						page_id = (int)SMVertical.PAGE_PUZZLE_MULTI_JELLY_STAGE3_RESULT_1;
					}
				}

				int lifecount = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
				int totalstars = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;
				
				ServerCram.MPBuyStVGuard(stagenumber, event_id, mPrice, ssgrank, towerpt,
										 masterflg, playersNum, ranks, hiveids, buaddBoosts, fbids,
										 page_id, lifecount, totalstars, null);

				// CR.GA 星数追加コンティニュー
				string itemname = "MPStVGuard." + ssgrank.ToString();
				// The item name carries the count, so a count of 3 is recorded as "MPStVGuard.3".
				SingletonMonoBehaviour<Marketing>.Instance.Spend(itemname, "Gem", 1, mPrice);
				mGame.CramSpendGem(Def.GEM_SPEND_KIND.STV_CONTINUE, marketcurrency, mPrice, event_id);

				Close();
			}
			else
			{
				// The notice is created under this dialog's parent, 10 depths above it, and its
				// callback only returns the state to MAIN.
				ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", transform.parent.gameObject).AddComponent<ConfirmDialog>();
				dialog.Init(Localization.Get("NoMoreSD_Title"), Localization.Get("NoMoreSD_Desc_NotPurchase"),
					ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
				dialog.SetClosedCallback(OnConfirmClosedCancelOnly);
				dialog.SetBaseDepth(mBaseDepth + 10);
				mConfirmDialog = dialog;
				// WAIT makes the buy, cancel and SD handlers return early until the notice closes.
				mState.Reset(STATE.WAIT, true);
			}
		}
	}
	
	public void OnConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		// OK opens the purchase dialog and stays in WAIT until that dialog closes and its callback
		// returns to MAIN; any other choice returns to MAIN at once.
		if (item == ConfirmDialog.SELECT_ITEM.OK)
		{
			PurchaseDialog dialog = Util.CreateGameObject("PurchasDialog", transform.parent.gameObject).AddComponent<PurchaseDialog>();
			dialog.SetBaseDepth(mBaseDepth + 10);
			dialog.SetClosedCallback(OnPurchaseDialogClosed);
		}
		else
		{
			mState.Change(STATE.MAIN);
		}
		mConfirmDialog = null;
	}

	public void OnConfirmClosedCancelOnly(ConfirmDialog.SELECT_ITEM item)
	{
		// キャンセル専用
		mConfirmDialog = null;
		mState.Change(STATE.MAIN);
	}

	public void OnSDPushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}

		if ((STATE)mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		// Opens the purchase dialog directly; OnPurchaseDialogClosed returns the state to MAIN.
		PurchaseDialog dialog = Util.CreateGameObject("PurchasDialog", transform.parent.gameObject).AddComponent<PurchaseDialog>();
		dialog.SetBaseDepth(mBaseDepth + 10);
		dialog.SetClosedCallback(OnPurchaseDialogClosed);

		mState.Reset(STATE.WAIT, true);
	}

	public void OnPurchaseDialogClosed()
	{
		// Finds the price label by object name with GameObject.Find, which searches the whole
		// scene, then colours it again against the new balance.
		UILabel lbl = GameObject.Find("Price").GetComponent<UILabel>();
		if (mPrice > mGame.mPlayer.Dollar)
		{
			lbl.color = new Color(1.0f, 0.1f, 0.1f);
		}
		else
		{
			lbl.color = Def.DEFAULT_MESSAGE_COLOR;
		}

		mState.Change(STATE.MAIN);
	}

	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}

		if ((STATE)mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1);
		mSelectItem = SELECT_ITEM.CANCEL;

		// The no-buy report is sent before closing.
		NoBuySendCram();

		Close();
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}

	// 購入が行われずに完了した
	public void NoBuySendCram()
	{
		// サーバー通信
		int stagenumber = mGame.mCurrentStage.StageNumber;
		// Builds the same report as the buy path, but takes mTargetStVNum directly because nothing
		// was saved, still sends mPrice although nothing was charged, and defaults to the STAGE4
		// result pages.
		int event_id = mGame.mPlayer.TrialEvent2SaveData.ID;
		int ssgrank = mTargetStVNum;
		int towerpt = mGame.mPlayer.TrialEvent2SaveData.WPoint;
		
		List<MPGamePlayerInfo>	plList = new List<MPGamePlayerInfo>();
		try
		{
			plList = MPGamePlayerManager.instance.GetSortedRankPlayers(new MPGamePlayerManager.GetMPGMIScore(mGameStateMultiPuzzle.GetPlayerResult));
		}
		catch
		{
			plList = new List<MPGamePlayerInfo>();
		}
		List<MPGamePlayerInfo> MPInfoM = plList;
		Dictionary<string, string> fbidDic = new Dictionary<string, string>();
		foreach(MyFriend mf in mGame.mOptions.Friends.Values)
		{
			fbidDic[mf.HiveId] = mf.Fbid;
		}

		int playersNum = MPInfoM.Count;
		List<string> ranklist = new List<string>();
		List<string> hiveidList = new List<string>();
		List<string> buaddBoostList = new List<string>();
		List<string> fbidList = new List<string>();
		for (int p = 0; p < playersNum; p++)
		{
			MPGamePlayerInfo info = MPInfoM[p];
			ranklist.Add("" + (info.rank + 1));
			hiveidList.Add(info.HiveID);
			int addBoost = -1;
			mGameStateMultiPuzzle.mUsePUBoosters.TryGetValue(info.HiveID, out addBoost);
			buaddBoostList.Add("" + addBoost);

			string fbid = null;
			if (!fbidDic.TryGetValue(info.HiveID, out fbid) || string.IsNullOrEmpty(fbid))
			{
				fbid = "0";
			}
			fbidList.Add(fbid);
		}
		string ranks = string.Join(",", ranklist.ToArray());
		string hiveids = string.Join(",", hiveidList.ToArray());
		string buaddBoosts = string.Join(",", buaddBoostList.ToArray());
		string fbids = string.Join(",", fbidList.ToArray());
		// Same padding as the buy path: with three players, ranks "1,2,3" becomes "1,2,3,", which
		// gives four fields.
		for (int p = playersNum; p < 4; p++)
		{
			ranks += ",";
			hiveids += ",";
			buaddBoosts += ",";
			fbids += ",";
		}

		int masterflg = 0;
		if (NetworkManager.instance != null && 
			NetworkManager.instance.isMasterClient)
		{
			masterflg = 1;
		}
		
		int page_id = (int)SMVertical.PAGE_PUZZLE_MULTI_JELLY_STAGE4_RESULT;
		
		MPGamePlayerInfo myinfo = MPGamePlayerManager.instance.MyMPGamePlayerInfo;
		if (myinfo != null)
		{
			int myaddBoost = -1;
			mGameStateMultiPuzzle.mUsePUBoosters.TryGetValue(myinfo.HiveID, out myaddBoost);

			// 結果画面スキンチェック
			if ((myaddBoost > 0) &&
				((myaddBoost == (int)Def.BOOSTER_KIND.MP_POINTUP1) ||
				(myaddBoost == (int)Def.BOOSTER_KIND.MP_POINTUP2) ||
				(myaddBoost == (int)Def.BOOSTER_KIND.MP_POINTUP3)))
			{
				// With a POINTUP1, 2 or 3 booster, the alternate STAGE4 page replaces the default.
				page_id = (int)SMVertical.PAGE_PUZZLE_MULTI_JELLY_STAGE4_RESULT_1;
			}
		}
		
		int lifecount = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
		int totalstars = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;
		
		ServerCram.MPBuyStVGuard(stagenumber, event_id, mPrice, ssgrank, towerpt,
			masterflg, playersNum, ranks, hiveids, buaddBoosts, fbids,
			page_id, lifecount, totalstars, null);
	}
}
