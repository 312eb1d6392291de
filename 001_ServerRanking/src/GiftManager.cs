// Gift item numbering as gifts carry it (GiftItem.ItemKind / ItemID); values follow GiftItemKind and Def.BOOSTER_KIND.
public class GiftManager
{
	public enum ItemKind
	{
		NONE = (int)GiftItemKind.NONE,
		HEART = (int)GiftItemKind.HEART,
		BOOSTER = (int)GiftItemKind.BOOSTERS,
	}

	public enum ItemBoosterKind
	{
		RANDOM_THREE = (int)Def.BOOSTER_KIND.RANDOM_THREE,
	}
}

public enum ItemKind
{
	NONE = (int)GiftItemKind.NONE,
	HEART = (int)GiftItemKind.HEART,
	BOOSTER = (int)GiftItemKind.BOOSTERS,
}

// Item kinds of ACCESSORIES gifts (GiftAccessoryKind numbering).
public enum AccessoriesKind
{
	ACCESSORY = (int)GiftAccessoryKind.ACCESSORY,
	PARTNER = (int)GiftAccessoryKind.PARTNER,
}

public enum PresentItemKind
{
	COMPANION = (int)GiftAccessoryKind.PARTNER,
}

// Replacement reward kinds (E2RewardData's alt rewards).
public enum GiftAlter_ITEM
{
	HEART_INFINITE = (int)GiftItemKind.INFINITE_HEART,
}

// Gift send type / item type of an event reward: a partner (companion) accessory is the one that can be swapped for the alt reward.
public class CsGift
{
	public enum SEND_TYPE
	{
		NOW = (int)GiftKind.ACCESSORIES,
	}

	public enum ITEM
	{
		ITEM = (int)GiftAccessoryKind.PARTNER,
	}
}

public class Server_GiftTable
{
	// Gift source numbers (GiftSource); an event ranking reward is a rank reward.
	public static class TYPE
	{
		public const int EVENT = (int)GiftSource.RANKREWARD;
	}
}

public class Server_Accessory
{
	public enum KIND
	{
		TIARA = (int)GiftAccessoryKind.ACCESSORY,
	}
}
