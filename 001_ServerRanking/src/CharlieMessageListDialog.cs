/*
 * Shows a dialog with a character sprite whose message is split at '@' into pages, one page per
 * press of a next button. Update runs a state machine in nextPageState: 0 is idle, 4096 waits for
 * mJelly to finish closing, 4352 keeps the dialog off-screen for 0.2 seconds and then shows the
 * next page and reopens, and 8192 waits for the reopen to finish. OnNextPushed starts that cycle,
 * or closes the dialog on the last page. SetNextOrEndButton rebuilds the button for each page.
 * Init, SetDarkFilterFlag and SetLeftAlign have to run before BuildDialog, which reads their
 * fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharlieMessageListDialog : DialogBase
{
    public enum SELECT_ITEM
    {
        TAP,		// タップして終了
        SKIP,		// スキップボタンで終了
    }

    public delegate void OnDialogClosed(CharlieMessageListDialog.SELECT_ITEM selectItem);

    private OnDialogClosed mCallback = null;
    private float mDialogOfsY = 0.0f;
    private float mDescOfsY = 0.0f;
    private float mTimer = 0.0f;
    private bool mTapWait = false;
    private bool mShowSkip = false;
    /// <summary>
    /// When true, the last page swaps the next button for an end button and removes the skip
    /// button. When false, every page, the last one included, gets the plain next button.
    /// </summary>
    private bool mLastPageEnd = false;

    private UILabel mLabel = null;
    private UIImageButton mSkipButton = null;
    private UIImageButton mNextButton = null;

    private const char PAGENEXT = '@';

    private string baseMessage = string.Empty;

    /// <summary>
    /// Holds one entry per '@'-separated page, filled in BuildDialog; textCounter indexes it.
    /// </summary>
    List<string> testList = new List<string>();

    private int textCounter = 0;

    private int nextPageState = 0;

    protected float mNextPageWaitTimer = 0;
    protected Vector3 savePos = new Vector3();
    private bool	m_isFilter	= false;
    private bool	m_LeftAlign = false;
    /// <summary>
    /// Sprite name, as a number, for the end button shown on the last page when mLastPageEnd is
    /// set.
    /// </summary>
    private int     EndButtonImage = 91;

    public void SetEndButtonImage( int no )
    {
        EndButtonImage = no;
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();

        //ページ送り状態分け
        switch (nextPageState)
        {
            case 0:
                // Only the idle state counts down the press guard, so mTimer is frozen during a
                // page turn.
                if (GetBusy() == false && mTimer > 0)
                {
                    mTimer -= Time.deltaTime;
                }
                break;

            case 4096:
                // Once the close motion ends, the dialog is moved 100000 units away, and its
                // position is saved so state 4352 can put it back.
                if (mJelly.IsMoveFinished())
                {
                    nextPageState = 4096 + 256;
                    mNextPageWaitTimer = 0.2f;
                    savePos = this.transform.localPosition;
                    this.transform.localPosition = this.transform.localPosition + new Vector3(100000f, 100000f, 0f);// OFF;
                }
                break;

            case 4096 + 256:
                mNextPageWaitTimer -= Time.deltaTime;
                // After 0.2 seconds off-screen, the page index advances, the label and button are
                // rebuilt, and the dialog reopens. OnNextPushed starts a turn only when
                // textCounter is below the last index, so textCounter + 1 stays inside testList.
                if (mNextPageWaitTimer < 0f)
                {
                    this.transform.localPosition = savePos;
                    textCounter++;

                    mLabel.text = testList[textCounter];
                    SetNextOrEndButton(textCounter);

                    mJelly.Open();

                    nextPageState = 8192;
                }
                break;

            case 8192:
                // The state returns to idle only after the open motion finishes, and until then
                // OnNextPushed ignores presses.
                if (mJelly.IsMoveFinished())
                {
                    nextPageState = 0;
                }
                break;
        }
    }

    public override void BuildDialog()
    {
        JALTAROImage ResImage = SDGraphics.LoadImage(Res.IMAGE.HUD);
        UIFont atlasFont = SDGraphics.LoadFont();

        // ダイアログ本体
        InitDialogFrame(DIALOG_SIZE.SMALL, DIALOG_STYLE.NONTITLED, string.Empty, mDialogOfsY, "61"); //UI変更

        // キャラ
        UISprite charImg = Util.CreateSprite("Char", gameObject, ResImage);
        Util.SetSpriteInfo(charImg, "110", mBaseDepth + 3, new Vector3(-160f, 68f, 0f), Vector3.one, false, UIWidget.Pivot.Center);

        // テキスト
        UILabel descriptionLabel = Util.CreateLabel("Desc", gameObject, atlasFont);

        // Splits on the same character as PAGENEXT. "A@B@C" gives three pages, a message with no
        // '@' gives one, and an empty message gives a single empty page.
        string[] message = baseMessage.Split('@');
        // The list is cleared before it is refilled, but textCounter is not reset here.
        testList.Clear();
        for (int i = 0, imax = message.Length; i < imax; i++)
        {
            testList.Add(message[i]);
        }

        if (GameMain.EN == false)
        {
            Util.SetLabelInfo(descriptionLabel, testList[textCounter], mBaseDepth + 3, new Vector3(0.0f, mDescOfsY, 0), 26, 0, 0, UIWidget.Pivot.Center);
            DialogBase.SetDialogLabelEffect(descriptionLabel);
            descriptionLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
            // The label height follows the character sprite: the sprite height minus 40.
            descriptionLabel.SetDimensions(520, (int)charImg.height-40 );
            // Left alignment is applied only in this non-English branch, so SetLeftAlign has no
            // effect when GameMain.EN is true.
            if (m_LeftAlign == true)
            {
                descriptionLabel.alignment = NGUIText.Alignment.Left;
            }
            mLabel = descriptionLabel;
        }
        else
        {
            int _width = 470;
            Util.SetLabelInfo(descriptionLabel, testList[textCounter], mBaseDepth + 3, new Vector3(-(_width / 2), mDescOfsY, 0), 26, 0, 0, UIWidget.Pivot.Left);
            DialogBase.SetDialogLabelEffect(descriptionLabel);
            descriptionLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
            descriptionLabel.SetDimensions(_width, (int)charImg.height - 40);
            mLabel = descriptionLabel;
        }

        // スキップボタン
        if (mShowSkip)
        {
            UIImageButton skipButton = Util.CreateJellyImageButton("ButtonSkip", gameObject, ResImage);

            Util.SetImageButtonInfo(skipButton, "49", "49", "49", mBaseDepth + 3, new Vector3(215f, 20f, 0f), new Vector3(0.83f, 0.83f, 1.0f));
            Util.AddImageButtonMessage(skipButton, gameObject, "OnSkipPushed", UIButtonMessage.Trigger.OnClick);

            mSkipButton = skipButton;
        }

        // Presses are ignored until 0.35 seconds of idle, non-busy frames have passed.
        mTimer = 0.35f;
        mTapWait = true;

        // mTapWait was just set, so this always builds the first page's button.
        if (mTapWait)
        {
            SetNextOrEndButton(textCounter);
        }

        // The optional filter covers 3000 by 3000 in 65% black at the base depth, and its collider
        // catches touches meant for what lies behind it.
        if (m_isFilter == true)
        {
            // Filter背景
            JALTAROImage FadeImage = SDGraphics.LoadImage(Res.IMAGE.FADE);
            UISprite fade = Util.CreateSprite("Filter", gameObject, FadeImage);
            Util.SetSpriteInfo(fade, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
            fade.type = UIBasicSprite.Type.Sliced;
            fade.SetDimensions(3000, 3000);
            fade.color = new Color(0f, 0f, 0f, 0.65f);
            NGUITools.AddWidgetCollider(fade.gameObject);
        }
    }

    //NEXTボタンの表示切替
    private void SetNextOrEndButton(int _textCounter)
    {
        JALTAROImage ResImage = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);

        // The old button is destroyed first, so each page carries a single next or end button.
        if (mNextButton != null)
        {
            SDGraphics.SafeDestroy(mNextButton.gameObject);
            mNextButton = null;
        }

        // Example with three pages and mLastPageEnd true: counters 0 and 1 get button "89" at x
        // 95, and counter 2 gets the EndButtonImage button at x 178 and loses the skip button.
        // Both kinds of button call OnNextPushed.
        if (mLastPageEnd == false || _textCounter < (testList.Count - 1))
        {
            UIImageButton nextButton = Util.CreateJellyImageButton("ButtonNext", gameObject, ResImage);

            Util.SetImageButtonInfo(nextButton, "89", "89", "89", mBaseDepth + 3, new Vector3(95f, 20f, 0f), Vector3.one);
            Util.AddImageButtonMessage(nextButton, gameObject, "OnNextPushed", UIButtonMessage.Trigger.OnClick);
            mNextButton = nextButton;
        }
        else
        {
            string _img = EndButtonImage.ToString();
            UIImageButton nextButton = Util.CreateJellyImageButton("ButtonSkip", gameObject, ResImage);

            Util.SetImageButtonInfo(nextButton, _img, _img, _img, mBaseDepth + 3, new Vector3(178f, 20f, 0f), Vector3.one);
            Util.AddImageButtonMessage(nextButton, gameObject, "OnNextPushed", UIButtonMessage.Trigger.OnClick);
            mNextButton = nextButton;

            if(mSkipButton!=null)
            {
                SDGraphics.SafeDestroy(mSkipButton.gameObject);
                mSkipButton = null;
            }
        }
    }

    /// <summary>
    /// Stores the message and the layout values that BuildDialog reads; showSkip and lastPageEnd
    /// default to false.
    /// </summary>
    public void Init(string _message, float dialogOfsY, float descOfsY, bool showSkip = false, bool lastPageEnd = false)
    {
        baseMessage = _message;
        mDialogOfsY = dialogOfsY;
        mDescOfsY = descOfsY;
        mShowSkip = showSkip;
        mLastPageEnd = lastPageEnd;
    }

    public void SetDarkFilterFlag( bool flag )
    {
        m_isFilter = flag;
    }

    public void SetLeftAlign(bool flag)
    {
        m_LeftAlign = flag;
    }

    public override void OnOpenFinished()
    {
    }

    /// <summary>
    /// Reports TAP for any Close, including the one OnNextPushed makes on the last page.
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

    public void OnNextPushed()
    {
        // Presses during a page turn are dropped, so a double tap cannot advance two pages or
        // close the dialog mid-turn.
        if (nextPageState != 0)
        {
            return;
        }

        if (GetBusy() == false)
        {
            if (mTimer <= 0f)
            {
                // On the last page the press closes the dialog. Otherwise it starts the close
                // motion and hands over to Update's state 4096.
                if (textCounter >= (testList.Count - 1))
                {
                    if (mTapWait == true)
                    {
                        Close();
                    }
                }
                else
                {
                    mJelly.Close();
                    nextPageState = 4096;
                }
            }
        }
    }

    public void SetClosedCallback(OnDialogClosed callback)
    {
        mCallback = callback;
    }
}
