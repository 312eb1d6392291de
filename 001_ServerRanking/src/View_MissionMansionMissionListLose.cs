/*
 * Builds a scrolling list of a room's missions that are open but not yet cleared, one row per
 * mission, using cached progress from the puzzle checker. Create instantiates the prefab and
 * stores its inputs. Start then applies the depth offset and calls UpdateDisplay, which rebuilds
 * the grid rows and shows an empty label when no mission qualifies.
 */
using UnityEngine;
using SelvanoLib.Unity;

public class View_MissionMansionMissionListLose  : SelvanoLib.Unity.UIController {
	[SerializeField]
	private UIController mUIController;
	[SerializeField]
	private UIScrollView mScrollView;
	[SerializeField]
	private UIGrid mGrid;

	[SerializeField]
	private GameObject mEmptyLabel;


	private MissionMansionPuzzleChecker mChecker;
	private int adddepth;
	/// <summary>
	/// Parents with worldPositionStays false so _pos is local to the parent. The data is only
	/// stored here; the list is built in Start, which Unity runs later, after these fields are set.
	/// </summary>
	public static View_MissionMansionMissionListLose Create(
		Transform parent, int _adddepth, 
		Vector3 _pos, SeasonEvent6DialogInfo _di,
		Event6SaveData _sd, int _roomid,
		MissionMansionPuzzleChecker _checker
		)
	{
		// 拡張性の無い基礎分
		GameObject go = GameObject.Instantiate(Resources.Load("UI/MissionMansionEvent/View_MissionMansionMissionListLose")) as GameObject;
		go.transform.SetParent (parent.transform, false);
		go.transform.localPosition = _pos;
		View_MissionMansionMissionListLose item = go.GetComponent<View_MissionMansionMissionListLose> ();
		
		item.mDialogInfo = _di;
		item.mChecker = _checker;
		
		item.mSaveData = _sd;
		item.mRoomInfo = _di.GetRoomInfo( _roomid );
		
		item.adddepth = _adddepth;
		return item;
	}
	
	void Start(){
		this.InitDisp();
		this.UpdateDisplay( this.mDialogInfo, this.mRoomInfo, this.mSaveData );
	}
	
	void InitDisp()
	{
		this.AddDepthAllWidget(this.adddepth);
	}
	
	
	SeasonEvent6DialogInfo mDialogInfo;
	Event6SaveData mSaveData;
	MissionMansionRoomInfo mRoomInfo;
	
	public void UpdateDisplay( SeasonEvent6DialogInfo _di, MissionMansionRoomInfo _missionMansionRoomInfo, Event6SaveData _e6sd )
	{
		// Clears every existing row, including inactive ones, before rebuilding.
		View_MissionMansionMissionListItem[] clone = mGrid.gameObject.GetComponentsInChildren<View_MissionMansionMissionListItem>(true);
		for (int i = 0, length = clone.Length; i < length; i++) {
			Destroy (clone [i].gameObject);
		}
		
		// Stays true until a row is added; the empty label is only ever turned on here, never off.
		bool enable = true;
		Object res = null;
		for (int i = 0, len = _missionMansionRoomInfo.mMissionIDs.Count; i < len; i++ )
		{
			int _iddata = _missionMansionRoomInfo.mMissionIDs[i];
			MissionMansionMissionInfo _mmmi = _di.GetMissionInfo( _iddata );
			
			// Mission index i is the position in mMissionIDs and serves as the _midx for the save
			// data and the row; the prefab loads once, on the first qualifying mission. Rows get
			// no hint callback, hint false and puzzle true, with the checker's cached save data as
			// realtime data and the global booster flag.
			if( _e6sd.GetMissionUnlockStatus( _missionMansionRoomInfo.id, i ) == Event6SaveData.UnlockStatus.OPEN && _e6sd.GetMissionStatus( _missionMansionRoomInfo.id, i ) == Event6SaveData.MissionSaveData.STATUS.NOTCLEAR && _mmmi != null) {
				if( res == null )
				{
					res = Resources.Load("UI/MissionMansionEvent/View_MissionMansionMissionListItem");
				}
			
				Event6SaveData.MissionSaveData _mmimebuff = mChecker.GetCacheSaveData(_mmmi.id);
					
				GameObject go = GameObject.Instantiate(res) as GameObject;
				go.transform.parent = mGrid.gameObject.transform;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
				View_MissionMansionMissionListItem item = go.GetComponent<View_MissionMansionMissionListItem>();
				item.Init( null );
				
				item.UpdateDisplay( _di, _e6sd, _missionMansionRoomInfo.id, i, _mmimebuff, SingletonMonoBehaviour<GameMain>.Instance.mEv6LuckyBoosterEnable, false, true  );
				
				enable = false;
			}
		}
		
		Reposition();
		
		if( enable == true )
		{
			mEmptyLabel.SetActive(true);
		}
	}
	
	public void Reposition()
	{
		mGrid.Reposition();
		mScrollView.UpdatePosition();
	}
}
