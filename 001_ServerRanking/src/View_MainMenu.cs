/*
 * Runs the main menu popup. Create instantiates the MainMenu prefab under a parent, scales it up
 * on 2:1 screens and calls Init; the Start coroutine waits for Init, offsets widget depths and
 * sets button states in InitDisp, then fades the widgets in over about five frames. Taps come
 * through DidTapIcon(GameObject), which reads the icon's MainMenuIcon type, and the back key sends
 * Close. The BGM, SE and notification buttons change options in place and flag a save; every other
 * button invokes the close callback with its type, saves options if flagged and destroys the menu.
 * SetTutorial limits taps to one target button and completes that tutorial step when it is
 * pressed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SelvanoLib.Unity;

public class View_MainMenu : UIController
{
	public enum ButtonType
	{
		MyData,
		PartnerSelect,
		WallPaper,
		Ranking,
		Collection,
		MapSelect,
		Option,
		Help,
		Infomation,
		Bgm,
		Se,
		Title,
		Notification,
		ComicList,
		Close
	}

	/// <summary>
	/// Receives the type of the button that closed the menu.
	/// </summary>
	private Action<View_MainMenu.ButtonType> didClose;

	private bool isInit;

	/// <summary>
	/// Added to the depth of every child widget in InitDisp.
	/// </summary>
	private int mDaseDepth;

	/// <summary>
	/// Set by the toggle buttons; Close saves options only when it is true.
	/// </summary>
	private bool requestOptionSave;

	/// <summary>
	/// Set by the first closing tap so that later taps are ignored until the deferred Destroy
	/// removes the menu.
	/// </summary>
	private bool goneScene;

	public UIImageButton mBgm;

	public UIImageButton mSe;

	public UIImageButton mNotification;

	public UIImageButton mCollection;

	public UIImageButton mInfomation;

	public UIImageButton mWallPaper;

	public UIImageButton mRanking;

	public GameObject mExComic;

	private Def.TUTORIAL_INDEX tutorial = Def.TUTORIAL_INDEX.NONE;

	public static View_MainMenu Create(GameObject parent, int baseDepth, Action<View_MainMenu.ButtonType> didClose)
	{
		GameObject gameObject = Resources.Load("UI/MainMenu/MainMenu", typeof(GameObject)) as GameObject;
		GameObject gameObject2 = UnityEngine.Object.Instantiate(gameObject) as GameObject;
		gameObject2.transform.SetParent(parent.transform, false);
		gameObject2.transform.localPosition = new Vector3(0f, 0f, 0f);
		gameObject2.name = "MainMenu";
		// On 2:1 screens the whole menu is scaled up by 1.1.
		if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
		{
			gameObject2.transform.localScale = new Vector3(1.1f, 1.1f, 1f);
		}
		View_MainMenu component = gameObject2.GetComponent<View_MainMenu>();
		component.Init(baseDepth, didClose);
		return component;
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
	}

	public void Init(int baseDepth, Action<View_MainMenu.ButtonType> didClose)
	{
		this.mDaseDepth = baseDepth;
		this.didClose = didClose;
		this.isInit = true;
	}

	public IEnumerator Start()
	{
		// Start proceeds only after Init has stored the depth and callback.
		while (!this.isInit)
		{
			yield return null;
		}
		RegistAtlasToSDGraphics();
		this.InitDisp();
		float alpha = 0f;
		bool appearEnd = false;
		// Collects only active widgets, whereas InitDisp also covers inactive ones, so hidden
		// widgets are not faded.
		UIWidget[] sprite = base.GetComponentsInChildren<UIWidget>();
		UIWidget[] array = sprite;
		foreach (UIWidget curWidget in array)
		{
			// Captures each widget's alpha after InitDisp, which becomes the full value the fade
			// reaches.
			curWidget.gameObject.AddComponent<AlphaAnimationParamater>().Init();
		}
		while (!appearEnd)
		{
			// Alpha steps by 0.2 per frame; reaching or passing 1 clamps to exactly 1, so the last
			// step restores each widget's starting alpha.
			alpha += 0.2f;
			if (alpha >= 1f)
			{
				alpha = 1f;
				appearEnd = true;
			}
			UIWidget[] array2 = sprite;
			foreach (UIWidget uiwidget in array2)
			{
				// Object.Destroy is deferred to the end of the frame, so the ranking button
				// destroyed in InitDisp can still be in this array and later compares equal to
				// null.
				if (uiwidget != null)
				{
					AlphaAnimationParamater component = uiwidget.GetComponent<AlphaAnimationParamater>();
					component.UodateAlpha(alpha);
				}
			}
			yield return null;
		}
		yield break;
	}

	private void InitDisp()
	{
		UIWidget[] array = base.GetComponentsInChildren<UIWidget>(true);
		UIWidget[] array2 = array;
		for (int i = 0; i < array2.Length; i++)
		{
			UIWidget uiwidget = array2[i];
			uiwidget.depth += this.mDaseDepth;
		}
		// The same sprite names are set again in DidTapIcon when the option is toggled, so the two
		// places must use matching names.
		if (GameMain.Instance.mOptions.BGMEnable)
		{
			Util.SetImageButtonGpathic(this.mBgm, "43", "43", "43");
		}
		else
		{
			Util.SetImageButtonGpathic(this.mBgm, "44", "44", "44");
		}
		if (GameMain.Instance.mOptions.SEEnable)
		{
			Util.SetImageButtonGpathic(this.mSe, "45", "45", "45");
		}
		else
		{
			Util.SetImageButtonGpathic(this.mSe, "46", "46", "46");
		}
		if (GameMain.Instance.mOptions.UseNotification)
		{
			Util.SetImageButtonGpathic(this.mNotification, "12", "12", "12");
		}
		else
		{
			Util.SetImageButtonGpathic(this.mNotification, "13", "13", "13");
		}
		// The tutorial arrow appears only if SetTutorial was called before Start ran InitDisp.
		if (this.tutorial == Def.TUTORIAL_INDEX.PARTNER_SELECT_IN_MAP_1)
		{
			GameObject gameObject = base.gameObject.transform.FindChild("Buttons/MainMenu_Icon_Partner").gameObject;
			if (gameObject != null)
			{
				GameMain.Instance.mTutorial.SetTutorialArrow(gameObject.transform.parent.gameObject, gameObject, false);
			}
		}
		if (this.tutorial == Def.TUTORIAL_INDEX.COLLECTION_MAINMENU)
		{
			GameObject gameObject2 = base.gameObject.transform.FindChild("Buttons/MainMenu_Icon_Collection").gameObject;
			if (gameObject2 != null)
			{
				GameMain.Instance.mTutorial.SetTutorialArrow(gameObject2.transform.parent.gameObject, gameObject2, false);
			}
		}

		// Information stays disabled until ClearLevel is at least 1, Collection until tutorial 30
		// is complete, and WallPaper until tutorial 35 is complete.
		if (GameMain.Instance.mPlayer.ClearLevel < 1)
		{
			mInfomation.GetComponent<JellyImageButton>().SetButtonEnable(false);
		}
		if (!GameMain.Instance.mPlayer.IsTutorialCompleted(30))
		{
			mCollection.GetComponent<JellyImageButton>().SetButtonEnable(false);
		}
		if (!GameMain.Instance.mPlayer.IsTutorialCompleted(35))
		{
			mWallPaper.GetComponent<JellyImageButton>().SetButtonEnable(false);
		}
		// With ranking turned off, the button is swapped for a plain sprite at the same local
		// position, at depth base + 2.
		if (!SDFriendRanking.IsRankingEnabled)
		{
			GameObject gameObject3 = mRanking.gameObject.transform.parent.gameObject;
			Vector3 localPosition = mRanking.gameObject.transform.localPosition;
			UnityEngine.Object.Destroy(mRanking.gameObject);
			JALTAROImage jaltaRoImage = SDGraphics.LoadImage(Res.IMAGE.MAPHUD);
			UISprite uISprite = Util.CreateSprite("Ranking_Dummy", gameObject3, jaltaRoImage);
			Util.SetSpriteInfo(uISprite, "16", mDaseDepth + 2, localPosition, Vector3.one, false, UIWidget.Pivot.Center);
			mRanking.GetComponent<JellyImageButton>().SetButtonEnable(false);
		}
		else if (!GameMain.Instance.mPlayer.IsTutorialCompleted(35))
		{
			mRanking.GetComponent<JellyImageButton>().SetButtonEnable(false);
		}
		// The extra comic object is shown until all comics have been viewed.
		mExComic.gameObject.SetActive(!GameMain.Instance.mPlayer.UnlockComic.IsLookedAll());
	}

	public void Update()
	{
		// Polled every frame; a back press is handled like the Close button.
		if (GameMain.Instance.mBackKeyTrg)
		{
			OnBackKeyPress();
		}
	}

	private void OnBackKeyPress()
	{
		DidTapIcon(null, View_MainMenu.ButtonType.Close);
	}

	/// <summary>
	/// Ignores taps from null objects, from objects without MainMenuIcon, and from buttons that are
	/// disabled.
	/// </summary>
	public void DidTapIcon(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		MainMenuIcon component = go.GetComponent<MainMenuIcon>();
		if (component == null)
		{
			return;
		}
		JellyImageButton component2 = go.GetComponent<JellyImageButton>();
		if (!component2.IsEnable())
		{
			return;
		}
		this.DidTapIcon(go, component.type);
	}

	public void DidTapIcon(GameObject go, View_MainMenu.ButtonType pushButtonType)
	{
		if (this.goneScene)
		{
			return;
		}
		// During a tutorial step any other button is dropped silently, with no sound, and only the
		// target button advances the step.
		if (this.tutorial == Def.TUTORIAL_INDEX.PARTNER_SELECT_IN_MAP_1)
		{
			if (pushButtonType != View_MainMenu.ButtonType.PartnerSelect)
			{
				return;
			}
			GameMain.Instance.mTutorial.DeleteTutorialArrow();
			GameMain.Instance.mTutorial.TutorialComplete(this.tutorial);
		}
		if (this.tutorial == Def.TUTORIAL_INDEX.COLLECTION_MAINMENU)
		{
			if (pushButtonType != View_MainMenu.ButtonType.Collection)
			{
				return;
			}
			GameMain.Instance.mTutorial.DeleteTutorialArrow();
			GameMain.Instance.mTutorial.TutorialComplete(this.tutorial);
		}
		// Played for every tap that passes the checks above.
		GameMain.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_PUSH, -1, 1f);
		switch (pushButtonType)
		{
		case View_MainMenu.ButtonType.MyData:
		case View_MainMenu.ButtonType.PartnerSelect:
		case View_MainMenu.ButtonType.WallPaper:
		case View_MainMenu.ButtonType.Ranking:
		case View_MainMenu.ButtonType.Collection:
		case View_MainMenu.ButtonType.MapSelect:
		case View_MainMenu.ButtonType.Option:
		case View_MainMenu.ButtonType.Help:
		case View_MainMenu.ButtonType.Infomation:
		case View_MainMenu.ButtonType.Title:
		case View_MainMenu.ButtonType.ComicList:
		case View_MainMenu.ButtonType.Close:
			// Blocks further taps, since the Destroy in Close takes effect only at the end of the
			// frame.
			this.goneScene = true;
			this.Close(pushButtonType);
			break;
		case View_MainMenu.ButtonType.Bgm:
			this.requestOptionSave = true;
			GameMain.Instance.Sound.ToggleBGM();
			if (GameMain.Instance.mOptions.BGMEnable)
			{
				Util.SetImageButtonGpathic(this.mBgm, "43", "43", "43");
			}
			else
			{
				Util.SetImageButtonGpathic(this.mBgm, "44", "44", "44");
			}
			break;
		case View_MainMenu.ButtonType.Se:
			this.requestOptionSave = true;
			GameMain.Instance.Sound.ToggleSE();
			if (GameMain.Instance.mOptions.SEEnable)
			{
				Util.SetImageButtonGpathic(this.mSe, "45", "45", "45");
			}
			else
			{
				Util.SetImageButtonGpathic(this.mSe, "46", "46", "46");
			}
			break;
		case View_MainMenu.ButtonType.Notification:
			this.requestOptionSave = true;
			// Notifications are flipped here directly and mirrored to NotificationManager, while
			// BGM and SE are flipped through Sound.
			GameMain.Instance.mOptions.UseNotification = !GameMain.Instance.mOptions.UseNotification;
			NotificationManager.IsNotificationEnabled = GameMain.Instance.mOptions.UseNotification;
			if (GameMain.Instance.mOptions.UseNotification)
			{
				Util.SetImageButtonGpathic(this.mNotification, "12", "12", "12");
			}
			else
			{
				Util.SetImageButtonGpathic(this.mNotification, "13", "13", "13");
			}
			break;
		}
	}

	private void Close(View_MainMenu.ButtonType pushButton)
	{
		// The callback runs before the save and the Destroy, so the menu object still exists
		// during it.
		if (this.didClose != null)
		{
			this.didClose.Invoke(pushButton);
		}
		if (this.requestOptionSave)
		{
			GameMain.Instance.SaveOptions();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Call this right after Create, before Start runs, so that InitDisp places the tutorial arrow.
	/// </summary>
	public void SetTutorial(Def.TUTORIAL_INDEX tutorial)
	{
		this.tutorial = tutorial;
	}
}
