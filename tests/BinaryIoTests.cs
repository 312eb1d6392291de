/*
 * Writes values with the game's binary writer and reads them back with its reader, in the same
 * order. It also loads a network constants file cut short, then the whole file.
 */
using System;
using System.IO;
using Xunit;

public class BinaryIoTests
{
	[Fact]
	public void ValuesWrittenBigEndianReadBackInOrder()
	{
		MemoryStream ms = new MemoryStream();
		JALTAROBinaryWriter w = new JALTAROBinaryWriter(new BinaryWriter(ms));
		w.WriteInt(-65535);
		w.WriteLong(-2L);
		w.WriteShort(0x1234);
		w.WriteFloat(1.5f);
		w.WriteDouble(-0.25);
		w.WriteBool(true);
		w.WriteIntArray(new[] { 1, -1 });
		w.WriteUTF("ステージ1");
		w.WriteUTF("");
		w.SafeWriteUTF(null);
		w.Flush();
		byte[] bytes = ms.ToArray();
		// -65535 is 0xFFFF0001, so big-endian order puts FF FF 00 01 at the stream's start.
		Assert.Equal(new byte[] { 0xFF, 0xFF, 0x00, 0x01 }, bytes[0..4]);

		JALTAROBinaryReader r = new JALTAROBinaryReader(new BinaryReader(new MemoryStream(bytes)));
		Assert.Equal(-65535, r.ReadInt());
		Assert.Equal(-2L, r.ReadLong());
		Assert.Equal(0x1234, r.ReadShort());
		Assert.Equal(1.5f, r.ReadFloat());
		Assert.Equal(-0.25, r.ReadDouble());
		Assert.True(r.ReadBool());
		Assert.Equal(new[] { 1, -1 }, r.ReadIntArray());
		Assert.Equal("ステージ1", r.ReadUTF());
		// An empty string written by WriteUTF reads back as null. A null written by SafeWriteUTF
		// reads back from SafeReadUTF as an empty string.
		Assert.Null(r.ReadUTF());
		Assert.Equal(string.Empty, r.SafeReadUTF());
	}

	// The network constants file (the debug build's reads the same layout) cut short: nothing is kept, and the next load reads the whole file.
	[Fact]
	public void ConstantsCutShortKeepNothingAndTheNextLoadReadsTheWholeFile()
	{
		byte[] bytes = ((UnityEngine.TextAsset)UnityEngine.Resources.Load("Data/Network/android.bin")).bytes;
		// Only the first 40 bytes are given, so the load must end in an IOException or a subclass
		// of it.
		Assert.ThrowsAny<IOException>(() => NetworkConstants_Debug.Load(new JALTAROBinaryReader(new BinaryReader(new MemoryStream(bytes[0..40])))));
		Assert.Null(NetworkConstants_Debug.Instance);
		INetworkConstants whole = NetworkConstants_Debug.Load(new JALTAROBinaryReader(new BinaryReader(new MemoryStream(bytes))));
		NetworkConstants_Debug.Unload();
		// The whole-file load through the debug reader must give the same CDN host name as
		// NetworkConstants_Android.Load.
		Assert.Equal(NetworkConstants_Android.Load().CDNServer_EdgeHostName, whole.CDNServer_EdgeHostName);
	}
}
