/*
 * Asks the player to spend a price on the extra stage. That price is 7 outside the tutorial and 0
 * in it, and the dialog also shows the level name, earned stars and a price label that turns red
 * when Dollar is below the price. A purchase in the tutorial closes as BUY_COMPLETE without
 * charging. Outside it, enough Dollar means SubDollar, a save, the Marketing and CramSpendGem
 * reports, then BUY_COMPLETE. When Dollar is short, a ConfirmDialog opens and can lead to a
 * PurchaseDialog; this dialog holds in WAIT until that chain returns it to MAIN. OnCloseFinished
 * hands mSelectItem to the closed callback, then destroys the object.
 */
using UnityEngine;


public class ExtraStageConfirmDialog : DialogBase
{
	/// <summary>
	/// Shared with the chance dialog, which uses it in its decline report.
	/// </summary>
	public static readonly int EXTRA_STAGE_PRICE = 7;

	public enum SELECT_ITEM{
		BUY_COMPLETE,
		CANCEL,
	}
	
	public enum STATE
	{
		MAIN,
		WAIT,
	}

	public delegate void OnDialogClosed( SELECT_ITEM i );	// コールバック

	// 変数
	private OnDialogClosed mCallback;					// 閉じた際に呼ぶコールバック
	/// <summary>
	/// Defaults to CANCEL, so any close other than a purchase reports CANCEL.
	/// </summary>
	private SELECT_ITEM mSelectItem = SELECT_ITEM.CANCEL;
	private bool mIsTutorial { get; set; }

	private PuzzleManager mManager;
	private System.Action<bool> mEffectEnableCallBack;
	/// <summary>
	/// Starts in MAIN with no entrance state; WAIT covers the not-enough-Dollar dialog chain.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>( STATE.MAIN );



	public override void Start ()
	{
		mManager = GameObject.Find ("PuzzleManager").GetComponent<PuzzleManager> ();

		// 最後にSUPER扱いで基底のStart()を呼ぶ
		base.Start();
	}
	
	public override void Update ()
	{
		base.Update();

		if( GetBusy() == true ){
			// 状態ごとの制御
			mState.Update();
			return;
		}

		// 状態ごとの制御
		switch( mState.GetStatus() ){
		case STATE.MAIN:	break;
		case STATE.WAIT:	break;
		}

		mState.Update();
	}




	public void Init( bool isTutorial )
	{
		mIsTutorial = isTutorial;
	}

