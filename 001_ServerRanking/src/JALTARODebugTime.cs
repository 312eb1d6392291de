/*
 * Shows the real seconds elapsed since StartTime in a 30-pixel strip along the bottom of the
 * screen, until EndTime stops it. A value of -1 means no timing is running.
 */
using UnityEngine;

public class JALTARODebugTime : MonoBehaviour
{
	private Rect mDebugTimeRect;
	private float  mDebugTime = -1.0f;

	private void Awake () {

		mDebugTime = -1.0f;
	}

	// Use this for initialization
	private void Start () {

		int debugInfoHeight = 30;
		mDebugTimeRect = new Rect (0,Screen.height - debugInfoHeight,Screen.width,debugInfoHeight);
	}

	private void OnGUI () {

		if (mDebugTime >= 0) {
			GUI.depth = -9;
			// realtimeSinceStartup ignores the time scale.
			float timeDiff = (Time.realtimeSinceStartup - mDebugTime);
			GUI.Label( mDebugTimeRect, string.Format("{0} s",timeDiff.ToString("0.00")));
		}
	}

	public void StartTime () {
		mDebugTime = Time.realtimeSinceStartup;
	}

	public void EndTime () {
		mDebugTime = -1.0f;
	}
}
