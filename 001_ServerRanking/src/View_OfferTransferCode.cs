/*
 * A titled dialog that offers a transfer code, with a speech balloon, a description and one
 * positive button. Create stores the close callback and base depth, and BuildDialog lays out the
 * widgets. Pressing the button closes the dialog once it is not busy and mState is MAIN. When the
 * close finishes, mDidClose runs and the object destroys itself. Because OnBackKeyPress is empty,
 * the button is the only way to dismiss it.
 */
using System;
using UnityEngine;

public class View_OfferTransferCode : DialogBase
{
	public enum STATE
	{
		MAIN = 0,
		WAIT
	}
	/// <summary>
	/// Set by Create and replaceable through SetClosedCallback. A null value is skipped in
	/// OnCloseFinished.
	/// </summary>
	private Action mDidClose;
	
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);
	
	public static View_OfferTransferCode Create(GameObject parent, Action didClose, int baseDepth)
	{
		View_OfferTransferCode c = Util.CreateGameObject("View_OfferTransferCode", parent).AddComponent<View_OfferTransferCode>();
		c.mDidClose = didClose;
		c.SetBaseDepth(baseDepth);
		return c;
	}
	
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
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage filteratlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
		JALTAROImage atlasLocalizeFont = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont font = SDGraphics.LoadFont();		
		
		// タイトル
		string mainTitle = Localization.Get("TransferOffer_Title");
		InitDialogFrame(DIALOG_SIZE.MEDIUM_L, DIALOG_STYLE.TITLED, mainTitle, 0.0f, "61");
		
		// メッセージ表示
		// シャーリィ
		UISprite sprite = Util.CreateSprite("Charlie", gameObject, atlas);
		Util.SetSpriteInfo(sprite, "110", mBaseDepth + 2, new Vector3(-170f, -142f, 0), Vector3.one, false, UIWidget.Pivot.Center);
		
		sprite = Util.CreateSprite("Balloon", gameObject, atlas);
		Util.SetSpriteInfo(sprite, "186", mBaseDepth + 2, new Vector3(70, -135, 0), new Vector3(1, 0.75f, 1), false, UIWidget.Pivot.Center);
		UILabel label = Util.CreateLabel("Speak", sprite.gameObject, font);
		Util.SetLabelInfo(label, Localization.Get("TransferOffer_CharlieDesc"), mBaseDepth + 3, new Vector3(14, 0, 0), 22, 0, 0, UIWidget.Pivot.Center);
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		label.color = Color.white;
		// ShrinkContent scales the text down to fit this 300x75 box inside the balloon.
		label.SetDimensions (300, 75);
		
		// Desc
		label = Util.CreateLabel("Desc", gameObject, font);
		Util.SetLabelInfo(label, Localization.Get("TransferOffer_SimpleDesc"), mBaseDepth + 4, new Vector3(0, -250, 0), 28, 0, 0, UIWidget.Pivot.Top);
		SetDialogLabelEffect(label);
		
		
		UIImageButton button = Util.CreateJellyImageButton("ButtonPositive", gameObject, atlasLocalizeFont);
		Util.SetImageButtonInfo(button, "149", "149", "149", mBaseDepth + 4, new Vector3(0, -400, 0), Vector3.one);
		Util.AddImageButtonMessage(button, gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
		
		// フィルタスプライト
		UISprite filterSprite = Util.CreateSprite("Filter", gameObject, filteratlas);
		Util.SetSpriteInfo(filterSprite, "2", mBaseDepth + 0, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		filterSprite.type = UIBasicSprite.Type.Sliced;
		filterSprite.SetDimensions(3000, 3000);
		filterSprite.color = new Color(0.0f, 0.0f, 0.0f, 0.65f);
		NGUITools.AddWidgetCollider(filterSprite.gameObject);
	}
	
	public override void OnOpenFinished()
	{
	}
	
	public override void OnCloseFinished()
	{
		if (mDidClose != null)	mDidClose();
		UnityEngine.Object.Destroy(gameObject);
	}
	
	public override void OnBackKeyPress()
	{
	}
	
	public void SetClosedCallback(Action callback)
	{
		// Overwrites any callback given to Create.
		mDidClose = callback;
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
