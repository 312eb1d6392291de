// Stand-in for NGUI (UI library): rects, widgets, sprites, labels, textures, atlas, panel, root, anchor.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;
	[SerializeField] Transform mAnchor;

	public abstract float alpha { get; set; }

	// Anchors are kept as set; nothing is laid out from them.
	public void SetAnchor(Transform t) { mAnchor = t; }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	public bool autoResizeBoxCollider;
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;

	// Serialized fields, so copies made by Instantiate keep them.
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;
	[SerializeField] protected Pivot mPivot = Pivot.Center;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public virtual Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public int width { get { return mWidth; } set { SetDimensions(value, mHeight); } }
	public int height { get { return mHeight; } set { SetDimensions(mWidth, value); } }
	/// <summary>
	/// Only the widget's own color alpha and active state count here. NGUI's isVisible also
	/// requires its panel to show the widget and uses the alpha multiplied through its parents.
	/// </summary>
	public bool isVisible { get { return enabled && gameObject.activeInHierarchy && mColor.a > 0.001f; } }
	public virtual Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector2 p = NGUIMath.GetPivotOffset(mPivot);
			float x0 = -p.x * mWidth, y0 = -p.y * mHeight;
			return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
		}
	}

	/// <summary>
	/// keepAspectRatio is ignored and sizes are not clamped to a minimum here, unlike NGUI's
	/// widget.
	/// </summary>
	public void SetDimensions(int w, int h)
	{
		mWidth = w;
		mHeight = h;
		if (autoResizeBoxCollider) ResizeCollider();
	}

	protected void ResizeCollider()
	{
		BoxCollider bc = GetComponent<BoxCollider>();
		if (bc == null) return;
		Vector4 d = drawingDimensions;
		bc.center = new Vector3((d.x + d.z) * 0.5f, (d.y + d.w) * 0.5f, bc.center.z);
		bc.size = new Vector3(Mathf.Abs(d.z - d.x), Mathf.Abs(d.w - d.y), bc.size.z);
	}
}

public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
	public enum AdvancedType { Invisible, Sliced, Tiled }
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	public AdvancedType centerType = AdvancedType.Sliced;
	public AdvancedType leftType = AdvancedType.Sliced;
	public AdvancedType rightType = AdvancedType.Sliced;
	public AdvancedType bottomType = AdvancedType.Sliced;
	public AdvancedType topType = AdvancedType.Sliced;

	[SerializeField] Type mType = Type.Simple;
	[SerializeField] float mFillAmount = 1f;

	public virtual Type type { get { return mType; } set { mType = value; } }
	public FillDirection fillDirection { get; set; } = FillDirection.Radial360;
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
	public Flip flip { get; set; }
}

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

	public UISpriteData GetAtlasSprite()
	{
		return mAtlas == null ? null : mAtlas.GetSprite(mSpriteName);
	}
}

public class UITexture : UIBasicSprite
{
	public virtual Texture mainTexture { get; set; }
	public virtual Material material { get; set; }
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
	public enum Effect { None, Shadow, Outline, Outline8 }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] int mSpacingX, mSpacingY;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;

	public UIFont bitmapFont { get; set; }
	public int maxLineCount { get; set; }
	public NGUIText.Alignment alignment { get; set; }
	public Effect effectStyle { get; set; }
	public Vector2 effectDistance { get; set; } = Vector2.one;
	public Color effectColor { get; set; } = Color.black;

	public string text { get { return mText; } set { mText = value ?? ""; Fit(); } }
	public int fontSize { get { return mFontSize; } set { mFontSize = value; Fit(); } }
	public int spacingX { get { return mSpacingX; } set { mSpacingX = value; Fit(); } }
	public int spacingY { get { return mSpacingY; } set { mSpacingY = value; Fit(); } }
	public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; Fit(); } }
	public override Vector2 localSize { get { Fit(); return base.localSize; } }

	// A plain estimate: ASCII characters are half the font size wide, others full; lines wrap at the
	// width unless the label resizes freely.
	public Vector2 printedSize
	{
		get
		{
			float max = mOverflow == Overflow.ResizeFreely || mWidth <= 0 ? float.MaxValue : mWidth;
			float w = 0f, x = 0f;
			int lines = 1;
			foreach (char c in mText)
			{
				if (c == '\n') { lines++; x = 0f; continue; }
				float cw = (c < 128 ? mFontSize * 0.5f : mFontSize) + mSpacingX;
				if (x > 0f && x + cw > max) { lines++; x = 0f; }
				x += cw;
				if (x > w) w = x;
			}
			if (maxLineCount > 0 && lines > maxLineCount) lines = maxLineCount;
			return new Vector2(w, lines * mFontSize + (lines - 1) * mSpacingY);
		}
	}

	/// <summary>
	/// ShrinkContent and ClampContent change nothing in this stub, whereas NGUI shrinks the font or
	/// cuts the text to fit.
	/// </summary>
	void Fit()
	{
		if (mOverflow == Overflow.ResizeFreely)
		{
			Vector2 s = printedSize;
			SetDimensions(Mathf.CeilToInt(s.x), Mathf.CeilToInt(s.y));
		}
		else if (mOverflow == Overflow.ResizeHeight)
		{
			SetDimensions(mWidth, Mathf.CeilToInt(printedSize.y));
		}
	}
}

