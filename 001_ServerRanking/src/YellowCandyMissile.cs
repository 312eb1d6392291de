/*
 * Drives a yellow candy missile from a candy maker to a target tile as a small state machine. It
 * waits until the maker is gone or its animation reaches frame 24. It then starts a trail particle
 * and a one-shot burst, and eases from the base position to the target over one second. At the
 * target it waits until the tile holds a candy or an attribute, or until all pieces have stopped
 * moving. Then it plays a light effect, runs the finished callback through Crush and enters KILL,
 * where Update destroys the object. Init must be called before the first Update.
 */
using System;
using UnityEngine;

public class YellowCandyMissile : MonoBehaviour
{
    enum STATE
    {
        INIT_WAIT = 0,
        MOVE,
        STOP,
        STAY,
        WAIT,
        KILL,
    }
    private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT_WAIT);

    private UISprite mSprite;
    private Vector3 mBasePos;
    private Vector3 mTargetPos;
    private float mAngle;
    private float mDistanceCount;
    private float mTimer;
    private float mParticleKillTimer;
    private ParticleSystem mParticle;
    private ParticleSystem mParticleBurst;

    private Action mCollectFinishedCallback;

    public IntVector2 mTargetTilePos;
    public PuzzleManager mPuzzleManager;
    PuzzleTile mCandyMakerObject;

#region Unity standard
    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // STOP counts this down before it switches to STAY.
        mTimer = 0.625f;
        // Uses the integer overload, so the starting angle is a whole number from 0 to 359.
        mAngle = UnityEngine.Random.Range(0, 360);
    }

    void OnDestroy()
    {
        // The particle objects are destroyed here together with the missile.
        if (mParticle != null)
        {
            SDGraphics.SafeDestroy(mParticle.gameObject);
            mParticle = null;
        }

        if (mParticleBurst != null)
        {
            SDGraphics.SafeDestroy(mParticleBurst.gameObject);
            mParticleBurst = null;
        }
    }

    // Update is called once per frame
    public void Update()
    {
        switch (mState.GetStatus())
        {
            case STATE.INIT_WAIT:
                // Launches once the maker is gone, its frame reaches 24, or its frame is negative.
                if (mCandyMakerObject == null || mCandyMakerObject.GetAnimationFrame() >= 24 || mCandyMakerObject.GetAnimationFrame() < 0)
                {
                    mCandyMakerObject = null;
                    mParticle = SDGraphics.GetParticle("Particles/JewelParticle").GetComponent<ParticleSystem>();
                    mParticle.gameObject.layer = gameObject.layer;
                    mParticle.gameObject.transform.localScale = UnityEngine.Vector3.one;
                    mParticle.transform.localPosition = UnityEngine.Vector3.zero;
                    SyncParticle();
                    mParticle.Play();
                    SDGraphics.SetEmissionRate(mParticle, 20.0f);

                    mDistanceCount = 0;

                    BurstParticle();
                    mState.Change(STATE.MOVE);
                }
                break;
            case STATE.MOVE:
                float xDist, zDist;
                Vector3 move = mTargetPos - mBasePos;
                // mDistanceCount is in degrees and grows by 90 per second, and its sine gives an
                // eased 0-to-1 ratio. After 0.5 s it is 45, so the missile has covered sin 45° ≈
                // 0.71 of the way; it arrives after one second.
                mDistanceCount += Time.deltaTime * 90.0f;
                float ratio = Mathf.Sin(mDistanceCount * Mathf.Deg2Rad);
                xDist = move.x * ratio;
                // The vector's y goes onto the screen's y axis; z stays fixed at -2 below.
                zDist = move.y * ratio;

                if (mDistanceCount >= 90)
                {
                    // Snaps exactly onto the target instead of using the last ratio.
                    mBasePos = mTargetPos;
                    xDist = zDist = 0.0f;
                    mState.Change(STATE.WAIT);
                }

                gameObject.transform.localPosition = new Vector3(mBasePos.x + xDist, mBasePos.y + zDist, -2.0f);
                SyncParticle();
                break;
            case STATE.STOP:
                mTimer -= Time.deltaTime;
                if (mTimer <= 0.0f)
                {
                    mAngle = 0.0f;
                    mState.Change(STATE.STAY);
                }
                break;
            case STATE.STAY:
                // Bobs up and down by 10 units; at 240 degrees per second, one cycle takes 1.5 s.
                mAngle -= Time.deltaTime * 240.0f;
                zDist = Mathf.Sin(mAngle * Mathf.Deg2Rad) * 10.0f;
                gameObject.transform.localPosition = new Vector3(mBasePos.x, mBasePos.y + zDist, -2.0f);
                SyncParticle();
                break;
            case STATE.WAIT:
                SyncParticle();
                // Checked every frame, so the missile can wait at the target until the tile is
                // filled or the board settles.
                if (mPuzzleManager.GetCandy(mTargetTilePos, false) != null
                    || mPuzzleManager.GetAttribute(mTargetTilePos) != null
                   || mPuzzleManager.IsMoveFinishAll(true))
                {
                    mSprite.enabled = false;
                    mTimer = 0.2f;
                    // Counted down in the block after the switch, which destroys the trail object
                    // when the count reaches zero.
                    mParticleKillTimer = 2.0f;
                    mParticle.Stop();

                    Util.CreateOneShotAnime("Sugar_Light", Res.ANIMATION_INDEX.EFFECT_SUGAR_LIGHT, mPuzzleManager.mRoot, new Vector3(transform.localPosition.x, transform.localPosition.y, -2.0f), new Vector3(2.0f, 2.0f, 1.0f));
                    // Crush switches to KILL, so the object is destroyed on a later Update.
                    Crush();
                }
                break;
            case STATE.KILL:
                SDGraphics.SafeDestroy(gameObject);
                break;
        }

        mState.Update();

        if (mParticle != null && mParticleKillTimer > 0.0f)
        {
            mParticleKillTimer -= Time.deltaTime;
            if (mParticleKillTimer <= 0.0f)
            {
                GameObject.Destroy(mParticle.gameObject);
                mParticle = null;
            }
        }
    }
