/*
 * Load test that keeps opening a multiplayer room on Photon, holds it for a random time,
 * disconnects and starts over. Update runs a state machine whose states are a base constant in the
 * high bits plus a 0x1000 or 0x2000 sub-step. The Photon callbacks only log and raise flags in
 * photonCallbackFlags, which the waiting states read and clear to move on or drop into the error
 * state. Each cycle picks a new random identity and stage, and the camera background shows
 * progress: blue while joining, green in a room, gray after leaving, red on error. OnGUI draws
 * rooms, the player and a log kept only for the object set through SetTarget.
 */
using System;
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// マルチの多重接続テスト
/// </summary>
public class TestManyRoom : MonoBehaviour
{
	public enum DebugGroup
	{
		State,

		_Size
	};

	/// <summary>
	/// Bases sit at bit 20 and above, so sub-steps added in the low bits never collide:
	/// STATE_LOBBY_JOIN is 0x300000 and its wait step 0x301000; STATE_OK is 0x6F000000 and
	/// STATE_ERROR 0x7F000000, still below int.MaxValue after adding 0x1000.
	/// </summary>
	private const int STATE_LOBBY_JOIN	= 0x003 << 20;
	private const int STATE_ROOM_CREATE	= 0x004 << 20;
	private const int STATE_OK			= 0x6F0 << 20;
	private const int STATE_ERROR		= 0x7F0 << 20;

	public bool				ROOM_VISIBLE		= true;
	public bool				DISPLAY_GUI			= true;

	/// <summary>
	/// Seconds spent in the error state before rejoining, base plus a random extra: 10 to 15 s with
	/// these defaults.
	/// </summary>
	public float			RETRY_BASETIME		= 10.0f;
	public float			RETRY_RANDOMTIME_RANGE	= 5.0f;

	/// <summary>
	/// Time held in a created room before disconnecting: 10 to 50 s with these defaults.
	/// </summary>
	public float			LEAVEROOM_BASETIME	= 10.0f;
	public float			LEAVEROOM_RANDOMTIME_RANGE	= 40.0f;

	/// <summary>
	/// Pause after disconnecting before the next join: 3 to 8 s with these defaults.
	/// </summary>
	public float			LEAVEROOM_AFTERTIME	= 3.0f;
	public float			LEAVEROOM_AFTERRANDOMTIME_RANGE	= 5.0f;

	/// <summary>
	/// A roll from 0 to 1 at or above this value hides the created room, so 0.5 hides about half of
	/// them.
	/// </summary>
	public float			VISIBLE_RATE		= 0.5f;

	public float			LATITUDE_MIN		= +34.587997f;
	public float			LATITUDE_MAX		= +35.008630f;
	public float			LONGITUDE_MIN		= +135.46829f;
	public float			LONGITUDE_MAX		= +135.95856f;

	public const	string	TESTROOMNAME		= "TESTMANYROOM";
	public const	string	TESTROOMNAME_VISBLE	= "TESTMR";

	/// <summary>
	/// 0 is the one-time setup state; every other value is one of the constants above, possibly
	/// plus a sub-step.
	/// </summary>
	private int				gamestate			= 0;
	/// <summary>
	/// new hides the camera member inherited from Component; the field is filled in state 0 and
	/// used for the coloured background.
	/// </summary>
	private new Camera		camera				= null;
	private string			nickname			= string.Empty;
	private string			hiveid				= string.Empty;
	private int				level				= 1;
	private int				characterIndex		= 0;
	private int				woodstockIndex		= 0;
	private int				stageindex			= 3030;
	private float			avepoint			= 0;
	private float			mTime;
	public GameObject		target				= null;
	public int				targetGameState		= 0;

	// コールバック
	private PhotonNetworkingMessageFlags photonCallbackFlags = new PhotonNetworkingMessageFlags();