	public override void BuildDialog()
	{
		JALTAROImage atlas		= SDGraphics.LoadImage( Res.IMAGE.HUD );
		JALTAROImage atlasLocalize = SDGraphics.LoadImage( Res.IMAGE.LOCALIZEHUD );
		JALTAROImage atlasAnime = SDGraphics.LoadImage( Res.IMAGE.ANIMATIONHUD );
		UIFont   font		= SDGraphics.LoadFont();

		// レベル名
		string levelName = "";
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
		// Unlike the chance dialog, this filter is a child of the dialog itself.
		UISprite filter = Util.CreateSprite( "Filter" , this.gameObject , atlasFade );
		Util.SetSpriteInfo( filter , "2" , mBaseDepth + 0 , Vector3.zero , Vector3.one , false );	// anchor , pivot指定してね
		filter.type	  = UIBasicSprite.Type.Sliced;
		filter.SetDimensions( 3000 , 3000 );
		filter.color = new Color( 0,0,0 , 0.35f );
		NGUITools.AddWidgetCollider( filter.gameObject );


		// ダイアログ全体
		GameObject baseObj = this.gameObject;

		// ダイアログ背景
		mDialogFrame = Util.CreateSprite( "DlgBase", baseObj, atlas );
		Util.SetSpriteInfo( mDialogFrame , "61" , mBaseDepth+1 , new Vector3(0,-92,0) , Vector3.one );
		mDialogFrame.type				= UIBasicSprite.Type.Advanced;
		mDialogFrame.centerType			= UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.leftType			= UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.topType			= UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.rightType			= UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.bottomType			= UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.SetDimensions( 560 , 580 );
		mDialogFrame.gameObject.transform.localPosition = new Vector3(0,-288,0);	// 元の位置に戻す

		// ダイアログ上方の猿のタイトル的な場所
		this.gameObject.transform.localPosition = new Vector3(0, 0+260 , 0);

		// ダイアログ上方の猿のタイトル的な場所 ( SCORE )
		mTitleBoard = Util.CreateSprite( "TitleBoard", baseObj , atlas );
		Util.SetSpriteInfo( mTitleBoard , "65" , mBaseDepth+2 , Vector3.zero , Vector3.one );

		// ダイアログ上方の猿のタイトル的な場所に描画するラべル ( SCORE )
		UILabel label = Util.CreateLabel( "Title" , baseObj , font );
		Util.SetLabelInfo( label , string.Empty , mBaseDepth+3 , 
			Vector3.zero , 38 , 0 , 0 , UIWidget.Pivot.Center );
		Util.SetLabelText( label , levelName );
		SetDialogLabelEffect( label );
		label.color = Color.white;
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		label.SetDimensions( 370,80 );
		label.spacingY = 5;
		mTitleLabel = label;


		// 星獲得数表示
		UISprite star = Util.CreateSprite( "StarBoard", baseObj, atlas );
		Util.SetSpriteInfo( star, "66", mBaseDepth + 2, new Vector3( 0f, -120f, 0f ), Vector3.one );
		// X offsets for up to three stars; with two stars, Star0 goes at -86 and Star1 at 3. A
		// count above 3 would index past this array.
		float[] startOfsX = {
			-86f,
			0f + 3 , 
			92f 
		};

		for( int i=0; i < mManager.CheckGotStars( 0 ) ; i++ ){
			star = Util.CreateSprite( "Star" + i, baseObj, atlas );
			Util.SetSpriteInfo( star, "18", mBaseDepth + 5, new Vector3( startOfsX[i] , -123f, 0f ), Vector3.one );
		}

		UISprite panel = Util.CreateSprite( "Panel", baseObj, atlasAnime );
		Util.SetSpriteInfo( panel, "182", mBaseDepth + 3, new Vector3( 0f, -280f, 0f ), Vector3.one );

		panel.type = UIBasicSprite.Type.Sliced;
		panel.SetDimensions(460,160);

		GameObject panelObj = panel.gameObject;

		// 説明文
		label = Util.CreateLabel( "Desc", panelObj, font );
		Util.SetLabelInfo( label, Localization.Get( "SeasonEvent3ExtraStageConfirmDesc" ), mBaseDepth + 4, 
			new Vector3( 0f, 0f, 0f ), 26, 0, 0, UIWidget.Pivot.Center );
		SetDialogLabelEffect( label );
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		label.SetDimensions(400,128);
		label.spacingY = 8;


		// 消費ジェムの説明
		label = Util.CreateLabel( "GemDesc", baseObj, font );
		Util.SetLabelInfo( label, Localization.Get( "SeasonEvent3ExtraStageSpendGemDesc" ), mBaseDepth + 3, 
			new Vector3( 0f, -395f, 0f ), 24, 0, 0, UIWidget.Pivot.Center );
		SetDialogLabelEffect( label );

		// 購入ボタン
		UIImageButton button = Util.CreateJellyImageButton( "BuyButton" , baseObj , atlasLocalize );
		Util.SetImageButtonInfo( button , "195" , "195" , "195" , mBaseDepth + 4 , new Vector3(   0 , -480 , 0 ) , Vector3.one );
		Util.AddImageButtonMessage( button , baseObj , "OnBuyPushed" , UIButtonMessage.Trigger.OnClick );

		label = Util.CreateLabel( "Price" , button.gameObject , font );
		// Shows Price as text, so "7" normally and "0" in the tutorial; red marks a price above
		// the player's Dollar.
		Util.SetLabelInfo( label , string.Empty + Price
						   , mBaseDepth + 5 , new Vector3( 96 , 3 ) , 32 , 0 , 0 , UIWidget.Pivot.Center );
		SetDialogLabelEffect( label );
		if( Price > mGame.mPlayer.Dollar ){
			label.color = new Color(1.0f , 0.1f , 0.1f );	// 所持SDが足りない場合赤く表示
		}

		// CANCELボタン
		button = Util.CreateJellyImageButton( "ButtonCancel" , baseObj , atlas );
		Util.SetImageButtonInfo( button , "49" , "49" , "49" , mBaseDepth+3 , new Vector3( 270 , 0 ) , Vector3.one );
		Util.AddImageButtonMessage( button , baseObj , "OnCancelPushed" , UIButtonMessage.Trigger.OnClick );

	}

	public override void OnOpenFinished()
	{
		if( mIsTutorial == true ){
			// The arrow is drawn one depth above the buy button's target sprite.
			UIImageButton button = GameObject.Find( "BuyButton" ).GetComponent<UIImageButton> ();
			GameObject baseObj = button.gameObject.transform.parent.gameObject;
			mGame.mTutorial.SetTutorialArrow3 ( baseObj , button.gameObject,button.target.depth+1 , Vector3.zero , false );

		}
	}

	/*
	 * Dialog が閉じる際のアニメーション終了時に呼ばれるコールバック
	 */
	public override void OnCloseFinished()
	{
		if( mCallback != null ){
			mCallback( mSelectItem );
		}

		Destroy( gameObject );
	}
	
	public override void OnBackKeyPress()
	{
		OnCancelPushed( null );
	}
	
