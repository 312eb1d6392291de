/*
 * Builds a confirm dialog for the ad movie user setting, reusing the fields and button handlers of
 * ConfirmDialog. It draws a titled MEDIUM_L frame over a dim full-screen filter. It adds the
 * description, one or two buttons depending on mConfirmStyle, and a fixed attention notice below
 * them.
 */
using UnityEngine;

public class AdMovieOptionDialog : ConfirmDialog
{
	public AdMovieOptionDialog()
	{
	}


	public override void BuildDialog()
	{
		JALTAROImage localizeAtlas	= SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont font = SDGraphics.LoadFont();

		// MEDIUM_L matches none of the cases below, so the default offsets of -110 and -220 stay
		// in force.
		mDialogSize = DIALOG_SIZE.MEDIUM_L;
		InitDialogFrame(mDialogSize, DIALOG_STYLE.TITLED, mTitle, 0f, "61");

		UILabel label;
		UIImageButton button;

		float descOffsetX = 0f;
		float descOffsetY = -110f;
		float buttonOffsetY = -220f;

		switch(mDialogSize)
		{
		case DIALOG_SIZE.SMALL:
			descOffsetY = -65f;
			buttonOffsetY = -130f;
			break;
		case DIALOG_SIZE.MEDIUM:
			descOffsetY = -110f;
			buttonOffsetY = -210f;
			break;
		case DIALOG_SIZE.LARGE:
			descOffsetY = -180f;
			buttonOffsetY = -490f;
			break;
		case DIALOG_SIZE.XLARGE:
			descOffsetY = -310f;
			buttonOffsetY = -690f;
			break;
		}


		// 背景フィルター(暗幕)
		JALTAROImage FadeAtlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UISprite filter = Util.CreateSprite( "Filter", gameObject, FadeAtlas );
		Util.SetSpriteInfo( filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center );
		filter.type = UIBasicSprite.Type.Sliced;
		filter.SetDimensions(3000, 3000);
		filter.color = new Color( 0.0f, 0.0f, 0.0f, 0.35f );
		// The collider on this full-screen 35% black layer stops taps from reaching anything
		// behind the dialog.
		NGUITools.AddWidgetCollider(filter.gameObject);

		// 説明
		label = Util.CreateLabel("Desc", gameObject, font );
		if ( mDescriptionColor == false )
		{
			Util.SetLabelInfo(label, mDescription, mBaseDepth + 4, new Vector3(descOffsetX, descOffsetY, 0.0f), 30, 0, 0, UIWidget.Pivot.Center);
			SetDialogLabelEffect( label );
		}
		else
		{
			// Wraps the text in an NGUI color tag made from DEFAULT_MESSAGE_COLOR, each channel
			// scaled to 0 to 255 and truncated. For example, (1, 0.5, 0) gives [FF7F00]text[-].
			// The label is then set to white so the tag alone decides the text color.
			string desc = mDescription;
			desc = string.Format( "[{0:X2}{1:X2}{2:X2}]", (int)( Def.DEFAULT_MESSAGE_COLOR.r * 255.0f ), (int)( Def.DEFAULT_MESSAGE_COLOR.g * 255.0f ), (int)( Def.DEFAULT_MESSAGE_COLOR.b * 255.0f ) ) + desc + "[-]";
			
			Util.SetLabelInfo(label, desc, mBaseDepth + 4, new Vector3(descOffsetX, descOffsetY, 0.0f), 30, 0, 0, UIWidget.Pivot.Center);
			label.color = Color.white;
		}

		// Fixes the width at 30 less than the frame; ResizeHeight then lets the height grow to fit
		// the text.
		label.SetDimensions(mDialogFrame.width - 30, mDialogFrame.height - 50);
		label.overflowMethod = UILabel.Overflow.ResizeHeight;

		switch(mConfirmStyle)
		{
		// Single-button styles put one centered button on OnPositivePushed, using sprite "7" for
		// CLOSE_ONLY and "8" otherwise.
		case CONFIRM_DIALOG_STYLE.OK_ONLY:
		case CONFIRM_DIALOG_STYLE.CLOSE_ONLY:
			button = Util.CreateJellyImageButton("ButtonPositive", gameObject, localizeAtlas);
			string sprite = "8";
			if ( mConfirmStyle == CONFIRM_DIALOG_STYLE.CLOSE_ONLY )
			{
				sprite = "7";
			}
			Util.SetImageButtonInfo(button, sprite, sprite, sprite, mBaseDepth + 4, new Vector3(0, buttonOffsetY, 0), Vector3.one);
			Util.AddImageButtonMessage(button, gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			break;
		case CONFIRM_DIALOG_STYLE.RETRY_CLOSE:
			button = Util.CreateJellyImageButton("ButtonPositive", gameObject, localizeAtlas);
			Util.SetImageButtonInfo(button, "5", "5", "5", mBaseDepth + 4, new Vector3(-130, buttonOffsetY, 0), Vector3.one);
			Util.AddImageButtonMessage(button, gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);

			button = Util.CreateJellyImageButton("ButtonNegative", gameObject, localizeAtlas);
			Util.SetImageButtonInfo(button, "7", "7", "7", mBaseDepth + 4, new Vector3(130, buttonOffsetY, 0), Vector3.one);
			Util.AddImageButtonMessage(button, gameObject, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
			break;
		case CONFIRM_DIALOG_STYLE.CONFIRM_CLOSE:
			button = Util.CreateJellyImageButton("ButtonPositive", gameObject, localizeAtlas);
			Util.SetImageButtonInfo(button, "50", "50", "50", mBaseDepth + 4, new Vector3(-130, buttonOffsetY, 0), Vector3.one);
			Util.AddImageButtonMessage(button, gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);

			button = Util.CreateJellyImageButton("ButtonNegative", gameObject, localizeAtlas);
			Util.SetImageButtonInfo(button, "7", "7", "7", mBaseDepth + 4, new Vector3(130, buttonOffsetY, 0), Vector3.one);
			Util.AddImageButtonMessage(button, gameObject, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
			break;
		// Any other style gets a positive and negative pair at x -130 and 130, like the retry and
		// confirm styles but with sprites "8" and "9".
		default:
			button = Util.CreateJellyImageButton("ButtonPositive", gameObject, localizeAtlas);
			Util.SetImageButtonInfo(button, "8", "8", "8", mBaseDepth + 4, new Vector3(-130, buttonOffsetY, 0), Vector3.one);
			Util.AddImageButtonMessage(button, gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);

			button = Util.CreateJellyImageButton("ButtonNegative", gameObject, localizeAtlas);
			Util.SetImageButtonInfo(button, "9", "9", "9", mBaseDepth + 4, new Vector3(130, buttonOffsetY, 0), Vector3.one);
			Util.AddImageButtonMessage(button, gameObject, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
			break;
		}

		UILabel attention = Util.CreateLabel("Attention", gameObject, font );
		Util.SetLabelInfo(attention, Localization.Get("UserSetting_AdMovie_Attention"), mBaseDepth + 4, new Vector3(0.0f, -315.0f, 0.0f), 20, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect( attention );
		// Moves the notice from the -315 given above to -350.
		attention.gameObject.transform.localPosition = new Vector3(0.0f, -350.0f, 0.0f);
	}
}
