/*
 * A tutorial text popup. Its localized message, looked up by tutorial index, is split at '@' into
 * pages, and the Next button steps through them with a close, hide and reopen animation. Init, and
 * any of SetFreely, SetDarkFilterFlag, SetLeftAlign and SetMessageFormatParams, must be called
 * before BuildDialog, which reads them. Page turning is a small state machine in nextPageState: 0
 * is idle, 4096 waits for mJelly to close, 4352 pauses off-screen, and 8192 waits for the reopen.
 * A normal close reports TAP through OnCloseFinished, while Skip reports SKIP and destroys the
 * object at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialMessageDialog : DialogBase
{
	public enum SELECT_ITEM
	{
		TAP = 0,
		SKIP,
	};
	public delegate void OnDialogClosed(Def.TUTORIAL_INDEX index, SELECT_ITEM selectItem);
	
	/// <summary>
	/// Page separator: "A@B@C" gives three pages, and text without '@' gives one.
	/// </summary>
	protected const char PAGENEXT = '@';
	protected OnDialogClosed mCallback = null;
	protected float mDialogOfsY;
	protected float mDescOfsY;
	protected Def.TUTORIAL_INDEX mIndex;
	/// <summary>
	/// Guards Next against early taps. It is set to 0.35 s in BuildDialog and counts down only in
	/// state 0 while not busy; Next is ignored until it reaches 0 or below.
	/// </summary>
	protected float mTimer = 0f;
	protected bool mTapWait = false;
	protected bool mShowSkip = false;
	protected bool mShowNext = false;
	protected bool mForceSkip = false;
	protected UILabel mLabel = null;
	
	protected const int MAX_ROW = 3;
	/// <summary>
	/// Index into testList of the page on screen. It starts at 0 and only ever increases.
	/// </summary>
	protected int textCounter = 0;
	protected int nextPageState;
	protected float mNextPageWaitTimer = 0.0f;
	protected List<string> testList = new List<string>();
	protected bool m_isFilter = false;
	protected bool m_LeftAlign = false;
	
	/// <summary>
	/// Position saved before the off-screen shift in state 4096 and restored in state 4352.
	/// </summary>
	protected UnityEngine.Vector3 savePos = new UnityEngine.Vector3();

	object[] stringFormatParams;
	bool mbFreely = false;
	
	public override void Start()
	{
		base.Start();
	}
	
	public override void Update()
	{
		base.Update();

		switch (nextPageState)
		{
			case 0:
				if(!GetBusy() && mTimer > 0)
				{
					mTimer -= Time.deltaTime;
				}
				break;
			// When the jelly close finishes, the dialog is moved 100000 units away for 0.2 s
			// instead of being hidden.
			case 4096:
			{
				if(mJelly.IsMoveFinished()){
				nextPageState = 4352;
				mNextPageWaitTimer = 0.2f;
				
				savePos = transform.localPosition;
				
				transform.localPosition += new UnityEngine.Vector3(100000,100000,0);
				}
			}
			break;
			// After the 0.2 s pause the position is restored, the label gets the next page, and
			// the jelly reopens. State 8192 returns to 0 when that move ends, which lets Next work
			// again.
			case 4352:
			{
				mNextPageWaitTimer -= Time.deltaTime;
				if(mNextPageWaitTimer < 0.0f)
				{
					//書き換えたいメッセージに差し替え.
					transform.localPosition = savePos;
					++ textCounter;
					mLabel.text = testList[ textCounter ];
					mJelly.Open(false);
					nextPageState = 8192;
				}
			}
			break;
			case 8192:
				if(mJelly.IsMoveFinished()){
					nextPageState = 0;
				}
			
			break;
		}
	}
	
	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage tutorialAtlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont font = SDGraphics.LoadFont();


		
		InitDialogFrame(DIALOG_SIZE.SMALL, DIALOG_STYLE.NONTITLED, string.Empty, mDialogOfsY, "61");
		
		UISprite tutSprite = Util.CreateSprite("Char", gameObject, atlas);
		Util.SetSpriteInfo(tutSprite, "110", mBaseDepth + 3, new UnityEngine.Vector3(-160f, 68f, 0f), UnityEngine.Vector3.one, false);
		UILabel descLabel = Util.CreateLabel("Desc", gameObject, font);
		
		// mIndex indexes TUTORIAL_START_DATA directly, and that entry's messageKey and tapWait
		// drive the text and the closing.
		string text = Localization.Get(Def.TUTORIAL_START_DATA[(int)mIndex].messageKey);
		if (stringFormatParams != null) {
			// Formatting runs before splitting, so an argument can land on any page.
			text = string.Format(text, stringFormatParams);
		}
		// A trailing '@' leaves an empty last page.
		string[] strArr = text.Split (PAGENEXT);
		testList.Clear();
		for (int i = 0 ,j= strArr.Length ; i < j	;	++i	)
		{
			testList.Add(strArr[i]);
		}
		// Non-EN builds a centred 520x90 label that shrinks, or grows freely after SetFreely. EN
		// builds a left-pivot 470x104 label at x -235, which spans -235 to 235 and stays centred.
		if(!GameMain.EN)
		{
			Util.SetLabelInfo(descLabel, testList[ textCounter ], mBaseDepth + 3, new UnityEngine.Vector3(0f, mDescOfsY, 0f), 26, 0, 0, UIWidget.Pivot.Center);
			SetDialogLabelEffect(descLabel);
			if(mbFreely)
			{
				descLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
			}
			else
			{
				descLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
				descLabel.SetDimensions(520, 90);
			}
			
			if (m_LeftAlign)
			{
				descLabel.alignment = NGUIText.Alignment.Left;
			}
			
			mLabel = descLabel;
		}
		else
		{
			int fw = 470;
			Util.SetLabelInfo(descLabel, testList[ textCounter ], mBaseDepth + 3,
			new UnityEngine.Vector3(-(float)fw/2, mDescOfsY, 0f), 26, 0, 0, UIWidget.Pivot.Left );
			SetDialogLabelEffect(descLabel);
			descLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
			descLabel.SetDimensions(fw, 104);
			mLabel = descLabel;
		}
		
		if (mShowSkip)
		{
			UIImageButton skipButton;

			// With Next shown and no forced skip, the skip button is the HUD one at x 215 and 0.83
			// scale. Otherwise it is the localized one at x 178 and full size.
			if (mShowNext && !mForceSkip)
			{
				skipButton = Util.CreateJellyImageButton("ButtonSkip", gameObject, atlas);
				Util.SetImageButtonInfo(skipButton, "49", "49", "49", mBaseDepth + 3, new UnityEngine.Vector3(215f, 20f, 0f), new UnityEngine.Vector3(0.83f, 0.83f, 1.0f));
				Util.AddImageButtonMessage(skipButton, gameObject, "OnSkipPushed", UIButtonMessage.Trigger.OnClick);
			}
			else
			{
				skipButton = Util.CreateJellyImageButton("ButtonSkip", gameObject, tutorialAtlas);
				Util.SetImageButtonInfo(skipButton, "91", "91", "91", mBaseDepth + 3, new UnityEngine.Vector3(178f, 20f, 0f), UnityEngine.Vector3.one);
				Util.AddImageButtonMessage(skipButton, gameObject, "OnSkipPushed", UIButtonMessage.Trigger.OnClick);
			}
		}
		mTimer = 0.35f;
		// The Next button below is built only when mShowNext and this entry's tapWait are both
		// true.
		mTapWait = Def.TUTORIAL_START_DATA[(int)mIndex].tapWait;
		// 次に進めるか?.
		if (mShowNext && mTapWait)
		{
			UIImageButton nextButton = Util.CreateJellyImageButton("ButtonNext", gameObject, tutorialAtlas);
			Util.SetImageButtonInfo(nextButton, "89", "89", "89", mBaseDepth + 3, new UnityEngine.Vector3(95f, 20f, 0f), UnityEngine.Vector3.one);
			Util.AddImageButtonMessage(nextButton, gameObject, "OnNextPushed", UIButtonMessage.Trigger.OnClick);
		}

		// The dark filter is drawn at mBaseDepth under the frame, with alpha 0.65, which is darker
		// than the other dialogs' 0.35.
		if (m_isFilter == true) {
			JALTAROImage filterAtlas = SDGraphics.LoadImage(Res.IMAGE.FADE);

			UISprite filter = Util.CreateSprite("Filter", gameObject, filterAtlas);
			Util.SetSpriteInfo(filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
			filter.type = UIBasicSprite.Type.Sliced;	// スライスがオンの場合は6番以降の引数が無視される.
			filter.SetDimensions (3000, 3000);
			filter.color = new Color(0.0f, 0.0f, 0.0f, 0.65f);
			NGUITools.AddWidgetCollider(filter.gameObject);	// パネル外タップで閉じる対策
		}
	}
	
	/// <summary>
	/// The two offsets shift the frame and the text on the y axis. showNext defaults to true.
	/// </summary>
	public void Init(Def.TUTORIAL_INDEX index, float dialogOfsY, float descOfsY, bool showSkip, bool showNext = true, bool forceSkip = false)
	{
		mIndex = index;
		mDialogOfsY = dialogOfsY;
		mDescOfsY = descOfsY;
		mShowSkip = showSkip;
		mShowNext = showNext;
		mForceSkip = forceSkip;
	}
	public void SetFreely()
	{
		mbFreely = true;
	}
	
	public void SetDarkFilterFlag(bool flag) {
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
	/// Every close through Close reports TAP.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			mCallback(mIndex, SELECT_ITEM.TAP);
		}
		
		Destroy(gameObject);
	}
	
	//AndroidのBackKey用.
	public override void OnBackKeyPress()
	{
	}
	
	/// <summary>
	/// Calls the callback with SKIP and destroys the object directly, without calling Close.
	/// </summary>
	public void OnSkipPushed()
	{
		if (mCallback != null)
		{
			mCallback(mIndex, SELECT_ITEM.SKIP);
		}
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Ignored during a page turn, while busy, or before the 0.35 s timer runs out. With 3 pages,
	/// textCounter 2 meets Count - 1 = 2, so it closes only if tapWait is set; on earlier pages it
	/// starts the turn at state 4096.
	/// </summary>
	public void OnNextPushed()
	{
		if (nextPageState != 0)
			return;
		if (GetBusy())
			return;
		if (mTimer > 0)
			return;

		if (textCounter >= testList.Count - 1) {
			if (mTapWait) {
				Close ();
			}
		} else {
			mJelly.Close();
			nextPageState = 4096;
		}
	}

	public void SetClosedCallback(TutorialMessageDialog.OnDialogClosed callback)
	{
		mCallback = callback;
	}

	/// <summary>
	/// Must be set before BuildDialog. If it is left null, the text is not formatted.
	/// </summary>
	public void SetMessageFormatParams(params object[] param)
	{
		stringFormatParams = param;
	}
}
