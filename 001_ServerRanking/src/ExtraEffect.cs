/*
 * Drives a corner-anchored tween effect that follows the puzzle combo events. SetAnchors stores
 * the corner anchors and precomputes each corner's start, entry, exit and rotation, and Init must
 * supply the managers before Start subscribes to the combo start and finish callbacks.
 * OnDiveFinish spawns a temporary object at the bottom-left anchor and bounces it in.
 * HandleComboEffectFinish slides that object back out, and OnTweenFinished returns the companion
 * to STAY and destroys the object.
 */
using UnityEngine;

public class ExtraEffect : MonoBehaviour
{
	enum CORNER
	{
		TL = 0,
		TR,
		BR,
		BL,
	}

	PuzzleManager mPuzzleManager = null;
	HudManager mHudManager = null;

	/// <summary>
	/// Indexed by CORNER; the top and bottom anchors passed to SetAnchors are not stored here.
	/// </summary>
	GameObject[] mAnchors = null;

	class TWEEN
	{
		public Vector3 BeginPos;
		public Vector3 EndPos;
		public Vector3 EndPos2;
		public Quaternion Rotation;
	}

	TWEEN[] mTweens = null;
	/// <summary>
	/// Holds the live tween object for each corner slot, or null when that slot is empty.
	/// </summary>
	GameObject[] mTweenObjects = null;

	public void SetAnchors(GameObject t, GameObject b, GameObject tl, GameObject tr, GameObject bl, GameObject br)
	{
		// The array size follows the CORNER count, four, so a new corner needs a new case below.
		int max = System.Enum.GetValues(typeof(CORNER)).Length;
		mAnchors = new GameObject[max];

		mAnchors[(int)CORNER.TL] = tl;
		mAnchors[(int)CORNER.TR] = tr;
		mAnchors[(int)CORNER.BR] = br;
		mAnchors[(int)CORNER.BL] = bl;

		CORNER[] corners = (CORNER[])System.Enum.GetValues(typeof(CORNER));
		mTweens = new TWEEN[corners.Length];
		mTweenObjects = new GameObject[corners.Length];
		for (int i = 0; i < corners.Length; i++)
		{
			CORNER corner = corners[i];

			float angle = 0.0f;
			float rangle = 0.0f;
			Vector3 pos = Vector3.zero;
			Vector3 cpos = Vector3.zero;

			switch (corner)
			{
				case CORNER.TL:
					cpos = new Vector3(40.0f, -300.0f, -5.0f);
					angle = 225.0f;
					rangle = 0.0f;
					break;

				case CORNER.TR:
					cpos = new Vector3(-40.0f, -300.0f, -5.0f);
					angle = -225.0f;
					rangle = 0.0f;
					break;

				case CORNER.BR:
					cpos = new Vector3(-40.0f, 100.0f, -5.0f);
					angle = 45.0f;
					rangle = 0.0f;
					break;

				case CORNER.BL:
					pos = new Vector3(0.0f, 0.0f, -5.0f);
					cpos = new Vector3(200.0f, 200.0f, -5.0f);
					angle = -45.0f;
					rangle = 25.0f;
					break;
			}

			TWEEN tw = new TWEEN();
			float Distance = 100.0f;
			// For BL, pos is (0,0,-5) and cpos is (200,200,-5), whose length is about 282.9, so
			// EndPos is about (70.7,70.7,-6.77), which is 100 units along cpos.
			Vector3 EndPos = Vector3.MoveTowards(pos, pos + cpos, Distance);
			tw.BeginPos = pos;
			tw.EndPos = EndPos;

			float Distance2 = 100.0f;
			// EndPos2 lies the same 100 units the other way, about (-70.7,-70.7,-3.23) for BL, and
			// the BL rotation is -45+25 = -20 degrees.
			Vector3 EndPos2 = Vector3.MoveTowards(pos, pos - cpos, Distance2);
			tw.EndPos2 = EndPos2;
			tw.Rotation = Quaternion.Euler(0.0f, 0.0f, angle + rangle);

			mTweens[i] = tw;
		}
	}
	
	public void Init(PuzzleManager _pm, HudManager _hm)
	{
		mPuzzleManager = _pm;
		mHudManager = _hm;
	}

	/// <summary>
	/// Init must already have run, because mPuzzleManager is dereferenced here.
	/// </summary>
	void Start()
	{
		mPuzzleManager.AddComboEffect(true, new PuzzleManager.OnEffect(HandleComboEffectStart));
		mPuzzleManager.AddComboEffect(false, new PuzzleManager.OnEffect(HandleComboEffectFinish));
	}
	void OnDestroy()
	{
		mPuzzleManager.RemoveComboEffect(true, new PuzzleManager.OnEffect(HandleComboEffectStart));
		mPuzzleManager.RemoveComboEffect(false, new PuzzleManager.OnEffect(HandleComboEffectFinish));
	}

	// Create Dummy Object for TweenMoveTo
	GameObject CreateTweenObject(GameObject parent, int depth)
	{
		GameObject go = Util.CreateGameObject("ExtraTween", parent);
		TweenCallbackOnFinish tcb = go.AddComponent<TweenCallbackOnFinish>();
		tcb.onTweenFinishCallback = new TweenCallbackOnFinish.OnFinish(OnTweenFinished);
		return go;
	}

	void HandleComboEffectStart( GameObject sender )
	{
	}

	void OnDiveFinish( Companion sender )
	{
		float TweenDuration = 1.0f;
		int type = 3;

		// Index 3 is CORNER.BL, the only corner with a nonzero start position and rangle.
		GameObject go = mTweenObjects[type];
		if (go != null)
		{
			// Any object still in the slot is destroyed first, so the slot holds at most one tween
			// object.
			mTweenObjects[type] = null;
			Destroy(go);
		}

		int depth = 50;
		GameObject anchor = mAnchors[type];
		TWEEN t = mTweens[type];
		go = CreateTweenObject(anchor, depth);
		go.transform.localPosition = t.BeginPos;
		go.transform.localRotation = t.Rotation;
		TweenUtil.MoveTo(go, t.EndPos, iTween.EaseType.easeOutBounce, iTween.LoopType.none, TweenDuration);
		mTweenObjects[type] = go;
	}

	void HandleComboEffectFinish(GameObject sender)
	{
		float TweenDuration = 0.3f;
		int type = 3;
		GameObject go = mTweenObjects[type];
		if (go != null)
		{
			// The slot is cleared before the exit tween starts, so a new dive can create a fresh
			// object while this one leaves.
			mTweenObjects[type] = null;
			TWEEN t = mTweens[type];
			TweenUtil.MoveTo(go, t.EndPos2, iTween.EaseType.linear, iTween.LoopType.none, TweenDuration, "OnTweenFinish");
		}
	}

	void OnTweenFinished( GameObject sender )
	{
		// After the exit, the companion goes back to STAY and the finished tween object is
		// destroyed.
		mHudManager.CompanionAction(Companion.COMPANION_ACTION.STAY, null);
		Destroy(sender);
	}
}
