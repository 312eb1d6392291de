using System;
using System.IO;
using System.Text;

// Reads a byte array with the JALTAROBinaryReader layout; name is only reported as Path.
public class JALTAROMemoryBinaryReader : JALTAROBinaryReader
{
	private MemoryStream mStream;

	public JALTAROMemoryBinaryReader(byte[] data) : this(data, string.Empty) { }

	public JALTAROMemoryBinaryReader(byte[] data, string name)
	{
		mPath = name;
		mStream = new MemoryStream(data ?? new byte[0], false);
		Reader = new BinaryReader(mStream, Encoding.UTF8);
	}

	public override void Close()
	{
		base.Close();
		if (mStream != null)
		{
			mStream.Close();
			mStream = null;
		}
	}
}
