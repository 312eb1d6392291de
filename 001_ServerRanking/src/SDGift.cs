/*
 * Turns a gift or reward description (kind, item kind, item ID, quantity) into a display name, an
 * icon name and an atlas for the UI. Every GetItemName and GetItemImage overload unpacks its
 * GiftItem, E2RewardData or enum input and forwards to the int-based seven-argument GetItemName.
 * Unused outputs are discarded into temporaries. That method resolves the gift through a switch on
 * the kind, reading the player, companion data and wallpaper list from the GameMain passed to the
 * constructor. AppendQuantity adds a localized multiplier suffix to the name when a positive
 * quantity applies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SDGift
{
	/// <summary>
	/// Read during name lookup for the player's max life count, companion entries and wallpaper
	/// list; it is set only in the constructor.
	/// </summary>
	private GameMain _gameMain;

	public SDGift(GameMain gameMain)
	{
		_gameMain = gameMain;
	}

	/// <summary>
	/// パートナーかどうか取得
	/// </summary>
	/// <returns>
	/// true : パートナー	falseその他
	/// </returns>
	public bool IsPartner(GiftItem giftItem)
	{
		return IsPartner(giftItem.Kind, giftItem.ItemKind);
	}

	/// <summary>
	/// パートナーかどうか取得
	/// </summary>
	/// <returns>
	/// true : パートナー	falseその他
	/// </returns>
	public bool IsPartner(int Kind, int ItemKind)
	{
		//パートナーのみ
		if (Kind == 5 && ItemKind == 2)
			return true;
		// Any other pair, including Kind 5 with a different ItemKind, is not a partner.
		return false;
	}

	/// <summary>
	/// アイテム名取得
	/// </summary>
	public void GetItemName(E2RewardData reward, out string itemName, out string iconName, out Res.IMAGE atlasName)
	{
		GetItemName(reward.GiftSendType, reward.ItemType, reward.ItemId, reward.ItemNum, out itemName, out iconName, out atlasName);
	}
	/// <summary>
	/// アイテム名取得
	/// </summary>
	public void GetItemName(E2RewardData reward, out string itemName)
	{
		string tempIcon; Res.IMAGE tempAtlas;
		// Icon and atlas results are computed but thrown away here.
		GetItemName(reward.GiftSendType, reward.ItemType, reward.ItemId, reward.ItemNum, out itemName, out tempIcon, out tempAtlas);
	}
	/// <summary>
	/// アイテム名取得
	/// </summary>
	public void GetItemName(E2RewardData reward, out string iconName, out Res.IMAGE atlasName)
	{
		string tempName; 
		GetItemName(reward.GiftSendType, reward.ItemType, reward.ItemId, reward.ItemNum, out tempName, out iconName, out atlasName);
	}

	/// <summary>
	/// アイテム名取得
	/// </summary>
	public void GetItemName(GiftKind Kind, int ItemKind, int ItemID, int Quantity, out string itemName, out string iconName, out Res.IMAGE atlasName)
	{
		// Casting the enum to int sends typed and untyped callers through the same switch.
		GetItemName((int)Kind, ItemKind, ItemID, Quantity, out itemName, out iconName, out atlasName);
	}

	/// <summary>
	/// アイテム名取得
	/// </summary>
	public void GetItemName(GiftItem giftItem, out string itemName, out string iconName)
	{
		GetItemName(giftItem.Kind, giftItem.ItemKind, giftItem.ItemID, giftItem.Quantity, out itemName, out iconName);
	}
	/// <summary>
	/// アイテム名取得
	/// </summary>
	public void GetItemName(GiftItem giftItem, out string itemName, out string iconName, out Res.IMAGE atlasName)
	{
		GetItemName(giftItem.Kind, giftItem.ItemKind, giftItem.ItemID, giftItem.Quantity, out itemName, out iconName, out atlasName);
	}

	/// <summary>
	/// アイテム名取得
	/// </summary>
	public void GetItemName(int Kind, int ItemKind, int ItemID, int Quantity, out string itemName, out string iconName)
	{
		Res.IMAGE tempAtlas;
		GetItemName(Kind, ItemKind, ItemID, Quantity, out itemName, out iconName, out tempAtlas);
	}

	/// <summary>
	/// アイテム名取得
	/// </summary>
	public void GetItemName_NoQuantity(int Kind, int ItemKind, int ItemID, out string itemName)
	{
		string iconname; Res.IMAGE atlasname;
		// Quantity 0 means AppendQuantity adds no suffix; for ItemKind 6 the text then shows the
		// current max life unchanged.
		GetItemName(Kind, ItemKind, ItemID, 0, out itemName, out iconname, out atlasname);
	}

	/// <summary>
	/// アイテム画像取得
	/// </summary>
	public void GetItemImage(int Kind, int ItemKind, int ItemID, out string iconName, out Res.IMAGE atlasName)
	{
		string tempName;
		GetItemName(Kind, ItemKind, ItemID, 0, out tempName, out iconName, out atlasName);
	}

	/// <summary>
	/// アイテム画像取得
	/// </summary>
	public void GetItemImage(GiftItem giftItem, out string iconName, out Res.IMAGE atlasName)
	{
		string tempName;
		// The kind passed here is giftItem.GiftKind cast to int, and quantity is fixed at 0 since
		// only the image outputs are kept.
		GetItemName((int)giftItem.GiftKind, giftItem.ItemKind, giftItem.ItemID, 0, out tempName, out iconName, out atlasName);
	}

	/// <summary>
	/// アイテム名取得
	/// </summary>
	public void GetItemName(int Kind, int ItemKind, int ItemID, int Quantity, out string itemName, out string iconName, out Res.IMAGE atlasName)
	{
		// These defaults are what callers get when no case matches: empty name, icon "0" and the
		// HUD atlas.
		string name = string.Empty;
		string icon = "0";

		atlasName = Res.IMAGE.HUD;

		switch ((GiftKind)Kind)
		{
		case GiftKind.MC:
			icon = "222";
			name = Localization.Get ("Gift_ItemNameSD");
			AppendQuantity (Quantity, ref name);
			break;
		case GiftKind.ITEM:
			if (ItemKind == 1 )
			{
				icon = "147";
				name = Localization.Get ("Gift_ItemNameHeart");
				AppendQuantity (Quantity, ref name);
			}
			else if (ItemKind == 2 )
			{
				// An ItemID outside 0–11 leaves the name empty, so the AppendQuantity call after
				// the chain adds nothing.
				if ( ItemID == 0 )
				{
					icon = "40";
					name = Localization.Get ("Booster0_Name");
				}
				else if ( ItemID == 1 )
				{
					icon = "36";
					name = Localization.Get ("Booster1_Name");
				}
				else if ( ItemID == 2 )
				{
					icon = "38";
					name = Localization.Get ("Booster2_Name");
				}
				else if ( ItemID == 3 )
				{
					icon = "139";
					name = Localization.Get ("Booster3_Name");
				}
				else if ( ItemID == 4 )
				{
					icon = "140";
					name = Localization.Get ("Booster4_Name");
				}
				else if ( ItemID == 5 )
				{
					icon = "141";
					name = Localization.Get ("Booster5_Name");
				}
				else if ( ItemID == 6 )
				{
					icon = "353";
					name = Localization.Get ("Booster6_Name");
				}
				else if ( ItemID == 7 )
				{
					icon = "370";
					name = Localization.Get ("Booster7_Name");
				}
				else if ( ItemID == 8 )
				{
					icon = "445";
					name = Localization.Get ("Booster8_Name");
				}
				else if ( ItemID == 9 )
				{
					icon = "446";
					name = Localization.Get ("Booster9_Name");
				}
				else if ( ItemID == 10 )
				{
					icon = "447";
					name = Localization.Get ("Booster10_Name");
				}
                else if (ItemID == 11)
                {
                    icon = "472";
                    name = Localization.Get("Booster11_Name");
                }
				AppendQuantity (Quantity, ref name);
			}
			else if (ItemKind == 4)
			{
				//特別な処理なし
			}
			else if (ItemKind == 5)
			{
				// ItemID is compared against Def.OTHERITEM_KIND values; only the skip ticket moves
				// to the ANIMATIONHUD atlas.
				switch(ItemID)
				{
				case (int)Def.OTHERITEM_KIND.ROADBLOCKTICKET:
					icon = "317";
					name = Localization.Get ("Gift_RoadBlockTicket");
					AppendQuantity (Quantity, ref name);
					break;
				case (int)Def.OTHERITEM_KIND.SKIPTICKET:
					icon = "199";
					name = Localization.Get ("Gift_SkipTicket");
					atlasName = Res.IMAGE.ANIMATIONHUD;
					AppendQuantity (Quantity, ref name);
					break;
                case (int)Def.OTHERITEM_KIND.COMICTICKET:
                    icon = "473";
                    name = Localization.Get("Gift_ComicTicket");
                    AppendQuantity(Quantity, ref name);
                    break;
                default:
					break;
				}
			}
			else if (ItemKind == 6)
			{
				icon = "148";
				// The name shows the max life after the gift, e.g. MaxNormalLifeCount 5 and
				// Quantity 2 pass 7 to the localized text.
				name = Util.MakeLText ("Gift_ItemNameMaxHeartUp", _gameMain.mPlayer.MaxNormalLifeCount + Quantity);
			}
            else if(ItemKind == 7)
            {
                icon = "408";
                name = Util.MakeLText("Gift_ItemNameInfiniteHeart",Quantity);
            }
			break;
		case GiftKind.ACCESSORIES:
			if( ItemKind == 2 )
			{
				// ItemID indexes mCompanionData directly, and the atlas is chosen per companion
				// through Res.GetCompanionAtrasType.
				icon = _gameMain.mCompanionData[ItemID].iconName;
				name = _gameMain.mCompanionData[ItemID].name;
				atlasName = Res.GetCompanionAtrasType(ItemID);
			}
			else if( ItemKind == 4 )
			{
				// The Count check keeps unmatched IDs on the defaults; if several wallpapers share
				// the ID, the first one is used.
				IEnumerable<Wallpaper> wallpapers = _gameMain.WallpaperDatas.Where(t => t.ID == ItemID);
				if(wallpapers.Count() > 0)
				{
					Wallpaper matchedWallpaper = wallpapers.FirstOrDefault();
					// Concatenating with an empty string converts the numeric IconNo into the icon
					// name string.
					icon = string.Empty + matchedWallpaper.IconNo;
					name = matchedWallpaper.DispName;
					atlasName = Res.WALLPAPER_IMAGE(matchedWallpaper.ID);
				}				
			}
			else if( ItemKind == 5 )
			{
				atlasName = Res.IMAGE.EVENT;
				icon = "67";			
				name = Localization.Get("Gift_SpecialCimic");
				AppendQuantity(Quantity,ref name);		
			}
			break;
		case GiftKind.STAGE_OPEN:
			//特別な処理なし
			break;
		case GiftKind.USER_SUPPORT:
			if(ItemKind == 1)
			{
				// Only the name is set, so the icon stays "0" on the HUD atlas.
				name = Localization.Get("Gift_CheaterTimeReset");
			}
			break;
		case GiftKind.ACHIEVEMENT:
			if(ItemKind == 1)
			{
				if(ItemID == 0)
				{
					name = Localization.Get("Gift_TrialNormalAchievement");
				}
				else if(ItemID == 1)
				{
					name = Localization.Get("Gift_TrialHardAchievement");
				}
				// For an ItemID other than 0 or 1 the name is still empty, so no suffix is added.
				AppendQuantity(Quantity,ref name);
			}
			break;
		case GiftKind.MEDAL:
			icon = "75";
			name = Localization.Get ("Gift_Medal");
			AppendQuantity(Quantity,ref name);
			atlasName = Res.IMAGE.ANIMATIONHUD;
			break;
		case GiftKind.CCCOOKIE:
			atlasName = Res.IMAGE.EVENT;
			icon = "66";
			name = Localization.Get ("Gift_CCC");
			AppendQuantity(Quantity,ref name);
			break;
		case GiftKind.MESSAGECARD:
			atlasName = Res.IMAGE.MAPHUD;
			icon = "77";
			name = Localization.Get("Gift_GiftCard");
			AppendQuantity(Quantity,ref name);
			break;
		}
		
		// Both out values are assigned once, after the switch, so every path returns whatever the
		// matching case left behind.
		iconName = icon;
		itemName = name;
	}

	private void AppendQuantity(int quantity , ref string _str)
	{
		// An empty or null name stays empty rather than becoming a bare multiplier suffix.
		if( string.IsNullOrEmpty(_str) ) return;
		
		if(quantity > 0)
		{
			// With name "Heart" and quantity 3 the result is "Heart", a space, the Purchase_mul
			// text, a space, then "3"; zero or negative quantities add nothing.
			_str += " " + Localization.Get("Purchase_mul") + " " + quantity;
		}
	}
};
