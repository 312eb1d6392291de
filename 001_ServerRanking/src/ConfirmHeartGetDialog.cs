/*
 * Adds a heart sprite at (-72, -138) with a black label formatted with the count 1. The label is a
 * child of the heart, so the 1.8 scale applied to the heart at the end also enlarges the label and
 * its 48-unit offset.
 */
using UnityEngine;

public class ConfirmHeartGetDialog : ConfirmDialog
{
	public ConfirmHeartGetDialog()
	{
	}
	
	public bool InfiniteLife { get; set; }

	public override void BuildDialog()
	{
		base.BuildDialog();
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		
		UIFont atlasFont = SDGraphics.LoadFont();
		
		UISprite heart = Util.CreateSprite("heart", this.gameObject, atlas);
		Util.SetSpriteInfo(heart, "147", this.mBaseDepth + 2, new Vector3(-72f, -138f, 0.0f), Vector3.one, false);
				
		UILabel text_more_A = Util.CreateLabel("BRewardTextStart", heart.gameObject, atlasFont);
		string text_more_A_text = string.Format(Localization.Get("OneMoreHeart_Get_Num"),1);
		Util.SetLabelInfo(text_more_A, text_more_A_text, this.mBaseDepth + 2, new Vector3(48.0f, -5f, 0.0f), 28, 0, 0, UIWidget.Pivot.Left);
		text_more_A.overflowMethod = UILabel.Overflow.ResizeFreely;
		text_more_A.color= Color.black;
		text_more_A.spacingX = 18;
		heart.transform.localScale = new Vector3(1.8f, 1.8f, 1f);

	}
}
