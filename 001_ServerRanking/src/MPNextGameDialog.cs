/*
 * Runs a dialog that offers another multiplayer round to the players still in the Photon room, and
 * starts that round frame by frame. Update animates the dialog open and closed and, while it is in
 * its main state, calls SubUpdate. SubUpdate's gamestate integer moves through building the player
 * list, waiting for play presses until the countdown ends, removing players who did not join, and
 * a master-led start handshake. Photon callbacks only set flags in photonCallbackFlags, which
 * SubUpdate polls and clears. Every failure path goes through SetGameState_Dialog, which shows an
 * OK-only box and then closes; Init must run before BuildDialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class MPNextGameDialog : DialogBase
{
	public enum FAILKIND
	{
		NO,
		FAIL
	}

	private enum DialogType
	{
		CONNECT0,
		NO_ROOM,
		MULTI_SERVER_DISCONNECT,
		PLAYERNUM_NOTENOUGH,
		CHANGENWSTATE
	}

	public delegate void OnDialogClosed();

	protected List<int> noJoinList = new List<int>();

	private const int STATE_NONE = 0;

	private const int STATE_ROOM_WAIT = 7340032;

	private const int STATE_ROOM_REFRESH = 8388608;

	private const int STATE_KICK = 9437184;

	private const int STATE_SALLY = 10485760;

	public const int STATE_DIALOG = 1073741824;

	public const int STATE_DIALOG_CLOSE = 1090519040;

	public const int STATE_COM = 1342177280;

	/// <summary>
	/// Current SubUpdate step: zero starts the room setup, and the other values are the STATE_
	/// constants or raw numbers just above them. CreateErrorDialogText prints it in hex, so an
	/// error code on screen maps back to a case label.
	/// </summary>
	private int gamestate;

	public LevelInfoDialog.SELECT_ITEM mSelectItem;

	/// <summary>
	/// Set by SetGameState_Dialog; once true, the not-connected check at the top of SubUpdate no
	/// longer schedules a second disconnect dialog over one already under way.
	/// </summary>
	private bool dialognextclose;

	/// <summary>
	/// State SubUpdate jumps to after the confirm box closes; every call in this file passes
	/// STATE_DIALOG_CLOSE.
	/// </summary>
	private int dialognextgamestate;

	private bool mbInfiniteLife;

	public bool saveRequest;

	private MPNextGameDialog.OnDialogClosed mCallback;

	/// <summary>
	/// Latched Photon events: each callback below sets its flag, and SubUpdate clears a flag when
	/// it acts on it, so an event that arrives between frames is still seen on the next frame that
	/// checks for it.
	/// </summary>
	private PhotonNetworkingMessageFlags photonCallbackFlags = new PhotonNetworkingMessageFlags();

	private string dialogtitle = string.Empty;

	private string dialogtext = string.Empty;

	private DialogBase.DIALOG_SIZE dialogSize = DialogBase.DIALOG_SIZE.MEDIUM;

	private float listY = -500f;

	private float listH;

	private MPNextGameList mMPNextGameList;

	public const int RESULT_BACK = 2;

	public const int RESULT_PLAY_SERVER = 16;

	public const int RESULT_PLAY_CLIENT = 32;

	// Results as GameStateMultiPuzzle names them: both play results replay in the same room.
	public enum RESULTFLAG { RANDOM_GAME = RESULT_BACK, IDENTICAL_GAME = RESULT_PLAY_SERVER, MODE_CHANGE = RESULT_PLAY_CLIENT }

	/// <summary>
	/// Outcome set before closing: 2 on cancel, 16 if this client was master at the start, 32
	/// otherwise. The error-dialog close path leaves it unchanged, which is 0 unless it was set
	/// earlier.
	/// </summary>
	public int resultflag;

	public bool timeoutflag;

	public bool isGetItems;

	public bool isConnnection;

	public bool isSucess;

	public bool connecting;

	/// <summary>
	/// State that the list rebuild returns to once the new list has initialised: either the waiting
	/// loop, or the master's kick check so that it recomputes the non-joiners.
	/// </summary>
	protected int refreshNextState;

	/// <summary>
	/// Player count the room is padded to; SetupUIMultiPlayersInRoomList adds one WAIT row for each
	/// missing live player.
	/// </summary>
	protected int lastJoinPlayerNum = 1;

	/// <summary>
	/// Last whole second drawn on the countdown; -1 makes the first comparison differ for any timer
	/// of zero or more, so the first frame always draws.
	/// </summary>
	protected int oldTimeCount = -1;

	private GameStateMultiPuzzle mGameStateMultiPuzzle;

	private ConfirmDialog mConfirmDialog;

	private BuyHeartDialog mBuyHeartDialog;

	private GameObject mFrontUIPanelGO;

	private UIImageButton mGameStartButton;

	private UILabel mOnlyPlayerLabel;

	private NumberImageString mTimeOutCountIS;

	protected float waittime;

	protected float duration;

	protected float lastTime;

	private int mListSortingOrder = 300;

	private int mListDepth = 300;

	private JALTAROImage eventAtlas;

	public MPNextGameDialog.FAILKIND failKind;

	public readonly string[] failTextTbl = new string[2] { "Purchase fail", "Purchase fail" };

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
		// Refreshes NetworkManager's player info once at start; the refresh state repeats this
		// before each list rebuild.
		NetworkManager.instance.UpdateMpInfoDict();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		// The front panel is parented to the dialog's parent, not to the dialog, so destroying the
		// dialog would not remove it; it is destroyed here explicitly.
		if (mFrontUIPanelGO != null)
		{
			SDGraphics.SafeDestroy(mFrontUIPanelGO.gameObject);
			mFrontUIPanelGO = null;
		}
	}

	public bool GetBusy()
	{
		// Busy means anything other than the fully opened main state, or a reconnect in progress;
		// cancel, play and the final close all wait for this to be false.
		if (mBaseState.GetStatus() == DialogBase.BASE_STATE.MAIN && !NetworkManager.instance.mReconnecting)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Must run before BuildDialog, which reads the countdown from _mGameStateMultiPuzzle; the
	/// atlas and infinite-life choice are used later when the play button is built.
	/// </summary>
	public void Init(GameStateMultiPuzzle _mGameStateMultiPuzzle, int _lastJoinNum, JALTAROImage _eventatlas, bool _bInfiniteLife)
	{
		mGameStateMultiPuzzle = _mGameStateMultiPuzzle;
		lastJoinPlayerNum = _lastJoinNum;
		eventAtlas = _eventatlas;
		mbInfiniteLife = _bInfiniteLife;
	}

	public override void BuildDialog()
	{
		JALTAROLog.I("MPNextGameDialog BuildDialog");
		UIFont atlasFont = SDGraphics.LoadFont();
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
		// A 3000x3000 translucent black filter with a collider covers the screen, so taps behind
		// the dialog are absorbed.
		UISprite bg = Util.CreateSprite("Filter", base.gameObject, atlas);
		Util.SetSpriteInfo(bg, "2", mBaseDepth, Vector3.zero, Vector3.one);
		bg.type = UIBasicSprite.Type.Sliced;
		bg.SetDimensions(3000, 3000);
		bg.color = new Color(0f, 0f, 0f, 0.35f);
		NGUITools.AddWidgetCollider(bg.gameObject);
		string content = Localization.Get("ME NextGameChance Title");
		InitDialogFrame(DialogBase.DIALOG_SIZE.XLARGE, DialogBase.DIALOG_STYLE.TITLED, content, 0f, "61");
		UILabel descLabel = Util.CreateLabel("Desc", base.gameObject, atlasFont);
		Util.SetLabelInfo(descLabel, Localization.Get("ME NextGameChance Desc"), mBaseDepth + 3, new Vector3(0f, -100f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(descLabel);
		int w = 480;
		int h = 100;
		descLabel.SetDimensions(w, h);
		descLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		mTimeOutCountIS = Util.CreateGameObject("Count", base.gameObject).AddComponent<NumberImageString>();
		// The countdown starts at the integer part of the puzzle state's timer; SubUpdate redraws
		// it only when that integer changes.
		mTimeOutCountIS.Init(3, (int)mGameStateMultiPuzzle.mCountDownTimer, mBaseDepth + 3, 1f, UIWidget.Pivot.Center, true, false, 0);
		mTimeOutCountIS.SetColor(Def.DEFAULT_MESSAGE_COLOR);
		mTimeOutCountIS.transform.localPosition = new Vector3(0f, -200f, 0f);
		// Confirm and heart dialogs are created under this panel so they can be sorted above the
		// player list, independently of the dialog's own panel.
		GameObject frontPanelGO = Util.CreateGameObject("FrontPanel", base.gameObject.transform.parent.gameObject);
		UIPanel frontPanel = frontPanelGO.AddComponent<UIPanel>();
		if (mMPNextGameList != null && mMPNextGameList.ListPanel != null)
		{
			frontPanel.sortingOrder = mMPNextGameList.ListPanel.sortingOrder + 100;
		}
		else
		{
			frontPanel.sortingOrder = 500;
		}
		frontPanel.depth = Def.SORTINGORDER_MPNEXTGAMELIST + 20;
		mFrontUIPanelGO = frontPanelGO;
		// Overwrites the sortingOrder chosen just above whenever the panel component is found, so
		// the effective order is SORTINGORDER_MPNEXTGAMELIST + 20.
		ReadySortingOrder(Def.SORTINGORDER_MPNEXTGAMELIST);
		CreateCancelButton("OnCancelPushed");
	}

	public void ReadySortingOrder(int _so)
	{
		// Places the front panel 20 above _so and stores _so as the list's sorting order and
		// depth. A list that is already built keeps its old values until
		// SetupUIMultiPlayersInRoomList rebuilds it.
		if (mFrontUIPanelGO != null)
		{
			UIPanel panel = mFrontUIPanelGO.GetComponent<UIPanel>();
			if (panel != null)
			{
				panel.sortingOrder = _so + 20;
			}
		}
		mListSortingOrder = _so;
		mListDepth = _so;
	}

	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		// Clears the manual-connect mark that the refresh states may have left set, then notifies
		// the owner, then destroys the dialog object.
		Server.ManualConnecting = false;
		if (mCallback != null)
		{
			mCallback();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		// Cancel is ignored while a connection is marked, while a confirm or heart dialog is open,
		// or while GetBusy is true; the back key goes through the same checks.
		if (connecting || mConfirmDialog != null || mBuyHeartDialog != null)
		{
			return;
		}
		if (!GetBusy())
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
			resultflag = 2;
			Close();
		}
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}

	public void OnPlayPushed()
	{
		if (!GetBusy() && mBaseState.GetStatus() == DialogBase.BASE_STATE.MAIN)
		{
			mGame.mPlayer.SetLastInfiniteLife(mbInfiniteLife);
			// When the player cannot start a stage, a heart dialog is opened with purchasing off;
			// nothing is sent, so the player stays un-joined.
			if (!mGame.mPlayer.PushPlayStageButton())
			{
				mBuyHeartDialog = Util.CreateGameObject("HeartDialog", mFrontUIPanelGO).AddComponent<BuyHeartDialog>();
				mBuyHeartDialog.SetBaseDepth(mBaseDepth + 30);
				mBuyHeartDialog.Place = 4;
				mBuyHeartDialog.mPurchaseEnable = false;
				mBuyHeartDialog.SetClosedCallback(OnHeartDialogClosed);
			}
			else
			{
				// The counter is only advanced when the key already exists; if it is missing,
				// nothing is written.
				if (mbInfiniteLife && PlayerPrefs.HasKey("InfiniteLifePrevPlayCount"))
				{
					int playCount = PlayerPrefs.GetInt("InfiniteLifePrevPlayCount");
					PlayerPrefs.SetInt("InfiniteLifePrevPlayCount", playCount + 1);
				}
				// Broadcasts sync flag 1 for this player. UpdateListJoinStatus counts entries with
				// syncFlag 1 as joining, and GetNoJoinPlayerIDList treats all other entries as
				// candidates for kicking.
				GameMain.mR_MultiBF.SendRPC_SetSyncFlag(mGame.mPlayer.HiveId, 1);
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PLAY_BUTTON, -1, 1f);
			}
		}
	}

	public void OnHeartDialogClosed(BuyHeartDialog.SELECT_ITEM i)
	{
		mBuyHeartDialog = null;
	}

	public override void Update()
	{
		// While a reconnect is requested or running, the whole frame is skipped, including
		// mBaseState.Update, so the dialog and its timers freeze until it ends.
		if (NetworkManager.instance != null && (NetworkManager.instance.mReconnecting || NetworkManager.instance.mReconnectReq))
		{
			return;
		}
		switch (mBaseState.GetStatus())
		{
		case DialogBase.BASE_STATE.INIT:
			mJelly.Open();
			mBaseState.Change(DialogBase.BASE_STATE.OPEN);
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_DIALOG_OPEN, -1, 1f);
			break;
		case DialogBase.BASE_STATE.OPEN:
			if (mJelly.IsMoveFinished())
			{
				OnOpenFinished();
				mBaseState.Change(DialogBase.BASE_STATE.MAIN);
			}
			break;
		case DialogBase.BASE_STATE.MAIN:
			SubUpdate();
			if (mGame.mBackKeyTrg)
			{
				OnBackKeyPress();
			}
			break;
		case DialogBase.BASE_STATE.CLOSE:
			if (mJelly.IsMoveFinished())
			{
				// After the close animation, every child widget is hidden and the dialog waits 0.2
				// s more before OnCloseFinished runs the callback and destroys the object.
				mAfterCloseWaitTimer = 0.2f;
				UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
				foreach (UIWidget widget in widgets)
				{
					widget.enabled = false;
				}
				mBaseState.Change(DialogBase.BASE_STATE.AFTER_CLOSE);
			}
			break;
		case DialogBase.BASE_STATE.AFTER_CLOSE:
			mAfterCloseWaitTimer -= Time.deltaTime;
			if (mAfterCloseWaitTimer < 0f)
			{
				OnCloseFinished();
				mBaseState.Change(DialogBase.BASE_STATE.WAIT);
			}
			break;
		case DialogBase.BASE_STATE.WAIT:
			break;
		}
		mBaseState.Update();
	}

	public override void Close()
	{
		base.Close();
		// The list is destroyed as soon as closing starts, so no list UI shows during the close
		// animation.
		if (mMPNextGameList != null)
		{
			SDGraphics.SafeDestroy(mMPNextGameList.gameObject);
			mMPNextGameList = null;
		}
	}

	public void OnCommonDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmDialog = null;
	}

	public void OnErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmDialog = null;
	}

	public void SubUpdate()
	{
		// Losing the connection outside a reconnect schedules the disconnect dialog. The check
		// waits while a child dialog is open or the dialog is busy, and stops once dialognextclose
		// is set.
		if (!dialognextclose && !NetworkManager.IsConnected && (NetworkManager.instance == null || (!NetworkManager.instance.mReconnectReq && !NetworkManager.instance.mReconnecting)))
		{
			if (mConfirmDialog != null || mBuyHeartDialog != null)
			{
				return;
			}
			if (GetBusy())
			{
				return;
			}
			SetGameState_Dialog(DialogType.MULTI_SERVER_DISCONNECT, 1090519040, _nextclose: true);
		}
		switch (gamestate)
		{
		// Zero falls straight into the room setup in the same frame.
		case 0:
			gamestate = 7340032;
			goto case 7340032;
		case 7340032:
			AddDebugMessage(string.Format("ルームに入室しました。[Is master:{0}]", NetworkManager.instance.isMasterClient));
			Server.ManualConnecting = false;
			// Builds the room UI: publishes this player's booster, builds the player list, and
			// creates a play button and a waiting label at the same spot. The label starts hidden,
			// and UpdateListJoinStatus later shows one or the other.
			SetupMyPhotonPlayer();
			SetupUIMultiPlayersInRoomList();
			if (mGameStartButton != null)
			{
				SDGraphics.SafeDestroy(mGameStartButton.gameObject);
				mGameStartButton = null;
			}
			UIImageButton playButton = Util.CreateJellyImageButton("ButtonCancel", base.gameObject, eventAtlas);
			string tileKey = "124";
			// The infinite-life session uses a different button image key.
			if (mbInfiniteLife)
			{
				tileKey = "220";
			}
			Util.SetImageButtonInfo(playButton, tileKey, tileKey, tileKey, mBaseDepth + 3, new Vector3(0f, -mDialogFrame.height + 80f, 0f), Vector3.one);
			Util.AddImageButtonMessage(playButton, base.gameObject, "OnPlayPushed");
			mGameStartButton = playButton;
			UIFont labelFont = SDGraphics.LoadFont();
			UILabel waitLabel = Util.CreateLabel("Desc", base.gameObject, labelFont);
			Util.SetLabelInfo(waitLabel, Localization.Get("ME Player WaitingOtherPlayer"), mBaseDepth + 3, new Vector3(0f, -mDialogFrame.height + 80f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(waitLabel);
			int labelW = 480;
			int labelH = 80;
			waitLabel.SetDimensions(labelW, labelH);
			waitLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
			mOnlyPlayerLabel = waitLabel;
			NGUITools.SetActive(mOnlyPlayerLabel.gameObject, state: false);
			gamestate = 7342080;
			break;
		// UpdateListJoinStatus calls into the list, so it waits until the list reports that it has
		// initialised.
		case 7342080:
			if (mMPNextGameList.initilized)
			{
				UpdateListJoinStatus();
				gamestate = 7344128;
			}
			break;
		case 7344128:
			// Example: a timer of 4.7 casts to 4; the digits are redrawn only when this integer
			// changes from oldTimeCount.
			if (mTimeOutCountIS != null && oldTimeCount != (int)mGameStateMultiPuzzle.mCountDownTimer)
			{
				oldTimeCount = (int)mGameStateMultiPuzzle.mCountDownTimer;
				mTimeOutCountIS.SetNum((int)mGameStateMultiPuzzle.mCountDownTimer);
			}
			// When the countdown ends, at least two joined players (or the debug flag) go on to
			// the kick step. Otherwise the list is dropped, Photon is disconnected and the
			// not-enough-players dialog follows.
			if (mGameStateMultiPuzzle.mCountDownTimer <= 0f)
			{
				int joinCount = UpdateListJoinStatus();
				if (GameMain.USE_DEBUG_MULTIPLAY || joinCount >= 2)
				{
					gamestate = 9437184;
					break;
				}
				if (mMPNextGameList != null)
				{
					UnityEngine.Object.Destroy(mMPNextGameList.gameObject);
					mMPNextGameList = null;
				}
				NetworkManager.instance.DisconnectPhotonCloud();
				SetGameState_Dialog(DialogType.PLAYERNUM_NOTENOUGH, 1090519040, _nextclose: true);
				break;
			}
			bool refresh = false;
			if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnPhotonPlayerDisconnected))
			{
				photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonPlayerDisconnected, flag: false);
				refresh = true;
			}
			// Early start: once every live player has sent sync flag 1 and more than one is live,
			// the kick step is skipped. Example: 3 live players with 3 synced go straight to
			// STATE_SALLY; 3 live with 2 synced keep waiting.
			if (GameMain.mR_MultiBF.recieveSyncFlags || refresh)
			{
				GameMain.mR_MultiBF.ClearRecieveSyncFlag();
				int syncedCount = UpdateListJoinStatus();
				if (syncedCount >= NetworkManager.instance.GetLivePlayerCount() && (GameMain.USE_DEBUG_MULTIPLAY || NetworkManager.instance.GetLivePlayerCount() > 1))
				{
					gamestate = 10485760;
					break;
				}
			}
			if (NetworkManager.instance != null && NetworkManager.instance.mReconnectingSuccess)
			{
				// A successful reconnect also clears a connection-fail flag left from before it,
				// so that stale failure does not end the dialog a few lines below.
				NetworkManager.instance.mReconnectingSuccess = false;
				refresh = true;
				photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectionFail, flag: false);
			}
			if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnPhotonPlayerConnected))
			{
				photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonPlayerConnected, flag: false);
				refresh = true;
			}
			if (GameMain.mR_MultiBF.refreshRequest)
			{
				GameMain.mR_MultiBF.refreshRequest = false;
				refresh = true;
			}
			if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnMasterClientSwitched))
			{
				photonCallbackFlags.Set(PhotonNetworkingMessage.OnMasterClientSwitched, flag: false);
				refresh = true;
			}
			bool connectionFailed = false;
			if (NetworkManager.instance != null && NetworkManager.instance.mReconnectingFail)
			{
				NetworkManager.instance.mReconnectingFail = false;
				connectionFailed = true;
			}
			if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnConnectionFail))
			{
				photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectionFail, flag: false);
				connectionFailed = true;
			}
			// Checked in priority order: connection failure, then one live player or fewer, then
			// NetworkManager's next-game counter check; each drops the list, disconnects and
			// schedules its dialog. Only when none applies does a pending refresh run.
			if (connectionFailed)
			{
				if (mMPNextGameList != null)
				{
					UnityEngine.Object.Destroy(mMPNextGameList.gameObject);
					mMPNextGameList = null;
				}
				NetworkManager.instance.DisconnectPhotonCloud();
				SetGameState_Dialog(DialogType.MULTI_SERVER_DISCONNECT, 1090519040, _nextclose: true);
			}
			else if (!GameMain.USE_DEBUG_MULTIPLAY && NetworkManager.instance.GetLivePlayerCount() <= 1)
			{
				if (mMPNextGameList != null)
				{
					UnityEngine.Object.Destroy(mMPNextGameList.gameObject);
					mMPNextGameList = null;
				}
				NetworkManager.instance.DisconnectPhotonCloud();
				SetGameState_Dialog(DialogType.PLAYERNUM_NOTENOUGH, 1090519040, _nextclose: true);
			}
			else if (NetworkManager.instance.CheckNextGameCounter())
			{
				if (mMPNextGameList != null)
				{
					UnityEngine.Object.Destroy(mMPNextGameList.gameObject);
					mMPNextGameList = null;
				}
				NetworkManager.instance.DisconnectPhotonCloud();
				SetGameState_Dialog(DialogType.CHANGENWSTATE, 1090519040, _nextclose: true);
			}
			else if (refresh)
			{
				// The list is rebuilt through STATE_ROOM_REFRESH, which returns here to the
				// waiting loop afterwards.
				Server.ManualConnecting = true;
				refreshNextState = 7344128;
				gamestate = 8388608;
			}
			break;
		case 8388608:
			// Refreshes player info, then builds a new list, so the WAIT row count is recomputed
			// from the current live count.
			NetworkManager.instance.UpdateMpInfoDict();
			if (mMPNextGameList != null)
			{
				SDGraphics.SafeDestroy(mMPNextGameList.gameObject);
				mMPNextGameList = null;
			}
			SetupUIMultiPlayersInRoomList();
			gamestate = 8392704;
			break;
		case 8392704:
			if (mMPNextGameList.initilized)
			{
				// Once the rebuilt list is ready, join marks are reapplied, because a new list
				// starts without them.
				Server.ManualConnecting = false;
				UpdateListJoinStatus();
				gamestate = refreshNextState;
			}
			break;
		case 9437184:
			// Every client replies. The master then decides whom to kick; other clients wait up to
			// 10 s for the master's KICK_OK, and falling through runs that wait in the same frame.
			GameMain.mR_MultiBF.SendRPC_Reply();
			if (NetworkManager.instance.isMasterClient)
			{
				gamestate = 9437440;
				goto case 9437440;
			}
			SetTickWait(10f);
			gamestate = 9441280;
			goto case 9441280;
		case 9437440:
			noJoinList = GetNoJoinPlayerIDList();
			JALTAROLog.W("this.noJoinList.Count = " + noJoinList.Count);
			// Kicks are only sent when someone other than this client has not joined. Example:
			// self 4 with noJoinList {4,7} closes 7 and waits 5 s; {4} alone or an empty list goes
			// straight on to counting replies.
			if (noJoinList.Count > 0 && (noJoinList.Count != 1 || noJoinList[0] != NetworkManager.instance.playerID))
			{
				foreach (int playerId in noJoinList)
				{
					if (playerId != NetworkManager.instance.playerID)
					{
						JALTAROLog.W("rpc kick pid : " + playerId);
						NetworkManager.instance.CloseConnectionFromID(playerId);
					}
				}
				SetTickWait(5f);
				gamestate = 9437696;
				break;
			}
			gamestate = 9437456;
			goto case 9437456;
		case 9437456:
			noJoinList = GetNoJoinPlayerIDList();
			// After replies from all live players, reply counts are reset on every client, KICK_OK
			// is broadcast, and a zero wait lets the next step run on a later frame.
			if (GameMain.mR_MultiBF.replyCount >= NetworkManager.instance.GetLivePlayerCount())
			{
				GameMain.mR_MultiBF.ResetReplyCount();
				GameMain.mR_MultiBF.SendRPC_ResetReplyCount();
				GameMain.mR_MultiBF.SendRPC_SendState(R_MultiBF.NWSTATE.KICK_OK);
				SetTickWait(0f);
				gamestate = 9437472;
			}
			break;
		case 9437472:
			if (CheckTickWait())
			{
				noJoinList = GetNoJoinPlayerIDList();
				// If only the master itself is un-joined, it closes its own connection; it then
				// waits for KICK_OK with the same 10 s limit as the other clients.
				bool onlySelfLeft = noJoinList.Count == 1 && noJoinList[0] == NetworkManager.instance.playerID;
				if (onlySelfLeft)
				{
					NetworkManager.instance.CloseConnectionFromID(noJoinList[0]);
				}
				SetTickWait(10f);
				gamestate = 9441280;
			}
			break;
		case 9437696:
			// Logs the player list on every frame of the 5 s wait after kicking.
			JALTAROLog.E("count = " + NetworkManager.instance.playerList.Length + " : live = " + NetworkManager.instance.GetLivePlayerCount());
			{
				foreach (PhotonPlayer photonPlayer in NetworkManager.instance.playerList)
				{
					JALTAROLog.E("pp : ID=" + photonPlayer.ID + " : Kicked = " + NetworkManager.IsKicked(photonPlayer));
				}
				bool refreshAfterKick = false;
				if (CheckTickWait())
				{
					refreshAfterKick = true;
				}
				if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnMasterClientSwitched))
				{
					photonCallbackFlags.Set(PhotonNetworkingMessage.OnMasterClientSwitched, flag: false);
					refreshAfterKick = true;
				}
				if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnPhotonPlayerDisconnected))
				{
					photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonPlayerDisconnected, flag: false);
					refreshAfterKick = true;
				}
				// After the wait, a master switch or a departure, the list is rebuilt and control
				// returns to the kick check, which repeats until no one but possibly this client
				// is left un-joined.
				if (refreshAfterKick)
				{
					Server.ManualConnecting = true;
					refreshNextState = 9437440;
					gamestate = 8388608;
				}
				break;
			}
		case 9441280:
			// Only KICK_OK moves on, through one extra frame, to the start handshake; if it has
			// not arrived when the wait ends, the change-state dialog is shown.
			if (GameMain.mR_MultiBF.nwstate == R_MultiBF.NWSTATE.KICK_OK)
			{
				GameMain.mR_MultiBF.ResetState();
				gamestate = 9445376;
			}
			else if (CheckTickWait())
			{
				SetGameState_Dialog(DialogType.CHANGENWSTATE, 1090519040, _nextclose: true);
			}
			break;
		case 9445376:
			gamestate = 10485760;
			break;
		case 9498624:
			break;
		case 10485760:
			// Start handshake: each client replies again, and the next step sends the master to
			// count replies and the others to wait for START_GAME.
			GameMain.mR_MultiBF.SendRPC_Reply();
			gamestate = 10485888;
			goto case 10485888;
		case 10485888:
			if (NetworkManager.instance.isMasterClient)
			{
				gamestate = 10486016;
			}
			else
			{
				gamestate = 10489856;
			}
			break;
		case 10486016:
			JALTAROLog.I("reply" + GameMain.mR_MultiBF.replyCount);
			if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnMasterClientSwitched))
			{
				photonCallbackFlags.Set(PhotonNetworkingMessage.OnMasterClientSwitched, flag: false);
				JALTAROLog.I("STATE_SALLY 0x0100 1");
				// If mastership moves away while counting, the client branches again and becomes a
				// waiting client.
				if (!NetworkManager.instance.isMasterClient)
				{
					gamestate = 10485888;
					break;
				}
			}
			// Once the replies cover all live players, reply counts are reset everywhere and
			// START_GAME is broadcast; the master then waits for that state like the other
			// clients.
			if (GameMain.mR_MultiBF.replyCount >= NetworkManager.instance.GetLivePlayerCount())
			{
				GameMain.mR_MultiBF.ResetReplyCount();
				GameMain.mR_MultiBF.SendRPC_ResetReplyCount();
				GameMain.mR_MultiBF.SendRPC_SendState(R_MultiBF.NWSTATE.START_GAME);
				gamestate = 10489856;
			}
			break;
		case 10489856:
			if (photonCallbackFlags.Get(PhotonNetworkingMessage.OnMasterClientSwitched))
			{
				photonCallbackFlags.Set(PhotonNetworkingMessage.OnMasterClientSwitched, flag: false);
				JALTAROLog.I("STATE_SALLY 0x1000 1");
				// Mastership gained while waiting sends this client back to count replies as
				// master.
				if (NetworkManager.instance.isMasterClient)
				{
					gamestate = 10485888;
					break;
				}
			}
			// NONE and the other listed states keep waiting. START_GAME goes on if
			// CheckGameCounter(1) passes, and any other state, or a failed counter check,
			// disconnects and shows the change-state dialog.
			switch (GameMain.mR_MultiBF.nwstate)
			{
			default:
				NetworkManager.instance.DisconnectPhotonCloud();
				SetGameState_Dialog(DialogType.CHANGENWSTATE, 1090519040, _nextclose: true);
				break;
			case R_MultiBF.NWSTATE.START_GAME:
				if (!NetworkManager.instance.CheckGameCounter(1))
				{
					NetworkManager.instance.DisconnectPhotonCloud();
					SetGameState_Dialog(DialogType.CHANGENWSTATE, 1090519040, _nextclose: true);
				}
				else
				{
					GameMain.mR_MultiBF.ResetState();
					mGameStateMultiPuzzle.syncVarUpdateFlag = false;
					gamestate = 10493952;
				}
				break;
			case R_MultiBF.NWSTATE.NONE:
			case R_MultiBF.NWSTATE.WIN_EFFECT_END:
			case R_MultiBF.NWSTATE.AFTERTIMER_START:
			case R_MultiBF.NWSTATE.KICK_OK:
				break;
			}
			break;
		case 10493952:
			// The master marks the room game state as GAME, and each client rebuilds its
			// MPGamePlayerManager, removing any old one first.
			if (NetworkManager.instance.isMasterClient)
			{
				GameMain.mR_MultiBF.gamestate = R_MultiBF.GAMESTATE.GAME;
			}
			if (MPGamePlayerManager.instance != null)
			{
				MPGamePlayerManager.instance.SelfKill();
			}
			MPGamePlayerManager.Make();
			MPGamePlayerManager.instance.MakeMPGamePlayerInfoArray();
			// Fewer than two players in the rebuilt manager ends with a dialog. Otherwise the room
			// is hidden, room RPCs are removed, and a zero wait defers the final step to a later
			// frame.
			if (!GameMain.USE_DEBUG_MULTIPLAY && MPGamePlayerManager.instance.mPlayerNum < 2)
			{
				NetworkManager.instance.DisconnectPhotonCloud();
				SetGameState_Dialog(DialogType.CHANGENWSTATE, 1090519040, _nextclose: true);
			}
			else
			{
				NetworkManager.instance.InvisibleRoom();
				GameMain.mR_MultiBF.RemoveRPCs();
				SetTickWait(0f);
				gamestate = 10498048;
			}
			break;
		case 10498048:
			if (CheckTickWait())
			{
				// Clears the info sync flags, spends this round's life under the saved
				// infinite-life choice and saves before closing, so the life cost is stored before
				// the round begins.
				NetworkManager.instance.ClearMpInfoSyncFlag();
				mGame.mPlayer.SubLifeCountAtPuzzleStart(mGame.mPlayer.LastInfiniteLife);
				mGame.Save();
				if (NetworkManager.instance.isMasterClient)
				{
					resultflag = 16;
				}
				else
				{
					resultflag = 32;
				}
				gamestate = 10498304;
				Close();
			}
			break;
		case 10498304:
			break;
		case 1073741824:
		{
			// Opens the OK-only box under the front panel, 20 above the dialog, and falls through
			// to wait for it in the same frame.
			string text = dialogtext;
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mFrontUIPanelGO).AddComponent<ConfirmDialog>();
			mConfirmDialog.Init(dialogtitle, text, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, dialogSize);
			mConfirmDialog.SetClosedCallback(OnCommonDialogClosed);
			mConfirmDialog.SetBaseDepth(mBaseDepth + 20);
			gamestate = 1073745920;
			goto case 1073745920;
		}
		case 1073745920:
			// OnCommonDialogClosed nulls mConfirmDialog when the box closes; until then this state
			// idles.
			if (mConfirmDialog == null)
			{
				gamestate = dialognextgamestate;
			}
			break;
		case 1090519040:
			// The final close waits until no child dialog is open and the dialog is not busy, then
			// closes once and parks in an idle state.
			if (mConfirmDialog != null || mBuyHeartDialog != null)
			{
				break;
			}
			if (!GetBusy())
			{
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
				Close();
				gamestate = 1090523136;
			}
			break;
		case 1090523136:
			break;
		default:
			break;
		}
	}

	private void SetGameState_Dialog(DialogType type, int nextState, bool _nextclose)
	{
		// Title, text and size are chosen by type. NO_ROOM and PLAYERNUM_NOTENOUGH show no error
		// code, while the other types prefix one.
		switch (type)
		{
		case DialogType.CONNECT0:
			dialogtitle = Localization.Get("Error title connect0");
			dialogtext = CreateErrorDialogText(Localization.Get("Error text connect0"), errorcode: true);
			dialogSize = DialogBase.DIALOG_SIZE.LARGE;
			break;
		case DialogType.NO_ROOM:
			dialogtitle = Localization.Get("Multi no room title");
			dialogtext = CreateErrorDialogText(Localization.Get("Multi no room desc"), errorcode: false);
			dialogSize = DialogBase.DIALOG_SIZE.MEDIUM;
			break;
		case DialogType.MULTI_SERVER_DISCONNECT:
			dialogtitle = Localization.Get("Multi server disconnecdt title");
			dialogtext = CreateErrorDialogText(Localization.Get("Multi server disconnecdt desc"), errorcode: true);
			dialogSize = DialogBase.DIALOG_SIZE.LARGE;
			break;
		case DialogType.PLAYERNUM_NOTENOUGH:
			dialogtitle = Localization.Get("ME NextGameChance Failed Title");
			dialogtext = Localization.Get("ME NextGameChance Failed Desc");
			dialogSize = DialogBase.DIALOG_SIZE.MEDIUM;
			break;
		case DialogType.CHANGENWSTATE:
			dialogtitle = Localization.Get("ME Rejoin Fail Change GameState Title");
			dialogtext = CreateErrorDialogText(Localization.Get("ME Rejoin Fail Change GameState Desc"), errorcode: true);
			dialogSize = DialogBase.DIALOG_SIZE.LARGE;
			break;
		}
		// gamestate is overwritten only after the text is built, so the code shows the state that
		// detected the failure, not STATE_DIALOG.
		dialognextgamestate = nextState;
		dialognextclose = _nextclose;
		gamestate = 1073741824;
	}

	private string CreateErrorDialogText(string _textCode, bool errorcode)
	{
		// Example: mErrorCode 3 while gamestate is 7344128 gives "CODE( 03_701000 )", two
		// newlines, and then the localised text.
		StringBuilder stringBuilder = new StringBuilder(1024);
		if (errorcode)
		{
			stringBuilder.Append("CODE( " + NetworkManager.mErrorCode.ToString("X2") + "_" + gamestate.ToString("X") + " )\n\n");
		}
		stringBuilder.Append(_textCode);
		return stringBuilder.ToString();
	}

	protected void SetTickWait(float _time)
	{
		// Restarts the elapsed time at zero for a new wait of _time seconds.
		duration = 0f;
		waittime = _time;
	}

	protected bool CheckTickWait()
	{
		// Adds this frame's delta, so it must be called once per frame. The test is strict: with
		// 0.5 s frames a 10 s wait is true on the 21st call (10.5), not the 20th (10.0), and a
		// zero wait is true on the first frame with a positive delta.
		duration += Time.deltaTime;
		return duration > waittime;
	}

	protected void SetupMyPhotonPlayer()
	{
		// This player's booster kind is published while booster time remains, and 0 otherwise; the
		// list reads it back through GetPUBooster.
		if (mGame.mPlayer.TrialEvent2SaveData.ReminingTimeBooster > 0.0)
		{
			NetworkManager.SetPUBooster(NetworkManager.instance.player, (int)mGame.mPlayer.TrialEvent2SaveData.UseBoosterKind);
		}
		else
		{
			NetworkManager.SetPUBooster(NetworkManager.instance.player, 0);
		}
	}

	private void SetupUIMultiPlayersInRoomList()
	{
		List<MPNextGameListItem> list = new List<MPNextGameListItem>();
		int index = 1;
		// One CLIENT row per player info entry, numbered from 1; the booster shows 0 when no
		// Photon player matches the HiveID.
		MultiPlayerInfo[] mpInfoArray = NetworkManager.instance.mpInfoArray;
		foreach (MultiPlayerInfo info in mpInfoArray)
		{
			PhotonPlayer playerByHiveID = NetworkManager.instance.GetPlayerByHiveID(info.HiveID);
			int teamBoosterKind = 0;
			if (playerByHiveID != null)
			{
				teamBoosterKind = NetworkManager.GetPUBooster(playerByHiveID);
			}
			MPNextGameList.MakeAddItem(list, index, MPNextGameListItem.KIND.CLIENT, info.HiveID, info.NickName, info.characterIndex, info.woodstockIndex, info.level, teamBoosterKind);
			index++;
		}
		// Example: lastJoinPlayerNum 4 with 3 live players adds one WAIT row; a zero or negative
		// difference adds none.
		int waitCount = lastJoinPlayerNum - NetworkManager.instance.GetLivePlayerCount();
		for (int j = 0; j < waitCount; j++)
		{
			MPNextGameList.MakeAddItem(list, index, MPNextGameListItem.KIND.WAIT, string.Empty, string.Empty, 0, 0, 0, 0);
			index++;
		}
		mMPNextGameList = MPNextGameList.Make(base.gameObject, base.gameObject, eventAtlas, list, 0f, listY, mBaseDepth + 10, mDialogFrame.width - 70, listH, mListSortingOrder, mListDepth);
	}

	public int UpdateListJoinStatus()
	{
		// Marks each entry with syncFlag 1 as joining and returns how many there are. This
		// player's own entry switches between the play button (not yet joined) and the waiting
		// label (joined), so both must already exist.
		int joinCount = 0;
		MultiPlayerInfo[] mpInfoArray = NetworkManager.instance.mpInfoArray;
		foreach (MultiPlayerInfo info in mpInfoArray)
		{
			if (info.syncFlag == 1)
			{
				mMPNextGameList.WillJoin(info.HiveID);
				if (info.HiveID == NetworkManager.GetHiveID(NetworkManager.instance.player))
				{
					NGUITools.SetActive(mGameStartButton.gameObject, state: false);
					NGUITools.SetActive(mOnlyPlayerLabel.gameObject, state: true);
				}
				joinCount++;
			}
			else if (info.HiveID == NetworkManager.GetHiveID(NetworkManager.instance.player))
			{
				NGUITools.SetActive(mGameStartButton.gameObject, state: true);
				NGUITools.SetActive(mOnlyPlayerLabel.gameObject, state: false);
			}
		}
		return joinCount;
	}

	public List<int> GetNoJoinPlayerIDList()
	{
		// Collects the playerIDs of entries whose syncFlag is not 1, which can include this
		// client's own ID.
		List<int> list = new List<int>();
		MultiPlayerInfo[] mpInfoArray = NetworkManager.instance.mpInfoArray;
		foreach (MultiPlayerInfo info in mpInfoArray)
		{
			if (info.syncFlag != 1)
			{
				list.Add(info.playerID);
			}
		}
		return list;
	}

	public void StartCheckTimeOut(float _time)
	{
		JALTAROLog.I("StartCheckTimeOut");
		// Any running timer is stopped before a new one starts, so only one is ever pending; the
		// string overload is needed for StopCoroutine by name to find it.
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
		// timeoutflag turns true once _time seconds pass, unless StopCheckTimeOut or a restart
		// stops the coroutine first.
		yield return new WaitForSeconds(_time);
		timeoutflag = true;
		JALTAROLog.I("OnTimeOut");
	}

	public virtual void OnPhotonMaxCccuReached()
	{
		JALTAROLog.W("OnPhotonMaxCccuReached:");
		AddDebugMessage("[PUN CB]OnPhotonMaxCccuReached");
		// Photon invokes these callbacks by name; each one only records its event so that
		// SubUpdate can react on its own frame.
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonMaxCccuReached, flag: true);
	}

	public virtual void OnConnectedToPhoton()
	{
		JALTAROLog.W("OnConnectedToPhoton:");
		AddDebugMessage("[PUN CB]OnConnectedToPhoton");
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectedToPhoton, flag: true);
	}

	public virtual void OnConnectedToMaster()
	{
		JALTAROLog.W("OnConnectedToMaster:");
		AddDebugMessage("[PUN CB]OnConnectedToMaster");
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectedToMaster, flag: true);
	}

	public virtual void OnLeftLobby()
	{
		JALTAROLog.W("OnLeftLobby:");
		AddDebugMessage("[PUN CB]OnLeftLobby");
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnLeftLobby, flag: true);
	}

	public virtual void OnJoinedRoom()
	{
		JALTAROLog.W("OnJoinedRoom");
		AddDebugMessage("[PUN CB]OnJoinedRoom");
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnJoinedRoom, flag: true);
	}

	public virtual void OnLeftRoom()
	{
		JALTAROLog.W("OnLeftRoom:");
		AddDebugMessage("[PUN CB]OnLeftRoom");
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnLeftRoom, flag: true);
	}

	public virtual void OnDisconnectedFromPhoton()
	{
		JALTAROLog.W("OnDisconnectedFromPhoton:");
		AddDebugMessage("[PUN CB]OnDisconnectedFromPhoton");
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnDisconnectedFromPhoton, flag: true);
	}

	public virtual void OnFailedToConnectToPhoton()
	{
		JALTAROLog.W("OnFailedToConnectToPhoton:");
		AddDebugMessage("[PUN CB]OnFailedToConnectToPhoton");
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnFailedToConnectToPhoton, flag: true);
	}

	public virtual void OnConnectionFail()
	{
		JALTAROLog.W("OnConnectionFail:");
		AddDebugMessage("[PUN CB]OnConnectionFail");
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnConnectionFail, flag: true);
	}

	public virtual void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		JALTAROLog.W("OnPhotonPlayerConnected");
		AddDebugMessage("[PUN CB]OnPhotonPlayerConnected");
		AddDebugMessage(">>>>> " + player.ToStringFull());
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonPlayerConnected, flag: true);
	}

	public virtual void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		JALTAROLog.W("OnPhotonPlayerDisconnected:" + player.ID);
		AddDebugMessage("[PUN CB]OnPhotonPlayerDisconnected");
		AddDebugMessage(">>>>> " + player.ToStringFull());
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonPlayerDisconnected, flag: true);
	}

	public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
	{
		AddDebugMessage("[PUN CB]OnPhotonPlayerPropertiesChanged");
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonPlayerPropertiesChanged, flag: true);
		// Element 0 is the player whose properties changed. The booster icon is updated in place
		// only once the list is ready, because a rebuilt list reads boosters itself.
		PhotonPlayer photonPlayer = (PhotonPlayer)playerAndUpdatedProps[0];
		if (mMPNextGameList != null && mMPNextGameList.initilized)
		{
			mMPNextGameList.UpdateBoosterIcon(NetworkManager.GetHiveID(photonPlayer), NetworkManager.GetPUBooster(photonPlayer));
		}
	}

	public virtual void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
	{
		AddDebugMessage("[PUN CB]OnPhotonCustomRoomPropertiesChanged");
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnPhotonCustomRoomPropertiesChanged, flag: true);
	}

	public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{
		JALTAROLog.W("OnMasterClientSwitched:");
		AddDebugMessage("[PUN CB]OnMasterClientSwitched");
		photonCallbackFlags.Set(PhotonNetworkingMessage.OnMasterClientSwitched, flag: true);
	}

	private void UpdateDebugGameState()
	{
	}

	private void AddDebugMessage(string _txt)
	{
	}
}
