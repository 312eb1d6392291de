using UnityEngine;

public class ParticleEmitterControl : MonoBehaviour
{
    /// <summary>
    /// Assigned only in Init, so Init must run before Start, which calls Play on it.
    /// </summary>
    ParticleSystem mParticle;
    SsSprite        mTargetAnime;
    /// <summary>
    /// Seconds left before this object and its particle object are destroyed; zero means no
    /// destruction is pending.
    /// </summary>
    float mDestroyTimer = 0.0f;

    void    Start()
    {
        mParticle.GetComponent<ParticleSystem>().Play();
    }

    // Update is called once per frame
    void Update () {
        if (mDestroyTimer > 0.0f)
        {
            mDestroyTimer -= Time.deltaTime;
            if (mDestroyTimer <= 0.0f)
            {
                mDestroyTimer = 0.0f;
                GameObject.Destroy(mParticle.gameObject);
                GameObject.Destroy(gameObject);
                return;
            }
        }
        // While the target sprite plays, the emitter follows its "particleEmitter" part every
        // frame; once playback stops, following ends.
        if (mTargetAnime != null)
        {
            if (mTargetAnime.IsPlaying() == true)
            {
                SsAnimation animation = mTargetAnime.Animation;
                SsPartRes[] partes = animation.PartList;

                GameObject  root = GameObject.Find("UI Root (2D)");
                GameObject  anchor = GameObject.Find("PuzzleAnchorTop");

                for (int i = 0; i < partes.Length; i++)
                {
                    if (partes[i].IsRoot == true)
                    {
                        continue;
                    }
                    if (partes[i].Name == "particleEmitter" )
                    {
                        // Part offset at the current frame, plus sprite and anchor local
                        // positions, scaled by the root's scale, with part Y negated. For example,
                        // PosX 10, sprite x 5, anchor x 0 and scale 0.5 give x = 7.5. Z stays at
                        // -2.
                        mParticle.transform.localPosition = new Vector3( (partes[i].PosX((int)mTargetAnime.AnimFrame) + mTargetAnime.transform.localPosition.x + anchor.transform.localPosition.x) * root.transform.localScale.x,
                                                                        (-partes[i].PosY((int)mTargetAnime.AnimFrame) + mTargetAnime.transform.localPosition.y + anchor.transform.localPosition.y) * root.transform.localScale.y, - 2);
                    }
                }
            }
            else
            {
                // Emission stops, but destruction waits 3 seconds so particles already emitted can
                // finish.
                mParticle.Stop();
                mDestroyTimer = 3.0f;
                mTargetAnime = null;
            }
        }
    }

    public void Init(SsSprite target, string particleName)
    {
        mTargetAnime = target;
        mDestroyTimer = 0.0f;

        mParticle = SDGraphics.GetParticle( particleName, null ).GetComponent<ParticleSystem>();
        mParticle.gameObject.layer = gameObject.layer;
        // The fetched particle gets this object's layer and unit scale.
        mParticle.gameObject.transform.localScale = new Vector3(1, 1, 1);
    }
}
