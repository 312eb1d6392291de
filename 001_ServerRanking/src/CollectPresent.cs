/*
 * A flying tile-collection effect: after Init places it, the sprite circles its start point for
 * two seconds, then sweeps along a sine-eased arc to the target while a particle trail follows it.
 * On arrival it fires the finished callback once with the tile kind. Present-box kinds then bob in
 * place at the target, and every other kind hides its sprite and destroys itself once the trail
 * particle has been torn down. Update drives everything through the STATE machine, and Init must
 * run before the first Update because later states read the sprite and positions it sets.
 */
using System;
using UnityEngine;

public class CollectPresent : MonoBehaviour
{
	public enum MOVEKIND
	{
		NORMAL
	}

	public enum STATE
	{
		ENTER,
		MOVE,
		STOP,
		STAY,
		KILL
	}

	public delegate void OnCollectFinished(Def.TILE_KIND kind);

	public MOVEKIND movekind;

	private UISprite mSprite;

	private Def.TILE_KIND mTileKind;

	private Def.TILE_FORM mTileForm;

	private Vector3 mBasePos;

	private Vector3 mTargetPos;

	private bool mEffectFlip;

	/// <summary>
	/// Every instance starts in ENTER; the sequence is ENTER, MOVE, then either STOP and STAY, or
	/// KILL.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.ENTER);

	private float mAngle;

	private float mDistanceCount;

	private float mTimer;

	/// <summary>
	/// Counts down the two seconds after arrival before the trail particle is destroyed; zero means
	/// no countdown is running.
	/// </summary>
	private float mParticleKillTimer;

	private ParticleSystem mParticle;

	private ParticleSystem mParticleBurst;

	private GameMain mGame;

	public PuzzleManager mPuzzleManager;

	private OnCollectFinished mCollectFinishedCallback;

	/// <summary>
	/// Nullable so that the collect sound plays only when a move sound has been assigned.
	/// </summary>
	private Res.SOUND_INDEX? mMoveSE;

	private void Awake()
	{
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
	}

	private void Start()
	{
		// This is the length of the ENTER phase in seconds.
		mTimer = 2f;
		mParticle = SDGraphics.GetParticle("Particles/HappinessParticle").GetComponent<ParticleSystem>();
		mParticle.gameObject.transform.parent = base.transform;
		mParticle.gameObject.layer = base.gameObject.layer;
		mParticle.gameObject.transform.localScale = Vector3.one;
		mParticle.transform.localPosition = Vector3.zero;
		mParticle.Play();
		mAngle = 0f;
	}

