/*
 * Builds one lobby shop entry: Create instantiates the prefab, places it and passes the item to
 * Init; Start waits for that item, prepares the atlas and widget lookups, then InitDisp sets the
 * item icon, optional campaign icon, price and amount, and hides the widgets not used. A tap
 * forwards the item to the caller's callback.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.GZip;
using SelvanoLib.Unity;

public class View_PurchaseSD : UIController
{
	PItem mItem;
	/// <summary>
	/// Added to every child widget depth so the entry draws above its parent.
	/// </summary>
	int mDaseDepth;

	System.Action<PItem> mDidTapEvent;

	//ロビーショップで使用
	public static View_PurchaseSD Create(GameObject parent, GameObject itemPrefab, PItem item, int posX, int posY, int baseDepth, System.Action<PItem> didTap)
	{
		GameObject obj = GameObject.Instantiate(itemPrefab) as GameObject;
		obj.transform.SetParent(parent.transform, false);
		obj.transform.localPosition = new Vector3(posX, posY, 0.0f);
		obj.name = string.Empty + item.kind;

		// The prefab must carry a View_PurchaseSD component, or Init fails on a null controller.
		View_PurchaseSD controller = obj.GetComponent<View_PurchaseSD>();
		controller.Init(item, baseDepth, didTap);
		
		return controller;
	}
	
	protected override void OnDestroy()
	{
		mItem = null;
		mDidTapEvent = null;
		base.OnDestroy();
	}
	
	public void Init(PItem item, int baseDepth, System.Action<PItem> didTap)
	{
		mItem = item;
		mDaseDepth = baseDepth;
		mDidTapEvent = didTap;
	}

	/// <summary>
	/// Coroutine that waits frame by frame until Init sets mItem; InitDisp reads Sprites and
	/// Labels, so it runs after the other setup calls.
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
		HashSet<GameObject> nonDisps = new HashSet<GameObject>();
		
		UIWidget[] Widgets = GetComponentsInChildren<UIWidget>();
		foreach(UIWidget widget in Widgets)
		{
			widget.depth += mDaseDepth;
		}

		Util.SetSpriteImageName( Sprites["Snoopy"], IAPIcon(mItem), Vector3.one, false );
		string iconName = CampaignIcon(mItem);
		// "0" from CampaignIcon means no campaign, so that sprite is hidden.
		if (!string.IsNullOrEmpty(iconName) && (("0").CompareTo(iconName) != 0))
		{
			Util.SetSpriteImageName(Sprites ["CampaignIcon"], iconName, Vector3.one, false);
		}
		else
		{
			nonDisps.Add(Sprites ["CampaignIcon"].gameObject);
		}
		
		Labels ["Cost"].text = PurchaseManager.instance.GetPItemPrice(mItem.itemID);

		//キャンペーン分が大きい場合にキャンペーン数
		if(mItem.campaignAmount > mItem.originalAmount )
		{
			Labels ["OriginAmount"].text = string.Empty + mItem.originalAmount;
			Labels ["CampaignAmount"].text = string.Empty + mItem.campaignAmount;
			
			nonDisps.Add(Labels ["Amount"].gameObject);
		}
		else
		{
			Labels ["Amount"].text = "x" + mItem.originalAmount;
			
			Transform transAddCamp = transform.FindChild("AddCampaign" );
			if (transAddCamp != null)
			{
				nonDisps.Add (transAddCamp.gameObject);
			}
		}		

		foreach(GameObject disp in nonDisps)
		{
			NGUITools.SetActive(disp, false);
		}
	}

	/// <summary>
	/// IDs 1 to 5 map to sprites "2" to "6"; 0 and any unlisted ID fall back to "1".
	/// </summary>
	string IAPIcon(PItem item)
	{
		string icon = "0";
		switch(item.iconID)
		{
		case 0:
		default:
			icon = "1";
			break;
		case 1:
			icon = "2";
			break;
		case 2:
			icon = "3";
			break;
		case 3:
			icon = "4";
			break;
		case 4:
			icon = "5";
			break;
		case 5:
			icon = "6";
			break;
		}
		
		return icon;
	}

	/// <summary>
	/// IDs 1 to 7 map to campaign sprites; 0 or any other ID gives "0".
	/// </summary>
	string CampaignIcon(PItem item)
	{
		string icon = "0";
		switch(item.campaignIconID)
		{
		case 1:
			icon = "169";
			break;
		case 2:
			icon = "163";
			break;
		case 3:
			icon = "164";
			break;
		case 4:
			icon = "165";
			break;
		case 5:
			icon = "166";
			break;
		case 6:
			icon = "168";
			break;
		case 7:
			icon = "167";
			break;
		case 0:
		default:
			icon = "0";
			break;
		}
		
		return icon;
	}

	void DidTap()
	{
		if (mDidTapEvent != null)
		{
			mDidTapEvent(mItem);
		}
	}
}
