/*
 * Grants stamp bonus rewards, then runs the stamp dialog that shows them. PrepareStampBonus builds
 * the dialog info and reuses or replaces the player's stamp save data. Through PrepareReward it
 * stamps each newly cleared stage and issues the gifts at once; the gift lists it builds are then
 * handed to Create. The component made there opens Dialog_StampBonus in Start and reacts to its
 * callbacks with a mini board counting stamps to the next reward, and with one reward dialog per
 * rewarded stamp, taken from the gift lists in order.
 */
using UnityEngine;
using System.Collections.Generic;

public class StampBonusDialogController : MonoBehaviour
{		
	int mBaseDepth;

	DailyCampaignEntry mStampBonusInfo;

	StampBonusDialogInfo mDialogInfo;

	List<List<GiftItem>> mGiftList;

	/// <summary>
	/// Position of the next entry of mGiftList for CreateRewardDialog; it grows by one for each
	/// reward dialog opened.
	/// </summary>
	int mGigtListIndex;

	System.Action<bool> mDidCloseEvent;

	Dialog_StampBonus mStampBonusDialog;

	View_StampBonusMiniReward  mStampBonusMiniReward;

	/// <summary>
	/// Returns true when fresh save data was made because none existed or its ID differs from the
	/// event's. The save data comes back through _sd, and this method does not assign it to the
	/// player.
	/// </summary>
	public static bool PrepareStampBonus(ref DailyCampaignEntry _ev, out StampBonusDialogInfo _di, out StampBonusSaveData _sd, out List<List<GiftItem>> _gift_list, bool _reentrance) {
		GameMain gm = GameMain.Instance;

		StampBonusDialogInfo di = StampBonusDialogInfo.CreateDialogInfo(_ev.ID);

		StampBonusSaveData sd = gm.mPlayer.StampBonusSaveData;

		List<List<GiftItem>> gift_list = new List<List<GiftItem>>();

		bool isNew = false;
		if (sd == null || sd.ID != _ev.ID) {
			sd = new StampBonusSaveData();
			sd.ResetEventSaveData(di.ID, gm.mPlayer.ClearLevel, di.TargetStageMax,_ev.StartTimeEpoch, _ev.EndTimeEpoch, _ev.Kind);
			isNew = true;
		}

		if (di != null && sd != null) {
			// 報酬データを格納
			gift_list = PrepareReward(sd, di);

			// 報酬発行
			foreach (List<GiftItem> gift_grp in gift_list) {
				foreach (GiftItem gift in gift_grp)
				{

					// Gifts with this Kind and ItemKind pair are applied at once as infinite life
					// for Quantity times 60, so 15 becomes 900; every other gift goes through
					// AddGiftEvent.
					if (gift.Kind == 4 && gift.ItemKind == 7)
					{
						//  Infinite
						gm.mPlayer.GetInfiniteLife(gift.Quantity * 60);
					}
					else
					{
						gm.AddGiftEvent(gift,Def.ITEM_GET_KIND.STAMP_BONUS,di.ID);
					}
				}
			}
		}

		// プレイ回数リセット
		sd.IsClearStage = false;
		// This reset comes after PrepareReward, whose log call still sends the old
		// LastPlayLevelCount.
		sd.LastPlayLevelCount = 0;

		// Event times and kind are refreshed even when existing save data was reused.
		sd.UpdateEventInfo (_ev.StartTimeEpoch, _ev.EndTimeEpoch, _ev.Kind);

		_di = di;
		_sd = sd;
		_gift_list = gift_list;

		return isNew;
	}

	private static List<List<GiftItem>> PrepareReward(StampBonusSaveData s_data, StampBonusDialogInfo di) {
		GameMain gm = GameMain.Instance;

		List<List<GiftItem>> gift_list = new List<List<GiftItem>>();

		// Slot i stands for level StartLevel + i. With StartLevel 5 and ClearLevel 8, slots 0 to 2
		// are handled and the rest are skipped as not yet cleared.
		for (int i = 0; i < di.TargetStageMax; i++) {
			List<StampBonusRewardData.REWARD_INDEX> excess;
			if (di.RewardList.TryGetValue(i, out excess))
			{
				di.IsReward[i] = true;
			}

			if (s_data.StartLevel + i >= gm.mPlayer.ClearLevel)
			{
				continue;
			}

			// Stamps given before only set IsGot. New ones are stamped in the save data, flagged
			// IsGet, and yield a gift group if the slot has a reward.
			if (s_data.IsStamped[i]) {
				// もらっていた
				di.IsGot[i] = true;
			}
			else {
				// 未取得
				s_data.IsStamped[i] = true;
				di.IsGet[i] = true;

				// 報酬データを格納
				if(!di.IsReward[i])
				{
					continue;
				}

				List<GiftItem> each_gift_list = new List<GiftItem>();
				for (int g_index = 0; g_index < excess.Count; g_index++)
				{
					StampBonusRewardData g_data = StampBonusRewardData.Data[(int)excess[g_index]];
					GiftItem gift = new GiftItem();
					gift.FromName = Localization.Get("StampBonus_GiftTitle");
					gift.GiftKind = g_data.GiftKind;
					gift.ItemKind = (int)g_data.GiftItemKind;
					gift.ItemID = g_data.ItemId;
					gift.Quantity = g_data.ItemNum;
					each_gift_list.Add(gift);
					// ログ送信
					ServerCram.StampBonusReward(s_data.ID, s_data.StartLevel + i, s_data.LastPlayLevelCount, s_data.StartLevel, i, (int)excess[g_index]);
				}
				// There is one group per newly stamped rewarded slot, in ascending slot order;
				// CreateRewardDialog uses them in that order.
				gift_list.Add(each_gift_list);
			}
		}

		return gift_list;
	}

