// Stand-in for the Photon networking client (PUN) and its cloud: PhotonNetwork. Online, the lobby, rooms, players, properties, network
// objects, RPCs and view updates pass through the relay in the game server stand-in (PhotonServerSettings: Resources/PhotonServerSettings);
// in offline mode the room lives in this process. Callbacks go by name to active MonoBehaviours on a following frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using ExitGames.Client.Photon;
using UnityEngine;
using Object = UnityEngine.Object;

public enum PhotonNetworkingMessage
{
	OnConnectedToPhoton, OnLeftRoom, OnMasterClientSwitched, OnPhotonCreateRoomFailed, OnPhotonJoinRoomFailed, OnCreatedRoom,
	OnJoinedLobby, OnLeftLobby, OnDisconnectedFromPhoton, OnConnectionFail, OnFailedToConnectToPhoton, OnJoinedRoom,
	OnPhotonPlayerConnected, OnPhotonPlayerDisconnected, OnPhotonRandomJoinFailed, OnConnectedToMaster, OnPhotonMaxCccuReached,
	OnPhotonCustomRoomPropertiesChanged, OnPhotonPlayerPropertiesChanged
}

public enum PhotonTargets { All, Others, AllBuffered }

public class ServerSettings : ScriptableObject
{
	public string ServerAddress = "127.0.0.1";
	public int ServerPort = 5055;

	// A text resource of lines "ServerAddress HOST" and "ServerPort N".
	internal static ServerSettings Load()
	{
		// PUN loads PhotonServerSettings as a ServerSettings asset from Resources, not as a text
		// resource.
		ServerSettings s = CreateInstance<ServerSettings>();
		TextAsset t = Resources.Load<TextAsset>("PhotonServerSettings");
		if (t == null) return s;
		foreach (string line in t.text.Split('\n')) {
			string[] kv = line.Trim().Split(' ');
			if (kv[0] == "ServerAddress" && kv.Length == 2) s.ServerAddress = kv[1];
			if (kv[0] == "ServerPort" && kv.Length == 2) s.ServerPort = int.Parse(kv[1]);
		}
		return s;
	}
}

public static class PhotonNetwork
{
	// 0 = disconnected, 1 = connecting, 2 = connected
	static int sState;
	static bool sOffline;
	static Room sRoom;
	// the relay's rooms as its last lobby list gave them
	static readonly List<RoomInfo> sLobby = new List<RoomInfo>();
	static readonly List<KeyValuePair<int, Action>> sQueue = new List<KeyValuePair<int, Action>>();
	static GameObject sHandler;
	static ClientWebSocket sSocket;
	// what the relay sent, taken on the frame loop; a null message: that connection is gone
	static readonly ConcurrentQueue<KeyValuePair<ClientWebSocket, byte[]>> sIn = new ConcurrentQueue<KeyValuePair<ClientWebSocket, byte[]>>();
	static readonly Dictionary<int, PhotonView> sViews = new Dictionary<int, PhotonView>();
	static float sLastSerialize;
	static ServerSettings sSettings;

	public static ServerSettings PhotonServerSettings { get { return sSettings ?? (sSettings = ServerSettings.Load()); } }
	/// <summary>
	/// sendRate has no effect here, since each message goes out as soon as it is made, while PUN
	/// sends sendRate packages a second; sendRateOnSerialize does pace SerializeViews.
	/// </summary>
	public static int sendRate = 20, sendRateOnSerialize = 10;
	public static bool autoJoinLobby = true;
	public static readonly PhotonPlayer player = new PhotonPlayer(true, -1, "");

	public static string playerName { get { return player.name; } set { player.name = value; } }
	public static string ServerAddress { get { return PhotonServerSettings.ServerAddress + ":" + PhotonServerSettings.ServerPort; } }
	public static bool connected { get { return sState == 2; } }
	public static Room room { get { return sRoom; } }
	public static bool isMasterClient { get { return sOffline || (sRoom != null && sRoom.mMasterId == player.ID); } }
	public static PhotonPlayer[] playerList { get { return sRoom != null ? sRoom.mPlayers.ToArray() : new[] { player }; } }
	public static int countOfRooms { get { return sLobby.Count; } }

