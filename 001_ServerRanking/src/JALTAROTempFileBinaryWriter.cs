using System;
using System.Text;

// Writes a file in the app's temporary folder; the same name reads back with JALTAROTempFileBinaryReader.
public class JALTAROTempFileBinaryWriter : JALTAROFileBinaryWriter
{
	public JALTAROTempFileBinaryWriter(string name) : base(JALTAROTempFileBinaryReader.GetPath(name), Encoding.UTF8, false, true) { }
}
