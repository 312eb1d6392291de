/*
 * Moves an object sideways at mSpeedX units per second. Once it passes half the loop width, it
 * jumps one full width to the other side, giving endless drift.
 */
using UnityEngine;

public class MissionMansionCloud : MonoBehaviour
{
	public float mSpeedX;

	private float loopWidth;

	private void Start()
	{
		Vector2 vector = Util.LogScreenSize();
		// If the returned x is 1000, loopWidth is 1100. A cloud moving right past 550 is then
		// moved back to -550.
		this.loopWidth = vector.x + 100f;
	}

	private void Update()
	{
		base.transform.localPosition += new Vector3(this.mSpeedX * Time.deltaTime, 0f, 0f);
		if (this.mSpeedX > 0f)
		{
			if (base.transform.localPosition.x > this.loopWidth / 2f)
			{
				base.transform.localPosition += new Vector3(-this.loopWidth, 0f, 0f);
			}
		}
		else if (base.transform.localPosition.x < -(this.loopWidth / 2f))
		{
			base.transform.localPosition += new Vector3(this.loopWidth, 0f, 0f);
		}
	}
}
