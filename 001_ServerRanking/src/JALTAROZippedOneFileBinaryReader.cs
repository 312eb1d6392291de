/*
 * Unpacks the first file entry of a zip into bytes, using the password if one is given; the memory
 * reader base then reads those bytes, with path also serving as its name.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

// Reads the one file stored in a password-protected zip (as JALTAROZippedOneFileBinaryWriter writes it).
public class JALTAROZippedOneFileBinaryReader : JALTAROMemoryBinaryReader
{
	public JALTAROZippedOneFileBinaryReader(string path, string password) : base(ReadEntry(path, password), path) { }

	private static byte[] ReadEntry(string path, string password)
	{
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
		// An empty or folder-only zip throws here instead of giving an empty reader.
		if (data == null)
		{
			throw new IOException("No file in zip: " + path);
		}
		return data;
	}
}
