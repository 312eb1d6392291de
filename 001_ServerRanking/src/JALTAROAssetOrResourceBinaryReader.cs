/*
 * Loads a Unity resource by name as a TextAsset, wraps its bytes in a MemoryStream and hands a
 * BinaryReader over it to the base class, so every base read method parses the asset from memory.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class JALTAROAssetOrResourceBinaryReader : JALTAROBinaryReader
{
    private string mName;
    private MemoryStream mStream;

    public JALTAROAssetOrResourceBinaryReader(string name)
        : this(name, Encoding.UTF8)
    { }

    public JALTAROAssetOrResourceBinaryReader(string name, Encoding encoding)
    {
        mName = name;

        mStream = null;
        Reader = null;

        TextAsset ta = null;
        try
        {
            if (ta == null)
            {
                ta = Resources.Load(mName) as TextAsset;
            }
            // Resources.Load yields null both for a missing name and for an asset that is not a
            // TextAsset; both end in IOException, which the catch turns into Close plus rethrow,
            // while finally still unloads any loaded asset.
            if (ta == null)
            {
                throw new IOException("Could not found resource: " + mName);
            }

            mStream = new MemoryStream(ta.bytes);
            Reader = new BinaryReader(mStream, encoding);
        }
        catch (Exception e)
        {
            Close();
            throw e;
        }
        finally
        {
            if (ta != null)
            {
                Resources.UnloadAsset(ta);
                ta = null;
            }
        }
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
