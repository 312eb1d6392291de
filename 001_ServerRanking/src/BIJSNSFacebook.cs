/*
 * Implements the Facebook backend on the app-switch base using the Facebook Unity SDK. Init starts
 * the SDK and IsInitialized becomes true only in its completion callback; until then suspend and
 * resume are ignored unless a hand-off is armed. Login queues a request with PushReq, arms the
 * hand-off and routes the SDK reply through an NBFacebookCallback, which replies by sequence
 * number and then clears the hand-off. Graph API reads for user info, friends and picture answer
 * the handler directly from the SDK callback, while UploadImage runs a coroutine that prepares a
 * local image file before invoking the native share.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Facebook application
/// </summary>
public class BIJSNSFacebook : BIJSNSAppSwitcher {
	
	/// <summary>
	/// Passed to the upload coroutine as the resize factor; 1.0 keeps the downloaded size, e.g.
	/// 640x480 stays 640x480, and a value at or below zero would skip resizing.
	/// </summary>
	private const float ATTACHEMENT_RESIZE_SCALE = 1.0f;
	
	//-------------------------------------------------------------
	// Constructor
	//-------------------------------------------------------------
	public BIJSNSFacebook() {
	}
	
	//-------------------------------------------------------------
	// Public methods
	//-------------------------------------------------------------
	public override SNS Kind { get { return SNS.Facebook; } }

	public override bool IsEnabled() { return true; }
	public override bool IsOpEnabled(int type) {
		if (!IsEnabled()) {
			return false;
		}
		OP_TYPE op = OP_TYPE.NONE;
		try {
			op = (OP_TYPE)System.Enum.ToObject(typeof(OP_TYPE), type);
		} catch {
			return false;
		}
		
		// Numbers that map to no listed operation fall to the default branch and return false; the
		// catch above returns false only if the conversion itself throws.
		switch(op) {
		case OP_TYPE.CLEARDATA:
		case OP_TYPE.LOGIN:
		case OP_TYPE.LOGOUT:
		case OP_TYPE.GETUSERINFO:
		case OP_TYPE.GETFRIENDS:
		case OP_TYPE.FETCHUSERIMAGE:
		case OP_TYPE.POSTMESSAGE:
		case OP_TYPE.INVITE:
		case OP_TYPE.UPLOADIMAGE:
			return true;
		default:
			return false;
		}
	}
	
	
	/// <summary>
	/// Reset to false on each Init and set true only by the SDK completion callback; OnResume and
	/// OnSuspned use it to decide whether to pass events on.
	/// </summary>
	public bool IsInitialized { get; private set; }
	
	public override bool Init(GameObject go, MonoBehaviour mb) {
		float st = Time.realtimeSinceStartup;
		
		// If the base setup fails, the SDK is not started and IsInitialized is left untouched.
		bool ret = base.Init(go, mb);
		if (!ret) { return false; }
		
		IsInitialized = false;
		string fburl = null;
		// Initialization completes asynchronously: Init returns true before OnInitComplete runs,
		// so IsInitialized may still be false right after this call.
		FB.Init(OnInitComplete, OnHideUnity, fburl);
		
		float fi = Time.realtimeSinceStartup - st;
		
		return true;
	}
	
	protected virtual void OnInitComplete() {
		IsInitialized = true;
		try {
		} catch {
		}
	}
	
	protected virtual void OnHideUnity(bool isGameShown) {
		
	}

	protected override void SetSpawn(int seqno) {
		base.SetSpawn(seqno);
	}
	
	//-------------------------------------------------------------
	// App-switch for Facebook close/open
	//-------------------------------------------------------------
	protected override bool IsEnableSwitching() { return true; }
	
	public override void OnResume() {
		// Suspend and resume are passed to the base only after init completes or while a hand-off
		// is armed; otherwise backtogame stays unchanged, so Update cannot finish a request from
		// these events.
		if (IsInitialized || spawn) {
			base.OnResume();
		} else {
			// in initializing, not to call
		}
	}
	
	public override void OnSuspned() {
		if (IsInitialized || spawn) {
			base.OnSuspned();
		} else {
			// in initializing, not to call
		}
	}
	
	/// <summary>
	/// Login casts the callback handed back by PushReq to NBFacebookCallback, so this override must
	/// keep returning that type.
	/// </summary>
	public override IEventCallback CreateEventCallback(int seqno) {
		var cbmgr = new NBFacebookCallback(this, seqno);
		return cbmgr;
	}

	public bool HasFacebookApp() {
		return JALTAROUnity.checkInstalledPackage("com.facebook.katana");
	}
	
	public override bool IsLogined() {
		return FB.IsLoggedIn;
	}
	
	/// <summary>
	/// Clears the data.
	/// </summary>
	/// <param name="handler">Handler.</param>
	/// <param name="userdata">Userdata.</param>
	public override void ClearData(Handler handler, object userdata) {
		// Sends DELETE to me/permissions and reports SUCCESS whatever the SDK result holds; only
		// an exception thrown while issuing the call produces FAILED.
		try {
			FB.API("me/permissions", HttpMethod.DELETE, _result => {
				CallCallback(handler, new Response(Response.SUCCESS, string.Empty), userdata);
			}, new Dictionary<string, string>());
		} catch (System.Exception e) {
			CallCallback(handler, new Response(Response.FAILED, "Facebook unknown error: "+e.ToString()), userdata);
		}
	}
	
	/// <summary>
	/// Login the specified handler and userdata.
	/// </summary>
	/// <param name="handler">Handler.</param>
	/// <param name="userdata">Userdata.</param>
	public override void Login(Handler handler, object userdata) {
		// An existing session answers SUCCESS at once, with no request queued and no hand-off
		// armed.
		if (IsLogined()) {
			CallCallback(handler, new Response(Response.SUCCESS, "Facebook already logged in"), userdata);
			return;
		}
		
		try {
			// setup req
			IEventCallback _cb;
			// A result equal to CURRENT_REQ_SEQ_INVALID means nothing was queued; the handler then
			// gets FAILED immediately and no hand-off is armed.
			int _seqno = PushReq((int)OP_TYPE.LOGIN, handler, userdata, out _cb);
			if (_seqno != CURRENT_REQ_SEQ_INVALID) {
				var mcb = _cb as NBFacebookCallback;
				// OnLogin invokes this hook after every outcome, so the hand-off is cleared
				// whether login succeeded, failed or was cancelled.
				mcb.SetLoginFinishedEvent(()=>{
					// Login finished -> clear spawning request
					SetSpawn(0);
				});
				
				// setup spawn
				SetSpawn(_seqno);
				
				// Login to Facebook
				List<string>permisions = new List<string>();
				// Read permissions requested at login.
				permisions.Add("public_profile");
				permisions.Add("user_friends");
				string _permissions = string.Join(",", permisions.ToArray());

				// Because the hand-off is armed before this call, a return to the game with no SDK
				// reply can still end the request through the base Update, provided its sequence
				// number is still current.
				FB.LogInWithReadPermissions(permisions, mcb.OnLogin);

			} else {
				CallCallback(handler, new Response(Response.FAILED, "Facebook not requested"), userdata);
			}
		} catch (System.Exception e) {
			CallCallback(handler, new Response(Response.FAILED, "Facebook unknown error: "+e.ToString()), userdata);
		}
	}
	
	/// <summary>
	/// Logout completes synchronously: FB.LogOut is called and SUCCESS returned at once; an already
	/// logged-out state also returns SUCCESS.
	/// </summary>
	public override void Logout(Handler handler, object userdata) {
		if (!IsLogined()) {
			CallCallback(handler, new Response(Response.SUCCESS, "Facebook already logged out"), userdata);
			return;
		}
		FB.LogOut();
		CallCallback(handler, new Response(Response.SUCCESS, string.Empty), userdata);
	}

	/// <summary>
	/// Unlike GetFriends and FetchUserImage, no login check is made; the request is sent with
	/// whatever token exists.
	/// </summary>
	public override void GetUserInfo(string userId, Handler handler, object userdata) {
		try {
			Dictionary<string, string> dict = new Dictionary<string, string>();
			// The access_token entry is always present and stays empty when there is no current
			// token.
			dict["access_token"] = string.Empty;
			if (AccessToken.CurrentAccessToken != null) {
				dict["access_token"] = AccessToken.CurrentAccessToken.TokenString;
			}
			dict["fields"] = "id,name,gender";
			
			string _path;
			// A null or empty userId targets the logged-in user, e.g. null gives /me and "123"
			// gives /123.
			if (string.IsNullOrEmpty(userId)) {
				_path = "/me";
			} else {
				_path = "/" + userId;
			}
			
			FB.API(_path, HttpMethod.GET, _result => {
				// A non-empty SDK error string yields FAILED with the error as payload.
				if (!string.IsNullOrEmpty(_result.Error)) {
					CallCallback(handler, new Response(Response.FAILED, "Facebook get user info error", _result.Error), userdata);
					return;
				}
				IBIJSNSUser user;
				try {
					BIJSNSUser u = new BIJSNSUser();
					if (_result.ResultDictionary != null) {
						if (_result.ResultDictionary.ContainsKey("id")) {
							u.ID = BIJSNS.ToSS(_result.ResultDictionary["id"]);
						}
						if (_result.ResultDictionary.ContainsKey("name")) {
							u.Name = BIJSNS.ToSS(_result.ResultDictionary["name"]);
						}
						if (_result.ResultDictionary.ContainsKey("gender")) {
							u.Gender = BIJSNS.ToSS(_result.ResultDictionary["gender"]);
						}
					}
					// A reply without an id is treated as malformed: the throw sends it to the
					// catch, which answers FAILED with the raw response.
					if (string.IsNullOrEmpty(u.ID)) {
						throw new System.Exception("no id");
					}
					user = (IBIJSNSUser)u;
				} catch(System.Exception e) {
					CallCallback(handler, new Response(Response.FAILED, "Facebook get user info response error: "+e.ToString(), _result.RawResult), userdata);
					return;
				}
				CallCallback(handler, new Response(Response.SUCCESS, string.Empty, user), userdata);
			}, dict);
		} catch (System.Exception e) {
			CallCallback(handler, new Response(Response.FAILED, "Facebook unknown error: "+e.ToString()), userdata);
		}
	}
	
	public override void GetFriends(string userId, int limit, Handler handler, object userdata) {
		if (!IsLogined()) {
			CallCallback(handler, new Response(Response.FAILED, "Facebook not logged in"), userdata);
			return;
		}
		try {
			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict["access_token"] = string.Empty;
			if (AccessToken.CurrentAccessToken != null) {
				dict["access_token"] = AccessToken.CurrentAccessToken.TokenString;
			}
			// A limit of zero or below leaves the parameter out; e.g. 25 is sent as the string
			// "25".
			if (limit > 0) {
				dict["limit"] = string.Empty+limit;
			}
			dict["fields"] = "id,name,gender";
			
			string _path;
			if (string.IsNullOrEmpty(userId)) {
				_path = "/me/friends";
			} else {
				_path = "/"+userId+"/friends";
			}
			FB.API(_path, HttpMethod.GET, _result => {
				if (!string.IsNullOrEmpty(_result.Error)) {
					CallCallback(handler, new Response(Response.FAILED, "Facebook get friends error", _result.Error), userdata);
					return;
				}
				List<IBIJSNSUser> friends = new List<IBIJSNSUser>();
				try {
					// A reply without a data key gives SUCCESS with an empty list.
					if (_result.ResultDictionary != null && _result.ResultDictionary.ContainsKey("data")) {
						// The data array and its entries are cast directly; any other shape throws
						// and is reported as a response error carrying the raw result.
						var _results = (List<object>)_result.ResultDictionary["data"];
						for (int i = 0; i < _results.Count; ++i) {
							var _res = (Dictionary<string, object>)_results[i];
							
							BIJSNSUser u = new BIJSNSUser();
							if (_res.ContainsKey("id")) {
								u.ID = BIJSNS.ToSS(_res["id"]);
							}
							if (_res.ContainsKey("name")) {
								u.Name = BIJSNS.ToSS(_res["name"]);
							}
							if (_res.ContainsKey("gender")) {
								u.Gender = BIJSNS.ToSS(_res["gender"]);
							}
							// Entries without an id are skipped instead of failing the whole list.
							if (string.IsNullOrEmpty(u.ID)) {
								continue;
							}
							friends.Add(u);
						}
					}
				} catch (System.Exception e) {
					CallCallback(handler, new Response(Response.FAILED, "Facebook get friends response error: "+e.ToString(), _result.RawResult), userdata);
					return;
				}
				CallCallback(handler, new Response(Response.SUCCESS, string.Empty, friends), userdata);
			}, dict);
		} catch (System.Exception e) {
			CallCallback(handler, new Response(Response.FAILED, "Facebook unknown error: "+e.ToString()), userdata);
		}
	}
	
	public override void FetchUserImage(string userId, Handler handler, object userdata) {
		if (!IsLogined()) {
			CallCallback(handler, new Response(Response.FAILED, "Facebook not logged in"), userdata);
			return;
		}
		try {
			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict["access_token"] = string.Empty;
			if (AccessToken.CurrentAccessToken != null) {
				dict["access_token"] = AccessToken.CurrentAccessToken.TokenString;
			}
			// Asks for a 100x100 picture, which the SDK delivers as the result's Texture.
			dict["redirect"] = "true";
			dict["type"] = "normal";
			dict["width"] = string.Empty+100;
			dict["height"] = string.Empty+100;
			
			string _path;
			if (string.IsNullOrEmpty(userId)) {
				_path = "/me/picture";
			} else {
				_path = "/"+userId+"/picture";
			}
			FB.API(_path, HttpMethod.GET, _result => {
				if (!string.IsNullOrEmpty(_result.Error)) {
					CallCallback(handler, new Response(Response.FAILED, "Facebook get friends error", _result.Error), userdata);
					return;
				}
				Texture2D tex = _result.Texture;
				// IsValidTexture may replace tex through ref; on success the handler gets the
				// texture, with userId as the message text.
				var ret = IsValidTexture(ref tex);
				if (ret) {
					CallCallback(handler, new Response(Response.SUCCESS, userId, tex), userdata);
				} else {
					CallCallback(handler, new Response(Response.FAILED, "Facebook picure download failed: "+userId), userdata);
				}
			}, dict);
		} catch (System.Exception e) {
			CallCallback(handler, new Response(Response.FAILED, "Facebook unknown error: "+e.ToString()), userdata);
		}
	}
	
	

	/// <summary>
	/// Resolves the image location, downloads a remote image into the temporary cache as PNG, then
	/// arms the hand-off and invokes the native Facebook share with a file URL.
	/// </summary>
	IEnumerator BIJSNSFacebook_UploadImage_Coroutine(int seqno, IBIJSNSPostData _data, Handler handler, object userdata, float scale) {
		// Wait to ensure this coroutine to be executed after return this function 
		yield return new WaitForSeconds(0.5f);
		
		string message = BIJSNS.ToSS(_data.Message);
		string imageurl = BIJSNS.ToSS(_data.ImageURL);
		string filename = string.IsNullOrEmpty(_data.FileName) ? "attachment.png" : _data.FileName;
		
		bool needDownload = false;
		string url = imageurl;
		if (string.IsNullOrEmpty(url)) {
			needDownload = false;
		} else {
			if (!url.Contains("://")) {
				// if url is not contains schema data, maybe local file
				url = "file://" + url;
			}
			if (url.StartsWith("file:")) {
				needDownload = false;
			} else {
				needDownload = true;
			}
		}
		
		if (needDownload) {
			// The cached copy is rewritten on each download; a file of the same name from an
			// earlier post is deleted first.
			var localPath = System.IO.Path.Combine(Application.temporaryCachePath, filename);
			if (System.IO.File.Exists(localPath)) {
				System.IO.File.Delete(localPath);
			}
			WWW www = new WWW(url);
			yield return www;
			Texture2D tex = www.texture;
			var valid = IsValidTexture(ref tex);
			if (!valid) {
				// An invalid download clears url, so the native call below receives an empty
				// string.
				url = string.Empty;
			} else {
				if (scale > 0) {
					// FloorToInt rounds down, e.g. scale 0.5 turns 801x601 into 400x300; this
					// class passes 1.0, which keeps the size.
					int w = Mathf.FloorToInt(tex.width * scale);
					int h = Mathf.FloorToInt(tex.height * scale);
					JALTAROTextureScale.Bilinear(tex, w, h);
				}
				System.IO.File.WriteAllBytes(localPath, tex.EncodeToPNG());
				// Backslashes become forward slashes so cache paths with Windows separators still
				// form a file URL.
				url = ("file://" + localPath).Replace('\\', '/');
			}
		}
		
		// Spawn
		if (spawn) {
			// A hand-off that is still armed, e.g. by a login in progress, makes the upload answer
			// FAILED directly to the handler.
			CallCallback(handler, new Response(Response.FAILED,"Facebook already invoked.",null), userdata);
			yield break;
		}
		
		if (IsEnableSwitching()) {
			SetSpawn(seqno);
		}
		// A false return means the native share did not start: the request is finished with
		// NETWORK_ERROR if it is still current, and the hand-off is cleared either way.
		bool ret = JALTAROUnity.invokeFacebookWithImage(url);
		if (!ret) {
			if (CurrentSeqNo == seqno) {
				CurrentRes = new Response(Response.NETWORK_ERROR, "Facebook did not invoked", null);
				ChangeStep(STEP.COMM_RESULT);
			}
			SetSpawn(0);
		}
		yield break;
	}
	
	/// <summary>
	/// The coroutine runs on surrogateMonoBehaviour, so UploadImage returns before any work is
	/// done; the outcome arrives later through the request queue or the handler.
	/// </summary>
	public override void UploadImage(IBIJSNSPostData postdata, Handler handler, object userdata) {
		try {
			// setup req
			int type = (int)OP_TYPE.UPLOADIMAGE;
			int _seqno = PushReq(type, handler, userdata);
			if (_seqno != CURRENT_REQ_SEQ_INVALID) {
				
				// request server
				surrogateMonoBehaviour.StartCoroutine(BIJSNSFacebook_UploadImage_Coroutine(_seqno, postdata, handler, userdata, ATTACHEMENT_RESIZE_SCALE));
			} else {
				CallCallback(handler, new Response(Response.FAILED, "Facebook not requested"), userdata);
			}
		} catch (System.Exception e) {
			CallCallback(handler, new Response(Response.FAILED, "Facebook unknown error: "+e.ToString()), userdata);
		}
	}
	
	//-------------------------------------------------------------
	// Protected methods
	//-------------------------------------------------------------

	public class NBFacebookCallback : BIJSNSEventCallback {

		/// <summary>
		/// Set by Login before the SDK call; OnLogin invokes it after every reply, so it must be
		/// set before OnLogin can run.
		/// </summary>
		private System.Action mDidLoginedEvent;


		public NBFacebookCallback(BIJSNS _sns, int seqno) : base(_sns, seqno) {
		}
		
		/// <summary>
		/// Reports success only when a session exists; an SDK error or a cancelled login counts as
		/// a failure.
		/// </summary>
		public void OnLogin(ILoginResult _result) {
			// FAILED replies carry the error string and the other two carry RawResult as payload;
			// each branch then runs the login-finished hook.
			if (!string.IsNullOrEmpty(_result.Error)) {
				Parent.ReplyEvent(SeqNo, new Response(Response.FAILED, "Facebook login error", _result.Error));
				mDidLoginedEvent.Invoke();
				return;
			}
			if (Parent.IsLogined()) {
				Parent.ReplyEvent(SeqNo, new Response(Response.SUCCESS, string.Empty, _result.RawResult));
				mDidLoginedEvent.Invoke();
			} else {
				Parent.ReplyEvent(SeqNo, new Response(Response.FAILED, "Facebook login cancelled", _result.RawResult));
				mDidLoginedEvent.Invoke();
			}
		}

		public void SetLoginFinishedEvent(System.Action callback)
		{
			mDidLoginedEvent = callback;
		}
	}
}
