/*
 * Modal dialog that lists a room's missions still playable during a puzzle. Create instantiates
 * the prefab, stores data, checker and puzzle state, and wires DialogBase's close event to the
 * caller's callback and its back key to DidTapClose. The Start coroutine applies the depth offset
 * and keeps buttons off until the dialog finishes initializing and opening, then builds the list.
 * Rows show progress from save data cached by the checker, and the boost marker follows the puzzle
 * state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(DialogBase))]
public class Dialog_MissionMansionMissionListPuzzle : SelvanoLib.Unity.UIController
{
	/**
	 * エディタ設定項目
	 */
	[SerializeField] private SelvanoLib.Unity.UIController mUIController;
	[SerializeField] private UIScrollView mScrollView;
	[SerializeField] private UIGrid mGrid;
	[SerializeField] private GameObject mRequestUp;
	[SerializeField] private GameObject mEmptyLabel;
	[SerializeField] private UISprite mCancelImage;

	//save処理をスキップするためのクラス。面倒だから持ち回る
	private MissionMansionPuzzleChecker mChecker;

	private GameStatePuzzle mGameStatePuzzle;

	private bool mPlayTutorial;

	private DialogBase dialog;

	private ConfirmDialog mConfirmDialog = null;


	public int mNeedNum;

	private int adddepth;


	private SeasonEvent6DialogInfo mDialogInfo;
	private Event6SaveData mSaveData;
	private MissionMansionRoomInfo mRoomInfo;

	/// <summary>
	/// Fields are assigned right after instantiation. Unity runs Start later, so the coroutine
	/// already sees them.
	/// </summary>
	public static Dialog_MissionMansionMissionListPuzzle Create(Transform parent, int _adddepth, SeasonEvent6DialogInfo _di, Event6SaveData _sd, int _roomid, GameStatePuzzle _gsp, MissionMansionPuzzleChecker _checker, Action _close)
	{
		GameObject dialogObject = Instantiate(Resources.Load("UI/MissionMansionEvent/Dialog_MissionMansionMissionListPuzzle")) as GameObject;
		dialogObject.transform.SetParent(parent.transform, false);
		dialogObject.transform.localPosition = new Vector3(0f, 0f, -40f);

		// ダイアログの表示
		var dialogComponent = dialogObject.GetComponent<Dialog_MissionMansionMissionListPuzzle>();

		dialogComponent.mGameStatePuzzle = _gsp;
		dialogComponent.mDialogInfo = _di;
		dialogComponent.mChecker = _checker;
		dialogComponent.mSaveData = _sd;
		dialogComponent.mRoomInfo = _di.GetRoomInfo (_roomid);

		dialogComponent.adddepth = _adddepth;

		dialogComponent.dialog = dialogObject.GetComponent<DialogBase>();
		// Auto animation is off because Start plays the opening itself through Restart, once
		// initialization ends.
		dialogComponent.dialog.IsAutoDestroy = true;
		dialogComponent.dialog.IsAutoPlayAnim = false;
		dialogComponent.dialog.DidCloseFinishedEvent += (_ret) => {
			_close();
		};
		dialogComponent.dialog.DidTapBackKeyEvent += (_ret) =>
		{
			dialogComponent.DidTapClose();
		};
		return dialogComponent;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	private IEnumerator Start()
	{
		InitDisp();

		// ダイアログの初期化中はコールバックを制限
		IsEnableButtons = false;

		// ダイアログが初期化終了するまで待つ
		while (!dialog.IsInitEnd) {
			dialog.WaitJellyAnim ();
			yield return null;
		}

		dialog.Restart ();

		// アニメーションが終了するまで待つ
		while (dialog.IsPlayAnim) {
			yield return null;
		}

		// コールバックの制限を解除
		IsEnableButtons = true;

		UpdateDisplay (mDialogInfo, mRoomInfo, mSaveData);
	}

	private void InitDisp()
	{
		AddDepthAllWidget(adddepth);
	}


	public void UpdateDisplay(SeasonEvent6DialogInfo _di, MissionMansionRoomInfo _missionMansionRoomInfo, Event6SaveData _e6sd)
	{
		// Rows are not tracked in a list, so old ones are found among the grid's children and
		// destroyed on every rebuild.
		View_MissionMansionMissionListItem[] a = mGrid.gameObject.GetComponentsInChildren<View_MissionMansionMissionListItem>(true);
		for (int i = 0, imax = a.Length; i < imax; i++)
		{
			Destroy(a[i].gameObject);
		}

		//表示されるアイテムを作成
		bool failed = true;
		UnityEngine.Object prefab = null;
		for (int j = 0, jmax = _missionMansionRoomInfo.mMissionIDs.Count; j < jmax; j++)
		{
			int id = _missionMansionRoomInfo.mMissionIDs[j];
			MissionMansionMissionInfo mmmi = _di.GetMissionInfo (id);
			// A row is shown only when the mission is OPEN, still NOTCLEAR and has mission info.
			// When no mission qualifies, failed stays true and the empty label is shown.
			if (_e6sd.GetMissionUnlockStatus (_missionMansionRoomInfo.id, j) == Event6SaveData.UnlockStatus.OPEN && _e6sd.GetMissionStatus(_missionMansionRoomInfo.id,j) == Event6SaveData.MissionSaveData.STATUS.NOTCLEAR && mmmi != null ) 
			{
				if (prefab == null) {
					prefab = Resources.Load ("UI/MissionMansionEvent/View_MissionMansionMissionListItem");
				}

				// The checker's cached save data is passed to the row as the progress source
				// instead of the stored save.
				Event6SaveData.MissionSaveData tgsd = mChecker.GetCacheSaveData (mmmi.id);
				
				GameObject obj = Instantiate (prefab) as GameObject;
				obj.transform.parent = mGrid.gameObject.transform;
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = Vector3.zero;
				View_MissionMansionMissionListItem item = obj.GetComponent<View_MissionMansionMissionListItem>();
				item.Init(null, null);
				item.UpdateDisplay(_di, _e6sd, _missionMansionRoomInfo.id, j, tgsd, SingletonMonoBehaviour<GameMain>.Instance.mEv6LuckyBoosterEnable,false, true);
				failed = false;
			}
		}
		Reposition ();
		if (failed) {
			mEmptyLabel.SetActive (true);
		}


		// The request-up marker is shown exactly while the puzzle reports the lucky boost active.
		if ( mGameStatePuzzle.IsEv6LuckyBoost () )
			mRequestUp.SetActive (true);
		else
			mRequestUp.SetActive (false);
	}

	public void Reposition()
	{
		mGrid.Reposition();
		mScrollView.UpdatePosition();
	}

	public void PlayTutorial(bool isPlay)
	{
		StartCoroutine (PlayTutorialEx());
	}

	IEnumerator PlayTutorialEx()
	{
		// While the tutorial is at MISSIONMANSION_MISSION_IN_PUZZLE_2, the cancel image is greyed
		// and DidTapClose returns early. The saved color comes back when the step changes.
		mPlayTutorial = true;
		
		var temp = mCancelImage.color;
		mCancelImage.color = new Color(0.5f, 0.5f, 0.5f, 1f);
		while (SingletonMonoBehaviour<GameMain>.Instance.mTutorial.mCurrentTutorial == Def.TUTORIAL_INDEX.MISSIONMANSION_MISSION_IN_PUZZLE_2)
		{
			yield return null;
		}
		mCancelImage.color = temp;
		mPlayTutorial = false;
	}

	private void DidTapClose()
	{
		// Close is refused with no DialogBase, with a confirm dialog open, or during the tutorial.
		// Otherwise it plays the sound, locks the buttons and closes, which fires the caller's
		// close callback.
		if (dialog == null) {
			return;
		}
		if (mConfirmDialog != null) {
			return;
		}
		if(mPlayTutorial)
		{
			return;
		}
		SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		IsEnableButtons = false;
		dialog.Close ();
	}
}
