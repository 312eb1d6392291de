/*
 * Shows a reward dialog that lays out a row of gift icons, each with a quantity label, over a
 * dimming filter with a shine animation and a description board. Init stores the gift list and
 * either a star-completion flag or a custom title, and BuildDialog reads these to pick the title
 * and draw each entry. Update moves the state from INIT to MAIN on the first frame the dialog
 * isn't busy, and the cancel button and back key act only in MAIN. On cancel, the optional icon
 * callback gets the last icon sprite built, then the dialog closes, runs the closed callback and
 * destroys itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class EventMultiRewardDialog : DialogBase
{
	public enum STATE
	{
		INIT = 0,
		MAIN,
		WAIT
	}
	public delegate void OnDialogClosed();

	//-----------------------------------------------------------------
	//  mem
	//-----------------------------------------------------------------
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);
	private OnDialogClosed mCallback;
	private List<GiftItem> mGiftItem = new List<GiftItem>();
	private string mTitle = string.Empty;
	/// <summary>
	/// Set only by the first Init overload, and it switches the default title to the
	/// star-completion text.
	/// </summary>
	private bool mStarComp = false;
	/// <summary>
	/// Holds the most recently created icon sprite. With several gifts it ends as the last one
	/// drawn, or stays null if no gift had an icon.
	/// </summary>
	private UISprite mIcon = null;
	/// <summary>
	/// Optional hook from the second Init overload, called with mIcon when the player cancels.
	/// </summary>
	private Action<UISprite> mDidGetRewardIconEvent = null;
	
	//-----------------------------------------------------------------
	//  method
	//-----------------------------------------------------------------
	public void Init(List<GiftItem> gi, bool starComp = false)
	{
		// Each overload sets only its own fields. mTitle stays empty here unless the other
		// overload set it, so the localized title is used.
		mGiftItem = gi;
		mStarComp = starComp;
	}
	public void Init(List<GiftItem> gi, string title, Action<UISprite> didGetIcon = null)
	{
		mGiftItem = gi;
		mTitle = title;
		mDidGetRewardIconEvent = didGetIcon;
	}
	public override void OnDestroy() 
	{
		// Drops the sprite and callback references before the base teardown.
		mIcon = null;
		mDidGetRewardIconEvent = null;
		base.OnDestroy();
	}
	public override void Awake()
	{
		base.Awake();
		// OnOpening plays its own sound effect, so the base opening sound is turned off here.
		SetOpenSeEnable(false);
	}
	public override void Start()
	{
		base.Start();
	}
	public override void Update()
	{
		base.Update();

		if (GetBusy())
		{
			return;
		}

		switch (mState.GetStatus())
		{
		case STATE.INIT:
			// Moves to MAIN once, on the first frame the dialog isn't busy. MAIN and WAIT do no
			// work per frame.
			mState.Reset(STATE.MAIN, true);
			break;

		case STATE.MAIN:
			break;

		case STATE.WAIT:
			break;
		}
		mState.Update();
	}
			
	//-----------------------------------------------------------------
	//  dialog
	//-----------------------------------------------------------------
	public override void BuildDialog()
	{
		//Load atlas
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlasL = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage atlasFade = SDGraphics.LoadImage(Res.IMAGE.FADE);
		JALTAROImage atlasCompanion = null;
		UIFont font = SDGraphics.LoadFont();
		//Frame
		string title = Localization.Get("SeasonEvent_RewardTitle");
		if (mStarComp == true)
		{	// 星3コンプリートの場合はタイトルを変更する
			title = Localization.Get("SeasonEvent_RewardStarCompTitle");
		}
		// A non-empty custom title overrides both the default title and the star-completion title.
		if (string.IsNullOrEmpty(mTitle) == false)
		{
			title = mTitle;
		}
		InitDialogFrame(DIALOG_SIZE.MEDIUM, DIALOG_STYLE.TITLED, title, 0.0f, "61");
		// The title board and label are lifted to +4 and +5 so they draw above the icons (+3) and
		// the shine (+2) placed below them.
		UISprite titleBoard = GetTitleBoard();
		if (titleBoard != null)
		{
			titleBoard.depth = mBaseDepth + 4;
		}
		UILabel titleLabel = GetTitleLabel();
		if (titleLabel != null)
		{
			titleLabel.depth = mBaseDepth + 5;
		}

		//Filter
		UISprite Fade = Util.CreateSprite("Filter", gameObject, atlasFade);
		// A 3000x3000 sliced sprite at base depth, tinted 25% black, dims everything behind the
		// dialog. Its collider takes presses so they don't reach widgets behind it.
		Util.SetSpriteInfo(Fade, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		Fade.type = UIBasicSprite.Type.Sliced;
		Fade.SetDimensions(3000, 3000);
		Fade.color = new Color(0, 0, 0, 0.25f);
		NGUITools.AddWidgetCollider(Fade.gameObject);

		//--------------------------------------------------------
		// 商品画像
		//--------------------------------------------------------
		GiftItem Ex_i = null;
		int item_num = 0;
		if (mGiftItem != null)
		{
			item_num = mGiftItem.Count;
		}
		// Centres the row on x = 0 with 110 between icons. For 3 items the start is -(2*110/2) =
		// -110, giving -110, 0 and 110. 2 items give -55 and 55, and 1 item sits at 0.
		float icon_x = -((item_num - 1) * 110 / 2);	// 110は商品１個分のpitch
		// icon_image is reset on each iteration, so an event-atlas item switches the atlas
		// only for itself.
		JALTAROImage icon_image = atlas;
		for(int i=0; i<item_num; i++)
		{
			icon_image = atlas;
			atlasCompanion = null;
			Ex_i = mGiftItem[i];
			// Skipping here also skips the icon_x advance at the loop end, so the next gift takes
			// this position.
			if (Ex_i == null)
			{
				continue;
			}

			string icon_name = string.Empty;
			string icon_name2 = string.Empty;
			// A kind or ID with no matching case (ACHIEVEMENT included) leaves icon_name empty. No
			// icon is drawn, but the quantity label below is still created.
			switch (Ex_i.GiftKind)
			{
			case GiftKind.ITEM:
				switch (Ex_i.ItemKind)	// ItemKind
				{
				case (int)Def.ITEM_CATEGORY.COIN:				// Coin
					icon_name = "147";
					break;
					
				case (int)Def.ITEM_CATEGORY.BOOSTER:			// Booster
					switch((Def.BOOSTER_KIND)Ex_i.ItemID)	// ItemID
					{
					case Def.BOOSTER_KIND.WAVE:			// Wave
						icon_name = "40";
						break;
					case Def.BOOSTER_KIND.BOMB:		// Bomb
						icon_name = "36";
						break;
					case Def.BOOSTER_KIND.RAINBOW:	// Rainbow
						icon_name = "38";
						break;
					case Def.BOOSTER_KIND.SELECT_ONE:	// SelectOne
						icon_name = "139";
						break;
					case Def.BOOSTER_KIND.RANDOM_THREE:	// RandomThree
						icon_name = "140";
						break;
					case Def.BOOSTER_KIND.SELECT_LINE:	// SelectLine
						icon_name = "141";
						break;
					case Def.BOOSTER_KIND.ADD_MOVES:	// AddMoves
						icon_name = "353";
						break;
					case Def.BOOSTER_KIND.FORCE_SWAP:	// ForceSwap
						icon_name = "370";
						break;
					case Def.BOOSTER_KIND.MP_POINTUP2:	// MatchPointUp2
						icon_name = "445";
						break;
					case Def.BOOSTER_KIND.MP_POINTUP3:	// MatchPointUp3
						icon_name = "446";
						break;
					case Def.BOOSTER_KIND.MP_POINTUP5:	// MatchPointUp5
						icon_name = "447";
						break;
					case Def.BOOSTER_KIND.COLOR_CRUSH:	// ColorCrush
						icon_name = "472";
						break;
					}
					break;
					
				case (int)Def.ITEM_CATEGORY.OTHER_ITEM:			// OtherItem
					switch((Def.OTHERITEM_KIND)Ex_i.ItemID)
					{
					case Def.OTHERITEM_KIND.ROADBLOCKTICKET:	// ロードブロックの書
						icon_name = "317";
						break;
					case Def.OTHERITEM_KIND.SKIPTICKET:	// ステージスキップ券
						icon_name = "317";
						break;
					case Def.OTHERITEM_KIND.COMICTICKET:	// プレアボイスコミック閲覧券
						icon_name = "473";
						break;
					}
					break;
				}
				break;

			case GiftKind.ACCESSORIES:
				switch (Ex_i.ItemKind)	// ItemKind
				{
				case (int)Def.ACCESSORIES_CATEGORY.COMPANION:	// Companion
					// A companion icon is looked up by ItemID in the companion table and drawn
					// from its own atlas. A frame sprite from the localized atlas is drawn one
					// layer above it.
					icon_name = mGame.mCompanionData[Ex_i.ItemID].iconName;
					atlasCompanion = SDGraphics.LoadImage(Res.GetCompanionAtrasType(Ex_i.ItemID));
					icon_name2 = "14";	// 周りのフレーム
					break;
				case (int)Def.ACCESSORIES_CATEGORY.SEASONCAP:	// SeasonCap
					// Season caps, cookies and message cards switch icon_image to another atlas,
					// for this item only.
					icon_image = SDGraphics.LoadImage(Res.IMAGE.EVENT);
					icon_name = "67";
					break;
				}
				break;

			case GiftKind.ACHIEVEMENT:
				break;

			case GiftKind.MC:
				icon_name = "222";
				break;

			case GiftKind.CCCOOKIE:
				icon_image = SDGraphics.LoadImage(Res.IMAGE.EVENT);
				icon_name = "66";
				break;

			case GiftKind.MESSAGECARD:
				icon_image = SDGraphics.LoadImage(Res.IMAGE.MAPHUD);
				icon_name = "77";
				break;
			}

			// 商品画像
			if (icon_name != string.Empty)
			{
				// atlasCompanion is cleared at the start of each pass, so only a companion
				// item's icon is drawn from the companion atlas.
				if (atlasCompanion != null)	// コンパニオン用のatlas
				{
					mIcon = Util.CreateSprite("Icon1", gameObject, atlasCompanion);
				}
				else
				{
					mIcon = Util.CreateSprite("Icon1", gameObject, icon_image);
				}
				Util.SetSpriteInfo(mIcon, icon_name, mBaseDepth + 3,
				                   new Vector3(icon_x, -105, 0), Vector3.one, false);
				// Scales the sprite to 80 wide and keeps its aspect ratio. For example, a 100x120
				// sprite becomes 80x96.
				mIcon.SetDimensions(80, (int)(80f / mIcon.width * mIcon.height));
			}
			
			// 枠アイコン
			if (icon_name2 != string.Empty)
			{
				UISprite iframe = Util.CreateSprite("Icon2", gameObject, atlasL);
				Util.SetSpriteInfo(iframe, icon_name2, mBaseDepth + 4,
				                   new Vector3(icon_x, -105, 0), Vector3.one, false);
				iframe.SetDimensions(80, (int)(80f / iframe.width * iframe.height));
			}

			// 個数表示 
			UILabel NumLabel = Util.CreateLabel("NumLabel", gameObject, font);
			// The quantity text is the localized multiply mark followed by Quantity, placed 60
			// below the icon centre.
			Util.SetLabelInfo(NumLabel, Localization.Get("Mark_Mul") + Ex_i.Quantity, mBaseDepth + 4,
			                  new Vector3(icon_x, -105 - 60, 0), 26, 0, 0, UIWidget.Pivot.Center);
			SetDialogLabelEffect(NumLabel);
			icon_x = icon_x + 110;
		}

		//--------------------------------------------------------
		// アニメーション
		//--------------------------------------------------------
		Res.ANIMATION_INDEX index = Res.ANIMATION_INDEX.NONE;
		// With zero gifts, index stays NONE and no shine is created.
		if (item_num == 1)
		{
			index = Res.ANIMATION_INDEX.EFFECT_REWARDSHINE_1;
		}
		else if (item_num == 2)
		{
			index = Res.ANIMATION_INDEX.EFFECT_REWARDSHINE_2;
		}
		else if (item_num >= 3)
		{	// 3つ以上は3つのシャインアニメを使い回す
			index = Res.ANIMATION_INDEX.EFFECT_REWARDSHINE_3;
		}

		if (index != Res.ANIMATION_INDEX.NONE)
		{
			Util.CreateUISsSprite("Shine", gameObject, index,
			                      new Vector3(0.0f, -105, 0), Vector3.one, mBaseDepth + 2);
		}

		//--------------------------------------------------------
		// 枠
		//--------------------------------------------------------
		title = Localization.Get("SeasonEvent_RewardDesc");	// 簡易ダイアログ形式
		// The description board gets the item count along with its position, depth, text and font
		// size.
		View_RewardDescBord.Create(gameObject,
		                           new Vector3(0.0f, -250.0f, 0.0f),
		                           mBaseDepth + 4,
		                           title,
		                           28,	// 文字サイズ
		                           item_num);

		// ボタン
		CreateCancelButton("OnCancelPushed");
	}

	//;^ super
	public override void OnOpening()
	{
		base.OnOpening();
		// キラキラSE
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_UNLOCK, (int)Res.SE_CHANNEL.AUTO, 1.0f);
	}
	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			// The closed callback runs before the object is destroyed.
			mCallback();
		}
		GameObject.Destroy(gameObject);
	}

	public override void Close()
	{
		base.Close();
	}

	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		// Ignores presses while busy or before Update has moved the state to MAIN. This also
		// covers the back key, which routes here.
		if (GetBusy() == true || mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		if (mDidGetRewardIconEvent != null)
		{
			// Receives the last icon built in BuildDialog, which may be null.
			mDidGetRewardIconEvent(mIcon);
		}

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
		Close();
	}
	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
}
