/*
 * Holds the per-event stamp dialog state: 13 slots, the slots that carry rewards, and three flag
 * arrays indexed by slot. CreateDialogInfo puts rewards at the slots for the 3rd, 8th and 13th
 * stamp. PrepareReward and the dialog controller then set the flags.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class StampBonusDialogInfo {

	/// <summary>
	/// The number of stamp slots, which also sizes every flag array.
	/// </summary>
	public static readonly int TARGET_STAGE_MAX = 13;

	public static readonly int STAMP_REQUIRE_NUM1 = 3;
	public static readonly int STAMP_REQUIRE_NUM2 = 8;
	public static readonly int STAMP_REQUIRE_NUM3 = 13;

	/// <summary>
	/// イベント ID
	/// </summary>
	public int ID { get; private set; }

	/// <summary>
	/// 目標ステージ数
	/// </summary>
	public int TargetStageMax { get; private set; }

	/// <summary>
	/// 報酬データ
	/// </summary>
	public Dictionary<int, List<StampBonusRewardData.REWARD_INDEX>> RewardList { get; private set; }

	/// <summary>
	/// 報酬獲得情報です
	/// </summary>
	public bool[] IsReward;
	/// <summary>
	/// IsGot marks stamps given earlier or already shown in the dialog; IsGet marks those newly
	/// stamped by PrepareReward.
	/// </summary>
	public bool[] IsGot;
	public bool[] IsGet;

	public StampBonusDialogInfo(int id)
	{
		ID = id;
		TargetStageMax = TARGET_STAGE_MAX;
		RewardList = new Dictionary<int, List<StampBonusRewardData.REWARD_INDEX>>();

		IsReward = new bool[TargetStageMax];
		IsGot = new bool[TargetStageMax];
		IsGet = new bool[TargetStageMax];
	}

	public static StampBonusDialogInfo CreateDialogInfo(int id)
	{
		StampBonusDialogInfo retDi = new StampBonusDialogInfo(id);

		// 報酬があるステージを登録
		retDi.RewardList[STAMP_REQUIRE_NUM1 - 1] = new List<StampBonusRewardData.REWARD_INDEX>(){StampBonusRewardData.REWARD_INDEX.INFINITE_HEART_15, StampBonusRewardData.REWARD_INDEX.RAINBOW_1, StampBonusRewardData.REWARD_INDEX.POPPING_1};
		retDi.RewardList[STAMP_REQUIRE_NUM2 - 1] = new List<StampBonusRewardData.REWARD_INDEX>(){StampBonusRewardData.REWARD_INDEX.INFINITE_HEART_15, StampBonusRewardData.REWARD_INDEX.RAINBOW_2, StampBonusRewardData.REWARD_INDEX.STRIPE_2};
		retDi.RewardList[STAMP_REQUIRE_NUM3 - 1] = new List<StampBonusRewardData.REWARD_INDEX>(){StampBonusRewardData.REWARD_INDEX.INFINITE_HEART_30, StampBonusRewardData.REWARD_INDEX.RAINBOW_2, StampBonusRewardData.REWARD_INDEX.POPPING_2, StampBonusRewardData.REWARD_INDEX.STRIPE_2};
		return retDi;
	}

	public int GotStampCount()
	{
		return IsGot.Where(isGot => isGot).Count();
	}

	/// <summary>
	/// 次の報酬があるスタンプ数を返します
	/// </summary>
	public int GetNextRewardStampCount()
	{
		int got = GotStampCount();

		// Scanning starts at the count of got stamps: with 3 got, slots 3 to 6 have no reward and
		// 7 is returned. The result is 0 when none remain, which cannot clash with a key set
		// above.
		for (int i = got; i < TargetStageMax; i++)
		{
			if (RewardList.ContainsKey(i))
			{
				return i;
			}
		}

		return 0;
	}

}
