/*
 * Carries the campaign sale lists received as event data, plus the gem-purchase campaign record.
 * Spotlight sales are read through index and count helpers that treat a missing list as empty.
 * GemCampaignSale converts its stored epoch end time on each read and derives its campaign ID from
 * npcpid alone.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 　キャンペーンのセール情報
/// Entryは配列
/// </summary>
public class CampaignSales : BaseEventData<CampaignSales>
{
	public CampaignSales()
	{
	}

	/// <summary>
	/// The constructor does not set these lists, so they stay null until filled.
	/// </summary>
	public List<CampaignSaleEntry> sales { get; set; }
	public List<GemSaleEntry> gemSales { get; set; }
	public List<PCOSaleEntry> pcoSales { get; set; }
	
	public List<SpotlightSale> spotlight_infos { get; set; }	//スポットライトセール情報
	
	public List<int>		SalesReDisplayDays { get; set; }	//セール再表示サイクルの日数

	public SpotlightSale GetSpotLightSaleData( int index )
	{
		// Returns null instead of throwing when the list is absent, the index is past the end, or
		// the slot holds null.
		if( this.spotlight_infos == null || this.spotlight_infos.Count <= index || this.spotlight_infos[index] == null)
		{
			return null;
		}
		
		return this.spotlight_infos[index];
	}

	/// <summary>
	/// スポットライトセール情報の数取得
	/// </summary>
	public int GetSpotLightSaleDataNum()
	{
		if( this.spotlight_infos == null ){ return 0; }
		return this.spotlight_infos.Count;
	}
	
	public GemCampaignSale ggcp { get; set; }
}

/// <summary>
/// Gem購入キャンペーン情報
/// </summary>
public class GemCampaignSale : BaseEventData<GemCampaignSale>
{
	public enum IMAGE_NO {
		NONE = 0,
		BEGINNER,		// 初心者セール
		ADDAMOUNT,		// 購入追加額セール
	}

	public GemCampaignSale()
	{
	}

	public int purchaseCnt { get; set; }		// ジェム購入回数
	public string message { get; set; }			// 文言
	public string span { get; set; }			// 開催期間表示用
	public int imageNo{ get; set; }				// 画像核
	public int npcpid { get; set; }				// 値段を加算が回数によって変化するグループ
	public int afterAct { get; set; }			// 次回終了実施機能

	public int EndTimeEpoch { get; set; }		// 終了日時
	public DateTime EndTime { get{ return DateTimeUtil.UnixTimeStampToDateTime(EndTimeEpoch).ToLocalTime(); } }

	/// <summary>
	/// 臨時拡張
	/// 今はPurchaseOfferのNPCPIDの存在する時のみがGemCampaignだから
	/// npcpidの有無だけで判断します。
	/// </summary>
	/// <returns></returns>
	public int GetGemCampaignID()
	{
		// The ID is 1 when npcpid is positive and 0 otherwise, e.g. npcpid 0 or -1 gives 0.
		int _gemCampaignID = 0;

		if( this.npcpid > 0 ){
			_gemCampaignID = 1;
		}

		return _gemCampaignID;
	}
}
