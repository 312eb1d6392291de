/*
 * Contract for a networked multiplayer object that exposes its GameObject and shared match state:
 * network status, game state, timers, per-player float values and flags. The SendRPC_ methods send
 * state, reply counts, sync flags, per-player values, responses and game-end or stage-lose flags.
 * Most of them take a player index. Other members clear status times, list PhotonPlayers whose
 * status timed out, and remove RPCs.
 */
using System.Collections.Generic;

/// <summary>
/// 決定NW.
/// </summary>
public interface IMultiPO
{
    UnityEngine.GameObject gameObject { get; }

    void StageStart();

    //メンバー状態リセット.
    void ResetMember();
    /// <summary>
    /// NW同期ステータス.
    /// </summary>
    R_MultiBF.NWSTATE nwstate { get; set; }

    /// <summary>
    /// ステータスリセット.
    /// </summary>
    void ResetState();

    /// <summary>
    /// ステータスセット活性化.
    /// </summary>
    void SendRPC_SendState(R_MultiBF.NWSTATE _nwstate);

	//リプライ関連.
	int replyCount { get; set; }
	void ResetReplyCount();
	void SendRPC_ResetReplyCount();
	void SendRPC_Reply();


    void SendRPC_ClearStatusTime();
    List<PhotonPlayer> GetNWStatusTimeOutedPlayerList();
    void NWStatusCheckAndCloseConnection();
	bool refreshRequest { get; set; }
    void CheckKickedUpdate();
    void RemoveRPCs();
    //同期フラグ領域確保.
	bool recieveSyncFlags { get; set; }
	void SendRPC_SetSyncFlag(string _hiveid,int _flags);

    void ClearRecieveSyncFlag();
    void SendRPC_PerUp(int _pindex, float upper);
    //同期.
    void SendRPC_SyncPer(int _pindex,float _per);
    //レスポンスリクエスト.
    void SendRPC_SetResponceRequest(int _req);
    //レスポンス.
    void SendRPC_SetResponce(int _pindex,int _res);
    /// <summary>
    /// _winner and _gameendkind travel with the sending player's index, so each client can record
    /// how the match ended.
    /// </summary>
    void SendRPC_SetGameEndFlag(int _pindex,int _winner, MPPuzzleManager.GAMEENDKIND _gameendkind);
    //ステージで負けたか？.
    void SendRPC_SetStageLoseFlag(int _pindex, bool _flg);

    R_MultiBF.GAMESTATE gamestate { get; set; }
    float time { get; set; }
    /// <summary>
    /// The per-player float array is exposed as a settable property, so an implementer may replace
    /// the whole array.
    /// </summary>
    float[] playerPer { get; set; }
    float countDownTimer { get; set; }
    bool isRecieved { get; set; }
}
