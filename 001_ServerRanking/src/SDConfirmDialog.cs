/*
 * Shows a large titled dialog with the player's Dollar balance split into purchase and gift
 * amounts plus the total, a red notice about the holding limit, and one close button. The close
 * button and the back key both go through OnCancelPushed, which closes the dialog. Once the base
 * class reports that the close has finished, the stored callback runs.
 */
using System;
using UnityEngine;

public class SDConfirmDialog : DialogBase
{
	public delegate void OnDialogClosed();

	public enum STATE
	{
		MAIN
	}

	private SDConfirmDialog.OnDialogClosed mCallback;

	/// <summary>
	/// The only state is MAIN, and OnCancelPushed closes the dialog only while the state is MAIN.
	/// </summary>
	protected StatusManager<SDConfirmDialog.STATE> mState = new StatusManager<SDConfirmDialog.STATE>(SDConfirmDialog.STATE.MAIN);

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
		if (this.GetBusy())
		{
			this.mState.Update();
			return;
		}
		this.mState.Update();
	}

	public override void BuildDialog()
	{
		JALTAROImage image = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont font = SDGraphics.LoadFont();
		string text = Localization.Get("SDConfirm_Title");
		this.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, DialogBase.DIALOG_STYLE.TITLED, text, 0f, "61");
		// The localized format string gets three arguments in this order: purchase amount, gift
		// amount, then total. Reordering them changes which value fills each placeholder.
		text = string.Format(Localization.Get("SDConfirm_Desc"), this.mGame.mPlayer.DollarAtPurchase, this.mGame.mPlayer.DollarAtGift, this.mGame.mPlayer.Dollar);
		UILabel uILabel = Util.CreateLabel("Desc", base.gameObject, font);
		Util.SetLabelInfo(uILabel, text, this.mBaseDepth + 3, new Vector3(0f, -210f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(uILabel);
		float y = -360f;
		int num = 500;
		int num2 = 110;
		// The notice is boxed at 500x110 with ShrinkContent, so a long translation shrinks to fit
		// rather than spilling onto the close button placed below it at -490.
		text = string.Format(Localization.Get("SDConfirm_Notice"), Constants.HAVE_LIMIT_SD);
		uILabel = Util.CreateLabel("Notice", base.gameObject, font);
		Util.SetLabelInfo(uILabel, text, this.mBaseDepth + 3, new Vector3(0f, y, 0f), 20, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(uILabel);
		uILabel.color = Color.red;
		uILabel.SetDimensions(num, num2);
		uILabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		float y2 = -490f;
		UIImageButton uIImageButton = Util.CreateJellyImageButton("CloseButton", base.gameObject, image);
		Util.SetImageButtonInfo(uIImageButton, "7", "7", "7", this.mBaseDepth + 4, new Vector3(0f, y2, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
		// A full-screen dim filter sits at the base depth, below every other widget. Its collider
		// catches taps so that controls behind the dialog can't be pressed.
		JALTAROImage image2 = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UISprite uISprite = Util.CreateSprite("Filter", base.gameObject, image2);
		Util.SetSpriteInfo(uISprite, "2", this.mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		uISprite.type = UIBasicSprite.Type.Sliced;
		uISprite.SetDimensions(3000, 3000);
		uISprite.color = new Color(0f, 0f, 0f, 0.35f);
		NGUITools.AddWidgetCollider(uISprite.gameObject);
	}

	public override void OnOpenFinished()
	{
	}

	/// <summary>
	/// This runs after the close has finished, so the caller hears of it only once the dialog is
	/// gone. With no callback set, nothing happens.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (this.mCallback != null)
		{
			this.mCallback();
		}
	}

	public override void Close()
	{
		base.Close();
	}

	public override void OnBackKeyPress()
	{
		this.OnCancelPushed(null);
	}

	/// <summary>
	/// Presses are ignored while the dialog is busy or out of MAIN, so repeated taps neither close
	/// it twice nor play the sound twice.
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != SDConfirmDialog.STATE.MAIN)
		{
			return;
		}
		this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
		this.Close();
	}

	/// <summary>
	/// This replaces any earlier callback. It must be set before the close finishes, or it won't be
	/// called.
	/// </summary>
	public void SetClosedCallback(SDConfirmDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}
}
