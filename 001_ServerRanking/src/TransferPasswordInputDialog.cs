/*
 * Collects a support ID and a four-segment transfer password in a modal dialog and returns them
 * through a caller-supplied callback when it closes. BuildDialog reads the display type, title and
 * descriptions that Init or InitQuiz set, and lays out labels, one support ID field, four password
 * fields joined by hyphens, yes/no buttons and a full-screen filter. Pressing yes checks that no
 * field is empty; if one is, an error ConfirmDialog opens and keeps GetBusy true until it closes.
 * OnCloseFinished passes the choice and the entered text to the callback and then destroys the
 * dialog.
 */
using UnityEngine;
using System;
using System.Text;

public class TransferPasswordInputDialog : DialogBase
{
	public enum SELECT_ITEM
	{
		POSITIVE=0,
        NEGATIVE,
	};

	public enum INPUT_ERROR_TYPE
	{
		NO_ERROR=0,
        SUPPORTID,
        PASSWORD,
	};

    /// <summary>
    /// Built only in OnCloseFinished from the field values at that moment, so a negative choice
    /// still carries whatever text was typed; on English builds both strings are lowercased.
    /// </summary>
    public class Result
    {
        public SELECT_ITEM   mSelectItem;
        public string mSupportID = String.Empty;
        public string mPassword = String.Empty;

        public Result(SELECT_ITEM selectItem, string supportID, string password)
        {
            mSelectItem = selectItem;
            mSupportID = supportID;
            mPassword  = password;
        }
    }
    public delegate void OnDialogClosed(Result result);

    private enum DISP_TYPE
    {
        TRANSFER,
        QUIZ,
    }

	/// <summary>
	/// Sizes both arrays and bounds every loop over the password fields; only the first INPUT_COUNT
	/// - 1 fields get a hyphen label after them, so mInputHyphens[3] stays null.
	/// </summary>
	private const int INPUT_COUNT = 4;

	private UIInput mInputSupportID;
	private UIInput[] mInputs = new UIInput[INPUT_COUNT];
	private UILabel[] mInputHyphens = new UILabel[INPUT_COUNT];

	private SELECT_ITEM mSelectItem;

	private DISP_TYPE  mDispType;
	private string     mTitle;
    private string     mDescription;
    private string     mDescription2;

	/// <summary>
	/// Field i sits at x = -195 + 130 * i (-195, -65, 65, 195) and hyphen i at -130 + 130 * i
	/// (-130, 0, 130), which is the midpoint between fields i and i + 1.
	/// </summary>
	private Vector3 mBaseInputPosition = new Vector3(-195f, -485f, 0f);
	private Vector3 mBaseHyphenPosition = new Vector3(-130f, -481f, 0f);
	private float   mUISpan = 130f;

	private OnDialogClosed mCallback;

	private ConfirmDialog mErrorDialog;

	/// <summary>
	/// Selects the titled transfer layout; openSeEnable is forwarded so the caller can silence the
	/// opening sound.
	/// </summary>
	public void Init(int depth, bool openSeEnable = true)
	{
		mTitle = Localization.Get("Transfer_Title");
		mDescription = Localization.Get("Transfer_PasswordInput_Desc");
        mDescription2 = String.Empty;
		mDispType = DISP_TYPE.TRANSFER;
		SetOpenSeEnable(openSeEnable);
		SetBaseDepth(depth);
	}

    /// <summary>
    /// Selects the untitled quiz layout with two description texts, and always plays the opening
    /// sound.
    /// </summary>
    public void InitQuiz(int depth)
    {
        mTitle = String.Empty;
        mDescription = Localization.Get("Transfer_Quiz_Title");
        mDescription2 = Localization.Get("Transfer_Quiz_PasswordInput_Desc");
        mDispType = DISP_TYPE.QUIZ;
        SetOpenSeEnable(true);
        SetBaseDepth(depth);
    }

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();

