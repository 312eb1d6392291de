/*
 * Runs one collected-item icon (stripe, bomb or rainbow) through a timed animation. The icon
 * appears at scale zero and tweens to a waiting position while growing, with a sparkle particle
 * attached. It then raises targetReadyFlag and waits until SetTarget supplies a puzzle tile. After
 * that it flies to the tile, shrinks away and destroys itself. iTween's completion callback clears
 * moveflag, and Update checks that flag before moving to the next stage.
 */
using UnityEngine;

public class MPGetItemObject : SimpleSprite
{
	public delegate void OnFinish(MPGetItemObject sender);

	public enum KIND
	{
		STRIPE,
		BOMB,
		RAINBOW,
	}

	/// <summary>
	/// Indexed by KIND in declaration order, so new kinds need a matching entry in the same
	/// position.
	/// </summary>
	static public int[] spridxtbl = new int[] {
		85,
		84,
		86,
	};


	public const float MOVE_TIME = 0.5f;

	/// <summary>
	/// Scale starts at zero so the first Update tween makes the icon grow in.
	/// </summary>
	static public MPGetItemObject Make(string _name, GameObject _parent, KIND _kind, UIWidget.Pivot _pv, MPTopScreen _MPTopScreen, Vector3 _position, Vector3 _waitposition)
	{
		GameObject gameObject = new GameObject(_name);
		gameObject.transform.parent = _parent.transform;
		gameObject.layer = _parent.layer;
		MPGetItemObject instance = gameObject.AddComponent<MPGetItemObject>();
		instance.mAtlas = SDGraphics.LoadImage(Res.IMAGE.HUD);
		instance.mKind = _kind;
		instance.Pivot = _pv;
		instance.mSpriteIndex = spridxtbl[(int)_kind];
		instance.Init();
		instance._pos = _position;
		instance._scl = new Vector3(0, 0, 1.0f);
		instance.waitpos = _waitposition;

		return instance;
	}
	public KIND mKind;
	private Vector3 waitpos = Vector3.zero;

	/// <summary>
	/// Stage values: 0, then 1&lt;&lt;12 waiting at the hold point, 1&lt;&lt;13 waiting for a
	/// target, 1&lt;&lt;14 flying, 1&lt;&lt;15 shrinking.
	/// </summary>
	int state = 0;
	private PuzzleTile mTarget;
	private bool moveflag;
	/// <summary>
	/// Set once the hold tween ends; the caller can then choose a target with SetTarget.
	/// </summary>
	public bool targetReadyFlag = false;
	private bool angleEffectFlag = true;
	private ParticleSystem mParticle = null;//キラキラ
	private ParticleSystem mParticleBurst;
	private float angle;

	public OnFinish onGoToFinish;
	public OnFinish onFlyToFinish;
	public OnFinish onDisapperFinish;

	/// <summary>
	/// Attaches a looping sparkle particle and fires a one-shot burst, both 5 units along z under
	/// this object.
	/// </summary>
	void Start()
	{
                mParticle = SDGraphics.GetParticle("Particles/HappinessParticle", null).GetComponent<ParticleSystem>();
		mParticle.gameObject.transform.parent = gameObject.transform;
		mParticle.gameObject.layer = gameObject.layer;
		mParticle.gameObject.transform.localScale = Vector3.one;
		mParticle.transform.localPosition = new Vector3(0.0f, 0.0f, 5.0f);

		mParticle.Play();
		BurstParticle();
	}

