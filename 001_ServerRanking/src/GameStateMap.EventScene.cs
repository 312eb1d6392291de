/*
 * Opens the dialog for one season event type on the map, from a coroutine that does all its work
 * before its first yield. It grays the map out and writes the chosen event into mGame's
 * current-event fields. It then lets the type's Prepare method build the dialog info, the save and
 * the gift lists. SetSeasonEventSaves overwrites all five of the player's season event save slots,
 * so that only the opened type's slot holds that save, and then saves the game. Each dialog is
 * then created under mRoot and given its close and stage-button callbacks.
 */
using System.Collections;
using System.Collections.Generic;

// Opens a season event's dialog on the map, as DoMapTrialEvent does for trial events.
public partial class GameStateMap : GameState, IMapAvater
{
	private IEnumerator LoadEventScene(SeasonEventType _eventType, SeasonEventInfo _ev, bool _isDebug, bool _reentrance, bool _route)
	{
		// Started by name and left running alongside this coroutine, without being awaited.
		StartCoroutine("GrayOut2");
		mGame.mEventInfo = _ev;
		// A season event is now the current one, so the trial event and the stamp bonus are
		// cleared.
		mGame.mTrialEventInfo = null;
		mGame.mStampBonusInfo = null;
		mGame.mNeedReplayBGMAtMap = false;
		mGame.mEventId = _ev.eventBaseInfo.Id;
		mGame.mEventName = string.IsNullOrEmpty(_ev.eventBaseInfo.Name) ? string.Empty : _ev.eventBaseInfo.Name;
		mGame.mEventSkinIndex = _ev.eventBaseInfo.SkinId;
		// A negative partner id falls back to the player's own companion: PartnerId -1 gives
		// mPlayer.CompanionID, while PartnerId 2 gives 2.
		mGame.mEventCompanionIndex = (_ev.eventBaseInfo.PartnerId >= 0) ? _ev.eventBaseInfo.PartnerId : mGame.mPlayer.CompanionID;

		// Each Prepare returns whether this is the first entry; the save it returns replaces the
		// player's, and a save of another season event type is dropped (Prepare treats it as a switch).
		switch (_eventType)
		{
		case SeasonEventType.BINGO:
			{
				SeasonEventDialogInfo info;
				EventSaveData save;
				List<GiftItem> gifts;
				// _ev is passed by ref, so if Prepare replaces it, Init below gets the replacement
				// while mGame.mEventInfo still holds the event set above.
				bool first = PrepareSeasonEventBingo(ref _ev, out info, out save, out gifts, _reentrance, _route);
				SetSeasonEventSaves(save, null, null, null, null);
				mSeasonEventDialog = Util.CreateGameObject("SeasonEventDialog", mRoot).AddComponent<SeasonEventDialog>();
				mSeasonEventDialog.Init(_ev, info, save, gifts, _reentrance, first);
				mSeasonEventDialog.SetCloseDialogCallback(OnSeasonEventDialogClosed);
				mSeasonEventDialog.SetCreateStageDialogCallback(OnEventStageButtonPushed);
			}
			break;
		case SeasonEventType.RALLY:
			{
				SeasonEvent2DialogInfo info;
				Event2SaveData save;
				List<GiftItem> gifts;
				bool first = PrepareSeasonEventRally(ref _ev, out info, out save, out gifts, _reentrance, _route);
				SetSeasonEventSaves(null, save, null, null, null);
				mSeasonEvent2Dialog = Util.CreateGameObject("SeasonEvent2Dialog", mRoot).AddComponent<SeasonEvent2Dialog>();
				mSeasonEvent2Dialog.Init(_ev, info, save, gifts, _reentrance, first);
				mSeasonEvent2Dialog.SetCloseDialogCallback(OnSeasonEventDialogClosed);
				mSeasonEvent2Dialog.SetCreateStageDialogCallback(OnEvent2StageButtonPushed);
			}
			break;
		case SeasonEventType.TREASURE:
			{
				SeasonEvent3DialogInfo info;
				Event3SaveData save;
				List<GiftItem> starGifts;
				List<GiftItem> keyGifts;
				bool first = PrepareSeasonEventTreasure(ref _ev, out info, out save, out starGifts, out keyGifts, false, _reentrance, _route);
				SetSeasonEventSaves(null, null, save, null, null);
				mSeasonEvent3Dialog = Util.CreateGameObject("SeasonEvent3Dialog", mRoot).AddComponent<SeasonEvent3Dialog>();
				mSeasonEvent3Dialog.Init(_ev, info, save, starGifts, keyGifts, _reentrance, first);
				mSeasonEvent3Dialog.SetCloseDialogCallback(OnSeasonEventDialogClosed);
				mSeasonEvent3Dialog.SetCreateStageDialogCallback(OnEvent3StageButtonPushed);
				mSeasonEvent3Dialog.SetAddCollaboGiftCallback(AddSeasonEvent3CollaboGiftItem);
			}
			break;
		case SeasonEventType.DUNGEON:
			{
				SeasonEvent5DialogInfo info;
				Event5SaveData save;
				List<GiftItem> mapGifts;
				List<GiftItem> cookieGifts;
				List<GiftItem> afterCookieGifts;
				bool first = PrepareSeasonEventDungeon(ref _ev, out info, out save, out mapGifts, out cookieGifts, out afterCookieGifts, _reentrance, _route);
				SetSeasonEventSaves(null, null, null, save, null);
				mSeasonEvent5Dialog = Util.CreateGameObject("SeasonEvent5Dialog", mRoot).AddComponent<SeasonEvent5Dialog>();
				mSeasonEvent5Dialog.Init(_ev, info, save, mapGifts, cookieGifts, afterCookieGifts, _reentrance, first);
				mSeasonEvent5Dialog.SetCloseDialogCallback(OnSeasonEventDialogClosed);
				mSeasonEvent5Dialog.SetCreateStageDialogCallback(OnEvent5StageButtonPushed);
			}
			break;
		case SeasonEventType.MISSIONMANSION:
			{
				SeasonEvent6DialogInfo info;
				Event6SaveData save;
				// Unlike the other types, no first-entry flag is kept here, and Init takes a mode
				// instead.
				PrepareSeasonEventMissionMansion(ref _ev, out info, out save, _reentrance, _route);
				SetSeasonEventSaves(null, null, null, null, save);
				// Built from its prefab: the dialog's serialized members are its view's objects.
				UnityEngine.GameObject view = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("UI/MissionMansionEvent/SeasonEvent6Dialog"));
				// With worldPositionStays set to false, the prefab's local position, rotation and
				// scale are kept under mRoot.
				view.transform.SetParent(mRoot.transform, false);
				mSeasonEvent6Dialog = view.GetComponent<SeasonEvent6Dialog>();
				mSeasonEvent6Dialog.Init(_ev, info, save, _reentrance, SeasonEvent6Dialog.MODE.MAP);
				mSeasonEvent6Dialog.SetCreateStageDialogCallback(OnEvent6StageButtonPushed);
				// The event passes the closed dialog, which is ignored; the same close handler as
				// the other types runs.
				mSeasonEvent6Dialog.DidCloseFinishedEvent += (DialogBase d) => OnSeasonEventDialogClosed();
			}
			break;
		default:
			// No dialog for this type here: undo the gray-out and go back to the map.
			OnSeasonEventDialogClosed();
			break;
		}
		// Nothing is awaited, so a caller's StartCoroutine runs this whole body in the frame it
		// starts.
		yield break;
	}

	// Saves the season event slots, keeping only the one of the event being opened.
	private void SetSeasonEventSaves(EventSaveData _esd, Event2SaveData _e2sd, Event3SaveData _e3sd, Event5SaveData _e5sd, Event6SaveData _e6sd)
	{
		mGame.mPlayer.EventSaveData = _esd;
		mGame.mPlayer.Event2SaveData = _e2sd;
		mGame.mPlayer.Event3SaveData = _e3sd;
		mGame.mPlayer.Event5SaveData = _e5sd;
		mGame.mPlayer.Event6SaveData = _e6sd;
		// All five slots are assigned before the one Save, so a single write stores the new slot
		// together with the cleared ones.
		mGame.Save();
	}
}
