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
		new[] { "OffscreenCamera", "Camera", "OffscreenCamera" },
		new[] { "MapRoot" },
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

	// Plain commands in place of a screen: click NAME | frames N | screen | quit
	public static bool Command(string line)
	{
		string[] w = line.Split(new[] { ' ' }, 2);
		switch (w[0]) {
		case "click":
			GameObject go = w.Length > 1 ? GameObject.Find(w[1]) : null;
			if (go == null) Console.WriteLine("no active object " + (w.Length > 1 ? w[1] : ""));
			else UICamera.Click(go);
			Run(1);
			break;
		case "frames":
			Run(w.Length > 1 ? int.Parse(w[1]) : 1);
			break;
		case "screen":
			foreach (UILabel l in UnityEngine.Object.FindObjectsOfType<UILabel>())
				if (l.gameObject.activeInHierarchy) Console.WriteLine(Path(l.transform) + ": " + l.text);
			foreach (Collider c in UnityEngine.Object.FindObjectsOfType<Collider>())
				if (c.gameObject.activeInHierarchy) Console.WriteLine(Path(c.transform) + " [click]");
			break;
		case "cancel-login": // the user cancels the next sign-in
			Facebook.Unity.FB.CancelNextLogin = true;
			break;
		case "quit":
			return false;
		case "":
			break;
		default:
			Console.WriteLine("commands: click NAME | frames N | screen | quit");
			break;
		}
		return true;
	}

	static string Path(Transform t)
	{
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}
}
