/*
 * Flies a tile sprite with a move-count badge from a start point to a target along a one-second
 * eased arc. A particle trail follows it; the trail is not parented to the object, so its position
 * is copied over while the object moves. Init must run after Awake, because it reads the game
 * singleton, and before the first Update, because it creates the sprite and badge that MOVE hides
 * on arrival. Start spawns the trail and a one-shot burst. On arrival the sprites are hidden, the
 * finished callback fires, and the object waits in KILL until the trail has had two seconds to
 * fade, then destroys itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CollectAddMove : MonoBehaviour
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

	private BadgeAnimation mCountAnim;

	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MOVE);

	/// <summary>
	/// Indexed by a single decimal digit in Init; its entries become text values in the badge
	/// animation's substitution map.
	/// </summary>
	private int[] numAddMoveStringTbl = new int[10] { 547, 548, 549, 550, 551, 552, 553, 554, 555, 556 };

	private void Awake()
	{
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
	}

	private void Start()
	{
		// Halved to 0.625 s here; the arrival branch of MOVE resets it to 0.2 s before STOP would
		// read it.
		mTimer = 1.25f;
		mTimer /= 2f;
		// The trail is created unparented, so it does not follow this object by itself;
		// SyncParticle copies the position across.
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

	/// <summary>
	/// Both particle objects live outside this object's hierarchy, so they are released here; the
	/// burst effect is not released anywhere else.
	/// </summary>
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
			// Progress runs at 90 units per second, so MOVE reaches 90 and ends after one second
			// whatever the distance.
			mDistanceCount += Time.deltaTime * 90f;
			// The sine of progress in degrees eases out: 0 at the start, about 0.71 after half a
			// second, 1 at arrival.
			float num = Mathf.Sin(mDistanceCount * ((float)Math.PI / 180f));
			float num2 = vector.x * num;
			float num3 = vector.y * num;
			// The sideways bulge is sin(2·progress)·200, which is 0 at both ends and peaks at 200
			// units at progress 45; the flag picks which side of the straight line it bows to.
			if (mEffectFlip)
			{
				num2 += Mathf.Sin(mDistanceCount * 2f * ((float)Math.PI / 180f)) * 200f;
			}
			else
			{
				num2 -= Mathf.Sin(mDistanceCount * 2f * ((float)Math.PI / 180f)) * 200f;
			}
			// Offsets are zeroed and the base moved to the target, so the last frame lands exactly
			// on the target instead of at the slightly overshot eased value.
			if (mDistanceCount >= 90f)
			{
				mBasePos = mTargetPos;
				mTimer = 0.2f;
				mParticleKillTimer = 2f;
				mParticle.Stop();
				num2 = 0f;
				num3 = 0f;
				// The object stays alive while the trail fades, so both the tile sprite and the
				// badge are hidden now.
				mSprite.enabled = false;
				mCountAnim._sprite.enabled = false;
				mState.Change(STATE.KILL);
				// Runs on the arrival frame, after the state has already been set to KILL.
				if (mCollectFinishedCallback != null)
				{
					mCollectFinishedCallback();
				}
			}
			base.gameObject.transform.localPosition = new Vector3(mBasePos.x + num2, mBasePos.y + num3, -2f);
			SyncParticle();
			break;
		}
		// MOVE here only leads to KILL; STOP counts mTimer down and then starts the STAY bob.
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
			// The angle falls 240 degrees per second, giving a 10-unit up-and-down bob with a
			// 1.5-second period.
			mAngle -= Time.deltaTime * 240f;
			float num3 = Mathf.Sin(mAngle * ((float)Math.PI / 180f)) * 10f;
			base.gameObject.transform.localPosition = new Vector3(mBasePos.x, mBasePos.y + num3, -2f);
			SyncParticle();
			break;
		}
		case STATE.KILL:
			// The object outlives the trail: it is destroyed on the first frame after the kill
			// timer below has cleared mParticle.
			if (mParticle == null)
			{
				SDGraphics.SafeDestroy(base.gameObject);
				return;
			}
			break;
		}
		mState.Update();
		// The kill timer only counts once arrival has set it to 2 s; when it expires the trail is
		// destroyed, which lets KILL finish on the next frame.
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
	/// Expects count in 0..99. For example, count 23 puts the entry for 3 into change_002 and the
	/// entry for 2 into change_003, with change_004 set to "546"; a count below 10 uses change_000
	/// and change_001 instead. Counts of 100 or more leave every key at "0".
	/// </summary>
	public void Init(Vector3 basePos, Vector3 targetPos, Def.TILE_KIND kind, Def.TILE_FORM _form, bool effectFlip, int count)
	{
		mTileKind = kind;
		mTileForm = _form;
		mBasePos = basePos;
		mTargetPos = targetPos;
		mEffectFlip = effectFlip;
		JALTAROImage image = SDGraphics.LoadImage(Res.IMAGE.INGAME);
		mSprite = Util.CreateSprite("Box", base.gameObject, image);
		string name = mGame.mTileData[(int)mTileKind].imageNames[(int)mTileForm];
		Util.SetSpriteInfo(mSprite, name, 48, Vector3.zero, new Vector3(Def.TILE_SCALE, Def.TILE_SCALE, 1f));
		SsAnimation anime = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.EFFECT_ADDMOVE_COUNT);
		Dictionary<string, string> value = new Dictionary<string, string>
		{
			{ "change_000", "0" },
			{ "change_001", "0" },
			{ "change_002", "0" },
			{ "change_003", "0" },
			{ "change_004", "0" }
		};
		int num = count;
		if (num < 10)
		{
			value["change_000"] = string.Empty + numAddMoveStringTbl[num];
			value["change_001"] = "546";
		}
		else if (num < 100)
		{
			value["change_002"] = string.Empty + numAddMoveStringTbl[num % 10];
			value["change_003"] = string.Empty + numAddMoveStringTbl[num / 10];
			value["change_004"] = "546";
		}
		// The badge is a child of the tile sprite, so it moves with it; depth 49 is one more than
		// the 48 passed for the tile sprite.
		mCountAnim = Util.CreateGameObject("Count", mSprite.gameObject).AddComponent<BadgeAnimation>();
		mCountAnim.transform.localPosition = Vector3.zero;
		mCountAnim._sprite.depth = 49;
		mCountAnim.ChangeAnime(anime, image, value);
		base.gameObject.transform.localPosition = new Vector3(mBasePos.x, mBasePos.y, -2f);
	}

	/// <summary>
	/// Copies world x and y but takes z from the local position, keeping the trail at the same -2
	/// depth used for this object.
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
	/// Creates the burst only when the trail exists and no burst has been made yet, so repeated
	/// calls spawn at most one. It plays once, after a 0.025 s delay, at this object's current
	/// position.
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
			main = mParticleBurst.main;
			main.loop = false;
			mParticleBurst.Play();
		}
	}

	public void SetFinishedCallback(Action callBack)
	{
		mCollectFinishedCallback = callBack;
	}
}
