/*
 * Creates or appends to a file under the JALTAROUnity.getDataPath(false) folder and gives the base
 * writer a BinaryWriter over it; on failure it closes partly built objects and rethrows.
 */
using System;
using System.IO;
using System.Text;

public class JALTARODataBinaryWriter : JALTAROBinaryWriter
{
    private FileStream mStream;

    public JALTARODataBinaryWriter(String name) : this(name, Encoding.UTF8, false) { }
    public JALTARODataBinaryWriter(String name, Encoding encoding, bool append)
    {
        mStream = null;
        Writer = null;

        try
        {
            // Append keeps existing content and writes at its end; Create truncates an existing
            // file. No directory is created here, so a missing folder makes FileStream throw.
            FileMode fileMode = append ? FileMode.Append : FileMode.Create;
            mPath = System.IO.Path.Combine(GetBasePath(), name);

            mStream = new FileStream(mPath, fileMode);

            JALTAROLog.V("JALTARODataBinaryWriter: " + mPath);

            Writer = new BinaryWriter(mStream, encoding);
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
