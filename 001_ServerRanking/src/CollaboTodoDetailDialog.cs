/*
 * Shows an information dialog over a dimmed screen, with an optional image from a caller-supplied
 * atlas, a description and one close button. Init supplies everything BuildDialog reads, so it has
 * to run first. The close button and the back key both go through OnClosePushed to Close, and
 * OnCloseFinished then runs the caller's action and destroys the object.
 */
using System;
using UnityEngine;

public class CollaboTodoDetailDialog : DialogBase
{
	private JALTAROImage mAtlas = null;
	private string mDescription;
	private string mInameName;
	private Vector3 mDialogOfs;
	Action mDidClose = null;

	public void Init( JALTAROImage atlas , string desc , string imageName , Vector3 ofs, Action didClose )
	{
		mAtlas = atlas;
		mDescription = desc;
		mInameName = imageName;
		mDialogOfs = ofs;
		mDidClose = didClose;
	}

	/// <summary>
	/// Drops the references to the atlas and the close action once the dialog is destroyed.
	/// </summary>
	public override void OnDestroy()
	{
		mAtlas = null;
		mDidClose = null;
		base.OnDestroy();
	}

	public override void BuildDialog()
	{
		JALTAROImage localizeImage = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont atlasFont = SDGraphics.LoadFont();

		// The image name "0" means no image: the frame is SMALL, with the text at -96 and the
		// button at -260. Any other name gives a MEDIUM frame with the sprite at -140, the text at
		// -350 and the button at -535.
		bool isImage = (mInameName != "0");

		// ダイアログ本体
		InitDialogFrame( isImage ?  DIALOG_SIZE.MEDIUM : DIALOG_SIZE.SMALL , DIALOG_STYLE.NONTITLED, string.Empty, 0.0f, "61"); //UI変更
		// The caller's offset is added after the frame is set up, which shifts the whole dialog.
		gameObject.transform.localPosition += mDialogOfs;

		// Filter背景
		JALTAROImage FadeImage = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UISprite fade = Util.CreateSprite("Filter", gameObject, FadeImage);
		Util.SetSpriteInfo(fade, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		fade.type = UIBasicSprite.Type.Sliced;
		fade.SetDimensions(3000, 3000);
		fade.color = new Color(0f, 0f, 0f, 0.35f);
		NGUITools.AddWidgetCollider(fade.gameObject);

		// 图片
		float textOfsY = -96f;
		float btnOfsY = -260f;
		if (isImage)
		{
			UISprite image = Util.CreateSprite("Image", gameObject, mAtlas);
			Util.SetSpriteInfo(image, mInameName , mBaseDepth + 4, new Vector3(0f, -140f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			textOfsY = -350f;
			btnOfsY = -535f;
		}

		// テキスト
		UILabel descriptionLabel = Util.CreateLabel("Desc", gameObject, atlasFont);
		Util.SetLabelInfo(descriptionLabel, mDescription, mBaseDepth + 4, new Vector3(0.0f, textOfsY, 0), 30, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(descriptionLabel);
		descriptionLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		descriptionLabel.spacingX = 1;
		descriptionLabel.spacingY = 6;
		// The text box is fixed at 160 high, and ShrinkContent scales long descriptions down to
		// fit it.
		descriptionLabel.SetDimensions( mDialogFrame.width - 30, 160);

		UIImageButton okButton = Util.CreateJellyImageButton("ButtonPositive", gameObject, localizeImage);
		Util.SetImageButtonInfo(okButton, "158", "158", "158", mBaseDepth + 4, new Vector3(0f, btnOfsY, 0f), Vector3.one);
		Util.AddImageButtonMessage(okButton, gameObject, "OnClosePushed", UIButtonMessage.Trigger.OnClick);
	}

	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		// The close action runs before Destroy. Unity defers Destroy to the end of the frame, so
		// base.OnCloseFinished below still runs.
		if (mDidClose != null)
		{
			mDidClose();
		}
		UnityEngine.Object.Destroy(gameObject);
		base.OnCloseFinished();
	}

	public override void OnBackKeyPress()
	{
		OnClosePushed(null);
	}

	public void OnClosePushed(GameObject go)
	{
		// Presses while GetBusy is true are ignored, so the sound and Close happen only when the
		// dialog is not busy.
		if (GetBusy() == false)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);
			Close();
		}
	}
}
