/*
 * Decides whether a shuffle-chance ad may be offered, using the current event's ShuffleChanceInfo
 * and two saved counters: one for completed views and one for displays. The limit check uses only
 * the completed-view counter, which callers raise through CountViewNum after an ad finishes.
 * CountDispViewNum raises the display counter when an ad is shown. Both counters are saved and
 * loaded in the same order.
 */
using System;

/// <summary>
/// No Movesチャンス用データ.
/// </summary>
public class ShuffleChance
{
	private DayCountData dayCount;			// 完了を見た連動広告の日ごとのカウント
	private DayCountData dayDispCount;		// 連動広告を見た回数カウント

	public ShuffleChance()
	{
		dayCount = new DayCountData();
		dayDispCount = new DayCountData();
	}

	/// <summary>
	/// 設定データに基づいて、NoMoves時の広告再生可能かどうかを判定してくれる.
	/// </summary>
	/// <returns></returns>
	public bool CheckProcDisp()
	{
		// Any missing prerequisite means no offer: no event config, no network profile, or no
		// available ad.
		ShuffleChanceInfo info = GetShuffleChanceInfo();
		if( info == null ) { return false; }
		if( SingletonMonoBehaviour<GameMain>.Instance.NetworkProfile == null ) { return false; }
		if( Marketing.AdMovie.IsAvailable( AdMovie.UseType.ShuffleChance ) == false ) { return false; }

		// 規定の回数以上、動画を見ていたら、出さない
		int count = dayCount.GetNum();
		if( count >= info.LimitNum ) { return false; }

		int baseNum = info.Per;
		// With ints, Range(0, 100) returns 0 to 99, so Per is a percent chance. Per 30 passes for
		// 30 of the 100 values, Per 0 never passes, and Per 100 or more always passes.
		int rand = UnityEngine.Random.Range(0, 100);
		if (baseNum > rand)
		{
            return true;
		}
        dayCount.UpdateLastView();
        dayDispCount.UpdateLastView();

		return false;
	}

	/// <summary>
	/// 広告が完了した時に呼ぶ、カウント用関数.
	/// </summary>
	public void CountViewNum()
	{
		dayCount.CountDayViewNum();
	}

	/// <summary>
	/// 広告を表示した時に呼ぶ、カウント用関数.
	/// </summary>
	public void CountDispViewNum()
	{
		dayDispCount.CountDayViewNum();
	}

    /// <summary>
    /// 最大表示回数のチェック
    /// </summary>
    public bool IsNoDayViewCountLimit()
    {
		// Returns true while the completed-view count is below LimitNum. Without config or a
		// network profile, it returns false, as if the limit were reached.
		ShuffleChanceInfo info = GetShuffleChanceInfo();
		if( info == null ) { return false; }
		if( SingletonMonoBehaviour<GameMain>.Instance.NetworkProfile == null ) { return false; }

		// 規定の回数以上、動画を見ていたら、出さない
		int count = dayCount.GetNum();
		if( count >= info.LimitNum ) { return false; }

		return true;
    }

    /// <summary>
    /// 広告を見終わった回数.
    /// </summary>
    /// <returns></returns>
    public int GetCount()
    {
	    return dayCount.GetNum();
    }

    /// <summary>
    /// 広告を見始めた回数.
    /// </summary>
    /// <returns></returns>
    public int GetDispCount()
    {
        return dayDispCount.GetNum();
    }

	/// <summary>
	/// Returns null when there is no event info or when it has no shuffle-chance entry. Both checks
	/// above treat null as no offer.
	/// </summary>
	public static ShuffleChanceInfo GetShuffleChanceInfo()
	{
		if( GameMain.EventInfo != null && GameMain.EventInfo.ShuffleChance != null ) {
			return GameMain.EventInfo.ShuffleChance;
		}
		return null;
	}

	/// <summary>
	/// セーブデータSerialize.
	/// </summary>
	/// <param name="data"></param>
	public void Serialize( JALTAROBinaryWriter data )
	{
		// The order must match Deserialize: completed views first, then displays.
		dayCount.Serialize(data);
		dayDispCount.Serialize(data);
	}

	/// <summary>
	/// セーブデータDeserialize.
	/// </summary>
	/// <param name="data"></param>
	public static ShuffleChance Deserialize( JALTAROBinaryReader data, int reqVersion )
	{
		JALTAROLog.I("ShuffleChance Deserialize 0");

		ShuffleChance chance = new ShuffleChance();
		chance.dayCount = DayCountData.Deserialize(data, reqVersion);
		chance.dayDispCount = DayCountData.Deserialize(data, reqVersion);
		return chance;
	}
}
