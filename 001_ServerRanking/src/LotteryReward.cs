/*
 * Parses a count-prefixed list of lottery prize entries from a binary reader. ReadFrom skips one
 * leading byte and reads a short count, then builds that many entries. ReadFromEx fills each entry
 * from thirteen consecutive ints in property order.
 */
using System.Collections.Generic;
using UnityEngine;

public class LotteryReward
{
	public int DaylyBonus { get; set; }
	public int GiftKind { get; private set; }
	public int GiftItemKind { get; private set; }
	public int ItemID { get; private set; }
	public int Quantity { get; private set; }
	public int RandomBooster { get; private set; }
	public int PrizeClass { get; private set; }
	public int BeginnerPer { get; private set; }
	public int MiddlePer { get; private set; }
	public int ExpertPer { get; private set; }
	public int BigWinBeginnerPer { get; private set; }
	public int BigWinMiddlePer { get; private set; }
	public int BigWinExpertPer { get; private set; }
	
	public static List<LotteryReward> ReadFrom( JALTAROBinaryReader r ) { 
		r.ReadByte();
		
		var count = r.ReadShort();
		var list = new List<LotteryReward>(count);

		// A count of zero returns an empty list without reading further.
		for( uint i = 0; i < count; ++i ) {
			list.Add( new LotteryReward().ReadFromEx( r ) );
		}
		
		return list;

	}

	/// <summary>
	/// Fills this instance and returns it, so ReadFrom can create and add an entry in one
	/// expression. The read order must match the stream layout, because any change shifts every
	/// later field and entry.
	/// </summary>
	private LotteryReward ReadFromEx( JALTAROBinaryReader r ) {
		
		DaylyBonus = r.ReadInt();
		GiftKind = r.ReadInt();
		GiftItemKind = r.ReadInt();
		ItemID = r.ReadInt();
		Quantity = r.ReadInt();
		RandomBooster = r.ReadInt();
		PrizeClass = r.ReadInt();
		BeginnerPer = r.ReadInt();
		MiddlePer = r.ReadInt();
		ExpertPer = r.ReadInt();
		BigWinBeginnerPer = r.ReadInt();
		BigWinMiddlePer = r.ReadInt();
		BigWinExpertPer = r.ReadInt();

		return this;
	}
}
