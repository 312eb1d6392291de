/*
 * Bobs the object on local Y, lifting it along a half sine up to 30 units in the first half second
 * of each two-second cycle, then resting it at base height.
 */
using UnityEngine;
using System.Collections;

public class AttentionMover : MonoBehaviour {

	Vector3		mBasePos;
	bool		first = true; 

	void OnEnable()
	{
		// Captured only once, so re-enabling the object mid-bob never stores a raised height as
		// the base.
		if (first) {
			mBasePos = transform.localPosition;
			first = false;
		}
		StartCoroutine (UpdateAttention ());
	}

	IEnumerator UpdateAttention() 
	{
		float counter = 0.0f;
		float basePosY = mBasePos.y;
		while (true) {
			counter += Time.deltaTime * 360.0f;;

			// ループ化
			if (counter > (360.0f * 2f)) {
				counter -= (360.0f * 2f);
			}

			Vector3 pos = transform.localPosition;
			if (counter < 180.0f) {
				pos.y = basePosY + (Mathf.Sin(counter * Mathf.Deg2Rad) * 30f);
			} else {
				pos.y = basePosY;
			}
			transform.localPosition = pos;

			yield return null;
		}
	}
}
