/*
 * Shows a reward popup either for a special stage event or for the normal-stage milestones the
 * Type enum marks as 1000 and 1500. One of the Init methods must run before BuildDialog, because
 * BuildDialog picks the title, messages and icon from type; only InitSpStageEvent supplies the
 * GiftItem whose icon is shown. BuildDialog lays out a dimming filter, a message label, a
 * description board, the reward icon with a shine animation and a cancel button. Cancel or the
 * back key closes the dialog, and OnCloseFinished then runs the optional callback and destroys the
 * object.
 */
using System;
using UnityEngine;

/// <summary>
/// スペシャルステージイベントの報酬を表示するダイアログ
/// </summary>
public class SpecialStageRewardDialog : DialogBase
{
    /// <summary>
    /// どっち用のダイアログか
    /// </summary>
    public enum Type
    {
        Event,
        NormalStage1000,// 1000
        NormalStage1500// 1500
    }

    public enum STATE
    {
        MAIN,       // ノーマル
        WAIT,       // ウェイト
    }

    private Action mCallback = null;
	/// <summary>
	/// Defaults to Event, the first enum member, if no Init method is called.
	/// </summary>
	private Type type;
	private GiftItem reward;

    /// <summary>
    /// Cancel is accepted only while this is MAIN.
    /// </summary>
    protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

    public void InitSpStageEvent(GiftItem item)
    {
        type = Type.Event;
        reward = item;
    }

    public void InitStage1000()
    {
        type = Type.NormalStage1000;
    }

    public void InitStage1500()
    {
        type = Type.NormalStage1500;
    }

    public override void Awake()
    {
        base.Awake();
        // The default opening sound is turned off; OnOpening plays SE_LEVEL_UNLOCK itself.
        SetOpenSeEnable(false);
    }

    public override void Update()
    {
        base.Update();

        // While the base dialog is busy, the state machine still ticks but the per-state switch is
        // skipped.
        if (GetBusy())
        {
            mState.Update();
            return;
        }

        switch (mState.GetStatus())
        {
            case STATE.MAIN:
                break;
            case STATE.WAIT:
                break;
        }

        mState.Update();
    }

    public override void BuildDialog()
    {
        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.FADE);
        UIFont atlasFont = SDGraphics.LoadFont();

        string rewardDesc, bigRewardDesc, iconName, title;
        JALTAROImage rewardIcon;
		bool is_medal = false;

        if (type == Type.Event)
        {
            title = Localization.Get("SpStageEvent_Reward_Title");
            rewardDesc = Localization.Get("SpStageEvent_Reward_Message");
            bigRewardDesc = Localization.Get("SpStageEvent_Reward_Message2");
            string itemName;
            Res.IMAGE resImage;
            mGame.Gift.GetItemName(reward, out itemName, out iconName, out resImage);
            rewardIcon = SDGraphics.LoadImage(resImage);
			// Kind 9 sets is_medal, which later draws the icon at 1.5 scale at y -220 instead of
			// 1.0 at y -245.
			if(reward.Kind == 9){
				is_medal = true;
			}
        }
        else if (type == Type.NormalStage1000)
        {
            title = Localization.Get("Stage1000_Reward_Title");
            rewardDesc = Localization.Get("Stage1000_Reward_Message");
            bigRewardDesc = Localization.Get("Stage1000_Reward_Message2");
            rewardIcon = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD );
            // Both normal-stage branches use the same atlas and sprite; only their localization
            // keys differ.
            iconName = "136";
        }
        else
        {
            title = Localization.Get("Stage1500_Reward_Title");
            rewardDesc = Localization.Get("Stage1500_Reward_Message");
            bigRewardDesc = Localization.Get("Stage1500_Reward_Message2");
            rewardIcon = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD );
            iconName = "136";
        }

        InitDialogFrame(DIALOG_SIZE.MEDIUM_L, DIALOG_STYLE.TITLED, title, 0.0f, "61");

        UISprite filter = Util.CreateSprite("Filter", gameObject, atlas);
        Util.SetSpriteInfo(filter, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
        filter.type = UIBasicSprite.Type.Sliced;
        // A 3000 by 3000 black sprite at 25% alpha dims what is behind the dialog, and its
        // collider stops taps from reaching the widgets beneath it.
        filter.SetDimensions(3000, 3000);
        filter.color = new Color(0.0f, 0.0f, 0.0f, 0.25f);
        NGUITools.AddWidgetCollider(filter.gameObject);

        UILabel label = Util.CreateLabel("Desc1", gameObject, atlasFont);
        // Depth mBaseDepth + 4 puts the text above the filter, which sits at mBaseDepth.
        Util.SetLabelInfo(label, rewardDesc, mBaseDepth + 4, new Vector3(0.0f, -100.0f, 0.0f), 28, 0, 0, UIWidget.Pivot.Center);
        DialogBase.SetDialogLabelEffect(label);
        label.color = Color.white;

        View_RewardDescBord.Create(gameObject, new Vector3(0.0f, -335.0f, 0.0f), mBaseDepth + 4, bigRewardDesc, 28, 1);

        UISprite rewardSprite = Util.CreateSprite("Icon", gameObject, rewardIcon);
		if(is_medal) {
			Util.SetSpriteInfo(rewardSprite, iconName, mBaseDepth + 4, new Vector3(0.0f, -220f), new Vector3(1.5f, 1.5f, 1.5f), false, UIWidget.Pivot.Center);
		}else{
			Util.SetSpriteInfo(rewardSprite, iconName, mBaseDepth + 4, new Vector3(0.0f, -245f), Vector3.one, false, UIWidget.Pivot.Center);
		}

        // The shine is a child of the icon at depth + 2, so it follows the icon's position and
        // scale and draws beneath it.
        Util.CreateUISsSprite("Shine", rewardSprite.gameObject, Res.ANIMATION_INDEX.EFFECT_REWARDSHINE_1, Vector3.zero, Vector3.one, mBaseDepth + 2);

		// The button finds its handler by the method name in this string.
		CreateCancelButton("OnCancelPushed");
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
        if (mCallback != null)
        {
            // The callback fires only after the close animation ends, just before the object is
            // destroyed.
            mCallback(  );
        }

        UnityEngine.Object.Destroy(gameObject);
    }

    public override void OnBackKeyPress()
    {
        // The back key goes through the same busy and state checks as the button; the GameObject
        // argument is not used.
        OnCancelPushed(null);
    }

    public void OnCancelPushed(GameObject go)
    {
        // Presses are ignored while the dialog is busy, for example while it is still opening or
        // closing.
        if (GetBusy())
        {
            return;
        }

        if (mState.GetStatus() != STATE.MAIN)
        {
            return;
        }

        mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_NEGATIVE);
        Close();
    }

    public void SetClosedCallback(Action callback)
    {
        mCallback = callback;
    }
}
