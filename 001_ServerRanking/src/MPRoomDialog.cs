/*
 * Runs the multiplayer room-matching dialog. Init's mode decides the path: the host creates a
 * Photon room, while the other modes list another player's rooms or pick one automatically, join
 * it, and open an in-room players dialog. Control runs through Update, and in its MAIN step
 * through SubUpdate, a state machine polled once per frame. Each int state is a base value shifted
 * by 20 bits plus a small sub-step offset. Photon callbacks only set flags in photonCallbackFlags,
 * and the states read and clear those flags. Failures go through SetGameState_Dialog, which
 * prepares an error dialog and the state to resume after it. Close keeps the Photon session and
 * network managers alive only when resultflag holds a play result, so resultflag must be set
 * before Close is called.
 */
using System.Collections.Generic;
using System;
using System.Text;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>マルチルコマ交換所ダイアログ.</summary>
public class MPRoomDialog : DialogBase
{
	// 部屋選択の時間制限は 120 秒にする
	private const float ROOMSELECT_TIMEOUT = 120.0f;

	/// <summary>
	/// Countdown for the manual room list. It is reset to ROOMSELECT_TIMEOUT each time the list is
	/// built in STATE_ROOM_SELECT + 0x100, and reduced by frame time only while no room is selected
	/// in STATE_ROOM_SELECT + 0x1100.
	/// </summary>
	private float mRoomSelectTimeOutCount = ROOMSELECT_TIMEOUT;

#region GAMESTATE
	/// <summary>
	/// Base states are multiples of 1 &lt;&lt; 20, which leaves the low 20 bits for the sub-steps
	/// SubUpdate adds (+ 0x100, + 0x1000, + 0x1100, + 0x1200, + 0x2000, + 0x3000, + 0x10000, +
	/// 0x10100). All of these stay below 0x100000, so a sub-step never reaches the next base state.
	/// Example: STATE_ROOM_SELECT + 0x1100 is 0x500000 + 0x1100 = 0x501100.
	/// </summary>
	private const int STATE_NONE				= 0;	// 何もしない
	private const int STATE_LOBBY_JOIN			= 3 << 20;	// ロビー参加中
	private const int STATE_ROOM_CREATE			= 4 << 20;	// 部屋つくる
	private const int STATE_ROOM_SELECT			= 5 << 20;	// 部屋選択中
	private const int STATE_ROOM_JOIN			= 6 << 20;	// 部屋参加中
	private const int STATE_STAGEDATA_LOADING	= 7 << 20;	// ステージデータ読み込み中
	private const int STATE_INROOMPLAYERS_DIALOG_WAIT	= 8 << 20;	// 部屋参加者一覧ダイアログ表示中

	private const int STATE_TUT = 1 << 24;//チュートリアル

	private const	int STATE_FAIL				= 24 << 20;	// 課金エラー
	private	const	int STATE_FAIL_CLOSE		= 25 << 20;	// 課金エラー

	public	const	int STATE_DIALOG			= 1 << 30;	// エラーダイアログ表示中
	public const	int STATE_DIALOG_CLOSE		= STATE_DIALOG + (1 << 24);	// エラーダイアログ表示から抜ける
	public const	int STATE_COM				= 20 << 26;	// 掃き

	//現在のゲームモードです
	public Mode mode = Mode.ROOMMASTER;

	/// <summary>
	/// Current SubUpdate state. CreateErrorDialogText also prints it in hex inside error codes, so
	/// changing state values changes the codes users see.
	/// </summary>
	private int gamestate;
	private int nextgamestate_fail;			// 課金エラー以降の ゲームステート
	/// <summary>
	/// State to enter once OnJoinedLobby arrives. SetGameState_LobbyJoin sets it, and it is cleared
	/// to 0 after use. Only STATE_ROOM_CREATE and STATE_ROOM_SELECT are mapped to a next state.
	/// </summary>
	private int lobbyJoinedNextGameState = 0;
	/// <summary>
	/// One budget shared by the lobby join, room creation and room join waits through SetTickWait.
	/// </summary>
	const float TIMEOUT = 10.0f;//秒、サーバーと繋げる秒数

	/// <summary>
	/// State SubUpdate moves to after the confirm dialog opened in STATE_DIALOG is closed: either
	/// STATE_ROOM_SELECT to try again, or STATE_DIALOG_CLOSE to end.
	/// </summary>
	private int dialognextgamestate = 0;

	//選択したステージデータ
	private IStageData selectStageData = null;
	//選択した部屋の情報
	private NetworkManager.ROOMDATA selectRoomData = null;

	public bool saveRequest = false;					// セーブを行うかどうか
#endregion

	//コールバック
	public delegate void OnDialogClosed();
	private OnDialogClosed mCallback = null;

	//共通メッセージ
	private	string		dialogtitle = string.Empty;
	private string		dialogtext = string.Empty;
	private	DialogBase.DIALOG_SIZE	dialogSize = DialogBase.DIALOG_SIZE.MEDIUM;

	private float listH;
	private	float listY = -400;									// 一番上がY = 0.0f , 下にくるほどマイナス

	/// <summary>
	/// Room list widget. SetupUIMultiRoomList builds it, destroying any old one first. It is also
	/// destroyed in Close and when a non-host cancels the in-room dialog.
	/// </summary>
	private	MPRoomList	mMPRoomList = null;

	/// <summary>
	/// Sorting order and depth handed to MPRoomList.Make and MPAllRoomList.Make2. Both are
	/// overwritten by ReadySortingOrder.
	/// </summary>
	private int	mListSortingOrder = 300;
	private int mListDepth = 300;

	private MPInRoomPlayersDialog mMPInRoomPlayersDialog = null;
	/// <summary>
	/// Result copied from the in-room players dialog, either by polling its resultflag or in
	/// OnCloseMPInRoomPlayersDialog. Zero means not decided, and it is reset to zero each time a
	/// new in-room dialog is created.
	/// </summary>
	private int mMPInRoomPlayersDialog_Result = 0;

	public const int RESULT_BACK = 2;
	public const int RESULT_PLAY_SERVER = 16;
	public const int RESULT_PLAY_CLIENT = 32;
	/// <summary>
	/// Outcome of this dialog: RESULT_BACK, RESULT_PLAY_SERVER or RESULT_PLAY_CLIENT. Close reads
	/// it to decide whether to keep the network session. The error-dialog close path does not set
	/// it.
	/// </summary>
	public int resultflag;

	/// <summary>
	/// Set true by OnTimeOut once the delay given to StartCheckTimeOut passes. It is reset to false
	/// whenever that timer is restarted or stopped.
	/// </summary>
	public bool timeoutflag = false;

	private bool dispedDialog = true;	// ステートの初期化が終了してダイアログが画面に表示されているか

	public bool isGetItems = false;
	public bool isConnnection = false;
	public bool isSucess = false;
	public bool connecting = false;

	/// <summary>
	/// Map state object that StartEvent4StageLoading is called on; its ev4StageLoadingState is
	/// polled in STATE_STAGEDATA_LOADING + 0x1000.
	/// </summary>
	private GameStateMap mGameStateMap = null;

	/// <summary>
	/// The open confirm dialog. While it is non-null, cancel is refused and STATE_DIALOG + 0x1000,
	/// STATE_DIALOG_CLOSE and STATE_FAIL_CLOSE wait. The dialog's close callback nulls it.
	/// </summary>
	private ConfirmDialog		mConfirmDialog = null;
	/// <summary>
	/// Front panel created in BuildDialog under this dialog's parent rather than under this object.
	/// That is why OnDestroy removes it explicitly. Confirm dialogs and the in-room dialog are
	/// created as its children.
	/// </summary>
	private UnityEngine.GameObject				mFrontUIPanelGO = null;

	private string				mMessage = null;

	/// <summary>
	/// Timer pair for SetTickWait and CheckTickWait. duration only grows when CheckTickWait is
	/// called, so time spent in states that do not call it is not counted.
	/// </summary>
	protected float waittime = 0.0f;
	protected float duration = 0.0f;
	protected float lastTime = 0.0f;

	/// <summary>
	/// Second timer, used only for auto matching. It is set once at lobby join and not reset at
	/// room join, so it bounds lobby join and room join together. Example: if the lobby is joined
	/// after 4 s, about 6 s of the 10 s remain for the join steps. Time in room selection is not
	/// counted because that state never checks this timer.
	/// </summary>
	protected float duration_allRoom = 0.0f;
	protected float waittime_allRoom = 0.0f;

	/// <summary>
	/// HiveIds of friends whose id is non-empty, rebuilt in Update's INIT step.
	/// SetupUIMultiRoomList marks a room as a friend's room when its host HiveId is a key here.
	/// </summary>
	private Dictionary<string, bool> isFriendDict = new Dictionary<string, bool>();

	// 以下をセットアップのタイミングではなく、リクエスト直前に行うと正しい情報が取れる
	// セットアップ
	private MPLevelInfo mpLevelInfo = null;

	private JALTAROImage eventAtlas;
	private TrialEventInfo mSeasonEventInfo;
	private SeasonEvent4Dialog mSeasonEvent4Dialog;
	private SeasonEvent4DialogInfo mSeasonEvent4DialogInfo;

	/// <summary>
	/// The Photon callback methods below only set flags here. SubUpdate polls the flags and clears
	/// each one it acts on, so a callback is handled by whichever state runs next.
	/// </summary>
	private	PhotonNetworkingMessageFlags photonCallbackFlags = new PhotonNetworkingMessageFlags();	// コールバックフラグ

	/// <summary>課金 FAIL</summary>
	public enum FAILKIND
	{
		NO,
		FAIL,
	}
	/// <summary>
	/// Index into failTextTbl used by STATE_FAIL; set back to NO when the fail dialog closes.
	/// </summary>
	public FAILKIND failKind = FAILKIND.NO;
	
	/** failtype のエラータイプに対応するローカライズテキスト一覧. */
	public readonly string[] failTextTbl =
		new string[] {
			"Purchase fail",
			"Purchase fail",
		};

	/// <summary>マルチルコマ交換所ダイアログ モード.</summary>
	public enum Mode
	{
		ROOMMASTER,			// 部屋作成 (部屋主)
		OTHERS,				// 他人の部屋に参加 (手動)
		OTHERS_ALLROOM,		// 他人の部屋に参加 (全ルーム)
		TUT_OTHERS,//チュート用
	};

	public MPRoomDialog()
	{
	}

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start() 
	{
		base.Start();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		// The null check covers destruction before BuildDialog created the panel. The reference is
		// cleared so it is not destroyed twice.
		if (mFrontUIPanelGO != null)
		{
			SDGraphics.SafeDestroy(mFrontUIPanelGO.gameObject);
			mFrontUIPanelGO = null;
		}
	}

	/// <summary>マルチルコマ交換所ダイアログを初期化する.</summary>
	/// <param name="_mode">このダイアログを開いた時のモード.</param>
	/// <param name="_sd">ステージ情報.</param>
	/// <param name="_gamestatemap">ゲームマップ.</param>
	/// <returns>なし</returns>
	public void Init(Mode _mode, IStageData _sd,GameStateMap _gamestatemap, SeasonEvent4Dialog _SeasonEvent4Dialog)
	{
		this.mode = _mode;
		this.mGameStateMap = _gamestatemap;
		this.mSeasonEvent4Dialog = _SeasonEvent4Dialog;
		// The event dialog must be non-null: its atlas, event info and dialog info are read later
		// by the room list, stage loading and the in-room dialog.
		this.eventAtlas = _SeasonEvent4Dialog.eventAtlas;
		this.mSeasonEventInfo = _SeasonEvent4Dialog.mEventInfo;
		this.mSeasonEvent4DialogInfo = _SeasonEvent4Dialog.mDialogInfo;

		// Only ROOMMASTER creates a room. Every other mode, including any value caught by default,
		// starts at room selection. Both paths first pass through lobby join.
		switch (this.mode)
		{
		case Mode.ROOMMASTER:
			//部屋をつくる
			SetGameState_LobbyJoin (STATE_ROOM_CREATE);
			break;
		default:
		case Mode.OTHERS:
		case Mode.OTHERS_ALLROOM:
		case Mode.TUT_OTHERS:
			//部屋を選択する場面から
			SetGameState_LobbyJoin (STATE_ROOM_SELECT);
			break;
		}

		// Stored after the state is chosen. SubUpdate only runs once the dialog reaches its MAIN
		// step, so this order does not matter to the state machine.
		this.selectStageData = _sd;
	}
	
