using UnityEngine;
using System.Collections;


public class BIJSNSLINE : BIJSNSAppSwitcher
{
	public BIJSNSLINE ()
	{
	}

	public override SNS Kind {
		get {
			return SNS.LINE;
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
			case BIJSNS.OP_TYPE.UPLOADIMAGE:
				return true;
			default:
				return false;
		}
	}

	IEnumerator BIJSNSLINE_PluginFailed (int seqno, string message, object result)
	{
		yield return new WaitForSeconds (0.5f);
		SetSpawn (0);
		if (this.CurrentSeqNo == seqno) {
			this.CurrentRes = new BIJSNS.Response (1, message, result);
			this.ChangeStep (BIJSNS.STEP.COMM_RESULT);
		}
	}

	public override void PostMessage (IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata)
	{
		if (spawn){
			this.CallCallback(handler, new BIJSNS.Response(1, "LINE already invoked.", null), userdata);
			return;
		}

		int type = (int)BIJSNS.OP_TYPE.POSTMESSAGE;
		int seqno = this.PushReq(type, handler, userdata);
		if(seqno != 0){
			if(this.IsEnableSwitching()){
				SetSpawn(seqno);
			}

			var title = BIJSNS.ToSS(postdata.Title);
			var message = BIJSNS.ToSS(postdata.Message);
			var image = BIJSNS.ToSS(postdata.ImageURL);
			var ret = JALTAROUnity.invokeLINEWithMessage(title, message, image);
			if (ret == false) {
				surrogateMonoBehaviour.StartCoroutine(BIJSNSLINE_PluginFailed(seqno, "LINE invoke failed at posting", null));
			}
		} else {
			SetSpawn(0);
			this.CallCallback(handler, new BIJSNS.Response(1, "LINE not requested", null), userdata);
		}
	}

	public override void UploadImage (IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata)
	{
		if (spawn){
			this.CallCallback(handler, new BIJSNS.Response(1, "LINE already invoked.", null), userdata);
			return;
		}

		int type = (int)BIJSNS.OP_TYPE.UPLOADIMAGE;
		int seqno = this.PushReq(type, handler, userdata);
		if(seqno != 0){
			if(this.IsEnableSwitching()){
				SetSpawn(seqno);
			}

			var title = BIJSNS.ToSS(postdata.Title);
			var message = BIJSNS.ToSS(postdata.Message);
			var image = BIJSNS.ToSS(postdata.ImageURL);
			var ret = JALTAROUnity.invokeLINEWithImage(title, message, image);
			if (ret == false) {
				surrogateMonoBehaviour.StartCoroutine(BIJSNSLINE_PluginFailed(seqno, "LINE invoke failed at posting", null));
			}
		} else {
			SetSpawn(0);
			this.CallCallback(handler, new BIJSNS.Response(1, "LINE not requested", null), userdata);
		}
	}

	public override void Invite (IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata)
	{
		if (spawn){
			this.CallCallback(handler, new BIJSNS.Response(1, "LINE already invoked.", null), userdata);
			return;
		}

		int type = (int)BIJSNS.OP_TYPE.INVITE;
		int seqno = this.PushReq(type, handler, userdata);
		if(seqno != 0){
			if(this.IsEnableSwitching()){
				SetSpawn(seqno);
			}

			var title = BIJSNS.ToSS(postdata.Title);
			var message = BIJSNS.ToSS(postdata.Message);
			var image = BIJSNS.ToSS(postdata.ImageURL);
			var ret = JALTAROUnity.invokeLINEWithMessage(title, message, image);
			if (ret == false) {
				surrogateMonoBehaviour.StartCoroutine(BIJSNSLINE_PluginFailed(seqno, "LINE invoke failed at inviting", null));
			}
		} else {
			SetSpawn(0);
			this.CallCallback(handler, new BIJSNS.Response(1, "LINE not requested", null), userdata);
		}
	}
}
