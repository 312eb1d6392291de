// The start: does the engine player's part for the game's first scene on the engine stand-in.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	// The first scene's objects that the boot code looks up by name, with their components (type names).
	static readonly string[][] FirstScene = {
		new[] { "UI Root (2D)", "UIRoot" },
		new[] { "UI Root (2D)/Camera", "Camera", "UICamera", "ScClippingCamera" },
		new[] { "UI Root (2D)/StateUIRoot", "UIPanel" },
		// the multiplayer puzzle's parent; screens destroy their anchors on leaving only while it exists (on quit it is gone)
		new[] { "UI Root (2D)/Camera/Anchor", "UIAnchor", "UIPanel" },
		new[] { "OffscreenCamera", "Camera", "OffscreenCamera" },
		new[] { "MapRoot", "UIRoot" },
		new[] { "SoundManager", "SoundManager" },
		new[] { "AdManager", "AdManager" },
		new[] { "GameMain", "GameMain" },
		new[] { "GameStateMain", "GameStateMain" },
		new[] { "LoadingManager", "LoadingManager" },
	};

	public static int Main(string[] args)
	{
		int frames = -1;
		for (int i = 0; i < args.Length - 1; i++) {
			if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
			if (args[i] == "--data") EnginePlayer.DataFolder = args[i + 1];
		}
		LoadFirstScene();
		if (frames >= 0) Run(frames);
		else {
			string line;
			while (!EnginePlayer.QuitRequested && (line = Console.ReadLine()) != null) {
				if (!Command(line.Trim())) break;
			}
		}
		// The player ends the process, whatever threads the game still runs.
		Environment.Exit(0);
		return 0;
	}

	// Creates the scene's objects, then wakes them: Awake and OnEnable run once all exist, as the player does on load.
	public static void LoadFirstScene()
	{
		var made = new System.Collections.Generic.Dictionary<string, GameObject>();
		foreach (string[] o in FirstScene) {
			int slash = o[0].LastIndexOf('/');
			GameObject go = new GameObject(o[0].Substring(slash + 1));
			if (slash < 0) go.SetActive(false);
			else go.transform.parent = made[o[0].Substring(0, slash)].transform;
			made[o[0]] = go;
			if (o[0] == "UI Root (2D)/Camera") go.tag = "MainCamera";
			for (int i = 1; i < o.Length; i++) {
				Type t = Type.GetType(o[i]) ?? Type.GetType("UnityEngine." + o[i]);
				if (t == null) Debug.LogWarning("scene: component " + o[i] + " is not in the build");
				else go.AddComponent(t);
			}
		}
		// NGUI's UI camera sees two units across the screen's height; its roots scale their pixels to that
		made["UI Root (2D)/Camera"].GetComponent<Camera>().orthographic = true;
		made["UI Root (2D)/Camera"].GetComponent<Camera>().orthographicSize = 1f;
		made["MapRoot"].GetComponent<UIRoot>().manualHeight = Screen.height;
		foreach (string[] o in FirstScene)
			if (o[0].IndexOf('/') < 0) made[o[0]].SetActive(true);
	}

	public static void Run(int frames)
	{
		// in real time, as the player runs them: network answers arrive between frames
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		for (int i = 0; i < frames && !EnginePlayer.QuitRequested; i++) {
			EnginePlayer.RunFrame();
			int wait = (int)((i + 1) * 1000 * EnginePlayer.FrameTime - clock.ElapsedMilliseconds);
			if (wait > 0) System.Threading.Thread.Sleep(wait);
		}
	}

	// Plain commands in place of a screen, a finger and the device's keys (README).
	public static bool Command(string line)
	{
		string[] w = line.Split(new[] { ' ' }, 2);
		string arg = w.Length > 1 ? w[1].Trim() : "";
		switch (w[0]) {
		case "click":
			GameObject go = Active(arg);
			if (go != null) UICamera.Click(go);
			Run(1);
			break;
		case "tap":
			go = Active(arg);
			if (go != null) Touch(go, Vector2.zero);
			break;
		case "drag":
			int sp = arg.LastIndexOf(' ');
			Vector2 dir = sp < 0 ? Vector2.zero : Direction(arg.Substring(sp + 1));
			if (dir == Vector2.zero) Console.WriteLine("drag NAME up|down|left|right");
			else if ((go = Active(arg.Substring(0, sp))) != null) Touch(go, dir);
			break;
		case "type":
			string[] nt = arg.Split(new[] { ' ' }, 2);
			go = Active(nt[0]);
			UIInput input = go == null ? null : go.GetComponent<UIInput>() ?? go.GetComponentInChildren<UIInput>();
			if (go != null && input == null) Console.WriteLine(nt[0] + " is no input field");
			if (input == null) break;
			// the keyboard opens on a tap; its text replaces the field's, and its done key submits
			Touch(go, Vector2.zero);
			input.value = "";
			input.Insert(nt.Length > 1 ? nt[1] : "");
			input.Submit();
			Run(1);
			break;
		case "back":
			Input.SetKey(KeyCode.Escape, true);
			Run(2);
			Input.SetKey(KeyCode.Escape, false);
			Run(1);
			break;
		case "pause":
			EnginePlayer.SendFocus(false);
			EnginePlayer.SendPause(true);
			break;
		case "resume":
			EnginePlayer.SendPause(false);
			EnginePlayer.SendFocus(true);
			Run(1);
			break;
		case "webview":
			if (!WebViewObject.Message(arg)) Console.WriteLine("no web view is open");
			Run(1);
			break;
		case "frames":
			Run(arg.Length > 0 ? int.Parse(arg) : 1);
			break;
		case "screen":
			foreach (UILabel l in UnityEngine.Object.FindObjectsOfType<UILabel>())
				if (l.gameObject.activeInHierarchy) Console.WriteLine(Path(l.transform) + ": " + l.text);
			// a number drawn in digit images (a HUD's count, a dialog's), with its value
			foreach (NumberImageString n in UnityEngine.Object.FindObjectsOfType<NumberImageString>())
				if (n.gameObject.activeInHierarchy) Console.WriteLine(Path(n.transform) + ": " + Number(n));
			// the stage's partner: its name and what it acts
			foreach (Companion c in UnityEngine.Object.FindObjectsOfType<Companion>())
				if (c.gameObject.activeInHierarchy) Console.WriteLine(Path(c.transform) + " [partner] " + ((CompanionData)Field(c, "mData")).name + ": " + Field(c, "mCurrentAction"));
			// a puzzle tile with what it shows: its kind and, when it is a special, its form
			foreach (Collider c in UnityEngine.Object.FindObjectsOfType<Collider>()) {
				PuzzleTile t = c.GetComponent<PuzzleTile>();
				string shows = t == null ? "" : ": " + t.getKind() + (t.getForm() == Def.TILE_FORM.NORMAL ? "" : " " + t.getForm());
				if (c.enabled) Console.WriteLine(Path(c.transform) + " [click]" + At(c.gameObject) + shows);
			}
			// the sprites that the game hit-tests itself, from the raw touch
			foreach (SsSprite s in UnityEngine.Object.FindObjectsOfType<SsSprite>())
				if (s.HitIgnoreParts != null && s.bounds.size != Vector3.zero) Console.WriteLine(Path(s.transform) + " [tap]" + At(s.gameObject));
			// what a tutorial points at (its finger and arrows, drawn over their target)
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
				if (t.gameObject.activeInHierarchy && (t.name.StartsWith("TutorialFinger") || t.name.StartsWith("TutorialArrow"))) Console.WriteLine(Path(t) + " [points]" + At(t.gameObject));
			break;
		case "cancel-login": // the user cancels the next sign-in
			Facebook.Unity.FB.CancelNextLogin = true;
			break;
		case "quit":
			// as the player quits: OnApplicationQuit to every object
			Application.Quit();
			return false;
		case "":
			break;
		default:
			Console.WriteLine("commands: click NAME | tap NAME | drag NAME up|down|left|right | type NAME TEXT | back | pause | resume | webview TEXT | cancel-login | frames N | screen | quit");
			break;
		}
		return true;
	}

	// NAME#K: the K-th of the active objects that the name or path names (a dialog may hold two buttons of one name).
	static GameObject Active(string name)
	{
		int hash = name.LastIndexOf('#'), k;
		if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out k)) k = 1;
		else name = name.Substring(0, hash);
		GameObject go = GameObject.Find(name);
		if (go != null && k > 1) {
			go = null;
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
				if (go == null && ("/" + Path(t)).EndsWith("/" + name) && --k == 0) go = t.gameObject;
		}
		if (go == null) Console.WriteLine("no active object " + name);
		return go;
	}

	static Vector2 Direction(string dir)
	{
		return new Vector2(dir == "right" ? 1f : dir == "left" ? -1f : 0f, dir == "up" ? 1f : dir == "down" ? -1f : 0f);
	}

	// What a finger touches of go: its collider, else the parts of its sprite that have a size, else its position.
	static Bounds Box(GameObject go)
	{
		Collider c = go.GetComponent<Collider>();
		SsSprite s = go.GetComponent<SsSprite>();
		return c != null ? c.bounds : s != null && s.bounds.size != Vector3.zero ? s.bounds : new Bounds(go.transform.position, Vector3.zero);
	}

	static string At(GameObject go)
	{
		Vector3 p = UICamera.mainCamera.WorldToScreenPoint(Box(go).center);
		return " at " + Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.y);
	}

	// A finger on go for a tenth of a second, then lifted (a tap); with a direction it first moves that way by go's
	// size, or a quarter of the screen's width if that is more (a swipe: a swap, a page turn). The finger aims at go's
	// middle, or where a collider of go is on top if something covers its middle.
	static void Touch(GameObject go, Vector2 dir)
	{
		Camera cam = UICamera.mainCamera;
		Bounds b = Box(go);
		Vector3 min = cam.WorldToScreenPoint(b.min), size = cam.WorldToScreenPoint(b.max) - min, p = min + size * 0.5f;
		p.z = 0f;
		for (int i = 0; go.GetComponent<Collider>() != null && UICamera.Raycast(p) != go && i < 81; i++) {
			Vector3 q = new Vector3(Mathf.Clamp(min.x + size.x * (i % 9 + 0.5f) / 9f, 0f, Screen.width), Mathf.Clamp(min.y + size.y * (i / 9 + 0.5f) / 9f, 0f, Screen.height), 0f);
			if (UICamera.Raycast(q) == go) p = q;
		}
		if (p.x < 0f || p.y < 0f || p.x > Screen.width || p.y > Screen.height) {
			Console.WriteLine(go.name + " is off the screen" + At(go));
			return;
		}
		GameObject top = UICamera.Raycast(p);
		if (go.GetComponent<Collider>() != null && top != go)
			Console.WriteLine(go.name + (UICamera.Clipped(go.transform, cam.ScreenToWorldPoint(p)) ? " is outside its list's view" : " is under " + (top == null ? "nothing" : Path(top.transform))));
		Input.SetTouch(true, p);
		Run(6);
		float len = Mathf.Max(Mathf.Abs(size.x * dir.x + size.y * dir.y), Screen.width / 4f);
		for (int i = 1; dir != Vector2.zero && i <= 8; i++) {
			Input.SetTouch(true, p + (Vector3)(dir * len * i / 8f));
			Run(1);
		}
		Input.SetTouch(false, p + (Vector3)(dir * len));
		Run(1);
	}

	// The number that digit images show: its serialized value, as the engine's inspector reads it.
	public static int Number(NumberImageString n)
	{
		return (int)Field(n, "mValue");
	}

	static object Field(object o, string name)
	{
		return o.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o);
	}

	static string Path(Transform t)
	{
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}
}
