/*
 * Shows one map page's accessory collection as a dialog: a three-column grid with one button per
 * accessory on that page, a collected/total count, a description of the selected item and a bar
 * for the page's full-collection reward. Init must supply the page data first, because Start's
 * coroutine waits for it, loads the page's collection atlas and only then runs base.Start and lets
 * Update work. Update runs a state machine: REWARD_CHECK grants the full-collection reward, WAIT
 * holds until its confirmation closes, and only MAIN accepts taps or cancel. In COLLECT mode a
 * white flash reveals the new item first, and the mSnoopy sprite and a balloon may animate in.
 */
using UnityEngine;
using System.Collections;

public class CollectionDialog : DialogBase
{
    // モード
    public enum MODE
    {
        VIEW,	// 見てるだけ
        COLLECT	// 新たに集めた
    }

    /// <summary>
    /// Chooses the title, the starting state, whether the complete mark appears at once or through
    /// CompleteStamp, and whether the mSnoopy entrance runs.
    /// </summary>
    private MODE mMode;
    private MapPageData mData;
    /// <summary>
    /// Used only in COLLECT mode: the accessory index whose button gets the flash reveal, compared
    /// against MapAccessoryData.index in BuildDialog.
    /// </summary>
    private int mCollectId;
    /// <summary>
    /// Text for the balloon label; OnOpenFinished starts the entrance only when this differs from
    /// string.Empty.
    /// </summary>
    private string mWords;
    private UIAnchor mAnchorBottom;

    // スプライト関係
    private UIImageButton mSelectedItem;
    /// <summary>
    /// These three are set only in BuildDialog, when COLLECT mode finds mCollectId among the
    /// unlocked accessories, and the two fade states in Update work on them.
    /// </summary>
    private UIImageButton mTargetButton;
    private UISprite mTargetSprite;
    private UISprite mEffectSprite;
    private UISprite mRewardWindow;
    private UISprite mRewardIcon;
    private UILabel mRewardDesc;
    /// <summary>
    /// Opacity of the white flash sprite, moved between 0 and 1 by the fade states at one unit per
    /// second.
    /// </summary>
    private float mAlpha;

    // ラベル関係
    private UILabel mCollectNum;
    private UILabel mItemDesc;

    // スヌーピー関係
    private UISprite mSnoopy;
    private UISprite mBalloon;
    private UILabel mLabel;

    // 終了したとき
    public delegate void OnDialogClosed();
    /// <summary>
    /// Invoked from OnCloseFinished before the dialog destroys itself; set through
    /// SetClosedCallback.
    /// </summary>
    private OnDialogClosed mCallback;

