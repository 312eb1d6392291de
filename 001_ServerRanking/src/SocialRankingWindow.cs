/*
 * Slides a bottom-anchored ranking panel up from below the screen, shows either the player's stage
 * ranking or a login prompt, and slides it away again. Init builds the content, Start builds the
 * window frame and a front panel next to it, and Update runs a state machine in which mProgression
 * (0 to 90 degrees) sets the vertical position. Appear and Disappear let several callers share
 * show and hide control through a key. Close slides the window out and then destroys both it and
 * the front panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SocialRankingWindow : MonoBehaviour
{
	/// <summary>
	/// Invoked by OnFacebookButtonPushed, and only while the window is in WAIT.
	/// </summary>
	public delegate void OnLoginPushed();
	/// <summary>
	/// OPEN and APPEAR slide in and settle in WAIT. CLOSE slides out to END, which destroys the
	/// object. DISAPPEAR slides out to STAY, which keeps the object alive off-screen.
	/// </summary>
	public enum STATE
	{
		OPEN,
		INIT,
		MAIN,
		WAIT,
		CLOSE,
		APPEAR,
		DISAPPEAR,
		STAY,
		END,
	}

	GameMain                mGame;
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.OPEN);
	float                   mProgression;         // 開閉度(0.0f 〜 90.0f 開く)
	/// <summary>
	/// Base of every widget depth set in Start and Init, so SetBaseDepth must be called before
	/// those run.
	/// </summary>
	int                     mBaseDepth = 50;
	OnLoginPushed           mLoginCallback;
	StageRankingList        mStageRankingList;
	UIPanel                 mFrontPanel;
	/**自らが表示・非表示のハンドリングを握っているか確認するキー*/
	private string mHandlingClassKey = String.Empty;

	/// <summary>
	/// Local Y of the fully hidden position: -350 on 2:1 screens, -250 otherwise.
	/// </summary>
	private static float HIDE_Y
	{
		get
		{
			if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
			{
				return -350f;
			}
			return -250f;
		}
	}

	void Awake()
	{
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
	}

	// Use this for initialization
	void Start()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		UISprite sprWindow = Util.CreateSprite("Window", gameObject, atlas);
		Util.SetSpriteInfo(sprWindow, "163", mBaseDepth+1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		sprWindow.pivot = UIWidget.Pivot.Bottom;
		sprWindow.transform.localPosition = Vector3.zero;
		sprWindow.type      = UIBasicSprite.Type.Advanced;
		sprWindow.topType   = UIBasicSprite.AdvancedType.Tiled;
		sprWindow.centerType= UIBasicSprite.AdvancedType.Tiled;
		// Width is fixed at 940, and height is 240 plus the bottom safe-area inset, so an inset of
		// 34 gives 274; with the bottom pivot, the frame grows upward from the local origin.
		sprWindow.SetDimensions(940, (int)(240f + SDGraphics.SafeArea.EdgeBotomY));

		// Starts fully hidden, which matches mProgression 0.
		gameObject.transform.localPosition = new Vector3(0f, HIDE_Y, 0f);
		mProgression = 0.0f;

		if (mFrontPanel == null)
		{
			// Created under the parent rather than under this object, so it does not follow the
			// slide; END has to destroy it explicitly.
			mFrontPanel = Util.CreateGameObject("FrontPanel", gameObject.transform.parent.gameObject).AddComponent<UIPanel>();

			// FrontPanelとランキングリストのソート順を合わせる
			if ((mStageRankingList != null) && (mStageRankingList.ListPanel != null))
			{
				// If Init has already built a list with a panel, the front panel sorts 100 above
				// it; otherwise it uses a fixed 400.
				mFrontPanel.sortingOrder = mStageRankingList.ListPanel.sortingOrder + 100;
			}
			else
			{
				mFrontPanel.sortingOrder = 400;
			}

			mFrontPanel.depth = 0;
		}
	}

	// Update is called once per frame
	void Update()
	{
		switch (mState.GetStatus())
		{
		case STATE.OPEN:
			// 開く
			mProgression += Time.deltaTime * 360;
			if (mProgression >= 90.0f)
			{
				mProgression = 90.0f;
				mState.Change(STATE.INIT);
			}
			// y = HIDE_Y * (1 - sin p): p = 0 gives HIDE_Y, p = 90 gives 0, and p = 30 gives half
			// of HIDE_Y (-125 when HIDE_Y is -250), so the motion eases out near the top.
			gameObject.transform.localPosition = new Vector3(0f, HIDE_Y * (1 - Mathf.Sin(mProgression * Mathf.Deg2Rad)), 0f);
			break;
		case STATE.INIT:
			// INIT lasts one frame: it centres the list on the player's row, then waits for input.
			mState.Change(STATE.WAIT);
			if (mStageRankingList != null)
			{
				mStageRankingList.CenterOnMyself();
			}
			break;
		case STATE.MAIN:
			break;
		case STATE.WAIT:
			break;

		case STATE.STAY:
			// nothing to do.
			break;

		case STATE.CLOSE:
			//閉じる
			mProgression -= Time.deltaTime * 360;
			if (mProgression <= 0.0f)
			{
				mProgression = 0.0f;
				mState.Change(STATE.END);
			}
			gameObject.transform.localPosition = new Vector3(0f, HIDE_Y * (1 - Mathf.Sin(mProgression * Mathf.Deg2Rad)), 0f);
			break;
		case STATE.APPEAR:
			mProgression += Time.deltaTime * 360;
			if (mProgression >= 90.0f)
			{
				mProgression = 90.0f;
				mState.Change(STATE.WAIT);
			}
			gameObject.transform.localPosition = new Vector3(0f, HIDE_Y * (1 - Mathf.Sin(mProgression * Mathf.Deg2Rad)), 0f);
			break;
		case STATE.DISAPPEAR:
			mProgression -= Time.deltaTime * 360;
			if (mProgression <= 0.0f)
			{
				mProgression = 0.0f;
				// Hidden but still alive; Appear can bring it back, and Close ends it without
				// another slide.
				mState.Change(STATE.STAY);
			}
			gameObject.transform.localPosition = new Vector3(0f, HIDE_Y * (1 - Mathf.Sin(mProgression * Mathf.Deg2Rad)), 0f);
			break;
		case STATE.END:
			if (mFrontPanel != null)
			{
				Destroy(mFrontPanel.gameObject);
			}
			// Returns before mState.Update because the object is being destroyed.
			Destroy(this.gameObject);
			return;
		}
		mState.Update();
	}

	/// <summary>
	/// Builds the list in LOGIN mode with no login button. Width is the screen width capped at 940
	/// minus 20 (screen 1136 gives 920, screen 800 gives 780). The list starts 220 plus the bottom
	/// inset up and is 210 high.
	/// </summary>
	public void Init(List<StageRankingData> ranking)
	{
		// ランキングの描画部
		Vector2 mainSize = Util.LogScreenSize();
		float listWidth = Mathf.Min(mainSize.x, 940f);
		Rect listRect = new Rect(0f, 220f + SDGraphics.SafeArea.EdgeBotomY, Mathf.FloorToInt(listWidth - 20f), 210f);
		GameObject rankingRoot = Util.CreateGameObject("Contents", gameObject);
		mStageRankingList = rankingRoot.AddComponent<StageRankingList>();
		mStageRankingList.Init(ranking, listRect, mBaseDepth + 2, 14f, StageRankingList.MODE.LOGIN, 0);
		mStageRankingList.mSortingOrder = Def.SORTINGORDER_FBRANKING_LIST;
		mStageRankingList.mListDepth = 20;
	}

	/// <summary>
	/// Does nothing before Init has created the list.
	/// </summary>
	private void EnableList(bool enabled)
	{
		if (mStageRankingList == null)
		{
			return;
		}
		NGUITools.SetActive(mStageRankingList.gameObject, enabled);
	}

	/// <summary>
	/// A positive hi score produces a one-row NOLOGIN list showing the player's own score at rank
	/// 1, with clear time fixed at 100. Otherwise a character sprite, a balloon and one randomly
	/// chosen message are shown. In both branches the callback is stored, and the attention label
	/// and login button are added only when neither event mode nor trial event mode is on.
	/// </summary>
	public void Init(int _stage, OnLoginPushed callback)
	{
		int _score = 0;
		int _hiScore = mGame.mPlayer.GetHiScore(mGame.mEventMode, mGame.mTrialEventMode, _stage, out _score);
		
		if (_hiScore > 0)
		{
			JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
			UIFont font = SDGraphics.LoadFont();

			mLoginCallback = callback;

			Vector2 main = Util.LogScreenSize();
			float listWidth = Mathf.Min(main.x, 940f);
			List<StageRankingData> ranking = new List<StageRankingData>();
			StageRankingData myData = new StageRankingData();
			myData.clrscore = _hiScore;
			myData.clrtime  = 100;
			myData.pos = 1;
			myData.dispname = Localization.Get("Ranking_Me");
			ranking.Add(myData);
			
			Rect listRect = new Rect(0f, 220f + SDGraphics.SafeArea.EdgeBotomY, Mathf.FloorToInt(listWidth - 20f), 210f);
			GameObject rankingRoot = Util.CreateGameObject("Contents", gameObject);
			mStageRankingList = rankingRoot.AddComponent<StageRankingList>();
			mStageRankingList.Init(ranking, listRect, mBaseDepth + 2, 14f, StageRankingList.MODE.NOLOGIN, 0);
			mStageRankingList.mSortingOrder = Def.SORTINGORDER_FBRANKING_LIST;
			mStageRankingList.mListDepth = 20;
			if (!mGame.mEventMode && !mGame.mTrialEventMode)
			{
				UILabel lblAttention = Util.CreateLabel("Attention", gameObject, font);
				Util.SetLabelInfo(lblAttention, Localization.Get("Facebook_attention"), mBaseDepth + 4, new Vector3(310f, (15f + SDGraphics.SafeArea.EdgeBotomY), 0), 15, 0, 0, UIWidget.Pivot.Right);
				DialogBase.SetDialogLabelEffect(lblAttention);
				lblAttention.overflowMethod = UILabel.Overflow.ShrinkContent;
				lblAttention.SetDimensions(340, 18);
				UIImageButton btnFacebook = Util.CreateJellyImageButton("FacebookButton", gameObject, atlas);
				Util.SetImageButtonInfo(btnFacebook, "146", "146", "146", mBaseDepth + 4, new Vector3(150f, 60f + SDGraphics.SafeArea.EdgeBotomY, 0), Vector3.one);
				Util.AddImageButtonMessage(btnFacebook, gameObject, "OnFacebookButtonPushed", UIButtonMessage.Trigger.OnClick);
				UILabel lblFacebookName = Util.CreateLabel("FacebookName", btnFacebook.gameObject, font);
				Util.SetLabelInfo(lblFacebookName, Localization.Get("Facebook_Recommend_Login"), mBaseDepth + 5, new Vector3(20, 0, 0), 14, 0, 0, UIWidget.Pivot.Center);
				lblFacebookName.overflowMethod = UILabel.Overflow.ShrinkContent;
				lblFacebookName.SetDimensions(155, 50);
			}
		}
		else
		{
			JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
			UIFont font = SDGraphics.LoadFont();

			mLoginCallback = callback;

			UISprite sprLucky = Util.CreateSprite("Lucy", gameObject, atlas);
			Util.SetSpriteInfo(sprLucky, "111", mBaseDepth + 2, new Vector3(-205f, 120f + SDGraphics.SafeArea.EdgeBotomY, 0), Vector3.one, false, UIWidget.Pivot.Center);
			UISprite sprBalloon = Util.CreateSprite("Balloon", gameObject, atlas);
			Util.SetSpriteInfo(sprBalloon, "186", mBaseDepth + 3, new Vector3(90, 155f + SDGraphics.SafeArea.EdgeBotomY, 0), Vector3.one, false, UIWidget.Pivot.Center);
			sprBalloon.SetDimensions(430, 120);
			string[] descItems = new string[] { "SocialRanking_Facebook_Desc1", "SocialRanking_Facebook_Desc2", "SocialRanking_Facebook_Desc3" };
			UILabel lblInduce = Util.CreateLabel("Induce", gameObject, font);
			// The integer Random.Range excludes its upper bound, so the index is 0, 1 or 2.
			Util.SetLabelInfo(lblInduce, Localization.Get(descItems[UnityEngine.Random.Range(0, descItems.Length)]), mBaseDepth + 4, new Vector3(-55f, 155f + SDGraphics.SafeArea.EdgeBotomY, 0), 20, 0, 0, UIWidget.Pivot.Left);
			DialogBase.SetDialogLabelEffect(lblInduce);
			lblInduce.overflowMethod = UILabel.Overflow.ResizeHeight;
			lblInduce.SetDimensions(300, 100);
			if (!mGame.mEventMode && !mGame.mTrialEventMode)
			{
				UILabel lblAttention = Util.CreateLabel("Attention", gameObject, font);
				// Unlike the hi-score branch, this label is shifted left by the right safe-area
				// inset.
				Util.SetLabelInfo(lblAttention, Localization.Get("Facebook_attention"), mBaseDepth + 4, new Vector3(310f - SDGraphics.SafeArea.EdgeRightX, 15f + SDGraphics.SafeArea.EdgeBotomY, 0), 15, 0, 0, UIWidget.Pivot.Right);
				DialogBase.SetDialogLabelEffect(lblAttention);
				lblAttention.overflowMethod = UILabel.Overflow.ShrinkContent;
				lblAttention.SetDimensions(340, 18);
				UIImageButton btnFacebook = Util.CreateJellyImageButton("FacebookButton", gameObject, atlas);
				Util.SetImageButtonInfo(btnFacebook, "146", "146", "146", mBaseDepth + 4, new Vector3(150f, 60f + SDGraphics.SafeArea.EdgeBotomY, 0), Vector3.one);
				Util.AddImageButtonMessage(btnFacebook, gameObject, "OnFacebookButtonPushed", UIButtonMessage.Trigger.OnClick);
				UILabel lblFacebookName = Util.CreateLabel("FacebookName", btnFacebook.gameObject, font);
				Util.SetLabelInfo(lblFacebookName, Localization.Get("Facebook_Recommend_Login"), mBaseDepth + 5, new Vector3(20, 0, 0), 14, 0, 0, UIWidget.Pivot.Center);
				lblFacebookName.overflowMethod = UILabel.Overflow.ShrinkContent;
				lblFacebookName.SetDimensions(155, 50);
			}
		}
	}

	/// <summary>
	/// Forcing progression to 90 means the close slide always starts from the fully shown position,
	/// even if opening was still in progress. From STAY the window is already off-screen, so it
	/// goes straight to END.
	/// </summary>
	public void Close()
	{
		mProgression = 90.0f;
		// STAY状態で呼び出された場合は既に画面から消えているので、そのまま終了する
		if (mState.GetStatus() == STATE.STAY)
		{
			mState.Change(STATE.END);
		}
		else
		{
			mState.Change(STATE.CLOSE);
		}
	}

	/// <summary>
	/// Only a forced call or the key that Disappear stored can show the window again, and doing so
	/// releases the key.
	/// </summary>
	public bool Appear(string _key, bool force)
	{
		if (force || mHandlingClassKey == _key)
		{
			mHandlingClassKey = String.Empty;
			mState.Change(STATE.APPEAR);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Takes ownership when forced, when nobody holds it, or when the same key holds it. Example:
	/// Disappear("A") stores A; then Disappear("B", false) and Appear("B", false) both return
	/// false, and Appear("A", false) shows the window and clears the key.
	/// </summary>
	public bool Disappear(string _key, bool force)
	{
		if (force || mHandlingClassKey == String.Empty || mHandlingClassKey == _key)
		{
			mHandlingClassKey = _key;
			mState.Reset(STATE.DISAPPEAR, false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Clicks while sliding, hidden or closing are ignored.
	/// </summary>
	public void OnFacebookButtonPushed(GameObject go)
	{
		if (mState.GetStatus() != STATE.WAIT)
		{
			return;
		}
		if (mLoginCallback != null)
		{
			mLoginCallback();
		}
	}

	public void SetBaseDepth(int depth)
	{
		mBaseDepth = depth;
	}
}
