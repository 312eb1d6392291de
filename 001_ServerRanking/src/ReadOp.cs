/*
 * Reads big-endian integers and short-length-prefixed strings from a BinaryReader.
 */
using System.IO;
using System.Text;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;

internal static class ReadOp
{
	public static byte ReadByte(BinaryReader reader)
	{
		return reader.ReadByte ();
	}

	public static short ReadShort(BinaryReader reader)
	{
		byte c0, c1;
		c0 = reader.ReadByte ();
		c1 = reader.ReadByte ();

		// The first byte is the high byte. For example, the bytes 0x01 and 0x02 give 258.
		return (short)((c0 << 8) | c1);
	}

	public static int ReadInt (BinaryReader reader)
	{
		byte c0, c1, c2, c3;
		c0 = reader.ReadByte ();
		c1 = reader.ReadByte ();
		c2 = reader.ReadByte ();
		c3 = reader.ReadByte ();
		
		return ((c0 << 24) | (c1 << 16) | (c2 << 8) | c3);
	}

	public static string ReadUTF(BinaryReader reader)
	{
		// The length counts characters that are read with ReadChar, not bytes. A zero or negative
		// length yields null rather than an empty string.
		int length = ReadShort (reader);
		if (length <= 0)
			return null;

		StringBuilder builder = new StringBuilder (length);
		for (int i = 0; i < length; i++) 
		{
			builder.Append (reader.ReadChar());
		}
		return builder.ToString ();
	}
}
