/*
 * Shows a room-unlock dialog with the room's character sprite. Create loads the prefab, sets z to
 * -40, stores the dialog and room info and a depth offset, and routes DialogBase close and
 * back-key events. Start shifts every widget's depth, sets the sprite and plays a sound. It then
 * waits for the open animation and enables the buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Dialog_MissionMansionUnlockRoom : SelvanoLib.Unity.UIController
{
    DialogBase dialog;

    int adddepth = 0;

    SeasonEvent6DialogInfo mDialogInfo;
    MissionMansionRoomInfo mRoomInfo;

    [SerializeField]
    UISprite mChara = null;

    public static Dialog_MissionMansionUnlockRoom Create(Transform parent, int _adddepth, SeasonEvent6DialogInfo _di, MissionMansionRoomInfo _mmri, Action _close)
    {
        GameObject go = Instantiate(Resources.Load("UI/MissionMansionEvent/Dialog_MissionMansionUnlockRoom")) as GameObject;
        go.transform.SetParent(parent.transform, false);
        // Negative z places this dialog in front of its parent's other content.
        go.transform.localPosition = new Vector3(0, 0, -40);

        var d = go.GetComponent<Dialog_MissionMansionUnlockRoom>();
        d.mDialogInfo = _di;
        d.mRoomInfo = _mmri;
        d.adddepth = _adddepth;

        d.dialog = go.AddComponent<DialogBase>();
        d.dialog.IsAutoDestroy = true;
        d.dialog.IsAutoPlayAnim = false;

        d.dialog.DidCloseFinishedEvent += (a) =>
        {
            // The caller's action runs only after the close animation has finished.
            _close();
        };

        d.dialog.DidTapBackKeyEvent += (a) =>
        {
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

        // Uses the first entry of the sprite table for the room's character.
        Util.SetSpriteImageName(this.mChara, mDialogInfo.GetCharacterData(mRoomInfo.mCharacterID).spriteTable[0], Vector3.one, false);
		GameMain.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_UNLOCK, -1, 1.0f);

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

		this.IsEnableButtons = true;
	}

	private void InitDisp()
    {
        this.InitButtons();
		// Adds the offset to every widget's depth so this dialog draws above whatever opened it.
		AddDepthAllWidget(this.adddepth);
	}

    private void DidTapClose()
    {
		if (this.dialog == null)
        {
            return;
        }

		// Skips closing while the Cancel collider is disabled, which includes the opening
		// animation.
		if (this.Buttons != null && this.Buttons["Cancel"].GetComponent<Collider>().enabled == false)

		{
            return;
        }

        GameMain.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1);

        this.IsEnableButtons = false;
        this.dialog.Close();
    }

}
