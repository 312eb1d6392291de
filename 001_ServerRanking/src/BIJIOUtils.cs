using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class BIJIOUtils
{
	// A zip file starts with the local header signature "PK\3\4".
	public static bool IsCompressedFile(string path)
	{
		if (!File.Exists(path))
		{
			return false;
		}
		byte[] head = new byte[4];
		using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
		{
			if (fs.Read(head, 0, 4) != 4)
			{
				return false;
			}
		}
		return head[0] == 0x50 && head[1] == 0x4B && head[2] == 0x03 && head[3] == 0x04;
	}

	public static string ReadFromFileAsUTF8(string path)
	{
		return File.ReadAllText(path, Encoding.UTF8);
	}

	// MD5 of the file as lowercase hex, read bufferSize bytes at a time.
	public static string GetFileChecksum(string path, int bufferSize)
	{
		using (MD5 md5 = MD5.Create())
		using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, Math.Max(bufferSize, 4096)))
		{
			return BIJMD5.ToHex(md5.ComputeHash(fs));
		}
	}
}
