/*
 * Shows a purchase dialog for a fixed-price item paid from the player's Dollar balance, with a
 * free tutorial variant. BuildDialog lays out a dimming filter and the window under a WindowBase
 * child. Update then drives a state machine: WAITIN waits briefly and starts a spin-and-scale
 * entrance, OnTweenFinish moves to MAIN or TUTORIAL, and WAIT parks the dialog while a confirm,
 * purchase or tutorial dialog is open. Buying or cancelling records the choice in mSelectItem and
 * closes, and OnCloseFinished hands that choice and the tutorial flag to the callback from
 * SetClosedCallback before destroying the object. Init needs to run before BuildDialog, which
 * reads the tutorial flag for the price and the cancel button.
 */
using UnityEngine;
using System;

public class SuperRainbowDialog : DialogBase
{
	/// <summary>
	/// Price outside the tutorial; Price returns 0 while mIsTutorial is set.
	/// </summary>
	static readonly int ORIGIN_PRICE = 4;
	public enum SELECT_ITEM
	{
		BUY_COMPLETE,
		CANCEL,
		BUY_DOLLAR
	}

	public delegate void OnDialogClosed(
		SELECT_ITEM i,
		bool isTutorial);
	
	public enum STATE
	{
		WAITIN,
		IN,
		TUTORIAL,
		MAIN,
		WAIT,
	}
	/// <summary>
	/// Starts in WAITIN so the entrance animation begins on the first Update that is not busy.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.WAITIN);

	private SELECT_ITEM mSelectItem;
	private OnDialogClosed mCallback;
	
	/// <summary>
	/// Seconds WAITIN waits before starting the entrance tweens.
	/// </summary>
	private const float cWaitTime = 0.075f;
	private float m_waitTimer;

	/// <summary>
	/// Kept so a purchase made during the tutorial can close the second tutorial message.
	/// </summary>
	private TutorialMessageDialog mTutMessageDialog;

	private GameObject m_windowBase;

	private UISprite mFilter;
	
	private bool mIsTutorial;
	
	public SuperRainbowDialog()
	{
	}

	public void Init(bool isTutorial)
	{
		mIsTutorial = isTutorial;
	}

	public override void Update()
	{
		base.Update();

		// While the base reports busy, only the state manager ticks and no state handler runs.
		if (GetBusy())
		{
			mState.Update();
			return;
		}

		switch(mState.GetStatus())
		{
		case STATE.WAITIN:	WaitInUpdate();	break;
		case STATE.IN:												break;
		// TUTORIAL runs once: it opens the first tutorial message and parks in WAIT until
		// OnTutorialFinished returns to MAIN.
		case STATE.TUTORIAL:TutorialStart(Def.TUTORIAL_INDEX.SUPER_RAINBOW_0);
							mState.Change(STATE.WAIT);
							break;
		case STATE.MAIN:											break;
		case STATE.WAIT:											break;
		}

		mState.Update();
	}

	public override void BuildDialog()
	{
		JALTAROImage atlas       = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlasPuzzle = SDGraphics.LoadImage(Res.IMAGE.PUZZLEHUD);
		JALTAROImage atlasTitle  = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage atlasTitleP = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEPUZZLEHUD);
		UIFont font = SDGraphics.LoadFont ();

		//フィルタ
		JALTAROImage fade = SDGraphics.LoadImage(Res.IMAGE.FADE);
		// The filter is parented outside this dialog so the zero scale during the entrance does
		// not affect it; OnTweenFinish moves it under the dialog afterwards. Its collider blocks
		// touches on whatever lies behind it.
		UISprite filter = Util.CreateSprite("Filter", transform.parent.gameObject, fade);
		Util.SetSpriteInfo(filter, "2", mBaseDepth, Vector3.zero, new Vector3(1,1,1), false);
		filter.type = UIBasicSprite.Type.Sliced;
		filter.SetDimensions(3000,3000);
		filter.color = new Color(0, 0, 0, 0.35f);
		NGUITools.AddWidgetCollider (filter.gameObject);
		mFilter = filter;

		m_windowBase = Util.CreateGameObject("WindowBase", gameObject);
		Vector2 screenSizeLog = Util.LogScreenSize();
		// Starts the window a screen height up; WaitInUpdate later replaces this with the dialog's
		// own y.
		m_windowBase.transform.localPosition = new Vector3(0.0f, screenSizeLog.y, 0.0f);

