/// <summary>
/// MPWoodStockSelectDialog.cs
/// </summary>
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Dialog that shows every entry of GameMain.Instance.mMPWoodStockData as a grid, previews the
/// current pick in an info frame and reports the outcome through resultflag. Update runs the shared
/// open and close states, and while in MAIN it calls SubUpdate, which runs this dialog's own state
/// machine in gamestate.
/// </summary>
public class MPWoodStockSelectDialog : DialogBase
{
	private enum DialogType
	{
		CONNECT0 = 0,
	}

	public delegate void OnDialogClosed();

	/// <summary>
	/// State values sit at bit 20 and above so SubUpdate can add multiples of STATE_SUB
	/// (1&lt;&lt;11 = 2048) without overlap, e.g. STATE_REFRESH+STATE_SUB*2 = 8388608+4096 =
	/// 8392704.
	/// </summary>
	private const int STATE_NONE = 0;
	
	// 部品を作成しているときの待機
	private const int STATE_WAIT = 7<<20;

	// リフレッシュ
	private const int STATE_REFRESH = 8<<20;
	
	// ダイアログ
	public const int STATE_DIALOG = 1<<30;
	// ダイアログクローズ
	public const int STATE_DIALOG_CLOSE = (1<<30)+(16<<20);
	
	// ダイアログを表示する前の状態を確保しておく
	private int gamestate = STATE_NONE;
	
	/// <summary>
	/// Title, text and the gamestate to resume with are read by the STATE_DIALOG cases of
	/// SubUpdate.
	/// </summary>
	private string dialogtitle = string.Empty;
	private string dialogtext = string.Empty;
	private int dialognextgamestate = STATE_NONE;

	private JALTAROImage eventAtlas = null;

	// 選択
	public MPWoodStockData selectData = null;	// 選択中ワンスちゃん
	/// <summary>
	/// SubUpdate compares selectData against this by reference to spot a new pick, and Init sets
	/// both to the same entry so the first frames do not rebuild the preview.
	/// </summary>
	private MPWoodStockData oldSelectData = null;	// 直前ワンスチャン
	public bool saveRequest = false;

	/// <summary>
	/// Invoked once from OnCloseFinished, just before the dialog object is destroyed.
	/// </summary>
	private OnDialogClosed mCallback = null;

	// リストサイズ
	private float listY = -425f;
	/// <summary>
	/// Left at 0 here, so MPWoodStockSelectList.Make falls back to its DEFAULT_LIST_HEIGHT of 460.
	/// </summary>
	private float listH;
	
	private MPWoodStockSelectList mMPWoodStockSelectList = null;

	// 親状態参照用
	public const int RESULT_BACK = (1 << 1);
	public const int RESULT_DECIDE = (1 << 2);

	public int resultflag = 0;
	public bool timeoutflag = false;
	public bool isGetItems = false;

	public bool isConnnection = false;
	public bool isSucess = false;
	public bool connecting = false;

	/// <summary>
	/// While non-null, cancel input is ignored and the dialog wait states keep waiting; both closed
	/// callbacks set it back to null.
	/// </summary>
	private ConfirmDialog mConfirmDialog = null;

	/// <summary>
	/// Overwritten by ReadySortingOrder during BuildDialog before the list is created with them.
	/// </summary>
	private int mListSortingOrder = 300;
	private int mListDepth = 300;

	private GameObject mFrontUIPanelGO = null;

	// 自分の情報
	private UISprite mMyInfoFrame;
	private MPUISSWoodStock mWoodStock;

	// 決定ボタン
	private UIImageButton mDecideButton;

	protected float waittime;
	protected float duration;
	protected float lastTime;

	private bool mbTutorial = false;

	// AWAKE.
	public override void Awake()
	{
		base.Awake();
	}

	// START.
	override public void Start()
	{
		base.Start();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		if( mFrontUIPanelGO != null ) {
			SDGraphics.SafeDestroy( mFrontUIPanelGO.gameObject );
			mFrontUIPanelGO = null;
		}
	}

