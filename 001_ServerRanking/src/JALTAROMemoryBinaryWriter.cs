using System;
using System.IO;
using System.Text;

// Writes into memory with the JALTAROBinaryWriter layout; Bytes gives what was written.
public class JALTAROMemoryBinaryWriter : JALTAROBinaryWriter
{
	private MemoryStream mStream;

	public JALTAROMemoryBinaryWriter() : this(string.Empty) { }

	public JALTAROMemoryBinaryWriter(string name)
	{
		mPath = name;
		mStream = new MemoryStream();
		Writer = new BinaryWriter(mStream, Encoding.UTF8);
	}

	public byte[] Bytes
	{
		get
		{
			if (mStream == null)
			{
				return new byte[0];
			}
			if (Writer != null)
			{
				Writer.Flush();
			}
			return mStream.ToArray();
		}
	}
}
