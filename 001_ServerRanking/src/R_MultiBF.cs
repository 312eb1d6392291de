/*
 * Photon network object that holds the shared state of a multiplayer puzzle match and relays match
 * events between clients. Continuous values (game state, time, four player percentages, countdown)
 * travel through OnPhotonSerializeView. Discrete events go out as RPCs, and most of those are
 * passed on to the static stGameStateMultiPuzzle when they arrive. For heartbeats, each client
 * refreshes its own entry in nwStatusTimes by RPC, Update counts every entry down, and the master
 * client closes connections whose entry has reached zero. A reply counter and a set of kicked
 * players let callers wait for acknowledgements and notice new kicks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class R_MultiBF : Photon.MonoBehaviour
    , IMultiPO
{
	public const string GAMEOBJECTNAME = "R_MultiBF(Clone)";

    public enum GAMESTATE
    {
        NO,
        READY,		// ゲーム前
        GAME,		// ゲーム中
		CONTINUE,	// コンティニュー
	};

    public enum NWSTATE
    {
        NONE, 
        DECIDE_PLAYER,  // START_GAMEから抽出したPlayer
        START_GAME,     // 通信中のPlayer全体の通知
        PUZZLE_START,  
        WIN_EFFECT_END,  
        AFTERTIMER_START,
        KICK_OK,
    };

    /// <summary>
    /// Seconds a heartbeat entry lasts before it counts as timed out; RPC_ClearStatusTime restores
    /// an entry to this value.
    /// </summary>
    private const float NWSTATUS_DISCONNECT_JUDGETIME = 10.0f;
    private const float NWSTATUS_RPC_TIME = 1.0f;
    /// <summary>
    /// Remaining heartbeat seconds per Photon player ID. An entry appears only after that player
    /// has sent a ClearStatusTime RPC, and this class never removes entries.
    /// </summary>
    private Dictionary<int, float> nwStatusTimes = new Dictionary<int, float>();
    /// <summary>
    /// Player IDs already seen as kicked, so CheckKickedUpdate raises refreshRequest only once per
    /// player.
    /// </summary>
    private Dictionary<int, bool> kickedDict = new Dictionary<int, bool>();

    /// <summary>
    /// Static receiver shared by every instance; the RPC handlers below return early while it is
    /// null.
    /// </summary>
    public static GameStateMultiPuzzle stGameStateMultiPuzzle = null;

    void Awake()
    {
        nwstate = NWSTATE.NONE;
		__replyCount = 0;

        refreshRequest = false;
        recieveSyncFlags = false;
        // Four slots. StageStart, ResetMember and serialization all loop over this length, so the
        // array must exist here, before Start calls ResetMember.
        playerPer = new float[4];
        JALTAROLog.W("R_MultiBF Awake 0");
    }

    // Use this for initialization
    void Start()
    {
        ResetMember();
    }

	/// <summary>
	/// Resets time and countdown to 90 and zeroes the percentages, as ResetMember does, but leaves
	/// gamestate untouched. isRecieved is cleared so callers can wait for the next stream update.
	/// </summary>
	public void StageStart()	// 1Stage開始前
	{
		time = 90;

		for (int i = 0, max = playerPer.Length; i < max; ++i)
		{
			playerPer[i] = 0.0f;
		}

		countDownTimer = 90.0f;

		isRecieved = false;
	}

    public void ResetMember()
    {
        time = 90;

		for (int i = 0, max = playerPer.Length; i < max; ++i)
		{
			playerPer[i] = 0.0f;
		}

		countDownTimer = 90.0f;
		
		gamestate = GAMESTATE.READY;
        isRecieved = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Loops over a copy of the keys, because writing through the indexer while enumerating the
        // dictionary itself would throw InvalidOperationException. Example: an entry set to 10
        // reaches 0 after about ten seconds with no fresh ClearStatusTime.
        foreach (int pid in new List<int>(nwStatusTimes.Keys))
        {
            nwStatusTimes[pid] -= Time.deltaTime;
        }
    }

    void OnDestroy()
    {
        JALTAROLog.W("R_MultiBF OnDestroy");
    }
    
    // Update nwstate
    public NWSTATE nwstate {get;set;}
    
    public void ResetState()
    {
        nwstate = NWSTATE.NONE;
    }

    public void SendRPC_SendState(NWSTATE _nwstate)
    {
        if(!NetworkManager.IsConnected) {return;}
        try
        {
            // AllBuffered makes Photon replay the state to players who join later, until
            // RemoveRPCs clears the buffer.
            photonView.RPC("RPC_SendState", PhotonTargets.AllBuffered, (int)_nwstate);
        }
        catch(Exception e)
        {
            JALTAROLog.E("SendRPC_SendState RPC Call Failed : " + e);
        }
    }
    [PunRPC]
    public void RPC_SendState(int _nwstate)
    {
        JALTAROLog.W("RPC_SendNwState _nwstate = " + ((NWSTATE)_nwstate));
        nwstate = (NWSTATE)_nwstate;
    }
    
    
    // reply
    private int __replyCount {get;set;}
    public int replyCount
    {
        get
        {
            return __replyCount;
        }
        set
        {
            __replyCount = value;
        }
    }
    
    public void ResetReplyCount()
    {
        replyCount = 0;
    }
    
    public void SendRPC_ResetReplyCount()
    {
        if (!NetworkManager.IsConnected)
        {
            return;
        }

        try
        {
            // Sent unbuffered to All, so only the players present now reset their counters, the
            // sender included.
            photonView.RPC("RPC_ResetReplyCount", PhotonTargets.All);
        }
        catch (Exception e)
        {
            JALTAROLog.E("SendRPC_ResetReplyCount RPC Call Failed : " + e);
        }
    }

    [PunRPC]
    public void RPC_ResetReplyCount()
    {
        replyCount = 0;
    }

    public void SendRPC_Reply()
    {
        if (!NetworkManager.IsConnected) { return; }

        try
        {
            // A kicked local player sends no reply, so it is not counted.
            if (!NetworkManager.IsKicked(NetworkManager.instance.player))
            {
                // Each client, this one included, increments its own count. Because the RPC is
                // buffered, late joiners also replay earlier replies.
                photonView.RPC("RPC_Reply", PhotonTargets.AllBuffered);
            }
        }
        catch (Exception e)
        {
            JALTAROLog.E("SendRPC_Reply RPC Call Failed : " + e);
        }
    }

    [PunRPC]
    public void RPC_Reply()
    {
        ++replyCount;
    }

    public void SendRPC_ClearStatusTime()
    {
        if (!NetworkManager.IsConnected) { return; }

        try
        {
            // Sends this client's own ID, which resets its heartbeat entry to the full timeout on
            // every client.
            photonView.RPC("RPC_ClearStatusTime", PhotonTargets.AllBuffered, NetworkManager.instance.playerID);
        }
        catch (Exception e)
        {
            JALTAROLog.E("SendRPC_ClearStatusTime RPC Call Failed : " + e);
        }
    }

    [PunRPC]
    public void RPC_ClearStatusTime(int _pid)
    {
        nwStatusTimes[_pid] = NWSTATUS_DISCONNECT_JUDGETIME;
    }
    
    /// <summary>
    /// Collects players whose heartbeat entry is at or below zero, matched by ID against the
    /// current player list. An ID no longer in that list is skipped.
    /// </summary>
    public List<PhotonPlayer> GetNWStatusTimeOutedPlayerList()
    {
        List<PhotonPlayer> outedlist = new List<PhotonPlayer>();
        foreach (int pid in nwStatusTimes.Keys)
        {
            float outtime = nwStatusTimes[pid];
            if (outtime <= 0)
            {
                for (int i = 0, max = NetworkManager.instance.playerList.Length; i < max; ++i)
                {
                    if (NetworkManager.instance.playerList[i].ID == pid)
                    {
                        outedlist.Add(NetworkManager.instance.playerList[i]);
                        break;
                    }
                }
            }
        }
        return outedlist;
    }
    
    public void NWStatusCheckAndCloseConnection()
    {
        // Only the master client closes connections; other clients do nothing here.
        if (NetworkManager.instance.isMasterClient)
		{
            // タイムアウトのチェック
            List<PhotonPlayer> timeuoutPlayerList = GetNWStatusTimeOutedPlayerList();
            for (int j = 0, max = timeuoutPlayerList.Count; j < max; ++j)
            {
                PhotonPlayer timeoutPlayer = timeuoutPlayerList[j];
                // Players already kicked are skipped, so their connection is not closed again.
                if (!NetworkManager.IsKicked(timeoutPlayer))
                {
                    NetworkManager.instance.CloseConnection(timeuoutPlayerList[j]);
                }
            }
        }
    }
    
    public bool refreshRequest {get;set;}
    /// <summary>
    /// Scans the current player list for kicked players. refreshRequest stays true until a caller
    /// clears it. kickedDict is not cleared here, so a player recorded once never triggers it
    /// again.
    /// </summary>
    public void CheckKickedUpdate()
    {
        for (int i = 0, max = NetworkManager.instance.playerList.Length; i < max; ++i)
		{
            PhotonPlayer player = NetworkManager.instance.playerList[i];
            if (NetworkManager.IsKicked(player))
            {
                if (!kickedDict.ContainsKey(player.ID))
                {
                    kickedDict[player.ID] = true;
                    refreshRequest = true;
                }
            }
        }
    }
    
    public void RemoveRPCs()
    {
        // Only the master client removes this view's buffered RPCs, so players who join afterwards
        // no longer replay them.
        if (NetworkManager.instance.isMasterClient)
        {
            try
            {
		        PhotonView view = gameObject.GetComponent<PhotonView>();
		        if(view != null)
		        {
                    PhotonNetwork.RemoveRPCs(view);
                }
			}
			catch(Exception e)
			{
                JALTAROLog.E("RemoveRPCs Failed : " + e);
			}
        }
    }

    public bool recieveSyncFlags {get;set;}
    public void SendRPC_SetSyncFlag(string _hiveid,int _flags)
    {
        if(!NetworkManager.IsConnected) {return;}
        
        try
        {
            photonView.RPC("RPC_SetSyncFlag", PhotonTargets.AllBuffered, _hiveid, _flags);
        }
        catch (Exception e)
        {
            JALTAROLog.E("SendRPC_SetSyncFlag Call Failed : " + e);
        }
    }
    [PunRPC]
    public void RPC_SetSyncFlag(string _hiveid, int _flags)
    {
        // Stores the flags on the player entry found by the given id string. recieveSyncFlags
        // tells a waiting caller that at least one such RPC has arrived since
        // ClearRecieveSyncFlag.
        NetworkManager.instance.mpInfoDict[_hiveid].syncFlag = _flags;
        recieveSyncFlags = true;
    }
    public void ClearRecieveSyncFlag()
    {
        recieveSyncFlags = false;
    }
    
    // send rpc
    public void SendRPC_PerUp(int _pindex, float upper)
    {
        if (!NetworkManager.IsConnected) { return; }
        
        // The sender applies the increase and shows its effect locally first, because the RPC goes
        // only to Others.
        stGameStateMultiPuzzle.AddPlayerPer(_pindex, upper);
        stGameStateMultiPuzzle.mMPTopScreen.StartScoreUpEffect(_pindex, (int)upper);
        
        try
        {
            photonView.RPC("RPC_PerUp", PhotonTargets.Others, _pindex, upper);
        }
        catch (Exception e)
        {
            JALTAROLog.E("SendRPC_PerUp Call Failed : " + e);
        }
    }
    [PunRPC]
    private void RPC_PerUp(int _pindex, float upper)
    {
        if (stGameStateMultiPuzzle == null) {return;}
        // Only the master client adds the increase when it arrives; every receiver shows the
        // effect.
        if (NetworkManager.instance.isMasterClient)
        {
            stGameStateMultiPuzzle.AddPlayerPer(_pindex, upper);
        }
        stGameStateMultiPuzzle.mMPTopScreen.StartScoreUpEffect(_pindex, (int)upper);
    }
    
    public void SendRPC_SyncPer(int _pindex, float _per)
    {
        if (!NetworkManager.IsConnected) { return; }

        try
        {
            photonView.RPC("RPC_SyncPer", PhotonTargets.Others, _pindex, _per);
        }
        catch (Exception e)
        {
            JALTAROLog.E("SendRPC_SyncPer Call Failed : " + e);
        }
    }
    [PunRPC]
    private void RPC_SyncPer(int _pindex, float _per)
    {
        if (stGameStateMultiPuzzle == null) {return;}
        // SyncPlayerPer returns how much the stored value rose. The effect plays only when that
        // rise is positive, so a repeated or lower value shows nothing.
        float upper = stGameStateMultiPuzzle.SyncPlayerPer(_pindex, _per);
        if (upper > 0)
        {
            stGameStateMultiPuzzle.mMPTopScreen.StartScoreUpEffect(_pindex, (int)upper);
        }
    }
	
	public void SendRPC_SetResponceRequest(int _req)	// リザルト同期をとりたいのでMasterClientの呼びたいRPC
	{
		if (!NetworkManager.IsConnected) { return; }

		try
		{
			// Photon finds the handler by this exact string, so it must stay identical to the
			// method name below if either one is renamed.
			photonView.RPC("RPC_SetReponceRequest", PhotonTargets.All, _req);
		}
		catch (Exception e)
		{
			JALTAROLog.E("SendRPC_SetResponceRequest Call Failed : " + e);
		}
	}
	[PunRPC]
	private void RPC_SetReponceRequest(int _req)
	{
		if (stGameStateMultiPuzzle == null) {return;}
		stGameStateMultiPuzzle.SetResponceRequest(_req);
	}

	public void SendRPC_SetResponce(int _pindex, int _res)	// リザルト同期をとりたいのでMasterClientの呼びたいRPC
	{
		if (!NetworkManager.IsConnected) { return; }

		try
		{
			photonView.RPC("RPC_SetResponce", PhotonTargets.All, _pindex, _res);
		}
		catch (Exception e)
		{
			JALTAROLog.E("SendRPC_SetResponce Call Failed : " + e);
		}
	}
	[PunRPC]
	private void RPC_SetResponce(int _pindex, int _res)
	{
		if (stGameStateMultiPuzzle == null) {return;}
		stGameStateMultiPuzzle.SetResponce(_pindex, _res);
	}

    public void SendRPC_SetGameEndFlag(int _pindex, int _winner, MPPuzzleManager.GAMEENDKIND _gameendkind)
    {
        if (!NetworkManager.IsConnected) { return; }

        try
        {
            JALTAROLog.W("SendRPC_SetGameEndFlag ");
            photonView.RPC("RPC_SetGameEndFlag", PhotonTargets.AllBuffered, _pindex, _winner, (int)_gameendkind);
        }
        catch (Exception e)
        {
            JALTAROLog.E("SendRPC_SetGameEndFlag Call Failed : " + e);
        }
    }
    [PunRPC]
    private void RPC_SetGameEndFlag(int _pindex, int _winner, int _gameendkind)
    {
        if (stGameStateMultiPuzzle == null) {return;}
        // _pindex is not used; only the winner and the end kind are passed on.
        stGameStateMultiPuzzle.SetGameEndFlag(_winner, (MPPuzzleManager.GAMEENDKIND)_gameendkind);
    }
    
    public void SendRPC_SetStageLoseFlag(int _pindex, bool _flg)
    {
        if (!NetworkManager.IsConnected) { return; }

        try
        {
            photonView.RPC("RPC_SetStageLoseFlag", PhotonTargets.AllBuffered, _pindex, _flg);
        }
        catch (Exception e)
        {
            JALTAROLog.E("SendRPC_SetStageLoseFlag Call Failed : " + e);
        }
    }
    [PunRPC]
    private void RPC_SetStageLoseFlag(int _pindex, bool _flg)
    {
        if (stGameStateMultiPuzzle == null) {return;}
        // _pindex is ignored here as well; the flag is applied as received.
        stGameStateMultiPuzzle.SetStageLoseFlag(_flg);
    }

    public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Reading must take values in the same order and types as writing: int game state, float
        // time, one float per playerPer slot, then float countdown. Both sides need the same array
        // length for the stream to line up.
        if (stream.isWriting)
        {
            stream.SendNext((int)gamestate);
            stream.SendNext(time);
            for (int i = 0, max = playerPer.Length; i < max; ++i)
            {
                stream.SendNext(playerPer[i]);
            }
            stream.SendNext(countDownTimer);
        }
        else if (stream.isReading)
        {
            gamestate = (GAMESTATE)stream.ReceiveNext();
            time = (float)stream.ReceiveNext();
            for (int i = 0, max = playerPer.Length; i < max; ++i)
            {
                playerPer[i] = (float)stream.ReceiveNext();
            }
            countDownTimer = (float)stream.ReceiveNext();
            // Marks that at least one update from the owner has arrived since the last StageStart
            // or ResetMember.
            isRecieved = true;
        }
    }
    
    public virtual void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        JALTAROLog.I("OnPhotonInstantiate:" + info);
        JALTAROLog.I(info.sender);
        // Needs the object to have been instantiated with at least one data item.
        JALTAROLog.I(photonView.instantiationData[0].ToString());

        if (info.sender != null)
        {
            JALTAROLog.I(string.Format("{0} make NetWorkObject", info.sender.ToStringFull()));
        }
        else
        {
            JALTAROLog.I("Make NetWorkObject");
        }
    }
    
    public GAMESTATE gamestate {get;set;}
    public float time {get;set;}
    public float[] playerPer {get;set;}
    public float countDownTimer {get;set;}
    public bool isRecieved {get;set;}
}
