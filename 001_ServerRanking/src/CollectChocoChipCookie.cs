/*
 * Flies a tile sprite from a start point to a target over one second, bowing 200 units to one
 * side. An unparented jewel particle trail follows it, and a one-shot burst plays at the start.
 * Awake fetches the game singleton, which Init needs to look up the sprite image, so Init must run
 * after Awake and before the first Update, which hides the sprite on arrival. On arrival the
 * sprite is hidden and the finished callback fires. The object then lingers in KILL until the
 * trail has been destroyed two seconds later, and destroys itself; OnDestroy releases any particle
 * objects still alive.
 */
using System;
using UnityEngine;

public class CollectChocoChipCookie : MonoBehaviour
{
	public enum STATE
	{
		MOVE,
		STOP,
		STAY,
		KILL
	}

	private UISprite mSprite;

	private Def.TILE_KIND mTileKind;

	private Def.TILE_FORM mTileForm;

	private Vector3 mBasePos;

	private Vector3 mTargetPos;

	private bool mEffectFlip;

	private float mAngle;

	private float mDistanceCount;

	private float mTimer;

	private float mParticleKillTimer;

	private ParticleSystem mParticle;

	private ParticleSystem mParticleBurst;

	private GameMain mGame;

	public PuzzleManager mPuzzleManager;

	private Action mCollectFinishedCallback;

	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MOVE);

	private void Awake()
	{
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
	}

	private void Start()
	{
		mTimer = 1.25f;
		mTimer /= 2f;
		// The trail is created outside this object's hierarchy, so SyncParticle moves it rather
		// than the transform carrying it.
		mParticle = SDGraphics.GetParticle("Particles/JewelParticle").GetComponent<ParticleSystem>();
		mParticle.gameObject.layer = base.gameObject.layer;
		mParticle.gameObject.transform.localScale = Vector3.one;
		mParticle.transform.localPosition = Vector3.zero;
		SyncParticle();
		mParticle.Play();
		BurstParticle();
		mAngle = UnityEngine.Random.Range(0, 360);
		SDGraphics.SetEmissionRate(mParticle, 60f);
		mDistanceCount = 0f;
	}

	private void OnDestroy()
	{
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

	private void Update()
	{
		switch (mState.GetStatus())
		{
		case STATE.MOVE:
		{
			Vector3 vector = mTargetPos - mBasePos;
			// At 90 progress units per second, movement ends after one second of frames, whatever
			// the distance.
			mDistanceCount += Time.deltaTime * 90f;
			float num = Mathf.Sin(mDistanceCount * ((float)Math.PI / 180f));
			float num2 = vector.x * num;
			float num3 = vector.y * num;
			// sin(2·progress)·200 is zero at both ends and 200 at the midpoint; the flag decides
			// whether the bulge goes toward +x or -x.
			if (mEffectFlip)
			{
				num2 += Mathf.Sin(mDistanceCount * 2f * ((float)Math.PI / 180f)) * 200f;
			}
			else
			{
				num2 -= Mathf.Sin(mDistanceCount * 2f * ((float)Math.PI / 180f)) * 200f;
			}
			// Zeroing the offsets lands the sprite exactly on the target on the arrival frame.
			if (mDistanceCount >= 90f)
			{
				mBasePos = mTargetPos;
				mTimer = 0.2f;
				mParticleKillTimer = 2f;
				mParticle.Stop();
				num2 = 0f;
				num3 = 0f;
				// The sprite is hidden but the object kept, so the trail can fade for two seconds.
				mSprite.enabled = false;
				mState.Change(STATE.KILL);
				if (mCollectFinishedCallback != null)
				{
					mCollectFinishedCallback();
				}
			}
			base.gameObject.transform.localPosition = new Vector3(mBasePos.x + num2, mBasePos.y + num3, -2f);
			// Runs after the position update, so the trail matches this frame's position.
			SyncParticle();
			break;
		}
		case STATE.STOP:
			mTimer -= Time.deltaTime;
			if (mTimer <= 0f)
			{
				mAngle = 0f;
				mState.Change(STATE.STAY);
			}
			break;
		case STATE.STAY:
		{
			mAngle -= Time.deltaTime * 240f;
			float num3 = Mathf.Sin(mAngle * ((float)Math.PI / 180f)) * 10f;
			base.gameObject.transform.localPosition = new Vector3(mBasePos.x, mBasePos.y + num3, -2f);
			SyncParticle();
			break;
		}
		// Waits for the kill timer below to destroy the trail; destroying this object then runs
		// OnDestroy, which releases the burst effect.
		case STATE.KILL:
			if (mParticle == null)
			{
				SDGraphics.SafeDestroy(base.gameObject);
				return;
			}
			break;
		}
		mState.Update();
		if (!(mParticleKillTimer > 0f))
		{
			return;
		}
		mParticleKillTimer -= Time.deltaTime;
		if (mParticleKillTimer <= 0f)
		{
			UnityEngine.Object.Destroy(mParticle.gameObject);
			mParticle = null;
		}
	}

	public void Init(Vector3 basePos, Vector3 targetPos, Def.TILE_KIND kind, Def.TILE_FORM _form, bool effectFlip)
	{
		mTileKind = kind;
		mTileForm = _form;
		mBasePos = basePos;
		mTargetPos = targetPos;
		mEffectFlip = effectFlip;
		JALTAROImage image = SDGraphics.LoadImage(Res.IMAGE.INGAME);
		mSprite = Util.CreateSprite("Box", base.gameObject, image);
		// mTileData is indexed by kind and its imageNames by form, so both must be in range for
		// the loaded tile data.
		string name = mGame.mTileData[(int)mTileKind].imageNames[(int)mTileForm];
		Util.SetSpriteInfo(mSprite, name, 48, Vector3.zero, new Vector3(Def.TILE_SCALE, Def.TILE_SCALE, 1f));
		base.gameObject.transform.localPosition = new Vector3(mBasePos.x, mBasePos.y, -2f);
	}

	/// <summary>
	/// Uses world x and y with the local z, so the trail sits at the -2 depth this object is kept
	/// at.
	/// </summary>
	private void SyncParticle()
	{
		if (mParticle != null)
		{
			Vector3 position = base.gameObject.transform.position;
			position.z = base.gameObject.transform.localPosition.z;
			mParticle.transform.position = position;
		}
	}

	/// <summary>
	/// Creates at most one burst, and only while the trail exists. The burst does not loop, starts
	/// after a 0.025 s delay, and is placed at this object's position when Start runs.
	/// </summary>
	private void BurstParticle()
	{
		if (!(mParticle == null) && !(mParticleBurst != null))
		{
			mParticleBurst = SDGraphics.GetParticle("Particles/JewelCrushParticle").GetComponent<ParticleSystem>();
			mParticleBurst.gameObject.layer = base.gameObject.layer;
			mParticleBurst.gameObject.transform.localScale = Vector3.one;
			mParticleBurst.transform.position = mParticle.transform.position;
			Vector3 position = base.gameObject.transform.position;
			position.z = base.gameObject.transform.localPosition.z;
			mParticleBurst.transform.position = position;
			ParticleSystem.MainModule main = mParticleBurst.main;
			main.startDelay = 0.025f;
			ParticleSystem.MainModule main2 = mParticleBurst.main;
			main2.loop = false;
			mParticleBurst.Play();
		}
	}

	public void SetFinishedCallback(Action callBack)
	{
		mCollectFinishedCallback = callBack;
	}
}
