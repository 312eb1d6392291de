/*
 * Shows a cookie-gain summary. It lists the base gain, an optional map-bonus row and an optional
 * gem-bonus row, and animates a total that counts up from zero. The same class serves two roles,
 * chosen by Init: the normal summary, which can offer a double-up button when the gem bonus is
 * enabled, and a result view after a purchase, which adds the gem-bonus row and counts up the
 * gem-bonused total. The double-up button opens a CookieDoubleUpDialog. Its callbacks either
 * return this dialog to MAIN or record DOUBLEUP and close it. On close, the chosen item and
 * whether double-up was ever opened go to the closed callback.
 */
using System.Collections;
using UnityEngine;

public class CookieGainDialog : DialogBase
{
	public enum SELECT_ITEM
	{
		NEXT = 0,
		DOUBLEUP = 1
	}

	public enum STATE
	{
		MAIN = 0,
		WAIT = 1
	}

	/// <summary>
	/// Defaults to NEXT, the enum's zero value, and is reported to the closed callback by
	/// OnCloseFinished.
	/// </summary>
	private SELECT_ITEM mSelectItem;

	private ChocoChipCookieGainData mCookieGainData;

	private CookieGainTutorial mTutFlags;

	/// <summary>
	/// Set by Init; it switches the layout, the total shown and the sound played on open.
	/// </summary>
	private bool mDoubleUpResult;

	/// <summary>
	/// Set when the double-up dialog is opened, even if the player then cancels it; the manager
	/// uses it to log a declined bonus.
	/// </summary>
	private bool mPushedDoubleUp;

	private System.Action<bool> mEnableWinEffectCallBack;

	private System.Action<SELECT_ITEM, bool> mClosedEvent;

