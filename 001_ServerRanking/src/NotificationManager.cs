/*
 * Unity component that raises the static OnLoginSchedule and OnStatusSchedule events when the app
 * pauses or quits, and calls JALTAROUnity.cancelAllLocalNotification on start and on resume.
 * Instance finds the component lazily on the GameObject named "Network". Every scheduling path
 * returns early while IsNotificationEnabled is false. mIsPaused stops a quit from raising the
 * events again after a pause already did, and isTerminating lets quitGame run at most once across
 * OnDestroy and OnApplicationQuit.
 */
using System;
using UnityEngine;

public class NotificationManager : MonoBehaviour
{
	public const int DAY_SECONDS = 86400;
	public const int HOUR_SECONDS = 3600;
	
	/// <summary>
	/// instance of this class.
	/// </summary>

	private static object mInstanceLock = new object();
	private static NotificationManager mInstance = null;
	/// <returns> Returning an instance. <see cref="NotificationManager"/>.</returns>
	static public NotificationManager Instance
	{
		get
		{
			// The lookup runs under the lock and is retried on every call while the result is
			// null, which happens if no "Network" object exists or it lacks this component.
			lock(mInstanceLock)
			{
				if(mInstance == null)
				{
					GameObject obj = GameObject.Find("Network");
					if(obj != null)
					{
						mInstance = (NotificationManager)obj.GetComponent(typeof(NotificationManager));
					}
				}
				
				return mInstance;
			}
		}
	}
	
	/// <summary>
	/// Calls are removed unless _LOG is defined, and formatting exceptions are swallowed.
	/// </summary>
	[System.Diagnostics.Conditional("_LOG")]
	static private void log(string format, params System.Object[] args)
	{
		try
		{
			JALTAROLog.I(string.Format(format, args));
		}
		catch(System.Exception e)
		{
		}
	}
	/// <summary>
	/// Calls are kept when either _LOG or _DEBUG is defined.
	/// </summary>
	[System.Diagnostics.Conditional("_LOG")]
	[System.Diagnostics.Conditional("_DEBUG")]
	static private void dbg(string format, params System.Object[] args)
	{
		try
		{
			JALTAROLog.I(string.Format(format, args));
		}
		catch(System.Exception e)
		{
		}
	}
	
	public delegate void OnScheduleHandler();
	public static event OnScheduleHandler OnLoginSchedule;
	public static event OnScheduleHandler OnStatusSchedule;

	public static bool IsNotificationEnabled
	{
		get { return JALTAROUnity.isEnableRemoteNotification(); }
		set { JALTAROUnity.enableRemoteNotification(value); }
	}
	
	public static void scheduleNotification(string message, string title, int afterSeconds)
	{
		if (!IsNotificationEnabled) {
			return;
		}
		JALTAROUnity.scheduleLocalNotification(message, title, afterSeconds);
	}
	
	public static void scheduleNotificationByID(int id, string message, string title, int afterSeconds)
	{
		if (!IsNotificationEnabled) {
			return;
		}
		JALTAROUnity.scheduleLocalNotification(id, message, title, afterSeconds);
	}

	private void scheduleLogin()
	{
		if (!IsNotificationEnabled) {
			return;
		}

		// A static event with no subscribers is null, so it is checked before invoking.
		if (null != OnLoginSchedule) {
			OnLoginSchedule();
		}
	}
	private void scheduleNotifications()
	{
		if (!IsNotificationEnabled) {
			return;
		}
		
		if (null != OnStatusSchedule) {
			OnStatusSchedule();
		}
	}
	
	private void Awake()
	{
	}
	
	private void Start ()
	{
		startGame();
	}
	//  未使用状態はPauseになる
	// アプリケーションがInactive(これが入らない時もあるかも).Background(バックグラウンド)に行くと呼ばれる
	// pauseStatusにpauseの状態が入っている
	private void OnApplicationPause (bool pauseStatus)
	{
		JALTAROLog.I("[TERM]@@@ NotificationManager OnApplicationPause: " + pauseStatus);
		// The flag is true when going to the background and false on return.
		if (pauseStatus) {
			pause();
		} else {
			resume();
		}
	}
	
	//  未使用状態でも呼ばれる
	private void OnDestroy ()
	{
		JALTAROLog.I("[TERM]@@@ NotificationManager OnDestroy: " + isTerminating);
		// BackやHomeでアプリ終了すると、OnApplicationPauseも動くのでtrue
		if (isTerminating) return;
		// Set before quitGame so whichever of OnDestroy and OnApplicationQuit runs second returns
		// early.
		isTerminating = true;
		quitGame();
	}
	
	//  未使用状態でも呼ばれる
	private void OnApplicationQuit ()
	{
		JALTAROLog.I("[TERM]@@@ NotificationManager OnApplicationQuit: " + isTerminating);
		
		// BackやHomeでアプリ終了すると、OnApplicationPauseも動くのでtrue
		if (isTerminating) return;
		isTerminating = true;
		quitGame();
	}
	
	private bool mIsPaused = false;
	private bool isTerminating = false;

	public void playGame()
	{
	}
	
	private void pause()
	{
		// Recorded so quitGame knows the events were already raised for this pause.
		mIsPaused = true;
		scheduleLogin();
		scheduleNotifications();
	}
	
	private void resume()
	{
		mIsPaused = false;
		JALTAROUnity.cancelAllLocalNotification();
	}
	
	private void startGame()
	{
		JALTAROUnity.cancelAllLocalNotification();
	}
	
	private void quitGame()
	{
		// After a pause the events were already raised, so quitting does not raise them twice.
		if (!mIsPaused) {
			scheduleLogin();
			scheduleNotifications();
		}
	}
}
