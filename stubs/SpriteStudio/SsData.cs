// Stand-in for SpriteStudio (Ss* animation player): animation data — animation, parts, images, key frames and per-frame attribute values.
using System;
using System.Collections.Generic;
using UnityEngine;

// An animation plays frames 0..EndFrame at FPS; a fresh one is blank (one frame, no parts).
public class SsAnimation : ScriptableObject
{
	public SsPartRes[] PartList = new SsPartRes[0];
	public SsImageFile[] ImageList = new SsImageFile[0];
	public int FPS = 30;
	public int EndFrame;
	public bool UseScaleFactor;
	public float ScaleFactor = 1f;
	public string OriginalPath;
	public bool hvFlipForImageOnly;
	public int ImportedTime, ImportedTimeHigh;

	// Missing art: one blank part (a quad, so one colour for each of its four vertices), nothing to hit.
	public static SsAnimation Placeholder()
	{
		SsAnimation a = CreateInstance<SsAnimation>();
		a.PartList = new[] { new SsPartRes { AnimeRes = a, Name = "blank", FrameNum = 1 } };
		return a;
	}

	// A plain view (<name>.anim): one line a part, "name x y [scale [width height]]", values of frame 0 (y down as in
	// the tool); a part with a size is a picture of that size around its position, which a touch can hit.
	public static SsAnimation Read(string file)
	{
		SsAnimation a = CreateInstance<SsAnimation>();
		List<SsPartRes> parts = new List<SsPartRes>();
		foreach (string line in System.IO.File.ReadAllLines(file)) {
			string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length < 3 || w[0].StartsWith("#")) continue;
			float s = w.Length > 3 ? float.Parse(w[3], System.Globalization.CultureInfo.InvariantCulture) : 1f;
			SsPartRes p = new SsPartRes { AnimeRes = a, Name = w[0], MyId = parts.Count, FrameNum = 1 };
			p.PosXValues = new[] { new SsFloatAttrValue { Value = float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture) } };
			p.PosYValues = new[] { new SsFloatAttrValue { Value = float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture) } };
			p.ScaleXValues = new[] { new SsFloatAttrValue { Value = s } };
			p.ScaleYValues = new[] { new SsFloatAttrValue { Value = s } };
			if (w.Length > 5) {
				p.PicArea = new SsRect { Right = int.Parse(w[4]), Bottom = int.Parse(w[5]) };
				p.OriginX = p.PicArea.Right / 2;
				p.OriginY = p.PicArea.Bottom / 2;
				p.OrgVertices = p.GetVertices(p.PicArea.WH());
			}
			parts.Add(p);
		}
		a.PartList = parts.ToArray();
		return a;
	}
}

public class SsImageFile
{
	public static readonly SsImageFile invalidInstance = new SsImageFile();
	public Texture2D texture;
	public Material[] materials;
	public string path;
	public int width, height, bpp;
}

public class SsRect
{
	public int Left, Top, Right, Bottom;
	public Vector2 WH() { return new Vector2(Right - Left, Bottom - Top); }
}

public class SsPoint
{
	public int X, Y;
}

public class SsColorRef
{
	public byte R, G, B, A;
}

public class SsCurveParams
{
	public SsInterpolationType Type;
	public float StartT, StartV, EndT, EndV;
}

public class SsInheritanceParam
{
	public bool Use;
	public float Rate;
}

public class SsInheritanceState
{
	public SsInheritanceType Type;
	public SsInheritanceParam[] Values;
}

public enum SsKeyAttr { User }
[Flags] public enum SsKeyAttrFlags : uint { }
public enum SsKeyValueType { }

public class SsColorBlendKeyValue
{
	public SsColorBlendTarget Target;
	public SsColorBlendOperation Operation;
	public SsColorRef[] Colors;
	public SsColorBlendKeyValue(int n) { Colors = new SsColorRef[n]; }
}

public class SsVertexKeyValue
{
	public SsPoint[] Vertices;
	public SsVertexKeyValue(int n) { Vertices = new SsPoint[n]; }
}

public class SsPaletteKeyValue
{
	public bool Use;
	public int Page;
	public byte Block;
}

