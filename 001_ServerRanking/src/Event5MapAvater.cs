/*
 * A walking sprite avatar for the event map. Init must run before Start, which plays the stay
 * animation and places the avatar on mBaseTarget, or parks it off-screen when that target is null.
 * MoveTo loads a path of waypoints. Update then moves the state from STAY through LEVELOPEN_WAIT
 * (a one-second pause) and LEVELOPEN_WALK (moving along the path over mInterval) back to STAY. The
 * finish callback fires once, when the walk ends. Both timers run twice as fast while GameMain
 * reports mTouchCnd.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Event5MapAvater : ScUISpriteObject
{
	public bool Active { get; private set; }

	public override void OnDestroy()
	{
		// Drops the finish callback so the destroyed avatar keeps no reference to its caller.
		this.mDidMoveFinishEvent = null;
		base.OnDestroy();
	}

	public void Init(GameObject bsaeTarget, int baseDepth)
	{
		this.mBaseTarget = bsaeTarget;
		this.mBaseDepth = baseDepth;
	}

	public override void Start()
	{
		base.Start();
		this.mPos = Vector3.zero;
		this._sprite.Animation = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.MAP_SNOOPY_STAY);
		this._sprite.PlayCount = 0;
		this._sprite.Play();
		this._sprite.depth = this.mBaseDepth;
		this._sprite.Position = Vector3.zero;
		this.FindPosition(this.mBaseTarget);
		this.UpdatePos();
	}

	public void FindPosition(GameObject target)
	{
		if (target != null)
		{
			this.mPos = new Vector3(target.transform.localPosition.x, target.transform.localPosition.y, 0f);
			this.SetAlpha(1f);
		}
		else
		{
			this.RemoveAvater();
		}
	}

	public void MoveTo(List<Vector3> relayPos, Action didMoveFinishEvent)
	{
		// The caller's list is kept by reference, and its z values are overwritten in place with
		// the running path length. For example, (0,0), (30,40), (30,100) become z values 0, 50 and
		// 110.
		this.mRelayPos = relayPos;
		this.mDidMoveFinishEvent = didMoveFinishEvent;
		this.mWalkProgression = 0f;
		this.mState.Change(Event5MapAvater.STATE.LEVELOPEN_WAIT);
		for (int i = 0; i < this.mRelayPos.Count; i++)
		{
			if (i == 0)
			{
				Vector3 value = this.mRelayPos[i];
				value.z = 0f;
				this.mRelayPos[i] = value;
			}
			else
			{
				Vector3 value2 = this.mRelayPos[i];
				Vector3 vector = this.mRelayPos[i - 1];
				value2.z = 0f;
				vector.z = 0f;
				float magnitude = (value2 - vector).magnitude;
				value2.z = this.mRelayPos[i - 1].z + magnitude;
				this.mRelayPos[i] = value2;
			}
		}
		if (this.mRelayPos.Count > 2)
		{
			// The walk time grows by 0.2 for each waypoint past two and is then scaled by 0.75.
			// Four points give (1.1 + 0.4) × 0.75 = 1.125 seconds; two points give 0.825 seconds.
			this.mInterval = 1.1f + (float)(this.mRelayPos.Count - 2) * 0.2f;
		}
		else
		{
			this.mInterval = 1.1f;
		}
		this.mInterval *= 0.75f;
	}

	public override void Update()
	{
		base.Update();
		switch (this.mState.GetStatus())
		{
		case Event5MapAvater.STATE.LEVELOPEN_WAIT:
			this.stateLevelOpenWait();
			break;
		case Event5MapAvater.STATE.LEVELOPEN_WALK:
			this.stateLevelOpenWalk();
			break;
		}
		// The position is pushed to the sprite every frame after the state handler runs, and only
		// then does the status manager update.
		this.UpdatePos();
		this.mState.Update();
	}

	private void stateLevelOpenWait()
	{
		float num = 1f;
		if (SingletonMonoBehaviour<GameMain>.Instance.mTouchCnd)
		{
			this.mWalkProgression += Time.deltaTime * 2f;
		}
		else
		{
			this.mWalkProgression += Time.deltaTime;
		}
		if (this.mWalkProgression < num)
		{
			return;
		}
		this._sprite.Animation = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.MAP_SNOOPY_WALK);
		this._sprite.PlayCount = 0;
		this._sprite.Play();
		this.mWalkProgression = 0f;
		this.mState.Change(Event5MapAvater.STATE.LEVELOPEN_WALK);
	}

	private void stateLevelOpenWalk()
	{
		if (SingletonMonoBehaviour<GameMain>.Instance.mTouchCnd)
		{
			this.mWalkProgression += Time.deltaTime * 2f;
		}
		else
		{
			this.mWalkProgression += Time.deltaTime;
		}
		float num = this.mInterval;
		if (this.mWalkProgression >= num)
		{
			// On the final frame the state switches and the callback runs first, and then the
			// position is still computed at fraction 1, landing exactly on the last waypoint.
			this.mWalkProgression = num;
			this._sprite.Animation = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.MAP_SNOOPY_STAY);
			this._sprite.PlayCount = 0;
			this._sprite.Play();
			this.mState.Change(Event5MapAvater.STATE.STAY);
			if (this.mDidMoveFinishEvent != null)
			{
				this.mDidMoveFinishEvent();
			}
		}
		// The time fraction is scaled by the total length to get a target distance. The first
		// waypoint whose running length reaches that distance is found, and the position is
		// interpolated from the waypoint before it. With lengths 0, 50 and 110 at a fraction of
		// 0.5, the target is 55, i becomes 2, and the weight is (55 - 50) / 60 ≈ 0.083. A
		// zero-length segment snaps straight to the waypoint.
		float value = Mathf.Min(1f, this.mWalkProgression / num);
		float num2 = this.mRelayPos[this.mRelayPos.Count - 1].z * value;
		int i;
		for (i = 0; i < this.mRelayPos.Count; i++)
		{
			if (this.mRelayPos[i].z >= num2)
			{
				break;
			}
		}
		float x;
		float y;
		if (i == 0)
		{
			x = this.mRelayPos[i].x;
			y = this.mRelayPos[i].y;
		}
		else
		{
			float num3 = this.mRelayPos[i].z - this.mRelayPos[i - 1].z;
			if (num3 == 0f)
			{
				x = this.mRelayPos[i].x;
				y = this.mRelayPos[i].y;
			}
			else
			{
				num3 = (num2 - this.mRelayPos[i - 1].z) / num3;
				Vector3 vector = num3 * this.mRelayPos[i] + (1f - num3) * this.mRelayPos[i - 1];
				x = vector.x;
				y = vector.y;
			}
			// The sprite is flipped while the current segment heads left.
			if (this.mRelayPos[i - 1].x > this.mRelayPos[i].x)
			{
				this._sprite.hFlip = true;
			}
			else
			{
				this._sprite.hFlip = false;
			}
		}
		this.mPos = new Vector3(x, y, 0f);
	}

	private void SetAlpha(float alpha)
	{
		// Tints every vertex white at the given alpha and marks the avatar active again.
		this.Active = true;
		for (int i = 0; i < this._sprite._colors.Length; i++)
		{
			this._sprite._colors[i] = new Color(1f, 1f, 1f, alpha);
		}
		this._sprite._mesh.colors = this._sprite._colors;
	}

	private void RemoveAvater()
	{
		this.Active = false;
		// Hidden by moving it far below the map rather than disabling it.
		this.mPos = new Vector3(0f, -5000f, 0f);
		this._sprite.Position = this.mPos;
	}

	private void UpdatePos()
	{
		this._sprite.Position = this.mPos;
	}

	public int GetBaseDepth()
	{
		return this.mBaseDepth;
	}

	private StatusManager<Event5MapAvater.STATE> mState = new StatusManager<Event5MapAvater.STATE>(Event5MapAvater.STATE.STAY);

	private GameObject mBaseTarget;

	private int mBaseDepth;

	private Vector3 mPos;

	private List<Vector3> mRelayPos;

	private float mInterval;

	private float mWalkProgression;

	private Action mDidMoveFinishEvent;

	private enum STATE
	{
		STAY,
		LEVELOPEN_WAIT,
		LEVELOPEN_WALK
	}
}