	/// <summary>
	/// WAIT while the CookieDoubleUpDialog is open, so the buttons here do nothing until it reports
	/// back.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
		if (!GetBusy())
		{
			mState.Update();
		}
		else
		{
			mState.Update();
		}
	}

	public override void BuildDialog()
	{
		JALTAROImage hudImage = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage anim = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		JALTAROImage bonusImg = SDGraphics.LoadImage(Res.IMAGE.PUZZLEHUD);
		JALTAROImage localize = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont font = SDGraphics.LoadFont();
		string title = string.Empty;
		DIALOG_SIZE size = DIALOG_SIZE.LARGE;
		// Without a gem bonus there is no double-up button, so a smaller frame is used.
		if (!mCookieGainData.mbIsEnableGemBonus)
		{
			size = DIALOG_SIZE.MEDIUM_L;
		}
		InitDialogFrame(size, DIALOG_STYLE.NONTITLED, title, 0f, "61");
		UISprite titleSprite = Util.CreateSprite("TitleText", base.gameObject, localize);
		Util.SetSpriteInfo(titleSprite, "154", mBaseDepth + 2, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		UnityEngine.Color numColor = new UnityEngine.Color(0.23137255f, 0.2f, 0.16078432f);
		// Each row sits a fixed step below the one before it. Base 140, map 215, gem 305;
		// separator, total and button follow. With a result: separator -355, total -415, button
		// -570. Without one, the gem row is skipped: separator -265, total -325, button -480.
		float num = -140f;
		float num2 = num;
		float mapBonusY = num2 - 75f;
		num2 = mapBonusY;
		float gemBonusY = num2 - 90f;
		if (mDoubleUpResult)
		{
			num2 = gemBonusY;
		}
		float sepY = num2 - 50f;
		num2 = sepY;
		float totalY = num2 - 60f;
		num2 = totalY;
		float buttonY = num2 - 155f;
		num2 = buttonY;
		float num5 = -35f;
		float num6 = 150f;
		float num7 = 125f;
		UISprite uISprite = Util.CreateSprite("innerBg", base.gameObject, anim);
		Util.SetSpriteInfo(uISprite, "84", mBaseDepth + 2, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Top);
		uISprite.gameObject.transform.localPosition = new Vector3(0f, -65f, 0f);
		// The background grows from 345 to 430 to hold the extra gem-bonus row.
		if (mDoubleUpResult)
		{
			uISprite.SetDimensions(508, 430);
		}
		else
		{
			uISprite.SetDimensions(508, 345);
		}
		uISprite.type = UIBasicSprite.Type.Sliced;
		UISprite uISprite2 = Util.CreateSprite("cookieImage", base.gameObject, bonusImg);
		Util.SetSpriteInfo(uISprite2, "3", mBaseDepth + 4, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Right);
		uISprite2.gameObject.transform.localPosition = new Vector3(num5 - 80f, num, 0f);
		UILabel uILabel = Util.CreateLabel("Piece", base.gameObject, font);
		Util.SetLabelInfo(uILabel, Localization.Get("SeasonEvent5_GetCCCSubject"), mBaseDepth + 4, new Vector3(num5, num, 0f), 25, 0, 0, UIWidget.Pivot.Right);
		SetDialogLabelEffect(uILabel);
		NumberImageString numberImageString = Util.CreateGameObject("GainCookieNum", base.gameObject).AddComponent<NumberImageString>();
		numberImageString.Init(4, mCookieGainData.mGainCookieNum, mBaseDepth + 4, 1.1f, UIWidget.Pivot.Right);
		numberImageString.transform.localPosition = new Vector3(num7, num, 0f);
		numberImageString.SetColor(numColor);
		uILabel = Util.CreateLabel("Piece", base.gameObject, font);
		Util.SetLabelInfo(uILabel, Localization.Get("SeasonEvent5_Piece"), mBaseDepth + 4, new Vector3(num6, num, 0f), 25);
		SetDialogLabelEffect(uILabel);
		// The map-bonus row appears only when that bonus is nonzero.
		if (mCookieGainData.mMapBonusGainCookie != 0)
		{
			UISprite uISprite3 = Util.CreateSprite("BonusSubject", base.gameObject, localize);
			Util.SetSpriteInfo(uISprite3, "157", mBaseDepth + 4, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Right);
			uISprite3.gameObject.transform.localPosition = new Vector3(250f, mapBonusY, 0f);
			uILabel = Util.CreateLabel("MapNo", uISprite3.gameObject, font);
			Util.SetLabelInfo(uILabel, string.Empty + mCookieGainData.mDispMapNo, mBaseDepth + 5, new Vector3(-240f, 4f, 0f), 25);
			SetDialogLabelEffect(uILabel);
			uILabel.color = UnityEngine.Color.white;
			uILabel = Util.CreateLabel("Piece", uISprite3.gameObject, font);
			Util.SetLabelInfo(uILabel, mCookieGainData.DispMapBonus, mBaseDepth + 5, new Vector3(-40f, 4f, 0f), 25, 0, 0, UIWidget.Pivot.Right);
			SetDialogLabelEffect(uILabel);
		}
		if (mDoubleUpResult)
		{
			UISprite uISprite4 = Util.CreateSprite("BonusSubject", base.gameObject, localize);
			Util.SetSpriteInfo(uISprite4, "156", mBaseDepth + 4, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Right);
			uISprite4.gameObject.transform.localPosition = new Vector3(250f, gemBonusY, 0f);
			uILabel = Util.CreateLabel("Piece", uISprite4.gameObject, font);
			Util.SetLabelInfo(uILabel, mCookieGainData.mGemBonus.ToString(), mBaseDepth + 4, new Vector3(-40f, 4f, 0f), 25, 0, 0, UIWidget.Pivot.Right);
			SetDialogLabelEffect(uILabel);
		}
		UISprite uISprite5 = Util.CreateSprite("sepline", base.gameObject, hudImage);
		Util.SetSpriteInfo(uISprite5, "390", mBaseDepth + 4, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		uISprite5.gameObject.transform.localPosition = new Vector3(0f, sepY, 0f);
		uISprite5.color = Def.DEFAULT_MESSAGE_COLOR;
		uISprite5.SetDimensions(430, 6);
		uILabel = Util.CreateLabel("Total", base.gameObject, font);
		Util.SetLabelInfo(uILabel, Localization.Get("SeasonEvent5_Total"), mBaseDepth + 4, new Vector3(num5, totalY, 0f), 25, 0, 0, UIWidget.Pivot.Right);
		SetDialogLabelEffect(uILabel);
		float scale = 1.3f;
		// The result view totals the gem-bonused count, and the normal view totals the map-bonused
		// count. Values of 1000 or more are drawn at the smaller 1.1 scale.
		int num8 = (mDoubleUpResult ? mCookieGainData.mGemBonusedTotalGainCookieNum : mCookieGainData.mMapBonusedTotalGainCookieNum);
		if (num8 > 999)
		{
			scale = 1.1f;
		}
		numberImageString = Util.CreateGameObject("GainCookieNum", base.gameObject).AddComponent<NumberImageString>();
		// Starts at 0; CountUp raises it to num8.
		numberImageString.Init(4, 0, mBaseDepth + 4, scale, UIWidget.Pivot.Right);
		numberImageString.transform.localPosition = new Vector3(num7, totalY, 0f);
		numberImageString.SetColor(numColor);
		StartCoroutine(CountUp(numberImageString, num8));
		uILabel = Util.CreateLabel("Piece", base.gameObject, font);
		Util.SetLabelInfo(uILabel, Localization.Get("SeasonEvent5_Piece"), mBaseDepth + 4, new Vector3(num6, totalY, 0f), 25);
		SetDialogLabelEffect(uILabel);
		if (mDoubleUpResult)
		{
			UISprite uISprite6 = Util.CreateSprite("woodStock", base.gameObject, bonusImg);
			Util.SetSpriteInfo(uISprite6, "2", mBaseDepth + 4, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
			uISprite6.gameObject.transform.localPosition = new Vector3(-200f, totalY - 10f, 0f);
		}
		// The double-up offer appears only in the normal view with the gem bonus enabled; its
		// button is handed to the tutorial.
		if (mCookieGainData.mbIsEnableGemBonus && !mDoubleUpResult)
		{
			UISprite uISprite7 = Util.CreateSprite("woodStock", base.gameObject, bonusImg);
			Util.SetSpriteInfo(uISprite7, "2", mBaseDepth + 4, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
			uISprite7.gameObject.transform.localPosition = new Vector3(-200f, buttonY + 40f, 0f);
			UISprite uISprite8 = Util.CreateSprite("DoubleUp", base.gameObject, localize);
			Util.SetSpriteInfo(uISprite8, "153", mBaseDepth + 3, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
			uISprite8.gameObject.transform.localPosition = new Vector3(0f, buttonY, 0f);
			UIImageButton uIImageButton = Util.CreateJellyImageButton("ButtonDoubleUp", base.gameObject, localize);
			Util.SetImageButtonInfo(uIImageButton, "148", "148", "148", mBaseDepth + 4, new Vector3(160f, buttonY - 35f, 0f), Vector3.one);
			Util.AddImageButtonMessage(uIImageButton, base.gameObject, "OnDoubleUpPushed", UIButtonMessage.Trigger.OnClick);
			mTutFlags.mDoubeUpButton = uIImageButton;
		}
		CreateCancelButton("OnCancelPushed");
		JALTAROImage image = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UISprite uISprite9 = Util.CreateSprite("Filter", base.gameObject, image);
		Util.SetSpriteInfo(uISprite9, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		uISprite9.type = UIBasicSprite.Type.Sliced;
		uISprite9.SetDimensions(3000, 3000);
		uISprite9.color = new UnityEngine.Color(0f, 0f, 0f, 0.35f);
		NGUITools.AddWidgetCollider(uISprite9.gameObject);
	}

	/// <summary>
	/// After 0.7 s, steps by 1 every 1/total seconds, with the interval clamped to between 0.05 and
	/// 0.15 s. When the interval would fall below 0.05 (totals over 20), it uses 20 steps of
	/// total/20 instead. Examples: 5 counts 1..5 at 0.15 s; 100 counts 5, 10, ... 100 at 0.05 s. A
	/// total of 0 gives an infinite interval that clamps to 0.15 with zero steps, so the number
	/// stays 0.
	/// </summary>
	private IEnumerator CountUp(NumberImageString numString, int disoTotal)
	{
		yield return new WaitForSeconds(0.7f);
		float interval = 1f / disoTotal;
		int steps = disoTotal;
		float perStep = 1f;
		if (interval > 0.15f)
		{
			interval = 0.15f;
		}
		if (interval < 0.05f)
		{
			interval = 0.05f;
			steps = 20;
			perStep = (float)disoTotal / (float)steps;
		}
		for (int step = 1; step <= steps; step++)
		{
			yield return new WaitForSeconds(interval);
			// Stops when the number object has been destroyed, for example by the dialog closing.
			if (numString == null)
			{
				break;
			}
			// Truncated, so uneven steps can lag; the last step is forced to the exact total. For
			// example, 33 over 20 steps shows 31 at step 19 and 33 at step 20.
			int shown = (int)(perStep * step);
			if (shown > disoTotal || step == steps)
			{
				shown = disoTotal;
			}
			numString.SetNum(shown);
		}
	}

	public void OnDoubleUpPushed(GameObject go)
	{
		// During the tutorial, the button works only once the tutorial allows double-up.
		if (!GetBusy() && mState.GetStatus() == STATE.MAIN && (!mTutFlags.mbTutorial || mTutFlags.mAllowDoubleUp))
		{
			mPushedDoubleUp = true;
			GameObject parent = base.gameObject.transform.parent.gameObject;
			CookieDoubleUpDialog dialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<CookieDoubleUpDialog>();
			// Cancel returns this dialog to MAIN; a purchase records DOUBLEUP and closes it, which
			// makes the manager show the result view.
			dialog.Init(delegate
			{
				mState.Reset(STATE.MAIN, true);
			}, delegate
			{
				mSelectItem = SELECT_ITEM.DOUBLEUP;
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE, -1, 1f);
				Close();
			}, delegate(bool enable)
			{
				if (mEnableWinEffectCallBack != null)
				{
					mEnableWinEffectCallBack(enable);
				}
			}, mCookieGainData, mTutFlags);
			dialog.SetBaseDepth(mBaseDepth + 10);
			mState.Reset(STATE.WAIT, true);
		}
	}

	/// <summary>
	/// Pass isDoubleUpResult as true for the view shown after a purchase.
	/// </summary>
	public void Init(System.Action<SELECT_ITEM, bool> closedEvent, System.Action<bool> enableWinEffectCallback, ChocoChipCookieGainData data, CookieGainTutorial tut, bool isDoubleUpResult = false)
	{
		mClosedEvent = closedEvent;
		mEnableWinEffectCallBack = enableWinEffectCallback;
		mCookieGainData = data;
		mTutFlags = tut;
		mDoubleUpResult = isDoubleUpResult;
	}

	public override void OnOpenFinished()
	{
		// The gem-bonus tutorial starts only on the normal view with the bonus enabled, until
		// CookieDoubleUpDialog marks it complete.
		if (!mDoubleUpResult && mCookieGainData.mbIsEnableGemBonus && !mGame.mPlayer.Event5SaveData.IsTutorialCompleted(Event5SaveData.TUTORIAL_INDEX.COOKIEGEMBONUS))
		{
			mTutFlags.TutorialStart(Def.TUTORIAL_INDEX.CCCGEMBONUS_0);
		}
		if (mDoubleUpResult)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_WOODSTOCK02, 2, 1f);
		}
	}

	public override void OnCloseFinished()
	{
		if (mClosedEvent != null)
		{
			mClosedEvent(mSelectItem, mPushedDoubleUp);
		}
		Object.Destroy(base.gameObject);
	}

	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	/// <summary>
	/// Records NEXT. Like the double-up dialog, this is blocked during the tutorial, while busy and
	/// while waiting.
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		if (mState.GetStatus() != STATE.MAIN || mTutFlags.mbTutorial || GetBusy())
		{
			return;
		}
		mSelectItem = SELECT_ITEM.NEXT;
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE, -1, 1f);
		Close();
	}
}
