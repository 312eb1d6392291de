// Stand-in for NGUI (UI library): camera input, buttons, event listener, event delegates, text input, progress bars.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> sList = new List<UICamera>();

	public static Camera currentCamera;
	public static int currentTouchID = -100;
	public static GameObject hoveredObject;
	public static GameObject selectedObject;

	public bool useMouse = true;
	public bool useTouch = true;
	bool mHoverEnable = true;

	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera c in sList)
				if (c != null && c.enabled && c.gameObject.activeInHierarchy && c.GetComponent<Camera>() != null) return c.GetComponent<Camera>();
			return Camera.main;
		}
	}

	void Awake() { sList.Add(this); if (currentCamera == null) currentCamera = GetComponent<Camera>(); }
	void OnDestroy() { sList.Remove(this); }

	// The first UI camera turns the finger (Input) into events on the collider under it: OnPress(true) and
	// OnSelect on touching, OnDragStart and OnDrag(delta) once it moves, OnPress(false) and OnDragEnd or
	// OnClick (the finger hardly moved, whatever the pressed object did meanwhile: a jelly button squashes) on lifting.
	const float DragThreshold = 4f, ClickThreshold = 10f;
	static GameObject sPressed;
	static Vector3 sPressPos, sLastPos;
	static bool sDragging;

	/// <summary>
	/// Only the first registered UI camera and the left mouse button raise events here. useTouch is
	/// ignored, and no OnHover, OnScroll or OnDrop is sent. NGUI's UICamera also handles touches
	/// and hover.
	/// </summary>
	void Update()
	{
		if (sList.Count == 0 || sList[0] != this || !useMouse) return;
		Vector3 pos = Input.mousePosition;
		currentCamera = GetComponent<Camera>();
		currentTouchID = -1;
		if (Input.GetMouseButtonDown(0)) {
			hoveredObject = sPressed = Raycast(pos);
			sPressPos = sLastPos = pos;
			sDragging = false;
			if (selectedObject != sPressed) {
				Notify(selectedObject, "OnSelect", false);
				selectedObject = sPressed;
				Notify(selectedObject, "OnSelect", true);
			}
			Notify(sPressed, "OnPress", true);
		} else if (Input.GetMouseButton(0) && pos != sLastPos) {
			if (!sDragging && (pos - sPressPos).magnitude > DragThreshold) { sDragging = true; Notify(sPressed, "OnDragStart", null); }
			if (sDragging) Notify(sPressed, "OnDrag", (Vector2)(pos - sLastPos));
			sLastPos = pos;
		}
		if (Input.GetMouseButtonUp(0)) {
			Notify(sPressed, "OnPress", false);
			if (sDragging) Notify(sPressed, "OnDragEnd", null);
			if ((pos - sPressPos).magnitude <= ClickThreshold && sPressed != null) Notify(sPressed, "OnClick", null);
			sPressed = null;
		}
		currentTouchID = -100;
	}

	static void Notify(GameObject go, string message, object value)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
	}

	// The collider under a screen point that NGUI would hit (where its panels do not clip it away): the highest depth (its panel's, then its widget's,
	// or for a collider without a widget the lowest of the widgets below it), then the nearest.
	public static GameObject Raycast(Vector3 screenPos)
	{
		Camera cam = mainCamera;
		if (cam == null) return null;
		Vector3 p = cam.ScreenToWorldPoint(screenPos);
		GameObject best = null;
		int bestDepth = 0;
		float bestZ = 0f;
		// Each collider is hit-tested by comparing the point's x and y with its world-space
		// bounds, not by a physics ray as in NGUI. A rotated collider therefore catches the whole
		// of its axis-aligned box.
		foreach (Collider c in FindObjectsOfType<Collider>()) {
			Bounds b = c.bounds;
			UIWidget w = c.GetComponent<UIWidget>();
			if (!c.enabled || p.x < b.min.x || p.x > b.max.x || p.y < b.min.y || p.y > b.max.y || (w != null && !w.isVisible) || Clipped(c.transform, p)) continue;
			int depth = int.MaxValue;
			if (w != null) depth = w.depth;
			else foreach (UIWidget x in c.GetComponentsInChildren<UIWidget>()) depth = Math.Min(depth, x.depth);
			UIPanel panel = NGUITools.FindInParents<UIPanel>(c.gameObject);
			depth = (panel != null ? panel.depth * 1000 : 0) + (depth == int.MaxValue ? 0 : depth);
			float z = cam.transform.InverseTransformPoint(b.center).z;
			if (best == null || depth > bestDepth || depth == bestDepth && z <= bestZ) { best = c.gameObject; bestDepth = depth; bestZ = z; }
		}
		return best;
	}

	// Whether a panel above t clips the world point p away (a list's row scrolled out of its view).
	public static bool Clipped(Transform t, Vector3 p)
	{
		for (; t != null; t = t.parent) {
			UIPanel panel = t.GetComponent<UIPanel>();
			if (panel == null || panel.clipping == UIDrawCall.Clipping.None) continue;
			Vector3 q = t.InverseTransformPoint(p);
			Vector4 r = panel.finalClipRegion;
			if (Mathf.Abs(q.x - r.x) > r.z * 0.5f || Mathf.Abs(q.y - r.y) > r.w * 0.5f) return true;
		}
		return false;
	}

	public void SetHoverEnable(bool enable) { mHoverEnable = enable; }

	// Stand-in addition for the host: a tap on go (ignored when go is inactive or its collider is
	// disabled, as a ray would miss it). Sets the current camera, touch, hovered and selected
	// objects, then sends OnPress(true), OnPress(false) and OnClick to go's components.
	public static void Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return;
		Collider col = go.GetComponent<Collider>();
		if (col != null && !col.enabled) return;
		currentCamera = mainCamera;
		currentTouchID = 0;
		hoveredObject = go;
		selectedObject = go;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		try { go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); }
		finally { currentTouchID = -100; }
	}
}

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }
	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject t = target != null ? target : gameObject;
		t.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;

	[SerializeField] Color mDefaultColor = Color.white;
	State mState = State.Normal;
	[SerializeField] protected bool mEnabled = true;

	public Color defaultColor { get { return mDefaultColor; } set { mDefaultColor = value; } }
	public virtual bool isEnabled { get { return mEnabled; } set { mEnabled = value; SetState(value ? State.Normal : State.Disabled); } }
	public State state { get { return mState; } set { SetState(value); } }

	/// <summary>
	/// The widget's color changes at once in this stub. NGUI's UIButtonColor tweens to the state
	/// color over its duration and also reacts to hover.
	/// </summary>
	public void SetState(State s)
	{
		mState = s;
		UIWidget w = GetComponent<UIWidget>();
		if (w == null) return;
		w.color = s == State.Hover ? hover : s == State.Pressed ? pressed : s == State.Disabled ? disabledColor : mDefaultColor;
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (mEnabled) SetState(isPressed ? State.Pressed : State.Normal);
	}
}

