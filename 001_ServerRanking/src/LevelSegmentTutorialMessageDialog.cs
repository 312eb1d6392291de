/*
 * Builds a tutorial message window: a medium untitled frame, a character sprite, and a label
 * showing one part of the localized message for the mIndex entry. Skip and next buttons, a dimming
 * filter and a bottom sprite are added depending on flags and on the entry's tapWait.
 */
using System;
using UnityEngine;

public class LevelSegmentTutorialMessageDialog : TutorialMessageDialog
{
	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlas2 = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont baseFont = SDGraphics.LoadFont();
		this.InitDialogFrame(DialogBase.DIALOG_SIZE.MEDIUM, DialogBase.DIALOG_STYLE.NONTITLED, string.Empty, this.mDialogOfsY, "61");
		UISprite uISprite = Util.CreateSprite("Char", base.gameObject, atlas);
		Util.SetSpriteInfo(uISprite, "110", this.mBaseDepth + 3, new Vector3(-160f, 68f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		UILabel uILabel = Util.CreateLabel("Desc", base.gameObject, baseFont);
		// The message is split on '@' into steps kept in testList, which is cleared first so a
		// rebuild does not append twice; textCounter picks the step shown and must lie within the
		// list.
		string[] array = Localization.Get(Def.TUTORIAL_START_DATA[(int)this.mIndex].messageKey).Split(new char[]{'@'});
		testList.Clear();
		for (int i = 0, num = array.Length; i < num; i++)
		{
			testList.Add(array[i]);
		}
		Util.SetLabelInfo(uILabel, testList[this.textCounter], this.mBaseDepth + 3, new Vector3(0f, this.mDescOfsY, 0f), 26, 0, 0, UIWidget.Pivot.Center);
		TutorialMessageDialog.SetDialogLabelEffect(uILabel);
		uILabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		uILabel.SetDimensions(520, 200);
		if (this.m_LeftAlign)
		{
			uILabel.alignment = NGUIText.Alignment.Left;
		}
		this.mLabel = uILabel;
		this.mLabel.color = Color.white;
		if (this.mShowSkip)
		{
			// The skip button's atlas, sprite, position and scale differ depending on whether the
			// next button is also shown.
			if (this.mShowNext)
			{
				UIImageButton uIImageButton = Util.CreateJellyImageButton("ButtonSkip", base.gameObject, atlas);
				Util.SetImageButtonInfo(uIImageButton, "49", "49", "49", this.mBaseDepth + 3, new Vector3(215f, 20f, 0f), new Vector3(0.83f, 0.83f, 1f));
				Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnSkipPushed", UIButtonMessage.Trigger.OnClick);
			}
			else
			{
				UIImageButton uIImageButton = Util.CreateJellyImageButton("ButtonSkip", base.gameObject, atlas2);
				Util.SetImageButtonInfo(uIImageButton, "91", "91", "91", this.mBaseDepth + 3, new Vector3(178f, 20f, 0f), Vector3.one);
				Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnSkipPushed", UIButtonMessage.Trigger.OnClick);
			}
		}
		this.mTimer = 0.35f;
		this.mTapWait = Def.TUTORIAL_START_DATA[(int)this.mIndex].tapWait;
		// The next button needs both mShowNext and the entry's tapWait.
		if (this.mShowNext && this.mTapWait)
		{
			UIImageButton uIImageButton = Util.CreateJellyImageButton("ButtonNext", base.gameObject, atlas2);
			Util.SetImageButtonInfo(uIImageButton, "89", "89", "89", this.mBaseDepth + 3, new Vector3(95f, 20f, 0f), Vector3.one);
			Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnNextPushed", UIButtonMessage.Trigger.OnClick);
		}
		if (this.m_isFilter)
		{
			JALTAROImage atlas3 = SDGraphics.LoadImage(Res.IMAGE.FADE);
			UISprite uISprite2 = Util.CreateSprite("Filter", base.gameObject, atlas3);
			Util.SetSpriteInfo(uISprite2, "2", this.mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
			uISprite2.type = UIBasicSprite.Type.Sliced;
			// A 3000-square, 65% black filter with a collider dims everything below and takes its
			// touches.
			uISprite2.SetDimensions(3000, 3000);
			uISprite2.color = new Color(0f, 0f, 0f, 0.65f);
			NGUITools.AddWidgetCollider(uISprite2.gameObject);
		}
		uISprite = Util.CreateSprite("Wallpaper", base.gameObject, atlas);
		Util.SetSpriteInfo(uISprite, "407", this.mBaseDepth + 3, new Vector3(0f, -265f, 0f), new Vector3(1f, 1f, 1f), false, UIWidget.Pivot.Center);
	}
}
