/*
 * Holds server-supplied chance settings: ad-movie view limits and chance rates that differ for
 * paying and non-paying players, and booster-challenge rates looked up per purchase segment. The
 * ad-movie getters read the player's state on the GameMain singleton at call time, so their
 * results can change between calls. The booster-challenge rate comes from the Segments list,
 * indexed by the segment kind's numeric value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// 広告動画出現率に関する情報
/// </summary>
public class AdMovieChanceInfo : BaseEventData<AdMovieChanceInfo>
{
	public enum eChanceBooster
	{
		Random	= 0,
		Stripe,
		Popping,
		Ranbow,
	};

	public AdMovieChanceInfo()
	{
		this.MovieViewLimitNum = 0;
		this.AdMovieChancePer = 0;
		this.ChanceBooster = 0;
		this.Amount = 0;
		this.MovieViewLimitNum_NoIAP = 0;
		this.AdMovieChancePer_NoIAP = 0;
		this.RetHeart = false;
	}

	public int MovieViewLimitNum{ get; set; }	// 動画広告1日最大表示回数
	public int AdMovieChancePer{ get; set; }	// 抽選ランダムの出現確率（パーセント）

	public int ChanceBooster { get; set; }		// 当たりの対象ブースター：権利者が動画を見た時に渡すブースター

	public int Amount{ get; set; }				// ブースターの報酬数

	public int MovieViewLimitNum_NoIAP { get; set; }	// 動画広告1日最大表示回数：無課金
	public int AdMovieChancePer_NoIAP { get; set; }		// 抽選ランダムの出現確率：無課金

	public bool RetHeart { get; set; }					// インゲーム開始時にライフが空だったらライフを加算する false没、true採用

	/// <summary>
	/// If the player's purchase segment has been checked, a positive monthly purchase amount
	/// selects the paying limit and anything else selects the no-purchase limit. If it has not been
	/// checked, the smaller of the two is used, e.g. limits 5 and 3 give 3.
	/// </summary>
	public int GetViewLimit()
	{
		if( SingletonMonoBehaviour<GameMain>.Instance.mPlayer.IsCheckedkPurchaseSegment() == true )
		{
			if( SingletonMonoBehaviour<GameMain>.Instance.mPlayer.mMonthlyPurchaseAmount > 0 )
				return this.MovieViewLimitNum;
			else
				return this.MovieViewLimitNum_NoIAP;
		}
		else
		{
			return Math.Min( this.MovieViewLimitNum, this.MovieViewLimitNum_NoIAP );
		}
	}

	/// <summary>
	/// Uses the same choice as GetViewLimit, applied to the chance percentages.
	/// </summary>
	public int GetChancePer()
	{
		if( SingletonMonoBehaviour<GameMain>.Instance.mPlayer.IsCheckedkPurchaseSegment() == true )
		{
			if( SingletonMonoBehaviour<GameMain>.Instance.mPlayer.mMonthlyPurchaseAmount > 0 )
				return this.AdMovieChancePer;
			else
				return this.AdMovieChancePer_NoIAP;
		}
		else
		{
			return Math.Min( this.AdMovieChancePer, this.AdMovieChancePer_NoIAP );
		}
	}
}

/// <summary>
/// ブースターチャレンジ出現率に関する情報
/// </summary>
public class BoosterChanceInfo : BaseEventData<BoosterChanceInfo>
{
	public BoosterChanceInfo()
	{
		this.Enabled = false;				// 有効フラグ
		this.Segments = new List<PurchaseSegment>();
		// Unless overwritten, the goal count starts at 10.
		this.ChallengeCount = (int)10;		// 目標回数
	}

	/// <summary>
	/// 有効フラグ
	/// true  = 有効
	/// false = 無効
	/// </summary>
	public bool Enabled { get; set; }

	/// <summary>
	/// 課金実績リスト
	/// </summary>
	public List<PurchaseSegment> Segments { get; set; }

	/// <summary>
	/// カスタマイズ日数
	/// </summary>
	public int PartitionDays{ get { return GameMain.EventInfo.PartitionInfo.PartitionDays; } }

	/// <summary>
	/// パーティション値
	/// </summary>
	public int Partition{ get { return GameMain.EventInfo.PartitionInfo.Partition; } }

	/// <summary>
	/// 目標日数
	/// </summary>
	public int ChallengeCount { get; set; }

	/// <summary>
	/// 対象区分のロードレベルを取得します
	/// </summary>
	/// <returns></returns>
	public int GetRate( PurchaseSegment.KIND _kind ){
		// The kind's enum value is used as the list index, so Segments must be ordered by kind. A
		// kind past the end of the list gives 0 (e.g. value 2 with two entries), and so does a
		// null list or an entry not marked valid.
		int _line = (int)_kind;

		if( this.Segments == null || _line >= this.Segments.Count ){
			return 0;
		}

		PurchaseSegment _segment = this.Segments[ _line ];

		if( _segment.Valid == false ){
			return 0;
		}

		return _segment.Rate;
	}
}
