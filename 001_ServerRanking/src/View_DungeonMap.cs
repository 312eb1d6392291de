/*
 * Builds and drives one page of a dungeon-style event map out of NGUI sprites and buttons:
 * background, start-point buttons, road lines, stages, charms, goals, reward icons, a page
 * indicator and a walking avatar. Create attaches the component and Init stores the data, but
 * nothing is drawn until the Start coroutine sees the dialog info and calls InitDisp. After that,
 * the caller switches the highlighted route with UpdateRoot, which always clears the previous
 * route through ResetRoot first. The caller also moves the avatar along cell positions from
 * GetBlockPos and toggles the root-selection overlay with SetRootSellectEffect. Stage and root
 * buttons report taps by parsing numbers back out of their GameObject names, so those names are
 * part of the contract.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Every map element is placed through GetBlockPos, so all positions share the grid defined by the
/// constants at the end of the class.
/// </summary>
public class View_DungeonMap : MonoBehaviour
{
    /// <summary>
    /// Set in CreatePageInfo to the page header sprite, so code outside this class can reach the
    /// header.
    /// </summary>
    public GameObject PageContainer;
    /// <summary>
    /// The only sprite that OnTweenAlphaUpdate fades; it is null whenever no fade is running.
    /// </summary>
    private UISprite mTweenAlpaTarget;

    private JALTAROImage mEventAtlas;
    private SeasonEvent5DialogInfo mDialogInfo;
    private Event5SaveData mEventSaveData;
    private SsAnimation mPlayLevelAnime;
    /// <summary>
    /// Index into mDialogInfo.DungeonMap and into the per-page save arrays, fixed for the life of
    /// this view.
    /// </summary>
    private int mPage;
    /// <summary>
    /// Route drawn on first display; a negative value draws no route and also leaves the avatar
    /// with no road to stand on.
    /// </summary>
    private int mRoot;
    /// <summary>
    /// Map gift index whose reward was just obtained; CreateReward prepares the pop-in animation
    /// only for this cell.
    /// </summary>
    private int mGetMapRewardID;
    /// <summary>
    /// Stage index the avatar starts on; a negative value falls back to the end of the current
    /// route.
    /// </summary>
    private int mAvaterPos;
    /// <summary>
    /// Base NGUI depth; map layers are stacked as fixed offsets from it, from -2 for the background
    /// up to +10 for the overlay filter.
    /// </summary>
    private int mBaseDepth;
    private UIFont mFont;
    private GameObject mSheet;
    private GameObject MapContainer;
    private UISsSprite mPlayLevelEffect;
    private UISprite mRootFilter;
    private UISprite mRootMessageBord;
    private UILabel mRootDesc;
    /// <summary>
    /// Indexed by root number; the order follows map.GetStartPointList.
    /// </summary>
    private List<UIImageButton> mRootButton;
    /// <summary>
    /// Holds only the road sprites of the current route; ResetRoot destroys them and clears the
    /// list.
    /// </summary>
    private List<UISprite> mRoadSpriteList;
    private List<UIImageButton> mStageButtonList;
    private List<UISprite> mGoalSpriteList;
    private Event5MapAvater mAvater;
    private GameObject mGetObject;
    private UISprite mGetRewardIcon;
    private GameObject mGetRewardLabel;
    /// <summary>
    /// Guards SetRootSellectEffect, so the ±10 depth shift and reparenting are applied at most once
    /// per state change.
    /// </summary>
    private bool mRootSelectEffectPlay;
    private Action<int> mDidTapRootEvent;
    private Action<int> mDidTapStageEvent;
    /// <summary>
    /// Stage index drawn with the "36" sprite and the play-level effect; -1 means none.
    /// </summary>
    private int mAppealStage = -1;

    /// <summary>
    /// Names the object and attaches the component; Init runs right away, so Start finds
    /// mDialogInfo set on its first frame.
    /// </summary>
    public static View_DungeonMap Create(GameObject parent, SeasonEvent5DialogInfo se5di, Event5SaveData e5sd, SsAnimation playLevelAnime, int page, int root, int getMapRewardID,
                                         int forceTryStage, int avaterPos, JALTAROImage atlas, int baseDepth, Action<int> didTapRoot, Action<int> didTapStage)
    {
        GameObject obj = Util.CreateGameObject("View_DungeonMap", parent);
        View_DungeonMap menu = obj.AddComponent<View_DungeonMap>();
        View_DungeonMap com = menu.GetComponent<View_DungeonMap>();
        com.Init(se5di, e5sd, playLevelAnime, page, root, getMapRewardID, forceTryStage, avaterPos, atlas, baseDepth, didTapRoot, didTapStage);
        return com;
    }

    /// <summary>
    /// Drops the references to lists and widgets; the child GameObjects themselves are destroyed
    /// together with this object's hierarchy.
    /// </summary>
    void OnDestroy()
    {
        if (mRootButton != null)
        {
            mRootButton.Clear();
            mRootButton = null;
        }

        if (mRoadSpriteList != null)
        {
            mRoadSpriteList.Clear();
            mRoadSpriteList = null;
        }

        if (mStageButtonList != null)
        {
            mStageButtonList.Clear();
            mStageButtonList = null;
        }

        if (mGoalSpriteList != null)
        {
            mGoalSpriteList.Clear();
            mGoalSpriteList = null;
        }

        mRootFilter = null;
        mRootMessageBord = null;
        mRootDesc = null;
        MapContainer = null;
        mSheet = null;
        mPlayLevelEffect = null;
        mAvater = null;
        mGetObject = null;
        mGetRewardIcon = null;
        mGetRewardLabel = null;
        mEventAtlas = null;
        mDialogInfo = null;
        mEventSaveData = null;
        mPlayLevelAnime = null;
        mDidTapRootEvent = null;
        mDidTapStageEvent = null;
        mFont = null;
    }

    /// <summary>
    /// Stores only the arguments and creates the empty road list; widgets are built later by
    /// InitDisp from Start.
    /// </summary>
    public void Init(SeasonEvent5DialogInfo se5di, Event5SaveData e5sd, SsAnimation playLevelAnime, int page, int root, int getMapRewardID,
                     int appealStage, int avaterPos, JALTAROImage atlas, int baseDepth, Action<int> didTapRoot, Action<int> ditTapStage)
    {
        mDialogInfo = se5di;
        mEventSaveData = e5sd;
        mEventAtlas = atlas;
        mPlayLevelAnime = playLevelAnime;
        mPage = page;
        mRoot = root;
        mGetMapRewardID = getMapRewardID;
        mAppealStage = appealStage;
        mAvaterPos = avaterPos;
        mBaseDepth = baseDepth;
        mDidTapRootEvent = didTapRoot;
        mDidTapStageEvent = ditTapStage;
        mRoadSpriteList = new List<UISprite>();
    }

    /// <summary>
    /// Unity runs Start as a coroutine here; it waits one frame at a time until Init has supplied
    /// mDialogInfo, then builds the display exactly once.
    /// </summary>
    IEnumerator Start()
    {
        while (mDialogInfo == null)
        {
            yield return null;
        }
        InitDisp(mAppealStage);
    }

    /// <summary>
    /// Valid only after InitDisp has filled mRootButton; the index is the root number, not a grid
    /// column.
    /// </summary>
    public UIImageButton GetRootArrow(int rootNum)
    {
        return mRootButton[rootNum];
    }

    /// <summary>
    /// Turning the effect on lifts the root arrows and message board above a dimming filter by
    /// reparenting them to tergetParent with depth +10. Turning it off moves them back under
    /// MapContainer and mSheet with -10. The early return keeps these shifts paired. Tutorial mode
    /// moves only the arrows and adds no filter.
    /// </summary>
    public void SetRootSellectEffect(Transform tergetParent, int rootNum, int invalidRoot, bool play, bool isTutorial = false)
    {
        if (mRootSelectEffectPlay == play)
        {
            return;
        }

        SetRootArrowEffect(play ? tergetParent : MapContainer.transform, play ? 10 : -10, rootNum, invalidRoot, play);
        if (!isTutorial)
        {
            SetRootMessage(play ? tergetParent : mSheet.transform, play ? 10 : -10, play);
            if (play)
            {
                SetRootColor(Color.gray);
            }
        }
        // The filter is removed on every change and recreated only when turning on, so at most one
        // filter exists at a time.
        if (mRootFilter != null)
        {
            SDGraphics.SafeDestroy(mRootFilter.gameObject);
            mRootFilter = null;
        }
        if (play && !isTutorial)
        {
            JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
            // A 3000x3000 sprite at 35% black that covers the screen; its collider takes the taps,
            // so only the raised arrows stay clickable.
            mRootFilter = Util.CreateSprite("Filter", tergetParent.gameObject, atlas);
            Util.SetSpriteInfo(mRootFilter, "2", mBaseDepth + 10, Vector3.zero, Vector3.one, false);
            mRootFilter.type = UIBasicSprite.Type.Sliced;
            mRootFilter.SetDimensions(3000, 3000);
            mRootFilter.color = new Color(0f, 0f, 0f, 0.35f);
            NGUITools.AddWidgetCollider(mRootFilter.gameObject);
        }

        mRootSelectEffectPlay = play;
    }

    /// <summary>
    /// Only roots whose index is below rootNum and not equal to invalidRoot are animated and moved.
    /// Every other root gets the plain "75" graphic. For example, rootNum 3 and invalidRoot 1
    /// affect roots 0 and 2.
    /// </summary>
    public void SetRootArrowEffect(Transform targetParent, int addDepth, int rootNum, int invalidRoot, bool play)
    {
        for (int i = 0; i < mRootButton.Count; ++i)
        {
            // Cancels any offset left by an earlier ping-pong tween, so the bounce restarts from
            // the rest position.
            mRootButton[i].target.transform.localPosition = Vector3.zero;
            if (i < rootNum && i != invalidRoot)
            {
                // A root counts as cleared when the save data records at least one clear of it on
                // this page.
                bool clear = mEventSaveData.RootClearCount[mPage][i] > 0;
                if (clear)
                {
                    Util.SetImageButtonGpathic(mRootButton[i], "78", "78", "78");
                }
                else
                {
                    Util.SetImageButtonGpathic(mRootButton[i], "77", "77", "77");
                }
                // Stops any running tween before a new one starts, so two bounces never stack on
                // the same object.
                iTween.Stop(mRootButton[i].target.gameObject);
                if (play)
                {
                    TweenUtil.MoveTo(mRootButton[i].target.gameObject, new Vector3(0f, 13f, 0f), iTween.EaseType.linear, iTween.LoopType.pingPong, 0.45f);
                }

                if (clear)
                {
                    if (play)
                    {
                        UISprite sprite = Util.CreateSprite("Clear", mRootButton[i].gameObject, mEventAtlas);
                        Util.SetSpriteInfo(sprite, "79", mRootButton[i].target.depth - 1 + addDepth, new Vector3(0f, 48f, 0f), Vector3.one, false);
                    }
                    else
                    {
                        // Stopping removes the badge created by an earlier call; the lookup is by
                        // the child name "Clear".
                        Transform trans = mRootButton[i].transform.FindChild("Clear");
                        if (trans != null)
                        {
                            SDGraphics.SafeDestroy(trans.gameObject);
                        }
                    }
                }
                mRootButton[i].transform.parent = targetParent;
                mRootButton[i].target.depth += addDepth;
                // Deactivating and reactivating makes the NGUI widgets refresh under their new
                // parent and depth.
                NGUITools.SetActive(mRootButton[i].gameObject, false);
                NGUITools.SetActive(mRootButton[i].gameObject, true);
            }
            else
            {
                Util.SetImageButtonGpathic(mRootButton[i], "75", "75", "75");
            }
        }
    }

    /// <summary>
    /// Alpha is reset to 0 on both paths; when play is true, iTween then animates a value from 0 to
    /// 1 over 0.25 s and sends each step to OnTweenAlphaUpdate.
    /// </summary>
    void SetRootMessage(Transform targetParent, int addDepth, bool play)
    {
        mTweenAlpaTarget = null;
        mRootMessageBord.alpha = 0f;
        if (play)
        {
            mTweenAlpaTarget = mRootMessageBord;
            iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.25f, "onupdate", "OnTweenAlphaUpdate"));
        }
        mRootMessageBord.transform.parent = targetParent;
        // The board and its label shift by the same amount, so the label stays one depth above the
        // board.
        mRootMessageBord.depth += addDepth;
        mRootDesc.depth += addDepth;
        NGUITools.SetActive(mRootMessageBord.gameObject, false);
        NGUITools.SetActive(mRootMessageBord.gameObject, true);
    }

    /// <summary>
    /// Called by iTween by method name with each interpolated value, from 0 to 1.
    /// </summary>
    void OnTweenAlphaUpdate(float value)
    {
        if (mTweenAlpaTarget != null)
        {
            mTweenAlpaTarget.alpha = value;
        }
    }

    void SetRootColor(Color color)
    {
        foreach (UISprite roadsp in mRoadSpriteList)
        {
            roadsp.color = color;
        }
    }

    /// <summary>
    /// Returns every map element to its unselected look. It destroys the route roads, hides the
    /// play-level effect at zero scale and recolours all stages for the given page and appeal
    /// stage. It also shrinks each stage to 0.6 and restores the root and goal sprites.
    /// </summary>
    public void ResetRoot(int page, int appealStage)
    {
        foreach (UISprite roadsp in mRoadSpriteList)
        {
            UnityEngine.Object.Destroy(roadsp.gameObject);
        }
        mRoadSpriteList.Clear();

        mPlayLevelEffect.Scale = Vector3.zero;
        foreach (UIImageButton stageButton in mStageButtonList)
        {
            // Stage buttons are named "stage_N", so the part after the underscore is the stage
            // index.
            string[] names = stageButton.name.Split('_');
            int num = int.Parse(names[1]);
            StageChange(page, num, appealStage);
            SetStageScale(stageButton, false);
        }

        foreach (UIImageButton rootButton in mRootButton)
        {
            Util.SetImageButtonGpathic(rootButton, "75", "75", "75");
        }

        foreach (UISprite goalsp in mGoalSpriteList)
        {
            Util.SetSpriteImageName(goalsp, "33", Vector3.one, false);
        }
    }

    /// <summary>
    /// Always clears the old route first. An out-of-range rootNo therefore leaves no route
    /// highlighted.
    /// </summary>
    public void UpdateRoot(int page, int rootNo, int appealStage)
    {
        ResetRoot(page, appealStage);
        DungeonMap map = mDialogInfo.DungeonMap[page];
        List<DungeonCell> startPoints = map.GetStartPointList();
        if (rootNo < 0 || rootNo >= startPoints.Count)
        {
            return;
        }
        Util.SetImageButtonGpathic(mRootButton[rootNo], "76", "76", "76");

        List<DungeonCell> routes = map.GetOnRootRoadCell(rootNo);
        // With no previous cell, CreateRoad picks the start sprite "8", unless the first route
        // cell lies in the same row (then "30").
        mRoadSpriteList.Add(CreateRoad(null, startPoints[rootNo], routes[0], MapContainer));

        DungeonCell previewCell = startPoints[rootNo];
        DungeonCellType appealType = DungeonCellType.NONE;
        // Stage cell types are consecutive from STAGE_1, so appeal stage N maps to STAGE_1 + N.
        if (appealStage >= 0)
        {
            appealType = DungeonCellType.STAGE_1 + appealStage;
        }

        // 攻略ルートで隠すやつ
        bool appeal = false;

        // Each road cell is drawn knowing the cell before it and the cell after it, so CreateRoad
        // can choose a straight or corner piece. The last cell is drawn separately below, with no
        // next cell.
        for (int i = 0; i < routes.Count - 1; i++)
        {
            UISprite roadsp = CreateRoad(previewCell, routes[i], routes[i + 1], MapContainer);
            mRoadSpriteList.Add(roadsp);
            previewCell = routes[i];

            // Roads after the appeal stage's cell are greyed, but not the cell itself. On a route
            // a, b (the appeal stage), c, d, only c and the final piece d turn grey.
            if (appealType != DungeonCellType.NONE)
            {
                if (routes[i].Type == appealType)
                {
                    appeal = true;
                }
                else if (appeal == true)
                {
                    roadsp.color = Color.gray;
                }
            }
        }
        UISprite spn = CreateRoad(previewCell, routes[routes.Count - 1], null, MapContainer);
        mRoadSpriteList.Add(spn);

        if (appeal)
        {
            spn.color = Color.gray;
        }

        // Goal sprites are named "goal_X_Y", so the goal at the route's last cell is found by its
        // coordinates.
        UISprite goalsp = mGoalSpriteList.Where(t => t.name == "goal_" + routes[routes.Count - 1].X + "_" + routes[routes.Count - 1].Y).FirstOrDefault();
        if (goalsp != null)
        {
            Util.SetSpriteImageName(goalsp, "34", Vector3.one, false);
        }

        // Only stages on the chosen route are restored to full size; the effect moves onto the
        // appeal stage only if that stage lies on this route.
        List<int> stageIndexList = map.GetOnRootStageIndex(rootNo);
        foreach (int index in stageIndexList)
        {
            SetStageScale(index, true);
            if (appealStage == index)
            {
                mPlayLevelEffect.Position = GetStageButton(index).transform.localPosition;
                mPlayLevelEffect.Scale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// Cells are converted to local map positions, and the avatar walks them in the given order
    /// before the callback runs.
    /// </summary>
    public void UpdateAvater(List<DungeonCell> relayCell, Action didMoveFinishEvent)
    {
        List<Vector3> posList = new List<Vector3>(10);
        foreach (DungeonCell cell in relayCell)
        {
            posList.Add(GetBlockPos(cell));
        }
        mAvater.MoveTo(posList, didMoveFinishEvent);
    }

    /// <summary>
    /// An inactive avatar invokes the callback at once and synchronously. Otherwise it walks
    /// horizontally off the nearer screen edge. With a 640-wide logical screen the target x is 370
    /// or -370, and an avatar at exactly x = 0 leaves to the left.
    /// </summary>
    public void OutMapAvater(Action didMoveFinishEvent)
    {
        if (!mAvater.Active)
        {
            didMoveFinishEvent();
            return;
        }
        List<Vector3> posList = new List<Vector3>();
        posList.Add(mAvater.transform.localPosition);
        Vector2 size = Util.LogScreenSize();
        float x = 0f;
        if( 0 < mAvater.transform.localPosition.x ){
            x = size.x / 2 + IMAGE_W_AND_BUFFER;
        }else{
            x = -size.x / 2 - IMAGE_W_AND_BUFFER;
        }
        posList.Add(new Vector3(x, mAvater.transform.localPosition.y, mAvater.transform.localPosition.z));
        mAvater.MoveTo(posList, didMoveFinishEvent);
    }

    /// <summary>
    /// The path starts beyond the screen edge on the side where the target cell lies, at the cell's
    /// height, and ends on the cell. The current z is kept for both points.
    /// </summary>
    public void InMapAvater(DungeonCell startCell, Action didMoveFinishEvent)
    {
        List<Vector3> posList = new List<Vector3>();
        Vector3 cellPos = GetBlockPos(startCell);
        Vector2 size = Util.LogScreenSize();
        float x = 0f;
        if( 0 < cellPos.x ){
            x = size.x / 2 + IMAGE_W_AND_BUFFER;
        }else{
            x = -size.x / 2 - IMAGE_W_AND_BUFFER;
        }
        posList.Add(new Vector3(x, cellPos.y, mAvater.transform.localPosition.z));
        posList.Add(new Vector3(cellPos.x, cellPos.y, mAvater.transform.localPosition.z));
        mAvater.MoveTo(posList, didMoveFinishEvent);
    }

    /// <summary>
    /// Raises the avatar 5 above its base depth while it moves; ResetMapMoveDepth undoes it.
    /// </summary>
    public void SetMapMoveDepth()
    {
        mAvater._sprite.depth = mAvater.GetBaseDepth() + 5;
    }

    public void ResetMapMoveDepth()
    {
        mAvater._sprite.depth = mAvater.GetBaseDepth();
    }

    /// <summary>
    /// Returns the world position, not the local map position used by the move methods.
    /// </summary>
    public Vector3 GetAvaterPosition()
    {
        return mAvater.transform.position;
    }

    /// <summary>
    /// Does nothing unless CreateReward built mGetObject, which happens only when the just-obtained
    /// reward cell already counts as collected. It pops the "Get" marker in from zero scale, greys
    /// the icon, removes the count label and plays a sound effect.
    /// </summary>
    public void GetRewardEffect()
    {
        if (mGetObject != null)
        {
            mGetObject.transform.localScale = Vector3.zero;
            TweenUtil.ScaleTo(mGetObject, Vector3.one, iTween.EaseType.easeOutBack, iTween.LoopType.none, 0.3f);

            if (mGetRewardIcon != null)
            {
                mGetRewardIcon.color = Color.gray;
            }

            if (mGetRewardLabel != null)
            {
                SDGraphics.SafeDestroy(mGetRewardLabel);
            }

            SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_HAPPINESS, 3, 1.0f);
        }
    }

    /// <summary>
    /// Returns null when no stage with that index exists on this page.
    /// </summary>
    public UIImageButton GetStageButton(int stage)
    {
        return mStageButtonList.Where(t => t.name == "stage_" + stage.ToString()).FirstOrDefault();
    }

    /// <summary>
    /// Builds the whole page once, in layer order. It adds the background, the lock board and page
    /// header, the root message board, and then MapContainer holding roots, lines, charms, stages,
    /// goals and rewards. The play-level effect, the first route and the avatar come last.
    /// </summary>
    void InitDisp(int appealStage)
    {
        mFont = SDGraphics.LoadFont();

        mSheet = new GameObject("Sheet");
        mSheet.transform.parent = this.gameObject.transform;
        mSheet.layer = this.gameObject.layer;
        mSheet.transform.localScale = Vector3.one;
        mSheet.transform.localPosition = Vector3.zero;

        UISprite back = Util.CreateSprite("BgTop", mSheet, mEventAtlas);
        Util.SetSpriteInfo(back, "4", mBaseDepth - 1, Vector3.zero, Vector3.one, false);
        back.gameObject.transform.localPosition = new Vector3(0f, -22f, 0f);

        // Three tiled strips sit 10 below grid rows 2, 4 and 6; with the grid constants their y
        // values are -196, -328 and -460.
        for (int i = 0; i < 3; ++i)
        {
            UISprite backsub = Util.CreateSprite("BgCenter_" + i, mSheet, mEventAtlas);
            Util.SetSpriteInfo(backsub, "5", mBaseDepth - 1, new Vector3(0, (int)(GetBlockPos(0, 2 + i * 2).y - 10)), Vector3.one, false);
            backsub.SetDimensions(638, 110);
            backsub.type = UIBasicSprite.Type.Advanced;
            backsub.centerType = UIBasicSprite.AdvancedType.Tiled;
            backsub.leftType = UIBasicSprite.AdvancedType.Tiled;
            backsub.topType = UIBasicSprite.AdvancedType.Tiled;
            backsub.rightType = UIBasicSprite.AdvancedType.Tiled;
            backsub.bottomType = UIBasicSprite.AdvancedType.Tiled;
            if (i == 1)
            {
                // Only the middle strip gets the large tiled backdrop, one depth below the strips.
                UISprite backsub2 = Util.CreateSprite("Bg", backsub.gameObject, mEventAtlas);
                Util.SetSpriteInfo(backsub2, "7", mBaseDepth - 2, Vector3.zero, Vector3.one, false);
                backsub2.SetDimensions(MAP_WIDTH - 10, 600);
                backsub2.type = UIBasicSprite.Type.Advanced;
                backsub2.centerType = UIBasicSprite.AdvancedType.Tiled;
                backsub2.leftType = UIBasicSprite.AdvancedType.Tiled;
                backsub2.topType = UIBasicSprite.AdvancedType.Tiled;
                backsub2.rightType = UIBasicSprite.AdvancedType.Tiled;
                backsub2.bottomType = UIBasicSprite.AdvancedType.Tiled;
            }
        }

        UISprite frame = Util.CreateSprite("BgBottom", mSheet, mEventAtlas);
        Util.SetSpriteInfo(frame, "6", mBaseDepth - 1, new Vector3(0, -610, 0), Vector3.one, false);
        frame.SetDimensions(638, 170);
        frame.type = UIBasicSprite.Type.Advanced;
        frame.centerType = UIBasicSprite.AdvancedType.Tiled;
        frame.leftType = UIBasicSprite.AdvancedType.Tiled;
        frame.topType = UIBasicSprite.AdvancedType.Tiled;
        frame.rightType = UIBasicSprite.AdvancedType.Tiled;
        frame.bottomType = UIBasicSprite.AdvancedType.Tiled;

        // Sheets that are not open get a dimming filter with a collider, so taps on the map below
        // are caught.
        if (!mEventSaveData.IsOpenSheet(mPage))
        {
            CreateLockBoard(mSheet, mPage, mBaseDepth + 7);
        }

        // 上のアレ
        CreatePageInfo(mSheet, mPage, mBaseDepth + 7);

        // ルートチュートリアルのメッセージ
        mRootMessageBord = Util.CreateSprite("RootMessageBord", mSheet, mEventAtlas);
        Util.SetSpriteInfo(mRootMessageBord, "140", mBaseDepth + 7, new Vector3(0f, -116f, 0f), Vector3.one, false);
        mRootMessageBord.SetDimensions(256, 80);
        mRootMessageBord.type = UIBasicSprite.Type.Advanced;
        mRootMessageBord.centerType = UIBasicSprite.AdvancedType.Sliced;
        mRootMessageBord.leftType = UIBasicSprite.AdvancedType.Sliced;
        mRootMessageBord.topType = UIBasicSprite.AdvancedType.Sliced;
        mRootMessageBord.rightType = UIBasicSprite.AdvancedType.Sliced;
        mRootMessageBord.bottomType = UIBasicSprite.AdvancedType.Sliced;
        // Hidden until SetRootMessage fades it in.
        mRootMessageBord.alpha = 0f;

        mRootDesc = Util.CreateLabel("RootDesc", mRootMessageBord.gameObject, mFont);
        Util.SetLabelInfo(mRootDesc, Localization.Get("SeasonEvent5_Restart_HelpDesc"), mBaseDepth + 8, Vector3.zero, 24, 0, 0, UIWidget.Pivot.Center);
        mRootDesc.color = Color.white;
        mRootDesc.overflowMethod = UILabel.Overflow.ShrinkContent;
        mRootDesc.SetDimensions(230, 24);

        MapContainer = new GameObject("MapContainer");
        MapContainer.transform.parent = mSheet.transform;
        MapContainer.layer = this.gameObject.layer;
        MapContainer.transform.localScale = Vector3.one;
        // Cancels the sheet's local offset, so map coordinates from GetBlockPos are measured from
        // this object's origin.
        MapContainer.transform.localPosition = new Vector3(-mSheet.transform.localPosition.x, -mSheet.transform.localPosition.y, 0f);

        // データ取得
        DungeonMap map = mDialogInfo.DungeonMap[mPage];
        List<DungeonCell> startPointCells = map.GetStartPointList();
        List<DungeonCell> roadCells = map.GetRoadList();
        List<DungeonCell> stageCells = map.GetStageList();
        List<DungeonCell> charmCells = map.GetCharmList();
        List<DungeonCell> gift = map.GetRewardList();

        mRootButton = new List<UIImageButton>();
        // The order of start points fixes the root numbers used by mRootButton, GetRootArrow and
        // UpdateRoot.
        foreach (DungeonCell cell in startPointCells)
        {
            mRootButton.Add(CreateRootButton(cell, MapContainer));
            CreateBaseLineV(cell, MapContainer);
        }

        // Only BAR_H road cells get a horizontal base line; vertical lines come from the
        // start-point cells.
        foreach (DungeonCell cell in roadCells)
        {
            if (cell.Type == DungeonCellType.BAR_H)
            {
                CreateBaseLineH(cell, MapContainer);
            }
        }

        foreach (DungeonCell cell in charmCells)
        {
            CreateCharm(cell, MapContainer);
        }

        mStageButtonList = new List<UIImageButton>();
        foreach (DungeonCell cell in stageCells)
        {
            mStageButtonList.Add(CreateStage(cell, mPage, MapContainer, appealStage));
        }

        mGoalSpriteList = new List<UISprite>();
        foreach (DungeonCell cell in gift)
        {
            mGoalSpriteList.Add(CreateGoal(cell, MapContainer));
        }

        // Runs after the goals so that reward icons are created on top of the goal sprites.
        for (int i = 0; i < gift.Count; ++i)
        {
            CreateReward(gift[i], MapContainer);
        }

        GameObject player = Util.CreateGameObject("PlayLevelEffect", MapContainer);
        mPlayLevelEffect = player.AddComponent<UISsSprite>();
        mPlayLevelEffect.Position = Vector3.zero;
        // Zero scale hides the effect until UpdateRoot moves it onto the appeal stage.
        mPlayLevelEffect.Scale = Vector3.zero;
        mPlayLevelEffect.Rotation = new Vector3(0f, 0f, 0f);
        mPlayLevelEffect.Animation = mPlayLevelAnime;
        mPlayLevelEffect.PlayCount = 0;
        mPlayLevelEffect.depth = mBaseDepth + 3;

        UpdateRoot(mPage, mRoot, appealStage);

        // The avatar starts on the given stage if one is set, otherwise on the last road piece of
        // the current route, otherwise with a null target.
        GameObject target = null;
        if (mAvaterPos >= 0)
        {
            target = GetStageButton(mAvaterPos).gameObject;
        }
        else if (mRoot >= 0)
        {
            target = mRoadSpriteList[mRoadSpriteList.Count - 1].gameObject;
        }
        mAvater = Util.CreateGameObject("Avater", MapContainer).AddComponent<Event5MapAvater>();
        // Uses the first stage button's depth, so the page needs at least one stage.
        mAvater.Init(target, mStageButtonList[0].target.depth + 2);
    }

    /// <summary>
    /// Dims the 640x745 map area and covers it with mirrored chains, a key and a text board.
    /// </summary>
    void CreateLockBoard(GameObject parent, int page, int baseDepth)
    {
        JALTAROImage fade = SDGraphics.LoadImage(Res.IMAGE.FADE);
        UISprite filter = Util.CreateSprite("Filter", parent, fade);
        Util.SetSpriteInfo(filter, "2", baseDepth, new Vector3(0f, -300f, 0f), Vector3.one, false);
        filter.type = UIBasicSprite.Type.Sliced;
        filter.SetDimensions(MAP_WIDTH + 20, MAP_HEIGHT + 15);
        filter.color = new Color(0f, 0f, 0f, 0.35f);
        NGUITools.AddWidgetCollider(filter.gameObject);

        UISprite ChainR = Util.CreateSprite("ChainR", parent.gameObject, mEventAtlas);
        Util.SetSpriteInfo(ChainR, "68", baseDepth + 1, new Vector3(165f, -108f, 0f), Vector3.one, false);
        ChainR.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 30f));
        ChainR.transform.localScale = new Vector3(0.92f, 0.92f, 1f);

        UISprite ChainL = Util.CreateSprite("ChainL", parent.gameObject, mEventAtlas);
        Util.SetSpriteInfo(ChainL, "68", baseDepth + 1, new Vector3(-172f, -106f, 0f), Vector3.one, false);
        ChainL.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -30f));
        ChainL.transform.localScale = new Vector3(0.92f, 0.92f, 1f);
        ChainL.flip = UIBasicSprite.Flip.Horizontally;

        UISprite key = Util.CreateSprite("Key", parent.gameObject, mEventAtlas);
        Util.SetSpriteInfo(key, "69", baseDepth + 2, new Vector3(-2f, -204f, 0f), Vector3.one, false);

        UISprite lockBoard = Util.CreateSprite("LockBoard", parent.gameObject, mEventAtlas);
        Util.SetSpriteInfo(lockBoard, "94", baseDepth + 1, new Vector3(0f, -294f, 0f), Vector3.one, false);
        lockBoard.type = UIBasicSprite.Type.Sliced;
        lockBoard.SetDimensions(480, 164);

        UILabel lockDesc = Util.CreateLabel("Desc", lockBoard.gameObject, mFont);
        // The unlock requirement is read from the entry for the preceding page (page - 1).
        var text = string.Format(Localization.Get("SeasonEvent5_Map_Lock_Desc"), mDialogInfo.DungeonMapInfo[page - 1].ClearCookieNum);
        Util.SetLabelInfo(lockDesc, text, baseDepth + 2, Vector3.zero, 24, 0, 0, UIWidget.Pivot.Center);
        lockDesc.color = Color.white;
        lockDesc.overflowMethod = UILabel.Overflow.ShrinkContent;
        lockDesc.SetDimensions(410, 80);
    }

    /// <summary>
    /// Static, so other classes can turn grid cells into map positions without an instance.
    /// </summary>
    public static Vector3 GetBlockPos(BrockInfo block)
    {
        return GetBlockPos(block.X, block.Y);
    }

    /// <summary>
    /// Columns come in pairs 156 wide (90 + 66); odd columns sit halfway, 78 to the right of the
    /// even column before them. Each row is 66 lower. For example, (0,0) gives (-234,-54), (1,0)
    /// gives (-156,-54), (3,0) gives (0,-54) and (2,3) gives (-78,-252).
    /// </summary>
    public static Vector3 GetBlockPos(int x, int y)
    {
        int baseX = 0;
        if (0 == x % 2)
        {
            baseX = ROAD_BASE_POSX + (ROAD_WIDTHL + ROAD_WIDTHS) * (x / 2);
        }
        else
        {
            baseX = ROAD_BASE_POSX + (ROAD_WIDTHL + ROAD_WIDTHS) / 2 + (ROAD_WIDTHL + ROAD_WIDTHS) * (x / 2);
        }
        int baseY = ROAD_BASE_POSY - ROAD_HEIGHT * y;
        return new Vector3(baseX, baseY, 0f);
    }

    UIImageButton CreateRootButton(DungeonCell cell, GameObject parent)
    {
        Vector3 localPos = GetBlockPos(cell);

        UISprite sprite = Util.CreateSprite("rootbg_" + cell.X + "_" + cell.Y, parent, mEventAtlas);
        Util.SetSpriteInfo(sprite, "31", mBaseDepth + 3, localPos, Vector3.one, false);

        // The name "root_X_Y" carries the column that OnRootButtonPushed turns back into a root
        // number.
        UIImageButton button = Util.CreateJellyImageButton("root_" + cell.X + "_" + cell.Y, parent, mEventAtlas);
        Util.SetImageButtonInfo(button, "75", "75", "75", mBaseDepth + 4, localPos, Vector3.one);
        Util.AddImageButtonMessage(button, this.gameObject, "OnRootButtonPushed", UIButtonMessage.Trigger.OnClick);
        // Moves the tap area up 15 units from the sprite's center.
        button.GetComponent<BoxCollider>().center = new Vector3(0f, 15f, 0f);
        return button;
    }

    public void OnRootButtonPushed(GameObject go)
    {
        if (mDidTapRootEvent != null)
        {
            string[] names = go.name.Split('_');
            // Column X maps to root X / 2, so X = 4 reports root 2; this matches mRootButton only
            // when start points sit in even columns in ascending order.
            mDidTapRootEvent(int.Parse(names[1]) / 2);
        }
    }

    /// <summary>
    /// The appeal stage takes priority over the open state; a stage that is neither uses "35".
    /// </summary>
    string GetStageSpriteName(int pageName, int index, int appealStage)
    {
        if (appealStage == index)
        {
            return "36";
        }
        else if (mEventSaveData.StageData[pageName][index].Open)
        {
            return "37";
        }
        return "35";
    }

    void SetStageNumber(UIImageButton StageButton, int page, int index)
    {
        UISprite number = Util.CreateSprite("Number", StageButton.gameObject, mEventAtlas);
        // The number sprite is chosen by offset, so stage 0 uses "38" and stage 3 uses "41"; it is
        // drawn one depth above the button.
        Util.SetSpriteInfo(number, "" + (38 + index), StageButton.target.depth + 1, Vector3.zero, Vector3.one, false);
    }

    /// <summary>
    /// Swaps only the sprite and passes the button's current depth, position and scale back in, so
    /// the layout is unchanged.
    /// </summary>
    void StageChange(int pageNum, int num, int appealStage)
    {
        UIImageButton button = mStageButtonList.Where(t => t.name == "stage_" + num).FirstOrDefault();
        if (button != null)
        {
            string sprite = GetStageSpriteName(pageNum, num, appealStage);
            Util.SetImageButtonInfo(button, sprite, sprite, sprite, button.target.depth, button.transform.localPosition, button.transform.localScale);
        }
    }

    void SetStageScale(int num, bool selectRoot)
    {
        UIImageButton button = mStageButtonList.Where(t => t.name == "stage_" + num).FirstOrDefault();
        SetStageScale(button, selectRoot);
    }

    /// <summary>
    /// Stages on the selected route are shown at full size and all others at 0.6. The jelly
    /// button's base scale is updated as well, so its press animation returns to the new size.
    /// </summary>
    void SetStageScale(UIImageButton button, bool selectRoot)
    {
        if (button != null)
        {
            float scale = 1f;
            if (!selectRoot)
            {
                scale = 0.6f;
            }
            button.transform.localScale = new Vector3(scale, scale);
            button.GetComponent<JellyImageButton>().SetBaseScale(scale);
        }
    }

    UIImageButton CreateStage(DungeonCell s, int page, GameObject parent, int appealStage)
    {
        // Stage cell types are consecutive from STAGE_1, so the difference is the stage index used
        // in names and in the save data.
        int index = s.Type - DungeonCellType.STAGE_1;
        string sprite = GetStageSpriteName(page, index, appealStage);
        UIImageButton button = Util.CreateJellyImageButton("stage_" + index, parent, mEventAtlas);
        Util.SetImageButtonInfo(button, sprite, sprite, sprite, mBaseDepth + 4, GetBlockPos(s), Vector3.one);
        Util.AddImageButtonMessage(button, this.gameObject, "OnStageButtonPushed", UIButtonMessage.Trigger.OnClick);
        SetStageNumber(button, page, index);
        SetStageScale(button, false);
        return button;
    }

    public void OnStageButtonPushed(GameObject go)
    {
        if (mDidTapStageEvent != null)
        {
            // Parses N out of the button name "stage_N" and reports it through the tap callback.
            string[] names = go.name.Split('_');
            int index = int.Parse(names[1]);
            mDidTapStageEvent(index);
        }
    }

    void CreateBaseLineV(DungeonCell cell, GameObject parent)
    {
        UISprite button = Util.CreateSprite("baseline_" + cell.X + "_" + cell.Y, parent, mEventAtlas);
        // Top pivot, so the line runs downward from the start point.
        Util.SetSpriteInfo(button, "26", mBaseDepth, GetBlockPos(cell), Vector3.one, false, UIWidget.Pivot.Top);
    }

    void CreateBaseLineH(DungeonCell cell, GameObject parent)
    {
        UISprite button = Util.CreateSprite("baseline_" + cell.X + "_" + cell.Y, parent, mEventAtlas);
        Util.SetSpriteInfo(button, "27", mBaseDepth + 1, GetBlockPos(cell), Vector3.one, false);
    }

    /// <summary>
    /// Chooses a road piece from the cell and its neighbours. The piece is straight when all three
    /// share a column, or when the previous and next cells share a row. Otherwise it uses the
    /// corner "30", mirrored by scale.
    /// </summary>
    UISprite CreateRoad(DungeonCell prevCell, DungeonCell cell, DungeonCell dirCell, GameObject parent)
    {
        UISprite sprite = Util.CreateSprite("road_" + cell.X + "_" + cell.Y, parent, mEventAtlas);

        string spriteName = "28";
        if (cell.Type == DungeonCellType.BAR_H)
        {
            spriteName = "29";
        }

        if (prevCell == null)
        {
            spriteName = "8";
        }

        bool rotate = false;
        float scaleX = 1f;
        float scaleY = 1f;
        if (prevCell != null && dirCell != null && cell.X == prevCell.X && prevCell.X == dirCell.X)
        {
            // 縦
        }
        else if (prevCell != null && dirCell != null && prevCell.Y == dirCell.Y)
        {
            // 横
        }
        else
        {
            // The corner's orientation depends on which side the previous cell is. For example,
            // previous (2,3), cell (3,3), next (3,4) gives scale (-1,-1).
            if (prevCell != null && cell.Y == prevCell.Y)
            {
                spriteName = "30";
                // L
                if (prevCell.X < cell.X)
                {
                    scaleX = -1f;
                    scaleY = -1f;
                    rotate = true;
                }
                else if (prevCell.X > cell.X)
                {
                    scaleY = -1f;
                    rotate = true;
                }
            }
            // If the cell shares a row with the next cell instead, the corner is "30" again; it is
            // mirrored on X only when the next cell lies to the left.
            if (rotate == false)
            {
                if( (dirCell != null) && (cell.Y == dirCell.Y) ){
                    spriteName = "30";
                    if( dirCell.X < cell.X ){
                        scaleX = -1f;
                        rotate = true;
                    }
                }
            }
        }

        Util.SetSpriteInfo(sprite, spriteName, mBaseDepth + 2, GetBlockPos(cell), Vector3.one, false);

        // Scale is applied only when a mirror was chosen; otherwise it stays as set by
        // SetSpriteInfo.
        if (rotate)
        {
            sprite.transform.localScale = new Vector3(scaleX, scaleY);
        }
        return sprite;
    }

    void CreateCharm(DungeonCell cell, GameObject parent)
    {
        UISprite sprite = Util.CreateSprite("charm_" + cell.X + "_" + cell.Y, parent, mEventAtlas);
        // The charm sprite is named by the cell's Index value.
        Util.SetSpriteInfo(sprite, "" + cell.Index, mBaseDepth + 2, GetBlockPos(cell), Vector3.one, false);
    }

    UISprite CreateGoal(DungeonCell cell, GameObject parent)
    {
        UISprite sprite = Util.CreateSprite("goal_" + cell.X + "_" + cell.Y, parent, mEventAtlas);
        // Sits 18 below the cell; the name "goal_X_Y" is what UpdateRoot searches for.
        Util.SetSpriteInfo(sprite, "33", mBaseDepth + 3, GetBlockPos(cell) + new Vector3(0f, -18f, 0f), Vector3.one, false);
        return sprite;
    }

    void CreateReward(DungeonCell cell, GameObject parent)
    {
        Vector3 cellPos = GetBlockPos(cell);

        // 獲得済み画像
        bool isSendedGift = false;
        bool isGetMapReward = false;
        // A collected gift always gets a "Get" marker. The just-obtained one is built under
        // mGetObject at zero scale so GetRewardEffect can pop it in; others are marked as sent,
        // which greys the icon and suppresses the count.
        if (mEventSaveData.MapGift[cell.Index])
        {
            Vector3 getSpritePos = cellPos + new Vector3(0f, -22f, 0f);
            if (cell.Index == mGetMapRewardID)
            {
                mGetObject = Util.CreateGameObject("GetObjet", parent);
                mGetObject.transform.localPosition = getSpritePos;
                mGetObject.transform.localScale = Vector3.zero;

                UISprite getSprite = Util.CreateSprite("Get", mGetObject, mEventAtlas);
                Util.SetSpriteInfo(getSprite, "64", mBaseDepth + 5, Vector3.zero, Vector3.one, false);

                isSendedGift = false;
                isGetMapReward = true;
            }
            else
            {
                UISprite getSprite = Util.CreateSprite("Get", parent, mEventAtlas);
                Util.SetSpriteInfo(getSprite, "64", mBaseDepth + 5, getSpritePos, Vector3.one, false);

                isSendedGift = true;
            }
        }

        // アイコン
        UISprite rewardSprite = null;
        int rewardNum = 0;
        E2RewardData e2reward = null;
        // The icon comes from the reward table when the cell's RewardID is found and valid.
        // Otherwise it shows a medal if GainMedalNum is positive. If neither applies, no icon,
        // count or label is made.
        if (mDialogInfo.RewardList.TryGetValue(mDialogInfo.DungeonReward.MapList[cell.Index].RewardID, out e2reward))
        {
            if (e2reward != null && e2reward.Valid)
            {
                if (e2reward.GiftSendType == 5 && e2reward.ItemType == 5)
                {
                    rewardSprite = Util.CreateSprite("reward_" + cell.X + "_" + cell.Y, parent, mEventAtlas);
                    Util.SetSpriteInfo(rewardSprite, "67", mBaseDepth + 4, cellPos, Vector3.one, false);
                }
                else if (e2reward.GiftSendType == 10)
                {
                    rewardSprite = Util.CreateSprite("reward_" + cell.X + "_" + cell.Y, parent, mEventAtlas);
                    Util.SetSpriteInfo(rewardSprite, "66", mBaseDepth + 4, cellPos, Vector3.one, false);
                }
                else
                {
                    JALTAROImage atlas = SDGraphics.LoadImage(global::Res.IMAGE.HUD);
                    string itemImageName = string.Empty;
                    string itemDetailText = string.Empty;

                    GameMain.Instance.Gift.GetItemName(e2reward.GiftSendType, e2reward.ItemType,
                        e2reward.ItemId, e2reward.ItemNum, out itemDetailText, out itemImageName);

                    rewardSprite = Util.CreateSprite("reward_" + cell.X + "_" + cell.Y, parent, atlas);
                    Util.SetSpriteInfo(rewardSprite, itemImageName, mBaseDepth + 4, cellPos, Vector3.one, false);
                    // Item icons are scaled to 70 units wide; a 140-wide sprite gets scale 0.5.
                    var scale = 70f / rewardSprite.atlas.GetSprite(rewardSprite.spriteName).width;
                    rewardSprite.gameObject.transform.localScale = UnityEngine.Vector3.one * scale;
                }
                rewardNum = e2reward.ItemNum;
            }
        }
        else if (mDialogInfo.DungeonReward.MapList[cell.Index].GainMedalNum > 0)
        {
            JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
            rewardSprite = Util.CreateSprite("reward_" + cell.X + "_" + cell.Y, parent, atlas);
            Util.SetSpriteInfo(rewardSprite, "75", mBaseDepth + 4, cellPos, Vector3.one, false);

            rewardNum = mDialogInfo.DungeonReward.MapList[cell.Index].GainMedalNum;
        }

        if (rewardSprite == null)
        {
            return;
        }

        if (isSendedGift)
        {
            rewardSprite.color = Color.gray;
        }

        if (isGetMapReward)
        {
            mGetRewardIcon = rewardSprite;
        }

        // The count is shown only for unsent rewards with more than one item. It is parented to
        // this object, whose coordinates match MapContainer's because both sheet and container sit
        // at the origin.
        if (isSendedGift == false && rewardNum > 1)
        {
            UISprite rewardBg = Util.CreateSprite("Label", this.gameObject, mEventAtlas);
            Util.SetSpriteInfo(rewardBg, "65", mBaseDepth + 5, cellPos + new Vector3(0f, -22f, 0f), Vector3.one, false);

            UILabel rewardLabel = Util.CreateLabel("Num", rewardBg.gameObject, SDGraphics.LoadFont());
            Util.SetLabelInfo(rewardLabel, "" + rewardNum, mBaseDepth + 6, new Vector3(5f, 0f, 0f), 20, 0, 0, UIWidget.Pivot.Left);
            rewardLabel.color = Color.white;
            rewardLabel.SetDimensions(40, 20);

            if (isGetMapReward)
            {
                // Kept so GetRewardEffect can remove the count once the reward pops in.
                mGetRewardLabel = rewardBg.gameObject;
            }
        }
    }

    void CreatePageInfo(GameObject parent, int page, int baseDepth)
    {
        UISprite sprite = Util.CreateSprite("Page", parent, mEventAtlas);
        Util.SetSpriteInfo(sprite, "9", baseDepth, new Vector3(-124, 10f, 0f), Vector3.one, false);
        PageContainer = sprite.gameObject;

        UISprite pageNo = Util.CreateSprite("PageNo", sprite.gameObject, mEventAtlas);
        // The page number sprite is chosen by offset, so page 0 uses "16".
        Util.SetSpriteInfo(pageNo, "" + (16 + page), baseDepth + 1, new Vector3(-65f, 10f, 0f), Vector3.one, false);

        UILabel BonusNum = Util.CreateLabel("BonusNum", sprite.gameObject, mFont);
        // Shown with one decimal, so a bonus of 2 appears as "2.0".
        Util.SetLabelInfo(BonusNum, mDialogInfo.DungeonMapInfo[page].CookieBonusScale.ToString("0.0"), baseDepth + 1, new Vector3(135f, 0f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
        BonusNum.overflowMethod = UILabel.Overflow.ShrinkContent;
        BonusNum.color = Color.white;
        BonusNum.SetDimensions(48, 22);

        CreatePageBall(parent, page, baseDepth);
    }

    /// <summary>
    /// One ball per StageData page, spaced by at most 24 units. With a 640-wide screen, 5 pages get
    /// 24 and 30 pages get (640 - 100) / 29 ≈ 18.6. The base is shifted left by (pages - 1) ×
    /// spacing, so the last ball always lands at x = 36.
    /// </summary>
    GameObject CreatePageBall(GameObject parent, int page, int baseDepth)
    {
        Vector2 size = Util.LogScreenSize();

        int pageNum = mEventSaveData.StageData.Count;

        float posOffset;
        if (pageNum > 1)
        {
            posOffset = Mathf.Min(24f, (size.x - 100f) / ((float)pageNum - 1f));
        }
        else
        {
            posOffset = 24f;
        }

        GameObject ballBase = Util.CreateGameObject("PageBallBase", parent);
        ballBase.transform.localPosition = new Vector3(36 - (pageNum - 1) * posOffset, 40f, 0f);

        for (int i = 0; i < pageNum; ++i)
        {
            UISprite ball = Util.CreateSprite("PageBall_" + i, ballBase, mEventAtlas);
            string sprite;
            if (i == page)
            {
                sprite = "15";
            }
            else
            {
                sprite = "14";
            }
            Util.SetSpriteInfo(ball, sprite, baseDepth, new Vector3(i * posOffset, 0, 0f), Vector3.one, false);

            // Pages up to and including PlayablePage are white; later pages are grey.
            if (i <= mEventSaveData.PlayablePage)
            {
                ball.color = Color.white;
            }
            else
            {
                ball.color = Color.gray;
            }
        }
        return ballBase;
    }

    /// <summary>
    /// Used for the lock filter, sized 20 wider and 15 taller than the map.
    /// </summary>
    const int MAP_HEIGHT = 730;
    const int MAP_WIDTH = 620;
    /// <summary>
    /// Together with the widths below, these fix the grid used by GetBlockPos.
    /// </summary>
    const int ROAD_BASE_POSX = -234;
    const int ROAD_BASE_POSY = -54;
    const int ROAD_WIDTHL = 90;
    const int ROAD_WIDTHS = 66;
    const int ROAD_HEIGHT = 66;
    /// <summary>
    /// Extra distance beyond the screen edge, so the avatar is fully out of view at the off-screen
    /// points.
    /// </summary>
    const float IMAGE_W_AND_BUFFER = 50f;
}
