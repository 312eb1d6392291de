/*
 * Shows a reward dialog whose description fills the minute count from Init into a localized
 * format, with an icon, a shine effect, a reward description board and a cancel button. Init must
 * run before BuildDialog, because BuildDialog reads mMinute and mDesc. The state moves from INIT
 * to MAIN on the first non-busy Update, and cancel is accepted only in MAIN. When closing
 * finishes, the stored callback runs and the dialog object is destroyed.
 */
using UnityEngine;

public class InfiniteHeartRewardDialog : DialogBase
{
    public enum STATE
    {
        INIT = 0,
        MAIN,

        WAIT,
    }

    private string mDesc;
    private int mMinute;
    private System.Action mClosedEvent;
    
    protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);

    public InfiniteHeartRewardDialog()
    {
     }

    /// <summary>
    /// Stores the values that BuildDialog and OnCloseFinished read later.
    /// </summary>
    public void Init(int minute, string desc, System.Action closedEvent)
    {
        mMinute = minute;
        mClosedEvent  = closedEvent;
        mDesc = desc;
    }

    public override void OnDestroy()
    {
        mClosedEvent = null;
        base.OnDestroy();
    }

    // Use this for initialization
    public override void Awake()
    {
        base.Awake();
        // Turns off the default opening sound; OnOpening plays a different one.
        SetOpenSeEnable(false);
    }
    public override void Start()
    {
        
        base.Start();

    }

    public override void Update()
    {
        

        base.Update();

        if (GetBusy())
            return;

        switch(mState.GetStatus())
        {
            case STATE.INIT:
                // Entering MAIN is what lets OnCancelPushed close the dialog.
                mState.Reset(STATE.MAIN, true);
                break;
            case STATE.MAIN:
                break;

            case STATE.WAIT:
                break;
        }
        mState.Update();
    }


    public override void BuildDialog()
    {
        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
        JALTAROImage atlasF = SDGraphics.LoadImage(Res.IMAGE.FADE);
        UIFont font = SDGraphics.LoadFont();

        UISprite fadeSpr;
        
        InitDialogFrame(DIALOG_SIZE.MEDIUM_L, DIALOG_STYLE.TITLED, Localization.Get("SeasonEvent_RewardTitle"), 0f, "61");

        fadeSpr = Util.CreateSprite("Filter", gameObject, atlasF);
        Util.SetSpriteInfo(fadeSpr, "2", mBaseDepth, Vector3.zero, Vector3.one, false);
        fadeSpr.type = UIBasicSprite.Type.Sliced;
        // A 3000 by 3000 dark filter with a collider covers the screen and blocks touches behind
        // the dialog.
        fadeSpr.SetDimensions(3000, 3000);
        fadeSpr.color = new Color(0.0f, 0.0f, 0.0f, 0.25f);
        NGUITools.AddWidgetCollider(fadeSpr.gameObject);

        {
            // The minute count fills the first placeholder of the localized description.
            string desc = string.Format(Localization.Get("MapClearReward_InfiniteHeart_Desc"), this.mMinute);

            UILabel ui = Util.CreateLabel("Desc", gameObject, font);
            Util.SetLabelInfo(ui, desc, mBaseDepth + 4, new Vector3(0, -110, 0), 24, 0, 0, UIWidget.Pivot.Center);
            ui.SetDimensions(480, 100);
            ui.spacingY = 4;
            ui.color = Color.white;
            ui.overflowMethod = UILabel.Overflow.ShrinkContent;
        }

        // タイトルの下にアイコンとデスクリプションを入れます
        {
            // アイテムアイコン
            UISprite sp;
            sp = Util.CreateSprite("Icon", gameObject, atlas);
            Util.SetSpriteInfo(sp, "407", mBaseDepth + 4, new Vector3(0, -245, 0), Vector3.one * 0.7f, false);
            Util.CreateUISsSprite("Shine", sp.gameObject, Res.ANIMATION_INDEX.EFFECT_REWARDSHINE_1, Vector3.zero, Vector3.one, mBaseDepth + 2);


            View_RewardDescBord.Create(gameObject, new Vector3(0, -335, 0), mBaseDepth + 4, mDesc, 24, 1);
            

            CreateCancelButton("OnCancelPushed");
        }
    }

    public override void OnOpening()
    {
        base.OnOpening();
        mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_LEVEL_UNLOCK, 2, 1f);
    }

    public override void OnOpenFinished()
    {
    }

    public override void OnCloseFinished()
    {
        if (mClosedEvent != null)
        {
            // The callback runs before the dialog object is destroyed.
            mClosedEvent();
        }

        GameObject.Destroy(gameObject);
    }

    public override void Close()
    {
        base.Close();
    }

    public override void OnBackKeyPress()
    {
        OnCancelPushed(null);
    }

    public void OnCancelPushed(GameObject go)
    {
        if (GetBusy())
            return;

        // Presses before the dialog reaches MAIN, such as the back key during INIT, are ignored.
        if (mState.GetStatus() != STATE.MAIN)
            return;

        mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE, -1, 1f);
        Close();
    }

}
