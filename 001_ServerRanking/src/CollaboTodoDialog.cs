/*
 * Shows a full-screen collaboration mission list: one row per to-do that has save data, each with
 * an icon, a description, a progress bar and a progress label, plus a prize area anchored at the
 * bottom. Init and, optionally, SetTutorial must run before BuildDialog, which reads the package
 * and the tutorial flag. BuildDialog starts coroutines for newly cleared to-dos and for the
 * one-time completion effect. Each of these coroutines raises mWaitEffectCount, and the state
 * machine stays in WAIT until the count drops back to zero. While the tutorial flag is set, those
 * effects are held back and input is refused. The link button moves to WAIT_LINK, and Update opens
 * the reward URL after a short delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollaboTodoDialog : DialogBase
{
    /// <summary>
    /// Invoked from OnCloseFinished, just before the dialog object is destroyed.
    /// </summary>
    public delegate void OnDialogClosed();

    /// <summary>
    /// MAIN accepts input. WAIT blocks input until running effects or the detail dialog finish.
    /// WAIT_LINK counts down mWaitTimer before the external URL is opened.
    /// </summary>
    public enum STATE
    {
        MAIN,
        WAIT,
        WAIT_LINK
    }

    /// <summary>
    /// Set through SetClosedCallback and may stay null.
    /// </summary>
    private CollaboTodoDialog.OnDialogClosed mCallback;

    private JALTAROImage mEventAtlas;

    /// <summary>
    /// Holds the root object of each row that was built. The index in this list can differ from the
    /// index in the package's to-do list, because entries without save data are skipped.
    /// </summary>
    private List<GameObject> mTodoBord;

    /// <summary>
    /// CompleteEffect creates its own local animation, so this field is not set by any code in this
    /// class.
    /// </summary>
    private UISsSpriteP mCompEffectAnime;

    /// <summary>
    /// When set, Close saves the game. It is raised when a to-do is marked achieved during
    /// BuildDialog.
    /// </summary>
    private bool mSaveFlag;

    /// <summary>
    /// Counts running effect coroutines plus an open detail dialog. Update leaves WAIT only when
    /// this count is back to 0.
    /// </summary>
    private int mWaitEffectCount;

    /// <summary>
    /// Counts rows whose achievement is already shown: rows achieved earlier are counted in
    /// BuildDialog, and each finished AchievementEvent adds one. mToDoCount - mClearCount is the
    /// number shown in the balloon.
    /// </summary>
    private int mClearCount;

    /// <summary>
    /// Counts rows built so far. The loop uses it to place rows and to choose the row's mission
    /// sprite, so it must start at 0 before the loop.
    /// </summary>
    private int mToDoCount;

    /// <summary>
    /// Seconds left before the URL opens in WAIT_LINK. OnLinkPushed sets it to 0.6.
    /// </summary>
    private float mWaitTimer;

    /// <summary>
    /// Panel drawn above the progress-bar mask panels. Progress labels, the detail dialog and the
    /// tutorial dialog are parented here so they render on top.
    /// </summary>
    private UIPanel mFrontPanel;

    /// <summary>
    /// Offset passed to Init. BuildDialog subtracts it from the frame position.
    /// </summary>
    private Vector3 mOffsetPosition;

    private UIAnchor mAnchorB;

    private CollaboPackage mCollaboPackage;

    private UILabel mBaloonLabel;

    /// <summary>
    /// Non-interactive prize sprite shown while the prize is not yet available.
    /// OnCompleteTweenComplete destroys it once the real button has grown in.
    /// </summary>
    private UISprite mPrizeBord;

    /// <summary>
    /// Sprite whose alpha OnTweenUpdate drives. CompleteEffect points it at its own fade filter.
    /// </summary>
    private UISprite mTarget;

    /// <summary>
    /// Prize button that OnCompleteTweenUpdate scales. It is null when CreatePrizeButton created
    /// nothing.
    /// </summary>
    private UIImageButton mTargetButton;

    /// <summary>
    /// Shared handshake between CompleteEffect and the tween callbacks. The coroutine sets it to
    /// true before each tween and spins until a completion callback clears it, so only one tween
    /// may run at a time.
    /// </summary>
    private bool mWaitEffect;

    /// <summary>
    /// While true, IsBusy refuses input and the effect coroutines wait. OnTutorialFinished clears
    /// it after the second tutorial step.
    /// </summary>
    private bool mIsDispTutorial;

    /// <summary>
    /// Icon button sprite of the first built row, used as the target of the tutorial arrow in the
    /// second step.
    /// </summary>
    private UISprite mTutorialTargetIcon;

    private Action mDidEndTutorial;

    /// <summary>
    /// Vertical position of the prize sprite and the prize button under the bottom anchor: 115 on
    /// 2:1 screens, 65 otherwise.
    /// </summary>
    private readonly float PRIZE_YPOS = (Def.ScreenResolutionType != Def.ScreenResolution.Aspect2_1) ? 65f : 115f;

    protected StatusManager<CollaboTodoDialog.STATE> mState = new StatusManager<CollaboTodoDialog.STATE>(CollaboTodoDialog.STATE.MAIN);

    /// <summary>
    /// Creates the bottom-side anchor that parents the prize board, the prize button and the
    /// balloon. Its object is destroyed in OnDestroy.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        // Looks up a scene object named "Camera". Find returns null if none exists, and
        // GetComponent would then throw.
        Camera cam = GameObject.Find("Camera").GetComponent<Camera>();
        GameObject parent = base.gameObject;
        this.mAnchorB = Util.CreateAnchor("TodoAnchorB", parent, UIAnchor.Side.Bottom, cam, true);
        this.mAnchorB.runOnlyOnce = true;
    }

    public override void OnDestroy()
    {
        if (this.mAnchorB != null)
        {
            SDGraphics.SafeDestroy(this.mAnchorB.gameObject);
        }
        base.OnDestroy();
    }

    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// While the base dialog reports busy, only the state manager is ticked. Otherwise WAIT falls
    /// back to MAIN once mWaitEffectCount is 0, and WAIT_LINK opens the external URL when the timer
    /// goes below 0.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (base.GetBusy())
        {
            this.mState.Update();
            return;
        }
        CollaboTodoDialog.STATE status = this.mState.GetStatus();
        if (status != CollaboTodoDialog.STATE.MAIN)
        {
            if (status != CollaboTodoDialog.STATE.WAIT)
            {
                if (status == CollaboTodoDialog.STATE.WAIT_LINK)
                {
                    // With the 0.6 s set in OnLinkPushed and 60 frames per second, the URL opens
                    // about 37 frames after the press.
                    this.mWaitTimer -= Time.deltaTime;
                    if (this.mWaitTimer < 0f)
                    {
                        Application.OpenURL(this.mCollaboPackage.GetExternalRewardURL());
                        this.mState.Change(CollaboTodoDialog.STATE.MAIN);
                    }
                }
            }
            else if (this.mWaitEffectCount == 0)
            {
                this.mState.Change(CollaboTodoDialog.STATE.MAIN);
            }
        }
        this.mState.Update();
    }

    /// <summary>
    /// Builds the whole view in one pass, in order: filter, frame, title and header, one row per
    /// to-do with save data, the prize area, then the close button. Rows and prize area share
    /// counters, so the counters must be reset before the loop.
    /// </summary>
    public override void BuildDialog()
    {
        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
        JALTAROImage atlasFade = SDGraphics.LoadImage(Res.IMAGE.FADE);
        UIFont font = SDGraphics.LoadFont();
        // Full-screen, 35 % black filter with a collider, so touches cannot reach objects behind
        // the dialog.
        UISprite filter = Util.CreateSprite("Filter", base.gameObject, atlasFade);
        Util.SetSpriteInfo(filter, "2", this.mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
        filter.type = UIBasicSprite.Type.Sliced;
        filter.SetDimensions(3000, 3000);
        filter.color = new Color(0f, 0f, 0f, 0.35f);
        NGUITools.AddWidgetCollider(filter.gameObject);
        // Started before the rows exist. The coroutine first waits 0.3 s, and the second step,
        // which needs mTutorialTargetIcon, only starts after the first step closes.
        if (this.mIsDispTutorial)
        {
            base.StartCoroutine(this.TutorialEvent());
        }
        Vector2 screenSize = Util.LogScreenSize();
        int sortingOrder = 0;
        // Despite its name, sortingOrder holds a panel depth one above the parent panel, or 0 when
        // the parent has no UIPanel. Mask panels use this value, and the front panel uses one
        // more.
        UIPanel parentPanel = base.transform.parent.GetComponent<UIPanel>();
        if (parentPanel != null)
        {
            sortingOrder = parentPanel.depth + 1;
        }
        this.mDialogFrame = Util.CreateSprite("DlgBase", base.gameObject, atlas);
        // The root is moved up by half the logical screen height on the next lines. Because the
        // frame sits half a screen height lower, the two cancel out, and the frame ends up at
        // minus the Init offset.
        Util.SetSpriteInfo(this.mDialogFrame, "203", this.mBaseDepth + 1, new Vector3(-this.mOffsetPosition.x, -screenSize.y / 2f - this.mOffsetPosition.y, 0f), Vector3.one, false, UIWidget.Pivot.Center);
        this.mDialogFrame.type = UIBasicSprite.Type.Advanced;
        this.mDialogFrame.centerType = UIBasicSprite.AdvancedType.Sliced;
        this.mDialogFrame.leftType = UIBasicSprite.AdvancedType.Sliced;
        this.mDialogFrame.topType = UIBasicSprite.AdvancedType.Sliced;
        this.mDialogFrame.rightType = UIBasicSprite.AdvancedType.Sliced;
        this.mDialogFrame.bottomType = UIBasicSprite.AdvancedType.Sliced;
        this.mDialogFrame.SetDimensions((int)screenSize.x, (int)screenSize.y);
        base.gameObject.transform.localPosition = new Vector3(0f, screenSize.y / 2f, 0f);
        UISprite sprite = Util.CreateSprite("Title", base.gameObject, this.mEventAtlas);
        Util.SetSpriteInfo(sprite, "117", this.mBaseDepth + 3, new Vector3(0f, (Def.ScreenResolutionType != Def.ScreenResolution.Aspect2_1) ? -65f : -190f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
        UISprite missionBord = Util.CreateSprite("MissionBord", this.mDialogFrame.gameObject, this.mEventAtlas);
        Util.SetSpriteInfo(missionBord, "118", this.mBaseDepth + 2, new Vector3(0f, 70f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
        missionBord.type = UIBasicSprite.Type.Sliced;
        missionBord.SetDimensions(620, 880);
        sprite = Util.CreateSprite("MissionInfo", this.mDialogFrame.gameObject, this.mEventAtlas);
        Util.SetSpriteInfo(sprite, "119", this.mBaseDepth + 2, new Vector3(0f, 390f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
        sprite.type = UIBasicSprite.Type.Sliced;
        sprite.SetDimensions(560, 88);
        UILabel label = Util.CreateLabel("Desc", sprite.gameObject, font);
        Util.SetLabelInfo(label, this.mCollaboPackage.GetExternalRewardDesc(), this.mBaseDepth + 3, new Vector3(0f, 0f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
        label.color = Color.white;
        label.overflowMethod = UILabel.Overflow.ShrinkContent;
        label.SetDimensions(560, 80);
        // Front panel depth is the mask panel depth plus 1, so the progress labels placed here
        // draw over the gray overlays.
        GameObject panelObject = Util.CreateGameObject("FrontPanel", base.gameObject);
        panelObject.transform.localPosition = Vector3.zero;
        UIPanel panel = panelObject.AddComponent<UIPanel>();
        panel.sortingOrder = 300;
        panel.depth = sortingOrder + 1;
        panel.clipping = UIDrawCall.Clipping.None;
        this.mFrontPanel = panel;
        this.mToDoCount = 0;
        this.mClearCount = 0;
        List<Todo> toDoList = this.mCollaboPackage.GetToDoList();
        this.mTodoBord = new List<GameObject>();
        // Becomes false as soon as any built row is not cleared. With no rows at all it stays
        // true, and the complete branch is taken.
        bool allClear = true;
        // Start delay for the first achievement effect. Each new achievement adds 0.8 s, giving
        // 0.5, 1.3, 2.1 and so on. CompleteEffect receives the final value, so it runs after the
        // last one.
        float effectWait = 0.5f;
        UISprite lastLine = null;
        // Y of the first row. Each later row sits 178 lower; for example, the third row (count 2)
        // is at -240 - 356 = -596 on standard screens.
        int baseY = (Def.ScreenResolutionType != Def.ScreenResolution.Aspect2_1) ? -240 : -360;
        for (int i = 0; i < toDoList.Count; i++)
        {
            Todo todo = toDoList[i];
            int progress;
            // The out value progress is the current progress count. A null result means the entry
            // gets no row and does not advance mToDoCount.
            TodoSaveData toDoSaveData = this.mCollaboPackage.GetToDoSaveData(todo.ID, out progress);
            if (toDoSaveData != null)
            {
                GameObject todoObject = Util.CreateGameObject("Todo" + this.mToDoCount, base.gameObject);
                todoObject.transform.localPosition = new Vector3(0f, (float)(baseY - 178 * this.mToDoCount), 0f);
                this.mTodoBord.Add(todoObject);
                // The mission sprite name is 120 plus the built-row index, so the first row uses
                // "120".
                int spriteNo = 120 + this.mToDoCount;
                sprite = Util.CreateSprite("Mission", todoObject, this.mEventAtlas);
                Util.SetSpriteInfo(sprite, spriteNo.ToString(), this.mBaseDepth + 2, new Vector3(-80f, -15f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
                UILabel nameLabel = Util.CreateLabel("Name", todoObject, font);
                string description;
                // If the description holds a "{0}" placeholder, it is filled with the target
                // value; otherwise it is shown as it is.
                if (todo.Description.Contains("{0}"))
                {
                    description = string.Format(todo.Description, todo.Target);
                }
                else
                {
                    description = todo.Description;
                }
                Util.SetLabelInfo(nameLabel, description, this.mBaseDepth + 3, new Vector3(60f, -65f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
                nameLabel.color = Color.white;
                nameLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
                nameLabel.alignment = NGUIText.Alignment.Left;
                nameLabel.SetDimensions(480, 24);
                // The button name carries the index i in the package's full to-do list, not the
                // built-row index. OnIconPushed parses it back so it looks up the same entry even
                // when rows were skipped.
                UIImageButton iconButton = Util.CreateJellyImageButton("Icon_" + i, todoObject, this.mEventAtlas);
                Util.SetImageButtonInfo(iconButton, todo.IconSpriteName, todo.IconSpriteName, todo.IconSpriteName, this.mBaseDepth + 3, new Vector3(-250f, -50f, 0f), Vector3.one);
                Util.AddImageButtonMessage(iconButton, base.gameObject, "OnIconPushed", UIButtonMessage.Trigger.OnClick);
                if (this.mIsDispTutorial && this.mTutorialTargetIcon == null)
                {
                    this.mTutorialTargetIcon = iconButton.target;
                }
                UISprite progressBar = Util.CreateSprite("ProgressBar", todoObject, this.mEventAtlas);
                Util.SetSpriteInfo(progressBar, "174", this.mBaseDepth + 3, new Vector3(20f, -120f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
                // For uncleared rows, a soft-clipped panel overlays a gray bar that covers only
                // the part not yet reached.
                if (!toDoSaveData.Clear)
                {
                    panelObject = Util.CreateGameObject("MaskPanel", progressBar.gameObject);
                    panelObject.transform.localPosition = Vector3.zero;
                    panel = panelObject.AddComponent<UIPanel>();
                    panel.sortingOrder = 300;
                    panel.depth = sortingOrder;
                    int width = progressBar.width;
                    int height = progressBar.height;
                    int clipX;
                    if (progress < todo.Target)
                    {
                        // Example: width 200, progress 3, target 10 gives clipX 60. The clip rect
                        // is centered at 60 with width 200, so the gray shows from -40 to 100 on a
                        // bar spanning -100 to 100, which is the right 70 %.
                        clipX = (int)((float)width * (float)progress / todo.Target);
                    }
                    else
                    {
                        // At or above target, the clip center is one full width to the right, so
                        // the gray overlay is fully clipped away.
                        clipX = width;
                    }
                    panel.clipping = UIDrawCall.Clipping.SoftClip;
                    panel.baseClipRegion = new Vector4((float)clipX, 0f, (float)width, (float)height);
                    panel.clipSoftness = new Vector2(1f, 1f);
                    UISprite progressGray = Util.CreateSprite("ProgressBarGray", panel.gameObject, this.mEventAtlas);
                    Util.SetSpriteInfo(progressGray, "175", this.mBaseDepth + 4, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
                    progressGray.color = Color.gray;
                }
                // Same y as the progress bar (its -120 local offset under the row root), but
                // expressed in root space because the label goes under the front panel instead of
                // the row.
                Vector3 position = new Vector3(progressBar.transform.localPosition.x, (float)(baseY - 120 - 178 * this.mToDoCount), 0f);
                if (toDoSaveData.Clear)
                {
                    sprite = Util.CreateSprite("Achievemen", progressBar.gameObject, this.mEventAtlas);
                    Util.SetSpriteInfo(sprite, "130", this.mBaseDepth + 4, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
                    // First time the cleared state is shown: the achievement mark starts at scale
                    // 0 and grows in later, the progress label is destroyed by the effect, the
                    // flag is saved on close and the server is notified.
                    if (!toDoSaveData.Achievement)
                    {
                        UILabel targetLabel = this.CreateTargetLabel(this.mFrontPanel.gameObject, progress, todo, position);
                        // Marked here, at build time, so the effect plays only on the first open
                        // after clearing.
                        toDoSaveData.SetAchievement();
                        sprite.transform.localScale = new Vector3(0f, 0f, 1f);
                        // Unity runs a coroutine up to its first yield inside StartCoroutine, so
                        // mWaitEffectCount is already raised when the check after the loop runs.
                        base.StartCoroutine(this.AchievementEvent(sprite.gameObject, effectWait, targetLabel.gameObject));
                        effectWait += 0.8f;
                        this.mSaveFlag = true;
                        int presentEventID = this.mCollaboPackage.GetEventID();
                        int todoID = todo.ID;
                        int totalStar = this.mCollaboPackage.GetEventTotalStar();
                        int currentLevel = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel;
                        int lifeCount = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
                        int totalStarts = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;
                        ServerCram.CollaboAchievToDo(presentEventID, todoID, totalStar, currentLevel, lifeCount, totalStarts, null);
                    }
                    else
                    {
                        // Already shown before, so it counts toward the cleared total at once and
                        // no effect plays.
                        this.mClearCount++;
                    }
                }
                else
                {
                    this.CreateTargetLabel(this.mFrontPanel.gameObject, progress, todo, position);
                    allClear = false;
                }
                UISprite line = Util.CreateSprite("line", todoObject, this.mEventAtlas);
                Util.SetSpriteInfo(line, "124", this.mBaseDepth + 3, new Vector3(0f, -160f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
                lastLine = line;
                this.mToDoCount++;
            }
        }
        // Hides the separator below the final row only.
        if (lastLine != null)
        {
            NGUITools.SetActive(lastLine.gameObject, false);
        }
        // All clear and the completion effect not yet played: a placeholder board is shown and
        // CompleteEffect later swaps in the button. Once played, the button and its balloon are
        // built directly. Otherwise the board shows how many to-dos remain.
        if (allClear)
        {
            if (this.mCollaboPackage.ShowToDoCompleteEffect())
            {
                this.mPrizeBord = this.CreatePrizeBord(this.mAnchorB.gameObject);
                base.StartCoroutine(this.CompleteEffect(effectWait));
            }
            else
            {
                this.CreatePrizeButton(this.mAnchorB.gameObject, true);
            }
        }
        else
        {
            this.mPrizeBord = this.CreatePrizeBord(this.mAnchorB.gameObject);
        }
        // Any effect started above has already raised the count, so input is held in WAIT until it
        // finishes.
        if (this.mWaitEffectCount != 0)
        {
            this.mState.Change(CollaboTodoDialog.STATE.WAIT);
        }
        UIImageButton cancelButton = Util.CreateJellyImageButton("ButtonCancel", base.gameObject, atlas);
        float ypos = -65f;
        if (Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
        {
            // On 2:1 screens, the close button moves down by half the top safe-area edge. The x
            // position also shifts left by half the right edge on every screen.
            ypos = -152f - SDGraphics.SafeArea.EdgeTopY / 2f;
        }
        Util.SetImageButtonInfo(cancelButton, "49", "49", "49", this.mBaseDepth + 3, new Vector3(270f - SDGraphics.SafeArea.EdgeRightX / 2f, ypos, 0f), Vector3.one);
        Util.AddImageButtonMessage(cancelButton, base.gameObject, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
    }

    /// <summary>
    /// Builds one progress label under the given parent. COMBO to-dos use a localized format that
    /// receives only the value. All others read as "value/target", for example "3/10".
    /// </summary>
    private UILabel CreateTargetLabel(GameObject parent, int value, Todo todo, Vector3 position)
    {
        UIFont font = SDGraphics.LoadFont();
        UILabel label = Util.CreateLabel("Desc", parent, font);
        string text;
        if (todo.Type.CompareTo("COMBO") == 0)
        {
            text = string.Format(Localization.Get("Collabo_TodoComboDesc"), value);
        }
        else
        {
            text = string.Format("{0}/{1}", value, todo.Target);
        }
        Util.SetLabelInfo(label, text, this.mBaseDepth + 4, position, 22, 0, 0, UIWidget.Pivot.Center);
        label.color = Color.white;
        label.overflowMethod = UILabel.Overflow.ShrinkContent;
        label.SetDimensions(380, 26);
        return label;
    }

    /// <summary>
    /// Must be called before BuildDialog, which reads the atlas, the package and the offset.
    /// </summary>
    public void Init(JALTAROImage atlas, CollaboPackage collaboPackage, Vector3 offsetPosition)
    {
        this.mEventAtlas = atlas;
        this.mCollaboPackage = collaboPackage;
        this.mOffsetPosition = offsetPosition;
    }

    /// <summary>
    /// Builds the balloon with the remaining count and a non-clickable prize sprite. It returns
    /// null and builds nothing when there is no package or no reward URL. Example: 4 rows with 1
    /// already achieved give a balloon reading 3.
    /// </summary>
    private UISprite CreatePrizeBord(GameObject parent)
    {
        UISprite result = null;
        UIFont font = SDGraphics.LoadFont();
        int depth = this.mBaseDepth + 10;
        if (this.mCollaboPackage != null && this.mCollaboPackage.GetExternalRewardURL() != null)
        {
            this.CreateMissionBalloon(parent, depth, string.Format(Localization.Get("Collabo_TodoCompleteTergetDesc"), this.mToDoCount - this.mClearCount));
            result = Util.CreateSprite("Prize", parent, this.mEventAtlas);
            string spriteName = "127";
            Util.SetSpriteInfo(result, spriteName, depth + 1, new Vector3(0f, this.PRIZE_YPOS, 0f), Vector3.one, false, UIWidget.Pivot.Center);
            // A non-empty button text is shown as a label; otherwise a fallback sprite is shown in
            // its place.
            if (!string.IsNullOrEmpty(this.mCollaboPackage.GetExternalButtonDesc()))
            {
                UILabel label = Util.CreateLabel("ButtonDesc", result.gameObject, font);
                Util.SetLabelInfo(label, this.mCollaboPackage.GetExternalButtonDesc(), depth + 2, new Vector3(36f, 0f, 0f), 30, 0, 0, UIWidget.Pivot.Center);
                DialogBase.SetDialogLabelEffect(label);
                label.color = Color.white;
                label.overflowMethod = UILabel.Overflow.ShrinkContent;
                label.SetDimensions(400, 30);
            }
            else
            {
                UISprite sprite = Util.CreateSprite("ButtonDesc", result.gameObject, this.mEventAtlas);
                Util.SetSpriteInfo(sprite, "129", depth + 2, new Vector3(0f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
            }
        }
        return result;
    }

    /// <summary>
    /// Clickable version of the prize board. isBalloon adds the completed message balloon, which
    /// CompleteEffect skips because it already changes the existing balloon text.
    /// </summary>
    private UIImageButton CreatePrizeButton(GameObject parent, bool isBalloon)
    {
        UIImageButton result = null;
        UIFont font = SDGraphics.LoadFont();
        int depth = this.mBaseDepth + 15;
        // Returns null when there is no package or no external URL. OnCompleteTweenUpdate then
        // skips the scaling.
        if (this.mCollaboPackage != null && this.mCollaboPackage.GetExternalRewardURL() != null)
        {
            if (isBalloon)
            {
                this.CreateMissionBalloon(parent, depth, Localization.Get("Collabo_TodoCompleteDesc"));
            }
            result = Util.CreateJellyImageButton("PrizeButton", parent, this.mEventAtlas);
            Util.SetImageButtonInfo(result, "126", "126", "126", depth + 1, new Vector3(0f, this.PRIZE_YPOS, 0f), Vector3.one);
            Util.AddImageButtonMessage(result, base.gameObject, "OnLinkPushed", UIButtonMessage.Trigger.OnClick);
            // The optional icon is drawn only when the package supplies a non-empty sprite name.
            string spriteName = this.mCollaboPackage.GetExternalButtonIcon();
            if (!string.IsNullOrEmpty(spriteName))
            {
                UISprite icon = Util.CreateSprite("Icon", result.gameObject, this.mEventAtlas);
                Util.SetSpriteInfo(icon, spriteName, depth + 2, new Vector3(-210f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
            }
            if (!string.IsNullOrEmpty(this.mCollaboPackage.GetExternalButtonDesc()))
            {
                UILabel label = Util.CreateLabel("ButtonDesc", result.gameObject, font);
                Util.SetLabelInfo(label, this.mCollaboPackage.GetExternalButtonDesc(), depth + 2, new Vector3(36f, 0f, 0f), 30, 0, 0, UIWidget.Pivot.Center);
                DialogBase.SetDialogLabelEffect(label);
                label.color = Color.white;
                label.overflowMethod = UILabel.Overflow.ShrinkContent;
                label.SetDimensions(400, 30);
            }
            else
            {
                UISprite sprite = Util.CreateSprite("ButtonDesc", result.gameObject, this.mEventAtlas);
                Util.SetSpriteInfo(sprite, "129", depth + 2, new Vector3(0f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
            }
        }
        return result;
    }

    /// <summary>
    /// Places the balloon above the prize area (190 on 2:1 screens, 140 otherwise) and keeps its
    /// label in mBaloonLabel. A later call replaces that reference.
    /// </summary>
    private void CreateMissionBalloon(GameObject parent, int depth, string desc)
    {
        UISprite balloon = Util.CreateSprite("MissionBalloon", parent, this.mEventAtlas);
        Util.SetSpriteInfo(balloon, "125", depth, new Vector3(0f, (float)((Def.ScreenResolutionType != Def.ScreenResolution.Aspect2_1) ? 140 : 190), 0f), Vector3.one, false, UIWidget.Pivot.Center);
        UIFont font = SDGraphics.LoadFont();
        UILabel label = Util.CreateLabel("Desc", balloon.gameObject, font);
        Util.SetLabelInfo(label, string.Empty, depth + 1, new Vector3(0f, 5f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
        label.overflowMethod = UILabel.Overflow.ShrinkContent;
        label.SetDimensions(420, 26);
        label.alignment = NGUIText.Alignment.Center;
        label.color = Def.DEFAULT_MESSAGE_COLOR;
        label.text = desc;
        this.mBaloonLabel = label;
    }

    /// <summary>
    /// Achievement animation for one row: it waits out the tutorial and its stagger delay, removes
    /// the progress label, plays a sound and shrinks the mark from scale 2 to 1. The counter is
    /// raised before the first yield, so the WAIT check in BuildDialog sees it.
    /// </summary>
    private IEnumerator AchievementEvent(GameObject go, float wait, GameObject destroyObject)
    {
        this.mWaitEffectCount++;
        while (this.mIsDispTutorial)
        {
            yield return null;
        }
        yield return new WaitForSeconds(wait);
        if (destroyObject)
        {
            UnityEngine.Object.Destroy(destroyObject);
        }
        this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_UNLOCK, -1, 1f);
        float angle = 0f;
        // The angle rises 360 degrees per second, so reaching 90 takes 0.25 s. The scale is 2 -
        // sin(angle), with the constant converting degrees to radians; at 30 degrees the scale is
        // 1.5.
        while (angle < 90f)
        {
            angle += Time.deltaTime * 360f;
            if (angle > 90f)
            {
                angle = 90f;
            }
            float t = Mathf.Sin(angle * 0.0174532924f);
            go.transform.localScale = new Vector3(2f - t, 2f - t, 1f);
            yield return 0;
        }
        this.mWaitEffectCount--;
        this.mClearCount++;
        // Updates the balloon count as each mark lands. Example: 4 rows with 1 counted at build;
        // after two effects the text goes 3, 2, 1.
        if (this.mClearCount <= this.mToDoCount && this.mBaloonLabel != null)
        {
            this.mBaloonLabel.text = string.Format(Localization.Get("Collabo_TodoCompleteTergetDesc"), this.mToDoCount - this.mClearCount);
        }
        yield break;
    }

    /// <summary>
    /// One-time completion sequence: fade in a dark filter, play the star animation, fade the
    /// filter out, grow the prize button in, then tell the package the effect is done. Each tween
    /// step waits on mWaitEffect, which its completion callback clears.
    /// </summary>
    private IEnumerator CompleteEffect(float wait)
    {
        this.mWaitEffectCount++;
        while (this.mIsDispTutorial)
        {
            yield return null;
        }
        JALTAROImage atlasFade = SDGraphics.LoadImage(Res.IMAGE.FADE);
        int depth = this.mBaseDepth + 20;
        yield return new WaitForSeconds(wait);
        // Starts fully transparent with a collider, so it blocks touches during the sequence while
        // the tween raises its alpha.
        UISprite Filter = Util.CreateSprite("Filter", base.gameObject, atlasFade);
        Util.SetSpriteInfo(Filter, "2", depth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
        Filter.type = UIBasicSprite.Type.Sliced;
        Filter.SetDimensions(3000, 3000);
        Filter.color = new Color(0f, 0f, 0f, 0f);
        NGUITools.AddWidgetCollider(Filter.gameObject);
        yield return 0;
        this.mTarget = Filter;
        this.mWaitEffect = true;
        iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
        {
        "from",
        0f,
        "to",
        0.35f,
        "time",
        0.5f,
        "onupdate",
        "OnTweenUpdate",
        "oncomplete",
        "OnTweenComplete"
        }));
        while (this.mWaitEffect)
        {
            yield return 0;
        }
        yield return new WaitForSeconds(0.25f);
        this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_MAP_CLEAR, 3, 1f);
        GameObject go = Util.CreateGameObject("CompleteEffect", base.gameObject);
        // Placed half the long screen side plus 74 below the root. The root sits half a screen up,
        // so this is near the screen center.
        go.transform.localPosition = new Vector3(0f, -Def.LONG_SIDE_SCREEN_SIZE / 2f - 74f, 0f);
        UISsSpriteP mCompEffectAnime = go.AddComponent<UISsSpriteP>();
        mCompEffectAnime.Animation = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.EFFECT_STAR_COMPLETE);
        mCompEffectAnime.AnimFrame = 0f;
        mCompEffectAnime.PlayCount = 1;
        mCompEffectAnime.Play();
        mCompEffectAnime.depth = depth + 1;
        // Not destroyed by the animation itself; the loop below polls for the end and then
        // destroys the object.
        mCompEffectAnime.DestroyAtEnd = false;
        yield return 0;
        while (!mCompEffectAnime.IsAnimationFinished())
        {
            yield return 0;
        }
        UnityEngine.Object.Destroy(mCompEffectAnime.gameObject);
        mCompEffectAnime = null;
        yield return new WaitForSeconds(0.25f);
        this.mTarget = Filter;
        this.mWaitEffect = true;
        iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
        {
        "from",
        0.35f,
        "to",
        0f,
        "time",
        0.5f,
        "onupdate",
        "OnTweenUpdate",
        "oncomplete",
        "OnTweenComplete"
        }));
        while (this.mWaitEffect)
        {
            yield return 0;
        }
        // Passes false because the balloon already exists; OnCompleteTweenComplete changes its
        // text instead.
        this.mTargetButton = this.CreatePrizeButton(this.mAnchorB.gameObject, false);
        this.mWaitEffect = true;
        iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
        {
        "from",
        0f,
        "to",
        1f,
        "time",
        0.2f,
        "easetype",
        "easeOutBack",
        "onupdate",
        "OnCompleteTweenUpdate",
        "oncomplete",
        "OnCompleteTweenComplete"
        }));
        while (this.mWaitEffect)
        {
            yield return 0;
        }
        this.mWaitEffectCount--;
        // Recorded in the package so later openings build the prize button directly.
        this.mCollaboPackage.DoneToDoCompleteEffect();
        this.mSaveFlag = false;
        yield break;
    }

    /// <summary>
    /// Tween callback for both filter fades. It assumes mTarget was set before the tween starts.
    /// </summary>
    private void OnTweenUpdate(float value)
    {
        this.mTarget.alpha = value;
    }

    private void OnTweenComplete()
    {
        this.mWaitEffect = false;
    }

    /// <summary>
    /// Scales the prize button from 0 to 1. The z scale is 0, which a flat UI widget does not need.
    /// </summary>
    private void OnCompleteTweenUpdate(float value)
    {
        if (this.mTargetButton != null)
        {
            this.mTargetButton.transform.localScale = new Vector3(value, value, 0f);
        }
    }

    /// <summary>
    /// Ends the grow tween: the balloon switches to the completed text, the placeholder board is
    /// removed and the coroutine is released.
    /// </summary>
    private void OnCompleteTweenComplete()
    {
        if (this.mBaloonLabel != null)
        {
            this.mBaloonLabel.text = Localization.Get("Collabo_TodoCompleteDesc");
        }
        if (this.mPrizeBord)
        {
            UnityEngine.Object.Destroy(this.mPrizeBord.gameObject);
            this.mPrizeBord = null;
        }
        this.mWaitEffect = false;
    }

    /// <summary>
    /// Accepted only in MAIN. When the package marks the reward as a gift, the reward is reported
    /// to the server with index 0 and to-do ID 0. The URL itself opens from Update after the
    /// WAIT_LINK delay.
    /// </summary>
    private void OnLinkPushed()
    {
        if (this.mState.GetStatus() != CollaboTodoDialog.STATE.MAIN)
        {
            return;
        }
        if (this.mCollaboPackage.GetExternalRewardGift())
        {
            int presentEventID = this.mCollaboPackage.GetEventID();
            int rewardIndex = 0;
            int todoID = 0;
            int totalStar = this.mCollaboPackage.GetEventTotalStar();
            int currentLevel = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel;
            int lifeCount = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount;
            int totalStarts = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.TotalStarts;
            ServerCram.CollaboReward(presentEventID, rewardIndex, todoID, totalStar, currentLevel, lifeCount, totalStarts, null);
        }
        this.mState.Change(CollaboTodoDialog.STATE.WAIT_LINK);
        this.mWaitTimer = 0.6f;
    }

    public override void OnOpenFinished()
    {
    }

    /// <summary>
    /// Refused while in WAIT, so effects and the detail dialog cannot be cut off. Otherwise
    /// references are dropped and the game is saved if an achievement was marked in BuildDialog.
    /// </summary>
    public override void Close()
    {
        if (this.mState.GetStatus() == CollaboTodoDialog.STATE.WAIT)
        {
            return;
        }
        base.Close();
        if (this.mCompEffectAnime)
        {
            UnityEngine.Object.Destroy(this.mCompEffectAnime.gameObject);
        }
        this.mTodoBord.Clear();
        this.mEventAtlas = null;
        this.mCollaboPackage = null;
        this.mBaloonLabel = null;
        this.mPrizeBord = null;
        this.mTutorialTargetIcon = null;
        this.mDidEndTutorial = null;
        if (this.mSaveFlag)
        {
            this.mGame.Save();
        }
    }

    /// <summary>
    /// Runs the closed callback before the object is destroyed, so the callback can still read this
    /// dialog.
    /// </summary>
    public override void OnCloseFinished()
    {
        if (this.mCallback != null)
        {
            this.mCallback();
        }
        UnityEngine.Object.Destroy(base.gameObject);
    }

    /// <summary>
    /// The back key goes through the same path as the close button, including the busy check.
    /// </summary>
    public override void OnBackKeyPress()
    {
        this.OnCancelPushed(null);
    }

    public void OnCancelPushed(GameObject go)
    {
        if (this.IsBusy())
        {
            return;
        }
        this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
        this.Close();
    }

    /// <summary>
    /// Opens the detail dialog for the pressed icon. The index comes from the "Icon_" name suffix,
    /// and a name that does not parse is ignored. The open dialog counts as a running effect: the
    /// count goes up here and back down in its closed delegate, so WAIT ends when it closes.
    /// </summary>
    public void OnIconPushed(GameObject go)
    {
        if (this.IsBusy())
        {
            return;
        }
        int index = 0;
        if (!int.TryParse(go.name.Replace("Icon_", string.Empty), out index))
        {
            return;
        }
        List<Todo> toDoList = this.mCollaboPackage.GetToDoList();
        CollaboTodoDetailDialog collaboTodoDetailDialog = Util.CreateGameObject("CollaboTodoDetailDialog", this.mFrontPanel.gameObject).AddComponent<CollaboTodoDetailDialog>();
        collaboTodoDetailDialog.Init(this.mEventAtlas, toDoList[index].MoreInfo, toDoList[index].MoreIcon, -base.gameObject.transform.localPosition, delegate
        {
            this.mWaitEffectCount--;
        });
        collaboTodoDetailDialog.SetBaseDepth(this.mBaseDepth + 30);
        this.mWaitEffectCount++;
        this.mState.Reset(CollaboTodoDialog.STATE.WAIT, true);
    }

    /// <summary>
    /// Busy when the base dialog is busy, when the state is not MAIN or while the tutorial is
    /// showing.
    /// </summary>
    private bool IsBusy()
    {
        return base.GetBusy() || this.mState.GetStatus() != CollaboTodoDialog.STATE.MAIN || this.mIsDispTutorial;
    }

    public void SetClosedCallback(CollaboTodoDialog.OnDialogClosed callback)
    {
        this.mCallback = callback;
    }

    /// <summary>
    /// Must be called before BuildDialog, which checks the flag to start the tutorial and to record
    /// the arrow target.
    /// </summary>
    public void SetTutorial(Action didEnd)
    {
        this.mIsDispTutorial = true;
        this.mDidEndTutorial = didEnd;
    }

    /// <summary>
    /// Starts the first tutorial step after 0.3 s, waits until OnTutorialFinished clears the flag,
    /// then calls the end action after another 0.3 s. The action is not null-checked.
    /// </summary>
    private IEnumerator TutorialEvent()
    {
        yield return new WaitForSeconds(0.3f);
        this.TutorialStart(Def.TUTORIAL_INDEX.TREASURE_FIRST_COLLABOMISSION_0);
        while (this.mIsDispTutorial)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.3f);
        this.mDidEndTutorial();
        yield break;
    }

    /// <summary>
    /// Opens the tutorial message over the front panel with its vertical offset taken from the step
    /// data. The second step also points an arrow at the first row's icon, which requires at least
    /// one built row.
    /// </summary>
    private void TutorialStart(Def.TUTORIAL_INDEX index)
    {
        this.mGame.mTutorial.TutorialStart(index);
        TutorialMessageDialog tutorialMessageDialog = Util.CreateGameObject("TutMessageDialog", this.mFrontPanel.gameObject).AddComponent<TutorialMessageDialog>();
        tutorialMessageDialog.Init(index, -740f + Def.TUTORIAL_START_DATA[(int)index].dialogOfsY, -90f, Def.TUTORIAL_START_DATA[(int)index].showSkip, Def.TUTORIAL_START_DATA[(int)index].isNext(), false);
        tutorialMessageDialog.SetDarkFilterFlag(false);
        tutorialMessageDialog.SetBaseDepth(this.mBaseDepth + 30);
        tutorialMessageDialog.SetClosedCallback(new TutorialMessageDialog.OnDialogClosed(this.OnTutorialFinished));
        if (index == Def.TUTORIAL_INDEX.TREASURE_FIRST_COLLABOMISSION_1)
        {
            this.mGame.mTutorial.SetTutorialArrow3(this.mTutorialTargetIcon.gameObject.transform.parent.gameObject, this.mTutorialTargetIcon.gameObject, this.mTutorialTargetIcon.depth + 1, Vector3.zero, false);
        }
    }

    /// <summary>
    /// Chains the steps: finishing step 0 opens step 1, and finishing step 1 ends the tutorial. On
    /// skip, the index comes from TutorialSkip, so the chain continues from whatever step that
    /// returns.
    /// </summary>
    public void OnTutorialFinished(Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem)
    {
        this.mGame.mTutorial.TutorialComplete(index);
        if (selectItem == TutorialMessageDialog.SELECT_ITEM.SKIP)
        {
            index = this.mGame.mTutorial.TutorialSkip(index);
        }
        if (index == Def.TUTORIAL_INDEX.TREASURE_FIRST_COLLABOMISSION_0)
        {
            this.TutorialStart(Def.TUTORIAL_INDEX.TREASURE_FIRST_COLLABOMISSION_1);
        }
        else if (index == Def.TUTORIAL_INDEX.TREASURE_FIRST_COLLABOMISSION_1)
        {
            this.mIsDispTutorial = false;
        }
    }
}
