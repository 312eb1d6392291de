/*
 * Shows a scrollable list of seasonal events, one row per SeasonEventInfo. Init copies each
 * event's id, name and description into SeasonEventItem entries and stores the window rect and
 * base depth. The later build steps read those values for positions and sizes, so Init must run
 * before the first Update. Update then advances one state per frame: CHECK creates the contents,
 * SETUP fills the list and adjusts scrolling, CONTENTS_SET passes through, and MAIN idles.
 * GetSeasonEventInfo maps a tapped object back to its event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Row data for one event; Info keeps the full event definition the row was built from.
/// </summary>
public class SeasonEventItem : ListItem
{
    public SeasonEventItem()
    {
        Id = -1;
        LastDay = false;
        ComingSoon = false;
        Description = string.Empty;
        Name = string.Empty;
        Info = new SeasonEventInfo();
    }
    public int Id			//イベントID
    {
        get;
        set;
    }
    public bool LastDay	//最終日フラグ
    {
        get;
        set;
    }
    public bool ComingSoon	//開始前（告知期間）フラグ
    {
        get;
        set;
    }
    public string Description{
        get;
        set;
    }
    public string Name{
        get;
        set;
    }
    public SeasonEventInfo Info{
        get;
        set;
    }
}

public class SeasonEventList : ListBase<SeasonEventItem>
{
    public enum STATE
    {
        CHECK = 0,
        SETUP = 1,
        CONTENTS_SET = 2,
        MAIN = 3,
    }
    /// <summary>
    /// Starts at CHECK; each Update call advances at most one state, and MAIN is never left.
    /// </summary>
    protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.CHECK);
    private List<SeasonEventItem> mEventItems = new List<SeasonEventItem>();
    private JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
    private UIFont font = SDGraphics.LoadFont();

    private const float SCROLL_BAR_WIDTH = 14.0f;

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
        switch (mState.GetStatus())
        {
            case STATE.CHECK:
                CreateContents(this.gameObject, "Contents");
                mState.Reset(STATE.SETUP, true);
                break;
            case STATE.SETUP:
                UpdateList();
                OnScrollAdjust();
                mState.Reset(STATE.CONTENTS_SET, true);
                break;
            case STATE.CONTENTS_SET:
                mState.Reset(STATE.MAIN, true);
                break;
            case STATE.MAIN:
                break;
        }
    }

    protected override int GetCellHeight()
    {
        return 168;
    }

    protected override void CreateContents(GameObject parent, string name)
    {
        JALTAROLog.V("Window Rect:" + mWindowRect + " Center: " + mWindowRect.center);
        CreateList(parent, "List");

    }

    public void Init(List<SeasonEventInfo> info, Rect rect, int baseDepth)
    {
        foreach (var v in info)
        {
            SeasonEventItem i = new SeasonEventItem();
            i.Id = v.eventBaseInfo.Id;
            i.Name = v.eventBaseInfo.Name;
            i.Description = v.eventBaseInfo.Description;
            // Both flags are always false for entries built here.
            i.LastDay = false;
            i.ComingSoon = false;
            i.Info = v;
            mEventItems.Add(i);
        }

        mWindowRect = rect;
        mBaseDepth = baseDepth;
        // Vertical position is yMin minus half the height; e.g. yMin 100 and height 400 give y =
        // -100.
        this.gameObject.transform.localPosition = new Vector3(0.0f, rect.yMin - (rect.height / 2.0f), 0.0f);
    }

    /// <summary>
    /// Walks up from go to the nearest UIDragScrollView, asks the base class for its row index and
    /// returns that row's event. It returns null when there is no such parent or the index is
    /// negative. The index is used directly on mEventItems, the same list GetListItem supplies.
    /// </summary>
    public SeasonEventInfo GetSeasonEventInfo(GameObject go)
    {
        UIDragScrollView sc = NGUITools.FindInParents<UIDragScrollView>(go);
        if (sc == null)
            return null;
        int index = ListIndexOf(sc.gameObject);
        if (index < 0)
            return null;
        return mEventItems[index].Info;
    }


    protected override void CreateScrollBar(GameObject parent, string name)
    {
        base.CreateScrollBar(parent, name);

        // The bar fills from top to bottom, matching a vertical list.
        mScroll.fillDirection = UIProgressBar.FillDirection.TopToBottom;

        UISprite fore = Util.CreateSprite("Scroll_F", mScroll.gameObject, atlas);
        // Foreground and background sit at the same x, (width - 14) / 2; a 400-wide window gives
        // 193. The foreground is drawn one depth above the background.
        Util.SetSpriteInfo(fore, "173", mBaseDepth + 3,
                           new Vector3((mWindowRect.width - SCROLL_BAR_WIDTH) / 2.0f, 0.0f, 0.0f),
                           Vector3.one, false, UIWidget.Pivot.Center);
        fore.type = UIBasicSprite.Type.Sliced;
        fore.width = (int)SCROLL_BAR_WIDTH;
        // Both bar parts span the full window height and the fixed 14-unit width.
        fore.height = (int)mWindowRect.height;

        UISprite back = Util.CreateSprite("Scroll_B", mScroll.gameObject, atlas);
        Util.SetSpriteInfo(back, "174", mBaseDepth + 2,
                           new Vector3((mWindowRect.width - SCROLL_BAR_WIDTH) / 2.0f, 0.0f, 0.0f),
                           Vector3.one, false, UIWidget.Pivot.Center);
        back.type = UIBasicSprite.Type.Sliced;
        back.width = (int)SCROLL_BAR_WIDTH;
        back.height = (int)mWindowRect.height;

        mScroll.foregroundWidget = fore;
        mScroll.backgroundWidget = back;
    }

    protected override void CreateItem(GameObject go, int index, SeasonEventItem item, SeasonEventItem lastItem)
    {
        // The name is centred and shrinks to fit a 480x24 box, so long names stay on one line.
        UILabel label1 = Util.CreateLabel("Name", go, font);
        Util.SetLabelInfo(label1, item.Name, mBaseDepth + 2,
                          new Vector3(-10.0f, 54.0f, 0.0f),
                          24, 0, 0, UIWidget.Pivot.Center);
        label1.color = Def.DEFAULT_MESSAGE_COLOR;
        label1.overflowMethod = UILabel.Overflow.ShrinkContent;
        label1.SetDimensions(480, 24);

        // The description is left-pivoted at x -130 and keeps a 350 width while its height grows
        // to fit the text.
        UILabel label2 = Util.CreateLabel("Desc", go, font);
        Util.SetLabelInfo(label2, item.Description, mBaseDepth + 2,
                          new Vector3(-130.0f, 18.0f, 0.0f),
                          24, 0, 0, UIWidget.Pivot.Left);
        label2.color = Def.DEFAULT_MESSAGE_COLOR;
        label2.overflowMethod = UILabel.Overflow.ResizeHeight;
        label2.SetDimensions(350, 24);
    }

    protected override List<SeasonEventItem> GetListItem()
    {
        // Returns the live list, so the entries added by Init are what the base class builds rows
        // from.
        return mEventItems;
    }
}
