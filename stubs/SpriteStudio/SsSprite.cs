// Stand-in for SpriteStudio (Ss* animation player): SsSprite, the animation component; it counts frames, reports the end and user data, and draws nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class SsSprite : MonoBehaviour
{
	public delegate void AnimationCallback(SsSprite sprite);

	readonly SsPlayer<SsPart> mP = new SsPlayer<SsPart>();
	Mesh mMesh;
	public AnimationCallback AnimationFinished;
	public bool PlayAtStart = true, DestroyAtEnd, UpdateCollider = true, DoUpdateBoundingBox2, hFlip, _colorChanged;
	public HashSet<string> HitIgnoreParts;

	// Its renderer takes the animation's material: a blank one, as nothing is drawn.
	public SsAnimation Animation
	{
		get { return mP.mAnim; }
		set
		{
			mP.Set(value, transform);
			MeshRenderer r = GetComponent<MeshRenderer>();
			if (value != null && r != null && r.sharedMaterial == null) r.sharedMaterial = new Material((Shader)null);
		}
	}
	public SsAnimation _animation { get { return mP.mAnim; } }
	public SsPartRes[] PartResList { get { return mP.Res; } }
	public int PlayCount { get { return mP.mPlayCount; } set { mP.mPlayCount = value; } }
	public float AnimFrame { get { return mP.mFrame; } set { mP.SetFrame(value); } }
	public float _animeFrame { get { return mP.mFrame; } }
	public float _prevFrame { get { return mP.mPrev; } }
	public int _playFrameLength { get { return mP.mStepLen; } }
	public Color[] _colors { get { return mP.mColors; } }
	public Mesh _mesh { get { return mMesh ?? (mMesh = new Mesh()); } }
	public Transform _transform { get { return transform; } }
	public Vector3 Position { get { return transform.localPosition; } set { transform.localPosition = value; } }
	public Vector3 Scale { get { return transform.localScale; } set { transform.localScale = value; } }
	public Vector3 Rotation { get { return transform.localEulerAngles; } set { transform.localEulerAngles = value; } }

	public Bounds bounds
	{
		get
		{
			List<Bounds> a = mP.Boxes(transform, null);
			Bounds b = a.Count > 0 ? a[0] : new Bounds(transform.position, Vector3.zero);
			foreach (Bounds x in a) b.Encapsulate(x);
			return b;
		}
	}

	void Start() { if (PlayAtStart) Play(); }

	void Update()
	{
		if (!mP.Step(Time.deltaTime)) return;
		if (AnimationFinished != null) AnimationFinished(this);
		if (DestroyAtEnd) Destroy(gameObject);
	}

	public void Play() { mP.Play(); }
	public void Pause() { mP.mPlaying = false; }
	public bool IsPlaying() { return mP.mPlaying && mP.mAnim != null; }
	public bool IsAnimationFinished() { return mP.mFinished; }
	public void ResetAnimationStatus() { mP.Reset(); }
	public void UpdateAlways() { }
	public int _StepFrameFromPrev(int frame) { return mP.StepFrom(frame); }
	public SsPart GetPart(string name) { return mP.Part(name); }
	public SsPart GetPart(int index) { return mP.mParts[index]; }
	public SsPart[] GetParts() { return mP.mParts; }
	public bool ContainsPoint(Vector3 worldPos, bool ignoreZ) { Bounds b = bounds; return b.size != Vector3.zero && worldPos.x >= b.min.x && worldPos.x <= b.max.x && worldPos.y >= b.min.y && worldPos.y <= b.max.y; }
	public bool ContainsPoint2(Vector3 worldPos, bool ignoreZ) { return mP.Contains(transform, HitIgnoreParts, worldPos); }
	public void DoBecameVisible() { }
	public void DoBecameInvisible() { }
}