	/// <summary>
	/// Must run before BuildDialog, since CreateMyInfo reads selectData and the decide button uses
	/// eventAtlas; the start pick is the entry at the player's MPWoodStockIndex.
	/// </summary>
	public void Init(JALTAROImage _eventatlas, bool _tutorial)
	{
		mGame = GameMain.Instance;

		eventAtlas = _eventatlas;

		selectData = SingletonMonoBehaviour<GameMain>.Instance.mMPWoodStockData[mGame.mPlayer.MPWoodStockIndex];
		oldSelectData = selectData;

		mbTutorial = _tutorial;
	}

	public override void BuildDialog()
	{
		JALTAROLog.I("MPWoodStockSelectDialog BuildDialog");

		string title;

		// フェード.
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
		// A 3000x3000 sprite tinted black at 35% alpha with a collider covers the screen behind
		// the dialog and takes touches meant for what lies under it.
		UISprite bg = Util.CreateSprite("Filter", gameObject, atlas);
		Util.SetSpriteInfo(bg, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
		bg.type = UIBasicSprite.Type.Sliced;
		bg.SetDimensions(3000, 3000);
		bg.color = new Color(0f, 0f, 0f, 0.35f);
		NGUITools.AddWidgetCollider(bg.gameObject);

		// タイトルの取得
		title = Localization.Get ("ME WSSelect Title");

		// ダイアログの初期化.
		InitDialogFrame(DIALOG_SIZE.XLARGE, DIALOG_STYLE.TITLED, title);

		// 自分の情報
		CreateMyInfo(gameObject, mBaseDepth+1, new Vector3(0, -115, 0));

		// UIPanelを
		GameObject frontUIPanelGO = Util.CreateGameObject("FrontPanel", gameObject.transform.parent.gameObject);
		UIPanel frontUIPanel = frontUIPanelGO.AddComponent<UIPanel>();

		// Whichever order is chosen here, the ReadySortingOrder call below overwrites it with
		// SORTINGORDER_WOODSTOCKSELECTLIST + 20, because mFrontUIPanelGO is already set by then.
		if( mMPWoodStockSelectList != null && mMPWoodStockSelectList.ListPanel != null ) {
			frontUIPanel.sortingOrder = mMPWoodStockSelectList.ListPanel.sortingOrder + 100;
		} else {
			// ・・・よくわからない数字。
			frontUIPanel.sortingOrder = 500;
		}

		frontUIPanel.depth = Def.SORTINGORDER_WOODSTOCKSELECTLIST + 20;

		mFrontUIPanelGO = frontUIPanelGO;

		ReadySortingOrder(Def.SORTINGORDER_WOODSTOCKSELECTLIST);

		if( ! mbTutorial ) {	// チュートリアル時はキャンセルボタンを出さない
			CreateCancelButton("OnCancelPushed");
		}
	}

	/// <summary>
	/// Frame is 200x130; the "Me" label is pivoted at its bottom 5 units inside the frame's lower
	/// edge (y = -60), and the warning is pivoted at its top 5 units below it (y = -70).
	/// </summary>
	private void CreateMyInfo(GameObject _parent, int _depth, Vector3 _pos)
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		// フォント.
		UIFont atlasFont = SDGraphics.LoadFont();

		UISprite frame = Util.CreateSprite("MyInfoFrame", _parent, atlas); 
		Util.SetSpriteInfo(frame, "350", _depth, _pos, Vector3.one, false);
		frame.type = UIBasicSprite.Type.Sliced;
		frame.SetDimensions(200, 130);
		mMyInfoFrame = frame;

		mWoodStock = MPUISSWoodStock.Make(mMyInfoFrame.gameObject, "WoodStock", selectData.index,
		                                  new Vector2(0, 0), _depth+2, Vector3.one);
		mWoodStock.SetAnime_Win();

		UILabel lbl = Util.CreateLabel("choice", frame.gameObject, atlasFont);
		Util.SetLabelInfo(lbl, Localization.Get("ME WSSelect Me"),
		                  _depth+1, new Vector3(0f, -frame.height/2+5), 24, 0, 0, UIWidget.Pivot.Bottom);
		Util.SetLabelColor(lbl, Def.DEFAULT_MESSAGE_COLOR);

		lbl = Util.CreateLabel("warning", frame.gameObject, atlasFont);
		Util.SetLabelInfo(lbl, Localization.Get("ME WSSelect Warning"),
		                  _depth+1, new Vector3(0f, -frame.height/2-5), 20, 0, 0, UIWidget.Pivot.Top);
		Util.SetLabelColor(lbl, Def.DEFAULT_MESSAGE_COLOR);
	}

