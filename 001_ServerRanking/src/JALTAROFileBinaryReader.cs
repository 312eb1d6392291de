/*
 * Opens an existing file read-only with read-write sharing and reads it through the base class; an
 * optional flag makes Close delete the file afterward.
 */
using System;
using System.IO;
using System.Text;

public class JALTAROFileBinaryReader : JALTAROBinaryReader
{
    private FileStream mStream;
    private bool mCloseOnDelete;

    public JALTAROFileBinaryReader(string path) : this(path, Encoding.UTF8, false) { }
    public JALTAROFileBinaryReader(string path, Encoding encoding) : this(path, encoding, false) { }
    public JALTAROFileBinaryReader(string path, Encoding encoding, bool closeOnDelete)
    {
        mStream = null;
        mCloseOnDelete = closeOnDelete;
        Reader = null;
        try
        {
            mPath = path;
            // FileMode.Open throws if the file is missing, which lands in the catch.
            mStream = new FileStream(mPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            Reader = new BinaryReader(mStream, encoding);
        }
        catch (Exception e)
        {
            Close();
            throw e;
        }
    }

    public override void Close()
    {
        base.Close();
        if (mStream != null)
        {
            try
            {
                mStream.Close();
            }
            catch (Exception) { }
            mStream = null;
        }

        // Deletion runs on every Close once the flag is set, including the Close in the
        // constructor's catch, and any error from the check or delete is ignored.
        if (mCloseOnDelete)
        {
            try
            {
                if (!string.IsNullOrEmpty(mPath) && File.Exists(mPath))
                {
                    File.Delete(mPath);
                }
            }
            catch
            {
            }
        }
    }
}
