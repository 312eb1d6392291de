/*
 * A footer panel that slides up from below when opened and back down when closed, and grows to
 * clear the bottom safe-area inset. Create instantiates the prefab and stores the close callback.
 * Start lays the panel out, shifts it 120 units down and tweens it up over 0.5 seconds, enabling
 * buttons only after that wait. Close plays the reverse slide, then calls the close callback and
 * destroys the object. A separate return callback, set through SetReturnCallback, fires from
 * DidTapIcon.
 */
using System;
using System.Collections;
using UnityEngine;
using SelvanoLib.Unity;

public class Footer_GiftDialog : UIController
{
	[SerializeField]
	private GameObject	mButton;

	/// <summary>
	/// 閉じた時の処理
	/// </summary>
	private Action mCloseCallback;

	// 戻るボタンが押された時のコールバック
	private Action mReturnCallback;


	/// <summary>
	/// ダイアログを作る
	/// </summary>
	/// <param name="parent">プレハブの親</param>
	/// <param name="didClose">閉じた時の処理</param>
	public static Footer_GiftDialog Create(
		Transform parent, System.Action didClose
	)
	{
		GameObject dialogGO = UnityEngine.Object.Instantiate(Resources.Load("UI/MessageCard/Footer_GiftDialog")) as GameObject;

		// プレハブの親を指定
		dialogGO.transform.SetParent(parent.transform, false);
		// プレハブの座標調整
		dialogGO.transform.localPosition = new Vector3(0, 0, 0);

		Footer_GiftDialog scriptTarget = dialogGO.GetComponent<Footer_GiftDialog>();
		scriptTarget.mCloseCallback = didClose;

		return scriptTarget;
	}

	protected void OnDestroy()
	{
		base.OnDestroy();
	}

	private IEnumerator Start()
	{
		InitDisp();

		float by = SDGraphics.SafeArea.EdgeBotomY;
		float rx = SDGraphics.SafeArea.EdgeRightX;
		float lx = SDGraphics.SafeArea.EdgeLeftX;

		// The base sheet grows by the bottom inset, and the Go button and Desc label move up by
		// the same amount so they stay above it. For an inset of 34, the height grows by 34 and
		// both move up 34. The height cast truncates a fractional inset, but the positions keep
		// it.
		Sprites ["basesheet"].height = Sprites ["basesheet"].height + (int)by;


		Buttons["Go"].transform.localPosition = Buttons ["Go"].transform.localPosition + new Vector3 (0, by, 0);
		Labels["Desc"].transform.localPosition = Labels ["Desc"].transform.localPosition + new Vector3 (0, by, 0);

		IsEnableButtons = false;
		// 移動する
		transform.localPosition += new Vector3 (0, -120, 0);
		TweenUtil.MoveBy(gameObject, new Vector3(0.0f, 120, 0.0f), iTween.EaseType.linear, iTween.LoopType.none, 0.5f);
		// The wait matches the tween's 0.5 second duration, so buttons come on when the slide
		// ends.
		yield return new WaitForSeconds (0.5f);
		IsEnableButtons = true;
	}

	/// <summary>
	/// ダイアログを閉じる
	/// </summary>
	public void Close()
	{
		StartCoroutine(CloseRoutine());
	}

	private IEnumerator CloseRoutine()
	{
		// Buttons go off for the slide-out, so no taps arrive during the 0.5 second move.
		IsEnableButtons = false;
		// 移動する
		TweenUtil.MoveBy(gameObject, new Vector3(0.0f, -120, 0.0f), iTween.EaseType.linear, iTween.LoopType.none, 0.5f);
		yield return new WaitForSeconds (0.5f);

		// コールバック呼んでから終わり
		if( mCloseCallback != null ) mCloseCallback();

		Destroy(gameObject);
	}

	/// <summary>
	/// 戻る
	/// </summary>
	public void DidTapIcon( GameObject _tapgo )
	{
		// 戻る
		if( mReturnCallback != null ) { mReturnCallback(); }
	}

	private void InitDisp()
	{
		InitSprites();
		InitButtons();
		InitLabels();

		RegistAtlasToSDGraphics();
	}

	public void SetReturnCallback( Action _callback )
	{
		mReturnCallback = _callback;
	}

	public void SetDisplayClose( bool _disp)
	{
		// A prefab without the close button assigned ignores this call.
		if (mButton != null) {
			mButton.SetActive (_disp);
		}
	}


}
