/*
 * Describes a daily campaign with a limited run, built from a binary stream or created locally.
 * Start and end are held as Unix epoch values and turned into local time for the period check.
 * ReadFrom reads a header of one unused byte and a short count, then that many fixed-layout
 * records through ReadFromEx. The two local builders create stamp-bonus entries whose period
 * starts at the current time.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// デイリー企画エントリーデータ.
/// </summary>
public class DailyCampaignEntry
{

	/// <summary>
	/// イベント企画種別.
	/// </summary>
	public enum TYPE
	{
		/// <summary>
		/// Because numbering starts at 1, the later members are 2 to 6, so STAMP_BONUS is 6.
		/// </summary>
		FREE_BOOSTER = 1,
		FREE_CONTINUE,
		FREE_RB,
		SCORE_BONUS,
		MEDAL_BONUS,
		STAMP_BONUS,

	}

	public int ID
	{
		get;
		private set;
	}

	public int CampeignType
	{
		get;
		private set;
	}

	public long StartTimeEpoch
	{
		get;
		private set;
	}

	public long EndTimeEpoch
	{
		get;
		private set;
	}

	/// <summary>
	/// 企画ごとの設定により異なるデータ
	/// ブースターキャンペーン時のブースター種別、連続ログイン時の周期、連続ログイン時のスタンプ数、等
	/// </summary>
	public int Kind
	{
		get;
		private set;
	}

	/// <summary>
	/// 企画ごとの設定により異なるデータ
	/// ブースターキャンペーン時の使用回数、連続ログイン時のスタンプindex、等
	/// </summary>
	public int Value
	{
		get;
		private set;
	}

	/// <summary>
	/// ストリームからデイリー企画データを生成.
	/// </summary>
	/// <returns>生成済みデータリスト.</returns>
	/// <param name="r">ストリーム.</param>
	public static List<DailyCampaignEntry> ReadFrom(JALTAROBinaryReader r)
	{
		// 未使用データ読み込み.
		r.ReadByte();
		// The count sizes the list in advance, and exactly that many records are read after it.
		int num = r.ReadShort();

		List<DailyCampaignEntry> DailyEntries = new List<DailyCampaignEntry>(num);
		for (int i = 0; i < num; ++i)
		{
			DailyEntries.Add(new DailyCampaignEntry().ReadFromEx(r));
		}

		return DailyEntries;
	}

	private DailyCampaignEntry ReadFromEx(JALTAROBinaryReader r)
	{
		// Field order must match the stream: int, int, long, long, int, int.
		ID = r.ReadInt();
		CampeignType = r.ReadInt();
		StartTimeEpoch = r.ReadLong();
		EndTimeEpoch = r.ReadLong();
		Kind = r.ReadInt();
		Value = r.ReadInt();

		return this;
	}

	/// <summary>
	/// 指定した日時が企画の開催期間中かどうかを取得.
	/// </summary>
	/// <returns><c>true</c>日時が期間中<c>false</c>日時が期間外.</returns>
	public bool IsEnableCampaign(DateTime now)
	{
		// Both ends are inclusive, so a time exactly equal to the end still counts as within the
		// period.
		if ((StartTime <= now) && (now <= EndTime))
		{
			return true;
		}

		return false;
	}

	public DateTime StartTime
	{
		get
		{
			return DateTimeUtil.UnixTimeStampToDateTime(StartTimeEpoch).ToLocalTime();
		}
	}

	public DateTime EndTime
	{
		get
		{
			return DateTimeUtil.UnixTimeStampToDateTime(EndTimeEpoch).ToLocalTime();
		}
	}

	/// <summary>
	/// サーバーアクセス失敗時用のスタンプボーナス用データ.
	/// <param>イベントID</param>
	/// <param>開始時間（ローカル時間）</param>
	/// <param>終了時間（ローカル時間）</param>
	/// <param>増分</param>
	/// </summary>
	public static DailyCampaignEntry GenerateStampBonusByLocalData(int id, long startTimeEpoch, long endTimeEpoch, int kind)
	{
		// CampeignType 6 matches TYPE.STAMP_BONUS, and Value is always 0 for locally built
		// entries.
		return new DailyCampaignEntry
		{
			ID = id,
			CampeignType = 6,
			StartTimeEpoch = startTimeEpoch,
			EndTimeEpoch = endTimeEpoch,
			Kind = kind,
			Value = 0
		};
	}

	/// <summary>
	/// 初心者用スタンプボーナスの開催情報を作成する.
	/// </summary>
	public static DailyCampaignEntry GenerateBeginnerStampBonusData()
	{
		int startTime = (int)DateTimeUtil.DateTimeToUnixTimeStamp(DateTime.UtcNow);
		// The end is now plus GetPlayDay() days; for example, 7 days gives a start of T and an end
		// of T + 604800 seconds.
		int endTime = (int)DateTimeUtil.DateTimeToUnixTimeStamp(DateTime.UtcNow.AddDays(BeginnerStampBonusInfo.GetPlayDay()));
		int kind = 0;

		return DailyCampaignEntry.GenerateStampBonusByLocalData(BeginnerStampBonusInfo.GetEventID(), startTime, endTime, kind);
	}


}
