/*
 * Animates a collected jewel as a particle trail. For the JEWEL move kind the sprite stays hidden,
 * so what shows is the JewelParticle stream plus a one-shot JewelCrushParticle burst fired in
 * Start. Update orbits the object around mBasePos for 0.625 s, flies it along an arc to mTargetPos
 * over one second, then tears it down in KILL. Neither particle is parented to this object, so
 * SyncParticle copies its position to the trail each frame and OnDestroy removes whatever is left.
 */
using UnityEngine;

public class CollectJewel : MonoBehaviour
{
	public enum MOVEKIND
	{
		JEWEL = 0
	}

	public enum STATE
	{
		ENTER = 0,
		ENTER_SMALL,
		MOVE,
		STOP,
		STAY,
		KILL
	}

	public CollectJewel.MOVEKIND movekind;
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
	/// Length of the orbit phase, used to turn the remaining mTimer into progress from 0 to 1.
	/// </summary>
	private float mTgTimer;
	private float mParticleKillTimer;
	private ParticleSystem mParticle;
	private ParticleSystem mParticleBurst;
	private GameMain mGame;
	public PuzzleManager mPuzzleManager;
	protected StatusManager<CollectJewel.STATE> mState = new StatusManager<CollectJewel.STATE>(CollectJewel.STATE.ENTER);

	private void Awake()
	{
		this.mGame = SingletonMonoBehaviour<GameMain>.Instance;
		return;
	}

	private void Start()
	{
		this.mTimer = 0.625f;
		this.mTgTimer = this.mTimer;
		this.mParticle = SDGraphics.GetParticle("Particles/JewelParticle", null).GetComponent<ParticleSystem>();
		this.mParticle.gameObject.layer = base.gameObject.layer;
		this.mParticle.gameObject.transform.localScale = Vector3.one;
		this.mParticle.transform.localPosition = Vector3.zero;
		this.SyncParticle();
		this.mParticle.Play();
		this.BurstParticle();
		// The int overload of Random.Range returns 0 to 359, so each jewel starts its orbit at a
		// different point.
		this.mAngle = Random.Range(0, 360);
		return;
	}

	private void OnDestroy()
	{
		// Needed because the particles are not children of this object and would otherwise outlive
		// it.
		if (this.mParticle != null)
		{
			SDGraphics.SafeDestroy(this.mParticle.gameObject);
			this.mParticle = null;
		}
		if (this.mParticleBurst != null)
		{
			SDGraphics.SafeDestroy(this.mParticleBurst.gameObject);
			this.mParticleBurst = null;
		}
		return;
	}

