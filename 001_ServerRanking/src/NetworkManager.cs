/*
 * Wraps the Photon (PUN) client for a multiplayer mode in one singleton component that survives
 * scene loads. It connects and disconnects, creates and joins rooms whose names carry the host's
 * data, reads and writes player and room custom properties, and keeps a table of per-player info
 * keyed by hive id, with a sorted array of it rebuilt on demand. PUN callback methods record each
 * event in a flag set and update that table. Two rejoin coroutines poll those flags to reconnect,
 * rejoin the last room by name, find the battle object and compare game state and game count. They
 * report success or a failure reason through the mReconnecting* fields. OnApplicationPause starts
 * one rejoin path and CheckConnectAndRejoin starts the other.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// The virtual members let a subclass replace behaviour: CreateInstance stores a
/// NetworkManagerDummy in the same static reference for tutorial play. The static helpers work on
/// any PhotonPlayer, Room or RoomInfo passed to them.
/// </summary>
public class NetworkManager : MonoBehaviour {


    /// <summary>
    /// Copies every value of mpInfoDict into a fresh array and sorts it. mpInfoArray calls this
    /// only while the cache is null. Each method here that adds, removes or clears table entries
    /// sets the cache to null, so the next read rebuilds it.
    /// </summary>
    public void MakeCacheMpInfoArray()
    {
        // The array is sized from the key count, so each key fills exactly one slot. An empty
        // table gives a zero-length array, which Array.Sort accepts.
        cacheMpInfoArray = new MultiPlayerInfo[mpInfoDict.Keys.Count];
        int i = 0;
        foreach (var key in mpInfoDict.Keys)
        {
            cacheMpInfoArray[i] = mpInfoDict[key];
            ++i;
        }

        // Array.Sort with no comparer uses MultiPlayerInfo's own IComparable implementation, so
        // the order of mpInfoArray is whatever that type defines.
        Array.Sort(cacheMpInfoArray);
    }

    #region Photong
    /// <summary>
    /// The error codes are distinct powers of two, and the failure callbacks OR them into
    /// mErrorCode so several failures can be recorded together. For example, a failed room creation
    /// followed by a connection failure leaves 2 | 32 = 34.
    /// </summary>
    public const int ERCODE_MAXCCU = 1;
    public const int PlayerMaximum = Def.MULTIPLAYER_MAX;	// players in one room
    public const int ERCODE_CREATEROOMFAILED = 2;
    public const int ERCODE_RANDOMJOINROOMFAILED = 4;
    public const int ERCODE_JOINROOMFAILED = 8;
    public const int ERCODE_CONNECTPHOTONFAIL = 16;
    public const int ERCODE_CONNECTFAIL = 32;
    /// <summary>
    /// This value is shared by every instance. ConnectPhotonCloud, CreateRoom,
    /// CreateRoomAveVictoryPoint, JoinRoom and ReJoinLastRoom reset it to 0 before starting their
    /// request.
    /// </summary>
    public static int mErrorCode = 0;
    //------------------------------------------------------------------------
    // PUN

    // player properties
    public const string PUN_PLAYERPROP_HIVEID = "HIVEID";
    /// <summary>
    /// Kicked is stored as int 1 or 0, and IsKicked tests only for 1. A player whose key was never
    /// set therefore counts as not kicked.
    /// </summary>
    public const string PUN_PLAYERPROP_KICKED = "KICKED";
    public const string PUN_PLAYERPROP_USEBOOSTER = "USE_PUBOOSTER";
    /// <summary>
    /// Resets the kicked flag and the booster kind on the given player before a room is created or
    /// joined. This stops a kicked mark or booster choice left on the local player from carrying
    /// into the new room. The hive id is left unchanged.
    /// </summary>
    public static void ClearCustomProperties(PhotonPlayer _pp)
    {
        NetworkManager.ClearKicked(_pp);
        NetworkManager.ClearPUBooster(_pp);
    }
    // setter
    public static void SetHiveID(PhotonPlayer player, string _hiveid)
    {
        // Each setter sends a one-key Hashtable, and SetCustomProperties merges it into the
        // player's existing properties, so other keys stay as they were.
        Hashtable hash = new Hashtable();
        hash[PUN_PLAYERPROP_HIVEID] = _hiveid;
        player.SetCustomProperties(hash);
    }
    public static void ClearHiveID(PhotonPlayer player)
    {
        Hashtable hash = new Hashtable();
        hash[PUN_PLAYERPROP_HIVEID] = string.Empty;
        player.SetCustomProperties(hash);
    }
    // getter
    public static string GetHiveID(PhotonPlayer player)
    {
        // Returns the empty string when the key is absent. GetPlayerByHiveID and GetMyMpInfo then
        // compare against or look up that empty string.
        object v;
        if (player.customProperties.TryGetValue(PUN_PLAYERPROP_HIVEID, out v))
        {
            return (string)v;
        }
        return string.Empty;
    }
    public static void SetKicked(PhotonPlayer player)
    {
        Hashtable hash = new Hashtable();
        hash[PUN_PLAYERPROP_KICKED] = 1;
        player.SetCustomProperties(hash);
    }
    public static void ClearKicked(PhotonPlayer player)
    {
        Hashtable hash = new Hashtable();
        hash[PUN_PLAYERPROP_KICKED] = 0;
        player.SetCustomProperties(hash);
    }
    public static bool IsKicked(PhotonPlayer player)
    {
        object v;
        if (player.customProperties.TryGetValue(PUN_PLAYERPROP_KICKED, out v))
        {
            if ((int)v == 1) { return true; }
        }
        return false;
    }
    /// <summary>
    /// The booster kind is stored as an int. 0 is what ClearPUBooster writes, what GetPUBooster
    /// returns when the key is unset, and what the room data uses when no booster time remains.
    /// </summary>
    public static void SetPUBooster(PhotonPlayer player, int _useBoosterKind)
    {
        Hashtable hash = new Hashtable();
        hash[PUN_PLAYERPROP_USEBOOSTER] = _useBoosterKind;
        player.SetCustomProperties(hash);
    }
    public static void ClearPUBooster(PhotonPlayer player)
    {
        Hashtable hash = new Hashtable();
        hash[PUN_PLAYERPROP_USEBOOSTER] = 0;
        player.SetCustomProperties(hash);
    }
    public static int GetPUBooster(PhotonPlayer player)
    {
        object v;
        if (player.customProperties.TryGetValue(PUN_PLAYERPROP_USEBOOSTER, out v))
        {
            return (int)v;
        }
        return 0;
    }
    /// <summary>
    /// The room HIVEID key has the same text as the player key, but it lives in the room's own
    /// property table, so the two do not collide.
    /// </summary>
    public const string PUN_ROOMPROP_HIVEID = "HIVEID";
    public const string PUN_ROOMPROP_LATITUDE = "LATITUDE";
    public const string PUN_ROOMPROP_LONGITUDE = "LONGITUDE";
    public const string PUN_ROOMPROP_STAGENUMBER = "STAGENUMBER";
    public const string PUN_ROOMPROP_GAMECOUNT = "GAMECOUNT";
    public const string PUN_ROOMPROP_AVEVPOINT = "AVEVPOINT";

    /// <summary>
    /// These getters read a lobby RoomInfo, which carries only the keys that were listed in
    /// customRoomPropertiesForLobby when the room was made. A missing key yields 0 or the empty
    /// string. For example, a room created with latitude and longitude reports an average victory
    /// point of 0.
    /// </summary>
    public static float GetRoomInfoAverageVictoryPoint(RoomInfo _roomInfo)
    {
        object v;
        if (_roomInfo.customProperties.TryGetValue(PUN_ROOMPROP_AVEVPOINT, out v))
        {
            return (float)v;
        }
        return 0.0f;
    }
    public static string GetRoomInfoHiveID(RoomInfo _roomInfo)
    {
        object v;
        if (_roomInfo.customProperties.TryGetValue(PUN_ROOMPROP_HIVEID, out v))
        {
            return (string)v;
        }
        return string.Empty;
    }
    public static float GetRoomInfoLatitude(RoomInfo _roomInfo)
    {
        object v;
        if (_roomInfo.customProperties.TryGetValue(PUN_ROOMPROP_LATITUDE, out v))
        {
            return (float)v;
        }
        return 0.0f;
    }
    public static float GetRoomInfoLongitude(RoomInfo _roomInfo)
    {
        object v;
        if (_roomInfo.customProperties.TryGetValue(PUN_ROOMPROP_LONGITUDE, out v))
        {
            return (float)v;
        }
        return 0.0f;
    }
    public static int GetRoomInfoStageNumber(RoomInfo _roomInfo)
    {
        object v;
        if (_roomInfo.customProperties.TryGetValue(PUN_ROOMPROP_STAGENUMBER, out v))
        {
            return (int)v;
        }
        return 0;
    }
    /// <summary>
    /// Reads the joined Room rather than a lobby listing. The key is absent until SetRoomGameCount
    /// first runs, and until then the count reads as 0.
    /// </summary>
    public static int GetRoomGameCount(Room _room)
    {
        object v;
        if (_room.customProperties.TryGetValue(PUN_ROOMPROP_GAMECOUNT, out v))
        {
            return (int)v;
        }
        return 0;
    }
    public static void SetRoomGameCount(Room _room,int _num)
    {
        Hashtable hash = new Hashtable();
        hash[PUN_ROOMPROP_GAMECOUNT] = _num;
        _room.SetCustomProperties(hash);
    }
    /// <summary>
    /// Reads the locally cached count and writes that count plus 1. A room at 3 becomes 4, and a
    /// room without the key becomes 1.
    /// </summary>
    public static void IncRoomGameCount(Room _room)
    {
        object v;
        int currentGc=0;
        if (_room.customProperties.TryGetValue(PUN_ROOMPROP_GAMECOUNT, out v))
        {
            currentGc = (int)v;
        }
        NetworkManager.SetRoomGameCount(_room, currentGc + 1);
    }
    /// <summary>
    /// Counts as connected only while Photon reports a connection and the local player is not
    /// marked kicked. A player flagged through CloseConnection is therefore treated as disconnected
    /// before the connection actually drops.
    /// </summary>
    public static bool IsConnected
    {
        get
        {
            return PhotonNetwork.connected && !IsKicked(PhotonNetwork.player);
        }
    }

    /// <summary>
    /// True only when all of these hold: an instance exists, the client is connected or in tutorial
    /// mode, a battle object exists, a room is joined, and no reconnect is requested, running or
    /// failed. Any exception thrown during the checks is caught and reads as false.
    /// </summary>
    public static bool CanRPC_From_R_MultiBF
    {
        get
        {
            try
            {
                if (NetworkManager.instance != null)
                {
                    if (NetworkManager.IsConnected || NetworkManager.instance.TutorialMode)
                    {
                        if (GameMain.mR_MultiBF != null
                            && NetworkManager.instance.isJoinRoom
                            && !NetworkManager.instance.mReconnecting
                            && !NetworkManager.instance.mReconnectReq
                            && !NetworkManager.instance.mReconnectingFail
                            )
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
    }
    #endregion

    /// <summary>
    /// Set to true whenever the player table changes. Nothing in this class clears it, so it stays
    /// true until code elsewhere resets it.
    /// </summary>
    public bool listRefreshRequest = false;

    /// <summary>
    /// Assigned in Awake by the first component and set to null in SelfKill. The protected setter
    /// lets subclasses assign it too.
    /// </summary>
    public static NetworkManager instance { get; protected set; }
    /// <summary>
    /// Keyed by hive id rather than Photon player ID, so an entry can outlive a player's old ID.
    /// UpdateMpInfoDict writes the current ID back into each entry.
    /// </summary>
    public Dictionary<string, MultiPlayerInfo> mpInfoDict { get; protected set; }

    /// <summary>
    /// Sorted copy of the table's values, built on demand. Null means it must be rebuilt.
    /// </summary>
    private MultiPlayerInfo[] cacheMpInfoArray;
    public MultiPlayerInfo[] mpInfoArray
    {
        get
        {
            if (cacheMpInfoArray == null)
            {
                MakeCacheMpInfoArray();
            }

            return cacheMpInfoArray;
        }
    }

    /// <summary>
    /// Set by CreateInstance: true for the dummy component and false for the real one. When true,
    /// it lets CanRPC_From_R_MultiBF pass without a connection.
    /// </summary>
    public bool TutorialMode;
    /// <summary>
    /// The local Photon player ID captured when a room is created or joined.
    /// </summary>
    public int mLastMyPlayerID;

    /// <summary>
    /// Reconnect state shared with callers. mReconnectReq is set on pause and consumed on resume.
    /// mReconnecting is true while a rejoin coroutine runs. When a coroutine ends, exactly one of
    /// mReconnectingFail or mReconnectingSuccess is true, and mReconnectingFailReason says why a
    /// failure happened.
    /// </summary>
    public bool mReconnectReq = false;
    public bool mReconnecting = false;
    public bool mReconnectingFail = false;
    public enum RECONNECTFAIL_REASON { 
        CONNECT_FAIL,
        CHANGESTATE,
        CHANGEGAME,
        ROOM_NOTEXIST,
        ROOM_FULL,
    }
    public RECONNECTFAIL_REASON mReconnectingFailReason;
    public bool mReconnectingSuccess = false;
    /// <summary>
    /// Game state snapshots taken before the connection was lost. Each rejoin coroutine compares
    /// its own snapshot with the battle object's state after rejoining, and a mismatch fails with
    /// CHANGESTATE.
    /// </summary>
    R_MultiBF.GAMESTATE mUpdateLastGameState;
    R_MultiBF.GAMESTATE mPauseLastGameState;
    /// <summary>
    /// Compared with the room's GAMECOUNT property. During a rejoin, any difference fails with
    /// CHANGEGAME.
    /// </summary>
    public int mNextGameCounter;
    /// <summary>
    /// Set in OnCreatedRoom and OnJoinedRoom, and cleared in OnLeftRoom.
    /// </summary>
    public bool isJoinRoom;

    /// <summary>
    /// The callback handlers set one flag per PUN message. The rejoin coroutines clear the whole
    /// set when they start, then poll each frame and reset each flag they act on.
    /// </summary>
    PhotonNetworkingMessageFlags photonCallbackFlags =new PhotonNetworkingMessageFlags();

    /// <summary>
    /// The room name remembered on create or join and used by ReJoinLastRoom. It is empty until a
    /// room has been created or joined.
    /// </summary>
    string mLastJoinRoomName = string.Empty;
    /// <summary>
    /// The room's open state, saved when a player who is alone in the room pauses and restored on
    /// resume.
    /// </summary>
    bool mPauseLastRoomOpen = true;
    /// <summary>
    /// The seconds each rejoin stage may wait, measured by adding Time.deltaTime once per frame.
    /// </summary>
    const float REJOIN_TIMEOUT = 10.0f;

    public int sendRate
    {
        get { return PhotonNetwork.sendRate; }
        set { PhotonNetwork.sendRate = value; }
    }
    public int sendRateOnSerialize
    {
        get { return PhotonNetwork.sendRateOnSerialize; }
        set { PhotonNetwork.sendRateOnSerialize = value; }
    }
    public string playerName
    {
        get { return (PhotonNetwork.playerName); }
        set { PhotonNetwork.playerName = value; }
    }
    public PhotonPlayer player
    {
        get { return PhotonNetwork.player; }
    }
    public int playerID
    {
        get { return (PhotonNetwork.player.ID); }
    }
    /// <summary>
    /// A linear search over playerList by Photon ID. Kicked players still in the list can match,
    /// and null is returned when nothing matches.
    /// </summary>
    public PhotonPlayer GetPlayerByPlayerID(int _playerID)
    {
        for (int i = 0, len = this.playerList.Length; i < len; ++i)
        {
            PhotonPlayer pp = this.playerList[i];
            if (pp.ID == _playerID) { return pp; }
        }
        return null;
    }
    /// <summary>
    /// Returns the first listed player whose HIVEID property equals the argument. Searching for the
    /// empty string matches a player whose hive id was never set.
    /// </summary>
    public PhotonPlayer GetPlayerByHiveID(string _hiveID)
    {
        for (int i = 0, len = this.playerList.Length; i < len; ++i)
        {
            PhotonPlayer pp = this.playerList[i];

            if (NetworkManager.GetHiveID(pp) == _hiveID) { return pp; }
        }
        return null;
    }
    /// <summary>
    /// Only the master client acts. It first marks the target kicked through the target's
    /// properties, so other clients see it through IsKicked, then asks Photon to drop the
    /// connection. The kicked flag stays set even when the close call returns false. A call from a
    /// non-master client changes nothing and returns false.
    /// </summary>
    public virtual bool CloseConnection(PhotonPlayer _pp)
    {
        if (this.isMasterClient)
        {
            NetworkManager.SetKicked(_pp);

            if (PhotonNetwork.CloseConnection(_pp))
            {
                JALTAROLog.W("Close Connection Success : " + _pp.ID);

                return true;
            }
            else
            {
                JALTAROLog.E("Close Connection Fail : " + _pp.ID);
                return false;
            }
        }
        return false;
    }
    /// <summary>
    /// Finds the player by ID and delegates to CloseConnection. Returns false when the caller is
    /// not master or no listed player has that ID.
    /// </summary>
    public virtual bool CloseConnectionFromID(int _pid)
    {
        if (this.isMasterClient)
        {
            foreach (var pp in this.playerList)
            {
                if (pp.ID == _pid)
                {
                    return CloseConnection(pp);
                }
            }
        }
        return false;
    }


    public virtual PhotonPlayer[] playerList
    {
        get { return (PhotonNetwork.playerList); }
    }
    /// <summary>
    /// Counts the listed players not marked kicked. For example, four listed players with one
    /// kicked gives 3.
    /// </summary>
    public virtual int GetLivePlayerCount()
    {
        int count=0;
        for (int i = 0, len = PhotonNetwork.playerList.Length; i < len; ++i)
        {
            if (NetworkManager.IsKicked(PhotonNetwork.playerList[i])) { } else { ++count; }
        }
        return count;
    }
    public virtual Room room
    {
        get { return PhotonNetwork.room; }
    }
    public virtual RoomInfo[] GetRoomList()
    {
        return PhotonNetwork.GetRoomList();
    }
    public virtual int countOfRooms
    {
        get { return PhotonNetwork.countOfRooms; }
    }
    [System.Obsolete]
    public virtual string server_ip
    {
        get { return (PhotonNetwork.ServerAddress); }
    }
    [System.Obsolete]
    public virtual string server_port
    {
        get { return (PhotonNetwork.PhotonServerSettings.ServerPort.ToString()); }
    }

    public virtual string PhotonServerAddress
    {
        get { return (PhotonNetwork.ServerAddress); }
    }
    public virtual int PhotonServerPort
    {
        get { return (PhotonNetwork.PhotonServerSettings.ServerPort); }
    }
    public virtual bool isMasterClient { get { return PhotonNetwork.isMasterClient; } }


    // Singleton.
    public static NetworkManager CreateInstance(bool _tutorialDummy=false)
    {

        if (NetworkManager.instance == null)
        {
            if (!_tutorialDummy)
            {

                // Create a new GameObject
                GameObject nwm = new GameObject("NetworkManager");

                // Add the component and make the _instance reference it.
                NetworkManager tmp = nwm.AddComponent<NetworkManager>();
                tmp.TutorialMode = false;
            }
            else {
                GameObject nwm = new GameObject("NetworkManagerDummy");
                // The dummy is stored through a NetworkManager reference, so its overrides of the
                // virtual members are the ones that run during tutorial play.
                NetworkManager tmp = nwm.AddComponent<NetworkManagerDummy>();
                tmp.TutorialMode = true;
            }

        }

        // Every call, whether it created a new component or found an existing one, empties the
        // player table and drops the cached array.
        NetworkManager.instance.mpInfoDict.Clear();
        instance.cacheMpInfoArray = null;
        return NetworkManager.instance;
    }
    /// <summary>
    /// Disconnects, destroys the object and clears the static reference, so the next CreateInstance
    /// builds a fresh component. When no instance exists, the call does nothing beyond logging.
    /// </summary>
    public virtual void SelfKill()
    {
        JALTAROLog.W("NetworkManager SelfKill");
        if (NetworkManager.instance != null)
        {
            DisconnectPhotonCloud();
            Destroy(this.gameObject);
            NetworkManager.instance = null;
        }
    }
    /// <summary>
    /// Resets Server.PhotonManualConnecting whenever this object is destroyed, including through
    /// SelfKill.
    /// </summary>
    public virtual void OnDestroy()
    {
        Server.PhotonManualConnecting = false;
    }

    /// <summary>
    /// A second component destroys its own GameObject and leaves the first one as the singleton.
    /// The surviving object is kept across scene loads.
    /// </summary>
    protected virtual void Awake()
    {
        if (NetworkManager.instance != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            this.mpInfoDict = new Dictionary<string, MultiPlayerInfo>();


            NetworkManager.instance = this;
            DontDestroyOnLoad(this.gameObject);

        }
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    /// <summary>
    /// Clears the error bits, sets whether PUN joins the lobby automatically after connecting, and
    /// starts connecting with the settings asset and the given game version string. The return
    /// value says only whether the attempt started; the outcome arrives later through callbacks.
    /// </summary>
    public virtual bool ConnectPhotonCloud(bool isAutoJoinLobby = true)
    {
        NetworkManager.mErrorCode = 0;
        PhotonNetwork.autoJoinLobby = isAutoJoinLobby;
        return (PhotonNetwork.ConnectUsingSettings("1560"));
    }
    /// <summary>
    /// Empties the player table before disconnecting, so mpInfoArray is empty by the time this
    /// returns.
    /// </summary>
    public virtual void DisconnectPhotonCloud()
    {
        JALTAROLog.W("NetworkManager DisconnectPhotonCloud");
        Server.PhotonManualConnecting = false;
        ClearMPInfo();
        PhotonNetwork.Disconnect();
    }

    // By Prefab
    public virtual GameObject CreatePhotonViewObject(Res.PREFAB _type, bool isScene)
    {
        // The spawn position and rotation come from the MULTIBF prefab, while the object spawned
        // is looked up by _type. The local player's ID is sent as instantiation data. The
        // scene-object branch creates an object owned by the room, which PUN allows only on the
        // master client. The other branch creates an object owned by the local player.
        GameObject prefab = (GameObject)SDGraphics.GetOriginalPrefabGOs(Res.PREFAB.MULTIBF);
        object[] objects = new object[] { NetworkManager.instance.player.ID };
        if (isScene)
        {
            return (PhotonNetwork.InstantiateSceneObject(Res.LOAD_PREFABSSALL[(int)_type], prefab.transform.position, prefab.transform.rotation, 0, objects));
        }
        else
        {
            return (PhotonNetwork.Instantiate(Res.LOAD_PREFABSSALL[(int)_type], prefab.transform.position, prefab.transform.rotation, 0, objects));
        }
    }
    // By GameObject
    public virtual void DestroyPhotonViewObject(GameObject _go)
    {
        PhotonNetwork.Destroy(_go);
    }



    /// <summary>
    /// Resets the error bits and the local kicked and booster properties, then asks Photon to
    /// create a room named with the serialized ROOMDATA. False means the request could not be sent.
    /// A failure that happens later arrives through OnPhotonCreateRoomFailed.
    /// </summary>
    public virtual bool CreateRoom(Player _player, IStageData _sd, float _latitude, float _longitude, DateTime _now)
    {
        NetworkManager.mErrorCode = 0;
        NetworkManager.ClearCustomProperties(this.player);
        if (!PhotonNetwork.CreateRoom(this.CreateRoomDataString(_player, _sd, _now), this.CreateRoomOption(_player, _sd, _latitude, _longitude), null))
        {
            JALTAROLog.E("RoomMakeError");
            return false;
        }
        return true;
    }
    /// <summary>
    /// Works like CreateRoom, except the room publishes an average victory point instead of a
    /// location.
    /// </summary>
    public virtual bool CreateRoomAveVictoryPoint(Player _player, IStageData _sd,float _aveVPoint,DateTime _now)
    {
        NetworkManager.mErrorCode = 0;
        NetworkManager.ClearCustomProperties(this.player);
        if (!PhotonNetwork.CreateRoom(this.CreateRoomDataString(_player, _sd, _now), this.CreateRoomOptionAverageVictoryPoint(_player, _sd, _aveVPoint), null))
        {
            JALTAROLog.E("RoomMakeError");
            return false;
        }
        return true;
    }
    /// <summary>
    /// Rebuilds the room name with Serialize. This matches the real name because that name was made
    /// by the same method, provided every field parsed back unchanged in Deserialize.
    /// </summary>
    public virtual bool JoinRoom(ROOMDATA _rd)
    {
        NetworkManager.mErrorCode = 0;
        NetworkManager.ClearCustomProperties(this.player);
        return (PhotonNetwork.JoinRoom(_rd.Serialize()));
    }
    /// <summary>
    /// Rejoins using the name stored by the last OnCreatedRoom or OnJoinedRoom. Unlike JoinRoom, it
    /// does not reset the kicked and booster properties.
    /// </summary>
    public virtual bool ReJoinLastRoom()
    {
        NetworkManager.mErrorCode = 0;
        return (PhotonNetwork.JoinRoom(this.mLastJoinRoomName));
    }
    /// <summary>
    /// Closing stops new players from joining but keeps the room listed. InvisibleRoom below hides
    /// the room from lobby lists while leaving it joinable by name.
    /// </summary>
    public virtual void CloseRoom()
    {
        this.room.open = false;
    }
    public virtual void InvisibleRoom()
    {
        this.room.visible = false;
    }

    /// <summary>
    /// マスタークライアントを切り替えます
    /// </summary>
    public virtual void SwitchMaster()
    {
        // Hands the master role to the first non-local player in Photon's list. If no other player
        // is present, nothing changes.
        if (this.isMasterClient)
        {
            PhotonPlayer[] all = PhotonNetwork.playerList;
            foreach (PhotonPlayer a in all)
            {
                if (!a.isLocal)
                {
                    JALTAROLog.W("NetworkManager : OnApplicationPause 1 : next master pid = " + a.ID);
                    PhotonNetwork.SetMasterClient(a);
                    break;
                }
            }
        }
    }


    public virtual bool LeaveRoom()
    {
        // The table is emptied before leaving. The result of leaving arrives later through
        // OnLeftRoom.
        this.ClearMPInfo();
        return PhotonNetwork.LeaveRoom();
    }
    public virtual ROOMDATA CreateRoomData(RoomInfo _roomInfo)
    {
        ROOMDATA rd = new ROOMDATA();
        // Returns null when the room name does not split into the six expected fields.
        if (rd.Deserialize(_roomInfo)) { return rd; }
        return null;
    }
    /// <summary>
    /// Builds the room name from six fields in order: nickname, hive id, selected companion, stage
    /// number, booster kind and creation time ticks.
    /// </summary>
    protected virtual string CreateRoomDataString(Player _player, IStageData _sd, DateTime _now)
    {
        ROOMDATA rd = new ROOMDATA();
        rd.nickname = _player.MPNickName;
        rd.hiveid = _player.HiveId;
        rd.characterIndex = _player.SelectedCompanion;

        rd.stageIndex = _sd.StageNumber;

        // The booster kind is copied only when trial event save data exists and its remaining
        // booster time is above zero. In every other case it is 0.
        if (_player.TrialEvent2SaveData != null && _player.TrialEvent2SaveData.ReminingTimeBooster > 0)
        {
            rd.mBoosterKind = (int)_player.TrialEvent2SaveData.UseBoosterKind;
        }
        else
        {
            rd.mBoosterKind = 0;
        }

        // The ticks go last, so two rooms from the same player and stage get different names when
        // created at different times.
        rd.mBirthTimeTick = _now.Ticks;
        return rd.Serialize();
    }
    /// <summary>
    /// These tutorial helpers return null here. Since they are virtual, the dummy subclass can
    /// supply real values.
    /// </summary>
    public virtual string TutorialDummyRoomDataString(IStageData _sd)
    {

        return null;

    }
    public virtual string TutorialDummyRoomDataStringByNumber(int _stageNumber)
    {

        return null;

    }
    /// <summary>
    /// Stores hive id, stage number and location as room properties, and lists the same four keys
    /// for the lobby so lobby RoomInfo objects expose them to the GetRoomInfo getters. A key left
    /// out of the lobby list would exist inside the room but read as missing in the room list.
    /// </summary>
    protected virtual RoomOptions CreateRoomOption(Player _player, IStageData _sd, float _latitude, float _longitude)
    {
        RoomOptions ro = new RoomOptions();
        ro.maxPlayers = 4;

        ro.customRoomProperties = new Hashtable() { 
                                                                { NetworkManager.PUN_ROOMPROP_HIVEID, _player.HiveId },
                                                                { NetworkManager.PUN_ROOMPROP_STAGENUMBER, _sd.StageNumber },
                                                                { NetworkManager.PUN_ROOMPROP_LATITUDE, _latitude },
                                                                { NetworkManager.PUN_ROOMPROP_LONGITUDE, _longitude }};
        ro.customRoomPropertiesForLobby = new string[]{
                                                            NetworkManager.PUN_ROOMPROP_HIVEID, 
                                                            NetworkManager.PUN_ROOMPROP_STAGENUMBER,
                                                            NetworkManager.PUN_ROOMPROP_LATITUDE,
                                                            NetworkManager.PUN_ROOMPROP_LONGITUDE
                                                        };

        return ro;
    }
    /// <summary>
    /// A variant that publishes the average victory point in place of latitude and longitude. Rooms
    /// made this way return 0 from the location getters.
    /// </summary>
    protected virtual RoomOptions CreateRoomOptionAverageVictoryPoint(Player _player, IStageData _sd, float _aveVpoint)
    {
        RoomOptions ro = new RoomOptions();
        ro.maxPlayers = 4;

        ro.customRoomProperties = new Hashtable() { 
                                                                { NetworkManager.PUN_ROOMPROP_HIVEID, _player.HiveId },
                                                                { NetworkManager.PUN_ROOMPROP_STAGENUMBER, _sd.StageNumber },
                                                                { NetworkManager.PUN_ROOMPROP_AVEVPOINT, _aveVpoint }};
        ro.customRoomPropertiesForLobby = new string[]{
                                                            NetworkManager.PUN_ROOMPROP_HIVEID, 
                                                            NetworkManager.PUN_ROOMPROP_STAGENUMBER,
                                                            NetworkManager.PUN_ROOMPROP_AVEVPOINT,
                                                        };

        return ro;
    }
    public virtual ExitGames.Client.Photon.Hashtable TutorialDummyRoomHashTable(IStageData _sd)
    {
        return null;
    }
    public virtual ExitGames.Client.Photon.Hashtable TutorialDummyRoomHashTableAverageVictoryPoint(IStageData _sd)
    {
        return null;
    }

    // MPInfo用
    public virtual bool SetMpInfo(int _playerID, MultiPlayerInfo _mpinfo)
    {
        // Adds an entry keyed by the info's own hive id. If that hive id is already present, the
        // stored entry is kept, only the passed object receives the player ID, and false is
        // returned. Both paths drop the cached array and raise listRefreshRequest.
        JALTAROLog.W("SetMpInfo : " + _playerID + " : " + _mpinfo.HiveID);
        if (this.mpInfoDict.ContainsKey(_mpinfo.HiveID))
        {
            JALTAROLog.E("Same HiveID!!!! : " + _mpinfo.HiveID);
            _mpinfo.playerID = _playerID;

            cacheMpInfoArray = null;
            listRefreshRequest = true;
            return false;
        }

        this.mpInfoDict.Add(_mpinfo.HiveID, _mpinfo);
        cacheMpInfoArray = null;
        listRefreshRequest = true;
        return true;
    }
    public virtual MultiPlayerInfo GetMpInfo(string _hiveid)
    {
        // Returns null for an unknown hive id.
        MultiPlayerInfo mpi = null;
        this.mpInfoDict.TryGetValue(_hiveid, out mpi);
        return mpi;
    }
    public virtual MultiPlayerInfo GetMyMpInfo()
    {
        // Looks up the entry for the local player's HIVEID property. Returns null while that
        // property is unset or has no entry.
        MultiPlayerInfo mpi=null;
        this.mpInfoDict.TryGetValue(NetworkManager.GetHiveID(NetworkManager.instance.player), out mpi);
        return mpi;
    }
    public virtual void RemoveMpInfo(string _hiveID)
    {
        // An unknown key changes nothing, so disconnect callbacks for players who were never added
        // leave the table as it was.
        if (this.mpInfoDict.ContainsKey(_hiveID))
        {
            this.mpInfoDict.Remove(_hiveID);

            cacheMpInfoArray = null;
            listRefreshRequest = true;
            return;
        }
    }

    /// <summary>
    /// Matches every entry against Photon's current player list by hive id, skipping kicked
    /// players, and stores the matched player's current ID in the entry. Unmatched hive ids are
    /// collected first and removed after the loop, because removing from a Dictionary while
    /// enumerating its keys throws.
    /// </summary>
    public virtual void UpdateMpInfoDict()
    {
        List<string> removePidList = new List<string>();

        foreach (var hiveID in this.mpInfoDict.Keys) {
            // The entry's own HiveID is used here. It equals the key, because SetMpInfo keys
            // entries by that same field.
            string playerHiveID = this.mpInfoDict[hiveID].HiveID;

            bool isFind = false;

            foreach (PhotonPlayer pp in this.playerList) {


                if (NetworkManager.GetHiveID (pp) == playerHiveID && !NetworkManager.IsKicked (pp)) {
                    this.mpInfoDict [hiveID].playerID = pp.ID;
                    isFind = true;
					break;
                }
            }
            if (!isFind) {
                removePidList.Add (playerHiveID);
            }
        }
        foreach (var a in removePidList) {
            this.RemoveMpInfo (a);
        }

        cacheMpInfoArray = null;
    }
    protected virtual void ClearMPInfo()
    {
        // Used by LeaveRoom and DisconnectPhotonCloud, both of which empty the table before
        // talking to Photon.
        this.mpInfoDict.Clear();

        cacheMpInfoArray = null;
        listRefreshRequest = true;
    }
    public virtual void ClearMpInfoSyncFlag()
    {
        // Setting a field on a stored object does not change the dictionary itself, so the key
        // enumeration can continue.
        foreach (var key in this.mpInfoDict.Keys)
        {
            this.mpInfoDict[key].syncFlag = 0;
        }
    }

    public virtual void CheckConnectAndRejoin()
    {

        // Records the battle object's current state on each call, so the snapshot reflects the
        // last frame before the connection was lost.
        if (GameMain.mR_MultiBF != null)
        {
            this.mUpdateLastGameState = GameMain.mR_MultiBF.gamestate;
        }

        // The checks on mReconnecting, mReconnectReq and mReconnectingFail keep repeated per-frame
        // calls from starting a second rejoin. A failed attempt stays in place until code
        // elsewhere clears the fail flag.
        if (!NetworkManager.IsConnected && !this.mReconnecting && !this.mReconnectReq && !this.mReconnectingFail)
        {
            this.mUpdateLastGameState = GameMain.mR_MultiBF.gamestate;


            // Clearing isRecieved makes the coroutine's last stage wait until the battle object
            // sets it again, unless this client becomes master.
            GameMain.mR_MultiBF.isRecieved = false;

            StopCoroutine(UpdateRejoinRoomProcess());
            StartCoroutine(UpdateRejoinRoomProcess());
        }
    }
    public bool CheckNextGameCounter()
    {
        // Returns true when not in a room or when the room's GAMECOUNT differs from
        // mNextGameCounter. For example, counter 2 against room 3 gives true, and 3 against 3
        // gives false.
        if (this.room == null) { return true; }
        int roomgc = GetRoomGameCount(this.room);
        if (this.mNextGameCounter != roomgc)
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Runs four stages in order, each polled once per frame with its own 10-second limit. First it
    /// waits for the lobby after connecting, then for the room after rejoining by name, then for
    /// the battle object to appear. Finally it waits until this client is master or the battle
    /// object has received data, then checks state and game count. Every exit clears mReconnecting
    /// and PhotonManualConnecting. Each failure after the first connect call also disconnects.
    /// </summary>
    public virtual IEnumerator UpdateRejoinRoomProcess()
    {
        JALTAROLog.W("UpdateRejoinRoomProcess");
        float timeoutTimer = 0.0f;
        Server.PhotonManualConnecting = true;
        // Clearing the flags discards callbacks from before this attempt, such as the disconnect
        // that triggered it, so they are not read as failures of the new connection.
        this.photonCallbackFlags.Clear();
        this.mReconnecting = true;
        this.mReconnectingFail = false;
        this.mReconnectingSuccess = false;
        // ConnectPhotonCloud uses autoJoinLobby true by default, and that is what produces the
        // OnJoinedLobby callback this stage waits for.
        if (!NetworkManager.instance.ConnectPhotonCloud())
        {
            JALTAROLog.W("UpdateRejoinRoomProcess 1");
                Server.PhotonManualConnecting = false;
            this.mReconnecting = false;
            this.mReconnectingFail = true;

            this.mReconnectingFailReason = RECONNECTFAIL_REASON.CONNECT_FAIL;
            
            yield break;
        }
        JALTAROLog.W("UpdateRejoinRoomProcess 2");
        timeoutTimer = 0.0f;
        while (true)
        {
            // The success flag is checked before any failure flag in the same frame. Each consumed
            // flag is reset, so a later stage does not see it again.
            if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnJoinedLobby))
            {
                JALTAROLog.W("UpdateRejoinRoomProcess 3");
                photonCallbackFlags.Set(PhotonNetworkingMessage.OnJoinedLobby, false);
                break;
            }
            else
            {
                bool isFailed = false;
                if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnPhotonMaxCccuReached))
                {
                    photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonMaxCccuReached, false);

                    isFailed = true;
                }
                if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnFailedToConnectToPhoton))
                {
                    photonCallbackFlags.Set(PhotonNetworkingMessage.OnFailedToConnectToPhoton, false);

                    isFailed = true;
                }
                if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnDisconnectedFromPhoton))
                {
                    photonCallbackFlags.Set(PhotonNetworkingMessage.OnDisconnectedFromPhoton, false);

                    isFailed = true;
                }

                if (isFailed)
                {
                    JALTAROLog.W("UpdateRejoinRoomProcess 4");
                    DisconnectPhotonCloud();
                    Server.PhotonManualConnecting = false;
                    this.mReconnecting = false;
                    this.mReconnectingFail = true;

                    this.mReconnectingFailReason = RECONNECTFAIL_REASON.CONNECT_FAIL;
                    yield break;

                }
            }

            // At 60 frames per second, about 600 frames pass before the 10-second limit is
            // reached.
            timeoutTimer += Time.deltaTime;
            if (timeoutTimer >= REJOIN_TIMEOUT)
            {
                JALTAROLog.W("RejoinRoomProcess 2 timeout");
                Server.PhotonManualConnecting = false;
                this.mReconnecting = false;
                this.mReconnectingFail = true;

                this.mReconnectingFailReason = RECONNECTFAIL_REASON.CONNECT_FAIL;
                this.DisconnectPhotonCloud();

                yield break;
            }

            // Yielding 0 resumes the coroutine on the next frame.
            yield return 0;
        }
        JALTAROLog.W("UpdateRejoinRoomProcess 5");
        // The return value is not checked, so a request that fails shows up only through the flags
        // polled below or through the timeout.
        NetworkManager.instance.ReJoinLastRoom();
        timeoutTimer = 0.0f;
        while (true)
        {
            if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnJoinedRoom))
            {
                photonCallbackFlags.Set(PhotonNetworkingMessage.OnJoinedRoom, false);
                JALTAROLog.W("UpdateRejoinRoomProcess 6");

                break;
            }
            else
            {
                bool isFailed = false;
                if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnPhotonJoinRoomFailed))
                {
                    photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonJoinRoomFailed, false);
                    JALTAROLog.W("UpdateRejoinRoomProcess 7 1");
                    Server.PhotonManualConnecting = false;
                    this.mReconnecting = false;
                    this.mReconnectingFail = true;


                    // joinRoomFailKind is set in the same callback that raised this flag, so it
                    // describes this failure.
                    switch (this.joinRoomFailKind)
                    {
                        case JOINROOMFAILKIND.GameDoesNotExist:
                            this.mReconnectingFailReason = RECONNECTFAIL_REASON.ROOM_NOTEXIST;
                            break;
                        case JOINROOMFAILKIND.GameFull:
                            this.mReconnectingFailReason = RECONNECTFAIL_REASON.ROOM_FULL;
                            break;
                        default:
                            this.mReconnectingFailReason = RECONNECTFAIL_REASON.CONNECT_FAIL;
                            break;

                    }

                    NetworkManager.instance.DisconnectPhotonCloud();
  
                    yield break;
                }
                if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnConnectionFail))
                {
                    photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectionFail, false);
                    isFailed = true;
                }
                if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnDisconnectedFromPhoton))
                {
                    photonCallbackFlags.Set(PhotonNetworkingMessage.OnDisconnectedFromPhoton, false);
                    isFailed = true;
                }

                if (isFailed)
                {
                    JALTAROLog.W("UpdateRejoinRoomProcess 7 2");
                    Server.PhotonManualConnecting = false;
                    this.mReconnecting = false;
                    this.mReconnectingFail = true;

                    this.mReconnectingFailReason = RECONNECTFAIL_REASON.CONNECT_FAIL;
                    NetworkManager.instance.DisconnectPhotonCloud();
                    yield break;

                }
            }
            timeoutTimer += Time.deltaTime;
            if (timeoutTimer >= REJOIN_TIMEOUT)
            {
                JALTAROLog.W("RejoinRoomProcess 5 timeout");
                Server.PhotonManualConnecting = false;
                this.mReconnecting = false;
                this.mReconnectingFail = true;

                this.mReconnectingFailReason = RECONNECTFAIL_REASON.CONNECT_FAIL;
                this.DisconnectPhotonCloud();

                yield break;
            }
            yield return 0;
        }
        JALTAROLog.W("UpdateRejoinRoomProcess 8");

        JALTAROLog.W("UpdateRejoinRoomProcess 9");

        timeoutTimer=0.0f;
        while (true)
        {
            // Searches for the battle object by its clone name each frame and stores the found
            // component in GameMain, replacing any earlier reference.
            GameObject go = GameObject.Find("R_MultiBF(Clone)");
            if (go != null)
            {
                JALTAROLog.W("UpdateRejoinRoomProcess 10 Find R_MultiBF(Clone)");
                GameMain.mR_MultiBF = go.GetComponent<R_MultiBF>();
                break;
            }
            timeoutTimer += Time.deltaTime;
            if (timeoutTimer >= REJOIN_TIMEOUT)
            {
                JALTAROLog.W("RejoinRoomProcess 9 timeout");
                Server.PhotonManualConnecting = false;
                this.mReconnecting = false;
                this.mReconnectingFail = true;
                this.mReconnectingFailReason = RECONNECTFAIL_REASON.CONNECT_FAIL;
                this.DisconnectPhotonCloud();

                yield break;
            }
            yield return 0;
        }
        JALTAROLog.W("UpdateRejoinRoomProcess 11 0");
        timeoutTimer=0.0f;
        while (true)
        {
            // The master client runs the checks right away; other clients wait until the battle
            // object reports isRecieved.
            if (this.isMasterClient || GameMain.mR_MultiBF.isRecieved)
            {
                JALTAROLog.W("mLastGameState = " + this.mUpdateLastGameState + " : GameMain.mR_MultiBF.gamestate = " + GameMain.mR_MultiBF.gamestate);

                // ステートをチェックする
                if (this.mUpdateLastGameState != GameMain.mR_MultiBF.gamestate)
                {
                    JALTAROLog.W("UpdateRejoinRoomProcess 11 1");
                    Server.PhotonManualConnecting = false;
                    this.mReconnecting = false;
                    this.mReconnectingFail = true;

                    this.mReconnectingFailReason = RECONNECTFAIL_REASON.CHANGESTATE;
                    this.DisconnectPhotonCloud();
					
                    yield break;
                }


                // ゲーム回数をチェックする
                int roomgc = GetRoomGameCount(this.room);
                JALTAROLog.W("mNextGameCounter = " + this.mNextGameCounter + " : room gc = " + roomgc);
                // The game count is checked after the state. For example, a matching state with a
                // room count of 4 against a stored counter of 3 fails with CHANGEGAME.
                if (this.mNextGameCounter != roomgc)
                {
                    JALTAROLog.W("UpdateRejoinRoomProcess 11 2");
                    Server.PhotonManualConnecting = false;
                    this.mReconnecting = false;
                    this.mReconnectingFail = true;
                    this.mReconnectingFailReason = RECONNECTFAIL_REASON.CHANGEGAME;
                    this.DisconnectPhotonCloud();
					
                    yield break;
                }
                break;
            }
            timeoutTimer += Time.deltaTime;
            if (timeoutTimer >= REJOIN_TIMEOUT)
            {
                JALTAROLog.W("RejoinRoomProcess 11 timeout");
                Server.PhotonManualConnecting = false;
                this.mReconnecting = false;
                this.mReconnectingFail = true;

                this.mReconnectingFailReason = RECONNECTFAIL_REASON.CONNECT_FAIL;
                this.DisconnectPhotonCloud();

                yield break;
            }
            yield return 0;
        }
        JALTAROLog.W("UpdateRejoinRoomProcess 12");
        // On success the room stays joined and the connection stays open.
        Server.PhotonManualConnecting = false;
        this.mReconnecting = false;
        this.mReconnectingSuccess = true;

        JALTAROLog.W("UpdateRejoinRoomProcess Sucess!!");
        
        yield break;
    }
    public bool CheckGameCounter(int _difflength=0)
    {
        int roomgc = GetRoomGameCount(this.room);
        int diff=mNextGameCounter-roomgc;
        // An absolute difference of at most 0 can only mean zero, so this returns true only when
        // the counters are equal. This is the reverse of CheckNextGameCounter: counter 3 with room
        // 3 gives true here, and 3 with 4 gives false.
        if (System.Math.Abs(diff) <= 0) { return true; }
        return false;
    }
    

    protected virtual void OnApplicationPause(bool pauseStatus)
    {
        // On pause, this acts only while connected, in a room and with a battle object present.
        // With other players present it requests a reconnect, saves the state, clears isRecieved
        // and disconnects. When alone, it only closes the room after saving the room's open flag.
        if (pauseStatus)
        {
            JALTAROLog.W("NetworkManager : OnApplicationPause " + pauseStatus + " 0 ");
            if (NetworkManager.IsConnected && this.isJoinRoom && GameMain.mR_MultiBF != null)
            {
                // playerList includes the local player, so more than one entry means someone else
                // is in the room.
                if (this.playerList.Length > 1)
                {
                    this.mReconnectReq = true;

                    this.mPauseLastGameState = GameMain.mR_MultiBF.gamestate;

                    GameMain.mR_MultiBF.isRecieved = false;

                    // Disconnecting makes IsConnected false, but CheckConnectAndRejoin will not
                    // start its own rejoin, because mReconnectReq is now set.
                    this.DisconnectPhotonCloud();
                }
                else
                {
                    this.mPauseLastRoomOpen = this.room.open;
                    this.CloseRoom();
                }
            }
            else
            {
                return;
            }

            
        }
        else
        {
            JALTAROLog.W("NetworkManager : OnApplicationPause " + pauseStatus + " 0 ");
            // On resume, a pending request is consumed and PauseRejoinRoomProcess is started.
            // Without a request, the saved open flag is written back if still in a room.
            if (this.mReconnectReq)
            {
                JALTAROLog.W("NetworkManager : OnApplicationPause " + pauseStatus + " 1 ");
                this.mReconnectReq = false;

                StopCoroutine(UpdateRejoinRoomProcess());
                StopCoroutine(PauseRejoinRoomProcess());
                StartCoroutine(PauseRejoinRoomProcess());
            }
            else
            {
                if (NetworkManager.IsConnected && this.isJoinRoom && GameMain.mR_MultiBF != null)
                {
                    this.room.open = this.mPauseLastRoomOpen;
                }
            }
        }
    }

    /// <summary>
    /// Runs the same four stages as UpdateRejoinRoomProcess, but compares against the state saved
    /// on pause. It also disconnects when the first connect call fails.
    /// </summary>
    public virtual IEnumerator PauseRejoinRoomProcess()
    {
        JALTAROLog.W("RejoinRoomProcess");
        Server.PhotonManualConnecting = true;
        this.photonCallbackFlags.Clear();
        this.mReconnecting = true;
        this.mReconnectingFail = false;
        this.mReconnectingSuccess = false;
        float timeoutTimer = 0.0f;
        if (!NetworkManager.instance.ConnectPhotonCloud())
        {
            JALTAROLog.W("RejoinRoomProcess 1");
            Server.PhotonManualConnecting = false;
            this.mReconnecting = false;
            this.mReconnectingFail = true;

            this.mReconnectingFailReason = RECONNECTFAIL_REASON.CONNECT_FAIL;

            this.DisconnectPhotonCloud();
            yield break;

        }
        JALTAROLog.W("RejoinRoomProcess 2");
        timeoutTimer = 0.0f;
        while (true)
        {
            if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnJoinedLobby))
            {
                JALTAROLog.W("RejoinRoomProcess 3");
                photonCallbackFlags.Set(PhotonNetworkingMessage.OnJoinedLobby, false);
                break;
            }
            else
            {
                bool isFailed = false;
                if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnPhotonMaxCccuReached))
                {
                    photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonMaxCccuReached, false);

                    isFailed = true;
                }
                if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnFailedToConnectToPhoton))
                {
                    photonCallbackFlags.Set(PhotonNetworkingMessage.OnFailedToConnectToPhoton, false);

                    isFailed = true;
                }
                if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnDisconnectedFromPhoton))
                {
                    photonCallbackFlags.Set(PhotonNetworkingMessage.OnDisconnectedFromPhoton, false);

                    isFailed = true;
                }

                if (isFailed)
                {
                    JALTAROLog.W("RejoinRoomProcess 4");
                    Server.PhotonManualConnecting = false;
                    this.mReconnecting = false;
                    this.mReconnectingFail = true;

                    this.mReconnectingFailReason = RECONNECTFAIL_REASON.CONNECT_FAIL;
                    this.DisconnectPhotonCloud();
                    yield break;

                }
            }

            timeoutTimer += Time.deltaTime;
            if (timeoutTimer >= REJOIN_TIMEOUT)
            {
                JALTAROLog.W("RejoinRoomProcess 2 timeout");
                Server.PhotonManualConnecting = false;
                this.mReconnecting = false;
                this.mReconnectingFail = true;

                this.mReconnectingFailReason = RECONNECTFAIL_REASON.CONNECT_FAIL;
                this.DisconnectPhotonCloud();

                yield break;
            }

            yield return 0;
        }
        JALTAROLog.W("RejoinRoomProcess 5");
        NetworkManager.instance.ReJoinLastRoom();
        
        // timeoutTimer is not reset before this stage, so time spent waiting for the lobby counts
        // against it. For example, a 4-second lobby wait leaves about 6 seconds to rejoin the
        // room.
        while (true)
        {
            if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnJoinedRoom))
            {
                photonCallbackFlags.Set(PhotonNetworkingMessage.OnJoinedRoom, false);
                JALTAROLog.W("RejoinRoomProcess 6");

                break;
            }
            else
            {
                bool isFailed = false;
                if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnPhotonJoinRoomFailed))
                {
                    photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonJoinRoomFailed, false);
                    JALTAROLog.W("UpdateRejoinRoomProcess 7 1");
                    Server.PhotonManualConnecting = false;
                    this.mReconnecting = false;
                    this.mReconnectingFail = true;


                    switch (this.joinRoomFailKind)
                    {
                        case JOINROOMFAILKIND.GameDoesNotExist:
                            this.mReconnectingFailReason = RECONNECTFAIL_REASON.ROOM_NOTEXIST;
                            break;
                        case JOINROOMFAILKIND.GameFull:
                            this.mReconnectingFailReason = RECONNECTFAIL_REASON.ROOM_FULL;
                            break;
                        default:
                            this.mReconnectingFailReason = RECONNECTFAIL_REASON.CONNECT_FAIL;
                            break;

                    }

                    NetworkManager.instance.DisconnectPhotonCloud();

                    yield break;
                }
                if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnConnectionFail))
                {
                    photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectionFail, false);
                    isFailed = true;
                }
                if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnDisconnectedFromPhoton))
                {
                    photonCallbackFlags.Set(PhotonNetworkingMessage.OnDisconnectedFromPhoton, false);
                    isFailed = true;
                }

                if (isFailed)
                {
                    JALTAROLog.W("RejoinRoomProcess 7 2");
                    Server.PhotonManualConnecting = false;
                    this.mReconnecting = false;
                    this.mReconnectingFail = true;

                    this.mReconnectingFailReason = RECONNECTFAIL_REASON.CONNECT_FAIL;
                    NetworkManager.instance.DisconnectPhotonCloud();
                    yield break;

                }
            }
            timeoutTimer += Time.deltaTime;
            if (timeoutTimer >= REJOIN_TIMEOUT)
            {
                JALTAROLog.W("RejoinRoomProcess 7 timeout");
                Server.PhotonManualConnecting = false;
                this.mReconnecting = false;
                this.mReconnectingFail = true;

                this.mReconnectingFailReason = RECONNECTFAIL_REASON.CONNECT_FAIL;
                this.DisconnectPhotonCloud();

                yield break;
            }
            yield return 0;
        }
        JALTAROLog.W("RejoinRoomProcess 8");

        JALTAROLog.W("RejoinRoomProcess 9");

        timeoutTimer = 0.0f;
        while (true)
        {
            GameObject go = GameObject.Find("R_MultiBF(Clone)");
            if (go != null)
            {
                JALTAROLog.W("RejoinRoomProcess 10 Find R_MultiBF(Clone)");
                GameMain.mR_MultiBF = go.GetComponent<R_MultiBF>();
                break;
            }
            timeoutTimer += Time.deltaTime;
            if (timeoutTimer >= REJOIN_TIMEOUT)
            {
                JALTAROLog.W("RejoinRoomProcess 10 timeout");
                Server.PhotonManualConnecting = false;
                this.mReconnecting = false;
                this.mReconnectingFail = true;

                this.mReconnectingFailReason = RECONNECTFAIL_REASON.CONNECT_FAIL;

                this.DisconnectPhotonCloud();
                yield break;
            }
            yield return 0;
        }
        JALTAROLog.W("RejoinRoomProcess 11 0");
        timeoutTimer = 0.0f;
        while (true)
        {
            if (this.isMasterClient || GameMain.mR_MultiBF.isRecieved)
            {
                JALTAROLog.W("mLastGameState = " + this.mPauseLastGameState + " : GameMain.mR_MultiBF.gamestate = " + GameMain.mR_MultiBF.gamestate);

                // ステートをチェックする
                if (this.mPauseLastGameState != GameMain.mR_MultiBF.gamestate)
                {
                    JALTAROLog.W("RejoinRoomProcess 11 1");
                    Server.PhotonManualConnecting = false;
                    this.mReconnecting = false;
                    this.mReconnectingFail = true;

                    this.mReconnectingFailReason = RECONNECTFAIL_REASON.CHANGESTATE;
                    this.DisconnectPhotonCloud();
                    yield break;
                }


                // ゲーム回数をチェックする
                int roomgc = GetRoomGameCount(this.room);
                JALTAROLog.W("mNextGameCounter = " + this.mNextGameCounter + " : room gc = " + roomgc);
                if (this.mNextGameCounter != roomgc)
                {
                    JALTAROLog.W("RejoinRoomProcess 11 2");
                    Server.PhotonManualConnecting = false;
                    this.mReconnecting = false;
                    this.mReconnectingFail = true;

                    this.mReconnectingFailReason = RECONNECTFAIL_REASON.CHANGEGAME;
                    this.DisconnectPhotonCloud();
                    yield break;
                }
                break;
            }
            timeoutTimer += Time.deltaTime;
            if (timeoutTimer >= REJOIN_TIMEOUT)
            {
                JALTAROLog.W("RejoinRoomProcess 11 timeout");
                Server.PhotonManualConnecting = false;
                this.mReconnecting = false;
                this.mReconnectingFail = true;

                this.mReconnectingFailReason = RECONNECTFAIL_REASON.CONNECT_FAIL;

                this.DisconnectPhotonCloud();

                yield break;
            }
            yield return 0;
        }
        JALTAROLog.W("RejoinRoomProcess 12");
        Server.PhotonManualConnecting = false;
        this.mReconnecting = false;
        this.mReconnectingSuccess = true;

        JALTAROLog.W("RejoinRoomProcess Sucess!!");
        yield break;
    }




    /// <summary>
    /// Raises this message's flag and ORs ERCODE_MAXCCU into mErrorCode. While waiting for the
    /// lobby, the rejoin coroutines treat this flag as a connection failure.
    /// </summary>
    public virtual void OnPhotonMaxCccuReached()
    {
        JALTAROLog.W("NetworkManager : OnPhotonMaxCccuReached");

        this.photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonMaxCccuReached, true);
        NetworkManager.mErrorCode |= ERCODE_MAXCCU;
    }
    public virtual void OnConnectedToPhoton()
    {
        JALTAROLog.W("NetworkManager : OnConnectedToPhoton");
        this.photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectedToPhoton, true);
    }
    public virtual void OnConnectedToMaster()
    {
        JALTAROLog.W("NetworkManager : OnConnectedToMaster");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectedToMaster, true);

    }
    /// <summary>
    /// Remembers the room name and the local player ID for later rejoining, and marks the room as
    /// joined. Unlike OnJoinedRoom, it adds no entries to the player table.
    /// </summary>
    public virtual void OnCreatedRoom()
    {
        JALTAROLog.W("NetworkManager : OnCreatedRoom");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnCreatedRoom, true);
        this.mLastJoinRoomName = this.room.name;

        this.mLastMyPlayerID = this.playerID;
        this.isJoinRoom = true;
    }
    public virtual void OnJoinedLobby()
    {
        JALTAROLog.W("NetworkManager : OnJoinedLobby");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnJoinedLobby, true);
    }
    public virtual void OnLeftLobby()
    {
        JALTAROLog.W("NetworkManager : OnLeftLobby");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnLeftLobby, true);
    }

    public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        JALTAROLog.W("NetworkManager : OnPhotonCreateRoomFailed");

        photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonCreateRoomFailed, true);
        NetworkManager.mErrorCode |= ERCODE_CREATEROOMFAILED;
    }
    /// <summary>
    /// Besides recording the name and ID, this adds an entry for each listed non-kicked player, the
    /// local one included. Hive ids already in the table are refused by SetMpInfo rather than
    /// duplicated.
    /// </summary>
    public virtual void OnJoinedRoom()
    {
        JALTAROLog.W("NetworkManager : OnJoinedRoom");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnJoinedRoom, true);
        this.mLastJoinRoomName = this.room.name;

        this.mLastMyPlayerID = this.playerID;
        this.isJoinRoom = true;

        // 既に入室している人のplayer情報を作る
        for (int i = 0; i < NetworkManager.instance.playerList.Length; ++i)
        {
            PhotonPlayer pp = NetworkManager.instance.playerList[i];
            if (!NetworkManager.IsKicked(pp))
            {
                NetworkManager.instance.SetMpInfo(pp.ID, new MultiPlayerInfo(pp));
            }
        }

    }
    public virtual void OnLeftRoom()
    {
        JALTAROLog.W("NetworkManager : OnLeftRoom");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnLeftRoom, true);
        this.isJoinRoom = false;
    }
    public virtual void OnPhotonRandomJoinFailed()
    {
        JALTAROLog.W("NetworkManager : OnPhotonRandomJoinFailed");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonRandomJoinFailed, true);
        NetworkManager.mErrorCode |= ERCODE_RANDOMJOINROOMFAILED;
    }
    /// <summary>
    /// The rejoin coroutines read these kinds to choose ROOM_NOTEXIST, ROOM_FULL or CONNECT_FAIL.
    /// </summary>
    public enum JOINROOMFAILKIND { 
        GameDoesNotExist,
        GameFull,
        Another,
    }
    public JOINROOMFAILKIND joinRoomFailKind;

    /// <summary>
    /// Parses the first element of codeAndMsg as an int error code and maps 32758 and 32765 to the
    /// two specific kinds. Null or empty input gives code 0, and any parse exception is caught;
    /// both end as Another.
    /// </summary>
    public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        JALTAROLog.W("NetworkManager : OnPhotonJoinRoomFailed");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonJoinRoomFailed, true);

        try
        {
            int ercode=0;
            if (codeAndMsg != null && 0 < codeAndMsg.Length)
            {
                ercode = int.Parse(codeAndMsg[0].ToString());
            }

            switch (ercode)
            {
                case 32758:
                    this.joinRoomFailKind = JOINROOMFAILKIND.GameDoesNotExist;
                    break;
                case 32765:
                    this.joinRoomFailKind = JOINROOMFAILKIND.GameFull;
                    break;
                default:
                    this.joinRoomFailKind = JOINROOMFAILKIND.Another;
                    break;

            }
        }
        catch {
            this.joinRoomFailKind = JOINROOMFAILKIND.Another;
        }
        NetworkManager.mErrorCode |= ERCODE_JOINROOMFAILED;
    }
    /// <summary>
    /// Removes the local player's entry by its HIVEID property. An unknown or empty id leaves the
    /// table as it was.
    /// </summary>
    public virtual void OnDisconnectedFromPhoton()
    {
        JALTAROLog.W("NetworkManager : OnDisconnectedFromPhoton");

        photonCallbackFlags.Set(PhotonNetworkingMessage.OnDisconnectedFromPhoton, true);
        instance.RemoveMpInfo(GetHiveID(player));
    }
    public virtual void OnFailedToConnectToPhoton()
    {
        JALTAROLog.W("NetworkManager : OnFailedToConnectToPhoton");

        photonCallbackFlags.Set(PhotonNetworkingMessage.OnFailedToConnectToPhoton, true);

        NetworkManager.mErrorCode |= NetworkManager.ERCODE_CONNECTPHOTONFAIL;
    }
    public virtual void OnConnectionFail()
    {
        JALTAROLog.W("NetworkManager : OnConnectionFail");

        photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectionFail, true);

        NetworkManager.mErrorCode |= NetworkManager.ERCODE_CONNECTFAIL;
    }


    /// <summary>
    /// Adds an entry for the newly arrived player, which also drops the cached array and raises
    /// listRefreshRequest.
    /// </summary>
    public virtual void OnPhotonPlayerConnected(PhotonPlayer pp)
    {
        JALTAROLog.W("NetworkManager : OnPhotonPlayerConnected");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonPlayerConnected, true);

        NetworkManager.instance.SetMpInfo(pp.ID, new MultiPlayerInfo(pp));
    }
    public virtual void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        JALTAROLog.W("NetworkManager : OnPhotonPlayerDisconnected");
        // Keyが入っていない事はありえるので注意
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonPlayerDisconnected, true);

        
        // The hive id is read from the departing player's properties, and RemoveMpInfo ignores ids
        // that have no entry.
        NetworkManager.instance.RemoveMpInfo(GetHiveID(player));
    }

    // pp : 情報のNEO、updatedProps : ユーザ定義のプロパティ
    public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
        JALTAROLog.W("NetworkManager : OnPhotonPlayerPropertiesChanged");

        photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonPlayerPropertiesChanged,true);
        // Only remote players' entries are refreshed, matched by hive id through Reset. A change
        // to the local player is only logged.
        PhotonPlayer pp = (PhotonPlayer)playerAndUpdatedProps[0];
        if (!pp.isLocal)
        {
            if (instance.mpInfoDict.ContainsKey(GetHiveID(pp)))
            {
                instance.mpInfoDict[GetHiveID(pp)].Reset(pp);
            }
            else {
                JALTAROLog.W("NetworkManager OnPhotonPlayerPropertiesChanged playerID = " + pp.ID + " is not Found.");
            }
        }else{
            JALTAROLog.W("NetworkManager OnPhotonPlayerPropertiesChanged ME!!! : HiveID = " + GetHiveID(pp));
        }
    }

    public virtual void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged)
    {
        JALTAROLog.W("NetworkManager : OnPhotonCustomRoomPropertiesChanged");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonCustomRoomPropertiesChanged, true);
    }
    public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        JALTAROLog.W("NetworkManager : OnMasterClientSwitched");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnMasterClientSwitched, true);
    }

    public virtual void SetUpTutorialPhotonPlayers(Player _player,int _rank)
    {

    }

    /// <summary>
    /// Carries the host's data as colon-separated text in the room name, so a lobby listing can
    /// supply it through the name alone.
    /// </summary>
    public class ROOMDATA
    {
        public string nickname = string.Empty;
        public string hiveid = string.Empty;
        public int characterIndex;
        public int stageIndex;
        public int mBoosterKind;
        public long mBirthTimeTick;

        /// <summary>
        /// Set by Deserialize to the listing it came from, even when parsing then fails.
        /// </summary>
        public RoomInfo roomInfo;

        public ROOMDATA()
        {
        }
        /// <summary>
        /// For example, nickname Ann, hive id h1, companion 2, stage 5, booster 0 and ticks 123
        /// give "Ann:h1:2:5:0:123".
        /// </summary>
        public string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(this.nickname);
            sb.Append(":");
            sb.Append(this.hiveid);
            sb.Append(":");
            sb.Append(this.characterIndex);
            sb.Append(":");
            sb.Append(this.stageIndex);
            sb.Append(":");
            sb.Append(this.mBoosterKind);
            sb.Append(":");
            sb.Append(this.mBirthTimeTick);
            return sb.ToString();
        }
        /// <summary>
        /// Splits the room name on ':' and reads six fields in order. Fewer parts or a non-numeric
        /// field throws inside the try and returns false, while extra parts are ignored. A colon
        /// inside the nickname or hive id shifts every later field along.
        /// </summary>
        public bool Deserialize(RoomInfo _info)
        {
            try
            {
                this.roomInfo = _info;
                string[] split = _info.name.Split(new char[] { ':' });
                int i = 0;
                nickname = split[i]; ++i;
                hiveid = split[i]; ++i;
                characterIndex = int.Parse(split[i]); ++i;
                stageIndex = int.Parse(split[i]); ++i;
                mBoosterKind = int.Parse(split[i]); ++i;
                mBirthTimeTick = long.Parse(split[i]); ++i;
            }
            catch
            {
                return false;
            }
            return true;
        }
    }
}