    // コレクション用アトラス
    private JALTAROImage mCollectionAtlas;
    // 状態
    public enum STATE
    {
        REWARD_CHECK,
        MAIN,
        WAIT,
        COLLECT_FADEOUT,
        COLLECT_FADEIN,
    }
    /// <summary>
    /// BuildDialog sets the real starting state for each mode, and Update calls mState.Update once
    /// every frame after any Change.
    /// </summary>
    private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.REWARD_CHECK);
    public CollectionDialog() : base()
    {

    }
    /// <summary>
    /// Stays false until the collection atlas has loaded and base.Start has run; until then Update
    /// returns at once.
    /// </summary>
    bool isStarted = false;
    override public void Start()
    {
        // The work of base.Start is held back in AtlasLoadProc so it runs only after the
        // collection atlas is set.
        StartCoroutine(AtlasLoadProc());
    }

    IEnumerator AtlasLoadProc()
    {
        // Polls once per frame until Init has supplied the page data, since the atlas to load
        // depends on mData.pageIndex.
        while(mData == null)
        {
            yield return null;
        }

        mCollectionAtlas = null;
        // The callback stores the loaded atlas, which BuildDialog uses for the item buttons, icons
        // and flash sprite, then runs base.Start and opens Update.
        SDGraphics.LoadImageFromAssetBundle(Res.COLLECTION_IMAGE(mData.pageIndex), (atlas) =>
        {
            mCollectionAtlas = atlas;
            base.Start();
            isStarted = true;
        });
    }
    // Update is called once per frame
    public override void Update()
    {
        if(!isStarted)
        {
            return;
        }
        base.Update();

        // The state logic only advances while GetBusy() returns false; mState.Update below still
        // runs every frame.
        if(!GetBusy())
        {
            switch(mState.GetStatus())
            {
            case STATE.REWARD_CHECK:
                // 全てコンプリートしているかどうか
                byte progression = mGame.mPlayer.GetCollectionRewardProgression(mData.pageIndex);
                // Progression 2 means the full-collection reward for this page was already given,
                // so only lower values check for completion.
                if(progression < 2)
                {
                    // 全部揃っているならそれを渡す感じ
                    bool isComplete = true;
                    // Every level whose box holds an accessory (nonzero boxItemIndex of type
                    // ACCESSORY) must be unlocked; a page with no such boxes leaves isComplete
                    // true.
                    foreach(MapPageData.LEVEL_INFO info in mData.levelInfoList)
                    {
                        if(info.boxItemIndex != 0 && info.boxType == Def.BOX_TYPE.ACCESSORY)
                        {
                            if(!mGame.mPlayer.IsAccessoryUnlock(info.boxItemIndex))
                            {
                                isComplete = false;
                            }
                        }
                    }

                    if(isComplete)
                    {
                        // Grants reward 2, which stores progression 2, saves and switches to WAIT,
                        // so this branch is not taken again on the next frame.
                        SendRewardGift(2);
                    }
                    else
                    {
                        // まだ
                        mState.Change(STATE.MAIN);
                    }
                }
                else
                {
                    // 受け取っているので普通にメインに移行
                    mState.Change(STATE.MAIN);
                }
                break;
            case STATE.MAIN:
                break;
            case STATE.WAIT:
                break;
            case STATE.COLLECT_FADEOUT:
                // Alpha rises by Time.deltaTime each frame, so the flash takes about one second to
                // reach full white, e.g. 60 frames at 1/60 s.
                mAlpha += Time.deltaTime * 1.0f;
                if(mAlpha >= 1.0f)
                {
                    mAlpha = 1.0f;
                    mState.Change(STATE.COLLECT_FADEIN);
                    // At full white the hidden icon is shown and the target becomes the selected
                    // item, which sets its description and plays the select sound because init is
                    // false.
                    mTargetSprite.enabled = true;
                    SelectItem(mTargetButton.gameObject, false);
                }
                mEffectSprite.color = new Color(1.0f, 1.0f, 1.0f, mAlpha);
                break;
            case STATE.COLLECT_FADEIN:
                // Fades the white back out over about a second, then returns to REWARD_CHECK so
                // that collecting the last item can trigger the reward.
                mAlpha -= Time.deltaTime * 1.0f;
                if(mAlpha <= 0.0f)
                {
                    mAlpha = 0.0f;
                    mState.Change(STATE.REWARD_CHECK);
                }
                mEffectSprite.color = new Color(1.0f, 1.0f, 1.0f, mAlpha);
                break;
            }
        }

        mState.Update();
    }

    // Dialogオブジェクト作成
    public override void BuildDialog()
    {
        JALTAROImage atlasHUD = SDGraphics.LoadImage(Res.IMAGE.HUD);
        JALTAROImage atlasLCUI = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
        // Item buttons, icons and the flash sprite come from the atlas AtlasLoadProc loaded for
        // this page.
        JALTAROImage atlasItem = mCollectionAtlas;
        JALTAROImage atlasMapHUD = SDGraphics.LoadImage(Res.IMAGE.MAPHUD);

        UIFont font = SDGraphics.LoadFont();

        UILabel label = null;

        string title;
        if(mMode == MODE.VIEW)
        {
            title = Localization.Get("Collection_Title0");
        }
        else
        {
            title = Localization.Get("Collection_Title1");
        }

        InitDialogFrame(DIALOG_SIZE.LARGE, DIALOG_STYLE.NONTITLED, title, 40.0f, "61");

        UISprite sprite;
        sprite = Util.CreateSprite("TitleBoard", gameObject, atlasMapHUD);
        Util.SetSpriteInfo(sprite, "31", mBaseDepth + 2, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
        sprite.transform.localPosition = new Vector3(0.0f, -4.0f, 0.0f);

        label = Util.CreateLabel("Title", gameObject, font);
        Util.SetLabelInfo(label, string.Empty, mBaseDepth + 3, Vector3.zero, 38, 0, 0, UIWidget.Pivot.Center);
        Util.SetLabelText(label, title);
        DialogBase.SetDialogLabelEffect(label);
        label.color = Color.white;
        label.overflowMethod = UILabel.Overflow.ShrinkContent;
        label.SetDimensions(290, 38);
        sprite = Util.CreateSprite("DescBar", gameObject, atlasHUD);
        Util.SetSpriteInfo(sprite, "178", mBaseDepth + 4, new Vector3(0.0f, -474.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);

        // Draws the reward bar before the grid; SendRewardGift rebuilds it after a reward is
        // granted.
        UpdateRewardDisplay();

        UIImageButton button;
        GameObject goFirst = null;
        int count = 0;
        int gotItem = 0;
        // Only accessories whose page equals mData.pageIndex get a button; count numbers them in
        // order and drives the grid layout.
        foreach(MapAccessoryData accessory in mGame.mAccessoryData)
        {
            if(accessory.page == mData.pageIndex)
            {
                // SelectItem relies on this "Button_" plus index name: it splits the name on '_'
                // and parses the second part back to the accessory index.
                button = Util.CreateImageButton("Button_" + accessory.index, gameObject, atlasItem);
                Util.AddImageButtonMessage(button, gameObject, "OnItemPress", UIButtonMessage.Trigger.OnClick);

                // Remembers the first button created so VIEW mode can preselect it.
                if(goFirst == null)
                {
                    goFirst = button.gameObject;
                }

                if(mGame.mPlayer.IsAccessoryUnlock(accessory.index))
                {
                    gotItem++;
                    // Column count % 3 gives x of -130, 0 or 130, and row count / 3 moves y down
                    // by 126 from -134; e.g. count 4 gives (0, -260).
                    Util.SetImageButtonInfo(button, "1", "1", "1", mBaseDepth + 4, new Vector3(-130.0f + count % 3 * 130.0f, -134.0f - (count / 3) * 126.0f, 0.0f), Vector3.one);
                    sprite = Util.CreateSprite("Icon", button.gameObject, atlasItem);
                    Util.SetSpriteInfo(sprite, accessory.iconName, mBaseDepth + 5, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
                    // The newly collected item starts with the locked graphic and a hidden icon
                    // under a transparent white sprite, which the fade states in Update animate.
                    if(mMode == MODE.COLLECT && accessory.index == mCollectId)
                    {
                        // 非選択にして非表示
                        Util.SetImageButtonGpathic(button, "0", "0", "0");
                        sprite.enabled = false;

                        // 白いスプライトを作る
                        mEffectSprite = Util.CreateSprite("White", button.gameObject, atlasItem);
                        Util.SetSpriteInfo(mEffectSprite, "3", mBaseDepth + 6, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
                        mEffectSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                        mTargetButton = button;
                        mTargetSprite = sprite;
                        mAlpha = 0.0f;
                    }
                }
                else
                {
                    // Locked accessories get graphic "0" and no icon sprite.
                    Util.SetImageButtonInfo(button, "0", "0", "0", mBaseDepth + 4, new Vector3(-130.0f + count % 3 * 130.0f, -134.0f - (count / 3) * 126.0f, 0.0f), Vector3.one);
                }
                count++;
            }
        }

        // 枚数
        mCollectNum = Util.CreateLabel("CollectNum", gameObject, font);
        // Shows collected over total for this page, e.g. "5/9" when 5 of 9 buttons are unlocked.
        Util.SetLabelInfo(mCollectNum, string.Empty + gotItem + "/" + count, mBaseDepth + 4, new Vector3(172.0f, -2.0f, 0.0f), 24, 0, 0, UIWidget.Pivot.Center);
        DialogBase.SetDialogLabelEffect(mCollectNum);

        // ページ数
        title = Util.MakeLText("Collection_Page", mData.pageIndex + 1);
        label = Util.CreateLabel("PageNum", gameObject, font);
        Util.SetLabelInfo(label, title, mBaseDepth + 4, new Vector3(0.0f, -46.0f, 0.0f), 26, 0, 0, UIWidget.Pivot.Center);
        DialogBase.SetDialogLabelEffect(label);

        // 説明文
        mItemDesc = Util.CreateLabel("DescText", gameObject, font);
        Util.SetLabelInfo(mItemDesc, string.Empty, mBaseDepth + 5, new Vector3(0.0f, -478.0f, 0.0f), 24, 0, 0, UIWidget.Pivot.Center);
        DialogBase.SetDialogLabelEffect(mItemDesc);
        mItemDesc.overflowMethod = UILabel.Overflow.ShrinkContent;
        mItemDesc.SetDimensions(520, 24);
        // キャンセルボタン
        CreateCancelButton("OnCancelPushed");

        if(mMode == MODE.VIEW)
        {
            // VIEW mode begins with the reward check, so a complete page whose reward was not yet
            // given is rewarded when it is viewed.
            mState.Change(STATE.REWARD_CHECK);
            // コンプリートマーク表示
            if(gotItem == count)
            {
                sprite = Util.CreateSprite("Comlete", gameObject, atlasLCUI);
                Util.SetSpriteInfo(sprite, "42", mBaseDepth + 5, new Vector3(170.0f, 0.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
            }
            if(goFirst != null)
            {
                // init true preselects the first item without the select sound.
                SelectItem(goFirst, true);
            }
        }
        else
        {
            mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_COLLECTION_UNLOCK);
            // COLLECT mode starts with the flash; the reward check follows only after both fades
            // finish.
            mState.Change(STATE.COLLECT_FADEOUT);
            // コンプリートマーク表示
            if(gotItem == count)
            {
                // In COLLECT mode the mark is animated by CompleteStamp, which first waits 2.7
                // seconds so the flash is over before it lands.
                StartCoroutine("CompleteStamp");
            }
        }
    }
    /// <summary>
    /// Rebuilds the reward bar from scratch: destroys any earlier label, icon and bar, then
    /// recreates them from the current progression, so it can run again after the reward is
    /// granted.
    /// </summary>
    void UpdateRewardDisplay()
    {
        if(mRewardDesc != null)
        {
            SDGraphics.SafeDestroy(mRewardDesc.gameObject);
            mRewardDesc = null;
        }
        if(mRewardIcon != null)
        {
            SDGraphics.SafeDestroy(mRewardIcon.gameObject);
            mRewardIcon = null;
        }
        if(mRewardWindow != null)
        {
            SDGraphics.SafeDestroy(mRewardWindow.gameObject);
            mRewardWindow = null;
        }

        // 報酬表示
        JALTAROImage atlasHUD = SDGraphics.LoadImage(Res.IMAGE.HUD);
        JALTAROImage atlasNWUI = SDGraphics.LoadImage(Res.IMAGE.COMPANIONHUD);
        JALTAROImage atlasLCUI = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);

        UIFont font = SDGraphics.LoadFont();
        UISprite sprite;
        UILabel label;
        string rewardText = string.Empty;
        string iconName = string.Empty;
        string id = string.Empty;

        // フラグを信用する
        byte progression = mGame.mPlayer.GetCollectionRewardProgression(mData.pageIndex);
        if(progression >= 2)
        {
            // 受け取り済み
            id = "44";
        }
        else
        {
            // プレゼント
            string kind = mData.collectionReward2Kind;
            int param = mData.collectionReward2Param;
            if(kind == "HEART")
            {
                // ハート
                rewardText = Localization.Get("Collection_KindName0");
                iconName = "147";
            }
            else if(kind == "BOOSTER")
            {
                rewardText = Localization.Get("Collection_KindName1");
                // The booster icon is picked by casting param to Def.BOOSTER_KIND; a kind not
                // listed leaves iconName empty.
                switch((Def.BOOSTER_KIND)param)
                {
                case Def.BOOSTER_KIND.WAVE:
                    iconName = "40";
                    break;
                case Def.BOOSTER_KIND.BOMB:
                    iconName = "36";
                    break;
                case Def.BOOSTER_KIND.RAINBOW:
                    iconName = "38";
                    break;
                case Def.BOOSTER_KIND.SELECT_ONE:
                    iconName = "139";
                    break;
                case Def.BOOSTER_KIND.RANDOM_THREE:
                    iconName = "140";
                    break;
                case Def.BOOSTER_KIND.SELECT_LINE:
                    iconName = "141";
                    break;
                case Def.BOOSTER_KIND.ADD_MOVES:
                    iconName = "353";
                    break;
                case Def.BOOSTER_KIND.FORCE_SWAP:
                    iconName = "141";
                    break;
				case Def.BOOSTER_KIND.MP_POINTUP2:
                    iconName = "445";
                    break;
				case Def.BOOSTER_KIND.MP_POINTUP3:
                    iconName = "446";
                    break;
				case Def.BOOSTER_KIND.MP_POINTUP5:
                    iconName = "447";
                    break;
				case Def.BOOSTER_KIND.COLOR_CRUSH:
                    iconName = "472";
                    break;
                }
            }
            else if(kind == "GEM")
            {
                // ジェム
                rewardText = Localization.Get("Collection_KindName2");
                iconName = "222";
            }
            else if(kind == "PARTNER")
            {
                // 仲間
                rewardText = Localization.Get("Collection_KindName3");
                iconName = mGame.mCompanionData[0].iconName;
            }
            else if(kind == "SKIN")
            {
                // スキン
                rewardText = Localization.Get("Collection_KindName4");
                iconName = mGame.mCompanionData[0].iconName;
            }

            float offsetx;
            float offsety;
            // Non-EN layouts place the icon at x -60 and the text at x 34; EN places them at x 75
            // and 169, the second value being the label's x position.
            if(!GameMain.EN)
            {
                offsetx = -60.0f;
                offsety = 34.0f;
            }
            else
            {
                offsetx = 75.0f;
                offsety = 169.0f;
            }

            // PARTNER and SKIN icons come from the companion atlas, every other kind from the HUD
            // atlas.
            if(kind == "PARTNER" || kind == "SKIN")
            {
                sprite = Util.CreateSprite("RewardIcon", gameObject, atlasNWUI);
            }
            else
            {
                sprite = Util.CreateSprite("RewardIcon", gameObject, atlasHUD);
            }
            Util.SetSpriteInfo(sprite, iconName, mBaseDepth + 5, new Vector3(offsetx, -524.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
            // Scales the icon so it is drawn 60 units wide whatever its source size, e.g. a
            // 120-wide sprite gets scale 0.5.
            float size = 60.0f / sprite.width;
            Util.SetSpriteScale(sprite, new Vector3(size, size, 1.0f));
            mRewardIcon = sprite;

            label = Util.CreateLabel("RewardDesc", gameObject, font);
            Util.SetLabelInfo(label, rewardText, mBaseDepth + 5, new Vector3(offsety, -526.0f, 0.0f), 22, 0, 0, UIWidget.Pivot.Center);
            DialogBase.SetDialogLabelEffect(label);
            mRewardDesc = label;
            id = "43";
        }
        // The bar uses sprite "44" once the reward was received and "43" behind a reward still to
        // come.
        sprite = Util.CreateSprite("RewardBar", gameObject, atlasLCUI);
        Util.SetSpriteInfo(sprite, id, mBaseDepth + 4, new Vector3(0.0f, -524.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
        mRewardWindow = sprite;
    }

    // 情報渡し
    public void Init(MODE mode, MapPageData data, int collectId, UIAnchor bottomAnchor, string words)
    {
        // Must run before the coroutine started in Start can go on, since it waits for mData;
        // mAnchorBottom later parents the mSnoopy sprite and balloon.
        mMode = mode;
        mData = data;
        mCollectId = collectId;
        mAnchorBottom = bottomAnchor;
        mWords = words;
    }
    // 選択アイテム
    void SelectItem(GameObject go, bool init = false)
    {
        // Does nothing when the tapped button is already selected, so repeated taps neither redraw
        // nor play a sound.
        if(mSelectedItem == null || mSelectedItem.gameObject != go)
        {
            if(mSelectedItem != null)
            {
                // 非選択状態にする
                string[] itemName = mSelectedItem.name.Split('_');
                int index = int.Parse(itemName[1]);
                UIImageButton button = mSelectedItem.gameObject.GetComponent<UIImageButton>();
                if(mGame.mPlayer.IsAccessoryUnlock(index))
                {
                    Util.SetImageButtonGpathic(button, "1", "1", "1");
                }
                else
                {
                    Util.SetImageButtonGpathic(button, "0", "0", "0");
                }
            }
            string[] itemNameT = go.name.Split('_');
            int indexT = int.Parse(itemNameT[1]);
            mSelectedItem = go.GetComponent<UIImageButton>();
            if(mGame.mPlayer.IsAccessoryUnlock(indexT))
            {
                // Indexes mAccessoryData with the accessory index parsed from the button name.
                mItemDesc.text = mGame.mAccessoryData[indexT].name;
                Util.SetImageButtonGpathic(mSelectedItem, "2", "2", "2");
            }
            else
            {
                // どうすれば手に入るのか表示する
                int level = mData.startLevel;
                foreach(MapPageData.LEVEL_INFO info in mData.levelInfoList)
                {
                    if(info.boxItemIndex == indexT && info.boxType == Def.BOX_TYPE.ACCESSORY)
                    {
                        // A box unlock shows Collection_UnlockBox with the level; any other unlock
                        // type shows Collection_UnlockStar with the level and boxUnlockParam.
                        if(info.boxUnlockType == Def.UNLOCK_TYPE.BOX)
                        {
                            mItemDesc.text = Util.MakeLText("Collection_UnlockBox", level);
                        }
                        else
                        {
                            mItemDesc.text = Util.MakeLText("Collection_UnlockStar", level, info.boxUnlockParam);
                        }
                    }
                    level++;
                }
                // The locked-and-selected graphic's sprite name depends on which collection atlas
                // this page uses.
                switch(Res.COLLECTION_IMAGE(mData.pageIndex))
                {
                case Res.IMAGE.COLLECTION1:
                    Util.SetImageButtonGpathic(mSelectedItem, "58", "58", "58");
                    break;
                case Res.IMAGE.COLLECTION2:
                    Util.SetImageButtonGpathic(mSelectedItem, "22", "22", "22");
                    break;
                default:
                    Util.SetImageButtonGpathic(mSelectedItem, "4", "4", "4");
                    break;
                }
            }
            // init true selects silently; taps and the flash reveal pass false and play the select
            // sound.
            if(!init)
            {
                mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_ACCESSORY_SELECT);
            }
        }
    }
    void SendRewardGift(byte progression)
    {
        // Only progression 1 or 2 is accepted: 1 uses the reward 1 fields and sound, 2 the reward
        // 2 fields and sound.
        if(progression < 1 || progression > 2)
        {
            return;
        }
        // 報酬
        string kind;
        int param;
        if(progression == 1)
        {
            kind = mData.collectionReward1Kind;
            param = mData.collectionReward1Param;
            mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_COLLECTION_REWARD1);
        }
        else
        {
            kind = mData.collectionReward2Kind;
            param = mData.collectionReward2Param;
            mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_COLLECTION_REWARD2);
        }

        GiftItem dst = new GiftItem();
        if(progression == 1)
        {
            dst.FromName = Localization.Get("Gift_CollectionRewardRare");
        }
        else
        {
            dst.FromName = Localization.Get("Gift_CollectionRewardAll");
        }

        // HEART is item kind 1 with param as quantity, BOOSTER item kind 2 with param as id, GEM
        // an MC gift of param, PARTNER and SKIN accessory kinds 2 and 3 with param as id,
        // OTHERITEMS item kind 5 with param as quantity.
        if(kind == "HEART")
        {
            dst.GiftKind = GiftKind.ITEM;
            dst.ItemKind = 1;
            dst.Quantity = param;
        }
        else if(kind == "BOOSTER")
        {
            dst.GiftKind = GiftKind.ITEM;
            dst.ItemKind = 2;
            dst.ItemID = param;
            dst.Quantity = 1;
        }
        else if(kind == "GEM")
        {
            dst.GiftKind = GiftKind.MC;
            dst.Quantity = param;
        }
        else if(kind == "PARTNER")
        {
            dst.GiftKind = GiftKind.ACCESSORIES;
            dst.ItemKind = 2;
            dst.ItemID = param;
            dst.Quantity = 1;
        }
        else if(kind == "SKIN")
        {
            dst.GiftKind = GiftKind.ACCESSORIES;
            dst.ItemKind = 3;
            dst.ItemID = param;
            dst.Quantity = 1;
        }
        else if(kind == "OTHERITEMS")
        {
            dst.GiftKind = GiftKind.ITEM;
            dst.ItemKind = 5;
            dst.Quantity = param;
        }

        // The gift is added, progression stored and saved before the confirmation appears, so
        // REWARD_CHECK afterwards sees the new progression.
        mGame.AddGiftLocal(dst, Def.ITEM_GET_KIND.COLLECTION);
        // プレゼントに送ったので設定
        mGame.mPlayer.SetCollectionRewardProgression(mData.pageIndex, progression);
        mGame.Save();

        // 本来は登録だが、ここで報酬を表示する
        ConfirmDialog dlg = Util.CreateGameObject("ConfirmDialog", gameObject.transform.parent.gameObject).AddComponent<ConfirmDialog>();
        dlg.Init(Localization.Get("Collection_RewardTitle"), Localization.Get("Collection_RewardDesc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, false);
        dlg.SetClosedCallback(OnConfirmDialogClosed);
        dlg.SetBaseDepth(70);
        // Redraws the bar now that progression is set, so it shows the received look when
        // progression is 2.
        UpdateRewardDisplay();
        // WAIT keeps item taps and cancel blocked until OnConfirmDialogClosed.
        mState.Change(STATE.WAIT);
    }
    public void OnConfirmDialogClosed(ConfirmDialog.SELECT_ITEM i)
    {
        mState.Change(STATE.MAIN);
    }
    // スヌーピー登場処理
    public IEnumerator SnoopyEnter()
    {
        JALTAROImage atlasHUD = SDGraphics.LoadImage(Res.IMAGE.HUD);
        UIFont font = SDGraphics.LoadFont();

        // The sprite hangs off the bottom anchor with its pivot at its bottom, starting at (-210,
        // -160).
        mSnoopy = Util.CreateSprite("Snoopy", mAnchorBottom.gameObject, atlasHUD);
        Util.SetSpriteInfo(mSnoopy, "185", mBaseDepth + 6, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
        mSnoopy.pivot = UIWidget.Pivot.Bottom;
        mSnoopy.transform.localPosition = new Vector3(-210.0f, -160.0f, 0.0f);

        float angle = 0.0f;
        // Rises along a sine arc at 360 degrees per second: about a third of a second to 120
        // degrees, peaking 160 units up at 90 and ending near sin(120)·160, about 139 units above
        // the start.
        while(angle < 120.0f)
        {
            if(angle > 120.0f)
            {
                angle = 120.0f;
            }
            float offsety = Mathf.Sin(angle * Mathf.Deg2Rad) * 160.0f;
            mSnoopy.transform.localPosition = new Vector3(-210.0f, -160.0f + offsety, 0.0f);

            yield return 0;
            angle += 360.0f * Time.deltaTime;
        }

        yield return 0;
        // 吹き出し作成
        mBalloon = Util.CreateSprite("Balloon", mAnchorBottom.gameObject, atlasHUD);
        Util.SetSpriteInfo(mBalloon, "186", mBaseDepth + 6, new Vector3(120.0f, 200.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);

        // The label is a child of the balloon, so it scales along with the balloon animations.
        mLabel = Util.CreateLabel("Words", mBalloon.gameObject, font);
        Util.SetLabelInfo(mLabel, mWords, mBaseDepth + 7, new Vector3(10.0f, -4.0f, 0.0f), 26, 0, 0, UIWidget.Pivot.Center);
        mLabel.color = Color.black;
        mLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
        mLabel.SetDimensions(270, 104);
        mLabel.spacingY = 6;

        angle = 0.0f;
        // The balloon opens over about a quarter second (90 degrees at 360 per second), x scale
        // sine plus 0.2 and y sine minus 0.2, ending stretched at (1.2, 0.8).
        while(angle < 90.0f)
        {
            angle += 360.0f * Time.deltaTime;
            if(angle > 90.0f)
            {
                angle = 90.0f;
            }
            float scale = Mathf.Sin(angle * Mathf.Deg2Rad);
            mBalloon.transform.localScale = new Vector3(scale + 0.2f, scale - 0.2f, 1.0f);

            yield return 0;
        }

        angle = 0.0f;
        // Then wobbles for about 0.6 seconds (540 degrees at 900 per second): ratio falls from 0.2
        // to 0 while x and y swing oppositely by the cosine, starting at (1.2, 0.8) and settling
        // at (1, 1).
        while(angle < 540.0f)
        {
            angle += 900.0f * Time.deltaTime;
            if(angle > 540.0f)
            {
                angle = 540.0f;
            }

            float ratio = 0.2f - 0.2f / 540.0f * angle;
            float xscale = Mathf.Cos(angle * Mathf.Deg2Rad);
            float yscale = -Mathf.Cos(angle * Mathf.Deg2Rad);
            mBalloon.transform.localScale = new Vector3(1.0f + xscale * ratio, 1.0f + yscale * ratio, 1.0f);

            yield return 0;
        }
    }
    // スヌーピー退場処理
    public IEnumerator SnoopyExit()
    {
        // Runs the entry arc backwards from 120 degrees to 0 at 360 per second, then destroys the
        // sprite and clears mSnoopy.
        float angle = 120.0f;
        while(angle > 0.0f)
        {
            if(angle < 0.0f)
            {
                angle = 0.0f;
            }
            float offsety = Mathf.Sin(angle * Mathf.Deg2Rad) * 160.0f;
            mSnoopy.transform.localPosition = new Vector3(-210.0f, -160.0f + offsety, 0.0f);

            yield return 0;
            angle -= 360.0f * Time.deltaTime;
        }

        Destroy(mSnoopy.gameObject);
        mSnoopy = null;
    }
    public IEnumerator BalloonExit()
    {

        // Shrinks the balloon by the sine from 90 degrees to 0 over about a quarter second, then
        // destroys it and clears mBalloon.
        float angle = 90.0f;
        while(angle > 0.0f)
        {
            if(angle < 0.0f)
            {
                angle = 0.0f;
            }
            float scale = Mathf.Sin(angle * Mathf.Deg2Rad);
            mBalloon.transform.localScale = new Vector3(scale, scale, 0.0f);

            yield return 0;
            angle -= 360.0f * Time.deltaTime;
        }

        Destroy(mBalloon.gameObject);
        mBalloon = null;
    }
    // コンプリートマーク処理
    public IEnumerator CompleteStamp()
    {
        // 少し待つ
        float waitTime = 1.35f + 1.35f;
        while(waitTime > 0.0f)
        {
            waitTime -= Time.deltaTime;
            yield return 0;
        }
        JALTAROImage atlasLCUI = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);

        UISprite sprite = Util.CreateSprite("Comlete", gameObject, atlasLCUI);
        Util.SetSpriteInfo(sprite, "42", mBaseDepth + 5, new Vector3(170.0f, 0.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
        sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        // The stamp lands over half a second (90 degrees at 180 per second): scale shrinks from 2
        // to 1 while alpha rises from 0 to 1.
        float angle = 0.0f;
        while(angle < 90.0f)
        {
            if(angle > 90.0f)
            {
                angle = 90.0f;
            }

            float scale = 2.0f - Mathf.Sin(angle * Mathf.Deg2Rad);
            float alpha = Mathf.Sin(angle * Mathf.Deg2Rad);
            sprite.transform.localScale = new Vector3(scale, scale, 0.0f);
            sprite.color = new Color(1.0f, 1.0f, 1.0f, alpha);

            yield return 0;
            angle += 180.0f * Time.deltaTime;
        }
        // エフェクト
        sprite = Util.CreateSprite("ComleteEffect", gameObject, atlasLCUI);
        Util.SetSpriteInfo(sprite, "42", mBaseDepth + 6, new Vector3(170.0f, 0.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
        sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        // A second copy above it then grows from scale 1 to 2 while fading from alpha 0.5 to 0;
        // both sprites stay in place afterwards.
        angle = 0.0f;
        while(angle < 90.0f)
        {
            if(angle > 90.0f)
            {
                angle = 90.0f;
            }

            float scale = 1.0f + Mathf.Sin(angle * Mathf.Deg2Rad);
            float alpha = 0.5f - Mathf.Sin(angle * Mathf.Deg2Rad) * 0.5f;
            sprite.transform.localScale = new Vector3(scale, scale, 0.0f);
            sprite.color = new Color(1.0f, 1.0f, 1.0f, alpha);

            yield return 0;
            angle += 180.0f * Time.deltaTime;
        }
    }

    // オープン完了
    public override void OnOpenFinished()
    {
        // The entrance runs only in COLLECT mode with balloon words set.
        if(mMode == MODE.COLLECT && mWords != string.Empty)
        {
            StartCoroutine("SnoopyEnter");
        }
    }
    // クローズ完了
    public override void OnCloseFinished()
    {
        // The callback runs first, then the named animation coroutines are stopped and any
        // leftover sprites removed before this object is destroyed.
        if(mCallback != null)
        {
            mCallback();
        }
        StopCoroutine("SnoopyEnter");
        StopCoroutine("SnoopyExit");
        StopCoroutine("BalloonExit");
        if(mSnoopy != null)
        {
            SDGraphics.SafeDestroy(mSnoopy.gameObject);
        }
        if(mBalloon != null)
        {
            SDGraphics.SafeDestroy(mBalloon.gameObject);
        }
        Destroy(gameObject);
    }
    // 戻るボタン
    public override void OnBackKeyPress()
    {
        OnCancelPushed(null);
    }
    // 各種ボタン
    public void OnCancelPushed(GameObject go)
    {
        // Cancel, including the back key, is ignored while busy or outside MAIN, so the dialog
        // cannot close during the flash or the reward confirmation.
        if(GetBusy())
        {
            return;
        }

        if(mState.GetStatus() != STATE.MAIN)
        {
            return;
        }

        mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
        Close();
        // mSnoopy exists only if the entrance ran; both exit animations then run alongside Close.
        if(mSnoopy != null)
        {
            StartCoroutine("SnoopyExit");
            StartCoroutine("BalloonExit");
        }
    }
    // 各種ボタン
    public void OnItemPress(GameObject go)
    {
        // Item taps use the same gate as cancel: not busy and in MAIN.
        if(GetBusy())
        {
            return;
        }

        if(mState.GetStatus() != STATE.MAIN)
        {
            return;
        }
        SelectItem(go);
    }

    /// <summary>
    /// The callback fires from OnCloseFinished, once the dialog has finished closing.
    /// </summary>
    public void SetClosedCallback(OnDialogClosed callback)
    {
        mCallback = callback;
    }
}
