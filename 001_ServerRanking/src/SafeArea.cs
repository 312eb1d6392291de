using System;
using UnityEngine;

// The screen area free of notches, in UI units (short side 639, origin at the centre). Rect is y-down
// (yMin = top edge); the Edge* values are the insets from each screen edge.
public class SafeArea
{
	[Flags]
	public enum AnchorOffsetType
	{
		None = 0,
		X = 1,
		Y = 2,
		XY = X | Y,
		AllAxis = XY,
	}

	// Read from Def each time, so they follow Def.InitScreenConstant.
	public Rect ScreenRect
	{
		get
		{
			float w = Def.SHORT_SIDE_SCREEN_SIZE, h = Def.LONG_SIDE_SCREEN_SIZE;
			return new Rect(-w / 2f, -h / 2f, w, h);
		}
	}

	public Rect Rect
	{
		get
		{
			Rect s = ScreenRect;
			return new Rect(s.xMin + EdgeLeftX, s.yMin + EdgeTopY, s.width - EdgeLeftX - EdgeRightX, s.height - EdgeTopY - EdgeBotomY);
		}
	}

	public float EdgeTopY { get; private set; }
	public float EdgeBotomY { get; private set; }
	public float EdgeLeftX { get; private set; }
	public float EdgeRightX { get; private set; }

	// Top edge of the safe area, y up.
	public float TopY { get { return ScreenRect.height / 2f - EdgeTopY; } }

	public SafeArea()
	{
	}

	// The stand-in screen has no notch: all insets stay 0.
	public void Init(Camera camera)
	{
		EdgeTopY = EdgeBotomY = EdgeLeftX = EdgeRightX = 0f;
	}
}
