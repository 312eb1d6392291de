/*
 * Shows a close-only confirm dialog with a localized message and, below it, the same prize panel
 * the lottery dialog builds, filled with a main reward and an optional sub reward. Init stores the
 * two rewards that BuildDialog later hands to LoginLotteryDialog.CreateRewardWindow.
 */
using System;
using UnityEngine;

public class LoginLotteryRewardConfirmDialog : ConfirmDialog
{
	private LoginLotteryReserveSaveData mainReward;

	private LoginLotteryReserveSaveData subReward;

	public void Init(LoginLotteryReserveSaveData mainReward, LoginLotteryReserveSaveData subReward)
	{
		this.mainReward = mainReward;
		this.subReward = subReward;
		base.Init(Localization.Get("LoginLottery_GiftUnFinish"), string.Empty, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
	}

	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont atlasFont = SDGraphics.LoadFont();
		// mDialogSize is fixed to MEDIUM_L here, and no case in the switch below matches it, so
		// the description stays at y -110. The button row is then set to -410 whatever the size.
		this.mDialogSize = DialogBase.DIALOG_SIZE.MEDIUM_L;
		base.InitDialogFrame(this.mDialogSize, DialogBase.DIALOG_STYLE.TITLED, this.mTitle, 0f, "61");
		float y = -110f;
		float y2 = -220f;
		switch (this.mDialogSize)
		{
		case DialogBase.DIALOG_SIZE.SMALL:
			y = -65f;
			y2 = -130f;
			break;
		case DialogBase.DIALOG_SIZE.MEDIUM:
			y = -110f;
			y2 = -210f;
			break;
		case DialogBase.DIALOG_SIZE.LARGE:
			y = -180f;
			y2 = -490f;
			break;
		case DialogBase.DIALOG_SIZE.XLARGE:
			y = -310f;
			y2 = -690f;
			break;
		}
		y2 = -410f;
		JALTAROImage atlas2 = SDGraphics.LoadImage(Res.IMAGE.FADE);
		// A 35% black, 3000×3000 filter with a collider dims the screen and catches touches behind
		// the dialog.
		UISprite uisprite = Util.CreateSprite("Filter", base.gameObject, atlas2);
		Util.SetSpriteInfo(uisprite, "2", this.mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		uisprite.type = UIBasicSprite.Type.Sliced;
		uisprite.SetDimensions(3000, 3000);
		uisprite.color = new UnityEngine.Color(0f, 0f, 0f, 0.35f);
		NGUITools.AddWidgetCollider(uisprite.gameObject);
		UILabel uilabel = Util.CreateLabel("Desc", base.gameObject, atlasFont);
		if (!this.mDescriptionColor)
		{
			Util.SetLabelInfo(uilabel, this.mDescription, this.mBaseDepth + 4, new Vector3(0f, y, 0f), 30, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(uilabel);
		}
		else
		{
			string text = this.mDescription;
			// Wraps the text in an NGUI color tag built from DEFAULT_MESSAGE_COLOR, with each
			// channel scaled to 0–255 and truncated (1.0 → FF). The label itself is white so the
			// tag color shows unchanged.
			text = string.Format("[{0:X2}{1:X2}{2:X2}]", (int)(Def.DEFAULT_MESSAGE_COLOR.r * 255f), (int)(Def.DEFAULT_MESSAGE_COLOR.g * 255f), (int)(Def.DEFAULT_MESSAGE_COLOR.b * 255f)) + text + "[-]";
			Util.SetLabelInfo(uilabel, text, this.mBaseDepth + 4, new Vector3(0f, y, 0f), 30, 0, 0, UIWidget.Pivot.Center);
			uilabel.color = UnityEngine.Color.white;
		}
		// The label is 30 px narrower than the frame and grows in height to fit longer messages.
		uilabel.SetDimensions(this.mDialogFrame.width - 30, this.mDialogFrame.height - 50);
		uilabel.overflowMethod = UILabel.Overflow.ResizeHeight;
		UIImageButton uiimageButton = Util.CreateJellyImageButton("ButtonPositive", base.gameObject, atlas);
		string key = "8";
		// CLOSE_ONLY uses sprite "7" instead of "8" for the single button.
		if (this.mConfirmStyle == ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY)
		{
			key = "7";
		}
		Util.SetImageButtonInfo(uiimageButton, key, key, key, this.mBaseDepth + 4, new Vector3(0f, y2, 0f), UnityEngine.Vector3.one);
		Util.AddImageButtonMessage(uiimageButton, base.gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
		// The panel is built at a fixed base depth of 70 and reset to full scale, since
		// CreateRewardWindow makes it at 1% and no jelly motion is added here.
		UnityEngine.GameObject gameObject = LoginLotteryDialog.CreateRewardWindow(base.gameObject, this.mainReward, this.subReward, 70);
		gameObject.transform.localScale = UnityEngine.Vector3.one;
	}
}
