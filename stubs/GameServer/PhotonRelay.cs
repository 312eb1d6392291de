// Stand-in for the Photon cloud: a relay on this server's HTTP port (WebSocket at /photon?v=GAMEVERSION) that keeps the lobby, the rooms,
// their players and properties, the network objects and buffered RPCs, and passes a room's messages between the games in it.
// Messages: ../Photon/PhotonWire.cs. Games see only the rooms of their own game version.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
	public class PhotonRelay
	{
		class Peer
		{
			public WebSocket Socket;
			public readonly Channel<byte[]> Out = Channel.CreateUnbounded<byte[]>();
			public string Version, Name = "";
			public int Actor;
			public Dictionary<string, byte[]> Props = new Dictionary<string, byte[]>();
			public Room Room;
			public void Send(byte[] m) { Out.Writer.TryWrite(m); }
		}

		class Room
		{
			public string Name, Version;
			public bool Open = true, Visible = true;
			public byte MaxPlayers;
			public string[] LobbyKeys;
			public Dictionary<string, byte[]> Props;
			public readonly List<Peer> Players = new List<Peer>();
			public int Master, LastActor;
			// network objects and buffered RPCs in the order sent, each under its view
			public readonly List<KeyValuePair<int, byte[]>> Buffer = new List<KeyValuePair<int, byte[]>>();
		}

		readonly object mLock = new object();
		readonly List<Peer> mPeers = new List<Peer>();
		readonly List<Room> mRooms = new List<Room>();
		bool mLobbyChanged;

		public void Map(WebApplication app)
		{
			app.UseWebSockets();
			app.Use(async (ctx, next) =>
			{
				if (ctx.Request.Path != "/photon" || !ctx.WebSockets.IsWebSocketRequest) { await next(); return; }
				Peer p = new Peer { Socket = await ctx.WebSockets.AcceptWebSocketAsync(), Version = ctx.Request.Query["v"] };
				await Serve(p);
			});
		}

		async Task Serve(Peer p)
		{
			lock (mLock) { mPeers.Add(p); p.Send(LobbyList(p.Version)); }
			Task writer = Write(p);
			try
			{
				byte[] m;
				while ((m = await PhotonWire.Receive(p.Socket)) != null)
					lock (mLock) { Handle(p, m); PushLobby(); }
			}
			catch (WebSocketException) { }
			lock (mLock) { LeaveRoom(p); mPeers.Remove(p); PushLobby(); }
			p.Out.Writer.TryComplete();
			await writer;
		}

		static async Task Write(Peer p)
		{
			try
			{
				await foreach (byte[] m in p.Out.Reader.ReadAllAsync())
					await p.Socket.SendAsync(m, WebSocketMessageType.Binary, true, CancellationToken.None);
				if (p.Socket.State == WebSocketState.Open || p.Socket.State == WebSocketState.CloseReceived)
					await p.Socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
			}
			catch (WebSocketException) { }
		}

		void Handle(Peer p, byte[] m)
		{
			BinaryReader r = PhotonWire.Reader(m, 1);
			Room room = p.Room;
			if (m[0] == PhotonWire.Create && room == null) {
				string name = r.ReadString();
				if (mRooms.Exists(x => x.Version == p.Version && x.Name == name)) {
					p.Send(Failed(true, Refused, "a room of that name is open"));
					return;
				}
				room = new Room { Name = name, Version = p.Version, MaxPlayers = r.ReadByte(), LobbyKeys = PhotonWire.ReadStrings(r), Props = PhotonWire.ReadProps(r) };
				mRooms.Add(room);
				Enter(p, room, r, true);
				return;
			}
			if (m[0] == PhotonWire.Join && room == null) {
				string name = r.ReadString();
				room = mRooms.Find(x => x.Version == p.Version && x.Name == name);
				int code = room == null ? NoRoom : !room.Open ? Refused : room.MaxPlayers > 0 && room.Players.Count >= room.MaxPlayers ? RoomFull : 0;
				if (code != 0) p.Send(Failed(false, code, code == NoRoom ? "no such room" : code == RoomFull ? "the room is full" : "the room is closed"));
				else Enter(p, room, r, false);
				return;
			}
			if (room == null) return;
			byte[] passed = PhotonWire.Message(m[0], w => { w.Write(p.Actor); w.Write(m, 1, m.Length - 1); });
			switch (m[0]) {
			case PhotonWire.Leave:
				LeaveRoom(p);
				p.Send(LobbyList(p.Version));
				break;
			case PhotonWire.PlayerProps:
				int owner = r.ReadInt32();
				Peer target = room.Players.Find(x => x.Actor == owner);
				if (target == null) return;
				PhotonWire.Merge(target.Props, PhotonWire.ReadProps(r));
				ToRoom(room, null, passed);
				break;
			case PhotonWire.RoomProps:
				PhotonWire.Merge(room.Props, PhotonWire.ReadProps(r));
				ToRoom(room, null, passed);
				mLobbyChanged = true;
				break;
			case PhotonWire.RoomFlags:
				room.Open = r.ReadBoolean();
				room.Visible = r.ReadBoolean();
				ToRoom(room, p, passed);
				mLobbyChanged = true;
				break;
			case PhotonWire.Master:
				int actor = r.ReadInt32();
				if (!room.Players.Exists(x => x.Actor == actor)) return;
				room.Master = actor;
				ToRoom(room, null, passed);
				break;
			case PhotonWire.Kick:
				int outActor = r.ReadInt32();
				Peer kicked = room.Players.Find(x => x.Actor == outActor);
				if (kicked == null || room.Master != p.Actor || kicked == p) return;
				LeaveRoom(kicked);
				kicked.Send(PhotonWire.Message(PhotonWire.Closed, w => { }));
				kicked.Out.Writer.TryComplete();
				break;
			case PhotonWire.Rpc:
				int view = r.ReadInt32();
				if (r.ReadBoolean()) room.Buffer.Add(new KeyValuePair<int, byte[]>(view, passed));
				ToRoom(room, p, passed);
				break;
			case PhotonWire.Instantiate:
				room.Buffer.Add(new KeyValuePair<int, byte[]>(r.ReadInt32(), passed));
				ToRoom(room, p, passed);
				break;
			case PhotonWire.Destroy:
				int gone = r.ReadInt32();
				room.Buffer.RemoveAll(b => b.Key == gone);
				ToRoom(room, p, passed);
				break;
			case PhotonWire.RemoveRpcs:
				int cleared = r.ReadInt32();
				room.Buffer.RemoveAll(b => b.Key == cleared && b.Value[0] == PhotonWire.Rpc);
				break;
			case PhotonWire.Serialize:
				ToRoom(room, p, passed);
				break;
			}
		}

		// The room as it is, then its buffered objects and RPCs to the new player; the others learn of it.
		void Enter(Peer p, Room room, BinaryReader r, bool created)
		{
			p.Name = r.ReadString();
			p.Props = PhotonWire.ReadProps(r);
			p.Actor = ++room.LastActor;
			p.Room = room;
			room.Players.Add(p);
			if (room.Master == 0) room.Master = p.Actor;
			p.Send(PhotonWire.Message(PhotonWire.Joined, w =>
			{
				w.Write(created); w.Write(p.Actor); w.Write(room.Name); w.Write(room.Open); w.Write(room.Visible); w.Write(room.MaxPlayers); w.Write(room.Master);
				PhotonWire.WriteStrings(w, room.LobbyKeys);
				PhotonWire.WriteProps(w, room.Props);
				w.Write(room.Players.Count);
				foreach (Peer x in room.Players) { w.Write(x.Actor); w.Write(x.Name); PhotonWire.WriteProps(w, x.Props); }
			}));
			foreach (KeyValuePair<int, byte[]> b in room.Buffer) p.Send(b.Value);
			ToRoom(room, p, PhotonWire.Message(PhotonWire.PlayerIn, w => { w.Write(p.Actor); w.Write(p.Name); PhotonWire.WriteProps(w, p.Props); }));
			mLobbyChanged = true;
		}

		// The lowest actor left becomes master when the master goes; an empty room is gone.
		void LeaveRoom(Peer p)
		{
			Room room = p.Room;
			if (room == null) return;
			room.Players.Remove(p);
			p.Room = null;
			mLobbyChanged = true;
			if (room.Players.Count == 0) { mRooms.Remove(room); return; }
			if (room.Master == p.Actor) room.Master = room.Players.Min(x => x.Actor);
			ToRoom(room, null, PhotonWire.Message(PhotonWire.PlayerOut, w => { w.Write(p.Actor); w.Write(room.Master); }));
		}

		static void ToRoom(Room room, Peer except, byte[] m)
		{
			foreach (Peer x in room.Players) if (x != except) x.Send(m);
		}

		// a refused join or create: the game tells apart only no such room and a full room, by these codes
		const int NoRoom = 32758, RoomFull = 32765, Refused = 1;

		static byte[] Failed(bool create, int code, string text)
		{
			return PhotonWire.Message(PhotonWire.Failed, w => { w.Write(create); w.Write((short)code); w.Write(text); });
		}

		void PushLobby()
		{
			if (!mLobbyChanged) return;
			mLobbyChanged = false;
			foreach (Peer x in mPeers) if (x.Room == null) x.Send(LobbyList(x.Version));
		}

		// The visible rooms of a version, with the properties listed for the lobby.
		byte[] LobbyList(string version)
		{
			List<Room> rooms = mRooms.FindAll(x => x.Version == version && x.Visible);
			return PhotonWire.Message(PhotonWire.Lobby, w =>
			{
				w.Write(rooms.Count);
				foreach (Room x in rooms) {
					w.Write(x.Name); w.Write(x.Open); w.Write(x.Players.Count); w.Write(x.MaxPlayers);
					PhotonWire.WriteProps(w, x.Props.Where(kv => x.LobbyKeys.Contains(kv.Key)).ToDictionary(kv => kv.Key, kv => kv.Value));
				}
			});
		}
	}
}
