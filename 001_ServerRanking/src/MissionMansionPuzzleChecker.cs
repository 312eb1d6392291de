/*
 * Watches puzzle play for mission progress and clears, and shows notices for them on the HUD. Init
 * records each cached mission's starting progress, builds a hidden progress notice under the
 * mission button for each mission with an icon, and starts QueueCtrl. Update reacts to GameMain's
 * record-changed flag: raised progress marks a mission for a progress notice, and a newly passed
 * clear check marks it CLEAR and queues a clear notice. Update shows progress notices one at a
 * time, and QueueCtrl plays the queued clear notices in order, each after the previous one
 * finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionMansionPuzzleChecker : MonoBehaviour
{
	public GameObject mParent;
	public HudManager mHudManager;
	private Queue<View_MissionMansionMissionNotice> mMissionQueue = new Queue<View_MissionMansionMissionNotice>();
	private Event6SaveData mSaveData;
	View_MissionMansionProgressNotice mNowPlayingPN = null;
	/// <summary>
	/// Holds the last progress seen for each mission. Only an increase counts, so a lower value
	/// never triggers a notice.
	/// </summary>
	private Dictionary<Event6SaveData.MissionSaveData, int> mLastProgressValues = new Dictionary<Event6SaveData.MissionSaveData, int>();
	/// <summary>
	/// True while a mission has a progress notice waiting to be shown.
	/// </summary>
	private Dictionary<Event6SaveData.MissionSaveData, bool> mDiffProgressRequest = new Dictionary<Event6SaveData.MissionSaveData, bool>();
	/// <summary>
	/// Holds only missions with a non-zero icon number, and Update looks up here the missions that
	/// show puzzle notices.
	/// </summary>
	private Dictionary<Event6SaveData.MissionSaveData, View_MissionMansionProgressNotice> mPNDict = new Dictionary<Event6SaveData.MissionSaveData, View_MissionMansionProgressNotice>();
	private List<Event6SaveData.MissionSaveData> mCacheSaveDatas = new List<Event6SaveData.MissionSaveData>();
	private Object mOrg;
	private Object mProgressOrg;
	private GameStatePuzzle mGameStatePuzzle;

	public void Init(GameObject _parent, GameStatePuzzle _gsp, HudManager _hm, Event6SaveData _save, List<Event6SaveData.MissionSaveData> _cachesavedatas)
	{
		this.mParent = _parent;
		this.mGameStatePuzzle = _gsp;
		this.mHudManager = _hm;
		this.mSaveData = _save;
		this.mCacheSaveDatas = _cachesavedatas;
		foreach (Event6SaveData.MissionSaveData saveData in mCacheSaveDatas)
		{
			mLastProgressValues[saveData] = saveData.mMissionMansionMissionInfo.GetProgressValue(saveData, false, false);
			mDiffProgressRequest[saveData] = false;
			// The prefab is loaded once and reused for each mission.
			if (mProgressOrg == null)
			{
				mProgressOrg = Resources.Load("UI/MissionMansionEvent/View_MissionMansionProgressNotice");
			}
			GameObject gonoticePG = Instantiate(mProgressOrg) as GameObject;
			gonoticePG.transform.parent = mHudManager.GetMissionButton().transform;
			gonoticePG.transform.localScale = Vector3.one;
			gonoticePG.transform.localPosition = new Vector3(30, -65, 0);
			int iconnumber = saveData.mMissionMansionMissionInfo.GetIconSpriteNumber();
			// Notices for icon number zero are not initialised or registered, so nothing here
			// updates them.
			if (iconnumber != 0)
			{
				View_MissionMansionProgressNotice pg = gonoticePG.GetComponent<View_MissionMansionProgressNotice>();
				pg.Init(saveData);
				pg.SetNum(0);
				pg.SetIcon(saveData.mMissionMansionMissionInfo.GetIconAtlas(), iconnumber);
				gonoticePG.SetActive(false);
				mPNDict[saveData] = pg;
			}
		}
		StartCoroutine(QueueCtrl());
	}

	void Update()
	{
		// Before Init the cached list is empty, so this step only clears the shared flag.
		if (SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecordChanged)
		{
			foreach (Event6SaveData.MissionSaveData saveData in mCacheSaveDatas)
			{
				if (saveData.IsClear == false && mSaveData.GetMissionUnlockStatus(saveData.mRoomID, saveData.mMissionIndex) == Event6SaveData.UnlockStatus.OPEN)
				{
					int progressvalue = saveData.mMissionMansionMissionInfo.GetProgressValue(saveData, true, false);
					if (mLastProgressValues[saveData] < progressvalue)
					{
						mLastProgressValues[saveData] = progressvalue;
						mDiffProgressRequest[saveData] = true;
					}
					// The clear notice is created hidden and queued; QueueCtrl later activates it
					// and plays it.
					if (saveData.mMissionMansionMissionInfo.CheckClear(saveData, true, mGameStatePuzzle.IsEv6LuckyBoost()))
					{
						saveData.mStatus = Event6SaveData.MissionSaveData.STATUS.CLEAR;
						if (mOrg == null)
						{
							mOrg = Resources.Load("UI/MissionMansionEvent/View_MissionMansionMissionNotice");
						}
						GameObject go = Instantiate(mOrg) as GameObject;
						go.transform.parent = mParent.gameObject.transform;
						go.transform.localScale = Vector3.one;
						go.transform.localPosition = Vector3.zero;
						View_MissionMansionMissionNotice script = go.GetComponent<View_MissionMansionMissionNotice>();
						script.SetClear(saveData.mMissionMansionMissionInfo.orderID, saveData.mMissionMansionMissionInfo.GetIconAtlas(), saveData.mMissionMansionMissionInfo.GetIconSpriteNumber(), saveData.mMissionMansionMissionInfo.GetDecription());
						go.SetActive(false);
						mMissionQueue.Enqueue(script);
					}
				}
			}
			SingletonMonoBehaviour<GameMain>.Instance.mPuzzleRecordChanged = false;
		}
		for (int index = 0, max = mCacheSaveDatas.Count; index < max; ++index)
		{
			Event6SaveData.MissionSaveData saveData = mCacheSaveDatas[index];
			if (saveData.mMissionMansionMissionInfo.IsDisplayPuzzleNotice() && mDiffProgressRequest[saveData])
			{
				// Only one progress notice plays at a time, so a request for another mission stays
				// set and is retried on later frames.
				if (mNowPlayingPN == null || mNowPlayingPN.playing == false)
				{
					View_MissionMansionProgressNotice pg = mPNDict[saveData];
					pg.PlayAnimation(new Vector3(30.0f, -65.0f, 0.0f));
					pg.SetNum(saveData.mMissionMansionMissionInfo.GetPuzzleGainValue(false));
					mDiffProgressRequest[saveData] = false;
					this.mNowPlayingPN = pg;
				}
				else if (mNowPlayingPN.mMissionSaveData.mMissionMansionMissionInfo.id == saveData.mMissionMansionMissionInfo.id)
				{
					// The same mission's notice is already playing, so only its number is
					// refreshed.
					View_MissionMansionProgressNotice pg = mPNDict[saveData];
					pg.SetNum(saveData.mMissionMansionMissionInfo.GetPuzzleGainValue(false));
					mDiffProgressRequest[saveData] = false;
				}
			}
		}
	}

	/// <summary>
	/// Runs for the component's life and checks the queue once per frame; a dequeued notice that is
	/// null or destroyed is skipped.
	/// </summary>
	IEnumerator QueueCtrl()
	{
		while (true)
		{
			if (mMissionQueue.Count > 0)
			{
				View_MissionMansionMissionNotice vmmmn = mMissionQueue.Dequeue();
				if (vmmmn != null)
				{
					vmmmn.gameObject.SetActive(true);
					vmmmn.PlayAnimation();
					while (vmmmn.playing)
					{
						yield return null;
					}
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Returns the first cached entry with the given mission id, or null when none matches.
	/// </summary>
	public Event6SaveData.MissionSaveData GetCacheSaveData(int _missionid)
	{
		for (int index = 0, max = mCacheSaveDatas.Count; index < max; ++index)
		{
			if (mCacheSaveDatas[index].mMissionMansionMissionInfo.id == _missionid)
			{
				return mCacheSaveDatas[index];
			}
		}
		return null;
	}
}
