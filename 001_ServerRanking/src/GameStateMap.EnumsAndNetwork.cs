/*
 * Declares the map screen's state enums and holds two pieces of its flow: a coroutine that opens a
 * trial event, and factories for social-network login callbacks. The coroutine goes through these
 * steps in order. It loads the event's BGM, clears the other event info and runs the prepare step
 * for the event type. It then stores the resulting save data and saves, copies the event's base
 * info into mGame, and finally builds the matching dialog wired to this class's callbacks. The
 * login callbacks report their result through DoSNS, a change of mState, or SNSError.
 */
using System;
using System.Collections.Generic;
using System.Collections;


public partial class GameStateMap : GameState, IMapAvater
{
	public enum EVENT4STAGELOADING
	{
		NONE,
		LOADING,
		FAIL,
		SUCCESS
	}


	/// <summary>
	/// Values for mState; in the code shown, a successful DoNetwork01 login moves the state to
	/// NETWORK_LOGIN01.
	/// </summary>
	public enum STATE
	{
		LOAD_WAIT,
		UNLOAD_WAIT,
		INIT,
		MAIN,
		PAGEDOWN,
		PAGEDOWN_DO,
		PAGEUP,
		PAGEUP_DO,
		PAGEUPDOWN_END,
		PAGEUP_FOR_STAGEOPEN,
		PAGEUP_FOR_STAGEOPEN_DO,
		STAGEOPEN_WAIT,
		ACCESSORIEOPEN_WAIT,
		STAREFFECT_WAIT,
		WAIT,
		COOKPITONWAIT,
		PLAY,
		MP_PLAY,
		PAUSE,
		STORY_DEMO,
		
		MAXLEVELOPEN_PAGEMOVE_FADEOUT,
		MAXLEVELOPEN_PAGEMOVE_FADEIN,
		MAXLEVELOPEN_ANIMEWAIT,
		MAXLEVELOPEN_DIALOGWAIT,

		MAXLEVELOPEN_PAGEMOVE_RET_FADEOUT,
		MAXLEVELOPEN_PAGEMOVE_RET_FADEIN,
		
		ROADBLOCKOPEN_PAGEMOVE_FADEOUT,
		ROADBLOCKOPEN_PAGEMOVE_FADEIN,
		
		WEBVIEW,
		WEBVIEW_WAIT,
		MARKETINGVIEW,

		RANKING_RESULT_0,
		RANKING_RESULT_1,

		NETWORK_PROLOGUE,
		NETWORK_00,
		NETWORK_00_00,
		NETWORK_01,
		NETWORK_01_00,
		NETWORK_01_01,
		NETWORK_01_02,
		NETWORK_01_04,
		NETWORK_01_80,
		NETWORK_01_99,
		NETWORK_02,
		NETWORK_03,
		NETWORK_04,
		NETWORK_04_00,
		NETWORK_05,
		NETWORK_06,
		NETWORK_06_01,
		NETWORK_06_02,
		NETWORK_06_03,
		NETWORK_EPILOGUE,
		NETWORK_STAGE,
		NETWORK_STAGE_WAIT,
		NETWORK_NOTICE_WAIT,
		NETWORK_EVENT_WAIT,
		NETWORK_TRIAL_EVENT_WAIT,
		NETWORK_STAMP_BONUS_WAIT,
		NETWORK_MESAL_STORE_WAIT,
		NETWORK_LOGIN_LOTTERTY_WAIT,
		NETWORK_LOGIN_WAIT,
		NETWORK_LOGIN00,
		NETWORK_LOGIN01,
		NETWORK_FRIENDS_RELOAD00,
		NETWORK_FRIENDS_RELOAD01,
		NETWORK_FRIENDS_RELOAD02,
		NETWORK_FRIENDS_RELOAD03,
		
		HELP,
	};

	private enum SNS_PROCESSING
	{
		NONE,
		SOCIAL_RANKING,
		FACEBOOK_INDUCTION,
		FACEBOOK_INVITE_FRIEND,
		FRIENDS_RANKING,
		OPTION_LOGIN,
	};

	private enum SCROLL_DIR
	{
		NONE,
		UP,
		DOWN,
	}

