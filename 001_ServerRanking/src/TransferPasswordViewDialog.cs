/*
 * Displays the player's transfer password on a board, together with a title, a description and an
 * expiry period line, and offers a single negative button. Init must run before BuildDialog,
 * because the layout reads mTitle, mDesc, mPassword and mPeriod. The button handlers record a
 * SELECT_ITEM and close, and OnCloseFinished passes it to the callback before destroying the
 * object. The back key behaves like the negative button.
 */
using System;
using UnityEngine;

public class TransferPasswordViewDialog : DialogBase
{
	/// <summary>
	/// Receives the button choice once the dialog has finished closing.
	/// </summary>
	public delegate void OnDialogClosed(SELECT_ITEM i);
	public enum SELECT_ITEM
	{
		POSITIVE,
		NEGATIVE
	}
	// Depth offsets of this dialog's parts.
	private enum eTransferInputPassword_DepthAdd { eDepthAdd_InputBord = 1, eDepthAdd_Exp, eDepthAdd_Chara }

	// 表示.
	private TransferPasswordViewDialog.SELECT_ITEM mSelectItem;
	/// <summary>
	/// Set by Init or SetClosedCallback; whichever call runs last wins.
	/// </summary>
	private TransferPasswordViewDialog.OnDialogClosed mCallback;
	private string mTitle;
	private string mDesc;
	private string mPassword;
	private string mPeriod;

	//ダイアログの初期化.
	public override void Start()
	{
		base.Start();
	}

	//ダイアログの派生クラスのUpdate
	public override void Update()
	{
		base.Update();
	}

	//========================================================
	//コールバックで使うデータを保持
	public void Init(string  title, string desc, string password, string period,TransferPasswordViewDialog.OnDialogClosed callback)
	{
		mTitle    = title;
		mDesc     = desc;
		mPassword = password;
		mPeriod   = period;
		mCallback = callback;
	}

	//========================================================
	//ダイアログのレイアウト作成
	public override void BuildDialog()
	{
		// The frame is initialised with mTitle, so Init must already have been called.
		base.BuildDialog();
		// 画像をロードしておく
		JALTAROImage commonHudAtlas        = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage localizeHudAtlas      = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont   atlasFont             = SDGraphics.LoadFont();

		// ダイアログフレーム初期化
		base.InitDialogFrame(DIALOG_SIZE.LARGE,
							DIALOG_STYLE.TITLED,
							mTitle,
							0.0f,
							Def.DEFAULT_MESSAGE_COLOR_H);
		// パスワード表示ボード
		CreateBoard(base.gameObject, commonHudAtlas, atlasFont, 
		            "PasswordBoard", Localization.Get("Transfer_PasswordViewBoard_Subject"), 
		            Localization.Get("Transfer_PasswordViewBoard_Speadk"), new Vector3(0.0f, -280.0f, 0.0f), mBaseDepth + (int)eTransferInputPassword_DepthAdd.eDepthAdd_InputBord);

		// 説明.
		CreateDesc (base.gameObject, atlasFont, 
		            mDesc, new Vector3(0.0f, -411.0f, 0.0f), mBaseDepth + (int)eTransferInputPassword_DepthAdd.eDepthAdd_InputBord);

		float padPosY = -505;

		// いいえボタン
		UIImageButton negativeButton = Util.CreateJellyImageButton("ButtonNegative", base.gameObject, localizeHudAtlas);
		// mBaseDepth+4 matches the description label (base+1 plus eDepthAdd_Chara 3), so the
		// button draws above the board at base+1 and its labels at base+3.
		Util.SetImageButtonInfo(negativeButton,
								"7",
								"7",
								"7",
								mBaseDepth + 4,
								new Vector3(0.0f, padPosY, 0.0f),
								Vector3.one);
		Util.AddImageButtonMessage(negativeButton, base.gameObject, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);

		// フィルタ用
		JALTAROImage fadeAtlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UISprite fillter = Util.CreateSprite("Filter", base.gameObject, fadeAtlas);
		Util.SetSpriteInfo(
			fillter, 
			"2",
			mBaseDepth,
			Vector3.zero,
			Vector3.one,
			false,
			UIWidget.Pivot.Center
		);
		fillter.type = UIBasicSprite.Type.Sliced;
		fillter.SetDimensions(3000, 3000);
		// Alpha is (255*0.01)/255 = 0.01, so the filter is almost invisible but its collider still
		// blocks touches behind the dialog.
		fillter.color = new Color(
			(0.0f/255.0f), 
			(0.0f/255.0f), 
			(0.0f/255.0f), 
			(255.0f * 0.01f)/255.0f
		);
		NGUITools.AddWidgetCollider(fillter.gameObject);
	}//BuildDialog()


