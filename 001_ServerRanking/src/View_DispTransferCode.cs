/*
 * Shows the player's support ID and transfer code, with a copy button for each one that is issued
 * and red "unissued" text for each one that is not. Create copies both values from
 * GameMain.Instance.mPlayer and stores the title, the first-generate flag, the base depth and the
 * close callback; BuildDialog lays out the widgets from these fields. When either value is
 * missing, a generate button is added; pressing it sets bReGenerate, so the close callback
 * receives true. Copying moves mState to WAIT, and the confirmation dialog's close callback
 * returns it to MAIN. While in WAIT, close, generate and copy input are all ignored.
 */
using System;
using UnityEngine;

public class View_DispTransferCode : DialogBase
{
	public enum STATE
	{
		MAIN = 0,
		WAIT
	}
	
	private string			Title;
	private string			SupportID;
	private string			TransferPassword;
	/// <summary>
	/// Selects the smaller frame, the simple description and, when both values exist, a close
	/// button placed higher at -700.
	/// </summary>
	private bool			bFirstGenerate;
	/// <summary>
	/// Set only by OnGenerateCodePushed and passed to mDidClose when the close finishes.
	/// </summary>
	private bool			bReGenerate;

	private Action<bool> mDidClose;

	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);
	
	public static View_DispTransferCode Create(GameObject parent, string title, bool firstGenerate, Action<bool> didClose, int baseDepth)
	{
		View_DispTransferCode c = Util.CreateGameObject("View_DispTransferCode", parent).AddComponent<View_DispTransferCode>();
		c.mDidClose = didClose;
		c.Title = title;
		c.bFirstGenerate = firstGenerate;
		// Read once here; later changes to the player's values do not reach an open dialog.
		c.SupportID = GameMain.Instance.mPlayer.SupportID;
		c.TransferPassword = GameMain.Instance.mPlayer.TransferCode;
		c.SetBaseDepth(baseDepth);
		return c;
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
		string mainTitle = Title;
		DIALOG_SIZE dialogsize = bFirstGenerate ? DIALOG_SIZE.SMALL_H : DIALOG_SIZE.MEDIUM_H;
		InitDialogFrame(dialogsize, DIALOG_STYLE.TITLED, mainTitle, 0.0f, "61");
		
		// メッセージ表示
		// シャーリィ
		UISprite sprite = Util.CreateSprite("Charlie", gameObject, atlas);
		Util.SetSpriteInfo(sprite, "110", mBaseDepth + 2, new Vector3(-170f, -142f, 0), Vector3.one, false, UIWidget.Pivot.Center);
		
		sprite = Util.CreateSprite("Balloon", gameObject, atlas);
		Util.SetSpriteInfo(sprite, "186", mBaseDepth + 2, new Vector3(70, -135, 0), new Vector3(1, 0.75f, 1), false, UIWidget.Pivot.Center);
		UILabel label = Util.CreateLabel("Speak", sprite.gameObject, font);
		Util.SetLabelInfo(label, Localization.Get("DispTransferCode_Charlie_Desc"), mBaseDepth + 3, new Vector3(14, 0, 0), 24, 0, 0, UIWidget.Pivot.Center);
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		label.SetDimensions (290, 75);

		UIImageButton button;
		
		// サポートコード
		sprite = Util.CreateSprite("InnerBackGround", gameObject, atlas);
		Util.SetSpriteInfo(sprite, "429", mBaseDepth + 1, new Vector3(0, -205, 0), Vector3.one, false, UIWidget.Pivot.Top);
		sprite.type = UIBasicSprite.Type.Sliced;
		// The sliced background is 50 units narrower than the dialog frame, so it scales with the
		// frame size chosen above.
		sprite.SetDimensions(mDialogFrame.width - 50, 330);

		label = Util.CreateLabel("SupportID_subject", gameObject, font);
		Util.SetLabelInfo(label, Localization.Get("DispTransferCode_SupportID"), mBaseDepth + 4, new Vector3(-230, -260, 0), 28, 0, 0, UIWidget.Pivot.TopLeft);
		SetDialogLabelEffect(label);

		bool isSupportID = true;
		string supportid = SupportID;
		// A null or empty ID is replaced by the localized "unissued" text, and isSupportID then
		// suppresses the copy button and marks the label red.
		if (String.IsNullOrEmpty(supportid)){
			isSupportID = false;
			supportid = Localization.Get("DispTransferCode_Unissued");
		}		

		label = Util.CreateLabel("SupportID", gameObject, font);
		Util.SetLabelInfo(label, supportid, mBaseDepth + 4, new Vector3(-200, -310, 0), 28, 0, 0, UIWidget.Pivot.TopLeft);
		SetDialogLabelEffect(label);
		if (!isSupportID){
			label.color = Color.red;
		}
		
		if(isSupportID){
			// Both copy buttons send OnCopyPushed; that method tells them apart by these
			// GameObject names.
			button = Util.CreateJellyImageButton("ButtonCopy_SupportID", gameObject, atlasLocalizeFont);
			Util.SetImageButtonInfo(button, "187", "187", "187", mBaseDepth + 4, new Vector3(150, -325, 0), Vector3.one);
			Util.AddImageButtonMessage(button, gameObject, "OnCopyPushed", UIButtonMessage.Trigger.OnClick);
		}
		
		// トランスファーコード
		label = Util.CreateLabel("trasferID_subject", gameObject, font);
		Util.SetLabelInfo(label, Localization.Get("DispTransferCode_TransferCode"), mBaseDepth + 4, new Vector3(-230, -380, 0), 28, 0, 0, UIWidget.Pivot.TopLeft);
		SetDialogLabelEffect(label);

		bool isTransfer = true;
		string trasfer = TransferPassword;
		// Same null or empty check as for the support ID.
		if (String.IsNullOrEmpty(trasfer)){
			isTransfer = false;
			trasfer = Localization.Get("DispTransferCode_Unissued");
		}		

		label = Util.CreateLabel("trasferID", gameObject, font);
		Util.SetLabelInfo(label, trasfer, mBaseDepth + 4, new Vector3(-205, -425, 0), 28, 0, 0, UIWidget.Pivot.TopLeft);
		SetDialogLabelEffect(label);
		if (!isTransfer){
			label.color = Color.red;
		}
		
		if(isTransfer){
			button = Util.CreateJellyImageButton("ButtonCopy_TransferCode", gameObject, atlasLocalizeFont);
			Util.SetImageButtonInfo(button, "187", "187", "187", mBaseDepth + 4, new Vector3(150, -490, 0), Vector3.one);
			Util.AddImageButtonMessage(button, gameObject, "OnCopyPushed", UIButtonMessage.Trigger.OnClick);
		}
		
		// Desc
		label = Util.CreateLabel("Desc", gameObject, font);
		string msg = bFirstGenerate ? Localization.Get("DispTransferCode_SimpleDesc") : Localization.Get("DispTransferCode_Desc");
		Util.SetLabelInfo(label, msg, mBaseDepth + 4, new Vector3(0, -540f, 0), 26, 0, 0, UIWidget.Pivot.Top);
		SetDialogLabelEffect(label);
		label.color = Color.white;
		label.spacingY = 5;	

		// If either value is missing, the generate and close buttons sit side by side at -925;
		// otherwise a single centred close button is used.
		if (!isSupportID || !isTransfer) {
			button = Util.CreateJellyImageButton("Publish_Code", gameObject, atlasLocalizeFont);
			Util.SetImageButtonInfo(button, "184", "184", "184", mBaseDepth + 4, new Vector3(-100, -925, 0), Vector3.one);
			Util.AddImageButtonMessage(button, gameObject, "OnGenerateCodePushed", UIButtonMessage.Trigger.OnClick);

			button = Util.CreateJellyImageButton("CloseButton", gameObject, atlasLocalizeFont);
			Util.SetImageButtonInfo(button, "7", "7", "7", mBaseDepth + 4, new Vector3(140, -925, 0), Vector3.one);
			Util.AddImageButtonMessage(button, gameObject, "OnClosePushed", UIButtonMessage.Trigger.OnClick);
		} else {
			button = Util.CreateJellyImageButton("CloseButton", gameObject, atlasLocalizeFont);
			Util.SetImageButtonInfo(button, "7", "7", "7", mBaseDepth + 4, new Vector3(0, bFirstGenerate ? -700f : -925f, 0), Vector3.one);
			Util.AddImageButtonMessage(button, gameObject, "OnClosePushed", UIButtonMessage.Trigger.OnClick);
		}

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
		// Reports whether the close came from the generate button.
		if (mDidClose != null)	mDidClose(bReGenerate);
		UnityEngine.Object.Destroy(gameObject);
	}
	
	public override void OnBackKeyPress()
	{
		// The back key goes through the same busy and MAIN-state guard as the close button.
		OnClosePushed(null);
	}
	
	//--------------------------------------

	public void OnClosePushed(GameObject go)
	{
		// 主張中に抜けられると困る
		if (GetBusy() || mState.GetStatus() != STATE.MAIN) {
			return;
		}
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		Close();
	}

	public void OnGenerateCodePushed(GameObject go)
	{
		// 主張中に抜けられると困る
		if (GetBusy() || mState.GetStatus() != STATE.MAIN) {
			return;
		}
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		// The flag is set before Close so that OnCloseFinished passes true.
		bReGenerate = true;
		Close();
	}
	
	public void OnCopyPushed(GameObject go)
	{
		if (GetBusy()) {
			return;
		}
		if (mState.GetStatus() != STATE.MAIN) {
			return;
		}
		
		// クリップボードにコピーし、ダイアログを閉じる
		mState.Reset(STATE.WAIT, true);
		string title = string.Empty;
		// Any button name other than the transfer-code button copies the support ID.
		if (go.name == "ButtonCopy_TransferCode") {
			title = Localization.Get("TransferCode_DialogCopyTitle");
			JALTAROUnity.setClipboardText(TransferPassword);
		} else {
			title = Localization.Get("SupportID_DialogCopyTitle");
			JALTAROUnity.setClipboardText(SupportID);
		}
		// The confirmation is parented to this dialog's parent and, at depth +6, drawn above this
		// dialog's labels at +4.
		ConfirmDialog d = Util.CreateGameObject("ConfirmDialog", gameObject.transform.parent.gameObject).AddComponent<ConfirmDialog>();
		string desc = string.Format(Localization.Get("SupportID_DialogCopyDesc"));
		d.Init(title, desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
		// Returning to MAIN here is the only path out of WAIT.
		d.SetClosedCallback((ConfirmDialog.SELECT_ITEM item) => { mState.Change(STATE.MAIN); } );
		d.SetBaseDepth(mBaseDepth + 6);
	}
}
