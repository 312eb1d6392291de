/*
 * Shows a message box with a cancel button over the puzzle screen, sized and placed from the
 * values given to Init. BuildDialog reads those values, so Init must come first. The cancel button
 * works only when no tutorial is playing and the puzzle manager is in SELECT. The owner can hook
 * into open finished, close start and closed through three separate callbacks.
 */
using UnityEngine;

public class BoosterMessageDialog : DialogBase
{
	public delegate void OnDialogCloseStart();
	public delegate void OnDialogClosed();
	public delegate void OnDialogOpenFinished();

	OnDialogClosed	mCallback;
	OnDialogCloseStart	mCallbackCloseStart;
	OnDialogOpenFinished	mCallbackOpenFinished;

	Vector2 mOfs = Vector2.zero;
	/// <summary>
	/// Frame and collider height; Init's default is 125.
	/// </summary>
	float mHeight = 0;
	string mMessage;
	UILabel mMessageLabel;

	/// <summary>
	/// The cancel handler reads its state, so it must be set before any cancel press.
	/// </summary>
	public PuzzleManager mManager;

	public BoosterMessageDialog()
	{
	}


	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();

		if ( GetBusy() )
		{
			return;
		}
	}


	// ダイアログの見た目を作成
	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage( Res.IMAGE.HUD );
		UIFont font = SDGraphics.LoadFont();

		mDialogFrame = Util.CreateSprite( "DlgBase", gameObject, atlas );
		Util.SetSpriteInfo( mDialogFrame, "61", mBaseDepth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center );
		mDialogFrame.type = UIBasicSprite.Type.Advanced;
		mDialogFrame.centerType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.leftType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.topType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.rightType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.bottomType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.SetDimensions( 560, (int)mHeight );
		// Centers the frame so its top edge sits 10 above the dialog origin. For example, a height
		// of 125 gives 10 - 62.5 = -52.5.
		float style = 10.0f- mHeight/2.0f;
		mDialogFrame.gameObject.transform.localPosition = new Vector3( 0.0f, style, 0.0f );
		gameObject.transform.localPosition = new Vector3(mOfs.x, mOfs.y, 0.0f); //ダイアログ全体はダイアログのてっぺんを基準に配置するのでずらす

		// A solid box 650 wide, the frame's height and center, so taps on the message do not fall
		// through to the puzzle beneath.
		BoxCollider collider3D = gameObject.AddComponent<BoxCollider>();
		collider3D.center = new Vector3(0f,style,0f);
		collider3D.size = new Vector3(650f,mHeight,1f);
		collider3D.isTrigger = false;


		mMessageLabel = Util.CreateLabel( "Desc", gameObject, font );
		Util.SetLabelInfo( mMessageLabel, mMessage, mBaseDepth + 3, new Vector3( 0.0f, -55.0f, 0.0f ), 28, 0, 0, UIWidget.Pivot.Center );
		SetDialogLabelEffect( mMessageLabel );
		mMessageLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		mMessageLabel.SetDimensions( 480, 60 );
		CreateCancelButton( "OnCancelPushed" );
	}

	public void Init(string message, Vector2 ofs, PuzzleManager _manager, float height=125.0f)
	{
		mMessage = message;
		mOfs = ofs;
		mHeight = height;

		mManager = _manager;
	}

	//伝言メッセージ書き換え用
	public void ChangeText(string a_message)
	{
		mMessage = a_message;
		Util.SetLabelText(mMessageLabel, a_message);
	}

	public override void OnOpenFinished()
	{
		if (mCallbackOpenFinished != null)
		{
			mCallbackOpenFinished();
		}
	}

	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			mCallback();
		}
	}

	public override void OnBackKeyPress()
	{
		OnCancelPushed( null );
	}

	public void OnCancelPushed(GameObject go)
	{
		//チュートリアル中はボタンロック
		if ( mGame.mTutorial.IsTutorialPlaying() )
		{
			return;
		}

		//パズル処理中はボタンロック
		if ( mManager.mState.GetStatus() != PuzzleManager.STATE.SELECT )
		{
			return;
		}

		// Runs before Close starts, while mCallback runs only after closing finishes.
		if (mCallbackCloseStart != null)
		{
			mCallbackCloseStart();
		}

		Close();	// ダイアログを閉じる
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}

	public void SetCloseStartCallback(OnDialogCloseStart callback)
	{
		mCallbackCloseStart = callback;
	}

	public void SetOpenFinishedCallback(OnDialogOpenFinished callback)
	{
		mCallbackOpenFinished = callback;
	}
}
