// Stand-in for the Photon cloud's protocol: the messages between the Photon stand-in in a game and the relay in the game server stand-in (this file is built into both).
// A message is one WebSocket binary message: its kind (a byte), then fields written by a BinaryWriter. The relay passes a room's
// messages on with the sender's actor number put in front of the fields; property values stay in the sending game's encoding.
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

public static class PhotonWire
{
	// game to relay; the relay passes PlayerProps to RemoveRpcs on to the room under the same kind
	public const byte Create = 1, Join = 2, Leave = 3, PlayerProps = 4, RoomProps = 5, RoomFlags = 6, Master = 7, Kick = 8,
		Rpc = 9, Serialize = 10, Instantiate = 11, Destroy = 12, RemoveRpcs = 13;
	// relay to game
	public const byte Lobby = 20, Joined = 21, Failed = 22, PlayerIn = 23, PlayerOut = 24, Closed = 25;

	public static byte[] Message(byte kind, System.Action<BinaryWriter> fields)
	{
		MemoryStream m = new MemoryStream();
		BinaryWriter w = new BinaryWriter(m);
		w.Write(kind);
		fields(w);
		w.Flush();
		return m.ToArray();
	}

	public static BinaryReader Reader(byte[] message, int skip)
	{
		return new BinaryReader(new MemoryStream(message, skip, message.Length - skip));
	}

	// Properties: their count, then each key and its value's bytes; no bytes removes the key.
	public static void WriteProps(BinaryWriter w, Dictionary<string, byte[]> props)
	{
		w.Write(props.Count);
		foreach (KeyValuePair<string, byte[]> kv in props) {
			w.Write(kv.Key);
			w.Write(kv.Value.Length);
			w.Write(kv.Value);
		}
	}

	public static Dictionary<string, byte[]> ReadProps(BinaryReader r)
	{
		Dictionary<string, byte[]> props = new Dictionary<string, byte[]>();
		for (int n = r.ReadInt32(); n > 0; n--) {
			string key = r.ReadString();
			props[key] = r.ReadBytes(r.ReadInt32());
		}
		return props;
	}

	public static void Merge(Dictionary<string, byte[]> into, Dictionary<string, byte[]> props)
	{
		foreach (KeyValuePair<string, byte[]> kv in props) {
			if (kv.Value.Length == 0) into.Remove(kv.Key); else into[kv.Key] = kv.Value;
		}
	}

	public static void WriteStrings(BinaryWriter w, string[] a)
	{
		w.Write(a.Length);
		foreach (string s in a) w.Write(s);
	}

	public static string[] ReadStrings(BinaryReader r)
	{
		string[] a = new string[r.ReadInt32()];
		for (int i = 0; i < a.Length; i++) a[i] = r.ReadString();
		return a;
	}

	// The next whole message, or null once the other side has closed.
	public static async Task<byte[]> Receive(WebSocket socket)
	{
		MemoryStream m = new MemoryStream();
		byte[] buffer = new byte[8192];
		while (true) {
			WebSocketReceiveResult r = await socket.ReceiveAsync(buffer, CancellationToken.None);
			if (r.MessageType == WebSocketMessageType.Close) return null;
			m.Write(buffer, 0, r.Count);
			if (r.EndOfMessage) return m.ToArray();
		}
	}
}
