/*
 * Camera component that inverts triangle culling while its own camera renders. On request it sends
 * its camera and clipping rectangle to subscribers of a static event.
 */
using System;
using UnityEngine;

public class ScClippingCamera : MonoBehaviour
{
	public static event Action<Camera, Vector4> UpdateClippingEvent;

	public static ScClippingCamera Instance
	{
		get
		{
			// Searches the loaded scene on every access and returns null when no such component
			// exists.
			return FindObjectOfType(typeof(ScClippingCamera)) as ScClippingCamera;
		}
	}

	public Vector4 ClippingRect
	{
		get { return mClipping; }
	}

	private Camera mCamera;
	private Vector4 mClipping = new Vector4(0.0f, 0.0f, 0.0f, 0.0f);

	void Start()
	{
		mCamera = gameObject.GetComponent<Camera>();
	}

	#region クリッピング

	public void UpdateClippingRect()
	{
	}

	public void CallUpdateClippingRect()
	{
		if (UpdateClippingEvent != null)
			UpdateClippingEvent(mCamera, mClipping);
	}

	private void OnPreRender()
	{
		// Set just before this camera renders and cleared right after, so other cameras draw with
		// normal culling.
		GL.invertCulling = true;
	}

	private void OnPostRender()
	{
		GL.invertCulling = false;
	}

	#endregion
}
