/*
 * Shows a dialog for one companion, picked by mItemId, with its idle animation, a button that
 * makes it the player's partner and, when SNS posting is enabled, a button that posts about it.
 * BuildDialog lays out the frame, labels and buttons and calls CreatePartner, which builds a
 * clipped panel and starts a coroutine that loads the animation and hides the loading label once
 * it is ready. A small state machine gates input: INIT moves to MAIN on the first non-busy Update,
 * and each action switches to WAIT until a confirm dialog or the post callback returns it to MAIN.
 * BuildDialog reads the values stored by Init, so Init has to run first. Closing calls the
 * registered callback and then destroys the object, and OnDestroy stops the loader and releases
 * the animation resources.
 */
using UnityEngine;
using System.Collections;

/**
 * パートナーシェアダイアログ
 */
public class PartnerShareDialogDialog : DialogBase
{
	public delegate void OnDialogClosed();									// ダイアログが閉じたときに呼ばれる関数

	/// <summary>
	/// Index into mGame.mCompanionData; BuildDialog, the SNS post text, CreatePartner and
	/// OnPartnerPushed all read the entry at this index.
	/// </summary>
	private int mItemId;													// アイテムID
	/// <summary>
	/// The clipping panel uses this value directly and the front panel uses it plus 10, so the
	/// grass sprites and confirm dialogs on the front panel draw over the companion.
	/// </summary>
	private int mSortingOrder;												// パネルのソートオーダー
	private int mPanelDepth = 0;											// ベースになるパネルのdepth

	private OnDialogClosed mCallback;										// ダイアログが閉じたときに呼ばれる関数

	private UISsSpriteP mCompanion = null;									// コンパニオン
	private SsAnimation mCompanionIdle = null;								// コンパニオンのIDLEアニメ
	private JALTAROSsDefaultResolver mSsResolver = null;						// ssresolver
	/// <summary>
	/// Set in CreatePartner to mBaseDepth + 3, but only applied to mCompanion after the animation
	/// finishes loading.
	/// </summary>
	private int mCompanionDepth = 0;										// コンパニオンの深さ

	/// <summary>
	/// Parent for every confirm dialog opened here, so those dialogs inherit the higher sorting
	/// order of this panel.
	/// </summary>
	private GameObject mFrontPanel;											// 手前に表示されているパネル
	private UIImageButton mPartnerButton;									// パートナーに設定ボタン
	private UILabel mNowloading;											// ロード中

	/// <summary>
	/// INIT until the first non-busy Update, MAIN while buttons accept input, WAIT while a confirm
	/// dialog or SNS post is pending.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);

	public enum STATE
	{
		INIT = 0,
		MAIN,
		WAIT
	}

	public PartnerShareDialogDialog()
	{
	}

	public override void OnDestroy()
	{
		// Stopping the coroutines first keeps DoActivateCompanion from assigning an animation
		// after DestoryPartner has cleared the resolver.
		StopAllCoroutines();
		DestoryPartner();
	}

	public override void Awake()
	{
		base.Awake();
		// The default opening sound is turned off because OnOpening plays its own sound effect.
		SetOpenSeEnable(false);
	}

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();