	private void Update()
	{
		Vector3 vector;
		float radius;
		float offsetX;
		float offsetY;

		switch (this.mState.GetStatus())
		{
		case CollectJewel.STATE.ENTER:
			// The angle falls 720 degrees per second, two turns a second. The JEWEL radius widens
			// from 50 to 60, for example 55 when half of the 0.625 s is left.
			this.mAngle -= Time.deltaTime * 720f;
			if (this.movekind == CollectJewel.MOVEKIND.JEWEL)
			{
				radius = 50f + 10f * (1f - this.mTimer / this.mTgTimer);
			}
			else
			{
				radius = 20f;
			}
			offsetX = Mathf.Cos(this.mAngle * 0.0174532925199433f) * radius;
			offsetY = Mathf.Sin(this.mAngle * 0.0174532925199433f) * radius;
			this.gameObject.transform.localPosition = new Vector3(this.mBasePos.x + offsetX, this.mBasePos.y + offsetY, -2f);
			this.SyncParticle();
			this.mTimer -= Time.deltaTime;
			if (this.mTimer <= 0f)
			{
				SDGraphics.SetEmissionRate(this.mParticle, 60f);
				this.mState.Change(CollectJewel.STATE.MOVE);
				this.mDistanceCount = 0f;
			}
			break;
		case CollectJewel.STATE.ENTER_SMALL:
			this.mAngle -= Time.deltaTime * 720f;
			if (this.movekind == CollectJewel.MOVEKIND.JEWEL)
			{
				// Same orbit, but the JEWEL radius grows from 0 to 200 as the timer runs out.
				radius = 200f * (1f - this.mTimer / this.mTgTimer);
			}
			else
			{
				radius = 20f;
			}
			offsetX = Mathf.Cos(this.mAngle * 0.0174532925199433f) * radius;
			offsetY = Mathf.Sin(this.mAngle * 0.0174532925199433f) * radius;
			this.gameObject.transform.localPosition = new Vector3(this.mBasePos.x + offsetX, this.mBasePos.y + offsetY, -2f);
			this.SyncParticle();
			this.mTimer -= Time.deltaTime;
			if (this.mTimer <= 0f)
			{
				SDGraphics.SetEmissionRate(this.mParticle, 60f);
				this.mState.Change(CollectJewel.STATE.MOVE);
				this.mDistanceCount = 0f;
			}
			break;
		case CollectJewel.STATE.MOVE:
			// The same one-second arc as the other collect effects: a sine ease toward the target
			// plus a sideways bulge of up to 200 at the midpoint, on the side mEffectFlip picks.
			// Here there is no shrink and no callback.
			vector = this.mTargetPos - this.mBasePos;
			this.mDistanceCount += Time.deltaTime * 90f;
			float rate;
			rate = Mathf.Sin(this.mDistanceCount * 0.0174532925199433f);
			offsetX = vector.x * rate;
			offsetY = vector.y * rate;
			if (this.mEffectFlip)
			{
				offsetX += Mathf.Sin(this.mDistanceCount * 2f * 0.0174532925199433f) * 200f;
			}
			else
			{
				offsetX -= Mathf.Sin(this.mDistanceCount * 2f * 0.0174532925199433f) * 200f;
			}
			if (this.mDistanceCount >= 90f)
			{
				// Landing snaps the object to the target and stops the trail. The two-second
				// countdown below then destroys it, which lets KILL remove this object.
				this.mBasePos = this.mTargetPos;
				this.mTimer = 0.2f;
				this.mParticleKillTimer = 2f;
				this.mParticle.Stop();
				offsetX = 0f;
				offsetY = 0f;
				this.mSprite.enabled = false;
				this.mState.Change(CollectJewel.STATE.KILL);
			}
			this.gameObject.transform.localPosition = new Vector3(this.mBasePos.x + offsetX, this.mBasePos.y + offsetY, -2f);
			this.SyncParticle();
			break;
		case CollectJewel.STATE.STOP:
			this.mTimer -= Time.deltaTime;
			if (this.mTimer <= 0f)
			{
				this.mAngle = 0f;
				this.mState.Change(CollectJewel.STATE.STAY);
			}
			break;
		case CollectJewel.STATE.STAY:
			this.mAngle -= Time.deltaTime * 240f;
			offsetY = Mathf.Sin(this.mAngle * 0.0174532925199433f) * 10f;
			this.gameObject.transform.localPosition = new Vector3(this.mBasePos.x, this.mBasePos.y + offsetY, -2f);
			this.SyncParticle();
			break;
		case CollectJewel.STATE.KILL:
			if (this.mParticle == null)
			{
				// Once the trail is gone this object is removed; OnDestroy then releases the burst
				// particle.
				SDGraphics.SafeDestroy(base.gameObject);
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

	public void Init(Vector3 basePos, Vector3 targetPos, Def.TILE_KIND kind, Def.TILE_FORM _form, bool effectFlip)
	{
		JALTAROImage image;
		string imageName;
		this.mTileKind = kind;
		this.mTileForm = _form;
		this.mBasePos = basePos;
		this.mTargetPos = targetPos;
		this.mEffectFlip = effectFlip;
		image = SDGraphics.LoadImage(Res.IMAGE.INGAME);
		this.mSprite = Util.CreateSprite("Box", this.gameObject, image);
		if (this.mGame.mEventMode && kind == Def.TILE_KIND.PRESENTBOX2)
		{
			imageName = this.mGame.mEventBoxImageName;
		}
		else
		{
			imageName = this.mGame.mTileData[(int)this.mTileKind].imageNames[(int)this.mTileForm];
		}
		Util.SetSpriteInfo(this.mSprite, imageName, 48, Vector3.zero, new Vector3(Def.TILE_SCALE, Def.TILE_SCALE, 1f), false, UIWidget.Pivot.Center);
		// For JEWEL the sprite is built but kept hidden.
		if (this.movekind == CollectJewel.MOVEKIND.JEWEL)
		{
			this.mSprite.enabled = false;
		}
		this.gameObject.transform.localPosition = new Vector3(this.mBasePos.x, this.mBasePos.y, -2f);
		return;
	}

	private void SyncParticle()
	{
		Vector3 vector;
		if (this.mParticle != null)
		{
			// Takes world x and y but the local z (-2 from Update), so the particle sits at the
			// same z as the object.
			vector = this.gameObject.transform.position;
			vector.z = this.gameObject.transform.localPosition.z;
			this.mParticle.transform.position = vector;
		}
		return;
	}

	private void BurstParticle()
	{
		// Fires at most once and only while the trail exists. It is placed at this object's
		// position with the same z rule as SyncParticle.
		if (this.mParticle != null && this.mParticleBurst == null)
		{
			this.mTgTimer = this.mTimer;
			this.mParticleBurst = SDGraphics.GetParticle("Particles/JewelCrushParticle", null).GetComponent<ParticleSystem>();
			this.mParticleBurst.gameObject.layer = base.gameObject.layer;
			this.mParticleBurst.gameObject.transform.localScale = Vector3.one;
			this.mParticleBurst.transform.position = this.mParticle.transform.position;
			Vector3 position;
			position = this.gameObject.transform.position;
			position.z = this.gameObject.transform.localPosition.z;
			this.mParticleBurst.transform.position = position;
			// MainModule is a struct view whose setters write straight to the particle system, so
			// these copies still take effect: a 0.025 s start delay and a single non-looping play.
			ParticleSystem.MainModule mainDelay;
			mainDelay = this.mParticleBurst.main;
			mainDelay.startDelay = 0.025f;
			ParticleSystem.MainModule mainLoop;
			mainLoop = this.mParticleBurst.main;
			mainLoop.loop = false;
			this.mParticleBurst.Play();
		}
		return;
	}
}
