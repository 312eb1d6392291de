/*
 * Runs a one-time roulette of up to six slots as a set of coroutines. Init fills the slot list and
 * picks the slot where the wheel must stop. Start then builds a dimmed overlay, the wheel and its
 * buttons, waits for the start tap, spins, plays the win animation, shows a reward dialog and
 * finally sets the flag that IsEnd reports. Init must run before Unity calls Start, since Start
 * reads the slot list, depth, atlas and animations that Init stores. RollRouletteInner accelerates
 * the wheel and then eases it to the target angle, while RollRoulette polls for a skip tap that
 * can cut the spin short; button handlers and the iTween callback only set flags that these
 * coroutines poll each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TreasureRoulette : MonoBehaviour
{
    private SsAnimation wsAnim;
    private SsAnimation mainAnim;
    private SsAnimation body_IdleAnim;
    private SsAnimation body_GetAnim;
    /// <summary>
    /// Set only at the very end of Start, after the reward dialog and any closing tutorial; IsEnd
    /// reports it so the owner can tell the sequence is over.
    /// </summary>
    private bool endEvent;
    /// <summary>
    /// Base sort depth: title and body sit at +1, ws at +2, wheel at +3, pointer at +4, the reward
    /// dialog at +5 and tutorial dialogs at +10.
    /// </summary>
    private int depth;
    /// <summary>
    /// Current spin speed in degrees per second; it starts at 0 and RollRouletteInner raises it by
    /// ROT_SPEED on each frame of acceleration.
    /// </summary>
    private float nowSpeed;

    /// <summary>
    /// Acceleration stops once nowSpeed reaches this value, and the easing time is computed from it
    /// so the deceleration starts at about this speed.
    /// </summary>
    private float MAX_SPEED = 864.00006f;
    private float ROT_SPEED = 12f;
    private JALTAROImage atlas;
    private List<SeasonEvent3Dialog.RouletteResultType> mBonusList;
    /// <summary>
    /// Slot the wheel stops on. Each slot spans 60 degrees, so slot i ends at z = 360 - 60*i. It
    /// stays 0 when no slot matches the hit bonus.
    /// </summary>
    private int hitIndex;
    private const int RouletteIndexMax = 6;
    private bool bTutorial;
    /// <summary>
    /// Set by whichever path finishes the spin, either the eased stop or a skip; RollRoulette polls
    /// it.
    /// </summary>
    private bool endRollRoukette;
    /// <summary>
    /// Set by the iTween oncomplete callback and cleared nowhere in this class, so it works as a
    /// one-way flag.
    /// </summary>
    private bool bCompleteITween;

    /// <summary>
    /// Click flags set by the button handlers and polled by the Start and RollRoulette coroutines.
    /// </summary>
    private bool bPushedStart;
    private bool bPushedSkip;

    SeasonEvent3Dialog.RouletteResultType hitBonus = SeasonEvent3Dialog.RouletteResultType.ScoreUp10;

    /// <summary>
    /// Reads at most RouletteIndexMax entries of rouletteInfo. A null or shorter list gives fewer
    /// slots, and entries that do not convert become None.
    /// </summary>
    public void Init(SeasonEvent3DialogInfo se3di, SeasonEvent3Dialog.RouletteResultType hitBonus,JALTAROImage atlas,int depth, SsAnimation main, SsAnimation ws, SsAnimation bodyIdle, SsAnimation bodyGet, bool bTutorial)
    {
        this.atlas = atlas;
        this.depth = depth;
        this.wsAnim = ws;
        this.mainAnim = main;
        this.body_IdleAnim = bodyIdle;
        this.body_GetAnim = bodyGet;
        this.hitBonus = hitBonus;
        this.mBonusList = new List<SeasonEvent3Dialog.RouletteResultType>();
        for (int i = 0; i < RouletteIndexMax; i++)
        {
            if (se3di.rouletteInfo != null && se3di.rouletteInfo.Count > i)
            {
                SeasonEvent3Dialog.RouletteResultType dec = EnumHelper.FromObject(se3di.rouletteInfo[i], SeasonEvent3Dialog.RouletteResultType.None);
                this.mBonusList.Add(dec);
            }
        }

        // Collects every slot that shows the hit bonus and picks one uniformly, so any duplicate
        // on the wheel can be the stop point; matches at slots 1 and 4 give Range(0, 2), which
        // chooses either.
        List<int> hitidxL = new List<int>();
        for (int j = 0; j < this.mBonusList.Count; j++)
        {
            if (this.mBonusList[j] == hitBonus)
            {
                hitidxL.Add(j);
            }
        }

        // With no match, hitIndex keeps its current value, which is 0 on a fresh instance.
        if (hitidxL.Count > 0)
        {
            int idx = UnityEngine.Random.Range(0, hitidxL.Count);
            this.hitIndex = hitidxL[idx];
        }
        this.bTutorial = bTutorial;
    }

    /// <summary>
    /// Main sequence. Each yield waits for one stage: tutorial, start tap, spin, win animation,
    /// dialog close, then the closing tutorial.
    /// </summary>
    private IEnumerator Start()
    {
        GameMain game = SingletonMonoBehaviour<GameMain>.Instance;

        //黒幕
        JALTAROImage atlas_fade = SDGraphics.LoadImage(Res.IMAGE.FADE);
        // Full-screen dimming sheet with a collider, so taps do not reach widgets behind the
        // roulette.
        UISprite Filter = Util.CreateSprite("Filter", gameObject, atlas_fade);
        Util.SetSpriteInfo(Filter, "2", depth, Vector3.zero, Vector3.one, false);
        Filter.type = UIBasicSprite.Type.Sliced;
        Filter.SetDimensions(3000, 3000);
        Filter.color = new Color(0.0f, 0.0f, 0.0f, 0.75f);
        NGUITools.AddWidgetCollider(Filter.gameObject);

        //ルーレット初回プレイ時のチュートリアル
        if (bTutorial)
        {
            yield return StartCoroutine(FirstRouletteTutorialEvent(Def.TUTORIAL_INDEX.TREASURE_FIRSTROULETTE_0_0));
        }

        //title
        game.Sound.PlaySe(Res.SOUND_INDEX.SE_BINGO_BLINK);
        UISprite Title = Util.CreateSprite("Title", gameObject, atlas);
        Util.SetSpriteInfo(Title, "195", depth + 1, new Vector3(0, 490.0f, 0), Vector3.one, false);

        //pointer
        UISprite Pointer = Util.CreateSprite("Pointer", gameObject, atlas);
        Util.SetSpriteInfo(Pointer, "206", depth + 1+3, new Vector3(0, 270.0f, 0), Vector3.one, false);

        //textbox
        UISprite TextBack = Util.CreateSprite("TextBack", gameObject, atlas);
        Util.SetSpriteInfo(TextBack, "191", depth + 1, new Vector3(0, -240.0f, 0), Vector3.one, false);
        TextBack.type = UIBasicSprite.Type.Sliced;
        TextBack.SetDimensions(515, 150);

        UIFont font = SDGraphics.LoadFont();
        UILabel Desc = Util.CreateLabel("Desc", TextBack.gameObject, font);
        Util.SetLabelInfo(Desc, Localization.Get("SeasonEvent3_Roulette_Desc"), depth + 2, new Vector3(0, 0, 0), 24, 0, 0, UIWidget.Pivot.Center);
        Desc.color = Def.DEFAULT_MESSAGE_COLOR;

        //start button
        UIImageButton Start = Util.CreateJellyImageButton("ButtonStart", gameObject, atlas);
        Util.SetImageButtonInfo(Start, "223", "223", "223", depth + 1, Vector3.zero, Vector3.one);
        Util.AddImageButtonMessage(Start, gameObject, "OnStartPushed", UIButtonMessage.Trigger.OnClick);
        Start.gameObject.transform.localPosition = new Vector3(0, -370.0f, 0);
        // Both buttons start disabled, and the click handlers ignore disabled buttons, so taps
        // during setup or tutorials do nothing.
        Start.GetComponent<JellyImageButton>().SetButtonEnable(false);

        //skip button
        UIImageButton Skip = Util.CreateJellyImageButton("ButtonSkip", gameObject, atlas);
        Util.SetImageButtonInfo(Skip, "224", "224", "224", depth + 1, Vector3.zero, Vector3.one);
        Util.AddImageButtonMessage(Skip, gameObject, "OnSkipPushed", UIButtonMessage.Trigger.OnClick);
        Skip.gameObject.transform.localPosition = new Vector3(0, -470.0f, 0);
        Skip.GetComponent<JellyImageButton>().SetButtonEnable(false);

        //Change
        Dictionary<string, string> changeImageDict = new Dictionary<string, string>();
        // Maps the animation's replaceable parts to slot images by index; slot 3 becomes key
        // "change003" holding the number image for mBonusList[3].
        for (int i = 0; i < this.mBonusList.Count; i++)
        {
            string number = this.GetBonusNumberImage(mBonusList[i]);
            changeImageDict[string.Format("change{0:000}", i)] = number;
        }

        //roulette animation
        BadgeAnimation RoulletteMainAnime;
        GameObject RoulletteMain;
        UISsSprite RoulletteWsanime;
        UISsSprite RoulletteBodyanime;
        {
            // Wheel, ws and body share this offset, so all three stay centred on one point.
            float rouletteY = 60.0f;
            //main
            RoulletteMain = Util.CreateGameObject("Roulette", gameObject);
            RoulletteMainAnime = RoulletteMain.AddComponent<BadgeAnimation>();
            RoulletteMainAnime._sprite.depth = depth + 3;
            RoulletteMainAnime.ChangeAnime(mainAnim, atlas, changeImageDict, 0, null);
            RoulletteMainAnime.transform.localPosition = new Vector3(0, rouletteY, 0);

            //ws
            GameObject RoulletteWs = Util.CreateGameObject("RoulletteWs", gameObject);
            RoulletteWsanime = RoulletteWs.AddComponent<UISsSprite>();

            RoulletteWsanime.Animation = wsAnim;
            RoulletteWsanime.Position = new Vector3(0, rouletteY, 0);
            RoulletteWsanime.Scale = Vector3.one;
            RoulletteWsanime.Rotation = new Vector3(0, 0, 0);
            RoulletteWsanime.depth = depth + 2;
            RoulletteWsanime.PlayCount = 0;

            //body_idle_small
            GameObject RoulletteBody = Util.CreateGameObject("Roulette", gameObject);
            RoulletteBodyanime = RoulletteBody.AddComponent<UISsSprite>();

            RoulletteBodyanime.Animation = body_IdleAnim;
            RoulletteBodyanime.Position = new Vector3(0, rouletteY, 0);
            RoulletteBodyanime.Scale = Vector3.one;
            RoulletteBodyanime.Rotation = new Vector3(0, 0, 0);
            RoulletteBodyanime.depth = depth + 1;
            RoulletteBodyanime.PlayCount = 0;
        }

        //ルーレット解説①
        if (bTutorial)
        {
            yield return StartCoroutine(FirstRouletteTutorialEvent(Def.TUTORIAL_INDEX.TREASURE_FIRSTROULETTE_1_0));
        }

        // Start is enabled only after the tutorial, and the coroutine then blocks until
        // OnStartPushed sets the flag.
        Start.GetComponent<JellyImageButton>().SetButtonEnable(true);
        yield return new WaitUntil(() =>
        {
            return bPushedStart;
        });

        //start
        game.Sound.PlaySe(Res.SOUND_INDEX.SE_ADDTIME_CANDY);
        NGUITools.SetActive(TextBack.gameObject, false);
        Start.GetComponent<JellyImageButton>().SetButtonEnable(false);
        // Skip is usable only while the wheel spins and is disabled again right after.
        Skip.GetComponent<JellyImageButton>().SetButtonEnable(true);

        //rotate
        yield return StartCoroutine(RollRoulette(RoulletteMain));

        Skip.GetComponent<JellyImageButton>().SetButtonEnable(false);

        //win or lose
        if (hitBonus == SeasonEvent3Dialog.RouletteResultType.ScoreUp50)
        {
            game.Sound.PlaySe(Res.SOUND_INDEX.SE_COLLECTION_REWARD2);
        }
        else
        {
            game.Sound.PlaySe(Res.SOUND_INDEX.SE_COLLECTION_REWARD1);
        }
        // Swaps the body to its get animation, played once, and waits for it to finish before the
        // dialog opens.
        RoulletteBodyanime.Animation = body_GetAnim;
        RoulletteBodyanime.PlayCount = 1;
        RoulletteBodyanime.Play();

        yield return new WaitUntil(() =>
        {
            return RoulletteBodyanime.IsAnimationFinished();
        });


        //dialog
        SeasonEventCelebrateDialog2 dialog = Util.CreateGameObject("SeasonEventCelebrateDialog2", gameObject).AddComponent<SeasonEventCelebrateDialog2>();
        string bonusNumberImage = GetBonusNumberImage(hitBonus);
        // The content callback shifts the dialog down, scales it by 1.5, and places the bonus
        // number image above sprite "213".
        dialog.Init((parent, dialogDepth) =>
        {
            parent.transform.localPosition = new Vector3(0.0f, -130f, 0.0f);
            parent.transform.localScale = new Vector3(1.5f, 1.5f, 1.0f);

            UISprite icon1 = Util.CreateSprite("Icon1", parent, atlas);
            Util.SetSpriteInfo(icon1, bonusNumberImage, dialogDepth, new Vector3(0, 5, 0), Vector3.one, false, UIWidget.Pivot.Center);

            UISprite icon2 = Util.CreateSprite("Icon2", parent, atlas);
            Util.SetSpriteInfo(icon2, "213", dialogDepth, new Vector3(0, -5, 0), Vector3.one, false, UIWidget.Pivot.Center);
        },
            Localization.Get("SeasonEvent_RewardTitle"),
            Localization.Get("SeasonEvent3_Roulette_Bonus"));
        // Sits above the roulette widgets but below tutorial dialogs at +10.
        dialog.SetBaseDepth(depth + 5);

        bool dialogend = false;
        // The close callback is the only signal that the dialog is done.
        dialog.SetClosedCallback(() =>
        {
            dialogend = true;
        });
        yield return new WaitUntil(() =>
        {
            return dialogend;
        });

        //ルーレット解説②
        if (bTutorial)
        {
            yield return StartCoroutine(FirstRouletteTutorialEvent(Def.TUTORIAL_INDEX.TREASURE_FIRSTROULETTE_2_0));
        }

        // Set before the wheel objects are destroyed. The overlay, buttons and body are not
        // removed here.
        endEvent = true;

        //DestoroRoulette
        GameObject.Destroy(RoulletteMainAnime.gameObject);
        GameObject.Destroy(RoulletteWsanime.gameObject);

        yield return null;
    }

    /// <summary>
    /// Runs the spin in a child coroutine and checks for a skip each frame. It returns once the
    /// child finishes or a skip snaps the wheel to its final angle.
    /// </summary>
    IEnumerator RollRoulette(GameObject RoulletteMain)
    {
        this.endRollRoukette = false;
        Coroutine coru = StartCoroutine(this.RollRouletteInner(RoulletteMain));

        while (!this.endRollRoukette)
        {
            if (bPushedSkip)
            {
                // Stopping both the coroutine and any running tween keeps either from moving the
                // wheel after the snap. The angle matches where the eased stop lands: hitIndex 2
                // gives 240 degrees.
                StopCoroutine(coru);
                iTween.Stop(RoulletteMain);
                float angle = 360 - 60 * this.hitIndex;
                RoulletteMain.transform.localEulerAngles = new Vector3(RoulletteMain.transform.localEulerAngles.x, RoulletteMain.transform.localEulerAngles.y, angle);
                this.endRollRoukette = true;
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Works in two phases: it rotates by nowSpeed times frame time while adding ROT_SPEED per
    /// frame until MAX_SPEED, then it tweens to the hit slot and waits for the tween to complete.
    /// </summary>
    IEnumerator RollRouletteInner(GameObject RoulletteMain)
    {
        int count = 0;
        while (true)
        {
            // ルーレットの加速
            if (this.nowSpeed < this.MAX_SPEED)
            {
                // Starting from 0 in steps of 12, it takes over 70 frames to pass MAX_SPEED.
                this.nowSpeed += this.ROT_SPEED;
            }
            else
            {
                break;
            }

            RoulletteMain.transform.Rotate(new Vector3(0, 0, this.nowSpeed * Time.deltaTime));
            yield return null;
            count++;
        }

        // ルーレットを止める位置に調整
        int nowAngle = Mathf.FloorToInt(RoulletteMain.transform.localEulerAngles.z) % 360;
        float resultRotate = 60 * this.hitIndex;
        // Distance from the current angle to the slot angle 360 - 60*hitIndex, plus two extra
        // turns. It stays between 421 and 1080 degrees, so the wheel always turns forward.
        // Example: hitIndex 2 and nowAngle 100 give 360 - 120 - 100 + 720 = 860, which lands at
        // 960, equivalent to 240.
        float moveAngle = 360.0f - resultRotate - nowAngle + 720;
        // easeOutQuad starts at twice its average speed, so a time of 2 * distance / MAX_SPEED
        // makes the tween begin at MAX_SPEED without a jump in speed; 860 degrees takes about 1.99
        // s.
        float stopTime = moveAngle / this.MAX_SPEED * 2.0f;

        // The target is relative to the current local z, and completion calls OnITweenComplete on
        // this object.
        iTween.RotateTo(RoulletteMain, iTween.Hash(
            "z", (RoulletteMain.transform.localEulerAngles.z + moveAngle),
            "easeType", "easeOutQuad",
            "time", stopTime,
            "oncompletetarget", gameObject,
            "oncomplete", "OnITweenComplete",
            "islocal", true
        ));

        //ルーレット終了まで待機する
        while (!bCompleteITween)
        {
            yield return null;
        }

        this.endRollRoukette = true;
    }
    /// <summary>
    /// Called by name through iTween's oncomplete, and releases the wait loop in RollRouletteInner.
    /// </summary>
    public void OnITweenComplete()
    {
        bCompleteITween = true;
    }

    /// <summary>
    /// Handles clicks from the start button and ignores them while the button is disabled.
    /// </summary>
    public void OnStartPushed(GameObject go)
    {
        if(!go.GetComponent<JellyImageButton>().IsEnable())
            return;

        bPushedStart = true;
    }
    public void OnSkipPushed(GameObject go)
    {

        if (!go.GetComponent<JellyImageButton>().IsEnable())
            return;

        bPushedSkip = true;
    }

    public bool IsEnd()
    {
        return endEvent;
    }

    /// <summary>
    /// Turns the callback-based tutorial chain into a coroutine that ends when the last step in the
    /// chain closes.
    /// </summary>
    IEnumerator FirstRouletteTutorialEvent(Def.TUTORIAL_INDEX index)
    {
        bool endTutorial = false;

        TutorialStartSub_Message(index, () =>
        {
            endTutorial = true;
        });

        yield return new WaitUntil(() =>
        {
            return endTutorial;
        });
    }

    //==================
    //ルーレットチュートリアル
    protected void TutorialStartSub_Message(Def.TUTORIAL_INDEX index, System.Action callback)
    {
        // Created under this object's parent, not under the roulette, with depth +10 so it sits
        // above the roulette and the reward dialog.
        TutorialMessageDialog dialog = Util.CreateGameObject("TutMessageDialog", transform.parent.gameObject).AddComponent<TutorialMessageDialog>();

        //下にそろえる
        dialog.Init(
            index,
            120 + Def.TUTORIAL_START_DATA[(int)index].dialogOfsY,
            -90,
             Def.TUTORIAL_START_DATA[(int)index].showSkip,
            Def.TUTORIAL_START_DATA[(int)index].isNext()
            );
        dialog.SetBaseDepth(depth + 10);

        dialog.SetClosedCallback(
           (tindex, selectItem) =>

           {
               // Each closed step is marked complete. A skip can return a different index, and the
               // next step is then chosen from that index.
               SingletonMonoBehaviour<GameMain>.Instance.mTutorial.TutorialComplete(tindex);

               if (selectItem == TutorialMessageDialog.SELECT_ITEM.SKIP)
               {
                   tindex = SingletonMonoBehaviour<GameMain>.Instance.mTutorial.TutorialSkip(tindex);
               }


               // The chain recurses: each closed step opens the next with the same callback, and
               // only a step whose next index is NONE runs the caller's callback.
               if (Def.TUTORIAL_START_DATA[(int)tindex].nextIndex == Def.TUTORIAL_INDEX.NONE)
               {
                   callback();
               }
               else
               {
                   TutorialStartSub_Message(Def.TUTORIAL_START_DATA[(int)tindex].nextIndex, callback);
               }

           }
           );
    }


    /// <summary>
    /// Maps a bonus type to its number image key; ScoreUp50 and every other type, None included,
    /// give "201".
    /// </summary>
    string GetBonusNumberImage(SeasonEvent3Dialog.RouletteResultType type)
    {
        string no = "201";
        switch (type)
        {
            case SeasonEvent3Dialog.RouletteResultType.ScoreUp10:
                no = "203";
                break;
            case SeasonEvent3Dialog.RouletteResultType.ScoreUp30:
                no = "202";
                break;
            case SeasonEvent3Dialog.RouletteResultType.ScoreUp50:
                no = "201";
                break;
        }
        return no;
    }
}
