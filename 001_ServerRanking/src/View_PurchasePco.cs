/*
 * Builds one lobby special-sale entry: Create instantiates the prefab, places it and hands the
 * sale, option and item data to Init. Start waits for that data, prepares the atlas and widget
 * lookups, then InitDisp picks one of three price layouts (discount, gem-increase campaign or
 * plain price), fills the remaining-count and time labels, and hides every widget the chosen
 * layout does not use. Taps forward the item to the callbacks the caller supplied.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.GZip;
using SelvanoLib.Unity;

public class View_PurchasePco : UIController
{
	/// <summary>
	/// Sale record for this entry; supplies the resale flag, purchase limit and count, and end
	/// time.
	/// </summary>
	PCOSaleEntry mPcoSale;
	/// <summary>
	/// Optional campaign settings; null means no gem-increase layout and no override of the time
	/// text.
	/// </summary>
	PCODSaleOption mPcoOption;
	PItem mItem;
	/// <summary>
	/// Same product at its undiscounted price; null, or a cost not above mItem's, means no discount
	/// layout.
	/// </summary>
	PItem mOriginItem;
	/// <summary>
	/// Offset added to every child widget depth so this entry draws above its parent.
	/// </summary>
	int mDaseDepth;

	System.Action<PItem> mDidTapEvent;
	System.Action<PItem> mDidTapPreviewEvent;

	//ロビー特売に使う
	public static View_PurchasePco Create(GameObject parent, GameObject itemPrefab, PCOSaleEntry pcoSale, PCODSaleOption pcoOption, PItem item, PItem originItem, int posX, int posY, int baseDepth, System.Action<PItem> didTap, System.Action<PItem> didTapPreview)
	{
		// The prefab must carry a View_PurchasePco component, or the controller below is null and
		// Init throws.
		GameObject obj = GameObject.Instantiate(itemPrefab) as GameObject;
		// Passing false keeps the prefab's local transform, so posX/posY are taken relative to the
		// parent.
		obj.transform.SetParent(parent.transform, false);
		obj.transform.localPosition = new Vector3(posX, posY, 0.0f);
		obj.name = "(PCO)" + item.kind;

		View_PurchasePco controller = obj.GetComponent<View_PurchasePco>();
		controller.Init(pcoSale, pcoOption, item, originItem, baseDepth, didTap, didTapPreview);

		return controller;
	}

	protected override void OnDestroy()
	{
		// Drops item and callback references when the object is destroyed; DidTap and
		// DidTapPreview null-check the callbacks for this reason.
		mPcoSale = null;
		mItem = null;
		mOriginItem = null;
		mDidTapEvent = null;
		mDidTapPreviewEvent = null;
		base.OnDestroy();
	}

	public void Init(PCOSaleEntry pcoSale, PCODSaleOption pcoOption, PItem item, PItem originItem, int baseDepth, System.Action<PItem> didTap, System.Action<PItem> didTapPreview)
	{
		mPcoSale = pcoSale;
		mPcoOption = pcoOption;
		mItem = item;
		mOriginItem = originItem;
		mDaseDepth = baseDepth;
		mDidTapEvent = didTap;
		mDidTapPreviewEvent = didTapPreview;
	}

	/// <summary>
	/// Runs as a coroutine and waits frame by frame until Init has set mItem. InitDisp comes last
	/// because it reads Sprites, Labels and Buttons.
	/// </summary>
	public IEnumerator Start()
	{
		while(mItem == null)
		{
			yield return 0;
		}

		RegistAtlasToSDGraphics();
		InitSprites();
		InitLabels();
		InitButtons();
		InitDisp();
	}

	void InitDisp()
	{
		// Widgets to hide are collected here and deactivated only at the end; the set ignores
		// duplicates, and lookups keep working while the method runs.
		HashSet<GameObject> nonDisps = new HashSet<GameObject>();

		UIWidget[] Widgets = GetComponentsInChildren<UIWidget>();
		foreach(UIWidget widget in Widgets)
		{
			widget.depth += mDaseDepth;
		}
		

		string iconName = PCOIcon(mItem);
		GameObject objIcon = Sprites["Icon"].gameObject;
		GameObject objWallpaperIcon = Buttons["WallpaperIcon"].gameObject;

		//壁紙画像の場合はボタンを表示
		if( PurchaceItemInfo.IsWallPaperPcoKind(mItem.pcoKind) )
		{
			//ボタンの画像を設定
			UIImageButton bIcon = objWallpaperIcon.GetComponent<UIImageButton>();
			Util.SetImageButtonGpathic( bIcon, iconName,iconName,iconName );

			UISprite tgtSprite;

			//チュートリアルパックとギフトパックで大画像か小画像を使用するのを切り分けます
			if(mItem.pcoKind == PurchaceItemInfo.PCOKind.TutorialLimitedPack)
			{
				tgtSprite = Sprites["Preview_S"];
				nonDisps.Add(Sprites["Preview_L"].gameObject);
			}
			else
			{
				tgtSprite = Sprites["Preview_L"];
				nonDisps.Add(Sprites["Preview_S"].gameObject);
			}

			//ボタンの当たり判定作成
			BoxCollider col = objWallpaperIcon.AddComponent<BoxCollider>();
			col.center = tgtSprite.transform.localPosition;
			col.size = new Vector3(tgtSprite.width,tgtSprite.height,1);
			col.isTrigger = true;

			nonDisps.Add(objIcon);
		}
		else //壁紙以外は画像の設定
		{
			Util.SetSpriteImageName( Sprites["Icon"], iconName,Vector3.one,false );
			nonDisps.Add(objWallpaperIcon);
		}

		// Discount layout: shows the original and reduced prices and hides the normal price and
		// gem-increase groups.
		if (mOriginItem != null && mOriginItem.Cost > mItem.Cost)
		{
			Labels ["OriginCost"].text = string.Empty + PurchaseManager.instance.GetPItemPrice(mOriginItem.itemID);
			Labels ["DiscountCost"].text = string.Empty + PurchaseManager.instance.GetPItemPrice(mItem.itemID);

			iconName = GetDiscountIconName();
			// "0" from GetDiscountIconName means no matching badge, so both price-off sprites are
			// hidden.
			if (!string.IsNullOrEmpty(iconName) && (("0").CompareTo(iconName) != 0))
			{
				Util.SetSpriteImageName(Sprites ["PriceOffNum"], iconName, Vector3.one, false);
			}
			else
			{
				nonDisps.Add(Sprites["PriceOffNum"].gameObject);
				nonDisps.Add(Sprites["PriceOff"].gameObject);
			}

			nonDisps.Add (Sprites["CostBack"].gameObject);
			nonDisps.Add(Labels ["Cost"].gameObject);

			Transform transGemIncrease = transform.FindChild ("GemIncrease");
			if (transGemIncrease != null)
			{
				nonDisps.Add (transGemIncrease.gameObject);
			}
		}
		//ジェム増加キャンペーン
		else if( mPcoOption != null && mPcoOption.increasetype != PurchaceItemInfo.IncreaseType.NONE && mPcoOption.increase > 0 )
		{
			nonDisps.Add (Sprites["CostBack"].gameObject);
			nonDisps.Add(Labels["Cost"].gameObject);

			Labels ["GemIncreaseCost"].text = string.Empty + PurchaseManager.instance.GetPItemPrice(mItem.itemID);
			
			Transform transDisCamp = transform.FindChild("DiscountCampaign" );
			if (transDisCamp != null)
			{
				nonDisps.Add (transDisCamp.gameObject);
			}

			string addSpritePrefix = string.Empty;
			//NUM文字
			if( mPcoOption.increasetype == PurchaceItemInfo.IncreaseType.NUM )
			{
				Transform transAdd = transform.FindChild("GemIncrease/GemIncreasePer" );
				if (transAdd!= null)
				{
					nonDisps.Add (transAdd.gameObject);
				}

				addSpritePrefix = "GemIncreaseNum";
			}
			//PER文字
			else
			{
				Transform transAdd = transform.FindChild("GemIncrease/GemIncreaseNum" );
				if (transAdd != null)
				{
					nonDisps.Add (transAdd.gameObject);
				}

				addSpritePrefix = "GemIncreasePer";
			}

			//10の位、1の位
			int barWidth = 250;

			if( !string.IsNullOrEmpty(addSpritePrefix) )
			{
				// Splits the amount into digits; 15 gives ones 5 and tens 1, so the sprites are
				// named "38" and "34".
				int gold = mPcoOption.increase % 10;
				int tenGold = (mPcoOption.increase / 10) % 10;

				Util.SetSpriteImageName( Sprites[addSpritePrefix + "_1"],(33+gold).ToString(),Vector3.one,false );

				//10の位を使用しない時はWidget幅調整
				if( tenGold <= 0 || 9 < tenGold )
				{
					nonDisps.Add(Sprites[addSpritePrefix + "_10"].gameObject);


					//NUM方式の時
					if( mPcoOption.increasetype == PurchaceItemInfo.IncreaseType.NUM )
					{
						barWidth = 215;
					}
					//PER方式の時
					else
					{
						barWidth = 250;
					}
				}
				else
				{
					Util.SetSpriteImageName( Sprites[addSpritePrefix + "_10"],(33+tenGold).ToString(),Vector3.one,false );

					//NUM方式の時
					if( mPcoOption.increasetype == PurchaceItemInfo.IncreaseType.NUM )
					{
						barWidth = 250;
					}
					//PER方式の時
					else
					{
						barWidth = 285;
					}
				}
			}

			Sprites["GemIncreaseBar"].SetDimensions(barWidth,20);
		}
		else
		{
			Labels ["Cost"].text = string.Empty + PurchaseManager.instance.GetPItemPrice(mItem.itemID);
			
			Transform transDisCamp = transform.FindChild("DiscountCampaign" );
			if (transDisCamp != null)
			{
				nonDisps.Add (transDisCamp.gameObject);
			}

			Transform transGemIncrease = transform.FindChild("GemIncrease" );
			if (transGemIncrease != null)
			{
				nonDisps.Add (transGemIncrease.gameObject);
			}
		}

		// A resale uses its own label and board; the count left is buyNum minus buyCount, so 3 and
		// 1 show 2.
		if( mPcoSale.ReSale > 0 )
		{
			nonDisps.Add (Labels ["Remain"].gameObject);

			//再販でかつ限定販売がある場合だけ
			if( mPcoSale.buyNum > 0 )
			{
				Labels ["ResaleRemain"].text = string.Format(Localization.Get("PCO_Campaign_Remain_Resale"), (mPcoSale.buyNum - mPcoSale.buyCount));
			}
			else
			{
				Labels ["ResaleRemain"].text = string.Empty;
			}
		}
		else
		{
			nonDisps.Add (Labels ["ResaleRemain"].gameObject);
			nonDisps.Add(Sprites ["ResaleBord"].gameObject);
			
			if( mPcoSale.buyNum > 0 )
			{
				Labels ["Remain"].text = string.Format(Localization.Get("PCO_Campaign_Remain"), (mPcoSale.buyNum - mPcoSale.buyCount));
			}
		}

		//キャンペーン有効時間表示設定
		if(mPcoOption != null && mPcoOption.disableTime)
		{
			if(string.IsNullOrEmpty(mPcoOption.repraceTimeStr))
			{
				Labels ["LasyDay"].text = string.Empty;
			}
			else
			{
				Labels ["LasyDay"].text = mPcoOption.repraceTimeStr;
			}
		}
		else if( PurchaceItemInfo.IsLimitedPCOKind(mItem) )
		{
			// Formatting with an empty pattern gives an empty string; the coroutine fills the
			// label from its first frame.
			Labels ["LasyDay"].text = string.Format(string.Empty, DateTimeUtil.GetShortTime(mPcoSale.EndTime));

			StartCoroutine(UpdateRemainTime(Labels ["LasyDay"], mPcoSale.EndTime));
		}
		else
		{
			Labels ["LasyDay"].text = string.Format(Localization.Get("PCO_Campaign_Time"), DateTimeUtil.GetShortTime(mPcoSale.EndTime));
		}

		foreach(GameObject disp in nonDisps)
		{
			NGUITools.SetActive(disp, false);
		}
	}

	/// <summary>
	/// Runs every frame until the label is destroyed. At one hour or more left it shows hours and
	/// minutes, below that only minutes; once Minutes turns negative the text stays as it was.
	/// </summary>
	IEnumerator UpdateRemainTime(UILabel label, System.DateTime expired)
	{
		while(true)
		{
			if( label == null )
			{
				yield break;
			}

			string text = label.text;
			System.TimeSpan span = expired - System.DateTime.Now;

			//時間判定
			if( (int)span.TotalHours >= 1 )
			{
				text = Util.MakeLText( "LiitedPCO_Campaign_TimeHour",(int)span.TotalHours,span.Minutes );
			}
			else if( span.Minutes >= 0 )
			{
				text = Util.MakeLText( "LiitedPCO_Campaign_TimeMinute",span.Minutes );
			}

			// Assigns only when the text changed, so the label is not rewritten each frame.
			if(string.Compare(text,label.text) != 0)
			{
				label.text = text;
			}

			yield return 0;
		}
	}

	string PCOIcon(PItem item)
	{
		// Maps the item's icon ID to a sprite name; IDs not listed keep "0".
		string icon = "0";
		switch(item.iconID)
		{
		case 6:
		case 7:
			icon = "23";
			break;
		case 9:
			icon = "32";
			break;
		case 10:
			icon = "29";
			break;
		case 11:
			icon = "58";
			break;
		case 12:
			icon = "24";
			break;
		case 13:
			icon = "59";
			break;
		case 14:
			icon = "25";
			break;
		case 15:
			icon = "60";
			break;
		case 16:
			icon = "27";
			break;
		case 23:
			icon = "28";
			break;
		case 38:
			icon = "30";
			break;
		case 41:
			icon = "47";
			break;
		case 43:
			icon = "45";
			break;
		case 44:
			icon = "46";
			break;
		case 45:
			icon = "48";
			break;
		case 49:
			icon = "62";
			break;
		case 53:
			icon = "51";
			break;
		}

		return icon;
	}

	string GetDiscountIconName()
	{
		string icon = "0";
		// Truncates the percentage off to its tens; a price ratio of 0.7 gives 30 and sprite "21",
		// 0.65 gives 35, then 30. Only 20, 30, 40 and 80 have a badge; anything else returns "0".
		double discount = 100 - ((mItem.Cost / mOriginItem.Cost) * 100);
		int fixedDiscount = ((int)(discount/10)) * 10;

		switch(fixedDiscount)
		{
		case 20:
			icon = "20";
			break;
		case 30:
			icon = "21";
			break;
		case 40:
			icon = "22";
			break;
		case 80:
			icon = "31";
			break;
		}

		return icon;
	}

	/// <summary>
	/// Forwards this entry's item to the tap callback, if one is still set.
	/// </summary>
	void DidTap()
	{
		if (mDidTapEvent != null)
		{
			mDidTapEvent(mItem);
		}
	}

	void DidTapPreview()
	{
		if (mDidTapPreviewEvent != null)
		{
			mDidTapPreviewEvent(mItem);
		}
	}
}
