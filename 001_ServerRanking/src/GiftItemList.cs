/*
 * Builds a scrolling list of gift rows and friend rows as a ListBase component, and reads its row
 * data from the items list. Make creates the component on a parent object and stores the position,
 * height, depth and the object that receives button messages; MakeAddItem appends rows to a
 * caller's list. On the first Update it destroys any earlier window, creates a new parent object,
 * builds the list under it and fills it, and CreateItem builds the widgets of one row from its
 * gift or friend. The next frame adjusts scrolling. FindListItem maps a pressed button back to its
 * row, and RemoveListItem drops a row and sets the state back so the whole build runs again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One row of the list. It is a received gift when gift is set, a friend to send to when friend is
/// set, and a blank row when neither is. When expired is set, the row also shows a remaining-days
/// label.
/// </summary>
public class GiftListItem : ListItem, IComparable
{
    // 以下選択されたかどうか、送信時に使用するかもしれない
    public bool selected = false;

    // ギフトの場合はこれ以下が有効になる
    public GiftItem gift = null;

    // フレンドの場合はこれ以下が有効になる
    public MyFriend friend = null;

    // 送信の種類
    public int sendkind;

    // 期限
    public DateTime? expired = null;
    #region IComparable
    /// <summary>
    /// The non-generic form uses an as cast, so an argument that is not a GiftListItem becomes null
    /// and the result is int.MinValue.
    /// </summary>
    int IComparable.CompareTo(object _obj)
    {
        return CompareTo(_obj as GiftListItem);
    }

    // ソート処理、送信日時で降順、送信日時が同じであればListPriorityで昇順
    public int CompareTo(GiftListItem _obj)
    {
        // Any exception thrown while comparing is swallowed, and the method falls through to
        // int.MinValue.
        try
        {
            if (_obj == null)
            {
                // A negative result places this row before a null one.
                return int.MinValue;
            }
            else if (this.gift != null && _obj.gift != null)
            {
                // Negating the difference sorts newer gifts first: this at 200 and other at 100
                // give -100, so this row comes first.
                int diff = -(this.gift.CreateTimeEpoch - _obj.gift.CreateTimeEpoch);
                if (diff != 0)
                {
                    return diff;
                }
                // Equal creation times fall back to ListPriority in ascending order: priorities 2
                // and 5 give -3, so the priority-2 row comes first.
                return this.gift.ListPriority - _obj.gift.ListPriority;
            }
            else if (this.friend != null && _obj.friend != null)
            {
                // Friends sort by UpdateTimeEpoch with the newest first, and there is no
                // tie-break, so equal times give 0.
                return -(this.friend.UpdateTimeEpoch - _obj.friend.UpdateTimeEpoch);
            }
        }
        catch
        {
        }
        // A gift compared with a friend, or a comparison involving a blank row, ends here and
        // reports this row as smaller.
        return int.MinValue;
    }
    #endregion
}


/// <summary>
/// List component that draws GiftListItem rows inside a window of LIST_WIDTH by listHeight, centred
/// on (posX, posY).
/// </summary>
public class GiftItemList : ListBase<GiftListItem>
{
    /// <summary>
    /// Cached in Awake and read by CreateItem for message card data, the friend table, player life
    /// counts and companion names.
    /// </summary>
    GameMain mGame;

    /// <summary>
    /// Make stores the caller's list itself rather than a copy, so RemoveListItem and ClearListItem
    /// change the caller's list too.
    /// </summary>
    public List<GiftListItem> items = new List<GiftListItem>(); // こいつを設定する

    /// <summary>
    /// Receives the OnReceiveGiftPushed and OnSendGiftPushed messages from each row's buttons.
    /// </summary>
    public GameObject messageTagetGO;

    /// <summary>
    /// Centre of the window in the parent's local space, used both for the window position and for
    /// mWindowRect.
    /// </summary>
    float posX;
    float posY;
    /// <summary>
    /// Height of the list area, used for mWindowRect and for both scrollbar sprites.
    /// </summary>
    float listHeight;
    protected const float LIST_WIDTH = 520.0f;
    /// <summary>
    /// Default height passed on by the six-argument Make.
    /// </summary>
    public const float LIST_HEIGHT = 590.0f;
    /// <summary>
    /// An alternative height that callers can pass to the seven-argument Make.
    /// </summary>
    public const float LIST_HEIGHT_WITH_FOOTER = 510.0f;

    /// <summary>
    /// Becomes true when the first build finishes; Reconstruct does not clear it.
    /// </summary>
    public bool initilized = false;

    /// <summary>
    /// Build state read by Update: 0 means a build is pending, 1 &lt;&lt; 12 means the scroll
    /// adjustment is pending, and 2 &lt;&lt; 12 means idle.
    /// </summary>
    int gamestate = 0;
    /// <summary>
    /// Parent object created by CreateWindow that holds all of the list's contents; ResetContents
    /// destroys it before each rebuild.
    /// </summary>
    public GameObject mTween = null;

    // コンストラクタ
    public static new GiftItemList Make(GameObject _parent, GameObject _messageTagetGO, List<GiftListItem> _items, float _posX, float _posY, int _baseDepth)
    {
        // Uses the default height LIST_HEIGHT.
        return Make(_parent, _messageTagetGO, _items, _posX, _posY, _baseDepth, LIST_HEIGHT);
    }

    public static GiftItemList Make(GameObject _parent, GameObject _messageTagetGO, List<GiftListItem> _items, float _posX, float _posY, int _baseDepth, float _listHeight)
    {
        // Nothing is built here. The fields set below are read on the first Update, so they are
        // all in place before construction starts.
        GameObject go = Util.CreateGameObject("GiftItemList", _parent);
        GiftItemList itemList = go.AddComponent<GiftItemList>();
        itemList.items = _items;
        itemList.posX = _posX;
        itemList.posY = _posY;
        // Base depth for every widget; rows draw at offsets of 1 to 3 above it.
        itemList.mBaseDepth = _baseDepth;
        itemList.messageTagetGO = _messageTagetGO;
        itemList.listHeight = _listHeight;

        return itemList;
    }

    // ギフトリストにギフトかフレンドを加えていく static
    public static void MakeAddItem(List<GiftListItem> _tgList, GiftItem _gift, MyFriend _friend)
    {
        // Adds a row with no expiry date.
        MakeAddItem(_tgList, _gift, _friend, null);
    }

    /// <summary>
    /// When both gift and friend are set, CreateItem treats the row as a gift, because it checks
    /// gift first. When both are null, the row is drawn blank.
    /// </summary>
    public static void MakeAddItem(List<GiftListItem> _tgList, GiftItem _gift, MyFriend _friend, DateTime? expired)
    {
        GiftListItem item = new GiftListItem();
        item.gift = _gift;    // not null if having a gift
        item.friend = _friend;    // not null if your friend
        item.expired = expired;     //  not null if expiredate
        // The row is appended at the end without sorting.
        _tgList.Add(item);
    }
    public override void Awake()
    {
        // mGame is set before base.Awake runs.
        mGame = GameMain.Instance;
        base.Awake();
    }

    // Use this for initialization
    public override void Start()
    {
        base.Start();
    }

    protected override int GetScrollingDeltaY() { return 1; }

    /// <summary>
    /// Each row cell is 168 units tall; the row background is 165 tall, so it fits inside.
    /// </summary>
    protected override int GetCellHeight() { return 168; }


    public override void OnDestroy()
    {
    }

    protected void CreateWindow(GameObject parent, string name)
    {
        GameObject window = Util.CreateGameObject("ListParentObject", parent);
        window.transform.localPosition = new Vector3(posX, posY, 0.0f);
        // mWindowRect is centred on (posX, posY). With posX and posY at 0 and the default height,
        // it spans x from -260 to 260 and y from -295 to 295.
        mTween = window;

        // window rectangle
        mWindowRect = new Rect(posX - LIST_WIDTH * 0.5f, posY - listHeight * 0.5f, LIST_WIDTH, listHeight);
    }

    protected override void CreateContents(GameObject parent, string name)
    {
        JALTAROLog.V("Window Rect:" + mWindowRect + " Center: " + mWindowRect.center);

        // The list is created inside the parent that CreateWindow made.
        CreateList(parent, "List");
    }

    protected override void CreateScrollBar(GameObject parent, string name)
    {
        // Two sliced sprites 14 wide, sized to listHeight and placed at x 253, just inside the
        // right edge at 260; the foreground draws one depth above the background.
        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
        UISprite fore = Util.CreateSprite("scf", parent, atlas);
        Util.SetSpriteInfo(fore, "173", mBaseDepth + 3, new Vector3(253F, 0F), Vector3.one, false);
        fore.type = UIBasicSprite.Type.Sliced;
        fore.width = 14;
        fore.height = (int)listHeight;

        UISprite back = Util.CreateSprite("scf", parent, atlas);
        Util.SetSpriteInfo(back, "174", mBaseDepth + 2, new Vector3(253F, 0F), Vector3.one, false);
        back.type = UIBasicSprite.Type.Sliced;
        back.width = 14;
        back.height = (int)listHeight;

        // The scrollbar uses the two sprites as foreground and background and fills from top to
        // bottom.
        GameObject go = Util.CreateGameObject("Scroll", parent);
        mScroll = go.AddComponent<UIScrollBar>();
        mScroll.fillDirection = UIProgressBar.FillDirection.TopToBottom;
        mScroll.foregroundWidget = fore;
        mScroll.backgroundWidget = back;
    }

    /// <summary>
    /// Builds the widgets of one row under itemGO. The sender line, icon, gift name, picture,
    /// remaining days and button are chosen from the row's gift or friend.
    /// </summary>
    protected override void CreateItem(GameObject itemGO, int index, GiftListItem item, GiftListItem lastItem)
    {
        // 個々のアイテムの作成
        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
        JALTAROImage atlasl = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
        JALTAROImage atlasMap = SDGraphics.LoadImage(Res.IMAGE.MAPHUD);
        JALTAROImage atlasLocMap = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEMAPHUD);
        UIFont font = SDGraphics.LoadFont();
        UISprite backSpr = null;
        UILabel uil;
        string str;

        // The cell size is used only to size the blank row's background.
        float width = mList.cellWidth;
        float height = mList.cellHeight;
        // いろいろ設定
        MessageCardData messageDat = null;
        // Card data is looked up only for message cards; the other kinds leave messageDat null.
        if (item.gift != null && item.gift.GiftKind == GiftKind.MESSAGECARD)
        {
            // A missing card entry leaves messageDat null; later MESSAGECARD paths check it
            // before reading messageDat.
            messageDat = mGame.GetMessageCardData(item.gift.ItemID);
        }
        // A row with neither gift nor friend gets only a background the size of the cell.
        if (item.gift == null && item.friend == null)
        {
            backSpr = Util.CreateSprite("BlankBack", itemGO, atlas);
            Util.SetSpriteInfo(backSpr, "0", mBaseDepth + 1, new Vector3(0, 0, 0), Vector3.one, false);
            backSpr.width = (int)width;
            backSpr.height = (int)height;
        }
        else
        {
            // iconKey is reused in turn for the sender icon, the gift picture and the friend's
            // heart icon.
            string iconKey = "148";
            string giftName = string.Empty;

            // A message card with data gets its board from the map atlas. Every other row uses the
            // HUD atlas, with the same 500 by 165 size and offset.
            if (messageDat != null)
            {
                backSpr = Util.CreateSprite("GiftBoard", itemGO, atlasMap);
                Util.SetSpriteInfo(backSpr, "74", mBaseDepth + 1, new Vector3(-10, 0, 0), Vector3.one, false);
                backSpr.type = UIBasicSprite.Type.Sliced;
                backSpr.SetDimensions(500, 165);
            }
            else
            {
                backSpr = Util.CreateSprite("GiftBoard", itemGO, atlas);
                Util.SetSpriteInfo(backSpr, "149", mBaseDepth + 1, new Vector3(-10, 0, 0), Vector3.one, false);
                backSpr.type = UIBasicSprite.Type.Sliced;
                backSpr.SetDimensions(500, 165);
            }



            if (item.gift != null)
            {
                // ギフトだったら送ってきた人の名前
                str = item.gift.FromName;

                // do not need to add prefix if sender is my friend
                if (item.gift.GiftSource == GiftSource.FREND)
                {
                    // When GameMain.EN is false, the localized suffix follows the sender name.
                    // Otherwise the localized text comes first, then a space, then the name.
                    if (GameMain.EN == false)
                    {
                        str = str + Localization.Get("Gift_From");
                    }
                    else
                    {
                        str = Localization.Get("Gift_From") + " " + str;
                    }
                }
                // A message card that has data gets no sender label.
                if (messageDat == null)
                {
                    uil = Util.CreateLabel("FromName", itemGO, font);
                    Util.SetLabelInfo(uil, str, mBaseDepth + 2, new Vector3(-10, 54, 0), 24, 0, 0, UIWidget.Pivot.Center);
                    uil.color = Def.DEFAULT_MESSAGE_COLOR;
                    uil.overflowMethod = UILabel.Overflow.ShrinkContent;
                    uil.SetDimensions(480, 24);
                }

                MyFriend fri;
                bool bTexture = false;
                // Default sender icon key. A card icon, the friend's gender or the gift source
                // replaces it below.
                iconKey = "200";
                JALTAROImage icolAtlas = atlas;
                if (item.gift.GiftKind == GiftKind.MESSAGECARD && messageDat != null)
                {
                    // The card's Icon value becomes the sprite key through string concatenation
                    // and is read from the map atlas.
                    iconKey = string.Empty + messageDat.Icon;
                    icolAtlas = atlasMap;
                }
                else
                {
                    if (item.gift.GiftSource == GiftSource.FREND)
                    {
                        // Only senders found in the saved friend table get a picture or a gender
                        // icon; any other sender keeps the default key.
                        if (mGame.mOptions.Friends.TryGetValue(item.gift.FromID, out fri))
                        {
                            // facebookアイコンがあるかないか
                            if (fri.Icon != null)
                            {
                                // The friend's picture is shown as a texture, and bTexture stops
                                // the sprite icon from also being created below.
                                UITexture spr = Util.CreateGameObject("Icon", itemGO).AddComponent<UITexture>();
                                spr.depth = mBaseDepth + 1;
                                spr.transform.localPosition = new Vector3(-198, -18, 0);
                                spr.mainTexture = fri.Icon;
                                bTexture = true;
                            }
                            else if (string.Compare("male", fri.Gender, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                // Gender is compared without regard to case; any other value keeps
                                // the default key.
                                iconKey = "175";
                            }
                            else if (string.Compare("female", fri.Gender, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                iconKey = "199";
                            }
                        }
                    }
                    else if (item.gift.GiftSource == GiftSource.SUPPORT)
                    {
                        // Support gifts and campaign gifts share the same icon key.
                        iconKey = "223";
                    }
                    else if (item.gift.GiftSource == GiftSource.CAMPAIGN)
                    {
                        iconKey = "223";
                    }
                    else if (item.gift.GiftSource == GiftSource.LOCAL)
                    {
                        // 運営からのプレゼント
                        iconKey = "231";
                    }
                    else if (item.gift.GiftSource == GiftSource.RANKREWARD)
                    {
                        iconKey = "468";
                    }
                }
                // The sprite icon is created only when no texture was placed.
                if (!bTexture)
                {
                    backSpr = Util.CreateSprite("Icon", itemGO, icolAtlas);
                    Util.SetSpriteInfo(backSpr, iconKey, mBaseDepth + 2, new Vector3(-198, -18, 0), Vector3.one, false);
                }

                // Defaults for the gift picture's atlas, the receive button's sprite key and the
                // button's atlas. Some gift kinds below override them.
                JALTAROImage pictAtlas = atlas;
                string key = "29";
                JALTAROImage loccAtlas = atlasl;
                // Default picture key. Any kind or ID not matched below keeps this key and leaves
                // giftName empty.
                iconKey = "148";
                switch (item.gift.GiftKind)
                {
                    case GiftKind.MC:
                        {
                            iconKey = "222";
                            string name = Localization.Get("Gift_ItemNameSD");
                            if (GameMain.EN)
                            {
                                // In English, the name is passed with the quantity to CheckPlural.
                                StringUtils.CheckPlural(item.gift.Quantity, ref name);
                            }
                            // Name, the localized multiplier text and the quantity, joined by
                            // spaces. A quantity of 3 gives name + " " + multiplier + " 3".
                            giftName = name + " " + Localization.Get("Purchase_mul") + " " + item.gift.Quantity;
                        }
                        break;
                    case GiftKind.ITEM:
                        if (item.gift.ItemKind == (int)Def.ITEM_CATEGORY.LIFE)
                        {
                            iconKey = "147";
                            string name = Localization.Get("Gift_ItemNameHeart");
                            if (GameMain.EN)
                            {
                                StringUtils.CheckPlural(item.gift.Quantity, ref name);
                            }
                            giftName = name + " " + Localization.Get("Purchase_mul") + " " + item.gift.Quantity;
                        }
                        else if (item.gift.ItemKind == (int)Def.ITEM_CATEGORY.BOOSTER)
                        {
                            // Each booster ID picks its own localized name. Boosters keep the
                            // default picture key, and an ID not listed leaves giftName empty.
                            if (item.gift.ItemID == (int)Def.BOOSTER_KIND.WAVE)
                            {
                                giftName = Localization.Get("Booster0_Name") + " " + Localization.Get("Purchase_mul") + " " + item.gift.Quantity;
                            }
                            else if (item.gift.ItemID == (int)Def.BOOSTER_KIND.BOMB)
                            {
                                giftName = Localization.Get("Booster1_Name") + " " + Localization.Get("Purchase_mul") + " " + item.gift.Quantity;
                            }
                            else if (item.gift.ItemID == (int)Def.BOOSTER_KIND.RAINBOW)
                            {
                                giftName = Localization.Get("Booster2_Name") + " " + Localization.Get("Purchase_mul") + " " + item.gift.Quantity;
                            }
                            else if (item.gift.ItemID == (int)Def.BOOSTER_KIND.SELECT_ONE)
                            {
                                giftName = Localization.Get("Booster3_Name") + " " + Localization.Get("Purchase_mul") + " " + item.gift.Quantity;
                            }
                            else if (item.gift.ItemID == (int)Def.BOOSTER_KIND.RANDOM_THREE)
                            {
                                giftName = Localization.Get("Booster4_Name") + " " + Localization.Get("Purchase_mul") + " " + item.gift.Quantity;
                            }
                            else if (item.gift.ItemID == (int)Def.BOOSTER_KIND.SELECT_LINE)
                            {
                                giftName = Localization.Get("Booster5_Name") + " " + Localization.Get("Purchase_mul") + " " + item.gift.Quantity;
                            }
                            else if (item.gift.ItemID == (int)Def.BOOSTER_KIND.ADD_MOVES)
                            {
                                giftName = Localization.Get("Booster6_Name") + " " + Localization.Get("Purchase_mul") + " " + item.gift.Quantity;
                            }
                            else if (item.gift.ItemID == (int)Def.BOOSTER_KIND.FORCE_SWAP)
                            {
                                giftName = Localization.Get("Booster7_Name") + " " + Localization.Get("Purchase_mul") + " " + item.gift.Quantity;
                            }
                            else if (item.gift.ItemID == (int)Def.BOOSTER_KIND.MP_POINTUP2)
                            {
                                giftName = Localization.Get("Booster8_Name") + " " + Localization.Get("Purchase_mul") + " " + item.gift.Quantity;
                            }
                            else if (item.gift.ItemID == (int)Def.BOOSTER_KIND.MP_POINTUP3)
                            {
                                giftName = Localization.Get("Booster9_Name") + " " + Localization.Get("Purchase_mul") + " " + item.gift.Quantity;
                            }
                            else if (item.gift.ItemID == (int)Def.BOOSTER_KIND.MP_POINTUP5)
                            {
                                giftName = Localization.Get("Booster10_Name") + " " + Localization.Get("Purchase_mul") + " " + item.gift.Quantity;
                            }
                            else if (item.gift.ItemID == (int)Def.BOOSTER_KIND.COLOR_CRUSH)
                            {
                                giftName = Localization.Get("Booster11_Name") + " " + Localization.Get("Purchase_mul") + " " + item.gift.Quantity;
                            }
                            else if (item.gift.ItemID == (int)Def.BOOSTER_KIND.EV6_REQUESTUP)
                            {
                                giftName = Localization.Get("Gift_RequestUpBooster") + " " + Localization.Get("Purchase_mul") + " " + item.gift.Quantity;
                            }
                        }
                        else if (item.gift.ItemKind == (int)Def.ITEM_CATEGORY.RESCUE)
                        {
                            // Rescue gifts build their text from the item ID and also switch the
                            // receive button's sprite key to "30".
                            giftName = Util.MakeLText("Gift_Rescue", item.gift.ItemID);
                            key = "30";
                        }
                        else if (item.gift.ItemKind == (int)Def.ITEM_CATEGORY.BOOSTGIFT)
                        {
                            // do NOT use
                        }
                        else if (item.gift.ItemKind == (int)Def.ITEM_CATEGORY.OTHER_ITEM)
                        {
                            switch ((Def.OTHERITEM_KIND)item.gift.ItemID)
                            {
                                case Def.OTHERITEM_KIND.ROADBLOCKTICKET:
                                    iconKey = "317";
                                    string name = Localization.Get("Gift_RoadBlockTicket");
                                    if (GameMain.EN)
                                    {
                                        StringUtils.CheckPlural(item.gift.Quantity, ref name);
                                    }
                                    giftName = name + " " + Localization.Get("Purchase_mul") + " " + item.gift.Quantity;
                                    break;
                                case Def.OTHERITEM_KIND.SKIPTICKET:
                                    iconKey = "200";
                                    giftName = Localization.Get("Gift_SkipTicket") + " " + Localization.Get("Purchase_mul") + " " + item.gift.Quantity;
                                    // The skip ticket's picture comes from the animation atlas
                                    // instead of the HUD atlas.
                                    pictAtlas = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
                                    break;
                                case Def.OTHERITEM_KIND.COMICTICKET:
                                    iconKey = "473";
                                    string name2 = Localization.Get("Gift_ComicTicket");
                                    if (GameMain.EN)
                                    {
                                        StringUtils.CheckPlural(item.gift.Quantity, ref name2);
                                    }
                                    giftName = name2 + " " + Localization.Get("Purchase_mul") + " " + item.gift.Quantity;
                                    break;
                            }
                        }
                        else if (item.gift.ItemKind == (int)Def.ITEM_CATEGORY.MAXLIFE_UP_BIG)
                        {
                            iconKey = "148";
                            // Shows the maximum after the gift. A current maximum of 5 and a
                            // quantity of 1 pass 6 to the text.
                            giftName = Util.MakeLText("Gift_ItemNameMaxHeartUp", mGame.mPlayer.MaxNormalLifeCount + item.gift.Quantity);
                        }
                        else if (item.gift.ItemKind == (int)Def.ITEM_CATEGORY.INFINITE_LIFE)
                        {
                            iconKey = "148";
                            giftName = Util.MakeLText("Gift_ItemNameInfiniteHeart", item.gift.Quantity);
                        }
                        break;
                    case GiftKind.ACCESSORIES:
                        if (item.gift.ItemKind == (int)Def.AC_CATEGORY.COMPANION_FIRE)
                        {
                            // The companion's name is indexed in mCompanionData by ItemID.
                            giftName = mGame.mCompanionData[item.gift.ItemID].name;
                        }
                        else if (item.gift.ItemKind == (int)Def.ITEM_CATEGORY.WALLPAPER)
                        {
                            // The wallpaper's name from its table, as the gift's dialogs name it.
                            string wallpaperIcon;
                            // Only the name is used; the icon value it returns is discarded.
                            mGame.Gift.GetItemName(item.gift, out giftName, out wallpaperIcon);
                        }
                        else if (item.gift.ItemKind == (int)Def.AC_CATEGORY.GACHA_TICKET)
                        {
                            string ticketName;
                            string ticketIconKey;
                            mGame.Gift.GetItemName(item.gift, out ticketName, out ticketIconKey);
                            // An empty ticket name leaves giftName empty.
                            if (!string.IsNullOrEmpty(ticketName))
                            {
                                giftName = ticketName;
                            }
                        }
                        else if (item.gift.ItemKind == (int)Def.AC_CATEGORY.STOCK_CIMIC)
                        {
                            giftName = Localization.Get("Gift_SpecialCimic");
                        }
                        break;
                    // Stage-open gifts get no name text.
                    case GiftKind.STAGE_OPEN:
                        break;
                    case GiftKind.USER_SUPPORT:
                        if (item.gift.ItemKind == (int)Def.SUPPORT_CATEGORY.RESET_CHEATER)
                        {
                            giftName = Localization.Get("Gift_CheaterTimeReset");
                        }
                        break;
                    case GiftKind.ACHIEVEMENT:
                        if (item.gift.ItemKind == (int)Def.ACHIEVEMENT_CATEGORY.TRIAL)
                        {
                            if (item.gift.ItemID == (int)Def.ACHIEVEMENT_ITEM.TRIAL_NORMAL)
                            {
                                giftName = Localization.Get("Gift_TrialNormalAchievement") + " " + Localization.Get("Purchase_mul") + " " + item.gift.Quantity;
                            }
                            else if (item.gift.ItemID == (int)Def.ACHIEVEMENT_ITEM.TRIAL_HARD)
                            {
                                giftName = Localization.Get("Gift_TrialHardAchievement") + " " + Localization.Get("Purchase_mul") + " " + item.gift.Quantity;
                            }
                        }
                        else if (item.gift.ItemKind == (int)Def.ACHIEVEMENT_CATEGORY.PLANET)
                        {
                            giftName = Localization.Get("Gift_PlanetNormalAchievement") + " " + Localization.Get("Purchase_mul") + " " + item.gift.Quantity;
                        }
                        break;
                    case GiftKind.MEDAL:
                        giftName = Localization.Get("Gift_Medal") + " " + Localization.Get("Purchase_mul") + " " + item.gift.Quantity;
                        break;
                    case GiftKind.CCCOOKIE:
                        giftName = Localization.Get("Gift_CCC") + " " + Localization.Get("Purchase_mul") + " " + item.gift.Quantity;
                        break;
                    case GiftKind.MESSAGECARD:
                        // A message card shows its card title, or nothing when no data was found.
                        // Its receive button uses key "35" from the localized map atlas.
                        giftName = messageDat != null ? messageDat.Title : string.Empty;
                        key = "35";
                        loccAtlas = atlasLocMap;
                        break;
                }

                // Message cards get no gift picture.
                if (item.gift.GiftKind != GiftKind.MESSAGECARD)
                {
                    backSpr = Util.CreateSprite("GiftIcon", itemGO, pictAtlas);
                    Util.SetSpriteInfo(backSpr, iconKey, mBaseDepth + 3, new Vector3(-90, -40, 0), Vector3.one, false);
                }

                if (item.expired != null)
                {

                    // The days between now and the expiry decide the label. Values of 1 or less,
                    // including 0 or negative, show the today text; 3 fills the remaining-days
                    // text with 3.
                    DateTime now = DateTime.Now;
                    // 期限切れを除いた日付
                    long days = DateTimeUtil.BetweenDays0(now, (DateTime)item.expired);

                    JALTAROLog.I(string.Format("{0} Days [expired at {1}, created by {2}]", days, item.expired, item.gift.CreateTime));

                    // 残り日数 
                    if (days <= 1)
                    {
                        str = Localization.Get("Gift_RemainingToday");
                    }
                    else
                    {
                        str = Util.MakeLText("Gift_Remaining", days);
                    }
                    uil = Util.CreateLabel("GiftRemaining", itemGO, font);
                    Util.SetLabelInfo(uil, str, mBaseDepth + 2, new Vector3(16, -40, 0), 24, 0, 0, UIWidget.Pivot.Center);
                    uil.SetDimensions(150, 30);
                    uil.overflowMethod = UILabel.Overflow.ShrinkContent;
                    uil.color = Def.DEFAULT_MESSAGE_COLOR;
                }
                // アイテム名
                uil = Util.CreateLabel("GiftName", itemGO, font);
                // The name label is left-pivoted and shrinks its text to fit 360 by 48.
                Util.SetLabelInfo(uil, giftName, mBaseDepth + 2, new Vector3(-130, 16, 0), 24, 0, 0, UIWidget.Pivot.Left);
                uil.color = Def.DEFAULT_MESSAGE_COLOR;
                uil.overflowMethod = UILabel.Overflow.ShrinkContent;
                uil.SetDimensions(360, 48);

                if (item.gift.GiftKind == GiftKind.ACCESSORIES &&
                    item.gift.ItemKind == (int)Def.AC_CATEGORY.COMPANION_FIRE)
                {
                    // Companion gift names get a 26-high label instead of 48.
                    uil.SetDimensions(360, 26);
                }

                // Clicking sends OnReceiveGiftPushed to messageTagetGO; FindListItem maps the
                // pressed object back to its row.
                UIImageButton btn = Util.CreateJellyImageButton("ReceiveButton", itemGO, loccAtlas);
                Util.SetImageButtonInfo(btn, key, key, key, mBaseDepth + 2, new Vector3(164, -40, 0), Vector3.one);
                Util.AddImageButtonMessage(btn, messageTagetGO, "OnReceiveGiftPushed", UIButtonMessage.Trigger.OnClick);
            }
            else if (item.friend != null)
            {
                // Friend rows put the localized text after the name when GameMain.EN is false, and
                // before it otherwise.
                if (GameMain.EN == false)
                {
                    // フレンドだったらフレンドの名前＋「へ」
                    str = item.friend.Name + Localization.Get("Gift_To");
                }
                else
                {
                    str = Localization.Get("Gift_To") + " " + item.friend.Name;
                }
                uil = Util.CreateLabel("Name", itemGO, font);
                Util.SetLabelInfo(uil, str, mBaseDepth + 2, new Vector3(-10, 54, 0), 24, 0, 0, UIWidget.Pivot.Center);
                uil.color = Def.DEFAULT_MESSAGE_COLOR;
                uil.overflowMethod = UILabel.Overflow.ShrinkContent;
                uil.SetDimensions(480, 24);

                bool bTexture = false;
                iconKey = "200";
                // Same picture, gender or default icon choice as for a gift sender.
                if (item.friend.Icon != null)
                {
                    UITexture spr = Util.CreateGameObject("Icon", itemGO).AddComponent<UITexture>();
                    spr.depth = mBaseDepth + 1;
                    spr.transform.localPosition = new Vector3(-198, -18, 0);
                    spr.mainTexture = item.friend.Icon;
                    bTexture = true;
                }
                else if (string.Compare("male", item.friend.Gender, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    iconKey = "175";
                }
                else if (string.Compare("female", item.friend.Gender, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    iconKey = "199";
                }
                if (!bTexture)
                {
                    backSpr = Util.CreateSprite("Icon", itemGO, atlas);
                    Util.SetSpriteInfo(backSpr, iconKey, mBaseDepth + 2, new Vector3(-198, -18, 0), Vector3.one, false);
                }


                // A friend row always offers one heart, so the quantity is fixed at 1.
                iconKey = "147";
                {
                    string name = Localization.Get("Gift_ItemNameHeart");
                    if (GameMain.EN)
                    {
                        StringUtils.CheckPlural(1, ref name);
                    }
                    giftName = name + " " + Localization.Get("Purchase_mul") + " " + 1;
                }

                backSpr = Util.CreateSprite("SendIcon", itemGO, atlas);
                Util.SetSpriteInfo(backSpr, iconKey, mBaseDepth + 2, new Vector3(-20, -40, 0), Vector3.one, false);

                // アイテム名
                uil = Util.CreateLabel("GiftName", itemGO, font);
                Util.SetLabelInfo(uil, giftName, mBaseDepth + 2, new Vector3(-130, 18, 0), 24, 0, 0, UIWidget.Pivot.Left);
                uil.color = Def.DEFAULT_MESSAGE_COLOR;
                // Unlike the gift row's label, this one grows taller to fit instead of shrinking
                // its text.
                uil.overflowMethod = UILabel.Overflow.ResizeHeight;
                uil.SetDimensions(350, 24);


                // 送信除法を送る時のボタン
                UIImageButton btn = Util.CreateJellyImageButton("SendButton", itemGO, atlasl);
                // Clicking sends OnSendGiftPushed to messageTagetGO.
                Util.SetImageButtonInfo(btn, "30", "30", "30", mBaseDepth + 2, new Vector3(164, -40, 0), Vector3.one);
                Util.AddImageButtonMessage(btn, messageTagetGO, "OnSendGiftPushed", UIButtonMessage.Trigger.OnClick);
            }
        }
    }

    /// <summary>
    /// Runs the build on the first frame after creation or after Reconstruct, adjusts scrolling on
    /// the next frame, then idles.
    /// </summary>
    public override void Update()
    {
        switch (gamestate)
        {
            case 0:
                // The old window is destroyed first, so a rebuild does not stack a second set of
                // rows.
                ResetContents();
                CreateWindow(gameObject, "Window");
                // Contents are built under the window object that CreateWindow just stored in
                // mTween.
                CreateContents(mTween, "Contents");
                UpdateList();
                initilized = true;
                // The scroll adjustment runs on the following frame, not on the build frame.
                gamestate = 1 << 12;
                break;
            case 1 << 12:
                OnScrollAdjust();
                gamestate = 2 << 12;
                break;
            // Idle until Reconstruct sets the state back to 0.
            case 2 << 12:
                break;
        }
    }

    void ResetContents()
    {
        if (mTween != null && mTween.gameObject != null)
        {
            // Destroying the window removes every row widget beneath it.
            SDGraphics.SafeDestroy(mTween.gameObject);
            mTween = null;
        }
    }

    // リスト再構築要求

    public void Reconstruct()
    {
        // The rebuild happens on the next Update, not immediately.
        gamestate = 0;
    }

    // 指定位置のプレゼント受け取りボタン抽出

    public GameObject FindPartnerReciveButton()
    {
        // Counts the rows before the first companion gift and uses that count as an index into the
        // built row objects. For example, a companion gift at position 2 returns row 2's
        // ReceiveButton.
        int ns = 0;
        foreach (GiftListItem item in items)
        {
            if (item.gift.GiftKind == GiftKind.ACCESSORIES &&
                item.gift.ItemKind == (int)Def.AC_CATEGORY.COMPANION_FIRE)
            {
                break;
            }
            ++ns;
        }
        // With no companion gift, ns equals items.Count, and the method returns null when mItems
        // has no entry at that index.
        if (ns < 0 || mItems.Count <= ns)
        {
            return null;
        }
        // Looks up the child by the "ReceiveButton" name that CreateItem gave it.
        return mItems[ns].transform.FindChild("ReceiveButton").gameObject;
    }

    // 押されたらこれ呼ばれる
    public GiftListItem FindListItem(GameObject go)
    {
        // Maps the pressed object to a row index; a negative or out-of-range index returns null.
        int idx = FindListIndexOf(go);
        if (idx < 0 || items.Count <= idx)
        {
            return null;
        }
        return items[idx];
    }

    // OnUseGiftが成功した場合、これを呼び出す

    public void RemoveListItem(GiftListItem item)
    {
        // Removes the row by reference, and the list is rebuilt on the next Update.
        items.Remove(item);

        // リスト再構築要求
        Reconstruct();
    }

    public void ClearListItem()
    {
        // Clearing does not request a rebuild, so the rows already drawn stay on screen until
        // Reconstruct is called.
        items.Clear();
    }

    #region overrides

    protected override List<GiftListItem> GetListItem()
    {
        // The list reads its rows from here, so the current items list decides what gets built.
        return items;
    }

    #endregion
}

// EOF
