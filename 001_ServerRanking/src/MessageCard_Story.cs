/*
 * Plays a message card's story demo. If the player tapped the card's link during the demo, it
 * opens that link afterwards and may grant the card's reward. Create attaches the component and
 * stores the card data, depth and callback. Start then uses these to set up a
 * MessageCardStoryDemoManager and play the CARD_### story. The demo's end callback restarts menu
 * music and starts EndStory. EndStory shows a medal, gift or error dialog, waits for it to close,
 * reports through the callback whether a gift-box item was added, and destroys the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MessageCardStoryDemoAtlasInfo {
    /// <summary>
    /// Integer lookup keyed by COMMON and by story names in the CARD_### form that Start builds.
    /// </summary>
    public static Dictionary<string , int> Atlas = new Dictionary<string, int> { 
        { "COMMON" , 0},
        { "CARD_000" , 1},
        { "CARD_001" , 1},
        { "CARD_099" , 1},
    };
}

public class MessageCardStoryDemo : MonoBehaviour
{
	/** 表示するデータ */
	private MessageCardData messageData;
	/** 基本Depth */
	private int depth;
	/** 再生終了後の追従処理 */
	Action<bool> callback;
	/** 生成 */
	public static MessageCardStoryDemo Create(GameObject parent, MessageCardData data,  int depth, Action<bool> callback)
	{
		// The fields are set right after AddComponent. Unity calls Start later, before the first
		// Update, so Start sees them.
		MessageCardStoryDemo instance = Util.CreateGameObject("MessageCardStoryDemo", parent).AddComponent<MessageCardStoryDemo>();
		instance.messageData = data;
		instance.depth = depth;
		instance.callback = callback;
		return instance;
	}

	public void Start()
	{
		UIFont _font_common = SDGraphics.LoadFont();

		// Localization.cs用のダミー
		UILabel label = Util.CreateLabel("DummyTitle", base.gameObject, _font_common);
		Util.SetLabelInfo(label, string.Empty, 0, new Vector3(0, -650), 38, 0, 0, UIWidget.Pivot.Center);
		Util.SetLabelText(label, Localization.Get("MessageCard_RewardTitle"));
		// Both labels are disabled so they never draw.
		label.enabled = false;
		
		label = Util.CreateLabel("DummyDesc", base.gameObject, _font_common);
		Util.SetLabelInfo(label, Localization.Get("MessageCard_RewardDesc"), 0, new Vector3(0, -650), 28, 0, 0, UIWidget.Pivot.Center);
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		label.SetDimensions(420,56);
		label.enabled = false;

		MessageCardStoryDemoManager demoManager = Util.CreateGameObject("DemoManager", base.gameObject).AddComponent<MessageCardStoryDemoManager>();
		// D3 pads to three digits: StoryID 7 gives CARD_007 and the file
		// Data/MessageCardStory/CARD_007.bin, while 1234 stays CARD_1234.
		string storyName = string.Format("CARD_{0:D3}", messageData.StoryID);
		demoManager.SetBaseDepth(this.depth);
		demoManager.SetParentObject(base.gameObject);
		demoManager.SetSkipEnable(true);
		demoManager.SetMessageCardData(messageData);
		// Demo終了後にLinkを開くと　Tap長押しのイベントが起きてしまうので。
		bool taplink = false;
        // The lambda writes the local taplink. The end callback reads it when the demo finishes,
        // so a link push at any point during the demo counts.
        demoManager.SetLinkPushedCallback((key)=>{
            taplink = true;
        });
        // 背景テクスチャなど
        demoManager.SetEventAtlas(SDGraphics.LoadImage(Res.IMAGE.MAPHUD));
        // 音を一旦止める
        SingletonMonoBehaviour<GameMain>.Instance.Sound.StopMusic(0);
		// デモを再生
		demoManager.ChangeStoryDemo("Data/MessageCardStory/" + storyName + ".bin", storyName, delegate(string key){
            // bgmを再生しておく
            SingletonMonoBehaviour<GameMain>.Instance.Sound.PlayMusic(Res.SOUND_INDEX.BGM_MENU , 0);
			StartCoroutine(EndStory(taplink));
		});
	}

	private System.Collections.IEnumerator EndStory(bool taplink)
	{
		bool needUpdateGiftList = false;

		// A coroutine runs synchronously up to its first yield, so this wait lets the demo's end
		// callback return before anything else happens.
		yield return null;

		if( taplink )
		{
			// 解放処理
			yield return null;
			// リンクへ飛ぶ
            string url = SingletonMonoBehaviour<GameMain>.Instance.GetMessageCardURL(this.messageData.ID);
			if (!string.IsNullOrEmpty(url))
			{
				Application.OpenURL (url);
				yield return null;
                // The reward is given only when the player record allows it for this card id and
                // the card's kind is not NONE.
                if ( SingletonMonoBehaviour<GameMain>.Instance.mPlayer.MessageCard.CanGetReward(messageData.ID) && this.messageData.Kind != (int)GiftKind.NONE)
				{
                    if(messageData.Kind == (int)GiftKind.MEDAL)
                    {
						// SetBeforeGainMedal is called before AddMedal. The dialog then receives
						// mBeforeGainMedal together with the new mPlayer.Medal. The card is marked
						// received and saved before the dialog opens.
						SingletonMonoBehaviour<GameMain>.Instance.SetBeforeGainMedal();									
						SingletonMonoBehaviour<GameMain>.Instance.mPlayer.AddMedal(messageData.Amount, Def.MEDAL_GET_KIND.MESSAGECARD);
	                    SingletonMonoBehaviour<GameMain>.Instance.mPlayer.MessageCard.RecivedGift(messageData.ID);
	                    SingletonMonoBehaviour<GameMain>.Instance.Save();

						MedalGainDialog dialog = Util.CreateGameObject("MedalGain", gameObject).AddComponent<MedalGainDialog>();
						bool gainMedalDialogClose = false;
						dialog.Init(
							(item)=>
							{
								gainMedalDialogClose = true;
							},
							MedalGainDialog.GainType.MessageCard,
							SingletonMonoBehaviour<GameMain>.Instance.mBeforeGainMedal,
							messageData.Amount,
							0,
							SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Medal,
							0);
						// Depth + 10 keeps the dialog above the demo, which is drawn from the base
						// depth.
						dialog.SetBaseDepth(depth + 10);
						
						// Runs after dialog.Init has already read mBeforeGainMedal.
						SingletonMonoBehaviour<GameMain>.Instance.AddBeforeGainMedal(messageData.Amount);
						while( !gainMedalDialogClose )
						{
							yield return null;
						}
                    }
                    else
                    {
	                    // ギフトボックスにアイテムを追加
	                    GiftItem gift = new GiftItem(); // DefaultMenu.cs StartWithCollabo メソッドを参考に作成
	                    gift.GiftKind = (GiftKind)messageData.Kind;
	                    gift.ItemKind = messageData.SubKind;
	                    gift.ItemID = messageData.ItemID;
	                    gift.Quantity = messageData.Amount;
	                    gift.FromName = Localization.Get("MessageCard_RewarMessage");
	                    SingletonMonoBehaviour<GameMain>.Instance.AddGiftLocal(gift, Def.ITEM_GET_KIND.MESSAGECARD);
	                    SingletonMonoBehaviour<GameMain>.Instance.mPlayer.MessageCard.RecivedGift(messageData.ID);
	                    SingletonMonoBehaviour<GameMain>.Instance.Save();
	                    // Only this branch sets the flag, so a gift list refresh is requested only
	                    // after an item was added locally, never after medals.
	                    needUpdateGiftList = true;
	                    
	                    // お知らせする
	                    var giftList = new List<GiftItem>();
	                    giftList.Add(gift);
	                    bool waitDialog = false;
	                    // seasonEvent3だけど、内容が同じなので流用
	                    SeasonEventCelebrateDialog dialog = Util.CreateGameObject("SeasonEvent3CelebrateDialog",base.gameObject).AddComponent<SeasonEventCelebrateDialog>();
	                    dialog.Init(giftList, Localization.Get("MessageCard_RewardTitle"), Localization.Get("MessageCard_RewardDesc"),null);
	                    dialog.SetClosedCallback(()=>{
	                        waitDialog = true;
	                    });
	                    dialog.SetBaseDepth(this.depth + 10);
	                    // 終わるまで待つ
	                    yield return new WaitUntil(()=>{return waitDialog;});
                    }
				}
			}
			else
			{
				// Reached when no URL exists for the card. An error dialog is shown and no reward
				// is given.
				bool waitDialog = false;
				ConfirmDialog dialog = Util.CreateGameObject("ErrorDialog",base.gameObject).AddComponent<ConfirmDialog>();
				dialog.Init(Localization.Get("MessageCard_RewardErrorTitle"), Localization.Get("MessageCard_RewardErrorMessage"),
				            ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
				dialog.SetOffsetMessageY(-10);
                dialog.SetClosedCallback((ConfirmDialog.SELECT_ITEM a)=>{
                    waitDialog = true;
                });
                dialog.SetBaseDepth(this.depth + 10);
                // 終わるまで待つ
                yield return new WaitUntil(()=>{return waitDialog;});
			}
		}

		// セットアップ側で リストから消す　isRead
		yield return null;

		// ↑終わってから削除
		if(callback != null)
		{
			// needUpdateGiftList stays false when no link was tapped, the URL was missing, the
			// reward was not claimable, or the reward was medals.
			callback(needUpdateGiftList);
		}
		
		// Destroying this object also removes the demo manager and the dialogs that were created
		// with it as parent.
		Destroy (gameObject);
		yield break;
	}
}
