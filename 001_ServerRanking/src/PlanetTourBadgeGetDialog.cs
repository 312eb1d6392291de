/*
 * Shows a large titled dialog that announces a newly earned badge and animates the badge count
 * from one below the player's planet completion count up to the full count. BuildDialog lays out
 * the frame, badge art and counter, then starts a short coroutine that updates the number. The
 * Next button and the back key both go through OnCancelPushed. That method only closes the dialog
 * when it is not busy and mState is MAIN. Once the close finishes, OnCloseFinished runs the
 * callback stored by SetClosedCallback and then destroys the dialog, so the callback has to be set
 * before closing completes.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 	バッジGETしたのでMCもらえますのおしらせダイアログ
/// </summary>
public class PlanetTourBadgeGetDialog : DialogBase
{
    private Action mCallback;

    //クライアントの状態
    public enum STATE
    {
        MAIN,
        WAIT,
    }
    protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

    private GiftItem reward = null;

    public override void Awake()
    {
		base.Awake();

        // Turns off the base open sound so that OnOpening can play its own sound effect instead.
        SetOpenSeEnable(false);
    }

	// Update is called once per frame
	public override void Update()
    {
		base.Update();

		// While the dialog is busy, the state machine still advances but the per-state switch is
		// skipped.
		if (GetBusy()) {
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
	/// ダイアログの見た目を作成する.
	/// </summary>
	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		JALTAROImage atlasA = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont font = SDGraphics.LoadFont();
		string title = Localization.Get("Planet_Tresure_BadgeGet_Title");
		InitDialogFrame(DIALOG_SIZE.LARGE, DIALOG_STYLE.TITLED, title);
		
		//枠
		UISprite waku = Util.CreateSprite("Waku", gameObject, atlas);
		Util.SetSpriteInfo(waku, "13", mBaseDepth + 2, Vector3.zero, Vector3.one, false);
		waku.gameObject.transform.localPosition = new Vector3(0, -225, 0);
		waku.SetDimensions(480, 335);
		waku.type = UIBasicSprite.Type.Sliced;

		//区切り線
		UISprite sep = Util.CreateSprite("Sep", waku.gameObject, atlas);
		Util.SetSpriteInfo(sep, "252", mBaseDepth + 3, Vector3.zero, Vector3.one, false);
		sep.gameObject.transform.localPosition = new Vector3(0, -20, 0);
		sep.SetDimensions(455, 10);
		sep.type = UIBasicSprite.Type.Sliced;

		//GET!!
		UISprite get = Util.CreateSprite("Get", waku.gameObject, atlas);
		Util.SetSpriteInfo(get, "80", mBaseDepth + 3, Vector3.zero, Vector3.one, false);
		get.gameObject.transform.localPosition = new Vector3(-80, 60, 0);

		//Badge1.png
		UISprite badge1 = Util.CreateSprite("Badge1", waku.gameObject, atlas);
		Util.SetSpriteInfo(badge1, "286", mBaseDepth + 3, Vector3.zero, Vector3.one, false);
		badge1.gameObject.transform.localPosition = new Vector3(60, 60, 0);

		//獲得カウント枠
		UISprite keyGetWaku = Util.CreateSprite("KeyGetNumWaku", waku.gameObject, atlas);
		Util.SetSpriteInfo(
			keyGetWaku, "13", mBaseDepth + 3, 
			new Vector3(0, -90, 0), Vector3.one, false);
		keyGetWaku.SetDimensions(340, 70);
		keyGetWaku.type = UIBasicSprite.Type.Sliced;

		UISprite badge2 = Util.CreateSprite("Badge2", keyGetWaku.gameObject, atlas);
		Util.SetSpriteInfo(badge2, "286", mBaseDepth + 4, Vector3.zero, Vector3.one, false);
		badge2.gameObject.transform.localPosition = new Vector3(0, 10, 0);
		badge2.SetDimensions(90, 90);

		UILabel haveNum = Util.CreateLabel("haveNum", keyGetWaku.gameObject, font);
		Util.SetLabelInfo(haveNum, Localization.Get("Planet_Tresure_BadgeGet_HaveNum"), mBaseDepth + 4, new Vector3(-95, 0, 0), 24, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(haveNum);


		// This is the count before the newest badge, clamped at zero. For example, 5 completions
		// show 4 here, and 0 completions show 0 rather than -1.
		int haveBadgeNum = mGame.mPlayer.PlanetCompleteNum - 1 < 0 ? 0 : mGame.mPlayer.PlanetCompleteNum - 1;

		//獲得数
		NumberImageString num = Util.CreateGameObject("achievetNum", keyGetWaku.gameObject).AddComponent<NumberImageString>();
		num.Init(2, haveBadgeNum, mBaseDepth + 4, 1.0f, UIWidget.Pivot.Center, false);
		num.transform.localPosition = new Vector3(100, 2, 0);
		num.SetColor(Def.DEFAULT_MESSAGE_COLOR);

		// The coroutine belongs to this MonoBehaviour, so Unity stops it if the dialog's
		// GameObject is destroyed before the delay ends.
		StartCoroutine(CountUpKeyNum(num));

		// 次へ
		UIImageButton next = Util.CreateJellyImageButton("ButtonNext", gameObject, atlasA);
		Util.SetImageButtonInfo(next, "6", "6", "6", mBaseDepth + 4, 
								new Vector3(0, -460, 0), Vector3.one);
		// The handler is found by its name string, so renaming OnNextPushed silently breaks the
		// button.
		Util.AddImageButtonMessage(next, gameObject, "OnNextPushed", UIButtonMessage.Trigger.OnClick);
	}



	/// <summary>
	/// 獲得バッジ数のアニメーション.
	/// </summary>
	private IEnumerator CountUpKeyNum(NumberImageString numberString)
	{
		yield return new WaitForSeconds(0.4f);

		// The player's count is read again when the delay ends, so the number jumps from the
		// clamped value to the current total, for example from 4 to 5.
		numberString.SetNum(mGame.mPlayer.PlanetCompleteNum);

		yield break;
	}

	/// <summary>
	/// ダイアログが開いた時間を通知.
	/// </summary>
	public override void OnOpening()
	{
		base.OnOpening();
		// The second argument is passed straight through to the sound call.
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PRESENTBOX, 2);
	}

	public override void OnOpenFinished()
	{
	}
    
    /// <summary>
	///   ダイアログが閉じた時間を通知.
	/// </summary>
    public override void OnCloseFinished()
    {
        if (mCallback != null)
        {
            mCallback();
        }
        // The callback runs before Destroy, so it can still reach this dialog's object.
        Destroy(gameObject);
    }

    public override void OnBackKeyPress()
    {
        // The back key shares the same busy and state checks as the on-screen buttons.
        OnCancelPushed(null);
    }
    public void OnCancelPushed(GameObject go)
    {
        if (GetBusy()) {
            return;
        }

        // Presses are ignored in every state other than MAIN, which keeps a second tap from
        // closing the dialog twice.
        if (mState.GetStatus() != STATE.MAIN)
        {
            return;
        }

        mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
        Close();
    }

	public void OnNextPushed(GameObject go)
	{
		// Next behaves exactly like cancel, including the negative sound effect.
		OnCancelPushed(go);
	}

    public void SetClosedCallback(Action callback)
    {
        // Only one callback is kept, and a later call replaces the earlier one.
        mCallback = callback;
    }
}