	public static StampBonusDialogController Create(GameObject parent, int baseDepth, DailyCampaignEntry info, StampBonusDialogInfo di, List<List<GiftItem>> giftList,System.Action<bool> didClose)
	{
		GameObject go = Util.CreateGameObject("RootStampBous", parent);

		StampBonusDialogController popup = go.AddComponent<StampBonusDialogController>();

		popup.Init(baseDepth,info, di, giftList, didClose );

		return popup;
	}

	/// <summary>
	/// Start reads these fields, so they must be set before Unity runs Start; Create does so right
	/// after AddComponent.
	/// </summary>
	public void Init(int baseDepth,DailyCampaignEntry info, StampBonusDialogInfo di, List<List<GiftItem>> giftList, System.Action<bool> didClose)
	{
		mBaseDepth = baseDepth;
		mStampBonusInfo = info;
		mDialogInfo = di;
		mGiftList = giftList;
		mDidCloseEvent = didClose;
	}

	void OnDestroy()
	{
		if (mStampBonusDialog != null)
		{
			Destroy(mStampBonusDialog.gameObject);
			mStampBonusDialog = null;
		}

		// The dialog callbacks check this flag and do nothing after destruction.
		isDestroyed = true;
	}

	bool isDestroyed;

	void Start()
	{
		// The first callback handles a shown stamp: a rewarded one swaps the mini board for a
		// reward dialog that calls didEnd when closed. The second rebuilds the board for the next
		// reward or counts it down. The third reports closing and destroys this object.
		Dialog_StampBonus dialog = Dialog_StampBonus.Create(gameObject, mBaseDepth, mStampBonusInfo, mDialogInfo, (int index, System.Action didEnd) => {
			if (isDestroyed){return;}

			mDialogInfo.IsGot[index] = true;

			if (mDialogInfo.IsReward[index])
			{
				// 報酬あり
				if (mStampBonusMiniReward != null)
				{
					Destroy(mStampBonusMiniReward.gameObject);
					mStampBonusMiniReward = null;
				}
				CreateRewardDialog(didEnd);

			}
			else
			{
				// 報酬なし
				didEnd();
			}
		}, (index) => {
			if (mDialogInfo.IsReward[index])
			{
				//残り枚数を作る
				CreateMiniRewardBord(false);
			}
			else if (mStampBonusMiniReward != null)
			{
				//残り枚数を減らす
				mStampBonusMiniReward.DecRemainCount();
			}

		}, (isPlay) => {
			if (isDestroyed){return;}

			if(mDidCloseEvent!=null)
				mDidCloseEvent(isPlay);

			Destroy(gameObject);
		});

		mStampBonusDialog = dialog;

		CreateMiniRewardBord();
	}

	// 報酬のある枚数のビューを生成
	private void CreateMiniRewardBord(bool immediateOpen = true)
	{
		// 0 means no reward lies ahead. The remaining count works like this: with 4 stamps got and
		// the next reward at slot 7, it is 8 - 4 = 4.
		int rewardStamp = mDialogInfo.GetNextRewardStampCount();
		if (rewardStamp == 0)
		{
			return;
		}

		mStampBonusMiniReward = View_StampBonusMiniReward.Create(mStampBonusDialog.gameObject, new Vector3(0f, -165f, 0f), mBaseDepth + 2, mDialogInfo, (rewardStamp + 1) - mDialogInfo.GotStampCount(), mDialogInfo.RewardList[rewardStamp], immediateOpen);
	}

	// 報酬ダイアログを生成
	private void CreateRewardDialog(System.Action didClose)
	{
		Dialog_StampBonueReward rewardDialog = Util.CreateGameObject("Dialog_StampBonueReward", gameObject).AddComponent<Dialog_StampBonueReward>();
		// This takes the next gift group, so reward dialogs must open in the same slot order in
		// which the groups were built.
		rewardDialog.Init(mGiftList[mGigtListIndex], () => { didClose(); });
		rewardDialog.SetBaseDepth(mBaseDepth + 10);
		mGigtListIndex++;
	}

}
