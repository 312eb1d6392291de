/*
 * Builds a large profile dialog showing the player's level, star and score totals, partner, play
 * statistics, penalty time and event badges, and opens an achievements view through an SNS
 * service. BuildDialog sets up the frame and title, then ChangeMode rebuilds all content under one
 * root object; in STATUS mode BuildStatus fills it and keeps the play-time and penalty labels,
 * which Update refreshes while the state is MAIN. SNS work runs through mState:
 * OnAchievementsPushed calls DoSNS, which either shows achievements or moves to NETWORK_LOGIN00,
 * and Update then chains Login, GetUserInfo and DoSNS again, or Logout, parking in WAIT while each
 * callback is pending. Button handlers act only when the dialog is not busy and the state is MAIN.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MyPageDialog : DialogBase
{
	/// <summary>
	/// Picks which content ChangeMode builds under the root; only STATUS has a builder in
	/// ChangeMode's switch.
	/// </summary>
	public enum MODE
	{
		STATUS = 0,
		SKIN
	}

	public delegate void OnDialogClosed();

	public delegate void OnLoginPushed();

	/// <summary>
	/// MAIN is idle and accepts input. WAIT holds the machine while an SNS callback or child dialog
	/// is pending. The three NETWORK states are one-shot steps that Update turns into a Login,
	/// GetUserInfo or Logout call.
	/// </summary>
	public enum STATE
	{
		MAIN = 0,
		WAIT,
		NETWORK_LOGIN00,
		NETWORK_LOGIN01,
		NETWORK_LOGOUT
	}

	/// <summary>
	/// Starts in MAIN and is shared by Update, the button handlers and the SNS and dialog
	/// callbacks, which change it outside Update.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

	/// <summary>
	/// Invoked from OnCloseFinished just before this dialog's object is destroyed.
	/// </summary>
	private OnDialogClosed mCallback;

	/// <summary>
	/// Score label of the play-time row, taken from BuildStatus and rewritten by
	/// UpdateTotalPlayTime.
	/// </summary>
	private UILabel mTotalPlayTime;

	/// <summary>
	/// Root object of the penalty row, shown only while the penalty is above zero.
	/// </summary>
	private GameObject mPenaltyLabel;

	private UILabel mPenaltyTime;

	private UIImageButton mTabButtonStatus;

	private UIImageButton mTabButtonSkin;

	private UIImageButton mAchievements;

	public MODE Mode { get; set; }

	private GameObject mObjectRoot;

	/// <summary>
	/// SNS service of the current login or achievements flow; DoSNS sets it and the NETWORK states
	/// in Update use it.
	/// </summary>
	private BIJSNS mSNS;

	private ConfirmDialog mConfirmDialog;

	/// <summary>
	/// Init overwrites this with its own default of false, so the fade filter appears only when
	/// Init is skipped or called with _hasFade true.
	/// </summary>
	private bool mHasFade = true;

	/// <summary>
	/// Counts DoSNS calls since OnAchievementsPushed reset it to zero; a second call that still
	/// needs login shows the error dialog instead of starting another login.
	/// </summary>
	private int mSNSCallCount;

	/// <summary>
	/// Decides whether the status tab button is created and whether the title is the shared one or
	/// names the single mode.
	/// </summary>
	private bool mHasTab;

	private PostDialog mPostDialog;

	/// <summary>
	/// BuildDialog reads all three values, so calling this after BuildDialog does not change the
	/// built layout.
	/// </summary>
	public void Init(MODE _mode = MODE.STATUS, bool _hasTab = true, bool _hasFade = false)
	{
		this.Mode = _mode;
		this.mHasTab = _hasTab;
		this.mHasFade = _hasFade;
	}

	/// <summary>
	/// Set by SetFacebookLoginCallback and invoked by OnFacebookButtonPushed.
	/// </summary>
	private OnLoginPushed mLoginCallback;

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
		// While GetBusy returns true, no state case runs; only the state machine itself is
		// updated.
		if (this.GetBusy())
		{
			this.mState.Update();
			return;
		}
		switch (this.mState.GetStatus())
		{
		case STATE.MAIN:
			// The play-time and penalty labels exist only in STATUS mode and are rewritten on each
			// pass so the shown times keep moving while the dialog is open.
			if (this.Mode == MODE.STATUS)
			{
				this.UpdateTotalPlayTime();
				this.UpdatePenaltyTime();
			}
			break;
		case STATE.NETWORK_LOGIN00:
			// Switching to WAIT before Login stops this case from issuing another login on the
			// next pass while the callback is pending.
			mState.Change(STATE.WAIT);
			mSNS.Login(
				(res, userdata) =>
				{
					// A result of 0 counts as success and moves on to fetching the user's details.
					if (res != null && res.result == 0)
					{
						mState.Change(STATE.NETWORK_LOGIN01);
						return;
					}

					// On failure the stored id and name for this SNS are set to empty and options
					// are saved only when UpdateOptions returns true; the error dialog follows
					// either way.
					if (GameMain.UpdateOptions(mSNS, string.Empty, string.Empty))
					{
						mGame.SaveOptions();
					}
					SNSError(mSNS);
				}, null);
			break;
		case STATE.NETWORK_LOGIN01:
			mState.Change(STATE.WAIT);
			mSNS.GetUserInfo(
				null, (res, userdata) =>
				{
					// Any exception while reading the user, such as a detail that is not an
					// IBIJSNSUser leaving usr null, is swallowed so DoSNS below still runs.
					try
					{
                        if (res != null && res.result == 0)
						{
							IBIJSNSUser usr = res.detail as IBIJSNSUser;
							JALTAROLog.I(string.Empty + mSNS.Kind + " Login: " + usr);

							if (GameMain.UpdateOptions(mSNS, usr.ID, usr.Name))
							{
								// Both fetch timestamps go back to DateTimeUtil.UnitTimeEpoch
								// whenever UpdateOptions returns true for the new id and name.
								mGame.mOptions.LastGetSocialTime = DateTimeUtil.UnitTimeEpoch;
								mGame.mOptions.LastGetFriendTime = DateTimeUtil.UnitTimeEpoch;
								mGame.SaveOptions();
							}
							ServerCram.SNSLogin((int)mSNS.Kind, usr.ID, null);
						}
					}
					catch (Exception)
					{
					}
					// Runs after success and failure alike; DoSNS increments mSNSCallCount, so if
					// login is still needed this second call ends in the error dialog rather than
					// another NETWORK_LOGIN00.
					DoSNS(mSNS);
				}, null);
			break;
		case STATE.NETWORK_LOGOUT:
			mState.Change(STATE.WAIT);
			mSNS.Logout(
				(res, userdata) =>
				{
					if (res != null && res.result == 0)
					{
						string userid, username;
						GameMain.TryGetSNSUserInfo(mSNS, out userid, out username);

						// A successful logout sets the stored id and name to empty and resets both
						// fetch timestamps when UpdateOptions returns true.
						if (GameMain.UpdateOptions(mSNS, string.Empty, string.Empty))
						{
							mGame.mOptions.LastGetSocialTime = DateTimeUtil.UnitTimeEpoch;
							mGame.mOptions.LastGetFriendTime = DateTimeUtil.UnitTimeEpoch;
							mGame.SaveOptions();
						}
					}
					// The dialog returns to MAIN whether or not the logout succeeded.
					mState.Change(STATE.MAIN);
				}, null);
			break;
		}
		// Runs for every state, including WAIT and the cases that just issued an SNS call.
		this.mState.Update();
	}

	public override void BuildDialog()
	{
		JALTAROImage atlasAR = SDGraphics.LoadImage(Res.IMAGE.MAPHUD);
		JALTAROImage atlasL = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont font = SDGraphics.LoadFont();
		string hName = Localization.Get("MyPage_Title");
		// With tabs the title is the shared page title; without tabs it names the one mode being
		// shown.
		if (!this.mHasTab)
		{
			switch (this.Mode)
			{
			case MODE.STATUS:
				hName = Localization.Get("MyPage_Status_Title");
				break;
			case MODE.SKIN:
				hName = Localization.Get("MyPage_Skin_Title");
				break;
			}
		}
		this.InitDialogFrame(DIALOG_SIZE.LARGE, DIALOG_STYLE.NONTITLED, hName, 0f, "61");
		UISprite ga = Util.CreateSprite("TitleBoard", base.gameObject, atlasAR);
		Util.SetSpriteInfo(ga, "30", this.mBaseDepth + 2, Vector3.zero, Vector3.one,
			false, UIWidget.Pivot.Center);
		UILabel ti = Util.CreateLabel("Title", base.gameObject, font);
		Util.SetLabelInfo(ti, string.Empty, this.mBaseDepth + 3, Vector3.zero, 38, 0, 0, UIWidget.Pivot.Center);
		Util.SetLabelText(ti, hName);
		DialogBase.SetDialogLabelEffect(ti);
		ti.color = Color.white;
		ti.overflowMethod = UILabel.Overflow.ShrinkContent;
		ti.SetDimensions(370, 38);
		// With trial badges the frame grows from 750 to 890 in height to fit the extra badge
		// board. In each case the frame's centre sits about half its height below the dialog
		// origin (-375 for 750, -447 for 890), and the dialog moves up to match.
		if (mGame.mPlayer.GetTrialEventAchievementTotalNum() > 0)
		{
			this.mDialogFrame.SetDimensions(560, 890);
			this.mDialogFrame.gameObject.transform.localPosition = new Vector3(0f, -447f, 0f);
			this.gameObject.transform.localPosition = new Vector3(0f, 415f, 0f);
		}
		else
		{
			this.mDialogFrame.SetDimensions(560, 750);
			this.mDialogFrame.gameObject.transform.localPosition = new Vector3(0f, -375f, 0f);
			this.gameObject.transform.localPosition = new Vector3(0f, 345f, 0f);
		}
		// Content is built before the tab and cancel button, and the same mode is then used to
		// style the tab.
		MyPageDialog.MODE mode = this.Mode;
		this.ChangeMode(mode);
		if (this.mHasTab)
		{
			mTabButtonStatus = Util.CreateImageButton("TabA", base.gameObject, atlasL);
			Util.SetImageButtonInfo(mTabButtonStatus, "20", "20", "20", this.mBaseDepth + 1,
				new Vector3(-175f, -610f, 0f), Vector3.one);
			Util.AddImageButtonMessage(mTabButtonStatus, base.gameObject, "OnStatusTabPushed",
				UIButtonMessage.Trigger.OnClick);
		}
		// Also runs when no tab was created; the null checks inside ActivateTab make it do nothing
		// then.
		this.ActivateTab(mode);
		this.CreateCancelButton("OnCancelPushed");
		// The filter is a 3000 by 3000 sprite at the base depth, 35 percent opaque black, with a
		// collider so touches outside the dialog hit it.
		if (this.mHasFade)
		{
			JALTAROImage atlasAR2 = SDGraphics.LoadImage(Res.IMAGE.FADE);
			UISprite gh = Util.CreateSprite("Filter", base.gameObject, atlasAR2);
			Util.SetSpriteInfo(gh, "2", this.mBaseDepth, Vector3.zero, Vector3.one, false,
				UIWidget.Pivot.Center);
			gh.type = UIBasicSprite.Type.Sliced;
			gh.SetDimensions(3000, 3000);
			gh.color = new Color(0f, 0f, 0f, 0.35f);
			NGUITools.AddWidgetCollider(gh.gameObject);
		}
	}

	private void UpdateTotalPlayTime()
	{
		// TotalPlayTime is cut to whole seconds and split into hours, minutes and seconds; for
		// 3725 this gives h = 1, remainder 125, m = 2, s = 5. Hours are not capped.
		int playtime = (int)mGame.mPlayer.TotalPlayTime;
		int h = playtime / 60 / 60;
		playtime = playtime % (60 * 60);
		int m = playtime / 60;
		int s = playtime % 60;
		string text = string.Format(Localization.Get("Profile_TimeFormat"), h, m, s);
		mTotalPlayTime.text = text;
	}

	private void UpdatePenaltyTime()
	{
		int playtime = (int)mGame.mPlayer.TimeCheatPenalty;
		// The row is hidden when the penalty is zero or less, yet its text is still formatted the
		// same way as the play time.
		bool visible = playtime > 0;
		mPenaltyLabel.SetActive(visible);

		int h = playtime / 60 / 60;
		playtime = playtime % (60 * 60);
		int m = playtime / 60;
		int s = playtime % 60;
		string text = string.Format(Localization.Get("Profile_TimeFormat"), h, m, s);
		mPenaltyTime.text = text;
	}

	private void ChangeMode(MODE mode)
	{
		this.Mode = mode;
		// All mode content lives under mObjectRoot, so destroying it removes the previous mode's
		// widgets in one step before the new root is made.
		if (this.mObjectRoot != null)
		{
			UnityEngine.Object.Destroy(this.mObjectRoot.gameObject);
			this.mObjectRoot = null;
		}
		this.mObjectRoot = Util.CreateGameObject("Root", base.gameObject);
		JALTAROImage atlasHud = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlasL = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont font = SDGraphics.LoadFont();
		switch (mode)
		{
		case MODE.STATUS:
			BuildStatus(atlasHud, atlasL, font);
			break;
		case MODE.SKIN:
			break;
		}
	}

	private void BuildStatus(JALTAROImage atlas, JALTAROImage atlasUI, UIFont font)
	{
		UISprite personalData = Util.CreateSprite("PersonalData", mObjectRoot, atlas);
		Util.SetSpriteInfo(personalData, "319", mBaseDepth + 1, new Vector3(0f, -160f, 0f), Vector3.one, false,
			UIWidget.Pivot.Center);
		personalData.type = UIBasicSprite.Type.Advanced;
		personalData.centerType = UIBasicSprite.AdvancedType.Sliced;
		personalData.leftType = UIBasicSprite.AdvancedType.Tiled;
		personalData.topType = UIBasicSprite.AdvancedType.Sliced;
		personalData.rightType = UIBasicSprite.AdvancedType.Tiled;
		personalData.bottomType = UIBasicSprite.AdvancedType.Sliced;
		personalData.SetDimensions(520, 220);

		UISprite lvLabel = Util.CreateSprite("Level", personalData.gameObject, atlasUI);
		Util.SetSpriteInfo(lvLabel, "76", mBaseDepth + 2, new Vector3(-195f, 40f, 0f), Vector3.one, false,
			UIWidget.Pivot.Center);

		GameObject lv = Util.CreateGameObject("Number", lvLabel.gameObject);
		NumberImageString lvNum = lv.AddComponent<NumberImageString>();
		// Levels below 1000 use 3 digits at scale 0.8; 1000 and above use 4 digits at 0.6.
		if (mGame.mPlayer.PlayableMaxLevel < 1000)
		{
			lvNum.Init(3, mGame.mPlayer.PlayableMaxLevel, mBaseDepth + 3, 0.8f);
		}
		else {
			lvNum.Init(4, mGame.mPlayer.PlayableMaxLevel, mBaseDepth + 3, 0.6f);
		}
		lvNum.transform.localPosition = new Vector3(0f, -5f, 0f);
		lvNum.SetColor(Def.DEFAULT_MESSAGE_COLOR);

		UISprite starLabel = Util.CreateSprite("Star", personalData.gameObject, atlasUI);
		Util.SetSpriteInfo(starLabel, "77", mBaseDepth + 2, new Vector3(200f, 50f, 0f), new Vector3(0.95f, 0.95f, 1f), false, UIWidget.Pivot.Center);

		GameObject star = Util.CreateGameObject("Number", starLabel.gameObject);
		NumberImageString starNum = star.AddComponent<NumberImageString>();
		// Stars below 1000 use 3 digits at 0.8 and below 10000 use 4 at 0.6. Larger totals use 5
		// digits and narrow the number further: 12345 gets x scale 0.8 times its current x scale,
		// with y and z unchanged.
		int num = (int) mGame.mPlayer.GetRankingTotalStar();
		if (num < 1000)
		{
			starNum.Init(3, num, mBaseDepth + 3, 0.8f);
		}
		else if (num < 10000)
		{
			starNum.Init(4, num, mBaseDepth + 3, 0.6f);
		}
		else
		{
			starNum.Init(5, num, mBaseDepth + 3, 0.6f);
			Vector3 scale = new Vector3(0.8f, 1f, 1f);
			scale.Scale(starNum.transform.localScale);
			starNum.transform.localScale = scale;
		}
		starNum.transform.localPosition = new Vector3(0f, -10f, 0f);
		starNum.SetColor(Def.DEFAULT_MESSAGE_COLOR);

		UILabel name = Util.CreateLabel("Name", personalData.gameObject, font);
		string nickname;
		// A null or empty stored name is shown as NO NAME.
		if (string.IsNullOrEmpty(mGame.mOptions.FbName))
		{
			nickname = "NO NAME";
		}
		else
		{
			nickname = mGame.mOptions.FbName;
		}
		Util.SetLabelInfo(name, nickname, mBaseDepth + 2, new Vector3(40f, 70f, 0f), 30, 0, 0, UIWidget.Pivot.Center);
		name.color = Def.DEFAULT_MESSAGE_COLOR;
		name.overflowMethod = UILabel.Overflow.ShrinkContent;
		name.SetDimensions(200, 40);
		
		UILabel overallScore = Util.CreateLabel("TotalScore", personalData.gameObject, font);
		Util.SetLabelInfo(overallScore, string.Format(Localization.Get("Profile_OverallScoreFormat"), mGame.mPlayer.GetRankingTotalScore()), mBaseDepth + 2, new Vector3(140f, 35f, 0f), 24, 0, 0, UIWidget.Pivot.Right);
		overallScore.color = Def.DEFAULT_MESSAGE_COLOR;
		overallScore.overflowMethod = UILabel.Overflow.ShrinkContent;
		overallScore.SetDimensions(200, 30);

		UISprite iconFrame = Util.CreateSprite("Frame", personalData.gameObject, atlas);
		Util.SetSpriteInfo(iconFrame, "225", this.mBaseDepth + 3, new Vector3(-105f, 50f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		iconFrame.transform.localScale = new Vector3(0.78f, 0.78f, 1f);

		// A player icon texture takes priority; without one the sprite is picked from Gender,
		// compared ignoring case, and any other value keeps the default sprite.
		if (mGame.mPlayer.Icon != null)
		{
			GameObject iconObj = Util.CreateGameObject("Icon", iconFrame.gameObject);
			UITexture texture = iconObj.AddComponent<UITexture>();
			texture.depth = this.mBaseDepth + 2;
			texture.transform.localPosition = Vector3.zero;
			texture.transform.localScale = Vector3.one;
			texture.mainTexture = this.mGame.mPlayer.Icon;
		}
		else
		{
			string iconName = "200";
			if (string.Compare("male", mGame.mOptions.Gender, StringComparison.OrdinalIgnoreCase) == 0)
			{
				iconName = "175";
			}
			else if (string.Compare("female", mGame.mOptions.Gender, StringComparison.OrdinalIgnoreCase) == 0)
			{
				iconName = "199";
			}

			UISprite icon = Util.CreateSprite("Icon", iconFrame.gameObject, atlas);
			Util.SetSpriteInfo(icon, iconName, this.mBaseDepth + 2, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		}

		UISprite line = Util.CreateSprite("Line", personalData.gameObject, atlas);
		Util.SetSpriteInfo(line, "171", this.mBaseDepth + 3, new Vector3(0f, -5f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		line.SetDimensions(465, 10);
		//====================================================
		// パートナー情報
		//====================================================
		short companionId = mGame.mPlayer.CompanionID;
		// CompanionID selects the atlas and is also the index into mCompanionData for the icon and
		// the name, so it must be a valid index there.
		JALTAROImage atlasOPHUD = SDGraphics.LoadImage(Res.GetCompanionAtrasType(companionId));
		UISprite partnerIconFrame = Util.CreateSprite("Partner", personalData.gameObject, atlasOPHUD);
		Util.SetSpriteInfo(partnerIconFrame, mGame.mCompanionData[companionId].iconName, mBaseDepth + 2, new Vector3(-170f, -50f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		partnerIconFrame.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
		
		UISprite partnerSelected = Util.CreateSprite("Selected", partnerIconFrame.gameObject, atlasUI);
		Util.SetSpriteInfo(partnerSelected, "14", this.mBaseDepth + 2, new Vector3(0f, -55f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		
		UILabel partnerName = Util.CreateLabel("NameText", personalData.gameObject, font);
		Util.SetLabelInfo(partnerName, mGame.mCompanionData[companionId].name, this.mBaseDepth + 2, new Vector3(46f, -56f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
		partnerName.color = Def.DEFAULT_MESSAGE_COLOR;
		partnerName.overflowMethod = UILabel.Overflow.ShrinkContent;
		partnerName.SetDimensions(330, 30);

		//====================================================
		// プレイデータ情報
		//====================================================
		bool HasAchievement = false;
		// HasAchievement is true when either grade has at least one badge; it moves the penalty
		// row and the planet board lower.
		int NormalBadgeNum = mGame.mPlayer.GetTrialEventAchievementNum(Def.TRIAL_MOUNTAIN_GRADE.NORMAL);
		int HardBadgeNum = mGame.mPlayer.GetTrialEventAchievementNum(Def.TRIAL_MOUNTAIN_GRADE.HARD);
		if (NormalBadgeNum + HardBadgeNum > 0)
		{
			HasAchievement = true;
		}

		// cursorOffset starts at 65 and is passed by ref to each PlayDataLabel, so rows appear in
		// the order they are created here.
		float cursorOffset = 65;
		int Height = 280;
		UISprite playData = this.CreateBoard(mObjectRoot, atlas, font, "PlayData", "Profile_PlayDataTitle",
			new Vector3(0f, (-410f), 0f), mBaseDepth + 1, Color.white, Height);
		new PlayDataLabel(playData.gameObject, font, "ComboNum", "Profile_ComboNum", "Profile_ComboNumFormat", mGame.mPlayer.MaxCombo, 999, 0, ref cursorOffset, 27f, mBaseDepth + 2, Def.DEFAULT_MESSAGE_COLOR);
		new PlayDataLabel(playData.gameObject, font, "HighScore", "Profile_HighScore", "Profile_HighScoreFormat", mGame.mPlayer.MaxScore, 999, 0, ref cursorOffset, 27f, mBaseDepth + 2, Def.DEFAULT_MESSAGE_COLOR);
		// The row is created with a value of 0; its score label is kept in mTotalPlayTime and
		// filled at once by UpdateTotalPlayTime, then kept current by Update.
		PlayDataLabel playTimeLabel = new PlayDataLabel(playData.gameObject, font, "PlayTime", "Profile_PlayTime", "Profile_TimeFormat", 0, 0, 0, ref cursorOffset, 27f, mBaseDepth + 2, Def.DEFAULT_MESSAGE_COLOR);
		playTimeLabel.GetScoreLabel(ref mTotalPlayTime);
		UpdateTotalPlayTime();
		// The play count is the sum of wins and losses.
		new PlayDataLabel(playData.gameObject, font, "PlayNum", "Profile_PlayNum", "Profile_PlayNumFormat", (mGame.mPlayer.TotalWin + mGame.mPlayer.TotalLose), 0, 0, ref cursorOffset, 27f, mBaseDepth + 2, Def.DEFAULT_MESSAGE_COLOR);
		new PlayDataLabel(playData.gameObject, font, "MaxCookie", "Profile_MaxCookie", "Profile_MaxCookieFormat", mGame.mPlayer.ChocoChipCookieRecord, 0, 0, ref cursorOffset, 27f, mBaseDepth + 2, Def.DEFAULT_MESSAGE_COLOR);
		new PlayDataLabel(playData.gameObject, font, "Ticket", "Profile_RoadBlockTicket", "Profile_RoadBlockTicketFormat", mGame.mPlayer.RoadBlockTicket, 0, 0, ref cursorOffset, 27f, mBaseDepth + 2, Def.DEFAULT_MESSAGE_COLOR);
		new PlayDataLabel(playData.gameObject, font, "SkipTicket", "Profile_SkipTicket", "Profile_SkipTicketFormat", mGame.mPlayer.SkipTicket, 0, 0, ref cursorOffset, 27f, mBaseDepth + 2, Def.DEFAULT_MESSAGE_COLOR);

		// The penalty row moves 155 lower, and 135 more when the trial badge board exists, the
		// same 135 that CreatePlanetEventBadge uses to shift its board.
		cursorOffset -= 155;
		if (HasAchievement) cursorOffset -= 135;
		PlayDataLabel penaltyTimeLabel = new PlayDataLabel(playData.gameObject, font, "PenaltyTime", "Profile_PenaltyTime", "Profile_TimeFormat", 0, 0, 0, ref cursorOffset, 27f, mBaseDepth + 2, Color.red);
		// Both the score label and the row's root are kept so UpdatePenaltyTime can rewrite the
		// text and show or hide the whole row.
		penaltyTimeLabel.GetScoreLabel(ref mPenaltyTime);
		penaltyTimeLabel.GetRootObject(ref mPenaltyLabel);
		UpdatePenaltyTime();

		// The trial board returns early when there are no trial badges, while the planet board is
		// always built and drops lower when the trial board exists.
		CreateTrialEventBadge(mObjectRoot, atlas, font);
		CreatePlanetEventBadge(mObjectRoot, atlas, font, HasAchievement);
	}

	/// <summary>
	/// Builds a 520-wide sliced board of the given height and colour with a title 30 below its top
	/// edge; for height 280 the title sits at y = 140 - 30 = 110.
	/// </summary>
	private UISprite CreateBoard(GameObject parent, JALTAROImage atlas, UIFont font, string ObjName, string LocName, Vector3 pos, int depth, Color clr, int height = 160)
	{
		UISprite board = Util.CreateSprite(ObjName, parent, atlas);
		Util.SetSpriteInfo(board, "149", depth, pos, Vector3.one, false, UIWidget.Pivot.Center);
		board.type = UIBasicSprite.Type.Advanced;
		board.centerType = UIBasicSprite.AdvancedType.Sliced;
		board.leftType   = UIBasicSprite.AdvancedType.Sliced;
		board.topType    = UIBasicSprite.AdvancedType.Sliced;
		board.rightType  = UIBasicSprite.AdvancedType.Sliced;
		board.bottomType = UIBasicSprite.AdvancedType.Sliced;
		board.SetDimensions(520, height);
		board.color = clr;

		UILabel title = Util.CreateLabel("Title", board.gameObject, font);
		Util.SetLabelInfo(title, Localization.Get(LocName),depth + 1, new Vector3(0f, (height / 2f) - 15f - 15f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
		title.overflowMethod = UILabel.Overflow.ShrinkContent;
		title.color = Def.DEFAULT_MESSAGE_COLOR;
		title.SetDimensions(450, 30);

		return board;
	}

	/// <summary>
	/// replace_cells maps the animation's badge and digit cells to image names; all three start at
	/// "0".
	/// </summary>
	private void CreateBadge(Def.TRIAL_MOUNTAIN_GRADE grade, GameObject parent, Vector3 pos, int badgeNum)
	{
		JALTAROImage ImageA = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		SsAnimation ssAnime;
		Dictionary<string, string> replace_cells = new Dictionary<string, string>()
		{
			{ "badge", "0" },
			{ "num001", "0" },
			{ "num010", "0" },
		};
		// With badges the animation is offset by the badge's animeIndex and the badge image
		// follows the grade, with any grade other than HARD using the normal image.
		if (badgeNum != 0){
			TrialEventBadgeData badge = mGame.GetTrialEventBadgeData(grade);
			ssAnime = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.TE_BADGE_MAYPAGE+badge.animeIndex);
			switch (grade) {
				case Def.TRIAL_MOUNTAIN_GRADE.NORMAL:
					replace_cells["badge"] = badge.normalImageName;
					break;
				case Def.TRIAL_MOUNTAIN_GRADE.HARD:
					replace_cells["badge"] = badge.hardImageName;
					break;
				default:
					replace_cells["badge"] = badge.normalImageName;
					break;
			}
			// Counts are clamped to 99, and the tens cell is set only from 10 up: 7 leaves num010
			// at its default, 42 gives 4 and 2, and 150 becomes 99.
			if ( badgeNum > 99 ) badgeNum = 99;
			if ( badgeNum >= 10 ) replace_cells["num010"] = TrialEventBadgeData.GetBadgeNumName(badgeNum / 10);
			replace_cells["num001"] = TrialEventBadgeData.GetBadgeNumName(badgeNum % 10);
		}else{
			// With no badges the base animation and the grade's default icon are used, and both
			// digit cells keep their defaults.
			ssAnime = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.TE_BADGE_MAYPAGE);
			replace_cells["badge"] = TrialEventBadgeData.GetDefaultIconName(grade);
		}
		BadgeAnimation badgeAnime = Util.CreateGameObject("Badge", parent).AddComponent<BadgeAnimation>();
		badgeAnime.transform.localPosition = pos;
		// Depth mBaseDepth + 3 places the badge above the board at mBaseDepth + 1 and its labels
		// at mBaseDepth + 2.
		badgeAnime._sprite.depth = mBaseDepth + 3;
		badgeAnime.ChangeAnime(ssAnime, ImageA, replace_cells);
	}

	private void CreatePlanetBadge(GameObject parent, Vector3 pos, int badgeNum)
	{
		JALTAROImage ImageA = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		SsAnimation ssAnime;
		Dictionary<string, string> replace_cells = new Dictionary<string, string>()
		{
			{ "num001", "0" },
			{ "num010", "0" },
		};
		// Unlike trial badges, one animation is used for every count, and the ones digit is set
		// even when the count is 0.
		ssAnime = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.PL_BADGE_MAYPAGE);
		if (badgeNum > 99) badgeNum = 99;
		if (badgeNum >= 10) replace_cells["num010"] = TrialEventBadgeData.GetBadgeNumName(badgeNum / 10);
		replace_cells["num001"] = TrialEventBadgeData.GetBadgeNumName(badgeNum % 10);
		BadgeAnimation badgeAnime = Util.CreateGameObject("Badge", parent).AddComponent<BadgeAnimation>();
		badgeAnime.transform.localPosition = pos;
		badgeAnime._sprite.depth = mBaseDepth + 3;
		badgeAnime.ChangeAnime(ssAnime, ImageA, replace_cells);
	}

	private void CreateTrialEventBadge(GameObject parent, JALTAROImage atlas, UIFont font)
	{
		// Same test as the frame sizing in BuildDialog, so the board and the taller frame appear
		// together.
		if (mGame.mPlayer.GetTrialEventAchievementTotalNum() == 0)
		{
			return;
		}
		int NormalBadgeNum = mGame.mPlayer.GetTrialEventAchievementNum(Def.TRIAL_MOUNTAIN_GRADE.NORMAL);
		int HardBadgeNum = mGame.mPlayer.GetTrialEventAchievementNum(Def.TRIAL_MOUNTAIN_GRADE.HARD);
		float cursorOffset = -6;
		UISprite tournament = this.CreateBoard(mObjectRoot, atlas, font, "PlayData", "Profile_BadgeTitle",
			new Vector3(0f, (-615f), 0f), mBaseDepth + 1, Color.white, 130);
		PlayDataLabel NorBadgeNum = new PlayDataLabel(tournament.gameObject, font, "NormalBadge", "Profile_NormalBadge", "Profile_NormalBadgeNumFormat", NormalBadgeNum, 0, 0, ref cursorOffset, 27f, mBaseDepth + 2, Def.DEFAULT_MESSAGE_COLOR);
		UILabel nBadgeNum = null;
		// GetScoreLabel returns true when it hands back the row's score label, which is then moved
		// to x = 70; the same variable is reused for the hard row.
		if (NorBadgeNum.GetScoreLabel(ref nBadgeNum)){
			nBadgeNum.transform.localPosition = new Vector3(70f, nBadgeNum.transform.localRotation.y, nBadgeNum.transform.localRotation.z);
		}
		CreateBadge(Def.TRIAL_MOUNTAIN_GRADE.NORMAL, tournament.gameObject, new Vector3(120f, -20f, 0f), NormalBadgeNum);
		PlayDataLabel HdBadgeNum = new PlayDataLabel(tournament.gameObject, font, "HardBadge", "Profile_HardlBadge", "Profile_HardBadgeNumFormat", HardBadgeNum, 0, 0, ref cursorOffset, 27f, mBaseDepth + 2, Def.DEFAULT_MESSAGE_COLOR);
		if (HdBadgeNum.GetScoreLabel(ref nBadgeNum)){
			nBadgeNum.transform.localPosition = new Vector3(70f, nBadgeNum.transform.localRotation.y, nBadgeNum.transform.localRotation.z);
		}
		CreateBadge(Def.TRIAL_MOUNTAIN_GRADE.HARD, tournament.gameObject, new Vector3(200f, -20f, 0f), HardBadgeNum);
	}

	private void CreatePlanetEventBadge(GameObject parent, JALTAROImage atlas, UIFont font, bool HasTrial)
	{
		int NumBadgeNum = mGame.mPlayer.PlanetCompleteNum;
		float cursorOffset = -6;
		// Starts at the trial board's position of -615 and drops 135 when that board is present,
		// so the two boards stack.
		float ypos_o = -615f;
		if (HasTrial){
			ypos_o -= 135;
		}
		UISprite tournament = this.CreateBoard(mObjectRoot, atlas, font, "PlayData", "Profile_PlanetBadgeTitle",
			new Vector3(0f, ypos_o, 0f), mBaseDepth + 1, Color.white, 130);
		PlayDataLabel NPlanetBadgeNum = new PlayDataLabel(tournament.gameObject, font, "NPlanetBadge", "Profile_PlanetBadge", "Profile_PlanetBadgeNumFormat", NumBadgeNum, 0, 0, ref cursorOffset, 27f, mBaseDepth + 2, Def.DEFAULT_MESSAGE_COLOR);
		UILabel nBadgeNum = null;
		if (NPlanetBadgeNum.GetScoreLabel(ref nBadgeNum)){
			nBadgeNum.transform.localPosition = new Vector3(70f, nBadgeNum.transform.localRotation.y, nBadgeNum.transform.localRotation.z);
		}
		CreatePlanetBadge(tournament.gameObject, new Vector3(120f, -20f, 0f), NumBadgeNum);
	}

	public void OnPostButtonPushed(GameObject go)
	{
		// Ignored while busy or outside MAIN, so only one PostDialog can be open at a time.
		if (this.GetBusy()) return;
		if (this.mState.GetStatus() != STATE.MAIN) return;
		GameObject parent = base.gameObject.transform.parent.gameObject;
		this.mPostDialog = Util.CreateGameObject("PostDialog", parent).AddComponent<PostDialog>();
		this.mPostDialog.SetClosedCallback(new PostDialog.OnDialogClosed(this.OnPostDialogClosed));
		this.mPostDialog.SetBaseDepth(this.mBaseDepth + 70);
		this.mPostDialog.PostType = PostDialog.POST_TYPE.CHARLIE00;
		// The dialog stays in WAIT until OnPostDialogClosed returns it to MAIN.
		this.mState.Reset(STATE.WAIT, true);
	}

	private void OnPostDialogClosed()
	{
		// Destroys the child dialog and clears the reference before input is accepted again in
		// MAIN.
		UnityEngine.Object.Destroy(this.mPostDialog.gameObject);
		this.mPostDialog = null;
		this.mState.Change(STATE.MAIN);
	}

	public void SetFacebookLoginCallback(OnLoginPushed callback)
	{
		this.mLoginCallback = callback;
	}

	public void OnFacebookButtonPushed(GameObject go)
	{
		// Acts only while in MAIN, that is, while no other dialog or SNS call holds the state.
		if(this.mState.GetStatus() != STATE.MAIN) return;
		if (this.mLoginCallback != null)
		{
			this.mLoginCallback.Invoke();
		}
	}

	/// <summary>
	/// Sorts companions by ascending order value, returning a negative result when a comes before
	/// b.
	/// </summary>
	private static int CompareCompanionData(CompanionData a, CompanionData b)
	{
		return a.order - b.order;
	}

	public override void OnOpenFinished()
	{
	}

	public override void Close()
	{
		base.Close();
	}

	/// <summary>
	/// The closed callback runs before this dialog's object is destroyed.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (this.mCallback != null)
		{
			this.mCallback();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// The back key acts like the cancel button, including being ignored while busy.
	/// </summary>
	public override void OnBackKeyPress()
	{
		this.OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		// Ignored while busy; otherwise plays the negative sound and starts closing.
		if (this.GetBusy()) return;
		this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		this.Close();
	}

	/// <summary>
	/// Only the status tab can exist; in STATUS it gets one graphic and depth above mBaseDepth, and
	/// in SKIN another graphic and depth below mBaseDepth.
	/// </summary>
	private void ActivateTab(MODE mode)
	{
		switch (mode)
		{
			case MODE.STATUS:
				if (this.mTabButtonStatus != null)
				{
                    Util.SetImageButtonGpathic(this.mTabButtonStatus, "20", "20", "20");
				}
				if (this.mTabButtonStatus != null)
				{
					this.mTabButtonStatus.target.depth = (mBaseDepth + 1);
				}
				break;
			case MODE.SKIN:
				if (this.mTabButtonStatus != null)
				{
                    Util.SetImageButtonGpathic(this.mTabButtonStatus, "21", "21", "21");
				}
				if (this.mTabButtonStatus != null)
				{
					this.mTabButtonStatus.target.depth = (mBaseDepth - 1);
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Rebuilds only when the mode actually changes; the tab is restyled before the content under
	/// the root is rebuilt.
	/// </summary>
	public void OnStatusTabPushed()
	{
		if (this.GetBusy()) return;
		if (this.mState.GetStatus() != STATE.MAIN) return;
		if (this.Mode != MODE.STATUS)
		{
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PUSH);
			MODE mode = MODE.STATUS;
			this.ActivateTab(mode);
			this.ChangeMode(mode);
		}
	}

	/// <summary>
	/// Same steps as the status tab, switching to SKIN.
	/// </summary>
	public void OnSkinTabPushed()
	{
		if (this.GetBusy()) return;
		if (this.mState.GetStatus() != STATE.MAIN) return;
		if (this.Mode != MODE.SKIN)
		{
			this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PUSH);
			MODE mode = MODE.SKIN;
			this.ActivateTab(mode);
			this.ChangeMode(mode);
		}
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		this.mCallback = callback;
	}

	/// <summary>
	/// Resetting the count allows one login attempt for this press before DoSNS gives up with the
	/// error dialog.
	/// </summary>
	public void OnAchievementsPushed()
	{
		if (this.GetBusy()) return;
		if (this.mState.GetStatus() != STATE.MAIN) return;
		JALTAROLog.D("OnAchievementsPushed");
		BIJSNS sns = SocialManager.Instance[SNS.GooglePlayGameServices];
		this.mSNSCallCount = 0;
		this.DoSNS(sns);
	}

	/// <summary>
	/// Each entry increments mSNSCallCount. If the service still needs login, a second entry shows
	/// the error dialog and a first one moves to NETWORK_LOGIN00 for Update. Otherwise achievements
	/// are shown: a callback reporting logout moves to NETWORK_LOGOUT, and any other result, a
	/// false return or an exception returns to MAIN.
	/// </summary>
	private void DoSNS(BIJSNS _sns)
	{
		this.mSNSCallCount++;
		try
		{
			mState.Change(STATE.WAIT);

			this.mSNS = _sns;
			if (GameMain.IsSNSNeedLogin(_sns))
			{
				if (this.mSNSCallCount > 1)
				{
					this.SNSError(_sns);
					return;
				}
				JALTAROLog.W("Logged in firstly: " + _sns);
				mState.Change(STATE.NETWORK_LOGIN00);
				return;
			}
		
			// Exceptions inside the callback are swallowed so the state still returns to MAIN
			// afterwards.
			bool ret = GameMain.ShowAchievements(_sns, (res, userdata) =>
			{
				JALTAROLog.I("ShowAchievements result=" + res);
				try
				{
					if (res != null && res.result == 0)
					{
						IBIJSNSLogout log = res.detail as IBIJSNSLogout;
						if (log != null && log.Logout)
						{
							JALTAROLog.I("ShowAchievements LOGOUT");
							mState.Change(STATE.NETWORK_LOGOUT);
							return;
						}
					}
				}
				catch(Exception)
				{
				}
				mState.Change(STATE.MAIN);
			}, null);
			if (!ret)
			{
				JALTAROLog.I("ShowAchievements failed.");
				mState.Change(STATE.MAIN);
			}
		}
		catch (Exception e)
		{
			JALTAROLog.W("Login failed by: " + _sns, e);
			mState.Change(STATE.MAIN);
		}
	}

	/// <summary>
	/// Holds the state in WAIT and opens a close-only confirm dialog 70 depth above this one,
	/// naming the service through the localization key "SNS_" plus its Kind; closing it runs
	/// OnSNSErrorDialogClosed. Always returns true.
	/// </summary>
	private bool SNSError(BIJSNS _sns)
	{
		mState.Change(STATE.WAIT);
		this.EnableList(false);
		GameObject parent = base.gameObject.transform.parent.gameObject;
		this.mConfirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
		string message = string.Format(Localization.Get("SNS_Login_Error_Desc"), Localization.Get("SNS_" + _sns.Kind));
		this.mConfirmDialog.Init(Localization.Get("SNS_Login_Error_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
		this.mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnSNSErrorDialogClosed));
		this.mConfirmDialog.SetBaseDepth(this.mBaseDepth + 70);
		return true;
	}

	/// <summary>
	/// Re-enables the list, drops the dialog reference and returns to MAIN so input is accepted
	/// again.
	/// </summary>
	private void OnSNSErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		this.EnableList(true);
		this.mConfirmDialog = null;
		mState.Change(STATE.MAIN);
	}

	private void EnableList(bool enabled)
	{
	}
}
