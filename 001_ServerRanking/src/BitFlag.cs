public class BitFlag
{
	public int mFlag = 0;

	public BitFlag()
	{
		mFlag = 0;
	}

	public void Serialize(JALTAROBinaryWriter data)
	{
		data.WriteInt(mFlag);
	}

	public static BitFlag Deserialize(JALTAROBinaryReader data)
	{
		BitFlag flag = new BitFlag();

		flag.mFlag = data.ReadInt();

		return flag;
	}

	public bool IsEnable(int bitNo)
	{
		return ((mFlag& Bit(bitNo))!=0);
	}

	public void Set(int bitNo)
	{
		mFlag |= Bit(bitNo);
	}

	private int Bit(int bitNo)
	{
		// bitNo wraps modulo 32, so bit 33 aliases bit 1. Bit 31 is the sign bit and makes mFlag
		// negative.
		return (1 << (bitNo % 32));
	}
}
