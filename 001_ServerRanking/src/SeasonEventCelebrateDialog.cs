/*
 * Shows a reward celebration popup. One of the Init overloads sets the gift list, title,
 * description and options, and BuildDialog then lays out the frame, a dimming filter, the
 * description board and one highlighted gift icon. Update moves the state from INIT to MAIN once
 * the base dialog is no longer busy, and the close or next button acts only in MAIN. Closing hands
 * the built icon sprite to the optional icon callback; after the close animation, the closed
 * callback runs and the object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;


public class SeasonEventCelebrateDialog : DialogBase
{
	public enum STATE
	{
		INIT = 0,
		MAIN,
		WAIT
	}

	public delegate void OnDialogClosed();

	private OnDialogClosed mCallback;

	private bool mStarComp;
	private bool mNextButton;
	private UISprite mIcon;
	private System.Action<UISprite> mDidGetRewardIconEvent;

	private enum LAYER
	{
		FILTER=0,
		BG,
		EFFECT,
		ICON,
		ICON2,
		BORD
	}
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);

	private List<GiftItem> mGiftItem = new List<GiftItem>();
	private string mTitle = string.Empty;
	private string mDesc = string.Empty;
	private DIALOG_SIZE mDialogSize = DIALOG_SIZE.MEDIUM;
	/// <summary>
	/// Star-complete variant; it only changes the default title.
	/// </summary>
	public  void Init(List<GiftItem> gi ,bool starComp=false)
	{
		mGiftItem = gi;
		mStarComp = starComp;
	}
	public void Init(List<GiftItem> gi,string title , System.Action<UISprite> didGetIcon = null , bool _nextbutton=false)
	{
		mGiftItem = gi;
		mTitle = title;
		
		// The next button is positioned from the frame height in BuildDialog, and this layout uses
		// the MEDIUM_L frame size.
		if(_nextbutton)
		{
			mDialogSize = DIALOG_SIZE.MEDIUM_L;
		}
		mNextButton =_nextbutton;

		mDidGetRewardIconEvent = didGetIcon;
	}

	public void Init(List<GiftItem> gi,string title ,string desc , System.Action<UISprite> didGetIcon = null )
	{
		// The two-argument form does not touch mDesc, so the description set afterwards is kept.
		Init(gi , title , didGetIcon , false);
		mDesc = desc;
	}
	public override void OnDestroy()
	{
		mIcon = null;
		mDidGetRewardIconEvent = null;
		base.OnDestroy();
	}


	public override void Awake()
	{
		base.Awake();
		this.SetOpenSeEnable(false);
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
			// Leaving INIT on the first non-busy update is what lets OnCancelPushed respond.
			mState.Reset(STATE.MAIN, true);
			break;
		case STATE.MAIN:
			break;
		case STATE.WAIT:
			break;
		}
		mState.Update();
	}

	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlasLocalized = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage atlasFrame = SDGraphics.LoadImage(Res.IMAGE.FADE);
		string title = Localization.Get( "SeasonEvent_RewardTitle" );
		// Title priority: an explicit mTitle wins, then the star-complete title, then the default.
		if(mStarComp)
		{
			title = Localization.Get( "SeasonEvent_RewardStarCompTitle" );
		}

		if(!string.IsNullOrEmpty(mTitle))
		{
			title = mTitle;
		}

		InitDialogFrame(mDialogSize, DIALOG_STYLE.TITLED,title, 0.0f, "61");



		UISprite titleBord = GetTitleBoard();
		if (titleBord != null)
		{
			// The title board and label are raised above the EFFECT layer so the shine animation
			// draws beneath them.
			titleBord.depth = mBaseDepth + (int)LAYER.EFFECT + 1;

		}
		UILabel titleLabel = GetTitleLabel();
		if (titleLabel != null)
		{
			titleLabel.depth = mBaseDepth + (int)LAYER.EFFECT + 2;
			
		}

		// A 3000x3000 black sprite at quarter opacity, with a collider, dims the screen and
		// catches taps behind the dialog.
		UISprite filter = Util.CreateSprite("Filter", this.gameObject, atlasFrame);
		Util.SetSpriteInfo(filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
		filter.type = UIBasicSprite.Type.Sliced;
		filter.SetDimensions(3000, 3000);
		filter.color = new Color(0, 0, 0, 0.25f);
		NGUITools.AddWidgetCollider(filter.gameObject);

		string desc = Localization.Get("SeasonEvent_RewardDesc");
		if(!string.IsNullOrEmpty(mDesc))
		{
			desc = mDesc;
		}

		View_RewardDescBord.Create(gameObject, new Vector3(0, -235), mBaseDepth + (int)LAYER.BORD, desc, 28, 1);

		GiftItem giftitem	=null;

		if(mGiftItem!=null)
		{
			int count	= mGiftItem.Count;
			// Shows the first tiara accessory if there is one, otherwise the last gift. For
			// example, gifts [coin, tiara, ticket] show the tiara, while [coin, ticket] shows the
			// ticket.
			int index	= count - 1;
			for(int i=0;i<count;++i)
			{
				if(mGiftItem[i].GiftKind==GiftKind.ACCESSORIES)
				{
					if(mGiftItem[i].ItemKind==(int)Server_Accessory.KIND.TIARA)
					{
						index=i;
						break;
					}
				}
			}
			giftitem = mGiftItem[index];
		}
		Vector3 iconPos = new Vector3(0, -120 ,0);

		if(giftitem!=null)
		{
			string icon = string.Empty;
			string icon2 = string.Empty;
			float scale = 1.0f;
			JALTAROImage tex =atlas;
			// Partner gifts get an extra localized badge sprite drawn 70 units below the icon.
			if(mGame.Gift.IsPartner(giftitem))
			{
				icon2 = "14";
			}
			Res.IMAGE img = Res.IMAGE.HUD;
			mGame.Gift.GetItemImage(giftitem, out icon, out img);
			// The atlas is reloaded only when the gift's image lives outside the HUD atlas.
			if(img!=Res.IMAGE.HUD)
			{
				tex =SDGraphics.LoadImage(img);
			}
			if(icon!=string.Empty)
			{
				mIcon = Util.CreateSprite("Icon1", this.gameObject, tex);
				Util.SetSpriteInfo(mIcon, icon, mBaseDepth + (int)LAYER.ICON, iconPos, Vector3.one * scale, false);
				Util.CreateUISsSprite("Shine", this.gameObject, Res.ANIMATION_INDEX.EFFECT_REWARDSHINE_1, iconPos, Vector3.one , mBaseDepth + (int)LAYER.EFFECT);
				mIcon.SetDimensions(130, 130);
			}
			if(icon2!=string.Empty)
			{
				titleBord = Util.CreateSprite("Icon2", this.gameObject, atlasLocalized);
				Util.SetSpriteInfo(titleBord, icon2, mBaseDepth + (int)LAYER.ICON2, iconPos+new Vector3(0f,-70,0), Vector3.one, false);
			}
		}

		if (!mNextButton)
		{
			CreateCancelButton("OnCancelPushed");
		}
		else
		{

			UIImageButton okButton	= null;
			
			okButton = Util.CreateJellyImageButton("ButtonNext", this.gameObject, atlasLocalized);
			// The next button sits 75 units above the frame's bottom edge and routes to the same
			// handler as cancel.
			Util.SetImageButtonInfo(okButton, "6", "6", "6", mBaseDepth + 3, new Vector3(0, -mDialogFrame.height + 75, 0), Vector3.one);
			Util.AddImageButtonMessage(okButton, this.gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
		}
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
		// Runs after the close animation, so the caller's callback fires before the object is
		// destroyed.
		if (mCallback != null)
			mCallback();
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

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		// mIcon is null here when no icon sprite was built, and the callback receives that null.
		if (mDidGetRewardIconEvent != null)
		{
			mDidGetRewardIconEvent.Invoke(mIcon);
		}

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		Close();
	}


	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
}
