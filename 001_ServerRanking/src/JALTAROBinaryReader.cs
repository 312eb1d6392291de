/*
 * Reads a big-endian binary format from a BinaryReader that subclasses supply through the
 * protected Reader property. Wider values are composed from narrower reads, high part first: a
 * short from two bytes, an int from two shorts, a long from two ints. Arrays and strings start
 * with a signed 16-bit count from ReadShort, then call the matching virtual scalar read once per
 * element.
 */
using System;
using System.IO;
using System.Text;

public class JALTAROBinaryReader : IDisposable
{
    private BinaryReader mReader;
    protected string mPath;

    public JALTAROBinaryReader()
    {
        mReader = null;
    }

    public JALTAROBinaryReader(BinaryReader reader)
    {
        mReader = reader;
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
    /// Swallows any exception from closing and sets the reader to null, so calling Close twice, or
    /// Dispose after Close, does nothing further.
    /// </summary>
    public virtual void Close()
    {
        if (mReader != null)
        {
            try
            {
                mReader.Close();
            }
            catch (Exception) { }
            mReader = null;
        }
    }

    protected virtual BinaryReader Reader
    {
        get
        {
            return mReader;
        }
        set
        {
            mReader = value;
        }
    }

    public virtual long Seek(long offset, SeekOrigin origin)
    {
        long seekOffset = 0;
        Stream stream = Reader.BaseStream;
        if (stream != null)
            seekOffset = stream.Seek(offset, origin);
        return seekOffset;
    }

    /// <summary>
    /// Copies everything from the current position to the end in 4096-byte chunks; Read returns 0
    /// only at end of stream, which ends the loop.
    /// </summary>
    public virtual byte[] ReadAll()
    {
        using (MemoryStream ms = new MemoryStream())
        {
            byte[] buffer = new byte[4096];
            int count;
            while ((count = Reader.Read(buffer, 0, buffer.Length)) != 0)
            {
                ms.Write(buffer, 0, count);
            }

            return ms.ToArray();
        }
    }

    public virtual int ReadRaw(byte[] buffer, int index, int count)
    {
        return Reader.Read(buffer, index, count);
    }

    public virtual bool ReadBool()
    {
        return (0 == this.ReadByte() ? false : true);
    }

    public virtual bool[] ReadBoolArray()
    {
        // Counts come from a signed short, so a stored count can express 0 to 32767 elements; a
        // negative count makes the array allocation throw.
        bool[] array = new bool[this.ReadShort()];
        for (int i = 0; i < array.Length; ++i)
            array[i] = this.ReadBool();
        return array;
    }

    public virtual byte ReadByte()
    {
        return Reader.ReadByte();
    }

    public virtual byte[] ReadByteArray()
    {
        byte[] array = new byte[this.ReadShort()];
        for (int i = 0; i < array.Length; ++i)
            array[i] = this.ReadByte();
        return array;
    }

    public virtual short ReadShort()
    {
        ushort[] value = new ushort[2];
        value[0] = (ushort)(Reader.ReadByte());
        value[1] = (ushort)(Reader.ReadByte());
        // Example: bytes 0x01 then 0x02 give 0x0100 | 0x0002 = 258; bytes 0xFF 0xFF give 0xFFFF,
        // which the short cast turns into -1.
        return (short)(((value[0] << 8) & 0xFF00) | ((value[1] << 0) & 0x00FF));
    }

    public virtual short[] ReadShortArray()
    {
        short[] array = new short[this.ReadShort()];
        for (int i = 0; i < array.Length; ++i)
            array[i] = this.ReadShort();
        return array;
    }

    public virtual int ReadInt()
    {
        uint[] value = new uint[2];
        value[0] = (uint)(this.ReadShort());
        value[1] = (uint)(this.ReadShort());
        // ReadShort returns a signed value, so the cast to uint sign-extends; the masks drop those
        // extra bits. Example: high half 1 and low half -1 give 0x00010000 | 0x0000FFFF = 131071.
        return (int)(((value[0] << 16) & 0xFFFF0000) | ((value[1] << 0) & 0x0000FFFF));
    }

    public virtual int[] ReadIntArray()
    {
        int[] array = new int[this.ReadShort()];
        for (int i = 0; i < array.Length; ++i)
            array[i] = this.ReadInt();
        return array;
    }

    public virtual long ReadLong()
    {
        ulong[] value = new ulong[2];
        value[0] = (ulong)(this.ReadInt());
        value[1] = (ulong)(this.ReadInt());
        // Same scheme as ReadInt one level up: each int is sign-extended to ulong, and the masks
        // keep only the high and low 32-bit halves.
        return (long)(((value[0] << 32) & 0xFFFFFFFF00000000) | ((value[1] << 0) & 0x00000000FFFFFFFF));
    }

    public virtual long[] ReadLongArray()
    {
        long[] array = new long[this.ReadShort()];
        for (int i = 0; i < array.Length; ++i)
            array[i] = this.ReadLong();
        return array;
    }

    public virtual float ReadFloat()
    {
        byte[] value = new byte[4];

        for (int i = 0; i < value.Length; ++i)
            value[i] = this.ReadByte();

        // The four bytes arrive most significant first; BitConverter uses host order, so they are
        // reversed on little-endian hosts before conversion.
        if (BitConverter.IsLittleEndian)
            Array.Reverse(value);

        float convertedValue = BitConverter.ToSingle(value, 0);
        return convertedValue;
    }

    public virtual float[] ReadFloatArray()
    {
        float[] array = new float[this.ReadShort()];
        for (int i = 0; i < array.Length; ++i)
            array[i] = this.ReadFloat();
        return array;
    }

    public virtual double ReadDouble()
    {
        byte[] value = new byte[8];

        for (int i = 0; i < value.Length; ++i)
            value[i] = this.ReadByte();

        if (BitConverter.IsLittleEndian)
            Array.Reverse(value);

        double convertedValue = BitConverter.ToDouble(value, 0);
        return convertedValue;
    }

    public virtual double[] ReadDoubleArray()
    {
        double[] array = new double[this.ReadShort()];
        for (int i = 0; i < array.Length; ++i)
            array[i] = this.ReadDouble();
        return array;
    }

    public virtual string ReadUTF()
    {
        byte[] str_bytes = this.ReadByteArray();
        // A zero count yields null here, while SafeReadUTF yields an empty string for the same
        // bytes.
        if (str_bytes == null || str_bytes.Length == 0)
            return null;

        string str = Encoding.UTF8.GetString(str_bytes);
        return str;
    }

    public virtual string SafeReadUTF()
    {
        byte[] str_bytes = ReadByteArray();
        if (str_bytes == null || str_bytes.Length == 0)
            return string.Empty;

        string str = Encoding.UTF8.GetString(str_bytes);
        return str;
    }

    public virtual string[] ReadUTFArray()
    {
        string[] array = new string[this.ReadShort()];
        for (int i = 0; i < array.Length; ++i)
            array[i] = this.ReadUTF();
        return array;
    }

    public virtual DateTime ReadDateTime()
    {
        try
        {
            String txt = ReadUTF();
            // Parse gives a value of unspecified kind, which ToLocalTime treats as UTC, matching
            // the UTC text that JALTAROBinaryWriter.WriteDateTime stores.
            var dt = DateTime.Parse(txt);
            return dt.ToLocalTime();
        }
        catch
        {
            // Any failure, including the null that ReadUTF returns for an empty string, yields a
            // DateTime of 0 ticks instead of an exception.
            return new DateTime(0);
        }
    }
}
