// Stand-in for the Photon networking client (PUN) and its cloud: PhotonNetwork, run inside this process; callbacks go by name to active MonoBehaviours on a following frame.
using System;
using System.Collections.Generic;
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
	public int ServerPort = 5055;
}

public static class PhotonNetwork
{
	// 0 = disconnected, 1 = connecting, 2 = connected
	static int sState;
	static bool sOffline;
	static Room sRoom;
	// the cloud's rooms, shared by everything in this process
	static readonly List<Room> sRooms = new List<Room>();
	static readonly List<KeyValuePair<int, Action>> sQueue = new List<KeyValuePair<int, Action>>();
	static GameObject sHandler;

	public static ServerSettings PhotonServerSettings = ScriptableObject.CreateInstance<ServerSettings>();
	public static int sendRate = 20, sendRateOnSerialize = 10;
	public static bool autoJoinLobby = true;
	public static readonly PhotonPlayer player = new PhotonPlayer(true, -1, "");

	public static string playerName { get { return player.name; } set { player.name = value; } }
	public static string ServerAddress { get { return "127.0.0.1:" + PhotonServerSettings.ServerPort; } }
	public static bool connected { get { return sState == 2; } }
	public static Room room { get { return sRoom; } }
	public static bool isMasterClient { get { return sOffline || (sRoom != null && sRoom.mMasterId == player.ID); } }
	public static PhotonPlayer[] playerList { get { return sRoom != null ? sRoom.mPlayers.ToArray() : new[] { player }; } }
	public static int countOfRooms { get { return sRooms.Count; } }

	public static bool offlineMode
	{
		get { return sOffline; }
		set
		{
			if (value == sOffline) return;
			Leave();
			sOffline = value;
			sState = value ? 2 : 0;
			if (value) Later(() => Send("OnConnectedToMaster"));
		}
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (sOffline) { Later(() => Send("OnConnectedToMaster")); return true; }
		if (sState != 0) return false;
		sState = 1;
		Later(() => { if (sState != 1) return; sState = 2; Send("OnConnectedToPhoton"); ToMaster(); });
		return true;
	}

	public static void Disconnect()
	{
		if (sState == 0) return;
		bool inRoom = sRoom != null;
		Leave();
		sState = 0;
		sOffline = false;
		Later(() => { if (inRoom) Send("OnLeftRoom"); Send("OnDisconnectedFromPhoton"); });
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, object typedLobby)
	{
		if (sState != 2 || sRoom != null) return false;
		if (roomName == null) roomName = Guid.NewGuid().ToString();
		Later(() => {
			if (sRooms.Exists(r => r.name == roomName)) { Send("OnPhotonCreateRoomFailed", new object[] { (short)32766, "A game with the specified id already exist." }); return; }
			Room room = new Room(roomName, roomOptions ?? new RoomOptions());
			if (!sOffline) sRooms.Add(room);
			Enter(room);
			Send("OnCreatedRoom");
			Send("OnJoinedRoom");
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (sState != 2 || sRoom != null) return false;
		Later(() => {
			Room r = sRooms.Find(x => x.name == roomName);
			int code = r == null ? 32758 : !r.open ? 32764 : r.maxPlayers > 0 && r.playerCount >= r.maxPlayers ? 32765 : 0;
			if (code != 0) { Send("OnPhotonJoinRoomFailed", new object[] { (short)code, "Join failed" }); return; }
			Enter(r);
			Send("OnJoinedRoom");
		});
		return true;
	}

	public static bool LeaveRoom()
	{
		if (sRoom == null) return false;
		Leave();
		Later(() => { Send("OnLeftRoom"); if (!sOffline) ToMaster(); });
		return true;
	}

	public static RoomInfo[] GetRoomList()
	{
		return sState == 2 && sRoom == null ? sRooms.FindAll(r => r.visible).ToArray() : new RoomInfo[0];
	}

	public static bool CloseConnection(PhotonPlayer kickPlayer)
	{
		return isMasterClient && kickPlayer != null && !kickPlayer.isLocal;
	}

	public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
	{
		if (!isMasterClient || sRoom == null || !sRoom.mPlayers.Contains(masterClientPlayer)) return false;
		sRoom.mMasterId = masterClientPlayer.ID;
		Later(() => Send("OnMasterClientSwitched", masterClientPlayer));
		return true;
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		return isMasterClient ? Instantiate(prefabName, position, rotation, group, data) : null;
	}

	// The prefab comes from Resources; its PhotonView gets the data and OnPhotonInstantiate is sent to the new object.
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		GameObject prefab = sRoom == null && !sOffline ? null : Resources.Load(prefabName, typeof(GameObject)) as GameObject;
		if (prefab == null) { Debug.LogError("PhotonNetwork.Instantiate failed: " + prefabName); return null; }
		GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
		PhotonView view = go.GetComponent<PhotonView>();
		if (view == null) view = go.AddComponent<PhotonView>();
		view.instantiationData = data;
		go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(player), SendMessageOptions.DontRequireReceiver);
		return go;
	}

	public static void Destroy(GameObject targetGo) { Object.Destroy(targetGo); }

	// No RPC is buffered for later players, as none can join from outside this process.
	public static void RemoveRPCs(PhotonView targetPhotonView) { }

	static void ToMaster()
	{
		if (autoJoinLobby) Send("OnJoinedLobby"); else Send("OnConnectedToMaster");
	}

	static void Enter(Room r)
	{
		player.ID = ++r.mLastActor;
		r.mPlayers.Add(player);
		if (r.mMasterId <= 0) r.mMasterId = player.ID;
		sRoom = r;
	}

	static void Leave()
	{
		if (sRoom == null) return;
		sRoom.mPlayers.Remove(player);
		if (sRoom.mPlayers.Count == 0) { sRooms.Remove(sRoom); sRoom.removedFromList = true; }
		else if (sRoom.mMasterId == player.ID) sRoom.mMasterId = sRoom.mPlayers[0].ID;
		sRoom = null;
	}

	internal static bool InRoom(PhotonPlayer p) { return sRoom != null && sRoom.mPlayers.Contains(p); }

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
	}

	// Calls the named method on every active MonoBehaviour, with the argument if it takes one (as SendMessage).
	internal static void Send(string name, object arg = null)
	{
		foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>()) if (b != null) EnginePlayer.CallMessage(b, name, arg);
	}
}

internal class PhotonHandler : MonoBehaviour
{
	void Update() { PhotonNetwork.Pump(); }
}