	/*
	 * 購入ボタンが押された際に呼ばれるコールバック.
	 */
	public void OnBuyPushed( GameObject go )
	{
		if( GetBusy() == true ){
			return;
		}
		if( mState.GetStatus() != STATE.MAIN ){
			return;
		}

		// The tutorial path skips the Dollar check and deduction but still marks the stage as
		// played and saves.
		if( mIsTutorial == true ){
			SDSound sound = mGame.Sound;
			sound.PlaySe( Res.SOUND_INDEX.SE_POSITIVE , -1 , 1f );

			mSelectItem = SELECT_ITEM.BUY_COMPLETE;
			mGame.mPlayer.IsPlayedTreasureExtraStage = true;
			mGame.Save();

			Close();	// 終了
			return;

		}else if( Price <= mGame.mPlayer.Dollar ){
			SDSound sound = mGame.Sound;
			sound.PlaySe( Res.SOUND_INDEX.SE_POSITIVE , -1 , 1f );
			
			mSelectItem = SELECT_ITEM.BUY_COMPLETE;

			// Read before SubDollar, so CramSpendGem gets the value from before this purchase.
			int MasterCurrency = mGame.mPlayer.MasterCurrency;

			// SDを減らさなくては
			mGame.mPlayer.SubDollar(Price);

			// グエー（大きな音）
			sound.PlaySe(Res.SOUND_INDEX.SE_PAY);

			mGame.mPlayer.IsPlayedTreasureExtraStage = true;
			mGame.Save();

			//マーケティングコストを記録
			int eventID = mGame.mEventId;
			// With the price 7 this gives "extraStage.7".
			string postfix = string.Format("extraStage.{0}", Price);
			Marketing.Instance.Spend(postfix, "Gem", 1, Price);

			mGame.CramSpendGem( Def.GEM_SPEND_KIND.EXTRASTAGE , MasterCurrency , Price , eventID );
			
			Marketing.Instance.Spend(postfix, "Gem", 1, Price);

			Close();	// 終了
		}else{
			// SD足りない時に
			ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog" , gameObject.transform.parent.gameObject ).AddComponent<ConfirmDialog>();
			dialog.Init( Localization.Get( "NoMoreSD_Title" ) , Localization.Get( "NoMoreSD_Desc" ) , ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO , true ); 
			dialog.SetClosedCallback(OnConfirmClosed);
			dialog.SetBaseDepth( mBaseDepth+10 );

			// WAIT disables buy and cancel until OnConfirmClosed or OnPurchaseDialogClosed returns
			// to MAIN.
			mState.Reset( STATE.WAIT , true );
		}
	}

	public void OnConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		// YES turns the owner's effects off and opens PurchaseDialog; any other answer returns to
		// MAIN.
		if( item == ConfirmDialog.SELECT_ITEM.YES ){
			if( mEffectEnableCallBack != null ){
				mEffectEnableCallBack( false );
			}

			PurchaseDialog dialog = Util.CreateGameObject("PurchasDialog" , transform.parent.gameObject ).AddComponent<PurchaseDialog>();
			dialog.SetBaseDepth( mBaseDepth + 10 );
			dialog.SetClosedCallback( new PurchaseDialog.OnDialogClosed( OnPurchaseDialogClosed ) );
		}else{
			mState.Change( STATE.MAIN );
		}
	}

	/// <summary>
	/// Runs after the purchase screen closes: it turns effects back on and recolours the price for
	/// the player's current Dollar.
	/// </summary>
	public void OnPurchaseDialogClosed()
	{
		if( mEffectEnableCallBack != null ){
			mEffectEnableCallBack( true );
		}

		// Found by name, not through a stored reference.
		UILabel label= GameObject.Find( "Price" ).GetComponent<UILabel> ();
		if( Price > mGame.mPlayer.Dollar ){
			label.color = new Color(1.0f , 0.1f , 0.1f );	// 所持SDが足りない場合赤く表示
		}else{
			label.color = Def.DEFAULT_MESSAGE_COLOR;
		}

		mState.Change( STATE.MAIN );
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

		// In the tutorial cancel and the back key do nothing, so buying is the only way out.
		if( mIsTutorial == true ){
			return;
		}

		SDSound sound = mGame.Sound;
		sound.PlaySe( Res.SOUND_INDEX.SE_NEGATIVE , -1 , 1f );
		
		mSelectItem = SELECT_ITEM.CANCEL;
		Close();	// 終了
	}
	
	public void SetClosedCallback( OnDialogClosed callback){
		mCallback = callback;
	}

	public void SetEffectEnableCallBack( System.Action<bool> callback ){
		mEffectEnableCallBack = callback;
	}

	/// <summary>
	/// Read by BuildDialog, the purchase check and the chance dialog's server report.
	/// </summary>
	public int Price{
		get{
			return( mIsTutorial == false ? EXTRA_STAGE_PRICE : 0 );
		}
	}
}
