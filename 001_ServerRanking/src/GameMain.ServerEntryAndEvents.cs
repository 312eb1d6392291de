/*
 * Runs the startup server handshake for GameMain and answers event-related questions from what the
 * server sent. Server_GetEntry resets every server-derived static to its default, then sends the
 * entry request. Its callback fills those statics from mNetworkProfile and may start one
 * registration pass, Server_RegisterToJive, which the coroutine
 * ConnectForGetEntryAndRegisterToJiveEx chains after the entry request. Server_GetGameInfo parses
 * the response into EventInfo and then downloads season, trial and medal data from the CDN before
 * it marks the fetch done. The remaining methods read EventInfo, the player's tutorial progress
 * and save data to decide which event buttons, icons and sales to show, and to report clock
 * tampering.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public partial class GameMain : SingletonMonoBehaviour<GameMain>, NetworkInterface
{
	/// <summary>
	/// True when a server time is known and the device clock lies outside a window of
	/// REMOTE_TIMECHEAT_CHECK hours on either side of it, bounds included. With a value of 2, a
	/// server time of 12:00 accepts a local time from 10:00 to 14:00, and 14:01 returns true. The
	/// value is false until an entry response has set ServerTime.
	/// </summary>
	public static bool IsRemoteTimeCheater
	{
		get
		{
			if (!ServerTime.HasValue)
			{
				return false;
			}

			DateTime now = DateTime.Now;
            DateTime start = ((DateTime)ServerTime).AddHours(-1 * Constants.REMOTE_TIMECHEAT_CHECK);
			DateTime end = ((DateTime)ServerTime).AddHours(Constants.REMOTE_TIMECHEAT_CHECK);

			// The empty branch is the in-window case and falls through to return false; only an
			// out-of-window clock reaches return true.
			if (start <= now && now <= end)
			{

			}
			else
			{
				return true;
			}

			return false;
		}
	}


    /// <summary>
    /// The check runs before LastPlayTime is overwritten because DoCheckTimeCheater reads
    /// LastPlayTime as the previous play time. Reversing the two lines would report the current
    /// time as the previous one.
    /// </summary>
    public bool CheckTimeCheater()
	{
		bool isTimeCheater = DoCheckTimeCheater();
		mPlayer.LastPlayTime = DateTime.Now;
		return isTimeCheater;
	}

	private bool DoCheckTimeCheater()
	{   
		// The player's own penalty check and the server-clock comparison are both evaluated, so
		// the report can say which one fired.
		bool isLocalNow = mPlayer.CheckTimeCheatPenalty();
		bool isLocalRemote = IsRemoteTimeCheater;

		if (isLocalNow || isLocalRemote)
		{
			// A server time of 0 is sent when no entry response has set ServerTime yet.
			int serverTime = 0;
			if (ServerTime.HasValue)
			{
				serverTime = (int)DateTimeUtil.DateTimeToUnixTimeStamp((DateTime)ServerTime);
			}

			int localTime = (int)DateTimeUtil.DateTimeToUnixTimeStamp(DateTime.Now.ToUniversalTime());
			int localPrevTime = (int)DateTimeUtil.DateTimeToUnixTimeStamp(mPlayer.LastPlayTime.ToUniversalTime());
			int localFutureTimeCheat = (int)DateTimeUtil.DateTimeToUnixTimeStamp(mPlayer.FutureLastPlayLocalCheatTime.ToUniversalTime());
			// The epoch value marks "no future-time record" on the player, so it is sent as 0
			// rather than as its timestamp.
			if (mPlayer.FutureLastPlayLocalCheatTime == DateTimeUtil.UnitTimeEpoch)
			{
				localFutureTimeCheat = 0;
			}

			// Reports the four Unix timestamps and a 1/0 flag for whether the local penalty check
			// fired. The method then returns true whatever the report's outcome, because null is
			// passed as its callback.
			ServerCram.CheatUserSut(serverTime, localTime, localPrevTime, localFutureTimeCheat, isLocalNow ? 1 : 0, null);

			return true;
		}

		return false;
	}


	/// <summary>
	/// This group of statics is reset in Server_GetEntry before each entry request and refilled
	/// only when the entry response takes its success path.
	/// </summary>
	public static bool IsBlackListUser
	{
		get;
		private set;
	}


	public static bool IsCanTransfer
	{
		get;
		private set;
	}

	public static int TransferMode
	{
		get;
		private set;
	}

	public static string TransferText
	{
		get;
		private set;
	}

	public static string TransferURL
	{
		get;
		private set;
	}


	public static bool CheckReceipt
	{
		get;
		private set;
	}

	public static NetworkProfile.UpdateKind UpdateVersionFlag
	{
		get;
		private set;
	}

	public static string UpdateHelpURL
	{
		get;
		private set;
	}

	public static bool MaintenanceMode
	{
		get;
		private set;
	}

	public static string MaintenanceMessage
	{
		get;
		private set;
	}


	public static string MaintenanceURL
	{
		get;
		private set;
	}


	/// <summary>
	/// True only after an entry call in which the player was registered, when the server's
	/// trans_flag was anything other than 1.
	/// </summary>
	public static bool IsTransferDisableSetting()
	{
		return IsSucessOfServerGetEntry && !IsCanTransfer;
	}

	/// <summary>
	/// Reset to 3000 before each entry request and replaced by the server's pd value on a
	/// successful response.
	/// </summary>
	public static long PurchaseLimit
	{
		get;
		private set;
	}

	//-----------------------------------------------------------------

	private bool Server_GetEntry()
	{
		JALTAROLog.D("Server_GetEntry");

		// mEntryCheckDone false means an entry request is still in flight, so a second one is
		// refused.
		if (mEntryCheckDone == false)
		{
			return false;
		}

		// Each server-derived value is reset first, so a failed or failed-to-start request leaves
		// defaults instead of values from an earlier response.
		IsSucessOfServerGetEntry = false;
		mEntryCheckDone = false;
		ServerTime = null;

		IsBlackListUser = false;
		PurchaseLimit = 3000;

		CheckReceipt = false;

		UpdateVersionFlag = NetworkProfile.UpdateKind.NONE;
		UpdateHelpURL = null;

		MaintenanceMode = false;
		MaintenanceMessage = null;
		MaintenanceURL = null;

		// The mNetworkProfile flags are reset as well, so code reading them before the response
		// sees these defaults.
		mNetworkProfile.resource_dl_flag = 1;
		mNetworkProfile.browser_flag = 0;
		mNetworkProfile.sns_inv = 0;
		mNetworkProfile.ranking_flag = 0;
		mNetworkProfile.google_flag = 0;
		mNetworkProfile.gp_flag = 0;
		mNetworkProfile.gpgs_flag = 0;
		mNetworkProfile.admov_enable = 0;
		mNetworkProfile.title_img = 0;
		mNetworkProfile.quiz_gem = 0;

		InitEnableTransferFlag();
		TransferMode = 0;
		TransferText = null;
		TransferURL = null;

		// The player reserves its network ID and prepares GUID registration before the request
		// goes out; the callback then checks that registration.
		if (mPlayer != null)
		{
			mPlayer.ReservedNetworkID();
			mPlayer.PrepareRegistGUIDToServer();
		}

		// If the request could not even be sent, the done flag is restored so later calls are not
		// blocked forever.
		if (Server.GetEntry() == false)
		{
			mEntryCheckDone = true;
			return false;
		}

		return true;
	}

	/// <summary>
	/// Callback for the entry request. A nonzero result takes the failure path, and 0 copies the
	/// server profile into the statics.
	/// </summary>
	private void Server_OnGetEnrty(int result)
	{
		JALTAROLog.I("Server_OnGetEnrty: result = " + result);

		bool isRetry = false;

		if (result != 0)
		{
			mPlayer.CheckRegistGUIDToServer(false, false, null, null);
			// Player data is saved when the network ID changed or on the first boot; clearing
			// first_boot_save limits the unconditional save to once.
			if (mPlayer.HasChangeNetworkID() || first_boot_save)
			{
				SavePlayerData();
				first_boot_save = false;
			}

			isRetry = false;
		}
		else
		{
			// The server reports the GUID as registered when IsGuid is positive. Otherwise isRetry
			// is set below and the entry request is sent again.
			bool isRegisted = (mNetworkProfile.IsGuid > 0);

			mPlayer.CheckRegistGUIDToServer(true, isRegisted, mNetworkProfile.uuid, mNetworkProfile.SupportID);
            if (mPlayer.HasChangeNetworkID() || first_boot_save)
			{
				SavePlayerData();
				first_boot_save = false;
			}

			if (isRegisted == true)
			{
				IsSucessOfServerGetEntry = true;
			}

			isRetry = !isRegisted;


			// ServerTime is taken from the profile's Unix timestamp, which turns on the remote
			// clock check in IsRemoteTimeCheater.
			ServerTime = DateTimeUtil.UnixTimeStampToDateTime(mNetworkProfile.time);

			IsBlackListUser = mNetworkProfile.bl;
			PurchaseLimit = mNetworkProfile.pd;

			CheckReceipt = mNetworkProfile.CheckReceipt;

			MaintenanceMode = mNetworkProfile.IsMaintenance;
			MaintenanceMessage = mNetworkProfile.mnt_txt;
			MaintenanceURL = mNetworkProfile.mnt_url;

			//1570～バージョンで次のコード使用可能
			if (mNetworkProfile.Version > 1560)
			{
				// For profile versions of 1560 or lower, the update flag and help URL keep the
				// NONE and null set in Server_GetEntry.
				UpdateVersionFlag = mNetworkProfile.UpdateVersionFlag;
				UpdateHelpURL = mNetworkProfile.update_info_url;
			}

			// A zero or negative server timeout leaves the current timeouts of both clients
			// unchanged.
			if (mNetworkProfile.Timeout > 0)
			{
				Server.Timeout = mNetworkProfile.Timeout;
				ServerCram.Timeout = mNetworkProfile.Timeout;
			}

			// The polling frequencies are taken from the server as sent, with no range check.
			GET_GAME_INFO_FREQ = mNetworkProfile.gifrq;
			GET_RANK_REWARD_FREQ = mNetworkProfile.rkr_frq;
			GET_SUPPORT_FREQ = mNetworkProfile.sptfrq;

			// IsCanTransfer becomes true only when trans_flag equals 1.
			UpdateEnableTransferFlag();
			TransferMode = mNetworkProfile.trans_mode;
			TransferText = mNetworkProfile.trans_text;
			TransferURL = mNetworkProfile.trans_url;

			// サーバ通信のログレベル
			JALTAROLog.Level level = JALTAROLog.Level.INFO;
			// Enum.IsDefined rejects values outside JALTAROLog.Level, so an unknown server value
			// leaves the level at INFO.
			if (Enum.IsDefined(typeof(JALTAROLog.Level), mNetworkProfile.log))
			{
				try
				{
					// Kept inside a try so that a conversion failure still leaves INFO.
					level = (JALTAROLog.Level)Enum.ToObject(typeof(JALTAROLog.Level), mNetworkProfile.log);
				}
				catch (Exception)
				{
					level = JALTAROLog.Level.INFO;
				}
			}
			JALTAROLog.Instance.LogLevel = level;
		}

		// The retry covers a successful response that reported the GUID as unregistered. It leaves
		// init_step_wait set while the second request is pending.
		if (isRetry)
		{
			JALTAROLog.I("Server_OnGetEnrty: retry");

			// Server_GetEntry refuses to run while mEntryCheckDone is false, so the flag must be
			// set first or the retry would return false at once.
			mEntryCheckDone = true;
			if (Server_GetEntry() == true)
			{
				return;
			}
		}

		// Clearing init_step_wait releases the startup step waiting on this call, and
		// mEntryCheckDone reopens Server_GetEntry.
		init_step_wait = false;
		mEntryCheckDone = true;
	}




	private void InitEnableTransferFlag()
	{
		IsCanTransfer = false;
	}

	/// <summary>
	/// Falls back to "transfer not allowed" when there is no profile.
	/// </summary>
	private void UpdateEnableTransferFlag()
	{
		if (mNetworkProfile == null)
		{
			InitEnableTransferFlag();
			return;
		}

		IsCanTransfer = (mNetworkProfile.trans_flag == 1);
	}

	/// <summary>
	/// Sends the registration request once the previous one has finished and the player's GUID is
	/// registered with the server. Returns false without sending otherwise, or when the send fails.
	/// </summary>
	public bool Server_RegisterToJive()
	{
		JALTAROLog.D("Server_RegisterToJive");

		bool cancel = false;

		if (cancel || IsDoneOfRegisterToJive == false ||
			mPlayer.IsRegisteredGUIDToServer == false)
		{
			return false;
		}

		IsSuccessOfRegisterToJive = false;
		IsDoneOfRegisterToJive = false;

		// A player in the WillAlreadyTransferedProc transfer state uses the transferred-account
		// variant of the same request, which takes the same two ad-ID arguments.
		Func<string, int, bool> regist = Server.RegisterToJive;
		if (mPlayer.NowTransferSourceState == global::Player.TransferSourceState.WillAlreadyTransferedProc)
		{
			regist = Server.RegisterToJiveForTransfered;
		}

		mPlayer.ReservedNetworkID();

		// On a failed send the done flag is restored, so the next call is not refused as in
		// flight.
		if (regist.Invoke(GetAdId(), GetAdIdState()) == false)
		{
			IsDoneOfRegisterToJive = true;
			return false;
		}

		return true;
	}
	/// <summary>
	/// On success the player takes the name and uid from mUserProfile and is saved if its network
	/// ID changed.
	/// </summary>
	private void Server_OnRegisterToJive(int result)
	{
		JALTAROLog.I("Server_OnRegisterToJive: " + result);

		if (result == Server.SUCCESS)
		{
			mPlayer.UpdataForRegistHiveServer(mUserProfile.name, mUserProfile.uid);
			if (mPlayer.HasChangeNetworkID())
			{
				SavePlayerData();
			}

			// If the player is still in WillAlreadyTransferedProc after that update, a second
			// registration is sent. The done flag is set first because Server_RegisterToJive
			// refuses while it is false. If that send fails, the flow finishes as failed.
			if (mPlayer.NowTransferSourceState == global::Player.TransferSourceState.WillAlreadyTransferedProc)
			{
				IsDoneOfRegisterToJive = true;
				if (Server_RegisterToJive() == false)
				{
					FinishRegisterToJive(false);
				}
			}
			else
			{
				FinishRegisterToJive(true);
			}
		}
		else
		{
			FinishRegisterToJive(false);
		}
	}
	/// <summary>
	/// Single exit for the registration flow. It records the outcome, releases the startup wait and
	/// reopens Server_RegisterToJive.
	/// </summary>
	private void FinishRegisterToJive(bool bSuccess)
	{
		IsSuccessOfRegisterToJive = bSuccess;
		init_step_wait = false;
		IsDoneOfRegisterToJive = true;
	}

	//どっちも成功した場合のみ成功が返る
	public void ConnectForGetEntryAndRegisterToJive(Action<bool> didEnd)
	{
		// Wrapper that runs the coroutine below on this MonoBehaviour.
		StartCoroutine(ConnectForGetEntryAndRegisterToJiveEx(didEnd));
	}

	/// <summary>
	/// Sends the entry request, waits a frame at a time for its callback, then sends registration
	/// and waits again. It reports success only when both IsSucessOfServerGetEntry and
	/// IsSuccessOfRegisterToJive are true.
	/// </summary>
	public IEnumerator ConnectForGetEntryAndRegisterToJiveEx(Action<bool> didEnd)
	{
		// If either request is already in flight, the method fails at once and leaves
		// IsNeedResumeServerConnect untouched.
		if (mEntryCheckDone == false || IsDoneOfRegisterToJive == false)
		{
			didEnd.Invoke(false);
			yield break;
		}

		GameMain game = SingletonMonoBehaviour<GameMain>.Instance;

		// Each exit after this point goes through didEndEx, which sets IsNeedResumeServerConnect
		// back to true before reporting. This ensures the false set just below is undone on every
		// path.
		Action<bool> didEndEx = (bool bSuccess) =>
		{
			game.IsNeedResumeServerConnect = true;
			didEnd.Invoke(bSuccess);
		};

		game.IsNeedResumeServerConnect = false;

		if (Server_GetEntry() == false)
		{
			didEndEx.Invoke(false);
			yield break;
		}

		// Polls each frame until Server_OnGetEnrty, including its possible retry, sets
		// mEntryCheckDone again.
		while (mEntryCheckDone == false)
		{
			yield return null;
		}

		if (Server_RegisterToJive() == false)
		{
			didEndEx.Invoke(false);
			yield break;
		}


		while (IsDoneOfRegisterToJive == false)
		{
			yield return null;
		};

		didEndEx.Invoke(IsSuccessOfRegisterToJive && IsSucessOfServerGetEntry);
	}




	//-----------------------------------------------------------------

	public bool Server_SetStageClearData(int _stage, string hiveId, string uuid, string dispname, IStageInfo _info)
	{
		// Both event modes send the clear data to the event endpoint. Returns whether the request
		// was sent.
		bool ret = false;

		if (mEventMode || mTrialEventMode)
		{
			ret = Server.SetEventStageClearData(_stage, hiveId, uuid, dispname, _info);
		}
		else
		{
			ret = Server.SetStageClearData(_stage, hiveId, uuid, dispname, _info);
		}

		return ret;
	}

	private void Server_OnSetStageClearData(int result)
	{
		JALTAROLog.D(string.Format("Server_OnSetStageClearData: event={0} trial_event{1} result={2}", mEventMode, mTrialEventMode, Server_Result(result)));
	}

    /// <summary>
    /// This flag becomes true only after the CDN downloads in CDN_GetEventDat have also finished,
    /// so a caller waiting on it sees the complete result.
    /// </summary>
    public static bool IsGetGameInfoDone { get; private set; } = false;

    public static bool IsGetGameInfoSucces { get; private set; } = false;

    /// <summary>
    /// EventInfo is null while a game-info request is in flight. LastEventInfo keeps the previous
    /// EventInfo for restoring.
    /// </summary>
    public static EventInfo EventInfo { get; private set; } = null;

    private static EventInfo LastEventInfo { get; set; } = null;

    private bool CheckLastEventInfoExpired()
	{
		return true;
	}

	/// <summary>
	/// Starts a game-info request. The three need flags decide which CDN downloads follow a
	/// successful response, and isNeedPCO is only sent to the server as 1 or 0.
	/// </summary>
	public bool Server_GetGameInfo(bool isNeedEvent = true, bool isNeedTrial = true, bool isNeedMedal = true , bool isNeedPCO = true)
	{
		IsGetGameInfoDone = false;
		IsGetGameInfoSucces = false;

		mIsGetGameInfoNeedEvent = isNeedEvent;
		mIsGetGameInfoNeedTrial = isNeedTrial;
		mIsGetGameInfoNeedMedal = isNeedMedal;

		// Any one-shot completion callback left from an earlier call is dropped.
		mDidGetGameInfoEvent = null;

		// The previous info is kept only when it is non-null, so LastEventInfo survives a request
		// during which EventInfo was null.
		if (EventInfo != null)
		{
			LastEventInfo = EventInfo;
		}
		EventInfo = null;

		Dictionary<string, object> _params = null;
		// With no player, the request is sent without parameters.
		if ( mPlayer != null )
		{
			_params = new Dictionary<string, object>
			{
				{ "lat", mPlayer.MPLat },
				{ "lng", mPlayer.MPLng },
				{ "mprad", mPlayer.MPRad },
				{ "npcpid" , mPlayer.NonPurchasCampaignID },
				{ "isPCO", isNeedPCO ? 1 : 0}
			};
		}

		// On a failed send, the done flag is set at once, so waiters do not wait for a callback
		// that will not come.
		bool result = Server.GetGameInfo(_params);
		if (result == false)
		{
			if (CheckLastEventInfoExpired() == false)
			{
				EventInfo = LastEventInfo;
			}

			IsGetGameInfoDone = true;
			return false;
		}

		return true;
	}

	/// <summary>
	/// Fetches game info without any CDN downloads. Outside event modes the new EventInfo is simply
	/// kept.
	/// </summary>
	public bool Server_GetGameInfoGem()
	{
		if (mEventMode == false && mTrialEventMode == false)
		{
			return Server_GetGameInfo(false, false, false);
		}

		if (Server_GetGameInfo(false, false, false))
		{
			// Inside an event mode, DidGetGameInfoGem runs after completion, so only the sales
			// part of the new response replaces the previous info.
			mDidGetGameInfoEvent = DidGetGameInfoGem;
			return true;
		}

		// A failed send still restores LastEventInfo through the same handler.
		DidGetGameInfoGem(false);
		return false;
	}

	/// <summary>
	/// On success, the new campaign_sales is copied out, the previous EventInfo is put back, and
	/// the copy is set on it. The live event data stays as it was, and only the sales are
	/// refreshed.
	/// </summary>
	private void DidGetGameInfoGem(bool success)
	{
		if (success)
		{
			CampaignSales save = new CampaignSales();
			EventInfo.campaign_sales.CopyTo(save);
			EventInfo = LastEventInfo;
			EventInfo.campaign_sales = save;
		}
		else
		{
			EventInfo = LastEventInfo;
		}
	}

	/// <summary>
	/// Callback for the game-info request. It parses the body, then runs the CDN step, whose
	/// callback publishes the final success and done flags.
	/// </summary>
	private void Server_OnGetGameInfo(int result, System.IO.Stream resStream)
	{
		JALTAROLog.D("Server_OnGetGameInfo: " + Server_Result(result));

		bool success = false;

		if (result == Server.SUCCESS)
		{
			try
			{
				string jsonText = string.Empty;
				// The body is read as UTF-8 and populated into a fresh EventInfo, which is
				// assigned only if parsing does not throw.
				using (System.IO.StreamReader sr = new System.IO.StreamReader(resStream, System.Text.Encoding.UTF8))
				{
					jsonText = sr.ReadToEnd();
				}
				EventInfo eventInfo = new EventInfo();
				MiniJSONSerializer serializer = new MiniJSONSerializer();
				serializer.Populate(ref eventInfo, jsonText);

				JALTAROLog.I("@@@ GameInfo : " + jsonText);

				EventInfo = eventInfo;

				success = true;
			}
			catch (Exception e)
			{
				JALTAROLog.W("GameInfo format error.", e);
			}
		}

		if (!success && !CheckLastEventInfoExpired())
		{
			EventInfo = LastEventInfo;
		}

		// Set to the parse result before the CDN coroutine starts, because CDN_GetEventDat checks
		// it first and skips all downloads on a parse failure.
		IsGetGameInfoSucces = success;

		// The CDN result overwrites the success flag, so IsGetGameInfoSucces ends true only if
		// parsing and all required downloads succeeded.
		StartCoroutine(CDN_GetEventDat((bool bSuccess) => {
			GameMain.IsGetGameInfoSucces = bSuccess;

			IsGetGameInfoDone = true;

			// The one-shot callback is cleared after it runs, so a later fetch cannot trigger it
			// again.
			if (mDidGetGameInfoEvent != null)
			{
				mDidGetGameInfoEvent.Invoke(IsGetGameInfoSucces);
				mDidGetGameInfoEvent = null;
			}
			UpdatedStoreInfo = true;
		}));
	}

	/// <summary>
	/// Downloads the season event, each trial event, then the medal store data, in that order. Each
	/// is done only when its need flag is set and EventInfo lists it, and the method stops with
	/// false at the first failure.
	/// </summary>
	private IEnumerator CDN_GetEventDat(Action<bool> didEnd)
	{
		if (IsGetGameInfoSucces == false)
		{
			didEnd.Invoke(false);
			yield break;
		}

		// A season event with a start time of 0 is skipped here.
		if (mIsGetGameInfoNeedEvent && EventInfo.SeasonEvent != null && EventInfo.SeasonEvent.eventBaseInfo != null &&
			EventInfo.SeasonEvent.eventBaseInfo.StartTimeEpoch != 0)
		{
			// success starts false, so the step also counts as failed if the download never calls
			// back with data.
			bool success = false;
			yield return StartCoroutine(mCDNDataDownloader.DownloadParamData(
				CDNDataDownloader.DataType.SeasonEvent,
				EventInfo.SeasonEvent.ID,
				(byte[] raw) => 
				{
					success = EventInfo.PrepareSeasonEventData(raw);
					if(success == false)
					{
						// Data that fails to prepare is removed from the local cache under its
						// type and ID, so a later fetch does not load the same copy again.
						mCDNDataDownloader.ClearLocalStorageCache(CDNDataDownloader.DataType.SeasonEvent, EventInfo.SeasonEvent.ID);
					}
				}
			));

			if (success == false)
			{
				didEnd.Invoke(false);
				yield break;
			}
		}

		// Each trial event is downloaded and prepared by its index. The loop stops at the first
		// failure, and later trials are left unloaded.
		if (mIsGetGameInfoNeedTrial && EventInfo.TrialEvents != null && EventInfo.TrialEvents.Count > 0)
		{
			bool success = false;

			for (int i = 0; i < EventInfo.TrialEvents.Count; ++i)
			{
				yield return StartCoroutine(mCDNDataDownloader.DownloadParamData(
					CDNDataDownloader.DataType.TrialEvent,
					EventInfo.TrialEvents[i].ID,
					(byte[] raw) =>
					{
						success = EventInfo.PrepareTrialEventData(i, raw);
						if (success == false)
						{
							mCDNDataDownloader.ClearLocalStorageCache(CDNDataDownloader.DataType.TrialEvent, EventInfo.TrialEvents[i].ID);
						}
					}
				));

				if (success == false)
				{
					didEnd.Invoke(false);
					yield break;
				}
			}
		}

		// The medal store is keyed by its DataVer rather than an event ID.
		if (mIsGetGameInfoNeedMedal && EventInfo.MedalStore != null && EventInfo.MedalStore.IDList != null && EventInfo.MedalStore.IDList.Count > 0)
		{
			bool success = false;

			yield return StartCoroutine(mCDNDataDownloader.DownloadParamData(
				CDNDataDownloader.DataType.MedalStore,
				EventInfo.MedalStore.DataVer,
				(byte[] raw) =>
				{
					success = EventInfo.PrepareMedalStoreData(raw);
					if (success == false)
					{
						mCDNDataDownloader.ClearLocalStorageCache(CDNDataDownloader.DataType.MedalStore, EventInfo.MedalStore.DataVer);
					}
				}
			));

			if (success == false)
			{
				didEnd.Invoke(false);
				yield break;
			}
		}

		// Reached only when every required download succeeded or none was required.
		didEnd.Invoke(true);
	}



	public static bool IsGetEventScheduleDone { get; private set; } = false;

	/// <summary>
	/// ClearEventSchedule is the only reset; a failed fetch keeps the previous schedule.
	/// </summary>
	public static EventSchedule EventSchedule { get; private set; } = null;

	public static void ClearEventSchedule()
	{
		EventSchedule = null;
	}

	public bool Server_GetEventSchedule()
	{
		IsGetEventScheduleDone = false;

		Dictionary<string, object> _params = null;

		// The schedule request gets twice the normal timeout and sends no parameters.
		bool result = Server.GetEventSchedule(Server.Timeout * 2, _params);
		if (result == false)
		{
			IsGetEventScheduleDone = true;
			return false;
		}

		return true;
	}


	private void Server_OnGetEventSchedule(int result, System.IO.Stream resStream)
	{
		JALTAROLog.D("Server_OnGetEventSchedule: " + Server_Result(result));

		bool success = false;

		if (result == Server.SUCCESS)
		{
			try
			{
				using (System.IO.StreamReader sr = new System.IO.StreamReader(resStream, System.Text.Encoding.UTF8))
				{
					string jsonText = sr.ReadToEnd();

					EventSchedule eventSchedule = new EventSchedule();
					MiniJSONSerializer serializer = new MiniJSONSerializer();
					serializer.Populate(ref eventSchedule, jsonText);
					// The schedule is replaced only after a successful parse. A failure leaves the
					// previous one in place, but IsGetEventScheduleDone is still set.
					EventSchedule = eventSchedule;
					success = true;
				}
			}
			catch (Exception e)
			{
				JALTAROLog.W("GetEventSchedule format error.", e);
				success = false;
			}
		}
	
		IsGetEventScheduleDone = true;
	}



	//------

	public DateTime GetSeverTime()
	{
		// Returns the Unix epoch when no profile exists. Otherwise it converts the profile's last
		// timestamp to local time.
		if (mNetworkProfile == null)
		{
			return DateTimeUtil.UnitTimeEpoch;
		}

		return DateTimeUtil.UnixTimeStampToDateTime(mNetworkProfile.time).ToLocalTime();
	}

	/// <summary>
	/// Requires the main tutorial to be finished. Completing any one of the four listed tutorials
	/// unlocks events and the sale shop.
	/// </summary>
	public bool IsUnlockEventAndSallShopTutorial()
	{
		if( mTutorial.IsTutorialFinished() == false )
		{
			return false;
		}

		// 追加したチュートリアルが登録されているか
		if (mPlayer.IsTutorialCompleted(67) ||
			mPlayer.IsTutorialCompleted(233) ||
			mPlayer.IsTutorialCompleted(883) ||
			mPlayer.IsTutorialCompleted(560))
		{
			return true;
		}
		else
		{
			// 未プレイの場合は過去データで判定する
			if (EventInfo == null || EventInfo.EventTutorialTest == null)
			{
				return false;
			}

			// An initial hive ID that is not a number parses as 0 for the fallback check.
			int hiveID = 0;
			int.TryParse(mPlayer.InitialHiveId, out hiveID);

			return EventInfo.EventTutorialTest.IsUnlock(hiveID, mPlayer.PlayableMaxLevel);
		}
	}

	/// <summary>
	/// Returns true and sets result only when events are unlocked and a season event exists. If
	/// EnableCheck is true, the event must also pass IsEnableSeasonEvent.
	/// </summary>
	public bool GetSeasonEvent(out SeasonEventInfo result, bool EnableCheck = true)
	{
		result = null;
		if (IsUnlockEventAndSallShopTutorial() == false)
			return false;

		if (EventInfo == null)
			return false;

		SeasonEventInfo seasonEventInfo = EventInfo.SeasonEvent;

		if (seasonEventInfo == null) {
			return false;
		}

		if (seasonEventInfo.IsEnableSeasonEvent() || (EnableCheck == false))
		{
			result = seasonEventInfo;
		}

		return (result != null) ? true : false;
	}

	/// <summary>
	/// The button shows even when EventInfo is null, and hides only if the server disables it or
	/// the tutorial is unfinished.
	/// </summary>
	public bool IsSeasonEventButtonVisible()
	{
		if (EventInfo != null && EventInfo.DisableSeasonEvent)
			return false;

		if (mTutorial.IsTutorialFinished() == false)
			return false;

		return true;
	}

	public bool IsSeasonEventEnabled()
	{	
		SeasonEventInfo result;
		return GetSeasonEvent(out result, true);
	}


	public bool IsSeasonEventLastDay()
	{
		SeasonEventInfo result;
		if (GetSeasonEvent(out result) == false)
		{
			return false;
		}

		return result.IsLastDaySessionEvent();
	}


	public TimeSpan GetSeasonEventRemainTime()
	{
		SeasonEventInfo result;
		if (GetSeasonEvent(out result) == false)
		{
			return default(TimeSpan);
		}

		// Returns a zero TimeSpan when no season event applies.
		return result.GetLastDateTime() - GetFastTime(false);
	}



	public string GetEventNoticeIconName()
	{
		// "4" is the default icon name; a server icon of 0 keeps it.
		string name = "4";

		SeasonEventInfo result;
		if (GetSeasonEvent(out result))
		{
			if( result.eventBaseInfo.icon != 0)
		    {
				name = result.eventBaseInfo.icon.ToString();
			}
		}
		
		return name;
	}

	// ------------------------------------
	// イベントテーマ
	// ------------------------------------

	public EventThemeData GetEventThemeData(EventBaseInfo info)
	{
		// Looks up the themes for the event type, then the first one whose ID matches ThemeId.
		// Returns null when either lookup misses.
		if (mEventThemeData.ContainsKey(info.EventType) == false)
		{
			return null;
		}

		return (from t in mEventThemeData[info.EventType] where t.ID == info.ThemeId select t).FirstOrDefault();
	}




	// ------------------------------------
	// 試練のイベント
	// ------------------------------------

	public int GetTrialEventList(out List<TrialEventInfo> result, bool EnableCheck = true)
	{
		// The list is created before any check, so callers always get a non-null list, possibly
		// empty. The return value is its count.
		result = new List<TrialEventInfo>();
		if (IsUnlockEventAndSallShopTutorial() == false)
			return 0;

		if (EventInfo == null)
			return 0;

		if (EventInfo.TrialEvents == null)
			return 0;

		if (EventInfo.TrialEvents.Count < 1)
			return 0;

		int num = EventInfo.TrialEvents.Count;
		for (int i = 0; i < num; ++i)
		{
			TrialEventInfo trial = EventInfo.TrialEvents[i];
			// Null entries and entries without base info are skipped in both modes.
			if (trial == null || trial.eventBaseInfo == null) {
				continue;
			}

			bool result_Enable = trial.IsEnableTrialEvent();
			// With EnableCheck false, every remaining trial is listed whether enabled or not.
			if (EnableCheck == false)
			{
				result.Add(trial);
			}
			else if (result_Enable)
			{
				if (!IsTrialEventTargetLevel(trial.eventBaseInfo))
					continue;

				result.Add(trial);
			}
		}
		// Sorts with TrialEventInfo's default ordering. The methods below read index 0 as the
		// leading trial.
		result.Sort();
		return result.Count;
	}

	public bool IsTrialEventButtonVisible()
	{
		if (mTutorial.IsTutorialFinished() == false)
			return false;

		return true;
	}

	public bool IsTrialEventEnabled()
	{
		List<TrialEventInfo> result;
		return (GetTrialEventList(out result, true) > 0);
	}

	/// <summary>
	/// Checks only the leading enabled trial. MOUNTAIN reads TrialEventSaveData and PLANETTOUR
	/// reads TrialEvent4SaveData, and only if that save belongs to the same event ID; any other
	/// case is false.
	/// </summary>
	public bool IsTrialEventMessageEnabled()
	{
		TrialEventInfo result = null;
		List<TrialEventInfo> list;
		GetTrialEventList(out list, true);

		if (list != null && list.Count > 0)
		{
			result = list[0];
		}

		if (result == null || result.eventBaseInfo == null)
			return false;

		if ((result.eventBaseInfo.TrialType == TrialEventType.MOUNTAIN) &&
			(mPlayer.TrialEventSaveData != null) &&
			(mPlayer.TrialEventSaveData.ID == result.ID))
		{
			return mPlayer.TrialEventSaveData.IsEventChallenge();
		}
		else if ((result.eventBaseInfo.TrialType == TrialEventType.PLANETTOUR) &&
			  (mPlayer.TrialEvent4SaveData != null) &&
			  (mPlayer.TrialEvent4SaveData.ID == result.ID))
		{
			return mPlayer.TrialEvent4SaveData.IsEventChallenge();
		}
		return false;
	}

	public bool IsTrialEventLastDay()
	{
		List<TrialEventInfo> result;
		int num = GetTrialEventList(out result, true);
		
		if (num <= 0)
		{
			return false;
		}

		// True if any enabled trial is on its last day.
		foreach (TrialEventInfo trial in result)
		{
			if (trial.IsLastDayTrialEvent())
			{
				return true;
			}
		}

		return false;
	}

	public string GetTrialEventNoticeIconName()
	{
		// The server icon of the leading trial takes priority. With icon 0, three trial types have
		// their own names, and any other type keeps "8".
		string name = "8";

		List<TrialEventInfo> result;
		int num = GetTrialEventList(out result, true);

		if (num > 0 && result != null && result.Count > 0)
		{
			var trial = result[0];
			if(trial.eventBaseInfo.icon != 0)
		    {
				name = trial.eventBaseInfo.icon.ToString();
			}
			else
		    {
				if (trial.eventBaseInfo.TrialType == TrialEventType.SPECIALSTAGE)
				{
					name = "11";
				}
				else if (trial.eventBaseInfo.TrialType == TrialEventType.WOODSTOCKRACE)
				{
					name = "6";
				}
				else if (trial.eventBaseInfo.TrialType == TrialEventType.PLANETTOUR)
				{
					name = "31";
				}
			}
		}
		
		return name;
	}

	public string GetTrialEventMessageIconName()
	{
		// "124" is used only for MOUNTAIN and PLANETTOUR trials; other types and an empty list
		// give "0".
		string name = "0";

		List<TrialEventInfo> result;
		int num = GetTrialEventList(out result, true);

		if (num > 0 && result != null && result.Count > 0)
		{
			var trial = result[0];
			if (trial.eventBaseInfo.TrialType == TrialEventType.MOUNTAIN || 
				trial.eventBaseInfo.TrialType == TrialEventType.PLANETTOUR)
			{
				name = "124";
			}
		}

		return name;
	}

	public TrialEventType GetTrialEventIconType()
	{
		TrialEventType type = TrialEventType.NONE;

		List<TrialEventInfo> result;
		int num = GetTrialEventList(out result, true);

		if (num > 0 && result != null && result.Count > 0)
		{
			var trial = result[0];
			type = trial.eventBaseInfo.TrialType;
		}

		return type;
	}

	bool IsTrialEventTargetLevel(EventBaseInfo eventBaseInfo)
	{
		return true;
	}

	/// <summary>
	/// Scans the badge table in order and keeps the last entry whose needNum the player's count
	/// reaches, so it expects ascending needNum. With thresholds 5, 10, 20 and a count of 12 it
	/// returns the 10 badge; a count of 3 returns null.
	/// </summary>
	public TrialEventBadgeData GetTrialEventBadgeData(Def.TRIAL_MOUNTAIN_GRADE grade)
	{
		TrialEventBadgeData badge = null;

		int num = mPlayer.GetTrialEventAchievementNum(grade);

		for (int i = 0; i < mTrialEventBadgeData.Count; i++)
		{
			if (num < mTrialEventBadgeData[i].needNum)
			{
				break;
			}
			badge = mTrialEventBadgeData[i];
		}

		return badge;
	}

	/// <summary>
	/// Returns how many more are needed for the first threshold above num. With thresholds 5, 10,
	/// 20 and num 12 it returns 20 - 12 = 8, and 0 once num is at or past the last threshold.
	/// </summary>
	public int GetTrialEventNextBadgeNeedNum(Def.TRIAL_MOUNTAIN_GRADE grade, int num)
	{
		int needNum = 0;

		for (int i = 0; i < mTrialEventBadgeData.Count; i++)
		{
			if (num < mTrialEventBadgeData[i].needNum)
			{
				needNum = mTrialEventBadgeData[i].needNum - num;
				break;
			}
		}

		return needNum;
	}

	/// <summary>
	/// Fills mTrialEventBadgeData, which the two badge methods above scan.
	/// </summary>
	public void LoadTrialBadgeData()
	{
		mTrialEventBadgeData = TrialEventBadgeData.CreateDefaultBadgeData();
	}

	// ------------------------------------
	// スタンプボーナスボタン
	// ------------------------------------

	public int GetStampBonusList(out DailyCampaignEntry result, bool EnableCheck = true)
	{
		// Returns 1 with the entry when a stamp bonus applies. It returns 0 with null before the
		// tutorial is finished or when no entry is found.
		result = null;
		if (mTutorial.IsTutorialFinished() == false)
		{
			return 0;
		}

		result = GetDailyCampaignStampBonus(EnableCheck);

		return (result == null) ? 0 : 1;
	}

	public bool IsStampBonusButtonVisible()
	{
		if (mTutorial.IsTutorialFinished() == false)
			return false;

		return true;
	}

	public bool IsStampBonusEnabled(out DailyCampaignEntry entry)
	{
		var num = GetStampBonusList(out entry,true);
		return (num > 0);
	}

	public TimeSpan GetStampBonusRemainTime()
	{
		DailyCampaignEntry result;
		if (GetStampBonusList(out result, true) > 0)
		{
			// Remaining time is measured against GetFastTime(true), whereas the season event uses
			// GetFastTime(false).
			return result.EndTime - GetFastTime(true);
		}

		return default(TimeSpan);
	}

	public void TermBeginnerStampBonus(bool isClear, bool dispOff = true)
	{
		// Acts only on beginner stamp save data. Clearing the bonus always resets it; otherwise it
		// resets only when HasPeriod is true.
		var saveData = mPlayer.StampBonusSaveData;
		if ( saveData != null && saveData.IsBeginner() == true)
		{
			bool isReset = false;

			if ( isClear == true )
			{
				isReset = true;
			}
			else
			{
				if (mPlayer.StampBonusSaveData.HasPeriod() == true)
				{
					isReset = true;
				}
			}

			if ( isReset == true )
			{
				// A reset also applies dispOff to the trial, stamp and invite force-hide flags and
				// drops the cached stamp bonus info.
				mPlayer.StampBonusSaveData.ResetEventInfo();
				mIsForceDispOffTrialEvent = dispOff;
				mIsForceDispOffStampEvent = dispOff;
				mIsForceDispOffPHXInvite = dispOff;
				mStampBonusInfo = null;
			}
		}
	}

	// ------------------------------------
	// 招待ダイアログボタン
	// ------------------------------------

	public bool IsPHXInviteButtonVisible()
	{
		if (mTutorial.IsTutorialFinished() == false)
			return false;

		return true;
	}

	/// <summary>
	/// The force-hide flag set by TermBeginnerStampBonus is checked first. After that, the invite
	/// needs game info, a finished tutorial, unlocked events, and a setting that is both in its
	/// time window and valid for this ID.
	/// </summary>
	public bool IsPHXInviteEnabled()
	{
		if (mIsForceDispOffPHXInvite)
			return false;

		if (mTutorial.IsTutorialFinished() == false)
			return false;

		if (EventInfo == null)
			return false;

		if (EventInfo.InvitePHX == null)
			return false;

		if (IsUnlockEventAndSallShopTutorial() == false)
			return false;

		InvitePHXSetting invite = EventInfo.InvitePHX;
		return invite.IsEnableTime() && invite.IsEnableID();
	}

	// ------------------------------------
	// ゲーム内セール
	// ------------------------------------

	public Def.SpotlightSaleStatus GetSpecialSaleStatus()
	{
		// Past the tutorial gate this always reports TIME_OVER.
		if (IsUnlockEventAndSallShopTutorial() == false)
		{
			return Def.SpotlightSaleStatus.NOT_TUTORIAL_END;
		}

		return Def.SpotlightSaleStatus.TIME_OVER;
	}

	public string GetSpotlightSaleIconName(int index)
	{
		string name = "95";

		if (EventInfo != null && EventInfo.campaign_sales != null && EventInfo.campaign_sales.GetSpotLightSaleData(index) != null)
		{
			SpotlightSale spotlightsaleInfo = EventInfo.campaign_sales.GetSpotLightSaleData(index);
			// The button image number of the sale at that index is returned as a string; "95" is
			// used when there is no such sale.
			return string.Empty + spotlightsaleInfo.ButtonImageNo;
		}

		return name;
	}

	public string GetSpecialSaleIconName()
	{
		return "95";
	}

	/// <summary>
	/// Syncs the player's sale saves with the current campaign sales, adding entries for new sale
	/// IDs and removing those no longer listed. It saves only if something changed, and it needs
	/// EventInfo and its campaign_sales to be non-null.
	/// </summary>
	public void UpdateSpotLightSaleSaveData()
	{
		bool isSave = false;
		// A missing dictionary is created, but creating it alone does not mark the data for
		// saving.
		if (mPlayer.SpotlightSaleSaveDatas == null)
		{
			mPlayer.SpotlightSaleSaveDatas = new Dictionary<int, SpotlightSaleSaveData>();
		}
		
		// 追加
		{
			int saleNum = EventInfo.campaign_sales.GetSpotLightSaleDataNum();
			for (int i = 0; i < saleNum; i++)
			{
				var spotLightSale = EventInfo.campaign_sales.GetSpotLightSaleData(i);
				if (spotLightSale == null)
				{
					continue;
				}

				if (mPlayer.SpotlightSaleSaveDatas.ContainsKey(spotLightSale.ID) == false)
				{
					mPlayer.SpotlightSaleSaveDatas[spotLightSale.ID] = new SpotlightSaleSaveData();
					isSave = true;
				}
			}
		}
		
		// 削除
		{
			// Stale keys are first collected in a list and removed afterwards, because removing
			// from a Dictionary while enumerating it throws InvalidOperationException.
			List<int> removeIdx = new List<int>();
			int saleNum = EventInfo.campaign_sales.GetSpotLightSaleDataNum();
			foreach (var saleDatas in mPlayer.SpotlightSaleSaveDatas)
			{
				bool isFind = false;
				for (int i = 0; i < saleNum; i++)
				{
					var spotLightSale = EventInfo.campaign_sales.GetSpotLightSaleData(i);
					if (spotLightSale == null)
					{
						continue;
					}

					if (spotLightSale.ID == saleDatas.Key)
					{
						isFind = true;
						break;
					}
				}

				if (isFind == false)
				{
					removeIdx.Add(saleDatas.Key);
				}
			}

			foreach (int idx in removeIdx)
			{
				if (mPlayer.SpotlightSaleSaveDatas.ContainsKey(idx))
				{
					mPlayer.SpotlightSaleSaveDatas.Remove(idx);
					isSave = true;
				}
			}
		}

		
		// For example, with saves for IDs 1 and 2 and current sales 2 and 3, ID 3 is added and ID
		// 1 removed, and one save follows.
		if (isSave)
		{
			Save();
		}
	}
}
