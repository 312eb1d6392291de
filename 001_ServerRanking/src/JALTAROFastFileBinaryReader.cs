/*
 * Reads the whole file into a MemoryStream in the constructor and serves every read from memory,
 * keeping the big-endian layout of JALTAROBinaryReader. No BinaryReader is ever set, so every base
 * method that touches Reader is overridden here, while string and date reads stay inherited and
 * reach the stream through the overridden ReadByteArray and ReadShort. Fixed-width reads share
 * per-instance scratch buffers, and arrays are fetched in one block and byte-swapped per element.
 */
using System;
using System.IO;

/*
 * Unity CE有BUG，当从FileStream要连续读取1万次以上时，可能出现不可思议的情况
 * 这里替换为FastFileBinaryReader, 读取整个文件后进行内存操作
 */
public class JALTAROFastFileBinaryReader : JALTAROBinaryReader
{
    private MemoryStream mStream;

    public JALTAROFastFileBinaryReader(string path)
    {
        mPath = path;
        mStream = new MemoryStream(File.ReadAllBytes(path));
    }

    /// <summary>
    /// Does not call base.Close because no BinaryReader exists; clearing the stream makes a second
    /// Close do nothing.
    /// </summary>
    public override void Close()
    {
        if (mStream != null)
        {
            try
            {
                mStream.Close();
                mStream = null;
            }
            catch (Exception) { }
        }
    }

    /// <summary>
    /// Overridden because the base version goes through Reader, which is null here; returns 0 once
    /// the stream is closed.
    /// </summary>
    public override long Seek(long offset, SeekOrigin origin)
    {
        long seekOffset = 0;
        if (mStream != null)
            seekOffset = mStream.Seek(offset, origin);
        return seekOffset;
    }

    public override byte[] ReadAll()
    {
        // Returns the entire file content regardless of the current position, unlike the base
        // version, which returns only the rest.
        return mStream.ToArray();
    }

    public override int ReadRaw(byte[] buffer, int index, int count)
    {
        return mStream.Read(buffer, index, count);
    }

    /// <summary>
    /// MemoryStream.Read returns fewer bytes than asked at the end of data; any shortfall becomes
    /// an IOException.
    /// </summary>
    private static void CheckReadLen(int c, int len)
    {
        if (c != len)
        {
            throw new IOException();
        }
    }

    private byte[] InternalReadByteArray(int elemSize, out int _c)
    {
        // Example: a count of 3 with elemSize 4 allocates and reads 12 bytes. A negative count
        // gives a negative size, which makes the allocation throw.
        _c = this.ReadShort();
        byte[] buf = new byte[_c * elemSize];
        CheckReadLen(_c * elemSize, mStream.Read(buf, 0, _c * elemSize));
        return buf;
    }

    public override bool ReadBool()
    {
        return (0 == this.ReadByte() ? false : true);
    }

    public override bool[] ReadBoolArray()
    {
        int newLength;
        var buf = InternalReadByteArray(sizeof(byte), out newLength);

        bool[] array = new bool[newLength];
        for (int i = 0; i < newLength; i++)
        {
            array[i] = 0 == buf[i] ? false : true;
        }
        return array;
    }

    /// <summary>
    /// Scratch buffers are reused and reversed in place by each read, so one instance must not be
    /// read from two threads at once.
    /// </summary>
    private readonly byte[] b1 = new byte[sizeof(byte)];
    public override byte ReadByte()
    {
        CheckReadLen(1, mStream.Read(b1, 0, sizeof(byte)));
        return b1[0];
    }

    public override byte[] ReadByteArray()
    {
        int newLength;
        // A zero count yields an empty array, which the inherited ReadUTF turns into null.
        var buf = InternalReadByteArray(sizeof(byte), out newLength);
        return buf;
    }

