/*
 * Shows a modal dialog that asks whether to transfer existing data or start a new game, with its
 * wording and layout switched by whether the save data is broken. Create picks the localized
 * texts, and BuildDialog lays out the frame, the character, a speech balloon and two buttons.
 * Either button goes through Decide, which stores the choice and closes the dialog. When closing
 * finishes, the stored choice is passed to the caller's callback and the object is destroyed.
 */
using System;
using UnityEngine;

public class View_ConfirmGameStart : DialogBase
{
	protected StatusManager<View_ConfirmGameStart.STATE> mState = new StatusManager<View_ConfirmGameStart.STATE>(View_ConfirmGameStart.STATE.MAIN);

	private string Title;

	private string Desc;

	private string CharlieDesc;

	private bool brokenSaveData;

	/// <summary>
	/// The callback receives NewGame if the dialog closes before any button choice is stored.
	/// </summary>
	private View_ConfirmGameStart.SELECT_ITEM SelectItem = View_ConfirmGameStart.SELECT_ITEM.NewGame;

	private System.Action<View_ConfirmGameStart.SELECT_ITEM> mDidClose;

	public static View_ConfirmGameStart Create(GameObject parent, bool brokenData, System.Action<View_ConfirmGameStart.SELECT_ITEM> didClose)
	{
		View_ConfirmGameStart view_ConfirmGameStart = Util.CreateGameObject("View_ConfirmGameStart", parent).AddComponent<View_ConfirmGameStart>();
		view_ConfirmGameStart.mDidClose = didClose;
		if (brokenData)
		{
			view_ConfirmGameStart.Title = Localization.Get("ConfirmNewGameTransfer_DataBroken_Title");
			view_ConfirmGameStart.Desc = Localization.Get("ConfirmNewGameTransfer_DataBroken_Desc");
			view_ConfirmGameStart.CharlieDesc = Localization.Get("ConfirmNewGameTransfer_DataBroken_Charlie");
		}
		else
		{
			view_ConfirmGameStart.Title = Localization.Get("ConfirmNewGameTransfer_Title");
			view_ConfirmGameStart.Desc = Localization.Get("ConfirmNewGameTransfer_Desc");
			view_ConfirmGameStart.CharlieDesc = Localization.Get("ConfirmNewGameTransfer_Charlie");
		}
		view_ConfirmGameStart.brokenSaveData = brokenData;
		return view_ConfirmGameStart;
	}

	/// <summary>
	/// While the dialog is busy, only the state machine advances; neither MAIN nor WAIT has
	/// per-frame work of its own, so both paths just update it.
	/// </summary>
	public override void Update()
	{
		base.Update();
		if (this.GetBusy())
		{
			this.mState.Update();
			return;
		}
		View_ConfirmGameStart.STATE status = this.mState.GetStatus();
		if (status != View_ConfirmGameStart.STATE.MAIN)
		{
			if (status == View_ConfirmGameStart.STATE.WAIT)
			{
			}
		}
		this.mState.Update();
	}

