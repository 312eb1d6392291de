/*
 * Builds and runs a download-progress screen: it tints the camera background, shows scrolling
 * clouds, a character that plays random animations, two tappable characters, a warning label and a
 * percentage gauge, and later adds a full-screen tap area with a start button. Create adds the
 * component and calls Init, which stores the depth and callbacks and swaps the camera color before
 * Unity calls Start. Start builds the display and then fires the init-finished callback. After
 * that, Update scrolls the clouds each frame, and the owner reports progress through
 * UpdateDispPersent. The owner calls ShowStartButton when ready, and a click on the tap area
 * reaches OnPushed, which fires the tap-start callback. OnDestroy restores the saved camera color
 * and unloads the loaded animations and images.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Dialog_MusicDL : MonoBehaviour
{
    private float mScrollX = 0;
    private readonly float GAUGE_WIDTH = 600f;
    private readonly float GAUGE_HEIGHT = 40f;
    /// <summary>
    /// Threshold in pixels: at or below this width, UpdateDispPersent keeps the bar this wide and
    /// scales it down instead of resizing it.
    /// </summary>
    private readonly float GAUGE_PIX_WIDTH = 40f;   // 滑らかに進行させないためのピクセル

	/// <summary>
	/// Z depths for the sprite animations; the characters, the background clouds and the front
	/// layer each get their own value.
	/// </summary>
	private readonly float SS_CHAR_LAYER = 10f;
	private readonly float SS_BG_LAYER = 100f;
    private readonly float SS_FRONT_LAYER = -5f; //一番前の屑
	/// <summary>
	/// Horizontal gap between the two cloud copies, and also the distance after which ScrollCloud
	/// wraps the scroll offset.
	/// </summary>
	private readonly float CLOUD_A_XOFS = 900f;
    /// <summary>
    /// Init sets this camera's background to the sky color and saves the old color in mOldBGColor;
    /// OnDestroy puts the old color back.
    /// </summary>
    private Camera mCamera = null;
    private Color mOldBGColor;
    private SsSprite mCloudL = null;
    private SsSprite mCloudR = null;
    private SsSprite mRandonAnime = null;
    private SsSprite mTapStart = null;
    private SsAnimation mWSFlyA = null;
    private SsAnimation mWSFlyB = null;
    private SsAnimation mBalloon = null;
    private UISprite mPerGauge = null;
    private UILabel mPerLabel = null;
    private int mBaseDepth;
    private Vector3 mPerGaugePos;
    private System.Action mDidInitFinishedEvent = null;
    private System.Action mDidTapStartEvent = null;

    /// <summary>
    /// Last gauge width in pixels that was drawn. It starts at -1 so the first call with a
    /// non-negative percent always updates the gauge.
    /// </summary>
    private float mOldPerPix = -1;

    /// <summary>
    /// Depends on Init having set mCamera. It unloads the animation sets that InitDisp created,
    /// plus the DATADL and FADE images used by InitDisp and ShowStartButton.
    /// </summary>
    public void OnDestroy()
    {
        mCamera.backgroundColor = mOldBGColor;
        mCamera = null;
        mCloudL = null;
        mCloudR = null;
        mRandonAnime = null;
        mPerGauge = null;
        mPerLabel = null;
        mTapStart = null;
        mDidInitFinishedEvent = null;
        mDidTapStartEvent = null;
        mWSFlyA = null;
        mWSFlyB = null;
        mBalloon = null;
        SDGraphics.UnloadAnimation(Res.ANIMATION_INDEX.MUSIC_CLOUD_BOTTOM_A);
        SDGraphics.UnloadAnimation(Res.ANIMATION_INDEX.MUSIC_WS_FLY_A);
        SDGraphics.UnloadAnimation(Res.ANIMATION_INDEX.MUSIC_WS_FLY_B);
        SDGraphics.UnloadAnimation(Res.ANIMATION_INDEX.MUSIC_BIG_BALLOON_IDLE);
        SDGraphics.UnloadAnimation(Res.ANIMATION_INDEX.MUSIC_CLOUD_A);
        SDGraphics.UnloadAnimation(Res.ANIMATION_INDEX.MUSIC_CLOUD_A);
        SDGraphics.UnloadImages(Res.IMAGE.DATADL);
        SDGraphics.UnloadImages(Res.IMAGE.FADE);
    }

    /// <summary>
    /// Unity calls this after Create has already run Init, so mBaseDepth and the callbacks are set
    /// before the display is built here.
    /// </summary>
    public void Start()
    {
        InitDisp();
        if (mDidInitFinishedEvent != null)
        {
            mDidInitFinishedEvent();
        }
    }

    /// <summary>
    /// Creates a child object under parent, attaches the dialog and initializes it right away. The
    /// display itself is not built until Unity calls Start.
    /// </summary>
    public static Dialog_MusicDL Create(UnityEngine.GameObject parent, int baseDepth, System.Action openFinisedDialog, System.Action didTapStartEvent)
    {
        GameObject go = Util.CreateGameObject("Dialog_MusicDL", parent);
        Dialog_MusicDL dlg = go.AddComponent<Dialog_MusicDL>();
        dlg.Init(baseDepth, openFinisedDialog, didTapStartEvent);
        return dlg;
    }

    /// <summary>
    /// Looks up the scene object named "Camera" and replaces its background color. The previous
    /// color is kept so OnDestroy can restore it.
    /// </summary>
    public void Init(int baseDepth, System.Action openFinisedDialog, System.Action didTapStartEvent)
    {
        mBaseDepth = baseDepth;
        mDidInitFinishedEvent = openFinisedDialog;
        mDidTapStartEvent = didTapStartEvent;
        mCamera = GameObject.Find("Camera").GetComponent<Camera>();
        mOldBGColor = mCamera.backgroundColor;
        mCamera.backgroundColor = new Color(197f/255f, 232f/255f, 252f/255f);
    }

    private void InitDisp()
    {
        // 各種アニメーション
        JALTAROImage aImage = SDGraphics.LoadImage(Res.IMAGE.DATADL);
        UIFont aFont = SDGraphics.LoadFont();
        Util.CreateSsSprite("MUSIC_cloud_bottom_A", gameObject, Res.ANIMATION_INDEX.MUSIC_CLOUD_BOTTOM_A, new Vector3(0,0,SS_FRONT_LAYER), Vector3.one);
        // Starts with the WS_FLY_A animation, set to play once and not on start. RandomAnimation
        // then decides when and what it plays, and mWSFlyA keeps this first animation so the
        // coroutine can switch back to it.
        mRandonAnime = Util.CreateSsSprite("MUSIC_ws_balloon_idle", gameObject, Res.ANIMATION_INDEX.MUSIC_WS_FLY_A, new Vector3(0, 0, SS_CHAR_LAYER), Vector3.one);
        mRandonAnime.PlayCount = 1;
        mRandonAnime.PlayAtStart = false;
        StartCoroutine(RandomAnimation());
        mWSFlyA = mRandonAnime._animation;
        // These animations are loaded but not attached to anything; RandomAnimation assigns them
        // to mRandonAnime.
        mWSFlyB = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.MUSIC_WS_FLY_B);
        mBalloon = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.MUSIC_BIG_BALLOON_IDLE);
        // Two copies of the same cloud, placed CLOUD_A_XOFS apart, so ScrollCloud can tile them
        // across the screen without a gap.
        mCloudL = Util.CreateSsSprite("MUSIC_cloud_A_L", gameObject, Res.ANIMATION_INDEX.MUSIC_CLOUD_A, new Vector3(0, 0, SS_BG_LAYER), Vector3.one);
        mCloudR = Util.CreateSsSprite("MUSIC_cloud_A_R", gameObject, Res.ANIMATION_INDEX.MUSIC_CLOUD_A, new Vector3(CLOUD_A_XOFS, 0, SS_BG_LAYER), Vector3.one);

        // カスタムボタン
        List<Res.ANIMATION_INDEX> snList = new List<Res.ANIMATION_INDEX>(1);
        snList.Add(Res.ANIMATION_INDEX.MUSIC_SN_BALLOON_TAP);
        // Tappable character that takes an idle animation and a list of tap animations, at depth
        // mBaseDepth + 2. The second character below is built the same way with three tap
        // animations.
        View_MusicDLTapCharacter.Create(gameObject, Res.ANIMATION_INDEX.MUSIC_SN_BALLOON_IDLE, snList, new Vector3(10, 70, 0), new Vector3(160, 230, 0), mBaseDepth + 2);
        List<Res.ANIMATION_INDEX> wsList = new List<Res.ANIMATION_INDEX>(3);
        wsList.Add(Res.ANIMATION_INDEX.MUSIC_WS_BALLOON_TAP01);
        wsList.Add(Res.ANIMATION_INDEX.MUSIC_WS_BALLOON_TAP02);
        wsList.Add(Res.ANIMATION_INDEX.MUSIC_WS_BALLOON_TAP03);
        View_MusicDLTapCharacter.Create(gameObject, Res.ANIMATION_INDEX.MUSIC_WS_BALLOON_IDLE, wsList, new Vector3(0, 85, 0), new Vector3(140, 230, 0), mBaseDepth + 2);

        // ラベル
        Color grayColor = new Color(92f / 255f, 128f / 255f, 145f / 255f);
        UILabel warningLabel = Util.CreateLabel("warning", gameObject, aFont);
        Util.SetLabelInfo(warningLabel, Localization.Get("ResourceDL_Warning"), mBaseDepth + 10, new Vector3(0, -450, 0), 28, 0, 0, UIWidget.Pivot.Center);
        warningLabel.color = grayColor;
        warningLabel.spacingY = 4;

        // Per
        float yPos = -365;
        float totalWidth = (float)GAUGE_WIDTH;
        float totalHeight = (float)GAUGE_HEIGHT;
        UISprite windowSp = Util.CreateSprite("PerGaugeWindow", gameObject, aImage);
        // The frame is pivoted on its left edge at x = -300, so its 600-pixel width spans from
        // -300 to 300.
        Util.SetSpriteInfo(windowSp, "45", mBaseDepth + 10, new Vector3(-totalWidth/2, yPos, 0), Vector3.one, false, UIWidget.Pivot.Left);
        windowSp.type = UIBasicSprite.Type.Sliced;
        windowSp.SetDimensions((int)totalWidth, (int)totalHeight);

        windowSp = Util.CreateSprite("PerGauge", gameObject, aImage);
        // The fill bar uses the same left anchor, starts at width 0 and sits one depth above the
        // frame. Its position is saved so UpdateDispPersent can restore it after shifting it.
        Util.SetSpriteInfo(windowSp, "44", mBaseDepth + 11, new Vector3(-totalWidth/2, yPos, 0), Vector3.one, false, UIWidget.Pivot.Left);
        windowSp.type = UIBasicSprite.Type.Sliced;
        windowSp.SetDimensions(0, (int)totalHeight);
        mPerGauge = windowSp;
        mPerGaugePos = mPerGauge.transform.localPosition;

        warningLabel = Util.CreateLabel("perLabel", gameObject, aFont);
        // Right-aligned label placed 30 units above the gauge, ending at x = 285.
        Util.SetLabelInfo(warningLabel, "", mBaseDepth + 11, new Vector3(285, yPos+30, 0), 24, 0, 0, UIWidget.Pivot.Right);
        Util.SetLabelText(warningLabel, "0 %");
        warningLabel.alignment = NGUIText.Alignment.Right;
        warningLabel.color = grayColor;
        mPerLabel = warningLabel;
    }

    void Update()
    {
        ScrollCloud();
    }

    /// <summary>
    /// Moves the clouds left at 30 units per second and wraps at -900 by adding 900. For example,
    /// -899.5 minus 0.99 gives -900.49, which wraps to -0.49, placing the left cloud at -0.49 and
    /// the right one at 899.51.
    /// </summary>
    private void ScrollCloud()
    {
        if ((mCloudL == null) || (mCloudR == null))
        {
            return;
        }

        mScrollX -= 30.0f * Time.deltaTime;
        
        if (mScrollX <= -CLOUD_A_XOFS)
        {
            mScrollX += CLOUD_A_XOFS;
        }

        mCloudL.transform.localPosition = new Vector3(mScrollX, 0, SS_BG_LAYER);
        mCloudR.transform.localPosition = new Vector3(mScrollX + CLOUD_A_XOFS, 0, SS_BG_LAYER);
    }

    /// <summary>
    /// Loops while mRandonAnime is set. It waits for the current play to end, then waits a random 1
    /// to 3 seconds and picks an animation: rate 0–32 gives fly A, 33–65 gives fly B, and 66–99
    /// gives the balloon. The frame is reset to 0 before playing once, and the yield after Play
    /// lets IsPlaying be checked on the next frame.
    /// </summary>
    private IEnumerator RandomAnimation()
    {
        while (mRandonAnime != null)
        {
            while (mRandonAnime.IsPlaying())
            {
                yield return null;
            }

            yield return new WaitForSeconds(Random.Range(1.0f, 3.0f));
            int rate = Random.Range(0, 100);
            if (rate < 33)
            {
                mRandonAnime.Animation = mWSFlyA;
            }
            else if (rate < 66)
            {
                mRandonAnime.Animation = mWSFlyB;
            }
            else
            {
                mRandonAnime.Animation = mBalloon;
            }
            mRandonAnime.AnimFrame = 0;
            mRandonAnime.PlayCount = 1;
            mRandonAnime.Play();
            yield return null;
        }
    }

    /// <summary>
    /// Maps a percent from 0 to 100 onto 0 to 600 pixels, and returns early when the pixel width is
    /// unchanged. The label shows the truncated integer, so 42.9 is shown as "42 %".
    /// </summary>
    public void UpdateDispPersent(float persent)
    {
        if ((mPerLabel == null) || (mPerGauge == null))
        {
            return;
        }
        
        float nextPerPix = GAUGE_WIDTH * (persent / 100.0f);
        if (nextPerPix != mOldPerPix)
        {
            int disPer = (int)persent;
            mPerLabel.text = ""+disPer+" %";
            // 滑らかに動かない大きさのものの誤魔化しルーチン
            if ((int)nextPerPix > (int)GAUGE_PIX_WIDTH)
            {
                mPerGauge.SetDimensions((int)nextPerPix, (int)GAUGE_HEIGHT);
                mPerGauge.transform.localScale = Vector3.one;
                mPerGauge.transform.localPosition = mPerGaugePos;
            }
            else
            {
                // At 40 pixels or less the width stays at 40 and the bar is scaled instead. For
                // example, 5% gives 30 pixels, so the scale is 0.75 and x is the base plus 10
                // minus 7.5, which is the base plus 2.5. At 0% the scale is 0 and x is the base
                // plus 10.
                mPerGauge.SetDimensions((int)GAUGE_PIX_WIDTH, (int)GAUGE_HEIGHT);
                mPerGauge.transform.localScale = new Vector3(nextPerPix / GAUGE_PIX_WIDTH, 1, 1);
                mPerGauge.transform.localPosition = new Vector3(mPerGaugePos.x+10-10 * (nextPerPix / GAUGE_PIX_WIDTH), mPerGaugePos.y, mPerGaugePos.z);
            }
            mOldPerPix = nextPerPix;
        }
    }

    /// <summary>
    /// Runs once, because mTapStart guards against repeats. The tap area is a 3000-square filter at
    /// mBaseDepth with alpha 0.01, and its BoxCollider matches Util.LogScreenSize, so a click
    /// anywhere sends OnPushed to this object.
    /// </summary>
    public void ShowStartButton()
    {
        if (mTapStart == null)
        {
            UISprite sprite = Util.CreateSprite("Filter", gameObject, SDGraphics.LoadImage(Res.IMAGE.FADE));
            Util.SetSpriteInfo(sprite, "2", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
            sprite.type = UIBasicSprite.Type.Sliced;
            sprite.SetDimensions(3000, 3000);
            sprite.color = new Color(197f / 255f, 232f / 255f, 252f / 255f, 0.01f);
            Vector2 ss = Util.LogScreenSize();
            BoxCollider c = sprite.gameObject.AddComponent<BoxCollider>();
            c.size = new Vector3(ss.x, ss.y, 1f);

            Util.AddGameObjectButtonMessage(sprite.gameObject, gameObject, "OnPushed", UIButtonMessage.Trigger.OnClick);

            mTapStart = Util.CreateSsSprite("MUSIC_btn_dl_start_A", gameObject, Res.ANIMATION_INDEX.MUSIC_BTN_DL_START, new Vector3(0, -220, SS_FRONT_LAYER), Vector3.one);
            GameMain.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_CONTINUE,-1, 1f);
        }
    }

    /// <summary>
    /// Ignored until ShowStartButton has run. After that, every click invokes the tap-start
    /// callback again.
    /// </summary>
    public void OnPushed()
    {
        if (mTapStart == null)
        {
            return;
        }
        if (mDidTapStartEvent != null)
        {
            mDidTapStartEvent();
        }
    }
}
