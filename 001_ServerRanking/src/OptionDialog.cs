/*
 * Shows the options screen: sound, notification and SNS login toggles plus a scrolling list of
 * option rows, each opening a sub-dialog or an SNS flow. BuildDialog creates the fixed widgets and
 * then CreateList, which hands every row tap to DidTapOption. The tap handlers accept input only
 * in STATE.MAIN and either open a child dialog directly or move mState to a step that Update runs
 * on a later frame. Every asynchronous path parks in WAIT and returns to MAIN from a callback.
 * mTapOption, mSNS and mConfirmDialog are shared between the tap handlers and those callbacks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;

public class OptionDialog : DialogBase {
	/// <summary>
	/// Steps of the dialog's state machine. MAIN is the only state that accepts taps, and WAIT
	/// blocks input while a child dialog or an SNS callback is outstanding. The remaining states
	/// are steps that Update drives frame by frame.
	/// </summary>
	public enum STATE {
		MAIN = 0,
		WAIT,
		PRIVACY_POLICY,
        PRESENT_CODE,
        NETWORK_LOGIN00,
		NETWORK_LOGIN01,
		NETWORK_LOGOUT,
	};
	
	private const string II_TITLE = "202";
	private const string II_BACKGROUND = "203";
	
	/// <summary>
	/// Row identifiers. Each value is cast to int as the list item's Kind and cast back in
	/// DidTapOption and in the row-refresh code, so the two sides must stay in step.
	/// </summary>
	private enum OPTION_KIND {
		FACEBOOK,
		GOOGLE_PLUS,
		TWITTER,
		GPGS,
		INVITE,
		PRESENT_CODE,
		SD,
		DLFILE_ERASE,
		ADMOVIE,
		PRIVACYPOLICY,
		BUSINESS_PARTNER,
	};

	// Default.
	public delegate void OnDialogClosed();

	// ダイアログが閉じた時に呼ばれるコールバック
	private OnDialogClosed mCallback = null;

    /// <summary>
    /// These three buttons are created only when fromMainMenu is false, so the Update…Button
    /// helpers must tolerate null.
    /// </summary>
    private UIImageButton mBGMBtn = null;
	private UIImageButton mSEBtn = null;
	private UIImageButton mNotifBtn = null;

	private UILabel mFacebook = null;
	private UILabel mGooglePlus = null;
	private UILabel mGPGS = null;
	private UILabel mTwitter = null;

	private UILabel mAdMovie = null;

	/// <summary>
	/// Child dialogs are tracked here so CloseSubDialogs can close whichever ones are still open.
	/// </summary>
	private SDConfirmDialog mSDConfirmDialog = null;
	private InviteDialog mInviteDialog = null;
	private WebViewDialog mPresentCodeDialog = null;
    private WebViewDialog mPrivacyPolicyDialog = null;

	/// <summary>
	/// The SNS chosen by the last login/logout tap; the NETWORK_* states in Update act on it.
	/// </summary>
	private BIJSNS mSNS = null;
	/// <summary>
	/// Shared by the logout, error, erase, ad-movie and business-partner flows. Each flow's close
	/// callback nulls it again.
	/// </summary>
	private ConfirmDialog mConfirmDialog = null;

	/// <summary>
	/// Read only in BuildDialog and CreateList, so it must be set through SetFromMainMenu before
	/// the dialog is built.
	/// </summary>
	private bool fromMainMenu = false;
	
	/// <summary>
	/// Parent panel for every child dialog created by the tap handlers.
	/// </summary>
	private UIPanel mDialogPanel = null;
	
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

    /// <summary>
    /// Set when sound or notification settings change and cleared after the options are saved on an
    /// SNS login or logout. The caller reads it after the dialog closes.
    /// </summary>
    public bool Modified { get; private set; }

    /// <summary>
    /// Set by the ad-movie switch, which does not save the player. Cleared only after the logout
    /// path calls mGame.Save.
    /// </summary>
    public bool ModifiedPlayer { get; private set; }

    /// <summary>
    /// Set only when the SNS that finished logging in or out is Facebook.
    /// </summary>
    public bool DoesFbLogin { get; private set; }
    public bool DoesFbLogout { get; private set; }

    /// <summary>
    /// The row whose tap started the current flow. Login, logout and ad-movie callbacks refresh
    /// this row's status text.
    /// </summary>
    private View_OptionButton mTapOption = null;

    private OptionItemList mOptionItemList;

    /// <summary>
    /// Start this instance.
    /// </summary>
	public override void Start() {
		base.Start();

		// Each newly started dialog begins with no pending option changes.
		Modified = false;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	public override void Update() {
		base.Update();

		// While busy, only mState advances; no state step runs.
		if (GetBusy()) {
			mState.Update();
			return;
		}
		
		switch (mState.GetStatus()) {
		// MAIN and WAIT do nothing per frame. MAIN waits for taps, and WAIT waits for a callback
		// to change the state.
		case STATE.MAIN:
			break;
		
		case STATE.WAIT:
			break;
		
		case STATE.PRIVACY_POLICY:
			// Polled every frame until the web view dialog has opened.
			OnPrivacyPolicy();
			break;
			
		case STATE.PRESENT_CODE:
			OnPresentCode();
			break;

		case STATE.NETWORK_LOGIN00:
		{
			// Switching to WAIT before the asynchronous call keeps this case from running again on
			// the next frame while the login callback is still pending.
			mState.Change(STATE.WAIT);
			BIJSNS _sns = mSNS;
			_sns.Login(delegate( BIJSNS.Response res, System.Object userdata ) {
				// ログインに失敗した場合はそのままエラーダイアログ
				if (res == null || res.result != 0) {
					if (GameMain.UpdateOptions(_sns, string.Empty, string.Empty)) {
						mTapOption.UpdateStatus(GetOptionStatus((OPTION_KIND)mTapOption.Item.Kind));
						Modified = false;
						mGame.SaveOptions();
					}
					SNSError(_sns);
					return;
				}
				
				// SNS
				mState.Change(STATE.NETWORK_LOGIN01);
			}, null);
		}
		break;
			
		case STATE.NETWORK_LOGIN01:
		{
			mState.Change(STATE.WAIT);
			BIJSNS _sns = mSNS;
			_sns.GetUserInfo(null, delegate( BIJSNS.Response res, System.Object userdata ) {
				// Any exception inside the block, such as res.detail not being an IBIJSNSUser, is
				// swallowed. The IsSNSLogined check below then decides the outcome from whatever
				// state was stored.
				try {
					// ユーザ名取得
					if (res != null && res.result == BIJSNS.RESULT_SUCCESS) {
						IBIJSNSUser su = (IBIJSNSUser)res.detail;
		
						JALTAROLog.I(string.Empty + _sns.Kind + " Login: " + su);
						
						// Stores the account ID and name; the block below runs only when
						// UpdateOptions reports a change. Both fetch timestamps are rewound to
						// DateTimeUtil.UnitTimeEpoch before the options are saved.
						if (GameMain.UpdateOptions(_sns, su.ID, su.Name)) {
							mTapOption.UpdateStatus(GetOptionStatus((OPTION_KIND)mTapOption.Item.Kind));
							Modified = false;
							mGame.mOptions.LastGetSocialTime = DateTimeUtil.UnitTimeEpoch;
							mGame.mOptions.LastGetFriendTime = DateTimeUtil.UnitTimeEpoch;
							mGame.SaveOptions();
						}
						
						if (_sns.Kind == SNS.Facebook) {
							DoesFbLogin = true;
						}
						
						// The server is told about the login with the SNS kind as an int and the
						// account ID.
						ServerCram.SNSLogin((int)_sns.Kind, su.ID);
					}
				} catch (Exception) {
				}
				
				// Still not logged in, either because the result was not RESULT_SUCCESS or because
				// storing the user failed. The stored ID and name are cleared and the error dialog
				// is shown instead of returning to MAIN.
				if (GameMain.IsSNSLogined(_sns) == false) {
					if (GameMain.UpdateOptions(_sns, string.Empty, string.Empty)) {
						mTapOption.UpdateStatus(GetOptionStatus((OPTION_KIND)mTapOption.Item.Kind));
						Modified = false;
						mGame.SaveOptions();
					}
					SNSError(_sns);
					return;
				}
				
				mState.Change(STATE.MAIN);
			}, null);
		}
		break;

		// ログアウト
		case STATE.NETWORK_LOGOUT:
		{
			mState.Change(STATE.WAIT);
			BIJSNS _sns = mSNS;
			_sns.Logout(delegate( BIJSNS.Response res, System.Object userdata ) {
				// A failed or null logout response changes nothing and simply returns to MAIN.
				if (res != null && res.result == BIJSNS.RESULT_SUCCESS) {
					string name = null;
					string id = null;
					GameMain.TryGetSNSUserInfo(_sns, out name, out id);

					// Clearing the stored ID and name also resets friends and fetch times, then
					// saves both the options and the player data. Modified and ModifiedPlayer are
					// cleared because both are now persisted.
					if (GameMain.UpdateOptions(_sns, string.Empty, string.Empty)) {
						mTapOption.UpdateStatus(GetOptionStatus((OPTION_KIND)mTapOption.Item.Kind));
						Modified = false;
						mGame.mOptions.ResetFriends();
						mGame.mOptions.LastGetSocialTime = DateTimeUtil.UnitTimeEpoch;
						mGame.mOptions.LastGetFriendTime = DateTimeUtil.UnitTimeEpoch;
						mGame.SaveOptions();
                        
						mGame.Save();
						ModifiedPlayer = false;
					}
					
					if (_sns.Kind == SNS.Facebook) {
						DoesFbLogout = true;
					}
				}
				
				mState.Change(STATE.MAIN);
			}, null);
		}
		break;
		}

		// Runs after the step so that any Change made above is applied this frame.
		mState.Update();
	}

    /// <summary>
    /// Builds the dialog.
    /// </summary>
	public override void BuildDialog() {		
		JALTAROImage hudAtlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage optionAtlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZETITLEUI);
		UIFont atlasFont = SDGraphics.LoadFont();
		
		Vector2 baseSize = Util.LogScreenSize();
		// True on 2:1 screens, which use a taller visible header and larger top buttons.
		bool _2_1 = (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1);
		
		string strTitle = Localization.Get("Option_Title");
		
		// バックグラウンド.
		string iiKey = II_BACKGROUND;
		UISprite bg_spr = Util.CreateSprite("Background", this.gameObject, hudAtlas);
		Util.SetSpriteInfo(bg_spr, iiKey, mBaseDepth + 1, Vector3.zero, Vector3.one, false);
		bg_spr.type = UIBasicSprite.Type.Advanced;
		bg_spr.fillDirection = UIBasicSprite.FillDirection.Radial360;
		// Sized two units larger than the logical screen in each dimension.
		bg_spr.SetDimensions((int)baseSize.x + 2, (int)baseSize.y + 2);
		
		// Header
		iiKey = II_TITLE;
		UISprite headerSpr = Util.CreateSprite("Header", this.gameObject, hudAtlas);
		Util.SetSpriteInfo(headerSpr, iiKey, mBaseDepth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Bottom);
		// The header's tiled height is the atlas sprite height on 2:1 screens and a fixed 98
		// otherwise. The top-button row below is placed from this value.
		float bottomTiledHeight = (_2_1) ? headerSpr.GetAtlasSprite().height : 98.0f;
		// The header's bottom edge is placed 97 units below the safe-area top.
		float topY = SDGraphics.SafeArea.TopY - 98.0f + 1.0f; // ヘッダーの高さ - 1
		headerSpr.type = UIBasicSprite.Type.Advanced;
		headerSpr.bottomType = UIBasicSprite.AdvancedType.Tiled;
		if (!_2_1) {
			headerSpr.centerType = UIBasicSprite.AdvancedType.Invisible;
		}
		headerSpr.fillDirection = UIBasicSprite.FillDirection.Horizontal;
		// Height covers the safe-area edge. On 2:1 screens it adds the 98-unit band, whose centre
		// stays visible; otherwise the centre is made invisible.
		headerSpr.SetDimensions((int)baseSize.x + 2, (int)(SDGraphics.SafeArea.EdgeTopY + ((_2_1) ? 98.0f : 0.0f)));
		headerSpr.gameObject.transform.localPosition = new Vector3(0.0f, topY, 0.0f);
		
		// Title
		UILabel title_label = Util.CreateLabel("Title", this.gameObject, atlasFont);
		Util.SetLabelInfo(title_label, string.Empty, mBaseDepth + 3, Vector3.zero, 38, 0, 0, UIWidget.Pivot.Bottom);
		Util.SetLabelText(title_label, strTitle);
		// The title baseline sits 30 units above the header's bottom edge.
		title_label.gameObject.transform.localPosition = new Vector3(0.0f, topY + 30.0f, 0.0f);
		DialogBase.SetDialogLabelEffect(title_label);
		title_label.color = new Color32(255, 255, 255, 255);
		
		// アンカー(右上)
		UIAnchor anchor_tr = Util.CreateAnchor("AnchorTopRight", this.gameObject, UIAnchor.Side.TopRight, UICamera.mainCamera);
		
		// 閉じるボタン
		iiKey = "49";
		UIImageButton closeBtn = Util.CreateJellyImageButton("ButtonCancel", anchor_tr.gameObject, hudAtlas);
		Util.SetImageButtonInfo(closeBtn, iiKey, iiKey, iiKey, mBaseDepth + 3, Vector3.zero, Vector3.one);
		Util.AddImageButtonMessage(closeBtn, this.gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
		UISpriteData closeBtnSpr = closeBtn.target.GetAtlasSprite();
		// Offsets the close button left and down by half its sprite's width and height from the
		// top-right anchor.
		closeBtn.gameObject.transform.localPosition = new Vector3(-1.0f * closeBtnSpr.width / 2.0f, -1.0f * closeBtnSpr.height / 2.0f, 0.0f); 
		
		float yOfs = 0;
		// Top buttons draw at mBaseDepth+30, above the background (+1), title (+3) and list (+20)
		// but below child dialogs (+70) and error dialogs (+100).
		int baseDepth = mBaseDepth + 30;
		
		// Facor用オプション
		if (fromMainMenu == false) {
			float btnyOfs = 180;
			float marginy = 20;
			// Centres three 180-wide buttons with 20-unit gaps. Total width is 3×180+2×20 = 580,
			// so the first centre is −290+90 = −200, and adding posxDiv (200) gives x = −200, 0
			// and 200.
			float posx0 = -(((3.0f * btnyOfs) + (2.0f * marginy)) / 2.0f) + (btnyOfs / 2.0f);
			float posxDiv = (btnyOfs + marginy);
			Vector3 scale = (_2_1) ? new Vector3(1.1f, 1.1f, 1.0f) : Vector3.one;
            // Places the row below the header: half the screen height minus (tiled header height +
            // 126), scaled. For example, with a 98 header and scale 1 the row sits 224 units below
            // the top edge.
            float posY = baseSize.y / 2.0f - (bottomTiledHeight + 60.0f + 66.0f) * scale.y;
			
			// BGMボタン
			iiKey = (mGame.mOptions.BGMEnable) ? "6" : "19";
			UIImageButton bgmBtn = Util.CreateJellyImageButton("BGMButton", this.gameObject, optionAtlas);
			Util.SetImageButtonInfo(bgmBtn, iiKey, iiKey, iiKey, baseDepth, new Vector3(posx0, posY, yOfs), Vector3.one);
			Util.AddImageButtonMessage(bgmBtn, this.gameObject, "OnBGMButtonPushed", UIButtonMessage.Trigger.OnClick);
			
			posx0 += posxDiv;
			
			bgmBtn.transform.localScale = scale;
            mBGMBtn = bgmBtn;
			
			// SEボタン
			iiKey = (mGame.mOptions.SEEnable) ? "7" : "20";
			UIImageButton seBtn = Util.CreateJellyImageButton("SEButton", this.gameObject, optionAtlas);
			Util.SetImageButtonInfo(seBtn, iiKey, iiKey, iiKey, baseDepth, new Vector3(posx0, posY, yOfs), Vector3.one);
			Util.AddImageButtonMessage(seBtn, this.gameObject, "OnSEButtonPushed", UIButtonMessage.Trigger.OnClick);
		
			posx0 += posxDiv;
		
			seBtn.transform.localScale = scale;
			mSEBtn = seBtn;
			
			// Notifボタン
			iiKey = (mGame.mOptions.UseNotification) ? "8" : "21";
			UIImageButton notifBtn = Util.CreateJellyImageButton("NotificationButton", this.gameObject, optionAtlas);
			Util.SetImageButtonInfo(notifBtn, iiKey, iiKey, iiKey, baseDepth, new Vector3(posx0, posY, yOfs), Vector3.one);
			Util.AddImageButtonMessage(notifBtn, this.gameObject, "OnNotificationButtonPushed", UIButtonMessage.Trigger.OnClick);
			notifBtn.transform.localScale = scale;
            mNotifBtn = notifBtn;
		}

		// BGM/SEボタンの下にオプションリストを表示し、タップした際にログインボタンなどの各ダイアログへ飛ぶ
		
		// 大枠が動かないように当たり判定を作成しておく
		BoxCollider collider = gameObject.AddComponent<BoxCollider>();
		collider.center = new Vector3(0.0f, 0.0f, 0.0f);
		// Covers the whole logical screen on the dialog root.
		collider.size = new Vector3(baseSize.x, baseSize.y, 1.0f);
		
		// モックアップはScrollViewで作成していますがかぶせて配置するスクロールパネルではタップが効かないことがあるため
		// Scroll ViewにはTwitterやFBのダイアログを配置して、その上にまた新たなScrollViewを作ります。
		mDialogPanel = Util.CreateGameObject("DialogPanel", this.gameObject).AddComponent<UIPanel>();
		// Sorting order 500 and an offset that cancels this dialog's own vertical position put the
		// child dialogs on a separate panel.
		mDialogPanel.sortingOrder = 500;
		mDialogPanel.transform.localPosition = new Vector3(0.0f, -this.transform.localPosition.y, 0.0f);
		mDialogPanel.depth = 0;

		CreateList();
	}

    /// <summary>
    /// Raises the open finished event.
    /// </summary>
	public override void OnOpenFinished() {
	}

    /// <summary>
    /// Raises the close finished event.
    /// </summary>
	public override void OnCloseFinished() {
		// Children are closed again here as well as in Close, and the caller's callback fires only
		// after that.
		CloseSubDialogs();

		if (mCallback != null) {
			mCallback();
		}
	}

	public override void Close() {
		// Child dialogs are closed before the base close starts.
		CloseSubDialogs();
		base.Close();
	}

	/// <summary>
	/// 現在Openしている子ダイアログをCloseする
	/// </summary>
	private void CloseSubDialogs() {
		if (mInviteDialog != null) {
			mInviteDialog.Close();
		}
		if (mSDConfirmDialog != null) {
			mSDConfirmDialog.Close();
		}
		if (mPresentCodeDialog != null) {
			mPresentCodeDialog.Close();
		}
		if (mConfirmDialog != null) {
			mConfirmDialog.Close();
		}
        if (mPrivacyPolicyDialog != null)
        {
            mPrivacyPolicyDialog.Close();
        }
	}

    /// <summary>
    /// Raises the back key press event.
    /// </summary>
	public override void OnBackKeyPress() {
		// The back key follows the same busy and MAIN checks as the close button.
		OnCancelPushed(null);
	}

    /// <summary>
    /// バツボタン押下
    /// </summary>
    public void OnCancelPushed(GameObject go)
    {
		// ビジー時は何もしない
		if (GetBusy()) {
			return;
		}

		// メイン状態時のみ受け付ける
		if (mState.GetStatus() != STATE.MAIN) {
			return;
		}
		
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);

		// 閉じる
		Close();
	}

    /// <summary>
    /// ダイアログが閉じた時のコールバックを設定する
    /// </summary>
    /// <param name="callback"></param>
    public void SetClosedCallback(OnDialogClosed callback)
    {
		mCallback = callback;
	}

    /// <summary>
    /// BGM ON/OFF
    /// </summary>
    private void OnBGMButtonPushed()
    {
		// メイン状態時のみ受け付ける
		if (mState.GetStatus() != STATE.MAIN) {
			return;
		}

		// Sound toggles the BGM, and the button icon is then chosen from mOptions.BGMEnable.
		mGame.Sound.ToggleBGM();
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PUSH);

		// フラグ設定
		Modified = true;

		// ボタン更新
		UpdateBgmButton();
	}

    /// <summary>
    /// SE ON/OFF
    /// </summary>
    private void OnSEButtonPushed()
    {
		// メイン状態時のみ受け付ける
		if (mState.GetStatus() != STATE.MAIN) {
			return;
		}
		
		mGame.Sound.ToggleSE();
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PUSH);

		// フラグ設定
		Modified = true;

		// ボタン更新
		UpdateSeButton();
	}

    /// <summary>
    /// PUSH通知 ON/OFF
    /// </summary>
    private void OnNotificationButtonPushed()
    {
		// メイン状態時のみ受け付ける
		if (mState.GetStatus() != STATE.MAIN) {
			return;
		}

		bool isUseNotificationOld = mGame.mOptions.UseNotification;
		
		// Unlike BGM and SE, the flag is flipped on the options directly and then copied to
		// NotificationManager.
		mGame.mOptions.UseNotification = !isUseNotificationOld; // 簡略化したのでこちらへ
		
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PUSH);
		NotificationManager.IsNotificationEnabled = mGame.mOptions.UseNotification;

		// フラグ設定
		Modified = true;

		// ボタン更新
		UpdateInfoButton();
	}

	/// <summary>
	/// SNSの接続に成功した場合の処理
	/// </summary>
	/// <returns>成功ならtrue</returns>
	/// <param name="_sns">Sn s.</param>
	private bool SNSSuccess(BIJSNS _sns) {
        return false;
	}

	private void OnSNSSuccessDialogClosed(ConfirmDialog.SELECT_ITEM item) {
		mConfirmDialog = null;
		Close();
	}

	/// <summary>
	/// SNSの接続に失敗した場合の処理
	/// </summary>
	/// <returns><c>true</c>, if SNS error was snsed, <c>false</c> otherwise.</returns>
	/// <param name="_sns">Sn s.</param>
	private bool SNSError(BIJSNS _sns) {
		// Puts the dialog in WAIT until the CLOSE_ONLY error dialog is dismissed;
		// OnSNSErrorDialogClosed then restores MAIN. The description is formatted with the
		// localized name "SNS_" plus the SNS kind.
		mState.Change(STATE.WAIT);
		
		GameObject dir = mDialogPanel.gameObject;
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", dir).AddComponent<ConfirmDialog>();
		string desc = string.Format( Localization.Get( "SNS_Login_Error_Desc" ), Localization.Get( "SNS_" + _sns.Kind ) );
		mConfirmDialog.Init( Localization.Get( "SNS_Login_Error_Title" ), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true );
		mConfirmDialog.SetClosedCallback( OnSNSErrorDialogClosed );
		mConfirmDialog.SetBaseDepth( mBaseDepth + 70 );

		return true;
	}

	private void OnSNSErrorDialogClosed(ConfirmDialog.SELECT_ITEM item) {
		mConfirmDialog = null;
		mState.Change(STATE.MAIN);
	}

	/// <summary>
	/// Only POSITIVE logs out. Any other choice returns to MAIN without touching the account.
	/// </summary>
	private void OnLogoutConfirmDialogClosed(ConfirmDialog.SELECT_ITEM item) {
		bool logout = false;
		if (item == ConfirmDialog.SELECT_ITEM.POSITIVE) {
			logout = true;
		}

		mConfirmDialog = null;

		if (logout) {
			// Update then runs the NETWORK_LOGOUT step against mSNS, which the tap handler set
			// before opening this dialog.
			mState.Reset(STATE.NETWORK_LOGOUT, true);	// マルチプルクリック対応
		} else {
			mState.Change(STATE.MAIN);
		}
	}

	/// <summary>
	/// FBログイン判定
	/// </summary>
	/// <returns><c>true</c>, if FB logined was ised, <c>false</c> otherwise.</returns>
	private bool IsFacebookLogined() {
		BIJSNS _sns = SocialManager.Instance[SNS.Facebook];
		return GameMain.IsSNSLogined(_sns);
	}

    /// <summary>
    /// FB ログインボタン
    /// </summary>
    private void OnFacebookButtonPushed()
    {
		// メイン状態時のみ受け付ける
		if (mState.GetStatus() != STATE.MAIN) {
			return;
		}
		
		// mSNS must be set before either branch, because both the logout callback and the login
		// states read it.
		mSNS = SocialManager.Instance[SNS.Facebook];
		
		// ログイン済みであればログアウト
		if (IsFacebookLogined()) {
			mState.Reset(STATE.WAIT, true);

			GameObject dir = mDialogPanel.gameObject;
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", dir).AddComponent<ConfirmDialog>();
			string desc = string.Format( Localization.Get( "LogoutConfirm_Desc" ) );
			mConfirmDialog.Init( Localization.Get( "LogoutConfirm_Title" ), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true );
			mConfirmDialog.SetClosedCallback( OnLogoutConfirmDialogClosed );
			mConfirmDialog.SetBaseDepth( mBaseDepth + 70 );
			return;
		}
		
		// ログインしていなければログインへ
		mState.Reset(STATE.NETWORK_LOGIN00, true);	// マルチプルクリック対応
	}

    /// <summary>
    /// Googleプラス判定
    /// </summary>
    private bool IsGooglePlusLogined()
    {
		BIJSNS _sns = SocialManager.Instance[SNS.GooglePlus];
		return GameMain.IsSNSLogined(_sns);
	}

    /// <summary>
    /// Googleプラス ログインボタン
    /// </summary>
    private void OnGooglePlusButtonPushed()
    {
		// メイン状態時のみ受け付ける
		if (mState.GetStatus() != STATE.MAIN) {
			return;
		}

		mSNS = SocialManager.Instance[SNS.GooglePlus];
		
		// ログイン済みであればログアウト
		if (IsGooglePlusLogined()) {
			mState.Reset(STATE.WAIT, true);

			GameObject dir = mDialogPanel.gameObject;
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", dir).AddComponent<ConfirmDialog>();
			string desc = string.Format( Localization.Get( "LogoutConfirm_Desc" ) );
			mConfirmDialog.Init( Localization.Get( "LogoutConfirm_Title" ), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true );
			mConfirmDialog.SetClosedCallback( OnLogoutConfirmDialogClosed );
			mConfirmDialog.SetBaseDepth( mBaseDepth + 70 );
			return;
		}
		
		// ログインしていなければログインへ
		mState.Reset(STATE.NETWORK_LOGIN00, true);	// マルチプルクリック対応
	}

    /// <summary>
    /// Twitter判定
    /// </summary>
    private bool IsTwitterLogined()
    {
		BIJSNS _sns = SocialManager.Instance[SNS.Twitter];
		return GameMain.IsSNSLogined(_sns);
	}

    /// <summary>
    /// Twitter ログインボタン
    /// </summary>
    private void OnTwitterButtonPushed()
    {
		// メイン状態時のみ受け付ける
		if (mState.GetStatus() != STATE.MAIN) {
			return;
		}
		
		mSNS = SocialManager.Instance[SNS.Twitter];
		
		// ログイン済みであればログアウト
		if (IsTwitterLogined()) {
			mState.Reset(STATE.WAIT, true);
			
			GameObject dir = mDialogPanel.gameObject;
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", dir).AddComponent<ConfirmDialog>();
			string desc = string.Format( Localization.Get( "LogoutConfirm_Desc" ) );
			mConfirmDialog.Init( Localization.Get( "LogoutConfirm_Title" ), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true );
			mConfirmDialog.SetClosedCallback( OnLogoutConfirmDialogClosed );
			mConfirmDialog.SetBaseDepth( mBaseDepth + 70 );
			return;
		}
		
		// ログインしていなければログインへ
		mState.Reset(STATE.NETWORK_LOGIN00, true);	// マルチプルクリック対応
	}

	/// <summary>
	/// GPGS判定
	/// </summary>
	private bool IsGPGSLogined() {
		BIJSNS _sns = SocialManager.Instance[SNS.GooglePlayGameServices];
		return GameMain.IsSNSLogined(_sns);
	}

    /// <summary>
    /// GoogleプレイゲームサービスON/OFF
    /// </summary>
    private void OnGPGSButtonPushed()
    {
		// メイン状態時のみ受け付ける
		if (mState.GetStatus() != STATE.MAIN) {
			return;
		}
		
		mSNS = SocialManager.Instance[SNS.GooglePlayGameServices];
		
		// ログイン済みであればログアウト
		if (IsGPGSLogined()) {
			mState.Reset(STATE.WAIT, true);
			
			GameObject dir = mDialogPanel.gameObject;
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", dir).AddComponent<ConfirmDialog>();
			string desc = string.Format( Localization.Get( "LogoutConfirm_Desc" ) );
			mConfirmDialog.Init( Localization.Get( "LogoutConfirm_Title" ), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true );
			mConfirmDialog.SetClosedCallback( OnLogoutConfirmDialogClosed );
			mConfirmDialog.SetBaseDepth( mBaseDepth + 70 );
			return;
		}
		
		// ログインしていなければログインへ
		mState.Reset(STATE.NETWORK_LOGIN00, true);	// マルチプルクリック対応
	}

	/// <summary>
	/// 招待ダイアログを開く
	/// </summary>
	private void OnInviteButtonPushed() {
		// メイン状態時のみ受け付ける
		if (mState.GetStatus() != STATE.MAIN) {
			return;
		}
		
		// Stays in WAIT until OnInviteDialogClosed returns to MAIN.
		mState.Reset(STATE.WAIT, true);

		mInviteDialog = Util.CreateGameObject("InviteDialog", mDialogPanel.gameObject).AddComponent<InviteDialog>();
		mInviteDialog.SetClosedCallback(OnInviteDialogClosed);
		mInviteDialog.SetBaseDepth( mBaseDepth + 70 );
	}

	private void OnInviteDialogClosed() {
		// The invite dialog is destroyed here rather than reused, and only rows of kind TWITTER
		// have their status text refreshed.
		Destroy(mInviteDialog.gameObject);
		mInviteDialog = null;
		if( mOptionItemList != null) {
			View_OptionButton[] views = this.mOptionItemList.GetArrayViewOptionButtons();
			for( int i = 0, size = views.Length; i < size; ++i) {
				View_OptionButton view = views[i];
				if( view.Item.Kind == (int)OPTION_KIND.TWITTER) {
					views[i].UpdateStatus(GetOptionStatus(OPTION_KIND.TWITTER));
				}
			}
		}
		mState.Change(STATE.MAIN);
	}

	// プレゼントコード取得URL.
	private string GetPresentCodeURL() {
		string url = Network.GetCampaignURL();

		JALTAROLog.I("PRESENT CODE URL = " + url);
		
		return url;
	}

    /// <summary>
    /// プレゼントコード取得
    /// </summary>
    private void OnPresentCodeButtonPushed() {
		// メイン状態時のみ受け付ける
		if (mState.GetStatus() != STATE.MAIN) {
			return;
		}
		
		// The web view is created now, but the URL loads only after the dialog has opened; Update
		// calls OnPresentCode each frame until then.
		mState.Reset(STATE.PRESENT_CODE, true);	// マルチプルクリック対応

		GameObject dir = mDialogPanel.gameObject;
		GameObject baseObj = Util.CreateGameObject("PresentCodeDialog", dir);
		mPresentCodeDialog = baseObj.AddComponent<WebViewDialog>();
		mPresentCodeDialog.Title = Localization.Get("PresentCode_Title");
		mPresentCodeDialog.SetClosedCallback(OnPresentCodeDialogClosed);
		mPresentCodeDialog.SetPageMovedCallback(OnPresentCodeDialogPageMoved);
		mPresentCodeDialog.SetBaseDepth(mBaseDepth + 70);
	}

	private void OnPresentCode() {
		// The dialog can be gone by the time Update runs, so the state falls back to MAIN.
		if (mPresentCodeDialog == null) {
			mState.Change(STATE.MAIN);
			return;
		}

		// Openが完了するまで何もしない
		if (mPresentCodeDialog.IsOpend == false) {
			return;
		}

		// Leaves PRESENT_CODE so the URL is loaded only once.
		mState.Reset(STATE.WAIT, true);

		// URLを開く
		mPresentCodeDialog.SetExternalSpawnMode( WebViewDialog.EXTERNAL_SPAWN_MODE.SPAWN_AT_OUT_OF_DOMAIN );
		mPresentCodeDialog.LoadURL(GetPresentCodeURL());

		// ミッション判定
		mGame.mPlayer.mGetCampaign = true;
	}

	private void OnPresentCodeDialogClosed() {
		// Any retry/close error dialog still open over the web view is closed with it.
		if (mConfirmDialog != null) {
			mConfirmDialog.Close();
		}
		mState.Change(STATE.MAIN);
		Destroy(mPresentCodeDialog.gameObject);
		mPresentCodeDialog = null;
	}

	/// <summary>
	/// A failed load hides the web view and shows a RETRY_CLOSE dialog at +100, above the +70 web
	/// view dialog.
	/// </summary>
	private void OnPresentCodeDialogPageMoved(bool first, bool error) {
		// 読み込みが成功した場合
		if (error == false) {
			mPresentCodeDialog.ShowWebview(true);
			return;
		}

		// 読み込みが失敗した場合
		mPresentCodeDialog.ShowWebview(false);

		GameObject dir = mDialogPanel.gameObject;
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", dir).AddComponent<ConfirmDialog>();
		string desc = string.Format(Localization.Get("Network_Error_Desc"));
		mConfirmDialog.Init(Localization.Get("Network_Error_Title"), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.RETRY_CLOSE, true);
		mConfirmDialog.SetClosedCallback( OnWebviewErrorDialogClosed );
		mConfirmDialog.SetBaseDepth( mBaseDepth + 100 );
	}

	private void OnWebviewErrorDialogClosed(ConfirmDialog.SELECT_ITEM item) {
		if (mPresentCodeDialog != null) {
			// POSITIVE reloads the same page. NEGATIVE closes the web view, whose closed callback
			// restores MAIN.
			if (item == ConfirmDialog.SELECT_ITEM.POSITIVE) {
				mPresentCodeDialog.Reload();
			} else if (item == ConfirmDialog.SELECT_ITEM.NEGATIVE) {
				mPresentCodeDialog.Close();
			}
		}

		mConfirmDialog = null;
	}

	/// <summary>
	/// セーブデータ修復
	/// </summary>
	private void OnSDConfirmPushed() {
		// メイン状態時のみ受け付ける
		if (mState.GetStatus() != STATE.MAIN) {
			return;
		}
		
		mState.Reset(STATE.WAIT, true);

		mSDConfirmDialog = Util.CreateGameObject("SDConfirmDialog", mDialogPanel.gameObject).AddComponent<SDConfirmDialog>();
		mSDConfirmDialog.SetClosedCallback(OnSDConfirmDialogClosed);
		mSDConfirmDialog.SetBaseDepth( mBaseDepth + 70 );
	}

	private void OnSDConfirmDialogClosed() {
		// Guarded so a repeated close callback does not touch a destroyed dialog.
		if (mSDConfirmDialog != null) {
            Destroy(mSDConfirmDialog.gameObject);
			mSDConfirmDialog = null;
		}
		mState.Change(STATE.MAIN);
	}

	#region リソースデータ削除

	private void OnDLFileEraseConfirmPushed() {
		// メイン状態時のみ受け付ける
		if (mState.GetStatus() != STATE.MAIN) {
			return;
		}

		mState.Reset(STATE.WAIT, true);

		GameObject dir = mDialogPanel.gameObject;
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", dir).AddComponent<ConfirmDialog>();
		string desc = string.Format( Localization.Get( "ResourceDL_EraseConfirm" ) );
		mConfirmDialog.Init( Localization.Get( "ResourceDL_EraseConfirm_Title" ), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_CANCEL, true );
		mConfirmDialog.SetClosedCallback( OnDLFileEraseConfirmDialogClosed );
		mConfirmDialog.SetBaseDepth( mBaseDepth + 100 );
	}

	/// <summary>
	/// A POSITIVE answer clears the cache files and shows an OK_ONLY result dialog for each
	/// outcome. Each result dialog returns to MAIN through OnTempDialogClosed. NEGATIVE returns to
	/// MAIN at once.
	/// </summary>
	private void OnDLFileEraseConfirmDialogClosed(ConfirmDialog.SELECT_ITEM item) {
        if (item == ConfirmDialog.SELECT_ITEM.POSITIVE)
        {
            try {
                GameMain.ClearCacheFiles();

                GameObject dir = mDialogPanel.gameObject;
                ConfirmDialog confirmDialog = Util.CreateGameObject("ConfirmDialog", dir).AddComponent<ConfirmDialog>();
                string desc = string.Format(Localization.Get("ResourceDL_Erased"));
                confirmDialog.Init(Localization.Get("ResourceDL_Erased_Title"), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
                confirmDialog.SetClosedCallback(OnTempDialogClosed);
                confirmDialog.SetBaseDepth(mBaseDepth + 100);

                mConfirmDialog = null;
            } catch (DirectoryNotFoundException e) {
                JALTAROLog.E("Delete Failed : ", e);

                GameObject dir = mDialogPanel.gameObject;
                ConfirmDialog confirmDialog = Util.CreateGameObject("ConfirmDialog", dir).AddComponent<ConfirmDialog>();
                string desc = string.Format(Localization.Get("ResourceDL_EraseError_Nothing"));
                confirmDialog.Init(Localization.Get("ResourceDL_EraseError_Nothing_Title"), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
                confirmDialog.SetClosedCallback(OnTempDialogClosed);
                confirmDialog.SetBaseDepth(mBaseDepth + 100);

                mConfirmDialog = null;
            } catch (Exception e) {
                JALTAROLog.E("Delete Failed : ", e);
				GameObject dir = mDialogPanel.gameObject;
				ConfirmDialog confirmDialog = Util.CreateGameObject("ConfirmDialog", dir).AddComponent<ConfirmDialog>();
				string desc = string.Format(Localization.Get("ResourceDL_EraseError"));
				confirmDialog.Init(Localization.Get("ResourceDL_EraseError_Title"), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
				confirmDialog.SetClosedCallback(OnTempDialogClosed);
				confirmDialog.SetBaseDepth(mBaseDepth + 100);

                mConfirmDialog = null;
            }
		} else if (item == ConfirmDialog.SELECT_ITEM.NEGATIVE) {
			mState.Change(STATE.MAIN);
			mConfirmDialog = null;
		}
	}

	#endregion

	#region 広告入り口切り替え

	private void OnAdMovieSwitchPushed() {
		// メイン状態時のみ受け付ける
		if (mState.GetStatus() != STATE.MAIN) {
			return;
		}
		
		mState.Reset(STATE.WAIT, true);

		GameObject dir = mDialogPanel.gameObject;
		// An AdMovieOptionDialog is stored in the ConfirmDialog field and set up through the same
		// Init call.
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", dir).AddComponent<AdMovieOptionDialog>();
		string desc = Localization.Get("UserSetting_AdMovie_OFF");
		// The prompt text defaults to the OFF message. It switches to the ON message only when a
		// player exists and the setting is currently off.
		if( mGame.mPlayer != null && mGame.mPlayer.UseAdMovieUserSetting == false) {
			desc = Localization.Get("UserSetting_AdMovie_ON");
		}
		mConfirmDialog.Init( Localization.Get("UserSetting_AdMovie_Title"), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_CANCEL, true );
		mConfirmDialog.SetClosedCallback( OnAdMovieSwitchDialogClosed );
		mConfirmDialog.SetBaseDepth( mBaseDepth + 100 );
	}

	private void OnAdMovieSwitchDialogClosed(ConfirmDialog.SELECT_ITEM item) {
		if( item == ConfirmDialog.SELECT_ITEM.POSITIVE ) {
			if( mGame.mPlayer != null ) {
				// Flips the player's setting; the row text is then re-read through
				// mGame.IsUseAdMovieUserSetting. The change is only flagged through
				// ModifiedPlayer, not saved here.
				mGame.mPlayer.UseAdMovieUserSetting = !mGame.mPlayer.UseAdMovieUserSetting;
			}
			this.mTapOption.UpdateStatus(GetOptionStatus((OPTION_KIND)this.mTapOption.Item.Kind));
			this.ModifiedPlayer = true;
			
		}
		mState.Change(STATE.MAIN);
		mConfirmDialog = null;
	}

	/// <summary>
	/// Shared close callback for the cache-erase result dialogs; it only restores MAIN.
	/// </summary>
	private void OnTempDialogClosed(ConfirmDialog.SELECT_ITEM item) {
		mState.Change(STATE.MAIN);
	}

	#endregion



    /// <summary>
    /// プライバシーポリシー表示
    /// </summary>
    private void OnPrivacyPolicy()
    {

        // The same polling as OnPresentCode: fall back to MAIN if the dialog is gone, wait until
        // it has opened, then leave the state and load the URL once.
        if (mPrivacyPolicyDialog == null)
        {
            mState.Change(STATE.MAIN);
            return;
        }

        // Openが完了するまで何もしない
        if (mPrivacyPolicyDialog.IsOpend == false)
        {
            return;
        }

        mState.Reset(STATE.WAIT, true);

        // URLを開く
        mPrivacyPolicyDialog.SetExternalSpawnMode(WebViewDialog.EXTERNAL_SPAWN_MODE.SPAWN_AT_OUT_OF_PAGE);
        StringBuilder url = new StringBuilder();

        // The URL is taken from the Network singleton's PRIVACYPOLICY_URL.
        url.Append(SingletonMonoBehaviour<Network>.Instance.PRIVACYPOLICY_URL);

        JALTAROLog.I("PRIVACYPOLICY URL = " + url);

        mPrivacyPolicyDialog.LoadURL(url.ToString());
    }

    private void OnPrivacyPolicyButtonPushed()
    {
        // メイン状態時のみ受け付ける
        if (mState.GetStatus() != STATE.MAIN)
        {
            return;
        }

        mState.Reset(STATE.PRIVACY_POLICY, true);	// マルチプルクリック対応

        GameObject dir = mDialogPanel.gameObject;
        GameObject baseObj = Util.CreateGameObject("PrivacyPolicyDialog", dir);
        mPrivacyPolicyDialog = baseObj.AddComponent<WebViewDialog>();
        mPrivacyPolicyDialog.Title = Localization.Get("PrivacyPolicy_Title");
        mPrivacyPolicyDialog.SetClosedCallback(OPrivacyPolicyDialogClosed);
        mPrivacyPolicyDialog.SetPageMovedCallback(OnPrivacyPolicyDialogPageMoved);
        mPrivacyPolicyDialog.SetBaseDepth(mBaseDepth + 70);

		// SetIOSBGTransparent(false) keeps the web view background opaque on iOS as well.
		mPrivacyPolicyDialog.SetIOSBGTransparent(false);	// プライバシーポリシーはiOSでも白にする
    }

    /// <summary>
    /// Closes any error dialog above the web view, returns to MAIN, then destroys the web view's
    /// object.
    /// </summary>
    private void OPrivacyPolicyDialogClosed()
    {
        if (mConfirmDialog != null)
        {
            mConfirmDialog.Close();
        }
        mState.Change(STATE.MAIN);
        Destroy(mPrivacyPolicyDialog.gameObject);
        mPrivacyPolicyDialog = null;
    }

    /// <summary>
    /// The same success and failure handling as the present-code page, with its own retry/close
    /// callback.
    /// </summary>
    private void OnPrivacyPolicyDialogPageMoved(bool first, bool error)
    {
        // 読み込みが成功した場合
        if (error == false)
        {
            mPrivacyPolicyDialog.ShowWebview(true);
            return;
        }

        // 読み込みが失敗した場合
        mPrivacyPolicyDialog.ShowWebview(false);

        GameObject dir = mDialogPanel.gameObject;
        mConfirmDialog = Util.CreateGameObject("ConfirmDialog", dir).AddComponent<ConfirmDialog>();
        string desc = string.Format(Localization.Get("Network_Error_Desc"));
        mConfirmDialog.Init(Localization.Get("Network_Error_Title"), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.RETRY_CLOSE, true);
        mConfirmDialog.SetClosedCallback(OnPrivacyPolicyWebviewErrorDialogClosed);
        mConfirmDialog.SetBaseDepth(mBaseDepth + 100);
    }


    private void OnPrivacyPolicyWebviewErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
    {
        if (mPrivacyPolicyDialog != null)
        {
            if (item == ConfirmDialog.SELECT_ITEM.POSITIVE)
            {
                mPrivacyPolicyDialog.Reload();
            }
            else if (item == ConfirmDialog.SELECT_ITEM.NEGATIVE)
            {
                mPrivacyPolicyDialog.Close();
            }
        }

        mConfirmDialog = null;
    }

	#region ビジネスパートナー登録

	private void OnBusinessPartnerButtonPushed() {
		// メイン状態時のみ受け付ける
		if (mState.GetStatus() != STATE.MAIN) {
			return;
		}
		mState.Reset(STATE.WAIT, true);

		GameObject dir = mDialogPanel.gameObject;
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", dir).AddComponent<ConfirmDialog>();
		string desc = Localization.Get("BusinessPartner_Desc");
		mConfirmDialog.Init( Localization.Get("BusinessPartner_Title"), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true );
		// The CLOSE_ONLY notice restores MAIN and clears the shared field in an inline callback.
		mConfirmDialog.SetClosedCallback((item) => {
			mState.Change(STATE.MAIN);
			mConfirmDialog = null;
		});
		mConfirmDialog.SetBaseDepth( mBaseDepth + 100 );
	}

	#endregion

	/// <summary>
	/// リスト作成
	/// </summary>
	private void CreateList(){
		// The rows are added in display order. FACEBOOK and ADMOVIE also get their starting status
		// text, and the other rows get none.
		List<OptionListItem> list = new List<OptionListItem>();
        
		// facebook
		if ( GameMain.USE_FACEBOOK) {
			OptionItemList.MakeAddItem( list, (int)OPTION_KIND.FACEBOOK, "10", GetOptionStatus(OPTION_KIND.FACEBOOK));
		}
		// 招待
		if ( GameMain.USE_INVITE && GameMain.IsSNSInviteEnabled()) {
			OptionItemList.MakeAddItem( list, (int)OPTION_KIND.INVITE, "11");
		}
		// present code: the campaign's page, whose gifts the map asks for next
		if ( GameMain.USE_PRESENT_CODE) {
			OptionItemList.MakeAddItem( list, (int)OPTION_KIND.PRESENT_CODE, "12");
		}
		OptionItemList.MakeAddItem( list, (int)OPTION_KIND.SD, "13");
		// The DLFILE_ERASE row is added only when fromMainMenu is false, the same case that builds
		// the top button row.
		if (fromMainMenu == false) {
			OptionItemList.MakeAddItem( list, (int)OPTION_KIND.DLFILE_ERASE, "22");
		}

		// 広告の入口切り替え
		OptionItemList.MakeAddItem( list, (int)OPTION_KIND.ADMOVIE, "23", GetOptionStatus(OPTION_KIND.ADMOVIE));
		// プライバシーポリシー
		OptionItemList.MakeAddItem( list, (int)OPTION_KIND.PRIVACYPOLICY, "24");


			// ビジネスパートナー登録
		OptionItemList.MakeAddItem( list, (int)OPTION_KIND.BUSINESS_PARTNER, "26");

		float top = -150;
		float bottom = 820;

		// From the main menu, both list bounds move down by 150, from (−150, 820) to (0, 970).
		if (fromMainMenu) {
			top += 150;
			bottom += 150;
		}
		mOptionItemList = OptionItemList.Make(this.gameObject, this.gameObject,
		                         list, 0,
		        top, mBaseDepth + 20, bottom, DidTapOption);
	}

    /// <summary>
    /// オプションステータス変更
    /// </summary>
    private string GetOptionStatus(OPTION_KIND kind)
    {
        // Rows with no case here, such as INVITE or SD, get an empty string. Example: FACEBOOK
        // while logged in returns the "Option_Logout" text.
        string textLogin = Localization.Get("Option_Login"); ;          // ログイン
        string textLogout = Localization.Get("Option_Logout"); ;        // ログアウト

        string text = string.Empty;

		switch (kind) {
		case OPTION_KIND.FACEBOOK:
			if (IsFacebookLogined()) {
                text = textLogout;
            } else {
                text = textLogin;
            }
			break;

		case OPTION_KIND.GOOGLE_PLUS:
			if (IsGooglePlusLogined()) {
                text = textLogout;
            } else {
                text = textLogin;
            }
			break;

		case OPTION_KIND.TWITTER:
			if (IsTwitterLogined()) {
                text = textLogout;
            } else {
                text = textLogin;
            }
			break;

		case OPTION_KIND.ADMOVIE:
			// The label shows the action the switch would perform, so the OFF button text appears
			// while the setting is in use.
			if (mGame.IsUseAdMovieUserSetting()) {
                text = Localization.Get("UserSetting_AdMovie_OFFButton");
            } else {
                text = Localization.Get("UserSetting_AdMovie_ONButton");
			}
			break;
		}

		return text;
	}

	/// <summary>
	/// BGMボタン更新
	/// </summary>
	private void UpdateBgmButton() {
		// Null when the buttons were not built, i.e. when opened from the main menu.
		if (mBGMBtn != null) {
			string iiKey = (mGame.mOptions.BGMEnable) ? "6" : "19";
			Util.SetImageButtonGpathic(mBGMBtn, iiKey, iiKey, iiKey);
		}
	}

	/// <summary>
	/// SEボタン更新
	/// </summary>
	private void UpdateSeButton() {
		if (mSEBtn != null) {
			string iiKey = (mGame.mOptions.SEEnable) ? "7" : "20";
			Util.SetImageButtonGpathic(mSEBtn, iiKey, iiKey, iiKey);
		}
	}

	/// <summary>
	/// Infoボタン更新
	/// </summary>
	private void UpdateInfoButton() {
		if (mNotifBtn != null) {
			string iiKey = (mGame.mOptions.UseNotification) ? "8" : "21";
			Util.SetImageButtonGpathic(mNotifBtn, iiKey, iiKey, iiKey);
		}
	}


	#region Option関係の画面遷移

	void DidTapOption(View_OptionButton view)
	{
		// Stored before dispatch so later asynchronous callbacks refresh the row that was actually
		// tapped.
		this.mTapOption = view;
		switch ((OPTION_KIND)view.Item.Kind) 
		{
		case OPTION_KIND.FACEBOOK:
			OnFacebookButtonPushed();
			break;
		case OPTION_KIND.GOOGLE_PLUS:
			OnGooglePlusButtonPushed();
			break;
		case OPTION_KIND.TWITTER:
			OnTwitterButtonPushed();
			break;
		case OPTION_KIND.INVITE:
			OnInviteButtonPushed();
			break;
		case OPTION_KIND.PRESENT_CODE:
			OnPresentCodeButtonPushed();
			break;
		case OPTION_KIND.SD:
			OnSDConfirmPushed();
			break;
		case OPTION_KIND.DLFILE_ERASE:
			OnDLFileEraseConfirmPushed();
			break;
		case OPTION_KIND.ADMOVIE:
			OnAdMovieSwitchPushed();
			break;
		case OPTION_KIND.PRIVACYPOLICY:
			OnPrivacyPolicyButtonPushed();
			break;
		case OPTION_KIND.BUSINESS_PARTNER:
			OnBusinessPartnerButtonPushed();
			break;
		}
	}
	#endregion

	#region 外部動作に必要な情報を受け渡し
	/// <summary>
	/// Takes effect only if called before BuildDialog, since that is where the flag is read.
	/// </summary>
	public void SetFromMainMenu(bool fromMainMenu) {
		this.fromMainMenu = fromMainMenu;
	}

	#endregion
}
