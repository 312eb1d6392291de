// Stand-in for the Unity engine (UnityEngine): Resources, TextAsset, AssetBundle and the asset types (textures, materials, meshes, sprites, fonts, audio clips).

namespace UnityEngine
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Reflection;
	using System.Text;

	public static class Resources
	{
		static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();
		internal static void Forget() { sCache.Clear(); }

		// The file (or folder) for a Resources path: name without extension, case ignored as on the device.
		static string Find(string path, bool folder)
		{
			string cur = EnginePlayer.ResourcesFolder;
			if (cur == null || string.IsNullOrEmpty(path)) return null;
			string[] parts = path.Replace('\\', '/').Trim('/').Split('/');
			for (int i = 0; i < parts.Length; i++) {
				string next = null;
				bool last = i == parts.Length - 1;
				foreach (string d in Directory.GetDirectories(cur)) if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) next = d;
				if (last && !folder) {
					next = null;
					foreach (string f in Directory.GetFiles(cur))
						if (!f.EndsWith(".meta") && string.Equals(Path.GetFileNameWithoutExtension(f), parts[i], StringComparison.OrdinalIgnoreCase)) return f;
				}
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}
		static bool IsArt(Type t)
		{
			// an asset object such as an animation counts as art too
			return typeof(Texture).IsAssignableFrom(t) || t == typeof(Material) || t == typeof(AudioClip) || t == typeof(Font) || t == typeof(Sprite) || typeof(ScriptableObject).IsAssignableFrom(t);
		}
		static Object Make(string path, Type type)
		{
			string name = Path.GetFileName(path);
			string file = Find(path, false);
			if (file != null && file.EndsWith(".prefab") && (type == typeof(Object) || type == typeof(GameObject))) return LoadPrefab(file);
			if (file != null && file.EndsWith(".anim") && type == typeof(SsAnimation)) { SsAnimation a = SsAnimation.Read(file); a.name = name; return a; }
			if (file != null && (type == typeof(Object) || type == typeof(TextAsset))) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
			// When no file matches, an art type still gets a blank placeholder through Blank,
			// where Unity returns null for a missing asset; only a type that is not art gives null
			// here.
			return Blank(type, name);
		}

		// A prefab kept as a plain view (<name>.prefab): its objects are an asset, outside the scene.
		static GameObject LoadPrefab(string file)
		{
			GameObject root = View.Read(File.ReadAllLines(file), false)[0];
			root.name = Path.GetFileNameWithoutExtension(file);
			return root;
		}

		// A blank placeholder for missing art of that type, or null for a type that is no art.
		internal static Object Blank(Type type, string name)
		{
			if (!IsArt(type)) return null;
			Object o;
			if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(2, 2);
			else if (type == typeof(Material)) o = new Material((Shader)null);
			else if (type == typeof(Sprite)) o = Sprite.Create(new Texture2D(2, 2), new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f));
			else if (type == typeof(SsAnimation)) o = SsAnimation.Placeholder();
			else o = (Object)Activator.CreateInstance(type, true);
			if (o is ScriptableObject) FillSerialized(o);
			o.name = name;
			return o;
		}

		// A blank asset as the engine's serializer makes it: an array of serializable classes holds blank instances, not nulls.
		static void FillSerialized(object o)
		{
			foreach (System.Reflection.FieldInfo f in o.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)) {
				Array a = f.GetValue(o) as Array;
				Type e = a == null ? null : a.GetType().GetElementType();
				if (e == null || !e.IsClass || !e.IsSerializable || e == typeof(string) || typeof(Object).IsAssignableFrom(e)) continue;
				for (int i = 0; i < a.Length; i++)
					if (a.GetValue(i) == null) { object x = Activator.CreateInstance(e, true); FillSerialized(x); a.SetValue(x, i); }
			}
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + ":" + path;
			Object o;
			if (sCache.TryGetValue(key, out o) && o != null) return o;
			o = Make(path, systemTypeInstance);
			if (o != null) sCache[key] = o;
			return o;
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static T[] LoadAll<T>(string path) where T : Object { return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o); }
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type type)
		{
			List<Object> r = new List<Object>();
			Object one = Load(path, type);
			if (one != null && Find(path, false) != null) r.Add(one);
			string root = EnginePlayer.ResourcesFolder, dir = Find(path, true);
			// The folder's files are gathered only for Object or TextAsset, each as a TextAsset.
			// Unity returns every asset of the asked type in the folder, so other types find at
			// most the single asset at the path.
			if (dir != null && (type == typeof(Object) || type == typeof(TextAsset)))
				foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories)) {
					if (f.EndsWith(".meta")) continue;
					string rel = Path.GetRelativePath(root, f).Replace('\\', '/');
					rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
					Object o = Load(rel, type);
					if (o != null && !r.Contains(o)) r.Add(o);
				}
			return r.ToArray();
		}
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		/// <summary>
		/// The asset is loaded at once, and the request is already done, since
		/// AsyncOperation.isDone is always true in this stub; Unity loads in the background and
		/// finishes on a later frame.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest(Load(path, type)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> kv in new List<KeyValuePair<string, Object>>(sCache))
				if (ReferenceEquals(kv.Value, assetToUnload)) sCache.Remove(kv.Key);
		}
		/// <summary>
		/// Nothing is unloaded, and the returned operation is already done; Unity frees the assets
		/// that nothing refers to.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	// A plain view: one line an object, "path/of/object: Component, Component" (components with default values),
	// or a field line "path/of/object: Component.field = VALUE" (VALUE "@path" another object of the view, "@" its root,
	// "@a, @b" an array or list; an asset's Resources path; "x y [z]" a vector; else text converted to the field's type;
	// "GameObject.activeSelf = false" an object that starts inactive). "#" starts a comment. Its objects are assets,
	// outside the scene. A prefab has one root, its first line; in an asset bundle each path without "/" starts an asset.
	internal static class View
	{
		public static List<GameObject> Read(IEnumerable<string> lines, bool manyRoots)
		{
			List<GameObject> roots = new List<GameObject>();
			Dictionary<string, GameObject> paths = null;
			List<Action> fields = new List<Action>();
			foreach (string line in lines) {
				int colon = line.IndexOf(':');
				if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
				string path = (colon < 0 ? line : line.Substring(0, colon)).Trim(), rest = colon < 0 ? "" : line.Substring(colon + 1);
				if (paths == null || !paths.ContainsKey(path)) {
					if (roots.Count == 0 || manyRoots && path.IndexOf('/') < 0) {
						roots.Add(New(path, null));
						paths = new Dictionary<string, GameObject> { { "", roots[roots.Count - 1] }, { path, roots[roots.Count - 1] } };
					} else {
						// in a bundle a child's path may start with its asset's name
						string rel = manyRoots && path.StartsWith(paths[""].name + "/") ? path.Substring(path.IndexOf('/') + 1) : path;
						int slash = rel.LastIndexOf('/');
						paths[path] = New(Path.GetFileName(rel), slash < 0 ? paths[""].mTransform : paths[""].mTransform.Find(rel.Substring(0, slash)));
					}
				}
				GameObject go = paths[path];
				int eq = rest.IndexOf('=');
				if (eq >= 0) {
					Dictionary<string, GameObject> view = paths;
					string field = rest.Substring(0, eq).Trim(), value = rest.Substring(eq + 1).Trim();
					fields.Add(() => SetField(go, field, value, view));
					continue;
				}
				foreach (string n in rest.Split(',')) {
					if (n.Trim().Length == 0) continue;
					Type t = Type.GetType(n.Trim()) ?? Type.GetType("UnityEngine." + n.Trim());
					Component c = EnginePlayer.NewComponent(t, go);
					go.mComponents.Add(c);
					if (c is MonoBehaviour) EnginePlayer.sBehaviours.Remove((MonoBehaviour)c);
				}
			}
			foreach (Action f in fields) f();
			return roots;
		}

		static GameObject New(string name, Transform parent)
		{
			GameObject go = new GameObject(name, true);
			go.mTransform = (Transform)EnginePlayer.NewComponent(typeof(Transform), go);
			go.mComponents.Add(go.mTransform);
			if (parent != null) { go.mTransform.mParent = parent; parent.mChildren.Add(go.mTransform); }
			return go;
		}

		// "Component.field": a field or property of that component of go, from its declaring type up;
		// "Component.array[i].field": a field of element i of an array of plain data rows, made as needed.
		static void SetField(GameObject go, string spec, string value, Dictionary<string, GameObject> view)
		{
			if (spec == "GameObject.activeSelf") { go.mActiveSelf = bool.Parse(value); return; }
			int dot = spec.LastIndexOf('.', spec.IndexOf('[') < 0 ? spec.Length - 1 : spec.IndexOf('['));
			string type = spec.Substring(0, dot).Trim(), name = spec.Substring(dot + 1).Trim();
			Component c = go.mComponents.Find(x => x.GetType().Name == type || x.GetType().FullName == type);
			if (c == null) throw new InvalidDataException("view: " + go.name + " has no " + type);
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			object o = c;
			for (int b; (b = name.IndexOf('[')) >= 0; name = name.Substring(name.IndexOf("].") + 2)) {
				FieldInfo rows = o.GetType().GetField(name.Substring(0, b), all & ~BindingFlags.DeclaredOnly);
				int i = int.Parse(name.Substring(b + 1, name.IndexOf(']') - b - 1));
				Array a = (Array)rows.GetValue(o);
				if (a == null || a.Length <= i) { Array n = Array.CreateInstance(rows.FieldType.GetElementType(), i + 1); if (a != null) a.CopyTo(n, 0); rows.SetValue(o, a = n); }
				if (a.GetValue(i) == null) a.SetValue(Activator.CreateInstance(rows.FieldType.GetElementType()), i);
				o = a.GetValue(i);
			}
			for (Type t = o.GetType(); t != null; t = t.BaseType) {
				FieldInfo f = t.GetField(name, all);
				if (f != null) { f.SetValue(o, Value(f.FieldType, value, view)); return; }
				PropertyInfo p = t.GetProperty(name, all);
				if (p != null && p.CanWrite) { p.SetValue(o, Value(p.PropertyType, value, view)); return; }
			}
			throw new InvalidDataException("view: " + type + " has no field " + name);
		}

		static object Value(Type type, string value, Dictionary<string, GameObject> view)
		{
			if (!value.StartsWith("@")) {
				// an asset (such as another view, or a component of one) by its Resources path
				if (typeof(Component).IsAssignableFrom(type)) return ((GameObject)Resources.Load(value, typeof(GameObject))).GetComponent(type);
				if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(value, type);
				if (type.IsEnum) return Enum.Parse(type, value);
				// a position or size: "x y" or "x y z"
				if (type == typeof(Vector3) || type == typeof(Vector2)) {
					float[] f = Array.ConvertAll(value.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries), x => float.Parse(x, CultureInfo.InvariantCulture));
					Vector3 v = new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0f);
					return type == typeof(Vector3) ? (object)v : (Vector2)v;
				}
				return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}
			bool many = type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
			Type one = type.IsArray ? type.GetElementType() : many ? type.GetGenericArguments()[0] : type;
			IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(one));
			foreach (string r in value.Split(',')) {
				GameObject go = view[r.Trim().Substring(1).Trim()];
				items.Add(one == typeof(GameObject) ? go : one == typeof(Transform) ? go.mTransform : (object)go.GetComponent(one));
			}
			if (!many) return items[0];
			if (!type.IsArray) return items;
			Array a = Array.CreateInstance(one, items.Count);
			items.CopyTo(a, 0);
			return a;
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		readonly Object mAsset;
		internal ResourceRequest(Object asset) { mAsset = asset; }
		public Object asset { get { return mAsset; } }
	}

	public class TextAsset : Object
	{
		readonly byte[] mBytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { mBytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { mBytes = bytes; }
		public byte[] bytes { get { return mBytes; } }
		public string text
		{
			get
			{
				int skip = mBytes.Length >= 3 && mBytes[0] == 0xEF && mBytes[1] == 0xBB && mBytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(mBytes, skip, mBytes.Length - skip);
			}
		}
		public override string ToString() { return text; }
	}

	// A bundle file is a plain view (View) whose first line is "# asset bundle (plain view)": each asset is an object
	// with its children, built once on opening; art named by an asset is a blank placeholder. Any other file is no bundle.
	public class AssetBundle : Object
	{
		public const string Header = "# asset bundle (plain view)";
		readonly List<GameObject> mAssets;
		AssetBundle(List<GameObject> assets) { mAssets = assets; }

		public static AssetBundle LoadFromFile(string path) { return File.Exists(path) ? LoadFromMemory(File.ReadAllBytes(path)) : null; }
		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			string[] lines = new TextAsset(binary ?? new byte[0]).text.Replace("\r\n", "\n").Split('\n');
			return lines[0].Trim() == Header ? new AssetBundle(View.Read(lines, true)) : null;
		}
		/// <summary>
		/// The bundle is read at once, so the request already holds it; Unity reads it in the
		/// background.
		/// </summary>
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest(LoadFromFile(path)); }
		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
		public Object LoadAsset(string name, Type type)
		{
			GameObject go = mDestroyed ? null : mAssets.Find(a => string.Equals(a.name, name, StringComparison.OrdinalIgnoreCase));
			if (go == null) return null;
			if (type.IsAssignableFrom(typeof(GameObject))) return go;
			if (typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return Resources.Blank(type, go.name);
		}
		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return new AssetBundleRequest(LoadAsset<T>(name)); }
		public void Unload(bool unloadAllLoadedObjects)
		{
			mDestroyed = true;
			if (unloadAllLoadedObjects) foreach (GameObject a in mAssets) EnginePlayer.DestroyNow(a);
		}
	}
	public class AssetBundleRequest : ResourceRequest
	{
		internal AssetBundleRequest(Object asset) : base(asset) { }
	}
	public class AssetBundleCreateRequest : AsyncOperation
	{
		readonly AssetBundle mBundle;
		internal AssetBundleCreateRequest(AssetBundle bundle) { mBundle = bundle; }
		public AssetBundle assetBundle { get { return mBundle; } }
	}

	public enum TextureFormat { ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
	}

	public class Texture2D : Texture
	{
		Color32[] mPixels;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			this.width = width; this.height = height; this.format = format;
			mPixels = new Color32[Math.Max(0, width * height)];
		}
		public TextureFormat format { get; private set; }
		public bool Resize(int w, int h) { width = w; height = h; mPixels = new Color32[w * h]; return true; }
		// Reads the size from a PNG or JPEG header; the pixels stay blank.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 0x50) {
				Resize((data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19], (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23]);
				return true;
			}
			if (data[0] == 0xFF && data[1] == 0xD8) {
				for (int i = 2; i + 9 < data.Length; ) {
					if (data[i] != 0xFF) { i++; continue; }
					int m = data[i + 1], len = (data[i + 2] << 8) | data[i + 3];
					if (m >= 0xC0 && m <= 0xC3) { Resize((data[i + 7] << 8) | data[i + 8], (data[i + 5] << 8) | data[i + 6]); return true; }
					i += 2 + len;
				}
				Resize(8, 8);
				return true;
			}
			return false;
		}
		public byte[] EncodeToPNG() { return Png.Encode(width, height, mPixels); }
		/// <summary>
		/// Unlike Unity, which encodes a JPEG, this stub returns the same PNG bytes as EncodeToPNG.
		/// </summary>
		public byte[] EncodeToJPG() { return EncodeToPNG(); }
		/// <summary>
		/// The body is empty, so no screen pixels are copied into the texture, unlike Unity, which
		/// reads them from the render target.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		public Color[] GetPixels() { return Array.ConvertAll(mPixels, p => (Color)p); }
		public void SetPixels(Color[] colors) { for (int i = 0; i < colors.Length && i < mPixels.Length; i++) mPixels[i] = colors[i]; }
	}

	// Minimal PNG writer (uncompressed deflate blocks), so that saved pictures are valid files.
	static class Png
	{
		public static byte[] Encode(int w, int h, Color32[] px)
		{
			MemoryStream raw = new MemoryStream();
			for (int y = h - 1; y >= 0; y--) {
				raw.WriteByte(0);
				for (int x = 0; x < w; x++) { Color32 c = px[y * w + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
			}
			byte[] data = raw.ToArray();
			MemoryStream z = new MemoryStream();
			z.WriteByte(0x78); z.WriteByte(0x01);
			int pos = 0;
			do {
				int n = Math.Min(65535, data.Length - pos);
				z.WriteByte((byte)(pos + n >= data.Length ? 1 : 0));
				z.WriteByte((byte)n); z.WriteByte((byte)(n >> 8)); z.WriteByte((byte)~n); z.WriteByte((byte)(~n >> 8));
				z.Write(data, pos, n);
				pos += n;
			} while (pos < data.Length);
			uint a = 1, b = 0;
			foreach (byte d in data) { a = (a + d) % 65521; b = (b + a) % 65521; }
			Be(z, (b << 16) | a);
			MemoryStream o = new MemoryStream();
			o.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			MemoryStream hdr = new MemoryStream();
			Be(hdr, (uint)w); Be(hdr, (uint)h); hdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
			Chunk(o, "IHDR", hdr.ToArray()); Chunk(o, "IDAT", z.ToArray()); Chunk(o, "IEND", new byte[0]);
			return o.ToArray();
		}
		static void Be(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
		static void Chunk(Stream s, string type, byte[] data)
		{
			Be(s, (uint)data.Length);
			byte[] t = Encoding.ASCII.GetBytes(type);
			s.Write(t, 0, 4); s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte[] part in new[] { t, data })
				foreach (byte d in part) { crc ^= d; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			Be(s, ~crc);
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();
		/// <summary>
		/// A name with no shader behind it still gives a shader here, made once per name and then
		/// reused, unlike Unity, which returns null when it finds no shader by that name.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!sShaders.TryGetValue(name, out s) || s == null) { s = new Shader(); s.name = name; sShaders[name] = s; }
			return s;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> mProps = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; if (shader != null) name = shader.name; }
		public Material(Material source)
		{
			shader = source.shader; name = source.name; color = source.color; mainTexture = source.mainTexture; renderQueue = source.renderQueue;
			mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
			foreach (KeyValuePair<string, object> kv in source.mProps) mProps[kv.Key] = kv.Value;
		}
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public int renderQueue { get; set; } = 2000;
		object Get(string n) { object v; mProps.TryGetValue(n, out v); return v; }
		public void SetFloat(string n, float v) { mProps[n] = v; }
		public void SetVector(string n, Vector4 v) { mProps[n] = v; }
	}

	public class Mesh : Object
	{
		int[][] mSubs = new int[1][] { new int[0] };
		public Mesh() { vertices = new Vector3[0]; uv = new Vector2[0]; colors32 = new Color32[0]; normals = new Vector3[0]; }
		public Vector3[] vertices { get; set; }
		public Vector2[] uv { get; set; }
		public Color32[] colors32 { get; set; }
		public Color[] colors { get { return Array.ConvertAll(colors32 ?? new Color32[0], c => (Color)c); } set { colors32 = Array.ConvertAll(value ?? new Color[0], c => (Color32)c); } }
		public Vector3[] normals { get; set; }
		public int[] triangles { get { return mSubs[0]; } set { mSubs[0] = value ?? new int[0]; } }
		public int vertexCount { get { return vertices == null ? 0 : vertices.Length; } }
		public Bounds bounds { get; set; }
		public int subMeshCount
		{
			get { return mSubs.Length; }
			set { int[][] n = new int[Math.Max(1, value)][]; for (int i = 0; i < n.Length; i++) n[i] = i < mSubs.Length ? mSubs[i] : new int[0]; mSubs = n; }
		}
		public void SetTriangles(int[] t, int submesh) { if (submesh >= mSubs.Length) subMeshCount = submesh + 1; mSubs[submesh] = t; }
		public void Clear() { Clear(true); }
		public void Clear(bool keepVertexLayout) { vertices = new Vector3[0]; uv = new Vector2[0]; colors32 = new Color32[0]; normals = new Vector3[0]; mSubs = new int[1][] { new int[0] }; }
		/// <summary>
		/// Every normal becomes a zero vector here, one per vertex; Unity instead computes them
		/// from the triangles and vertices.
		/// </summary>
		public void RecalculateNormals() { normals = new Vector3[vertexCount]; }
		public void RecalculateBounds()
		{
			if (vertexCount == 0) { bounds = new Bounds(); return; }
			Vector3 mn = vertices[0], mx = vertices[0];
			foreach (Vector3 v in vertices) { mn = Vector3.Min(mn, v); mx = Vector3.Max(mx, v); }
			Bounds b = new Bounds(); b.SetMinMax(mn, mx); bounds = b;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite s = new Sprite();
			s.texture = texture; s.rect = rect; s.pivot = pivot; s.pixelsPerUnit = pixelsPerUnit;
			if (texture != null) s.name = texture.name;
			return s;
		}
	}

	public class Font : Object
	{
		public Font() { }
		public Material material { get; set; }
	}

	public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }
	public class AudioClip : Object
	{
		/// <summary>
		/// A clip always reports Loaded here, while in Unity the state moves through Unloaded,
		/// Loading and Loaded, or ends in Failed.
		/// </summary>
		public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
		public float length { get; set; }
	}
}