[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
	public int borderLeft, borderRight, borderTop, borderBottom;
	public int paddingLeft, paddingRight, paddingTop, paddingBottom;
}

public class UIAtlas : MonoBehaviour
{
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	[SerializeField] Material mMaterial;
	// the side of a blank placeholder's sprites: its view may give the size that its art's sprites have
	[SerializeField] int mBlankSize = 2;
	// an atlas whose art is missing has a blank material and texture
	public Material spriteMaterial { get { return mMaterial ?? (mMaterial = new Material((Shader)null) { mainTexture = new Texture2D(2, 2) }); } set { mMaterial = value; } }
	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value; } }

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name) || mSprites == null) return null;
		foreach (UISpriteData s in mSprites) if (s != null && s.name == name) return s;
		// NGUI returns null for any name its atlas lacks; only this stub adds sprites.
		if (mBlank == null) mBlank = mSprites.Count == 0;
		if (mBlank == true) {
			// a blank placeholder atlas (its art is missing) holds a blank sprite for every name asked
			UISpriteData b = new UISpriteData { name = name, width = mBlankSize, height = mBlankSize };
			mSprites.Add(b);
			return b;
		}
		return null;
	}

	bool? mBlank;
}

public class UIFont : MonoBehaviour
{
}

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }

	// Nothing is drawn, so there are no draw calls to release.
	public static void ReleaseInactive() { }
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get; set; }
	public int sortingOrder { get; set; }
	public UIDrawCall.Clipping clipping { get; set; }
	public Vector4 baseClipRegion { get; set; }
	public Vector2 clipSoftness { get; set; } = new Vector2(4f, 4f);
	public Vector2 clipOffset { get; set; }

	// The clip region moved by the clip offset: (centre x, centre y, width, height).
	public Vector4 finalClipRegion
	{
		get
		{
			Vector4 r = baseClipRegion;
			if (clipping == UIDrawCall.Clipping.None)
				r = new Vector4(0f, 0f, Screen.width, Screen.height);
			return new Vector4(r.x + clipOffset.x, r.y + clipOffset.y, r.z, r.w);
		}
	}
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	public int activeHeight { get { return manualHeight > 0 ? manualHeight : Screen.height; } }

	// One unit of the root is one pixel of the active height, seen by an orthographic camera of size 1.
	void Update()
	{
		float s = 2f / activeHeight;
		transform.localScale = new Vector3(s, s, s);
	}
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Camera uiCamera;
	public Side side = Side.Center;
	public bool runOnlyOnce = true;
	public Vector2 relativeOffset = Vector2.zero;
	public Vector2 pixelOffset = Vector2.zero;

	// placed as soon as it starts, before anything that runs in its first frame reads its place
	void Start() { Update(); }

	void Update()
	{
		Camera cam = uiCamera != null ? uiCamera : UICamera.mainCamera;
		if (cam == null) return;
		float x = side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft ? 0f
			: side == Side.TopRight || side == Side.Right || side == Side.BottomRight ? 1f : 0.5f;
		float y = side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight ? 0f
			: side == Side.TopLeft || side == Side.Top || side == Side.TopRight ? 1f : 0.5f;
		Vector3 sp = new Vector3(cam.pixelWidth * (x + relativeOffset.x) + pixelOffset.x,
			cam.pixelHeight * (y + relativeOffset.y) + pixelOffset.y, 0f);
		Vector3 wp = cam.ScreenToWorldPoint(sp);
		transform.position = new Vector3(wp.x, wp.y, transform.position.z);
		if (runOnlyOnce) enabled = false;
	}
}

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }
}

public static class NGUIMath
{
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
		return v;
	}

	// Bounds of the active widgets under trans, in trans's local space.
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		Bounds b = new Bounds();
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			Vector4 d = w.drawingDimensions;
			foreach (Vector3 c in new Vector3[] { new Vector3(d.x, d.y, 0f), new Vector3(d.z, d.w, 0f) })
			{
				Vector3 p = trans.InverseTransformPoint(w.transform.TransformPoint(c));
				if (!any) { min = max = p; any = true; }
				else { min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
			}
		}
		b.center = (min + max) * 0.5f;
		b.size = max - min;
		return b;
	}
}