		if (GetBusy() == false)
		{
		}
	}

	/// <summary>
	/// Layout depends on mDispType, so Init or InitQuiz has to run first; if neither does, the enum
	/// default TRANSFER is used with a null title.
	/// </summary>
	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage atlas2 = SDGraphics.LoadImage(Res.IMAGE.TITLE);
		UIFont font = SDGraphics.LoadFont();

		if(mDispType == DISP_TYPE.QUIZ)
		{
			InitDialogFrame(DIALOG_SIZE.XLARGE, DIALOG_STYLE.NONTITLED, String.Empty, 0f, "61");
		}
		else
		{
			InitDialogFrame(DIALOG_SIZE.LARGE_TALL, DIALOG_STYLE.TITLED, mTitle, 0f, "61");
		}

		UILabel label;
		UIImageButton button;

		JALTAROImage imageTable = atlas;
		string  imageTableIndex = "183";
		// Button row height; in quiz mode it drops by 120 to -710, below the second description
		// placed at -545.
		float   y = -590f;
		int     fontSz = 30;

		// クイズダイアログ表示の場合
		if(mDispType == DISP_TYPE.QUIZ)
		{
			label = Util.CreateLabel("Desc", gameObject, font);
			Util.SetLabelInfo(label, mDescription, mBaseDepth + 4,
			                  new Vector3(0f, -100f, 0f),
			                  fontSz, 0, 0, UIWidget.Pivot.Center);
			SetDialogLabelEffect(label);
			label.spacingX = 1;
			label.spacingY = 6;
			label.SetDimensions(mDialogFrame.width - 50, 300);
			label.overflowMethod = UILabel.Overflow.ShrinkContent;

			label = Util.CreateLabel("Desc2", gameObject, font);
			Util.SetLabelInfo(label, mDescription2, mBaseDepth + 4,
			                  new Vector3(0f, -545f, 0f),
			                  27, 0, 0, UIWidget.Pivot.Center);
			SetDialogLabelEffect(label);
			label.spacingX = 1;
			label.spacingY = 6;
			label.SetDimensions(mDialogFrame.width - 50, 300);
			label.overflowMethod = UILabel.Overflow.ShrinkContent;

			// Quiz mode takes the yes-button image from a different atlas and index, while the no
			// button always uses "7" from the localized HUD atlas.
			imageTable = SDGraphics.LoadImage(Res.IMAGE.LOCALIZETITLEUI);
			imageTableIndex = "35";
			y = y - 120f;
		}
		// 通常
		else
		{
			label = Util.CreateLabel("Desc", gameObject, font);
			Util.SetLabelInfo(label, mDescription, mBaseDepth + 4,
			                  new Vector3(0f, -130f, 0f),
			                  fontSz, 0, 0, UIWidget.Pivot.Center);
			SetDialogLabelEffect(label);
			label.SetDimensions(mDialogFrame.width - 50, 300);
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
		}


		// YESボタン.
		button = Util.CreateJellyImageButton("ButtonPositive", gameObject, imageTable);
		Util.SetImageButtonInfo(button, imageTableIndex, imageTableIndex, imageTableIndex, mBaseDepth + 4,
		                        new Vector3(-130f, y, 0f),
		                        Vector3.one);
		Util.AddImageButtonMessage(button, gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);

		// NOボタン.
		button = Util.CreateJellyImageButton("ButtonNegative", gameObject, atlas);
		Util.SetImageButtonInfo(button, "7", "7", "7", mBaseDepth + 4,
		                        new Vector3(130f, y, 0f),
		                        Vector3.one);
		Util.AddImageButtonMessage(button, gameObject, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);

		label = Util.CreateLabel("SupportID", gameObject, font);
		Util.SetLabelInfo(label, Localization.Get("Transfer_Input_SupportID_Subject"), mBaseDepth + 4,
		                  new Vector3(-250f, -200f, 0f),
		                  fontSz, 0, 0, UIWidget.Pivot.Left);
		SetDialogLabelEffect(label);


		mInputSupportID = Util.CreateInput("Input_SupportID", gameObject);
		Util.SetInputInfo(mInputSupportID, font, 24, 6, atlas2, "33",
		                  mBaseDepth + 6, new Vector3(-172.5f, -260f, 0f), new Vector3(0.85f, 0.85f, 1f), UIWidget.Pivot.Center, 0);
		Util.SetInputOnSubmit(mInputSupportID, OnSubmitOfInput_SupportID);
		Util.SetInputOnChange(mInputSupportID, OnChangeOfInput_SupportID);
		Util.SetInputType(mInputSupportID, UIInput.InputType.Standard, UIInput.KeyboardType.Default, UIInput.Validation.Alphanumeric);

		// In quiz mode the support ID description is not created, and this 100 raises the transfer
		// code label from -425 to -325 and the password row from -485 to -385 to fill that gap.
		float   offsetx = 0f;

		// クイズダイアログ表示の場合
		if(mDispType == DISP_TYPE.QUIZ)
		{
			offsetx = 100f;
		}
		// 通常
		else
		{
			label = Util.CreateLabel("SupportIDDesc", gameObject, font);
			Util.SetLabelInfo(label, Localization.Get("Transfer_Input_SupportID_Desc"), mBaseDepth + 4,
			                  new Vector3(-250f, -330f, 0f),
			                  26, 0, 0, UIWidget.Pivot.Left);
			SetDialogLabelEffect(label);
			label.alignment = NGUIText.Alignment.Left;
		}

		label = Util.CreateLabel("TransferCode", gameObject, font);
		Util.SetLabelInfo(label, Localization.Get("Transfer_Input_TransferCode_Subject"), mBaseDepth + 4,
		                  new Vector3(-250f, -425f + offsetx, 0f),
		                  fontSz, 0, 0, UIWidget.Pivot.Left);
		SetDialogLabelEffect(label);

		for(int i = 0; i < INPUT_COUNT; ++i)
		{
			// The "Input_" + i name is parsed back by OnSubmitOfInput to find the next field, so
			// renaming these objects breaks focus advance.
			mInputs[i] = Util.CreateInput("Input_" + i, gameObject);
			Util.SetInputInfo(mInputs[i], font, 24, 4, atlas2, "31",
			                  mBaseDepth + 6, mBaseInputPosition + new Vector3(mUISpan * i, offsetx, 0f), new Vector3(0.85f, 0.85f, 1f), UIWidget.Pivot.Center, 0);
			Util.SetInputOnSubmit(mInputs[i], OnSubmitOfInput);
			Util.SetInputOnChange(mInputs[i], OnChangeOfInput);
			Util.SetInputType(mInputs[i], UIInput.InputType.Standard, UIInput.KeyboardType.Default, UIInput.Validation.Alphanumeric);

			if(i < 3)
			{
				mInputHyphens[i]         = Util.CreateLabel("Hyphen_" + i, gameObject, font);
				Util.SetLabelInfo(mInputHyphens[i], "-", mBaseDepth + 6,
				                  mBaseHyphenPosition + new Vector3(mUISpan * i, offsetx, 0f),
				                  32, 0, 0, UIWidget.Pivot.Center);
				mInputHyphens[i].color = Color.black;
			}
		}

		// A 3000x3000 sprite at the base depth, below every other widget, given a collider so
		// touches outside the dialog land on it; quiz mode dims the screen at 35% alpha, transfer
		// mode keeps it almost invisible at 1%.
		JALTAROImage atlas3 = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UISprite filter = Util.CreateSprite("Filter", gameObject, atlas3);
		Util.SetSpriteInfo(filter, "2", mBaseDepth,
		                   Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		filter.type      = UIBasicSprite.Type.Sliced;
		filter.SetDimensions(3000, 3000);

		// クイズダイアログ表示の場合はフィルターを見えるように
		if(mDispType == DISP_TYPE.QUIZ)
		{
			filter.color     = new Color(0f, 0f, 0f, 0.35f);
		}
		else
		{
			filter.color     = new Color(0f, 0f, 0f, 0.01f);
		}
		NGUITools.AddWidgetCollider(filter.gameObject);
	}

	public override void OnOpenFinished()
	{
	}

	/// <summary>
	/// Any open error dialog is closed first; the Result is read from the fields before Destroy, so
	/// the callback sees the final input while the dialog still exists.
	/// </summary>
	public override void OnCloseFinished()
	{
		if(mErrorDialog != null)
		{
			mErrorDialog.Close();
			mErrorDialog = null;
		}
		if(mCallback != null)
		{
            mCallback(new Result(mSelectItem, GetInputSupportID(), GetInputPassword()));
		}
		Destroy(gameObject);
	}

	public override void OnBackKeyPress()
	{
		// same as hitting the negative button
		OnNegativePushed(null);
	}

	/// <summary>
	/// Does nothing while busy, which includes the time an error dialog is open, so repeated taps
	/// cannot stack error dialogs.
	/// </summary>
	public void OnPositivePushed(GameObject go)
	{
		if(GetBusy() == false)
		{
			INPUT_ERROR_TYPE error = IsErrorOfPassword();
			if (error != INPUT_ERROR_TYPE.NO_ERROR)
			{
				mErrorDialog = CreateErrorDialog(error);
			}
			else
			{
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);
				mSelectItem = SELECT_ITEM.POSITIVE;
				Close();
			}
		}
	}

	public void OnNegativePushed(GameObject go)
	{
		if(GetBusy() == false)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
			mSelectItem = SELECT_ITEM.NEGATIVE;
			Close();
		}
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}

	public void OnSubmitOfInput_SupportID()
	{
	}

	public void OnChangeOfInput_SupportID()
	{
	}

	/// <summary>
	/// Advances focus using the index in the submitting field's name: submitting Input_1 selects
	/// mInputs[2]; submitting Input_3 gives 4, which fails the bound check, so focus stays on the
	/// last field.
	/// </summary>
	public void OnSubmitOfInput()
	{
		if(UIInput.current == null)
		{
			return;
		}

		string[] str = UIInput.current.gameObject.name.Split('_');
		int num = Int32.Parse(str[1]);

		if(++num < mInputs.Length)
		{
			mInputs[num].isSelected = true;
		}
	}

	public void OnChangeOfInput()
	{
	}

	/// <summary>
	/// Joins the four segments with no separator, so the hyphen labels never appear in the returned
	/// password.
	/// </summary>
	string GetInputPassword()
	{
		StringBuilder builder = new StringBuilder();

		for(int i = 0; i < INPUT_COUNT; ++i)
		{
			builder.Append(mInputs[i].value);
		}

        // 英語版では引継ぎパスワードは小文字表記に変換
        if (GameMain.EN == true)
        {
            return builder.ToString().ToLower();
        }
        else
        {
            return builder.ToString();
        }
	}

    /// <summary>
    /// Same lowercasing rule as the password, applied to the single support ID field.
    /// </summary>
    string GetInputSupportID()
    {
        StringBuilder builder = new StringBuilder();

        builder.Append(mInputSupportID.value);
        // 英語版では引継ぎサポートIDは小文字表記に変換
        if (GameMain.EN == true)
        {
            return builder.ToString().ToLower();
        }
        else
        {
            return builder.ToString();
        }
    }

	/// <summary>
	/// Clearing this reference is what lets GetBusy return false again and reenables the buttons.
	/// </summary>
	void OnErrorDialogClosed(ConfirmDialog.SELECT_ITEM i)
	{
		mErrorDialog = null;
	}

	/// <summary>
	/// Adds the error dialog to the base busy check, which gates both button handlers.
	/// </summary>
	public override bool GetBusy()
	{
		return base.GetBusy() || mErrorDialog != null;
	}

	/// <summary>
	/// Any error other than PASSWORD gets the support ID message; the dialog is created under the
	/// same parent at ten depth levels above this one so it draws on top.
	/// </summary>
	private ConfirmDialog CreateErrorDialog(INPUT_ERROR_TYPE error)
	{
        string desc;
        if (error == INPUT_ERROR_TYPE.PASSWORD)
            desc = Localization.Get("Transfer_PasswordInput_Error_Desc");
        else
            desc = Localization.Get("Transfer_PasswordInput_Error_SupportID_Desc");

		GameObject g = Util.CreateGameObject("ErrorDialog", transform.parent.gameObject);
		ConfirmDialog dialog = g.AddComponent<ConfirmDialog>();
		dialog.Init(Localization.Get("Transfer_PasswordInput_Error_Title"),
		            desc,
		            ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY,
		            DIALOG_SIZE.MEDIUM);
		dialog.SetBaseDepth(mBaseDepth + 10);
		dialog.SetClosedCallback(OnErrorDialogClosed);
		return dialog;
	}

	/// <summary>
	/// Reports only the first empty field found, checking the support ID before the password
	/// segments; content and length are not checked here, only emptiness.
	/// </summary>
	INPUT_ERROR_TYPE IsErrorOfPassword()
	{
		INPUT_ERROR_TYPE ret = INPUT_ERROR_TYPE.NO_ERROR;

        if (String.IsNullOrEmpty(mInputSupportID.value))
        {
            ret = INPUT_ERROR_TYPE.SUPPORTID;
            return ret;
        }
		for(int i=0; i<INPUT_COUNT; ++i)
		{
			if(String.IsNullOrEmpty(mInputs[i].value))
			{
				ret = INPUT_ERROR_TYPE.PASSWORD;
				return ret;
			}
		}
		return ret;
	}
}
