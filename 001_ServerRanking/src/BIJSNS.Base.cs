/*
 * Keeps the request state that every social network shares: the current request, its sequence
 * number, the response, and a step that moves from NONE to COMM_WAIT to COMM_RESULT and back to
 * NONE. PushReq makes and registers an event callback tied to a fresh sequence number. ReplyEvent
 * accepts a response only while that number is still awaited. Update, called repeatedly, clears
 * the state and then runs the handler. Operations left unoverridden answer FAILED at once through
 * NotSupported, without touching the request state.
 */
using System;
using UnityEngine;

// Base of the social network services (BIJSNSNone and the per-network subclasses).
// One request runs at a time: PushReq queues it under a sequence number, the network (or its event callback)
// stores CurrentRes and moves to STEP.COMM_RESULT, and the next Update hands the response to the request's handler.
public partial class BIJSNS
{
	public delegate void Handler(Response res, object userdata);
	public delegate void LoginResponse(Response res, object userdata);

	public enum OP_TYPE
	{
		NONE = 0,
		CLEARDATA = 1,
		LOGIN = 2,
		LOGOUT = 3,
		GETUSERINFO = 4,
		GETFRIENDS = 5,
		FETCHUSERIMAGE = 6,
		POSTMESSAGE = 7,
		INVITE = 8,
		UPLOADIMAGE = 9,
		UNLOCKACHIEVEMENT = 10,
		INCREMENTACHIEVEMENT = 11,
		SHOWACHIEVEMENTS = 12,
	}

	public enum STEP
	{
		NONE = 0,
		COMM_WAIT,
		COMM_RESULT,
	}

	// Response.result values. ERROR_INVITE_NO_APP: the network's app could not be opened.
	public static class RESULT_CODE
	{
		public const int SUCCESS = 0;
		public const int FAILED = 1;
		public const int NETWORK_ERROR = 2;
		public const int ERROR_INVITE_NO_APP = 3;
	}

	public static class ResultCode
	{
		public const int SUCCEED = RESULT_CODE.SUCCESS;
	}

	public const int RESULT_SUCCEED = RESULT_CODE.SUCCESS;
	public const int RESULT_SUCCESS = RESULT_CODE.SUCCESS;
	/// <summary>
	/// Zero never becomes a live sequence number, because PushReq skips it. It therefore marks "no
	/// request" in CurrentSeqNo and is the value a refused PushReq returns.
	/// </summary>
	public const int CURRENT_REQ_SEQ_INVALID = 0;

	public class Response
	{
		public const int SUCCESS = RESULT_CODE.SUCCESS;
		public const int FAILED = RESULT_CODE.FAILED;
		public const int NETWORK_ERROR = RESULT_CODE.NETWORK_ERROR;

		public int result { get; private set; }
		public string message { get; private set; }
		public object detail { get; private set; }

		public Response(int result, string message) : this(result, message, null)
		{
		}

		public Response(int result, string message, object detail)
		{
			this.result = result;
			this.message = message;
			this.detail = detail;
		}

		public override string ToString()
		{
			return string.Format("[Response: result={0}, message={1}, detail={2}]", result, message, detail);
		}
	}

	public class Request
	{
		public int type { get; set; }
		public int seqno { get; set; }
		public Handler handler { get; set; }
		public object userdata { get; set; }
		public IEventCallback callback { get; set; }

		public override string ToString()
		{
			return string.Format("[Request: type={0}, seqno={1}]", (OP_TYPE)type, seqno);
		}
	}

	// Listens for the platform's reply to one request and passes it to Parent.ReplyEvent.
	public interface IEventCallback
	{
		int SeqNo { get; }
		void Register();
		void Unregister();
	}

	/// <summary>
	/// Keeps counting across requests, so a late reply carrying an old number never matches the
	/// current request.
	/// </summary>
	int mLastSeqNo;
	STEP mStep = STEP.NONE;

