using UnityEngine;
using System.Collections;


public class BIJSNSTwitter : BIJSNSAppSwitcher
{
	const float ATTACHEMENT_RESIZE_SCALE = 0.5f;

	public BIJSNSTwitter ()
	{
	}

	public override SNS Kind {
		get {
			return SNS.Twitter;
		}
	}

	public override bool IsEnabled ()
	{
		#if UNITY_EDITOR
		return true;
		#elif UNITY_IPHONE
		return true;
		#elif UNITY_ANDROID
		return true;
		#else
		return false;
		#endif
	}

	public override bool IsOpEnabled (int type)
	{
		if (!IsEnabled()) return false;
		switch ((BIJSNS.OP_TYPE)type) {
			case BIJSNS.OP_TYPE.POSTMESSAGE:
			case BIJSNS.OP_TYPE.INVITE:
			case BIJSNS.OP_TYPE.UPLOADIMAGE:
				return true;
			default:
				return false;
		}
	}

	IEnumerator BIJSNSTwitter_CommonProcess_Coroutine (int seqno, IBIJSNSPostData _data, BIJSNS.Handler handler, object userdata, float scale)
	{
		JALTAROLog.I ("BIJSNSTwitter_CommonProcess_Coroutine 0");
		yield return new WaitForSeconds (0.5f);

		JALTAROLog.I ("BIJSNSTwitter_CommonProcess_Coroutine 1");
		var title = BIJSNS.ToSS (_data.Title);
		var message = BIJSNS.ToSS (_data.Message) + (string.IsNullOrEmpty (_data.LinkURL) ? string.Empty : ("\n" + BIJSNS.ToSS (_data.LinkURL)));

		JALTAROLog.I ("BIJSNSTwitter_CommonProcess_Coroutine 2");
		var ret = JALTAROUnity.invokeTwitterWithMessage (title, message, string.Empty);
		if (ret == false) {
			JALTAROLog.I ("BIJSNSTwitter_CommonProcess_Coroutine 3 this.CurrentSeqNo = " + this.CurrentSeqNo + " : " + seqno);
			if (this.CurrentSeqNo == seqno) {
				JALTAROLog.I ("BIJSNSTwitter_CommonProcess_Coroutine 4");
				CurrentRes = new BIJSNS.Response (3, "Twitter did not invoked", null);
				this.ChangeStep (BIJSNS.STEP.COMM_RESULT);
			}
			SetSpawn (0);
		}
		JALTAROLog.I ("BIJSNSTwitter_CommonProcess_Coroutine 5");
	}

	void DoPostMessage (BIJSNS.OP_TYPE type, IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata)
	{
		JALTAROLog.I ("DoPostMessage 0");
		if (spawn) {
			JALTAROLog.I ("DoPostMessage 1");
			this.CallCallback (handler, new BIJSNS.Response (1, "Twitter already invoked.", null), userdata);
			return;
		}

		int seqno = this.PushReq ((int)type, handler, userdata);
		if (seqno != 0) {
			JALTAROLog.I ("DoPostMessage 2");
			if (this.IsEnableSwitching ()) {
				JALTAROLog.I ("DoPostMessage 2 1");
				SetSpawn (seqno);
			}
			surrogateMonoBehaviour.StartCoroutine (this.BIJSNSTwitter_CommonProcess_Coroutine (seqno, postdata, handler, userdata, ATTACHEMENT_RESIZE_SCALE));
		} else {
			JALTAROLog.I ("DoPostMessage 3");
			SetSpawn (0);
			this.CallCallback (handler, new BIJSNS.Response (1, "Twitter not requested", null), userdata);
		}
	}

	public override void PostMessage (IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata)
	{
		DoPostMessage (BIJSNS.OP_TYPE.POSTMESSAGE, postdata, handler, userdata);
	}

	public override void UploadImage (IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata)
	{
		DoPostMessage (BIJSNS.OP_TYPE.UPLOADIMAGE, postdata, handler, userdata);
	}

	public override void Invite (IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata)
	{
		DoPostMessage (BIJSNS.OP_TYPE.INVITE, postdata, handler, userdata);
	}
}
