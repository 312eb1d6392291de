/*
 * Implements IMultiPO without any network traffic: each SendRPC_ method either writes one of this
 * object's own properties, forwards the call to R_MultiBF.stGameStateMultiPuzzle, or does nothing.
 * Awake sets the flags and the network state and allocates the four-slot playerPer array. Start
 * and StageStart then go through ResetMember to restore the per-stage values. Callers read the
 * results back through the public auto-properties at the end of the class.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// マルチBF ダミーマネージャー
/// </summary>
public class R_MultiBFDummy : MonoBehaviour ,IMultiPO {

    private const float NWSTATUS_DISCONNECT_JUDGETIME = 10.0f;
    private const float NWSTATUS_RPC_TIME = 1.0f;

    // Use this for initialization
    void Awake () {
        nwstate = R_MultiBF.NWSTATE.NONE;
        __replyCount = 0;
        refreshRequest = false;
        recieveSyncFlags = false;
        // ResetMember loops over this array, so it has to exist before Start runs. ResetMember
        // only zeroes the existing slots and never resizes them.
        playerPer = new float[4];
        JALTAROLog.W("R_MultiBFDummy Awake 0");
    }
    void Start () {
        ResetMember();
    }

    public void  StageStart() {
        ResetMember();
    }
    /// <summary>
    /// メンバ変数を初期化
    /// </summary>
    public void ResetMember() {
        // Every reset restores a 90-second limit, zeroes all playerPer slots, clears isRecieved
        // and returns gamestate to READY, so no values carry over from one stage to the next.
        time = 90.0f;
        for (int i = 0, j = playerPer.Length; i < j; i++) {
            playerPer[i] = 0.0f;
        }
        countDownTimer = 0.0f;
        gamestate = R_MultiBF.GAMESTATE.READY;
        isRecieved = false;
    }


    void Update () {
    }
    void OnDestroy() {
        JALTAROLog.W("R_MultiBFDummy OnDestroy");
    }

    //===============//
    //  デバッグ用    //
    //===============//
    /// <summary>
    /// ネットワーク状態
    /// </summary>
    public R_MultiBF.NWSTATE nwstate {
        get;
        set;
    }

    public void ResetState() {
        nwstate = R_MultiBF.NWSTATE.NONE;
    }
    public void SendRPC_SendState(R_MultiBF.NWSTATE _nwstate) {
        nwstate = _nwstate;
    }

    /// <summary>
    /// 応答数
    /// </summary>
    private int __replyCount {
        get;set;
    }
    /// <summary>
    /// The count only changes through calls made on this object, such as SendRPC_Reply adding one
    /// and the two reset methods setting it to zero.
    /// </summary>
    public int replyCount {
        get {return __replyCount;}
        set {__replyCount = value;}
    }

    public void ResetReplyCount() {
        replyCount = 0;
    }
    public void SendRPC_ResetReplyCount() {
        replyCount = 0;
    }

    public void SendRPC_Reply() {
        replyCount++;
    }
    public void SendRPC_ClearStatusTime() {}
    /// <summary>
    /// Returns a new empty list on every call, so no player is ever reported as timed out and
    /// callers can iterate the result without a null check.
    /// </summary>
    public List<PhotonPlayer> GetNWStatusTimeOutedPlayerList() {
        List<PhotonPlayer> playerList = new List<PhotonPlayer>();
        return playerList;
    }

    public void NWStatusCheckAndCloseConnection() {}
    
    /// <summary>
    /// リフレッシュ要求フラグ
    /// </summary>
    public bool refreshRequest { 
        get;set;
    }

    public void CheckKickedUpdate() {
    }

    /// <summary>
    /// メソッド名の通り
    /// ルームの通信が終わる時に呼ぶ
    /// </summary>
    public void RemoveRPCs() {}
    /// <summary>
    /// フラグを送る時のRPCを受け取っているときだけ true
    /// </summary>
    public bool recieveSyncFlags {
        get;set;
    }
    public void SendRPC_SetSyncFlag(string _hiveid, int _flags) {

        // 一つのプロセス内で通信用のインスタンスは一つなので送信者のflag変更
        NetworkManager.instance.mpInfoDict[_hiveid].syncFlag = _flags;
        recieveSyncFlags = true;
    }
    public void ClearRecieveSyncFlag() {
        recieveSyncFlags = false;
    }

    /// <summary>
    /// upper is truncated to an int only for the effect display, while the full float is added. For
    /// example, 2.7 shows as 2 but adds 2.7.
    /// </summary>
    public void SendRPC_PerUp(int _pindex, float upper) {

        // 得点演出
        R_MultiBF.stGameStateMultiPuzzle.mMPTopScreen.StartScoreUpEffect( _pindex, (int)upper );
        // 得点アップ (静的クラスだから参照してOK)
        R_MultiBF.stGameStateMultiPuzzle.AddPlayerPer(_pindex, upper);
    }

    public void SendRPC_SyncPer(int _pindex, float _per) {
    }

    public void SendRPC_SetResponceRequest(int _req) {
    }

    public void SendRPC_SetResponce(int _pindex,int _res) {
    }

    /// <summary>
    /// _pindex is not passed on; only the winner and the end kind reach SetGameEndFlag.
    /// </summary>
    public void SendRPC_SetGameEndFlag(
        int _pindex, int _winner, MPPuzzleManager.GAMEENDKIND _gameendkind) {
        // stGameStateMultiPuzzle.SetGameEndFlag
        R_MultiBF.stGameStateMultiPuzzle.SetGameEndFlag(_winner,_gameendkind);
    }

    /// <summary>
    /// As with the end flag, _pindex is dropped and only the flag is forwarded.
    /// </summary>
    public void SendRPC_SetStageLoseFlag(int _pindex, bool _flg) {
        R_MultiBF.stGameStateMultiPuzzle.SetStageLoseFlag(_flg);
    }

    

    
    /// <summary>
    /// ゲーム状態
    /// </summary>
    public R_MultiBF.GAMESTATE gamestate {    //public のが アクセサから配布される
        get;set;
    }
    /// <summary>
    /// ゲーム制限時間
    /// </summary>
    public float time {    //public のが アクセサから配布される
        get;set;
    }
    /// <summary>
    /// 全プレイヤー残り時間　
    /// </summary>
    public float[] playerPer {    //public のが アクセサから配布される
        get;set;
    }
    
    /// <summary>
    /// ゲーム開始カウントダウンタイマー
    /// </summary>
        public float countDownTimer {
        get;set;
    }
    /// <summary>
    /// リザルト：T 自分の回答済み取得フラグ
    /// </summary>
    public bool isRecieved {
        get;set;
    }
}
