//----------------------------------
// Level info dialog.
//----------------------------------
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level info dialog.
/// </summary>
public class LevelInfoDialog : DialogBase {
	/// <summary>
	/// The select item.
	/// </summary>
	public enum SELECT_ITEM
	{
		/// <summary>
		/// Values tell the owner which control closed the dialog. Each closing path stores one in
		/// mSelectItem just before Close(), and OnCloseStart and OnCloseFinished pass that stored
		/// value to the registered callbacks.
		/// </summary>
		PLAY = 0,
		CANCEL,
		BOOSTER0,
		BOOSTER1,
		BOOSTER2,
		MP_MAKEROOM,
		MP_JOIN,
		SKIP,
		/// <summary>
		/// GO_STAGE is an alias that shares value 0 with PLAY, so comparing against either name
		/// gives the same result, and a switch cannot list both as separate cases.
		/// </summary>
		GO_STAGE = PLAY,
	}
	//**************************************************
	//
	// The call back.
	//
	//**************************************************
	/// <summary>
	/// Raises the dialog closed event.
	/// </summary>
	/// <param name="i">The index.</param>
	public delegate void OnDialogClosed( SELECT_ITEM i );
	/// <summary>
	/// Takes no argument. OnConfirmDispHeartClose invokes it on the confirmed skip path, before
	/// Close() starts the closing motion.
	/// </summary>
	public delegate void OnLevelSkipedClosed();
	//**************************************************
	//
	// The state.
	//
	//**************************************************
	/// <summary>
	/// State
	/// </summary>
	public enum STATE
	{
		/// <summary>
		/// The main.
		/// </summary>
		MAIN = 0,
		/// <summary>
		/// The wait.
		/// </summary>
		WAIT,
	}

	/// <summary>
	/// Holds the value handed to both close callbacks. If the dialog closes without any path
	/// assigning it, callbacks receive the field default, PLAY (0).
	/// </summary>
	protected SELECT_ITEM					mSelectItem;
	/// <summary>
	/// Runs in OnCloseFinished, which happens after the 0.2 second AFTER_CLOSE wait in Update, so
	/// it fires later than mCloseStartCallback.
	/// </summary>
	protected OnDialogClosed				mCallback;
	/// <summary>
	/// Runs in OnCloseStart as soon as the jelly close motion finishes and the children are hidden,
	/// before the AFTER_CLOSE wait.
	/// </summary>
	protected OnDialogClosed				mCloseStartCallback;
	protected OnLevelSkipedClosed			mSkipedCallback;
	/// <summary>
	/// OnBoosterPushed sets this, and every Update that is not busy clears it. While it is true,
	/// IsButtonEnable returns false, so a second tap handled in the same frame as a booster toggle
	/// is ignored.
	/// </summary>
	protected bool							mBoosterPushded = false;
	/// <summary>
	/// Tracks at most one heart purchase dialog. OnPlayPushed destroys any previous one before
	/// creating another, and OnHeartDialogClosed clears the field.
	/// </summary>
	protected BuyHeartDialog				mBuyHeartDialog = null;
	/// <summary>
	/// While this is non-null, IsButtonEnable returns false. That is how the CLOSE_ONLY confirm
	/// dialogs block input without switching mState to WAIT. OnConfirmDialogClosed clears it.
	/// </summary>
	protected ConfirmDialog					mConfirmDialog	= null;
	/// <summary>
	/// InitDisp recomputes this from the stage's tutorial data and from the dungeon, rally and
	/// mansion tutorial checks. When it is true, booster buttons are greyed and disabled, and the
	/// free booster is initialised as unavailable.
	/// </summary>
	protected bool							mTutorialStage	= false;
	
	/// <summary>
	/// When false, the dialog frame is drawn with a 170 offset instead of 0. A recommended booster
	/// overrides either value with 90.
	/// </summary>
	protected bool							mDialogCenter	= false;
	/// <summary>
	/// Chooses the filter alpha in InitDisp: 0.35 when set, otherwise 0. With 0 the filter is
	/// invisible but still gets a collider.
	/// </summary>
	protected bool							mDarkFilter		= false;
	/// <summary>
	/// FBRankingWindowAppear reads mGameState from this object, so ranking window toggling does
	/// nothing when it is null.
	/// </summary>
	protected GameStateMain					mGameStateMain	= null;
	/// <summary>
	/// FBRankingWindowAppear overwrites this field with the current map state each time it runs,
	/// replacing whatever Init stored.
	/// </summary>
	protected GameStateMap					mGameStateMap	= null;
	protected bool							mbInfiniteLife	= false;	// インフィニティライフ状態かどうか
	protected bool							mbStageSkip		= false;	// ステージスキップボタンを表示するかどうか
	protected bool 							mbOnMapNormalStage = false;	// スキップチケット必須ステージではない
	/// <summary>
	/// When set, no cancel button is created and OnBackKeyPress returns immediately, so the player
	/// has no back or cancel route out of the dialog.
	/// </summary>
	protected bool 							mbDisableCancelButton = false;
	protected bool							mbSpecialTitle	= false;
	/// <summary>
	/// Read only when mbSpecialTitle is set, which happens through SetSpecialTitle. That must be
	/// called before InitDisp builds the frame.
	/// </summary>
	protected string						mSpecialTitle	= "";
	protected bool							mCanBuyEv6LuckyBooster = false; // ラッキーブースター購入できるかどうか

	/// <summary>
	/// When this list is null or empty, no rule button is created, and rule tutorials popped by
	/// TutorialStart are dropped without being shown.
	/// </summary>
	protected List<RuleData>				mRuleData;
	protected UIImageButton					mRuleButton;
	/// <summary>
	/// Assigned only for the normal stage skip-ticket button. TutorialStart needs it non-null to
	/// point the SKIPTICKET_0 arrow at it.
	/// </summary>
	protected UIImageButton					mSkipButton;
	/// <summary>
	/// These jelly references are null for buttons that were not created. The recommendation code
	/// null-checks each one before disabling it in InitDisp or re-enabling it in
	/// DispRecommendBooster.
	/// </summary>
	protected JellyImageButton				mPlayButtonJelly;
	protected JellyImageButton				mSkipButtonJelly;
	protected JellyImageButton				mRuleButtonJelly;
	protected JellyImageButton				mCancelButtonJelly;
	/// <summary>
	/// Created only in Init. InitDisp, UpdateBoosterNum, ResetFreeBooster, CreateBoosterButton and
	/// OnBoosterPushed all dereference it, so Init has to be called before Start's coroutine
	/// reaches InitDisp.
	/// </summary>
	protected DailyBooster					mFreeBooster;
	public bool								InvalidButtonPush = false;	// ダイアログ表示中にボタンを押させなくするかどうか
	
	/// <summary>
	/// MAIN accepts input. WAIT is used while a child dialog or a tutorial owns the screen.
	/// IsButtonEnable and CanFBLogin both require MAIN, and each child dialog's close callback
	/// resets the state to MAIN.
	/// </summary>
	protected StatusManager<STATE>			mState = new StatusManager<STATE>(LevelInfoDialog.STATE.MAIN);
	/// <summary>
	/// The per-slot arrays below are indexed by booster slot 0 to USE_BOOSTER_MAX-1.
	/// CreateBoosterButton fills only slots whose GetBoosterSlot is not NONE, and only one of the
	/// label and the number image is set for each slot.
	/// </summary>
	protected UILabel[]						mBoosterNumLabel = new UILabel[Constants.USE_BOOSTER_MAX];
	protected NumberImageString[] 			mBoosterNumImage = new NumberImageString[Constants.USE_BOOSTER_MAX];
	/// <summary>
	/// Caches the last count written to each slot's display, so UpdateBoosterNum touches a label
	/// only when the count changes. InitDisp sets every entry to -1 so that the first update always
	/// writes.
	/// </summary>
	protected int[] 						mNum = new int[Constants.USE_BOOSTER_MAX] { 0, 0, 0 };

	/// <summary>
	/// UpdateBoosterNum never uses these. OnBoosterPushed swaps their sprite between the selected
	/// and unselected check images when a slot is toggled.
	/// </summary>
	protected UISprite[]					mBoosterCheck		= new UISprite[Constants.USE_BOOSTER_MAX];
	/// <summary>
	/// A FIFO of pending tutorials. SetTutorialIndex appends to it, and TutorialStart removes the
	/// front entry whether or not that entry can be shown.
	/// </summary>
	protected List<Def.TUTORIAL_INDEX>		mTutorialIndex		= new List<Def.TUTORIAL_INDEX>();
	
	protected bool							mRecommendBooster	= false;	// 使用推奨ブースターあり（チュートリアル中の初プレイは除く）
	/// <summary>
	/// While true, IsButtonEnable rejects every press except those made with buyBoosterButton true.
	/// Only the booster buttons and the lucky booster button work during the recommendation
	/// animation.
	/// </summary>
	private bool							mRecommendBoosterState = false;	// ブースター推奨ボタン選択時はtrueにする

	/// <summary>
	/// At most one of this object and mEvent6LuckyBoostButtonGO exists at a time. UpdateLuckyBoost
	/// destroys both before creating whichever one matches the current lucky booster count.
	/// </summary>
	private GameObject						mEvent6LuckyBoostNumGO	= null;		// Event6のラッキーブースター所持数表示オブジェ
	private GameObject						mEvent6LuckyBoostButtonGO = null;	// Event6のラッキーブースター入手ボタンのオブジェ

	/// <summary>
	/// Parented to the dialog's parent rather than to the dialog, so hiding the dialog's children
	/// leaves it visible. OnCloseFinished destroys it.
	/// </summary>
	private GameObject						RecommendSnoopy = null; // ブースター推薦用スヌーピー

	//**************************************************
	// Function.
	//**************************************************
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	public override void OnDestroy()
	{
		// Only defers to the base class. Dialog-owned objects such as the recommendation object
		// are cleaned up in OnCloseFinished instead.
		base.OnDestroy();
	}
	/// <summary>
	/// Awake this instance.
	/// </summary>
	public override void Awake()
	{
		// Disables automatic open animation playback. Update drives the open itself by calling
		// mJelly.Open in the INIT state.
		IsAutoPlayAnim = false;
    }
	/// <summary>
	/// Start this instance.
	/// </summary>
	public override void Start()
	{
		base.Start();
		// The start work is moved into a coroutine so that InitDisp can wait for the asynchronous
		// atlas load.
		InnerStart();
	}
    /// <summary>
    /// Virtual so that a derived dialog can replace the whole start sequence, including the atlas
    /// wait and InitDisp.
    /// </summary>
    protected virtual void InnerStart(){ StartCoroutine(StartEx()); }
    /// <summary>
    /// Call the Start() to use Coroutine. Because DestroyObject will not be called Coroutine in this version NGUI.
    /// <summary>
    private IEnumerator StartEx() {
        // Load atlas & init disp
        JALTAROImage atlasHUDRule = null;
        // The lambda writes to the captured local, and the loops below poll it. A load that
        // completes synchronously just makes the second wait loop end at once.
        System.Action<JALTAROImage> cb = (img) => { atlasHUDRule = img; }; 
        // The atlas request is made before waiting on IsInitEnd, so the load overlaps the base
        // initialisation.
        SDGraphics.LoadImageFromAssetBundle(Res.IMAGE.HUDRULE, "HudRuleAtlas", cb);
        // IsInitEnd
        while (!IsInitEnd) { WaitJellyAnim(); yield return null; }
        // Wait for load atlas.
        while (atlasHUDRule == null) { yield return null; }
        // Runs only after both the base initialisation and the rule atlas are ready, because
        // InitDisp passes that atlas straight to CreateSprite.
        InitDisp( atlasHUDRule );
        // Called only once the widgets exist.
        Restart();
    }
    /// <summary>
    /// Stores configuration that InitDisp reads later. It also creates the DailyBooster instance,
    /// which InitDisp initialises. Call it right after adding the component, before its Start runs.
    /// </summary>
    public void Init( bool _center, bool _df, GameStateMain _GameStateMain, GameStateMap _GameStateMap, List<RuleData> _ruleData, bool InfiniteLife, bool StageSkip = false, bool bDisableCancelButton = false )
	{
		mDialogCenter	= _center;
		mDarkFilter		= _df;
		mGameStateMain	= _GameStateMain;
		mGameStateMap	= _GameStateMap;
		mRuleData		= _ruleData;
		mbInfiniteLife	= InfiniteLife;
		mbStageSkip		= StageSkip;
		mbDisableCancelButton = bDisableCancelButton;

		mFreeBooster		= new DailyBooster();
	}

