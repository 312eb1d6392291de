/*
 * Draws one cell of the special comic picker. Create instantiates the cell and calls Init with the
 * item, base depth and tap callback. Start waits for the item, raises widget depths and draws it
 * as active or locked. An active cell takes its icon and event name from GameMain's special comic
 * info looked up by the item's comic ID. Taps go back to the owner as this view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class View_SPComicPageSelectItem : SelvanoLib.Unity.UIController
{
	public SPComicPageSelectListItem	Item;
	
	/// <summary>
	/// Added once to every child widget's depth so this cell draws above the list behind it.
	/// </summary>
	private int						mBaseDepth		= 0;
	
	private System.Action<View_SPComicPageSelectItem>	mDidTapEvent;
	
	public UIImageButton		mButton			= null;
	public UISprite				mBg				= null;
	public UISprite				mLockBg			= null;
	public UISprite				mIcon			= null;
	public UILabel				mEventName		= null;
	public UISprite				mNew			= null;
	public UISprite				mComplete		= null;
	public GameObject			mPageDisplayParent		= null;
	public GameObject			mSelectCursor	= null;
	
	/// <summary>
	/// Parents with worldPositionStays false to keep the prefab's local layout, and runs Init
	/// before Start runs.
	/// </summary>
	public static View_SPComicPageSelectItem Create(GameObject parent, SPComicPageSelectListItem item, int baseDepth, int cellHeight, GameObject itemPrefab_Active, System.Action<View_SPComicPageSelectItem> didTap)
	{
		GameObject	go	= null;
		go = GameObject.Instantiate(itemPrefab_Active) as GameObject;
		go.transform.SetParent(parent.transform, false);
		View_SPComicPageSelectItem win = go.GetComponent<View_SPComicPageSelectItem>();
		win.Init(parent, item, baseDepth, cellHeight, didTap);
		return win;
	}

	public void Init(GameObject itemGO, SPComicPageSelectListItem item, int baseDepth, int cellHeight, System.Action<View_SPComicPageSelectItem> didTap)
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
		// Inactive children are included so hidden parts get the offset too; a second call would
		// add it twice.
		UIWidget[]		widgets = this.GetComponentsInChildren<UIWidget>(true);
		foreach(UIWidget widget in widgets){
			widget.depth += mBaseDepth;
		}
		
		// UIをセットする
		switch(Item.status){
		case SPComicPageSelectListItem.Status.Active:
			InitActivePage();
			break;
		case SPComicPageSelectListItem.Status.Lock:
			InitLockPage();
			break;
		}
	}
	
	private void InitActivePage()
	{
		mBg.gameObject.SetActive(true);
		mLockBg.gameObject.SetActive(false);

		mNew.gameObject.SetActive(Item.newflag);
		mSelectCursor.gameObject.SetActive(Item.selectflag);

		// An ID missing from the info table only logs an error, leaving the prefab's icon and name
		// as they are. The sprite name is the info's IconSprite turned into text.
		if(SingletonMonoBehaviour<GameMain>.Instance.mSPComicInfoDatas.ContainsKey(Item.comicID) == true){
			var spComicData = SingletonMonoBehaviour<GameMain>.Instance.mSPComicInfoDatas[Item.comicID];
			Util.SetSpriteImageName( mIcon, "" + spComicData.IconSprite, Vector3.one, false);
			mEventName.text = spComicData.Name;
		}
		else{
			JALTAROLog.E("SPComicInfoDataにコミックID" + Item.comicID + "が存在しません");
		}
		
		UpdateSelectCursor();
	}
	
	private void InitLockPage()
	{
		mBg.gameObject.SetActive(false);
		mLockBg.gameObject.SetActive(true);
		mSelectCursor.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Shows the cursor only for an active, selected item; locked cells never show it.
	/// </summary>
	public void UpdateSelectCursor()
	{
		mSelectCursor.gameObject.SetActive(Item.status == SPComicPageSelectListItem.Status.Active && Item.selectflag);
	}
	
	private void OnDestroy()
	{
		Item			= null;
		mDidTapEvent	= null;
	}
	
	/// <summary>
	/// Passes this view so the handler can read its Item; does nothing when no callback was given.
	/// </summary>
	private void DidTapIcon()
	{
		if (mDidTapEvent != null)
			mDidTapEvent(this);
	}
}
