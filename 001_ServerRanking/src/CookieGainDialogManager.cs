/*
 * Runs the cookie-gain sequence. On the first Update it creates the shared tutorial and the first
 * CookieGainDialog. A DOUBLEUP result opens a second, result-view dialog; any other result logs a
 * declined bonus if double-up was opened, and then ends. Init must come before that first Update,
 * because the dialog reads mCookieGainData.
 */
using UnityEngine;

public class CookieGainDialogManager : MonoBehaviour
{
	public enum STATE
	{
		FIRST = 0,
		MAIN = 1,
		WAIT = 2
	}

	private ChocoChipCookieGainData mCookieGainData;

	private CookieGainTutorial mTutorial;

	private System.Action<bool> mWinEffectEnableCallBack;

	private System.Action mClosedEvent;

	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.FIRST);

	private void Awake()
	{
	}

	private void Start()
	{
	}

	private void Update()
	{
		STATE status = mState.GetStatus();
		// FirstStep moves the state to WAIT, so it runs once.
		if (status == STATE.FIRST)
		{
			FirstStep();
		}
		mState.Update();
	}

	private void FirstStep()
	{
		mTutorial = new CookieGainTutorial(base.gameObject, 75);
		CookieGainDialog cookieGainDialog = Util.CreateGameObject("CookieGainDialog", base.gameObject).AddComponent<CookieGainDialog>();
		cookieGainDialog.Init(delegate(CookieGainDialog.SELECT_ITEM i, bool dispDoubleUp)
		{
			if (i == CookieGainDialog.SELECT_ITEM.DOUBLEUP)
			{
				DispDoubleUpResultDialog();
			}
			else
			{
				// Double-up was opened but not bought: this logs with a 0 in the slot where the
				// purchase path logs 1.
				if (dispDoubleUp)
				{
					int mEventId = SingletonMonoBehaviour<GameMain>.Instance.mEventId;
					int currentLevel2 = SingletonMonoBehaviour<GameMain>.Instance.mPlayer.CurrentLevel;
					ServerCram.EventDungeonCookieBonus(currentLevel2, mEventId, mCookieGainData.mGemBonusPrice, mCookieGainData.mGemBonus, 0, mCookieGainData.mMapBonusedTotalGainCookieNum, 0, SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Event5SaveData.CookieNum, null);
				}
				Close();
			}
		}, delegate(bool enable)
		{
			if (mWinEffectEnableCallBack != null)
			{
				mWinEffectEnableCallBack(enable);
			}
		}, mCookieGainData, mTutorial);
		cookieGainDialog.SetBaseDepth(65);
		mState.Reset(STATE.WAIT, true);
	}

	public void DispDoubleUpResultDialog()
	{
		CookieGainDialog cookieGainDialog = Util.CreateGameObject("CookieGainDialog", base.gameObject).AddComponent<CookieGainDialog>();
		// Closing the result view ends the sequence.
		cookieGainDialog.Init(delegate
		{
			Close();
		}, delegate(bool enable)
		{
			if (mWinEffectEnableCallBack != null)
			{
				mWinEffectEnableCallBack(enable);
			}
		}, mCookieGainData, mTutorial, true);
	}

	public void Init(System.Action closedEvent, ChocoChipCookieGainData cookieGainData, System.Action<bool> WinEffectEnableCallBack)
	{
		mCookieGainData = cookieGainData;
		mClosedEvent = closedEvent;
		mWinEffectEnableCallBack = WinEffectEnableCallBack;
	}

	public void Close()
	{
		if (mClosedEvent != null)
		{
			mClosedEvent();
		}
	}
}
