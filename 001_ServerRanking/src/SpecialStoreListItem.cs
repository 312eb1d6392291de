using System;

public class SpecialSaleData
{
	public SpecialStoreDialog.SaleDataType mType;

	public CampaignSaleEntry mCampaignSale;

	public GemSaleEntry mGemSale;

	public SpotlightSale mSpotlightSale;

	public PCOSaleEntry mPCOSale;

	public bool mbSoldOut;

	public bool mbTimeRed;

	public SpecialSaleData(CampaignSaleEntry data, bool bSoldOut, bool bTimeRed)
	{
		mType = SpecialStoreDialog.SaleDataType.CampaignSale;
		mCampaignSale = data;
		mbSoldOut = bSoldOut;
		mbTimeRed = bTimeRed;
	}

	public SpecialSaleData(SpotlightSale data, bool bSoldOut, bool bTimeRed)
	{
		mType = SpecialStoreDialog.SaleDataType.SpotlightSale;
		mSpotlightSale = data;
		mbSoldOut = bSoldOut;
		mbTimeRed = bTimeRed;
	}

	public SpecialSaleData(GemSaleEntry data, bool bSoldOut, bool bTimeRed)
	{
		mType = SpecialStoreDialog.SaleDataType.GemSale;
		mGemSale = data;
		mbSoldOut = bSoldOut;
		mbTimeRed = bTimeRed;
	}

	public SpecialSaleData(PCOSaleEntry data, bool bSoldOut, bool bTimeRed)
	{
		mType = SpecialStoreDialog.SaleDataType.PCOSale;
		mPCOSale = data;
		mbSoldOut = bSoldOut;
		mbTimeRed = bTimeRed;
	}

	public SpecialStoreSaleInfo GetStoreInfo()
	{
		// Only the campaign, spotlight and gem fields are checked, in that order; a PCO sale
		// returns null here, and CompareTo sorts such items after those with store info.
		if (mCampaignSale != null)
		{
			return mCampaignSale.storeData;
		}
		if (mSpotlightSale != null)
		{
			return mSpotlightSale.storeData;
		}
		if (mGemSale != null)
		{
			return mGemSale.storeData;
		}
		return null;
	}

	/// <summary>
	/// Both ends are inclusive. If mType matches no case, both bounds stay at the epoch, so only
	/// that exact instant counts as in time.
	/// </summary>
	public bool IsInTime(DateTime now)
	{
		DateTime startTime = DateTimeUtil.UnitTimeEpoch;
		DateTime endTime = DateTimeUtil.UnitTimeEpoch;
		switch (mType)
		{
		case SpecialStoreDialog.SaleDataType.CampaignSale:
			startTime = mCampaignSale.StartTime;
			endTime = mCampaignSale.EndTime;
			break;
		case SpecialStoreDialog.SaleDataType.SpotlightSale:
			startTime = mSpotlightSale.StartTime;
			endTime = mSpotlightSale.EndTime;
			break;
		case SpecialStoreDialog.SaleDataType.GemSale:
			startTime = mGemSale.StartTime;
			endTime = mGemSale.EndTime;
			break;
		case SpecialStoreDialog.SaleDataType.PCOSale:
			startTime = mPCOSale.StartTime;
			endTime = mPCOSale.EndTime;
			break;
		}
		if (now >= startTime && now <= endTime)
		{
			return true;
		}
		return false;
	}
}
public class SpecialStoreListItem : ListItem, IComparable
{
	public SpecialSaleData mSpecialSaleData;

	/// <summary>
	/// Any object that is not a SpecialStoreListItem becomes null and sorts as int.MinValue.
	/// </summary>
	int IComparable.CompareTo(object _obj)
	{
		return CompareTo(_obj as SpecialStoreListItem);
	}

	public int CompareTo(SpecialStoreListItem _obj)
	{
		try
		{
			if (_obj == null)
			{
				return int.MinValue;
			}
			// Subtracts this item's priority from the other's, so higher priority sorts first.
			// Example: other 3, this 10 gives -7, so this item comes first. An item with no store
			// info sorts after items that have one.
			SpecialStoreSaleInfo otherInfo = _obj.mSpecialSaleData.GetStoreInfo();
			SpecialStoreSaleInfo info = mSpecialSaleData.GetStoreInfo();
			if (otherInfo == null || info == null)
			{
				return (info == null ? 1 : 0) - (otherInfo == null ? 1 : 0);
			}
			return otherInfo.Priority - info.Priority;
		}
		catch
		{
		}
		return int.MinValue;
	}
}
