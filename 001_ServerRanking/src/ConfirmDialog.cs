/*
 * Builds a generic confirmation dialog and reports which of its buttons was pressed. Init stores
 * the title, text, style and size, and the optional setters tune the layout; BuildDialog reads all
 * of these once to lay out the frame, a dimming filter, the message label and the buttons for the
 * chosen style. Each button handler stores POSITIVE or NEGATIVE and calls Close. OnCloseFinished
 * then hands that value to the callback, destroys the object and runs the base close logic. Layout
 * settings must therefore be set before BuildDialog runs.
 */
using UnityEngine;

public class ConfirmDialog : DialogBase
{
	/// <summary>
	/// BuildDialog has no case for YES_NO or OK_CANCEL, so both fall to its default two-button
	/// layout, with image "8" on the left for positive and "9" on the right for negative.
	/// </summary>
	public enum CONFIRM_DIALOG_STYLE
	{
		//1ボタン
		OK_ONLY = 0,	

		//2ボタン
		YES_NO = 1,		
		OK_CANCEL = 2,	
		
		CLOSE_ONLY = 3,

		RETRY_CLOSE = 4,

		CONFIRM_CLOSE = 5,

		RETRY_GIVEUP = 6,

		RETRY_LATER = 7,

		NEXT = 8,
		
		CUSTOM_POSITIVE_ONLY = 9,
		
		CUSTOM_POSITIVE_AND_CLOSEBUTTON = 10,
	};
	
	/// <summary>
	/// Select item.
	/// </summary>
	public enum SELECT_ITEM
	{
		POSITIVE,
		NEGATIVE,
		/// <summary>
		/// These aliases share POSITIVE's value, so a comparison against any of them matches a
		/// POSITIVE result.
		/// </summary>
		YES = POSITIVE, OK = POSITIVE, BUTTON0 = POSITIVE, BUTTON_YES = POSITIVE, HELP = POSITIVE,	// names callers use for the positive button
	}
	
	/// <summary>
	/// Receives the stored choice from OnCloseFinished after the dialog has finished closing.
	/// </summary>
	public delegate void OnDialogClosed(SELECT_ITEM i);
	
	//select item
	private SELECT_ITEM mSelectItem;
	
	//mode
	protected CONFIRM_DIALOG_STYLE mConfirmStyle;

	/// <summary>
	/// Picks both the frame size and, in BuildDialog, the preset Y positions for the message and
	/// the buttons; CUSTUM takes them from mCustomMessageY and mCustomButtonY instead.
	/// </summary>
	protected DIALOG_SIZE mDialogSize;
	
	//text
	protected string mTitle;
	protected string mDescription;
	/// <summary>
	/// When true, BuildDialog wraps the description in an NGUI color tag instead of applying the
	/// dialog label effect.
	/// </summary>
	protected bool   mDescriptionColor;
	
	//callback
	private OnDialogClosed mCallback = null;

	/// <summary>
	/// Added to the size-based message Y after the preset is chosen; it moves only the message,
	/// never the buttons.
	/// </summary>
	protected float offsetMessageY = 0.0f; // offset

	/// <summary>
	/// A value of zero or less leaves the label's own spacing untouched, so this cannot be used to
	/// reduce spacing to zero.
	/// </summary>
	private int modifySpacingX = 0;
	private int modifySpacingY = 0;

	protected int fontsize = 30;
	protected bool mButtonSeEnable = true;
	protected bool mTitleEnable = true;

	private int mCustomImage = 0; //only for: CONFIRM_DIALOG_STYLE.CUSTOM_POSITIVE_ONLY, CUSTOM_POSITIVE_AND_CLOSEBUTTON
	private int mCustomMessageY = 0; // only for Custom SIZE
	private int mCustomButtonY = 0; // only for Custom SIZE
	
	public ConfirmDialog() {
		
	}
	
