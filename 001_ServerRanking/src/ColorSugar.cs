/*
 * Moves an invisible sugar marker from a start point to a target board position while a jewel
 * particle trail follows it, then waits there until that tile is filled or the board stops moving.
 * In MOVE it eases onto the target in one second, then switches to WAIT. WAIT polls the
 * PuzzleManager each frame and, once its condition holds, plays a light animation and calls Crush.
 * Crush switches the state to KILL and fires the finished callback, and KILL destroys the object.
 * The particles are not parented to the object, so SyncParticle positions them by hand and
 * OnDestroy removes them.
 */
using UnityEngine;
using System;

public class ColorSugar : MonoBehaviour
{
    enum STATE
    {
        MOVE,
        STOP,
        STAY,
        WAIT,
        KILL
    }

    private UISprite mSprite;

    private Def.TILE_KIND mTileKind;
    private Def.TILE_FORM mTileForm;

    private Vector3 mBasePos;
    private Vector3 mTargetPos;

    private float mAngle;
    private float mDistanceCount;
    private float mTimer;

    private float mParticleKillTimer;
    private ParticleSystem mParticle;
    private ParticleSystem mParticleBurst;

    /// <summary>
    /// Begins directly in MOVE; there is no intro phase.
    /// </summary>
    private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MOVE);

    private GameMain mGame;

    private Action mCollectFinishedCallback;

    /// <summary>
    /// The board cell that WAIT checks for a candy or attribute.
    /// </summary>
    public IntVector2 mTargetTilePos;
    public PuzzleManager mPuzzleManager;

    // Use this for initialization
    private void Awake()
    {
        mGame = SingletonMonoBehaviour<GameMain>.Instance;
    }

    void Start()
    {
        // mTimer and mAngle are read only by the STOP and STAY states.
        mTimer = 1.25f / 2.0f;
        // Unlike a child particle, this one is positioned by SyncParticle and destroyed in
        // OnDestroy.
        mParticle = SDGraphics.GetParticle("Particles/JewelParticle").GetComponent<ParticleSystem>();
        mParticle.gameObject.layer = gameObject.layer;
        mParticle.gameObject.transform.localScale = Vector3.one;
        mParticle.transform.localPosition = Vector3.zero;
        SyncParticle();
        mParticle.Play();
        SDGraphics.SetEmissionRate(mParticle, 20);
        mDistanceCount = 0;
        // Fires the one-shot crush burst once, at the start position.
        BurstParticle();
        // The integer overload returns 0 to 359.
        mAngle = UnityEngine.Random.Range(0, 360);
    }

    void OnDestroy()
    {
        // Both particles live outside this object's hierarchy, so they are destroyed here.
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
	public void Update ()
	{
		// ステートごとの更新.
		switch(mState.GetStatus())
		{
			case STATE.MOVE:
            {
                float x, y;
                Vector3 distance = mTargetPos - mBasePos;
                // At 90 degrees per second, the sine ease covers the whole distance in exactly one
                // second, with no sideways sway.
                mDistanceCount += Time.deltaTime * 90.0f;

                float mul = Mathf.Sin(mDistanceCount * Mathf.Deg2Rad);
                x = distance.x * mul;
                y = distance.y * mul;

                // Snapping to the target and zeroing the offsets removes any overshoot past 90.
                if (mDistanceCount >= 90)
                {
                    mBasePos = mTargetPos;
                    
                    x = 0;
                    y = 0;

                    mState.Change(STATE.WAIT);
                }

                gameObject.transform.localPosition = new Vector3(mBasePos.x + x, mBasePos.y + y, -2.0f);
                SyncParticle();
            }
            break;
			case STATE.STOP:
            mTimer -= Time.deltaTime;
            if (mTimer <= 0)
            {
                mAngle = 0;
                mState.Change(STATE.STAY);
            }
            break;
			case STATE.STAY:
            { // 移動が止まっている状態.
                mAngle -= Time.deltaTime * 240.0f;
                float radius = 10.0f; // 半径.
                var y = Mathf.Sin(mAngle * Mathf.Deg2Rad) * radius;
                gameObject.transform.localPosition = new Vector3(mBasePos.x, mBasePos.y + y, -2.0f);
                SyncParticle();
            }
            break;
            case STATE.WAIT:
            SyncParticle();
            // Runs every frame while waiting; the marker stays put until the check below succeeds.
            PuzzleTile candy = mPuzzleManager.GetCandy(mTargetTilePos, false);
            PuzzleAttribute att = mPuzzleManager.GetAttribute(mTargetTilePos, -1);

            // The wait ends when the target cell holds a candy or an attribute, or when
            // IsMoveFinishAll reports that movement has finished.
            if (candy != null || att != null || mPuzzleManager.IsMoveFinishAll(true))
            {
                mSprite.enabled = false;
                mTimer = 0.2f;
                mParticleKillTimer = 2.0f;
                mParticle.Stop();

                // The light effect is placed at the marker's current local position under the
                // puzzle root, at double scale.
                Util.CreateOneShotAnime("Sugar_Light", Res.ANIMATION_INDEX.EFFECT_SUGAR_LIGHT, mPuzzleManager.mRoot, new Vector3(transform.localPosition.x, transform.localPosition.y, -2.0f), new Vector3(2, 2, 1), 0, 0);
                Crush();
            }
            break;

            case STATE.KILL:
            // Reached the frame after Crush. Destroying the object triggers OnDestroy, which
            // removes both particles whatever the kill timer's value.
            SDGraphics.SafeDestroy(gameObject);
            break;
		}

        mState.Update();

        // mParticle may already be null after OnDestroy or an earlier countdown.
        if (mParticle != null)
        {
            if (mParticleKillTimer > 0)
            {
                mParticleKillTimer -= Time.deltaTime;
                if (mParticleKillTimer <= 0)
                {
                    Destroy(mParticle.gameObject);
                    mParticle = null;
                }
            }
        }
	}

    public void Init(Vector3 basePos, Vector3 targetPos, Def.TILE_KIND kind, Def.TILE_FORM _form, bool effectFlip)
    {
        mTileKind = kind;
        mTileForm = _form;

        mBasePos = basePos;
        mTargetPos = targetPos;

        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.INGAME);

        mSprite = Util.CreateSprite("Box", gameObject, atlas);

        string ImageName;
        // In event mode, PRESENTBOX2 tiles use the event's box image instead of the tile table.
        if (mGame.mEventMode && kind == Def.TILE_KIND.PRESENTBOX2)
        {
            ImageName = mGame.mEventBoxImageName;
        }
        else
        {
            ImageName = mGame.mTileData[(int)mTileKind].imageNames[(int)mTileForm];
        }

        Util.SetSpriteInfo(
            mSprite,
            ImageName,
            48,
            Vector3.zero,
            new Vector3(Def.TILE_SCALE, Def.TILE_SCALE, 1.0f),
            false,
            UIWidget.Pivot.Center
        );

        // The sprite is hidden from the start, so only the particle trail shows the marker.
        mSprite.enabled = false;
        gameObject.transform.localPosition = new Vector3(mBasePos.x, mBasePos.y, -2.0f);
    }
	
    private void SyncParticle()
    {
        if (mParticle != null)
        {
            Vector3 pos = gameObject.transform.position;
            // The world x and y are used, but z is taken from the local position, so the particle
            // keeps this object's -2 depth.
            pos.z = gameObject.transform.localPosition.z;
            mParticle.transform.position = pos;
        }
    }

    private void BurstParticle()
    {
        // Requires the main particle and runs only once, because mParticleBurst stays set
        // afterward.
        if (mParticle != null && mParticleBurst == null)
        {
            mParticleBurst = SDGraphics.GetParticle("Particles/JewelCrushParticle").GetComponent<ParticleSystem>();
            mParticleBurst.gameObject.layer = gameObject.layer;
            mParticleBurst.gameObject.transform.localScale = Vector3.one;
            mParticleBurst.transform.position = mParticle.transform.position;
            Vector3 pos = gameObject.transform.position;
            pos.z = gameObject.transform.localPosition.z;
            mParticleBurst.transform.position = pos;
            ParticleSystem.MainModule main = mParticleBurst.main;
            // A slight delay and no looping make the burst play a single time.
            main.startDelay = 0.025f;
            main.loop = false;
            mParticleBurst.Play();
        }
    }

    public void SetFinishedCallback(Action callBack)
    {
        mCollectFinishedCallback = callBack;
    }

    /// <summary>
    /// Public, so callers can end the marker early. The state becomes KILL before the callback
    /// runs, and the object is destroyed on the next Update.
    /// </summary>
    public void Crush()
    {
        mState.Reset(STATE.KILL);
        if (mCollectFinishedCallback != null)
        {
            mCollectFinishedCallback();
        }
    }
}
