/*
 * Shows a modal confirmation for exchanging medals for one medal store prize and passes the
 * player's choice to a callback. Init stores the title, prize tag, prize entry and callback, and
 * must run before BuildDialog, which reads all of them to build the layout: a dimming filter, an
 * inner frame, a prize panel chosen by tag, the player's medal count, an exchange button showing
 * the price, and a cancel button. The exchange and cancel handlers record the choice in
 * mSelectItem and start closing. OnCloseFinished then passes that choice to the callback and
 * destroys the dialog object. When the network is unreachable, the exchange handler opens an error
 * dialog instead and leaves this dialog open.
 */
using UnityEngine;
using System;

public class MedalExchangeDialog : DialogBase
{
    //メダル交換の選択
    public enum SELECT_ITEM
    {
        POSITIVE,
        NEGATIVE,
        /// <summary>
        /// EXCHANGE shares POSITIVE's value, so a callback that compares against either name
        /// matches the exchange button.
        /// </summary>
        EXCHANGE = POSITIVE
    }

    /// <summary>
    /// Holds the result handed to the close callback; as an enum field it starts at POSITIVE (value
    /// 0) until a button handler assigns it.
    /// </summary>
    private SELECT_ITEM mSelectItem;
	private Def.MEDAL_STORE_PRIZE_TAG mTag;
	private Action<SELECT_ITEM> mClosedEvent;
	private string mTitle;
	private PrizeListItem mExcahngeItem;

	public MedalExchangeDialog ()
	{

	}
	//Update
	public override void Update()
    {
        //Updateを基底クラスのDialogBaseに処理させる
        base.Update();

        if(GetBusy()){}

        return;
    }