	//ボード作成
	private void CreateBoard(GameObject parent, JALTAROImage atlas, UIFont font, string ObjName, string LocName, string Speak, Vector3 pos, int depth)
	{
		// A 500x165 sliced board. Its labels sit at depth+2 (eDepthAdd_Exp), above the board,
		// while the character and balloon share the board's depth.
		UISprite board	= Util.CreateSprite   ( ObjName,    parent, atlas);
		Util.SetSpriteInfo (board, "149", depth, pos, Vector3.one, false);
		board.type = UIBasicSprite.Type.Sliced;
		board.SetDimensions(500, 165);

		// 説明.
		UILabel desc = Util.CreateLabel("Title", board.gameObject, font);
		Util.SetLabelInfo(
			desc,
			Localization.Get(LocName),
			depth + (int)eTransferInputPassword_DepthAdd.eDepthAdd_Exp,
			new Vector3(0.0f, 55.0f, 0.0f),
			26,
			0,
			0,
			UIWidget.Pivot.Center
		);
		desc.overflowMethod = UILabel.Overflow.ShrinkContent;
		desc.color = Def.DEFAULT_MESSAGE_COLOR;
		desc.SetDimensions(450, 30);

		// パスワード.
		UILabel password = Util.CreateLabel("Password", board.gameObject, font);
		// mPassword is shown as given in red, shrinking to fit 500x40 if it is long.
		Util.SetLabelInfo(
			password,
			mPassword,
			depth + (int)eTransferInputPassword_DepthAdd.eDepthAdd_Exp,
			new Vector3(0.0f, -6.0f, 0.0f),
			26,
			0,
			0,
			UIWidget.Pivot.Center
		);
		password.overflowMethod = UILabel.Overflow.ShrinkContent;
		password.color = Color.red;
		password.SetDimensions(500, 40);
        
		// 発効期間.
		UILabel period = Util.CreateLabel("Period", board.gameObject, font);
		// mPeriod is inserted as {0} of the localized period text.
		Util.SetLabelInfo(
			period,
			string.Format(Localization.Get("Transfer_PasswordViewBoard_Period"), mPeriod),
			depth + (int)eTransferInputPassword_DepthAdd.eDepthAdd_Exp,
			new Vector3(0.0f, -50.0f, 0.0f),
			16,
			0,
			0,
			UIWidget.Pivot.Center
		);
		period.overflowMethod = UILabel.Overflow.ShrinkContent;
		period.color = Def.DEFAULT_MESSAGE_COLOR;
		period.SetDimensions(500, 100);

		// 立絵.
		UISprite chara = Util.CreateSprite("Charlie", board.gameObject,atlas);
		Util.SetSpriteInfo(
			chara,
			"110",
			depth,
			new Vector3(-170.0f, 148.0f, 0.0f),
			Vector3.one,
			false
		);
		// ふきだし.
		UISprite frame = Util.CreateSprite("Balloon", board.gameObject, atlas);
		Util.SetSpriteInfo(
			frame,
			"186",
			depth,
			new Vector3(70.0f, 155.0f, 0.0f),
			new Vector3(1.0f, 0.75f, 1.0f),
			false
		);
		// 説明.
		UILabel speak = Util.CreateLabel("Speak", frame.gameObject, font);
		// The speech label is a child of the balloon, so the balloon's (1, 0.75) scale also
		// applies to it.
		Util.SetLabelInfo(speak, Speak, depth + (int)eTransferInputPassword_DepthAdd.eDepthAdd_Exp, new Vector3 (14.0f, 0.0f, 0.0f), 18, 0, 0, UIWidget.Pivot.Center);
		speak.overflowMethod = UILabel.Overflow.ShrinkContent;
		speak.color = Def.DEFAULT_MESSAGE_COLOR;
		speak.SetDimensions(290, 75);
	}//CreateBoard()


	//説明
	private void CreateDesc(GameObject parent, UIFont font, string desc, Vector3 pos, int depth)
	{
		// 説明.
		UILabel speak = Util.CreateLabel("Speak", parent, font);
		// Placed at depth+3 (eDepthAdd_Chara) over the given depth; with the caller's base+1, it
		// lands at mBaseDepth+4.
		Util.SetLabelInfo(speak, desc, depth + (int)eTransferInputPassword_DepthAdd.eDepthAdd_Chara, pos, 18, 0, 0, UIWidget.Pivot.Center);
		speak.overflowMethod = UILabel.Overflow.ShrinkContent;
		speak.color = Def.DEFAULT_MESSAGE_COLOR;
		speak.SetDimensions(500, 100);
	}

	//ダイアログを開き終わった
	public override void OnOpenFinished()
	{
	}

	//ダイアログが閉じたときのコールバック関数.
	public override void OnCloseFinished()
	{
		// mSelectItem still holds its default, POSITIVE, if no handler set it before the dialog
		// closed.
		if(mCallback != null)
		{
			//値をコールバック
			mCallback(mSelectItem);
		}
		//ダイアログを破棄
		Destroy(this.gameObject);
	}

	//閉じるコール.
	public override void OnBackKeyPress()
	{
		// The back key takes the negative path, including the busy check and the negative sound.
		OnNegativePushed(null);
	}

	//はいボタンを押したとき.
	public void OnPositivePushed(GameObject go)
	{
		if(GetBusy() == true)
		{
			return;
		}
		//SE再生.
		Sound sound = mGame.Sound;
		sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);

		//値変更.
		mSelectItem = TransferPasswordViewDialog.SELECT_ITEM.POSITIVE;
		// mSelectItem is set before Close because OnCloseFinished reads it when it calls the
		// callback.
		Close();
	}

	//いいえボタンを押したとき.
	public void OnNegativePushed(GameObject go)
	{
		if(GetBusy() == true)
		{
			return;
		}
		//SE再生.
		Sound sound = mGame.Sound;
		sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);

		//値変更.
		mSelectItem = TransferPasswordViewDialog.SELECT_ITEM.NEGATIVE;
		// Same flow as the positive handler, but it records NEGATIVE.
		Close();
	}

	public void SetClosedCallback(TransferPasswordViewDialog.OnDialogClosed callback)
	{
		mCallback = callback;
	}
}
