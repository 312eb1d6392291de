/*
 * Shows one entry of the special store list. Create picks a prefab by sale type, with gem and PCO
 * sales each getting their own and all others the standard item prefab. It then parents the prefab
 * and hands over the list item and tap callback through Init. Start waits until the item is set,
 * runs the inherited setup, and then branches by sale type to a display method that fills the
 * sprites and labels. Each display method collects the objects to hide in a set and deactivates
 * them at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class View_SpecialStoreItem : SelvanoLib.Unity.UIController
{
	private SpecialStoreListItem mItem;
	private System.Action<View_SpecialStoreItem> DidTapSaleEvent;
	private bool mIsIAPCampaing=false;

	/// <summary>
	/// Campaign and spotlight sales share itemPrefab. The chosen prefab is expected to carry this
	/// component, since GetComponent's result gets Init directly.
	/// </summary>
	public static View_SpecialStoreItem Create(GameObject parent,SpecialStoreListItem item, GameObject itemPrefab, GameObject iapPrefab,GameObject pcoPrefab,
		int baseDepth,
		System.Action<View_SpecialStoreItem> didTapExchange)
	{
		GameObject go;
		if(IsIAPCampaign(item)){
			go = GameObject.Instantiate(iapPrefab) as GameObject;
		}else if(IsPCOCampaign(item)){
			go = GameObject.Instantiate(pcoPrefab) as GameObject;
		}else{
			go = GameObject.Instantiate(itemPrefab) as GameObject;
		}

		// Passing false keeps the prefab's local position, rotation and scale under the new parent
		// instead of its world values.
		go.transform.SetParent(parent.transform,false);

		View_SpecialStoreItem exMonsterItem = go.GetComponent<View_SpecialStoreItem>();
		exMonsterItem.Init(item,didTapExchange);
		return exMonsterItem;
	}

	static bool IsIAPCampaign(SpecialStoreListItem item)
	{
		if( item.mSpecialSaleData.mType == SpecialStoreDialog.SaleDataType.GemSale ){
			return true;
		}
		return false;
	}
	static bool IsPCOCampaign(SpecialStoreListItem item)
	{
		if( item.mSpecialSaleData.mType == SpecialStoreDialog.SaleDataType.PCOSale ){
			return true;
		}
		return false;
	}

	/// <summary>
	/// The size of the longer side, in pixels, to which campaign icons are scaled.
	/// </summary>
	private int CampaignIconSize{
		get{ return 124; }		
	}

	/// <summary>
	/// Gives the longer icon side per spotlight kind; kinds not listed use the campaign size.
	/// </summary>
	private int SpotlightIconSize(SpotlightSale.KIND kind){

		switch(kind){

		case SpotlightSale.KIND.BOOSTER_PACK:
			return 180;

		case SpotlightSale.KIND.INFINITE_LIFE:
			return CampaignIconSize;

		case SpotlightSale.KIND.MAX_HEART_UP:
			return 170;
		}
		return CampaignIconSize;
	}

	/// <summary>
	/// A fixed list cell size, since supplement adds nothing.
	/// </summary>
	public static Vector2 CellSize()
	{

		int supplement = 0;
		return new Vector2 (620, 260 + supplement);
	}

	/// <summary>
	/// Drops the item and the callback, so a tap arriving after destruction does nothing.
	/// </summary>
	protected override void OnDestroy()
	{

		mItem = null;
		DidTapSaleEvent = null;

		base.OnDestroy();
	}

	public void Init(SpecialStoreListItem item,System.Action<View_SpecialStoreItem> didTapSale)
	{
		mItem = item;
		DidTapSaleEvent = didTapSale;
	}

	/// <summary>
	/// Runs as a coroutine that waits frame by frame until Init has set the item, so InitDisp never
	/// sees a null item.
	/// </summary>
	public IEnumerator Start()
	{
		while(mItem == null) yield return null;
		InitDisp();

	}

	/// <summary>
	/// Maps a booster campaign's Key to an icon sprite name, and heart campaigns to one fixed
	/// sprite. Other sale types, kinds and keys give an empty name.
	/// </summary>
	private string GetCampaignIconName(SpecialStoreListItem item)
	{
		string name = string.Empty;

		if( item.mSpecialSaleData.mType != SpecialStoreDialog.SaleDataType.CampaignSale ){
			return name;
		}

		CampaignSaleEntry.CANPEIGNKIND kind = (CampaignSaleEntry.CANPEIGNKIND)item.mSpecialSaleData.mCampaignSale.Kind;
		switch (kind) {

		case CampaignSaleEntry.CANPEIGNKIND.BOOSTER:
			{
				switch (item.mSpecialSaleData.mCampaignSale.Key) {
				case "0":
					name = "40";
					break;				
				case "1":
					name = "36";
					break;
				case "2":
					name = "38";
					break;
				case "3":
					name = "139";
					break;

				case "4":
					name = "140";
					break;

				case "5":				
					name = "141";
					break;

				case "6":				
					name = "353";
					break;

				case "7":				
					name = "370";
					break;

				case "8":				
					name = "445";
					break;

				case "9":				
					name = "446";
					break;

				case "10":				
					name = "447";
					break;

				case "11":				
					name = "472";
					break;
				}

				break;
			}

		case CampaignSaleEntry.CANPEIGNKIND.HEART:
			{
				name = "147";
				break;
			}
			
		}
		return name;

	}

	/// <summary>
	/// Every gem sale uses one fixed sprite; any other sale type gets an empty name.
	/// </summary>
	private string GetGemSaleIconName(SpecialStoreListItem item)
	{
		string name = string.Empty;
		if( item.mSpecialSaleData.mType != SpecialStoreDialog.SaleDataType.GemSale ){
			return name;
		}
		name = "222";
		return name;
	}

	/// <summary>
	/// Also returns the atlas that holds the sprite. Booster packs use the sale HUD atlas, and
	/// unlisted sub kinds fall back to the A_SET sprite. Infinite life and max heart up each use
	/// another atlas. Other kinds leave the atlas null and the name empty.
	/// </summary>
	private string GetSpotlightIconName(SpecialStoreListItem item, out JALTAROImage iconAtlas)
	{
		string name = string.Empty;
		iconAtlas = null;

		if( item.mSpecialSaleData.mType != SpecialStoreDialog.SaleDataType.SpotlightSale ){
			return name;
		}

		SpotlightSale.KIND kind = (SpotlightSale.KIND)item.mSpecialSaleData.mSpotlightSale.Kind;
		switch (kind) {

		case SpotlightSale.KIND.BOOSTER_PACK:
			{

				SpotlightSale.BOOSTER_PACK_KIND boosterKind = (SpotlightSale.BOOSTER_PACK_KIND)item.mSpecialSaleData.mSpotlightSale.SubKind;

				switch(boosterKind){
				case SpotlightSale.BOOSTER_PACK_KIND.A_SET:
				default:
					iconAtlas = SDGraphics.LoadImage(Res.IMAGE.SALEHUD);
					name = "1";
					break;
				case SpotlightSale.BOOSTER_PACK_KIND.BEGINNER_SET:
					iconAtlas = SDGraphics.LoadImage(Res.IMAGE.SALEHUD);
					name = "2";
					break;
				case SpotlightSale.BOOSTER_PACK_KIND.BARGAIN_SET:
					iconAtlas = SDGraphics.LoadImage(Res.IMAGE.SALEHUD);
					name = "3";
					break;
				case SpotlightSale.BOOSTER_PACK_KIND.JELLY_EFFECTIVE:
					iconAtlas = SDGraphics.LoadImage(Res.IMAGE.SALEHUD);
					name = "4";
					break;
				case SpotlightSale.BOOSTER_PACK_KIND.HUG_EFFECTIVE:
					iconAtlas = SDGraphics.LoadImage(Res.IMAGE.SALEHUD);
					name = "5";
					break;
				case SpotlightSale.BOOSTER_PACK_KIND.DOUBLE_WOODSTOCKPLUS:
					iconAtlas = SDGraphics.LoadImage(Res.IMAGE.SALEHUD);
					name = "7";
					break;
				case SpotlightSale.BOOSTER_PACK_KIND.TEN_RAINBOW:
					iconAtlas = SDGraphics.LoadImage(Res.IMAGE.SALEHUD);
					name = "8";
					break;
				case SpotlightSale.BOOSTER_PACK_KIND.TEN_KICK:
					iconAtlas = SDGraphics.LoadImage(Res.IMAGE.SALEHUD);
					name = "9";
					break;
				}

			}
			break;

		case SpotlightSale.KIND.INFINITE_LIFE:
			{
				iconAtlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
				name = "407";
				break;
			}

		case SpotlightSale.KIND.MAX_HEART_UP:
			{
				iconAtlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
				name = "123";
				break;
			}
			
		}
		return name;

	}

	/// <summary>
	/// Booster titles come from the keys Booster0_Name to Booster11_Name, picked by the numeric
	/// Key; a non-numeric or out-of-range Key leaves the title empty.
	/// </summary>
	private string GetDefaultCampaignTitle(CampaignSaleEntry cse)
	{
		string title = string.Empty;
		CampaignSaleEntry.CANPEIGNKIND kind = (CampaignSaleEntry.CANPEIGNKIND)cse.Kind;
		switch (kind) {
		case CampaignSaleEntry.CANPEIGNKIND.BOOSTER:
			int index;
			if(int.TryParse(cse.Key,out index)){
				switch(index){
				case 0: title = Localization.Get("Booster0_Name");	break;
				case 1: title = Localization.Get("Booster1_Name"); break;
				case 2: title = Localization.Get("Booster2_Name"); break;
				case 3: title = Localization.Get("Booster3_Name"); break;
				case 4: title = Localization.Get("Booster4_Name"); break;
				case 5: title = Localization.Get("Booster5_Name"); break;
				case 6: title = Localization.Get("Booster6_Name"); break;
				case 7: title = Localization.Get("Booster7_Name"); break;
				case 8: title = Localization.Get("Booster8_Name"); break;
				case 9: title = Localization.Get("Booster9_Name"); break;
				case 10: title = Localization.Get("Booster10_Name"); break;
				case 11: title = Localization.Get("Booster11_Name"); break;
				}
			}
			break;
		case CampaignSaleEntry.CANPEIGNKIND.HEART:
			{
				title = Localization.Get ("Gift_ItemNameHeart");
			}
			break;
		}
		return title;
	}

	/// <summary>
	/// Maps a sale's image number 1 to 7 to a label sprite. Any other number gives "0", which
	/// callers treat as no label and hide the Label sprite.
	/// </summary>
	private string GetCampaignLabel(int imageNo)
	{
		string name = "0";
		switch (imageNo) {
		case 1:
			name = "110";
			break;
		case 2:
			name = "111";
			break;
		case 3:
			name = "109";
			break;
		case 4:
			name = "107";
			break;
		case 5:
			name = "105";
			break;
		case 6:
			name = "106";
			break;
		case 7:
			name = "108";
			break;
		case 0:
		default:
			name = "0";
			break;
		}
		return name;
	}

	/// <summary>
	/// Only infinite life has a default title; other kinds return empty and rely on the sale's own
	/// Title.
	/// </summary>
	private string GetDefaultSpotlightTitle(SpotlightSale ss)
	{
		string title = string.Empty;
		SpotlightSale.KIND kind = (SpotlightSale.KIND)ss.Kind;
		switch (kind) {
		case SpotlightSale.KIND.BOOSTER_PACK:
			break;
		case SpotlightSale.KIND.INFINITE_LIFE:
			{
				title = Localization.Get ("SpotlightSaleInfiniteHeart_Name");
			}
			break;
		case SpotlightSale.KIND.MAX_HEART_UP:
			break;
		}
		return title;
	}

	/// <summary>
	/// When backred is true the text is white whatever mbTimeRed says; otherwise mbTimeRed picks
	/// red, else black.
	/// </summary>
	private void SetEndTimeDesc(UILabel label,System.DateTime endTime,bool backred = false)
	{
		label.text = string.Format(Localization.Get("SpotlightSale_Time"),DateTimeUtil.GetShortTime(endTime));
		if (backred) {
			if( mItem.mSpecialSaleData.mbTimeRed ){
				label.color = Color.white;
			}else{
				label.color = Color.white;
			}
		} else {
			if (mItem.mSpecialSaleData.mbTimeRed) {
				label.color = Color.red;
			} else {
				label.color = Color.black;
			}
		}

	}

	/// <summary>
	/// Gem sales show only the label, title and end time. A store Segment of 1 picks the
	/// SpecialSale_FirstIAPCampaign_Title key; any other value picks the general one.
	/// </summary>
	private void InitCampaignIAPDisp(GemSaleEntry cse)
	{
		HashSet<GameObject> hideObjs = new HashSet<GameObject> ();

		string labelName = GetCampaignLabel (cse.ImageNo);
		if (!string.IsNullOrEmpty (labelName) && "0".CompareTo(labelName)!=0) {
			Util.SetSpriteImageName (Sprites ["Label"], labelName, Vector3.one, false);
		} else {
			hideObjs.Add (Sprites ["Label"].gameObject);
		}
		if (mItem.mSpecialSaleData.mGemSale.storeData.Segment == 1) {
			Labels ["GiftName"].text = Localization.Get ("SpecialSale_FirstIAPCampaign_Title");
		} else {
			Labels ["GiftName"].text = Localization.Get ("SpecialSale_IAPCampaign_Title");
		}

		SetEndTimeDesc (Labels ["GiftDesc"], cse.EndTime,false);

		foreach(GameObject obj in hideObjs){
			NGUITools.SetActive(obj,false);;
		}
	}

	/// <summary>
	/// The three regular wallpaper kinds get label image 3 and the wallpaper title; all other PCO
	/// kinds get image 2. The end time is drawn in white.
	/// </summary>
	private void InitPCODisp(PCOSaleEntry cse)
	{
		HashSet<GameObject> hideObjs = new HashSet<GameObject> ();

		PurchaceItemInfo info = PurchaceItemInfo.GetPurchaceItemInfo (cse.Kind);
		if( info.pcoKind == PurchaceItemInfo.PCOKind.WallPaper_Regular || info.pcoKind == PurchaceItemInfo.PCOKind.WallPaper_Regular2 || info.pcoKind == PurchaceItemInfo.PCOKind.WallPaper_Regular3 ){
			Util.SetSpriteImageName (Sprites ["Label"], GetCampaignLabel(3), Vector3.one, false);
			Labels ["GiftName"].text = Localization.Get ("SpecialSale_WallPaperPCO_Title");
		} else {
			Util.SetSpriteImageName (Sprites ["Label"], GetCampaignLabel(2), Vector3.one, false);
			Labels ["GiftName"].text = Localization.Get ("SpecialSale_PCO_Title");
		}

		SetEndTimeDesc (Labels ["GiftDesc"], cse.EndTime, true);

		foreach(GameObject obj in hideObjs){
			NGUITools.SetActive(obj,false);;
		}
	}


	private void InitCampaignDisp(CampaignSaleEntry cse)
	{
		HashSet<GameObject> hideObjs = new HashSet<GameObject> ();

		string iconImgName = GetCampaignIconName (mItem);
		Util.SetSpriteImageName (Sprites ["Icon"], iconImgName, Vector3.one, false);
		// Scales the icon so its longer side equals CampaignIconSize; for example, a 248×200
		// sprite gives 124/248 = 0.5.
		float fixRatio = CampaignIconSize / (float)(System.Math.Max(Sprites ["Icon"].width, Sprites ["Icon"].height));
		Sprites ["Icon"].transform.localScale = new Vector3 (fixRatio,fixRatio , 1f);

		string labelName = GetCampaignLabel (cse.ImageNo);
		if (!string.IsNullOrEmpty (labelName) && "0".CompareTo(labelName)!=0) {
			Util.SetSpriteImageName (Sprites ["Label"], labelName, Vector3.one, false);
		} else {
			hideObjs.Add (Sprites ["Label"].gameObject);;
		}

		Labels ["GiftName"].text = GetDefaultCampaignTitle (cse);

		// With a description, the description goes in GiftDesc1 and the end time moves to
		// GiftDesc2. Without one, the end time takes GiftDesc1 and GiftDesc2 is hidden.
		if (!string.IsNullOrEmpty (cse.storeData.Desc)) {
			Labels ["GiftDesc1"].text = cse.storeData.Desc;
			SetEndTimeDesc (Labels ["GiftDesc2"], cse.EndTime,false);
		} else {
			SetEndTimeDesc (Labels ["GiftDesc1"], cse.EndTime,false);
			hideObjs.Add (Labels ["GiftDesc2"].gameObject);;
		}

		int originalPrice = GameMain.Instance.GetOrigialCampaignPrice(cse);
		int newPrice = originalPrice;
		// The campaign price replaces the original only when it is positive and lower. An original
		// of 300 with Price 200 shows 200; a Price of 0 or 400 shows 300.
		if (cse.Price > 0 && cse.Price < originalPrice) {
			newPrice = cse.Price;
		}

		// A positive Value means an amount-up sale: the original and new amounts are shown and the
		// price-cut parts are hidden. Otherwise AmountUp is hidden, and the original price shows
		// only when it is positive and above Price.
		if (cse.Value>0) {
			int OriginalItemNum = GameMain.Instance.GetOrigialCampaignAmount(cse);
			Labels ["OrginAmountDesc"].text = string.Empty + OriginalItemNum;
			Labels ["NewAmountDesc"].text = "[b]" +cse.Value+ "[/b]";
			hideObjs.Add (Sprites ["SaleLabel"].gameObject);
			hideObjs.Add (Sprites ["Arrow"].gameObject);
			hideObjs.Add (Labels ["OriginPriceDesc"].gameObject);
			hideObjs.Add (Sprites ["PriceOff"].gameObject);
		} else {
			hideObjs.Add (Sprites ["AmountUp"].gameObject);
			if (originalPrice>0 && originalPrice > cse.Price) {
				Labels ["OriginPriceDesc"].text = string.Empty + originalPrice;
			} else {
				hideObjs.Add (Labels ["OriginPriceDesc"].gameObject);
				hideObjs.Add (Sprites ["Arrow"].gameObject);
			}

			// PriceOff is hidden only for a paid campaign with no discount figure; a Price of 0
			// keeps it visible, showing DispPriceOff.
			if (cse.Price > 0 && cse.DispPriceOff == 0) {
				hideObjs.Add (Sprites ["PriceOff"].gameObject);
			} else {
				Labels ["PriceOffDesc"].text = string.Empty + cse.DispPriceOff;
			}
		}
		Labels ["NewPriceDesc"].text = string.Empty + newPrice;


		// Deactivation waits until the end, and the set holds each object once even when several
		// branches add it.
		foreach(GameObject obj in hideObjs){
			NGUITools.SetActive(obj,false);;
		}
	}

	private void InitSpotlightDisp(SpotlightSale ss)
	{
		HashSet<GameObject> hideObjs = new HashSet<GameObject> ();

		JALTAROImage iconAtlas;
		string iconImgName = GetSpotlightIconName (mItem, out iconAtlas);
		BIJNGUIImage ngui_atlas = null;
		// Only an NGUI-backed atlas replaces the Icon sprite's atlas; otherwise the sprite name is
		// looked up in the atlas the Icon already has.
		if (iconAtlas is BIJNGUIImage) {
			ngui_atlas = (BIJNGUIImage)iconAtlas;
		}
		if (ngui_atlas != null) {
			Sprites ["Icon"].atlas = ngui_atlas.Atlas;
		}
		Util.SetSpriteImageName (Sprites ["Icon"], iconImgName, Vector3.one, false);
		float fixRatio = SpotlightIconSize((SpotlightSale.KIND)ss.Kind) / (float)(System.Math.Max(Sprites ["Icon"].width, Sprites ["Icon"].height));
		Sprites ["Icon"].transform.localScale = new Vector3 (fixRatio,fixRatio , 1f);

		string labelName = GetCampaignLabel (ss.SaleShopImageNo);
		if (!string.IsNullOrEmpty (labelName) && "0".CompareTo(labelName)!=0) {
			Util.SetSpriteImageName (Sprites ["Label"], labelName, Vector3.one, false);
		} else {
			hideObjs.Add (Sprites ["Label"].gameObject);;
		}

		if (!string.IsNullOrEmpty (ss.Title)) {
			Labels ["GiftName"].text = ss.Title;
		} else {
			Labels ["GiftName"].text = GetDefaultSpotlightTitle (ss);
		}

		if (!string.IsNullOrEmpty (ss.storeData.Desc)) {
			Labels ["GiftDesc1"].text = ss.storeData.Desc;
			SetEndTimeDesc (Labels ["GiftDesc2"], ss.EndTime,false);
		} else {
			SetEndTimeDesc (Labels ["GiftDesc1"], ss.EndTime,false);
			hideObjs.Add (Labels ["GiftDesc2"].gameObject);;
		}

		// A CampaignImageNo of 0 always hides the original price; otherwise it shows only when
		// positive and above CampaignPrice. Spotlight entries never show AmountUp or PriceOff.
		if (ss.CampaignImageNo == 0) {
			hideObjs.Add (Labels ["OriginPriceDesc"].gameObject);
			hideObjs.Add (Sprites ["Arrow"].gameObject);
		} else if ( ss.OriginalPrice >0 && ss.OriginalPrice > ss.CampaignPrice) {
			Labels ["OriginPriceDesc"].text = string.Empty + ss.OriginalPrice;
		} else {
			hideObjs.Add (Labels ["OriginPriceDesc"].gameObject);
			hideObjs.Add (Sprites ["Arrow"].gameObject);
		}
		Labels ["NewPriceDesc"].text = string.Empty + ss.CampaignPrice;
		hideObjs.Add (Sprites ["AmountUp"].gameObject);
		hideObjs.Add (Sprites ["PriceOff"].gameObject);

		foreach(GameObject obj in hideObjs){
			NGUITools.SetActive(obj,false);;
		}
	}



	private void InitDisp()
	{
		// The inherited setup runs before the branch below, whose display methods read the Sprites
		// and Labels lookups.
		RegistAtlasToSDGraphics ();
		InitSprites ();
		InitLabels ();
		InitButtons ();

		// Sale types not listed here leave the prefab as it is.
		switch (mItem.mSpecialSaleData.mType) {
		case SpecialStoreDialog.SaleDataType.CampaignSale:
			InitCampaignDisp (mItem.mSpecialSaleData.mCampaignSale);
			break;
		case SpecialStoreDialog.SaleDataType.SpotlightSale:
			InitSpotlightDisp (mItem.mSpecialSaleData.mSpotlightSale);
			break;
		case SpecialStoreDialog.SaleDataType.GemSale:
			InitCampaignIAPDisp (mItem.mSpecialSaleData.mGemSale);
			break;
		case SpecialStoreDialog.SaleDataType.PCOSale:
			InitPCODisp (mItem.mSpecialSaleData.mPCOSale);
			break;
		}

	}

	/// <summary>
	/// Passes this view to the callback given to Init; nothing happens if none was given or after
	/// OnDestroy has cleared it.
	/// </summary>
	private void DidTapExchange()
	{
		if (DidTapSaleEvent != null)
			DidTapSaleEvent.Invoke(this);
	}

}
