/*
 * Builds and drives a popup dialog through a per-frame state machine: INIT, then OPEN while the
 * jelly open animation plays, then MAIN while it waits for input, then CLOSE and AFTER_CLOSE, and
 * finally WAIT. Start finds or adds the JellyDialog animator, fetches GameMain and calls
 * BuildDialog, which subclasses override to lay out content with InitDialogFrame and the header
 * helpers. InitDialogFrame creates a frame sprite, an optional title board and label, and a
 * BoxCollider sized by UpdateGhostCollider. Close starts the close animation; after it ends and a
 * short wait passes, DidCloseFinishedEvent fires and the object can destroy itself.
 */
using System;
using UnityEngine;

public class DialogBase : MonoBehaviour
{
	/// <summary>
	/// Chooses the preset frame size and offsets in InitDialogFrame and the collider box in
	/// UpdateGhostCollider; CUSTUM reads mCustumWidth and mCustumHeight instead.
	/// </summary>
	public enum DIALOG_SIZE
	{
		SMALL,
		MEDIUM,
		MEDIUM_L,
		LARGE,
		LARGE_TALL,
		XLARGE,
		XXLARGE,
		XLARGE_SCREENFIT_W,
		CUSTUM,
		// the transfer code view's tall frames: its close button sits 700 and 925 below the root
		SMALL_H = XLARGE, MEDIUM_H = XXLARGE,
	}

	public enum DIALOG_STYLE
	{
		TITLED,
		NONTITLED,
		MULTILINE_TITLE,
		ONELINE_TITLE = TITLED, TITLE_LESS = NONTITLED, STYPE1 = NONTITLED, STYPE1_TITLE = TITLED,
	}

	/// <summary>
	/// Update moves INIT to OPEN to MAIN by itself; only Close enters CLOSE, which leads on to
	/// AFTER_CLOSE and then WAIT, and only Restart leaves WAIT.
	/// </summary>
	public enum BASE_STATE
	{
		INIT,
		OPEN,
		MAIN,
		CLOSE,
		AFTER_CLOSE,
		WAIT
	}

	/// <summary>
	/// Raised from OnCloseFinished once the post-close wait ends, before any auto-destroy; cleared
	/// in OnDestroy.
	/// </summary>
	public System.Action<DialogBase> DidCloseFinishedEvent;

	/// <summary>
	/// Raised after OnBackKeyPress on each MAIN frame in which GameMain reports the back-key
	/// trigger.
	/// </summary>
	public System.Action<DialogBase> DidTapBackKeyEvent;

	/// <summary>
	/// When true, OnOpening leaves the child objects as they are instead of activating them all.
	/// </summary>
	[SerializeField]
	public bool onOpeningActiveDisable;

	protected GameMain mGame;

	protected JellyDialog mJelly;

	/// <summary>
	/// Set to 0.2 seconds when the close animation ends, then counted down in AFTER_CLOSE.
	/// </summary>
	protected float mAfterCloseWaitTimer;

	protected UISprite mTitleBoard;

	protected UILabel mTitleLabel;

	protected UISprite mDialogFrame;

	/// <summary>
	/// Starts in INIT so the first Update opens the dialog, unless Start replaces it with a manager
	/// that starts in WAIT.
	/// </summary>
	protected StatusManager<BASE_STATE> mBaseState = new StatusManager<BASE_STATE>(BASE_STATE.INIT);

	protected bool mOpenImmediate;

	protected bool mCloseImmediate;

	/// <summary>
	/// When set, the next INIT frame only resets the jelly animation and clears the flag, so the
	/// dialog opens one frame later.
	/// </summary>
	protected bool mReuseDialog;

	/// <summary>
	/// Built widgets stack above this value: frame +1, title board +2, title label and cancel
	/// buttons +3; change it with SetBaseDepth before building.
	/// </summary>
	protected int mBaseDepth = 60;

	protected bool mOpenSeEnable = true;

	/// <summary>
	/// Read only for DIALOG_SIZE.CUSTUM; both values stay 0 until SetCustumDimention sets them.
	/// </summary>
	protected int mCustumWidth;

	protected int mCustumHeight;

