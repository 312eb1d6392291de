/*
 * Shows an invite dialog that offers a gift for opening a store link, then reports the player's
 * choice when it closes. Init must run first. It stores the invite ID, the four reward values, the
 * URL and the close callback, and BuildDialog reads those reward values to name the item. Update
 * moves the state from INIT to MAIN, and both buttons act only in MAIN while the dialog is not
 * busy. The store button grants the gift locally and sets GetReward before closing;
 * OnCloseFinished then reports the outcome to the server, calls the callback and destroys the
 * dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InvitePHXDialog : DialogBase
{
	public enum SelectItem
	{
		GetReward,
		Cancel
	}

	public enum STATE
	{
		INIT,
		MAIN,
		WAIT
	}

	[SerializeField]
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);

	/// <summary>
	/// Set only by the store button; OnCloseFinished reads it to choose the reported quantity, the
	/// reported flag and the value passed to the callback.
	/// </summary>
	private bool GetReward;

	private Action<SelectItem> mClosedEvent;

	private int mInviteID;

	private int mRewardKind;

	private int mRewardItemKind;

	private int mRewardItemID;

	private int mRewardQuanty;

	private string mStoreURL;

	/// <summary>
	/// reward is read by index as kind, item kind, item ID and quantity, so it needs at least four
	/// entries; a shorter list makes the List indexer throw.
	/// </summary>
	public void Init(int inviteID, List<int> reward, string storeURL, Action<SelectItem> closedEvent)
	{
		mInviteID = inviteID;
		mRewardKind = reward[0];
		mRewardItemKind = reward[1];
		mRewardItemID = reward[2];
		mRewardQuanty = reward[3];
		mStoreURL = storeURL;
		mClosedEvent = closedEvent;
	}

	public override void OnDestroy()
	{
		mClosedEvent = null;
		base.OnDestroy();
	}

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
		// Nothing advances while the dialog is busy, so MAIN, and with it button input, is reached
		// only after any open animation finishes.
		if (!GetBusy())
		{
			switch (mState.GetStatus())
			{
			case STATE.INIT:
				mState.Reset(STATE.MAIN);
				break;
			case STATE.MAIN:
				break;
			}
			mState.Update();
		}
	}

	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlas2 = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage atlas3 = SDGraphics.LoadImage(Res.IMAGE.FADE);
		JALTAROImage atlas4 = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEMAPHUD);
		UIFont atlasFont = SDGraphics.LoadFont();
		InitDialogFrame(DIALOG_SIZE.LARGE, DIALOG_STYLE.NONTITLED, string.Empty, 0f, "61");
		// A 3000 by 3000 translucent black sprite with a collider covers everything behind the
		// dialog, so taps outside it do not reach other widgets.
		UISprite uISprite = Util.CreateSprite("Filter", base.gameObject, atlas3);
		Util.SetSpriteInfo(uISprite, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		uISprite.type = UIBasicSprite.Type.Sliced;
		uISprite.SetDimensions(3000, 3000);
		uISprite.color = new Color(0f, 0f, 0f, 0.25f);
		NGUITools.AddWidgetCollider(uISprite.gameObject);
		uISprite = Util.CreateSprite("Icon", base.gameObject, atlas4);
		Util.SetSpriteInfo(uISprite, "17", mBaseDepth + 3, new Vector3(0f, -65f), Vector3.one, false, UIWidget.Pivot.Center);
		string imageName = "454";
		uISprite = Util.CreateSprite("DescBase", base.gameObject, atlas);
		Util.SetSpriteInfo(uISprite, imageName, mBaseDepth + 3, new Vector3(0f, -210f, 0f), Vector3.one, false, UIWidget.Pivot.Top);
		uISprite.type = UIBasicSprite.Type.Sliced;
		uISprite.SetDimensions(500, 200);
		GameObject gameObject = uISprite.gameObject;
		UILabel uILabel = Util.CreateLabel("Desc", gameObject, atlasFont);
		string name = string.Empty;
		string detail = string.Empty;
		// The item name placed into the localized description comes from the same four values that
		// the store button later grants.
		mGame.Gift.GetItemName(mRewardKind, mRewardItemKind, mRewardItemID, mRewardQuanty, out name, out detail);
		Util.SetLabelInfo(uILabel, string.Format(Localization.Get("PHX_Invite_Desc"), name), mBaseDepth + 4, new Vector3(0f, -105f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(uILabel);
		uILabel.spacingY = 8;
		UIImageButton uIImageButton = Util.CreateJellyImageButton("StoreButton", base.gameObject, atlas2);
		Util.SetImageButtonInfo(uIImageButton, "201", "201", "201", mBaseDepth + 3, new Vector3(0f, -475f), Vector3.one);
		Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnPHXStorePushed", UIButtonMessage.Trigger.OnClick);
		uIImageButton = Util.CreateJellyImageButton("CancelButton", base.gameObject, atlas2);
		Util.SetImageButtonInfo(uIImageButton, "7", "7", "7", mBaseDepth + 3, new Vector3(0f, -675f), Vector3.one);
		Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
	}

	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		// A cancelled dialog reports quantity 0 and flag 0; a rewarded one reports the stored
		// quantity and flag 1.
		ServerCram.PHXInvite(mInviteID, GetReward ? mRewardQuanty : 0, GetReward ? 1 : 0, null);
		if (mClosedEvent != null)
		{
			mClosedEvent((!GetReward) ? SelectItem.Cancel : SelectItem.GetReward);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public override void Close()
	{
		base.Close();
	}

	public override void OnBackKeyPress()
	{
		// The back key runs the cancel path, so it has the same MAIN and not-busy guard.
		OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		if (!GetBusy() && mState.GetStatus() == STATE.MAIN)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
			Close();
		}
	}

	public void OnPHXStorePushed(GameObject go)
	{
		if (!GetBusy() && mState.GetStatus() == STATE.MAIN)
		{
			// The URL opens first, then the gift is added locally, and LastGetRewardPHXInviteID is
			// set to this invite, which makes IsEnableID false for this ID and every lower one.
			Application.OpenURL(mStoreURL);
			GiftItem giftItem = new GiftItem();
			giftItem.FromName = Localization.Get("PHX_Invite_GiftMessage");
			giftItem.GiftKind = (GiftKind)mRewardKind;
			giftItem.ItemKind = mRewardItemKind;
			giftItem.ItemID = mRewardItemID;
			giftItem.Quantity = mRewardQuanty;
			mGame.AddGiftLocal(giftItem, Def.ITEM_GET_KIND.PHX_INVITE);
			mGame.mPlayer.LastGetRewardPHXInviteID = mInviteID;
			GetReward = true;
			Close();
		}
	}
}
