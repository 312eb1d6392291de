/*
 * Shows a result popup that counts the mission-clear number up from a previous value to a new one,
 * next to mission and comic-reward totals. Create loads the prefab, stores the counts and attaches
 * a DialogBase that destroys itself and calls the caller's callback when closing finishes. The
 * Start coroutine waits for the dialog's init and opening animation, fills the labels, then steps
 * through two half-second pauses: first the counter jumps to the target with a sound, then the
 * next-sheet pops in if a comic count was given. Closing, by OK or the back key, is refused until
 * that whole sequence has finished.
 */
using System;
using UnityEngine;
using System.Collections;
using SelvanoLib.Unity;
using static Res;
using System.Collections.Generic;

public class Dialog_MissionMansionRequestClear : UIController
{
    /// <summary>
    /// Set for the whole Start sequence, from before init until after the pop-in, and checked by
    /// DidTapNext.
    /// </summary>
    bool animationplaying=false;
    DialogBase dialog;
    int adddepth;
    int mTargetRequestNum = 0;
    int mBeforeRequestNum = 0;
    /// <summary>
    /// A value of -1 leaves RemainComicNum untouched and skips the NextSheet pop-in; any other
    /// value is shown as text.
    /// </summary>
    int mLastComicNum = 0;

    SeasonEvent6DialogInfo mDialogInfo;
    Event6SaveData mSave;
#region member
#pragma warning disable 169,169,67
    [SerializeField]
    GameObject MapStatusGO;
    [SerializeField]
    NumberImageString MapStatusMissionClearNum;
    [SerializeField]
    UILabel MapStatusMissionNum;
    [SerializeField]
    UILabel MapStatusComicKomaGetNum;
    [SerializeField]
    UILabel MapStatusComicKomaNum;
    [SerializeField]
    GameObject NextSheet;
    [SerializeField]
    UILabel RemainComicNum;
#pragma warning restore 169,169,67
#endregion


    public static Dialog_MissionMansionRequestClear Create(Transform parent,SeasonEvent6DialogInfo _di,Event6SaveData _sd, int _adddepth,int _beforeRequestNum,int _afterRequestNum, int _lastComicNum, System.Action _close) {
        GameObject go = GameObject.Instantiate (Resources.Load ("UI/MissionMansionEvent/Dialog_MissionMansionRequestClear")) as GameObject;
        go.transform.SetParent (parent, false);
        go.transform.localPosition = new Vector3 (0.0f, 0.0f, -40.0f);
        Dialog_MissionMansionRequestClear dialog = go.GetComponent<Dialog_MissionMansionRequestClear>();
        dialog.mDialogInfo = _di;
        dialog.mSave = _sd;
		dialog.mBeforeRequestNum = _beforeRequestNum;
		dialog.mTargetRequestNum = _afterRequestNum;
        dialog.mLastComicNum = _lastComicNum;
        dialog.adddepth = _adddepth;
        // IsAutoPlayAnim is false, so the opening animation only runs when Start calls Restart.
        dialog.dialog = go.AddComponent<DialogBase> ();
        dialog.dialog.IsAutoDestroy = true;
        dialog.dialog.IsAutoPlayAnim = false;
        dialog.dialog.onOpeningActiveDisable = true;
        dialog.dialog.DidCloseFinishedEvent += (DialogBase a) => {
            _close();
        };
        
        // The back key goes through the same guards as the OK button, so it cannot close the
        // dialog mid-animation.
        dialog.dialog.DidTapBackKeyEvent += (DialogBase a) => {
            dialog.DidTapNext();
        };
        return dialog;
    }

    protected new void OnDestroy() {
        base.OnDestroy ();
    }
    IEnumerator Start() {
        animationplaying=true;
        InitDisp ();
        IsEnableButtons = false;
        // WaitJellyAnim is called every frame until DialogBase reports init is done.
        while (!dialog.IsInitEnd) {
            dialog.WaitJellyAnim();
            yield return null;
        }
        dialog.Restart ();

        while (dialog.IsPlayAnim) {
            yield return null;
        }
        IsEnableButtons = true;

		// The before value is shown first so the later SetNum reads as a change, e.g. before 3 and
		// after 4 shows 3, then 0.5 seconds later the sound plays and 4 appears.
		MapStatusMissionClearNum.SetNum(mBeforeRequestNum);	

        MapStatusMissionNum.text = "/" + mDialogInfo.mMissionMansionMissionInfo.Count;
        // Rewards show as obtained over total, e.g. "2" beside "/5".
        MapStatusComicKomaGetNum.text = "" + mSave.mSumRewardGetCount;
        MapStatusComicKomaNum.text = "/" + mDialogInfo.mMissionMansionRewardInfo.SumRewardList.Count;

        if (mLastComicNum != -1)
        {
            RemainComicNum.text = "" + mLastComicNum;
        }

        yield return new WaitForSeconds(0.5f);
        GameMain.Instance.Sound.PlaySe(SOUND_INDEX.SE_RANKUP);

        MapStatusMissionClearNum.SetNum(mTargetRequestNum);


        yield return new WaitForSeconds(0.5f);

        if (mLastComicNum != -1)
        {
            NextSheet.gameObject.SetActive(true);
            NextSheet.transform.localScale = new Vector3(0.1f, 0.1f, 1.0f);
            TweenUtil.ScaleTo( NextSheet, new Vector3(1.0f,1.0f,1.0f), iTween.EaseType.easeOutBack, iTween.LoopType.none, 0.5f );
        }

        animationplaying = false;
    }
    void InitDisp() {
        InitButtons ();
        AddDepthAllWidget (adddepth);

        MapStatusMissionClearNum.Init(-1, -1);
    }
    void DidTapNext() {
        if (dialog == null||animationplaying) {
            return;
        }
        // A disabled collider on the OK button also rejects the tap, so this works as a second
        // gate after animationplaying.
        if (Buttons != null && !Buttons ["OK"].GetComponent<Collider> ().enabled) {
            return;
        }
        GameMain.Instance.Sound.PlaySe(SOUND_INDEX.SE_NEGATIVE);
        // Buttons are disabled before Close starts, and the caller's callback runs only when
        // DialogBase finishes closing.
        IsEnableButtons = false;
        dialog.Close ();
    }
}
