/*
 * Shows a dialog for entering and saving the multiplayer nickname. Init supplies the event atlas
 * and tutorial flag that BuildDialog reads, so it has to run before the dialog is built.
 * BuildDialog creates the title, a dimming filter, a text input with a per-character filter, a
 * decide button and, outside the tutorial, a cancel button. OnPositivePushed cleans the input and
 * shows a ConfirmDialog for an NG word or a blank name; otherwise it saves the nickname, calls the
 * decide callback and closes. OnCloseFinished calls the closed callback only when no name was
 * decided, then destroys the dialog.
 */
using UnityEngine;

public class MPNickNameDialog : DialogBase
{
	public delegate void OnDialogClosed();

	// status --------------------------
	public enum STATE
	{
		MAIN,
		WAIT,
	};

	// 変数 -----------------------------
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

	/// <summary>
	/// Set to true only after a successful save. OnCloseFinished uses it to decide whether
	/// mCallback runs.
	/// </summary>
	private bool decide = false;
	private OnDialogClosed mCallback;
	private OnDialogClosed mDecideCallback;
	private UIInput mNameInput;
	private bool saveRequest = false;

	// GameObject
	private GameObject mObjectRoot;
	// Dialog
	private ConfirmDialog mConfirmDialog;
	private JALTAROImage eventAtlas;

	private bool IsTutorial = false;

	public void Init(JALTAROImage _eventAtlas, bool _isTutorial)
	{
		eventAtlas = _eventAtlas;
		this.IsTutorial = _isTutorial;
	}

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
		// While the dialog is busy, only the state machine advances, and the MAIN branch is
		// skipped.
		if (this.GetBusy()) {
			mState.Update();
			return;
		}

		switch (mState.GetStatus()) {
		case STATE.MAIN:
			if (saveRequest) {
				saveRequest = false;
				mGame.SavePlayerData();
			}
			break;
		case STATE.WAIT:
			break;
		}