	public static bool offlineMode
	{
		get { return sOffline; }
		set
		{
			// Unlike PUN, which logs an error and refuses to go offline while connected, switching
			// here drops any room and closes the connection.
			if (value == sOffline) return;
			ClearRoom();
			Close();
			sOffline = value;
			sState = value ? 2 : 0;
			// PUN sends OnConnectedToMaster within the setter; here it comes through Later.
			if (value) Later(() => Send("OnConnectedToMaster"));
		}
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (sOffline) { Later(() => Send("OnConnectedToMaster")); return true; }
		if (sState != 0) return false;
		sState = 1;
		ClientWebSocket socket = sSocket = new ClientWebSocket();
		Uri uri = new Uri("ws://" + ServerAddress + "/photon?v=" + Uri.EscapeDataString(gameVersion));
		Task.Run(async () => {
			try {
				await socket.ConnectAsync(uri, CancellationToken.None);
				byte[] m;
				while ((m = await PhotonWire.Receive(socket)) != null) sIn.Enqueue(new KeyValuePair<ClientWebSocket, byte[]>(socket, m));
			}
			catch (Exception e) { if (socket == sSocket) Debug.Log("Photon: " + uri + ": " + e.Message); }
			sIn.Enqueue(new KeyValuePair<ClientWebSocket, byte[]>(socket, null));
		});
		Later(() => { });
		return true;
	}

	public static void Disconnect()
	{
		if (sState == 0) return;
		bool inRoom = sRoom != null;
		ClearRoom();
		Close();
		sState = 0;
		sOffline = false;
		Later(() => { if (inRoom) Send("OnLeftRoom"); Send("OnDisconnectedFromPhoton"); });
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, object typedLobby)
	{
		if (sState != 2 || sRoom != null) return false;
		if (roomName == null) roomName = Guid.NewGuid().ToString();
		RoomOptions o = roomOptions ?? new RoomOptions();
		if (sOffline) {
			// Offline, the room is entered and its callbacks are sent from Later, while PUN's
			// offline mode does this inside the CreateRoom or JoinRoom call itself.
			Later(() => { EnterOffline(new Room(roomName, o)); Send("OnCreatedRoom"); Send("OnJoinedRoom"); });
			return true;
		}
		Out(PhotonWire.Message(PhotonWire.Create, w => {
			w.Write(roomName);
			w.Write(o.maxPlayers);
			PhotonWire.WriteStrings(w, o.customRoomPropertiesForLobby ?? new string[0]);
			PhotonWire.WriteProps(w, Encode(o.customRoomProperties ?? new Hashtable()));
			Me(w);
		}));
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (sState != 2 || sRoom != null) return false;
		if (sOffline) {
			Later(() => { EnterOffline(new Room(roomName, new RoomOptions())); Send("OnJoinedRoom"); });
			return true;
		}
		Out(PhotonWire.Message(PhotonWire.Join, w => { w.Write(roomName ?? ""); Me(w); }));
		return true;
	}

	public static bool LeaveRoom()
	{
		if (sRoom == null) return false;
		ClearRoom();
		if (!sOffline) Out(PhotonWire.Message(PhotonWire.Leave, w => { }));
		Later(() => { Send("OnLeftRoom"); if (!sOffline) ToMaster(); });
		return true;
	}

	public static RoomInfo[] GetRoomList()
	{
		return sState == 2 && sRoom == null ? sLobby.FindAll(r => r.visible).ToArray() : new RoomInfo[0];
	}

	public static bool CloseConnection(PhotonPlayer kickPlayer)
	{
		if (!isMasterClient || sRoom == null || kickPlayer == null || kickPlayer.isLocal) return false;
		if (!sOffline) Out(PhotonWire.Message(PhotonWire.Kick, w => w.Write(kickPlayer.ID)));
		return true;
	}

	public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
	{
		if (!isMasterClient || sRoom == null || !sRoom.mPlayers.Contains(masterClientPlayer)) return false;
		sRoom.mMasterId = masterClientPlayer.ID;
		if (sOffline) Later(() => Send("OnMasterClientSwitched", masterClientPlayer));
		else Out(PhotonWire.Message(PhotonWire.Master, w => w.Write(masterClientPlayer.ID)));
		return true;
	}

