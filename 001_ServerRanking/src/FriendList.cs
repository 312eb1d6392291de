/*
 * Shows a scrollable list of friend rows and counts how many rows are toggled on. Each row has a
 * name, an avatar and a toggle button. Init turns MyFriend records into FriendItem rows and sizes
 * the window. Update then walks a short state sequence that builds the contents, fills the list
 * through the base class (which reads GetListItem and calls CreateItem per row) and refreshes the
 * scrollbars. A tap on a row's button flips that item's IsSend and its graphic, and
 * SetSendScroungeAllFriend sets every row at once; each change reports the count to the delegate
 * from SetSendButtonEnableCallback, which must be registered before any toggle.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using UnityEngine;

using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// One row of the friend list. Info holds the source MyFriend and stays null for rows not built
/// from one. IsSend is the row's toggle state.
/// </summary>
public class FriendItem : ListItem
{
    public string Name { get; set; }
    public int Level { get; set; }
    public string Enable { get; set; }
    public DateTime LatestScroungeTime { get; set; }
    public Texture2D Icon { get; set; }
    public string Gender { get; set; }
    public bool IsSend { get; set; }
    public MyFriend Info { get; set; }
}

public class FriendList : ListBase<FriendItem>
{
    public enum STATE
    {
        CHECK,
        SETUP,
        CONTENTS_SET,
        MAIN
    };
    /// <summary>
    /// Starts in CHECK; Update advances it one step per frame until MAIN, which does nothing
    /// further.
    /// </summary>
    protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.CHECK);

	private JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
	private UIFont font = SDGraphics.LoadFont();

    /// <summary>
    /// Row data in display order. List indexes map straight into it, and GetListItem hands this
    /// same instance to the base class.
    /// </summary>
    private List<FriendItem> mFriendItems = new List<FriendItem>();

    /// <summary>
    /// Width of the scrollbar sprites in pixels; Init overwrites it with its barWidth argument.
    /// </summary>
    private float mScrollBarWidth = 14.0f;
		
	// Use this for initialization
	override public void Awake ()
    {
        base.Awake();
	}

	// Use this for initialization
	override public void Start ()
    {
        base.Start();
	}
	// Update is called once per frame
	override public void Update()
    {
        base.Update();

        // Each state runs once and then moves on, so building the contents, filling the list and
        // reaching MAIN take separate frames. Init must have set mWindowRect and the items before
        // the first Update, because CHECK already uses the rect.
        switch (mState.GetStatus())
        {
            case STATE.CHECK:
				CreateContents(gameObject, "Contents");
    			mState.Reset(STATE.SETUP, true);
				break;
            case STATE.SETUP:
				UpdateList();
				mListScrollView.UpdateScrollbars(false);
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
        // Row pitch in pixels. Each board in CreateItem is 100 tall, leaving a 5-pixel gap between
        // rows.
        return 105;
    }

	protected override void CreateContents(GameObject parent, string name)
	{
        JALTAROLog.V("Window Rect:" + mWindowRect + " Center: " + mWindowRect.center);

		// リスト作成.
		CreateList(parent, "List");

        // A sliced sprite the size of the window plus 10 pixels in height, centred on the parent.
        // It sits at base depth +3, behind the scrollbar sprites at +4 and +5.
        UISprite back_shadow = Util.CreateSprite("BackShadow", parent, atlas);
		Util.SetSpriteInfo(back_shadow, "172", mBaseDepth + 3, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
        back_shadow.type = UIBasicSprite.Type.Sliced;
        back_shadow.width = Mathf.FloorToInt(mWindowRect.width);
        back_shadow.height = Mathf.FloorToInt(mWindowRect.height) + 10;
	}

    public void Init(List<MyFriend> friends, Rect rect, int baseDepth, float barWidth = 14.0f)
    {
        // With no friends, ten generated rows named "Player0" to "Player9" at level 22 are added,
        // and the foreach below then adds nothing. These rows keep a null Info, so GetMyFriend
        // returns null for them.
        if (friends.Count == 0)
        {
            for (int i=0;i<10;i++)
            {
                FriendItem item = new FriendItem();
                item.Name = "Player" + i;
                item.Level = 22;

                item.LatestScroungeTime = new DateTime(2014, 10, 1);
                item.Icon = null;
                item.Gender = "MALE";

                mFriendItems.Add(item);
            }
        }

        // IsSend starts false for every friend row, which matches mCheckNum being reset to 0
        // below.
        foreach (MyFriend friend in friends)
        {
            FriendItem item = new FriendItem();
            item.Name = friend.Name;
            item.Level = friend.Level;
            item.LatestScroungeTime = friend.LastHeartSendTime;
            item.Icon = friend.Icon;
            item.Info = friend;
            item.Gender = friend.Gender;
            item.IsSend = false;
            mFriendItems.Add(item);
        }

        mWindowRect = rect;
        mBaseDepth = baseDepth;
        mScrollBarWidth = barWidth;

        mCheckNum = 0;
        // mMaxNum is the row count that the count jumps to when every row is toggled on at once.
        mMaxNum = mFriendItems.Count;

        // Moves the list down from the rect's top by half its height; for yMin -65 and height 530,
        // y becomes -65 - 265 = -330.
        gameObject.transform.localPosition = new Vector3(0.0f, rect.yMin - rect.height / 2.0f, 0.0f);
    }

    public MyFriend GetMyFriend(GameObject go)
    {
        // The tapped object may be a child of a row, so the search climbs to the row's
        // UIDragScrollView. Null is returned for a tap outside any row or an index not found in
        // the list.
        UIDragScrollView dragObj = NGUITools.FindInParents<UIDragScrollView>(go);
        if (dragObj == null)
        {
            return null;
        }

        int index = ListIndexOf(dragObj.gameObject);
        if (index < 0)
        {
            return null;
        }

        return mFriendItems[index].Info;
    }

    protected override void CreateScrollBar(GameObject parent, string name)
	{
		base.CreateScrollBar(parent, name);

        mScroll.fillDirection = UIProgressBar.FillDirection.TopToBottom;

        UISprite scroll_f = Util.CreateSprite("Scroll_F", mScroll.gameObject, atlas);
        // Both bar sprites sit at x = (window width - bar width) / 2 from the centre, which puts
        // them half a bar in from the right edge; for width 520 and bar 14 that is 253. The
        // foreground at +5 is drawn over the background at +4.
        Util.SetSpriteInfo(scroll_f, "173", mBaseDepth + 5, new Vector3((mWindowRect.width - mScrollBarWidth) / 2.0f, 0.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
        scroll_f.type = UIBasicSprite.Type.Sliced;
        scroll_f.width = (int)mScrollBarWidth;
        scroll_f.height = (int)mWindowRect.height;

        UISprite scroll_b = Util.CreateSprite("Scroll_B", mScroll.gameObject, atlas);
        Util.SetSpriteInfo(scroll_b, "174", mBaseDepth + 4, new Vector3((mWindowRect.width - mScrollBarWidth) / 2.0f, 0.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
        scroll_b.type = UIBasicSprite.Type.Sliced;
        scroll_b.width = (int)mScrollBarWidth;
        scroll_b.height = (int)mWindowRect.height;

        mScroll.foregroundWidget = scroll_f;
        mScroll.backgroundWidget = scroll_b;

	}

	/// <summary>
	/// Builds one row under go: a 475x100 board shifted 10 left, a name label shrunk to fit 285x40,
	/// an avatar at x -188 scaled to 0.7 with a frame drawn over it, and a toggle button at x 190.
	/// </summary>
	protected override void CreateItem(GameObject go, int index, FriendItem item, FriendItem lastItem)
	{
        UISprite board = Util.CreateSprite("Board", go, atlas);
        Util.SetSpriteInfo(board, "298", mBaseDepth, new Vector3(-10.0f, 0.0f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
        board.type = UIBasicSprite.Type.Sliced;
        board.SetDimensions(475, 100);

        UILabel name = Util.CreateLabel("Name", board.gameObject, font);
        Util.SetLabelInfo(name, item.Name, mBaseDepth + 1, new Vector3(-135.0f, 0.0f, 0.0f), 30, 0, 0, UIWidget.Pivot.Left);
		name.color = Def.DEFAULT_MESSAGE_COLOR;
        name.overflowMethod = UILabel.Overflow.ShrinkContent;
        name.SetDimensions(285, 40);

        // A loaded texture is used when present. Otherwise a sprite is chosen by Gender, compared
        // case-insensitively, and a third sprite covers any other value, including null.
        if (item.Icon != null)
        {
            UITexture icon = Util.CreateGameObject("Icon", board.gameObject).AddComponent<UITexture>();
            icon.depth = mBaseDepth + 1;
            icon.transform.localPosition = new Vector3(-188.0f, 0.0f);
            icon.transform.localScale = Vector3.one * 0.7f;
            icon.mainTexture = item.Icon;
        }
        else
        {
            string icon_sprite_name = "200";
            if (string.Compare("male", item.Gender, System.StringComparison.OrdinalIgnoreCase) == 0)
            {
                icon_sprite_name = "175";
            }
            else if (string.Compare("female", item.Gender, System.StringComparison.OrdinalIgnoreCase) == 0)
            {
                icon_sprite_name = "199";
            }

            UISprite icon = Util.CreateSprite("Icon", board.gameObject, atlas);
            Util.SetSpriteInfo(icon, icon_sprite_name, mBaseDepth + 1, new Vector3(-188.0f, 0.0f, 0.0f), Vector3.one * 0.7f, false, UIWidget.Pivot.Center);
        }

        UISprite frame = Util.CreateSprite("Frame", board.gameObject, atlas);
        Util.SetSpriteInfo(frame, "225", mBaseDepth + 2, new Vector3(-188.0f, 0.0f, 0.0f), Vector3.one * 0.7f, false, UIWidget.Pivot.Center);

        UIImageButton button = Util.CreateJellyImageButton("SendButton", board.gameObject, atlas);
        Util.SetImageButtonInfo(button, "300", "300", "300", mBaseDepth + 1, new Vector3(190.0f, 0.0f, 0.0f), Vector3.one);
        // The click message targets this list, so OnSendScroungePushed receives the tapped button
        // object.
        Util.AddImageButtonMessage(button, gameObject, "OnSendScroungePushed", UIButtonMessage.Trigger.OnClick);
	}
	
	protected override List<FriendItem> GetListItem()
	{
        return mFriendItems;
	}

    protected void OnSendScroungePushed(GameObject go)
    {
        // A tap whose row index falls outside mFriendItems is ignored, leaving the flag and the
        // count unchanged.
        int index = FindListIndexOf(go);
        if (index < 0 || index >= mFriendItems.Count)
        {
            return;
        }
        // The item's flag is flipped before the button lookup, so it still changes when no
        // UIImageButton is found under go.
        mFriendItems[index].IsSend = !mFriendItems[index].IsSend;
        UIImageButton button = go.GetComponentInChildren<UIImageButton>();
        if (button == null)
        {
            return;
        }

        SetCheckBox(button, mFriendItems[index].IsSend);
    }

    public void SetSendScroungeAllFriend(bool flag)
    {
        foreach (FriendItem friend in mFriendItems)
        {
            friend.IsSend = flag;
        }

        // Collects every UIImageButton under this object, which includes each row's toggle button.
        UIImageButton[] buttons = GetComponentsInChildren<UIImageButton>();
        for (int i = 0; i<buttons.Length; i++)
        {
            if (buttons[i] == null)
            {
                continue;
            }
            SetCheckBox(buttons[i], flag);
        }

        // SetCheckBox moved mCheckNum once per button above, so here the count is set to exactly
        // mMaxNum or 0. With 10 rows all turned on, it becomes 10.
        if (flag)
        {
            mCheckNum = mMaxNum;
        }
        else
        {
            mCheckNum = 0;
        }
        mSetSendButtonEnable(mCheckNum);
    }

    /// <summary>
    /// Swaps the button between the on and off sprites, moves mCheckNum by one and reports the new
    /// value; turning on three rows from zero reports 1, 2 and then 3.
    /// </summary>
    private void SetCheckBox(UIImageButton button, bool flag)
    {
        if (flag == true)
        {
            Util.SetImageButtonGpathic(button, "299", "299", "299");
            mCheckNum++;
        }
        else
        {
            Util.SetImageButtonGpathic(button, "300", "300", "300");
            mCheckNum--;
        }

        mSetSendButtonEnable(mCheckNum);
    }

    public int GetCheckNum()
    {
        return mCheckNum;
    }

    /// <summary>
    /// Called with the toggled-row count after every single or bulk change.
    /// </summary>
    public delegate void SetSendButtonEnable(int checkNum);
    public void SetSendButtonEnableCallback(SetSendButtonEnable callback)
    {
        mSetSendButtonEnable = callback;
    }

    /// <summary>
    /// Number of rows currently toggled on. SetCheckBox adjusts it by one, and the bulk setter
    /// overwrites it.
    /// </summary>
    private int mCheckNum = 0;
    private int mMaxNum = 0;
    private SetSendButtonEnable mSetSendButtonEnable;
}
