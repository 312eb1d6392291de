/*
 * Builds and runs a paged stage-selection panel inside a season event dialog. Init copies the
 * level list of the first map, computes the 4x2 icon grid and one page dot per page, and builds
 * page 0. Update drives a small state machine: in MAIN, drag input (CheckScroll) or the arrow
 * buttons' messages switch to PAGE_NEXT or PAGE_PREV. Those states build the incoming page one
 * screen away, slide both pages along a sine curve until the angle reaches 90, then destroy the
 * old page and fade in the new page's arrows in a coroutine. ICON_POS and PAGE_POS are static, so
 * every instance shares them, and ContentsInit rebuilds them on each Init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//---------------------------------------------------------

/// <summary>
/// ウッドストックレース：ステージ選択画面
/// </summary>
public class WoodStockRaceStageSelect : MonoBehaviour {

	/// <summary>
	/// Slots per page; this must equal ICON_POS.Count (4 columns x 2 rows = 8), because
	/// CreateContents takes pageIndex * NumPerPage as the first level and then fills every ICON_POS
	/// slot.
	/// </summary>
	private static readonly int NumPerPage = 8;
	
	/// <summary>
	/// One rendered page: a root object that holds the stage buttons and that page's own left and
	/// right arrow buttons, built by CreateContents and torn down by Destroy.
	/// </summary>
	private class UI_PAGE
	{
		public int pageIndex;
		public GameObject gameObject;
		
		public UIImageButton LA;
		public UIImageButton RA;
			
		public UI_PAGE(int pageIndex){
			this.pageIndex = pageIndex;
		}

		/// <summary>
		/// Destroying the root object also removes the arrows and icons parented under it, and the
		/// references are nulled so the page is not used again.
		/// </summary>
		public void Destroy(){
			LA = null;
			RA = null;
			if(gameObject != null){
				UnityEngine.Object.Destroy(gameObject);
				gameObject = null;
			}
		}
	}

	//--------------------------------------------------
	// メソッド.
	//--------------------------------------------------

	private static readonly List<Vector2> ICON_POS = new List<Vector2>();
	/// <summary>
	/// One x offset per page dot, centred on zero, rebuilt by ContentsInit from GetMaxPage.
	/// </summary>
	private static readonly List<Vector2> PAGE_POS = new List<Vector2>();
	
	private const float MAX_COL = 4.0f;
	private const float MAX_ROW = 2.0f;
	
	private const float GRAVITY = 9.80665f;
	/// <summary>
	/// Both speeds are degrees per second added to an angle that stops at 90: about 196.1 deg/s
	/// makes a page slide last about 0.46 s, and FADE_SPEED (about 294.2 deg/s) makes the arrow
	/// fade last about 0.31 s.
	/// </summary>
	private const float SCROLL_SPEED = 9.80665f * 20.0f;
	private const float FADE_SPEED = 9.80665f * 30.0f;
	
	/// <summary>
	/// Distances between icon centres across (GRID_W) and down (GRID_H); PAGER_W is the distance
	/// between page dots.
	/// </summary>
	private const float GRID_W = 140.0f;
	private const float GRID_H = 177.0f;
	private const float PAGER_W = 40.0f;
	
	private List<MPLevelInfo> mLevelInfos;
	private GameObject mTargetGameObject;
	/// <summary>
	/// Top edge of the page area, set to -45 in Init and reused for every page built later.
	/// </summary>
	private float mPagePosY;
	private int mPageDepth;
	private JALTAROImage mAtlas;
	private float mUpdatePartsAngle;
	
	private UI_PAGE mPage;
	/// <summary>
	/// Not null only during a slide, from OnPageMoveStart until OnPageMoveFinish destroys it.
	/// </summary>
	private UI_PAGE mOldPage;
	/// <summary>
	/// Latches after a drag has started a page turn, so that a continued drag cannot start another
	/// one until the touch is released or the slide finishes.
	/// </summary>
	private bool mPageMoved;
	private float mScrollSpeed;
	/// <summary>
	/// Has two uses: in MAIN it sums the drag (threshold ±10), and during a slide it is the
	/// progress in degrees from 0 to 90; it is set back to 0 between them.
	/// </summary>
	private float mScrollAngle;
	/// <summary>
	/// Signed x distance where the incoming page starts: screen x size times the offset, +1 for
	/// next and -1 for previous.
	/// </summary>
	private float mScrollVolume;
	private Coroutine mUpdatePartsCoroutine;
	private Coroutine mPageNaviEffectCoroutine;
	private List<UISprite> mUpdateSprites;
	private List<UISprite> mPageNavi;
	private int mPageNaviDepth;
	
	/// <summary>
	/// State machine read and advanced in Update, which calls mState.Update() at the end of every
	/// frame.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);
	private GameMain mGame;	
	private SeasonEvent4Dialog mEventDialog;
	
	//フォント情報
	private UIFont mFont;

	/// <summary>
	/// INIT moves to MAIN on the first Update; PAGE_NEXT and PAGE_PREV start a slide and move at
	/// once to their _DO state, which returns to MAIN when the slide ends.
	/// </summary>
	public enum STATE {
		INIT = 0,
		MAIN,
		PAGE_NEXT,
		PAGE_NEXT_DO,
		PAGE_PREV,
		PAGE_PREV_DO
	}
		
	/// <summary>
	/// スタート時処理.
	/// </summary>
	void Start(){
	}

	/// <summary>
	/// Stops the arrow fade and page dot coroutines so they do not touch destroyed sprites, and
	/// drops the dot list.
	/// </summary>
	public void OnDestroy(){
		StopAllCoroutines();
		if(mPageNavi != null){
			mPageNavi.Clear();
			mPageNavi = null;
		}
	}

	/// <summary>
	/// システム＋タイトル
	/// </summary>
	void Update(){
		
		// ステータスごとの処理.
		switch(mState.GetStatus()) 
		{		
		// 初期化.
		case STATE.INIT:
			// メイン状態へ.
			mState.Reset(STATE.MAIN);
			break;
		// ステージ選択待機中.
		case STATE.MAIN:
			
			// Drag input counts only while the owning dialog is in its own MAIN state, so drags on
			// other dialog screens do not turn pages.
			if(mEventDialog != null
			   && mEventDialog.GetState() == SeasonEvent4Dialog.STATE.MAIN){
				
				//スクロールチェック.
				CheckScroll();
			}
			break;
			
		// ページめくり.
		case STATE.PAGE_NEXT:
			// The start step runs only when IsChanged reports a change, and the state then goes to
			// PAGE_NEXT_DO either way, so later frames only run the slide.
			if(mState.IsChanged())
				OnPageMoveStart(1);
			mState.Change(STATE.PAGE_NEXT_DO);
			break;
			
		case STATE.PAGE_NEXT_DO:
			// OnPageMoving returns true on the frame the angle is clamped to 90; only then is the
			// old page destroyed and control returned to MAIN.
			if(OnPageMoving()){
				OnPageMoveFinish();
				mState.Change(STATE.MAIN);
			}
			break;
			
		// ページめくり.
		case STATE.PAGE_PREV:
			if(mState.IsChanged())
				OnPageMoveStart(-1);
			mState.Change(STATE.PAGE_PREV_DO);
			break;
			
		case STATE.PAGE_PREV_DO:
			if(OnPageMoving()){
				OnPageMoveFinish();
				mState.Change(STATE.MAIN);
			}
			break;
			
		}
				
		// ステートの管理を更新.
		mState.Update();
	}
	
	//---------------------------------------------------------
	// ボタンイベント.
	//---------------------------------------------------------
	
	/// <summary>
	/// 前ページ
	/// </summary>
	/// <param name="go">通知元のGameObject</param>
	private void OnPagePrev(GameObject go)
	{
		// An arrow click is ignored unless this panel is in MAIN (not in a slide), the dialog
		// exists and is in its MAIN state, and the sending button is active.
		if(go == null)
		   return;
		
		if(this.mState.GetStatus() != STATE.MAIN)
			return;
		
		
		if(this.mEventDialog == null)
			return;
		
		if(this.mEventDialog.GetState() != SeasonEvent4Dialog.STATE.MAIN)
			return;

		// ボタンが押せないなら無視.
		if(!go.GetActive())
			return;
			
		mState.Reset(STATE.PAGE_PREV, true);
	}
	
	/// <summary>
	/// 次ページ
	/// </summary>
	/// <param name="go">通知元のGameObject</param>
	private void OnPageNext(GameObject go)
	{
		if(go == null)
		   return;
		
		if(this.mState.GetStatus() != STATE.MAIN)
			return;
		
		if(this.mEventDialog == null)
			return;
		
		if(this.mEventDialog.GetState() != SeasonEvent4Dialog.STATE.MAIN)
			return;

		// ボタンが押せないなら無視.
		if(!go.GetActive())
			return;
			
		mState.Reset(STATE.PAGE_NEXT, true);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(SeasonEvent4Dialog dialog,
	                 SeasonEvent4DialogInfo info,
	                 JALTAROImage atlas,
					 UIFont font,
					 GameObject buttonTarget, 
					 int _depth,
					 Vector3 _pos,
	                 bool _anime,
	                 bool _birthleft,
	                 float _delay){

		transform.localPosition = _pos;

		this.mEventDialog = dialog;
		this.mAtlas = atlas;
		this.mFont = font;

		this.mGame = SingletonMonoBehaviour<GameMain>.Instance;

		mState.Reset(STATE.INIT, true);
		mTargetGameObject = buttonTarget;
		
		mLevelInfos = new List<MPLevelInfo>();
		mPagePosY = -45.0f;
		// Only the first map's level list is used, and its order decides placement: level k goes
		// to page k / 8, slot k % 8.
		foreach(MPLevelInfo levelinfo in info.MapInfoList[0].LevelInfoList){
			this.mLevelInfos.Add(levelinfo);
		}

		// Base draw depth for all parts. ContentsInit must come after the level list is filled,
		// because GetMaxPage sizes PAGE_POS from it, and before CreateContents, which reads
		// ICON_POS.
		this.mPageDepth = _depth;
		
		// 表示情報初期化.
		ContentsInit();
		
		// 最初のページは手動で作って表示
		mPage = CreateContents(gameObject, new Vector3(0.0f, mPagePosY , 0.0f), mPageDepth, 0);
		
		//------------------------------------------------------------------------		
		GameObject pg = null;
		UISprite sprite = Util.CreateSprite("menu_tiltle_bg", this.gameObject, this.mAtlas);
		Util.SetSpriteInfo(sprite, "119", mPageDepth + 2, new Vector3(0.0f, -45.0f, 0.0f), Vector3.one, false);
		
		UISprite tiltleBg = sprite;
		sprite = Util.CreateSprite("menu_tiltle", tiltleBg.gameObject, mAtlas);
		Util.SetSpriteInfo(sprite, "122", mPageDepth + 3, Vector3.zero, Vector3.one, false);

		//--------------------------------------------------		
		// 枠の左右の点線.
		//--------------------------------------------------		
		sprite = Util.CreateSprite("dashed_line_left", this.gameObject, this.mAtlas);
		Util.SetSpriteInfo(sprite, "228", mPageDepth + 1, new Vector3(-242.0f, -45.0f, 0.0f), Vector3.one, false);
		sprite = Util.CreateSprite("dashed_line_right", this.gameObject, this.mAtlas);
		Util.SetSpriteInfo(sprite, "228", mPageDepth + 1, new Vector3(242.0f, -45.0f, 0.0f), Vector3.one, false);
		
		//--------------------------------------------------		
		// ページャー.
		//--------------------------------------------------		
		float pagerY = mPagePosY - 425.0f;
		// Page dots: one sprite per PAGE_POS entry at pagerY = -45 - 425 = -470, all hidden until
		// DoPageNaviEffect marks the current page and shows them.
		pg = Util.CreateGameObject("PageNavi", this.gameObject);
		pg.transform.localPosition = new Vector3(0.0f, pagerY, 0.0f);
		this.mPageNavi = new List<UISprite>();
		this.mPageNaviDepth = mPageDepth + 2;
		for(int i=0; i<PAGE_POS.Count; ++i)
		{
			string spriteName = "227";				
			Vector3 pos = new Vector3( PAGE_POS[i].x, PAGE_POS[i].y, 0.0f);
			sprite = Util.CreateSprite("Page_" + i, pg, atlas);
			Util.SetSpriteInfo(sprite, spriteName, this.mPageNaviDepth, pos, Vector3.one, false);
			mPageNavi.Add(sprite);
			
			// 初期非表示
			NGUITools.SetActive(sprite.gameObject, false);
		}
		
		sprite = Util.CreateSprite("dashed_line", this.gameObject, this.mAtlas);
		Util.SetSpriteInfo(sprite, "228", mPageDepth + 1, new Vector3(0.0f, pagerY - 25.0f, 0.0f), Vector3.one, false);
		sprite.type = UIBasicSprite.Type.Tiled;
		sprite.SetDimensions(600,10);
		
		// 複数ページの場合；
		if(GetMaxPage() > 1)
		{
			// パーツパーツアップデート
			StartUpdateParts();
			// With only one page the arrows and dots stay hidden; otherwise page 0 is marked as
			// current.
			StartPageNaviEffect(0, false);
		}
	}
	
	private void ContentsInit()
	{
		// 表示位置情報作成
		float posX = -(GRID_W * (MAX_COL - 1.0f) / 2.0f);
		float posY = 121.5f;
		ICON_POS.Clear();
		for(int i=0; i<MAX_ROW; i++)
		{
			for(int j=0; j<MAX_COL; j++)
			{
				Vector2 p = new Vector2(posX + j * GRID_W, posY - i * GRID_H);
				ICON_POS.Add(p);
			}
		}
		
		PAGE_POS.Clear();
		int max = GetMaxPage();
		// Centres the dots: with 3 pages posX = -40, so the dots sit at -40, 0 and 40; with 0
		// levels the list stays empty.
		posX = -((float) (max - 1) / 2.0f) * PAGER_W;
		posY = 0.0f;
		for(int i=0; i<max; i++)
		{
			Vector2 p = new Vector2(posX + i * PAGER_W, posY);
			PAGE_POS.Add(p);
		}
		
	}

	
	/// <summary>
	/// Builds one page whose root sits frameH / 2 = 250 below top, so with top.y = -45 the root is
	/// at y = -295; slots after the last level get a plain placeholder sprite.
	/// </summary>
	private UI_PAGE CreateContents(GameObject parent, Vector3 top , int depth , int pageIndex)
	{
		UI_PAGE newPage = new UI_PAGE(pageIndex);
			
		GameObject go = null;
		UISprite sprite = null;
		UIImageButton imageButton = null;
		string spriteName;
		
		int st = newPage.pageIndex * NumPerPage;
		
		float frameW = 600.0f;
		float frameH = 500.0f;
		
		// パネル作成.
		float ox = top.x;
		float oy = top.y - frameH / 2.0f;
		newPage.gameObject = Util.CreateGameObject("Op", parent);
		newPage.gameObject.transform.localPosition = new Vector3(ox, oy, 0.0f);
		
		// アイコン表示
		Vector3 posZero = new Vector3(0.0f, 0.0f, 0.0f);
		Vector3 pos;
		Vector3 transform = Vector3.one;

		for(int i=0; i<ICON_POS.Count; i++)
		{
			pos = new Vector3(ICON_POS[i].x, ICON_POS[i].y, 0.0f);
            // Example: on page 2, slot 3 shows level 2 * 8 + 3 = 19.
            int levelInfoIndex = (st + i);
            // レベル情報が存在しない場合は
            // からっぽを作る
			if(levelInfoIndex >= mLevelInfos.Count)
			{
				transform = Vector3.one;
				spriteName = "225";
				sprite = Util.CreateSprite("empty", newPage.gameObject, mAtlas);
				Util.SetSpriteInfo(sprite, spriteName, depth + 1, pos, transform, false);
			}
			// 存在する場合
            else
			{
				string rule_text = string.Empty;
				MPLevelInfo mLevelInfo = mLevelInfos[levelInfoIndex];
				// The rule picks the icon sprite and a localized caption built from the display
				// stage number; an unknown rule gets the placeholder sprite and an empty caption.
				switch((SeasonEvent4Dialog.RULE)mLevelInfo.Rule){
					case SeasonEvent4Dialog.RULE.JELLY:
						spriteName = "109";
						rule_text = string.Format(Localization.Get("MultiEvent_Rule_Menu_Jelly"), mLevelInfo.DispStageNumber);
						break;
					case SeasonEvent4Dialog.RULE.COLLECT:
						spriteName = "110";
						rule_text = string.Format(Localization.Get("MultiEvent_Rule_Menu_Ingredient"), mLevelInfo.DispStageNumber);
						break;
					case SeasonEvent4Dialog.RULE.HEART:
						spriteName = "108";
						rule_text = string.Format(Localization.Get("MultiEvent_Rule_Menu_Hug"), mLevelInfo.DispStageNumber);
						break;
					case SeasonEvent4Dialog.RULE.CAKE:
						spriteName = "221";
						rule_text = string.Format(Localization.Get("MultiEvent_Rule_Menu_Cake"), mLevelInfo.DispStageNumber);
						break;
					case SeasonEvent4Dialog.RULE.GUMMY:
						spriteName = "222";
						rule_text = string.Format(Localization.Get("MultiEvent_Rule_Menu_Gummy"), mLevelInfo.DispStageNumber);
						break;
					default:
						spriteName = "225";
						break;
				}
				

				transform = Vector3.one;
				// Each button is named after the level ID, and its click goes to
				// OnStageButtonPushed on the object passed to Init, so the stage choice is handled
				// outside this class.
				imageButton = Util.CreateJellyImageButton(string.Format("Stage_{0}", mLevelInfo.ID) , newPage.gameObject , mAtlas);
				Util.SetImageButtonInfo(imageButton
				                        , spriteName
				                        , spriteName
				                        , spriteName
				                        , depth + 2
				                        , pos
				                        , transform);
				Util.AddImageButtonMessage(imageButton, mTargetGameObject, "OnStageButtonPushed", UIButtonMessage.Trigger.OnClick);											
				// ステージ番号
				int numberImageIndex = 19 + mLevelInfo.DispStageNumber;
				sprite = Util.CreateSprite("stageNumber", imageButton.gameObject, mAtlas);
				Util.SetSpriteInfo(sprite
				                   , numberImageIndex.ToString()
				                   , depth + 3
				                   , new Vector3(35.0f, -35.0f, 0.0f), transform, false);
				
				// 枠に寄せる.
				sprite = Util.CreateSprite("rulename", imageButton.gameObject, mAtlas);
				Util.SetSpriteInfo(sprite, "223", depth + 1, new Vector3(0.0f, -70.0f, 0.0f), transform, false);
				
				// ルール名を表示
				UILabel rule_label = Util.CreateLabel("Name", sprite.gameObject, mFont);
				Util.SetLabelInfo(rule_label, rule_text
				                  , depth + 2, new Vector3(0.0f, -8.5f, 0.0f)
								  , 16, 0, 0, UIWidget.Pivot.Center);
				rule_label.color = Color.white;
			}
		}
		
		//--------------------------------------------------		
		// ページャー.
		//--------------------------------------------------		
		spriteName = "224";
		
		// 左矢印.
		go = Util.CreateGameObject("LA", newPage.gameObject);
		// The arrows sit at the frame edges (±300). The right arrow reuses the same sprite,
		// flipped by scale x = -1. Both start inactive until DoUpdateParts shows them, and their
		// clicks reach OnPagePrev or OnPageNext on this object.
		go.transform.localPosition = new Vector3(-frameW / 2.0f, 0.0f, 0.0f);
		go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		imageButton = Util.CreateJellyImageButton("LArrow", go, this.mAtlas);
		Util.SetImageButtonInfo(imageButton, spriteName, spriteName, spriteName, depth + 2, posZero, Vector3.one);
		NGUITools.SetActive(imageButton.gameObject, false);
		Util.AddImageButtonMessage(imageButton, gameObject, "OnPagePrev", UIButtonMessage.Trigger.OnClick);
		newPage.LA = imageButton;
		
		// 右矢印.
		go = Util.CreateGameObject("RA", newPage.gameObject);
		go.transform.localPosition = new Vector3(frameW / 2.0f, 0.0f, 0.0f);
		go.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
		imageButton = Util.CreateJellyImageButton("RArrow", go, mAtlas);
		Util.SetImageButtonInfo(imageButton, spriteName, spriteName, spriteName, depth + 2, posZero, Vector3.one);
		NGUITools.SetActive(imageButton.gameObject, false);
		Util.AddImageButtonMessage(imageButton, gameObject, "OnPageNext", UIButtonMessage.Trigger.OnClick);
		newPage.RA = imageButton;
		return newPage;
	}

	/// <summary>
	/// スクロールチェック
	/// </summary>
	private bool CheckScroll()
	{
		// 1ページだけならスクロールしない.
		if(GetMaxPage() <= 1)
			return false;

		bool result = false;
		// A fresh state change clears the latch, so after a slide a new drag can turn the page
		// again.
		if(mState.IsChanged())
			mPageMoved = false;
		
		// ドラッグ.
		if(mGame.mTouchWasDrag && !mPageMoved)
		{
			Vector2 dragThreshold = mGame.mTouchPos - mGame.mTouchPosOld;
			// Each frame's drag length is given the sign of its x direction and scaled by 0.08,
			// then subtracted, so dragging left raises the angle toward "next". Example: 130 px of
			// leftward drag in total gives 10.4 > 10, so the next page opens.
			mScrollAngle -= (Mathf.Abs(dragThreshold.magnitude) * ((dragThreshold.x < 0.0f )? -1.0f : 1.0f)) * 0.08f;
			
			// ドラッグ長さがある程度で次ページへ.
			if(mScrollAngle > 10.0f){
				mScrollAngle = 0.0f;
				mPageMoved = true;
				result = true;
				mState.Change(STATE.PAGE_NEXT);
			}
			// ドラッグ長さがある程度で前ページへ.
			else if(mScrollAngle < -10.0f){
				mScrollAngle = 0.0f;
				mPageMoved = true;
				result = true;
				mState.Change(STATE.PAGE_PREV);
			}
		}
		
		// リリース.
		if(mGame.mTouchCnd == false)
		{
			mPageMoved = false;
			mScrollAngle = 0.0f;
		}
		return result;
	}
	
	/// <summary>
	/// ページ移動開始
	/// </summary>
	private void OnPageMoveStart(int offset)
	{
		// SE再生.
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_MAP_PAGE, -1, 1.0f);
		
		// 前後連続で移動可能にしないといけないので、TweenPositionは使わない
		int max = GetMaxPage();
		// The page index wraps: with max = 3, page 2 + 1 gives 0 and page 0 - 1 gives 2; adding
		// max keeps the left side from going negative.
		int newIndex = (mPage.pageIndex + offset + max) % max;
		mScrollAngle = 0.0f;
		mScrollSpeed = SCROLL_SPEED;
		// The new page starts one screen away on the side it slides in from.
		mScrollVolume = Util.LogScreenSize().x * offset;
			
		// ページアイコン再演出
		StopUpdateParts();
		StartPageNaviEffect(newIndex);
		
		// 現在のページ退場
		mOldPage = mPage;
		
		// 新しいページ表示開始
		mPage = CreateContents(gameObject, new Vector3(mScrollVolume, mPagePosY, 0.0f), mPageDepth, newIndex);
	}
	
	/// <summary>
	/// ページ移動
	/// </summary>
	private bool OnPageMoving()
	{
		// 現在のページと入れ替えわるページの移動.
		mScrollAngle += Time.deltaTime * mScrollSpeed;
		
		// PageIn: 終了（＝OldPageはPageOut:終了）
		bool finisheD = false;
		// Clamping makes the last frame land exactly on the final positions.
		if(mScrollAngle >= 90.0f)
		{
			mScrollAngle = 90.0f;
			finisheD = true;
		}

		// At 0° volume is 0 and at 90° it is -mScrollVolume, so the new page moves from
		// mScrollVolume to 0 and the old page from 0 to -mScrollVolume. Example: width 640, next
		// page, 30° gives volume -320, the new page at 320 and the old one at -320.
		float volume = -1.0f * mScrollVolume * Mathf.Sin(Mathf.Deg2Rad * (this.mScrollAngle));
		
		Vector3 pos;
		// 新しい現PAGE
		pos = mPage.gameObject.transform.localPosition;
		mPage.gameObject.transform.localPosition = new Vector3(mScrollVolume + volume, pos.y, pos.z);
		
		// 古い旧PAGE
		pos = mOldPage.gameObject.transform.localPosition;
		mOldPage.gameObject.transform.localPosition = new Vector3(volume, pos.y, pos.z);

		return finisheD;
	}

	/// <summary>
	/// ページ移動完了
	/// </summary>
	private void OnPageMoveFinish()
	{
		// ページ削除
		mOldPage.Destroy();
		// Once the old page is gone, the new page's arrows fade in.
		mOldPage = null;
					
		// パーツパーツアップデート
		StartUpdateParts();
		mPageMoved = false;
		mScrollAngle = 0.0f;
	}
	
	/// <summary>
	/// 最大ページ数
	/// </summary>
	private int GetMaxPage()
	{
		// Ceiling division: 17 levels give 2 + 1 = 3 pages, 16 give 2, and 0 give 0.
		int cnt = mLevelInfos.Count / NumPerPage + (mLevelInfos.Count % NumPerPage == 0 ? 0 : 1);
		return cnt;
	}
	
	/// <summary>
	/// パーツ再生更新ストップ
	/// </summary>
	private void StopUpdateParts()
	{
		// Stopping the coroutine and dropping its sprite list lets a fade be cut off halfway
		// without the list leaking into the next run.
		if(mUpdatePartsCoroutine != null){
			StopCoroutine(mUpdatePartsCoroutine);
			mUpdatePartsCoroutine = null;
		}
		
		if(mUpdateSprites != null){
			mUpdateSprites.Clear();
			mUpdateSprites = null;
		}
	}
	
	/// <summary>
	/// パーツ再生更新開始
	/// </summary>
	private void StartUpdateParts()
	{
		// Any running fade is stopped first, so only one coroutine ever writes the arrow colours.
		StopUpdateParts();
		mUpdatePartsCoroutine = this.StartCoroutine(DoUpdateParts());
	}
	
	/// <summary>
	/// パーツ再生更新
	/// </summary>
	private IEnumerator DoUpdateParts()
	{
		mUpdatePartsAngle = 0.0f;
		mUpdateSprites = new List<UISprite>();
		// Gathers every sprite under both arrows, inactive ones too, and sets them to alpha 0
		// before the arrows are shown, so the arrows appear transparent and then fade in.
		ConstructUISprites(ref mUpdateSprites, ((UIImageButton)mPage.LA).gameObject.GetComponentsInChildren(typeof(UISprite), true));
		ConstructUISprites(ref mUpdateSprites, ((UIImageButton)mPage.RA).gameObject.GetComponentsInChildren(typeof(UISprite), true));
		UpdateUISpritesColor(ref mUpdateSprites, 0.0f);

		NGUITools.SetActive(((UIImageButton)mPage.LA).gameObject, true);
		NGUITools.SetActive(((UIImageButton)mPage.RA).gameObject, true);
		// Waits one frame before the fade begins.
		yield return 0;
		
		while(mUpdatePartsAngle < 90.0f)
		{
			mUpdatePartsAngle += Time.deltaTime * FADE_SPEED;
			// Alpha follows sin(angle), rising quickly at first; after the loop it is forced to
			// exactly 1.
			float alpha = Mathf.Sin(Mathf.Deg2Rad * (this.mUpdatePartsAngle));		
			UpdateUISpritesColor(ref mUpdateSprites, alpha);
			yield return 0;
		}
		UpdateUISpritesColor(ref mUpdateSprites, 1.0f);
		yield break;
	}
	
	/// <summary>
	/// ページ下部演出開始
	/// </summary>
	/// <param name="newPageIndex">新しいページ番号</param> 
	private void StartPageNaviEffect(int newPageIndex, bool sequency = true)
	{
		StopPageNaviEffect();
		mPageNaviEffectCoroutine = this.StartCoroutine(DoPageNaviEffect(newPageIndex, sequency));
	}
	
	/// <summary>
	/// ページ下部演出ストップ
	/// </summary>
	private void StopPageNaviEffect()
	{
		if(mPageNaviEffectCoroutine != null){
			StopCoroutine(mPageNaviEffectCoroutine);
			mPageNaviEffectCoroutine = null;
		}
	}
	
	/// <summary>
	/// ページ下部演出
	/// </summary>
	/// <param name="newPageIndex">新しいページ番号</param> 
	private IEnumerator DoPageNaviEffect(int newPageIndex, bool sequency)
	{
		for(int i=0; i<this.mPageNavi.Count; i++)
		{
			UISprite sprite = mPageNavi[i];
			// The current page's dot gets "226" and every other dot gets "227"; all dots are shown
			// in the coroutine's first step, as it never yields before finishing.
			string spriteName = (i == newPageIndex) ? "226" : "227";
			Vector3 pos = new Vector3( PAGE_POS[i].x, PAGE_POS[i].y, 0.0f);
			Util.SetSpriteInfo(sprite, spriteName, this.mPageNaviDepth, pos, Vector3.one, false);

			NGUITools.SetActive(sprite.gameObject, true);
		}
		yield break;
	}
	
	/// <summary>
	/// サブコンテンツからUISpriteを全てピックアップ
	/// </summary>
	private void ConstructUISprites(ref List<UISprite> sprites, Component[] children)
	{
		// Only UISprite components are kept; a null or empty array adds nothing.
		if(children != null && children.Length > 0)
		{
			for(int i=0; i<children.Length; i++)
			{
				UISprite sp = children[i] as UISprite;
				if(sp == null)
					continue;
				sprites.Add(sp);
			}
		}
	}
	
	/// <summary>
	/// UISpriteの集合を全体順に更新
	/// </summary>
	private void UpdateUISpritesColor(ref List<UISprite> sprites, float alpha)
	{
		// Sets each sprite to white with the given alpha, replacing any tint; a null list, such as
		// after StopUpdateParts, does nothing.
		if(sprites == null)
			return;
		foreach(UISprite sp in sprites){
			sp.color = new Color(1.0f, 1.0f, 1.0f, alpha);
		}
	}
	
}
