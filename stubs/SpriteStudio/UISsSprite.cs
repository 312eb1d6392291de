// Stand-in for SpriteStudio's NGUI bridge (UISsSprite, UISsSpriteP): the animation player as an NGUI widget; it counts frames, reports the end and user data, and draws nothing.
using System;
using UnityEngine;

public class UISsSprite : UIWidget
{
	public delegate void AnimationCallback(UISsSprite sprite);

	readonly SsPlayer<UISsPart> mP = new SsPlayer<UISsPart>();
	Mesh mMesh;
	Material[] mMaterials = { };
	public AnimationCallback AnimationFinished;
	public bool PlayAtStart = true, DestroyAtEnd, UpdateCollider = true, hFlip, ZBufferWriteEnable, ZTestModeEffect;
	public float ZTestMode;
	public int effectModeFlag;

	public SsAnimation Animation
	{
		get { return mP.mAnim; }
		set { mP.Set(value, transform); mMaterials = new Material[mP.mParts.Length]; }
	}
	public SsAnimation _animation { get { return mP.mAnim; } }
	public int PlayCount { get { return mP.mPlayCount; } set { mP.mPlayCount = value; } }
	public float Speed { get { return mP.mSpeed; } set { mP.mSpeed = value; } }
	public float AnimFrame { get { return mP.mFrame; } set { mP.SetFrame(value); } }
	public float _animeFrame { get { return mP.mFrame; } }
	public float _prevFrame { get { return mP.mPrev; } }
	public int _playFrameLength { get { return mP.mStepLen; } }
	public Color[] _colors { get { return mP.mColors; } }
	public Material[] _materials { get { return mMaterials; } }
	public Mesh _mesh { get { return mMesh ?? (mMesh = new Mesh()); } }
	public Vector3 Position { get { return transform.localPosition; } set { transform.localPosition = value; } }
	public Vector3 Scale { get { return transform.localScale; } set { transform.localScale = value; } }
	public Vector3 Rotation { get { return transform.localEulerAngles; } set { transform.localEulerAngles = value; } }

	protected virtual void Awake() { }
	void Start() { if (PlayAtStart) Play(); }

	void Update()
	{
		if (!mP.Step(Time.deltaTime)) return;
		Finished();
		if (DestroyAtEnd) Destroy(gameObject);
	}

	protected virtual void Finished() { if (AnimationFinished != null) AnimationFinished(this); }

	public void Play() { mP.Play(); }
	public void Pause() { mP.mPlaying = false; }
	public bool IsPlaying() { return mP.mPlaying && mP.mAnim != null; }
	public bool IsAnimationFinished() { return mP.mFinished; }
	public void SetPlayDirection(SsAnimePlayDirection dir, bool keepFrame) { mP.Direction(dir, keepFrame); }
	public void UpdateAlways() { }
	public int _StepFrameFromPrev(int frame) { return mP.StepFrom(frame); }
	public UISsPart GetPart(string name) { return mP.Part(name); }
	public UISsPart[] GetParts() { return mP.mParts; }
}

// The same player whose end callback names this type.
public class UISsSpriteP : UISsSprite
{
	public new delegate void AnimationCallback(UISsSpriteP sprite);
	public new AnimationCallback AnimationFinished;
	protected override void Finished() { if (AnimationFinished != null) AnimationFinished(this); }
}