	/// <summary>
	/// 壱、初期化
	/// </summary>
	private void Start()
	{
		// Keeps Update and the network running while the window has no focus, so several instances
		// can cycle side by side.
		Application.runInBackground = true;
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		switch(gamestate)
		{
		// 0：初期化
		case 0:
			// Needs a scene object named "Camera"; the lookup happens once, before the first join.
			camera = GameObject.Find("Camera").GetComponent<Camera>();
			gamestate = STATE_LOBBY_JOIN;
			break;

		// ロビー参加
		case STATE_LOBBY_JOIN:
			camera.backgroundColor = Color.blue;
			// ManualConnecting is set before connecting and reset to false on every failure path
			// below.
			Server.ManualConnecting = true;

			NetworkManager.CreateInstance(false);
			// A false return means the connection could not start, so the test disconnects and
			// waits in the error state before retrying.
			if (NetworkManager.instance.ConnectPhotonCloud(true) == false)
			{
				Server.ManualConnecting = false;
				NetworkManager.instance.DisconnectPhotonCloud();
				gamestate = STATE_ERROR;
			}
			else
			{
				// avepoint is a random float from 0 to 90, used in the visible nickname and as the
				// AVEVPOINT room property.
				avepoint = UnityEngine.Random.Range(0, 90f);
				if (ROOM_VISIBLE == false)
				{
					// With ROOM_VISIBLE off every instance shares one fixed nickname; otherwise
					// TESTMR is followed by avepoint, e.g. TESTMR42.5.
					nickname = TESTROOMNAME;
				}
				else
				{
					nickname = TESTROOMNAME_VISBLE + avepoint;
				}
				// The tick count makes the id differ from one attempt to the next.
				hiveid = "TMR" + DateTime.Now.Ticks;
				level = 1;
				// Unity's integer Random.Range leaves out the maximum: indices 0..9 and stages
				// 3030..3040.
				characterIndex = UnityEngine.Random.Range(0, 10);
				woodstockIndex = UnityEngine.Random.Range(0, 10);
				stageindex = UnityEngine.Random.Range(3030, 3040 + 1);

				NetworkManager.instance.playerName = nickname;

				// ルームリストで参照したい値
				NetworkManager.SetHiveID(NetworkManager.instance.player, hiveid);

				SetupMyPhotonPlayer();

				// ルーム一覧で参照したい値
				MultiPlayerInfo mpInfo = new MultiPlayerInfo();
				mpInfo.HiveID = hiveid;
				mpInfo.NickName = nickname;
				mpInfo.level = level;
				mpInfo.characterIndex = characterIndex;
				mpInfo.woodstockIndex = woodstockIndex;
				ExitGames.Client.Photon.Hashtable hashtable = new ExitGames.Client.Photon.Hashtable();
				// The serialized player info goes under the key "0" in the local player's custom
				// properties.
				hashtable.Add("0", mpInfo.Serialize());
				NetworkManager.instance.player.SetCustomProperties(hashtable);

				// Connection has started; the next state waits for the lobby join or a failure
				// callback.
				gamestate = STATE_LOBBY_JOIN + 0x1000;
			}
			break;

		// Photon接続確認
		case STATE_LOBBY_JOIN + 0x1000:
			// Waits frame by frame; nothing changes until the lobby join or one of the two failure
			// callbacks has raised its flag.
			if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnJoinedLobby) == true)
			{
				photonCallbackFlags.Set(PhotonNetworkingMessage.OnJoinedLobby, false);
				gamestate = STATE_ROOM_CREATE;
			}
			else
			{
				bool cflg = false;
				if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnPhotonMaxCccuReached) == true)
				{
					photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonMaxCccuReached, false);
					cflg = true;
				}
				if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnFailedToConnectToPhoton) == true)
				{
					photonCallbackFlags.Set(PhotonNetworkingMessage.OnFailedToConnectToPhoton, false);
					cflg = true;
				}
				// Reaching the user cap and failing to connect are handled the same way:
				// disconnect and retry after the error delay.
				if (cflg == true)
				{
					Server.ManualConnecting = false;
					NetworkManager.instance.DisconnectPhotonCloud();
					gamestate = STATE_ERROR;
				}
			}
			break;

		// ルーム作成
		case STATE_ROOM_CREATE:
			{
				NetworkManager.ROOMDATA roomdata = new NetworkManager.ROOMDATA();
				roomdata.nickname			= nickname;
				roomdata.hiveid				= hiveid;
				roomdata.characterIndex		= characterIndex;
				roomdata.stageIndex			= stageindex;
				roomdata.mBoosterKind		= (int)Def.BOOSTER_KIND.NONE;
				roomdata.mBirthTimeTick		= DateTime.Now.Ticks;
				// The serialized room data string becomes the room name passed to CreateRoom.
				string jsontxt				= roomdata.Serialize();

				RoomOptions option = new RoomOptions() { maxPlayers=4 };
				option.customRoomProperties = new ExitGames.Client.Photon.Hashtable();
				option.customRoomProperties.Add("HIVEID",		hiveid);
				option.customRoomProperties.Add("STAGENUMBER",	stageindex);
				option.customRoomProperties.Add("AVEVPOINT",	avepoint);

				// Only the listed keys go out with the lobby room list, so the three properties
				// above can be seen before joining; the names must match the keys added.
				option.customRoomPropertiesForLobby = new string[] { "HIVEID", "STAGENUMBER", "AVEVPOINT" };
				// The result comes later through OnJoinedRoom or a failure callback, which the
				// next state watches.
				PhotonNetwork.CreateRoom(jsontxt, option, null);

				gamestate = STATE_ROOM_CREATE + 0x1000;
			}
			break;

		// ルーム作成確認
		case STATE_ROOM_CREATE + 0x1000:
			if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnJoinedRoom) == true)
			{
				photonCallbackFlags.Set(PhotonNetworkingMessage.OnJoinedRoom, false);

				// ボーナスルームを生成する
				GameObject bf = NetworkManager.instance.CreatePhotonViewObject(Res.PREFAB.MULTIBF, true);
				// The created object's R_MultiBF component is stored in GameMain and set to READY,
				// which OnGUI then shows as BFSTATE.
				GameMain.mR_MultiBF = bf.GetComponent(typeof(R_MultiBF)) as R_MultiBF;
				GameMain.mR_MultiBF.gamestate	= R_MultiBF.GAMESTATE.READY;
				float roll = UnityEngine.Random.Range(0f, 1f);
				// Example with VISIBLE_RATE 0.5: a roll of 0.7 hides the room, while 0.3 leaves it
				// listed.
				if (roll >= VISIBLE_RATE)
				{
					NetworkManager.instance.room.visible = false;
				}

				gamestate = STATE_OK;
			}
			else
			{
				bool cflg = false;
				if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnPhotonCreateRoomFailed) == true)
				{
					photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonCreateRoomFailed, false);
					cflg = true;
				}
				if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnConnectionFail) == true)
				{
					photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectionFail, false);
					cflg = true;
				}

				// 失敗
				if (cflg == true)
				{
					Server.ManualConnecting = false;
					NetworkManager.instance.DisconnectPhotonCloud();
					gamestate = STATE_ERROR;
				}
			}
			break;

		// OK
		case STATE_OK:
			camera.backgroundColor = Color.green;
			// With the defaults the room is held for 10 to 50 s.
			mTime = LEAVEROOM_BASETIME + UnityEngine.Random.Range(0, LEAVEROOM_RANDOMTIME_RANGE);

			gamestate = STATE_OK + 0x1000;
			break;

		case STATE_OK + 0x1000:
			mTime -= Time.deltaTime;
			if (mTime <= 0)
			{
				// Disconnecting leaves the room; the gray wait then leads back to
				// STATE_LOBBY_JOIN, which reconnects with a new identity.
				NetworkManager.instance.DisconnectPhotonCloud();

				camera.backgroundColor = Color.gray;
				mTime = LEAVEROOM_AFTERTIME + UnityEngine.Random.Range(0, LEAVEROOM_AFTERRANDOMTIME_RANGE);

				gamestate = STATE_OK + 0x2000;
			}
			break;

		case STATE_OK + 0x2000:
			mTime -= Time.deltaTime;
			if (mTime <= 0)
			{
				gamestate = STATE_LOBBY_JOIN;
			}
			break;


		// ERROR
		case STATE_ERROR:
			camera.backgroundColor = Color.red;
			// Retry delay of 10 to 15 s with the defaults, counted down in the next state.
			mTime = RETRY_BASETIME + UnityEngine.Random.Range(0, RETRY_RANDOMTIME_RANGE);

			gamestate = STATE_ERROR + 0x1000;
			break;

		case STATE_ERROR + 0x1000:
			mTime -= Time.deltaTime;
			if (mTime <= 0)
			{
				// After the delay the whole join sequence starts again from the lobby.
				gamestate = STATE_LOBBY_JOIN;
			}
			break;
		}
	}

	/// <summary>
	/// 自分のPhoton関連の初期設定
	/// </summary>
	protected void SetupMyPhotonPlayer()
	{
		// ブースターの番号情報プロパティ
		NetworkManager.SetPUBooster(NetworkManager.instance.player, (int)Def.BOOSTER_KIND.NONE);
	}

	/// <summary>
	/// PhotonMaxCccu 到達
	/// </summary>
	public virtual void OnPhotonMaxCccuReached()
	{
		// The flag is read by the lobby wait state and treated as a failure.
		AddDebugMessage(DebugGroup.State, "[PUN CB]OnPhotonMaxCccuReached");
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonMaxCccuReached, true);
	}

	/// <summary>
	/// Photonクラウド 接続完了
	/// </summary>
	public virtual void OnConnectedToPhoton()
	{
		AddDebugMessage(DebugGroup.State, "[PUN CB]OnConnectedToPhoton");
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectedToPhoton, true);
	}

	/// <summary>
	/// Photonマスターサーバー 接続
	/// </summary>
	public virtual void OnConnectedToMaster()
	{
		AddDebugMessage(DebugGroup.State, "[PUN CB]OnConnectedToMaster");
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectedToMaster, true);
	}

	/// <summary>
	/// Photonルーム 作成完了
	/// </summary>
	public virtual void OnCreatedRoom()
	{
		AddDebugMessage(DebugGroup.State, "[PUN CB]OnCreatedRoom");
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnCreatedRoom, true);
	}

	/// <summary>
	/// Photonロビー参加
	/// </summary>
	public virtual void OnJoinedLobby()
	{
		AddDebugMessage(DebugGroup.State, "[PUN CB]OnJoinedLobby");
		// Read and cleared by the lobby wait state to move on to room creation.
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnJoinedLobby, true);
	}

	/// <summary>
	/// Photonロビー退室
	/// </summary>
	public virtual void OnLeftLobby()
	{
		AddDebugMessage(DebugGroup.State, "[PUN CB]OnLeftLobby");
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnLeftLobby, true);
	}

	/// <summary>
	/// Photonルーム作成失敗
	/// </summary>
	public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg)
	{
		int			ercode	= -1;
		string		ermsg	= "NONE";
		// With no arguments the log shows code -1 and NONE; otherwise the code comes from the
		// first element and the message from the second.
		if (codeAndMsg != null && 0 < codeAndMsg.Length)
		{
			ercode = int.Parse(codeAndMsg[0].ToString());
			ermsg  = codeAndMsg[1].ToString();
		}
		AddDebugMessage(DebugGroup.State, "[PUN CB][" + ercode.ToString() + "]OnPhotonCreateRoomFailed(" + ermsg + ")");
		// The room wait state treats this flag as a failure and goes to the error state.
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonCreateRoomFailed, true);
	}

	/// <summary>
	/// Photonルーム参加
	/// </summary>
	public virtual void OnJoinedRoom()
	{
		AddDebugMessage(DebugGroup.State, "[PUN CB]OnJoinedRoom");
		// Read and cleared by the room wait state, which then sets up the room and moves to
		// STATE_OK.
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnJoinedRoom, true);
	}

	/// <summary>
	/// Photonルーム退室
	/// </summary>
	public virtual void OnLeftRoom()
	{
		AddDebugMessage(DebugGroup.State, "[PUN CB]OnLeftRoom");
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnLeftRoom, true);
	}

	/// <summary>
	/// Photonルーム参加失敗
	/// </summary>
	public virtual void OnPhotonRandomJoinFailed()
	{
		AddDebugMessage(DebugGroup.State, "[PUN CB]OnPhotonRandomJoinFailed");
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonRandomJoinFailed, true);
	}

	/// <summary>
	/// Photonルーム参加ロード失敗
	/// </summary>
	public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
		AddDebugMessage(DebugGroup.State, "[PUN CB]OnPhotonJoinRoomFailed");
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonJoinRoomFailed, true);
	}

	/// <summary>
	/// Photon接続全解除
	/// </summary>
	public virtual void OnDisconnectedFromPhoton()
	{
		AddDebugMessage(DebugGroup.State, "[PUN CB]OnDisconnectedFromPhoton");
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnDisconnectedFromPhoton, true);
	}

	/// <summary>
	/// Photon接続失敗
	/// </summary>
	public virtual void OnFailedToConnectToPhoton()
	{
		AddDebugMessage(DebugGroup.State, "[PUN CB]OnFailedToConnectToPhoton");
		// The lobby wait state treats this flag as a failure.
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnFailedToConnectToPhoton, true);
	}

	/// <summary>
	/// Photon接続失敗
	/// </summary>
	public virtual void OnConnectionFail()
	{
		AddDebugMessage(DebugGroup.State, "[PUN CB]OnConnectionFail");
		// The room wait state treats this flag as a failure.
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectionFail, true);
	}

	/// <summary>
	/// Photonプレイヤー 接続
	/// </summary>
	public virtual void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		AddDebugMessage(DebugGroup.State, "[PUN CB]OnPhotonPlayerConnected");
		// The full player description is logged on a second line.
		AddDebugMessage(DebugGroup.State, ">>>>> " + player.ToStringFull());
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonPlayerConnected, true);
	}

	/// <summary>
	/// Photonプレイヤー 切断
	/// </summary>
	public virtual void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		AddDebugMessage(DebugGroup.State, "[PUN CB]OnPhotonPlayerDisconnected");
		AddDebugMessage(DebugGroup.State, ">>>>> " + player.ToStringFull());
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonPlayerDisconnected, true);
	}

	/// <summary>
	/// Photonプレイヤー プロパティ変更
	/// </summary>
	public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
	{
		AddDebugMessage(DebugGroup.State, "[PUN CB]OnPhotonCustomRoomPropertiesChanged");
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonPlayerPropertiesChanged, true);
	}

	/// <summary>
	/// Photonルーム プロパティ変更
	/// </summary>
	public virtual void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
	{
		AddDebugMessage(DebugGroup.State, "[PUN CB]OnPhotonCustomRoomPropertiesChanged");
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonCustomRoomPropertiesChanged, true);
	}

	/// <summary>
	/// Photonマスタークライアント スイッチ
	/// </summary>
	public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{
		AddDebugMessage(DebugGroup.State, "[PUN CB]OnMasterClientSwitched");
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnMasterClientSwitched, true);
	}


