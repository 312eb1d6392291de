/*
 * Shows a dialog that offers a link during a collaboration story demo and reports whether the
 * player tapped it. StoryDemoLinkDialogData collects the description, button text and sprite
 * names, either from the collaboration package or from a message card. Init must supply the atlas,
 * data and demo manager before BuildDialog lays out the frame, icon, text and link button. Tapping
 * the link moves the dialog from MAIN to WAIT, and Update closes it once the jelly button has
 * settled. OnCloseFinished then passes the tap result to the callback and destroys the object.
 */
using UnityEngine;
using System;
using DateTime = System.DateTime;

public class StoryDemoLinkDialogData
{
	public string desc;
	public string btnDesc;
	public string iconName;
	public string buttonIconName;
	public string ballonName;
	public string labeName;
    public bool isLinkButtonWatchPage;

	/// <summary>
	/// The out parameters fill the sprite names; any name left null or empty is simply not drawn by
	/// BuildDialog.
	/// </summary>
	public StoryDemoLinkDialogData(CollaboPackage mCollaboPackage)
	{
		int id = mCollaboPackage.GetCollaboID();
		desc = mCollaboPackage.GetLinkDescription(id);
		btnDesc = mCollaboPackage.GetLinkButtonDescription(id);
		iconName = null;
		buttonIconName = null;
		ballonName = null;
		labeName = null;
		mCollaboPackage.GetTodoSpriteName(id, out iconName, out buttonIconName, out ballonName, out labeName);
        isLinkButtonWatchPage = false;
    }

    /// <summary>
    /// The message-card form supplies only the description. The watch-page flag makes BuildDialog
    /// use the plain button from the localized map HUD atlas.
    /// </summary>
    public StoryDemoLinkDialogData(MessageCardData data)
    {
        desc = data.LinkMessage;
        btnDesc = null;
        iconName = null;
        buttonIconName = null;
        ballonName = null;
        labeName = null;
        isLinkButtonWatchPage = true;
    }
}

public class StoryDemoLinkDialog : DialogBase
{

	public enum STATE
	{
		MAIN = 0,
		WAIT
	}

	public delegate void OnDialogClosed(bool tapLinkButton);
	protected OnDialogClosed mCallback = null;

	protected JALTAROImage mAtlas = null;
	protected UIImageButton mLinkButton = null;

	protected bool mTapLinkButton = false;

	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

	private StoryDemoLinkDialogData mData = null;

	protected CollaboDemoManager mDemoManager = null;


	public void Init(JALTAROImage atlas, StoryDemoLinkDialogData data, CollaboDemoManager demoManager)
	{
		mAtlas = atlas;
		mData = data;
		mDemoManager = demoManager;
	}
	
	/// <summary>
	/// A tap is ignored while in WAIT, while the demo manager's post dialog is enabled, or while
	/// the dialog is busy. Otherwise it blocks demo taps, records the tap, stops the jelly button
	/// at once and enters WAIT.
	/// </summary>
	private void OnLinkPushed()
	{
		if(mState.GetStatus()==STATE.WAIT)
			return;

		// タップ抑制
		if (mDemoManager.IsPostDialogEnabled())
			return;

		if (GetBusy() == false)
		{
			mDemoManager.SetTapEnable(false);

			mTapLinkButton = true;
			JellyImageButton linkButtonJelly = mLinkButton.GetComponent<JellyImageButton>();
			
			//めり込み防止でボタン動作はすぐに止める
			linkButtonJelly.SetEnable(false);
			
			mState.Change(STATE.WAIT);
		}
	}

	public override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// While busy, only the state manager advances. In WAIT the dialog polls the jelly button each
	/// frame until it returns to rest.
	/// </summary>
	public override void Update()
	{
		base.Update();

		if (GetBusy() == true)
		{
			mState.Update();
			return;
		}

		switch (mState.GetStatus())
		{
			case STATE.MAIN:
				break;

			case STATE.WAIT:
				if (mTapLinkButton)
				{
					// LinkButton ドラッグ動作復帰待ち
					JellyImageButton linkButtonJelly = mLinkButton.GetComponent<JellyImageButton>();
					//復帰したら処理を戻す
					if (linkButtonJelly.IsNone())
					{
						// The state must leave WAIT before Close, because Close does nothing while
						// in WAIT.
						mState.Reset(STATE.MAIN, false);
						Close();
					}
				}
				break;
		}

		mState.Update();
	}

	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		UIFont font = SDGraphics.LoadFont();

