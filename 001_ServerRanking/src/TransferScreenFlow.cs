/*
 * Drives the transfer-code screens for one run. A factory creates a host GameObject, Start picks
 * one of three entry paths from execType, and each path ends in Finish, which runs the caller's
 * callback and destroys the host. Generation runs as nested coroutines: GenerateTransferCode waits
 * on GenerateTransferCodeSub, which may register with the server first and then waits on
 * GenerateTransferCodeEx_Sub_SetTransfer while it polls for the server reply. Results come back
 * through closures that write locals in the waiting coroutine. When both place and reason are set,
 * ServerCram.DataTransferPassOffer is sent with a stage number from 1 to 4 at distinct points in
 * the flow.
 */
using System;
using System.Collections;
using UnityEngine;

public class TransferScreenFlow : UnityEngine.MonoBehaviour
{
	private GameMain mGame;

	public TransferScreenFlow.ExecuteType execType;

	private GameObject mRoot;

	private System.Action didFinishEvent;

	/// <summary>
	/// Sorting depth base for every view this flow opens; the error dialog is placed 10 above it.
	/// </summary>
	private int mBaseDepth = 60;

	/// <summary>
	/// Both stay NONE unless the second Create overload sets them, and every DataTransferPassOffer
	/// report is skipped while either one is NONE.
	/// </summary>
	private TransferScreenFlow.FirstTransferCodeGeneratePlace place;
	private TransferScreenFlow.FirstTransferCodeGenerateReason reason;

	/// <summary>
	/// Only stores the configuration; the flow itself begins when Unity calls Start on the new
	/// component.
	/// </summary>
	public static TransferScreenFlow Create(GameObject parent, GameObject root, TransferScreenFlow.ExecuteType type, System.Action didFinish, int baseDepth = 60)
	{
		TransferScreenFlow transferScreenFlow = Util.CreateGameObject("TransferScreenFlow", parent).AddComponent<TransferScreenFlow>();
		transferScreenFlow.didFinishEvent = didFinish;
		transferScreenFlow.mRoot = root;
		transferScreenFlow.execType = type;
		transferScreenFlow.mBaseDepth = baseDepth;
		return transferScreenFlow;
	}

	/// <summary>
	/// Delegates to the first overload, then adds the place and reason that the offer reports
	/// carry.
	/// </summary>
	public static TransferScreenFlow Create(GameObject parent, GameObject root, TransferScreenFlow.ExecuteType type, System.Action didFinish, TransferScreenFlow.FirstTransferCodeGeneratePlace place, TransferScreenFlow.FirstTransferCodeGenerateReason reason, int baseDepth = 60)
	{
		TransferScreenFlow transferScreenFlow = Create(parent, root, type, didFinish, baseDepth);
		transferScreenFlow.place = place;
		transferScreenFlow.reason = reason;
		return transferScreenFlow;
	}

	public void Start()
	{
		// mGame is first set here, and GenerateTransferCodeSub reads this.mGame, so generation
		// relies on Start having run.
		this.mGame = SingletonMonoBehaviour<GameMain>.Instance;
		switch (this.execType)
		{
		case TransferScreenFlow.ExecuteType.FirstGenerateCode:
			this.FirstGenerateCode();
			break;
		case TransferScreenFlow.ExecuteType.DispCode:
			this.DispCode();
			break;
		case TransferScreenFlow.ExecuteType.GenerateTransfeCode:
			this.GenerateTransfeCodeButtonPushed();
			break;
		}
	}

