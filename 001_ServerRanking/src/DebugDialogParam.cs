using UnityEngine;

// One row of the debug dialog: a push button (Init(desc, value)), a toggle (Init(desc, bool)) or a
// number stepped within a range (Init(desc, value, step, min, max[, bigStep])). Its buttons send the On* messages.
public class DebugDialogParam : MonoBehaviour
{
	public float mParamValue;
	public bool mToggle;
	public string mDesc;
	float mStep;
	float mMin;
	float mMax;
	float mBigStep;
	bool mPushed;

	public void Init(string desc, float value)
	{
		Init(desc, value, 0f, 0f, 0f, 0f);
	}

	public void Init(string desc, bool toggle)
	{
		Init(desc, toggle ? 1f : 0f, 0f, 0f, 0f, 0f);
		mToggle = toggle;
	}

	public void Init(string desc, float value, float step, float min, float max)
	{
		Init(desc, value, step, min, max, step);
	}

	public void Init(string desc, float value, float step, float min, float max, float bigStep)
	{
		mDesc = desc;
		mBigStep = bigStep;
		SetRange(value, step, min, max);
	}

	public void SetDesc(string desc)
	{
		mDesc = desc;
	}

	public void SetRange(float value, float step, float min, float max)
	{
		mStep = step;
		mMin = min;
		mMax = max;
		mParamValue = (max > min) ? Mathf.Clamp(value, min, max) : value;
	}

	// True once for each push since the last check.
	public bool CheckPushed()
	{
		bool pushed = mPushed;
		mPushed = false;
		return pushed;
	}

	void Add(float d)
	{
		if (mMax > mMin)
		{
			mParamValue = Mathf.Clamp(mParamValue + d, mMin, mMax);
		}
	}

	public void OnPushed(GameObject go) { mPushed = true; }
	public void OnToggle(GameObject go) { mToggle = !mToggle; mParamValue = mToggle ? 1f : 0f; }
	public void OnPlus(GameObject go) { Add(mStep); }
	public void OnMinus(GameObject go) { Add(-mStep); }
	public void OnBigPlus(GameObject go) { Add(mBigStep); }
	public void OnBigMinus(GameObject go) { Add(-mBigStep); }
}
