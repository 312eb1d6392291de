/*
 * A full-screen dialog that lists the message cards the player has already read and opens a story
 * view when one is tapped. BuildDialog layers a tiled background with a full-screen collider, a
 * dim filter, a list panel holding a MessageCardItemList of the read IDs, and a front panel where
 * story views open. Taps and the cancel path are ignored while the dialog is busy, is not in MAIN,
 * or has a story view open. When closing finishes, the closed callback receives whether any story
 * view reported a gift-list update, and the object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageCardListDialog : DialogBase
{
	public enum STATE
	{
		MAIN = 0,
		WAIT,
	}
	
	/// <summary>
	/// 情報ダイアログタイトル画像
	/// </summary>
	private const string II_TITLE = "202";
	/// <summary>
	/// 情報ダイアログ背景画像
	/// </summary>
	private const string II_BACKGROUND = "203";
		
	/// <summary>
	/// ダイアログ最前面パネル
	/// </summary>
	private GameObject mFrontPanel;

	/// <summary>
	/// ダイアログの状態
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

	/// <summary>
	/// PopIn完了時のコールバック
	/// </summary>
	private System.Action<bool> mCallback = null;

	/// <summary>
	/// アイテムがとれたかフラグ
	/// </summary>
	private bool mNeedUpdateGiftList = false;

	/// <summary>
	/// ダイアログ表示面UIパネル
	/// </summary>
	private UIPanel mDialogPanel = null;

	/// <summary>
	/// リスト
	/// </summary>
	private MessageCardItemList mOptionItemList = null;
		
	/// <summary>
	/// 先を読むや閉じるボタンを押したか
	/// </summary>
	private bool waitStatus;

	public override void Start()
	{
		base.Start();

		// 即時表示
		mOpenImmediate = true;
	}

	/// <summary>
	/// 状態毎の更新処理.
	/// </summary>
	public override void Update()
	{
		base.Update();
		// 処理中
		if( GetBusy() ) {
			// The state manager is still updated while busy; only the switch is skipped.
			mState.Update();
			return;
		}

		switch( mState.GetStatus() )
		{
		case STATE.MAIN:
			{
			}
			break;
		case STATE.WAIT:
			{
			}
			break;
		}
		mState.Update();
	}

	/// <summary>
	/// ダイアログを作る
	/// </summary>
	public override void BuildDialog()
	{
		// 画像情報を取得
		JALTAROImage atlas = SDGraphics.LoadImage( Res.IMAGE.HUD );
		JALTAROImage atlasMap = SDGraphics.LoadImage( Res.IMAGE.MAPHUD );
		JALTAROImage atlasMapsh = SDGraphics.LoadImage( Res.IMAGE.LOCALIZEMAPHUD );

		UISprite spBG = null;
		string spName;

		Vector2 screenSize = Util.LogScreenSize ();

		// タイトルデザイン
		CreateHeader( "36", atlas, atlasMapsh, true);
		// 背景
		spName = "80";
		spBG = Util.CreateSprite( "Background", this.gameObject, atlasMap );
		Util.SetSpriteInfo( spBG, spName, mBaseDepth+1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		spBG.type = UIBasicSprite.Type.Tiled;
		// 横
		spBG.SetDimensions((int)screenSize.x + 2, (int)screenSize.y + 2);

		// 背景のタップ判定
		BoxCollider collider = this.gameObject.AddComponent<BoxCollider>();
		collider.center = new Vector3(0, 0, 0);
		// The collider covers the whole logical screen, so taps anywhere over the dialog land on
		// this object.
		collider.size = new Vector3(screenSize.x, screenSize.y, 1);

		// すこし後ろの影
		JALTAROImage imageShadow = SDGraphics.LoadImage(Res.IMAGE.FADE);
		var filter = Util.CreateSprite ("Filter", this.gameObject, imageShadow);
		Util.SetSpriteInfo(filter, "2", mBaseDepth, 
			Vector3.zero, Vector3.one, false, 
			UIWidget.Pivot.Center);
		filter.type = UIBasicSprite.Type.Sliced;
		filter.SetDimensions (3000, 3000);
		// The filter is black at 35% opacity and, at 3000 by 3000, much larger than the screen; it
		// is drawn at the lowest depth here.
		filter.color = new Color(0.0f, 0.0f, 0.0f, 0.35f);

		// リストのパネル
		mDialogPanel = Util.CreateGameObject("DialogPanel", this.gameObject).AddComponent<UIPanel>();
		// The list panel sorts at 500 and the front panel at 600, so story views opened on the
		// front panel draw above the list.
		mDialogPanel.sortingOrder = 500;
		// This cancels the dialog's own vertical offset; with the dialog at y 40, the panel sits
		// at local y -40, level with the parent's origin at unit scale.
		mDialogPanel.transform.localPosition = new Vector3 (0, -this.transform.localPosition.y, 0);
		mDialogPanel.depth = 0;

		// リスト
		this.CreateList();

		// 最前面パネル
		mFrontPanel = Util.CreateGameObject("FrontPanel", this.gameObject);
		mFrontPanel.transform.localPosition = Vector3.zero;
		UIPanel panel = mFrontPanel.AddComponent<UIPanel>();
		panel.sortingOrder = 600;
		panel.depth = 0;
	}
				
	/// <summary>
	/// ダイアログを開き終わった際に呼ばれます.
	/// </summary>
	public override void OnOpenFinished()
	{
	}
		
	/// <summary>
	/// ダイアログを閉じ終わった際に呼ばれます。
	/// </summary>
	public override void OnCloseFinished()
	{
		// The callback runs before Destroy and receives the accumulated gift-list flag.
		if( mCallback != null ) { mCallback( mNeedUpdateGiftList ); }
		Destroy(this.gameObject);
	}

	public override void Close()
	{
		base.Close();
	}
		
	
	/// <summary>
	/// ダイアログを閉じる
	/// </summary>
	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}
		
	/// <summary>
	/// 終了ボタンが押された
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		// 処理中はきけない
		if( GetBusy() ) { return; }
		if( mState.GetStatus() != STATE.MAIN ) { return; }
		// While a story view is open, waitStatus also blocks closing.
		if (waitStatus) { return; }
		mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_NEGATIVE );

		// ダイアログを閉じる
		Close();
	}

	/// <summary>
	/// 閉じた際のコールバックを設定する
	/// </summary>
	public void SetClosedCallback( System.Action<bool> callback )
	{
		mCallback = callback;
	}
		
	//-------------------------------------------------------
	// リスト
	//-------------------------------------------------------

	/// <summary>
	/// 項目リスト
	/// </summary>
	private void CreateList()
	{
		List<MessageCardListItem> items = new List<MessageCardListItem>();

		// 既読メッセージをリストに追加
		List<int> ReadedList = mGame.mPlayer.MessageCard.GetReadedListSorted ();		// IDデータがはいってくる
		// Each read ID becomes one list item, in the order GetReadedListSorted returns.
		for (int i = 0; i < ReadedList.Count; i++)
		{
			MessageCardItemList.MakeAddItem (items, ReadedList [i], "13");
		}


		int ScrollCell = 0;

		// リスト生成
		mOptionItemList = MessageCardItemList.Make(
			this.gameObject, this.gameObject, items,
			0, - 50, mBaseDepth + 20,
			1080,
			ScrollCell
			, DidTapReadMessage
		);

		// おおよそこれくらい
		this.mOptionItemList.mSortingOrder = 500;
	}

	/// <summary>
	/// メッセージ読む
	/// </summary>
	/// <param name="view">View.</param>
	private void DidTapReadMessage( View_MessageCardItem view )
	{
		// バスってるか？
		if( GetBusy() || this.mState.GetStatus() != STATE.MAIN || waitStatus) { return; }

		// メッセージデータ取得
		MessageCardData msgdata = mGame.GetMessageCardData (view.Item.Kind);
		// If the kind has no data, the tap does nothing and waitStatus stays false.
		if (msgdata == null) { return; }
		// The message is marked read before its story view opens.
		mGame.mPlayer.MessageCard.ReadMessage ( msgdata.ID );

		// サウンドなし

		// このタイトルのメッセージカード表示する
		waitStatus = true;
		MessageCardStoryDemo.Create(
		mFrontPanel, msgdata, mBaseDepth + 70, (bool needUpdateGiftList) =>
			{
				if( needUpdateGiftList ) { this.mNeedUpdateGiftList = needUpdateGiftList; }
				waitStatus = false;
			});
		return;
	}
}
