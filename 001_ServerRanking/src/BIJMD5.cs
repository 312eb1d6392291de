using System;
using System.Security.Cryptography;
using System.Text;

// MD5 of a string's UTF-8 bytes; ToString() gives it as lowercase hex.
public class BIJMD5
{
	private byte[] mHash;

	public BIJMD5(string text)
	{
		using (MD5 md5 = MD5.Create())
		{
			mHash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
		}
	}

	public byte[] Hash
	{
		get { return mHash; }
	}

	public static string ToHex(byte[] bytes)
	{
		StringBuilder sb = new StringBuilder(bytes.Length * 2);
		foreach (byte b in bytes)
		{
			sb.Append(b.ToString("x2"));
		}
		return sb.ToString();
	}

	public override string ToString()
	{
		return ToHex(mHash);
	}
}
