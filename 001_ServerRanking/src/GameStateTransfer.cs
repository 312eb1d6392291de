/*
 * Runs the screen for receiving transferred player data. After LoadGameState builds the UI it
 * waits in MAIN, and the get-transfer button then leads through a notice dialog, a password input
 * dialog, a server request, a data confirmation dialog, a final server call and a result dialog.
 * Every step is a STATE value held in mState. Update acts only on the *_START states: it creates a
 * dialog or starts a request and moves to the matching *_WAIT state, and dialog callbacks and
 * request delegates then advance the state. Each callback first checks for the WAIT state it
 * expects and otherwise does nothing. Failures go through SetErrorState to an error dialog that
 * returns to MAIN, and leaving the screen goes through OnExit.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameStateTransfer : GameState
{
	/// <summary>
	/// Each *_START state is handled by Update in one frame and switches straight to its *_WAIT
	/// state. Update does nothing in a WAIT state until a callback changes the state.
	/// </summary>
	public enum STATE
	{
		LOAD_WAIT,
		UNLOAD_WAIT,
		MAIN,
		NOTICE_DIALOG_START,
		NOTICE_DIALOG_WAIT,
		ERROR_DIALOG_START,
		ERROR_DIALOG_WAIT,
		WAIT,
		INPUT_PASSWORD_START,
		INPUT_PASSWORD_WAIT,
		GET_TRANSFER_START,
		GET_TRANSFER_WAIT,
		INHERITING_CONFIRM_START,
		INHERITING_CONFIRM_WAIT,
		GOT_TRANSFER_START,
		GOT_TRANSFER_WAIT,
		INHERITING_RESULT_START,
		INHERITING_RESULT_WAIT
	}

	/// <summary>
	/// Base depths in steps of 10. The background uses L0, the flow's dialogs L5, the set-transfer
	/// flow L6 and the error dialog L9, so the error dialog draws above any other dialog still
	/// open.
	/// </summary>
	private const int BASE_DEPTH_L0 = 0;

	private const int BASE_DEPTH_L1 = 10;

	private const int BASE_DEPTH_L2 = 20;

	private const int BASE_DEPTH_L3 = 30;

	private const int BASE_DEPTH_L4 = 40;

	private const int BASE_DEPTH_L5 = 50;

	private const int BASE_DEPTH_L6 = 60;

	private const int BASE_DEPTH_L7 = 70;

	private const int BASE_DEPTH_L8 = 80;

	private const int BASE_DEPTH_L9 = 90;

	/// <summary>
	/// Opened with Application.OpenURL when the notice dialog is closed with YES.
	/// </summary>
	public static readonly string TransferNoticeURL = "https://www.support.example/faq/sd_010/";

	/// <summary>
	/// Starts in LOAD_WAIT, so Update only waits for loading until LoadGameState reports it has
	/// finished.
	/// </summary>
	private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.LOAD_WAIT);

	private GameStateMain mGameState;

	private UIAnchor mAnchorBottomRight;

	private ConfirmDialog mConfirmDialog;

	private TransferPasswordViewDialog mTransferPasswordViewDialog;

	private DataConfirmDialog mDataConfirmDialog;

	private ConfirmDialog mErrorDialog;

	private TransferPasswordInputDialog mTransferPasswordInputDialog;

	/// <summary>
	/// True while GrayOut has been started without a later GrayIn. SetGrayOut uses it to start each
	/// coroutine only when the value actually changes.
	/// </summary>
	private bool mIsGrayOut;

	/// <summary>
	/// Kept from the input dialog. Its support ID and password are used in GET_TRANSFER_START, and
	/// the password is used again in GOT_TRANSFER_START.
	/// </summary>
	private TransferPasswordInputDialog.Result mTransferPasswordInputResult;

	/// <summary>
	/// Set only after the player chose YES and the state update succeeded. GOT_TRANSFER_START uses
	/// it to choose between the final server call and returning to MAIN.
	/// </summary>
	private bool mIsSelectInheriting;

	private TransferPlayerData.ErrorCode mErrorCode = TransferPlayerData.ErrorCode.NONE;

	/// <summary>
	/// When set, loading skips MAIN and opens the get-transfer flow at once. Cancelling the
	/// password input then leaves the screen instead of returning to MAIN.
	/// </summary>
	private bool fromNewPlayer = false;

	public override void Start()
	{
		base.Start();
		this.mGameState = GameObject.Find("GameStateMain").GetComponent<GameStateMain>();
		// The game's flag is read and then cleared, so it applies to this visit only.
		this.fromNewPlayer = this.mGame.mTransferFromNewPlayer;
		this.mGame.mTransferFromNewPlayer = false;

		JALTAROLog.I("[GameStateTransfer] now player :" + mGame.mPlayer.ToDebugString());
	}

	public override void Update()
	{
		// Fetched every frame. The START cases and the request delegates below all work through
		// this instance.
		TransferPlayerData transferControl = SingletonMonoBehaviour<GameMain>.Instance.TransferDataControl;
		switch (mState.GetStatus())
		{
		case STATE.LOAD_WAIT:
			if (isLoadFinished())
			{
				this.mGame.Sound.PlayMusic(Res.SOUND_INDEX.BGM_MENU, 0, true, false);
				this.mGame.Sound.SetMusicVolume(1f, 0);
				// A player sent here with the flag set goes straight to the notice dialog, the
				// same path as pressing the get-transfer button.
				if (fromNewPlayer) {
					this.DoGetTransferButtonPushed();
				} else {
					this.mState.Change(STATE.MAIN);
				}
			}
			break;

		// Reached from Unload or OnExit. Once unloading is done the state stays in WAIT.
		case STATE.UNLOAD_WAIT:
			if (isUnloadFinished())
			{
				this.mState.Change(STATE.WAIT);
			}
			break;

		case STATE.MAIN:
			// The back key only works from MAIN, which OnExit(false) also requires.
			if (this.mGame.mBackKeyTrg)
			{
				this.OnExit(false);
			}
			break;

		case STATE.WAIT:
			break;

		case STATE.INPUT_PASSWORD_START:
			this.StateLog();
			this.mTransferPasswordInputDialog = Util.CreateGameObject("TransferPasswordInputDialog", this.mRoot).AddComponent<TransferPasswordInputDialog>();
			this.mTransferPasswordInputDialog.Init(BASE_DEPTH_L5, true);
			this.mTransferPasswordInputDialog.SetClosedCallback(new TransferPasswordInputDialog.OnDialogClosed(this.OnTransferPasswordInputDialogClosed));
			this.SetGrayOut(true);
			this.mState.Change(STATE.INPUT_PASSWORD_WAIT);
			break;

		case STATE.INPUT_PASSWORD_WAIT:
			break;

		case STATE.GET_TRANSFER_START:
			this.StateLog();
			// A false return means the request could not be started, and the error dialog is shown
			// at once. Otherwise the state becomes GET_TRANSFER_WAIT and the delegate runs when
			// the response arrives.
			if (transferControl.GetTransfer(this.mTransferPasswordInputResult.mSupportID, this.mTransferPasswordInputResult.mPassword, delegate(TransferPlayerData.ErrorCode resCode)
			{
				// A response that arrives when the state is no longer GET_TRANSFER_WAIT is
				// ignored, so it cannot move a flow that has already gone elsewhere.
				if(this.mState.GetStatus() != STATE.GET_TRANSFER_WAIT) {
					JALTAROLog.I("[GameStateTransfer] Skip GetTransfer Response");
					return;
				}

				// With no transport error, the server's IsSuccess decides the path. On success the
				// confirmation dialog opens; otherwise the result dialog shows the server's title
				// and message.
				if (resCode == TransferPlayerData.ErrorCode.NONE)
				{
					if (transferControl.GetTransferResData.IsSuccess)
					{
						this.mState.Change(STATE.INHERITING_CONFIRM_START);
					}
					else
					{
						this.mState.Change(STATE.INHERITING_RESULT_START);
					}
				}
				else
				{
					this.SetErrorState(resCode);
				}
			}))
			{
				this.mState.Change(STATE.GET_TRANSFER_WAIT);
			}
			else
			{
				this.SetErrorState(TransferPlayerData.ErrorCode.CONNECT_ERROR_GET_TRANSFER_START);
			}
			break;

		case STATE.GET_TRANSFER_WAIT:
			break;

		case STATE.INHERITING_CONFIRM_START:
			this.StateLog();
			this.mDataConfirmDialog = Util.CreateGameObject("DataConfirmDialog", this.mRoot).AddComponent<DataConfirmDialog>();
			// The dialog shows the fetched TransferData in HAND_OFF style. Its choice is handled
			// by OnInheritingConfirmDialogClosed.
			this.mDataConfirmDialog.Init(transferControl.TransferData, DataConfirmDialog.STYLE.HAND_OFF, new DataConfirmDialog.OnDialogClosed(this.OnInheritingConfirmDialogClosed));
			this.mDataConfirmDialog.SetBaseDepth(BASE_DEPTH_L5);
			this.mState.Change(STATE.INHERITING_CONFIRM_WAIT);
			break;

		case STATE.INHERITING_CONFIRM_WAIT:
			break;

		case STATE.GOT_TRANSFER_START:
			this.StateLog();
			// Reached from the confirmation dialog. The flag is true only for YES followed by a
			// successful state update.
			if (this.mIsSelectInheriting)
			{
				// The delegate ignores its error code, so every response leads to the result
				// dialog, which shows whatever GetTransferResData then holds.
				if (transferControl.GetTransferEnd(this.mIsSelectInheriting, this.mTransferPasswordInputResult.mPassword, delegate(TransferPlayerData.ErrorCode errorCode)
				{
					this.mState.Change(STATE.INHERITING_RESULT_START);
				}))
				{
					this.mState.Change(STATE.GOT_TRANSFER_WAIT);
				}
				else
				{
					// If the call cannot be started, the failure is logged and the result dialog
					// is still shown.
					transferControl.LogTransfer(Server.TransferLogStateKind.SEND_GOT_NG, null);
					this.mState.Change(STATE.INHERITING_RESULT_START);
				}
			}
			else
			{
				// A NO choice ends here. The gray-out removed here was set when the password
				// dialog opened and was kept through the request and the confirmation.
				JALTAROLog.I("GameStateTransfer : GOT_TRANSFER_START : cancel");
				this.mState.Change(STATE.MAIN);
				this.SetGrayOut(false);
			}
			break;

		case STATE.GOT_TRANSFER_WAIT:
			break;

		case STATE.INHERITING_RESULT_START:
		{
			this.StateLog();
			DialogBase.DIALOG_SIZE dialogSize = DialogBase.DIALOG_SIZE.MEDIUM;
			string message = transferControl.GetTransferResData.msg;
			bool messageColor = false;
			// Result code 110 replaces the server message with a localized text in an XLARGE
			// dialog with colored text. OnGetTransferDialogClosed checks the same code to decide
			// whether to leave the screen.
			if (transferControl.GetTransferResData.code == 110)
			{
				dialogSize = DialogBase.DIALOG_SIZE.XLARGE;
				message = Localization.Get("Transger_Success_Desc");
				messageColor = true;
			}
			this.mConfirmDialog = this.CreateConfirmDialog(transferControl.GetTransferResData.title, message, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, new ConfirmDialog.OnDialogClosed(this.OnGetTransferDialogClosed), dialogSize, BASE_DEPTH_L5, true, messageColor);

			this.mState.Change(STATE.INHERITING_RESULT_WAIT);
			break;
		}

		case STATE.INHERITING_RESULT_WAIT:
			break;

		case STATE.NOTICE_DIALOG_START:
		{
			this.StateLog();
			// CONFIRM_CLOSE style: YES also opens the notice page, and either choice continues to
			// the password input.
			ConfirmDialog.CONFIRM_DIALOG_STYLE style = ConfirmDialog.CONFIRM_DIALOG_STYLE.CONFIRM_CLOSE;
			this.mConfirmDialog = this.CreateConfirmDialog(Localization.Get("Transfer_Notice_Title"), Localization.Get("Transfer_Notice_GetTransfer_Desc"), style, new ConfirmDialog.OnDialogClosed(this.OnNoticeDialogClosed), DialogBase.DIALOG_SIZE.MEDIUM, BASE_DEPTH_L5, true, false);
			this.SetGrayOut(true);
			this.mState.Change(STATE.NOTICE_DIALOG_WAIT);
			break;
		}

		case STATE.NOTICE_DIALOG_WAIT:
			break;

		// mErrorCode was stored by SetErrorState before this state was entered.
		case STATE.ERROR_DIALOG_START:
			this.StateLog();
			this.CreateErrorDialog(this.mErrorCode);
			this.SetGrayOut(true);
			this.mState.Change(STATE.ERROR_DIALOG_WAIT);
			break;

		case STATE.ERROR_DIALOG_WAIT:
			break;
		}
		this.mState.Update();
	}
	/// <summary>
	/// Moving to UNLOAD_WAIT makes Update wait for unloading and then stay in WAIT.
	/// </summary>
	public override void Unload()
	{
		base.Unload();
		mState.Change(STATE.UNLOAD_WAIT);
	}

	/// <summary>
	/// A coroutine that loads the atlases and font, then builds the background, the two transfer
	/// buttons, the version label and the exit button. It yields a frame between stages and finally
	/// reports loading finished, which lets LOAD_WAIT proceed.
	/// </summary>
	public override IEnumerator LoadGameState()
	{
		JALTAROImage titleAtlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZETITLEUI);
		JALTAROImage hudAtlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		UIFont font = SDGraphics.LoadFont();

		yield return(0);

		Camera uiCamera = GameObject.Find("Camera").GetComponent<Camera>();
		GameObject parent = this.StateUIRoot;

		this.mAnchorBottomRight = Util.CreateAnchor("TransferAnchorBottomRight", parent, UIAnchor.Side.BottomRight, uiCamera, true);
		this.mAnchorBottomRight.runOnlyOnce = true;

		yield return(0);

		// With no game object, or any value other than 1, the background keeps sprite "14"; a
		// value of 1 selects "25".
		int cnt = 0;
		if(mGame != null) {
			cnt = mGame.GetTitleImgaeParam();
		}

		string imageName = "14";
		if(cnt == 1) {
			imageName = "25";
		}

		UISprite bg = Util.CreateSprite("Bg01", this.mRoot, titleAtlas);
		Util.SetSpriteInfo(bg, imageName, BASE_DEPTH_L0, new Vector3(0f, 66f, 0f), Vector3.one, false, UIWidget.Pivot.Center);

		UISprite bg01b = Util.CreateSprite("Bg01_bottom", bg.gameObject, titleAtlas);
		// The tiled strip's top edge sits 6 units above the background's bottom edge less its
		// bottom padding. For example, height 800 and padding 10 give y = -(400 - 10 - 6) = -384.
		Util.SetSpriteInfo(bg01b, "36", 0, new Vector3(0f, -1f * (bg.height / 2f - (float)bg.GetAtlasSprite().paddingBottom - 6f)), Vector3.one, false, UIWidget.Pivot.Top);
		bg01b.type = UIBasicSprite.Type.Tiled;
		bg01b.width = bg.width;

		// On 2:1 screens the strip is stretched vertically by 7/6.
		if(Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1) {
			bg01b.transform.localScale = new Vector3(1f, 7f / 6f, 1f);
		}

		UIImageButton button = Util.CreateJellyImageButton("SetTransferButton", this.mRoot, titleAtlas);
		Util.SetImageButtonInfo(button, "15", "15", "15", 10, new Vector3(0f, -165f, -5f), Vector3.one);
		// The click is delivered to this object by method name, so this string must match the
		// handler OnSetTransferButtonPushed below; the same holds for the other buttons.
		Util.AddImageButtonMessage(button, gameObject, "OnSetTransferButtonPushed", UIButtonMessage.Trigger.OnClick);

		button = Util.CreateJellyImageButton("GetTransferButton", this.mRoot, titleAtlas);
		Util.SetImageButtonInfo(button, "16", "16", "16", 10, new Vector3(0f, -300f, -5f), Vector3.one);
		Util.AddImageButtonMessage(button, gameObject, "OnGetTransferButtonPushed", UIButtonMessage.Trigger.OnClick);

		UILabel label = Util.CreateLabel("Version", this.mRoot, font);
		Util.SetLabelInfo(label, string.Format("Ver. {0}", JALTAROUnity.getBundleVersion()), 20, new Vector3(-300f, -450f, 0f), 28, 0, 0, UIWidget.Pivot.Left);
		DialogBase.SetDialogLabelEffect(label);

		// The exit button sits under the bottom-right anchor, which positions itself only once.
		button = Util.CreateJellyImageButton("ExitButton", mAnchorBottomRight.gameObject, hudAtlas);
		Util.SetImageButtonInfo(button, "42", "42", "42", 10, new Vector3(-56f, 81f, 0f), Vector3.one);
		Util.AddImageButtonMessage(button, gameObject, "OnExitPushed", UIButtonMessage.Trigger.OnClick);

		yield return(0);

		LoadGameStateFinished();
		yield return(0);
	}

	/// <summary>
	/// The anchor is destroyed on its own, while the dialogs were created under mRoot and go with
	/// it. The dialog references are cleared, images, animations and sound resources are released,
	/// and unloading is then reported finished.
	/// </summary>
	public override IEnumerator UnloadGameState()
	{
		UnityEngine.Object.Destroy(this.mAnchorBottomRight.gameObject);
		this.mAnchorBottomRight = null;
		yield return(0);

		this.mConfirmDialog = null;
		this.mTransferPasswordViewDialog = null;
		this.mTransferPasswordInputDialog = null;
		this.mDataConfirmDialog = null;
		this.mErrorDialog = null;

		UnityEngine.Object.Destroy(this.mRoot);
		yield return(0);

		SDGraphics.UnloadImageAll();
		SDGraphics.UnloadAnimationAll();
		this.mGame.Sound.UnloadSoundResources(false);
		yield return(0);

		UnloadGameStateFinished();
		yield return(0);
	}

	/// <summary>
	/// Acts only from MAIN. It hands code generation to TransferScreenFlow at depth L6 and waits in
	/// WAIT until the flow's callback sets MAIN again.
	/// </summary>
	private void OnSetTransferButtonPushed()
	{
		if (mState.GetStatus() != STATE.MAIN)
		{
			JALTAROLog.I("GameStateTransfer:OnSetTransferButtonPushed skip.");
			return;
		}

		TransferScreenFlow.Create(
			this.gameObject, this.mRoot,
			TransferScreenFlow.ExecuteType.GenerateTransfeCode,
			delegate()
			{
				this.mState.Change(STATE.MAIN);
			}, BASE_DEPTH_L6
		);
		mState.Change(STATE.WAIT);
	}

	/// <summary>
	/// Ignored outside MAIN, so a second tap during the flow cannot restart it.
	/// </summary>
	private void OnGetTransferButtonPushed()
	{
		if (mState.GetStatus() != STATE.MAIN)
		{
			JALTAROLog.I("GameStateTransfer:OnGetTransferButtonPushed skip.");
			return;
		}

		this.DoGetTransferButtonPushed();
	}

	private void DoGetTransferButtonPushed() {
		this.mState.Change(STATE.NOTICE_DIALOG_START);
	}

	/// <summary>
	/// A cancel or an empty password returns to MAIN. For a player sent from new-player setup, it
	/// instead sets mTransferBackNewPlayer and leaves by force, since the state here is not MAIN. A
	/// filled password is logged and stored, and the request starts on the next Update.
	/// </summary>
	private void OnTransferPasswordInputDialogClosed(TransferPasswordInputDialog.Result result)
	{
		if (mState.GetStatus() != STATE.INPUT_PASSWORD_WAIT)
		{
			JALTAROLog.I("GameStateTransfer:OnTransferPasswordInputDialogClosed skip.");
			return;
		}

		if (this.DebugClearTransfer(result))
		{
			this.mState.Change(STATE.MAIN);
			this.SetGrayOut(false);
			return;
		}
		else
		{
			if (result.mSelectItem == TransferPasswordInputDialog.SELECT_ITEM.NEGATIVE || string.IsNullOrEmpty(result.mPassword))
			{
				if (fromNewPlayer)
				{
					this.mGame.mTransferBackNewPlayer = true;
					OnExit(true);
				}
				else
				{
					this.mState.Change(STATE.MAIN);
				}
				this.SetGrayOut(false);
			}
			else
			{
				SingletonMonoBehaviour<GameMain>.Instance.TransferDataControl.LogTransfer(Server.TransferLogStateKind.INPUT_PASSWORD, null);
				this.mTransferPasswordInputResult = result;
				this.mState.Change(STATE.GET_TRANSFER_START);
			}
		}
		this.mTransferPasswordInputDialog = null;
	}

	/// <summary>
	/// YES logs the choice and asks the server to update the transfer state; only a successful
	/// update goes on to GOT_TRANSFER_START. A failed start or a failed result shows the error
	/// dialog. NO logs and reports the choice, then goes to GOT_TRANSFER_START with the flag false,
	/// which returns to MAIN.
	/// </summary>
	private void OnInheritingConfirmDialogClosed(DataConfirmDialog.SELECT_ITEM i)
	{
		TransferPlayerData transferControl = SingletonMonoBehaviour<GameMain>.Instance.TransferDataControl;
		if (mState.GetStatus() != STATE.INHERITING_CONFIRM_WAIT)
		{
			JALTAROLog.I("GameStateTransfer:OnInheritingConfirmDialogClosed skip.");
			return;
		}

		// Cleared first, so only the success delegate can set it.
		this.mIsSelectInheriting = false;

		if (i == DataConfirmDialog.SELECT_ITEM.YES)
		{
			transferControl.LogTransfer(Server.TransferLogStateKind.CONFORM_MIGRATION_OK, null);
			if(!this.mGame.TransferDataControl.UpdateGetTransferState((bool bSuccess) => {
				if(bSuccess) {
					this.mIsSelectInheriting = true;
					this.SendDataTransferResultToCram(i);

					transferControl.RunForCurrentTransferData();
					this.mState.Change(STATE.GOT_TRANSFER_START);
				}
				else {
					UpdateGetTransferStateFailProc();
				}
			})) {
				UpdateGetTransferStateFailProc();
			}
		}
		else
		{
			transferControl.LogTransfer(Server.TransferLogStateKind.CONFORM_MIGRATION_NO, null);
			this.SendDataTransferResultToCram(i);
			this.mState.Change(STATE.GOT_TRANSFER_START);
		}
		this.mDataConfirmDialog = null;
	}

	private void UpdateGetTransferStateFailProc() {
		this.mIsSelectInheriting = false;
		SetErrorState(TransferPlayerData.ErrorCode.CONNECT_ERROR_UPDATE_GET_TRANSER_START);
	}

	/// <summary>
	/// Sends nothing when no transfer data was fetched. opflg is 2 for an existing player, 0 for a
	/// new player, and 1 for a new player with mBrokendSaveData set. resultFlg is 0 for YES and 1
	/// otherwise. The current player's figures are sent next to those of the fetched data.
	/// </summary>
	private void SendDataTransferResultToCram(DataConfirmDialog.SELECT_ITEM i) {
		TransferPlayerData transferControl = SingletonMonoBehaviour<GameMain>.Instance.TransferDataControl;

		if(transferControl.TransferData != null) {
			int opflg = 2;
			if(mGame.mPlayer.mIsNewPlayer) {
				if(mGame.mPlayer.mBrokendSaveData) {
					opflg = 1;
				} else {
					opflg = 0;
				}
			}

			int resultFlg = (i == DataConfirmDialog.SELECT_ITEM.YES) ? 0 : 1;
			string localPath = SingletonMonoBehaviour<GameMain>.Instance.mPlayerFilePath;
			int size = (int)SingletonMonoBehaviour<GameMain>.Instance.mPlayerFileSize;

			ServerCram.DataTransferResult(
				opflg,
				resultFlg,
				localPath, size,
				this.mGame.mPlayer.Version,
				this.mGame.mPlayer.PlayableMaxLevel,
				this.mGame.mPlayer.Medal,
				this.mGame.mPlayer.CurrentLevel,
				this.mGame.mPlayer.LifeCount,
				this.mGame.mPlayer.TotalStarts,
				transferControl.TransferData.Version,
				transferControl.TransferData.PlayableMaxLevel,
				transferControl.TransferData.Medal,
				transferControl.TransferData.CurrentLevel,
				transferControl.TransferData.LifeCount,
				transferControl.TransferData.TotalStarts,
				null);
		}
	}

	/// <summary>
	/// Code 110 leaves the screen with force, because the state is INHERITING_RESULT_WAIT and not
	/// MAIN. Any other result returns to MAIN.
	/// </summary>
	private void OnGetTransferDialogClosed(ConfirmDialog.SELECT_ITEM i)
	{
		if (mState.GetStatus() != STATE.INHERITING_RESULT_WAIT)
		{
			JALTAROLog.I("GameStateTransfer:OnGetTransferDialogClosed skip.");
			return;
		}

		this.mConfirmDialog = null;
		this.SetGrayOut(false);

		TransferPlayerData transferControl = SingletonMonoBehaviour<GameMain>.Instance.TransferDataControl;
		if (transferControl.GetTransferResData.code == 110)
		{
			OnExit(true);
		}
		else
		{
			this.mState.Change(STATE.MAIN);
		}
	}

	/// <summary>
	/// Closes every dialog still referenced, then returns to MAIN and removes the gray-out.
	/// </summary>
	private void OnErrorDialogClosed(ConfirmDialog.SELECT_ITEM i)
	{
		if (mState.GetStatus() != STATE.ERROR_DIALOG_WAIT)
		{
			JALTAROLog.I("GameStateTransfer:OnErrorDialogClosed skip.");
			return;
		}

		if (this.mConfirmDialog != null)
		{
			this.mConfirmDialog.Close();
			this.mConfirmDialog = null;
		}
		if (this.mTransferPasswordInputDialog != null)
		{
			this.mTransferPasswordInputDialog.Close();
			this.mTransferPasswordInputDialog = null;
		}
		if (this.mDataConfirmDialog != null)
		{
			this.mDataConfirmDialog.Close();
			this.mDataConfirmDialog = null;
		}
		if (this.mTransferPasswordViewDialog != null)
		{
			this.mTransferPasswordViewDialog.Close();
			this.mTransferPasswordViewDialog = null;
		}
		this.mErrorDialog = null;
		mState.Change(STATE.MAIN);
		this.SetGrayOut(false);
	}

	/// <summary>
	/// The gray-out removed here is set again by INPUT_PASSWORD_START on the next Update.
	/// </summary>
	private void OnNoticeDialogClosed(ConfirmDialog.SELECT_ITEM i)
	{
		if (mState.GetStatus() != STATE.NOTICE_DIALOG_WAIT)
		{
			JALTAROLog.I("GameStateTransfer:OnNoticeDialogClosed skip.");
			return;
		}

		if (i == ConfirmDialog.SELECT_ITEM.YES)
		{
			Application.OpenURL(TransferNoticeURL);
		}

		this.mConfirmDialog = null;
		this.mState.Change(STATE.INPUT_PASSWORD_START);
		this.SetGrayOut(false);
	}

	public void OnExitPushed()
	{
		if (mState.GetStatus() != STATE.MAIN)
		{
			JALTAROLog.I("GameStateTransfer:OnExitPushed skip.");
			return;
		}

		this.OnExit(false);
	}

	/// <summary>
	/// NONE is not treated as an error and leaves the state as it is. Any other code is stored, and
	/// ERROR_DIALOG_START builds the dialog on the next Update.
	/// </summary>
	private void SetErrorState(TransferPlayerData.ErrorCode errorCode)
	{
		if (errorCode == TransferPlayerData.ErrorCode.NONE)
		{
			return;
		}

		this.mErrorCode = errorCode;
		this.mState.Change(STATE.ERROR_DIALOG_START);
	}

	/// <summary>
	/// Any earlier error dialog is closed first, so only one is open. The code is shown in the
	/// title as four digits; for example, 12 becomes "0012". If GetErrorInfo returns null, no
	/// dialog is created.
	/// </summary>
	private void CreateErrorDialog(TransferPlayerData.ErrorCode errorCode)
	{
		if (this.mErrorDialog != null)
		{
			this.mErrorDialog.Close();
			this.mErrorDialog = null;
		}
		TransferPlayerData.ErrorInfo errorInfo = TransferPlayerData.GetErrorInfo(errorCode);
		if (errorInfo != null)
		{
			this.mErrorDialog = this.CreateConfirmDialog(string.Format(Localization.Get("Transfer_Error_Title"), ((int)errorInfo.mErrorCode).ToString("0000")), Localization.Get(errorInfo.mMessageKey), ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, new ConfirmDialog.OnDialogClosed(this.OnErrorDialogClosed), errorInfo.DialogSize, BASE_DEPTH_L9, true, false);
		}
	}

	/// <summary>
	/// The dialog is parented under mRoot. Callers keep the returned reference so that other
	/// handlers can close it later.
	/// </summary>
	private ConfirmDialog CreateConfirmDialog(string title, string desc, ConfirmDialog.CONFIRM_DIALOG_STYLE style, ConfirmDialog.OnDialogClosed callback, DialogBase.DIALOG_SIZE size = DialogBase.DIALOG_SIZE.MEDIUM, int depth = 50, bool openSeEnable = true, bool messageColor = false)
	{
		ConfirmDialog confirmDialog = Util.CreateGameObject("ConfirmDialog", this.mRoot).AddComponent<ConfirmDialog>();
		confirmDialog.Init(title, desc, style, size, messageColor);
		confirmDialog.SetOpenSeEnable(openSeEnable);
		confirmDialog.SetClosedCallback(callback);
		confirmDialog.SetBaseDepth(depth);
		return confirmDialog;
	}

	/// <summary>
	/// Without force it acts only in MAIN, so callers in a WAIT state pass true. It stops the
	/// music, sets the title as the next game state and moves to UNLOAD_WAIT.
	/// </summary>
	public void OnExit(bool force)
	{
		if ((mState.GetStatus() != STATE.MAIN) && !force)
		{
			return;
		}
		mGame.Sound.StopMusic(0, 0.5f, true);
		mGameState.SetNextGameState(GameStateMain.GAME_STATE.TITLE);
		mState.Change(STATE.UNLOAD_WAIT);
	}

	/// <summary>
	/// Coroutines are started by name and only on a change. For example, calling SetGrayOut(true)
	/// twice starts GrayOut once, and a later false starts GrayIn once.
	/// </summary>
	private void SetGrayOut(bool isGrayOut)
	{
		if (isGrayOut && !this.mIsGrayOut)
		{
			this.StartCoroutine("GrayOut");
			this.mIsGrayOut = true;
		}
		else if (!isGrayOut && this.mIsGrayOut)
		{
			this.StartCoroutine("GrayIn");
			this.mIsGrayOut = false;
		}
	}

	private void StateLog()
	{
		JALTAROLog.D("GameStateTransfer:" + this.mState.GetStatus().ToString());
	}

	private bool DebugClearTransfer(TransferPasswordInputDialog.Result result)
	{
		return false;
	}
}
