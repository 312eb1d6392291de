// Stand-in for the Photon networking client (PUN): players, rooms, views, RPC, stream and the ExitGames Hashtable.
using System;
using System.Collections.Generic;
using System.Reflection;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon
{
	// A missing key reads as null; setting null removes the key when merged.
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { object v; TryGetValue(key, out v); return v; }
			set { base[key] = value; }
		}
		internal void Merge(Hashtable h)
		{
			foreach (KeyValuePair<object, object> kv in h) if (kv.Value == null) Remove(kv.Key); else base[kv.Key] = kv.Value;
		}
		public override string ToString()
		{
			List<string> s = new List<string>();
			foreach (KeyValuePair<object, object> kv in this) s.Add(kv.Key + "=" + kv.Value);
			return "{" + string.Join(", ", s) + "}";
		}
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPCAttribute : Attribute { }

public class PhotonPlayer
{
	public readonly bool isLocal;
	public int ID { get; internal set; }
	internal string name;
	public readonly Hashtable customProperties = new Hashtable();

	public PhotonPlayer(bool isLocal, int actorID, string name) { this.isLocal = isLocal; ID = actorID; this.name = name; }

	public void SetCustomProperties(Hashtable propertiesToSet) { SetCustomProperties(propertiesToSet, null, false); }
	/// <summary>
	/// expectedValues and webForward are ignored and the properties are always set, where PUN sets
	/// them only if the current values match expectedValues.
	/// </summary>
	public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues, bool webForward)
	{
		if (propertiesToSet == null) return;
		customProperties.Merge(propertiesToSet);
		PhotonNetwork.PropertiesSet(this, propertiesToSet);
	}

	public string ToStringFull() { return string.Format("#{0:00} '{1}' {2}", ID, name, customProperties); }
	public override string ToString() { return string.Format("#{0:00} '{1}'", ID, name); }
}

public class RoomOptions
{
	public byte maxPlayers;
	public Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby;
}

public class RoomInfo
{
	internal byte maxPlayers;
	internal bool mOpen = true, mVisible = true;
	// the players in a lobby's room
	internal int mCount;
	public string name { get; protected set; }
	public readonly Hashtable customProperties = new Hashtable();
	public bool removedFromList;
	public bool open { get { return mOpen; } }
	public bool visible { get { return mVisible; } }
	public int playerCount { get { Room r = this as Room; return r != null ? r.mPlayers.Count : mCount; } }

	public RoomInfo(string roomName, Hashtable properties)
	{
		name = roomName;
		if (properties != null) customProperties.Merge(properties);
	}

	public string ToStringFull()
	{
		return string.Format("Room: '{0}' visible: {1} open: {2} max: {3} count: {4} customProps: {5}", name, visible, open, maxPlayers, playerCount, customProperties);
	}
}

public class Room : RoomInfo
{
	internal readonly List<PhotonPlayer> mPlayers = new List<PhotonPlayer>();
	internal int mMasterId, mLastActor;
	public string[] propertiesListedInLobby;

	internal Room(string roomName, RoomOptions o) : base(roomName, o.customRoomProperties)
	{
		maxPlayers = o.maxPlayers;
		propertiesListedInLobby = o.customRoomPropertiesForLobby ?? new string[0];
	}

	public new bool open { get { return mOpen; } set { mOpen = value; PhotonNetwork.RoomFlagsSet(this); } }
	public new bool visible { get { return mVisible; } set { mVisible = value; PhotonNetwork.RoomFlagsSet(this); } }

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		if (propertiesToSet == null) return;
		customProperties.Merge(propertiesToSet);
		PhotonNetwork.PropertiesSet(null, propertiesToSet);
	}
}

public class PhotonView : Photon.MonoBehaviour
{
	public object[] instantiationData;
	// the view's number in the room (0: not networked) and its owner's actor number (0: a scene object)
	internal int viewID, ownerId;

	// Runs the [PunRPC] method here (unless for Others), and in the room's other games through the relay.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (target != PhotonTargets.Others) Run(methodName, parameters);
		PhotonNetwork.SendRpc(this, methodName, target, parameters);
	}

	internal void Run(string methodName, object[] parameters)
	{
		foreach (UnityEngine.MonoBehaviour b in GetComponents<UnityEngine.MonoBehaviour>()) {
			// Methods are found by name alone and get the parameters as sent. Unlike PUN, an
			// overloaded name throws AmbiguousMatchException, and a trailing PhotonMessageInfo
			// parameter is not filled in.
			MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null && m.IsDefined(typeof(PunRPCAttribute), true)) m.Invoke(b, parameters);
		}
	}

	void OnDestroy() { PhotonNetwork.Forget(this); }
}

public class PhotonStream
{
	readonly List<object> mData = new List<object>();
	int mRead;
	public PhotonStream(bool write) { isWriting = write; }
	internal PhotonStream(bool write, object[] data) : this(write) { mData.AddRange(data); }
	public bool isWriting { get; private set; }
	public bool isReading { get { return !isWriting; } }
	public void SendNext(object obj) { mData.Add(obj); }
	public object ReceiveNext() { return mRead < mData.Count ? mData[mRead++] : null; }
	internal int Count { get { return mData.Count; } }
	internal object[] ToArray() { return mData.ToArray(); }
}

public struct PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	public PhotonMessageInfo(PhotonPlayer sender) { this.sender = sender; }
	public override string ToString() { return "[PhotonMessageInfo: Sender='" + sender + "']"; }
}