    private readonly byte[] b2 = new byte[sizeof(short)];
    public override short ReadShort()
    {
        CheckReadLen(2, mStream.Read(b2, 0, sizeof(short)));
        // Example: bytes 0x01 0x02 are reversed to 0x02 0x01 on a little-endian host, which
        // ToInt16 reads as 258.
        if (BitConverter.IsLittleEndian)
            Array.Reverse(b2);

        return BitConverter.ToInt16(b2, 0);
    }

    public override short[] ReadShortArray()
    {
        int newLength;
        var buf = InternalReadByteArray(sizeof(short), out newLength);

        short[] array = new short[newLength];
        for (int i = 0; i < newLength; i++)
        {
            // Each element's bytes are reversed in place inside the block before conversion at
            // offset i * 2.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(buf, i * sizeof(short), sizeof(short));

            array[i] = BitConverter.ToInt16(buf, i * sizeof(short));
        }

        return array;
    }

    private readonly byte[] b4 = new byte[sizeof(int)];
    public override int ReadInt()
    {
        CheckReadLen(4, mStream.Read(b4, 0, sizeof(int)));
        if (BitConverter.IsLittleEndian)
            Array.Reverse(b4);

        return BitConverter.ToInt32(b4, 0);
    }

    public override int[] ReadIntArray()
    {
        int newLength;
        var buf = InternalReadByteArray(sizeof(int), out newLength);
        int[] array = new int[newLength];

        for (int i = 0; i < newLength; ++i)
        {
            if (BitConverter.IsLittleEndian)
                Array.Reverse(buf, i * sizeof(int), sizeof(int));

            array[i] = BitConverter.ToInt32(buf, i * sizeof(int));
        }
        return array;
    }

    private readonly byte[] b8 = new byte[sizeof(long)];
    public override long ReadLong()
    {
        CheckReadLen(8, mStream.Read(b8, 0, sizeof(long)));
        if (BitConverter.IsLittleEndian)
            Array.Reverse(b8);

        return BitConverter.ToInt64(b8, 0);
    }

    public override long[] ReadLongArray()
    {
        int newLength;
        var buf = InternalReadByteArray(sizeof(long), out newLength);
        long[] array = new long[newLength];

        for (int i = 0; i < newLength; ++i)
        {
            if (BitConverter.IsLittleEndian)
                Array.Reverse(buf, i * sizeof(long), sizeof(long));

            array[i] = BitConverter.ToInt64(buf, i * sizeof(long));
        }
        return array;
    }

    public override float ReadFloat()
    {
        // Reuses the 4-byte int buffer, since float and int have the same size.
        CheckReadLen(4, mStream.Read(b4, 0, sizeof(float)));

        if (BitConverter.IsLittleEndian)
            Array.Reverse(b4);

        return BitConverter.ToSingle(b4, 0);
    }

    public override float[] ReadFloatArray()
    {
        int newLength;
        var buf = InternalReadByteArray(sizeof(float), out newLength);

        float[] array = new float[newLength];
        for (int i = 0; i < newLength; ++i)
        {
            if (BitConverter.IsLittleEndian)
                Array.Reverse(buf, i * sizeof(float), sizeof(float));

            array[i] = BitConverter.ToSingle(buf, i * sizeof(float));
        }
        return array;
    }

    public override double ReadDouble()
    {
        CheckReadLen(8, mStream.Read(b8, 0, sizeof(double)));

        if (BitConverter.IsLittleEndian)
            Array.Reverse(b8);

        return BitConverter.ToDouble(b8, 0);
    }

    public override double[] ReadDoubleArray()
    {
        int newLength;
        var buf = InternalReadByteArray(sizeof(double), out newLength);

        double[] array = new double[newLength];
        for (int i = 0; i < newLength; ++i)
        {
            if (BitConverter.IsLittleEndian)
                Array.Reverse(buf, i * sizeof(double), sizeof(double));

            array[i] = BitConverter.ToDouble(buf, i * sizeof(double));
        }
        return array;
    }
}
