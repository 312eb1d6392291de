/*
 * Shows a short popup with a mission's progress number, unit text and icon, which closes itself.
 * PlayAnimation makes it visible, pops its scale and plays a sound, then hides it once a
 * one-second countdown runs out. Each SetNum resets that countdown, so the popup stays until one
 * second after the last update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class View_MissionMansionProgressNotice : SelvanoLib.Unity.UIController
{
    public bool playing = false;

    const float WAITTIME = 1.0f;
    public Event6SaveData.MissionSaveData mMissionSaveData;

    [SerializeField]
    public NumberImageString mNumberSprite;

    [SerializeField]
    public UILabel mUnitText;

    [SerializeField]
    public UISprite mIcon;

    /// <summary>
    /// Shared between the coroutine and SetNum. A new number resets this value, which keeps the
    /// popup visible longer.
    /// </summary>
    private float waittime = WAITTIME;
    private int mNum = -1;

    public void Init(Event6SaveData.MissionSaveData _msd)
    {
        mMissionSaveData = _msd;
        mNumberSprite.Init(-1, -1);
    }

    public void PlayAnimation(Vector3 _pos)
    {
        gameObject.SetActive(true);
        transform.localPosition = _pos;
        StartCoroutine(PlayAnimationRoutine());
    }

    /// <summary>
    /// Scale goes from 0.9 to 1.1 with an elastic tween. The countdown uses frame time, so its
    /// length in seconds does not depend on frame rate.
    /// </summary>
    private IEnumerator PlayAnimationRoutine()
    {
        playing = true;
        transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
        TweenUtil.ScaleTo(gameObject, new Vector3(1.1f, 1.1f, 1.0f), iTween.EaseType.easeOutElastic, iTween.LoopType.none, 0.5f);
        SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe(Res.SOUND_INDEX.SE_MANSION_RQ);
        waittime = WAITTIME;
        while (true)
        {
            waittime -= Time.deltaTime;
            if (waittime < 0.0f)
            {
                break;
            }
            yield return null;
        }
        playing = false;
        gameObject.SetActive(false);
    }

    public void SetNum(int _num)
    {
        mNum = _num;
        mNumberSprite.SetNum(mNum);
        waittime = WAITTIME;
    }

    public void SetUnitText(string _t)
    {
        mUnitText.text = _t;
    }

    public void SetIcon(Res.IMAGE _resimage,int _imgNumber)
    {
        Util.SetSpriteAtlas(mIcon, _resimage);
        Util.SetSpriteImageName(mIcon, "" + _imgNumber, Vector3.one,false);
        // Same fit rule as the list icons, with a 100-unit square. Example: 200×150 becomes
        // 100×75.
        float lim = 100.0f;
        if (mIcon.width >= mIcon.height)
        {
            if (mIcon.width > lim)
            {
                float ad = lim / mIcon.width;
                int w = (int)lim;
                int h = (int)((float)mIcon.height * ad);
                mIcon.SetDimensions(w, h);
            }
        }
        else
        {
            if (mIcon.height > lim)
            {
                float ad = lim / mIcon.height;
                int h = (int)lim;
                int w = (int)((float)mIcon.width * ad);
                mIcon.SetDimensions(w, h);
            }
        }
    }

}
