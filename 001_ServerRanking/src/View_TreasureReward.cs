/*
 * Builds the treasure-reward panel: a board with the current and maximum star counts, a partner
 * sprite picked by how many accessory rewards the stars have reached, a next-reward text, a
 * completion icon and a scrolling SeasonEvent3RewardList of reward cells. Create makes the
 * GameObject, Init stores the dialog data, and InitDisp builds every widget, so the update methods
 * and accessors work only after that. Two panel sorting orders keep the partner, arrow and map
 * overlay above the list, and the tutorial methods shift both orders together. CreateFullMap adds
 * a grid of map sprites to the front panel, with a pulsing marker on the current map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class View_TreasureReward : MonoBehaviour
{
    /// <summary>
    /// Sorting order of the reward list panel. The front panel's 295 is higher, so its sprites draw
    /// over the list; SetTutorialOrder replaces both values and RestTutorialOrder restores them.
    /// </summary>
    private readonly int LIST_SORTING_ODER = 205;
    private readonly int FRONT_PANEL_SORTING_ODER = 295;

    JALTAROImage mEventAtlas;
    SeasonEvent3DialogInfo mDialogInfo;
    List<SeasonEvent3RewatdData> mRewardData;
    int mFirstIndex;
    int mStarNum;
    bool mStampFlag;
    bool mCompPartner;
    int mBaseDepth;

    UIFont mFont;
    UISprite mPartner;
    UISprite mStarBoard;
    NumberImageString mStarTotalNum;
    UILabel mDesc;
    GameObject mCompPartnerIconParent;
    UISprite mCompPartnerIcon;
    UIPanel mUIPanel;

    /// <summary>
    /// Marker for the current map. CreateFullMap sets it at most once, and its pulse coroutine
    /// reads it.
    /// </summary>
    public UISprite mHereMap;
    /// <summary>
    /// Created in InitDisp. GetTresureEventStartRewardBord and the tutorial order methods
    /// dereference it, so they need Init to have run first.
    /// </summary>
    public SeasonEvent3RewardList RewardList { get; set; }

    /// <summary>
    /// インスタンス生成
    /// </summary>
    public static View_TreasureReward Create(GameObject parent,
        SeasonEvent3DialogInfo se3di, Event3SaveData e3sd,
        List<SeasonEvent3RewatdData> rwdData, int firstIndex, int starNum, int maxStarNum, bool stampFlag, bool compPartner,
        JALTAROImage atlas, int baseDepth)
    {
        View_TreasureReward script = Util.CreateGameObject("View_TreasureReward", parent).AddComponent<View_TreasureReward>();
        // The component just added is the only one of its type on the new object, so GetComponent
        // returns that same instance.
        View_TreasureReward result = script.GetComponent<View_TreasureReward>();
        result.Init(se3di, e3sd, rwdData, firstIndex, starNum, maxStarNum, stampFlag, compPartner, atlas, baseDepth);
        return result;
    }

    /// <summary>
    /// 終了
    /// </summary>
    void OnDestroy()
    {
        mEventAtlas = null;
        mDialogInfo = null;
        mRewardData = null;
        mFont = null;
        mPartner = null;
        mStarBoard = null;
        mStarTotalNum = null;
        mDesc = null;
        mCompPartnerIconParent = null;
        mCompPartnerIcon = null;
        RewardList = null;
    }

    public void Init(SeasonEvent3DialogInfo se5di, Event3SaveData e5sd,
        List<SeasonEvent3RewatdData> rwdData, int firstIndex, int starNum, int maxstranum, bool stampFlag, bool compPartner,
        JALTAROImage atlas, int baseDepth)
    {
        mDialogInfo = se5di;
        mRewardData = rwdData;
        mFirstIndex = firstIndex;
        mStarNum = starNum;
        mStampFlag = stampFlag;
        mCompPartner = compPartner;
        mEventAtlas = atlas;
        mBaseDepth = baseDepth;

        //初期化
        InitDisp(mStarNum, maxstranum);
    }

    public void UpdateStarNum(int starNum)
    {
        // Any value above 99999 is shown as 99999.
        if (starNum > 99999)
        {
            starNum = 99999;
        }
        mStarTotalNum.SetNum(starNum);
    }

    public void UpdatePartnerImage(int starNum)
    {
        Util.SetSpriteImageName(mPartner, GetPartnerSpriteName(starNum), Vector3.one, false);
    }

    public void UpdateCompletePartnerIcon(bool completed)
    {
        // The icon is always collapsed first. When not completed it stays at scale zero, hidden
        // even if its alpha is 1; when completed it tweens to full size over 0.2 seconds.
        mCompPartnerIconParent.transform.localScale = Vector3.zero;
        if (completed)
        {
            TweenUtil.ScaleTo(mCompPartnerIconParent, Vector3.one, iTween.EaseType.easeInOutSine,
                iTween.LoopType.none, 0.2f);
            mCompPartnerIcon.alpha = 1.00f;
        }
    }

    public void UpdateRewardDesc(int starNum)
    {
        mDesc.text = GetRewardDesc(starNum);
    }

    public UISprite GetStarBord()
    {
        return mStarBoard;
    }

    public GameObject GetTresureEventStartRewardBord()
    {
        return RewardList.gameObject;
    }

    /// <summary>
    /// Walks starReward in list order, counting accessory rewards of item type 2 whose ClearStarNum
    /// has been reached and stopping at the first one that has not. Rewards whose ID is missing
    /// from RewardList are skipped, and if every accessory was reached one is taken off the count.
    /// The name is 176 plus the count, capped at 180. For accessories at 10, 20 and 30 stars: 5
    /// stars gives "176", 25 gives "178" (stopped at 30), and 35 gives 3 − 1 = 2, also "178".
    /// </summary>
    string GetPartnerSpriteName(int starNum)
    {
        int acceCount = 0;
        bool inComp = false;
        for (int i = 0; i < mDialogInfo.starReward.Count; i++)
        {
            TresureEventStartReward ter = mDialogInfo.starReward[i];
            if (mDialogInfo.RewardList.ContainsKey(ter.RewardID))
            {
                E2RewardData erd = mDialogInfo.RewardList[ter.RewardID];
                if (erd.GetGiftKind() == GiftKind.ACCESSORIES && erd.ItemType == 2)
                {
                    if (mDialogInfo.starReward[i].ClearStarNum <= starNum)
                    {
                        acceCount++;
                    }
                    else
                    {
                        inComp = true;
                        break;
                    }
                }
            }
        }
        if (!inComp && acceCount > 0)
        {
            acceCount--;
        }
        int res = 176 + acceCount;
        if (res > 180)
        {
            res = 180;
        }
        return res.ToString();
    }

    /// <summary>
    /// Steps star counts from 1 up to the last reward's ClearStarNum and returns text for the first
    /// key or reward threshold not yet reached, with the stars still needed. Both lists must be
    /// sorted ascending by ClearStarNum, since each index advances only on an exact match, and
    /// starReward must not be empty. For a key at 5, rewards at 3 and 8 and starNum 4, the reward
    /// at 3 is passed and the key at 5 returns text with 1 star to go.
    /// </summary>
    string GetRewardDesc(int starNum)
    {
        int keyCount = 0;
        int rewardCount = 0;
        for (int i = 1; i <= mDialogInfo.starReward[mDialogInfo.starReward.Count - 1].ClearStarNum; i++)
        {
            // Stops once every reward has been passed; the all-complete text is then returned.
            if (mDialogInfo.starReward.Count <= rewardCount)
            {
                break;
            }
            // Key thresholds are tested before reward thresholds at the same star count. A passed
            // key still lets the reward at that star be checked.
            if (keyCount < mDialogInfo.keyInfo.Count && mDialogInfo.keyInfo[keyCount].ClearStarNum == i)
            {
                if (starNum < i)
                {
                    string ret = string.Empty;
                    ret = string.Format(Localization.Get("SeasonEvent3_TresureEventStartReward_Desc_Start"), mDialogInfo.keyInfo[keyCount].ClearStarNum - starNum);
                    ret += Localization.Get("SeasonEvent3_TresureEventStartReward_Desc_End_Map");
                    return ret;
                }
                keyCount++;
            }
            if (mDialogInfo.starReward[rewardCount].ClearStarNum == i)
            {
                if (starNum < i)
                {
                    E2RewardData erd = null;
                    string ret = string.Empty;
                    if (mDialogInfo.RewardList.TryGetValue(mDialogInfo.starReward[rewardCount].RewardID, out erd))
                    {
                        ret = string.Format(Localization.Get("SeasonEvent3_TresureEventStartReward_Desc_Start"), mDialogInfo.starReward[rewardCount].ClearStarNum - starNum);
                        ret += string.Format(Localization.Get("SeasonEvent3_TresureEventStartReward_Desc_End"), erd.GetItemName(), erd.ItemNum);
                    }
                    else
                    {
                        // A reward missing from RewardList is described as medals when
                        // GainMedalNum is positive; otherwise an empty string is returned and the
                        // label goes blank.
                        if (mDialogInfo.starReward[rewardCount].GainMedalNum > 0)
                        {
                            ret = string.Format(Localization.Get("SeasonEvent3_TresureEventStartReward_Desc_Start"), mDialogInfo.starReward[rewardCount].ClearStarNum - starNum);
                            ret += string.Format(Localization.Get("SeasonEvent3_TresureEventStartReward_Desc_End"),
                                Localization.Get("Gift_Medal"), mDialogInfo.starReward[rewardCount].GainMedalNum);
                        }
                    }

                    return ret;
                }
                rewardCount++;
            }
        }
        return Localization.Get("SeasonEvent3_TresureEventStartReward_AllComplete");
    }

    /// <summary>
    /// 720 minus 300 gives 420, and with intoarrow 17 more is taken off, flooring to 403. InitDisp
    /// uses the 420 width.
    /// </summary>
    int GetScrollViewWidth(bool intoarrow)
    {
        float width = (float)(720) - 300;
        if (intoarrow)
        {
            return Mathf.FloorToInt(width - 17f);
        }
        else
        {
            return Mathf.FloorToInt(width);
        }
    }

    void InitDisp(int starNum, int maxStarNum)
    {
        //フォント取得
        mFont = SDGraphics.LoadFont();

        //リワードベース
        UISprite rewardBase = Util.CreateSprite("RewardBoard", this.gameObject, mEventAtlas);
        Util.SetSpriteInfo(rewardBase, "187", mBaseDepth + 1, Vector3.zero, Vector3.one, false);
        rewardBase.SetDimensions(720, 234);
        rewardBase.type = UIBasicSprite.Type.Sliced;

        //星板
        mStarBoard = Util.CreateSprite("StarBoard", rewardBase.gameObject, mEventAtlas);
        Util.SetSpriteInfo(mStarBoard, "186", mBaseDepth + 2, new Vector3(-5f, 53f, 0f), Vector3.one, false);

        //星の枚数
        GameObject starNumObj = Util.CreateGameObject("StarNum", rewardBase.gameObject);
        NumberImageString nis = starNumObj.AddComponent<NumberImageString>();
        nis.Init(3, 0, mBaseDepth + 3, 0.8f, UIWidget.Pivot.Right);
        nis.transform.localPosition = new Vector3(38f, 50, 0);
        nis.SetColor(Def.DEFAULT_MESSAGE_COLOR);
        mStarTotalNum = nis;
        // mStarTotalNum has to be assigned before this call, which dereferences it.
        UpdateStarNum(starNum);

        //置くしのスターの数
        GameObject maxStarNumObj = Util.CreateGameObject("maxStarNumText", rewardBase.gameObject);
        NumberImageString nis2 = maxStarNumObj.AddComponent<NumberImageString>();
        nis2.Init(3, 0, mBaseDepth + 3, 0.8f, UIWidget.Pivot.Right);
        nis2.transform.localPosition = new Vector3(110f, 43f, 0);
        nis2.transform.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        nis2.SetColor(Def.DEFAULT_MESSAGE_COLOR);
        // The maximum is shown as given, without the 99999 cap that applies to the current count.
        nis2.SetNum(maxStarNum);

        //次の報酬ボード
        UISprite descboard = Util.CreateSprite("DescBoard", rewardBase.gameObject, mEventAtlas);
        Util.SetSpriteInfo(descboard, "191", mBaseDepth + 2, new Vector3(77f, -85f, 0f), Vector3.one, false);
        descboard.type = UIBasicSprite.Type.Sliced;
        descboard.SetDimensions(430, 56);

        //次の報酬テキスト
        mDesc = Util.CreateLabel("Desc", descboard.gameObject, mFont);
        Util.SetLabelInfo(mDesc, string.Empty, mBaseDepth + 3, Vector3.zero, 20, 0, 0, UIWidget.Pivot.Center);
        mDesc.color = Color.white;
        mDesc.overflowMethod = UILabel.Overflow.ShrinkContent;
        mDesc.SetDimensions(400, 24);
        // Same ordering need: mDesc must exist before its text is set.
        UpdateRewardDesc(starNum);

        // A separate panel for the partner, completion icon, arrow and later the full map, so that
        // they draw above the list panel.
        mUIPanel = Util.CreateGameObject("FrontUIPanel", rewardBase.gameObject).AddComponent<UIPanel>();
        mUIPanel.sortingOrder = FRONT_PANEL_SORTING_ODER;
        mUIPanel.transform.localPosition = Vector3.zero;
        mUIPanel.depth = 0;

        //パートナー
        mPartner = Util.CreateSprite("Partner", mUIPanel.gameObject, mEventAtlas);
        Util.SetSpriteInfo(mPartner, GetPartnerSpriteName(starNum), mBaseDepth + 3, new Vector3(-225, 15, 0), Vector3.one, false);

        //パートナー完成アイコン
        mCompPartnerIconParent = Util.CreateGameObject("CompleteIcon", mUIPanel.gameObject);
        mCompPartnerIconParent.transform.localPosition = new Vector3(-225, -57, 0);
        mCompPartnerIcon = Util.CreateSprite("CompleteIcon", mCompPartnerIconParent.gameObject, mEventAtlas);
        Util.SetSpriteInfo(mCompPartnerIcon, "210", mBaseDepth + 4, Vector3.zero, Vector3.one, false);
        // Hidden by alpha only when compPartner is false; UpdateCompletePartnerIcon can reveal it
        // later.
        if (!mCompPartner)
        {
            mCompPartnerIcon.alpha = 0.00f;
        }

        UISprite arrow = Util.CreateSprite("Arrow", mUIPanel.gameObject, mEventAtlas);
        Util.SetSpriteInfo(arrow, "188", mBaseDepth + 2, new Vector3(300, -45, 0), Vector3.one, false);

        //リストビュー
        Rect listRect = new Rect(0f, 0f, (float)GetScrollViewWidth(false), 210);
        GameObject contents = Util.CreateGameObject("Contents", this.gameObject);
        contents.transform.localPosition = new Vector3(76f, -20, 0);
        RewardList = contents.AddComponent<SeasonEvent3RewardList>();
        // List depth starts just above the board. Its panel gets LIST_SORTING_ODER, so the front
        // panel stays on top.
        RewardList.Init(mEventAtlas, mRewardData, mFirstIndex, listRect, mBaseDepth + 2, LIST_SORTING_ODER);
        RewardList.mSortingOrder = LIST_SORTING_ODER;
        RewardList.mListDepth = 0;
        // ハンコ押下済みならリストは触らない
        if (mStampFlag)
        {
            RewardList.EnableTouch(false);
        }
    }

    /// <summary>
    /// Each call adds a new map base to the front panel. mOpenMapNoList belongs to the caller and
    /// receives the number of every map active for NowKeyNum, so repeated calls append duplicates.
    /// </summary>
    public void CreateFullMap(int NowKeyNum, List<int> mOpenMapNoList, Event3SaveData save)
    {
        UISprite fullMapBase = Util.CreateSprite("FullMapBase", mUIPanel.gameObject, mEventAtlas);
        Util.SetSpriteInfo(fullMapBase, "45", mBaseDepth + 1, new Vector3(226.00f, 68f, 0), Vector3.one, false);

        //マップサイズに応じて位置補正
        GameObject mapBase = Util.CreateGameObject("parentMapBase", fullMapBase.gameObject);
        float minX = float.MaxValue;
        float maxX = float.MinValue;
        float minY = float.MaxValue;
        float maxY = float.MinValue;
        // Each map is placed at GetFullMapPos. Maps active for NowKeyNum use one sprite name and
        // the rest use another.
        foreach (Map map in mDialogInfo.MapList)
        {
            UISprite sprite = Util.CreateSprite("map_" + map.MapNo, mapBase, mEventAtlas);
            string imgName;
            if (map.CheckActiveParts(NowKeyNum))
            {
                imgName = "44";
                mOpenMapNoList.Add(map.MapNo);
            }
            else
            {
                imgName = "18";
            }
            Vector3 pos = GetFullMapPos(map);
            Util.SetSpriteInfo(sprite, imgName, mBaseDepth + 2, pos, Vector3.one, false);

            //最大値、最小値
            if (pos.x < minX)
            {
                minX = pos.x;
            }
            if (pos.x > maxX)
            {
                maxX = pos.x;
            }
            if (pos.y < minY)
            {
                minY = pos.y;
            }
            if (pos.y > maxY)
            {
                maxY = pos.y;
            }
            // Only the first matching map in MapList gets the marker: the base map when
            // LastPlayMapNo is 0, or the map whose number equals LastPlayMapNo. Once mHereMap is
            // set, later calls add no new marker.
            if (mHereMap == null)
            {
                if ((map.BaseFlag && save.LastPlayMapNo == 0) || (save.LastPlayMapNo == map.MapNo))
                {
                    mHereMap = Util.CreateSprite("FullMapHere", mapBase.gameObject, mEventAtlas);
                    Vector3 pinPos = GetFullMapPinPos(map);
                    Util.SetSpriteInfo(mHereMap, "19", mBaseDepth + 3, pinPos, Vector3.one, false);
                    //心拍演出
                    StartCoroutine(EmphaticFullMapEvent(mHereMap));
                }
            }
        }
        //座標合わせ
        float startX = 1f;
        float startY = 1f;
        mapBase.transform.localScale = new Vector3(startX, startY, 1f);
    }

    /// <summary>
    /// One grid unit is 33 units on each axis, so Pos (2, -1) gives (66, -33, 0).
    /// </summary>
    public Vector3 GetFullMapPos(Map map)
    {
        //水平、垂直エリアピクセル値
        float PIXEL_SIZE_X = 33f;
        float PIXEL_SIZE_Y = 33f;
        Vector3 pos = new Vector3(PIXEL_SIZE_X * map.Pos.X, PIXEL_SIZE_Y * map.Pos.Y, 0);
        return pos;
    }

    /// <summary>
    /// The pin sits 15 units above its cell: (2, -1) gives (66, -18, 0).
    /// </summary>
    public Vector3 GetFullMapPinPos(Map map)
    {
        int PIXEL_SIZE_Y = 15;
        Vector3 pos = GetFullMapPos(map);
        pos.y += PIXEL_SIZE_Y;
        return pos;
    }

    /// <summary>
    /// Pulses the marker between scale 0.9 and 1.0 with a period of 1.4 seconds. At 0.35 s the sine
    /// is 1 and the scale is 1.0; at 1.05 s the scale is 0.9. The loop ends once Map compares equal
    /// to null.
    /// </summary>
    IEnumerator EmphaticFullMapEvent(UISprite Map)
    {
        const float CYCLE = 1.4f;
        float time = 0;
        while (true)
        {
            if (Map == null)
            {
                break;
            }
            float rate = 0.95f + 0.05f * Mathf.Sin(2.0f * Mathf.PI * (time / CYCLE));
            Map.transform.localScale = new Vector3(rate, rate, 1);

            yield return null;

            time += Time.deltaTime;
            // Wrapping keeps time within one cycle, so the sine input stays small over long runs.
            if (time > CYCLE)
            {
                time -= CYCLE;
            }
        }
    }

    /// <summary>
    /// The front panel is placed one above the list, so it still covers the list at the tutorial
    /// order.
    /// </summary>
    public void SetTutorialOrder(int order)
    {
        RewardList.ListPanel.sortingOrder = order;
        mUIPanel.sortingOrder = order + 1;
    }

    public void RestTutorialOrder()
    {
        RewardList.ListPanel.sortingOrder = LIST_SORTING_ODER;
        mUIPanel.sortingOrder = FRONT_PANEL_SORTING_ODER;
    }
}
