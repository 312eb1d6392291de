/*
 * Extends the confirm dialog with one extra centered comment label at y -195. InitComment must be
 * called before BuildDialog, because the label otherwise shows an empty string.
 */
using UnityEngine;

public class ConfirmCommentDialog : ConfirmDialog
{
	
	private string comment = string.Empty;
	
	public ConfirmCommentDialog() {
		
	}

	public void InitComment(string comment) {
		this.comment = comment;
	}
	
	public override void BuildDialog()
	{
		base.BuildDialog();
		
		UIFont atlasFont = SDGraphics.LoadFont();
		
		UILabel label;
		
		//text comment
		label = Util.CreateLabel("Comment", this.gameObject, atlasFont);
		Util.SetLabelInfo(label, comment, this.mBaseDepth + 4, new Vector3(0.0f, -195.0f, 0.0f), 20, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(label);
	}	
}
