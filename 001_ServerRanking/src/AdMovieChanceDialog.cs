/*
 * Shows a modal offer to watch an ad movie for a booster chance, and reports whether the player
 * chose to watch or cancel. BuildDialog builds a dim full-screen filter beside the dialog and a
 * window that starts well above its final place. Update then runs WaitInUpdate in the WAITIN
 * state. After a short delay this snaps the window into place and spins and scales the dialog in
 * with iTween, and OnTweenFinish moves the state to MAIN. Button handlers act only in MAIN; the
 * chosen item is kept until OnCloseFinished passes it to the callback set by SetClosedCallback and
 * destroys the dialog.
 */
using UnityEngine;

public class AdMovieChanceDialog : DialogBase
{
	public enum SELECT_ITEM
	{
		NEGATIVE = 0,
		POSITIVE,
	}

	public delegate void OnDialogClosed(SELECT_ITEM i);

	public enum STATE
	{
		WAITIN = 0,
		IN,
		MAIN,
		WAIT,
	}

	/// <summary>
	/// Phases in order: WAITIN until the delay ends, IN while the tweens run, then MAIN, the only
	/// state in which the buttons respond.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.WAITIN);

	/// <summary>
	/// The choice handed to mCallback after closing; it stays NEGATIVE (the enum's zero value)
	/// unless Watch was pressed.
	/// </summary>
	SELECT_ITEM		mSelectItem;
	OnDialogClosed	mCallback;


	///////////////////////////////////////////////////
	//
	//	　定数
	//
	///////////////////////////////////////////////////
	public GameObject	m_windowBase;
	/// <summary>
	/// Seconds counted in WAITIN; exactly 0 marks the first frame, which triggers the position
	/// reset in WaitInUpdate.
	/// </summary>
	float				m_waitTimer = 0.0f;

	const float			cWaitTime = 0.075f;


	///////////////////////////////////////////////////
	//
	//	　変数
	//
	///////////////////////////////////////////////////
	UISprite mFilter;


	///////////////////////////////////////////////////
	//
	//	　処理
	//
	///////////////////////////////////////////////////
	public override void Start()
	{
		base.Start();
	}


	//------------------------------------------------------------------------------
	//
	// メインループ
	//
	//------------------------------------------------------------------------------
	public override void Update()
	{
		base.Update();

		// While the base dialog is busy, only the state manager is advanced and no phase logic
		// runs.
		if ( GetBusy() )
		{
			mState.Update();
			return;
		}

		switch ( mState.GetStatus() )
		{
		case STATE.WAITIN:
			WaitInUpdate();
			break;
		case STATE.IN:
			break;
		case STATE.MAIN:
			break;
		case STATE.WAIT:
			break;
		}

		mState.Update();
	}


	public void Init()
	{
	}


	/// <summary>
	/// Waits cWaitTime seconds, then starts the entrance tweens. On the first frame the window base
	/// takes the dialog's y and the dialog goes to the origin with zero scale, so the window keeps
	/// its on-screen height and grows from nothing. For example, with the dialog at y 260, the
	/// window base goes to 260 and the dialog to (0,0,0).
	/// </summary>
	public void WaitInUpdate()
	{
		if ( cWaitTime > m_waitTimer )
		{
			if ( m_waitTimer == 0.0f )
			{
				m_windowBase.transform.localPosition = new Vector3( 0.0f, base.gameObject.transform.localPosition.y, 0.0f );
				base.gameObject.transform.localPosition = Vector3.zero;
				base.gameObject.transform.localScale = Vector3.zero;
			}

			m_waitTimer += Time.deltaTime;
		}
		else
		{
			// Scale 0 to 1 over 0.4 s; its completion message OnTweenFinish is what moves the
			// state to MAIN.
			TweenUtil.ScaleTo( base.gameObject, Vector3.one, iTween.EaseType.easeInOutSine, iTween.LoopType.none, 0.4f, "OnTweenFinish" );
			
			// Runs a number from 0 to -720 degrees over the same 0.4 s, two full turns, which
			// OnWaitInTweenUpdate applies as a z rotation. iTween calls these handlers by their
			// string names, so renaming a method breaks it.
			iTween.ValueTo( base.gameObject, iTween.Hash(
								"from",			0.0f,
								"to",			-720.0f,
								"time",			0.4f,
								"easetype",		iTween.EaseType.easeInOutQuad,
								"onupdate",		"OnWaitInTweenUpdate",
								"oncomplete",	"OnWaintInTweenComplete"
								) );

			// Moving to IN right away stops WaitInUpdate from starting the tweens again on the
			// next frame.
			mState.Change(STATE.IN);
		}
	}


