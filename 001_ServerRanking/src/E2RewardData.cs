/*
 * Holds one event-mode reward as flat fields: the gift's kind, item type, item id and quantity,
 * plus an ID, a validity flag, a message and AltID. The GiftItem constructor copies those gift
 * values in, and the Gift property builds a GiftItem back out of them. Icon and name lookups pass
 * the kind, type and id triple to GameMain.Instance.Gift. ToString uses reflection to dump every
 * readable property.
 */
using System;
using System.Text;
using System.Reflection;

/// <summary>
/// イベントモード結果報酬配列データ
/// </summary>
public class E2RewardData : BaseEventData<E2RewardData>
{
	public E2RewardData()
	{
		this.ID = 0;
		this.GiftSendType = 0;
		this.ItemType = 0;
		this.ItemId = 0;
		this.ItemNum = 0;
		this.Valid = false;
		this.Message = string.Empty;
		AltID = 0;
	}

	/// <summary>
	/// Only Kind, ItemKind, ItemID and Quantity are taken from the gift; the gift's FromName is not
	/// read, and Message comes from its own parameter.
	/// </summary>
	public E2RewardData(int ID, GiftItem Gift, bool Valid, string Message, int AltID = 0)
	{
		this.ID = ID;
		this.GiftSendType = Gift.Kind;
		this.ItemType = Gift.ItemKind;
		this.ItemId = Gift.ItemID;
		this.ItemNum = Gift.Quantity;
		this.Valid = Valid;
		this.Message = Message;
		this.AltID = AltID;
	}

	public int ID
	{
		get;
		set;
	}

	public bool Valid
	{
		get;
		set;
	}

	public string Message
	{
		get;
		set;
	}

	public int GiftSendType
	{
		get;
		set;
	}

	public int ItemType
	{
		get;
		set;
	}

	public int ItemId
	{
		get;
		set;
	}

	public int ItemNum
	{
		get;
		set;
	}

	public int AltID
	{
		get;
		set;
	}

	public GiftItem Gift
	{
		get
		{
			// A new GiftItem is built on every read, so changing the returned object leaves this
			// entry unchanged; Message becomes FromName.
			return new GiftItem{ Kind=this.GiftSendType, ItemKind=this.ItemType, ItemID=this.ItemId, Quantity=this.ItemNum, FromName=this.Message };
		}
	}

	public override string ToString()
	{
		StringBuilder dump = new StringBuilder();
		Type type = GetType();
		foreach (var prop in type.GetProperties())
		{
		    if (!prop.CanRead)
			{
				continue;
			}
			// Gift is skipped because its values repeat the properties already dumped.
			if (prop.Name.Equals("Gift"))
			{
				continue;
			}
			if (dump.Length > 0)
			{
				dump.Append(',');
			}
			dump.Append(prop.Name);
			dump.Append('=');
		    var val = prop.GetValue(this, null);
			if (val == null)
			{
				// Appending a null object adds no text, so a null property prints as "Name=" with
				// nothing after it.
				dump.Append(val);
				continue;
			}
			val.ToDump(dump);
		}

		return string.Format ("[{0}: {1}]", GetType ().Name, dump);
	}

	/// <summary>
	/// 報酬タイプを取得
	/// </summary>
	/// <returns></returns>
	public GiftKind GetGiftKind()
	{
		// GiftKind.NONE is passed as the default for the lookup.
		return EnumHelper.FromObject(this.GiftSendType, GiftKind.NONE);
	}

	/// <summary>
	/// アイコンのスプライトキーを取得
	/// </summary>
	/// <returns></returns>
	public string GetSpriteKey()
	{
		string key = string.Empty;
		Res.IMAGE res = Res.IMAGE.HUD;

		// Only the key is returned; the image group written to res is dropped.
		GameMain.Instance.Gift.GetItemImage(this.GiftSendType, this.ItemType, this.ItemId, out key, out res);

		return key;
	}

	/// <summary>
	/// アイコンのスプライトキーを取得
	/// </summary>
	/// <param name="imageName"></param>
	/// <param name="res"></param>
	public void GetSpriteKey(out string imageName, out Res.IMAGE res)
	{
		imageName = string.Empty;
		res = Res.IMAGE.HUD;
		GameMain.Instance.Gift.GetItemImage(this.GiftSendType, this.ItemType, this.ItemId, out imageName, out res);
	}

	/// <summary>
	/// 報酬がパートナー
	/// </summary>
	/// <value><c>true</c> if this instance is partner; otherwise, <c>false</c>.</value>
	public bool IsPartner
	{
		get
		{
			// Both the kind and the item type must match; a partner is an accessories gift of type
			// PARTNER.
			return this.GiftSendType == (int)GiftKind.ACCESSORIES && this.ItemType == (int)AccessoriesKind.PARTNER;
		}
	}

	/// <summary>
	/// 報酬が無限ライフ
	/// </summary>
	/// <value><c>true</c> if this instance is infinity heart; otherwise, <c>false</c>.</value>
	public bool IsInfinityHeart
	{
		get
		{
			return this.GiftSendType == (int)GiftKind.ITEM && this.ItemType == (int)GiftAlter_ITEM.HEART_INFINITE;
		}
	}

	/// <summary>
	/// アイテム名取得
	/// </summary>
	/// <returns></returns>
	public string GetItemName()
	{
		string name = string.Empty;
		GameMain.Instance.Gift.GetItemName_NoQuantity(this.GiftSendType, this.ItemType, this.ItemId, out name);
		return name;
	}
}
