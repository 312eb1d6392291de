/*
 * Shows a dialog of social-service buttons and posts a localized message to the one the player
 * picks. BuildDialog decides which services are shown, lays out a button and label for each, and
 * records each button in mButtons. OnSNSButtonPushed resets the retry counter and calls DoSNS.
 * DoSNS either starts the login states driven by Update or builds post data for the current
 * PostType and posts it. Every outcome ends in mState returning to MAIN, either directly or when a
 * ConfirmDialog stacked above this one is closed. While the state is not MAIN, button and cancel
 * input is ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PostDialog : DialogBase {
	public enum STATE {
		MAIN = 0,
		WAIT,

		NETWORK_LOGIN00,
		NETWORK_LOGIN01,
	}

	public enum POST_TYPE
	{
		POST		= 0,
		CHARLIE00	= 1,
		COLLABO		= 2,
		PARTNER		= 3
	}

	public delegate void	OnDialogClosed();

	/// <summary>
	/// Optional caller callback; it is invoked from OnCloseFinished only when it is non-null.
	/// </summary>
	private OnDialogClosed mCallback;

	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);
	/// <summary>
	/// Maps each created service button's GameObject to its service, so the shared click handler
	/// can tell which button was pressed.
	/// </summary>
	private Dictionary<GameObject, SNS> mButtons = new Dictionary<GameObject, SNS>();

	/// <summary>
	/// Service currently being posted to; DoSNS sets it, and the login states in Update read it.
	/// </summary>
	private BIJSNS mSNS;
	/// <summary>
	/// Error dialog currently stacked above this one, or null; closing this dialog closes it too.
	/// </summary>
	private ConfirmDialog mConfirmDialog;

	/// <summary>
	/// Counts DoSNS calls for one button press. It lets the login round trip run at most once
	/// before the post is given up.
	/// </summary>
	private int mSNSCallCount;
	/// <summary>
	/// Stays null unless SetCollaboPackage is called, in which case GetPostData_Collabo falls back
	/// to the plain localized text.
	/// </summary>
	private CollaboPackage mCollaboPackage = null;

	public POST_TYPE PostType { get; set; }

	// Use this for initialization
	public void Awake()
	{
		// Defaults to the plain post; callers change PostType before BuildDialog and before
		// posting, because both read it.
		PostType = POST_TYPE.POST;
	}

	public override void Start()
	{
		base.Start();
	}
	
	// Update is called once per frame
	public override void Update()
	{
		base.Update();

		// While busy, only the state manager advances, so no network step starts mid-transition.
		if (GetBusy())
		{
			mState.Update();
			return;
		}

		switch (mState.GetStatus())
		{
		case STATE.MAIN:
			break;
		case STATE.WAIT:
			break;
		// Each network state switches to WAIT before calling the service, so the next frame does
		// not issue the same request again; the callback moves the state on.
		case STATE.NETWORK_LOGIN00:	// Gets channel id.
			{
				BIJSNS _sns = this.mSNS;
				mState.Change(STATE.WAIT);
				_sns.Login((BIJSNS.Response res, object userdata) =>
				           {
					if (res != null && res.result == BIJSNS.RESULT_CODE.SUCCESS)
					{
						mState.Change(STATE.NETWORK_LOGIN01);
					}
					else
					{
						// On login failure, the stored id and name for this service are cleared,
						// options are saved only if something changed, and the error dialog is
						// shown.
						if (GameMain.UpdateOptions(_sns, string.Empty, string.Empty))
						{
							mGame.SaveOptions();
						}
						SNSError(_sns);
					}
				}, null);
				break;
			}
		case STATE.NETWORK_LOGIN01:	// Gets user info.
			{
				BIJSNS _sns = this.mSNS;
				mState.Change(STATE.WAIT);
				_sns.GetUserInfo(null, (BIJSNS.Response res, object userdata) =>
				                 {
					try
					{
						// Success here is tested against 0, not the named SUCCESS code used
						// elsewhere.
						if (res != null && res.result == 0)
						{
							IBIJSNSUser user = res.detail as IBIJSNSUser;
							JALTAROLog.I(string.Empty + _sns.Kind + " Login: " + user);
							if (GameMain.UpdateOptions(_sns, user.ID, user.Name))
							{
								// Setting both timestamps to the epoch makes the stored social and
								// friend fetch times as old as possible after a new login.
								mGame.mOptions.LastGetSocialTime = DateTimeUtil.UnitTimeEpoch;
								mGame.mOptions.LastGetFriendTime = DateTimeUtil.UnitTimeEpoch;
								mGame.SaveOptions();
							}


							ServerCram.SNSLogin((int)_sns.Kind, user.ID);
						}
					}
					catch (Exception)
					{
					}

					// Invites SNS friends.
					DoSNS(_sns);
				}, null);
				break;
			}
		}
		mState.Update();
	}

	/**
	 * Builds View.
	 */
	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage atlas2 = SDGraphics.LoadImage(Res.IMAGE.TITLE);
		UIFont font = SDGraphics.LoadFont();

		// Title.
		string title = Localization.Get("Post_Title");
		// The dialog frame is given the localized title and the sprite key "61".
		this.InitDialogFrame(DIALOG_SIZE.LARGE, DIALOG_STYLE.TITLED, title, 0.0f, "61");

		string dispMsg ;

		// Name.
		dispMsg = string.Format(Localization.Get("Post_Desc"));
		UILabel nameLabel = Util.CreateLabel("Desc", this.gameObject, font);
		Util.SetLabelInfo(nameLabel, dispMsg, mBaseDepth + 3, new Vector3(0f, -70.0f, 0.0f), 28, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(nameLabel);

		// Cleared so that rebuilding the dialog does not keep entries for destroyed buttons.
		this.mButtons.Clear();

		// Buttons.
		UIImageButton button;
		int buttonCount = 0;
		Vector3 bpos = Vector3.zero;

		SNS[] vSNSArr = new SNS[] {
			SNS.GooglePlus,
			SNS.GameCenter,
			SNS.LINE,
			SNS.Twitter,
			SNS.Instagram,
			SNS.Mail,
		};

		Dictionary<SNS, bool> vDicSNS = new Dictionary<SNS, bool>();
		int vDispCnt = 0;
		// A service is shown if it is enabled and allows the friend-invite operation. The
		// exceptions are fixed in the switch: GooglePlus is always hidden, Twitter is always
		// shown, and Instagram also needs GameMain.USE_INSTAGRAM.
		foreach( SNS vSNS in vSNSArr ) {
			bool vEnable = SocialManager.Instance[vSNS].IsEnabled() && SocialManager.Instance[vSNS].IsOpEnabled((int)Constants.SOCIAL_DIALOG_OP.FRIEND_INVITE);
			switch( vSNS ) {
				case SNS.GooglePlus:
					//点計3個にならないように暫定非表示
					vEnable = false;
					break;
				case SNS.Twitter://公開用に追加
					vEnable = true;
					break;
				case SNS.Instagram:
					vEnable = GameMain.USE_INSTAGRAM && vEnable;
					break;
			}
			vDicSNS[vSNS] = vEnable;
			// vDispCnt is the number of visible buttons; the layout uses it to find the last row.
			if( vEnable )	{++vDispCnt;}
		}

		float csx0 = -180.0f;
		float csy = -160.0f;
		float csy_t = -70.0f;

		int LAYOUT_TAB_CNT = 3;
		float MARGIN_X_DEFAULT = -150.0f;
		float MARGIN_X_CENTER = 150.0f;
		float MARGIN_X_BOTTOM = 0.0f;

		// Disabled services are skipped, so buttonCount only counts placed buttons and the grid
		// has no gaps.
		foreach( KeyValuePair<SNS, bool> vPair in vDicSNS ) {
			SNS vSNS = vPair.Key;
			JALTAROLog.I( "PostDialog : "+vSNS+" = "+ vPair.Value);
			if( !vPair.Value ) {
				continue;
			}
			string buttonKey;
			switch (vSNS) {
				case SNS.GooglePlus:
					buttonKey = "28";
					break;
				case SNS.GameCenter:
					buttonKey = "30";
					break;
				case SNS.LINE:
					buttonKey = "25";
					break;
				case SNS.Twitter:
					buttonKey = "26";
					break;
				case SNS.Instagram:
					buttonKey = "32";
					break;
				case SNS.Mail:
					buttonKey = "30";
					break;

				default:
					continue;
			}

			
            // Buttons fill a three-column grid. For example, with buttonCount 3 the row is 1 and
            // the column is 0, giving x = -150 and y = -180 - 160 = -340.
            int vLayoutY = buttonCount/LAYOUT_TAB_CNT;
            int vLayoutX = buttonCount%LAYOUT_TAB_CNT;
            // Only the row equal to vDispCnt / 3 gets MARGIN_X_BOTTOM. At 0.0, that row gets no
            // extra shift.
            bpos.x = MARGIN_X_DEFAULT+vLayoutX*MARGIN_X_CENTER+((vLayoutY==vDispCnt/LAYOUT_TAB_CNT)?MARGIN_X_BOTTOM:0.0f);
            bpos.y = csx0+vLayoutY*csy;
			
			buttonCount++;

			button = Util.CreateJellyImageButton(string.Empty + vSNS + "Button", this.gameObject, atlas2);
			Util.SetImageButtonInfo(button, buttonKey, buttonKey, buttonKey, mBaseDepth + 3, bpos, Vector3.one);
			Util.AddImageButtonMessage(button, this.gameObject, "OnSNSButtonPushed", UIButtonMessage.Trigger.OnClick);

			this.mButtons[button.gameObject] = vSNS;

			// The label goes 70 units below its button; in the example above it sits at y = -410.
			bpos.y += csy_t;

			// The label text comes from the key "Post_By_" plus the service name, such as
			// Post_By_Twitter.
			dispMsg = string.Format(Localization.Get("Post_By_" + vSNS));
			nameLabel = Util.CreateLabel(string.Empty + vSNS + "Label", this.gameObject, font);
			Util.SetLabelInfo(nameLabel, dispMsg, mBaseDepth + 3, bpos, 16, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(nameLabel);
		}

		// Close button.
		float csy_bm = -490.0f;
		button = Util.CreateJellyImageButton("CloseButton", this.gameObject, atlas);
		Util.SetImageButtonInfo(button, "7", "7", "7", mBaseDepth + 4, new Vector3(0f, csy_bm, 0f), Vector3.one);
		Util.AddImageButtonMessage(button, this.gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);

		bool is_filter = false;
		// Only the CHARLIE00 and COLLABO post types get the dimming backdrop.
		if (PostType == POST_TYPE.CHARLIE00)	{is_filter = true;}
		if (PostType == POST_TYPE.COLLABO)		{is_filter = true;}
		if (is_filter) {
			// 画面フィルタ

			JALTAROImage vJALTAROImage = SDGraphics.LoadImage(Res.IMAGE.FADE);
			UISprite vSprite = Util.CreateSprite("Filter", this.gameObject, vJALTAROImage);
			// The filter uses mBaseDepth, below the buttons at +3 and +4, so it dims what lies
			// behind the dialog.
			Util.SetSpriteInfo(vSprite, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
			vSprite.type = UIBasicSprite.Type.Sliced;
			vSprite.SetDimensions(3000, 3000);
			vSprite.color = new Color(0f, 0f, 0f, 0.35f);
			// The collider lets the filter catch taps that would otherwise reach objects behind
			// the dialog.
			NGUITools.AddWidgetCollider(vSprite.gameObject);
		}
	}

	/**
	 * SNS button was pushed.
	 */
	public void	OnSNSButtonPushed(GameObject go)
	{
		// Eliminates menu to be operated redundantly.
		if (this.GetBusy())
		{
			return;
		}

		// Check status.
		if (this.mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		SNS snsTarget = SNS.None;
		
		// A GameObject not created by BuildDialog leaves snsTarget at its default and logs it.
		if(!mButtons.TryGetValue(go, out snsTarget))
		{
			JALTAROLog.W("Unknown SNS selected: " + snsTarget);
			return;
		}
		
		BIJSNS service = SocialManager.Instance[snsTarget];
		if (service == null)
		{
			JALTAROLog.W("Unknown SNS selected: " + snsTarget);
			return;
		}

		// Reset on each press so that the login path in DoSNS gets one fresh attempt.
		mSNSCallCount = 0;

		DoSNS(service);
	}

	//----------------------------------------------------------------
	// 投稿
	//----------------------------------------------------------------

	// ソーシャル向け投稿文字列化して返す
	private static string ToSS(object obj)
	{
		// Turns null into an empty string so it can be used directly as a URL.
		if (obj == null) {return string.Empty;}
		return obj.ToString();
	}
	// ソーシャル向け投稿文字列化、改行を加味して返す
	private static string ToPostfix(object obj)
	{
		// Returns the text with a leading newline, or an empty string for null or empty input. For
		// example, "abc" becomes "\nabc", while "" stays empty.
		if (obj == null) {return string.Empty;}
		if (string.Empty.Equals(obj.ToString())) {return string.Empty;}
		return "\n" + obj.ToString();
	}

	/**
	 * 投稿文を取得
	 */
	private IBIJSNSPostData	GetPostData(BIJSNS _sns)
	{
		BIJSNSPostData postData = new BIJSNSPostData();

		// ソーシャル向け情報
		string cTxtHashTag = string.Empty;
		string cTxtURL = string.Empty;
		// コンテキスト情報
		string cTxtStage = string.Empty+mGame.mCurrentStage.DisplayStageNumber;
		// その他
		string imageURL = string.Empty;
		string fileName = "SnoopyDrops.png";

		// Chooses the extra text for {0} and the link for each service. Twitter uses the card URL
		// when it is set and POST_URL otherwise. Instagram gets the hashtag on a new line. Other
		// services put POST_URL on a new line inside the message.
		switch(_sns.Kind)
		{
		case SNS.GooglePlus:
			cTxtHashTag = string.Empty;	// 文字数計算を考慮しGoogle+は固定文面のみとするために返却文字列は空文字強制
			cTxtURL	= ToSS(Constants.POST_URL);
			break;
		case SNS.Twitter:
			cTxtHashTag = string.Empty;
			cTxtURL = !string.IsNullOrEmpty(Constants.TWITTER_CARD_URL) ? Constants.TWITTER_CARD_URL : ToSS(Constants.POST_URL);
			break;
		case SNS.Instagram:
			cTxtHashTag = ToPostfix(Constants.INSTAGRAM_HASH_TAG);
			cTxtURL	= ToSS(Constants.POST_URL);
			break;
		default:
			cTxtHashTag = ToPostfix(Constants.POST_URL);
			cTxtURL	= ToSS(Constants.POST_URL);
			break;
		}

		postData.ImageURL = imageURL;
		postData.Title	  = string.Format(Localization.Get("Post_Contents_Title"));
		postData.Message  = string.Format(Localization.Get("Post_Contents_Desc_NoPresent"), cTxtHashTag, cTxtStage);
		postData.LinkURL  = cTxtURL;
		postData.FileName = fileName;

		JALTAROLog.I("PostData => " + postData);

		return postData;
	}

	/// <summary>
	/// Same service rules as GetPostData, but uses the Charlie00 strings and fills only {0}, with
	/// no stage number.
	/// </summary>
	private IBIJSNSPostData GetPostData_Charlie00(BIJSNS _sns)
	{
		BIJSNSPostData postData = new BIJSNSPostData();

		// ソーシャル向け情報
		string cTxtHashTag = string.Empty;
		string cTxtURL = string.Empty;
		// その他
		string imageURL = string.Empty;
		string fileName = "SnoopyDrops.png";

		switch(_sns.Kind)
		{
		case SNS.GooglePlus:
			cTxtHashTag = string.Empty;	// 文字数計算を考慮しGoogle+は固定文面のみとするために返却文字列は空文字強制
			cTxtURL	= ToSS(Constants.POST_URL);
			break;
		case SNS.Twitter:
			cTxtHashTag = string.Empty;
			cTxtURL = !string.IsNullOrEmpty(Constants.TWITTER_CARD_URL) ? Constants.TWITTER_CARD_URL : ToSS(Constants.POST_URL);
			break;
		case SNS.Instagram:
			cTxtHashTag = ToPostfix(Constants.INSTAGRAM_HASH_TAG);
			cTxtURL	= ToSS(Constants.POST_URL);
			break;
		default:
			cTxtHashTag = ToPostfix(Constants.POST_URL);
			cTxtURL	= ToSS(Constants.POST_URL);
			break;
		}

		postData.ImageURL = imageURL;
		postData.Title	  = string.Format(Localization.Get("Charlie00_Contents_Title"));
		postData.Message  = string.Format(Localization.Get("Charlie00_Contents_Desc_NoPresent"), cTxtHashTag);
		postData.LinkURL  = cTxtURL;
		postData.FileName = fileName;

		JALTAROLog.I("PostData_Charlie00 => " + postData);

		return postData;
	}

	/// <summary>
	/// Must be called before a COLLABO post for the package's own text, URL and server log to be
	/// used.
	/// </summary>
	public void SetCollaboPackage(CollaboPackage collaboPackage)
	{
		mCollaboPackage = collaboPackage;
	}

	/// <summary>
	/// First builds the default collabo text using the same service rules as GetPostData. If a
	/// package is set, it then overwrites every field with the package's message and URL.
	/// </summary>
	private IBIJSNSPostData GetPostData_Collabo(BIJSNS _sns)
	{
		BIJSNSPostData postData = new BIJSNSPostData();

		// ソーシャル向け情報
		string cTxtHashTag = string.Empty;
		string cTxtURL = string.Empty;
		// その他
		string imageURL = string.Empty;
		string fileName = "SnoopyDrops.png";

		switch(_sns.Kind)
		{
		case SNS.GooglePlus:
			cTxtHashTag = string.Empty;	// 文字数計算を考慮しGoogle+は固定文面のみとするために返却文字列は空文字強制
			cTxtURL	= ToSS(Constants.POST_URL);
			break;
		case SNS.Twitter:
			cTxtHashTag = string.Empty;
			cTxtURL = !string.IsNullOrEmpty(Constants.TWITTER_CARD_URL) ? Constants.TWITTER_CARD_URL : ToSS(Constants.POST_URL);
			break;
		case SNS.Instagram:
			cTxtHashTag = ToPostfix(Constants.INSTAGRAM_HASH_TAG);
			cTxtURL	= ToSS(Constants.POST_URL);
			break;
		default:
			cTxtHashTag = ToPostfix(Constants.POST_URL);
			cTxtURL	= ToSS(Constants.POST_URL);
			break;
		}

		postData.ImageURL = imageURL;
		postData.Title	  = string.Format(Localization.Get("Collabo_Contents_Title"));
		postData.Message  = string.Format(Localization.Get("Collabo_Contents_Descc_NoPresent"), cTxtHashTag);
		postData.LinkURL  = cTxtURL;
		postData.FileName = fileName;

		string strMsgMain = null;
		string strMsgURL = null;
		if (mCollaboPackage != null)
		{
			mCollaboPackage.GetPostMessage(_sns.Kind, out strMsgMain, out strMsgURL);

			cTxtHashTag = string.Empty;
			cTxtURL		= string.Empty;
			switch(_sns.Kind)
			{
			case SNS.GooglePlus:
				cTxtHashTag = string.Empty;
				cTxtURL	= ToSS(strMsgURL);
				break;
			case SNS.Twitter:
				cTxtHashTag = string.Empty;
				// Twitter takes the package URL as it is, without the null-to-empty conversion
				// that ToSS applies for the other services.
				cTxtURL = strMsgURL;
				break;
			case SNS.Instagram:
				cTxtHashTag = ToPostfix(Constants.INSTAGRAM_HASH_TAG);
				cTxtURL	= ToSS(strMsgURL);
				break;
			default:
				cTxtHashTag = ToPostfix(strMsgURL);
				cTxtURL	= ToSS(strMsgURL);
				break;
			}

			postData.ImageURL = imageURL;
			postData.Title	  = string.Format(Localization.Get("Collabo_Contents_Title"));
			// The package's main message is followed by the hashtag or URL suffix chosen above.
			postData.Message  = string.Format("{0}{1}", strMsgMain, cTxtHashTag);
			postData.LinkURL  = cTxtURL;
			postData.FileName = fileName;
		}

		JALTAROLog.I("PostData_Collao => " + postData);

		return postData;
	}

	private void DoSNS(BIJSNS _sns)
	{
		mSNSCallCount += 1;

		try
		{
			// Forces WAIT at once, so further button presses and cancel are ignored until a
			// callback or dialog returns the state to MAIN.
			mState.Reset(STATE.WAIT, true);
			mSNS = _sns;

			// スノーピートから投稿起動時はlogin済であるが、Twitterログインはuser_id取得判定がないので2重起動を防止
			if (GameMain.IsSNSNeedLogin(_sns))
			{
				// 既に一度ログインしている場合は投稿しない
				if (mSNSCallCount > 1)
				{
					SNSError(_sns);
					return;
				}

				// ログイン前にはじめて呼ばれた場合はログイン
				JALTAROLog.W("Logged in firstly: " + _sns);
				// Update drives the login from here and calls DoSNS again afterwards.
				mState.Change(STATE.NETWORK_LOGIN00);
				return;
			}

			if (_sns.Kind == SNS.Twitter) {
				// A nonzero iOS version below 9 blocks Twitter posting with its own message.
				if (GameMain.IOSVersionNumber != 0 && GameMain.IOSVersionNumber < 9) {
					SNSOSErrorInvalidOS (_sns);
					return;
				}
			}


			// 投稿文章を取得
			IBIJSNSPostData postData;
			// PARTNER shares the plain post text with POST.
			switch(PostType)
			{
			case POST_TYPE.CHARLIE00:
				postData = GetPostData_Charlie00(_sns);
				break;
			case POST_TYPE.COLLABO:
				postData = GetPostData_Collabo(_sns);
				break;
				// スノーピート時
			case POST_TYPE.POST:
				// パートナーフレンド時
			case POST_TYPE.PARTNER:
			default:
				postData = GetPostData(_sns);
				break;
			}

			_sns.PostMessage(postData,
			                 (BIJSNS.Response res, object userdata) =>
			{
				// On success, COLLABO posts send the package's log parameters to the server; all
				// other types send a plain post record.
				if (res != null && res.result == BIJSNS.RESULT_CODE.SUCCESS)
				{
					switch(PostType)
					{
					case POST_TYPE.COLLABO:
						{
							if (mCollaboPackage != null)
							{
								int	userId = 0;
								int itemId = 0;
								int charaId = 0;
								int itemKind = 0;
								int itemNum = 0;
								int handicap = 0;
								int handicap_time_prev = 0;
								int handicap_time = 0;
								mCollaboPackage.GetPostLogParam(out userId, out itemId, out charaId, out itemKind, out itemNum, out handicap, out handicap_time_prev, out handicap_time);
								ServerCram.CollaboPost(userId, itemId, charaId, (int)_sns.Kind, itemKind, itemNum, handicap, handicap_time_prev, handicap_time);
							}
						}
						break;
					case POST_TYPE.POST:
					case POST_TYPE.CHARLIE00:
					case POST_TYPE.PARTNER:
					default:
						ServerCram.SNSPost((int)_sns.Kind);
						break;
					}
					// SNSSuccess returns false, so a successful post falls through to the MAIN
					// change below. Each error helper returns true and leaves MAIN to its dialog's
					// close callback.
					if (SNSSuccess(_sns))
					{
						return;
					}
				}
				else if (res != null && res.result == BIJSNS.RESULT_CODE.ERROR_INVITE_NO_APP)
				{
					JALTAROLog.W("Invite error no app: " + res);
					if (SNSErrorNoApp(_sns))
					{
						return;
					}
				}
				else
				{
					JALTAROLog.W("Post error: " + res);
					if (SNSError(_sns))
					{
						return;
					}
				}

				mState.Change(STATE.MAIN);
			}, null);
		}
		catch (Exception e)
		{
			// A throw anywhere above, including before PostMessage, logs the service and restores
			// MAIN so the dialog stays usable.
			JALTAROLog.W("Post failed by: " + _sns, e);
			mState.Change(STATE.MAIN);
		}
	}

	/// <summary>
	/// Records the friend-post achievement; it always returns false, so the caller goes on to
	/// restore MAIN.
	/// </summary>
	private bool	SNSSuccess(BIJSNS _sns)
	{
        mGame.AchievementFriendPost(false);

		return false;
	}

	/// <summary>
	/// Clears the stored dialog and closes this dialog as well.
	/// </summary>
	private void OnSNSSuccessDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		this.mConfirmDialog = null;

		this.Close();
	}

	/// <summary>
	/// Holds WAIT while the message is shown. The dialog is created as a sibling under the same
	/// parent, 70 depth above this one so it draws on top.
	/// </summary>
	private bool	SNSOSErrorInvalidOS(BIJSNS _sns)
	{
		mState.Reset(STATE.WAIT, true);
		
		GameObject parent = this.gameObject.transform.parent.gameObject;
		this.mConfirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
		string msg = Localization.Get("SNS_Login_Error_InvalidOS_Desc");
		mConfirmDialog.Init(Localization.Get("SNS_Login_Error_InvalidOS_Title"),
		                    msg,
		                    ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY,
		                    true);
		mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(OnSNSErrorInvalidOSDialogClosed));
		mConfirmDialog.SetBaseDepth(mBaseDepth + 70);
		
		return true;
	}
	
	private void OnSNSErrorInvalidOSDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		this.mConfirmDialog = null;
		mState.Change(STATE.MAIN);
	}

	private bool SNSErrorNoApp(BIJSNS _sns)
	{
		mState.Reset(STATE.WAIT, true);

		GameObject parent = this.gameObject.transform.parent.gameObject;
		this.mConfirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
		string msg = Localization.Get("SNS_Login_Error_NoApp_TW_Desc");
		mConfirmDialog.Init(Localization.Get("SNS_Login_Error_NoApp_TW_Title"),
		                    msg,
		                    ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY,
		                    true);
		mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(OnSNSErrorNoAppDialogClosed));
		mConfirmDialog.SetBaseDepth(mBaseDepth + 70);

		return true;
	}

	/// <summary>
	/// After the dialog is dismissed, this opens Twitter in the store through the platform call,
	/// then re-enables input.
	/// </summary>
	private void OnSNSErrorNoAppDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		this.mConfirmDialog = null;
		JALTAROUnity.invokeTwitterStore();
		mState.Change(STATE.MAIN);
	}

	/// <summary>
	/// The error text fills the service's localized name, from "SNS_" plus the service, into the
	/// Post_Error_Desc format.
	/// </summary>
	private bool	SNSError(BIJSNS _sns)
	{
		mState.Reset(STATE.WAIT, true);

		GameObject parent = this.gameObject.transform.parent.gameObject;
		this.mConfirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
		string msg;
		msg = string.Format(Localization.Get("Post_Error_Desc"), Localization.Get("SNS_" + _sns.Kind));
		mConfirmDialog.Init(Localization.Get("Post_Error_Title"),
		                    msg,
		                    ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY,
		                    true);
		mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(OnSNSErrorDialogClosed));
		mConfirmDialog.SetBaseDepth(mBaseDepth + 70);

		return true;
	}

	private void OnSNSErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		this.mConfirmDialog = null;
		mState.Change(STATE.MAIN);
	}

	/**
	 * Opening finished.
	 */
	public override void OnOpenFinished()
	{
	}

	/**
	 * Closing finished.
	 */
	public override void OnCloseFinished()
	{
		// Any stacked error dialog is closed before the caller's callback runs.
		if (this.mConfirmDialog != null)
		{
			mConfirmDialog.Close();
		}

		if (this.mCallback != null)
		{
			this.mCallback();
		}
	}

	public override void Close()
	{
		// The child dialog is closed first, so it does not stay on screen after this one closes.
		if (this.mConfirmDialog != null)
		{
			mConfirmDialog.Close();
		}
		base.Close();
	}

	/**
	 * Called on a back key pushed.
	 */
	public override void OnBackKeyPress()
	{
		// The back key goes through the same busy and state checks as the close button, so it does
		// nothing while a post or login is pending.
		this.OnCancelPushed(null);
	}

	/**
	 * Cancel button was pushed.
	 */
	public void OnCancelPushed(GameObject go)
	{
		// Eliminates menu to be operated redundantly.
		if (this.GetBusy())
		{
			return;
		}

		// Check status.
		if (this.mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		// The cancel sound plays only once both checks have passed.
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
		this.Close();
	}

	/**
	 * Sets callback that launched when dialog was closed.
	 */
	public void SetClosedCallback(OnDialogClosed callback)
	{
		this.mCallback = callback;
	}

}
