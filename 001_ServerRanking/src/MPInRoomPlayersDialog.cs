/*
 * Runs the in-room lobby dialog for a multiplayer match. It lists the players in the current
 * Photon room, counts down a wait timer on the master client, and takes everyone from the room to
 * game start, or out again when something fails. Update drives the inherited open and close states
 * and, while in MAIN, calls SubUpdate, a per-frame state machine keyed on gamestate. The PUN
 * callbacks only latch flags in photonCallbackFlags, which SubUpdate reads and clears on a later
 * frame, so network events are handled inside the normal update loop. Failures go through
 * SetGameState_Dialog to a ConfirmDialog and then a close; a successful start sets resultflag
 * before Close, and OnCloseFinished runs the registered callback and destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Text;
using System.Linq;


/// <summary>
/// Builds on DialogBase. The members mBaseState, mJelly, mDialogFrame, mBaseDepth and mGame used
/// below are inherited.
/// </summary>
public class MPInRoomPlayersDialog : DialogBase
{
    /// <summary>
    /// Seconds the master client waits for players. SubUpdate subtracts Time.deltaTime from it each
    /// frame in STATE_ROOM_UPDATE; when it reaches zero the room is closed with a TIMEOUT or
    /// NOT_ENOUGH_MEMBERS dialog.
    /// </summary>
    private const float MASTER_WAITTIME = 90.0f;
    /// <summary>
    /// Floor the master's countdown is raised to when a player joins. With 12 s left a join sets it
    /// to 30; with 50 s left it stays at 50, so a join never shortens the wait.
    /// </summary>
    private const float MASTER_WAITTIME_ADDPLAYER_RETURNTIME = 30.0f;

    /// <summary>
    /// Values for gamestate, the state variable of SubUpdate. STATE_NONE matches case 0, which does
    /// the first setup. CreateErrorDialogText prints the current value in hex inside error codes,
    /// so changing these numbers changes the codes users see.
    /// </summary>
    private const int STATE_NONE = 0;
    private const int STATE_ROOM_WAIT = 7340032;
    private const int STATE_ROOM_UPDATE = 7344128;
    private const int STATE_ROOM_REFRESH = 8388608;
    private const int STATE_ROOM_WAIT_INWAIT = 8392704;
    private const int STATE_SALLY = 9437184;
    private const int STATE_SALLY_GRIFON = 9437440;
    private const int STATE_SALLY_DIOR = 9441280;
    private const int STATE_NEXTGAME_CHANCE = 9445376;
    private const int STATE_GO_NEXTGAME = 9449472;
    private const int STATE_GO_NEXTGAME_INWAIT = 9449728;
    private const int STATE_TUT_WAIT = 12582912;
    private const int STATE_TUT_WAIT_COUNT = 12587008;
    private const int STATE_TUT_WAIT_END = 12587264;
    /// <summary>
    /// STATE_DIALOG opens the prepared ConfirmDialog. STATE_DIALOG_CLOSE closes this dialog once no
    /// ConfirmDialog remains and GetBusy is false.
    /// </summary>
    public const int STATE_DIALOG = 1073741824;
    private const int STATE_DIALOG_INWAIT = 1073745920;
    public const int STATE_DIALOG_CLOSE = 1090519040;
    private const int STATE_DIALOG_CLOSE_INWAIT = 1090523136;
    public const int STATE_COM = 1342177280;

    /// <summary>
    /// Set in Init. TUT_OTHERS selects the tutorial path: cancel is ignored, the timer is not
    /// synced, and the game starts automatically after a fixed 3 s wait.
    /// </summary>
    public MPRoomDialog.Mode mode;

    //=============================================================================
    int gamestate = 0;
    public LevelInfoDialog.SELECT_ITEM mSelectItem;
    private const float TIMEOUT = 10.0f;

    /// <summary>
    /// State that SubUpdate moves to after the ConfirmDialog opened by SetGameState_Dialog is
    /// dismissed. Every call in this class passes STATE_DIALOG_CLOSE.
    /// </summary>
    private int dialognextgamestate = 0;

    public bool saveRequest = false;
    /// <summary>
    /// Invoked from OnCloseFinished after the close animation and the short wait, just before the
    /// GameObject is destroyed.
    /// </summary>
    private OnDialogClosed m_callback;

    private float m_listH;
    /// <summary>
    /// Vertical position passed to MPInRoomPlayersList.Make on each rebuild of the list.
    /// </summary>
    private float listY = -400f;

    /// <summary>
    /// Player list widget. It is null until the first pass of STATE_ROOM_WAIT, rebuilt from scratch
    /// on every refresh, and destroyed on error and in Close.
    /// </summary>
    private MPInRoomPlayersList m_MPInRoomPlayersList = null;

    /// <summary>
    /// Values for resultflag. The flag is set just before Close, so by the time the close callback
    /// runs it says how the dialog ended: backed out, or starting as the master (server) or as
    /// another client.
    /// </summary>
    public const int RESULT_BACK = 2;
    public const int RESULT_PLAY_SERVER = 16;
    public const int RESULT_PLAY_CLIENT = 32;
    public int resultflag;

    /// <summary>
    /// Set to true by OnTimeOut once its delay passes without a StopCheckTimeOut call or a restart.
    /// </summary>
    public bool timeoutflag = false;
    public bool isGetItems = false;
    public bool isConnnection = false;
    public bool isSucess = false;
    public bool connecting = false;

    /// <summary>
    /// ConfirmDialog currently shown. While it is non-null, cancel and STATE_DIALOG_CLOSE are
    /// blocked. OnCommonDialogClosed sets it back to null, which is what STATE_DIALOG_INWAIT polls
    /// for.
    /// </summary>
    ConfirmDialog m_confirmDialog = null;

    /// <summary>
    /// Filled in by SetGameState_Dialog and read by STATE_DIALOG when it creates the ConfirmDialog.
    /// </summary>
    string dialogtitle = string.Empty;
    string dialogtext = string.Empty;
    DIALOG_SIZE dialogSize = DIALOG_SIZE.MEDIUM;

    /// <summary>
    /// Extra UIPanel created under this dialog's parent rather than under the dialog itself, so
    /// destroying this GameObject does not take it along. ConfirmDialogs are parented here.
    /// </summary>
    private GameObject m_FrontUIPanelGO = null;

    private UIImageButton m_GameStartButton = null;
	private UILabel m_OnlyPlayerLabel = null;

    /// <summary>
    /// Countdown digits. They are redrawn only when the whole-second value changes.
    /// </summary>
    private NumberImageString m_TimeOutCountIS = null;
    /// <summary>
    /// Seconds left on the wait timer. The master counts it down and writes it to mR_MultiBF.time
    /// in SyncVarUpdate; other clients copy that value back every frame.
    /// </summary>
    private float mTimeOutCount = MASTER_WAITTIME;
    /// <summary>
    /// Last whole-second value drawn. Starting at -1 makes the first comparison differ, so the
    /// digits are drawn on the first STATE_ROOM_UPDATE frame.
    /// </summary>
    protected int oldTimeCount = -1;

    private string mMessage = null;

    /// <summary>
    /// Tutorial delay in seconds. STATE_TUT_WAIT sets it to 3 and STATE_TUT_WAIT_COUNT counts it
    /// down.
    /// </summary>
    private float mTime;
    /// <summary>
    /// Used by the SetTickWait/CheckTickWait pair: duration accumulates frame time, and the wait
    /// ends once it exceeds waittime.
    /// </summary>
    protected float waittime;
    protected float duration;
    protected float lastTime;
    /// <summary>
    /// Set once START_GAME is seen. After that, OnPlayPushed no longer sends DECIDE_PLAYER.
    /// </summary>
    private bool mbAlreadyDecide;
    private JALTAROImage eventAtlas;
    public FAILKIND failKind;

    /// <summary>
    /// Sorting order and depth handed to MPInRoomPlayersList.Make. ReadySortingOrder replaces both
    /// values.
    /// </summary>
    private int m_ListSortingOrder = 300;
    private int m_ListDepth = 300;
    /// <summary>
    /// Latched PUN events. A callback sets a flag; SubUpdate reads each flag it cares about and
    /// clears it, so one event causes one reaction.
    /// </summary>
    private PhotonNetworkingMessageFlags photonCallbackFlags = new PhotonNetworkingMessageFlags();

    public readonly string[] failTextTbl = new string[] { "Purchase fail", "Purchase fail" };

    public delegate void OnDialogClosed();

    public MPInRoomPlayersDialog()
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

    /// <summary>
    /// The front panel hangs off the parent object, so destroying this GameObject would leave it
    /// behind. It is removed here explicitly.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        if (m_FrontUIPanelGO != null)
        {
            SDGraphics.SafeDestroy(m_FrontUIPanelGO.gameObject);
            m_FrontUIPanelGO = null;
        }
    }

    public override bool GetBusy()
    {
        // Busy unless the dialog is in MAIN and NetworkManager reports neither a reconnect in
        // progress nor a pending reconnect request. Cancel, play and the final close in
        // STATE_DIALOG_CLOSE all wait on this.
        if (mBaseState.GetStatus() == BASE_STATE.MAIN)
        {
            if (NetworkManager.instance.mReconnecting == false &&
                NetworkManager.instance.mReconnectReq == false)
            {
                return false;
            }
        }
        return true;
    }

    public void Init(
        MPRoomDialog.Mode _mode,
        IStageData _sd,
        NetworkManager.ROOMDATA _selectRoomData,
        JALTAROImage _eventAtlas)
    {
        // Only the mode and the event atlas are kept. The stage data and room data parameters are
        // not stored.
        mode = _mode;
        eventAtlas = _eventAtlas;
    }

    public override void BuildDialog()
    {
        JALTAROLog.I("MPInRoomPlayersDialog BuildDialog");
        UIFont atlasFont = SDGraphics.LoadFont();
        
        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
		// Full-screen dark filter, 3000x3000 at 35% black. The collider added below catches taps
		// aimed at anything behind the dialog.
		UISprite blackFilter = Util.CreateSprite ("Filter", this.gameObject, atlas);
		Util.SetSpriteInfo(blackFilter, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		blackFilter.type = UIBasicSprite.Type.Sliced;
		blackFilter.SetDimensions(3000, 3000);
        blackFilter.color = new Color(0f, 0f, 0f, 0.35f);

		NGUITools.AddWidgetCollider(blackFilter.gameObject);

        string boardTitle;
        boardTitle = Localization.Get("MPInRoomPlayersDialog_Title");
        InitDialogFrame(DIALOG_SIZE.XLARGE, DIALOG_STYLE.TITLED, boardTitle, 0, "61");

        // The description label is created only when mMessage has text. It sits at (0,-100), the
        // same position the countdown uses.
        if (string.IsNullOrEmpty(mMessage) == false)
        {
            UILabel messageLabel = Util.CreateLabel("Desc", this.gameObject, atlasFont);
            Util.SetLabelInfo(messageLabel, mMessage,
                mBaseDepth + 3,
                new Vector3(0f, -100f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
            SetDialogLabelEffect(messageLabel);

            int messageWidth = 480;
            int messageHeight = 100;
            messageLabel.SetDimensions(messageWidth, messageHeight);
            messageLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
        }

		{
			// The countdown first shows the starting value of mTimeOutCount, (int)90 = 90, until
			// STATE_ROOM_UPDATE redraws it.
			m_TimeOutCountIS = Util.CreateGameObject("Count", this.gameObject).AddComponent<NumberImageString>();
            m_TimeOutCountIS.Init(
                3,
                (int)mTimeOutCount,
                mBaseDepth + 3,
                1.0f,
                UIWidget.Pivot.Center,
                true,
                false,
                0);
            m_TimeOutCountIS.SetColor(Def.DEFAULT_MESSAGE_COLOR);
            m_TimeOutCountIS.transform.localPosition = new Vector3(0f,
                -100f, 0f);
		}

        // UIPanel
        GameObject panelGO = Util.CreateGameObject("FrontPanel", this.gameObject.transform.parent.gameObject);
        // The sorting order chosen here is not the final one: ReadySortingOrder below sets it
        // again.
        UIPanel panel = panelGO.AddComponent<UIPanel>();
        if(m_MPInRoomPlayersList != null && m_MPInRoomPlayersList.ListPanel != null)
        {
            panel.sortingOrder = m_MPInRoomPlayersList.ListPanel.sortingOrder + 100;
        }
        else
        {
            panel.sortingOrder = 500;
        }
        panel.depth = Def.SORTINGORDER_MPINROOMPLAYERSLIST + 20;
        m_FrontUIPanelGO = panelGO;

        // Called after the panel exists so its sorting order can be set. It also stores the order
        // and depth used by every later list build.
        ReadySortingOrder(Def.SORTINGORDER_MPINROOMPLAYERSLIST);

        // The cancel button routes to OnCancelPushed, the same handler the back key uses.
        CreateCancelButton("OnCancelPushed");
    }

    /// <summary>
    /// The front panel draws at _so + 20, above the list, which is built with _so as both sorting
    /// order and depth. For example, _so = 300 gives the list 300 and the panel 320. Lists rebuilt
    /// later pick up the stored values.
    /// </summary>
    public void ReadySortingOrder(int _so)
    {
        if (m_FrontUIPanelGO != null)
        {
            UIPanel panel = m_FrontUIPanelGO.GetComponent<UIPanel>();
            if (panel != null)
            {
                panel.sortingOrder = _so + 20;
            }
        }

        m_ListSortingOrder = _so;
        m_ListDepth = _so;
    }

    public override void OnOpenFinished()
    {

    }

    public override void OnCloseFinished()
    {
        // Runs at the end of AFTER_CLOSE. It clears Server.ManualConnecting, notifies the owner,
        // then destroys the dialog; resultflag is already final at this point.
        Server.ManualConnecting = false;

        if (m_callback != null)
        {
            m_callback();
        }

        Destroy(this.gameObject);
    }

    // キー入力で戻る
    public override void OnBackKeyPress()
    {
        // Passing null is fine, because OnCancelPushed never reads its argument.
        OnCancelPushed(null);
    }

	public void OnCancelPushed(GameObject go)
	{
		//通信番長の場合はキャンセルできない
		if (mode == MPRoomDialog.Mode.TUT_OTHERS)
		{
			return;
		}

        if (connecting || m_confirmDialog != null)
        {
            return;
        }

        if ( GetBusy() == false )
        {
            if (NetworkManager.instance != null && NetworkManager.instance.isMasterClient)
            {
                foreach (PhotonPlayer photonPlayer in NetworkManager.instance.playerList)
                {
                    if (photonPlayer.isLocal == false)
                    {
                        NetworkManager.instance.CloseConnection(photonPlayer);
                    }
                }

                NetworkManager.instance.CloseRoom();
            }

            mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
            resultflag = RESULT_BACK;        // 閉じたとき何もおこさねーよーに
            Close();
        }
    }

    public void SetClosedCallback(OnDialogClosed callback)
    {
        m_callback = callback;
    }

    public void OnPlayPushed()
    {
        if (GetBusy())
        {
            return;
        }

        if (mBaseState.GetStatus() == BASE_STATE.MAIN)
        {
            if (GameMain.mR_MultiBF.nwstate == R_MultiBF.NWSTATE.NONE && mbAlreadyDecide == false)
            {
                // Start button handler. It broadcasts DECIDE_PLAYER only while the shared network
                // state is still NONE and no start has been latched. SubUpdate then sees nwstate
                // become DECIDE_PLAYER in STATE_ROOM_UPDATE and enters STATE_SALLY.
                GameMain.mR_MultiBF.SendRPC_SendState(R_MultiBF.NWSTATE.DECIDE_PLAYER);

                mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PLAY_BUTTON, -1, 1f);
            }
        }
    }

    public override void Update()
    {
        // While NetworkManager is reconnecting or has a reconnect request, the whole update is
        // skipped, including the base state machine. Timers, the countdown and the close wait all
        // pause until the reconnect settles.
        if (NetworkManager.instance != null)
        {
            if (NetworkManager.instance.mReconnecting || NetworkManager.instance.mReconnectReq)
            {
                return;
            }
        }

        switch (mBaseState.GetStatus())
        {
            // Base flow runs INIT, OPEN, MAIN, CLOSE, AFTER_CLOSE, WAIT. SubUpdate and back-key
            // handling run only in MAIN.
            case BASE_STATE.INIT:
                mJelly.Open(false);
                mBaseState.Change(BASE_STATE.OPEN);
                mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_DIALOG_OPEN, -1, 1f);
                break;
            case BASE_STATE.OPEN:
                if (mJelly.IsMoveFinished())
                {
                    OnOpenFinished();
                    mBaseState.Change(BASE_STATE.MAIN);
                }
                break;

            case BASE_STATE.MAIN:
                SubUpdate();

                // 戻るキー押下時の処理
                if (mGame.mBackKeyTrg)
                {
                    OnBackKeyPress();
                }
                break;

            case BASE_STATE.CLOSE:
                if (mJelly.IsMoveFinished())
                {
                    // POP後一時停止するタイマー設定
                    mAfterCloseWaitTimer = 0.2f;
                    // パネルのレイアウトを更新しないようにするため、コンポーネントをOFFにしておく
                    UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
                    foreach (UIWidget widget in widgets)
                    {
                        widget.enabled = false;
                    }

                    // AFTER_CLOSEに遷移
                    mBaseState.Change(BASE_STATE.AFTER_CLOSE);
                }
                break;
            case BASE_STATE.AFTER_CLOSE:
                // 0.2 s after the close animation ends, OnCloseFinished runs once. The state then
                // parks in WAIT so it is not called again.
                mAfterCloseWaitTimer -= Time.deltaTime;
                if (mAfterCloseWaitTimer < 0.0f)
                {
                    OnCloseFinished();
                    mBaseState.Change(BASE_STATE.WAIT);
                }
                break;
            case BASE_STATE.WAIT:
                break;
        }

        // Advances the inherited state object on every frame that the reconnect check did not
        // skip.
        mBaseState.Update();
    }

    public override void Close()
    {
        // Starts the base close animation and destroys the player list straight away, rather than
        // leaving it to the later destroy in OnCloseFinished.
        base.Close();
        if (m_MPInRoomPlayersList != null)
        {
            SDGraphics.SafeDestroy(m_MPInRoomPlayersList.gameObject);
            m_MPInRoomPlayersList = null;
        }
    }

    public void OnCommonDialogClosed(ConfirmDialog.SELECT_ITEM item)
    {
        // Clearing the reference releases STATE_DIALOG_INWAIT and unblocks cancel.
        // OnCommonDialogClosed is the callback wired up in STATE_DIALOG.
        m_confirmDialog = null;
    }

    public void OnErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
    {
        m_confirmDialog = null;
    }

    public void SubUpdate()
    {
        // Per-frame room state machine, called only from Update in MAIN. A match runs 0, ROOM_WAIT
        // (build the UI), then ROOM_UPDATE (poll), looping through ROOM_REFRESH and
        // ROOM_WAIT_INWAIT for list rebuilds. It continues to SALLY, then GRIFON on the master or
        // DIOR on others, then NEXTGAME_CHANCE, GO_NEXTGAME and close. The tutorial runs
        // ROOM_WAIT, TUT_WAIT, TUT_WAIT_COUNT, TUT_WAIT_END. Errors run DIALOG, DIALOG_INWAIT,
        // DIALOG_CLOSE.
        switch (gamestate)
        {
            case 0:
                // Refreshes mpInfoArray before the first list build. The goto then runs ROOM_WAIT
                // in the same frame.
                NetworkManager.instance.UpdateMpInfoDict();
                // ルーム内プレイヤー数表示
                gamestate = STATE_ROOM_WAIT;
                goto case STATE_ROOM_WAIT;

            case STATE_ROOM_WAIT:
                {
                    bool error = false;

                    // A lost connection counts as an error only when no reconnect is pending. A
                    // reconnect failure, a connection failure or a master switch always counts. A
                    // player leaving counts only when playerList ends up empty.
                    if (NetworkManager.IsConnected == false)
                    {
                        if (NetworkManager.instance == null || (NetworkManager.instance.mReconnectReq == false && NetworkManager.instance.mReconnecting == false))
                        {
                            error = true;
                        }
                    }

                    if (NetworkManager.instance != null && NetworkManager.instance.mReconnectingFail == true)
                    {
                        NetworkManager.instance.mReconnectingFail = false;
                        error = true;
                    }

                    if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnConnectionFail) == true)
                    {
                        photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectionFail, false);
                        error = true;
                    }

                    if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnMasterClientSwitched) == true)
                    {
                        photonCallbackFlags.Set(PhotonNetworkingMessage.OnMasterClientSwitched, false);
                        error = true;
                    }

                    if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnPhotonPlayerDisconnected) == true)
                    {
                        photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonPlayerDisconnected, false);
                        if (NetworkManager.instance.playerList.Length == 0)
                        {
                            error = true;
                        }
                    }

                    // On error the master disconnects the remote players and closes the room;
                    // every client then leaves and gets the server-disconnect dialog. The error
                    // code is built before gamestate changes, so it carries ROOM_WAIT's value.
                    if (error == true)
                    {
                        if (m_MPInRoomPlayersList != null)
                        {
                            Destroy(m_MPInRoomPlayersList.gameObject);
                            m_MPInRoomPlayersList = null;
                        }

                        if (NetworkManager.instance != null && NetworkManager.instance.isMasterClient)
                        {
                            foreach (PhotonPlayer photonPlayer in NetworkManager.instance.playerList)
                            {
                                if (photonPlayer.isLocal == false)
                                {
                                    NetworkManager.instance.CloseConnection(photonPlayer);
                                }
                            }

                            NetworkManager.instance.CloseRoom();
                        }

                        NetworkManager.instance.LeaveRoom();


                        SetGameState_Dialog(DialogType.MULTI_SERVER_DISCONNECT, STATE_DIALOG_CLOSE);
                        break;
                    }

                    AddDebugMessage(string.Format("Joined Room [Is master:{0}]", NetworkManager.instance.isMasterClient.ToString()));
                    // これがfalseだと、reconnectされてしまう
                    Server.ManualConnecting = false;

                    // Publishes the local booster property before the list reads boosters back
                    // through GetPUBooster.
                    SetupMyPhotonPlayer();

                    // The result is checked only after the button and labels exist, so the UI is
                    // complete even when this frame ends in the CONNECT0 dialog.
                    bool player_connectedflag = SetupUIMultiPlayersInRoomList();

                    // Any earlier start button is destroyed before a new one is made, so running
                    // this state again does not stack buttons.
                    if (m_GameStartButton != null)        // モード変更したと思われ
                    {
                        SDGraphics.SafeDestroy(m_GameStartButton.gameObject);
                        m_GameStartButton = null;
                    }

                    string imageName;
                    // The start button's sprite name depends on the player's LastInfiniteLife
                    // flag.
                    if (mGame.mPlayer.LastInfiniteLife == true)
                    {
                        imageName = "218";
                    }
                    else
                    {
                        imageName = "171";
                    }


                    UIImageButton imageButton = Util.CreateJellyImageButton("ButtonCancel", this.gameObject, eventAtlas);
                    Util.SetImageButtonInfo(imageButton, imageName,
                        	imageName, imageName,
							mBaseDepth + 3, new Vector3(0f, -mDialogFrame.height + 80f, 0f), Vector3.one);
                    Util.AddImageButtonMessage(imageButton, this.gameObject, "OnPlayPushed", UIButtonMessage.Trigger.OnClick);
                    m_GameStartButton = imageButton;

                    // Master outside the tutorial: the wait timer resets to 90 s and the waiting
                    // label is shown. The start button stays hidden until a refresh finds two or
                    // more live players; USE_DEBUG_MULTIPLAY shows it at once so a lone master can
                    // start.
                    if (NetworkManager.instance.isMasterClient && mode != MPRoomDialog.Mode.TUT_OTHERS)
                    {
                        mTimeOutCount = MASTER_WAITTIME;

                        UIFont atlasFont = SDGraphics.LoadFont();
                        UILabel messageLabel = Util.CreateLabel("Desc", this.gameObject, atlasFont);
                        Util.SetLabelInfo(messageLabel, Localization.Get("Multi Player WaitingOtherPlayer"),
                            mBaseDepth + 3,
                            new Vector3(0f, -mDialogFrame.height + 80f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
                        SetDialogLabelEffect(messageLabel);

                        int w = 480;
                        int h = 80;
                        messageLabel.SetDimensions(w, h);
                        messageLabel.overflowMethod = UILabel.Overflow.ShrinkContent;

                        m_OnlyPlayerLabel = messageLabel;


                        // Debug multiplay swaps which of the two widgets is visible, so a master
                        // alone in the room can press start.
                        if (!GameMain.USE_DEBUG_MULTIPLAY)
                        {
                            NGUITools.SetActive(m_GameStartButton.gameObject, false);
                            NGUITools.SetActive(m_OnlyPlayerLabel.gameObject, true);
                        }
                        else
                        {
                            NGUITools.SetActive(m_GameStartButton.gameObject, true);
                            NGUITools.SetActive(m_OnlyPlayerLabel.gameObject, false);
                        }
                    }
                    else
                    {
                        // Other clients and the tutorial never see a start button. The label shows
                        // either the tutorial text or the OnlyPlayer1 text filled with the colored
                        // nickname of the first mpInfoArray entry.
                        if (m_OnlyPlayerLabel != null)
                        {
                            SDGraphics.SafeDestroy(m_OnlyPlayerLabel.gameObject);
                            m_OnlyPlayerLabel = null;
                        }

                        UIFont atlasFont = SDGraphics.LoadFont();
                        UILabel messageLabel = Util.CreateLabel("Desc", this.gameObject, atlasFont);
                        SetDialogLabelEffect(messageLabel);

                        string text = string.Empty;
                        if (mode == MPRoomDialog.Mode.TUT_OTHERS)
                        {
                            text = Localization.Get("Multi Player Tutorial");
                        }
                        else
                        {
                            text = string.Format(Localization.Get("Multi Player OnlyPlayer1"),
                                NetworkManager.instance.mpInfoArray[0].GetColorNickName(Def.DEFAULT_MESSAGE_COLOR));
                        }

                        Util.SetLabelInfo(messageLabel, text,
                            mBaseDepth + 3,
                            new Vector3(0f, -mDialogFrame.height + 80f, 0f), 28, 0, 0, UIWidget.Pivot.Center);

                        int w = 480;
                        int h = 80;
                        messageLabel.SetDimensions(w, h);
                        messageLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
                        m_OnlyPlayerLabel = messageLabel;

						// Only the tutorial text is given the default message color here.
						if (mode == MPRoomDialog.Mode.TUT_OTHERS)
						{
							messageLabel.color = Def.DEFAULT_MESSAGE_COLOR;
						}

                        NGUITools.SetActive(m_GameStartButton.gameObject, false);
                    }

                    //一緒に遊ぶクライアントが見つからない場合は、切断処理を実行する
			        if(player_connectedflag == false)
			        {
				        SetGameState_Dialog(DialogType.CONNECT0, STATE_DIALOG_CLOSE);
				        break;
			        }

					// The tutorial goes to the fixed-delay start; a match goes to polling in
					// ROOM_UPDATE.
					if(mode == MPRoomDialog.Mode.TUT_OTHERS)
					{
						gamestate = STATE_TUT_WAIT;
					}
					else
					{
						//通信対戦
						gamestate = STATE_ROOM_UPDATE;
					}

					

                    break;
                }

            case STATE_ROOM_UPDATE:
                {
                    // check waiting timeout
                    if (NetworkManager.instance.isMasterClient)
                    {
                        // beforeFin records that the timer was still positive before this frame's
                        // subtraction, so the timeout acts only on the frame it crosses zero. For
                        // example, 0.01 s left minus a delta of 0.016 gives -0.006 and fires. A
                        // timer already at or below zero is simply held at 0.
                        bool beforeFin = false;

                        if (mTimeOutCount > 0.0f)
                        {
                            beforeFin = true;
                        }

                        mTimeOutCount -= Time.deltaTime;

                        if (mTimeOutCount <= 0.0f)
                        {
                            if (beforeFin)
                            {
                                // If the timer runs out while the start button is showing, the
                                // master disconnects the others, closes and leaves the room, and
                                // shows TIMEOUT. If the button is hidden, the last refresh found
                                // fewer than two live players, so the room ends with
                                // NOT_ENOUGH_MEMBERS.
                                if (m_GameStartButton.isActiveAndEnabled)
                                {
                                    if (NetworkManager.instance != null && NetworkManager.instance.isMasterClient)
                                    {
                                        foreach (PhotonPlayer photonPlayer in NetworkManager.instance.playerList)
                                        {
                                            if (photonPlayer.isLocal == false)
                                            {
                                                NetworkManager.instance.CloseConnection(photonPlayer);
                                            }
                                        }

                                        NetworkManager.instance.CloseRoom();
                                        NetworkManager.instance.LeaveRoom();
                                    }

                                    SetGameState_Dialog(DialogType.TIMEOUT, STATE_DIALOG_CLOSE);
                                    break;
                                }
                                else
                                {
                                    // プレイヤーが居なくて開始できないので強制終了！
                                    NetworkManager.instance.CloseRoom();
                                    NetworkManager.instance.LeaveRoom();
                                    SetGameState_Dialog(DialogType.NOT_ENOUGH_MEMBERS, STATE_DIALOG_CLOSE);
                                    break;
                                }
                            }
                            else
                            {
                                mTimeOutCount = 0.0f;
                            }
                        }
                    }

                    // Runs for the master and for the other clients; the others get their value
                    // from SyncVarUpdate. The cast truncates, so 29.8 and 29.1 both show 29 and
                    // the digits change once per second.
                    if (m_TimeOutCountIS != null &&
                        oldTimeCount != (int)mTimeOutCount)
                    {
                        oldTimeCount = (int)mTimeOutCount;
                        m_TimeOutCountIS.SetNum((int)mTimeOutCount);
                    }

                    bool error = false;

                    if (NetworkManager.IsConnected == false)
                    {
                        if (NetworkManager.instance == null || (NetworkManager.instance.mReconnectReq == false && NetworkManager.instance.mReconnecting == false))
                        {
                            error = true;
                        }
                    }

                    if (NetworkManager.instance != null && NetworkManager.instance.mReconnectingFail == true)
                    {
                        NetworkManager.instance.mReconnectingFail = false;
                        error = true;
                    }

                    if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnConnectionFail) == true)
                    {
                        photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectionFail, false);
                        error = true;
                    }

                    bool refresh = false;

                    // A join triggers a list rebuild. On the master it also raises the timer to at
                    // least MASTER_WAITTIME_ADDPLAYER_RETURNTIME.
                    if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnPhotonPlayerConnected) == true)
                    {
                        photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonPlayerConnected, false);
                        refresh = true;

                        if (NetworkManager.instance.isMasterClient)
                        {
                            if (mTimeOutCount < MASTER_WAITTIME_ADDPLAYER_RETURNTIME)
                            {
                                mTimeOutCount = MASTER_WAITTIME_ADDPLAYER_RETURNTIME;
                            }
                        }
                    }

                    // Refresh requests raised by NetworkManager and mR_MultiBF are consumed and
                    // cleared here.
                    if (NetworkManager.instance.listRefreshRequest == true)
                    {
                        NetworkManager.instance.listRefreshRequest = false;
                        refresh = true;
                    }

                    if (GameMain.mR_MultiBF.refreshRequest == true)
                    {
                        GameMain.mR_MultiBF.refreshRequest = false;
                        refresh = true;
                    }

                    if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnMasterClientSwitched) == true)
                    {
                        photonCallbackFlags.Set(PhotonNetworkingMessage.OnMasterClientSwitched, false);
                        error = true;
                    }

                    if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnPhotonPlayerDisconnected) == true)
                    {
                        photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonPlayerDisconnected, false);
                        // A leave that still leaves players in playerList rebuilds the list
                        // instead of ending the room.
                        if (NetworkManager.instance.playerList.Length == 0)
                        {
                            error = true;
                        }
                        else
                        {
                            refresh = true;
                        }
                    }

                    if (error == true)
                    {
                        if (m_MPInRoomPlayersList != null)
                        {
                            Destroy(m_MPInRoomPlayersList.gameObject);
                            m_MPInRoomPlayersList = null;
                        }

                        if (NetworkManager.instance != null && NetworkManager.instance.isMasterClient)
                        {
                            foreach (PhotonPlayer photonPlayer in NetworkManager.instance.playerList)
                            {
                                if (photonPlayer.isLocal == false)
                                {
                                    NetworkManager.instance.CloseConnection(photonPlayer);
                                }
                            }

                            NetworkManager.instance.CloseRoom();
                        }

                        NetworkManager.instance.LeaveRoom();

                        SetGameState_Dialog(DialogType.MULTI_SERVER_DISCONNECT, STATE_DIALOG_CLOSE);
                        break;
                    }

                    // ManualConnecting stays true from here through ROOM_REFRESH and is cleared
                    // one frame later in ROOM_WAIT_INWAIT.
                    if (refresh == true)
                    {
                        // Wait Player
                        Server.ManualConnecting = true;
                        gamestate = STATE_ROOM_REFRESH;
                        break;
                    }

                    // DECIDE_PLAYER is acted on only in a frame with no error and no refresh.
                    if (GameMain.mR_MultiBF.nwstate == R_MultiBF.NWSTATE.DECIDE_PLAYER)
                    {
                        gamestate = STATE_SALLY;
                        break;
                    }

                    // Reached only in a frame where nothing above changed the state.
                    GameMain.mR_MultiBF.NWStatusCheckAndCloseConnection();
                }
                break;

            case STATE_ROOM_REFRESH:
                {
                    // Rebuilds the list from fresh mpInfoArray data, then re-decides which of the
                    // start button and label is visible. The same row-count check as in ROOM_WAIT
                    // ends the room when the count is not 4.
                    NetworkManager.instance.UpdateMpInfoDict();

                    if (m_MPInRoomPlayersList != null)
                    {
                        SDGraphics.SafeDestroy(m_MPInRoomPlayersList.gameObject);
                        m_MPInRoomPlayersList = null;
                    }

                    bool player_connectedflag = SetupUIMultiPlayersInRoomList();

			        if(player_connectedflag == false)
			        {
				        SetGameState_Dialog(DialogType.CONNECT0, STATE_DIALOG_CLOSE);
				        break;
			        }

                    // The master may start with two or more live players, or in debug; otherwise
                    // the waiting text and default color are restored. Other clients see only the
                    // label, in white, with the tutorial or OnlyPlayer1 text.
                    if (NetworkManager.instance.isMasterClient == true)
                    {
                        if (GameMain.USE_DEBUG_MULTIPLAY ||
                            NetworkManager.instance.GetLivePlayerCount() >= 2)
                        {
                            NGUITools.SetActive(m_GameStartButton.gameObject, true);
                            NGUITools.SetActive(m_OnlyPlayerLabel.gameObject, false);
                        }
                        else
                        {
                            NGUITools.SetActive(m_GameStartButton.gameObject, false);
                            NGUITools.SetActive(m_OnlyPlayerLabel.gameObject, true);
                            m_OnlyPlayerLabel.text = Localization.Get("Multi Player WaitingOtherPlayer");
                            m_OnlyPlayerLabel.color = Def.DEFAULT_MESSAGE_COLOR;
                        }
                    }
                    else
                    {
                        NGUITools.SetActive(m_GameStartButton.gameObject, false);
                        NGUITools.SetActive(m_OnlyPlayerLabel.gameObject, true);

                        string text = string.Empty;
                        if (mode == MPRoomDialog.Mode.TUT_OTHERS)
                        {
                            text = Localization.Get("Multi Player Tutorial");
                        }
                        else
                        {
                            text = string.Format(Localization.Get("Multi Player OnlyPlayer1"),
                                NetworkManager.instance.mpInfoArray[0].GetColorNickName(Def.DEFAULT_MESSAGE_COLOR));
                        }

                        m_OnlyPlayerLabel.color = Color.white;
                        m_OnlyPlayerLabel.text = text;
                    }

                    // After a one-frame stop in ROOM_WAIT_INWAIT, which clears ManualConnecting,
                    // polling resumes in ROOM_UPDATE.
                    gamestate = STATE_ROOM_WAIT_INWAIT;
                }
                break;
            case STATE_ROOM_WAIT_INWAIT:
                {
                    Server.ManualConnecting = false;

                    gamestate = STATE_ROOM_UPDATE;
                }
                break;

            case STATE_SALLY:
                // Every client replies once to DECIDE_PLAYER. The master then counts replies in
                // GRIFON, while the others wait for START_GAME in DIOR.
                GameMain.mR_MultiBF.SendRPC_Reply();

                if (NetworkManager.instance.isMasterClient)
                {
                    gamestate = STATE_SALLY_GRIFON;
                }
                else
                {
                    gamestate = STATE_SALLY_DIOR;
                }
                break;
            case STATE_SALLY_GRIFON:
                // The master waits until replyCount reaches the live player count. For example,
                // with 3 live players and 3 replies, it resets the counters locally and remotely,
                // broadcasts START_GAME and moves to DIOR with the others.
                JALTAROLog.I("reply" + GameMain.mR_MultiBF.replyCount);

                GameMain.mR_MultiBF.NWStatusCheckAndCloseConnection();

                bool error_1 = false;

                if (NetworkManager.IsConnected == false)
                {
                    error_1 = true;
                }

                if (NetworkManager.instance != null && NetworkManager.instance.mReconnectingFail == true)
                {
                    NetworkManager.instance.mReconnectingFail = false;
                    error_1 = true;
                }

                if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnMasterClientSwitched) == true)
                {
                    photonCallbackFlags.Set(PhotonNetworkingMessage.OnMasterClientSwitched, false);
                    error_1 = true;
                }

                if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnConnectionFail) == true)
                {
                    photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectionFail, false);
                    error_1 = true;
                }

                // Maintenance is checked before the error flag, so it takes precedence. It goes
                // straight to STATE_DIALOG_CLOSE with no dialog and no room calls.
                if (GameMain.MaintenanceMode || GameMain.GetMPProfile().IsMaintenance())
                {
                    if (m_MPInRoomPlayersList != null)
                    {
                        Destroy(m_MPInRoomPlayersList.gameObject);
                        m_MPInRoomPlayersList = null;
                    }

                    gamestate = STATE_DIALOG_CLOSE;
                    break;
                }
                else if (error_1 == true)
                {
                    if (m_MPInRoomPlayersList != null)
                    {
                        Destroy(m_MPInRoomPlayersList.gameObject);
                        m_MPInRoomPlayersList = null;
                    }

                    // On error the master both closes and leaves the room. Here a lost connection
                    // counts as an error even if a reconnect is pending.
                    NetworkManager.instance.CloseRoom();
                    NetworkManager.instance.LeaveRoom();

                    SetGameState_Dialog(DialogType.MULTI_SERVER_DISCONNECT, STATE_DIALOG_CLOSE);
                    break;
                }

                if (GameMain.mR_MultiBF.replyCount >= NetworkManager.instance.GetLivePlayerCount())
                {
                    GameMain.mR_MultiBF.ResetReplyCount();
                    GameMain.mR_MultiBF.SendRPC_ResetReplyCount();
                    // 開始セットをおくる
                    GameMain.mR_MultiBF.SendRPC_SendState(R_MultiBF.NWSTATE.START_GAME);
                    gamestate = STATE_SALLY_DIOR;
                    break;
                }
                break;
            case STATE_SALLY_DIOR:
                // Same error and maintenance checks as GRIFON, but an error only leaves the room
                // without closing it.
                bool error_2 = false;

                if (NetworkManager.IsConnected == false)
                {
                    error_2 = true;
                }

                if (NetworkManager.instance != null && NetworkManager.instance.mReconnectingFail == true)
                {
                    NetworkManager.instance.mReconnectingFail = false;
                    error_2 = true;
                }

                if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnMasterClientSwitched) == true)
                {
                    photonCallbackFlags.Set(PhotonNetworkingMessage.OnMasterClientSwitched, false);
                    error_2 = true;
                }

                if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnConnectionFail) == true)
                {
                    photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectionFail, false);
                    error_2 = true;
                }

                if (GameMain.MaintenanceMode || GameMain.GetMPProfile().IsMaintenance())
                {
                    if (m_MPInRoomPlayersList != null)
                    {
                        Destroy(m_MPInRoomPlayersList.gameObject);
                        m_MPInRoomPlayersList = null;
                    }
                    gamestate = STATE_DIALOG_CLOSE;
                    break;
                }
                else if (error_2 == true)
                {
                    if (m_MPInRoomPlayersList != null)
                    {
                        Destroy(m_MPInRoomPlayersList.gameObject);
                        m_MPInRoomPlayersList = null;
                    }

                    NetworkManager.instance.LeaveRoom();

                    SetGameState_Dialog(DialogType.MULTI_SERVER_DISCONNECT, STATE_DIALOG_CLOSE);
                    break;
                }

                // Once START_GAME arrives, the start is latched in mbAlreadyDecide and the shared
                // state is reset, so later DECIDE_PLAYER presses are ignored.
                if (GameMain.mR_MultiBF.nwstate == R_MultiBF.NWSTATE.START_GAME)
                {
                    mbAlreadyDecide = true;
                    GameMain.mR_MultiBF.ResetState();
                    gamestate = STATE_NEXTGAME_CHANCE;
                    break;
                }
                break;

            case STATE_NEXTGAME_CHANCE:
                // Final gate before the game. The master checks again for two or more live players
                // (unless in debug), sets the R_MultiBF game state and resets the room's game
                // count. Every client resets mNextGameCounter and builds a fresh
                // MPGamePlayerManager.
                NetworkManager.instance.UpdateMpInfoDict();
                if (NetworkManager.instance.isMasterClient)
                {
                    if (!GameMain.USE_DEBUG_MULTIPLAY &&
                        NetworkManager.instance.GetLivePlayerCount() < 2)
                    {
                        // 最低プレイ人数を満たしていなかったら無理
                        NetworkManager.instance.CloseRoom();
                        NetworkManager.instance.LeaveRoom();
                        SetGameState_Dialog(DialogType.NOT_ENOUGH_MEMBERS, STATE_DIALOG_CLOSE);
                        break;
                    }
                    GameMain.mR_MultiBF.gamestate = R_MultiBF.GAMESTATE.GAME;

                    // ゲーム回数初期化
                    NetworkManager.SetRoomGameCount(NetworkManager.instance.room, 0);
                }

                NetworkManager.instance.mNextGameCounter = 0;

                //*メインのインスタンス作り-------ここから------
                if (MPGamePlayerManager.instance != null)
                {
                    MPGamePlayerManager.instance.SelfKill();
                }
                MPGamePlayerManager.Make();

                MPGamePlayerManager.instance.MakeMPGamePlayerInfoArray();

                // Fewer than two entries in the new manager, outside debug, ends with the
                // CHANGENWSTATE dialog after leaving the room.
                if (!GameMain.USE_DEBUG_MULTIPLAY &&
                    MPGamePlayerManager.instance.mPlayerNum < 2)
                {
                    NetworkManager.instance.LeaveRoom();	//やばめ
                    SetGameState_Dialog(DialogType.CHANGENWSTATE, STATE_DIALOG_CLOSE);
                    break;
                }

                // The room is hidden only after both member checks have passed.
                NetworkManager.instance.InvisibleRoom();        // たまたまここで不可視にしているので、マスターだけ不可視化が遅れるはず
                //*メインのインスタンス作り-------ここまで------

                GameMain.mR_MultiBF.RemoveRPCs();

                // With a zero wait, CheckTickWait returns true on the first GO_NEXTGAME frame
                // whose deltaTime is above zero, leaving one frame between RemoveRPCs and Close.
                SetTickWait(0.0f);
                gamestate = STATE_GO_NEXTGAME;
                break;
            case STATE_GO_NEXTGAME:
                if (CheckTickWait())
                {
                    // The master starts as server and everyone else as client. GO_NEXTGAME_INWAIT
                    // then idles while the close runs.
                    if (NetworkManager.instance.isMasterClient)
                    {
                        resultflag = RESULT_PLAY_SERVER;
                    }
                    else
                    {
                        resultflag = RESULT_PLAY_CLIENT;
                    }
                    gamestate = STATE_GO_NEXTGAME_INWAIT;
                    Close();
                }
                break;
            case STATE_GO_NEXTGAME_INWAIT:
                break;

            // チュートリアル待ち
            case STATE_TUT_WAIT:
                // Tutorial start: a 3 s delay, then the same manager setup as a match but without
                // player-count checks, a RESULT_PLAY_SERVER close, and a tutorial-finish report to
                // the server.
                mTime = 3.0f;
                gamestate = STATE_TUT_WAIT_COUNT;
                goto case STATE_TUT_WAIT_COUNT;

            case STATE_TUT_WAIT_COUNT:
                mTime -= Time.deltaTime;
                if (mTime <= 0.0f)
                {
                    NetworkManager.instance.UpdateMpInfoDict();
                    if (MPGamePlayerManager.instance != null)
                    {
                        MPGamePlayerManager.instance.SelfKill();
                    }
                    MPGamePlayerManager.Make();

                    MPGamePlayerManager.instance.MakeMPGamePlayerInfoArray();

                    NetworkManager.instance.InvisibleRoom();        // たまたまここで不可視にしているので、マスターだけ不可視化が遅れるはず

                    resultflag = RESULT_PLAY_SERVER;
                    
                    // Close only starts the close animation, so the report below is still sent in
                    // this same frame.
                    Close();

                    // Fixed values are sent together with player data. restLifeCount and
                    // scoreExtraRate are read through
                    // SingletonMonoBehaviour<GameMain>.Instance.mPlayer, and no completion
                    // callback is passed.
                    int finishMode = 0;
                    int itemID = mGame.mPlayer.TrialEvent2SaveData.ID;
                    //- ここに挙げている項目はSingletonMonoBehaviour<GameMain>.Instance.mPlayer.から取得できるものです -//
                    string roomName = mGame.mPlayer.MPNickName;
                    int woodIndex = mGame.mPlayer.MPWoodStockIndex;
                    float positionX = mGame.mPlayer.MPLng;
                    float positionY = mGame.mPlayer.MPLat;
                    float positionZ = mGame.mPlayer.MPRad;
                    int toolCount = 0;
                    int trialScore = mGame.mPlayer.TrialEvent2SaveData.WPoint;
                    int trialClearLevel = 9;
                    int useContinueCount = 0;
                    int restLifeCount = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
                    int scoreExtraRate = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;

                    ServerCram.MPTutorialFinish(finishMode, itemID, roomName, woodIndex,
                       positionX, positionY, positionZ,
                       toolCount, trialScore, trialClearLevel, useContinueCount,
                       restLifeCount, scoreExtraRate, null);

                    // TUT_WAIT_END idles until the dialog is destroyed.
                    gamestate = STATE_TUT_WAIT_END;
                }
                break;
            case STATE_TUT_WAIT_END:
                break;

			// ダイアログ表示し、終了
			case STATE_DIALOG:
			{
    			// Creates an OK-only ConfirmDialog under the front panel at mBaseDepth + 20, using
    			// the text prepared by SetGameState_Dialog. The goto checks INWAIT in the same
    			// frame.
    			string mess = dialogtext;
				m_confirmDialog = Util.CreateGameObject("ConfirmDialog", m_FrontUIPanelGO).AddComponent<ConfirmDialog>();    // parent
				m_confirmDialog.Init(dialogtitle,
							mess,
							ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY,
							dialogSize);
				m_confirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(OnCommonDialogClosed));
				m_confirmDialog.SetBaseDepth(mBaseDepth + 20);      // 小ダイアログ

				gamestate = STATE_DIALOG_INWAIT;
			}
			goto case STATE_DIALOG_INWAIT;

			case STATE_DIALOG_INWAIT:
			{
				// Waits for OnCommonDialogClosed to clear m_confirmDialog, then moves to the state
				// passed to SetGameState_Dialog.
				if (m_confirmDialog == null)
				{
					gamestate = dialognextgamestate;
				}
			}
			break;

			// ダイアログ用の閉じる処理
            case STATE_DIALOG_CLOSE:
				{
					// Closes with RESULT_BACK once no ConfirmDialog is open and GetBusy is false;
					// otherwise it tries again every frame.
					if (m_confirmDialog != null)
					{
						break;
					}

					if (GetBusy() == false)
					{
						resultflag = RESULT_BACK;        // 閉じたとき何もおこさねーよーに
						mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
						Close();

						gamestate = STATE_DIALOG_CLOSE_INWAIT;
					}
				}
				break;
			case STATE_DIALOG_CLOSE_INWAIT:
				break;
		}

		// Runs after every case, including those that broke out early, so the shared timer is
		// synced every frame.
		SyncVarUpdate();
	}

    private void SetGameState_Dialog(DialogType type, int nextState)
    {
        // Fills dialogtitle, dialogtext and dialogSize for the type, stores nextState and switches
        // to STATE_DIALOG, which opens the dialog on the next SubUpdate. CONNECT0,
        // MULTI_SERVER_DISCONNECT, DISCONNECT and CHANGENWSTATE get a code line and LARGE size;
        // the others get MEDIUM size and no code. The code is built before gamestate is
        // overwritten, so it records the state that found the problem.
        switch (type)
        {
            case DialogType.CONNECT0:
                dialogtitle = Localization.Get("Error title connect0");
                dialogtext = CreateErrorDialogText(Localization.Get("Error text connect0"), true);
                dialogSize = DIALOG_SIZE.LARGE;
                break;
            case DialogType.NO_ROOM:
                dialogtitle = Localization.Get("Multi no room title");
                dialogtext = CreateErrorDialogText(Localization.Get("Multi no room desc"), false);
                dialogSize = DIALOG_SIZE.MEDIUM;
                break;
            case DialogType.MULTI_SERVER_DISCONNECT:
                dialogtitle = Localization.Get("Multi server disconnecdt title");
                dialogtext = CreateErrorDialogText(Localization.Get("Multi server disconnecdt desc"), true);
                dialogSize = DIALOG_SIZE.LARGE;
                break;
            case DialogType.DISCONNECT:
                dialogtitle = Localization.Get("Multi disconnecdt title");
                dialogtext = CreateErrorDialogText(Localization.Get("Multi disconnecdt desc"), true);
                dialogSize = DIALOG_SIZE.LARGE;
                break;
            case DialogType.NOT_ENOUGH_MEMBERS:
                dialogtitle = Localization.Get("ME NextGameChance Failed Title");
                dialogtext = CreateErrorDialogText(Localization.Get("ME NextGameChance Failed Desc"), false);
                dialogSize = DIALOG_SIZE.MEDIUM;
                break;
            case DialogType.TIMEOUT:
                dialogtitle = Localization.Get("ME Player Waiting TimeOut Title");
                dialogtext = CreateErrorDialogText(Localization.Get("ME Player Waiting TimeOut Desc"), false);
                dialogSize = DIALOG_SIZE.MEDIUM;
                break;
            case DialogType.CHANGENWSTATE:
                dialogtitle = Localization.Get("ME Rejoin Fail Change GameState Title");
                dialogtext = CreateErrorDialogText(Localization.Get("ME Rejoin Fail Change GameState Desc"), true);
                dialogSize = DIALOG_SIZE.LARGE;
                break;
        }

        dialognextgamestate = nextState;
        gamestate = STATE_DIALOG;
    }

    #region Helper method

    private string CreateErrorDialogText(string _textCode, bool errorcode)
    {
        // With errorcode set, the text starts with "CODE( ", then NetworkManager.mErrorCode as at
        // least two uppercase hex digits, "_", the current gamestate in hex, " )" and a blank
        // line. For example, an mErrorCode of 10 prints as 0A.
        StringBuilder text = new StringBuilder(1024);
        if (errorcode)
        {
            text.Append("CODE( " + NetworkManager.mErrorCode.ToString("X2") + "_" + gamestate.ToString("X") + " )\n\n");
        }
        text.Append(_textCode);
        return text.ToString();
    }

    protected void SetTickWait(float _time)
    {
        // Restarts the tick wait: duration goes back to 0 and waittime becomes _time seconds.
        duration = 0.0f;
        waittime = _time;
    }

    protected bool CheckTickWait()
    {
        // Adds this frame's deltaTime and reports whether strictly more than waittime has passed.
        // Call it once per frame, because every call adds time.
        duration += Time.deltaTime;

        return (duration > waittime);
    }

    // 通信対戦用プレイヤーの初期化
    protected void SetupMyPhotonPlayer()
    {
        // ブースター時間あれば使っている扱い
        if (mGame.mPlayer.TrialEvent2SaveData.ReminingTimeBooster > 0)
        {
            // The booster kind is published as a Photon player property only while booster time
            // remains; otherwise 0 is published. The list and OnPhotonPlayerPropertiesChanged read
            // it back through GetPUBooster.
            NetworkManager.SetPUBooster(NetworkManager.instance.player,
                (int)mGame.mPlayer.TrialEvent2SaveData.UseBoosterKind);
        }
        else
        {
            NetworkManager.SetPUBooster(NetworkManager.instance.player, 0);
        }
    }

    // インゲームリスト構築
    /// <returns> 全てのブイが埋まってるならtrue </returns>
    private bool SetupUIMultiPlayersInRoomList()
    {
		// Builds one CLIENT row per mpInfoArray entry, numbered from 1, then WAIT rows for 4 minus
		// the live player count. cp counts all rows, and the result is true only when it equals 4.
		// For example, 3 entries with 3 live players gives 1 WAIT row, cp 4, true. 3 entries with
		// 2 live players gives 2 WAIT rows, cp 5, false, which callers turn into the CONNECT0
		// dialog.
		List<MPInRoomPlayersListItem> items = new List<MPInRoomPlayersListItem>();

        int index = 1;
        int cp = 0;
        // 表示上安定させるために、自分以外も再度セットする
        foreach (MultiPlayerInfo photonPlayer in NetworkManager.instance.mpInfoArray)
        {
            PhotonPlayer player = null;

            // The booster comes from the live PhotonPlayer matched by HiveID; an entry with no
            // match gets 0.
            player = NetworkManager.instance.GetPlayerByHiveID(photonPlayer.HiveID);
            int puBooster = 0;
            if (player != null)
            {
                puBooster = NetworkManager.GetPUBooster(player);
            }

            MPInRoomPlayersList.MakeAddItem(items, index,
                MPInRoomPlayersListItem.KIND.CLIENT,
                photonPlayer.HiveID,
                photonPlayer.NickName,
                photonPlayer.characterIndex,
                photonPlayer.woodstockIndex,
                photonPlayer.level,
                puBooster);

            index++;
            cp++;
        }

        // With more than 4 live players waitcount is negative and no WAIT rows are added.
        int waitcount = 4 - NetworkManager.instance.GetLivePlayerCount();
        for (int i = 0; i < waitcount; ++i)
        {
            MPInRoomPlayersList.MakeAddItem(items, index,
                MPInRoomPlayersListItem.KIND.WAIT,
                string.Empty,
                string.Empty,
                0,
                0,
                0,
                0);

            index++;
            cp++;
        }

        // List width is the dialog frame width minus 70. Sorting order and depth come from
        // ReadySortingOrder.
        m_MPInRoomPlayersList =
            MPInRoomPlayersList.Make(this.gameObject, this.gameObject, eventAtlas,
            items, 0, listY, mBaseDepth + 10, mDialogFrame.width - 70, m_listH,
            m_ListSortingOrder, m_ListDepth);

        if (cp != 4)
        {
            return false;
        }

        return true;
    }

    public void StartCheckTimeOut(float _time)
    {
        JALTAROLog.I("StartCheckTimeOut");
        // Any running OnTimeOut is stopped and timeoutflag cleared first, so only the latest timer
        // can set the flag. The coroutine is started by name, which is what lets StopCoroutine by
        // name stop it.
        StopCoroutine("OnTimeOut");
        timeoutflag = false;
        StartCoroutine("OnTimeOut", _time);

    }

    public void StopCheckTimeOut()
    {
        StopCoroutine("OnTimeOut");
        timeoutflag = false;
    }

    public IEnumerator OnTimeOut(float _time)
    {
        // WaitForSeconds counts scaled time, so a changed Time.timeScale changes the real delay.
        yield return new WaitForSeconds(_time);
        //タイマーを止めていなかったら
        timeoutflag = true;
        JALTAROLog.I("OnTimeOut");
    }

    // タイマー同期用
    public void SyncVarUpdate()
    {
        // The master writes its remaining time to mR_MultiBF.time, and other clients copy it into
        // mTimeOutCount so their countdown shows the master's value. Skipped in tutorial mode and
        // when no NetworkManager exists.
        if (NetworkManager.instance == null) return;
        if (mode == MPRoomDialog.Mode.TUT_OTHERS) return;

        if (NetworkManager.instance.isMasterClient)
        {
            GameMain.mR_MultiBF.time = mTimeOutCount;
        }
        else
        {
            mTimeOutCount = GameMain.mR_MultiBF.time;
        }
    }

    #endregion

    #region for PUN callback method

    public virtual void OnPhotonMaxCccuReached()
    {
        // Each PUN callback logs, passes a debug line and latches its flag. SubUpdate acts on
        // OnConnectionFail, OnMasterClientSwitched, OnPhotonPlayerConnected and
        // OnPhotonPlayerDisconnected.
        JALTAROLog.W("OnPhotonMaxCccuReached");
        AddDebugMessage("[PUN CB]OnPhotonMaxCccuReached");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonMaxCccuReached, true);
    }

    public virtual void OnConnectedToPhoton()
    {
        JALTAROLog.W("OnConnectedToPhoton");
        AddDebugMessage("[PUN CB]OnConnectedToPhoton");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectedToPhoton, true);
    }

    public virtual void OnConnectedToMaster()
    {
        JALTAROLog.W("OnConnectedToMaster");
        AddDebugMessage("[PUN CB]OnConnectedToMaster");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectedToMaster, true);
    }

    public virtual void OnCreatedRoom()
    {
        JALTAROLog.W("OnCreatedRoom");
        AddDebugMessage("[PUN CB]OnCreatedRoom");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnCreatedRoom, true);
    }

    public virtual void OnJoinedLobby()
    {
        JALTAROLog.W("OnJoinedLobby");
        AddDebugMessage("[PUN CB]OnJoinedLobby");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnJoinedLobby, true);
    }

    public virtual void OnLeftLobby()
    {
        JALTAROLog.W("OnLeftLobby");
        AddDebugMessage("[PUN CB]OnLeftLobby");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnLeftLobby, true);
    }

    public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        JALTAROLog.W("OnPhotonCreateRoomFailed");
        int returnCode = -1;
        string debugMessage = "NONE";
        // codeAndMsg holds the return code at element 0 and the message at element 1. When it is
        // null or empty, the log uses -1 and NONE.
        if (codeAndMsg != null && 0 < codeAndMsg.Length)
        {
            returnCode = int.Parse(codeAndMsg[0].ToString());
            debugMessage = codeAndMsg[1].ToString();
        }
        AddDebugMessage(string.Format("[PUN CB][{0}]OnPhotonCreateRoomFailed({1})", returnCode.ToString(), debugMessage));
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonCreateRoomFailed, true);
    }

    public virtual void OnJoinedRoom()
    {
        JALTAROLog.W("OnJoinedRoom");
        AddDebugMessage("[PUN CB]OnJoinedRoom");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnJoinedRoom, true);
    }

    public virtual void OnLeftRoom()
    {
        JALTAROLog.W("OnLeftRoom");
        AddDebugMessage("[PUN CB]OnLeftRoom");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnLeftRoom, true);
    }

    public virtual void OnPhotonRandomJoinFailed()
    {
        JALTAROLog.W("OnPhotonRandomJoinFailed");
        AddDebugMessage("[PUN CB]OnPhotonRandomJoinFailed");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonRandomJoinFailed, true);
    }

    public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        JALTAROLog.W("OnPhotonJoinRoomFailed");
        AddDebugMessage("[PUN CB]OnPhotonJoinRoomFailed");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonJoinRoomFailed, true);
    }

    public virtual void OnDisconnectedFromPhoton()
    {
        JALTAROLog.W("OnDisconnectedFromPhoton");
        AddDebugMessage("[PUN CB]OnDisconnectedFromPhoton");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnDisconnectedFromPhoton, true);
    }

    public virtual void OnFailedToConnectToPhoton()
    {
        JALTAROLog.W("OnFailedToConnectToPhoton");
        AddDebugMessage("[PUN CB]OnFailedToConnectToPhoton");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnFailedToConnectToPhoton, true);
    }

    public virtual void OnConnectionFail()
    {
        JALTAROLog.W("OnConnectionFail");
        AddDebugMessage("[PUN CB]OnConnectionFail");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectionFail, true);
    }

    public virtual void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        JALTAROLog.W("OnPhotonPlayerConnected");
        AddDebugMessage("[PUN CB]OnPhotonPlayerConnected");
        AddDebugMessage(">>>>> " + player.ToStringFull());
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonPlayerConnected, true);
    }

    public virtual void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        JALTAROLog.W("OnPhotonPlayerDisconnected");
        AddDebugMessage("[PUN CB]OnPhotonPlayerDisconnected");
        AddDebugMessage(">>>>> " + player.ToStringFull());
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonPlayerDisconnected, true);
    }

    public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
        JALTAROLog.W("OnPhotonPlayerPropertiesChanged");
        AddDebugMessage("[PUN CB]OnPhotonPlayerPropertiesChanged");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonPlayerPropertiesChanged, true);
        // The changed player is element 0 of the array. Besides latching the flag, its booster
        // icon is updated at once, but only if the list exists and reports itself initialized.
        PhotonPlayer player = (PhotonPlayer)playerAndUpdatedProps[0];

        if (m_MPInRoomPlayersList != null && m_MPInRoomPlayersList.initilized)
        {
            string hiveID = NetworkManager.GetHiveID(player);
            int puBooster = NetworkManager.GetPUBooster(player);
            m_MPInRoomPlayersList.UpdateBoosterIcon(hiveID, puBooster);
        }
    }

    public virtual void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
    {
        JALTAROLog.W("OnPhotonCustomRoomPropertiesChanged");
        AddDebugMessage("[PUN CB]OnPhotonCustomRoomPropertiesChanged");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonCustomRoomPropertiesChanged, true);
    }

    public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        JALTAROLog.W("OnMasterClientSwitched");
        AddDebugMessage("[PUN CB]OnMasterClientSwitched");
        photonCallbackFlags.Set(PhotonNetworkingMessage.OnMasterClientSwitched, true);
    }

    #endregion

    #region Debug method

    private void UpdateDebugGameState()
    {
    }

    private void AddDebugMessage(string _txt)
    {
     
    }

    #endregion

    #region Data model

    public enum FAILKIND
    {
        NO = 0,
        FAIL,
    }

    /// <summary>
    /// Chooses the title, text, size and code line in SetGameState_Dialog.
    /// </summary>
    private enum DialogType
    {
        CONNECT0 = 0,
        NO_ROOM,
        MULTI_SERVER_DISCONNECT,
        DISCONNECT,
        NOT_ENOUGH_MEMBERS,
        TIMEOUT,
        CHANGENWSTATE,
    }

    #endregion
}