	/// <summary>
	/// Factory that adds a plain ConfirmDialog component to a new child object, marks it for
	/// auto-destroy and sets its base depth. Subclasses are not created through this path.
	/// </summary>
	static public ConfirmDialog Create(GameObject parent, int uiDepth, System.Action<ConfirmDialog> _didCloseFinishedEvent = null) {
		GameObject obj = Util.CreateGameObject("ConfirmDialog", parent);
		ConfirmDialog dialog = obj.AddComponent<ConfirmDialog>();
		dialog.IsAutoDestroy = true;
		dialog.SetBaseDepth(uiDepth);
		
		if (_didCloseFinishedEvent != null) {
			// Wraps the caller's typed handler so the base class's DialogBase event hands it the
			// dialog cast back to ConfirmDialog.
			dialog.DidCloseFinishedEvent = (DialogBase d) => { _didCloseFinishedEvent(d as ConfirmDialog); };
		}
		return dialog;
	}
	// ---------------------	
	
	// Use this for initialization
	public override void Start() {
		base.Start();
	}
	
	// Update is called once per frame
	public override void Update() {
		base.Update();
	}
	
	// UI構築
	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		
		UIFont atlasFont = SDGraphics.LoadFont();
		
		// With mTitleEnable false the frame is built title-less, and mTitle is passed along but
		// has no role in that style.
		InitDialogFrame(mDialogSize, mTitleEnable ? DIALOG_STYLE.TITLED : DIALOG_STYLE.TITLE_LESS, mTitle, 0, "61");

		UILabel label;
		
		UIImageButton button;

		//メッセージの高さと、ボタンの高さを先に決めておく
		float messageY = -110.0f;
		float buttonY = -280.0f;
		// The initial values match MEDIUM and stay in place for any size not listed. For example,
		// LARGE gives message -180 and buttons -490; with offsetMessageY 20, the message ends at
		// -160.
		switch (mDialogSize)
		{
			case DIALOG_SIZE.SMALL:
				messageY = -65.0f;
				buttonY = -130.0f;
				break;
			case DIALOG_SIZE.MEDIUM:
				messageY = -110.0f;
				buttonY = -280.0f;
				break;
			case DIALOG_SIZE.MEDIUM_L:
				messageY = -155.0f;
				buttonY = -385.0f;
				break;
			case DIALOG_SIZE.LARGE:
				messageY = -180.0f;
				buttonY = -490.0f;
				break;
			case DIALOG_SIZE.LARGE_TALL:
				messageY = -265.0f;
				buttonY = -590.0f;
				break;
			case DIALOG_SIZE.XLARGE:
				messageY = -310.0f; 
				buttonY = -690.0f;
				break;
			case DIALOG_SIZE.CUSTUM:
				messageY = (float)mCustomMessageY;
				buttonY = (float)mCustomButtonY;
				break;
		}
		messageY += offsetMessageY;
		
		//Filter
		JALTAROImage atlasFilter = SDGraphics.LoadImage(Res.IMAGE.FADE);
		// A 3000x3000 sliced sprite, tinted black at 35% alpha, sits at the base depth behind
		// everything else. Its collider catches touches, so UI behind the dialog cannot be
		// pressed.
		UISprite sprite = Util.CreateSprite("Filter", this.gameObject, atlasFilter);
        Util.SetSpriteInfo(sprite, "2", mBaseDepth, Vector3.zero, Vector3.one);
		sprite.type = UIBasicSprite.Type.Sliced;
		sprite.SetDimensions(3000, 3000);
		sprite.color = new Color(0.0f, 0.0f, 0.0f, 0.35f);
		NGUITools.AddWidgetCollider(sprite.gameObject);
		
		// Description
		label = Util.CreateLabel("Desc", this.gameObject, atlasFont);
		