	public override void BuildDialog()
	{
		JALTAROLog.I("MPRoomDialog BuildDialog");

		UIFont atlasFont = SDGraphics.LoadFont();

	// ダイアログフレーム + 背景.
		base.InitDialogFrame(DIALOG_SIZE.XLARGE, DIALOG_STYLE.TITLED, Localization.Get("MPRoomDialog_Title"), 0f, "61");
		
		UILabel descLabel;
		if (!string.IsNullOrEmpty(this.mMessage)) {
			descLabel = Util.CreateLabel("Desc", this.gameObject, atlasFont);
			Util.SetLabelInfo(
					descLabel, this.mMessage, this.mBaseDepth + 3,
					new UnityEngine.Vector3 (0.0f, -100.0f, 0.0f),
					28, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(descLabel);
			// The label is boxed at 480 by 100 so the overflow setting below has a fixed area to
			// shrink the text into.
			int boxW = 480;
			const int BOX_H = 100;
			descLabel.SetDimensions(boxW, BOX_H);
			//表示領域にラベルが収まらない文字量の時は縮小して収める
			descLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		}

		//選択に利用しない部分対策用のパネル
		UnityEngine.GameObject FrontPanelGO = Util.CreateGameObject("FrontPanel", this.gameObject.transform.parent.gameObject);
		// The panel's sorting order is 100 above the list's panel when a list already exists,
		// otherwise 400. ReadySortingOrder below overwrites it with Def.SORTINGORDER_MPROOMLIST +
		// 20 either way.
		UIPanel panel = FrontPanelGO.AddComponent<UIPanel>();
		if (this.mMPRoomList != null && this.mMPRoomList.ListPanel != null) {
			panel.sortingOrder = this.mMPRoomList.ListPanel.sortingOrder + 100;
		} else {
			panel.sortingOrder = 400;
		}
		panel.depth = Def.SORTINGORDER_MPROOMLIST + 20;
		this.mFrontUIPanelGO = FrontPanelGO;

		// Also records the sorting order and depth that SetupUIMultiRoomList later passes when it
		// builds the list.
		this.ReadySortingOrder (Def.SORTINGORDER_MPROOMLIST);
		base.CreateCancelButton("OnCancelPushed");

		this.dispedDialog = true;
		// マルチルコマ交換所はダイアログ表示前に部屋をみつけるので非表示にする
		if (this.mode == Mode.ROOMMASTER || this.IsAutoMatching () || this.IsAutoMatchingTutorial ())
		{
			// Children are hidden while the host creates its room or an auto match picks one,
			// since no list is shown then. dispedDialog false also mutes the close sound in
			// STATE_DIALOG_CLOSE.
			NGUITools.SetActiveChildren (this.gameObject, false);
			this.dispedDialog = false;
		}

		//タップを吸収
		JALTAROImage blackAtlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UISprite tapFilter = Util.CreateSprite("Filter", this.gameObject, blackAtlas);
		Util.SetSpriteInfo(tapFilter, "2", this.mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		tapFilter.type = UIBasicSprite.Type.Sliced;
		// A 3000 by 3000 sliced black sprite with a collider absorbs taps anywhere behind the
		// dialog.
		tapFilter.SetDimensions(3000, 3000);
		// ROOMMASTERの時はnguifilterを非表示にする
		Color tmptapFilterColor = Color.black;
		// Alpha 0.001 leaves the filter practically invisible for the host while its collider
		// still takes taps. Other modes dim the screen at 0.35.
		tmptapFilterColor.a = this.mode == Mode.ROOMMASTER ? 0.001f : 0.35f;
		tapFilter.color = tmptapFilterColor;
		NGUITools.AddWidgetCollider(tapFilter.gameObject);
	}

	/// <summary>
	/// Moves the front panel to 20 above the given order and remembers the order and depth for the
	/// next room list. Lists already built keep their old values.
	/// </summary>
	public void ReadySortingOrder (int _so)
	{
		if (this.mFrontUIPanelGO != null)
		{
			UIPanel frontPanel = this.mFrontUIPanelGO.GetComponent<UIPanel>();
			
			if (frontPanel != null)
			{
				frontPanel.sortingOrder = _so + 20;
			}
		}

		// 部屋リストのソートオーダーを更新するために覚えておく
		this.mListSortingOrder = _so;
		this.mListDepth = _so;
	}

	public override void OnOpening()
	{
		// The host keeps its children hidden. Every other mode turns them back on here, including
		// the auto-matching modes hidden in BuildDialog.
		if (this.mode == Mode.ROOMMASTER)
		{

		}
		else
		{
			NGUITools.SetActiveChildren(this.gameObject, true);
		}
	}

	public override void OnOpenFinished()
	{

	}

	public override void OnCloseFinished()
	{
		// Clears the manual-connecting flag the network states may have left set, then notifies
		// the owner before this object is destroyed.
		Server.ManualConnecting = false;

		if (mCallback != null)
		{
			//終了を伝える
			mCallback();
		}

		UnityEngine.Object.Destroy(this.gameObject);
	}

	public override void OnBackKeyPress()
	{
		this.OnCancelPushed(null);
	}

	public void OnCancelPushed(UnityEngine.GameObject go)
	{
		// The tutorial ignores both the cancel button and the back key, which routes here.
		if (this.mode == Mode.TUT_OTHERS)
		{//閉じる処置自体をみにいく

			return;
		}

		// Cancel is refused while connecting is set, a confirm dialog is open, or the in-room
		// dialog exists. Each of these clears its own reference when it ends, which re-enables
		// cancel.
		if (this.connecting || this.mConfirmDialog != null) {
			return;
		}

		if (this.mMPInRoomPlayersDialog != null)
		{
			return;
		}
	
		if(GetBusy()== false)
		{
			// resultflag is set before Close so that Close disconnects Photon and shuts down the
			// network managers.
			resultflag = RESULT_BACK;

			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
			this.Close();
		}
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		this.mCallback = callback;
	}


	/// <summary>
	/// Maps the tapped object to its list item and stores that item's room data. STATE_ROOM_SELECT
	/// + 0x1100 or + 0x10000 sees the non-null value on its next frame and continues. Items whose
	/// kind is the enum's default value are ignored.
	/// </summary>
	public void OnRoomPushedFromList(UnityEngine.GameObject go)
	{
		if(GetBusy()==false)
		{
			MPRoomItem item = this.mMPRoomList.FindListItem (go);
			if (item != null) {
				if(item.kind != default(MPRoomItem.KIND))
				{
					this.selectRoomData = item.roomData;

					JALTAROLog.I("item.roomData : " + item.roomData.stageIndex + " : " + item.roomData.nickname);
				}
			}
		}
	}
	public override void Update()
	{
		// Dialog lifecycle: INIT, then OPEN, MAIN, CLOSE, AFTER_CLOSE and WAIT. The room state
		// machine and back-key handling run only in MAIN.
		switch (this.mBaseState.GetStatus())
		{
		case BASE_STATE.INIT:
			//開きかたの指定  ゆっくり開きます
			this.mJelly.Open(false);
			this.mBaseState.Change(BASE_STATE.OPEN);
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_DIALOG_OPEN, -1, 1f);

			// The friend set is rebuilt once when opening, before SubUpdate can first build a room
			// list in MAIN.
			isFriendDict.Clear ();
			foreach ( MyFriend friend in this.mGame.mOptions.Friends.Values )
			{
				if (string.IsNullOrEmpty (friend.HiveId)) {
					continue;
				}
				isFriendDict [friend.HiveId] = true;
			}
			break;

		case BASE_STATE.OPEN:
			if (this.mJelly.IsMoveFinished())
			{
				//ダイアログが開ききったコールバック
				this.OnOpenFinished();
				this.mBaseState.Change(BASE_STATE.MAIN);
			}
			break;

		case BASE_STATE.MAIN:
			
			this.SubUpdate();

			//ダイアログが100%開いた状態で出来ること
			if (this.mGame.mBackKeyTrg)
			{
				this.OnBackKeyPress();
			}
			break;

		case BASE_STATE.CLOSE:
			//実装する場合にはこのタイミングでやる
			if (this.mJelly.IsMoveFinished())
			{
				// After the close animation, a 0.2 s pause passes before OnCloseFinished destroys
				// the object.
				this.mAfterCloseWaitTimer = 0.2f;
				
				//全てのアクションを止める
				UIWidget[] widgets = GetComponentsInChildren<UIWidget>(); 
				// Every child widget is disabled, so nothing responds to taps during that pause.
				foreach (UIWidget widget in widgets)
				{
					widget.enabled = false;
				}
				
				this.mBaseState.Change(BASE_STATE.AFTER_CLOSE);
			}
			break;
			
		case BASE_STATE.AFTER_CLOSE:
			this.mAfterCloseWaitTimer-= Time.deltaTime;
			if (this.mAfterCloseWaitTimer<0)
			{
				//ダイアログを閉じた後の処理
				this.OnCloseFinished();
				this.mBaseState.Change(BASE_STATE.WAIT);
			}
			break;

		case BASE_STATE.WAIT:
			//純粋に待つだけ
			break;

		}

		this.mBaseState.Update();
	}

	public override void Close()
	{
		// 実体破棄処理
		base.Close();

		if (this.mMPRoomList != null)
		{
			SDGraphics.SafeDestroy(this.mMPRoomList.gameObject);
			this.mMPRoomList = null;
		}

		// Only a play result keeps Photon and the network managers alive for the game. Any other
		// value, including 0 from an error close, disconnects and shuts down both managers.
		if (this.resultflag == RESULT_PLAY_SERVER || this.resultflag == RESULT_PLAY_CLIENT) {
		} else {
			if (NetworkManager.instance != null) {
				NetworkManager.instance.DisconnectPhotonCloud ();
				NetworkManager.instance.SelfKill ();
			}
			if (MPGamePlayerManager.instance != null) {
				MPGamePlayerManager.instance.SelfKill ();
			}
		}
	}

	public void OnCommonDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		// Nulling the reference lets STATE_DIALOG + 0x1000 and the close states continue on their
		// next frame.
		this.mConfirmDialog = null;
	}

