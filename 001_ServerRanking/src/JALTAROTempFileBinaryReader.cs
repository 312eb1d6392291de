using System;
using System.Text;

// A file in the app's temporary folder (JALTAROUnity.getTempPath()).
public class JALTAROTempFileBinaryReader : JALTAROFileBinaryReader
{
	public JALTAROTempFileBinaryReader(string name) : base(GetPath(name), Encoding.UTF8) { }

	public static string GetPath(string name)
	{
		return System.IO.Path.Combine(JALTAROUnity.getTempPath(), name);
	}
}
