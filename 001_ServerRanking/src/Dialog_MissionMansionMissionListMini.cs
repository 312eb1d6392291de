/*
 * Shows a compact scrolling list of one room's missions and plays per-row clear and unlock effects
 * on it. UpdateDisplay rebuilds the grid from the room info and save data. It creates the
 * not-closed missions first, each with a tap action that plays a sound and passes room and mission
 * to the hint callback given to Init. It then creates the closed missions with no tap action.
 * mDisplayItems and mDisplayItemTgSaves grow in step, so one index pairs a row view with its save
 * data, and ClearAnimation and UnlockAnimation find rows through that pairing. Init must run
 * before UpdateDisplay, because it records the resting position that UpdateDisplay restores.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;

public class Dialog_MissionMansionMissionListMini : SelvanoLib.Unity.UIController
{
	/**
	 * エディタ設定項目
	 */
	[SerializeField] private SelvanoLib.Unity.UIController mUIController;
	[SerializeField] private UIScrollView mScrollView;
	[SerializeField] private UIGrid mGrid;
	[SerializeField] private GameObject mTapGuard;
	[SerializeField] private GameObject mTapGuard2;
	[SerializeField] private UISprite mBord;

	/// <summary>
	/// Kept parallel to mDisplayItemTgSaves: both lists are appended together and cleared together
	/// in CleanChild, so index i of one always belongs to index i of the other.
	/// </summary>
	private List<View_MissionMansionMissionListItem> mDisplayItems = new List<View_MissionMansionMissionListItem>();
	private List<Event6SaveData.MissionSaveData> mDisplayItemTgSaves = new List<Event6SaveData.MissionSaveData>();

	/// <summary>
	/// Resting local position recorded by Init. UpdateDisplay moves the panel back here first, and
	/// the drop-in animation starts 600 units above it.
	/// </summary>
	private Vector3 mInitPos;

	public int mDepthOffset = 0;

	public bool animeplaying;
	private Action<MissionMansionRoomInfo,MissionMansionMissionInfo> pushHintCallback;

	public bool effectplaying;

	private ConfirmDialog			mConfirmDialog				= null;

	private int adddepth;

	private SeasonEvent6DialogInfo mDialogInfo;
	private Event6SaveData mSaveData;

	/// <summary>
	/// Adds the depth offset to every child UIWidget, inactive ones included, so calling Init twice
	/// adds it twice. Example: offset 10 turns a widget of depth 3 into 13.
	/// </summary>
	public void Init(SeasonEvent6DialogInfo _di, Event6SaveData _sd, int _depthoffset, Action<MissionMansionRoomInfo,MissionMansionMissionInfo> _cb)
	{
		mInitPos = this.transform.localPosition;

		mDialogInfo = _di;
		mSaveData = _sd;

		mDepthOffset = _depthoffset;

		var widgets = this.gameObject.GetComponentsInChildren<UIWidget> (true);
		foreach (UIWidget widget in widgets) {
			widget.depth += mDepthOffset;
		}

		pushHintCallback = _cb;

	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	private void Start()
	{
		InitDisp();
	}

	private void InitDisp()
	{
		AddDepthAllWidget(adddepth);
	}

	//ダイアログの初期化に使います
	public void UpdateDisplay(SeasonEvent6DialogInfo _di, MissionMansionRoomInfo _missionMansionRoomInfo, Event6SaveData _e6sd, bool _anime=false, bool _unlockuppersort = false)
	{
		//ポジション初期化　シーズンイベント中に最小化して退避できるようにしているので戻す必要がある
		this.transform.localPosition = mInitPos;

		// Clearing old rows and both lists first keeps repeated calls from stacking rows or
		// leaving stale index pairings.
		CleanChild();
		Reposition();
		UnityEngine.Object prefab = null;

		//表示されるアイテムを作成
		for (int j = 0, jmax = _missionMansionRoomInfo.mMissionIDs.Count; j < jmax; j++)
		{
			int id = _missionMansionRoomInfo.mMissionIDs[j];
			// First pass: missions that are not closed. They are created before the closed ones,
			// and each row's tap reports its own room and mission.
			if (!_e6sd.IsMissionClosed(_missionMansionRoomInfo.id,j) )
			{
				MissionMansionMissionInfo mmmi = _di.GetMissionInfo (id);
				if (prefab == null) {
					// The prefab is loaded at most once per call and only when a row is needed, so
					// a room with no missions loads nothing.
					prefab = Resources.Load ("UI/MissionMansionEvent/View_MissionMansionMissionListItem");
				}
				if (mmmi!=null)
				{
					GameObject obj = Instantiate (prefab) as GameObject;
					obj.transform.parent = mGrid.gameObject.transform;
					obj.transform.localScale = Vector3.one;
					obj.transform.localPosition = Vector3.zero;
					View_MissionMansionMissionListItem item = obj.GetComponent<View_MissionMansionMissionListItem>();
					item.Init(()=>{
						SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_PUSH);
						// The null check lets Init be given no hint callback; the sound still
						// plays on tap.
						if(pushHintCallback!=null)pushHintCallback(_missionMansionRoomInfo,mmmi);
						},null);
					item.UpdateDisplay(_di, _e6sd, _missionMansionRoomInfo.id, j, null, false, true);

					mDisplayItems.Add(item);
					mDisplayItemTgSaves.Add(_e6sd.GetMissionSaveData(_missionMansionRoomInfo.id, j));
				}
			}
		}

		//表示されるアイテムを作成
		for (int j = 0, jmax = _missionMansionRoomInfo.mMissionIDs.Count; j < jmax; j++)
		{
			int id = _missionMansionRoomInfo.mMissionIDs[j];
			// Second pass: closed missions. These rows get Init(null, null), so tapping them does
			// nothing.
			if (_e6sd.IsMissionClosed(_missionMansionRoomInfo.id,j))
			{
				MissionMansionMissionInfo mmmi = _di.GetMissionInfo (id);
				if (prefab == null) {
					prefab = Resources.Load ("UI/MissionMansionEvent/View_MissionMansionMissionListItem");
				}
				if (mmmi!=null)
				{
					GameObject obj = Instantiate (prefab) as GameObject;
					obj.transform.parent = mGrid.gameObject.transform;
					obj.transform.localScale = Vector3.one;
					obj.transform.localPosition = Vector3.zero;
					View_MissionMansionMissionListItem item = obj.GetComponent<View_MissionMansionMissionListItem>();
					item.UpdateDisplay(_di,_e6sd,_missionMansionRoomInfo.id,j,null,false, true);
					item.Init(null,null);

					mDisplayItems.Add(item);
					mDisplayItemTgSaves.Add(_e6sd.GetMissionSaveData(_missionMansionRoomInfo.id, j));
				}

			}
		}

		//こうしないと前回の表示のまま表示されてしまうことがある
		Reposition();
		// Drop-in: the panel is lifted 600 units, then tweened down by the same 600 over 0.5 s
		// with a bounce, ending at mInitPos. OnAnimationEnd, named here as the completion message,
		// repositions and clears animeplaying.
		if(_anime)
		{
			animeplaying = true;
			this.transform.localPosition += new Vector3(0f,600f,0f);
			TweenUtil.MoveBy(gameObject, new Vector3(0f, -600f, 0f), iTween.EaseType.easeOutBounce, iTween.LoopType.none, 0.5f, this.gameObject, "OnAnimationEnd");
		}

		// Unity's Destroy takes effect at the end of the frame, so the rows removed by CleanChild
		// are still children during this call. Repositioning again one frame later lays out only
		// the new rows.
		StartCoroutine (DelayReposition ());
	}

	IEnumerator DelayReposition()
	{
		yield return null;
		Reposition ();
	}

	void OnAnimationEnd()
	{
		Reposition();
		animeplaying = false;
	}



	public void CleanChild()
	{
		var obj = mGrid.gameObject.GetComponentsInChildren<View_MissionMansionMissionListItem>(true);
		for (int i = 0, imax = obj.Length; i < imax; i++)
		{
			Destroy(obj[i].gameObject);
		}
		mDisplayItems.Clear();
		mDisplayItemTgSaves.Clear();
	}

	public void ListPositionReset()
	{
		// Shifts the scroll view by a fixed -1000 on y. Reposition calls this on every rebuild, so
		// each rebuild also resets the scroll offset.
		mScrollView.MoveRelative (new Vector3(0f, -1000f, 0f));
	}

	public void Reposition()
	{
		mGrid.Reposition();
		ListPositionReset ();
		mScrollView.UpdatePosition();
	}

	public void StartClearAnimation(Event6SaveData.MissionSaveData _tgmsd)
	{
		// The flag is raised before the coroutine starts, so a caller checking effectplaying right
		// after this call sees true.
		effectplaying = true;
		StartCoroutine(ClearAnimation(_tgmsd));
	}

	//一つのmsdを選んでそこのリストを探し現在表示中のプロモーションリストにあればチェックを入れる
	IEnumerator ClearAnimation(Event6SaveData.MissionSaveData _tgmsd)
	{
		effectplaying = true;

		mTapGuard.gameObject.SetActive(true);

		// Each row whose mission id matches plays its effect: sound, grow to 1.15 over 0.75 s,
		// wait 1 s, switch to the cleared look, shrink back over 0.5 s, wait 0.5 s. That is about
		// 1.5 s per matching row, with mTapGuard blocking taps the whole time.
		for (int i = 0, imax = mDisplayItems.Count; i < imax; i++) 
		{
			View_MissionMansionMissionListItem vmmmli = mDisplayItems[i] ;
			Event6SaveData.MissionSaveData msd = mDisplayItemTgSaves[i];

			if (_tgmsd.mMissionMansionMissionInfo.id == msd.mMissionMansionMissionInfo.id) 
			{
				SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe (Res.SOUND_INDEX.SE_MANSION_RQ_CLEAR);

				//項目がバウンド
				vmmmli.gameObject.transform.localScale = new Vector3(1f,1f,1f);
				TweenUtil.ScaleTo (vmmmli.gameObject, new Vector3 (1.15f, 1.15f, 1f), iTween.EaseType.easeOutBack, iTween.LoopType.none, 0.75f);
				yield return new WaitForSeconds (1f);
				//クリア表示に変更
				vmmmli.SetClear(_tgmsd.mMissionMansionMissionInfo.GetIconAtlas(),_tgmsd.mMissionMansionMissionInfo.GetIconSpriteNumber(),_tgmsd.mMissionMansionMissionInfo.GetDecription());
				//元に戻る
				TweenUtil.ScaleTo (vmmmli.gameObject, Vector3.one, iTween.EaseType.easeOutBounce, iTween.LoopType.none, 0.5f);
				yield return new WaitForSeconds (0.5f);
			}
		}

		mTapGuard.gameObject.SetActive(false);

		effectplaying = false;
		yield break;
	}


	public void StartUnlockAnimation(Event6SaveData.MissionSaveData _tgmsd)
	{
		effectplaying = true;
		StartCoroutine(UnlockAnimation(_tgmsd));
	}

	//一つのmsdを選んでそこのリストを探し現在表示中のプロモーションリストにあればチェックを入れる
	IEnumerator UnlockAnimation(Event6SaveData.MissionSaveData _tgmsd)
	{
		effectplaying = true;

		mTapGuard.gameObject.SetActive(true);

		bool pagemove = false;

		for (int i = 0, imax = mDisplayItems.Count; i < imax; i++) 
		{
			View_MissionMansionMissionListItem vmmmli = mDisplayItems[i] ;
			Event6SaveData.MissionSaveData msd = mDisplayItemTgSaves[i];

			// Rows are matched by mission id through the parallel save list, not by object
			// identity.
			if (_tgmsd.mMissionMansionMissionInfo.id == msd.mMissionMansionMissionInfo.id) 
			{
				//このアイテムの開放が3つ目以降だったらリストをスクロールさせて見せる
				if (!pagemove && i >= 3) {
					//現在のスクロールポジションが下まで行っていなかったら
					if( mScrollView.transform.localPosition.y < mGrid.cellHeight*3) {
						mScrollView.MoveRelative (new Vector3(0f, mGrid.cellHeight * 3, 0f));
						pagemove = true;
					}
				}

				SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe (Res.SOUND_INDEX.SE_LEVEL_UNLOCK);

				//項目がバウンド
				vmmmli.gameObject.transform.localScale = new Vector3(1f,1f,1f);
				TweenUtil.ScaleTo (vmmmli.gameObject, new Vector3 (1.15f, 1.15f, 1f), iTween.EaseType.easeOutBack, iTween.LoopType.none, 0.75f);
				// Grow for 0.75 s, break the lock, hold 1 s, then fill in the open display and
				// shrink back, so each unlocked row takes about 2.5 s.
				yield return new WaitForSeconds (0.75f);
				//ロック解除表示に変更
				vmmmli.LockBroken ();
				yield return new WaitForSeconds (1f);

				//持ってくるのめんどくさいのでここで取ります
				MissionMansionMissionInfo mmmi = _tgmsd.mMissionMansionMissionInfo;

				//アイテム情報
				Res.IMAGE iconatlas;
				string iconName;
				int ramount;

				// Fills the reward icon atlas, sprite name and amount through out parameters for
				// SetOpen.
				mmmi.GetRewardItemIcon (mDialogInfo, mSaveData, out iconatlas, out iconName, out ramount);

				bool keyexist=false;
				int keyid=0;
				int keyroomid=0;

				// A key is shown only when the mission unlocks a room (id above 0) that is still
				// CLOSED. The key id comes from the source room's mKeys at this mission's index.
				if (mmmi.unlockRoomID > 0) {
					if (mSaveData.GetRoomUnlockStatus(mDialogInfo,mmmi.unlockRoomID) == Event6SaveData.UnlockStatus.CLOSED) {
						keyexist = true;
						keyid = _tgmsd.mMissionMansionRoomInfo.mKeys [_tgmsd.mMissionIndex];
						keyroomid = mmmi.unlockRoomID;
					}
				}

				//progress
				string _progress = mmmi.GetProgressText(_tgmsd);
				string _progressmax = mmmi.GetProgressMaxText (_tgmsd);
				// Remaining amount: every non-digit is stripped from both texts before
				// subtracting. Example: progress "3 pcs" gives 3, max "10 pcs" gives 10, so 7
				// remain.
				int _remainvalue = int.Parse (Regex.Replace (_progressmax, "[^0-9]", string.Empty)) - int.Parse (Regex.Replace (_progress, "[^0-9]", string.Empty));
				//オープン表示に変更
				vmmmli.SetOpen(mmmi.GetIconAtlas(),mmmi.GetIconSpriteNumber(),mmmi.GetDecription(),mmmi.GetUnitText(),_progress,_progressmax,_remainvalue,mmmi.GetProgressGaugeValue(_tgmsd),iconatlas,iconName,ramount,0f,0f,true,keyexist,keyid,keyroomid);
				//元に戻る
				TweenUtil.ScaleTo (vmmmli.gameObject, Vector3.one, iTween.EaseType.easeOutBounce, iTween.LoopType.none, 0.5f);
				yield return new WaitForSeconds (0.75f);
			}
		}

		mTapGuard.gameObject.SetActive(false);

		effectplaying = false;
		yield break;
	}

	private void DidTapClose()
	{
		// A close tap is ignored during the drop-in animation or while a confirm dialog exists.
		// Otherwise it plays the negative sound and disables the buttons.
		if( animeplaying) {
			return;
		}
		if (mConfirmDialog != null) {
			return;
		}
		SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		IsEnableButtons = false;
	}


	public void SetTapGuard(bool _enable)
	{
		// mTapGuard2 is separate from mTapGuard, which the effects toggle, so callers can raise it
		// without an effect ending and lowering it.
		mTapGuard2.SetActive (_enable);
	}

	public void DispTutorialArrow(Event6SaveData.TUTORIAL tutorial, Transform parentPanel)
	{
		if(tutorial == Event6SaveData.TUTORIAL.TUTO_MISSION)
		{
			//脇にあるボタンから
			SingletonMonoBehaviour<GameMain>.Instance.mTutorial.SetTutorialArrow(parentPanel.gameObject,mBord.gameObject);
		}
		else if (tutorial == Event6SaveData.TUTORIAL.TUTO_MISSION_HINT)
		{
			//全部めくるリストの先頭
			var ary = mGrid.gameObject.GetComponentsInChildren<View_MissionMansionMissionListItem>(true).OrderByDescending(t=>t.transform.position.y).ToList();
			SingletonMonoBehaviour<GameMain>.Instance.mTutorial.SetTutorialArrow(mScrollView.gameObject,ary[0].gameObject);
		}
	}

	public void DeleteTutorialArrow(Event6SaveData.TUTORIAL tutorial)
	{
		SingletonMonoBehaviour<GameMain>.Instance.mTutorial.DeleteTutorialArrow();
	}
}
