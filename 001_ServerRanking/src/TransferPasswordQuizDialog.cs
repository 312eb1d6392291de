/*
 * Runs a quiz dialog that asks the player to type their support ID and transfer password, and
 * grants a gem reward when both match the values stored on the player. Create adds the component
 * and calls Init, which stores the root, the reward amount and the close callback; BuildDialog
 * then lays out the widgets. A small state machine moves from INIT to MAIN on the first non-busy
 * Update. Every button handler acts only in MAIN and switches to WAIT while a child dialog is
 * open, and that child's close callback usually puts it back to MAIN. The outcome is sent to the
 * server at most once through SendCram, either on a correct answer or on cancel.
 */
using System;
using UnityEngine;

public class TransferPasswordQuizDialog : DialogBase
{
	// ステート.
	private TransferPasswordQuizDialog.ANSWER_STATE mAnserState;
	public enum STATE
	{
		INIT = 0,
		MAIN,
		WAIT,
	}
	/// <summary>
	/// Starts in INIT. Handlers set WAIT to block other buttons while a child dialog is open, and
	/// child callbacks return it to MAIN.
	/// </summary>
	protected StatusManager<TransferPasswordQuizDialog.STATE> mState = 
		new StatusManager<STATE>(TransferPasswordQuizDialog.STATE.INIT);
	//.........................................................................

	// クラムメッセージ送信したか
	private bool mSentCram = false;

	/// <summary>
	/// The order of these values matters, because SendCram sends the int cast: NO_ANSWER 0, SUCCESS
	/// 1, MISS 2.
	/// </summary>
	private enum ANSWER_STATE
	{
		NO_ANSWER = 0,
		SUCCESS,
		MISS,
	}

	// ダイアログ用.
	private System.Action mClosedEvent = null;
	private GameObject mRoot = null;
	/// <summary>
	/// Used both as the {0} value in the description text and as the Quantity of the gift granted
	/// on a correct answer.
	/// </summary>
	private int mRewardGem = 0;
	//.........................................................................

	public static TransferPasswordQuizDialog Create(GameObject root, int rewardGem, System.Action CloseCallBack)
	{
		GameObject go = Util.CreateGameObject("TransferPasswordQuizDialog", root);
		TransferPasswordQuizDialog dialog = go.AddComponent<TransferPasswordQuizDialog>();
		// Init runs right after AddComponent, so the fields are set before the component's Start
		// and BuildDialog read them.
		dialog.Init(root, rewardGem, CloseCallBack);
		return dialog;
	}

	private void Init(GameObject root, int rewardGem, System.Action closedEvent)
	{
		mRoot             = root;
		mRewardGem        = rewardGem;
		mClosedEvent      = closedEvent;
	}

	public override void OnDestroy()
	{
		mClosedEvent = null;
		base.OnDestroy();
	}

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();

		// While the base reports busy, both the state transitions and mState.Update are skipped
		// for that frame.
		if (GetBusy())
		{
			return;
		}

		switch (mState.GetStatus())
		{
		case STATE.INIT:
			// The first non-busy frame moves to MAIN. Until then every button handler returns
			// early.
			mState.Reset(STATE.MAIN, true);
			break;

		case STATE.MAIN:
			break;

		case STATE.WAIT:
			break;
		}