		mState.Update();
	}

	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.MAPHUD);
		UIFont atlasF = SDGraphics.LoadFont();

		string titleStr = Localization.Get("MPNickNameDialog_Title");
		InitDialogFrame(DIALOG_SIZE.MEDIUM, DIALOG_STYLE.NONTITLED, titleStr, 0, "61");

		UISprite spr = Util.CreateSprite("TitleBoard", this.gameObject, atlas);
		Util.SetSpriteInfo(spr, "30", mBaseDepth + 2, Vector3.zero, Vector3.one, false);

		UILabel mLabel = Util.CreateLabel("Title", this.gameObject, atlasF);
		Util.SetLabelInfo(mLabel, "", mBaseDepth + 3, Vector3.zero, 38, 0, 0, UIWidget.Pivot.Center);
		Util.SetLabelText(mLabel, titleStr);
		SetDialogLabelEffect(mLabel);
		mLabel.color = Color.white;
		mLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		mLabel.SetDimensions(370, 38);

		// 背景を黒くする
		JALTAROImage atlasF2 = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UISprite mSpriteFilter = Util.CreateSprite("Filter", this.gameObject, atlasF2);
		Util.SetSpriteInfo(mSpriteFilter, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
		mSpriteFilter.type = UIBasicSprite.Type.Sliced;
		// A 3000x3000 translucent black sprite at the base depth dims the screen. Its collider
		// receives touches aimed at whatever lies behind the dialog.
		mSpriteFilter.SetDimensions(3000, 3000);
		mSpriteFilter.color = new Color(0f, 0f, 0f, 0.35f);          // 色を半透明にする。
		NGUITools.AddWidgetCollider(mSpriteFilter.gameObject);

		mObjectRoot = Util.CreateGameObject("Root", this.gameObject);

		// 説明文テキストの作成
		UILabel label2 = Util.CreateLabel("desc", mObjectRoot.gameObject, atlasF);
		Util.SetLabelInfo(label2, Localization.Get("MPNickNameDialog_Desc"), mBaseDepth + 2, new Vector3(0, -100, 0), 24, 0, 0, UIWidget.Pivot.Center);
		label2.color = Def.DEFAULT_MESSAGE_COLOR;
		label2.overflowMethod = UILabel.Overflow.ShrinkContent;
		label2.SetDimensions((int)this.mDialogFrame.width - 50, (int)50);

		// 文字入力
		UIInput nint = Util.CreateInput("Input", mObjectRoot.gameObject);
		Util.SetInputInfo(nint, atlasF, Color.white, 24, Constants.MAX_NICKNAME_NUM, eventAtlas, "115", mBaseDepth + 2, new Vector3(0, -150, 0), new Vector2(500, 70), new Vector3(0.85f, 0.85f, 1), UIWidget.Pivot.Center);
		Util.SetInputOnSubmit(nint, OnNameKeywordSubmit);

		Util.SetInputType(nint, UIInput.InputType.Standard, UIInput.KeyboardType.Default, UIInput.Validation.None);

		if (IsTutorial) {
			//テキトウな名前
			int rnd = Random.Range(1, 5 + 1);
			nint.value = Localization.Get("ME Random Nickname" + rnd);
		}
		else {
			nint.value = mGame.mPlayer.MPNickName;
		}

		// Returning char 0 rejects the typed character. Any character in one of the listed classes
		// is kept.
		nint.onValidate = delegate(string text, int charIndex, char addedChar) {
			bool accept = CharUtil.IsHiragana(addedChar)
				       || CharUtil.IsKatakana(addedChar)
				       || CharUtil.IsKanji(addedChar)
				       || CharUtil.IsNumber(addedChar)
				       || CharUtil.IsLatinLetter(addedChar)
				       || CharUtil.IsAsciiPrintable(addedChar);
		
			JALTAROLog.D(string.Format("input: {0}  [{1}]@{2}  accept={3}", addedChar, text, charIndex, accept));
			if (!accept) {
				return (char)0;
			}
			return addedChar;
		};

		mNameInput = nint;

		// 注意文
		UILabel label3 = Util.CreateLabel("tips", mObjectRoot.gameObject, atlasF);
		Util.SetLabelInfo(label3, Localization.Get("MPNickNameDialog_Ex"), mBaseDepth + 2, new Vector3(0, -200, 0), 14, 0, 0, UIWidget.Pivot.Top);
		label3.color = Def.DEFAULT_MESSAGE_COLOR;
		label3.overflowMethod = UILabel.Overflow.ShrinkContent;
		label3.SetDimensions((int)this.mDialogFrame.width - 50, (int)50);

		UIImageButton DecideButton = Util.CreateJellyImageButton("ButtonPositive", mObjectRoot.gameObject, eventAtlas);
		string sprName = "8";
		// The decide button sits 80 units above the bottom edge: y = -mDialogFrame.height + 80.
		Util.SetImageButtonInfo(DecideButton, sprName, sprName, sprName, mBaseDepth + 4, new Vector3(0, (-mDialogFrame.height) + 80, 0), Vector3.one);
		Util.AddImageButtonMessage(DecideButton, this.gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);

		if (!IsTutorial) {
			// The tutorial gets no cancel button, but the back key still reaches OnCancelPushed
			// through OnBackKeyPress.
			CreateCancelButton("OnCancelPushed");
		}
	}

	/**
	 * 入力で改行キー押下
	 */
	void OnNameKeywordSubmit()
	{
		// Pressing return only logs the name and unloads the NG word lists. Validation and saving
		// happen in OnPositivePushed.
		string mNewbieName = mNameInput.value;
		JALTAROLog.I("NAME SUBMIT: " + mNewbieName);
		GameMain.UnLoadNGWord();
		GameMain.UnLoadNGWordEN();
	}

	/**
	 * デシジョンボタンが押されたとき
	 */
	public void OnPositivePushed(GameObject go)
	{
		// Presses are ignored while an error dialog is open, until OnErrorDialogClosed clears the
		// reference.
		if (this.mConfirmDialog != null) {
			return;
		}
		if (!GetBusy()) {
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);
			string input = mNameInput.value;
			// 半角、全角記号を除く「!?&$_@」
			input = StringUtils.ReplaceIllegalInputString(input);

			// The NG check runs on the cleaned string, while the blank check below uses the raw
			// input with spaces removed: "   " becomes "" and shows the no-word error.
			if (StringUtils.CheckNGWord(input)) {
				// NGワードLIst破棄
				GameMain.UnLoadNGWord();
				GameMain.UnLoadNGWordEN();

				//入力欄を空に
				mNameInput.value = "";
				JALTAROLog.W("NGWord !!");
				//ポップアップ(エラー)
				GameObject dialogRoot = this.gameObject.transform.parent.gameObject;
				// The error dialog is parented to this dialog's parent with depth mBaseDepth + 70,
				// so it draws above this dialog.
				mConfirmDialog = Util.CreateGameObject("ConfirmDialog", dialogRoot).AddComponent<ConfirmDialog>();
				string msg = Localization.Get("NGW warning desc");
				mConfirmDialog.Init(Localization.Get("NGW warning title"), msg, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
				mConfirmDialog.SetClosedCallback(OnErrorDialogClosed);
				mConfirmDialog.SetBaseDepth(mBaseDepth + 70);
			} else if (string.IsNullOrEmpty(mNameInput.value.Replace(" ", ""))) {
				// 未入力の場合はエラーを出す
				GameMain.UnLoadNGWord();
				GameMain.UnLoadNGWordEN();

				//入力欄を空に
				mNameInput.value = "";

				JALTAROLog.W("No Word !!");
				//ポップアップ(エラー)
				GameObject dialogRoot = this.gameObject.transform.parent.gameObject;
				mConfirmDialog = Util.CreateGameObject("ConfirmDialog", dialogRoot).AddComponent<ConfirmDialog>();
				string msg = Localization.Get("NGW warning noword desc");
				mConfirmDialog.Init(Localization.Get("NGW warning noword title"), msg, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
				mConfirmDialog.SetClosedCallback(OnErrorDialogClosed);
				mConfirmDialog.SetBaseDepth(mBaseDepth + 70);
			} else {
				// The cleaned string is saved, not the raw input value.
				mGame.mPlayer.MPNickName = input;
				mGame.SavePlayerData();

				this.decide = true;
				if (this.mDecideCallback != null) {
					// The decide callback runs before Close. Because decide is already true,
					// OnCloseFinished will not also call mCallback.
					this.mDecideCallback();
				}

				Close();
			}
		}
	}

	/// <summary>
	/// エラーが閉じじゃれれたときのコールバック
	/// </summary>
	/// <param name="i">0=>01=>close</param>
	public void OnErrorDialogClosed(ConfirmDialog.SELECT_ITEM i)
	{
		// Clearing the reference lets the decide and cancel buttons respond again.
		mConfirmDialog = null;
	}

	public override void OnOpenFinished()
	{
	}

	public override void Close()
	{
		base.Close();
	}

	public override void OnCloseFinished()
	{
		// Only a close without a decided name, such as cancel or back, runs mCallback.
		if (!decide && mCallback != null) {
			// 確定しないで閉じる場合・コールバックhas
			this.mCallback();
		}

		UnityEngine.Object.Destroy(this.gameObject);
	}

	public override void OnBackKeyPress()
	{
		// Back behaves like cancel, including the guard against an open error dialog.
		OnCancelPushed(null);
	}

	/**
	 * キャンセル押したとき
	 */
	public void OnCancelPushed(GameObject go)
	{
		if (this.mConfirmDialog != null) {
			return;
		}

		if (!GetBusy()) {
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
			Close();
		}
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}

	public void SetDecideCallback(OnDialogClosed callback)
	{
		this.mDecideCallback = callback;
	}

	public bool IsTutorialNameInput()
	{
		return this.IsTutorial;
	}

}
