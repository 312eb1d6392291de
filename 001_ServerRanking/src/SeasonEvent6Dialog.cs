/*
 * Runs a season event dialog that switches between a map of rooms and a single room view, opens
 * stages through a callback the owner supplies, and plays the reward, unlock and tutorial
 * sequences that are pending in the event save data. Init must run before Start, which builds the
 * child views from Resources. BuildDialog then starts InitDisp, which slides the dialog in, loads
 * the comic asset bundle in parallel, restores the last room when asked and ends with CheckReward.
 * State is shared through mMode, mSelectRoomID, mSave and a set of busy flags and open sub-dialog
 * references that GetBusy combines. The tap handlers return early while it reports busy, except
 * for the taps a running tutorial is waiting for.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(SelvanoLib.Unity.UIController))]
public class SeasonEvent6Dialog : DialogBase {
	// The dialog's message window is up once the dialog has settled; its timeline message is the
	// map's help line, ended once it is hidden (as in a room) or while the timeline is held for a talk.
	private bool mTimeLineParse = true;
	/// <summary>
	/// True while the dialog is active in the hierarchy and GetBusy reports nothing; reading it
	/// also refreshes IsBusyReasonTutorial as a side effect of GetBusy.
	/// </summary>
	public bool IsActiveMessageWindow { get { return gameObject.activeInHierarchy && !base.GetBusy(); } }
	/// <summary>
	/// The help label is hidden by OpenRoom and shown again when CloseRoom or CloseRoomRoutine
	/// returns to the map, so entering a room ends the message; a missing label also counts as
	/// ended.
	/// </summary>
	public bool IsEndTimeLineWindowMessage { get { return !mTimeLineParse || mHelpMessage == null || !mHelpMessage.gameObject.activeInHierarchy; } }
	/// <summary>
	/// Passing false makes IsEndTimeLineWindowMessage true whatever state the help label is in.
	/// </summary>
	public void SetTimeLineParseFlag(bool _enable) { mTimeLineParse = _enable; }

	/// <summary>
	/// Current screen, set by Init and OpenRoom and reset to MAP by CloseRoom. Many routines branch
	/// on it; for example, the room-open effects in CheckReward run only in MAP.
	/// </summary>
	SeasonEvent6Dialog.MODE mMode = SeasonEvent6Dialog.MODE.MAP;

	/// <summary>
	/// When true, InitDisp skips the slide-in, cuts the music without a fade and does not consider
	/// the room tutorial.
	/// </summary>
	bool mImmediateOpen;

	[SerializeField]
	private SelvanoLib.Unity.UIController mUIController;
	[SerializeField]
	GameObject mViewParent = null;
	[SerializeField]
	private GameObject MapStatusGO = null;
	[SerializeField]
	private NumberImageString MapStatusMissionClearNum = null;
	[SerializeField]
	private UILabel MapStatusMissionNum = null;
	[SerializeField]
	private UILabel MapStatusComicKomaGetNum = null;
	[SerializeField]
	private UILabel MapStatusComicKomaNum = null;
	[SerializeField]
	private UISprite mSnoopy;
	[SerializeField]
	private GameObject mSnoopyBalloon;
	[SerializeField]
	private UILabel mSnoopyText;
	[SerializeField]
	private GameObject RoomNoGO = null;
	[SerializeField]
	private UISprite RoomNoNum = null;
	[SerializeField]
	private UISprite mHeader = null;
	[SerializeField]
	private View_SpecialSalleIcon mView_SpecialSalleIcon = null;
	[SerializeField]
	private GameObject mFrontTapGuard = null;
	[SerializeField]
	private GameObject mFrontTransparentTapGuard = null;
	[SerializeField]
	private GameObject mTutorialTapGuard = null;

	[SerializeField] private UIPanel mMostFrontPanel = null;

	[SerializeField]
	private UIAnchor[] miPhoneXAdjustAnchors = null;
	[SerializeField]
	private GameObject[] mDisableiPhoneX = null;

	[SerializeField]
	private UIButton mCancelButton = null;
	[SerializeField]
	private UIButton mMapButton = null;
	[SerializeField]
	private GameObject mMapEx = null;
	[SerializeField]
	private GameObject mMapFooterMapParent = null;
	[SerializeField]
	private GameObject mMapFooterRoomParent = null;
	[SerializeField]
	private UILabel mHelpMessage = null;

	/// <summary>
	/// Child views created from Resources in Start. The map starts active, while the room view and
	/// the mini mission list start hidden.
	/// </summary>
	private View_MissionMansionMap mView_MissionMansionMap = null;
	private View_MissionMansionRoom mView_MissionMansionRoom = null;
	private Dialog_MissionMansionMissionListMini mDialog_MissionMansionMissionListMini = null;

	private GameObject mMissionMansionLabelDummy = null;
	/// <summary>
	/// Id of the room shown in ROOM mode, or -1 while on the map.
	/// </summary>
	private int mSelectRoomID = -1;

	/// <summary>
	/// Each sub-dialog reference here is non-null only while that dialog is open, and GetBusy
	/// treats that as busy.
	/// </summary>
	private ConfirmDialog mConfirmDialog = null;

	private Dialog_MissionMansionRewardList mDialog_MissionMansionRewardList = null;

	private HelpPageController mHowToPage = null;

	private SeasonEventInfo mEventInfo;
	public SeasonEvent6DialogInfo mDialogInfo;
	private Event6SaveData mSave;

	/// <summary>
	/// Rooms whose open effect is still pending, refetched by CheckReward; mMapEx is shown whenever
	/// this list is non-empty.
	/// </summary>
	private List<int> mNeedUnlockRoomEffectList = null;

	private JALTAROImage atlas;

	private SpecialStoreDialog mSpecialStoreDialog = null;

	public JALTAROImage EventAtlas {
		get {
			return atlas;
		}
	}

	/// <summary>
	/// Snoopy's home position, read in Start before the sprite is hidden; it is both the target of
	/// the pop-up tween and the point the sprite is reset to.
	/// </summary>
	private Vector3 mMapSnoopyPos;

	private UIPanel mFrontPanel = null;

	/// <summary>
	/// Audio channel used both to stop the previous music and to loop this dialog's track.
	/// </summary>
	private const int BGM_CHANNEL = 0;

	/// <summary>
	/// Written by GetBusy: it is true only when an active tutorial is the sole reason for being
	/// busy. Callers read it right after GetBusy so they can let through the tap that a tutorial
	/// asks for.
	/// </summary>
	public bool IsBusyReasonTutorial = false;

	/// <summary>
	/// Checks in three tiers: this dialog's own flags and open sub-dialogs, then the base dialog
	/// state, then an active tutorial. The flag is reset first so a true value from an earlier call
	/// never carries over. Because the tutorial tier comes last, IsBusyReasonTutorial stays false
	/// whenever anything else is also blocking input.
	/// </summary>
	public override bool GetBusy()
	{
		IsBusyReasonTutorial = false;
		if(initilising || roomanimation || comicloading || checkrewarding || mConfirmDialog != null || mHowToPage != null ||
			mDialog_MissionMansionRewardList != null || mSpecialStoreDialog != null ||
			(mDialog_MissionMansionMissionListMini != null && mDialog_MissionMansionMissionListMini.animeplaying) || mStageDialogOpen || isDestroyed) {
			return true;
		}
		if(base.GetBusy()) {
			return true;
		}
		if(mCurrentTutorial != Event6SaveData.TUTORIAL.NONE) {
			IsBusyReasonTutorial = true;
			return true;
		}
		return false;
	}
	/// <summary>
	/// Releases the event image group that Start loaded the atlas into, and marks the dialog
	/// destroyed so GetBusy keeps reporting busy from then on.
	/// </summary>
	private void OnDestroy() {
		SDGraphics.UnloadImages(Res.IMAGE.EVENT);
		isDestroyed = true;
	}

	private bool isDestroyed = false;

	public override void Awake() {
		base.Awake();

		// On 2:1 screens, adds 225 to the y pixel offset of each bottom-side anchor and subtracts
		// 180 from each top-side one; left, right and center anchors and null entries are left
		// unchanged.
		if(Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1) {
			for(int i = 0; i < miPhoneXAdjustAnchors.Length; i++) {
				var tAnchor = miPhoneXAdjustAnchors[i];
				if(tAnchor != null) {
					Vector2 tOffset = tAnchor.pixelOffset;
					switch(tAnchor.side) {
						case UIAnchor.Side.BottomLeft:
						case UIAnchor.Side.BottomRight:
						case UIAnchor.Side.Bottom:
							tAnchor.pixelOffset.Set(tOffset.x, tOffset.y + 225f);
							break;
						case UIAnchor.Side.TopLeft:
						case UIAnchor.Side.Top:
						case UIAnchor.Side.TopRight:
							tAnchor.pixelOffset.Set(tOffset.x, tOffset.y - 180f);
							break;
					}
				}
			}
		}
	}

	public override void Start()
	{
		// Each child below is destroyed first if an instance already exists, so running Start
		// again never leaves two copies under mViewParent.
		this.IsAutoDestroy = true;

		if(Def.ScreenResolutionType != Def.ScreenResolution.Aspect2_1) {
			for(int i = 0; i < mDisableiPhoneX.Length; i++) {
				GameObject tObj = mDisableiPhoneX[i];
				if(tObj != null) {
					tObj.SetActive(false);
				}
			}
		}

		if (mMissionMansionLabelDummy != null) UnityEngine.Object.Destroy(mMissionMansionLabelDummy.gameObject);
		GameObject mmldmy = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/MissionMansionEvent/MissionMansionLabelDummy"));
		mmldmy.transform.SetParent(mViewParent.transform, false);
		mMissionMansionLabelDummy = mmldmy;
		mmldmy.SetActive(true);

		if (mView_MissionMansionMap != null) UnityEngine.Object.Destroy(mView_MissionMansionMap.gameObject);
		GameObject vmmmgo = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/MissionMansionEvent/View_MissionMansionMap"));
		vmmmgo.transform.SetParent(mViewParent.transform, false);
		mView_MissionMansionMap = vmmmgo.GetComponent<View_MissionMansionMap>();
		vmmmgo.SetActive(true);

		if (mView_MissionMansionRoom != null) UnityEngine.Object.Destroy(mView_MissionMansionRoom.gameObject);
		GameObject vmmrgo = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/MissionMansionEvent/View_MissionMansionRoom"));
		vmmrgo.transform.SetParent(mViewParent.transform, false);
		mView_MissionMansionRoom = vmmrgo.GetComponent<View_MissionMansionRoom>();
		vmmrgo.SetActive(false);

		if (mDialog_MissionMansionMissionListMini != null) UnityEngine.Object.Destroy(mDialog_MissionMansionMissionListMini.gameObject);
		GameObject dmmmlmgo = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/MissionMansionEvent/Dialog_MissionMansionMissionListMini"));
		dmmmlmgo.transform.SetParent(mViewParent.transform, false);
		mDialog_MissionMansionMissionListMini = dmmmlmgo.GetComponent<Dialog_MissionMansionMissionListMini>();
		dmmmlmgo.SetActive(false);

		// The position has to be read before the sprite is hidden. The balloon is collapsed to
		// zero scale so StartMapSnoopyAnime can scale it in.
		mMapSnoopyPos = mSnoopy.transform.localPosition;
		mSnoopy.gameObject.SetActive(false);
		mSnoopyBalloon.transform.localScale = new Vector3(0f, 0f, 1f);

		// The atlas path uses the theme name twice; for example, a theme named Foo gives
		// Animation/Foo/FooAtlas. mEventInfo must already have been set by Init.
		EventThemeData etd = SingletonMonoBehaviour<GameMain>.Instance.GetEventThemeData(mEventInfo.eventBaseInfo);
		string resPath = string.Format("Animation/{0}/{1}Atlas", etd.Name, etd.Name);
		atlas = SDGraphics.LoadImage(Res.IMAGE.EVENT, resPath);

		base.Start();
	}

	/// <summary>
	/// Starts the opening sequence and wires the close and how-to handlers. The sale icon is placed
	/// three depth steps above the header so it draws over it.
	/// </summary>
	public override void BuildDialog()
	{
		StartCoroutine(InitDisp());
		mDidTapCloseEvent = new Action<GameObject>(DidTapClose);
		mDidTapHowToEvent = new Action<GameObject, GameObject>(DidTapHowTo);

		mView_SpecialSalleIcon.Init(this.mGame, mHeader.depth + 3, new Action<GameObject>(DidTapSaleIcon));
		mView_SpecialSalleIcon.UpdateEnable = true;
	}

	public override void OnBackKeyPress()
	{
		this.OnCancelPushed(null);
	}

	/// <summary>
	/// Cancel and the back key go back one level: from a room to the map, otherwise out of the
	/// dialog through the close handler.
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		if (this.GetBusy() || mView_MissionMansionRoom.busy) {
			return;
		}

		if(mMode == MODE.ROOM) {
			OnMapButtonPushed(go);
		}
		else {

			if(mDidTapCloseEvent != null) {
				mDidTapCloseEvent(go);
			}
		}
	}

	/// <summary>
	/// Supplied by the owner to build the stage info dialog. DidTapStageEvent passes the stage's
	/// StageID, its ID as the displayed number, its limit, its notice stage number and this
	/// dialog's panel as the parent.
	/// </summary>
	public delegate void CreateStageDialog(int stage, int displayStageNumber, int limitTimesOrMoves, int _noticeStageNo, GameObject gRoot);
	private CreateStageDialog mCreateStageDialogCallback = null;

	public void SetCreateStageDialogCallback(CreateStageDialog callback)
	{
		mCreateStageDialogCallback = callback;
	}

	private LevelInfoDialog.OnDialogClosed mStageDialogClosedCallback = null;
	private bool mStageDialogOpen = false;


	/// <summary>
	/// Keeps the caller's callback and hooks OnStageDialogClosed in its place, so this dialog
	/// reacts first and then forwards the result. Nothing is stored when dialog is null.
	/// </summary>
	public void SetStageDialogClosedCallback(LevelInfoDialog dialog, LevelInfoDialog.OnDialogClosed callback) {
		if(dialog != null) {
			mStageDialogClosedCallback = callback;
			dialog.SetClosedCallback(OnStageDialogClosed);
		}
	}

	/// <summary>
	/// Clears the open-stage flag that DidTapStageEvent set. On cancel, a clone of the tap guard is
	/// faded out and destroyed while the real guard is hidden at once, which gives a visible fade
	/// without animating the guard itself. The play is then recorded as cancelled and the mission
	/// list comes back.
	/// </summary>
	public void OnStageDialogClosed(LevelInfoDialog.SELECT_ITEM selectItem)
	{
		this.mStageDialogOpen = false;

		if(selectItem == LevelInfoDialog.SELECT_ITEM.CANCEL) {
			GameObject fadedummy = UnityEngine.Object.Instantiate(mFrontTapGuard.gameObject, mFrontTapGuard.transform.parent) as GameObject;
			StartCoroutine(EraseFadeDummy(fadedummy));

			mFrontTapGuard.SetActive(false);
			mSave.SetPlayCanselInfo();
			mDialog_MissionMansionMissionListMini.gameObject.SetActive(true);
		}

		if(mStageDialogClosedCallback != null) {
			mStageDialogClosedCallback(selectItem);
		}

		// Runs for every result, after the forwarded callback.
		mView_MissionMansionRoom.UpdateLuckyBooster();
	}

	/// <summary>
	/// Tweens the object to transparent over 0.25 s and destroys it once that same time has passed.
	/// </summary>
	private IEnumerator EraseFadeDummy(GameObject _go)
	{
		TweenAlpha.Begin(_go, 0.25f, 0f);

		yield return new WaitForSeconds(0.25f);

		UnityEngine.Object.Destroy(_go);
	}

	private System.Action<GameObject> mDidTapCloseEvent = null;
	private System.Action<GameObject, GameObject> mDidTapHowToEvent = null;
	private System.Action mDidTapSkipEvent = null;

	/// <summary>
	/// Routes the stage dialog's skip event to mDidTapSkipEvent through OnStageDialogSkiped; a null
	/// dialog is ignored.
	/// </summary>
	public void SetStageDialogSkipedCallback(LevelInfoDialog dialog) {
		if(dialog != null) {
			dialog.SetLevelSkipedCallback(OnStageDialogSkiped);
		}
	}

	public void OnStageDialogSkiped()
	{
		if(mDidTapSkipEvent != null) {
			mDidTapSkipEvent();
		}
	}

	/// <summary>
	/// Ignored while busy; otherwise plays the negative sound and closes.
	/// </summary>
	public void DidTapClose(GameObject go)
	{
		if (this.GetBusy() || mView_MissionMansionRoom.busy) {
			return;
		}

		this.PlaySE(Res.SOUND_INDEX.SE_NEGATIVE);
		Close();
	}
	bool closing = false;

	/// <summary>
	/// Slides the dialog up 1400 units over 0.5 s and moves the base state to CLOSE. closing stays
	/// true until iTween calls CloseAnimeEnd, and BaseProcClose holds off until then.
	/// </summary>
	public override void Close()
	{
		closing = true;
		TweenUtil.MoveBy(this.gameObject, new Vector3(0, 1400f, 0), iTween.EaseType.easeInBack, iTween.LoopType.none, 0.5f, "CloseAnimeEnd");
		this.mBaseState.Reset(DialogBase.BASE_STATE.CLOSE, true);
	}

	void CloseAnimeEnd()
	{
		closing = false;
	}

	/// <summary>
	/// Runs while in the CLOSE state. Only after the slide has finished does it hide the children,
	/// mark the dialog for reuse and start a 0.5 s after-close wait.
	/// </summary>
	protected override void BaseProcClose() {
		if(!closing) {
			mAfterCloseWaitTimer = 0.5f;
			NGUITools.SetActiveChildren(this.gameObject, false);
			mReuseDialog = true;
			this.mBaseState.Change(BASE_STATE.AFTER_CLOSE);
		}
	}

	/// <summary>
	/// The help page reference keeps GetBusy true until the page's callback clears it.
	/// </summary>
	public void DidTapHowTo(GameObject go, GameObject parent)
	{
		if (this.GetBusy() || mView_MissionMansionRoom.busy) {
			return;
		}

		string title = Localization.Get("SeasonEvent_HowTo_Title");

		mHowToPage = HelpPageController.Create( parent, this.mBaseDepth + 20, title, mDialogInfo.url, (bool result) => {
			mHowToPage = null;
		} );
	}

	/// <summary>
	/// In a room, the mini mission list is hidden behind the store and its earlier visibility is
	/// restored on close. When the special store is not available, a close-only notice is shown
	/// instead; that notice is not kept in a field, so it does not count toward GetBusy.
	/// </summary>
	public void DidTapSaleIcon(GameObject go)
	{
		if(this.GetBusy() || mView_MissionMansionRoom.busy) {
			return;
		}

		GameObject parent = base.gameObject;
		bool saveflag = false;

		if(mMode == MODE.ROOM) {
			saveflag = mDialog_MissionMansionMissionListMini.gameObject.activeSelf;
			mDialog_MissionMansionMissionListMini.gameObject.SetActive(false);
		}

		if(!mGame.IsSpecialStoreEnable()) {
			ConfirmDialog nodialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
			string msg = string.Format(Localization.Get("SpotlightSale_TimeOut_Desc"));

			nodialog.Init(Localization.Get("SpotlightSale_TimeOut_Title"), msg, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
			nodialog.SetClosedCallback((ConfirmDialog.SELECT_ITEM _item) => {
				if(mMode == MODE.ROOM) {
					mDialog_MissionMansionMissionListMini.gameObject.SetActive(saveflag);
				}
			});
			nodialog.SetBaseDepth(this.mBaseDepth + 10);
			return;
		}

		// Kept in a field so GetBusy stays true while the store is open; the close callback clears
		// it.
		mSpecialStoreDialog = Util.CreateGameObject("SpecialStoreDialog",  parent).AddComponent<SpecialStoreDialog>();
		mSpecialStoreDialog.Init(
			() => {
				if(mMode == MODE.ROOM) {
					mDialog_MissionMansionMissionListMini.gameObject.SetActive(saveflag);
				}
				mSpecialStoreDialog = null;
			}, SpecialStoreDialog.Route.Event
		);
		mSpecialStoreDialog.SetBaseDepth(this.mBaseDepth + 10);
	}

	/// <summary>
	/// While busy, the tap is dropped unless the mission tutorial is the only reason and stage
	/// index 0 was tapped; that tap completes the tutorial and goes on. For example, during
	/// TUTO_MISSION index 1 returns, while index 0 calls CompleteTutorial and opens the stage.
	/// </summary>
	void DidTapStageEvent(int _stgindex, MissionMansionStageInfo _mmsi)
	{
		if (GetBusy() || mView_MissionMansionRoom.busy) {

			if(IsBusyReasonTutorial) {
				if(mCurrentTutorial == Event6SaveData.TUTORIAL.TUTO_MISSION && _stgindex == 0) {
					CompleteTutorial();
				}
				else {
					return;
				}
			}
			else {
				return;
			}
		}

		// Without a registered callback, the tap does nothing beyond the tutorial step above.
		if (mCreateStageDialogCallback != null) {

			// Keeps GetBusy true until OnStageDialogClosed runs.
			mStageDialogOpen = true;

			MapPageData.LEVEL_INFO linfo = new MapPageData.LEVEL_INFO();
			linfo.boxType = Def.BOX_TYPE.EVENT;
			mGame.mCurrentStageInfo = linfo;

			// The front guard fades in over 0.25 s and covers the room while the stage dialog is
			// up; OnStageDialogClosed hides it again on cancel.
			mFrontTapGuard.SetActive(true);
			TweenAlpha.Begin(mFrontTapGuard.gameObject, 0.25f, 0.3764706f);	//96

			mDialog_MissionMansionMissionListMini.gameObject.SetActive(false);

			// A zero skin or partner id on the stage falls back to the event's default; for
			// example, SkinID 0 takes the SkinId from mEventInfo.
			if(_mmsi.SkinID != 0) {
				mGame.mEventSkinIndex = _mmsi.SkinID;
			} else {
				mGame.mEventSkinIndex = mEventInfo.eventBaseInfo.SkinId;
			}

			if(_mmsi.PartnerID != 0) {
				mGame.mEventCompanionIndex = _mmsi.PartnerID;
			} else {
				mGame.mEventCompanionIndex = mEventInfo.eventBaseInfo.PartnerId;
			}

			mCreateStageDialogCallback(_mmsi.StageID, _mmsi.ID, _mmsi.LimitTimesOrMoves, _mmsi.NoticeStageNo, mFrontPanel.gameObject);

			// Recorded after the stage dialog is created: the room, the stage data id, the notice
			// stage number and the tapped index.
			mSave.SetPlayInfo(mSelectRoomID, _mmsi.DataID, _mmsi.NoticeStageNo, _stgindex);
		}
	}

/* 演出 */
	private IEnumerator InitDisp()
	{
		// Opening sequence started by BuildDialog. initilising keeps the dialog busy for the whole
		// run, including the final reward check.
		initilising = true;

		bool isRoomTutirla = false;
		// The room tutorial is considered only on an animated open.
		if(!mImmediateOpen) {
			transform.localPosition += new Vector3(0f, 1400f, 0f);
			isRoomTutirla = !mSave.IsTutorialCompleted(Event6SaveData.TUTORIAL.TUTO_ROOM);
		}

		if(!mImmediateOpen) {
			mGame.Sound.StopMusic(BGM_CHANNEL, 0.5f);
		}
		else {
			mGame.Sound.StopMusic(BGM_CHANNEL, 0f);
		}

		// The comic bundle loads in parallel; the wait for it comes only after the slide-in and
		// the room restore.
		StartCoroutine(LoadComicPrefab());

		mGame.Sound.PlayMusic("Sound/bgmMansion.mp3", BGM_CHANNEL, true);
		mGame.Sound.SetMusicVolume(1f, BGM_CHANNEL);
		mGame.mNeedReplayBGMAtMap = true;

		/* cache and init */
		mView_MissionMansionMap.Init(mDialogInfo, 0);
		UpdateMapStatusDisplay();

		UpdateMapSnoopyDisplay();

		mView_MissionMansionRoom.Init(this, mDialog_MissionMansionMissionListMini, 0, (int _stgindex, MissionMansionStageInfo _mmsi) => {
			DidTapStageEvent(_stgindex, _mmsi);
		});

		// This panel is the parent for stage dialogs and for the partner share dialog.
		mFrontPanel = this.gameObject.GetComponent<UIPanel>();

		mView_MissionMansionMap.UpdateDisplay(mDialogInfo, mSave, (mmri, unlockstatus) => {
			OnPushRoom(mmri, unlockstatus);
		});

		// The mission list's callback highlights recommended stages, only in ROOM mode and outside
		// tutorials. An all-stage-clear mission points at the room's uncleared stages; any other
		// kind points at the mission's own recommended indices.
		mDialog_MissionMansionMissionListMini.Init(mDialogInfo, mSave, 0, (mmri,mmmi) => {
			if(mCurrentTutorial == Event6SaveData.TUTORIAL.NONE) {
				if(mMode == MODE.ROOM) {
					List<int> _stgindex_list;
					MissionMansionMissionInfo.KIND mmmik = (MissionMansionMissionInfo.KIND)mmmi.kind;
					switch(mmmik) {
						case MissionMansionMissionInfo.KIND.ALL_STAGE_CLEAR:
							_stgindex_list = mSave.GetStageIndeciesNotClear(mmri.id);
							break;
						default:
							_stgindex_list = mmmi.RecommendStageIndex;
							break;
					}
					mView_MissionMansionRoom.PlayRecommend(_stgindex_list);
				}
			}
		});

		if(!mImmediateOpen) {
			/* ムーブイン */
			TweenUtil.MoveBy(this.gameObject, new Vector3(0, -1400f, 0), iTween.EaseType.easeOutBack, iTween.LoopType.none, 0.5f);
			// Slightly longer than the 0.5 s slide, so the move has ended before going on.
			yield return new WaitForSeconds(0.55f);
		}

		// Reopening in ROOM mode with a stored last room restores that room without animation.
		// Otherwise Snoopy pops up, unless the room tutorial is about to run.
		if(mMode == MODE.ROOM && mSave.LastPlayRoomID != -1) {
			MissionMansionRoomInfo mmri = mDialogInfo.GetRoomInfo(mSave.LastPlayRoomID);
			OpenRoom(mmri, true, false, true);
		}
		else if(!isRoomTutirla) {
			StartMapSnoopyAnime(true);
		}

		while (comicloading) {
			yield return null;
		}

		// A failed comic load shows a notice on the most-front panel and closes the dialog once it
		// is dismissed. The coroutine stops there, without the tutorials or the reward check.
		if(mLoadComicFailed) {
			ConfirmDialog dlg = ConfirmDialog.Create(mMostFrontPanel.transform.gameObject, 999, (_dlg) => {
				// do nothing
			});
			dlg.Init(Localization.Get("ComicList_LoadFailed_Title"), Localization.Get("ComicList_LoadFailed_Text"), ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
			dlg.SetClosedCallback( (item) => {
				Close();
				dlg = null;
			});

			while(dlg != null) {
				yield return null;
			}
			yield break;
		}

		// Waits for anything started above to settle before tutorials and rewards run.
		while(roomanimation) {
			yield return null;
		}

		while(mDialog_MissionMansionMissionListMini.animeplaying) {
			yield return null;
		}

		if(isRoomTutirla) {
			yield return StartCoroutine(CheckRoomTutorial());
		}

		yield return StartCoroutine(CheckReward());

		initilising = false;
	}
/* END 演出 */
#region チュートリアル

	private bool initilising = false;

	/// <summary>
	/// The tutorial being shown. Any value other than NONE makes GetBusy report busy with
	/// IsBusyReasonTutorial set, until CompleteTutorial resets it.
	/// </summary>
	private Event6SaveData.TUTORIAL mCurrentTutorial = Event6SaveData.TUTORIAL.NONE;

	/// <summary>
	/// Shows two messages 10 units above the bottom edge (110 on 2:1 screens), then points the map
	/// arrow. The tutorial stays active afterward, and OnPushRoom completes it when room 1 is
	/// tapped.
	/// </summary>
	private IEnumerator CheckRoomTutorial()
	{
		if (mSave.IsTutorialCompleted(Event6SaveData.TUTORIAL.TUTO_ROOM)) {
			yield break;
		}

		yield return new WaitForSeconds(0.5f);

		mCurrentTutorial = Event6SaveData.TUTORIAL.TUTO_ROOM;
		int offsetY = 10;
		if(Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1) {
			offsetY += 100;
		}

		yield return StartCoroutine(TutorialEx("SeasonEvent6_Tutorial_Room0", offsetY));

		yield return StartCoroutine(TutorialEx("SeasonEvent6_Tutorial_Room1", offsetY));

		mView_MissionMansionMap.DispTutorialArrow(mCurrentTutorial);
	}

	/// <summary>
	/// Runs at the end of OpenRoomRoutine. A player who has already finished this event type's
	/// tutorial is first offered a skip; YES marks it complete, saves and ends the coroutine.
	/// </summary>
	private IEnumerator CheckMissionTutorial()
	{
		if(mSave.IsTutorialCompleted(Event6SaveData.TUTORIAL.TUTO_MISSION))
		{
			yield break;
		}

		while(mDialog_MissionMansionMissionListMini.animeplaying) {
			yield return null;
		}

		mCurrentTutorial = Event6SaveData.TUTORIAL.TUTO_MISSION;

		int offsetY = 100;
		if(Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1) {
			offsetY += 110;
		}

		if(mGame.mPlayer.IsEventTutorialCompleted(SeasonEventType.MISSIONMANSION)) {
			yield return StartCoroutine(TutorialEx("SeasonEvent6_Tutorial_Mission0_EX", offsetY, false, Dialog_MissionMansionTutorial.BUTTON_STYLE.YES_NO, null, null, (Dialog_MissionMansionTutorial.SELECT_ITEM item) => {
				if(item == Dialog_MissionMansionTutorial.SELECT_ITEM.YES) {
					mSave.IsSkipTutorial = true;
					mSave.TutorialComplete(Event6SaveData.TUTORIAL.TUTO_MISSION);
					mGame.Save();
				}
			}));

			if(mSave.IsSkipTutorial) {
				mCurrentTutorial = Event6SaveData.TUTORIAL.NONE;
				yield break;
			}
		}

		// The tap guard stays up while the messages show. Afterward the room's arrow stays up, and
		// DidTapStageEvent completes the tutorial when stage 0 is tapped.
		mTutorialTapGuard.SetActive(true);

		yield return StartCoroutine(TutorialEx("SeasonEvent6_Tutorial_Mission0", offsetY, true, Dialog_MissionMansionTutorial.BUTTON_STYLE.NEXT_CLOSE, () => {
			mDialog_MissionMansionMissionListMini.DispTutorialArrow(mCurrentTutorial, mMostFrontPanel.transform);
		}, () => {
			mDialog_MissionMansionMissionListMini.DeleteTutorialArrow(mCurrentTutorial);
		}));

		yield return StartCoroutine(TutorialEx("SeasonEvent6_Tutorial_Mission1", offsetY));
		mTutorialTapGuard.SetActive(false);

		mView_MissionMansionRoom.DispTutorialArrow();
	}

	/// <summary>
	/// Shown from CheckReward while in a room, at offset 170, or 280 on 2:1 screens. Unlike the
	/// room and mission tutorials, it completes itself after the second message.
	/// </summary>
	private IEnumerator CheckMissionHintTutorial()
	{
		if(mSave.IsTutorialCompleted(Event6SaveData.TUTORIAL.TUTO_MISSION_HINT, true))
		{
			yield break;
		}

		mCurrentTutorial = Event6SaveData.TUTORIAL.TUTO_MISSION_HINT;

		int offsetY = 170;
		if(Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1) {
			offsetY += 110;
		}

		mTutorialTapGuard.SetActive(true);

		yield return StartCoroutine(TutorialEx("SeasonEvent6_Tutorial_MissionHint0", offsetY));

		yield return StartCoroutine(TutorialEx("SeasonEvent6_Tutorial_MissionHint1", offsetY, false, Dialog_MissionMansionTutorial.BUTTON_STYLE.NEXT_CLOSE, () => {
			mDialog_MissionMansionMissionListMini.DispTutorialArrow(mCurrentTutorial, mMostFrontPanel.transform);
		}, () => {
			mDialog_MissionMansionMissionListMini.DeleteTutorialArrow(mCurrentTutorial);
		}));

		mTutorialTapGuard.SetActive(false);

		CompleteTutorial();
	}

	/// <summary>
	/// Runs while the unlock comic dialog is open, with that dialog's buttons disabled until both
	/// messages have been shown and completion has been saved.
	/// </summary>
	private IEnumerator CheckComicTutorial(Dialog_MissionMansionUnlockComic dialog)
	{
		if(mSave.IsTutorialCompleted(Event6SaveData.TUTORIAL.TUTO_COMIC, true))
		{
			yield break;
		}

		dialog.IsEnableButtons = false;

		mCurrentTutorial = Event6SaveData.TUTORIAL.TUTO_COMIC;
		int offsetY = 10;
		if(Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1) {
			offsetY += 100;
		}

		yield return StartCoroutine(TutorialEx("SeasonEvent6_Tutorial_Comic0", offsetY));

		yield return StartCoroutine(TutorialEx("SeasonEvent6_Tutorial_Comic1", offsetY, false));

		CompleteTutorial();

		dialog.IsEnableButtons = true;
	}

	/// <summary>
	/// Started alongside the get-key dialog rather than awaited. For the first 0.8 s of accumulated
	/// frame time it disables the dialog's buttons on every frame. It then keeps them disabled
	/// through two messages, completes the tutorial and re-enables them.
	/// </summary>
	private IEnumerator CheckRoomOpenTutorial(Dialog_MissionMansionGetKey dialog)
	{
		if(mSave.IsTutorialCompleted(Event6SaveData.TUTORIAL.TUTO_ROOM_OPEN, true)) {
			yield break;
		}

		float deltaTime = 0f;

		while(deltaTime < 0.8f) {
			dialog.IsEnableButtons = false;
			deltaTime += Time.deltaTime;

			yield return null;
		}

		dialog.IsEnableButtons = false;

		int offsetY = 80;
		if(Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1) {
			offsetY += 100;
		}

		mCurrentTutorial = Event6SaveData.TUTORIAL.TUTO_ROOM_OPEN;

		yield return StartCoroutine(TutorialEx("SeasonEvent6_Tutorial_RoomOpen0", offsetY));

		yield return StartCoroutine(TutorialEx("SeasonEvent6_Tutorial_RoomOpen1", offsetY, false));

		CompleteTutorial();

		dialog.IsEnableButtons = true;
	}

	/// <summary>
	/// Runs from CheckReward on the map once any room unlock has been watched. The middle message
	/// shows the map arrow when it opens and removes it when its close is tapped.
	/// </summary>
	private IEnumerator CheckRootOpenTutorial()
	{
		if(mSave.IsTutorialCompleted(Event6SaveData.TUTORIAL.TUTO_ROOT_OPEN, true)) {
			yield break;
		}

		int offsetY = 10;
		if(Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1) {
			offsetY += 100;
		}

		mCurrentTutorial = Event6SaveData.TUTORIAL.TUTO_ROOT_OPEN;

		yield return StartCoroutine(TutorialEx("SeasonEvent6_Tutorial_RootOpen0", offsetY));

		yield return StartCoroutine(TutorialEx("SeasonEvent6_Tutorial_RootOpen1", offsetY, true, Dialog_MissionMansionTutorial.BUTTON_STYLE.NEXT_CLOSE, () => {
			mView_MissionMansionMap.DispTutorialArrow(mCurrentTutorial);
		}, () => {
			mView_MissionMansionMap.DeleteTutorialArrow(mCurrentTutorial);
		}));

		yield return StartCoroutine(TutorialEx("SeasonEvent6_Tutorial_RootOpen2", offsetY, false));

		CompleteTutorial();
	}

	/// <summary>
	/// Shows one tutorial message and waits until it closes. The dialog's y position is
	/// -screenHeight/2 + offsetY, which is offsetY above the bottom edge; for example, a logical
	/// height of 1136 and an offset of 110 give -458. didClose runs before wait is released, so
	/// anything it sets is visible when the caller resumes.
	/// </summary>
	private IEnumerator TutorialEx(
		string messagekey,
		float offsetY,
		bool hasNext = true,
		Dialog_MissionMansionTutorial.BUTTON_STYLE style = Dialog_MissionMansionTutorial.BUTTON_STYLE.NEXT_CLOSE,
		System.Action didOpen = null,
		System.Action didTapClose = null,
		System.Action<Dialog_MissionMansionTutorial.SELECT_ITEM> didClose = null)
	{
		bool wait = true;
		Dialog_MissionMansionTutorial dialog = Dialog_MissionMansionTutorial.Create(mMostFrontPanel.transform, 100, (int)(-Util.LogScreenSize().y / 2f + offsetY), hasNext,
			didOpen, didTapClose, (Dialog_MissionMansionTutorial.SELECT_ITEM item) => {
				if(didClose != null) {
					didClose.Invoke(item);
				}
				wait = false;
		});

		dialog.Init(Localization.Get(messagekey), style);

		while(wait) {
			yield return null;
		}
	}

	/// <summary>
	/// Removes the arrows that the room and mission tutorials leave up (the other tutorials remove
	/// their own) and saves completion. The event type's tutorial is marked done on the player only
	/// when TutorialComplete returns true. Resetting to NONE clears the tutorial reason in GetBusy.
	/// </summary>
	private void CompleteTutorial()
	{
		switch(mCurrentTutorial) {
			case Event6SaveData.TUTORIAL.TUTO_ROOM:
				mView_MissionMansionMap.DeleteTutorialArrow(mCurrentTutorial);
				break;
			case Event6SaveData.TUTORIAL.TUTO_MISSION:
				mView_MissionMansionRoom.DeleteTutorialArrow();
				break;
		}

		if(mSave.TutorialComplete(mCurrentTutorial)) {
			mGame.mPlayer.EventTutorialComplete(SeasonEventType.MISSIONMANSION);
		}

		mGame.Save();

		mCurrentTutorial = Event6SaveData.TUTORIAL.NONE;
	}

#endregion


/* 報酬チェック */
	private bool checkrewarding = false;

	/// <summary>
	/// Runs the pending reward sequence behind transparent tap guards, in this order: clear
	/// rewards, mission unlock effects, the hint tutorial, a display refresh, then the map-only
	/// room-open effects, route tutorial and all-clear effect. The mission steps may move into a
	/// room through OpenRoom. mMode is then ROOM, so the map-only part is skipped until
	/// CloseRoomRoutine runs this check again.
	/// </summary>
	private IEnumerator CheckReward()
	{
		mFrontTransparentTapGuard.SetActive(true);
		mDialog_MissionMansionMissionListMini.SetTapGuard(true);

		checkrewarding = true;

		List<Event6SaveData.MissionSaveData> needclose_msdlist = mSave.GetNeedClosedMissionSaveDatas();
		if(needclose_msdlist.Count > 0) {
			yield return StartCoroutine(MissionClearRewardCheck(needclose_msdlist));
		}

		/* needunlock_msdlist有効にしていないミッションも解除状態となる */
		List<Event6SaveData.MissionSaveData> needunlock_msdlist = mSave.GetNeedUnlockEffectMissionSaveDatas();
		if(needunlock_msdlist.Count > 0) {
			yield return StartCoroutine(MissionUnlockCheck(needunlock_msdlist));
		}

		if(mMode == MODE.ROOM) {
			if(mSave.GetRoomClearMissionNum(1) > 0) {
				yield return StartCoroutine(CheckMissionHintTutorial());
			}
		}

		UpdateDisplay();


		/* ルートの解放演出 */
		mNeedUnlockRoomEffectList = mSave.GetNeedOpenEffectRooms(mDialogInfo);

		// mMapEx shows that room-open effects are still pending.
		if(mNeedUnlockRoomEffectList.Count > 0) {
			mMapEx.SetActive(true);
		} else {
			mMapEx.SetActive(false);
		}

		if(mMode == MODE.MAP) {
			bool opend = false;
			// For each room: play the open effect, wait 1 s, show the unlock dialog, then mark the
			// room watched and save before the next room starts.
			foreach(int rid in mNeedUnlockRoomEffectList) {
				mView_MissionMansionMap.StartRoomOpenEffect(mDialogInfo.GetRoomInfo(rid));
				yield return new WaitForSeconds(1.0f);
				opend = true;

				bool dlgclosed = false;
				Dialog_MissionMansionUnlockRoom.Create(gameObject.transform, 0, mDialogInfo, mDialogInfo.GetRoomInfo(rid), () => {
					dlgclosed = true;
				});
		
				while(!dlgclosed) {
					yield return null;
				}

				mSave.SetWatchedUnlockRoom(rid);
				mGame.Save();

				UpdateDisplay();
			}

			// The list is fetched again after the loop so mMapEx reflects what is still pending.
			if(opend) {
				mNeedUnlockRoomEffectList = mSave.GetNeedOpenEffectRooms(mDialogInfo);

				if(mNeedUnlockRoomEffectList.Count > 0) {
					mMapEx.SetActive(true);
				} else {
					mMapEx.SetActive(false);
				}
			}

			if (mSave.IsWatchedUnlockAnyRoom()) {
				yield return StartCoroutine(CheckRootOpenTutorial());
			}

			/* 完了演出 */
			if(mSave.IsNeedAllMissionClearEffect(mDialogInfo)) {
				mView_MissionMansionMap.StartCompleteAnime();
				while(mView_MissionMansionMap.effectplaying) {
					yield return null;
				}

				mSave.SetWatchedAllClear();
				mGame.Save();
			}
		}

		checkrewarding = false;

		mFrontTransparentTapGuard.SetActive(false);
		mDialog_MissionMansionMissionListMini.SetTapGuard(false);
	}

	/// <summary>
	/// The map is refreshed even while hidden, so it is current when the room closes; the room view
	/// is refreshed only in ROOM mode.
	/// </summary>
	private void UpdateDisplay()
	{
		mView_MissionMansionMap.UpdateDisplay(mDialogInfo, mSave, (mmri, unlockstatus) => {
			OnPushRoom(mmri, unlockstatus);
		});

		if(mMode == MODE.ROOM) {
			mView_MissionMansionRoom.UpdateDisplay(mDialogInfo, mDialogInfo.GetRoomInfo(mSelectRoomID), mSave);
		}
	}

	/// <summary>
	/// While busy, only the room tutorial's tap on room 1 gets through, and it completes that
	/// tutorial. An unlocked room opens with its animation and a reward check. A locked room, or
	/// one whose open effect has not played yet, shows a lock notice held in mConfirmDialog, so
	/// GetBusy blocks input until it closes.
	/// </summary>
	private void OnPushRoom(MissionMansionRoomInfo mmri, Event6SaveData.UnlockStatus unlockstatus)
	{
		if(this.GetBusy() || mView_MissionMansionRoom.busy) {
			if(IsBusyReasonTutorial) {
				if(mCurrentTutorial == Event6SaveData.TUTORIAL.TUTO_ROOM && mmri.id == 1) {
					CompleteTutorial();
				}
				else {
					return;
				}
			}
			else {
				return;
			}
		}

		PlaySE(Res.SOUND_INDEX.SE_PUSH);

		if(unlockstatus != Event6SaveData.UnlockStatus.LOCK && unlockstatus != Event6SaveData.UnlockStatus.NEED_OPEN_EFFECT) {
			OpenRoom(mmri, false, true, true);
		}
		else {
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog",  gameObject).AddComponent<ConfirmDialog>();
			string msg = string.Format(Localization.Get("SeasonEvent6_RoomLockDesc"));

			mConfirmDialog.Init(Localization.Get("SeasonEvent6_RoomLockTitle"), msg, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
			mConfirmDialog.SetClosedCallback( (ConfirmDialog.SELECT_ITEM item) => {
				mConfirmDialog = null;
			});
			mConfirmDialog.SetBaseDepth(this.mBaseDepth + 10);
		}
	}

	/// <summary>
	/// Routes through mDidTapHowToEvent, which BuildDialog sets to DidTapHowTo, with the most-front
	/// panel as the help page parent.
	/// </summary>
	public void OnHowToButtonPushed(GameObject go)
	{
		if (this.GetBusy() || mView_MissionMansionRoom.busy) {
			return;
		}

		if (mDidTapHowToEvent != null ) {
			mDidTapHowToEvent(go, mMostFrontPanel.gameObject);
		}
	}

	/// <summary>
	/// Returns to the map with the animated CloseRoom.
	/// </summary>
	public void OnMapButtonPushed(GameObject go)
	{
		if(this.GetBusy() || mView_MissionMansionRoom.busy) {
			return;
		}

		PlaySE(Res.SOUND_INDEX.SE_NEGATIVE);

		CloseRoom(false);
	}

	/// <summary>
	/// Opens the reward list on the mission reward tab and passes it the loaded comic prefab. The
	/// mini list is hidden meanwhile, and its earlier visibility is restored on close.
	/// </summary>
	public void OnSlotButtonPushed(GameObject go)
	{
		if(this.GetBusy() || mView_MissionMansionRoom.busy) {
			return;
		}

		bool saveflag = mDialog_MissionMansionMissionListMini.gameObject.activeSelf;
		mDialog_MissionMansionMissionListMini.gameObject.SetActive(false);

		mDialog_MissionMansionRewardList = Dialog_MissionMansionRewardList.Create(gameObject.transform, 0, mOriginalComicPrefab, mDialogInfo, mSave, Dialog_MissionMansionRewardList.TAB.MISSIONREWARD, ()=>{
			mDialog_MissionMansionMissionListMini.gameObject.SetActive(saveflag);
			mDialog_MissionMansionRewardList = null;
		});
	}

	/// <summary>
	/// Switches the header and footer to room mode at once, then either swaps the views directly
	/// (as InitDisp does when restoring the last room) or animates through OpenRoomRoutine. mMode
	/// and mSelectRoomID change before any animation, so handlers see ROOM straight away.
	/// </summary>
	void OpenRoom(MissionMansionRoomInfo _mmri, bool _immediate = false, bool _rewardcheck = false, bool _missionlistdisplay = true)
	{
		mSave.VisitRoomID = _mmri.id;
		mMode = MODE.ROOM;
		mSelectRoomID = _mmri.id;

		MapStatusGO.SetActive(false);
		RoomNoGO.SetActive(true);

		// The room number sprite is looked up by room id in a static table, so the id must be a
		// valid index of RoomNumberSprTbl.
		Util.SetSpriteImageName(RoomNoNum, MissionMansionBlock.RoomNumberSprTbl[_mmri.id], Vector3.one);

		mCancelButton.gameObject.SetActive(false);

		mHelpMessage.gameObject.SetActive(false);

		mMapFooterMapParent.gameObject.SetActive(false);
		mMapFooterRoomParent.gameObject.SetActive(true);
		mMapButton.gameObject.SetActive(true);
		mMapButton.GetComponent<JellyUIButton>().Reset();

		StopMapSnoopyAnime();

		if(_immediate) {
			/* ディスプレイ反映 */
			mView_MissionMansionMap.gameObject.SetActive(false);
			mView_MissionMansionRoom.gameObject.SetActive(true);
			mView_MissionMansionRoom.UpdateDisplay(mDialogInfo, _mmri, mSave);

			if(_missionlistdisplay) {
				UpdateRoomMissionList(_mmri, false, true);
			}

			UpdateDisplay();
		}
		else {
			StartCoroutine(OpenRoomRoutine(_mmri, _rewardcheck, _missionlistdisplay));
		}
	}

	private bool roomanimation = false;
	private bool snoopyanimation = false;

	/// <summary>
	/// Walks Snoopy in and plays one random in-room talk for a room that still needs it. It then
	/// shows the mission list, waits for its animation and runs the mission tutorial. The talk is
	/// marked watched and saved even when the room has no scenarios.
	/// </summary>
	IEnumerator OpenRoomRoutine(MissionMansionRoomInfo _mmri, bool _rewardcheck = false, bool _missionlistdisplay = true)
	{
		roomanimation = true;

		mView_MissionMansionMap.gameObject.SetActive(false);
		mView_MissionMansionRoom.gameObject.SetActive(true);
		mView_MissionMansionRoom.UpdateDisplay(mDialogInfo, _mmri, mSave);

		mDialog_MissionMansionMissionListMini.CleanChild();
		mDialog_MissionMansionMissionListMini.gameObject.SetActive(false);

		mView_MissionMansionRoom.StartSnoopyWalk(true);

		while(mView_MissionMansionRoom.IsAnimation) {
			yield return null;
		}

		if(mSave.IsNeedTalkInRoom(_mmri.id)) {
			if(_mmri.mInRoomScenarios.Count > 0) {
				MissionMansionScenarioSequence mmss = _mmri.mInRoomScenarios[UnityEngine.Random.Range(0, _mmri.mInRoomScenarios.Count)];
				mView_MissionMansionRoom.PlayTalk(mmss);
			}

			while(mView_MissionMansionRoom.IsTalking) {
				yield return null;
			}

			mSave.SetWatchedTalkInRoom(_mmri.id);
			SingletonMonoBehaviour<GameMain>.Instance.Save();
		}

		if(_missionlistdisplay) {
			UpdateRoomMissionList(_mmri, true, true);
			while(!mDialog_MissionMansionMissionListMini.gameObject.activeSelf) {
				yield return null;
			}
			while(mDialog_MissionMansionMissionListMini.animeplaying) {
				yield return null;
			}
		}

		yield return StartCoroutine(CheckMissionTutorial());

		// roomanimation is cleared before the optional reward check, which marks itself busy
		// through checkrewarding.
		roomanimation = false;

		if(_rewardcheck) {
			yield return StartCoroutine(CheckReward());
		}

		mView_MissionMansionRoom.PlayEnterAnime();
	}

	/// <summary>
	/// Does nothing on the map. Shows and refreshes the mini list only when it is hidden or _force
	/// is set, so a list that is already visible is not rebuilt.
	/// </summary>
	void UpdateRoomMissionList(MissionMansionRoomInfo _mmri, bool _force = false, bool _anime = true)
	{
		if(mMode == MODE.ROOM) {
			if(!mDialog_MissionMansionMissionListMini.gameObject.activeSelf || _force) {
				mDialog_MissionMansionMissionListMini.gameObject.SetActive(true);
				mDialog_MissionMansionMissionListMini.UpdateDisplay(mDialogInfo, _mmri, mSave, _anime, false);
			}
		}
	}

	/// <summary>
	/// Returns to map mode, then refreshes the counts and picks a new random Snoopy line before the
	/// room view animates away.
	/// </summary>
	void CloseRoom(bool _immediate)
	{
		mMode = MODE.MAP;
		mSelectRoomID = -1;

		UpdateMapStatusDisplay();
		UpdateMapSnoopyDisplay();

		RoomNoGO.SetActive(false);

		if(_immediate) {
			MapStatusGO.SetActive(true);

			mCancelButton.gameObject.SetActive(true);

			mHelpMessage.gameObject.SetActive(true);

			mMapButton.gameObject.SetActive(false);
			mMapFooterMapParent.gameObject.SetActive(true);
			mMapFooterRoomParent.gameObject.SetActive(false);

			mView_MissionMansionMap.gameObject.SetActive(true);
			mView_MissionMansionRoom.gameObject.SetActive(false);

			mDialog_MissionMansionMissionListMini.CleanChild();
			mDialog_MissionMansionMissionListMini.ListPositionReset();
			mDialog_MissionMansionMissionListMini.gameObject.SetActive(false);

			UpdateDisplay();

			StartMapSnoopyAnime(false);
		}
		else {
			StartCoroutine(CloseRoomRoutine());
		}
	}

	/// <summary>
	/// Clears and hides the mission list, walks Snoopy out, and restores the map controls and help
	/// message. It then runs CheckReward so the map-only effects queued while in rooms play now.
	/// roomanimation stays true until that check ends.
	/// </summary>
	IEnumerator CloseRoomRoutine()
	{
		roomanimation = true;

		mDialog_MissionMansionMissionListMini.CleanChild();
		mDialog_MissionMansionMissionListMini.ListPositionReset();

		mDialog_MissionMansionMissionListMini.gameObject.SetActive(false);

		mView_MissionMansionRoom.StartSnoopyWalk(false);

		while(mView_MissionMansionRoom.IsAnimation) {
			yield return null;
		}

		MapStatusGO.SetActive(true);

		mView_MissionMansionMap.gameObject.SetActive(true);
		mView_MissionMansionRoom.gameObject.SetActive(false);

		mCancelButton.gameObject.SetActive(true);
		mCancelButton.GetComponent<JellyUIButton>().Reset();

		mHelpMessage.gameObject.SetActive(true);

		mMapButton.gameObject.SetActive(false);
		mMapFooterMapParent.gameObject.SetActive(true);
		mMapFooterRoomParent.gameObject.SetActive(false);

		UpdateDisplay();

		StartMapSnoopyAnime(false);

		yield return StartCoroutine(CheckReward());

		roomanimation = false;
	}

	/// <summary>
	/// Shows closed missions over total missions, and collected comic pieces over the length of the
	/// cumulative reward list; for example, 3 with /20 and 2 with /5.
	/// </summary>
	private void UpdateMapStatusDisplay()
	{
		MapStatusMissionClearNum.Init(-1, -1);
		MapStatusMissionClearNum.SetNum(mSave.GetAllMissionCloseCount(mDialogInfo));
		MapStatusMissionNum.text = "/" + mDialogInfo.mMissionMansionMissionInfo.Count;
		MapStatusComicKomaGetNum.text = "" + mSave.mSumRewardGetCount;
		MapStatusComicKomaNum.text = "/" + mDialogInfo.mMissionMansionRewardInfo.SumRewardList.Count;
	}

	/// <summary>
	/// Picks one Snoopy sprite and line at random. UnityEngine.Random.Range with int bounds
	/// excludes the upper bound, so every entry can be chosen; the list is expected to hold at
	/// least one entry.
	/// </summary>
	private void UpdateMapSnoopyDisplay()
	{
		MissionMansionSnoopyInfo msi = mDialogInfo.mMissionMansionSnoopyInfo[UnityEngine.Random.Range(0, mDialogInfo.mMissionMansionSnoopyInfo.Count)];

		Util.SetSpriteImageName(mSnoopy, "" + msi.mSpriteNumber, Vector3.one);
		mSnoopyText.text = msi.mWord;
	}

	/// <summary>
	/// With _snoopybirth, Snoopy starts 200 units below home and rises to it over 0.5 s, with
	/// snoopyanimation true until OnCompleteSnoopyAnim; the balloon scales in after a 0.5 s delay.
	/// Otherwise Snoopy sits at home and only the balloon pops in.
	/// </summary>
	private void StartMapSnoopyAnime(bool _snoopybirth)
	{
		mSnoopy.gameObject.SetActive(true);

		if(_snoopybirth) {
			mSnoopy.transform.localPosition = mMapSnoopyPos + new Vector3(0f, -200f, 0f);

			TweenUtil.MoveBy(mSnoopy.gameObject, new Vector3(0, 200f, 0), iTween.EaseType.easeOutSine, iTween.LoopType.none, 0.5f, gameObject, "OnCompleteSnoopyAnim");
			snoopyanimation = true;

			mSnoopyBalloon.transform.localScale = new Vector3(0f, 0f, 1f);
			TweenUtil.ScaleTo(mSnoopyBalloon.gameObject, new Vector3(1f, 1f, 1f), iTween.EaseType.easeOutBack, iTween.LoopType.none, 0.5f, 0.5f);
		}
		else {
			mSnoopy.transform.localPosition = mMapSnoopyPos;

			mSnoopyBalloon.transform.localScale = new Vector3(0f, 0f, 1f);
			TweenUtil.ScaleTo(mSnoopyBalloon.gameObject, new Vector3(1f, 1f, 1f), iTween.EaseType.easeOutBack, iTween.LoopType.none, 0.5f);
		}
	}

	/// <summary>
	/// Snaps Snoopy to home, sets the balloon to full size, stops both tweens and clears
	/// snoopyanimation directly.
	/// </summary>
	private void StopMapSnoopyAnime()
	{
		mSnoopy.transform.localPosition = mMapSnoopyPos;

		mSnoopyBalloon.transform.localScale = new Vector3(1f, 1f, 1f);
		TweenUtil.Stop(mSnoopy.gameObject);
		TweenUtil.Stop(mSnoopyBalloon.gameObject);
		snoopyanimation = false;
	}

	private void OnCompleteSnoopyAnim()
	{
		snoopyanimation = false;
	}

	public bool IsSnoopyAnimation {
		get {
			return snoopyanimation;
		}
	}

	/// <summary>
	/// Comic view prefab taken from the asset bundle; it stays null when loading fails.
	/// </summary>
	private GameObject mOriginalComicPrefab = null;

	private bool mLoadComicFailed = false;

	private bool comicloading = false;
	/// <summary>
	/// Makes up to three attempts. A null bundle simply retries the normal download. A bundle whose
	/// asset request cannot be created, or whose asset is not a GameObject, switches later attempts
	/// to ExecForce. Example: attempt one gets no bundle, attempt two yields a non-GameObject
	/// asset, attempt three runs ExecForce, and if that also fails retryNum reaches 0 and
	/// mLoadComicFailed is set.
	/// </summary>
	private IEnumerator LoadComicPrefab()
	{
		comicloading = true;
		GameObject orggo = null;

		orggo = null;
		AssetBundleRequest abr = null;
		int retryNum = 3;
		bool abloadfailed = false;
		while(true) {
			bool failed = false;
			ComicABundleDownloader downloader = new ComicABundleDownloader();
			if(!abloadfailed) {
				downloader.Exec(mDialogInfo.mMissionMansionBaseInfo.comicID, (AssetBundle abundle) => {
					if(abundle != null) {
						try {
							abr = abundle.LoadAssetAsync<GameObject>(ComicUtil.GetViewAssetName(mDialogInfo.mMissionMansionBaseInfo.comicID));
						}
						catch(Exception e) {
							JALTAROLog.E("ComicAB load failed.: " + e);
							abr = null;
						}
						if(abr == null) {
							abloadfailed = true;
							failed = true;
						}
					}
					else {
						failed = true;
					}
					downloader.Dispose();
				});
			}
			else {
				downloader.ExecForce(mDialogInfo.mMissionMansionBaseInfo.comicID, (AssetBundle abundle) => {
					if(abundle != null) {
						try {
							abr = abundle.LoadAssetAsync<GameObject>(ComicUtil.GetViewAssetName(mDialogInfo.mMissionMansionBaseInfo.comicID));
						}
						catch(Exception e) {
							JALTAROLog.E("ComicAB load failed.: " + e);
							abr = null;
						}
						if(abr == null) {
							abloadfailed = true;
							failed = true;
						}
					}
					else {
						failed = true;
					}
					downloader.Dispose();
				});
			}
			// Polls each frame until the download callback reports failure or the asset request is
			// done. Server.ManualConnecting is held true throughout and is cleared on both exits.
			while(true) {
				if(Server.ManualConnecting == false) {
					Server.ManualConnecting = true;
				}
				if(failed || (abr != null && abr.isDone)) {
					break;
				}
				yield return null;
			}
			if(!failed) {
				orggo = abr.asset as GameObject;
				if(orggo != null) {
					break;
				}
				else {
					JALTAROLog.E("ComicAB as gameobject failed!");
					abloadfailed = true;
					abr = null;
				}
			}
			retryNum--;
			if(retryNum <= 0) {
				Server.ManualConnecting = false;
				mLoadComicFailed = true;
				comicloading = false;
				yield break;
			}
			yield return null;
		}

		Server.ManualConnecting = false;

		comicloading = false;
		mOriginalComicPrefab = orggo;
	}

	/// <summary>
	/// Shows the dialog that matches the gift and calls callback once the player is done with it.
	/// The comic ticket gift offers the comic list, opened at the first uncompleted comic, and
	/// calls back only after that list closes. Medals (Kind 9, as CreateDummyMedalGiftItem builds
	/// them) use the medal dialog, partners get a share dialog, and anything else gets a
	/// celebration dialog.
	/// </summary>
	public void DispRewardDialog(GiftItem gift, SeasonEventCelebrateDialog.OnDialogClosed callback)
	{
		if(gift.GiftKind == GiftKind.ITEM && gift.ItemKind == 5 && gift.ItemID == 2) {
			ComicTicketGetDialog sr = Util.CreateGameObject("ComicTicketGetDialog", gameObject).AddComponent<ComicTicketGetDialog>();
			sr.SetClosedCallback( (sel) => {
				if(sel == ComicTicketGetDialog.SELECT_ITEM.YES) {
					Footer_ComicList _footer = null;
					_footer = Footer_ComicList.Create(gameObject.transform, () => {
					});
					Dialog_ComicList.Create(gameObject.transform, SingletonMonoBehaviour<GameMain>.Instance.mPlayer.UnlockComic.GetMinUncompletedID(), _footer, (int _comic_id) => {
						_footer.Close();
						callback();
					});
				}
				else {
					callback();
				}
			});
			sr.SetBaseDepth(this.mBaseDepth + 10);
		}
		else if(gift.Kind == 9) {	// MEDAL
			MedalGainDialog sr = Util.CreateGameObject("MedalGainDialog", gameObject).AddComponent<MedalGainDialog>();
			sr.Init((MedalGainDialog.SELECT_ITEM _item) => {
				callback();
			}, MedalGainDialog.GainType.MansionRequest, SingletonMonoBehaviour<GameMain>.Instance.mBeforeGainMedal, gift.Quantity, 0, SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Medal, 0);
			sr.SetBaseDepth(this.mBaseDepth + 10);

			// The medal dialog counts from mBeforeGainMedal, which this gift then raises, so a
			// following medal dialog continues from the new value.
			SingletonMonoBehaviour<GameMain>.Instance.AddBeforeGainMedal(gift.Quantity);
		}
		else if(mGame.Gift.IsPartner(gift)) {
			PartnerShareDialogDialog shareRewardDialog = Util.CreateGameObject("PartnerShareDialogDialog", mFrontPanel.gameObject).AddComponent<PartnerShareDialogDialog>();
			shareRewardDialog.Init(gift.ItemID, 400);
			shareRewardDialog.SetClosedCallback( () =>
				{
					callback();
				} );
			shareRewardDialog.SetBaseDepth(this.mBaseDepth + 10);
		}
		else {
			List<GiftItem> tGifts = new List<GiftItem>();
			tGifts.Add(gift);
			SeasonEventCelebrateDialog d = Util.CreateGameObject("SeasonEventCelebrateDialog", gameObject).AddComponent<SeasonEventCelebrateDialog>();
			d.Init(tGifts, Localization.Get("SeasonEvent6_RewardTitle"),null,true);
			d.SetBaseDepth(this.mBaseDepth + 10);
			d.SetClosedCallback(callback);
		}
	}

	/// <summary>
	/// Processes the head of the list one entry at a time and removes each entry after its
	/// sequence, so the caller's list ends empty. Per mission: enter its room if needed, play the
	/// clear animation, grant gifts, mark it CLOSE and save, report to the server and update
	/// cumulative rewards. Then the gift, key, progress, comic piece and talk dialogs follow, in
	/// that order.
	/// </summary>
	private IEnumerator MissionClearRewardCheck(List<Event6SaveData.MissionSaveData> mNeedCloseMissionSaveData)
	{
		while(true) {
			if(mNeedCloseMissionSaveData.Count == 0) {
				break;
			}

			/* ミッションがあるルームへ */
			Event6SaveData.MissionSaveData msd = mNeedCloseMissionSaveData[0];
			// Enters the mission's room when on the map or in a different room, and waits for the
			// walk-in to finish.
			if(mMode == MODE.MAP || msd.mMissionMansionRoomInfo.id != mSelectRoomID) {
				OpenRoom(msd.mMissionMansionRoomInfo, false, false, true);
				while(roomanimation) {
					yield return null;
				}
			}

			MissionMansionRoomInfo nowmmri = mDialogInfo.GetRoomInfo(mSelectRoomID);

			/* ミッションリストを更新 数が読めないのでとりあえず再表示 */
			if(!mDialog_MissionMansionMissionListMini.gameObject.activeSelf) {
				UpdateRoomMissionList(nowmmri, true, true);
			}

			while(!mDialog_MissionMansionMissionListMini.gameObject.activeSelf) {
				yield return null;
			}

			/* ミニアニメ終了まで */
			while(mDialog_MissionMansionMissionListMini.animeplaying) {
				yield return null;
			}

			/* 演出（開始） */
			mDialog_MissionMansionMissionListMini.StartClearAnimation(msd);
			while(mDialog_MissionMansionMissionListMini.effectplaying) {
				yield return null;
			}

			yield return new WaitForSeconds(0.5f);

			/* ギフトを与える */
			List<GiftItem> gifts = AddSeasonEvent6GiftItem(mDialogInfo, mSave, msd.mMissionMansionMissionInfo);
			// A mission with neither a valid reward nor medals yields null, which is handled as no
			// gifts.
			if(gifts == null) {
				gifts = new List<GiftItem>();
			}
			// Medals go straight to the player, partners are unlocked, and any other item goes
			// through AddGiftEvent.
			foreach(GiftItem it in gifts) {
				//プレゼントデータ保存へ
				if(it.Kind == 9) {
					SingletonMonoBehaviour<GameMain>.Instance.mPlayer.AddMedal(it.Quantity, Def.MEDAL_GET_KIND.MISSIONMANSION_REWARD);
				}
				else if(SingletonMonoBehaviour<GameMain>.Instance.Gift.IsPartner(it))
				{
					GetSeasonEventGiftPartner(it);
				}
				else {
					SingletonMonoBehaviour<GameMain>.Instance.AddGiftEvent(it, Def.ITEM_GET_KIND.MISSIONMANSION, mSave.ID);
				}
			}

			//クリア前の開放率
			int beforeclosecount = mSave.GetAllMissionCloseCount(mDialogInfo);
			Event6SaveData.UnlockStatus beforekeyroomstatus = Event6SaveData.UnlockStatus.LOCK;
			if(msd.mMissionMansionMissionInfo.unlockRoomID > 0) {
				beforekeyroomstatus = mSave.GetRoomUnlockStatus(mDialogInfo, msd.mMissionMansionMissionInfo.unlockRoomID);
			}

			/* 成果の更新 */
			msd.mStatus = Event6SaveData.MissionSaveData.STATUS.CLOSE;

			SingletonMonoBehaviour<GameMain>.Instance.Save();

			// save成功するしないに関わらずサーバーへ成果を送る

			int t_clear_rq = mSave.GetAllMissionClearCount(mDialogInfo);
			int unlockRoomID = msd.mMissionMansionMissionInfo.unlockRoomID;
			// A room already past LOCK and NEED_OPEN_EFFECT is reported as 99 instead of its id.
			if(unlockRoomID > 0) {
				switch(mSave.GetRoomUnlockStatus(mDialogInfo, unlockRoomID)) {
					case Event6SaveData.UnlockStatus.LOCK:
					case Event6SaveData.UnlockStatus.NEED_OPEN_EFFECT:
						break;
					default:
						unlockRoomID = 99;
						break;
				}
			}

			/* クリア報酬サーバー送信 */
			ServerCram.MissionMansionGetReward(mSave.ID,
					mSave.LastPlayStageNo,
					msd.mMissionMansionMissionInfo.roomid,
					msd.mMissionMansionMissionInfo.id,
					msd.mMissionMansionMissionInfo.clearRewardID,
					unlockRoomID,
					t_clear_rq,
					null
				);

			//クリア後の開放率
			int afterclosecount = mSave.GetAllMissionCloseCount(mDialogInfo);

			/* 報酬の集計 */
			int beforeSumRewardGetCount = mSave.mSumRewardGetCount;
			// Must come after the status change so the new close count is included.
			bool sumRewardComplete = CheckAndUpdateSumReward(mDialogInfo, mSave);

			mDialog_MissionMansionMissionListMini.gameObject.SetActive(false);

			/* ギフト提示 */
			foreach(var gift in gifts) {
				bool dlgclosed = false;
				DispRewardDialog(gift, () => {
					dlgclosed = true;
				});

				while(!dlgclosed) {
					yield return null;
				}
			}

			/* 鍵獲得演出 */
			if(msd.mMissionMansionMissionInfo.unlockRoomID > 0
				&& beforekeyroomstatus == Event6SaveData.UnlockStatus.LOCK
				&& mSave.GetRoomUnlockStatus(mDialogInfo, msd.mMissionMansionMissionInfo.unlockRoomID) == Event6SaveData.UnlockStatus.NEED_OPEN_EFFECT) {
				// The key dialog appears only when this mission moved its room from LOCK to
				// NEED_OPEN_EFFECT. The key shown is the room's key at this mission's index, and
				// the room-open tutorial runs over the dialog.
				bool dlgclosed = false;
				Dialog_MissionMansionGetKey dialog = Dialog_MissionMansionGetKey.Create(gameObject.transform, 0, msd.mMissionMansionRoomInfo.mKeys[msd.mMissionIndex], msd.mMissionMansionMissionInfo.unlockRoomID, () => {
					dlgclosed = true;
				});

				StartCoroutine(CheckRoomOpenTutorial(dialog));

				while(!dlgclosed) {
					yield return null;
				}
			}

			/* 進捗提示 */
			{
				// remain is the number of missions still needed for the next cumulative reward,
				// measured against the threshold that was next before this mission and clamped at
				// 0. It is -1 when every cumulative reward was already taken. Example:
				// beforeSumRewardGetCount 1, a threshold of 6 at index 1 and an after count of 4
				// give 2; an after count of 7 clamps to 0.
				int remain;
				if(mDialogInfo.mMissionMansionRewardInfo.SumRewardList.Count > beforeSumRewardGetCount) {
					MissionMansionSumReward next_sir = mDialogInfo.mMissionMansionRewardInfo.SumRewardList[beforeSumRewardGetCount];
					remain = next_sir.ClearNum - afterclosecount;
					if(remain < 0) {
						remain = 0;
					}
				} else {
					remain = -1;
				}

				bool dlgclosed = false;
				Dialog_MissionMansionRequestClear.Create(gameObject.transform, mDialogInfo, mSave, 0, beforeclosecount, afterclosecount, remain, () => {
					dlgclosed = true;
				});

				while(!dlgclosed) {
					yield return null;
				}
			}

			// Runs only when this mission raised the cumulative count. Ticketed comic pieces
			// (UnlockTicketNum not 0) are counted in list order, and each one whose position falls
			// in [before, after) gets a piece dialog; for example, before 2 and after 3 show only
			// the third ticketed piece.
			if(beforeSumRewardGetCount != mSave.mSumRewardGetCount) {
				List<ComicData> cdlist = ComicDataHelper.ToListForComicID(SingletonMonoBehaviour<GameMain>.Instance.ComicDatas, mDialogInfo.mMissionMansionBaseInfo.comicID);
				int unlockcounter = 0;
				foreach(var cd in cdlist) {
					if(cd == null) {
						continue;
					}

					if(cd.UnlockTicketNum == 0) {
						continue;
					}

					if(unlockcounter >= beforeSumRewardGetCount && unlockcounter < mSave.mSumRewardGetCount) {
						bool dlgclosed = false;
						Dialog_MissionMansionGetKoma.Create(this.gameObject.transform, 0, cd.KomaID, mOriginalComicPrefab, () => {
							dlgclosed = true;
						});

						while(!dlgclosed) {
							yield return null;
						}

						unlockcounter++;
					}
					else {
						unlockcounter++;
					}
				}

				/* コマを全部開いたところを想定 */
				{
					bool dlgopend = false;
					bool dlgclosed = false;

					Dialog_MissionMansionUnlockComic dialog = Dialog_MissionMansionUnlockComic.Create(this.gameObject.transform, mDialogInfo.mMissionMansionBaseInfo.comicID,
					beforeSumRewardGetCount, mSave.mSumRewardGetCount,
					sumRewardComplete, mOriginalComicPrefab,
					() => {
						dlgopend = true;
					}, (int i) => {
						dlgclosed = true;
					});

					// The comic tutorial runs only when the comic is not yet complete, and only
					// after the dialog reports that it has opened.
					if(!sumRewardComplete) {
						while(!dlgopend) {
							yield return null;
						}

						yield return StartCoroutine(CheckComicTutorial(dialog));
					}

					while(!dlgclosed) {
						yield return null;
					}
				}
			}

			/* 台詞（報酬返すなら後ろへ） */
			if(gifts.Count > 0) {
				// A talk plays only when the mission gave gifts. While IsNeedTalkComplete is
				// false, a random clear talk plays; once it is true, a random completion talk
				// plays and is marked watched and saved.
				if(!mSave.IsNeedTalkComplete(nowmmri.id)) {
					if(nowmmri.mMissionClearScenarios.Count > 0) {
						MissionMansionScenarioSequence mmss = nowmmri.mMissionClearScenarios[UnityEngine.Random.Range(0, nowmmri.mMissionClearScenarios.Count)];
						mView_MissionMansionRoom.PlayTalk(mmss);
					}
				}
				else {
					if(nowmmri.mCompleteScenarios.Count > 0) {
						MissionMansionScenarioSequence mmss = nowmmri.mCompleteScenarios[UnityEngine.Random.Range(0, nowmmri.mCompleteScenarios.Count)];
						mView_MissionMansionRoom.PlayTalk(mmss);
					}

					mSave.SetWatchedTalkComplete(nowmmri.id);
					SingletonMonoBehaviour<GameMain>.Instance.Save();
				}

				while(mView_MissionMansionRoom.IsTalking) {
					yield return null;	/* wait */
				}
			}

			/* 次のミッションへ行く前なので毎回代入 */
			mNeedCloseMissionSaveData.RemoveAt(0);

			/* ミッションリストを更新 数が読めなくなるので再描画 */
			mDialog_MissionMansionMissionListMini.CleanChild();
			// A frame passes between clearing and rebuilding the list, which is then shown again
			// without animation for the next entry.
			mDialog_MissionMansionMissionListMini.ListPositionReset();

			yield return null;

			mDialog_MissionMansionMissionListMini.gameObject.SetActive(true);
			mDialog_MissionMansionMissionListMini.UpdateDisplay(mDialogInfo, nowmmri, mSave, false, false);

			yield return null;
		}

		// After the loop, a list hidden in the current room is shown again.
		if(mMode == MODE.ROOM) {
			MissionMansionRoomInfo nowmmri = mDialogInfo.GetRoomInfo(mSelectRoomID);
			UpdateRoomMissionList(nowmmri, false, false);
		}
	}

	/// <summary>
	/// Advances mSumRewardGetCount for each cumulative threshold that the closed-mission count
	/// meets, from the current position to the end, and sends ComicOpen with the new count each
	/// time. Example: count 1, thresholds 2, 5, 8 and 6 closed: index 1 (5) raises the count to 2,
	/// and index 2 (8) is skipped. Reaching the end of the list unlocks every piece of the comic,
	/// reports the item to the server and returns true. It saves only when the count changed.
	/// </summary>
	public static bool CheckAndUpdateSumReward(SeasonEvent6DialogInfo _di, Event6SaveData _sd) {
		bool sumRewardComplete = false;

		int beforeSumRewardGetCount = _sd.mSumRewardGetCount;

		/* 報酬ゲットの集計 */
		int allMissionClearCount = _sd.GetAllMissionCloseCount(_di);

		for(int i = _sd.mSumRewardGetCount, max = _di.mMissionMansionRewardInfo.SumRewardList.Count; i < max; i++) {
			MissionMansionSumReward sir = _di.mMissionMansionRewardInfo.SumRewardList[i];

			if(sir.ClearNum <= allMissionClearCount) {
				_sd.mSumRewardGetCount++;

				ServerCram.ComicOpen(_di.mMissionMansionBaseInfo.comicID, _sd.mSumRewardGetCount, 0);
			}
		}

		if(beforeSumRewardGetCount != _sd.mSumRewardGetCount) {
			if(_sd.mSumRewardGetCount >= _di.mMissionMansionRewardInfo.SumRewardList.Count) {
				List<ComicData> cdlist = ComicDataHelper.ToListForComicID(SingletonMonoBehaviour<GameMain>.Instance.ComicDatas, _di.mMissionMansionBaseInfo.comicID);
				foreach(var cd in cdlist) {
					if(cd != null) {
						SingletonMonoBehaviour<GameMain>.Instance.mPlayer.UnlockComicInfo(_di.mMissionMansionBaseInfo.comicID, cd.KomaID);
					}
				}

				sumRewardComplete = true;

				ServerCram.GetItem(_sd.ID, _sd.LastPlayStageNo, 5, 6,
					_di.mMissionMansionBaseInfo.comicID, 1, 36, 1, SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount);
			}

			SingletonMonoBehaviour<GameMain>.Instance.Save();
		}

		return sumRewardComplete;
	}

	/// <summary>
	/// Plays unlock effects for the head of the list one entry at a time, entering each mission's
	/// room as needed. After each entry it marks the unlock watched, passing orderID minus one
	/// (orderID 3 gives 2), and saves. reseted tracks whether the list was rebuilt since entering
	/// the current room: the first entry in a room rebuilds it with a frame between clear and
	/// redraw, and later entries in the same room only reactivate it.
	/// </summary>
	private IEnumerator MissionUnlockCheck(List<Event6SaveData.MissionSaveData> mNeedOpenMissionSaveData)
	{
		bool reseted = false;

		while(true) {
			if(mNeedOpenMissionSaveData.Count == 0) {
				break;
			}

			/* ミッションがあるルームへ */
			Event6SaveData.MissionSaveData msd = mNeedOpenMissionSaveData[0];
			if(mMode == MODE.MAP || msd.mMissionMansionRoomInfo.id != mSelectRoomID) {
				OpenRoom(msd.mMissionMansionRoomInfo, false, false, true);

				while(roomanimation) {
					yield return null;
				}

				reseted = false;
			}

			MissionMansionRoomInfo nowmmri = mDialogInfo.GetRoomInfo(mSelectRoomID);

			/* ミッションリストを更新 数が読めないのでとりあえず再表示 */
			if(!mDialog_MissionMansionMissionListMini.gameObject.activeSelf) {
				UpdateRoomMissionList(nowmmri, true, true);
			}

			while(!mDialog_MissionMansionMissionListMini.gameObject.activeSelf) {
				yield return null;
			}

			if(!reseted) {
				mDialog_MissionMansionMissionListMini.CleanChild();
				mDialog_MissionMansionMissionListMini.ListPositionReset();

				yield return null;

				mDialog_MissionMansionMissionListMini.gameObject.SetActive(true);
				mDialog_MissionMansionMissionListMini.UpdateDisplay(mDialogInfo, nowmmri, mSave, false, false);

				reseted = true;
			}
			else {
				mDialog_MissionMansionMissionListMini.gameObject.SetActive(true);
			}

			/* ミニアニメ終了まで */
			while(mDialog_MissionMansionMissionListMini.animeplaying) {
				yield return null;
			}

			/* 演出（開始） */
			mDialog_MissionMansionMissionListMini.StartUnlockAnimation(msd);
			while(mDialog_MissionMansionMissionListMini.effectplaying) {
				yield return null;
			}

			yield return new WaitForSeconds(0.5f);

			/* 成果の更新 */
			mSave.SetWatchedUnlockMission(msd.mRoomID, msd.mMissionMansionMissionInfo.orderID - 1);

			SingletonMonoBehaviour<GameMain>.Instance.Save();	/* ここでやる必要もないが、多少簡略した */

			/* 次のミッションへ行く前なので毎回代入 */
			mNeedOpenMissionSaveData.RemoveAt(0);

			yield return null;
		}

		if(mMode == MODE.ROOM) {
			MissionMansionRoomInfo nowmmri = mDialogInfo.GetRoomInfo(mSelectRoomID);
			UpdateRoomMissionList(nowmmri, false, false);
		}
	}

	/// <summary>
	/// Builds the clear gifts: the mission's reward item when the reward table holds a valid entry,
	/// followed by a medal gift for GainMedalNum. For the companion send/item type pair, a
	/// companion the player already has is replaced by the AltRewardID reward, or by nothing if
	/// that id is missing. Returns null when there is neither an item nor medals, otherwise a list
	/// of one or two gifts.
	/// </summary>
	public static List<GiftItem> AddSeasonEvent6GiftItem(SeasonEvent6DialogInfo d_info, Event6SaveData s_data, MissionMansionMissionInfo _mmmi)
	{
		int stageNo = s_data.LastPlayStageNo;
		int save_id = s_data.ID;

		List<GiftItem> gifts = new List<GiftItem>();
		{
			bool isRewardItem = false;
			E2RewardData rewardData = null;
			if(d_info.RewardDict.TryGetValue(_mmmi.clearRewardID, out rewardData)) {
				if(rewardData.GiftSendType != 0) {
					if(rewardData.GiftSendType == 5 && rewardData.ItemType == 2)
					{
						if(SingletonMonoBehaviour<GameMain>.Instance.mPlayer != null
							&& SingletonMonoBehaviour<GameMain>.Instance.mPlayer.IsCompanionUnlock(rewardData.ItemId)) {
							if(!d_info.RewardDict.TryGetValue(_mmmi.AltRewardID, out rewardData)) {
								rewardData = null;
							}
						}
					}
				}
				
				if(rewardData != null && rewardData.Valid) {
					isRewardItem = true;
				}
			}

			int rewardMedalQuantity = _mmmi.GainMedalNum;

			if(!isRewardItem && rewardMedalQuantity <= 0) {
				return null;
			}

			if(isRewardItem) {
				GiftItem gift = rewardData.Gift;
				gifts.Add(gift);
			}

			if(rewardMedalQuantity > 0) {
				GiftItem gift = CreateDummyMedalGiftItem(rewardMedalQuantity);
				gifts.Add(gift);
			}
		}

		return gifts;
	}

	/// <summary>
	/// Kind 9 is the value the reward code treats as medals; the other fields are zero or empty.
	/// </summary>
	public static GiftItem CreateDummyMedalGiftItem(int quantity)
	{
		return new GiftItem() {
			Kind = 9,
			ItemKind = 0,
			ItemID = 0,
			Quantity = quantity,
			FromName = string.Empty
		};
	}

	// パートナーならunlock
	public void GetSeasonEventGiftPartner(GiftItem gift)
	{
		// Unlocks only a companion the player does not have yet and records it in
		// LastUnlockCompanions; an owned companion is left unchanged.
		if(!SingletonMonoBehaviour<GameMain>.Instance.mPlayer.IsCompanionUnlock(gift.ItemID)) {
			SingletonMonoBehaviour<GameMain>.Instance.mPlayer.UnlockCompanion(gift.ItemID);
			SingletonMonoBehaviour<GameMain>.Instance.LastUnlockCompanions.Add(gift.ItemID);
		}
	}

#region ゲッター

	/// <summary>
	/// Must run before Start and BuildDialog, which read the event info, dialog info and save data
	/// set here. The base open and close flags are set to immediate, while InitDisp and Close run
	/// this dialog's own slides; the game is saved at once.
	/// </summary>
	public void Init(SeasonEventInfo ev, SeasonEvent6DialogInfo se6di, Event6SaveData e6sd, bool immediateOpen, SeasonEvent6Dialog.MODE _mode)
	{
		mEventInfo = ev;
		mMode = _mode;
		mDialogInfo = se6di;
		mSave = e6sd;

		mOpenImmediate = true;
		mCloseImmediate = true;

		GameMain gm = SingletonMonoBehaviour<GameMain>.Instance;
		gm.Save();

		mImmediateOpen = immediateOpen;
	}

	/// <summary>
	/// Plays on the auto channel at full volume unless told otherwise.
	/// </summary>
	private void PlaySE(Res.SOUND_INDEX index, Res.SE_CHANNEL cannel = Res.SE_CHANNEL.AUTO, float vol = 1.0f)
	{
		mGame.Sound.PlaySe(index, (int)cannel, vol);
	}

	/// <summary>
	/// MAP shows the room map; ROOM shows one room with its stages and mission list.
	/// </summary>
	public enum MODE
	{
		MAP,	/* ロケーション選択 */
		ROOM,	/* ロケーション固定 */
	}

#endregion
}