	/// <summary>
	/// Checks run in order and the first match decides. No code is requested if a valid code
	/// already exists, transfer is disabled or there is no connection; otherwise the reason is
	/// Purchace, Transfered, Level or PlayTime, in that priority. For example, a player with
	/// purchase logs and level 20 gets Purchace, never Level. oReason is NONE whenever false is
	/// returned.
	/// </summary>
	public static bool ShouldGenerateTransferCode(bool check10hourOnce, out TransferScreenFlow.FirstTransferCodeGenerateReason oReason)
	{
		oReason = TransferScreenFlow.FirstTransferCodeGenerateReason.NONE;
		if (SingletonMonoBehaviour<GameMain>.Instance.mPlayer.IsValidTransferCode)
		{
			return false;
		}
		if (GameMain.IsTransferDisableSetting())
		{
			return false;
		}
		if (!InternetReachability.IsEnable)
		{
			return false;
		}
		if (PurchaseManager.LogData != null && PurchaseManager.LogData.Logs != null && PurchaseManager.LogData.Logs.Count > 0)
		{
			oReason = TransferScreenFlow.FirstTransferCodeGenerateReason.Purchace;
			return true;
		}
		// Transfered applies when both Hive IDs are valid and the current one differs from the
		// initial one.
		if (SingletonMonoBehaviour<GameMain>.Instance.mPlayer.IsValidHiveID && SingletonMonoBehaviour<GameMain>.Instance.mPlayer.IsValidInitialHiveID && SingletonMonoBehaviour<GameMain>.Instance.mPlayer.HiveId.CompareTo(SingletonMonoBehaviour<GameMain>.Instance.mPlayer.InitialHiveId) != 0)
		{
			oReason = TransferScreenFlow.FirstTransferCodeGenerateReason.Transfered;
			return true;
		}
		if (SingletonMonoBehaviour<GameMain>.Instance.mPlayer.PlayableMaxLevel > 15)
		{
			oReason = TransferScreenFlow.FirstTransferCodeGenerateReason.Level;
			return true;
		}
		// The play-time rule applies only when the caller passes check10hourOnce as true.
		if (check10hourOnce && SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalPlayTime > 36000.0)
		{
			oReason = TransferScreenFlow.FirstTransferCodeGenerateReason.PlayTime;
			return true;
		}
		return false;
	}

	private void FirstGenerateCode()
	{
		base.StartCoroutine(this.GenerateTransferCode());
	}

	private void DispCode()
	{
		this.DispTransferCode(false);
	}

	private void GenerateTransfeCodeButtonPushed()
	{
		base.StartCoroutine(this.GenerateTransferCode());
	}

	/// <summary>
	/// Callback for the offer view: it reports stage 2 and then shows the code, so the
	/// first-generation path always continues to the display view.
	/// </summary>
	private void DidCloseOfferTransferCode()
	{
		if (this.reason != TransferScreenFlow.FirstTransferCodeGenerateReason.NONE && this.place != TransferScreenFlow.FirstTransferCodeGeneratePlace.NONE)
		{
			ServerCram.DataTransferPassOffer(SingletonMonoBehaviour<Network>.Instance.HiveId, SingletonMonoBehaviour<Network>.Instance.UUID, Network.RegisteredGUID, 2, (int)this.place, (int)this.reason, null);
		}
		this.DispTransferCode(false);
	}

	public IEnumerator GenerateTransferCode()
	{
		bool sucess = false;
		int errorCode = 9999;
		string errorDesc = Localization.Get("Transfer_Error_Unexpected");
		// The closure copies the sub-flow's result into these locals because an iterator method
		// cannot take out or ref parameters; every exit of GenerateTransferCodeSub calls it.
		yield return base.StartCoroutine(this.GenerateTransferCodeSub(delegate(bool _result, int _code, string _text)
		{
			sucess = _result;
			errorCode = _code;
			errorDesc = _text;
		}));
		if (sucess)
		{
			// On success, the first-generation path reports stage 1 and shows the offer view; the
			// other paths show the code with the completion title.
			if (this.execType == TransferScreenFlow.ExecuteType.FirstGenerateCode)
			{
				if (this.reason != TransferScreenFlow.FirstTransferCodeGenerateReason.NONE && this.place != TransferScreenFlow.FirstTransferCodeGeneratePlace.NONE)
				{
					ServerCram.DataTransferPassOffer(SingletonMonoBehaviour<Network>.Instance.HiveId, SingletonMonoBehaviour<Network>.Instance.UUID, Network.RegisteredGUID, 1, (int)this.place, (int)this.reason, null);
				}
				View_OfferTransferCode.Create(this.mRoot, new System.Action(this.DidCloseOfferTransferCode), this.mBaseDepth);
			}
			else
			{
				this.DispTransferCode(true);
			}
		}
		else if (this.execType == TransferScreenFlow.ExecuteType.FirstGenerateCode)
		{
			// A failed first generation ends the flow without showing any error dialog.
			this.Finish();
		}
		else
		{
			ConfirmDialog confirmDialog = Util.CreateGameObject("ConfirmDialog", this.mRoot).AddComponent<ConfirmDialog>();
			// The error code is padded to four digits, so 4000 shows as "4000" and a code of 12
			// would show as "0012".
			string title = string.Format(Localization.Get("Transfer_Error_Title"), errorCode.ToString("0000"));
			string desc = errorDesc;
			DialogBase.DIALOG_SIZE size = DialogBase.DIALOG_SIZE.MEDIUM;
			// For any code other than 5000, the regenerate-failure hint is appended and the dialog
			// grows to MEDIUM_L to fit the longer text.
			if (errorCode != 5000)
			{
				desc = errorDesc + "\n\n" + Localization.Get("DispTransferCode_ErrorGenerateCodeDesc");
				size = DialogBase.DIALOG_SIZE.MEDIUM_L;
			}
			ConfirmDialog.CONFIRM_DIALOG_STYLE style = ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY;
			confirmDialog.Init(title, desc, style, size);
			confirmDialog.SetClosedCallback(delegate(ConfirmDialog.SELECT_ITEM i)
			{
				// A failed forced regeneration ends the flow; a failed regeneration started from
				// the code display returns to showing the current code.
				if (this.execType == TransferScreenFlow.ExecuteType.GenerateTransfeCode)
				{
					this.Finish();
				}
				else
				{
					this.DispTransferCode(false);
				}
			});
			confirmDialog.SetBaseDepth(this.mBaseDepth + 10);
			confirmDialog.SetFontsize(26);
			confirmDialog.SetOffsetMessageY(-30f);
		}
		yield break;
	}

