/*
 * An animated character sprite whose animation parts are re-skinned for each character. Make looks
 * up the character data by index and starts its idle animation. Each ChangeAnime loads an
 * animation by name and rewrites the UVs and vertices of the head, neck and scarf parts to the
 * atlas images that the character's data names. The SetAnime_ methods map poses to the data's
 * animation names, and SetAnime_Get_Win chains a one-shot dash start into the win pose through the
 * finish callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MPUISSWoodStock : UISsSprite 
{
	private MPWoodStockData mData;
	private JALTAROImage mAtlas;
	/// <summary>
	/// Maps part names in an animation to function indices, which GetPartIndex turns into atlas
	/// image indices; parts not listed keep their own images.
	/// </summary>
	private static readonly Dictionary<string, int> partsToFunctionTable = new Dictionary<string, int>
	{
		{
			"wshead00", //head 0 
			0
		},
		{
			"wshead01", //head 1
			1
		},
		{
			"wsneck", //neck
			2
		},
		{
			"wsscarf00", //scarf A
			3
		},
		{
			"wsscarf01", //scarf B
			4
		}
	};
	public static MPUISSWoodStock Make(GameObject _parent, string _objname, int _mpwsindex, Vector3 _pos, int _depth, Vector3 _scl)
	{
		// An index past the character data list is logged and returns null, with no object
		// created.
		if ((int)SingletonMonoBehaviour<GameMain>.Instance.mMPWoodStockData.Count <= _mpwsindex) 
		{
			JALTAROLog.E("MPUISSWoodStock index is Over " + _mpwsindex);
			return null;
    	}
		GameObject gameObject = new GameObject(_objname);
		MPUISSWoodStock mPUISSWoodStock = gameObject.AddComponent<MPUISSWoodStock>();
		gameObject.transform.parent = _parent.transform;
		gameObject.layer = _parent.layer;
		mPUISSWoodStock.mData = SingletonMonoBehaviour<GameMain>.Instance.mMPWoodStockData[_mpwsindex];
		mPUISSWoodStock.Position = _pos;
		mPUISSWoodStock.depth = _depth;
		mPUISSWoodStock.Scale = _scl;
		mPUISSWoodStock.ChangeAnime(mPUISSWoodStock.mData.animeIdle, true, 0);
		return mPUISSWoodStock;
	}
	protected override void Awake()
	{
		base.Awake();
		mAtlas = SDGraphics.LoadImage(Res.IMAGE.MULTIPLAY);
	}
	/// <summary>
	/// Function indices 0 to 4 select the data's table for that part; any other value gives 0.
	/// </summary>
	private int GetPartIndex(int _functionIndex)
	{
		switch (_functionIndex)
		{
			case 0:
				return this.mData.GetPicIDtoPtidxTbl_head0();
			case 1:
				return this.mData.GetPicIDtoPtidxTbl_head1();
			case 2:
				return this.mData.GetPicIDtoPtidxTbl_neck();
			case 3:
				return this.mData.GetPicIDtoPtidxTbl_scarfA();
			case 4:
				return this.mData.GetPicIDtoPtidxTbl_scarfB();
		}
		return 0;
	}
	public bool ChangeAnime(string _animename, bool force, int playCount)
	{
		// The atlas is loaded in Awake; until then nothing changes and false is returned.
		if (this.mAtlas == null) {
			return false;
		}
		SsAnimation ssAnimation = GameMain.LoadMPWoodStockAnimation(_animename);
		// A missing animation clears the current one and still returns true.
		if (ssAnimation == null) 
		{
			this.Animation = null;
			return true;
		}
		if (MPUISSWoodStock.partsToFunctionTable != null) 
		{
			SsPartRes[] partList = ssAnimation.PartList;
			for (int i = 0; i < partList.Length; i++) 
			{
				SsPartRes partRes = partList[i];
				if (!partRes.IsRoot) 
				{
					int functionIndex = -1;
					if (MPUISSWoodStock.partsToFunctionTable.TryGetValue(partRes.Name, out functionIndex)) 
					{
						int partIndex = this.GetPartIndex(functionIndex);
						Vector2 offset = this.mAtlas.GetOffset(partIndex);
						Vector2 size = this.mAtlas.GetSize(partIndex);
						// The UV corners use the same order as the vertices below: top-left,
						// top-right, bottom-right, bottom-left.
						float u0 = offset.x;
						float v0 = offset.y;
						float u1 = offset.x + size.x;
						float v1 = offset.y + size.y;
						partRes.UVs = new Vector2[]
						{
							new Vector2(u0, v1),
							new Vector2(u1, v1),
							new Vector2(u1, v0),
							new Vector2(u0, v0)
						};
						Vector4 pixelPadding = this.mAtlas.GetPixelPadding(partIndex);
						size = this.mAtlas.GetPixelSize(partIndex);
						// The vertex rectangle is the padding-trimmed image placed around the part
						// origin. With origin (20,30), no padding and size 40×50, x spans -20 to
						// 20 and y spans -20 to 30.
						Vector2 origin = new Vector2((float)partRes.OriginX, (float)partRes.OriginY);
						origin.x -= pixelPadding.x;
						origin.y -= pixelPadding.y;
						size.x -= pixelPadding.x + pixelPadding.z;
						size.y -= pixelPadding.y + pixelPadding.w; 
						float left = -origin.x;
						float bottom = -(size.y - origin.y);
						float right = size.x - origin.x;
						float top = origin.y;
						float z = 0f;
						partRes.OrgVertices = new Vector3[]{
							new Vector3(left, top, z),
							new Vector3(right, top, z),
							new Vector3(right, bottom, z),
							new Vector3(left, bottom, z)
						};
					}
				}
			}
		}
		// Materials changed by the old parts are reverted before the new animation is assigned.
		this.CleanupAnimation();
		this.Animation = ssAnimation;
		this.UpdateAlways();
		this.Play();
		this.PlayCount = playCount;
		// An existing BoxCollider is recreated for the new animation; a sprite without one does
		// not get one.
		BoxCollider boxCollider = base.gameObject.GetComponent<BoxCollider>();
		if (boxCollider != null)
		{
			UnityEngine.Object.DestroyImmediate(boxCollider);
			boxCollider = base.gameObject.AddComponent<BoxCollider>();
		}
		return true;
	}
	protected virtual void CleanupAnimation()
	{
		UISsPart[] parts = this.GetParts();
		if (parts != null)
		{
			for (int i = 0; i < parts.Length; i++)
			{
				parts[i].RevertChangedMaterial();
			}
		}
		if (this._materials != null)
		{
			for (int j = 0; j < this._materials.Length; j++)
			{
				this._materials[j] = null;
			}
		}
		this.Animation = null;
	}
	public void SetAnime_IdleA()
	{
		ChangeAnime(mData.animeIdle, false, 0);
	}
	public void SetAnime_IdleB()
	{
		ChangeAnime(mData.animeDashLoop, false, 0);
	}
	public void SetAnime_Get()
	{
		ChangeAnime(mData.animeDashStart, false, 0);
	}
	public void SetAnime_Win()
	{
		ChangeAnime(mData.animeWin, false, 0);
	}
	public void SetAnime_Lose()
	{
		ChangeAnime(mData.animeLose, false, 0);
	}
	public void SetAnime_Sleep()
	{
		ChangeAnime(mData.animeSleep, false, 0);
	}
	/// <summary>
	/// Plays dash start once and replaces any other finish listeners; the handler unsubscribes
	/// itself, so the switch to the win pose happens only once.
	/// </summary>
	public void SetAnime_Get_Win()
	{
		ChangeAnime(mData.animeDashStart, true, 1);
		AnimationFinished = null;
		AnimationFinished += new UISsSprite.AnimationCallback(this.OnAnimationFinshed_To_Win);
	}
	private void OnAnimationFinshed_To_Win(UISsSprite sprite)
	{
		AnimationFinished -= new UISsSprite.AnimationCallback(this.OnAnimationFinshed_To_Win);
		this.SetAnime_Win();
	}
}
