/*
 * Carries an item in a straight eased line from a start point to a target over one second, with a
 * low-rate particle effect parented to it. It then reports arrival and removes itself. It begins
 * in ENTER, which on the first Update only switches to MOVE and resets progress. On arrival the
 * finished callback receives the tile kind. The object then waits in KILL until the effect has
 * been destroyed two seconds later, and destroys itself.
 */
using System;
using UnityEngine;

public class CollectBossAttack : MonoBehaviour
{
	public enum MOVEKIND
	{
		NORMAL
	}

	public delegate void OnCollectFinished(Def.TILE_KIND kind);

	public enum STATE
	{
		ENTER,
		MOVE,
		STOP,
		STAY,
		KILL
	}

	public MOVEKIND movekind;

	private Def.TILE_KIND mTileKind;

	private Vector3 mBasePos;

	private Vector3 mTargetPos;

	private float mAngle;

	private float mDistanceCount;

	private float mTimer;

	private float mParticleKillTimer;

	private ParticleSystem mParticle;

	private ParticleSystem mParticleBurst;

	public PuzzleManager mPuzzleManager;

	private OnCollectFinished mCollectFinishedCallback;

	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.ENTER);

	private void Start()
	{
		mTimer = 2f;
		mParticle = SDGraphics.GetParticle("Particles/HappinessParticle").GetComponent<ParticleSystem>();
		mParticle.gameObject.transform.parent = base.transform;
		mParticle.gameObject.layer = base.gameObject.layer;
		mParticle.gameObject.transform.localScale = Vector3.one;
		mParticle.transform.localPosition = Vector3.zero;
		// Emits at 20 per second, a third of the 60 used by the jewel trails.
		SDGraphics.SetEmissionRate(mParticle, 20f);
		mParticle.Play();
		mAngle = 0f;
	}

	private void Update()
	{
		switch (mState.GetStatus())
		{
		// Progress is reset here rather than in Start, so movement begins on the following Update.
		case STATE.ENTER:
			mState.Change(STATE.MOVE);
			mDistanceCount = 0f;
			break;
		case STATE.MOVE:
		{
			Vector3 vector = mTargetPos - mBasePos;
			mDistanceCount += Time.deltaTime * 90f;
			// There is no sideways term here, so the path is straight; only the speed eases out,
			// for example about 71% of the way after half a second.
			float num = Mathf.Sin(mDistanceCount * ((float)Math.PI / 180f));
			float num2 = vector.x * num;
			float num3 = vector.y * num;
			// Reached after one second; the position snaps to the target and the next state is
			// always KILL, so this path never enters STOP or STAY.
			if (mDistanceCount >= 90f)
			{
				mBasePos = mTargetPos;
				mTimer = 0.2f;
				mParticleKillTimer = 2f;
				mParticle.Stop();
				num2 = 0f;
				num3 = 0f;
				mState.Change(STATE.KILL);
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
		// The countdown starts at arrival; when it runs out the effect is destroyed, which the
		// KILL branch checks on the next frame.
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
	/// Only the kind and the two positions are kept; the item is placed at the start point at once.
	/// </summary>
	public void Init(Vector3 basePos, Vector3 targetPos, Def.TILE_KIND kind, Def.TILE_FORM _form, int overrideImageIndex = -1)
	{
		mTileKind = kind;
		mBasePos = basePos;
		mTargetPos = targetPos;
		base.gameObject.transform.localPosition = new Vector3(mBasePos.x, mBasePos.y, -2f);
	}

	public void SetScale(Vector2 scale)
	{
	}

	public void SetRotate(Quaternion rot)
	{
	}

	public void SetFinishedCallback(OnCollectFinished callBack)
	{
		mCollectFinishedCallback = callBack;
	}
}