	/// <summary>
	/// Only sets the flag. InitDisp reads it once, together with normal mode, a playable level, the
	/// current stage being the highest playable one and no existing stage record, to decide whether
	/// to build the skip-ticket button.
	/// </summary>
	public void SetDispSkipChicket( bool bOnMapNormalStage ){
		mbOnMapNormalStage	= bOnMapNormalStage;
	}
	
	/// <summary>
	/// Must be called before InitDisp. InitDisp clears the flag again when the level is not yet
	/// playable or is a tutorial stage.
	/// </summary>
	public void EnableRecommendBooster() {
		mRecommendBooster = true;
	}

	protected bool IsEnableRecommendBooster() {
		return mRecommendBooster;
	}

	/// <summary>
	/// Checked each time the lucky booster button is pressed, so the value can change while the
	/// dialog is open.
	/// </summary>
	public void SetEv6CanBuyLuckyBooster( bool _can ) {
		mCanBuyEv6LuckyBooster = _can;
	}
	
	/// <summary>
	/// Raises the update event.
	/// </summary>
	public override void Update()
	{		
		// This replaces the base update so that the tutorial queue and booster recommendation can
		// run when the open animation ends. It mirrors the base open/close state flow.
		switch( mBaseState.GetStatus() )
		{
		case BASE_STATE.INIT:
			// A reused dialog only resets its jelly and clears the flag while staying in INIT. On
			// the next frame the else branch plays the normal open.
			if (mReuseDialog) {
				mJelly.Reset();
				mReuseDialog = false;
			} else {
				OnOpening();
				mJelly.Open(mOpenImmediate);
				mBaseState.Change(BASE_STATE.OPEN);
				if (mOpenSeEnable) {
					// The -1 and 1f arguments are passed through unchanged to the sound player on
					// every call in this class.
					mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_DIALOG_OPEN, -1, 1f);
				}
			}
			break;
            
		case BASE_STATE.OPEN:
			
			if (mJelly.IsMoveFinished())
			{
				// An empty override here, so subclasses can hook the moment the open motion
				// finishes.
				OnOpenFinished();
				
				// チュートリアル開始チェック（保留しているチュートリアル開始チェックを走らせておく）
				StartTutorialCheck();
				
				// チュートリアルチェック
				if (mTutorialIndex.Count > 0 && TutorialStart())
				{
					// チュートリアルがあったら
					mBaseState.Change(BASE_STATE.WAIT);
				}
				else
				{
					// ブースター推薦
					if (IsEnableRecommendBooster()) {
						// The recommendation starts only when no tutorial took over. The state
						// still becomes MAIN, but mRecommendBoosterState keeps the other buttons
						// blocked until the animation ends.
						StartDispRecommendBooster();
					}
					
					// チュートリアルがなかったら
					mBaseState.Change(BASE_STATE.MAIN);
				}
			}
			break;
			
		case BASE_STATE.MAIN:
			// The back key is handled only in MAIN, so it is ignored during opening, closing and
			// tutorials.
			if (mGame.mBackKeyTrg)
			{
				OnBackKeyPress();
			}
			break;
		case BASE_STATE.CLOSE:
			// The closing motion has ended. The children are hidden rather than destroyed, and
			// mReuseDialog is set so that the next INIT only resets the jelly.
			if (mJelly.IsMoveFinished()) {
				// Sets the delay that AFTER_CLOSE counts down before the closed callback fires.
				mAfterCloseWaitTimer = 0.2f;
                NGUITools.SetActiveChildren(gameObject, false);
                mReuseDialog = true;
				
				// The close-start callback fires here, 0.2 seconds before the closed callback.
				OnCloseStart();
				
				mBaseState.Change(BASE_STATE.AFTER_CLOSE );
			}
			break;
		case BASE_STATE.AFTER_CLOSE:
			
			mAfterCloseWaitTimer -= Time.deltaTime;
			// A frame that takes the timer below zero ends the wait. For example, at 60 fps the
			// 0.2 second timer passes 0 after about 13 frames.
			if (mAfterCloseWaitTimer < 0f)
			{
				// The state is set to WAIT before the closed callback runs, so Update does nothing
				// further afterwards.
				mBaseState.Change(BASE_STATE.WAIT);
				OnCloseFinished();
			}
			break;
		case BASE_STATE.WAIT:
			break;
		}

		mBaseState.Update();
		
		// While busy, only mState advances. Booster counts are not refreshed and mBoosterPushded
		// stays set, so buttons remain blocked until the busy period ends.
		if ( GetBusy() )
		{
			mState.Update();
			return;	// ビジー処理中は何もしない.
		}
        // ダイアログ入力状態
		UpdateBoosterNum ();
		
