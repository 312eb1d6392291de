using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
#if UNITY_IOS
#endif


public class TMLevelInfoDialog : LevelInfoDialog
{

    private TMLevelInfoDialog.OnHeartColosed mHeartCloseCallback;

    private JALTAROImage eventAtlas;



    // コールバック用デリゲート
    public delegate void OnHeartColosed();

    public TMLevelInfoDialog()
    {
    }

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

    public void Init(bool _center, bool _df, GameStateMain _GameStateMain, GameStateMap _GameStateMap, List<RuleData> _ruleData,
        bool InfiniteLife, JALTAROImage eventAtlas)
    {
        mDialogCenter = _center;
        mDarkFilter = _df;
        mGameStateMain = _GameStateMain;
        mGameStateMap = _GameStateMap;
        mbInfiniteLife = InfiniteLife;
        this.eventAtlas = eventAtlas;

        // プレボーナスセット
        mFreeBooster = new DailyBooster();
    }

    public override void Update()
    {
        switch (mBaseState.GetStatus())
        {
            case DialogBase.BASE_STATE.INIT:
                if (!mReuseDialog)
                {
                    OnOpening();
                    mJelly.Open(mOpenImmediate);
                    mBaseState.Change(DialogBase.BASE_STATE.OPEN);
                    if (mOpenSeEnable == true)
                    {
                        mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_DIALOG_OPEN);
                    }
                }
                else
                {
                    mJelly.Reset();
                    mReuseDialog = false;
                }
                break;
            case DialogBase.BASE_STATE.OPEN:
                if (mJelly.IsMoveFinished() == true)
                {
                    OnOpenFinished();
                    StartTutorialCheck();
                    if (mTutorialIndex.Count > 0 && TutorialStart())
                    {
                        mBaseState.Change(DialogBase.BASE_STATE.WAIT);
                    }
                    else
                    {
                        mBaseState.Change(DialogBase.BASE_STATE.MAIN);
                    }
                }
                break;
            case DialogBase.BASE_STATE.MAIN:
                if (mGame.mBackKeyTrg == true)
                {
                    OnBackKeyPress();
                }
                break;
            case DialogBase.BASE_STATE.CLOSE:
                if (mJelly.IsMoveFinished() == true)
                {
                    mAfterCloseWaitTimer = 0.2f;
                    mReuseDialog = true;
                    OnCloseStart();
                    mBaseState.Change(DialogBase.BASE_STATE.AFTER_CLOSE);
                }
                break;
            case DialogBase.BASE_STATE.AFTER_CLOSE:
                mAfterCloseWaitTimer -= Time.deltaTime;
                if (mAfterCloseWaitTimer < 0f)
                {
                    mBaseState.Change(DialogBase.BASE_STATE.WAIT);
                    OnCloseFinished();
                }
                break;
            case DialogBase.BASE_STATE.WAIT:
                break;
        }

        mBaseState.Update();

        if (GetBusy() == false)
        {
            UpdateBoosterNum();
            mBoosterPushded = false;
            mState.Update();
            return;
        }

