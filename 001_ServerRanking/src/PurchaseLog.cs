/*
 * Keeps a record of in-app purchases keyed by order id and writes it to or reads it from a binary
 * stream. Each PLog holds one purchase's item id, order id, time, signature and state code.
 * Serialize writes a version short, a count and each record's fields in a fixed order. Deserialize
 * reads them back in that same order, skipping signature and state when the version is below 1010.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アプリ内購入ログ
/// </summary>
public class PurchaseLog : ICloneable
{
	public class PLog
	{
		public enum State
		{
			NONE			= 0,
			PURCHASED		= 100,
			COMPLETED		= 200,
			UNKNOWN			= 999
		}

		public string	itemID;
		public string	orderID;
		public double	purchaseTime;
		public string	signature;
		public int		purchaseState;
		public override string ToString ()
		{
			return string.Format("[PLog<{0}> itemID={1} orderID={2} purchaseTime={3} purchaseState={4} signature={5}]", ToStateString(purchaseState), itemID, orderID, purchaseTime, purchaseState, signature);
		}
		private static string ToStateString (int _purchaseState)
		{
			switch (_purchaseState)
			{
			case 0:
				return "NONE";
			case 100:
				return "PURCHASED";
			case 200:
				return "COMPLETED";
			case 999:
				return "UNKNOWN";
			default:
				return "Unknown";
			}
		}
	}

	public IDictionary<string, PLog> Logs { get; private set; }

	protected PurchaseLog ()
	{
		Logs = new Dictionary<string, PLog>();
	}

	#region ICloneable Support
	object ICloneable.Clone ()
	{
		return Clone ();
	}
	public PurchaseLog Clone ()
	{
		// MemberwiseClone copies the reference to Logs, so the clone and the original share one
		// dictionary.
		return MemberwiseClone () as PurchaseLog;
	}
	#endregion

	public static PurchaseLog CreateForNewPurchaseLog ()
	{
		PurchaseLog log = new PurchaseLog();
		return log;

	}

	/**
	 * シリアライズ
	 */
	public void Serialize(JALTAROBinaryWriter data)
	{
		// 0x0618 is 1560, which is at least 1010, so Deserialize reads signature and state back
		// for data written here.
		data.WriteShort(0x0618);

		PLog[] logs = new PLog[Logs.Count];
		Logs.Values.CopyTo(logs, 0);

		data.WriteInt( logs.Length );
		for ( int i=0; i<logs.Length; ++i )
		{
			PLog log = logs[i];
			data.WriteUTF( log.itemID );
			data.WriteUTF( log.orderID );
			data.WriteDouble( log.purchaseTime );
			data.WriteUTF(log.signature);
			data.WriteInt( log.purchaseState );
		}
	}

	/**
	 * デシリアライズ
	 */
	public static PurchaseLog Deserialize(JALTAROBinaryReader data)
	{
		JALTAROLog.I("PurchaseLog Deserialize");

		short v = data.ReadShort();
		PurchaseLog log = new PurchaseLog();
		int num = data.ReadInt();
		for ( int i=0; i<num; ++i )
		{
			PLog plog = new PLog();
			plog.itemID = data.ReadUTF();
			plog.orderID = data.ReadUTF();
			plog.purchaseTime = data.ReadDouble();
			if (v >= 1010)
			{
				plog.signature = data.ReadUTF();
				plog.purchaseState = data.ReadInt();
			}
			else
			{
				plog.signature	  = string.Empty;
				plog.purchaseState = (int)PLog.State.UNKNOWN;
			}
			JALTAROLog.I("PURCHASE - [" + i + "] : " + plog);
			// Records with a null or empty orderID are dropped, and a repeated orderID keeps the
			// last record read.
			if (!string.IsNullOrEmpty(plog.orderID))
			{
				log.Logs[plog.orderID] = plog;
			}
		}
		return log;
	}
}
