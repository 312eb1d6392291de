// Stand-in for the Unity engine (UnityEngine): yield instructions, Debug, Application, Screen, SystemInfo, PlayerPrefs, attributes, enums.

namespace UnityEngine
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal IEnumerator mRoot;
		internal string mMethod;
		internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal object mWait;
		internal int mWaitFrame, mWaitTick;
		internal float mWaitUntil;
		internal bool mDone;
		internal void Stop() { mDone = true; EnginePlayer.sRoutines.Remove(this); }
		internal bool Ready(int frame)
		{
			if (mWait is WaitForEndOfFrame) return false;
			if (mWait is WaitForSeconds) return frame > mWaitFrame && Time.time >= mWaitUntil - 1e-5f;
			Coroutine c = mWait as Coroutine;
			if (c != null) return c.mDone;
			AsyncOperation op = mWait as AsyncOperation;
			if (op != null) return op.isDone;
			return frame > mWaitFrame;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> mPredicate;
		public WaitUntil(Func<bool> predicate) { mPredicate = predicate; }
		public override bool keepWaiting { get { return !mPredicate(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> mPredicate;
		public WaitWhile(Func<bool> predicate) { mPredicate = predicate; }
		public override bool keepWaiting { get { return mPredicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Every operation here reports done from the start, unlike Unity, where isDone stays false
		/// until the work finishes, so coroutines waiting on one resume on their next check.
		/// </summary>
		public virtual bool isDone { get { return true; } }
	}

	public static class Debug
	{
		static void Write(string kind, object message)
		{
			string s = kind + (message == null ? "Null" : message.ToString());
			lock (typeof(Debug)) Console.WriteLine(s);
		}
		/// <summary>
		/// Always false here; in Unity it is true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public static class Application
	{
		static string Dir(string sub) { string p = Path.Combine(EnginePlayer.DataFolder, sub); Directory.CreateDirectory(p); return p; }
		public static string persistentDataPath { get { return Dir("persistent"); } }
		public static string temporaryCachePath { get { return Dir("cache"); } }
		public static string dataPath { get { return Dir("data"); } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		// the player settings: the app's name, its bundle id and its version (the one the game sends as appver)
		public static string productName { get { return "asdjp"; } }
		public static string identifier { get { return "com.example.asdjp"; } }
		public static string version { get { return "1560"; } }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		// The URLs asked to be opened (nothing is opened).
		public static readonly List<string> OpenedURLs = new List<string>();
		public static void OpenURL(string url) { OpenedURLs.Add(url); Debug.Log("OpenURL: " + url); }
		public static void Quit() { EnginePlayer.RequestQuit(); }
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public static class Screen
	{
		/// <summary>
		/// Width and height can be set here, starting at 640 by 1136; in Unity they are read-only
		/// and report the real display size.
		/// </summary>
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
		/// <summary>
		/// A fixed value here, where Unity reports the device's real dpi, or 0 when it is unknown.
		/// </summary>
		public static float dpi { get { return 320f; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static bool fullScreen { get; set; } = true;
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; }
	}

	public static class SystemInfo
	{
		public static int systemMemorySize { get { return 2048; } }
		public static string operatingSystem { get { return "Android OS 7.0 / API-24"; } }
		// each data folder is one device: its id is made on first use and kept there
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(EnginePlayer.DataFolder, "device-id.txt");
				if (!File.Exists(file)) { Directory.CreateDirectory(EnginePlayer.DataFolder); File.WriteAllText(file, Guid.NewGuid().ToString("N")); }
				return File.ReadAllText(file).Trim();
			}
		}
		public static string deviceModel { get { return "StandIn Device"; } }
		public static string graphicsDeviceName { get { return "StandIn GPU"; } }
		public static string graphicsDeviceVersion { get { return "OpenGL ES 3.0"; } }
		public static int graphicsDeviceID { get { return 0; } }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> sPrefs;
		static string FilePath { get { return Path.Combine(EnginePlayer.DataFolder, "playerprefs.txt"); } }
		internal static void Forget() { sPrefs = null; }
		static Dictionary<string, object> Prefs
		{
			get
			{
				if (sPrefs != null) return sPrefs;
				sPrefs = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath)) {
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string k = D(p[1]), v = D(p[2]);
						if (p[0] == "i") sPrefs[k] = int.Parse(v);
						else if (p[0] == "f") sPrefs[k] = float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
						else sPrefs[k] = v;
					}
				return sPrefs;
			}
		}
		static string E(string s) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(s)); }
		static string D(string s) { return Encoding.UTF8.GetString(Convert.FromBase64String(s)); }
		public static void Save()
		{
			if (sPrefs == null) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in sPrefs) {
				string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float ? ((float)kv.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
				sb.Append(t).Append('\t').Append(E(kv.Key)).Append('\t').Append(E(v)).Append('\n');
			}
			Directory.CreateDirectory(EnginePlayer.DataFolder);
			File.WriteAllText(FilePath, sb.ToString());
		}
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); }
		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static void SetFloat(string key, float value) { Prefs[key] = value; }
		public static void SetString(string key, string value) { Prefs[key] = value ?? ""; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}
		[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
}

namespace UnityEngine.Serialization
{
	/// <summary>
	/// The old name is dropped, so nothing can read it back, unlike Unity, whose attribute keeps it
	/// in oldName for the serializer.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
	public sealed class FormerlySerializedAsAttribute : System.Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