	// 自分が選択したワンスチャンの情報更新
	private void SelectUpdateMyInfo()
	{
		// 前に自分が選択していたワンスチャンのアイテムアニメーションを消しておく
		if (mWoodStock != null) {
			// ワンスチャン（枠）アニメーション消去
			SDGraphics.SafeDestroy(mWoodStock.gameObject);
		}

		// 今選択しているワンスチャン（枠）アニメーションで再構築する
		mWoodStock = MPUISSWoodStock.Make(mMyInfoFrame.gameObject, "WoodStock", selectData.index, new Vector2(0, 0), mMyInfoFrame.depth+2, Vector3.one);
		// Needs mMyInfoFrame from CreateMyInfo; the new animation is put 2 above the frame's
		// depth, as in CreateMyInfo.
		mWoodStock.SetAnime_Win();
	}

	/// <summary>
	/// E.g. _so = 300 puts the front panel at sortingOrder 320 and stores 300 as the list's
	/// sortingOrder and depth, so confirm dialogs under the front panel draw above the list; only
	/// lists built after this call use the new values.
	/// </summary>
	public void ReadySortingOrder(int _so)
	{
		if( mFrontUIPanelGO != null ) {
			UIPanel frontUIPanel = mFrontUIPanelGO.GetComponent<UIPanel>();
			
			if( frontUIPanel != null ) {
				frontUIPanel.sortingOrder = _so + 20;
			}
		}
		
		mListSortingOrder = _so;
		mListDepth = _so;
	}

	public override void OnOpenFinished()
	{
	}
	
	/// <summary>
	/// Reached from the AFTER_CLOSE step of Update once the 0.2 s wait has run out.
	/// </summary>
	public override void OnCloseFinished()
	{
		if(mCallback!=null)
		{
			mCallback.Invoke();
		}

		UnityEngine.Object.Destroy(gameObject); 		
	}
	
	public override void OnBackKeyPress()
	{
		// 戻るボタンが押された.
		OnCancelPushed(null);
	}
	
	/// <summary>
	/// Also reached from the back key in MAIN; it does nothing while connecting, while a confirm
	/// dialog is open or while busy, and otherwise sets RESULT_BACK and closes.
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		if( connecting ) {
			return;
		}

		// 通信テスト中は無効
		if( mConfirmDialog != null ) {
			return;
		}

