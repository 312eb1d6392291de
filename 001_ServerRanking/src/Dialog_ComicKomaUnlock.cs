/*
 * Shows a prompt to unlock one comic panel for a number of tickets, using a prefab UI controller
 * with a DialogBase added for animation and closing. Create loads and parents the prefab, stores
 * the ids, the cost and the callbacks, and wires the close and back-key events. Start then
 * restarts the parked dialog and enables the buttons once it has opened. Unlocking updates the
 * player, saves, reports to the server and closes; with too few tickets, a confirm dialog opens
 * instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SelvanoLib.Unity;

public class Dialog_ComicKomaUnlock : SelvanoLib.Unity.UIController
{
	private DialogBase dialog;

	private int mComicId;

	private int mKomaId;

	private ConfirmDialog mConfirmDialog;

	private int adddepth;

	private System.Action mSuccessCallback;

	public int mNeedNum;

	/// <summary>
	/// The DialogBase is added with IsAutoPlayAnim off, so it stays in WAIT until Start calls
	/// Restart. With IsAutoDestroy set, the whole object is removed right after _close runs. The
	/// back key is routed to DidTapClose.
	/// </summary>
	public static Dialog_ComicKomaUnlock Create(Transform parent, int _adddepth, int _needNum, int _comicid, int _komaid, System.Action _success, System.Action _close)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("UI/Comic/Dialog_ComicKomaUnlock")) as GameObject;
		gameObject.transform.SetParent(parent.transform, false);
		gameObject.transform.localPosition = new Vector3(0f, 0f, -40f);
		Dialog_ComicKomaUnlock component = gameObject.GetComponent<Dialog_ComicKomaUnlock>();
		component.mComicId = _comicid;
		component.mKomaId = _komaid;
        component.mNeedNum = _needNum;
		component.adddepth = _adddepth;
		component.dialog = gameObject.AddComponent<DialogBase>();
		component.dialog.IsAutoDestroy = true;
		component.dialog.IsAutoPlayAnim = false;
		component.dialog.DidCloseFinishedEvent = delegate
		{
			_close();
		};
		component.dialog.DidTapBackKeyEvent = delegate
		{
			component.DidTapClose();
		};
		component.mSuccessCallback = _success;
		return component;
	}

	protected void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// Buttons stay disabled from the first frame until the open animation ends. The coroutine
	/// first waits for the DialogBase's own Start (IsInitEnd), then Restart puts it into INIT, and
	/// IsPlayAnim stays true through INIT and OPEN.
	/// </summary>
	private IEnumerator Start()
	{
		InitDisp();
		IsEnableButtons = false;
        Labels["NeedTextNum"].text = string.Empty + mNeedNum;
        while (!dialog.IsInitEnd)
		{
			dialog.WaitJellyAnim();
			yield return null;
		}
		dialog.Restart();
		while (dialog.IsPlayAnim)
		{
			yield return null;
		}
		IsEnableButtons = true;
	}

	private void InitDisp()
	{
		InitSprites();
		InitButtons();
		InitLabels();
		AddDepthAllWidget(adddepth);
		RegistAtlasToSDGraphics();
	}

	/// <summary>
	/// Ignored when no dialog exists, while a confirm dialog is open, or while the Cancel button's
	/// collider is disabled.
	/// </summary>
	private void DidTapClose()
	{
		if (dialog == null)
		{
			return;
		}
		if (mConfirmDialog != null)
		{
			return;
		}
        if (Buttons != null && !Buttons["Cancel"].GetComponent<Collider>().enabled)
        {
            return;
        }
        SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
		// Buttons are disabled before closing, so a later tap fails the collider check above.
		IsEnableButtons = false;
		dialog.Close();
	}

	private void DidTapUnlock()
	{
		if (dialog == null)
		{
			return;
		}
        if (Buttons != null && !Buttons["OK"].GetComponent<Collider>().enabled)
        {
            return;
        }
        // On success, player data is saved right after the unlock and before the success callback
        // runs.
        if (SingletonMonoBehaviour<GameMain>.Instance.mPlayer.IsCanUnlock(mComicId, mKomaId))
		{
			UnlockKoma(mComicId, mKomaId, mNeedNum);
			SingletonMonoBehaviour<GameMain>.Instance.SavePlayerData();
			if (mSuccessCallback != null)
			{
				mSuccessCallback();
			}
			SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_POSITIVE);
			IsEnableButtons = false;
			dialog.Close();
		}
		else
		{
			// The confirm dialog's close callback clears mConfirmDialog, which lets DidTapClose
			// act again.
			mConfirmDialog = ConfirmDialog.Create(base.transform.parent.gameObject, 200, delegate
			{
				mConfirmDialog = null;
			});
			mConfirmDialog.Init(Localization.Get("ComicList_LessTicket_Title"), Localization.Get("ComicList_LessTicket_Text"), ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY);
		}
	}

    /// <summary>
    /// Marks the panel unlocked on the local player, then sends two server reports. The first is
    /// the comic open with the spent count. The second is an item-use record with the spent count,
    /// the player's current ticket count, lose count, purchase figures and life count.
    /// </summary>
    public void UnlockKoma(int _comicid, int _komaid, int _spendNum)
	{
		SingletonMonoBehaviour<GameMain>.Instance.mPlayer.UnlockComicInfo(_comicid, _komaid);
		ServerCram.ComicOpen(_comicid, _komaid, _spendNum);
		ServerCram.UseItem(0, 0, 4, 5, 2, _spendNum, 0, SingletonMonoBehaviour<GameMain>.Instance.mPlayer.ComicTicket, SingletonMonoBehaviour<GameMain>.Instance.mPlayer.FrontierStageLoseNum, SingletonMonoBehaviour<GameMain>.Instance.mPlayer.mPurchaseAmount, SingletonMonoBehaviour<GameMain>.Instance.mPlayer.mTotalPurchaseAmount, SingletonMonoBehaviour<GameMain>.Instance.mPlayer.mMonthlyPurchaseSegment, SingletonMonoBehaviour<GameMain>.Instance.mPlayer.mMonthlyPurchaseAmount, SingletonMonoBehaviour<GameMain>.Instance.mPlayer.LifeCount);
	}
}