	public GameObject gameObject { get; private set; }
	public MonoBehaviour surrogateMonoBehaviour { get; private set; }
	public Request CurrentReq { get; private set; }
	public int CurrentSeqNo { get; private set; }
	public Response CurrentRes { get; set; }
	public bool IsNetworking { get { return CurrentReq != null; } }

	/// <summary>
	/// The base reports SNS.None with nothing enabled, in line with its operations, which all fail.
	/// </summary>
	public virtual SNS Kind { get { return SNS.None; } }

	public virtual bool IsEnabled() { return false; }
	public virtual bool IsOpEnabled(int type) { return false; }
	public virtual bool IsLogined() { return false; }

	public virtual bool Init(GameObject go, MonoBehaviour mb)
	{
		gameObject = go;
		surrogateMonoBehaviour = mb;
		return true;
	}

	// Drops a pending request; its handler is not called.
	public virtual void Term()
	{
		ClearReq();
	}

	public virtual void Start()
	{
	}

	public virtual void Stop()
	{
	}

	public virtual void OnResume()
	{
	}

	public virtual void OnSuspned()
	{
	}

	public virtual void Update()
	{
		// Until a reply arrives, the request stays pending through any number of calls.
		if (mStep != STEP.COMM_RESULT)
		{
			return;
		}
		Request req = CurrentReq;
		Response res = CurrentRes;
		// The state is cleared before the handler runs, so a handler that pushes a follow-up
		// request is not refused as busy. This is why req and res are copied to locals first.
		ClearReq();
		if (req != null)
		{
			CallCallback(req.handler, res, req.userdata);
		}
	}

	void ClearReq()
	{
		// Unregistering ends the callback's part in a request that is over. A null callback is
		// simply skipped.
		if (CurrentReq != null && CurrentReq.callback != null)
		{
			CurrentReq.callback.Unregister();
		}
		CurrentReq = null;
		CurrentRes = null;
		CurrentSeqNo = CURRENT_REQ_SEQ_INVALID;
		mStep = STEP.NONE;
	}

	public void ChangeStep(STEP step)
	{
		mStep = step;
	}

	public virtual IEventCallback CreateEventCallback(int seqno)
	{
		return new BIJSNSEventCallback(this, seqno);
	}

	// Accepted only for the request being waited on.
	public virtual bool ReplyEvent(int seqno, Response res)
	{
		if (!IsTargetCallback(seqno))
		{
			return false;
		}
		CurrentRes = res;
		ChangeStep(STEP.COMM_RESULT);
		return true;
	}

	public bool IsTargetCallback(int seqno)
	{
		// All three conditions must hold. For example, a reply for number 4 that comes after
		// request 4 was already answered (step COMM_RESULT) or cleared (CurrentSeqNo 0) is
		// ignored.
		return seqno != CURRENT_REQ_SEQ_INVALID && seqno == CurrentSeqNo && mStep == STEP.COMM_WAIT;
	}

	public int PushReq(int type, Handler handler, object userdata)
	{
		IEventCallback cb;
		return PushReq(type, handler, userdata, out cb);
	}

	// Starts a request; while another one is running the new one is refused (CURRENT_REQ_SEQ_INVALID).
	public int PushReq(int type, Handler handler, object userdata, out IEventCallback cb)
	{
		cb = null;
		if (CurrentReq != null)
		{
			return CURRENT_REQ_SEQ_INVALID;
		}
		mLastSeqNo++;
		// Under C#'s default unchecked arithmetic, incrementing int.MaxValue wraps to a negative
		// number. This check restarts the count at 1, so zero or a negative is never issued.
		if (mLastSeqNo <= CURRENT_REQ_SEQ_INVALID)
		{
			mLastSeqNo = CURRENT_REQ_SEQ_INVALID + 1;
		}
		CurrentReq = new Request { type = type, seqno = mLastSeqNo, handler = handler, userdata = userdata };
		CurrentSeqNo = mLastSeqNo;
		CurrentRes = null;
		// The step and number are set before Register, so a callback that replies at once from
		// inside Register still passes IsTargetCallback.
		mStep = STEP.COMM_WAIT;
		cb = CreateEventCallback(mLastSeqNo);
		if (cb != null)
		{
			cb.Register();
		}
		// Stored on the request so that ClearReq can unregister it later.
		CurrentReq.callback = cb;
		return mLastSeqNo;
	}

