// Stand-in for the Unity engine (UnityEngine): built-in components (camera, renderers, colliders, audio, particles); they keep what is set and draw or play nothing.

namespace UnityEngine
{
	using System;
	using System.Collections.Generic;
	using UnityEngine.Rendering;

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>()) if (c.enabled && c.tag == "MainCamera") return c;
				return null;
			}
		}
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float depth { get; set; }
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		// Half the view size at distance z in front of the camera.
		Vector2 HalfSize(float z)
		{
			float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
			return new Vector2(h * pixelWidth / pixelHeight, h);
		}
		// The view is placed by the camera's position and rotation; its scale (a UI root's) does not size it.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector2 hs = HalfSize(p.z);
			return transform.position + transform.rotation * new Vector3((p.x / pixelWidth * 2f - 1f) * hs.x, (p.y / pixelHeight * 2f - 1f) * hs.y, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 hs = HalfSize(l.z);
			return new Vector3(hs.x == 0f ? 0f : (l.x / hs.x + 1f) * 0.5f * pixelWidth, hs.y == 0f ? 0f : (l.y / hs.y + 1f) * 0.5f * pixelHeight, l.z);
		}
	}

	public class Renderer : Component
	{
		[SerializeField] Material[] mMaterials = new Material[0];
		bool mOwnCopy;
		public bool enabled { get; set; } = true;
		/// <summary>
		/// True whenever the renderer is enabled and its object active, while Unity reports true
		/// only when some camera sees the renderer.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Material sharedMaterial { get { return mMaterials.Length > 0 ? mMaterials[0] : null; } set { mMaterials = new[] { value }; } }
		public Material material
		{
			get
			{
				// as the engine does: the first read makes the renderer's own copy
				if (mMaterials.Length > 0 && mMaterials[0] != null && !mOwnCopy) { mMaterials[0] = new Material(mMaterials[0]); mOwnCopy = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; mOwnCopy = true; }
		}
		public Material[] materials { get { return (Material[])mMaterials.Clone(); } set { mMaterials = value ?? new Material[0]; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public bool receiveShadows { get; set; } = true;
		public ShadowCastingMode shadowCastingMode { get; set; }
		public LightProbeUsage lightProbeUsage { get; set; }
		/// <summary>
		/// A zero-size box at the object's position here, while Unity gives the world bounds of
		/// what is drawn; the base Collider stub does the same.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}
	public class MeshFilter : Component
	{
		[SerializeField] Mesh mMesh;
		public Mesh sharedMesh { get { return mMesh; } set { mMesh = value; } }
		public Mesh mesh { get { if (mMesh == null) mMesh = new Mesh(); return mMesh; } set { mMesh = value; } }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
	}
	public class Collider2D : Behaviour { }
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
	}
	public class Rigidbody : Component
	{
		public float drag { get; set; }
		public bool isKinematic { get; set; }
	}
	public struct LayerMask
	{
		static readonly string[] sNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static int NameToLayer(string layerName) { return Array.IndexOf(sNames, layerName); }
	}

	public class AudioSource : Behaviour
	{
		bool mPlaying;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get { return mPlaying; } }
		public void Play() { mPlaying = clip != null; }
		public void Stop() { mPlaying = false; }
	}
	public class ParticleSystem : Component
	{
		bool mPlaying;
		MainModule mMain;
		EmissionModule mEmission;
		public ParticleSystem() { mMain = new MainModule(this); mEmission = new EmissionModule(this); }
		[SerializeField] internal bool mLoop = true;
		[SerializeField] internal MinMaxCurve mStartDelay, mRate = new MinMaxCurve(10f);
		public MainModule main { get { return mMain; } }
		public EmissionModule emission { get { return mEmission; } }
		public bool isPlaying { get { return mPlaying; } }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { mPlaying = true; if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Play(false); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { mPlaying = false; if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Stop(false); }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { mPlaying = false; }
		/// <summary>
		/// No particles are emitted, and IsAlive below gives only the playing flag, while Unity's
		/// IsAlive reports whether any particles still live.
		/// </summary>
		public void Emit(int count) { }
		public bool IsAlive() { return mPlaying; }
		public bool IsAlive(bool withChildren) { return mPlaying; }

		public struct MinMaxCurve
		{
			public float constantMin, constantMax;
			public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}
		public struct MainModule
		{
			readonly ParticleSystem mOwner;
			internal MainModule(ParticleSystem p) { mOwner = p; }
			public bool loop { get { return mOwner.mLoop; } set { mOwner.mLoop = value; } }
			public MinMaxCurve startDelay { get { return mOwner.mStartDelay; } set { mOwner.mStartDelay = value; } }
		}
		public struct EmissionModule
		{
			readonly ParticleSystem mOwner;
			internal EmissionModule(ParticleSystem p) { mOwner = p; }
			public MinMaxCurve rateOverTime { get { return mOwner.mRate; } set { mOwner.mRate = value; } }
			public bool enabled { get; set; }
		}
	}

	public class Animator : Behaviour
	{
		public float speed { get; set; } = 1f;
		/// <summary>
		/// The state is ignored, where Unity switches the animator to it.
		/// </summary>
		public void Play(string stateName) { }
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
	public enum LightProbeUsage { Off, BlendProbes, UseProxyVolume }
}
