public static partial class Def
{
	public enum UNLOCK_TYPE
	{
		STAR = 0,
		BOX = 1,
	}

	/// <summary>
	/// Values step by hundreds: normal 0, season event 100, trial event 200.
	/// </summary>
	public enum USE_BOOSTER_PLACE
	{
		NORMAL = 0,
		SEASONEVENT = 100,
		TRIALEVENT = 200,
	}

	public enum USE_BOOSTER_USE_TYPE
	{
		NORMAL = 0,
		SPECIAL_CHANCE = 1,
		DOUBLE_CHANCE = 2,
		ADMOVIE = 3,
		FREE = 4,
	}
}