#region -recordPlayer-
	public void SetTarget(GameObject _go)
	{
		// Passing this component's own gameObject turns its log on; targetGameState is reset along
		// with it.
		target = _go;
		targetGameState = 0;
	}
	public void ReleaseTarget(GameObject _go)
	{
		target = null;
		targetGameState = 0;
	}
#endregion

#region -DEBUG-

	private Dictionary<DebugGroup,StringBuilder> debugMessages = new Dictionary<DebugGroup,StringBuilder>();

	private void AddDebugMessage(DebugGroup _grp, string _txt)
	{
		AddDebugMessage(gameObject, _grp, _txt);
	}

	public void AddDebugMessage(GameObject _go, DebugGroup group, string msg)
	{
		// Messages are kept only when the given object is the current target by reference; with no
		// target nothing is recorded.
		if (ReferenceEquals(target, _go) == false)
		{
			return;
		}

		if(!debugMessages.ContainsKey(group)) {
			// One builder per group is created on the first message, starting at 1024 characters
			// and growing as needed.
			debugMessages.Add(group, new StringBuilder(1024));
		}

		StringBuilder sb = debugMessages[group];
		// Each line starts with a bracketed time of hours, minutes, seconds and seven fractional
		// digits, then a tab.
		sb.Append("[" + DateTime.Now.ToString("HH:mm:ss.fffffff") + "]\t");
		sb.Append(msg + "\n");
	}

	private string GetDebugMessage(DebugGroup group)
	{
		// A group that has never been logged gives an empty string.
		return debugMessages.ContainsKey(group) ? debugMessages[group].ToString() : string.Empty;
	}

	private void ClearDebugMessage(DebugGroup group)
	{
		if(debugMessages.ContainsKey(group)) {
			// Empties the builder but keeps it in the dictionary for later messages.
			debugMessages[group].Remove(0, debugMessages[group].Length);
		}
	}

	/// <summary>
	/// The scroll offset is kept across frames so the log view does not jump back; index 0 belongs
	/// to the State log.
	/// </summary>
	private Vector2[] scrollPosition = new Vector2[1];
	/// <summary>
	/// GUI描画
	/// </summary>
	private void OnGUI()
	{
		if (DISPLAY_GUI == false)
		{
			return;
		}

		// Every Begin call is matched by an End call in the same pass, since GUILayout needs the
		// pairs balanced; any new early return must come before this line.
		GUILayout.BeginVertical();
		GUILayout.Label(string.Empty);
		GUILayout.BeginHorizontal();
		if (target == null)
		{
			string txt = "Target is NULL !!!!!!!!!";
			GUILayout.Box(txt);
		}
		else
		{
			string txt = "Game State:";
			string txt2 = "";
			if (GameMain.mR_MultiBF != null) {
				txt2 = "" + GameMain.mR_MultiBF.gamestate;
			}
			// The target state is printed in hexadecimal, followed by the bonus room state if one
			// exists.
			GUILayout.Box(txt + target.name + ":" + targetGameState.ToString("X") + " : BFSTATE " + txt2);
		}
		GUILayout.EndHorizontal();
		// The room list and current-room box are skipped when the instance is the
		// NetworkManagerDummy type.
		if (NetworkManager.instance != null && (NetworkManager.instance is NetworkManagerDummy) == false)
		{
			RoomInfo[] rooms = NetworkManager.instance.GetRoomList();
			GUILayout.BeginVertical();
			GUILayout.Box("Room Count:" + rooms.Length);
			foreach (RoomInfo roomInfo in rooms)
			{
				GUILayout.Box(roomInfo.ToStringFull());
			}
			GUILayout.EndVertical();
		}
		if (NetworkManager.instance != null && (NetworkManager.instance is NetworkManagerDummy) == false && NetworkManager.instance.room != null)
		{
			GUILayout.BeginHorizontal();
			// The number of properties listed in the lobby is shown as LobbyInfo.
			int ic = NetworkManager.instance.room.propertiesListedInLobby.Length;
			GUILayout.Box("Room:" + NetworkManager.instance.room.ToStringFull() + "\nLobbyInfo:" + ic);
			GUILayout.EndHorizontal();
		}
		// プレイヤー情報
		if (NetworkManager.instance != null)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Box(string.Format("{0}", NetworkManager.instance.player.ToStringFull()));
			GUILayout.EndHorizontal();
		}

		if (NetworkManager.instance != null)
		{
			foreach (MultiPlayerInfo _mpInfo in NetworkManager.instance.mpInfoArray)
			{
				GUILayout.Box(_mpInfo.ToString());
			}
		}

		// デバッグメッセージ
		GUILayout.BeginVertical();
		// A 200-pixel-high scroll view across the whole screen width holds the State log.
		scrollPosition[0] = GUILayout.BeginScrollView(scrollPosition[0], GUILayout.Height(200), GUILayout.Width(Screen.width));
		GUILayout.Box(GetDebugMessage(DebugGroup.State));
		GUILayout.EndScrollView();
		GUILayout.EndVertical();

		GUILayout.EndVertical();
	}
#endregion
}