public class SsSoundKeyValue
{
	public SsSoundKeyFlags Flags;
	public byte SoundId, NoteOn, Volume, LoopNum;
	public long UserData;
}

// User data on a key: the upper part is String, the lower one Num (plus optional rect and point).
public class SsUserDataKeyValue : SsAttrValueInterface
{
	public bool IsNum, IsRect, IsPoint, IsString;
	public int Num;
	public SsRect Rect;
	public SsPoint Point;
	public string String;
	public SsAttrValueInterface Clone() { return (SsAttrValueInterface)MemberwiseClone(); }
}

public interface SsKeyFrameInterface
{
	int Time { get; }
}

public class SsKeyFrameBase<T> : SsKeyFrameInterface
{
	public T Value { get; set; }
	public int Time { get; set; }
	public SsKeyValueType ValueType { get; set; }
	public SsCurveParams Curve { get; set; }
}

public class SsBoolKeyFrame : SsKeyFrameBase<bool> { }
public class SsIntKeyFrame : SsKeyFrameBase<int> { }
public class SsFloatKeyFrame : SsKeyFrameBase<float> { }
public class SsPointKeyFrame : SsKeyFrameBase<SsPoint> { }
public class SsPaletteKeyFrame : SsKeyFrameBase<SsPaletteKeyValue> { }
public class SsColorBlendKeyFrame : SsKeyFrameBase<SsColorBlendKeyValue> { }
public class SsVertexKeyFrame : SsKeyFrameBase<SsVertexKeyValue> { }
public class SsUserDataKeyFrame : SsKeyFrameBase<SsUserDataKeyValue> { }
public class SsSoundKeyFrame : SsKeyFrameBase<SsSoundKeyValue> { }

// A frame's value: its own Value, or (RefKeyIndex >= 0) the value of that key.
public class SsAttrValueBase<T, K> : SsAttrValue where K : SsKeyFrameInterface
{
	public T Value { get; set; }
	public int RefKeyIndex { get; set; } = -1;
	public bool HasValue { get { return RefKeyIndex < 0; } }
	public void SetValue(object v) { Value = (T)v; RefKeyIndex = -1; }
}

public class SsBoolAttrValue : SsAttrValueBase<bool, SsBoolKeyFrame> { }
public class SsIntAttrValue : SsAttrValueBase<int, SsIntKeyFrame> { }
public class SsFloatAttrValue : SsAttrValueBase<float, SsFloatKeyFrame> { }
public class SsPointAttrValue : SsAttrValueBase<SsPoint, SsPointKeyFrame> { }
public class SsPaletteAttrValue : SsAttrValueBase<SsPaletteKeyValue, SsPaletteKeyFrame> { }
public class SsColorBlendAttrValue : SsAttrValueBase<SsColorBlendKeyValue, SsColorBlendKeyFrame> { }
public class SsVertexAttrValue : SsAttrValueBase<SsVertexKeyValue, SsVertexKeyFrame> { }
public class SsUserDataAttrValue : SsAttrValueBase<SsUserDataKeyValue, SsUserDataKeyFrame> { }
public class SsSoundAttrValue : SsAttrValueBase<SsSoundKeyValue, SsSoundKeyFrame> { }

public class SsPartRes
{
	public SsAnimation AnimeRes;
	public string Name;
	public SsPartType Type;
	public SsRect PicArea = new SsRect();
	public int OriginX, OriginY, MyId, ParentId, ChildNum, SrcObjId, FrameNum;
	public SsSourceObjectType SrcObjType;
	public SsAlphaBlendOperation AlphaBlendType;
	public SsInheritanceState InheritState;
	public SsImageFile imageFile;
	public Vector3[] OrgVertices;
	public Vector2[] UVs;
	public SsKeyAttrFlags _hasAttrFlags;
	public bool HasTrancparency;
	public bool IsRoot { get { return Type == SsPartType.Root; } }