	// エラーダイアログコールバック
	public void OnErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		this.mConfirmDialog = null;
	}


	// ゲームステートを "ロビー参加中" に移行する
	private void SetGameState_LobbyJoin(int nextState)
	{
		// Every network path starts with lobby join. nextState says where to go once OnJoinedLobby
		// arrives.
		lobbyJoinedNextGameState = nextState;
		gamestate = STATE_LOBBY_JOIN;
	}

	/// <summary>
	/// Called once per frame from Update's MAIN step. Each case either acts once and moves to its
	/// next sub-step, or polls flags and timers and stays. goto case runs the next step within the
	/// same frame.
	/// </summary>
	public void SubUpdate ()
	{
		this.UpdateDebugGameState ();
		
		switch(this.gamestate)
		{
	// -------------------------------------------------- STATE_NONE
		case STATE_NONE:
			// Without a state from Init, STATE_NONE falls straight into lobby join in the same
			// frame.
			this.gamestate = STATE_LOBBY_JOIN;
			goto case STATE_LOBBY_JOIN;

	// -------------------------------------------------- STATE_LOBBY_JOIN
		case STATE_LOBBY_JOIN:
		{
			// Stays true through the network waits. It is cleared on every error exit and once the
			// player can tap the list.
			Server.ManualConnecting = true;
			//同期的にバトルスタートができるのはここから param はそれまで

			/* VVVVVVVVVVVVVVVVVVVVVVVVVVVV 作成者情報ログ VVVVVVVVVVVVVVVVVVVVVVVVVVVV */
			switch( this.mode )
			{
			case Mode.ROOMMASTER:
				this.mGame.mPlayer.TrialEvent2SaveData.LastJoinType = Event4SaveData.JOIN_TYPE.CREATE_ROOM;
				break;
			case Mode.OTHERS:
				this.mGame.mPlayer.TrialEvent2SaveData.LastJoinType = Event4SaveData.JOIN_TYPE.JOIN_ROOM;
				break;
			case Mode.OTHERS_ALLROOM:
				this.mGame.mPlayer.TrialEvent2SaveData.LastJoinType = Event4SaveData.JOIN_TYPE.AUTO_MATCHING;
				break;
			case Mode.TUT_OTHERS:
				this.mGame.mPlayer.TrialEvent2SaveData.LastJoinType = Event4SaveData.JOIN_TYPE.AUTO_MATCHING;
				break;
			}
			/* ^^^^^^^^^^^^^^^^^^^^^^^^^^^^ 作成者情報ログ ^^^^^^^^^^^^^^^^^^^^^^^^^^^^ */

			if (this.mode == Mode.TUT_OTHERS) {
				// The tutorial runs Photon offline with local players and a local R_MultiBFDummy
				// object named like the spawned prefab clone, then goes straight to room selection
				// without waiting for a lobby.
				PhotonNetwork.offlineMode = true;
				NetworkManager.CreateInstance(true);
				NetworkManager.instance.SetUpTutorialPhotonPlayers(this.mGame.mPlayer, (int)this.mGame.mPlayer.GetMPRank (this.mSeasonEvent4Dialog.mEventInfo.eventBaseInfo.RankingID));

				UnityEngine.GameObject mainGO = new UnityEngine.GameObject("R_MultiBF(Clone)");
				GameMain.mR_MultiBF = mainGO.AddComponent<R_MultiBFDummy> ();
				GameMain.mR_MultiBF.gamestate = R_MultiBF.GAMESTATE.READY;
				this.gamestate = STATE_ROOM_SELECT;
				goto case STATE_ROOM_SELECT;
			} else {
				PhotonNetwork.offlineMode = false;
				NetworkManager.CreateInstance(false);

				// If ConnectPhotonCloud returns false, the attempt ends at once with the CONNECT0
				// dialog followed by close.
				if (!NetworkManager.instance.ConnectPhotonCloud(true))
				{
					// サーバ接続失敗
					Server.ManualConnecting = false;

					NetworkManager.instance.DisconnectPhotonCloud();	// 再接続失敗した際は，仕切り直し
					SetGameState_Dialog(DialogType.CONNECT0, STATE_DIALOG_CLOSE);
					break;
				}

				//通信に成功したのでサーバへのロビー参加完了まで待つ
				NetworkManager.instance.playerName = this.mGame.mPlayer.MPNickName;
				// The player name and HiveId are set on the Photon player before its custom
				// properties are written below.
				NetworkManager.SetHiveID( NetworkManager.instance.player, this.mGame.mPlayer.HiveId );

				//PhotonPlayerのカスタムプロパティを使用出来るようにする
				this.SetupMyPhotonPlayer( );

				//カスタムプロパティに自分の情報を設定
				PhotonPlayer player = NetworkManager.instance.player;
				{
					// The player's own MultiPlayerInfo is serialized under custom property key "0"
					// on the local Photon player, built from the average victory point rank and
					// the event ranking rank.
					Hashtable customPropPlayerBF = new Hashtable();
					customPropPlayerBF.Add ("0", new MultiPlayerInfo (
							this.mGame.mPlayer,
							this.mGame.mPlayer.GetMultiPlayAverageVictoryPointRank (GameMain.GetMPProfile ().AVE_MATCHNUM),
							(int)this.mGame.mPlayer.GetMPRank (this.mSeasonEvent4Dialog.mEventInfo.eventBaseInfo.RankingID)).Serialize ());
					player.SetCustomProperties (customPropPlayerBF, null, false);
				}

				// Starts the TIMEOUT budget. It is not reset before STATE_ROOM_JOIN, so on the
				// host path it covers lobby join and room creation together. Example: if the lobby
				// is joined after 3 s, about 7 s remain for OnJoinedRoom in STATE_ROOM_CREATE +
				// 0x1000.
				this.SetTickWait(TIMEOUT);

				if( IsAutoMatching() )
				{
					this.SetTickWait_AllRoom(TIMEOUT);
				}

				this.gamestate = STATE_LOBBY_JOIN + 0x1000;
			}
		}	break;

		// UPDATE
		case STATE_LOBBY_JOIN + 0x1000:
			// ロビー参加コールバックの完了を待つ
			if(photonCallbackFlags.Get(PhotonNetworkingMessage.OnJoinedLobby))
			{
				// Each flag is cleared as soon as it is acted on, so one callback triggers only
				// one transition.
				photonCallbackFlags.Set(PhotonNetworkingMessage.OnJoinedLobby, false);

				switch(lobbyJoinedNextGameState)
				{
				case STATE_ROOM_CREATE:
					this.gamestate = STATE_ROOM_CREATE;
					break;
					
				case STATE_ROOM_SELECT:
					this.gamestate = STATE_ROOM_SELECT;
					break;
					
				default:
					this.AddDebugMessage("UpdateLobbyJoin:BUG!");
					break;
				}

				// Cleared so a later lobby join cannot reuse an old target state.
				this.lobbyJoinedNextGameState = 0;
			}
			else
			{
				bool lError = false;

				// Server overload, connection failure, the shared timeout, or (for auto matching
				// only) the all-room timeout all end the same way: an optional server report, a
				// disconnect, then CONNECT0.
				if(photonCallbackFlags.Get(PhotonNetworkingMessage.OnPhotonMaxCccuReached))
				{
					photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonMaxCccuReached, false);

					// サーバが混雑
					lError = true;
				}
				
				if(photonCallbackFlags.Get(PhotonNetworkingMessage.OnFailedToConnectToPhoton))
				{
					photonCallbackFlags.Set(PhotonNetworkingMessage.OnFailedToConnectToPhoton, false);
					
					// サーバ接続失敗
					lError = true;
				}

				if(this.CheckTickWait())
				{
					lError = true;
				}

				// Because of &&, CheckTickWait_AllRoom only advances its timer while auto
				// matching.
				if( this.IsAutoMatching() && this.CheckTickWait_AllRoom() )
				{
					lError = true;
				}
				
				if(lError)
				{
					if( this.IsAutoMatching() )
					{
						// Auto matching reports the failure to the server before disconnecting.
						// The fifth argument differs by failure point: 2 here, 3 on a room join
						// timeout, 4 or 6 when the room object never appears, 5 on a master switch
						// before the in-room dialog, and 0 after a successful stage load.
						ServerCram.MPAutoJoinRoom(
							   (int)0									// int	 status					// ステータス（0:順調, 1:部屋参加失敗, 2:部屋ダイアログ待ち中, 3:自動部屋参加完了, 4:ロビー参加失敗 5:自動部屋参加中 6:再接続）
							 , (int)		  this.mGame.mPlayer.TrialEvent2SaveData.ID				// int	 event_id				// イベントID
							 , (string)                             this.mGame.mPlayer.MPNickName		// string  nickname				// ニックネーム
							 , (int)                                this.mGame.mPlayer.MPWoodStockIndex	// int	 lumiko_index			// ルミコのindex
							 , (int)2										// int	 retry_count			// リトライ回数（アプリ再起動を挟んでも積んでください積めない場合は0固定）	※再接続の時は必ず1以上
							 , (float)this.mGame.mPlayer.GetMultiPlayAverageVictoryPoint(GameMain.GetMPProfile().AVE_MATCHNUM)	// float	 average_victory_point	// 平均勝利ポイント
							 , (int)                                this.mGame.mPlayer.TrialEvent2SaveData.WPoint		// int	 point					// 保有コイン数
							 , null
						);
					}

					Server.ManualConnecting = false;

					NetworkManager.instance.DisconnectPhotonCloud();	// 再接続失敗した際は，仕切り直し
					SetGameState_Dialog(DialogType.CONNECT0, STATE_DIALOG_CLOSE);
				}
			}
			break;

		// -------------------------------------------------- STATE_ROOM_CREATE
		case STATE_ROOM_CREATE:
		{
			MPProfile mp = GameMain.GetMPProfile();

			// 部屋の作成はコールバック待ちが不要。作成と同時にコールバックが入る。
			if(mp.IsMatchTypeIsGPS())
			{//gps
				// GPS profiles create a room tagged with the player's position. Every other match
				// type tags the room with the player's average victory point.
				NetworkManager.instance.CreateRoom ( this.mGame.mPlayer, this.selectStageData, this.mGame.mPlayer.MPLat, this.mGame.mPlayer.MPLng, System.DateTime.Now );
			}
			else
			{
				NetworkManager.instance.CreateRoomAveVictoryPoint ( this.mGame.mPlayer, this.selectStageData, this.mGame.mPlayer.GetMultiPlayAverageVictoryPoint(mp.AVE_MATCHNUM), System.DateTime.Now );
			}
			// Values for the server report: param is the current stage number, and the rest come
			// from the player and event save data.
			int          param                 = this.mGame.mCurrentStage.StageNumber;
			int          event_id              = this.mGame.mPlayer.TrialEvent2SaveData.ID;
			string       nickname              = this.mGame.mPlayer.MPNickName;
			int          lumiko_index          = this.mGame.mPlayer.MPWoodStockIndex;
			float        lon                   = this.mGame.mPlayer.MPLng;
			float        lat                   = this.mGame.mPlayer.MPLat;
			float        current_radius        = this.mGame.mPlayer.MPRad;
			int          point                 = this.mGame.mPlayer.TrialEvent2SaveData.WPoint;
			int          current_level         = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel;
			int          garapon_count         = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;	// これもうガチャ数じゃない、ライフ数だから変な名前だが、サーバの定義通り
			int          total_start           = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;

			ServerCram.MPMakeRoom(
				   (int)param								// int	 param					// パラメータ
				 , (int)event_id			      				// int	 event_id				// イベントID
				 , (string)nickname                          	// string nickname				// ニックネーム
				,	(int)lumiko_index                         	// int	 lumiko_index			// ルミコのindex
				,	(float)lon								// float lon					// 経度
				,	(float)lat								// float lat					// 緯度
				,	(float)current_radius                      	// float current_radius			// 探索半径
				,	(int)point                                 	// int point					// 保有コイン数
				,	(int)current_level                        	// int current_level			// 現在レベル
				,	(int)garapon_count                         	// int garapon_count			// ガチャ回数
				,	(int)total_start								// int	 total_start			// 総起動回数
				,	null
				);

			// The next frames wait for OnJoinedRoom on the same timer that was started at lobby
			// join.
			this.gamestate = STATE_ROOM_CREATE + 0x1000;
		}	break;

		// UPDATE
		case STATE_ROOM_CREATE + 0x1000:
			if(photonCallbackFlags.Get(PhotonNetworkingMessage.OnJoinedRoom))
			{
				photonCallbackFlags.Set(PhotonNetworkingMessage.OnJoinedRoom, false);

				//マスターのリソースセット
				//ルコマ作るで。global参照。

				UnityEngine.GameObject mainGO = NetworkManager.instance.CreatePhotonViewObject (Res.PREFAB.MULTIBF, true);
				GameMain.mR_MultiBF = mainGO.GetComponent<R_MultiBF> ();
				GameMain.mR_MultiBF.gamestate = R_MultiBF.GAMESTATE.READY;	// ルームに入ったと同時に始めるわけじゃない。その後マスタークライアント以外がシリアライズして送るからのディレイがある。
				this.gamestate = STATE_INROOMPLAYERS_DIALOG_WAIT;
			}
			else
			{
				bool lError = false;
				
				// A create-room failure, connection failure or timeout each end with the CONNECT0
				// dialog and close.
				if(photonCallbackFlags.Get(PhotonNetworkingMessage.OnPhotonCreateRoomFailed))
				{
					photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonCreateRoomFailed, false);

					// 部屋の作成に失敗
					lError = true;
				}
				if(photonCallbackFlags.Get(PhotonNetworkingMessage.OnConnectionFail))
				{
					photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectionFail, false);

					// サーバ接続失敗
					lError = true;
				}
				
				if(this.CheckTickWait())
				{
					lError = true;
				}

				if(lError)
				{
					Server.ManualConnecting = false;

					NetworkManager.instance.DisconnectPhotonCloud();	// 再接続失敗した際は，仕切り直し
					SetGameState_Dialog(DialogType.CONNECT0, STATE_DIALOG_CLOSE);
				}
			}
			break;

		// -------------------------------------------------- STATE_ROOM_SELECT
		case STATE_ROOM_SELECT:
		{
			// This is also the re-entry point after a failed join, a room that was already closed,
			// or leaving a room. Each re-entry rebuilds the list.
			Server.ManualConnecting = true;
			this.gamestate = STATE_ROOM_SELECT + 0x100;
		}	break;

		case STATE_ROOM_SELECT + 0x100:
			{
				// Auto matching drops any previous pick so SetupUIMultiRoomList chooses again from
				// the current rooms.
				if( this.IsAutoMatching () || this.IsAutoMatchingTutorial () )
				{
					this.selectRoomData = null;
				}
			    // A false return means no usable room was found. No room is created on this path,
			    // so the dialog ends with NO_ROOM.
			    if (!this.SetupUIMultiRoomList())
			    {
					// 部屋はこれから入ろうとする人が作成しないので、ここで部屋がないことを通知するに留める

					Server.ManualConnecting = false;

					NetworkManager.instance.DisconnectPhotonCloud();	// 再接続失敗した際は，仕切り直し
					SetGameState_Dialog(DialogType.NO_ROOM, STATE_DIALOG_CLOSE);
					break;
			    }

				// 作成は完了したがタップ入力を可能にする
				Server.ManualConnecting = false;
				// The 120 s selection countdown restarts with every rebuilt list.
				this.mRoomSelectTimeOutCount = ROOMSELECT_TIMEOUT;
				this.gamestate = STATE_ROOM_SELECT + 0x1000;
			}
			// Continues into the next step in the same frame.
			goto case STATE_ROOM_SELECT + 0x1000;

		case STATE_ROOM_SELECT + 0x1000:
			// Manual modes clear any earlier selection, so only a tap made from now on starts a
			// join. Auto modes keep the pick SetupUIMultiRoomList made this frame.
			if( !this.IsAutoMatching() && !this.IsAutoMatchingTutorial() )
			{
				// 手動で入力をしているので、自動でスタートするオートマッチの情報は破棄しておく
				this.selectRoomData = null;
			}

			// The tutorial calls JoinRoom(null) and then waits in + 0x10000 for a selection,
			// bypassing the Photon join states.
			if( this.mode == Mode.TUT_OTHERS )
			{
				NetworkManager.instance.JoinRoom (null);
				this.gamestate = STATE_ROOM_SELECT + 0x10000;
				goto case STATE_ROOM_SELECT + 0x10000;
			}
			else
			{
				this.gamestate = STATE_ROOM_SELECT + 0x1100;
				goto case STATE_ROOM_SELECT + 0x1100;
			}

		case STATE_ROOM_SELECT + 0x1100:
			// Non-null either from an auto pick in the same frame or from a tap through
			// OnRoomPushedFromList.
			if (this.selectRoomData != null)
			{
				this.AddDebugMessage("Selected Room");
				
				{
					if( this.mode == Mode.OTHERS_ALLROOM )
					{
						// 以下をセットアップのタイミングではなく、リクエスト直前に行うと正しい情報が取れる
						//マルチイベントでのレベル情報が、部屋情報に記載した自分の部屋のレベルと一致する隠しデータを探す
						MPLevelInfo lt_findLevelInfo = null;
						// The scan does not break, so the last level whose notice stage equals the
						// room's stage index wins. With no match, the session ends with
						// DATA_ERROR.
						for(int ii = 0, ii_max = this.mSeasonEvent4DialogInfo.MapInfoList[0].LevelInfoList.Count; ii < ii_max; ii++)
						{
							MPLevelInfo levelInfo = this.mSeasonEvent4DialogInfo.MapInfoList[0].LevelInfoList[ii];
							if(levelInfo.NoticeStageNo == this.selectRoomData.stageIndex)
							{
								lt_findLevelInfo = levelInfo;
							}
						}
						
						if(lt_findLevelInfo == null)
						{
							//部屋とるのやめる
							NetworkManager.instance.DisconnectPhotonCloud();	// 通信を切る
							SetGameState_Dialog(DialogType.DATA_ERROR, STATE_DIALOG_CLOSE);
							break;
						}
						
						this.mpLevelInfo = lt_findLevelInfo;
					}
				}
				this.gamestate = STATE_ROOM_SELECT + 0x1200;
				goto case STATE_ROOM_SELECT + 0x1200;
			}
			else
			{
				// While the list is shown, the room count dropping to zero ends the session with
				// NO_ROOM.
				if (NetworkManager.instance.countOfRooms <= 0)
				{
					// 部屋はこれから入ろうとする人が作成しないので、ここで部屋がないことを通知するに留める

					NetworkManager.instance.DisconnectPhotonCloud();	// 再接続失敗した際は，仕切り直し
					SetGameState_Dialog(DialogType.NO_ROOM, STATE_DIALOG_CLOSE);
					break;
				}
				
				// 部屋選択画面タイムアウト
				this.mRoomSelectTimeOutCount -= Time.deltaTime;
				// On timeout the LONGTIME_ROOMSELECT dialog is prepared, but execution still
				// reaches the connection check below. If CONNECT0 is also prepared there, it
				// replaces the timeout dialog.
				if( this.mRoomSelectTimeOutCount <= 0.0f )
				{
					NetworkManager.instance.DisconnectPhotonCloud();	// 再接続失敗した際は，仕切り直し
					SetGameState_Dialog(DialogType.LONGTIME_ROOMSELECT, STATE_DIALOG_CLOSE);
				}

				{
					bool lError = false;
					
					if(photonCallbackFlags.Get(PhotonNetworkingMessage.OnConnectionFail))
					{
						photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectionFail, false);
						
						// サーバ接続失敗
						lError = true;
					}
					
					if(lError)
					{
						NetworkManager.instance.DisconnectPhotonCloud();	// 再接続失敗した際は，仕切り直し
						SetGameState_Dialog(DialogType.CONNECT0, STATE_DIALOG_CLOSE);
						break;
					}
				}
			}
			break;

		case STATE_ROOM_SELECT + 0x1200:
			// Sends the join. STATE_ROOM_JOIN then starts a fresh TIMEOUT on the next frame.
			NetworkManager.instance.JoinRoom (this.selectRoomData);
			this.gamestate = STATE_ROOM_JOIN;
			break;

		case STATE_ROOM_SELECT + 0x10000:
			// The tutorial waits for a selection. Once there is one, it sets tutFlag_Ok on the
			// event dialog and goes to stage loading, skipping the join states.
			if( this.selectRoomData != null )
			{
				this.mSeasonEvent4Dialog.tutFlag_Ok = true;

				this.AddDebugMessage("Selected Room");
				this.gamestate = STATE_ROOM_SELECT + 0x10100;//選択したらチュートリアル用の選択データ
				goto case STATE_ROOM_SELECT + 0x10100;
			}
			break;

		case STATE_ROOM_SELECT + 0x10100:
			this.gamestate = STATE_STAGEDATA_LOADING;
			break;

	// -------------------------------------------------- STATE_ROOM_JOIN
		case STATE_ROOM_JOIN:
		{
			Server.ManualConnecting = true;

			// A fresh 10 s budget for the join. It replaces whatever remained from the lobby wait.
			this.SetTickWait(TIMEOUT);

			this.gamestate = STATE_ROOM_JOIN + 0x1000;
		}	break;

		// UPDATE
		case STATE_ROOM_JOIN + 0x1000:
		{
			if(photonCallbackFlags.Get(PhotonNetworkingMessage.OnJoinedRoom))
			{
				photonCallbackFlags.Set(PhotonNetworkingMessage.OnJoinedRoom, false);

				// After entering the room, up to 3 s more is allowed for the room's R_MultiBF
				// clone to appear.
				this.SetTickWait(3.0f);
				
				this.gamestate = STATE_ROOM_JOIN + 0x2000;
			}
			else
			{
				var roomSelectError = false;
				var roomConnectTimeout = false;

				if(photonCallbackFlags.Get(PhotonNetworkingMessage.OnPhotonJoinRoomFailed))
				{
					photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonJoinRoomFailed, false);

					// 他人の部屋への参加に失敗
					roomSelectError = true;
				}

				if(photonCallbackFlags.Get(PhotonNetworkingMessage.OnConnectionFail))
				{
					photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectionFail, false);

					// サーバ接続失敗
					roomConnectTimeout = true;
				}
				
				if(this.CheckTickWait())
				{
					roomConnectTimeout = true;
				}

				if( this.IsAutoMatching() && this.CheckTickWait_AllRoom() )
				{
					roomConnectTimeout = true;
				}
				
				// A connection failure or timeout is handled first and leaves the case, so it
				// takes precedence over a join refusal in the same frame.
				if(roomConnectTimeout)
				{
					Server.ManualConnecting = false;

					NetworkManager.instance.DisconnectPhotonCloud();	// 再接続失敗した際は，仕切り直し

					if( this.IsAutoMatching() )
					{
						ServerCram.MPAutoJoinRoom(
							   (int)0											// int	 status					// ステータス（0:順調, 1:部屋参加失敗, 2:部屋ダイアログ待ち中, 3:自動部屋参加完了, 4:ロビー参加失敗 5:自動部屋参加中 6:再接続）
							 , (int)		  this.mGame.mPlayer.TrialEvent2SaveData.ID		// int	 event_id				// イベントID
							 , (string)                             this.mGame.mPlayer.MPNickName		// string  nickname				// ニックネーム
							 , (int)                                this.mGame.mPlayer.MPWoodStockIndex	// int	 lumiko_index			// ルミコのindex
							 , (int)3										// int	 retry_count			// リトライ回数（アプリ再起動を挟んでも積んでください積めない場合は0固定）	※再接続の時は必ず1以上
							 , (float)this.mGame.mPlayer.GetMultiPlayAverageVictoryPoint(GameMain.GetMPProfile().AVE_MATCHNUM)	// float	 average_victory_point	// 平均勝利ポイント
							 , (int)                                this.mGame.mPlayer.TrialEvent2SaveData.WPoint		// int	 point					// 保有コイン数
							 , null
						);
					}

					SetGameState_Dialog(DialogType.CONNECT0, STATE_DIALOG_CLOSE);
					break;
				}
				
				if(roomSelectError)
				{
					Server.ManualConnecting = false;
					// Auto matching retries with a new list and a new pick, without a dialog.
					// Manual play shows the reason for the refusal and then returns to room
					// selection.
					if( this.IsAutoMatching() )
					{
						// 部屋一覧ダイアログを出さずに、次の部屋を探しに行く
						this.gamestate = STATE_ROOM_SELECT;
					}
					else
					{
						switch(NetworkManager.instance.joinRoomFailKind)
						{
						case NetworkManager.JOINROOMFAILKIND.GameDoesNotExist:	// ゲームが存在しない (部屋がない)
							SetGameState_Dialog(DialogType.ROOM_NOTEXIST, STATE_ROOM_SELECT);
							break;
						case NetworkManager.JOINROOMFAILKIND.GameFull:			// ゲームが満杯 (部屋に空きがない)
							SetGameState_Dialog(DialogType.ROOM_FULL, STATE_ROOM_SELECT);
							break;
						
						case NetworkManager.JOINROOMFAILKIND.Another:
						default:
							SetGameState_Dialog(DialogType.CONNECT0, STATE_ROOM_SELECT);
							break;
						}
					}
				}
			}
		}	break;


		// -------------------------------------------------- STATE_ROOM_JOIN
		case STATE_ROOM_JOIN + 0x2000:
		{
			var roomSpawnError = false;
			var roomConnectTimeout = false;

			if(this.CheckTickWait())
			{
				roomConnectTimeout = true;
			}
			if( this.IsAutoMatching() && this.CheckTickWait_AllRoom() )
			{
				roomConnectTimeout = true;
			}

			// プレイルームマスタークライアント交代
			if(photonCallbackFlags.Get(PhotonNetworkingMessage.OnMasterClientSwitched))
			{
				photonCallbackFlags.Set(PhotonNetworkingMessage.OnMasterClientSwitched, false);

				roomSpawnError = true;
				roomConnectTimeout = true;
			}

			if(roomConnectTimeout)
			{
				JALTAROLog.W("not found mR_MultiBF");

				Server.ManualConnecting = false;
				NetworkManager.instance.DisconnectPhotonCloud();	// 再接続失敗した際は，仕切り直し

				if( this.IsAutoMatching() )
				{
					int lt_status = 4;
					if(roomSpawnError)
					{
						lt_status = 6; // プレイルームマスタークライアント交代
					}
					else
					{
						// ロビー参加失敗
					}
					ServerCram.MPAutoJoinRoom(
						   (int)0									// int	 status					// ステータス（0:順調, 1:部屋参加失敗, 2:部屋ダイアログ待ち中, 3:自動部屋参加完了, 4:ロビー参加失敗 5:自動部屋参加中 6:再接続）
						 , (int)		  this.mGame.mPlayer.TrialEvent2SaveData.ID		// int	 event_id				// イベントID
						 , (string)                             this.mGame.mPlayer.MPNickName		// string  nickname				// ニックネーム
						 , (int)                                this.mGame.mPlayer.MPWoodStockIndex	// int	 lumiko_index			// ルミコのindex
						 , (int)lt_status										// int	 retry_count			// リトライ回数（アプリ再起動を挟んでも積んでください積めない場合は0固定）	※再接続の時は必ず1以上
						 , (float)this.mGame.mPlayer.GetMultiPlayAverageVictoryPoint(GameMain.GetMPProfile().AVE_MATCHNUM)	// float	 average_victory_point	// 平均勝利ポイント
						 , (int)                                this.mGame.mPlayer.TrialEvent2SaveData.WPoint		// int	 point					// 保有コイン数
						 , null
					);
				}

				SetGameState_Dialog(DialogType.CONNECT0, STATE_DIALOG_CLOSE);
				break;
			}

			// Looks up the spawned battle object by its clone name, and keeps polling each frame
			// until it appears or the 3 s timer runs out.
			GameObject lookGO = GameObject.Find("R_MultiBF(Clone)");
            if (lookGO != null)
            {
				Server.ManualConnecting = false;

				GameMain.mR_MultiBF = lookGO.GetComponent<R_MultiBF>();
				if (GameMain.mR_MultiBF == null) {
					JALTAROLog.E ("GameMain.mR_MultiBF == NULL!!");
				}

				// クライアントでは立てられなかった部屋のルコマが立っていた場合、部屋に入った後に部屋が閉じられる。
				if( NetworkManager.instance.room.visible == false )
				{
					// 部屋は都度作成させているので、入った段階で閉じられている場合は再入場できません。
					if(IsAutoMatching())
					{// 自動部屋参加　この部屋（閉じられてる）はやめて、次の部屋を探す

						// 退室処理
						NetworkManager.instance.LeaveRoom();
						this.gamestate = STATE_ROOM_SELECT;
					}
					else
					{// この部屋のスタートは失敗です。

						NetworkManager.instance.LeaveRoom();
						SetGameState_Dialog(DialogType.ROOM_ALREADYSTART, STATE_ROOM_SELECT);
					}

					break;
				}

				// All-room mode loads stage data for the room's level first. OTHERS goes straight
				// to the in-room dialog, since its rooms already match selectStageData.
				if( this.mode == Mode.OTHERS_ALLROOM )
				{
					this.gamestate = STATE_STAGEDATA_LOADING;
				}
				else
				{
					//イベント側には参加 ルコマは進行停止
					this.gamestate = STATE_INROOMPLAYERS_DIALOG_WAIT;
				}
            }

		}	break;

		// -------------------------------------------------- STATE_STAGEDATA_LOADING
		case STATE_STAGEDATA_LOADING:
			JALTAROLog.W("STATE_STAGEDATA_LOADING");
			// Uses mpLevelInfo's stage, display number, limit and notice stage, so mpLevelInfo
			// must be set before this state is reached.
			this.mGameStateMap.StartEvent4StageLoading(this.mpLevelInfo.StageNo, this.mpLevelInfo.DispStageNumber, this.mpLevelInfo.LimitTimesOrMoves, this.mpLevelInfo.NoticeStageNo);	// マップ戻り中にステージ読込をする CatchPlayMap遷移でFAIL,SUCCESS
			this.gamestate = STATE_STAGEDATA_LOADING + 0x1000;
			break;

		case STATE_STAGEDATA_LOADING + 0x1000:
		{
			JALTAROLog.W("STATE_STAGEDATA_LOADING + 0x1000");
			// Any loading state other than FAIL or SUCCESS keeps this step polling on later
			// frames.
			switch (this.mGameStateMap.ev4StageLoadingState)
			{
			case GameStateMap.EVENT4STAGELOADING.FAIL:
				Server.ManualConnecting = false;	// ステージデータロード失敗につき 抜ける
				NetworkManager.instance.DisconnectPhotonCloud();	// 再接続失敗した際は，仕切り直し
				SetGameState_Dialog(DialogType.CONNECT0, STATE_DIALOG_CLOSE);
				break;
			case GameStateMap.EVENT4STAGELOADING.SUCCESS:

				// Reset to NONE so a later load is not taken as already finished.
				this.mGameStateMap.ev4StageLoadingState = GameStateMap.EVENT4STAGELOADING.NONE;
				this.mGame.mCurrentStageInfo = new MapPageData.LEVEL_INFO();
				this.mGame.mCurrentStageInfo.boxType = Def.BOX_TYPE.EVENT;
				this.mGame.mEventSkinIndex = this.mSeasonEventInfo.eventBaseInfo.SkinId;
				this.mGame.mEventCompanionIndex = this.mSeasonEventInfo.eventBaseInfo.PartnerId;
				// The event rule and skin and partner ids for the game come from the chosen level
				// and the event's base info.
				this.mGame.mMPEventRule = (SeasonEvent4Dialog.RULE)this.mpLevelInfo.Rule;

				//ステージ固定情報となる部屋データが選択されたタイミングでここにくる
				if(this.IsAutoMatching() )
				{
					ServerCram.MPAutoJoinRoom(
						   (int)this.mGame.mCurrentStage.StageNumber		// int	 param					// パラメータ
						 , (int)		  this.mGame.mPlayer.TrialEvent2SaveData.ID		// int	 event_id				// イベントID
						 , (string)                             this.mGame.mPlayer.MPNickName		// string  nickname				// ニックネーム
						 , (int)                                this.mGame.mPlayer.MPWoodStockIndex	// int	 lumiko_index			// ルミコのindex
						 , (int)0										// int	 retry_count			// リトライ回数（アプリ再起動を挟んでも積んでください積めない場合は0固定）	※再接続の時は必ず1以上
						 , (float)this.mGame.mPlayer.GetMultiPlayAverageVictoryPoint(GameMain.GetMPProfile().AVE_MATCHNUM)	// float	 average_victory_point	// 平均勝利ポイント
						 , (int)                                this.mGame.mPlayer.TrialEvent2SaveData.WPoint		// int	 point					// 保有コイン数
						 , null
					);
				}
				
				this.gamestate = STATE_INROOMPLAYERS_DIALOG_WAIT;
				break;
			}
		}	break;

		// -------------------------------------------------- STATE_INROOMPLAYERS_DIALOG_WAIT
		case STATE_INROOMPLAYERS_DIALOG_WAIT:
		{
			// A master switch is checked only once, on entering this state before the in-room
			// dialog exists. The + 0x1000 step does not check it.
			bool lError = false;
			
			// プレイルームマスタークライアント交代
			if(photonCallbackFlags.Get(PhotonNetworkingMessage.OnMasterClientSwitched))
			{
				photonCallbackFlags.Set(PhotonNetworkingMessage.OnMasterClientSwitched, false);
				
				lError = true;
			}
			
			if(lError)
			{
				Server.ManualConnecting = false;

				NetworkManager.instance.DisconnectPhotonCloud();	// 再接続失敗した際は，仕切り直し

				if( this.IsAutoMatching() )
				{
					ServerCram.MPAutoJoinRoom(
						   (int)0									// int	 status					// ステータス（0:順調, 1:部屋参加失敗, 2:部屋ダイアログ待ち中, 3:自動部屋参加完了, 4:ロビー参加失敗 5:自動部屋参加中 6:再接続）
						 , (int)		  this.mGame.mPlayer.TrialEvent2SaveData.ID		// int	 event_id				// イベントID
						 , (string)                             this.mGame.mPlayer.MPNickName		// string  nickname				// ニックネーム
						 , (int)                                this.mGame.mPlayer.MPWoodStockIndex	// int	 lumiko_index			// ルミコのindex
						 , (int)5										// int	 retry_count			// リトライ回数（アプリ再起動を挟んでも積んでください積めない場合は0固定）	※再接続の時は必ず1以上
						 , (float)this.mGame.mPlayer.GetMultiPlayAverageVictoryPoint(GameMain.GetMPProfile().AVE_MATCHNUM)	// float	 average_victory_point	// 平均勝利ポイント
						 , (int)                                this.mGame.mPlayer.TrialEvent2SaveData.WPoint		// int	 point					// 保有コイン数
						 , null
					);
				}

				SetGameState_Dialog(DialogType.CONNECT0, STATE_DIALOG_CLOSE);
				break;
			}

			// The in-room dialog sits under the front panel at base depth + 50, above the list (+
			// 10) and the confirm dialogs (+ 20).
			this.mMPInRoomPlayersDialog = Util.CreateGameObject("MPInRoomPlayersDialog", this.mFrontUIPanelGO).AddComponent<MPInRoomPlayersDialog>();
			this.mMPInRoomPlayersDialog.Init(
					this.mode
					, this.selectStageData
					, this.selectRoomData
					, this.eventAtlas
				);
			this.mMPInRoomPlayersDialog.SetBaseDepth (this.mBaseDepth + 50);

			this.mMPInRoomPlayersDialog.SetClosedCallback(this.OnCloseMPInRoomPlayersDialog);
			this.mMPInRoomPlayersDialog_Result = 0;
			this.gamestate = STATE_INROOMPLAYERS_DIALOG_WAIT + 0x1000;
			goto case STATE_INROOMPLAYERS_DIALOG_WAIT + 0x1000;
		}

		case STATE_INROOMPLAYERS_DIALOG_WAIT + 0x1000:
			// The result may arrive by this poll or by the close callback, whichever happens
			// first; both write the same field.
			if(this.mMPInRoomPlayersDialog!=null && this.mMPInRoomPlayersDialog.resultflag!=0){//ダイアログは終了した
				mMPInRoomPlayersDialog_Result = this.mMPInRoomPlayersDialog.resultflag;
			}


			//End処きを続ける
			if (mMPInRoomPlayersDialog_Result!=0)
			{
				// Both play results close with resultflag set, so Close keeps the Photon session
				// for the game.
				if(mMPInRoomPlayersDialog_Result==RESULT_PLAY_SERVER)
				{
					//マスタークライアントにはもうやるしかない
					resultflag = RESULT_PLAY_SERVER;
					this.Close();
				}
				else
				if(mMPInRoomPlayersDialog_Result==RESULT_PLAY_CLIENT)
				{
					//こっちは参加OKを押したらゲーム開始させる
					resultflag = RESULT_PLAY_CLIENT;
					
					this.Close();
				}
				else
				{
					AddDebugMessage("Tap cancel");
					//キャンセルが押されたらタップを可能にする
					if(this.mode == Mode.ROOMMASTER)
					{
						resultflag = RESULT_BACK;
						this.Close();
					}
					else
					{
						if (this.mMPRoomList != null)
						{
							SDGraphics.SafeDestroy(this.mMPRoomList.gameObject);
							this.mMPRoomList = null;
						}

						// Non-host cancel: if disconnected or no longer in a room, the dialog
						// closes. Auto matching also closes instead of retrying. Manual play
						// leaves the room and goes back to the list.
						if (!NetworkManager.IsConnected)
						{
							resultflag = RESULT_BACK;
							this.Close();
						} else {
							if (NetworkManager.instance != null && NetworkManager.instance.isJoinRoom) {
								if (this.IsAutoMatching ()) {
									resultflag = RESULT_BACK;
									this.Close ();
								} else {
									NetworkManager.instance.LeaveRoom ();
									Server.ManualConnecting = true;
									// Old flags are dropped so that an OnJoinedRoom or
									// OnConnectionFail from before the leave is not read later.
									this.photonCallbackFlags.Clear ();
									this.gamestate = STATE_INROOMPLAYERS_DIALOG_WAIT + 0x2000;
									break;
								}
							} else {
								resultflag = RESULT_BACK;
								this.Close ();
							}
						}
					}
					
				}
			}
			break;

		case STATE_INROOMPLAYERS_DIALOG_WAIT + 0x2000:
			// Any of three conditions leads to a 1 s pause and then room selection, which rebuilds
			// the list: the leave is confirmed, the connection fails, or the client is no longer
			// connected.
			if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnLeftRoom)) {
				photonCallbackFlags.Set (PhotonNetworkingMessage.OnLeftRoom, false);
				this.SetTickWait (1.0f);
				this.gamestate = STATE_INROOMPLAYERS_DIALOG_WAIT + 0x3000;
				break;
			}
			if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnConnectionFail)) {
				photonCallbackFlags.Set (PhotonNetworkingMessage.OnConnectionFail, false);
				this.SetTickWait (1.0f);	// 1.0 秒で戻る
				this.gamestate = STATE_INROOMPLAYERS_DIALOG_WAIT + 0x3000;
				break;
			}
			if (!NetworkManager.IsConnected) {
				photonCallbackFlags.Set (PhotonNetworkingMessage.OnConnectionFail, false);
				this.SetTickWait (1.0f);	// 1.0 秒で戻る
				this.gamestate = STATE_INROOMPLAYERS_DIALOG_WAIT + 0x3000;
				break;
			}
			break;

		case STATE_INROOMPLAYERS_DIALOG_WAIT + 0x3000:
			if (this.CheckTickWait ()) {
				Server.ManualConnecting = false;
				this.gamestate = STATE_ROOM_SELECT;
				break;
			}
			break;

	// -------------------------------------------------- STATE_DIALOG
		case STATE_DIALOG:
		{
			// Shows the title, text and size that SetGameState_Dialog prepared, as an OK-only
			// dialog.
			string text = dialogtext;
			
			this.mConfirmDialog = Util.CreateGameObject("ConfirmDialog", this.mFrontUIPanelGO).AddComponent<ConfirmDialog>();
			this.mConfirmDialog.Init(dialogtitle, text, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, this.dialogSize);
			this.mConfirmDialog.SetClosedCallback(this.OnCommonDialogClosed);
			this.mConfirmDialog.SetBaseDepth (this.mBaseDepth + 20);
			
			gamestate = STATE_DIALOG + 0x1000;
		}	goto case STATE_DIALOG + 0x1000;
		
		case STATE_DIALOG + 0x1000:
			// Once the close callback nulls the dialog, the machine resumes at the state passed to
			// SetGameState_Dialog.
			if (this.mConfirmDialog == null)
			{
				// エラーダイアログが閉じた
				this.gamestate = dialognextgamestate;
			}
			break;
		


	// -------------------------------------------------- STATE_DIALOG_CLOSE
		case STATE_DIALOG_CLOSE:
			if (this.mConfirmDialog != null)
			{
				// Returns without acting while a confirm dialog is still open.
				return;
			}
			
			if(!GetBusy())
			{
				// The negative sound plays only if the dialog was visible. Close runs without
				// setting resultflag, which leads to a network teardown unless a play result was
				// set earlier.
				if( this.dispedDialog ) {
					mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
				}
				this.Close();
				// Parks in + 0x1000, which does nothing, while the close animation runs.
				this.gamestate = STATE_DIALOG_CLOSE + 0x1000;
			}
			break;

		case STATE_DIALOG_CLOSE + 0x1000:
			//終了。閉じるアニメに移行してます
			break;
			
	// -------------------------------------------------- STATE_FAIL_CLOSE
		case STATE_FAIL_CLOSE:
			if (this.mConfirmDialog != null)
			{
				return;
			}
			
			if(!GetBusy())
			{
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
				this.Close();
				this.gamestate = STATE_FAIL_CLOSE + 0x1000;
			}
			break;

		case STATE_FAIL_CLOSE + 0x1000:
			//終了。閉じるアニメに移行してます
			break;

		
		
	// -------------------------------------------------- STATE_FAIL
		case STATE_FAIL:
		{
			// failKind picks from the two-entry table: NO gives index 0 and FAIL gives index 1.
			string failText = Localization.Get(failTextTbl[(int)this.failKind]);
			
			this.mConfirmDialog = Util.CreateGameObject("ConfirmDialog", this.mFrontUIPanelGO).AddComponent<ConfirmDialog>();
			this.mConfirmDialog.Init(Localization.Get("Purchase fail title"), failText, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
			this.mConfirmDialog.SetClosedCallback(this.OnErrorDialogClosed);
			this.mConfirmDialog.SetBaseDepth (this.mBaseDepth + 20);
			
			gamestate = STATE_FAIL + 0x1000;
		}	goto case STATE_FAIL + 0x1000;
		
		case STATE_FAIL + 0x1000:
		if (this.mConfirmDialog == null)
		{
			// エラーダイアログが閉じた
			this.failKind = FAILKIND.NO;
			// The fail kind is reset and the machine resumes at nextgamestate_fail.
			this.gamestate = nextgamestate_fail;
		}
			break;
		}
	}

	protected void SetupMyPhotonPlayer()
	{
		// The booster kind is published on the Photon player while booster time remains; otherwise
		// 0 is published.
		if(this.mGame.mPlayer.TrialEvent2SaveData.ReminingTimeBooster > 0)
		{
			NetworkManager.SetPUBooster (NetworkManager.instance.player, (int)(this.mGame.mPlayer.TrialEvent2SaveData.UseBoosterKind));
		}
		else
		{
			NetworkManager.SetPUBooster (NetworkManager.instance.player, 0);
		}
	}


	private enum DialogType
	{
		CONNECT0,					// 通信接続ができない
		NO_ROOM,					// 部屋がない
		MULTI_SERVER_DISCONNECT,	// マルチサーバとの接続が切れた
		LONGTIME_ROOMSELECT,		// 部屋選択で長時間待たされた
		ROOM_NOTEXIST,				// 部屋がない（参加できない）
		ROOM_FULL,					// 部屋が満杯（参加できない）
		ROOM_ALREADYSTART,			// 部屋はすでにスタートしている（参加できない）
		DATA_ERROR,					// マスターのプレイデータ送信に失敗
	}

	private void SetGameState_Dialog(DialogType type, int nextState)
	{
		// CreateErrorDialogText runs before gamestate is overwritten below, so the code in the
		// text names the state where the failure happened.
		switch(type)
		{
		case DialogType.CONNECT0:
			dialogtitle = Localization.Get("Error title connect0");
			dialogtext = this.CreateErrorDialogText(Localization.Get("Error text connect0"), true);
			dialogSize = DIALOG_SIZE.LARGE;
			break;

		case DialogType.NO_ROOM:
			dialogtitle = Localization.Get("Multi no room title");
			dialogtext = this.CreateErrorDialogText(Localization.Get("Multi no room desc"));
			dialogSize = DIALOG_SIZE.MEDIUM;
			break;
		
		case DialogType.MULTI_SERVER_DISCONNECT:
			dialogtitle = Localization.Get("Multi server disconnecdt title");
			dialogtext = this.CreateErrorDialogText(Localization.Get("Multi server disconnecdt desc"), true);
			dialogSize = DIALOG_SIZE.LARGE;
			break;
		
		case DialogType.LONGTIME_ROOMSELECT:
			dialogtitle = Localization.Get("Multi roomselect timeout title");
			dialogtext = this.CreateErrorDialogText(Localization.Get("Multi roomselect timeout desc"));
			dialogSize = DIALOG_SIZE.MEDIUM;
			break;
		
		case DialogType.ROOM_NOTEXIST:
			dialogtitle = Localization.Get("Multi room join fail not exist title");
			dialogtext = this.CreateErrorDialogText(Localization.Get("Multi room join fail not exist desc"), true);
			dialogSize = DIALOG_SIZE.LARGE;
			break;
		
		case DialogType.ROOM_FULL:
			dialogtitle = Localization.Get("Multi room join fail full title");
			dialogtext = this.CreateErrorDialogText(Localization.Get("Multi room join fail full desc"));
			dialogSize = DIALOG_SIZE.MEDIUM;
			break;
		
		case DialogType.ROOM_ALREADYSTART:
			dialogtitle = Localization.Get("Multi room join fail gamestart title");
			dialogtext = this.CreateErrorDialogText(Localization.Get("Multi room join fail gamestart desc"));
			dialogSize = DIALOG_SIZE.MEDIUM;
			break;
		
		case DialogType.DATA_ERROR:
			dialogtitle = Localization.Get("Multi data error title");
			dialogtext = this.CreateErrorDialogText(Localization.Get("Multi data error desc"), true);
			dialogSize = DIALOG_SIZE.LARGE;
			break;
		
		}
		// The dialog itself is built on the next SubUpdate pass in STATE_DIALOG.
		this.dialognextgamestate = nextState;
		this.gamestate = STATE_DIALOG;
	}

	private	string	CreateErrorDialogText(string _textCode, bool errorcode = false)
	{
		StringBuilder sb = new StringBuilder (1024);

		if (errorcode == true) {
			// Example: mErrorCode 5 in STATE_LOBBY_JOIN + 0x1000 gives "CODE( 05_301000 )"
			// followed by a blank line, then the message. X2 pads to at least two hex digits.
			string s = "CODE( " + NetworkManager.mErrorCode.ToString ("X2") + "_" + this.gamestate.ToString ("X") + " )\n\n";
			sb.Append (s);
		}
		sb.Append (_textCode);

		return sb.ToString ();
	}


	#region _WAIT
	// ====================================================================================================
	// _WAIT
	// パラメータ _timeを、カウントアップしてチェック
	
	protected void SetTickWait(float _time)			{ this.duration = 0.0f; this.waittime = _time; }
	/// <summary>
	/// Returns true on the first call after the accumulated frame time exceeds the wait, and on
	/// every call after that, because duration is not capped until SetTickWait resets it.
	/// </summary>
	protected bool CheckTickWait()					{ this.duration += Time.deltaTime; return this.duration > this.waittime; }

	protected void SetTickWait_AllRoom(float _time)	{ this.duration_allRoom = 0.0f; this.waittime_allRoom = _time; }
	protected bool CheckTickWait_AllRoom()			{ this.duration_allRoom += Time.deltaTime; return this.duration_allRoom > this.waittime_allRoom; }
	#endregion

	/// <summary>
	/// Builds room candidates from Photon's room list for the current mode. It then either picks
	/// one into selectRoomData (auto) or builds the visible list. It returns false only when the
	/// list or all-room path finds no candidate; the tutorial path always returns true.
	/// </summary>
	private bool	SetupUIMultiRoomList ()
	{
		AddDebugMessage("LOCATION : " + this.mGame.mPlayer.MPLat + " : " + this.mGame.mPlayer.MPLng + " : " + this.mGame.mPlayer.MPRad + " : " + this.mGame.mPlayer.MPRadAllRoom);

		if (this.mMPRoomList != null)
		{
			SDGraphics.SafeDestroy(this.mMPRoomList.gameObject);
			this.mMPRoomList = null;
		}

		List<RoomInfoforSort> RoomInfoList = new List<RoomInfoforSort>();

		MPProfile mp = GameMain.GetMPProfile();
		int ErrorCount = 0;

		float AVE_MATCHNUM_TMP = 0.0f;

		bool Weak_tmp = false;
		bool Strong_tmp = false;

		bool isMatchTypeIsGPS = mp.IsMatchTypeIsGPS();
		bool isMatchTypeIsAverageVictoryPoint = mp.IsMatchTypeIsAverageVictoryPoint();
		bool isMatchTypeIsRandom = mp.IsMatchTypeIsRandom();
		bool isAutoMatching = (this.IsAutoMatching () || this.IsAutoMatchingTutorial ());

		// For victory-point matching, one roll per in [0, 100) chooses the target. Example:
		// MATCH_WEAK 20 and MATCH_STRONG 30 give a target of 0 for per 0–19, MATCH_STRONG_VP for
		// 20–49, and the player's own average for 50–99.
		if(mp.IsMatchTypeIsAverageVictoryPoint())
		{
			if(mp.MATCH_STRONG>0 || mp.MATCH_WEAK>0)
			{
				int per = UnityEngine.Random.Range(0,100);
				int weak = mp.MATCH_WEAK>0?mp.MATCH_WEAK:0;
				int strong = mp.MATCH_STRONG>0?mp.MATCH_STRONG:0;

				if(weak > per)
				{
					Weak_tmp = true;
				}
				else if(weak + strong > per)
				{
					Strong_tmp = true;
				}
			}

			AVE_MATCHNUM_TMP = (float)this.mGame.mPlayer.GetMultiPlayAverageVictoryPoint(mp.AVE_MATCHNUM);

			if(Weak_tmp)
			{
				AVE_MATCHNUM_TMP = 0.0f;
			}
			else if(Strong_tmp)
			{
				AVE_MATCHNUM_TMP = mp.MATCH_STRONG_VP;
			}
		}

		//普通に一人部屋をやるなら。
		if (this.mode == Mode.OTHERS)
		{
			RoomInfo[] rinfoAry = null;
			rinfoAry = NetworkManager.instance.GetRoomList();
			
			foreach(RoomInfo rinfo in rinfoAry)
			{
				// Skips rooms that are closed, hidden, removed, or have 4 or more players. This
				// mode also requires the room's stage to equal the selected stage.
				if (!rinfo.open || !rinfo.visible || rinfo.removedFromList || rinfo.playerCount >= 4) {
					continue;
				}
				int roomStageIndex = NetworkManager.GetRoomInfoStageNumber(rinfo);
				if (roomStageIndex != this.selectStageData.StageNumber) {
					continue;
				}

				RoomInfoforSort r = new RoomInfoforSort ();
				r.roomInfo = rinfo;
				if (isMatchTypeIsAverageVictoryPoint)
				{
					float ActVal = NetworkManager.GetRoomInfoAverageVictoryPoint(rinfo);
					// Distance is the victory-point gap times 100. Example: target 12.5 and room
					// 12.0 give 50.
					double TagVal = System.Math.Abs(ActVal -AVE_MATCHNUM_TMP);
					r.dist = TagVal*100;
				}
				else if (isMatchTypeIsRandom)
				{
					// Random match types sort by a random key in [0, 10), which shuffles the
					// order.
					r.dist = UnityEngine.Random.Range(0f, 10f);
				}
				else
				{
					float lat = NetworkManager.GetRoomInfoLatitude (rinfo);
					float lng = NetworkManager.GetRoomInfoLongitude (rinfo);
					double dist = GPSManager.CalRoomDistance(lat, lng, this.mGame.mPlayer.MPLat, this.mGame.mPlayer.MPLng);
					r.dist = dist;
				}

				if (this.isFriendDict.ContainsKey (NetworkManager.GetRoomInfoHiveID (rinfo))) {
					r.isfriend = true;
				}

				RoomInfoList.Add (r);

			}

			// Sorts ascending by dist through RoomInfoforSort.CompareTo, so the closest rooms are
			// offered first.
			RoomInfoList.Sort ();
			List<MPRoomItem> RuminameList = new List<MPRoomItem> ();
			int count_GPS = 0;
			int count_FB = 0;
			foreach (var rif in RoomInfoList) {
				int recoveryflag = 0;//0readyのぜんいん　1満員　2　ぜんいん
				bool gpsmatching = false;
				// Two quotas: up to MRC_GPS non-friend matches, where only GPS profiles also need
				// the radius check, and up to MRC_FB friend matches. Bit 1 or 2 of recoveryflag is
				// set once each quota is full.
				if (count_GPS < mp.MRC_GPS) {
					if (isMatchTypeIsGPS) {
						gpsmatching = GPSManager.IsRoomRange (this.mGame.mPlayer.MPRad, rif.dist) || GameMain.USE_DEBUG_MULTIPLAY_MATCHING;
					} else {
						gpsmatching = true;
					}
				} else {
					recoveryflag |= 1;
				}

				bool fbmatching = false;
				bool isfriend = false;
				if (count_FB < mp.MRC_FB) {
					fbmatching = rif.isfriend;
					isfriend = fbmatching;
				} else {
					recoveryflag |= 2;
					isfriend = rif.isfriend;
				}

				// A room counts toward the friend quota when fbmatching, otherwise toward the GPS
				// quota. A friend's room found after the friend quota is full can still enter
				// through the GPS quota and keeps its friend mark. Rooms whose data fails to parse
				// are counted in ErrorCount and skipped.
				if (gpsmatching || fbmatching) {
					NetworkManager.ROOMDATA rd = NetworkManager.instance.CreateRoomData (rif.roomInfo);
					if (rd != null) {
						if (rd.nickname != "TESTMANYROOM") {
							MPRoomList.MakeAddItem (RuminameList, rd, isfriend);
							if(fbmatching){
								count_FB++;
							}else{
								count_GPS++;	
							}
						}
					} else {
						ErrorCount++;
					}
				}
				// With both quotas full nothing more can be added, so the scan stops.
				if (recoveryflag == 3) {
					break;
				}
			}
			if (RuminameList.Count <= 0) {
				return false;
			}

			//AUTOの場合は無作為に探す
			if (isAutoMatching) {
				int m_indx = 0;
				// Auto picks among the first m_noise rooms, where m_noise is MATCH_NOISE capped at
				// count − 1. Example: noise 3 with 5 rooms picks index 0–2; noise 3 with 2 rooms
				// gives Range(0,1), so index 0.
				if (mp.MATCH_NOISE>1 && RuminameList.Count >1) {//
					int m_noise = mp.MATCH_NOISE;
					if (m_noise >= RuminameList.Count) {
						m_noise = RuminameList.Count - 1;
					}
					m_indx = UnityEngine.Random.Range (0, m_noise);
				}
				this.selectRoomData = RuminameList [m_indx].roomData;
			} else {
				// 参加者リストを表示。
				this.mMPRoomList = MPRoomList.Make(
					this.gameObject, this.gameObject,
					this.eventAtlas,
					RuminameList,
					0.0f, this.listY, this.mBaseDepth + 10, mDialogFrame.width - 70, this.listH,
					this.mListSortingOrder, this.mListDepth);
			}
			return true;
		}
		//全部屋からさがすのでも同じ。
		else if (this.mode == Mode.OTHERS_ALLROOM)
		{
			RoomInfo[] rinfoAry = null;
			rinfoAry = NetworkManager.instance.GetRoomList();
			JALTAROLog.W ("NetworkManager.instance.GetRoomList.Length = " + rinfoAry.Length);
			foreach(RoomInfo rinfo in rinfoAry)
			{
				// The same open, visible and player-count filter applies here, but without the
				// stage filter. Each room's stage is instead checked against the event's level
				// list below.
				if (!rinfo.open || !rinfo.visible || rinfo.removedFromList || rinfo.playerCount >= 4) {
					continue;
				}

				RoomInfoforSort r = new RoomInfoforSort ();
				r.roomInfo = rinfo;
				if (isMatchTypeIsAverageVictoryPoint)
				{
					float ActVal = NetworkManager.GetRoomInfoAverageVictoryPoint(rinfo);
					double TagVal = System.Math.Abs(ActVal -AVE_MATCHNUM_TMP);
					r.dist = TagVal*100;
				}
				else if (isMatchTypeIsRandom)
				{
					r.dist = UnityEngine.Random.Range(0f, 10f);
				}
				else
				{
					float lat = NetworkManager.GetRoomInfoLatitude (rinfo);
					float lng = NetworkManager.GetRoomInfoLongitude (rinfo);
					double dist = GPSManager.CalRoomDistance(lat, lng, this.mGame.mPlayer.MPLat, this.mGame.mPlayer.MPLng);
					r.dist = dist;
				}

				if (this.isFriendDict.ContainsKey (NetworkManager.GetRoomInfoHiveID (rinfo))) {
					r.isfriend = true;
				}

				RoomInfoList.Add (r);
			}

			//全部屋のダイアログはそのユーザーが入れる部屋の一覧をつくる。
			//さらに部屋をとる処理で条件が変わればまた失敗する。
			
			RoomInfoList.Sort ();
			List<MPRoomItem> RuminameList = new List<MPRoomItem> ();
			int count_GPS = 0;
			int count_FB = 0;
			foreach(var rif in RoomInfoList){
				int recoveryflag = 0;//0readyのぜんいん　1満員　2　ぜんいん
				bool gpsmatching = false;
				if(count_GPS < mp.MRC_GPS)
				{
					if (isMatchTypeIsGPS) {
						// All-room GPS matching uses the separate MPRadAllRoom radius.
						gpsmatching = GPSManager.IsRoomRange (this.mGame.mPlayer.MPRadAllRoom, rif.dist) || GameMain.USE_DEBUG_MULTIPLAY_MATCHING;
					} else {
						gpsmatching = true;
					}
				}else{
					recoveryflag |= 1;
				}
				bool fbmatching = false;
				bool isfriend = false;
				if(count_FB < mp.MRC_FB)
				{
					fbmatching = rif.isfriend;
					isfriend = fbmatching;
				}else{
					recoveryflag |= 2;
					isfriend = rif.isfriend;
				}

				if(gpsmatching || fbmatching)
				{
					NetworkManager.ROOMDATA rd = NetworkManager.instance.CreateRoomData (rif.roomInfo);
					if (rd != null) {
						if (rd.nickname != "TESTMANYROOM") {
							
							MPLevelInfo lt_findLevelInfo = null;
							// A room whose stage matches no level info is logged and skipped, and
							// it does not count toward either quota. When several levels match,
							// the last one wins.
							for(int ii = 0, los_max = this.mSeasonEvent4DialogInfo.MapInfoList[0].LevelInfoList.Count; ii < los_max; ii++)
							{
								MPLevelInfo levelInfo = this.mSeasonEvent4DialogInfo.MapInfoList[0].LevelInfoList[ii];
								if(levelInfo.NoticeStageNo == rd.stageIndex)
								{
									lt_findLevelInfo = levelInfo;
								}
							}

							if(lt_findLevelInfo == null)
							{
								//部屋とるのやめる
								JALTAROLog.E("SetupUIMultiRoomList MPLevelInfo Missig!! : rd.stageIndex = " + rd.stageIndex);
							}
							else
							{
								MPAllRoomList.MakeAddItem(RuminameList, rd, isfriend, (SeasonEvent4Dialog.RULE)lt_findLevelInfo.Rule, lt_findLevelInfo.DispStageNumber);
								if(fbmatching){
									count_FB++;
								}else{
									count_GPS++;	
								}
							}
						}
					}
					else
					{
						ErrorCount ++;
					}
				}
				if(recoveryflag == 3){
					break;
				}
			}

			JALTAROLog.W("Deserialize Error Count = " + ErrorCount);
			if (RuminameList.Count <= 0)
			{
				return false;
			}

			//AUTOの場合は無作為に探す
			if( isAutoMatching )
			{
				int m_indx = 0;
				if(mp.MATCH_NOISE>1 && RuminameList.Count >1)
				{//
					int m_noise = mp.MATCH_NOISE;
					if( m_noise >= RuminameList.Count )
					{
						m_noise = RuminameList.Count-1;
					}
					m_indx = UnityEngine.Random.Range(0,m_noise);
				}
				this.selectRoomData = RuminameList[m_indx].roomData;
			}
			else
			{
				// 参加者リストを表示。
				this.mMPRoomList = MPAllRoomList.Make2(
					this.gameObject, this.gameObject,
					this.eventAtlas,
					RuminameList,
					0.0f, this.listY, this.mBaseDepth + 10, mDialogFrame.width - 70, this.listH,
					this.mListSortingOrder, this.mListDepth);
			}
			return true;
		}
		else
		{
			List<MPRoomItem> RuminameList = new List<MPRoomItem>();

			RoomInfo rinfo = null;
			// The tutorial always uses the first level info. Stage loading relies on this
			// mpLevelInfo.
			this.mpLevelInfo = this.mSeasonEvent4DialogInfo.MapInfoList[0].LevelInfoList[0];
			// With auto matching, the dummy room is built from the first level's notice stage.
			// Otherwise it is built from selectStageData, using the GPS or the victory-point table
			// depending on the profile.
			if(isAutoMatching)
			{
				rinfo = new RoomInfo(NetworkManager.instance.TutorialDummyRoomDataStringByNumber(this.mpLevelInfo.NoticeStageNo),
				                     NetworkManager.instance.TutorialDummyRoomHashTableAverageVictoryPoint(this.selectStageData));
			}
			else if(isMatchTypeIsGPS)
			{
				rinfo = new RoomInfo(NetworkManager.instance.TutorialDummyRoomDataString(this.selectStageData),
				                     NetworkManager.instance.TutorialDummyRoomHashTable(this.selectStageData));
			}
			else
			{
				rinfo = new RoomInfo(NetworkManager.instance.TutorialDummyRoomDataString(this.selectStageData),
				                     NetworkManager.instance.TutorialDummyRoomHashTableAverageVictoryPoint(this.selectStageData));
			}

			NetworkManager.ROOMDATA rd = NetworkManager.instance.CreateRoomData(rinfo);
			
			// Auto matching selects the single dummy room directly. Otherwise a one-item list is
			// shown and the player taps it.
			if(isAutoMatching)
			{
				this.selectRoomData = rd;
			}
			else
			{
				MPRoomList.MakeAddItem(RuminameList, rd, false);
				
				this.mMPRoomList = MPRoomList.Make(
					this.gameObject, this.gameObject,
					this.eventAtlas,
					RuminameList,
					0.0f, this.listY, this.mBaseDepth + 10, mDialogFrame.width - 70, this.listH,
					this.mListSortingOrder, this.mListDepth);
			}

			return true;
		}
	}


	public void StartCheckTimeOut(float _time)
	{
		JALTAROLog.I("StartCheckTimeOut");
		// The coroutine is started by name so that StopCoroutine("OnTimeOut") can stop an earlier
		// run. Restarting also resets the flag.
		StopCoroutine("OnTimeOut");
		this.timeoutflag = false;
		StartCoroutine("OnTimeOut", _time);
	}

	public void StopCheckTimeOut()
	{
		StopCoroutine("OnTimeOut");
		this.timeoutflag = false;
	}

	public System.Collections.IEnumerator OnTimeOut(float _time)
	{
		yield return new WaitForSeconds(_time);
		this.timeoutflag = true;
		JALTAROLog.I("OnTimeOut");
	}


	private bool IsAutoMatching ()
	{
		MPProfile mp = GameMain.GetMPProfile();
		// Auto matching needs the profile switch and a joining mode. ROOMMASTER never qualifies,
		// and the tutorial is covered by IsAutoMatchingTutorial instead.
		return mp.IsEnableAutoRoomConnectAutoMatching() && (this.mode == Mode.OTHERS_ALLROOM || this.mode == Mode.OTHERS);
	}
	private bool IsAutoMatchingTutorial ()
	{
		MPProfile mp = GameMain.GetMPProfile();
		return mp.IsEnableAutoRoomConnectAutoMatching() && this.mode == Mode.TUT_OTHERS;
	}

	public void OnCloseMPInRoomPlayersDialog() {
		// The result is taken before the reference is dropped. Nulling the reference also lets
		// OnCancelPushed work again.
		if (this.mMPInRoomPlayersDialog != null)
		{
			// Close を待たずに 参照を切っても困らない
			this.mMPInRoomPlayersDialog_Result = this.mMPInRoomPlayersDialog.resultflag;
		}
		this.mMPInRoomPlayersDialog = null;
	}



