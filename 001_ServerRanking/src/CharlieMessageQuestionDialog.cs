/*
 * Shows a modal question over a dimmed screen: a character sprite, a description label, and either
 * one positive button or both positive and negative buttons, whose sprite names the caller
 * supplies. The public Init fixes the size to MEDIUM and leaves the text colour plain; BuildDialog
 * then picks text and button heights for that size. Each button handler records the choice in
 * mSelectItem and calls Close. OnCloseFinished then passes that choice to the callback before
 * destroying the object, and the back key counts as a negative answer.
 */
using System;
using UnityEngine;

public class CharlieMessageQuestionDialog : DialogBase
{
	public enum CONFIRM_DIALOG_STYLE
	{
		OK_ONLY,
		YES_NO,
	}

	public enum SELECT_ITEM
	{
		POSITIVE,	// OK/Yes/分かりました
		NEGATIVE,	// No/いいえ
	}

	public delegate void OnDialogClosed(CharlieMessageQuestionDialog.SELECT_ITEM i);
	
	private CharlieMessageQuestionDialog.SELECT_ITEM mSelectItem;
	private CharlieMessageQuestionDialog.CONFIRM_DIALOG_STYLE mConfirmStyle;
	private DialogBase.DIALOG_SIZE mDialogSize;
	private string mTitle;
	private string mDescription;

	private bool mDescriptionColor = false;
	private CharlieMessageQuestionDialog.OnDialogClosed mCallback = null;

	string ButtonPositiveImageName = string.Empty;
	string ButtonNegativeImageName = string.Empty;

	public override void Start()
	{
		base.Start();
	}
	
	public override void Update()
	{
		base.Update();

		if (GetBusy() == false)
		{
		}
	}

