/*
 * Runs the stamp card dialog. Create instantiates the prefab, passes data and callbacks to Init
 * and attaches a DialogBase that handles closing and the back key. The Start coroutine builds the
 * display and waits for the open animation and the slide-in tweens. It then plays each earned
 * stamp in order, handing each one to the didStamp callback and waiting for its completion before
 * moving on. Close, Play and Reward taps are ignored while the button's collider is disabled, and
 * the close callback receives IsPlay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SelvanoLib.Unity;

public class Dialog_StampBonus : UIController {

	[SerializeField] GameObject MoveUpDetail;
	[SerializeField] GameObject MoveDnDetail;
	bool mIsDispDetail = false;
	GameMain mGame;
	DailyCampaignEntry mStampBonusInfo;
	StampBonusDialogInfo mDialogInfo;
	DialogBase dialog;
	int mBaseDepth;
	List<View_StampIcon> mStampIcon;
	/// <summary>
	/// Called with the stamp index and a continuation that must be invoked, or the stamp sequence
	/// in Start never proceeds.
	/// </summary>
	System.Action<int, System.Action> mDidStamp = null;
	System.Action<int> mDidStampFinished = null;

	/// <summary>
	/// Set only by DidTapPlay and passed to the didClose callback once closing finishes.
	/// </summary>
	public bool IsPlay { get; set; }

	public static Dialog_StampBonus Create(GameObject parent, int baseDepth, DailyCampaignEntry info, StampBonusDialogInfo di, System.Action<int, System.Action> didStamp, System.Action<int> didStampFinished, System.Action<bool> didClose) {
		var obj = Instantiate(Resources.Load("UI/StampBonus/Dialog_StampBonus")) as GameObject;
		obj.transform.SetParent(parent.transform, false);

		var ui = obj.GetComponent<Dialog_StampBonus>();
		ui.Init(baseDepth, info, di, didStamp, didStampFinished);

		ui.dialog = ui.gameObject.AddComponent<DialogBase>();
		ui.dialog.SetBaseDepth(baseDepth);
		ui.dialog.IsAutoDestroy = true;
		ui.dialog.IsAutoPlayAnim = false;
		ui.dialog.DidCloseFinishedEvent += (DialogBase a) => { didClose(ui.IsPlay); };
		ui.dialog.DidTapBackKeyEvent += (DialogBase a) => { ui.DidTapClose(); };

		return ui;
	}

	protected override void OnDestroy()
	{
		mGame = null;
		mDidStamp = null;
		mDidStampFinished = null;
		base.OnDestroy();
	}

	public void Init(int baseDepth, DailyCampaignEntry info, StampBonusDialogInfo di, System.Action<int, System.Action> didStamp, System.Action<int> didStampFinished) {
		mBaseDepth = baseDepth;
		mStampBonusInfo = info;
		mDialogInfo = di;
		mDidStamp = didStamp;
		mDidStampFinished = didStampFinished;
	}

	public IEnumerator Start() {
		mGame = GameMain.Instance;

		// Waits until Init has supplied both data objects, since InitDisp reads them.
		while (mStampBonusInfo == null || mDialogInfo == null)
		{
			yield return null;
		}

		InitDisp();

		IsEnableButtons = false;

		while (dialog == null) {
			yield return null;
		}
		dialog.WaitJellyAnim();

		while (!dialog.IsInitEnd) {
			dialog.WaitJellyAnim();
			yield return null;
		}

		dialog.Restart();

		while (dialog.IsPlayAnim) 
			yield return null;


		// mIsDispDetail is set by TweenComplete when a slide-in tween ends, so stamping starts
		// only after the panels have moved in.
		while (!mIsDispDetail)
			yield return null;

		bool firstStamp = true;

		// Only indices flagged in IsGet are stamped, and each index also selects an mStampIcon
		// entry, so IsGet must not be longer than IsReward.
		for (int i = 0; i < mDialogInfo.IsGet.Length; i++)
		{
			if (mDialogInfo.IsGet[i])
			{
				if(firstStamp)
				{
					firstStamp = false;
					yield return new WaitForSeconds(0.5f);
				}

				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_CRUSH_LEMONADE_3);
				// The loop variable i is shared across iterations, but the coroutine waits here
				// until the Stamp, didStamp and Get chain clears wait, so each callback still sees
				// this stamp's index.
				bool wait = true;
				mStampIcon[i].Stamp(() => {
					mDidStamp(i, () => {
					mStampIcon[i].Get(() => {
						wait = false; 
					});				
				});

			});

				while (wait)
				{
					yield return null;
				}
				mDidStampFinished(i);

				UpdateNextRewadIcon();
			}
		}
			
		IsEnableButtons = true;

		// When the last stamp has just been earned, the dialog closes itself.
		if (mDialogInfo.IsGet[mDialogInfo.IsGet.Length - 1])
		{
			DoClose();
		}

	}

	private void InitDisp() {
		InitButtons();
		InitLabels();
		InitSprites();

		RegistAtlasToSDGraphics();

		// Prefab depths are relative; adding mBaseDepth lifts every sprite and label by the
		// dialog's base depth.
		foreach (var sprite in Sprites) {
			Sprites[sprite.Key].depth += mBaseDepth;
		}
		foreach (var label in Labels) {
			Labels[label.Key].depth += mBaseDepth;
		}

		// ビギナーキャンペーンでなければ、ロゴ削除
		if (!BeginnerStampBonusInfo.EqualsEventID(mDialogInfo.ID)) {
			NGUITools.SetActive(Sprites["Beginner"].gameObject, false);
		}

		Sprites["Filter"].alpha = 0.01f;
		Sprites["Filter"].SetDimensions(3000, 3000);

		// On 2:1 screens the title is stretched, and the beginner logo moved down, by the top
		// safe-area edge.
		if(Def.ScreenResolutionType == Def.ScreenResolution.Aspect2_1)
		{
			Sprites["Title"].SetDimensions(Sprites["Title"].width, (int)(Sprites["Title"].height + SDGraphics.SafeArea.EdgeTopY));
			Sprites["Beginner"].transform.localPosition = new Vector3(Sprites["Beginner"].transform.localPosition.x, Sprites["Beginner"].transform.localPosition.y - SDGraphics.SafeArea.EdgeTopY, Sprites["Beginner"].transform.localPosition.z);
		}

		Labels["Desc"].text = Localization.Get("StampBonus_Howto_Desc");
		Labels["TimeDesc"].text = Localization.Get("StampBonus_Remaining_Time_InMap");
		StartCoroutine(UpdateTime(Labels["TimeDesc"]));

		mStampIcon = new List<View_StampIcon>();

		var STAMP_ICON_SIZE = 79;

		// Indices 0 to 6 go on the upper board from x = -235 in steps of 79, so i = 6 lands at
		// 239. Later indices go on the lower board from -196, so i = 7 sits at -196 and i = 13 at
		// 278.
		for (int i = 0; i < mDialogInfo.IsReward.Length; i++) {
			if (i < 7) {
				mStampIcon.Add(View_StampIcon.Create(Sprites["StampBordU"],  -235 + (i * STAMP_ICON_SIZE),  mDialogInfo.IsReward[i], mDialogInfo.IsGot[i]));
			} else {
				mStampIcon.Add(View_StampIcon.Create(Sprites["StampBordD"],  -196 + ((i % 7) * STAMP_ICON_SIZE),  mDialogInfo.IsReward[i], mDialogInfo.IsGot[i]));
			}
		}

		UpdateNextRewadIcon();
		
		MoveDetailIn();
	}

	private void MoveDetailIn()
	{
		// The panels start 550 units above and below and tween in over 0.7 s. Both tweens call
		// TweenComplete, and the first to finish sets the flag.
		int detailMovePos = 550;
		
		MoveUpDetail.transform.localPosition = new Vector3(0, detailMovePos, 0);
		MoveDnDetail.transform.localPosition = new Vector3(0, -detailMovePos, 0);
		
		iTween.EaseType easeType = iTween.EaseType.easeInOutBack;
		iTween.LoopType loopType = iTween.LoopType.none;
		float time = 0.7f;
		
		Hashtable hash = new Hashtable();
		hash.Add("islocal", true);
		hash.Add("position", Vector3.zero);
		hash.Add("easeType", easeType);
		hash.Add("loopType", loopType);
		hash.Add("time", time);
		hash.Add("oncomplete", "TweenComplete");
		hash.Add("oncompletetarget", gameObject);
		iTween.MoveTo(MoveUpDetail, hash);
		
		hash = new Hashtable();
		hash.Add("islocal", true);
		hash.Add("position", new Vector3(0, SDGraphics.SafeArea.EdgeBotomY, 0));
		hash.Add("easeType", easeType);
		hash.Add("loopType", loopType);
		hash.Add("time", time);
		hash.Add("oncomplete", "TweenComplete");
		hash.Add("oncompletetarget", gameObject);
		iTween.MoveTo(MoveDnDetail, hash);
	}

	public void TweenComplete()
	{
		mIsDispDetail = true;
	}

	private void UpdateNextRewadIcon() {
		int nextRewardStampCount = mDialogInfo.GetNextRewardStampCount();

		// Zero means there is no next reward; otherwise the count is used directly as an index
		// into mStampIcon.
		if (nextRewardStampCount == 0) {
			return;
		}

		mStampIcon[nextRewardStampCount].SetNextIcon();
	}

	public IEnumerator UpdateTime(UILabel label) {
		// Refreshes four times a second until the label is gone. Hours are whole total hours, so
		// 26 h 5 min 9 s shows 26, 5, 9, and a non-positive span shows zeros.
		while (label != null) {
			var span = mGame.GetStampBonusRemainTime();

			// カウント
			if (span.TotalSeconds > 0) {
				label.text = Util.MakeLText("StampBonus_Remaining_Time_InMap",
					(int)span.TotalHours,
					span.Minutes,
					span.Seconds
				);
			} else {
				label.text = Util.MakeLText("StampBonus_Remaining_Time_InMap",
					0,
					0,
					0
				);
			}

			yield return new WaitForSeconds(0.25f);
		}
	}

	void DidTapClose() {
		if (dialog == null) {
			return;
		}

		// A disabled collider on the button marks it as locked, which also blocks the back-key
		// route.
		if (Buttons != null && Buttons["Close"].GetComponent<Collider>().enabled == false) {
			return;
		}

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		DoClose();
	}

	// 閉じる
	void DoClose() {
		IsEnableButtons = false;
		dialog.Close();
	}

	void DidTapPlay() {
		if (dialog == null) {
			return;
		}

		if (Buttons != null && Buttons["Play"].GetComponent<Collider>().enabled == false) {
			return;
		}

		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_PLAY_BUTTON);
		// IsPlay is set before Close so the close callback reports it.
		IsPlay = true;
		IsEnableButtons = false;
		dialog.Close();
	}

	void DidTapReward() {
		if (dialog == null) {
			return;
		}

		if (Buttons != null && Buttons["Reward"].GetComponent<Collider>().enabled == false) {
			return;
		}

		// The list is created as a sibling under the parent at depth +10, and buttons stay locked
		// until its close callback re-enables them.
		var go = Util.CreateGameObject("RewardList", transform.parent.gameObject);
		var rw = go.AddComponent<Dialog_StampBonusRewardList>();
		rw.Init(mDialogInfo, () => {
			IsEnableButtons = true;
		});
		rw.SetBaseDepth(mBaseDepth + 10);

		IsEnableButtons = false;
	}
}