	private void OnWaitInTweenUpdate( float value )
	{
		base.gameObject.transform.localRotation = Quaternion.Euler( new Vector3( 0.0f, 0.0f, value ) );
	}

	/// <summary>
	/// Clears any rotation left over from easing, so the dialog rests exactly upright.
	/// </summary>
	private void OnWaintInTweenComplete()
	{
		base.gameObject.transform.localRotation = Quaternion.identity;
	}


	/// <summary>
	/// Runs when the scale tween ends. Reparenting the filter under the dialog means Destroy in
	/// OnCloseFinished removes it as well. Resetting the timer lets a later WAITIN pass run its
	/// first-frame setup again.
	/// </summary>
	private void OnTweenFinish()
	{
		base.gameObject.transform.localScale = Vector3.one;
		mFilter.gameObject.transform.parent = base.gameObject.transform;
		mState.Change( STATE.MAIN );

		m_waitTimer = 0.0f;
	}


	// ダイアログの見た目を作成
	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage( Res.IMAGE.HUD );
		JALTAROImage localizeatlas = SDGraphics.LoadImage( Res.IMAGE.LOCALIZEHUD );
		JALTAROImage animationatlas = SDGraphics.LoadImage( Res.IMAGE.ANIMATIONHUD );
		JALTAROImage localizeAtlas = SDGraphics.LoadImage( Res.IMAGE.LOCALIZEPUZZLEHUD );
		UIFont font = SDGraphics.LoadFont();
		UILabel label;
		string text;
		UISprite sprite;
		UIImageButton button;
		
		JALTAROImage FadeAtlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
		// Created under the parent rather than the dialog, so the entrance scale and spin do not
		// shrink or rotate the dim layer. The 3000x3000 size at 35% black covers the screen, and
		// its collider swallows taps meant for what lies behind.
		UISprite filter = Util.CreateSprite( "Filter", gameObject.transform.parent.gameObject, FadeAtlas );
		mFilter = filter;
		Util.SetSpriteInfo( filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center );
		filter.type = UIBasicSprite.Type.Sliced;
		filter.SetDimensions(3000, 3000);
		filter.color = new Color(0f, 0f, 0f, 0.35f);
		NGUITools.AddWidgetCollider(filter.gameObject);

		m_windowBase = Util.CreateGameObject( "WindowBase", base.gameObject );

		mDialogFrame = Util.CreateSprite( "DlgBase", m_windowBase, animationatlas );
		Util.SetSpriteInfo( mDialogFrame, "52", mBaseDepth + 1, new Vector3( 0, -92, 0 ), Vector3.one, false, UIWidget.Pivot.Center );
		mDialogFrame.type = UIBasicSprite.Type.Advanced;
		mDialogFrame.centerType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.leftType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.topType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.rightType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.bottomType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.SetDimensions( 560, 580 );

		// Replaces the position given just above. Moving the frame down by half its 580 height
		// puts its top near the dialog's origin.
		mDialogFrame.gameObject.transform.localPosition = new Vector3(0, -280, 0);

		base.gameObject.transform.localPosition = new Vector3(0, 260, 0);//ダイアログ全体はダイアログのてっぺんを基準に配置するのでずらす