	private void Update()
	{
		switch (mState.GetStatus())
		{
		case STATE.ENTER:
		{
			// Orbits at 480 degrees per second on a radius of 20 around mBasePos, so the
			// two-second ENTER makes about 2.7 turns.
			mAngle -= Time.deltaTime * 480f;
			float num3 = 20f;
			float num4 = Mathf.Cos(mAngle * ((float)Math.PI / 180f)) * num3;
			float num5 = Mathf.Sin(mAngle * ((float)Math.PI / 180f)) * num3;
			base.gameObject.transform.localPosition = new Vector3(mBasePos.x + num4, mBasePos.y + num5, -2f);
			mTimer -= Time.deltaTime;
			if (!(mTimer <= 0f))
			{
				break;
			}
			mState.Change(STATE.MOVE);
			mDistanceCount = 0f;
			if (mMoveSE.HasValue)
			{
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_GUMMY_COLLECT, 2);
			}
			break;
		}
		case STATE.MOVE:
		{
			Vector3 vector = mTargetPos - mBasePos;
			// Advances 90 degrees per second, so the 0 to 90 sweep takes one second.
			mDistanceCount += Time.deltaTime * 360f / 4f;
			float num = Mathf.Sin(mDistanceCount * ((float)Math.PI / 180f));
			float num2 = vector.x * num;
			float num5 = vector.y * num;
			if (mEffectFlip)
			{
				// The sideways swing uses sin(2d), which is zero at both ends and peaks at d = 45,
				// giving a 200-unit bulge to one side. At d = 45 the object is also about 70.7% of
				// the way along the path.
				num2 += Mathf.Sin(mDistanceCount * 2f * ((float)Math.PI / 180f)) * 50f * 4f;
			}
			else
			{
				num2 -= Mathf.Sin(mDistanceCount * 2f * ((float)Math.PI / 180f)) * 50f * 4f;
			}
			// A frame can overshoot 90, so this snaps to the target by moving the base there and
			// zeroing both offsets.
			if (mDistanceCount >= 90f)
			{
				mBasePos = mTargetPos;
				mTimer = 0.2f;
				mParticleKillTimer = 2f;
				mParticle.Stop();
				num2 = 0f;
				num5 = 0f;
				// Only the three present-box kinds stay visible after arrival.
				if (mTileKind == Def.TILE_KIND.PRESENTBOX0 || mTileKind == Def.TILE_KIND.PRESENTBOX1 || mTileKind == Def.TILE_KIND.PRESENTBOX2)
				{
					mState.Change(STATE.STOP);
				}
				else
				{
					// Hides the sprite at once, but the object lives on in KILL until the particle
					// timer clears mParticle.
					mSprite.enabled = false;
					mState.Change(STATE.KILL);
				}
				if (mCollectFinishedCallback != null)
				{
					mCollectFinishedCallback(mTileKind);
				}
			}
			base.gameObject.transform.localPosition = new Vector3(mBasePos.x + num2, mBasePos.y + num5, -2f);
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
			// Bobs ±10 units vertically at 240 degrees per second, one cycle every 1.5 seconds. No
			// state in this class leaves STAY.
			mAngle -= Time.deltaTime * 240f;
			float num5 = Mathf.Sin(mAngle * ((float)Math.PI / 180f)) * 10f;
			base.gameObject.transform.localPosition = new Vector3(mBasePos.x, mBasePos.y + num5, -2f);
			break;
		}
		case STATE.KILL:
			// mParticle becomes null only when the kill timer below destroys it, about two seconds
			// after arrival.
			if (mParticle == null)
			{
				UnityEngine.Object.Destroy(base.gameObject);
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

	public void Init(Vector3 basePos, Vector3 targetPos, Def.TILE_KIND kind, Def.TILE_FORM _form, bool effectFlip, int overrideImageIndex = -1)
	{
		mTileKind = kind;
		mTileForm = _form;
		mBasePos = basePos;
		mTargetPos = targetPos;
		mEffectFlip = effectFlip;
		JALTAROImage image = SDGraphics.LoadImage(Res.IMAGE.INGAME);
		mSprite = Util.CreateSprite("Box", base.gameObject, image);
		string imageName;
		// In either event mode, the third present box takes its image from the game's event box
		// name instead of the tile table.
		if (mGame.mEventMode && kind == Def.TILE_KIND.PRESENTBOX2)
		{
			imageName = mGame.mEventBoxImageName;
		}
		else if (mGame.mTrialEventMode && kind == Def.TILE_KIND.PRESENTBOX2)
		{
			imageName = mGame.mEventBoxImageName;
		}
		else if (kind == Def.TILE_KIND.GROWN_UP_RED3)
		{
			imageName = string.Empty + 394;
		}
		else if (kind == Def.TILE_KIND.GROWN_UP_BLUE3)
		{
			imageName = string.Empty + 398;
		}
		else if (kind == Def.TILE_KIND.GROWN_UP_YELLOW3)
		{
			imageName = string.Empty + 402;
		}
		else if (kind == Def.TILE_KIND.GROWN_UP_ORANGE3)
		{
			imageName = string.Empty + 406;
		}
		else if (kind == Def.TILE_KIND.COLLECTCOOCKIE1)
		{
			imageName = string.Empty + 663;
		}
		else if (kind == Def.TILE_KIND.BUTTERFLYFLOWER)
		{
			imageName = string.Empty + 683;
		}
		else
		{
			// All remaining kinds look up the image by tile kind and then by form.
			imageName = mGame.mTileData[(int)mTileKind].imageNames[(int)mTileForm];
		}
		// A non-negative override replaces whichever image name was chosen above.
		if (overrideImageIndex >= 0)
		{
			imageName = string.Empty + overrideImageIndex;
		}

		Util.SetSpriteInfo(mSprite, imageName, 47, Vector3.zero, new Vector3(Def.TILE_SCALE, Def.TILE_SCALE, 1f), false, UIWidget.Pivot.Center);
		base.gameObject.transform.localPosition = new Vector3(mBasePos.x, mBasePos.y, -2f);
	}

	public void SetScale(Vector2 scale)
	{
		mSprite.gameObject.transform.localScale = new Vector3(scale.x, scale.y, 1f);
	}

	public void SetRotate(Quaternion rot)
	{
		mSprite.gameObject.transform.localRotation = rot;
	}

	public void SetFinishedCallback(OnCollectFinished callBack)
	{
		mCollectFinishedCallback = callBack;
	}

	public void SetMoveSE(Res.SOUND_INDEX se)
	{
		mMoveSE = se;
	}
}
