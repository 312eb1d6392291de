/*
 * Shows a comic in a dialog and animates the panels that have just been unlocked. Create loads the
 * dialog prefab and stores the comic id, the unlock counts and the comic prefab. It also attaches
 * a DialogBase and routes its close and back-key events. Start builds the view through
 * ChangeCoroutine, waits for the dialog's open animation, then reveals the queued panels and may
 * play a completion animation and confirm dialog. Only after all of that does it re-enable buttons
 * and the back key and fire the open callback. ChangeCoroutine fills the paired effect lists that
 * UnlockEffectCoroutine later consumes by index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Dialog_MissionMansionUnlockComic : SelvanoLib.Unity.UIController
{
	/// <summary>
	/// Read after ChangeCoroutine; when true, Start stops before the open animation and leaves
	/// input disabled.
	/// </summary>
	bool mFailed			= false;
	/// <summary>
	/// Held true during the whole opening sequence so neither the back key nor DidTapClose can
	/// close the dialog mid-effect.
	/// </summary>
	bool mDisableBackKey	= false;

	DialogBase dialog;

	int mComicID;
	List<ComicData> mPageComicDatas = null;

	[SerializeField]
	GameObject mBack = null;
	[SerializeField]
	GameObject mCompleted = null;
	[SerializeField]
	UILabel mKomaNumLabel = null;
	[SerializeField]
	UISsSprite mCompleteAnime = null;

	GameObject mComicView = null;

	GameObject mOriginalComicPrefab = null;

	/// <summary>
	/// Parallel lists: entry i of each is the same panel and its mask.
	/// </summary>
	List<GameObject> effectKomaGOList = new List<GameObject>();
	List<GameObject> effectMaskGOList = new List<GameObject>();

	/// <summary>
	/// Counts of paid panels unlocked before and after this unlock, in view order; with 2 and 4,
	/// two paid panels show at once and the next two get the reveal effect.
	/// </summary>
	int mBeforeUnlockNum = 0;
	int mUnlockNum = 0;

	bool mCompleteAnimeReq = false;

	Action mDidOpenEvent = null;

	Dictionary<string, GameObject> comicsDict = new Dictionary<string, GameObject>();

    public static Dialog_MissionMansionUnlockComic Create(Transform parent, int _id, int _beforeUnlockCount, int _unlockCount, 
        bool _completeanime, GameObject _comicPrefab, Action didOpen, Action<int> didClose)
    {
        GameObject go = Instantiate(Resources.Load("UI/MissionMansionEvent/Dialog_MissionMansionUnlockComic")) as GameObject;
		go.transform.SetParent(parent.transform, false);

         var d = go.GetComponent<Dialog_MissionMansionUnlockComic>();

		d.mComicID = _id;
		d.mBeforeUnlockNum = _beforeUnlockCount;
		d.mUnlockNum = _unlockCount;
		d.mCompleteAnimeReq = _completeanime;
		d.mOriginalComicPrefab = _comicPrefab;
		d.mDidOpenEvent = didOpen;

        d.dialog = go.AddComponent<DialogBase>();
        d.dialog.IsAutoDestroy = true;
        d.dialog.IsAutoPlayAnim = false;

        // Reports the id given to Create, which stays fixed even if Change later switches
        // mComicID.
        d.dialog.DidCloseFinishedEvent += (a) =>
        {
            didClose(_id);
        };

        d.dialog.DidTapBackKeyEvent += (a) =>
        {
            if (d.mDisableBackKey == true)
            {
                return;
            }

            d.DidTapClose();
        };

        return d;
    }

	protected void OnDestroy()
	{
		base.OnDestroy();
	}

    private IEnumerator Start()
    {
        this.InitDisp();

        this.IsEnableButtons = false;

		this.mDisableBackKey = true;

        // ChangeCoroutine never waits on a frame, so the view is complete when this returns.
        yield return this.StartCoroutine(this.ChangeCoroutine());

		if( mFailed )
		{
			yield break;
		}

        while (this.dialog.IsInitEnd == false)
        {
            this.dialog.WaitJellyAnim();
            yield return null;
        }

        this.dialog.Restart();

        while (this.dialog.IsPlayAnim == true)
        {
            yield return null;
        }

		// Short pause after the open animation before the first panel is revealed.
		yield return new WaitForSeconds(0.5f);

		yield return this.StartCoroutine(this.UnlockEffectCoroutine());


		if(	mCompleteAnimeReq	)
		{
			yield return this.StartCoroutine(this.CompleteEffectCoroutine());

			var cdlg = Util.CreateGameObject("ConfirmDialog", this.gameObject).AddComponent<ConfirmDialog>();
			var message = string.Format( Localization.Get("SeasonEvent6_SPComicCompleteDesc") );
			cdlg.Init( Localization.Get("SeasonEvent6_SPComicCompleteTitle"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true);
			// Clearing the captured local ends the wait loop below once the confirm dialog closes.
			cdlg.SetClosedCallback((ConfirmDialog.SELECT_ITEM item) =>
			{
				cdlg = null;
			});
			cdlg.SetBaseDepth(200);
			while(cdlg != null)
			{
				yield return null;
			}
		}
		this.IsEnableButtons = true;
		this.mDisableBackKey = false;

		if (this.mDidOpenEvent != null)
		{
			this.mDidOpenEvent();
		}
    }

	/// <summary>
	/// Destroys the current view and reloads page data for the new id, then rebuilds without
	/// waiting for the rebuild to finish.
	/// </summary>
	public void Change(int _id)
	{
		if(mComicView != null)
		{
			Destroy(mComicView);
			mComicView = null;
		}
		this.mComicID = _id;
		this.mPageComicDatas = ComicDataHelper.ToListForComicID(GameMain.Instance.ComicDatas, this.mComicID, true);
		base.StartCoroutine(this.ChangeCoroutine());
	}

    private IEnumerator ChangeCoroutine()
    {
		// Skipped when Change has already loaded the list.
		if (this.mPageComicDatas == null)
		{
			//カレントコミックIDのページ漫画データ一覧リストを取得
			this.mPageComicDatas = ComicDataHelper.ToListForComicID(GameMain.Instance.ComicDatas, this.mComicID, true);
		}

		GameObject comicPrefab = this.mOriginalComicPrefab;

		GameObject comicView = GameObject.Instantiate<GameObject>(comicPrefab);
		comicView.transform.SetParent(this.mBack.transform, false);

		this.mComicView = comicView;

		UnityEngine.Object komaMaskAltas = Resources.Load("UI/Comic/ComicKomaMask");

		// Counts paid panels seen so far, compared against mBeforeUnlockNum and then mUnlockNum.
		int unlockedPage = 0;
		this.comicsDict.Clear();
		//コマスプライトを取得
		foreach (UISprite komaSprite in ComicUtil.GetKomaSpritesInView(this.mComicView))
		{
			//コマＩＤを取得
			int komaID = ComicUtil.GetKomaIDFromGameObjectName(komaSprite.name);

			// Objects whose names yield no panel id get no button or mask.
			if (komaID == -1)
			{
				continue;
			}

			var sbtn = komaSprite.gameObject.AddComponent<UIButton>();
			sbtn.defaultColor = Color.white;
			sbtn.pressed = Color.white;
			sbtn.disabledColor = Color.white;
			sbtn.hover = Color.white;
			komaSprite.color = Color.white;
			NGUITools.AddWidgetCollider(komaSprite.gameObject);

			// Bound by method name; parameter 0 carries the panel, and the mask's button below
			// passes the same panel, so a tap on either reports it.
			EventDelegate scallback = new EventDelegate(this, "OnComicTap");
			scallback.parameters[0].value = komaSprite.gameObject;
			sbtn.onClick.Add(scallback);

			comicsDict[komaSprite.name] = komaSprite.gameObject;

			// The mask becomes a sibling of the panel at the same position and size, so it covers
			// the panel exactly.
			GameObject comicKomaMask = Instantiate(komaMaskAltas) as GameObject;
			comicKomaMask.name = ComicUtil.GetMaskObjectNameFromKomaID(komaID);

			comicKomaMask.transform.SetParent(komaSprite.gameObject.transform.parent, false);
			//位置をコマと同じ場所にする
			comicKomaMask.transform.localPosition = komaSprite.gameObject.transform.localPosition;

			UISprite maskSprite = comicKomaMask.GetComponent<UISprite>();
			//サイズをスプライトと同じ
			maskSprite.width = komaSprite.width;
			maskSprite.height = komaSprite.height;

			var costobj = comicKomaMask.transform.Find("cost");

			var mbtn = maskSprite.gameObject.AddComponent<UIButton>();
			mbtn.defaultColor = Color.white;
			mbtn.pressed = Color.white;
			mbtn.disabledColor = Color.white;
			mbtn.hover = Color.white;
			maskSprite.color = Color.white;
			NGUITools.AddWidgetCollider(maskSprite.gameObject);

			EventDelegate mcallback = new EventDelegate(this, "OnComicTap");
			mcallback.parameters[0].value = komaSprite.gameObject;
			mbtn.onClick.Add(mcallback);

			//漫画データを取得
			var comicData = this.mPageComicDatas[komaID];

			bool okflag = false;

			// Panels needing no tickets are always shown and do not advance unlockedPage.
			if (comicData.UnlockTicketNum == 0)
			{
				okflag = true;
			}
			else if (unlockedPage < mBeforeUnlockNum)
			{
				okflag = true;
				unlockedPage++;
			}
			else if(unlockedPage < mUnlockNum)
			{
				effectKomaGOList.Add(komaSprite.gameObject);
				effectMaskGOList.Add(comicKomaMask.gameObject);
				unlockedPage++;
			}

			if (okflag == true)
			{
				comicKomaMask.SetActive(false);
				komaSprite.gameObject.SetActive(true);
			}
			else
			{
				// Locked and newly unlocked panels both start masked with the cost hidden;
				// UnlockEffectCoroutine later uncovers the new ones.
				comicKomaMask.SetActive(true);
				costobj.gameObject.SetActive(false);
				komaSprite.gameObject.SetActive(false);
			}
		}

		// Shows the unlockable count minus mUnlockNum, so 10 unlockable with 4 unlocked displays
		// 6.
		mKomaNumLabel.text = ""+(ComicDataHelper.GetUnlockableKomaNum(GameMain.Instance.ComicDatas, this.mComicID) - mUnlockNum);
		yield break;
	}

	/// <summary>
	/// Reveals each queued panel in turn, taking about one second each. The panel is raised 100 in
	/// depth so it draws above its neighbours. It then grows by 0.25 for half a second and shrinks
	/// back for half a second, after which the depth is restored.
	/// </summary>
	private IEnumerator UnlockEffectCoroutine()
	{
		for (int i = 0, imax = this.effectKomaGOList.Count; i < imax; i++)
		{
			GameObject sprgo = this.effectKomaGOList[i];
			GameObject maskgo = this.effectMaskGOList[i];

			sprgo.gameObject.SetActive(true);
			maskgo.SetActive(false);

			GameMain.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_RANKUP, -1, 1.0f);

			Vector3 scale = sprgo.transform.localScale;
			Vector3 tgscale = scale + new Vector3(0.25f, 0.25f, 0.0f);

			sprgo.GetComponent<UISprite>().depth += 100;

			TweenUtil.ScaleTo(sprgo, tgscale, iTween.EaseType.linear, iTween.LoopType.none, 0.5f);
			yield return new WaitForSeconds(0.5f);

			TweenUtil.ScaleTo(sprgo, scale, iTween.EaseType.linear, iTween.LoopType.none, 0.5f);
			yield return new WaitForSeconds(0.5f);

			sprgo.GetComponent<UISprite>().depth -= 100;
			yield return null;
		}
	}

	private IEnumerator CompleteEffectCoroutine()
	{
		//効果音
		GameMain.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_HAPPINESS, 3, 1.0f);
		//アニメセット
		mCompleteAnime.gameObject.SetActive(true);
		mCompleteAnime.PlayCount = 1;

		bool animeend = false;
		// Set before Play so that the finish event of the single run ends the wait loop.
		mCompleteAnime.AnimationFinished = (UISsSprite s) =>
		{
			animeend = true;
		};

		mCompleteAnime.Play();

		while (animeend == false)
		{
			yield return null;
		}
	}

	public void OnComicTap(GameObject _tapgo)
	{

	}

	private void InitDisp()
    {
        this.InitButtons();
    }

    /// <summary>
    /// Ignores the close while the opening sequence runs, when no DialogBase exists, or while the
    /// cancel button's collider is disabled.
    /// </summary>
    private void DidTapClose()
    {
		if (this.mDisableBackKey == true)
		{
			return;
		}

        if (this.dialog == null)
        {
            return;
        }

        if (this.Buttons != null && this.Buttons["CancelButton"].GetComponent<Collider>().enabled == false)

        {
            return;
        }

        GameMain.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1.0f);

        // Disabling buttons first stops a second tap from calling Close again.
        this.IsEnableButtons = false;
        this.dialog.Close();
    }

}
