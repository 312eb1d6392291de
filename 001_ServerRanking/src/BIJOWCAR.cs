/*
 * Drives an external offer wall through static CARWall calls and tracks whether it is showing.
 * Init sets the keys and URL from the marketing constants and clears the open flag.
 * SetOfferWallInfo stores display texts that OpenOffer hands to CARWall before execute. OpenOffer
 * sets the flag only when the device is reachable and execute does not throw. CloseOffer,
 * OnOfferWallClosed and resuming from pause all clear the flag.
 */
using UnityEngine;
using System;

public class BIJOWCAR : BRABETIAOfferWall {
	private static readonly DateTime _BASE_TIME = new DateTime(2014, 1, 1);
	private static string tag() { return "BIJCAR"; }
	/// <summary>
	/// Gives the milliseconds elapsed in UTC since the fixed base time. Adding 0.5 before the cast
	/// rounds to the nearest value, so 1234.6 ms becomes 1235.
	/// </summary>
	private static long time() { return (long)((DateTime.Now.ToUniversalTime() - _BASE_TIME).TotalMilliseconds + 0.5); }
	private static void log(string format, params object[] args) {
		// Any exception from formatting or logging is swallowed, so a bad format string never
		// reaches the caller.
		try {
			long now = time();
			string msg = string.Format(format, args);
			JALTAROLog.I(string.Format("@@@ {0}({1}): {2}", tag(), now, msg));
		} catch (Exception) {
		}
	}
	private static void dbg(string format, params object[] args) {
	}

	public INetworkConstants MarketingConstants { get { return Marketing.MarketingConstants; } }
	/// <summary>
	/// Only resuming (pauseStatus false) counts as the wall having closed. Pausing leaves the flag
	/// untouched.
	/// </summary>
	public void HandleApplicationPause(bool pauseStatus) { if (pauseStatus) return; OnOfferWallClosed("resume"); }

	// IOfferWall members
	public bool IsOfferWallOpend { get; private set; }

	public bool Init() {
		IsOfferWallOpend = false;

		CARWall.setUserKey("USER_ID");
		CARWall.setApiKey(MarketingConstants.CAReward_API_KEY);
		CARWall.setAppKey(MarketingConstants.CAReward_APP_KEY);
		CARWall.setMediaId(MarketingConstants.CAReward_M_ID);
		CARWall.setMediaOwnerId(MarketingConstants.CAReward_M_OWNER_ID);
		CARWall.setUrl(MarketingConstants.CAReward_LOADING_URL);

		return true;
	}

	public string Title { get; private set; }
	public string BgColor { get; private set; }
	public string ButtonLabel { get; private set; }
	public string ButtonGravity { get; private set; }
	public string LoadingMessage { get; private set; }
	public void SetOfferWallInfo(string title, string bgColor, string buttonLabel, string buttonGravity, string loadingMsg) {
		Title = title;
		BgColor = bgColor;
		ButtonLabel = buttonLabel;
		ButtonGravity = buttonGravity;
		LoadingMessage = loadingMsg;
	}

	public bool OpenOffer() {
		// The flag is cleared first, so every failed path below leaves it false.
		IsOfferWallOpend = false;

		if (Application.internetReachability.Equals(NetworkReachability.NotReachable)) {
			log("No connection");
			return false;
		}

		try {
			// The placeholder user key from Init is replaced on each open with the registered
			// GUID.
			string uid = Network.RegisteredGUID;
			CARWall.setUserKey(uid);

			CARWall.setTitle(Title);
			CARWall.setBkColor(BgColor);
			CARWall.setBackButton(ButtonLabel);
			CARWall.setButtonGravity(ButtonGravity);
			CARWall.setLoadingMsg(LoadingMessage);

			CARWall.execute();
			IsOfferWallOpend = true;

			return true;
		} catch (Exception e) {
			log("Could not open offer wall : "+ e.ToString());
			IsOfferWallOpend = false;
		}

		return false;
	}

	public void CloseOffer() {
		OnOfferWallClosed("close");
	}

	// host call
	public void OnOfferWallClosed(string result) {
		dbg("CARewardOnOfferWallClosed : "+ result);

		if (IsOfferWallOpend) {
			IsOfferWallOpend = false;
		}
	}
}