	public override void BuildDialog()
	{
		JALTAROImage ResImage = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage ResImageLocalize = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont atlasFont = SDGraphics.LoadFont();

		// ダイアログ本体
		InitDialogFrame(mDialogSize, DIALOG_STYLE.NONTITLED, string.Empty, 0.0f, "61"); //UI変更
		
		// blind
		#region blind_cource
		float mTextOfsY = -110f;
		// The defaults equal the MEDIUM case, so any size not listed below gets the MEDIUM layout.
		// Larger frames push the text and buttons further down, for example -65 and -130 for SMALL
		// against -310 and -690 for XLARGE.
		float mBtnOfsY = -280f;
		switch (mDialogSize)
		{
		case DIALOG_SIZE.SMALL:
			{
				mTextOfsY = -65f;
				mBtnOfsY = -130f;
			}
			break;
		case DIALOG_SIZE.MEDIUM:
			{
				mTextOfsY = -110f;
				mBtnOfsY = -280f;
			}
			break;
		case DIALOG_SIZE.LARGE:
			{
				mTextOfsY = -180f;
				mBtnOfsY = -490f;
			}
			break;
		case DIALOG_SIZE.XLARGE:
			{
				mTextOfsY = -310f;
				mBtnOfsY = -690f;
			}
			break;
		}
		#endregion

		// Filter背景
		JALTAROImage FadeImage = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UISprite fade = Util.CreateSprite("Filter", gameObject, FadeImage);
		Util.SetSpriteInfo(fade, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		fade.type = UIBasicSprite.Type.Sliced;
		fade.SetDimensions(3000, 3000);
		fade.color = new Color(0f, 0f, 0f, 0.35f);
		// The 3000 by 3000 filter is darkened to 35% black and given a collider, so touches
		// outside the dialog land on it.
		NGUITools.AddWidgetCollider(fade.gameObject);

		// キャラ
		UISprite charImg = Util.CreateSprite("Char", gameObject, ResImage);
		Util.SetSpriteInfo(charImg, "110", mBaseDepth + 3, new Vector3(-160f, 68f, 0f), Vector3.one, false, UIWidget.Pivot.Center);

		// テキスト
		UILabel descriptionLabel = Util.CreateLabel("Desc", gameObject, atlasFont);
		if (mDescriptionColor == false)
		{
			Util.SetLabelInfo(descriptionLabel, mDescription, mBaseDepth + 4, new Vector3(0.0f, mTextOfsY, 0), 30, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(descriptionLabel);
		}
		else
		{
			string mes = mDescription;
			// Builds an NGUI colour tag from Def.DEFAULT_MESSAGE_COLOR. Each channel is scaled by
			// 255, truncated and written as two hex digits, so a colour of (1, 0.5, 0) gives
			// "[FF7F00]" because 127.5 truncates to 127. The trailing "[-]" ends the colour after
			// the text.
			mes = string.Format("[{0:X2}{1:X2}{2:X2}]", (int)(Def.DEFAULT_MESSAGE_COLOR.r * 255f), (int)(Def.DEFAULT_MESSAGE_COLOR.g * 255f), (int)(Def.DEFAULT_MESSAGE_COLOR.b * 255f)) + mes + "[-]";
			Util.SetLabelInfo(descriptionLabel, mes, mBaseDepth + 4, new Vector3(0.0f, mTextOfsY, 0), 30, 0, 0, UIWidget.Pivot.Center);
			descriptionLabel.color = Color.white;	// 文字列でコントロールなのでここでは白に戻す
		}
		// The label takes the frame size less 30 in width and 50 in height. ResizeHeight below
		// lets it grow taller for long text instead of shrinking the text.
		descriptionLabel.SetDimensions(mDialogFrame.width - 30, mDialogFrame.height - 50);
		descriptionLabel.overflowMethod = UILabel.Overflow.ResizeHeight;

		// Both styles route the positive button to OnPositivePushed; YES_NO places its two buttons
		// at x -130 and 130 at the same height.
		switch (mConfirmStyle)
		{
		case CONFIRM_DIALOG_STYLE.OK_ONLY:
			{
				UIImageButton okButton = Util.CreateJellyImageButton("ButtonPositive", gameObject, ResImageLocalize);

				Util.SetImageButtonInfo(okButton, ButtonPositiveImageName, ButtonPositiveImageName, ButtonPositiveImageName, mBaseDepth + 4, new Vector3(0f, mBtnOfsY, 0f), Vector3.one);
				Util.AddImageButtonMessage(okButton, gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			}
			break;
		case CONFIRM_DIALOG_STYLE.YES_NO:
			{
				UIImageButton okButton = Util.CreateJellyImageButton("ButtonPositive", gameObject, ResImageLocalize);
				Util.SetImageButtonInfo(okButton, ButtonPositiveImageName, ButtonPositiveImageName, ButtonPositiveImageName, mBaseDepth + 4, new Vector3(-130f, mBtnOfsY, 0f), Vector3.one);
				Util.AddImageButtonMessage(okButton, gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);

				UIImageButton negButton = Util.CreateJellyImageButton("ButtonNegative", gameObject, ResImageLocalize);
				Util.SetImageButtonInfo(negButton, ButtonNegativeImageName, ButtonNegativeImageName, ButtonNegativeImageName, mBaseDepth + 4, new Vector3(130f, mBtnOfsY, 0f), Vector3.one);
				Util.AddImageButtonMessage(negButton, gameObject, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
			}
			break;
		}
	}

	// ダイアログ初期化
	public void Init(string desc, CONFIRM_DIALOG_STYLE style, string ButtonPositive, string ButtonNegative)
	{
		ButtonPositiveImageName = ButtonPositive;
		ButtonNegativeImageName = ButtonNegative;

		// The public entry always uses the MEDIUM size and uncoloured text.
		Init(desc, style, DIALOG_SIZE.MEDIUM);
	}

	// ダイアログ初期化
	private void Init(string desc, CONFIRM_DIALOG_STYLE style, DIALOG_SIZE size)
	{
		mDescription = desc;
		mConfirmStyle = style;
		mDialogSize = size;
		mDescriptionColor = false;
	}
	
	// ダイアログ初期化
	private void Init(string desc, CONFIRM_DIALOG_STYLE style, DIALOG_SIZE size, bool messageColor)
	{
		mDescription = desc;
		mConfirmStyle = style;
		mDialogSize = size;
		// This flag selects the colour-tag path in BuildDialog.
		mDescriptionColor = messageColor;
	}
	
	public override void OnOpenFinished()
	{

	}

	/// <summary>
	/// The button handlers set mSelectItem before Close. If the dialog closes any other way, it
	/// holds its default, POSITIVE.
	/// </summary>
	public override void OnCloseFinished()
	{
		// ダイアログを閉じた後の処理をコールバック
		if (mCallback != null)
			mCallback(mSelectItem);
		
		UnityEngine.Object.Destroy(gameObject);
	}

	public override void OnBackKeyPress()
	{
		// The back key answers NEGATIVE even in OK_ONLY style, where no negative button is shown.
		OnNegativePushed(null);
	}

	public void OnPositivePushed(GameObject go)
	{
		// Presses are ignored while GetBusy is true. Otherwise the choice is stored before Close
		// so that OnCloseFinished can report it.
		if (GetBusy() == false)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);
			mSelectItem = SELECT_ITEM.POSITIVE;
			Close();
		}
	}

	public void OnNegativePushed(GameObject go)
	{
		if (GetBusy() == false)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
			mSelectItem = SELECT_ITEM.NEGATIVE;
			Close();
		}
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
}
