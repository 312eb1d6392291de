/*
 * Defines the sale entries held in the campaign sale lists: per-sale data with epoch start and end
 * times, comparers that order entries by No, a factory for sales created on the client, spotlight
 * sale records, and a save record of per-spotlight purchase progress. Epoch fields are stored as
 * int and converted to local DateTime on every property read. SpotlightSaleSaveData writes a
 * version short followed by fixed fields. Its readers branch on that version, so older data
 * without the later fields still loads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 特典判定情報
/// </summary>
public class SpecialStoreSaleInfo : BaseEventData<SpecialStoreSaleInfo>
{
	public SpecialStoreSaleInfo()
	{
	}

	public int Segment { get; set; }		// 購入実績のセグメント
	public int Priority { get; set; }		// 優先度
	public string Desc { get; set; }		// 補足
}

/// <summary>
/// キャンペーンセール
/// 配列Entry
/// </summary>
public class CampaignSaleEntry : BaseEventData<CampaignSaleEntry>, IComparable
{
	public enum CANPEIGNKIND{
		UNUSE = 0,
		BOOSTER = 1,
		HEART = 2,
		CONTINUE = 3,
		TIMER_CONTINUE = 4,
	};

	public CampaignSaleEntry()
	{
	}

	public int No { get; set; }
	/// <summary>
	/// Kind is stored as an int, so comparing it with a CANPEIGNKIND value needs a cast.
	/// </summary>
	public int Kind { get; set; }			// キャンペーンを紐付けて処理する目印
	/// <summary>
	/// StartTime and EndTime convert these epochs on each read, so assigning a new epoch changes
	/// the DateTime immediately.
	/// </summary>
	public int StartTimeEpoch { get; set; }					// 開始日時
	public int EndTimeEpoch { get; set; }					// 終了日時
	public string Key { get; set; }			// 値の目印になるKEY
	public int Value { get; set; }			// 値
	public int ImageNo { get; set; }		// 画像のNo

	/// <summary>
	/// 購入価格（円）登録しない時は0
	/// </summary>
	public int Price { get; set; }
	/// <summary>
	/// offの表示用　登録しない時は0
	/// </summary>
	public int DispPriceOff { get; set; }
	/// <summary>
	/// 購入時の価格（ジェム）現在は未使用
	/// </summary>
	public List<int> ContinuePrice { get; set; }
	/// <summary>
	/// 表示用のoff率　現在は未使用
	/// </summary>
	public List<int> ContinueDispPriceOff { get; set; }
	public string Message { get; set; }		// 追加メッセージ
	public SpecialStoreSaleInfo storeData { get; set; } // 特典判定情報

	/// <summary>
	/// 開始時間　フォーマットを変えて取得してます
	/// </summary>
	public DateTime StartTime { get{ return DateTimeUtil.UnixTimeStampToDateTime(StartTimeEpoch).ToLocalTime(); } }
	/// <summary>
	/// 終了時間　フォーマットを変えて取得してます
	/// </summary>
	public DateTime EndTime { get{ return DateTimeUtil.UnixTimeStampToDateTime(EndTimeEpoch).ToLocalTime(); } }

	int IComparable.CompareTo(object _obj)
	{
		return this.CompareTo(_obj as CampaignSaleEntry);
	}

	public int CompareTo(CampaignSaleEntry _obj)
	{
		// Orders by ascending No, e.g. No 2 against No 7 gives -5. A null or differently typed
		// argument gives int.MaxValue.
		try{
			if( _obj != null ){
				return this.No - _obj.No;
			}
		}catch(Exception){
			// ソートの例外は無視
		}
		return int.MaxValue;
	}
}

/// <summary>
/// ジェムセール
/// 配列Entry
/// </summary>
public class GemSaleEntry : BaseEventData<GemSaleEntry>, IComparable
{
	public GemSaleEntry()
	{
	}

	public int No { get; set; }
	public int StartTimeEpoch { get; set; }					// 開始日時
	public int EndTimeEpoch { get; set; }					// 終了日時
	public string Key { get; set; }			// 値の目印になるKEY
	public int Value { get; set; }			// 値
	public int ImageNo { get; set; }		// 画像のNo
	public string Message { get; set; }		// 追加メッセージ
	public SpecialStoreSaleInfo storeData { get; set; } // 特典判定情報

	/// <summary>
	/// 開始時間　フォーマットを変えて取得してます
	/// </summary>
	public DateTime StartTime { get{ return DateTimeUtil.UnixTimeStampToDateTime(StartTimeEpoch).ToLocalTime(); } }
	/// <summary>
	/// 終了時間　フォーマットを変えて取得してます
	/// </summary>
	public DateTime EndTime { get{ return DateTimeUtil.UnixTimeStampToDateTime(EndTimeEpoch).ToLocalTime(); } }

	int IComparable.CompareTo(object _obj)
	{
		return this.CompareTo(_obj as GemSaleEntry);
	}

	/// <summary>
	/// Uses the same ordering by No as CampaignSaleEntry.
	/// </summary>
	public int CompareTo(GemSaleEntry _obj)
	{
		try{
			if( _obj != null ){
				return this.No - _obj.No;
			}
		}catch(Exception){
			// ソートの例外は無視
		}
		return int.MaxValue;
	}
}

/// <summary>
/// 価格に倍率をかけるセール
/// 配列Entry
/// </summary>
public class PCOSaleEntry : BaseEventData<PCOSaleEntry>, IComparable
{
	public enum PCOLocalSaleKind{
		NONE = 0,
		LEVEL = 1,
		BEGGINER = 2
	}
	
	public PCOSaleEntry(){}
	
	public int No { get; set; }
	public string Kind { get; set; }						// 文字列の区別
	public int StartTimeEpoch { get; set; }					// 開始日時
	public int EndTimeEpoch { get; set; }					// 終了日時
	public int ver { get; set; }							// 拡張用
	public int buyNum { get; set; }							// 価格を増加させる　ロードレベル用
	public int buyCount { get; set; }						// ロードレベル購入の倍率設定の為の目印
	public List<int> Segment { get; set; }					// 固定倍率用（複数設定時はランダムで）
	public List<int> ArppuSegment { get; set; }				// ARPPU倍率用
	public int ReSale { get; set; }							// 再販期間
 	public int LocalSaleType { get; set; }				// ローカルセール目印
	
	/// <summary>
	/// Builds a sale entry on the client rather than from server data. It sets No 0, buyNum 1,
	/// buyCount 0, empty segment lists, and the local sale type as its int value; ReSale stays 0.
	/// </summary>
	public static PCOSaleEntry CreateLocalPCOSaleEntry(string kind, double startTimeEpoch, double endTimeEpoch, PCOLocalSaleKind localSaleType)
	{
		PCOSaleEntry entry = new PCOSaleEntry();
		entry.No = 0;
		entry.Kind = kind;
		// The double epochs are cast to int, which drops any fractional seconds, e.g. 100.9
		// becomes 100.
		entry.StartTimeEpoch = (int)(startTimeEpoch);
		entry.EndTimeEpoch = (int)(endTimeEpoch);
		entry.ver = 0;
		entry.buyNum = 1;
		entry.buyCount = 0;
		entry.Segment = new List<int>();
		entry.ArppuSegment = new List<int>();
		entry.LocalSaleType = (int)localSaleType;
		return entry;
	}

	/// <summary>
	/// 開始時間　フォーマットを変えて取得してます
	/// </summary>
	public DateTime StartTime { get{ return DateTimeUtil.UnixTimeStampToDateTime(StartTimeEpoch).ToLocalTime(); } }
	/// <summary>
	/// 終了時間　フォーマットを変えて取得してます
	/// </summary>
	public DateTime EndTime { get{ return DateTimeUtil.UnixTimeStampToDateTime(EndTimeEpoch).ToLocalTime(); } }
	
	int IComparable.CompareTo(object _obj)
	{
		return this.CompareTo(_obj as PCOSaleEntry);
	}
	
	public int CompareTo(PCOSaleEntry _obj)
	{
		try{
			if( _obj != null ){
				return this.No - _obj.No;
			}
		}catch(Exception){}
		// ソートの例外は無視
		
		return int.MaxValue;
	}
	
	/// <summary>
	/// Both ends are inclusive, so a now equal to StartTime or EndTime counts as in time. Both
	/// bounds are local times, so now has to be local for the comparison to line up.
	/// </summary>
	public bool IsInTime(DateTime now)
	{
		return now >= this.StartTime && now <= this.EndTime;
	}
}

/// <summary>
/// スポットライトセール
/// </summary>
public class SpotlightSale : BaseEventData<SpotlightSale>
{
	public enum IMAGE_NO
	{
		NONE = 0,
		ONE_TIME_OFFER,
	}
	
	public enum BONUSKIND
	{
		NONE = 0,
		RANDOMBOOSTER = 1,	//ランダムブースター付き
	}

	public enum BOOSTER_PACK_KIND {
		A_SET = 0,
		BEGINNER_SET,
		BARGAIN_SET,
		JELLY_EFFECTIVE,
		HUG_EFFECTIVE,
		DOUBLE_WOODSTOCKPLUS,
		TEN_RAINBOW,
		TEN_KICK
	}

	public enum KIND {
		NONE = 0,
		BOOSTER_PACK = 1,
		INFINITE_LIFE = 2,		//無限ライフ
		MAX_HEART_UP = 3,		//Maxライフ数アップ
	}
	
	public SpotlightSale()
	{
	}
	
	public int ID { get; set; }
	public int Kind { get; set; }
	public int SubKind { get; set; }
	public int StartTimeEpoch { get; set; }
	public int EndTimeEpoch { get; set; }
	public int Value { get; set; }
	public int RemainNum { get; set; }
	public int ButtonImageNo { get; set; }
	public int BonusKind { get; set; }
	public int BonusValue { get; set; }
	public int CampaignImageNo { get; set; }
	public int OriginalPrice { get; set; }
	public int CampaignPrice { get; set; }
	public string Title { get; set; }
	public int MaxHeartUpLostTimeEpoch { get; set; }
	public int DispOffRemainNum { get; set; }
	public string Desc { get; set; }
	
	public int SaleShopImageNo { get; set; }			// 使用テクスチャ
	public SpecialStoreSaleInfo storeData { get; set; } // 特典判定情報

	/// <summary>
	/// 開始時間　フォーマットを変えて取得してます
	/// </summary>
	public DateTime StartTime { get{ return DateTimeUtil.UnixTimeStampToDateTime(StartTimeEpoch).ToLocalTime(); } }
	/// <summary>
	/// 終了時間　フォーマットを変えて取得してます
	/// </summary>
	public DateTime EndTime { get{ return DateTimeUtil.UnixTimeStampToDateTime(EndTimeEpoch).ToLocalTime(); } }

	/// <summary>
	/// 時間　フォーマットを変えて取得してます
	/// </summary>
	public DateTime MaxHeartLostTime { get{ return DateTimeUtil.UnixTimeStampToDateTime(MaxHeartUpLostTimeEpoch).ToLocalTime(); } }
}

/// <summary>
/// スポットライトセールのセーブデータ
/// </summary>
public class SpotlightSaleSaveData
{
	public int ID;			// キャンペーンのID
	/// <summary>
	/// IsOverBuyNum compares this count against SpotlightSale.RemainNum.
	/// </summary>
	public int BuyNum;		// 購入数
	// セェール条件の情報
	// 現在達成しているステップ数
	// STEP数が増えすぎて、1画面に収まらない際に
	// スライドで表示するSTEPを設定してます
	//　-1はスライドセールではない時
	public int Step;
	// セールを毎回リセットしてしまうので
	// Stepの最終スライド時にのみ表示するフラグ
	public int Enter;
	/// <summary>
	/// ポップアップ画面を出す際のフラグ
	/// </summary>
	public bool isNew;
	
	public SpotlightSaleSaveData()
	{
	}
	
	/// <summary>
	/// The write order must match Deserialize and DeserializeV1290 field for field: version short,
	/// ID, BuyNum, then Step, Enter, and isNew.
	/// </summary>
	public void Serialize(JALTAROBinaryWriter data)
	{
		// The version written here is 1560, which passes the >= 1230 check on read, so records
		// from this method always have their three later fields read back.
		data.WriteShort((short)1560);			// version
		data.WriteInt(this.ID);
		data.WriteInt(this.BuyNum);
		
		/// これ以下はVer.1.23.00以降
		data.WriteInt(this.Step);//ステップ数
		data.WriteInt(this.Enter);//入場後、スライドしたかどうか
		data.WriteBool(this.isNew);//新規フラグ
	}
	
	public static SpotlightSaleSaveData Deserialize(JALTAROBinaryReader data, int reqVersion)
	{
		JALTAROLog.I("Event3SaveData Deserialize 0");

		// Fields are filled in the order Serialize wrote them, so the reader must sit at the start
		// of a record.
		SpotlightSaleSaveData event3SaveData = new SpotlightSaleSaveData();
		
		// The version is read first and decides whether the three trailing fields exist. Below
		// 1230 they are not read, so Step and Enter stay 0 and isNew stays false.
		short version = data.ReadShort();		// version
		event3SaveData.ID = (int)data.ReadInt();		// ID
		event3SaveData.BuyNum = (int)data.ReadInt();	// 購入数
		
		if(version >= 1230)
		{
			event3SaveData.Step = (int)data.ReadInt();	//達成ステップ
			event3SaveData.Enter = (int)data.ReadInt();	//入場後、スライドしたかどうか
			event3SaveData.isNew = data.ReadBool();		//新規フラグ
		}
		
		return event3SaveData;
	}
	
	/// <summary>
	/// Reads the same layout as Deserialize but discards every value, only moving the reader past
	/// one record.
	/// </summary>
	public static void DeserializeV1290(JALTAROBinaryReader data, int reqVersion){
		JALTAROLog.I("Event3SaveData Deserialize 0");
		short version = data.ReadShort();		// version
		data.ReadInt();      //ID
		data.ReadInt();      //購入数
		if (version >= 1230)
		{
			data.ReadInt();		// Step
			data.ReadInt();		// Enter
			data.ReadBool();	// isNew
		}
	}

	/// <summary>
	/// trueの場合購入不可:購入数上限に達している
	/// </summary>
	/// <returns><c>true</c>, if over buy num was ised, <c>false</c> otherwise.</returns>
	/// <param name="sale">Sale.</param>
	public bool IsOverBuyNum( SpotlightSale sale )
	{
		// When RemainNum is 0 there is no limit and the result is false. Otherwise buying closes
		// once purchases reach RemainNum, e.g. RemainNum 3 with BuyNum 3 gives 0 and true, while
		// BuyNum 2 gives false.
		return ( sale.RemainNum - this.BuyNum <= 0 && sale.RemainNum != 0 );
	}
}
