/*
 * Runs the entry dialog for a special stage event: it slides a title bar and a bottom button bar
 * in and out, and on its first free update it shows a reward dialog, plays a one-time story demo,
 * or asks the caller to open the stage's level info dialog. Init must run before BuildDialog, and
 * SetCreateStageDialogCallback before the level info is requested. The created dialog is handed
 * back through SetStageDialogCallback so that Play and Cancel pass through this class. Cancelling
 * slides the bars out and waits in TERM until the level info dialog reports it has closed, then
 * closes this dialog. The static PrepareSpecialStageEvent prepares save data, reports entry and
 * reward through ServerCram, and grants a pending reward whose gift list is later passed to Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
///  コラボステージ開始ダイアログ
/// </summary>
public class SpecialStageEventDialog : DialogBase
{

    /// <summary>
    /// DispLevelInfo passes the segment's stage number as both stage and display number, and 0 for
    /// the other two.
    /// </summary>
    public delegate void CreateStageDialog(int stage, int displayStageNumber, int limitTimesOrMoves, int _noticeStageNo);

    #region privates

    /// <summary>
    /// MAIN is the only state that accepts cancel, detail and play. WAIT covers the open detail
    /// dialog, PLAY follows an accepted Play, DEMO and REWARD wait for their callbacks, and TERM
    /// waits for the level info dialog to go away.
    /// </summary>
    public enum STATE
    {
        INIT = 0,

        MAIN,
        WAIT,

        PLAY,

        DEMO,

        REWARD,

        TERM,
    };

    #endregion privates

    /// <summary>ボタンエリアのY位置 </summary>
	private readonly float ButtonsY = Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1 ? -550 : -500;
	/// <summary>タイトルエリアの遷移用Y方向調整値 </summary>
	private readonly float TitleOutMoveY = Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1 ? 300 : 200;
    /// <summary>タイトルエリアのY位置 </summary>
    private const float TitlesY = 475.0f;
    /// <summary>ボタンエリアの遷移用Y方向調整値 </summary>
    private const float ButtonOutMoveY = -300;

    /// <summary>ボタンエリア </summary>
    private SpecialStageEventDialogParts mBottunArea;
    /// <summary>タイトルエリア </summary>
    private SpecialStageEventDialogParts mTitleArea;

    /// <summary>Levelインフォメーションダイアログ </summary>
    private LevelInfoDialog mLevelInfo;

    private List<GiftItem> mGiftList; // 配布リスト

    private System.Action mCallback; // 閉じた時に呼ばれるコールバック

    /** 状態遷移管理 */
    protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);

    /// <summary>
    /// Set by Init and read by BuildDialog, PlayDemo and DispLevelInfo.
    /// </summary>
    private SpecialStageEventDialogInfo mTrialInfo;
    /// <summary>
    /// Called by DispLevelInfo, so it must be set before the state leaves INIT that way.
    /// </summary>
    private CreateStageDialog mCreateStageDialogCallback;
    /// <summary>
    /// Held here and forwarded by OnStageDialogClosed.
    /// </summary>
    private LevelInfoDialog.OnDialogClosed mStageDialogClosedCallback;

    // Use this for initialization
    public override void Start()
    {
        base.Start();
    }

    public override void OnOpening()
    {
    }

    public override void Update()
    {
        base.Update();

        // While GetBusy is true the state manager still advances but no state logic runs, so the
        // INIT choice waits until the dialog is free.
        if (GetBusy())
        {
            mState.Update();
            return;
        }

        // ステート管理
        switch (mState.GetStatus())
        {
            case STATE.INIT:
                {
                    // A pending gift wins: only its first entry is shown, and closing the reward
                    // dialog closes this dialog too, so no level info appears on that path.
                    if (mGiftList != null && mGiftList.Count > 0)
                    {
                        SpecialStageRewardDialog dialog = Util.CreateGameObject("CelebrateDialog", gameObject).AddComponent<SpecialStageRewardDialog>();
                        dialog.InitSpStageEvent(mGiftList[0]);
                        dialog.SetClosedCallback(() => { this.Close(); });
                        dialog.SetBaseDepth(65); // STAGEにデフォルト表示されているダイアログより上に表示されるように設定
                        mState.Change(STATE.REWARD);
                    }
                    else if(!mGame.mPlayer.TrialEvent3SaveData.flagTable.IsEnable(SpecialStageEventSaveData.FLAG_INDEX.FIRST_DEMO))
                    {
                        // The flag is set before the demo starts, so later openings go straight to
                        // the level info.
                        mGame.mPlayer.TrialEvent3SaveData.flagTable.Set(SpecialStageEventSaveData.FLAG_INDEX.FIRST_DEMO);
                        PlayDemo();
                    }
                    else 
                    {
                        DispLevelInfo();
                        mState.Change(STATE.MAIN);
                    }
                }
                break;
            case STATE.MAIN:
                break;
            case STATE.WAIT:
                break;
            case STATE.DEMO:
                break;
            case STATE.REWARD:
                break;
            case STATE.TERM:
                {
                    // mLevelInfo is cleared only by OnStageDialogClosed, so this dialog closes
                    // after the level info dialog has gone.
                    if(mLevelInfo == null)
                    {
                        Close();
                    }
                }
                break;
        }

        mState.Update();
    }

     ///<summary>専用デモ再生</summary>
    private void PlayDemo()
    {
        StoryDemoManager mgr = Util.CreateGameObject("DemoManager", gameObject).AddComponent<StoryDemoManager>();
        // For a storyNo of 7 this gives COLLABO_007, loaded from
        // Data/CollaboStory/COLLABO_007.bin.
        string SceneName = "COLLABO_" + mTrialInfo.SpecialStageInfo.storyNo.ToString().PadLeft(3, '0');
        mgr.SetLoadFromCollabo();
        mgr.ChangeStoryDemo("Data/CollaboStory/" + SceneName + ".bin", SceneName,
            delegate (string key)
            {
                // デモ終了
                // BGM再生
                mGame.Sound.PlayMusic(Res.SOUND_INDEX.BGM_MENU, 0, true, false);

                DispLevelInfo();
                mState.Change(STATE.MAIN);
            });

        // The title stays in view during the demo and music is stopped; the end callback restarts
        // the menu BGM and moves on to the level info.
        mState.Change(STATE.DEMO);
        AppearTitle(true);
        mGame.Sound.StopMusic(0, 0.5f, true);
    }

    /// <summary>ステージ情報ダイアログ表示 </summary>
    private void DispLevelInfo()
    {
        mGame.mCurrentStageInfo = new MapPageData.LEVEL_INFO();
        this.AppearButtons(true);
        this.AppearTitle(false);

        // Segment 0 is raised to 1 before the lookup.
        if (mGame.mPlayer.TrialEvent3SaveData.Segment == 0)
        {
            //初回時ここに来るので初期化
            mGame.mPlayer.TrialEvent3SaveData.Segment = 1;
        }
        // If no entry matches the saved segment, the first entry is used. Example: saved segment 3
        // with entries only for 1 and 2 uses the stage of entry 1.
        var segmentInfo = mTrialInfo.SpecialStageInfo.segmentInfos.FirstOrDefault(info => info.segment == mGame.mPlayer.TrialEvent3SaveData.Segment);
        if( segmentInfo == null )
        {
            segmentInfo = mTrialInfo.SpecialStageInfo.segmentInfos[0];
        }
        mCreateStageDialogCallback(segmentInfo.stageNumber, segmentInfo.stageNumber, 0, 0);
    }

    ///<summary>ボタンの出入り </summary>
    private void AppearButtons(bool appear)
    {
        // Shown at -500 (-550 on 2:1); hidden 300 lower, at -800 (-850).
        mBottunArea.TweenMove(appear ? ButtonsY : ButtonsY + ButtonOutMoveY, appear);
    }

    ///<summary>タイトルの出入り </summary>
    private void AppearTitle(bool appear)
    {
        // Shown at 475; hidden at 675 (775 on 2:1).
        mTitleArea.TweenMove(appear ? TitlesY : TitlesY + TitleOutMoveY, appear);
    }

    /// <summary>
    /// A null or empty gift list skips the reward path in Update.
    /// </summary>
    public void Init(SpecialStageEventDialogInfo info, List<GiftItem> giftList)
    {
        mTrialInfo = info;
        mGiftList = giftList;
    }

    public override void BuildDialog()
    {
        //リソース読み込み
        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
        JALTAROImage animation = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
        UIFont font = SDGraphics.LoadFont();

        // ボタンエリア
        mBottunArea = Util.CreateGameObject("Buttons", gameObject).AddComponent<SpecialStageEventDialogParts>();
        // Both bars start at their hidden positions, and each parts object deactivates itself in
        // Start until TweenMove(true) is called.
        mBottunArea.transform.localPosition = new Vector3(0.0f, ButtonsY + ButtonOutMoveY, 0);

        // Container for the reward display inside the button bar, so it slides with the buttons.
        GameObject pont = Util.CreateGameObject("Reward", mBottunArea.gameObject);
        pont.transform.localPosition = new Vector3(-195f, 100f, 0);

        // 閉じるボタン
        UIImageButton button = Util.CreateJellyImageButton("ButtonClose", mBottunArea.gameObject, atlas);
        Util.SetImageButtonInfo(button, "158", "158", "158", mBaseDepth + 3, new Vector3(200, 0, 0), Vector3.one);
        Util.AddImageButtonMessage(button, this.gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);

        // タイトルエリア
        mTitleArea = Util.CreateGameObject("TitleArea", this.gameObject).AddComponent<SpecialStageEventDialogParts>();
        mTitleArea.transform.localPosition = new Vector3(0.0f, TitlesY + TitleOutMoveY, 0);

        // タイトルエリア背景
        UISprite TitleBoard = Util.CreateSprite("TitleBoard", mTitleArea.gameObject, atlas);
        Util.SetSpriteInfo(TitleBoard, "174", mBaseDepth + 4, new Vector3(0.0f, 0.0f, 0), Vector3.one, false);

        UISprite rewardTitle = Util.CreateSprite("rewardTitle", pont, atlas);
        Util.SetSpriteInfo(rewardTitle, "175", mBaseDepth + 3, new Vector3(0.0f, 82f, 0), Vector3.one, false);

        // 報酬
        GiftItem gift = mTrialInfo.RewardList[mTrialInfo.SpecialStageInfo.rewardIndex].Gift;

        // 仮の報酬アイコン
        string spriteName = "199";
        // The image stays the animation atlas; when a gift exists, GetItemName replaces the
        // placeholder sprite name.
        JALTAROImage image = animation;
        bool isMedal = false;
        if( gift != null )
        {
            // Only this gift kind gets a detail button, placed on the left opposite the close
            // button and routed to OnItemDeteilPushed.
            if(gift.ItemKind == 5 && gift.ItemID == 1)
            {
                button = Util.CreateJellyImageButton("ButtonItem", mBottunArea.gameObject, atlas);
                Util.SetImageButtonInfo(button, "177", "177", "177", mBaseDepth + 3, new Vector3(-200, 0, 0), Vector3.one);
                Util.AddImageButtonMessage(button, this.gameObject, "OnItemDeteilPushed", UIButtonMessage.Trigger.OnClick);
            }

            string name;
            Res.IMAGE tmpImage;
            mGame.Gift.GetItemName(gift, out name, out spriteName, out tmpImage);
            // When gift.Kind is 9, the sprite is drawn at 1.5 scale and shifted left, with a
            // quantity label to its right.
            if(gift.Kind == 9)
            {
                isMedal = true;
            }
        }

        if (isMedal)
        {
            UISprite RewardItem = Util.CreateSprite("rewardItem", pont, image);
            Util.SetSpriteInfo(RewardItem, spriteName, mBaseDepth + 2, new Vector3(-40, 0, 0), new Vector3(1.5f,1.5f, 1f), false);

            UILabel MedalNum = Util.CreateLabel("MedalNum", pont, font);
            string text = string.Format(Localization.Get("SeasonEvent_Reward_Desc_Num"), gift.Quantity);
            Util.SetLabelInfo(MedalNum, text, mBaseDepth + 2, new Vector3(2f, 0, 0), 32, 0, 0, UIWidget.Pivot.Left);
            DialogBase.SetDialogLabelEffect(MedalNum);
            MedalNum.overflowMethod = UILabel.Overflow.ShrinkContent;
            MedalNum.color = Color.white;
            MedalNum.alignment = NGUIText.Alignment.Left;
            MedalNum.SetDimensions(128, 32);
        }
        else
        {
            // Otherwise the reward sprite is centred at normal scale; with a null gift it stays
            // the placeholder.
            UISprite RewardItem = Util.CreateSprite("rewardItem", pont, image);
            Util.SetSpriteInfo(RewardItem, spriteName, mBaseDepth + 2, new Vector3(0, 0, 0), Vector3.one, false);
        }

    }

    public override void OnOpenFinished()
    {
    }

    /// <summary>
    /// The closed callback runs before the object is destroyed.
    /// </summary>
    public override void OnCloseFinished()
    {
        if (mCallback != null)
        {
            mCallback();
        }

        Destroy(gameObject);
    }

    public override void OnBackKeyPress()
    {
        // The back key goes through the same guards as the close button.
        OnCancelPushed(null);
    }

    /// <summary>
    /// Opens only when not busy, in MAIN, and with the level info buttons enabled if that dialog
    /// exists.
    /// </summary>
    public void OnItemDeteilPushed(GameObject go)
    {
        if(GetBusy())
        {
            return;
        }

        if(mState.GetStatus() != STATE.MAIN)
        {
            return;
        }


        if (mLevelInfo != null)
        {
            if (!mLevelInfo.IsButtonEnable(false))
            {
                return;
            }
        }

        // 詳細画面を開く
        ImageTextDialog dialog = Util.CreateGameObject("ConfirmDialog", gameObject.transform.parent.gameObject).AddComponent<ImageTextDialog>();
        string title = Localization.Get("SkipTicketDeteil_Title");
        string desc = Localization.Get("SkipTicketDeteil_Desc");
        dialog.Init(DIALOG_SIZE.MEDIUM_L, title, desc, "199", Res.IMAGE.ANIMATIONHUD);
        dialog.SetClosedCallback(() => { mState.Change(STATE.MAIN); });
        dialog.SetBaseDepth(mBaseDepth + 50);
        // WAIT blocks the other buttons until the detail dialog's closed callback returns the
        // state to MAIN.
        mState.Reset(STATE.WAIT, true);

    }

    /// <summary>
    /// ダイアログを閉じる
    /// </summary>
    /// <param name="go"></param>
    public void OnCancelPushed(GameObject go)
    {
        if(GetBusy())
        {
            return;
        }

        if(mState.GetStatus() != STATE.MAIN)
        {
            return;
        }

        // Cancel does nothing until SetStageDialogCallback has registered a level info dialog.
        if(mLevelInfo == null)
        {
            return;
        }

        if(mLevelInfo != null)
        {
            if(!mLevelInfo.IsButtonEnable(false))
            {
                return;
            }
        }

        mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
        if(mLevelInfo != null)
        {
            // Cancels the level info dialog, whose close reaches OnStageDialogClosed and lets TERM
            // finish.
            mLevelInfo.OnCancelPushed(null);
        }
        mState.Reset(STATE.TERM, true);

        // ボタンの出入り
        this.AppearButtons(false);
        // タイトルの出入り
        this.AppearTitle(false);
    }

    ///<summary>終了時に呼ばれるコールバック </summary>
    public void SetClosedCallback(System.Action callback)
    {
        mCallback = callback;
    }

    ///<summary>Play後のステージ表示コールバック </summary>
    public void SetCreateStageDialogCallback(CreateStageDialog callback)
    {
        mCreateStageDialogCallback = callback;
    }

    ///<summary>ステージ情報ダイアログ閉じた時に呼ばれるコールバック </summary>
    public void SetStageDialogCallback(ButtonRemoteLevelInfoDialog dialog, LevelInfoDialog.OnDialogClosed callback)
    {
        // A null dialog leaves everything unchanged, and the callback is not stored either.
        if(dialog != null)
        {
            mStageDialogClosedCallback = callback;
            dialog.SetClosedCallback(OnStageDialogClosed);
            dialog.SetPlayPushedCallBack(delegate()
            {
                if(mLevelInfo == null)
                {
                    return;
                }
                if(mState.GetStatus() != STATE.MAIN)
                {
                    return;
                }

                // Play is accepted only when OnPlay returns true; PLAY then shuts out cancel and
                // detail, which require MAIN.
                bool ret = (mLevelInfo as ButtonRemoteLevelInfoDialog).OnPlay();
                if(ret)
                {
                    mState.Reset(SpecialStageEventDialog.STATE.PLAY, true);
                }
            });
            mLevelInfo = dialog;
        }
    }

    #region ダイアログステージ用処理

    /// <summary>
    /// Forwards the selection, then clears mLevelInfo, which is what TERM waits for.
    /// </summary>
    public void OnStageDialogClosed(LevelInfoDialog.SELECT_ITEM selectItem)
    {
        // 保存しておいたコールバックを呼ぶ
        if (mStageDialogClosedCallback != null)
        {
            mStageDialogClosedCallback(selectItem);
        }
        mLevelInfo = null;
    }

    #endregion ダイアログステージ用処理

    /// <summary>
    /// Returns true only when the event data was renewed; the fresh save data is handed back only
    /// through _te3sd. _gift_list is always a new list and stays empty unless a reward is granted
    /// here.
    /// </summary>
    public static bool PrepareSpecialStageEvent(ref TrialEventInfo _ev, out SpecialStageEventDialogInfo _tr3di, out SpecialStageEventSaveData _te3sd, out List<GiftItem> _gift_list, bool _reentrance, bool _routeDeepLink)
    {
        GameMain game = SingletonMonoBehaviour<GameMain>.Instance;

        _te3sd = game.mPlayer.TrialEvent3SaveData;
        _tr3di = _ev.GetSpecialStageDialogInfo(game.mPlayer);

        bool IsInitialized = false;
        _gift_list = new List<GiftItem>();

        bool ReNew = GameStateMap.IsReNew(TrialEventType.SPECIALSTAGE, _ev.eventBaseInfo.Id);
        if (ReNew)
        {
            //今までのデータがあったら初期化
            _te3sd = new SpecialStageEventSaveData();
            _te3sd.ResetEventSaveData(_ev.eventBaseInfo.Id);
            IsInitialized = true;
        }

        // 進入回数
        if (_te3sd != null && !_reentrance)
        {
            // Entry is counted and reported only when this is not a re-entrance.
            _te3sd.EnterCount++;
            int trialeventid = _tr3di.ID;
            int enter_num = _te3sd.EnterCount;
            int _deeplink_flag = _routeDeepLink ? 1 : 0;
            int _middleplace = game.mPlayer.LastBuyItemKind;
            int _bpist_item_id = game.mPlayer.LastBuyItemID;
            long _bpist_to_now_time = DateTimeUtil.BetweenSeconds(game.mPlayer.LastBuyTime, System.DateTime.Now);
            // With no last purchase kind recorded, the seconds since the last purchase are sent as
            // 0.
            if (_middleplace == 0)
            {
                _bpist_to_now_time = 0;
            }

            long _purchase_count = game.mOptions.PurchaseCount;
            int _level = game.mPlayer.CurrentLevel;
            int _life = game.mPlayer.LifeCount;
            int _total_start = game.mPlayer.TotalStarts;
            ServerCram.EventEnter(trialeventid, enter_num, _deeplink_flag, _middleplace, _bpist_item_id, _bpist_to_now_time, _purchase_count, _level, _life, _total_start, null);
        }

        // The reward is granted once: it needs CollectBox and no GetPartner, and GetPartner is
        // then set so later calls skip it.
        if (_tr3di != null && !_te3sd.GetPartner && _te3sd.CollectBox)
        {
            GiftItem gift = _tr3di.RewardList[_ev.spstageInfo.rewardIndex].Gift;
            _gift_list.Add(gift);

            // ライフ特別処理
            if (gift.Kind == 4 && gift.ItemKind == 7)
            {
                // This gift kind gives quantity times 60 to GetInfiniteLife (2 gives 120); every
                // other gift goes through AddGiftEvent, tagged CHALLENGE with the event ID.
                game.mPlayer.GetInfiniteLife(gift.Quantity * 60);
            }
            else
            {
                game.AddGiftEvent(gift, Def.ITEM_GET_KIND.CHALLENGE, _tr3di.ID);
            }
            _te3sd.GetPartner = true;

            int trialeventid = _tr3di.ID;
            int currentmapindex = 0;
            int dekitara_segug_mo_kaesu = 0;

            int level = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel;
            int life = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
            int ts = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;
            // Map index and dekitara_segug_mo_kaesu are both sent as 0.
            ServerCram.TrialEventReward(trialeventid, _ev.spstageInfo.rewardIndex, currentmapindex, dekitara_segug_mo_kaesu, level, life, ts, null);
        }

        return IsInitialized;
    }

    /// <summary>リターン：タイトル用（Eventの名前）</summary>
    public string GetStageTitle()
    {
        return mTrialInfo.Name;
    }
}

