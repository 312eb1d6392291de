/*
 * Builds a dialog that shows the player's stars on one map page against three star thresholds, and
 * lets the player claim each threshold's reward once. BuildDialog reads the player's star count
 * and per-slot claim flags. It draws a progress gauge with threshold markers and three reward
 * panels; each panel shows either a received mark or a claim button, which is disabled while stars
 * are short. The button handlers pass one slot's data to ItemRecivePushed. That method rechecks
 * the slot, records the claim, grants the reward through AddItem, saves, reports to ServerCram,
 * and holds the dialog in WAIT until the confirmation closes. A tutorial may also start once
 * opening finishes, and it holds WAIT until its sequence ends.
 */
using UnityEngine;
using System;

public class RoadBlockRewardDialog : DialogBase {
    /// <summary>
    /// Signature of the close callback; it is invoked from OnCloseFinished just before the dialog's
    /// GameObject is destroyed, and a null callback is skipped.
    /// </summary>
    public delegate void OnDialogClosed();
    private OnDialogClosed mCallback = null;
   
    /// <summary>
    /// MAIN is the only state in which the reward and cancel handlers act; WAIT blocks them while a
    /// confirmation or tutorial dialog is on top.
    /// </summary>
    public enum STATE {
        MAIN = 0,
        WAIT,
    }