		//背景
		mDialogFrame = Util.CreateSprite ("DlgBase", m_windowBase, atlas);
		Util.SetSpriteInfo (mDialogFrame, "471", mBaseDepth + 1, new Vector3 (0, -92f, 0), Vector3.one, false);
		mDialogFrame.type = UIBasicSprite.Type.Advanced;
		mDialogFrame.centerType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.leftType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.topType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.rightType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.bottomType = UIBasicSprite.AdvancedType.Tiled;
		mDialogFrame.SetDimensions (560, 580);
		mDialogFrame.gameObject.transform.localPosition = new Vector3 (0.0f, -288.0f, 0.0f);
		// WaitInUpdate copies this y of 330 onto the window base before zeroing the dialog's own
		// position.
		gameObject.transform.localPosition = new Vector3 (0.0f, 330.0f, 0.0f);

		//タイトル
		UISprite sp = Util.CreateSprite("Title", m_windowBase, atlasTitleP);
		Util.SetSpriteInfo(sp, "6", mBaseDepth + 5, new Vector3(0, -40, 0), Vector3.one, false);

		sp = Util.CreateSprite("SpecialPrice", m_windowBase, atlas);
		Util.SetSpriteInfo (sp, "451", mBaseDepth + 4, new Vector3 (0.0f, -150.0f, 0.0f), Vector3.one, false);
		sp.type = UIBasicSprite.Type.Advanced;
		sp.centerType = UIBasicSprite.AdvancedType.Sliced;
		sp.leftType = UIBasicSprite.AdvancedType.Sliced;
		sp.topType = UIBasicSprite.AdvancedType.Sliced;
		sp.rightType = UIBasicSprite.AdvancedType.Sliced;
		sp.bottomType = UIBasicSprite.AdvancedType.Sliced;
		sp.SetDimensions (540, 120);

		string text = Localization.Get ("SuperRainbow_Desc");
		UILabel label = Util.CreateLabel ("Desc", sp.gameObject, font);
		Util.SetLabelInfo (label, text, mBaseDepth + 5, new Vector3 (0, 3, 0), 24, 0, 0, UIWidget.Pivot.Center);
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		label.color = Color.white;
		label.spacingY = 10;
		label.SetDimensions (540, 80);

		//補償枠
		sp = Util.CreateSprite("BoosterBoard", m_windowBase, atlas);
		Util.SetSpriteInfo(sp, "350", mBaseDepth + 2, new Vector3(0, -290, 0), Vector3.one, false);
		sp.type = UIBasicSprite.Type.Advanced;
		sp.centerType = UIBasicSprite.AdvancedType.Sliced;
		sp.leftType = UIBasicSprite.AdvancedType.Tiled;
		sp.topType = UIBasicSprite.AdvancedType.Tiled;
		sp.rightType = UIBasicSprite.AdvancedType.Tiled;
		sp.bottomType = UIBasicSprite.AdvancedType.Tiled;
		sp.SetDimensions(500, 220);

		//補償契約アイコン
		sp = Util.CreateSprite("BoosterIcon", m_windowBase, atlasPuzzle);
		Util.SetSpriteInfo(sp, "75", mBaseDepth + 3, new Vector3(0, -280, 0), Vector3.one, false);

		//警告
		text = Localization.Get ("BoosterChance_WarningDesc");
		label = Util.CreateLabel ("WarningDesc", m_windowBase, font);
		Util.SetLabelInfo (label, text, mBaseDepth + 4, new Vector3 (0, -375, 0), 20, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect (label);
		label.color = Color.red;

		//SD購入ボタン
		UIImageButton jelly = Util.CreateJellyImageButton ("BuyButton", m_windowBase, atlasTitle);
		Util.SetImageButtonInfo (jelly, "15", "15", "15", mBaseDepth + 3, new Vector3 (0, -485, 0), Vector3.one);
		Util.AddImageButtonMessage (jelly, gameObject, "OnBuyPushed", UIButtonMessage.Trigger.OnClick);
		label = Util.CreateLabel ("Price", jelly.gameObject, font);
		Util.SetLabelInfo (label, Price + "", mBaseDepth + 4, new Vector3 (106, -2, 0), 32, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect (label);
		
		// Red when the balance cannot cover the price; OnPurchaseDialogClosed re-evaluates this
		// after a top-up.
		if ( Price > mGame.mPlayer.Dollar ) {
			label.color = new Color(1.0f, 0.1f, 0.1f);
		}
		
		// Tutorial mode has no cancel button, and OnCancelPushed also ignores presses there.
		if (mIsTutorial == false) {
			//キャンセルボタン
			jelly = Util.CreateJellyImageButton("ButtonCansel", m_windowBase, atlasTitle);
			Util.SetImageButtonInfo(jelly, "7", "7", "7", mBaseDepth + 3, new Vector3(0, -mDialogFrame.height-60, 0), Vector3.one);
			Util.AddImageButtonMessage(jelly, gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
		}
	}

	public override void OnOpenFinished()
	{
		mGame.Sound.PlaySe (Res.SOUND_INDEX.SE_LEVEL_UNLOCK, -1, 1.0f);
	}

	/// <summary>
	/// Reports the recorded choice and tutorial flag, then destroys the dialog.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			mCallback(mSelectItem, mIsTutorial);
		}

		GameObject.Destroy (gameObject);
	}