	// A scene object belongs to the room and is run by whoever is master client.
	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		// PUN logs an error before returning null to a client that is not master client; here the
		// null comes without a log.
		return isMasterClient ? Make(prefabName, position, rotation, group, data, 0) : null;
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		return Make(prefabName, position, rotation, group, data, player.ID);
	}

	public static void Destroy(GameObject targetGo)
	{
		PhotonView view = targetGo == null ? null : targetGo.GetComponent<PhotonView>();
		// No owner check here, so any game removes any networked object for the room. PUN logs an
		// error and removes nothing unless the object is this client's own, or a scene object
		// while it is master client.
		if (view != null && sViews.Remove(view.viewID)) Out(PhotonWire.Message(PhotonWire.Destroy, w => w.Write(view.viewID)));
		Object.Destroy(targetGo);
	}

	// Drops the view's buffered RPCs, so later players don't get them.
	public static void RemoveRPCs(PhotonView targetPhotonView)
	{
		if (targetPhotonView != null && sViews.ContainsKey(targetPhotonView.viewID))
			Out(PhotonWire.Message(PhotonWire.RemoveRpcs, w => w.Write(targetPhotonView.viewID)));
	}

	// The prefab comes from Resources; online the room's other players (and later ones) make it too. Its PhotonView gets the data and
	// OnPhotonInstantiate is sent to the new object.
	static GameObject Make(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data, int owner)
	{
		if (sRoom == null && !sOffline) { Debug.LogError("PhotonNetwork.Instantiate outside a room: " + prefabName); return null; }
		int id = 0;
		if (!sOffline) for (id = owner * 1000 + 1; sViews.ContainsKey(id); id++) { }
		GameObject go = Spawn(prefabName, position, rotation, data, id, owner, player);
		if (go != null && id > 0)
			Out(PhotonWire.Message(PhotonWire.Instantiate, w => {
				w.Write(id); w.Write(prefabName); w.Write(owner); w.Write(group);
				PutValue(w, new object[] { position.x, position.y, position.z, rotation.x, rotation.y, rotation.z, rotation.w, data });
			}));
		return go;
	}

	static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, object[] data, int id, int owner, PhotonPlayer sender)
	{
		GameObject prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
		if (prefab == null) { Debug.LogError("PhotonNetwork.Instantiate failed: " + prefabName); return null; }
		GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
		PhotonView view = go.GetComponent<PhotonView>();
		if (view == null) view = go.AddComponent<PhotonView>();
		view.instantiationData = data;
		view.viewID = id;
		view.ownerId = owner;
		if (id > 0) sViews[id] = view;
		go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(sender), SendMessageOptions.DontRequireReceiver);
		return go;
	}

	internal static void SendRpc(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
	{
		if (sRoom == null || sOffline || !sViews.ContainsKey(view.viewID)) return;
		Out(PhotonWire.Message(PhotonWire.Rpc, w => {
			w.Write(view.viewID); w.Write(target == PhotonTargets.AllBuffered); w.Write(methodName);
			PutValue(w, parameters ?? new object[0]);
		}));
	}

	// A player's (or with no player, the room's) properties were set here.
	internal static void PropertiesSet(PhotonPlayer p, Hashtable props)
	{
		if (sRoom == null || (p != null && !sRoom.mPlayers.Contains(p))) return;
		if (sOffline) Later(() => { if (p == null) Send("OnPhotonCustomRoomPropertiesChanged", props); else Send("OnPhotonPlayerPropertiesChanged", new object[] { p, props }); });
		else if (p == null) Out(PhotonWire.Message(PhotonWire.RoomProps, w => PhotonWire.WriteProps(w, Encode(props))));
		else Out(PhotonWire.Message(PhotonWire.PlayerProps, w => { w.Write(p.ID); PhotonWire.WriteProps(w, Encode(props)); }));
	}

	internal static void RoomFlagsSet(Room r)
	{
		if (r == sRoom && !sOffline) Out(PhotonWire.Message(PhotonWire.RoomFlags, w => { w.Write(r.open); w.Write(r.visible); }));
	}

	internal static void Forget(PhotonView view)
	{
		PhotonView known;
		if (sViews.TryGetValue(view.viewID, out known) && known == view) sViews.Remove(view.viewID);
	}

	static void ToMaster()
	{
		if (autoJoinLobby) Send("OnJoinedLobby"); else Send("OnConnectedToMaster");
	}

	static void EnterOffline(Room r)
	{
		player.ID = ++r.mLastActor;
		r.mPlayers.Add(player);
		r.mMasterId = player.ID;
		sRoom = r;
	}

	// Leaving a room takes its network objects with it.
	static void ClearRoom()
	{
		sRoom = null;
		foreach (PhotonView v in new List<PhotonView>(sViews.Values)) if (v != null) Object.Destroy(v.gameObject);
		sViews.Clear();
	}

	static void Close()
	{
		ClientWebSocket s = sSocket;
		sSocket = null;
		if (s != null && s.State == WebSocketState.Open) s.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).ContinueWith(t => s.Dispose());
	}

	static void Out(byte[] message)
	{
		ClientWebSocket s = sSocket;
		if (s == null || s.State != WebSocketState.Open) return;
		// a failed send shows as the connection's end in the receive loop
		try { s.SendAsync(message, WebSocketMessageType.Binary, true, CancellationToken.None).GetAwaiter().GetResult(); }
		catch (Exception e) { Debug.Log("Photon: send failed: " + e.Message); }
	}

	// The local player's name and properties, sent with a create or join.
	static void Me(BinaryWriter w)
	{
		w.Write(player.name ?? "");
		PhotonWire.WriteProps(w, Encode(player.customProperties));
	}

	static PhotonPlayer Find(int actor)
	{
		return sRoom == null ? null : sRoom.mPlayers.Find(p => p.ID == actor);
	}

	// One message from the relay, on the frame loop.
	static void Receive(byte[] m)
	{
		BinaryReader r = PhotonWire.Reader(m, 1);
		switch (m[0]) {
		case PhotonWire.Lobby:
			List<RoomInfo> old = new List<RoomInfo>(sLobby);
			sLobby.Clear();
			for (int n = r.ReadInt32(); n > 0; n--) {
				string name = r.ReadString();
				RoomInfo info = old.Find(x => x.name == name) ?? new RoomInfo(name, null);
				info.mOpen = r.ReadBoolean();
				info.mCount = r.ReadInt32();
				info.maxPlayers = r.ReadByte();
				info.customProperties.Clear();
				info.customProperties.Merge(Decode(PhotonWire.ReadProps(r)));
				old.Remove(info);
				sLobby.Add(info);
			}
			foreach (RoomInfo gone in old) gone.removedFromList = true;
			if (sState == 1) { sState = 2; Send("OnConnectedToPhoton"); ToMaster(); }
			return;
		case PhotonWire.Joined:
			bool created = r.ReadBoolean();
			player.ID = r.ReadInt32();
			string roomName = r.ReadString();
			bool open = r.ReadBoolean(), visible = r.ReadBoolean();
			RoomOptions o = new RoomOptions { maxPlayers = r.ReadByte() };
			int master = r.ReadInt32();
			o.customRoomPropertiesForLobby = PhotonWire.ReadStrings(r);
			o.customRoomProperties = Decode(PhotonWire.ReadProps(r));
			Room joined = new Room(roomName, o) { mOpen = open, mVisible = visible, mMasterId = master };
			for (int n = r.ReadInt32(); n > 0; n--) {
				int actor = r.ReadInt32();
				string name = r.ReadString();
				PhotonPlayer p = actor == player.ID ? player : new PhotonPlayer(false, actor, name);
				Hashtable props = Decode(PhotonWire.ReadProps(r));
				if (p != player) p.customProperties.Merge(props);
				joined.mPlayers.Add(p);
			}
			sRoom = joined;
			if (created) Send("OnCreatedRoom");
			Send("OnJoinedRoom");
			return;
		case PhotonWire.Failed:
			bool create = r.ReadBoolean();
			Send(create ? "OnPhotonCreateRoomFailed" : "OnPhotonJoinRoomFailed", new object[] { r.ReadInt16(), r.ReadString() });
			return;
		case PhotonWire.Closed:
			Lost();
			return;
		}
		if (sRoom == null) return;
		// the player who sent it (who came or left, from the relay itself)
		int from = r.ReadInt32();
		PhotonPlayer sender = Find(from);
		switch (m[0]) {
		case PhotonWire.PlayerIn:
			PhotonPlayer newcomer = new PhotonPlayer(false, from, r.ReadString());
			newcomer.customProperties.Merge(Decode(PhotonWire.ReadProps(r)));
			sRoom.mPlayers.Add(newcomer);
			Send("OnPhotonPlayerConnected", newcomer);
			break;
		case PhotonWire.PlayerOut:
			int newMaster = r.ReadInt32();
			if (sender == null) break;
			sRoom.mPlayers.Remove(sender);
			Send("OnPhotonPlayerDisconnected", sender);
			if (newMaster != sRoom.mMasterId) { sRoom.mMasterId = newMaster; Send("OnMasterClientSwitched", Find(newMaster)); }
			break;
		case PhotonWire.PlayerProps:
			PhotonPlayer owner = Find(r.ReadInt32());
			Hashtable changed = Decode(PhotonWire.ReadProps(r));
			if (owner == null) break;
			if (from != player.ID) owner.customProperties.Merge(changed);
			Send("OnPhotonPlayerPropertiesChanged", new object[] { owner, changed });
			break;
		case PhotonWire.RoomProps:
			Hashtable roomChanged = Decode(PhotonWire.ReadProps(r));
			if (from != player.ID) sRoom.customProperties.Merge(roomChanged);
			Send("OnPhotonCustomRoomPropertiesChanged", roomChanged);
			break;
		case PhotonWire.RoomFlags:
			sRoom.mOpen = r.ReadBoolean();
			sRoom.mVisible = r.ReadBoolean();
			break;
		case PhotonWire.Master:
			sRoom.mMasterId = r.ReadInt32();
			Send("OnMasterClientSwitched", Find(sRoom.mMasterId));
			break;
		case PhotonWire.Instantiate:
			int id = r.ReadInt32();
			string prefabName = r.ReadString();
			int ownerId = r.ReadInt32();
			// The interest group is read and dropped, so every game makes the object whatever its
			// group; PUN uses groups to filter by interest.
			r.ReadInt32();
			object[] at = (object[])TakeValue(r);
			Spawn(prefabName, new Vector3((float)at[0], (float)at[1], (float)at[2]), new Quaternion((float)at[3], (float)at[4], (float)at[5], (float)at[6]), (object[])at[7], id, ownerId, sender);
			break;
		case PhotonWire.Destroy:
			PhotonView gone;
			if (sViews.TryGetValue(r.ReadInt32(), out gone)) { sViews.Remove(gone.viewID); Object.Destroy(gone.gameObject); }
			break;
		case PhotonWire.Rpc:
			PhotonView view;
			if (!sViews.TryGetValue(r.ReadInt32(), out view)) break;
			r.ReadBoolean();
			string method = r.ReadString();
			view.Run(method, (object[])TakeValue(r));
			break;
		case PhotonWire.Serialize:
			PhotonView observed;
			if (!sViews.TryGetValue(r.ReadInt32(), out observed)) break;
			Observe(observed, new PhotonStream(false, (object[])TakeValue(r)), new PhotonMessageInfo(sender));
			break;
		}
	}

	// The relay is gone or has closed this connection.
	static void Lost()
	{
		bool wasConnecting = sState == 1;
		ClearRoom();
		Close();
		sState = 0;
		// These callbacks go out without the DisconnectCause argument that PUN passes to
		// OnFailedToConnectToPhoton and OnConnectionFail.
		if (wasConnecting) { Send("OnFailedToConnectToPhoton"); return; }
		Send("OnConnectionFail");
		Send("OnDisconnectedFromPhoton");
	}

	// OnPhotonSerializeView of the view's components; true if any has it.
	static bool Observe(PhotonView view, PhotonStream stream, PhotonMessageInfo info)
	{
		bool any = false;
		// Every component with an OnPhotonSerializeView is called, whatever the view's settings.
		// PUN calls only the view's observed components, and only when its synchronization is not
		// Off.
		foreach (MonoBehaviour b in view.GetComponents<MonoBehaviour>()) {
			MethodInfo m = EnginePlayer.FindMethod(b.GetType(), "OnPhotonSerializeView", 2);
			if (m == null) continue;
			EnginePlayer.Invoke(b, m, new object[] { stream, info });
			any = true;
		}
		return any;
	}

	// The views this game runs write their state for the others, sendRateOnSerialize times a second.
	static void SerializeViews()
	{
		if (sRoom == null || sOffline || sRoom.mPlayers.Count < 2 || Time.realtimeSinceStartup - sLastSerialize < 1f / sendRateOnSerialize) return;
		sLastSerialize = Time.realtimeSinceStartup;
		foreach (PhotonView v in new List<PhotonView>(sViews.Values)) {
			if (v == null || (v.ownerId == 0 ? !isMasterClient : v.ownerId != player.ID)) continue;
			PhotonStream s = new PhotonStream(true);
			if (Observe(v, s, new PhotonMessageInfo(player)) && s.Count > 0)
				Out(PhotonWire.Message(PhotonWire.Serialize, w => { w.Write(v.viewID); PutValue(w, s.ToArray()); }));
		}
	}

	internal static void Later(Action a)
	{
		sQueue.Add(new KeyValuePair<int, Action>(Time.frameCount, a));
		if (sHandler == null) { sHandler = new GameObject("PhotonMono"); sHandler.AddComponent<PhotonHandler>(); }
	}

	internal static void Pump()
	{
		List<KeyValuePair<int, Action>> due = sQueue.FindAll(q => q.Key < Time.frameCount);
		sQueue.RemoveAll(q => q.Key < Time.frameCount);
		foreach (KeyValuePair<int, Action> q in due) q.Value();
		KeyValuePair<ClientWebSocket, byte[]> m;
		while (sIn.TryDequeue(out m)) {
			if (m.Key != sSocket) continue;
			if (m.Value == null) Lost(); else Receive(m.Value);
		}
		SerializeViews();
	}

	// Calls the named method on every active MonoBehaviour, with the argument if it takes one (as SendMessage).
	internal static void Send(string name, object arg = null)
	{
		foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>()) if (b != null) EnginePlayer.CallMessage(b, name, arg);
	}

	// Values as the relay carries them: a type byte, then the value.
	internal static void PutValue(BinaryWriter w, object v)
	{
		switch (v) {
		case null: w.Write((byte)0); break;
		case bool b: w.Write((byte)1); w.Write(b); break;
		case byte b: w.Write((byte)2); w.Write(b); break;
		case short s: w.Write((byte)3); w.Write(s); break;
		case int i: w.Write((byte)4); w.Write(i); break;
		case long l: w.Write((byte)5); w.Write(l); break;
		case float f: w.Write((byte)6); w.Write(f); break;
		case double d: w.Write((byte)7); w.Write(d); break;
		case string s: w.Write((byte)8); w.Write(s); break;
		case object[] a:
			w.Write((byte)9);
			w.Write(a.Length);
			foreach (object o in a) PutValue(w, o);
			break;
		default: throw new ArgumentException("Photon cannot send a " + v.GetType());
		}
	}

	internal static object TakeValue(BinaryReader r)
	{
		switch (r.ReadByte()) {
		case 1: return r.ReadBoolean();
		case 2: return r.ReadByte();
		case 3: return r.ReadInt16();
		case 4: return r.ReadInt32();
		case 5: return r.ReadInt64();
		case 6: return r.ReadSingle();
		case 7: return r.ReadDouble();
		case 8: return r.ReadString();
		case 9:
			object[] a = new object[r.ReadInt32()];
			for (int i = 0; i < a.Length; i++) a[i] = TakeValue(r);
			return a;
		}
		return null;
	}

	// Property values each in their own bytes (none for null, which removes the key).
	static Dictionary<string, byte[]> Encode(Hashtable h)
	{
		Dictionary<string, byte[]> d = new Dictionary<string, byte[]>();
		foreach (KeyValuePair<object, object> kv in h) {
			MemoryStream m = new MemoryStream();
			if (kv.Value != null) { BinaryWriter w = new BinaryWriter(m); PutValue(w, kv.Value); w.Flush(); }
			d[kv.Key.ToString()] = m.ToArray();
		}
		return d;
	}

	static Hashtable Decode(Dictionary<string, byte[]> d)
	{
		Hashtable h = new Hashtable();
		foreach (KeyValuePair<string, byte[]> kv in d) h[kv.Key] = kv.Value.Length == 0 ? null : TakeValue(PhotonWire.Reader(kv.Value, 0));
		return h;
	}
}

internal class PhotonHandler : MonoBehaviour
{
	void Update() { PhotonNetwork.Pump(); }
}
