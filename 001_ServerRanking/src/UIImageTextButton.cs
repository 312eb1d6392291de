/*
 * Is an NGUI image button that creates a text label over its target sprite the first time Label is
 * used.
 */
using UnityEngine;



/// <summary>
/// ラベルつきボタン.
/// </summary>
public class UIImageTextButton : UIImageButton{
	
	public  UILabel	Label{
		get{
			return CreateLabel();
		}
	}
	
	/// <summary>
	/// The label is created one depth above target and takes the current fontSize. Changing
	/// fontSize later does not affect a label that already exists.
	/// </summary>
	private UILabel	CreateLabel(){
		if(mLabel == null){
			mLabel = Util.CreateLabel(gameObject.name+"Label", gameObject, SDGraphics.LoadFont());
			Util.SetLabelInfo(mLabel, string.Empty, target.depth+1
			                  , new Vector3(), fontSize, 0, 0, UIWidget.Pivot.Center);
		}
		return mLabel;
	}
	
	private UILabel mLabel;
	
	public string	text = string.Empty;
	public int		fontSize = 24;
	
	public void SetText(string _text)
	{
		Util.SetLabelText(Label, _text);
	}
	
}