		//ウインドウをフリック出来るとこまで移動させる。
		Vector2 screenSize = Util.LogScreenSize();
		float PuzzleBottomOffset = 750.0f;
		// Places the window off the top of the screen until WaitInUpdate resets it. For example, a
		// 1136-high screen gives 568 - 260 + 750 = 1058.
		m_windowBase.transform.localPosition = new Vector3(0.0f, ((screenSize.y / 2.0f) - base.gameObject.transform.localPosition.y) + PuzzleBottomOffset, 0.0f );

		sprite = Util.CreateSprite( "BoosterChance", m_windowBase, localizeAtlas );
		Util.SetSpriteInfo( sprite, "3", mBaseDepth + 4, new Vector3( 0.0f, 35.5f, 0.0f ), Vector3.one, false, UIWidget.Pivot.Center );

		sprite = Util.CreateSprite("SpecialPrice", m_windowBase, atlas);
		Util.SetSpriteInfo(sprite, "451", mBaseDepth + 3, new Vector3(0, -86, 0), Vector3.one, false, UIWidget.Pivot.Center);
		sprite.type = UIBasicSprite.Type.Advanced;
		sprite.centerType = UIBasicSprite.AdvancedType.Sliced;
		sprite.leftType   = UIBasicSprite.AdvancedType.Sliced;
		sprite.topType    = UIBasicSprite.AdvancedType.Sliced;
		sprite.rightType  = UIBasicSprite.AdvancedType.Sliced;
		sprite.bottomType = UIBasicSprite.AdvancedType.Sliced;
		sprite.SetDimensions(480, 146);

		AdMovieChanceInfo chance_info = Marketing.AdMovie.GetAdMovieChanceInfo();

		// The solo wording applies only when the info names a single booster (nonzero
		// ChanceBooster). A null info or a zero value both fall back to the general text.
		if ( chance_info != null && chance_info.ChanceBooster != 0 )
		{
			text = Localization.Get( "BoosterChance_Desc_Upper_Solo" );
		}
		else
		{
			text = Localization.Get("BoosterChance_Desc_Upper");
		}
		
		label = Util.CreateLabel( "Desc", sprite.gameObject, font );
		Util.SetLabelInfo( label, text, mBaseDepth + 4, new Vector3( 0.0f, -3.5f, 0.0f ), 26, 0, 0, UIWidget.Pivot.Center );
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		label.color = Color.white;
		label.spacingY = 10;
		label.SetDimensions( 540, 80 );

		sprite = Util.CreateSprite("BoosterBoard", m_windowBase, atlas);
		Util.SetSpriteInfo(sprite, "350", mBaseDepth + 2, new Vector3(0, -250, 0), Vector3.one, false, UIWidget.Pivot.Center);
		sprite.type = UIBasicSprite.Type.Advanced;
		sprite.centerType = UIBasicSprite.AdvancedType.Sliced;
		sprite.leftType   = UIBasicSprite.AdvancedType.Tiled;
		sprite.topType    = UIBasicSprite.AdvancedType.Tiled;
		sprite.rightType  = UIBasicSprite.AdvancedType.Tiled;
		sprite.bottomType = UIBasicSprite.AdvancedType.Tiled;
		sprite.SetDimensions(500, 325);

