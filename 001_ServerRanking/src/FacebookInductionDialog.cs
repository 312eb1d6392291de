/*
 * Shows a dialog that invites the player to log in with Facebook, either in a medium text-only
 * layout or a large layout with a picture and a dimming filter. Init stores the login and close
 * callbacks and the layout type. BuildDialog uses the type to choose a builder, and it adds a
 * cancel button for both layouts. The login button forwards to the caller's callback, and the
 * caller can use SetInputRejection to switch the state to WAIT. In WAIT, login and cancel presses
 * are ignored until the state returns to MAIN. Closing runs the close callback and then destroys
 * the dialog.
 */
using System;
using UnityEngine;

public class FacebookInductionDialog : DialogBase
{
	public enum STATE
	{
		MAIN = 0,
		WAIT
	}

	///ダイアログサイズパターン
	public enum TYPE
	{
		SIMPLE = 0,	// 中ダイアログ
		LUXURY	// 大ダイアログ
	}

	//------------------------------------------
	// public delegate
	//------------------------------------------
	public delegate void OnDialogClosed();
	public delegate void OnLoginPushed();

	//------------------------------------------
	// mem
	//------------------------------------------
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);
	protected TYPE mType;
	private OnDialogClosed mCloseDialogCallback;
	private OnLoginPushed mLoginCallback;
	/// <summary>
	/// Loaded when the component is created, so both are ready before BuildDialog and its helpers
	/// use them.
	/// </summary>
	JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
	UIFont font = SDGraphics.LoadFont();

	//------------------------------------------
	// method
	//------------------------------------------
	public void Init(OnLoginPushed login_callback,
	                 OnDialogClosed close_callback,
	                 TYPE type = TYPE.SIMPLE)
	{
		// mType must be set before BuildDialog runs, because it selects the layout there.
		mType = type;
		mLoginCallback = login_callback;
		mCloseDialogCallback = close_callback;
	}

	public override void Start()
	{
		base.Start();
		
		switch (mState.GetStatus())
		{
		case STATE.MAIN:
			break;

		case STATE.WAIT:
			break;
		}
		// The state manager is ticked once here, and Update doesn't tick it.
		mState.Update();
	}
	
	public override void Update()
	{
		base.Update();
	}
	
	//------------------------------------------
	// dialog
	//------------------------------------------
	public override void BuildDialog()
	{
		// A type outside both cases builds no frame, but the cancel button is still created.
		switch (mType)
		{
		case TYPE.SIMPLE:	// 中ダイアログ
			BuildDialog_Simple();
			break;

		case TYPE.LUXURY:	// 大ダイアログ
			BuildDialog_Luxury();
			break;
		}

		// Cancel
		CreateCancelButton("OnCancelPushed");
	}
	
	//;^ 簡易ダイアログ(単数入力)
	private void BuildDialog_Simple()
	{
		// Frame
		InitDialogFrame(DIALOG_SIZE.MEDIUM,
		                DIALOG_STYLE.TITLED,
		                Localization.Get("FacebookLogin_Title"),
		                0.0f, "61");
		
		// Desc (3行)
		CreateFacebookDesc(new Vector3(0.0f, -140.0f, 0.0f), 45.0f);
		
		// FacebookログインButton
		CreateFacebookButton(new Vector3(0.0f, -285.0f, 0.0f));

		// 仕様書記載の注意文言
		CreateFacebookAttention(new Vector3(0.0f, -330.0f, 0.0f));
	}

	//;^ 大ダイアログ
	private void BuildDialog_Luxury()
	{		
		// Frame
		InitDialogFrame(DIALOG_SIZE.LARGE,
		                DIALOG_STYLE.TITLED,
		                Localization.Get("FacebookLogin_Title"),
		                0.0f, "61");
		
		// Desc (3行)
		CreateFacebookDesc(new Vector3(0.0f, -95.0f, 0.0f), 45.0f);
		
		// FacebookログインButton
		CreateFacebookButton(new Vector3(0.0f, -505.0f, 0.0f));

		// 仕様書記載の注意文言
		CreateFacebookAttention(new Vector3(0.0f, -550.0f, 0.0f));

		// 画像（フレーム内に被せる）
		UISprite friendImage = Util.CreateSprite("FriendsImage", gameObject, atlas);
		// The picture sits at depth +1, above the filter and below the text. It is centred at
		// -330, between the description and the login button.
		Util.SetSpriteInfo(friendImage, "313", mBaseDepth + 1,
		                   new Vector3(0.0f, -330.0f, 0.0f), Vector3.one, false);

		// Filter
		JALTAROImage atlasFade = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UISprite Fade = Util.CreateSprite("Filter", gameObject, atlasFade);
		Util.SetSpriteInfo(Fade, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		Fade.type = UIBasicSprite.Type.Sliced;
		Fade.SetDimensions(3000, 3000);
		// Only the large layout adds this filter, which dims the screen at 35% black. Its collider
		// keeps presses from reaching what lies behind.
		Fade.color = new Color(0, 0, 0, 0.35f);
		NGUITools.AddWidgetCollider(Fade.gameObject);
	}

	//;^ Desc (3行)
	private void CreateFacebookDesc(Vector3 pos, float pitch = 45.0f)
	{
		// Lays out three lines from pos downward, one pitch apart. For pos.y = -140 and pitch 45
		// they land at -140, -185 and -230.
		Vector3 desc_pos = pos;
		UILabel desc = Util.CreateLabel("Desc", gameObject, font);
		Util.SetLabelInfo(desc, Localization.Get("FacebookLogin_Desc1"), mBaseDepth + 3, desc_pos, 22, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(desc);
		// Each line is boxed to 480x35, and its text shrinks rather than overflowing.
		desc.overflowMethod = UILabel.Overflow.ShrinkContent;
		desc.SetDimensions(480, 35);

		desc_pos.y -= pitch;
		desc = Util.CreateLabel("Desc", gameObject, font);
		Util.SetLabelInfo(desc, Localization.Get("FacebookLogin_Desc2"), mBaseDepth + 3, desc_pos, 22, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(desc);
		desc.overflowMethod = UILabel.Overflow.ShrinkContent;
		desc.SetDimensions(480, 35);

		desc_pos.y -= pitch;
		desc = Util.CreateLabel("Desc", gameObject, font);
		Util.SetLabelInfo(desc, Localization.Get("FacebookLogin_Desc3"), mBaseDepth + 3, desc_pos, 22, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(desc);
		desc.overflowMethod = UILabel.Overflow.ShrinkContent;
		desc.SetDimensions(480, 35);
	}

	//;^ FacebookログインButton
	private void CreateFacebookButton(Vector3 pos)
	{
		// Presses call OnFacebookButtonPushed on this dialog's object.
		UIImageButton baseButton = Util.CreateJellyImageButton("FacebookButton", gameObject, atlas);
		Util.SetImageButtonInfo(baseButton, "146", "146", "146", mBaseDepth + 3, pos, Vector3.one);
		Util.AddImageButtonMessage(baseButton, gameObject, "OnFacebookButtonPushed", UIButtonMessage.Trigger.OnClick);
		
		// The label is a child of the button, so it moves with it. It sits 20 to the right of the
		// button centre in a 155x50 box that shrinks the text to fit.
		UILabel nameLabel = Util.CreateLabel("FacebookName", baseButton.gameObject, font);
		string fb_name = Localization.Get("Scrounge_Desc");
		Util.SetLabelInfo(nameLabel, fb_name, mBaseDepth + 4, new Vector3(20, 0, 0), 24, 0, 0, UIWidget.Pivot.Center);
		nameLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		nameLabel.SetDimensions(155, 50);
	}

	//;^ 仕様書記載の注意文言
	private void CreateFacebookAttention(Vector3 pos)
	{
		UILabel desc = Util.CreateLabel("Attention", gameObject, font);
		// Size-15 text in a 340x18 box, shrunk to fit. In both layouts it sits 45 below the login
		// button.
		Util.SetLabelInfo(desc, Localization.Get("Facebook_attention"), mBaseDepth + 3, pos, 15, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(desc);
		desc.overflowMethod = UILabel.Overflow.ShrinkContent;
		desc.SetDimensions(340, 18);
	}

	public override void OnCloseFinished()
	{
		if (mCloseDialogCallback != null)
		{
			// Runs the close callback before the object is destroyed.
			mCloseDialogCallback();
		}
		GameObject.Destroy(gameObject);
	}
	
	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}
	
	public void OnCancelPushed(GameObject go)
	{
		// Cancel is ignored while the dialog is busy or in WAIT.
		if (GetBusy() == true)
		{
			return;
		}
		
		if (mState.GetStatus() != STATE.MAIN)
		{	//  通常状態以外はスルー
			return;
		}
		
		PlaySE(Res.SOUND_INDEX.SE_NEGATIVE);
		Close();
	}

	//----------------------
	// private
	//----------------------
	private void PlaySE(Res.SOUND_INDEX index, Res.SE_CHANNEL cannel = Res.SE_CHANNEL.AUTO, float vol = 1.0f)
	{
		// Uses the AUTO channel at full volume unless told otherwise.
		mGame.Sound.PlaySe(index, (int)cannel, vol);
	}

	//----------------------
	// callback
	//----------------------
	private void OnFacebookButtonPushed(GameObject go)
	{
		// Unlike cancel, this checks only the state, not GetBusy.
		if (mState.GetStatus() != STATE.MAIN)
		{	//  通常状態以外はスルー
			return;
		}
		if (mLoginCallback != null)
		{
			mLoginCallback();
		}
	}

	//----------------------
	// method
	//----------------------
	public void SetInputRejection(bool flag)
	{
		// true puts the dialog into WAIT, where both OnCancelPushed and OnFacebookButtonPushed
		// return early. false restores MAIN.
		if (flag == true)
		{
			mState.Reset(STATE.WAIT, true);		//  入力拒否
		}
		else
		{
			mState.Reset(STATE.MAIN, true);		//  通常状態
		}
	}
}
