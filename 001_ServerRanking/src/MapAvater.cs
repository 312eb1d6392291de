/*
 * Moves a walking map avatar along route points between stage buttons on map pages. mPos holds the
 * position relative to the current MapPage. UpdatePos adds the page's local position to mPos every
 * frame, so the avatar moves with its page. MoveToStageButton builds the relay path and starts a
 * wait of one second. A timed walk follows, and the avatar then returns to the stay animation.
 * When no page or button is found, RemoveAvater parks the sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapAvater : ScSpriteObject
{
	public enum STATE
	{
		STAY,
		LEVELOPEN_WAIT,
		LEVELOPEN_WALK,
		/// <summary>
		/// WAIT is the same value as STAY, so it takes the STAY branch.
		/// </summary>
		WAIT = STAY
	}

	private GameMain mGame;

	private MapPage mCurrentPage;

	private Vector3 mPos;

	private Vector2 mFromPos;

	private List<Vector3> mRelayPos;

	private float mInterval;

	private float mWalkProgression;

	public StatusManager<MapAvater.STATE> mState = new StatusManager<MapAvater.STATE>(MapAvater.STATE.STAY);

	private static readonly Vector3 DEFAULT_SCALE = new Vector3(1f, 1f, 1f);

	protected override void Start()
	{
		base.Start();
		this.mGame = SingletonMonoBehaviour<GameMain>.Instance;
		this.mPos = Vector3.zero;
		this._sprite = base.gameObject.AddComponent<SsSprite>();
		this._sprite.Animation = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.MAP_SNOOPY_STAY);
		this._sprite.PlayCount = 0;
		this._sprite.Play();
		this._sprite.Position = Vector3.zero;
		this._sprite.Scale = MapAvater.DEFAULT_SCALE;
		// FindPosition needs mGame, which is set above, and UpdatePos then places the sprite at
		// once.
		this.FindPosition();
		this.UpdatePos();
	}

	protected override void Update()
	{
		base.Update();
		switch (this.mState.GetStatus())
		{
		case MapAvater.STATE.STAY:
			this.stateStay();
			break;
		case MapAvater.STATE.LEVELOPEN_WAIT:
			this.stateLevelOpenWait();
			break;
		case MapAvater.STATE.LEVELOPEN_WALK:
			this.stateLevelOpenWalk();
			break;
		}
		this.UpdatePos();
		this.mState.Update();
	}

	private void stateStay()
	{
	}

	private void stateLevelOpenWait()
	{
		// Holds the avatar still for one second of frame time before walking starts.
		float num = 1f;
		this.mWalkProgression += Time.deltaTime;
		if (this.mWalkProgression < num)
		{
			return;
		}
		this._sprite.Animation = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.MAP_SNOOPY_WALK);
		this._sprite.PlayCount = 0;
		this._sprite.Play();
		this.mWalkProgression = 0f;
		this.mState.Change(MapAvater.STATE.LEVELOPEN_WALK);
	}

	private void stateLevelOpenWalk()
	{
		if (this.mGame.mTouchCnd)
		{
			// While the screen is touched the walk advances at double speed.
			this.mWalkProgression += Time.deltaTime * 2f;
		}
		else
		{
			this.mWalkProgression += Time.deltaTime;
		}
		float num = this.mInterval;
		if (this.mWalkProgression >= num)
		{
			// On arrival, progress is clamped and the state changes, but the code below still runs
			// once and puts the avatar exactly on the last relay point.
			this.mWalkProgression = num;
			this._sprite.Animation = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.MAP_SNOOPY_STAY);
			this._sprite.PlayCount = 0;
			this._sprite.Play();
			this.mState.Change(MapAvater.STATE.STAY);
		}
		float d = Mathf.Min(1f, this.mWalkProgression / num);
		// z holds the cumulative path length. With relay z of 0, 3 and 5 and d = 0.5, the target
		// is 2.5, so i = 1 and the point lies 2.5/3 of the way along the first segment.
		float num2 = this.mRelayPos[this.mRelayPos.Count - 1].z * d;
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
			// The sprite is flipped while the current segment runs leftward.
			if (this.mRelayPos[i - 1].x > this.mRelayPos[i].x)
			{
				this._sprite.hFlip = true;
			}
			else
			{
				this._sprite.hFlip = false;
			}
		}
		this.mPos = new Vector3(x, y, -24f);
	}

	public void FindPosition()
	{
		int num = this.mGame.mPlayer.OpenNoticeLevel;
		if (num < 0)
		{
			num = 0;
		}
		// The page object is found by name, using the map number of the open level.
		GameObject gameObject = GameObject.Find("Page" + this.mGame.mPlayer.MapNumber(num));
		bool flag = false;
		if (gameObject != null)
		{
			this.mCurrentPage = gameObject.GetComponent<MapPage>();
			this.mCurrentPage.SetAvater(this);
			MapStageButton stageButton = this.mCurrentPage.GetStageButton(this.mGame.mPlayer.OpenNoticeLevel);
			if (stageButton != null)
			{
				GameObject gameObject2 = stageButton.gameObject;
				this.mPos = new Vector3(gameObject2.transform.localPosition.x, gameObject2.transform.localPosition.y, -24f);
				this.SetAlpha(this.mCurrentPage.mMapAlpha);
				flag = true;
			}
		}
		// Without a page or a stage button the avatar is parked through RemoveAvater.
		if (!flag)
		{
			this.RemoveAvater();
		}
	}

	public void MoveToStageButton(int stageNo)
	{
		GameObject gameObject = GameObject.Find("Page" + this.mGame.mPlayer.MapNumber(stageNo));
		if (gameObject != null)
		{
			this.SetAlpha(this.mCurrentPage.mMapAlpha);
			MapPage targetPage = gameObject.GetComponent<MapPage>();
			// Entering a page at its first level moves the avatar onto that page and starts the
			// walk from the page's entry point.
			if (targetPage != null && stageNo == targetPage.mData.startLevel)
			{
				this.RemoveAvater();
				this.mCurrentPage = targetPage;
				this.mCurrentPage.SetAvater(this);
				this.mFromPos = this.mCurrentPage.InPos;
				this.mPos = new Vector3(this.mFromPos.x, this.mFromPos.y, -24f);
			}
			else
			{
				// Otherwise the walk starts from the transform's current local position, which is
				// not added to the relay list below.
				this.mFromPos = new Vector2(base.transform.localPosition.x, base.transform.localPosition.y);
			}
			this.mWalkProgression = 0f;
			this.mState.Change(MapAvater.STATE.LEVELOPEN_WAIT);
		}
		if (this.mCurrentPage != null)
		{
			if (this.mCurrentPage.RoutePoints != null)
			{
				this.mRelayPos = new List<Vector3>();
				if (stageNo == this.mCurrentPage.mData.startLevel)
				{
					this.mRelayPos.Add(this.mFromPos);
				}
				// Example: startLevel 10 and stageNo 12 give num 3, so route keys from 2 to 3
				// inclusive are collected in the order the keys are enumerated.
				int num = stageNo - this.mCurrentPage.mData.startLevel + 1;
				List<float> list = new List<float>(this.mCurrentPage.RoutePoints.Keys);
				foreach (float current in list)
				{
					if ((float)(num - 1) <= current && current <= (float)num)
					{
						this.mRelayPos.Add(this.mCurrentPage.RoutePoints[current]);
					}
				}
				// Each z is replaced by the running 2D distance: points (0,0), (3,4) and (3,10)
				// get z values 0, 5 and 11.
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
						Vector3 vector = this.mRelayPos[i];
						Vector3 vector2 = this.mRelayPos[i - 1];
						vector.z = 0f;
						vector2.z = 0f;
						float magnitude = (vector - vector2).magnitude;
						vector.z = this.mRelayPos[i - 1].z + magnitude;
						this.mRelayPos[i] = vector;
					}
				}
				// The walk time grows by 0.2 s for each point beyond two, so 5 points give 1.1 + 3
				// × 0.2 = 1.7 s.
				if (this.mRelayPos.Count > 2)
				{
					this.mInterval = 1.1f + ((float)this.mRelayPos.Count - 2f) * 0.2f;
				}
				else
				{
					this.mInterval = 1.1f;
				}
			}
		}
	}

	public void SetAlpha(float alpha)
	{
		// Every vertex is set to white with the given alpha, which replaces any earlier tint.
		for (int i = 0; i < this._sprite._colors.Length; i++)
		{
			this._sprite._colors[i] = new Color(1f, 1f, 1f, alpha);
		}
		this._sprite._mesh.colors = this._sprite._colors;
	}

	public void RemoveAvater()
	{
		if (this.mCurrentPage == null)
		{
			// With no page the sprite is placed at y -5000. With a page it goes to the page's
			// entry point, and UpdatePos later adds the page offset to that point.
			this.mPos = new Vector3(0f, -5000f, 0f);
		}
		else
		{
			this.mPos = new Vector3(this.mCurrentPage.InPos.x, this.mCurrentPage.InPos.y, 0f);
		}
		this._sprite.Position = this.mPos;
	}

	private void UpdatePos()
	{
		if (this.mCurrentPage == null)
		{
			this.RemoveAvater();
			return;
		}
		// Adds each axis of mPos to the page's local position.
		Vector3 position = new Vector3(this.mCurrentPage.gameObject.transform.localPosition.x + this.mPos.x, this.mCurrentPage.gameObject.transform.localPosition.y + this.mPos.y, this.mCurrentPage.gameObject.transform.localPosition.z + this.mPos.z);
		this._sprite.Position = position;
	}
}