        mState.Update();
    }

    public override void BuildDialog()
    {
        int stage_no = mGame.mCurrentStage.StageNumber;

        // 6ステージより先まで進んでいるかどうか
        bool learned = false;
        if (mGame.mPlayer.PlayableMaxLevel
            > 6)
        {
            learned = true;
        }

        // チュートリアルステージ前
        mTutorialStage = false;
        Def.TUTORIAL_INDEX tuto_index = Def.TUTORIAL_INDEX.NONE;
        Def.TutorialStartData tuto_data = Def.GetTutorialStartData(
            stage_no, out tuto_index);
        if (tuto_index != Def.TUTORIAL_INDEX.NONE
            && tuto_data.checkBooster == true
            && mGame.mTutorial.IsTutorialStart(tuto_index, true) == true)
        {
            mTutorialStage = true;
        }



        // プレボーナスセット
        mFreeBooster.Init((!learned || mTutorialStage == true));
        mGame.mDailyPreBoosterExpirationDate = mFreeBooster.ExpirationDate;
        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
        JALTAROImage atlasAnimation = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
        UIFont font = SDGraphics.LoadFont();


        // ステージ名ラベル
        UILabel label;

        // ルールシート上に表示する説明
        string conditionDesc = string.Empty;

        // フレーム名
        string level_str;

        // 表示するシート類
        UISprite sprite;

        if (mGame.mEventMode == true)
        {
            level_str = mGame.mEventName + mGame.mCurrentStage.DisplayStageNumber;
        }
        else
            if (mGame.mTrialEventMode == true)
        {
            level_str = mGame.mEventName + mGame.mCurrentStage.DisplayStageNumber;
        }
        else
        {
            level_str = Localization.Get("LevelInfo_Level") + mGame.mCurrentStage.DisplayStageNumber;
        }

        // ダイアログフレーム(最背面になるので先に作る)
        mDialogFrame = Util.CreateSprite("DlgBase", gameObject, atlas);
        Util.SetSpriteInfo(mDialogFrame, "61", mBaseDepth + 1,
                           Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
        mDialogFrame.type = UIBasicSprite.Type.Advanced;
        mDialogFrame.centerType = UIBasicSprite.AdvancedType.Tiled;
        mDialogFrame.leftType = UIBasicSprite.AdvancedType.Tiled;
        mDialogFrame.topType = UIBasicSprite.AdvancedType.Tiled;
        mDialogFrame.rightType = UIBasicSprite.AdvancedType.Tiled;
        mDialogFrame.bottomType = UIBasicSprite.AdvancedType.Tiled;
        mDialogFrame.SetDimensions(560, 300);
        mDialogFrame.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
        mDialogFrame.color = Color.clear;

        gameObject.transform.localPosition = new Vector3(0f, -210f, 0f);

        conditionDesc = string.Empty;
        string resultText;

        GetWinConditionDesc(out conditionDesc, out resultText);

        // シート画像を表示
        float y;

        // ルールシート上に表示する説明

        UISprite clearCondition = Util.CreateSprite("RuleSheet", gameObject, atlas);
        Util.SetSpriteInfo(clearCondition, "435", mBaseDepth + 2,
                           new Vector3(0f, 150f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
        clearCondition.SetDimensions(480, 64);
        clearCondition.type = UIBasicSprite.Type.Sliced;

        label = Util.CreateLabel("Desc", clearCondition.gameObject, font);
        Util.SetLabelInfo(label, conditionDesc, mBaseDepth + 4,
                          Vector3.zero, 28, 0, 0, UIWidget.Pivot.Center);
        SetDialogLabelEffect(label);
        label.SetDimensions(mDialogFrame.width - 80, 60);
        label.overflowMethod = UILabel.Overflow.ShrinkContent;

        // ルールボタン(PuzzleRuleData.csvにデータがなければ表示しない)
        mRuleData = mGame.GetPuzzleRuleData();
        if (mRuleData.Count >= 1)
        {
            UIImageButton button = Util.CreateJellyImageButton("ButtonRule", clearCondition.gameObject, atlasAnimation);
            Util.SetImageButtonInfo(button, "177", "177", "177", mBaseDepth + 5,
                                    new Vector3(216f, 0f, 0f), Vector3.one);
            Util.AddImageButtonMessage(button, gameObject, "OnRulePushed", UIButtonMessage.Trigger.OnClick);
            mRuleButton = button;
        }

        if (mbInfiniteLife)
        {
            UISprite heart = Util.CreateSprite("InfiniteHeart", gameObject, atlas);
            Util.SetSpriteInfo(heart, "408", mBaseDepth + 3,
                               new Vector3(-185f, -140f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
            UISprite cloud = Util.CreateSprite("InfiniteCloud", gameObject, atlas);
            Util.SetSpriteInfo(cloud, "411", mBaseDepth + 2,
                               new Vector3(-185f, -140f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
        }

        // Booster選択フレーム
        sprite = Util.CreateSprite("BoosterSheet", gameObject, eventAtlas);
        string idSpriteBoosterSheet;
        if (mGame.mTEEventGrade == Def.TRIAL_MOUNTAIN_GRADE.HARD)
        {
            idSpriteBoosterSheet = "24";
        }
        else
        {
            idSpriteBoosterSheet = "25";
        }
        Util.SetSpriteInfo(sprite, idSpriteBoosterSheet, mBaseDepth + 2,
                           new Vector3(0f, -10f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
        sprite.pivot = UIWidget.Pivot.Bottom;
        sprite.type = UIBasicSprite.Type.Sliced;
        sprite.SetDimensions(mDialogFrame.width - 50, 185);

        y = sprite.transform.localPosition.y;

        label = Util.CreateLabel("SelectBoosters", gameObject, font);
        Util.SetLabelInfo(label, string.Empty, mBaseDepth + 3,
                          new Vector3(0f, y + sprite.height - 13, 0f), 24, 0, 0, UIWidget.Pivot.Top);
        label.spacingX = 2;
        if (learned == true)
        {
            conditionDesc = Util.MakeLText("LevelInfo_SelectBoosters");
        }
        else
        {
            conditionDesc = Util.MakeLText("LevelInfo_SelectBoostersNG");
        }
        Util.SetLabelText(label, conditionDesc);
        SetDialogLabelEffect(label);
        label.SetDimensions(mDialogFrame.width - 30, 30);
        label.overflowMethod = UILabel.Overflow.ShrinkContent;
        label.color = Color.white;

        // 罫線
        UISprite line = Util.CreateSprite("BoosterLine", gameObject, atlas);
        Util.SetSpriteInfo(line, "390", mBaseDepth + 3,
                           new Vector3(0f, y + sprite.height - 10 - 35, 0f), Vector3.one, false, UIWidget.Pivot.Center);

        for (int i = 0; i < 3; i++)
        {
            mNum[i] = -1;
        }

        // 予約したブースターボタンを作成する

        if (GetBoosterSlot(0) != Def.BOOSTER_KIND.NONE)
        {
            CreateBoosterButton(GetBoosterSlot(0), 0,
                                -150f, y + sprite.height - 115f, mGame.mUseBooster0, learned, atlas, font, out mBoosterNumLabel[0], out mBoosterNumImage[0], out mBoosterCheck[0]);
        }

        if (GetBoosterSlot(1) != Def.BOOSTER_KIND.NONE)
        {
            CreateBoosterButton(GetBoosterSlot(1), 1,
                                0f, y + sprite.height - 115f, mGame.mUseBooster1, learned, atlas, font, out mBoosterNumLabel[1], out mBoosterNumImage[1], out mBoosterCheck[1]);
        }

        if (GetBoosterSlot(2) != Def.BOOSTER_KIND.NONE)
        {
            CreateBoosterButton(GetBoosterSlot(2), 2,
                                150f, y + sprite.height - 115f, mGame.mUseBooster2, learned, atlas, font, out mBoosterNumLabel[2], out mBoosterNumImage[2], out mBoosterCheck[2]);
        }

        // ブースター個数更新
        UpdateBoosterNum();

        // ブースターセール前の場合はセール広告を表示する
        if (mGame.IsBeforeBoosterCampeign() == true
            && learned == true && mTutorialStage == false)
        {
            UISsSprite mOffSaleAd_R = Util.CreateUISsSprite("BoosterSaleAd", this.gameObject, Res.ANIMATION_INDEX.POFF_SALE_L, Vector3.zero, Vector3.one, mBaseDepth + 4);
            mOffSaleAd_R.transform.localPosition = new Vector3(-247.5f, y + sprite.height - 8, 0f);
        }
    }


    public override void OnOpenFinished()
    {
    }

    public void Close()
    {
        mBaseState.Reset(DialogBase.BASE_STATE.CLOSE, true);
    }

    public void OnCloseStart()
    {
        if (mCloseStartCallback != null)
        {
            mCloseStartCallback(mSelectItem);
        }
    }

    public override void OnCloseFinished()
    {
        if (mCallback != null)
        {
            mCallback(mSelectItem);
        }

        if (mConfirmDialog != null)
        {
            SDGraphics.SafeDestroy(mConfirmDialog.gameObject);
        }
    }

    public override void OnBackKeyPress()
    {
    }

    public bool OnPlayPushed(GameObject go)
    {

        if (IsButtonEnable(false) == false)
        {
            return false;
        }

        mGame.mPlayer.SetLastInfiniteLife(mbInfiniteLife);
        if (mGame.mPlayer.PushPlayStageButton() == false)
        {


            if (mBuyHeartDialog != null)
            {
                UnityEngine.Object.Destroy(mBuyHeartDialog.gameObject);
                mBuyHeartDialog = null;
            }
            GameObject g = Util.CreateGameObject("HeartDialog", transform.parent.gameObject);
            BuyHeartDialog dialog = g.AddComponent<BuyHeartDialog>();
            dialog.SetBaseDepth(mBaseDepth + 10);
            dialog.Place = 2;
            dialog.SetClosedCallback(OnHeartDialogClosed);
            mBuyHeartDialog = dialog;
            FBRankingWindowAppear(false, "LID_BuyHeartDialog", true);
        }
        else
        {


            // 無限ライフでプレイした場合は練習回数を記録する

            if (mbInfiniteLife == true)
            {
                if (PlayerPrefs.HasKey("InfiniteLifePrevPlayCount"))
                {
                    int prev_play_count = PlayerPrefs.GetInt("InfiniteLifePrevPlayCount");
                    PlayerPrefs.SetInt("InfiniteLifePrevPlayCount", prev_play_count + 1);
                }
            }


            mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PLAY_BUTTON);
            mSelectItem = SELECT_ITEM.PLAY;
            Close();
        }
        return true;
    }

    public void OnRulePushed(GameObject go)
    {
        if (IsButtonEnable(false) == false)
        {
            return;
        }

        LevelRuleDialog d = Util.CreateGameObject("RuleDialog", transform.parent.gameObject).AddComponent<LevelRuleDialog>();
        d.Init(mRuleData, (mBaseDepth + 20), () =>
        {
            mState.Reset(STATE.MAIN, true);
        });
        mState.Reset(STATE.WAIT, true);

    }

    public bool OnCancel()
    {

        // 押せない場合
        if (IsButtonEnable(false) == false)
        {
            return false;
        }

        // フリーブースターフラグを消す

        mGame.mUseBooster0 = false;
        mGame.mUseBooster1 = false;
        mGame.mUseBooster2 = false;

        // プレブースター有効期限をクリアする(毎日ログインプレゼント用)

        mGame.mDailyPreBoosterExpirationDate = DateTimeUtil.UnitTimeEpoch;

        mGame.mFreeBooster0 = false;
        mGame.mFreeBooster1 = false;
        mGame.mFreeBooster2 = false;
        // メニューを閉じます
        mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
        mSelectItem = SELECT_ITEM.CANCEL;
        Close();
        return true;
    }

    public void OnHeartDialogClosed(BuyHeartDialog.SELECT_ITEM i)
    {
        if (mHeartCloseCallback != null)
        {
            mHeartCloseCallback();
        }

        mBuyHeartDialog = null;
        FBRankingWindowAppear(true, "LID_BuyHeartDialog", false);
    }

    public void OnConfirmDialogClosed(ConfirmDialog.SELECT_ITEM i)
    {
        mConfirmDialog = null;
        FBRankingWindowAppear(true, "LID_ConfirmDialog", false);
    }
    public void SetHeartDialogClosedCallback(OnHeartColosed callback)
    {
        mHeartCloseCallback = callback;
    }

    public void SetCloseStartCallback(OnDialogClosed callback)
    {
        mCloseStartCallback = callback;
    }

    public void SetClosedCallback(OnDialogClosed callback)
    {
        mCallback = callback;
    }

    public void SetInputEnabled(bool _enable)
    {
        if (_enable == true)
        {
            mState.Reset(STATE.MAIN, true);
        }
        else
        {
            mState.Reset(STATE.WAIT, true);
        }
    }

    public void FBRankingWindowAppear(bool _appear, string _key, bool _force)
    {
        if (mGameStateMain != null && mGameStateMain.mGameState as GameStateMap != null)
        {
            mGameStateMap = mGameStateMain.mGameState as GameStateMap;
            if (_appear == true)
            {
                mGameStateMap.SocialRankingAppear(_key, _force);
            }
            else
            {
                mGameStateMap.SocialRankingDisappear(_key, _force);
            }
        }
    }
}
