/*
 * Shows short-lived star effects, each made of a particle and a sprite, that spawn at random
 * points in a rotated band and drift until they fade and are destroyed. Init must run first: it
 * creates the effect list, picks the spawn timing, loads the atlas, draws a sliced sprite over the
 * spawn band and parks the state machine in WAIT. SetVisible(true) moves WAIT to ON, and the next
 * Update moves ON to MAIN. From then on, each frame moves, fades, removes and spawns effects.
 * SetVisible(false) moves MAIN to OFF, which destroys every live effect and returns the machine to
 * WAIT.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 虹えふぇくと
///
/// 他にゲーム時に移動しているキラキラ作る場所がある
///
/// 
/// </summary>
public class RainbowEffect : MonoBehaviour
{
    private enum STATE
    {
        INIT, ON, OFF,MAIN,WAIT
    }
    private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);

    private int mSeqNo = 0;


    private List<Effect> mStarDust;
    private float mLastSpawn = 0;
    private float mInterval;
    private JALTAROImage mAtlas;

    private int mMax = 5;
    private float mMinInterval = 0.5f;
    private float mMaxInterval = 3.0f;

    private const float G = -34.323277f;

    private static readonly string[] EFFECT_INDEX = new string[] { "4" };


    /// <summary>
    /// Keeps a particle and a sprite together. Setting localPosition copies the position onto
    /// whichever of the two is still non-null.
    /// </summary>
    private class Effect
    {
        public ParticleSystem particle;
        public UISprite sprite;

        private Vector3 _pos;
        public Vector3 localPosition
        {
            get
            {
                    return _pos;
            }
            set
            {
                _pos = value;
                if (particle != null)
                {
                    particle.gameObject.transform.localPosition = _pos;
                }
                if (sprite != null)
                {
                    sprite.gameObject.transform.localPosition = _pos;
                }
            }
        }
        
        public Vector3 spos;

        public float height;
        public float lifetime;
        public float duration;

        public Vector3 delta;

    }

    void Update()
    {
        switch (mState.GetStatus())
        {
            case STATE.INIT:
                break;
            case STATE.ON:
                mState.Change(STATE.MAIN);
                break;
            case STATE.OFF:
                for (int i = 0; i < mStarDust.Count; i++)
                {
                    Effect efc = mStarDust[i];
                    DestroyEffect(ref efc);
                }
                mStarDust.Clear();
                mState.Change(STATE.WAIT);
                break;
            case STATE.MAIN:
                OnStateMain();
                break;
            case STATE.WAIT:
                break;
        }
        mState.Update();
    }
    
    public void Init()
    {
        // The defaults 3, 2.0 and 4.0 replace the field initializers, because the overload always
        // overwrites mMax and both intervals.
        Init(3, 2.0f, 4.0f);
    }
    
    public void Init(int maxNum, float minInterval, float maxInterval)
    {
        mMax = maxNum;
        mStarDust = new List<Effect>(mMax);
        mMinInterval = minInterval;
        mMaxInterval = maxInterval;
        mLastSpawn = 0;

        mInterval = Random.Range(mMinInterval, mMaxInterval);
        
        mAtlas= SDGraphics.LoadImage(Res.IMAGE.MAPEFFECT);
        UISprite debugSprite = Util.CreateSprite("DUMMY", gameObject, mAtlas);
        Util.SetSpriteInfo(debugSprite, "0", 0, Vector3.zero, Vector3.one, false);
        debugSprite.type = UIBasicSprite.Type.Sliced;
        debugSprite.SetDimensions(Mathf.FloorToInt(SPAWN_W), Mathf.FloorToInt(SPAWN_H));
        debugSprite.transform.localPosition = new Vector3(SPAWN_X, SPAWN_Y, 0);
        debugSprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, SPAWN_ANGL));

        mState.Change(STATE.WAIT);
    }

    private const float SPAWN_W = 700;
    private const float SPAWN_H = 80;
    private const float SPAWN_X = 180f;
    private const float SPAWN_Y = 400f;
    private const float SPAWN_ANGL = -35.0f;

    public void CalcSpwanPoint(out Vector3 spos)
    {
        float x = 0;
        // y and z give a random point inside a 700 by 80 box centred on (180, 400). For an offset
        // of (350, 0), the rotation below yields about (287, -201), so spos is roughly (467, 199).
        float y = SPAWN_X + Random.Range(-SPAWN_W / 2, SPAWN_W / 2);
        float z = SPAWN_Y + Random.Range(-SPAWN_H / 2, SPAWN_H / 2);
        // The point is rotated by -35 degrees about the band center, so the
        // band sits where the debug sprite drawn in Init sits.
        spos = new Vector3(SPAWN_X, SPAWN_Y, 0) + Quaternion.Euler(0, 0, SPAWN_ANGL) * new Vector3(y - SPAWN_X, z - SPAWN_Y, x);
        
    }
    
    
    private void OnStateMain()
    {
        Effect efc;

        // Surviving effects are copied into a new list, which replaces mStarDust after the loop.
        List<Effect> tmpList = new List<Effect>();
        for (int i = 0; i < mStarDust.Count; i++)
        {
            efc = mStarDust[i];
            
            efc.duration += Time.deltaTime;
            // The drift stays at the spawn value of (-20, -10, 0) per frame, so the distance moved
            // depends on the frame count rather than on elapsed time.
            efc.delta = new Vector3(efc.delta.x, efc.delta.y, efc.delta.z) ;

            Vector3 pos = efc.localPosition;
            pos += efc.delta;
            efc.localPosition = pos;

            if ((efc.duration > efc.lifetime) || (Mathf.Abs(efc.delta.y) < 2.0f))
            {
                DestroyEffect(ref efc);
            }
            else
            {
                // Over the last 20% of its lifetime the alpha falls from 1 to 0. With a lifetime
                // of 2.0 and a duration of 1.8, (1.8 - 1.6) / 0.4 = 0.5, so alpha is 0.5.
                if (efc.duration > efc.lifetime * 0.8f)
                {
                    float duration = (efc.duration - efc.lifetime * 0.8f) / (efc.lifetime * 0.2f);
                    float a = Mathf.Lerp(1.0f, 0, duration);

                    mStarDust[i].sprite.color = new Color(1, 1, 1, a);
                }
                tmpList.Add(efc);
            }
        }

        mStarDust = tmpList;
        
        // Spawn timing uses unscaled real time, while the lifetime counts scaled deltaTime.
        // Because mLastSpawn is only updated after both checks pass, a full list delays the spawn
        // until a slot frees up.
        if (Time.realtimeSinceStartup - mLastSpawn < mInterval)
        {
            return ;
        }
        if (mStarDust.Count >= mMax)
        {
            return;
        }

        mLastSpawn = Time.realtimeSinceStartup;
        mInterval = Random.Range(mMinInterval, mMaxInterval);
        
        {
            int seq = ++mSeqNo;
            
            // The modulo keeps the index in range when Random.value returns exactly 1. With one
            // entry the name is always "4".
            string stexname = EFFECT_INDEX[Mathf.FloorToInt(Random.value * EFFECT_INDEX.Length) % EFFECT_INDEX.Length];
            Vector3 spos;
            CalcSpwanPoint(out spos);

            //create big star 
            ParticleSystem particle = SDGraphics.GetParticle("Particles/GoodjobParticle",null).GetComponent<ParticleSystem>();

            // The particle takes this object's layer and parent, so it is drawn and moved together
            // with the sprites.
            particle.gameObject.layer = gameObject.layer;
            particle.transform.parent = gameObject.transform;

            UISprite sprite = Util.CreateSprite("StarDust" + seq, gameObject, mAtlas);
            Util.SetSpriteInfo(sprite, stexname, 40, spos, new Vector3(1, 1, 1), false);

            efc = new Effect();
            
            efc.particle = particle;
            efc.sprite = sprite;
            efc.spos = spos;

            efc.height = 300.0f + Random.Range(50f, 150f);
            // Lifetimes fall between 2.0 and 2.3 seconds.
            efc.lifetime = 1.5f + Random.Range(0.5f, 0.8f);
            efc.duration = 0;
            efc.delta = new Vector3(-20f, -10f, 0);
            
            efc.localPosition = spos;
            
            mStarDust.Add(efc);

            if (efc.particle != null)
            {
                efc.particle.Play();
            }
        }
    }

    /// <summary>
    /// Only WAIT to ON and MAIN to OFF are accepted. For example, SetVisible(false) made while
    /// still in ON is ignored, and the next Update moves on to MAIN anyway.
    /// </summary>
    public void SetVisible(bool visible)
    {
        if (visible)
        {
            if (mState.GetStatus() == STATE.WAIT)
            {
                mState.Change(STATE.ON);
            }
        }
        else
        {
            if (mState.GetStatus() == STATE.MAIN)
            {
                mState.Change(STATE.OFF);
            }
        }
    }

    /// <summary>
    /// Clearing the references after Destroy makes a second call a no-op and stops the
    /// localPosition setter from touching destroyed objects.
    /// </summary>
    private void DestroyEffect(ref Effect efc)
    {
        if (efc.particle != null)
        {
            if (efc.particle.isPlaying)
            {
                efc.particle.Stop();
            }
            Destroy(efc.particle.gameObject);
            efc.particle = null;
        }
        if (efc.sprite != null)
        {
            Destroy(efc.sprite.gameObject);
            efc.sprite = null;
        }
    }
    
}
