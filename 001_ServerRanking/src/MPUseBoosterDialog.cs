/*
 * Shows a modal dialog asking whether to use an MP booster, then reports the player's choice. Init
 * stores the booster kind, held count and icon atlas, and BuildDialog reads all three, so Init has
 * to run first. BuildDialog also looks up a booster campaign; a positive campaign value that
 * differs from the base time is shown next to the base time, which is struck through. The use and
 * cancel handlers record the choice and call Close. When closing finishes, OnCloseFinished passes
 * the choice and kind to the callback and destroys the dialog object.
 */
using UnityEngine;

public class MPUseBoosterDialog : DialogBase 
{
	public enum SELECT_ITEM
	{
		USE_COMPLETE,
		CANCEL,
		/// <summary>
		/// YES shares its value with USE_COMPLETE, so a receiver cannot tell the two apart.
		/// </summary>
		YES = USE_COMPLETE,
	}
	public delegate void OnDialogClosed(SELECT_ITEM i, Def.BOOSTER_KIND kind);
	
	/// <summary>
	/// Starts as USE_COMPLETE and is overwritten only by the two button handlers below.
	/// </summary>
	private SELECT_ITEM mSelectItem = SELECT_ITEM.USE_COMPLETE;	
	private OnDialogClosed mCallback = null;
	
	private Def.BOOSTER_KIND mBoosterKind;
	private int mHasNum;
	
	/// <summary>
	/// Minutes set by Init; it stays 0 for any kind outside the three point-up kinds.
	/// </summary>
	private int mOriginalEffectTime;
	/// <summary>
	/// Minutes taken from the campaign lookup in BuildDialog; 0 until that lookup succeeds.
	/// </summary>
	private int mCampaignEffectTime;
	
	/// <summary>
	/// The getter prefers a positive campaign time, so original 15 with campaign 30 yields 30. The
	/// setter writes only the original time.
	/// </summary>
	private int mSetEffectTime 
	{
		get
		{
			if (mCampaignEffectTime > 0)
			{
				return mCampaignEffectTime;
			}
			return mOriginalEffectTime;
		}
		set
		{
			mOriginalEffectTime = value;
		}
	}
	
	/// <summary>
	/// Converts effective minutes to seconds, so 15 gives 900; it reflects a campaign only after
	/// BuildDialog has run.
	/// </summary>
	public int EffectTimeSec
	{
		get
		{
			return mSetEffectTime * 60;
		}
	}
	
