/*
 * Confirmation dialog for buying a key, with Yes, No and close buttons. BuildDialog lays out two
 * localized texts, the buttons and a translucent full-screen filter. Each button handler records a
 * Select value and calls Close. OnCloseFinished then passes that value to the callback set by
 * SetClosedCallback and destroys the dialog. Cancel is the default, so any route other than Yes
 * reports Cancel. Nothing here moves the state away from MAIN.
 */
using UnityEngine;
using System;

public class PlanetTourKeyBuyConfirmDialog : DialogBase
{
	public enum Select
	{
		Cancel,
		Buy,
	}

	public enum STATE
	{
		MAIN,
		WAIT,
	}
	
	/// <summary>
	/// Each button handler acts only in MAIN and only when GetBusy is false, so taps are dropped
	/// while the dialog is busy.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);
	private Action<Select> mCallback = null;
	private Select mSelect = Select.Cancel;

	public override void Awake()
	{
		base.Awake();
		
		// The base opening sound is turned off; OnOpening plays SE_POSITIVE itself.
		SetOpenSeEnable(false);
	}
	
	public override void Update()
	{
		base.Update();
		
		// While busy, the state manager is still updated but the switch is skipped; neither state
		// does any per-frame work.
		if(GetBusy())
		{
			mState.Update();
			return;
		}
		
		switch(mState.GetStatus())
		{
		case STATE.MAIN:
			break;
			
		case STATE.WAIT:
			break;	
		}
		
		mState.Update();
	}
	
	public override void BuildDialog ()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage atlasBlack = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UIFont mFont = SDGraphics.LoadFont();
		
		string dialogTitle = Localization.Get("PlanetTourEvent_BuyKeyConfirm_Title");
		InitDialogFrame(DIALOG_SIZE.MEDIUM_L, 
		                DIALOG_STYLE.TITLED, 
		                dialogTitle,
		                0.0f,
		                "61");
		
		UILabel desc = null;
		
		desc = Util.CreateLabel("ConfirmDesc", this.gameObject, mFont);
		Util.SetLabelInfo(desc, 
		                  Localization.Get("PlanetTourEvent_BuyKeyConfirm_Desc1"), 
		                  mBaseDepth + 3, 
		                  new Vector3(0f, -135f, 0), 
		                  24, 
		                  0, 
		                  0,
		                  UIWidget.Pivot.Center);
		SetDialogLabelEffect(desc);
		desc.overflowMethod = UILabel.Overflow.ResizeFreely;
		desc.color = Def.DEFAULT_MESSAGE_COLOR;
		
		UIImageButton button = Util.CreateJellyImageButton("ButtonYes", this.gameObject, atlas);
		Util.SetImageButtonInfo(button, 
		                        "8", 
		                        "8", 
		                        "8",                                
		                        mBaseDepth + 4,
		                        new Vector3(-100, -250, 0),
		                        Vector3.one);
		Util.AddImageButtonMessage(button, gameObject, "OnYesPushed", UIButtonMessage.Trigger.OnClick);
		button = Util.CreateJellyImageButton("ButtonNo", this.gameObject, atlas);
		Util.SetImageButtonInfo(button, 
		                        "9", 
		                        "9", 
		                        "9",
		                        mBaseDepth + 4, 
		                        new Vector3(100, -250, 0),
		                        Vector3.one);
		Util.AddImageButtonMessage(button, gameObject, "OnNoPushed", UIButtonMessage.Trigger.OnClick);	
		
		desc = Util.CreateLabel("WarningDesc", this.gameObject, mFont);
		Util.SetLabelInfo(desc, 
		                  Localization.Get("PlanetTourEvent_BuyKeyConfirm_Desc2"), 
		                  mBaseDepth + 3, 
		                  new Vector3(0f, -380f, 0), 
		                  22, 
		                  0, 
		                  0,
		                  UIWidget.Pivot.Center);
		SetDialogLabelEffect(desc);
		desc.overflowMethod = UILabel.Overflow.ResizeFreely;
		desc.color = Color.red;
		
		// A 3000 by 3000 sliced sprite at the lowest depth, given a collider so that taps outside
		// the dialog land on it instead of on the UI behind.
		UISprite fade = Util.CreateSprite("Filter", this.gameObject, atlasBlack);
		Util.SetSpriteInfo(fade, "2", mBaseDepth + 0, Vector3.zero, Vector3.one, false);
		fade.type = UIBasicSprite.Type.Sliced;
		fade.SetDimensions(3000, 3000);		
		fade.color = new Color(0f, 0f, 0f, 0.25f);
		NGUITools.AddWidgetCollider(fade.gameObject);
		
		CreateCancelButton("OnCancelPushed");
		gameObject.transform.localPosition = new Vector3(0f, -45f, 0f);
	}
	
	public override void OnOpening ()
	{
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);

		base.OnOpening ();
	}
	
	public override void OnOpenFinished ()
	{}
	
	/// <summary>
	/// mCallback receives the last Select (Cancel unless Yes was pushed) and runs before the dialog
	/// object is destroyed.
	/// </summary>
	public override void OnCloseFinished()
	{
		if(null != mCallback)
		{
			mCallback(mSelect);
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// The back key goes through the same checks as the close button.
	/// </summary>
	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}
	
	public void OnYesPushed(GameObject go)
	{		
		if(GetBusy())
		{
			return;
		}
		
		if(STATE.MAIN != mState.GetStatus())
		{
			return;
		}
		
		// Yes is the only path that changes the result away from Cancel.
		mSelect = Select.Buy;
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);
		Close();
	}
	
	public void OnNoPushed(GameObject go)
	{
		if(GetBusy())
		{
			return;
		}
		
		if(STATE.MAIN != mState.GetStatus())
		{
			return;
		}
		
		mSelect = Select.Cancel;
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		Close();
	}

	public void OnCancelPushed(GameObject go)
	{
		if(GetBusy())
		{
			return;
		}
		
		if(STATE.MAIN != mState.GetStatus())
		{
			return;
		}
		
		mSelect = Select.Cancel;
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		Close();
	}
	
	public void SetClosedCallback(Action<Select> callback)
	{
		mCallback = callback;
	}	
}