    //ダイアログ作成
    public override void BuildDialog(){

		JALTAROImage atlas_parent = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage atlas_anm = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
		UIFont font = SDGraphics.LoadFont();
        
		Color color = new Color(0.23137255f,0.2f,0.16078432f);

		// The frame takes mTitle, so Init must have run before this call.
		InitDialogFrame(DIALOG_SIZE.LARGE, DIALOG_STYLE.TITLED, mTitle,0f,"61");
		
		float positive_y = -495f;

		JALTAROImage atlasf = SDGraphics.LoadImage(Res.IMAGE.FADE);
		// A 3000 by 3000 black sprite at 35% alpha darkens everything behind the dialog, and its
		// collider catches touches so that widgets underneath cannot be pressed.
		UISprite filter = Util.CreateSprite ("Filter", this.gameObject, atlasf);
		Util.SetSpriteInfo (filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
		filter.type = UISprite.Type.Sliced;
		filter.SetDimensions(3000,3000);
		filter.color = new Color(0f,0f,0f,0.35f);
		NGUITools.AddWidgetCollider(filter.gameObject);

		//中背景画像
		UISprite inner_frame = Util.CreateSprite ("innerFrame", this.gameObject, atlas_anm);
		// The frame is pivoted at its top edge and moved 60 units down, so the prize widgets
		// parented to it use negative y offsets measured from that edge.
		Util.SetSpriteInfo (inner_frame, "84", mBaseDepth+3, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Top);
		inner_frame.SetDimensions(515,280);
		inner_frame.gameObject.transform.localPosition = new Vector3(0, -60, 0);
		inner_frame.type = UIBasicSprite.Type.Sliced;

		// Both strings start empty, so a prize with no expiry and no purchase history gets a time
		// label with empty text.
		string remain_time = string.Empty;
		string num = string.Empty;
		bool redtext = false;
		//期限
		if (mExcahngeItem.expired != null)
		{
			// The largest whole unit of the remaining span is chosen. For example, 3 days 5 hours
			// shows Days 3 in the normal color, 2 hours 30 minutes shows Hours 2 in red, and 45
			// seconds shows 0 minutes in red. An expiry already past falls to the final branch,
			// which also shows 0 minutes.
			var range = mExcahngeItem.expired.Value - DateTime.Now;

			if (range.Days >= 1) 
			{
				remain_time = Util.MakeLText ("Prize_Remaining", range.Days);
			}
			else if (range.Hours >= 1) 
			{
				remain_time = Util.MakeLText ("Prize_RemainingHours", range.Hours);
				redtext = true;
			} 
			else if (range.Minutes >= 1 || range.Seconds >= 1) 
			{
				redtext = true;
				remain_time = Util.MakeLText ("Prize_RemainingMinutes", range.Minutes);
			} 
			else 
			{
				redtext = true;
				remain_time = Util.MakeLText ("Prize_RemainingMinutes", 0);
			}
		}

		//残り個数
		if (mExcahngeItem.prizeData.RemainNum > 1) {
            // Only prizes with RemainNum above one look up the purchase history. The count shown
            // is RemainNum minus BuyNum, so 5 units with 2 bought shows 3. With no history, no
            // count is added.
            PrizeHistory histroy = mGame.mPlayer.MedalStoreSaveData.GetPrizeHistory (mTag, mExcahngeItem.prizeData.PrizeCode);
			if(histroy !=null)
			{
				if(!string.IsNullOrEmpty(remain_time))
				{
					// The separator is added only when a time text exists, so the combined text
					// reads as time / count.
					num += " / ";
				}
				num += Util.MakeLText ("Prize_RemainingNum", mExcahngeItem.prizeData.RemainNum - histroy.BuyNum);
			}
		}

		//赤条件設定
		if (redtext) 
		{
			// The NGUI color markup wraps the time text in red and the count in a brown tone; each
			// [-] ends the color begun before it.
			remain_time = "[ff0000]"+remain_time+"[-]";
			if(!string.IsNullOrEmpty(num))
			{
				remain_time = remain_time + "[421b01]" + num + "[-]";
			}
		}

		string gift_name = string.Empty;
		string spriteName = "0";
		Res.IMAGE atrasName;
		
		// Fills the display name, sprite name and atlas for the prize's gift; each tag's panel
		// below uses these outputs differently.
		mGame.Gift.GetItemName (mExcahngeItem.gift.Kind,mExcahngeItem.gift.ItemKind, mExcahngeItem.gift.ItemID, mExcahngeItem.gift.Quantity , out gift_name , out spriteName , out atrasName );
       
		switch (mTag) 
		{
			case Def.MEDAL_STORE_PRIZE_TAG.COMPANION :
			{
				UILabel partnerName = Util.CreateLabel ("PartnerName",inner_frame.gameObject,font);
                Util.SetLabelInfo(partnerName, gift_name, mBaseDepth + 4, new Vector3(0f, -50f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
				DialogBase.SetDialogLabelEffect(partnerName);
				partnerName.color = color;

				// Companion faces use an atlas picked from the gift's item ID rather than the
				// atlas returned by GetItemName.
				JALTAROImage atras = SDGraphics.LoadImage (Res.GetCompanionAtrasType (mExcahngeItem.gift.ItemID));
				UISprite face = Util.CreateSprite ("Face", inner_frame.gameObject, atras);
				Util.SetSpriteInfo (face, spriteName, mBaseDepth + 4, new Vector3 (0f, -145f, 0f), new Vector3(1.2f,1.2f,1f), false);

				UILabel time_limit = Util.CreateLabel("TimeLimit", inner_frame.gameObject , font);
				Util.SetLabelInfo(time_limit, remain_time , mBaseDepth + 4, new Vector3(0, -240, 0) , 20 , 0 , 0,UIWidget.Pivot.Center);
				DialogBase.SetDialogLabelEffect(time_limit);
				if (redtext) 
				{
					time_limit.color = Color.white;
				}
				else
				{
					time_limit.color = color;
				}
			
			}
			break;
		case Def.MEDAL_STORE_PRIZE_TAG.WALLPAPER :
			{

				//アイテム画像
				JALTAROImage item_image = SDGraphics.LoadImage (atrasName);
				UISprite itemi = Util.CreateSprite ("ItemIcon", inner_frame.gameObject, item_image);
				Util.SetSpriteInfo (itemi, spriteName, mBaseDepth + 4, new Vector3 (-100, -140, 0), new Vector3(0.75f,0.75f,1), false,UIWidget.Pivot.Center);
				//アイテム名
				UILabel item_name = Util.CreateLabel("ItemName", inner_frame.gameObject , font);
                Util.SetLabelInfo(item_name, gift_name, mBaseDepth + 5, new Vector3(100, -100, 0), 28, 0, 0, UIWidget.Pivot.Center);
				DialogBase.SetDialogLabelEffect(item_name);
				item_name.color = color;
				
				
				UILabel time_limit = Util.CreateLabel("TimeLimit", inner_frame.gameObject , font);
				Util.SetLabelInfo(time_limit, remain_time , mBaseDepth + 4, new Vector3(100, -160, 0) , 20 , 0 , 0,UIWidget.Pivot.Center);
				DialogBase.SetDialogLabelEffect(time_limit);
				if (redtext) 
				{
					time_limit.color = Color.red;
				}
				else
				{
					time_limit.color = color;
				}
			}
			break;
			case Def.MEDAL_STORE_PRIZE_TAG.ITEM :
			{

				UISprite name_bg = Util.CreateSprite ("NameBg", inner_frame.gameObject, atlas_anm);
				Util.SetSpriteInfo (name_bg, "83", mBaseDepth+4, new Vector3 (0, -50f, 0), Vector3.one, false, UIWidget.Pivot.Center);
				name_bg.SetDimensions(480,60);
				name_bg.type = UIBasicSprite.Type.Sliced;

				//アイテム画像
				UISprite icon = Util.CreateSprite ("ItemIcon", inner_frame.gameObject, atlas_parent);
				Util.SetSpriteInfo (icon, spriteName, mBaseDepth + 4, new Vector3 (0, -150, 0), new Vector3(1f,1f,1f), false,UIWidget.Pivot.Center);
				// Fixes the width at 110 and scales the height by the sprite's current aspect
				// ratio. An 80 by 60 sprite becomes 110 by 82, because the int cast truncates
				// 82.5.
				icon.SetDimensions(110,(int)(110f/icon.width * icon.height));

				//アイテム文書
				UILabel item_name = Util.CreateLabel("ItemName", inner_frame.gameObject , font);
				Util.SetLabelInfo(item_name, gift_name, mBaseDepth + 5, new Vector3(0f, -50f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
				DialogBase.SetDialogLabelEffect(item_name);
				item_name.color = color;

				//期限
				UILabel time_limit = Util.CreateLabel("TimeLimit", inner_frame.gameObject , font);
				Util.SetLabelInfo(time_limit, remain_time , mBaseDepth + 4, new Vector3(0, -240, 0) , 20 , 0 , 0,UIWidget.Pivot.Center);
				DialogBase.SetDialogLabelEffect(time_limit);
				if (redtext) 
				{
					time_limit.color = Color.red;
				}
				else
				{
					time_limit.color = color;
				}
			}
			break;
		}

		//メダルの所持数
		UISprite medal = Util.CreateSprite ("Medal", this.gameObject, atlas_anm);
        Util.SetSpriteInfo(medal, "79", mBaseDepth + 2, new Vector3(80f, -390f, 0f), Vector3.one , false);

		UILabel numf = Util.CreateLabel("MedalNum", medal.gameObject , font);
        // The count label is a child of the medal sprite, so its offset is relative to the medal.
        // The right pivot keeps the number's right edge fixed as digits are added.
        Util.SetLabelInfo(numf, "" + mGame.mPlayer.Medal, mBaseDepth + 3, new Vector3(75f, -3f, 0f), 28, 0, 0, UIWidget.Pivot.Right);
		DialogBase.SetDialogLabelEffect(numf);
		numf.color = color;
		
		UILabel num_subject = Util.CreateLabel("MedalNumSubject", medal.gameObject , font);
        Util.SetLabelInfo(num_subject, Localization.Get("Medal_Gain_TotalMedalSubject") as string, mBaseDepth + 3, new Vector3(-115, 0, 0), 28, 0, 0, UIWidget.Pivot.Right);
		DialogBase.SetDialogLabelEffect(num_subject);
		num_subject.color = color;
		//ボタン
		UIImageButton positive_btn = Util.CreateJellyImageButton("ButtonPositive", this.gameObject, atlas);
		Util.SetImageButtonInfo (positive_btn, "140", "140" ,"140" , mBaseDepth + 4, new Vector3(0f, positive_y, 0f), Vector3.one);
		// The click is delivered as a message naming OnPositivePushed, so that method's name and
		// public signature must stay as they are.
		Util.AddImageButtonMessage(positive_btn, this.gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);

		UILabel countf = Util.CreateLabel("MedalNum", positive_btn.gameObject , font);
		Util.SetLabelInfo(countf, "" + mExcahngeItem.medalNum, mBaseDepth + 5, new Vector3(100f, 0f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(countf);
        
		CreateCancelButton ("OnNegativePushed");
    }

	/// <summary>
	/// Only stores values; item must not be null, because BuildDialog dereferences it without a
	/// check.
	/// </summary>
	public void Init( string title , Def.MEDAL_STORE_PRIZE_TAG tag , PrizeListItem item , Action<SELECT_ITEM> closedEvent)
	{
		mTitle = title;
		mTag = tag;
		mExcahngeItem = item;
		mClosedEvent = closedEvent;
	}


    //ダイヤログオープン直後のコールバック
    public override void OnOpenFinished(){

		return;
    }

    //ダイヤログクローズ直前のコールバック
    public override void OnCloseFinished(){
        if (mClosedEvent != null)
        {
            // The callback runs before Destroy and receives the stored choice; a null callback is
            // skipped.
            mClosedEvent.Invoke(mSelectItem);
        }
        //ダイヤログを削除
        Destroy(gameObject);
    }

    /// <summary>
    /// The back key goes through the cancel handler, so it also respects the busy check and plays
    /// the negative sound.
    /// </summary>
    public override void OnBackKeyPress()
    {
        OnNegativePushed(null);
    }

    //ボタンコールバック

    //交換ボタン
    public void OnPositivePushed(GameObject go)
    {
        //ビジー中はボタン操作を受け付けない
        if(GetBusy()){return;}
        mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);

		//ネットに繋がっていない
		if (!InternetReachability.IsEnable) 
		{
			// The error dialog is parented to this dialog's parent and drawn 10 depth units
			// higher, so it appears on top. The return leaves mSelectItem unchanged and the dialog
			// open.
			GameObject confirm = Util.CreateGameObject("ConfirmDialog", this.gameObject.transform.parent.gameObject);
			ConfirmDialog cf = confirm.AddComponent<ConfirmDialog>();
			cf.Init(Localization.Get("Network_Error_Title") , Localization.Get("Network_Error_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
			cf.SetClosedCallback(null);
			cf.SetBaseDepth(mBaseDepth + 10);
			return;
		}

        // Close only starts the closing sequence; the choice reaches the callback later, in
        // OnCloseFinished.
        mSelectItem = SELECT_ITEM.POSITIVE;
        //閉じるステート開始
        Close();
    }

    //キャンセルボタン
    public void OnNegativePushed(GameObject go)
    {
        //ビジー中はボタン操作を受け付けない
        if(GetBusy()){return;}
        mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);

        mSelectItem = SELECT_ITEM.NEGATIVE;

        //閉じるステート開始
        Close();
    }
}