		// With no chance info, no booster icons are drawn at all.
		if ( chance_info != null )
		{
			//ブースター
			if ( chance_info.ChanceBooster == 0 )
			{
				sprite = Util.CreateSprite("BoosterIcon", m_windowBase, atlas);
				Util.SetSpriteInfo(sprite, "36", mBaseDepth + 3, new Vector3(0, -230, 0), Vector3.one, false, UIWidget.Pivot.Center);
				sprite.SetDimensions(136, 136);

				sprite = Util.CreateSprite("BoosterIcon", m_windowBase, atlas);
				Util.SetSpriteInfo(sprite, "40", mBaseDepth + 3, new Vector3(-134, -230, 0), Vector3.one, false, UIWidget.Pivot.Center);
				sprite.SetDimensions(136, 136);

				sprite = Util.CreateSprite("BoosterIcon", m_windowBase, atlas);
				Util.SetSpriteInfo(sprite, "38", mBaseDepth + 3, new Vector3(134, -230, 0), Vector3.one, false, UIWidget.Pivot.Center);
				sprite.SetDimensions(136, 136);
			}
			else
			{
				string sprite_name = "0";
				// Maps the booster number to its icon. Values outside 1 to 3 use the same icon as
				// 1.
				switch( chance_info.ChanceBooster )
				{
					case 1:
					default:
						sprite_name = "40";
						break;
					case 2:
						sprite_name = "36";
						break;
					case 3:
						sprite_name = "38";
						break;
				}

				sprite = Util.CreateSprite("BoosterIcon", m_windowBase, atlas);
				Util.SetSpriteInfo(sprite, sprite_name, mBaseDepth + 3, new Vector3(0, -230, 0), Vector3.one, false, UIWidget.Pivot.Center);
				sprite.SetDimensions(136, 136);
			}
		}

		{
			text = Localization.Get("BoosterChance_Desc_Bottom");
			label = Util.CreateLabel( "WarningDesc", m_windowBase, font );
			Util.SetLabelInfo( label, text, mBaseDepth + 3, new Vector3( 0.0f, -360.0f, 0.0f ), 20, 0, 0, UIWidget.Pivot.Center );
			label.spacingY = 10;
			SetDialogLabelEffect( label );
			label.color = Color.red;
		}

		button = Util.CreateJellyImageButton("WatchButton", m_windowBase, localizeatlas);
		Util.SetImageButtonInfo( button, "126", "126", "126", mBaseDepth + 3, new Vector3(0, -465, 0), Vector3.one);
		Util.AddImageButtonMessage(button, gameObject, "OnWatchPushed", UIButtonMessage.Trigger.OnClick);

		{
			text = Localization.Get("BoosterChance_Desc_Ryou");
			label = Util.CreateLabel( "WarningRyou", m_windowBase, font );
			Util.SetLabelInfo( label, text, mBaseDepth + 3, new Vector3( 0.0f, -532.0f, 0.0f ), 20, 0, 0, UIWidget.Pivot.Center );
			label.spacingY = 10;
			SetDialogLabelEffect( label );
			label.color = Color.black;
		}

		button = Util.CreateJellyImageButton("ButtonCansel", m_windowBase, localizeatlas);
		// Sits 60 below the frame's bottom edge: -580 - 60 = -640.
		Util.SetImageButtonInfo(button, "7", "7", "7", mBaseDepth + 3, new Vector3(0.0f, -mDialogFrame.height - 60.0f, 0.0f), Vector3.one);
		Util.AddImageButtonMessage(button, gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
	}

	public override void OnOpenFinished()
	{
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_UNLOCK);
	}

	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			mCallback( mSelectItem );
		}

		Destroy(gameObject);
	}

	public override void OnBackKeyPress()
	{
		OnCancelPushed( null );
	}

	/// <summary>
	/// The state checks keep a tap during the entrance from closing the dialog. Unlike cancel, this
	/// path plays no sound.
	/// </summary>
	public void OnWatchPushed(GameObject go)
	{
		if ( GetBusy() )
		{
			return;
		}

		if ( mState.GetStatus() != STATE.MAIN )
		{
			return;
		}

		if ( GetBusy() )
		{
			return;
		}

		if ( mState.GetStatus() != STATE.MAIN )
		{
			return;
		}

		mSelectItem = SELECT_ITEM.POSITIVE;
		Close();	// ダイアログを閉じる
	}

	/// <summary>
	/// Reached from the cancel button and, through OnBackKeyPress, from the device back key.
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		if ( GetBusy() )
		{
			return;
		}

		if ( mState.GetStatus() != STATE.MAIN )
		{
			return;
		}

		mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_NEGATIVE );

		mSelectItem = SELECT_ITEM.NEGATIVE;
		Close();	// ダイアログを閉じる
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}

}
