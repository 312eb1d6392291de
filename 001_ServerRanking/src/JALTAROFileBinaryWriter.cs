/*
 * Opens a file at a caller-given path for writing, creating missing parent folders unless told not
 * to, and hands a BinaryWriter over it to the base class; failures close what was built and
 * rethrow.
 */
using System;
using System.IO;
using System.Text;

public class JALTAROFileBinaryWriter : JALTAROBinaryWriter
{
    private FileStream mStream;

    public JALTAROFileBinaryWriter(string path) : this(path, Encoding.UTF8, false, true) { }
    public JALTAROFileBinaryWriter(string path, Encoding encoding, bool append) : this(path, encoding, append, true) { }

    public JALTAROFileBinaryWriter(string path, Encoding encoding, bool append, bool mkdir)
    {
        mStream = null;
        Writer = null;

        try
        {
            // Append writes after existing content; otherwise Create replaces it. The shorter
            // constructors overwrite and create folders.
            FileMode fileMode = append ? FileMode.Append : FileMode.Create;

            mPath = path;
            if (mkdir)
            {
                var di = System.IO.Path.GetDirectoryName(mPath);
                // A bare file name gives an empty folder name, so nothing is created; each
                // creation is logged at INFO.
                if (!string.IsNullOrEmpty(di) && !Directory.Exists(di))
                {
                    JALTAROLog.I("JALTAROFileBinaryWriter CreateDirectory: " + di);
                    Directory.CreateDirectory(di);
                }
            }

            mStream = new FileStream(mPath, fileMode);

            JALTAROLog.V("JALTAROFileBinaryWriter: " + mPath);

            Writer = new BinaryWriter(mStream, encoding);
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
    }
}
