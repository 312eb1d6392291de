/*
 * Shows a titled dialog listing friends who can be sent road-block help, and sends that help
 * through the server. ChangeMode builds the rows into a RoadBlockHelpItemList. A row's send button
 * stores the chosen row, moves the state machine to WAIT and calls Server.GiveGift. The result
 * comes back through Server.GiveGiftEvent, whose handler only records a NETWORK state; Update then
 * runs the success or failure handler on the next frame that is not busy. Init must run before
 * BuildDialog, because the message and the row filters read mData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RoadBlockHelpDialog : DialogBase
{

	/*
  * Type
  */
	public enum MODE
	{
		SEND = 0,
		RECEIVE = 1
	}

	public enum STATE
	{
		MAIN = 0,
		WAIT = 1,
		NETWORK_00_00 = 2,
		NETWORK_00_01 = 3
	}

	/*
  * Delegate
  */
	public delegate void OnDialogClosed();

	/*
  * private field
  */
	private OnDialogClosed mCallback = null;

	/// <summary>
	/// Holds the list component built by ChangeMode; it stays null until BuildDialog runs.
	/// </summary>
	private RoadBlockHelpItemList mRoadBlockHelpItemList = null;

	/// <summary>
	/// Holds the row whose send is in progress; it is set in OnSendGiftPushed and cleared by both
	/// result handlers.
	/// </summary>
	private GiftListItem mSelectedGiftItem = null;

	private MapPageData mData = null;

	private ConfirmDialog mConfirmDialog = null;

	/*
  * Properties
  */
	public RoadBlockHelpDialog.MODE Mode {
		get;
		set;
	}

	/// <summary>
	/// Input is accepted only in MAIN; WAIT covers both a pending send and an open error dialog.
	/// </summary>
	protected StatusManager<RoadBlockHelpDialog.STATE> mState = new StatusManager<RoadBlockHelpDialog.STATE>(RoadBlockHelpDialog.STATE.MAIN);

	/*
	* MonoBehaviour methods
	*/

	public override void Start()
	{
		// Pairs with the removal in OnDestroy, so results stop reaching this dialog once its
		// object is destroyed.
		Server.GiveGiftEvent += Server_OnGiveGift;

		base.Start();
	}

	private void OnDestroy()
	{
		Server.GiveGiftEvent -= Server_OnGiveGift;
	}

	public override void Update()
	{
		base.Update();

		// While the base dialog is busy, the state handlers are skipped but the status manager
		// still advances.
		if (GetBusy())
		{
			mState.Update();
			return;
		}
		switch (mState.GetStatus())
		{
			case RoadBlockHelpDialog.STATE.MAIN:
				break;
			case RoadBlockHelpDialog.STATE.WAIT:
				break;
			// Each handler moves the state away from its NETWORK value (success to MAIN, failure
			// to WAIT), so it runs once per server result.
			case RoadBlockHelpDialog.STATE.NETWORK_00_00:
				OnNetwork_SendGiftSuccess();
					break;
			case RoadBlockHelpDialog.STATE.NETWORK_00_01:
				OnNetwork_SendGiftFail();
					break;
		}
		mState.Update();
	}

	public void Init(MapPageData data)
	{
		mData = data;
	}

	public override void BuildDialog()
	{
		UIFont atlasFont = SDGraphics.LoadFont();
    
		string title = Localization.Get("RoadBlockHelp_Title");
		InitDialogFrame(DIALOG_SIZE.LARGE, DIALOG_STYLE.TITLED, title, 0f, "61");

		// Reads mData, so Init must come first; roadBlockFriend is inserted into the localized
		// description.
		String message = Util.MakeLText("RoadBlockHelp_Desc", new System.Object[]{mData.roadBlockFriend});
		UILabel resultMessage = Util.CreateLabel("Desc", gameObject, atlasFont);
		Util.SetLabelInfo(resultMessage, message, mBaseDepth + 3, new Vector3(0, -510, 0), 24, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(resultMessage);
		resultMessage.overflowMethod = UILabel.Overflow.ShrinkContent;
		resultMessage.SetDimensions(mDialogFrame.width-20, 100);

    // Only SEND is passed to ChangeMode in this class, so the list built here is always the send
    // list.
    ChangeMode(RoadBlockHelpDialog.MODE.SEND);
    
    {
			// Adds a 3000x3000 black sprite at 35% alpha with a collider at base depth, which dims
			// and blocks the UI behind the dialog.
			JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
			UISprite filter = Util.CreateSprite("Filter", gameObject, atlas);
			Util.SetSpriteInfo(filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
			filter.type = UIBasicSprite.Type.Sliced;
			filter.SetDimensions(3000, 3000);
			filter.color = new Color(0.0f, 0.0f, 0.0f, 0.35f);
			NGUITools.AddWidgetCollider(filter.gameObject);
		}

		CreateCancelButton("OnCancelPushed");
	}

	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		// The callback runs before the dialog's GameObject is destroyed.
		if (mCallback != null)
		{
			mCallback();
		}

		Destroy(gameObject);
	}

	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}
		// Ignoring cancel outside MAIN keeps the dialog open while a send is pending or the error
		// dialog is showing.
		if (mState.GetStatus() != RoadBlockHelpDialog.STATE.MAIN)
		{
			return;
		}

		mGame.Sound.PlaySe (Res.SOUND_INDEX.SE_NEGATIVE, -1);
		Close();
	}

	/*
	* private methods
	*/

	private void ChangeMode(RoadBlockHelpDialog.MODE mode)
	{
		// Destroys any earlier list and builds a new one from the current friends and gifts.
		Mode = mode;
		if (mRoadBlockHelpItemList != null)
		{
			Destroy(mRoadBlockHelpItemList.gameObject);
			mRoadBlockHelpItemList = null;
		}

		List<GiftListItem> lstItem = new List<GiftListItem>();
    
    switch (mode)
		{
			case RoadBlockHelpDialog.MODE.SEND:
			if (mGame.mOptions.Friends.Count > 0)
			{
				DateTime now = DateTime.Now;
				foreach(KeyValuePair<string, MyFriend> kUnit in mGame.mOptions.Friends)
				{
					MyFriend friend = kUnit.Value;
					// Null friend entries are skipped.
					if (friend == null) continue;
					JALTAROLog.D(String.Format("Check Firnd: {0} {1}-{2}={3}", new object[] {friend.Name, friend.LastRoadBlockRequestTime.ToString("yyyy/MM/dd"), now.ToString("yyyy/MM/dd"), DateTimeUtil.BetweenDays0(friend.LastRoadBlockRequestTime, now)}));
					bool sent = false;
					// A friend is left out if the player already holds a kind-4 item gift from
					// them for this road-block level.
					if (mGame.mPlayer.Gifts.Count > 0)
					{
						foreach(KeyValuePair<string, GiftItem> uuElement in mGame.mPlayer.Gifts)
						{
							GiftItem gift = uuElement.Value;
							if (gift.GiftKind == GiftKind.ITEM) {
								if (gift.ItemKind == 4 && gift.ItemID == mData.roadBlockLevel) {
									if (gift.FromID == friend.UUID) {
										sent = true;
										break;
									}
								}
							}
						}
						
					}
					if (sent) {
						continue;
					}
					// Lists a friend only after enough days have passed since their last request;
					// for example, if BetweenDays0 returns 2 and SEND_ROADBLOCK_FREQ is 1, the
					// friend is listed.
					if (DateTimeUtil.BetweenDays0(friend.LastRoadBlockRequestTime, now) >= Constants.SEND_ROADBLOCK_FREQ)
					{
						RoadBlockHelpItemList.MakeAddItem(lstItem, null, friend);
					}
				}
			}
				break;
			case RoadBlockHelpDialog.MODE.RECEIVE:
			if (mGame.mPlayer.Gifts.Count > 0)
			{
				foreach(KeyValuePair<string, GiftItem> uuElement in mGame.mPlayer.Gifts)
				{
					GiftItem gift = uuElement.Value;
					if (gift.GiftKind == GiftKind.ITEM)
					{
						if (gift.ItemKind == 4)
						{
								if (gift.ItemID == mData.roadBlockLevel)
								{
									// If the sender is not in the friend list, friend stays null
									// and the row falls back to the gift's FromName.
									MyFriend friend = null;
									mGame.mOptions.Friends.TryGetValue(gift.FromID, out friend);
									RoadBlockHelpItemList.MakeAddItem(lstItem, gift, friend);
								}
						}
					}
				}
			}
				break;
		}

		// Places the list 250 units below the dialog centre, 10 depth steps above the dialog so it
		// draws on top.
		mRoadBlockHelpItemList = RoadBlockHelpItemList.Make(gameObject, gameObject, lstItem, 0, -250, mBaseDepth + 10);
	}

	public void OnSendGiftPushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}
		if (mState.GetStatus() != RoadBlockHelpDialog.STATE.MAIN)
		{
			return;
		}
    
    // Maps the pressed button back to its row; on null the click is ignored.
    GiftListItem selectedItem = mRoadBlockHelpItemList.FindListItem(go);
		if (selectedItem != null) {
			mGame.Sound.PlaySe (Res.SOUND_INDEX.SE_RECEIVE_GIFT, -1);

			this.mSelectedGiftItem = selectedItem;

			// Entering WAIT before the call blocks more sends and cancel until a result arrives.
			this.mState.Reset (RoadBlockHelpDialog.STATE.WAIT, true);
			// The friend is non-null here, because send buttons exist only on rows built from a
			// friend with no gift.
			if (!Server.GiveGift (new GiftItem (){ FromID = mGame.mPlayer.UUID, FromName = mGame.mOptions.FbName, 
				ToID = mSelectedGiftItem.friend.UUID, GiftKind = GiftKind.ITEM, ItemKind = 3, ItemID = mData.roadBlockLevel})) {
				// A false return runs the failure path at once instead of waiting for the event.
				this.OnNetwork_SendGiftFail ();
			}
		}
	}

	private void Server_OnGiveGift(int result)
	{
		// Only 0 counts as success; any other value takes the failure state.
		if (result == 0) {
			this.mState.Reset (RoadBlockHelpDialog.STATE.NETWORK_00_00, true);
		} else {
			this.mState.Reset (RoadBlockHelpDialog.STATE.NETWORK_00_01, true);
		}
	}

	private void OnNetwork_SendGiftSuccess()
	{
		JALTAROLog.I("Send roadblock help succeed.");

		GiftListItem giftItem = this.mSelectedGiftItem;
		this.mSelectedGiftItem = null;

		// Removing the row makes the list rebuild itself without that row.
		this.mRoadBlockHelpItemList.RemoveListItem(giftItem);

		if (giftItem.friend != null) {
			// The new request time keeps this friend out of the send list until
			// SEND_ROADBLOCK_FREQ days pass; Save stores it.
			giftItem.friend.LastRoadBlockRequestTime = DateTime.Now;
		}

		mGame.Save ();

		this.mState.Change (RoadBlockHelpDialog.STATE.MAIN);
	}

	private void OnNetwork_SendGiftFail()
	{
		JALTAROLog.W("Send roadblock help failed: " + this.mState.GetStatus());

		GiftListItem giftItem = this.mSelectedGiftItem;
		this.mSelectedGiftItem = null;

		// The failed row is removed from the list too.
		this.mRoadBlockHelpItemList.RemoveListItem(giftItem);
		giftItem = null;

		// Staying in WAIT ignores cancel and sends while the error dialog is open, and Update does
		// not run this handler again.
		this.mState.Reset (RoadBlockHelpDialog.STATE.WAIT, true);

		this.EnableList (false);
		// The confirm dialog is attached to this dialog's parent and drawn 70 depth steps above
		// it, with the list hidden behind it.
		GameObject cDialogParent = gameObject.transform.parent.gameObject;
		this.mConfirmDialog = Util.CreateGameObject ("ConfirmDialog", cDialogParent).AddComponent<ConfirmDialog> ();
		string message = string.Format(Localization.Get("RoadBlockHelp_Error_Desc"), new System.Object[0]);
		this.mConfirmDialog.Init (Localization.Get ("RoadBlockHelp_Error_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
		this.mConfirmDialog.SetClosedCallback (OnSendErrorDialogClosed);
		this.mConfirmDialog.SetBaseDepth (this.mBaseDepth + 70);
	}

	private void OnSendErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		this.EnableList (true);
		this.mConfirmDialog = null;
		// Closing the error dialog shows the list again and returns to MAIN, so input works again.
		this.mState.Change (RoadBlockHelpDialog.STATE.MAIN);
	}

	private void EnableList(bool enabled)
	{
		if (mRoadBlockHelpItemList == null)
		{
			return;
		}

		NGUITools.SetActive(mRoadBlockHelpItemList.gameObject, enabled);
	}

	/*
	* public methods
	*/
	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
}
