/*
 * Turns an E2RewardData reward into a one-line localized summary. The private ToSummary picks a
 * localization key from the gift category and item kind. Booster, goods and trial badge keys are
 * looked up by item ID in static tables, and anything unmapped falls back to the NONE key. The
 * key's format string receives the displayed number as {0}, followed by the category, item kind,
 * item ID and quantity.
 */
using System.Collections.Generic;

public static class GiftExtensions
{
	/// <summary>
	/// A null reward gives an empty string rather than a NONE summary.
	/// </summary>
	public static string ToSummary(this E2RewardData _data)
	{
		if(_data == null)
		{
			return string.Empty;
		}
		return ToSummary(_data.GiftSendType, _data.ItemType, _data.ItemId, _data.ItemNum);
	}
	
	/// <summary>
	/// For roadblock, accessory, partner and stage-open entries, the item ID rather than the
	/// quantity becomes {0}. For example, category 6 with item ID 120 and quantity 1 shows 120.
	/// </summary>
	private static string ToSummary(int giftKind, int itemKind, int itemId, int quantity)
	{
		string label = "Debug_Gift_NONE";
		int num = quantity;
		switch (giftKind)
		{
		case 2://GIFT_CATEGORY_MOM
			label = "Debug_Gift_MC";
			break;
		case 4://GIFT_CATEGORY_ID	
			switch (itemKind)
			{
			case 1://GIFT_ITEM_HEART
				label = "Debug_Gift_ITEM_Heart";
				break;

			case 2://GIFT_ITEM_BOOSTER
				// TryGetValue leaves label null on a miss, so both a missing ID and an empty table
				// entry fall back to the NONE key.
				if(!_BOOSTER_KEYS.TryGetValue(itemId, out label) || string.IsNullOrEmpty(label))
				{
					label = "Debug_Gift_NONE";
				}
				break;

			case 3://GIFT_ITEM_ROAD_BLOCK_REQ
				label = "Debug_Gift_ITEM_Roadblock_Req";
				num = itemId;
				break;
				
			case 4://GIFT_ITEM_ROAD_BLOCK_RES
				label = "Debug_Gift_ITEM_Roadblock_Res";
				num = itemId;
				break;

			case 5://ROADBLOCK_TICKET
				if(!_GOODS_KEYS.TryGetValue(itemId, out label) || string.IsNullOrEmpty(label))
				{
					label = "Debug_Gift_NONE";
				}
				break;

			default:
				label = "Debug_Gift_NONE";
				break;
			}
			break;

		case 5://GIFT_CATEGORY_ACCESSORIES	2014/09/12現在コードが多重定義されており景品として存在しない
			switch (itemKind)
			{
			case 1://ACCE_CATEGORY	
				label = "Debug_Gift_ACCESSORIES_Accessory";
				num = itemId;
				break;

			case 2://PARTNER_CATEGORY	
				label = "Debug_Gift_ACCESSORIES_Partner";
				num = itemId;
				break;

			default:
				label = "Debug_Gift_NONE";
				break;
			}
			break;

		case 6://GIFT_CATEGORY_STAGE_OPEN
			label = "Debug_Gift_STAGE_OPEN_StageSkip";
			num = itemId;
			break;

		case 7://GIFT_CATEGORY_USER_SUPPORT
			switch (itemKind)
			{
			case 1://USER_SUPPORT_HEART_PENALTY_BREAK
				label = "Debug_Gift_USER_SUPPORT_HeartPenaltyBreak";
				break;
			default:
				label = "Debug_Gift_NONE";
				break;
			}
			break;
				
		case 8://GIFT_CATEGORY_ACHIEVEMENT
			switch (itemKind)
			{
			case 1://アチーブメントイベントトライアルバッジ
				if(!_TRIAL_BADGE_KEYS.TryGetValue(itemId, out label) || string.IsNullOrEmpty(label))
				{
					label = "Debug_Gift_NONE";
				}
				break;
			
			default:
				label = "Debug_Gift_NONE";
				break;
			}
			break;
				
		default:
			label = "Debug_Gift_NONE";
			break;
		}
		return string.Format (Localization.Get(label), num, giftKind, itemKind, itemId, quantity);
	}

	/// <summary>
	/// The lookup tables below are keyed by item ID, and an ID not listed falls back to the NONE
	/// key.
	/// </summary>
	static readonly Dictionary<int, string> _BOOSTER_KEYS = new Dictionary<int, string>()
	{
		{0,	"Debug_Gift_ITEM_Booster_WAVE"},
		{1,	"Debug_Gift_ITEM_Booster_BOMB"},
		{2,	"Debug_Gift_ITEM_Booster_RAINBOW"},
		{3,	"Debug_Gift_ITEM_Booster_SELECT_ONE"},
		{4,	"Debug_Gift_ITEM_Booster_RANDOM_THREE"},
		{5,	"Debug_Gift_ITEM_Booster_SELECT_LINE"},
		{6,	"Debug_Gift_ITEM_Booster_ADD_MOVES"},
		{7,	"Debug_Gift_ITEM_Booster_FORCE_SWAP"},
		{8,	"Debug_Gift_ITEM_Booster_MP_POINTUP2"},
		{9,	"Debug_Gift_ITEM_Booster_MP_POINTUP3"},
		{10,"Debug_Gift_ITEM_Booster_MP_POINTUP5"},
	};
	
	static readonly Dictionary<int, string> _GOODS_KEYS = new Dictionary<int, string>()
	{
		{0,	"Debug_Gift_ITEM_GOODS_Roadblock_Ticket"},
	};

	static readonly Dictionary<int, string> _TRIAL_BADGE_KEYS = new Dictionary<int, string>()
	{
		{0,	"Debug_Gift_ACHIEVEMENT_TrialNormalAchievement"},
		{1,	"Debug_Gift_ACHIEVEMENT_TrialHardAchievement"},
	};
}