		// BG
		mDialogFrame = Util.CreateSprite("DlgBase", gameObject, atlas);
		Util.SetSpriteInfo(mDialogFrame, "61", mBaseDepth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		mDialogFrame.type = UIBasicSprite.Type.Advanced;
		mDialogFrame.centerType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.leftType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.topType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.rightType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.bottomType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.SetDimensions(560, 300);

		// The frame sits 120 units below this object, which itself is moved 230 units up.
		mDialogFrame.gameObject.transform.localPosition = new Vector3(0, -120, 0);
		this.gameObject.transform.localPosition = new Vector3(0, 230, 0);
		if (!string.IsNullOrEmpty(mData.iconName))
		{
			UISprite icon = Util.CreateSprite("Icon", mDialogFrame.gameObject, mAtlas);
			Util.SetSpriteInfo(icon, mData.iconName, mBaseDepth + 3, new Vector3(-200, 64, 0), Vector3.one, false, UIWidget.Pivot.Center);
		}

		// The link description is placed inside a localized sentence.
		string desc = string.Format(Localization.Get("Collabo_StoryRewardDesc"), mData.desc);
		UILabel label = Util.CreateLabel("Desc", mDialogFrame.gameObject, font);
		Util.SetLabelInfo(label, desc, mBaseDepth + 3, new Vector3(50, 50, 0), 26, 0, 0, UIWidget.Pivot.Center);
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		label.alignment = NGUIText.Alignment.Left;
		label.SetDimensions(340, 80);

		UIImageButton link = null;
        if (mData.isLinkButtonWatchPage)
        {
            JALTAROImage atlas1 = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEMAPHUD);

            link = Util.CreateJellyImageButton("LinkButton", mDialogFrame.gameObject, atlas1);
            Util.SetImageButtonInfo(link, "34", "34", "34", mBaseDepth + 3, new Vector3(0, -75, 0), Vector3.one);
        }
        else
        {
            link = Util.CreateJellyImageButton("LinkButton", mDialogFrame.gameObject, mAtlas);
            Util.SetImageButtonInfo(link, "89", "89", "89", mBaseDepth + 3, new Vector3(0, -75, 0), Vector3.one);            
        }

		Util.AddImageButtonMessage(link, this.gameObject, "OnLinkPushed", UIButtonMessage.Trigger.OnClick);
		this.mLinkButton = link;

		// When the button has an icon at x -176, the text label moves 36 units right to make room
		// for it.
		bool useIcon = false;
		if (!string.IsNullOrEmpty(mData.buttonIconName))
		{
			UISprite icon = Util.CreateSprite("ButtonIcon", link.gameObject, mAtlas);
			Util.SetSpriteInfo(icon, mData.buttonIconName, mBaseDepth + 4, new Vector3(-176, 0, 0), Vector3.one, false, UIWidget.Pivot.Center);
			useIcon = true;
		}

		// Text is preferred; the label sprite is drawn only when there is no button text.
		if (!string.IsNullOrEmpty(mData.btnDesc))
		{
			UILabel linkButtonLabel = Util.CreateLabel("ButtonDesc", link.gameObject, font);
			Util.SetLabelInfo(linkButtonLabel, mData.btnDesc, mBaseDepth + 4, useIcon ? new Vector3(36, 0, 0) : Vector3.zero, 28, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(linkButtonLabel);
			linkButtonLabel.color = Color.white;
			linkButtonLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
			linkButtonLabel.SetDimensions(360, 28);
		}
		else if (!string.IsNullOrEmpty(mData.labeName))
		{
			UISprite label_sprite = Util.CreateSprite("ButtonDesc", link.gameObject, mAtlas);
			Util.SetSpriteInfo(label_sprite, mData.labeName, mBaseDepth + 4,	new Vector3(0, 0, 0), Vector3.one, false, UIWidget.Pivot.Center);
		}

		// Cancel
		CreateCancelButton("OnCancelPushed");
	}

	public override void OnOpenFinished()
	{
	}

	/// <summary>
	/// Refusing to close during WAIT stops cancel or back from closing the dialog while the link
	/// press is still being handled.
	/// </summary>
	public override void Close()
	{
		if (mState.GetStatus() == STATE.WAIT)
			return;

		base.Close();
	}

	/// <summary>
	/// The callback receives whether the link was tapped. References are then cleared before the
	/// object is destroyed.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (mCallback != null)
			mCallback(mTapLinkButton);

		mAtlas = null;
		mDemoManager=null;
		mLinkButton = null;

		GameObject.Destroy(this.gameObject);
	}

	/// <summary>
	/// The back key acts like cancel, including the negative sound.
	/// </summary>
	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy() == false)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
			Close();
		}
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
}
