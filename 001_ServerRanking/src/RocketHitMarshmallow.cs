/*
 * Fades out a rocket animation once it has played past its hit frames. When the fade begins, it
 * spawns a single drop-attack hit effect. It destroys itself when the fade ends or when its
 * animation or root is gone.
 */
using UnityEngine;

public class RocketHitMarshmallow : MonoBehaviour 
{
    private OneShotAnime mAnim;
    private int mMarshmallowLength;

    GameObject mRoot;
    bool bHit;

    void Awake()
    {
    }

	// Use this for initialization
	void Start () 
    {
	}

    void OnDestroy()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (mAnim == null || mRoot == null)
        {
            GameObject.Destroy(gameObject);
            return;
        }

        if (mAnim._sprite._animeFrame > mMarshmallowLength)
        {
            // Alpha falls by 0.1 per frame past the threshold. With two hits the threshold is 12,
            // so frame 17 gives 1 - 5/10 = 0.5 and frame 22 gives 0.
            float al = 1.0f - (mAnim._sprite._animeFrame - mMarshmallowLength) / 10f;
            if (al < 0.0f)
            {
                al = 0.0f;
                mMarshmallowLength = 0;
            }

            for (int i = 0; i < mAnim._sprite.GetParts().Length; ++i)
            {
                mAnim._sprite.GetParts()[i].ForceAlpha(al);
            }

            if (!bHit)
            {
                bHit = true;

                // Part 1's offset is rotated by the sprite's rotation so the effect appears where
                // that part is drawn.
                Vector3 rotated = mAnim._sprite._transform.localRotation * mAnim._sprite.GetParts()[1]._pos;
                Util.CreateOneShotAnime("Effect", Res.ANIMATION_INDEX.HUNGRY_WS_DROPATTACK, mRoot, new Vector3(mAnim._sprite.Position.x+rotated.x, mAnim._sprite.Position.y + rotated.y, -3f), Vector3.one);
            }

            if (al <= 0.0f)
            {
                GameObject.Destroy(gameObject);
            }
        }
    }

    public void Init(OneShotAnime anim, int marshmallowHitsLength, GameObject root)
    {
        mAnim = anim;
        // Six animation frames per hit.
        mMarshmallowLength = marshmallowHitsLength * 6;
        mRoot = root;
    }
}