	public enum STATE
	{
		MAIN = 0,
		WAIT,
	}
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);
	
	private JALTAROImage eventAtlas;

	public override void Start()
	{
		base.Start();
	}
	
	public override void Update()
	{
		base.Update();
		// While busy, the state still advances but the status switch is skipped.
		if (GetBusy())
		{
			mState.Update();
			return;
		}
		switch(mState.GetStatus())
		{
			case STATE.MAIN:
				break;
				
			case STATE.WAIT:
				break;
		}

		mState.Update();
	}
	
	public void Init(Def.BOOSTER_KIND kind, int hasNum, JALTAROImage _eventAtlas)
	{
		mBoosterKind = kind;
		mHasNum = hasNum;
		eventAtlas = _eventAtlas;
        // All three point-up kinds get 15 minutes; any other kind leaves the stored value
        // unchanged.
        switch (mBoosterKind)
        {
            case Def.BOOSTER_KIND.MP_POINTUP2:
                this.mSetEffectTime = 15;
                break;
            case Def.BOOSTER_KIND.MP_POINTUP3:
                this.mSetEffectTime = 15;
                break;
            case Def.BOOSTER_KIND.MP_POINTUP5:
                this.mSetEffectTime = 15;
                break;
        }	
	}
	
	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage atlasL = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		UIFont font = SDGraphics.LoadFont();
		
		int boosterKind = (int)mBoosterKind;
		
		int mode;
		int limitTimes; int campaignNum; int campaignLimit;
		System.DateTime startDate;
        System.DateTime endDate;
        string eventName;
		
		// The campaign key is the booster kind's integer value as a string; of the outputs, only
		// mode is kept, and it is used as the campaign minutes.
		if (mGame.TryGetBoosterCampaign("" + boosterKind, 
			out mode, out limitTimes, out campaignNum, out campaignLimit, out startDate, out endDate, out eventName))
		{
			mCampaignEffectTime = mode;
		}
		
		// 暗幕
		JALTAROImage pictFade = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UISprite filter = Util.CreateSprite("Filter", this.gameObject, pictFade);
		Util.SetSpriteInfo(filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
		filter.type = UIBasicSprite.Type.Sliced;
		// A 3000 by 3000 black sprite at 35% alpha, with a collider, sits behind the dialog.
		filter.SetDimensions(3000, 3000);
		filter.color = new Color(0.0f, 0.0f, 0.0f, 0.35f);
		NGUITools.AddWidgetCollider(filter.gameObject);
	
		
		string title = Localization.Get("Booster" + boosterKind + "_Name");
		InitDialogFrame(DIALOG_SIZE.LARGE, DIALOG_STYLE.TITLED, title);
		
		// 説明用
		UISprite boardSprite = Util.CreateSprite("BoosterBoard", this.gameObject, atlas);
		Util.SetSpriteInfo(boardSprite, "350", mBaseDepth + 2, new Vector3(0, -190, 0), Vector3.one, false);
		boardSprite.type = UIBasicSprite.Type.Advanced;
		boardSprite.centerType = UIBasicSprite.AdvancedType.Sliced;
		boardSprite.leftType = UIBasicSprite.AdvancedType.Tiled;
		boardSprite.topType = UIBasicSprite.AdvancedType.Tiled;
		boardSprite.rightType = UIBasicSprite.AdvancedType.Tiled;
		boardSprite.bottomType = UIBasicSprite.AdvancedType.Tiled;
		
		boardSprite.SetDimensions(500, 220);
		
		
		string picture;
		
		switch (mBoosterKind)
		{
			case Def.BOOSTER_KIND.MP_POINTUP2: picture = "61"; break;
			case Def.BOOSTER_KIND.MP_POINTUP3: picture = "63"; break;
			case Def.BOOSTER_KIND.MP_POINTUP5: picture = "65"; break;
			default: picture = "61"; break;
		}
		

		Vector3 offset = new Vector3(0.0f, 0.0f, 0.0f);
		boardSprite = Util.CreateSprite("BoosterIcon", this.gameObject, eventAtlas);
		Util.SetSpriteInfo(boardSprite, picture, mBaseDepth + 3, new Vector3(-150, -200, 0), Vector3.one, false);
		boardSprite.SetDimensions(136, 136);
		
		// ブースター効果時間
		string ms = string.Format(Localization.Get("Booster_PUTime"), mOriginalEffectTime);
		UILabel label = Util.CreateLabel("EffectTime", this.gameObject, font);
		Util.SetLabelInfo(label, ms, mBaseDepth + 3, new Vector3(-60, -200, 0), 32, 0, 0, UIWidget.Pivot.Left);
		SetDialogLabelEffect(label);		
 
		// Runs only when the campaign time is positive and differs; e.g. base 15 and campaign 30
		// fades and shrinks the label, lifts it 20 units, and lays a red bar across it.
		if (mCampaignEffectTime > 0 && mCampaignEffectTime != mOriginalEffectTime)
		{
			// 取り消し線
			Color labelColor = Def.DEFAULT_MESSAGE_COLOR;
			labelColor.a = 0.8f; // 80%
			label.color = labelColor;
			label.fontSize = 28;
			
			Vector3 strikePos = label.transform.localPosition;
			strikePos.y += 20;
			label.transform.localPosition = strikePos;
			
			// 取り消し線
			boardSprite = Util.CreateSprite("StrikeThrougNh", this.gameObject, atlas);
			Util.SetSpriteInfo(boardSprite, "344", mBaseDepth + 6, strikePos , Vector3.one, false, UIWidget.Pivot.Left);
			boardSprite.color = new Color32(209, 20, 20, 255);
			
			// The bar width uses label.width measured after the font size change.
			boardSprite.SetDimensions(label.width, 8);
			
			// キャンペーン効果時間
			float size = 0.4f;
			if (mCampaignEffectTime > 9)
			{
				size = 0.4f;
			}

			// The campaign minutes are drawn as number images below the struck label, followed by
			// the same text formatted with an empty value.
			NumberImageString num = Util.CreateGameObject("CampaignNum", this.gameObject).AddComponent<NumberImageString>();
			num.Init(2, mCampaignEffectTime, mBaseDepth + 8, size, UIWidget.Pivot.Center, false);
			num.transform.localPosition = new Vector3(-50, -235, 0);
			
			ms = string.Format(Localization.Get("Booster_PUTime"), "");
			label = Util.CreateLabel("EffectTime", this.gameObject, font);
			Util.SetLabelInfo(label, ms, mBaseDepth + 3, new Vector3(-10, -240, 0) + offset, 32, 0, 0, UIWidget.Pivot.Left);
			SetDialogLabelEffect(label);
		}
		
		string eventIcon = "87";
		
		if (!string.IsNullOrEmpty(eventIcon) && "0".CompareTo(eventIcon) != 0)
		{
            boardSprite = Util.CreateSprite("CampaignIcon", this.gameObject, atlasL);
            Util.SetSpriteInfo(boardSprite, eventIcon, mBaseDepth + 5, new Vector3(70, -120, 0), Vector3.one, false, UIWidget.Pivot.Center);
		}
		
		// ブースターの説明文
		string body = "";
		string etc = string.Empty;
		// Kind 6 chooses the DescT text when the current stage has zero move limit and DescM
		// otherwise; other kinds use their Desc key, since body and etc stay empty.
		if (boosterKind == 6) 
		{
			if (mGame.mCurrentStage.LimitMoves == 0)
			{
                body = Localization.Get("Booster" + boosterKind + "_DescT");
			}
			else
			{
				body = Localization.Get("Booster" + boosterKind + "_DescM");
			}
			
			if (mGame.mCurrentStage.TimerRemainMin <= 0 && mGame.mCurrentStage.TimerRemainMax > 0)
			{
			}
			
            ms = body + etc;
		}
		else 
		{
			ms = Localization.Get("Booster" + boosterKind + "_Desc") + body + etc;
		}
		label = Util.CreateLabel("Desc", this.gameObject, font);
		Util.SetLabelInfo(label, ms, mBaseDepth + 3, new Vector3(0, -350, 0), 26, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(label);
		
		// 所持金額の下地
		UIImageButton baseButton = Util.CreateJellyImageButton("UseButton", this.gameObject, eventAtlas);
		Util.SetImageButtonInfo(baseButton, "183", "183", "183", mBaseDepth + 3, new Vector3(0, -460, 0), Vector3.one);
		// Clicking sends OnUsePushed to this dialog object.
		Util.AddImageButtonMessage(baseButton, this.gameObject, "OnUsePushed", UIButtonMessage.Trigger.OnClick);
		
		// 所持数
		label = Util.CreateLabel("HasNum", baseButton.gameObject, font);
		// The held count is parented to the use button and drawn on it.
		Util.SetLabelInfo(label, "" + mHasNum, mBaseDepth + 4, new Vector3(106, -2, 0), 32, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(label);
		
		// キャンセルボタン
		CreateCancelButton("OnCancelPushed");
	}
	
	public override void OnOpenFinished()
	{
		
	}

	public override void OnCloseFinished()
	{
		// The callback runs before the object is destroyed, so it sees the choice recorded by
		// whichever handler closed the dialog.
		if (mCallback != null)
		{
			mCallback(mSelectItem, mBoosterKind);
		}
		Destroy(gameObject);
	}
	
	public override void OnBackKeyPress()
	{
		// The back key behaves like Cancel, including its busy and state guards.
		OnCancelPushed(null);
	}

	public void OnUsePushed(GameObject go)
	{
		// The press is dropped while GetBusy is true or the state is not MAIN.
		if (GetBusy())
		{
			return;
		}
		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);
		mSelectItem = SELECT_ITEM.USE_COMPLETE;
		Close();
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
		
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		mSelectItem = SELECT_ITEM.CANCEL;
		Close();
	}
	
	/// <summary>
	/// Only one callback is held; a later call replaces an earlier one, and with none set the
	/// result is discarded.
	/// </summary>
	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
}
