/*
 * Decides whether to offer the ad-backed one-more-heart chance and tracks how often it was shown
 * per day. Event settings from GameMain give the daily limit, the minimum interval and the
 * percentages. A DayCountData holds the count and last time, and is written and read through
 * Serialize and Deserialize. CheckProcDispOneMoreHeart only decides, and a view is counted
 * separately through CountViewNum.
 */
using System;

public class OneMoreHeart
{
	private DayCountData dayCount;

	// 最後のプレイが広告を見てプレイしたか？
	public bool mLastPlayWatch;

	public OneMoreHeart()
	{
		dayCount = new DayCountData ();
	}

	/// <summary>
	/// ワンモアハート演出表示を行うか。
	/// </summary>
	/// <returns><c>true</c>, if displ was checkoned, <c>false</c> otherwise.</returns>
	public bool CheckProcDispOneMoreHeart()
	{
		OneMoreHeartInfo info = OneMoreHeart.GetOneMoreHeartInfo();
		if( info == null ){
			return false;
		}
		
		// 未ログイン
		if( GameMain.Instance.NetworkProfile == null ){
			return false;
		}

		if( Marketing.AdMovie.IsAvailable( AdMovie.UseType.OneMoreHeartChance ) == false ){
			return false;
		}

		int count = dayCount.GetNum();

		if( count >= info.LimitNum ){
			return false;
		}

		DateTime now = GameMain.Instance.GetSeverTime();
		DateTime lastTime = dayCount.GetLastTime();
		
		// An interval of zero or less turns the wait off. Otherwise, fewer minutes since the last
		// recorded time than the interval blocks the offer.
		long betweenMinutes = DateTimeUtil.BetweenMinutes( lastTime, now );
		long interval = info.InterVal;

		if( interval > 0 && betweenMinutes < interval ){
			return false;
		}

		int per = info.Per;

		// The day's first check, as DayCountData reports it, uses FirstPer in place of Per.
		if( dayCount.IsDayFirst() == true ){
			per = info.FirstPer;
		}

		// Range(0,100) on ints yields 0 to 99, so per acts as a percentage. Per 30 succeeds for 30
		// of the 100 outcomes, per 0 never succeeds, and per 100 or more always does.
		int rand = UnityEngine.Random.Range( 0, 100 );
		
		if( per > rand ) {
			return true;
		}

		// Only a failed roll reaches UpdateLastView. A success returns without touching the day
		// data.
		dayCount.UpdateLastView();
		return false;
	}

	/// <summary>
	/// 表示したことをカウントする。
	/// </summary>
	public void CountViewNum()
	{
		dayCount.CountDayViewNum();
	}

	/// <summary>
	/// 1日あたりの実行回数制限に達していないかを返します。(表示する"かもしれない"レート　関係なく)
	/// </summary>
	/// <returns>表示するかも回数制限に達していない</returns>
	public bool IsNoDayViewCountLimit()
	{
		// Applies the same event, login and daily-count gates as CheckProcDispOneMoreHeart, but
		// skips ad availability, the interval and the roll.
		OneMoreHeartInfo info = OneMoreHeart.GetOneMoreHeartInfo();

		if( info == null ){
			return false;
		}

		// 未ログイン
		if( GameMain.Instance.NetworkProfile == null ){
			return false;
		}

		// 回数チェック
		int count = dayCount.GetNum();

		if( count >= info.LimitNum ){
			return false;
		}

		return true;
	}

	public int GetCount()
	{
		return dayCount.GetNum();
	}

	public DateTime GetLastTime()
	{
		return dayCount.GetLastTime();
	}

	public static OneMoreHeartInfo GetOneMoreHeartInfo()
	{
		if (GameMain.EventInfo != null && GameMain.EventInfo.OneMoreHeart != null) {
			return GameMain.EventInfo.OneMoreHeart;
		}

		return null;
	}

	public void Serialize( JALTAROBinaryWriter data ){
		dayCount.Serialize (data);
	}

	public static OneMoreHeart Deserialize( JALTAROBinaryReader data, int reqVersion ){
		JALTAROLog.I ("OnMoreHeart Deserialize 0");
		
		// The constructor's fresh DayCountData is replaced by the one read from the stream, with
		// reqVersion passed through.
		OneMoreHeart ins = new OneMoreHeart ();
	
		ins.dayCount = DayCountData.Deserialize( data, reqVersion );
		
		return ins;
	}
}
