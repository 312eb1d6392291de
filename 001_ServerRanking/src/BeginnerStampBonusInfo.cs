/// <summary>
/// Fixed settings of the beginner stamp event.
/// </summary>
public class BeginnerStampBonusInfo
{
	static readonly int EVENT_ID		= 21;	//!< イベントID
	static readonly int OPEN_LEVEL		= 8;	//!< 開放される面
	
	///
	/// イベントIDを取得
	///
	public static int GetEventID()
	{
		return EVENT_ID;
	}
	
	///
	/// プレイ日数の取得
	///
	public static int GetPlayDay()
	{
		return 1;
	}

	/// <summary>
	/// イベントIDをチェック
	/// </summary>
	/// <returns><c>true</c> 一致 <c>false</c> 不一致</returns>
	/// <param name="id">Identifier.</param>
	public static bool EqualsEventID(int id)
	{
		return id == EVENT_ID;
	}

	/// <summary>
	/// 目標到達レベルか
	/// </summary>
	/// <returns><c>true</c>, if target level was ised, <c>false</c> otherwise.</returns>
	/// <param name="level">Level.</param>
	public static bool IsTargetLevel(int level)
	{
		return level == OPEN_LEVEL;
	}
	/// <summary>
	/// 目標到達レベルを超えたか
	/// </summary>
	/// <returns><c>true</c>, if over target level was ised, <c>false</c> otherwise.</returns>
	/// <param name="level">Level.</param>
	public static bool IsOverTargetLevel(int level)
	{
		// True at and beyond the opening level, unlike IsTargetLevel, which is true only at it.
		return level >= OPEN_LEVEL;
	}
}
