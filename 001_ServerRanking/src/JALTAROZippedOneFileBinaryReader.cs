using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;

// Reads the one file stored in a password-protected zip (as JALTAROZippedOneFileBinaryWriter writes it).
public class JALTAROZippedOneFileBinaryReader : JALTAROBinaryReader
{
	private MemoryStream mStream;

	public JALTAROZippedOneFileBinaryReader(string path, string password)
	{
		mPath = path;
		byte[] data = null;
		using (ZipFile zip = new ZipFile(path))
		{
			if (!string.IsNullOrEmpty(password))
			{
				zip.Password = password;
			}
			foreach (ZipEntry entry in zip)
			{
				if (!entry.IsFile)
				{
					continue;
				}
				using (Stream s = zip.GetInputStream(entry))
				using (MemoryStream ms = new MemoryStream())
				{
					s.CopyTo(ms);
					data = ms.ToArray();
				}
				break;
			}
		}
		if (data == null)
		{
			throw new IOException("No file in zip: " + path);
		}
		mStream = new MemoryStream(data, false);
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
