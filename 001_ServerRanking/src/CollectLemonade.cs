/*
 * Flies a lemonade glass animation from a tile to a collection target. Init builds a paused
 * UISsSprite, and Update circles it around the start for one second. It then arcs the glass to the
 * target over one second while shrinking it, hides it and fires the finished callback with the
 * tile kind. The object destroys itself after its parented HappinessParticle has faded for two
 * seconds. It plays no sound and keeps no GameMain reference.
 */
using UnityEngine;

public class CollectLemonade : MonoBehaviour
{
	public delegate void OnCollectFinished(Def.TILE_KIND kind);

	public enum MOVEKIND
	{
		NORMAL = 0
	}

	public enum STATE
	{
		ENTER = 0,
		MOVE,
		STOP,
		STAY,
		KILL
	}

	public CollectLemonade.MOVEKIND movekind;
	private UISsSprite mGlass;
	private Def.TILE_KIND mTileKind;
	private Vector3 mBasePos;
	private Vector3 mTargetPos;
	/// <summary>
	/// Set to TILE_SCALE by Init and replaceable by SetScale; MOVE uses its x to size the final
	/// shrink.
	/// </summary>
	private Vector2 mBaseScale;
	private bool mEffectFlip;
	private float mAngle;
	private float mDistanceCount;
	private float mTimer;
	private float mParticleKillTimer;
	private ParticleSystem mParticle;
	private ParticleSystem mParticleBurst;
	public PuzzleManager mPuzzleManager;
	protected StatusManager<CollectLemonade.STATE> mState = new StatusManager<CollectLemonade.STATE>(CollectLemonade.STATE.ENTER);
	private OnCollectFinished mCollectFinishedCallback;

	private void Start()
	{
		this.mTimer = 1f;
		this.mParticle = SDGraphics.GetParticle("Particles/HappinessParticle", null).GetComponent<ParticleSystem>();
		this.mParticle.gameObject.transform.parent = base.transform;
		this.mParticle.gameObject.layer = base.gameObject.layer;
		this.mParticle.gameObject.transform.localScale = Vector3.one;
		this.mParticle.transform.localPosition = Vector3.zero;
		this.mParticle.Play();
		this.mAngle = 0f;
		return;
	}

