/*
 * Refreshes the player's friend list as a state machine that is advanced once per Update call. It
 * fetches friends from the SNS, merges them by SNS ID with the stored game friends, asks the
 * server which of them play the game, and then downloads friend icons and the player's own icon.
 * Start moves the machine from NONE to NETWORK_PROLOGUE. Each step either changes state directly
 * or parks in WAIT until an async callback sets the next state. A step is skipped when its
 * last-fetch timestamp in mOptions is newer than its frequency constant, or when the SNS is not
 * logged in. Work collections created in the prologue carry data between steps and are cleared in
 * the epilogue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;


public class FriendManager
{

	/// <summary>
	/// Milliseconds elapsed since _BASE_TIME, rounded to the nearest millisecond by adding 0.5
	/// before the truncating cast.
	/// </summary>
	private static long time() {
		return (long)((DateTime.Now.ToUniversalTime() - _BASE_TIME).TotalMilliseconds + 0.5);
	}
	
	/// <summary>
	/// Any exception from formatting or logging is swallowed, so diagnostics can never break the
	/// state machine.
	/// </summary>
	private static void log(string msg) {
		try {
			long tm = time();
			JALTAROLog.I(string.Format("@@@ FriendManager({0}): {1}", tm, msg));
		} catch(Exception) {
		}
	}
	
	private static void dbg(string msg) {
		try {
			long tm = time();
			JALTAROLog.I(string.Format("@@@ FriendManager({0}): {1}", tm, msg));
		} catch(Exception) {
		}
	}

	
	public FriendManager(GameMain game) 
		: this(game, MODE.NONE, SNS.Facebook)
	{
		
	}


	public FriendManager(GameMain game, MODE mode) 
		: this(game, mode, SNS.Facebook)
	{
		
	}
	

    /// <summary>
    /// FORCE and LITE reset the social and friend timestamps to the epoch, so the frequency checks
    /// in NETWORK_02 and NETWORK_03 cannot skip on this run.
    /// </summary>
    public FriendManager(GameMain game, MODE mode, SNS kind) {
		mGame = game;
		mSNSKind = kind;
		mMode = mode;
		
		if(mGame != null) {
			if(mMode == MODE.FORCE || mMode == MODE.LITE) {
				mGame.mOptions.LastGetSocialTime = DateTimeUtil.UnitTimeEpoch;
				mGame.mOptions.LastGetFriendTime = DateTimeUtil.UnitTimeEpoch;
			}
		}
 	}


	
	/* enumerations */
	public enum MODE {
		/// <summary>
		/// Honours every fetch-frequency check.
		/// </summary>
		NONE,
		/// <summary>
		/// Forces the SNS and server friend fetches by resetting their timestamps.
		/// </summary>
		FORCE,
		/// <summary>
		/// Forces the friend fetches like FORCE, but skips both icon steps.
		/// </summary>
		LITE
	}

	
	private enum STATE {
       	NONE,
		/// <summary>
		/// Parking state while an async request is pending, so Update does nothing until its
		/// callback changes the state.
		/// </summary>
		WAIT,
		NETWORK_PROLOGUE,
		NETWORK_02,		// SNS Get Friends
		NETWORK_03,		// Friend Sync	
	 	NETWORK_04,		// Friend Icon
		/// <summary>
		/// Entered once per queued friend icon and re-entered from that icon's callback until the
		/// queue is empty.
		/// </summary>
		NETWORK_04_00,
		NETWORK_05,		// My Icon
  		NETWORK_EPILOGUE
    }

	/// <summary>
	/// Cleared in the prologue; set after a server sync or after any icon is stored.
	/// </summary>
	public bool IsDataModified { 
		get { return this.mNetworkDataModified; }
	}

	/// <summary>
	/// The difference in Friends.Count across a sync, so it can be zero or negative.
	/// </summary>
	public int NewAddedGameFriendCount {
		get { return this.mNewAddedGameFriendCount; }
	}

	public bool HasError {
		get { return !string.IsNullOrEmpty(this.mErrorMessage); }
	}

	/// <summary>
	/// Refuses when a run is already in progress or the SNS kind is not Facebook; the caller then
	/// polls IsFinished while calling Update.
	/// </summary>
	public bool Start() {
		if(mState.GetStatus() != STATE.NONE) {
			JALTAROLog.W("FriendManager start failed.");
			return false;
		}

		if(SNS.Facebook != mSNSKind) {
			JALTAROLog.W(string.Format("Unexpect SNS kind. expect:{0} actual:{1}", SNS.Facebook, mSNSKind));
			return false;
		}
		
		this.mState.Reset(STATE.NETWORK_PROLOGUE, true);
		return true;
	}

	
	public bool IsFinished(){
		return mState.GetStatus() == STATE.NONE;
	}

	
	public void Update() {
		switch(mState.GetStatus()) {
			case STATE.NONE:
				break;
			case STATE.WAIT:
				break;
			case STATE.NETWORK_PROLOGUE:
				{	// Register Callbacks
					// The handler is added for each run and removed in the epilogue. Removing it
					// with a new delegate works because delegate equality compares target and
					// method.
					Server.GetFirndsEvent += new Action<int, Stream>(Server_OnGetFriends);
					
					// Initialize data
					mErrorMessage = null;
					mNetworkDataModified = false;
					mNewAddedGameFriendCount = 0;
					mSNSFriendsWork = new Dictionary<string, MyFriend>();
					mGameFriendsWork = new Dictionary<string, MyFriend>();
					mFriendIconsWork = new Queue<MyFriend>();
					
					mState.Change(STATE.NETWORK_02);
				}
				break;
		
			case STATE.NETWORK_02:
				Network_OnSNSGetFriends();
				break;

			case STATE.NETWORK_03:
				Network_OnSyncGetFriends();
				break;
			
			case STATE.NETWORK_04:
				Network_OnGetFriendIcons();
				break;

			case STATE.NETWORK_04_00:
				Network_OnGetOneFriendIcon();
				break;
			
			case STATE.NETWORK_05:
				Network_OnGetMyIcon();
				break;

			case STATE.NETWORK_EPILOGUE:
				{	// Unregister Callbacks
					// Work collections are emptied here, but mErrorMessage and the result
					// properties stay readable after the machine returns to NONE.
					Server.GetFirndsEvent -= new Action<int, Stream>(Server_OnGetFriends);
					
					// Finalize data
					mSNSFriendsWork.Clear();
					mGameFriendsWork.Clear();
					mFriendIconsWork.Clear();
					
					mState.Change(STATE.NONE);
				}
				break;
		}
		this.mState.Update();
	}


	/* privates */
	private class _GetFriendsData {
		/// <summary>
		/// Target shape for the server's JSON reply in SynchronizeFriendData; only results is read.
		/// </summary>
		public int count { get; set; }
		public List<MyFriend> results { get; set; }
	};
	
	
	/// <summary>
	/// Epoch used only for the timestamps in log lines.
	/// </summary>
	private static readonly System.DateTime _BASE_TIME = new System.DateTime(2014, 1, 1);
	
	private GameMain mGame;
	private SNS mSNSKind;
	private MODE mMode;
	private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.NONE);
	private bool mNetworkDataModified;
	/// <summary>
	/// SNS friends keyed by the SNS user ID, filled in NETWORK_02 and emptied in NETWORK_03.
	/// </summary>
	private Dictionary<string, MyFriend> mSNSFriendsWork;
	/// <summary>
	/// Merged game and SNS friends keyed by SNS ID; it is the lookup table when the server reply is
	/// matched.
	/// </summary>
	private Dictionary<string, MyFriend> mGameFriendsWork;
	private int mNewAddedGameFriendCount;
	/// <summary>
	/// Friends whose icons still need fetching, drained one per pass in NETWORK_04_00.
	/// </summary>
	private Queue<MyFriend> mFriendIconsWork;
	private string mErrorMessage;
	
    private string GetSNSID(MyFriend mf) {
		return GetSNSID(mf, string.Empty);
	}

	/// <summary>
	/// Selects the ID field for mSNSKind and prepends the prefix; a null prefix becomes empty.
	/// Unknown kinds give null. With Facebook and Fbid "123" the result is "123", and a null Fbid
	/// yields just the prefix, so callers test with IsNullOrEmpty.
	/// </summary>
	private string GetSNSID(MyFriend mf, string prefix) {
		if(string.IsNullOrEmpty(prefix)) {
			prefix = string.Empty;
		}
		
		string id = null;
		switch(this.mSNSKind) {
			case SNS.Facebook:
				id = prefix + mf.Fbid;
				break;
			case SNS.GameCenter:
				id = prefix + mf.Gcid;
				break;
			case SNS.GooglePlus:
				id = prefix + mf.Gpid;
				break;
		}
		
		return id;
	}

	/// <summary>
	/// Returns false and leaves mf unchanged when the id is empty or the SNS kind has no matching
	/// field.
	/// </summary>
	private bool SetSNSID(ref MyFriend mf, string id) {
		if(string.IsNullOrEmpty(id)) {
			return false;
		}
		
		bool rv = true;
		switch(this.mSNSKind) {
			case SNS.Facebook:
				mf.Fbid = id;
				break;
			case SNS.GameCenter:
				mf.Gcid = id;
				break;
			case SNS.GooglePlus:
				mf.Gpid = id;
				break;
			default:
				rv = false;
				break;
		}
		
		return rv;
	}
	
	private bool SetSNSName(ref MyFriend mf, string name) {
		if(string.IsNullOrEmpty(name)) {
			return false;
		}
		
		bool rv = true;
		switch(this.mSNSKind) {
			case SNS.Facebook:
				mf.FbName = name;
				break;
			case SNS.GameCenter:
				mf.GcName = name;
				break;
			case SNS.GooglePlus:
				mf.GpName = name;
				break;
			default:
				rv = false;
				break;
		}
		
		return rv;
	}
	
	
	//////////////////////////////////////////////////////

	private void Network_OnSNSGetFriends() {
		STATE _NextState = STATE.NETWORK_03;

		long lastFetched = DateTimeUtil.BetweenMinutes(this.mGame.mOptions.LastGetSocialTime, DateTime.Now);
		long freq = GameMain.GET_SOCIAL_FREQ;
		log(string.Format("Network_OnSNSGetFriends : {0}/{1}", lastFetched, freq));
		// A frequency of zero or less disables throttling. With freq 60 and a fetch 15 minutes
		// ago, 15 < 60 and the step is skipped.
		if(freq > 0 && lastFetched < freq) {
			log("Network_OnSNSGetFriends skip.");
			this.mState.Change(_NextState);
			return;
		}
		
		BIJSNS sns = SocialManager.Instance[this.mSNSKind];
		if(!GameMain.IsSNSLogined(sns)) {
			log("Network_OnSNSGetFriends: Not logged in. skip.");
			this.mState.Change(_NextState);
			return;
		}
		
		// The state must be WAIT before the request, because the callback may change the state at
		// any later frame.
		this.mState.Change(STATE.WAIT);

		int count = Constants.SNS_FRIEND_MAX;
		sns.GetFriends(
				null,
				count,
				delegate(BIJSNS.Response res, object userdata) {
					// A null response leaves LastGetSocialTime untouched, so the next run retries;
					// the state still advances in every case.
					if(res != null && res.detail != null) {
						try {
							List<IBIJSNSUser> social_friends = res.detail as List<IBIJSNSUser>;
							log("Network_OnSNSGetFriends: friends=" + (social_friends==null?-1:social_friends.Count));
							if(social_friends != null && social_friends.Count > 0) {
								foreach(IBIJSNSUser u in social_friends) {
									dbg("friend = " + u);
									
									MyFriend new_friend = new MyFriend();
									SetSNSID(ref new_friend, u.ID);
									new_friend.Name = u.Name;
									new_friend.Gender = u.Gender;
									
									// Keyed by the SNS user ID, so a duplicate ID in the response
									// overwrites the earlier entry.
									this.mSNSFriendsWork[u.ID] = new_friend;
								}
							}
						} catch(Exception e) {
							JALTAROLog.W("NETWORK_02: Get social friends error", e);
						}
						
						// Stamped whenever a response arrived, even if reading it threw.
						this.mGame.mOptions.LastGetSocialTime = DateTime.Now;
					}
					
					this.mState.Change(_NextState);
				},
				null
			);
	}
	
	private void Network_OnSyncGetFriends() {
		STATE _NextState = STATE.NETWORK_04;
		
		long lastFetched = DateTimeUtil.BetweenMinutes(this.mGame.mOptions.LastGetFriendTime, DateTime.Now);
		long freq = GameMain.GET_FRIEND_FREQ;
		log(string.Format("Network_OnSyncGetFriends : {0}/{1}", lastFetched, freq));
		if(freq > 0 && lastFetched < freq) {
			log("Network_OnSyncGetFriends skip.");
			this.mState.Change(_NextState);
			return;
		}
		
		BIJSNS sns = SocialManager.Instance[this.mSNSKind];

		// ゲーム内フレンドをストック
		if(this.mGame.mOptions.Friends.Count > 0) {
			// Copies the values first, so the loop does not walk the live Options dictionary.
			List<MyFriend> _game_friends = new List<MyFriend>(this.mGame.mOptions.Friends.Values);
			foreach(MyFriend gf in _game_friends) {
				// SNS ID -> Game Friend
				string snsid = GetSNSID(gf);
				if(string.IsNullOrEmpty(snsid)) {
					continue;
				}

				// Stored friends without a UUID are left out of the merge.
				if(string.IsNullOrEmpty(gf.UUID)) {
					JALTAROLog.W("Unknown user found. skip :" + gf);
					continue;
				}

				this.mGameFriendsWork[snsid] = gf;
			}
		}

		// ソーシャルフレンドをストック
		if(this.mSNSFriendsWork.Count > 0) {
			List<MyFriend> _sns_friends = new List<MyFriend>(this.mSNSFriendsWork.Values);
			foreach(MyFriend sf in _sns_friends) {
				// SNS ID -> Game Friend
				string snsid = GetSNSID(sf);
				if(string.IsNullOrEmpty(snsid)) {
					continue;
				}

				MyFriend gf = null;
				// A stored friend with the same SNS ID gets its name and gender refreshed.
				// Otherwise the SNS friend is added without a UUID until the server supplies one.
				if(this.mGameFriendsWork.TryGetValue(snsid, out gf)) {
					SetSNSName(ref gf, sf.Name);
					gf.Gender = sf.Gender;
				} else {
					this.mGameFriendsWork[snsid] = sf;
				}
			}
			this.mSNSFriendsWork.Clear();
		}
		
		List<string> _snsids = new List<string>();
		if(this.mGameFriendsWork.Count > 0) {
			_snsids = new List<string>(this.mGameFriendsWork.Keys);
		}
		if(_snsids.Count < 1) {
			log("Network_OnSyncGetFriends: No friends. skip.");
			this.mState.Change(_NextState);
			return;
		}
		
		this.mState.Change(STATE.WAIT);
		// The reply arrives via Server_OnGetFriends; if the request cannot be sent, the machine
		// moves on immediately instead of waiting.
		bool rv = Server.GetFriends(
				sns.Kind, 
				_snsids
			);
		if(!rv) {
			log("Network_OnSyncGetFriends: Server.GetFriends failed to request. skip.");
			this.mState.Change(_NextState);
			return;
		}
	}
	
	/// <summary>
	/// A result of 0 means success. A parse failure or a non-zero result still advances to
	/// NETWORK_04, but only success stamps LastGetFriendTime.
	/// </summary>
	private void Server_OnGetFriends(int result, Stream resStream) {
		STATE _NextState = STATE.NETWORK_04;
		
		log("Server_OnGetFriends: " + GameMain.Server_Result(result));
		if(result == 0) {
			try {
				using(var reader = new StreamReader(resStream, Encoding.UTF8)) {
					string body = reader.ReadToEnd();
					SynchronizeFriendData(body);
					
					this.mGame.mOptions.LastGetFriendTime = DateTime.Now;
				}
			} catch(Exception e) {
				JALTAROLog.W("GetFriends format error.", e);
			}
		}
		this.mState.Change(_NextState);
	}

	private void SynchronizeFriendData(string json) {
		log("SynchronizeFriendData json=" + json);
		
		
		_GetFriendsData _data = new _GetFriendsData();
		new MiniJSONSerializer().Populate<_GetFriendsData>(ref _data, json);
		if(_data.results != null && _data.results.Count > 0) {
			int _no = 0;
			StringBuilder _sb = new StringBuilder();
			foreach(MyFriend fri in _data.results) {
				string snsid = GetSNSID( fri );
				if(string.IsNullOrEmpty(snsid)) {
					continue;
				}

				_no++;
				MyFriend _from = null;
				// The server record is matched to the merged entry by SNS ID, and its identity,
				// progress and score fields overwrite that entry.
				if(this.mGameFriendsWork.TryGetValue(snsid, out _from)) {
					_from.UUID = fri.UUID;
					_from.HiveId = fri.HiveId;
					_from.Fbid = fri.Fbid;
					_from.Gcid = fri.Gcid;
					_from.Gpid = fri.Gpid;
					_from.Level = fri.Level;
					_from.Experience = fri.Experience;
					_from.UpdateTimeEpoch = fri.UpdateTimeEpoch;
					_from.TotalScore = fri.TotalScore;
					_from.TotalStars = fri.TotalStars;
					_from.Attr = fri.Attr;
					
					_sb.AppendLine(string.Format("#{0}: {1}", _no, _from));

				} else {
					log("Unknown user found. skip :" + _from);
				}
			}

			log(string.Format("@@@ GetFriends : {0}\n{1}", _no, _sb.ToString()));
		} else {
			Debug.Log("");
		}
		
		// ソーシャルフレンドの検査
		int _prevFriendCount = this.mGame.mOptions.Friends.Count;
		
		// Friends is rebuilt from the merged table keyed by UUID. SNS friends the server returned
		// no UUID for are dropped, while stored friends keep their earlier UUID.
		this.mGame.mOptions.Friends.Clear();
		if(this.mGameFriendsWork.Count > 0) {
			foreach(MyFriend work in this.mGameFriendsWork.Values) {
				if(string.IsNullOrEmpty(work.UUID)) {
					log("Not play the game: " + work.Name);
					continue;
				}
				this.mGame.mOptions.Friends [work.UUID] = work;
			}
		}
		// For example, 5 stored friends before and 7 after gives 2.
		this.mNewAddedGameFriendCount = this.mGame.mOptions.Friends.Count - _prevFriendCount;
		// GotFriends only ever grows; it keeps the largest friend count seen.
		this.mGame.mPlayer.GotFriends = System.Math.Max(this.mGame.mPlayer.GotFriends, this.mGame.mOptions.Friends.Count);
		this.mNetworkDataModified = true;
		
		this.mGameFriendsWork.Clear();
	}
	
	private void Network_OnGetFriendIcons() {
		STATE _NextState = STATE.NETWORK_05;
		
		if(this.mMode == MODE.LITE) {
			log("Network_OnGetFriendIcons none as litemode.");
			this.mState.Change(_NextState);
			return;
		}
		
		long lastFetched = DateTimeUtil.BetweenMinutes(this.mGame.mOptions.LastGetFriendIconTime, DateTime.Now);
		long freq = GameMain.GET_FRIEND_ICON_FREQ;
		log(string.Format("Network_OnGetFriendIcons : {0}/{1}", lastFetched, freq));
		if(freq > 0 && lastFetched < freq) {
			log("Network_OnGetFriendIcons skip.");
			this.mState.Change(_NextState);
			return;
		}
		
		BIJSNS sns = SocialManager.Instance[this.mSNSKind];
		if(!GameMain.IsSNSLogined(sns)) {
			log("Network_OnGetFriendIcons: Not logged in. skip.");
			this.mState.Change(_NextState);
			return;
		}
		
		this.mFriendIconsWork.Clear();
		if(this.mGame.mOptions.Friends.Count > 0) {
			foreach(MyFriend f in this.mGame.mOptions.Friends.Values) {
				long _elapsed = DateTimeUtil.BetweenMinutes(f.IconModified, DateTime.Now);
				long _icon_freq = GameMain.GET_ONE_ICON_FREQ;
				log(string.Format("Network_OnGetFriendIcons({2}) : {0}/{1}", _elapsed, _icon_freq, f.Name));
				// A friend is skipped only when it already has an icon and that icon is newer than
				// GET_ONE_ICON_FREQ minutes; a friend without an icon is always queued.
				if(f.Icon != null && _icon_freq > 0 && _elapsed < _icon_freq) {
					continue;
				}

				string snsid = GetSNSID(f);
				if(string.IsNullOrEmpty(snsid)) {
					continue;
				}
				
				this.mFriendIconsWork.Enqueue(f);
			}
		}
		if(this.mFriendIconsWork.Count > 0) {
			this.mState.Change(STATE.NETWORK_04_00);
		} else {	// All icons are latest
			this.mState.Change(_NextState);
		}
	}

	/// <summary>
	/// Fetches a single icon per pass: it dequeues one friend, waits, and its callback returns to
	/// NETWORK_04_00 for the next one. An empty queue ends the loop.
	/// </summary>
	private void Network_OnGetOneFriendIcon() {
		STATE _NextState = STATE.NETWORK_05;
		STATE _CurState = STATE.NETWORK_04_00;

		if(this.mFriendIconsWork.Count > 0) {
			MyFriend _one = this.mFriendIconsWork.Dequeue();
			if(_one == null) {
				this.mState.Change(_CurState);
				return;
			}
			
			BIJSNS sns = SocialManager.Instance[this.mSNSKind];
			this.mState.Change(STATE.WAIT);
			sns.FetchUserImage(
					_one.Fbid, 
					delegate (BIJSNS.Response res, object userdata) {
						MyFriend f = userdata as MyFriend;
						// userdata is the same friend passed as the last argument. A failed fetch
						// leaves the old icon in place and continues with the queue.
						if(f != null && res != null && res.detail != null) {
							_one.Icon = res.detail as Texture2D;
							_one.IconModified = DateTime.Now;
							this.mNetworkDataModified = true;
						}
						this.mState.Change(_CurState);
					}, 
					_one
				);
		} else {
			// Stamped only after the whole queue has been processed, so an interrupted run fetches
			// the icons again.
			this.mGame.mOptions.LastGetFriendIconTime = DateTime.Now;
			this.mState.Change(_NextState);
		}
	}
	
	private void Network_OnGetMyIcon() {
		STATE _NextState = STATE.NETWORK_EPILOGUE;
		
		if(this.mMode == MODE.LITE) {
			log("Network_OnGetFriendIcons none as litemode.");
			this.mState.Change(_NextState);
			return;
		}
		
		long lastFetched = DateTimeUtil.BetweenMinutes(this.mGame.mOptions.LastGetMyIconTime, DateTime.Now);
		long freq = GameMain.GET_ONE_ICON_FREQ;
		log(string.Format("Network_OnGetMyIcon : {0}/{1}", lastFetched, freq));
		// Throttled only while the player already has an icon; without one it is fetched
		// regardless of the timestamp.
		if(this.mGame.mPlayer.Icon != null && freq > 0 && lastFetched < freq) {
			log("Network_OnGetMyIcon skip.");
			this.mState.Change(_NextState);
			return;
		}
		
		BIJSNS sns = SocialManager.Instance[this.mSNSKind];
		if(!GameMain.IsSNSLogined(sns)) {
			log("Network_OnGetMyIcon: Not logged in. skip.");
			this.mState.Change(_NextState);
			return;
		}

		this.mState.Change(STATE.WAIT);
		sns.FetchUserImage(
				this.mGame.mOptions.Fbid,
				delegate (BIJSNS.Response res, object userdata) {
					if(res != null && res.detail != null) {
						this.mGame.mPlayer.Icon = res.detail as Texture2D;
						this.mGame.mPlayer.IconModified = DateTime.Now;
						this.mNetworkDataModified = true;
						// LastGetMyIconTime is stamped only when an image was received, so a
						// failure is retried on the next run.
						this.mGame.mOptions.LastGetMyIconTime = DateTime.Now;
					}
					this.mState.Change(_NextState);
				},
				null
			);
	}
}
