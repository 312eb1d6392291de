/*
 * Buffers writes in memory through the base writer; Close then zips the buffer as a single entry,
 * encrypted when a password is set, creating the folder if needed and replacing any file at path.
 */
using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;

// Collects the written bytes and, on Close, stores them as the one file of a password-protected zip at path.
public class JALTAROZippedOneFileBinaryWriter : JALTAROBinaryWriter
{
	private MemoryStream mStream;
	private string mPassword;

	public JALTAROZippedOneFileBinaryWriter(string path, string password)
	{
		mPath = path;
		mPassword = password;
		mStream = new MemoryStream();
		Writer = new BinaryWriter(mStream, Encoding.UTF8);
	}

	public override void Close()
	{
		// A second Close does nothing, because mStream is cleared below.
		if (mStream == null)
		{
			return;
		}
		Flush();
		byte[] data = mStream.ToArray();
		base.Close();
		mStream = null;

		string dir = System.IO.Path.GetDirectoryName(mPath);
		if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
		{
			Directory.CreateDirectory(dir);
		}
		using (FileStream fs = new FileStream(mPath, FileMode.Create))
		using (ZipOutputStream zos = new ZipOutputStream(fs))
		{
			if (!string.IsNullOrEmpty(mPassword))
			{
				zos.Password = mPassword;
			}
			// The entry takes only the file name, so the zip holds no folder path inside.
			ZipEntry entry = new ZipEntry(System.IO.Path.GetFileName(mPath));
			entry.DateTime = DateTime.Now;
			entry.Size = data.Length;
			zos.PutNextEntry(entry);
			zos.Write(data, 0, data.Length);
			zos.CloseEntry();
			zos.Finish();
		}
	}
}
