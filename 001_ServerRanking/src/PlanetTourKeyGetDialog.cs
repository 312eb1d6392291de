/*
 * Announces a newly gained Planet Tour key and animates its count. BuildDialog first shows KeyNum
 * minus one, and CountUpKeyNum replaces it with the current KeyNum after 0.4 seconds. The next
 * button, the cancel button and the back key all go through OnCancelPushed, which closes the
 * dialog unless GetBusy is true or the state is not MAIN. Nothing here changes mState, so it stays
 * MAIN. OnCloseFinished calls the callback with no arguments and then destroys the object.
 */
using System;
using System.Collections;
using UnityEngine;

public class PlanetTourKeyGetDialog : DialogBase
{
	public enum STATE
	{
		MAIN = 0,
		WAIT,
	}

	private Action mCallback;
	private GiftItem reward;

	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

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

		// While GetBusy is true only the status manager advances; the switch has no work in either
		// state.
		if (GetBusy())
		{
			mState.Update();
			return;
		}

		switch (mState.GetStatus())
		{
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
		// 使用するテクスチャ
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		JALTAROImage pSealAtlas = SDGraphics.LoadImage(Res.IMAGE.PUZZLEHUD);
		JALTAROImage localizedAtlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);

		// タイトルとかの文字列
		string title = Localization.Get("PlanetTourEvent_GetKeyDialog_Title");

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

		UISprite get = Util.CreateSprite("Get", waku.gameObject, atlas); // げっと
		Util.SetSpriteInfo(get, "80", mBaseDepth + 3, Vector3.zero, Vector3.one, false);
		get.gameObject.transform.localPosition = new Vector3(-80.0f, 60.0f, 0.0f);

		UISprite key = Util.CreateSprite("Key", waku.gameObject, pSealAtlas); // かぎ
		Util.SetSpriteInfo(key, "80", mBaseDepth + 3, Vector3.zero, Vector3.one, false);
		key.gameObject.transform.localPosition = new Vector3(60.0f, 60.0f, 0.0f);

		UISprite keyWaku = Util.CreateSprite("KeyGetNumWaku", waku.gameObject, pSealAtlas); // わく
		Util.SetSpriteInfo(keyWaku, "81", mBaseDepth + 3, new Vector3(0.0f, -90.0f, 0.0f), Vector3.one, false);

		// アニメーション用にカウント
		int num = mGame.mPlayer.TrialEvent4SaveData.KeyNum - 1;
		if (num < 0)
		{
			num = 0;
		}

		NumberImageString keyCount = Util.CreateGameObject("achievetNum", keyWaku.gameObject).AddComponent<NumberImageString>();
		keyCount.Init(1, num, mBaseDepth + 4, 1f, UIWidget.Pivot.Center, false, false, 0);
		keyCount.transform.localPosition = new Vector3(50, 2.0f, 0.0f);
		keyCount.SetColor(Def.DEFAULT_MESSAGE_COLOR);
		// Runs on this component, so the count-up starts together with the dialog's build.
		StartCoroutine(CountUpKeyNum(keyCount));

		// 次へボタン
		UIImageButton button = Util.CreateJellyImageButton("ButtonNext", gameObject, localizedAtlas);
		Util.SetImageButtonInfo(button, "6", "6", "6", mBaseDepth + 4, new Vector3(0, -460.0f, 0.0f), Vector3.one);
		Util.AddImageButtonMessage(button, gameObject, "OnNextPushed", UIButtonMessage.Trigger.OnClick);
	}

	/// <summary>
	/// カウントアップする
	/// </summary>
	/// <returns></returns>
	private IEnumerator CountUpKeyNum(NumberImageString numberString)
	{
		// KeyNum is read again after the wait, so the display ends on whatever count the player
		// holds at that moment.
		yield return new WaitForSeconds(0.4f);
		numberString.SetNum(mGame.mPlayer.TrialEvent4SaveData.KeyNum);
	}

	public override void OnOpening()
	{
		base.OnOpening();
		// Replaces the base open sound that Awake disabled.
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PRESENTBOX, 2);
	}

	override public void OnOpenFinished()
	{
	}

	override public void OnCloseFinished()
	{
		// The callback takes no result because this dialog offers no choice.
		if (mCallback != null)
		{
			mCallback();
		}

		Destroy(gameObject);
	}

	public override void OnBackKeyPress()
	{
		// The back key closes the dialog just as the next button does.
		OnCancelPushed(null);
	}

	/// <summary>
	/// キャンセルボタンが押された
	/// </summary>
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

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		Close();
	}

	/// <summary>
	/// 次へが押された
	/// </summary>
	public void OnNextPushed(GameObject go)
	{
		// Next plays the same negative sound as cancel, because it calls the same handler.
		OnCancelPushed(go);
	}

	/// <summary>
	/// Sets the closed callback.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void SetClosedCallback(Action callback)
	{
		// Read only in OnCloseFinished; null means no callback runs.
		mCallback = callback;
	}
}
