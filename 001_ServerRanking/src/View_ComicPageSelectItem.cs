/*
 * Draws one cell of the regular comic page picker. Create instantiates the cell and calls Init
 * with the item, base depth and tap callback. Start waits for that item, raises all widget depths,
 * then draws an active page (number, panel count or complete mark, new badge, cursor) or a locked
 * one. Taps go back to the owner as this view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class View_ComicPageSelectItem : SelvanoLib.Unity.UIController
{
	public ComicPageSelectListItem	Item;
	
	/// <summary>
	/// Added once to every child widget's depth so the cell draws above the list's own widgets; the
	/// page number uses this value plus 2.
	/// </summary>
	private int						mBaseDepth		= 0;
	
	private System.Action<View_ComicPageSelectItem>	mDidTapEvent;
	
	public UIImageButton		mButton			= null;
	public UISprite				mBg				= null;
	public UISprite				mLockBg			= null;
	public NumberImageString	mPageNumber		= null;
	public UILabel				mKomaNum		= null;
	public UILabel				mKomaNumFull	= null;
	public UISprite				mNew			= null;
	public UISprite				mComplete		= null;
	public GameObject			mPageDisplayParent		= null;
	public GameObject			mSelectCursor	= null;
	
	/// <summary>
	/// Parents with worldPositionStays false so the prefab keeps its local layout, and runs Init at
	/// once, before Start runs on a later frame.
	/// </summary>
	public static View_ComicPageSelectItem Create(GameObject parent, ComicPageSelectListItem item, int baseDepth, int cellHeight, GameObject itemPrefab_Active, System.Action<View_ComicPageSelectItem> didTap)
	{
		GameObject	go	= null;
		go = GameObject.Instantiate(itemPrefab_Active) as GameObject;
		go.transform.SetParent(parent.transform, false);
		View_ComicPageSelectItem win = go.GetComponent<View_ComicPageSelectItem>();
		win.Init(parent, item, baseDepth, cellHeight, didTap);
		return win;
	}

	public void Init(GameObject itemGO, ComicPageSelectListItem item, int baseDepth, int cellHeight, System.Action<View_ComicPageSelectItem> didTap)
	{
		Item			= item;
		mDidTapEvent	= didTap;
		mBaseDepth		= baseDepth;
	}

	public IEnumerator Start()
	{
		// Item待ち
		while(Item == null){
			yield return null;
		}

		RegistAtlasToSDGraphics();
		InitDisp();
	}
	
	private void InitDisp()
	{
		// Includes inactive children so hidden parts such as the lock background get the same
		// offset; base depth 5 turns depth 2 into 7. A second call would add the offset again.
		UIWidget[]		widgets = this.GetComponentsInChildren<UIWidget>(true);
		foreach(UIWidget widget in widgets){
			widget.depth += mBaseDepth;
		}
		
		// UIをセットする
		switch(Item.status){
		case ComicPageSelectListItem.Status.Active:
			InitActivePage();
			break;
		case ComicPageSelectListItem.Status.Lock:
			InitLockPage();
			break;
		}
	}
	
	private void InitActivePage()
	{
		mBg.gameObject.SetActive(true);
		mLockBg.gameObject.SetActive(false);
		
		mPageNumber.Init(Item.pageNum, mBaseDepth + 2);
		
		// Fewer unlocked panels than the page holds shows a count: 3 of 8 sets the labels to "3"
		// and "8". At 8 of 8 or more, the count is hidden and the complete mark is shown.
		if(Item.komaNum < Item.komaNumFull){
			mPageDisplayParent.gameObject.SetActive(true);
			mComplete.gameObject.SetActive(false);
			mKomaNum.text		= "" + Item.komaNum;
			mKomaNumFull.text	= "" + Item.komaNumFull;
		}
		else{
			mPageDisplayParent.gameObject.SetActive(false);
			mComplete.gameObject.SetActive(true);
		}
		
		mNew.gameObject.SetActive(Item.newflag);
		mSelectCursor.gameObject.SetActive(Item.selectflag);
		
		UpdateSelectCursor();
	}
	
	private void InitLockPage()
	{
		mBg.gameObject.SetActive(false);
		mLockBg.gameObject.SetActive(true);
		mSelectCursor.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Public so the list can refresh the cursor after the selection changes; a locked item never
	/// shows it.
	/// </summary>
	public void UpdateSelectCursor()
	{
		mSelectCursor.gameObject.SetActive(Item.status == ComicPageSelectListItem.Status.Active && Item.selectflag);
	}
	
	private void OnDestroy()
	{
		Item			= null;
		mDidTapEvent	= null;
	}
	
	private void DidTapIcon()
	{
		if (mDidTapEvent != null)
			mDidTapEvent(this);
	}
}
