/*
 * A titled dialog showing a description and a single button; pressing the button closes it once it
 * is not busy and in the MAIN state. There is no Create factory, so the close callback is set only
 * through SetClosedCallback. When the close finishes, that callback runs if set and the object
 * destroys itself. The back key is ignored, so the button is the only way out. Its filter is
 * lighter than in the other dialogs, at 25% black.
 */
using System;
using UnityEngine;

public class View_RetryGenerateTransferCode : DialogBase
{
	public enum STATE
	{
		MAIN = 0,
		WAIT
	}

	private System.Action mCallback;
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);
	
	public void Init()
	{

	}
	
	public override void Update()
	{
		base.Update();
		
		// While the dialog is busy, only the state manager is ticked.
		if (GetBusy()) {
			mState.Update();
			return;
		}
		
		switch (mState.GetStatus()) {
		case STATE.MAIN:
			break;
		case STATE.WAIT:
			break;
		}
		
		mState.Update();
	}
	
	public override void BuildDialog()
	{
		JALTAROImage filteratlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
		JALTAROImage atlasLocalizeFont = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont font = SDGraphics.LoadFont();		
		
		// タイトル
		string mainTitle = Localization.Get("TransferOffer_Title");
		InitDialogFrame(DIALOG_SIZE.MEDIUM_L, DIALOG_STYLE.TITLED, mainTitle, 0.0f, "61");
		
		// Desc
		UILabel label = Util.CreateLabel("Desc", gameObject, font);
		Util.SetLabelInfo(label, Localization.Get("TransferOffer_Desc"), mBaseDepth + 4, new Vector3(0, -85, 0), 28, 0, 0, UIWidget.Pivot.Top);
		SetDialogLabelEffect(label);
		
		UIImageButton button = Util.CreateJellyImageButton("ButtonPositive", gameObject, atlasLocalizeFont);
		Util.SetImageButtonInfo(button, "8", "8", "8", mBaseDepth + 4, new Vector3(0, -380, 0), Vector3.one);
		Util.AddImageButtonMessage(button, gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
		
		// フィルタスプライト
		UISprite filterSprite = Util.CreateSprite("Filter", gameObject, filteratlas);
		Util.SetSpriteInfo(filterSprite, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		filterSprite.type = UIBasicSprite.Type.Sliced;
		filterSprite.SetDimensions(3000, 3000);
		// At 25% alpha, more of the screen behind shows through than with the 65% filters
		// elsewhere; the collider still sits under the dialog widgets.
		filterSprite.color = new Color(0.0f, 0.0f, 0.0f, 0.25f);
		NGUITools.AddWidgetCollider(filterSprite.gameObject);
	}
	
	public override void OnOpenFinished()
	{
	}
	
	public override void OnCloseFinished()
	{
		// A null callback is skipped; the object is destroyed either way.
		if (mCallback != null)	mCallback();
		UnityEngine.Object.Destroy(gameObject);
	}
	
	public override void OnBackKeyPress()
	{
	}
	
	public void SetClosedCallback(Action callback)
	{
		mCallback = callback;
	}
	
	//--------------------------------------
	public void OnPositivePushed(GameObject go)
	{
		// 主張中に抜けられると困る
		if (GetBusy() || mState.GetStatus() != STATE.MAIN) {
			return;
		}
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);
		Close();
	}
}