    private bool mIsAutoPlayAnim = true;
    public bool IsAutoDestroy { get; set; }
    public bool IsAutoPlayAnim { get { return mIsAutoPlayAnim; } set { mIsAutoPlayAnim = value; } }
    public bool IsDestroyed { get; private set; }
    /// <summary>
    /// True in INIT, OPEN, CLOSE and AFTER_CLOSE, that is, whenever the dialog is not idle in MAIN
    /// or parked in WAIT.
    /// </summary>
    public bool IsPlayAnim
    {
        get
        {
            return mBaseState.GetStatus() != BASE_STATE.MAIN && mBaseState.GetStatus() != BASE_STATE.WAIT;
        }
    }
    /// <summary>
    /// Becomes true once Start has found or added the JellyDialog.
    /// </summary>
    public bool IsInitEnd { get { return mJelly != null; } }
    /// <summary>
    /// The BoxCollider on the dialog root that UpdateGhostCollider sizes around the frame.
    /// </summary>
    protected BoxCollider GhostCollider { get; set; }
    public DIALOG_SIZE DialogSize { get; private set; }

    public virtual void Awake()
	{
	}

	/// <summary>
	/// Finds or adds the JellyDialog first, because every state step uses mJelly. With
	/// IsAutoPlayAnim off, the dialog is parked in WAIT with the jelly paused and mReuseDialog set.
	/// After Restart, the first INIT frame then calls mJelly.Reset and the next INIT frame opens
	/// the dialog. BuildDialog runs last, after mGame is set.
	/// </summary>
	public virtual void Start()
	{
		mJelly = base.gameObject.GetComponent<JellyDialog>();
		if (mJelly == null)
		{
			mJelly = base.gameObject.AddComponent<JellyDialog>();
		}
		if (!IsAutoPlayAnim)
		{
			mBaseState = new StatusManager<BASE_STATE>(BASE_STATE.WAIT);
			mJelly.WaitAnim();
			mReuseDialog = true;
		}
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
		BuildDialog();
	}