	public override void BuildDialog()
	{
		JALTAROImage image = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage image2 = SDGraphics.LoadImage(Res.IMAGE.FADE);
		JALTAROImage bijimage = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont uifont = SDGraphics.LoadFont();
		string name = this.Title;
		// Broken save data uses the taller MEDIUM_L frame because that case adds a description
		// label below the balloon.
		DialogBase.DIALOG_SIZE size = DialogBase.DIALOG_SIZE.MEDIUM;
		if (this.brokenSaveData)
		{
			size = DialogBase.DIALOG_SIZE.MEDIUM_L;
		}
		base.InitDialogFrame(size, DialogBase.DIALOG_STYLE.TITLED, name, 0f, "61");
		UISprite uisprite = Util.CreateSprite("Charlie", base.gameObject, image);
		Util.SetSpriteInfo(uisprite, "110", this.mBaseDepth + 2, new Vector3(-170f, -122f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		UISprite uisprite2 = Util.CreateSprite("Balloon", base.gameObject, image);
		Util.SetSpriteInfo(uisprite2, "186", this.mBaseDepth + 2, new Vector3(70f, -115f, 0f), new Vector3(1f, 0.75f, 1f), false, UIWidget.Pivot.Center);
		UILabel uilabel = Util.CreateLabel("Speak", uisprite2.gameObject, uifont);
		Util.SetLabelInfo(uilabel, this.CharlieDesc, this.mBaseDepth + 3, new Vector3(14f, 0f, 0f), 18, 0, 0, UIWidget.Pivot.Center);
		// ShrinkContent scales the speech text down to fit the fixed 290 by 75 box instead of
		// letting it spill out of the balloon.
		uilabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		uilabel.color = Def.DEFAULT_MESSAGE_COLOR;
		uilabel.SetDimensions(290, 75);
		if (this.brokenSaveData)
		{
			UILabel uilabel2 = Util.CreateLabel("Desc", base.gameObject, uifont);
			Util.SetLabelInfo(uilabel2, this.Desc, this.mBaseDepth + 4, new Vector3(0f, -205f, 0f), 27, 0, 0, UIWidget.Pivot.Top);
			DialogBase.SetDialogLabelEffect(uilabel2);
		}
		// The button row sits at y -275, or lower at -400 when the description label at -205 needs
		// the room.
		float num2 = -275f;
		if (this.brokenSaveData)
		{
			num2 = -400f;
		}
		UIImageButton uiimageButton = Util.CreateJellyImageButton("ButtonTransfer", base.gameObject, bijimage);
		Util.SetImageButtonInfo(uiimageButton, "183", "183", "183", this.mBaseDepth + 4, new Vector3(-125f, num2, 0f), Vector3.one);
		Util.AddImageButtonMessage(uiimageButton, base.gameObject, "OnTransferPushed", UIButtonMessage.Trigger.OnClick);
		uiimageButton = Util.CreateJellyImageButton("ButtonNewGame", base.gameObject, bijimage);
		Util.SetImageButtonInfo(uiimageButton, "71", "71", "71", this.mBaseDepth + 4, new Vector3(125f, num2, 0f), Vector3.one);
		Util.AddImageButtonMessage(uiimageButton, base.gameObject, "OnNewGamePushed", UIButtonMessage.Trigger.OnClick);
		// A 3000 by 3000 translucent black filter at the base depth, given a collider, dims the
		// screen and catches taps meant for whatever lies behind the dialog.
		UISprite uisprite3 = Util.CreateSprite("Filter", base.gameObject, image2);
		Util.SetSpriteInfo(uisprite3, "2", this.mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		uisprite3.type = UIBasicSprite.Type.Sliced;
		uisprite3.SetDimensions(3000, 3000);
		uisprite3.color = new Color(0f, 0f, 0f, 0.25f);
		NGUITools.AddWidgetCollider(uisprite3.gameObject);
	}

	public override void OnOpenFinished()
	{
	}

	/// <summary>
	/// Runs the callback before destroying the object, so the caller receives the choice while the
	/// dialog still exists.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (this.mDidClose != null)
		{
			this.mDidClose(this.SelectItem);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Left empty so the back key cannot dismiss the dialog; a choice must be made with a button.
	/// </summary>
	public override void OnBackKeyPress()
	{
	}

	public void OnTransferPushed(GameObject go)
	{
		this.Decide(View_ConfirmGameStart.SELECT_ITEM.Transfer);
	}

	public void OnNewGamePushed(GameObject go)
	{
		this.Decide(View_ConfirmGameStart.SELECT_ITEM.NewGame);
	}

	/// <summary>
	/// A press counts only when the dialog is not busy and is in MAIN. An accepted press overwrites
	/// the stored choice, plays the positive sound and starts closing.
	/// </summary>
	private void Decide(View_ConfirmGameStart.SELECT_ITEM select)
	{
		if (!this.GetBusy() && this.mState.GetStatus() == View_ConfirmGameStart.STATE.MAIN)
		{
			this.SelectItem = select;
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE, -1, 1f);
			this.Close();
		}
	}

	public enum STATE
	{
		MAIN,
		WAIT
	}

	public enum SELECT_ITEM
	{
		Transfer,
		NewGame
	}
}