    public void Update()
    {
	switch (state) {
	case 0:
		iTween.Stop(gameObject);
		// The oncomplete message calls OnCompleteTween on this object, which is what lets later
		// stages advance.
		iTween.MoveTo(gameObject, iTween.Hash("islocal", true,
					"position",waitpos,
					"easeType",iTween.EaseType.easeOutBack,
					"loopType" , iTween.LoopType.none,
					"time" , 1.0f,
					"oncomplete","OnCompleteTween"));
		iTween.ScaleTo(gameObject, iTween.Hash("islocal",true, "scale",new Vector3(1.5f, 1.5f, 1.0f),
					"easeType",iTween.EaseType.easeOutBack,
					"loopType" , iTween.LoopType.none,
					"time" , 1.0f));
		moveflag = true;
		SDGraphics.SetEmissionRate(mParticle, 60.0f);
		state = 1 << 12;
		break;

	case (1 << 12):
		if (moveflag == false) {
			targetReadyFlag = true;
			state = 1 << 13;
			// Falls straight into the next stage in the same frame, so a target set beforehand is
			// used without waiting a frame.
			goto case (1 << 13);
		}
		break;

        case (1 << 13):
		// ゲットしたアイテムを呼んできたターゲットに飛んでいく
		if (mTarget != null) {
			Vector3 wp = mTarget.gameObject.transform.position;
			// Converts the tile's world position into the parent's local space because the tween
			// uses islocal.
			Vector3 lp = gameObject.transform.parent.InverseTransformPoint(wp);
			// Fixed z of -5 keeps the icon in a set depth plane while it flies.
			lp.z = -5.0f;

			iTween.Stop(gameObject);
			iTween.MoveTo(gameObject, iTween.Hash("islocal", true,
                                "position", lp,
                                "easeType", iTween.EaseType.easeOutSine,
				"loopType", iTween.LoopType.none,
				"time", MOVE_TIME,
				"delay", 0,
				"oncomplete", "OnCompleteTween"));
			moveflag = true;

			state = (1 << 14);
			goto case (1 << 14);
		}
		break;

        case (1 << 14):
		// Removes both particles before the shrink so no effects stay at the tile.
		if (moveflag == false) {
			if (mParticle != null) {
				SDGraphics.SafeDestroy(mParticle.gameObject);
				mParticle = null;
			}
			if (mParticleBurst != null) {
				SDGraphics.SafeDestroy(mParticleBurst.gameObject);
				mParticleBurst = null;
			}
			iTween.Stop(gameObject);
			iTween.ScaleTo(gameObject, iTween.Hash("islocal", true, "scale", new Vector3(0, 0, 1.0f),
				"easeType", iTween.EaseType.easeOutQuint,
				"loopType", iTween.LoopType.none,
				"time", MOVE_TIME,
				"oncomplete", "OnCompleteTween"));
			moveflag = true;

			state = (1 << 15);
			goto case (1 << 15);
		}
		break;

        case (1 << 15):
		// Destroys itself only after the shrink tween completes; OnDestroy then finds the particle
		// references already cleared.
		if (moveflag == false) {
			SDGraphics.SafeDestroy (gameObject);
		}
		break;
	}
    }

	void OnDestroy()
	{
		if (mParticle != null) {
			SDGraphics.SafeDestroy (mParticle.gameObject);
			mParticle = null;
		}
		if (mParticleBurst != null) {
			SDGraphics.SafeDestroy (mParticleBurst.gameObject);
			mParticleBurst = null;
		}
	}

	/// <summary>
	/// Target of every tween's oncomplete message; clearing the flag marks the current tween as
	/// finished.
	/// </summary>
	private void OnCompleteTween()
	{
		moveflag = false;
	}

	public void SetTarget(PuzzleTile _tile)
	{
		mTarget = _tile;
	}

	private void MovingParticle() { 
		// 動いている間だけパーティクルの位置調整
		if (angleEffectFlag) {
			if (mParticle != null) {
				float a = angle;
				float sina = Mathf.Sin(a);
				float cosa = Mathf.Cos(a);
				float s = 30.0f;
				float x = cosa * s;
				float y = sina * s;
				mParticle.transform.localPosition = new Vector3(x, y, 5.0f);
				angle += 0.3f;
				if (angle > Mathf.PI * 2.0f) {
					angle -= Mathf.PI * 2.0f;
				}
			}
		}
	}

	private void BurstParticle(){
		// 消えるとき専用のパーティクル
		if (mParticle != null) {
			// Creates the burst only once and only while the sparkle exists; it plays one time
			// with a 0.025 s delay.
			if (mParticleBurst == null) {
				mParticleBurst =  SDGraphics.GetParticle("Particles/JewelCrushParticle", null).GetComponent<ParticleSystem>();
				mParticleBurst.gameObject.transform.parent = gameObject.transform;
				mParticleBurst.gameObject.layer = gameObject.layer;
				mParticleBurst.gameObject.transform.localScale = Vector3.one;
				mParticleBurst.transform.position = mParticle.transform.position;
				mParticleBurst.transform.localPosition = new Vector3(0.0f, 0.0f, 5.0f);
				ParticleSystem.MainModule main = mParticleBurst.main;
				main.startDelay = 0.025f;
				main = mParticleBurst.main;
				main.loop = false;
				mParticleBurst.Play();
			}
		}

	}

}
