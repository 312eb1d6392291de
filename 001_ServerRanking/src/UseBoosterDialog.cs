/*
 * A confirmation popup for using a booster. It shows the booster's localized name as the title,
 * its icon on a board, a description with usage text, and Yes and No buttons. Init must run before
 * BuildDialog, which reads the kind and the tutorial flag. Each button handler stores the choice
 * and calls Close, and OnCloseFinished passes the choice and the kind to the callback from
 * SetClosedCallback before it destroys the object. In tutorial mode an arrow points at Yes, and No
 * and the back key do nothing, so only Yes closes the dialog.
 */
using UnityEngine;


public class UseBoosterDialog : DialogBase
{
	public enum SELECT_ITEM
	{
		POSITIVE = 0,
		NEGATIVE,
	};
	public enum STATE
	{
		MAIN = 0,
		WAIT,
	};

	/// <summary>
	/// Written only by the two button handlers just before Close. Until then it holds POSITIVE, the
	/// enum's zero value.
	/// </summary>
	private UseBoosterDialog.SELECT_ITEM mSelectItem;
	public delegate void OnDialogClosed(UseBoosterDialog.SELECT_ITEM i, Def.BOOSTER_KIND kind);
	private UseBoosterDialog.OnDialogClosed mCallback = null;

	private Def.BOOSTER_KIND mBoosterKind;
	private bool mTutorialMode;
	
	/// <summary>
	/// Updated on every frame in Update. Neither state has per-frame work.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>( STATE.MAIN );

	public override void Start()
	{
		base.Start();
	}
	
	public override void Update()
	{
		base.Update();
		if (GetBusy()) {
			mState.Update();
			return;
		}
		switch(mState.GetStatus()) {
			case STATE.MAIN:
				break;
			case STATE.WAIT:
				break;
		}
		mState.Update();
	}
	
	public void Init(Def.BOOSTER_KIND kind, int remain, bool tutorialMode)
	{
		mBoosterKind = kind;
		mTutorialMode = tutorialMode;
	}
	
