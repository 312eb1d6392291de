/*
 * An empty MonoBehaviour with no per-frame behaviour.
 */
using UnityEngine;

public class MapArrowButton : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
