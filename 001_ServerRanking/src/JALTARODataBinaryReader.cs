/*
 * Opens the named file read-only with read-write sharing and gives the base class a BinaryReader
 * over it, so every base read works on the file; on any open failure it closes what was created
 * and rethrows.
 */
using System;
using System.IO;
using System.Text;

/// <summary>
/// Opens a file under the data path returned by JALTAROUnity.getDataPath(false); the name is
/// relative to that folder.
/// </summary>
public class JALTARODataBinaryReader : JALTAROBinaryReader
{
    private FileStream mStream;

    public JALTARODataBinaryReader(String name) : this(name, Encoding.UTF8) { }
    public JALTARODataBinaryReader(String name, Encoding encoding)
    {
        mStream = null;
        Reader = null;

        try
        {
            mPath = System.IO.Path.Combine(GetBasePath(), name);

            mStream = new FileStream(mPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            Reader = new BinaryReader(mStream, encoding);
        }
        catch (Exception e)
        {
            Close();
            throw e;
        }
    }

    internal static string GetBasePath()
    {
        return JALTAROUnity.getDataPath(false);
    }

    /// <summary>
    /// The base class closes the BinaryReader first; closing the FileStream again is guarded and
    /// any error ignored.
    /// </summary>
    public override void Close()
    {
        base.Close();
        try
        {
            if (mStream != null)
            {
                mStream.Close();
            }
        }
        catch (Exception) { }
        mStream = null;
    }
}
