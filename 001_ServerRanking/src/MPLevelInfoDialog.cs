/*
 * Shows the multiplayer stage-info dialog, where the player picks create room or join room and may
 * first buy or start a timed point-up booster. Init stores the layout options and the rule, then
 * InitDisp builds the widgets. The ALLROOM rule gets a shorter frame with only a join button;
 * other rules get the stage's win-condition title, a rule picture and both room buttons. The
 * booster area below is shared state: while the saved ReminingTimeBooster is positive it shows the
 * active booster and a countdown, otherwise it shows buttons for the boosters in the MP profile,
 * and Update switches between the two. Booster buttons open a buy or use dialog and hold the
 * dialog in WAIT until that dialog's close callback writes the booster kind and time, spends one
 * stock and saves, while tutorialMode decides which button handlers act.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Relies on inherited members such as mState, mGame, mBaseDepth, mDialogFrame and Close. Every
/// button handler below checks GetBusy and the MAIN state, so input is ignored while the dialog
/// animates or waits on a child dialog.
/// </summary>
public class MPLevelInfoDialog : LevelInfoDialog
{
    // UI tutorial用 のメンバーと列挙
    public TUTORIALMODE tutorialMode = TUTORIALMODE.NONE;
    /// <summary>
    /// JOINROOMONLY lets only the join button act and also skips the heart-shortage popup.
    /// CREATEROOMONLY lets only the create button act. BOOSTER_ONLY lets only the booster button
    /// returned by GetTutorialPUButton act. DISP_ONLY leaves every handled button inert, cancel and
    /// the back key included.
    /// </summary>
    public enum TUTORIALMODE
    {
        NONE,
        JOINROOMONLY,
        CREATEROOMONLY,
        BOOSTER_ONLY,
        DISP_ONLY,
    }

    /// <summary>
    /// Invoked from OnOpenFinished; when null, no notification is sent.
    /// </summary>
    protected OnDialogOpend mCallbackOpend = null;
    public delegate void OnDialogOpend();

    /// <summary>
    /// Invoked once a booster button has passed all its guards, before the buy or use dialog is
    /// created.
    /// </summary>
    protected OnPushBooster mCallbackPushBooster = null;
    public delegate void OnPushBooster();

    /// <summary>
    /// Invoked only after a purchase closes with SELECT and the booster has been started and saved;
    /// the use path never calls it.
    /// </summary>
    protected OnBuyBooster mCallbackBuyBooster = null;
    public delegate void OnBuyBooster();

    /// <summary>
    /// Root of the booster area. Both Create methods destroy the previous sheet first, so at most
    /// one booster sheet is attached at a time.
    /// </summary>
    private UISprite mBoosterSheet = null;
    /// <summary>
    /// Set once the countdown panel is built; Update uses it to choose between refreshing that
    /// panel and building it.
    /// </summary>
    private GameObject mBoosterRemingParent = null;
    private UILabel mBoosterReminingLabel = null;
    public UIImageButton mCreateRoomButton = null;
    public UIImageButton mJoinRoomButton = null;

    /// <summary>
    /// Set once the booster buttons are built. Update rebuilds the buttons only while this is null,
    /// and GetTutorialPUButton returns null until it is set.
    /// </summary>
    private GameObject mBoosterButtonParent = null;
    public UIImageButton mPUBooster0Button = null;

    private UIImageButton mPUBooster1Button = null;
    private UIImageButton mPUBooster2Button = null;

    /// <summary>
    /// Chosen in Init. ALLROOM switches InitDisp to the short join-only layout and makes the buy
    /// dialog use the MP_MAKEROOM place.
    /// </summary>
    private SeasonEvent4Dialog.RULE mRule = SeasonEvent4Dialog.RULE.COLLECT;
    /// <summary>
    /// Compared against the freshly formatted countdown in UpdateUseBoosterRemining.
    /// </summary>
    private string oldRTime = string.Empty;

    /// <summary>
    /// Must be assigned before InitDisp. The frame, room buttons, booster sheet and booster icons
    /// all take sprites from it, and the use dialogs receive it.
    /// </summary>
    public JALTAROImage eventAtlas;

    /// <summary>
    /// Kept so that OnBuyBoosterClosed can read EffectTimeSec from the dialog that just closed;
    /// mUseBoosterDialog plays the same role for OnUseBoosterClosed.
    /// </summary>
    private MPBuyBoosterDialog mBuyBoosterDialog = null;
    private MPUseBoosterDialog mUseBoosterDialog = null;



    /// <summary>
    /// Only stores values that are read later. mRule picks the layout in InitDisp, mbInfiniteLife
    /// picks the join-button art and the play-counter update, and mDarkFilter sets the filter
    /// alpha. Call it before InitDisp.
    /// </summary>
    public void Init(bool _center, bool _df, GameStateMain _GameStateMain, GameStateMap _GameStateMap,
        bool InfiniteLife,
        SeasonEvent4Dialog.RULE _rule = SeasonEvent4Dialog.RULE.COLLECT,
        int _courseNum = 0
        )
    {
        mDialogCenter = _center;
        mDarkFilter = _df;
        mGameStateMain = _GameStateMain;
        mGameStateMap = _GameStateMap;
        mbInfiniteLife = InfiniteLife;
        this.mRule = _rule;
    }

    void Awake()
    {
        IsAutoPlayAnim = false;
    }

    /// <summary>
    /// Runs base.Update first, then keeps the booster area in step with the saved timer while the
    /// dialog is idle in MAIN.
    /// </summary>
    public override void Update()
    {
        base.Update();

        switch (this.mState.GetStatus())
        {
        case STATE.MAIN:
            if (GetBusy() == false)
            {
                // A booster is active. If its panel exists, the countdown is refreshed; otherwise
                // whatever sheet is shown is replaced by the countdown panel, for example right
                // after OnBuyBoosterClosed sets a positive time.
                if( this.mGame.mPlayer.TrialEvent2SaveData.ReminingTimeBooster > 0.0 )
                {
                    if( this.mBoosterRemingParent != null )
                    {
                        UpdateUseBoosterRemining();
                    }
                    else
                    {
                        CreateUseBoosterRemining();
                    }
                }
                else
                {
                    // No booster is active, so the buttons are built only if they are missing.
                    // When the profile lists no boosters, the parent stays null and the build is
                    // tried again on later frames.
                    if( this.mBoosterButtonParent == null )
                        CreateUseBoosterButtons();
                }
            }
            break;
        }
    }

    /// <summary>
    /// Empty override: whatever the base class does at this point is replaced by nothing for this
    /// dialog.
    /// </summary>
    protected override void UpdateBoosterNum()
    {
    }

    /// <summary>
    /// Layout for the ALLROOM rule: the same full-screen filter, a 560x440 frame and a fixed title,
    /// followed by the booster area and a single centered join button.
    /// </summary>
    private void BuildAllRoomDialog()
    {
        JALTAROImage atlasFade = SDGraphics.LoadImage(Res.IMAGE.FADE);
        // A 3000x3000 sliced sprite with a collider covers the screen behind the dialog. The
        // collider is added even when mDarkFilter is false and the alpha is 0.
        UISprite filter = Util.CreateSprite("Filter", this.gameObject, atlasFade);
        Util.SetSpriteInfo(filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
        filter.type = UIBasicSprite.Type.Sliced;
        filter.SetDimensions(3000, 3000);
        filter.color = new Color(0f, 0f, 0f, mDarkFilter ? 0.35f : 0f);
        NGUITools.AddWidgetCollider(filter.gameObject);

        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
        UIFont font = SDGraphics.LoadFont();

        float offset = 0f;

        mDialogFrame = Util.CreateSprite("DlgBase", this.gameObject, eventAtlas);
        Util.SetSpriteInfo(mDialogFrame, "1", mBaseDepth + 1, new Vector3(0, -92, 0), Vector3.one, false);
        mDialogFrame.type = UIBasicSprite.Type.Advanced;
        mDialogFrame.centerType = UIBasicSprite.AdvancedType.Tiled;
        mDialogFrame.leftType = UIBasicSprite.AdvancedType.Tiled;
        mDialogFrame.topType = UIBasicSprite.AdvancedType.Tiled;
        mDialogFrame.rightType = UIBasicSprite.AdvancedType.Tiled;
        mDialogFrame.bottomType = UIBasicSprite.AdvancedType.Tiled;

        mDialogFrame.SetDimensions(560, 440);						//ダイアログフレームの横と縦
        // The root moves up to y 220 and the frame sits at -220 inside it, so the frame's center
        // lands on the parent's origin.
        mDialogFrame.gameObject.transform.localPosition = new Vector3(0f, -220f, 0f);

        this.gameObject.transform.localPosition = new Vector3(0f, 220f, offset);

        mTitleBoard = Util.CreateSprite("TitleBoard", this.gameObject, atlas);
        Util.SetSpriteInfo(mTitleBoard, "65", mBaseDepth + 2, Vector3.zero, Vector3.one, false);

        UILabel titleLabel = Util.CreateLabel("Title", this.gameObject, font);
        Util.SetLabelInfo(titleLabel, string.Empty, mBaseDepth + 3, Vector3.zero, 38, 0, 0, UIWidget.Pivot.Center);
        Util.SetLabelText(titleLabel, "ブースター選択");
        DialogBase.SetDialogLabelEffect(titleLabel);
        titleLabel.color = Color.white;
        titleLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
        titleLabel.SetDimensions(370, 38);

        mTitleLabel = titleLabel;

        // Picks the booster area from the saved timer; Update keeps it in sync after this.
        if( this.mGame.mPlayer.TrialEvent2SaveData.ReminingTimeBooster > 0 )
        {
            CreateUseBoosterRemining();
        }
        else
        {
            CreateUseBoosterButtons();
        }

        UIImageButton button;
        // デフォ値
        string key = "170";
        // パーティ設定
        MPProfile prof = GameMain.GetMPProfile();
        // Choice of join-button art: with auto room connect enabled, 219 for infinite life and 170
        // otherwise; with it disabled, 126.
        if (prof.IsEnableAutoRoomConnectAutoMatching())
        {
            if (this.mbInfiniteLife)
            {
                key = "219";
            }
            else
            {
                key = "170";
            }
        }
        else
        {
            // クイック接続アイコン
            key = "126";
        }
        button = Util.CreateJellyImageButton("ButtonJoin", this.gameObject, eventAtlas);
        // The button's y is -440 + 110 = -330 relative to the root, near the bottom edge of the
        // frame.
        Util.SetImageButtonInfo(button, key, key, key, mBaseDepth + 3, new Vector3(0f, -mDialogFrame.height + 110f, 0f), Vector3.one);
        Util.AddImageButtonMessage(button, this.gameObject, "OnJoinRoomPushed", UIButtonMessage.Trigger.OnClick);
        mJoinRoomButton = button;

        // The cancel button goes to OnCancelPushed, which the back key also uses.
        CreateCancelButton("OnCancelPushed");
    }

    /// <summary>
    /// ALLROOM returns after the short layout. Every other rule builds a 560x790 frame with the
    /// stage's title, description and rule picture, then the booster area, then the create and join
    /// buttons side by side.
    /// </summary>
    public override void InitDisp(JALTAROImage atlasHUDRULE)
    {
        if( this.mRule == SeasonEvent4Dialog.RULE.ALLROOM )
        {
            BuildAllRoomDialog();
            return;
        }

        JALTAROImage atlasFade = SDGraphics.LoadImage(Res.IMAGE.FADE);
        UISprite filter = Util.CreateSprite("Filter", this.gameObject, atlasFade);
        Util.SetSpriteInfo(filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
        filter.type = UIBasicSprite.Type.Sliced;
        filter.SetDimensions(3000, 3000);
        filter.color = new Color(0f, 0f, 0f, mDarkFilter ? 0.35f : 0f);
        NGUITools.AddWidgetCollider(filter.gameObject);

        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
        UIFont font = SDGraphics.LoadFont();

        UILabel titleLabel;
        string strTitle = string.Empty;
        string strDesc = string.Empty;
        string strColType = string.Empty;
        string strLimitTimeSec = string.Empty;
        UISprite sprite;
        float offset = 0f;

        // The limit-time text is built first so that each description below can embed it together
        // with BronzeScore.
        strLimitTimeSec = Util.MakeLText("LevelInfo_DescMPA", new object[] { this.mGame.mCurrentStage.LimitTimeSec });

        // One branch per win condition picks the title, the description key and the rule-picture
        // sprite. A condition not listed here leaves all three empty, so the title becomes a space
        // followed by the course text.
        if (Def.ToWin(mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.SCORE)
        {
            strTitle = Localization.Get("MultiLevelInfo Title Score");
            strDesc = Util.MakeLText("LevelInfo_DescMPB0", new object[] { strLimitTimeSec, mGame.mCurrentStage.BronzeScore });
            strColType = "1";
        }
        else if (Def.ToWin(mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.COLLECT)
        {
            strTitle = Localization.Get("MultiLevelInfo Title Collect");
            strDesc = Util.MakeLText("LevelInfo_DescMPB1", new object[] { strLimitTimeSec, mGame.mCurrentStage.BronzeScore });
            strColType = "5";
        }
        else if (Def.ToWin(mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.EATEN)
        {
            strTitle = Localization.Get("MultiLevelInfo Title Eaten");
            strDesc = Util.MakeLText("LevelInfo_DescMPB3", new object[] { strLimitTimeSec, mGame.mCurrentStage.BronzeScore });
            strColType = "3";
        }
        else if (Def.ToWin(mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.CLEAN)
        {
            strTitle = Localization.Get("MultiLevelInfo Title Jelly");
            strDesc = Util.MakeLText("LevelInfo_DescMPB4", new object[] { strLimitTimeSec, mGame.mCurrentStage.BronzeScore });
            strColType = "2";
        }
        else if (Def.ToWin(mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.SPECIAL_EATEN)
        {
            strTitle = Localization.Get("MultiLevelInfo Title SpecialDrops");
            strDesc = Util.MakeLText("LevelInfo_DescMPB5", new object[] { strLimitTimeSec, mGame.mCurrentStage.BronzeScore });
            strColType = "6";
        }
        else if (Def.ToWin(mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.PAIR)
        {
            strTitle = Localization.Get("MultiLevelInfo Title Heart");
            strDesc = Util.MakeLText("LevelInfo_DescMPB7", new object[] { strLimitTimeSec, mGame.mCurrentStage.BronzeScore });
            strColType = "7";
        }
        else if (Def.ToWin(mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.GROWNUP)
        {
            strTitle = Localization.Get("MultiLevelInfo Title Cake");
            strDesc = Util.MakeLText("LevelInfo_DescMPB8", new object[] { strLimitTimeSec, mGame.mCurrentStage.BronzeScore });
            strColType = "10";
        }
        else if (Def.ToWin(mGame.mCurrentStage.StageType) == Def.STAGE_WIN_CONDITION.FINDBUS)
        {
            strTitle = Localization.Get("MultiLevelInfo Title Gummy");
            strDesc = Util.MakeLText("LevelInfo_DescMPB9", new object[] { strLimitTimeSec, mGame.mCurrentStage.BronzeScore });
            strColType = "11";
        }

        strTitle = strTitle + " " + string.Format(Localization.Get("MultiLevelInfo Title Cource"), mGame.mCurrentStage.DisplayStageNumber);

        mDialogFrame = Util.CreateSprite("DlgBase", this.gameObject, eventAtlas);
        Util.SetSpriteInfo(mDialogFrame, "1", mBaseDepth + 1, new Vector3(0, -92, 0), Vector3.one, false);
        mDialogFrame.type = UIBasicSprite.Type.Advanced;
        mDialogFrame.centerType = UIBasicSprite.AdvancedType.Tiled;
        mDialogFrame.leftType = UIBasicSprite.AdvancedType.Tiled;
        mDialogFrame.topType = UIBasicSprite.AdvancedType.Tiled;
        mDialogFrame.rightType = UIBasicSprite.AdvancedType.Tiled;
        mDialogFrame.bottomType = UIBasicSprite.AdvancedType.Tiled;

        // A taller frame: with the root at y 350 and the frame at -388, the frame's center ends up
        // 38 below the parent's origin. The button rows below are measured from its height.
        mDialogFrame.SetDimensions(560, 790);
        mDialogFrame.gameObject.transform.localPosition = new Vector3(0f, -388f, 0f);

        this.gameObject.transform.localPosition = new Vector3(0f, 350f, offset);

        mTitleBoard = Util.CreateSprite("TitleBoard", this.gameObject, atlas);
        Util.SetSpriteInfo(mTitleBoard, "65", mBaseDepth + 2, Vector3.zero, Vector3.one, false);

        titleLabel = Util.CreateLabel("Title", this.gameObject, font);
        Util.SetLabelInfo(titleLabel, string.Empty, mBaseDepth + 3, Vector3.zero, 38, 0, 0, UIWidget.Pivot.Center);
        Util.SetLabelText(titleLabel, strTitle);
        DialogBase.SetDialogLabelEffect(titleLabel);
        titleLabel.color = Color.white;
        titleLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
        titleLabel.SetDimensions(370, 38);

        mTitleLabel = titleLabel;

        float lx = offset + 0f;
        // RuleSheet is pivoted at its bottom, at y -412. Its height sy positions the picture, and
        // the description sits 65 above the sheet's bottom.
        float dy = -412f;
        sprite = Util.CreateSprite("RuleSheet", this.gameObject, atlasHUDRULE);
        Util.SetSpriteInfo(sprite, "8", mBaseDepth + 2, new Vector3(lx, dy, 0f), Vector3.one, false, UIWidget.Pivot.Bottom);
        float sy = sprite.height;

        titleLabel = Util.CreateLabel("Desc", this.gameObject, font);
        Util.SetLabelInfo(titleLabel, strDesc, mBaseDepth + 4, new Vector3(lx, dy + 65f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
        DialogBase.SetDialogLabelEffect(titleLabel);
        titleLabel.SetDimensions(mDialogFrame.width - 80, 60);
        titleLabel.overflowMethod = UILabel.Overflow.ShrinkContent;

        sprite = Util.CreateSprite("RulePic", this.gameObject, atlasHUDRULE);
        // The picture's bottom sits 20 below the top of the sheet (dy + sy - 20).
        Util.SetSpriteInfo(sprite, strColType, mBaseDepth + 4, new Vector3(lx, dy + sy - 20, 0f), Vector3.one, false, UIWidget.Pivot.Bottom);
        // Width is fixed at 490 and height is scaled by 49/60 with truncation; for example, a
        // sprite 300 high becomes 245.
        sprite.SetDimensions(490, (int)(sprite.height * (49f / 60f)));

        if (this.mGame.mPlayer.TrialEvent2SaveData.ReminingTimeBooster > 0)
        {
            CreateUseBoosterRemining();
        }
        else
        {
            CreateUseBoosterButtons();
        }

        UIImageButton button;

        button = Util.CreateJellyImageButton("ButtonMakeRoom", this.gameObject, eventAtlas);
        // The buttons sit at x -140 and 140, at y -790 + 110 = -680.
        Util.SetImageButtonInfo(button, "125", "125", "125", mBaseDepth + 3, new Vector3(-140f, -mDialogFrame.height +110f , 0f), Vector3.one);
        Util.AddImageButtonMessage(button, this.gameObject, "OnMakeRoomPushed", UIButtonMessage.Trigger.OnClick);
        mCreateRoomButton = button;

        button = Util.CreateJellyImageButton("ButtonJoin", this.gameObject, eventAtlas);
        // The join art is 126 unless infinite life is on, in which case it is 219; unlike the
        // ALLROOM layout, this layout does not check the auto-match setting.
        string join_key = "126";
        if (this.mbInfiniteLife)
        {
            join_key = "219";
        }
        Util.SetImageButtonInfo(button, join_key, join_key, join_key, mBaseDepth + 3, new Vector3(140f, -mDialogFrame.height + 110f, 0f), Vector3.one);
        Util.AddImageButtonMessage(button, this.gameObject, "OnJoinRoomPushed", UIButtonMessage.Trigger.OnClick);
        mJoinRoomButton = button;


        CreateCancelButton("OnCancelPushed");
    }

    /// <summary>
    /// Replaces the booster sheet with one button per supported point-up booster listed in the MP
    /// profile, placed left to right in the order POINTUP2, POINTUP3, POINTUP5.
    /// </summary>
    private void CreateUseBoosterButtons()
    {
        // Destroys any existing sheet, whether it held buttons or the countdown, before the
        // profile is checked, so an empty booster list leaves no sheet at all.
        if (this.mBoosterSheet != null)
        {
            SDGraphics.SafeDestroy(this.mBoosterSheet.gameObject);
            this.mBoosterSheet = null;
            this.mBoosterButtonParent = null;
        }

        MPProfile mpprofile = GameMain.GetMPProfile();
        List<Def.BOOSTER_KIND> boosters = mpprofile.GetMPBoosters();
        if( boosters.Count < 1 )
        {
            return;
        }

        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
        string key;
        UIFont font = SDGraphics.LoadFont();

        UISprite boosterSheet = Util.CreateSprite("BoosterSheet", this.gameObject, eventAtlas);
        // The sheet's bottom sits 250 above the frame's bottom: y -540 in the 790 frame and -190
        // in the 440 frame. It is 50 narrower than the frame and 185 high.
        Util.SetSpriteInfo(boosterSheet, "178", mBaseDepth + 2, new Vector3(0, -mDialogFrame.height + 250, 0), Vector3.one, false, UIWidget.Pivot.Center);
        boosterSheet.pivot = UIWidget.Pivot.Bottom;
		boosterSheet.type = UIBasicSprite.Type.Sliced;
		boosterSheet.SetDimensions(mDialogFrame.width-50, 185);
		this.mBoosterSheet = boosterSheet;
        
        UILabel titleLabel = Util.CreateLabel("SelectBoosters", this.mBoosterSheet.gameObject, font);
        Util.SetLabelInfo(titleLabel, string.Empty, mBaseDepth + 3, new Vector3(0, boosterSheet.height - 13, 0), 24, 0, 0, UIWidget.Pivot.Top);
        titleLabel.spacingX = 2;
        string title = Util.MakeLText("MultiEvent Booster Title");
        Util.SetLabelText(titleLabel, title);
        DialogBase.SetDialogLabelEffect(titleLabel);
        titleLabel.SetDimensions(mDialogFrame.width - 30, 30);
        titleLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
        titleLabel.color = Color.white;

        UISprite line = Util.CreateSprite("BoosterLine", this.mBoosterSheet.gameObject, atlas);
        Util.SetSpriteInfo(line, "390", mBaseDepth + 3, new Vector3(0, boosterSheet.height - 10 - 35, 0), Vector3.one, false);

        
        this.mBoosterButtonParent = Util.CreateGameObject("btnParent", boosterSheet.gameObject);
        UIImageButton imgButton;
        float imgButtonX = -150;
        // The starting x centers the row for a 150 step: one button at 0, two at -75 and 75, three
        // at -150, 0 and 150. The count covers every kind in the list, but buttons are made only
        // for the three kinds checked below.
        switch(boosters.Count)
        {
        case 1:
            imgButtonX = 0 ;
            break;
        case 2:
            imgButtonX = -75;
            break;
        case 3:
        default:
            imgButtonX = -150;
            break;
        }
        float addButtonX = 150f;

        // isBooser is computed before this call creates any button, so GetTutorialPUButton sees
        // the button fields as they stand from an earlier build. If those fields are still null,
        // isBooser is false in BOOSTER_ONLY.
        UIImageButton tutorialButton = GetTutorialPUButton();
        bool isBooser = tutorialMode == TUTORIALMODE.NONE
            || ((tutorialMode == TUTORIALMODE.BOOSTER_ONLY) && (tutorialButton != null) && (mPUBooster0Button != null) && (object.ReferenceEquals(tutorialButton.gameObject, mPUBooster0Button.gameObject)));

        if (boosters.Contains(Def.BOOSTER_KIND.MP_POINTUP2))
        {
            key = "61";
            imgButton = Util.CreateJellyImageButton("ButtonBooster0", this.mBoosterButtonParent, eventAtlas);
			Util.SetImageButtonInfo(imgButton, key, key, key, mBaseDepth + 3, new Vector3(imgButtonX, boosterSheet.height - 115,0), Vector3.one); 
			JellyImageButton _jiBooster0 = imgButton.gameObject.GetComponent<JellyImageButton>() as JellyImageButton;
            Util.AddImageButtonMessage(imgButton, this.gameObject, "OnPUBooster0Pushed", UIButtonMessage.Trigger.OnClick);
			this.mPUBooster0Button = imgButton;
			// The same flag tints every button white or gray. In BOOSTER_ONLY the tint therefore
			// depends on whether the tutorial button is the POINTUP2 button.
			if (isBooser)
			{
				imgButton.target.color = Color.white;
			}
			else
			{
				imgButton.target.color = Color.gray;
			}
            imgButtonX += addButtonX;
        }
        
        if (boosters.Contains(Def.BOOSTER_KIND.MP_POINTUP3))
        {
            key = "63";
            imgButton = Util.CreateJellyImageButton("ButtonBooster1", this.mBoosterButtonParent, eventAtlas);
			Util.SetImageButtonInfo(imgButton, key, key, key, mBaseDepth + 3, new Vector3(imgButtonX, boosterSheet.height - 115,0), Vector3.one);
			JellyImageButton _jiBooster1 = imgButton.gameObject.GetComponent<JellyImageButton>() as JellyImageButton;
            Util.AddImageButtonMessage(imgButton, this.gameObject, "OnPUBooster1Pushed", UIButtonMessage.Trigger.OnClick);
			this.mPUBooster1Button = imgButton;
			if (isBooser)
			{
				imgButton.target.color = Color.white;
			}
			else
			{
				imgButton.target.color = Color.gray;
			}
            imgButtonX += addButtonX;
        }
        
        if (boosters.Contains(Def.BOOSTER_KIND.MP_POINTUP5))
        {
            key = "65";
            imgButton = Util.CreateJellyImageButton("ButtonBooster2", this.mBoosterButtonParent, eventAtlas);
            Util.SetImageButtonInfo(imgButton, key, key, key, mBaseDepth + 3, new Vector3(imgButtonX, boosterSheet.height - 115,0), Vector3.one); 
            Util.AddImageButtonMessage(imgButton, this.gameObject, "OnPUBooster2Pushed", UIButtonMessage.Trigger.OnClick);
			this.mPUBooster2Button = imgButton;
			if (isBooser)
			{
				imgButton.target.color = Color.white;
			}
			else
			{
				imgButton.target.color = Color.gray;
			}
            imgButtonX += addButtonX;
        }

        // The sale animation is placed at the sheet's top-left only while the MP booster campaign
        // runs and boosters are enabled for the current tutorial mode.
        if (this.mGame.IsMPBoosterCampeign() && isBooser)
        {
            UISsSprite sprite = Util.CreateUISsSprite("BoosterSaleAd", boosterSheet.gameObject, Res.ANIMATION_INDEX.POFF_SALE_L,
                           Vector3.zero, Vector3.one, mBaseDepth + 4);
            sprite.transform.localPosition = new Vector3(-247.5f, boosterSheet.height - 8, 0f);
        }
    }
    
    /// <summary>
    /// Returns the first existing booster button in the order 0, 1, 2, or null before the button
    /// parent has been built. The booster handlers compare against it to find the one button
    /// BOOSTER_ONLY allows.
    /// </summary>
    public UIImageButton GetTutorialPUButton()
    {
        if( this.mBoosterButtonParent == null )
            return null;
        
        UIImageButton target = null;
        if( target == null && mPUBooster0Button != null ) target = mPUBooster0Button;
        if( target == null && mPUBooster1Button != null ) target = mPUBooster1Button;
        if( target == null && mPUBooster2Button != null ) target = mPUBooster2Button;
        return target;
    }

    /// <summary>
    /// Replaces the booster sheet with a panel showing the active booster's pulsing icon and a
    /// countdown label. The label is stored in mBoosterReminingLabel for UpdateUseBoosterRemining.
    /// </summary>
    private void CreateUseBoosterRemining()
    {
        if (this.mBoosterSheet != null)
        {
            SDGraphics.SafeDestroy(this.mBoosterSheet.gameObject);
            this.mBoosterSheet = null;
            this.mBoosterRemingParent = null;
        }

        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
        UIFont font = SDGraphics.LoadFont();

        UISprite boosterSheet = Util.CreateSprite("BoosterSheet", this.gameObject, eventAtlas);
        Util.SetSpriteInfo(boosterSheet, "178", mBaseDepth + 2, new Vector3(0, -mDialogFrame.height + 250, 0), Vector3.one, false, UIWidget.Pivot.Center);
        boosterSheet.pivot = UIWidget.Pivot.Bottom;
        boosterSheet.type = UIBasicSprite.Type.Sliced;
        boosterSheet.SetDimensions(mDialogFrame.width - 50, 185);
        this.mBoosterSheet = boosterSheet;
        
        UILabel titleLabel = Util.CreateLabel("SelectBoosters", this.mBoosterSheet.gameObject, font);
        Util.SetLabelInfo(titleLabel, string.Empty, mBaseDepth + 3, new Vector3(0, boosterSheet.height - 13, 0), 24, 0, 0, UIWidget.Pivot.Top);
        titleLabel.spacingX = 2;
        string title = Util.MakeLText("Booster_PUTime_Use");
        Util.SetLabelText(titleLabel, title);
        DialogBase.SetDialogLabelEffect(titleLabel);
        titleLabel.SetDimensions(mDialogFrame.width - 30, 30);
        titleLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
        titleLabel.color = Color.white;

        UISprite line = Util.CreateSprite("BoosterLine", this.mBoosterSheet.gameObject, atlas);
        Util.SetSpriteInfo(line, "390", mBaseDepth + 3, new Vector3(0, boosterSheet.height - 10 - 35, 0), Vector3.one, false);

        this.mBoosterRemingParent = Util.CreateGameObject("RemingParent", boosterSheet.gameObject);

        string key = string.Empty;

        // Picks an icon for the active kind; any other kind leaves the key empty.
        switch ( this.mGame.mPlayer.TrialEvent2SaveData.UseBoosterKind )
        {
        case Def.BOOSTER_KIND.MP_POINTUP2:
            key = "62";
            break;
        case Def.BOOSTER_KIND.MP_POINTUP3:
            key = "64";
            break;
        case Def.BOOSTER_KIND.MP_POINTUP5:
            key = "66";
            break;
        }

        GameObject gameObjImg = Util.CreateGameObject( "iconpt", this.mBoosterRemingParent );
        gameObjImg.transform.localPosition = new Vector3(-70, boosterSheet.height - 115, 0);
        UISprite imgSprite = Util.CreateSprite("UseBoosterIcon", gameObjImg, eventAtlas);
        Util.SetSpriteInfo(imgSprite, key, mBaseDepth + 3, Vector3.zero, Vector3.one, false);

        // The icon scales towards 1.1 and back in a ping-pong loop with a time of 0.5.
        TweenUtil.ScaleTo(gameObjImg,
            new Vector3(1.1f , 1.1f ),
            iTween.EaseType.easeInOutSine,
            iTween.LoopType.pingPong,
            .5f);


        titleLabel = Util.CreateLabel("Remining", this.mBoosterRemingParent, font);
        
        // The initial text formats the remaining time plus 60. Later frames rewrite it through
        // UpdateUseBoosterRemining, which adds 1 instead.
        Util.SetLabelInfo(titleLabel,
            string.Format( Localization.Get("Booster_PUTime_UseTime"), StringUtils.TransTimeDoubleToMMSS(mGame.mPlayer.TrialEvent2SaveData.ReminingTimeBooster+60) ), 
            mBaseDepth + 4, new Vector3(20, boosterSheet.height - 115, 0), 32, 0, 0, UIWidget.Pivot.Left);
        
        DialogBase.SetDialogLabelEffect(titleLabel);
        titleLabel.color = Color.white;
        mBoosterReminingLabel = titleLabel;
    }

    /// <summary>
    /// Called from Update on each idle MAIN frame while the timer is positive. It needs
    /// mBoosterReminingLabel to have been set by CreateUseBoosterRemining.
    /// </summary>
    private void UpdateUseBoosterRemining()
    {
        string rstr = StringUtils.TransTimeDoubleToMMSS(mGame.mPlayer.TrialEvent2SaveData.ReminingTimeBooster + 1 );
        if( oldRTime != rstr )
        {
            mBoosterReminingLabel.text = 
                string.Format(
                    Localization.Get("Booster_PUTime_UseTime"),
                    rstr
                );
        }
    }

	//--------------------------------------------------------
	// override method

	public override void OnOpenFinished()
	{
		// Only forwards to the opened callback.
		if( mCallbackOpend != null ) mCallbackOpend();
	}

	public override void OnCloseStart()
	{

		// Both close hooks pass mSelectItem, set by whichever handler called Close, to the
		// callbacks held by the base class.
		if( mCloseStartCallback != null ) mCloseStartCallback(mSelectItem);
	}

	public override void OnCloseFinished()
	{

		if( mCallback != null ) mCallback(mSelectItem);
	}

	public override void OnBackKeyPress()
	{

		// The back key goes through the same guards as the cancel button, so it is ignored in any
		// tutorial mode and while the dialog is busy.
		OnCancelPushed (null);
	}


	/// <summary>
	/// Records the infinite-life choice, then asks the player data to spend a play. If that fails,
	/// the heart-purchase dialog opens on top and this dialog stays open; otherwise this dialog
	/// closes with MP_MAKEROOM.
	/// </summary>
	public void OnMakeRoomPushed(GameObject go)
	{
        // Create-room works outside tutorials and in the create-room-only tutorial.
        if (this.tutorialMode != TUTORIALMODE.NONE && this.tutorialMode != TUTORIALMODE.CREATEROOMONLY) return;
		if( GetBusy() ) return;
		if (mState.GetStatus() != STATE.MAIN) return;
        
        this.mGame.mPlayer.SetLastInfiniteLife(this.mbInfiniteLife);
        
        bool bPlay = this.mGame.mPlayer.PushPlayStageButton();
        
        // ハートたりないからダメみたい
        if(bPlay == false)
        {
            // Created under this dialog's parent with depth +10 so it draws above; this dialog
            // stays in MAIN.
            BuyHeartDialog dialog = Util.CreateGameObject("HeartDialog", this.transform.parent.gameObject).AddComponent<BuyHeartDialog>();
            dialog.SetBaseDepth(mBaseDepth + 10);
            dialog.Place = BuyHeartDialog.DIALOG_PLACE.MP;
            dialog.SetClosedCallback(OnHeartDialogClosed);
        }
        else
        {
            // The counter advances only when the key already exists; it is never created here.
            if(mbInfiniteLife && PlayerPrefs.HasKey("InfiniteLifePrevPlayCount"))
            {
                int nPlayCount = PlayerPrefs.GetInt("InfiniteLifePrevPlayCount");
                
                PlayerPrefs.SetInt("InfiniteLifePrevPlayCount", nPlayCount+1);
            }
            mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PLAY_BUTTON, -1, 1f);
            mSelectItem = SELECT_ITEM.MP_MAKEROOM;
            Close();
        }
	}
	
	/// <summary>
	/// Same flow as OnMakeRoomPushed, but it closes with MP_JOIN and only the JOINROOMONLY tutorial
	/// may use it.
	/// </summary>
	public void OnJoinRoomPushed(GameObject go)
	{
        if (this.tutorialMode != TUTORIALMODE.NONE && this.tutorialMode != TUTORIALMODE.JOINROOMONLY) return;
		if( GetBusy() ) return;
		if (mState.GetStatus() != STATE.MAIN) return;

        this.mGame.mPlayer.SetLastInfiniteLife(this.mbInfiniteLife);
        
        bool bPlay = this.mGame.mPlayer.PushPlayStageButton();
        // クイックマッチ中のチュートリアルで、ハート不足でポップアップが表示されるとチュートリアル終了してしまうためチュートリアル中ポップアップを無視する
        if (this.tutorialMode != TUTORIALMODE.JOINROOMONLY && bPlay == false)
        {
            BuyHeartDialog dialog = Util.CreateGameObject("HeartDialog", this.transform.parent.gameObject).AddComponent<BuyHeartDialog>();
            dialog.SetBaseDepth(mBaseDepth + 10);
            dialog.Place = BuyHeartDialog.DIALOG_PLACE.MP;
            dialog.SetClosedCallback(OnHeartDialogClosed);
        }
        else
        {
            if(mbInfiniteLife && PlayerPrefs.HasKey("InfiniteLifePrevPlayCount"))
            {
                int nPlayCount = PlayerPrefs.GetInt("InfiniteLifePrevPlayCount");
                
                PlayerPrefs.SetInt("InfiniteLifePrevPlayCount", nPlayCount+1);
            }
            
            // Also reached when the play was refused during the JOINROOMONLY tutorial.
            mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PLAY_BUTTON, -1, 1f);
            mSelectItem = SELECT_ITEM.MP_JOIN;
            Close();
        }
	}
	
	/// <summary>
	/// Blocked in every tutorial mode; otherwise it closes with CANCEL.
	/// </summary>
	public override void OnCancelPushed(GameObject go)
	{
        if (this.tutorialMode != TUTORIALMODE.NONE) return;
		if( GetBusy() ) return;
		if (mState.GetStatus() != STATE.MAIN) return;
        

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
		mSelectItem = SELECT_ITEM.CANCEL;
		Close();
	}

    /// <summary>
    /// Guards run in order: tutorial filter, busy, MAIN state, and no booster already running. With
    /// no stock the buy dialog opens, otherwise the use dialog opens, and both set WAIT.
    /// </summary>
    public void OnPUBooster0Pushed(GameObject go)
    {
        UIImageButton tutorialButton = GetTutorialPUButton();
        bool isBooser = tutorialMode == TUTORIALMODE.NONE
            || ((tutorialMode == TUTORIALMODE.BOOSTER_ONLY) && (tutorialButton != null) && (mPUBooster0Button != null) && (object.ReferenceEquals(tutorialButton.gameObject, mPUBooster0Button.gameObject)));
        if (!isBooser)return;

        if( GetBusy() ) return;
        if (mState.GetStatus() != STATE.MAIN) return;
        if( mGame.mPlayer.TrialEvent2SaveData.ReminingTimeBooster > 0 ) return;
        
        if( mCallbackPushBooster != null ) mCallbackPushBooster();
        
        // In BOOSTER_ONLY the buy dialog opens in its BOOSTER_BUY tutorial mode even when stock
        // remains.
        if( tutorialMode == TUTORIALMODE.BOOSTER_ONLY || mGame.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.MP_POINTUP2) == 0 )
        {
            MPBuyBoosterDialog dialog = Util.CreateGameObject("MPBuyBoosterDialog", this.transform.parent.gameObject).AddComponent<MPBuyBoosterDialog>();

            // The buy dialog's place depends on the rule: MP_MAKEROOM for ALLROOM, MP otherwise.
            if( mRule == SeasonEvent4Dialog.RULE.ALLROOM )
            {
                dialog.Place = BuyItemDialog.DIALOG_PLACE.MP_MAKEROOM;
            }
            else
            {
                dialog.Place = BuyItemDialog.DIALOG_PLACE.MP;
            }

            dialog.SetBaseDepth(mBaseDepth + 10);
            if(tutorialMode == TUTORIALMODE.BOOSTER_ONLY)
            {
                dialog.Init(Def.BOOSTER_KIND.MP_POINTUP2, MPBuyBoosterDialog.TUTORIALMODE.BOOSTER_BUY);
            }
            else
            {
                dialog.Init(Def.BOOSTER_KIND.MP_POINTUP2);
            }
            dialog.SetClosedCallback(OnBuyBoosterClosed);
            
            this.mBuyBoosterDialog = dialog;
            // WAIT makes Update skip the booster-area refresh and makes every handler return until
            // the close callback resets MAIN.
            mState.Reset(STATE.WAIT, true);
        }
        else
        {
            // とりあえず、購入するでブースターが貯まっているなら使うに。
            MPUseBoosterDialog dialog = Util.CreateGameObject("MPUseBoosterDialog", this.transform.parent.gameObject).AddComponent<MPUseBoosterDialog>();
            dialog.SetBaseDepth(mBaseDepth + 10);
            // Gives the use dialog the current stock and the event atlas.
            dialog.Init(Def.BOOSTER_KIND.MP_POINTUP2, mGame.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.MP_POINTUP2), this.eventAtlas);
            dialog.SetClosedCallback(this.OnUseBoosterClosed);
            
            this.mUseBoosterDialog = dialog;
            mState.Reset(STATE.WAIT, true);
        }
    }

    /// <summary>
    /// Same as OnPUBooster0Pushed but for POINTUP3. In BOOSTER_ONLY it passes the filter only when
    /// this is the tutorial button, and its buy dialog never gets a tutorial mode.
    /// </summary>
    public void OnPUBooster1Pushed(GameObject go)
    {
        UIImageButton tutorialButton = GetTutorialPUButton();
        bool isBooser = tutorialMode == TUTORIALMODE.NONE
            || ((tutorialMode == TUTORIALMODE.BOOSTER_ONLY) && (tutorialButton != null) && (mPUBooster1Button != null) && (object.ReferenceEquals(tutorialButton.gameObject, mPUBooster1Button.gameObject)));
        if (!isBooser) return;

        if( GetBusy() ) return;
        if (mState.GetStatus() != STATE.MAIN) return;
        if( mGame.mPlayer.TrialEvent2SaveData.ReminingTimeBooster > 0 ) return;
        
        if( mCallbackPushBooster != null ) mCallbackPushBooster();
        
        if( mGame.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.MP_POINTUP3) == 0 )
        {
            MPBuyBoosterDialog dialog = Util.CreateGameObject("MPBuyBoosterDialog", this.transform.parent.gameObject).AddComponent<MPBuyBoosterDialog>();
            
            if( mRule == SeasonEvent4Dialog.RULE.ALLROOM )
            {
                dialog.Place = BuyItemDialog.DIALOG_PLACE.MP_MAKEROOM;
            }
            else
            {
                dialog.Place = BuyItemDialog.DIALOG_PLACE.MP;
            }
            
            dialog.SetBaseDepth(mBaseDepth + 10);
            dialog.Init(Def.BOOSTER_KIND.MP_POINTUP3);
            dialog.SetClosedCallback(OnBuyBoosterClosed);
            
            this.mBuyBoosterDialog = dialog;
            mState.Reset(STATE.WAIT, true);
        }
        else
        {
            MPUseBoosterDialog dialog = Util.CreateGameObject("MPUseBoosterDialog", this.transform.parent.gameObject).AddComponent<MPUseBoosterDialog>();
            dialog.SetBaseDepth(mBaseDepth + 10);
            dialog.Init(Def.BOOSTER_KIND.MP_POINTUP3, mGame.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.MP_POINTUP3), this.eventAtlas);
            dialog.SetClosedCallback(this.OnUseBoosterClosed);
            
            this.mUseBoosterDialog = dialog;
            mState.Reset(STATE.WAIT, true);
        }
    }

    /// <summary>
    /// Same as OnPUBooster1Pushed but for POINTUP5, with the same tutorial filter and buy-or-use
    /// choice.
    /// </summary>
    public void OnPUBooster2Pushed(GameObject go)
    {
        UIImageButton tutorialButton = GetTutorialPUButton();
        bool isBooser = tutorialMode == TUTORIALMODE.NONE
            || ((tutorialMode == TUTORIALMODE.BOOSTER_ONLY) && (tutorialButton != null) && (mPUBooster2Button != null) && (object.ReferenceEquals(tutorialButton.gameObject, mPUBooster2Button.gameObject)));
        if (!isBooser) return;

        if( GetBusy() ) return;
        if (mState.GetStatus() != STATE.MAIN) return;
        if( mGame.mPlayer.TrialEvent2SaveData.ReminingTimeBooster > 0 ) return;
        
        if( mCallbackPushBooster != null ) mCallbackPushBooster();
        
        if( mGame.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.MP_POINTUP5) == 0 )
        {
            MPBuyBoosterDialog dialog = Util.CreateGameObject("MPBuyBoosterDialog", this.transform.parent.gameObject).AddComponent<MPBuyBoosterDialog>();
            
            if( mRule == SeasonEvent4Dialog.RULE.ALLROOM )
            {
                dialog.Place = BuyItemDialog.DIALOG_PLACE.MP_MAKEROOM;
            }
            else
            {
                dialog.Place = BuyItemDialog.DIALOG_PLACE.MP;
            }
            
            dialog.SetBaseDepth(mBaseDepth + 10);
            dialog.Init(Def.BOOSTER_KIND.MP_POINTUP5);
            dialog.SetClosedCallback(OnBuyBoosterClosed);
            
            this.mBuyBoosterDialog = dialog;
            mState.Reset(STATE.WAIT, true);
        }
        else
        {
            MPUseBoosterDialog dialog = Util.CreateGameObject("MPUseBoosterDialog", this.transform.parent.gameObject).AddComponent<MPUseBoosterDialog>();
            dialog.SetBaseDepth(mBaseDepth + 10);
            dialog.Init(Def.BOOSTER_KIND.MP_POINTUP5, mGame.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.MP_POINTUP5), this.eventAtlas);
            dialog.SetClosedCallback(this.OnUseBoosterClosed);
            
            this.mUseBoosterDialog = dialog;
            mState.Reset(STATE.WAIT, true);
        }
    }

    /// <summary>
    /// Always returns to MAIN; only a SELECT result starts the booster.
    /// </summary>
    public void OnBuyBoosterClosed(MPBuyBoosterDialog.SELECT_ITEM i, Def.BOOSTER_KIND kind, int EffectTime)
    {
        mState.Reset(STATE.MAIN, true);

        if( i == MPBuyBoosterDialog.SELECT_ITEM.SELECT )
        {
            this.mGame.mPlayer.TrialEvent2SaveData.UseBoosterKind = kind;
            // The duration comes from the dialog's EffectTimeSec, not from the EffectTime
            // argument. A positive value makes the next Update replace the buttons with the
            // countdown.
            this.mGame.mPlayer.TrialEvent2SaveData.ReminingTimeBooster = this.mBuyBoosterDialog.EffectTimeSec;

            // One unit of the chosen point-up kind is spent; any other kind changes no stock.
            switch(kind)
            {
            case Def.BOOSTER_KIND.MP_POINTUP2:
            case Def.BOOSTER_KIND.MP_POINTUP3:
            case Def.BOOSTER_KIND.MP_POINTUP5:
                this.mGame.mPlayer.SubBoosterNum(kind, 1);
                break;
            }

            // Saved before the buy callback runs.
            this.mGame.Save();

            if( mCallbackBuyBooster != null ) mCallbackBuyBooster();

            // Cleared only on SELECT; any other result keeps the reference until the next buy
            // dialog replaces it.
            mBuyBoosterDialog = null;
        }
    }

    /// <summary>
    /// Mirrors OnBuyBoosterClosed for a YES result from the use dialog, but without the buy
    /// callback.
    /// </summary>
    public void OnUseBoosterClosed(MPUseBoosterDialog.SELECT_ITEM i, Def.BOOSTER_KIND kind)
    {
        mState.Reset(STATE.MAIN, true);
        
        if( i == MPUseBoosterDialog.SELECT_ITEM.YES )
        {
            this.mGame.mPlayer.TrialEvent2SaveData.UseBoosterKind = kind;
            this.mGame.mPlayer.TrialEvent2SaveData.ReminingTimeBooster = this.mUseBoosterDialog.EffectTimeSec;
            
            switch(kind)
            {
            case Def.BOOSTER_KIND.MP_POINTUP2:
            case Def.BOOSTER_KIND.MP_POINTUP3:
            case Def.BOOSTER_KIND.MP_POINTUP5:
                this.mGame.mPlayer.SubBoosterNum(kind, 1);
                break;
            }

            this.mGame.Save();

            mUseBoosterDialog = null;
        }
    }

    /// <summary>
    /// Each setter replaces any earlier callback; passing null turns that notification off.
    /// </summary>
    public void SetOpendCallback(OnDialogOpend callback)
    {
        this.mCallbackOpend = callback;
    }
    
    public void SetPushBoosterCallback(OnPushBooster callback)
    {
        this.mCallbackPushBooster = callback;
    }

    public void SetBuyBoosterCallback(OnBuyBooster callback)
    {
        this.mCallbackBuyBooster = callback;
    }
}
