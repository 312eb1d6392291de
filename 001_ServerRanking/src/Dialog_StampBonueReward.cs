/*
 * Shows a modal reward dialog for a list of gift items. Init supplies the items and a close
 * callback. BuildDialog lays out one icon with a count label per item over a dimming layer and
 * picks a shine effect by item count. OnCloseFinished runs the callback and then destroys the
 * object. The close button and the back key both go through OnCancelPushed, which does nothing
 * while the dialog is busy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Dialog_StampBonueReward : DialogBase
{
	/// <summary>
	/// Read only by BuildDialog; the default empty list yields no icons and no shine effect.
	/// </summary>
	List<GiftItem> mGiftItem = new List<GiftItem>();
	System.Action mDidCloseEvent = null;

	public void Init(
		List<GiftItem> gi,
		System.Action didClose)
	{
		mGiftItem = gi;
		mDidCloseEvent = didClose;
	}

	public override void OnDestroy()
	{
		mGiftItem = null;
		mDidCloseEvent = null;

		base.OnDestroy();
	}
	
	public override void Awake()
	{
		base.Awake();
		// The opening sound is switched off through SetOpenSeEnable; OnOpening plays
		// SE_LEVEL_UNLOCK itself instead.
		SetOpenSeEnable(false);
	}
	
	// Use this for initialization
	public override void Start()
	{
		base.Start();
	}
	
	public override void Update()
	{
		base.Update();
	}
	
	public override void BuildDialog()
	{
		JALTAROImage mapAtlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UIFont font = SDGraphics.LoadFont();

		InitDialogFrame(DIALOG_SIZE.MEDIUM_L, DIALOG_STYLE.TITLED, Localization.Get("StampBonus_RewardTitle"),0.0f,"61");


		UISprite titleBord = GetTitleBoard();
		if (titleBord!=null)
		{
			titleBord.depth = mBaseDepth+ 3;
		}
		
		UILabel titleLabel = GetTitleLabel();
		if (titleLabel!=null)
		{
			titleLabel.depth = mBaseDepth+4;
		}
		
		
		UISprite filter = Util.CreateSprite("Filter", gameObject, mapAtlas);
		Util.SetSpriteInfo(filter, "2", mBaseDepth , Vector3.zero, Vector3.one, false);
		filter.type = UIBasicSprite.Type.Sliced;
		filter.SetDimensions(3000, 3000);
		filter.color = new Color(0.0f, 0.0f, 0.0f, 0.25f);
		// The collider makes the 3000 by 3000 dimming layer receive touches.
		NGUITools.AddWidgetCollider(filter.gameObject);
		
		
		UILabel desc = null;

		desc = Util.CreateLabel("InfiniteHeartDesc", gameObject, font);
		Util.SetLabelInfo(desc, Localization.Get("Generic_InfiniteHeart_Desc"), mBaseDepth+2, new Vector3(0, -75, 0), 26, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(desc);

		string rewardName = string.Empty;
		string spriteName = string.Empty;
		Res.IMAGE imageType;

		float addX = 120;
		// Centres the row on x = 0 using integer Count / 2. Three items give -120, so icons sit at
		// -120, 0 and 120. Two items give -120 + 60 = -60, so icons sit at -60 and 60.
		float basePosX = mGiftItem.Count / 2 * (-addX);
		if(mGiftItem.Count % 2 == 0)
			basePosX += addX/2;

		string labelNum = string.Empty;

		for(int cnt = 0; cnt < mGiftItem.Count; cnt ++)
		{
			mGame.Gift.GetItemName(mGiftItem[cnt], out rewardName, out spriteName, out imageType);

			labelNum = Localization.Get("Mark_Mul") + mGiftItem[cnt].Quantity;

			// Infinite-heart gifts replace the looked-up sprite and show their quantity as minutes
			// instead of a multiplier.
			if(mGiftItem[cnt].GiftKind == GiftKind.ITEM && mGiftItem[cnt].ItemKind == (int)GiftItemKind.INFINITE_HEART)
			{
				spriteName = "407";
				labelNum = Util.MakeLText("Generic_Minute", mGiftItem[cnt].Quantity);
			}

			UISprite icon = Util.CreateSprite("Icon_" + cnt, gameObject, SDGraphics.LoadImage(imageType));
			Util.SetSpriteInfo(icon, spriteName, mBaseDepth + 3, new Vector3(basePosX + cnt * addX, -190.0f, 0.0f), Vector3.one, false);
			icon.SetDimensions(100, 100);

			//描画数の表示
			desc = Util.CreateLabel("Desc", icon.gameObject, font);
			// The count label is a child of the icon, so y = -75 is relative to the icon at y =
			// -190.
			Util.SetLabelInfo(desc,labelNum, mBaseDepth+3, new Vector3(0, -75, 0), 26, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(desc);
		}



		Res.ANIMATION_INDEX effectNum = Res.ANIMATION_INDEX.NONE;

		// One, two, or three and more items each pick a matching shine animation; an empty list
		// leaves NONE and no shine is created.
		if(mGiftItem.Count == 1)
			effectNum = Res.ANIMATION_INDEX.EFFECT_REWARDSHINE_1;
		else if(mGiftItem.Count == 2)
			effectNum  = Res.ANIMATION_INDEX.EFFECT_REWARDSHINE_2;
		else if(mGiftItem.Count >= 3)
			effectNum  = Res.ANIMATION_INDEX.EFFECT_REWARDSHINE_3;

		if(effectNum != Res.ANIMATION_INDEX.NONE)
		{
			Util.CreateUISsSprite("Shine", gameObject, effectNum, new Vector3(0,-190,0), Vector3.one, mBaseDepth + 2);
		}



		View_RewardDescBord.Create(gameObject, new Vector3(0,-335,0), mBaseDepth + 4, Localization.Get("StampBonus_RewardDesc"), 28, mGiftItem.Count);

		CreateCancelButton("OnCancelPushed");
	}
	
	public override void OnOpening()
	{
		base.OnOpening();
		
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_UNLOCK, 2);
	}
	
	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		// The callback runs before the dialog object is destroyed.
		if(mDidCloseEvent != null)
		{
			mDidCloseEvent();
		}

		Destroy(gameObject);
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
		if (GetBusy())
		{
			return;
		}

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		Close();
	}
}
