/*
 * A message popup that shows one localized, optionally formatted line on an event-atlas frame,
 * with an optional title bar, a dim backdrop and a close or skip button. Init (either overload)
 * and the public mEventAtlas and mBarSpriteName must be set before BuildDialog, which reads them
 * all. A tap on close or skip plays a sound and calls Close. OnCloseFinished then passes mSkiped
 * to the callback from SetClosedCallback and destroys the object. SetInputEnable may be called
 * before or after BuildDialog, because the flag is stored and applied again when the cancel button
 * is created.
 */
using UnityEngine;

public class TrialEventMessageDialog : DialogBase
{
	public enum STATE
	{
		MAIN = 0,
		WAIT,
	};

	public delegate void OnDialogClosed(bool skiped);

	/// <summary>
	/// Advanced on every frame in Update, whether busy or not. Close is ignored while the status is
	/// WAIT.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>( STATE.MAIN );

	private TrialEventMessageDialog.OnDialogClosed mCallback = null;
	private string mDescKey;
	private object[] mDescArgs;
	private bool mFilter = true;
	private float mFilterAlpha;
	private bool mCloseEnable = true;
	private bool mSkipEnable = false;
	private bool mIsNext = false;
	public JALTAROImage mEventAtlas;
	public string mBarSpriteName;
	private UIImageButton mCancelButton = null;
	private UIImageButton mSkipButton = null;
	bool mInputEnable = true;
	bool mSkiped = false;
	
	/// <summary>
	/// Short form: no format arguments, black filter at alpha 0.35, close enabled, skip disabled,
	/// and the non-next close button at x 195.
	/// </summary>
	public void Init(string desc_key)
	{
		mDescKey = desc_key;
		mDescArgs = null;
		mFilter = true;
		mFilterAlpha = 0.35f;
		mCloseEnable = true;
		mSkipEnable = false;
		mIsNext = false;
	}

	/// <summary>
	/// filerColor is used only as the filter's alpha, and the RGB stays black. isNext picks the
	/// localized cancel button at x 75 over the HUD one at x 195.
	/// </summary>
	public void Init(string desc_key, object[] args, bool filter, float filerColor, bool close, bool skip, bool isNext = false)
	{
		mDescKey = desc_key;
		mDescArgs = args;
		mFilter = filter;
		mFilterAlpha = filerColor;
		mCloseEnable = close;
		mSkipEnable = skip;
		mIsNext = isNext;
	}
	
	public override void Start()
	{
		base.Start();
	}
	
