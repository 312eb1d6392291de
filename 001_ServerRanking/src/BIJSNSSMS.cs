using UnityEngine;
using System.Collections;


public class BIJSNSSMS : BIJSNSAppSwitcher
{
	public BIJSNSSMS ()
	{
	}

	public override SNS Kind {
		get {
			return SNS.SMS;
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
		if (!IsEnabled ()) return false;
		switch ((BIJSNS.OP_TYPE)type) {
			case BIJSNS.OP_TYPE.POSTMESSAGE:
			case BIJSNS.OP_TYPE.INVITE:
				return true;
			default:
				return false;
		}
	}

	IEnumerator BIJSNSSMS_PluginFailed (int seqno, string message, object result)
	{
		yield return new WaitForSeconds (0.5f);
		SetSpawn (0);
		if (this.CurrentSeqNo == seqno) {
			this.CurrentRes = new BIJSNS.Response (1, message, result);
			this.ChangeStep (BIJSNS.STEP.COMM_RESULT);
		}
	}

	void DoPostMessage (BIJSNS.OP_TYPE type, IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata)
	{
		if(spawn){
			this.CallCallback(handler, new BIJSNS.Response(1, "SMS already invoked.", null), userdata);
			return;
		}

		int seqno = this.PushReq((int)type, handler, userdata);
		if (seqno != 0) {
			if (this.IsEnableSwitching ()) {
				SetSpawn (seqno);
			}

			var title = BIJSNS.ToSS (postdata.Title);
			var message = BIJSNS.ToSS (postdata.Message);
			var image = BIJSNS.ToSS (postdata.ImageURL);
			var ret = JALTAROUnity.invokeSMSWithMessage (title, message, image);
			if (ret == false) {
				surrogateMonoBehaviour.StartCoroutine (BIJSNSSMS_PluginFailed (seqno, "SMS invoke failed at posting", null));
			}
		} else {
			SetSpawn (0);
			this.CallCallback (handler, new BIJSNS.Response (1, "SMS not requested", null), userdata);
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