	public override void BuildDialog()
	{
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		JALTAROImage localizeAtlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage boosterPartsAtlas = SDGraphics.LoadImage(Res.IMAGE.PUZZLEHUD);
		UIFont font = SDGraphics.LoadFont();
		
		// The numeric kind builds the localization keys. A value of 3, for example, gives
		// "Booster3_Name", "Booster3_Desc" and "Booster3_Use".
		int bt = (int)mBoosterKind;
		
		// Filter.
		JALTAROImage filterAtlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
		UISprite filter = Util.CreateSprite("Filter", gameObject, filterAtlas);
		Util.SetSpriteInfo(filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
		filter.type = UIBasicSprite.Type.Sliced;	// スライスがオンの場合は6番以降の引数が無視される.
		filter.SetDimensions(3000, 3000);
		filter.color = new Color(0.0f, 0.0f, 0.0f, 0.35f);
		NGUITools.AddWidgetCollider(filter.gameObject);	// パネル外タップで閉じる対策

		
		// 入れ物.
		string title = Localization.Get("Booster" + bt + "_Name");
		InitDialogFrame(DIALOG_SIZE.LARGE, DIALOG_STYLE.TITLED, title, 0.0f, "61");
		
		string stageNameKey = string.Empty;
		string addText = string.Empty;
		// For kind value 6 the description key gets a suffix: "T" when the current stage's
		// LimitMoves is 0, else "M", as in "Booster6_DescT".
		if (bt == 6)
		{
			if(mGame.mCurrentStage.LimitMoves == 0)
			{
				stageNameKey = "T";
			}
			else
				stageNameKey = "M";
		}
		UISprite boardSprite = Util.CreateSprite("BoosterBoard", gameObject, boosterPartsAtlas);
		Util.SetSpriteInfo(boardSprite, "48", mBaseDepth + 2, new Vector3(0.0f, -220.0f, 0.0f), Vector3.one, false);
		
		
		string multiText = "";
		// Maps each kind to its icon sprite name, and a kind not listed keeps an empty name.
		// ADD_MOVES picks its icon by whether the current stage is lost on time.
		switch(mBoosterKind) {
		case Def.BOOSTER_KIND.WAVE:
			multiText = "126";
			break;
		case Def.BOOSTER_KIND.BOMB:
			multiText = "145";
			break;
		case Def.BOOSTER_KIND.RAINBOW:
			multiText = "125";
			break;
		case Def.BOOSTER_KIND.SELECT_ONE:
			multiText = "139";
			break;
		case Def.BOOSTER_KIND.RANDOM_THREE:
			multiText = "140";
			break;
		case Def.BOOSTER_KIND.SELECT_LINE:
			multiText = "141";
			break;
		case Def.BOOSTER_KIND.ADD_MOVES:
			if(Def.ToLose(mGame.mCurrentStage.StageType) == Def.STAGE_LOSE_CONDITION.TIME) 
			{
				multiText = "367";
			}
			else
				multiText = "353";
			break;
		case Def.BOOSTER_KIND.FORCE_SWAP:
			multiText = "370";
			break;
		case Def.BOOSTER_KIND.MP_POINTUP2:
			multiText = "445";
			break;
		case Def.BOOSTER_KIND.MP_POINTUP3:
			multiText = "446";
			break;
		case Def.BOOSTER_KIND.MP_POINTUP5:
			multiText = "447";
			break;
		case Def.BOOSTER_KIND.COLOR_CRUSH:
			multiText = "472";
			break;
		}
		
		UISprite boosterIcon = Util.CreateSprite("BoosterIcon", gameObject, atlas);
		Util.SetSpriteInfo(boosterIcon, multiText, mBaseDepth + 3, new Vector3(0.0f, -220.0f, 0.0f), Vector3.one, false);
		
		
		// The button row is at y -490, and the description sits 120 above it at -370. The board
		// and icon sit at -220.
		float bottom = -490;
		
		
		// ブースターの説明.
		string desc = Localization.Get("Booster" + bt + "_Desc" + stageNameKey) + addText;
		// Two LFCode strings are placed between the description and the "_Use" text.
		desc = desc + Localization.Get ("LFCode") + Localization.Get("LFCode");
		desc += Localization.Get("Booster" + bt + "_Use");
		UILabel descLabel = Util.CreateLabel("Desc", gameObject, font);
		Util.SetLabelInfo(descLabel, desc, mBaseDepth + 3, new Vector3(0, bottom + 120, 0.0f), 26, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(descLabel);

		Util.CreateLabel("Explain", gameObject, font);
		
		
		// いいえ.
		UIImageButton negativeButton = Util.CreateJellyImageButton("ButtonNegative", gameObject, localizeAtlas);
		// No is at x 130 and Yes at x -130, on the same row.
		Util.SetImageButtonInfo(negativeButton, "9", "9", "9", mBaseDepth + 4, new Vector3(130.0f, bottom, 0.0f), Vector3.one);
		Util.AddImageButtonMessage(negativeButton, gameObject, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
		
		// はい.
		UIImageButton positiveButton = Util.CreateJellyImageButton("ButtonPositive", gameObject, localizeAtlas);
		Util.SetImageButtonInfo(positiveButton, "8", "8", "8", mBaseDepth + 4, new Vector3(-130.0f, bottom, 0.0f), Vector3.one);
		Util.AddImageButtonMessage(positiveButton, gameObject, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
		
		// The arrow is removed again in OnPositivePushed.
		if (mTutorialMode) {
			mGame.mTutorial.SetTutorialArrow(gameObject, positiveButton.gameObject, false);
		}
	}
	
	public override void OnOpenFinished()
	{
	}
	
	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			mCallback(mSelectItem, mBoosterKind);
		}
		GameObject.Destroy(gameObject);
	}
	
	//AndroidのBackKey用.
	public override void OnBackKeyPress()
	{
		// The back key acts as No, so it is also ignored in tutorial mode.
		OnNegativePushed (null);
	}
	
	public void OnPositivePushed(GameObject go)
	{
		if (!GetBusy()) {
			// The tutorial arrow is removed before the dialog closes.
			if (mTutorialMode) {
				mGame.mTutorial.DeleteTutorialArrow();
			}
			mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_POSITIVE, -1 );
			mSelectItem = UseBoosterDialog.SELECT_ITEM.POSITIVE;
			Close();
		}
	}
	
	public void OnNegativePushed(GameObject go)
	{
		// In tutorial mode this does nothing, so the dialog stays open.
		if (!GetBusy() && !mTutorialMode) {
			mGame.Sound.PlaySe( Res.SOUND_INDEX.SE_NEGATIVE, -1 );
			mSelectItem = UseBoosterDialog.SELECT_ITEM.NEGATIVE;
			Close();
		}
	}
	
	public void SetClosedCallback(UseBoosterDialog.OnDialogClosed callback)
	{
		mCallback = callback;
	}
}