	public void CallCallback(Handler handler, Response res, object userdata)
	{
		if (handler == null)
		{
			return;
		}
		// A throwing handler is logged and swallowed. Update has already cleared the state, so the
		// next request can still start.
		try
		{
			handler(res, userdata);
		}
		catch (Exception e)
		{
			JALTAROLog.W("SNS callback failed: " + this, e);
		}
	}

	// A downloaded picture is usable only if bigger than the 8x8 stand-in a failed download gives.
	public bool IsValidTexture(ref Texture2D tex)
	{
		if (tex == null)
		{
			return false;
		}
		// Only a texture that is 8 or less on both sides is rejected; an 8x100 texture passes. The
		// rejected texture is destroyed, and the caller's variable is nulled through ref.
		if (tex.width <= 8 && tex.height <= 8)
		{
			UnityEngine.Object.Destroy(tex);
			tex = null;
			return false;
		}
		return true;
	}

	public static string ToSS(object o)
	{
		return o == null ? string.Empty : o.ToString();
	}

	public static void dbg(string msg)
	{
		JALTAROLog.D(msg);
	}

	public override string ToString()
	{
		return string.Format("[{0}]", Kind);
	}

	public void Login(Handler handler) { Login(handler, null); }
	public void Logout() { Logout(null, null); }
	public void Logout(Handler handler) { Logout(handler, null); }
	public void UploadImage(IBIJSNSPostData data, Handler handler) { UploadImage(data, handler, null); }
	public void GetUserInfo(string userId, Handler handler) { GetUserInfo(userId, handler, null); }

	// Operations a network does not offer fail at once.
	protected void NotSupported(string op, Handler handler, object userdata)
	{
		// The handler runs synchronously, before the operation returns, and IsNetworking stays
		// false.
		CallCallback(handler, new Response(Response.FAILED, op + " not supported by " + Kind), userdata);
	}

	public virtual void ClearData(Handler handler, object userdata) { NotSupported("ClearData", handler, userdata); }
	public virtual void Login(Handler handler, object userdata) { NotSupported("Login", handler, userdata); }
	public virtual void Logout(Handler handler, object userdata) { NotSupported("Logout", handler, userdata); }
	public virtual void GetUserInfo(string userId, Handler handler, object userdata) { NotSupported("GetUserInfo", handler, userdata); }
	public virtual void GetFriends(string userId, int limit, Handler handler, object userdata) { NotSupported("GetFriends", handler, userdata); }
	public virtual void FetchUserImage(string userId, Handler handler, object userdata) { NotSupported("FetchUserImage", handler, userdata); }
	public virtual void PostMessage(IBIJSNSPostData data, Handler handler, object userdata) { NotSupported("PostMessage", handler, userdata); }
	public virtual void Invite(IBIJSNSPostData data, Handler handler, object userdata) { NotSupported("Invite", handler, userdata); }
	public virtual void UploadImage(IBIJSNSPostData data, Handler handler, object userdata) { NotSupported("UploadImage", handler, userdata); }
	public virtual void UnlockAchievement(string id, Handler handler, object userdata) { NotSupported("UnlockAchievement", handler, userdata); }
	public virtual void IncrementAchievement(string id, int step, Handler handler, object userdata) { NotSupported("IncrementAchievement", handler, userdata); }
	public virtual void ShowAchievements(Handler handler, object userdata) { NotSupported("ShowAchievements", handler, userdata); }
}
