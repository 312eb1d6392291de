using System;
using UnityEngine;

public static class GameObjectExtensions
{
	// The old GameObject.active: active in the hierarchy.
	public static bool GetActive(this GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}
}
