using UnityEngine;
using System.Collections;
using System.IO;


public class BIJSNSMail : BIJSNSAppSwitcher
{
	const float ATTACHEMENT_RESIZE_SCALE = 0.5f;

	public BIJSNSMail ()
	{
	}

	public override SNS Kind {
		get {
			return SNS.Mail;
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

	IEnumerator BIJSNSMail_CommonProcess_Coroutine (int seqno, IBIJSNSPostData _data, BIJSNS.Handler handler, object userdata, float scale)
	{
		yield return new WaitForSeconds (0.5f);

		var title = BIJSNS.ToSS (_data.Title);
		var message = BIJSNS.ToSS (_data.Message);
		var imageurl = BIJSNS.ToSS (_data.ImageURL);
		var filename = string.IsNullOrEmpty (_data.FileName) ? "attachment.png" : _data.FileName;

		bool needDownload = false;
		var url = imageurl;
		if (string.IsNullOrEmpty (url)) {
			needDownload = false;
		} else {
			if (!url.Contains ("://")) url = "file://" + url;
			if (url.StartsWith ("file:")) {
				needDownload = false;
			} else {
				needDownload = true;
			}
		}

		if (needDownload) {
			string localPath = Path.Combine (Application.temporaryCachePath, filename);
			if (System.IO.File.Exists (localPath)) System.IO.File.Delete (localPath);
			var www = new WWW (url);
			yield return www;

			Texture2D tex = www.texture;
			if (!IsValidTexture (ref tex)) {
				url = string.Empty;
			} else {
				if (scale > 0) {
					int resizewidth = Mathf.FloorToInt (tex.width * scale);
					int resizeheight = Mathf.FloorToInt (tex.height * scale);
					JALTAROTextureScale.Bilinear (tex, resizewidth, resizeheight);
				}
				System.IO.File.WriteAllBytes (localPath, tex.EncodeToPNG ());
				url = ("file://" + localPath).Replace ('\\', '/');
			}
		}

		var ret = JALTAROUnity.invokeMailWithMessageAndImage (title, message, url);
		if (ret == false) {
			if (this.CurrentSeqNo == seqno) {
				CurrentRes = new BIJSNS.Response (1, "Mail did not invoked", null);
				this.ChangeStep (BIJSNS.STEP.COMM_RESULT);
			}
			SetSpawn (0);
		}
	}

	void DoPostMessage (BIJSNS.OP_TYPE type, IBIJSNSPostData postdata, BIJSNS.Handler handler, object userdata)
	{
		if(spawn){
			this.CallCallback(handler, new BIJSNS.Response(1, "Mail already invoked.", null), userdata);
			return;
		}

		int seqno = this.PushReq((int)type, handler, userdata);
		if (seqno != 0) {
			if (this.IsEnableSwitching ()) {
				SetSpawn (seqno);
			}
			surrogateMonoBehaviour.StartCoroutine (this.BIJSNSMail_CommonProcess_Coroutine (seqno, postdata, handler, userdata, ATTACHEMENT_RESIZE_SCALE));
		} else {
			SetSpawn (0);
			this.CallCallback (handler, new BIJSNS.Response (1, "Mail not requested", null), userdata);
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
