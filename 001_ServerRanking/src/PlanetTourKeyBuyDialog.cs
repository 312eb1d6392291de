/*
 * Sells one Planet Tour key for PlanetTourEventDialog.KeyPrice, or gives it free as a tutorial the
 * first time this dialog is built. BuildDialog decides whether this is the tutorial and sets the
 * player's free-key flag, then draws the key count and the price button. Update then moves from
 * INIT to MAIN, or to WAIT while the tutorial messages run. The buy button either buys at once
 * (tutorial), opens a purchase confirmation, or offers the currency purchase screen when dollars
 * are short; WAIT blocks both buttons while any of these child dialogs is open. ExecBuyKey
 * charges, adds the key, saves, reports and closes, and OnCloseFinished hands the chosen Select to
 * the callback.
 */
using System;
using System.Collections;
using UnityEngine;

using Random = UnityEngine.Random;

public class PlanetTourKeyBuyDialog : DialogBase
{
	/// <summary>
	/// MAIN is the only state in which the buy and cancel handlers act; WAIT blocks them while a
	/// child dialog or the tutorial start is pending.
	/// </summary>
	public enum STATE
	{
		INIT = 0,
		MAIN,
		WAIT,
	}

	/// <summary>
	/// Cancel is the enum's zero value, so an unset mSelect reports Cancel.
	/// </summary>
	public enum Select
	{
		Cancel,
		Buy,
	}

