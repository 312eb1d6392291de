/*
 * Unpacks a gzip buffer to text in one call, or a zip archive into a folder as a coroutine whose
 * final value CheckAsyncResult reads.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using ZipFile = ICSharpCode.SharpZipLib.Zip.ZipFile;

public static class ZipUtil
{
	public static string DecompressGZip(byte[] data)
	{
		return DecompressGZip(data, Encoding.UTF8);
	}

	public static string DecompressGZip(byte[] data, Encoding encoding)
	{
		using (MemoryStream src = new MemoryStream(data))
		using (GZipStream gz = new GZipStream(src, CompressionMode.Decompress))
		using (MemoryStream dst = new MemoryStream())
		{
			gz.CopyTo(dst);
			return encoding.GetString(dst.ToArray());
		}
	}

	// Extracts every entry of the zip under outPath, one entry a frame; the last value yielded is
	// true on success or the exception that stopped it (see CheckAsyncResult).
	public static IEnumerator ExtractZipFileAsync(string zipPath, string password, string outPath, MonoBehaviour owner)
	{
		object result = true;
		ZipFile zip = null;
		IEnumerator entries = null;
		try
		{
			zip = new ZipFile(zipPath);
			if (!string.IsNullOrEmpty(password))
			{
				zip.Password = password;
			}
			entries = zip.GetEnumerator();
		}
		catch (Exception e)
		{
			// A failure opening the archive leaves entries null, so the loop is skipped and the
			// exception becomes the result.
			result = e;
		}
		while (entries != null)
		{
			try
			{
				if (!entries.MoveNext())
				{
					break;
				}
				ZipEntry entry = (ZipEntry)entries.Current;
				string dest = Path.GetFullPath(Path.Combine(outPath, entry.Name));
				// Each entry's resolved path must start with the resolved outPath: an entry named
				// ../a.txt lands beside the folder and ends extraction with an IOException as the
				// result.
				if (!dest.StartsWith(Path.GetFullPath(outPath)))
				{
					throw new IOException("Zip entry outside the folder: " + entry.Name);
				}
				if (entry.IsDirectory)
				{
					Directory.CreateDirectory(dest);
				}
				else if (entry.IsFile)
				{
					Directory.CreateDirectory(Path.GetDirectoryName(dest));
					// The parent folder is created even without a directory entry for it;
					// FileMode.Create overwrites an existing file.
					using (Stream s = zip.GetInputStream(entry))
					using (FileStream fs = new FileStream(dest, FileMode.Create))
					{
						s.CopyTo(fs);
					}
				}
			}
			catch (Exception e)
			{
				result = e;
				break;
			}
			yield return null;
		}
		if (zip != null)
		{
			zip.Close();
		}
		yield return result;
	}

	public static bool CheckAsyncResult(object result)
	{
		// Only a boxed true passes; an exception or null gives false.
		return result is bool && (bool)result;
	}
}