	private IEnumerator GenerateTransferCodeSub(System.Action<bool, int, string> callback)
	{
		Player player = SingletonMonoBehaviour<GameMain>.Instance.mPlayer;
		// The registration step runs when the GUID is not registered, or when the transfer source
		// state is neither OfferSuccess nor AlreadyTransfered. It fails with 4000 if the
		// connection reports false or the GUID is still unregistered afterward.
		if (!player.IsRegisteredGUIDToServer || (player.NowTransferSourceState != Player.TransferSourceState.OfferSuccess && player.NowTransferSourceState != Player.TransferSourceState.AlreadyTransfered))
		{
			bool sucessGUID = false;
			yield return base.StartCoroutine(SingletonMonoBehaviour<GameMain>.Instance.ConnectForGetEntryAndRegisterToJiveEx(delegate(bool result)
			{
				sucessGUID = result;
			}));
			if (!sucessGUID || !player.IsRegisteredGUIDToServer)
			{
				callback(false, 4000, Localization.Get("Network_Error_Desc"));
				yield break;
			}
		}
		// The generation step runs when no valid code exists, and always for GenerateTransfeCode,
		// which requests a new code even when one is valid.
		if (!player.IsValidTransferCode || this.execType == TransferScreenFlow.ExecuteType.GenerateTransfeCode)
		{
			if (!this.mGame.mPlayer.IsEnableTransfer)
			{
				callback(false, 4010, Localization.Get("Network_Error_Desc"));
				yield break;
			}
			TransferPlayerData transferControl = null;
			if (this.mGame.mPlayer.IsRegisteredGUIDToServer)
			{
				transferControl = SingletonMonoBehaviour<GameMain>.Instance.TransferDataControl;
				TransferPlayerData.ErrorCode ErrorTransferCode = TransferPlayerData.ErrorCode.NONE;
				yield return base.StartCoroutine(this.GenerateTransferCodeEx_Sub_SetTransfer(transferControl, delegate(TransferPlayerData.ErrorCode result)
				{
					ErrorTransferCode = result;
				}));
				// NONE_AND_USE_CACHE counts as success, the same as NONE; any other code is
				// returned as the error number with its localized message.
				if (ErrorTransferCode != TransferPlayerData.ErrorCode.NONE && ErrorTransferCode != TransferPlayerData.ErrorCode.NONE_AND_USE_CACHE)
				{
					TransferPlayerData.ErrorInfo errorInfo = TransferPlayerData.GetErrorInfo(ErrorTransferCode);
					callback(false, (int)ErrorTransferCode, Localization.Get(errorInfo.mMessageKey));
					yield break;
				}
				// A reply without a valid password is reported as 5100 with the unknown-error
				// message.
				if (!transferControl.SetTransferResData.IsValidPassword)
				{
					TransferPlayerData.ErrorInfo errorInfo2 = TransferPlayerData.GetErrorInfo(TransferPlayerData.ErrorCode.SETTRANSFER_UNKNOWNERROE);
					callback(false, 5100, Localization.Get(errorInfo2.mMessageKey));
					yield break;
				}
			}
		}
		// The final result depends only on whether the player now holds a valid code, so a skipped
		// generation step still succeeds when a code already existed.
		if (!SingletonMonoBehaviour<GameMain>.Instance.mPlayer.IsValidTransferCode)
		{
			callback(false, 4020, Localization.Get("Network_Error_Desc"));
		}
		else
		{
			callback(true, 0, string.Empty);
		}
		yield break;
	}

