/*
 * Runs the title screen as a frame-driven state machine held in mState. LoadGameState builds the
 * anchors, logo and buttons over several frames, then sets mNetworkRequest. Update's MAIN branch
 * sees that flag and runs the PROLOGUE, 00, 01 and EPILOGUE network states. Those states check
 * maintenance, boot memory, app version and new-player status, then return to MAIN. Button
 * handlers act only in MAIN and move to WAIT, OPTION, HELP or a login state, and dialog close
 * callbacks return to MAIN. Play and transfer leave the screen by naming the next state on
 * GameStateMain and switching to UNLOAD_WAIT.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class GameStateTitle : GameState
{
	/// <summary>
	/// Steps of the title screen; Update switches on the current value once per frame, and WAIT,
	/// EULA and OPTION do nothing there, so they hold until a callback changes state.
	/// </summary>
	private enum STATE
	{
		LOAD_WAIT = 0,
		UNLOAD_WAIT,
		NETWORK_PROLOGUE,
		NETWORK_00,
		NETWORK_01,
		NETWORK_EPILOGUE,
		MAIN,
		EULA,
		EULA_TERM_OF_USE,
		HELP,
		OPTION,
		NETWORK_LOGIN00,
		NETWORK_LOGIN01,
		NETWORK_LOGOUT,
		WAIT
	}

	/// <summary>
	/// Starts in LOAD_WAIT so Update does nothing but poll isLoadFinished until the LoadGameState
	/// coroutine has built the UI.
	/// </summary>
	private StatusManager<STATE> mState = new StatusManager<STATE>(global::GameStateTitle.STATE.LOAD_WAIT);

	private GameStateMain mGameState;

	private UIAnchor mAnchorBottom;

	private UIAnchor mAnchorTop;

	private UIAnchor mAnchorTopRight;

	private UIAnchor mAnchorBottomRight;

	private UIAnchor mAnchorBottomLeft;

	private UISprite mLogo;

	private GameObject mBottomButtons;

	private UIImageButton mTransferButton;

	private UIImageButton mOptionButton;

	private UIImageButton mHelpButton;

	private UIImageButton mMoreGamesButton;

	private UIImageButton mPlayButton;

	private UIImageButton mFacebookButton;

	private UILabel mFacebookName;

	private UILabel mSupportID;

	private GameObject mQuizNotice;

	/// <summary>
	/// Set by DoFacebookButtonPushed before entering a login or logout state; those states copy it
	/// into a local so their callbacks keep the same instance.
	/// </summary>
	private BIJSNS mSNS;

	/// <summary>
	/// The confirm or error dialog on screen at the moment; close callbacks clear it, and the help
	/// and EULA page callbacks close it when a page later loads without error.
	/// </summary>
	private ConfirmDialog mConfirmDialog;

	/// <summary>
	/// Shared by the help view and the EULA view; OnTermOfUsePushed returns early while it is set,
	/// so only one web view exists at a time.
	/// </summary>
	private WebViewDialog mHelpDialog;

	private OptionDialog mOptionDialog;

	/// <summary>
	/// Set when LoadGameState finishes, on resume from pause and when Play is pressed while not
	/// playable; the MAIN branch clears it and restarts the network checks.
	/// </summary>
	private bool mNetworkRequest;

	/// <summary>
	/// True only after LoadGameState built the quiz notice; OnSupportIDButtonPushed needs it to
	/// offer the quiz, and the quiz callback clears it once answered.
	/// </summary>
	private bool mDispTransferQuiz;
	private int mQuizRewardGemNum;

	/// <summary>
	/// Created in LOAD_WAIT as a stopped, non-looping particle system; the MAIN branch emits from
	/// it once per game, guarded by mGame.adrenoParticled.
	/// </summary>
	private ParticleSystem mPSforAdreno;

	private ParticleSystem mThemeParticle;

	/// <summary>
	/// Returns false, so every "|| IsShowingMarketingScreen" guard reduces to the state check
	/// alone.
	/// </summary>
	private bool IsShowingMarketingScreen
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Decides whether RelocationBottomButtons shows the more-games button during NETWORK_EPILOGUE.
	/// </summary>
	private bool mIsEnableMoreGame
	{
		get
		{
			return GameMain.IsBrowserEnable();
		}
	}

	public override void Start()
	{
		// Subscribed before base.Start and removed in OnDestroy, so the static event does not keep
		// calling a destroyed title screen.
		GameMain.OnAppDeepLink += OnAppDeepLink;

		base.Start();
		mGameState = GameObject.Find("GameStateMain").GetComponent<GameStateMain>();
		// Clears this game-wide flag each time the title screen starts.
		mGame.mTransferBackNewPlayer = false;
	}

	public void OnDestroy()
	{
		GameMain.OnAppDeepLink -= OnAppDeepLink;
	}

	public override void Unload()
	{
		base.Unload();
		// Moves to UNLOAD_WAIT, where Update waits for isUnloadFinished and then parks in WAIT.
		mState.Change(STATE.UNLOAD_WAIT);

		// The MAIN branch null-checks this button, so clearing it stops the per-frame SetActive on
		// an unloading screen.
		mPlayButton = null;
	}

	public override void Update()
	{
		switch (mState.GetStatus())
		{
		case STATE.LOAD_WAIT:
			if (isLoadFinished())
			{
				// Runs on the first frame after loading finishes: starts menu music, enters MAIN,
				// and prepares the particle and camera colour.
				mGame.Sound.PlayMusic(Res.SOUND_INDEX.BGM_MENU);
				mGame.Sound.SetMusicVolume();
				mState.Change(STATE.MAIN);
				// Parented to mRoot with the same layer and unit scale, so it is destroyed with
				// the root in UnloadGameState.
				GameObject particleBase = SDGraphics.GetParticle("Particles/DummyVerts");
				particleBase.transform.parent = mRoot.transform;
				particleBase.layer = mRoot.layer;
				particleBase.transform.localScale = Vector3.one;
				mPSforAdreno = particleBase.GetComponent<ParticleSystem>();
				ParticleSystem.MainModule mainModule = mPSforAdreno.main;
				mainModule.loop = false;
				mPSforAdreno.transform.localPosition = new Vector3(0, 0, 0);
				mPSforAdreno.Stop();
				Camera cam = Camera.main;
				// Sets the main camera's clear colour from fixed 0–255 channel values divided by
				// 255.
				cam.backgroundColor = new Color(119.0f / 255, 192.0f / 255, 233.0f / 255);
			}
			break;
		case STATE.UNLOAD_WAIT:
			if (isUnloadFinished())
			{
				mState.Change(STATE.WAIT);
			}
			break;
		case STATE.NETWORK_PROLOGUE:
			// Waits here until IsPlayable; maintenance comes first, then the boot-memory check,
			// and only a clear result moves on to the version check.
			if (GameMain.IsPlayable)
			{
				if (GameMain.MaintenanceMode)
				{
					OnMaintenanceMode();
				}
				else if (!GameMain.IsCanBootApp)
				{
					OnOutOfMemoryConfrim();
				}
				else
				{
					mState.Change(STATE.NETWORK_00);
				}
			}
			break;
		case STATE.NETWORK_00:
			// CONFIRM and FORCE open dialogs that first put the state into WAIT; any other value
			// goes straight on to NETWORK_01.
			switch (GameMain.UpdateVersionFlag)
			{
			case NetworkProfile.UpdateKind.CONFIRM:
				OnUpdateVersionConfrim();
				break;
			case NetworkProfile.UpdateKind.FORCE:
				OnUpdateVersionForce();
				break;
			default:
				mState.Change(STATE.NETWORK_01);
				break;
			}
			break;
		case STATE.NETWORK_01:
			// Only a new player at level 1 or below, and only once, because the shown flag is set
			// before the event is sent.
			if (mGame.mPlayer.mIsNewPlayer && mGame.mPlayer.Level <= 1 && !mGame.mPlayer.mDispedNewPlayerDialog)
			{
				mGame.mPlayer.mDispedNewPlayerDialog = true;
				string playerFilePath = GameMain.Instance.mPlayerFilePath;
				int playerFileSize = (int)GameMain.Instance.mPlayerFileSize;
				ServerCram.DataTransferDialog(mGame.mPlayer.mBrokendSaveData ? 1 : 0, playerFilePath, playerFileSize);
			}

			mState.Change(STATE.NETWORK_EPILOGUE);
			break;
		case STATE.NETWORK_EPILOGUE:
		{
			// Marks the game playable again and lays out the bottom buttons for the current
			// transfer and more-games availability before returning to MAIN.
			GameMain.IsPlayable = true;
			RelocationBottomButtons(mGame.mPlayer.IsEnableTransfer, mIsEnableMoreGame);
			mState.Change(STATE.MAIN);
			break;
		}
		case STATE.MAIN:
			// A pending network request has priority over everything else in MAIN, including deep
			// links and the back key.
			if (mNetworkRequest)
			{
				mNetworkRequest = false;
				mState.Change(STATE.NETWORK_PROLOGUE);
			}
			else
			{
				// Sends the title tracking event on the frame MAIN is entered, not on every frame.
				if (mState.IsChanged())
				{
					GameMain.Instance.CRAMTrackEvent("IAM.TITLE");
				}
				// A pending deep link uses up this frame. A Facebook-login link starts login only
				// when not already logged in, and the link is cleared whatever its command, so it
				// is handled once.
				if (GameMain.appDeepLink != null)
				{
					if (GameMain.appDeepLink.command == DeepLink.COMMAND.FACEBOOK_LOGIN)
					{
						if (!GameMain.IsSNSLogined(SocialManager.Instance[SNS.Facebook]))
						{
							DoFacebookButtonPushed();
						}
					}
					GameMain.appDeepLink = null;
				}

				else
				{
					// Emits 25000 particles at most once per game session, and only if the system
					// is not already playing.
					if (!mGame.adrenoParticled)
					{
						if (!mPSforAdreno.isPlaying)
						{
							mPSforAdreno.Emit(25000);
						}
						mGame.adrenoParticled = true;
					}

					// The play, Facebook and bottom-button groups follow IsPlayable every frame,
					// so they hide while the game is marked unplayable.
					if (mPlayButton != null)
					{
						NGUITools.SetActive(mPlayButton.gameObject, GameMain.IsPlayable);
					}
					if (mFacebookButton != null)
					{
						NGUITools.SetActive(mFacebookButton.gameObject, GameMain.IsPlayable);
					}
					if (mBottomButtons != null)
					{
						NGUITools.SetActive(mBottomButtons, GameMain.IsPlayable);
					}

					// Opens the quit dialog, which moves to WAIT, so a held back key does not
					// stack dialogs.
					if (mGame.mBackKeyTrg)
					{
						OnBackKeyPress();
					}
				}
			}
			break;
		case STATE.WAIT:
			break;
		case STATE.EULA:
			break;
		case STATE.EULA_TERM_OF_USE:
			OnWebViewDialogEULA();
			break;
		case STATE.HELP:
			OnHelpDialog();
			break;
		case STATE.OPTION:
			break;
		case STATE.NETWORK_LOGIN00:
		{
			// WAIT is set before calling Login so that, while the callback is pending, the next
			// frame does not issue Login again.
			mState.Change(STATE.WAIT);
			BIJSNS _sns = mSNS;
			_sns.Login(delegate(BIJSNS.Response res, object userdata)
			{
				// On failure the stored SNS id and name are cleared (saved only if UpdateOptions
				// reports a change), and an error dialog is shown.
				if (res == null || res.result != 0)
				{
					if (GameMain.UpdateOptions(_sns, string.Empty, string.Empty))
					{
						mGame.SaveOptions();
					}
					SNSError(_sns);
				}
				else
				{
					mState.Change(STATE.NETWORK_LOGIN01);
				}
			});
			break;
		}
		case STATE.NETWORK_LOGIN01:
		{
			// Same WAIT guard as the login step; the callback then returns to MAIN or shows an
			// error.
			mState.Change(STATE.WAIT);
			BIJSNS _sns = mSNS;
			_sns.GetUserInfo(null, delegate(BIJSNS.Response res, object _userdata)
			{
				try
				{
					if (res != null && res.result == 0)
					{
						// On success it stores the user's id and name, resets both social fetch
						// times to the epoch when the options changed, and reports the login.
						IBIJSNSUser snsUser = res.detail as IBIJSNSUser;
						JALTAROLog.I(string.Empty + _sns.Kind + " Login: " + snsUser);

						// SNSにログインしたタイミングでオプションに保存しておく
						if (GameMain.UpdateOptions(_sns, snsUser.ID, snsUser.Name))
						{
							mGame.mOptions.LastGetSocialTime = DateTimeUtil.UnitTimeEpoch;
							mGame.mOptions.LastGetFriendTime = DateTimeUtil.UnitTimeEpoch;
							mGame.SaveOptions();
						}
						// SNSログインのCRAM送信
						ServerCram.SNSLogin((int)_sns.Kind, snsUser.ID);
					}
				}
				catch (Exception)
				{
				}

				// ログインできていなかったらをダイアログを表示して終わりにする.
				if (!GameMain.IsSNSLogined(_sns))
				{
					// Runs when the user info could not be stored, including when the try block
					// threw: clears the SNS fields, refreshes the label and shows the error
					// dialog.
					if (GameMain.UpdateOptions(_sns, string.Empty, string.Empty))
					{
						SetFacebookName();
						mGame.SaveOptions();
					}
					SNSError(_sns);
					return;
				}

				SetFacebookName();
				mState.Change(STATE.MAIN);
			});
			break;
		}
		case STATE.NETWORK_LOGOUT:
		{
			// WAIT blocks repeat logout calls; the callback always refreshes the Facebook label
			// and returns to MAIN, success or not.
			mState.Change(STATE.WAIT);
			BIJSNS _sns = mSNS;
			_sns.Logout(delegate(BIJSNS.Response res, object _userdata)
			{
				if (res == null || res.result != 0)
				{
				}
				else
				{
					string login_url = null;
					string user_name = null;
					GameMain.TryGetSNSUserInfo(_sns, out login_url, out user_name);
					// On a successful logout, cleared SNS fields also reset friends and both fetch
					// times, then save both options and player data.
					if (GameMain.UpdateOptions(_sns, string.Empty, string.Empty))
					{
						mGame.mOptions.ResetFriends();
						mGame.mOptions.LastGetSocialTime = DateTimeUtil.UnitTimeEpoch;
						mGame.mOptions.LastGetFriendTime = DateTimeUtil.UnitTimeEpoch;
						mGame.SaveOptions();
						mGame.Save();
					}
				}
				SetFacebookName();
				mState.Change(STATE.MAIN);
			});
			break;
		}
		}

		// Called after the switch on every frame, whichever branch ran.
		mState.Update();
	}

	/// <summary>
	/// Lifts a particle's renderer over other sprites; does nothing if the particle or its renderer
	/// is null.
	/// </summary>
	private void AdjustParticlePos(ParticleSystem particle)
	{
		if (particle == null)
		{
			return;
		}

		if (particle.GetComponent<Renderer>() == null)
		{
			return;
		}

		particle.GetComponent<Renderer>().sortingOrder = 200;
		Material mat = particle.GetComponent<Renderer>().material;
		if (mat != null)
		{
			// 3001 puts the material one step after Unity's default Transparent queue (3000).
			mat.renderQueue = 3001;
		}
	}

	public override IEnumerator LoadGameState()
	{
		// Polls once per frame until the boot logo is done, so the title UI is not built under it.
		while (!GameMain.IsBootLogoFinished)
		{
			yield return 0;
		}

		Camera cam = GameObject.Find("Camera").GetComponent<Camera>();
		GameObject parent = StateUIRoot;
		SafeArea.AnchorOffsetType safeAreaOffset = SafeArea.AnchorOffsetType.XY;
		// Anchors follow the safe area on both axes; all but the bottom anchor are set to run
		// once.
		mAnchorTop = Util.CreateAnchorEx("TitleAnchorTop", parent, UIAnchor.Side.Top, cam, safeAreaOffset);
		mAnchorTop.runOnlyOnce = true;
		mAnchorBottom = Util.CreateAnchorEx("TitleAnchorBottom", parent, UIAnchor.Side.Bottom, cam, safeAreaOffset);
		mAnchorTopRight = Util.CreateAnchorEx("TitleAnchorTopRight", parent, UIAnchor.Side.TopRight, cam, safeAreaOffset);
		mAnchorTopRight.runOnlyOnce = true;
		mAnchorBottomRight = Util.CreateAnchorEx("TitleAnchorBottomRight", parent, UIAnchor.Side.BottomRight, cam, safeAreaOffset);
		mAnchorBottomRight.runOnlyOnce = true;
		mAnchorBottomLeft = Util.CreateAnchorEx("TitleAnchorBottomLeft", parent, UIAnchor.Side.BottomLeft, cam, safeAreaOffset);
		mAnchorBottomLeft.runOnlyOnce = true;

		yield return 0;

		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.TITLE);
		JALTAROImage localtitleuiatlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZETITLEUI);

		UIFont font = SDGraphics.LoadFont();

		yield return 0;

		mGame.Sound.LoadSoundResources();

		yield return 0;

		// Continues once either the boot has loaded or the first title display is marked; a second
		// loop below waits for a full boot load before creating buttons.
		while (!GameMain.IsBootLoaded && !GameMain.IsFirstTitleDisped)
		{
			yield return 0;
		}

		// Picks one of two logo sprite names from the title image parameter.
		string titleImage = (mGame.GetTitleImgaeParam() == 1) ? "25" : "14";
		mLogo = Util.CreateSprite("Bg01", mRoot, localtitleuiatlas);
		Util.SetSpriteInfo(mLogo, titleImage, 0, new Vector3(0, 66), Vector3.one);

		UISprite sprite = Util.CreateSprite("Bg01_bottom", mLogo.gameObject, localtitleuiatlas);
		// Places the tiled strip under the logo: for example a 400-pixel logo with bottom padding
		// 10 gives y = -(200 - 10 - 6) = -184, with a top pivot.
		Util.SetSpriteInfo(sprite, "36", 0, new Vector3(0, -1 * ((mLogo.height / 2f) - mLogo.GetAtlasSprite().paddingBottom - 6f)), Vector3.one, false, UIWidget.Pivot.Top);
		sprite.type = UIBasicSprite.Type.Tiled;
		sprite.width = mLogo.width;
		// On 2:1 screens the strip and the bottom button group are stretched or moved to fill the
		// extra height.
		if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
		{
			sprite.transform.localScale = new Vector3(1f, 1.1666666f, 1f);
		}

		sprite = Util.CreateSprite("CopyRight", mAnchorBottom.gameObject, localtitleuiatlas);
		Util.SetSpriteInfo(sprite, "37", 0, Vector3.one, Vector3.one, false, UIWidget.Pivot.Bottom);
		while (!GameMain.IsBootLoaded)
		{
			yield return 0;
		}

		UIImageButton imgbutton = Util.CreateJellyImageButton("StartButton", mRoot, localtitleuiatlas);
		Util.SetImageButtonInfo(imgbutton, "4", "4", "4", 10, new Vector3(0, -280, 0));
		Util.AddImageButtonMessage(imgbutton, this.gameObject, "OnStartButtonPushed", UIButtonMessage.Trigger.OnClick);
		mPlayButton = imgbutton;
		// Visible only when playable; the MAIN branch keeps this in step afterward.
		NGUITools.SetActive(mPlayButton.gameObject, GameMain.IsPlayable);

		if (GameMain.USE_FACEBOOK)
		{
			// Facebook Button
			imgbutton = Util.CreateJellyImageButton("FacebookButton", mRoot, atlas);
			Util.SetImageButtonInfo(imgbutton, "4", "4", "4", 10, new Vector3(0, -414f, 0));
			Util.AddImageButtonMessage(imgbutton, this.gameObject, "OnFacebookButtonPushed", UIButtonMessage.Trigger.OnClick);

			UILabel _mFacebookName = Util.CreateLabel("FacebookName", imgbutton.gameObject, font);
			Util.SetLabelInfo(_mFacebookName, Localization.Get("Facebook_Login"), 20, new Vector3(20f, 0f), 14);
			_mFacebookName.overflowMethod = UILabel.Overflow.ShrinkContent;
			_mFacebookName.SetDimensions(155, 50);

			mFacebookName = _mFacebookName;

			mFacebookButton = imgbutton;
			// Hidden here; the MAIN branch shows it once IsPlayable is true.
			NGUITools.SetActive(mFacebookButton.gameObject, false);
		}

		GameObject parentObject = mAnchorBottom.gameObject;
		mBottomButtons = Util.CreateGameObject("BottomButtons", parentObject);
		// Created inactive; MAIN activates the whole group from IsPlayable.
		NGUITools.SetActive(mBottomButtons, false);
		if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
		{
			mBottomButtons.transform.localPosition = new Vector3(0f, 30f, 0);
			mBottomButtons.transform.localScale = new Vector3(0.94f, 1f, 1f);
		}

		// The first layout below depends on transfer availability; RelocationBottomButtons
		// recomputes it from the buttons actually shown.
		bool isEnableTransfer = mGame.mPlayer.IsEnableTransfer;

		// Transfer Button
		imgbutton = Util.CreateJellyImageButton("TransferButton", mBottomButtons, localtitleuiatlas);
		Util.SetImageButtonInfo(imgbutton, "5", "5", "5", 10, new Vector3(-240f, 75f, 0f));
		Util.AddImageButtonMessage(imgbutton, this.gameObject, "OnTransferButtonPushed", UIButtonMessage.Trigger.OnClick);
		mTransferButton = imgbutton;
		NGUITools.SetActive(mTransferButton.gameObject, false);

		// The transfer button starts hidden, so the option button's first x is -160 without
		// transfer and -80 with it.
		Vector3 buttonPos = (!isEnableTransfer) ? new Vector3(-160f, 75f, 0f) : new Vector3(-80f, 75f, 0f);

		// Option Button
		imgbutton = Util.CreateJellyImageButton("OptionButton", mBottomButtons, localtitleuiatlas);
		Util.SetImageButtonInfo(imgbutton, "1", "1", "1", 10, buttonPos);
		Util.AddImageButtonMessage(imgbutton, this.gameObject, "OnOptionButtonPushed", UIButtonMessage.Trigger.OnClick);
		mOptionButton = imgbutton;

		buttonPos = new Vector3(-100f, -50f, 0f);
		// Support ID button
		imgbutton = Util.CreateJellyImageButton("SupportID", mAnchorTopRight.gameObject, localtitleuiatlas);
		Util.SetImageButtonInfo(imgbutton, "27", "27", "27", 10, buttonPos);
		Util.AddImageButtonMessage(imgbutton, this.gameObject, "OnSupportIDButtonPushed", UIButtonMessage.Trigger.OnClick);

		// The notice sits left of the support ID button under the top-right anchor; its reward gem
		// count is read now and used when the quiz opens.
		if (mGame.IsEnablePasswordQuiz)
		{
			mQuizNotice = Util.CreateGameObject("QuizNotice", mAnchorTopRight.gameObject);
			mQuizNotice.transform.localPosition = new Vector3(-170f, 0f, 0);
			float y = -32f;
			UISprite balloon = Util.CreateSprite("BalloonQuizNotice", mQuizNotice, localtitleuiatlas);
			Util.SetSpriteInfo(balloon, "29", 11, new Vector3(0f, y), Vector3.one, false, UIWidget.Pivot.Right);
			balloon.type = UIBasicSprite.Type.Sliced;
			balloon.SetDimensions(450, 75);
			UILabel text = Util.CreateLabel("DescQuizNotice", mQuizNotice.gameObject, font);
			Util.SetLabelInfo(text, Localization.Get("Transfer_Quiz_Notice"), 12, new Vector3(-230f, y), 20);
			text.overflowMethod = UILabel.Overflow.ResizeFreely;
			text.color = new Color(22f / 255, 41f / 255, 58f / 255);

			mDispTransferQuiz = true;
			mQuizRewardGemNum = mGame.GetPassWordQuizGemNum();
		}

		if (GameMain.USE_HELP)
		{
			// Help Button
			buttonPos = (!isEnableTransfer) ? new Vector3(0f, 75f, 0f) : new Vector3(80f, 75f, 0f);

			// Without transfer the help button sits at x 0, with transfer at x 80, matching the
			// three- and four-button layouts.
			imgbutton = Util.CreateJellyImageButton("HelpButton", mBottomButtons, localtitleuiatlas);
			Util.SetImageButtonInfo(imgbutton, "2", "2", "2", 10, buttonPos);
			Util.AddImageButtonMessage(imgbutton, this.gameObject, "OnHelpButtonPushed", UIButtonMessage.Trigger.OnClick);
			mHelpButton = imgbutton;
		}

		// The more-games button takes the rightmost slot, 160 or 240.
		buttonPos = (!isEnableTransfer) ? new Vector3(160f, 75f, 0f) : new Vector3(240f, 75f, 0f);

		// MoreGames Button
		imgbutton = Util.CreateJellyImageButton("MoreGamesButton", mBottomButtons, localtitleuiatlas);
		Util.SetImageButtonInfo(imgbutton, "3", "3", "3", 10, buttonPos);
		Util.AddImageButtonMessage(imgbutton, this.gameObject, "OnMoreGamesButtonPushed", UIButtonMessage.Trigger.OnClick);
		mMoreGamesButton = imgbutton;

		// Hidden until NETWORK_EPILOGUE decides from mIsEnableMoreGame.
		NGUITools.SetActive(mMoreGamesButton.gameObject, false);

		// Shows the stored Facebook name or the login prompt; has no effect when no Facebook
		// button was built.
		SetFacebookName();

		// Starts timing the play session from the title screen.
		PlaySessionManager.Instance.StartPlaySessionTime = System.DateTime.Now;
		PlaySessionManager.Instance.UsePlaySessionTime = true;
		PlaySessionManager.Instance.UpdatePlayTimePlace(PlaySessionManager.PlayPlace.TITLE);

		// The DAU report is sent only for the first title display since startup; PlayGame clears
		// this flag.
		if (GameMain.IsFirstPlayFromStartup)
		{
			ServerCram.ServerCramDauSend(mGame.mPlayer.GetIntervalDay());
		}

		float _start = Time.realtimeSinceStartup;
		// Waits for the unload operation to finish and logs its duration when performance logging
		// is on.
		yield return Resources.UnloadUnusedAssets();
		if (GameMain.PERFORMANCE_LOG)
		{
			JALTAROLog.I("@@@ Resources.UnloadUnusedAssets : " + (Time.realtimeSinceStartup - _start).ToString("0.000") + "s");
		}

		// 初期化が終了したところでネットワーク接続確認に移行
		GameMain.IsPlayable = true;
		// Asks MAIN to run the network check sequence on its first frame.
		mNetworkRequest = true;
		LoadGameStateFinished();
		yield return 0;
	}

	public override IEnumerator UnloadGameState()
	{
		// Each anchor's game object is destroyed and the field cleared; the yields spread the
		// teardown over several frames.
		UnityEngine.Object.Destroy(mAnchorTop.gameObject);
		mAnchorTop = null;

		UnityEngine.Object.Destroy(mAnchorBottom.gameObject);
		mAnchorBottom = null;

		UnityEngine.Object.Destroy(mAnchorTopRight.gameObject);
		mAnchorTopRight = null;

		UnityEngine.Object.Destroy(mAnchorBottomLeft.gameObject);
		mAnchorBottomLeft = null;

		UnityEngine.Object.Destroy(mAnchorBottomRight.gameObject);
		mAnchorBottomRight = null;

		yield return 0;

		mLogo = null;
		// Destroying mRoot also removes children such as the play button, dialogs and particle
		// parented to it.
		UnityEngine.Object.Destroy(mRoot);
		yield return 0;

		// Graphics are unloaded only after the scene objects using them are destroyed.
		SDGraphics.UnloadAnimationAll();
		yield return 0;
		SDGraphics.UnloadImageAll();
		yield return 0;

		UnloadGameStateFinished();
		yield return 0;
	}

	public void OnBackKeyPress()
	{
		// メニューダイアログを表示する
		GameObject obj = Util.CreateGameObject("QuitDialog", mRoot);
		// The dialog's closed callback returns to MAIN and its exit callback quits the
		// application.
		BackKeyDialog dlg = obj.AddComponent<BackKeyDialog>();
		dlg.Init(Localization.Get("Quit_Desc"), this.OnQuitDialogClosed, this.OnExitPushed, 100f);
		dlg.SetBaseDepth(65);
		// WAIT keeps the MAIN branch from reacting to buttons or the back key while the dialog is
		// open.
		mState.Change(STATE.WAIT);
	}

	public void OnQuitDialogClosed()
	{
		mState.Change(STATE.MAIN);
	}

	public void OnExitPushed()
	{
		GameMain.ApplicationQuit();     // アプリ終了
	}

	private void RelocationBottomButtons(bool isEnableTransfer, bool isEnableMoreGame)
	{
		if (mTransferButton != null)
		{
			NGUITools.SetActive(mTransferButton.gameObject, isEnableTransfer);
		}
		// Counts the transfer button only if it exists and its own active flag is on after the
		// SetActive above; the more-games check below works the same way.
		isEnableTransfer = isEnableTransfer && (mTransferButton != null && mTransferButton.gameObject.activeSelf);

		if (mMoreGamesButton != null)
		{
			NGUITools.SetActive(mMoreGamesButton.gameObject, isEnableMoreGame);
		}
		isEnableMoreGame = isEnableMoreGame && (mMoreGamesButton != null && mMoreGamesButton.gameObject.activeSelf);

		// Order gives left-to-right slots: transfer, option, help, more games.
		List<Transform> bottomButtons = new List<Transform>();
		float[] localPositionXs = null;

		if (isEnableTransfer) bottomButtons.Add(mTransferButton.transform);
		if (mOptionButton != null) bottomButtons.Add(mOptionButton.transform);
		if (mHelpButton != null) bottomButtons.Add(mHelpButton.transform);
		if (isEnableMoreGame) bottomButtons.Add(mMoreGamesButton.transform);

		// Four buttons sit at -240, -80, 80, 240; three at -160, 0, 160; anything else gets the
		// two-slot table -80, 80.
		switch (bottomButtons.Count)
		{
			case 4: localPositionXs = new float[] { -240f, -80f, 80f, 240f }; break;
			case 3: localPositionXs = new float[] { -160f, 0f, 160f }; break;
			default: localPositionXs = new float[] { -80f, 80f }; break;
		}

		// With one or no button the count differs from the two-slot table's length, so positions
		// are left as they were.
		if (bottomButtons.Count == localPositionXs.Length)
		{
			int index = 0;
			foreach (var transform in bottomButtons)
			{
				transform.localPosition = new Vector3(localPositionXs[index], 75f, 0);
				index++;
			}
		}

		bottomButtons.Clear();
		bottomButtons = null;
	}

	private void OnApplicationPause(bool pauseState)
	{
		if (pauseState)
		{
		}
		else
		{
			// On resume the title screen asks MAIN to run the network checks again.
			mNetworkRequest = true;
		}
	}

	private void OnAppDeepLink(DeepLink d)
	{
	}

	private void OnStartButtonPushed()
	{
		JALTAROLog.I("@@@ Play=" + GameMain.IsPlayable);
		// If not playable, the press only requests a new network check, which the MAIN branch
		// picks up.
		if (!GameMain.IsPlayable)
		{
			JALTAROLog.W("!!!!! Not playable game, reconnect to server !!!!!");
			mNetworkRequest = true;
			return;
		}

		// Ignores presses outside MAIN; Reset to WAIT then blocks a second press while PlayGame
		// runs.
		if (mState.GetStatus() != STATE.MAIN || IsShowingMarketingScreen)
		{
			return;
		}

		mState.Reset(STATE.WAIT, true);

		// チート判定用にユーザのモノ使ってる系以外でサーバー時間取っておく
		if (mGame.mResetTimeCheater)
		{
			// Runs once per flag: server time counts as 0 when unknown, and the future-play cheat
			// time counts as 0 when it equals the epoch.
			mGame.mResetTimeCheater = false;

			int beforeStartServerTime = 0;
			if (GameMain.ServerTime != null)
			{
				beforeStartServerTime = (int)DateTimeUtil.DateTimeToUnixTimeStamp((DateTime)GameMain.ServerTime);
			}

			int beforeStartLocalTime = (int)DateTimeUtil.DateTimeToUnixTimeStamp(DateTime.Now.ToUniversalTime());
			int beforeStartDbPlayTime = (int)DateTimeUtil.DateTimeToUnixTimeStamp(mGame.mPlayer.LastPlayTime.ToUniversalTime());
			int beforeStartCheatPlayTime = (int)DateTimeUtil.DateTimeToUnixTimeStamp(mGame.mPlayer.FutureLastPlayLocalCheatTime.ToUniversalTime());
			if (mGame.mPlayer.FutureLastPlayLocalCheatTime == DateTimeUtil.UnitTimeEpoch)
			{
				beforeStartCheatPlayTime = 0;
			}
			// All four values are Unix timestamps truncated to int; the final argument is passed
			// as -1.
			ServerCram.CheatUserSut(beforeStartServerTime, beforeStartLocalTime, beforeStartDbPlayTime, beforeStartCheatPlayTime, -1);
		}

		mGame.SendTutorialStepBeforePrologue(Def.TUTORIAL_INDEX.FIRST_BOOT_PLAY);

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_START_BUTTON, -1);
		// Stopping by name first means only one PlayGame coroutine runs.
		this.StopCoroutine("PlayGame");
		this.StartCoroutine("PlayGame");
	}

	private IEnumerator PlayGame()
	{
		// Counted before saving, so both the saved data and the report below include this play.
		mGame.mPlayer.PlayCount++;

		bool forceSave = false;

		// A forced server save is requested when restore requires it; restore status is reset only
		// if that save succeeded.
		if (mGame.mPlayer.IsRestoreSetGameStateForce())
		{
			forceSave = true;
		}

		mGame.Save(true, forceSave);

		// データ転送終了を待つ
		while (TransferPlayerData.IsServerSaving)
		{
			yield return 0;
		}

		if (forceSave && TransferPlayerData.IsServerSaveSuccess)
		{
			mGame.mPlayer.ResetRestoreStatus();
			mGame.Save();
		}

		mGame.SaveOptions();

		// 通知登録
		NotificationManager.Instance.playGame();

		// CRAM送信

		// PLY 起動やプレイしたタイミングで送信する。
		//------------------------------------------------------------------------------
		// イベント発生時間(起動時の時間)
		DateTime _cur_dtm = DateTime.Now;
		// Event time is the local time as a Unix timestamp truncated to 32 bits.
		Int32 _cur_time = (int)DateTimeUtil.DateTimeToUnixTimeStamp(_cur_dtm);
		// 起動回数(起動時)
		Int64 _startup_count = mGame.mPlayer.StartupCount;
		// 遊んだ回数
		Int64 _play_count = mGame.mPlayer.PlayCount;
		// 勝利回数
		Int64 _total_win = mGame.mPlayer.TotalWin;
		// 敗北回数
		Int64 _total_lose = mGame.mPlayer.TotalLose;
		// 勝率
		float _win_rate = mGame.mPlayer.WinRate;
		// 課金回数
		Int64 _purchase_count = mGame.mOptions.PurchaseCount;
		// 総プレイ時間
		Int64 _total_time = (Int64)System.Math.Floor(mGame.mPlayer.TotalPlayTime);
		// 通信環境
		int _ic = Network.InternetConnectionMode;
		// パートナーキャラクター設定データ
		string _ptn = GameMain.ConvertCompanionIdToHexString(mGame.mCompanionData, mGame.mPlayer.Companion);
		// 現在設定中のパートナーキャラクター
		int _now_ptn = mGame.mPlayer.SelectedCompanion;
		// -1 reports a random companion in place of a selected one.
		if (mGame.mPlayer.IsRandomCompanion) _now_ptn = -1;
		// ブースター使用順
		string _boost = mGame.GetCramBoosterString();

		ServerCram.PlayGame(_cur_time, _startup_count, _play_count, _ptn, _now_ptn, _boost, _total_win, _total_lose, _win_rate, _purchase_count, _total_time, _ic);

		// 連続起動フラグはここで降ろす
		GameMain.IsFirstPlayFromStartup = false;

		// Clears event, trial event and stamp bonus info before moving to the map.
		mGame.mEventInfo = null;
		mGame.mTrialEventInfo = null;
		mGame.mStampBonusInfo = null;

		mGame.mNeedReplayBGMAtMap = false;

		// Names the next state on GameStateMain, then unloads this screen.
		mGameState.SetNextGameState(GameStateMain.GAME_STATE.MAP);
		mState.Change(STATE.UNLOAD_WAIT);
		yield break;
	}

	public void OnOptionButtonPushed()
	{
		if (mState.GetStatus() != STATE.MAIN || IsShowingMarketingScreen)
		{
			return;
		}

		// OPTION does nothing in Update; the dialog's closed callback brings the state back to
		// MAIN.
		mState.Reset(STATE.OPTION, true);
		GameObject obj = Util.CreateGameObject("OptionDialog", mRoot);
		mOptionDialog = obj.AddComponent<OptionDialog>();
		mOptionDialog.SetClosedCallback(OnOptionDialogClosed);
	}

	private void OnOptionDialogClosed()
	{
		// 変更済みならば保存する
		if (mOptionDialog.Modified)
		{
			mGame.SaveOptions();
		}

		// Options and player data are saved separately, each only when the dialog reports a
		// change.
		if (mOptionDialog.ModifiedPlayer)
		{
			mGame.Save();
		}

		SetFacebookName();
		mState.Change(STATE.MAIN);

		// The dialog is destroyed after the state is back to MAIN and the Facebook label
		// refreshed.
		UnityEngine.Object.Destroy(mOptionDialog.gameObject);
		mOptionDialog = null;
	}

	public void OnSupportIDButtonPushed()
	{
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		// WAIT keeps other buttons inactive until the quiz or transfer flow calls back.
		mState.Reset(STATE.WAIT, true);

		// The quiz is offered only while its notice exists and the player has a valid transfer
		// code and support ID; otherwise the code display flow opens.
		if (mDispTransferQuiz
			&& mGame.mPlayer.IsValidTransferCode && mGame.mPlayer.IsValidSupportID)
		{
			TransferPasswordQuizDialog.Create(mRoot, mQuizRewardGemNum, () =>
			{
				// Once answered, the notice is removed and the quiz flag cleared, so later presses
				// go to the code display flow.
				if (mGame.mPlayer.IsAnsweredTransferQuiz)
				{
					UnityEngine.Object.Destroy(mQuizNotice);
					mDispTransferQuiz = false;
					mQuizRewardGemNum = 0;
				}

				mState.Change(STATE.MAIN);
			});
		}
		else
		{
			TransferScreenFlow.Create(gameObject, mRoot,
				TransferScreenFlow.ExecuteType.DispCode,
				() => { mState.Change(STATE.MAIN); }, 60);
		}
	}

	public void OnHelpButtonPushed()
	{
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		// HELP makes Update call OnHelpDialog every frame until the web view reports it is open.
		mState.Reset(STATE.HELP, true);

		GameObject obj = Util.CreateGameObject("HelpDialog", mRoot);
		mHelpDialog = obj.AddComponent<WebViewDialog>();
		mHelpDialog.Title = Localization.Get("Help_Title");
		mHelpDialog.SetClosedCallback(OnHelpDialogClosed);
		mHelpDialog.SetPageMovedCallback(OnHelpDialogPageMoved);
	}

	private void OnHelpDialog()
	{
		// If the dialog is gone, go back to MAIN; if it is not yet open, try again next frame.
		if (mHelpDialog == null)
		{
			mState.Change(STATE.MAIN);
			return;
		}
		if (!mHelpDialog.IsOpend)
		{
			return;
		}

		// WAIT ensures the URL is loaded once.
		mState.Reset(STATE.WAIT, true);

		mHelpDialog.SetExternalSpawnMode(WebViewDialog.EXTERNAL_SPAWN_MODE.SPAWN_AT_OUT_OF_PAGE);
		StringBuilder search_url = new StringBuilder();
		//変化しないプライムパラメータ
		Dictionary<string, object> prime_params = new Dictionary<string, object>();
		// The query string is appended only when a help base URL from the network profile put an
		// entry in the parameter dictionary.
		search_url.Append(SingletonMonoBehaviour<Network>.Instance.Help_FileURL);
		if (mGame.mNetworkProfile != null &&
			!string.IsNullOrEmpty(mGame.mNetworkProfile.help_url) == true)
		{
			prime_params["base"] = mGame.mNetworkProfile.help_url;
		}
		string prime_param = Network.GetSupportParamsV1330(prime_params);
		if (prime_params.Count > 0)
		{
			search_url.Append("?");
			search_url.Append(prime_param);
		}
		JALTAROLog.I("HELP URL = " + search_url);
		mHelpDialog.LoadURL(search_url.ToString());
	}

	private void OnHelpDialogClosed()
	{
		// Closes any error dialog still over the help view before returning to MAIN.
		if (mConfirmDialog != null)
		{
			mConfirmDialog.Close();
		}

		mState.Change(STATE.MAIN);

		Destroy(mHelpDialog.gameObject);
		mHelpDialog = null;
	}

	private void OnHelpDialogPageMoved(bool first, bool error)
	{
		JALTAROLog.I("OnHelpDialogPageMoved: " + first + "  " + error);
		// A good page load closes any error dialog and shows the web view; an error hides the view
		// and offers retry or close.
		if (!error)
		{
			if (mConfirmDialog != null)
			{
				mConfirmDialog.Close();
			}

			mHelpDialog.ShowWebview(true);
		}
		else
		{
			// Web ViewのHIDE
			mHelpDialog.ShowWebview(false);
			GameObject obj = Util.CreateGameObject("ConfirmDialog", mRoot);
			mConfirmDialog = obj.AddComponent<ConfirmDialog>();
			string msg = string.Format(Localization.Get("Network_Error_Desc"));
			mConfirmDialog.Init(Localization.Get("Network_Error_Title"), msg, ConfirmDialog.CONFIRM_DIALOG_STYLE.RETRY_CLOSE, true);
			mConfirmDialog.SetClosedCallback(this.OnHelpErrorDialogClosed);
			mConfirmDialog.SetBaseDepth(70);
		}
	}

	private void OnHelpErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (mHelpDialog != null)
		{
			// POSITIVE reloads the page and NEGATIVE closes the web view; the dialog field is
			// cleared either way.
			if (item == ConfirmDialog.SELECT_ITEM.POSITIVE)
			{
				mHelpDialog.Reload();
			}
			else if (item == ConfirmDialog.SELECT_ITEM.NEGATIVE)
			{
				mHelpDialog.Close();
			}
		}
		mConfirmDialog = null;
	}

	private void OnTermOfUsePushed()
	{
		// Refuses to open while a help or EULA view already holds mHelpDialog.
		if (mHelpDialog != null)
		{
			return;
		}

		mState.Change(STATE.EULA_TERM_OF_USE);
		GameObject obj = Util.CreateGameObject("WebViewDialog_EULA", mRoot);
		mHelpDialog = obj.AddComponent<WebViewDialog>();
		mHelpDialog.mode = WebViewDialog.MODE.EULA;
		mHelpDialog.Title = Localization.Get("EULA_WebTitle");
		mHelpDialog.SetClosedCallback(OnWebViewDialogEULAClosed);
		mHelpDialog.SetPageMovedCallback(OnWebViewDialogEULAPageMoved);
		// EULA dialogs use depths 120 and 150, higher than the 70 used by the help screen's
		// dialogs.
		mHelpDialog.SetBaseDepth(120);
		mHelpDialog.SetTitleLabelSize(28);
	}

	private void OnWebViewDialogEULA()
	{
		// Same wait-until-open logic as OnHelpDialog, loading the EULA URL without extra
		// parameters.
		if (mHelpDialog == null)
		{
			mState.Change(STATE.MAIN);
			return;
		}
		if (!mHelpDialog.IsOpend)
		{
			return;
		}

		mState.Reset(STATE.WAIT, true);

		mHelpDialog.SetExternalSpawnMode(WebViewDialog.EXTERNAL_SPAWN_MODE.SPAWN_AT_OUT_OF_PAGE);

		StringBuilder search_url = new StringBuilder();
		search_url.Append(SingletonMonoBehaviour<Network>.Instance.EULA_URL);

		JALTAROLog.I("EULA URL = " + search_url);
		mHelpDialog.LoadURL(search_url.ToString());
	}

	private void OnWebViewDialogEULAClosed()
	{
		if (mConfirmDialog != null)
		{
			mConfirmDialog.Close();
		}

		// Closing the EULA view sets the EULA state, which Update leaves unchanged.
		mState.Change(STATE.EULA);

		if (mHelpDialog != null)
		{
			Destroy(mHelpDialog.gameObject);
			mHelpDialog = null;
		}
	}

	private void OnWebViewDialogEULAPageMoved(bool first, bool error)
	{
		JALTAROLog.I("OnWebViewDialogEULAPageMoved: " + first + "  " + error);
		// Same handling as OnHelpDialogPageMoved; the error dialog shares OnHelpErrorDialogClosed
		// with the help screen.
		if (!error)
		{
			if (mConfirmDialog != null)
			{
				mConfirmDialog.Close();
			}

			mHelpDialog.ShowWebview(true);
		}
		else
		{
			// Web ViewのHIDE
			mHelpDialog.ShowWebview(false);
			GameObject obj = Util.CreateGameObject("ConfirmDialog", mRoot);
			mConfirmDialog = obj.AddComponent<ConfirmDialog>();
			string msg = string.Format(Localization.Get("Network_Error_Desc"));
			mConfirmDialog.Init(Localization.Get("Network_Error_Title"), msg, ConfirmDialog.CONFIRM_DIALOG_STYLE.RETRY_CLOSE, true);
			mConfirmDialog.SetClosedCallback(this.OnHelpErrorDialogClosed);
			mConfirmDialog.SetBaseDepth(150);
		}
	}

	public void OnMoreGamesButtonPushed()
	{
		if (mState.GetStatus() != STATE.MAIN || IsShowingMarketingScreen)
		{
			return;
		}

		// Opens the URL outside the app and leaves the state in MAIN.
		Application.OpenURL(SingletonMonoBehaviour<Network>.Instance.MoreGames_URL);
	}

	public void OnFacebookButtonPushed()
	{
		DoFacebookButtonPushed();
	}

	private bool DoFacebookButtonPushed()
	{
		// Returns false without acting outside MAIN; returns true once a login or logout state is
		// entered.
		if (mState.GetStatus() != STATE.MAIN || IsShowingMarketingScreen)
		{
			return false;
		}

		mSNS = SocialManager.Instance[SNS.Facebook];
		// Pressing while logged in starts logout, otherwise login.
		if (GameMain.IsSNSLogined(mSNS))
		{
			mState.Reset(STATE.NETWORK_LOGOUT, true);
		}
		else
		{
			mState.Reset(STATE.NETWORK_LOGIN00, true);
		}

		return true;
	}

	public void SetFacebookName()
	{
		// Null when USE_FACEBOOK was off during loading, so nothing is drawn.
		if (mFacebookName == null)
		{
			return;
		}

		// SNSにログインしていたらステータスからログインIDを表示、していなければログインしろと表示
		BIJSNS sns = SocialManager.Instance[SNS.Facebook];
		// Logged in shows the stored Facebook name, else the localized login prompt.
		if (GameMain.IsSNSLogined(sns))
		{
			string name = mGame.mOptions.FbName;
			mFacebookName.text = name;
		}
		else
		{
			mFacebookName.text = Localization.Get("Facebook_Login");
		}
	}

	private bool SNSError(BIJSNS _sns)
	{
		// Fills the message with the localized name of the SNS kind, shows a close-only dialog,
		// and returns to MAIN when it closes.
		mState.Change(STATE.WAIT);
		GameObject obj = Util.CreateGameObject("ConfirmDialog", mRoot);
		mConfirmDialog = obj.AddComponent<ConfirmDialog>();
		string msg = string.Format(Localization.Get("SNS_Login_Error_Desc"), Localization.Get("SNS_" + _sns.Kind));
		mConfirmDialog.Init(Localization.Get("SNS_Login_Error_Title"), msg, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
		mConfirmDialog.SetClosedCallback(this.OnSNSErrorDialogClosed);
		mConfirmDialog.SetBaseDepth(70);
		return true;
	}

	private void OnSNSErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmDialog = null;
		mState.Change(STATE.MAIN);
	}

	private void OnTransferButtonPushed()
	{
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		// Shows the unexpected-transfer error when transfer is not enabled, else leaves for the
		// transfer state.
		if (!mGame.mPlayer.IsEnableTransfer)
		{
			TransferError();
		}
		else
		{
			GoTransfer();
		}
	}

	private void DoTransferButtonPushed()
	{
		// Reached from the new-player choice: when transfer is disabled it retries the connection
		// first, and it marks the transfer as coming from a new player.
		if (!mGame.mPlayer.IsEnableTransfer)
		{
			mState.Change(STATE.WAIT);
			StartCoroutine(RetryLogin());
		}
		else
		{
			mGame.mTransferFromNewPlayer = true;
			GoTransfer();
		}
	}

	private void GoTransfer()
	{
		// Fades out music over 0.1 before naming TRANSFER as the next state and unloading.
		mGame.Sound.StopMusic(0, 0.1f);
		mGameState.SetNextGameState(GameStateMain.GAME_STATE.TRANSFER);
		mState.Change(STATE.UNLOAD_WAIT);
	}

	private IEnumerator RetryLogin()
	{
		// The coroutine's callback is ignored; the result is read from IsEnableTransfer afterward.
		yield return StartCoroutine(GameMain.Instance.ConnectForGetEntryAndRegisterToJiveEx((bool bSuccess) => { }));
		if (mGame.mPlayer.IsEnableTransfer)
		{
			mGame.mTransferFromNewPlayer = true;
			GoTransfer();
		}
		else
		{
			TransferErrorFromNewPlayer();
		}
	}

	private void TransferErrorFromNewPlayer()
	{
		mState.Change(STATE.WAIT);
		GameObject obj = Util.CreateGameObject("ConfirmDialog", mRoot);
		mConfirmDialog = obj.AddComponent<ConfirmDialog>();
		mConfirmDialog.Init(Localization.Get("Network_Error_Title"), Localization.Get("Network_Error_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
		// Closing this error reopens the new-player choice dialog.
		mConfirmDialog.SetClosedCallback(this.OnransferErrorFromNewPlayerDialogClosed);
		mConfirmDialog.SetBaseDepth(70);
	}

	private void OnransferErrorFromNewPlayerDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmDialog = null;
		OnDispNewPlayerDialog();
	}

	private void TransferError()
	{
		// A close-only dialog; closing returns to MAIN.
		mState.Change(STATE.WAIT);
		GameObject obj = Util.CreateGameObject("ConfirmDialog", mRoot);
		mConfirmDialog = obj.AddComponent<ConfirmDialog>();
		mConfirmDialog.Init(Localization.Get("Network_Error_Title"), Localization.Get("Transfer_Error_Unexpected"), ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
		mConfirmDialog.SetClosedCallback(this.OnTransferErrorDialogClosed);
		mConfirmDialog.SetBaseDepth(70);
	}

	private void OnTransferErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmDialog = null;
		mState.Change(STATE.MAIN);
	}

	private void OnMaintenanceMode()
	{
		// Acts only in NETWORK_PROLOGUE, and WAIT stops the prologue from opening a second dialog
		// next frame.
		if (mState.GetStatus() != STATE.NETWORK_PROLOGUE)
		{
			return;
		}

		mState.Reset(STATE.WAIT, true);
		GameObject obj = Util.CreateGameObject("ConfirmDialog", mRoot);
		mConfirmDialog = obj.AddComponent<ConfirmDialog>();
		string url = string.Empty;
		ConfirmDialog.CONFIRM_DIALOG_STYLE dialogMode = ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY;
		// With a maintenance URL the text includes the localized URL line and the dialog offers
		// confirm and close; a server message replaces the text entirely.
		if (!string.IsNullOrEmpty(GameMain.MaintenanceURL))
		{
			url = Localization.Get("MaintenanceMode_Desc_URL");
			dialogMode = ConfirmDialog.CONFIRM_DIALOG_STYLE.CONFIRM_CLOSE;
		}
		string message = string.Format(Localization.Get("MaintenanceMode_Desc"), url);
		if (!string.IsNullOrEmpty(GameMain.MaintenanceMessage))
		{
			message = GameMain.MaintenanceMessage;
		}
		mConfirmDialog.Init(Localization.Get("MaintenanceMode_Title"), message, dialogMode, true);
		mConfirmDialog.SetClosedCallback(this.OnMaintenanceModeDialogClosed);
		mConfirmDialog.SetBaseDepth(70);
	}

	public void OnMaintenanceModeDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		string url = null;
		// Either choice quits; only POSITIVE with a URL passes it on to ApplicationQuit.
		if (item == ConfirmDialog.SELECT_ITEM.POSITIVE)
		{
			if (!string.IsNullOrEmpty(GameMain.MaintenanceURL))
			{
				url = GameMain.MaintenanceURL;
			}
		}
		mConfirmDialog = null;
		GameMain.ApplicationQuit(url);
	}

	private void OnUpdateVersionConfrim()
	{
		// Acts only in NETWORK_00; WAIT stops a second dialog. An update help URL switches to the
		// dialog type that can show it.
		if (mState.GetStatus() != STATE.NETWORK_00)
		{
			return;
		}

		mState.Reset(STATE.WAIT, true);
		if (string.IsNullOrEmpty(GameMain.UpdateHelpURL))
		{
			GameObject obj = Util.CreateGameObject("ConfirmDialog", mRoot);
			mConfirmDialog = obj.AddComponent<ConfirmDialog>();
			mConfirmDialog.Init(Localization.Get("UpdateVersion_Confirm_Title"), Localization.Get("UpdateVersion_Confirm_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
		}
		else
		{
			GameObject obj = Util.CreateGameObject("ConfirmDialog", mRoot);
			ConfirmUpdateDialog dialog = obj.AddComponent<ConfirmUpdateDialog>();
			dialog.Init(Localization.Get("UpdateVersion_Confirm_Title"), Localization.Get("UpdateVersion_Confirm_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
			dialog.InitInfoURL(GameMain.UpdateHelpURL);
			mConfirmDialog = dialog;
		}
		mConfirmDialog.SetClosedCallback(this.OnUpdateConfirmDialogClosed);
		mConfirmDialog.SetBaseDepth(70);
	}

	public void OnUpdateConfirmDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (item == ConfirmDialog.SELECT_ITEM.POSITIVE)
		{
			GameMain.ApplicationQuit(SingletonMonoBehaviour<Network>.Instance.Store_URL);
		}
		else
		{
			// Declining the update skips to NETWORK_01 and drops any pending network request.
			mNetworkRequest = false;
			mState.Change(STATE.NETWORK_01);
		}
		mConfirmDialog = null;
	}

	private void OnUpdateVersionForce()
	{
		if (mState.GetStatus() != STATE.NETWORK_00)
		{
			return;
		}

		// Same guard and dialog choice as the optional update, but OK-only.
		mState.Reset(STATE.WAIT, true);

		if (string.IsNullOrEmpty(GameMain.UpdateHelpURL))
		{
			GameObject obj = Util.CreateGameObject("ConfirmDialog", mRoot);
			mConfirmDialog = obj.AddComponent<ConfirmDialog>();
			mConfirmDialog.Init(Localization.Get("UpdateVersion_Force_Title"), Localization.Get("UpdateVersion_Force_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
		}
		else
		{
			GameObject obj = Util.CreateGameObject("ConfirmDialog", mRoot);
			ConfirmUpdateDialog dialog = obj.AddComponent<ConfirmUpdateDialog>();
			dialog.Init(Localization.Get("UpdateVersion_Force_Title"), Localization.Get("UpdateVersion_Force_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
			dialog.InitInfoURL(GameMain.UpdateHelpURL);
			mConfirmDialog = dialog;
		}
		mConfirmDialog.SetClosedCallback(this.OnUpdateForceDialogClosed);
		mConfirmDialog.SetBaseDepth(70);
	}

	public void OnUpdateForceDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		// Any close quits to the store URL.
		GameMain.ApplicationQuit(SingletonMonoBehaviour<Network>.Instance.Store_URL);
		mConfirmDialog = null;
	}

	private void OnOutOfMemoryConfrim()
	{
		// Shows an OK-only out-of-memory notice; closing it quits the app.
		mState.Reset(STATE.WAIT, true);
		GameObject obj = Util.CreateGameObject("ConfirmDialog", mRoot);
		mConfirmDialog = obj.AddComponent<ConfirmDialog>();
		mConfirmDialog.Init(Localization.Get("BootLoad_OutOfMemory_Title"), Localization.Get("BootLoad_OutOfMemory_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
		mConfirmDialog.SetOffsetMessageY(-30f);
		mConfirmDialog.SetBaseDepth(70);
		mConfirmDialog.SetClosedCallback((ConfirmDialog.SELECT_ITEM item) =>
		{
			GameMain.ApplicationQuit();
			mConfirmDialog = null;
		});
	}

	private void OnDispNewPlayerDialog()
	{
		// Sends the data-transfer event with the broken-save flag (1 or 0), then shows the
		// start-or-transfer choice.
		mState.Reset(STATE.WAIT, true);

		string playerFilePath = GameMain.Instance.mPlayerFilePath;
		int playerFileSize = (int)GameMain.Instance.mPlayerFileSize;
		ServerCram.DataTransferDialog(mGame.mPlayer.mBrokendSaveData ? 1 : 0, playerFilePath, playerFileSize);

		View_ConfirmGameStart.Create(mRoot, mGame.mPlayer.mBrokendSaveData, (View_ConfirmGameStart.SELECT_ITEM select) =>
		{
			mGame.mPlayer.IsDispStartOrTransfer = false;
			ServerCram.DataTransferSelect(mGame.mPlayer.mBrokendSaveData ? 1 : 0, (select == View_ConfirmGameStart.SELECT_ITEM.NewGame) ? 0 : 1);
			// New game resumes at NETWORK_EPILOGUE; the other choice takes the transfer path,
			// which may retry login.
			if (select == View_ConfirmGameStart.SELECT_ITEM.NewGame)
			{
				mState.Change(STATE.NETWORK_EPILOGUE);
			}
			else
			{
				DoTransferButtonPushed();
			}
			// The close step is sent after the choice is handled; the open step below is sent as
			// soon as the dialog is created.
			mGame.SendTutorialStepBeforePrologue(Def.TUTORIAL_INDEX.FIRST_BOOT_TRANSFER_CLOSE);
		});
		mGame.SendTutorialStepBeforePrologue(Def.TUTORIAL_INDEX.FIRST_BOOT_TRANSFER_OPEN);
	}
}
