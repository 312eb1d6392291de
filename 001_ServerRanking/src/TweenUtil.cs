/*
 * The overloads only fill in defaults for delay, completion message and target. Each one ends in a
 * single iTween.MoveTo or iTween.ScaleTo call, with the argument table built by Make. MoveBy
 * becomes a MoveTo to a fixed end point. Only one MoveBy overload sends the completion message to
 * another object.
 */
using System.Collections;
using UnityEngine;

// Short forms of the iTween calls the game makes: local position/scale tweens with an optional delay and completion message.
public static class TweenUtil
{
	/// <summary>
	/// islocal makes position and scale read in the parent's local space. oncomplete is added only
	/// when a name is given, and oncompletetarget only with both a name and a target; without one,
	/// iTween sends the message to the tweened object.
	/// </summary>
	static Hashtable Make(string key, Vector3 v, iTween.EaseType ease, iTween.LoopType loop, float time, float delay, GameObject target, string oncomplete)
	{
		Hashtable h = iTween.Hash(key, v, "islocal", true, "easetype", ease, "looptype", loop, "time", time, "delay", delay);
		if (!string.IsNullOrEmpty(oncomplete))
		{
			h["oncomplete"] = oncomplete;
			if (target != null)
			{
				h["oncompletetarget"] = target;
			}
		}
		return h;
	}

	public static void MoveTo(GameObject go, Vector3 pos)
	{
		// Default tween: 0.3 seconds, easeInOutQuad, played once.
		MoveTo(go, pos, iTween.EaseType.easeInOutQuad, iTween.LoopType.none, 0.3f);
	}

	public static void MoveTo(GameObject go, Vector3 pos, iTween.EaseType ease, iTween.LoopType loop, float time)
	{
		MoveTo(go, pos, ease, loop, time, 0f, null);
	}

	public static void MoveTo(GameObject go, Vector3 pos, iTween.EaseType ease, iTween.LoopType loop, float time, string oncomplete)
	{
		MoveTo(go, pos, ease, loop, time, 0f, oncomplete);
	}

	public static void MoveTo(GameObject go, Vector3 pos, iTween.EaseType ease, iTween.LoopType loop, float time, float delay, string oncomplete)
	{
		iTween.MoveTo(go, Make("position", pos, ease, loop, time, delay, null, oncomplete));
	}

	public static void MoveBy(GameObject go, Vector3 amount, iTween.EaseType ease, iTween.LoopType loop, float time)
	{
		MoveBy(go, amount, ease, loop, time, 0f, null, null);
	}

	public static void MoveBy(GameObject go, Vector3 amount, iTween.EaseType ease, iTween.LoopType loop, float time, float delay)
	{
		MoveBy(go, amount, ease, loop, time, delay, null, null);
	}

	public static void MoveBy(GameObject go, Vector3 amount, iTween.EaseType ease, iTween.LoopType loop, float time, string oncomplete)
	{
		MoveBy(go, amount, ease, loop, time, 0f, null, oncomplete);
	}

	public static void MoveBy(GameObject go, Vector3 amount, iTween.EaseType ease, iTween.LoopType loop, float time, float delay, string oncomplete)
	{
		MoveBy(go, amount, ease, loop, time, delay, null, oncomplete);
	}

	public static void MoveBy(GameObject go, Vector3 amount, iTween.EaseType ease, iTween.LoopType loop, float time, GameObject target, string oncomplete)
	{
		MoveBy(go, amount, ease, loop, time, 0f, target, oncomplete);
	}

	/// <summary>
	/// The end point is fixed at call time: localPosition (2,0,0) plus amount (0,3,0) gives a
	/// MoveTo to (2,3,0), so a move still running on go shifts the base of the next one.
	/// </summary>
	static void MoveBy(GameObject go, Vector3 amount, iTween.EaseType ease, iTween.LoopType loop, float time, float delay, GameObject target, string oncomplete)
	{
		iTween.MoveTo(go, Make("position", go.transform.localPosition + amount, ease, loop, time, delay, target, oncomplete));
	}

	public static void ScaleTo(GameObject go, Vector3 scale, iTween.EaseType ease, iTween.LoopType loop, float time)
	{
		ScaleTo(go, scale, ease, loop, time, 0f, null);
	}

	public static void ScaleTo(GameObject go, Vector3 scale, iTween.EaseType ease, iTween.LoopType loop, float time, float delay)
	{
		ScaleTo(go, scale, ease, loop, time, delay, null);
	}

	public static void ScaleTo(GameObject go, Vector3 scale, iTween.EaseType ease, iTween.LoopType loop, float time, string oncomplete)
	{
		ScaleTo(go, scale, ease, loop, time, 0f, oncomplete);
	}

	/// <summary>
	/// Scale is absolute; there is no relative form and no completion target.
	/// </summary>
	static void ScaleTo(GameObject go, Vector3 scale, iTween.EaseType ease, iTween.LoopType loop, float time, float delay, string oncomplete)
	{
		iTween.ScaleTo(go, Make("scale", scale, ease, loop, time, delay, null, oncomplete));
	}

	/// <summary>
	/// Stops every iTween running on go, moves and scales alike.
	/// </summary>
	public static void Stop(GameObject go)
	{
		iTween.Stop(go);
	}
}