		mState.Update();
	}

	public override void BuildDialog()
	{
		// コンテンツ用のイメージ.
		JALTAROImage commonAtlas       = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage buttonBoardAtlas  = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage titleAtlas        = SDGraphics.LoadImage(Res.IMAGE.LOCALIZETITLEUI);
		JALTAROImage helpButtonAtlas   = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		// フィルタ用.
		JALTAROImage fadeAtlas         = SDGraphics.LoadImage(Res.IMAGE.FADE);
		// フォント.
		UIFont atlasFont           = SDGraphics.LoadFont();

		// ダイアログの初期化.
		InitDialogFrame(DIALOG_SIZE.LARGE_TALL,
						TransferPasswordQuizDialog.DIALOG_STYLE.NONTITLED,
						string.Empty,
						(float)Def.DEFAULT_FONT_HEIGHT_TITLE,
						Def.DEFAULT_MESSAGE_COLOR_H);

		// 領域保護の生成.
		UISprite fillter = Util.CreateSprite("Filter", base.gameObject, fadeAtlas);
		// Full-screen dimmer: a 3000x3000 sliced sprite at the FILTER depth, black with alpha 0.65
		// ((255*0.65)/255). The widget collider makes touches around the dialog hit this sprite
		// instead of what lies behind it.
		Util.SetSpriteInfo(fillter,
							"2",
							mBaseDepth + (int)DEPTH_ADD_INDEX.FILTER,
							Vector3.zero,
							Vector3.one,
							false,
							UIWidget.Pivot.Center);
		fillter.type = UIBasicSprite.Type.Sliced;
		fillter.SetDimensions(3000, 3000);
		fillter.color = fillter.color = new Color(0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f, (255.0f * 0.65f)/255.0f);

		NGUITools.AddWidgetCollider(fillter.gameObject);

		// 背景の生成.
		UISprite bg = Util.CreateSprite("TitleBord", base.gameObject, titleAtlas);
		Util.SetSpriteInfo(bg,
							"30",
							mBaseDepth + (int)DEPTH_ADD_INDEX.TITLE_CONTENTS,
							new Vector3((float)(0), (float)(0), (float)(0)),
							Vector3.one,
							false,
							UIWidget.Pivot.Center);
		// Sliced on all sides, so the 540x80 size stretches the board without stretching its
		// edges.
		bg.type = UIBasicSprite.Type.Advanced;
		bg.centerType = UIBasicSprite.AdvancedType.Sliced;
		bg.leftType = UIBasicSprite.AdvancedType.Sliced;
		bg.topType = UIBasicSprite.AdvancedType.Sliced;
		bg.rightType = UIBasicSprite.AdvancedType.Sliced;
		bg.bottomType = UIBasicSprite.AdvancedType.Sliced;
		bg.SetDimensions(540, 80);

		// タイトルラベル.
		UILabel titileLabel = Util.CreateLabel("Title", base.gameObject, atlasFont);
		// Centred on the board at the same position, one depth above TITLE_CONTENTS so it draws
		// over it.
		Util.SetLabelInfo(titileLabel,
							Localization.Get("Transfer_Quiz_Campaign_Title"),
							mBaseDepth + (int)DEPTH_ADD_INDEX.TITLE_CONTENTS + 1,
							new Vector3(0.0f, (float)(0), 0.0f),
							28,
							0,
							0,
							UIWidget.Pivot.Center);
		titileLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		titileLabel.SetDimensions(440, 28);
		titileLabel.spacingX = (int)1;
		titileLabel.color = Color.white;

		// 説明ラベル.
		UILabel descLabel = Util.CreateLabel("Desc", base.gameObject, atlasFont);
		// The inner Format fills {0} of the localized text with mRewardGem; for example, a reward
		// of 50 puts "50" into the sentence.
		Util.SetLabelInfo(descLabel,
							string.Format(string.Format(Localization.Get("Transfer_Quiz_Campaign_Desc")
							                , mRewardGem), ""),
							mBaseDepth + (int)DEPTH_ADD_INDEX.DESC_CONTENTS,
							new Vector3(0.0f, -110.0f, 0.0f),
							24,
							0,
							0,
							UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(descLabel);
		descLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		descLabel.color = Color.white;
		descLabel.SetDimensions(510, 100);
		descLabel.spacingX = (int)1;
		descLabel.spacingY = (int)6;

		// 背景の生成.
		bg = Util.CreateSprite("InputBord", base.gameObject, titleAtlas);
		Util.SetSpriteInfo(bg,
							"31",
							mBaseDepth + (int)DEPTH_ADD_INDEX.INPUT_BOARD,
							new Vector3((float)(0), (float)(-323), (float)(0)),
							Vector3.one,
							false,
							UIWidget.Pivot.Center);
		bg.type = UIBasicSprite.Type.Advanced;
		bg.centerType = UIBasicSprite.AdvancedType.Sliced;
		bg.leftType = UIBasicSprite.AdvancedType.Sliced;
		bg.topType = UIBasicSprite.AdvancedType.Sliced;
		bg.rightType = UIBasicSprite.AdvancedType.Sliced;
		bg.bottomType = UIBasicSprite.AdvancedType.Sliced;
		bg.SetDimensions(600, 320);

		// 立絵.
		bg = Util.CreateSprite("Snoopy", base.gameObject, titleAtlas);
		// Character art shares the input board's y of -323 and sits 145 to the right, one depth
		// layer above the board.
		Util.SetSpriteInfo(bg,
							"32",
							mBaseDepth + (int)DEPTH_ADD_INDEX.INPUT_CONTENTS,
							new Vector3(145.0f, (float)(-323), (float)(0)),
							Vector3.one,
							false,
							UIWidget.Pivot.Center);

		// 説明ラベル.
		descLabel = Util.CreateLabel("InputDesc", base.gameObject, atlasFont);
		Util.SetLabelInfo(descLabel,
							Localization.Get("Transfer_Quiz_InputID_Desc"),
							mBaseDepth + (int)DEPTH_ADD_INDEX.INPUT_CONTENTS,
							new Vector3(-260.0f, (float)(-210), 0.0f),
							23,
							0,
							0,
							UIWidget.Pivot.TopLeft);
		DialogBase.SetDialogLabelEffect(descLabel);
		descLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		descLabel.SetDimensions(300, 140);
		descLabel.spacingX = (int)1;
		descLabel.spacingY = (int)6;

		// パスワード入力ボタン.
		UIImageButton imageButton = Util.CreateJellyImageButton("InputPasswordButton", base.gameObject, titleAtlas);
		Util.SetImageButtonInfo(imageButton,
							"33",
							"33",
							"33",
							mBaseDepth + (int)DEPTH_ADD_INDEX.INPUT_CONTENTS,
							new Vector3(-128.0f, -395.0f, 0.0f),
							Vector3.one);
		// The message names a method by string, so renaming OnInputPasswordPushed or the other
		// handlers breaks the button without any compile error.
		Util.AddImageButtonMessage(imageButton, base.gameObject, "OnInputPasswordPushed", UIButtonMessage.Trigger.OnClick);
		//.........................................................................

		// ヘルプ用の背景生成.
		bg = Util.CreateSprite("HelpBord", base.gameObject, commonAtlas);
		Util.SetSpriteInfo(bg,
							"389",
							mBaseDepth + (int)DEPTH_ADD_INDEX.HELP,
							new Vector3((float)(0), (float)(-560), (float)(0)),
							Vector3.one,
							false,
							UIWidget.Pivot.Center);
		bg.type = UIBasicSprite.Type.Advanced;
		bg.centerType = UIBasicSprite.AdvancedType.Sliced;
		bg.leftType = UIBasicSprite.AdvancedType.Sliced;
		bg.topType = UIBasicSprite.AdvancedType.Sliced;
		bg.rightType = UIBasicSprite.AdvancedType.Sliced;
		bg.bottomType = UIBasicSprite.AdvancedType.Sliced;
		bg.SetDimensions(500, 120);

		// 説明ラベル.
		descLabel = Util.CreateLabel("HelpDesc", base.gameObject, atlasFont);
		Util.SetLabelInfo(descLabel,
							Localization.Get("Transfer_Quiz_ConfirmID_Desc"),
							mBaseDepth + (int)DEPTH_ADD_INDEX.HELP_CONTENTS,
							new Vector3((float)(0), (float)(-545), (float)(0)),
							24,
							0,
							0,
							UIWidget.Pivot.Center);
		descLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		descLabel.SetDimensions(485, 24);
		descLabel.spacingX = (int)1;
		descLabel.color = Color.white;

		// パスワード表示ボタン.
		imageButton = Util.CreateJellyImageButton("ViewPasswordButton", base.gameObject, titleAtlas);
		Util.SetImageButtonInfo(imageButton,
							"34",
							"34",
							"34",
							mBaseDepth + (int)DEPTH_ADD_INDEX.HELP_CONTENTS,
							new Vector3(137.0f, -606.0f, 0.0f),
							Vector3.one);
		// Opens the transfer-code display flow through OnViewPasswordPushed.
		Util.AddImageButtonMessage(imageButton, base.gameObject, "OnViewPasswordPushed", UIButtonMessage.Trigger.OnClick);

		// ヘルプ用のボタン.
		imageButton = Util.CreateJellyImageButton("HelpButton", base.gameObject, helpButtonAtlas);
		Util.SetImageButtonInfo(imageButton,
								"81",
								"81",
								"81",
								mBaseDepth + (int)DEPTH_ADD_INDEX.HELP_CONTENTS,
								new Vector3(-197.0f, -606.0f, 0.0f),
								Vector3.one);
		Util.AddImageButtonMessage(imageButton, base.gameObject, "OnHelpPushed", UIButtonMessage.Trigger.OnClick);

		// キャンセルボタン.
		imageButton = Util.CreateJellyImageButton("CancelButton", base.gameObject, buttonBoardAtlas);
		Util.SetImageButtonInfo(imageButton,
								"7",
								"7",
								"7",
								mBaseDepth + (int)DEPTH_ADD_INDEX.BUTTON,
								new Vector3(0.0f, -735.0f, 0.0f),
								Vector3.one);
		Util.AddImageButtonMessage(imageButton, base.gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
	}

	//ダイアログを開き終わった
	public override void OnOpenFinished()
	{
	}

	//ダイアログが閉じたときのコールバック関数
	public override void OnCloseFinished()
	{
		// Runs the caller's callback first, then destroys this dialog's GameObject.
		if (mClosedEvent != null)
		{
			mClosedEvent(); // call delegates.
		}

		Destroy(this.gameObject);
	}

	public override void Close()
	{
		base.Close();
	}

	public override void OnBackKeyPress()
	{
		// Routes the back key through the cancel handler, so it gets the same busy and MAIN-state
		// guard.
		OnCancelPushed(null);
	}

	//キャンセルボタンを押したとき.
	public void OnCancelPushed(GameObject go)
	{
		// While a child dialog is open the state is WAIT, so cancel and the back key do nothing
		// here.
		if (GetBusy() || mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		Sound sound = mGame.Sound;
		sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);

		// クラム送信.
		SendCram();

		// SendCram has just run: it reports NO_ANSWER if nothing was submitted or MISS if the last
		// answer was wrong. It sends nothing if a success already sent.
		Close();
	}

	// パスワード入力開始.
	public void OnInputPasswordPushed(GameObject go)
	{
		if (GetBusy() || mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		// 入力ダイアログ.
		TransferPasswordInputDialog dialog = Util.CreateGameObject("TransferPasswordInputDialog", mRoot)
												.AddComponent<TransferPasswordInputDialog>();
		// The input dialog is created under mRoot and placed at the MADAL depth offset, so it
		// draws above this dialog.
		dialog.InitQuiz(mBaseDepth + (int)DEPTH_ADD_INDEX.MADAL);
		dialog.SetClosedCallback((TransferPasswordInputDialog.Result result) => {

			// Only a POSITIVE close is checked against the stored values. Any other close returns
			// the quiz to MAIN.
			if (result.mSelectItem == TransferPasswordInputDialog.SELECT_ITEM.POSITIVE)
			{
				// Correct answer: the gem gift is added locally with kind PASSWORD_QUIZ, the
				// answered flag is saved, SUCCESS is sent, and the reward dialog opens.
				if (IsMatchTransferID(result))
				{
					// 正解.
					// 報酬付与.
					GiftItem gift = new GiftItem();
					gift.FromName = Localization.Get("Transfer_Quiz_Reward_MailBox_Title");
					gift.GiftKind = GiftKind.MC;
					gift.Quantity = mRewardGem;
					mGame.AddGiftLocal(gift, Def.ITEM_GET_KIND.PASSWORD_QUIZ);

					mGame.mPlayer.IsAnsweredTransferQuiz = true;
					mGame.Save();

					// Must be set before SendCram below, because SendCram sends this field.
					mAnserState = ANSWER_STATE.SUCCESS;

					// 送信.
					SendCram();

					// 報酬ダイアログ.
					TransferPasswordQuizRewardDialog dialog2 = Util.CreateGameObject("RewardDialog", mRoot.gameObject)
																.AddComponent<TransferPasswordQuizRewardDialog>();
					// Closing the reward dialog closes the quiz itself; the state stays WAIT, so
					// the quiz buttons stay inactive until then.
					dialog2.Init(()=> {
						Close();
					});
					dialog2.SetBaseDepth(mBaseDepth + (int)DEPTH_ADD_INDEX.MADAL);
				}
				else
				{
					// 不正解の時.
					mAnserState = ANSWER_STATE.MISS;

					// 確認ダイアログ.
					ConfirmDialog dialog2 = Util.CreateGameObject("ConfirmDialog", mRoot.gameObject)
												.AddComponent<ConfirmDialog>();
					// A wrong answer records MISS but does not send it; the player can retry after
					// this confirm closes, and the state returns to MAIN.
					dialog2.Init(Localization.Get("Generic_Error_Title"),
								 Localization.Get("Transfer_Quiz_FailureID_Desc"),
								 ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY,
								 true);
					dialog2.SetModifySpacing(1, 3);
					dialog2.SetClosedCallback((ConfirmDialog.SELECT_ITEM item) => {

						// 戻す.
						mState.Change(STATE.MAIN);
					});
					dialog2.SetBaseDepth(mBaseDepth + (int)DEPTH_ADD_INDEX.MADAL);
				}
			}
			else
			{
				// 戻す.
				mState.Change(STATE.MAIN);
			}
		});

		// Set after the callback is wired; this blocks the other buttons until the callback
		// returns the state to MAIN.
		mState.Reset(STATE.WAIT, true);
	}

	// ID照合.
	private bool IsMatchTransferID(TransferPasswordInputDialog.Result result)
	{
		// The support ID must match exactly. The stored transfer code has hyphens and spaces
		// stripped before comparison, so a stored "ABCD-EFGH" matches a typed "ABCDEFGH". The
		// typed password is compared as given.
		if (string.Compare(mGame.mPlayer.SupportID, result.mSupportID) != 0) return false;

		string s2 = mGame.mPlayer.TransferCode.Replace("-", string.Empty).Replace(" ", string.Empty);
		if (string.Compare(s2, result.mPassword) != 0) return false;

		return true;
	}

	// パスワード表示.
	public void OnViewPasswordPushed(GameObject go)
	{
		if (GetBusy() || mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		// Shows the transfer code through TransferScreenFlow in DispCode mode; its finish callback
		// returns the quiz to MAIN.
		TransferScreenFlow.Create(
		this.gameObject,
		mRoot,
		global::TransferScreenFlow.ExecuteType.DispCode,
		() => {
			mState.Change(STATE.MAIN);
		},
		mBaseDepth + (int)DEPTH_ADD_INDEX.MADAL);

		mState.Reset(STATE.WAIT, true);
	}

	// ヘルプボタン.
	public void OnHelpPushed()
	{
		if (GetBusy() || mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		// Help text in a large close-only confirm with no title, at the MADAL depth offset;
		// closing it returns the state to MAIN.
		ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", mRoot.gameObject)
									.AddComponent<ConfirmDialog>();
		dialog.Init(string.Empty,
						Localization.Get("Transfer_Quiz_InfoID_Desc"),
						ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY,
						DialogBase.DIALOG_SIZE.LARGE,
						true);
		dialog.SetTitleEnable(false);
		dialog.SetModifySpacing(1, 3);
		dialog.SetFontsize(27);
		dialog.SetClosedCallback((ConfirmDialog.SELECT_ITEM item) => 
								 {
									mState.Change(STATE.MAIN);
								 });
		dialog.SetBaseDepth(mBaseDepth + (int)DEPTH_ADD_INDEX.MADAL);

		mState.Reset(STATE.WAIT, true);
	}

	// クラム送信.
	private void SendCram()
	{
		// The flag allows at most one send per dialog instance, so a cancel after a success adds
		// nothing.
		if (!mSentCram)
		{
			mSentCram = true;
			ServerCram.PassQuiz((int)mAnserState);
		}
	}
}
