/*
 * A cookie sprite that flies in three phases and then destroys itself. Init sets the start and
 * target, and must run before Start, which picks a waypoint 150 units from the start at
 * mTargetAngle degrees. ENTER eases out to that waypoint with a sine curve, STAY waits a random
 * 0.2 to 0.4 seconds, and MOVE eases to the target along a sideways arc. On arrival the sprite is
 * hidden, the finish callback runs, and the object destroys itself.
 */
using System;
using UnityEngine;

public class Event5MapCollectCookie : MonoBehaviour
{
	public PuzzleManager mPuzzleManager;

	private void Awake()
	{
	}

	private void Start()
	{
		Vector3 vector = new Vector3(150f, 0f, 0f);
		Vector3 vector2 = Quaternion.Euler(0f, 0f, this.mTargetAngle) * vector;
		this.mRandomPos = this.mBasePos + vector2;
		if (this.mRandomPos.x > this.mTargetPos.x)
		{
			// The arc bows toward the side the waypoint lies on, relative to the target.
			this.mbRight = true;
		}
	}

	private void Update()
	{
		switch (this.mState.GetStatus())
		{
		case Event5MapCollectCookie.STATE.ENTER:
		{
			Vector3 rhs = this.mRandomPos - this.mBasePos;
			// At 120 degrees per second the phase reaches 90 degrees in 0.75 seconds, and sin(90°)
			// = 1 lands exactly on the waypoint.
			this.mDistanceCount += Time.deltaTime * 120f;
			float num = Mathf.Sin(this.mDistanceCount * 0.0174532924f);
			float num2 = rhs.x * num;
			float num3 = rhs.y * num;
			if (this.mDistanceCount >= 90f)
			{
				this.mDistanceCount = 90f;
				// The waypoint becomes the new base, so the MOVE phase measures its offset from
				// there and restarts its angle from 0.
				this.mBasePos = this.mRandomPos;
				num2 = 0f;
				num3 = 0f;
				this.mDistanceCount = 0f;
				this.stayCount = 0f;
				this.stayTime = UnityEngine.Random.Range(0.2f, 0.4f);
				this.mState.Change(Event5MapCollectCookie.STATE.STAY);
			}
			base.gameObject.transform.localPosition = new Vector3(this.mBasePos.x + num2, this.mBasePos.y + num3, -2f);
			break;
		}
		case Event5MapCollectCookie.STATE.STAY:
			this.stayCount += Time.deltaTime;
			if (this.stayCount > this.stayTime)
			{
				this.stayCount = 0f;
				this.mState.Change(Event5MapCollectCookie.STATE.MOVE);
			}
			break;
		case Event5MapCollectCookie.STATE.MOVE:
		{
			Vector3 rhs2 = this.mTargetPos - this.mBasePos;
			// At 180 degrees per second this phase takes 0.5 seconds.
			this.mDistanceCount += Time.deltaTime * 180f;
			float num4 = Mathf.Sin(this.mDistanceCount * 0.0174532924f);
			float num5 = rhs2.x * num4;
			float num6 = rhs2.y * num4;
			if (this.mbRight)
			{
				// sin(2θ) × 150 is 0 at 0° and at 90° and peaks at 150 at 45°, so the arc bulges
				// halfway and still ends on the target.
				num5 += Mathf.Sin(this.mDistanceCount * 2f * 0.0174532924f) * 150f;
			}
			else
			{
				num5 -= Mathf.Sin(this.mDistanceCount * 2f * 0.0174532924f) * 150f;
			}
			if (this.mDistanceCount >= 90f)
			{
				this.mDistanceCount = 90f;
				this.mBasePos = this.mTargetPos;
				num5 = 0f;
				num6 = 0f;
				this.mSprite.enabled = false;
				if (this.mCollectFinishedCallback != null)
				{
					this.mCollectFinishedCallback();
				}
				UnityEngine.Object.Destroy(base.gameObject);
				// Returning skips the status manager update for an object that is being destroyed.
				return;
			}
			base.gameObject.transform.localPosition = new Vector3(this.mBasePos.x + num5, this.mBasePos.y + num6, -2f);
			break;
		}
		}
		this.mState.Update();
	}

	public void Init(Vector3 basePos, Vector3 targetPos, float targetAngle, JALTAROImage atlas)
	{
		this.mBasePos = basePos;
		this.mTargetPos = targetPos;
		this.mTargetAngle = targetAngle;
		this.mSprite = Util.CreateSprite("CCC", base.gameObject, atlas);
		Util.SetSpriteInfo(this.mSprite, "125", 0x62, Vector3.zero, new Vector3(Def.TILE_SCALE, Def.TILE_SCALE, 1f), false, UIWidget.Pivot.Center);
		base.gameObject.transform.localPosition = new Vector3(this.mBasePos.x, this.mBasePos.y, -2f);
	}

	public void SetFinishedCallback(Event5MapCollectCookie.OnCollectFinished callBack)
	{
		this.mCollectFinishedCallback = callBack;
	}

	private UISprite mSprite;

	private Vector3 mBasePos;

	private Vector3 mTargetPos;

	private Vector3 mRandomPos;

	private float mTargetAngle;

	private float mDistanceCount;

	private Event5MapCollectCookie.OnCollectFinished mCollectFinishedCallback;

	protected StatusManager<Event5MapCollectCookie.STATE> mState = new StatusManager<Event5MapCollectCookie.STATE>(Event5MapCollectCookie.STATE.ENTER);

	private bool mbRight;

	private float stayCount;

	private float stayTime;

	public enum STATE
	{
		ENTER,
		STAY,
		MOVE
	}

	public delegate void OnCollectFinished();
}
