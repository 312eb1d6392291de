// Stand-in for SpriteStudio (Ss* animation player): playback shared by SsSprite and the NGUI sprites, and the parts. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SsPartBase<P> where P : SsPartBase<P>
{
	public SsPartRes _res;
	public Vector3 _pos;
	internal Transform mOwner;
	internal Color mColor = Color.white;
	internal float mAlpha = 1f;
	public event Action<P, SsAttrValueInterface> OnUserDataKey;

	public void SetColor(Color c) { mColor = c; }
	public void ForceAlpha(float a) { mAlpha = a; }

	// Moves the part to the frame; on a step, the user data keys of that frame are reported.
	internal void Frame(int frame, bool step)
	{
		_pos = new Vector3(_res.PosX(frame), -_res.PosY(frame), 0f);
		if (step && OnUserDataKey != null)
			foreach (SsUserDataKeyFrame k in _res.UserKeys.ToArray()) if (k.Time == frame) OnUserDataKey((P)this, k.Value);
	}
}

public class SsPart : SsPartBase<SsPart> { }

public class UISsPart : SsPartBase<UISsPart>
{
	public void RevertChangedMaterial() { }

	// A child object placed on the part, to carry what the game attaches there.
	public Transform CreateTransform(int layer)
	{
		GameObject go = new GameObject(_res.Name);
		go.layer = layer;
		go.transform.parent = mOwner;
		go.transform.localPosition = _pos;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go.transform;
	}
}

// Frame counter of one sprite: plays frames 0..EndFrame at the animation's FPS times Speed, loops PlayCount times (0 = forever).
// No animation plays as a blank one-frame animation.
public class SsPlayer<P> where P : SsPartBase<P>, new()
{
	public SsAnimation mAnim;
	public P[] mParts = { };
	public Color[] mColors = { };
	public float mFrame, mPrev, mSpeed = 1f;
	public int mPlayCount, mLoops, mStepLen;
	public bool mPlaying, mFinished, mReverse, mFresh;

	public int End { get { return mAnim == null ? 0 : Math.Max(0, mAnim.EndFrame); } }
	public SsPartRes[] Res { get { return mAnim != null && mAnim.PartList != null ? mAnim.PartList : new SsPartRes[0]; } }

	public void Set(SsAnimation a, Transform owner)
	{
		mAnim = a;
		SsPartRes[] res = Res;
		mParts = new P[res.Length];
		for (int i = 0; i < res.Length; i++) mParts[i] = new P { _res = res[i], mOwner = owner };
		mColors = new Color[res.Length * 4];
		for (int i = 0; i < mColors.Length; i++) mColors[i] = Color.white;
		Reset();
	}

	public void Reset()
	{
		mFrame = mPrev = mReverse ? End : 0;
		mLoops = mStepLen = 0;
		mFinished = false;
		mFresh = true;
		Apply();
	}

	public void Play() { if (mFinished) Reset(); mPlaying = true; }

	public void SetFrame(float f) { mFrame = mPrev = Mathf.Clamp(f, 0f, End); Apply(); }

	public void Direction(SsAnimePlayDirection dir, bool keepFrame)
	{
		mReverse = dir == SsAnimePlayDirection.Reverse || dir == SsAnimePlayDirection.ReverseRoundTrip;
		mFinished = false;
		mLoops = 0;
		if (!keepFrame) SetFrame(mReverse ? End : 0);
	}

	public int StepFrom(int frame)
	{
		int n = frame + (mReverse ? -1 : 1);
		return n > End ? 0 : n < 0 ? End : n;
	}

	public P Part(string name)
	{
		foreach (P p in mParts) if (p._res.Name == name) return p;
		return null;
	}

	void Apply() { foreach (P p in mParts) p.Frame((int)mFrame, false); }

	void Enter(int frame) { foreach (P p in mParts) p.Frame(frame, true); }

	// Advances by dt seconds; true when the last loop ended now.
	public bool Step(float dt)
	{
		mPrev = mFrame;
		mStepLen = 0;
		if (!mPlaying || mFinished) return false;
		if (mFresh) { mFresh = false; Enter((int)mFrame); }
		float d = dt * (mAnim != null && mAnim.FPS > 0 ? mAnim.FPS : 30) * mSpeed;
		float f = mFrame + (mReverse ? -d : d);
		int cur = (int)Math.Floor(mFrame), steps = Math.Abs((int)Math.Floor(f) - cur);
		for (int i = 0; i < steps; i++) {
			int n = cur + (mReverse ? -1 : 1);
			if (n > End || n < 0) {
				mLoops++;
				if (mPlayCount > 0 && mLoops >= mPlayCount) { mFinished = true; mPlaying = false; break; }
				n = mReverse ? End : 0;
			}
			cur = n;
			mStepLen++;
			Enter(cur);
		}
		mFrame = mFinished ? cur : cur + (f - (float)Math.Floor(f));
		Apply();
		return mFinished;
	}

	// World-space boxes of the shown parts (root and ignored parts left out).
	public List<Bounds> Boxes(Transform t, HashSet<string> ignore)
	{
		List<Bounds> r = new List<Bounds>();
		foreach (P p in mParts) {
			if (p._res.IsRoot || p._res.OrgVertices == null || (ignore != null && ignore.Contains(p._res.Name))) continue;
			Bounds b = new Bounds(t.TransformPoint(p._pos + p._res.OrgVertices[0]), Vector3.zero);
			foreach (Vector3 v in p._res.OrgVertices) b.Encapsulate(t.TransformPoint(p._pos + v));
			r.Add(b);
		}
		return r;
	}

	public bool Contains(Transform t, HashSet<string> ignore, Vector3 pos)
	{
		foreach (Bounds b in Boxes(t, ignore))
			if (pos.x >= b.min.x && pos.x <= b.max.x && pos.y >= b.min.y && pos.y <= b.max.y) return true;
		return false;
	}
}
