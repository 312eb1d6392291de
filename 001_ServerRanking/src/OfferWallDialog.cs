/*
 * Shows the enabled offer walls as image buttons and runs the reward flow for the one the user
 * picks. A press moves the status from MAIN to WAIT and opens the offer. On failure an error
 * dialog sends the status back to MAIN when it closes; on success the status goes to REWARD.
 * REWARD polls until the offer stops showing or the app resumes, then REWARD_END waits up to one
 * second for the return before marking the reward as succeeded and going back to MAIN. Close and
 * the back key act only in MAIN.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

#pragma warning disable 219

public class OfferWallDialog : DialogBase
{
	private GameMain kr { get { return mGame; } }	// the game instance, under the name this dialog uses
	// =====================================================================
	// inner class, enums, delegates
	// =====================================================================
    public enum STATE
    {
		MAIN,
		WAIT,
		REWARD,
		REWARD_END,
    }

	public delegate void OnDialogClosed();
	
	// =====================================================================
	// Fields
	// =====================================================================

	/// <summary>閉じるダイアログコールバック</summary>
	private OnDialogClosed				mCallback	 = null;

	/// <summary>広告プロバイダ</summary>
	private GameMain.OfferWallKind mKind = GameMain.OfferWallKind.ANY;

	/// <summary>広告提供場所</summary>
	private GameMain.AdvertiseOfferWallKind mAdvertiseKind = GameMain.AdvertiseOfferWallKind.ANY;

	/// <summary>
	/// Error dialog opened by OfferError; it is kept so that Close and OnCloseFinished can close it
	/// if it is still up, and it is set to null when its close callback runs.
	/// </summary>
	private ConfirmDialog				mConfirmDialog = null;

	/// <summary>ステータス管理</summary>
	protected StatusManager<STATE>		mState					= new StatusManager<STATE>( STATE.MAIN );

	/// <summary>ボタンのハッシュテーブル</summary>
	private Dictionary<GameObject, GameMain.OfferWallKind>	mButtons = new Dictionary<GameObject, GameMain.OfferWallKind>();

	/// <summary>報酬受け取り中フラグ</summary>
	private bool mFreeRewarding = false;

	/// <summary>End Rewarding</summary>
	private bool mFreeRewardingExit = true;

	/// <summary>report Rewarding Time</summary>
	private float mFreeRewardingExitTime = 0f;

	// =====================================================================
	// Methods
	// =====================================================================
	
	public void Init( GameMain.AdvertiseOfferWallKind _kind )
	{
		mAdvertiseKind = _kind;
	}

	public override void Start()
	{
		base.Start();
	}
	
	/// <summary>
	/// While the dialog is busy, only the status manager advances. Otherwise the REWARD steps run
	/// once per frame. In MAIN the game is asked every frame to show a pending reward notice for
	/// the last chosen kind, which stays ANY until an offer is opened.
	/// </summary>
	public override void Update ()
	{
		base.Update();

		if( GetBusy() )
		{
			mState.Update();
			return;
		}
		
		switch( mState.GetStatus() )
		{
		case STATE.MAIN:
			break;

		case STATE.WAIT:
			break;
			
		case STATE.REWARD:
			OnReward();
			break;

		case STATE.REWARD_END:
			OnRewardEnd();
			break;
		}

		if( mState.GetStatus() == STATE.MAIN )
		{
			bool ok = kr.CheckAndShowRewardNotice( mKind );
			if( ok ) 
			{
				JALTAROLog.I( "@@@ Rewarding notice succeed." );
			}
		}

		mState.Update();
	}

	/// <summary>
	/// Builds the title frame, a description, a button and caption for each enabled offer kind
	/// (three to a row), a red notice and the close button. The description comes from event data
	/// only for the give-up placement, so Init affects it only if called before this runs.
	/// </summary>
	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage( Res.IMAGE.HUD );
		JALTAROImage atlasL = SDGraphics.LoadImage( Res.IMAGE.LOCALIZEHUD );
		UIFont font = SDGraphics.LoadFont();
		UILabel label = null;
		string text = Localization.Get( "FreeSD_Title" );
		
		// ダイアログ作成
		InitDialogFrame ( DIALOG_SIZE.LARGE, DIALOG_STYLE.TITLED, text, 0.0f );

		string desc = null;
		switch( mAdvertiseKind )
		{
			case GameMain.AdvertiseOfferWallKind.LOSE_DIALOG_GIVEUP:
				if( GameMain.EventInfo != null ){
					desc = GameMain.EventInfo.OfferWallMsg01;
				}
			break;
		}
		
		if( String.IsNullOrEmpty( desc ) ){
			desc = string.Format( Localization.Get( "FreeSD_Desc" ) );
		}
		
		float labelDescY  = -100.0f;
		float labelDescW  = 480;
		float labelDescH  = 120;
		
		// 説明
		label = Util.CreateLabel("Desc", gameObject, font);
		Util.SetLabelInfo(label, desc, mBaseDepth + 3, new Vector3( 0f, labelDescY, 0f) , 28, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect( label );
		label.SetDimensions( (int)labelDescW, (int)labelDescH );
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		
		// 広告会社の表示
		mButtons.Clear();

		int drawCount = 0;
		Vector3 offerJellyPos = Vector3.zero;
		
		GameMain.OfferWallKind[] offers = new GameMain.OfferWallKind[]
		{
			GameMain.OfferWallKind.NOAH,
			GameMain.OfferWallKind.ADWAYS,
			GameMain.OfferWallKind.CAREWARD
		};

		// オファー可能なキーを引き出す
		Dictionary<GameMain.OfferWallKind,bool> enableList = new Dictionary<GameMain.OfferWallKind, bool>();
		// Counts the enabled kinds first, because centering the last row below needs the total
		// before any button is placed.
		int offerEnableCount = 0;
		foreach( var offerkind in offers )
		{
			bool ok = kr.IsOfferEnabled( offerkind );
			enableList[ offerkind ] = ok;
			if( ok ) offerEnableCount++;
		}
		
		float jellyH     = -160f;
		float jellyY     = -230f;
		float labelY     = -70f;
		int   colCount   = 3;
		
		float jellyBaseX = -150f;
		float jellyW     = 150;
		float jellyColX  = 0f;
		if( offerEnableCount % colCount > 0 )
		{
			// Offset that centers a partly filled last row. With 2 enabled, (3 - 2) * 150 / 2 = 75
			// moves the buttons from -150 and 0 to -75 and 75. With 1 enabled the shift is 150,
			// putting it at 0. With a full row the shift is 0.
			jellyColX = (colCount - offerEnableCount % colCount) * jellyW / 2f;
		}
		
		foreach( var kvp in enableList )
		{
			GameMain.OfferWallKind kind = kvp.Key;
			JALTAROLog.I( "OfferWallDialog : " + kind + " = " + kvp.Value );
			// Disabled kinds are logged but get no button and use no grid slot, so drawCount
			// counts placed buttons only.
			if( !kvp.Value ) continue;
			
			string imageStr = null;
			switch( kind  )
			{
				case GameMain.OfferWallKind.NOAH: imageStr = "234"; break;
				case GameMain.OfferWallKind.ADWAYS: imageStr = "233"; break;
				case GameMain.OfferWallKind.CAREWARD: imageStr = "232"; break;
				default: continue;
			}

			int col = drawCount % colCount;
			int row = drawCount / colCount;
			
			// Only the row equal to offerEnableCount / colCount gets the shift; rows step down 160
			// units from y = -230, and each caption sits 70 below its button.
			offerJellyPos.x = jellyBaseX + col * jellyW + ( row == offerEnableCount / colCount ? jellyColX : 0f );
			offerJellyPos.y = jellyY     + row * jellyH;
			drawCount++;
			
			UIImageButton btn = Util.CreateJellyImageButton(
				string.Empty + kind + "Button", gameObject, atlas );

			Util.SetImageButtonInfo(
				btn, 
				imageStr, imageStr, imageStr,
				mBaseDepth + 3, offerJellyPos, Vector3.one );
			Util.AddImageButtonMessage(
				btn, gameObject, "OnOfferButtonPushed", UIButtonMessage.Trigger.OnClick );
			// Registers the button so that OnOfferButtonPushed can map the clicked object back to
			// its offer kind.
			mButtons[btn.gameObject] = kind;
			
			offerJellyPos.y += labelY;
			desc = string.Format( Localization.Get( "Offer_By_" + kind ) );
			label = Util.CreateLabel(
				string.Empty + kind + "Label", gameObject, font );
			Util.SetLabelInfo(
				label, desc, mBaseDepth + 3, offerJellyPos, 18, 0, 0, UIWidget.Pivot.Center );
			DialogBase.SetDialogLabelEffect( label );
		}
			
		float   descYen   = -390f;
		float   descHYen  = 79;
		float   descWYen  = 480;
		desc = string.Format( Localization.Get( "FreeSD_Notice" ) );
		if( GameMain.EventInfo != null && !string.IsNullOrEmpty( GameMain.EventInfo.OfferWallNotice ) ){
			desc = GameMain.EventInfo.OfferWallNotice;
		}
		
		// 説明
		label = Util.CreateLabel( "Notice", gameObject, font );
		Util.SetLabelInfo(
			label, desc, mBaseDepth + 4, new Vector3( 0f, descYen , 0f ), 18, 0, 0, UIWidget.Pivot.Center );
		DialogBase.SetDialogLabelEffect( label );
		label.color = Color.red;
		label.SetDimensions( (int)descWYen, (int)descHYen );
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		
		float posYCloseButton  = -490f;

		UIImageButton cbtn = Util.CreateJellyImageButton(
			"CloseButton", gameObject, atlasL );
		Util.SetImageButtonInfo(
			cbtn, "7", "7", "7",
			mBaseDepth + 4, new Vector3( 0f, posYCloseButton, 0f ), Vector3.one);
		Util.AddImageButtonMessage(
			cbtn, gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick );
	}

	/// <summary>
	/// Ignored while busy or outside MAIN, which blocks a second offer while one is in flight or
	/// its error dialog is open.
	/// </summary>
	public void OnOfferButtonPushed( GameObject go )
	{
		if( GetBusy() ) return;
		if( mState.GetStatus() != STATE.MAIN ) return;

		GameMain.OfferWallKind kind = GameMain.OfferWallKind.ANY;
		mButtons.TryGetValue( go, out kind );
		if( kind == GameMain.OfferWallKind.ANY )
		{
			JALTAROLog.W( "Unknown Offer selected: " + kind );
			return;
		}
		
		DoOffer( kind );
	}

	private void DoOffer( GameMain.OfferWallKind _kind )
	{
		try
		{
			// Status goes to WAIT before opening, so the button and cancel handlers stay blocked
			// during the call.
			mState.Change(STATE.WAIT);

			mKind = _kind;
			
			// Marks the reward as in progress; OnApplicationPause reads this flag to tell OnReward
			// that the user came back.
			mFreeRewarding = true;
			mFreeRewardingExit = false;

			// A false return resets the flags and shows the error dialog, which holds the status
			// in WAIT until it is closed.
			if( !kr.OpenOffer( _kind ) )
			{
				mFreeRewarding     = false;
				mFreeRewardingExit = true;
				
				JALTAROLog.W( "Offer error: " + _kind );
				OfferError( _kind );
				return;
			}
			
			mState.Change(STATE.REWARD);
		}
		catch( Exception e )
		{
			// On an exception the status goes straight back to MAIN, without the error dialog.
			JALTAROLog.W( "Offer failed by: " + _kind, e );
			mState.Change(STATE.MAIN);
		}
	}
	
	private void OfferError( GameMain.OfferWallKind _kind )
	{
		mState.Change(STATE.WAIT);
		
		// The error dialog is created under this dialog's parent, not as a child, with a depth 70
		// above so it draws on top.
		GameObject dialogParent = gameObject.transform.parent.gameObject;
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", dialogParent ).AddComponent<ConfirmDialog>();
		string desc = string.Format( Localization.Get( "FreeSD_Error_Desc" ), _kind );
		mConfirmDialog.Init( Localization.Get( "FreeSD_Error_Title" ), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true );
		mConfirmDialog.SetClosedCallback( OnOfferErrorDialogClosed );
		mConfirmDialog.SetBaseDepth( mBaseDepth + 70 );
	}
	
	private void OnOfferErrorDialogClosed( ConfirmDialog.SELECT_ITEM item )
	{
		mConfirmDialog = null;
		mState.Change( STATE.MAIN );
		return;
	}

	/// <summary>
	/// Acts on resume only. If an offer was open, it sets the exit flag so the next OnReward
	/// finishes without asking whether the offer is still showing.
	/// </summary>
	private void OnApplicationPause( bool pauseStatus )
	{
		if( pauseStatus ) return;
		
		JALTAROLog.I( string.Format( "OfferWallDialog : rewarding={0} rewardingExit={1}", mFreeRewarding, mFreeRewardingExit ) );
		
		if( mFreeRewarding )
		{
			mFreeRewardingExit = true;
		}
	}

	private void OnReward()
	{
		// Until resume sets the exit flag, the status stays REWARD for as long as the game reports
		// the offer as showing.
		if( !mFreeRewardingExit )
		{
			if( kr.IsOfferShowing( mKind ) ) return;
		}

		mFreeRewarding = false;
		mFreeRewardingExit = true;
		mFreeRewardingExitTime = Time.realtimeSinceStartup;
		
		JALTAROLog.I( string.Format( "OfferWallDialog : OnReward finish={0}", mFreeRewardingExitTime ) );
		mState.Change( STATE.REWARD_END );
	}
	
	private void OnRewardEnd()
	{
		float TIMEOUT_SECONDS = 1.0f;
		// After more than one second since OnReward, finishing is forced; before that, a true
		// WaitBackFromRewarding keeps REWARD_END for another frame. For example, with exit at 10.0
		// s, a check at 10.6 s still waits, while a check at 11.1 s finishes.
		if( ( Time.realtimeSinceStartup - mFreeRewardingExitTime ) > TIMEOUT_SECONDS )
		{
			JALTAROLog.I( "OnRewardEnd timeout: " + mKind );
		}
		else if( kr.WaitBackFromRewarding( mKind ) )
		{
			return;
		}
		
		JALTAROLog.I( string.Format( "OfferWallDialog : OnReward succeed" ) );
		
		// Both outcomes, a reported return or a timeout, mark the reward as succeeded and record
		// the bonus time before MAIN resumes.
		kr.FreeRewardingSucceed = true;
		kr.mPlayer.LastRewardBonusTime = DateTimeUtil.UnitTimeEpoch;
		mState.Change( STATE.MAIN );
	}

	public override void OnOpenFinished()
	{
	}

    public override void OnCloseFinished()
    {
		if (mConfirmDialog != null) 	mConfirmDialog.Close();

		if( mCallback != null ){
			mCallback();
		}
	}
	
    public override void Close()
    {
		if (mConfirmDialog != null ) 	mConfirmDialog.Close();
		
		base.Close();
	}

	/// <summary>
	/// The back key goes through the cancel path, so it is ignored while busy or outside MAIN.
	/// </summary>
	public override void OnBackKeyPress ()
	{
		OnCancelPushed( null );
	}

	/// <summary>
	/// 中止ボタン押下
	/// </summary>
	/// <param name='go'>
	/// 本ボタンのオブジェクト
	/// </param>
	public void OnCancelPushed(GameObject go)
	{
		if( GetBusy() ) return;
		if( mState.GetStatus() != STATE.MAIN ) return;
		
		kr.Sound.PlaySe( Res.SOUND_INDEX.SE_NEGATIVE, -1, 1.0f );
		Close();
	}
	
	/// <summary>
	/// 閉じるダイアログコールバック登録
	/// </summary>
	/// <param name='callback'>
	/// コールバック.
	/// </param>
	public void SetClosedCallback( OnDialogClosed callback ){
		mCallback = callback;
	}
}