	/// <summary>
	/// Coroutine that sets up one trial event; _reentrance and _route are only forwarded to the
	/// prepare and Init calls, and event types not handled below get no save data and no dialog.
	/// </summary>
	IEnumerator DoMapTrialEvent(TrialEventType _eventType, TrialEventInfo _ev, bool _reentrance, bool _route)
	{
		// Started by name and not awaited, so the gray-out runs alongside the rest of this setup.
		StartCoroutine("GrayOut2");
		string bgmPath = null;
		if (_eventType == TrialEventType.MOUNTAIN)
		{
			bgmPath = "Sound/bgmMountain.mp3";
		}
		else if (_eventType == TrialEventType.PLANETTOUR)
		{
			bgmPath = "Sound/bgmPlanet.mp3";
		}

		// Only MOUNTAIN and PLANETTOUR have BGM; yielding here holds the rest of the setup until
		// the DLC sound has been added.
		if (!string.IsNullOrEmpty(bgmPath))
		{
			AssetInfo bgmAsset = AssetInfo.CreateBGM(bgmPath, false);
			string[] bgmFiles = new string[] { bgmAsset.FullName };
			yield return StartCoroutine(SoundManager.instance.addSoundsFromDLC(bgmFiles));
		}

		// Clears the other event kinds so the trial event in _ev is the only one set on mGame.
		mGame.mEventInfo = null;
		mGame.mTrialEventInfo = _ev;
		mGame.mStampBonusInfo = null;
		mGame.mNeedReplayBGMAtMap = false;
		// These stay false or null unless the matching case below fills them.
		bool prepared = false;
		TrialEventDialogInfo mountainDialogInfo = null;
		TrialEventSaveData mountainSaveData = null;
		SeasonEvent4DialogInfo raceDialogInfo = null;
		Event4SaveData raceSaveData = null;

		SpecialStageEventSaveData specialStageSaveData = null;
		SpecialStageEventDialogInfo specialStageDialogInfo = null;

		PlanetTourEventSaveData planetTourSaveData = null;
		PlanetTourEventDialogInfo planetTourDialogInfo = null;

		List<GiftItem> gifts = null;
		List<int> numberList = null;

		switch (_eventType)
		{
		case TrialEventType.MOUNTAIN:
			// _ev is passed by ref, so a prepare call may replace it; every use of _ev after the
			// switch reads the possibly updated event.
			prepared = PrepareTrialEventMountain(ref _ev, out mountainDialogInfo, out mountainSaveData, out gifts, false, _reentrance, _route);
			break;
		case TrialEventType.WOODSTOCKRACE:
			prepared = PrepareTrialEventWoodStockRace(ref _ev, out raceDialogInfo, out raceSaveData, out gifts, out numberList, _reentrance);
			break;
		case TrialEventType.SPECIALSTAGE:
			prepared = SpecialStageEventDialog.PrepareSpecialStageEvent(ref _ev, out specialStageDialogInfo, out specialStageSaveData, out gifts, _reentrance, _route);
			break;	
		case TrialEventType.PLANETTOUR:
			prepared = PlanetTourEventDialog.PrepareEvent(ref _ev, out planetTourDialogInfo, out planetTourSaveData, out gifts, _reentrance, _route);
			break;
		default:
			break;
		}

		// All four slots are assigned each time, so the slots for the types not being opened are
		// set to null.
		mGame.mPlayer.TrialEventSaveData = mountainSaveData;
		mGame.mPlayer.TrialEvent2SaveData = raceSaveData;
		mGame.mPlayer.TrialEvent3SaveData = specialStageSaveData;
		mGame.mPlayer.TrialEvent4SaveData = planetTourSaveData;

		mGame.mPlayer.SetLastPlayTrialEventID(_ev.eventBaseInfo.Id);
		mGame.Save();

		
		mGame.mEventId = _ev.eventBaseInfo.Id;
		mGame.mEventName = string.IsNullOrEmpty(_ev.eventBaseInfo.Name) ? string.Empty : _ev.eventBaseInfo.Name;
		mGame.mEventSkinIndex = _ev.eventBaseInfo.SkinId;

		// A negative PartnerId falls back to the player's companion; for example, -1 gives
		// CompanionID, while 3 gives 3.
		if (_ev.eventBaseInfo.PartnerId >= 0)
		{
			mGame.mEventCompanionIndex = _ev.eventBaseInfo.PartnerId;
		}
		else
		{
			mGame.mEventCompanionIndex = mGame.mPlayer.CompanionID;
		}

		if (_eventType == TrialEventType.PLANETTOUR)
		{
			// The string "0" counts as unset, the same as null or empty, so both fall through to
			// the fallback image.
			if (!string.IsNullOrEmpty(_ev.eventBaseInfo.PresentBoxImageName) && "0".CompareTo(_ev.eventBaseInfo.PresentBoxImageName) != 0)
			{
				mGame.mEventBoxImageName = _ev.eventBaseInfo.PresentBoxImageName;
			}
			else
			{
				mGame.mEventBoxImageName = "667"; //規定のボックス画像
			}
		}


		// All four references are cleared first, so after the switch at most the one for
		// _eventType is non-null.
		mTrialEventDialog = null;
		mTrialEvent2Dialog = null;
		mTrialEvent3Dialog = null;
		mTrialEvent4Dialog = null;

		switch (_eventType)
		{
		case TrialEventType.MOUNTAIN:
			{
				// Each dialog is a new child of mRoot; its close and stage-button callbacks route
				// back into this class.
				TrialEventDialog mountainDialog = Util.CreateGameObject("TrialEventDialog", mRoot).AddComponent<TrialEventDialog>();
				mountainDialog.Init(_ev, mountainDialogInfo, mountainSaveData, _reentrance, prepared);
				mountainDialog.SetAddGiftCallback(new TrialEventDialog.AddGift(AddTrialEventGiftItem));
				mountainDialog.SetCloseDialogCallback(new TrialEventDialog.OnDialogClosed(OnTrialEventDialogClosed));
				mountainDialog.SetCreateStageDialogCallback(new TrialEventDialog.CreateStageDialog(OnTrialEventStageButtonPushed));

				mTrialEventDialog = mountainDialog;
			}
			break;
		case TrialEventType.WOODSTOCKRACE:
			{
				SeasonEvent4Dialog raceDialog = Util.CreateGameObject("TrialEven2tDialog", mRoot).AddComponent<SeasonEvent4Dialog>();
				raceDialog.Init(_ev, raceDialogInfo, raceSaveData, gifts, numberList, _reentrance, prepared);
				raceDialog.SetCloseDialogCallback(new SeasonEvent4Dialog.OnDialogClosed(OnTrialEventDialogClosed));
				raceDialog.SetCreateStageDialogCallback(new SeasonEvent4Dialog.CreateStageDialog(OnEvent4StageButtonPushed));
				raceDialog.SetCreateAllRoomDialogCallback(new SeasonEvent4Dialog.CreateAllRoomDialog(OnEvent4AllRoomButtonPushed));
				mTrialEvent2Dialog = raceDialog;
			}
			break;
		case TrialEventType.SPECIALSTAGE:
			{
				SpecialStageEventDialog specialStageDialog = Util.CreateGameObject("TrialEventDialog", mRoot).AddComponent<SpecialStageEventDialog>();
				// This dialog's Init receives only the dialog info and gifts; its save data is
				// stored on the player above but not passed here.
				specialStageDialog.Init(specialStageDialogInfo, gifts);
				specialStageDialog.SetClosedCallback(new System.Action(OnTrialEventDialogClosed));
				specialStageDialog.SetCreateStageDialogCallback(new SpecialStageEventDialog.CreateStageDialog(OnTrialEventStageButtonPushed));
				mTrialEvent3Dialog = specialStageDialog;
			}
			break;
		case TrialEventType.PLANETTOUR:
			{
				PlanetTourEventDialog planetTourDialog = Util.CreateGameObject("TrialEventDialog", mRoot).AddComponent<PlanetTourEventDialog>();
				planetTourDialog.Init(planetTourDialogInfo);
				planetTourDialog.SetClosedCallback(new System.Action(OnTrialEventDialogClosed));
				planetTourDialog.SetCreateStageDialogCallback(new PlanetTourEventDialog.CreateStageDialog(OnTrialEventStageButtonPushed));
				mTrialEvent4Dialog = planetTourDialog;
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Returns a login callback that captures _sns.
	/// </summary>
	BIJSNS.LoginResponse DoNetwork00(BIJSNS _sns)
	{
		return delegate(BIJSNS.Response res, object userdata)
		{
			try
			{
				// A result of 0 means success; on any other result, only DoSNS below runs.
				if (res != null && res.result == 0)
				{
					IBIJSNSUser user = res.detail as IBIJSNSUser;
					JALTAROLog.I(string.Empty + _sns.Kind + " Login: " + user);
					// When UpdateOptions returns true, the social and friend fetch times are reset
					// to the epoch value, and the options are saved before the server is told of
					// the login.
					if (GameMain.UpdateOptions(_sns, user.ID, user.Name))
					{
						mGame.mOptions.LastGetSocialTime = DateTimeUtil.UnitTimeEpoch;
						mGame.mOptions.LastGetFriendTime = DateTimeUtil.UnitTimeEpoch;
						mGame.SaveOptions();
					}
					
					ServerCram.SNSLogin((int)_sns.Kind, user.ID, null);
				}
			}
			catch (Exception)
			{
			}
			DoSNS(_sns);
		};
	}

	/// <summary>
	/// Returns a login callback for _sns that advances the state on success and reports an error
	/// otherwise.
	/// </summary>
	BIJSNS.LoginResponse DoNetwork01(BIJSNS _sns)
	{
		return delegate(BIJSNS.Response res, object userdata)
		{
			if (res != null && res.result == 0)
			{
				mState.Change(STATE.NETWORK_LOGIN01);
			}
			else
			{
				// On failure, the stored ID and name are replaced with empty strings; the options
				// are saved only when UpdateOptions returns true.
				if (GameMain.UpdateOptions(_sns, string.Empty, string.Empty))
				{
					mGame.SaveOptions();
				}
				// SNSError runs on every failed or null response, whether or not the options were
				// saved.
				SNSError(_sns);
			}
		};
	}
}
