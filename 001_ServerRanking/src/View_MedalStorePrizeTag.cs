/*
 * A tab-style image button for the medal store. Create adds a child object carrying this
 * component, and Init builds a button, a label sprite and a bobbing attention marker under it.
 * SetActive swaps the button and label images between their active and disabled names and moves
 * the button depth above or below the base depth. Taps arrive at DidTap through the button message
 * and are passed on to the callback given at creation. Update animates the marker every frame.
 */
using UnityEngine;
using System;

public class View_MedalStorePrizeTag : MonoBehaviour {
    private UIImageButton	mButton;
    private UISprite		mName;
    private UISprite		mAttention;
    private float			mAttentionCount;
    private string			mActiveButtonName;
    private string			mDisableButtonName;
    private string			mActiveLabelName;
    private string			mDisableLabelName;
    private int				mBaseDepth;
    private Action<View_MedalStorePrizeTag> DidTapEvent;

    public static View_MedalStorePrizeTag Create(GameObject parent, 
                                                 string activeButtonName, string disableButtonName, string activeLabelName, string disableLabelName, 
                                                 int baseDepth, Vector3 pos, Action<View_MedalStorePrizeTag> didTap) {
        GameObject		obj	= Util.CreateGameObject("Tag", parent);
        View_MedalStorePrizeTag sc  = obj.AddComponent<View_MedalStorePrizeTag>();
		// Init is handed the new object as its parent, so the button and its sprites hang under
		// the tag itself.
		sc.Init(obj, activeButtonName, disableButtonName, activeLabelName, disableLabelName, baseDepth, pos, didTap);
		return sc;
    }

    public void Init(GameObject parent, 
											  string activeImageName, string disableImageName, string activeLabelName, string disableLabelName,
                                              int baseDepth, Vector3 pos, Action<View_MedalStorePrizeTag> didTap) {
        JALTAROImage			img			= SDGraphics.LoadImage(Res.IMAGE.HUD);
        JALTAROImage			localizeImg	= SDGraphics.LoadImage(Res.IMAGE.LOCALIZEHUD);
		JALTAROImage 			serverImg = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);

		mActiveButtonName           = activeImageName;
        mDisableButtonName          = disableImageName;
        mActiveLabelName            = activeLabelName;
        mDisableLabelName           = disableLabelName;
        mBaseDepth                  = baseDepth;
		DidTapEvent                 = didTap;

		// ボタン設定.
		mButton = Util.CreateImageButton("Button", parent, serverImg);
		// All three button states use the active image until SetActive is first called.
		Util.SetImageButtonInfo(mButton, activeImageName, activeImageName, activeImageName, baseDepth, pos, Vector3.one);
		Util.AddImageButtonMessage(mButton, gameObject, "DidTap", UIButtonMessage.Trigger.OnClick);

		// テキスト設定.
		mName		= Util.CreateSprite("Name", mButton.gameObject, localizeImg);
		// Depths of base+2 for the label and base+3 for the marker keep both above the button,
		// whose depth is at most base+1.
		Util.SetSpriteInfo(mName, "192", baseDepth + 2, new Vector3(0, -5, 0), Vector3.one, false, UIWidget.Pivot.Center);

		// New設定.
		mAttention	= Util.CreateSprite("Attention", mButton.gameObject, img);
		Util.SetSpriteInfo(mAttention, "192", baseDepth + 3, new Vector3(-80, -30, 0), Vector3.one, false, UIWidget.Pivot.Center);
		// Starting at 180 puts the marker in the resting part of its cycle, so it waits about 1.5
		// seconds before its first hop.
		mAttentionCount	= 180;
	}
   
    public void SetActive(bool active) {
        if (active) {
			Util.SetImageButtonGpathic(mButton, mActiveButtonName, mActiveButtonName, mActiveButtonName);
			mButton.target.depth 	= mBaseDepth + 1;
			Util.SetSpriteImageName(mName, mActiveLabelName, Vector3.one, false);
		}
		else {
			Util.SetImageButtonGpathic(mButton, mDisableButtonName, mDisableButtonName, mDisableButtonName);
			mButton.target.depth 	= mBaseDepth - 1;
			Util.SetSpriteImageName(mName, mDisableLabelName, Vector3.one, false);
		}
    }

	public void SetAttention(bool active) {
        if (mAttention != null) NGUITools.SetActive(mAttention.gameObject, active);
    }

    void OnDestroy() {
		DidTapEvent = null;
    }

	void Update() {
		if (mAttention == null) return;
		
		// Attentionの上下する動きを行います.
		mAttentionCount += Time.deltaTime * 360f;
		// The counter advances 360 per second, so this wrap gives a 2-second cycle.
		if (mAttentionCount > 360f * 2) mAttentionCount -= 360f * 2;
		Vector3	p	= mAttention.transform.localPosition;
		// Only the first 180 units bounce, tracing half a sine wave. For example, 90 gives y = 0,
		// the peak, and 180 gives y = -30 again. The remaining 1.5 seconds stay at rest.
		if (mAttentionCount < 360f / 2) {
			p.y = -30 + Mathf.Sin(mAttentionCount * Mathf.Deg2Rad) * 30;
		}
		else {
			p.y = -30;
		}
		mAttention.transform.localPosition = p;
	}
	
    void DidTap() {
        // Nothing is sent once OnDestroy has cleared the callback.
        if (DidTapEvent != null)DidTapEvent(this);
    }
}
