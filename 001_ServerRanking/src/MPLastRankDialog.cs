/*
 * Modal dialog that shows the player's last multiplayer rank and whether a reward came with it.
 * Init must supply the rank and reward info before BuildDialog reads them. BuildDialog picks one
 * of two layouts depending on whether the first reward has a positive quantity. Either layout adds
 * a rank badge, a close button and a full-screen dimming filter. Closing goes through
 * OnCancelPushed, from the button or the back key, then Close. OnCloseFinished then runs the
 * optional callback and destroys the dialog object.
 */
using UnityEngine;

public class MPLastRankDialog : DialogBase
{
	public enum STATE
	{
		MAIN = 0,
		WAIT,
	}

	/// <summary>
	/// Neither state does any work in Update; the manager is only advanced each frame.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

	public delegate void OnDialogClosed();
	/// <summary>
	/// Optional. When it is null, closing just destroys the dialog.
	/// </summary>
	private OnDialogClosed mCallback = null;

	private Def.MULTIPLAY_PLAYER_RANK mRank;
	private WoodStockRaceRankDispInfo rankInfo;

	/// <summary>
	/// Stores the values that BuildDialog and OnOpenFinished read. Call it before the dialog is
	/// built.
	/// </summary>
	public void Init(Def.MULTIPLAY_PLAYER_RANK _rank, WoodStockRaceRankDispInfo _info)
	{
		mRank = _rank;
		rankInfo = _info;
	}
	
	public override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// While the dialog is busy, only the state manager advances. The per-state switch is skipped.
	/// </summary>
	public override void Update()
	{
		base.Update();
		if(GetBusy()) {
			mState.Update();
			return;
		}
		
		switch(mState.GetStatus()) {
		case STATE.MAIN:	break;
		case STATE.WAIT:			break;
		}
		mState.Update();
	}

	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage atlasmapeff = SDGraphics.LoadImage(Res.IMAGE.MAPEFFECT);
        UIFont font = SDGraphics.LoadFont();
		string sprite;
		
		// Create Object
		mDialogFrame = Util.CreateSprite("DlgBase", gameObject, atlasmapeff);
		Util.SetSpriteInfo(mDialogFrame, "75", mBaseDepth + 2, new Vector3(0.0f, 0.0f, 0.0f), new Vector3(1f, 1f, 1f), false);
		mDialogFrame.type = UIBasicSprite.Type.Sliced;
		mDialogFrame.SetDimensions(500, 655);
		mDialogFrame.gameObject.transform.localPosition = new Vector3(0,0,0);

		sprite = "88";
		UISprite title = Util.CreateSprite("DlgTitle", mDialogFrame.gameObject, atlasmapeff);
		Util.SetSpriteInfo(title, sprite, mBaseDepth + 3, new Vector3(0f, 157.5f, 0f), new Vector3(1f, 1f, 1f), false, UIWidget.Pivot.Center);