	/// <summary>
	/// Reports stage 3 and opens the code view with a title that depends on whether a code was just
	/// made. Choosing to regenerate restarts GenerateTransferCode on this same object without
	/// finishing; any other choice reports stage 4 and ends the flow.
	/// </summary>
	private void DispTransferCode(bool afterGenerateCode)
	{
		if (this.reason != TransferScreenFlow.FirstTransferCodeGenerateReason.NONE && this.place != TransferScreenFlow.FirstTransferCodeGeneratePlace.NONE)
		{
			ServerCram.DataTransferPassOffer(SingletonMonoBehaviour<Network>.Instance.HiveId, SingletonMonoBehaviour<Network>.Instance.UUID, Network.RegisteredGUID, 3, (int)this.place, (int)this.reason, null);
		}
		string title;
		if (afterGenerateCode)
		{
			title = Localization.Get("DispTransferCode_Complete_Title");
		}
		else
		{
			title = Localization.Get("DispTransferCode_Title");
		}
		View_DispTransferCode.Create(this.mRoot, title, this.execType == TransferScreenFlow.ExecuteType.FirstGenerateCode, delegate(bool bRegenerate)
		{
			if (bRegenerate)
			{
				base.StartCoroutine(this.GenerateTransferCode());
			}
			else
			{
				if (this.reason != TransferScreenFlow.FirstTransferCodeGenerateReason.NONE && this.place != TransferScreenFlow.FirstTransferCodeGeneratePlace.NONE)
				{
					ServerCram.DataTransferPassOffer(SingletonMonoBehaviour<Network>.Instance.HiveId, SingletonMonoBehaviour<Network>.Instance.UUID, Network.RegisteredGUID, 4, (int)this.place, (int)this.reason, null);
				}
				this.Finish();
			}
		}, this.mBaseDepth);
	}

	/// <summary>
	/// didFinishEvent is invoked without a null check, so every Create caller must pass a callback.
	/// </summary>
	private void Finish()
	{
		this.didFinishEvent();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Turns SetTransfer's callback into a coroutine wait. If SetTransfer returns false, the
	/// request never started and CONNECT_ERROR_SET_TRANSFER_START is reported at once. Otherwise
	/// the loop yields one frame at a time, with no time limit, until the callback sets endProc.
	/// </summary>
	private IEnumerator GenerateTransferCodeEx_Sub_SetTransfer(TransferPlayerData transferControl, Action<TransferPlayerData.ErrorCode> callback)
	{
		bool endProc = false;
		TransferPlayerData.ErrorCode result = TransferPlayerData.ErrorCode.NONE;
		if (!transferControl.SetTransfer(delegate(TransferPlayerData.ErrorCode resCode)
		{
			result = resCode;
			endProc = true;
		}))
		{
			callback(TransferPlayerData.ErrorCode.CONNECT_ERROR_SET_TRANSFER_START);
		}
		else
		{
			while (!endProc)
			{
				yield return null;
			}
			if (result != TransferPlayerData.ErrorCode.NONE)
			{
				callback(result);
			}
			else
			{
				callback(TransferPlayerData.ErrorCode.NONE);
			}
		}
		yield break;
	}

	public enum ExecuteType
	{
		FirstGenerateCode,
		DispCode,
		GenerateTransfeCode
	}

	private enum FirstTransferCodeGenerateStatus
	{
		NONE,
		ConfirmOpen,
		ConfirmClose,
		GenerateOpen,
		GenerateClose
	}

	public enum FirstTransferCodeGeneratePlace
	{
		NONE,
		NormalMap,
		Purchace
	}

	public enum FirstTransferCodeGenerateReason
	{
		NONE,
		Purchace,
		Transfered,
		Level,
		PlayTime
	}
}
