/*
 * Replaces NetworkManager for the tutorial so that a match runs without Photon. Connection and
 * room methods report success without contacting a server, and each Photon callback only logs.
 * SetUpTutorialPhotonPlayers builds three local PhotonPlayers (two fixed opponents plus the real
 * player). Each carries a serialized MultiPlayerInfo in custom property "0", and the method then
 * fills mpInfoDict from those properties. Awake registers the object as the persistent
 * NetworkManager.instance; SelfKill and DisconnectPhotonCloud tear down that state.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;


public class NetworkManagerDummy : NetworkManager
{
	/// <summary>
	/// This is both the size of the player array and the live player count reported, whatever the
	/// array holds.
	/// </summary>
	public const int TUTORIAL_PLAYERS_NUM = 3;

	// ダミープレイヤー 0
	public const string DUMMY0_NICKNAMEKEY = "ME Tut Dummy Nickname0";
	/// <summary>
	/// Only the HiveID and nickname constants are read by this class when building players; the
	/// serialized level, index and rank values come from the MultiPlayerInfo tutorial presets,
	/// which carry the same numbers.
	/// </summary>
	public const string DUMMY0_HIVEID = "1fffffffffffffff";
	public const int DUMMY0_LEVEL = 1;
	public const int DUMMY0_CHARACTERINDEX = 1;
	public const int DUMMY0_WOODSTOCKINDEX = 2;
	public const int DUMMY0_MATCH_RANK = 1;
	public const int DUMMY0_RANKING_RANK = 0;

	// ダミープレイヤー 1
	public const string DUMMY1_NICKNAMEKEY = "ME Tut Dummy Nickname1";
	public const string DUMMY1_HIVEID = "1ffffffffffffffe";
	public const int DUMMY1_LEVEL = 1;
	public const int DUMMY1_CHARACTERINDEX = 2;
	public const int DUMMY1_WOODSTOCKINDEX = 3;
	public const int DUMMY1_MATCH_RANK = 1;
	public const int DUMMY1_RANKING_RANK = 0;

	/// <summary>
	/// The array holds three nulls until SetUpTutorialPhotonPlayers replaces it.
	/// </summary>
	PhotonPlayer[] dummyPlayerList = new PhotonPlayer[TUTORIAL_PLAYERS_NUM];

	public NetworkManagerDummy ()
	{
	}

	/// <summary>
	/// Phonton ConnectionをClose
	/// </summary>
	public override bool CloseConnection (PhotonPlayer _pp)
	{
		// ダミーなので何もせずtrue
		return true;
	}

	/// <summary>
	/// Phonton ConnectionをClose
	/// </summary>
	public override bool CloseConnectionFromID (int _pid)
	{
		// isMasterClient always returns false in this class, so this loop is skipped and the
		// method returns false.
		if (isMasterClient) {
			foreach (PhotonPlayer pp in playerList) {
				if (pp.ID == _pid) {
					return CloseConnection (pp);
				}
			}
		}
		// ダミーなのでfalse
		return false;
	}

	public override PhotonPlayer[] playerList {
		get {
			// The array is returned directly, so callers see its null slots before setup.
			return dummyPlayerList;
		}
	}

	public override int GetLivePlayerCount ()
	{
		return TUTORIAL_PLAYERS_NUM;
	}



	public override Room room {
		get {
			// チュートリアルで使用されない為、null
			return null;
		}
	}

	// チュートリアルで使用されない
	public override RoomInfo[] GetRoomList ()
	{
		return null;
	}

	// チュートリアルで使用されない為、HAVEROOMを決め打ち
	public override int countOfRooms {
		get {
			return 1;
		}
	}

	public override bool isMasterClient {
		get {
			return false;
		}
	}
		

	//===================================================================================================
	//ゲーム進行に必要な関数群
	//===================================================================================================
	//ジャンプしてリザルトへ上等的なことしたいとき
	public override void SelfKill ()
	{
		JALTAROLog.W ("NetworkManagerDummy SelfKill");
		// If no manager is registered there is nothing to tear down.
		if (NetworkManager.instance != null) {
			DisconnectPhotonCloud ();
			//作成してたら消す(チュートリアル用ダミー)
			if (GameMain.mR_MultiBF is R_MultiBFDummy) 		
			{
				// The tutorial battle field object is removed only when it is the tutorial type;
				// any other type is left alone.
				SDGraphics.SafeDestroy (GameMain.mR_MultiBF.gameObject);
				GameMain.mR_MultiBF = null;
			}
			// Unity runs Destroy at the end of the frame, where OnDestroy clears
			// PhotonManualConnecting. The instance is cleared immediately afterward, so a later
			// Awake can register a new manager.
			Destroy (gameObject);
			//このクラスのFlagフラグだけ初期化する
			NetworkManager.instance = null;
		}
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	public override void OnDestroy ()
	{
		Server.PhotonManualConnecting = false;
	}

	/// <summary>
	/// Awake this instance.
	/// シーンチェンジでは 破棄されない
	/// </summary>
	protected override void Awake ()
	{
		// A second manager destroys itself and leaves the existing instance in place.
		if (NetworkManager.instance != null) {
			Destroy (gameObject);
			return;
		}
		// The player info dictionary is created here and is filled by SetUpTutorialPhotonPlayers
		// and emptied by ClearMPInfo.
		mpInfoDict = new Dictionary<string, MultiPlayerInfo> ();
		NetworkManager.instance = this;
		DontDestroyOnLoad (gameObject);
	}

	protected override void Start ()
	{
	}

	protected override void Update ()
	{
	}

	/// <summary>
	/// ダミーなので接続せずtrue
	/// </summary>
	public override bool ConnectPhotonCloud (bool isAutoJoinLobby = true)
	{
		return true;
	}

	/// <summary>
	/// 切断扱いにしてプレイヤー情報をクリアする
	/// </summary>
	public override void DisconnectPhotonCloud ()
	{
		JALTAROLog.W ("NetworkManagerDummy DisconnectPhotonCloud");
		// The manual-connecting flag is cleared and the player info is dropped, with no network
		// call.
		Server.PhotonManualConnecting = false;
		ClearMPInfo ();
	}

	public override GameObject CreatePhotonViewObject (Res.PREFAB _type, bool isScene)
	{
		return null;
	}

	public override void DestroyPhotonViewObject (GameObject _go)
	{
	}

	public override bool CreateRoom (Player _player, IStageData _sd, float _latitude, float _longitude, DateTime _now)
	{
		return true;
	}

	public override bool JoinRoom (NetworkManager.ROOMDATA _rd)
	{
		// Only the joined flag changes, which LeaveRoom sets back to false.
		isJoinRoom = true;
		return true;
	}

	public override bool ReJoinLastRoom ()
	{
		return true;
	}

	public override void CloseRoom ()
	{
	}

	public override void InvisibleRoom ()
	{
	}

	public override bool LeaveRoom ()
	{
		ClearMPInfo ();
		isJoinRoom = false;
		return true;
	}

	public override void CheckConnectAndRejoin ()
	{
	}

	protected override void OnApplicationPause (bool pauseStatus)
	{
	}

	/// <summary>
	/// チュートリアル用ダミールームの文字列
	/// </summary>
	public override string TutorialDummyRoomDataString (IStageData _sd)
	{
		return TutorialDummyRoomDataStringByNumber (_sd.StageNumber);
	}

	/// <summary>
	/// チュートリアル用ダミールームの文字列(ステージ番号指定)
	/// </summary>
	public override string TutorialDummyRoomDataStringByNumber (int _stageNumber)
	{
		// The room is described as if the first tutorial opponent owned it, with booster kind 0
		// and the requested stage.
		NetworkManager.ROOMDATA rd = new NetworkManager.ROOMDATA ();
		rd.nickname = Localization.Get (DUMMY0_NICKNAMEKEY);
		rd.hiveid = DUMMY0_HIVEID;
		rd.characterIndex = DUMMY0_CHARACTERINDEX;
		rd.stageIndex = _stageNumber;
		rd.mBoosterKind = 0;
		// The current tick count is stored, so each call returns a different string.
		rd.mBirthTimeTick = DateTime.Now.Ticks;
		return rd.Serialize ();
	}

	public override ExitGames.Client.Photon.Hashtable TutorialDummyRoomHashTable (IStageData _sd)
	{
		return null;
	}

	public override ExitGames.Client.Photon.Hashtable TutorialDummyRoomHashTableAverageVictoryPoint (IStageData _sd)
	{
		return null;
	}

	// チュートリアルの対戦相手は設定しておく
	public override void SetUpTutorialPhotonPlayers (Player _player, int _rank)
	{
		// ※ホストを決めるのは"actorID"の値で変わります。'actorID'が一番小さいユーザーがホストになります。		

		int id = 1;//ActorID用事前宣言
		// Across the three players, id runs from 1 to 3, p from 0 to 2 and d from 0 to 1.
		int p = 0;//dummyPlayerList用事前宣言
		int d = 0;//character or woodStock index用事前宣言
		//1人目(ダミー)
		dummyPlayerList = new PhotonPlayer[TUTORIAL_PLAYERS_NUM];
		// The first opponent gets actor ID 1, the lowest of the three.
		PhotonPlayer _PP = new PhotonPlayer (false, id, Localization.Get (DUMMY0_NICKNAMEKEY));
		SetHiveID (_PP, DUMMY0_HIVEID);
		// SetHiveID must run first, because the MultiPlayerInfo constructor reads the HiveID back
		// from the PhotonPlayer.
		_PP.SetCustomProperties (
		new ExitGames.Client.Photon.Hashtable () { 
				{ "0", new MultiPlayerInfo (_PP, d).Serialize () }
			}
		);
		dummyPlayerList [p] = _PP;
		++id;
		++p;
		++d;

		//2人目(ダミー)
		_PP = new PhotonPlayer (false, id, Localization.Get (DUMMY1_NICKNAMEKEY));
		SetHiveID (_PP, DUMMY1_HIVEID);
		_PP.SetCustomProperties (
		new ExitGames.Client.Photon.Hashtable () { 
				{ "0", new MultiPlayerInfo (_PP, d).Serialize () }
			}
		);
		dummyPlayerList [p] = _PP;
		++id;
		++p;
		++d;

		//本体
		_PP = new PhotonPlayer (true, id, _player.MPNickName);
		// The real player is created as the local player with actor ID 3.
		SetHiveID (_PP, _player.HiveId);
		// match_rank comes from the player's average victory point rank, and ranking_rank comes
		// from the _rank argument.
		_PP.SetCustomProperties (
		new ExitGames.Client.Photon.Hashtable () { 
				{ "0", new MultiPlayerInfo (
						_player,
						SingletonMonoBehaviour<GameMain>.Instance.mPlayer.GetMultiPlayAverageVictoryPointRank (GameMain.GetMPProfile ().AVE_MATCHNUM),
						_rank).Serialize ()
				}
			}
		);
		dummyPlayerList [p] = _PP;
		++id;
		++p;

		//mpInfoDictのセットアップ
		for (int i = 0; i < playerList.Length; ++i) {			
			PhotonPlayer _pp = playerList [i];
			if (_pp == null) {
				JALTAROLog.E ("p== null ERROR");
				continue;
			}
			// Each entry is rebuilt by parsing property "0" again, so the dictionary holds what
			// survived serialization, keyed by actor ID.
			SetMpInfo (_pp.ID, new MultiPlayerInfo (_pp));
		}
	}

	public override void OnPhotonMaxCccuReached ()
	{
		// This callback and all the following ones only write a warning log, since no Photon
		// events occur in the tutorial.
		JALTAROLog.W ("NetworkManagerDummy : OnPhotonMaxCccuReached");
	}

	/// <summary>
	/// マスターサーバとの接続
	/// </summary>
	public override void OnConnectedToPhoton ()
	{
		JALTAROLog.W ("NetworkManagerDummy : OnConnectedToPhoton");
	}

	/// <summary>
	/// マスターサーバへの接続完了
	/// </summary>
	public override void OnConnectedToMaster ()
	{
		JALTAROLog.W ("NetworkManagerDummy : OnConnectedToMaster");
	}

	/// <summary>
	/// ルーム作成成功
	/// </summary>
	public override void OnCreatedRoom ()
	{
		JALTAROLog.W ("NetworkManagerDummy : OnCreatedRoom");
	}

	/// <summary>
	/// ロビーに入れるようになった時
	/// </summary>
	public override void OnJoinedLobby ()
	{
		JALTAROLog.W ("NetworkManagerDummy : OnJoinedLobby");
	}

	/// <summary>
	/// ロビー退出時
	/// </summary>
	public override void OnLeftLobby ()
	{
		JALTAROLog.W ("NetworkManagerDummy : OnLeftLobby");
	}

	/// <summary>
	/// ルーム作成失敗
	/// </summary>
	public override void OnPhotonCreateRoomFailed (object[] codeAndMsg)
	{
		JALTAROLog.W ("NetworkManagerDummy : OnPhotonCreateRoomFailed");
	}


	/// <summary>
	/// ルームへ入室
	/// </summary>
	public override void OnJoinedRoom ()
	{
		JALTAROLog.W ("NetworkManagerDummy : OnJoinedRoom");
	}

	/// <summary>
	/// ルーム退室時
	/// </summary>
	public override void OnLeftRoom ()
	{
		JALTAROLog.W ("NetworkManagerDummy : OnLeftRoom");
	}

	/// <summary>
	/// ルーム入室失敗
	/// </summary>
	public override void OnPhotonRandomJoinFailed ()
	{
		JALTAROLog.W ("NetworkManagerDummy : OnPhotonRandomJoinFailed");
	}

	/// <summary>
	/// ルーム入室失敗 通常の場合
	/// </summary>
	public override void OnPhotonJoinRoomFailed (object[] codeAndMsg)
	{
		JALTAROLog.W ("NetworkManagerDummy : OnPhotonJoinRoomFailed");
	}

	/// <summary>
	/// 切断された時
	/// </summary>
	public override void OnDisconnectedFromPhoton ()
	{
		JALTAROLog.W ("NetworkManagerDummy : OnDisconnectedFromPhoton");
	}

	/// <summary>
	/// 接続失敗
	/// </summary>
	public override void OnFailedToConnectToPhoton ()
	{
		JALTAROLog.W ("NetworkManagerDummy : OnFailedToConnectToPhoton");
	}

	/// <summary>
	/// 接続が失われた時
	/// </summary>
	public override void OnConnectionFail ()
	{
		JALTAROLog.W ("NetworkManagerDummy : OnConnectionFail");
	}

	/// <summary>
	/// プレイヤーのルーム入室通知
	/// </summary>
	public override void OnPhotonPlayerConnected (PhotonPlayer pp)
	{
		JALTAROLog.W ("NetworkManagerDummy : OnPhotonPlayerConnected");
	}

	/// <summary>
	/// プレイヤーのルーム退室（退場）通知
	/// </summary>
	public override void OnPhotonPlayerDisconnected (PhotonPlayer player)
	{
		JALTAROLog.W ("NetworkManagerDummy : OnPhotonPlayerDisconnected");
	}

	/// <summary>
	/// プレイヤーの属性変更時に通知
	/// </summary>
	public override void OnPhotonPlayerPropertiesChanged (object[] playerAndUpdatedProps)
	{
		JALTAROLog.W ("NetworkManagerDummy : OnPhotonPlayerPropertiesChanged");
	}

	/// <summary>
	/// ルームの属性変更時に通知
	/// </summary>
	public override void OnPhotonCustomRoomPropertiesChanged (ExitGames.Client.Photon.Hashtable propertiesThatChanged)
	{
		JALTAROLog.W ("NetworkManagerDummy : OnPhotonCustomRoomPropertiesChanged");
	}

	/// <summary>
	/// Called when the current Master Client  has left the room.
	/// </summary>
	public override void OnMasterClientSwitched (PhotonPlayer newMasterClient)
	{
		JALTAROLog.W ("NetworkManagerDummy : OnMasterClientSwitched");
	}
}
