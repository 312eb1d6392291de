/*
 * Builds and keeps a single static mesh of quads that draws the puzzle board's background tiles
 * from a 2D grid of attribute infos, taking sprites from an atlas. Make creates the GameObject,
 * sets its references, builds the geometry through Init and then calls MakeArray, which builds it
 * again and queues every quad for an appearance update. InitForArray lays out one quad per NORMAL
 * or EDGE cell, with placeholder UVs and clear colors. SetPart records flip flags per quad index
 * and raises Modified. Update then applies them through UpdateMesh, which writes atlas UVs and
 * skin colors, and clears the queue.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class PuzzleBackGrounds : MonoBehaviour
{
	/// <summary>
	/// Flip flags waiting to be applied to one quad on the next Update.
	/// </summary>
	class UpdateInfo
	{
		public bool hflipped;
		public bool vflipped;
	}

	const float BORDER = 1.0f;

	public GameMain mGame;
	public PuzzleManager mManager;
	/// <summary>
	/// Indexed [y, x], so GetLength(0) is the row count.
	/// </summary>
	PuzzleAttributeInfo[,] mBackgroundInfos;

	public JALTAROImage mAtlas;
	/// <summary>
	/// Order sets each quad's index: all NORMAL cells first, then all EDGE cells, row by row. The
	/// indices given to SetPart point into this list.
	/// </summary>
	List<PuzzleAttributeInfo> mPAs = new List<PuzzleAttributeInfo>();
	/// <summary>
	/// Pending updates keyed by quad index. SetPart replaces an existing entry, so the latest flags
	/// for an index win.
	/// </summary>
	Dictionary<int, UpdateInfo> mUpdateCache = new Dictionary<int, UpdateInfo>();


	MeshFilter mMeshFilter;
	MeshRenderer mMeshRenderer;
	Mesh mMesh;
	Material mMaterial;

	public bool Modified
	{
		get
		{
			return mModified;
		}

		set
		{
			mModified = value;
		}
	}

	/// <summary>
	/// AddComponent runs Awake right away, so the mesh and material exist before Init uses them.
	/// </summary>
	public static PuzzleBackGrounds Make(GameObject _parent, GameMain _gameMain, PuzzleManager _manager, JALTAROImage _atlas, PuzzleAttributeInfo[,] _backgroundObject, Vector3 _position)
	{
		GameObject GoPuzzleBackGrounds = new GameObject("GoPuzzleBackGrounds");
		GoPuzzleBackGrounds.transform.parent = _parent.transform;
		GoPuzzleBackGrounds.layer = _parent.layer;

		PuzzleBackGrounds seBackGrounds = GoPuzzleBackGrounds.AddComponent<PuzzleBackGrounds>();
		{
			seBackGrounds.mGame = _gameMain;
			seBackGrounds.mManager = _manager;
			seBackGrounds.mAtlas= _atlas;
			seBackGrounds.mBackgroundInfos = _backgroundObject;
			seBackGrounds.Init();

			// Array
			seBackGrounds.MakeArray();


			seBackGrounds.gameObject.transform.localPosition = _position;
			seBackGrounds.gameObject.transform.localScale = Vector3.one;

		}

		return seBackGrounds;
	}

	void Awake()
	{
		gameObject.isStatic = true;
		mMeshFilter = GetComponent<MeshFilter>();
		mMeshRenderer = GetComponent<MeshRenderer>();
		mMesh = new Mesh();
		mMaterial = new Material(SDGraphics.DefaultShader);
	}

	void OnDestroy()
	{
		// The mesh and material were created in Awake and belong only to this component, so they
		// are destroyed with it.
		SDGraphics.SafeDestroy( mMeshFilter.sharedMesh );
		SDGraphics.SafeDestroy( mMeshRenderer.sharedMaterial );
	}

	void InitForArray()
	{
		// mAtlas must really be a BIJNGUIImage, or this cast throws InvalidCastException.
		BIJNGUIImage atlas = (BIJNGUIImage)mAtlas;
		// 表示物・反映対象物のリストを作成。
		mPAs.Clear();
		// NORMAL
		for( int y = 0, ny = mBackgroundInfos.GetLength(0); y != ny; y++ )
		{
			for( int x = 0, nx = mBackgroundInfos.GetLength(1); x != nx; x++ )
			{
				PuzzleAttributeInfo pa = mBackgroundInfos[y,x];
				if (pa != null && pa.kind == Def.TILE_KIND.NORMAL)
				{
					// Each cell's grid position is written back onto the info, because
					// GetSpriteIndex and GetDefaultCoords read it.
					pa.pos = new IntVector2(x,y);
					mPAs.Add(pa);
				}
			}
		}
		// EDGE
		for( int y = 0, ny = mBackgroundInfos.GetLength(0); y != ny; y++ )
		{
			for( int x = 0, nx = mBackgroundInfos.GetLength(1); x != nx; x++ )
			{
				PuzzleAttributeInfo pa = mBackgroundInfos[y,x];
				if (pa != null && pa.kind == Def.TILE_KIND.EDGE)
				{
					pa.pos = new IntVector2(x,y);
					mPAs.Add(pa);
				}
			}
		}
		int count = mPAs.Count;

		float z = gameObject.transform.localPosition.z;
		Vector3[] vertices = new Vector3[count * 4];
		Vector2[] uvs = new Vector2[count * 4];
		int[] triangles = new int[count * 2 * 3];
		Color32[] colors = new Color32[count * 4];

		for (int i = 0; i < count; i++)
		{
			PuzzleAttributeInfo pa = mPAs[i];

			int spriteIndexToDraw = GetSpriteIndex(pa);
			Vector2 defaultCoords = mManager.GetDefaultCoords( pa.pos );
			Vector2 pixelSize = atlas.GetPixelSize(spriteIndexToDraw) * Def.TILE_SCALE;
			Vector4 pixelPadding = atlas.GetPixelPadding(spriteIndexToDraw);
			// Each quad is centred on the cell's default coordinates and sized by the scaled
			// sprite, then trimmed by padding. For example, centre x 100, scaled width 40 and left
			// padding 2 give left = 100 - 20 + 2 = 82.
			float left = defaultCoords.x - pixelSize.x / 2 + pixelPadding.x;
			float top = defaultCoords.y + pixelSize.y / 2 + pixelPadding.y;
			float right = defaultCoords.x + pixelSize.x / 2 - pixelPadding.z;
			float bottom = defaultCoords.y - pixelSize.y / 2 - pixelPadding.w;
			vertices[i * 4 + 0] = new Vector3(left, bottom, z);
			vertices[i * 4 + 1] = new Vector3(right, bottom, z);
			vertices[i * 4 + 2] = new Vector3(left, top, z);
			vertices[i * 4 + 3] = new Vector3(right, top, z);

			uvs[i * 4 + 0] = new Vector2(0, 0);
			uvs[i * 4 + 1] = new Vector2(1, 0);
			uvs[i * 4 + 2] = new Vector2(0, 1);
			uvs[i * 4 + 3] = new Vector2(1, 1);

			// Each quad is two triangles, (2,1,0) and (2,3,1), over its four vertices: 0
			// bottom-left, 1 bottom-right, 2 top-left, 3 top-right.
			triangles[i * 6 + 0] = i * 4 + 2;
			triangles[i * 6 + 1] = i * 4 + 1;
			triangles[i * 6 + 2] = i * 4 + 0;
			triangles[i * 6 + 3] = i * 4 + 2;
			triangles[i * 6 + 4] = i * 4 + 3;
			triangles[i * 6 + 5] = i * 4 + 1;

			// Quads stay invisible until UpdateMesh gives them a color.
			colors[i * 4 + 0] = Color.clear;
			colors[i * 4 + 1] = Color.clear;
			colors[i * 4 + 2] = Color.clear;
			colors[i * 4 + 3] = Color.clear;
		}

		mMesh.vertices = vertices;
		mMesh.uv = uvs;
		mMesh.triangles = triangles;
		mMesh.colors32 = colors;
		mMesh.RecalculateNormals();
		mMesh.RecalculateBounds();
		mInitialized = true;

		mMeshFilter.sharedMesh = mMesh;
		mMeshRenderer.sharedMaterial = mMaterial;
	}

	int GetSpriteIndex(PuzzleAttributeInfo pa)
	{
		Def.TILE_KIND type = pa.kind;
		int spriteIndexToDraw = 0;
		// An EDGE cell looks at its eight neighbours through DIR_OFS. Only cells that pass
		// CheckArea are read, so the array index stays in range.
		if (type == Def.TILE_KIND.EDGE)
		{
			// ナナメ処理用追加。
			int[] hitTestResult = new int[8];
			spriteIndexToDraw = 65;
			for (int j = 0; j < 8; j++)
			{
				if (mManager.CheckArea(new IntVector2(pa.pos.x + Def.DIR_OFS[j].x, pa.pos.y + Def.DIR_OFS[j].y)))
				{
					PuzzleAttributeInfo p = mBackgroundInfos[pa.pos.y + Def.DIR_OFS[j].y, pa.pos.x + Def.DIR_OFS[j].x];
					if (p != null && p.kind == Def.TILE_KIND.NORMAL)
					{
						hitTestResult[j] = 1;
					}
				}
			}
			// Neighbours 0, 2, 4 and 6 form a 4-bit mask. If neighbours 0 and 4 are NORMAL, number
			// is 1 + 4 = 5. The column (x+y)%2 picks one of two variants in a checkerboard
			// pattern.
			int number = hitTestResult[0] + (hitTestResult[2] * 2) + (hitTestResult[4] * 4) + (hitTestResult[6] * 8);
			if (number > 0)
			{
				spriteIndexToDraw = Def.EDGE_NAME[number, (pa.pos.x + pa.pos.y) % 2];
			}
			else if (hitTestResult[ 1 ] != 0)
			{
				spriteIndexToDraw = 9;
			}
			else if (hitTestResult[ 3 ] != 0)
			{
				spriteIndexToDraw = 7;
			}
			else if (hitTestResult[ 5 ] != 0)
			{
				spriteIndexToDraw = 6;
			}
			else if (hitTestResult[ 7 ] != 0)
			{
				spriteIndexToDraw = 8;
			}
		}
		else
		{
			// Non-edge tiles use the first image index listed for their kind in the tile data.
			spriteIndexToDraw = mGame.mTileData[(int)pa.kind].imageIndecies[0];
		}
		return spriteIndexToDraw;
	}
		
	public void Init()
	{
		InitForArray();
	}

	public void Uninit()
	{
	}

	public void SetPart(int tileIndex, bool hflipped, bool vflipped)
	{
		UpdateInfo info = new UpdateInfo();
		info.hflipped = hflipped;
		info.vflipped = vflipped;
		if (!mUpdateCache.ContainsKey(tileIndex))
		{
			mUpdateCache.Add(tileIndex, info);
		}
		else
		{
			mUpdateCache[tileIndex] = info;
		}
		
		Modified = true;
	}

	void Start()
	{
		// Start runs after Make has set this to true, so the first UpdateMesh recalculates normals
		// and bounds again.
		mInitialized = false;
	}

	void Update()
	{
		// Changes are applied at most once per frame, and only when SetPart has queued some.
		if (Modified)
		{
			UpdateMesh();

			mUpdateCache.Clear();

			Modified = false;
		}
	}

	void DebugOut()
	{
		if( Debug.isDebugBuild )
		{
		}

	}

	void UpdateMesh()
	{
		JALTAROImage atlas = mAtlas;

		// The offset and scale are reset so that the UVs from the atlas map straight onto the
		// whole texture.
		mMeshRenderer.sharedMaterial.mainTexture = atlas.Texture;
		mMeshRenderer.sharedMaterial.mainTextureOffset = new Vector2(0, 0);//新テクスチャの0〜1取得
		mMeshRenderer.sharedMaterial.mainTextureScale = new Vector2(1, 1);//新テクスチャの0〜1取得

		Vector2[] uvs = mMesh.uv;
		Color32[] colors = mMesh.colors32;
		foreach (KeyValuePair<int, UpdateInfo> pair in mUpdateCache)
		{
			int index = pair.Key;
			// Each key must be a valid index into mPAs.
			PuzzleAttributeInfo pa = mPAs[index];
			UpdateInfo info = pair.Value;
			
			bool flipH = info.hflipped;
			bool flipV = info.vflipped;
			
			int spriteIndexToDraw = GetSpriteIndex(pa);
			
			Color colorToDraw = Color.clear;
			if (pa.kind == Def.TILE_KIND.NORMAL)
			{
				// Any exception while reading the current skin, such as an index out of range,
				// falls back to a fixed panel color.
				try
				{
					colorToDraw = mGame.mSkinData[mGame.mSkinIndex].panelColor;
				}
				catch (System.Exception)
				{
					colorToDraw = new Color(0.4392157f, 0.1647059f, 0.1647059f);
				}
			}
			else if (pa.kind == Def.TILE_KIND.EDGE)
			{			
				try
				{
					colorToDraw = mGame.mSkinData[mGame.mSkinIndex].edgeColor;
				}
				catch (System.Exception)
				{
					colorToDraw = new Color(0.1764706f, 0.0f, 0.0f);
				}
			}
			
			Vector2 resizedOffset = atlas.GetOffset(spriteIndexToDraw);
			Vector2 resizedSize = atlas.GetSize(spriteIndexToDraw);
			
			float left, top, right, bottom;
			// Without flips, vertex 0 (bottom-left) gets the atlas offset and vertex 3 gets offset
			// plus size. A flip swaps the two ends on its axis, so the sprite is mirrored.
			if (flipH)
			{
				if (flipV)
				{
					left = resizedOffset.x + resizedSize.x;
					top = resizedOffset.y + resizedSize.y;
					right = resizedOffset.x;
					bottom = resizedOffset.y;
				}
				else
				{
					left = resizedOffset.x + resizedSize.x;
					top = resizedOffset.y;
					right = resizedOffset.x;
					bottom = resizedOffset.y + resizedSize.y;
				}
			}
			else
			{
				if (flipV)
				{
					left = resizedOffset.x;
					top = resizedOffset.y + resizedSize.y;
					right = resizedOffset.x + resizedSize.x;
					bottom = resizedOffset.y;
				}
				else
				{
					left = resizedOffset.x;
					top = resizedOffset.y;
					right = resizedOffset.x + resizedSize.x;
					bottom = resizedOffset.y + resizedSize.y;
				}
			}
			uvs[index * 4 + 0] = new Vector2(left, top);
			uvs[index * 4 + 1] = new Vector2(right, top);
			uvs[index * 4 + 2] = new Vector2(left, bottom);
			uvs[index * 4 + 3] = new Vector2(right, bottom);
			
			colors[index * 4 + 0] = colorToDraw;
			colors[index * 4 + 1] = colorToDraw;
			colors[index * 4 + 2] = colorToDraw;
			colors[index * 4 + 3] = colorToDraw;
		}
		
		mMesh.uv = uvs;
		mMesh.colors32 = colors;
		// Only UVs and colors change here, so normals and bounds are recalculated only once.
		if (!mInitialized)
		{
			mMesh.RecalculateNormals();
			mMesh.RecalculateBounds();
			mInitialized = true;
		}
		
		// Assigning the mesh to the filter again makes the filter use the updated UVs and colors.
		mMeshFilter.sharedMesh = mMesh;
	}

	public void MakeArray()
	{
		// Rebuilds the geometry, then queues every quad unflipped so that the next Update gives
		// each one its sprite and color.
		InitForArray();

		for (int i = 0; i < mPAs.Count; i++)
		{
			SetPart(i, false, false);
		}
	}

	/// <summary>
	/// Set by SetPart and cleared by Update after the queue is applied.
	/// </summary>
	private bool mModified = false;
	/// <summary>
	/// Tells UpdateMesh whether normals and bounds still need a recalculation.
	/// </summary>
	private bool mInitialized = false;
}