	/// <summary>
	/// Neither state has per-frame work, but mState.Update is still called on both the busy and the
	/// idle path.
	/// </summary>
	public override void Update()
	{
		base.Update();
		if (GetBusy()) {
			mState.Update();
			return;
		}
		switch (mState.GetStatus()) {
		case STATE.MAIN:
		break;

		case STATE.WAIT:
		break;
		}
		mState.Update();
	}
	
	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage filterAtlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
		JALTAROImage localizeAtlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont font = SDGraphics.LoadFont();
		if (mFilter) {
			UISprite filter = Util.CreateSprite("Filter", gameObject, filterAtlas);
			Util.SetSpriteInfo(filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
			filter.type = UIBasicSprite.Type.Sliced;	// スライスがオンの場合は6番以降の引数が無視される.
			filter.SetDimensions (3000, 3000);
			filter.color = new Color(0.0f, 0.0f, 0.0f, mFilterAlpha);
			NGUITools.AddWidgetCollider(filter.gameObject);	// パネル外タップで閉じる対策
		}

		// The label defaults to 480x196 centred at y 0. With a title bar sprite placed at y 40, it
		// shrinks to 128 high and moves down to y -26.
		int height = 196;
		int ey = 0;

		mDialogFrame = Util.CreateSprite ("DlgBase", gameObject, mEventAtlas);
		Util.SetSpriteInfo (mDialogFrame, "28", mBaseDepth + 1, new Vector3 (0.0f, -210.0f, 0.0f), Vector3.one, false);
		if (!string.IsNullOrEmpty(mBarSpriteName))
		{
			UISprite barSprite = Util.CreateSprite ("Title", mDialogFrame.gameObject, mEventAtlas);
			Util.SetSpriteInfo (barSprite, mBarSpriteName, mBaseDepth + 2, new Vector3(0.0f, 40.0f, 0.0f), Vector3.one, false);
			height = 128;
			ey = -26;
		}

		UILabel messageText = Util.CreateLabel ("Desc", mDialogFrame.gameObject, font);
		// Both branches pass the text through string.Format. Without mDescArgs, doubled braces
		// still collapse, and a placeholder such as {0} in the text throws FormatException, so
		// texts with placeholders need arguments.
		if (mDescArgs == null) {
			Util.SetLabelInfo (messageText, string.Format (Localization.Get (mDescKey)), mBaseDepth + 3,
					new Vector3 (0.0f, ey, 0.0f), 26, 0, 0, UIWidget.Pivot.Center);
		} else {
			Util.SetLabelInfo (messageText, string.Format (Localization.Get (mDescKey), mDescArgs), mBaseDepth + 3,
					new Vector3 (0.0f, ey, 0.0f), 26, 0, 0, UIWidget.Pivot.Center);
		}
		messageText.color = Def.DEFAULT_MESSAGE_COLOR;
		// Long text is scaled down to fit the 480-wide box rather than spilling out of it.
		messageText.overflowMethod = UILabel.Overflow.ShrinkContent;
		messageText.alignment = NGUIText.Alignment.Center;
		messageText.SetDimensions (480, height);
		// Close with isNext builds the localized cancel button at x 75. Because the next if fails
		// in that case, its else-if can still add a skip button at x 195, so close plus isNext
		// plus skip shows both buttons.
		if (mCloseEnable && mIsNext) {
			UIImageButton cancelButton = Util.CreateJellyImageButton ("ButtonCancel", gameObject, localizeAtlas);
			Util.SetImageButtonInfo (cancelButton, "89", "89", "89", mBaseDepth + 3, new Vector3 (75.0f, -100.0f, 0.0f), Vector3.one);
			Util.AddImageButtonMessage (cancelButton, gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
			mCancelButton = cancelButton;
			// Applies any SetInputEnable value given before this button existed.
			SetInputEnable (mInputEnable);
		} 
		// Close without isNext builds the HUD cancel button at 0.8 scale. In that case no skip
		// button is ever built, whatever mSkipEnable holds.
		if (mCloseEnable && !mIsNext) {
			UIImageButton cancelButton = Util.CreateJellyImageButton ("ButtonCancel", gameObject, atlas);
			Util.SetImageButtonInfo (cancelButton, "49", "49", "49", mBaseDepth + 3, new Vector3 (195.0f, -100.0f, 0.0f), new Vector3(0.8f, 0.8f, 1.0f));
			Util.AddImageButtonMessage (cancelButton, gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
			// Sets the jelly base scale to the same 0.8 as the local scale above.
			cancelButton.GetComponent<JellyImageButton>().SetBaseScale(0.8f);
			mCancelButton = cancelButton;
			SetInputEnable (mInputEnable);
		} else if(mSkipEnable){
			UIImageButton skipButton = Util.CreateJellyImageButton ("ButtonSkip", gameObject, atlas);
			Util.SetImageButtonInfo (skipButton, "49", "49", "49", mBaseDepth + 3, new Vector3 (195.0f, -100.0f, 0.0f), new Vector3(0.8f, 0.8f, 1.0f));
			Util.AddImageButtonMessage (skipButton, gameObject, "OnSkipPushed", UIButtonMessage.Trigger.OnClick);
			skipButton.GetComponent<JellyImageButton>().SetBaseScale(0.8f);
			mSkipButton = skipButton;
		}
	}

	/// <summary>
	/// Only the cancel button is affected; the skip button is never disabled here. Before
	/// BuildDialog the value is just kept. Enabling also shakes the button.
	/// </summary>
	public void SetInputEnable(bool enable)
	{
		mInputEnable = enable;
		if (mCancelButton == null)
		{
			return;			
		}
		JellyImageButton jid = mCancelButton.GetComponent<JellyImageButton>();
		jid.SetButtonEnable (enable); // 押しても無反応に.
		if (enable)
			jid.Shake();
	}

	public override void OnOpenFinished()
	{
	}
	
	/// <summary>
	/// A close request during WAIT is dropped, and the dialog stays open.
	/// </summary>
	public override void Close()
	{	
		if (mState.GetStatus() == STATE.WAIT) {
			return;
		}
		base.Close();
	}

	/// <summary>
	/// The callback runs before the GameObject is destroyed. Its argument is true only after the
	/// skip button.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			mCallback(mSkiped);
		}
		GameObject.Destroy(gameObject);
	}

	//AndroidのBackKey用.
	public override void OnBackKeyPress()
	{
	}

	/// <summary>
	/// Taps are ignored while the button is disabled by SetInputEnable or the dialog is busy.
	/// mSkiped stays false, so the callback receives false.
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		if (! mCancelButton.GetComponent<JellyImageButton>().IsEnable() ) {
			return;
		}
		if (!GetBusy()) {
			mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_NEGATIVE, -1 );
			Close();
		}
	}

	/// <summary>
	/// mSkiped is set before Close so that OnCloseFinished reports true.
	/// </summary>
	public void OnSkipPushed(GameObject go)
	{
		if (! mSkipButton.GetComponent<JellyImageButton>().IsEnable() ) {
			return;
		}
		if (!GetBusy()) {
			mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_NEGATIVE, -1 );
			mSkiped = true;
			Close();
		}
	}

	public void SetClosedCallback(TrialEventMessageDialog.OnDialogClosed callback)
	{
		mCallback = callback;
	}
}