		if(!mDescriptionColor) {
			Util.SetLabelInfo(label, mDescription, this.mBaseDepth + 4, new Vector3(0.0f, messageY, 0.0f),fontsize,0,0,UIWidget.Pivot.Center);
			SetDialogLabelEffect(label);
		} else {
			string coloredMessage = mDescription;
			// Builds an NGUI hex color tag from the default message color. For example, r=1,
			// g=0.5, b=0 gives (int)255, (int)127.5=127 and 0, which formats as "[FF7F00]"; the
			// trailing "[-]" closes the tag.
			coloredMessage = string.Format("[{0:X2}{1:X2}{2:X2}]",
			                               (int)(Def.DEFAULT_MESSAGE_COLOR.r * 255),
			                               (int)(Def.DEFAULT_MESSAGE_COLOR.g * 255),
			                               (int)(Def.DEFAULT_MESSAGE_COLOR.b * 255)) +
				coloredMessage +
					"[-]";
			Util.SetLabelInfo(label, coloredMessage, this.mBaseDepth + 4, new Vector3(0.0f, messageY, 0.0f),fontsize,0,0,UIWidget.Pivot.Center);
			
			// The label tint is set to white so that the color comes from the tag alone.
			label.color = Color.white;
		}
		// The width is fixed to the frame width minus 30, and ResizeHeight lets long text grow
		// taller rather than wider.
		label.SetDimensions(this.mDialogFrame.width-30, this.mDialogFrame.height-50);
		label.overflowMethod = UILabel.Overflow.ResizeHeight;
		if (modifySpacingX > 0) {label.spacingX = modifySpacingX;}
		if (modifySpacingY > 0) {label.spacingY = modifySpacingY;}
		