public class UIButton : UIButtonColor
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	protected virtual void OnClick()
	{
		if (!mEnabled) return;
		UIButton prev = current;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = prev; }
	}
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	[SerializeField] bool mEnabled = true;

	public bool isEnabled
	{
		get { return mEnabled; }
		set
		{
			mEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			SetSprite(value ? normalSprite : disabledSprite);
		}
	}

	void OnPress(bool pressed)
	{
		if (mEnabled) SetSprite(pressed ? pressedSprite : normalSprite);
	}

	void SetSprite(string sp)
	{
		if (target != null && !string.IsNullOrEmpty(sp)) target.spriteName = sp;
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	/// <summary>
	/// Only click, press and drag are forwarded in this stub. NGUI's listener also has hover,
	/// select, drop, scroll and key callbacks.
	/// </summary>
	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VectorDelegate onDrag;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener l = go.GetComponent<UIEventListener>();
		return l != null ? l : go.AddComponent<UIEventListener>();
	}
}

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[Serializable]
	public class Parameter
	{
		public object value { get; set; }
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	[NonSerialized] Callback mCallback;
	[NonSerialized] MethodInfo mMethod;

	public EventDelegate(Callback call) { mCallback = call; }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
		int n = Method == null ? 0 : mMethod.GetParameters().Length;
		mParameters = new Parameter[n];
		for (int i = 0; i < n; i++) mParameters[i] = new Parameter();
	}

	// The target's method of that name (looked up again after a copy).
	MethodInfo Method
	{
		get
		{
			for (Type t = mTarget == null ? null : mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == mMethodName) { mMethod = m; break; }
			return mMethod;
		}
	}

	// One entry per parameter of the target method, filled in by the caller.
	public Parameter[] parameters { get { return mParameters ?? new Parameter[0]; } }

	public bool Execute()
	{
		if (mCallback != null) { mCallback(); return true; }
		if (mTarget == null || Method == null) return false;
		object[] args = new object[mMethod.GetParameters().Length];
		for (int i = 0; i < args.Length && mParameters != null && i < mParameters.Length; i++) args[i] = mParameters[i].value;
		try { mMethod.Invoke(mTarget, args); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		return true;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray()) if (d != null) d.Execute();
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate d = new EventDelegate(callback);
		list.Add(d);
		return d;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		return Add(list, callback);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		return list.RemoveAll(d => d.mCallback == callback) > 0;
	}
}

