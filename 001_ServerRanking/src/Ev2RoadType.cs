/*
 * Names the kinds of road segment as integer-backed enum values.
 */
using UnityEngine;

public enum Ev2RoadType{
	/// <summary>
	/// Later members count up from zero, so VERTICAL is 1 and HORIZONTAL_GL is 7.
	/// </summary>
	HORIZONTAL = 0,
	VERTICAL,
	BOTTOM_RIGHT,
	UPPER_RIGHT,
	UPPER_LEFT,
	BOTTOM_LEFT,
	HORIZONTAL_PT,
	HORIZONTAL_GL,
}
