/*
 * Shows a popup for an obtained comic panel. Create instantiates the prefab, stores the panel ID,
 * a reference object that holds the panel sprites, and a depth offset, and attaches a DialogBase
 * that destroys itself; its close-finished event runs the caller's action. Start records the frame
 * sprite's starting size, copies the matching panel sprite into the frame scaled to fit, plays a
 * sound, and waits for the dialog's initialisation and open animation before enabling buttons.
 * KomaSet finds the panel by child name under the reference object, so that object must have a
 * UISprite child with the name ComicUtil returns for the ID.
 */
using System.Collections;
using UnityEngine;
using SelvanoLib.Unity;

public class Dialog_MissionMansionGetKoma : UIController
{
	private DialogBase	dialog;
	private int	adddepth;


	private int	mKomaID;							// 取得コマID

	// コマ表示できるように
	private GameObject mOriginalComicPrefab;    // Original Comic Panel Prefab
	/// <summary>
	/// Taken from mKomaSpr in Start before KomaSet resizes it; together with the height it forms
	/// the box the panel is fitted into.
	/// </summary>
	private int mBaseKomaWidth;     			// all page's comic width
	private int mBaseKomaHeight;    			// all page's comic height

	/// <summary>
	/// コマUI
	/// </summary>
	[SerializeField]
	private UISprite		mKomaSpr;


	/// <summary>
	/// ダイアログを作る
	/// </summary>
	/// <param name="parent">プレハブの親</param>
	/// <param name="_adddepth">追加する奥行</param>
	/// <param name="_komaID">コマID</param>
	/// <param name="_orggo">OriginalComicのゲームオブジェクト</param>
	/// <param name="_close">閉じた時の処理</param>
	public static Dialog_MissionMansionGetKoma Create(
		Transform parent,
		int _adddepth,
		int _komaID,										// コマID
		GameObject _orggo,									// OriginalComicのゲームオブジェクト保持
		System.Action _close
	)
	{
		GameObject dialogGO = UnityEngine.Object.Instantiate(Resources.Load("UI/MissionMansionEvent/Dialog_MissionMansionGetKoma")) as GameObject;

		dialogGO.transform.SetParent(parent.transform, false);
		dialogGO.transform.localPosition = new Vector3(0, 0, -40);

		var scriptTarget = dialogGO.GetComponent<Dialog_MissionMansionGetKoma>();
		scriptTarget.mKomaID = _komaID;
		scriptTarget.mOriginalComicPrefab = _orggo;
		scriptTarget.adddepth = _adddepth;

		scriptTarget.dialog = dialogGO.AddComponent<DialogBase>();
		scriptTarget.dialog.IsAutoDestroy = true;
		scriptTarget.dialog.IsAutoPlayAnim = false;

		scriptTarget.dialog.DidCloseFinishedEvent += ( DialogBase a ) => { _close();};
		scriptTarget.dialog.DidTapBackKeyEvent += ( DialogBase a ) => { scriptTarget.DidTapClose();};

		return scriptTarget;
	}

	protected void OnDestroy()
	{
		base.OnDestroy();
	}

	private IEnumerator Start()
	{
		// コマで使用します初期値
		mBaseKomaWidth = mKomaSpr.width;
		// Both values must be read before KomaSet, because KomaSet overwrites mKomaSpr's width and
		// height.
		mBaseKomaHeight = mKomaSpr.height;

		InitDisp();
		IsEnableButtons = false;

		SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe( Res.SOUND_INDEX.SE_LEVEL_UNLOCK );

		// コマ切り替え
		// コマ作成/UP
		KomaSet ( mKomaID, mKomaSpr.gameObject );

		// ダイアログみるこ
		while( !dialog.IsInitEnd )
		{
			dialog.WaitJellyAnim();
			yield return null;
		}
		dialog.Restart();

		while(dialog.IsPlayAnim)
		{
			yield return null;
		}
		IsEnableButtons = true;
	}

	private void InitDisp()
	{
		InitButtons();
		AddDepthAllWidget(adddepth);
	}

	/// <summary>
	/// コマを切り替える
	/// </summary>
	private void KomaSet( int _komaid, GameObject _koma )
	{
		// The panel is always drawn into the frame sprite, mKomaSpr.
		UISprite target = mKomaSpr;
		
		// コマの名前を特定する
		string komaname = ComicUtil.GetGameObjectNameFromKomaID( _komaid );

		// コマcomicの子の部分に情報が入ってるのでその部分から取得
		Transform srctransobj = mOriginalComicPrefab.transform.Find ( komaname );

		// この状態でエラーぽいとき
		if (srctransobj == null) {
			// On a missing child the method logs and returns, and the frame keeps the sprite and
			// size it had in the prefab.
			JALTAROLog.E (komaname + " is not found ");
			return;
		}
		UISprite src = srctransobj.gameObject.GetComponent<UISprite>();			// 転送目標
		if (src == null) {
			JALTAROLog.E (komaname + " is not UISprite");
			return;
		}
		target.gameObject.SetActive ( true );
		// Copying only the atlas and sprite name shows the same image without instantiating the
		// source object.
		target.atlas = src.atlas;	
		target.spriteName = src.spriteName;

		// コマの調整縦横
		var ratio = ((float)src.GetAtlasSprite().height / (float)src.GetAtlasSprite().width);
		float resizeWidth = (int)(mBaseKomaWidth * ratio);
		float resizeHeight = mBaseKomaWidth;
		// 調整
		if (resizeWidth > mBaseKomaHeight) {
			// 横幅が高くなりすぎ、圧縮rate
			var resizeRate = mBaseKomaHeight / resizeWidth;
			resizeHeight *= resizeRate;
			resizeWidth = mBaseKomaHeight;
		}
		// The result is truncated to whole pixels.
		target.height = (int)resizeWidth;
		target.width = (int)resizeHeight;

	}


	/// <summary>
	/// 閉じる
	/// </summary>
	private void DidTapClose()
	{
		if (this.dialog == null) return;
		// This is the same close guard as the Cancel button: the request is ignored while that
		// button's collider is disabled.
		if (this.Buttons != null && !Buttons ["Cancel"].GetComponent<Collider> ().enabled) { return; }
		SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe (Res.SOUND_INDEX.SE_NEGATIVE);
		this.IsEnableButtons = false;
		this.dialog.Close();
	}



}
