/*
 * Shows a stage button in one of three states by activating exactly one of its lock, normal and
 * clear objects.
 */
using UnityEngine;

public class MissionMansionStageButton : MonoBehaviour
{
	[SerializeField]
	private GameObject mLockGO;
	[SerializeField]
	private GameObject mNormalGO;
	[SerializeField]
	private GameObject mClearGO;

	/// <summary>
	/// Stays at -1 until a caller assigns a stage index.
	/// </summary>
	public int mStageIndex = -1;
	public MissionMansionStageInfo mMissionMansionStageInfo;

	public void SetLock()
	{
		mLockGO.SetActive(true);
		mNormalGO.SetActive(false);
		mClearGO.SetActive(false);
	}

	public void SetNormal()
	{
		mLockGO.SetActive(false);
		mNormalGO.SetActive(true);
		mClearGO.SetActive(false);
	}

	public void SetClear()
	{
		mLockGO.SetActive(false);
		mNormalGO.SetActive(false);
		mClearGO.SetActive(true);
	}
}