		if(GetBusy()==false)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
			resultflag = RESULT_BACK;
			Close();
		}
	}
	
	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}

	// 決定
	public void OnDecidePushed()
	{
		// Unlike cancel, this requires the MAIN state; selectData keeps the pick so whoever
		// handles the close can read it together with RESULT_DECIDE.
		if( GetBusy() ) {
			return;
		}

		if (mBaseState.GetStatus() != BASE_STATE.MAIN)
		{
			return;
		}

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE, -1, 1f);
		resultflag = RESULT_DECIDE;
		Close();
	}

	// UPDATE.
	override public void Update()
	{
		// Steps run INIT, OPEN, MAIN, CLOSE, AFTER_CLOSE, then WAIT, and mBaseState.Update runs
		// every frame after the switch.
		switch( mBaseState.GetStatus() )
		{
			case BASE_STATE.INIT:
				mJelly.Open(false);
				mBaseState.Change(BASE_STATE.OPEN);
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_DIALOG_OPEN, -1, 1f);
				break;
				
			case BASE_STATE.OPEN:
				if(mJelly.IsMoveFinished()==true)
				{
					OnOpenFinished();
					mBaseState.Change(BASE_STATE.MAIN);
				}
				break;

			case BASE_STATE.MAIN:
				SubUpdate();
				if(mGame.mBackKeyTrg){
					OnBackKeyPress();
				}
				break;
				
			// Once the close animation ends, every child widget is disabled and a 0.2 s timer
			// starts before OnCloseFinished.
			case BASE_STATE.CLOSE:
				if(mJelly.IsMoveFinished()==true)
				{
					mAfterCloseWaitTimer = 0.2f;
					
					UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
					foreach(UIWidget contentWidget in widgets)
					{
						contentWidget.enabled = false;
					}

					mBaseState.Change(BASE_STATE.AFTER_CLOSE);
				}
				break;

			case BASE_STATE.AFTER_CLOSE:
				mAfterCloseWaitTimer -= Time.deltaTime;
				if(mAfterCloseWaitTimer < 0.0f )
				{
					OnCloseFinished();
					mBaseState.Change(BASE_STATE.WAIT);
				}
				break;
		}
		mBaseState.Update();
	}

	public override void Close()
	{
		// The list object is destroyed right after the base close starts, and the reference is
		// cleared.
		base.Close();

		if( mMPWoodStockSelectList != null ) {
			SDGraphics.SafeDestroy(mMPWoodStockSelectList.gameObject);
			mMPWoodStockSelectList = null;
		}
	}

	// ダイアログが閉じた.
	public void OnCommonDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmDialog = null;
	}
	
	// ダイアログが閉じた.
	public void OnErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmDialog = null;
	}

	// リストアイテム選択
	public void OnSelectItemFromList(GameObject go)
	{
		if (GetBusy()) {
			return;
		}

		MPWoodStockSelectListItem item = mMPWoodStockSelectList.FindListItem(go);

		if (item != null && item.kind != MPWoodStockSelectListItem.KIND.BLANK)
		{
			selectData = item.mWoodStockData;
		}
	}

	// サブアップデート
	public void SubUpdate()
	{
		// STATE_SUB = 2048, so STATE_EXEC = 7340032 + 2048 = 7342080.
		const int STATE_SUB = 1 << 11;
		const int STATE_EXEC = STATE_WAIT + STATE_SUB;

		switch( gamestate )
		{
			case STATE_NONE:
				gamestate = STATE_WAIT;
				// Falls through so the list and button are built on the same frame the machine
				// starts.
				goto case STATE_WAIT;

			case STATE_WAIT:
				// The list builds its cells only in its own Update, so it is not ready yet;
				// STATE_EXEC waits for that.
				SetupWoodStockSelectList();

				if( mDecideButton != null )
				{
					SDGraphics.SafeDestroy(mDecideButton.gameObject);
					mDecideButton = null;
				}

				// 決定ボタン
				UIImageButton button = Util.CreateJellyImageButton("ButtonDecide", gameObject, eventAtlas);
				Util.SetImageButtonInfo(button, "123", "123","123", mBaseDepth + 3,
				                        new Vector3(0f, -mDialogFrame.height + 80f, 0), Vector3.one);
				Util.AddImageButtonMessage(button, gameObject, "OnDecidePushed", UIButtonMessage.Trigger.OnClick);

				mDecideButton = button;

				gamestate = STATE_EXEC;
				break;
				
			// リストの生成を待機（内容を表示する前）
			case STATE_EXEC:
				// SelectItemEffect needs the item buttons that the list's first Update creates, so
				// the cursor is placed only after initilized is set.
				if (mMPWoodStockSelectList.initilized) {
					mMPWoodStockSelectList.SelectItemEffect(selectData);

				    gamestate = STATE_EXEC+STATE_SUB;
				}
				break;
				
			case STATE_EXEC+STATE_SUB:
				// Runs once per change of pick: the preview is rebuilt and the cursor is moved to
				// the new entry.
				if(selectData != oldSelectData && mMPWoodStockSelectList.initilized) {
					oldSelectData = selectData;

					// 自分の情報も更新する
					SelectUpdateMyInfo();

					// 選択アイテムの位置まで動かす
					mMPWoodStockSelectList.SelectItemEffect(selectData);
				}
				break;
				
			// Goes on to STATE_EXEC+STATE_SUB without passing through STATE_EXEC, so
			// SelectItemEffect is not called on the new list at this point.
			case STATE_REFRESH:
				if (mMPWoodStockSelectList != null)
				{
					SDGraphics.SafeDestroy(mMPWoodStockSelectList.gameObject);
					mMPWoodStockSelectList = null;
				}
				SetupWoodStockSelectList();
				
				gamestate = STATE_REFRESH+STATE_SUB*2;
				break;
				
			case STATE_REFRESH+STATE_SUB*2:
				gamestate = STATE_EXEC+STATE_SUB;
				break;

			case STATE_DIALOG:
			{
				string message = dialogtext;

				// The confirm dialog is put under the front panel, so it uses that panel's higher
				// sortingOrder, with OK only and a depth 20 above this dialog.
				mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mFrontUIPanelGO).AddComponent<ConfirmDialog>();
				mConfirmDialog.Init(dialogtitle, message, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
				mConfirmDialog.SetClosedCallback(OnCommonDialogClosed);
				mConfirmDialog.SetBaseDepth(mBaseDepth+20);
				
				gamestate = STATE_DIALOG+STATE_SUB*2;
			}
			break;
			// ダイアログの完了を待つ
			case STATE_DIALOG+STATE_SUB*2:
				if (mConfirmDialog == null)
				{
				    // Resumes the state stored in dialognextgamestate once either closed callback
				    // has cleared mConfirmDialog.
				    gamestate = dialognextgamestate;
				}
				break;
				
			case STATE_DIALOG_CLOSE:
				if (mConfirmDialog != null)
				{
					return;
				}

				if(GetBusy()==false)
				{
					mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
					Close();
					// No case handles this value (1090519040 + 4096), so SubUpdate does nothing
					// from here on.
					gamestate = STATE_DIALOG_CLOSE+STATE_SUB*2;
				}
				else
				{
					break;
				}
				break;
		}
	}
	
	// 待つ時間を設定
	protected void SetTickWait(float _time)
	{
		// Starts a wait of _time seconds that CheckTickWait measures from zero.
		duration = 0;
		waittime = _time;
	}
	
	// 待つ時間を過ぎていたら true が帰る。
	protected bool CheckTickWait()
	{
		// Adds each frame's deltaTime; with 0.25 s frames and a 0.5 s wait it returns false at
		// 0.25 and at 0.5 and true at 0.75, since the test is strictly greater.
		duration = duration + Time.deltaTime;
		return (duration > waittime);
	}

	// ステータスリストの作成
	private void SetupWoodStockSelectList()
	{
		// One NORMAL entry per data record, in array order, so list indices match indices in
		// mMPWoodStockData; each call makes a new list object at (0, listY) that is 70 units
		// narrower than the frame.
		List<MPWoodStockSelectListItem> items = new List<MPWoodStockSelectListItem>();

		foreach (MPWoodStockData data in GameMain.Instance.mMPWoodStockData) {
			MPWoodStockSelectList.MakeAddItem(items, MPWoodStockSelectListItem.KIND.NORMAL, data);
		}

		mMPWoodStockSelectList = MPWoodStockSelectList.Make(gameObject, eventAtlas, gameObject, items, 0, listY, mBaseDepth + 10,
		                                                    mDialogFrame.width - 70,
		                                                    listH, mListSortingOrder, mListDepth );
	}

	// チュートリアル情報取得
	public bool IsTutorial()
	{
		return mbTutorial;
	}

	// タイムアウト管理
	public void StartCheckTimeOut(float _time)
	{
		JALTAROLog.I("StartCheckTimeOut");
		
		// StopCoroutine by name only stops routines that were started by name, which is why
		// StartCoroutine uses the string form; timeoutflag turns true _time seconds after the last
		// start.
		StopCoroutine("OnTimeOut");
		timeoutflag = false;
		StartCoroutine("OnTimeOut", _time);
	}
	
	public void StopCheckTimeOut()
	{
		StopCoroutine("OnTimeOut");
		timeoutflag = false;
	}
	
	
	public IEnumerator OnTimeOut(float _time)
	{
		yield return new WaitForSeconds(_time);
		timeoutflag = true;
		JALTAROLog.I("OnTimeOut");
	}
}
