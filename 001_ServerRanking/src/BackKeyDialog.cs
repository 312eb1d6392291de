/*
 * Shows a small yes/no dialog opened from the back key, with a description text and a charm
 * picture. Init stores the text, a vertical offset and two callbacks. BuildDialog reads these, so
 * Init must run first. Yes calls the exit callback and leaves the dialog open; No or back plays a
 * sound and closes it, and OnCloseFinished calls the close callback and destroys the object. Both
 * paths first switch the state from MAIN to WAIT, so only the first tap is acted on.
 */
using UnityEngine;

public class BackKeyDialog : DialogBase
{
	public delegate void OnDialogClosed();
	public delegate void OnExitPushed();

	public enum STATE
	{
		MAIN = 0,
		WAIT,
	}

	OnDialogClosed	mCallback;
	/// <summary>
	/// Called by the Yes button; the dialog stays open.
	/// </summary>
	OnExitPushed	mReturnCallback;

	string mDesc = string.Empty;

	UISprite		mCharm;

	StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

	float mOfsY = 0f;

	public BackKeyDialog()
	{
	}

	public void Init( string Desc, OnDialogClosed close_callback, OnExitPushed exit_callback, float OfsY = 0f )
	{
		mDesc       = Desc;
		mOfsY       = OfsY;
		SetClosedCallback( close_callback, exit_callback );
	}

	public override void Start()
	{
		base.Start();
	}


	public override void Update()
	{
		base.Update();
	}


	// ダイアログの見た目を作成
	public override void BuildDialog()
	{
		base.BuildDialog();

		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage LocalizeAtlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont font = SDGraphics.LoadFont();

		// mOfsY from Init moves the frame vertically.
		InitDialogFrame(DIALOG_SIZE.SMALL, DIALOG_STYLE.NONTITLED, string.Empty, mOfsY, "61");

		UILabel label;

		label = Util.CreateLabel("Desc", gameObject, font );
		Util.SetLabelInfo(label, mDesc, mBaseDepth + 3, new Vector3(0, -45, 0), 30, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect( label );
		label.SetDimensions(mDialogFrame.width - 30, mDialogFrame.height - 50);
		label.overflowMethod = UILabel.Overflow.ResizeHeight;

		mCharm = Util.CreateSprite("Charm", gameObject, atlas);
		Util.SetSpriteInfo(mCharm, "185", mBaseDepth + 2, new Vector3(235, -112.5f, 0), new Vector3(0.5f, 0.5f, 1), true, UIWidget.Pivot.Center);

		UIImageButton button;
		button = Util.CreateJellyImageButton("Yes", gameObject, LocalizeAtlas);
		Util.SetImageButtonInfo(button, "8", "8", "8", mBaseDepth + 4, new Vector3(-85f, -125f, 0), new Vector3(0.8f, 0.8f, 1f));
		Util.AddImageButtonMessage(button, gameObject, "OnReturnPushed", UIButtonMessage.Trigger.OnClick);
		// Matches the 0.8 scale set just above, so the jelly press effect works from the smaller
		// size and does not jump back to full size.
		button.GetComponent<JellyImageButton>().SetBaseScale(0.8f);

		button = Util.CreateJellyImageButton("No", gameObject, LocalizeAtlas);
		Util.SetImageButtonInfo(button, "9", "9", "9", mBaseDepth + 4, new Vector3(85f, -125f, 0), new Vector3(0.8f, 0.8f, 1f));
		Util.AddImageButtonMessage(button, gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
		button.GetComponent<JellyImageButton>().SetBaseScale(0.8f);

		JALTAROImage FadeAtlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UISprite filter = Util.CreateSprite( "Filter", gameObject, FadeAtlas );
		Util.SetSpriteInfo( filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center );
		filter.type = UIBasicSprite.Type.Sliced;
		filter.SetDimensions(3000, 3000);
		filter.color = new Color( 0.0f, 0.0f, 0.0f, 0.35f );
		// The full-screen filter's collider blocks taps to the screen behind.
		NGUITools.AddWidgetCollider(filter.gameObject);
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

	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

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

		// Leaving MAIN at once makes any later tap on either button return early.
		mState.Reset(STATE.WAIT, true);

		mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_NEGATIVE );
		
		Close();	// ダイアログを閉じる
	}

	public void SetClosedCallback( OnDialogClosed callback, OnExitPushed ret_callback )
	{
		mCallback = callback;
		mReturnCallback = ret_callback;
	}

	/// <summary>
	/// Runs the exit callback without calling Close, so OnCloseFinished and the close callback do
	/// not follow from this path.
	/// </summary>
	public void OnReturnPushed()
	{
		if ( GetBusy() )
		{
			return;
		}

		if ( mState.GetStatus() != STATE.MAIN )
		{
			return;
		}

		mState.Reset(STATE.WAIT, true);

		if( mReturnCallback != null )
		{
			mReturnCallback();
		}		
	}

	public override void Close()
	{
		base.Close();
	}

	/// <summary>
	/// Coroutine that swaps the charm's sprite after 0.1 s and waits another 0.4 s before closing.
	/// With no charm it closes at once.
	/// </summary>
	System.Collections.IEnumerator CloseEvent()
	{
		if ( mCharm != null )
		{
			yield return new WaitForSeconds(0.1f);
			mCharm.spriteName = "109";
			yield return new WaitForSeconds(0.4f);
		}
		Close();

		yield break;
	}
}
