/*
 * Builds a full-screen list of login-lottery rewards and opens a help popup for three of its rows.
 * BuildDialog lays out a backdrop, five row icons, divider lines, localized text and three help
 * buttons that all call OnHelpPushed on this object. The pressed button's GameObject name picks
 * which popup opens. While a popup is open the state stays in WAIT, so more help or cancel presses
 * are ignored, and the popup's close callback returns it to MAIN. Closing runs the optional
 * callback from SetClosedCallback and then destroys the dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoginLotteryRewardListDialog : DialogBase
{
	/// <summary>
	/// Run once the close animation has finished, just before the dialog object is destroyed; when
	/// null, nothing runs.
	/// </summary>
	private System.Action mCallback = null;

	/// <summary>
	/// MAIN accepts help and cancel presses; WAIT blocks both while a help popup is open.
	/// </summary>
	public enum STATE {
		MAIN = 0,
		WAIT,
	}
	private StatusManager< STATE > mState = new StatusManager<STATE>( STATE.MAIN );

	/// <summary>
	/// These strings become the help buttons' GameObject names and are matched against go.name in
	/// OnHelpPushed. Renaming only one side makes that button open an empty popup.
	/// </summary>
	private const string InfiniteHeartHelpName = "InfiniteHeartHelp";
	private const string ContinueHelpName = "ContinueHelp";
	private const string BoosterHelpName = "BoosterHelp";

	public override void Update()
	{
		base.Update();
		// While the dialog is busy only the state machine advances, and the per-state switch below
		// is skipped.
		if( GetBusy() ) {
			mState.Update();
			return;
		}
		switch( mState.GetStatus() ) {
		case STATE.MAIN:
				break;
		case STATE.WAIT:
				break;
		}

		mState.Update();
	}
	
	public override void OnOpening()
	{
	}

	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage( Res.IMAGE.HUD );
		JALTAROImage animeAtlas = SDGraphics.LoadImage( Res.IMAGE.ANIMATIONHUD );
		JALTAROImage backAtlas = SDGraphics.LoadImage( Res.IMAGE.MAPHUD );
		JALTAROImage atlasL = SDGraphics.LoadImage( Res.IMAGE.LOCALIZEMAPHUD );
		UIFont font = SDGraphics.LoadFont();
		UISprite sprite = null;
		string key = null;

		var windowSize = Util.LogScreenSize();

		CreateHeader( "24", atlas, atlasL );
		key = "176";
		sprite = Util.CreateSprite( "Background", gameObject, animeAtlas );
		Util.SetSpriteInfo( sprite, key, mBaseDepth + 1, Vector3.zero, Vector3.one, false );
		sprite.type = UIBasicSprite.Type.Sliced;
		// Sized two pixels wider and taller than the logical screen, so a 640x1136 screen gives a
		// 642x1138 sprite.
		sprite.SetDimensions( (int)windowSize.x + 2, (int)windowSize.y + 2 );
		
		key = "60";
		sprite = Util.CreateSprite( "Background", gameObject, backAtlas );
		Util.SetSpriteInfo( sprite, key, mBaseDepth + 2, new Vector3( 0.0f, 25.0f, 0.0f ), Vector3.one, false );
		sprite.type = UIBasicSprite.Type.Sliced;
		// The panel is centred at y = 25 and is 830 tall, so it spans y = 440 down to y = -390.
		sprite.SetDimensions( 600, 830 );

		// The five row icons share x = -220 and sit at y 340, 200, -10, -210 and -315, roughly
		// level with the first text line of each row group below.
		key = "248";
		sprite = Util.CreateSprite( "Ball1", gameObject, animeAtlas );
		Util.SetSpriteInfo( sprite, key, mBaseDepth + 3, new Vector3( -220.0f, 340.0f, 0.0f ), Vector3.one, false );

		key = "288";
		sprite = Util.CreateSprite( "Ball2", gameObject, animeAtlas );
		Util.SetSpriteInfo( sprite, key, mBaseDepth + 3, new Vector3( -220.0f, 200.0f, 0.0f ), Vector3.one, false );

		key = "250";
		sprite = Util.CreateSprite( "Ball3", gameObject, animeAtlas );
		Util.SetSpriteInfo( sprite, key, mBaseDepth + 3, new Vector3( -220.0f, -10.0f, 0.0f ), Vector3.one, false );

		key = "251";
		sprite = Util.CreateSprite( "Ball4", gameObject, animeAtlas );
		Util.SetSpriteInfo( sprite, key, mBaseDepth + 3, new Vector3( -220.0f, -210.0f, 0.0f ), Vector3.one, false );

		key = "249";
		sprite = Util.CreateSprite( "Ball5", gameObject, animeAtlas );
		Util.SetSpriteInfo( sprite, key, mBaseDepth + 3, new Vector3( -220.0f, -315.0f, 0.0f ), Vector3.one, false );

		// One sprite key serves all four 450x10 dividers. They sit at y 260, 140, -160 and -265,
		// each falling between two neighbouring icon rows.
		key = "252";
		sprite = Util.CreateSprite( "Line1", gameObject, animeAtlas );
		Util.SetSpriteInfo( sprite, key, mBaseDepth + 3, new Vector3( 0.0f, 260.0f, 0.0f ), Vector3.one, false );
		sprite.SetDimensions( 450, 10 );

		sprite = Util.CreateSprite( "Line2", gameObject, animeAtlas );
		Util.SetSpriteInfo( sprite, key, mBaseDepth + 3, new Vector3( 0.0f, 140.0f, 0.0f ), Vector3.one, false );
		sprite.SetDimensions( 450, 10 );

		sprite = Util.CreateSprite( "Line3", gameObject, animeAtlas );
		Util.SetSpriteInfo( sprite, key, mBaseDepth + 3, new Vector3( 0.0f, -160.0f, 0.0f ), Vector3.one, false );
		sprite.SetDimensions( 450, 10 );

		sprite = Util.CreateSprite( "Line4", gameObject, animeAtlas );
		Util.SetSpriteInfo( sprite, key, mBaseDepth + 3, new Vector3( 0.0f, -265.0f, 0.0f ), Vector3.one, false );
		sprite.SetDimensions( 450, 10 );

		// Every label is left-pivoted at x = -150, so text starts to the right of the icons and
		// grows rightward. Only this first label uses a line spacing of 15; the rest use 3.
		UILabel label = Util.CreateLabel( "Desc", gameObject, font );
		Util.SetLabelInfo( label, Localization.Get( "LoginLottery_RewardList_1st" ), mBaseDepth + 3, new Vector3( -150.0f, 330.0f, 0.0f ), 22, 0, 0, UIWidget.Pivot.Left );
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		label.spacingX = 1;
		label.spacingY = 15;

		label = Util.CreateLabel( "Desc1", gameObject, font );
		Util.SetLabelInfo( label, Localization.Get( "LoginLottery_RewardList_2stNotice" ), mBaseDepth + 3, new Vector3( -150.0f, 200.0f, 0.0f ), 22, 0, 0, UIWidget.Pivot.Left );
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		label.spacingX = 1;
		label.spacingY = 3;

		label = Util.CreateLabel( "Desc2", gameObject, font );
		Util.SetLabelInfo( label, Localization.Get( "LoginLottery_RewardList_3stNotice" ), mBaseDepth + 3, new Vector3( -150.0f, 80.0f, 0.0f ), 22, 0, 0, UIWidget.Pivot.Left );
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		label.spacingX = 1;
		label.spacingY = 3;

		label = Util.CreateLabel( "Desc3", gameObject, font );
		// The same booster notice key is used again for Desc5, so one text appears under two
		// different prize lines.
		Util.SetLabelInfo( label, Localization.Get( "LoginLottery_RewardList_BoosterNotice" ), mBaseDepth + 3, new Vector3( -150.0f, 30.0f, 0.0f ), 22, 0, 0, UIWidget.Pivot.Left );
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		label.spacingX = 1;
		label.spacingY = 3;
		
		label = Util.CreateLabel( "Desc4", gameObject, font );
		Util.SetLabelInfo( label, Localization.Get( "LoginLottery_RewardList_4stNotice" ), mBaseDepth + 3, new Vector3( -150.0f, -50.0f, 0.0f ), 22, 0, 0, UIWidget.Pivot.Left );
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		label.spacingX = 1;
		label.spacingY = 3;

		label = Util.CreateLabel( "Desc5", gameObject, font );
		Util.SetLabelInfo( label, Localization.Get( "LoginLottery_RewardList_BoosterNotice" ), mBaseDepth + 3, new Vector3( -150.0f, -100.0f, 0.0f ), 22, 0, 0, UIWidget.Pivot.Left );
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		label.spacingX = 1;
		label.spacingY = 3;

		label = Util.CreateLabel( "Desc6", gameObject, font );
		// The shared "etc" format receives an item name and a second string: the heart name with
		// "1" here, and the medal name with "2" in Desc7.
		Util.SetLabelInfo( label, string.Format( Localization.Get( "LoginLottery_RewardList_etc" ), Localization.Get( "Gift_ItemNameHeart" ), "1" ), mBaseDepth + 3, new Vector3( -150.0f, -210.0f, 0.0f ), 22, 0, 0, UIWidget.Pivot.Left );
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		label.spacingX = 1;
		label.spacingY = 3;
		
		label = Util.CreateLabel( "Desc7", gameObject, font );
		Util.SetLabelInfo( label, string.Format( Localization.Get( "LoginLottery_RewardList_etc" ), Localization.Get( "Gift_Medal" ), "2" ), mBaseDepth + 3, new Vector3( -150.0f, -315.0f, 0.0f ), 22, 0, 0, UIWidget.Pivot.Left );
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		label.spacingX = 1;
		label.spacingY = 3;

		var ssSprite = Util.CreateUISsSprite( "Snoopy", gameObject, Res.ANIMATION_INDEX.LOGINLOTTERY_REWARDLIST, Vector3.zero, Vector3.one, mBaseDepth + 3 );
		// This puts the animation below the panel's lower edge at y = -390.
		ssSprite.transform.localPosition = new Vector3( 132.0f, -485.0f, 0.0f );
		
		key = "177";

		// Each help button lives under its own ScaleObject parent. The 0.8 scale is applied to
		// that parent, so the button keeps the unit scale given by SetImageButtonInfo. The three
		// parents sit at x = 237, at y 333, 200 and 75, beside the first three reward groups.
		var scaleObject0 = Util.CreateGameObject( "ScaleObject", gameObject);
		var imageButton0 = Util.CreateJellyImageButton( InfiniteHeartHelpName, scaleObject0, animeAtlas );
		Util.SetImageButtonInfo( imageButton0, key, key, key, mBaseDepth+3, Vector3.zero, Vector3.one );
		// All three buttons call the same handler, which tells them apart only by GameObject name.
		Util.AddImageButtonMessage( imageButton0, gameObject, "OnHelpPushed", UIButtonMessage.Trigger.OnClick );
		scaleObject0.transform.localPosition = new Vector3(237.0f, 333.0f, 0.0f );
		scaleObject0.transform.localScale =new Vector3( 0.8f, 0.8f, 1.0f);
		
		var scaleObject1 = Util.CreateGameObject( "ScaleObject", gameObject);
		var imageButton1 = Util.CreateJellyImageButton( ContinueHelpName, scaleObject1, animeAtlas );
		Util.SetImageButtonInfo( imageButton1, key, key, key, mBaseDepth+3, Vector3.zero, Vector3.one );
		Util.AddImageButtonMessage( imageButton1, gameObject, "OnHelpPushed", UIButtonMessage.Trigger.OnClick );
		scaleObject1.transform.localPosition = new Vector3( 237.0f, 200.0f, 0.0f );
		scaleObject1.transform.localScale = new Vector3( 0.8f, 0.8f, 1.0f);

		var scaleObject2 = Util.CreateGameObject( "ScaleObject", gameObject);
		var imageButton2 = Util.CreateJellyImageButton( BoosterHelpName, scaleObject2, animeAtlas );
		Util.SetImageButtonInfo( imageButton2, key, key, key, mBaseDepth+3, Vector3.zero, Vector3.one );
		Util.AddImageButtonMessage( imageButton2, gameObject, "OnHelpPushed", UIButtonMessage.Trigger.OnClick );
		scaleObject2.transform.localPosition = new Vector3( 237.0f, 75.0f, 0.0f );
		scaleObject2.transform.localScale = new Vector3( 0.8f, 0.8f, 1.0f);

	}

	/// <summary>
	/// Presses are dropped while the dialog is busy or not in MAIN, so a second popup cannot open
	/// over the first.
	/// </summary>
	public void OnHelpPushed( GameObject go )
	{
		if( GetBusy() ) {
			return;
		}

		if( mState.GetStatus() != STATE.MAIN ) {
			return;
		}
		// WAIT holds until the popup's close callback resets the state to MAIN; until then cancel
		// and back-key presses are ignored too.
		mState.Reset( STATE.WAIT, true );

		string strTitle = string.Empty;
		string strHelp = string.Empty;
		string strHelpComment = string.Empty;
		System.Collections.Generic.List< GenelalDialogUISpriteData > spriteData = new System.Collections.Generic.List<GenelalDialogUISpriteData>();
		System.Collections.Generic.List< GenelalDialogUILabelData > labelData = new System.Collections.Generic.List<GenelalDialogUILabelData>();

		// A name that matches no case leaves all three strings empty. It then reaches the else
		// branch below and opens a GeneralDialog with an empty title and no sprites or labels.
		switch( go.name ) {
		case InfiniteHeartHelpName:
					strTitle = Localization.Get( "LoginLottery_RewardHelpTitle" );
					strHelp = Localization.Get( "LoginLottery_RewardHelp" );
					strHelpComment = Localization.Get( "LoginLottery_RewardHelpComment" );
			break;
		case ContinueHelpName:
					strTitle = Localization.Get( "LoginLottery_RewardContinueHelpTitle" );
					strHelp = Localization.Get( "LoginLottery_RewardContinueHelp" );
					strHelpComment = Localization.Get( "LoginLottery_RewardContinueHelpComment" );
			break;
		case BoosterHelpName:
					strTitle = Localization.Get( "LoginLottery_RewardBoosterHelpTitle" );
					strHelp = Localization.Get( "LoginLottery_RewardBoosterHelp" );
					strHelpComment = Localization.Get( "LoginLottery_RewardBoosterHelpComment" );
			break;
		}
	

		
		// The infinite-heart help uses a close-only confirm dialog with a comment line. The other
		// two use a GeneralDialog filled from the sprite and label lists.
		if( go.name == InfiniteHeartHelpName ) {
			ConfirmCommentDialog dialog = Util.CreateGameObject( 		"ConfirmDialog", gameObject).AddComponent<ConfirmCommentDialog>();
			dialog.Init( strTitle, strHelp, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true );
			dialog.InitComment( strHelpComment );
			// Base depth +15 places the popup above every widget built in BuildDialog, the highest
			// of which uses +3.
			dialog.SetBaseDepth( mBaseDepth + 15 );
			dialog.SetModifySpacing( 1, 3 );
			dialog.SetClosedCallback( ( ConfirmDialog.SELECT_ITEM si ) => {
				mState.Reset( STATE.MAIN, true );
			} );
		} else {
			GeneralDialog dialog = Util.CreateGameObject( 		"ConfirmDialog", gameObject).AddComponent<GeneralDialog>();
			dialog.Init( DIALOG_SIZE.MEDIUM_L, strTitle, () => {
				mState.Reset( STATE.MAIN, true );
			} );
			// Both list-filling branches put the help text at y = -250 and the comment at y =
			// -350. The sprites differ per help type.
			if( go.name == ContinueHelpName ) {
				spriteData.Add( GenelalDialogUISpriteData.Create( Res.IMAGE.LOCALIZEHUD, "193", new Vector3( 0, -140, 0 ), 2 ) );
				spriteData.Add( GenelalDialogUISpriteData.Create_Scale( Res.IMAGE.HUD, "26", new Vector3( 86, - 140, 0 ), 3, new Vector3( 0.8f, 0.8f, 0.8f ) ) );

				labelData.Add( GenelalDialogUILabelData.Create( strHelp, 26, new Vector3( 0, -250, 0 ), 2, UIWidget.Pivot.Top ) );
				labelData.Add( GenelalDialogUILabelData.Create( strHelpComment, 24, new Vector3( 0, -350, 0 ), 2, UIWidget.Pivot.Top ) );
			}
				


			if( go.name == BoosterHelpName ) {
				// Two sprite groups are anchored at x = 90 and x = -90. Each entry's position is
				// its own offset plus pos, so "188" lands at (-7, 8.5) + (90, -150) = (83,
				// -141.5).
				var pos = new Vector3( 90, -150, 0 );
				spriteData.Add( GenelalDialogUISpriteData.Create( Res.IMAGE.LOCALIZEHUD, "188", new Vector3( -7, 8.5f, 0 ) + pos, 2 ) );
				spriteData.Add( GenelalDialogUISpriteData.Create_Scale( Res.IMAGE.HUD, "141", new Vector3( 0, 0, 0 ) + pos, 3, new Vector3( 0.6f, 0.6f, 1.0f ) ) );
				spriteData.Add( GenelalDialogUISpriteData.Create( Res.IMAGE.LOCALIZEHUD, "189", new Vector3( 24, -21, 0 ) + pos, 4 ) );
				spriteData.Add( GenelalDialogUISpriteData.Create_Scale( Res.IMAGE.HUD, "27", new Vector3( 27, -20, 0 ) + pos, 5, new Vector3( 0.8f, 0.8f, 1.0f ) ) );
	
				pos = new Vector3( -90, -150, 0 );
				spriteData.Add( GenelalDialogUISpriteData.Create( Res.IMAGE.HUD, "40", new Vector3( 0, 0, 0 ) + pos, 2 ) );
				spriteData.Add( GenelalDialogUISpriteData.Create( Res.IMAGE.LOCALIZEHUD, "190", new Vector3( 7, -31, 0 ) + pos, 3 ) );
				spriteData.Add( GenelalDialogUISpriteData.Create_ScaleColor( Res.IMAGE.HUD, "27", new Vector3( 58, -33, 0 ) + pos, 4, new Vector3( 0.8f, 0.8f, 1.0f ),  Color.red ) );
				spriteData.Add( GenelalDialogUISpriteData.Create( Res.IMAGE.HUD, "391", new Vector3( 30, -20, 0 ) + pos, 5 ) );
				
				labelData.Add( GenelalDialogUILabelData.Create( strHelp, 26, new Vector3( 0, -250, 0 ), 2, UIWidget.Pivot.Top ) );
				labelData.Add( GenelalDialogUILabelData.Create( strHelpComment, 24, new Vector3( 0, -350, 0 ), 2, UIWidget.Pivot.Top ) );
			}

			// The lists are handed over only after both name checks, so a GeneralDialog for an
			// unmatched name receives them empty.
			dialog.SetSpriteData( spriteData );
			dialog.SetLabelData( labelData );
			dialog.SetBaseDepth( mBaseDepth + 15 );
		}
	}

		
	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		// The callback runs before Destroy, while this dialog's GameObject still exists.
		if( mCallback != null ) {
			mCallback();
		}
		UnityEngine.Object.Destroy( gameObject );
	}

	public override void Close()
	{
		base.Close();
	}

	public override void OnBackKeyPress()
	{
		// The back key follows the cancel path, passing null because no button is involved. It is
		// therefore ignored while busy or while a help popup holds the state in WAIT.
		OnCancelPushed( null );
	}

	public void OnCancelPushed( GameObject go )
	{
		if( GetBusy() ) {
			return;
		}

		if( mState.GetStatus() != STATE.MAIN ) {
			return;
		}

		// The negative sound plays only when the close actually goes ahead, after both guards
		// pass.
		mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_NEGATIVE );
		Close();
	}

	public void SetClosedCallback( System.Action callback )
	{
		// Replaces any earlier callback, so only the last one set runs on close.
		mCallback = callback;
	}
}
