/*
 * Runs the login lottery, a weighted prize draw whose weights depend on the player's segment, with
 * an optional extra draw after watching an ad. Create adds the component and calls Init, and the
 * first Update opens LoginLotteryDialog and, when needed, a tutorial. Button callbacks from the
 * dialog act only in MAIN and switch to WAIT; each follow-up dialog or animation callback then
 * returns to MAIN or ends with Finish. StartLottery draws a prize, stores it in the player's
 * reserved reward list, reports it and saves. When the dialog's animation ends, AddReservedGift
 * grants the reserved rewards and clears them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoginLotteryController : MonoBehaviour
{
	public enum STATE
	{
		INIT,
		MAIN,
		WAIT
	}

	public enum DispRewardAddInfo
	{
		None,
		MaxHeart,
		MaxMedal
	}

	public enum Segment
	{
		beginner,
		middle,
		expart
	}

	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);

	/// <summary>
	/// When a drawn prize has a positive RandomBooster amount, one of these eight kinds is picked
	/// uniformly as a second reward.
	/// </summary>
	private static readonly Def.BOOSTER_KIND[] RandomBoosterTable = new Def.BOOSTER_KIND[8]
	{
		Def.BOOSTER_KIND.WAVE,
		Def.BOOSTER_KIND.BOMB,
		Def.BOOSTER_KIND.RAINBOW,
		Def.BOOSTER_KIND.SELECT_ONE,
		Def.BOOSTER_KIND.SELECT_LINE,
		Def.BOOSTER_KIND.ADD_MOVES,
		Def.BOOSTER_KIND.FORCE_SWAP,
		Def.BOOSTER_KIND.COLOR_CRUSH
	};

	/// <summary>
	/// Thresholds for GetSegmet: BeginnerSeg is compared with total play time in minutes, and
	/// ExpartSeg with the gap between the highest playable level and the max level.
	/// </summary>
	private int BeginnerSeg;

	private int ExpartSeg;

	/// <summary>
	/// When true, DoLottery uses the BigWin weights and StartLottery doubles the drawn quantity.
	/// </summary>
	private bool isSpecialDay;

	/// <summary>
	/// FinishButtonInner offers an ad draw only while today's earlier draws stay below this count.
	/// </summary>
	private int MovieNum;

	/// <summary>
	/// Set after a successful ad in this controller and blocks a second ad offer.
	/// </summary>
	private bool alreadyViewMovie;

	/// <summary>
	/// Set by StartLottery; when it is set, cancelling shows the next-day message before closing.
	/// </summary>
	private bool alreadyOncePlay;

	private LoginLotteryDialog mMainDialog;

	/// <summary>
	/// Set when an ad ends; Update restarts the menu music once and clears it.
	/// </summary>
	private bool replayMusic;

	private Action mUpdateAncor;

	/// <summary>
	/// Notice returned by AddReservedGift for the last draw; onFinishLotteryButton shows it before
	/// moving on.
	/// </summary>
	private DispRewardAddInfo mItemAddInfo;

	/// <summary>
	/// Copied to mLastPlayTime when a draw uses the free right.
	/// </summary>
	private DateTime mDispDateTime = DateTimeUtil.UnitTimeEpoch;

	private int mBaseDepth;

	private Action mDidCloseEvent;

	public static LoginLotteryController Create(GameObject parent, int BeginnerSeg, int ExpartSeg, bool isSpecialDay, int MovieNum, DateTime dispedTime, int baseDepth, Action didClose, Action updateAncor)
	{
		GameObject parent2 = Util.CreateGameObject("LoginLottery", parent);
		LoginLotteryController loginLotteryController = parent2.AddComponent<LoginLotteryController>();
		loginLotteryController.Init(BeginnerSeg, ExpartSeg, isSpecialDay, MovieNum, dispedTime, baseDepth, didClose, updateAncor);
		return loginLotteryController;
	}

	/// <summary>
	/// Must run before the first Update builds the dialog; follow-up dialogs use mBaseDepth + 15 so
	/// they sit above it.
	/// </summary>
	public void Init(int BeginnerSeg, int ExpartSeg, bool isSpecialDay, int MovieNum, DateTime dispedTime, int baseDepth, Action didClose, Action updateAncor)
	{
		this.BeginnerSeg = BeginnerSeg;
		this.ExpartSeg = ExpartSeg;
		this.isSpecialDay = isSpecialDay;
		this.MovieNum = MovieNum;
		mDispDateTime = dispedTime;
		mBaseDepth = baseDepth;
		mDidCloseEvent = didClose;
		mUpdateAncor = updateAncor;
	}

	private void OnDestroy()
	{
	}

	private void Start()
	{
	}

	private void Update()
	{
		switch (mState.GetStatus())
		{
		case STATE.INIT:
			CreateMainDialog(false);
			SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_DIALOG_OPEN);
			// With the tutorial shown, the state stays WAIT until the tutorial's end callback
			// resets it to MAIN, so taps on the dialog are ignored meanwhile.
			if (IsTutorial())
			{
				CreateTutorialDialog();
				mState.Reset(STATE.WAIT);
			}
			else
			{
				mState.Reset(STATE.MAIN);
			}
			break;
		case STATE.MAIN:
			break;
		}
		mState.Update();
		// The music restarts on the frame after onEndMovie, not inside the ad callback.
		if (replayMusic)
		{
			SingletonMonoBehaviour<GameMain>.Instance.Sound.PlayMusic(Res.SOUND_INDEX.BGM_MENU);
			replayMusic = false;
		}
	}

	private void CreateMainDialog(bool isLoginBonusAfter)
	{
		// Each opening without a free right counts as one shown ad chance; that count is sent with
		// the AdWatch reports.
		if (!SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mHaveRight)
		{
			SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mDispAdChanceNum++;
		}
		mMainDialog = Util.CreateGameObject("LoginLotteryDialog", base.gameObject).AddComponent<LoginLotteryDialog>();
		// The dialog is told whether the player lacks the free right, and isLoginBonusAfter marks
		// the copy reopened after a draw.
		mMainDialog.Init(mBaseDepth, !SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mHaveRight, isLoginBonusAfter, onFinishLotteryButton, onStartSelectButton, onRewardListButton);
	}

	private void CreateNextDayDialog()
	{
		ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", base.gameObject).AddComponent<ConfirmDialog>();
		dialog.Init(string.Empty, Localization.Get("LoginLottery_NextDay"), ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY);
		dialog.SetBaseDepth(mBaseDepth + 15);
		dialog.SetTitleEnable(false);
		dialog.SetModifySpacing(1, 3);
		// Closing the message closes the main dialog, and only when that close finishes does
		// Finish run.
		dialog.SetClosedCallback(delegate
		{
			mMainDialog.Close(delegate
			{
				Finish();
			});
		});
	}

	private void CreateTutorialDialog()
	{
		SubTutorialController dialog = Util.CreateGameObject("TutorialDialog", base.gameObject).AddComponent<SubTutorialController>();
		// The tutorial's end callback is what moves the state from WAIT to MAIN.
		dialog.Init(120f, -90f, mBaseDepth + 15, delegate
		{
			mState.Reset(STATE.MAIN);
		});
		dialog.TutorialStart(Def.TUTORIAL_INDEX.LOGINLOTTERY_INNERTUT_0);
	}

	private void CreateAdmovieErrorDialog()
	{
		ConfirmDialog confirmDialog = Util.CreateGameObject("ConfirmDialog", base.gameObject).AddComponent<ConfirmDialog>();
		confirmDialog.Init(Localization.Get("LoginLotteryMovie_Error_Play_Title"), Localization.Get("LoginLotteryMovie_Error_Play_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.RETRY_GIVEUP);
		// YES retries the ad, and any other choice returns to MAIN.
		confirmDialog.SetClosedCallback(OnErrorAdConfirmClosed);
		confirmDialog.SetBaseDepth(mBaseDepth + 15);
	}

	private void onFinishLotteryButton()
	{
		// Switching to WAIT at once makes a second tap during a dialog or animation do nothing.
		if (mState.GetStatus() == STATE.MAIN)
		{
			mState.Reset(STATE.WAIT);
			// A MaxHeart or MaxMedal notice from the last grant is shown first, and closing it
			// calls FinishButtonInner.
			if (mItemAddInfo != DispRewardAddInfo.None)
			{
				CreateAddItemNoticeDialog(mItemAddInfo);
			}
			else
			{
				FinishButtonInner();
			}
		}
	}

	private void FinishButtonInner()
	{
		SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);
		// An ad draw is offered only if tutorial 35 is completed, draws before the latest one are
		// fewer than MovieNum, no ad was watched here yet, the network is reachable and an ad is
		// available. Example: with MovieNum 1 after the first draw of the day, mTodayViewNum is 1
		// and 0 < 1, so the dialog reopens; after the ad draw alreadyViewMovie is true and the
		// next-day message follows.
		if (SingletonMonoBehaviour<GameMain>.Instance.mPlayer.IsTutorialCompleted(35) && SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mTodayViewNum - 1 < MovieNum && !alreadyViewMovie && InternetReachability.IsEnable && Marketing.AdMovie.IsAvailable(AdMovie.UseType.LotteryChance))
		{
			// The old dialog is closed first; only then is a new one built and the state returned
			// to MAIN.
			mMainDialog.Close(delegate
			{
				mMainDialog = null;
				CreateMainDialog(true);
				mState.Reset(STATE.MAIN);
			});
		}
		else
		{
			CreateNextDayDialog();
		}
	}

	private void CreateAddItemNoticeDialog(DispRewardAddInfo type)
	{
		ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", base.gameObject).AddComponent<ConfirmDialog>();
		string message = string.Empty;
		if (type == DispRewardAddInfo.MaxHeart)
		{
			message = Localization.Get("LoginLottery_MaxHeart");
		}
		if (type == DispRewardAddInfo.MaxMedal)
		{
			message = Localization.Get("LoginLottery_MaxMedal");
		}
		dialog.Init(string.Empty, message, ConfirmDialog.CONFIRM_DIALOG_STYLE.NEXT);
		dialog.SetTitleEnable(false);
		dialog.SetClosedCallback(delegate
		{
			FinishButtonInner();
		});
		dialog.SetBaseDepth(mBaseDepth + 15);
		dialog.SetModifySpacing(1, 3);
		// Cleared here so each notice appears once per grant.
		mItemAddInfo = DispRewardAddInfo.None;
	}

	private void onStartSelectButton(LoginLotteryDialog.Select select)
	{
		if (mState.GetStatus() == STATE.MAIN)
		{
			mState.Reset(STATE.WAIT);
			if (select == LoginLotteryDialog.Select.Cancel)
			{
				SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
				if (!SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mHaveRight)
				{
					// Declining without a free right is reported with AdWatch using 0 where
					// StartLottery's watched-ad report passes 1, and with no item or quantity.
					ServerCram.AdWatch(0, 0, "0", SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mDispAdChanceNum, SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TodayPlayNum, 4, SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentEventID, SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel, 0, 0, null);
				}
				SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mAttentionOff = true;
				// Cancelling after a draw in this session shows the next-day message first;
				// otherwise the dialog just closes.
				if (alreadyOncePlay)
				{
					CreateNextDayDialog();
				}
				else
				{
					mMainDialog.Close(delegate
					{
						Finish();
					});
				}
			}
			else
			{
				SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);
				// A free right draws at once; otherwise an ad plays first and onEndMovie starts
				// the draw.
				if (SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mHaveRight)
				{
					StartLottery();
				}
				else
				{
					DispAdMovie();
				}
			}
		}
	}

	private void onRewardListButton()
	{
		if (mState.GetStatus() == STATE.MAIN)
		{
			mState.Reset(STATE.WAIT);
			LoginLotteryRewardListDialog loginLotteryRewardListDialog = Util.CreateGameObject("RewardList", base.gameObject).AddComponent<LoginLotteryRewardListDialog>();
			loginLotteryRewardListDialog.transform.localPosition = new Vector3(0f, 0f, 0f);
			// Closing the reward list returns the state to MAIN.
			loginLotteryRewardListDialog.SetClosedCallback(delegate
			{
				mState.Reset(STATE.MAIN);
			});
			loginLotteryRewardListDialog.SetBaseDepth(mBaseDepth + 15);
		}
	}

	public void onEndMovie(bool success)
	{
		if (mUpdateAncor != null)
		{
			// Called on every ad end, whether the ad succeeded or not.
			mUpdateAncor();
		}
		replayMusic = true;
		if (success)
		{
			alreadyViewMovie = true;
			StartLottery();
		}
		else
		{
			CreateAdmovieErrorDialog();
		}
	}

	public void OnErrorAdConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (item == ConfirmDialog.SELECT_ITEM.YES)
		{
			DispAdMovie();
		}
		else
		{
			mState.Reset(STATE.MAIN);
		}
	}

	private void DispAdMovie()
	{
		if (Marketing.AdMovie.IsAvailable(AdMovie.UseType.LotteryChance))
		{
			// Music stops for the ad, and replayMusic is cleared so Update does not restart it
			// during the ad; onEndMovie sets it again.
			SingletonMonoBehaviour<GameMain>.Instance.Sound.StopAllMusic();
			replayMusic = false;
			Marketing.AdMovie.PlayVideo(onEndMovie, AdMovie.UseType.LotteryChance);
		}
		else
		{
			CreateAdmovieErrorDialog();
		}
	}

	private void StartLottery()
	{
		LotteryReward lotteryReward = Lottery();
		// On a special day the drawn quantity is doubled here, so 3 becomes 6; the reserved list
		// is then replaced, so it holds only this draw.
		LoginLotteryReserveSaveData loginLotteryReserveSaveData = new LoginLotteryReserveSaveData(lotteryReward.DaylyBonus, lotteryReward.GiftKind, lotteryReward.GiftItemKind, lotteryReward.ItemID, (!isSpecialDay) ? lotteryReward.Quantity : (lotteryReward.Quantity * 2));
		SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mReservedReward = new List<LoginLotteryReserveSaveData>();
		SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mReservedReward.Add(loginLotteryReserveSaveData);
		// Packs the reward into one number for reporting: bonus type times 100000, plus gift kind
		// times 10000, plus item kind times 100, plus item ID. Example: 0, 4, 2 and 5 give 40205.
		int itemId = loginLotteryReserveSaveData.DailyBonusType * 100000 + loginLotteryReserveSaveData.GiftKind * 10000 + loginLotteryReserveSaveData.GiftItemKind * 100 + loginLotteryReserveSaveData.ItemID;
		int item_id = 0;
		int num = 0;
		// A positive RandomBooster adds a second reserved entry; item_id and num report it and
		// otherwise stay 0. Example: a booster kind with value 3 gives item_id 40203.
		if (lotteryReward.RandomBooster > 0)
		{
			int num2 = UnityEngine.Random.Range(0, RandomBoosterTable.Length);
			if (num2 >= RandomBoosterTable.Length)
			{
				num2 = 0;
			}
			LoginLotteryReserveSaveData loginLotteryReserveSaveData2 = new LoginLotteryReserveSaveData(0, 4, 2, (int)RandomBoosterTable[num2], lotteryReward.RandomBooster);
			SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mReservedReward.Add(loginLotteryReserveSaveData2);
			item_id = loginLotteryReserveSaveData2.GiftKind * 10000 + loginLotteryReserveSaveData2.GiftItemKind * 100 + loginLotteryReserveSaveData2.ItemID;
			num = lotteryReward.RandomBooster;
		}
		// Only a free-right draw records mLastPlayTime. isMovie is read before mHaveRight is
		// cleared, so it tells whether this draw came from an ad.
		if (SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mHaveRight)
		{
			SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mLastPlayTime = mDispDateTime;
		}
		bool isMovie = !SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mHaveRight;
		SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mTodayViewNum++;
		SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mAttentionOff = false;
		SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mHaveRight = false;
		alreadyOncePlay = true;
		// For gift kind 4 with item kind 7, the quantity is reported as 1. AdWatch gets the
		// unchanged packed ID, while LoginLotteryReward gets the quantity added to it, so packed
		// 40710 with quantity 3 becomes 40713.
		bool flag = lotteryReward.GiftKind == 4 && lotteryReward.GiftItemKind == 7;
		int num3 = loginLotteryReserveSaveData.Quantity;
		if (flag)
		{
			num3 = 1;
		}
		if (isMovie)
		{
			ServerCram.AdWatch(1, (int)Marketing.AdMovie.GetLastWatchAdMedia(), "0", SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mDispAdChanceNum, SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TodayPlayNum, 4, SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentEventID, SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel, itemId, (!flag) ? loginLotteryReserveSaveData.Quantity : 1, null);
		}
		if (flag)
		{
			itemId += loginLotteryReserveSaveData.Quantity;
		}
		ServerCram.LoginLotteryReward(SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mTodayViewNum, itemId, num3, item_id, num, null);
		// Saved before the animation, so the reserved rewards and updated counters are stored
		// while the rewards themselves are granted only in the animation callback.
		SingletonMonoBehaviour<GameMain>.Instance.Save();
		mMainDialog.LotteryStart(lotteryReward.PrizeClass, delegate
		{
			// The first reserved entry is the main prize and the second, if any, the random
			// booster; both are read before AddReservedGift empties the list.
			LoginLotteryReserveSaveData a = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mReservedReward[0];
			LoginLotteryReserveSaveData b = null;
			if (SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mReservedReward.Count >= 2 && SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mReservedReward[1] != null)
			{
				b = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mReservedReward[1];
			}
			mItemAddInfo = AddReservedGift();
			mMainDialog.DispReward(a, b, GetRewardClass(a.GiftKind, a.GiftItemKind, a.ItemID));
			mState.Reset(STATE.MAIN);
		});
	}

	/// <summary>
	/// Grants nothing and returns None when the list is null or empty. Otherwise it grants the
	/// first entry and, if present and not null, the second, then replaces the list with an empty
	/// one and saves. Only the first entry's notice is returned.
	/// </summary>
	public static DispRewardAddInfo AddReservedGift()
	{
		DispRewardAddInfo dispRewardAddInfo = DispRewardAddInfo.None;
		if (SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mReservedReward == null || SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mReservedReward.Count <= 0)
		{
			return dispRewardAddInfo;
		}
		LoginLotteryReserveSaveData data = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mReservedReward[0];
		dispRewardAddInfo = AddLotteryReward(data);
		LoginLotteryReserveSaveData data2 = null;
		if (SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mReservedReward.Count >= 2 && SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mReservedReward[1] != null)
		{
			data2 = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mReservedReward[1];
			AddLotteryReward(data2);
		}
		SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LoginLotteryData.mReservedReward = new List<LoginLotteryReserveSaveData>();
		SingletonMonoBehaviour<GameMain>.Instance.Save();
		return dispRewardAddInfo;
	}

	public static DispRewardAddInfo AddLotteryReward(LoginLotteryReserveSaveData data)
	{
		// Type 0 is a gift, 1 a daily booster and 2 daily continues; any other type grants
		// nothing, and only type 0 can produce a notice.
		if (data.DailyBonusType == 0)
		{
			return AddGiftDirect(data.GiftKind, data.GiftItemKind, data.ItemID, data.Quantity);
		}
		if (data.DailyBonusType == 1)
		{
			SingletonMonoBehaviour<GameMain>.Instance.AddDailyBoosterWithCRAM((Def.BOOSTER_KIND)data.ItemID, data.Quantity, Def.ITEM_GET_KIND.LOGINLOTTERY, 0);
			return DispRewardAddInfo.None;
		}
		if (data.DailyBonusType == 2)
		{
			SingletonMonoBehaviour<GameMain>.Instance.mPlayer.AddDailyContinue(data.Quantity);
			return DispRewardAddInfo.None;
		}
		return DispRewardAddInfo.None;
	}

	public static DispRewardAddInfo AddGiftDirect(int giftkind, int itemkind, int itemid, int quantity)
	{
		DispRewardAddInfo result = DispRewardAddInfo.None;
		Player mPlayer = SingletonMonoBehaviour<GameMain>.Instance.mPlayer;
		switch ((GiftKind)giftkind)
		{
		case GiftKind.MC:
			SingletonMonoBehaviour<GameMain>.Instance.AddGiftGemtDirect(quantity, Def.ITEM_GET_KIND.LOGINLOTTERY);
			break;
		case GiftKind.ITEM:
			switch ((GiftItemKind)itemkind)
			{
			case GiftItemKind.HEART:
				// MaxHeart is reported whenever AddGiftHeartDirect returns a positive value.
				if (SingletonMonoBehaviour<GameMain>.Instance.AddGiftHeartDirect(quantity, Def.ITEM_GET_KIND.LOGINLOTTERY) > 0)
				{
					result = DispRewardAddInfo.MaxHeart;
				}
				break;
			case GiftItemKind.BOOSTERS:
				SingletonMonoBehaviour<GameMain>.Instance.AddBoosterWithCRAM((Def.BOOSTER_KIND)itemid, quantity, Def.ITEM_GET_KIND.LOGINLOTTERY, 0);
				break;
			case GiftItemKind.INFINITE_HEART:
				// The quantity is multiplied by 60 before it is passed on.
				mPlayer.GetInfiniteLife(quantity * 60);
				break;
			}
			break;
		case GiftKind.MEDAL:
			// Checked on the total before adding; for example, with Medal 5 below the limit and
			// quantity 10, the notice is set, and the medals are still added.
			if (SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Medal + quantity > Constants.HAVE_LIMIT_MEDAL)
			{
				result = DispRewardAddInfo.MaxMedal;
			}
			mPlayer.AddMedal(quantity, Def.MEDAL_GET_KIND.LOGINLOTTERY);
			break;
		}
		return result;
	}

	private int GetRewardClass(int giftkind, int itemkind, int itemid)
	{
		// Returns the PrizeClass of the first entry matching all three values, or 4 when none
		// match.
		foreach (LotteryReward mLotteryRewardDatum in SingletonMonoBehaviour<GameMain>.Instance.mLotteryRewardData)
		{
			if (mLotteryRewardDatum.GiftKind == giftkind && mLotteryRewardDatum.GiftItemKind == itemkind && mLotteryRewardDatum.ItemID == itemid)
			{
				return mLotteryRewardDatum.PrizeClass;
			}
		}
		return 4;
	}

	private LotteryReward Lottery()
	{
		return DoLottery(BeginnerSeg, ExpartSeg, isSpecialDay);
	}

	public static LotteryReward DoLottery(int BeginnerSeg, int ExpartSeg, bool isSpecialDay)
	{
		// Two passes over the same table: the first sums the segment's weights, and the second
		// walks cumulative sums until the roll falls below one. Example: weights 10, 30 and 60
		// total 100, and a roll of 35 passes 10 and stops at 40, picking the second entry.
		Segment segmet = GetSegmet(BeginnerSeg, ExpartSeg);
		int num = 0;
		int num2 = 0;
		LotteryReward result = null;
		foreach (LotteryReward mLotteryRewardDatum in SingletonMonoBehaviour<GameMain>.Instance.mLotteryRewardData)
		{
			int num3 = 0;
			switch (segmet)
			{
			case Segment.beginner:
				num3 = ((!isSpecialDay) ? mLotteryRewardDatum.BeginnerPer : mLotteryRewardDatum.BigWinBeginnerPer);
				break;
			case Segment.middle:
				num3 = ((!isSpecialDay) ? mLotteryRewardDatum.MiddlePer : mLotteryRewardDatum.BigWinMiddlePer);
				break;
			case Segment.expart:
				num3 = ((!isSpecialDay) ? mLotteryRewardDatum.ExpertPer : mLotteryRewardDatum.BigWinExpertPer);
				break;
			}
			num += num3;
			if (num2 < num3)
			{
				result = mLotteryRewardDatum;
			}
		}
		// Random.Range with ints excludes the upper bound, so the roll runs from 0 to total minus
		// 1.
		int num4 = UnityEngine.Random.Range(0, num);
		int num5 = 0;
		foreach (LotteryReward mLotteryRewardDatum2 in SingletonMonoBehaviour<GameMain>.Instance.mLotteryRewardData)
		{
			int num6 = 0;
			switch (segmet)
			{
			case Segment.beginner:
				num6 = ((!isSpecialDay) ? mLotteryRewardDatum2.BeginnerPer : mLotteryRewardDatum2.BigWinBeginnerPer);
				break;
			case Segment.middle:
				num6 = ((!isSpecialDay) ? mLotteryRewardDatum2.MiddlePer : mLotteryRewardDatum2.BigWinMiddlePer);
				break;
			case Segment.expart:
				num6 = ((!isSpecialDay) ? mLotteryRewardDatum2.ExpertPer : mLotteryRewardDatum2.BigWinExpertPer);
				break;
			}
			num5 += num6;
			if (num4 < num5)
			{
				return mLotteryRewardDatum2;
			}
		}
		// If every weight is zero, no entry was stored above and the second pass never returns, so
		// null comes back.
		return result;
	}

	public static Segment GetSegmet(int beginnerSeg, int expartSeg)
	{
		Segment result = Segment.middle;
		// TotalPlayTime is truncated to whole seconds and compared in minutes. Example: 1800
		// seconds is 30 minutes, so BeginnerSeg 60 gives beginner. The expert check runs last and
		// overrides it: with MaxLevel 500 and ExpartSeg 20, a PlayableMaxLevel of 480 or more is
		// expert. Anything else stays middle.
		TimeSpan timeSpan = new TimeSpan(0, 0, (int)SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalPlayTime);
		if ((double)beginnerSeg > timeSpan.TotalMinutes)
		{
			result = Segment.beginner;
		}
		if (SingletonMonoBehaviour<GameMain>.Instance.mPlayer.PlayableMaxLevel >= SingletonMonoBehaviour<GameMain>.Instance.mPlayer.MaxLevel - expartSeg)
		{
			result = Segment.expart;
		}
		return result;
	}

	private void Finish()
	{
		// The owner's callback runs before this object is destroyed.
		mDidCloseEvent();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private bool IsTutorial()
	{
		// The tutorial shows only while neither tutorial 847 nor tutorial 850 is completed.
		return !SingletonMonoBehaviour<GameMain>.Instance.mPlayer.IsTutorialCompleted(847) && !SingletonMonoBehaviour<GameMain>.Instance.mPlayer.IsTutorialCompleted(850);
	}
}
