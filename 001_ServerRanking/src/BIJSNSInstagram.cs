/*
 * Provides a dump helper that renders any object as text, and an Instagram backend whose only
 * supported operation is image upload. ToDump walks arrays, lists and dictionaries recursively and
 * writes scalars in their text form. The Instagram class arms the hand-off in DoPostMessage, runs
 * a coroutine that prepares a local image and opens the plugin preview, and finishes the request
 * either from the plugin's preview events through BIJSNSInstagramCallback or through the base
 * resume handling. Each ReplyEvent the base accepts also clears the hand-off.
 */
using UnityEngine;
using System;
using System.Collections;

public static class BIJSNSDataExtensions {

	/// <summary>
	/// Output is compact and unquoted: e.g. an int[] {1,2} gives [1,2], a dictionary mapping a to
	/// true gives {a=true}, and null gives null.
	/// </summary>
	public static void ToDump(this System.Object value, System.Text.StringBuilder builder) {
		if (value == null) {
			builder.Append("null");
			return;
		}
		// array
		if (value.GetType().IsArray) {
			// Arrays are checked before strings and chars, so a char[] prints as a list, e.g.
			// {'h','i'} gives [h,i].
			ArrayToDump(new System.Collections.ArrayList((System.Collections.ICollection)value), builder);
			return;
		}
		// assume other all type value to convert local variable
		if (value is System.String) {
			builder.Append(value);
			return;
		}
		if (value is System.Char) {
			builder.Append(value);
			return;
		}
		if (value is System.Collections.IDictionary) {
			DictToDump((System.Collections.IDictionary)value, builder);
			return;
		}
		if (value is System.Collections.IList) {
			ArrayToDump((System.Collections.IList)value, builder);
			return;
		}
		// Booleans print in lower case, unlike bool.ToString, which gives True or False.
		if (value is System.Boolean && (System.Boolean)value) {
			builder.Append("true");
			return;
		}
		if (value is System.Boolean && !(System.Boolean)value) {
			builder.Append("false");
			return;
		}
		// Remaining primitives such as int or double go through StringBuilder.Append(object); any
		// other type uses its own ToString.
		if (value.GetType().IsPrimitive) {
			builder.Append(value);
			return;
		}
		builder.Append(value.ToString());
		return;
	}
	
	private static void ArrayToDump(System.Collections.IList value, System.Text.StringBuilder builder) {
		if (value is System.Collections.IList && ((System.Collections.IList)value).Count > 0) {
			builder.Append("[");
			int i = 0;
			foreach (System.Object item in (System.Collections.IList)value) {
				// Items are joined by commas with no spaces, and each nested value recurses
				// through ToDump.
				if (i > 0) {
					builder.Append(",");
				}
				ToDump(item, builder);
				i++;
			}
			builder.Append("]");
		} else {
			builder.Append("[]");
		}
	}
	
	private static void DictToDump(System.Collections.IDictionary value, System.Text.StringBuilder builder) {
		if (value is System.Collections.IDictionary && ((System.Collections.IDictionary)value).Count > 0) {
			builder.Append("{");
			int i = 0;
			// Entries print as key=value joined by commas, in the dictionary's own enumeration
			// order.
			foreach (System.Collections.DictionaryEntry item in (System.Collections.IDictionary)value) {
				if (i > 0) {
					builder.Append(",");
				}
				ToDump(item.Key, builder);
				builder.Append("=");
				ToDump(item.Value, builder);
				i++;
			}
			builder.Append("}");
		} else {
			builder.Append("{}");
		}
	}
}

/// <summary>
/// Instagram application
/// </summary>
public class BIJSNSInstagram : BIJSNSAppSwitcher {
	
	/// <summary>
	/// Half size: a downloaded 1080x1080 image is written as 540x540 before the preview; local
	/// image files are not resized.
	/// </summary>
	private const float ATTACHEMENT_RESIZE_SCALE = 0.5f;
	
	//-------------------------------------------------------------
	// Constructor and only statics
	//-------------------------------------------------------------
	public BIJSNSInstagram() {
	}
	
	//-------------------------------------------------------------
	// Public methods
	//-------------------------------------------------------------
	public override SNS Kind { get { return SNS.Instagram; } }
	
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
		
