/*
 * Shows a modal invite dialog with one button per enabled social network and runs the invite flow
 * for the network the player taps. A small state machine in Update drives the network steps.
 * Button presses and the callbacks from the social and friend services move it between states, and
 * it returns to MAIN when a flow ends or its error dialog closes. If the network needs a login,
 * DoSNS logs in first, reloads friends for Facebook, and then calls DoSNS again. mSNSCallCount
 * stops a second login attempt. Errors open a ConfirmDialog, and the state stays WAIT until that
 * dialog closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InviteDialog : DialogBase
{
	public delegate void OnDialogClosed();

	/// <summary>
	/// States of the invite flow. Only MAIN accepts button presses; WAIT idles while an
	/// asynchronous callback or a confirm dialog is pending.
	/// </summary>
	public enum STATE
	{
		MAIN,
		WAIT,
		NETWORK_LOGIN00,
		NETWORK_LOGIN01,
		NETWORK_FRIENDS_RELOAD00,
		NETWORK_FRIENDS_RELOAD01,
		NETWORK_FRIENDS_RELOAD02,
		NETWORK_FRIENDS_RELOAD03
	}

	private InviteDialog.OnDialogClosed mCallback;

	private BIJSNS mSNS;

	private ConfirmDialog mConfirmDialog;

	/// <summary>
	/// Counts DoSNS calls since the last button press. A value above 1 means a login was already
	/// tried, so a network that still needs login shows an error instead of trying to log in again.
	/// </summary>
	private int mSNSCallCount;

	private FriendManager mFriendManager;

	protected StatusManager<InviteDialog.STATE> mState = new StatusManager<InviteDialog.STATE>(InviteDialog.STATE.MAIN);

	private Dictionary<GameObject, SNS> mButtons = new Dictionary<GameObject, SNS>();

	public override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// While the base dialog is busy, the state manager still ticks but no state's step runs.
	/// </summary>
	public override void Update()
	{
		base.Update();
		if (base.GetBusy())
		{
			this.mState.Update();
			return;
		}
		switch (this.mState.GetStatus())
		{
		case InviteDialog.STATE.MAIN:
			break;
		case InviteDialog.STATE.WAIT:
			break;
		// Switches to WAIT before calling Login so the next frames do not start a second login
		// while the callback is pending.
		case InviteDialog.STATE.NETWORK_LOGIN00:
		{
			this.mState.Change(InviteDialog.STATE.WAIT);
			BIJSNS sns = this.mSNS;
			sns.Login(delegate(BIJSNS.Response res, object userdata)
			{
				if (res != null && res.result == 0)
				{
					this.mState.Change(InviteDialog.STATE.NETWORK_LOGIN01);
				}
				else
				{
					// On a failed login the stored account options are updated with empty ID and
					// name, and are saved only when UpdateOptions reports a change.
					if (GameMain.UpdateOptions(sns, string.Empty, string.Empty))
					{
						this.mGame.SaveOptions();
					}
					this.SNSError(sns);
				}
			}, null);
			break;
		}
		case InviteDialog.STATE.NETWORK_LOGIN01:
		{
			this.mState.Change(InviteDialog.STATE.WAIT);
			BIJSNS sns = this.mSNS;
			sns.GetUserInfo(null, delegate(BIJSNS.Response res, object userdata)
			{
				// Exceptions while reading the user info are swallowed so that the flow below
				// always continues.
				try
				{
					if (res != null && res.result == 0)
					{
						IBIJSNSUser iBIJSNSUser = res.detail as IBIJSNSUser;
						JALTAROLog.I(string.Empty + sns.Kind + " Login: " + iBIJSNSUser);
						if (GameMain.UpdateOptions(sns, iBIJSNSUser.ID, iBIJSNSUser.Name))
						{
							// Setting both timestamps to the epoch marks social and friend data as
							// never fetched for the newly linked account.
							this.mGame.mOptions.LastGetSocialTime = DateTimeUtil.UnitTimeEpoch;
							this.mGame.mOptions.LastGetFriendTime = DateTimeUtil.UnitTimeEpoch;
							this.mGame.SaveOptions();
						}
						ServerCram.SNSLogin((int)sns.Kind, iBIJSNSUser.ID, null);
					}
				}
				catch (Exception)
				{
				}
				// Only Facebook reloads the friend list before retrying the invite; other networks
				// go straight back to DoSNS, where mSNSCallCount is now above 1.
				if (this.mSNS.Kind == SNS.Facebook)
				{
					this.mState.Reset(InviteDialog.STATE.NETWORK_FRIENDS_RELOAD00, true);
				}
				else
				{
					this.DoSNS(sns);
				}
			}, null);
			break;
		}
		case InviteDialog.STATE.NETWORK_FRIENDS_RELOAD00:
			// ManualConnecting is held true from here until RELOAD02 clears it.
			Server.ManualConnecting = true;
			this.mFriendManager = new FriendManager(this.mGame, FriendManager.MODE.LITE);
			// If the friend manager cannot start, the polling step is skipped and the results step
			// runs with whatever the manager holds.
			if (!this.mFriendManager.Start())
			{
				this.mState.Change(InviteDialog.STATE.NETWORK_FRIENDS_RELOAD02);
			}
			else
			{
				this.mState.Change(InviteDialog.STATE.NETWORK_FRIENDS_RELOAD01);
			}
			break;
		case InviteDialog.STATE.NETWORK_FRIENDS_RELOAD01:
			// Polls the friend manager once per frame until it finishes.
			if (this.mFriendManager == null || this.mFriendManager.IsFinished())
			{
				this.mState.Change(InviteDialog.STATE.NETWORK_FRIENDS_RELOAD02);
			}
			else
			{
				this.mFriendManager.Update();
			}
			break;
		case InviteDialog.STATE.NETWORK_FRIENDS_RELOAD02:
			if (this.mFriendManager != null && this.mFriendManager.IsDataModified)
			{
				this.mGame.SaveOptions();
				this.mGame.Save();
			}
			// Reports only the count of newly added game friends, and only when it is positive.
			if (this.mFriendManager != null && this.mFriendManager.NewAddedGameFriendCount > 0)
			{
				int newAddedGameFriendCount = this.mFriendManager.NewAddedGameFriendCount;
				ServerCram.SNSFriendAdd(1, newAddedGameFriendCount, null);
			}
			this.mGame.AchievementFriend();
			Server.ManualConnecting = false;
			this.mState.Change(InviteDialog.STATE.NETWORK_FRIENDS_RELOAD03);
			break;
		case InviteDialog.STATE.NETWORK_FRIENDS_RELOAD03:
			this.DoSNS(this.mSNS);
			break;
		}
		this.mState.Update();
	}

	/// <summary>
	/// Builds the dialog's frame, description, network buttons with labels, close button and a
	/// dimming filter.
	/// </summary>
	public override void BuildDialog()
	{
		JALTAROImage image = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage image2 = SDGraphics.LoadImage(Res.IMAGE.TITLE);
		UIFont activeFont = SDGraphics.LoadFont();
		string text = Localization.Get("Invite_Title");
		base.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, DialogBase.DIALOG_STYLE.TITLED, text, 0f, "61");
		text = string.Format(Localization.Get("Invite_Desc"), new object[0]);
		UILabel uILabel = Util.CreateLabel("Desc", base.gameObject, activeFont);
		Util.SetLabelInfo(uILabel, text, this.mBaseDepth + 3, new Vector3(0f, -70f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(uILabel);
		this.mButtons.Clear();
		Vector3 localPosition = Vector3.zero;
		int num = 0;
		SNS[] array = new SNS[]
		{
			SNS.Facebook,
			SNS.GooglePlus,
			SNS.GameCenter,
			SNS.LINE,
			SNS.Twitter,
			SNS.Instagram,
			SNS.Mail
		};
		Dictionary<SNS, bool> dictionary = new Dictionary<SNS, bool>();
		int num2 = 0;
		SNS[] array2 = array;
		for (int i = 0; i < array2.Length; i++)
		{
			SNS sNS = array2[i];
			// A network is shown only if it is enabled and allows operation 8. Facebook and
			// GooglePlus are then always hidden, Twitter is always shown, and Instagram also needs
			// USE_INSTAGRAM.
			bool flag = SocialManager.Instance[sNS].IsEnabled() && SocialManager.Instance[sNS].IsOpEnabled(8);
			switch (sNS)
			{
			case SNS.Facebook:
				flag = false;
				break;
			case SNS.GooglePlus:
				flag = false;
				break;
			case SNS.Twitter:
				flag = true;
				break;
			case SNS.Instagram:
				flag = (GameMain.USE_INSTAGRAM && flag);
				break;
			}
			dictionary[sNS] = flag;
			if (flag)
			{
				num2++;
			}
		}
		// Grid layout with 3 columns, spaced 150 apart in x from -150 and 160 apart in y from
		// -180. For example, the fourth shown button (num 3) is in column 0, row 1, at (-150,
		// -340), and its label is 70 lower at -410. num9 is 0, so the last row gets no extra
		// offset.
		float num3 = -180f;
		float num4 = -160f;
		float num5 = -70f;
		int num6 = 3;
		float num7 = -150f;
		float num8 = 150f;
		float num9 = 0f;
		// Buttons take positions in the dictionary's enumeration order, and only enabled networks
		// use a grid slot.
		foreach (KeyValuePair<SNS, bool> keyValuePair in dictionary)
		{
			SNS key = keyValuePair.Key;
			JALTAROLog.I("PostDialog : " + key + " = " + keyValuePair.Value);
			if (!keyValuePair.Value)
			{
				continue;
			}
			string str;
			switch (key)
			{
			case SNS.Facebook:
				str = "27";
				break;
			case SNS.GooglePlus:
				str = "28";
				break;
			case SNS.GameCenter:
				str = "30";
				break;
			case SNS.LINE:
				str = "25";
				break;
			case SNS.Twitter:
				str = "26";
				break;
			case SNS.Instagram:
				str = "32";
				break;
			case SNS.Mail:
				str = "30";
				break;
			default:
				continue;
			}
			int num10 = num % num6;
			int num11 = num / num6;
			localPosition.x = num7 + (float)num10 * num8 + ((num11 == num2 / num6) ? num9 : 0f);
			localPosition.y = num3 + (float)num11 * num4;
			num++;
			UIImageButton uIImageButton = Util.CreateJellyImageButton(string.Empty + key + "Button", base.gameObject, image2);
			Util.SetImageButtonInfo(uIImageButton, str, str, str, this.mBaseDepth + 3, localPosition, Vector3.one);
			Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnSNSButtonPushed", UIButtonMessage.Trigger.OnClick);
			// Maps each button object to its network so OnSNSButtonPushed can look it up from the
			// clicked GameObject.
			this.mButtons[uIImageButton.gameObject] = key;
			localPosition.y += num5;
			text = string.Format(Localization.Get("Invite_By_" + key), new object[0]);
			uILabel = Util.CreateLabel(string.Empty + key + "Label", base.gameObject, activeFont);
			Util.SetLabelInfo(uILabel, text, this.mBaseDepth + 3, localPosition, 16, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(uILabel);
		}
		float num12 = -490f;
		UIImageButton uIImageButton2 = Util.CreateJellyImageButton("CloseButton", base.gameObject, image);
		Util.SetImageButtonInfo(uIImageButton2, "7", "7", "7", this.mBaseDepth + 4, new Vector3(0f, num12, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIImageButton2, base.gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
		JALTAROImage image3 = SDGraphics.LoadImage(Res.IMAGE.FADE);
		// A 3000x3000 black sprite at 35% alpha, drawn at base depth below the buttons. Its
		// collider blocks touches on whatever lies behind the dialog.
		UISprite uISprite = Util.CreateSprite("Filter", base.gameObject, image3);
		Util.SetSpriteInfo(uISprite, "2", this.mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		uISprite.type = UIBasicSprite.Type.Sliced;
		uISprite.SetDimensions(3000, 3000);
		uISprite.color = new Color(0f, 0f, 0f, 0.35f);
		NGUITools.AddWidgetCollider(uISprite.gameObject);
	}

	/// <summary>
	/// Presses are ignored while the base dialog is busy or a flow is running. Otherwise the call
	/// counter resets so the new flow may log in once.
	/// </summary>
	public void OnSNSButtonPushed(GameObject go)
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != InviteDialog.STATE.MAIN)
		{
			return;
		}
		SNS sNS = SNS.None;
		if (!this.mButtons.TryGetValue(go, out sNS))
		{
			JALTAROLog.W("Unknown SNS selected: " + sNS);
			return;
		}
		BIJSNS bIJSNS = SocialManager.Instance[sNS];
		if (bIJSNS == null)
		{
			JALTAROLog.W("Unknown SNS selected: " + sNS);
			return;
		}
		this.mSNSCallCount = 0;
		this.DoSNS(bIJSNS);
	}

	private static string ToSS(object obj)
	{
		return (obj != null) ? obj.ToString() : string.Empty;
	}

	/// <summary>
	/// Returns the text on a new line, or an empty string for null or empty input. For example,
	/// "#tag" becomes "\n#tag".
	/// </summary>
	private static string ToPostfix(object obj)
	{
		return (obj != null && !string.Empty.Equals(obj.ToString())) ? ("\n" + obj.ToString()) : string.Empty;
	}

	/// <summary>
	/// Builds the invite content. The per-network switch picks the suffix for the message format
	/// and the link URL.
	/// </summary>
	private IBIJSNSPostData GetPostData(BIJSNS _sns)
	{
		BIJSNSPostData bIJSNSPostData = new BIJSNSPostData();
		string str = string.Empty;
		string str2 = string.Empty;
		switch (_sns.Kind)
		{
		case SNS.Facebook:
		case SNS.GooglePlus:
			str = string.Empty;
			str2 = InviteDialog.ToSS(Constants.INVITE_URL);
			break;
		case SNS.Twitter:
			str = string.Empty;
			// Twitter prefers the card URL and falls back to the invite URL when the card URL is
			// null or empty.
			str2 = ((!string.IsNullOrEmpty(Constants.TWITTER_CARD_URL)) ? Constants.TWITTER_CARD_URL : InviteDialog.ToSS(Constants.INVITE_URL));
			break;
		case SNS.Instagram:
			str = InviteDialog.ToPostfix(Constants.INSTAGRAM_HASH_TAG);
			str2 = InviteDialog.ToSS(Constants.INVITE_URL);
			break;
		default:
			// Other networks append the invite URL to the message on a new line and also use it as
			// the link.
			str = InviteDialog.ToPostfix(Constants.INVITE_URL);
			str2 = InviteDialog.ToSS(Constants.INVITE_URL);
			break;
		}
		string imageURL = string.Empty;
		string fileName = "SnoopyDrops.png";
		List<string> inviteExcludeIds = GameMain.GetInviteExcludeIds(_sns);
		bIJSNSPostData.ImageURL = imageURL;
		bIJSNSPostData.Title = string.Format(Localization.Get("Invite_Contents_Title"), new object[0]);
		bIJSNSPostData.Message = string.Format(Localization.Get("Invite_Contents_Desc_NoPresent"), str);
		bIJSNSPostData.LinkURL = str2;
		bIJSNSPostData.FileName = fileName;
		bIJSNSPostData.ExcludeIds = inviteExcludeIds;
		JALTAROLog.I("PostData => " + bIJSNSPostData);
		return bIJSNSPostData;
	}

	private void DoSNS(BIJSNS _sns)
	{
		// Incremented before anything else, so the check below sees 1 on the first call after a
		// press and 2 after a login round trip.
		this.mSNSCallCount++;
		try
		{
			this.mState.Reset(InviteDialog.STATE.WAIT, true);
			this.mSNS = _sns;
			if (GameMain.IsSNSNeedLogin(_sns))
			{
				if (this.mSNSCallCount > 1)
				{
					this.SNSError(_sns);
				}
				else
				{
					JALTAROLog.W("Logged in firstly: " + _sns);
					this.mState.Change(InviteDialog.STATE.NETWORK_LOGIN00);
				}
			}
			else if (_sns.Kind == SNS.Twitter && GameMain.IOSVersionNumber != 0 && GameMain.IOSVersionNumber < 9)
			{
				this.SNSOSErrorInvalidOS(_sns);
			}
			else
			{
				IBIJSNSPostData postData = this.GetPostData(_sns);
				// Result 0 is success and result 3 means the app is missing; anything else,
				// including a null response, is an error. The error helpers return true, so the
				// state stays WAIT until their dialog closes. SNSSuccess returns false, so success
				// falls through to MAIN.
				_sns.Invite(postData, delegate(BIJSNS.Response _res, object _userdata)
				{
					if (_res != null && _res.result == 0)
					{
						// The achievement and the server report are sent only when
						// ProcessInviteResult returns a positive count.
						if (GameMain.ProcessInviteResult(_sns, _res.detail as IBIJSNSPostData) > 0)
						{
							this.mGame.AchievementFriendInvite();
							ServerCram.SNSInvite((int)_sns.Kind, null);
						}
						if (this.SNSSuccess(_sns))
						{
							return;
						}
					}
					else if (_res != null && _res.result == 3)
					{
						JALTAROLog.W("Invite error no app: " + _res);
						if (this.SNSErrorNoApp(_sns))
						{
							return;
						}
					}
					else
					{
						JALTAROLog.W("Invite error: " + _res);
						if (this.SNSError(_sns))
						{
							return;
						}
					}
					this.mState.Change(InviteDialog.STATE.MAIN);
				}, null);
			}
		}
		catch (Exception ex)
		{
			JALTAROLog.W("Invite failed by: " + _sns, ex);
			this.mState.Change(InviteDialog.STATE.MAIN);
		}
	}

	/// <summary>
	/// Returning false lets the invite callback put the state back to MAIN and keep the dialog
	/// open.
	/// </summary>
	private bool SNSSuccess(BIJSNS _sns)
	{
		return false;
	}

	private void OnSNSSuccessDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		this.mConfirmDialog = null;
		this.Close();
	}

	/// <summary>
	/// Each error helper keeps the state in WAIT and opens a close-only ConfirmDialog on this
	/// dialog's parent, 70 depth levels above it. It returns true so the caller leaves the state
	/// for the close callback to reset.
	/// </summary>
	private bool SNSOSErrorInvalidOS(BIJSNS _sns)
	{
		this.mState.Reset(InviteDialog.STATE.WAIT, true);
		GameObject gameObject = base.gameObject.transform.parent.gameObject;
		this.mConfirmDialog = Util.CreateGameObject("ConfirmDialog", gameObject).AddComponent<ConfirmDialog>();
		string desc = Localization.Get("SNS_Login_Error_InvalidOS_Desc");
		this.mConfirmDialog.Init(Localization.Get("SNS_Login_Error_InvalidOS_Title"), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
		this.mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnSNSErrorInvalidOSDialogClosed));
		this.mConfirmDialog.SetBaseDepth(this.mBaseDepth + 70);
		return true;
	}

	private void OnSNSErrorInvalidOSDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		this.mConfirmDialog = null;
		this.mState.Change(InviteDialog.STATE.MAIN);
	}

	private bool SNSErrorNoApp(BIJSNS _sns)
	{
		this.mState.Reset(InviteDialog.STATE.WAIT, true);
		GameObject gameObject = base.gameObject.transform.parent.gameObject;
		this.mConfirmDialog = Util.CreateGameObject("ConfirmDialog", gameObject).AddComponent<ConfirmDialog>();
		string desc = Localization.Get("SNS_Login_Error_NoApp_TW_Desc");
		this.mConfirmDialog.Init(Localization.Get("SNS_Login_Error_NoApp_TW_Title"), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
		this.mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnSNSErrorNoAppDialogClosed));
		this.mConfirmDialog.SetBaseDepth(this.mBaseDepth + 70);
		return true;
	}

	/// <summary>
	/// After the missing-app notice, the Twitter store is opened and the flow returns to MAIN.
	/// </summary>
	private void OnSNSErrorNoAppDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		this.mConfirmDialog = null;
		JALTAROUnity.invokeTwitterStore();
		this.mState.Change(InviteDialog.STATE.MAIN);
	}

	private bool SNSError(BIJSNS _sns)
	{
		this.mState.Reset(InviteDialog.STATE.WAIT, true);
		GameObject gameObject = base.gameObject.transform.parent.gameObject;
		this.mConfirmDialog = Util.CreateGameObject("ConfirmDialog", gameObject).AddComponent<ConfirmDialog>();
		string desc = string.Format(Localization.Get("Invite_Error_Desc"), Localization.Get("SNS_" + _sns.Kind));
		this.mConfirmDialog.Init(Localization.Get("Invite_Error_Title"), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
		this.mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnSNSErrorDialogClosed));
		this.mConfirmDialog.SetBaseDepth(this.mBaseDepth + 70);
		return true;
	}

	private void OnSNSErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		this.mConfirmDialog = null;
		this.mState.Change(InviteDialog.STATE.MAIN);
	}

	public override void OnOpenFinished()
	{
	}

	/// <summary>
	/// Closes any open confirm dialog before running the owner's closed callback.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (this.mConfirmDialog != null)
		{
			this.mConfirmDialog.Close();
		}
		if (this.mCallback != null)
		{
			this.mCallback();
		}
	}

	/// <summary>
	/// Closes a pending confirm dialog first, because that dialog is parented outside this one.
	/// </summary>
	public override void Close()
	{
		if (this.mConfirmDialog != null)
		{
			this.mConfirmDialog.Close();
		}
		base.Close();
	}

	/// <summary>
	/// The back key follows the same busy and MAIN checks as the close button, so it does nothing
	/// during a flow.
	/// </summary>
	public override void OnBackKeyPress()
	{
		this.OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != InviteDialog.STATE.MAIN)
		{
			return;
		}
		this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
		this.Close();
	}

	public void SetClosedCallback(InviteDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}
}