	private void Update()
	{
		Vector3 vector;
		float num;
		float num2;
		switch (this.mState.GetStatus())
		{
			case CollectLemonade.STATE.ENTER:
				// Circles at radius 20 around mBasePos with the angle falling 480 degrees per
				// second, so the one-second timer covers one and a third turns.
				this.mAngle -= Time.deltaTime * 480f;
				float num3;
				num3 = 20f;
				num = Mathf.Cos(this.mAngle * 0.0174532925199433f) * num3;
				num2 = Mathf.Sin(this.mAngle * 0.0174532925199433f) * num3;
				this.gameObject.transform.localPosition = new Vector3(this.mBasePos.x + num, this.mBasePos.y + num2, -2f);
				this.mTimer -= Time.deltaTime;
				if (this.mTimer <= 0f)
				{
					this.mState.Change(CollectLemonade.STATE.MOVE);
					this.mDistanceCount = 0f;
				}
				break;
			case CollectLemonade.STATE.MOVE:
				// One-second arc: a sine ease from base to target plus a sideways bulge of up to
				// 200 at the midpoint, on the side mEffectFlip selects.
				vector = this.mTargetPos - this.mBasePos;
				this.mDistanceCount += Time.deltaTime * 90f;
				float num4;
				num4 = Mathf.Sin(this.mDistanceCount * 0.0174532925199433f);
				num = vector.x * num4;
				num2 = vector.y * num4;
				if (this.mEffectFlip)
				{
					num += Mathf.Sin(this.mDistanceCount * 2f * 0.0174532925199433f) * 200f;
				}
				else
				{
					num -= Mathf.Sin(this.mDistanceCount * 2f * 0.0174532925199433f) * 200f;
				}
				// On arrival the glass snaps to the target and is hidden, and the particle is
				// stopped with two seconds to fade. The callback gets the tile kind only once,
				// because the state leaves MOVE.
				if (this.mDistanceCount >= 90f)
				{
					this.mBasePos = this.mTargetPos;
					this.mTimer = 0.2f;
					this.mParticleKillTimer = 2f;
					this.mParticle.Stop();
					num = 0f;
					num2 = 0f;
					this.mGlass.enabled = false;
					this.mState.Change(CollectLemonade.STATE.KILL);
					if (this.mCollectFinishedCallback != null)
					{
						this.mCollectFinishedCallback(this.mTileKind);
					}
				}
				this.gameObject.transform.localPosition = new Vector3(this.mBasePos.x + num, this.mBasePos.y + num2, -2f);
				float num5;
				// Scale falls from 1 to num5, sized so that glass width times mBaseScale.x times
				// num5 equals 25. For example, width 100 at base scale 1 ends at 0.25.
				num5 = 25f / (this.mGlass.width * this.mBaseScale.x);
				this.gameObject.transform.localScale = new Vector3(1f - this.mDistanceCount / 90f * (1f - num5), 1f - this.mDistanceCount / 90f * (1f - num5), 1f);
				break;
			case CollectLemonade.STATE.STOP:
				this.mTimer -= Time.deltaTime;
				if (this.mTimer <= 0f)
				{
					this.mAngle = 0f;
					this.mState.Change(CollectLemonade.STATE.STAY);
				}
				break;
			case CollectLemonade.STATE.STAY:
				// Bobs 10 above and below mBasePos, one cycle every 1.5 s.
				this.mAngle -= Time.deltaTime * 240f;
				num2 = Mathf.Sin(this.mAngle * 0.0174532925199433f) * 10f;
				this.gameObject.transform.localPosition = new Vector3(this.mBasePos.x, this.mBasePos.y + num2, -2f);
				break;
			case CollectLemonade.STATE.KILL:
				// Waits for the countdown below to destroy and clear the particle before removing
				// this object.
				if (this.mParticle == null)
				{
					Object.Destroy(base.gameObject);
					return;
				}
				break;
		}
		this.mState.Update();
		if (this.mParticleKillTimer > 0f)
		{
			this.mParticleKillTimer -= Time.deltaTime;
			if (this.mParticleKillTimer <= 0f)
			{
				Object.Destroy(this.mParticle.gameObject);
				this.mParticle = null;
			}
		}
		return;
	}

	public void Init(Vector3 basePos, Vector3 targetPos, Def.TILE_KIND kind, Def.TILE_FORM _form, bool effectFlip, int overrideImageIndex = -1)
	{
		this.mTileKind = kind;
		this.mBasePos = basePos;
		this.mTargetPos = targetPos;
		// The Vector3 is converted implicitly to a Vector2, keeping x and y.
		this.mBaseScale = new Vector3(Def.TILE_SCALE, Def.TILE_SCALE, 1f);
		this.mEffectFlip = effectFlip;
		this.mGlass = Util.CreateGameObject("Glass", this.gameObject).AddComponent<UISsSprite>();
		// The LEMONADE_IDEL_FINISH animation is set to play once from the start and is then paused
		// right away.
		this.mGlass.PlayAtStart = true;
		this.mGlass.Animation = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.LEMONADE_IDEL_FINISH);
		this.mGlass.PlayCount = 1;
		this.mGlass.depth = 48;
		this.mGlass.Pause();
		this.gameObject.transform.localPosition = new Vector3(this.mBasePos.x, this.mBasePos.y, -2f);
		return;
	}

	public void SetScale(Vector2 scale)
	{
		this.mBaseScale = scale;
		this.mGlass.gameObject.transform.localScale = new Vector3(scale.x, scale.y, 1f);
		return;
	}

	public void SetRotate(Quaternion rot)
	{
		this.mGlass.gameObject.transform.localRotation = rot;
		return;
	}

	public void SetFinishedCallback(OnCollectFinished callBack)
	{
		this.mCollectFinishedCallback = callBack;
		return;
	}
}