/// <summary>
/// Container bar that hides itself on Start and slides vertically through TweenMove.
/// </summary>
public class SpecialStageEventDialogParts : MonoBehaviour
{
    private void Start()
    {
        gameObject.SetActive(false); 
    }

    /// <summary>
    /// When showing, it activates first. Any running tween is stopped so the new move replaces it,
    /// and the local position moves to x 0 and moveY over 0.5 seconds with easeInBack, which pulls
    /// back slightly before moving.
    /// </summary>
    public void TweenMove(float moveY, bool disp)
    {
        if(disp)
        {
            gameObject.SetActive(true);
        }

        // 移動
        Vector3 hidePartsPos = new Vector3(0.0f, moveY, 0);
        iTween.EaseType easeType = iTween.EaseType.easeInBack;
        iTween.LoopType loopType = iTween.LoopType.none;
        float speed = 0.5f;
        iTween.Stop(gameObject);

        Hashtable hash = new Hashtable();
        hash.Add("islocal", true);
        hash.Add("position", hidePartsPos);

        hash.Add("easeType", easeType);
        hash.Add("loopType", loopType);
        hash.Add("time", speed);
        if(!disp)
        {
            // Only when hiding does iTween call EndDispOff by name after arrival, deactivating the
            // bar.
            hash.Add("oncomplete", "EndDispOff");
            hash.Add("oncompletetarget", gameObject);
        }

        iTween.MoveTo(gameObject, hash);
    }

    private void EndDispOff()
    {
        gameObject.SetActive(false);   
    }
}
