/*
 * Adds a heart sprite at y -193 under the base confirm dialog. When InfiniteLife is false, two
 * black left-aligned labels formatted with the player's current life count are attached to the
 * heart; when it is true, the heart uses a different sprite and no labels are added. InfiniteLife
 * must be set before BuildDialog runs.
 */
using UnityEngine;

public class ConfirmDispHeartDialog : ConfirmDialog
{
	public ConfirmDispHeartDialog()
	{

	}

	public bool InfiniteLife { get; set; }

	public override void BuildDialog()
	{
		base.BuildDialog();
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		
		UIFont atlasFont = SDGraphics.LoadFont();

		UISprite heart = Util.CreateSprite("heart", this.gameObject, atlas);

		if (InfiniteLife == false)
		{

			Util.SetSpriteInfo(heart, "147", this.mBaseDepth + 2, new Vector3(0.0f, -193.0f, 0.0f), Vector3.one, false);
		
			UILabel text_more_A;
			text_more_A = Util.CreateLabel("BRewardTextStart", heart.gameObject, atlasFont);
			// Both text templates get the same LifeCount argument. The labels are children of the
			// heart, so their positions (-94, -5) and (38, -5) are relative to it.
			string text_more_A_text = string.Format(Localization.Get("SeasonEvent_Lottery_Heart_Head"), mGame.mPlayer.LifeCount);
			Util.SetLabelInfo(text_more_A, text_more_A_text, this.mBaseDepth + 2, new Vector3(-94f, -5f, 0.0f), 28, 0, 0, UIWidget.Pivot.Left);
			text_more_A.overflowMethod = UILabel.Overflow.ResizeFreely;
			text_more_A.color= Color.black;
			UILabel text_more_B;
			text_more_B = Util.CreateLabel("ARewardTextStart", heart.gameObject, atlasFont);

			string text_more_B_text = string.Format(Localization.Get("SeasonEvent_Lottery_Heart_Bottom"), mGame.mPlayer.LifeCount);
			Util.SetLabelInfo(text_more_B, text_more_B_text, this.mBaseDepth + 2, new Vector3(38f, -5f, 0.0f), 28, 0, 0, UIWidget.Pivot.Left);
			text_more_B.overflowMethod = UILabel.Overflow.ResizeFreely;
			text_more_B.color= Color.black;
		}
		else
		{
			Util.SetSpriteInfo(heart, "408", this.mBaseDepth + 2, new Vector3(0.0f, -193.0f, 0.0f), Vector3.one, false);
		}
	}
}
