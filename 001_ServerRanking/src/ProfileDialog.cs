/*
 * Builds and runs a profile dialog that shows one player's name, icon, reached level, star total,
 * overall score, partner, best combo and high score, and it can open a post dialog on top of
 * itself. Init stores the close callback and copies the name, icon, gender and PlayerMetaData
 * values into the mInfo struct. BuildDialog then lays out the window, title, cancel button and
 * background filter, and calls BuildProfileDialog to draw the rows from that struct. A two-value
 * state machine gates input: the cancel and post handlers act only in MAIN, posting switches to
 * WAIT, and closing the post dialog returns to MAIN.
 */
using UnityEngine;
using System;

public class ProfileDialog : DialogBase
{
	public delegate void OnDialogClosed();
	/// <summary>
	/// Set by Init. It may stay null, so OnCloseFinished checks it before calling.
	/// </summary>
	private OnDialogClosed mCloseDialogCallback = null;
	/// <summary>
	/// Non-null only while a post dialog opened by OnPostButtonPushed is alive. OnPostDialogClosed
	/// clears it again.
	/// </summary>
	private PostDialog		mPostDialog	= null;
	
	
	/// <summary>
	/// Value type holding the display data. Init fills the mInfo field in place, and
	/// BuildProfileDialog receives its own copy.
	/// </summary>
	private struct ProfileInfo
	{
		public string			Name;			//! 名前
		public int				Level;			//! ステージ数
		public Texture2D		Icon;			//! アイコン
		public string			Gender;			//! 性別
		public int				PartnerID;		//! 相棒ＩＤ
		public long				MaxCombo;		//! 最高コンボ
		public long				MaxScore;		//! ハイスコア
		public long				AccumScore;		//! 累計プレイスコア
		public long				AccumStarNum;	//! 累積スター入手数

		/// <summary>
		/// Takes the name, icon and gender as given and copies the numeric profile fields out of
		/// the metadata. A null data argument would throw here, before any field after Gender is
		/// set.
		/// </summary>
		public void SetInfo(string fb_name, Texture2D fb_icon, string fb_gender, PlayerMetaData data)
		{
			Name			= fb_name;						// 名前
			Icon			= fb_icon;						// 絵
			Gender			= fb_gender;					// 性別

			Level			= data.ProfilePlayableMaxLevel;	// 到達面数
			PartnerID		= data.ProfilePartnerID;		// 相棒
			MaxCombo		= data.ProfileMaxCombo;			// 最大コンボ
			MaxScore		= data.ProfileMaxScore;			// 最高得点
			AccumScore		= data.ProfileTotalScore;		// 総得点
			AccumStarNum	= data.ProfileTotalStar;		// 累積スター入手数
		}
	};

	/// <summary>
	/// Stays at default values (null strings, zero numbers) until Init runs. BuildDialog reads it,
	/// so Init must come first for real data to appear.
	/// </summary>
	private	ProfileInfo		mInfo	= new ProfileInfo();


	private enum BUTTON_TYPE
	{
		POST = 0,
		GOOD,
	}

	// State
	public enum STATE
	{
		MAIN= 0,
		WAIT,
	}
	/// <summary>
	/// Starts in MAIN, so the buttons respond as soon as the dialog opens.
	/// </summary>
	protected StatusManager<STATE>	mState = new StatusManager<STATE>(STATE.MAIN);

	public ProfileDialog() : base()
	{
	}

	//-------------------
	// 初期化
	//-------------------
	public void Init(PlayerMetaData Data, string FBName, Texture2D FBIcon, string FBGender, OnDialogClosed close_callback)
	{
		// Kept for OnCloseFinished, which runs it once the close has finished.
		mCloseDialogCallback = close_callback;

		// Set Info.
		mInfo.SetInfo(FBName, FBIcon, FBGender, Data);
	}

	
	// Use this for initialization
	public override void Start()
	{
		base.Start();
	}
	
	// Update is called once per frame
	public override void Update()
	{
		base.Update();

		// Advances the state machine each frame. The handlers read its status through GetStatus.
		mState.Update();
	}