	public void SetClosedCallback(OnDialogClosed callback) {
		mCallback = callback;
	}
	
	/// <summary>
	/// The back key follows the cancel path, so it is ignored in tutorial mode and outside MAIN.
	/// </summary>
	public override void  OnBackKeyPress ()
	{
		OnCancelPushed (null);
	}

	public void OnBuyPushed(GameObject go)
	{
		//キー入力を受け付けない
		if (GetBusy()) { return; }
		//決定中は動かさない
		if (mState.GetStatus() != STATE.MAIN) { return; }
		// Acts only on an enabled button. With enough balance the purchase completes and closes;
		// otherwise a yes/no confirm opens and the dialog waits in WAIT.
		if(go.GetComponent<JellyImageButton>().IsEnable()){
			if (Price <= mGame.mPlayer.Dollar) {
				mGame.Sound.PlaySe (Res.SOUND_INDEX.SE_POSITIVE, -1, 1.0f);

				mSelectItem = SELECT_ITEM.BUY_COMPLETE;
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PAY, -1, 1.0f);

				// In tutorial mode the price is 0 and nothing is deducted; the second tutorial
				// step is completed only if its message dialog exists.
				if (mIsTutorial) {
					if (mTutMessageDialog != null) {
						mTutMessageDialog.Close ();
						mGame.mTutorial.TutorialComplete (Def.TUTORIAL_INDEX.SUPER_RAINBOW_1);
					}
				} else {
					// MasterCurrency read before the deduction is passed to CramSpendGem with the
					// price and, in event or trial event mode, the current event id, otherwise 0.
					int beforeSD = mGame.mPlayer.MasterCurrency;

					mGame.mPlayer.SubDollar(Price);
					//ユーザ動向分析のための記録
					SingletonMonoBehaviour<Marketing>.Instance.Spend("SuperRainbow","Gem",1,Price);

					int event_id = 0;
					if ( mGame.mEventMode == true || mGame.mTrialEventMode ==true) { event_id = mGame.mEventId; }
					mGame.CramSpendGem(Def.GEM_SPEND_KIND.SUPER_RAINBOW,beforeSD,Price,event_id);
				}

				// Saves on both the tutorial and the paid path before closing.
				mGame.Save ();

				Close();
			}
			else {
				ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", gameObject.transform.parent.gameObject).AddComponent<ConfirmDialog>();
				dialog.Init(Localization.Get("NoMoreSD_Title"), Localization.Get("NoMoreSD_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
				dialog.SetClosedCallback(OnConfirmClosed);
				dialog.SetBaseDepth(mBaseDepth + 10);

				mState.Reset(STATE.WAIT, true);
			}
		}
	}

	/// <summary>
	/// Yes opens the purchase dialog, whose close handler returns to MAIN; any other answer returns
	/// to MAIN directly.
	/// </summary>
	public void OnConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (item == ConfirmDialog.SELECT_ITEM.YES)
		{
			PurchaseDialog dialog = Util.CreateGameObject("PurchasDialog", gameObject.transform.parent.gameObject).AddComponent<PurchaseDialog>();

			dialog.SetBaseDepth(mBaseDepth + 10);
			dialog.SetClosedCallback(OnPurchaseDialogClosed);
		}
		else {
			mState.Change(STATE.MAIN);
		}
	}

	/// <summary>
	/// Opens the purchase dialog straight away, under the same busy and MAIN guards as the other
	/// buttons.
	/// </summary>
	public void OnSDPushed(GameObject go)
	{
		//キー入力を受け付けない
		if (GetBusy()) { return; }
		//決定中は動かさない
		if (mState.GetStatus() != STATE.MAIN) { return; }

		PurchaseDialog dialog = Util.CreateGameObject("PurchasDialog", gameObject.transform.parent.gameObject).AddComponent<PurchaseDialog>();
		
		dialog.SetBaseDepth(mBaseDepth + 10);
		dialog.SetClosedCallback(OnPurchaseDialogClosed);

		mState.Reset(STATE.WAIT, true);
	}

	public void OnPurchaseDialogClosed()
	{
		// Refreshes the price colour after a possible top-up, red if still short and the default
		// colour otherwise; the label is found by the scene name "Price".
		UILabel label = GameObject.Find("Price").GetComponent<UILabel>();
		
		if ( Price > mGame.mPlayer.Dollar ) {
			label.color = new Color(1.0f, 0.1f, 0.1f);
		}
		else {
			label.color = Def.DEFAULT_MESSAGE_COLOR;
		}

		mState.Change(STATE.MAIN);
	}

