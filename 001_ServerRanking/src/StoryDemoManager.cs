/*
 * Plays a scripted story scene by reading a list of commands from a binary resource and running
 * each one as a coroutine that builds and animates sprites, speech balloons and buttons. The
 * caller first calls ChangeStoryDemo, and SetLoadFromCollabo if needed, because Start reads
 * mDemoKey and loadCollabo to choose which character atlas to load. Update steps through the
 * command list one entry per frame while mTaskWait is false, so blocking commands pause the script
 * until their coroutine clears the flag. Skip, back-key and screenshot handlers move the shared
 * state to CANCEL or WAIT, and reaching END tears the scene down and reports the demo key to the
 * caller.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class StoryDemoManager : MonoBehaviour
{
	/// <summary>
	/// Update reads this state each frame: DO advances the script, CANCEL counts down before
	/// ending, END tears down, and WAIT freezes the script while a screenshot is handled.
	/// </summary>
	public enum STATE
	{
		DO = 0,
		END,
		CANCEL,
		WAIT
	}
	
	/// <summary>
	/// Starts in DO, so the script runs as soon as Start has finished loading assets.
	/// </summary>
	private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.DO);

	/* initial value */

	private GameMain			mGame;
	private GameStateMain		mGameState;
	private Camera				mCamera;
	private UIAnchor			mAnchor;
	private UIAnchor			mAnchorBottom;
	private UIAnchor			mAnchorBottomRight;
	private UIAnchor			mAnchorBottomLeft;

	/// <summary>
	/// Receives the demo key given to ChangeStoryDemo once the scene has been destroyed.
	/// </summary>
	public delegate void OnDemoFinished(string key);
	private string				mDemoKey;
	private JALTAROImage			mAtlas;
	private JALTAROImage			mAtlasCOMMON;
	private JALTAROImage			mAtlasLCUI;
	private UIFont				mFont;

	private UISprite			mCharacterL;
	private UISprite			mCharacterR;
	private UISprite			mBG;
	private UIImageButton		mSkipButton;
	private UIImageButton		mScreenShotButton;

	private UISprite			mBalloon;
	private UISprite			mBalloonTail;
	private UILabel				mBalloonText;
	private UISprite			mBalloonImage;
	private bool				mBalloonIsLetter;
	private Vector2				mBalloonSenderPos;
	private UISprite			mBalloonSender;


	/// <summary>
	/// Set by the blocking commands (balloon, text, image, sender, tap wait and wait) and cleared
	/// when their animation ends; while it is true Update neither runs a command nor advances
	/// mCurrentIndex.
	/// </summary>
	private bool				mTaskWait;
	/// <summary>
	/// Seconds left before a cancelled demo switches to END; set to 0.5 when CANCEL is entered.
	/// </summary>
	private float				mCancelTimer;

	

	
	private List<StoryCommandData> mCommandList;
	private int				mCurrentIndex;
	private OnDemoFinished		OnFinishCallback;

	/// <summary>
	/// Every sprite and dialog depth is an offset from this value: balloon +1, balloon contents +2,
	/// characters +9, background +10, buttons +11, screenshot dialog +70, error dialog +100.
	/// </summary>
	private int					mBaseDepth = 60;

	/* child dialog */
	private ConfirmDialog		mConfirmDialog;
	private ScreenShotDialog 	mScreenShotDialog;
	
	/// <summary>
	/// Scales 70-unit artwork up to 100 units, about 1.4286 on both X and Y.
	/// </summary>
	private static Vector3		ZOOM_RATIO_VEC3 = new Vector3(100f / 70f, 100f / 70f, 1f);
	
	
	/// <summary>
	/// Stays false until Start has its atlases, so Update does nothing while loading is in
	/// progress.
	/// </summary>
	bool isStarted = false;

	/// <summary>
	/// Records which on-demand image group Start loaded, so OnDestroy can unload it; stays null
	/// when no demo-specific atlas was chosen.
	/// </summary>
	Res.IMAGE? LoadedImage = null; 
	/// <summary>
	/// Upper bounds on atlas numbers for each story image group, used in order by Start.
	/// </summary>
	private const int stroyAsset1Threshold = 15;
	private const int stroyAsset2Threshold = 30;
	private const int stroyAsset3Threshold = 42;
	private const int stroyAsset4Threshold = 50;

	bool loadCollabo = false;

	/* initialize */
	void OnDestroy()
	{
		// The common story atlas is always unloaded; the demo-specific group only if Start picked
		// one.
		SDGraphics.UnloadImages(Res.IMAGE.STORY_COMMON);
		if (LoadedImage != null){
			SDGraphics.UnloadImages((Res.IMAGE)LoadedImage);
		}
	}
	protected IEnumerator Start()
	{
		// Finds the main game, the state object and the camera, then builds four screen anchors
		// (center, bottom, bottom-right, bottom-left) under the state's UI root; all scene sprites
		// are parented to these anchors.
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
		mGameState = GameObject.Find("GameStateMain").GetComponent<GameStateMain>();

		Camera camera = GameObject.Find("Camera").GetComponent<Camera>();
		GameObject parent;
		parent = mGameState.StateUIRoot;

		mAnchor			= Util.CreateAnchor("StoryAnchor",			parent, UIAnchor.Side.Center,		camera);
		mAnchorBottom	= Util.CreateAnchor("StoryAnchorBottom",	parent, UIAnchor.Side.Bottom,		camera);
		mAnchorBottomRight = Util.CreateAnchor("StoryAnchorBottomRight",	parent, UIAnchor.Side.BottomRight,	camera);
		mAnchorBottomLeft = Util.CreateAnchor("StoryAnchorBottomLeft", parent, UIAnchor.Side.BottomLeft, camera);
		mCamera			= camera;

		mAtlas = null;

		if (loadCollabo) {
			LoadedImage = Res.IMAGE.COLLABO_STORY;
			if (CollaboStoryDemoAtlasInfo.Atlas.ContainsKey (mDemoKey)){
				// name here is the inherited object name, reused to carry the atlas name that is
				// passed to LoadImage below.
				name = Res.ONDEMAND_IMAGES[20] + "CollaboStory" + CollaboStoryDemoAtlasInfo.Atlas[mDemoKey].ToString("D2") + "Atlas";	
			}

			mAtlas = SDGraphics.LoadImage(Res.IMAGE.COLLABO_STORY, name);
		} else {
			if (StoryDemoAtlasInfo.Atlas.ContainsKey (mDemoKey)) {
				
				// The atlas number selects both the atlas name and its image group; for example,
				// 31 gives "Story31Atlas" and, being above 30 but not above 42, the STORY3 group.
				int atlasNo = StoryDemoAtlasInfo.Atlas [mDemoKey];
			
				name = "Story" + atlasNo.ToString ("D2") + "Atlas";


				if (atlasNo <= stroyAsset1Threshold) {
					LoadedImage = Res.IMAGE.STORY;
				} else if (atlasNo <= stroyAsset2Threshold) {
					LoadedImage = Res.IMAGE.STORY2;
				} else if (atlasNo <= stroyAsset3Threshold) {
					LoadedImage = Res.IMAGE.STORY3;
				} else if (atlasNo <= stroyAsset4Threshold) {
					LoadedImage = Res.IMAGE.STORY4;
				} else {
					LoadedImage = Res.IMAGE.STORY5;
				}
				// The load completes through a callback, so the coroutine yields a frame at a time
				// until the callback has stored the atlas.
				LoadImageFromAssetBundle((Res.IMAGE)LoadedImage, name, (img) => {
					mAtlas = img;
				});
				while (mAtlas == null) {
					yield return null;
				}

			}
		}

		// These loads run after the demo atlas is ready; isStarted is set last so Update only
		// begins once every atlas and the font exist.
		mAtlasCOMMON	= SDGraphics.LoadImage(Res.IMAGE.STORY_COMMON);
		mAtlasLCUI		= SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		mFont			= SDGraphics.LoadFont();
		isStarted = true;
	}

	static void LoadImageFromAssetBundle(Res.IMAGE index, string imgName, Action<JALTAROImage> didLoadEvent)
	{
		// Thin wrapper that forwards to SDGraphics with its last argument fixed to false.
		SDGraphics.LoadImageFromAssetBundle(index, imgName, didLoadEvent, false);
	}

	/* updatae */
	
	void Update()
	{
		if (!isStarted)
			return;


		switch (mState.GetStatus())
		{
		case STATE.DO:
			// Do starts the command's coroutine, which runs up to its first yield at once; a
			// blocking command therefore sets mTaskWait before the index advances, and the next
			// frame skips execution until the flag clears.
			if(mTaskWait == false)
			{
				Do();
				// The index advances even for non-blocking commands, so those keep animating while
				// the next command starts on the following frame.
				mCurrentIndex++;
			}
			
			// The hardware back key takes the same path as the skip button.
			if(mGame.mBackKeyTrg)
			{
				JALTAROLog.I("STORY DEMO SKIPPED BY H/W BACK.");
				OnSkipPushed();
			}
			break;

		case STATE.END:
			// Destroying the anchors also removes every sprite and button parented to them; open
			// dialogs are closed before the caller's callback runs.
			Destroy(mAnchor.gameObject);
			Destroy(mAnchorBottom.gameObject);
			Destroy(mAnchorBottomRight.gameObject);
			Destroy(mAnchorBottomLeft.gameObject);
			CloseSubDialogs();
			if (OnFinishCallback != null)
				OnFinishCallback(mDemoKey);
			Destroy(this.gameObject);
			return;
		case STATE.CANCEL:
			// The 0.5-second delay starts only on the first frame after the state changes to
			// CANCEL.
			if(mState.IsChanged())
			{
				mCancelTimer = 0.5f;
			}
			if(mCancelTimer >= 0f)
			{
				mCancelTimer -= Time.deltaTime;
				if(mCancelTimer <= 0f)
				{
					// Music on channel 1 stops once the delay ends, and the next frame reaches
					// END.
					mState.Change(STATE.END);
					mGame.Sound.StopMusic(1);
				}
			}
			break;
		
		case STATE.WAIT:
			break;
		}

		// Called after the switch so that the change made this frame is what IsChanged reports
		// next frame.
		mState.Update();
	}


	/* private methods */

	void Do()
	{
		// Running off the end of the list ends the demo just like an explicit END command;
		// unrecognised command names do nothing, and the index still advances.
		if (mCommandList.Count <= mCurrentIndex)
		{
			mState.Change(STATE.END);
			return;
		}
		
		var command = mCommandList[mCurrentIndex];
		switch (command.command)
		{
		// Coroutines are started by method name so they can be looked up from the command string;
		// each receives the whole command record.
		case "BG_IN":			StartCoroutine("CmdBgIn",			command);		break;
		case "BG_OUT":			StartCoroutine("CmdBgOut",			command);		break;
		case "CHAR_IN_L":		StartCoroutine("CmdCharInL",		command);		break;
		case "CHAR_IN_R":		StartCoroutine("CmdCharInR",		command);		break;
		case "CHAR_OUT_L":		StartCoroutine("CmdCharOutL",		command);		break;
		case "CHAR_OUT_R":		StartCoroutine("CmdCharOutR",		command);		break;
		case "CHAR_CHANGE_L":	StartCoroutine("CmdCharChangeL",	command);		break;
		case "CHAR_CHANGE_R":	StartCoroutine("CmdCharChangeR",	command);		break;
		case "BALLOON_IN":		StartCoroutine("CmdBalloonIn",		command);		break;
		case "BALLOON_OUT":		StartCoroutine("CmdBalloonOut",		command);		break;
		case "BALLOON_TEXT":	StartCoroutine("CmdBalloonText",	command);		break;
		case "BALLOON_IMAGE":	StartCoroutine("CmdBalloonImage",	command);		break;
		case "BALLOON_SENDER":	StartCoroutine("CmdBalloonSender",	command);		break;
		case "TAP_WAIT":		StartCoroutine("CmdTapWait",		command);		break;
		case "WAIT":			StartCoroutine("CmdWait",			command);		break;
		case "END":				mState.Change(STATE.END);														break;
		}
	}

	public void ChangeStoryDemo(string name, string key, OnDemoFinished callback)
	{
		// Resets the script to its first command; the resource starts with a 16-bit command count
		// followed by that many serialized commands.
		mDemoKey = key;
		OnFinishCallback = callback;
		mCommandList = new List<StoryCommandData>();
		mCurrentIndex = 0;
		
		using (JALTAROResourceBinaryReader reader = new JALTAROResourceBinaryReader(name))
		{
			short commands = reader.ReadShort();
			for (int i = 0; i < commands; ++i)
			{
				StoryCommandData com = new StoryCommandData();
				com.deserialize(reader);
				mCommandList.Add(com);
			}

			reader.Close();
		}
	}
	
	public IEnumerator CmdBgIn(StoryCommandData command)
	{
		// Creates the background and skip button, plus a screenshot button only when screenshots
		// and SNS invites are both enabled; the buttons send OnSkipPushed or OnScreenShotPushed to
		// this object.
		mBG = Util.CreateSprite("BG", mAnchorBottom.gameObject, mAtlasCOMMON);
		Util.SetSpriteInfo(mBG, "1", mBaseDepth + 10, Vector3.zero, ZOOM_RATIO_VEC3, false);
		mBG.pivot = UIWidget.Pivot.Bottom;

		mSkipButton =  Util.CreateJellyImageButton("SkipButton", mAnchorBottomRight.gameObject, mAtlasLCUI);
		Util.SetImageButtonInfo(mSkipButton, "1", "1", "1", mBaseDepth + 11, Vector3.zero, Vector3.one);
		Util.AddImageButtonMessage(mSkipButton, gameObject, "OnSkipPushed", UIButtonMessage.Trigger.OnClick);
		if (GameMain.USE_SCREENSHOT && GameMain.IsSNSInviteEnabled()) {
			mScreenShotButton =  Util.CreateJellyImageButton("ScreenShotButton", mAnchorBottomLeft.gameObject, mAtlasCOMMON);
			Util.SetImageButtonInfo(mScreenShotButton, "27", "27", "27", mBaseDepth + 11, Vector3.zero, Vector3.one);
			Util.AddImageButtonMessage(mScreenShotButton, gameObject, "OnScreenShotPushed", UIButtonMessage.Trigger.OnClick);
		}

		float skipYpos = 40f;
		float shotYpos = 60f;
		float btnMoveDist = 90f;

		// On 2:1 screens the buttons sit higher above the safe-area bottom edge and slide in from
		// farther away.
		if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1) {
			skipYpos = 38f + SDGraphics.SafeArea.EdgeBotomY;
			shotYpos = 38f + SDGraphics.SafeArea.EdgeBotomY;
			btnMoveDist = 150f;
		}

		// A quarter sine at 180 degrees per second gives a 0.5 second ease-out; for example, at 30
		// degrees sin is 0.5, so the background sits at -90 and the buttons at half their slide
		// distance below their resting height.
		for(float angle = 0.0f; angle < 90.0f; )
		{
			angle += Time.deltaTime * 180f;
			if (angle > 90f)
			{
				angle = 90f;
			}

			float y = -180f * (1.0f - Mathf.Sin(angle * Mathf.Deg2Rad));
			mBG.transform.localPosition = new Vector3(0, y, 0);

			y = -btnMoveDist * (1.0f - Mathf.Sin(angle * Mathf.Deg2Rad));
			mSkipButton.transform.localPosition = new Vector3(-100 - SDGraphics.SafeArea.EdgeRightX, skipYpos + y, 0);
			if (mScreenShotButton != null)
			{
				mScreenShotButton.transform.localPosition = new Vector3(80 + SDGraphics.SafeArea.EdgeLeftX, shotYpos + y, 0);
			}
			yield return 0;
		}
		
		//================================================
		// サウンド
		mGame.Sound.PlayMusic("Sound/story.mp3", 1);
	
	}
	
	public IEnumerator CmdBgOut(StoryCommandData command)
	{
		// Runs the slide-in easing in reverse and then destroys the background and buttons; the
		// music fade on channel 1 runs even when there was no background.
		if (mBG != null)
		{
			float skipYpos = 40f;
			float shotYpos = 60f;
			float btnMoveDist = 90f;

			if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1) {
				skipYpos = 38f + SDGraphics.SafeArea.EdgeBotomY;
				shotYpos = 38f + SDGraphics.SafeArea.EdgeBotomY;
				btnMoveDist = 150f;
			
			}

			for(float angle = 90.0f; angle > 0.0f; )
			{
				angle -= Time.deltaTime * 180f;

				if (angle < 0f)
				{
					angle = 0f;
				}

				float y = -180f * (1.0f - Mathf.Sin(angle * Mathf.Deg2Rad));
				mBG.transform.localPosition = new Vector3(0, y, 0);
				
				y = -btnMoveDist * (1.0f - Mathf.Sin(angle * Mathf.Deg2Rad));
				mSkipButton.transform.localPosition = new Vector3(-100 - SDGraphics.SafeArea.EdgeRightX, skipYpos + y, 0);
				if (mScreenShotButton != null)
				{
					mScreenShotButton.transform.localPosition = new Vector3(80 + SDGraphics.SafeArea.EdgeLeftX, shotYpos + y, 0);
				}

				yield return 0;
			}
			
			Destroy(mBG.gameObject);
			Destroy(mSkipButton.gameObject);
			if (mScreenShotButton != null)
			{
				Destroy(mScreenShotButton.gameObject);
			}
		
			mBG = null;
			mSkipButton = null;
			mScreenShotButton = null;
		}
		
		mGame.Sound.StopMusic(1, 0.5f, true);
	}

	public IEnumerator CmdCharInL(StoryCommandData command)
	{
		// Left characters sit on the bottom-left anchor at (120, 150) with their sprite name taken
		// from param0.
		mCharacterL = Util.CreateSprite("CharL", mAnchorBottomLeft.gameObject, mAtlas);
		Util.SetSpriteInfo(mCharacterL, command.param0, mBaseDepth + 9, Vector3.zero, ZOOM_RATIO_VEC3, false);
		mCharacterL.pivot = UIWidget.Pivot.Bottom;
		mCharacterL.transform.localPosition = new Vector3(120, 150, 0);

		// At 360 degrees per second the fade-in lasts 0.25 seconds, with alpha following
		// sin(angle).
		for (float angle = 0.0f; angle < 90.0f; )
		{
			angle += Time.deltaTime * 360f;
			if (angle > 90f)
			{
				angle = 90f;
			}

			float alpha = Mathf.Sin(angle * Mathf.Deg2Rad);
            mCharacterL.color = new Color(1.0f, 1.0f, 1.0f, alpha);

			yield return 0;
		}
	}
	
	public IEnumerator CmdCharInR(StoryCommandData command)
	{
		mCharacterR = Util.CreateSprite("CharR", mAnchorBottomRight.gameObject, mAtlas);
		Util.SetSpriteInfo(mCharacterR, command.param0, mBaseDepth + 9, Vector3.zero, ZOOM_RATIO_VEC3, false);
		mCharacterR.pivot = UIWidget.Pivot.Bottom;
		mCharacterR.transform.localPosition = new Vector3(-120, 150, 0);
		// Negative X scale mirrors the right-hand character so it faces the left side.
		mCharacterR.transform.localScale = new Vector3(-1, 1, 1);


		for(float angle = 0.0f; angle < 90.0f; )
		{
			angle += Time.deltaTime * 360f;
			if (angle > 90f)
			{
				angle = 90f;
			}

			float alpha = Mathf.Sin(angle * Mathf.Deg2Rad);
			mCharacterR.color = new Color(1.0f, 1.0f, 1.0f, alpha);

			yield return 0;
		}
	}
	
	public IEnumerator CmdCharOutL(StoryCommandData command)
	{
		// Does nothing when no left character is shown; otherwise fades out over 0.25 seconds and
		// destroys it.
		if (mCharacterL != null)
		{
			for (float angle = 90.0f; angle > 0.0f; )
			{
				angle -= Time.deltaTime * 360f;
				if (angle < 0f)
				{
					angle = 0f;
				}

				float alpha = Mathf.Sin(angle * Mathf.Deg2Rad);
				mCharacterL.color = new Color(1.0f, 1.0f, 1.0f, alpha);

				yield return 0;
			}
			Destroy(mCharacterL.gameObject);
			mCharacterL = null;
		}
	}
	
	public IEnumerator CmdCharOutR(StoryCommandData command)
	{
		if (mCharacterR != null)
		{
			for(float angle = 90.0f; angle > 0.0f; )
			{
				angle -= Time.deltaTime * 360f;
				if (angle < 0f)
				{
					angle = 0f;
				}


				float alpha = Mathf.Sin(angle * Mathf.Deg2Rad);
				mCharacterR.color = new Color(1.0f, 1.0f, 1.0f, alpha);

				yield return 0;
			}
			Destroy(mCharacterR.gameObject);
			mCharacterR = null;
		}
	}
	
	public IEnumerator CmdCharChangeL(StoryCommandData command)
	{
		if (mCharacterL != null)
		{
			// A new sprite is created at the same place and cross-faded: the new one's alpha is
			// sin(angle) and the old one's is 1 - sin(angle), so their alphas always total 1. The
			// old sprite is then destroyed and replaced.
			UISprite sprite = Util.CreateSprite("CharL", mAnchorBottomLeft.gameObject, mAtlas);
			Util.SetSpriteInfo(sprite, command.param0, mBaseDepth + 9, Vector3.zero, ZOOM_RATIO_VEC3, false);
			sprite.pivot = UIWidget.Pivot.Bottom;
			sprite.transform.localPosition = new Vector3(120, 150, 0);
	
			for (float angle = 0.0f; angle < 90.0f; )
			{
				angle += Time.deltaTime * 360f;

				if (angle > 90f)
				{
					angle = 90f;
				}

				float alpha = Mathf.Sin(angle * Mathf.Deg2Rad);
				sprite.color = new Color(1.0f, 1.0f, 1.0f, alpha);
				mCharacterL.color = new Color(1.0f, 1.0f, 1.0f, 1.0f - alpha);
	
				yield return 0;
			}
			Destroy(mCharacterL.gameObject);
			mCharacterL = sprite;
		}
	}

	public IEnumerator CmdCharChangeR(StoryCommandData command)
	{
		if (mCharacterR != null)
		{
			// Same cross-fade as the left version, with the new sprite mirrored like CmdCharInR.
			UISprite sprite = Util.CreateSprite("CharR", mAnchorBottomRight.gameObject, mAtlas);
			Util.SetSpriteInfo(sprite, command.param0, mBaseDepth + 9, Vector3.zero, ZOOM_RATIO_VEC3, false);
			sprite.pivot = UIWidget.Pivot.Bottom;
			sprite.transform.localPosition = new Vector3(-120, 150, 0);
			sprite.transform.localScale = new Vector3(-1, 1, 1);
	
			for (float angle = 0.0f; angle < 90.0f; )
			{
				angle += Time.deltaTime * 360f;
				if (angle > 90f)
				{
					angle = 90f;
				}

				float alpha = Mathf.Sin(angle * Mathf.Deg2Rad);
				sprite.color = new Color(1.0f, 1.0f, 1.0f, alpha);
				mCharacterR.color = new Color(1.0f, 1.0f, 1.0f, 1.0f - alpha);
	
				yield return 0;
			}
			Destroy(mCharacterR.gameObject);
			mCharacterR = sprite;
		}
	}
	
	public IEnumerator CmdBalloonIn(StoryCommandData command)
	{
		mTaskWait = true;
		mBalloonIsLetter = false;
		mBalloonSenderPos = Vector2.zero;
	
		string tailName = string.Empty;
		string balloonName = string.Empty;
		float tx;
		bool flip;
		
		// param0 "L" puts the tail at x -100 unflipped with the letter sender on the right; any
		// other value mirrors both.
		if (command.param0 == "L")
		{
			tx = -100;
			mBalloonSenderPos.x = 150;
			flip = false;
		}
		else
		{
			tx = 100;
			mBalloonSenderPos.x = -150;
			flip = true;
		}
		
		// param1 "SPEAK" chooses one balloon/tail sprite pair and sender height; any other value
		// chooses the other pair.
		if (command.param1 == "SPEAK")
		{
			tailName = "8";
			balloonName = "7";
			mBalloonSenderPos.y = -115;
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_BALLOON_SPEAK, -1, 1f);	// スピーク 
		}
		else
		{
			tailName = "6";
			balloonName = "5";
			mBalloonSenderPos.y = -110;
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_BALLOON_SPEAK, -1, 1f);	// スピーク 
		}
		
		float yFactor = 1;
		// Letter balloons are stretched vertically by 1.25, so the tail moves from y -160 to -200
		// and CmdBalloonText/CmdBalloonSender use letter layout.
		if (command.param2 == "LETTER")
		{
			mBalloonIsLetter = true;
			yFactor = 100f / 80f;
		}
		
		mBalloon = Util.CreateSprite("Balloon", mAnchorBottom.gameObject, mAtlasCOMMON);
		Vector3 _ballonScale = new Vector3(ZOOM_RATIO_VEC3.x, ZOOM_RATIO_VEC3.y * yFactor, ZOOM_RATIO_VEC3.z);
		// The balloon sits 720 units above the bottom anchor and is sliced so the stretched scale
		// does not distort its border.
		Util.SetSpriteInfo(mBalloon, balloonName, mBaseDepth + 1, new Vector3(0f, 720f, 0f), _ballonScale, false);

		mBalloon.type = UIBasicSprite.Type.Sliced;
			
		mBalloonTail = Util.CreateSprite("BalloonTail", mBalloon.gameObject, mAtlasCOMMON);
		Util.SetSpriteInfo(mBalloonTail, tailName, mBaseDepth + 2, new Vector3(tx, -160 * yFactor, 0), ZOOM_RATIO_VEC3, flip);
		
		// First phase (0.25 seconds) grows the balloon to a squashed (1.2, 0.8) scale.
		for (float angle = 0.0f; angle < 90.0f; )
		{
			angle += Time.deltaTime * 360f;
			if (angle > 90f)
			{
				angle = 90f;
			}

			float scale = Mathf.Sin(angle * Mathf.Deg2Rad);
			mBalloon.transform.localScale = new Vector3(scale + 0.2f, scale - 0.2f, 1);


			yield return 0;
		}
		// Second phase wobbles for 0.6 seconds as the damping ratio falls from 0.2 to 0; it starts
		// at (1.2, 0.8), matching the end of the first phase, and at 180 degrees ratio is about
		// 0.133 with cos -1, giving about (0.867, 1.133); at 540 degrees the scale settles at (1,
		// 1).
		for (float angle = 0f; angle < 540.0f; )
		{
			angle += Time.deltaTime * 900f;
			if (angle > 540f)
			{
				angle = 540f;
			}

			float ratio = 0.2f - 0.2f * angle / 540f;
			float xscale = Mathf.Cos(angle * Mathf.Deg2Rad);
			float yscale = -Mathf.Cos(angle * Mathf.Deg2Rad);
			mBalloon.transform.localScale = new Vector3(1f + xscale * ratio, 1f + yscale * ratio  , 1);

			yield return 0;
		}
		
		mTaskWait = false;
	}

	public IEnumerator CmdBalloonOut(StoryCommandData command)
	{
		mTaskWait = true;
		
		// Shrinks the balloon over 0.25 seconds and destroys it; the tail, text, image and sender
		// are its children and are removed with it, so only their fields are cleared.
		if (mBalloon != null)
		{
			for(float angle = 90.0f; angle > 0.0f; )
			{
				angle -= Time.deltaTime * 360f;
				if (angle < 0f)
				{
					angle = 0f;
				}

				float scale = Mathf.Sin(angle * Mathf.Deg2Rad);
				mBalloon.transform.localScale = new Vector3(scale, scale, 0);
	
				yield return 0;
			}
			Destroy(mBalloon.gameObject);
			mBalloon = null;
			
			mBalloonTail = null;
			mBalloonText = null;
			mBalloonImage = null;
			mBalloonSender = null;
		}

		mTaskWait = false;
	}

	public IEnumerator CmdBalloonText(StoryCommandData command)
	{
		mTaskWait = true;

		if (mBalloon != null)
		{
			// The Unity object bool test is also false for an already-destroyed object, so stale
			// references are skipped safely.
			if(mBalloonText)
			{
				Destroy(mBalloonText.gameObject);
				mBalloonText = null;
			}
			if(mBalloonImage)
			{
				Destroy(mBalloonImage.gameObject);
				mBalloonImage = null;
			}

			mBalloonText = Util.CreateLabel("BalloonText", mBalloon.gameObject, mFont);
			float yOffs = 0;
			UIWidget.Pivot pivot = UIWidget.Pivot.Left;
			// Letter text is anchored top-left 120 units up; otherwise it is vertically centered
			// on the left edge. The label keeps a width of 410 and grows in height as text is
			// added.
			if (mBalloonIsLetter)
			{
				yOffs = 120;
				pivot = UIWidget.Pivot.TopLeft;
			}

			Util.SetLabelInfo(mBalloonText, string.Empty, mBaseDepth + 2, new Vector3(-200, yOffs, 0), 26, 500, 0, pivot);
			mBalloonText.color = Color.black;
			mBalloonText.overflowMethod = UILabel.Overflow.ResizeHeight;
			mBalloonText.SetDimensions(410, 52);

			mBalloonText.spacingY = 6;

			// One frame passes with the empty label before typing starts.
			yield return 0;

			string str = command.param0;
			string strBuf = string.Empty;
			int charCount = 0;
			int charNum = 1;

			// Text from param0 is revealed piece by piece: normally one character every 0.025
			// seconds plus a frame, while touch is held two characters per frame with no wait.
			// When only one character is left and charNum is 2, sub is -1 and charNum drops to 1
			// so Substring stays in range.
			while (charCount < str.Length)
			{
				int sub = str.Length - (charCount + charNum);
				if (sub < 0)
				{
					charNum += sub;
				}
				string subStr = str.Substring(charCount, charNum);
				charCount += charNum;
				
				strBuf += subStr;
				mBalloonText.text = strBuf;
				
				charNum = 1;
				// Full-width and ASCII spaces are appended without yielding, so they show up
				// together with the next character.
				if (subStr == "　" || subStr == " ")
				{
					continue;
				}
				else
				{
					float wait = 0.025f;
					if (mGame.mTouchCnd)
					{
						wait = 0;
						charNum = 2;
					}

					while (wait > 0f)
					{
						wait -= Time.deltaTime;
                    
						yield return 0;
					}
					
					yield return 0;
				}
			}
		}

		mTaskWait = false;
	}
	
	public IEnumerator CmdBalloonImage(StoryCommandData command)
	{
		mTaskWait = true;
		
		if (mBalloon != null)
		{
			if(mBalloonText)
			{
				Destroy(mBalloonText.gameObject);
				mBalloonText = null;
			}
			if(mBalloonImage)
			{
				Destroy(mBalloonImage.gameObject);
				mBalloonImage = null;
			}
			
			// Replaces any text or image in the balloon with a sprite named by param0, using the
			// same grow-and-wobble animation as the balloon itself.
			mBalloonImage = Util.CreateSprite("BalloonImage", mBalloon.gameObject, mAtlas);
			Util.SetSpriteInfo(mBalloonImage, command.param0, mBaseDepth + 2, new Vector3(0, 0, 0), ZOOM_RATIO_VEC3, false);
			
			for (float angle = 0.0f; angle < 90.0f; )
			{
				angle += Time.deltaTime * 360f;
				if (angle > 90f)
				{
					angle = 90f;
				}

				float scale = Mathf.Sin(angle * Mathf.Deg2Rad);
				mBalloonImage.transform.localScale = new Vector3(scale + 0.2f, scale - 0.2f, 1);
			
				yield return 0;
			}
			for (float angle = 0.0f; angle < 540.0f; )
			{
				angle += Time.deltaTime * 900f;
				if(angle > 540f)
				{
					angle = 540f;
				}

				float ratio = 0.2f - 0.2f * angle / 540f;
				float xscale = Mathf.Cos(angle * Mathf.Deg2Rad);
				float yscale = -Mathf.Cos(angle * Mathf.Deg2Rad);
				mBalloonImage.transform.localScale = new Vector3(1f + xscale * ratio, 1f + yscale * ratio , 1);
			
				yield return 0;
			}
		}
				
		mTaskWait = false;
		
	}

	public IEnumerator CmdBalloonSender(StoryCommandData command)
	{
		mTaskWait = true;
		
		// Only letter balloons show a sender sprite, placed at the position chosen in
		// CmdBalloonIn; for other balloons the command just passes through.
		if (mBalloonIsLetter && mBalloon != null)
		{
			if(mBalloonSender)
			{
				Destroy(mBalloonSender.gameObject);
				mBalloonSender = null;
			}
			
			mBalloonSender = Util.CreateSprite("BalloonSender", mBalloon.gameObject, mAtlas);
			Util.SetSpriteInfo(mBalloonSender, command.param0, mBaseDepth + 2, mBalloonSenderPos, ZOOM_RATIO_VEC3, false);
			
			for (float angle = 0.0f; angle < 90.0f; )
			{
				// At 210 degrees per second the fade from clear to white takes about 0.43 seconds.
				angle += Time.deltaTime * 210f;
				if (angle > 90f)
				{
					angle = 90f;
				}
				
				float scale = Mathf.Sin(angle * Mathf.Deg2Rad);
				mBalloonSender.color = Color.Lerp(Color.clear, Color.white, scale);
				
				yield return 0;
			}
		}
		
		mTaskWait = false;
	}

	public IEnumerator CmdTapWait(StoryCommandData command)
	{
		mTaskWait = true;

		bool tapped = false;
		do
		{
			// Only the frame a touch begins is checked; the script waits until a tap lands outside
			// the screenshot button while the state is DO.
			if(mGame.mTouchDownTrg)
			{
				Vector3 touchPoint = mCamera.ScreenToWorldPoint(mGame.mTouchPos);
				tapped = IsValidTap(touchPoint);
			}
			yield return 0;
		} while (tapped == false);
		
		mTaskWait = false;
	}
	
	public bool IsValidTap(Vector3 worldPos)
	{
		// Taps during CANCEL or a screenshot's WAIT do not count, so the script does not advance
		// behind a dialog.
		if (mState.GetStatus() != STATE.DO)
		{
			return false;
		}

		if (mScreenShotButton != null)
		{
			Bounds bounds = mScreenShotButton.GetComponent<BoxCollider>().bounds;
			// Depth is copied from the collider so only the X and Y position decide containment.
			worldPos.z = bounds.center.z;
			bool inside = bounds.Contains(worldPos);
			if (inside)
			{
				return false;
			}
		}

		return true;
	}
	
	public IEnumerator CmdWait(StoryCommandData command)
	{
		mTaskWait = true;
		
		// param0 holds the wait length in seconds.
		float time = float.Parse(command.param0);

		while (time > 0f)
		{
			time -= Time.deltaTime;

			yield return 0;
		}

		mTaskWait = false;
	}
	
	
	void CloseSubDialogs()
	{
		// Both dialogs are optional; each is closed only if it currently exists.
		if (mConfirmDialog != null)
		{
			mConfirmDialog.Close();
		}
		if (mScreenShotDialog != null)
		{
			mScreenShotDialog.Close();
		}
	}


	/* button event handler */

	public void OnSkipPushed()
	{
		// Skip works only while the script is running, so a second press or a press during a
		// screenshot has no effect.
		if (mState.GetStatus() != STATE.DO)
		{
			return;
		}
		
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f); 	// ノー	

		// Moves to CANCEL and flags the change, which starts the 0.5-second timer in Update.
		mState.Reset(STATE.CANCEL, true);
	}
	public void OnScreenShotPushed()
	{
		if (mState.GetStatus() != STATE.DO)
		{
			return;
		}

		// WAIT freezes the script until one of the dialog-closed callbacks returns the state to
		// DO.
		mState.Reset(STATE.WAIT, true);

		StartCoroutine(TakeScreenShot());
	}
		
	public IEnumerator TakeScreenShot()
	{		
		// Builds a timestamped name in the temp "ss" folder, adding a two-digit sequence number;
		// up to 100 names are tried, one per frame, until one does not exist yet.
		int seqNo = 0;
		string tmpPath = null;
		do
		{
			string fname = string.Format("ScreenShot_{0}_{1}.{2}",
					DateTime.Now.ToString("yyyyMMddHHmmss"),
					seqNo.ToString("00"),
					OSImageFormat);
			tmpPath = System.IO.Path.Combine(
					System.IO.Path.Combine(
						JALTAROUnity.getTempPath(),
						"ss"),
					fname);
			seqNo++;

			yield return 0;

		} while(System.IO.File.Exists(tmpPath) && seqNo < 100);

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CAMERA_SHUTTER, -1, 1f);
		// The shutter sound and camera flash finish before any capture or error handling starts.
		yield return StartCoroutine(mGameState.mGameState.CameraFlash());

		JALTAROLog.I("TakeScreenShot: " + tmpPath);

		// ファイル書き込みエラー
		if (string.IsNullOrEmpty(tmpPath) || System.IO.File.Exists(tmpPath))
		{
			// If every candidate name was already taken, the error dialog is shown and the state
			// stays WAIT until it closes.
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", gameObject).AddComponent<ConfirmDialog>();
			string cont = string.Format(Localization.Get("ScreenShot_Error_Desc"));
			mConfirmDialog.Init(Localization.Get("ScreenShot_Error_Title"), cont, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
			mConfirmDialog.SetClosedCallback(OnScreenShotErrorDialogClosed);
			mConfirmDialog.SetBaseDepth(mBaseDepth + 100);
			yield break;
		}

		// CaptureScreenShot reports its result through mIsCaptureSuccess, which is checked
		// together with the file's existence.
		yield return StartCoroutine(CaptureScreenShot(tmpPath));

		if (!System.IO.File.Exists(tmpPath) || !mIsCaptureSuccess)
		{
			JALTAROLog.W("TakeScreenShot failed to take a screen shot: " + tmpPath);

			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mAnchor.gameObject).AddComponent<ConfirmDialog>();
			string cont = string.Format(Localization.Get("ScreenShot_Error_Desc"));			
			mConfirmDialog.Init(Localization.Get("ScreenShot_Error_Title"), cont, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
			mConfirmDialog.SetClosedCallback(OnScreenShotErrorDialogClosed);
			mConfirmDialog.SetBaseDepth(mBaseDepth + 100);
			yield break;
		}

		// On success the preview dialog gets the saved file path, and closing it returns the
		// script to DO.
		mScreenShotDialog = Util.CreateGameObject("ScreenShotDialog", mAnchor.gameObject).AddComponent<ScreenShotDialog>();
		mScreenShotDialog.Path = tmpPath;
		mScreenShotDialog.SetClosedCallback(OnScreenShotDialogClosed);
		mScreenShotDialog.SetBaseDepth(mBaseDepth + 70);
	}
	
	public static string OSImageFormat
	{
		get { return "jpg"; }
	}

	/// <summary>
	/// Written by CaptureScreenShot: false at its start and true only after the JPEG has been
	/// written without an exception.
	/// </summary>
	bool mIsCaptureSuccess;

	private IEnumerator CaptureScreenShot(string path)
	{
		mIsCaptureSuccess = false;

		// Pixels are read at the end of the frame so the finished image, including particles, is
		// captured.
		yield return new WaitForEndOfFrame();

		int width = Screen.width;
		int height = Screen.height;

		// endOfFrame で呼ばないと、becameInvisible してるパーティクルがうまく表示されないようだ	
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		// Copies the full screen into an RGB texture with no mipmaps before encoding it as JPEG on
		// the next frame.
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		yield return 0;
		
		byte[] screenshot = tex.EncodeToJPG();

		try
		{
			// A write exception is logged and leaves mIsCaptureSuccess false, which makes
			// TakeScreenShot show its error dialog.
			using (JALTAROBinaryWriter stream = new JALTAROFileBinaryWriter(path, System.Text.Encoding.UTF8, false, true))
			{
				JALTAROLog.I("CaptureScreenShot: " + stream.Path + "   len=" + screenshot.Length);
				stream.WriteRaw(screenshot, 0, screenshot.Length);
				stream.Flush();
			}
			mIsCaptureSuccess = true;
		}
		catch(Exception e)
		{
			JALTAROLog.I("CaptureScreenShot: Exception " + e);
		}
		JALTAROLog.I("CaptureScreenShot: File.Exists=" + System.IO.File.Exists(path));
	}

	void OnScreenShotDialogClosed()
	{
		// The preview dialog's object is destroyed here; the script resumes only if it is still in
		// WAIT, so a skip in between is not undone.
		Destroy(mScreenShotDialog.gameObject);
		mScreenShotDialog = null;

		if (mState.GetStatus() == STATE.WAIT)
		{
			mState.Change(STATE.DO);
		}
	}
	 
	void OnScreenShotErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		// The error dialog is only dereferenced here, and the same WAIT check applies.
		mConfirmDialog = null;

		if (mState.GetStatus() == STATE.WAIT)
		{
			mState.Change(STATE.DO);
		}
	}

	/* property */

	public void SetBaseDepth(int depth)
	{
		// Depths are read when each sprite or dialog is created, so this must be called before the
		// scene is built to have full effect.
		mBaseDepth = depth;
	}

	public void SetLoadFromCollabo()
	{
		// Must be set before Start runs, because Start chooses the collaboration atlas path from
		// this flag.
		loadCollabo = true;
	}
}
