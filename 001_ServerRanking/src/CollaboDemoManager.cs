/*
 * Plays a scripted story demo read from a binary list of commands: character sprites, a
 * background, a title header, speech balloons with typed-out text, waits, tap waits and an
 * optional external link dialog. Start reads the parent object and demo key set beforehand, builds
 * the anchors and loads the atlases; Update then dispatches commands in order, starting one
 * coroutine per command. Commands that set mTaskWait hold the dispatch loop until their coroutine
 * clears it, while the others run alongside the commands after them. Skipping raises mPlaySpeed so
 * running animations finish at once and only the commands in Do's first switch still start. When
 * END is reached, the UI is torn down, the link and finish callbacks get the demo key and the
 * object is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollaboDemoManager : MonoBehaviour
{
  /// <summary>
  /// Scales x and y by about 1.43 and leaves z at 1; used for the background, characters, balloons
  /// and balloon images.
  /// </summary>
  protected static Vector3 ZOOM_RATIO_VEC3 = new Vector3(1.4285715f, 1.4285715f, 1f); 
	/// <summary>
	/// Drives Update: DO runs commands, WAIT pauses them while the post dialog is open, CANCEL
	/// counts down to END, END tears everything down.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.DO);
	/// <summary>
	/// Depth base for every widget created here: balloon +1, balloon contents +2, title label +3,
	/// characters +9, background +10, buttons +11, post dialog +70. It has to be set before Start
	/// to affect the input filter.
	/// </summary>
	protected int mBaseDepth = 60;
	/// <summary>
	/// Skip and post button rest positions, chosen once at construction from the screen aspect; the
	/// slide animations add their offset to these.
	/// </summary>
	protected float mSkipButtonX = Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1 ? -120.0F : -100.0f;
  protected float mSkipButtonY = Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1 ? 95.0F : 40.0f; 
  protected float mPostButtonY = Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1 ? 90.0F : 60.0f; 

  /// <summary>
  /// Cleared through SetTapEnable to make the skip and screenshot handlers ignore presses.
  /// </summary>
  private bool mTapEnabe = true;

  protected GameMain mGame;
  protected Camera mCamera;
  protected UIAnchor mAnchor;
  protected UIAnchor mAnchorTop;
  protected UIAnchor mAnchorBottom;
  protected UIAnchor mAnchorBottomRight;
  protected UIAnchor mAnchorBottomLeft;

  /// <summary>
  /// Picks the story atlas in Start and is passed to both callbacks when the demo ends.
  /// </summary>
  protected string mDemoKey;

  protected JALTAROImage mAtlasStory;
  protected JALTAROImage mAtlasCOMMON;
  protected JALTAROImage mAtlasLCUI;
  protected UIFont mFont;

  protected UISprite mCharacterL;
  protected UISprite mCharacterR;

  protected UISprite mBG;
  protected UISprite mHeader;
  protected UIImageButton mSkipButton;
  protected UIImageButton mScreenShotButton;

  protected UISprite mBalloon;
  protected UISprite mBalloonTail;
  protected UILabel mBalloonText;
  protected UISprite mBalloonImage;
  /// <summary>
  /// Set by CmdBalloonIn for a "LETTER" balloon; it changes the text layout and is required by
  /// CmdBalloonSender.
  /// </summary>
  protected bool mBalloonIsLetter;

  /// <summary>
  /// Where the sender sprite goes inside a letter balloon, set per side and balloon type by
  /// CmdBalloonIn.
  /// </summary>
  protected UnityEngine.Vector2 mBalloonSenderPos;
  protected UISprite mBalloonSender;

  /// <summary>
  /// True while a blocking command coroutine runs; Update stops calling Do until it is cleared.
  /// </summary>
  protected bool mTaskWait;
  /// <summary>
  /// Seconds left in the CANCEL state before END, scaled by mPlaySpeed.
  /// </summary>
  protected float mCancelTimer;

	protected List<StoryCommandData> mCommandList;
	/// <summary>
	/// Index of the next command for Do; Update advances it after each command that does not end
	/// the demo.
	/// </summary>
	protected int mCurrentIndex;
  protected OnDemoFinished OnFinishCallback;

  /// <summary>
  /// Sprite name of the character meant to be on each side. It is recorded even while skipping, so
  /// ReBuildScreen can recreate the characters later.
  /// </summary>
  protected string mCharacterNoL;
  protected string mCharacterNoR;

  /// <summary>
  /// Maps bracketed tags in balloon text to the label's color and bold codes; tags not listed here
  /// are dropped from the shown text.
  /// </summary>
  private Dictionary<string, string> mLabelCmd = new Dictionary<string, string>() 
  { 
    {"[黒]","[000000]"},
    {"[赤]","[FF0000]"}, 
    {"[青]","[0000FF]"}, 
    {"[緑]","[00FF00]"},
    {"[黄]","[FFFF00]"},
    {"[b]","[b]"},
    {"[/b]","[/b]"},
  };

  private PostDialog mPostDialog;

  protected string SPRITE_TITLE_NAME = "108";
  protected string SPRITE_SHARE_NAME = "135";
  /// <summary>
  /// 1 is normal playback; any other value is treated as skipping. Animations scale their step by
  /// it, and OnSkipPushed sets it to 640.
  /// </summary>
  protected float mPlaySpeed = 1f;

  /// <summary>
  /// Only STORY makes the CANCEL countdown stop the music; as the enum's first member it is the
  /// default.
  /// </summary>
  private MODE mMode;

  /// <summary>
  /// Name of the last dispatched command; OnSkipPushed checks it for EXTERNAL_LINK.
  /// </summary>
  private string mCommandName;

  /// <summary>
  /// When false, GrayOut and GrayIn do nothing.
  /// </summary>
  private bool mGrayOutEnable = true;
  protected bool mSkipEnable;
  protected StoryDemoLinkDialog mLinkDialog;
  private CollaboPackage mCollaboPackage;
  protected JALTAROImage mEventAtlas;
  protected GameObject mParentObject;
  private bool mSubTitleEnable;
  private string mSubTitleDesc;
  /// <summary>
  /// Set when the external link is taken; END then calls OnLinkedCallback before the finish
  /// callback.
  /// </summary>
  private bool mTapLinked;
  private OnLinkPushe OnLinkedCallback;
  /// <summary>
  /// Shared by GrayOut and GrayIn; whichever runs first creates it.
  /// </summary>
  private UISprite mGrayScreen;
  private UISprite mWhiteScreen;
  /// <summary>
  /// Each gray coroutine sets its own flag and clears the other's, so a newer fade stops an older
  /// one after its next frame.
  /// </summary>
  private bool mGrayOutFuncEnable;
  private bool mGrayInFuncEnable;

  public CollaboDemoManager()
  {
  }

  /// <summary>
  /// Releases the shared story images even if the object is destroyed without passing through END.
  /// </summary>
  void OnDestroy()
  {
    SDGraphics.UnloadImages(Res.IMAGE.STORY_COMMON);
    SDGraphics.UnloadImages(Res.IMAGE.COLLABO_STORY);
  }

	// Use this for initialization
	protected virtual void Start()
	{
    // The "Camera" object and, without a parent set through SetParentObject, "GameStateMain" must
    // exist in the scene.
    mGame = SingletonMonoBehaviour<GameMain>.Instance;

    Camera camera = GameObject.Find("Camera").GetComponent<Camera>();
    GameObject parent = null;
    // A Unity object converts to true only while it is assigned and not destroyed.
    if (!!mParentObject)
    {
      parent = mParentObject;
    }
    else
    {
      GameStateMain gameState = GameObject.Find("GameStateMain").GetComponent<GameStateMain>();
      parent = gameState.StateUIRoot;
    }
    mAnchor = Util.CreateAnchor("StoryAnchor", parent, UIAnchor.Side.Center, camera);
    mAnchorTop = Util.CreateAnchor("StoryAnchorTop", parent, UIAnchor.Side.Top, camera);
    mAnchorBottom = Util.CreateAnchor("StoryAnchorBottom", parent, UIAnchor.Side.Bottom, camera);
    mAnchorBottomRight = Util.CreateAnchor("StoryAnchorBottomRight", parent, UIAnchor.Side.BottomRight, camera);
    mAnchorBottomLeft = Util.CreateAnchor("StoryAnchorBottomLeft", parent, UIAnchor.Side.BottomLeft, camera);
    mCamera = camera;

    // name here is this object's own name. It is set to the collabo atlas path built from the
    // key's two-digit number and then passed to LoadImage; when the key is absent, the object's
    // current name is passed.
    if (CollaboStoryDemoAtlasInfo.Atlas.ContainsKey(mDemoKey))
    {
      // 名称
      name = Res.ONDEMAND_IMAGES[(int)(Res.IMAGE.COLLABO_STORY)] + string.Format("CollaboStory{0}Atlas", CollaboStoryDemoAtlasInfo.Atlas[mDemoKey].ToString("D2"));
    }
    else
    {
    }

    mAtlasStory = SDGraphics.LoadImage(Res.IMAGE.COLLABO_STORY, name, false);
    mAtlasCOMMON = SDGraphics.LoadImage(Res.IMAGE.STORY_COMMON);
    mAtlasLCUI = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
    mFont = SDGraphics.LoadFont();
    
    // フィルター
    JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
    // Full-screen sprite at 1% black with a collider, so it takes touches meant for whatever lies
    // behind the demo.
    UISprite filter = Util.CreateSprite("Filter", gameObject, atlas);
    Util.SetSpriteInfo(filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
    filter.type = UIBasicSprite.Type.Sliced;
    filter.SetDimensions(3000, 3000);
    filter.color = new Color(0f, 0f, 0f, 0.01f);
    NGUITools.AddWidgetCollider(filter.gameObject);
	}

	// Update is called once per frame
	void Update()
	{
		// The state is read once per frame; a change made here is handled from the next frame on.
		switch (mState.GetStatus())
		{
		case STATE.DO:
			// Runs commands until one sets mTaskWait or Do reports the end. A blocking coroutine
			// sets mTaskWait before its first yield, so the index is already past it when the loop
			// stops, and the next frame continues from the command after it.
			while (!mTaskWait && !Do()) { ++mCurrentIndex; }
			// The hardware back key goes through the same checks as the skip button.
			if( mGame.mBackKeyTrg )
			{
				JALTAROLog.I("STORY DEMO SKIPPED BY H/W BACK.");
				OnSkipPushed();
			}
		  break;
		// Runs once: the anchors and sub-dialogs are removed, then the link callback and the
		// finish callback fire in that order.
		case STATE.END:
		  Destroy(mAnchor.gameObject);
      Destroy(mAnchorTop.gameObject);
      Destroy(mAnchorBottom.gameObject);
      Destroy(mAnchorBottomRight.gameObject);
      Destroy(mAnchorBottomLeft.gameObject);
      CloseSubDialogs();

      if (mTapLinked && OnLinkedCallback != null)
      {
        OnLinkedCallback(mDemoKey);
      }

      if (OnFinishCallback != null)
      {
        OnFinishCallback(mDemoKey);
      }

      SDGraphics.UnloadImages(Res.IMAGE.COLLABO_STORY);

      mEventAtlas = null;
      mAtlasStory = null;
      mAtlasCOMMON = null;
      mAtlasLCUI = null;
      mFont = null;

      Destroy(gameObject);
		  // Returns before mState.Update because the object is being destroyed.
		  return;
		case STATE.CANCEL:
			if (mState.IsChanged())
			{
				// Armed on the frame the state reports the change: 0.5 s at normal speed, about
				// 0.8 ms at skip speed, so at 640 the demo ends on the next frame.
				mCancelTimer = 0.5f;
			}

      if (mCancelTimer >= 0f)
      {
        mCancelTimer -= Time.deltaTime * mPlaySpeed;
		    if (mCancelTimer <= 0f)
		    {
          mState.Change(STATE.END);
          // END is entered in the same frame the timer runs out and is handled from the next frame
          // on.
          if (mMode == MODE.STORY)
          {
            mGame.Sound.StopMusic(1, 0, true);
          }
        }
      }
      break;
		case STATE.WAIT:
			break;
		}

		// Ticks the status manager once per frame after the current state has been handled.
		mState.Update();
	}

	/// <summary>
	/// 実行
	/// </summary>
	private bool Do()
	{
		// Returns true only when the demo has ended, past the last command or at END; every other
		// command returns false so Update moves on.
		bool ret = false;

		// 末尾?
		if (mCommandList.Count <= mCurrentIndex)
		{
			// Running past the list ends the demo as END does, so a script without END still
			// finishes.
			mState.Change(STATE.END);
			return true;
		}

    // 各コマンド処理
		StoryCommandData command = mCommandList[mCurrentIndex];
    mCommandName = command.command;

    // Commands here start even while skipping. The character ones update their recorded sprite
    // names before bailing out, so the cast is known if the screen is rebuilt.
    switch( command.command )
    { 
      case "CHAR_IN_L": StartCoroutine("CmdCharInL", command); break;
      case "CHAR_IN_R": StartCoroutine("CmdCharInR", command); break;
      case "CHAR_OUT_L": StartCoroutine("CmdCharOutL", command); break;
      case "CHAR_OUT_R": StartCoroutine("CmdCharOutR", command); break;
      case "CHAR_CHANGE_L": StartCoroutine("CmdCharChangeL", command); break;
      case "CHAR_CHANGE_R": StartCoroutine("CmdCharChangeR", command); break;
      case "END":
        mState.Change(STATE.END);
        ret = true;
        break;
      case "EXTERNAL_LINK": StartCoroutine("CmdExternalLink", command); break;
    }

    // While skipping, the visual and wait commands below are not started; BG_OUT only stops the
    // music so it does not keep playing.
    if (mPlaySpeed != 1f)
    {
      // コマンドキャンセル中
      if (command.command == "BG_OUT")
      {
        mGame.Sound.StopMusic(1, 0, true);
      }
	  	return ret;
    }
    // Commands not listed in either switch are ignored.
    switch( command.command )
    { 
      case "TITLE_IN": StartCoroutine("CmdTitleIn", command); break;
      case "TITLE_OUT": StartCoroutine("CmdTitleOut", command); break;

      case "BG_IN": StartCoroutine("CmdBgIn", command); break;
      case "BG_OUT": StartCoroutine("CmdBgOut", command); break;

      case "BALLOON_IN": StartCoroutine("CmdBalloonIn", command); break;
      case "BALLOON_OUT": StartCoroutine("CmdBalloonOut", command); break;
      case "BALLOON_TEXT": StartCoroutine("CmdBalloonText", command); break;
      case "BALLOON_IMAGE": StartCoroutine("CmdBalloonImage", command); break;
      case "BALLOON_SENDER": StartCoroutine("CmdBalloonSender", command); break;

      case "TAP_WAIT": StartCoroutine("CmdTapWait", command); break;
      case "WAIT": StartCoroutine("CmdWait", command); break;
    }

		return ret;
	}

  /// <summary>
  /// デモ切り替え
  /// </summary>
  /// <param name="name"></param>
  public void ChangeStoryDemo(string name, string key, OnDemoFinished callback)
  {
    // Must run before Start, which reads mDemoKey to choose the atlas, and before the first
    // Update, which indexes mCommandList. It replaces any loaded list and restarts at command 0.
    mDemoKey = key;
    OnFinishCallback = callback;

    // コマンドリスト情報の読み込み
		mCommandList = new List<StoryCommandData>();
		mCurrentIndex = 0;
		using (JALTAROResourceBinaryReader reader = new JALTAROResourceBinaryReader(name))
		{
			// A count of commands followed by that many serialized records; a count of zero or
			// less leaves the list empty, so the demo ends on the first Update.
			short datanum = reader.ReadShort();
			for (int i = 0; i < datanum; ++i)
			{
				StoryCommandData command = new StoryCommandData();
				command.deserialize(reader);
				mCommandList.Add(command);
			}
			reader.Close();
		}
  }

  /// <summary>
  /// 背景IN
  /// </summary>
  /// <param name="command"></param>
  /// <returns></returns>
  public virtual IEnumerator CmdBgIn(StoryCommandData command)
  {
    // Fades the gray screen in alongside the background slide.
    StartCoroutine("GrayOut");

    // The background hangs from the bottom anchor with a bottom pivot so it can slide up from
    // below.
    mBG = Util.CreateSprite("BG", mAnchorBottom.gameObject, mAtlasCOMMON);
		Util.SetSpriteInfo(mBG, "1", mBaseDepth + 10, Vector3.zero, ZOOM_RATIO_VEC3, false, UIWidget.Pivot.Center);
    mBG.pivot = UIWidget.Pivot.Bottom;

    // スキップボタン
    mSkipButton = null;
    // The skip button exists only if SetSkipEnable(true) was called before this command.
    if (mSkipEnable)
    {
      mSkipButton = Util.CreateJellyImageButton("SkipButton", mAnchorBottomRight.gameObject, mAtlasLCUI);
      Util.SetImageButtonInfo(mSkipButton, "1", "1", "1", mBaseDepth + 11, Vector3.zero, Vector3.one);
      Util.AddImageButtonMessage(mSkipButton, gameObject, "OnSkipPushed", UIButtonMessage.Trigger.OnClick);
    }

    // The share button appears only when posting and SNS invites are both enabled.
    if (GameMain.USE_POST && GameMain.IsSNSInviteEnabled())
    {
      mScreenShotButton = Util.CreateJellyImageButton("ScreenShotButton", mAnchorBottomLeft.gameObject, mAtlasCOMMON);
      Util.SetImageButtonInfo(mScreenShotButton, SPRITE_SHARE_NAME, SPRITE_SHARE_NAME, SPRITE_SHARE_NAME, mBaseDepth + 11, Vector3.zero, Vector3.one);
      Util.AddImageButtonMessage(mScreenShotButton, gameObject, "OnScreenShotPushed", UIButtonMessage.Trigger.OnClick);
    }
    // Sine-eased slide over 0.5 s at normal speed (90 degrees at 180 per second): the background
    // rises 180 units and the buttons 90.
    float angle = 0.0f;
    while (angle < 90.0f)
    {
      angle += (Time.deltaTime * 180.0f * mPlaySpeed);
      if (angle > 90.0f)
      {
        angle = 90.0f;
      }
      // At 30 degrees sin is 0.5, so the background sits 90 units low and the buttons 45; at 90
      // both reach their rest positions.
      float offs = -180.0f * (1.0f - Mathf.Sin(angle * Mathf.Deg2Rad));
      mBG.transform.localPosition = new Vector3(0, offs, 0);

      offs = -90.0f * (1.0f - Mathf.Sin(angle * Mathf.Deg2Rad));
      if (mSkipButton != null)
      {
        mSkipButton.transform.localPosition = new Vector3(mSkipButtonX, mSkipButtonY + offs, 0);
      }
      if (mScreenShotButton != null)
      {
        mScreenShotButton.transform.localPosition = new Vector3(124, mPostButtonY + offs, 0);
      }
      yield return 0;
    }

    // BGM
    mGame.Sound.PlayMusic("Sound/story.mp3", 1, true, true);
  }

  /// <summary>
  /// 背景OUT
  /// </summary>
  /// <param name="command"></param>
  /// <returns></returns>
  public virtual IEnumerator CmdBgOut(StoryCommandData command)
  {
    // Fades the gray screen out while the background slides away.
    StartCoroutine("GrayIn");

    // With no background, only the music is stopped.
    if (mBG != null)
    {
      float angle = 90.0f;
      while (angle > 0.0f)
      {
        angle -= (Time.deltaTime * 180.0f * mPlaySpeed);
        if (angle < 0.0f)
        {
          angle = 0.0f;
        }

        float offs = -180.0f * (1.0f - Mathf.Sin(angle * Mathf.Deg2Rad));
        mBG.transform.localPosition = new Vector3(0, offs, 0);

        offs = -90.0f * (1.0f - Mathf.Sin(angle * Mathf.Deg2Rad));
        if (mSkipButton != null)
        {
          mSkipButton.transform.localPosition = new Vector3(mSkipButtonX, mSkipButtonY + offs, 0);
        }
        if (mScreenShotButton != null)
        {
          mScreenShotButton.transform.localPosition = new Vector3(124, mPostButtonY + offs, 0);
        }
        yield return 0;
      }

      // The buttons go with the background, so the next BG_IN creates new ones.
      Destroy(mBG.gameObject);
      if (mSkipButton != null)
      {
        Destroy(mSkipButton.gameObject);
      }
      if (mScreenShotButton != null)
      {
        Destroy(mScreenShotButton.gameObject);
      }

      mBG = null;
      mSkipButton = null;
      mScreenShotButton = null;
    }

    // Stops the music started by CmdBgIn.
    mGame.Sound.StopMusic(1, 0.5f, true);
  }

  /// <summary>
  /// キャラIN(左)
  /// </summary>
  /// <param name="command"></param>
  /// <returns></returns>
  public IEnumerator CmdCharInL(StoryCommandData command)
  {
    // Records the name before the skip check so ReBuildScreen can restore this character.
    mCharacterNoL = command.param0;

    // While skipping, no sprite is created; only the recorded name changes.
    if (mPlaySpeed != 1f)
		{
			yield break;
		}

    // Placed 120 right and 150 up from the bottom-left corner.
    mCharacterL = Util.CreateSprite("CharL", mAnchorBottomLeft.gameObject, mAtlasStory);
		Util.SetSpriteInfo(mCharacterL, command.param0, mBaseDepth + 9, Vector3.zero, ZOOM_RATIO_VEC3, false, UIWidget.Pivot.Center);
    mCharacterL.pivot = UIWidget.Pivot.Bottom;
		mCharacterL.transform.localPosition = new Vector3(120, 150, 0);

    float angle = 0f;
    while (angle < 90.0f)
    {
      // Fades in over 0.25 s (360 degrees per second), following the curve of sin.
      angle += (Time.deltaTime * 360.0f * mPlaySpeed);
      if (angle > 90.0f)
      {
        angle = 90.0f;
      }
      float alpha = Mathf.Sin(angle * Mathf.Deg2Rad);
      mCharacterL.color = new Color(1, 1, 1, alpha);
      yield return 0;
    }
  }

  /// <summary>
	/// キャラIN(右)
	/// </summary>
	/// <param name="command"></param>
	/// <returns></returns>
	public IEnumerator CmdCharInR(StoryCommandData command)
	{
    // Mirror of CmdCharInR's left-side version: 120 left of the bottom-right corner.
    mCharacterNoR = command.param0;

    if (mPlaySpeed != 1f)
		{
			yield break;
		}

		mCharacterR = Util.CreateSprite("CharR", mAnchorBottomRight.gameObject, mAtlasStory);
		Util.SetSpriteInfo(mCharacterR, command.param0, mBaseDepth + 9, Vector3.zero, ZOOM_RATIO_VEC3, false, UIWidget.Pivot.Center);
    mCharacterR.pivot = UIWidget.Pivot.Bottom;
		mCharacterR.transform.localPosition = new Vector3(-120, 150, 0);
    // Negative x scale mirrors the character so it faces the left one.
    mCharacterR.transform.localScale = new Vector3(-1, 1, 1);

    float angle = 0f;
    while (angle < 90.0f)
    {
      angle += (Time.deltaTime * 360.0f * mPlaySpeed);
      if (angle > 90.0f)
      {
        angle = 90.0f;
      }
      float alpha = Mathf.Sin(angle * Mathf.Deg2Rad);
      mCharacterR.color = new Color(1, 1, 1, alpha);
      yield return 0;
    }
  }

  /// <summary>
  /// キャラOUT(左)
  /// </summary>
  /// <param name="command"></param>
  /// <returns></returns>
  public IEnumerator CmdCharOutL(StoryCommandData command)
  {
    // The recorded name is cleared first, so a rebuild after a skip leaves this side empty.
    mCharacterNoL = null;

    if (mPlaySpeed != 1f)
		{
			yield break;
		}

    // Fades out over 0.25 s and then destroys the sprite; with no character on this side nothing
    // else happens.
    if (mCharacterL != null)
    {
      float angle = 90.0f;
      while (angle > 0.0f)
      {
        angle -= (Time.deltaTime * 360.0f * mPlaySpeed);
        if (angle < 0.0f)
        {
          angle = 0.0f;
        }
        float alpha = Mathf.Sin(angle * Mathf.Deg2Rad);
        mCharacterL.color = new Color(1, 1, 1, alpha);
        yield return 0;
      }
      Destroy(mCharacterL.gameObject);
      mCharacterL = null;
    }
  }

  /// <summary>
	/// キャラOUT
	/// </summary>
	/// <param name="command"></param>
	/// <returns></returns>
	public IEnumerator CmdCharOutR(StoryCommandData command)
	{
    mCharacterNoR = null;

    if (mPlaySpeed != 1f)
		{
			yield break;
		}

    if (mCharacterR != null)
    {
      float angle = 90.0f;
      while (angle > 0.0f)
      {
        angle -= (Time.deltaTime * 360.0f * mPlaySpeed);
        if (angle < 0.0f)
        {
          angle = 0.0f;
        }
        float alpha = Mathf.Sin(angle * Mathf.Deg2Rad);
        mCharacterR.color = new Color(1, 1, 1, alpha);
        yield return 0;
      }
      Destroy(mCharacterR.gameObject);
      mCharacterR = null;
    }
  }

  /// <summary>
  /// キャラ変更(左)
  /// </summary>
  /// <param name="command"></param>
  /// <returns></returns>
  public IEnumerator CmdCharChangeL(StoryCommandData command)
  {
    // Ignored entirely when no character is on this side, so the recorded name is not updated
    // either.
    if (mCharacterL != null)
    {
      mCharacterNoL = command.param0;

      if (mPlaySpeed != 1f)
		  {
			  yield break;
		  }

      UISprite sprite = Util.CreateSprite("CharL", mAnchorBottomLeft.gameObject, mAtlasStory);
		  Util.SetSpriteInfo(sprite, command.param0, mBaseDepth + 9, Vector3.zero, ZOOM_RATIO_VEC3, false, UIWidget.Pivot.Center);
      sprite.pivot = UIWidget.Pivot.Bottom;
		  sprite.transform.localPosition = new Vector3(120, 150, 0);

      float angle = 0f;
      while (angle < 90.0f)
      {
        angle += (Time.deltaTime * 360.0f * mPlaySpeed);
        if (angle > 90.0f)
        {
          angle = 90.0f;
        }
        float alpha = Mathf.Sin(angle * Mathf.Deg2Rad);
        sprite.color = new Color(1, 1, 1, alpha);
        // Crossfade: the new sprite's alpha rises as the old one's falls, and their sum stays 1.
        mCharacterL.color = new Color(1, 1, 1, 1 - alpha);
        yield return 0;
      }

      // The new sprite takes over the field once the old one is gone.
      Destroy(mCharacterL.gameObject);
      mCharacterL = sprite;
    }
  }

  /// <summary>
	/// キャラ変更(右)
	/// </summary>
	/// <param name="command"></param>
	/// <returns></returns>
	public IEnumerator CmdCharChangeR(StoryCommandData command)
	{
    // Same as the left side, placed and mirrored as in CmdCharInR.
    if (mCharacterR != null)
    {
      mCharacterNoR = command.param0;
      if (mPlaySpeed != 1f)
		  {
			  yield break;
		  }

      UISprite sprite = Util.CreateSprite("CharR", mAnchorBottomRight.gameObject, mAtlasStory);
		  Util.SetSpriteInfo(sprite, command.param0, mBaseDepth + 9, Vector3.zero, ZOOM_RATIO_VEC3, false, UIWidget.Pivot.Center);
      sprite.pivot = UIWidget.Pivot.Bottom;
		  sprite.transform.localPosition = new Vector3(-120, 150, 0);
      sprite.transform.localScale = new Vector3(-1, 1, 1);

      float angle = 0f;
      while (angle < 90.0f)
      {
        angle += (Time.deltaTime * 360.0f * mPlaySpeed);
        if (angle > 90.0f)
        {
          angle = 90.0f;
        }
        float alpha = Mathf.Sin(angle * Mathf.Deg2Rad);
        sprite.color = new Color(1, 1, 1, alpha);
        mCharacterR.color = new Color(1, 1, 1, 1 - alpha);
        yield return 0;
      }

      Destroy(mCharacterR.gameObject);
      mCharacterR = sprite;
    }
  }

  /// <summary>
	/// 吹き出しIN
	/// </summary>
	/// <param name="command"></param>
	/// <returns></returns>
  public IEnumerator CmdBalloonIn(StoryCommandData command)
	{
		// Blocks the dispatch loop until the balloon has finished its pop-in.
		mTaskWait = true;

    mBalloonIsLetter = false;
    mBalloonSenderPos = Vector2.zero;

    string tailName = string.Empty;
    string balloonName = string.Empty;
    float tx;
    bool flip;
    // "L" puts the tail 100 units left and the sender 150 right; any other value mirrors both and
    // flips the tail.
    if (command.param0 == "L")
    {
      tx = -100f;
      mBalloonSenderPos.x = 150f;
      flip = false;
    }
    else
    {
      tx = 100f;
      mBalloonSenderPos.x = -150f;
      flip = true;
    }
    // "SPEAK" picks one balloon and tail pair; any other value picks the other and puts the sender
    // 5 units higher.
    if (command.param1 == "SPEAK")
    {
      tailName = "8";
      balloonName = "7";
      mBalloonSenderPos.y = -115f;

      mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_BALLOON_SPEAK);
    }
    else
    {
      tailName = "6";
      balloonName = "5";
      mBalloonSenderPos.y = -110;

      mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_BALLOON_SPEAK);
    }

    float yFactor = 1f;
    // A letter balloon is 25% taller, and later text is laid out from its top-left.
    if (command.param2 == "LETTER")
    {
      mBalloonIsLetter = true;
      yFactor = 1.25f;
    }

    // Starts at 720 above the bottom anchor.
    mBalloon = Util.CreateSprite("Balloon", mAnchorBottom.gameObject, mAtlasCOMMON);
    Vector3 _ballonScale = new Vector3(ZOOM_RATIO_VEC3.x, ZOOM_RATIO_VEC3.y * yFactor, ZOOM_RATIO_VEC3.z);
		Util.SetSpriteInfo(mBalloon, balloonName, mBaseDepth + 1, new Vector3(0, 720, 0), _ballonScale, false, UIWidget.Pivot.Center);
    mBalloon.type = UIBasicSprite.Type.Sliced;

		mBalloonTail = Util.CreateSprite("BalloonTail", mBalloon.gameObject, mAtlasCOMMON);
		// The tail is a child of the balloon so it moves and scales with it; for a letter it sits
		// at -200 instead of -160.
		Util.SetSpriteInfo(mBalloonTail, tailName, mBaseDepth + 2, new Vector3(tx, -160 * yFactor, 0), ZOOM_RATIO_VEC3, flip, UIWidget.Pivot.Center);

    // First phase over 0.25 s: the scale rises with sin, x 0.2 above and y 0.2 below it, giving a
    // squashed pop.
    float angle = 0.0f;
    while (angle < 90.0f)
    {
      angle += (Time.deltaTime * 360.0f * mPlaySpeed);
      if (angle > 90.0f)
      {
        angle = 90.0f;
      }

      float scale = Mathf.Sin(angle * Mathf.Deg2Rad);
      mBalloon.transform.localScale = new Vector3(scale + 0.2f, scale - 0.2f, 1.0f);
      // While skipping, the loops do not yield and the animation finishes within this frame.
      if (mPlaySpeed == 1f)
      {
        yield return 0;
      }
    }

    // Second phase over 0.6 s (540 degrees at 900 per second): a wobble of one and a half cycles
    // whose size falls from 0.2 to 0, with x and y in opposite phase.
    angle = 0;
    while (angle < 540.0f)
    {
      angle += (Time.deltaTime * 900.0f * mPlaySpeed);
      if (angle > 540.0f)
      {
        angle = 540.0f;
      }

      // At 180 degrees the ratio is 0.2 - 0.2/3 ≈ 0.133, so the scale is about (0.867, 1.133); at
      // 540 the ratio is 0 and the scale is exactly (1, 1).
      float ratio = 0.2f - 0.2f * angle * (1.0f / 540.0f);
      float xscale = Mathf.Cos(angle * Mathf.Deg2Rad);
      float yscale = -Mathf.Cos(angle * Mathf.Deg2Rad);
      mBalloon.transform.localScale = new Vector3(1.0f + xscale * ratio,  1.0f + yscale * ratio, 1f);
      if (mPlaySpeed == 1f)
      {
        yield return 0;
      }
    }

    mTaskWait = false;
  }

  /// <summary>
	/// 吹き出しOUT
	/// </summary>
	/// <param name="command"></param>
	/// <returns></returns>
  public IEnumerator CmdBalloonOut(StoryCommandData command)
	{
		// Blocks dispatch while the balloon shrinks to nothing over 0.25 s.
		mTaskWait = true;

    if (mBalloon != null)
    {
      float angle = 90.0f;
      while (angle > 0f)
      {
        angle -= (Time.deltaTime * 360.0f * mPlaySpeed);
        if (angle < 0.0f)
        {
          angle = 0.0f;
        }
        float scale = Mathf.Sin(angle * Mathf.Deg2Rad);
        // Setting z to 0 as well as x and y flattens the balloon completely at the end.
        mBalloon.transform.localScale = new Vector3(scale, scale, 0.0f);
        if (mPlaySpeed == 1f)
        {
          yield return 0;
        }
      }
      // Tail, text, image and sender are children of the balloon and are destroyed with it, so
      // only their references are cleared.
      Destroy(mBalloon.gameObject);
      mBalloon = null;
      mBalloonTail = null;
      mBalloonText = null;
      mBalloonImage = null;
      mBalloonSender = null;
    }

    mTaskWait = false;
  }

  /// <summary>
	/// 吹き出しテキスト
	/// </summary>
	/// <param name="command"></param>
	/// <returns></returns>
  public IEnumerator CmdBalloonText(StoryCommandData command)
	{
		// Typewriter text. It blocks dispatch until the whole string is shown and does nothing
		// without a balloon.
		mTaskWait = true;

    if (mBalloon != null)
    {
      // The new text replaces any text or image already in the balloon.
      if (!!mBalloonText)
      {
        Destroy(mBalloonText.gameObject);
        mBalloonText = null;
      }
      if (!!mBalloonImage)
      {
        Destroy(mBalloonImage.gameObject);
        mBalloonImage = null;
      }

      mBalloonText = Util.CreateLabel("BalloonText", mBalloon.gameObject, mFont);
      float yOffs = 0;
      UIWidget.Pivot pivot = UIWidget.Pivot.Left;
      // Letter text hangs from the top-left, 120 units up; other text is centered vertically on
      // the left edge.
      if (mBalloonIsLetter)
      {
        yOffs = 120;
        pivot = UIWidget.Pivot.TopLeft;
      }
      Util.SetLabelInfo(mBalloonText, string.Empty, mBaseDepth + 2, new Vector3(-200, yOffs, 0), 26, 500, 0, pivot);
      
      mBalloonText.overflowMethod = UILabel.Overflow.ResizeHeight;
		  mBalloonText.SetDimensions(410, 52);
      mBalloonText.spacingY = 6;
      // The label shows empty for one frame before the first character.
      yield return 0;

      string param = command.param0;
      // Every string starts in black, so text without tags is black.
      string text = mLabelCmd["[黒]"];
      int charCount = 0;
      int charNum = 1;
      // Each step takes charNum characters from charCount: normally 1, 2 after a frame with a
      // touch held (mTouchCnd), and the whole rest while skipping.
      while (charCount < param.Length)
      {
        // Skipping mid-text shows all that is left in this step.
        if (mPlaySpeed != 1f)
        {
			    charNum = param.Length;
		    }

        // Shortens the last chunk so it does not run past the end of the string.
        int sub = param.Length - (charCount + charNum);
        if (sub < 0)
      	{
      	  charNum += sub;
      	}
        string subStr = param.Substring(charCount, charNum);

        // コマンド処理
        int findCmd = subStr.IndexOf("[");
        // A chunk containing '[' shows the text before it, then the tag from that '[' to the next
        // ']', both in one step with no wait. The text is expected to close every '[' with ']'.
        // Example "A[赤]B": step 1 shows "A"; step 2 reads "[赤]", appends "[FF0000]" and moves
        // charCount to 4; step 3 shows "B", giving "[000000]A[FF0000]B".
        if (findCmd >= 0)
        {
          int orgRemLen = subStr.Length;
          charNum = 0;

          // まず[以降削除
          subStr = subStr.Remove(findCmd);
          charNum = subStr.Length;
          int remLen = orgRemLen - charNum;   // コマンドのサイズ

          // Both searches start at charCount, so they find the tag that this chunk's '[' opens.
          int index = param.IndexOf("[", charCount);    // コマンド開始文字の探索
          int index2 = param.IndexOf("]", charCount) + 1;// コマンド終了文字の探索
          string cmdBuf = param.Substring(index, index2 - index);
          charNum += cmdBuf.Length;

          // An unknown tag is still skipped over; it just adds nothing to the label.
          if (mLabelCmd.ContainsKey(cmdBuf))
          {
            subStr += mLabelCmd[cmdBuf];
          }

          charCount += charNum;
          text += subStr;
          mBalloonText.text = text;
          // The next chunk is as long as the part of this chunk that began at '[': 1 when one
          // character is read per step.
          charNum = remLen;
        }
        else
        {
          // Plain characters are shown, then the next step goes back to one character.
          charCount += charNum;
          text += subStr;
          mBalloonText.text = text;
          charNum = 1;

          // Full-width and half-width spaces go out without a pause.
          if (subStr == "　" || subStr == " ")
		      {
			      continue;
		      }

          // About 25 ms of unscaled time per character; with a touch held there is no pause and
          // the next step takes two characters.
          float waitTime = 0.025f;
		      if (mGame.mTouchCnd)
		      {
			      waitTime = 0f;
						charNum = 2;
		      }
		      while (waitTime > 0)
		      {
			      waitTime -= Time.deltaTime;
			      yield return 0;
		      }
          // An extra frame after the wait, so at least one frame passes per character even with no
          // pause.
          yield return 0;
        }
      }
    }

    mTaskWait = false;
  }
  
  /// <summary>
	/// 吹き出し画像
	/// </summary>
	/// <param name="command"></param>
	/// <returns></returns>
  public IEnumerator CmdBalloonImage(StoryCommandData command)
	{
		// Puts an image in the balloon in place of any text or image, with the same two-phase pop
		// as CmdBalloonIn.
		mTaskWait = true;

    if (mBalloon != null)
    {
      if (!!mBalloonText)
      {
        Destroy(mBalloonText.gameObject);
        mBalloonText = null;
      }
      if (!!mBalloonImage)
      {
        Destroy(mBalloonImage.gameObject);
        mBalloonImage = null;
      }

      // The image comes from the story atlas, named by param0, and is centered on the balloon.
      mBalloonImage = Util.CreateSprite("BalloonImage", mBalloon.gameObject, mAtlasStory);
		  Util.SetSpriteInfo(mBalloonImage, command.param0, mBaseDepth + 2, Vector3.zero, ZOOM_RATIO_VEC3, false, UIWidget.Pivot.Center);

      float angle = 0.0f;
      while (angle < 90.0f)
      {
        angle += (Time.deltaTime * 360.0f * mPlaySpeed);
        if (angle > 90.0f)
        {
          angle = 90.0f;
        }

        float scale = Mathf.Sin(angle * Mathf.Deg2Rad);
        mBalloonImage.transform.localScale = new Vector3(scale + 0.2f, scale - 0.2f, 1.0f);
        if (mPlaySpeed == 1f)
        {
          yield return 0;
        }
      }

      angle = 0;
      while (angle < 540.0f)
      {
        angle += (Time.deltaTime * 900.0f * mPlaySpeed);
        if (angle > 540.0f)
        {
          angle = 540.0f;
        }

        float ratio = 0.2f - 0.2f * angle * (1.0f / 540.0f);
        float xscale = Mathf.Cos(angle * Mathf.Deg2Rad);
        float yscale = -Mathf.Cos(angle * Mathf.Deg2Rad);
        mBalloonImage.transform.localScale = new Vector3(1.0f + xscale * ratio,  1.0f + yscale * ratio, 1f);
        if (mPlaySpeed == 1f)
        {
          yield return 0;
        }
      }
    }

    mTaskWait = false;
  }

  /// <summary>
	/// 吹き出し差出人
	/// </summary>
	/// <param name="command"></param>
	/// <returns></returns>
  public IEnumerator CmdBalloonSender(StoryCommandData command)
	{
		// Blocks dispatch during a 90/210 ≈ 0.43 s fade-in of the sender sprite.
		mTaskWait = true;
    
    // Only letter balloons get a sender; otherwise the command just ends.
    if (mBalloonIsLetter && mBalloon != null)
    {
      if (!!mBalloonSender)
      {
        Destroy(mBalloonSender.gameObject);
        mBalloonSender = null;
      }

      mBalloonSender = Util.CreateSprite("BalloonSender", mBalloon.gameObject, mAtlasStory);
		  Util.SetSpriteInfo(mBalloonSender, command.param0, mBaseDepth + 2, mBalloonSenderPos, ZOOM_RATIO_VEC3, false, UIWidget.Pivot.Center);

      float angle = 0.0f;
      while (angle < 90.0f)
      {
        // The alpha follows sin from clear to white, so it rises fastest at the start.
        angle += (Time.deltaTime * 210.0f * mPlaySpeed);
        if (angle > 90.0f)
        {
          angle = 90.0f;
        }

        float scale = Mathf.Sin(angle * Mathf.Deg2Rad);
        mBalloonSender.color = Color.Lerp(Color.clear, Color.white, scale);
        yield return 0;
      }
    }

    mTaskWait = false;
  }

  /// <summary>
  /// タップ待ち
  /// </summary>
  /// <param name="command"></param>
  /// <returns></returns>
  public IEnumerator CmdTapWait(StoryCommandData command)
  {
    // Blocks dispatch until a tap outside the share button while the state is DO.
    mTaskWait = true;
    bool tapped = false;

    do
    {
      // Only a touch that began this frame counts; a held touch does not.
      if (mGame.mTouchDownTrg)
      {
        Vector3 tapPos = mCamera.ScreenToWorldPoint(mGame.mTouchPos);
        tapped = IsValidTap(tapPos);
      }

      // Skipping ends the wait at once, even without a tap.
      if (mPlaySpeed != 1f)
		  {
			  mTaskWait = false;
			  yield break;
		  }

      yield return 0;
    }
    while(tapped == false);

    mTaskWait = false;
  }

  /// <summary>
  /// 有効なタップか判定
  /// </summary>
  /// <param name="worldPos"></param>
  /// <returns></returns>
  public bool IsValidTap(Vector3 worldPos)
  {
    // A tap made while the post dialog is open (WAIT) or while ending does not advance the demo.
    if(mState.GetStatus() != CollaboDemoManager.STATE.DO)
      return false;

    if(mScreenShotButton != null)
    {
      Bounds bound = mScreenShotButton.GetComponent<BoxCollider>().bounds;
      // Copies the collider's depth so Contains compares only x and y.
      worldPos.z = bound.center.z;
      bool contained =  bound.Contains(worldPos);

      if(contained)
        return false;
    }
    
    return true;
  }
  
  /// <summary>
  /// ウエイト
  /// </summary>
  /// <param name="command"></param>
  /// <returns></returns>
  public IEnumerator CmdWait(StoryCommandData command)
  {
    // Waits param0 seconds, parsed as a float; "1.5" waits 1.5 s at normal speed.
    mTaskWait = true;
    // param0 must parse as a float, or float.Parse throws and the demo never clears mTaskWait.
    float time = float.Parse(command.param0);
    while (time > 0f)
    {
      if (mPlaySpeed != 1f)
      {
        mTaskWait = false;
        yield break;
      }

      // Scaled by mPlaySpeed, although skipping already ends the wait above.
      time -= (Time.deltaTime * mPlaySpeed);
      yield return 0;
    }

    mTaskWait = false;
  }

  //
  // Common Callback
  //
  
  /// <summary>
  /// sub dialogs.
  /// </summary>
  private void CloseSubDialogs()
  {
    // Only the link dialog is closed here; the post dialog is not touched.
    if (mLinkDialog != null)
      mLinkDialog.Close();
  }

  /// <summary>
  /// skip pushed
  /// </summary>
  public void OnSkipPushed()
  {
    // Ignored unless commands are running, skipping is enabled and taps are enabled.
    if (mState.GetStatus() != STATE.DO) return;
    if (!mSkipEnable)	return;
    if (!mTapEnabe)	return;
		
    // While the last dispatched command is not an external link, skipping speeds playback to 640
    // and the script runs on with most commands dropped.
    if (String.Compare(mCommandName, "EXTERNAL_LINK") != 0)
    {
      mPlaySpeed = 640f;
    }
    else
    {
      // During an external link the demo is cancelled instead, ending after the CANCEL countdown.
      mState.Reset(STATE.CANCEL, true);
    }

    mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
  }

  /// <summary>
  /// mail pushed
  /// </summary>
  public void OnScreenShotPushed()
  {
    // Opens the post dialog and pauses command dispatch until it closes.
    if (mState.GetStatus() != STATE.DO) return;
    if (!mTapEnabe) return;

    // WAIT stops Update from calling Do; running coroutines carry on.
    mState.Reset(STATE.WAIT, true);

    GameObject parent = mAnchor.gameObject.gameObject;
    mPostDialog = Util.CreateGameObject("PostDialog", parent).AddComponent<PostDialog>();
    mPostDialog.SetClosedCallback(OnPostDialogClosed);
    mPostDialog.SetBaseDepth(mBaseDepth + 70);
    mPostDialog.PostType = PostDialog.POST_TYPE.COLLABO;
    mPostDialog.SetCollaboPackage(mCollaboPackage);

    return;
  }

  //
  // PostDialog Delegate
  //

  void OnPostDialogClosed()
  {
    // Dispatch resumes only if nothing else changed the state while the dialog was open.
    Destroy(mPostDialog.gameObject);
    mPostDialog = null;
    if (mState.GetStatus() == STATE.WAIT)
    {
      mState.Change(STATE.DO);
    }
  }

	/// <summary>
	/// POSTダイアログ開いていますか？
	/// </summary>
	public bool IsPostDialogEnabled()
	{
		// True from when the share button opens the post dialog until it reports being closed.
		return mPostDialog != null;
	}

  /// <summary>
	/// ストーリーデモのタップ制御
	/// </summary>
  public void SetTapEnable(bool enable)
  {
    // When false, the skip button, back key and share button are ignored.
    mTapEnabe = enable;
  }
  public void SetBaseDepth(int depth)
  {
    // Read by Start and by every command, so it should be set before Start.
    mBaseDepth = depth;
  }
  public void SetSkipEnable(bool enable)
  {
    mSkipEnable = enable;
  }
	public void SetCollaboPackage(CollaboPackage collaboPackage)
  {
    mCollaboPackage = collaboPackage;
  }
	public void SetEventAtlas(JALTAROImage atlas)
  {
    mEventAtlas = atlas;
  }
	public void SetParentObject(GameObject parent)
  {
    mParentObject = parent;
  }
	/// <summary>
	/// Null or empty leaves any earlier subtitle in place, so a subtitle cannot be turned off here.
	/// </summary>
	public void SetSubTitle(string subtitle)
  {
    // サブタイトル文字データがはいってきたら、サブタイトルを表示する
    if (!string.IsNullOrEmpty(subtitle))
    {
      mSubTitleEnable = true;
      mSubTitleDesc = subtitle;
    }
  }

  /// <summary>
  /// Drops a header from the top over 0.5 s. It uses mEventAtlas, so SetEventAtlas must be called
  /// before this command runs.
  /// </summary>
  public IEnumerator CmdTitleIn(StoryCommandData command)
  {
    // Header sprite in the event atlas, 520 by 136, hanging from its top edge.
    UISprite dlgHeader = Util.CreateSprite("Header", mAnchorTop.gameObject, mEventAtlas);
		Util.SetSpriteInfo(dlgHeader, SPRITE_TITLE_NAME, mBaseDepth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
    float headPosY = -4;
    // On 2:1 screens the header sits lower by the top safe-area edge.
    if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
    {
      headPosY = -4 - SDGraphics.SafeArea.EdgeTopY;
    }
		dlgHeader.type = UIBasicSprite.Type.Sliced;
		dlgHeader.gameObject.transform.localPosition = new Vector3(0, headPosY, 0);
		dlgHeader.fillDirection = UIBasicSprite.FillDirection.Horizontal;
		dlgHeader.SetDimensions(520, 136);
		dlgHeader.pivot = UIWidget.Pivot.Top;

		UILabel dlgLabel;
    int textSize = 28;
    int titlePosY = -76;
    int titleHeight = 28;
    // A newline after the first character makes the title two lines: smaller text, a taller box
    // and a higher position.
    if (command.param0.IndexOf("\n") > 0)
    {
      textSize = 26;
      titlePosY = -59;
      titleHeight = 52;
    }

    mHeader = dlgHeader;

    dlgLabel = Util.CreateLabel("Title", dlgHeader.gameObject, mFont); 
		Util.SetLabelInfo(dlgLabel, string.Empty, mBaseDepth + 3, Vector3.zero, textSize, 0, 0, UIWidget.Pivot.Center);
		Util.SetLabelText(dlgLabel, command.param0);
		dlgLabel.gameObject.transform.localPosition = new Vector3(0, titlePosY, 0);
		dlgLabel.color = new Color32(94, 24, 9, 255);
		dlgLabel.SetDimensions(460, titleHeight);
		dlgLabel.overflowMethod = UILabel.Overflow.ShrinkContent;

    // With a subtitle, the title moves up to -56 and the subtitle goes below it, 6 units lower for
    // a two-line title.
    if (mSubTitleEnable)
    {
      dlgLabel.gameObject.transform.localPosition = new Vector3(0, -56, 0);
      dlgLabel = Util.CreateLabel("Desc", dlgHeader.gameObject, mFont); 
			Util.SetLabelInfo(dlgLabel, string.Empty, mBaseDepth + 3, Vector3.zero, 26, 0, 0, UIWidget.Pivot.Center);
      Util.SetLabelText(dlgLabel, mSubTitleDesc);

      if (command.param0.IndexOf("\n") > 0) // 改行を含む
      {
        dlgLabel.gameObject.transform.localPosition = new Vector3(0, -100, 0);
      }
      else
      {
        dlgLabel.gameObject.transform.localPosition = new Vector3(0, -94, 0); // 通常
      }
      dlgLabel.color = new Color32(94, 24, 9, 255);
      dlgLabel.SetDimensions(460, 26);
      dlgLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
    }
    float angle = 0.0f;
    // Not scaled by mPlaySpeed; this command is not started while skipping.
    while (angle < 90.0f)
    {
      angle += (Time.deltaTime * 180.0f);
      if (angle > 90.0f)
      {
        angle = 90.0f;
      }

      // At 30 degrees sin is 0.5, so the header sits 90 above its resting place.
      float offs = 180.0f * (1.0f - Mathf.Sin(angle * Mathf.Deg2Rad));
      mHeader.transform.localPosition = new Vector3(0, offs + headPosY, 0);
      yield return 0;
    }
  }
  /// <summary>
  /// Slides the header up 180 units over 0.5 s and then destroys it.
  /// </summary>
  public IEnumerator CmdTitleOut(StoryCommandData command)
  {
    if (mHeader != null)
    {
      float angle = 90.0f;
      while (angle > 0.0f)
      {
        angle -= (Time.deltaTime * 180.0f);
        if (angle < 0.0f)
        {
          angle = 0.0f;
        }

        float offs = 180.0f * (1.0f - Mathf.Sin(angle * Mathf.Deg2Rad));
        mHeader.transform.localPosition = new Vector3(0, offs, 0);
        yield return 0;
      }

      Destroy(mHeader.gameObject);
      mHeader = null;
    }
  }

  /// <summary>
  /// Called at END with the demo key when the link was taken.
  /// </summary>
  public void SetLinkPushedCallback(OnLinkPushe callback)
  {
    OnLinkedCallback = callback;
  }

  /// <summary>
  /// Removes the balloon and both characters, then recreates the characters from the recorded names
  /// so the screen matches where the script has reached after a skip.
  /// </summary>
  protected void ReBuildScreen()
  {
    // いったん非表示
    if (mBalloon != null)
    {
      Destroy(mBalloon.gameObject);
    }
    if (mBalloonTail != null)
    {
      Destroy(mBalloonTail.gameObject);
    }
    if (mBalloonText != null)
    {
      Destroy(mBalloonText.gameObject);
    }
    if (mBalloonImage != null)
    {
      Destroy(mBalloonImage.gameObject);
    }
    if (mBalloonSender != null)
    {
      Destroy(mBalloonSender.gameObject);
    }
    if (mCharacterL != null)
    {
      Destroy(mCharacterL.gameObject);
    }
    if (mCharacterR != null)
    {
      Destroy(mCharacterR.gameObject);
    }
    // キャラ戻す
    if (mCharacterNoL != null)
    {
      // Recreated at full alpha, with the same place and depth as CmdCharInL.
      mCharacterL = Util.CreateSprite("CharL", mAnchorBottomLeft.gameObject, mAtlasStory);
      Util.SetSpriteInfo(mCharacterL, mCharacterNoL, mBaseDepth + 9, Vector3.zero, ZOOM_RATIO_VEC3, false, UIWidget.Pivot.Center);
      mCharacterL.pivot = UIWidget.Pivot.Bottom;
		  mCharacterL.transform.localPosition = new Vector3(120, 150, 0);
    }

    if (mCharacterNoR != null)
    {
      mCharacterR = Util.CreateSprite("CharR", mAnchorBottomRight.gameObject, mAtlasStory);
      Util.SetSpriteInfo(mCharacterR, mCharacterNoR, mBaseDepth + 9, Vector3.zero, ZOOM_RATIO_VEC3, false, UIWidget.Pivot.Center);
      mCharacterR.pivot = UIWidget.Pivot.Bottom;
		  mCharacterR.transform.localPosition = new Vector3(-120, 150, 0);
      mCharacterR.transform.localScale = new Vector3(-1, 1, 1);
    }
  }

  /// <summary>
  /// Runs even while skipping. With a link URL it stops the skip, restores the screen and blocks
  /// until the link dialog is gone.
  /// </summary>
  public virtual IEnumerator CmdExternalLink(StoryCommandData command)
  {
    if (mCollaboPackage == null)
    {
      yield break;
    }

    // Both lookups use the package's own collabo ID.
    string url = mCollaboPackage.GetLinkURL(mCollaboPackage.GetCollaboID());
    if (string.IsNullOrEmpty(url))
    {
      // With no URL and no to-do type, the link counts as taken without showing a dialog, so END
      // fires the link callback.
      if (string.IsNullOrEmpty(mCollaboPackage.GetLinkInfo(mCollaboPackage.GetCollaboID()).ToDoType))
      {
        mTapLinked = true;
      }
      yield break;
    }

    // スキップ中なら画面を再構築
		if (mPlaySpeed != 1f)
		{
			// A skip has dropped characters and balloons, so the screen is rebuilt before the
			// dialog appears.
			ReBuildScreen();
		}

    // Set here, after the early exits, so a demo with no link never blocks.
    mTaskWait = true;
    // Playback returns to normal speed for the rest of the script.
    mPlaySpeed = 1.0f;
    // 外部リンク情報ダイアログ
    mLinkDialog = Util.CreateGameObject("CollaboTodoDialog", gameObject).AddComponent<StoryDemoLinkDialog>();
    mLinkDialog.SetClosedCallback(OnLinkDialogClosed);
    mLinkDialog.Init(mEventAtlas, new StoryDemoLinkDialogData(mCollaboPackage), this);
    SetSkipEnable(false); // 以降スキップボタンは非表示
    // Skip stays disabled for the rest of the demo and the button is removed.
    if (mSkipButton != null)
    {
      Destroy(mSkipButton.gameObject);
      mSkipButton = null;
    }

    // Waits until mLinkDialog compares equal to null; OnLinkDialogClosed has already cleared
    // mTaskWait and recorded the choice.
    while (mLinkDialog != null)
    {
      yield return 0;
    }

    mTaskWait = false;
  }

  /// <summary>
  /// Records whether the link button was used, for the link callback at END.
  /// </summary>
  public void OnLinkDialogClosed(bool tapLinkButton)
  {
    mTapLinked = tapLinkButton;
    mTaskWait = false;
  }

  /// <summary>
  /// グレアウトのオンオフ
  /// </summary>
  /// <param name="enable"></param>
	public void SetGrayOutEnable(bool enable)
  {
    // Must be set before BG_IN or BG_OUT run to take effect.
    mGrayOutEnable = enable;
  }
  
  /// <summary>
  /// Raises the gray screen alpha by 0.06 per frame, not per second, so 0 to 0.5 takes 9 frames (8
  /// steps reach 0.48, the 9th is clamped).
  /// </summary>
  public IEnumerator GrayOut()
  {
    if (!mGrayOutEnable)
    {
      yield break;
    }

    if(mGrayScreen == null)
    {
			JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
			mGrayScreen = Util.CreateSprite("GrayScreen", gameObject, atlas);
			Util.SetSpriteInfo(mGrayScreen, "1", 49, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
			mGrayScreen.type = UIBasicSprite.Type.Advanced;
			mGrayScreen.leftType = UIBasicSprite.AdvancedType.Sliced;
			mGrayScreen.rightType = UIBasicSprite.AdvancedType.Sliced;
			mGrayScreen.topType = UIBasicSprite.AdvancedType.Sliced;
			mGrayScreen.bottomType = UIBasicSprite.AdvancedType.Sliced;
			mGrayScreen.centerType = UIBasicSprite.AdvancedType.Sliced;
			mGrayScreen.SetDimensions(Def.FADE_SCREEN_X, Def.FADE_SCREEN_Y);
			mGrayScreen.color = new Color(1f, 1f, 1f, 0f);
			mGrayScreen.transform.localPosition = Vector3.zero;
    }

    // Stops a running GrayIn after its next frame.
    if(mGrayInFuncEnable)
    {
      mGrayInFuncEnable = false;
    }

    mGrayOutFuncEnable = true;
    float target_alpha = 0;
    
    // Checks its flag after each yield, so a later GrayIn ends this loop.
    while(target_alpha < 0.5f)
    {
      target_alpha += 0.06f;
      if(target_alpha > 0.5f)
      {
        target_alpha = 0.5f;
      }
      
      mGrayScreen.color = new Color(1f, 1f, 1f, target_alpha);
      yield return 0;
      
      if(!mGrayOutFuncEnable)
      {
        yield break;
      }
    }
  }
  
  /// <summary>
  /// Lowers the gray screen from 0.5 to 0 in 9 frames and then destroys it. When no gray screen
  /// exists, it creates one at depth 19 and full gray.
  /// </summary>
  public IEnumerator GrayIn()
  {
    if (!mGrayOutEnable)
    {
      yield break;
    }

    if(mGrayScreen == null)
    {
			JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
			mGrayScreen = Util.CreateSprite("GrayScreen", gameObject, atlas);
			Util.SetSpriteInfo(mGrayScreen, "1", 19, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
			mGrayScreen.type = UIBasicSprite.Type.Advanced;
			mGrayScreen.leftType = UIBasicSprite.AdvancedType.Sliced;
			mGrayScreen.rightType = UIBasicSprite.AdvancedType.Sliced;
			mGrayScreen.topType = UIBasicSprite.AdvancedType.Sliced;
			mGrayScreen.bottomType = UIBasicSprite.AdvancedType.Sliced;
			mGrayScreen.centerType = UIBasicSprite.AdvancedType.Sliced;
			mGrayScreen.SetDimensions(Def.FADE_SCREEN_X, Def.FADE_SCREEN_Y);
			mGrayScreen.color = new Color(1f, 1f, 1f, 0.5f);
			mGrayScreen.transform.localPosition = Vector3.zero;
    }

    // Stops a running GrayOut after its next frame.
    if(mGrayOutFuncEnable)
    {
      mGrayOutFuncEnable = false;
    }

    mGrayInFuncEnable = true;
    float target_alpha = 0.5f;
    
    while(target_alpha > 0.0f)
    {
      target_alpha -= 0.06f;
      if(target_alpha < 0.0f)
      {
        target_alpha = 0.0f;
      }
      
      mGrayScreen.color = new Color(1f, 1f, 1f, target_alpha);
      yield return 0;
      
      if(!mGrayInFuncEnable)
      {
        yield break;
      }
    }
    
    // Reached only when the fade completes; a GrayOut started meanwhile leaves the screen in
    // place.
    Destroy(mGrayScreen.gameObject);
  }

  /// <summary>
  /// DO runs commands, END tears down, CANCEL waits before END, WAIT pauses dispatch for the post
  /// dialog.
  /// </summary>
  public enum STATE
	{
		DO,
		END,
		CANCEL,
		WAIT,
	}

  /// <summary>
  /// Both callbacks receive mDemoKey.
  /// </summary>
  public delegate void OnDemoFinished(string key);
  public delegate void OnLinkPushe(string key);
  /// <summary>
  /// Only STORY is checked, in the CANCEL branch of Update.
  /// </summary>
  private enum MODE
  {
    STORY,
    POST,
  }
}
