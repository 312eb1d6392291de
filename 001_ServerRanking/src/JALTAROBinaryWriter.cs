/*
 * Serializes values into a BinaryWriter that subclasses supply through the protected Writer
 * property, in the layout JALTAROBinaryReader parses. Each wide value is split into narrower
 * halves, high half first, down to single bytes, and array writers reuse the scalar writers once
 * per element.
 */
using System;
using System.IO;
using System.Text;

/// <summary>
/// Big-endian writer matching JALTAROBinaryReader; each array and string gets a 16-bit length
/// prefix.
/// </summary>
public class JALTAROBinaryWriter : IDisposable
{
    private BinaryWriter mWriter;
    protected string mPath;
    public JALTAROBinaryWriter()
    {
        mWriter = null;
    }

    public JALTAROBinaryWriter(BinaryWriter writer)
    {
        mWriter = writer;
    }

    public string Path
    {
        get
        {
            return mPath;
        }
    }

    public void Dispose()
    {
        this.Close();
    }

    /// <summary>
    /// Exceptions from closing are ignored and the writer is cleared, so a second Close or a
    /// Dispose after Close does nothing more.
    /// </summary>
    public virtual void Close()
    {
        try
        {
            if (mWriter != null)
            {
                mWriter.Close();
            }
        }
        catch (Exception) { }
        mWriter = null;
    }

    public virtual void Flush()
    {
        if (mWriter != null)
        {
            mWriter.Flush();
        }
    }

    protected virtual BinaryWriter Writer
    {
        get
        {
            return mWriter;
        }
        set
        {
            mWriter = value;
        }
    }

    public long Seek(long offset, SeekOrigin origin)
    {
        long seekOffset = 0;
        Stream stream = Writer.BaseStream;
        if (stream != null)
            seekOffset = stream.Seek(offset, origin);
        return seekOffset;
    }

    /// <summary>
    /// Writes the bytes with no count prefix and flushes, so a reader must know the length by other
    /// means, for example ReadAll; WriteByteArray is the prefixed form.
    /// </summary>
    public void WriteAll(byte[] bytes)
    {
        Writer.Write(bytes);
        Writer.Flush();
    }

    public void WriteRaw(byte[] bytes, int index, int count)
    {
        Writer.Write(bytes, index, count);
    }

    public void WriteBool(bool v)
    {
        this.WriteByte((byte)(v ? 1 : 0));
    }

    public void WriteBoolArray(bool[] v)
    {
        // The count is cast to short, so arrays meant to be read back through JALTAROBinaryReader
        // must stay within 32767 elements.
        this.WriteShort((short)v.Length);
        for (int i = 0; i < v.Length; ++i)
            this.WriteBool(v[i]);
    }

    public void WriteByte(byte v)
    {
        Writer.Write(v);
    }

    public void WriteByteArray(byte[] v)
    {
        this.WriteShort((short)v.Length);
        for (int i = 0; i < v.Length; ++i)
            this.WriteByte(v[i]);
    }

    public void WriteShort(short v)
    {
        byte[] value = new byte[2];
        // Example: 258 (0x0102) goes out as 0x01 then 0x02; -1 goes out as 0xFF 0xFF.
        value[0] = (byte)((v >> 8) & 0xFF);
        value[1] = (byte)((v >> 0) & 0xFF);
        this.WriteByte(value[0]);
        this.WriteByte(value[1]);
    }

    public void WriteShortArray(short[] v)
    {
        this.WriteShort((short)v.Length);
        for (int i = 0; i < v.Length; ++i)
            this.WriteShort(v[i]);
    }

    public void WriteInt(int v)
    {
        short[] value = new short[2];
        // The shift and mask take the top and bottom 16 bits; the short cast keeps the bit
        // pattern, so 0x0001FFFF becomes shorts 1 and -1.
        value[0] = (short)((v >> 16) & 0xFFFF);
        value[1] = (short)((v >> 0) & 0xFFFF);
        this.WriteShort(value[0]);
        this.WriteShort(value[1]);
    }

    public void WriteIntArray(int[] v)
    {
        this.WriteShort((short)v.Length);
        for (int i = 0; i < v.Length; ++i)
            this.WriteInt(v[i]);
    }

    public void WriteLong(long v)
    {
        int[] value = new int[2];
        value[0] = (int)((v >> 32) & 0xFFFFFFFF);
        value[1] = (int)((v >> 0) & 0xFFFFFFFF);
        this.WriteInt(value[0]);
        this.WriteInt(value[1]);
    }

    public void WriteLongArray(long[] v)
    {
        this.WriteShort((short)v.Length);
        for (int i = 0; i < v.Length; ++i)
            this.WriteLong(v[i]);
    }

    public void WriteFloat(float v)
    {
        byte[] byteArray = BitConverter.GetBytes(v);
        // GetBytes follows host byte order, so little-endian hosts reverse the bytes to put the
        // most significant byte first, as ReadFloat expects.
        if (BitConverter.IsLittleEndian)
            Array.Reverse(byteArray);
        foreach (byte byteValue in byteArray)
            this.WriteByte(byteValue);
    }

    public void WriteFloatArray(float[] v)
    {
        this.WriteShort((short)v.Length);
        for (int i = 0; i < v.Length; ++i)
            this.WriteFloat(v[i]);
    }

    public void WriteDouble(double v)
    {
        byte[] byteArray = BitConverter.GetBytes(v);
        if (BitConverter.IsLittleEndian)
            Array.Reverse(byteArray);
        foreach (byte byteValue in byteArray)
            this.WriteByte(byteValue);
    }

    public void WriteDoubleArray(double[] v)
    {
        this.WriteShort((short)v.Length);
        for (int i = 0; i < v.Length; ++i)
            this.WriteDouble(v[i]);
    }

    public void WriteUTF(string v)
    {
        // Null and empty both become an empty string, so a zero count is written; ReadUTF turns
        // that back into null and SafeReadUTF into an empty string.
        if (string.IsNullOrEmpty(v))
            v = string.Empty;
        byte[] str_bytes = Encoding.UTF8.GetBytes(v);
        this.WriteByteArray(str_bytes);
    }

    public void SafeWriteUTF(string v)
    {
        if (string.IsNullOrEmpty(v))
            v = string.Empty;
        byte[] str_bytes = Encoding.UTF8.GetBytes(v);
        this.WriteByteArray(str_bytes);
    }

    public void WriteDateTime(DateTime v)
    {
        // The value is stored as the default ToString text of its UTC form; ReadDateTime parses it
        // and converts to local time.
        DateTime time = v.ToUniversalTime();
        String txt = time.ToString();
        WriteUTF(txt);
    }
}
