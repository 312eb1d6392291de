// Stand-in for the Unity engine (UnityEngine): Resources, TextAsset, AssetBundle and the asset types (textures, materials, meshes, sprites, fonts, audio clips).

namespace UnityEngine
{
	using System;
	using System.Collections.Generic;
	using System.IO;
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
			if (!IsArt(type)) return null;
			Object o;
			if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(2, 2);
			else if (type == typeof(Material)) o = new Material((Shader)null);
			else if (type == typeof(Sprite)) o = Sprite.Create(new Texture2D(2, 2), new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f));
			else o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		// A prefab kept as a plain view (<name>.prefab): one line an object, "path/of/object: Component, Component",
		// the root first. Its objects are an asset, outside the scene, with their components' default values.
		static GameObject LoadPrefab(string file)
		{
			GameObject root = null;
			foreach (string line in File.ReadAllLines(file)) {
				if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
				string[] kv = line.Split(':');
				string path = kv[0].Trim();
				GameObject go = new GameObject(Path.GetFileName(path), true);
				go.mTransform = (Transform)EnginePlayer.NewComponent(typeof(Transform), go);
				go.mComponents.Add(go.mTransform);
				if (root == null) root = go;
				else {
					Transform parent = path.IndexOf('/') < 0 ? root.mTransform : root.mTransform.Find(Path.GetDirectoryName(path).Replace('\\', '/'));
					go.mTransform.mParent = parent;
					parent.mChildren.Add(go.mTransform);
				}
				if (kv.Length < 2) continue;
				foreach (string n in kv[1].Split(',')) {
					if (n.Trim().Length == 0) continue;
					Type t = Type.GetType(n.Trim()) ?? Type.GetType("UnityEngine." + n.Trim());
					Component c = EnginePlayer.NewComponent(t, go);
					go.mComponents.Add(c);
					if (c is MonoBehaviour) EnginePlayer.sBehaviours.Remove((MonoBehaviour)c);
				}
			}
			root.name = Path.GetFileNameWithoutExtension(file);
			return root;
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
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest(Load(path, type)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> kv in new List<KeyValuePair<string, Object>>(sCache))
				if (ReferenceEquals(kv.Value, assetToUnload)) sCache.Remove(kv.Key);
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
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

	public class AssetBundle : Object
	{
		public static AssetBundle LoadFromFile(string path) { return null; }
		public static AssetBundle LoadFromMemory(byte[] binary) { return null; }
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest(); }
		public T LoadAsset<T>(string name) where T : Object { return null; }
		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return new AssetBundleRequest(); }
		public void Unload(bool unloadAllLoadedObjects) { mDestroyed = true; }
	}
	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get { return null; } }
	}
	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get { return null; } }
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
		public byte[] EncodeToJPG() { return EncodeToPNG(); }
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
		public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
		public float length { get; set; }
	}
}
