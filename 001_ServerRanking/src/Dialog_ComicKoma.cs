/*
 * Shows one comic panel enlarged in a dialog. Create validates the panel's thumbnail in the comic
 * view and builds the dialog. Start zooms the panel out of that thumbnail and enables input once
 * the dialog animation ends. Swipes and the cursor buttons page to neighbouring panels by sliding
 * a clone out and the real panel in. Locked panels show a mask and a ticket cost, and unlocking
 * goes through a sub-dialog. Closing shrinks the panel back onto its thumbnail. The flags paging
 * and mDisableBackKey gate every user action while an animation runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SelvanoLib.Unity;

public class Dialog_ComicKoma : UIController {
	public enum MODE {
		NORMAL = 0,
		UNLOCK,
	};
	private float mScrollSpeed;
	private float mScrollAngle;
	private float mScrollVolume;
	/// <summary>
	/// True from the start of a page slide until OnPageAnimationFinished runs; blocks further
	/// paging and unlocking.
	/// </summary>
	private bool paging;
	/// <summary>
	/// Blocks the back key, closing and cursor paging during the intro, the close and the unlock
	/// flow, not only the back key.
	/// </summary>
	private bool mDisableBackKey;
	/// <summary>
	/// Indexed directly by panel id in KomaSet, OnTapUnlock and UpdateCursor, so ids double as list
	/// positions.
	/// </summary>
	private List<ComicData> mPageComicDatas;
	private DialogBase dialog;

	private int mComicId;
	private int mKomaId;
	/// <summary>
	/// Layout captured in Start before KomaSet resizes anything; KomaSet and page slides fit and
	/// reset against these values.
	/// </summary>
	private Vector3 mBaseKomaPos;
	private Vector3 mBaseKomaScale;
	private int mBaseKomaWidth;
	private int mBaseKomaHeight;
	private int mBaseTextBackHeight;
	private int mBaseTextHeight;
	private string mBaseInputHelpText;
	#region Inspector/Editor参照用変数
	[SerializeField] private GameObject mKoma;
	private UISprite mKomaSprite;
	[SerializeField] private MODE mMode;
	[SerializeField] GameObject leftCursorGO;
	[SerializeField] GameObject rightCursorGO;

	[SerializeField] UISsSprite komaOpenAnime = null;

	private int adddepth;

	#endregion
	#region 非Inspector/Editor参照用変数

	private KomaMover mKomaMover;

	#endregion

	#region プロパティ
	#endregion

	#region メソッド

	private Dialog_ComicList mComicList;
	private GameObject mViewGO;
	// インスタンス生成の手続きはここに記入する(ハードコーディング前提).
	public static Dialog_ComicKoma Create(Transform parent, int _adddepth, int _comicid, int _startKomaId, Dialog_ComicList _comiclist, GameObject _viewGaomeObject, MODE _mode, System.Action didClose) {
		var komaname = ComicUtil.GetGameObjectNameFromKomaID(_startKomaId);
		var komatrs = _viewGaomeObject.transform.Find(komaname);
		if(komatrs == null) {
			JALTAROLog.E(komaname + " is not found ");
			return null;
		}
		var warikomaSpr = komatrs.gameObject.GetComponent<UISprite>();
		if(warikomaSpr == null) {
			JALTAROLog.E(komaname + " is not UISprite");
			return null;
		}

		var obj = Instantiate(Resources.Load("UI/Comic/Dialog_ComicKoma")) as GameObject;
		obj.transform.SetParent(parent.transform, false);
		var comp = obj.GetComponent<Dialog_ComicKoma>();

		comp.adddepth = _adddepth;
		comp.mComicList = _comiclist;
		comp.mViewGO = _viewGaomeObject;
		comp.mComicId = _comicid;
		comp.mKomaId = _startKomaId;
		comp.mMode = _mode;

		// ダイアログ制御.
		{
			// Opening and closing are immediate and auto animation is off, because Start and
			// CloseAnime animate the panel themselves.
			comp.dialog = obj.AddComponent<DialogBase>();
			comp.dialog.IsAutoDestroy = true;
			comp.dialog.IsAutoPlayAnim = false;
			comp.dialog.SetOpenImmediate(true);
			comp.dialog.SetOpenSeEnable(false);
			comp.dialog.SetCloseImmediate(true);
			comp.dialog.DidCloseFinishedEvent += (a) => { didClose(); };
			// The back key goes through DidTapClose, so it obeys the same guards as the close
			// button.
			comp.dialog.DidTapBackKeyEvent += (a) => {
				if(comp.mDisableBackKey) {
					return;
				}
				comp.DidTapClose();
			};
		}

		return comp;
	}
	
	protected void OnDestroy() {
		base.OnDestroy();
	}

	IEnumerator Start() {
		// The trailing true argument is passed as-is to the helper; the resulting list must cover
		// every panel id that paging can reach.
		mPageComicDatas = ComicDataHelper.ToListForComicID(SingletonMonoBehaviour<GameMain>.Instance.ComicDatas, mComicId, true);

		InitDisp();

		// Input stays off until the intro zoom and the dialog animation have finished.
		IsEnableButtons = false;
		mDisableBackKey = true;

		mKomaSprite = Sprites["KomaSpr"].GetComponent<UISprite>();
		mBaseKomaPos = mKoma.transform.localPosition;
		mBaseKomaScale = mKoma.transform.localScale;
		mBaseKomaWidth = mKomaSprite.width;
		mBaseKomaHeight = mKomaSprite.height;
		mBaseTextBackHeight = Sprites["TextBack"].height;
		mBaseTextHeight = Labels["Text"].height;
		mBaseInputHelpText = Labels["helptext"].text;

		bool tweening = false;
		switch(mMode) {
		case MODE.NORMAL:
		default: {
			string komaname = ComicUtil.GetGameObjectNameFromKomaID(mKomaId);
			Transform komatrs = mViewGO.transform.Find(komaname);
			if(komatrs != null) {
				UISprite warikomaSpr = komatrs.gameObject.GetComponent<UISprite>();
				if(warikomaSpr != null) {
					// The panel is fitted into the base box with its atlas aspect kept: wid is the
					// fitted height and w_wid is the fitted width. Example with a 600x400 box and
					// a 200x300 atlas image: aspect 1.5 gives a height of 900, which exceeds 400,
					// so the width becomes 600*400/900≈266.7 and the height becomes 400.
					float imgAspect = ((float)warikomaSpr.GetAtlasSprite().height / (float)warikomaSpr.GetAtlasSprite().width);
					float wid = (int)(mBaseKomaWidth * imgAspect);
					float w_wid = (float)mBaseKomaWidth;
					if(wid > mBaseKomaHeight) {
						float ratio = mBaseKomaHeight / wid;
						w_wid *= ratio;
						wid = mBaseKomaHeight;
					}

					// Starting at thumbnail size over fitted size, the scale tweens to 1 so the
					// panel appears to grow out of its thumbnail.
					float scaleFactorX = warikomaSpr.width / w_wid;
					float scaleFactorY = warikomaSpr.height / wid;
					mKoma.transform.localScale = new Vector3(scaleFactorX, scaleFactorY, 1.0f);

					iTween.ScaleTo(mKoma, iTween.Hash(
						"islocal", true,
						"scale", Vector3.one,
						"easeType", iTween.EaseType.linear,
						"loopType", iTween.LoopType.none,
						"time", 0.25f));

					// The panel's current position is the target. The start position is the
					// thumbnail's position summed through two parent levels into this dialog's
					// parent space.
					Vector3 targetpos = mKoma.transform.localPosition;
					mKoma.transform.localPosition = komatrs.transform.localPosition
						+ komatrs.transform.parent.localPosition
						+ komatrs.transform.parent.parent.localPosition - mKoma.transform.parent.transform.localPosition;

					iTween.MoveTo(mKoma, iTween.Hash(
						"islocal", true,
						"position", targetpos,
						"easeType", iTween.EaseType.linear,
						"loopType", iTween.LoopType.none,
						"time", 0.25f));


					Sprites["TextBack"].color = new Color(1, 1, 1, 0);
					TweenAlpha.Begin(Sprites["TextBack"].gameObject, 0.5f, 1.0f);
					tweening = true;
				}
			}
		}
		break;
		case MODE.UNLOCK: // アンロック演出.
		{
		}
		break;
		}
		// Runs for every mode, after the tweens have started, so the sprite content is set while
		// the zoom plays.
		KomaSet(mKomaId, mKoma);

		if(tweening) {
			yield return new WaitForSeconds(0.25f);
		}

		UpdateCursor();

		switch(mMode) {
		case MODE.NORMAL:
			break;
		case MODE.UNLOCK:
			break;
		}

		SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_DIALOG_OPEN, -1, 1f);

		// Waits for the dialog to finish initialising before restarting its animation, then waits
		// for that animation to end before enabling input.
		while(!dialog.IsInitEnd) {
			dialog.WaitJellyAnim();
			yield return null;
		}

		dialog.Restart();
		while(dialog.IsPlayAnim) {
			yield return null;
		}

		IsEnableButtons = true;
		mDisableBackKey = false;
	}

	/// <summary>
	/// Configures _koma for the given panel id. Every early return leaves mKomaMover null, which
	/// turns off the drag check in CheckScroll.
	/// </summary>
	private void KomaSet(int _komaid, GameObject _koma, bool fade=false) {
		mKomaMover = null;

		UISprite spr = _koma.transform.Find("KomaSpr").gameObject.GetComponent<UISprite>();
		UISprite mask = _koma.transform.Find("Mask").gameObject.GetComponent<UISprite>();

		// ビューのUIからスプライト名を引っ張ってくる.
		string komaname = ComicUtil.GetGameObjectNameFromKomaID(_komaid);
		Transform komatrs = mViewGO.transform.Find(komaname);
		if(komatrs == null) {
			JALTAROLog.E(komaname + " is not found ");
			return;
		}
		UISprite warikomaSpr = komatrs.gameObject.GetComponent<UISprite>();
		if(warikomaSpr == null) {
			JALTAROLog.E(komaname + " is not UISprite");
			return;
		}

		// Fetched before the lock check, because both branches read the message or the ticket
		// count from it.
		ComicData _data = mPageComicDatas[_komaid];
		if(mComicList.IsKomaOpen(mComicId, _komaid)) {
			spr.gameObject.SetActive(true);
			mask.gameObject.SetActive(false);
			Sprites["unlockbtnimg"].transform.parent.gameObject.SetActive(false);

			// Over becomes true only when the fitted height is below the box height. Example: a
			// 300x150 image in a 600x400 box fits at 600x300, so the zoom limit is 400/300≈1.33
			// and dragging stays enabled.
			bool over = false;
			spr.atlas = warikomaSpr.atlas;
			spr.spriteName = warikomaSpr.spriteName;

			float imgAspect = ((float)warikomaSpr.GetAtlasSprite().height / (float)warikomaSpr.GetAtlasSprite().width);
			float wid = (int)(mBaseKomaWidth * imgAspect);
			float w_wid = (float)mBaseKomaWidth;
			if(wid > mBaseKomaHeight) {
				float ratio = mBaseKomaHeight / wid;
				w_wid *= ratio;
				wid = mBaseKomaHeight;
			}
			if(wid < mBaseKomaHeight) {
				over = true;
			}
			spr.height = (int)wid;
			spr.width = (int)w_wid;

			KomaMover mover = spr.gameObject.GetComponent<KomaMover>();
			// Uses the already-truncated sprite height, so the zoom limit is the ratio that fills
			// the box vertically.
			float max_zoom = (float)mBaseKomaHeight / (float)spr.height;
			mover.MaxZoom = max_zoom;

			mover.LimitXYEnable = true;
			mover.LimitRect = new Rect(Vector2.zero, new Vector2((float)mBaseKomaWidth, (float)mBaseKomaHeight));
			mKomaMover = mover;

			Labels["Text"].text = _data.Message;
			// The text background grows by exactly as much as the label exceeds its base height,
			// and never shrinks below the base.
			if(Labels["Text"].height > mBaseTextHeight) {
				Sprites["TextBack"].height = mBaseTextBackHeight + (Labels["Text"].height - mBaseTextHeight);
			} else {
				Sprites["TextBack"].height = mBaseTextBackHeight;
			}

			if(over) {
				Labels["helptext"].text = mBaseInputHelpText;
				mover.Disable = false;
			} else {
				Labels["helptext"].text = string.Empty;
				mover.Disable = true;
			}
			if(fade) {
				spr.color = new Color(1, 1, 1, 0);
				TweenAlpha.Begin(spr.gameObject, 1.0f, 1.0f);
			}
		} else {
			spr.gameObject.SetActive(false);
			mask.gameObject.SetActive(true);
			Sprites["unlockbtnimg"].transform.parent.gameObject.SetActive(true);
			// The unlock button is reset each time a locked panel is shown, because paging reuses
			// the same button.
			Buttons["Unlock"].gameObject.GetComponent<JellyUIButton>().Reset();

			float imgAspect = ((float)warikomaSpr.GetAtlasSprite().height / (float)warikomaSpr.GetAtlasSprite().width);
			float wid = (int)(mBaseKomaWidth * imgAspect);
			float w_wid = (float)mBaseKomaWidth;
			if(wid > mBaseKomaHeight) {
				float ratio = mBaseKomaHeight / wid;
				w_wid *= ratio;
				wid = mBaseKomaHeight;
			}
			// Same fit as the unlocked branch, so the mask covers the area the image will occupy.
			mask.height = (int)wid;
			mask.width = (int)w_wid;

			// 必要チケット数.
			Labels["NeedTextNum"].text = string.Empty + _data.UnlockTicketNum;
			Labels["Text"].text = string.Empty;
			Sprites["TextBack"].height = mBaseTextBackHeight;
			Labels["helptext"].text = string.Empty;
		}
		
		// CloseAnime derives its shrink scale from this sprite.
		mKomaSprite = spr;
		NGUITools.AddWidgetCollider(Sprites["TextBack"].gameObject);
	}

	void Update() {
		CheckScroll();
	}

	private void CheckScroll() {
		// && binds tighter than ||. Scrolling is suppressed by a multi-touch, or by a drag on an
		// enabled mover of the current panel.
		if(SingletonMonoBehaviour<GameMain>.Instance.mTouchCount > 1 || mKomaMover != null && mKomaMover.Disable == false && mKomaMover.IsDragging) {
			mScrollAngle = 0.0f;
			return;
		}

		if(SingletonMonoBehaviour<GameMain>.Instance.mTouchWasDrag) {
			Vector2 diff = SingletonMonoBehaviour<GameMain>.Instance.mTouchPos - SingletonMonoBehaviour<GameMain>.Instance.mTouchPosOld;
			// A leftward drag raises the angle and a rightward drag lowers it, at 0.08 per pixel.
			// Example: 50 px left per frame adds 4, so the third frame reaches 12 and pages right.
			mScrollAngle -= Mathf.Abs(diff.magnitude) * (diff.x < 0 ? -1.0f : 1.0f) * 0.08f;
			if(mScrollAngle > 10.0f) {
				mScrollAngle = 0.0f;
				OnRightCursorTap();
			} else if(mScrollAngle < -10.0f) {
				mScrollAngle = 0.0f;
				OnLeftCursorTap();
			}
		}
		// Releasing the touch discards any partial swipe.
		if(!SingletonMonoBehaviour<GameMain>.Instance.mTouchCnd) {
			mScrollAngle = 0.0f;
		}
	}

	public void OnLeftCursorTap() {
		if(paging) {
			return;
		}
		if(mDisableBackKey) {
			return;
		}
		// The move only proceeds if a thumbnail with the previous id exists in the view, so the
		// view's objects define the paging bounds.
		int next = mKomaId - 1;

		string komaname = ComicUtil.GetGameObjectNameFromKomaID(next);
		Transform komatrs = mViewGO.transform.Find(komaname);
		if(komatrs == null) {
			return;
		}

		Labels["helptext"].text = string.Empty;


		// The clone keeps the outgoing panel's look and slides 2400 units off to the right over 1
		// s, independent of mKoma.
		GameObject outKoma = GameObject.Instantiate(mKoma) as GameObject;
		outKoma.transform.SetParent(this.transform, false);
		outKoma.transform.localPosition = mKoma.transform.localPosition;
		TweenResponce outResponce = outKoma.AddComponent<TweenResponce>();
		outResponce.parentObject = outKoma;

		TweenUtil.MoveBy(outKoma, new Vector3(2400, 0, 0), iTween.EaseType.linear, iTween.LoopType.none, 1.0f, "OnEndAnimeEnd");

		// Reconfigures mKoma before it is repositioned; it then enters from -600 and reaches its
		// base position after 0.25 s, when paging is cleared.
		KomaSet(next, mKoma);
		
		paging = true;

		mKoma.transform.localPosition = mBaseKomaPos;
		mKoma.transform.localScale = mBaseKomaScale;
		mKoma.transform.localPosition = mKoma.transform.localPosition + new Vector3(-600, 0, 0);
		TweenUtil.MoveBy(mKoma.gameObject, new Vector3(600, 0, 0), iTween.EaseType.linear, iTween.LoopType.none, 0.25f, this.gameObject, "OnPageAnimationFinished");

		// Updated after KomaSet so that UpdateCursor sees the new id.
		mKomaId = next;
		
		UpdateCursor();
		
		SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_MAP_PAGE, -1, 0.5f);
	}

	public void OnRightCursorTap() {
		if(paging) {
			return;
		}
		if(mDisableBackKey) {
			return;
		}
		// Mirror of OnLeftCursorTap: the clone leaves to the left and the new panel enters from
		// the right.
		int next = mKomaId + 1;

		string komaname = ComicUtil.GetGameObjectNameFromKomaID(next);
		Transform komatrs = mViewGO.transform.Find(komaname);
		if(komatrs == null) {
			return;
		}
		
		Labels["helptext"].text = string.Empty;
		
		GameObject outKoma = GameObject.Instantiate(mKoma) as GameObject;
		outKoma.transform.SetParent(this.transform, false);
		outKoma.transform.localPosition = mKoma.transform.localPosition;
		TweenResponce outResponce = outKoma.AddComponent<TweenResponce>();
		outResponce.parentObject = outKoma;
		
		TweenUtil.MoveBy(outKoma, new Vector3(-2400, 0, 0), iTween.EaseType.linear, iTween.LoopType.none, 1.0f, "OnEndAnimeEnd");

		KomaSet(next, mKoma);

		paging = true;
		
		mKoma.transform.localPosition = mBaseKomaPos;
		mKoma.transform.localScale = mBaseKomaScale;
		mKoma.transform.localPosition = mKoma.transform.localPosition + new Vector3(600, 0, 0);
		TweenUtil.MoveBy(mKoma.gameObject, new Vector3(-600, 0, 0), iTween.EaseType.linear, iTween.LoopType.none, 0.25f, this.gameObject, "OnPageAnimationFinished");
		
		mKomaId = next;
		
		UpdateCursor();
		
		SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_MAP_PAGE, -1, 0.5f);
	}

	private void UpdateCursor() {
		// Checked in order, so id 1 or below hides only the left cursor even when the list is
		// short. Ids at Count-1 and above hide the right cursor.
		if(mKomaId <= 1) {
			leftCursorGO.SetActive(false);
			rightCursorGO.SetActive(true);
		} else if(mKomaId >= (mPageComicDatas.Count-1)) {
			leftCursorGO.SetActive(true);
			rightCursorGO.SetActive(false);
		} else {
			leftCursorGO.SetActive(true);
			rightCursorGO.SetActive(true);
		}
	}


	public void OnTapUnlock() {
		if(paging) {
			return;
		}
		// The back key stays disabled until the unlock flow ends: right away if nothing was
		// unlocked, otherwise when the open animation finishes.
		mDisableBackKey = true;
		bool unlocked = false;
		// The first callback only records that unlocking began. The second runs when the
		// sub-dialog finishes and acts on that flag.
		Dialog_ComicKomaUnlock.Create(this.transform, 60, mPageComicDatas[mKomaId].UnlockTicketNum, mComicId, mKomaId,
			() => {
			// コマの解放開始.
				unlocked = true;
			}, 
			() => { 
			// Finish
				if(unlocked) {
					komaOpenAnime.gameObject.SetActive(true);
					// Cleared before loading so that a repeated unlock replays the animation from
					// a fresh load.
					komaOpenAnime.Animation = null;
					komaOpenAnime.Animation = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.COMICLIST_KOMAOPEN);
					komaOpenAnime.PlayCount = 1;
					komaOpenAnime.Play();
					komaOpenAnime.AnimationFinished = (_p) => {
						mDisableBackKey = false;
					};

					SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_GOODJOB, 3, 1f);

					// Redraws the same panel as unlocked with a 1 s fade-in, then updates the list
					// view.
					KomaSet(mKomaId, mKoma, true);

					if(mComicList != null) {
						mComicList.UnlockKomaDisplay(mKomaId);
					}
				} else {
					mDisableBackKey = false;
				}
			}
		);
	}


	/// <summary>
	/// Invoked by name as the completion callback of the incoming panel's slide.
	/// </summary>
	private void OnPageAnimationFinished() {
		paging = false;
	}

	#region Private Methdos
	/// <summary>
	/// 個別初期化.
	/// </summary>
	private void InitDisp() {
		this.InitSprites();
		this.InitButtons();
		this.InitLabels();
		// Depth is raised by the value given to Create so that this dialog layers above its
		// parent.
		this.AddDepthAllWidget(adddepth);
		this.RegistAtlasToSDGraphics();
	}
	#endregion

	public void DidTapClose() {
		if(mDisableBackKey) {
			return;
		}
		if(dialog == null) {
			return;
		}
		// A disabled collider on Cancel is treated as closing not being allowed at the moment.
		if(Buttons != null && !Buttons["Cancel"].GetComponent<Collider>().enabled) {
			return;
		}

		IsEnableButtons = false;
		StartCoroutine(CloseAnime());
	}

	private IEnumerator CloseAnime() {
		Labels["helptext"].text = string.Empty;
		mDisableBackKey = true;

		bool tweening = false;
		string komaname = ComicUtil.GetGameObjectNameFromKomaID(mKomaId);
		Transform komatrs = mViewGO.transform.Find(komaname);
		if(komatrs != null) {
			UISprite warikomaSpr = komatrs.gameObject.GetComponent<UISprite>();
			if(warikomaSpr != null) {
				// The scale is relative to the current displayed sprite, so the panel shrinks
				// exactly onto its thumbnail over 0.15 s.
				float scaleFactorX = warikomaSpr.width / (float)mKomaSprite.width ;
				float scaleFactorY = warikomaSpr.height / (float)mKomaSprite.height;

				iTween.ScaleTo(mKoma, iTween.Hash(
					"islocal", true,
					"scale", new Vector3(scaleFactorX, scaleFactorY, 1.0f),
					"easeType", iTween.EaseType.linear,
					"loopType", iTween.LoopType.none,
					"time", 0.15f));

				Vector3 targetpos = komatrs.transform.localPosition
					+ komatrs.transform.parent.localPosition
					+ komatrs.transform.parent.parent.localPosition - mKoma.transform.parent.transform.localPosition;

				iTween.MoveTo(mKoma, iTween.Hash(
					"islocal", true,
					"position", targetpos,
					"easeType", iTween.EaseType.linear,
					"loopType", iTween.LoopType.none,
					"time", 0.15f));

				TweenAlpha.Begin(Sprites["TextBack"].gameObject, 0.05f, 0.0f);
				tweening = true;
			}
		}

		if(tweening) {
			yield return new WaitForSeconds(0.15f);
		}

		// Called only after the tween wait, so the shrink is visible. With IsAutoDestroy set, the
		// didClose callback from Create follows.
		dialog.Close();
		
		SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
	}

	#endregion
}
