using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// クレーン掴み判定確率に関する情報
/// </summary>
public class DoubleChanceInfo : BaseEventData<DoubleChanceInfo>
{
	public enum OFFER_KIND
	{
		WAVE = 0,
		BOM,
		RAINBOW,
	}


	public DoubleChanceInfo()
	{
		this.Enabled = false;				// 有効フラグ
		this.Segments = new List<PurchaseSegment>();
		this.ChallengeCount = (int)2;		// 目標回数
		this.Price = 4;			// アイテム購入価格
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
	/// アイテム購入価格
	/// </summary>
	public int Price { get; set; }

	/// <summary>
	/// 対象区分のロードレベルを取得します
	/// </summary>
	/// <returns></returns>
	public int GetRate( PurchaseSegment.KIND _kind ){
		int _line = (int)_kind;
		
		// The enum value indexes Segments directly, so the list order must follow
		// PurchaseSegment.KIND. A missing or short list, or an invalid segment, gives 0.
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
