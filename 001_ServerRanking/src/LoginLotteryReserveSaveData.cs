/// <summary>
/// Holds one reserved login-lottery prize as five integers and writes it to or reads it from a
/// binary stream. Serialize writes all five fields in declaration order, and Deserialize reads them
/// back in the same order. Data saved with a version below 1540 has no leading bonus-type int, so
/// Deserialize skips that read and sets the value to 0.
/// </summary>
public class LoginLotteryReserveSaveData
{
	public int DailyBonusType { get; set; }
	public int GiftKind { get; set; }
	public int GiftItemKind { get; set; }
	public int ItemID { get; set; }
	public int Quantity { get; set; }

	public LoginLotteryReserveSaveData () {
	}

	public LoginLotteryReserveSaveData( int DailyBonus,
	                                    int GiftKind,
	                                    int GiftItemKind,
	                                    int ItemID,
	                                    int Quantity
	)
	{
		this.DailyBonusType = DailyBonus;
		this.GiftKind = GiftKind;
		this.GiftItemKind = GiftItemKind;
		this.ItemID = ItemID;
		this.Quantity = Quantity;
	}

	public void Serialize( JALTAROBinaryWriter data )
	{
		data.WriteInt( DailyBonusType );
		data.WriteInt( GiftKind );
		data.WriteInt( GiftItemKind );
		data.WriteInt( ItemID );
		data.WriteInt( Quantity );
	}

	public static LoginLotteryReserveSaveData Deserialize( JALTAROBinaryReader data , short readDataVersion )
	{
		LoginLotteryReserveSaveData t = new LoginLotteryReserveSaveData();
		
		// Older streams begin directly with GiftKind, so reading an int here would shift every
		// later field.
		if( readDataVersion >= 1540 ) {
			t.DailyBonusType = data.ReadInt();
		} else {
			t.DailyBonusType = 0;
		}
		
		t.GiftKind = data.ReadInt();
		t.GiftItemKind = data.ReadInt();
		t.ItemID = data.ReadInt();
		t.Quantity = data.ReadInt();

		return t;
	}
}
