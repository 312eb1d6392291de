/*
 * Reads a list of file-name and hash-value pairs from a binary stream: ReadFrom skips one format
 * byte and reads a short entry count, then ReadFromEx fills each new entry with two UTF strings in
 * that order.
 */
using System.Collections.Generic;

/// <summary>
/// ComicVersion.dat ファイル名とハッシュ値のバージョンファイル.
/// </summary>
public class ComicVersion
{
	/// <summary>バージョンファイルのファイル名.</summary>
	public static readonly string VersionFileName = "ComicVersion.dat";

	public string FileName { get; private set; }
	public string HashValue { get; private set; }

	public static List<ComicVersion> ReadFrom(JALTAROBinaryReader r)
	{
		r.ReadByte(); // format
		int count = r.ReadShort();
		List<ComicVersion> list = new List<ComicVersion>(count);
		for (int i = 0; i < count; ++i) {
			list.Add(new ComicVersion().ReadFromEx(r));
		}
		return list;
	}

	private ComicVersion ReadFromEx(JALTAROBinaryReader r)
	{
		FileName = r.ReadUTF();
		HashValue = r.ReadUTF();
		return this;
	}
}
