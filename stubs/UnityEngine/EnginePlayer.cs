// Stand-in for the Unity engine (UnityEngine): the player loop (lifecycle messages, coroutines, Invoke, Destroy, Instantiate), driven by the host.

namespace UnityEngine
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using System.Reflection;
	using System.Runtime.CompilerServices;

	public static class EnginePlayer
	{
		internal static readonly List<GameObject> sObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> sDestroyQueue = new List<Object>();
		internal static readonly List<Coroutine> sRoutines = new List<Coroutine>();
		internal static readonly List<Invocation> sInvokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> sDelayed = new List<KeyValuePair<Object, float>>();
		[ThreadStatic] internal static GameObject sPendingOwner;
		static int sFrame, sTick, sEndTick;
		static string sDataFolder, sResourcesFolder;

		public const float FrameTime = 1f / 60f;
		public static bool QuitRequested { get; private set; }
		public static int FrameCount { get { return sFrame; } }

		public static string DataFolder
		{
			get { if (sDataFolder == null) sDataFolder = Path.Combine(Path.GetTempPath(), "unity-standin-data"); return sDataFolder; }
			set { sDataFolder = value; PlayerPrefs.Forget(); }
		}
		public static string ResourcesFolder
		{
			get
			{
				if (sResourcesFolder == null) sResourcesFolder = FindUp(Directory.GetCurrentDirectory()) ?? FindUp(AppContext.BaseDirectory);
				return sResourcesFolder;
			}
			set { sResourcesFolder = value; Resources.Forget(); }
		}
		static string FindUp(string dir)
		{
			for (; !string.IsNullOrEmpty(dir); dir = Path.GetDirectoryName(dir)) {
				string p = Path.Combine(dir, "001_ServerRanking", "Resources");
				if (Directory.Exists(p)) return p;
			}
			return null;
		}

		// One frame: Start, Update, Invoke, coroutines, LateUpdate, end of frame, destroy.
		public static void RunFrame()
		{
			sFrame++;
			Time.Advance(FrameTime);
			for (int i = 0; i < sDelayed.Count; i++)
				if (sDelayed[i].Value <= Time.time) { Object.Destroy(sDelayed[i].Key); sDelayed.RemoveAt(i--); }
			RunStarts();
			foreach (MonoBehaviour b in sBehaviours.ToArray()) if (b.mStarted && b.isActiveAndEnabled) CallIfExists(b, "Update");
			RunInvokes();
			sTick++;
			foreach (Coroutine c in sRoutines.ToArray()) if (!c.mDone && c.Ready(sFrame)) Step(c);
			RunStarts();
			foreach (MonoBehaviour b in sBehaviours.ToArray()) if (b.mStarted && b.isActiveAndEnabled) CallIfExists(b, "LateUpdate");
			sEndTick = ++sTick;
			foreach (Coroutine c in sRoutines.ToArray()) if (!c.mDone && c.mWait is WaitForEndOfFrame && c.mWaitTick < sEndTick) Step(c);
			FlushDestroyed();
			Input.EndFrame();
		}

		static void RunStarts()
		{
			for (int n = 0; n < 10; n++) {
				bool any = false;
				foreach (MonoBehaviour b in sBehaviours.ToArray()) {
					if (b.mStarted || !b.isActiveAndEnabled) continue;
					b.mStarted = any = true;
					MethodInfo m = FindMethod(b.GetType(), "Start", 0);
					if (m == null) continue;
					if (typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) StartRoutine(b, (IEnumerator)Invoke(b, m, null), "Start");
					else Invoke(b, m, null);
				}
				if (!any) break;
			}
		}

		static void FlushDestroyed()
		{
			while (sDestroyQueue.Count > 0) {
				Object[] a = sDestroyQueue.ToArray();
				sDestroyQueue.Clear();
				foreach (Object o in a) DestroyNow(o);
			}
		}

		// Destroys every object and clears all state (for tests).
		public static void Reset()
		{
			foreach (GameObject go in sObjects.ToArray()) if (go.mTransform == null || go.mTransform.mParent == null) DestroyNow(go);
			sObjects.Clear(); sBehaviours.Clear(); sDestroyQueue.Clear(); sRoutines.Clear(); sInvokes.Clear(); sDelayed.Clear();
			sFrame = 0; sTick = 0; QuitRequested = false;
			Time.Reset();
			PlayerPrefs.Forget();
			Resources.Forget();
			Input.Reset();
			Application.OpenedURLs.Clear();
		}

		internal static void RequestQuit()
		{
			foreach (MonoBehaviour b in sBehaviours.ToArray()) CallIfExists(b, "OnApplicationQuit");
			PlayerPrefs.Save();
			QuitRequested = true;
		}

		// Sends OnApplicationPause / OnApplicationFocus (for the host).
		public static void SendPause(bool paused) { foreach (MonoBehaviour b in sBehaviours.ToArray()) if (b.isActiveAndEnabled) CallMessage(b, "OnApplicationPause", paused); }
		public static void SendFocus(bool focus) { foreach (MonoBehaviour b in sBehaviours.ToArray()) if (b.isActiveAndEnabled) CallMessage(b, "OnApplicationFocus", focus); }

		// ---- reflection messages
		static readonly Dictionary<(Type, string, int), MethodInfo> sMethods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static MethodInfo FindMethod(Type type, string name) { return FindMethod(type, name, -1); }
		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			MethodInfo r;
			if (sMethods.TryGetValue(key, out r)) return r;
			for (Type t = type; t != null && r == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (argc < 0 ? n <= 1 : n == argc) { if (r == null || n < r.GetParameters().Length) r = m; }
				}
			sMethods[key] = r;
			return r;
		}
		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}
		internal static void CallIfExists(object target, string name)
		{
			MethodInfo m = FindMethod(target.GetType(), name, 0);
			if (m == null) return;
			object r = Invoke(target, m, null);
			IEnumerator e = r as IEnumerator;
			MonoBehaviour b = target as MonoBehaviour;
			if (e != null && b != null) StartRoutine(b, e, name);
		}
		internal static bool CallMessage(Component c, string name, object value)
		{
			MethodInfo m = FindMessage(c.GetType(), name, value);
			if (m == null) return false;
			object r = Invoke(c, m, Args(m, value));
			if (r is IEnumerator && c is MonoBehaviour) StartRoutine((MonoBehaviour)c, (IEnumerator)r, name);
			return true;
		}
		internal static MethodInfo FindMessage(Type t, string name, object value)
		{
			return (value != null ? FindMethod(t, name, 1) : null) ?? FindMethod(t, name);
		}
		internal static object[] Args(MethodInfo m, object value)
		{
			ParameterInfo[] p = m.GetParameters();
			if (p.Length == 0) return null;
			if (value == null && p[0].ParameterType.IsValueType) value = Activator.CreateInstance(p[0].ParameterType);
			return new[] { value };
		}
		internal static void CallOnTree(GameObject go, string name)
		{
			foreach (Component c in go.mComponents.ToArray()) if (c is MonoBehaviour && !c.mDestroyed) CallIfExists(c, name);
			foreach (Transform t in go.mTransform.mChildren.ToArray()) CallOnTree(t.mGameObject, name);
		}

		// ---- components and activation
		internal static Component NewComponent(Type type, GameObject go)
		{
			sPendingOwner = go;
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			catch (TargetInvocationException e) { sPendingOwner = null; throw e.InnerException ?? e; }
			sPendingOwner = null;
			c.mGameObject = go;
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) sBehaviours.Add(b);
			return c;
		}
		internal static void Added(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || !c.mGameObject.activeInHierarchy) return;
			b.mAwoken = true;
			CallIfExists(b, "Awake");
			if (b.isActiveAndEnabled) CallIfExists(b, "OnEnable");
		}
		internal static List<Behaviour> ActiveBehaviours(GameObject go)
		{
			List<Component> all = new List<Component>();
			go.Collect(typeof(MonoBehaviour), true, true, all);
			List<Behaviour> r = new List<Behaviour>();
			foreach (Component c in all) if (((Behaviour)c).isActiveAndEnabled) r.Add((Behaviour)c);
			return r;
		}
		internal static void ActivationChanged(GameObject go, List<Behaviour> before)
		{
			List<Component> all = new List<Component>();
			go.Collect(typeof(MonoBehaviour), true, true, all);
			foreach (Component c in all) {
				MonoBehaviour b = (MonoBehaviour)c;
				if (b.mDestroyed) continue;
				bool was = before.Contains(b);
				if (b.mGameObject.activeInHierarchy) {
					if (!b.mAwoken) { b.mAwoken = true; CallIfExists(b, "Awake"); }
					if (!was && b.isActiveAndEnabled) CallIfExists(b, "OnEnable");
				} else {
					if (was) CallIfExists(b, "OnDisable");
					StopRoutines(b, x => true);
				}
			}
		}
		internal static void EnabledChanged(Behaviour b, bool nowEnabled)
		{
			if (!(b is MonoBehaviour)) return;
			CallIfExists(b, nowEnabled ? "OnEnable" : "OnDisable");
		}

		internal static void DestroyLater(Object o, float t) { sDelayed.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }
		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.mDestroyed) return;
			GameObject go = o as GameObject;
			if (go != null) {
				if (go.mTransform.mParent != null) go.mTransform.mParent.mChildren.Remove(go.mTransform);
				DestroyTree(go);
				return;
			}
			Component c = o as Component;
			if (c is Transform) { DestroyNow(c.mGameObject); return; }
			if (c != null) {
				DestroyComponent(c);
				if (c.mGameObject != null) c.mGameObject.mComponents.Remove(c);
				return;
			}
			o.mDestroyed = true;
		}
		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray()) DestroyComponent(c);
			foreach (Transform t in go.mTransform.mChildren.ToArray()) DestroyTree(t.mGameObject);
			go.mTransform.mDestroyed = true;
			go.mDestroyed = true;
			sObjects.Remove(go);
		}
		static void DestroyComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && !b.mDestroyed) {
				if (b.isActiveAndEnabled) CallIfExists(b, "OnDisable");
				if (b.mAwoken) CallIfExists(b, "OnDestroy");
				StopRoutines(b, x => true);
				sInvokes.RemoveAll(i => i.owner == b);
				sBehaviours.Remove(b);
			}
			if (!(c is Transform)) c.mDestroyed = true;
		}

		internal static T[] Cast<T>(Component[] a)
		{
			T[] r = new T[a.Length];
			for (int i = 0; i < a.Length; i++) r[i] = (T)(object)a[i];
			return r;
		}

		// ---- coroutines
		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e, string method)
		{
			if (e == null) return null;
			if (owner.mGameObject == null || !owner.mGameObject.activeInHierarchy) {
				Debug.LogWarning("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.mOwner = owner; c.mRoot = e; c.mMethod = method;
			c.mStack.Push(e);
			sRoutines.Add(c);
			Step(c);
			return c;
		}
		internal static void StopRoutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in sRoutines.ToArray()) if (c.mOwner == owner && match(c)) c.Stop();
		}
		static void Step(Coroutine c)
		{
			for (int n = 0; !c.mDone; n++) {
				IEnumerator top = c.mStack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.Stop(); return; }
				if (c.mDone) return;
				if (!more) {
					c.mStack.Pop();
					if (c.mStack.Count == 0) { c.Stop(); return; }
					continue;
				}
				object y = top.Current;
				// a nested routine starts at once; one that keeps ending at once waits a frame
				if (y is IEnumerator && n < 1000) { c.mStack.Push((IEnumerator)y); continue; }
				if (y is IEnumerator) { c.mStack.Push((IEnumerator)y); y = null; }
				c.mWait = y;
				c.mWaitFrame = sFrame;
				c.mWaitTick = sTick;
				WaitForSeconds w = y as WaitForSeconds;
				if (w != null) c.mWaitUntil = Time.time + w.mSeconds;
				return;
			}
		}

		// ---- Invoke
		internal class Invocation { public MonoBehaviour owner; public string method; public float time, rate; }
		internal static void AddInvoke(MonoBehaviour b, string method, float time, float rate)
		{
			sInvokes.Add(new Invocation { owner = b, method = method, time = Time.time + time, rate = rate });
		}
		static void RunInvokes()
		{
			foreach (Invocation i in sInvokes.ToArray()) {
				if (i.time > Time.time || !sInvokes.Contains(i)) continue;
				if (i.owner.mDestroyed) { sInvokes.Remove(i); continue; }
				if (i.rate < 0f) sInvokes.Remove(i); else i.time += Math.Max(i.rate, FrameTime * 0.5f);
				MethodInfo m = FindMethod(i.owner.GetType(), i.method, 0);
				if (m != null) Invoke(i.owner, m, null);
				else Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
			}
		}

		// ---- Instantiate
		internal static Object Clone(Object original, Transform parent, bool worldStays, Pose pose)
		{
			if (ReferenceEquals(original, null) || original.mDestroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if (src == null && original is Component) src = ((Component)original).mGameObject;
			if (src == null) {
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(src, map);
			root.name = src.name + "(Clone)";
			foreach (KeyValuePair<object, object> p in map)
				if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map, 0);
			Transform rt = root.mTransform, st = src.mTransform;
			if (parent != null) {
				rt.mParent = parent;
				parent.mChildren.Add(rt);
				if (worldStays && pose == null) { rt.position = st.position; rt.rotation = st.rotation; }
			}
			if (pose != null) { rt.position = pose.position; rt.rotation = pose.rotation; }
			ActivationChanged(root, new List<Behaviour>());
			return (Object)map[original];
		}
		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject d = new GameObject(src.name, true);
			sObjects.Add(d);
			d.mActiveSelf = src.mActiveSelf; d.layer = src.layer; d.tag = src.tag; d.isStatic = src.isStatic;
			map[src] = d;
			foreach (Component c in src.mComponents) {
				if (c.mDestroyed) continue;
				Component n = NewComponent(c.GetType(), d);
				d.mComponents.Add(n);
				map[c] = n;
				Transform t = n as Transform;
				if (t != null) {
					Transform s = (Transform)c;
					d.mTransform = t;
					t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
				}
				if (n is Behaviour) ((Behaviour)n).mEnabled = ((Behaviour)c).mEnabled;
			}
			foreach (Transform ch in src.mTransform.mChildren) {
				if (ch.mDestroyed) continue;
				GameObject cd = CopyTree(ch.mGameObject, map);
				cd.mTransform.mParent = d.mTransform;
				d.mTransform.mChildren.Add(cd.mTransform);
			}
			return d;
		}
		static readonly object Skip = new object();
		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) && !f.Name.Contains("k__BackingField")) continue;
					object v = CloneValue(f.GetValue(src), map, depth);
					if (v != Skip) f.SetValue(dst, v);
				}
		}
		static object CloneValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			object r;
			if (v is Object) return map.TryGetValue(v, out r) ? r : v;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Delegate || depth > 7) return Skip;
			Array a = v as Array;
			if (a != null) {
				if (a.Rank != 1) return Skip;
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e = CloneValue(a.GetValue(i), map, depth + 1); na.SetValue(e == Skip ? null : e, i); }
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) { object x = CloneValue(e, map, depth + 1); nl.Add(x == Skip ? null : x); }
				return nl;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly == typeof(Object).Assembly) {
				object n;
				try { n = Activator.CreateInstance(t, true); } catch (Exception) { n = RuntimeHelpers.GetUninitializedObject(t); }
				CopyFields(v, n, map, depth + 1);
				return n;
			}
			return Skip;
		}
	}

	public static class Time
	{
		static float sTime, sUnscaled, sDelta;
		static int sFrames;
		public static float timeScale { get; set; } = 1f;
		/// <summary>
		/// Every frame advances by the same fixed step, so deltaTime is always that step times
		/// timeScale, whatever the real time taken; in Unity it is the measured length of the last
		/// frame.
		/// </summary>
		internal static void Advance(float dt)
		{
			sFrames++;
			sUnscaled += dt;
			sDelta = dt * timeScale;
			sTime += sDelta;
		}
		internal static void Reset() { sTime = sUnscaled = sDelta = 0f; sFrames = 0; timeScale = 1f; }
		public static float time { get { return sTime; } }
		public static float deltaTime { get { return sDelta; } }
		/// <summary>
		/// Gives exactly deltaTime here, unlike Unity, where smoothDeltaTime is smoothed over
		/// recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return sDelta; } }
		/// <summary>
		/// Counts only the fixed steps passed to Advance, unscaled, so it stands still between
		/// frames and does not follow the wall clock; in Unity it is real time since the player
		/// started.
		/// </summary>
		public static float realtimeSinceStartup { get { return sUnscaled; } }
		public static int frameCount { get { return sFrames; } }
	}
}
