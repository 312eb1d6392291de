/*
 * Fills one room card in a reward list. It shows the room number, a window that is closed, open or
 * cleared depending on the room's unlock status, and one reward slot for each configured mission.
 * Each slot's child objects are found by name and switched between the not-cleared view, which can
 * show a count, and the received view.
 */
using UnityEngine;

public class View_MissionMansionMissionRewardListItem : SelvanoLib.Unity.UIController
{

    [SerializeField]
    public GameObject[] mIcons;

    [SerializeField]
    public UISprite mRoomNum;

    [SerializeField]
    public UISprite mRoomWindowOpen;

    [SerializeField]
    public UISprite mRoomWindowInner;

    [SerializeField]
    public UISprite mRoomWindowClose;

    [SerializeField]
    public UISprite mClearSpr;

	public void UpdateDisplay(SeasonEvent6DialogInfo _di,Event6SaveData _sd, int _roomid)
	{
        MissionMansionRoomInfo rminfo = _di.GetRoomInfo(_roomid);
        SetRoomNum(rminfo.id);
        // LOCK and NEED_OPEN_EFFECT look the same here, a closed window. The open and cleared
        // states use the room character's first and second sprite names. Any other status changes
        // no window object.
        switch (_sd.GetRoomUnlockStatus(_di, _roomid))
        {
			case Event6SaveData.UnlockStatus.LOCK:
            case Event6SaveData.UnlockStatus.NEED_OPEN_EFFECT:
                mRoomWindowClose.gameObject.SetActive(true);
                mRoomWindowOpen.gameObject.SetActive(false);
                break;
            case Event6SaveData.UnlockStatus.OPEN:
                mRoomWindowClose.gameObject.SetActive(false);
                mRoomWindowOpen.gameObject.SetActive(true);
                Util.SetSpriteImageName(mRoomWindowInner, _di.GetCharacterData(rminfo.mCharacterID).spriteTable[0], Vector3.one,false);
                break;
            case Event6SaveData.UnlockStatus.CLEAR:
                mRoomWindowClose.gameObject.SetActive(false);
                mRoomWindowOpen.gameObject.SetActive(true);
                Util.SetSpriteImageName(mRoomWindowInner, _di.GetCharacterData(rminfo.mCharacterID).spriteTable[1], Vector3.one,false);
                mClearSpr.gameObject.SetActive(true);
                break;
        }

		for(int i=0,max=mIcons.Length;i<max;i++)
		{
            GameObject icon = mIcons[i];
			Transform nicon = icon.transform.Find("GetItemSpr");

            // A slot is hidden when there are fewer missions than slots or when its mission ID is
            // 0.
            if (i >= rminfo.mMissionIDs.Count || rminfo.mMissionIDs[i] == 0)
            {
                icon.SetActive(false);
                continue;
            }
            icon.SetActive(true);

			int mid = rminfo.mMissionIDs[i];

			MissionMansionMissionInfo mminfo = _di.GetMissionInfo(rminfo.mMissionIDs[i]);

            Res.IMAGE image; string numstr; int reward_num;
            mminfo.GetRewardItemIcon(_di,_sd, out image, out numstr,out reward_num, false);
            SetItemIcon(nicon.GetComponent<UISprite>(),image, numstr);

			Transform licon = icon.transform.Find("RewardNotClear");
			Transform cicon = icon.transform.Find("RewardGet");

			// The closed check uses the slot index, not the mission ID, so slot order must match
			// the room's mission list.
			if (_sd.IsMissionClosed (_roomid, i)) {
                cicon.gameObject.SetActive(true);
                licon.gameObject.SetActive (false);
			} else {
                cicon.gameObject.SetActive (false);
                licon.gameObject.SetActive (true);
				// The count sheet appears only for rewards of more than one item. A single item
				// shows just the icon.
				if (reward_num > 1) {
					licon.Find ("numsheet").gameObject.SetActive (true);
					UILabel label=licon.Find ("numsheet/rewardnum").GetComponent<UILabel>();
					label.text = "" + reward_num;
				} else
					licon.Find ("numsheet").gameObject.SetActive (false);
			}
		}
	}

    private void SetItemIcon(UISprite _spr, Res.IMAGE _resimage, string _imgNumber)
    {
        Util.SetSpriteAtlas(_spr, _resimage);
        Util.SetSpriteImageName(_spr, _imgNumber, Vector3.one,false);

        // Same fit-inside-a-square rule as the puzzle row icon, but with a 72-unit limit. Example:
        // 100×144 gives a factor of 0.5, so the sprite becomes 50×72.
        float lim = 72.0f;
        if (_spr.width >= _spr.height)
        {
            if (_spr.width > lim)
            {
                float ad = lim / _spr.width;
                int w = (int)lim;
                int h = (int)((float)_spr.height * ad);
                _spr.SetDimensions(w, h);
            }
        }
        else
        {
            if (_spr.height > lim)
            {
                float ad = lim / _spr.height;
                int h = (int)lim;
                int w = (int)((float)_spr.width * ad);
                _spr.SetDimensions(w, h);
            }
        }
    }

    public void SetRoomNum(int _roomnum)
    {
        // Room numbers beyond the sprite table are skipped, and the previous number sprite is left
        // in place.
        if (MissionMansionBlock.RoomNumberSprTbl.Length <= _roomnum)
            return;
        Util.SetSpriteImageName(mRoomNum, MissionMansionBlock.RoomNumberSprTbl[_roomnum], Vector3.one,false);
    }
}
