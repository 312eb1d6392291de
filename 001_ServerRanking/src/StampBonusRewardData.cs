/*
 * Holds the table of stamp bonus rewards, one StampBonusRewardData per REWARD_INDEX value, looked
 * up as Data[(int)index].
 */
using UnityEngine;

public class StampBonusRewardData
{
	public enum REWARD_INDEX
	{
		NONE = 0,					// なし
		INFINITE_HEART_15  = 1,		// 〜分間無制限ハート15分
		INFINITE_HEART_30  = 2,		// 〜分間無制限ハート30分
		INFINITE_HEART_45  = 3,		// 〜分間無制限ハート45分
		INFINITE_HEART_60  = 4,		// 〜分間無制限ハート60分
		STRIPE_1 = 5,				// タテヨコお助けアイテム1
		STRIPE_2 = 6,				// タテヨコお助けアイテム2
		POPPING_1= 7,				// まとめてポンお助けアイテム1
		POPPING_2= 8,				// まとめてポンお助けアイテム2
		RAINBOW_1 = 9,				// スペシャルお助けアイテム1
		RAINBOW_2 = 10				// スペシャルお助けアイテム2
	};

	/// <summary>
	/// Order must match REWARD_INDEX. For example, POPPING_2 = 8 reads Data[8], a POPPING booster
	/// with count 2, and inserting an entry would shift every later lookup.
	/// </summary>
	public static readonly StampBonusRewardData[] Data = {
		// 報酬なし
		new StampBonusRewardData(GiftKind.NONE, GiftItemKind.NONE, 0, 0),

		// 〜分間無制限ハート
		new StampBonusRewardData(GiftKind.ITEM, GiftItemKind.INFINITE_HEART, 0, 15),
		new StampBonusRewardData(GiftKind.ITEM, GiftItemKind.INFINITE_HEART, 0, 30),
		new StampBonusRewardData(GiftKind.ITEM, GiftItemKind.INFINITE_HEART, 0, 45),
		new StampBonusRewardData(GiftKind.ITEM, GiftItemKind.INFINITE_HEART, 0, 60),

		// タテヨコお助けアイテム
		new StampBonusRewardData(GiftKind.ITEM, GiftItemKind.BOOSTERS, (int)BoosterKind.STRIPE, 1),
		new StampBonusRewardData(GiftKind.ITEM, GiftItemKind.BOOSTERS, (int)BoosterKind.STRIPE, 2),

		// まとめてポンお助けアイテム
		new StampBonusRewardData(GiftKind.ITEM, GiftItemKind.BOOSTERS, (int)BoosterKind.POPPING, 1),
		new StampBonusRewardData(GiftKind.ITEM, GiftItemKind.BOOSTERS, (int)BoosterKind.POPPING, 2),

		// スペシャルお助けアイテム
		new StampBonusRewardData(GiftKind.ITEM, GiftItemKind.BOOSTERS, (int)BoosterKind.RAINBOW, 1),
		new StampBonusRewardData(GiftKind.ITEM, GiftItemKind.BOOSTERS, (int)BoosterKind.RAINBOW, 2),
	};

	public StampBonusRewardData(GiftKind giftKind, GiftItemKind giftItemKind, int itemID, int itemNum)
	{
		GiftKind = giftKind;
		GiftItemKind = giftItemKind;
		ItemId = itemID;
		ItemNum = itemNum;
	}

	public GiftKind GiftKind {get; set; }
	public GiftItemKind GiftItemKind { get; set; }

	public int ItemId { get; set; }
	public int ItemNum { get; set; }				// 時間はmin、アイテムは数量
}