	public List<SsFloatKeyFrame> PosXKeys = new(), PosYKeys = new(), AngleKeys = new(), ScaleXKeys = new(), ScaleYKeys = new(), TransKeys = new();
	public List<SsIntKeyFrame> PrioKeys = new(), ImageOffsetXKeys = new(), ImageOffsetYKeys = new(), ImageOffsetWKeys = new(), ImageOffsetHKeys = new(), OriginOffsetXKeys = new(), OriginOffsetYKeys = new();
	public List<SsBoolKeyFrame> FlipHKeys = new(), FlipVKeys = new(), HideKeys = new();
	public List<SsColorBlendKeyFrame> PartsColKeys = new();
	public List<SsPaletteKeyFrame> PartsPalKeys = new();
	public List<SsVertexKeyFrame> VertexKeys = new();
	public List<SsUserDataKeyFrame> UserKeys = new();
	public List<SsSoundKeyFrame> SoundKeys = new();

	public SsFloatAttrValue[] PosXValues = { }, PosYValues = { }, AngleValues = { }, ScaleXValues = { }, ScaleYValues = { }, TransValues = { };
	public SsIntAttrValue[] PrioValues = { }, ImageOffsetXValues = { }, ImageOffsetYValues = { }, ImageOffsetWValues = { }, ImageOffsetHValues = { }, OriginOffsetXValues = { }, OriginOffsetYValues = { };
	public SsBoolAttrValue[] FlipHValues = { }, FlipVValues = { }, HideValues = { };
	public SsColorBlendAttrValue[] PartsColValues = { };
	public SsPaletteAttrValue[] PartsPalValues = { };
	public SsVertexAttrValue[] VertexValues = { };
	public SsUserDataAttrValue[] UserValues = { };
	public SsSoundAttrValue[] SoundValues = { };

	static T At<T, K>(SsAttrValueBase<T, K>[] a, List<K> keys, int frame, T none) where K : SsKeyFrameBase<T>
	{
		if (a.Length == 0) return none;
		SsAttrValueBase<T, K> v = a[frame < a.Length && frame >= 0 ? frame : 0];
		return v.HasValue ? v.Value : keys[v.RefKeyIndex].Value;
	}
	public float PosX(int frame) { return At(PosXValues, PosXKeys, frame, 0f); }
	public float PosY(int frame) { return At(PosYValues, PosYKeys, frame, 0f); }
	public float ScaleX(int frame) { return At(ScaleXValues, ScaleXKeys, frame, 1f); }
	public float ScaleY(int frame) { return At(ScaleYValues, ScaleYKeys, frame, 1f); }

	/// <summary>
	/// The attr argument is ignored: the user data values come back for any attribute, and GetKey
	/// below likewise always reads UserKeys. The SpriteStudio player returns the value array of the
	/// attribute that is asked for.
	/// </summary>
	public SsAttrValue[] GetAttrValues(SsKeyAttr attr) { return UserValues; }
	public SsKeyFrameInterface GetKey(SsKeyAttr attr, int index) { return UserKeys[index]; }

	// UVs of the picture area on the part's image, corners in the order of GetVertices.
	public void CalcUVs(int ofsX, int ofsY, int ofsW, int ofsH)
	{
		float w = Math.Max(1, imageFile != null ? imageFile.width : 1), h = Math.Max(1, imageFile != null ? imageFile.height : 1);
		float u0 = (PicArea.Left + ofsX) / w, u1 = (PicArea.Right + ofsX + ofsW) / w;
		float v0 = 1f - (PicArea.Top + ofsY) / h, v1 = 1f - (PicArea.Bottom + ofsY + ofsH) / h;
		UVs = new Vector2[] { new Vector2(u0, v0), new Vector2(u1, v0), new Vector2(u1, v1), new Vector2(u0, v1) };
	}

	// Quad of the given size around the origin: top-left, top-right, bottom-right, bottom-left.
	public Vector3[] GetVertices(Vector2 size)
	{
		float l = -OriginX, r = size.x - OriginX, t = OriginY, b = -(size.y - OriginY);
		return new Vector3[] { new Vector3(l, t, 0f), new Vector3(r, t, 0f), new Vector3(r, b, 0f), new Vector3(l, b, 0f) };
	}
}
