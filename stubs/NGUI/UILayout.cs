// Stand-in for NGUI (UI library): scroll view, drag scroll view, centre-on-child, grid.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public enum DragEffect { None, Momentum, MomentumAndSpring }
	public enum ShowCondition { Always, OnlyIfNeeded, WhenDragging }

	public Movement movement = Movement.Horizontal;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool restrictWithinPanel = true;
	public bool disableDragIfFits;
	public float momentumAmount = 35f;
	public float scrollWheelFactor = 0.25f;
	public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	// Content bounds in the panel's local space.
	public virtual Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform); } }

	bool canH { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; } }
	bool canV { get { return movement == Movement.Vertical || movement == Movement.Unrestricted; } }

	public virtual bool shouldMoveHorizontally
	{
		get
		{
			UIPanel p = panel;
			float w = p == null ? 0f : p.finalClipRegion.z - (p.clipping == UIDrawCall.Clipping.SoftClip ? p.clipSoftness.x * 2f : 0f);
			return bounds.size.x > w;
		}
	}

	// The panel moves by relative while its clip region moves the other way, so the content
	// appears to scroll.
	public virtual void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
		UpdateScrollbars(false);
	}

	// A finger that moves by delta (screen pixels) on the content moves it along, kept within the panel's clip.
	public void Drag(Vector2 delta)
	{
		Camera cam = UICamera.mainCamera;
		if (cam == null || transform.parent == null) return;
		Transform t = transform.parent;
		Vector3 d = t.InverseTransformPoint(cam.ScreenToWorldPoint(delta)) - t.InverseTransformPoint(cam.ScreenToWorldPoint(Vector3.zero));
		MoveRelative(new Vector3(canH ? d.x : 0f, canV ? d.y : 0f, 0f));
		RestrictWithinBounds(true);
	}

	// Drag amounts run 0..1: 0 shows the left/top edge of the content, 1 the right/bottom edge.
	void SetDragAmount(float x, float y)
	{
		UIPanel p = panel;
		if (p == null) return;
		Bounds b = bounds;
		Vector4 c = p.finalClipRegion;
		float dx = 0f, dy = 0f;
		if (canH) dx = b.min.x + c.z * 0.5f + x * Mathf.Max(0f, b.size.x - c.z) - c.x;
		if (canV) dy = b.max.y - c.w * 0.5f - y * Mathf.Max(0f, b.size.y - c.w) - c.y;
		if (dx != 0f || dy != 0f) MoveRelative(new Vector3(-dx, -dy, 0f));
	}

	public void ResetPosition() { SetDragAmount(0f, 0f); }

	public void UpdatePosition()
	{
		SetDragAmount(horizontalScrollBar != null ? horizontalScrollBar.value : 0f,
			verticalScrollBar != null ? verticalScrollBar.value : 0f);
	}

	public bool RestrictWithinBounds(bool instant)
	{
		UIPanel p = panel;
		if (p == null) return false;
		Bounds b = bounds;
		Vector4 c = p.finalClipRegion;
		float dx = 0f, dy = 0f;
		if (canH) dx = Constrain(b.min.x, b.max.x, c.x - c.z * 0.5f, c.x + c.z * 0.5f, false);
		if (canV) dy = Constrain(b.min.y, b.max.y, c.y - c.w * 0.5f, c.y + c.w * 0.5f, true);
		if (dx == 0f && dy == 0f) return false;
		MoveRelative(new Vector3(-dx, -dy, 0f));
		return true;
	}

	// How far the view [vmin,vmax] must shift to stay on the content [cmin,cmax].
	static float Constrain(float cmin, float cmax, float vmin, float vmax, bool topFirst)
	{
		if (cmax - cmin <= vmax - vmin) return topFirst ? cmax - vmax : cmin - vmin;
		if (vmin < cmin) return cmin - vmin;
		if (vmax > cmax) return cmax - vmax;
		return 0f;
	}

	public void UpdateScrollbars() { UpdateScrollbars(true); }

	public virtual void UpdateScrollbars(bool recalculateBounds)
	{
		UIPanel p = panel;
		if (p == null) return;
		Bounds b = bounds;
		Vector4 c = p.finalClipRegion;
		if (horizontalScrollBar != null)
		{
			float range = b.size.x - c.z;
			horizontalScrollBar.value = range > 0f ? (c.x - c.z * 0.5f - b.min.x) / range : 0f;
		}
		if (verticalScrollBar != null)
		{
			float range = b.size.y - c.w;
			verticalScrollBar.value = range > 0f ? (b.max.y - (c.y + c.w * 0.5f)) / range : 0f;
		}
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	// a drag that starts on this object scrolls its scroll view
	void OnDrag(Vector2 delta)
	{
		UIScrollView sv = scrollView != null ? scrollView : NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv != null && enabled) sv.Drag(delta);
	}
}

public class UICenterOnChild : MonoBehaviour
{
	// Moves the scroll view at once so target sits at the centre of the panel's clip region.
	public void CenterOn(Transform target)
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv == null || target == null || sv.panel == null) return;
		Vector4 c = sv.panel.finalClipRegion;
		Vector3 p = sv.transform.InverseTransformPoint(target.position);
		Vector3 off = new Vector3(p.x - c.x, p.y - c.y, 0f);
		if (sv.movement == UIScrollView.Movement.Horizontal) off.y = 0f;
		else if (sv.movement == UIScrollView.Movement.Vertical) off.x = 0f;
		sv.MoveRelative(-off);
	}
}

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical, CellSnap }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	// Lays the active children out in cells from the top left, in child order, wrapping every maxPerLine.
	public virtual void Reposition()
	{
		int x = 0, y = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Vertical
				? new Vector3(cellWidth * y, -cellHeight * x, z)
				: new Vector3(cellWidth * x, -cellHeight * y, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; y++; }
		}
	}
}
