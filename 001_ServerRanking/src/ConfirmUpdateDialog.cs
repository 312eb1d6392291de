/*
 * Builds two modal NGUI dialogs. ConfirmUpdateDialog extends ConfirmDialog. It lays out the
 * description and buttons from the inherited size and confirm style, then adds a text-and-link
 * pair that opens the URL given to InitInfoURL. DataConfirmDialog shows a data board for the style
 * passed to Init. When closing finishes, it reports POSITIVE or NEGATIVE to its callback and then
 * destroys itself. For BACK_UP_NEW, the negative button first opens a YES_NO ConfirmDialog, and
 * while that is open GetBusy keeps both buttons inert.
 */
using UnityEngine;

public class ConfirmUpdateDialog : ConfirmDialog {

	/// <summary>
	/// Empty until InitInfoURL is called; OnLinkPushed opens nothing while it is null or empty.
	/// </summary>
	private string m_info_url = string.Empty;

	public ConfirmUpdateDialog() {

	}

	/// <summary>
	/// Can be called before or after BuildDialog, as the URL is only read when the link is tapped.
	/// </summary>
	public void InitInfoURL(string url) {
		m_info_url = url;
	}

	/// <summary>
	/// Builds the frame, a full-screen dimming filter, the description, the buttons for
	/// mConfirmStyle and the link row; base.BuildDialog is not called here.
	/// </summary>
	public override void BuildDialog() {

		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont font = SDGraphics.LoadFont();

		InitDialogFrame(mDialogSize, DIALOG_STYLE.TITLED, mTitle, 0.0f, "61");

		// 最終ボタンのY位置
		float y = -110.0f;
		float desc_y = -220.0f;
		// Here y places the description label and desc_y places the buttons; both move down as the
		// frame grows, e.g. LARGE puts the text at -180 and the buttons at -490. A size outside
		// these four cases keeps the values set above.
		switch (mDialogSize) {
		case DIALOG_SIZE.SMALL:
			y = -65;
			desc_y = -130.0f;
			break;
		case DIALOG_SIZE.MEDIUM:
			y = -110;
			desc_y = -220.0f;
			break;
		case DIALOG_SIZE.LARGE:
			y = -180.0f;
			desc_y = -490.0f;
			break;
		case DIALOG_SIZE.XLARGE:
			y = -310;
			desc_y = -690.0f;
			break;
		}

		// 背景のフィルタ
		JALTAROImage filter = SDGraphics.LoadImage(Res.IMAGE.FADE);
		// A 3000 by 3000 sliced sprite at 35% black covers the screen at mBaseDepth, below every
		// other widget here at mBaseDepth + 4; its collider lets it catch taps aimed at what lies
		// beneath.
		UISprite sprite = Util.CreateSprite("Filter", gameObject, filter);
		Util.SetSpriteInfo(sprite, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		sprite.type = UIBasicSprite.Type.Sliced;
		sprite.SetDimensions(3000, 3000);
		sprite.color = new Color(0.0f, 0.0f, 0.0f, 0.35f);
		NGUITools.AddWidgetCollider(sprite.gameObject);

		// ダイアログテキスト
		UILabel description = Util.CreateLabel("Desc", gameObject, font);
		// When mDescriptionColor tests false, the text gets the shared label effect. Otherwise it
		// is wrapped in NGUI color markup and the label tint is set to white so the markup color
		// shows unchanged.
		if(!mDescriptionColor) {
			Util.SetLabelInfo(description, mDescription, mBaseDepth + 4, new Vector3(0, y, 0), 30, 0, 0, UIWidget.Pivot.Center);
			SetDialogLabelEffect(description);
		}
		else {
			string formatString = mDescription;
			// Each channel of DEFAULT_MESSAGE_COLOR is scaled to 0-255 and written as two hex
			// digits, e.g. r 1.0, g 0.5, b 0.0 gives [FF7F00]; the trailing [-] ends the color.
			formatString = string.Format("[{0:X2}{1:X2}{2:X2}]", (int)(Def.DEFAULT_MESSAGE_COLOR.r * 255), (int)(Def.DEFAULT_MESSAGE_COLOR.g * 255), (int)(Def.DEFAULT_MESSAGE_COLOR.b * 255)) + formatString + "[-]";
			Util.SetLabelInfo(description, formatString, mBaseDepth + 4, new Vector3(0, y, 0), 30, 0, 0, UIWidget.Pivot.Center);
			description.color = Color.white;
		}
		// Width and height follow the frame less 30 and 50; ResizeHeight then lets the height grow
		// with the text while the width stays fixed.
		description.SetDimensions((int)mDialogFrame.width - 30, (int)mDialogFrame.height - 50);
		description.overflowMethod = UILabel.Overflow.ResizeHeight;

		UIImageButton button = null;
		// OK_ONLY and CLOSE_ONLY get one centered positive button. Every other style gets a
		// positive button at x -130 and a negative one at x 130, differing only in sprite names.
		// The variable is reused, so it ends up holding the last button made.
		switch (mConfirmStyle) {
		case CONFIRM_DIALOG_STYLE.OK_ONLY:
		case CONFIRM_DIALOG_STYLE.CLOSE_ONLY:
			button = Util.CreateJellyImageButton("ButtonPositive", gameObject, atlas);
			string center = "8";
			if(mConfirmStyle == CONFIRM_DIALOG_STYLE.CLOSE_ONLY) {
				center = "7";
			}
			Util.SetImageButtonInfo(button, center, center, center, mBaseDepth + 4, new Vector3(0.0f, desc_y, 0), Vector3.one);
			Util.AddImageButtonMessage(button, gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			break;

		case CONFIRM_DIALOG_STYLE.RETRY_CLOSE:
			button = Util.CreateJellyImageButton("ButtonPositive", gameObject, atlas);
			Util.SetImageButtonInfo(button, "5", "5", "5", mBaseDepth + 4, new Vector3(-130.0f, desc_y, 0), Vector3.one);
			Util.AddImageButtonMessage(button, gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);

			button = Util.CreateJellyImageButton("ButtonNegative", gameObject, atlas);
			Util.SetImageButtonInfo(button, "7", "7", "7", mBaseDepth + 4, new Vector3(130.0f, desc_y, 0), Vector3.one);
			Util.AddImageButtonMessage(button, gameObject, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
			break;

		case CONFIRM_DIALOG_STYLE.CONFIRM_CLOSE:
			button = Util.CreateJellyImageButton("ButtonPositive", gameObject, atlas);
			Util.SetImageButtonInfo(button, "50", "50", "50", mBaseDepth + 4, new Vector3(-130.0f, desc_y, 0), Vector3.one);
			Util.AddImageButtonMessage(button, gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);

			button = Util.CreateJellyImageButton("ButtonNegative", gameObject, atlas);
			Util.SetImageButtonInfo(button, "7", "7", "7", mBaseDepth + 4, new Vector3(130.0f, desc_y, 0), Vector3.one);
			Util.AddImageButtonMessage(button, gameObject, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
			break;

		default:
			button = Util.CreateJellyImageButton("ButtonPositive", gameObject, atlas);
			Util.SetImageButtonInfo(button, "8", "8", "8", mBaseDepth + 4, new Vector3(-130.0f, desc_y, 0), Vector3.one);
			Util.AddImageButtonMessage(button, gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);

			button = Util.CreateJellyImageButton("ButtonNegative", gameObject, atlas);
			Util.SetImageButtonInfo(button, "9", "9", "9", mBaseDepth + 4, new Vector3(130.0f, desc_y, 0), Vector3.one);
			Util.AddImageButtonMessage(button, gameObject, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
			break;
		}

		//------------------------------

		UILabel label0 = Util.CreateLabel("LinkDesc", gameObject, font);
		// Both link labels start centered; their x is set only after both exist, since each
		// position needs the other label's size.
		Util.SetLabelInfo(label0, Localization.Get("UpdateVersion_Info_Desc"), mBaseDepth + 4, new Vector3(0, -315, 0), 20, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(label0);

		UILabel label1 = Util.CreateLabel("Link", gameObject, font);
		string formatString1 = Localization.Get("UpdateVersion_Info_Link");
		// Unlike label0, this label is built with a collider and gets a JellyLabelButton, so taps
		// on it reach OnLinkPushed.
		Util.SetLabelInfoWithColider(label1, formatString1, mBaseDepth + 4, new Vector3(0, -315, 0), 20, 0, 0, UIWidget.Pivot.Center, 40, 30);
		label1.gameObject.AddComponent<JellyLabelButton>();
		label1.color = Color.white;
		Util.AddLabelButtonMessage(label1, gameObject, "OnLinkPushed", UIButtonMessage.Trigger.OnClick);

		// Each label shifts from center by half the other's width plus 4, which leaves an 8-unit
		// gap and keeps the pair centered. For example, widths 200 and 100 put label0 at -54
		// (spanning -154 to 46) and label1 at 104 (54 to 154).
		label0.gameObject.transform.localPosition = new Vector3(-(label1.localSize.x / 2.0f) - 4.0f, -310, 0);
		label1.gameObject.transform.localPosition = new Vector3((label0.localSize.x / 2.0f) + 4.0f, -310, 0);
	}

	public void OnLinkPushed(GameObject go) {
		// Taps are ignored while the dialog is busy, and nothing opens without a URL.
		if(GetBusy() == false) {
			if( !string.IsNullOrEmpty(m_info_url) ) {
				Application.OpenURL(m_info_url);
			}
		}
	}
}


// 起動時データ確認ダイアログ
public class DataConfirmDialog : DialogBase
{
	/// <summary>
	/// Chooses the title, board texts and negative button sprite in BuildDialog, and whether the
	/// negative button asks again in OnNegativePushed.
	/// </summary>
	public enum STYLE
	{
		NONE,
		BACK_UP_NEW,
		HAND_OFF,
		BACK_UP_CONTINUE
	}
	public enum SELECT_ITEM
	{
		POSITIVE = 0,
		NEGATIVE,
		/// <summary>
		/// YES is an alias of POSITIVE, so both have the value 0.
		/// </summary>
		YES = POSITIVE
	}
	public delegate void OnDialogClosed(SELECT_ITEM i);

	private STYLE				mStyle = STYLE.NONE;
	/// <summary>
	/// Stays POSITIVE unless a negative path changes it, so that is what the callback receives by
	/// default.
	/// </summary>
	private SELECT_ITEM			mSelectItem = SELECT_ITEM.POSITIVE;
	private Player				mData;
	private OnDialogClosed		mCallback = null;
	/// <summary>
	/// Non-null only while the nested new-game confirmation is open; GetBusy reads it to block the
	/// buttons.
	/// </summary>
	private ConfirmDialog		mConfirmDialog = null;

	//---------------------------------------------
	// コンストラクタ
	public DataConfirmDialog()
	{
	}

	//---------------------------------------------
	// MonoBehaviourオーバーライド関数
	
	// 初期化
	public override void Start()
	{
		base.Start();
	}

	// 更新
	public override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Must run before BuildDialog, because CreateBoard reads mData for every style but NONE. The
	/// callback given here can be replaced later by SetClosedCallback.
	/// </summary>
	public void Init(Player data, STYLE style, OnDialogClosed callback)
	{
		mData = data;
		mStyle = style;
		mCallback = callback;
	}

	//---------------------------------------------
	// オーバーライド用関数

	// ダイアログ内初期化
	public override void BuildDialog()
	{
		base.BuildDialog();

		// 必要データロード
		JALTAROImage hudAtlas = SDGraphics.LoadImage( Res.IMAGE.HUD );
		JALTAROImage locHudAtlas = SDGraphics.LoadImage( Res.IMAGE.LOCALIZEHUD );
		UIFont font = SDGraphics.LoadFont();

		// ダイアログフレーム初期化
		switch( mStyle )
		{
		// NONE shows a fixed title with no board or description.
		case STYLE.NONE:
			InitDialogFrame( DIALOG_SIZE.LARGE, DIALOG_STYLE.TITLED, "NONE", 0.0f, "61" );
			break;
		case STYLE.BACK_UP_NEW:
			InitDialogFrame( DIALOG_SIZE.LARGE, DIALOG_STYLE.TITLED, Localization.Get( "BackupCheck_Title" ), 0.0f, "61" );
			CreateBoard(gameObject,hudAtlas,font,"BackupDataBoard",Localization.Get( "BackupCheck_Subject" ),Localization.Get( "BackupCheck_Speak" ),new Vector3(0,-280,0),mBaseDepth + 1);
			CreateDesc(gameObject,font,Localization.Get( "BackupCheck_Desc" ),new Vector3(0, -415, 0),mBaseDepth + 1);
			break;
		case STYLE.BACK_UP_CONTINUE:
			InitDialogFrame( DIALOG_SIZE.LARGE, DIALOG_STYLE.TITLED, Localization.Get( "BackupCheck_Title" ), 0.0f, "61" );
			CreateBoard(gameObject,hudAtlas,font,"BackupDataBoard",Localization.Get( "BackupCheck_Subject" ),Localization.Get( "BackupCheck_Speak_Continue" ),new Vector3(0,-280,0),mBaseDepth + 1);
			CreateDesc(gameObject,font,Localization.Get( "BackupCheck_Desc" ),new Vector3(0, -415, 0),mBaseDepth + 1);
			break;
		case STYLE.HAND_OFF:
			InitDialogFrame( DIALOG_SIZE.LARGE, DIALOG_STYLE.TITLED, Localization.Get( "HandoffCheck_Title" ), 0.0f, "61" );
			CreateBoard(gameObject,hudAtlas,font,"HandOffDataBoard",Localization.Get( "HandoffCheck_Subject" ),Localization.Get( "HandoffCheck_Speak" ),new Vector3(0,-280,0),mBaseDepth + 1);
			CreateDesc(gameObject,font,Localization.Get( "HandoffCheck_Desc" ),new Vector3(0, -415, 0),mBaseDepth + 1);
			break;
		}

		// 最終ボタンのY位置
		float y = -505.0f;
		
		// Both buttons share y -505, at x -130 and 130, below the description at -415.
		UIImageButton button = Util.CreateJellyImageButton("ButtonPositive", gameObject, locHudAtlas);
		Util.SetImageButtonInfo(button, "8", "8", "8", mBaseDepth + 4, new Vector3(-130, y, 0), Vector3.one);
		Util.AddImageButtonMessage(button, gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
		
		button = Util.CreateJellyImageButton("ButtonNegative", gameObject, locHudAtlas);
		string NegativeButtonImgName = "9";
		// Only BACK_UP_NEW uses a different negative sprite; default falls into the first branch.
		switch ( mStyle )
		{
		case STYLE.NONE:
		case STYLE.HAND_OFF:
		case STYLE.BACK_UP_CONTINUE:
		default:
			NegativeButtonImgName = "9";
			break;
		case STYLE.BACK_UP_NEW:
			NegativeButtonImgName = "71";
			break;
		}
		Util.SetImageButtonInfo(button, NegativeButtonImgName, NegativeButtonImgName, NegativeButtonImgName, mBaseDepth + 4, new Vector3(130, y, 0), Vector3.one);
		Util.AddImageButtonMessage(button, gameObject, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);

		// 背景のフィルタ
		JALTAROImage filter = SDGraphics.LoadImage(Res.IMAGE.FADE);
		// The filter is created last but sits at mBaseDepth, under the buttons at mBaseDepth + 4,
		// so creation order does not decide what draws on top.
		UISprite sprite = Util.CreateSprite("Filter", gameObject, filter);
		Util.SetSpriteInfo(sprite, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		sprite.type = UIBasicSprite.Type.Sliced;
		sprite.SetDimensions(3000, 3000);
		sprite.color = new Color(0.0f,0.0f,0.0f,0.35f);
		NGUITools.AddWidgetCollider(sprite.gameObject);
	}

	/// <summary>
	/// Builds a 500 by 165 sliced back sprite at pos holding a title, four stat rows, a character
	/// icon and a speech balloon; the children are placed relative to the back sprite.
	/// </summary>
	private void CreateBoard(GameObject parent ,JALTAROImage atlas,UIFont font,string ObjName,string LocName ,string Speak ,Vector3 pos ,int depth)
	{
		UISprite speakBack = Util.CreateSprite(ObjName, parent, atlas);
		Util.SetSpriteInfo(speakBack,"149",depth,pos,Vector3.one,false,UIWidget.Pivot.Center);
		speakBack.type = UIBasicSprite.Type.Sliced;
		speakBack.SetDimensions(500,165);

		UILabel title = Util.CreateLabel("Title",speakBack.gameObject,font);
		Util.SetLabelInfo(title,LocName,depth+1,new Vector3(0, 55, 0),26,0,0,UIWidget.Pivot.Center);
		title.overflowMethod = UILabel.Overflow.ShrinkContent;
		title.color = Def.DEFAULT_MESSAGE_COLOR;
		title.SetDimensions(450,30);

		// Passed by ref to each of the four PlayDataLabel calls, so every call can move the
		// position the next row starts from.
		float UpPos = 22;

		new PlayDataLabel(speakBack.gameObject,font,"Level",
						          "DataCheck_LevelTitle",
						       "DataCheck_LevelFormat",
						  (long)mData.PlayableMaxLevel,
						          999,
						            0,
						       ref UpPos,28,
						       mBaseDepth + 2,
						       Def.DEFAULT_MESSAGE_COLOR);
		new PlayDataLabel(speakBack.gameObject,font,"Star",
						          "DataCheck_StarTitle",
						       "DataCheck_StarFormat",
						  (long)mData.GetRankingTotalStar(),
						              0,
						              0,
						       ref UpPos,28,
						       mBaseDepth + 2,
						       Def.DEFAULT_MESSAGE_COLOR);
		// The play count is the sum of wins and losses.
		new PlayDataLabel(speakBack.gameObject,font,"Count",
							      "DataCheck_CountTitle",
						       "DataCheck_CountFormat",
						              mData.TotalWin + 
						              mData.TotalLose,
						               0,
						               0,
						       ref UpPos,28,
						       mBaseDepth + 2,
						       Def.DEFAULT_MESSAGE_COLOR);

		// Splits the total into hours, minutes and seconds by integer division. For example, 3725
		// gives 1 hour, remainder 125, then 2 minutes with 5 left in TotalPlayTime. The int cast
		// drops any fraction first.
		int TotalPlayTime = (int)mData.TotalPlayTime;
		int TotalPlayTimeH = TotalPlayTime / (60 * 60);
		TotalPlayTime %= (60 * 60);
		int TotalPlayTimeM = TotalPlayTime / (60);
		TotalPlayTime %= 60;
		new PlayDataLabel(speakBack.gameObject,font,"Time",
						              "DataCheck_TimeTitle",
						           "DataCheck_TimeFormat",
						  (long)TotalPlayTimeH,
						  (long)TotalPlayTimeM,
						  (long)TotalPlayTime,
						          ref UpPos, 28,
						           mBaseDepth + 2,
						           Def.DEFAULT_MESSAGE_COLOR);

		UISprite char_icon = Util.CreateSprite("Charlie", speakBack.gameObject, atlas);
		Util.SetSpriteInfo(char_icon, "110", depth, new Vector3(-170, 148, 0), Vector3.one, false, UIWidget.Pivot.Center);
		
		UISprite baloon = Util.CreateSprite("Balloon", speakBack.gameObject, atlas);
		Util.SetSpriteInfo(baloon, "186", depth, new Vector3(70,155, 0), new Vector3(1.0f,0.75f,1.0f), false, UIWidget.Pivot.Center);
				
		// The speech text is a child of the balloon, so it inherits the balloon's 0.75 vertical
		// scale.
		UILabel speak = Util.CreateLabel("Speak", baloon.gameObject, font);
		Util.SetLabelInfo(speak, Speak,depth+1,new Vector3(14, 0, 0),18,0,0,UIWidget.Pivot.Center);
		speak.overflowMethod = UILabel.Overflow.ShrinkContent;
		speak.color = Def.DEFAULT_MESSAGE_COLOR;
		speak.SetDimensions(290,75);
	}

	/// <summary>
	/// ShrinkContent keeps long localized text inside the fixed 500 by 100 box by reducing its size
	/// instead of letting it overflow.
	/// </summary>
	private void CreateDesc(GameObject parent ,UIFont font ,string desc ,Vector3 pos ,int depth)
	{
		UILabel speak = Util.CreateLabel("Speak", parent, font);
		Util.SetLabelInfo(speak, desc, depth + 1, pos, 26, 0, 0, UIWidget.Pivot.Center);
		speak.overflowMethod = UILabel.Overflow.ShrinkContent;
		speak.color = Def.DEFAULT_MESSAGE_COLOR;
		speak.SetDimensions(500, 100);
	}

	// オープン完了時処理
	public override void OnOpenFinished()
	{
	}
	
	// クローズ完了時処理
	public override void OnCloseFinished()
	{
		// Runs after closing finishes, so the callback sees the final mSelectItem; the object is
		// destroyed after the callback returns.
		if (mCallback != null)
		{
			mCallback(mSelectItem);
		}
		Destroy(gameObject);
	}
	
	// 端末のBackキー押下時処理
	public override void OnBackKeyPress()
	{
	}

	//---------------------------------------------
	// コールバック関数
	
	public void OnPositivePushed(GameObject go)
	{
		// GetBusy also covers an open nested confirmation, so the button does nothing then.
		if( GetBusy() == false )
		{
			mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_POSITIVE, -1, 1.0f );
			mSelectItem = SELECT_ITEM.POSITIVE;
			Close();
		}
	}
	public void OnNegativePushed(GameObject go)
	{ 
		if( GetBusy() == false )
		{
			// For BACK_UP_NEW the choice is not final: a confirmation opens and this dialog stays
			// open until it is answered.
			if (mStyle == STYLE.BACK_UP_NEW) {
				mConfirmDialog = CreateConfirmNewGameDialog ();
			}
			else {
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1.0f);
				mSelectItem = SELECT_ITEM.NEGATIVE;
				Close();
			}
		}
	}
	
	//---------------------------------------------


	public void SetClosedCallback(DataConfirmDialog.OnDialogClosed callback)
	{
		mCallback = callback;
	}

	/// <summary>
	/// On YES this closes with NEGATIVE; any other answer only clears mConfirmDialog so the buttons
	/// respond again.
	/// </summary>
	private void OnConfirmDialogClosed( ConfirmDialog.SELECT_ITEM i )
	{
		mConfirmDialog = null;
		if (i == ConfirmDialog.SELECT_ITEM.YES) {
			mGame.Sound.PlaySe (Res.SOUND_INDEX.SE_NEGATIVE, -1, 1.0f);
			mSelectItem = SELECT_ITEM.NEGATIVE;
			Close ();
		}
	}

	public override bool GetBusy()
	{
		// True while the base reports busy or the nested confirmation is still open.
		return base.GetBusy() || mConfirmDialog != null;
	}

	private ConfirmDialog CreateConfirmNewGameDialog()
	{
		// The confirmation is created under this dialog's parent as a sibling, with its depth 10
		// above so it covers this dialog.
		ConfirmDialog d = Util.CreateGameObject ("ConfirmDialog", transform.parent.gameObject).AddComponent<ConfirmDialog> ();
		d.Init (Localization.Get ("BackupCheck_NewGame_Notice_Title"), Localization.Get ("BackupCheck_NewGame_Notice_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, DIALOG_SIZE.MEDIUM);
		d.SetBaseDepth (mBaseDepth + 10);
		// Clearing mConfirmDialog first unblocks the buttons; only YES closes this dialog,
		// reporting NEGATIVE.
		d.SetClosedCallback(delegate(ConfirmDialog.SELECT_ITEM i) {
			mConfirmDialog = null;
			if (i == ConfirmDialog.SELECT_ITEM.YES)
			{
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1.0f);
				mSelectItem = SELECT_ITEM.NEGATIVE;
				Close();
			}
		});
		return d;
	}
}