	/// <summary>
	/// Runs one state step per frame, then calls mBaseState.Update after the switch has acted on
	/// the current state.
	/// </summary>
	public virtual void Update()
	{
		switch (mBaseState.GetStatus())
		{
		case BASE_STATE.INIT:
			if (mReuseDialog)
			{
				mJelly.Reset();
				mReuseDialog = false;
			}
			else
			{
				// OnOpening runs before the jelly opens so the children are active when the
				// animation starts; the open sound is skipped when mOpenSeEnable is off or
				// GameMain was not found.
				OnOpening();
				mJelly.Open(mOpenImmediate);
				mBaseState.Change(BASE_STATE.OPEN);
				if (mOpenSeEnable && mGame != null)
				{
					mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_DIALOG_OPEN);
				}
			}
			break;
		case BASE_STATE.OPEN:
			// Moves on to MAIN only once the open animation reports that it has finished.
			if (mJelly.IsMoveFinished())
			{
				OnOpenFinished();
				mBaseState.Change(BASE_STATE.MAIN);
			}
			break;
		case BASE_STATE.MAIN:
			// The back key is read only in MAIN, so presses during opening, closing or waiting are
			// ignored.
			if (mGame != null && mGame.mBackKeyTrg)
			{
				OnBackKeyPress();
				if (DidTapBackKeyEvent != null)
				{
					DidTapBackKeyEvent(this);
				}
			}

			break;
        case BASE_STATE.CLOSE:
            BaseProcClose();
            break;
        case BASE_STATE.AFTER_CLOSE:
            BaseProcAfterClose();
            break;
        case BASE_STATE.WAIT:
            break;
        default:
            break;
		}
		mBaseState.Update();
	}

	/// <summary>
	/// Counts down the 0.2-second wait set by BaseProcClose; with mCloseImmediate it finishes on
	/// the first AFTER_CLOSE frame. The state is already WAIT when OnCloseFinished raises
	/// DidCloseFinishedEvent, so GetCloseState returns false inside handlers, and destruction comes
	/// last.
	/// </summary>
	protected virtual void BaseProcAfterClose()
	{
		mAfterCloseWaitTimer -= Time.deltaTime;
		if (mAfterCloseWaitTimer < 0f || mCloseImmediate)
		{
			mBaseState.Change(BASE_STATE.WAIT);
			OnCloseFinished();
			if (IsAutoDestroy)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}

	/// <summary>
	/// Waits for the close animation, or skips it with mCloseImmediate. It then hides all children
	/// and sets mReuseDialog so that a later Restart resets the jelly first, and starts the
	/// 0.2-second wait.
	/// </summary>
	protected virtual void BaseProcClose()
	{
		if (mJelly.IsMoveFinished() || mCloseImmediate)
		{
			mAfterCloseWaitTimer = 0.2f;
			NGUITools.SetActiveChildren(base.gameObject, false);
			mReuseDialog = true;
			mBaseState.Change(BASE_STATE.AFTER_CLOSE);
		}
	}

	/// <summary>
	/// Marks IsDestroyed for holders of a reference and drops both event handlers.
	/// </summary>
	public virtual void OnDestroy()
	{
        IsDestroyed = true;
		DidCloseFinishedEvent = null;
		DidTapBackKeyEvent = null;
	}

    /// <summary>
    /// Activates every child unless onOpeningActiveDisable is set; an override that does not call
    /// this base version skips the activation.
    /// </summary>
    public virtual void OnOpening()
	{
		if (!onOpeningActiveDisable)
        {
            NGUITools.SetActiveChildren(base.gameObject, true);
        }
    }

	public virtual void OnOpenFinished()
	{
	}

	/// <summary>
	/// Overrides must call this base version for DidCloseFinishedEvent to keep firing.
	/// </summary>
	public virtual void OnCloseFinished()
	{
		if (DidCloseFinishedEvent != null)
		{
			DidCloseFinishedEvent(this);
		}
	}

	public virtual void OnBackKeyPress()
	{
	}

	/// <summary>
	/// Called once from Start after mGame is set; subclasses build their content here.
	/// </summary>
	public virtual void BuildDialog()
	{
	}

	/// <summary>
	/// Starts the close animation and forces CLOSE from any state, even during OPEN; hiding and the
	/// close events follow on later frames.
	/// </summary>
	public virtual void Close()
	{
		mJelly.Close();
		mBaseState.Reset(BASE_STATE.CLOSE, true);
	}

	/// <summary>
	/// Busy in every state except MAIN, so a dialog parked in WAIT also counts as busy.
	/// </summary>
	public virtual bool GetBusy()
	{
		if (mBaseState.GetStatus() == BASE_STATE.MAIN)
		{
			return false;
		}
		return true;
	}

	public bool GetCloseState()
	{
		if (mBaseState.GetStatus() == BASE_STATE.CLOSE || mBaseState.GetStatus() == BASE_STATE.AFTER_CLOSE)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns to INIT so the next Update reopens the dialog; this is how a dialog parked in WAIT,
	/// or one that has closed, is shown again.
	/// </summary>
	public void Restart()
	{
		mBaseState.Change(BASE_STATE.INIT);
	}

	/// <summary>
	/// Pauses the jelly animation; does nothing while mJelly is still unset before Start.
	/// </summary>
	public void WaitJellyAnim()
	{
		if (!(mJelly == null))
		{
			mJelly.WaitAnim();
		}
	}

	/// <summary>
	/// Creates the frame sprite with all nine parts tiled, sizes it from the preset and moves the
	/// dialog root; ofsY shifts only the root. Each preset puts the frame centre roughly half its
	/// height below the root and raises the root. For example, MEDIUM gives a 560x370 frame at y
	/// -180 with the root at y 120 + ofsY. It ends by rebuilding the collider for the new
	/// DialogSize.
	/// </summary>
	public void InitDialogFrame(DIALOG_SIZE size, DIALOG_STYLE style, string title, float ofsY = 0, string _frmspriteName = "61")
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		UIFont atlas2 = SDGraphics.LoadFont();
		UILabel uILabel = null;
		mDialogFrame = Util.CreateSprite("DlgBase", base.gameObject, atlas);
		// The -92 position is replaced by the size switch below.
		Util.SetSpriteInfo(mDialogFrame, _frmspriteName, mBaseDepth + 1, new Vector3(0, -92, 0), Vector3.one);
		mDialogFrame.type = UIBasicSprite.Type.Advanced;
		mDialogFrame.centerType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.leftType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.topType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.rightType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.bottomType = UIBasicSprite.AdvancedType.Tiled;
		DialogSize = size;
		float z = 0f;
		switch (DialogSize)
		{
		case DIALOG_SIZE.SMALL:
		{
			int width = 560;
			int height = 200;
			float posY = -92f;
			mDialogFrame.SetDimensions(width, height);
			mDialogFrame.gameObject.transform.localPosition = new Vector3(0f, posY, 0f);
			base.gameObject.transform.localPosition = new Vector3(0f, 40f + ofsY, z);
			break;
		}
		case DIALOG_SIZE.MEDIUM:
		{
			int width = 560;
			int height = 370;
			float posY = -180f;
			mDialogFrame.SetDimensions(width, height);
			mDialogFrame.gameObject.transform.localPosition = new Vector3(0f, posY, 0f);
			base.gameObject.transform.localPosition = new Vector3(0f, 120f + ofsY, z);
			break;
		}
		case DIALOG_SIZE.MEDIUM_L:
		{
			int width = 560;
			int height = 475;
			float posY = -234f;
			mDialogFrame.SetDimensions(width, height);
			mDialogFrame.gameObject.transform.localPosition = new Vector3(0f, posY, 0f);
			base.gameObject.transform.localPosition = new Vector3(0f, 190f + ofsY, z);
			break;
		}
		case DIALOG_SIZE.LARGE:
		{
			int width = 560;
			int height = 580;
			float posY = -288f;
			mDialogFrame.SetDimensions(width, height);
			mDialogFrame.gameObject.transform.localPosition = new Vector3(0f, posY, 0f);
			base.gameObject.transform.localPosition = new Vector3(0f, 260f + ofsY, z);
			break;
		}
		case DIALOG_SIZE.LARGE_TALL:
		{
			int width = 560;
			int height = 680;
			float posY = -336f;
			mDialogFrame.SetDimensions(width, height);
			mDialogFrame.gameObject.transform.localPosition = new Vector3(0f, posY, 0f);
			base.gameObject.transform.localPosition = new Vector3(0f, 310f + ofsY, z);
			break;
		}
		case DIALOG_SIZE.XLARGE:
		{
			int width = 560;
			int height = 790;
			float posY = -388f;
			mDialogFrame.SetDimensions(width, height);
			mDialogFrame.gameObject.transform.localPosition = new Vector3(0f, posY, 0f);
			base.gameObject.transform.localPosition = new Vector3(0f, 350f + ofsY, z);
			break;
		}
		case DIALOG_SIZE.XXLARGE:
		{
			int width = 560;
			int height = 1000;
			float posY = -495f;
			mDialogFrame.SetDimensions(width, height);
			mDialogFrame.gameObject.transform.localPosition = new Vector3(0f, posY, 0f);
			base.gameObject.transform.localPosition = new Vector3(0f, 457f + ofsY, z);
			break;
		}
		case DIALOG_SIZE.XLARGE_SCREENFIT_W:
		{
			// Width follows the logical screen width minus 50, so a 640-wide screen gives a 590
			// frame; the height and offsets match XLARGE.
			int width = (int)Util.LogScreenSize().x - 50;
			int height = 790;
			float posY = -388f;
			mDialogFrame.SetDimensions(width, height);
			mDialogFrame.gameObject.transform.localPosition = new Vector3(0f, posY, 0f);
			base.gameObject.transform.localPosition = new Vector3(0f, 350f + ofsY, z);
			break;
		}
		// Uses integer halving: a 400x401 custom size puts the frame at y -200+5 = -195 and the
		// root at 200-30+ofsY = 170+ofsY.
		case DIALOG_SIZE.CUSTUM:
		{
			int width = mCustumWidth;
			int height = mCustumHeight;
			mDialogFrame.SetDimensions(width, height);
			mDialogFrame.gameObject.transform.localPosition = new Vector3(0f, -mCustumHeight / 2 + 5, 0f);
			base.gameObject.transform.localPosition = new Vector3(0f, mCustumHeight / 2 - 30 + ofsY, z);
			break;
		}
		}
		// SetDialogLabelEffect sets ResizeFreely and the default colour, so the colour and
		// overflow assignments that follow must stay after it to take effect.
		if (style == DIALOG_STYLE.TITLED)
		{
			mTitleBoard = Util.CreateSprite("TitleBoard", base.gameObject, atlas);
			Util.SetSpriteInfo(mTitleBoard, "65", mBaseDepth + 2, Vector3.zero, Vector3.one);
			uILabel = Util.CreateLabel("Title", base.gameObject, atlas2);
			Util.SetLabelInfo(uILabel, string.Empty, mBaseDepth + 3, Vector3.zero, 38, 0, 0, UIWidget.Pivot.Center);
			Util.SetLabelText(uILabel, title);
			SetDialogLabelEffect(uILabel);
			uILabel.color = Color.white;
			uILabel.overflowMethod = UILabel.Overflow.ShrinkContent;
			uILabel.SetDimensions(370, 38);
			mTitleLabel = uILabel;
		}
		else if (style == DIALOG_STYLE.MULTILINE_TITLE)
		{
			mTitleBoard = Util.CreateSprite("TitleBoard", base.gameObject, atlas);
			Util.SetSpriteInfo(mTitleBoard, "65", mBaseDepth + 2, Vector3.zero, Vector3.one);
			uILabel = Util.CreateLabel("Title", base.gameObject, atlas2);
			Util.SetLabelInfo(uILabel, string.Empty, mBaseDepth + 3, Vector3.zero, 38, 0, 0, UIWidget.Pivot.Center);
			Util.SetLabelText(uILabel, title);
			SetDialogLabelEffect(uILabel);
			uILabel.color = Color.white;
			uILabel.overflowMethod = UILabel.Overflow.ShrinkContent;
			uILabel.SetDimensions(370, 80);
			uILabel.spacingY = 5;
			mTitleLabel = uILabel;
		}
		// The collider shape depends on the DialogSize assigned above.
		UpdateGhostCollider();
	}

	/// <summary>
	/// Takes an explicit frame size and root position instead of a preset; the frame centre sits
	/// half its height below the root, so 500x300 puts it at y -150. Unlike the preset overload, it
	/// leaves DialogSize and the ghost collider unchanged.
	/// </summary>
	public void InitDialogFrame(int dialogW, int dialogH, float BasePosY, DIALOG_STYLE style, string title, string _frmspriteName = "61")
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		UIFont atlas2 = SDGraphics.LoadFont();
		UILabel uILabel = null;
		mDialogFrame = Util.CreateSprite("DlgBase", base.gameObject, atlas);
		Util.SetSpriteInfo(mDialogFrame, _frmspriteName, mBaseDepth + 1, new Vector3(0, -92, 0), Vector3.one);
		mDialogFrame.type = UIBasicSprite.Type.Advanced;
		mDialogFrame.centerType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.leftType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.topType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.rightType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.bottomType = UIBasicSprite.AdvancedType.Tiled;

		float z = 0f;
		int width = dialogW;
		int height = dialogH;
		float posY = (float)height * -0.5f + 0f;
		float posY2 = BasePosY;
		mDialogFrame.SetDimensions(width, height);
		mDialogFrame.gameObject.transform.localPosition = new Vector3(0f, posY, 0f);
		base.gameObject.transform.localPosition = new Vector3(0f, posY2, z);

		if (style == DIALOG_STYLE.TITLED)
		{
			mTitleBoard = Util.CreateSprite("TitleBoard", base.gameObject, atlas);
			Util.SetSpriteInfo(mTitleBoard, "65", mBaseDepth + 2, Vector3.zero, Vector3.one);
			uILabel = Util.CreateLabel("Title", base.gameObject, atlas2);
			Util.SetLabelInfo(uILabel, string.Empty, mBaseDepth + 3, Vector3.zero, 38, 0, 0, UIWidget.Pivot.Center);
			Util.SetLabelText(uILabel, title);
			SetDialogLabelEffect(uILabel);
			uILabel.color = Color.white;
			uILabel.overflowMethod = UILabel.Overflow.ShrinkContent;
			uILabel.SetDimensions(370, 38);
			mTitleLabel = uILabel;
		}
		else if (style == DIALOG_STYLE.MULTILINE_TITLE)
		{
			mTitleBoard = Util.CreateSprite("TitleBoard", base.gameObject, atlas);
			Util.SetSpriteInfo(mTitleBoard, "65", mBaseDepth + 2, Vector3.zero, Vector3.one);
			uILabel = Util.CreateLabel("Title", base.gameObject, atlas2);
			Util.SetLabelInfo(uILabel, string.Empty, mBaseDepth + 3, Vector3.zero, 38, 0, 0, UIWidget.Pivot.Center);
			Util.SetLabelText(uILabel, title);
			SetDialogLabelEffect(uILabel);
			uILabel.color = Color.white;
			uILabel.overflowMethod = UILabel.Overflow.ShrinkContent;
			uILabel.SetDimensions(370, 80);
			uILabel.spacingY = 5;
			mTitleLabel = uILabel;
		}
	}

	/// <summary>
	/// Chooses a box for the current DialogSize that extends beyond the frame, reuses or adds the
	/// root BoxCollider, and makes it solid rather than a trigger. For CUSTUM 400x401 the centre is
	/// y -200+15 = -185 and the size 540x501.
	/// </summary>
	public virtual void UpdateGhostCollider()
	{
		Vector3 center = Vector3.zero;
		Vector3 size = Vector3.one;
		float z = 0f;
		switch (DialogSize)
		{
		case DIALOG_SIZE.SMALL:
		{
			center = new Vector3(0f, -70f, z);
			size = new Vector3(700f, 250f, 1f);
			break;
		}
		case DIALOG_SIZE.MEDIUM:
		{
			center = new Vector3(0f, -160f, z);
			size = new Vector3(700f, 440f, 1f);
			break;
		}
		case DIALOG_SIZE.MEDIUM_L:
		{
			center = new Vector3(0f, -210f, z);
			size = new Vector3(700f, 545f, 1f);
			break;
		}
		case DIALOG_SIZE.LARGE:
		{
			center = new Vector3(0f, -260f, z);
			size = new Vector3(700f, 650f, 1f);
			break;
		}
		case DIALOG_SIZE.LARGE_TALL:
		{
			center = new Vector3(0f, -260f, z);
			size = new Vector3(700f, 750f, 1f);
			break;
		}
		case DIALOG_SIZE.XLARGE:
		{
			center = new Vector3(0f, -260f, z);
			size = new Vector3(700f, 1300f, 1f);
			break;
		}
		case DIALOG_SIZE.XXLARGE:
		{
			center = new Vector3(0f, -460f, z);
			size = new Vector3(700f, 1300f, 1f);
			break;
		}
		case DIALOG_SIZE.XLARGE_SCREENFIT_W:
		{
			center = new Vector3(0f, -260f, z);
			size = new Vector3(2048f, 1300f, 1f);
			break;
		}
		case DIALOG_SIZE.CUSTUM:
		{
			center = new Vector3(0f, -mCustumHeight / 2 + 5 + 10, z);
			size = new Vector3(mCustumWidth + 140, mCustumHeight + 100, 1f);
			break;
		}
		}
		// The earlier collider is destroyed at once, so GetComponent below no longer finds it and
		// a fresh collider is added.
		if (GhostCollider != null)
		{
			UnityEngine.Object.DestroyImmediate(GhostCollider);
			GhostCollider = null;
		}
		BoxCollider boxCollider = base.gameObject.GetComponent<BoxCollider>();
		if (boxCollider == null)
		{
			boxCollider = base.gameObject.AddComponent<BoxCollider>();
		}
		boxCollider.center = center;
		boxCollider.size = size;
		boxCollider.isTrigger = false;
		GhostCollider = boxCollider;
	}

	public void SetOpenSeEnable(bool enable)
	{
		mOpenSeEnable = enable;
	}

	public void SetOpenImmediate(bool immediate)
	{
		mOpenImmediate = immediate;
	}

	public void SetCloseImmediate(bool immediate)
	{
		mCloseImmediate = immediate;
	}

	public void SetBaseDepth(int depth)
	{
		mBaseDepth = depth;
	}

	public UISprite GetTitleBoard()
	{
		return mTitleBoard;
	}

	public UILabel GetTitleLabel()
	{
		return mTitleLabel;
	}

	/// <summary>
	/// Places the button 255 right of the root on 2:1 screens and 270 otherwise; a click sends
	/// funcName to this dialog's GameObject.
	/// </summary>
	public UIImageButton CreateCancelButton(string funcName)
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		UIImageButton uIImageButton = Util.CreateJellyImageButton("ButtonCancel", base.gameObject, atlas);
		float posx = (Def.ScreenResolutionType != Def.ScreenResolution.Aspect2_1) ? 270 : 255;
		Util.SetImageButtonInfo(uIImageButton, "49", "49", "49", mBaseDepth + 3, new Vector3(posx, 0f, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIImageButton, base.gameObject, funcName, UIButtonMessage.Trigger.OnClick);
		return uIImageButton;
	}

	/// <summary>
	/// Sets ResizeFreely and the default message colour; callers that need a different overflow or
	/// colour set it afterwards.
	/// </summary>
	public static void SetDialogLabelEffect(UILabel label)
	{
		label.overflowMethod = UILabel.Overflow.ResizeFreely;
		label.color = Def.DEFAULT_MESSAGE_COLOR;
	}

	/// <summary>
	/// Builds a full-width header strip at the top of the logical screen, a title sprite and,
	/// optionally, a cancel button. parentObj redirects all three, but the button still messages
	/// this GameObject. Height is 81, or header_height_2_1 on 2:1 screens. With 81 and a screen
	/// 1136 high, the strip centre is (1136-81)/2+1 = 528.5, lowered by 9 in CreateHeaderSprite,
	/// while the title stays at 528.5.
	/// </summary>
	protected void CreateHeader(string titleImageName, JALTAROImage uiAtlas, JALTAROImage titleAtlas, bool createCacelBtn = true, int header_height_2_1 = 172, int depthOffset = 0, GameObject parentObj = null)
	{
		GameObject gameObject = base.gameObject;
		if (parentObj != null)
		{
			gameObject = parentObj;
		}
		int height = 81;
		if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
		{
			height = header_height_2_1;
		}
		Vector2 vector = Util.LogScreenSize();
		float num = (vector.y - height) / 2f + 1f;
		CreateHeaderSprite(uiAtlas, num, height, mBaseDepth + 1 + depthOffset, gameObject);
		// On 2:1 screens the title and button move to half the screen height minus the header
		// height plus 50; for example, 1400 and 172 give 700-172+50 = 578.
		if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
		{
			num = vector.y / 2f - (float)height + 50f;
		}
		UISprite uISprite = Util.CreateSprite("Title", gameObject, titleAtlas);
		Util.SetSpriteInfo(uISprite, titleImageName, mBaseDepth + 2 + depthOffset, Vector3.zero, Vector3.one);
		uISprite.gameObject.transform.localPosition = new Vector3(0f, num, 0f);
		if (createCacelBtn)
		{
			CreateHeaderCancelButton(uiAtlas, num, mBaseDepth + 3 + depthOffset, parentObj);
		}
	}

	/// <summary>
	/// Same layout as CreateHeader, but with a white text label instead of the title sprite, and
	/// everything is parented to this GameObject.
	/// </summary>
	protected void CreateLabelHeader(string title, JALTAROImage uiAtlas, bool createCacelBtn = true, int header_height_2_1 = 172, int depthOffset = 0)
	{
		int height = 81;
		if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
		{
			height = header_height_2_1;
		}
		Vector2 vector = Util.LogScreenSize();
		float num = (vector.y - height) / 2f + 1f;
		CreateHeaderSprite(uiAtlas, num, height, mBaseDepth + 1 + depthOffset);
		if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
		{
			num = vector.y / 2f - (float)height + 50f;
		}
		UILabel uILabel = Util.CreateLabel("Title", base.gameObject, SDGraphics.LoadFont());
		Util.SetLabelInfo(uILabel, title, mBaseDepth + 3 + depthOffset, Vector3.zero, 38, 0, 0, UIWidget.Pivot.Center);
		uILabel.gameObject.transform.localPosition = new Vector3(0f, num, 0f);
		SetDialogLabelEffect(uILabel);
		uILabel.color = new UnityEngine.Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
		if (createCacelBtn)
		{
			CreateHeaderCancelButton(uiAtlas, num, mBaseDepth + 3 + depthOffset, null);
		}
	}

	/// <summary>
	/// Sizes the strip to the logical screen width plus 2 and the given height; posY is lowered by
	/// 9 except on 2:1 screens.
	/// </summary>
	private void CreateHeaderSprite(JALTAROImage uiAtlas, float posY, int header_height, int depth, GameObject parentObj = null)
	{
		GameObject gameObject = base.gameObject;
		if (parentObj != null)
		{
			gameObject = parentObj;
		}
		string spriteName = "202";
		Vector2 vector = Util.LogScreenSize();
		UISprite uISprite = Util.CreateSprite("Header", gameObject, uiAtlas);
		Util.SetSpriteInfo(uISprite, spriteName, depth, Vector3.zero, Vector3.one);
		int height = 81;
		height = header_height;
		uISprite.type = UIBasicSprite.Type.Advanced;
		uISprite.leftType = UIBasicSprite.AdvancedType.Sliced;
		uISprite.topType = UIBasicSprite.AdvancedType.Sliced;
		uISprite.rightType = UIBasicSprite.AdvancedType.Sliced;
		uISprite.bottomType = UIBasicSprite.AdvancedType.Tiled;
		uISprite.centerType = UIBasicSprite.AdvancedType.Sliced;
		uISprite.fillDirection = UIBasicSprite.FillDirection.Horizontal;
		uISprite.SetDimensions((int)vector.x + 2, height);
		if (Def.ScreenResolutionType != Def.ScreenResolution.Aspect2_1)
		{
			posY -= 9f;
		}
		uISprite.gameObject.transform.localPosition = new Vector3(0f, posY, 0f);
	}

	/// <summary>
	/// X is half the logical screen width minus 100 converted through Util.ToLogX, and 15 further
	/// in on 2:1 screens. A click calls OnCancelPushed on this GameObject even when the button sits
	/// under another parent.
	/// </summary>
	private void CreateHeaderCancelButton(JALTAROImage uiAtlas, float posY, int depth, GameObject parentObj = null)
	{
		GameObject gameObject = base.gameObject;
		if (parentObj != null)
		{
			gameObject = parentObj;
		}
		Vector2 vector = Util.LogScreenSize();
		float posX = vector.x / 2f - Util.ToLogX(100f);
		if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
		{
			posX -= 15f;
		}
		UIImageButton uIImageButton = Util.CreateJellyImageButton("ButtonCancel", gameObject, uiAtlas);
		Util.SetImageButtonInfo(uIImageButton, "49", "49", "49", depth, Vector3.zero, Vector3.one);
		Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
		uIImageButton.gameObject.transform.localPosition = new Vector3(posX, posY, 0f);
	}

	/// <summary>
	/// Reads the height of a direct child named Header and falls back to 81 when there is none;
	/// headers built under another parentObj are not found here.
	/// </summary>
	public int GetHeaderHeight()
	{
		Transform transform = base.gameObject.transform.Find("Header");
		int num = 81;
		if (transform != null)
		{
			UISprite component = transform.GetComponent<UISprite>();
			if (component != null)
			{
				num = component.height;
			}
		}
		return num;
	}

	/// <summary>
	/// Takes effect only for DIALOG_SIZE.CUSTUM, and only if called before InitDialogFrame and
	/// UpdateGhostCollider.
	/// </summary>
	public void SetCustumDimention(int w, int h)
	{
		mCustumWidth = w;
		mCustumHeight = h;
	}
}
