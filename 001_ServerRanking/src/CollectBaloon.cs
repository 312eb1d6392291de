/*
 * Moves a collected item from a start point to a target over one second along an eased arc that
 * bows 200 units to one side. A particle effect is parented to it, so the effect follows without
 * manual syncing. Init sets the path and start position, and Start spawns the effect and plays the
 * collect sound. On arrival the finished callback receives the tile kind. Present-box kinds pause
 * briefly and then bob in place; every other kind waits until the effect has been removed two
 * seconds later and then destroys itself.
 */
using System;
using UnityEngine;

public class CollectBaloon : MonoBehaviour
{
	public enum MOVEKIND
	{
		NORMAL
	}

	public delegate void OnCollectFinished(Def.TILE_KIND kind);

	public enum STATE
	{
		MOVE,
		STOP,
		STAY,
		KILL
	}

	public MOVEKIND movekind;

	private Def.TILE_KIND mTileKind;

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

	private OnCollectFinished mCollectFinishedCallback;

	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MOVE);

	private void Awake()
	{
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
	}

	private void Start()
	{
		mTimer = 2f;
		mParticle = SDGraphics.GetParticle("Particles/HappinessParticle").GetComponent<ParticleSystem>();
		mParticle.gameObject.transform.parent = base.transform;
		mParticle.gameObject.layer = base.gameObject.layer;
		mParticle.gameObject.transform.localScale = Vector3.one;
		mParticle.transform.localPosition = Vector3.zero;
		mParticle.Play();
		mAngle = 0f;
		mDistanceCount = 0f;
		mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_GUMMY_COLLECT);
	}

	private void Update()
	{
		switch (mState.GetStatus())
		{
		case STATE.MOVE:
		{
			Vector3 vector = mTargetPos - mBasePos;
			mDistanceCount += Time.deltaTime * 90f;
			float num = Mathf.Sin(mDistanceCount * ((float)Math.PI / 180f));
			float num2 = vector.x * num;
			float num3 = vector.y * num;
			if (mEffectFlip)
			{
				num2 += Mathf.Sin(mDistanceCount * 2f * ((float)Math.PI / 180f)) * 200f;
			}
			else
			{
				num2 -= Mathf.Sin(mDistanceCount * 2f * ((float)Math.PI / 180f)) * 200f;
			}
			// After one second of progress (90 units at 90 per second) the item snaps to the
			// target and picks its next state by kind.
			if (mDistanceCount >= 90f)
			{
				mBasePos = mTargetPos;
				mTimer = 0.2f;
				mParticleKillTimer = 2f;
				mParticle.Stop();
				num2 = 0f;
				num3 = 0f;
				// Present boxes go to STOP for the 0.2 s set just above, then to STAY; nothing in
				// this class leaves STAY, so they remain on screen.
				if (mTileKind == Def.TILE_KIND.PRESENTBOX0 || mTileKind == Def.TILE_KIND.PRESENTBOX1 || mTileKind == Def.TILE_KIND.PRESENTBOX2)
				{
					mState.Change(STATE.STOP);
				}
				else
				{
					mState.Change(STATE.KILL);
				}
				// Fired on the arrival frame for every kind, after the next state has been chosen.
				if (mCollectFinishedCallback != null)
				{
					mCollectFinishedCallback(mTileKind);
				}
			}
			base.gameObject.transform.localPosition = new Vector3(mBasePos.x + num2, mBasePos.y + num3, -2f);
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
			// A 10-unit vertical bob at 240 degrees per second, one cycle every 1.5 seconds.
			mAngle -= Time.deltaTime * 240f;
			float num3 = Mathf.Sin(mAngle * ((float)Math.PI / 180f)) * 10f;
			base.gameObject.transform.localPosition = new Vector3(mBasePos.x, mBasePos.y + num3, -2f);
			break;
		}
		case STATE.KILL:
			if (mParticle == null)
			{
				UnityEngine.Object.Destroy(base.gameObject);
				return;
			}
			break;
		}
		mState.Update();
		// This also runs for present boxes in STAY, so their effect is removed two seconds after
		// arrival even though the object stays.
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

	/// <summary>
	/// Only the kind, the two positions and the flip flag are stored; the item is placed at the
	/// start point at once.
	/// </summary>
	public void Init(Vector3 basePos, Vector3 targetPos, Def.TILE_KIND kind, Def.TILE_FORM _form, bool effectFlip, int overrideImageIndex = -1)
	{
		mTileKind = kind;
		mBasePos = basePos;
		mTargetPos = targetPos;
		mEffectFlip = effectFlip;
		base.gameObject.transform.localPosition = new Vector3(mBasePos.x, mBasePos.y, -2f);
	}

	public void SetFinishedCallback(OnCollectFinished callBack)
	{
		mCollectFinishedCallback = callBack;
	}
}
