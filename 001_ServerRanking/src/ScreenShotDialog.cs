/*
 * Shows a saved screenshot image from Path, lays out share buttons for the enabled social
 * networks, and posts the image through the BIJSNS the player picks. A button press calls DoSNS,
 * which either uploads directly or switches mState to NETWORK_LOGIN00; Update then runs the login,
 * moves to NETWORK_LOGIN01 to fetch user info, and calls DoSNS again, with mSNSCallCount allowing
 * only one login detour per press. Twitter first saves the image to the photo album through
 * PushSaveImage and SaveImage, which wait on native replies delivered by message name to
 * SaveImageResult and OnRequestIOSPermissionResult. Every outcome is shown in a ConfirmDialog held
 * in mConfirmDialog, whose close callback either returns mState to MAIN or closes this dialog.
 * Closing releases the screenshot texture and then calls the registered callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenShotDialog : DialogBase
{
	/// <summary>
	/// Type of mCallback, which Closing invokes only after the texture is destroyed and unused
	/// assets are unloaded.
	/// </summary>
	public delegate void OnDialogClosed();

	/// <summary>
	/// MAIN is the only state in which button presses are accepted; WAIT blocks input while a
	/// network call or confirm dialog is pending; Update consumes the two NETWORK_LOGIN states.
	/// </summary>
	public enum STATE
	{
		MAIN,
		WAIT,
		NETWORK_LOGIN00,
		NETWORK_LOGIN01
	}

	private const string II_TITLE = "202";

	private const string II_BACKGROUND = "203";

	/// <summary>
	/// Shared by every flow in the class: each error or success path resets it to WAIT, and the
	/// confirm dialogs' close callbacks move it back to MAIN.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

	private ScreenShotDialog.OnDialogClosed mCallback;

	private BIJSNS mSNS;

	private ConfirmDialog mConfirmDialog;

	/// <summary>
	/// Reset to 0 on every button press and incremented by each DoSNS call, so a second call that
	/// still needs login shows an error instead of looping through login again.
	/// </summary>
	private int mSNSCallCount;

	/// <summary>
	/// Maps each created share button to its SNS, so OnSNSButtonPushed can resolve the clicked
	/// GameObject; cleared and refilled by BuildDialog.
	/// </summary>
	private Dictionary<GameObject, SNS> mButtons = new Dictionary<GameObject, SNS>();

	private UITexture mScreenShot;

	/// <summary>
	/// Screenshot file path; it must be set before BuildDialog, which reads the file, and it is
	/// also used as the post's ImageURL and copied to imageUrl for the album save.
	/// </summary>
	public string Path { get; set; }

	public string imageUrl;

	/// <summary>
	/// Set when SaveImage starts and cleared only inside its result dialogs' close callbacks, so
	/// PushSaveImage ignores presses while a save is in flight.
	/// </summary>
	private bool isImageSave;

	/// <summary>
	/// Written by SaveImageResult; SaveImage polls isImageSaveFinish every frame.
	/// </summary>
	private bool isImageSaveFinish;

	private bool isImageSaveError;

	/// <summary>
	/// Makes the free-disk-space check run at most once per dialog instance.
	/// </summary>
	private bool isSizeCheck;

	/// <summary>
	/// Written by OnRequestIOSPermissionResult and polled by CheckIOSPermission and SaveImage.
	/// </summary>
	private bool mPermissionCheckFinished;

	private bool mPermissionAllowed;

	private UIAnchor mAnchorBottom;

	/// <summary>
	/// Creates the bottom anchor before base.Start; BuildDialog parents the close button to
	/// mAnchorBottom and dereferences it.
	/// </summary>
	public override void Start()
	{
		GameObject gameObject = GameObject.Find("Camera");
		Camera cam = gameObject.GetComponent<Camera>();
		GameObject gameObject2 = base.gameObject;
		mAnchorBottom = Util.CreateAnchor("ScreenShotAnchorBottom", gameObject2, UIAnchor.Side.Bottom, cam);
		base.Start();
	}

	private void Destroy()
	{
		if (mAnchorBottom != null)
		{
			UnityEngine.Object.Destroy(mAnchorBottom.gameObject);
		}
	}

	public override void Update()
	{
		base.Update();
		// While the base dialog is busy, only the state machine ticks, so pending login states
		// wait until it is idle.
		if (GetBusy())
		{
			mState.Update();
			return;
		}
		switch (mState.GetStatus())
		{
		// Switches to WAIT before Login so the next frame does not start a second login while the
		// callback is pending. On failure, UpdateOptions is called with empty id and name, options
		// are saved if it reports a change, and the error dialog is shown.
		case STATE.NETWORK_LOGIN00:
		{
			BIJSNS _sns6 = mSNS;
			mState.Change(STATE.WAIT);
			_sns6.Login(delegate(BIJSNS.Response res, object userdata)
			{
				if (res != null && res.result == 0)
				{
					mState.Change(STATE.NETWORK_LOGIN01);
				}
				else
				{
					if (GameMain.UpdateOptions(_sns6, string.Empty, string.Empty))
					{
						mGame.SaveOptions();
					}
					SNSError(_sns6);
				}
			});
			break;
		}
		// The try/catch swallows any failure while the account is stored, and DoSNS runs
		// afterwards either way; the retry then decides through IsSNSNeedLogin and mSNSCallCount.
		case STATE.NETWORK_LOGIN01:
		{
			BIJSNS _sns4 = mSNS;
			mState.Change(STATE.WAIT);
			_sns4.GetUserInfo(null, delegate(BIJSNS.Response res, object userdata)
			{
				try
				{
					if (res != null && res.result == 0)
					{
						IBIJSNSUser iBIJSNSUser = res.detail as IBIJSNSUser;
						JALTAROLog.I(string.Empty + _sns4.Kind + " Login: " + iBIJSNSUser);
						if (GameMain.UpdateOptions(_sns4, iBIJSNSUser.ID, iBIJSNSUser.Name))
						{
							// When the stored account changes, both fetch timestamps are set to
							// UnitTimeEpoch before the options are saved.
							mGame.mOptions.LastGetSocialTime = DateTimeUtil.UnitTimeEpoch;
							mGame.mOptions.LastGetFriendTime = DateTimeUtil.UnitTimeEpoch;
							mGame.SaveOptions();
						}
						ServerCram.SNSLogin((int)_sns4.Kind, iBIJSNSUser.ID, null);
					}
				}
				catch (Exception)
				{
				}
				DoSNS(_sns4);
			});
			break;
		}
		}
		mState.Update();
	}

	public override void BuildDialog()
	{
		JALTAROImage image = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage img = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage img2 = SDGraphics.LoadImage(Res.IMAGE.TITLE);
		UIFont atlasFont = SDGraphics.LoadFont();
		// Logical screen size; it sizes the background here and the full-screen BoxCollider at the
		// end.
		Vector2 vector = Util.LogScreenSize();
		float num = 0f;
		float num2 = 0f;
		string pSpriteName = "203";
		UISprite uISprite = Util.CreateSprite("Background", base.gameObject, image);
		Util.SetSpriteInfo(uISprite, pSpriteName, mBaseDepth + 1, Vector3.zero, Vector3.one);
		uISprite.type = UIBasicSprite.Type.Advanced;
		uISprite.fillDirection = UIBasicSprite.FillDirection.Radial360;
		uISprite.SetDimensions((int)vector.x, (int)vector.y);
		CreateLabelHeader(Localization.Get("ScreenShot_Title"), image);
		int num3 = 0;
		// num2 is the height reserved for the header: 81, or 160 on 2:1 screens, where num3 also
		// shifts the image 30 lower.
		num2 = 81f;
		if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
		{
			num2 = 160f;
			num3 = -30;
		}
		// Example: with a height of 1136, num = (1136 - 81) / 2 + 1 = 528.5, before the image
		// offset is subtracted below.
		num = (vector.y - num2) / 2f + 1f;
		// Zero-sized texture; LoadImage replaces its size and contents with the decoded file, and
		// the using block disposes the reader.
		Texture2D texture2D = new Texture2D(0, 0, TextureFormat.ARGB32, false);
		using (JALTAROBinaryReader jaltaRoBinaryReader = new JALTAROFileBinaryReader(Path))
		{
			JALTAROLog.I("ScreenShot: " + jaltaRoBinaryReader.Path);
			texture2D.LoadImage(jaltaRoBinaryReader.ReadAll());
		}
		float num4 = texture2D.width;
		float num5 = texture2D.height;
		float num6 = 480f;
		float num7 = 480f;
		// Fits the image inside 480x480 while keeping its aspect: 640x1136 gives min(0.75, 0.4225)
		// = 0.4225, so the image is about 270x480.
		float num8 = Mathf.Min(num6 / num4, num7 / num5);
		float num9 = num4 * num8;
		float num10 = num5 * num8;
		// Continuing the example: 528.5 - 40.5 - 240 - 30 + 0 = 218 is the centre y of the image.
		num = num - num2 / 2f - num10 / 2f - 30f + (float)num3;
		UITexture uITexture = Util.CreateGameObject("ScreenShot", base.gameObject).AddComponent<UITexture>();
		uITexture.pivot = UIWidget.Pivot.Center;
		uITexture.depth = mBaseDepth + 3;
		uITexture.mainTexture = texture2D;
		uITexture.transform.localPosition = new Vector3(0f, num, 0f);
		// The UITexture is sized through localScale with the fitted width and height, not through
		// widget dimensions.
		uITexture.transform.localScale = new Vector3(num9, num10, 1f);
		mScreenShot = uITexture;
		string pSpriteName2 = "225";
		UISprite uISprite2 = Util.CreateSprite("ScreenShotFrame", base.gameObject, image);
		Util.SetSpriteInfo(uISprite2, pSpriteName2, mBaseDepth + 4, new Vector3(0f, num, 0f), Vector3.zero);
		uISprite2.type = UIBasicSprite.Type.Sliced;
		// The sliced frame is 28 larger than the image in each dimension, 14 per side.
		uISprite2.width = Mathf.RoundToInt(num9) + 28;
		uISprite2.height = Mathf.RoundToInt(num10) + 28;
		string text = string.Format(Localization.Get("ScreenShot_Desc"));
		UILabel uILabel = Util.CreateLabel("Desc", base.gameObject, atlasFont);
		Util.SetLabelInfo(uILabel, text, mBaseDepth + 3, new Vector3(0f, -70f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(uILabel);
		mButtons.Clear();
		int num11 = 0;
		Vector3 zero = Vector3.zero;
		// Candidate networks. Each is enabled only if SocialManager reports it enabled and
		// op-enabled for 9; Facebook, Twitter and Instagram also need their GameMain.USE flags,
		// and GooglePlus is always disabled.
		SNS[] array = new SNS[7]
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
		int num12 = 0;
		SNS[] array2 = array;
		foreach (SNS sNS in array2)
		{
			bool flag = SocialManager.Instance[sNS].IsEnabled() && SocialManager.Instance[sNS].IsOpEnabled(9);
			switch (sNS)
			{
			case SNS.Facebook:
				flag = (GameMain.USE_FACEBOOK && flag);
				break;
			case SNS.GooglePlus:
				flag = false;
				break;
			case SNS.Twitter:
				flag = (GameMain.USE_TWITTER && flag);
				break;
			case SNS.Instagram:
				flag = (GameMain.USE_INSTAGRAM && flag);
				break;
			}
			dictionary[sNS] = flag;
			if (flag)
			{
				// num12 counts enabled networks; the layout compares it against rows to detect the
				// last row.
				num12++;
			}
		}
		// Grid of 3 columns 150 apart starting at x = -150, rows starting at y = -180 and stepping
		// -160, with each label 70 below its icon. Example: the fifth shown button (num11 = 4) is
		// in column 1, row 1, so the icon sits at (0, -340) and its label at (0, -410).
		float num13 = -180f;
		float num14 = -160f;
		float num15 = -70f;
		int num16 = 3;
		float num17 = -150f;
		float num18 = 150f;
		float num19 = 0f;
		foreach (KeyValuePair<SNS, bool> item in dictionary)
		{
			SNS key = item.Key;
			JALTAROLog.I("ScreenShotDialog : " + key + " = " + item.Value);
			if (!item.Value)
			{
				// Disabled networks consume no grid slot, so the shown buttons pack together.
				continue;
			}
			SNS sNS2 = key;
			string pSpriteName3;
			switch (sNS2)
			{
			case SNS.Facebook:
				pSpriteName3 = "27";
				break;
			case SNS.GooglePlus:
				pSpriteName3 = "28";
				break;
			case SNS.GameCenter:
				pSpriteName3 = "30";
				break;
			case SNS.LINE:
				pSpriteName3 = "25";
				break;
			case SNS.Twitter:
				pSpriteName3 = "26";
				break;
			case SNS.Instagram:
				pSpriteName3 = "32";
				break;
			case SNS.Mail:
				pSpriteName3 = "30";
				break;
			// Kinds without a sprite are skipped before num11 advances, so they take no slot
			// either.
			default:
				continue;
			}
			int num20 = num11 % num16;
			int num21 = num11 / num16;
			zero.x = num17 + (float)num20 * num18 + (float)((num21 == num12 / num16) ? num19 : 0f);
			zero.y = num13 + (float)num21 * num14;
			num11++;
			UIImageButton uIImageButton = Util.CreateJellyImageButton(string.Empty + key + "Button", base.gameObject, img2);
			Util.SetImageButtonInfo(uIImageButton, pSpriteName3, pSpriteName3, pSpriteName3, mBaseDepth + 3, zero, Vector3.one);
			Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnSNSButtonPushed", UIButtonMessage.Trigger.OnClick);
			mButtons[uIImageButton.gameObject] = key;
			zero.y += num15;
			// Label text comes from the localization key "ScreenShot_By_" followed by the SNS
			// name.
			text = string.Format(Localization.Get("ScreenShot_By_" + key));
			uILabel = Util.CreateLabel(string.Empty + key + "Label", base.gameObject, atlasFont);
			Util.SetLabelInfo(uILabel, text, mBaseDepth + 3, zero, 16, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(uILabel);
		}
		float pDistY = 64f;
		// The close button sits 64 above the bottom anchor and routes to OnCancelPushed.
		UIImageButton uIImageButton2 = Util.CreateJellyImageButton("CloseButton", mAnchorBottom.gameObject, img);
		Util.SetImageButtonInfo(uIImageButton2, "7", "7", "7", mBaseDepth + 4, new Vector3(0f, pDistY, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIImageButton2, base.gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
		// The collider covers the whole logical screen on the dialog root.
		BoxCollider boxCollider = base.gameObject.AddComponent<BoxCollider>();
		boxCollider.center = new Vector3(0f, 0f, 0f);
		boxCollider.size = new Vector3(vector.x, vector.y, 1f);
	}

	public void OnSNSButtonPushed(GameObject go)
	{
		if (!GetBusy() && mState.GetStatus() == STATE.MAIN)
		{
			SNS value = SNS.None;
			// A GameObject not present in mButtons is logged and ignored.
			if (!mButtons.TryGetValue(go, out value))
			{
				JALTAROLog.W("Unknown SNS selected: " + value);
				return;
			}
			BIJSNS bIJSNS = SocialManager.Instance[value];
			if (bIJSNS == null)
			{
				JALTAROLog.W("Unknown SNS selected: " + value);
				return;
			}
			// Twitter and Facebook are refused on iOS versions below 9; an IOSVersionNumber of 0
			// skips the check.
			if (bIJSNS.Kind == SNS.Twitter && GameMain.IOSVersionNumber != 0 && GameMain.IOSVersionNumber < 9)
			{
				SNSOSErrorInvalidOS(bIJSNS);
				return;
			}
			if (bIJSNS.Kind == SNS.Facebook && GameMain.IOSVersionNumber != 0 && GameMain.IOSVersionNumber < 9)
			{
				SNSOSErrorInvalidOS(bIJSNS);
				return;
			}
			// Only Twitter saves the image to the album first. DoSNS then runs only after the save
			// succeeds and its result dialog is closed; on failure, only the call count is reset.
			bool flag = false;
			if (value == SNS.Twitter)
			{
				flag = true;
			}
			if (flag)
			{
				PushSaveImage(delegate
				{
					JALTAROLog.I("image save success");
					mSNSCallCount = 0;
					DoSNS(bIJSNS);
				}, delegate
				{
					JALTAROLog.E("image save failed");
					mSNSCallCount = 0;
				});
			}
			else
			{
				mSNSCallCount = 0;
				DoSNS(bIJSNS);
			}
		}
	}

	/// <summary>
	/// Null becomes an empty string; otherwise ToString.
	/// </summary>
	private static string ToSS(object obj)
	{
		if (obj == null)
		{
			return string.Empty;
		}
		return obj.ToString();
	}

	/// <summary>
	/// Null or an empty text gives an empty string; anything else is prefixed with a newline, so
	/// "#tag" becomes "\n#tag".
	/// </summary>
	private static string ToPostfix(object obj)
	{
		if (obj == null || string.Empty.Equals(obj.ToString()))
		{
			return string.Empty;
		}
		return "\n" + obj.ToString();
	}

	/// <summary>
	/// text fills the {0} slot of the localized message and text2 becomes LinkURL. Facebook and
	/// GooglePlus get only the link, Twitter gets neither, Instagram gets the hashtag plus the
	/// link, and every other kind gets the URL in both.
	/// </summary>
	private IBIJSNSPostData GetPostData(BIJSNS _sns)
	{
		BIJSNSPostData bIJSNSPostData = new BIJSNSPostData();
		string text = string.Empty;
		string text2 = string.Empty;
		switch (_sns.Kind)
		{
		case SNS.Facebook:
		case SNS.GooglePlus:
			text = string.Empty;
			text2 = ToSS(Constants.POST_URL);
			break;
		case SNS.Twitter:
			text = string.Empty;
			break;
		case SNS.Instagram:
			text = ToPostfix(Constants.INSTAGRAM_HASH_TAG);
			text2 = ToSS(Constants.POST_URL);
			break;
		default:
			text = ToPostfix(Constants.POST_URL);
			text2 = ToSS(Constants.POST_URL);
			break;
		}
		string path = Path;
		string fileName = "SnoopyDrops.png";
		bIJSNSPostData.ImageURL = path;
		bIJSNSPostData.Title = string.Format(Localization.Get("ScreenShot_Contents_Title"));
		bIJSNSPostData.Message = string.Format(Localization.Get("ScreenShot_Contents_Desc_NoPresent"), text);
		bIJSNSPostData.LinkURL = text2;
		bIJSNSPostData.FileName = fileName;
		JALTAROLog.I("PostData => " + bIJSNSPostData);
		return bIJSNSPostData;
	}

	private void DoSNS(BIJSNS _sns)
	{
		// Counted before anything else, so the login check below sees 1 on a fresh press and 2 on
		// the retry from NETWORK_LOGIN01.
		mSNSCallCount++;
		try
		{
			mState.Reset(STATE.WAIT, true);
			mSNS = _sns;
			// Facebook skips the login check and always goes straight to upload.
			if (_sns.Kind != SNS.Facebook && GameMain.IsSNSNeedLogin(_sns))
			{
				if (mSNSCallCount > 1)
				{
					SNSError(_sns);
				}
				else
				{
					JALTAROLog.W("Logged in firstly: " + _sns);
					mState.Change(STATE.NETWORK_LOGIN00);
				}
				return;
			}
			IBIJSNSPostData postData = GetPostData(_sns);
			// Result 0 is success, 3 means the app is missing, and anything else is an error. All
			// three handlers shown return true, so the trailing change to MAIN is reached only if
			// one returns false.
			_sns.UploadImage(postData, delegate(BIJSNS.Response _res, object _userdata)
			{
				if (_res != null && _res.result == 0)
				{
					ServerCram.SNSPost((int)_sns.Kind);
					JALTAROLog.W("Succsess: " + _res);
					if (SNSSuccess(_sns))
					{
						return;
					}
				}
				else if (_res != null && _res.result == 3)
				{
					JALTAROLog.W("Invite error no app: " + _res);
					if (SNSErrorNoApp(_sns))
					{
						return;
					}
				}
				else
				{
					JALTAROLog.W("Upload error: " + _res);
					if (SNSError(_sns))
					{
						return;
					}
				}
				mState.Change(STATE.MAIN);
			});
		}
		catch (Exception ex)
		{
			JALTAROLog.W("Upload failed by: " + _sns, ex);
			mState.Change(STATE.MAIN);
		}
	}

	/// <summary>
	/// Facebook and Twitter close this dialog at once; other kinds show a success dialog whose
	/// close also closes this dialog.
	/// </summary>
	private bool SNSSuccess(BIJSNS _sns)
	{
		mState.Reset(STATE.WAIT, true);
		mGame.AchievementFriendPost();
		if (_sns.Kind == SNS.Facebook || _sns.Kind == SNS.Twitter)
		{
			OnSNSSuccessDialogClosed(ConfirmDialog.SELECT_ITEM.POSITIVE);
			return true;
		}
		GameObject parent = base.gameObject.transform.parent.gameObject;
		// Confirm dialogs are created under this dialog's parent at depth +70, above this dialog's
		// own widgets (+1 to +4).
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
		string pText = string.Format(Localization.Get("ScreenShot_Success_Desc"), Localization.Get("SNS_" + _sns.Kind));
		mConfirmDialog.Init(Localization.Get("ScreenShot_Success_Title"), pText, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY);
		mConfirmDialog.SetClosedCallback(OnSNSSuccessDialogClosed);
		mConfirmDialog.SetBaseDepth(mBaseDepth + 70);
		return true;
	}

	private void OnSNSSuccessDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmDialog = null;
		Close();
	}

	private bool SNSOSErrorInvalidOS(BIJSNS _sns)
	{
		mState.Reset(STATE.WAIT, true);
		GameObject parent = base.gameObject.transform.parent.gameObject;
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
		string text = Localization.Get("SNS_Login_Error_InvalidOS_Desc");
		mConfirmDialog.Init(Localization.Get("SNS_Login_Error_InvalidOS_Title"), text, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY);
		mConfirmDialog.SetClosedCallback(OnSNSErrorInvalidOSDialogClosed);
		mConfirmDialog.SetBaseDepth(mBaseDepth + 70);
		return true;
	}

	private void OnSNSErrorInvalidOSDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmDialog = null;
		mState.Change(STATE.MAIN);
	}

	/// <summary>
	/// Titles and texts exist only for Twitter and Facebook; other kinds get empty strings. Closing
	/// the dialog opens the store for mSNS.Kind.
	/// </summary>
	private bool SNSErrorNoApp(BIJSNS _sns)
	{
		mState.Reset(STATE.WAIT, true);
		GameObject parent = base.gameObject.transform.parent.gameObject;
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
		string text = string.Empty;
		string pText = string.Empty;
		switch (_sns.Kind)
		{
		case SNS.Twitter:
			text = Localization.Get("SNS_Login_Error_NoApp_TW_Title");
			pText = Localization.Get("SNS_Login_Error_NoApp_TW_Desc");
			break;
		case SNS.Facebook:
			text = Localization.Get("SNS_Login_Error_NoApp_FB_Title");
			pText = Localization.Get("SNS_Login_Error_NoApp_FB_Desc");
			break;
		}
		mConfirmDialog.Init(text, pText, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY);
		mConfirmDialog.SetClosedCallback(OnSNSErrorNoAppDialogClosed);
		mConfirmDialog.SetBaseDepth(mBaseDepth + 70);
		return true;
	}

	private void OnSNSErrorNoAppDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmDialog = null;
		switch (mSNS.Kind)
		{
		case SNS.Twitter:
			JALTAROUnity.invokeTwitterStore();
			break;
		case SNS.Facebook:
			JALTAROUnity.invokeFacebookStore();
			break;
		}
		mState.Change(STATE.MAIN);
	}

	private bool SNSError(BIJSNS _sns)
	{
		mState.Reset(STATE.WAIT, true);
		GameObject parent = base.gameObject.transform.parent.gameObject;
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
		string pText = string.Format(Localization.Get("ScreenShot_Error_Post_Desc"), Localization.Get("SNS_" + _sns.Kind));
		mConfirmDialog.Init(Localization.Get("ScreenShot_Error_Post_Title"), pText, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY);
		mConfirmDialog.SetClosedCallback(OnSNSErrorDialogClosed);
		mConfirmDialog.SetBaseDepth(mBaseDepth + 70);
		return true;
	}

	private void OnSNSErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmDialog = null;
		mState.Change(STATE.MAIN);
	}

	/// <summary>
	/// Generic close-only dialog; with _changestate false, mState is left as it is, which the
	/// album-save path relies on.
	/// </summary>
	private bool OpenErrorDialog(string _title, string _text, ConfirmDialog.OnDialogClosed _closeCB, bool _changestate = true, DialogBase.DIALOG_SIZE _size = DialogBase.DIALOG_SIZE.MEDIUM)
	{
		if (_changestate)
		{
			mState.Reset(STATE.WAIT, true);
		}
		GameObject parent = base.gameObject.transform.parent.gameObject;
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
		mConfirmDialog.Init(_title, _text, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, _size);
		mConfirmDialog.SetClosedCallback(_closeCB);
		mConfirmDialog.SetBaseDepth(mBaseDepth + 70);
		return true;
	}

	public override void OnOpenFinished()
	{
	}

	/// <summary>
	/// Starts the Closing coroutine once the close animation has finished.
	/// </summary>
	public override void OnCloseFinished()
	{
		StartCoroutine(Closing());
	}

	/// <summary>
	/// Closes any confirm dialog, waits one frame, destroys the texture created in BuildDialog,
	/// waits for UnloadUnusedAssets, and only then invokes the callback.
	/// </summary>
	private IEnumerator Closing()
	{
		JALTAROLog.I("ScreenShotDialog.Closing()");
		if (mConfirmDialog != null)
		{
			mConfirmDialog.Close();
		}
		yield return 0;
		if (mScreenShot != null && mScreenShot.mainTexture != null)
		{
			UnityEngine.Object.Destroy(mScreenShot.mainTexture);
			mScreenShot.mainTexture = null;
		}
		yield return Resources.UnloadUnusedAssets();
		if (mCallback != null)
		{
			mCallback();
		}
		JALTAROLog.I("ScreenShotDialog.Closed()");
	}

	/// <summary>
	/// Closes any open confirm dialog before closing this one.
	/// </summary>
	public override void Close()
	{
		if (mConfirmDialog != null)
		{
			mConfirmDialog.Close();
		}
		base.Close();
	}

	/// <summary>
	/// The back key takes the same path as the close button, including the MAIN-and-not-busy guard.
	/// </summary>
	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		if (!GetBusy() && mState.GetStatus() == STATE.MAIN)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
			Close();
		}
	}

	public void SetClosedCallback(ScreenShotDialog.OnDialogClosed callback)
	{
		mCallback = callback;
	}

	/// <summary>
	/// Checks photo permission first. On the first pass it also checks free space against 209715200
	/// bytes (200 MB); below that, a warning is shown and the save starts only after it closes. A
	/// permission refusal shows an error and returns to MAIN.
	/// </summary>
	public void PushSaveImage(Action _finishCallback, Action _failCallback)
	{
		if (!isImageSave)
		{
			StartCoroutine(CheckIOSPermission(delegate
			{
				if (!isSizeCheck)
				{
					isSizeCheck = true;
					double freeDiskSpace = JALTAROUnity.getFreeDiskSpace(JALTAROUnity.getDataPath(false));
					int num = 209715200;
					if (freeDiskSpace < (double)num)
					{
						OpenErrorDialog(Localization.Get("ScreenShot_Error_AlmostSMAX_Title"), Localization.Get("ScreenShot_Error_AlmostSMAX_Desc"), delegate(ConfirmDialog.SELECT_ITEM itm)
						{
							mConfirmDialog = null;
							StartCoroutine(SaveImage(_finishCallback, _failCallback, true));
						}, false, DialogBase.DIALOG_SIZE.MEDIUM_L);
						return;
					}
				}
				StartCoroutine(SaveImage(_finishCallback, _failCallback));
			}, delegate
			{
				OpenErrorDialog(Localization.Get("ScreenShot_Error_Permission_Title"), Localization.Get("ScreenShot_Error_Permission_Desc"), delegate(ConfirmDialog.SELECT_ITEM itm)
				{
					mConfirmDialog = null;
					mState.Change(STATE.MAIN);
				});
			}));
		}
	}

	/// <summary>
	/// The native write reports to SaveImageResult by message name, and this loop polls every frame
	/// until it arrives; if the native call returns false, it counts as an error at once. On error,
	/// permission is checked again: a refusal shows the permission dialog, and otherwise the
	/// storage dialog is shown. Both end in _failCallback, while success shows the saved-to-album
	/// dialog and then calls _finishCallback.
	/// </summary>
	public IEnumerator SaveImage(Action _finishCallback, Action _failCallback, bool _dialogwait = false)
	{
		isImageSaveFinish = false;
		isImageSaveError = false;
		isImageSave = true;
		imageUrl = Path;
		if (!JALTAROUnity.writeToPhotoAlbumAsync(imageUrl, base.gameObject, "SaveImageResult"))
		{
			isImageSaveError = true;
		}
		else
		{
			while (true)
			{
				if (isImageSaveFinish)
				{
					break;
				}
				yield return 0;
			}
		}
		if (isImageSaveError)
		{
			mPermissionCheckFinished = false;
			mPermissionAllowed = false;
			JALTAROUnity.checkPermissionPhoto(base.gameObject, "OnRequestIOSPermissionResult");
			while (!mPermissionCheckFinished)
			{
				yield return null;
			}
			if (!mPermissionAllowed)
			{
				OpenErrorDialog(Localization.Get("ScreenShot_Error_Permission_Title"), Localization.Get("ScreenShot_Error_Permission_Desc"), delegate(ConfirmDialog.SELECT_ITEM itm)
				{
					isImageSave = false;
					if (_failCallback != null)
					{
						_failCallback();
					}
				}, false, DialogBase.DIALOG_SIZE.MEDIUM);
				yield break;
			}
			OpenErrorDialog(Localization.Get("ScreenShot_Error_SMAX_Title"), Localization.Get("ScreenShot_Error_SMAX_Desc"), delegate(ConfirmDialog.SELECT_ITEM itm)
			{
				isImageSave = false;
				if (_failCallback != null)
				{
					_failCallback();
				}
			}, false, DialogBase.DIALOG_SIZE.MEDIUM);
		}
		else
		{
			OpenErrorDialog(Localization.Get("ScreenShot_SaveAlbum_Title"), Localization.Get("ScreenShot_SaveAlbum_Desc"), delegate(ConfirmDialog.SELECT_ITEM itm)
			{
				isImageSave = false;
				if (_finishCallback != null)
				{
					_finishCallback();
				}
			}, false, DialogBase.DIALOG_SIZE.MEDIUM);
		}
	}

	public void SaveImageResult(string message)
	{
		isImageSaveFinish = true;
		// A null or empty message means success; any text is treated as an error and logged.
		if (string.IsNullOrEmpty(message))
		{
			isImageSaveError = false;
			return;
		}
		isImageSaveError = true;
		Debug.LogError("ScreenShotStart : メッセージ開始\n" + message + "\nメッセージここまで");
	}

	private IEnumerator CheckIOSPermission(Action _OkCallback, Action _failedCallback)
	{
		// Flags are cleared before the request, so a result left over from an earlier check cannot
		// end the wait loop.
		mPermissionCheckFinished = false;
		mPermissionAllowed = false;
		JALTAROUnity.checkPermissionPhoto(base.gameObject, "OnRequestIOSPermissionResult");
		while (!mPermissionCheckFinished)
		{
			yield return null;
		}
		if (mPermissionAllowed)
		{
			if (_OkCallback != null)
			{
				_OkCallback();
			}
		}
		else if (_failedCallback != null)
		{
			_failedCallback();
		}
	}

	public void OnRequestIOSPermissionResult(string result)
	{
		JALTAROLog.D("OnRequestIOSPermissionResult:" + result);
		// Only the exact string "true" counts as allowed. mPermissionCheckFinished is set last, so
		// waiting coroutines read the final mPermissionAllowed value.
		if (result == "true")
		{
			mPermissionAllowed = true;
		}
		else
		{
			mPermissionAllowed = false;
		}
		mPermissionCheckFinished = true;
	}
}