		sprite = "82";
		UISprite bg = Util.CreateSprite("Bg", mDialogFrame.gameObject, atlasmapeff);
		Util.SetSpriteInfo(bg, sprite, mBaseDepth + 3, new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 1f), false, UIWidget.Pivot.Center);

		sprite = "85";
		UISprite baloon1 = Util.CreateSprite("Baloon1", mDialogFrame.gameObject, atlasmapeff);
		Util.SetSpriteInfo(baloon1, sprite, mBaseDepth + 1, new Vector3(-158f, 343f, 0f), new Vector3(1f, 1f, 1f), false, UIWidget.Pivot.Center);

		sprite = "86";
		UISprite baloon2 = Util.CreateSprite("Baloon2", mDialogFrame.gameObject, atlasmapeff);
		Util.SetSpriteInfo(baloon2, sprite, mBaseDepth + 1, new Vector3(158f, 343f, 0f), new Vector3(1f, 1f, 1f), false, UIWidget.Pivot.Center);

		sprite = "89";
		UISprite titlebar = Util.CreateSprite("DlgTitle2", mDialogFrame.gameObject, atlasmapeff);
		Util.SetSpriteInfo(titlebar, sprite, mBaseDepth + 3, new Vector3(0f, 257f, 0f), new Vector3(1f, 1f, 1f), false, UIWidget.Pivot.Center);

		UILabel label;
		string rankMessage = string.Empty;
		
		// Only the first reward is checked. A null info, a null or empty Rewards list, or a first
		// reward with quantity 0 all lead to the "no reward" layout in the else branch.
		if( rankInfo != null && rankInfo.Rewards != null && rankInfo.Rewards.Count > 0 && rankInfo.Rewards[0].Quantity > 0 ) {
			rankMessage = Localization.Get("MultiEvent_LastRankReward_MailBox");

			label = Util.CreateLabel("RankMessage", mDialogFrame.gameObject, font);
			Util.SetLabelInfo(label, rankMessage, mBaseDepth + 3, new Vector3(0f, -255f, 0.0f), 22, 0, 0, UIWidget.Pivot.Center);
			label.color = Def.DEFAULT_MESSAGE_COLOR;
			
			
			
			// Groups the rank text and ornaments at y = -200, so the label at local y = 25 ends up
			// at y = -175 in dialog space.
			GameObject rankGo = Util.CreateGameObject("Rank", this.gameObject);
			rankGo.transform.localPosition = new Vector3(0, -200, 0);
			// The rank's integer value indexes MULTIPLAY_PLAYER_RANK_NAME directly, so every rank
			// value needs an entry there.
			rankMessage = string.Format(Localization.Get("MultiEvent_LastRankReward_Rank"), Def.MULTIPLAY_PLAYER_RANK_NAME[(int)mRank]);

			label = Util.CreateLabel("Message", rankGo, font);

			Util.SetLabelInfo(label, rankMessage, mBaseDepth + 3, new Vector3(0f, 25f, 0.0f), 28, 0, 0, UIWidget.Pivot.Center);
			label.color = Def.DEFAULT_MESSAGE_COLOR;

			// Only S and A ranks get the pair of ornaments, placed at x = +175 and x = -175 beside
			// the rank text.
			if(mRank == Def.MULTIPLAY_PLAYER_RANK.MP_RANK_S || mRank == Def.MULTIPLAY_PLAYER_RANK.MP_RANK_A)
			{
				sprite = "87";
				UISprite ornamentA = Util.CreateSprite("ornamentA", rankGo, atlasmapeff);
				Util.SetSpriteInfo(ornamentA, sprite, mBaseDepth + 4, new Vector3(175f, 30f, 0f), new Vector3(1f, 1f, 1f), false, UIWidget.Pivot.Center);
				
				sprite = "87";
				UISprite ornamentB = Util.CreateSprite("ornamentB", rankGo, atlasmapeff);
				Util.SetSpriteInfo(ornamentB, sprite, mBaseDepth + 4, new Vector3(-175f, 30f, 0f), new Vector3(1f, 1f, 1f), true, UIWidget.Pivot.Center);
			}
			
		}else{
			// No-reward layout. The rank text sits higher, at y = -145, and a description sheet
			// fills the y = -200 slot that the reward branch uses for its rank group.
			rankMessage = string.Format(Localization.Get("MultiEvent_LastRankReward_Rank"), Def.MULTIPLAY_PLAYER_RANK_NAME[(int)mRank]);

			label = Util.CreateLabel("Message", mDialogFrame.gameObject, font);

			Util.SetLabelInfo(label, rankMessage, mBaseDepth + 3, new Vector3(0f, -145f, 0.0f), 28, 0, 0, UIWidget.Pivot.Center);
			label.color = Def.DEFAULT_MESSAGE_COLOR;



			rankMessage = Localization.Get("MultiEvent_LastRankReward_SankaPrize");

			label = Util.CreateLabel("RankMessage", mDialogFrame.gameObject, font);
			Util.SetLabelInfo(label, rankMessage, mBaseDepth + 3, new Vector3(0f, -255f, 0.0f), 22, 0, 0, UIWidget.Pivot.Center);
			label.color = Def.DEFAULT_MESSAGE_COLOR;

			var sheet = Util.CreateSprite("DescSheet", this.gameObject, atlasmapeff);
			Util.SetSpriteInfo(sheet, "74", mBaseDepth + 3, new Vector3(0, -200, 0), Vector3.one, false);
			{
				var descLabel = Util.CreateLabel("Desc2", sheet.gameObject, font);
				rankMessage = Localization.Get("MultiEvent_LastRankReward_Nothing");
				Util.SetLabelInfo(descLabel, rankMessage, mBaseDepth + 4, new Vector3(0f, 0, 0.0f), 20, 0, 0, UIWidget.Pivot.Center);
				DialogBase.SetDialogLabelEffect (descLabel);
                Util.SetLabelColor(descLabel, Def.DEFAULT_MESSAGE_COLOR);
			}
		}

		{
			// The badge is drawn at the dialog centre in both layouts, one depth above the
			// background sprites.
			string rn = SeasonEvent4Dialog.GetRankBadgeImageNameInMapEfect (mRank);
			var rankImage = Util.CreateSprite ("Rank_Badge", mDialogFrame.gameObject, atlasmapeff);
			Util.SetSpriteInfo (rankImage, rn, mBaseDepth + 4, Vector3.zero, new Vector3 (1, 1, 1), false);
			rankImage.gameObject.transform.localPosition = new Vector3 (0, 0, 0);
		}
		
		
		// Button
		string imgname;
        UIImageButton jellyButton;

        imgname = "7";
        jellyButton = Util.CreateJellyImageButton("ButtonClose", this.gameObject, atlas);
        Util.SetImageButtonInfo(jellyButton, imgname, imgname, imgname, mBaseDepth + 4, new Vector3(0, -380, 0), Vector3.one);
        // Clicking sends the "OnCancelPushed" message to this object, so the close button shares
        // its code path with the back key.
        Util.AddImageButtonMessage(jellyButton, this.gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);



        
		// Filter
		JALTAROImage filterAtlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
		// A dark, 35%-opaque 3000 x 3000 sprite at the dialog's lowest depth. Its collider takes
		// touches so they do not reach what lies behind the dialog.
		UISprite filter = Util.CreateSprite("Filter", this.gameObject, filterAtlas);
		Util.SetSpriteInfo(filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
		filter.type = UIBasicSprite.Type.Sliced;
		filter.SetDimensions(3000, 3000);
		filter.color = new Color(0, 0, 0, 0.35f);
		NGUITools.AddWidgetCollider(filter.gameObject);
	}

	public override void OnOpenFinished()
	{
		// Plays the sound for any rank whose enum value is not 0.
		if ( mRank != 0) {
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_BINGO_BINGO, 2, 1f);
		}
	}
	
	public override void Close()
	{
		base.Close();
	}
	
	public override void OnCloseFinished()
	{
		// The callback runs before the dialog's GameObject is destroyed.
		if (mCallback != null) 
		{
			mCallback();
		}

		Object.Destroy(this.gameObject);
	}
	
	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}
	
	/// <summary>
	/// Ignored while the dialog is busy, so a press during a transition does not call Close a
	/// second time.
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		if(!GetBusy()) {
			mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
			Close();
		}
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}

}
