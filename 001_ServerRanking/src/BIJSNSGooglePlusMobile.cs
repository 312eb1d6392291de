/*
 * Routes Google+ social requests on mobile to the native plugin exposed as
 * GooglePlusPlugin.PluginIF. Most asynchronous operations first register the caller's handler with
 * PushReq, which returns a sequence number where zero means the request was not queued, and then
 * invoke the plugin. When a plugin call returns false, the pending request is turned into an error
 * result through CurrentRes and ChangeStep, but only while its sequence number is still
 * CurrentSeqNo. Image fetching skips the queue and runs in a coroutine on surrogateMonoBehaviour.
 * Achievement unlock and increment answer at once from the plugin's return value.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class BIJSNSGooglePlusMobile : BIJSNSGooglePlus {
	private const string ATTACHEMENT_FILE = "attachment.png";
	private const float ATTACHEMENT_RESIZE_SCALE = 0.5f;

	public BIJSNSGooglePlusMobile () {
	}
	
	/// <summary>
	/// Reports support only when IsEnabled is true and the integer maps to one of the ten listed
	/// operations. Enum.ToObject does not check that an int names a defined member, so an unlisted
	/// value still converts and reaches default, returning false; the catch returns false if the
	/// conversion throws.
	/// </summary>
	public override bool IsOpEnabled (int type) {
		if (!IsEnabled ()) {
			return false;
		}
		BIJSNS.OP_TYPE _type = BIJSNS.OP_TYPE.NONE;
		try {
			_type = (BIJSNS.OP_TYPE)System.Enum.ToObject (typeof(BIJSNS.OP_TYPE), type);
		} catch (System.Exception) {
			return false;
		}
		switch(_type) {
		case BIJSNS.OP_TYPE.LOGIN:
		case BIJSNS.OP_TYPE.LOGOUT:
		case BIJSNS.OP_TYPE.GETUSERINFO:
		case BIJSNS.OP_TYPE.GETFRIENDS:
		case BIJSNS.OP_TYPE.FETCHUSERIMAGE:
		case BIJSNS.OP_TYPE.POSTMESSAGE:
		case BIJSNS.OP_TYPE.INVITE:
		case BIJSNS.OP_TYPE.UNLOCKACHIEVEMENT:
		case BIJSNS.OP_TYPE.INCREMENTACHIEVEMENT:
		case BIJSNS.OP_TYPE.SHOWACHIEVEMENTS:
			return true;
		default:
			return false;
		}
	}
	
	/// <summary>
	/// Sign-in state is read from the plugin on every call rather than cached, so every login check
	/// below reflects the plugin's current state.
	/// </summary>
	public override bool IsLogined () {
		return GooglePlusPlugin.PluginIF.isSignedIn ();
	}
	
	/// <summary>
	/// Already signed in gives an immediate code 0 response. Otherwise the request is queued and
	/// authenticate is called; on that path this method delivers no callback itself, because the
	/// handler is held by the queued request. A zero seqno means nothing was queued, so the caller
	/// gets code 1 right away.
	/// </summary>
	public override void Login (BIJSNS.Handler handler, object userdata) {
		JALTAROLog.I ("@@@ SNS @@@ BIJSNSGooglePlusMobile.Login");
		if (IsLogined ()) {
			CallCallback (handler, new BIJSNS.Response(0, "Google+ already logged in"), userdata);
		} else {
			int opType = (int)BIJSNS.OP_TYPE.LOGIN;
			int seqno = PushReq (opType, handler, userdata);
			if (seqno != 0) {
				// The spawn, backtogame and spawnSeqNo fields are set before the plugin call, so
				// they already name this request when the plugin runs.
				if(IsEnableSwitching()) {
					spawn = true;
					backtogame = false;
					spawnSeqNo = seqno;
				}
				GooglePlusPlugin.PluginIF.authenticate ();
			} else {
				CallCallback (handler, new BIJSNS.Response(1, "Google+ not requested"), userdata);
			}
		}
	}
	
	/// <summary>
	/// Both branches report code 0, and signOut's outcome is not inspected. No request is queued,
	/// so the callback always runs synchronously.
	/// </summary>
	public override void Logout (BIJSNS.Handler handler, object userdata) {
		JALTAROLog.I ("@@@ SNS @@@ BIJSNSGooglePlusMobile.Logout");
		if (!IsLogined ()) {
			CallCallback (handler, new BIJSNS.Response(0, "Google+ already logged out"), userdata);
		} else {
			GooglePlusPlugin.PluginIF.signOut ();
 			CallCallback (handler, new BIJSNS.Response(0, string.Empty), userdata);
		}
	}
	
	/// <summary>
	/// Inverted form of IsLogined, used as the guard that rejects a request with code 1 before
	/// anything is queued.
	/// </summary>
	private bool CheckNoLogined () {
		return !IsLogined ();
	}
	
	/// <summary>
	/// Waits half a second, then fails the request only if it is still current. Example: request 5
	/// fails, but CurrentSeqNo is already 6 when the wait ends, so the newer request's CurrentRes
	/// is left untouched.
	/// </summary>
	private IEnumerator BIJSNSGooglePlusMobile_PluginFailed(int seqno, string message, object result) {
		yield return new WaitForSeconds (0.5f);
		JALTAROLog.I ("@@@ SNS @@@ BIJSNSGooglePlusMobile.PluginFailed failed: seqno=" + seqno + " current=" + CurrentSeqNo + " message=" + message);
		if (CurrentSeqNo == seqno) {
			CurrentRes = new BIJSNS.Response(1, message, result);
			ChangeStep (BIJSNS.STEP.COMM_RESULT);
		}	
	}
	
	/// <summary>
	/// Requires sign-in, queues a GETUSERINFO request and asks the plugin to load the person. A
	/// false return from loadPerson schedules the delayed failure carrying the userId in its
	/// message.
	/// </summary>
	public override void GetUserInfo (string userId, BIJSNS.Handler handler, object userdata) {
		JALTAROLog.I ("@@@ SNS @@@ BIJSNSGooglePlusMobile.GetMe");
		int opType = (int)BIJSNS.OP_TYPE.GETUSERINFO;

		if (CheckNoLogined()) {
			CallCallback (handler, new BIJSNS.Response(1, "Google+ must logged in"), userdata);
		} else {
			int seqno = PushReq (opType, handler, userdata);
			if (seqno != 0) {
				bool ret = GooglePlusPlugin.PluginIF.loadPerson(userId);

				if (! ret) {
					surrogateMonoBehaviour.StartCoroutine( BIJSNSGooglePlusMobile_PluginFailed(seqno, "Google+ load person failed: " + userId, null) );
				}
			} else {
				CallCallback (handler, new BIJSNS.Response(1, "Google+ not requested"), userdata);
			}
		}
	}
	
	/// <summary>
	/// Same flow as GetUserInfo, but it queues GETFRIENDS and calls loadVisiblePeople. The limit
	/// parameter is not passed to the plugin.
	/// </summary>
	public override void GetFriends (string userId, int limit, BIJSNS.Handler handler, object userdata) {
		JALTAROLog.I ("@@@ SNS @@@ BIJSNSGooglePlusMobile.GetFriends");
		int opType = (int)BIJSNS.OP_TYPE.GETFRIENDS;
		if (CheckNoLogined()) {
			CallCallback (handler, new BIJSNS.Response(1, "Google+ must logged in"), userdata);
		} else {
			int seqno = PushReq (opType, handler, userdata);
			if (seqno != 0) {
				bool ret = GooglePlusPlugin.PluginIF.loadVisiblePeople (userId);
				
				if (! ret) {
					surrogateMonoBehaviour.StartCoroutine( BIJSNSGooglePlusMobile_PluginFailed(seqno, "Google+ load visible people failed: " + userId, null) );
				}
			} else {
				CallCallback (handler, new BIJSNS.Response(1, "Google+ not requested"), userdata);
			}
		}
	}
	
	/// <summary>
	/// Unlike the other operations, nothing is queued with PushReq, so the handler is called
	/// directly by the coroutine. Both guards return after their callback so the coroutine is never
	/// started without sign-in or a host MonoBehaviour.
	/// </summary>
	public override void FetchUserImage (string userId, BIJSNS.Handler handler, object userdata) {
		JALTAROLog.I ("@@@ SNS @@@ BIJSNSGooglePlusMobile.FetchUserImage");
		if (CheckNoLogined()) {
			CallCallback (handler, new BIJSNS.Response(1, "Google+ must logged in"), userdata);
			return;
		}

		if (surrogateMonoBehaviour == null) {
			CallCallback (handler, new BIJSNS.Response(1, "Google+ has no surrogate MonoBehaviour"), userdata);
			return;
		}
		try {
			surrogateMonoBehaviour.StartCoroutine( BIJSNSGooglePlus_FetchUserImage_Coroutine(userId, handler, userdata) );
		} catch (System.Exception) {
			CallCallback (handler, new BIJSNS.Response(1, "Google+ not requested"), userdata);
		}
	}
	
	private IEnumerator BIJSNSGooglePlus_FetchUserImage_Coroutine (string userId, BIJSNS.Handler handler, object userdata) {
		// The converted userId is used both for the plugin request and for the GetUserImageURL
		// lookup, so the two use the same key.
		userId = BIJSNS.ToSS (userId);
		bool ret = GooglePlusPlugin.PluginIF.getUserImageURL (userId);
		if (!ret) {
			CallCallback (handler, new BIJSNS.Response(1, "Google+ not requested"), userdata);
			yield break;
		}
		
		// Polls once per frame until the URL lookup succeeds. The limit uses real time, so it is
		// not affected by Time.timeScale. Example: started at 10.0 s, a check at 15.02 s gives
		// 5.02 > 5.0 and reports a timeout.
		float check = Time.realtimeSinceStartup;
		string url = string.Empty;
		while (!GetUserImageURL(userId, out url)) {
			if (Time.realtimeSinceStartup-check > 5.0f) {
				CallCallback (handler, new BIJSNS.Response(1, "Google+ user image url request is timeout: " + userId), userdata);
				yield break;
			}
			yield return 0;
		}
		
		// A lookup can succeed and still yield an empty URL, which is treated as a failure rather
		// than attempted as a download.
		if (string.IsNullOrEmpty (url)) {
			CallCallback (handler, new BIJSNS.Response(1, "Google+ could not get user image url: " + userId), userdata);
			yield break;
		}
		
		// Downloads the image and checks it with IsValidTexture. On success the response carries
		// the userId as its message and the texture as its result.
		WWW www = new WWW(url);
		yield return www;
		Texture2D tex = www.texture;
		bool valid = IsValidTexture (ref tex);
		if (valid) {
			CallCallback (handler, new BIJSNS.Response(0, userId, tex), userdata);
		} else {
			CallCallback (handler, new BIJSNS.Response(1, "Google+ picure download failed: " + url), userdata);
		}
	}

	private IEnumerator BIJSNSGooglePlusAndroid_PostMessage_Coroutine (int seqno, string title, string message, string imageurl, BIJSNS.Handler handler, object userdata, float scale) {
		// 添付ファイルの検査
		bool needDownload = false;
		string url = imageurl;
		if (string.IsNullOrEmpty (url)) {
			needDownload = false;
		} else {
			if (!url.Contains("://")) {
				url = "file://" + url;
			}
			if (url.StartsWith("file:")) {
				needDownload =  false;
			} else {
				needDownload = true;
			}
		}
		JALTAROLog.I ("@@@ SNS @@@ BIJSNSGooglePlusMobile.PostMessage ::: attachment=" + url);
		// 添付ファイルを作成
		if (needDownload) {
			string localPath = Application.temporaryCachePath+"/"+ATTACHEMENT_FILE;
			if (File.Exists(localPath)) {
				File.Delete(localPath);
			}
			WWW www = new WWW(url);
			yield return www;
			Texture2D tex = www.texture;
			if (IsValidTexture (ref tex) == false) {
				url = string.Empty;
			} else {
				if (scale > 0) {
					int nw = Mathf.FloorToInt (tex.width * scale);
					int nh = Mathf.FloorToInt (tex.height * scale);
					JALTAROTextureScale.Bilinear (tex, nw, nh);
				}
				File.WriteAllBytes (localPath, tex.EncodeToPNG ());
				url = "file://" + localPath;
				url = url.Replace('\\', '/');
			}
		}

		// シェアする
		bool ret = GooglePlusPlugin.PluginIF.interactivePost(title, message, "", url, "application/image", "", "", "", "", "");
		if (!ret) {
			surrogateMonoBehaviour.StartCoroutine( BIJSNSGooglePlusMobile_PluginFailed(seqno, "Google+ failed to invoke share dialog.", null) );
		}
	}

	/// <summary>
	/// Queues a POSTMESSAGE request and opens the plugin's interactive post dialog with the title,
	/// message and link URL. Every other plugin argument is an empty string.
	/// </summary>
	public override void PostMessage (IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata) 
	{
		JALTAROLog.I ("@@@ SNS @@@ BIJSNSGooglePlusMobile.PostMessage");
		if (CheckNoLogined()) {
			CallCallback (handler, new BIJSNS.Response(1, "Google+ must logged in"), userdata);
		} else {
			int opType = (int)BIJSNS.OP_TYPE.POSTMESSAGE;
			int seqno = PushReq (opType, handler, userdata);
			if (seqno != 0) {
				// Switching state is recorded as in Login, before the share dialog is opened.
				if(IsEnableSwitching()) {
					spawn = true;
					backtogame = false;
					spawnSeqNo = seqno;
				}
				string title = BIJSNS.ToSS (postdata.Title);
				string message = BIJSNS.ToSS (postdata.Message);
				string imageurl = BIJSNS.ToSS (postdata.ImageURL);
				string linkurl = BIJSNS.ToSS (postdata.LinkURL);
				bool ret = GooglePlusPlugin.PluginIF.interactivePost(title, message, linkurl, "", "", "", "", "", "", "");
				if (!ret) {
					surrogateMonoBehaviour.StartCoroutine( BIJSNSGooglePlusMobile_PluginFailed(seqno, "Google+ failed to invoke share dialog.", null) );
				}
			} else {
				CallCallback (handler, new BIJSNS.Response(1, "Google+ not requested"), userdata);
			}
		}
	}

	/// <summary>
	/// Queued as UPLOADIMAGE. The image URL goes in the fourth argument slot and the link slot is
	/// left empty, unlike PostMessage.
	/// </summary>
	public override void UploadImage (IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata) 
	{
		JALTAROLog.I ("@@@ SNS @@@ BIJSNSGooglePlusMobile.UploadImage");
		if (CheckNoLogined()) {
			CallCallback (handler, new BIJSNS.Response(1, "Google+ must logged in"), userdata);
		} else {
			int opType = (int)BIJSNS.OP_TYPE.UPLOADIMAGE;
			int seqno = PushReq (opType, handler, userdata);
			if (seqno != 0) {
				if(IsEnableSwitching()) {
					spawn = true;
					backtogame = false;
					spawnSeqNo = seqno;
				}
				string title = BIJSNS.ToSS (postdata.Title);
				string message = BIJSNS.ToSS (postdata.Message);
				string imageurl = BIJSNS.ToSS (postdata.ImageURL);
				string linkurl = BIJSNS.ToSS (postdata.LinkURL);
				
					bool ret = GooglePlusPlugin.PluginIF.interactivePost(title, message, "", imageurl, "", "", "", "", "", "");
					if (!ret) {
						surrogateMonoBehaviour.StartCoroutine( BIJSNSGooglePlusMobile_PluginFailed(seqno, "Google+ failed to invoke share dialog.", null) );
					}
			} else {
				CallCallback (handler, new BIJSNS.Response(1, "Google+ not requested"), userdata);
			}
		}
	}

	/// <summary>
	/// Makes the same plugin call as PostMessage but is queued as INVITE, so its result is tracked
	/// under that operation type.
	/// </summary>
	public override void Invite (IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata) 
	{
		JALTAROLog.I ("@@@ SNS @@@ BIJSNSGooglePlusMobile.Invite");
		if (CheckNoLogined()) {
			CallCallback (handler, new BIJSNS.Response(1, "Google+ must logged in"), userdata);
		} else {
			int opType = (int)BIJSNS.OP_TYPE.INVITE;
			int seqno = PushReq (opType, handler, userdata);
			if (seqno != 0) {
				if(IsEnableSwitching()) {
					spawn = true;
					backtogame = false;
					spawnSeqNo = seqno;
				}
				string title = BIJSNS.ToSS (postdata.Title);
				string message = BIJSNS.ToSS (postdata.Message);
				string imageurl = BIJSNS.ToSS (postdata.ImageURL);
				string linkurl = BIJSNS.ToSS (postdata.LinkURL);
					bool ret = GooglePlusPlugin.PluginIF.interactivePost(title, message, linkurl, "", "", "", "", "", "", "");
					if (!ret) {
						surrogateMonoBehaviour.StartCoroutine( BIJSNSGooglePlusMobile_PluginFailed(seqno, "Google+ failed to invoke share dialog.", null) );
					}
			} else {
				CallCallback (handler, new BIJSNS.Response(1, "Google+ not requested"), userdata);
			}
		}
	}
	
	/// <summary>
	/// Needs no sign-in check or queue. The callback runs synchronously with code 0 and the id as
	/// result when the plugin returns true, and code 1 otherwise.
	/// </summary>
	public override void UnlockAchievement (string id, BIJSNS.Handler handler, object userdata) {
		BIJSNS.dbg("@@@ SNS @@@ BIJSNSGooglePlusMobile.UnlockArchivement");
		
		bool res = false;
		res = GooglePlusPlugin.PluginIF.unlockAchievement(id);

		if (res) {
			CallCallback (handler, new BIJSNS.Response(0, string.Empty, id), userdata);
		} else {
			CallCallback (handler, new BIJSNS.Response(1, "Google+ failed unlock achievement: " + id), userdata);
		}
	}
	
	/// <summary>
	/// Same synchronous pattern as UnlockAchievement. The step count is passed to the plugin
	/// unchanged.
	/// </summary>
	public override void IncrementAchievement (string id, int step, BIJSNS.Handler handler, object userdata) {
		BIJSNS.dbg("@@@ SNS @@@ BIJSNSGooglePlusMobile.IncrementAchievement");

		bool res = false;
		res = GooglePlusPlugin.PluginIF.incrementAchievement(id, step);
		
		if (res) {
			CallCallback (handler, new BIJSNS.Response(0, string.Empty, id), userdata);
		} else {
			CallCallback (handler, new BIJSNS.Response(1, "Google+ failed increment achievement: " + id), userdata);
		}
	}
	
	/// <summary>
	/// Queues SHOWACHIEVEMENTS before opening the achievements UI. When the plugin returns false,
	/// the error is applied immediately rather than through the delayed coroutine, still only when
	/// this seqno is current.
	/// </summary>
	public override void ShowAchievements (BIJSNS.Handler handler, object userdata) {
		JALTAROLog.I ("@@@ SNS @@@ BIJSNSGooglePlusMobile.ShowAchievements");

		if (CheckNoLogined ()) {
			CallCallback (handler, new BIJSNS.Response(1, "Google+ must logged in"), userdata);
		} else {
			int opType = (int)BIJSNS.OP_TYPE.SHOWACHIEVEMENTS;
			int seqno = PushReq (opType, handler, userdata);
			
			if (seqno != 0) {
				if(IsEnableSwitching()) {
					spawn = true;
					backtogame = false;
					spawnSeqNo = seqno;
				}
				
				bool ret = GooglePlusPlugin.PluginIF.showAchievements ();
				if (!ret) {
					JALTAROLog.I ("@@@ SNS @@@ BIJSNSGooglePlusAndroid.ShowAchievements failed: seqno=" + seqno + " current=" + CurrentSeqNo);
					if (CurrentSeqNo == seqno) {
						CurrentRes = new BIJSNS.Response(1, "Google+ failed to invoke achievements.", null);
						ChangeStep (BIJSNS.STEP.COMM_RESULT);
					}	
				}
			} else {
				CallCallback (handler, new BIJSNS.Response(1, "Google+ not requested"), userdata);
			}
		}
	}
}
