using System;
using System.Text;

// Reads the bytes of a Resources TextAsset (the path given to Resources.Load).
public class JALTAROResourceBinaryReader : JALTAROAssetOrResourceBinaryReader
{
	public JALTAROResourceBinaryReader(string name) : this(name, Encoding.UTF8) { }

	public JALTAROResourceBinaryReader(string name, Encoding encoding) : base(name, encoding)
	{
		mPath = name;
	}
}
