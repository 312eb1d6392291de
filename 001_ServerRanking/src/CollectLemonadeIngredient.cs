/*
 * Flies one collected tile image from a start point to a target point and then removes itself,
 * calling back with the tile kind on arrival. After Init sets the positions and sprite, Update
 * drives a state machine: ENTER circles the start point for half a second, MOVE eases toward the
 * target along a sideways-bowed path, and KILL waits for the trailing particle to be destroyed
 * before destroying the object. A timer shared with Update removes the particle two seconds after
 * arrival.
 */
using UnityEngine;

public class CollectLemonadeIngredient : MonoBehaviour
{
	public enum STATE
	{
		ENTER,
		MOVE,
		STOP,
		STAY,
		KILL
	}

	public enum MOVEKIND
	{
		NORMAL,
	}

    public MOVEKIND movekind;

	/// <summary>
	/// The object begins in ENTER, so the circling intro runs before any travel.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.ENTER);

    private UISprite mSprite;

    private Def.TILE_KIND mTileKind;
    private Def.TILE_FORM mTileForm;

    private Vector3 mBasePos;
    private Vector3 mTargetPos;

    private bool mEffectFlip;

    private float mAngle;
    private float mDistanceCount;
    private float mTimer;

    /// <summary>
    /// Stays at zero until arrival; while positive, Update counts it down and destroys the particle
    /// when it crosses zero.
    /// </summary>
    private float mParticleKillTimer;
	private ParticleSystem mParticle;
	private ParticleSystem mParticleBurst;

	private GameMain mGame;
    public PuzzleManager mPuzzleManager;

    public delegate void OnCollectFinished(Def.TILE_KIND kind);

    private OnCollectFinished mCollectFinishedCallback;

	// Use this for initialization
	private void Awake()
	{
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
	}

	void Start()
	{
		// The ENTER phase lasts this long before MOVE starts.
		mTimer = 0.5f;
        // The particle is parented to this object, so it follows the sprite without per-frame
        // syncing.
        mParticle = SDGraphics.GetParticle("Particles/HappinessParticle").GetComponent<ParticleSystem>();
        mParticle.gameObject.transform.parent = transform;
        mParticle.gameObject.layer = gameObject.layer;
        mParticle.gameObject.transform.localScale = Vector3.one;
		mParticle.transform.localPosition = Vector3.zero;
		mParticle.Play();
		
		mAngle = 0;
	}

	// Update is called once per frame
	void Update ()
	{
		// ステートごとの更新.
		switch(mState.GetStatus())
		{
			case STATE.ENTER:
			{
				// At 480 degrees per second, the 0.5 s ENTER phase sweeps 240 degrees of a
				// radius-20 circle around the start point; with flip set, the circle is mirrored
				// on x.
				mAngle -= Time.deltaTime * 480.0f;
				float radius = 20.0f; // 半径.
			    var x = Mathf.Cos(mAngle * Mathf.Deg2Rad) * radius;
			    if(mEffectFlip == true)
			    {
			        x *= -1;
			    }
			    var y = Mathf.Sin(mAngle * Mathf.Deg2Rad) * radius;
				gameObject.transform.localPosition = new Vector3(mBasePos.x + x, mBasePos.y + y, -2.0f);
				
				mTimer -= Time.deltaTime;
				if(mTimer <= 0)
				{
					mState.Change(STATE.MOVE);
					mDistanceCount = 0;
				}
			}
			break;
			case STATE.MOVE:
			{
				Vector3 distance = mTargetPos - mBasePos;
				// At 135 degrees per second, mDistanceCount reaches 90 after 90/135 ≈ 0.67 s, when
				// sin(mDistanceCount) reaches 1 and the whole distance is covered.
				mDistanceCount += Time.deltaTime * 1.5f * 90.0f;
				
				float mul = Mathf.Sin(mDistanceCount * Mathf.Deg2Rad);
                var x = distance.x * mul;
                var y = distance.y * mul;
                if (mEffectFlip == true)
                {
                    // The sideways term sin(2·count)·80 is 0 at the start and at 90, and peaks at
                    // 80 when the count is 45, so the path bows out and still lands on the target;
                    // the flip flag picks which side.
                    x += Mathf.Sin(mDistanceCount * 2.0f * Mathf.Deg2Rad) * 80.0f;
                }
                else
                {
                    x -= Mathf.Sin(mDistanceCount * 2.0f * Mathf.Deg2Rad) * 80.0f;
                }
				if(mDistanceCount >= 90)
				{
					// The last frame can overshoot 90, so the base snaps to the target and the
					// offsets are zeroed to place the sprite exactly on it.
					mBasePos = mTargetPos;
					mTimer = 0.2f;
					mParticleKillTimer = 2.0f;
					mParticle.Stop();
					x = 0;
                    y = 0;
                    mSprite.enabled = false;

					mState.Change(STATE.KILL);

                    if (mCollectFinishedCallback != null)
                    {
                        mCollectFinishedCallback(mTileKind);
                    }
				}
				
				gameObject.transform.localPosition = new Vector3(mBasePos.x + x, mBasePos.y + y, -2.0f);
			}
			break;
			// Decrements mTimer and, on reaching zero, resets the angle and enters STAY.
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
				// Bobs vertically by ±10 around the base at 240 degrees per second, one cycle
				// every 1.5 s.
				mAngle -= Time.deltaTime * 240.0f;
				float radius = 10.0f; // 半径.
			    var y = Mathf.Sin(mAngle * Mathf.Deg2Rad) * radius;
				gameObject.transform.localPosition = new Vector3(mBasePos.x, mBasePos.y + y, -2.0f);
			}
			break;
				
			// 殺してしまおう.
			case CollectLemonadeIngredient.STATE.KILL:
			// The particle is nulled only by the kill timer, so the object lives about 2 s past
			// arrival while the stopped particle fades.
			if(mParticle == null)
			{
				Destroy(gameObject);
				return;
			}
			break;
		}

        mState.Update();

        if(mParticleKillTimer > 0)
        {
            mParticleKillTimer -= Time.deltaTime;
            if(mParticleKillTimer <= 0)
            {
                Destroy(mParticle.gameObject);
                mParticle = null;
            }
        }
	}

    /// <summary>
    /// The sprite and positions are created here, and MOVE hides mSprite on arrival. If
    /// overrideImageIndex is zero or more, its digits become the sprite name, so 3 gives "3".
    /// </summary>
    public void Init(Vector3 basePos, Vector3 targetPos, Def.TILE_KIND kind, Def.TILE_FORM _form, bool effectFlip, int overrideImageIndex = -1)
    {
        mTileKind = kind;
        mTileForm = _form;

        mBasePos = basePos;
        mTargetPos = targetPos;
        mEffectFlip = effectFlip;

        JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.INGAME);

        mSprite = Util.CreateSprite("Box", gameObject, atlas);

        // The tile table is indexed by kind, then its image names by form.
        string ImageName = mGame.mTileData[(int)mTileKind].imageNames[(int)mTileForm];
        if (overrideImageIndex >= 0)
        {
            ImageName = string.Empty + overrideImageIndex;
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

        gameObject.transform.localPosition = new Vector3(mBasePos.x, mBasePos.y, -2.0f);
    }

	public void SetScale(Vector2 scale)
	{
		mSprite.gameObject.transform.localScale = new Vector3(scale.x, scale.y, 1.0f);
	}

	public void SetRotate(Quaternion rot)
	{
		mSprite.gameObject.transform.localRotation = rot;
	}

    public void SetFinishedCallback(OnCollectFinished callBack)
    {
        mCollectFinishedCallback = callBack;
    }
}
