/*
 * Runs a pop-up that offers an extra stage and shows the level name, the score from PuzzleManager
 * and a star-rank animation. BuildDialog builds the widgets. Update then calls WaitInUpdate in the
 * WAITIN state: it waits briefly, then scales and spins the dialog in, and OnTweenFinish moves to
 * MAIN or starts a two-step tutorial. The confirm button opens an ExtraStageConfirmDialog and
 * holds this dialog in WAIT until that dialog answers. Cancel, or a confirmed purchase, reports to
 * ServerCram and calls Close. OnCloseFinished then passes the stored choice to the closed callback
 * and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ExtraStageChanceDialog : DialogBase
{
	/// <summary>
	/// The choice handed to the closed callback; POSITIVE is set only when the confirm dialog
	/// reports BUY_COMPLETE.
	/// </summary>
	public enum SELECT_ITEM{
		NEGATIVE,
		POSITIVE,
	}

	/// <summary>
	/// Both buttons act only in MAIN; WAIT holds while a child confirm dialog is open.
	/// </summary>
	public enum STATE
	{
		WAITIN,
		IN,
		MAIN,
		WAIT
	}

	public delegate void OnDialogClosed(SELECT_ITEM i);	// コールバック

	// 変数
	private SELECT_ITEM mSelectItem;
	private OnDialogClosed mCallback;					// 閉じた際に呼ぶコールバック
	public GameObject m_windowBase;
	/// <summary>
	/// Seconds spent waiting in WAITIN; a value of exactly zero marks the first call, which does
	/// the position setup, and OnTweenFinish resets it for that reason.
	/// </summary>
	private float m_waitTimer = 0;
	private bool mIsTutorial { get; set; }
	/// <summary>
	/// While true the confirm button is ignored; the last tutorial step clears it.
	/// </summary>
	private bool mIsPlayTutorialText { get; set; }
	/// <summary>
	/// Read by a lambda when the confirm dialog fires it, so a callback set after that dialog opens
	/// is still used.
	/// </summary>
	private System.Action<bool> mEffectEnableCallBack;

	/// <summary>
	/// Ticked every frame, even while the base dialog is busy; Change and Reset switch the state.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>( STATE.WAITIN );



	private const float cWaitTime = 0.075f;		// ダイアログ表示開始するまでの待ち時間



	/// キー入力を受け付けない領域を抜くための黒ベタ
	UISprite mFilter;

	private PuzzleManager mManager;




	public override void Start ()
	{
		// Looked up by object name; if no object named PuzzleManager exists, GetComponent is
		// called on null and throws.
		mManager = GameObject.Find ("PuzzleManager").GetComponent<PuzzleManager> ();

		// 最後にSUPER扱いで基底のStart()を呼ぶ
		base.Start();
	}
	
	public override void Update ()
	{
		base.Update();

		// While busy, only the state ticks, so WaitInUpdate does not advance and the entrance
		// waits.
		if( GetBusy() == true ){
			// 状態ごとの制御
			mState.Update();
			return;
		}

		// 状態ごとの制御
		switch( mState.GetStatus() ){
		case STATE.WAITIN:	
			WaitInUpdate();		
			break;

		case STATE.IN:		break;
		case STATE.MAIN:	break;
		case STATE.WAIT:	break;
		}

		mState.Update();
	}




	public void Init( bool isTutorial )
	{
		mIsTutorial = isTutorial;
	}


	/// <summary>
	/// With 0.075 s and about 0.0167 s per frame at 60 fps, the timer reads 0, 0.017, 0.033, 0.05
	/// and 0.067 on calls one to five. It passes the limit on the sixth call, which starts the
	/// tweens and leaves WAITIN, so that branch runs once.
	/// </summary>
	public void WaitInUpdate()
	{
		// 立ち上がるまで(黒ベタのなごりような状態)で待つ
		if( m_waitTimer < cWaitTime ){
			// The window keeps the dialog's old y (260 from BuildDialog) while the dialog root
			// moves to the centre at zero scale, so scaling and spinning pivot on the screen
			// centre.
			if( m_waitTimer == 0 ){
				// 表示開始時の座標設定
				m_windowBase.transform.localPosition = new Vector3( 0 , gameObject.transform.localPosition.y , 0 );
				gameObject.transform.localPosition = Vector3.zero;		// ダイアログ全体は画面中央へ
				gameObject.transform.localScale    = Vector3.zero;
			}
			m_waitTimer += Time.deltaTime;
			return;
		}

		// ダイアログ出現開始

		// 表示ダイアログを拡大
		TweenUtil.ScaleTo( gameObject , Vector3.one , iTween.EaseType.easeInOutSine , iTween.LoopType.none , 400 * 0.001f /* ms->s */ , "OnTweenFinish" );

		// 回転も加味する
		iTween.ValueTo( gameObject , iTween.Hash( "from" , 0f , "to" , -720f , "time" , 0.4f , "easetype" , iTween.EaseType.easeInOutQuad , "onupdate" , "OnWaitInTweenUpdate" , "oncomplete" , "OnWaintInTweenComplete" ) );

		mState.Change( STATE.IN );
	}

	// WaitIn中の回転用
	private void OnWaitInTweenUpdate( float value )
	{
		// Called each tween step with the current angle in degrees.
		gameObject.transform.localRotation = Quaternion.Euler( new Vector3( 0 , 0 , value ) );
	}

	private void OnWaintInTweenComplete()
	{
		// Sets the rotation exactly upright, whatever the tween's last sample was.
		gameObject.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Named by the scale tween. In the tutorial the state stays IN for the coroutine's 0.2 s
	/// delay, so both buttons stay ignored until TutorialStart switches to MAIN.
	/// </summary>
	private void OnTweenFinish()
	{
		gameObject.transform.localScale = Vector3.one;
		// Once under the dialog, the filter is destroyed with it in OnCloseFinished.
		mFilter.gameObject.transform.parent = gameObject.transform;

		if( mIsTutorial == true ){
			StartCoroutine( TutorialStart() );
		}else{
			mState.Change( STATE.MAIN );
		}

		m_waitTimer = 0;
	}




	/// <summary>
	/// Widget depths are offsets from mBaseDepth: filter +0, frame +1, boards +2, labels +3,
	/// animations +4 and +5, buttons +3 and +4. Child dialogs use +10 to sit above all of them.
	/// </summary>
	public override void BuildDialog()
	{
		JALTAROImage atlas		= SDGraphics.LoadImage( Res.IMAGE.HUD );
		JALTAROImage atlasLocalize = SDGraphics.LoadImage( Res.IMAGE.LOCALIZEHUD );
		JALTAROImage atlasAnime = SDGraphics.LoadImage( Res.IMAGE.ANIMATIONHUD );
		UIFont   font		= SDGraphics.LoadFont();

		// レベル名
		string levelName = "";
		// Event mode shows event name plus stage number; a trial special stage shows the event
		// name alone; otherwise the localized level prefix plus the number.
		if( mGame.mEventMode == true ){
			levelName = mGame.mEventName + mGame.mCurrentStage.DisplayStageNumber;
		}else if(mGame.mTrialEventMode == true ){
			if( mGame.mTrialEventInfo.eventBaseInfo.TrialType == TrialEventType.SPECIALSTAGE ){	// お試しスペシャルステージの場合
				levelName = mGame.mEventName;
			}else{
				levelName = mGame.mEventName + mGame.mCurrentStage.DisplayStageNumber;
			}
		}else{
			levelName = Localization.Get( "LevelInfo_Level" ) + mGame.mCurrentStage.DisplayStageNumber;
		}

		// キー入力を受け付けない領域を抜く為に黒ベタ

		JALTAROImage atlasFade  = SDGraphics.LoadImage( Res.IMAGE.FADE );
		mFilter = Util.CreateSprite( "Filter" , transform.parent.gameObject , atlasFade );
		Util.SetSpriteInfo( mFilter , "2" , mBaseDepth + 0 , Vector3.zero , Vector3.one , false );	// anchor , pivot指定してね
		mFilter.type	  = UIBasicSprite.Type.Sliced;
		// A 3000 by 3000 sheet at 35% black with a collider catches taps outside the window.
		mFilter.SetDimensions( 3000 , 3000 );
		mFilter.color = new Color( 0,0,0 , 0.35f );
		NGUITools.AddWidgetCollider( mFilter.gameObject );



		// ダイアログ全体
		GameObject baseObj = gameObject;


		m_windowBase = Util.CreateGameObject( "WindowBase" , gameObject );

		// ダイアログ背景
		mDialogFrame = Util.CreateSprite( "DlgBase", m_windowBase , atlas );
		Util.SetSpriteInfo( mDialogFrame , "61" , mBaseDepth+1 , new Vector3(0,-92,0) , Vector3.one );
		mDialogFrame.type				= UIBasicSprite.Type.Advanced;
		mDialogFrame.centerType			= UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.leftType			= UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.topType			= UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.rightType			= UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.bottomType			= UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.SetDimensions( 560 , 620 );
		// That is y = -310 inside the window.
		mDialogFrame.gameObject.transform.localPosition = new Vector3(0,-650+340 , 0);	// 元の位置に戻す

		// ダイアログ上方の猿のタイトル的な場所
		gameObject.transform.localPosition = new Vector3(0, 0+260 , 0);

		// ダイアログ上方の猿のタイトル的な場所 ( SCORE )
		mTitleBoard = Util.CreateSprite( "TitleBoard", m_windowBase , atlas );
		Util.SetSpriteInfo( mTitleBoard , "65" , mBaseDepth+2 , Vector3.zero , Vector3.one );

		// ダイアログ上方の猿のタイトル的な場所に描画するラべル ( SCORE )
		UILabel label = Util.CreateLabel( "Title" , m_windowBase , font );
		Util.SetLabelInfo( label , string.Empty , mBaseDepth+3 , 
			Vector3.zero , 38 , 0 , 0 , UIWidget.Pivot.Center );
		Util.SetLabelText( label , levelName );
		SetDialogLabelEffect( label );
		label.color = Color.white;
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		label.SetDimensions( 370,80 );
		label.spacingY = 5;
		mTitleLabel = label;


		// Windowをスライドインのために自分の位置へ持っていく
		Vector2 currentResolution = Util.LogScreenSize();
		float offset = 750f;
		// For a logical height of 1136: 568 - 260 + 750 = 1058. WaitInUpdate sets a new position
		// on its first call.
		m_windowBase.transform.localPosition = new Vector3( 0 , currentResolution.y / 2f - gameObject.transform.localPosition.y + offset , 0 );


		// 獲得スコアみたいな表示
		UISprite scorebg = Util.CreateSprite( "ScoreBG", m_windowBase, atlasAnime );
		Util.SetSpriteInfo( scorebg, "277", mBaseDepth + 2, new Vector3( 0f, -110f, 0f ), Vector3.one );
		scorebg.type = UIBasicSprite.Type.Sliced;
		scorebg.SetDimensions(400,120);

		{
		GameObject boardObj = scorebg.gameObject;

		// 獲得スコア
		label = Util.CreateLabel( "Desc", boardObj, font );
		Util.SetLabelInfo( label, Localization.Get( "Score" ), mBaseDepth + 3, 
			new Vector3( 0f, 30f, 0f ), 30, 0, 0, UIWidget.Pivot.Center );
		SetDialogLabelEffect( label );


		NumberImageString num	= Util.CreateGameObject("Score" , boardObj ).AddComponent<NumberImageString>();
		// The score is read once here; later changes to mScore are not shown.
		num.Init( 7,mManager.mScore, mBaseDepth + 3, 1f,
			UIWidget.Pivot.Center , false , false , 0 );
		num.transform.localPosition = new Vector3( 0,-20f,0 );
		num.SetColor(Def.DEFAULT_MESSAGE_COLOR);
		}

		Res.ANIMATION_INDEX index = Res.ANIMATION_INDEX.RESULT_STAR1_SNOOPY_IDLE;
		Res.ANIMATION_INDEX index_label = Res.ANIMATION_INDEX.RESULT_STAR1_LBL_IDLE;

		// Any star count other than 2 or 3, including 0, keeps the one-star pair.
		if( mManager.CheckGotStars( 0 ) == 3 ){
			index = Res.ANIMATION_INDEX.RESULT_STAR3_SNOOPY_IDLE;	// 3才能表示
			index_label = Res.ANIMATION_INDEX.RESULT_STAR3_LBL_IDLE;
		}else if( mManager.CheckGotStars( 0 ) == 2 ){
			index = Res.ANIMATION_INDEX.RESULT_STAR2_SNOOPY_IDLE;	// 2才能表示
			index_label = Res.ANIMATION_INDEX.RESULT_STAR2_LBL_IDLE;
		}

		Dictionary<string, string> exceptList;
		exceptList = new Dictionary<string, string>();
		BadgeAnimation Anime;
		SsAnimation ssAnime;
		// Character and label animations share x and y; the label has the higher depth (+5) and z
		// = 1.
		Anime = Util.CreateGameObject("SnoopyAnim" , m_windowBase ).AddComponent<BadgeAnimation>();
		ssAnime = SDGraphics.LoadAnimation( index );
		Anime._sprite.depth = mBaseDepth+4;
		Anime.gameObject.transform.localPosition = new Vector3( 0 , -400 , 0 );
		Anime.ChangeAnime( ssAnime, atlasAnime, exceptList, 0, null );

		exceptList = new Dictionary<string, string>();
		Anime = Util.CreateGameObject("LBLAnim" , m_windowBase ).AddComponent<BadgeAnimation>();
		ssAnime = SDGraphics.LoadAnimation( index_label );
		Anime._sprite.depth = mBaseDepth+5;
		Anime.gameObject.transform.localPosition = new Vector3( 0 , -400 , 1 );
		Anime.ChangeAnime( ssAnime, atlasAnime, exceptList, 0, null );


		scorebg = Util.CreateSprite( "StarBonus", m_windowBase, atlasLocalize );
		Util.SetSpriteInfo( scorebg, "194", mBaseDepth + 3, new Vector3( 0f, -520f, 0f ), Vector3.one );

		// OKボタン
		UIImageButton button;
		button = Util.CreateJellyImageButton( "ConfirmButton" , m_windowBase , atlasLocalize );
		Util.SetImageButtonInfo( button , "148" , "148" , "148" , mBaseDepth + 4 , new Vector3(   0 , -670 , 0 ) , Vector3.one );
		// Button messages go to the dialog root, where the handlers below live.
		Util.AddImageButtonMessage( button , baseObj , "OnGoExtraStagePurchacePushed" , UIButtonMessage.Trigger.OnClick );

		// CANCELボタン
		button = Util.CreateJellyImageButton( "ButtonCancel" , m_windowBase , atlas );
		Util.SetImageButtonInfo( button , "49" , "49" , "49" , mBaseDepth+3 , new Vector3( 270 , 0 ) , Vector3.one );
		Util.AddImageButtonMessage( button , baseObj , "OnCancelPushed" , UIButtonMessage.Trigger.OnClick );

	}


	/*
	 * Dialog が開く際のアニメーション終了時に呼ばれるコールバック
	 */
	public override void OnOpenFinished()
	{
		SDSound sound = mGame.Sound;
		// Plays when the base dialog reports the opening animation done, apart from this class's
		// own entrance tween.
		sound.PlaySe( Res.SOUND_INDEX.SE_LEVEL_UNLOCK , -1 , 1f );
	}


	/*
	 * Dialog が閉じる際のアニメーション終了時に呼ばれるコールバック
	 */
	public override void OnCloseFinished()
	{
		// The choice goes out before Destroy; with no callback the dialog is still destroyed.
		if( mCallback != null ){
			mCallback( mSelectItem );
		}

		Destroy( gameObject );
	}
	
	public override void OnBackKeyPress()
	{
		// Goes through the same guards, so the back key does nothing in the tutorial or outside
		// MAIN.
		OnCancelPushed( null );
	}


	/*
	 * エクストラステージ購入ボタンが押された際に呼ばれるコールバック.
	 */
	public void OnGoExtraStagePurchacePushed( GameObject go )
	{
		// Presses are ignored while busy, outside MAIN, or while a tutorial message is playing.
		if( GetBusy() == true ){
			return;
		}
		if( mState.GetStatus() != STATE.MAIN ){
			return;
		}
		if( mIsPlayTutorialText == true ){
			return;
		}

		if( mIsTutorial == true ){
			mGame.mTutorial.DeleteTutorialArrow();
		}

		SDSound sound = mGame.Sound;
		sound.PlaySe( Res.SOUND_INDEX.SE_POSITIVE , -1 , 1f );

		// Opened under the same parent as this dialog, at depth +10.
		ExtraStageConfirmDialog dialog = Util.CreateGameObject( "ExtraStageConfirmDialog" , transform.parent.gameObject ).AddComponent<ExtraStageConfirmDialog>();
		dialog.SetBaseDepth( mBaseDepth + 10 );
		dialog.Init( mIsTutorial );
		dialog.SetEffectEnableCallBack( ( bool enable ) => {
			if( mEffectEnableCallBack != null ){
				mEffectEnableCallBack( enable );
			}
		} );
		dialog.SetClosedCallback( delegate( ExtraStageConfirmDialog.SELECT_ITEM i ) {
			// On purchase, ServerCram gets dialog.Price (0 in the tutorial, otherwise 7) with a
			// last argument of 1; the cancel path sends 0 there instead.
			if( i == ExtraStageConfirmDialog.SELECT_ITEM.BUY_COMPLETE ){	// OKの場合
				mSelectItem = SELECT_ITEM.POSITIVE;

				int stageNo = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel;
				int eventID = mGame.mEventId;

				// エクストラステージ購入のサーバ通信
				ServerCram.TreasureExtraStage( stageNo , eventID , dialog.Price , 1 );

				Close();	// 終了
			}else{
				// Any other result goes back to MAIN without closing, so the offer can be retried.
				mState.Reset( STATE.MAIN , false );
				return;
			}
		} );

		// ダイアログが閉じられるまで操作を無効にする
		mState.Reset( STATE.WAIT , false );
	}

	/*
	 * CANCELボタンが押された際に呼ばれるコールバック.
	 */
	public void OnCancelPushed( GameObject go )
	{
		if( GetBusy() == true )	{
			return;
		}
		if( mState.GetStatus() != STATE.MAIN ){
			return;
		}
		// In the tutorial cancel is ignored, so the player can only go on through the confirm
		// button.
		if( mIsTutorial == true ){
			return;
		}

		SDSound sound = mGame.Sound;
		sound.PlaySe( Res.SOUND_INDEX.SE_NEGATIVE , -1 , 1f );

		int stageNo = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel;
		int eventID = mGame.mEventId;
		if( mIsTutorial == false ){
			// Reports the decline with the standard price constant and a last argument of 0.
			ServerCram.TreasureExtraStage( stageNo , eventID , ExtraStageConfirmDialog.EXTRA_STAGE_PRICE , 0 );	// チュートリアル中はサーバ送信を行わない。
		}

		mSelectItem = SELECT_ITEM.NEGATIVE;
		Close();	// 終了
	}

	public void SetClosedCallback( OnDialogClosed callback){
		mCallback = callback;
	}

	public void SetEffectEnableCallBack( System.Action<bool> callback ){
		mEffectEnableCallBack = callback;
	}

	/// <summary>
	/// The 0.2 s delay matches the entrance; MAIN is set before the first message opens.
	/// </summary>
	private IEnumerator TutorialStart()
	{
		// 開始時に出てくるダイアログの出現時間だけ遅らせる
		yield return new WaitForSeconds( 0.2f );

		mState.Change( STATE.MAIN );
		TutorialStart( Def.TUTORIAL_INDEX.EXTRA_STAGE_FIRSTPLAY_0 );
	}

	private void TutorialStart( Def.TUTORIAL_INDEX index )
	{
		mGame.mTutorial.TutorialStart( index );

		if( index == Def.TUTORIAL_INDEX.EXTRA_STAGE_FIRSTPLAY_0 ){
			// Step 0 takes its next-button flag from the tutorial table; step 1 always shows it.
			TutorialStartSub_Message( index , Def.TUTORIAL_START_DATA[ (int)index ].isNext() );		// 次へ表示するか

		}else if( index == Def.TUTORIAL_INDEX.EXTRA_STAGE_FIRSTPLAY_1 ){
			TutorialStartSub_Message( index , true );		// 次へ表示するか
		}
	}

	/// <summary>
	/// Each message dialog sits at +10 with a dark filter and reports back to OnTutorialFinished.
	/// </summary>
	private void TutorialStartSub_Message( Def.TUTORIAL_INDEX index , bool showNext )
	{
		TutorialMessageDialog dialog = Util.CreateGameObject( "TutMessageDialog" , transform.parent.gameObject ).AddComponent<TutorialMessageDialog>();
		dialog.Init( index , Def.TUTORIAL_START_DATA[ (int)index ].dialogOfsY , -90f , Def.TUTORIAL_START_DATA[ (int)index ].showSkip , showNext , false );
		dialog.SetBaseDepth( mBaseDepth + 10 );
		dialog.SetClosedCallback( new TutorialMessageDialog.OnDialogClosed( OnTutorialFinished ) );
		dialog.SetDarkFilterFlag( true );
	}

	/// <summary>
	/// Step 0 closing opens step 1; step 1 closing points the arrow at the confirm button, clears
	/// the text flag and returns to MAIN.
	/// </summary>
	public void OnTutorialFinished( Def.TUTORIAL_INDEX index , TutorialMessageDialog.SELECT_ITEM selectItem )
	{
		mGame.mTutorial.TutorialComplete( index );

		if( index == Def.TUTORIAL_INDEX.EXTRA_STAGE_FIRSTPLAY_0 ){
			TutorialStart( Def.TUTORIAL_INDEX.EXTRA_STAGE_FIRSTPLAY_1 );

		}else if( index == Def.TUTORIAL_INDEX.EXTRA_STAGE_FIRSTPLAY_1 ){
			// Found by name across the scene rather than through a stored reference.
			GameObject button = GameObject.Find( "ConfirmButton" );	// 確認のためのOKボタンを指示
			mGame.mTutorial.SetTutorialArrow( button.transform.parent.gameObject , button , false );
			mIsPlayTutorialText = false;

			mState.Reset( STATE.MAIN , true );
		}
	}
}