	private Action<Select> mCallback;
	private GiftItem reward;

	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);

	private UILabel mPriceLabel;
	/// <summary>
	/// Stays Cancel unless ExecBuyKey runs, so every close that is not a purchase reports Cancel.
	/// </summary>
	private Select mSelect;

	// チュートリアル用
	private GameObject mTutorialtargetButton;

	/// <summary>
	/// Receives false before the purchase screen opens and true after it closes; a null value skips
	/// both calls.
	/// </summary>
	private Action<bool>	mEnableWinEffectCallBack = null;

	public void Init(Action<bool> effectCallBack)
	{
		mEnableWinEffectCallBack = effectCallBack;
	}

	/// <summary>
	/// The base open sound is turned off here because OnOpening plays its own sound.
	/// </summary>
	override public void Awake()
	{
		base.Awake();
		// このダイヤログは開いた時にSEが鳴るようにしたい
		SetOpenSeEnable(false);
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	override public void Update()
	{
		base.Update();

		// While GetBusy is true only the status manager advances, so the INIT transition waits
		// until GetBusy turns false.
		if (GetBusy())
		{
			mState.Update();
			return;
		}

		switch (mState.GetStatus())
		{
			case STATE.INIT:
				// The tutorial waits in WAIT, so buy and cancel are ignored until the
				// TutorialStart coroutine switches to MAIN.
				if (mIsTutorial)
				{
					mState.Reset(STATE.WAIT, true);
					StartCoroutine(TutorialStart());
				}
				else
				{
					mState.Reset(STATE.MAIN, true);
				}
				break;

			case STATE.MAIN:
				break;

			case STATE.WAIT:
				break;
		}

		mState.Update();
	}

	/// <summary>
	/// Build the dialog.
	/// </summary>
	override public void BuildDialog()
	{
		// The flag is set at build time, before any purchase, so every later build of this dialog
		// is a normal paid one.
		if (!mGame.mPlayer.PlanetTourTutorialFreeKey)
		{
			mGame.mPlayer.PlanetTourTutorialFreeKey = true;
			mIsTutorial = true;
		}

		// 使用するテクスチャ
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		JALTAROImage pSealAtlas = SDGraphics.LoadImage(Res.IMAGE.PUZZLEHUD);
		JALTAROImage filterTexture = SDGraphics.LoadImage(Res.IMAGE.FADE);
		JALTAROImage localizedAtlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);

		// フォントを取得
		UIFont font = SDGraphics.LoadFont();

		// タイトルとかの文字列
		string title = Localization.Get("PlanetTourEvent_BuyKeyConfirm_Title");

		// dialog frame
		InitDialogFrame(DIALOG_SIZE.LARGE, DIALOG_STYLE.TITLED, title, 0.0f, "61");

		UISprite waku = Util.CreateSprite("Waku", gameObject, atlas); // わく
		Util.SetSpriteInfo(waku, "13", mBaseDepth + 2, Vector3.zero, Vector3.one, false);
		waku.gameObject.transform.localPosition = new Vector3(0.0f, -225.0f, 0.0f);
		waku.SetDimensions(480, 335); waku.type = UIBasicSprite.Type.Sliced;

		UISprite sep = Util.CreateSprite("Sep", waku.gameObject, atlas); // せぱれーたー
		Util.SetSpriteInfo(sep, "252", mBaseDepth + 3, Vector3.zero, Vector3.one, false);
		sep.gameObject.transform.localPosition = new Vector3(0.0f, -20.0f, 0.0f);
		sep.SetDimensions(455, 10); sep.type = UIBasicSprite.Type.Sliced;

		UISprite key = Util.CreateSprite("Key", waku.gameObject, pSealAtlas); // かぎのアイコン
		Util.SetSpriteInfo(key, "80", mBaseDepth + 3, Vector3.zero, Vector3.one, false);
		key.gameObject.transform.localPosition = new Vector3(-125, 60.0f, 0.0f);

		UILabel label;
		label = Util.CreateLabel("NoGet", waku.gameObject, font); // 文字
		Util.SetLabelInfo(label, Localization.Get("PlanetTourEvent_BuyKey_Desc"), mBaseDepth + 3, new Vector3(55, 55, 0.0f), 33, 0, 0);
		DialogBase.SetDialogLabelEffect(label);
		label.overflowMethod = UILabel.Overflow.ResizeFreely;
		label.color = Def.DEFAULT_MESSAGE_COLOR;

		UISprite keyWaku = Util.CreateSprite("KeyGetNumWaku", waku.gameObject, pSealAtlas); // わく
		Util.SetSpriteInfo(keyWaku, "81", mBaseDepth + 3, new Vector3(0.0f, -90.0f, 0.0f), Vector3.one, false);

		NumberImageString keyCount = Util.CreateGameObject("achievetNum", keyWaku.gameObject).AddComponent<NumberImageString>();
		// Shows the count held before buying; it is not refreshed after ExecBuyKey adds a key.
		keyCount.Init(1, mGame.mPlayer.TrialEvent4SaveData.KeyNum, mBaseDepth + 4, 1f, UIWidget.Pivot.Center, false, false, 0);
		keyCount.transform.localPosition = new Vector3(50, 2.0f, 0.0f);
		keyCount.SetColor(Def.DEFAULT_MESSAGE_COLOR);

		// 購入ボタン
		UIImageButton button = Util.CreateJellyImageButton("ButtonNext", gameObject, localizedAtlas);
		Util.SetImageButtonInfo(button, "206", "206", "206", mBaseDepth + 4, new Vector3(0, -460.0f, 0.0f), Vector3.one);
		Util.AddImageButtonMessage(button, gameObject, "OnBuyKeyPushed", UIButtonMessage.Trigger.OnClick);

		label = Util.CreateLabel("Price", button.gameObject, font); // 文字
		// Only the displayed price is zeroed here; ExecBuyKey separately skips SubDollar in the
		// tutorial.
		int keyPrice = PlanetTourEventDialog.KeyPrice;
		if (mIsTutorial)
		{
			keyPrice = 0;
		}
		Util.SetLabelInfo(label, "" + keyPrice, mBaseDepth + 5, new Vector3(100, 0.0f, 0.0f), 30, 0, 0);
		DialogBase.SetDialogLabelEffect(label);
		label.overflowMethod = UILabel.Overflow.ResizeFreely;
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		mPriceLabel = label;

		// チュートリアル用
		mTutorialtargetButton = button.gameObject;

		// Needs mPriceLabel, so it must run after the price label is created.
		UpdatePriceColor();

		// 半透明フィルタ
		UISprite filter = Util.CreateSprite("Filter", gameObject, filterTexture);
		Util.SetSpriteInfo(filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false);

		filter.type = UIBasicSprite.Type.Sliced;
		// A 3000 by 3000 quarter-opaque black sprite at mBaseDepth, under every other widget,
		// whose collider takes touches meant for what lies behind the dialog.
		filter.SetDimensions(3000, 3000);
		filter.color = new Color(0.0f, 0.0f, 0.0f, 0.25f);

		NGUITools.AddWidgetCollider(filter.gameObject);

		CreateCancelButton("OnCancelPushed");
	}

	/// <summary>
	/// 所持しているダイヤの値に応じて赤くしたり表示色に戻したり
	/// </summary>
	private void UpdatePriceColor()
	{
		// For example, with KeyPrice 30 and Dollar 20 the price turns red, and with Dollar 30 it
		// keeps the default colour; the tutorial is never red.
		if (PlanetTourEventDialog.KeyPrice <= mGame.mPlayer.Dollar || mIsTutorial)
		{
			mPriceLabel.color = Def.DEFAULT_MESSAGE_COLOR;
		}
		else
		{
			mPriceLabel.color = Color.red;
		}
	}

	/// <summary>
	/// チュートリアル用
	/// </summary>
	/// <returns></returns>
	private IEnumerator TutorialStart()
	{
		// After 0.1 seconds the state becomes MAIN, and then the first tutorial message opens
		// above the dialog.
		yield return new WaitForSeconds(0.1f);
		mState.Change(STATE.MAIN);

		TutorialStart(Def.TUTORIAL_INDEX.PLANETTOUR_BUYKEY_0);
	}

	private void TutorialStart(Def.TUTORIAL_INDEX index)
	{
		mGame.mTutorial.TutorialStart(index);

		// The first step takes its next-arrow setting from TUTORIAL_START_DATA, while the second
		// always shows it.
		if (index == Def.TUTORIAL_INDEX.PLANETTOUR_BUYKEY_0)
		{
			TutorialStartSub_Message(index, Def.TUTORIAL_START_DATA[(int)index].isNext());
		}
		else if (index == Def.TUTORIAL_INDEX.PLANETTOUR_BUYKEY_1)
		{
			TutorialStartSub_Message(index, true);
		}
	}

	private void TutorialStartSub_Message(Def.TUTORIAL_INDEX index, bool showNext)
	{
		// Parented to this dialog's parent with a depth 10 above this dialog; closing it calls
		// OnTutorialFinished.
		TutorialMessageDialog dialog = Util.CreateGameObject("TutMessageDialog", transform.parent.gameObject).AddComponent<TutorialMessageDialog>();
		dialog.Init(index, Def.TUTORIAL_START_DATA[(int)index].dialogOfsY, -90.0f, Def.TUTORIAL_START_DATA[(int)index].showSkip, showNext, false);
		dialog.SetBaseDepth(mBaseDepth + 10);
		dialog.SetClosedCallback(OnTutorialFinished);
		dialog.SetDarkFilterFlag(true);
	}

	// チュートリアル処理が終わった後に呼ばれる
	public void OnTutorialFinished(Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem)
	{
		mGame.mTutorial.TutorialComplete(index);

		// 始まり
		if (index == Def.TUTORIAL_INDEX.PLANETTOUR_BUYKEY_0)
		{
			TutorialStart(Def.TUTORIAL_INDEX.PLANETTOUR_BUYKEY_1);
		}
		// 購入ボタン
		else if (index == Def.TUTORIAL_INDEX.PLANETTOUR_BUYKEY_1)
		{
			mGame.mTutorial.SetTutorialArrow(mTutorialtargetButton.transform.parent.gameObject, mTutorialtargetButton, false);
			mState.Reset(STATE.MAIN, true);
		}
	}

	/// <summary>
	/// True only for the build that set PlanetTourTutorialFreeKey; it makes the key free, skips the
	/// charge and blocks cancelling.
	/// </summary>
	private bool mIsTutorial
	{
		get;
		set;
	}

	public override void OnOpening()
	{
		base.OnOpening();
		// Replaces the base open sound that Awake disabled.
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POPCORN_DEFEAT, 2);
	}

	override public void OnOpenFinished()
	{
	}

	override public void OnCloseFinished()
	{
		// Buy is passed only after ExecBuyKey; any other close passes Cancel, and the object is
		// destroyed either way.
		if (mCallback != null)
		{
			mCallback(mSelect);
		}

		Destroy(gameObject);
	}

	public override void OnBackKeyPress()
	{
		// Runs through the same guards as the cancel button, so it does nothing in the tutorial or
		// in WAIT.
		OnCancelPushed(null);
	}

	/// <summary>
	/// キー購入ボタンが押された
	/// </summary>
	public void OnBuyKeyPushed()
	{
		if (GetBusy() == true)
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		// お金チェック
		if (PlanetTourEventDialog.KeyPrice <= mGame.mPlayer.Dollar || mIsTutorial)
		{
			if (mIsTutorial)
			{
				// チュートリアル中はお金を引かない
				mGame.mTutorial.DeleteTutorialArrow();
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);
				ExecBuyKey();
			}
			else
			{
				// Buy in the confirmation runs ExecBuyKey; any other choice returns to MAIN.
				PlanetTourKeyBuyConfirmDialog confirmDialog = Util.CreateGameObject("ConfirmDialog", gameObject).AddComponent<PlanetTourKeyBuyConfirmDialog>();
				confirmDialog.SetClosedCallback((PlanetTourKeyBuyConfirmDialog.Select sel) =>
				{
					if (sel == PlanetTourKeyBuyConfirmDialog.Select.Buy)
					{
						ExecBuyKey();
					}
					else
					{
						mState.Reset(STATE.MAIN, true);
					}
				});
				confirmDialog.SetBaseDepth(mBaseDepth + 10);
				// Set after the confirmation is created; WAIT keeps this dialog's buttons inactive
				// until its callback runs.
				mState.Reset(STATE.WAIT, true);
			}
		}
		else
		{
			// Not enough dollars: a yes/no dialog offering the purchase screen, answered in
			// OnConfirmClosed.
			ConfirmDialog confirmDialog = Util.CreateGameObject("ConfirmDialog", transform.parent.gameObject).AddComponent<ConfirmDialog>();
			confirmDialog.Init(Localization.Get("NoMoreSD_Title"), Localization.Get("NoMoreSD_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true);
			confirmDialog.SetClosedCallback(OnConfirmClosed);
			confirmDialog.SetBaseDepth(mBaseDepth + 10);
			mState.Reset(STATE.WAIT, true);
		}
	}

	void ExecBuyKey()
	{
		mSelect = Select.Buy;

		// Read before SubDollar so that CramSpendGem receives the balance from before the charge.
		int masterCurrencyBefore = mGame.mPlayer.MasterCurrency;
		if (!mIsTutorial)
		{
			mGame.mPlayer.SubDollar(PlanetTourEventDialog.KeyPrice);
		}

		// The key is added and saved on both paths, before the server report.
		mGame.mPlayer.TrialEvent4SaveData.AddKey();

		mGame.Save();

		if (!mIsTutorial)
		{
			// The two counts after the stage number are 0 and 1 here, while the tutorial report
			// passes 1 and 0.
			ServerCram.PlanetTourKeyGet(
				mGame.mCurrentStage.StageNumber,
				0,
				1,
				mGame.mEventId,
				mGame.mPlayer.TrialEvent4SaveData.GetMapNo(),
				mGame.mPlayer.TrialEvent4SaveData.PlayableLevel,
				mGame.mPlayer.TrialEvent4SaveData.ChallengeNum,
				mGame.mPlayer.TrialEvent4SaveData.GoalCount
			);

			int id = mGame.mEventId;

			// For a KeyPrice of 30 this gives "PTKey.30".
			string subCategory = "PTKey." + PlanetTourEventDialog.KeyPrice;
			Marketing.Instance.Spend(subCategory, "Gem", 1, PlanetTourEventDialog.KeyPrice);

			mGame.CramSpendGem(Def.GEM_SPEND_KIND.PANETTOUR_KEY, masterCurrencyBefore, PlanetTourEventDialog.KeyPrice, id);
		}
		else
		{
			ServerCram.PlanetTourKeyGet(
				mGame.mCurrentStage.StageNumber,
				1,
				0,
				mGame.mEventId,
				mGame.mPlayer.TrialEvent4SaveData.GetMapNo(),
				mGame.mPlayer.TrialEvent4SaveData.PlayableLevel,
				mGame.mPlayer.TrialEvent4SaveData.ChallengeNum,
				mGame.mPlayer.TrialEvent4SaveData.GoalCount
			);
		}

		// Closing leads to OnCloseFinished, which reports Buy to the callback.
		Close();
	}

	public void OnConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		// On YES the state stays WAIT until OnPurchaseDialogClosed; on any other answer it returns
		// to MAIN.
		if (item == ConfirmDialog.SELECT_ITEM.YES)	// 購入画面への遷移
		{
			// 勝利エフェクトのイネーブルをoffにしてもらう
			if (mEnableWinEffectCallBack != null)
			{
				mEnableWinEffectCallBack(false);
			}

			// 購入画面を呼び出す
			PurchaseDialog purchase = Util.CreateGameObject("PurchasDialog", transform.parent.gameObject).AddComponent<PurchaseDialog>();
			purchase.SetBaseDepth(mBaseDepth + 10);
			purchase.SetClosedCallback(OnPurchaseDialogClosed);
		}
		else
		{
			mState.Change(STATE.MAIN);
		}
	}

	/// <summary>
	/// 購入画面が閉じたよ
	/// </summary>
	public void OnPurchaseDialogClosed()
	{
		// 勝利エフェクトのイネーブルをonに戻す
		if (mEnableWinEffectCallBack != null)
		{
			mEnableWinEffectCallBack(true);
		}

		// The purchase screen may have changed the dollar balance, so the price colour is checked
		// again before returning to MAIN.
		UpdatePriceColor();
		mState.Change(STATE.MAIN);
	}

	/// <summary>
	/// キャンセルボタンが押された
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		// チュートリアルは閉じられない
		if (mIsTutorial)
		{
			return;
		}

		if (GetBusy() == true)
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		// mSelect is still Cancel here, so the callback receives Cancel.
		Close();
	}

	/// <summary>
	/// Sets the closed callback.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void SetClosedCallback(Action<Select> callback)
	{
		// Read only in OnCloseFinished, so setting it any time before the close finishes is
		// enough.
		mCallback = callback;
	}
}
