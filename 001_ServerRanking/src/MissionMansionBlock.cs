/*
 * Drives the look and state of one mansion room block. Plain setters toggle pillars, roof, routes,
 * cursor, room number and background. The lock, open and complete states each play a window
 * animation through the MissionMansionOwnerWindow found on mWindowAnime, and show or hide the
 * mission sheet, count label and complete mark. A push reaches OnPush, which runs the callback
 * last stored by SetPushCallback.
 */
using UnityEngine;

public class MissionMansionBlock : SelvanoLib.Unity.UIController
{
	public const float WIDTH = 150f;

	public const float HEIGHT = 165f;

	public UISsSprite mWindowAnime;

	public UISprite mMissionSheet;

	public UILabel mMissionNum;

	public UISprite mComplete;

	public UISprite mSelectCursor;

	public UISprite mPillarL;

	public UISprite mPillarR;

	public UISprite mPillarT;

	public UISprite mRoofSide;

	public UISprite mRoofCenter;

	public UISprite mBG;

	public UISprite mRoomNumber;

	public MissionMansionRwdBalloon mMissionMansionRwdBalloon;

	public UISprite mRouteR;

	public UISprite mRouteRU;

	/// <summary>
	/// Sprite names looked up by SetRoomNum; the table has eleven entries, so room numbers 0 to 10
	/// are accepted.
	/// </summary>
	public static string[] RoomNumberSprTbl = new string[]
	{
		"61",
		"62",
		"63",
		"64",
		"65",
		"66",
		"67",
		"68",
		"69",
		"70",
		"71"
	};

	/// <summary>
	/// Indexed by SetBg, where each integer is turned into a sprite name.
	/// </summary>
	public int[] mLevelBGSprites;

	public System.Action mPushCallback;

	public void SetBg(int _x)
	{
		// Concatenating with an empty string yields the integer's decimal text, so a stored 5
		// gives the sprite name "5". An index outside the array throws.
		this.mBG.spriteName = string.Empty + this.mLevelBGSprites[_x];
	}

	/// <summary>
	/// After this call, exactly one of the two roof sprites is active.
	/// </summary>
	public void SetRoof(bool _center)
	{
		if (_center)
		{
			this.mRoofCenter.gameObject.SetActive(true);
			this.mRoofSide.gameObject.SetActive(false);
		}
		else
		{
			this.mRoofCenter.gameObject.SetActive(false);
			this.mRoofSide.gameObject.SetActive(true);
		}
	}

	public void SetPillar(bool _l, bool _r, bool _t)
	{
		this.mPillarL.gameObject.SetActive(_l);
		this.mPillarR.gameObject.SetActive(_r);
		this.mPillarT.gameObject.SetActive(_t);
	}

	public void SetRoute(bool _r, bool _ru)
	{
		this.mRouteR.gameObject.SetActive(_r);
		this.mRouteRU.gameObject.SetActive(_ru);
	}

	public void SetSelectCursor(bool _disp)
	{
		this.mSelectCursor.gameObject.SetActive(_disp);
	}

	/// <summary>
	/// Plays CLOSE and hides the sheet and complete mark; the mission count label keeps its
	/// previous visibility.
	/// </summary>
	public void SetLock()
	{
		MissionMansionOwnerWindow component = this.mWindowAnime.GetComponent<MissionMansionOwnerWindow>();
		component.PlayAnime(MissionMansionOwnerWindow.ANIMEKIND.CLOSE, 0, true, null);
		this.mMissionSheet.gameObject.SetActive(false);
		this.mComplete.gameObject.SetActive(false);
	}

	/// <summary>
	/// With _anime, plays the window sound and the OPEN animation, then starts OPEN_IDLE in OPEN's
	/// completion callback. Without it, the block jumps straight to OPEN_IDLE.
	/// </summary>
	public void SetOpen(bool _anime = false)
	{
		MissionMansionOwnerWindow windowanime = this.mWindowAnime.GetComponent<MissionMansionOwnerWindow>();
		if (_anime)
		{
			SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_MANSION_WINDOW, 3, 1f);
			windowanime.PlayAnime(MissionMansionOwnerWindow.ANIMEKIND.OPEN, 1, true, delegate
			{
				windowanime.PlayAnime(MissionMansionOwnerWindow.ANIMEKIND.OPEN_IDLE, 0, true, null);
			});
		}
		else
		{
			windowanime.PlayAnime(MissionMansionOwnerWindow.ANIMEKIND.OPEN_IDLE, 0, true, null);
		}
		this.mMissionSheet.gameObject.SetActive(true);
		this.mMissionNum.gameObject.SetActive(true);
	}

	/// <summary>
	/// Mirrors SetOpen with COMPLETE and COMPLETE_IDLE but plays no sound. It swaps the sheet for
	/// the complete mark and leaves the count label alone.
	/// </summary>
	public void SetComplete(bool _anime = false)
	{
		MissionMansionOwnerWindow windowanime = this.mWindowAnime.GetComponent<MissionMansionOwnerWindow>();
		if (_anime)
		{
			windowanime.PlayAnime(MissionMansionOwnerWindow.ANIMEKIND.COMPLETE, 1, true, delegate
			{
				windowanime.PlayAnime(MissionMansionOwnerWindow.ANIMEKIND.COMPLETE_IDLE, 0, true, null);
			});
		}
		else
		{
			windowanime.PlayAnime(MissionMansionOwnerWindow.ANIMEKIND.COMPLETE_IDLE, 0, true, null);
		}
		this.mMissionSheet.gameObject.SetActive(false);
		this.mComplete.gameObject.SetActive(true);
	}

	public void SetBalloon(Res.IMAGE _resImage, string _imNum)
	{
		this.mMissionMansionRwdBalloon.gameObject.SetActive(true);
		this.mMissionMansionRwdBalloon.UpdateDisplay(_resImage, _imNum);
	}

	public void EraseBalloon()
	{
		this.mMissionMansionRwdBalloon.gameObject.SetActive(false);
	}

	/// <summary>
	/// A number at or past the table length is ignored, leaving the current sprite in place; a
	/// negative number throws.
	/// </summary>
	public void SetRoomNum(int _roomnum)
	{
		if (MissionMansionBlock.RoomNumberSprTbl.Length <= _roomnum)
		{
			return;
		}
		Util.SetSpriteImageName(this.mRoomNumber, MissionMansionBlock.RoomNumberSprTbl[_roomnum], Vector3.one, false);
	}

	/// <summary>
	/// For example, (3, 5) shows "3/5".
	/// </summary>
	public void SetMissionNum(int _clearnum, int num)
	{
		this.mMissionNum.text = _clearnum + "/" + num;
	}

	public void SetCharacter(string _sprname, string _sprname_comp)
	{
		MissionMansionOwnerWindow component = this.mWindowAnime.GetComponent<MissionMansionOwnerWindow>();
		component.SetCharacterSprite(_sprname, _sprname_comp);
	}

	public void SetPushCallback(System.Action _cb)
	{
		this.mPushCallback = _cb;
	}

	/// <summary>
	/// Does nothing when no callback has been set.
	/// </summary>
	public void OnPush()
	{
		if (this.mPushCallback != null)
		{
			this.mPushCallback.Invoke();
		}
	}
}