		// Single-button styles center their button at x 0, while two-button styles put positive at
		// x -130 and negative at x +130, all at buttonY.
		switch (mConfirmStyle)
		{
		case CONFIRM_DIALOG_STYLE.OK_ONLY:
		case CONFIRM_DIALOG_STYLE.CLOSE_ONLY:
		case CONFIRM_DIALOG_STYLE.NEXT:
			button = Util.CreateJellyImageButton("ButtonPositive", this.gameObject, atlas);
			// OK_ONLY keeps image "8", CLOSE_ONLY switches to "7" and NEXT to "6"; all three
			// report POSITIVE.
			string imageString = "8";
			if (mConfirmStyle == CONFIRM_DIALOG_STYLE.CLOSE_ONLY)
			{
				imageString = "7";
			}
			if (mConfirmStyle == CONFIRM_DIALOG_STYLE.NEXT)
			{
				imageString = "6";
			}
			Util.SetImageButtonInfo(button, imageString, imageString, imageString, this.mBaseDepth + 4, new Vector3(0.0f, buttonY, 0.0f), Vector3.one);
			Util.AddImageButtonMessage(button, this.gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			break;
		case CONFIRM_DIALOG_STYLE.RETRY_CLOSE:
			button = Util.CreateJellyImageButton("ButtonPositive", this.gameObject, atlas);
			Util.SetImageButtonInfo(button, "5", "5", "5", this.mBaseDepth + 4, new Vector3(-130.0f, buttonY, 0.0f), Vector3.one);
			Util.AddImageButtonMessage(button, this.gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			button = Util.CreateJellyImageButton("ButtonNegative", this.gameObject, atlas);
			Util.SetImageButtonInfo(button, "7", "7", "7", this.mBaseDepth + 4, new Vector3(130.0f, buttonY, 0.0f), Vector3.one);
			Util.AddImageButtonMessage(button, this.gameObject, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
			break;
		case CONFIRM_DIALOG_STYLE.CONFIRM_CLOSE:
			button = Util.CreateJellyImageButton("ButtonPositive", this.gameObject, atlas);
			Util.SetImageButtonInfo(button, "50", "50", "50", this.mBaseDepth + 4, new Vector3(-130.0f, buttonY, 0.0f), Vector3.one);
			Util.AddImageButtonMessage(button, this.gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			button = Util.CreateJellyImageButton("ButtonNegative", this.gameObject, atlas);
			Util.SetImageButtonInfo(button, "7", "7", "7", this.mBaseDepth + 4, new Vector3(130.0f, buttonY, 0.0f), Vector3.one);
			Util.AddImageButtonMessage(button, this.gameObject, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
			break;
		case CONFIRM_DIALOG_STYLE.RETRY_GIVEUP:
			button = Util.CreateJellyImageButton("ButtonPositive", this.gameObject, atlas);
			Util.SetImageButtonInfo(button, "127", "127", "127", this.mBaseDepth + 4, new Vector3(-130.0f, buttonY, 0.0f), Vector3.one);
			Util.AddImageButtonMessage(button, this.gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			button = Util.CreateJellyImageButton("ButtonNegative", this.gameObject, atlas);
			Util.SetImageButtonInfo(button, "128", "128", "128", this.mBaseDepth + 4, new Vector3(130.0f, buttonY, 0.0f), Vector3.one);
			Util.AddImageButtonMessage(button, this.gameObject, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
			break;
		case CONFIRM_DIALOG_STYLE.RETRY_LATER:
			button = Util.CreateJellyImageButton("ButtonPositive", this.gameObject, atlas);
			Util.SetImageButtonInfo(button, "185", "185", "185", this.mBaseDepth + 4, new Vector3(-130.0f, buttonY, 0.0f), Vector3.one);
			Util.AddImageButtonMessage(button, this.gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			button = Util.CreateJellyImageButton("ButtonNegative", this.gameObject, atlas);
			Util.SetImageButtonInfo(button, "186", "186", "186", this.mBaseDepth + 4, new Vector3(130.0f, buttonY, 0.0f), Vector3.one);
			Util.AddImageButtonMessage(button, this.gameObject, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
			break;
		case CONFIRM_DIALOG_STYLE.CUSTOM_POSITIVE_ONLY:
			button = Util.CreateJellyImageButton("ButtonPositive", this.gameObject, atlas);
			{
			// The stored number is used as the sprite name, so an unset mCustomImage gives "0".
			string imageS = mCustomImage.ToString();
			Util.SetImageButtonInfo(button, imageS, imageS, imageS, this.mBaseDepth + 4, new Vector3(0.0f, buttonY, 0.0f), Vector3.one);
			Util.AddImageButtonMessage(button, this.gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			}
			break;
		case CONFIRM_DIALOG_STYLE.CUSTOM_POSITIVE_AND_CLOSEBUTTON:
			button = Util.CreateJellyImageButton("ButtonPositive", this.gameObject, atlas);
			{
			string imageS = mCustomImage.ToString();
			Util.SetImageButtonInfo(button, imageS, imageS, imageS, this.mBaseDepth + 4, new Vector3(0.0f, buttonY, 0.0f), Vector3.one);
			Util.AddImageButtonMessage(button, this.gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			// Adds the base class's cancel button, routed to OnNegativePushed, next to the single
			// custom positive button.
			CreateCancelButton("OnNegativePushed");
			}
			break;
			// Catches YES_NO, OK_CANCEL and any value without its own case.
			default:
			button = Util.CreateJellyImageButton("ButtonPositive", this.gameObject, atlas);
			Util.SetImageButtonInfo(button, "8", "8", "8", this.mBaseDepth + 4, new Vector3(-130.0f, buttonY, 0.0f), Vector3.one);
			Util.AddImageButtonMessage(button, this.gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			button = Util.CreateJellyImageButton("ButtonNegative", this.gameObject, atlas);
			Util.SetImageButtonInfo(button, "9", "9", "9", this.mBaseDepth + 4, new Vector3(130.0f, buttonY, 0.0f), Vector3.one);
			Util.AddImageButtonMessage(button, this.gameObject, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
			break;
		}
	}
	
	/// <summary>
	/// Uses MEDIUM size and an uncolored message, then applies the open-sound flag; the other Init
	/// overloads leave the open sound setting as it was.
	/// </summary>
	public void Init(string title, string desc, CONFIRM_DIALOG_STYLE style, bool openSeEnable = true) {
		Init(title, desc, style, DIALOG_SIZE.MEDIUM);
		this.SetOpenSeEnable(openSeEnable);
	}
	public void Init(string title, string desc, CONFIRM_DIALOG_STYLE style, DIALOG_SIZE size) {
		mTitle = title;
		mDescription = desc;
		mConfirmStyle = style;
		mDialogSize = size;
		mDescriptionColor = false;
	}

	/// <summary>
	/// The same as the size overload, but it lets the caller choose the colored-message path used
	/// in BuildDialog.
	/// </summary>
	public void Init(string title, string desc, CONFIRM_DIALOG_STYLE style, DIALOG_SIZE size, bool messageColor) {
		mTitle = title;
		mDescription = desc;
		mConfirmStyle = style;
		mDialogSize = size;
		mDescriptionColor = messageColor;
	}

	// Dialogが表示された時のコールバック
	public override void OnOpenFinished()
	{
	}
	
	// Dialogが閉じた時のコールバック
	public override void OnCloseFinished()
	{
		// mSelectItem is never initialized, so if the dialog closes without either handler
		// running, the callback gets POSITIVE, the enum's first value.
		if (mCallback != null) {
			mCallback(mSelectItem);
		}
		Destroy(this.gameObject);
		base.OnCloseFinished();
	}
	
	// 端末のBackキーが押された時のコールバック
	public override void OnBackKeyPress()
	{
		// The back key behaves exactly like the negative button, including its sound and the busy
		// check.
		OnNegativePushed(null);
	}
	
	public void OnPositivePushed(GameObject go)
	{
		// Presses are ignored while the base reports busy, so repeated taps cannot call Close
		// twice or change the stored choice.
		if (this.GetBusy() == false)
		{
			// The sound needs both a game reference and mButtonSeEnable; the choice is stored and
			// Close is called either way.
			if (this.mGame != null && mButtonSeEnable)
			{
				this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);
			}
			mSelectItem = SELECT_ITEM.POSITIVE;
			Close();
		}
	}
	
	public void OnNegativePushed(GameObject go)
	{
		if (this.GetBusy() == false)
		{
			if (this.mGame != null && mButtonSeEnable)
			{
				this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
			}
			mSelectItem = SELECT_ITEM.NEGATIVE;
			Close();
		}
	}
	
	public void SetClosedCallback(OnDialogClosed callback)
	{
		this.mCallback = callback;
	}

	/// <summary>
	/// Read at press time, so it can be changed at any point before a button is pushed.
	/// </summary>
	public void SetButtonSeEnable(bool enable) {
		mButtonSeEnable = enable;
	}
	
	/// <summary>
	/// This and the following layout setters are read only in BuildDialog, so they must be called
	/// before it runs.
	/// </summary>
	public void SetOffsetMessageY(float oy) {
		this.offsetMessageY = oy;
	}
	
	public void SetFontsize(int size) {
		fontsize = size;
	}

	public void SetTitleEnable(bool enable) {
		mTitleEnable = enable;
	}

	public void SetModifySpacing(int spacingX, int spacingY) {
		modifySpacingX = spacingX;
		modifySpacingY = spacingY;
	}
	
	public void SetCustomImage(int customValue) {
		mCustomImage = customValue;
	}

	/// <summary>
	/// Passes w and h to the inherited two-argument overload; the two Y values take effect only
	/// when mDialogSize is DIALOG_SIZE.CUSTUM.
	/// </summary>
	public void SetCustumDimention(int w, int h, int messageY, int buttonY)
	{
		SetCustumDimention(w, h);
		mCustomMessageY = messageY;
		mCustomButtonY = buttonY;
	}
}
