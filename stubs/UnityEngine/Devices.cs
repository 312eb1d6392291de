// Stand-in for the Unity engine (UnityEngine): Input (one finger and the keys, as the host sets them), immediate-mode GUI (draws nothing), GL, location, Android JNI (calls return defaults; the API level is the device's).

namespace UnityEngine
{
	using System;
	using System.Collections.Generic;

	public enum KeyCode { Return = 13, Escape = 27, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	// One finger, which is also the mouse's left button, and the keys held: the host sets them between frames.
	public static class Input
	{
		static bool sDown, sWasDown;
		static Vector3 sPos, sWasPos;
		static readonly HashSet<KeyCode> sKeys = new HashSet<KeyCode>(), sWasKeys = new HashSet<KeyCode>();

		// For the host: the finger on the screen at pos (in pixels from the bottom left), or lifted; a key held or let go.
		public static void SetTouch(bool down, Vector3 pos) { sDown = down; sPos = pos; }
		public static void SetKey(KeyCode key, bool down) { if (down) sKeys.Add(key); else sKeys.Remove(key); }
		// After each frame what was set becomes the last frame's state.
		internal static void EndFrame() { sWasDown = sDown; sWasPos = sPos; sWasKeys.Clear(); sWasKeys.UnionWith(sKeys); }
		internal static void Reset() { sDown = sWasDown = false; sPos = sWasPos = Vector3.zero; sKeys.Clear(); sWasKeys.Clear(); }

		public static Vector3 mousePosition { get { return sPos; } }
		public static bool GetMouseButton(int button) { return button == 0 && sDown; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && sDown && !sWasDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !sDown && sWasDown; }
		// a finger lifted is still counted in the frame it ends
		public static int touchCount { get { return sDown || sWasDown ? 1 : 0; } }
		public static Touch GetTouch(int index)
		{
			if (index >= touchCount) throw new ArgumentOutOfRangeException("index");
			TouchPhase phase = !sWasDown ? TouchPhase.Began : !sDown ? TouchPhase.Ended : sPos != sWasPos ? TouchPhase.Moved : TouchPhase.Stationary;
			return new Touch { position = sPos, deltaPosition = sWasDown ? sPos - sWasPos : Vector3.zero, phase = phase };
		}
		public static bool GetKey(KeyCode key) { return sKeys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return sKeys.Contains(key) && !sWasKeys.Contains(key); }
	}

	public struct LocationInfo
	{
		public float latitude { get; set; }
		public float longitude { get; set; }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIContent
	{
		public string text { get; set; }
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
	}
	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}
	public class GUIStyle
	{
		public GUIStyle() { normal = new GUIStyleState(); }
		public GUIStyle(GUIStyle other) { normal = other.normal; fontSize = other.fontSize; alignment = other.alignment; contentOffset = other.contentOffset; }
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
		public GUIStyleState normal { get; set; }
		public Vector2 contentOffset { get; set; }
	}
	public sealed class GUISkin : Object
	{
		public GUIStyle GetStyle(string styleName) { return new GUIStyle(); }
	}
	public sealed class GUILayoutOption { }

	public static class GUI
	{
		static GUISkin sSkin;
		public static int depth { get; set; }
		public static GUISkin skin { get { if (sSkin == null) sSkin = new GUISkin(); return sSkin; } set { sSkin = value; } }
		public static bool Button(Rect position, string text) { return false; }
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static bool Toggle(Rect position, bool value, string text) { return value; }
	}

	public static class GUILayout
	{
		public static void Box(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}

	public static class GL
	{
		public static bool invertCulling { get; set; }
	}

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
		public void Set<T>(string fieldName, T val) { }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
	// The one static field the game reads, Build.VERSION.SDK_INT: the device's API level, as SystemInfo names it.
	public static class AndroidJNI
	{
		static readonly IntPtr sVersion = (IntPtr)1, sSdkInt = (IntPtr)2;
		public static IntPtr FindClass(string name) { return name.Replace('/', '.') == "android.os.Build$VERSION" ? sVersion : IntPtr.Zero; }
		public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig) { return clazz == sVersion && name == "SDK_INT" ? sSdkInt : IntPtr.Zero; }
		public static int GetStaticIntField(IntPtr clazz, IntPtr fieldID)
		{
			string os = SystemInfo.operatingSystem;
			return fieldID == sSdkInt ? int.Parse(os.Substring(os.LastIndexOf('-') + 1)) : 0;
		}
	}
}
