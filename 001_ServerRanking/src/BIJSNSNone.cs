/// <summary>
/// No SNS
/// </summary>

public class BIJSNSNone : BIJSNS {
	
	//-------------------------------------------------------------
	// Constructor
	//-------------------------------------------------------------
	public BIJSNSNone() {
	}
	
	//-------------------------------------------------------------
	// Public implements
	//-------------------------------------------------------------

	public override SNS Kind { get { return SNS.None; } }

	/// <summary>
	/// Disabled with no supported operation: IsOpEnabled returns false for every number passed in.
	/// </summary>
	public override bool IsEnabled() { return false; }
	public override bool IsOpEnabled(int type) { return false; }
	public override bool IsLogined() { return false; }

	/// <summary>
	/// A plain callback with no SNS-specific handling; the Facebook and Instagram classes replace
	/// it with their own types.
	/// </summary>
	public override IEventCallback CreateEventCallback(int seqno) { return new BIJSNSEventCallback(this, seqno); }
	/// <summary>
	/// Shared reply path for subclasses: a reply is taken only when IsTargetCallback matches seqno,
	/// and it then becomes the current result and moves to COMM_RESULT; otherwise it is dropped and
	/// false is returned.
	/// </summary>
	public override bool ReplyEvent(int seqno, Response res) {
		if (IsTargetCallback(seqno)) {
			CurrentRes = res;
			ChangeStep(STEP.COMM_RESULT);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each operation below answers the handler at once with FAILED and a fixed message; no request
	/// is queued and no state changes.
	/// </summary>
	public override void ClearData(Handler handler, object userdata) {
		CallCallback(handler, new Response(Response.FAILED, "ClearData not immplemented"), userdata);
	}

	public override void Login(Handler handler, object userdata) {
		CallCallback(handler, new Response(Response.FAILED, "Login not immplemented"), userdata);
	}

	public override void Logout(Handler handler, object userdata) {
		CallCallback(handler, new Response(Response.FAILED, "Logout not immplemented"), userdata);
	}

	public override void GetUserInfo(string userId, Handler handler, object userdata) {
		CallCallback(handler, new Response(Response.FAILED, "GetUserInfo not immplemented"), userdata);
	}

	public override void GetFriends(string userId, int limit, Handler handler, object userdata) {
		CallCallback(handler, new Response(Response.FAILED, "GetFriends not immplemented"), userdata);
	}

	public override void FetchUserImage(string userId, Handler handler, object userdata) {
		CallCallback(handler, new Response(Response.FAILED, "FetchUserImage not immplemented"), userdata);
	}
	public override void PostMessage(IBIJSNSPostData data, Handler handler, object userdata) {
		CallCallback(handler, new Response(Response.FAILED, "PostMessage not immplemented"), userdata);
	}

	public override void Invite(IBIJSNSPostData data, Handler handler, object userdata) {
		CallCallback(handler, new Response(Response.FAILED, "Invite not immplemented"), userdata);

	}

	public override void UploadImage(IBIJSNSPostData data, Handler handler, object userdata) {
		CallCallback(handler, new Response(Response.FAILED, "UploadImage not immplemented"), userdata);
	}
	
	/// <summary>
	/// Neither the Facebook nor the Instagram class overrides the achievement calls, so both
	/// inherit this FAILED reply.
	/// </summary>
	public override void UnlockAchievement(string id, Handler handler, object userdata) {
		CallCallback(handler, new Response(Response.FAILED, "UnlockAchievement not immplemented"), userdata);
	}
	
	public override void IncrementAchievement(string id, int step, Handler handler, object userdata) {
		CallCallback(handler, new Response(Response.FAILED, "IncrementAchievement not immplemented"), userdata);
	}
	
	public override void ShowAchievements(Handler handler, object userdata) {
		CallCallback(handler, new Response(Response.FAILED, "ShowAchievements not immplemented"), userdata);
	}
}