		// Because every button handler requires MAIN, no button responds until GetBusy first
		// reports false and INIT is changed to MAIN.
		if (GetBusy() == false)
		{
			switch (mState.GetStatus())
			{
			case STATE.INIT:
				mState.Change(STATE.MAIN);
				break;
			case STATE.MAIN:
				break;
			case STATE.WAIT:
				break;
			}

			mState.Update();
		}
	}

	/**
	 * 初期化処理
	 */
	public void Init(int itemId, int sorting, int panelDepth = 0)
	{
		mItemId = itemId;
		mSortingOrder = sorting;
		mPanelDepth = panelDepth;
	}

	/**
	 * ダイアログの作成処理
	 */
	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlas2 = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage atlas3 = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		UIFont font = SDGraphics.LoadFont();

		UISprite sprite;
		UILabel label;
		string titleStr;
		UIImageButton button;

		// @ update の呼び出しより前にコンパニオンのアニメーションを作ると、
		// SSAnimationが正しく設定されないのでここではゲームオブジェクトだけを作る

		// 手前に表示されているパネル
		GameObject frontPanel = Util.CreateGameObject("FrontPanel", base.gameObject);
		// Uses the same -290 offset as the clipping panel in CreatePartner, so children of both
		// panels share one origin.
		frontPanel.transform.localPosition = new Vector3(0, -290, 0);
		UIPanel panel = frontPanel.AddComponent<UIPanel>();
		panel.sortingOrder = mSortingOrder + 10;
		panel.depth = mPanelDepth;
		panel.clipping = UIDrawCall.Clipping.None;
		mFrontPanel = frontPanel;


		// コンテンツ
		bool snsEnabled = GameMain.USE_POST && GameMain.IsSNSInviteEnabled(null);
		titleStr = Localization.Get("Partner_Share_Title");
		if (snsEnabled == true)
		{
			// タイトル、背景、閉じるボタン
			InitDialogFrame(DIALOG_SIZE.XLARGE, DIALOG_STYLE.NONTITLED, string.Empty, 0.0f, "61");
		}
		else
		{
			// タイトル、背景、閉じるボタン
			InitDialogFrame(DIALOG_SIZE.LARGE, DIALOG_STYLE.NONTITLED, string.Empty, 0.0f, "61");
		}

		sprite = Util.CreateSprite("TitleBoard", gameObject, atlas3);
		Util.SetSpriteInfo(sprite, "170", mBaseDepth + 2, Vector3.zero, Vector3.one);
		sprite.SetDimensions(480, 120);
		label = Util.CreateLabel("Title", sprite.gameObject, font);
		Util.SetLabelInfo(label, string.Empty, mBaseDepth + 3, Vector3.zero, 38, 0, 0, UIWidget.Pivot.Center);
		Util.SetLabelText(label, titleStr);
		SetDialogLabelEffect(label);
		label.color = Color.white;
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		label.SetDimensions(370, 38);
		
		sprite = Util.CreateSprite("Frame", gameObject, atlas3);
		Util.SetSpriteInfo(sprite, "171", mBaseDepth + 4, new Vector3(0, -180.0f, 0), Vector3.one);
		sprite.type = UIBasicSprite.Type.Sliced;
		sprite.SetDimensions(450, 260);
		
		// Child of Frame, so its position is relative to the frame, and depth + 3 places it under
		// the frame's depth + 4.
		sprite = Util.CreateSprite("bg", sprite.gameObject, atlas3);
		Util.SetSpriteInfo(sprite, "172", mBaseDepth + 3, new Vector3(0, 0, 0), Vector3.one);
		sprite.type = UIBasicSprite.Type.Sliced;
		sprite.SetDimensions(630, 360);

		// Stays visible until DoActivateCompanion loads the animation; if loading fails or the
		// companion entry is null, it remains.
		label = Util.CreateLabel("nowloading", sprite.gameObject, font);
		Util.SetLabelInfo(label, Localization.Get("Partner_Share_NowLoading"), mBaseDepth + 3, new Vector3(0, 0, 0), 26, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(label);
		mNowloading = label;

		sprite = Util.CreateSprite("Kusa", mFrontPanel.gameObject, atlas3);
		Util.SetSpriteInfo(sprite, "173", mBaseDepth + 5, new Vector3(-210, 50, 0), Vector3.one);

		sprite = Util.CreateSprite("Kusa", mFrontPanel.gameObject, atlas3);
		Util.SetSpriteInfo(sprite, "173", mBaseDepth + 5, new Vector3(210, 50, 0), Vector3.one, true);

		sprite = Util.CreateSprite("MessageBar", gameObject, atlas);
		Util.SetSpriteInfo(sprite, "454", mBaseDepth + 3, new Vector3(0, -380, 0), Vector3.one);
		sprite.type = UIBasicSprite.Type.Sliced;
		sprite.SetDimensions(465, 125);

		label = Util.CreateLabel("Desc", sprite.gameObject, font);
		label.spacingY = 6;
		Util.SetLabelInfo(label, string.Format(Localization.Get("Partner_Share_Desc1"), mGame.mCompanionData[mItemId].name), mBaseDepth + 4, new Vector3(0, -3, 0), 24, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(label);

		button = Util.CreateJellyImageButton("ButtonPartner", gameObject, atlas2);
		Util.SetImageButtonInfo(button, "22", "22", "22", mBaseDepth + 4, new Vector3(0, -500, 0), Vector3.one);
		// Clicks reach OnPartnerPushed by method name, so renaming that method breaks the button.
		Util.AddImageButtonMessage(button, gameObject, "OnPartnerPushed", UIButtonMessage.Trigger.OnClick);
		mPartnerButton = button;

		if (snsEnabled == true)
		{
			label = Util.CreateLabel("Desc1", gameObject, font);
			Util.SetLabelInfo(label, Localization.Get("Partner_Share_Desc2"), mBaseDepth + 3, new Vector3(0, -580, 0), 26, 0, 0, UIWidget.Pivot.Center);
			SetDialogLabelEffect(label);

			button = Util.CreateJellyImageButton("ButtonSNS", gameObject, atlas2);
			Util.SetImageButtonInfo(button, "171", "171", "171", mBaseDepth + 4, new Vector3(0, -655, 0), Vector3.one);
			Util.AddImageButtonMessage(button, gameObject, "OnSNSPushed", UIButtonMessage.Trigger.OnClick);

			label = Util.CreateLabel("Desc2", gameObject, font);
			Util.SetLabelInfo(label, Localization.Get("Partner_Share_Desc3"), mBaseDepth + 4, new Vector3(0, -730, 0), 22, 0, 0, UIWidget.Pivot.Center);
			SetDialogLabelEffect(label);
		}

		CreateCancelButton("OnCancelPushed");

		// Runs after the other widgets exist, because the loading coroutine later writes to
		// mNowloading.
		CreatePartner();

		JALTAROImage fadeAtlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
		// A 3000x3000 black sprite at 35% alpha, drawn at the lowest depth, with a collider so
		// taps outside the dialog do not reach what is behind it.
		UISprite blackSprite = Util.CreateSprite("Filter", gameObject, fadeAtlas);
		Util.SetSpriteInfo(blackSprite, "2", mBaseDepth, Vector3.zero, Vector3.one);
		blackSprite.type = UIBasicSprite.Type.Sliced;
		blackSprite.SetDimensions(3000, 3000);
		blackSprite.color = new Color(0, 0, 0, 0.35f);
		NGUITools.AddWidgetCollider(blackSprite.gameObject);
	}


	/**
	 * ダイアログが開き始めたときのコールバック関数
	 */
	public override void OnOpening()
	{
		base.OnOpening();

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_UNLOCK, 2);
	}


	/**
	 * ダイアログが開き終わった時のコールバック関数
	 */
	public override void OnOpenFinished()
	{
	}


	/**
	 * ダイアログが閉じ終わった時のコールバック関数
	 */
	public override void OnCloseFinished()
	{
		// コールバック関数を呼ぶ
		if (mCallback != null)
		{
			// The callback runs before the GameObject is destroyed, so it can still read this
			// dialog.
			mCallback();
		}

		// ダイアログのGameObjectを削除
		Destroy(gameObject);
	}


	/**
	 * ダイアログを閉じる処理の開始
	 */
	public override void Close()
	{
		base.Close();
	}


	/**
	 * 端末のバックキーが押された時
	 */
	public override void OnBackKeyPress()
	{
		// Shares the close button path, including its busy and MAIN checks.
		OnCancelPushed(null);
	}
	
	/**
	 * 閉じるボタンが押された
	 */
	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy() == true)
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		// SE再生
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);

		Close();
	}

	/**
	 * ダイアログを閉じるときに呼び出してほしい関数を登録する
	 */
	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}


	/**
	 * ポスト押下
	 */
	public void OnSNSPushed(GameObject go)
	{
		if (GetBusy() == true)
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		// Switching to WAIT first makes repeated presses return early until the post callback or
		// error dialog puts the state back to MAIN.
		mState.Reset(STATE.WAIT, true);

		// An IOSVersionNumber of 0 skips the check; only values 1 to 8 show the OS error, so 8
		// errors while 0 or 12 proceeds to the post.
		if (GameMain.IOSVersionNumber != 0 && GameMain.IOSVersionNumber < 9)
		{
			// iOSのバージョンが低すぎる
			SNSOSErrorInvalidOS();
		}
		else
		{
			// The post object is created under the dialog's parent, not under the dialog itself.
			GameObject parentGo = gameObject.transform.parent.gameObject;
			GameObject go2 = Util.CreateGameObject("post", parentGo);
			SNSPost post = go2.AddComponent<SNSPost>();

			string card = mGame.mCompanionData[mItemId].twitterCard;
			// Falls back to Constants.TWITTER_CARD_URL when the companion's card is empty or the
			// literal "NONE".
			if (string.IsNullOrEmpty(card) == true || card == "NONE")
			{
				card = Constants.TWITTER_CARD_URL;
			}

			post.Init(
				SNS.Twitter,
				Localization.Get("Partner_Share_Contents_Title"),
				string.Format(Localization.Get("Partner_Share_Contents_Desc"), mGame.mCompanionData[mItemId].name),
				card,
				(success, _bijsns_result) => {
					// The post object is destroyed first on every outcome; a failure with result 3
					// shows the missing-app notice, and any other failure goes back to MAIN
					// silently.
					Destroy(post.gameObject);
					post = null;

					if (success)
					{
						DispPostSucess();
					}
					else
					{
						// 失敗
						if (_bijsns_result == 3)
						{
							DispPostNoApp();
						}
						else
						{
							DispPostFail();
						}
					}
				});
		}
	}

	void DispPostSucess()
	{
		mState.Change(STATE.MAIN);
	}

	/**
	 * OS Version エラー
	 */
	bool SNSOSErrorInvalidOS()
	{
		// The caller has already set WAIT; only closing this notice returns the state to MAIN.
		mState.Reset(STATE.WAIT, true);

		GameObject parentGo = mFrontPanel;

		// ラッパーを作成
		ConfirmDialog confirm = Util.CreateGameObject("ConfirmDialog", parentGo).AddComponent<ConfirmDialog>();
		// メッセージを取得
		string desc = Localization.Get("SNS_Login_Error_InvalidOS_Desc");
		confirm.Init(Localization.Get("SNS_Login_Error_InvalidOS_Title"), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
		confirm.SetClosedCallback((ConfirmDialog.SELECT_ITEM item) =>
		                          {
			mState.Change(STATE.MAIN);
		});
		// Offsetting by 70 places the notice above every widget of this dialog, which tops out at
		// mBaseDepth + 5.
		confirm.SetBaseDepth(mBaseDepth + 70);

		return true;
	}

	/**
	 * ツイッター未インストール
	 */
	void DispPostNoApp()
	{
		GameObject parentGo = mFrontPanel;
		
		// ラッパーを作成
		ConfirmDialog confirm = Util.CreateGameObject("ConfirmDialog", parentGo).AddComponent<ConfirmDialog>();
		// メッセージを取得
		string desc = Localization.Get("SNS_Login_Error_NoApp_TW_Desc");
		confirm.Init(Localization.Get("SNS_Login_Error_NoApp_TW_Title"), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
		confirm.SetClosedCallback((ConfirmDialog.SELECT_ITEM item) =>
		                          {
			// Closing the notice calls JALTAROUnity.invokeTwitterStore before re-enabling input.
			JALTAROUnity.invokeTwitterStore();
			mState.Change(STATE.MAIN);
		});
		confirm.SetBaseDepth(mBaseDepth + 70);
	}
	
	/**
	 * POST失敗
	 */
	void DispPostFail()
	{
		mState.Change(STATE.MAIN);
	}

	/**
	 * パートナー設定ボタン押下
	 */
	public void OnPartnerPushed(GameObject go)
	{
		if (GetBusy() == true)
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		JellyImageButton jib = mPartnerButton.GetComponent<JellyImageButton>();
		// The partner button is disabled once a companion has been set, so later presses stop
		// here.
		if (jib.IsEnable() == false)
		{
			return;
		}

		ConfirmDialog confirm = Util.CreateGameObject("ConfirmDialog", mFrontPanel).AddComponent<ConfirmDialog>();
		confirm.Init(string.Empty, Localization.Get("Partner_Share_SetPartner_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
		confirm.SetClosedCallback((ConfirmDialog.SELECT_ITEM item) =>
		                          {
			jib.SetButtonEnable(false);
			mState.Change(STATE.MAIN);
		});
		confirm.SetBaseDepth(mBaseDepth + 70);
		confirm.SetTitleEnable(false);

		// The selection is saved right away, while the confirm dialog is still showing; its close
		// callback only disables the button and returns to MAIN.
		mGame.mPlayer.SelectedCompanion = (short)mItemId;
		mGame.mPlayer.IsRandomCompanion = false;
		mGame.Save();

		// Set after the confirm dialog exists, so the dialog's close callback is the only way back
		// to MAIN.
		mState.Reset(STATE.WAIT, true);
	}



	/**
	 * コンパニオンを表示する親パネルを作成する
	 */
	void CreatePartner()
	{
		GameObject clippingPanel = Util.CreateGameObject("ClippingPanel", gameObject);
		clippingPanel.transform.localPosition = new Vector3(0, -290, 0);

		UIPanel panel = clippingPanel.AddComponent<UIPanel>();
		panel.sortingOrder = mSortingOrder;
		// Depth 0 and the base sorting order keep the companion below the front panel's grass
		// sprites.
		panel.depth = 0;
		panel.clipping = UIDrawCall.Clipping.SoftClip;
		panel.clipOffset = new Vector2(0, 110);
		// With a 410x220 region and a clip offset of (0, 110), the visible area spans x -205..205
		// and y 0..220, so the companion is cut off below the panel's origin.
		panel.baseClipRegion = new Vector4(0, 0, 410, 220);
		panel.clipSoftness = new Vector2(0, 0);

		// Starts at (0, 12) and adds the companion's getDx and getDy, e.g. getDx 5 and getDy -4
		// give (5, 8).
		Vector3 pos = new Vector3(0.0f, 12.0f, 0.0f);
		CompanionData compData = mGame.mCompanionData[mItemId];
		if (compData != null)
		{
			pos.x += compData.getDx;
			pos.y += compData.getDy;
		}

		mCompanion = Util.CreateGameObject("Companion", panel.gameObject).AddComponent<UISsSpriteP>();
		mCompanion.transform.localPosition = pos;
		mCompanionDepth = mBaseDepth + 3;

		// キャラの生成を開始する
		if (compData != null)
		{
			StartActivateCompanion(compData);
		}
	}
	
	/**
	 * 指定のコンパニオンを起動する
	 */
	void StartActivateCompanion(CompanionData data)
	{
		StartCoroutine(DoActivateCompanion(data));
	}
	
	/**
	 * 指定のコンパニオンを起動する
	 */
	IEnumerator DoActivateCompanion(CompanionData data, bool changeBGM = false)
	{
		// Any previous resolver is cleared and disposed first, then a new one is rooted at the
		// download path plus "Companion/" and the root folder of idle0. Embedded companions load
		// through GameMain and others through mGame with the resolver; a null result logs and
		// stops, leaving the loading label shown.
		CoroutineWithData cd = null;

		// ssresolverの生成
		if (mSsResolver != null)
		{
			cd = new CoroutineWithData(null, mSsResolver.Clear());
			yield return cd.coroutine;

			mSsResolver.Dispose();
			mSsResolver = null;
		}

		string ssaName = data.idle0;
		string prefix = PathUtil.GetRootFolder(ssaName);
		mSsResolver = new JALTAROSsDefaultResolver(this, System.IO.Path.Combine(JALTAROUnity.getResourceDLPath(), "Companion/" + prefix));

		IEnumerator iter;
		if (GameMain.IsEmbeddedCompanion(data.index) == true)
		{
			iter = GameMain.LoadCompanionAnimationAsync(ssaName);
		}
		else
		{
			iter = mGame.GetPreloadCompanionAnimationAsync(ssaName, mSsResolver);
		}
		cd = new CoroutineWithData(this, iter);
		yield return cd.coroutine;
		
		SsAnimation animRes = cd.result as SsAnimation;
		if (animRes == null)
		{
			JALTAROLog.E("*** FAILED TO LOAD PARTNER ANIMATION: " + ssaName);
			yield break;
		}
		
		// コンパニオン画像の表示
		mCompanionIdle = animRes as SsAnimation;
		mCompanion.Animation = null;
		mCompanion.Animation = mCompanionIdle;
		mCompanion.PlayCount = 0;
		mCompanion.depth = mCompanionDepth;
		mNowloading.text = string.Empty;
		NGUITools.SetActive(mNowloading.gameObject, false);
	}

	/**
	 * 削除処理
	 */
	void DestoryPartner()
	{
		// Detaches the animation from the sprite, drops the idle reference and disposes the
		// resolver, leaving each field null so a second call does nothing.
		if (mCompanion != null)
		{
			mCompanion.Animation = null;
		}
		
		if (mCompanionIdle != null)
		{
			mCompanionIdle = null;
		}

		if (mSsResolver != null)
		{
			new CoroutineWithData(null, mSsResolver.Clear());

			mSsResolver.Dispose();
			mSsResolver = null;
		}
	}
}