	public override void BuildDialog()
	{
		base.BuildDialog();
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlasUI = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont font = SDGraphics.LoadFont();

		// ベースになるウィンドウ作成
		gameObject.transform.localPosition = new Vector3(0.0f, 290.0f, 0.0f);

		/// DlgBase
		{
			UISprite spr = Util.CreateSprite("DlgBase", gameObject, atlas);
			Util.SetSpriteInfo(spr, "61", mBaseDepth,
							   new Vector3(0.0f, -92.0f, 0.0f), Vector3.one,
							   false, UIWidget.Pivot.Center);
			spr.type				= UIBasicSprite.Type.Advanced;
			spr.centerType			= UIBasicSprite.AdvancedType.Tiled;
			spr.leftType			= UIBasicSprite.AdvancedType.Tiled;
			spr.topType				= UIBasicSprite.AdvancedType.Tiled;
			spr.rightType			= UIBasicSprite.AdvancedType.Tiled;
			spr.bottomType			= UIBasicSprite.AdvancedType.Tiled;
			spr.SetDimensions(560, 660);
			// Moves the base from its initial y of -92 to -330. A 660-high sprite centred there
			// spans y 0 to -660 under the title board.
			spr.gameObject.transform.localPosition = new Vector3(0.0f, -330.0f, 0.0f);
		}

		// 閉じる時用のコライダ
		BoxCollider box = gameObject.AddComponent<BoxCollider>();
		// Centred at -350 with a 700x700 size, it covers roughly the 560x660 window area below the
		// root.
		box.center = new Vector3(0.0f, -350.0f, 0.0f);
		box.size   = new Vector3(700.0f, 700.0f, 1.0f);

		mTitleBoard = Util.CreateSprite("TitleBoard", gameObject, atlas);
		Util.SetSpriteInfo(mTitleBoard, "65", mBaseDepth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		/// Title
		{
			UILabel label = Util.CreateLabel("Title", mTitleBoard.gameObject, font);
			Util.SetLabelInfo(label, Localization.Get("Profile_Title"), mBaseDepth + 2, Vector3.zero, 38, 0, 0, UIWidget.Pivot.Center);
			label.color = Color.white;
			// ShrinkContent scales long localized titles down to fit the 370x38 box instead of
			// spilling out.
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
			label.SetDimensions(370, 38);
		}
		
		// cancel button
		CreateCancelButton("OnCancelPushed");
		
		// プロフィールなので投稿のみでＯＫ
		BuildProfileDialog(mInfo, atlas, atlasUI, font, BUTTON_TYPE.POST);

		//---------------------------------------------------------------------------
		// フィルタ
		//---------------------------------------------------------------------------
		JALTAROImage FadeAtlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UISprite Filter = Util.CreateSprite("Filter", gameObject, FadeAtlas);
		Util.SetSpriteInfo(Filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		Filter.type = UIBasicSprite.Type.Sliced;
		// A 3000x3000 black sprite at 35% alpha, drawn at the base depth, darkens the whole view
		// behind the window.
		Filter.SetDimensions(3000, 3000);
		Filter.color = new Color(0.0f, 0.0f, 0.0f, 0.35f );
		// The collider sized to the filter catches touches outside the window, so they do not
		// reach the UI underneath.
		NGUITools.AddWidgetCollider(Filter.gameObject);
	}

	//////////////////////
	// Profileの項目を生成
	private	void BuildProfileDialog(ProfileInfo Data, JALTAROImage atlas, JALTAROImage atlasUI, UIFont font, BUTTON_TYPE type)
	{
		///////
		// 基本情報

		UISprite PData = Util.CreateSprite("PersonalData", gameObject, atlas);
		Util.SetSpriteInfo(PData, "319", mBaseDepth + 1, new Vector3(0.0f, -160.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
		PData.type				= UIBasicSprite.Type.Advanced;
		PData.centerType		= UIBasicSprite.AdvancedType.Sliced;
		PData.leftType			= UIBasicSprite.AdvancedType.Tiled;
		PData.topType			= UIBasicSprite.AdvancedType.Sliced;
		PData.rightType			= UIBasicSprite.AdvancedType.Tiled;
		PData.bottomType		= UIBasicSprite.AdvancedType.Sliced;
		PData.SetDimensions(520, 220);

		// Level
		UISprite sprLevel = Util.CreateSprite("Level", PData.gameObject, atlasUI);
		Util.SetSpriteInfo(sprLevel, "76", mBaseDepth + 2, new Vector3(-195, +40, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
		NumberImageString lv = Util.CreateGameObject("Number", sprLevel.gameObject).AddComponent<NumberImageString>();   
		// The level is drawn as image digits at 0.8 scale, just below the level sprite.
		lv.Init(3, Data.Level, mBaseDepth + 3, 0.8f, UIWidget.Pivot.Center, false, false, 0);
		lv.transform.localPosition = new Vector3(0.0f, -5.0f, 0.0f);
		lv.SetColor(Def.DEFAULT_MESSAGE_COLOR);
		// Star
		UISprite sprStar = Util.CreateSprite("Star", PData.gameObject, atlasUI);
		Util.SetSpriteInfo(sprStar, "77", mBaseDepth + 2, new Vector3(200.0f, +50, 0.0f), new Vector3(0.95f, 0.95f, 1.0f), false, UIWidget.Pivot.Center);
		NumberImageString st = Util.CreateGameObject("Number", sprStar.gameObject).AddComponent<NumberImageString>();   
		// 累積スター入手数は大きくなることがあるので桁数を増やす
		if((int)Data.AccumStarNum < 1000)
		{
			st.Init(3, (int)Data.AccumStarNum, mBaseDepth + 3, 0.8f, UIWidget.Pivot.Center, false, false, 0);
			st.transform.localPosition = new Vector3(0.0f, -10.0f, 0.0f);
		}
		else
		{
			st.Init(4, (int)Data.AccumStarNum, mBaseDepth + 3, 0.6f, UIWidget.Pivot.Center, false, false, 0);
			st.transform.localPosition = new Vector3(0.0f, -10.0f, 0.0f);
		}
		st.transform.localPosition = new Vector3(0.0f, -10.0f, 0.0f);
		st.SetColor(Def.DEFAULT_MESSAGE_COLOR);
		
		UILabel lname = Util.CreateLabel("Name", PData.gameObject, font);
		Util.SetLabelInfo(lname, Data.Name , mBaseDepth + 2, new Vector3(40.0f, 65.0f, 0.0f), 30, 0, 0, UIWidget.Pivot.Center);
		lname.color = Def.DEFAULT_MESSAGE_COLOR;
		lname.overflowMethod = UILabel.Overflow.ShrinkContent;
		lname.SetDimensions(200, 40);


		UILabel lprof = Util.CreateLabel("TotalScore", PData.gameObject, font);
		// The localized format string receives AccumScore as its first argument. The label is
		// right-pivoted at x +140, so it grows leftward.
		Util.SetLabelInfo(lprof, string.Format(Localization.Get("Profile_OverallScoreFormat") , Data.AccumScore), mBaseDepth + 2, new Vector3(+140.0f, +25.0f, 0.0f), 22, 0, 0, UIWidget.Pivot.Right);
		lprof.color = Def.DEFAULT_MESSAGE_COLOR;
		lprof.overflowMethod = UILabel.Overflow.ShrinkContent;
		lprof.SetDimensions(200, 30);

		UISprite PImg = Util.CreateSprite("Frame", PData.gameObject, atlas);
		Util.SetSpriteInfo(PImg, "225", mBaseDepth + 3, new Vector3(-105.0f, +50.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
		// The frame is drawn at depth +3, above the face image at +2, so the frame border overlaps
		// the picture.
		PImg.transform.localScale = new Vector3(0.78f, 0.78f, 1.0f);
		// A supplied texture is shown as is. Without one, a stock face sprite is chosen from the
		// gender string.
		if (Data.Icon != null)
		{
			UITexture FaceImg = Util.CreateGameObject("Icon", PImg.gameObject).AddComponent<UITexture>();
			FaceImg.depth = mBaseDepth + 2;
			FaceImg.transform.localPosition = Vector3.zero;
			FaceImg.transform.localScale = Vector3.one;
			FaceImg.mainTexture = Data.Icon as Texture;
		}
		else
		{
			string FaceImgName = "200";
			// FB個人情報のGender情報から性別を導き出す。Male､Female以外は中立
			if(String.Compare("male", Data.Gender, StringComparison.OrdinalIgnoreCase) == 0)
			{
				FaceImgName = "175";
			}
			else if(String.Compare("female", Data.Gender, StringComparison.OrdinalIgnoreCase) == 0)
			{
				FaceImgName = "199";
			}
			
			UISprite FaceImg = Util.CreateSprite("Icon", PImg.gameObject, atlas);
			Util.SetSpriteInfo(FaceImg, FaceImgName, mBaseDepth + 2, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		}

		//--------------------------------------------------------------------------
		// 線
		UISprite Line = Util.CreateSprite("Line", PData.gameObject, atlas);
		Util.SetSpriteInfo(Line, "171", mBaseDepth + 3, new Vector3(0.0f, -05.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
		Line.SetDimensions(465, 10);

		//---------------------------------------------------------------------------
		// 相棒表示
		int partner_id = Data.PartnerID;
		// A PartnerID at or beyond the companion count falls back to entry 0. For example, with 5
		// companions, ID 7 becomes 0 while ID 4 is kept. The same index then picks the atlas, icon
		// name and partner name.
		if(mGame.mCompanionData.Count <= Data.PartnerID)
		{
			partner_id = 0;
		}

		JALTAROImage PartnerAtlas = SDGraphics.LoadImage(Res.GetCompanionAtrasType(partner_id));
		
		UISprite partner = Util.CreateSprite("Partner", PData.gameObject, PartnerAtlas);
		Util.SetSpriteInfo(partner, mGame.mCompanionData[partner_id].iconName, mBaseDepth + 2, new Vector3(-170.0f, -50.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
		partner.transform.localScale = new Vector3(0.6f, 0.6f, 1.0f);
		UISprite selected = Util.CreateSprite("Selected", partner.gameObject, atlasUI);
		Util.SetSpriteInfo(selected, "14", mBaseDepth + 2, new Vector3(0.0f, -55.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
		UILabel partnerNane = Util.CreateLabel( "TotalScore", PData.gameObject, font);
		Util.SetLabelInfo(partnerNane, mGame.mCompanionData[partner_id].name, mBaseDepth + 2, new Vector3(46.0f,-56.0f,0.0f), 28, 0, 0, UIWidget.Pivot.Center);
		partnerNane.color = Def.DEFAULT_MESSAGE_COLOR;
		partnerNane.overflowMethod = UILabel.Overflow.ShrinkContent;
		partnerNane.SetDimensions(330, 40);

		//---------------------------------------------------------------------------
		// プレイ情報
		UISprite board = CreateBoard(gameObject, atlas, font, "PlayData", "Profile_PlayDataTitle", new Vector3(0.0f, -330.0f, 0.0f), mBaseDepth + 1, 110);
		// A running y position, passed by reference to each PlayDataLabel so that the rows can
		// stack downward from -5.
		float localY = -5.0f;
		new PlayDataLabel(board.gameObject, font, "ComboNum", "Profile_ComboNum", "Profile_ComboNumFormat", Data.MaxCombo, 999, 0, ref localY, 27.0f, mBaseDepth + 2, Def.DEFAULT_MESSAGE_COLOR);
		new PlayDataLabel(board.gameObject, font, "HighScore", "Profile_HighScore", "Profile_HighScoreFormat", Data.MaxScore, 999, 0, ref localY, 27.0f, mBaseDepth + 2, Def.DEFAULT_MESSAGE_COLOR);

		//---------------------------------------------------------------------------
		// ブランクボックス
		UISprite BlankBoard = Util.CreateSprite("BlankBox", gameObject, atlas);
		Util.SetSpriteInfo(BlankBoard, "330", mBaseDepth + 1, new Vector3(0.0f, -515.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
		BlankBoard.type = UIBasicSprite.Type.Sliced;
		BlankBoard.SetDimensions(510, 240);

		UISprite CommingSoon = Util.CreateSprite("CommingSoon", BlankBoard.gameObject, atlas);
		Util.SetSpriteInfo(CommingSoon, "331", mBaseDepth + 2, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
	}

	/// <summary>
	/// Creates a sliced 520-wide board of the given height with a localized title 30 units below
	/// its top edge. With the default height of 165, the title sits at 52.5.
	/// </summary>
	private UISprite CreateBoard(GameObject parent, JALTAROImage atlas, UIFont font, string ObjName, string LocName, Vector3 pos, int depth, int height = 165)
	{
		UISprite obj = Util.CreateSprite(ObjName, parent, atlas);
		Util.SetSpriteInfo(obj, "149", depth, pos, Vector3.one, false, UIWidget.Pivot.Center);
		obj.type = UIBasicSprite.Type.Sliced;
		obj.SetDimensions(520, height);

		UILabel title = Util.CreateLabel("Title", obj.gameObject, font);
		Util.SetLabelInfo(title, Localization.Get(LocName), depth + 1, new Vector3(0.0f, height / 2.0f - 30.0f, 0.0f), 26, 0, 0, UIWidget.Pivot.Center);
		title.overflowMethod = UILabel.Overflow.ShrinkContent;
		title.color = Def.DEFAULT_MESSAGE_COLOR;
		title.SetDimensions(450, 30);

		return obj;
	}

	/// <summary>
	/// Places a localized title at x -235 (left-pivoted) and a formatted score at x +235
	/// (right-pivoted) on the same row. It then moves posY down by one pitch, so repeated calls
	/// stack rows; for example, -5 with a pitch of 27 becomes -32.
	/// </summary>
	private void CreateLabel(GameObject parent, UIFont font, string TitleObjName, string TitleLocName, string ScoreObjName, string ScoreLocName, long Score1, ref float posY, float pitchY, int depth)
	{
		UILabel lLabel = Util.CreateLabel(TitleObjName, parent, font);
		Util.SetLabelInfo(lLabel, Localization.Get(TitleLocName), depth, new Vector3(-235.0f, posY, 0.0f), 22, 0, 0, UIWidget.Pivot.Left);
		lLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		lLabel.color = Def.DEFAULT_MESSAGE_COLOR;
		// The row height is the pitch truncated to an int, so a 27.5 pitch gives 27-high labels.
		lLabel.SetDimensions(170, (int)pitchY);

		UILabel rLabel = Util.CreateLabel(ScoreObjName, parent, font);
		Util.SetLabelInfo(rLabel, string.Format(Localization.Get(ScoreLocName), Score1), depth, new Vector3(235.0f, posY, 0.0f), 22, 0, 0, UIWidget.Pivot.Right);
		rLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		rLabel.color = Def.DEFAULT_MESSAGE_COLOR;
		rLabel.SetDimensions(300, (int)pitchY);

		posY -= pitchY;
	}

	////////////////////////////////////////
	// 消滅時
	public override void OnCloseFinished()
	{
		// 閉じた時のコールバック呼び出し
		if (mCloseDialogCallback != null)
		{
			// The callback runs before Destroy, while this dialog's object still exists.
			mCloseDialogCallback();
		}
		
		Destroy(gameObject);
	}

	//-------------------------------------------------
	// Back Key
	public override void OnBackKeyPress()
	{
		// The back key takes the same path as the cancel button, including the busy and state
		// checks.
		OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		// Input is ignored while the dialog is busy, which GetBusy reports.
		if (GetBusy())
		{
			return;
		}

		// メインの状態以外は何もしない
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
	
		PlaySE(Res.SOUND_INDEX.SE_NEGATIVE);
		Close();
	}

	public void OnPostButtonPushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}

		// メインの状態以外は何もしない
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		// The post dialog is created under this dialog's parent, as a sibling rather than a child.
		GameObject parent = gameObject.transform.parent.gameObject;

		// 投稿ダイアログを表示
		mPostDialog = Util.CreateGameObject("PostDialog", parent).AddComponent<PostDialog>();
		mPostDialog.SetClosedCallback(OnPostDialogClosed);
		// The base depth is raised by 70 so the post dialog draws above every layer of this one,
		// whose widgets use offsets of only a few steps.
		mPostDialog.SetBaseDepth(mBaseDepth + 70);
		
		mPostDialog.PostType = PostDialog.POST_TYPE.CHARLIE00;
		
		// WAIT blocks both handlers until OnPostDialogClosed switches back to MAIN.
		mState.Reset(STATE.WAIT, true);
	}

	void OnPostDialogClosed()
	{
		// The post dialog's object is destroyed here, and the field is cleared so that a later
		// post can create a new one.
		Destroy(mPostDialog.gameObject);
		mPostDialog = null;
		mState.Change(STATE.MAIN);
	}

	void PlaySE(Res.SOUND_INDEX index, Res.SE_CHANNEL cannel = Res.SE_CHANNEL.AUTO, float vol = 1.0f)
	{
		// The channel enum is passed to the sound player as an int. By default it uses the AUTO
		// channel at full volume.
		mGame.Sound.PlaySe(index, (int)cannel, vol);
	}
}
