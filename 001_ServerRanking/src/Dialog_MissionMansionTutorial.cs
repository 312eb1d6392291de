/*
 * Shows a tutorial message box with either a Next/Close button pair or a Yes/No pair, placed at a
 * Y offset the caller supplies. Create loads the prefab, stores the flags and callbacks, and
 * attaches a DialogBase whose close-finished event passes the recorded choice to the caller. Init
 * should run right after Create, because Start reads mMessage and mButtonStyle only once when it
 * sets up the label and buttons. Every button handler records a SELECT_ITEM and then goes through
 * DidTapButton, which fires the tap callback and starts closing.
 */
using System;
using UnityEngine;
using System.Collections;
using SelvanoLib.Unity;
using static Res;
using System.Collections.Generic;

public class Dialog_MissionMansionTutorial : UIController
{

    public enum BUTTON_STYLE {
        NEXT_CLOSE,
        YES_NO,
    }

    public enum SELECT_ITEM {
        POSITIVE,
        NEGATIVE,
        /// <summary>
        /// YES is an alias of POSITIVE and compares equal to it; Close and No both give NEGATIVE.
        /// </summary>
        YES = POSITIVE,
    }


    /// <summary>
    /// Starts at POSITIVE, the zero value, and is overwritten by whichever tap handler runs before
    /// closing.
    /// </summary>
    SELECT_ITEM mSelectItem;

    BUTTON_STYLE mButtonStyle;

#region member
#pragma warning disable 169,169,67
    [SerializeField]
    UISprite mTextBack;
    [SerializeField]
    UILabel mText;
    [SerializeField]
    UISprite mTapGard;
    [SerializeField]
    GameObject mButtonNextClose;
    [SerializeField]
    GameObject mButtonYesNo;
    [SerializeField]
    UIButton mNextButton;
    [SerializeField]
    UIButton mCloseButton;
    [SerializeField]
    UIButton mYesButton;
    [SerializeField]
    UIButton mNoButton;
#pragma warning restore 169,169,67
#endregion
    DialogBase dialog;
    int adddepth;

    /// <summary>
    /// In the NEXT_CLOSE style this picks whether Next or Close is shown; the two never show
    /// together.
    /// </summary>
    bool hasNext = false;
    string mMessage;

    /// <summary>
    /// Invoked once after DialogBase init ends and before the opening animation restarts.
    /// </summary>
    System.Action DidOepnEvent;
    System.Action DidTapCloseEvent;

    public static Dialog_MissionMansionTutorial Create( Transform parent, int _adddepth,int baseYpos, bool _hasNext, System.Action _open,System.Action _didTapClose,System.Action<SELECT_ITEM> _close )
    {
        GameObject go = GameObject.Instantiate(Resources.Load("UI/MissionMansionEvent/Dialog_MissionMansionTutorial")) as GameObject;
        go.transform.SetParent( parent, false );
        Dialog_MissionMansionTutorial dialog = go.GetComponent<Dialog_MissionMansionTutorial>();
        dialog.adddepth = _adddepth;
        dialog.hasNext = _hasNext;
        dialog.DidOepnEvent = _open;
        dialog.DidTapCloseEvent = _didTapClose;
        dialog.dialog = go.AddComponent<DialogBase>();
        dialog.dialog.onOpeningActiveDisable = true;
        dialog.dialog.IsAutoDestroy = true;
        dialog.dialog.IsAutoPlayAnim = false;
        dialog.dialog.DidCloseFinishedEvent += a => {
            _close(dialog.mSelectItem);
        };
        dialog.dialog.DidTapBackKeyEvent += a => {
            dialog.DidTapClose();
        };
        // Y is baseYpos plus the text background's height, e.g. 100 + 200 = 300; this must run
        // after GetComponent because it reads the serialized sprite.
        go.transform.localPosition = new Vector3( 0.0f, baseYpos+dialog.mTextBack.height, 0.0f );
        return dialog;
    }

    public void Init(string message,BUTTON_STYLE style=BUTTON_STYLE.NEXT_CLOSE){
        mMessage = message;
        mButtonStyle = style;
    }

    protected new void OnDestroy() {
        base.OnDestroy();
    }
    IEnumerator Start() { 
        InitDisp();
        IsEnableButtons = false;
        mText.text = mMessage;
        // With NEXT_CLOSE the Yes/No root is hidden. Otherwise only the Next/Close root is hidden
        // and Yes/No stays as the prefab sets it.
        if(mButtonStyle == BUTTON_STYLE.NEXT_CLOSE){
            mButtonYesNo.SetActive(false);
            
            if(hasNext){
                NGUITools.SetActive(mNextButton.gameObject, true);
                NGUITools.SetActive(mCloseButton.gameObject, false);
            }else{
                NGUITools.SetActive(mNextButton.gameObject, false);
                NGUITools.SetActive(mCloseButton.gameObject, true);
            }
        } else{
            mButtonNextClose.SetActive(false);

        }
        mTapGard.color = new Color(0.0f,0.0f,0.0f,0.01f);


        while (!dialog.IsInitEnd)
        {
            dialog.WaitJellyAnim();
            yield return null;
        }

        if (DidOepnEvent != null) {
            DidOepnEvent();
        }

        dialog.Restart();
        
        // アニメが再生されている間待つ
        while (dialog.IsPlayAnim)
        {
            yield return null;
        }
        IsEnableButtons = true;
    }
    void InitDisp() {
        InitButtons ();
        AddDepthAllWidget (adddepth);
    }

    void DidTapNext() {
        mSelectItem = SELECT_ITEM.POSITIVE;
        DidTapButton (mNextButton);
    }
    /// <summary>
    /// The back key is routed here, so it records NEGATIVE.
    /// </summary>
    void DidTapClose() {
        mSelectItem = SELECT_ITEM.NEGATIVE;
        DidTapButton (mCloseButton);
    }
    void DidTapYes() {
        mSelectItem = SELECT_ITEM.POSITIVE;
        DidTapButton (mYesButton);
    }
    void DidTapNo() {
        mSelectItem = SELECT_ITEM.NEGATIVE;
        DidTapButton (mNoButton);
    }
    /// <summary>
    /// Taps are ignored if dialog is null or the button's collider is disabled. Otherwise it plays
    /// one sound for every button, disables buttons, and runs DidTapCloseEvent before Close. So the
    /// tap callback always runs before the close callback, which receives mSelectItem.
    /// </summary>
    void DidTapButton(UIButton button) {
        if (dialog == null) {
            return;
        }
        if (button != null && !button.GetComponent<Collider> ().enabled) {
            return;
        }
        GameMain.Instance.Sound.PlaySe(SOUND_INDEX.SE_NEGATIVE);
        IsEnableButtons = false;
        if (DidTapCloseEvent != null) {
            DidTapCloseEvent();
        }
        dialog.Close ();
    }
}