		// Any number other than UPLOADIMAGE, including values with no enum member, returns false.
		switch(op) {
		case OP_TYPE.UPLOADIMAGE:
			return true;
		default:
			return false;
		}
	}
	
	//-------------------------------------------------------------
	// App-switch for Instagram close/open
	//-------------------------------------------------------------
	protected override bool IsEnableSwitching() { return true; }
	
	public override void OnSuspned() {
		// The plugin is paused or resumed before the base flag changes; IsEnableSwitching here
		// returns true, so the guard does not skip.
		if (IsEnableSwitching()) {
			InstagramPlugin.PluginIF.onPause();
			base.OnSuspned();
		}
	}
	
	public override void OnResume() {
		if (IsEnableSwitching()) {
			InstagramPlugin.PluginIF.onResume();
			// When isCanceled reports true the base sets backtogame, so Update finishes the
			// request with the default back-to-game SUCCESS; otherwise spawn is dropped without a
			// result, leaving the request to the preview events.
			if (InstagramPlugin.PluginIF.isCanceled()) {
				base.OnResume();
			} else {
				spawn = false;
			}
		}
	}
	
	protected override Response OnBackToGameResult(Request req) {
		JALTAROLog.I("@@@ SNS @@@ "+ToString()+" OnBackToGameResult : "+req);
		return base.OnBackToGameResult(req);
	}

	/// <summary>
	/// The hand-off is cleared only when the base accepted the reply, that is when seqno matched
	/// the current request.
	/// </summary>
	public override bool ReplyEvent(int seqno, Response res) {
		var ret = base.ReplyEvent(seqno, res);
		if (ret) {
			SetSpawn(0);
		}
		return ret;
	}

	public override IEventCallback CreateEventCallback(int seqno) {
		var cbmgr = new BIJSNSInstagramCallback(this, seqno);
		return cbmgr;
	}
	
	//-------------------------------------------------------------
	//--------------------------------------------
	IEnumerator BIJSNSInstagram_CommonProcess_Coroutine(int seqno, IBIJSNSPostData _data, Handler handler, object userdata, float scale) {
		// Wait to ensure this coroutine to be executed after return this function 
		yield return new WaitForSeconds(0.5f);
		
		// Title, message and link go to the plugin unchanged; the image goes in as a file URL or
		// as an empty string.
		string title = BIJSNS.ToSS(_data.Title);
		string message = BIJSNS.ToSS(_data.Message);
		string imageurl = BIJSNS.ToSS(_data.ImageURL);
		string link = BIJSNS.ToSS(_data.LinkURL);
		string filename = string.IsNullOrEmpty(_data.FileName) ? "attachment.png" : _data.FileName;
		
		bool needDownload = false;
		string url = imageurl;
		if (string.IsNullOrEmpty(url)) {
			needDownload = false;
		} else {
			// Same URL handling as the Facebook upload: no scheme means a local path, and only
			// non-file URLs are downloaded.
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
			var localPath = System.IO.Path.Combine(Application.temporaryCachePath, filename);
			if (System.IO.File.Exists(localPath)) {
				System.IO.File.Delete(localPath);
			}
			WWW www = new WWW(url);
			yield return www;
			Texture2D tex = www.texture;
			var valid = IsValidTexture(ref tex);
			if (!valid) {
				url = string.Empty;
			} else {
				if (scale > 0) {
					int w = Mathf.FloorToInt(tex.width * scale);
					int h = Mathf.FloorToInt(tex.height * scale);
					JALTAROTextureScale.Bilinear(tex, w, h);
				}
				System.IO.File.WriteAllBytes(localPath, tex.EncodeToPNG());
				url = ("file://" + localPath).Replace('\\', '/');
			}
		}
		
		// Spawn
		// ------------------------------
		bool ret = InstagramPlugin.PluginIF.preview(title, message, link, url, string.Empty);
		// A false return finishes the request with FAILED if it is still current, and clears the
		// hand-off either way.
		if (!ret) {
			if (CurrentSeqNo == seqno) {
				CurrentRes = new Response(Response.FAILED, "Instagram did not invoked", null);
				ChangeStep(STEP.COMM_RESULT);
			}
			SetSpawn(0);
		}
		yield break;
	}
	
	private void DoPostMessage(OP_TYPE type, IBIJSNSPostData postdata, Handler handler, object userdata) {
		// One preview at a time: while a hand-off is armed, a new upload gets FAILED before
		// anything is queued.
		if (spawn) {
			CallCallback(handler, new Response(Response.FAILED,"Instagram already invoked.",null), userdata);
			return;
		}
		int _seqno = PushReq((int)type, handler, userdata);
		if (_seqno != CURRENT_REQ_SEQ_INVALID) {
			// Sets the same three fields SetSpawn(_seqno) would, before the coroutine starts.
			if (IsEnableSwitching()) {
				spawn = true;
				backtogame = false;
				this.spawnSeqNo = _seqno;
			}
			
			surrogateMonoBehaviour.StartCoroutine(BIJSNSInstagram_CommonProcess_Coroutine(_seqno, postdata, handler, userdata, ATTACHEMENT_RESIZE_SCALE));
		} else {
			// Resets the hand-off fields before reporting FAILED for a request that was not
			// queued.
			SetSpawn(0);
			CallCallback(handler, new Response(Response.FAILED, "Instagram not requested"), userdata);
		}
	}
	
	public override void UploadImage(IBIJSNSPostData postdata, Handler handler, object userdata) {
		DoPostMessage(OP_TYPE.UPLOADIMAGE, postdata, handler, userdata);
	}
	
	//-------------------------------------------------------------
	// Based Callback
	//--
	public class BIJSNSInstagramCallback : BIJSNSEventCallback {
		
		public BIJSNSInstagramCallback(BIJSNS _sns, int seqno) : base(_sns, seqno) {}
		
		/// <summary>
		/// Subscribes to the plugin's static preview events; Unregister must remove the same
		/// handlers, or they stay attached to those static events.
		/// </summary>
		public override void Register() {
			InstagramIF.previewSucceededEvent += OnPreviewSucceed;
			InstagramIF.previewFailedEvent += OnPreviewFailed;
			base.Register();
		}
		
		public override void Unregister() {
			InstagramIF.previewSucceededEvent -= OnPreviewSucceed;
			InstagramIF.previewFailedEvent -= OnPreviewFailed;
			base.Unregister();
		}
		
		protected virtual void OnPreviewSucceed(string result) {
			JALTAROLog.I("@@@ SNS @@@ "+ToString()+" OnPreviewSucceed : "+result);
			// The result string becomes the payload; the reply is accepted only if SeqNo is still
			// current, which also clears the hand-off.
			Parent.ReplyEvent(SeqNo, new Response(Response.SUCCESS, string.Empty, result));
		}
		
		protected virtual void OnPreviewFailed(string error) {
			JALTAROLog.I("@@@ SNS @@@ "+ToString()+" OnPreviewFailed");
			Parent.ReplyEvent(SeqNo, new Response(Response.FAILED, string.Empty, error));
		}
	}
}
