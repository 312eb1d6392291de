/*
 * Runs the gift box dialog, which has three tabs: receiving gifts, sending hearts to friends, and
 * answering rescue requests. Update drives a StatusManager state machine. Button handlers, server
 * events and child-dialog callbacks only switch that state, so network results are processed in
 * the next Update through the NETWORK_* states. ChangeMode rebuilds the GiftItemList for the
 * current Mode from the player's gifts or the heart-sendable friends. OnReceiveGiftPushed and
 * GetItem apply a gift to the player, then remove it, shrink it or keep it. mReturnGameStateTitle
 * collects whether any applied gift requires a return to the title, and the close callback
 * receives it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GiftDialog : DialogBase
{
	/// <summary>
	/// The flag it receives is mReturnGameStateTitle at the moment OnCloseFinished runs.
	/// </summary>
	public delegate void OnDialogClosed(bool forceReturnTitle);
	/// <summary>
	/// Set through SetClosedCallback; it stays null if no caller registers one, and then closing
	/// only destroys the object.
	/// </summary>
	private GiftDialog.OnDialogClosed mCallback = null;

	/// <summary>
	/// INIT and INIT2 are startup, MAIN accepts input, and WAIT blocks every handler that checks
	/// for MAIN. The NETWORK_LOGIN states step through SNS login, and the NETWORK_00_* states are
	/// entered from server events so their handlers run inside Update.
	/// </summary>
	public enum STATE
	{
		INIT = 0,
		INIT2,
		MAIN,
		WAIT,
		NETWORK_LOGIN00,
		NETWORK_LOGIN01,
		NETWORK_00_00,
		NETWORK_00_01,
		NETWORK_00_02,
		NETWORK_00_03,
		TUTORIAL_AFTER_CLOSE,
	}
	
	/// <summary>
	/// Which tab is showing; Awake sets NONE, and Start turns NONE into RECEIVE, so a caller can
	/// preselect a tab between the two.
	/// </summary>
	public GameMain.GiftUIMode Mode { get; set; }				// モード
	/// <summary>
	/// Most handlers change it with Reset(…, true) or Change; Update calls mState.Update once per
	/// frame on both the busy and the normal path.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);

	private GiftItemList mGiftItemList = null;					// ギフト一覧
	/// <summary>
	/// The list item a single send or rescue reply is in flight for; the success and failure
	/// handlers read its sendkind and clear it afterwards.
	/// </summary>
	private GiftListItem mSelectedGiftItem = null;				// 選択したギフト
	/// <summary>
	/// Snapshot of every list item included in a send-to-all request, kept so the success or
	/// failure handler can remove exactly those rows.
	/// </summary>
	private List<GiftListItem> mGiftAllItem = null;				// みんなに送る

	private UISprite mBackground = null;		// 背景
	private UILabel mCaution = null;				// 注意文章

	// タブ
	private UIImageButton mTabButtonReceive = null;
	private UIImageButton mTabButtonSend = null;
	private UIImageButton mTabButtonRescue = null;

	// 着信マーク
	private UISprite mAttentionReceive = null;
	private UISprite mAttentionRescue = null;
	/// <summary>
	/// Phase counters in degrees for the bobbing of the new-arrival marks; UpdateAttention wraps
	/// them within 0–720.
	/// </summary>
	private float mAttentionReceiveCount = 0;
	private float mAttentionRescueCount = 0;

	// みんなに送る
	private UIImageButton mBulkButton = null;

	// ソーシャル関係
	private BIJSNS mSNS = null;
	/// <summary>
	/// Counts DoSNS calls for one rescue reply; the handler resets it to 0 before the first call,
	/// and a second call that still needs login ends in SNSError.
	/// </summary>
	private int mSNSCallCount = 0;

	// ダイアログ
	private ConfirmDialog mConfirmDialog = null;

	/// <summary>
	/// NONE means no partner tutorial; any other value makes IsTutorial true and lets
	/// OnReceiveGiftPushed run outside MAIN.
	/// </summary>
	private Def.TUTORIAL_INDEX mPartnerTutorial = Def.TUTORIAL_INDEX.NONE;
	/// <summary>
	/// Parent for dialogs that must draw above the list; BuildDialog gives it its own UIPanel with
	/// a high sortingOrder.
	/// </summary>
	private GameObject mFrontPanel = null;

	private GameObject mFrontPanelCenter = null;

	/// <summary>
	/// Set by gifts that change progress or unlocks (stage open, time-cheat reset, accessories,
	/// some partners) and handed to mCallback when the dialog closes.
	/// </summary>
	private bool mReturnGameStateTitle = false;
	
	private Footer_GiftDialog mFooter = null;

	/// <summary>
	/// Resets Mode before Start, so only a value assigned after Awake survives into Start's
	/// NONE-to-RECEIVE default.
	/// </summary>
	public override void Awake()
	{
		Mode = GameMain.GiftUIMode.NONE;
	}

	/// <summary>
	/// Subscribes to both server gift events here, and OnDestroy removes them, so results reach
	/// this object only while it exists.
	/// </summary>
	public override void Start()
	{
		// サーバーコールバック登録
		Server.GiveGiftEvent += Server_OnGiveGift;
		Server.GiveGiftAllEvent += Server_OnGiveGiftAll;
		
		// 最初はお知らせモードで開く
		if (Mode == GameMain.GiftUIMode.NONE)
		{
			Mode = GameMain.GiftUIMode.RECEIVE;
		}

		base.Start();
	}

	/// <summary>
	/// Without this unsubscription the server events would keep references to a destroyed dialog.
	/// </summary>
	public override void OnDestroy()
	{
		// サーバーコールバック登録解除
		Server.GiveGiftEvent -= Server_OnGiveGift;
		Server.GiveGiftAllEvent -= Server_OnGiveGiftAll;
	}

	/// <summary>
	/// Frame driver: base update first, then either a paused tick or one state step, followed by
	/// the attention animation and the state tick.
	/// </summary>
	public override void Update()
	{
		// ベース側
		base.Update();

		// While GetBusy is true, the state still ticks, but no state logic or attention animation
		// runs this frame.
		if( GetBusy() )
		{
			mState.Update();
			return;
		}

		switch(mState.GetStatus())
		{
		// Message-card URL data must be present before the list is used; if it is missing, the
		// dialog waits in WAIT until the CDN fetch callback moves it to INIT2.
		case STATE.INIT:
			if(mGame.HasMessageCardURLData())
			{
				mState.Change(STATE.INIT2);
			}
			else
			{
				mGame.GetMessageCardUrlDataFromCDNServer(delegate(){
					mState.Change(STATE.INIT2);
				});
				// Entered after the fetch is started, so INIT does not start a second fetch on the
				// next frame.
				mState.Reset(STATE.WAIT, true);
			}
			break;
		// TutorialStart immediately resets the state to WAIT before its first yield, so the
		// coroutine is started only once.
		case STATE.INIT2:
			if(IsTutorial())
				StartCoroutine(TutorialStart());
			else
				mState.Change(STATE.MAIN);
			break;
		case STATE.MAIN:
			break;
		case STATE.WAIT:
			break;
	
		// Moves to WAIT first so this case does not call Login again on the next frame; the
		// callback moves on to LOGIN01 or shows the error dialog.
		case STATE.NETWORK_LOGIN00:
			mState.Change(STATE.WAIT);
			mSNS.Login(delegate(BIJSNS.Response res, object userdata)
			{
				if (res != null && res.result == BIJSNS.RESULT_SUCCEED)
				{
					// ログイン成功
					mState.Change(STATE.NETWORK_LOGIN01);
				}
				else
				{
					// ログイン失敗
					if(GameMain.UpdateOptions(mSNS))
						mGame.SaveOptions();
					// A failed login may still have changed the SNS options, which are saved
					// before the error dialog appears.
					SNSError(mSNS);
				}
			}, null);
			break;
		
		// Fetches the user info after a successful login and stores the SNS id and name. On a
		// change it resets the last social and friend fetch times to the epoch and saves the
		// options.
		case STATE.NETWORK_LOGIN01:
			mState.Change(STATE.WAIT);
			mSNS.GetUserInfo(null,
					delegate(BIJSNS.Response res, object userdata)
					{
						// Any exception while reading the user info is swallowed; DoSNS is called
						// afterwards in every case, and its call counter decides between sending
						// and reporting an error.
						try
						{
							if (res != null && res.result == BIJSNS.RESULT_SUCCEED)
							{
								// ユーザー情報取得成功（アクセストークン取得成功）
								IBIJSNSUser user = (IBIJSNSUser)res.detail;
								JALTAROLog.I(TextUtil.Format("{0}{1} Login: {2}", String.Empty, mSNS.Kind, user));
								// UpdateOptions returning true means the stored SNS identity
								// changed, which is the only case in which the fetch times are
								// reset and the options saved.
								if(GameMain.UpdateOptions(mSNS, user.ID, user.Name))
								{
									mGame.mOptions.LastGetSocialTime = DateTimeUtil.UnitTimeEpoch;
									mGame.mOptions.LastGetFriendTime = DateTimeUtil.UnitTimeEpoch;
									mGame.SaveOptions();
								}
								ServerCram.SNSLogin((int)mSNS.Kind, user.ID);

							}
						}
						catch(Exception)
						{
						}

						// 送信処理からやり直し
						DoSNS(mSNS);
					},
					null);
			break;
		
		// Entered from Server_OnGiveGift and Server_OnGiveGiftAll; each handler ends in MAIN or in
		// WAIT with an error dialog, so each runs for a single frame.
		case STATE.NETWORK_00_00:
			OnNetwork_SendGiftSuccess();
			break;
		case STATE.NETWORK_00_01:
			OnNetwork_SendGiftFail();
			break;
		case STATE.NETWORK_00_02:
			OnNetwork_SendGiftAllSuccess();
			break;
		case STATE.NETWORK_00_03:
			OnNetwork_SendGiftAllFail();
			break;
			
		// Reached after the tutorial gift is taken; the close with its sound runs only when mState
		// reports IsChanged.
		case STATE.TUTORIAL_AFTER_CLOSE:
			if(mState.IsChanged())
			{
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
				Close();
			}
			break;
		}

		// Runs after the state switch on every frame that is not busy, so the marks move only
		// while the dialog is idle or waiting.
		UpdateAttention();

		// 状態遷移
		mState.Update();
	}

	// 派生先で作成
	public override void BuildDialog()
	{
		// Builds all static widgets: frame, caution banner, three tabs with their marks, the
		// hidden bulk button, the close button and the front panel. The list itself is built later
		// by ChangeMode in OnOpenFinished.
		JALTAROImage atlas_hud = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlas_localize = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont atlas_font = SDGraphics.LoadFont();

		string title = Localization.Get("Gift_Title");
		InitDialogFrame(DIALOG_SIZE.LARGE_TALL, DIALOG_STYLE.TITLED, title, 50, "61"); 

		// 背景
		UISprite background = Util.CreateSprite("Background", gameObject, atlas_hud);
		// A banner under the title that holds the caution text; ActivateTab lifts it above the
		// tabs only on the receive tab.
		Util.SetSpriteInfo(background, "350", mBaseDepth + 1, new Vector3(0, -94, 0), 
			Vector3.one, false, UIWidget.Pivot.Center);
		background.type = UIBasicSprite.Type.Advanced;
		background.fillDirection = UIBasicSprite.FillDirection.Radial360;
		background.SetDimensions(490, 80);		// 薄い長方形
		mBackground = background;

		// 注意
		UILabel label = Util.CreateLabel("GiftCaution", mBackground.gameObject, atlas_font);
		// Child of the background, so the caution moves with it; ShrinkContent keeps long
		// localized text inside the 480×64 box.
		Util.SetLabelInfo(label, Localization.Get("Gift_Caution"), mBaseDepth + 2,
			new Vector3(0, -3, 0), 24, 0, 0, 
			UIWidget.Pivot.Center);
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		label.spacingY = 6;
		label.SetDimensions(480, 64);
		mCaution = label;

		// モード
		GameMain.GiftUIMode mode = Mode;

		// NOTE: 左は受信箱、中央は送信箱、右は救助箱
		// 受け取る
		mTabButtonReceive = Util.CreateImageButton("TabA", gameObject, atlas_localize);
		// The tabs sit at y -710 with x -175, 0 and 175; ActivateTab later swaps their sprites and
		// depths to show which one is selected.
		Util.SetImageButtonInfo(mTabButtonReceive, "31", "31", "31", 
			mBaseDepth + 1, new Vector3(-175, -710, 0), Vector3.one);
		Util.AddImageButtonMessage(mTabButtonReceive, gameObject, "OnReceiveTabPushed", UIButtonMessage.Trigger.OnClick);
	
		// 渡す
		mTabButtonSend = Util.CreateImageButton("TabB", gameObject, atlas_localize);
		Util.SetImageButtonInfo(mTabButtonSend, "34", "34", "34", 
			mBaseDepth + 1, new Vector3(0, -710, 0), Vector3.one);
		Util.AddImageButtonMessage(mTabButtonSend, gameObject, "OnSendTabPushed", UIButtonMessage.Trigger.OnClick);

		// 救助
		mTabButtonRescue = Util.CreateImageButton("TabC", gameObject, atlas_localize);
		Util.SetImageButtonInfo(mTabButtonRescue, "37", "37", "37", 
			mBaseDepth + 1, new Vector3(175, -710, 0), Vector3.one);
		Util.AddImageButtonMessage(mTabButtonRescue, gameObject, "OnRescueTabPushed", UIButtonMessage.Trigger.OnClick);

		// 着信マーク
		mAttentionReceive = Util.CreateSprite("TabAAttention", mTabButtonReceive.gameObject, atlas_hud);
		// Attached to the tab, so the mark moves with the tab; UpdateAttention animates its y
		// around -20.
		Util.SetSpriteInfo(mAttentionReceive, "192", mBaseDepth + 2, new Vector3(70, -20, 0), 
				Vector3.one, false, UIWidget.Pivot.Center);
		// Receive starts at 180 and rescue at 0, so the two marks bob half a second apart, 180
		// degrees at 360 degrees per second.
		mAttentionReceiveCount = 180.0f;
		
		mAttentionRescue = Util.CreateSprite("TabCAttention", mTabButtonRescue.gameObject, atlas_hud);
		Util.SetSpriteInfo(mAttentionRescue, "192", mBaseDepth + 2, new Vector3(70, -20, 0), 
				Vector3.one, false, UIWidget.Pivot.Center);
		mAttentionRescueCount = 0.0f;

		// みんなに送る
		GameObject button_board = Util.CreateGameObject("ButtonBoard", this.gameObject);
		button_board.transform.localPosition = new Vector3(0, -615, 0);
		mBulkButton = Util.CreateJellyImageButton("BulkButton", button_board, atlas_localize);
		Util.SetImageButtonInfo(mBulkButton, "92", "92", "92",
			mBaseDepth + 2, Vector3.zero, Vector3.one);
		Util.AddImageButtonMessage(mBulkButton, gameObject, "OnAllButtonPushed", UIButtonMessage.Trigger.OnClick);
		// Hidden by default; ChangeMode shows it only on the send tab and enables it only when at
		// least one friend is listed.
		NGUITools.SetActive(mBulkButton.gameObject,false);
		
		// Must run after both marks exist, since it reads their game objects.
		CheckShowAttention();
		
		ActivateTab(mode);
		
		// 閉じる
		CreateCancelButton("OnCancelPushed");

		// Cleared on each build, so only gifts taken in this dialog session can request the return
		// to the title.
		mReturnGameStateTitle = false;
		
		//前面に表示するゲームオブジェクトを表示するためのパネル
		mFrontPanel = Util.CreateGameObject("FrontPanel",gameObject);
		mFrontPanel.transform.localPosition = Vector3.zero;
		UIPanel panel = mFrontPanel.AddComponent<UIPanel>();
		// Message-card and story dialogs are parented here; sortingOrder 400 draws them above the
		// list.
		panel.sortingOrder = 400;
		panel.depth = 0;
		mFrontPanelCenter = Util.CreateGameObject("FrontPanelCenter",mFrontPanel);
		mFrontPanelCenter.transform.localPosition = new Vector3(0,-360,0);
		
		// The footer appears immediately only when the player already has message cards; a story
		// demo's close callback can create it later.
		if(!mGame.mPlayer.MessageCard.IsEmpty())
			CreateFooter();
	}
	
	/// <summary>
	/// Creates the footer at most once, under this dialog's parent; its return callback opens the
	/// message-card list through OnMessageCardPushed, which ignores the press unless the state is
	/// MAIN.
	/// </summary>
	private void CreateFooter()
	{
		if(mFooter == null)
		{
			mFooter = Footer_GiftDialog.Create(transform.parent, ()=>{} );
			mFooter.SetReturnCallback(()=>{
				OnMessageCardPushed(null);
			});
		}
	}
	
	/// <summary>
	/// Shows each tab's mark exactly when CheckShowGiftDialog for that mode returns something other
	/// than NONE; the send tab has no mark.
	/// </summary>
	private void CheckShowAttention()
	{
		if( mGame.CheckShowGiftDialog( GameMain.GiftUIMode.RECEIVE ) != GameMain.GiftUIMode.NONE )
		{
			NGUITools.SetActive(mAttentionReceive.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(mAttentionReceive.gameObject, false);
		}
		
		if( mGame.CheckShowGiftDialog( GameMain.GiftUIMode.RESCUE ) != GameMain.GiftUIMode.NONE )
		{
			NGUITools.SetActive(mAttentionRescue.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(mAttentionRescue.gameObject, false);
		}
	}

	/// <summary>
	/// Each mark bobs once per two-second cycle and rests in between; this relies on the deltaTime
	/// of each frame.
	/// </summary>
	private void UpdateAttention()
	{
		if( mAttentionReceive != null )
		{
			// At 360 degrees per second and 60 fps, the counter grows by 6 per frame and wraps
			// back after passing 720.
			mAttentionReceiveCount += Time.deltaTime * 360.0f;
			if( mAttentionReceiveCount > 720.0f )
			{
				mAttentionReceiveCount -= 720.0f;
			}
			
			Vector3 pos = mAttentionReceive.transform.localPosition;
			// Only the first 180 degrees produce motion: at 90 degrees, sin is 1, so y is -20 + 30
			// = 10, and from 180 to 720 the mark rests at -20.
			if( mAttentionReceiveCount < 180.0f )
			{
				pos.y = -20.0f + Mathf.Sin( mAttentionReceiveCount * Mathf.Deg2Rad ) * 30.0f;
			}
			else
			{
				pos.y = -20.0f;
			}
			mAttentionReceive.transform.localPosition = pos;
		}
		
		if( mAttentionRescue != null )
		{
			// Same cycle as the receive mark, with the counter started 180 degrees earlier.
			mAttentionRescueCount += Time.deltaTime * 360.0f;
			if( mAttentionRescueCount > 720.0f )
			{
				mAttentionRescueCount -= 720.0f;
			}
			
			Vector3 pos = mAttentionRescue.transform.localPosition;
			if( mAttentionRescueCount < 180.0f )
			{
				pos.y = -20.0f + Mathf.Sin( mAttentionRescueCount * Mathf.Deg2Rad ) * 30.0f;
			}
			else
			{
				pos.y = -20.0f;
			}
			mAttentionRescue.transform.localPosition = pos;
		}
	}

	/// <summary>
	/// Rebuilds the list for the given mode. It is also used with the current Mode as a refresh,
	/// and in that case the modified-gift flags are not cleared.
	/// </summary>
	private void ChangeMode(GameMain.GiftUIMode mode)
	{
		// 切り替え前のモードの更新済みギフトをクリア
		if(Mode != mode)
		{
			// Leaving RECEIVE or RESCUE clears that box's modified-gift marks; SEND has none.
			if(Mode == GameMain.GiftUIMode.RECEIVE)
			{
				mGame.ClearModifiedGifts(GameMain.GiftUIMode.RECEIVE);
			}
			else if(Mode == GameMain.GiftUIMode.RESCUE)
			{
				mGame.ClearModifiedGifts(GameMain.GiftUIMode.RESCUE);
			}
		}
		
		// 着信マーク
		CheckShowAttention();

		// 基本的な処理
		Mode = mode;

		// アイテムを更新するので、削除しておく必要がある
		if( mGiftItemList != null )
		{
			// The old list object is destroyed before a new one is made, so only one GiftItemList
			// exists at a time.
			UnityEngine.Object.Destroy( mGiftItemList.gameObject );
			mGiftItemList = null;
		}

		// みんなに送るボタンを有効にするか
		bool bulk = false;

		// リストを作成する
		List<GiftListItem> itemList = new List<GiftListItem>();
		// RECEIVE lists every gift except ITEM kinds 3 and 4. SEND lists the heart-sendable
		// friends. RESCUE lists only ITEM kind 3.
		switch(mode)
		{
		case GameMain.GiftUIMode.RECEIVE:
			// ギフト内容を元にリスト項目を作成
			if( mGame.mPlayer.Gifts.Count > 0 )
			{
				foreach( KeyValuePair<string, GiftItem> kv in mGame.mPlayer.Gifts )
				{
					GiftItem gift = kv.Value;
					
					// 救助要請とランダムは受取対象外
					if( gift.GiftKind == GiftKind.ITEM && ( gift.ItemKind == 3 || gift.ItemKind == 4 ) )
					{
						continue;
					}

					// The expiry shown is the creation date plus GIFT_EXPIRED days; only
					// receive-tab rows are given an expiry.
					DateTime time = DateTimeUtil.GetDate(gift.CreateTime);
					GiftItemList.MakeAddItem(itemList, gift, null, time.AddDays(Constants.GIFT_EXPIRED));
				}
			}
			break;
		case GameMain.GiftUIMode.SEND:
			// フレンド情報を元にリスト項目を作成
			// ハートが送信可能な人を集める
			List<MyFriend> friends = mGame.GetHeartSendableFriends();
			// An empty or null friend list leaves bulk false, so the send-to-all button shows but
			// stays disabled.
			if( friends != null && friends.Count > 0)
			{
				foreach( MyFriend friend in friends )
				{
					GiftItemList.MakeAddItem(itemList, null, friend);
				}
				bulk = true;
			}
			break;
		case GameMain.GiftUIMode.RESCUE:
			// ギフト内容を元にリスト項目を作成
			if( mGame.mPlayer.Gifts.Count > 0 )
			{
				foreach( KeyValuePair<string, GiftItem> kv in mGame.mPlayer.Gifts )
				{
					GiftItem gift = kv.Value;
					
					// 救助要請
					if( gift.GiftKind == GiftKind.ITEM && gift.ItemKind == 3 )
					{
						// Only ITEM kind 3 reaches this tab; those gifts are answered through
						// DoSNS instead of being applied locally.
						GiftItemList.MakeAddItem(itemList, gift, null);
					}
				}
			}
			break;
		}
		
		// Guarded because ChangeMode could in principle run before BuildDialog; after a build the
		// button always exists.
		if( mBulkButton != null )
		{
			if( mode == GameMain.GiftUIMode.SEND )
			{
				NGUITools.SetActive(mBulkButton.gameObject, true);
				mBulkButton.GetComponent<JellyImageButton>().SetButtonEnable(bulk);
			}
			else
			{
				NGUITools.SetActive(mBulkButton.gameObject, false);
			}
		}

		// リスト項目をソートする
		itemList.Sort();

		// リストを作る
		switch( mode )
		{
		case GameMain.GiftUIMode.RECEIVE:
			// Each mode has its own list placement: receive at y -390 and send at y -310, both 510
			// tall, and rescue at y -350 and 590 tall. The rows are sorted beforehand with
			// GiftListItem's own ordering.
			mGiftItemList = GiftItemList.Make(gameObject, gameObject, itemList, 0, -390, mBaseDepth + 10, 510);
			break;
		case GameMain.GiftUIMode.SEND:
			mGiftItemList = GiftItemList.Make(gameObject, gameObject, itemList, 0, -310, mBaseDepth + 10, 510);
			break;
		default:
			mGiftItemList = GiftItemList.Make(gameObject, gameObject, itemList, 0, -350, mBaseDepth + 10, 590);
			break;
		}
	}

	/// <summary>
	/// The list is first built only after the open animation, using the Mode chosen in Start.
	/// </summary>
	public override void OnOpenFinished()
	{
		ChangeMode(Mode);
	}

	// ダイアログを閉じる
	public override void OnCloseFinished()
	{
		// Close後のコールバック
		if( mCallback != null )
		{
			// Runs before the object is destroyed, so the caller learns whether a title return is
			// needed.
			mCallback(mReturnGameStateTitle);
		}

		Destroy(this.gameObject);
	}

	// 閉じる
	public override void Close()
	{
		// Tears down the footer and the list immediately and clears the current box's modified
		// marks; the object itself is destroyed in OnCloseFinished.
		base.Close();
		if(mFooter != null)
			mFooter.Close();
		// ギフトリストを破棄
		if(mGiftItemList != null)
		{
			SDGraphics.SafeDestroy(mGiftItemList.gameObject);
			mGiftItemList = null;
		}
		
		// 更新済みギフトをクリア
		if(Mode == GameMain.GiftUIMode.RECEIVE)
		{
			// Mirrors ChangeMode's clearing, so leaving the dialog from RECEIVE or RESCUE also
			// drops that box's marks.
			mGame.ClearModifiedGifts(GameMain.GiftUIMode.RECEIVE);
		}
		else if(Mode == GameMain.GiftUIMode.RESCUE)
		{
			mGame.ClearModifiedGifts(GameMain.GiftUIMode.RESCUE);
		}
	}
	
	// メッセージカードボタンを押した
	public void OnMessageCardPushed(GameObject go)
	{
		// Reached from the footer's return button. It opens the message-card list above the gift
		// list and blocks other input in WAIT until that dialog closes.
		if( GetBusy() )
		{
			return;
		}
		
		if( mState.GetStatus() != STATE.MAIN )
		{
			return;
		}
		// Parented under mFrontPanel so it draws above the list; it is placed at the same y -360
		// as mFrontPanelCenter.
		MessageCardListDialog dialog = Util.CreateGameObject("MessageCardListDialog", mFrontPanel).AddComponent<MessageCardListDialog>();
		mState.Reset(STATE.WAIT, true);
		//受信BOXの場合は、ダイアログを閉じたら、リストを更新しましょう
		dialog.SetClosedCallback((bool needUpdateGiftList) =>
		{
			// The list is rebuilt only when the child reports a change and the receive tab is
			// showing; either way the state returns to MAIN.
			if(needUpdateGiftList && Mode == GameMain.GiftUIMode.RECEIVE)
			{
				ChangeMode(Mode);
			}
			
			mState.Reset(STATE.MAIN, true);
		});
		dialog.transform.localPosition = new Vector3(0,-360,0);
	}

	public override void OnBackKeyPress()
	{
		// The hardware back key goes through the same busy and MAIN checks as the close button.
		OnCancelPushed(null);
	}

	// × ボタンを押した
	public void OnCancelPushed(GameObject go)
	{
		// Closing is refused while busy or in any state other than MAIN, which covers pending
		// sends, open error dialogs and the tutorial.
		if( GetBusy() )
		{
			return;
		}
		
		if( mState.GetStatus() != STATE.MAIN )
		{
			return;
		}

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
		Close();
	}

	// タブを使用する
	private void ActivateTab(GameMain.GiftUIMode mode)
	{
		// The selected tab gets depth base+1 and the other two base-1. The banner and caution rise
		// above the tabs only on RECEIVE, so they are covered on the other tabs.
		switch( mode )
		{
		case GameMain.GiftUIMode.RECEIVE:
			Util.SetImageButtonGpathic(mTabButtonReceive, "31", "31", "31");
			Util.SetImageButtonGpathic(mTabButtonSend, "34", "34", "34");
			Util.SetImageButtonGpathic(mTabButtonRescue, "37", "37", "37");

			// Only RECEIVE raises the banner to base+1 and the caution to base+2.
			mBackground.depth = mBaseDepth + 1;
			mCaution.depth = mBaseDepth + 2;
			mTabButtonReceive.target.depth = mBaseDepth + 1;
			mTabButtonSend.target.depth = mBaseDepth - 1;
			mTabButtonRescue.target.depth = mBaseDepth - 1;
			break;
		case GameMain.GiftUIMode.SEND:
			Util.SetImageButtonGpathic(mTabButtonReceive, "32", "32", "32");
			Util.SetImageButtonGpathic(mTabButtonSend, "33", "33", "33");
			Util.SetImageButtonGpathic(mTabButtonRescue, "37", "37", "37");

			// On SEND and RESCUE both drop to base-1, below the selected tab.
			mBackground.depth = mBaseDepth - 1;
			mCaution.depth = mBaseDepth - 1;
			mTabButtonReceive.target.depth = mBaseDepth - 1;
			mTabButtonSend.target.depth = mBaseDepth + 1;
			mTabButtonRescue.target.depth = mBaseDepth - 1;
			break;
		case GameMain.GiftUIMode.RESCUE:
			Util.SetImageButtonGpathic(mTabButtonReceive, "32", "32", "32");
			Util.SetImageButtonGpathic(mTabButtonSend, "34", "34", "34");
			Util.SetImageButtonGpathic(mTabButtonRescue, "36", "36", "36");

			mBackground.depth = mBaseDepth - 1;
			mCaution.depth = mBaseDepth - 1;
			mTabButtonReceive.target.depth = mBaseDepth - 1;
			mTabButtonSend.target.depth = mBaseDepth - 1;
			mTabButtonRescue.target.depth = mBaseDepth + 1;
			break;
		default:
			break;
		}
	}

	// 受け取るタブを押した
	public void OnReceiveTabPushed()
	{
		if( GetBusy() )
		{
			return;
		}
		
		if( mState.GetStatus() != STATE.MAIN )
		{
			return;
		}

		// Tab switches are ignored until the dialog's jelly motion has finished.
		if(!mJelly.IsMoveFinished())
			return;

		// Pressing the tab that is already active does nothing, so the list is not rebuilt and no
		// sound plays.
		if( Mode != GameMain.GiftUIMode.RECEIVE )
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PUSH, -1, 1f);

			GameMain.GiftUIMode next_mode = GameMain.GiftUIMode.RECEIVE;
			ActivateTab(next_mode);
			ChangeMode(next_mode);
		}
	}
	
	// 渡すタブを押した
	public void OnSendTabPushed()
	{
		if( GetBusy() )
		{
			return;
		}
		
		if( mState.GetStatus() != STATE.MAIN )
		{
			return;
		}

		if(!mJelly.IsMoveFinished())
			return;

		if( Mode != GameMain.GiftUIMode.SEND )
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PUSH, -1, 1f);

			GameMain.GiftUIMode next_mode = GameMain.GiftUIMode.SEND;
			ActivateTab(next_mode);
			ChangeMode(next_mode);
		}
	}

	// 救助要請タブを押した
	public void OnRescueTabPushed()
	{
		if( GetBusy() )
		{
			return;
		}
		
		if( mState.GetStatus() != STATE.MAIN )
		{
			return;
		}

		if(!mJelly.IsMoveFinished())
			return;

		if( Mode != GameMain.GiftUIMode.RESCUE)
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PUSH, -1, 1f);

			GameMain.GiftUIMode next_mode = GameMain.GiftUIMode.RESCUE;
			ActivateTab(next_mode);
			ChangeMode(next_mode);
		}
	}

	// 受け取るボタンを押した
	public void OnReceiveGiftPushed(GameObject go)
	{
		// Applies one tapped gift to the player according to its GiftKind and ItemKind. The
		// remove, reconstruct and reselect flags then decide whether the gift is deleted, shrunk
		// with the list redrawn, or followed by a full rebuild.
		if( GetBusy() )
		{
			return;
		}
		
		// The partner tutorial runs while the state is WAIT, so tutorial mode bypasses the MAIN
		// check.
		if( mState.GetStatus() != STATE.MAIN && !IsTutorial())
		{
			return;
		}

		// go is the pressed button; a press that maps to no row is ignored.
		GiftListItem item = mGiftItemList.FindListItem(go);
		if( item == null )
		{
			return;
		}
		//パートナータッチチュートリアルの時はパートナーのみタッチできるようにする。
		if(IsTutorial())
		{
			// During the tutorial, every gift other than ACCESSORIES kind 2 is ignored, so only
			// the partner can be taken.
			if(item.gift.GiftKind != GiftKind.ACCESSORIES || item.gift.ItemKind != 2)
				return;
		}
		// 成功した場合はリストから取り除く
		bool remove_flag = true;

		// リストを再構成するか
		bool reconstruct_flag = false;

		// 以降のラベル表示を更新するか
		bool reselect_flag = false;

		// SEを鳴らすか
		bool play_se = true;

		// remove_flag starts true. Any branch that keeps the gift sets it false, and a branch that
		// opens a dialog also moves to WAIT and disables the list until that dialog closes.
		switch( item.gift.GiftKind )
		{
		case GiftKind.MC:
			{
				// The quantity goes to the dollar balance and the lifetime secondary-currency
				// total, and it is reported to Marketing as "Gem".
				int cnt = item.gift.Quantity;
				mGame.mPlayer.AddDollar(cnt, false);

				// このユーザーが入手した二次通貨の合計
				mGame.mOptions.TotalSecondaryCurrency += cnt;

				// マーケティング機能にムーン入手を通知
				Marketing.Instance.Give("Gem", cnt);

				//ギフトからの入手記録
				int cumulative_selfpay_amount = 0;
				// The cumulative self-pay amount is always sent as 0 from here; the purchase
				// figures come from the player record.
				ServerCram.GetGem(item.gift.GetKind, 9999, item.gift.CampeignID, 0, cnt, item.gift.EventID
				                  , item.gift.LastEventID, item.gift.CurrentStage, mGame.mPlayer.mPurchaseSegment
				                  , mGame.mPlayer.mPurchaseAmount, mGame.mPlayer.mPurchaseArppu
				                  , mGame.mPlayer.mTotalPurchaseAmount, mGame.mPlayer.mMonthlyPurchaseSegment
				                  , mGame.mPlayer.mMonthlyPurchaseAmount, cumulative_selfpay_amount);
			}
			break;
		case GiftKind.ITEM:
			// ハート
			if( item.gift.ItemKind == 1 )
			{
				// At or above the life cap nothing is added; an error dialog opens, the gift
				// stays, and no receive sound plays.
				if(mGame.mPlayer.LifeCount >= mGame.mPlayer.MaxLifeCount)
				{
					// 上限オーバーしていた
					string title = Localization.Get("Gift_Heart_Recieve_Error_Title");
					string desc = Localization.Get("Gift_Heart_Recieve_Error_Desc");
					play_se = false;
					// A kept gift with reconstruct_flag false is neither saved nor redrawn after
					// the switch.
					remove_flag = false;

					GameObject parent = gameObject.transform.parent.gameObject;
					mConfirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
					mConfirmDialog.Init(title, desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY,true);
					mConfirmDialog.SetClosedCallback(delegate(ConfirmDialog.SELECT_ITEM i)
					                                 {
						EnableList(true);
						mConfirmDialog = null;
						mState.Change(STATE.MAIN);
					});
					mConfirmDialog.SetBaseDepth(mBaseDepth + 70);

					// WAIT plus the disabled list block further presses until the dialog's
					// callback restores the list and MAIN.
					mState.Reset(STATE.WAIT, true);
					EnableList(false);
				}
				else
				{
					// 上限を超えるかチェック
				    if( mGame.mPlayer.LifeCount + item.gift.Quantity > mGame.mPlayer.MaxLifeCount )
				    {
				        // 上限ジャスト
				        int over = mGame.mPlayer.MaxLifeCount - mGame.mPlayer.LifeCount;
				        // Partial take: with life 3, max 5 and quantity 4, over is 2, life becomes
				        // 5 and the gift keeps 2, so it stays and the list is reconstructed to
				        // show the new quantity.
				        mGame.mPlayer.AddLifeCount(over);
				        item.gift.Quantity -= over;

				        // GiftItem が残る
				        remove_flag = false;
						reconstruct_flag = true;
				    }
				    else
				    {
				        // 受け取り OK!
						mGame.mPlayer.AddLifeCount( item.gift.Quantity );
				    }
				}
			}
			// 通常ブースター１〜４、リミテッドブースター２つ＆ブースター４
			// リミテッドブースターの場合は使用可能期間をセット
			else if( item.gift.ItemKind == 2 )
			{
				// ミッションマンションのイベント用ブースターは開催中のみ受け取れる
				if( item.gift.ItemID == 12 )
				{
					// Booster ItemID 12 is granted only while a season event of type
					// MISSIONMANSION runs and Event6SaveData exists.
					bool event_open = GameMain.EventInfo != null;
					bool mission_mansion = false;
					SeasonEventInfo season_event;
					if(event_open && mGame.GetSeasonEvent(out season_event, true) && season_event.eventBaseInfo.EventType == SeasonEventType.MISSIONMANSION)
					{
						mission_mansion = true;
					}
					// If either condition fails, the gift goes to the dialog branch below.
					if(mGame.mPlayer.Event6SaveData != null && event_open && mission_mansion)
					{
						mGame.AddBoosterWithCRAM(item.gift);
					}
					else
					{
						string title_key = "SeasonEvent5_Suport_Error_Title2";
						string desc_key = "SeasonEvent5_Suport_Error_Desc2";
						// Three outcomes: a different event running discards the gift with the
						// Title3/Desc3 message, no event keeps it with Title1/Desc1, and the
						// remaining case keeps it with Title2/Desc2.
						remove_flag = false;
						if(event_open && !mission_mansion)
						{
							// 別のイベント開催中なのでギフトは破棄する
							remove_flag = true;
							reconstruct_flag = true;
							title_key = "SeasonEvent5_Suport_Error_Title3";
							desc_key = "SeasonEvent5_Suport_Error_Desc3";
						}
						else if(!event_open)
						{
							title_key = "SeasonEvent5_Suport_Error_Title1";
							desc_key = "SeasonEvent5_Suport_Error_Desc1";
						}

						GameObject parent = gameObject.transform.parent.gameObject;
						mConfirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
						mConfirmDialog.Init(Localization.Get(title_key), Localization.Get(desc_key), ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
						mConfirmDialog.SetClosedCallback(delegate(ConfirmDialog.SELECT_ITEM i)
						                                 {
							EnableList(true);
							mConfirmDialog = null;
							mState.Change(STATE.MAIN);
						});
						mConfirmDialog.SetBaseDepth(mBaseDepth + 70);

						mState.Reset(STATE.WAIT, true);
						EnableList(false);
					}
				}
				else
				{
					mGame.AddBoosterWithCRAM(item.gift);
				}
			}
			// パートナーリクエスト
			else if( item.gift.ItemKind == 3 )
			{
				// それはソーシャル認証を使う
				item.sendkind = 4;
				// A rescue gift is answered rather than applied. sendkind 4 marks the reply for
				// the network handlers, and the row stays until the reply succeeds.
				mSelectedGiftItem = item;
				mState.Reset(STATE.WAIT,true);

				// どうする？
				BIJSNS sns = SocialManager.Instance[SNS.Facebook];
				// A fresh count lets DoSNS allow exactly one login attempt for this reply.
				mSNSCallCount = 0;					// リトライをリセット
				DoSNS(sns);
				// OnNetwork_SendGiftSuccess removes both the row and the player's gift once the
				// reply is accepted.
				remove_flag = false;				// リストから外さない
			}
			// ランダム
			else if( item.gift.ItemKind == 4 )
			{
			}
			// その他アイテム
			else if( item.gift.ItemKind == 5 )
			{
				// The count is added only when ItemID is a defined OTHERITEM_KIND. The server log
				// below covers ItemIDs 1 and 2, each with its own current ticket total.
				if(System.Enum.IsDefined(typeof(Def.OTHERITEM_KIND), item.gift.ItemID))
				{
					mGame.mPlayer.AddOtherItemNum((Def.OTHERITEM_KIND)item.gift.ItemID, item.gift.Quantity);
				}
				//ギフトからの入手記録
				if(item.gift.ItemID == 1)
				{
					// Sends the SkipTicket total for ItemID 1; the branch below sends ComicTicket
					// for ItemID 2.
					ServerCram.GetItem(item.gift.EventID, item.gift.CurrentStage, (int)item.gift.GiftKind
					                   , item.gift.ItemKind, item.gift.ItemID, item.gift.Quantity
					                   , item.gift.GetKind,mGame.mPlayer.SkipTicket
					                   , mGame.mPlayer.LifeCount );
				}
				else if(item.gift.ItemID == 2)
				{
					ServerCram.GetItem(item.gift.EventID, item.gift.CurrentStage, (int)item.gift.GiftKind
					                   , item.gift.ItemKind, item.gift.ItemID, item.gift.Quantity
					                   , item.gift.GetKind,mGame.mPlayer.ComicTicket
					                   , mGame.mPlayer.LifeCount );
				}
			}
			// ハート最大値ブーストアイテム
			else if (item.gift.ItemKind == 6)
			{
				// ItemID is used as a Unix timestamp and converted to local time as the boost's
				// second argument.
				mGame.mPlayer.BeginMaxHeartUp(item.gift.Quantity, DateTimeUtil.UnixTimeStampToDateTime(item.gift.ItemID).ToLocalTime());
			}
			// ハート無限(アンリミテッドハート・分指定)
			else if(item.gift.ItemKind == 7)
			{
				// 分単位で指定されているので秒に変換して付与
				mGame.mPlayer.GetInfiniteLife(item.gift.Quantity * 60);
			}
			break;
		case GiftKind.ACCESSORIES:
			// アクセサリー
			if( item.gift.ItemKind == 1 )
			{
				// The notice count is set to the total number of accessories after the unlock, and
				// a return to the title is requested.
				mGame.mPlayer.UnlockAccessory( item.gift.ItemID );

				// 未読数を更新
				mGame.mPlayer.UnlockAccessoriesNoticeCount = mGame.mPlayer.Accessories.Count;

				mReturnGameStateTitle = true;
			}
			// 相棒キャラ
			else if( item.gift.ItemKind == 2 )
			{
				mGame.mPlayer.UnlockCompanion(item.gift.ItemID);
				// A partner from a SUPPORT source requests the title return, except for ItemID
				// 212.
				if( item.gift.GiftSource == GiftSource.SUPPORT && item.gift.ItemID != 212)
				{
					mReturnGameStateTitle = true;
				}
			}
			// スキン
			else if( item.gift.ItemKind == 3 )
			{
				mGame.mPlayer.UnlockSkin(item.gift.ItemID);
			}
			// 壁紙
			else if (item.gift.ItemKind == 4)
			{
				mGame.mPlayer.UnlockWallpaper(item.gift.ItemID);
			}
			// マンガ
			else if (item.gift.ItemKind == 6 && item.gift.ItemID > 1000)
			{
				// Comic gifts apply only for ItemIDs above 1000; every non-null panel of that
				// comic is unlocked.
				var komaDatas = ComicDataHelper.ToListForComicID(GameMain.Instance.ComicDatas, item.gift.ItemID, true);
				foreach(var komaData in komaDatas)
				{
					if(komaData != null)
					{
						GameMain.Instance.mPlayer.UnlockComicInfo(item.gift.ItemID, komaData.KomaID, false);
					}
				}
			}
			break;
		case GiftKind.STAGE_OPEN:
			// ひとまずステージ情報を入れてしまう

			int lvl = item.gift.ItemID;

			// 引数チェック
			if (lvl < Constants.FIRST_LEVEL)
			{
				lvl = Constants.FIRST_LEVEL;
			}
			// After both checks, lvl lies in [FIRST_LEVEL, MaxLevel]; for example, 0 becomes
			// FIRST_LEVEL and MaxLevel + 10 becomes MaxLevel.
			if (lvl > mGame.mPlayer.MaxLevel)
			{
				lvl = mGame.mPlayer.MaxLevel;
			}

			// ステージデータ
			for (int i = 1; i <= lvl; i++)
			{
				// Every stage from 1 to lvl is visited, but the new record is added only for
				// stages the player has no data for, so existing scores stay.
				PlayerStageData stageData = null;
				bool exists = mGame.mPlayer.GetStageData(i, out stageData) &&
				              stageData != null;
				PlayerStageData playerStageData = null;
				playerStageData = new PlayerStageData();
				playerStageData.StageNo = i;
				playerStageData.HightScore = 0;
				// Each new record gets the gift's Quantity as its star count and a high score of
				// 0.
				playerStageData.GotStars = item.gift.Quantity;

				if (!exists)
				{
					mGame.mPlayer.AddStageData(playerStageData);
				}

				// ブースタ:ハンマー解禁        : 6面攻略
				// ブースタ:攻撃力 +1          : 16面攻略
				// ブースタ:4つ同時消し        : 16面攻略
				// ブースタ:転送＆鏡           : 181面攻略
				if (i == 6)
				{
					// Each milestone stage marks its fixed tutorial IDs complete, so skipped
					// stages do not leave booster tutorials pending.
					mGame.mPlayer.TutorialComplete(35);
				}
				if (i == 16)
				{
					mGame.mPlayer.TutorialComplete(52);
					mGame.mPlayer.TutorialComplete(53);
				}
				if (i == 181)
				{
					mGame.mPlayer.TutorialComplete(94);
				}
				if (i == 1000)
				{
					// The stage 1000 reward is given only if the stage was missing and tutorial
					// 667 was not yet done; marking 667 afterwards makes it a one-time reward and
					// triggers a list rebuild.
					if(!exists && !mGame.mPlayer.IsTutorialCompleted(667))
					{
						mGame.Stage1000ClearReward();
						reselect_flag = true;
					}
					mGame.mPlayer.TutorialComplete(667);
				}
			    if( i == 1500 )
			    {
			        if(!exists && !mGame.mPlayer.IsTutorialCompleted(866))
					{
						mGame.Stage1500ClearReward();
						reselect_flag = true;
					}
					mGame.mPlayer.TutorialComplete(866);
			    }

				// チュートリアルフラグを全て true に
				for (int t = 0; t < Def.TUTORIAL_START_DATA.Length; t++)
				{
					// Also completes every tutorial whose start stage is i, using the index into
					// TUTORIAL_START_DATA as the tutorial ID.
					if (Def.TUTORIAL_START_DATA[t].stageNumber == i)
					{
						mGame.mPlayer.TutorialComplete(t);
					}
				}
			}

			// プレイヤーデータ
			mGame.mPlayer.CurrentLevel = lvl;
			// The player is placed on the main map at the opened stage.
			mGame.mPlayer.CurrentEventID = 0;
			mGame.mPlayer.PlayableMaxLevel = lvl;
			// Stage map data for lvl decides whether the next stage may be unlocked.
			var mData = GameMain.GetStageMapData(lvl);
			// ステージ数が入手可能最大数なら更新はしない。
			if (lvl != mData.roadBlockLevel && mGame.mPlayer.PlayableMaxLevel <= lvl && mGame.mPlayer.MaxLevel >= (lvl + 1))
			{
				// For example, lvl 50 with MaxLevel 100 and a roadblock level other than 50 gives
				// PlayableMaxLevel 51. At a roadblock level, or at MaxLevel, it stays lvl.
				mGame.mPlayer.PlayableMaxLevel = lvl + 1;
			}
			mGame.mPlayer.OpenNoticeLevel = mGame.mPlayer.PlayableMaxLevel;

			// タイトルへ強制送還
			mReturnGameStateTitle = true;
			break;
		case GiftKind.USER_SUPPORT:
			// 時間認証サポート
			if (item.gift.ItemKind == 1)
			{
				// Quantity is passed to ResetTimeCheaterPenalty, and mResetTimeCheater is raised
				// on the game object along with the title return.
				mGame.mPlayer.ResetTimeCheaterPenalty(item.gift.Quantity);
				mGame.mResetTimeCheater = true;
				mReturnGameStateTitle = true;
			}
			break;
		case GiftKind.ACHIEVEMENT:
			// 期間限定イベントのトロフィー
			if( item.gift.ItemKind == 1 )
			{
				// Only ItemIDs 0 (NORMAL) and 1 (HARD) add trophies; any other ID is removed
				// without effect.
				if(item.gift.ItemID == 0)
				{
					mGame.mPlayer.AddTrialEventAchievementNum(Def.TRIAL_MOUNTAIN_GRADE.NORMAL, item.gift.Quantity);
				}
				else if(item.gift.ItemID == 1)
				{
					mGame.mPlayer.AddTrialEventAchievementNum(Def.TRIAL_MOUNTAIN_GRADE.HARD, item.gift.Quantity);
				}

			}
			// 攻略報酬
			else if( item.gift.ItemKind == 2 )
			{
				 // 期間限定:ステージ攻略数のトロフィーを付与
				PlanetCompleteRewardData galaxy_a_data = null;
                // Runs once per unit of Quantity, raising PlanetCompleteNum by one and adding a
                // part reward each time; a Quantity of 0 skips the loop but still reports below.
                for (int i = 0; i < item.gift.Quantity; ++i)
                {
                    //  ステージ攻略数のカウント
                    mGame.mPlayer.PlanetCompleteNum++;

                    //  部品報酬を追加
                    PlanetCompleteRewardData data = PlanetTourEventDialog.AddGiftCompleateGift(0, 0, 0, 0);
                    if (data != null)
                    {
						// Only rewards of Kind 0 are kept for display, and a later one replaces an
						// earlier one, so at most one part is shown.
						if(data.Kind == 0)
						{
							galaxy_a_data = data;
						}
                    }
                }
				// 各サーバーに送信
				ServerCram.GetItem(0, 0, 8, 2,
								   0, item.gift.Quantity, 2,
								   mGame.mPlayer.PlanetCompleteNum, mGame.mPlayer.LifeCount);

				// When a part is shown, the list rebuilds in the dialog's close callback.
				// Otherwise reselect_flag rebuilds it right away.
				if(galaxy_a_data != null)
				{
					//獲得した部品画像表示
					PartnerShareDialogDialog dialog = Util.CreateGameObject("PartnerShareDialogDialog", gameObject.transform.parent.gameObject).AddComponent<PartnerShareDialogDialog>();
					dialog.Init(galaxy_a_data.ItemID, 400, 0);
					dialog.SetClosedCallback(delegate()
					                         {
						EnableList(true);
						ChangeMode(Mode);
						mState.Change(STATE.MAIN);
					});
					dialog.SetBaseDepth(mBaseDepth + 70);
					mState.Reset(STATE.WAIT, true);
					EnableList(false);
				}
				else
				{
					// With no part to show, the rebuild happens at the end of this method.
					reselect_flag = true;
				}
			}
			break;
		case GiftKind.MEDAL:
			// 上限を超える場合
			if(mGame.mPlayer.Medal + item.gift.Quantity > Constants.HAVE_LIMIT_MEDAL)
			{
				// 上限までの分だけメダルを取得したことにする
				int quantity = Constants.HAVE_LIMIT_MEDAL - mGame.mPlayer.Medal;
				// メダル獲得前の値を保持する
				mGame.SetBeforeGainMedal();
				// Capped path: with limit L, medals M and quantity Q where M+Q > L, only L-M is
				// added and the gift keeps Q-(L-M). For example, L 100, M 95 and Q 10 add 5 and
				// keep 5.
				switch (item.gift.GetKind)
				{
				case 28:
					mGame.mPlayer.AddMedal(quantity, Def.MEDAL_GET_KIND.CHALLENGE);
					break;
				case 16:
				case 33:
					mGame.mPlayer.AddMedal(quantity, Def.MEDAL_GET_KIND.ACHIEVEMENT_STAGE);
					break;
				default:
					mGame.mPlayer.AddMedal(quantity, Def.MEDAL_GET_KIND.SUPPORT);
					break;
				}
				// The remainder stays on the gift, and the list is reconstructed to show it.
				item.gift.Quantity -= quantity;
				remove_flag = false;
				reconstruct_flag = true;
			}
			else
			{
				// メダル獲得前の値を保持する
				mGame.SetBeforeGainMedal();
				// GetKind picks the medal source: 28 is CHALLENGE, 16 and 33 are
				// ACHIEVEMENT_STAGE, and anything else is SUPPORT.
				switch (item.gift.GetKind)
				{
					case 28:
						mGame.mPlayer.AddMedal(item.gift.Quantity, Def.MEDAL_GET_KIND.CHALLENGE);
						break;
					case 16:
					case 33:
						mGame.mPlayer.AddMedal(item.gift.Quantity, Def.MEDAL_GET_KIND.ACHIEVEMENT_STAGE);
						break;
					default:
						mGame.mPlayer.AddMedal(item.gift.Quantity, Def.MEDAL_GET_KIND.SUPPORT);
						break;
				}
			}
			break;
		case GiftKind.CCCOOKIE:
			{
				// 対象イベントの開催中のみ受け取れる
				bool event_open = GameMain.EventInfo != null;
				bool same_event = false;
				SeasonEventInfo season_event;
				if (event_open && mGame.GetSeasonEvent(out season_event, true))
				{
					same_event = season_event.eventBaseInfo.Id == item.gift.ItemID;
				}
				// Cookies are granted only while a season event whose Id equals ItemID is running
				// and Event5SaveData carries the same ID.
				if (mGame.mPlayer.Event5SaveData != null && event_open && same_event && mGame.mPlayer.Event5SaveData.ID == item.gift.ItemID)
				{
					mGame.mPlayer.AddChocoChipCookie(item.gift.Quantity);
					ServerCram.GetCCCookie(mGame.mPlayer.Event5SaveData.LastPlayStageNo, item.gift.ItemID,
					                       3, item.gift.Quantity, mGame.mPlayer.Event5SaveData.CookieNum);
				}
				else
				{
					string title_key = "SeasonEvent5_Suport_Error_Title2";
					string desc_key = "SeasonEvent5_Suport_Error_Desc2";
					// The outcomes match the ItemID 12 booster: a different event discards the
					// gift (Title3), no event keeps it (Title1), and any other mismatch keeps it
					// (Title2).
					remove_flag = false;
					if (event_open && !same_event)
					{
						// 別のイベント開催中なのでギフトは破棄する
						remove_flag = true;
						reconstruct_flag = true;
						title_key = "SeasonEvent5_Suport_Error_Title3";
						desc_key = "SeasonEvent5_Suport_Error_Desc3";
					}
					else if (!event_open)
					{
						title_key = "SeasonEvent5_Suport_Error_Title1";
						desc_key = "SeasonEvent5_Suport_Error_Desc1";
					}

					GameObject parent = gameObject.transform.parent.gameObject;
					mConfirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
					mConfirmDialog.Init(Localization.Get(title_key), Localization.Get(desc_key), ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
					mConfirmDialog.SetClosedCallback(delegate(ConfirmDialog.SELECT_ITEM i)
					                                 {
						EnableList(true);
						mConfirmDialog = null;
						mState.Change(STATE.MAIN);
					});
					mConfirmDialog.SetBaseDepth(mBaseDepth + 70);

					mState.Reset(STATE.WAIT, true);
					EnableList(false);
				}
			}
			break;
		case GiftKind.MESSAGECARD:
			{
				// An unknown card ID leaves cardData null; nothing is shown, but the gift is still
				// removed.
				MessageCardData cardData = mGame.GetMessageCardData(item.gift.ItemID);
				if(cardData != null)
				{
					mGame.mPlayer.MessageCard.ReadMessage(cardData.ID);
					// The story plays above the list in WAIT. When it closes, the state returns to
					// MAIN, the footer is created if missing, and the list is rebuilt if
					// requested.
					MessageCardStoryDemo.Create(mFrontPanelCenter, cardData, mBaseDepth + 70, 
						(needUpdateGiftList) => 
						{
							mState.Change(STATE.MAIN);
							CreateFooter();
							if(needUpdateGiftList)
							{
								ChangeMode(Mode);
							}
						});
					mState.Reset(STATE.WAIT, true);
				}
			}
			break;
		}

		// play_se is false only on the full-heart path.
		if( play_se )
		{
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_RECEIVE_GIFT, -1, 1f);
		}

		if( remove_flag )
		{
			// The gift is removed from the player data and the row from the list before the save,
			// so a completed tutorial gift also ends the tutorial here.
			mGame.mPlayer.RemoveGift( item.gift );
			mGiftItemList.RemoveListItem(item);
			// チュートリアルならここまで
			if(IsTutorial())
			{
				// TutorialFinished switches to TUTORIAL_AFTER_CLOSE, which closes the dialog on a
				// later Update.
				TutorialFinished();
			}
			mGame.Save();
		}
		else if( reconstruct_flag )
		{
			// Reconstruct redraws rows whose gifts were shrunk or changed in place; it is followed
			// by a save.
			mGiftItemList.Reconstruct();
			mGame.Save();
		}

		if( reselect_flag )
		{
			// A full rebuild is used after stage rewards or an achievement gift with no part
			// display, because those can add new gifts.
			ChangeMode(Mode);
		}
	}
	
	// 送るボタンを押した
	public void OnSendGiftPushed(GameObject go)
	{
		// Sends one heart to the friend on the tapped row. The result arrives through
		// Server_OnGiveGift unless the request cannot be started.
		if( GetBusy() )
		{
			return;
		}
		
		if( mState.GetStatus() != STATE.MAIN )
		{
			return;
		}

		GiftListItem item = mGiftItemList.FindListItem(go);
		if( item == null )
		{
			return;
		}

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_RECEIVE_GIFT, -1, 1f);
		item.sendkind = 1;
		mSelectedGiftItem = item;
		// WAIT blocks other input until the network handler returns to MAIN or shows the error
		// dialog.
		mState.Reset(STATE.WAIT,true);

		GiftItem gift = new GiftItem();
		gift.FromID = mGame.mPlayer.UUID;
		gift.FromName = mGame.mOptions.FbName;
		gift.ToID = mSelectedGiftItem.friend.UUID;
		gift.GiftKind = GiftKind.ITEM;
		gift.ItemKind = 1;
		gift.Quantity = 1;

		// A false return means no request went out, so the failure path runs at once and no server
		// event is awaited.
		if(!Server.GiveGift(gift))
		{
			// 開始リクエストが通らなかった
			JALTAROLog.I("Server.GiveGift failed (HEART).");
			OnNetwork_SendGiftFail();
		}
	}

	/// <summary>
	/// Runs from the server event; result 0 is success and any other value is failure. It only
	/// changes the state, so the handlers run in the next Update.
	/// </summary>
	void Server_OnGiveGift(int result)
	{
		if(result == 0)
		{
			mState.Reset(STATE.NETWORK_00_00,true);
		}
		else
		{
			mState.Reset(STATE.NETWORK_00_01,true);
		}
	}

	// リクエスト送信成功時
	void OnNetwork_SendGiftSuccess()
	{
		// Reads mSelectedGiftItem set by the send or rescue path; sendkind 1 is a heart and 4 is a
		// rescue reply.
		GiftListItem item = mSelectedGiftItem;
		int kind = item.sendkind;

		if(kind == 1)
		{
			JALTAROLog.I("Send heart succeed.");
		}
		else if(kind == 4)
		{
			JALTAROLog.I("Send roadblock reply succeed.");
		}
		else
		{
			JALTAROLog.I("Send unknown succeed.");
		}
		mSelectedGiftItem = null;
		// The row goes away for either kind; for kind 4 the player's gift is also deleted below.
		mGiftItemList.RemoveListItem(item);	// リストから削除

		DateTime nowDateTime = DateTime.Now;
		int time = (int)DateTimeUtil.DateTimeToUnixTimeStamp(nowDateTime);
		int type = 1;
		int lastsendtime = 0;
		int level = mGame.mPlayer.CurrentLevel;
		int heartcount = mGame.mPlayer.LifeCount;
		int totalstars = mGame.mPlayer.TotalStarts;
		string uuid;
		string fbid;

		if(kind == 1)
		{
			// 渡したプレーヤーに記録をとる
			if(item.friend != null)
			{
				uuid = item.friend.UUID;
				fbid = item.friend.HiveId;
				// The previous LastHeartSendTime is reported first and then replaced with now, so
				// the log carries the old send time.
				lastsendtime = (int)DateTimeUtil.DateTimeToUnixTimeStamp(item.friend.LastHeartSendTime);
				ServerCram.SendHeart(time, uuid, fbid, type, lastsendtime, level, heartcount, totalstars);

				// アチーブメント フレンドにハート送る
				mGame.AchievementFriendHeart(uuid);

				// 最終送信時刻
				item.friend.LastHeartSendTime = nowDateTime;
			}
			else
			{
				JALTAROLog.W("OnNetwork_SendGiftSuccess not friends.");
			}
		}
		else if(kind == 4)
		{
			if(item.gift != null)
			{
				// リクエスト送信元でアチーブメントを処理し、ギフトを削除する
				uuid = item.gift.FromID;
				fbid = null;
				lastsendtime = 0;
				// The achievement is credited to the original requester's UUID taken from the
				// gift.
				mGame.AchievementFriendRoadblock(uuid);
				mGame.mPlayer.RemoveGift(item.gift);
			}
			else
			{
				JALTAROLog.W("OnNetwork_SendGiftSuccess not gift.");
			}
		}

		// Both the game data and the options are saved, because friend send times and gifts may
		// have changed.
		mGame.Save();
		mGame.SaveOptions();

		// メインへ
		mState.Change(STATE.MAIN);
	}

	// リクエスト送信失敗時
	void OnNetwork_SendGiftFail(bool remove_flag = true)
	{
		// Reports a failed single send: logs by sendkind, drops the selection, optionally removes
		// the row, and shows an error dialog whose text depends on the kind.
		GiftListItem item = mSelectedGiftItem;
		int kind = item.sendkind;

		if(item.sendkind == 1)
		{
			JALTAROLog.W("Send heart failed.");
		}
		else if(item.sendkind == 4)
		{
			JALTAROLog.W("Send roadblock reply failed.");
		}
		else
		{
			JALTAROLog.W("Send unknown failed.");
		}
		mSelectedGiftItem = null;
		// Every call in this class uses the default true, so a failed send also drops the row.
		if( remove_flag )
		{
			//　リクエストしたけど存在しないアカウントだった時
			mGiftItemList.RemoveListItem(item);	// リストから削除
		}
		item = null;
		// The state stays WAIT and the list inactive until OnSendErrorDialogClosed restores both.
		mState.Reset(STATE.WAIT, true);

		EnableList(false);

		GameObject parent = gameObject.transform.parent.gameObject;
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
		string desc;
		if(kind == 1)
		{
			desc = string.Format(Localization.Get("Gift_Heart_Error_Desc"));
		}
		else if(kind == 4)
		{
			desc = string.Format(Localization.Get("Gift_RoadBlock_Error_Desc"));
		}
		else
		{
			desc = string.Format(Localization.Get("Gift_Generic_Error_Desc"));
		}
		mConfirmDialog.Init(Localization.Get("Gift_Error_Title"), desc,
			ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
		// The same close handler also serves the send-to-all failure dialog.
		mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(OnSendErrorDialogClosed));
		mConfirmDialog.SetBaseDepth(mBaseDepth + 70);
	}

	/// <summary>
	/// Undoes the WAIT and the list disabling set when an error dialog opened.
	/// </summary>
	void OnSendErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		EnableList(true);
		mConfirmDialog = null;
		mState.Change(STATE.MAIN);
	}

	// リスト内容の有効・無効を設定
	private void EnableList(bool enabled)
	{
		// Before the first ChangeMode there is no list, and the call does nothing.
		if (mGiftItemList == null)
		{
			return;
		}

		NGUITools.SetActive(mGiftItemList.gameObject, enabled);
	}

	// Loginコール
	private void DoSNS(BIJSNS _sns)
	{
		// One attempt to send a rescue reply. If login is needed, the first call goes through the
		// NETWORK_LOGIN states, which call back in here; a second call that still needs login
		// shows SNSError.
		mSNSCallCount++;

		try
		{
			mState.Reset(STATE.WAIT,true);
			mSNS = _sns;

			if (GameMain.IsSNSNeedLogin(_sns))
			{
				// Trace: the reply path resets the count to 0, the first DoSNS makes it 1 and
				// starts login, and LOGIN01 calls DoSNS again (2). If login is still required
				// then, the error dialog appears instead of a loop.
				if (mSNSCallCount > 1)
				{
					SNSError(_sns);
					return;
				}
				JALTAROLog.W("Logged in firstly: " + _sns);
				mState.Change(STATE.NETWORK_LOGIN00);
			}
			else
			{
				// フレンドID と ギフトID からサーバーに送る物を作る。
				GiftItem gift = new GiftItem();
				gift.FromID = mGame.mPlayer.UUID;
				gift.FromName = mGame.mOptions.FbName;
				// The reply goes back to the requester's FromID as an ITEM kind 4 gift with the
				// same ItemID.
				gift.ToID = mSelectedGiftItem.gift.FromID;
				gift.GiftKind = GiftKind.ITEM;
				gift.ItemKind = 4;
				gift.ItemID = mSelectedGiftItem.gift.ItemID;
				
				if(!Server.GiveGift(gift))
				{
					// 開始リクエストが通らなかった
					JALTAROLog.I("Server.GiveGift failed (ROADBLOCK_RES).");
					OnNetwork_SendGiftFail();
				}
			}
		}
		catch (Exception e)
		{
			// ログイン失敗
			JALTAROLog.W("Login failed by: " + _sns, e);
			// An exception drops back to MAIN without a dialog, and the selected item stays set.
			mState.Change(STATE.MAIN);
		}
	}

	// SNSエラーのダイアログ
	private bool SNSError(BIJSNS _sns)
	{
		// Blocks the dialog in WAIT with the list disabled until the error dialog closes. The
		// message uses the localized name under the key "SNS_" plus the SNS kind.
		mState.Reset(STATE.WAIT, true);

		EnableList(false);

		GameObject parent = gameObject.transform.parent.gameObject;
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
		String desc = string.Format(Localization.Get("SNS_Login_Error_Desc"), Localization.Get("SNS_" + _sns.Kind));
		mConfirmDialog.Init(Localization.Get("SNS_Login_Error_Title"), desc,
			ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
		mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(OnSNSErrorDialogClosed));
		mConfirmDialog.SetBaseDepth(mBaseDepth + 70);
		
		// Every path reaches this return, so the result is always true.
		return true;
	}

	void OnSNSErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		EnableList(true);
		mConfirmDialog = null;
		mState.Change(STATE.MAIN);
	}
	
	
	// ダイアログを閉じた時のコールバックの設定
	public void SetClosedCallback(GiftDialog.OnDialogClosed callback)
	{
		// Replaces any earlier callback; only the last one registered is called on close.
		mCallback = callback;
	}
	
	// ギフトを処理して受け取る
	// NOTE: みんなに送るの「渡す」を押した時はサーバーコールが詰まるので、専用のルーチンを作った。
	private void GetItem(GiftListItem item, ref List<GiftListItem> remove_item_list, ref bool reconstruct_flag)
	{
		// Bulk version of taking a gift. It shows no dialogs and skips the event checks. Rows to
		// delete are added to remove_item_list and reconstruct_flag is raised, so the caller can
		// change the list after it finishes iterating.
		if( item == null )
		{
			return;
		}

		// 成功した場合はリストから取り除く
		bool remove_flag = true;

		// リストを再構成するか
		bool again = false;

		// 以降のラベル表示を更新するか
		bool missionContinueFlg = false;
	
		switch( item.gift.GiftKind )
		{
		case GiftKind.MC:
			{
				int muncnt = item.gift.Quantity;
				mGame.mPlayer.AddDollar(muncnt, false);

				// このユーザーが入手した二次通貨の合計
				mGame.mOptions.TotalSecondaryCurrency += muncnt;

				// マーケティング機能にムーン入手を通知
				Marketing.Instance.Give("Gem", muncnt);

				//ギフトからの入手記録
				int selfpay_segment = mGame.mPlayer.mPurchaseSegment;
				int amount = mGame.mPlayer.mPurchaseAmount;
				int arppu = mGame.mPlayer.mPurchaseArppu;
				int total_amount = mGame.mPlayer.mTotalPurchaseAmount;
				int monthly_segment = mGame.mPlayer.mMonthlyPurchaseSegment;
				int monthly_amounte = mGame.mPlayer.mMonthlyPurchaseAmount;
				int cumulative_selfpay_amount = 0;
				ServerCram.GetGem(item.gift.GetKind, 9999, item.gift.CampeignID, 0, muncnt, item.gift.EventID
				                  , item.gift.LastEventID, item.gift.CurrentStage, selfpay_segment
				                  , amount, arppu, total_amount, monthly_segment, monthly_amounte
				                  , cumulative_selfpay_amount);
			}
			break;
		case GiftKind.ITEM:
			// ハート
			if( item.gift.ItemKind == 1 )
			{
				// 上限を超えるかチェック
				if( mGame.mPlayer.LifeCount + item.gift.Quantity > mGame.mPlayer.MaxLifeCount )
				{
					// 上限ジャスト
					int over = mGame.mPlayer.MaxLifeCount - mGame.mPlayer.LifeCount;
					// Same partial take as the single path: life is filled to the cap, the rest
					// stays on the gift, and the row is redrawn instead of removed.
					mGame.mPlayer.AddLifeCount(over);

					item.gift.Quantity -= over;

					// GiftItem が残る
					remove_flag = false;
					again = true;
				}
				else
				{
					// 受け取り OK!
					mGame.mPlayer.AddLifeCount( item.gift.Quantity );
				}
			}
			// 通常ブースター１〜４、リミテッドブースター２つ＆ブースター４
			// リミテッドブースターの場合は使用可能期間をセット
			else if( item.gift.ItemKind == 2 )
			{
				// Unlike the single path, ItemID 12 boosters are granted here without checking the
				// running event.
				mGame.AddBoosterWithCRAM(item.gift);
			}
			// パートナーリクエスト
			else if( item.gift.ItemKind == 3 )
			{
				// それはソーシャル認証を使う
				item.sendkind = 4;
				mSelectedGiftItem = item;
				mState.Reset(STATE.WAIT,true);

				// どうする？
				BIJSNS sns = SocialManager.Instance[SNS.Facebook];
				mSNSCallCount = 0;					// リトライをリセット
				// In bulk mode a rescue gift still starts the SNS reply flow and stays in the
				// list, so a later one in the same pass replaces mSelectedGiftItem.
				DoSNS(sns);
				remove_flag = false;				// リストから外さない
			}
			// ランダム
			else if( item.gift.ItemKind == 4 )
			{
			}
			// その他アイテム
			else if( item.gift.ItemKind == 5 )
			{
				if(System.Enum.IsDefined(typeof(Def.OTHERITEM_KIND), item.gift.ItemID))
				{
					mGame.mPlayer.AddOtherItemNum((Def.OTHERITEM_KIND)item.gift.ItemID, item.gift.Quantity);
				}
				//ギフトからの入手記録
				if(item.gift.ItemID == 1)
				{
					ServerCram.GetItem(item.gift.EventID, item.gift.CurrentStage, (int)item.gift.GiftKind
					                   , item.gift.ItemKind, item.gift.ItemID, item.gift.Quantity
					                   , item.gift.GetKind,mGame.mPlayer.SkipTicket
					                   , mGame.mPlayer.LifeCount );
				}
				else if(item.gift.ItemID == 2)
				{
					ServerCram.GetItem(item.gift.EventID, item.gift.CurrentStage, (int)item.gift.GiftKind
					                   , item.gift.ItemKind, item.gift.ItemID, item.gift.Quantity
					                   , item.gift.GetKind,mGame.mPlayer.ComicTicket
					                   , mGame.mPlayer.LifeCount );
				}
			}
			// ハート最大値ブーストアイテム
			else if (item.gift.ItemKind == 6)
			{
				mGame.mPlayer.BeginMaxHeartUp(item.gift.Quantity, DateTimeUtil.UnixTimeStampToDateTime(item.gift.ItemID).ToLocalTime());
			}
			// ハート無限(アンリミテッドハート・分指定)
			else if(item.gift.ItemKind == 7)
			{
				// 分単位で指定されているので秒に変換して付与
				mGame.mPlayer.GetInfiniteLife(item.gift.Quantity * 60);
			}
			break;
		case GiftKind.ACCESSORIES:
			// アクセサリー
			if( item.gift.ItemKind == 1 )
			{
				mGame.mPlayer.UnlockAccessory( item.gift.ItemID );
				// 未読数を更新
				mGame.mPlayer.UnlockAccessoriesNoticeCount = mGame.mPlayer.Accessories.Count;
				
				mReturnGameStateTitle = true;
			}
			// 相棒キャラ
			else if( item.gift.ItemKind == 2 )
			{
				// Partner unlocks here never request the title return; only accessories, stage
				// opens and time resets do.
				mGame.mPlayer.UnlockCompanion(item.gift.ItemID);
			}
			// スキン
			else if( item.gift.ItemKind == 3 )
			{
				mGame.mPlayer.UnlockSkin(item.gift.ItemID);
			}
			// 壁紙
			else if (item.gift.ItemKind == 4)
			{
				mGame.mPlayer.UnlockWallpaper(item.gift.ItemID);
			}
			break;
		case GiftKind.STAGE_OPEN:
			// ひとまずステージ情報を入れてしまう
			
			int lvl = item.gift.ItemID;
			
			// 引数チェック
			if( lvl < Constants.FIRST_LEVEL )
			{
				lvl = Constants.FIRST_LEVEL;
			}
			if( lvl > mGame.mPlayer.MaxLevel )
			{
				lvl = mGame.mPlayer.MaxLevel;
			}
			
			// ステージデータ
			for( int i = 1; i <= lvl; i++ )
			{
				PlayerStageData stageData		= null;
				bool exists						= mGame.mPlayer.GetStageData(i, out stageData) && stageData != null;
				PlayerStageData playerStageData = null;
				playerStageData					= new PlayerStageData();
				playerStageData.StageNo			= i;
				playerStageData.HightScore		= 0;
				playerStageData.GotStars		= item.gift.Quantity;
				// AddStageData is called for every stage up to lvl, including stages the player
				// already has.
				mGame.mPlayer.AddStageData( playerStageData );

				// ブースタ:ハンマー解禁        : 6面攻略
				// ブースタ:攻撃力 +1          : 16面攻略
				// ブースタ:4つ同時消し        : 16面攻略
				// ブースタ:転送＆鏡           : 181面攻略
				if( i == 6 )
				{
					mGame.mPlayer.TutorialComplete( 35 );
				}
				if ( i == 16 )
				{
					mGame.mPlayer.TutorialComplete( 52 );
					mGame.mPlayer.TutorialComplete( 53 );
				}
				if (i == 181)
				{
					mGame.mPlayer.TutorialComplete(94);
				}
				if (i == 1000)
				{
					// A first-time stage 1000 or 1500 reward makes the list rebuild once this gift
					// is handled.
					if(!exists && !mGame.mPlayer.IsTutorialCompleted(667))
					{
						missionContinueFlg = true;
						mGame.Stage1000ClearReward();
					}
					mGame.mPlayer.TutorialComplete(667);
				}
			    if( i == 1500 )
			    {
			        if(!exists && !mGame.mPlayer.IsTutorialCompleted(866))
					{
						missionContinueFlg = true;
						mGame.Stage1500ClearReward();
					}
					mGame.mPlayer.TutorialComplete(866);
			    }

				// チュートリアルフラグを全て true に
				for( int t = 0; t < Def.TUTORIAL_START_DATA.Length; t++ )
				{
					if( Def.TUTORIAL_START_DATA[ t ].stageNumber == i )
					{
						mGame.mPlayer.TutorialComplete( t );
					}
				}
			}
			
			// プレイヤーデータ
			mGame.mPlayer.CurrentLevel = lvl;
			mGame.mPlayer.CurrentEventID = 0;
			mGame.mPlayer.PlayableMaxLevel = lvl;
			var mData = GameMain.GetStageMapData(lvl);
			// ステージ数が入手可能最大数なら更新はしない。
			if(lvl != mData.roadBlockLevel
			&& mGame.mPlayer.PlayableMaxLevel <= lvl 
			&& mGame.mPlayer.MaxLevel >= (lvl+1))
			{
				mGame.mPlayer.PlayableMaxLevel = lvl + 1;
			}
			mGame.mPlayer.OpenNoticeLevel = mGame.mPlayer.PlayableMaxLevel;
			
			// タイトルへ強制送還
			mReturnGameStateTitle = true;
		
			break;
		case GiftKind.USER_SUPPORT:
			// 時間認証サポート
			if (item.gift.ItemKind == 1)
			{
				mGame.mPlayer.ResetTimeCheaterPenalty(item.gift.Quantity);
				mGame.mResetTimeCheater = true;
				mReturnGameStateTitle = true;
			}
			break;
		case GiftKind.ACHIEVEMENT:
			// 期間限定イベントのトロフィー
			if( item.gift.ItemKind == 1 )
			{
				if(item.gift.ItemID == 0)
				{
					mGame.mPlayer.AddTrialEventAchievementNum(Def.TRIAL_MOUNTAIN_GRADE.NORMAL, item.gift.Quantity);
				}
				else if(item.gift.ItemID == 1)
				{
					mGame.mPlayer.AddTrialEventAchievementNum(Def.TRIAL_MOUNTAIN_GRADE.HARD, item.gift.Quantity);
				}
				
			}
			// 攻略報酬
			else if( item.gift.ItemKind == 2 )
			{
				// 期間限定:ステージ攻略数のカウント
				mGame.mPlayer.PlanetCompleteNum += item.gift.Quantity;
			}
			break;
		case GiftKind.MEDAL:
			// メダル獲得前の値を保持する
			mGame.SetBeforeGainMedal();
			// Medals are added in full as SUPPORT, without the holding limit or the GetKind
			// mapping used by the single path.
			mGame.mPlayer.AddMedal(item.gift.Quantity, Def.MEDAL_GET_KIND.SUPPORT);
			break;
		case GiftKind.CCCOOKIE:
			// Cookies are added only when Event5SaveData matches ItemID. Otherwise nothing is
			// granted, and since remove_flag stays true the gift is still queued for removal.
			if (mGame.mPlayer.Event5SaveData != null && mGame.mPlayer.Event5SaveData.ID == item.gift.ItemID)
			{
				mGame.mPlayer.AddChocoChipCookie(item.gift.Quantity);
				ServerCram.GetCCCookie(mGame.mPlayer.Event5SaveData.LastPlayStageNo, item.gift.ItemID,
				                       3, item.gift.Quantity, mGame.mPlayer.Event5SaveData.CookieNum);
			}
			break;
		}
		
		// リスト構造を変化させる
		if( remove_flag )
		{
			// Removal is deferred so the caller can delete rows after its loop over the list has
			// ended.
			remove_item_list.Add( item );
		}
		else if( again && !reconstruct_flag )
		{
			// reconstruct_flag is shared across the pass; once one gift sets it, it stays true.
			reconstruct_flag = true;
		}
		
		// 以降のラベル表示を更新するか
		if( missionContinueFlg )
		{
			// A rebuild triggered by a stage reward runs in the middle of the caller's pass.
			ChangeMode(Mode);
		}
	}
	
	// ハートを全員に送る
	private void SendHeartAll()
	{
		// Sends one heart to every listed friend in one request. The rows are saved in
		// mGiftAllItem so the result handlers know which ones to drop.
		mState.Reset(STATE.WAIT,true);
		
		GiftItem gift = new GiftItem();
		gift.FromID = mGame.mPlayer.UUID;
		gift.FromName = mGame.mOptions.FbName;
		gift.GiftKind = GiftKind.ITEM;
		gift.ItemKind = 1;
		gift.Quantity = 1;
		
		// アイテムをコピーします。SendHeartを送れる人の一覧です（フレンド以外も含む）
		mGiftAllItem = new List<GiftListItem>();
		
		// 送信リストの初期化
		mSelectedGiftItem = new GiftListItem();
		// A synthetic selected item with sendkind 1 and the outgoing gift stands for the whole
		// batch; the success handler clears it.
		mSelectedGiftItem.sendkind = 1;
		mSelectedGiftItem.gift= gift;
		
		List<string> hiveidlist = new List<string>();
		// Every row on the send tab has a friend, so each row contributes its friend's UUID to the
		// recipient list.
		foreach( GiftListItem item in mGiftItemList.items )
		{
			// SendHeartを送れる人の一覧です（フレンド以外も含む）
			hiveidlist.Add( item.friend.UUID );
			item.sendkind = 1;
			mGiftAllItem.Add(item);
		}
		
		// If the request cannot start, the failure handler runs at once; otherwise the bulk button
		// is disabled while the result is pending.
		if(!Server.GiveGiftAll(gift, hiveidlist))
		{
			// 開始リクエストが通らなかった
			JALTAROLog.I("Server.GiveGiftAll failed (HEART).");
			OnNetwork_SendGiftAllFail();
		}
		else
		{
			if(mBulkButton != null)
			{
				// On this path the button remains disabled after the result, until ChangeMode sets
				// it again.
				mBulkButton.GetComponent<JellyImageButton>().SetButtonEnable(false);
			}
		}
	}

	public void OnAllButtonPushed(GameObject go)
	{
		// Guarded by busy, by MAIN and by the button's own enabled flag, which SendHeartAll and
		// ChangeMode control.
		if (GetBusy())
		{
			return;
		}

		if( mState.GetStatus() != STATE.MAIN )
		{
			return;
		}
		JellyImageButton button = go.GetComponent<JellyImageButton>();
		// go is the bulk button itself; a disabled button press is ignored before any sound plays.
		if(!button.IsEnable())
		{
			return;
		}

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_RECEIVE_GIFT, -1, 1f);

		// SEND starts a server batch. RECEIVE and RESCUE apply every row locally through GetItem.
		switch (this.Mode)
		{
		case GameMain.GiftUIMode.SEND:
			SendHeartAll();
			break;
		case GameMain.GiftUIMode.RECEIVE:		// ハートをまとめて受け取る
		case GameMain.GiftUIMode.RESCUE:		// 救助要請をまとめて受け取る
			// ループで回しながら消去するとエラーになることがある（ExitGames.Client.GpBinaryV16.GpBinaryReader のキャストエラーなど）
			//ので一旦リストに格納しておいて、後で削除を行います
			{
				List<GiftListItem> remove_item_list = new List<GiftListItem>();
				bool reconstruct_flag = false;

				// Each row is handled in list order. Rows that need deleting are only collected
				// here and removed in the next loop.
				foreach(GiftListItem item in mGiftItemList.items)
				{
					GetItem(item, ref remove_item_list, ref reconstruct_flag);
				}
				
				foreach(GiftListItem item in remove_item_list)
				{
					mGame.mPlayer.RemoveGift(item.gift);
					mGiftItemList.RemoveListItem(item);
				}
				
				if(reconstruct_flag)
				{
					mGiftItemList.Reconstruct();
				}
				
				// A save happens only if at least one gift was removed or changed.
				if(remove_item_list.Count > 0 || reconstruct_flag)
				{
					mGame.Save();
				}
			}
			break;
		}
	}

	// ギフト送信通信結果
	void Server_OnGiveGiftAll(int result, int count)
	{
		// Server event for the batch; result 0 is success and anything else failure. The count
		// argument is not used.
		if(result == 0)
		{
			mState.Reset(STATE.NETWORK_00_02,true);
		}
		else
		{
			mState.Reset(STATE.NETWORK_00_03,true);
		}
	}
	
	// リクエスト送信成功時
	void OnNetwork_SendGiftAllSuccess()
	{
		JALTAROLog.I("Send heart all succeed.");

		mSelectedGiftItem = null;
		// All rows that were in the batch are removed, whether or not a friend was attached.
		foreach( GiftListItem _item in mGiftAllItem )
		{
			mGiftItemList.RemoveListItem(_item);	// リストから削除
		}
		
		DateTime nowDateTime = DateTime.Now;
		int time = (int)DateTimeUtil.DateTimeToUnixTimeStamp(nowDateTime);
		int type = 1;
		int lastsendtime = 0;
		int level = mGame.mPlayer.CurrentLevel;
		int heartcount = mGame.mPlayer.LifeCount;
		int totalstars = mGame.mPlayer.TotalStarts;
		string uuid;
		string fbid;
		
		// 渡したプレーヤーに記録をとる
		foreach(GiftListItem _item in mGiftAllItem)
		{
			if(_item.friend != null)
			{
				uuid = _item.friend.UUID;
				fbid = _item.friend.HiveId;
				// As in the single send, each friend's old send time is logged before it is
				// updated to now.
				lastsendtime = (int)DateTimeUtil.DateTimeToUnixTimeStamp(_item.friend.LastHeartSendTime);
				ServerCram.SendHeart(time, uuid, fbid, type, lastsendtime, level, heartcount, totalstars);
				// アチーブメント フレンドにハート送る
				mGame.AchievementFriendHeart(uuid);
				// 最終送信時刻
				_item.friend.LastHeartSendTime = nowDateTime;
			}
			else
			{
				JALTAROLog.W("OnNetwork_SendGiftAllSuccess not friends.");
			}
		}

		// Clearing the batch list after use lets the failure handler skip removal when it is
		// already null.
		mGiftAllItem = null;
	
		mGame.Save();
		mGame.SaveOptions();
		// メインへ
		mState.Change(STATE.MAIN);
	}
	
	// リクエスト送信失敗時
	void OnNetwork_SendGiftAllFail()
	{
		JALTAROLog.W("Send heart all failed.");
		//待っている間にギフトの整理を済ませていた
		if(mGiftAllItem != null)
		{
			// On failure, the batch rows are still removed from the list, then the heart error
			// dialog is shown.
			foreach( GiftListItem _item in mGiftAllItem )
			{
				mGiftItemList.RemoveListItem(_item);	// リストから削除
			}
		}
		
		mGiftAllItem = null;
		// WAIT and the disabled list last until OnSendErrorDialogClosed returns to MAIN.
		mState.Reset(STATE.WAIT, true);
		EnableList(false);
		
		GameObject parent = gameObject.transform.parent.gameObject;
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
		string desc = string.Format(Localization.Get("Gift_Heart_Error_Desc"));
		
		mConfirmDialog.Init(Localization.Get("Gift_Error_Title"), desc,
			ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
		mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(OnSendErrorDialogClosed));
		mConfirmDialog.SetBaseDepth(mBaseDepth + 70);
	}
	
	
	public void SetPartnerTutorial(Def.TUTORIAL_INDEX index)
	{
		// Must be called before INIT2 runs, because INIT2 checks IsTutorial to choose between the
		// tutorial and MAIN.
		mPartnerTutorial = index;
	}
	
	bool IsTutorial()
	{
		// Any index other than NONE puts the receive handler in tutorial mode.
		return (mPartnerTutorial != Def.TUTORIAL_INDEX.NONE);
	}
	
	IEnumerator TutorialStart()
	{
		// The state goes to WAIT before the first yield, which keeps INIT2 from starting the
		// coroutine again.
		mState.Reset(STATE.WAIT, true);
		// Waits one frame at a time until the list reports initilized; that list is created by
		// ChangeMode in OnOpenFinished.
		while(!mGiftItemList.initilized)
		{
			yield return null;
		}
		mGame.mTutorial.TutorialStart(mPartnerTutorial);
		
		// The arrow is added only if the list finds a partner receive button; otherwise the
		// tutorial starts without an arrow.
		GameObject target = mGiftItemList.FindPartnerReciveButton();
		if(target != null)
			mGame.mTutorial.SetTutorialArrow(target.transform.parent.gameObject, target, true);
	}
	
	public void TutorialFinished()
	{
		// Marks the partner tutorial complete before leaving; OnReceiveGiftPushed calls this after
		// removing the gift and before saving.
		mGame.mTutorial.TutorialComplete(mPartnerTutorial);
		
		// Update then plays the cancel sound and closes the dialog, which ends the session the
		// tutorial opened.
		mState.Change(STATE.TUTORIAL_AFTER_CLOSE);
	}

}
