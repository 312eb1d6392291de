/*
 * Shows a sliding window that lists comics under two tabs, numbered pages and special comics.
 * Create loads the prefab from Resources, stores the callbacks, base depth and selected ID, and
 * picks the first tab by whether that ID is an event comic. Start adjusts the layout for the safe
 * area, slides the window up, then builds the list. Tapping an active cell reports its ID through
 * the change callback and closes the window without the cancel sound. Update watches the back key
 * and shows or hides the scroll arrows each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Window_ComicPageList : SelvanoLib.Unity.UIController
{
	[SerializeField]
	private GameObject	mButtonLeft	= null;
	[SerializeField]
	private GameObject	mButtonRight= null;
	[SerializeField]
	private UIButton	mComicTab	= null;
	[SerializeField]
	private GameObject	mComicTabSprON	= null;
	[SerializeField]
	private GameObject	mComicTabSprOFF	= null;
	[SerializeField]
	private UIButton	mSPComicTab	= null;
	[SerializeField]
	private GameObject	mSPComicTabSprON	= null;
	[SerializeField]
	private GameObject	mSPComicTabSprOFF	= null;
	[SerializeField]
	private GameObject	mSPComicEmptyLabel	= null;
	
	/// <summary>
	/// Chooses what UpdateList builds: COMIC lists pages 1 to ComicIDNum, SPCOMIC lists IDs from
	/// GetComicIDList called with true.
	/// </summary>
	private enum TABMODE
	{
		COMIC,
		SPCOMIC,
	}

	private System.Action		mCloseCallback		= null;
	private System.Action<int>	mChangeCallback		= null;
	
	private int					mBaseDepth			= 0;
	
	private ComicPageSelectList	mComicPageSelectList	= null;
	private SPComicPageSelectList	mSPComicPageSelectList	= null;
	
	/// <summary>
	/// Kept true while opening and closing so Update cannot start Close again mid-animation.
	/// </summary>
	private bool				mDisableBackKey	= false;
	
	/// <summary>
	/// The ID shown as selected; ChangeSelectItem updates it even when no list exists.
	/// </summary>
	private int					mSelectComicID				= 0;
	private TABMODE				mTabMode					= TABMODE.COMIC;
	

	public static Window_ComicPageList Create(Transform parent, System.Action<int> _changeCallback, System.Action didClose, int _basedepth, int _selectcomicid)
	{
		GameObject	go		= GameObject.Instantiate(Resources.Load("UI/Comic/Window_ComicPageList")) as GameObject;
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = Vector3.zero;
		
		Window_ComicPageList		win		= go.GetComponent<Window_ComicPageList>();

		win.mCloseCallback	= didClose;
		win.mChangeCallback	= _changeCallback;
		win.mBaseDepth		= _basedepth;
		win.mSelectComicID	= _selectcomicid;

		// An ID that IsEvent accepts opens on the special tab, any other on the regular tab.
		win.mTabMode		= ComicDataHelper.IsEvent(SingletonMonoBehaviour<GameMain>.Instance.ComicDatas, win.mSelectComicID) == true ? 
																							TABMODE.SPCOMIC : TABMODE.COMIC;
		return win;
	}

	protected void OnDestroy()
	{
		base.OnDestroy();
	}


	private IEnumerator Start()
	{
		mDisableBackKey = true;

		InitDisp();

		// Safe-area insets: the bottom inset makes the base sheet taller and lifts the title, tabs
		// and empty label. The side insets move the arrows inward.
		float by = SDGraphics.SafeArea.EdgeBotomY;
		float rx = SDGraphics.SafeArea.EdgeRightX;
		float lx = SDGraphics.SafeArea.EdgeLeftX;

		Sprites["basesheet"].height				= Sprites["basesheet"].height + (int)by;
		Sprites["titlelabel"].transform.localPosition	+= new Vector3(0, by, 0);
		Sprites["TabSheet"].transform.localPosition		+= new Vector3(0, by, 0);
		mSPComicEmptyLabel.transform.localPosition	+= new Vector3(0, by, 0);

		mButtonLeft.transform.localPosition			+= new Vector3(lx, by, 0);
		mButtonRight.transform.localPosition			+= new Vector3(-rx, by, 0);

		// Starts 500 units lower and tweens up by 500 over 0.25 s with buttons off; the wait
		// matches the tween, so the list is built at the window's final position.
		IsEnableButtons	= false;
		transform.localPosition += new Vector3(0, -500, 0);

		TweenUtil.MoveBy( this.gameObject, new Vector3(0, 500, 0), iTween.EaseType.linear, iTween.LoopType.none, 0.25f);
		yield return new WaitForSeconds(0.25f);

		UpdateList(mTabMode, mSelectComicID);

		IsEnableButtons	= true;

		mDisableBackKey	= false;
		yield break;
	}

	public void Close(bool _se = true)
	{
		// Set first so the back key in Update cannot queue another close while this one runs.
		mDisableBackKey	= true;
		StartCoroutine(CloseRoutine(_se));
	}

	private IEnumerator CloseRoutine(bool _se)
	{
		// Lists are destroyed before the slide-out, so Update hides the arrows and the cells take
		// no more taps.
		if(mComicPageSelectList != null){
			Destroy(mComicPageSelectList.gameObject);
			mComicPageSelectList	= null;
		}
		
		if(mSPComicPageSelectList != null){
			Destroy(mSPComicPageSelectList.gameObject);
			mSPComicPageSelectList	= null;
		}
		
		if(_se == true){
			SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		}

		// タッチガード
		Sprites["TapGuard"].color		= Color.clear;
		
		IsEnableButtons					= false;
		
		// Slides down by the same 500 units as the opening; the close callback runs only after the
		// 0.25 s wait, just before this window is destroyed.
		TweenUtil.MoveBy( this.gameObject, new Vector3(0, -500, 0), iTween.EaseType.linear, iTween.LoopType.none, 0.25f);
		yield return new WaitForSeconds(0.25f);
		
		if(mCloseCallback != null)
			mCloseCallback();

		Destroy(gameObject);
	}
	
	private void InitDisp()
	{
		InitSprites();
		InitButtons();
		InitLabels();

		RegistAtlasToSDGraphics();
	}

	private void UpdateList(TABMODE _tabmode, int _selectcomicid)
	{
		// Any previous list is destroyed before building, so at most one of the two list fields is
		// set.
		if(mComicPageSelectList != null){
			Destroy(mComicPageSelectList.gameObject);
			mComicPageSelectList	= null;
		}

		if(mSPComicPageSelectList != null){
			Destroy(mSPComicPageSelectList.gameObject);
			mSPComicPageSelectList	= null;
		}

		switch(_tabmode){
		case TABMODE.COMIC:
			{
				mComicTabSprON.SetActive(true);
				mComicTabSprOFF.SetActive(false);

				mSPComicTabSprON.SetActive(false);
				mSPComicTabSprOFF.SetActive(true);

				mSPComicEmptyLabel.SetActive(false);
				
				List<ComicPageSelectListItem>	itemList	= new List<ComicPageSelectListItem>();
				int comicidnum	= ComicDataHelper.ComicIDNum(SingletonMonoBehaviour<GameMain>.Instance.ComicDatas);
				// Page numbers are 1-based. The new badge shows for unseen pages, and a cell is
				// selected when its page equals the given ID: ComicIDNum 4 with ID 2 gives pages 1
				// to 4, with page 2 selected.
				for(int i = 0; i < comicidnum; i++){
					int pageNum		= i + 1;
					ComicPageSelectListItem.Status		status	= ComicPageSelectListItem.Status.Active;
					ComicPageSelectList.MakeAddItem(itemList,
						pageNum,
						SingletonMonoBehaviour<GameMain>.Instance.mPlayer.UnlockComic.UnlockedKomaNum(pageNum),
						ComicDataHelper.GetUnlockableKomaNum(SingletonMonoBehaviour<GameMain>.Instance.ComicDatas, pageNum),
						status,
						!SingletonMonoBehaviour<GameMain>.Instance.mPlayer.UnlockComic.IsLooked(pageNum),
						_selectcomicid == pageNum
						);
				}

				// This loop runs exactly once, appending one locked cell with 0 of 1 panels
				// numbered comicidnum; with 4 pages, the locked cell is numbered 4.
				for(int i = comicidnum, j = comicidnum + 1; i < j; i++){
					ComicPageSelectList.MakeAddItem(itemList, i, 0, 1, ComicPageSelectListItem.Status.Lock, false, false);
				}

				mComicPageSelectList = ComicPageSelectList.Make (
					this.gameObject, this.gameObject,
					itemList,
					0,
					230 + SDGraphics.SafeArea.EdgeBotomY,
					mBaseDepth+5, 250,
					comicidnum,
					delegate(View_ComicPageSelectItem item)
					{
						// Taps on locked cells do nothing; only active cells report their page
						// number and close.
						if(item.Item.status == ComicPageSelectListItem.Status.Active){
							SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_DIALOG_OPEN);
							if(mChangeCallback != null)
								mChangeCallback(item.Item.pageNum);
	
							// チェンジボタンはリスト削除まで無効に
							mComicPageSelectList	= null;
							// The field was cleared above, so CloseRoutine leaves this list alone,
							// and Update hides both arrows while the window slides out.
							Close(false);
						}
					}
				);
			}
			break;
		case TABMODE.SPCOMIC:
			{
				mComicTabSprON.SetActive(false);
				mComicTabSprOFF.SetActive(true);
				
				mSPComicTabSprON.SetActive(true);
				mSPComicTabSprOFF.SetActive(false);

				mSPComicEmptyLabel.SetActive(false);

				List<SPComicPageSelectListItem>	itemList	= new List<SPComicPageSelectListItem>();

				List<short>	comicIDList = ComicDataHelper.GetComicIDList(SingletonMonoBehaviour<GameMain>.Instance.ComicDatas, true);
				int unlockedComicNum = 0;
				for(int i=0; i<comicIDList.Count; i++){
					int comicNo = comicIDList[i];
					// Only comics with every panel unlocked get a cell, and unlockedComicNum
					// counts the cells made.
					if(SingletonMonoBehaviour<GameMain>.Instance.mPlayer.UnlockComic.IsAllUnlocked(comicNo) == false){
						// 全部開いていないコミックは表示しない
						continue;
					}

					SPComicPageSelectListItem.Status		status	= SPComicPageSelectListItem.Status.Active;
					SPComicPageSelectList.MakeAddItem(itemList,
					                                  comicNo,
					                                  SingletonMonoBehaviour<GameMain>.Instance.mPlayer.UnlockComic.UnlockedKomaNum(comicNo),
					                                  ComicDataHelper.GetUnlockableKomaNum(SingletonMonoBehaviour<GameMain>.Instance.ComicDatas, comicNo),
					                                  status,
					                                  !SingletonMonoBehaviour<GameMain>.Instance.mPlayer.UnlockComic.IsLooked(comicNo),
					                                  _selectcomicid == comicNo
					                                  );
					unlockedComicNum++;
				}

				// The count passed is every ID in the list, not just the unlocked ones shown.
				mSPComicPageSelectList = SPComicPageSelectList.Make (
					this.gameObject, this.gameObject,
					itemList,
					0,
					230 + SDGraphics.SafeArea.EdgeBotomY,
					mBaseDepth+5, 250,
					comicIDList.Count,
					delegate(View_SPComicPageSelectItem item)
					{
						if(item.Item.status == SPComicPageSelectListItem.Status.Active){
							SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_DIALOG_OPEN);
							if(mChangeCallback != null)
								mChangeCallback(item.Item.comicID);
							
							// チェンジボタンはリスト削除まで無効に
							mSPComicPageSelectList	= null;
							Close(false);
						}
					}
				);

				// Three or fewer cells turn dragging off; none shows the empty label instead.
				if(unlockedComicNum <= 3){
					mSPComicPageSelectList.DisableDrag();
				}

				if(unlockedComicNum == 0){
					mSPComicEmptyLabel.SetActive(true);
				}
			}
			break;
		}
	}
	
	public void ChangeSelectItem(int _comicid)
	{
		// Forwards the new ID to whichever list exists; the regular list is checked first.
		if(mComicPageSelectList != null)
			mComicPageSelectList.ChangeSelectItem(_comicid);
		else if(mSPComicPageSelectList != null)
			mSPComicPageSelectList.ChangeSelectItem(_comicid);

		mSelectComicID	= _comicid;
	}

	void Update()
	{
		// The back key closes with the cancel sound unless opening or closing is in progress.
		if(SingletonMonoBehaviour<GameMain>.Instance.mBackKeyTrg == true && !mDisableBackKey){
			Close(true);
		}

		// Each arrow follows the active list's need for it every frame; with no list, both are
		// hidden.
		if(mComicPageSelectList != null){
			if(mComicPageSelectList.NeedLeftCursor()){
				mButtonLeft.gameObject.SetActive(true);
			}else{
				mButtonLeft.gameObject.SetActive(false);
			}
			
			if(mComicPageSelectList.NeedRightCursor()){
				mButtonRight.gameObject.SetActive(true);
			}else{
				mButtonRight.gameObject.SetActive(false);
			}
		}else if(mSPComicPageSelectList != null){
			if(mSPComicPageSelectList.NeedLeftCursor()){
				mButtonLeft.gameObject.SetActive(true);
			}else{
				mButtonLeft.gameObject.SetActive(false);
			}
			
			if(mSPComicPageSelectList.NeedRightCursor()){
				mButtonRight.gameObject.SetActive(true);
			}else{
				mButtonRight.gameObject.SetActive(false);
			}
		}
		else{
			mButtonLeft.gameObject.SetActive(false);
			mButtonRight.gameObject.SetActive(false);
		}
	}


	/// <summary>
	/// Scrolls whichever list exists; with none, does nothing.
	/// </summary>
	public void OnLeftTap()
	{
		if(mComicPageSelectList != null){
			mComicPageSelectList.ScrollLeftPage();
		}
		else if(mSPComicPageSelectList != null){
			mSPComicPageSelectList.ScrollLeftPage();
		}
	}
	
	public void OnRightTap()
	{
		if(mComicPageSelectList != null){
			mComicPageSelectList.ScrollRightPage();
		}
		else if(mSPComicPageSelectList != null){
			mSPComicPageSelectList.ScrollRightPage();
		}
	}
	
	private void DidTapComicTab() {
		// Tapping the current tab is ignored. Otherwise the list is rebuilt with the first ID from
		// GetComicIDList(false) as the selection; an empty ID list makes the [0] index throw.
		if(mTabMode == TABMODE.COMIC){
			return;
		}
		mTabMode = TABMODE.COMIC;
		SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_PUSH);

		List<short>	comicIDList = ComicDataHelper.GetComicIDList(SingletonMonoBehaviour<GameMain>.Instance.ComicDatas, false);
		UpdateList(mTabMode, comicIDList[0]);
	}
	
	private void DidTapSPComicTab() {
		// Same as the regular tab, but the first ID comes from GetComicIDList called with true.
		if(mTabMode == TABMODE.SPCOMIC){
			return;
		}
		mTabMode = TABMODE.SPCOMIC;
		SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_PUSH);

		List<short>	comicIDList = ComicDataHelper.GetComicIDList(SingletonMonoBehaviour<GameMain>.Instance.ComicDatas, true);
		UpdateList(mTabMode, comicIDList[0]);
	}
}
