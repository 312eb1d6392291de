/*
 * Builds one Unity mesh with a quad per registered sprite, using rectangles and padding from
 * PackImage. Resister and Unregister change the shared sprite list under a lock and set Modified.
 * The next Update then rebuilds the mesh through UpdateMesh and UpdateSubmesh. Contains hit-tests
 * screen points against the vertices of that last rebuild. Awake must fetch the components before
 * Init, because Init writes to both of them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mesh based sprite Renderer. This class can make and animate the sprite that is based on Mesh.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class JALTAROSpriteManager : MonoBehaviour 
{
	/// <summary>
	/// This comparer compare sprites JALTAROSpriteObejects by "Z" value.
	/// </summary>
	private class ZOrder : IComparer<JALTAROSpriteObject>
	{
		public int Delta = 1;
		
		public ZOrder()
		{
			
		}
		
		public int Compare(JALTAROSpriteObject s1, JALTAROSpriteObject s2)
		{
			return Delta * (int)(s1.Z - s2.Z);
		}
	}

	private List<JALTAROSpriteObject> mSprites = new List<JALTAROSpriteObject>();
	private MeshFilter mMeshFilter;
	private MeshRenderer mMeshRenderer;
	
	[UnityEngine.SerializeField, HideInInspector] private Camera mCamera;
	
	private bool mModified;
	private Material mMaterial;

	public JALTAROImage PackImage;
	
	[JALTAROExposeProperty]
	public Camera Camera 
	{ 
		get { return mCamera; }
		set { mCamera = value; }
	}
	
	public bool Modified 
	{ 
		get { return mModified; }
		set { mModified = value; }
	}

	/// <summary>
	/// Init runs from here so that the mesh and material exist before any rebuild. Uninit in
	/// OnDestroy releases them.
	/// </summary>
	private void Awake()
	{
		mMeshFilter = GetComponent<MeshFilter>();
		mMeshRenderer = GetComponent<MeshRenderer>();
		Init();
	}

	private void OnDestroy()
	{
		Uninit();
	}

	/// <summary>
	/// Modified is cleared even when UpdateMesh returns early for a null PackImage. After PackImage
	/// is assigned, Modified must be set again before the mesh is built.
	/// </summary>
	private void Update()
	{
		if (Modified)
		{
			UpdateMesh();
			Modified = false;
	    }
	}

	public virtual void Init()
	{
		mMaterial = new Material(Shader.Find("JALTARO/JALTARO2DAlpha")) as Material;
		mMeshFilter.mesh = new Mesh();
		mMeshRenderer.material = mMaterial;
	}

	public virtual void Uninit()
	{
		// The class runs in edit mode, where Destroy cannot be used, so the editor destroys
		// immediately.
		if (Application.isEditor)
		{
			DestroyImmediate(mMeshFilter.mesh);
			DestroyImmediate(mMeshRenderer.material);
		}
		else
		{
			Destroy(mMeshFilter.mesh);
			Destroy(mMeshRenderer.material);
		}
	}

	/// <summary>
	/// Resister the sprite object to sprite manager.
	/// </summary>
	/// <param name="sprite">JALTAROSpriteObject.</param>
	public void Resister(JALTAROSpriteObject sprite)
	{
		lock (mSprites)
		{
			if (!mSprites.Contains(sprite))
			{
				mSprites.Add(sprite);
				Modified = true;
			}
		}
	}

	public void Unregister(JALTAROSpriteObject sprite)
	{
		lock (mSprites)
		{
			if (mSprites.Contains(sprite))
			{
				mSprites.Remove(sprite);
				Modified = true;
			}
		}
	}

	/// <summary>
	/// Takes a snapshot under the lock so the rebuild and hit-test can walk the array without
	/// holding it. Sprites whose GameObject is inactive in the hierarchy are skipped.
	/// </summary>
	private JALTAROSpriteObject[] GetSprites()
	{
		JALTAROSpriteObject[] spobjs;
		lock (mSprites)
		{
			List<JALTAROSpriteObject> sprites = new List<JALTAROSpriteObject>(mSprites.Count);
			foreach (JALTAROSpriteObject s in mSprites)
			{
				if (s.gameObject.activeInHierarchy)
				{
					sprites.Add(s);
				}
			}
			spobjs = sprites.ToArray();
		}
		return spobjs;
	}

	private void UpdateMesh()
	{
		if (PackImage == null)
			return;
		
		// The offset and scale are reset to identity so that UV values taken from PackImage map
		// directly onto the texture.
		if (mMeshRenderer.material.mainTexture != PackImage.Texture)
		{
			mMeshRenderer.material.mainTexture = PackImage.Texture;	
			mMeshRenderer.material.mainTextureOffset = new Vector2(0f,0f);
			mMeshRenderer.material.mainTextureScale = new Vector2(1f, 1f);
		}
		
		Vector3[] meshVertices = new Vector3[mSprites.Count * 4];
		Vector2[] meshUVs = new Vector2[mSprites.Count * 4];
		int[] meshTriangles = new int[mSprites.Count * 3 * 2];

		JALTAROSpriteObject[] spriteObjects = GetSprites ();
		
		for (int i = 0; i < spriteObjects.Length; ++i)
		{
			JALTAROSpriteObject sprite = spriteObjects[i];
			
			// A sprite failing this test keeps all four vertices and UVs at zero. Its triangles
			// are still written below.
			if (sprite.Index == -1 || PackImage.Contains (sprite.Index))
			{
				Vector2 offset = PackImage.GetOffset (sprite.Index);
				Vector2 size = PackImage.GetSize (sprite.Index);

				// UV
				if (sprite.Flip)
				{
					meshUVs[i * 4] = new Vector2 (offset.x + size.x, offset.y);
					meshUVs[i * 4 + 1] = new Vector2 (offset.x, offset.y);
					meshUVs[i * 4 + 2] = new Vector2 (offset.x + size.x, offset.y + size.y);
					meshUVs[i * 4 + 3] = new Vector2 (offset.x, offset.y + size.y);
				}
				else
				{
					meshUVs[i * 4] = new Vector2 (offset.x, offset.y);
					meshUVs[i * 4 + 1] = new Vector2 (offset.x + size.x, offset.y);
					meshUVs[i * 4 + 2] = new Vector2 (offset.x, offset.y + size.y);
					meshUVs[i * 4 + 3] = new Vector2 (offset.x + size.x, offset.y + size.y);
				}

				// Vertices are set only for AutoResize sprites. Any other sprite keeps zeroed
				// vertices at the origin.
				if (sprite.AutoResize)
				{
					// with padding.
					Vector2 pixelSize = PackImage.GetPixelSize (sprite.Index);
					Vector4 pixelPad = PackImage.GetPixelPadding(sprite.Index);

					float vw_2 = pixelSize.x / 2f;
					float vh_2 = pixelSize.y / 2f;
					float dx = 0f;
					float dy = 0f;
					
					// The horizontal shift moves the quad's left or right edge onto Position, with
					// padding widening the gap. For example, a TopLeft sprite of 100x40 pixels
					// with zero padding, zero AnchorOffset, Scale 1 and Position (10,5) gets dx=50
					// and dy=-40. Vertex 0 is then (10,-35) and vertex 3 is (110,5).
					switch (sprite.Anchor)
					{
					case JALTAROSpriteObject.AnchorFlags.TopLeft:
					case JALTAROSpriteObject.AnchorFlags.MiddleLeft:
					case JALTAROSpriteObject.AnchorFlags.BottomLeft:
						dx = vw_2 + pixelPad.z;
						break;
						
					case JALTAROSpriteObject.AnchorFlags.TopRight:
					case JALTAROSpriteObject.AnchorFlags.MiddleRight:
					case JALTAROSpriteObject.AnchorFlags.BottomRight:
						dx = -(vw_2 + pixelPad.x);
						break;
						
					case JALTAROSpriteObject.AnchorFlags.TopCenter:
					case JALTAROSpriteObject.AnchorFlags.MiddleCenter:
					case JALTAROSpriteObject.AnchorFlags.BottomCenter:
						break;
					}
					
					// Top anchors shift the quad down and bottom anchors shift it up, so the named
					// edge sits at Position.
					switch (sprite.Anchor)
					{
					case JALTAROSpriteObject.AnchorFlags.TopLeft:
					case JALTAROSpriteObject.AnchorFlags.TopCenter:
					case JALTAROSpriteObject.AnchorFlags.TopRight:
						dy = -(vh_2 + pixelPad.y);
						break;
						
					case JALTAROSpriteObject.AnchorFlags.BottomLeft:
					case JALTAROSpriteObject.AnchorFlags.BottomCenter:
					case JALTAROSpriteObject.AnchorFlags.BottomRight:
						dy = (vh_2 + pixelPad.w);
						break;
						
					case JALTAROSpriteObject.AnchorFlags.MiddleLeft:
					case JALTAROSpriteObject.AnchorFlags.MiddleCenter:
					case JALTAROSpriteObject.AnchorFlags.MiddleRight:
						break;
					}

					dx += sprite.AnchorOffset.x;
					dy += sprite.AnchorOffset.y;

					meshVertices[i * 4] = new Vector3((-vw_2 + dx) * sprite.Scale.x + sprite.Position.x, 
					                                 (-vh_2 + dy) * sprite.Scale.y + sprite.Position.y, sprite.Position.z);
					meshVertices[i * 4 + 1] = new Vector3((vw_2 + dx) * sprite.Scale.x + sprite.Position.x, 
					                                      (-vh_2 + dy) * sprite.Scale.y + sprite.Position.y, sprite.Position.z);;
					meshVertices[i * 4 + 2] = new Vector3((-vw_2 + dx) * sprite.Scale.x + sprite.Position.x, 
					                                      (vh_2 + dy) * sprite.Scale.y + sprite.Position.y, sprite.Position.z);
					meshVertices[i * 4 + 3] = new Vector3((vw_2 + dx) * sprite.Scale.x+ sprite.Position.x, 
					                                      (vh_2 + dy) * sprite.Scale.y + sprite.Position.y, sprite.Position.z);
				}
			}
			
			// Each quad becomes two triangles, (2,1,0) and (2,3,1). UpdateSubmesh repeats this
			// same winding for each submesh.
			meshTriangles[i * 6] = i * 4 + 2;
			meshTriangles[i * 6 + 1] = i * 4 + 1;
			meshTriangles[i * 6 + 2] = i * 4;
			meshTriangles[i * 6 + 3] = i * 4 + 2;
			meshTriangles[i * 6 + 4] = i * 4 + 3;
			meshTriangles[i * 6 + 5] = i * 4 + 1;
		}

		// Update Mesh
		mMeshFilter.mesh.vertices = meshVertices;
		mMeshFilter.mesh.uv = meshUVs;
		mMeshFilter.mesh.triangles = meshTriangles;
		mMeshFilter.mesh.RecalculateNormals();
		mMeshFilter.mesh.RecalculateBounds();
		
		UpdateSubmesh(spriteObjects);
	}

	/// <summary>
	/// each sprite mesh has own submesh.
	/// </summary>
	/// <param name="sprites">Sprites.</param>
	private void UpdateSubmesh(JALTAROSpriteObject[] sprites)
	{
		int[] meshIndexes = new int[6]; 

		// Each sprite gets one submesh. Every material slot holds the same mMaterial instance, so
		// the texture settings land on one shared material.
		mMeshFilter.mesh.subMeshCount = sprites.Length;
		Material[] mats = new Material[mMeshFilter.mesh.subMeshCount];
		
		for (int i = 0; i < sprites.Length; ++i)
		{
			meshIndexes[0] = i * 4 + 2;
			meshIndexes[1] = i * 4 + 1;
			meshIndexes[2] = i * 4;
			meshIndexes[3] = i * 4 + 2;
			meshIndexes[4] = i * 4 + 3;
			meshIndexes[5] = i * 4 + 1;
			
			mMeshFilter.mesh.SetTriangles(meshIndexes, i);
			
			mats[i] = mMaterial;
			mats[i].mainTexture = PackImage.Texture;
			mats[i].mainTextureOffset = new Vector2(0f,0f);
			mats[i].mainTextureScale = new Vector2(1f, 1f);
		}
		mMeshRenderer.materials = mats;
	}

	/// <summary>
	/// returns clickable and top level sprite object contains that point.
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public JALTAROSpriteObject Contains(float x, float y)
	{
		Matrix4x4 localToWorldMatrix = transform.localToWorldMatrix;
		JALTAROSpriteObject[] objs = GetSprites ();
		
		// The sprites are walked in list order and the first clickable hit is returned. Quad i is
		// read from the mesh as the i-th active sprite, so the active set must match the last
		// rebuild.
		for (int i = 0; i < objs.Length; ++i)
		{
			JALTAROSpriteObject sprite = objs[i];
			
			if (sprite.Clickable)
			{
				// Vertex 0 is the lowest corner and vertex 3 the highest one, so after projection
				// they bound the screen rectangle.
				Vector3 leftTop = localToWorldMatrix.MultiplyPoint(mMeshFilter.mesh.vertices[i * 4]);
				Vector3 rightBottom = localToWorldMatrix.MultiplyPoint(mMeshFilter.mesh.vertices[i * 4 + 3]);
				Vector3 lt = this.Camera.WorldToScreenPoint (leftTop);
				Vector3 rb = this.Camera.WorldToScreenPoint (rightBottom);
				if (lt.x <= x && rb.x >= x && lt.y <= y && rb.y >= y)
				{
					return sprite;
				}
			}
		}
		
		return null;
	}
}
