/*
 * Animates one collected gummy tile from its board position to a collection target. Init picks and
 * places the sprite, and SetScale gives the base size that the animation scales around. Update
 * then steps a StatusManager through a squash (ENTER), a fading wobble (GUMMY), an arced flight
 * that shrinks the object (MOVE) and a teardown (KILL), with sounds in Start and at the start of
 * the flight. The HappinessParticle from Start is parented to this object, so it follows the
 * flight. On landing the sprite is hidden and the finished callback gets the tile kind. The
 * particle then fades for two seconds before it and this object are destroyed.
 */
using UnityEngine;

public class CollectGummy : MonoBehaviour
{
	public delegate void OnCollectFinished(Def.TILE_KIND kind);

	public enum MOVEKIND
	{
		NORMAL = 0
	}

	public enum STATE
	{
		ENTER = 0,
		GUMMY,
		MOVE,
		STOP,
		STAY,
		KILL
	}

	public CollectGummy.MOVEKIND movekind;
	private UISprite mSprite;
	private Def.TILE_KIND mTileKind;
	private Def.TILE_FORM mTileForm;
	private Vector3 mBasePos;
	private Vector2 mBaseScale;
	private Vector2 mLastScale;
	private Vector3 mTargetPos;
	private bool mEffectFlip;
	private float mAngle;
	private float mDistanceCount;
	private float mTimer;
	/// <summary>
	/// Counts down the two seconds a stopped particle gets to fade; zero or below means no
	/// countdown is running.
	/// </summary>
	private float mParticleKillTimer;
	private ParticleSystem mParticle;
	private ParticleSystem mParticleBurst;
	private GameMain mGame;
	public PuzzleManager mPuzzleManager;
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.ENTER);
	private OnCollectFinished mCollectFinishedCallback;

	private void Awake()
	{
		// Unity runs Awake when the component is added, so mGame is ready for Init, which reads
		// event and tile data from it.
		this.mGame = SingletonMonoBehaviour<GameMain>.Instance;
		return;
	}

	private void Start()
	{
		this.mTimer = 2f;
		this.mParticle = SDGraphics.GetParticle("Particles/HappinessParticle", null).GetComponent<ParticleSystem>();
		this.mParticle.gameObject.transform.parent = base.transform;
		this.mParticle.gameObject.layer = base.gameObject.layer;
		this.mParticle.gameObject.transform.localScale = Vector3.one;
		this.mParticle.transform.localPosition = Vector3.zero;
		this.mParticle.Play();
		this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_GUMMY_APPEAR, 2, 1f);
		this.mAngle = 0f;
		return;
	}

	private void Update()
	{
		Vector3 vector;
		float num;
		float num2;
		num = 0f;
		num2 = 0f;
		switch (this.mState.GetStatus())
		{
			case STATE.ENTER:
				// At 360 degrees per second this lasts 0.25 s and ends with width at base+0.2 and
				// height at base-0.2.
				this.mAngle += Time.deltaTime * 360f;
				if (this.mAngle >= 90f)
				{
					this.mAngle = 90f;
					this.mDistanceCount = 0f;
					this.mState.Change(STATE.GUMMY);
				}
				float num3;
				num3 = Mathf.Sin(this.mAngle * 0.0174532925199433f);
				float num4;
				num4 = -Mathf.Sin(this.mAngle * 0.0174532925199433f);
				this.mSprite.gameObject.transform.localScale = new Vector3(this.mBaseScale.x + num3 * 0.2f, this.mBaseScale.y + num4 * 0.2f, 1f);
				break;
			case STATE.GUMMY:
				// Restarting at 0 makes cos equal 1, the same base+0.2 by base-0.2 shape that
				// ENTER ended on, so the shape does not jump.
				if (this.mState.IsChanged())
				{
					this.mAngle = 0f;
				}
				this.mAngle += Time.deltaTime * 900f;
				if (this.mAngle >= 540f)
				{
					this.mAngle = 540f;
					this.mDistanceCount = 0f;
					this.mState.Change(STATE.MOVE);
					this.mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_GUMMY_COLLECT, 2, 1f);
				}
				float num5;
				// The amplitude falls linearly with the angle: 0.2 at 0, 0.1 at 270 and 0 at 540,
				// which is reached after 0.6 s. The wobble therefore settles on the base scale.
				num5 = 0.2f - 0.00037037037f * this.mAngle;
				float num6;
				num6 = Mathf.Cos(this.mAngle * 0.0174532925199433f);
				float num7;
				num7 = -Mathf.Cos(this.mAngle * 0.0174532925199433f);
				this.mSprite.gameObject.transform.localScale = new Vector3(this.mBaseScale.x + num6 * num5, this.mBaseScale.y + num7 * num5, 1f);
				break;
			case STATE.MOVE:
				// mDistanceCount rises 90 per second, so the flight takes one second. Its sine
				// eases the object from base to target. The sine of twice its value adds a
				// sideways bulge of up to 200 at 45 that is back to 0 on arrival, on the side
				// mEffectFlip selects.
				vector = this.mTargetPos - this.mBasePos;
				this.mDistanceCount += Time.deltaTime * 90f;
				float num9;
				num9 = Mathf.Sin(this.mDistanceCount * 0.0174532925199433f);
				num = vector.x * num9;
				num2 = vector.y * num9;
				if (this.mEffectFlip)
				{
					num += Mathf.Sin(this.mDistanceCount * 2f * 0.0174532925199433f) * 200f;
				}
				else
				{
					num -= Mathf.Sin(this.mDistanceCount * 2f * 0.0174532925199433f) * 200f;
				}
				// On arrival the offsets are zeroed and mBasePos becomes the target, so the object
				// rests exactly on it. The state also leaves MOVE, so the callback fires only
				// once.
				if (this.mDistanceCount >= 90f)
				{
					this.mDistanceCount = 90f;
					this.mBasePos = this.mTargetPos;
					this.mTimer = 0.2f;
					this.mParticleKillTimer = 2f;
					this.mParticle.Stop();
					num = 0f;
					num2 = 0f;
					this.mSprite.enabled = false;
					this.mState.Change(STATE.KILL);
					if (this.mCollectFinishedCallback != null)
					{
						this.mCollectFinishedCallback(this.mTileKind);
					}
				}
				base.gameObject.transform.localPosition = new Vector3(this.mBasePos.x + num, this.mBasePos.y + num2, -2f);
				float num8;
				// Root scale falls linearly from 1 to num8, which is sized so that sprite width
				// times mBaseScale.x times num8 equals 25. For example, width 100 at base scale 1
				// ends at 0.25.
				num8 = 25f / (((float)this.mSprite.width) * this.mBaseScale.x);
				base.gameObject.transform.localScale = new Vector3(1f - this.mDistanceCount / 90f * (1f - num8), 1f - this.mDistanceCount / 90f * (1f - num8), 1f);
				break;
			case STATE.STOP:
				this.mTimer -= Time.deltaTime;
				if (this.mTimer <= 0f)
				{
					this.mAngle = 0f;
					this.mState.Change(STATE.STAY);
				}
				break;
			case STATE.STAY:
				// Bobs 10 above and below mBasePos, one cycle every 1.5 s at 240 degrees per
				// second.
				this.mAngle -= Time.deltaTime * 240f;
				num2 = Mathf.Sin(this.mAngle * 0.0174532925199433f) * 10f;
				base.gameObject.transform.localPosition = new Vector3(this.mBasePos.x, this.mBasePos.y + num2, -2f);
				break;
			case STATE.KILL:
				// Waits until the countdown below has destroyed and cleared the particle, so this
				// object outlives its fading particle.
				if (this.mParticle == null)
				{
					Object.Destroy(base.gameObject);
					return;
				}
				break;
		}
		this.mState.Update();
		// Runs every frame whatever the state. When it reaches zero it destroys the particle
		// object and nulls mParticle, which KILL notices on a later frame.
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
		string text;
		this.mTileKind = kind;
		this.mTileForm = _form;
		this.mBasePos = basePos;
		this.mTargetPos = targetPos;
		this.mEffectFlip = effectFlip;
		JALTAROImage image;
		image = SDGraphics.LoadImage(Res.IMAGE.INGAME);
		this.mSprite = Util.CreateSprite("Box", base.gameObject, image);
		// Event mode with PRESENTBOX2 uses the event box image, and the three grown-up kinds
		// listed use fixed sprite indices. All other tiles look up the tile table by kind and
		// form. A non-negative overrideImageIndex replaces any of these.
		if (this.mGame.mEventMode && kind == Def.TILE_KIND.PRESENTBOX2)
		{
			text = this.mGame.mEventBoxImageName;
		}
		else if (kind == Def.TILE_KIND.GROWN_UP_RED3)
		{
			text = string.Empty + 394;
		}
		else if (kind == Def.TILE_KIND.GROWN_UP_BLUE3)
		{
			text = string.Empty + 398;
		}
		else if (kind == Def.TILE_KIND.GROWN_UP_YELLOW3)
		{
			text = string.Empty + 402;
		}
		else if (kind == Def.TILE_KIND.GROWN_UP_ORANGE3)
		{
			text = string.Empty + 406;
		}
		else
		{
			text = this.mGame.mTileData[(int)this.mTileKind].imageNames[(int)this.mTileForm];
		}
		if (overrideImageIndex >= 0)
		{
			text = string.Empty + overrideImageIndex;
		}
		Util.SetSpriteInfo(this.mSprite, text, 48, Vector3.zero, new Vector3(Def.TILE_SCALE, Def.TILE_SCALE, 1f), false, UIWidget.Pivot.Center);
		base.gameObject.transform.localPosition = new Vector3(this.mBasePos.x, this.mBasePos.y, -2f);
		return;
	}

	public void SetScale(Vector2 scale)
	{
		// ENTER and GUMMY add their wobble to this base, and MOVE derives its end size from
		// mBaseScale.x.
		this.mBaseScale = scale;
		this.mSprite.gameObject.transform.localScale = new Vector3(scale.x, scale.y, 1f);
		return;
	}

	public void SetRotate(Quaternion rot)
	{
		this.mSprite.gameObject.transform.localRotation = rot;
		return;
	}

	public void SetFinishedCallback(OnCollectFinished callBack)
	{
		this.mCollectFinishedCallback = callBack;
		return;
	}
}
