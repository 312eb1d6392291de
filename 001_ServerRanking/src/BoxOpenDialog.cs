/*
 * Draws a small untitled dialog frame with a cancel handler and a callback on close. The state
 * starts at WAIT_TAP, and cancel closes the dialog only in MAIN. After closing, the callback runs
 * and the object is destroyed.
 */
using UnityEngine;

public class BoxOpenDialog : DialogBase
{
	public delegate void OnDialogClosed();

	public enum STATE
	{
		WAIT_TAP = 0,
		MAIN,
		WAIT,
	}

	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.WAIT_TAP);

	OnDialogClosed	mCallback;


	public BoxOpenDialog()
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

		switch ( mState.GetStatus() )
		{
		case STATE.WAIT_TAP:
			break;
		case STATE.MAIN:
			break;
		case STATE.WAIT:
			break;
		}
	}


	// ダイアログの見た目を作成
	public override void BuildDialog()
	{
		InitDialogFrame( DIALOG_SIZE.SMALL, DIALOG_STYLE.NONTITLED, "", 0.0f, "61" );
	}


	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			mCallback();
		}

		Destroy(gameObject);
	}

	public void Init( Def.BOX_TYPE boxType, int itemIndex )
	{
	}

	public override void OnBackKeyPress()
	{
		OnCancelPushed( null );
	}

	public void OnCancelPushed(GameObject go)
	{
		if ( GetBusy() )
		{
			return;
		}

		// In any state other than MAIN, including the initial WAIT_TAP, a cancel or back press is
		// ignored.
		if ( mState.GetStatus() != STATE.MAIN )
		{
			return;
		}

		Close();	// ダイアログを閉じる
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
}