	public void OnCancelPushed(GameObject go)
	{
		//キー入力を受け付けない
		if (GetBusy()) { return; }
		//決定中は動かさない
		if (mState.GetStatus() != STATE.MAIN) { return; }
		if (mIsTutorial) { return; }
		
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1.0f);
		
		mSelectItem = SELECT_ITEM.CANCEL;
		
		Close ();
	}

	/***********************************************
	 * private
	***********************************************/
	private void WaitInUpdate()
	{
		// On the first call, with the timer at 0, the window base takes over the dialog's y while
		// the dialog moves to the origin at zero scale, so the scale tween grows it from nothing.
		// Once cWaitTime has built up, about five frames at 60 fps, the tweens start.
		if (m_waitTimer < cWaitTime)
		{
			if (m_waitTimer == 0.0f)
			{
				m_windowBase.transform.localPosition = new Vector3(0.0f, gameObject.transform.localPosition.y, 0.0f);
				gameObject.transform.localPosition = Vector3.zero;
				gameObject.transform.localScale = Vector3.zero;
			}
			m_waitTimer += Time.deltaTime;
		}
		else
		{
			// Both tweens last 0.4 s: a scale to one ending in OnTweenFinish, and a rotation from
			// 0 to -720 degrees, two full turns, reset to identity on completion.
			TweenUtil.ScaleTo(gameObject, Vector3.one, iTween.EaseType.easeInOutSine, iTween.LoopType.none, 0.4f, "OnTweenFinish");
			iTween.ValueTo(gameObject, iTween.Hash("from",    0.0f,
												   "to",      -720.0f,
												   "time",    0.4f,
												   "easetype",iTween.EaseType.easeInOutQuad,
												   "onupdate","OnWaitInTweenUpdate",
												   "oncomplete", "OnWaintInTweenComplete"));

			// IN does nothing itself; OnTweenFinish moves on from there.
			mState.Change(STATE.IN);
		}
	}
	private void OnWaitInTweenUpdate(float value)
	{
		gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, value));
	}
	private void OnWaintInTweenComplete()
	{
		gameObject.transform.localRotation = Quaternion.identity;
	}

	private void OnTweenFinish()
	{
		// Forces full scale, adopts the filter and picks TUTORIAL or MAIN; resetting the timer
		// lets WaitInUpdate's first-call setup run again if WAITIN is entered again.
		gameObject.transform.localScale = Vector3.one;
					
		mFilter.gameObject.transform.parent = gameObject.transform;

		if ( mIsTutorial ) {
			mState.Change (STATE.TUTORIAL);
		}
		else {
			mState.Change (STATE.MAIN);
		}

		m_waitTimer = 0.0f;
	}
	
	private void TutorialStart(Def.TUTORIAL_INDEX index)
	{
		mGame.mTutorial.TutorialStart(index);
		TutorialMessageDialog dialog = Util.CreateGameObject("TutMessageDialog", gameObject).AddComponent<TutorialMessageDialog>();
		// Dialog y is -410 plus the tutorial entry's offset, and the skip and next flags come from
		// the same table entry.
		dialog.Init(
			index,
			-410.0f + Def.TUTORIAL_START_DATA[(int)index].dialogOfsY,
			-95.0f,
			Def.TUTORIAL_START_DATA[(int)index].showSkip,
			Def.TUTORIAL_START_DATA[(int)index].isNext(),
			false
		);
		dialog.SetDarkFilterFlag(false);
		dialog.SetBaseDepth(mBaseDepth + 10);
		dialog.SetClosedCallback(OnTutorialFinished);
		
		mTutMessageDialog = dialog;
	}

	public void OnTutorialFinished(Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem)
	{
		// Only the end of the first message is handled: it completes that step, opens the second
		// message, points an arrow at the buy button and allows input in MAIN.
		if (index == Def.TUTORIAL_INDEX.SUPER_RAINBOW_0) {
			mGame.mTutorial.TutorialComplete (index);
			TutorialStart (Def.TUTORIAL_INDEX.SUPER_RAINBOW_1);
			GameObject go = GameObject.Find ("BuyButton");
			mGame.mTutorial.SetTutorialArrow (go.transform.parent.gameObject, go, false);

			mState.Change (STATE.MAIN);
		}
	}

	/// <summary>
	/// 0 in tutorial mode, so the buy check passes there whenever the balance is not negative.
	/// </summary>
	private int Price{get{return mIsTutorial ? 0 : ORIGIN_PRICE;}}
}