		// Cleared after the counts are refreshed, which allows one booster toggle per non-busy
		// frame.
		mBoosterPushded = false;
		mState.Update();
	}

	/// <summary>
	/// ブースター表示更新処理
	/// </summary>
	protected virtual void UpdateBoosterNum()
	{
		// Each slot's count comes from the free booster's remaining number when that booster is
		// enabled, otherwise from the player's inventory. One is subtracted when the slot is
		// selected. Example: with 3 owned bombs and the bomb slot selected, the display shows 2.
		for (int i=0; i<Constants.USE_BOOSTER_MAX; ++i)
		{
			int num;
			Def.BOOSTER_KIND booster = GetBoosterSlot (i);
			if (mFreeBooster.IsEnable( booster )) {
				num = mFreeBooster.GetRemainNum( booster );
			}
			else {
				num = mGame.mPlayer.GetBoosterNum( booster );
			}
			
			if (mGame.IsUseBooster( i ))
			{
				-- num;
			}
			
			// The display is written only when the value differs from the cache. The -1 set by
			// InitDisp therefore forces a write on the first call.
			if (mNum[i] != num)
			{
				mNum[i] = num;
				// Writes to whichever widget CreateBoosterButton built for this slot: the number
				// image for free boosters, the label otherwise.
				if (mFreeBooster.IsEnable( booster )) {
					mBoosterNumImage[i].SetNum( num );
				}
				else {
					Util.SetLabelText( mBoosterNumLabel[i], ""+num);
				}
			}
		}
	}

	/// <summary>
	/// af fbのブースタリセット
	/// </summary>
	protected void ResetFreeBooster()
	{
		// Clears any slot that is marked as using a free booster when the free booster for that
		// kind is not enabled. This keeps the selection flags in step with the DailyBooster state
		// that InitDisp just set up.
		for (int i=0; i<Constants.USE_BOOSTER_MAX; ++i)
		{
			//選択解除
			Def.BOOSTER_KIND booster = GetBoosterSlot (i);
			if( booster != Def.BOOSTER_KIND.NONE
			 && mGame.IsUseFreeBooster(i)
			 && !mFreeBooster.IsEnable(booster)){
			 	// Both flags are cleared together. The cancel and skip paths clear the matching
			 	// mUseBooster and mFreeBooster fields directly.
			 	mGame.SetUseBooster( i, false );		// 終了時解除のため追加
				mGame.SetUseFreeBooster( i, false );	// 終了時解除のため追加
			}
		}
	}

	/// <summary>
	/// クリア条件の説明と画像名を取得
	/// </summary>
	protected void GetWinConditionDesc( out string str, out string imgStr )
	{
		// Both outputs start empty, so a win condition that none of the branches handles gives an
		// empty description and an empty sprite name.
		str = "";
		imgStr = "";
		// The chain goes from first match to last, and each branch calls Def.ToWin again. The
		// result selects a localized description key and a sprite name in the rule atlas.
		if (Def.ToWin( mGame.mCurrentStage.StageType ) == Def.STAGE_WIN_CONDITION.SCORE) {
			str = Localization.Get ("LevelInfo_N_Desc0");
			imgStr = "1";
		} else if (Def.ToWin (mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.COLLECT) {
			str = Localization.Get ("LevelInfo_N_Desc1");
			imgStr = "5";
		} else if (Def.ToWin (mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.EATEN) {
			str = Localization.Get ("LevelInfo_N_Desc2");
			imgStr = "3";
		} else if (Def.ToWin (mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.CLEAN) {
			str = Localization.Get ("LevelInfo_N_Desc3");
			imgStr = "2";
		} else if (Def.ToWin (mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.SPECIAL_EATEN) {
			str = Localization.Get ("LevelInfo_N_Desc4");
			imgStr = "6";
		} else if (Def.ToWin (mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.PAIR) {
			str = Localization.Get ("LevelInfo_N_Desc6");
			imgStr = "7";
		} else if (Def.ToWin( mGame.mCurrentStage.StageType ) == Def.STAGE_WIN_CONDITION.GROWNUP)
		{
			str = Localization.Get ("LevelInfo_N_Desc7");
			imgStr = "10";
		}
		else if (Def.ToWin( mGame.mCurrentStage.StageType ) == Def.STAGE_WIN_CONDITION.FINDBUS)
		{
			str = Localization.Get ("LevelInfo_N_Desc8");
			imgStr = "11";
		}
		else if (Def.ToWin( mGame.mCurrentStage.StageType ) == Def.STAGE_WIN_CONDITION.MAKE_LEMONADE)
		{
			str = Localization.Get ("LevelInfo_N_Desc9");
			imgStr = "12";
		}
		else if (Def.ToWin( mGame.mCurrentStage.StageType ) == Def.STAGE_WIN_CONDITION.HUNGRY_WOODSTOCK)
		{
			str = Localization.Get ("LevelInfo_N_Desc10");
			imgStr = "13";
		}
		else if (Def.ToWin( mGame.mCurrentStage.StageType ) == Def.STAGE_WIN_CONDITION.COTTONCANDY)
		{
			str = Localization.Get ("LevelInfo_N_Desc11");
			imgStr = "14";
		}
		else if (Def.ToWin( mGame.mCurrentStage.StageType ) == Def.STAGE_WIN_CONDITION.MAKECANDY)
		{
			str = Localization.Get ("LevelInfo_N_Desc13");
			imgStr = "15";
		}
		else if (Def.ToWin( mGame.mCurrentStage.StageType ) == Def.STAGE_WIN_CONDITION.COLLECT_COOKIE)
		{
			str = Localization.Get ("LevelInfo_N_Desc14");
			imgStr = "16";
		}
		else if (Def.ToWin( mGame.mCurrentStage.StageType ) == Def.STAGE_WIN_CONDITION.COLLECT_BUTTERFLY)
		{
			str = Localization.Get ("LevelInfo_N_Desc15");
			imgStr = "17";
		}
		
		// A time-based lose condition is checked after the win condition. It puts the time text in
		// front of the win description and always replaces the image name, so a timed score stage
		// shows the time picture with both texts.
		if (Def.ToLose( mGame.mCurrentStage.StageType ) == Def.STAGE_LOSE_CONDITION.TIME)
		{
			str = Localization.Get( "LevelInfo_N_Desc_Time" )+str;
			imgStr = "4";
		}
	}
	/// <summary>
	/// Inits the disp.
	/// </summary>
	public virtual void InitDisp( JALTAROImage atlasHUDRule )
	{
		// Gathers the earned stars first. In event mode the first non-null event save data is
		// used, in this order: Event, Event2, Event3, Event4, Event5, Event6. In normal mode the
		// stage record is used.
		int iStage = mGame.mCurrentStage.StageNumber;
		int iGotStars = 0;
		if (mGame.mEventMode)
		{
			if (mGame.mPlayer.EventSaveData != null)
			{
				// The cell is looked up by the last played page and level, so the stars shown
				// belong to the most recently played event stage.
				EventCellSaveData data = mGame.mPlayer.EventSaveData.StageData[ mGame.mPlayer.EventSaveData.LastPlayPage ][ mGame.mPlayer.EventSaveData.LastPlayLevel ];
				if (data != null)
				{
					iGotStars = data.Star;
				}
			}
			else if (mGame.mPlayer.Event2SaveData != null)
			{
				Event2StageSaveData data = mGame.mPlayer.Event2SaveData.StageData[ mGame.mPlayer.Event2SaveData.LastPlayPage ][ mGame.mPlayer.Event2SaveData.LastPlayLevel ];
				if (data != null)
				{
					iGotStars = data.Star;
				}
			}
			else if (mGame.mPlayer.Event3SaveData != null)
			{
				Event3StageSaveData data = mGame.mPlayer.Event3SaveData.StageData[ mGame.mPlayer.Event3SaveData.LastPlayMapIndex ][ mGame.mPlayer.Event3SaveData.LastPlayStageIndex ];
				if (data != null)
				{
					iGotStars = data.Star;
				}
			}
			else if (mGame.mPlayer.Event4SaveData != null)
			{
				// Event4 data only logs an error, which leaves the star count at 0.
				JALTAROLog.E( "LevelInfoDialog Error!! Event4(MultiPlay) " );
			}
			else if (mGame.mPlayer.Event5SaveData != null)
			{
				Event5CellSaveData data = mGame.mPlayer.Event5SaveData.StageData[ mGame.mPlayer.Event5SaveData.LastPlayPage ][ mGame.mPlayer.Event5SaveData.LastPlayLevel ];
				if (data != null)
				{
					iGotStars = data.Star;
				}
			}
			else if (mGame.mPlayer.Event6SaveData != null)
			{
				Event6SaveData data = mGame.mPlayer.Event6SaveData;
				if (data != null)
				{
					Event6SaveData.StageSaveData event6Data = data.GetStageSaveData (mGame.mPlayer.Event6SaveData.LastPlayRoomID, mGame.mPlayer.Event6SaveData.LastPlayStageIndex);
					// Reads Star directly from the value GetStageSaveData returns, without a null
					// check.
					iGotStars = event6Data.Star;
				}
			}
		}
		else
		{
			PlayerStageData data;
			// Returns false when the stage has no record, for example on a first play, and the
			// star count stays 0.
			if (mGame.mPlayer.GetStageData( iStage, out data ))
			{
				iGotStars = data.GotStars;
			}
		}
        
		JALTAROImage atlasFilter = SDGraphics.LoadImage(Res.IMAGE.FADE);
		
		// A full-screen tinted sprite drawn at the dialog's base depth, below everything else in
		// the dialog.
		UISprite sp = Util.CreateSprite( "Filter", this.gameObject, atlasFilter );
		Util.SetSpriteInfo(sp, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
		sp.type = UIBasicSprite.Type.Sliced;
		sp.SetDimensions( (int)3000, (int)3000 );		// ブラックアウトすると非常に重いので暫定的にサイズを縮めておく
		sp.color = new Color( 0.0f, 0.0f, 0.0f, mDarkFilter ? 0.35f : 0.0f );
        // The collider is added even when alpha is 0, so the filter still catches touches and they
        // never reach widgets behind the dialog.
        NGUITools.AddWidgetCollider(sp.gameObject);
		
		bool bPlayableLevel = false;
		// プレイ可能状態に無い場合はすべてのブースター状態を灰色でOFFにする
		// チュートリアル以降すべてのブースターを使用できるため初期（バリケードなし）状態ではOFFにする
		if( mGame.mPlayer.PlayableMaxLevel > 6 )
		{
			// Levels count as playable for boosters only once PlayableMaxLevel is above 6.
			// OnBoosterPushed repeats the same threshold, so the two places have to agree.
			bPlayableLevel = true;
		}
		// 使用不可にしているチュートリアル中ステージ
		mTutorialStage = false;
		Def.TUTORIAL_INDEX tutorialIndex;
		Def.TutorialStartData tutorialStartData = Def.GetTutorialStartData( iStage, out tutorialIndex );
		// A stage is locked for boosters only if it has tutorial data, that data has checkBooster
		// set, and mTutorial reports that tutorial as started.
		if( tutorialIndex != Def.TUTORIAL_INDEX.NONE
		&& tutorialStartData.checkBooster
		&& mGame.mTutorial.IsTutorialStart(tutorialIndex) )
		{
			mTutorialStage = true;
		}
		// イベントのデイリーチュートリアルが完了していないならalways強制チュートリアル扱い
		if (mGame.mDungeonEventMode && !mGame.mPlayer.Event5SaveData.IsTutorialCompleted(Event5SaveData.TUTORIAL_INDEX.INPUZZLECOOKIE)) {
			// Takes the first root stage of floor 0 in dungeon map 0 and reads its NoticeStageNo.
			// Only a stage whose number equals that value is treated as a tutorial stage.
			List< int > iOnRootStageIndex = mGame.mEventInfo.DungeonMap[ 0 ].GetOnRootStageIndex( 0 );
			int nNoticeStageNo = mGame.mEventInfo.DungeonMapInfo[ 0 ].StageLevelList[ iOnRootStageIndex[ 0 ] ].NoticeStageNo;	// [ダンジョンマップ](0) → [フロア](0) → ルートステージ
			if( iStage == nNoticeStageNo ) {	// 指定ステージ
				mTutorialStage = true;
			}
		}
		
		// ラリーイベントのrally_00チュートリアル中ならブースター使用不可にする
		if( mGame.IsRallyTutorialInPuzzle( iStage ) ) {
			mTutorialStage = true;
		}
		
		// メンションイベントのチュートリアル中ならブースター使用不可にする
		if( mGame.IsMansionTutorialInPuzzle( iStage ) ) {
			mTutorialStage = true;
		}

		// The same condition that greys out the booster buttons is passed to the free booster
		// initialisation.
		mFreeBooster.Init ( !bPlayableLevel || mTutorialStage );
		// The game keeps the free booster expiration date for the coming play. The cancel and skip
		// paths set it back to UnitTimeEpoch.
		mGame.mDailyPreBoosterExpirationDate = mFreeBooster.ExpirationDate;
		
		if (!bPlayableLevel || mTutorialStage) {
			// The recommendation is turned off on stages where boosters cannot be used, which also
			// prevents the 90 frame offset below.
			mRecommendBooster = false;
		}
		
		// よくわからないが予防的に
		ResetFreeBooster ();

		JALTAROImage atlasHUD = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlasLocalizedHUD = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage atlasAnimationHUD = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		UIFont font = SDGraphics.LoadFont();

		
		// Dialog Frame
		DIALOG_STYLE style = DIALOG_STYLE.TITLED;
		// In event mode the title is the event name plus the display stage number, using the
		// multiline style. Otherwise the title is the special title if one is set, or the
		// localized level label plus the number.
		string strTitle = "";
		
		if (mGame.mEventMode)
		{
			strTitle = mGame.mEventName + mGame.mCurrentStage.DisplayStageNumber;
			style = DIALOG_STYLE.MULTILINE_TITLE;
		}
		else if (mbSpecialTitle)
		{
			strTitle = mSpecialTitle;
		}
		else
		{
			strTitle = Localization.Get("LevelInfo_Level") + mGame.mCurrentStage.DisplayStageNumber;
		}
		// The special-title flag forces the untitled frame even in event mode, where the event
		// text is still passed in as the title.
		if (mbSpecialTitle) {
			style = DIALOG_STYLE.NONTITLED;
		}
		
		// The vertical frame offset is 0 when centered and 170 otherwise. The recommendation
		// setting replaces either value with 90 to leave room for the animation.
		float offsetY = mDialogCenter ? 0 : 170;
		if (IsEnableRecommendBooster()) {
			offsetY = 90;
		}
		
		InitDialogFrame( DIALOG_SIZE.LARGE_TALL, style, strTitle, offsetY, "61" );
		if (mbSpecialTitle) {
			// With a special title, a separate title board sprite is drawn at the dialog origin,
			// above the filter and frame.
			mTitleBoard = Util.CreateSprite("TitleBoard", gameObject, atlasLocalizedHUD );
			Util.SetSpriteInfo(mTitleBoard, "174", mBaseDepth + 2, new Vector3( 0, 0, 0 ), Vector3.one, false);
		}

		// ルール説明
		string strRuleExplanationInfo0 = "";
		string strRuleExplanationImg0 = "";
		GetWinConditionDesc( out strRuleExplanationInfo0, out strRuleExplanationImg0 );

		float ruleX = 0f;
		// The rule sheet is bottom-pivoted at y -412. The brown strip below is top-pivoted 15
		// units above the sheet's top edge, so its position depends on the sheet sprite's height.
		float ruleY = -412f;
		UISprite ruleSheet = Util.CreateSprite("RuleSheet", gameObject, atlasHUDRule );
		Util.SetSpriteInfo(ruleSheet, "8", mBaseDepth + 2, new Vector3( ruleX, ruleY, 0 ), Vector3.one, false, UIWidget.Pivot.Bottom);
		float ruleSheetHeight = ruleSheet.height;

		sp = Util.CreateSprite("RuleSheet_Brown", gameObject, atlasHUDRule );
		Util.SetSpriteInfo(sp, "9", mBaseDepth + 3, new Vector3( ruleX, ruleY + ruleSheetHeight + 15, 0 ), Vector3.one, false, UIWidget.Pivot.Top);

		UILabel descLabel = Util.CreateLabel("Desc", gameObject, font);
		Util.SetLabelInfo(descLabel, strRuleExplanationInfo0, mBaseDepth + 4, new Vector3( ruleX, ruleY + 65, 0 ), 28, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(descLabel);
		// The description width follows the frame, 80 narrower. ShrinkContent scales long
		// localized text down to fit the 60-unit height instead of letting it overflow.
		descLabel.SetDimensions(mDialogFrame.width - 80, 60);
		descLabel.overflowMethod = UILabel.Overflow.ShrinkContent;

		if (mRuleData != null && mRuleData.Count >= 1) {
			// Parented to the rule sheet, so its (216, 116) position is relative to the sheet's
			// bottom-center pivot.
			UIImageButton ruleButton = Util.CreateJellyImageButton("ButtonRule", ruleSheet.gameObject, atlasAnimationHUD );
			Util.SetImageButtonInfo(ruleButton, "177", "177", "177", mBaseDepth + 5, new Vector3( 216f, 116f, 0 ), Vector3.one);
			Util.AddImageButtonMessage(ruleButton, gameObject, "OnRulePushed", UIButtonMessage.Trigger.OnClick);
			mRuleButton = ruleButton;
			mRuleButtonJelly = mRuleButton.GetComponent<JellyImageButton>();
		}

		sp = Util.CreateSprite("RulePic", gameObject, atlasHUDRule );
		Util.SetSpriteInfo(sp, strRuleExplanationImg0, mBaseDepth + 4, new Vector3( ruleX, ruleY + ruleSheetHeight - 20, 0 ), Vector3.one, false, UIWidget.Pivot.Bottom);
		// The rule picture is forced to width 490, and its height is scaled from the sprite's own
		// height by the constant factor.
		sp.SetDimensions(490, (int)(0.81666666f * sp.height));

		
		// Stars
		float br = 0f;
		float by = -420f;
		// The star board and stars are not shown in dungeon or special stage event modes. Each
		// star is added when the count passes its threshold; for example, 2 stars draws Star1 and
		// Star2 but not Star3.
		if( !mGame.mDungeonEventMode && !mGame.mSpecialStageEventMode )
		{
			sp = Util.CreateSprite( "StarBoard", gameObject, atlasHUD );
			Util.SetSpriteInfo(sp, "66", mBaseDepth + 3, new Vector3( br, by, 0 ), Vector3.one, false);
			if( iGotStars > 0)
			{
				sp = Util.CreateSprite( "Star1", gameObject, atlasHUD );
				Util.SetSpriteInfo(sp, "18", mBaseDepth + 4, new Vector3( br-86, by-3, 0 ), Vector3.one, false);
			}
			if( iGotStars > 1)
			{
				sp = Util.CreateSprite( "Star2", gameObject, atlasHUD );
				Util.SetSpriteInfo(sp, "18", mBaseDepth + 4, new Vector3( br+3, by-4, 0 ), Vector3.one, false);						
			}
			if( iGotStars > 2)
			{
				sp = Util.CreateSprite( "Star3", gameObject, atlasHUD );
				Util.SetSpriteInfo(sp, "18", mBaseDepth + 4, new Vector3( br+92, by-3, 0 ), Vector3.one, false);						
			}	
		}

		// Play Button
		UIImageButton downButton = Util.CreateJellyImageButton("ButtonPlay", this.gameObject, atlasLocalizedHUD );
		// The play button sits 60 units below the frame's bottom edge. Several other elements use
		// the frame height in the same way, so changing the frame size moves them all.
		Util.SetImageButtonInfo(downButton, "3", "3", "3", mBaseDepth + 3, new Vector3( 0, - mDialogFrame.height - 60, 0), Vector3.one);
		Util.AddImageButtonMessage(downButton, gameObject, "OnPlayPushed", UIButtonMessage.Trigger.OnClick);
		// Kept so that the recommendation flow can disable and re-enable the play button.
		mPlayButtonJelly = downButton.gameObject.GetComponent<JellyImageButton>();
		
		// Both infinite-life sprites are drawn at the same point to the right of the play button,
		// with the heart one depth above the cloud.
		if (mbInfiniteLife) {
			sp = Util.CreateSprite("InfiniteHeart", gameObject, atlasHUD);
			Util.SetSpriteInfo (sp, "408", mBaseDepth + 3, new Vector3(185, -mDialogFrame.height -55, 0), Vector3.one, false);

			sp = Util.CreateSprite("InfiniteCloud", gameObject, atlasHUD);
			Util.SetSpriteInfo (sp, "411", mBaseDepth + 2, new Vector3(185, -mDialogFrame.height -55, 0), Vector3.one, true);			
		}
		
		// ステージ飛ばし（解放指定されているときだけ）
		if( mbStageSkip && mGame.mDungeonEventMode ){
			JALTAROImage atlasEvent = SDGraphics.LoadImage (Res.IMAGE.EVENT);
			UIImageButton skipButton = Util.CreateJellyImageButton("ButtonSkip", gameObject, atlasEvent );
			Util.SetImageButtonInfo(skipButton, "124", "124", "124", mBaseDepth + 3, new Vector3( -210, - mDialogFrame.height - 60, 0), Vector3.one);
			Util.AddImageButtonMessage(skipButton, gameObject, "OnSkipPushed", UIButtonMessage.Trigger.OnClick);
		}

		// ラッキーブースターセット
		if (mGame.mMissionMansionEventMode) {
			// The lucky booster count or get button appears only in mission mansion event mode.
			// OnBuyBoosterClosed calls UpdateLuckyBoost again after a purchase.
			UpdateLuckyBoost();
		}
		
		// チケット飛ばし実装
		if (mbOnMapNormalStage
		&& mGame.mNomalMode
		&& bPlayableLevel
		&& mGame.mPlayer.PlayableMaxLevel == mGame.mCurrentStage.StageNumber){	// 初回のみ
			int levelNo = mGame.mCurrentStage.StageNumber;
			PlayerStageData data;
			bool bDone = mGame.mPlayer.GetStageData( levelNo, out data );
			// GetStageData returns false when the stage has no record, so the ticket skip button
			// appears only before the stage's first result is saved.
			if (bDone == false) {
				UIImageButton skipButton = Util.CreateJellyImageButton("ButtonSkip", gameObject, atlasAnimationHUD );
				Util.SetImageButtonInfo(skipButton, "199", "199", "199", mBaseDepth + 2, new Vector3( -210, - mDialogFrame.height - 60, 0), Vector3.one);
				Util.AddImageButtonMessage(skipButton, gameObject, "OnNomalStageSkipPushed", UIButtonMessage.Trigger.OnClick);

				sp = Util.CreateSprite( "OwnNumWaku", skipButton.gameObject, atlasLocalizedHUD);
				Util.SetSpriteInfo(sp, "176", mBaseDepth + 3, new Vector3( 0, -42, 0), Vector3.one, false);
				descLabel = Util.CreateLabel("skipNum", sp.gameObject, font);
				Util.SetLabelInfo(descLabel, strTitle, mBaseDepth + 4, new Vector3( 34, 0, 0), 20, 0, 0, UIWidget.Pivot.Center);
			    DialogBase.SetDialogLabelEffect(descLabel);
				descLabel.text = mGame.mPlayer.SkipTicket.ToString();
				descLabel.color = Color.white;
				mSkipButton = skipButton;
				mSkipButtonJelly = mSkipButton.GetComponent<JellyImageButton>();
			}
		}
		
		sp = Util.CreateSprite ("BoosterSheet", gameObject, atlasHUD);
		// The booster sheet is bottom-pivoted 86 units above the frame's bottom. Its position and
		// height are read back below and used as the origin for the heading, the divider and the
		// booster buttons.
		Util.SetSpriteInfo( sp, "389", mBaseDepth + 2, new Vector3(0.0f, -mDialogFrame.height+86, 0), Vector3.one, false);
		sp.pivot = UIWidget.Pivot.Bottom;
		sp.type = UIBasicSprite.Type.Sliced;
		// Sliced sprite sized to the frame width minus 50, 185 units tall.
		sp.SetDimensions( (int)mDialogFrame.width-50, 185 );
				
		float baseOffsetY = sp.gameObject.transform.localPosition.y;
		float baseHeight = sp.height;

		//! @brief ブースターを選択してください
		strRuleExplanationInfo0 = "";
		descLabel = Util.CreateLabel ("SelectBoosters", gameObject, font);
		Util.SetLabelInfo( descLabel, "", mBaseDepth + 3, new Vector3(0.0f, baseOffsetY + baseHeight-13, 0), 24, 0, 0, UIWidget.Pivot.Top);
		descLabel.spacingX = (int)(2);
		if( bPlayableLevel )
		{
			// The heading text changes with the playable threshold. Unplayable levels show the NG
			// variant, matching the greyed buttons.
			strRuleExplanationInfo0 = Util.MakeLText ("LevelInfo_SelectBoosters");
		}
		else
		{
			strRuleExplanationInfo0 = Util.MakeLText ("LevelInfo_SelectBoostersNG");
		}
		Util.SetLabelText( descLabel, strRuleExplanationInfo0 );
		DialogBase.SetDialogLabelEffect(descLabel);
		descLabel.SetDimensions((int)mDialogFrame.width-30, 30);
		descLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		descLabel.color = Color.white;
		
		
		sp = Util.CreateSprite( "BoosterLine", gameObject, atlasHUD );
		Util.SetSpriteInfo( sp, "390", mBaseDepth + 3, new Vector3(0.0f, baseOffsetY + baseHeight - 10 - 35, 0), Vector3.one, false);

		//***************************************************
		//
		// SYSTEM NUM
		//
		//***************************************************
		mNum[0]=-1;
		mNum[1]=-1;
		mNum[2]=-1;

		// Slots 0, 1 and 2 are laid out at x -150, 0 and 150, all 115 units below the sheet top.
		// Slots that the stage does not list get no button.
		if( GetBoosterSlot(0) != Def.BOOSTER_KIND.NONE ){
			// The last three out arguments fill the per-slot widget arrays that UpdateBoosterNum
			// and OnBoosterPushed use later.
			CreateBoosterButton( GetBoosterSlot(0), 0, -150, baseOffsetY+baseHeight-115, mGame.mUseBooster0, bPlayableLevel, atlasHUD, font, out mBoosterNumLabel[0], out mBoosterNumImage[0], out mBoosterCheck[0] );
		}
		if( GetBoosterSlot(1) != Def.BOOSTER_KIND.NONE ){
			CreateBoosterButton( GetBoosterSlot(1), 1, 0, baseOffsetY+baseHeight-115, mGame.mUseBooster1, bPlayableLevel, atlasHUD, font, out mBoosterNumLabel[1], out mBoosterNumImage[1], out mBoosterCheck[1] );
		}
		if( GetBoosterSlot(2) != Def.BOOSTER_KIND.NONE ){
			CreateBoosterButton( GetBoosterSlot(2), 2, 150, baseOffsetY+baseHeight-115, mGame.mUseBooster2, bPlayableLevel, atlasHUD, font, out mBoosterNumLabel[2], out mBoosterNumImage[2], out mBoosterCheck[2] );
		}
		
		// Corrects the counts CreateBoosterButton wrote, for example by subtracting one for a slot
		// that is already selected from an earlier visit.
		UpdateBoosterNum ();


		// Booster sale serect
		if( mGame.IsBeforeBoosterCampeign() 
		&& bPlayableLevel
		&& !mTutorialStage ){		// チュートリアル中は隠す
			// The sale animation appears only during a pre-booster campaign, on a playable level,
			// outside booster tutorials. It is placed at the sheet's top-left area.
			var image = Util.CreateUISsSprite("BoosterSaleAd", this.gameObject, Res.ANIMATION_INDEX.POFF_SALE_L, Vector3.zero, Vector3.one, mBaseDepth + 4 );
			image.transform.localPosition = new Vector3( -247.5f, baseOffsetY + baseHeight-8, 0 );
		}
		
		if (!mbDisableCancelButton) {
			// The handler name passed here is the method that back-key presses also reach through
			// OnBackKeyPress.
			UIImageButton cancelButton = CreateCancelButton("OnCancelPushed");
			mCancelButtonJelly = cancelButton.gameObject.GetComponent<JellyImageButton>();
		}

		// ブースター推薦
		if (IsEnableRecommendBooster()) {
			// ボタン非選択化
			if (mPlayButtonJelly != null) {
				mPlayButtonJelly.SetButtonEnable(false);
			}
	
			if (mSkipButtonJelly != null) {
				mSkipButtonJelly.SetButtonEnable(false);
			}
	
			if (mRuleButtonJelly != null) {
				mRuleButtonJelly.SetButtonEnable(false);
			}
	
			if (mCancelButtonJelly != null) {
				mCancelButtonJelly.SetButtonEnable(false);
			}
		}
	}

	/// <summary>
	/// Builds one booster slot button and returns its count widget and check sprite through the out
	/// parameters. Only one of numLabel and numImage is assigned; the other stays null. The
	/// tutorialEnd argument receives InitDisp's playable-level flag.
	/// </summary>
	public void CreateBoosterButton(Def.BOOSTER_KIND kind, int slot, float bsX, float bsY, bool useBooster, bool tutorialEnd, JALTAROImage atlas, UIFont font, out UILabel numLabel, out NumberImageString numImage, out UISprite checkSp )
	{
		numLabel = null;
		numImage = null;
		checkSp = null;
		
		string image = "0";


		string checkImage = "";
		// The check sprite shows whether the slot is already selected when the dialog opens.
		// OnBoosterPushed swaps between the same two names on each toggle.
		if( useBooster == true ) {
			checkImage = "392";
		} else {
			checkImage = "391";
		}
		
		image = GetButtonImage(kind, useBooster);
		
		// The name encodes the slot number. OnBoosterPushed recovers the slot by matching this
		// name, and OnBuyBoosterClosed finds the button with GameObject.Find, so all three places
		// must keep the same format.
		var btn = Util.CreateJellyImageButton("ButtonBooster"+slot, this.gameObject, atlas );
		Util.SetImageButtonInfo(btn, image, image, image, mBaseDepth + 3, new Vector3(bsX, bsY, 0), Vector3.one);
		var btn_jelly = btn.gameObject.GetComponent<JellyImageButton>();
		
		if (!tutorialEnd || mTutorialStage)
		{
			// Disabled buttons still have their click message. OnBoosterPushed checks IsEnable to
			// show the explanation dialog instead of toggling.
			btn_jelly.SetButtonEnable( false );
		}
				
		// Every slot button routes to the same handler, which tells slots apart by the button
		// name.
		Util.AddImageButtonMessage(btn, this.gameObject, "OnBoosterPushed", UIButtonMessage.Trigger.OnClick);
		
		UISprite sp = Util.CreateSprite("Check", btn.gameObject, atlas);
		Util.SetSpriteInfo(sp, checkImage, mBaseDepth + 6, new Vector3(30, -20, 0), Vector3.one, false);

		checkSp = sp;

		//! @brief フリーブースター
		bool free = mFreeBooster.IsEnable( kind );
		// A free booster slot shows its remaining count as a tinted number image on the localized
		// atlas. Other slots show a text label with the owned count.
		if (free) {
			JALTAROImage atlasHud = SDGraphics.LoadImage( Res.IMAGE.LOCALIZEHUD );
			sp = Util.CreateSprite("NumBall", btn.gameObject, atlasHud);
			Util.SetSpriteInfo(sp, "190", mBaseDepth + 4, new Vector3(7, -31, 0), Vector3.one, false);

			numImage = Util.CreateGameObject("Num", btn.gameObject).AddComponent<NumberImageString>();
			numImage.Init(1, mFreeBooster.GetRemainNum( kind ), mBaseDepth + 5, 0.8f, UIWidget.Pivot.Center, true, false, 0);
			numImage.SetColor( new Color( 1.0f, 0.10196078f, 0.10196078f ) );
			numImage.transform.localPosition = new Vector3(58, -33, 0);
		}
		else {
			sp = Util.CreateSprite("NumBall", btn.gameObject, atlas);
			Util.SetSpriteInfo(sp, "259", mBaseDepth + 4, new Vector3(57, -32, 0), Vector3.one, false);

			numLabel = Util.CreateLabel("Num", btn.gameObject, font);
			Util.SetLabelInfo(numLabel, "", mBaseDepth + 5, new Vector3(57, -34, 0), 28, 0, 0, UIWidget.Pivot.Center);
			Util.SetLabelText( numLabel, ""+mGame.mPlayer.GetBoosterNum( kind ) );
	        DialogBase.SetDialogLabelEffect(numLabel);

			numLabel.color = Color.white;
		}
		
		//! @brief チュートリアル中であればブースターを選択しない
		if (!tutorialEnd || mTutorialStage)
		{
			sp.color = Color.gray;
			if (numImage != null)
			{
				numImage.SetColor( Color.gray );
			}
			if (numLabel != null)
			{
				numLabel.color = Color.gray;
			}
		}
	}

	/// <summary>
	/// Raises the open finished event.
	/// </summary>
	public override void OnOpenFinished()
	{
	}

	/// <summary>
	/// Raises the close start event.
	/// </summary>
	public virtual void OnCloseStart()
	{
		// Receives whatever mSelectItem holds when the close motion ends.
		if (mCloseStartCallback != null)
		{
			mCloseStartCallback(mSelectItem);
		}
	}
	/// <summary>
	/// Raises the close finished event.
	/// </summary>
	public override void OnCloseFinished()
	{
		// The owner's closed callback runs first. After that, any leftover confirm dialog and the
		// recommendation object are destroyed.
		if (mCallback != null)
		{
			mCallback(mSelectItem);
		}
		if (mConfirmDialog != null)
		{
			SDGraphics.SafeDestroy(mConfirmDialog.gameObject);
		}
		if (RecommendSnoopy != null) {
			Destroy (RecommendSnoopy);
		}
	}
    /// <summary>
    /// Raises the backkey press event.
    /// </summary>
    public override void OnBackKeyPress()
    {
		// With the cancel button disabled, the back key is ignored as well, so the dialog can only
		// leave through play or skip.
		if (mbDisableCancelButton) {
			return;
		}
        OnCancelPushed(null);
	}
	public bool IsButtonEnable( bool buyBoosterButton =false )
	{
		// The checks run in this order: busy, a child dialog (mState not MAIN), an open confirm
		// dialog, the external InvalidButtonPush flag, a booster toggle already handled this
		// frame, then the recommendation animation. The last check is skipped when
		// buyBoosterButton is true.
		if (GetBusy())
		{
			return false;
		}
		if (mState.GetStatus() != STATE.MAIN)
		{
			return false;
		}
		if (mConfirmDialog != null)
		{
			return false;
		}

		if (InvalidButtonPush) {
			return false;
		}

		if (mBoosterPushded) {
			return false;
		}
		
		if (!buyBoosterButton && mRecommendBoosterState) {
			return false;
		}
		
		return true;
	}

	public bool OnPlayPushed(GameObject go)
	{
		// Returns true only when play actually started. The false result covers both a rejected
		// press and the heart purchase path.
		if (!IsButtonEnable())
		{
			return false;
		}
		mGame.mPlayer.SetLastInfiniteLife(mbInfiniteLife);
		// A false result here sends the player to the heart purchase dialog, and the dialog stays
		// open.
		if (mGame.mPlayer.PushPlayStageButton())
		{
			// The counter is only incremented when the key already exists, so this code never
			// creates it.
			if( mbInfiniteLife && PlayerPrefs.HasKey("InfiniteLifePrevPlayCount") ) {
				var newVal = PlayerPrefs.GetInt("InfiniteLifePrevPlayCount") +1;
				PlayerPrefs.SetInt("InfiniteLifePrevPlayCount", newVal);
			}
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PLAY_BUTTON, -1, 1f);
			// mSelectItem is set before Close(), so both close callbacks receive PLAY.
			mSelectItem = LevelInfoDialog.SELECT_ITEM.PLAY;
			Close ();
			return true;	// 開始したらダイアログを閉じるので.
		}
		else
		{
			if (mBuyHeartDialog != null)
			{
				Destroy(mBuyHeartDialog.gameObject);
				mBuyHeartDialog = null;
			}
			// The heart dialog is parented next to this dialog, 10 depth levels above it. State
			// stays WAIT until OnHeartDialogClosed sets MAIN again.
			BuyHeartDialog dialog = Util.CreateGameObject("HeartDialog", transform.parent.gameObject).AddComponent< BuyHeartDialog >();
			dialog.SetBaseDepth(mBaseDepth + 10);
			dialog.Place = 2;
			dialog.SetClosedCallback( new BuyHeartDialog.OnDialogClosed( this.OnHeartDialogClosed ) );
			mBuyHeartDialog = dialog;
			FBRankingWindowAppear(false, "LID_BuyHeartDialog", true);
			mState.Reset(STATE.WAIT, true);
		}
		
		return false;
	}


	/// <summary>
	/// Raises the cancel pushed event.
	/// </summary>
	/// <param name="go">Go.</param>
	public virtual void OnCancelPushed(GameObject go = null)
	{
		// Back-key presses also pass through this guard, so they are ignored while a child dialog
		// or animation blocks input.
		if (!IsButtonEnable())
		{
			return;
		}
		
		//! @brief choose booster resets
		mGame.mUseBooster0 = false;
		mGame.mUseBooster1 = false;
		mGame.mUseBooster2 = false;
		
		mGame.mDailyPreBoosterExpirationDate = DateTimeUtil.UnitTimeEpoch;		//	デイリーブースターとして使用したフラグを戻しておく
		mGame.mFreeBooster0 = false;
		mGame.mFreeBooster1 = false;
		mGame.mFreeBooster2 = false;

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
		// CANCEL reaches both close callbacks.
		mSelectItem = LevelInfoDialog.SELECT_ITEM.CANCEL;
		Close();
	}

	/// <summary>
	/// Raises the skip pushed event.
	/// </summary>
	/// <param name="go">Go.</param>
	public virtual void OnSkipPushed(GameObject go)
	{
		if (!IsButtonEnable())
		{
			return;
		}

		// Opens the skip confirmation. OnConfirmDispHeartClose handles the answer and requires
		// mState to still be WAIT.
		CreateConfirmDispHeartDialog ();
		
		mState.Reset (STATE.WAIT, true);
		FBRankingWindowAppear(false, "LID_ConfirmDispHeartDialog", true);
	}
	
	public void OnRulePushed(GameObject go)
	{
		if (!IsButtonEnable())
		{
			return;
		}

		// The ranking window is hidden under the key LID_RuleDialog. The rule dialog's close
		// delegate shows it again with the same key, then sets mState back to MAIN.
		FBRankingWindowAppear(false, "LID_RuleDialog", true);

		LevelRuleDialog ruleDialog = Util.CreateGameObject("RuleDialog", transform.parent.gameObject).AddComponent< LevelRuleDialog >();
		ruleDialog.Init(mRuleData, mBaseDepth + 20, delegate(){
			FBRankingWindowAppear(true, "LID_RuleDialog", true);
			mState.Reset(STATE.MAIN, true);
		});
		mState.Reset(STATE.WAIT, true);
	}
	
	/// <summary>
	/// Raises the skip pushed event.
	/// </summary>
	/// <param name="go">Go.</param>
	public void OnNomalStageSkipPushed(GameObject go)
	{
		if (!IsButtonEnable())
		{
			return;
		}
		
		string strTitle;
		string strMessage;
		
		// Three outcomes. On a booster tutorial stage, or when the player has no tickets, a
		// CLOSE_ONLY notice appears; it blocks input through mConfirmDialog without entering WAIT.
		// Otherwise a YES/NO confirmation appears, and while it is open mState is WAIT.
		if (mTutorialStage)
		{
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", transform.parent.gameObject).AddComponent<ConfirmDialog>();
			strTitle = Localization.Get ("LevelInfo_CantBooster_Tut_title");
			strMessage = Localization.Get ("LevelInfo_CantBooster_Tut_level_text");
			mConfirmDialog.Init( strTitle, strMessage, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
			mConfirmDialog.SetOffsetMessageY( -20 );
			mConfirmDialog.SetClosedCallback( new ConfirmDialog.OnDialogClosed( this.OnConfirmDialogClosed ) );
			mConfirmDialog.SetBaseDepth(mBaseDepth + 50);
			FBRankingWindowAppear(false, "LID_ConfirmDialog", true);
		}
		else if (mGame.mPlayer.SkipTicket <= 0) {
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", transform.parent.gameObject).AddComponent<ConfirmDialog>();
			strTitle = Localization.Get( "SkipTicketNoUse_Confirm_Title" );
			strMessage = Localization.Get( "SkipTicketNoUse_Confirm_Message" );
			mConfirmDialog.Init( strTitle, strMessage, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true );
			mConfirmDialog.SetOffsetMessageY( -20 );
			mConfirmDialog.SetClosedCallback( new ConfirmDialog.OnDialogClosed( this.OnConfirmDialogClosed ) );
			mConfirmDialog.SetBaseDepth(mBaseDepth + 50);
			FBRankingWindowAppear(false, "LID_ConfirmDialog", true);
		}
		else {
			strTitle = Localization.Get( "SkipTicketUse_Confirm_Title" );
			strMessage = Localization.Get( "SkipTicketUse_Confirm_Message" );

			var parent = gameObject.transform.parent.gameObject;
			var dialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
			dialog.Init( strTitle, strMessage, ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true );
			// YES clears the booster choices the same way cancel does and closes with SKIP. Any
			// other answer sets mState back to MAIN and shows the ranking window again.
			dialog.SetClosedCallback( new ConfirmDialog.OnDialogClosed( (i)=>{
				if (i == ConfirmDialog.SELECT_ITEM.YES) {
					//! @brief choose booster resets
					mGame.mUseBooster0 = false;
					mGame.mUseBooster1 = false;
					mGame.mUseBooster2 = false;
					
					mGame.mDailyPreBoosterExpirationDate = DateTimeUtil.UnitTimeEpoch;		//	デイリーブースターとして使用したフラグを戻しておく
					mGame.mFreeBooster0 = false;
					mGame.mFreeBooster1 = false;
					mGame.mFreeBooster2 = false;
			
					mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
					mSelectItem = LevelInfoDialog.SELECT_ITEM.SKIP;
					Close();
				}
				else {
					mState.Reset(STATE.MAIN, true);
					// Shows the ranking window again with the same key that was used to hide it
					// below.
					FBRankingWindowAppear(true, "LID_ConfirmDispHeartDialog", false);
				}
			} ) );
			dialog.SetBaseDepth(mBaseDepth + 20);
			FBRankingWindowAppear(false, "LID_ConfirmDispHeartDialog", true);
			mState.Reset(STATE.WAIT, true);
		}
	}

	private void CreateConfirmDispHeartDialog() {
		// The dialog text depends on whether infinite life is active, and the same flag is copied
		// to the dialog.
		var dialog = Util.CreateGameObject ("ConfirmDialog", transform.parent.gameObject).AddComponent<ConfirmDispHeartDialog> ();
		
		if (!mbInfiniteLife) {
			dialog.Init( Localization.Get ("LevelInfo_Skip_Title"), Localization.Get ("LevelInfo_Skip_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
		} else {
			dialog.Init( Localization.Get ("LevelInfo_Skip_Title"), Localization.Get ("LevelInfo_Skip_DescInfiniteHeart"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
		}
		dialog.InfiniteLife = mbInfiniteLife;
		
		dialog.SetClosedCallback( new ConfirmDialog.OnDialogClosed( this.OnConfirmDispHeartClose ) );
		dialog.SetBaseDepth(mBaseDepth + 50);
	}

	public void OnConfirmDispHeartClose( ConfirmDialog.SELECT_ITEM item )
	{
		// Ignores answers that arrive while the dialog is not waiting on this confirmation, for
		// example after a state reset from elsewhere.
		if (mState.GetStatus() != STATE.WAIT)
		{
			return;
		}
		if (item == ConfirmDialog.SELECT_ITEM.YES)
		{
			// With no lives and no infinite life, a skip goes through heart purchase instead.
			// Cancelling the purchase reopens the skip confirmation. Any other purchase result
			// sets mState back to MAIN without skipping.
			if (mGame.mPlayer.LifeCount < 1 && !mbInfiniteLife) {
				BuyHeartDialog dialog = Util.CreateGameObject("HeartDialog", this.gameObject.transform.parent.gameObject).AddComponent< BuyHeartDialog >();
				dialog.SetBaseDepth(mBaseDepth + 50);
				dialog.Place = 9;
				dialog.SetClosedCallback( delegate(BuyHeartDialog.SELECT_ITEM heart_item){
					if (mState.GetStatus() != STATE.WAIT)
					{
						return;
					}
					if (heart_item == BuyHeartDialog.SELECT_ITEM.CANCEL)
					{
						CreateConfirmDispHeartDialog();
						mState.Reset(STATE.WAIT, true);
					}else{
						FBRankingWindowAppear(true, "LID_ConfirmDispHeartDialog", false);
						mState.Reset(STATE.MAIN, true);
					}
				} );
				return;
			} else {
				//! @brief choose booster resets
				mGame.mUseBooster0 = false;
				mGame.mUseBooster1 = false;
				mGame.mUseBooster2 = false;
				
				mGame.mDailyPreBoosterExpirationDate = DateTimeUtil.UnitTimeEpoch;		//	デイリーブースターとして使用したフラグを戻しておく
				mGame.mFreeBooster0 = false;
				mGame.mFreeBooster1 = false;
				mGame.mFreeBooster2 = false;
				
				// The skip callback runs before Close(), so the owner hears about the skip before
				// either close callback.
				if (mSkipedCallback != null) {
					mSkipedCallback();
				}
				
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
				mSelectItem = LevelInfoDialog.SELECT_ITEM.SKIP;
				Close();
			}
		}
		else
		{
			mState.Reset (STATE.MAIN, true);
			FBRankingWindowAppear(true, "LID_ConfirmDispHeartDialog", false);
		}
	}

	/// <summary>
	/// Raises the booster pushed event.
	/// </summary>
	/// <param name="go">Go.</param>
	public void OnBoosterPushed(GameObject go)
	{
		// Passes true so that booster toggles still work during the recommendation animation.
		if (!IsButtonEnable(true))
		{
			return;
		}

		// A disabled button shows an explanation dialog and replaces any confirm dialog already
		// open. The text depends on whether the level is below the playable threshold or is a
		// tutorial stage.
		if (!go.GetComponent<JellyImageButton>().IsEnable())
		{
			if (mConfirmDialog != null)
			{
				SDGraphics.SafeDestroy(mConfirmDialog.gameObject);
			}

			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", transform.parent.gameObject).AddComponent<ConfirmDialog>();
			string strTitle = "";
			string strMessage = "";
			
			// プレイ可能状態に無い場合はすべてのブースター状態を灰色でONにしているのでステージレベルで完了状態に無いメッセージに変更する 初プレイ中場合はTut02に変える
			bool bPlayableLevel = false;
			if( mGame.mPlayer.PlayableMaxLevel > 6 )
			{
				bPlayableLevel = true;
			}
			
			if( bPlayableLevel == true ) {
				strTitle = Localization.Get ("LevelInfo_CantBooster_Tut_title");
				strMessage = Localization.Get ("LevelInfo_CantBooster_Tut_level_text");
			} else {
				strTitle = Localization.Get ("LevelInfo_CantBooster_Tut_title");
				strMessage = Localization.Get ("LevelInfo_CantBooster_Tut_text");
			}
			mConfirmDialog.Init( strTitle, strMessage, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
			mConfirmDialog.SetClosedCallback( new ConfirmDialog.OnDialogClosed( this.OnConfirmDialogClosed ) );
			mConfirmDialog.SetBaseDepth( mBaseDepth + 50 );
			FBRankingWindowAppear(false, "LID_ConfirmDialog", true);
			return;
		}
		
		// The slot defaults to 0 when the name matches none of ButtonBooster0 to
		// ButtonBooster(max-1).
		int slot=0;
		for (int i=0;i < Constants.USE_BOOSTER_MAX;i++)
		{
			if (go.name.Equals("ButtonBooster"+i))
			{
				slot = i;
				break;
			}
		}
		
		// When no free booster is available and the player owns none of this kind, a purchase
		// dialog opens instead of toggling. OnBuyBoosterClosed then re-presses the button if the
		// purchase succeeds.
		if (!mFreeBooster.IsEnable( GetBoosterSlot(slot) ) && mGame.mPlayer.GetBoosterNum( GetBoosterSlot(slot) ) == 0)
		{
			BuyBoosterDialog dialog = Util.CreateGameObject("BuyBoosterDialog", transform.parent.gameObject).AddComponent< BuyBoosterDialog >();
			dialog.Place = 0;
			dialog.SetBaseDepth(mBaseDepth + 10);
			dialog.Init( GetBoosterSlot(slot), false);
			dialog.SetClosedCallback( new BuyBoosterDialog.OnDialogClosed( this.OnBuyBoosterClosed ) );
			mState.Reset(STATE.WAIT, true);
			FBRankingWindowAppear(false, "LID_BuyBoosterDialog", true);
		}
		else
		{
			// Toggles the slot. The free booster flag follows the selection only when a free
			// booster is enabled for this kind. The button sprite and check mark are redrawn from
			// the new state.
			if (!mGame.IsUseBooster(slot))
			{
				mGame.SetUseBooster(slot, true);
				if( mFreeBooster.IsEnable( GetBoosterSlot(slot) ) ){
					mGame.SetUseFreeBooster(slot, true);
				}
				var s = GetButtonImage(GetBoosterSlot(slot), mGame.IsUseBooster(slot));
				Util.SetImageButtonGpathic(go.GetComponent< UIImageButton >(), s, s, s);
				Util.SetSpriteImageName(mBoosterCheck[slot], "392", Vector3.one, false);
			}
			else
			{
				mGame.SetUseBooster(slot, false);
				if( mFreeBooster.IsEnable( GetBoosterSlot(slot) ) ){
					mGame.SetUseFreeBooster(slot, false);
				}
				var s = GetButtonImage(GetBoosterSlot(slot), mGame.IsUseBooster(slot));
				Util.SetImageButtonGpathic(go.GetComponent< UIImageButton >(), s, s, s);
				Util.SetSpriteImageName(mBoosterCheck[slot], "391", Vector3.one, false);
			}
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CHECK_BOOSTER, -1, 1f);
		}
		
		// Blocks further presses until the next non-busy Update clears the flag.
		mBoosterPushded = true;
	}
	public void OnBuyBoosterClosed(BuyBoosterDialog.SELECT_ITEM i, Def.BOOSTER_KIND kind)
	{
		// State returns to MAIN first. On BUY, the matching slot button is re-pressed so that the
		// booster just bought becomes selected. The first slot whose kind matches wins.
		mState.Reset(STATE.MAIN, true);
		if( i == BuyBoosterDialog.SELECT_ITEM.BUY )
		{	//	buy booster is back to call busterpushed
			if (kind == GetBoosterSlot(0))
			{
				OnBoosterPushed( UnityEngine.GameObject.Find("ButtonBooster0") );
			}
			else if (kind == GetBoosterSlot(1))
			{
				OnBoosterPushed( UnityEngine.GameObject.Find("ButtonBooster1") );
			}
			else if (kind == GetBoosterSlot(2))
			{
				OnBoosterPushed( UnityEngine.GameObject.Find("ButtonBooster2") );
			}
			else if (kind == Def.BOOSTER_KIND.EV6_REQUESTUP)
			{
				// The lucky booster is not a slot booster, so a purchase rebuilds its count
				// display instead of toggling a button.
				UpdateLuckyBoost();
			}
		}
		FBRankingWindowAppear(true, "LID_BuyBoosterDialog", false);
	}

	/// <summary>
	/// Raises the heart dialog closed event.
	/// </summary>
	/// <param name="i">The index.</param>
	public void OnHeartDialogClosed(BuyHeartDialog.SELECT_ITEM i)
	{
		// Clearing the field lets the next failed play create a new heart dialog without
		// destroying anything.
		mBuyHeartDialog = null;
		FBRankingWindowAppear(true, "LID_BuyHeartDialog", false);
		mState.Reset(STATE.MAIN, true);
	}

	/// <summary>
	/// Raises the confirm dialog closed event.
	/// </summary>
	/// <param name="i">The index.</param>
	public void OnConfirmDialogClosed(ConfirmDialog.SELECT_ITEM i)
	{
		// mState is not changed here. The notices that use this callback never set WAIT; they
		// block input only through mConfirmDialog.
		mConfirmDialog = null;
		FBRankingWindowAppear(true, "LID_ConfirmDialog", false);
	}
	
	//**************************************************
	// Callback settings.
	//**************************************************
	/// <summary>
	/// Sets the close start callback.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void SetCloseStartCallback(OnDialogClosed callback)
	{
		// Replaces any earlier callback; only one listener is kept per event.
		mCloseStartCallback = callback;
	}
	/// <summary>
	/// Sets the closed callback.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void SetClosedCallback(OnDialogClosed callback)
	{
		// Invoked from OnCloseFinished with the stored selection.
		mCallback = callback;
	}
	/// <summary>
	/// Sets the close skip callback.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void SetLevelSkipedCallback(OnLevelSkipedClosed callback)
	{
		// Only the confirmed skip in OnConfirmDispHeartClose invokes this.
		mSkipedCallback = callback;
	}

	/// <summary>
	/// ボタンを無反応にするかどうか
	/// </summary>
	/// <param name="_enable"></param>
	public void SetInputEnabled( bool _enable ){
		// Lets outside code block or allow input by switching mState. Any child dialog callback
		// that resets to MAIN will re-enable input.
		if (_enable) {
			mState.Reset (STATE.MAIN, true);
		} else {
			mState.Reset (STATE.WAIT, true);
		}
	}

	/// <summary>
	/// Facebookランキング窓ON/OFF
	/// </summary>
	/// <param name="_appear">true:ON, false:OFF</param>
	/// <param name="_force">強制フラグ</param>
	public void FBRankingWindowAppear( bool _appear, string _key, bool _force )
	{
		// Acts only when the current game state is the map state. Each call also caches that map
		// state in mGameStateMap. The key and force arguments go straight through to
		// SocialRankingAppear or SocialRankingDisappear.
		if (mGameStateMain != null && mGameStateMain.mGameState is GameStateMap) {
			mGameStateMap = (GameStateMap)mGameStateMain.mGameState;
			if (_appear) {
				mGameStateMap.SocialRankingAppear( _key, _force );
			} else {
				mGameStateMap.SocialRankingDisappear( _key, _force );
			}
		}
	}

	/// <summary>
	/// 通常進行画面以外でFBログインできないよう
	/// </summary>
	/// <returns></returns>
	public bool CanFBLogin()
	{
		// Login is allowed only under the same busy and MAIN conditions that IsButtonEnable uses
		// as its first two checks.
		if( GetBusy () ) {
			return false;
		}
		if( mState.GetStatus () != STATE.MAIN ) {
			return false;
		}
		return true;
	}


	//------------------------------------------------------------------
	// ブースター用
	//------------------------------------------------------------------
	/// <summary>
	/// ボタンイメージのチェックチェンジ条件を入れる
	/// </summary>
	private string GetButtonImage( Def.BOOSTER_KIND kind, bool useBooster )
	{
		// Returns the sprite name for the selected or unselected look of WAVE, BOMB and RAINBOW.
		// Any other kind falls back to "0".
		string image = "0";		
			switch(kind)
			{
			case Def.BOOSTER_KIND.WAVE:
				if(useBooster == true){
					image = "41";
				}else{
					image = "40";
				}
				break;
			case Def.BOOSTER_KIND.BOMB:
				if(useBooster == true){
					image = "37";
				}else{
					image = "36";
				}
				break;
			case Def.BOOSTER_KIND.RAINBOW:
				if(useBooster == true){
					image = "39";
				}else{
					image = "38";
				}
				break;
			}
		
		
		return	image;
	}
	
	
	/// <summary>
	/// slot対応
	/// </summary>
	protected Def.BOOSTER_KIND GetBoosterSlot( int index )
	{
		// Maps a slot index to the current stage's booster list. Indexes past the end of the list
		// return NONE, which leaves that slot without a button.
		if (mGame.mCurrentStage.PrePazzleBoosterSlots.Count > index) {
			return mGame.mCurrentStage.PrePazzleBoosterSlots [index];
		} else {
			return Def.BOOSTER_KIND.NONE;
		}
	}
	
	// 特殊なタイトルを設定する
	public void SetSpecialTitle(string title)
	{
		// Sets both fields. InitDisp uses them when building the frame, so call this before
		// Start's coroutine reaches InitDisp.
		mSpecialTitle   = title;
		mbSpecialTitle  = true;
	}

	// チュートリアルのインデックスを入れておく
	public void SetTutorialIndex(Def.TUTORIAL_INDEX index)
	{
		// Duplicates are allowed. Each appended entry is handled once by TutorialStart.
		mTutorialIndex.Add(index);
	}

	/// <summary>
	/// チュートリアル開始チェック
	/// </summary>
	public void StartTutorialCheck()
	{
		// まだチュートリアルチケットを使ったか確認
		if(!mGame.mPlayer.IsTutorialCompleted (Def.TUTORIAL_INDEX.SKIPTICKET_0) &&
			 mGame.mPlayer.SkipTicket > 0)
		{
			// スキップチケットが一枚以上あったら
			SetTutorialIndex(Def.TUTORIAL_INDEX.SKIPTICKET_0);
			return;
		}
	}

	/// <summary>
	/// チュートリアル開始
	/// </summary>
	protected bool TutorialStart()
	{
		// Shows the front tutorial and reports whether anything appeared. Only rule tutorials,
		// which need mRuleButton, and SKIPTICKET_0, which needs mSkipButton, can be shown. Any
		// other index, or a missing button, returns false after the entry has already been
		// removed.
		if ( mTutorialIndex == null || mTutorialIndex.Count <= 0)
		{
			// 無かったら何もしない
			return false;
		}

		// 先頭を表示
		Def.TUTORIAL_INDEX index = mTutorialIndex[0];

		// 表示する要素は削除しておく
		mTutorialIndex.RemoveAt(0);

		if( index == Def.TUTORIAL_INDEX.PUZZLE_RULE || index == Def.TUTORIAL_INDEX.EV_PUZZLE_RULE)
		{
			// ルールボタンが取得できているかどうか
			if(mRuleButton != null)
			{
				float offsetY = 0;
				// Trial mountain and planet tour modes move the rule tutorial message 240 units
				// down.
				if (mGame.mTrialMountainMode  || mGame.mPlanetTourEventMode) {
					offsetY = -240;
				}
				TutorialStartSub_Message( index, offsetY );
				// 矢印を表示する
				mGame.mTutorial.SetTutorialArrow(mRuleButton.transform.parent.gameObject, mRuleButton.gameObject, false);
				return true;
			}
		}
		else if(index == Def.TUTORIAL_INDEX.SKIPTICKET_0)
		{
			// スキップボタンが取得できているかどうか
			if(mSkipButton != null)
			{
				TutorialStartSub_Message( index );
				// 矢印を表示する
				mGame.mTutorial.SetTutorialArrow(mSkipButton.transform.parent.gameObject, mSkipButton.gameObject, true);
				return true;
			}
		}
		return false;
	}

	// チュートリアルのメッセージを表示
	protected void TutorialStartSub_Message(Def.TUTORIAL_INDEX index, float messageOffset = 0.0f)
	{
		// チュートリアルメッセージ表示
		TutorialMessageDialog dialog = Util.CreateGameObject("TutMessageDialog", this.gameObject.transform.parent.gameObject).AddComponent<TutorialMessageDialog>();
		// The message y position is 120 plus the caller's offset plus the table's dialogOfsY. The
		// skip and next settings come from the same table entry. For example, a rule tutorial in
		// trial mountain mode with a table offset of 0 is placed at y -120.
		dialog.Init(index, 120.0f + messageOffset + Def.TUTORIAL_START_DATA[(int)index].dialogOfsY, -90.0f, Def.TUTORIAL_START_DATA[(int)index].showSkip, Def.TUTORIAL_START_DATA[(int)index].isNext(), false);
		dialog.SetBaseDepth(mBaseDepth + 10);
		dialog.SetClosedCallback( new TutorialMessageDialog.OnDialogClosed( this.OnTutorialFinished ) );		
	}

	/// <summary>
	/// Marks the tutorial complete, and lets a skip choose a different index. If the table names a
	/// next index, that message is shown at once. Otherwise the queue is tried; once it is empty,
	/// the game is saved and the dialog returns to MAIN.
	/// </summary>
	public void OnTutorialFinished(Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem)
	{
		// チュートリアルのデータ更新
		mGame.mTutorial.TutorialComplete(index);
		if( selectItem == TutorialMessageDialog.SELECT_ITEM.SKIP )
		{
			// スキップだったら
			index = mGame.mTutorial.TutorialSkip(index);
		}

		// もっと表示する場合があるかも知れないので続ける
		if(Def.TUTORIAL_START_DATA[(int)index].nextIndex == Def.TUTORIAL_INDEX.NONE)
		{
			// 次が無かったら
			if(!TutorialStart())
			{
				mGame.Save ();
				mBaseState.Change (BASE_STATE.MAIN);
			}
		}
		else
		{
			TutorialStartSub_Message(Def.TUTORIAL_START_DATA[(int)index].nextIndex);
		}


	}
	
	/// <summary>
	/// ブースター使用推奨表示処理
	/// </summary>
	private void StartDispRecommendBooster() {
		// Set before the coroutine starts, so non-booster buttons are blocked from the first frame
		// of the animation until DispRecommendBooster clears the flag.
		mRecommendBoosterState = true;
		StartCoroutine(DispRecommendBooster());
	}

	/// <summary>
	/// Waits for the whole entrance animation, then re-enables the buttons InitDisp disabled and
	/// ends the block in IsButtonEnable.
	/// </summary>
	private IEnumerator DispRecommendBooster() {
		// スヌーピー表示
		yield return StartCoroutine (SnoopyEnter ());
		
		// ボタン選択化
		if (mPlayButtonJelly != null) {
			mPlayButtonJelly.SetButtonEnable(true);
		}
		
		if (mSkipButtonJelly != null) {
			mSkipButtonJelly.SetButtonEnable(true);
		}
		
		if (mRuleButtonJelly != null) {
			mRuleButtonJelly.SetButtonEnable(true);
		}
		
		if (mCancelButtonJelly != null) {
			mCancelButtonJelly.SetButtonEnable(true);
		}
		
		mRecommendBoosterState = false;
	}

	/// <summary>
	/// スヌーピー入場
	/// </summary>
	/// <returns>The enter.</returns>
	public IEnumerator SnoopyEnter() {
		// Built under the dialog's parent so that it stays visible outside the dialog's children.
		// OnCloseFinished destroys it.
		RecommendSnoopy = Util.CreateGameObject ("RecommendSnoopy", transform.parent.gameObject);
		
		JALTAROImage atlas = SDGraphics.LoadImage( Res.IMAGE.HUD );
		JALTAROImage atlasPuzzleHud = SDGraphics.LoadImage( Res.IMAGE.PUZZLEHUD );
		
		UIFont font = SDGraphics.LoadFont();
		
		UISprite snoopy = Util.CreateSprite("Snoopy", RecommendSnoopy, atlasPuzzleHud);
		Util.SetSpriteInfo(snoopy, "78", mBaseDepth + 7, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		snoopy.pivot = UIWidget.Pivot.Bottom;

		var logScreen = Util.LogScreenSize ();
		
		// Starts 200 units below the bottom screen edge. The loop raises it by sin(angle)*200, and
		// angle grows by 360 per second, so it takes about 0.25 seconds to rise.
		snoopy.transform.localPosition = new Vector3( -190,  -logScreen.y / 2 - 200, 0);
		snoopy.SetDimensions(200, 200);
		
		float angle = 0;
		while (angle < 90) {
			
			if (angle > 90) {
				angle = 90;
			}
			
			float y = Mathf.Sin (angle * Mathf.Deg2Rad) * 200f;
			
			snoopy.transform.localPosition = new Vector3( -190,  -logScreen.y / 2  + y - 200, 0);
			yield return 0;
			angle += Time.deltaTime * 360;
			
		}
		yield return 0;
		// The final position is set exactly at the bottom edge, because the loop may leave it
		// slightly short of a full 200-unit rise.
		snoopy.transform.localPosition = new Vector3( -190,  -logScreen.y / 2, 0);
		
		
		UISprite balloon = Util.CreateSprite("Balloon", RecommendSnoopy, atlas);
		// The balloon sits to the right of the figure, 100 units above the bottom edge, and gets
		// its own pop and wobble below.
		Util.SetSpriteInfo(balloon, "186", mBaseDepth + 8, new Vector3(94, -logScreen.y / 2 + 100, 0), Vector3.one, false, UIWidget.Pivot.Center);
		balloon.SetDimensions( 360, 140 );

		UILabel label = Util.CreateLabel("Words", balloon.gameObject, font);
		Util.SetLabelInfo(label, Localization.Get("LevelInfo_Recommend_Booster"), mBaseDepth + 9, new Vector3(10, -4, 0), 20, 0, 0, UIWidget.Pivot.Center);
		label.color = Color.black;
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		label.SetDimensions(280, 100);
		label.spacingY = 6;
		
		angle = 0;
		// Pop-in: the scale is (sin+0.2, sin-0.2), so the balloon grows stretched and ends at
		// (1.2, 0.8) once angle reaches 90.
		while (angle < 90) {
			angle += Time.deltaTime * 360;
			
			if (angle > 90) {
				angle = 90;
			}
			
			float scale = Mathf.Sin (angle * Mathf.Deg2Rad);
			
			balloon.transform.localScale = new Vector3(scale + 0.2f, scale - 0.2f, 1.0f);
			
			yield return 0;
		}
		angle = 0;
		// Wobble over 540 degrees at 900 per second, about 0.6 seconds. The amplitude falls
		// linearly from 0.2 to 0, and x and y move in opposite directions. At angle 0 the scale is
		// (1.2, 0.8), continuing from the pop, and at 540 it settles at (1, 1).
		while (angle < 90 * 6) {
			angle += Time.deltaTime * 900;
			
			if (angle > 90 * 6) {
				angle = 90 * 6;
			}
			
			float ratio = 0.2f - (0.2f / 540f) * angle;
			
			float xscale = Mathf.Cos (angle * Mathf.Deg2Rad);
			float yscale = -Mathf.Cos (angle * Mathf.Deg2Rad);
			
			balloon.transform.localScale = new Vector3(1.0f + xscale * ratio, 1.0f + yscale * ratio, 1.0f);
			
			yield return 0;
		}
	}

	/// <summary>
	/// ラッキーブースター入手ボタン押したら通常のブースター購入ダイアログを開く
	/// </summary>
	public void OnLuckyBoostButtonPushed( GameObject _go ) {
		// Passes true so that the button still works during the recommendation animation. Both
		// branches open a child dialog, and each path back sets mState to MAIN.
		if (!IsButtonEnable(true))
		{
			return;
		}
		
		if (mCanBuyEv6LuckyBooster) {
			BuyBoosterDialog dialog = Util.CreateGameObject("BuyBoosterDialog", transform.parent.gameObject).AddComponent<BuyBoosterDialog>();
			dialog.Place = 0;
			// Uses a fixed depth of 100 instead of one relative to mBaseDepth, unlike the slot
			// purchase dialogs.
			dialog.SetBaseDepth(100);
			dialog.Init( Def.BOOSTER_KIND.EV6_REQUESTUP, false);
			dialog.SetClosedCallback( new BuyBoosterDialog.OnDialogClosed( this.OnBuyBoosterClosed ) );
			mState.Reset(STATE.WAIT, true);
			FBRankingWindowAppear(false, "LID_BuyBoosterDialog", true);
		} else {
			ConfirmDialog dialog = Util.CreateGameObject ("ConfirmDialog", transform.parent.gameObject).AddComponent<ConfirmDialog> ();
			// Format has no arguments here, so the localized text is used as it is.
			string message = string.Format (Localization.Get("Booster12_CanNotBuyDesc"));
			dialog.Init (Localization.Get ("Booster12_CanNotBuyTitle"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
			dialog.SetClosedCallback (delegate(ConfirmDialog.SELECT_ITEM item) {
				mState.Reset (STATE.MAIN, true);
				FBRankingWindowAppear (true, "LID_BuyBoosterDialog", false);
			});
			dialog.SetBaseDepth(100);
		}
	}

	/// <summary>
	/// ラッキーブースター所持数表示更新
	/// </summary>
	private void UpdateLuckyBoost() {
		// Rebuilds the lucky booster widget. It does nothing unless the mansion event's
		// pre-distribution flag is on. Otherwise it destroys the old widgets and instantiates
		// either the count display or the get button, based on the owned count.
		if (mGame.mMissionMansionEventMode) {
			// 当日の先行ラッキーブースター配布フラグをオンにしてないと出ない
			if (!mGame.mPlayer.Event6SaveData.IsDispPreLuckyBooster ()) {
				return;
			}

			// 場合によって数表示を作り直すので一旦Destroy
			if (mEvent6LuckyBoostNumGO != null) {
				UnityEngine.Object.Destroy (mEvent6LuckyBoostNumGO);
				mEvent6LuckyBoostNumGO = null;
			}

			// 場合によってボタン表示を作り直すので一旦Destroy
			if (mEvent6LuckyBoostButtonGO != null) {
				UnityEngine.Object.Destroy( mEvent6LuckyBoostButtonGO );
				mEvent6LuckyBoostButtonGO = null;
			}

			// A positive count shows the number. A count of zero shows a button that opens the
			// purchase dialog.
			if (mGame.mPlayer.GetBoosterNum (Def.BOOSTER_KIND.EV6_REQUESTUP) > 0) {
				// 所持ブースター数があったら数表示を準備
				UnityEngine.Object luckyBoostNumObj = Resources.Load("UI/MissionMansionEvent/MMLuckyBoostNum");
				GameObject luckyBoostNumGO = UnityEngine.Object.Instantiate(luckyBoostNumObj) as GameObject;
				// The prefab is parented to the dialog and placed above where the skip button
				// would be.
				luckyBoostNumGO.transform.parent = gameObject.transform;
				luckyBoostNumGO.transform.localScale = Vector3.one;
				luckyBoostNumGO.transform.localPosition = new Vector3(-210, - mDialogFrame.height - 30, 0);

				UIWidget[] luckyBoostNumWidget = luckyBoostNumGO.GetComponentsInChildren<UIWidget> ();
				foreach (UIWidget tmpWidget in luckyBoostNumWidget) {
					// Prefab widget depths are shifted by mBaseDepth + 3 so that they keep their
					// relative order above the dialog frame.
					tmpWidget.depth = tmpWidget.depth + mBaseDepth + 3;
				}
				mEvent6LuckyBoostNumGO = luckyBoostNumGO;

				// 所持数表示を更新
				MissionMansionUseBooster displayScript = luckyBoostNumGO.GetComponent<MissionMansionUseBooster>();
				displayScript.UpdateDisplay (mGame.mPlayer.GetBoosterNum (Def.BOOSTER_KIND.EV6_REQUESTUP));

			} else {
				// 所持ブースター数が0だったらbuy押すとラッキーブースター入手できるボタンを準備
				UnityEngine.Object luckyBoostButtonObj = Resources.Load("UI/MissionMansionEvent/MMLuckyBoostButton");
				GameObject luckyBoostButtonGO = UnityEngine.Object.Instantiate(luckyBoostButtonObj) as GameObject;
				luckyBoostButtonGO.transform.parent = gameObject.transform;
				luckyBoostButtonGO.transform.localScale = Vector3.one;
				luckyBoostButtonGO.transform.localPosition = new Vector3(-210, - mDialogFrame.height - 30, 0);

				UIWidget[] luckyBoostButtonWidget = luckyBoostButtonGO.GetComponentsInChildren<UIWidget>();
				foreach (UIWidget tmpWidget in luckyBoostButtonWidget) {
					tmpWidget.depth = tmpWidget.depth + mBaseDepth + 3;
				}

				// ラッキーブースター入手ボタンに反応をつける
				UIButtonMessage luckyBoostButtonMessage = luckyBoostButtonGO.GetComponent<UIButtonMessage>();
				// Routes the prefab's click to OnLuckyBoostButtonPushed on this dialog by method
				// name, so renaming that method breaks the button.
				luckyBoostButtonMessage.target = gameObject;
				luckyBoostButtonMessage.functionName = "OnLuckyBoostButtonPushed";
				mEvent6LuckyBoostButtonGO = luckyBoostButtonGO;
			}
		}
	}
}
