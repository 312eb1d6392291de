// Stand-in for iTween (iTween, EaseType, LoopType): MoveTo/ScaleTo/RotateTo/ValueTo move the values over frames and send onstart/onupdate/oncomplete by name.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	// easeOutExpo is the ease when none is given.
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInQuart, easeOutQuart, easeOutQuint, easeOutExpo, easeInSine, easeOutSine, easeInOutSine, easeInOutCirc, easeInBack, easeOutBack, easeInOutBack, easeOutBounce, easeOutElastic }
	public enum LoopType { none, pingPong }

	public bool isRunning;

	string mKind;
	Hashtable mArgs;
	float mTime, mDelay, mRun;
	EaseType mEase;
	LoopType mLoop;
	bool mLocal, mStarted, mBack, mDead, mFloat;
	Vector3 mFrom, mTo;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable(args.Length / 2);
		// An odd count drops the last argument, whereas iTween logs an error and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale"); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate"); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value"); }

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.Kill();
	}

	static void Launch(GameObject target, Hashtable args, string kind)
	{
		Hashtable a = new Hashtable();
		foreach (DictionaryEntry e in args) a[e.Key.ToString().ToLowerInvariant()] = e.Value;
		// A new tween replaces a running one of the same kind on the object.
		if (kind != "value") {
			foreach (iTween old in target.GetComponents<iTween>()) if (old.mKind == kind) old.Kill();
		}
		iTween t = target.AddComponent<iTween>();
		t.mKind = kind;
		t.mArgs = a;
		t.mTime = a.Contains("time") ? Convert.ToSingle(a["time"]) : 1f;
		t.mDelay = a.Contains("delay") ? Convert.ToSingle(a["delay"]) : 0f;
		t.mEase = (EaseType)Parse(typeof(EaseType), a["easetype"], EaseType.easeOutExpo);
		t.mLoop = (LoopType)Parse(typeof(LoopType), a["looptype"], LoopType.none);
		t.mLocal = a.Contains("islocal") && (bool)a["islocal"];
	}

	static object Parse(Type type, object v, object def)
	{
		if (v == null) return def;
		if (v is string) return Enum.Parse(type, (string)v, true);
		return v;
	}

	void Kill()
	{
		mDead = true;
		isRunning = false;
		Destroy(this);
	}

	void Update()
	{
		if (mDead || mArgs == null) return;
		if (!mStarted) {
			mDelay -= Time.deltaTime;
			if (mDelay > 0f) return;
			Begin();
			if (mDead) return;
		}
		mRun += Time.deltaTime;
		float p = mTime > 0f ? Mathf.Clamp01(mRun / mTime) : 1f;
		Apply(Ease(mEase, mBack ? 1f - p : p));
		if (p < 1f || mDead) return;
		if (mLoop == LoopType.none) {
			Kill();
			Send("oncomplete", mArgs["oncompleteparams"]);
			return;
		}
		mRun = 0f;
		mBack = !mBack;
		Send("oncomplete", mArgs["oncompleteparams"]);
	}

	void Begin()
	{
		mStarted = true;
		isRunning = true;
		Transform tr = transform;
		switch (mKind) {
		case "move": mFrom = mLocal ? tr.localPosition : tr.position; mTo = Target("position", mFrom); break;
		case "scale": mFrom = tr.localScale; mTo = Target("scale", mFrom); break;
		// The Euler angles are interpolated straight from start to target, so a turn from 350 to
		// 10 degrees sweeps back through 180. iTween takes the shorter way round.
		case "rotate": mFrom = mLocal ? tr.localEulerAngles : tr.eulerAngles; mTo = Target("rotation", mFrom); break;
		default:
			// Only a float or a Vector3 pair is handled: anything that is not a Vector3 goes
			// through Convert.ToSingle. iTween's ValueTo also animates Vector2, Color and Rect.
			mFloat = !(mArgs["from"] is Vector3);
			mFrom = mFloat ? new Vector3(Convert.ToSingle(mArgs["from"]), 0f, 0f) : (Vector3)mArgs["from"];
			mTo = mFloat ? new Vector3(Convert.ToSingle(mArgs["to"]), 0f, 0f) : (Vector3)mArgs["to"];
			break;
		}
		Send("onstart", mArgs["onstartparams"]);
	}

	Vector3 Target(string key, Vector3 from)
	{
		object v = mArgs[key];
		if (v is Transform) {
			Transform t = (Transform)v;
			return key == "position" ? (mLocal ? t.localPosition : t.position) : key == "scale" ? t.localScale : (mLocal ? t.localEulerAngles : t.eulerAngles);
		}
		Vector3 r = v is Vector3 ? (Vector3)v : from;
		if (mArgs.Contains("x")) r.x = Convert.ToSingle(mArgs["x"]);
		if (mArgs.Contains("y")) r.y = Convert.ToSingle(mArgs["y"]);
		if (mArgs.Contains("z")) r.z = Convert.ToSingle(mArgs["z"]);
		return r;
	}

	void Apply(float e)
	{
		Vector3 v = mFrom + (mTo - mFrom) * e;
		Transform tr = transform;
		switch (mKind) {
		case "move": if (mLocal) tr.localPosition = v; else tr.position = v; break;
		case "scale": tr.localScale = v; break;
		case "rotate": if (mLocal) tr.localEulerAngles = v; else tr.eulerAngles = v; break;
		default: Send("onupdate", mFloat ? (object)v.x : v); break;
		}
		if (mKind != "value") Send("onupdate", mArgs["onupdateparams"]);
	}

	void Send(string key, object param)
	{
		string method = mArgs[key] as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject target = mArgs[key + "target"] as GameObject;
		if (target == null) target = gameObject;
		target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
	}

	static float Ease(EaseType type, float t)
	{
		const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1f;
		float u = 1f - t;
		switch (type) {
		case EaseType.easeInQuad: return t * t;
		case EaseType.easeOutQuad: return 1f - u * u;
		case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * u * u;
		case EaseType.easeInQuart: return t * t * t * t;
		case EaseType.easeOutQuart: return 1f - u * u * u * u;
		case EaseType.easeOutQuint: return 1f - u * u * u * u * u;
		case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
		case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
		case EaseType.easeInOutSine: return (1f - Mathf.Cos(Mathf.PI * t)) / 2f;
		case EaseType.easeInOutCirc:
			return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (Mathf.Sqrt(1f - 4f * u * u) + 1f) / 2f;
		case EaseType.easeInBack: return c3 * t * t * t - c1 * t * t;
		case EaseType.easeOutBack: return 1f - c3 * u * u * u + c1 * u * u;
		case EaseType.easeInOutBack:
			return t < 0.5f ? (4f * t * t * ((c2 + 1f) * 2f * t - c2)) / 2f : (4f * u * u * ((c2 + 1f) * -2f * u + c2) + 2f) / 2f;
		case EaseType.easeOutBounce:
			if (t < 1f / 2.75f) return 7.5625f * t * t;
			if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
		case EaseType.easeOutElastic:
			return t <= 0f ? 0f : t >= 1f ? 1f : Mathf.Pow(2f, -10f * t) * Mathf.Sin((10f * t - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
		default: return t;
		}
	}
}
