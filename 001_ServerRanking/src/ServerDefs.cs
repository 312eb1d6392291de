// Numbers the game's server reports use (ad watch, item ids, continue place, payment item types).
public class ServerDefs
{
	// AdWatch: watch = MOVIE_VIEW_YES/NO, type = TRUE/FALSE.
	public enum AdWatchResult
	{
		FALSE = 0,
		TRUE = 1,
		MOVIE_VIEW_NO = 0,
		MOVIE_VIEW_YES = 1,
	}
}

public class ServerItem
{
	public static class IdType
	{
		public const int BOOSTER = (int)GiftItemKind.BOOSTERS;
	}
}

public class ServerContinueParam
{
	// Where a booster was bought (BuyBoosterDialog.Place); the others use 0-9.
	public enum PlaceEnum
	{
		EVENT_FIELD = 12,
	}
}

public class PlayerPaymentItem
{
	// Player.LastBuyItemKind values; 2 is a single booster (BuyBoosterDialog).
	public enum PURCHASE_ITEM_TYPE
	{
		BOOSTER = 2,
		BOOSTER3 = 3,
	}
}

public class BuyItemDialog
{
	// Place numbers of the multiplayer booster purchase (MPBuyBoosterDialog.Place).
	public static class DIALOG_PLACE
	{
		public const int MP = 10;
		public const int MP_MAKEROOM = 11;
	}
}

public static class LayoutType
{
	public const int LAYOUT1 = 1;
	public const int LAYOUT2 = 2;
	public const int LAYOUT3 = 3;
	public const int LAYOUT4 = 4;
	public const int LAYOUT5 = 5;
}

// Report page ids of the multiplayer continue (MPStVContinueDialog).
public enum SMVertical
{
	PAGE_PUZZLE_MULTI_JELLY_STAGE3_RESULT = 3,
	PAGE_PUZZLE_MULTI_JELLY_STAGE3_RESULT_1 = 31,
	PAGE_PUZZLE_MULTI_JELLY_STAGE4_RESULT = 4,
	PAGE_PUZZLE_MULTI_JELLY_STAGE4_RESULT_1 = 41,
}