    private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);
    /// <summary>
    /// Set by Init; BuildDialog and every handler dereference it, so Init has to run before the
    /// dialog is built.
    /// </summary>
    private MapPageData mMapPageData;

    /// <summary>
    /// A claim button field stays null when its slot was already claimed at build time;
    /// ItemRecivePushed checks for null before hiding it.
    /// </summary>
    private JellyImageButton mButtonRecieveItem1 = null;
    private JellyImageButton mButtonRecieveItem2 = null;
    private JellyImageButton mButtonRecieveItem3 = null;
    /// <summary>
    /// A received mark is created either in BuildDialog for slots already claimed or later by
    /// ItemRecivePushed, which gets the field by ref so the new sprite is stored here.
    /// </summary>
    private UISprite mGetIcon1 = null;
    private UISprite mGetIcon2 = null;
    private UISprite mGetIcon3 = null;
    /// <summary>
    /// The three reward frames serve as parents for late-created received marks and as the tutorial
    /// arrow's target.
    /// </summary>
    private UISprite mGetBg1 = null;
    private UISprite mGetBg2 = null;
    private UISprite mGetBg3 = null;
    /// <summary>
    /// Exists only from TutorialStart until OnTutorialFinished sees the last step of a sequence,
    /// then it is destroyed and reset to null.
    /// </summary>
    private UISprite mTutoFilter = null;


    /// <summary>
    /// Only stores its arguments; the dialog's content is built later from them.
    /// </summary>
    public void Init(MapPageData data,OnDialogClosed close_callback)
    {
        mMapPageData = data;
        mCallback = close_callback;
    }
    public override void Start()
    {
        //ステータス
        base.Start();
    }

    /// <summary>
    /// The state machine ticks every frame, whether or not the dialog is busy; the busy check
    /// changes nothing here.
    /// </summary>
    public override void Update() {
        base.Update();
        if (GetBusy()) {
            mState.Update();
            return;
        }
        mState.Update();
    }
    //ダイアログ作成
    public override void BuildDialog() {
        base.BuildDialog();
        //画像読み込み
        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
        JALTAROImage atlasL = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
        JALTAROImage localatlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEMAPHUD);
        JALTAROImage atlasMap = SDGraphics.LoadImage(Res.IMAGE.MAPHUD);
        UIFont font = SDGraphics.LoadFont();


        //ベースを作成するよ
        InitDialogFrame(DIALOG_SIZE.LARGE_TALL, DIALOG_STYLE.NONTITLED, string.Empty, 0.0f, "426");

        //タイトル
        UISprite dialogTitle = Util.CreateSprite("TitleBoard", this.gameObject, localatlas);
        Util.SetSpriteInfo(dialogTitle, "14", mBaseDepth + 2, new Vector3(0f, 0f, 0f), Vector3.one, false);

        UILabel caption = Util.CreateLabel("Desc", this.gameObject, font);
        Util.SetLabelInfo(caption, Localization.Get("RoadBlockReward_Desc"), mBaseDepth + 2, new Vector3(0f,-286, 0), 24, 0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(caption);



        //報酬欄
        UISprite ItemBG = Util.CreateSprite("Charm", this.gameObject, atlasMap);
        Util.SetSpriteInfo(ItemBG, "34", mBaseDepth + 3, new Vector3(-200, -22, 0), Vector3.one, false);


        //星欄
        UISprite starFrame = Util.CreateSprite("StarPlate", this.gameObject, atlasMap);
        Util.SetSpriteInfo(starFrame, "40", mBaseDepth + 2, new Vector3(120, -102.5f, 0), Vector3.one, false);

        UILabel startLabel = Util.CreateLabel("StartNUM", starFrame.gameObject, font);
        // Star count is read once at build time; panel dimming and button enablement below all
        // compare against this snapshot.
        int currentStarsNum = mGame.mPlayer.GotMapStars(mMapPageData);
        int MaxStarsNum = mMapPageData.GetMaxStarNum();
        Util.SetLabelInfo(startLabel, string.Format("{0}/{1}", currentStarsNum, MaxStarsNum), mBaseDepth + 3, new Vector3(23, -5, 0), 30, 0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(startLabel);

        //進捗バー
        UISprite starGauge = Util.CreateSprite("StarGauge", this.gameObject, atlasMap);
        Util.SetSpriteInfo(starGauge, "38", mBaseDepth + 4, new Vector3(0, -189, 0), Vector3.one, false);
        starGauge.type = UIBasicSprite.Type.Advanced;
        starGauge.leftType = UIBasicSprite.AdvancedType.Tiled;
        starGauge.rightType = UIBasicSprite.AdvancedType.Tiled;
        starGauge.topType = UIBasicSprite.AdvancedType.Tiled;
        starGauge.bottomType = UIBasicSprite.AdvancedType.Tiled;
        starGauge.centerType = UIBasicSprite.AdvancedType.Tiled;
        starGauge.SetDimensions(510, 95);
        // The gauge's fill runs from -barHalfSize to +barHalfSize, 410 units in all, and every
        // marker x below is mapped into that span.
        float barHalfSize = 205f;
        //バー画像と判定が逆向きに処理を行っている。だからマイナスしてる

        //所有数によるサイズ計算
        UISprite retGauge = Util.CreateSprite("StarBar", starGauge.gameObject, atlasMap);
        // Left pivot at -barHalfSize makes the bar grow rightward from the gauge's left end as its
        // width increases.
        Util.SetSpriteInfo(retGauge, "39", mBaseDepth + 5, new Vector3(-barHalfSize, 15, 0), Vector3.one, false, UIWidget.Pivot.Left);
        // Width is 410 / max × current, truncated to int; with 45 max stars and 30 collected,
        // 410/45×30 ≈ 273.3, so the bar is 273 wide.
        retGauge.SetDimensions((int)((float)(barHalfSize * 2) / (float)MaxStarsNum * (float)(currentStarsNum)), 26);
        retGauge.type = UIBasicSprite.Type.Sliced;

        UISprite starLine1 = Util.CreateSprite("starLine1", starGauge.gameObject, atlas);
        // Marker x is -205 + 410 / max × threshold; with 45 max stars and a threshold of 15 that
        // is -205 + 136.7 ≈ -68.3.
        Util.SetSpriteInfo(starLine1, "420", mBaseDepth + 6, new Vector3(-barHalfSize + (float)(barHalfSize * 2) / (float)MaxStarsNum * (float)(mMapPageData.roadBlockReward1Stars), 13, 0), Vector3.one, false);

        UISprite starLine2 = Util.CreateSprite("starLine2", starGauge.gameObject, atlas);
        Util.SetSpriteInfo(starLine2, "420", mBaseDepth + 6, new Vector3(-barHalfSize + (float)(barHalfSize * 2) / (float)MaxStarsNum * (float)(mMapPageData.roadBlockReward2Stars), 13, 0), Vector3.one, false);

        UISprite starLine3 = Util.CreateSprite("starLine3", starGauge.gameObject, atlas);
        Util.SetSpriteInfo(starLine3, "420", mBaseDepth + 6, new Vector3(-barHalfSize + (float)(barHalfSize * 2) / (float)MaxStarsNum * (float)(mMapPageData.roadBlockReward3Stars), 13, 0), Vector3.one, false);

        UILabel startLineLabel1 = Util.CreateLabel("StartLineNum1", starGauge.gameObject, font);
        // The label's x uses the same mapping as the matching marker, so the text sits under its
        // line; the text itself is a fixed string.
        Util.SetLabelInfo(startLineLabel1, "15", mBaseDepth + 6, new Vector3(-barHalfSize + (float)(barHalfSize * 2) / (float)MaxStarsNum * (float)(mMapPageData.roadBlockReward1Stars), -25, 0), 30, 0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(startLineLabel1);
	startLineLabel1.color = Color.white;

        UILabel startLineLabel2 = Util.CreateLabel("StartLineNum2", starGauge.gameObject, font);
        Util.SetLabelInfo(startLineLabel2, "30", mBaseDepth + 6, new Vector3(-barHalfSize + (float)(barHalfSize * 2) / (float)MaxStarsNum * (float)(mMapPageData.roadBlockReward2Stars), -25, 0), 30, 0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(startLineLabel2);
	startLineLabel2.color = Color.white;

        UILabel startLineLabel3 = Util.CreateLabel("StartLineNum3", starGauge.gameObject, font);
        Util.SetLabelInfo(startLineLabel3, "45", mBaseDepth + 6, new Vector3(-barHalfSize + (float)(barHalfSize * 2) / (float)MaxStarsNum * (float)(mMapPageData.roadBlockReward3Stars), -25, 0), 30, 0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(startLineLabel3);
	startLineLabel3.color = Color.white;

        //アイテム１

        UISprite frame1 = Util.CreateSprite("StarRewardBg1", this.gameObject, atlasMap);
        // The three reward frames sit at x -170, 0 and 170, each 174 wide, so neighbours leave a
        // small gap.
        Util.SetSpriteInfo(frame1, "35", mBaseDepth + 2, new Vector3(-170, -480, 0), Vector3.one, false);
        frame1.SetDimensions(174, 300);
        frame1.type = UIBasicSprite.Type.Sliced;
        mGetBg1 = frame1;
        UISprite frame2 = Util.CreateSprite("StarRewardBg2", this.gameObject, atlasMap);
        Util.SetSpriteInfo(frame2, "36", mBaseDepth + 2, new Vector3(0, -480, 0), Vector3.one, false);
        frame2.SetDimensions(174, 300);
        frame2.type = UIBasicSprite.Type.Sliced;
        mGetBg2 = frame2;
        UISprite frame3 = Util.CreateSprite("StarRewardBg3", this.gameObject, atlasMap);
        Util.SetSpriteInfo(frame3, "37", mBaseDepth + 2, new Vector3(170, -480, 0), Vector3.one, false);
        frame3.SetDimensions(174, 300);
        frame3.type = UIBasicSprite.Type.Sliced;
        mGetBg3 = frame3;


        // A 0.7 grey is used to darken panels whose threshold is not yet reached.
        float itemSunkenScale = 0.7f;
        Color itemColorSunken = new Color(itemSunkenScale, itemSunkenScale, itemSunkenScale);

        UILabel itemStarNum1 = Util.CreateLabel("ItemStarNum1", frame1.gameObject, font);
        Util.SetLabelInfo(itemStarNum1, mMapPageData.roadBlockReward1Stars.ToString(), mBaseDepth + 3, new Vector3(15, 118, 0), 30, 0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(itemStarNum1);
	itemStarNum1.color = Color.white;

        UILabel itemNum1 = Util.CreateLabel("Item1Num", frame1.gameObject, font);
        Util.SetLabelInfo(itemNum1, mMapPageData.roadBlockReward1Num.ToString(), mBaseDepth + 3, new Vector3(20, -40, 0), 26, 0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(itemNum1);


        float itemScale1 = 1f;
        // GetImageName returns the sprite name and writes the icon scale through the ref argument.
        string itemName1 = GetImageName(mMapPageData.roadBlockReward1Kind, mMapPageData.roadBlockReward1Param, ref itemScale1);
        UISprite item1 = null;
        // Partner rewards take their icon from a companion atlas chosen by the reward param; all
        // other kinds use the HUD atlas.
        if (IsRewardPartner(mMapPageData.roadBlockReward1Kind))
        {
            JALTAROImage partnerAtrasAtlas = SDGraphics.LoadImage(Res.GetCompanionAtrasType(mMapPageData.roadBlockReward1Param));//Companion_Icon_Atras

            item1 = Util.CreateSprite("Item1Image", frame1.gameObject, partnerAtrasAtlas);
        }
        else
        {
            item1 = Util.CreateSprite("Item1Image", frame1.gameObject, atlas);
        }
        Util.SetSpriteInfo(item1, itemName1, mBaseDepth + 3, new Vector3(0, 30, 0), new Vector3(itemScale1, itemScale1, 1.0f), false);

        // A strict less-than test, so a slot whose threshold equals the current star count counts
        // as reached and is not dimmed.
        if (currentStarsNum < mMapPageData.roadBlockReward1Stars)
        {
            frame1.color = itemColorSunken;
            itemStarNum1.color = itemColorSunken;
            // Multiplying keeps the label's own tint; Unity's Color-by-float product also scales
            // alpha, so this label fades as well as darkening.
            itemNum1.color *= itemSunkenScale;
            item1.color = itemColorSunken;
        }
        //受け取った後
        if (mGame.mPlayer.IsGetedRoadBlockReward(mMapPageData.pageIndex, (int)Def.ROADBLOCKLEVELREWARD.ITEM1))
        {
            mGetIcon1 = Util.CreateSprite("GetImage", frame1.gameObject, atlasMap);
            Util.SetSpriteInfo(mGetIcon1, "41", mBaseDepth + 4, new Vector3(-0, -100, 0), Vector3.one, false);
        }
        else
        {
            //受け取り状態
            UIImageButton recieveItem1 = Util.CreateJellyImageButton("ButtonReciveItem1", frame1.gameObject, atlasL);
            Util.SetImageButtonInfo(recieveItem1, "101", "101", "101", mBaseDepth + 3, new Vector3(-0, -100, 0), Vector3.one);
            Util.AddImageButtonMessage(recieveItem1, this.gameObject, "OnRecieveItem1Pushed", UIButtonMessage.Trigger.OnClick);
            mButtonRecieveItem1 = recieveItem1.GetComponent<JellyImageButton>();

            //starsが足りないなら
            if (currentStarsNum < mMapPageData.roadBlockReward1Stars || mGame.mPlayer.IsGetedRoadBlockReward(mMapPageData.pageIndex,(int)Def.ROADBLOCKLEVELREWARD.ITEM1))
            {
                mButtonRecieveItem1.SetButtonEnable(false);
            }
        }


        //アイテム２

        UILabel itemStarNum2 = Util.CreateLabel("Item2StarNum", frame2.gameObject, font);
        Util.SetLabelInfo(itemStarNum2, mMapPageData.roadBlockReward2Stars.ToString(), mBaseDepth + 3, new Vector3(15, 118, 0), 30, 0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(itemStarNum2);
	itemStarNum2.color = Color.white;

        UILabel itemNum2 = Util.CreateLabel("Item2Num", frame2.gameObject, font);
        Util.SetLabelInfo(itemNum2, mMapPageData.roadBlockReward2Num.ToString(), mBaseDepth + 3, new Vector3(20, -40, 0), 26, 0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(itemNum2);


        float itemScale2 = 1f;
        string itemName2 = GetImageName(mMapPageData.roadBlockReward2Kind, mMapPageData.roadBlockReward2Param, ref itemScale2);
        UISprite item2 = null;
        if (IsRewardPartner(mMapPageData.roadBlockReward2Kind))
        {
            JALTAROImage partnerAtrasAtlas = SDGraphics.LoadImage(Res.GetCompanionAtrasType(mMapPageData.roadBlockReward2Param));//Companion_Icon_Atras

            item2 = Util.CreateSprite("Item2Image", frame2.gameObject, partnerAtrasAtlas);

        }
        else
        {
            item2 = Util.CreateSprite("Item2Image", frame2.gameObject, atlas);
        }
        Util.SetSpriteInfo(item2, itemName2, mBaseDepth + 3, new Vector3(0, 30, 0), new Vector3(itemScale2, itemScale2, 1.0f), false);

        if (currentStarsNum < mMapPageData.roadBlockReward2Stars)
        {
            frame2.color = itemColorSunken;
            itemStarNum2.color = itemColorSunken;
            itemNum2.color *= itemSunkenScale;
            item2.color = itemColorSunken;
        }
        //受け取った後
        if (mGame.mPlayer.IsGetedRoadBlockReward(mMapPageData.pageIndex, (int)Def.ROADBLOCKLEVELREWARD.ITEM2))
        {
            mGetIcon2 = Util.CreateSprite("GetImage", frame2.gameObject, atlasMap);
            Util.SetSpriteInfo(mGetIcon2, "41", mBaseDepth + 4, new Vector3(-0, -100, 0), Vector3.one, false);
        }
        else
        {
            //受け取り状態
            UIImageButton recieveItem2 = Util.CreateJellyImageButton("ButtonReciveItem2", frame2.gameObject, atlasL);
            Util.SetImageButtonInfo(recieveItem2, "101", "101", "101", mBaseDepth + 3, new Vector3(-0, -100, 0), Vector3.one);
            Util.AddImageButtonMessage(recieveItem2, this.gameObject, "OnRecieveItem2Pushed", UIButtonMessage.Trigger.OnClick);
            mButtonRecieveItem2 = recieveItem2.GetComponent<JellyImageButton>();

            //starsが足りないなら
            if (currentStarsNum < mMapPageData.roadBlockReward2Stars || mGame.mPlayer.IsGetedRoadBlockReward(mMapPageData.pageIndex, (int)Def.ROADBLOCKLEVELREWARD.ITEM2))
            {
                mButtonRecieveItem2.SetButtonEnable(false);
            }
        }



        //アイテム３
        UILabel itemStarNum3 = Util.CreateLabel("Item3StarNum", frame3.gameObject, font);
        Util.SetLabelInfo(itemStarNum3, mMapPageData.roadBlockReward3Stars.ToString(), mBaseDepth + 3, new Vector3(15, 118, 0), 30, 0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(itemStarNum3);
	itemStarNum3.color = Color.white;

        UILabel itemNum3 = Util.CreateLabel("Item3Num", frame3.gameObject, font);
        Util.SetLabelInfo(itemNum3, mMapPageData.roadBlockReward3Num.ToString(), mBaseDepth + 3, new Vector3(20, -40, 0), 26, 0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(itemNum3);

        float itemScale3 = 1f;
        string itemName3 = GetImageName(mMapPageData.roadBlockReward3Kind, mMapPageData.roadBlockReward3Param, ref itemScale3);
        UISprite item3 = null;
        if (IsRewardPartner(mMapPageData.roadBlockReward3Kind))
        {
            JALTAROImage partnerAtrasAtlas = SDGraphics.LoadImage(Res.GetCompanionAtrasType(mMapPageData.roadBlockReward3Param));//Companion_Icon_Atras

            item3 = Util.CreateSprite("Item3Image", frame3.gameObject, partnerAtrasAtlas);
        }
        else
        {
            item3 = Util.CreateSprite("Item3Image", frame3.gameObject, atlas);
        }
        Util.SetSpriteInfo(item3, itemName3, mBaseDepth + 3, new Vector3(0, 30, 0), new Vector3(itemScale3, itemScale3, 1.0f), false);

        if (currentStarsNum < mMapPageData.roadBlockReward3Stars)
        {
            frame3.color = itemColorSunken;
            itemStarNum3.color = itemColorSunken;
            itemNum3.color *= itemSunkenScale;
            item3.color = itemColorSunken;
        }


        //受け取った後
        if (mGame.mPlayer.IsGetedRoadBlockReward(mMapPageData.pageIndex,(int)Def.ROADBLOCKLEVELREWARD.ITEM3))
        {
            mGetIcon3 = Util.CreateSprite("GetImage", frame3.gameObject, atlasMap);
            Util.SetSpriteInfo(mGetIcon3, "41", mBaseDepth + 4, new Vector3(-0, -100, 0), Vector3.one, false);
        }
        else
        {
            //受け取り状態
            UIImageButton recieveItem3 = Util.CreateJellyImageButton("ButtonReciveItem3", frame3.gameObject, atlasL);
            Util.SetImageButtonInfo(recieveItem3, "101", "101", "101", mBaseDepth + 3, new Vector3(-0, -100, 0), Vector3.one);
            Util.AddImageButtonMessage(recieveItem3, this.gameObject, "OnRecieveItem3Pushed", UIButtonMessage.Trigger.OnClick);
            mButtonRecieveItem3 = recieveItem3.GetComponent<JellyImageButton>();

            //starsが足りないなら
            if (currentStarsNum < mMapPageData.roadBlockReward3Stars || mGame.mPlayer.IsGetedRoadBlockReward(mMapPageData.pageIndex, (int)Def.ROADBLOCKLEVELREWARD.ITEM3))
            {
                mButtonRecieveItem3.SetButtonEnable(false);
            }
        }
        //バツボタン
        CreateCancelButton("OnCancelPushed");

        //フィルター
        JALTAROImage filterAtlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
        UISprite Filter = Util.CreateSprite("Filter", this.gameObject, filterAtlas);
        Util.SetSpriteInfo(Filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
        Filter.type = UIBasicSprite.Type.Sliced;
        Filter.SetDimensions(3000, 3000);
        Filter.color = new Color(0f, 0f, 0f, 0.35f);

        // The collider makes the filter absorb touches, so widgets behind the dialog cannot be
        // pressed.
        NGUITools.AddWidgetCollider(Filter.gameObject);


        // Counted on every build of this dialog; ItemRecivePushed later sends this count to the
        // server as part of the claim report.
        mGame.mPlayer.CountUpOpenRoadBlockNum(mMapPageData.pageIndex);
    }



    //ボタン受け取り処理
    public void OnRecieveItem1Pushed(GameObject go)
    {
        // Each claim handler ignores clicks while the dialog is animating or while state is WAIT,
        // so a second tap cannot open another confirmation.
        if (GetBusy())
        {
            return;
        }

        if (mState.GetStatus() != STATE.MAIN)
        {
            return;
        }

        // The icon field goes by ref so that a mark created inside the helper is kept in the field
        // for this slot.
        ItemRecivePushed(mMapPageData.roadBlockReward1Stars, (int)Def.ROADBLOCKLEVELREWARD.ITEM1,
            ref mGetIcon1, mGetBg1,
            mButtonRecieveItem1, mMapPageData.roadBlockReward1Kind, mMapPageData.roadBlockReward1Param, mMapPageData.roadBlockReward1Num);

    }
    public void OnRecieveItem2Pushed(GameObject go)
    {
        if (GetBusy())
        {
            return;
        }

        if (mState.GetStatus() != STATE.MAIN)
        {
            return;
        }

        ItemRecivePushed(mMapPageData.roadBlockReward2Stars, (int)Def.ROADBLOCKLEVELREWARD.ITEM2,
            ref mGetIcon2, mGetBg2,
            mButtonRecieveItem2, mMapPageData.roadBlockReward2Kind, mMapPageData.roadBlockReward2Param, mMapPageData.roadBlockReward2Num);
    
    }
    public void OnRecieveItem3Pushed(GameObject go)
    {
        if (GetBusy())
        {
            return;
        }

        if (mState.GetStatus() != STATE.MAIN)
        {
            return;
        }

        ItemRecivePushed(mMapPageData.roadBlockReward3Stars, (int)Def.ROADBLOCKLEVELREWARD.ITEM3,
            ref mGetIcon3, mGetBg3,
            mButtonRecieveItem3, mMapPageData.roadBlockReward3Kind, mMapPageData.roadBlockReward3Param, mMapPageData.roadBlockReward3Num);

    }

    /// <summary>
    /// Common claim path for all three slots; the slot's threshold, claim index, widgets and reward
    /// data come from the calling handler.
    /// </summary>
    private void ItemRecivePushed(int starsNum, int ItemIndex, ref UISprite getIcon, UISprite getbg, JellyImageButton imgButton,
        string rwkind, int rwparam, int rwnum)
    {

        int currentStarsNum = mGame.mPlayer.GotMapStars(mMapPageData);
        // Re-reads live stars and the claim flag, so a stale or repeated click grants nothing.
        if (currentStarsNum < starsNum || mGame.mPlayer.IsGetedRoadBlockReward(mMapPageData.pageIndex, (int)ItemIndex))
        {
            return;
        }

        //取ったことに表示変え
        if (getIcon == null)
        {
            JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.MAPHUD);
            getIcon = Util.CreateSprite("GetImage", getbg.gameObject, atlas);
            Util.SetSpriteInfo(getIcon, "41", mBaseDepth + 4, new Vector3(-0, -100, 0), Vector3.one, false);
        }
        if (imgButton != null)
        {
            NGUITools.SetActive(imgButton.gameObject, false);
        }
        //取ったことをセーブ
        mGame.mPlayer.GetedRoadBlockReward(mMapPageData.pageIndex, (int)ItemIndex);
        // The flag is true only when a heart reward went to the gift box, and it picks the message
        // shown below.
        bool mailBox_Flg =  AddItem(rwkind, rwparam, rwnum, Localization.Get("RoadBlockreward_GiftMessage"));
        mGame.Save();

        int roadBlockLevel = mMapPageData.roadBlockLevel;
        int rewardcnt = (int)ItemIndex;
        // roadCnt is the open count that BuildDialog increments, read after this build's
        // increment.
        int roadCnt = mGame.mPlayer.GetOpenRoadBlockNum(mMapPageData.pageIndex);
        int playerLevel = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel;
        int lifeCnt = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
        int totalStar = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;
        // Claim analytics are sent with no completion callback, so the flow below does not wait on
        // the server.
        ServerCram.RoadBlockRewardRecieve(roadBlockLevel, rewardcnt,roadCnt, playerLevel, lifeCnt, totalStar, null);
        //報酬表示
        ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", this.transform.parent.gameObject).AddComponent<ConfirmDialog>();
        string message = string.Empty;
        if (mailBox_Flg)
        {
            message = Localization.Get("RoadBlockReward_RewardDesc_MailBox");
        }
        else
        {
            message = Localization.Get("RoadBlockReward_RewardDesc");
        }
        dialog.Init(Localization.Get("RoadBlockReward_RewardTitle"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
        dialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(OnGetRewardTConfirmClosed));
        dialog.SetBaseDepth(mBaseDepth + 10);

        // WAIT blocks every handler here until OnGetRewardTConfirmClosed returns the state to
        // MAIN.
        mState.Reset(STATE.WAIT, true);

    }
    public void OnGetRewardTConfirmClosed(ConfirmDialog.SELECT_ITEM item)
    {
        mState.Change(STATE.MAIN);
    }
    //チュートリアル用
    private void TutorialStartSub_Message(Def.TUTORIAL_INDEX index)
    {
        mGame.mTutorial.TutorialStart(index, true);


        TutorialMessageDialog dialog = Util.CreateGameObject("TutMessageDialog", this.transform.parent.gameObject).AddComponent<TutorialMessageDialog>();
        // Offsets, skip visibility and next-step flag come from TUTORIAL_START_DATA at the step's
        // index; the x offset is fixed at -90.
        dialog.Init(index, Def.TUTORIAL_START_DATA[(int)index].dialogOfsY, -90f, Def.TUTORIAL_START_DATA[(int)index].showSkip, Def.TUTORIAL_START_DATA[(int)index].isNext(),false);
        dialog.SetDarkFilterFlag(false);
        dialog.SetBaseDepth(mBaseDepth + 10);
        //ここより上には何も表示してはならない(前のダイアログのボタンが効いてしうため）
        dialog.SetClosedCallback(new TutorialMessageDialog.OnDialogClosed(OnTutorialFinished));


        switch (index)
        {
            case Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP8A_0:
                mGame.mTutorial.SetTutorialArrow2(mGetBg2.gameObject, mButtonRecieveItem2.gameObject, new Vector3(0f, 160f, 0f), true);
                break;
        }
    }
    /// <summary>
    /// Closes a tutorial step by clearing all arrows and fingers; a skip may move the index forward
    /// before the next step is looked up.
    /// </summary>
    public void OnTutorialFinished(Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem)
    {
        mGame.mTutorial.TutorialComplete(index);

        mGame.mTutorial.DeleteTutorialArrow();
        mGame.mTutorial.DeleteTutorialAllow2();
        mGame.mTutorial.DeleteTutorialFinger();
        mGame.mTutorial.DeleteTutorialFinger2();

        if (selectItem == TutorialMessageDialog.SELECT_ITEM.SKIP)
        {
            index = mGame.mTutorial.TutorialSkip(index);
        }
        
        // With no next step the sequence is over: the tutorial filter goes, another tutorial may
        // start, and MAIN returns only if none did.
        if (Def.TUTORIAL_START_DATA[(int)index].nextIndex == Def.TUTORIAL_INDEX.NONE)
        {
            //チュートリアルの一連が終了したならここで、フィルターを消してあげる

            if (mTutoFilter != null)
            {
                GameObject.Destroy(mTutoFilter.gameObject);
                mTutoFilter = null;
            }

            bool tf = TutorialStartCheck();
            if (tf == false)
            {
                mState.Change(STATE.MAIN);
            }
        }
        else
        {
            
            // Otherwise the next step opens directly, and the filter and WAIT state stay in place.
            TutorialStartSub_Message(Def.TUTORIAL_START_DATA[(int)index].nextIndex);
        }
    }
    
    /// <summary>
    /// Tutorials are checked only once the open animation has finished, so their arrows are placed
    /// on widgets that are already on screen.
    /// </summary>
    public override void OnOpenFinished()
    {
        //ダイアログが表示されたタイミングでコールしてほしい

        TutorialStartCheck();

    }
    /// <summary>
    /// The generic roadblock reward tutorial takes priority. The map-8A one additionally requires
    /// page index 7 and the player's playable max level to equal this page's roadblock level.
    /// Returns true when a tutorial was started.
    /// </summary>
    public bool TutorialStartCheck()
    {
        if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.ROADBLOCK_REWARD_0))
        {
            TutorialStart(Def.TUTORIAL_INDEX.ROADBLOCK_REWARD_0);
            return true;
        }
        else if (mGame.mTutorial.IsTutorialStart(Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP8A_0)==true
            && mMapPageData.pageIndex==7 && mGame.mPlayer.PlayableMaxLevel==mMapPageData.roadBlockLevel)
        {
            TutorialStart(Def.TUTORIAL_INDEX.ROADBLOCK_RENEW_MAP8A_0);
            return true;
        }
        return false;
    }
    //指示を引き継ぎたいので、別ファンクションにしている
    private void TutorialStart(Def.TUTORIAL_INDEX index)
    {

        TutorialStartSub_Message(index);

        //フィルター
        JALTAROImage filterAtlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
        mTutoFilter = Util.CreateSprite("Filter", this.gameObject, filterAtlas);
        Util.SetSpriteInfo(mTutoFilter, "2", mBaseDepth + 9, Vector3.zero, Vector3.one, false);
        mTutoFilter.type = UIBasicSprite.Type.Sliced;
        mTutoFilter.SetDimensions(3000, 3000);
        mTutoFilter.color = new Color(0f, 0f, 0f, 0.65f);
        NGUITools.AddWidgetCollider(mTutoFilter.gameObject);

        mState.Change(STATE.WAIT);
    }





    /// <summary>
    /// Runs after the close animation: the caller is notified first, then the dialog removes its
    /// own GameObject.
    /// </summary>
    public override void OnCloseFinished()
    {
        if (mCallback != null)
        {
            mCallback();
        }
        //終了時
        Destroy(gameObject);
    }

    /// <summary>
    /// The back key goes through the cancel handler, so the same busy and MAIN guards apply.
    /// </summary>
    public override void OnBackKeyPress()
    {
        OnCancelPushed(null);
    }

    //キャンセルボタン押下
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

        // Plays the negative sound effect before closing, giving the same feedback for the cancel
        // button and the back key.
        mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1);

        Close();
    }
    public override void Close()
    {
        //終了させる
        base.Close();
    }

    //以下画像処理
    public bool AddItem(string kind, int param, int num, string from)
    {
        GiftItem giftItem = new GiftItem();
        giftItem.FromName = from;
        //ハートならハートセット
        if (kind == "HEART")
        {
            //全回復を反映したタイミングで残りが足りないなら、GIFt小箱に入れちゃう
            if ( (mGame.mPlayer.LifeCount + num) > mGame.mPlayer.MaxLifeCount)
            {
                //小箱に入れちゃうよ
                giftItem.GiftKind = GiftKind.ITEM;
                giftItem.ItemKind = 1;//ハート
                giftItem.Quantity = num;
                //ギフトに追加
                mGame.AddGiftLocal(giftItem, Def.ITEM_GET_KIND.ROADBLOCK);
                return true;
            }

            mGame.mPlayer.AddLifeCount(num);
            return false;
        }
        else if (kind == "BOOSTER")
        {
            // The reward param is read as the booster kind, and the ROADBLOCK source tag goes
            // along with the grant.
            mGame.AddBoosterWithCRAM((Def.BOOSTER_KIND)param, num,Def.ITEM_GET_KIND.ROADBLOCK,0);
            return false;
        }
        else if (kind == "GEM")
        {
            // A gem reward updates the player's balance, the running secondary-currency total and
            // the marketing tracker, then reports the gain through ServerCram.
            mGame.mPlayer.AddDollar(num, false);
	    mGame.mOptions.TotalSecondaryCurrency += num;
            SingletonMonoBehaviour<Marketing>.Instance.Give("Gem", num);
            int SecondaryCurrencyTypeA = 0;
            ServerCram.GetGem(8, 9999, "0", 0, num, 0
                , mGame.mPlayer.CurrentEventID, mGame.mPlayer.CurrentLevel
                , mGame.mPlayer.mPurchaseSegment, mGame.mPlayer.mPurchaseAmount, mGame.mPlayer.mPurchaseArppu, mGame.mPlayer.mTotalPurchaseAmount
                , mGame.mPlayer.mMonthlyPurchaseSegment, mGame.mPlayer.mMonthlyPurchaseAmount
                , SecondaryCurrencyTypeA, null);
            return false;
        }
        else if (kind == "TICKET")
        {
            mGame.mPlayer.AddOtherItemNum(Def.OTHERITEM_KIND.ROADBLOCKTICKET, num);
            return false;
        }
        // A kind matching none of the branches above grants nothing here and returns false.
        return false;
    }

    /// <summary>
    /// Maps a reward kind to a GiftItem; an unmatched kind gets only FromName set and keeps the
    /// GiftItem defaults for everything else.
    /// </summary>
    public GiftItem GetGift(string kind, int param, int num, string from)
    {
        GiftItem giftItem = new GiftItem();
        giftItem.FromName = from;
        //ハートならハートセット
        if (kind == "HEART")
        {
            giftItem.GiftKind = GiftKind.ITEM;
            giftItem.ItemKind = 1;//ハート
            giftItem.Quantity = num;
        }
        else if (kind == "BOOSTER")
        {
            giftItem.GiftKind = GiftKind.ITEM;
            giftItem.ItemKind = 2;//アイテム
            giftItem.ItemID = param;
            giftItem.Quantity = num;
        }
        else if (kind == "GEM")
        {
            giftItem.GiftKind = GiftKind.MC;//ジェム
            giftItem.Quantity = num;
        }
        else if (kind == "PARTNER")
        {
            giftItem.GiftKind = GiftKind.ACCESSORIES;//パートナー
            giftItem.ItemKind = 2;//アイテム
            giftItem.ItemID = param;
            giftItem.Quantity = num;
        }
        else if (kind == "TICKET")
        {
            giftItem.GiftKind = GiftKind.ITEM;
            giftItem.ItemKind = 5;//ロードブロック　チケット
            giftItem.ItemID = 0;
            giftItem.Quantity = num;
        }
        return giftItem;
    }

    /// <summary>
    /// Picks the reward icon name and its display scale; the caller's scale value is overwritten on
    /// every path.
    /// </summary>
    public string GetImageName(string kind, int param, ref float scale)
    {
        if (kind == "HEART")
        {
            scale = 1.3f;
            return "147";
        }
        else if (kind == "BOOSTER")
        {
            scale = 0.9f;
            // A booster kind not listed in this switch leaves the switch, fails all the kind tests
            // below, and ends at the default of "147" at scale 1.3.
            switch ((Def.BOOSTER_KIND)param)
            {

                case Def.BOOSTER_KIND.WAVE:
                    scale = 0.9f;
                    return "40";
                case Def.BOOSTER_KIND.BOMB:
                    scale = 0.9f;
                    return "36";
                case Def.BOOSTER_KIND.RAINBOW:
                    scale = 0.9f;
                    return "38";
                case Def.BOOSTER_KIND.SELECT_ONE:
                    scale = 0.68f;
                    return "139";
                case Def.BOOSTER_KIND.RANDOM_THREE:
                    scale = 0.68f;
                    return "140";
                case Def.BOOSTER_KIND.SELECT_LINE:
                    scale = 0.68f;
                    return "141";
                case Def.BOOSTER_KIND.ADD_MOVES:
                    scale = 0.68f;
                    return "353";
                case Def.BOOSTER_KIND.FORCE_SWAP:
                    scale = 0.68f;
                    return "370";
                case Def.BOOSTER_KIND.COLOR_CRUSH:
                    scale = 0.68f;
                    return "472";
            }
        }
        if (kind == "TICKET")
        {
            scale = 1.3f;
            return "317";
        }
        else if (kind == "GEM")
        {
            scale = 1.3f;
            return "222";
        }
        else if (kind == "PARTNER")
        {
            scale = 1f;

            // A partner icon name comes from mCompanionData at the reward param, the same param
            // that picks the companion atlas in BuildDialog.
            return mGame.mCompanionData[param].iconName;
        }
        scale = 1.3f;
        return "147";
    }

    /// <summary>
    /// True only for the exact kind string "PARTNER"; BuildDialog uses it to choose the companion
    /// atlas.
    /// </summary>
    public bool IsRewardPartner(string kind)
    {
        if (kind == "PARTNER")
        {
            return true;
        }
        else
        {
            return false;
        }
    }

}
