/*
 * Shows a popup announcing that a key was obtained. Create instantiates the prefab, stores the key
 * index, room index and depth offset, and attaches a DialogBase that destroys itself and does not
 * play its open animation on its own. Unity then runs Start, which sets the key and room sprites,
 * plays a sound, waits for the dialog to finish initialising, restarts it, and enables buttons
 * once the animation ends. The back key goes through DidTapClose, and the caller's close action
 * runs when DialogBase reports that closing has finished.
 */
using System.Collections;
using UnityEngine;
using SelvanoLib.Unity;

public class Dialog_MissionMansionGetKey : UIController
{
	private DialogBase	dialog;
	private int	adddepth;
	private int	mKeyID;						// 鍵ID（取得表示用）
	private int	mKeyRoomID;					// 鍵の部屋ID（取得表示用）


	[SerializeField]
	private	GameObject		mSingleGO;
	[SerializeField]
	private UISprite 		mKeyIcon;
	[SerializeField]
	private UISprite		mKeyRoomIDSpr;

	/// <summary>
	/// Start indexes this table directly with mKeyID, so only 0 and 1 are valid; any other value
	/// throws IndexOutOfRangeException.
	/// </summary>
	static string[] keytbl = {
		"282", //合鍵素材アイコン	"icon_key_room_copies"
		"283", //便利な鍵素材アイコン	"icon_key_room_convenient"
	};

	/// <summary>
	/// SetKeyRoomID indexes this table with the room ID, so valid IDs run from 0 to 10.
	/// </summary>
	static string[] numtbl = {
		"61",	// 夜のバーの鍵	4001	"icon_key_reina"
		"62",	// 院内食堂の鍵	4002		"icon_key_nemu"
		"63",	// 監獄の鍵	4003	"icon_key_cocco"
		"64",	// 第一図書室の鍵	4004	key_a
		"65",	// 第二図書室の鍵	4005	key_b
		"66",	// 万年STGの鍵	4006	key_c
		"67",	// ゲーム室の鍵	4007	key_d
		"68",	// DJ室の鍵	4008	key_e
		"69",	// 温泉の鍵	4009	key_f
		"70",	// 和室の鍵	4010	key_g
		"71",	// サロンの鍵	4011	key_h
	};


	/// <summary>
	/// ダイアログを作る
	/// </summary>
	/// <param name="parent">プレハブの親</param>
	/// <param name="_adddepth">追加する奥行</param>
	/// <param name="_keyID">鍵ID</param>
	/// <param name="_keyRoomID">鍵の部屋ID</param>
	/// <param name="_close">閉じた時の処理</param>
	public static Dialog_MissionMansionGetKey Create(
		Transform parent,
		int _adddepth,
		int _keyID,
		int _keyRoomID,
		System.Action _close
	)
	{
		// Instantiate runs Awake at once but Start only later, so the fields assigned below are
		// already set when Start reads them.
		GameObject dialogGO = UnityEngine.Object.Instantiate(Resources.Load("UI/MissionMansionEvent/Dialog_MissionMansionGetKey")) as GameObject;

		dialogGO.transform.SetParent(parent.transform, false);
		dialogGO.transform.localPosition = new Vector3(0, 0, -40);

		var scriptTarget = dialogGO.GetComponent<Dialog_MissionMansionGetKey>();
		scriptTarget.mKeyID = _keyID;
		scriptTarget.mKeyRoomID = _keyRoomID;
		scriptTarget.adddepth = _adddepth;

		// The DialogBase is added at runtime, not taken from the prefab, and Start polls its
		// IsInitEnd and IsPlayAnim.
		scriptTarget.dialog = dialogGO.AddComponent<DialogBase>();
		scriptTarget.dialog.IsAutoDestroy = true;
		// With auto play off, the open animation is started by the Restart call in Start, after
		// the sprites are set.
		scriptTarget.dialog.IsAutoPlayAnim = false;

		scriptTarget.dialog.DidCloseFinishedEvent += ( DialogBase a ) => { _close();};
		// The back key uses the same guarded path as the Cancel button, so it is blocked in the
		// same situations.
		scriptTarget.dialog.DidTapBackKeyEvent += ( DialogBase a ) => { scriptTarget.DidTapClose();};

		return scriptTarget;
	}

	protected void OnDestroy()
	{
		base.OnDestroy();
	}

	private IEnumerator Start()
	{
		InitDisp();
		// Buttons stay off for the whole opening sequence and are turned on only after IsPlayAnim
		// goes false.
		IsEnableButtons = false;

		Util.SetSpriteImageName(mKeyIcon, keytbl[mKeyID], Vector3.one, false);
		SetKeyRoomID(mKeyRoomID);

		SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe( Res.SOUND_INDEX.SE_LEVEL_UNLOCK );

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
	/// 閉じる
	/// </summary>
	private void DidTapClose()
	{
		if (this.dialog == null) return;
		// The request is ignored while the Cancel button's collider is disabled, so the close
		// sound and Close run only while that button is live.
		if (this.Buttons != null && !Buttons ["Cancel"].GetComponent<Collider> ().enabled) { return; }
		SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe (Res.SOUND_INDEX.SE_NEGATIVE);
		// Buttons are turned off before Close so that no further taps register while the dialog
		// closes.
		this.IsEnableButtons = false;
		this.dialog.Close();
	}
		

	// 鍵の部屋ID設定
	private void SetKeyRoomID( int _roomid )
	{
		// A prefab without a room sprite assigned simply skips the room number.
		if (this.mKeyRoomIDSpr != null) {
			Util.SetSpriteImageName (this.mKeyRoomIDSpr, numtbl [_roomid], Vector3.one, false);
		}
	}


}