public class UIInput : MonoBehaviour
{
	public enum InputType { Standard, AutoCorrect, Password }
	public enum KeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
	public enum Validation { None, Integer, Float, Alphanumeric, Username, Name }
	public delegate char OnValidate(string text, int charIndex, char addedChar);

	public static UIInput current;
	public static UIInput selection;

	public UILabel label;
	public int characterLimit;
	public Color activeTextColor = Color.white;
	public Color caretColor = Color.white;
	public InputType inputType = InputType.Standard;
	public KeyboardType keyboardType = KeyboardType.Default;
	public Validation validation = Validation.None;
	public OnValidate onValidate;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
			if (v == mValue) return;
			mValue = v;
			if (label != null) label.text = v;
			Run(onChange);
		}
	}

	public bool isSelected
	{
		get { return selection == this; }
		set { if (value) selection = this; else if (selection == this) selection = null; }
	}

	// Stand-in addition: types text as a keyboard would, each character passing validation.
	public void Insert(string text)
	{
		string v = mValue;
		foreach (char c in text)
		{
			if (characterLimit > 0 && v.Length >= characterLimit) break;
			char ch = Validate(v, v.Length, c);
			if (ch != 0) v += ch;
		}
		value = v;
	}

	// Stand-in addition: the return key.
	public void Submit() { Run(onSubmit); }

	char Validate(string text, int pos, char ch)
	{
		if (onValidate != null) return onValidate(text, pos, ch);
		switch (validation)
		{
			case Validation.Integer: return char.IsDigit(ch) || (ch == '-' && pos == 0) ? ch : (char)0;
			case Validation.Float: return char.IsDigit(ch) || (ch == '-' && pos == 0) || (ch == '.' && !text.Contains(".")) ? ch : (char)0;
			case Validation.Alphanumeric: return (ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9') ? ch : (char)0;
			case Validation.Username: return char.IsLetterOrDigit(ch) && ch < 128 ? char.ToLowerInvariant(ch) : (char)0;
			case Validation.Name: return char.IsLetter(ch) || ch == ' ' || ch == '\'' ? ch : (char)0;
		}
		return ch;
	}

	void Run(List<EventDelegate> list)
	{
		UIInput prev = current;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = prev; }
	}
}

public class UIProgressBar : UIWidgetContainer
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

	[SerializeField] float mValue;

	public FillDirection fillDirection { get; set; }
	public UIWidget foregroundWidget { get; set; }
	public UIWidget backgroundWidget { get; set; }

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			ForceUpdate();
		}
	}

	/// <summary>
	/// Only a Filled foreground sprite follows the value here. NGUI also shrinks other foreground
	/// widgets through their draw region and moves a thumb, and a value change there runs onChange.
	/// </summary>
	public void ForceUpdate()
	{
		UIBasicSprite s = foregroundWidget as UIBasicSprite;
		if (s != null && s.type == UIBasicSprite.Type.Filled) s.fillAmount = mValue;
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}