#endregion Unity standard

    //------------------------------------------------------------------------------------------
    /**
    * @brief 初期化.
    * @return void.
    */
    //------------------------------------------------------------------------------------------
    public void Init(PuzzleTile candyMaker, Vector3 basePos, Vector3 targetPos, bool effectFlip)
    {
        mBasePos = basePos;
        mTargetPos = targetPos;
        mCandyMakerObject = candyMaker;

        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.INGAME);

        mSprite = Util.CreateSprite("Box", gameObject, atlas);
        Util.SetSpriteInfo(mSprite, "4", 48, Vector3.zero, new Vector3(Def.TILE_SCALE, Def.TILE_SCALE, 1.0f), false);
        // The sprite starts hidden; WAIT hides it again before the light effect.
        mSprite.enabled = false;

        // Starts at the base position at z = -2, the same depth that MOVE and STAY use.
        gameObject.transform.localPosition = new Vector3(mBasePos.x, mBasePos.y, -2.0f);
    }


    //------------------------------------------------------------------------------------------
    /**
    * @brief パーティクルシンク.
    * @return void.
    */
    //------------------------------------------------------------------------------------------
    void SyncParticle()
    {
        if (mParticle != null)
        {
            Vector3 pos = gameObject.transform.position;
            // Follows the missile's world x and y but takes its local z as the depth.
            pos.z = gameObject.transform.localPosition.z;
            mParticle.transform.position = pos;
        }
    }


    //------------------------------------------------------------------------------------------
    /**
    * @brief パーティクル燃え尽き.
    * @return void.
    */
    //------------------------------------------------------------------------------------------
    void BurstParticle()
    {
        // Runs at most once, and only after the trail particle exists.
        if (mParticle != null && mParticleBurst == null)
        {
            mParticleBurst = SDGraphics.GetParticle("Particles/JewelCrushParticle").GetComponent<ParticleSystem>();
            mParticleBurst.gameObject.layer = gameObject.layer;
            mParticleBurst.gameObject.transform.localScale = UnityEngine.Vector3.one;
            mParticleBurst.transform.position = mParticle.transform.position;
            Vector3 pos = gameObject.transform.position;
            pos.z = gameObject.transform.localPosition.z;
            // Places the burst at the missile's world x and y with its local z, as SyncParticle
            // does for the trail.
            mParticleBurst.transform.position = pos;

            ParticleSystem.MainModule main = mParticleBurst.main;
            main.startDelay = 0.025f;
            // Non-looping with a 0.025 s start delay, so it plays a single burst.
            main.loop = false;

            mParticleBurst.Play();
        }
    }

    public void SetFinishedCallback(Action callBack)
    {
        mCollectFinishedCallback = callBack;
    }

    public void Crush()
    {
        // The state is set to KILL before the callback runs, so the missile is already finishing
        // whatever the callback does.
        mState.Reset(STATE.KILL);

        if (mCollectFinishedCallback != null)
        {
            mCollectFinishedCallback();
        }
    }
}