#region コールバック系
	public virtual void OnPhotonMaxCccuReached()
	{
		// Each callback below logs its name and raises its flag. Only the flags that SubUpdate
		// reads change the flow.
		this.AddDebugMessage("[PUN CB]OnPhotonMaxCccuReached");
		
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonMaxCccuReached, true);
	}

	public virtual void OnConnectedToPhoton()
	{
		this.AddDebugMessage("[PUN CB]OnConnectedToPhoton");
		
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectedToPhoton, true);
	}

	public virtual void OnConnectedToMaster()
	{
		this.AddDebugMessage("[PUN CB]OnConnectedToMaster");
		
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectedToMaster, true);
	}

	public virtual void OnCreatedRoom()
	{
		this.AddDebugMessage("[PUN CB]OnCreatedRoom");
		
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnCreatedRoom, true);
	}
	
	public virtual void OnJoinedLobby()
	{
		this.AddDebugMessage("[PUN CB]OnJoinedLobby");
		
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnJoinedLobby, true);
	}

	public virtual void OnLeftLobby()
	{
		this.AddDebugMessage("[PUN CB]OnLeftLobby");
		
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnLeftLobby, true);
	}

	public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg)
	{
		int code = -1;
		string msg = "NONE";
		// When codeAndMsg is present, element 0 is parsed as an integer code and element 1 is read
		// as the message. A null or empty array leaves -1 and "NONE", used only for the debug
		// message.
		if (codeAndMsg != null && 0 < codeAndMsg.Length) {
			code = int.Parse (codeAndMsg [0].ToString ());
			msg = codeAndMsg [1].ToString ();
		}

		this.AddDebugMessage(string.Format("[PUN CB][{0}]OnPhotonCreateRoomFailed({1})", code.ToString(), msg));

		photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonCreateRoomFailed, true);
	}
	
	public virtual void OnJoinedRoom()
	{
		this.AddDebugMessage("[PUN CB]OnJoinedRoom");
		
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnJoinedRoom, true);
	}

	public virtual void OnLeftRoom()
	{
		this.AddDebugMessage("[PUN CB]OnLeftRoom");
		
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnLeftRoom, true);
	}

	public virtual void OnPhotonRandomJoinFailed()
	{
		this.AddDebugMessage("[PUN CB]OnPhotonRandomJoinFailed");
		
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonRandomJoinFailed, true);
	}

	public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
		this.AddDebugMessage("[PUN CB]OnPhotonJoinRoomFailed");
		
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonJoinRoomFailed, true);
	}

	public virtual void OnDisconnectedFromPhoton()
	{
		this.AddDebugMessage("[PUN CB]OnDisconnectedFromPhoton");
		
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnDisconnectedFromPhoton, true);
	}

	public virtual void OnFailedToConnectToPhoton()
	{
		this.AddDebugMessage("[PUN CB]OnFailedToConnectToPhoton");
		
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnFailedToConnectToPhoton, true);
	}

	public virtual void OnConnectionFail()
	{
		this.AddDebugMessage("[PUN CB]OnConnectionFail");
		
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectionFail, true);
	}

	public virtual void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		this.AddDebugMessage("[PUN CB]OnPhotonPlayerConnected");
		this.AddDebugMessage(">>>>> " + player.ToStringFull());
		
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonPlayerConnected, true);
	}

	public virtual void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		this.AddDebugMessage("[PUN CB]OnPhotonPlayerDisconnected");
		this.AddDebugMessage(">>>>> " + player.ToStringFull());
		
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonPlayerDisconnected, true);
	}

	public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
	{
		this.AddDebugMessage("[PUN CB]OnPhotonPlayerPropertiesChanged");
		
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonPlayerPropertiesChanged, true);
	}

	public virtual void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged)
	{
		this.AddDebugMessage("[PUN CB]OnPhotonCustomRoomPropertiesChanged");
		
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonCustomRoomPropertiesChanged, true);
	}

	public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{
		this.AddDebugMessage("[PUN CB]OnMasterClientSwitched");
		
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnMasterClientSwitched, true);
	}

	/// <summary>
	/// Sort wrapper holding a room, its match distance and whether its host is a friend.
	/// </summary>
	private class RoomInfoforSort : IComparable
	{
		public RoomInfo roomInfo;
		public double dist;
		public bool isfriend;
		
		int IComparable.CompareTo(object _obj)
		{
			return this.CompareTo(_obj as RoomInfoforSort);
		}
		
		private int CompareTo (RoomInfoforSort _obj)
		{
			try
			{
				if (_obj != null)
				{
					// The difference is truncated to int. Example: 0.7 against 0.2 gives 0, so the
					// two sort as equal; 150.0 against 49.5 gives 100. A null or non-matching
					// other object returns int.MaxValue.
					return (int)(this.dist - _obj.dist);
				}
			}
			catch (Exception)
			{
			}
			return int.MaxValue;
		}
	}
#endregion


#region ***** デバッグ用 **********************************
	// ----------
	private void UpdateDebugGameState()
	{
	}
	
	/// <summary>
	/// Both debug helpers have empty bodies, so the AddDebugMessage calls throughout the state
	/// machine have no effect.
	/// </summary>
	private void AddDebugMessage( string _txt )
	{
	}
	// ----------
#endregion ***** デバッグ用 **********************************
}
