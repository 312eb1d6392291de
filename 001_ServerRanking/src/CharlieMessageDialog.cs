/*
 * Shows a small dialog with a character sprite and a text label, and pages through its text one
 * tap at a time. Init stores the text, offsets and skip flag, and BuildDialog reads them, so Init
 * has to run before the dialog is built. Once a one-second guard set in BuildDialog runs out,
 * Update advances the label on each touch while the StringStorage has more text, and calls Close
 * when it has none. The caller learns the outcome through the callback: TAP from OnCloseFinished
 * after Close, or SKIP from the skip button, which destroys the object directly.
 */
using System;
using UnityEngine;

public class CharlieMessageDialog : DialogBase
{
    public enum SELECT_ITEM
    {
        TAP,		// タップして終了
        SKIP,		// スキップボタンで終了
    }

    public delegate void OnDialogClosed(CharlieMessageDialog.SELECT_ITEM selectItem);

    private OnDialogClosed mCallback = null;
    private float mDialogOfsY = 0.0f;
    private float mDescOfsY = 0.0f;
    /// <summary>
    /// Seconds left before touches count. BuildDialog sets it to 1.0, and Update only counts it
    /// down on frames where the dialog is not busy.
    /// </summary>
    private float mTimer = 0.0f;
    private bool mTapWait = false;
    private bool mShowSkip = false;

    private UILabel mLabel = null;

    private const int MAX_ROW = 3;
    private StringStorage mMessage = null;
    private string mLanguageWord = string.Empty;

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();

        // Nothing here runs while GetBusy is true, so touches during that time neither advance the
        // text nor close the dialog.
        if (GetBusy() == false)
        {
            if (mTimer > 0)
                mTimer -= Time.deltaTime;
            else if (mGame.mTouchDownTrg)
            {
                // BuildDialog already shows the first chunk, so text held in three chunks takes
                // two touches to reach the last chunk and a third to close.
                if (mMessage.HasNext)
                    mLabel.text = mMessage.Next();
                else if (mTapWait)
                    Close();
            }
        }
    }

    public override void BuildDialog()
    {

        JALTAROImage ResImage = SDGraphics.LoadImage(Res.IMAGE.HUD);
        JALTAROImage ResImageLocalize = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
        UIFont atlasFont = SDGraphics.LoadFont();

        // ダイアログ本体
        InitDialogFrame(DIALOG_SIZE.SMALL, DIALOG_STYLE.NONTITLED, string.Empty, mDialogOfsY, "61"); //UI変更

        // キャラ
        UISprite charImg = Util.CreateSprite("Char", gameObject, ResImage);
        Util.SetSpriteInfo(charImg, "110", mBaseDepth + 3, new Vector3(-160f, 68f, 0f), Vector3.one, false, UIWidget.Pivot.Center);

        // テキスト
        UILabel descriptionLabel = Util.CreateLabel("Desc", gameObject, atlasFont);
        // The text goes to StringStorage with MAX_ROW, a starting page of 0 and newline as
        // separator. The first Next() below fills the label, and Update asks for the rest.
        mMessage = new StringStorage(mLanguageWord, MAX_ROW, /*page*/ 0, '\n');

        if (GameMain.EN == false)
        {
            Util.SetLabelInfo(descriptionLabel, mMessage.Next(), mBaseDepth + 3, new Vector3(0.0f, mDescOfsY, 0), 26, 0, 0, UIWidget.Pivot.Center);
            DialogBase.SetDialogLabelEffect(descriptionLabel);
            descriptionLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
            descriptionLabel.SetDimensions(520, 90);
            mLabel = descriptionLabel;
        }
        else
        {
            int _width = 470;
            // With a left pivot at x = -(470 / 2) = -235, the 470-wide label runs from -235 to
            // 235, so it stays centred on the dialog while its lines start flush left.
            Util.SetLabelInfo(descriptionLabel, mMessage.Next(), mBaseDepth + 3, new Vector3(-(_width / 2), mDescOfsY, 0), 26, 0, 0, UIWidget.Pivot.Left);
            DialogBase.SetDialogLabelEffect(descriptionLabel);
            descriptionLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
            descriptionLabel.SetDimensions(_width, 104);
            mLabel = descriptionLabel;
        }
        // スキップボタン
        if (mShowSkip)
        {
            UIImageButton skipButton = Util.CreateJellyImageButton("ButtonSkip", gameObject, ResImageLocalize);

            Util.SetImageButtonInfo(skipButton, "55", "55", "55", mBaseDepth + 3, new Vector3(204f, 44f, 0f), Vector3.one);
            Util.AddImageButtonMessage(skipButton, gameObject, "OnSkipPushed", UIButtonMessage.Trigger.OnClick);
        }

        // Arms the one-second touch guard checked in Update, and enables closing on the last
        // chunk.
        mTimer = 1.0f;
        mTapWait = true;
    }

    /// <summary>
    /// Only stores values. BuildDialog reads all four, so calling Init after the dialog is built
    /// changes nothing on screen.
    /// </summary>
    public void Init(string language, float dialogOfsY, float descOfsY, bool showSkip)
    {
        mLanguageWord = language;
        mDialogOfsY = dialogOfsY;
        mDescOfsY = descOfsY;
        mShowSkip = showSkip;
    }

    public override void OnOpenFinished()
    {
    }

    /// <summary>
    /// The callback, when set, reports TAP whatever made the dialog close.
    /// </summary>
    public override void OnCloseFinished()
    {
        // ダイアログを閉じた後の処理をコールバック
        if (mCallback != null)
            mCallback(SELECT_ITEM.TAP);

        UnityEngine.Object.Destroy(gameObject);
    }

    public override void OnBackKeyPress()
    {
    }

    /// <summary>
    /// Reports SKIP and destroys the object directly instead of calling Close.
    /// </summary>
    public void OnSkipPushed()
    {
        if (mCallback != null)
            mCallback(SELECT_ITEM.SKIP);

        UnityEngine.Object.Destroy(gameObject);
    }

    public void SetClosedCallback(OnDialogClosed callback)
    {
        mCallback = callback;
    }
}
