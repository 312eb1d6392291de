/*
 * A level start dialog for a planet tour event, built on the shared LevelInfoDialog. BuildDialog
 * lays out every widget at once: a hidden frame, a rule sheet, the play button, a booster sheet
 * with up to three booster slots and an optional infinite-life icon. It locks the booster offer on
 * tutorial stages and when the player's playable max level is 6 or lower. SetEventAtlas must be
 * called before BuildDialog, because the rule and booster sheets use that atlas. Play presses go
 * to an optional callback; OnPlay gives callers a way back into the base play logic.
 */
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class PlanetTourLevelInfoDialog : LevelInfoDialog
{
    JALTAROImage mEventAtlas = null;

    /// <summary>
    /// Start only forwards to the base class, while Awake and InnerStart below are overridden with
    /// empty bodies, so the base versions of those two never run for this dialog.
    /// </summary>
    public override void Start()
    {
        base.Start();
    }

    public override void Awake()
    {
        
    }
    
    protected override void InnerStart()
    {
        
    }

    public void SetEventAtlas(JALTAROImage atlas)
    {
        mEventAtlas = atlas;
    }

    public override void BuildDialog()
    {
        int stageNumber = mGame.mCurrentStage.StageNumber;

        bool isBoosterSaleCampeignPeriod = false;

        // The booster offer opens only once the playable max level is above 6. For example, 7 sets
        // the flag and 6 leaves it false.
        if (mGame.mPlayer.PlayableMaxLevel > 6)
            isBoosterSaleCampeignPeriod = true;
        
        // チュートリアルステージならブースター使用不可.
        mTutorialStage = false;
        Def.TUTORIAL_INDEX tutorialIndex = Def.TUTORIAL_INDEX.NONE;
        Def.TutorialStartData startData = Def.GetTutorialStartData(stageNumber, out tutorialIndex);
        // All three checks must pass: the stage has a tutorial, that tutorial restricts boosters,
        // and it has started.
        if (tutorialIndex != Def.TUTORIAL_INDEX.NONE
            && startData.checkBooster == true
            && mGame.mTutorial.IsTutorialStart(tutorialIndex) == true)
        {
            mTutorialStage = true;
        }

        // Passes true when the booster offer is closed or this is a tutorial stage.
        mFreeBooster.Init(isBoosterSaleCampeignPeriod == false || mTutorialStage == true);

        // Copies the free booster's expiration date into shared game state right after Init.
        mGame.mDailyPreBoosterExpirationDate = mFreeBooster.ExpirationDate;

        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
        JALTAROImage atlasL = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
        JALTAROImage atlasA = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
        
        UIFont font = SDGraphics.LoadFont();
        
        UILabel label;
        
        string desc;

        if (mGame.mEventMode == true)
            desc = mGame.mEventName + mGame.mCurrentStage.DisplayStageNumber;
        else if (mGame.mTrialEventMode == true)
            desc = mGame.mEventName + mGame.mCurrentStage.DisplayStageNumber;
        else
            desc = Localization.Get("LevelInfo_Level") + mGame.mCurrentStage.DisplayStageNumber;

        //背景.
        mDialogFrame = Util.CreateSprite("DlgBase", gameObject, atlas);
        Util.SetSpriteInfo(mDialogFrame, "61", mBaseDepth + 1, Vector3.zero
            , Vector3.one, false, UIWidget.Pivot.Center);
        mDialogFrame.type = UIBasicSprite.Type.Advanced;
        mDialogFrame.centerType = UIBasicSprite.AdvancedType.Tiled;
        mDialogFrame.leftType = UIBasicSprite.AdvancedType.Tiled;
        mDialogFrame.topType = UIBasicSprite.AdvancedType.Tiled;
        mDialogFrame.rightType = UIBasicSprite.AdvancedType.Tiled;
        mDialogFrame.bottomType = UIBasicSprite.AdvancedType.Tiled;
        mDialogFrame.SetDimensions(560, 300);
        mDialogFrame.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        // The frame is drawn transparent. It still serves as the layout reference: its 560 by 300
        // size places the play button, booster sheet and heart icon.
        mDialogFrame.color = Color.clear;

        gameObject.transform.localPosition = new Vector3(0, 0, 0);

        desc = "";

        // クリア条件タイトル.//クリア条件テキスト.
        var decSheetName = "";
        GetWinConditionDesc(out desc, out decSheetName);
        
        //ルールシート
        float sheetX = 0.0f;
        float sheetY = -92.0f;
        // This needs the atlas given to SetEventAtlas, so that call has to come first.
        UISprite sheetRule = Util.CreateSprite("RuleSheet", gameObject, mEventAtlas);
        Util.SetSpriteInfo(sheetRule, "84", mBaseDepth + 2, new Vector3(sheetX, sheetY, 0)
            , Vector3.one, false, UIWidget.Pivot.Bottom);

        var sheetRuleH = sheetRule.height;
        
        sheetRule.type = UIBasicSprite.Type.Sliced;
        sheetRule.SetDimensions(460, 71);

        // ルール説明.
        label = Util.CreateLabel("Desc", gameObject, font);
        Util.SetLabelInfo(label, desc, mBaseDepth + 4, new Vector3(sheetX, sheetY + 32, 0), 28, 0, 0, UIWidget.Pivot.Center);
        DialogBase.SetDialogLabelEffect(label);
        label.SetDimensions(mDialogFrame.width - 80, 60);
        label.overflowMethod = UILabel.Overflow.ShrinkContent;

        // A rule button exists only when rule data has at least one entry. Its position (216, 39)
        // is local to the rule sheet, which is its parent.
        if (mRuleData != null && mRuleData.Count >= 1)
        {
            UIImageButton button2 = Util.CreateJellyImageButton("ButtonRule", sheetRule.gameObject, atlasA);
            Util.SetImageButtonInfo(button2, "177", "177", "177", mBaseDepth + 5, new Vector3(216, 39, 0), Vector3.one);
            Util.AddImageButtonMessage(button2, gameObject, "OnRulePushed", UIButtonMessage.Trigger.OnClick);
            mRuleButton = button2;
            mRuleButtonJelly = mRuleButton.GetComponent<JellyImageButton>();
        }

        UIImageButton button = Util.CreateJellyImageButton("ButtonPlay", gameObject, atlasL);
        // Placed under the frame at y = -300 - 60 = -360.
        Util.SetImageButtonInfo(button, "3", "3", "3", mBaseDepth + 3, new Vector3(0, -mDialogFrame.height - 60, 0)
            , Vector3.one);
        Util.AddImageButtonMessage(button, gameObject, "OnPlayPushed", UIButtonMessage.Trigger.OnClick);
        mPlayButtonJelly = button.gameObject.GetComponent<JellyImageButton>();
        
        {
            // This covers the case where infinite life was already active when the dialog opened.
            // SetAfterInfiniteHeart handles the case where it turns on later.
            if (mbInfiniteLife)
            {
                CreateInfiniteHeartIcon(atlas);
            }
        }

        UISprite boosterSheet = Util.CreateSprite("BoosterSheet", gameObject, mEventAtlas);
        // The sheet first sits at y = -300 + 86 = -214. Its pivot then changes to Bottom, so baseY
        // is -214 and the sheet's top edge is at -214 + 185 = -29.
        Util.SetSpriteInfo(boosterSheet, "25", mBaseDepth + 2, new Vector3(0, (-mDialogFrame.height + 86), 0), Vector3.one
            , false, UIWidget.Pivot.Center);
        
        boosterSheet.pivot = UIWidget.Pivot.Bottom;
        boosterSheet.type = UIBasicSprite.Type.Sliced;
        boosterSheet.SetDimensions(mDialogFrame.width - 50, 185);
        
        float baseY = boosterSheet.transform.localPosition.y;

        label = Util.CreateLabel("SelectBoosters", gameObject, font);
        // Placed from the sheet's top: the title at -29 - 13 = -42, the divider at -29 - 45 = -74,
        // and the booster buttons at -29 - 115 = -144.
        Util.SetLabelInfo(label, "", mBaseDepth + 3, new Vector3(0, baseY + boosterSheet.height - 13, 0)
            , 24, 0, 0, UIWidget.Pivot.Top);
        label.spacingX = 2;
        if (isBoosterSaleCampeignPeriod)
        {
            desc = Util.MakeLText("LevelInfo_SelectBoosters");
        }
        else
        {
            desc = Util.MakeLText("LevelInfo_SelectBoostersNG");
        }
        Util.SetLabelText(label, desc);
        DialogBase.SetDialogLabelEffect(label);
        label.SetDimensions(mDialogFrame.width - 30, 30);
        label.overflowMethod = UILabel.Overflow.ShrinkContent;
        label.color = Color.white;

        UISprite boosterLine = Util.CreateSprite("BoosterLine", gameObject,atlas);
        Util.SetSpriteInfo(boosterLine, "390", mBaseDepth + 3,
        new Vector3(0f, baseY + boosterSheet.height - 10f - 35f),
        Vector3.one, false, UIWidget.Pivot.Center);
        
        // All three counts are reset to -1 before any slot is built, so a slot whose kind is NONE
        // keeps -1.
        mNum[0] = -1;
        mNum[1] = -1;
        mNum[2] = -1;
        
        // Each slot is built only if it has a booster kind. The slots sit at x = -150, 0 and 150,
        // and each one fills its own index in the label, image and check arrays.
        if (GetBoosterSlot(0) != Def.BOOSTER_KIND.NONE)
            CreateBoosterButton(GetBoosterSlot(0), 0, -150, baseY + boosterSheet.height - 17f - 98f, mGame.mUseBooster0, isBoosterSaleCampeignPeriod,
                                atlas, font, out mBoosterNumLabel[0], out mBoosterNumImage[0], out mBoosterCheck[0]);
        if (GetBoosterSlot(1) != Def.BOOSTER_KIND.NONE)
            CreateBoosterButton(GetBoosterSlot(1), 1, 0, baseY + boosterSheet.height - 17f - 98f, mGame.mUseBooster1, isBoosterSaleCampeignPeriod,
                                atlas, font, out mBoosterNumLabel[1], out mBoosterNumImage[1], out mBoosterCheck[1]);
        if (GetBoosterSlot(2) != Def.BOOSTER_KIND.NONE)
            CreateBoosterButton(GetBoosterSlot(2), 2, 150, baseY + boosterSheet.height - 17f - 98f, mGame.mUseBooster2, isBoosterSaleCampeignPeriod,
                                atlas, font, out mBoosterNumLabel[2], out mBoosterNumImage[2], out mBoosterCheck[2]);

        // Called only after all slots have been created.
        UpdateBoosterNum();

        // The sale animation appears only when the pre-campaign check passes, the offer is open
        // and the stage is not a tutorial. It sits at y = -29 + 21 = -8, left of center.
        if (mGame.IsBeforeBoosterCampeign() == true
            && isBoosterSaleCampeignPeriod == true
            && mTutorialStage == false)
        {
            UISsSprite sale = Util.CreateUISsSprite("BoosterSaleAd", gameObject,
                Res.ANIMATION_INDEX.POFF_SALE_L, Vector3.zero, Vector3.one, mBaseDepth + 4);
            var o = sale.gameObject;
            o.transform.localPosition = new Vector3(-247.5f, baseY + boosterSheet.height - 8f);
        }

        // When a recommended booster is available, every button that exists is disabled. Each one
        // is null-checked because the rule button depends on rule data, and the skip and cancel
        // buttons are not created here.
        if (IsEnableRecommendBooster())
        {
            if(mPlayButtonJelly != null){
                mPlayButtonJelly.SetButtonEnable(false);
            }
            if( mSkipButtonJelly != null ){
                mSkipButtonJelly.SetButtonEnable(false);
            }
            if (mRuleButtonJelly != null)
            {
                mRuleButtonJelly.SetButtonEnable(false);
            }
            
            if (mCancelButtonJelly != null)
            {
                mCancelButtonJelly.SetButtonEnable(false);
            }
        }
    }

	//無限ライフ関連　---------------------------------
	public bool IsInfiniteHeart(){
		return mbInfiniteLife;
	}

    /// <summary>
    /// The flag check keeps repeated calls from adding a second heart and cloud.
    /// </summary>
    public void SetAfterInfiniteHeart()
    {
        if (mbInfiniteLife == false)
        {
            JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);

            CreateInfiniteHeartIcon(atlas);
            mbInfiniteLife = true;
        }
    }

    /// <summary>
    /// The heart and the cloud share the position (185, -355), next to the play button. The cloud
    /// is one depth lower, so it draws behind the heart.
    /// </summary>
    private void CreateInfiniteHeartIcon(JALTAROImage atlas)
    {
        UISprite heart = Util.CreateSprite("InfiniteHeart", gameObject, atlas);
        Util.SetSpriteInfo(heart, "408", mBaseDepth + 3,
                            new Vector3(185.0f, -mDialogFrame.height - 55.0f, 0.0f), Vector3.one,
                            false, UIWidget.Pivot.Center);

        //無限の雲作成
        UISprite cacheCloud = Util.CreateSprite("InfiniteCloud", gameObject, atlas);

        Util.SetSpriteInfo(cacheCloud, "411", mBaseDepth + 2, new Vector3(185.0f, -mDialogFrame.height - 55.0f, 0.0f),
                            Vector3.one, true, UIWidget.Pivot.Center);

    }
    
    private System.Action OnPlayPushedCallBack = null;

    public void SetPlayPushedCallBack(System.Action callback)
    {  
        OnPlayPushedCallBack = callback;
    }

    /// <summary>
    /// When a callback is set it fully replaces the default play handling. The method returns false
    /// on both paths.
    /// </summary>
    public bool OnPlayPushed(GameObject go)
    {
        if (OnPlayPushedCallBack != null)
        {
            OnPlayPushedCallBack();
        } else {
            OnPlay();
        }
        return false;
    }

    public bool OnPlay()
    {
        // This calls the base OnPlayPushed directly rather than this class's override. A play
        // callback can therefore call OnPlay to continue the normal start without looping back
        // into itself.
        return base.OnPlayPushed(null);
    }

    /// <summary>
    /// An empty body means the back key does nothing while this dialog is open.
    /// </summary>
    public override void OnBackKeyPress()
    {
    }
}
