/*
 * Runs the map screen for one grade of a trial event as a state machine driven from Update. The
 * map and companion are built first, then an optional slide-in plays, then a root state sends
 * control to a relief, lose, stage-ready or item-get coroutine. Each coroutine sets the next state
 * itself, or leaves that to a dialog callback. Init must run before the first Update, because map
 * building reads the save data and dialog info it stores. Per-stage colours live in
 * mRootChangeParts and are pushed into the route animation's "change_NNN" parts. Companion loading
 * gates both leaving INIT and starting any new companion action, through mTapAvailable.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class TrialEventMap : MonoBehaviour
{
	private GameMain mGame;
	/// <summary>
	/// Every map widget is placed at an offset of +1 to +5 above this depth. CreateMap reads it on
	/// the first INIT frame, so SetBaseDepth only affects the layout if it is called before then.
	/// </summary>
	private int mBaseDepth = 60;				// 白紙ダイアログとの深度調整(既定では上に表示)
	/// <summary>
	/// The atlas for every sprite that CreateMap, CreatePlayButton and CreateMessageDialog build,
	/// so it must be assigned before the first Update.
	/// </summary>
	public  JALTAROImage eventAtlas;
	/// <summary>
	/// The flag passed is mbGetBadge, which is set only when ItemGetEvent credits a trial
	/// achievement gift.
	/// </summary>
	public delegate void CloseFunction(bool getBadge);

	/// <summary>
	/// Invoked once, when the state machine reaches TERM, just before this object is destroyed.
	/// </summary>
	private CloseFunction mCloseCallback = null;
	public void SetCloseCallback(CloseFunction close)
	{
		mCloseCallback = close;
	}

	/// <summary>
	/// The MAP_ENTER, MAP_LEAVE, STAGE_READY and EVENT_* cases in Update each switch to EVENT_PLAY
	/// before starting their coroutine, so the coroutine starts once. The coroutine or a dialog
	/// callback then picks the next state. MAIN is the idle state in which the play and cancel
	/// buttons act, while REWARD and TERM_WAIT have empty cases.
	/// </summary>
	private enum STATE
	{
		INIT = 0,
		MAIN,
		WAIT,
		WAIT_LV_DIALOG,
		STAGE_READY,
		MAP_READY,
		MAP_ENTER,
		MAP_LEAVE,
		EVENT_ROOT,
		EVENT_PLAY,
		EVENT_TUTORIAL,
		EVENT_RELIEF,
		EVENT_LOSE,
		EVENT_ITEM_GET,
		EVENT_COMP,
		REWARD,
		TERM_WAIT,
		TERM,
	}
	/// <summary>
	/// INIT and TERM use IsChanged so that their setup runs once when the state is entered. Update
	/// calls mState.Update after the switch on every frame.
	/// </summary>
	private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);

	// ステージ状態
	public enum STAGE_STATUS
	{
		CLEAR = 0,
		PLAY,
		CLOSE,
		MAX,
	}

	// 画面ログサイズ
	private Vector2 mLogScreen = Vector2.zero;

	private TrialEventInfo mEventInfo = null;
	private TrialEventDialog mEventDialog = null;
	private TrialEventDialogInfo mDialogInfo = null;
	private TrialEventSaveData mSave = null;
	/// <summary>
	/// Set in Init from the save entry for the game's current grade. mCurrentStageData is that
	/// grade's StageData, indexed by level number throughout, so it needs at least as many entries
	/// as LevelInfoList.
	/// </summary>
	public  TrialEventGradeSaveData mCurrentGradeData { get; private set; }
	public  List<TrialEventStageSaveData> mCurrentStageData { get; private set; }

	// UI
	private UIAnchor mAnchorT;				// 上部アンカー
	private BadgeAnimation mRoad;			// 道アニメ
	private BadgeAnimation mCountInfo;			// レベル数
	private UISprite mTitle;				// タイトル
	private UISprite mRoadPin = null;		// 道ピン
	private GameObject mScrollObject;		// スクロールオブジェクト
	private UIImageButton mPlayButton;		// プレイボタン
	/// <summary>
	/// Local Y that the title slides to when it leaves the screen, and starts from when the map is
	/// not opened immediately. On 2:1 screens CreateMap adds the safe-area top inset to it.
	/// </summary>
	private float mTitleFadeOutPos = 200f;		// マップからタイトルへかけての移動

	// ステージ関連
	private float mOffsetScale;							// ステージサイズオフセットスケール
	/// <summary>
	/// Maps route part names to colour sprite names. It is built once, with three parts for NORMAL
	/// and five otherwise. A level past that count gets a new key from SetStageColor's indexer.
	/// </summary>
	private Dictionary<string, string> mRootChangeParts;	// ルート部品
	/// <summary>
	/// Set in Init when the saved playable level was already cleared and a later level exists.
	/// StageReliefEvent clears it after animating the advance.
	/// </summary>
	private bool mbStageRelief;			// ステージ開放が行われたかどうか
	/// <summary>
	/// Set in Init when the player reports a pending challenge for this grade, and cleared by
	/// LoseEvent.
	/// </summary>
	private bool mbLose;				// ステージ挑戦に失敗したかどうか
	private bool mbGetBadge;			// バッジ獲得が行われたかどうか
	/// <summary>
	/// Indexed by (int)STAGE_STATUS, so the entries must stay in CLEAR, PLAY, CLOSE order. There
	/// are only three entries, so STAGE_STATUS.MAX is not a usable index here.
	/// </summary>
	private string[] StageColor = new string[]
	{
		"8",			// クリア
		"10",			// 挑戦可能
		"9",			// 未挑戦
	};
	private const float STAGE_COLOR_EFFECT_SEC = 0.25f;

	/// <summary>
	/// When true, the slide-in is skipped and EVENT_ROOT is entered straight from INIT. After a
	/// lose dialog the music is restarted with PlayMusic(false) instead of ReplayMusic.
	/// </summary>
	private bool mImmediateOpen = false;		// 即時オープン

	// マップ演出
	private float mEnterAngle;			// 開始回転角度
	/// <summary>
	/// Computed in CreateMap as one log-screen height plus 128 below zero. For example, a height of
	/// 1136 gives -1264. The enter and leave coroutines move the map between this value and 0.
	/// </summary>
	private float mMapLeavePositionY;	// マップ画面終了位置

	// アイテム付与処理
	private TrialEventDialog.AddGift mAddGiftCallback = null;

	// ステージ挑戦準備処理
	private TMLevelInfoDialog mLevelInfo = null;
	private TrialEventDialog.CreateStageDialog mCreateStageDialogCallback = null;
	private LevelInfoDialog.OnDialogClosed mStageDialogClosedCallback = null;

	// コンパニオン
	enum COMPANION_ACTION
	{
		NONE = 0,
		IDLE_A = 1,
		IDLE_B,
		WIN,
		LOSE
	}
	private COMPANION_ACTION mCurrentAction = COMPANION_ACTION.NONE;
	private UISsSprite mCompanion = null;
	private SsAnimation mCompanionIdleA = null;
	private SsAnimation mCompanionIdleB = null;
	/// <summary>
	/// False while an activation or action coroutine is loading an animation. INIT waits for it to
	/// become true, and StartCompanionTap drops requests while it is false.
	/// </summary>
	private bool mTapAvailable = false;
	private JALTAROSsDefaultResolver mSsResolver = null;
	/// <summary>
	/// Key into mGame.mCompanionData, set by PartnerActivate.
	/// </summary>
	private int mCompanionIndex = 0;
	private Coroutine mActivateCoroutine = null;
	private int mCompanionDepth = 60;
	private Coroutine mCompanionTapCoroutine = null;

	// メッセージダイアログ
	private enum DIALOG_TYPE
	{
		NONE = 0,
		LOSE,
		COMPLETE
	}
	/// <summary>
	/// Holds a value other than NONE while a message dialog is open. EffectLose holds its fade-out
	/// until this returns to NONE, and OnMessageDialogClosed branches on it.
	/// </summary>
	private DIALOG_TYPE mDialogType = DIALOG_TYPE.NONE;
	private TrialEventMessageDialog mMessageDialog = null;

	void OnDestroy()
	{
		//GameStateだったら離脱できません
		if (GameObject.Find ("Anchor") == null) {	//アンカーがあるかどうかで判定
			// When no object named "Anchor" exists, neither mAnchorT nor the companion resources
			// are released here.
			return;
		}

		if(mAnchorT != null)
			SDGraphics.SafeDestroy(mAnchorT.gameObject);
		// Stops both companion coroutines and disposes of the animation resolver.
		DestroyCompanion();
	}

	void Awake()
	{
		// mAnchorT must exist before CreateMap, because the title is parented to it. Awake
		// creating it is what makes that true.
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
		mLogScreen = Util.LogScreenSize();

		// Requires a scene object named "Camera" that carries a Camera component. If Find returns
		// null, this line throws.
		Camera TopCamera = GameObject.Find("Camera").GetComponent<Camera>();
		GameObject large = this.gameObject;

		mAnchorT = Util.CreateAnchor ("AnchorT", large, UIAnchor.Side.Top, TopCamera);
		mAnchorT.runOnlyOnce = true;			// BOXサイズ変更時に再生成しない
	}

	public void SetBaseDepth(int depth)
	{
		mBaseDepth = depth;
	}

	public void Init(TrialEventInfo ev, TrialEventDialog dialog, TrialEventDialogInfo trdi, TrialEventSaveData esd, List<GiftItem> gi_list, bool immediateOpen, bool firstPlay = false)
	{
		// Init only stores the references here. Nothing is built until the first INIT frame of
		// Update.
		mEventInfo   = ev;
		mEventDialog = dialog;
		mDialogInfo  = trdi;
		mSave        = esd;
		mImmediateOpen = immediateOpen;

		// グレード単位の進行度
		mCurrentGradeData = mSave.GradeSaveData[(int)(SingletonMonoBehaviour<GameMain>.Instance.mTEEventGrade)];
		mCurrentStageData = mCurrentGradeData.StageData;

		List<TrialEventStageSaveData> stages = mCurrentStageData;
		// Worked example with 5 levels: PlayableLevel 2 with stage 2 Clear sets relief and
		// advances progress to 3. PlayableLevel 4 with stage 4 Clear stays put, because no later
		// level exists. The index requires PlayableLevel to be below the stage count.
		int playableLevel = mCurrentGradeData.PlayableLevel;
		int levelCount = mDialogInfo.MountainInfo.LevelInfoList.Count;

		// 既にクリアしたステージなら救済チェック
		if(stages[playableLevel].Clear)			// 直前のステージをクリアしているかどうか
		{
			if(playableLevel < levelCount-1)	// 挑戦可能なステージを超えたレベルではない
			{
				mbStageRelief = true;

				// 次のステージへ進める
				mCurrentGradeData.UpdatePlayData(playableLevel + 1);
			}
		}

		// 挑戦前の段階で失敗してたらどうする？
		int challenge = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.IsTrialMountainChallenge((int)SingletonMonoBehaviour<GameMain>.Instance.mTEEventGrade);
		// A pending challenge overrides relief, so mbStageRelief and mbLose are never both true
		// after Init. Any advance already made by UpdatePlayData above is kept.
		if(0 < challenge)
		{
			mbStageRelief = false;
			mbLose = true;
		}

		// コールバック登録
		mEventDialog.SetCancelPushedCallback(OnCancelButtonPushed);
		// The three registrations let the shared event dialog ask this map whether cancel or
		// how-to may act, and tell it when how-to opens and closes.
		mEventDialog.SetHowToPushedCallback(OnHowToButtonPushed);
		mEventDialog.SetHowToEvent(OnHowToOpen, OnHowToClosed);
	}

	void Start()
	{
		mState.Reset(STATE.INIT, true);
	}

	/// <summary>
	/// Any state other than MAIN counts as busy, including the dialog-wait and animation states.
	/// </summary>
	public bool IsBusy()
	{
		if(mState.GetStatus() != STATE.MAIN)
			return true;
		else
			return false;
	}

	/// <summary>
	/// イベント開始のプレイでステージ失敗したかどうか
	/// </summary>
	public bool IsLoseEvent()
	{
		// Returns true only while the lose flag from Init is still set and progress is beyond
		// level 0. LoseEvent clears the flag, so this returns false once it has run.
		if(!mbLose)
			return false;

		if(mCurrentGradeData.PlayableLevel == 0)
		{
			return false;
		}

		return true;
	}

	// Update is called once per frame
	void Update ()
	{
		switch(mState.GetStatus())
		{
		case STATE.INIT:
			{
				// On the first INIT frame the map is built and the companion load starts. The
				// state stays INIT until DoActivateCompanion sets mTapAvailable, which it does on
				// a successful load and also after a failed load.
				if(mState.IsChanged())
				{
					CreateMap();
					CreateCompanion();
				}

				if(mTapAvailable)
				{
					// マップ表示演出かどうか
					if(mImmediateOpen)
					{
						// 即時開始
						mState.Change(STATE.EVENT_ROOT);
					}
					else
					{
						// マップ開始演出へ
						mState.Change(STATE.MAP_ENTER);
					}
				}
			}
			break;
		case STATE.MAP_ENTER:
			{
				// Switching to EVENT_PLAY first keeps the next frame from starting a second copy
				// of the coroutine.
				mState.Change(STATE.EVENT_PLAY);
				StartCoroutine(MapEnterEvent());
			}
			break;
		case STATE.MAP_LEAVE:
			{
				mState.Change(STATE.EVENT_PLAY);
				StartCoroutine(MapLeaveEvent());
			}
			break;

		case STATE.EVENT_ROOT:
			{
				// Waits until the shared dialog is idle, then routes. Relief is handled first,
				// then lose, and otherwise stage preparation. Both event coroutines clear their
				// flag, so a pass through relief or lose comes back here and reaches STAGE_READY.
				if(mEventDialog.IsBusy())
					break;

				// 救済
				if(mbStageRelief)
				{
					mState.Change(STATE.EVENT_RELIEF);
				}
				// 挑戦失敗
				else if(mbLose)
				{
					mState.Change(STATE.EVENT_LOSE);
				}
				else
				{
					// 挑戦準備
					mState.Change(STATE.STAGE_READY);
				}
			}
			break;
		case STATE.EVENT_RELIEF:
			{
				mState.Change(STATE.EVENT_PLAY);
				StartCoroutine(StageReliefEvent());
			}
			break;
		case STATE.EVENT_LOSE:
			{
				mState.Change(STATE.EVENT_PLAY);
				StartCoroutine(LoseEvent());
			}
			break;
		case STATE.EVENT_ITEM_GET:
			{
				mState.Change(STATE.EVENT_PLAY);
				StartCoroutine(ItemGetEvent());
			}
			break;
		case STATE.EVENT_COMP:
			{
				mState.Change(STATE.EVENT_PLAY);
				StartCoroutine(CompEvent());
			}
			break;
		case STATE.EVENT_PLAY:
			break;
		case STATE.STAGE_READY:
			{
				mState.Change(STATE.EVENT_PLAY);
				StartCoroutine(StageReadyEvent());
			}
			break;
		case STATE.MAIN:
			{
				// While idle, the companion keeps alternating its idle animations, or keeps its
				// win pose once the grade is cleared.
				IdelCompanion();
			}
			break;

		case STATE.REWARD:
			{
			}
			break;
		case STATE.TERM_WAIT:
			{
			}
			break;
		case STATE.TERM:
			{
				// Runs once on entry. It reports the badge result, destroys the level-info dialog,
				// then destroys this map. Unity defers both Destroy calls to the end of the frame.
				if(mState.IsChanged())
				{
					if (mCloseCallback != null)
					{
						mCloseCallback(mbGetBadge);
					}
					if (mLevelInfo != null)
					{
						Destroy(mLevelInfo.gameObject);
						mLevelInfo = null;
					}
					Destroy(gameObject);
				}
			}
			break;
		}
		mState.Update();
	}

	private bool IsClear()
	{
		// The grade counts as cleared when the stage for the last level in LevelInfoList is Clear,
		// and earlier stages are not checked. With 5 levels, that means StageData[4].
		return (mCurrentGradeData.StageData[mDialogInfo.MountainInfo.LevelInfoList.Count - 1].Clear);
	}

	// ==============================================
	// --------------------マップ生成------------------
	// ==============================================

	// タイトルやボード、制覇数の発生
	public void CreateMap()
	{
		// Title
		mTitle = Util.CreateSprite("Title", mAnchorT.gameObject, eventAtlas);
		// The title hangs from the top anchor. Everything else goes under mScrollObject, so the
		// enter and leave slides move it as one block.
		Util.SetSpriteInfo(mTitle, "4", mBaseDepth + 1, Vector3.zero, Vector3.one, false);

		// 画面の地形がAspect2_1の場合メニューボタン付近までTitleを伸ばす
		if(Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
		{
			// On 2:1 screens the title becomes a sliced sprite, grown taller by the safe-area top
			// inset. The title's slide-out offset grows by the same inset.
			Vector2 titleSise = eventAtlas.GetPixelSize(4);
			mTitle.type = UIBasicSprite.Type.Advanced;
			mTitle.centerType = UIBasicSprite.AdvancedType.Sliced;
			mTitle.leftType   = UIBasicSprite.AdvancedType.Sliced;
			mTitle.topType    = UIBasicSprite.AdvancedType.Sliced;
			mTitle.rightType  = UIBasicSprite.AdvancedType.Sliced;
			mTitle.bottomType = UIBasicSprite.AdvancedType.Sliced;
			mTitle.SetDimensions((int)titleSise.x, (int)(titleSise.y + SDGraphics.SafeArea.EdgeTopY));
			mTitleFadeOutPos += SDGraphics.SafeArea.EdgeTopY;
		}

		UISprite grade = Util.CreateSprite("Grade", mTitle.gameObject, eventAtlas);
		// The HARD grade picks one sprite and every other grade picks the other. The label is also
		// shifted down by the safe-area top inset.
		string gradeSpriteNo = (mGame.mTEEventGrade == Def.TRIAL_MOUNTAIN_GRADE.HARD)? "2" : "1";
		Util.SetSpriteInfo(grade, gradeSpriteNo, mBaseDepth + 3, new Vector3(0, -130f - SDGraphics.SafeArea.EdgeTopY, 0), Vector3.one, false);

		// ScrollObject
		mScrollObject = Util.CreateGameObject("ScrollObject", this.gameObject);

		// タイトル、BackGround（色変えなし）
		string bgSpriteNo    = (mGame.mTEEventGrade == Def.TRIAL_MOUNTAIN_GRADE.HARD)? "20" : "18";
		string frameSpriteNo = (mGame.mTEEventGrade == Def.TRIAL_MOUNTAIN_GRADE.HARD)? "21" : "19";
		UISprite mBackGround = Util.CreateSprite("BackGround", mScrollObject.gameObject, eventAtlas);
		Util.SetSpriteInfo(mBackGround, bgSpriteNo, mBaseDepth , new Vector2(0, 300), Vector3.one, false);
		mBackGround.fillDirection = UIBasicSprite.FillDirection.Vertical;

		// 登頂数表記は登頂完了後は非表示
		if (!IsClear())
		{
			// The count label is hidden once the grade is cleared. While relief is pending it
			// shows the level before the one Init advanced to. For example, saved level 2 cleared
			// becomes 3, the label shows 2, and StageReliefEvent counts it up to 3.
			int levelNum = mCurrentGradeData.PlayableLevel;
			if (mbStageRelief)
			{
				levelNum = (mCurrentGradeData.PlayableLevel-1);
			}
			// mCountInfo is created only here, so UpdateInfoNum returns at once for a cleared
			// grade.
			mCountInfo = Util.CreateGameObject("CountInfo", mScrollObject.gameObject).AddComponent<BadgeAnimation>();
			mCountInfo.transform.localPosition = new Vector3(90, 40, 0);
			mCountInfo._sprite.depth = mBaseDepth + 3;
			UpdateInfoNum(TrialEventDialog.TRIAL_ANIME_INDEX.LEVEL_COUNT_IDLE, levelNum, levelNum);
		}

		// イベントボード（色変えあり）
		UISprite mBase = Util.CreateSprite("MapBase", mScrollObject.gameObject, eventAtlas);
		Util.SetSpriteInfo(mBase, frameSpriteNo, mBaseDepth + 2, Vector3.zero, Vector3.one, false);

		// それぞれのテクスチャに合わせて相対位置を移動
		mBase.gameObject.transform.localPosition = new Vector3(0, -280, 0);
		mBase.SetDimensions(900, 670);
		mBase.type = UIBasicSprite.Type.Sliced;

		// 挑戦ボタン発生
		if (!IsClear())
		{
			// The play button exists only while the grade is uncleared. It starts transparent and
			// is shown when SetLevelInfoDialog supplies the level dialog.
			CreatePlayButton();
		}

		// ステージアイコン
		CreateStages(mBackGround.gameObject, mBaseDepth);
		// The pin sits on the same level the count label shows. It needs mRoad, which CreateStages
		// has just built. If the route has no part for that level, no pin is made, and later pin
		// moves are skipped.
		int levelIndex = mCurrentGradeData.PlayableLevel;
		if (mbStageRelief)
		{
			levelIndex = (mCurrentGradeData.PlayableLevel-1);
		}

		// 登頂ピンの立て方を変更
		Vector3 pos = Vector3.zero;
		if (GetTargetStageIconPosition(levelIndex, ref pos))
		{
			mRoadPin = Util.CreateSprite("RoadPin", mScrollObject.gameObject, eventAtlas);
			// The pin sits 30 units above the stage icon. StageReliefEvent and LoseEvent keep the
			// same offset when they move it.
			Util.SetSpriteInfo(mRoadPin, "58", mBaseDepth + 2, new Vector3(pos.x, pos.y + 30, pos.z), Vector3.one, false);
		}
		else
		{
			mRoadPin = null;
		}

		// 報酬
		if (mDialogInfo.MountainInfo.gradeInfos != null && (int)mGame.mTEEventGrade < mDialogInfo.MountainInfo.gradeInfos.Count)
		{
			// The reward panel is built only when grade info exists for the current grade index.
			// The two-column layout sits 20 units further left.
			TrialEventReward eventReward = Util.CreateGameObject("Reward", mScrollObject.gameObject).AddComponent<TrialEventReward>();
			if (mDialogInfo.IsRewardTwoColomn())
			{
				eventReward.transform.localPosition = new Vector3(-200, (mGame.mTEEventGrade == Def.TRIAL_MOUNTAIN_GRADE.NORMAL) ? 380 : 380, 0);
			}
			else
			{
				eventReward.transform.localPosition = new Vector3(-180, (mGame.mTEEventGrade == Def.TRIAL_MOUNTAIN_GRADE.NORMAL) ? 380 : 380, 0);
			}
			eventReward.Init(mDialogInfo, mDialogInfo.MountainInfo.gradeInfos[(int)mGame.mTEEventGrade], eventAtlas, mBaseDepth + 2, true, Def.DEFAULT_MESSAGE_COLOR);
		}

		mMapLeavePositionY = -mLogScreen.y - 128f;

		// When not opening immediately, the title and map start at their slid-out positions and
		// MapEnterEvent moves them in. An immediate open leaves them at their built positions.
		if (!mImmediateOpen)
		{
			mTitle.gameObject.transform.localPosition = new Vector3(0f, mTitleFadeOutPos, 0f);
			mScrollObject.gameObject.transform.localPosition = new Vector3(0f, mMapLeavePositionY, 0f);
		}
	}

	/// <summary>
	/// ステージのアイコン発生、初期化
	/// </summary>
	public void CreateStages(GameObject parent, int depth)
	{
		// ライン
		mRoad = Util.CreateGameObject("Road", mScrollObject.gameObject).AddComponent<BadgeAnimation>();
		// The route is placed under mScrollObject at mBaseDepth + 1. InitStageColor then loads its
		// animation with colours taken from the save data.
		mRoad.transform.localPosition = new Vector3(0, 0, 0);
		mRoad._sprite.depth = mBaseDepth + 1;

		InitStageColor();
	}

	// プレイボタン
	private void CreatePlayButton()
	{
		// Repeated calls keep the first button.
		if(mPlayButton != null)
			return;

		mPlayButton = Util.CreateJellyImageButton("PlayButton", mScrollObject.gameObject, eventAtlas);
		Util.SetImageButtonInfo(mPlayButton, "17", "17", "17", mBaseDepth + 4, Vector3.zero, Vector3.one);
		// A click sends "OnPlayButtonPushed" to this object through UIButtonMessage.
		Util.AddImageButtonMessage(mPlayButton, gameObject, "OnPlayButtonPushed", UIButtonMessage.Trigger.OnClick);
		mPlayButton.gameObject.transform.localPosition = new Vector3(0, -355, 0);
		SetPlayButtonEnable(false);
	}

	public void SetPlayButtonEnable(bool enable)
	{
		// Does nothing when no button exists, as on a cleared grade.
		if (!mPlayButton) return;
		if(enable)
		{
			// The shake runs only on a change from hidden to visible, so enabling an already
			// visible button does not shake it again.
			if(mPlayButton.target.alpha == 0)
			{
				mPlayButton.target.alpha = 1;
				// 出現した瞬間が一番存在をアピールできるタイミングなので揺らす
				mPlayButton.GetComponent<JellyImageButton>().Shake();
			}
		}
		else
		{
			mPlayButton.target.alpha = 0;
		}
	}
	public void OnPlayButtonPushed(GameObject go)
	{
		// Accepted only in MAIN, with the shared dialog idle and a level dialog present. The push
		// goes to that dialog, and only if it accepts does the state move to WAIT_LV_DIALOG, where
		// OnStageDialogClosed or OnHeartDialogClosed moves it on.
		if(mEventDialog.IsBusy())
			return;

		if(mState.GetStatus() != STATE.MAIN)
			return;

		if(mLevelInfo == null)
			return;

		if (!mLevelInfo.OnPlayPushed(mPlayButton.gameObject))
			return;

		mState.Reset(STATE.WAIT_LV_DIALOG, true);
	}

	public void OnCancelButtonPushed()
	{
		if (mEventDialog.IsBusy())
		{
			return;
		}

		// In MAIN, an accepted cancel waits for the level dialog to close, and OnStageDialogClosed
		// then leaves the map. In REWARD, the completion step follows. In any other state the push
		// is ignored.
		if (mState.GetStatus() == STATE.MAIN)
		{
			if (mLevelInfo == null)
			{
				return;
			}

			// キャンセル
			if (!mLevelInfo.OnCancel())
			{
				return;
			}

			mState.Reset(STATE.WAIT_LV_DIALOG, true);
		}
		else if (mState.GetStatus() == STATE.REWARD)
		{
			// 報酬ダイアログからのキャンセル
			OnRewardDialogClosed();
		}
	}

	private void Cancel()
	{
		// MapLeaveEvent slides the map out and ends in TERM.
		mState.Reset(STATE.MAP_LEAVE, true);
	}

	public bool OnHowToButtonPushed()
	{
		// The return value tells the event dialog whether how-to may open. That needs an idle
		// dialog, a level dialog whose buttons are enabled, and the MAIN state.
		if(mEventDialog.IsBusy())
			return false;

		// ステージ情報非生成など？
		if(mLevelInfo == null || !mLevelInfo.IsButtonEnable(false))
			return false;

		// マップの演出中だったり、ステージ挑戦中だったら押せないように対応する
		// MAPに移行した直後は、TMLevelInfoDialogの生成がまだなのでボタンが押せないように制御される。
		if (mState.GetStatus() == TrialEventMap.STATE.MAIN)
		{
			return true;
		}

		return false;
	}

	public void OnHowToOpen()
	{
		if (mLevelInfo != null)
		{
			// While how-to is open, the level dialog ignores its own button pushes. OnHowToClosed
			// lifts this again.
			mLevelInfo.InvalidButtonPush = true;
		}
	}

	public void OnHowToClosed()
	{
		if (mLevelInfo != null)
		{
			mLevelInfo.InvalidButtonPush = false;
		}
	}

	public void UpdateInfoNum(TrialEventDialog.TRIAL_ANIME_INDEX animeIndex, int nowLvl, int nxtLvl)
	{
		// Returns at once when the count label was never created, that is, when the grade was
		// cleared at build time.
		if (mCountInfo == null)
		{
			return;
		}

		// 非常に不安定はが生存ステージ数を表示させる情報が外部でわからないので（永続情報未実装のため）、生成したステージ数から現レベルを算出する
		Dictionary<string, string> changeParts = new Dictionary<string, string>(){ {"change_000","0"} , {"change_001","0"}};
		// The string written is the stage count plus 10 minus the level. For example, 5 stages at
		// level 2 gives "13". change_001 is filled only for count-up and count-down animations,
		// which animate from the first value to the second.
		changeParts["change_000"] = "" + (mCurrentStageData.Count + 10 - nowLvl);
		if (animeIndex == TrialEventDialog.TRIAL_ANIME_INDEX.LEVEL_COUNT_UP ||
			animeIndex == TrialEventDialog.TRIAL_ANIME_INDEX.LEVEL_COUNT_DOWN)
		{
			changeParts["change_001"] = "" + (mCurrentStageData.Count + 10 - nxtLvl);
		}
		mCountInfo.ChangeAnime(mEventDialog.LoadAnimation(animeIndex), eventAtlas, changeParts, 1);
	}

	private Vector3 GetStageScale(int stageNo, float baseScale)
	{
		// ステージ進行でサイズを小さくしていく
		return new Vector3(baseScale - stageNo * mOffsetScale, baseScale - stageNo * mOffsetScale, 1);
	}

	/// <summary>
	/// マップのルートを初期化
	/// </summary>
	public void InitStageColor()
	{
		// The dictionary is built only on the first call, and LoseEvent calls this again after
		// progress is reset.
		if (mRootChangeParts == null)
		{
			// 初めてだけ処理
			if (mGame.mTEEventGrade == Def.TRIAL_MOUNTAIN_GRADE.NORMAL)
			{
				mRootChangeParts = new Dictionary <string, string> { {"change_000","0" } ,{"change_001","0"},{"change_002","0"} };
			}
			else
			{
				mRootChangeParts = new Dictionary <string, string> { {"change_000","0" } ,{"change_001","0"},{"change_002","0"},{"change_003","0"},{"change_004","0"} };
			}
		}

		List<TrialEventStageSaveData> stages = mCurrentStageData;

		for (int i = 0; i < mDialogInfo.MountainInfo.LevelInfoList.Count; i++)
		{
			STAGE_STATUS status;
			int playableLevel = mCurrentGradeData.PlayableLevel;
			// The relief case must be tested before plain Clear. For example, if Init advanced
			// PlayableLevel to 3, stages 0–1 are CLEAR, stage 2 is PLAY although cleared, stage 3
			// is PLAY, and the rest are CLOSE. StageReliefEvent later turns stage 2 to CLEAR.
			if(stages[i].Clear && mbStageRelief && i == (playableLevel-1) )		// 次の挑戦ステージが無制限モードで再挑戦中だったかどうか
			{
				status = STAGE_STATUS.PLAY;
			}
			// 無制限モードで再挑戦中だったら進行状態表示を1進める（最終レベルクリア時は以下）
			else if(stages[i].Clear)
			{
				status = STAGE_STATUS.CLEAR;
			}
			else if(mbStageRelief && i == playableLevel)
			{
				status = STAGE_STATUS.PLAY;
			}
			else if(i == playableLevel)
			{
				status = STAGE_STATUS.PLAY;
			}
			else
			{
				status = STAGE_STATUS.CLOSE;
			}

			SetStageColor(i, status);
		}

		// 色変更情報を更新
		UpdateStageColor();
	}
	public void SetStageColor(int stage, STAGE_STATUS state)
	{
		// Keys are padded to three digits, so stage 7 writes "change_007". A negative stage is
		// ignored, which covers StageReliefEvent's stage - 1 at level 0. Nothing is seen until
		// UpdateStageColor reapplies the route.
		if (0 <= stage)
		{
			mRootChangeParts["change_"+stage.ToString("D3")] = StageColor[(int)state];
		}
	}
	// A stage's icon is its part of the route animation ("change_NNN", the part SetStageColor
	// recolours), placed where the route draws it at the current frame.
	private bool GetTargetStageIconPosition(int stage, ref Vector3 pos)
	{
		SsAnimation route = mRoad != null ? mRoad._sprite.Animation : null;
		if (route == null)
		{
			return false;
		}
		string name = "change_" + stage.ToString("D3");
		int frame = (int)mRoad._sprite.AnimFrame;
		foreach (SsPartRes part in route.PartList)
		{
			if (!part.IsRoot && part.Name == name)
			{
				// PosY is negated before it is added. For example, a part at (120, 80) on a route
				// at the origin yields (120, -80). The root part is skipped.
				pos = mRoad.transform.localPosition + new Vector3(part.PosX(frame), -part.PosY(frame), 0f);
				return true;
			}
		}
		return false;
	}
	private void UpdateStageColor()
	{
		// The whole route animation is reloaded with the current part map. NORMAL picks one route
		// and every other grade the other, matching the three- or five-part dictionary.
		if (mGame.mTEEventGrade == Def.TRIAL_MOUNTAIN_GRADE.NORMAL)
		{
			mRoad.ChangeAnime(mEventDialog.LoadAnimation(TrialEventDialog.TRIAL_ANIME_INDEX.LEVEL_ROUTE_NORMAL), eventAtlas, mRootChangeParts, 1);
		}
		else
		{
			mRoad.ChangeAnime(mEventDialog.LoadAnimation(TrialEventDialog.TRIAL_ANIME_INDEX.LEVEL_ROUTE_HARD), eventAtlas, mRootChangeParts, 1);
		}
	}

	private IEnumerator ClearColorEffect()
	{
		// One pass: after 0.5 s, stage 0 becomes PLAY and the rest CLOSE. Every further 0.5 s one
		// more stage turns CLEAR and the next PLAY. With 3 levels that runs P-X-X, C-P-X, C-C-P,
		// C-C-C, after which the break ends the loop.
		yield return new WaitForSeconds(0.5f);

		int levelCount = mDialogInfo.MountainInfo.LevelInfoList.Count;
		while (true)
		{
			// リセットでステージ0番に巻き戻す
			SetStageColor(0, STAGE_STATUS.PLAY);
			for (int i = 1 ; i < levelCount; i++)
			{
				SetStageColor(i, STAGE_STATUS.CLOSE);
			}
			UpdateStageColor();
			yield return new WaitForSeconds(0.5f);

			// 各ステージの色を変える
			for (int i = 0; i < levelCount; )
			{
				SetStageColor(i, STAGE_STATUS.CLEAR);
				if (++i < levelCount)
				{
					// 最終レベルクリア以外は、次ステージをPLAY状態（プレイ可能にしておく）
					SetStageColor(i, STAGE_STATUS.PLAY);
				}
				UpdateStageColor();
				yield return new WaitForSeconds(0.5f);
			}
			break;
		}
	}

	private void SaveRetryData()
	{
		// ダメージティング登録
		mCurrentGradeData.Retry();
		mGame.mPlayer.SetTrialMountainChallenge((int)mGame.mTEEventGrade, false);
		mGame.Save();
	}


	// ==============================================
	// --------------------エフェクト系----------------
	// ==============================================
	private IEnumerator MapEnterEvent()
	{
		// At 180 degrees per second the angle reaches 90 in 0.5 s, matching the title tween. Y is
		// (1 - sin angle) times the leave offset. For example, at 30 degrees with an offset of
		// -1264, Y is -632.
		TweenUtil.MoveTo(mTitle.gameObject, Vector3.zero, iTween.EaseType.easeInSine, iTween.LoopType.none, 0.5f);
		mEnterAngle = 0;
		while(mEnterAngle < 90)
		{
			mEnterAngle += Time.deltaTime*180;
			if(mEnterAngle >= 90) mEnterAngle = 90;
			float y = (1f - Mathf.Sin(mEnterAngle*Mathf.Deg2Rad)) * mMapLeavePositionY;
			mScrollObject.gameObject.transform.localPosition = new Vector3(0f, y, 0f);
			yield return null;
		}
		yield return new WaitForSeconds(0.6f);

		// The 0.6 s pause lets the slide settle before EVENT_ROOT routes to the next event.
		mState.Change(STATE.EVENT_ROOT);
	}

	private IEnumerator MapLeaveEvent()
	{
		TweenUtil.MoveTo(mTitle.gameObject, new Vector3(0f, mTitleFadeOutPos, 0f), iTween.EaseType.easeInSine, iTween.LoopType.none, 0.5f);
		mEnterAngle = 90;
		while(mEnterAngle > 0)
		{
			mEnterAngle -= Time.deltaTime*180;
			if(mEnterAngle <= 0) mEnterAngle = 0;
			float y = (1f - Mathf.Sin(mEnterAngle*Mathf.Deg2Rad)) * mMapLeavePositionY;
			mScrollObject.gameObject.transform.localPosition = new Vector3(0, y, 0);
			yield return null;
		}
		// Reset rather than Change, so TERM is entered with its one-time setup flag set.
		mState.Reset(STATE.TERM, true);
	}

	/// <summary>
	/// ステージ解放演出 登頂最深部更新
	/// </summary>
	/// <returns></returns>
	private IEnumerator StageReliefEvent()
	{
		// ここでガイドステージに色変更
		int stage = mCurrentGradeData.PlayableLevel;
		// PlayableLevel has already been advanced by Init, so stage - 1 is the level that was
		// cleared. It is marked CLEAR before the release effect appears on the new level's icon.
		SetStageColor(stage-1, STAGE_STATUS.CLEAR);
		UpdateStageColor();

		Vector3 targetPos = Vector3.zero;
		if(GetTargetStageIconPosition(stage, ref targetPos))
		{
			// 開放アニメを発生
			UISsSprite newStage = Util.CreateGameObject("OpenEffect", this.gameObject).AddComponent<UISsSprite>();
			newStage.Animation = mEventDialog.LoadAnimation(TrialEventDialog.TRIAL_ANIME_INDEX.EFFECT_LEVEL_RELEASE);
			newStage.transform.localPosition = targetPos;
			newStage.depth = mBaseDepth + 2;
			newStage.PlayCount = 1;
			newStage.Play();

			// ピンを移動させる
			if(mRoadPin != null)
			{
				// The pin glides over 0.8 s to the new icon, keeping its 30-unit offset.
				TweenUtil.MoveTo(mRoadPin.gameObject, new Vector3(targetPos.x, targetPos.y + 30, targetPos.z), iTween.EaseType.easeInOutQuad, iTween.LoopType.none, 0.8f);
			}
		}

		yield return new WaitForSeconds(0.5f);


		// 開放音
		PlaySE(Res.SOUND_INDEX.SE_RALLY_UNLOCK);

		// コンパニオンのアニメーション変更
		SetCompanionAnimation(COMPANION_ACTION.WIN);
		// The count-up starts one frame after the win animation is requested.
		yield return null;
		UpdateInfoNum(TrialEventDialog.TRIAL_ANIME_INDEX.LEVEL_COUNT_UP, stage-1, stage);

		mbStageRelief = false;

		// The relief flag is cleared first, so EVENT_ROOT now goes on to STAGE_READY.
		mState.Change(STATE.EVENT_ROOT);
	}

	/// <summary>
	/// 挑戦失敗 最深部表示更新
	/// </summary>
	/// <returns></returns>
	private IEnumerator LoseEvent()
	{
		int playableLevel = mCurrentGradeData.PlayableLevel;
		// At level 0 there is nothing to count down, so only the retry data is saved.
		bool isNotice = playableLevel > 0 ? true : false;
		if (isNotice)
		{
			if (!mImmediateOpen)
			{
				// The music is stopped only on the slide-in path. OnMessageDialogClosed restarts
				// it, with ReplayMusic here or PlayMusic(false) on the immediate path.
				mEventDialog.StopMusic();			// 失敗ダイアログの後でBGMを鳴らし直す
			}
			yield return new WaitForSeconds(0.5f);

			// 失敗音
			PlaySE(Res.SOUND_INDEX.SE_LOSE_MESSAGE);

			// コンパニオンのモーション変更
			SetCompanionAnimation(COMPANION_ACTION.LOSE);
			yield return null;

			// The retry is saved before the route is redrawn and the pin placed, so both read the
			// reset progress. The count animates from the old level down to 0.
			SaveRetryData();
			InitStageColor();

			// 解放されているステージの更新（ライン伸縮）
			UpdateInfoNum(TrialEventDialog.TRIAL_ANIME_INDEX.LEVEL_COUNT_DOWN, playableLevel, 0);

			// ステージ落下アニメ開始
			Vector3 targetPos = Vector3.zero;
			if (GetTargetStageIconPosition(mCurrentGradeData.PlayableLevel, ref targetPos))
			{
				// ピンの位置を変更
				if (mRoadPin != null)
				{
					// The pin jumps to the new position rather than tweening.
					mRoadPin.transform.localPosition = new Vector3(targetPos.x, targetPos.y + 30, targetPos.z);
				}
			}

			// エフェクトなど滅ぶ処理
			StartCoroutine("EffectLose");

			// Cleared before the dialog opens, so that closing it sends EVENT_ROOT on to
			// STAGE_READY. This coroutine never changes state; OnMessageDialogClosed does.
			mbLose = false;
			CreateMessageDialog(DIALOG_TYPE.LOSE);
			yield return new WaitForSeconds(1.5f);
		}
		else
		{
			SaveRetryData();
			mbLose = false;
			mState.Change(STATE.EVENT_ROOT);
		}
	}

	private IEnumerator CompEvent()
	{
		// 完了音
		PlaySE(Res.SOUND_INDEX.SE_BINGO_COMP);

		// コンパニオンのアニメーション変更
		SetCompanionAnimation(COMPANION_ACTION.WIN, 0);
		yield return new WaitForSeconds(0.5f);

		StartCoroutine("EffectComp");
		CreateMessageDialog(DIALOG_TYPE.COMPLETE);
	}

	private IEnumerator EffectLose()
	{
		// 画面にフィルタをかけて目立たせる(フィルターはTrialEventDialog下部に存在する)
		JALTAROImage atlasFade = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UISprite Filter = Util.CreateSprite("Filter", gameObject, atlasFade);
		// A 3000-square black filter at mBaseDepth + 4, given a collider, so touches cannot reach
		// widgets beneath it.
		Util.SetSpriteInfo(Filter, "2", mBaseDepth + 4, Vector3.zero, Vector3.one, false);
		Filter.type = UIBasicSprite.Type.Sliced;
		Filter.SetDimensions(3000, 3000);
		Filter.color = new Color(0, 0, 0, 0.01f);
		NGUITools.AddWidgetCollider(Filter.gameObject);		// 下のUIに触れなくするためのコライダー

		// The fade-in takes 0.5 s at 180 degrees per second and peaks at an alpha of 0.35.
		float angle = 0f;
		while (angle < 90)
		{
			angle += Time.deltaTime * 180;
			float alpha = 0.35f * Mathf.Sin(angle * Mathf.Deg2Rad);
			Filter.alpha = alpha;
			yield return null;
		}
		// Lose！
		UISsSprite lose = Util.CreateGameObject("LoseAnim", gameObject).AddComponent<UISsSprite>();
		lose.Animation = mEventDialog.LoadAnimation(TrialEventDialog.TRIAL_ANIME_INDEX.EFFECT_LOSE);
		lose.transform.localPosition = new Vector3(0, 568f, 0f);
		lose.depth = mBaseDepth + 5;
		lose.Play();
		float alphaAngle = 0f;
		// ダイアログ消えるまでの演出を消さないようにする
		while (true)
		{
			// The lose animation stays up for as long as a message dialog is open. The fade starts
			// once OnMessageDialogClosed resets the dialog type.
			if (IsMessageDialog())
			{
				yield return null;
				continue;
			}
			if (IsMessageDialog() == false)
			{
				alphaAngle += Time.deltaTime * 180;
				if (alphaAngle >= 90)
				{
					break;
				}
				float alpha = 1f * Mathf.Sin(alphaAngle * Mathf.Deg2Rad);

				// 不透明率は変動後の不透明度を上書き
				if (alpha < Filter.alpha)
				{
					Filter.alpha = alpha;
				}
				lose.alpha = alpha;
				yield return null;
			}
		}

		// 演出終了
		GameObject.Destroy(Filter.gameObject);
		GameObject.Destroy(lose.gameObject);
	}

	private IEnumerator EffectComp()
	{
		// Complete
		UISsSprite compAnime = Util.CreateGameObject("CompleteAnim", mScrollObject.gameObject).AddComponent<UISsSprite>();
		compAnime.Animation = mEventDialog.LoadAnimation(TrialEventDialog.TRIAL_ANIME_INDEX.EFFECT_COMPLETE);
		compAnime.transform.localPosition = new Vector3(0, 568f, 0f);
		compAnime.depth = mBaseDepth + 3;
		compAnime.Play();
		yield return null;
	}

	/// <summary>
	/// イベント終了時のプレゼント配布関連処理
	/// </summary>
	public void SetAddGiftCallback(TrialEventDialog.AddGift callback)
	{
		mAddGiftCallback = callback;
	}

	private IEnumerator ItemGetEvent()
	{
		List<GiftItem> gift_list = null;
		// With no callback, or with an empty gift list, no dialog is shown, and the grade still
		// goes to EVENT_COMP and is saved as cleared.
		if (mAddGiftCallback != null)
		{
			// ギフトデータ取得コールバック
			gift_list = mAddGiftCallback(mDialogInfo, mSave, mGame.mTEEventGrade);
		}

		// あったら表示、なかったら無視
		if (gift_list != null && gift_list.Count > 0)
		{
			List<GiftItem> reward_list = null;
			int gainMedal = 0;
			// The medal total is snapshotted before any medal is added. MedalGainDialog is then
			// given the before value and the gain, and AddBeforeGainMedal moves the snapshot on
			// afterwards.
			mGame.SetBeforeGainMedal();

			foreach (GiftItem gift in gift_list)
			{
				// Achievements are credited here and flag the badge for the close callback. Medals
				// are added and summed. Every other gift is registered as a gift event and
				// collected for the reward dialog.
				if (gift.Kind == (int)Def.GIFT_CATEGORY.TRIAL_ACHIEVEMENT && gift.ItemKind == (int)Def.ITEM_CATEGORY.TRIAL_ACHIEVEMENT_TYPE)
				{
					// 実績はこの場で取得。
					mGame.mPlayer.AddTrialEventAchievementNum( (Def.TRIAL_MOUNTAIN_GRADE)gift.ItemID , gift.Quantity);
					mbGetBadge = true;
				}
				else if (gift.Kind == (int)Def.GIFT_CATEGORY.MEDAL)
				{
					mGame.mPlayer.AddMedal(gift.Quantity, Def.MEDAL_GET_KIND.TRIAL_FINISH);
					gainMedal += gift.Quantity;
				}
				else
				{
					// それ以外はここに積んで、ダイアログで表示してもらう。
					if (reward_list == null)
					{
						reward_list = new List<GiftItem>();
					}
					reward_list.Add(gift);
					mGame.AddGiftEvent(gift, Def.ITEM_GET_KIND.TRIAL, mEventInfo.eventBaseInfo.Id);
				}
			}

			// ダイアログ親オブジェクト
			GameObject parentDialog = Util.CreateGameObject("ParentDialog", this.gameObject);
			// Only the reward dialog hangs from parentDialog. The medal dialog goes under
			// mScrollObject instead, so destroying parentDialog does not remove it.
			parentDialog.transform.localPosition = new Vector3(0f, -160f, 0f);

			// プレゼントを得ました。ダイアログ
			if (reward_list != null && reward_list.Count > 0)
			{
				bool closeDialog = false;

				EventMultiRewardDialog dialog = Util.CreateGameObject("CelebrateDialog", parentDialog).AddComponent<EventMultiRewardDialog>();
				dialog.Init(reward_list, false);
				dialog.SetClosedCallback(() => { closeDialog = true; });
				dialog.SetBaseDepth(80);			// TrialEventDialogやそのほかのModalWindowより手前にくる深度にしておく

				// Each dialog's close callback sets a local flag, so the reward dialog and then
				// the medal dialog are shown one after the other.
				while (!closeDialog)
				{
					yield return null;
				}
			}

			// メダル獲得表示
			if (gainMedal > 0)
			{
				// The medal dialog receives 1 for HARD and 0 for every other grade.
				int difficulty = 0;
				if (mGame.mTEEventGrade == Def.TRIAL_MOUNTAIN_GRADE.HARD)
				{
					difficulty = 1;
				}
				MedalGainDialog dialog = Util.CreateGameObject("TrialMedalGAinDialog", mScrollObject).AddComponent<MedalGainDialog>();
				bool gainMedalDialogClose = false;
				dialog.Init(
					(MedalGainDialog.SELECT_ITEM i) => { gainMedalDialogClose = true; },
					MedalGainDialog.GainType.TrialFinish,
					mGame.mBeforeGainMedal, gainMedal, 0, mGame.mPlayer.Medal, difficulty, null
				);
				dialog.SetBaseDepth(80);		// TrialEventDialogやそのほかのModalWindowより手前にくる深度にしておく
				mGame.AddBeforeGainMedal(gainMedal);
				while (!gainMedalDialogClose)
				{
					yield return null;
				}
			}

			if (parentDialog != null)
			{
				Destroy(parentDialog);
			}
		}

		// The code after Change runs in the same step, so the clear flag is saved before the next
		// Update starts CompEvent.
		mState.Change(STATE.EVENT_COMP);

		// クリアした時の状態を保存する
		mCurrentGradeData.EventClearFlag = true;
		mGame.Save();
	}

	private void OnRewardDialogClosed()
	{
		// Acts only from REWARD with the shared dialog idle, moving on to the completion sequence.
		if (mEventDialog.IsBusy())
		{
			return;
		}

		if (mState.GetStatus() != STATE.REWARD)
		{
			return;
		}

		mState.Change(STATE.EVENT_COMP);
	}

	/// <summary>
	/// レベル選択ダイアログ情報取得
	/// </summary>
	public void SetCreateStageDialogCallback(TrialEventDialog.CreateStageDialog callback)
	{
		mCreateStageDialogCallback = callback;
	}

	/// <summary>
	/// ステージ挑戦ステート
	/// </summary>
	private IEnumerator StageReadyEvent()
	{
		// インスタンス作られているなら、作ったレベルに再挑戦可能状態なので以下処理を回避
		if (mLevelInfo)
		{
			// A level dialog kept from an earlier pass is reused, and the state returns straight
			// to MAIN.
			mState.Reset(STATE.MAIN, true);
			yield break;
		}

		// ステージ挑戦準備
		if (IsClear())
		{
			// A cleared grade goes to reward handling instead of a stage. When the grade is
			// uncleared and no callback is set, no state change is made here.
			mState.Reset(STATE.EVENT_ITEM_GET, true);
		}
		else if (mCreateStageDialogCallback != null)
		{
			int stageIndex = mCurrentGradeData.PlayableLevel;
			TrialMountainLevelInfo levelInfo = mDialogInfo.MountainInfo.LevelInfoList[stageIndex];
			mGame.mCurrentStageInfo = new MapPageData.LEVEL_INFO();

			// MAIN is set before the callback runs, so the play button can act as soon as
			// SetLevelInfoDialog delivers the dialog.
			mState.Reset(STATE.MAIN, true);

			// スキンリストを生成が終わっているので実行
			if(levelInfo.AltSkinId != 0)
			{
				mGame.mEventSkinIndex = levelInfo.AltSkinId;
			}
			else
			{
				mGame.mEventSkinIndex = mEventInfo.eventBaseInfo.SkinId;
			}

			if(levelInfo.AltPartnerId != 0)
			{
				mGame.mEventCompanionIndex = levelInfo.AltPartnerId;
			}
			else
			{
				mGame.mEventCompanionIndex = mEventInfo.eventBaseInfo.PartnerId;
			}

			// The dialog is requested for the level at PlayableLevel, and the save records that
			// stage as CHALLENGE_INIT.
			mCreateStageDialogCallback(levelInfo.StageNo, levelInfo.ID, levelInfo.LimitTimesOrMoves,0);
			// イベント進行状況にリトライ中のステージ情報を記録
			mSave.SetPlayInfo((int)(mGame.mTEEventGrade), stageIndex, TrialEventSaveData.PlayStage.CHALLENGE_INIT, levelInfo.StageNo);

			// チュートリアル発動を仕掛ける
			Def.TUTORIAL_INDEX tutorialIndex = Def.TUTORIAL_INDEX.NONE;
			if (tutorialIndex != Def.TUTORIAL_INDEX.NONE)
			{
				// チャレンジ中の連続挑戦で延々発動しないように
				if (mCurrentGradeData.ChallengeLifeCount == 0)
				{
					// その場で再生すると障害物などのセットが正しく出来ないので、レビューに渡す
					mGame.mTutorial.SetReviewTutorial(tutorialIndex);
				}
			}
		}
	}

	// ==============================================
	// --------Level Selectに関する処理(BEGIN)---------
	// ==============================================

	// ステージ挑戦用ダイアログの親オブジェクト
	public GameObject GetLevelInfoDialogParent()
	{
		// A dialog parented here moves with the map during the leave slide.
		return mScrollObject;
	}

	// ステージ挑戦用ダイアログ
	public void SetLevelInfoDialog(TMLevelInfoDialog levelInfo)
	{
		mLevelInfo = levelInfo;

		// Revealing the play button also shakes it the first time, and StageReadyEvent skips
		// recreation while mLevelInfo is set.
		SetPlayButtonEnable(true);
	}

	// ステージ挑戦用のダイアログが閉じられた時のコールバック設定
	public void SetStageDialogClosedCallback(TMLevelInfoDialog dialog, LevelInfoDialog.OnDialogClosed callback)
	{
		// Both close hooks are registered only for a non-null dialog. The outer callback is stored
		// and called before this map reacts.
		if (dialog != null)
		{
			mStageDialogClosedCallback = callback;
			dialog.SetClosedCallback(OnStageDialogClosed);
			dialog.SetHeartDialogClosedCallback(OnHeartDialogClosed);
		}
	}

	public void OnStageDialogClosed(LevelInfoDialog.SELECT_ITEM selectItem)
	{
		// Ignored unless a play or cancel push has put the state into WAIT_LV_DIALOG.
		if (mState.GetStatus() != STATE.WAIT_LV_DIALOG)
		{
			return;
		}
		if (mStageDialogClosedCallback != null)
		{
			mStageDialogClosedCallback (selectItem);
		}

		if (selectItem == LevelInfoDialog.SELECT_ITEM.PLAY)
		{
			JALTAROLog.D (string.Format("ChallengeLifeCount {0}", mCurrentGradeData.ChallengeLifeCount));
			// プレイヤー側のライフ消費
			mGame.mPlayer.SetTrialMountainChallenge((int)(mGame.mTEEventGrade), true);
			mState.Reset(STATE.WAIT, true);
		}
		else
		{
			// Level UIをCancelしたとき
			Cancel();
		}
	}

	public void OnHeartDialogClosed()
	{
		if (mState.GetStatus() == STATE.WAIT_LV_DIALOG)
		{
			// Closing the heart dialog returns control to the idle MAIN state.
			mState.Reset(STATE.MAIN, true);		// 以前と変わらないけど処理挟む
		}
	}
	// ==============================================
	// --------Level Selectに関する処理(END)-----------
	// ==============================================

	// ==============================================
	// アニメーションに関する処理(BEGIN)
	// ==============================================
	private void PlaySE(Res.SOUND_INDEX index, Res.SE_CHANNEL channel = Res.SE_CHANNEL.AUTO, float vol = 1.0f)
	{
		mGame.Sound.PlaySe(index, (int)channel, vol);
	}

	public void DestroyCompanion()
	{
		if (mActivateCoroutine != null)
		{
			StopCoroutine(mActivateCoroutine);
			mActivateCoroutine = null;
		}

		if(mCompanionTapCoroutine != null)
		{
			StopCoroutine(mCompanionTapCoroutine);
			mCompanionTapCoroutine = null;
		}

		if (mCompanion != null)
		{
			// The sprite is detached from its animation and the cached idles are dropped, so a
			// later activation reloads them.
			mCompanion.Animation = null;
		}
		if (mCompanionIdleA != null)
		{
			mCompanionIdleA = null;
		}
		if (mCompanionIdleB != null)
		{
			mCompanionIdleB = null;
		}
		if (mSsResolver != null)
		{
			// The resolver is cleared and disposed, and the reference is dropped so
			// DoActivateCompanion will not dispose of it again.
			new CoroutineWithData(null, mSsResolver.Clear());
			mSsResolver.Dispose();
			mSsResolver = null;
		}
	}

	// コンパニオンを発生させる
	public void CreateCompanion()
	{
		mCompanion = Util.CreateGameObject("Companion", mScrollObject.gameObject).AddComponent<UISsSprite>();
		// The companion goes under mScrollObject so it slides with the map, one depth above the
		// base. The grade selects which companion index is parsed and activated.
		mCompanion.transform.localPosition = new Vector3(-150f, 60, 0);
		mCompanionDepth = mBaseDepth + 1;

		// 位置と深度を決定してコンパニオン初期セットに入る
		// コンパニオン登録
		string companionId = (mGame.mTEEventGrade == Def.TRIAL_MOUNTAIN_GRADE.HARD)? "88" : "86";
		PartnerActivate(int.Parse(companionId));
	}

	public void IdelCompanion()
	{
		// Called on every MAIN frame, but it does nothing while a load is running.
		if(!mTapAvailable)
			return;

		if(!IsClear())
		{
			// When an animation finishes, IDLE_B plays once, then IDLE_A plays 2 to 5 times.
			// Random.Range excludes its integer upper bound. Then the cycle repeats.
			if(mCompanion.IsAnimationFinished())
			{
				if(mCurrentAction != COMPANION_ACTION.IDLE_B)
					SetCompanionAnimation(COMPANION_ACTION.IDLE_B);
				else
					SetCompanionAnimation(COMPANION_ACTION.IDLE_A, UnityEngine.Random.Range(2, 6));
			}
		}
		else
		{
			// On a cleared grade WIN is requested every frame. SetCompanionAnimation returns once
			// WIN is current, and StartCompanionTap ignores requests while the load is running.
			SetCompanionAnimation(COMPANION_ACTION.WIN, 0);
		}
	}

	public CompanionData GetCompanionData(int companionIndex)
	{
		return mGame.mCompanionData[companionIndex];
	}

	private void StartActivateCompanion(CompanionData data, bool changeBGM)
	{
		// Stopping any running activation and any companion action first means only one coroutine
		// uses mSsResolver at a time.
		StopActivateCompanion();
		mActivateCoroutine = StartCoroutine(DoActivateCompanion(data, changeBGM));
	}

	private void StopActivateCompanion()
	{
		if (mActivateCoroutine != null)
		{
			StopCoroutine(mActivateCoroutine);
			mActivateCoroutine = null;
		}
		StopCompanionTap();
	}

	private IEnumerator DoActivateCompanion(CompanionData data, bool changeBGM)
	{
		CoroutineWithData cd;

		// Every return path below sets mTapAvailable back to true and clears
		// mNeedLoadWaitCompanionMap. A coroutine stopped from outside leaves them as they are.
		mTapAvailable = false;

		if (mSsResolver != null)
		{
			cd = new CoroutineWithData(null, mSsResolver.Clear());
			yield return cd.coroutine;
			mSsResolver.Dispose();
			mSsResolver = null;
		}

		string ssaName = data.idle0;
		string prefix = PathUtil.GetRootFolder(ssaName);
		// The resolver is rooted at the download path plus "Companion/" plus the root folder of
		// the first idle animation's name.
		mSsResolver = new JALTAROSsDefaultResolver(
			this,
			System.IO.Path.Combine(JALTAROUnity.getResourceDLPath(), "Companion/" + prefix));

		// Embedded companions load through GameMain's static loader. Others go through the preload
		// path, which uses the resolver.
		if (GameMain.IsEmbeddedCompanion(data.index))
		{
			cd = new CoroutineWithData(this, GameMain.LoadCompanionAnimationAsync(ssaName));
		}
		else
		{
			cd = new CoroutineWithData(this, mGame.GetPreloadCompanionAnimationAsync(ssaName, mSsResolver));
		}
		yield return cd.coroutine;

		SsAnimation animRes = cd.result as SsAnimation;

		if (animRes == null)
		{
			// 失敗
			JALTAROLog.E("*** FAILED TO LOAD PARTNER ANIMATION: " + ssaName);
			mTapAvailable = true;
			mGame.mNeedLoadWaitCompanionMap = false;
			yield break;
		}
		mCompanionIdleA = animRes;
		mCompanion.Animation = null;
		mCompanion.Animation = mCompanionIdleA;
		// The first idle plays 3 to 5 times. On a cleared grade PlayCount is set to 0, and the
		// same animation serves as both idles, so the second one is not loaded.
		mCompanion.PlayCount = UnityEngine.Random.Range(3,6);
		mCompanion.depth = mCompanionDepth;
		if(IsClear())
		{
			mCompanion.PlayCount = 0;
			mCompanionIdleB = mCompanionIdleA;
		}
		else
		{
			ssaName = data.idle1;
			if (GameMain.IsEmbeddedCompanion(data.index))
			{
				cd = new CoroutineWithData(this, GameMain.LoadCompanionAnimationAsync(ssaName));
			}
			else
			{
				cd = new CoroutineWithData(this, mGame.GetPreloadCompanionAnimationAsync(ssaName, mSsResolver));
			}
			yield return cd.coroutine;

			animRes = cd.result as SsAnimation;

			if (animRes == null)
			{
				// 失敗
				JALTAROLog.E("*** FAILED TO LOAD PARTNER ANIMATION: " + ssaName);
				mTapAvailable = true;
				mGame.mNeedLoadWaitCompanionMap = false;
				yield break;
			}
			mCompanionIdleB = animRes;
		}
		mTapAvailable = true;
		mGame.mNeedLoadWaitCompanionMap = false;

		yield break;
	}

	private void SetCompanionAnimation(COMPANION_ACTION anime, int playCount = 1)
	{
		// Does nothing when the companion has no data, or when that action is already current.
		CompanionData companionData = GetCompanionData(mCompanionIndex);
		if (companionData == null)
		{
			return;
		}

		if (mCurrentAction == anime)
		{
			return;
		}

		StartCompanionTap(companionData, anime, playCount);
	}

	private void StartCompanionTap(CompanionData data, COMPANION_ACTION anime, int playCount)
	{
		// Requests made while a load is running are dropped, not queued.
		if(!mTapAvailable)
			return;

		StopCompanionTap();
		mCompanionTapCoroutine = StartCoroutine(DoCompanionTap(data, anime, playCount));
	}

	private void StopCompanionTap()
	{
		// Only when an action coroutine is actually stopped does the sprite fall back to the first
		// idle with PlayCount 0.
		if(mCompanionTapCoroutine != null)
		{
			StopCoroutine(mCompanionTapCoroutine);
			mCompanionTapCoroutine = null;
			// アニメーション固定
			if (mCompanion != null)
			{
				mCompanion.Animation = mCompanionIdleA;
				mCompanion.PlayCount = 0;
			}
		}
	}

	private IEnumerator DoCompanionTap(CompanionData data, COMPANION_ACTION anime, int playCount)
	{
		mTapAvailable = false;

		// idle0 or idle1
		if (mCompanionIdleA == null || mCompanionIdleB == null)
		{
			mTapAvailable = true;
			yield break;
		}

		// 初回限定対応
		if(anime == COMPANION_ACTION.IDLE_A)
		{
			mCompanion.Animation = mCompanionIdleA;
			mCompanion.PlayCount = playCount;
			mCurrentAction = anime;

			mTapAvailable = true;
			yield break;
		}
		else if(anime == COMPANION_ACTION.IDLE_B)
		{
			mCompanion.Animation = mCompanionIdleB;
			mCompanion.PlayCount = playCount;
			mCurrentAction = anime;

			mTapAvailable = true;
			yield break;
		}

		// idle0, idle1, win, lose
		string[] targetNames = new string[] { "NONE", data.idle0, data.idle1, data.win, data.lose };
		if (string.IsNullOrEmpty(targetNames[(int)anime]) || "NONE" == targetNames[(int)anime])
		{
			mTapAvailable = true;
			yield break;
		}

		// load anime
		string ssaName = targetNames[(int)anime];
		CoroutineWithData cd;

		if (GameMain.IsEmbeddedCompanion(data.index))
		{
			cd = new CoroutineWithData(this, GameMain.LoadCompanionAnimationAsync(ssaName));
		}
		else
		{
			cd = new CoroutineWithData(this, mGame.GetPreloadCompanionAnimationAsync(ssaName, mSsResolver));
		}
		yield return cd.coroutine;

		SsAnimation animRes = cd.result as SsAnimation;

		// On a failed load mCurrentAction is left unchanged, so a later request for the same
		// action is not filtered out by SetCompanionAnimation.
		if (animRes == null)
		{
			// 失敗
			JALTAROLog.E("*** FAILED TO LOAD PARTNER ANIMATION: " + ssaName);
			mTapAvailable = true;
			yield break;
		}

		// play
		mCompanion.Animation = animRes;
		mCompanion.PlayCount = playCount;
		mCurrentAction = anime;
		mTapAvailable = true;
		yield break;
	}

	// シーンで設定されているコンパニオンの出し方
	private bool PartnerActivate(int companionIndex)
	{
		mCompanionIndex = companionIndex;
		CompanionData companionData = GetCompanionData(mCompanionIndex);
		// With no data for the index, the companion map wait flag is cleared and no load is
		// started.
		if (companionData == null)
		{
			mGame.mNeedLoadWaitCompanionMap = false;
			return false;
		}

		// コンパニオン差し替え
		bool changeBGM = true;
		StartActivateCompanion(companionData, changeBGM);
		return true;
	}
	// ==============================================
	// アニメーションに関する処理(END)
	// ==============================================

	/// <summary>
	/// メッセージダイアログ関連
	/// </summary>
	private void CreateMessageDialog(DIALOG_TYPE type)
	{
		// Dialog type, text key and bar sprite are chosen per message. The COMPLETE key depends on
		// whether the grade is NORMAL. A type with no case gets an empty key and a null bar.
		TrialEventMessageDialog dialog = Util.CreateGameObject("TrialEventMessageDialog", mScrollObject.gameObject).AddComponent<TrialEventMessageDialog>();
		dialog.SetClosedCallback(OnMessageDialogClosed);
		dialog.SetBaseDepth(mBaseDepth + 5);		// TrialEventDialogやそのほかのModalWindowより手前にくる深度にしておく

		string descKey = string.Empty;
		string[] descParams = null;
		bool hasTvParam = false;
		float scrollSpeed = 0.01f;
		bool isScroll = true;
		bool isPageFeed = false;
		string barSpriteName = null;
		bool inputEnable = true;

		switch (type)
		{
		case DIALOG_TYPE.LOSE:
			descKey = "TrialEvent_Lose_Desc";
			barSpriteName = "29";
			break;

		case DIALOG_TYPE.COMPLETE:
			if (mGame.mTEEventGrade == Def.TRIAL_MOUNTAIN_GRADE.NORMAL)
			{
				descKey = "TrialEvent_CompletelNormal_Desc";
			}
			else
			{
				descKey = "TrialEvent_CompletelHard_Desc";
			}
			barSpriteName = "30";
			break;

		default:
			break;
		}

		dialog.mEventAtlas = eventAtlas;
		dialog.mBarSpriteName = barSpriteName;
		dialog.Init(
			descKey, descParams, hasTvParam, scrollSpeed, isScroll,
			false, isPageFeed);
		dialog.SetInputEnable(inputEnable);

		mDialogType = type;
		mMessageDialog = dialog;

		// The how-to and cancel buttons stay disabled until OnMessageDialogClosed re-enables them,
		// which it does only for dialogs that lead back to EVENT_ROOT.
		mEventDialog.SetHowToButtonEnable(false);
		mEventDialog.SetCanselButtonEnable(false);
	}

	public void OnMessageDialogClosed(bool skiped)
	{
		bool next = true;

		switch (mDialogType)
		{
		// A LOSE close restarts the music and returns to EVENT_ROOT. A COMPLETE close starts the
		// leave slide and keeps the buttons disabled.
		case DIALOG_TYPE.LOSE:
			if (mImmediateOpen)
			{
				mEventDialog.PlayMusic(false);
			}
			else
			{
				mEventDialog.ReplayMusic();
			}
			break;

		case DIALOG_TYPE.COMPLETE:
			mState.Reset(STATE.MAP_LEAVE, true);
			next = false;
			break;

		default:
			break;
		}

		// Resetting the type is what lets EffectLose begin its fade-out.
		mDialogType = DIALOG_TYPE.NONE;
		mMessageDialog = null;

		if (next)
		{
			mState.Change(STATE.EVENT_ROOT);
			mEventDialog.SetHowToButtonEnable(true);
			mEventDialog.SetCanselButtonEnable(true);
		}
	}

	private bool IsMessageDialog()
	{
		return mDialogType == DIALOG_TYPE.NONE ? false : true;
	}

	private void SetMessageInput(bool enable)
	{
		// Does nothing when no message dialog is open.
		if (mMessageDialog)
			mMessageDialog.SetInputEnable(enable);
	}
}
