/*
 * Builds and sends the program's HTTP requests through HttpWebRequest and gathers the device and
 * player values that go with them. Each request gets a sequence number from a shared counter and
 * is wrapped in an HttpAsync. Synchronous builders write the body on the calling thread.
 * Asynchronous POST and multipart builders instead start a coroutine on the singleton instance:
 * the body is written on a BeginGetRequestStream callback, and the coroutine polls a
 * ManualResetEvent each frame until the callback signals or a timeout passes. Bodies are
 * URL-encoded forms, JSON (optionally wrapped with a salted hash) or multipart, whose exact length
 * must be known before the stream opens. Startup loads pinned certificate strings, registers a
 * global certificate validation callback, clears a temporary directory and adds companion
 * components to the same GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Network
/// </summary>
public class Network : SingletonMonoBehaviour<Network>
{
	/// <summary>
	/// Unity runs this constructor when the component is added, so the singleton base is told the
	/// concrete type before Awake runs.
	/// </summary>
	public Network()
	{
		SingletonMonoBehaviour<Network>.SetSingletonType(typeof(Network));
	}

	/// <summary>
	/// Callback for the asynchronous POST and multipart paths. CreatePostRequestStreamAsync calls
	/// it at most once per request: either with a normal HttpAsync after the body was written, or
	/// with an error-flagged one when the wait times out. A null handler is skipped.
	/// </summary>
	public delegate void RequestHandler(HttpAsync _httpAsync);

	/// <summary>
	/// CDNリクエストパラメータ.
	/// </summary>
	/// <value>The CD n parameter.</value>
	private static Dictionary<string, object> m_cdnParameter;
	/// <summary>
	/// The same dictionary instance is returned on every read, so all CDN callers share it. "q" is
	/// set once at creation. "t" is overwritten on each read with the local date as eight digits,
	/// year first, so the query string changes once per local day.
	/// </summary>
	private static Dictionary<string, object> CDNParameter
	{
		get
		{
			if (m_cdnParameter == null)
			{
				m_cdnParameter = new Dictionary<string, object>(2);
				m_cdnParameter["q"] = "1";
			}
			m_cdnParameter["t"] = DateTime.Now.ToString("yyyyMMdd");
			return m_cdnParameter;
		}
	}

	/// <summary>
	/// The shared CDN parameters go through the plain form-encoding GET path, so the URL gains "q"
	/// and "t" as a query string. The returned HttpAsync has not been started; the caller decides
	/// when to fetch the response.
	/// </summary>
	public static HttpAsync CreateHttpGetForCDN(string url, int timeout)
	{
		Dictionary<string, object> parameter = CDNParameter;
		return CreateHttpGet(url, ref parameter, timeout);
	}

	/// <summary>
	/// Same parameters as above, but the request runs as a coroutine on the singleton instance.
	/// didEndEvent receives null when the request or its task could not be created, and the
	/// finished HttpAsync otherwise.
	/// </summary>
	public static HttpAsync ConnectHttpGetForCDNAsync(string url, int timeout, System.Action<HttpAsync> didEndEvent, bool isReadBytes=true)
	{
		Dictionary<string, object> parameter = CDNParameter;
		return DoCreateHttpGetAsync(url, ref parameter, timeout, didEndEvent, isReadBytes);
	}

	/// <summary>
	/// The dialog's close delegate ignores its dialog argument and only calls didEndEvent. async
	/// must not be null, because its Result is read directly. Only SUCCESS and TIMEOUT get their
	/// own text; every other result falls into the error branch.
	/// </summary>
	public static ConfirmDialog OpenConnectResultDialog(GameObject parent, HttpAsync async, int uiDepth, System.Action didEndEvent)
	{
		ConfirmDialog dlg = ConfirmDialog.Create(parent,
													uiDepth,
													delegate(ConfirmDialog dialog) {
														didEndEvent();
													});
		switch (async.Result) {
		case HttpAsync.RESULT.SUCCESS:
			dlg.Init("success", "success", ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
			break;
		case HttpAsync.RESULT.TIMEOUT:
			dlg.Init("timeout", "timeout", ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
			break;
		default:
			dlg.Init("error", "error", ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true);
			break;
		}
		return dlg;
	}

	private static HttpAsync DoCreateHttpHeadJson(string url, ref Dictionary<string, object> p, int timeout, bool a_encryption=false)
	{
		throw new NotImplementedException("No Implementation Head Method in Json");
	}
	
	private static HttpAsync DoCreateHttpGetJson(string url, ref Dictionary<string, object> p, int timeout, bool a_encryption=false)
	{
		throw new NotImplementedException("No Implementation Get Method in Json");
	}

	/// <summary>
	/// Sends a JSON string as a POST body on the calling thread and returns the HttpAsync without
	/// reading a response. With a_encryption, the hash is taken over the JSON followed by
	/// NETWORK_SALT. The body then becomes a serialized JsonEncryption holding that hash and the
	/// unsalted JSON, so the salt itself is never sent. For example, a body "{}" becomes an object
	/// with Hash = hash of "{}"+salt and OriginalJson = "{}".
	/// </summary>
	public static HttpAsync CreateHttpPostJson(string url, string p, int timeout, bool a_encryption=false)
	{
		string post = p;
		JALTAROLog.I("Post JSON ="+post);
		if (a_encryption)
		{
			StringBuilder contents = new StringBuilder(post);
			contents.Append(NetworkConstants.NETWORK_SALT);
			BIJMD5 cryptoMd5 = new BIJMD5(contents.ToString());
			string hash = cryptoMd5.ToString();
			string originalJson = post;
			JsonEncryption data = new JsonEncryption()
			{
				Hash    = hash,
				OriginalJson = originalJson,
			};
			post = (new MiniJSONSerializer(null)).Serialize<JsonEncryption>(data);
			JALTAROLog.I("Post encryption JSON ="+post);
		}
		// ContentLength has to be the UTF-8 byte count rather than the string length. A JSON
		// string with multi-byte characters would otherwise be cut short or padded.
		byte[] postData = Encoding.UTF8.GetBytes(post);

		HttpWebRequest req = CreateNewHttpRequest(url);
		// カスタムヘッダを追加
		var headers = new Dictionary<string, string>();
		// Every common header is added before Method and ContentType are set. Keys already carry
		// HEADER_PREFIX from GetCommonHeader.
		GetCommonHeader(ref headers);
		dbg("CommonHeader ="+headers.Count);
		foreach (KeyValuePair<string, string> pair in headers)
		{
			req.Headers.Add(pair.Key, pair.Value);
			dbg(string.Format("Custom Header key={0} value={1}", pair.Key, pair.Value));
		}
		req.Method = "POST";
		req.ContentType = "application/json";
		req.ContentLength = postData.LongLength;

		// GetRequestStream blocks the calling thread until the connection accepts a body.
		// HttpWebRequest expects exactly ContentLength bytes to be written before the stream is
		// closed.
		Stream stm = req.GetRequestStream();
		stm.Write(postData, 0, postData.Length);
		stm.Close();

		// The sequence number is taken only after the body was fully written. An exception from
		// opening or writing the stream reaches the caller before any number is used.
		HttpAsync async = new HttpAsync(NextRequestSeqNo(), req, timeout);
		log(string.Format("URL[POST]({0}) {1}?{2}", async.SeqNo, url, post));

		return async;
	}

	private static HttpAsync DoCreateHttpPostJson(string url, ref Dictionary<string, object> p, int timeout, bool a_encryption=false)
	{
		throw new NotImplementedException("No Implementation Post Method to use Dictionary in Json");
	}

	/// <summary>
	/// Everything up to the headers and ContentLength is prepared on the caller's thread. The body
	/// bytes are handed to the coroutine, which writes them on a background callback. The sequence
	/// number is taken first so every log line for this request shares it. The method returns true
	/// once the coroutine has started, and the outcome arrives only through handler.
	/// </summary>
	public static bool CreateHttpPostAsyncJson(string url, string p, int timeout, RequestHandler handler, bool a_encryption=false)
	{
		int seqNo = NextRequestSeqNo();
		dbg(string.Format("DoCreateHttpPostAsyncJson(#{0}) - Begin", seqNo));
		string post = p;
		log("PostAsync JSON ="+post);
		// Same salted-hash wrapping as the synchronous JSON post: the hash covers the JSON plus
		// NETWORK_SALT, and the serialized JsonEncryption replaces the body.
		if (a_encryption)
		{
			StringBuilder contents = new StringBuilder(post);
			contents.Append(NetworkConstants.NETWORK_SALT);
			BIJMD5 cryptoMd5 = new BIJMD5(contents.ToString());
			string hash = cryptoMd5.ToString();
			string originalJson = post;
			JsonEncryption data = new JsonEncryption()
			{
				Hash    = hash,
				OriginalJson = originalJson,
			};
			post = (new MiniJSONSerializer(null)).Serialize<JsonEncryption>(data);
			log("PostAsync encryption JSON ="+post);
		}
		byte[] postData = Encoding.UTF8.GetBytes(post);

		log(string.Format("ASYNC REQUEST[POST](#{0}) : {1}?{2}", seqNo, url, post));

		dbg(string.Format("DoCreateHttpPostAsyncJson(#{0}) - 1", seqNo));
		HttpWebRequest req = CreateNewHttpRequest(url);
		// カスタムヘッダを追加
		var headers = new Dictionary<string, string>();
		GetCommonHeader(ref headers);
		dbg("CommonHeader ="+headers.Count);
		foreach (KeyValuePair<string, string> pair in headers)
		{
			req.Headers.Add(pair.Key, pair.Value);
		}
		// Collects every header already on the request into one multi-line string, only to pass it
		// to dbg. The string is built even when debug logging is off.
		string myHeders = string.Empty;
		WebHeaderCollection nameValue = req.Headers;
		for(int i1=0;i1< nameValue.Count;i1++)
		{
			myHeders += string.Format("Custom Header key={0} value={1}\n", nameValue.GetKey(i1), nameValue[i1]);
		}

		dbg(myHeders);

		req.Method = "POST";
		req.ContentType = "application/json";
		req.ContentLength = postData.LongLength;

		dbg(string.Format("DoCreateHttpPostAsyncJson(#{0}) - 2", seqNo));
		// The coroutine belongs to the singleton instance, so Unity stops it if that component's
		// GameObject is destroyed or deactivated before the body is written.
		Coroutine coroutine = Network.Instance.StartCoroutine(CreatePostRequestStreamAsync(seqNo, req, timeout, postData, handler));

		dbg(string.Format("DoCreateHttpPostAsyncJson(#{0}) - End : {1}", seqNo, coroutine));
		return true;
	}

	/// <summary>
	/// Serializes the dictionary with MiniJSON and reuses the string-based async JSON post, passing
	/// a_encryption through unchanged.
	/// </summary>
	private static bool DoCreateHttpPostAsyncJson(string url, ref Dictionary<string, object> p, int timeout, RequestHandler handler, bool a_encryption=false)
	{
		string contents = MiniJSON.jsonEncode(p);
		return CreateHttpPostAsyncJson(url,contents,timeout,handler,a_encryption);
	}

	/// <summary>
	/// Builds a synchronous multipart POST with one JSON part plus one file part per reader in
	/// octets. The total length is computed in a first pass because ContentLength must be set
	/// before the stream opens. The second pass then writes the same pieces in the same order. If
	/// the two passes disagree by even one byte, HttpWebRequest rejects the body.
	/// </summary>
	public static HttpAsync CreateHttpMultiPartJson(string url, string p, ref Dictionary<string, JALTAROBinaryReader> octets, int timeout, bool a_encryption=false)
	{
		string charset = "utf-8";
		Encoding encoding = Encoding.GetEncoding(charset);
		byte[] postData;
		// A GUID with its dashes removed gives a 32-character hex boundary. Each request gets a
		// new one, so it is very unlikely to appear inside the payload.
		string boundary = System.Guid.NewGuid().ToString().Replace("-", string.Empty);
		string post = p;
		JALTAROLog.I("Multi JSON ="+post);
		if (a_encryption)
		{
			StringBuilder contents = new StringBuilder(post);
			contents.Append(NetworkConstants.NETWORK_SALT);
			BIJMD5 cryptoMd5 = new BIJMD5(contents.ToString());
			string hash = cryptoMd5.ToString();
			string originalJson = post;
			JsonEncryption data = new JsonEncryption()
			{
				Hash    = hash,
				OriginalJson = originalJson,
			};
			post = (new MiniJSONSerializer(null)).Serialize<JsonEncryption>(data);
			JALTAROLog.I("Multi encryption JSON ="+post);
		}
		// Example of the total: a 100-byte JSON part, one 5000-byte file with a 150-byte part
		// header, plus CRLF, plus the closing "--" + 32 + "--\r\n" = 38 bytes. That gives 100 +
		// 150 + 5000 + 2 + 38 = 5290.
		long length = 0;
		byte[] headerData = null;
		using (MemoryStream hd = new MemoryStream())
		{
			{
				// The JSON part is a boundary line, Content-Type, a form-data disposition named
				// "json", a blank line, the JSON, and a trailing CRLF. All of it is kept in memory
				// as headerData.
				String greet = String.Format("--{0}\r\nContent-Type: application/json\r\nContent-disposition: form-data; name=\"{1}\"\r\n\r\n", boundary, "json");
				postData = encoding.GetBytes(greet);
				hd.Write(postData, 0, postData.Length);
				postData = encoding.GetBytes(post);
				hd.Write(postData, 0, postData.Length);
				postData = encoding.GetBytes("\r\n");
				hd.Write(postData, 0, postData.Length);
				headerData = hd.ToArray();
			}
		}
		if (headerData != null) {
			length += headerData.LongLength;
		}
		// Measuring pass. It only counts bytes; nothing is sent yet.
		if (octets.Count > 0)
		{
			foreach (KeyValuePair<string, JALTAROBinaryReader> pair in octets)
			{
				JALTAROBinaryReader octet = pair.Value;
				// The part header uses only the file name portion of the reader's Path. The same
				// string is rebuilt in the writing pass, so its byte count matches.
				string greet = String.Format("--{0}\r\nContent-Type: application/octet-stream\r\nContent-disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\n\r\n", boundary, pair.Key, Path.GetFileName(octet.Path));
				postData = encoding.GetBytes(greet);
				length += postData.LongLength;
				
				// Seeking to the end returns the file size, which is added to the total. The final
				// seek back to zero matters: the writing pass reads each reader from its current
				// position.
				octet.Seek(0, SeekOrigin.Begin);
				length += octet.Seek(0, SeekOrigin.End);
				octet.Seek(0, SeekOrigin.Begin);
				postData = encoding.GetBytes("\r\n");
				length += postData.LongLength;
			}
		}
		// The closing delimiter is counted here and written again at the end of the writing pass.
		// Both must use the same boundary.
		postData = encoding.GetBytes(string.Format("--{0}--\r\n", boundary));
		length += postData.LongLength;

		HttpWebRequest req = CreateNewHttpRequest(url);
		// カスタムヘッダを追加
		var headers = new Dictionary<string, string>();
		GetCommonHeader(ref headers);
		dbg("CommonHeader ="+headers.Count);
		foreach (KeyValuePair<string, string> pair in headers)
		{
			req.Headers.Add(pair.Key, pair.Value);
			dbg(string.Format("Custom Header key={0} value={1}", pair.Key, pair.Value));
		}
		req.Method = "POST";
		req.ContentType = string.Format("multipart/form-data; boundary=\"{0}\"", boundary);
		req.ContentLength = length;

		// Writing pass in the measured order: JSON part, then each attachment streamed in
		// 4096-byte chunks between its part header and CRLF, then the closing delimiter. octets is
		// enumerated a second time, so it must not change between the passes.
		Stream stm = req.GetRequestStream();
		JALTAROTempFileBinaryWriter temp = null;
		try {
			// ヘッダ部を書く
			if (headerData != null)
			{
				stm.Write(headerData, 0, headerData.Length);
				if (temp != null) {
					temp.WriteRaw(headerData, 0, headerData.Length);
				}
			}
			
			// 添付品を書く
			if (octets.Count > 0)
			{
				byte[] buf = new byte[4096];
				int len = 0;

				foreach (KeyValuePair<string, JALTAROBinaryReader> pair in octets)
				{
					JALTAROBinaryReader octet = pair.Value;
					string greet = String.Format("--{0}\r\nContent-Type: application/octet-stream\r\nContent-disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\n\r\n", boundary, pair.Key, Path.GetFileName(octet.Path));
					postData = encoding.GetBytes(greet);
					stm.Write(postData, 0, postData.Length);
					if (temp != null) {
						temp.WriteRaw(postData, 0, postData.Length);
					}
					
					// ReadRaw returning 0 ends one attachment. Each chunk is written with its
					// actual length, so a short last chunk is not padded.
					while ((len = octet.ReadRaw(buf, 0, buf.Length)) != 0) {
						stm.Write(buf, 0, len);
						if (temp != null) {
							temp.WriteRaw(buf, 0, len);
						}
					}
					
					postData = encoding.GetBytes("\r\n");
					stm.Write(postData, 0, postData.Length);
					if (temp != null) {
						temp.WriteRaw(postData, 0, postData.Length);
					}
				}
			}
			
			// 締めを書く
			postData = encoding.GetBytes(string.Format("--{0}--\r\n", boundary));
			stm.Write(postData, 0, postData.Length);
			if (temp != null) {
				temp.WriteRaw(postData, 0, postData.Length);
			}
		} finally {
			if (temp != null) {
				temp.Flush();
				temp.Close();
			}
		}
		// The request stream is closed only after the closing delimiter. The HttpAsync, and its
		// sequence number, is created after that.
		stm.Close();
		
		HttpAsync async = new HttpAsync(NextRequestSeqNo(), req, timeout);
		log(string.Format("URL[MULTI]({0}) {1} path={2} size={3}", new object[]{async.SeqNo, url, (temp == null) ? string.Empty : temp.Path, length}));
		return async;	
	}

	private static HttpAsync DoCreateHttpMultiPartJson(string url, ref Dictionary<string, object> p, int timeout, bool a_encryption=false)
	{
		var octets = new Dictionary<string, JALTAROBinaryReader>();
		var contents = new Dictionary<string, object>();
		if (p != null && p.Count > 0)
		{
			foreach (KeyValuePair<string, object> pair in p)
			{
				JALTAROBinaryReader octet = pair.Value as JALTAROBinaryReader;
				if (octet != null)
				{
					octets[pair.Key] = octet;
				}
				else
				{
					contents[pair.Key] = pair.Value;
				}
			}
		}

		throw new NotImplementedException("No Implementation Multi Method to use Dictionary in Json");
	}

	/// <summary>
	/// Asynchronous multipart with a raw JSON string. Unlike the synchronous version, the whole
	/// body is first written to a randomly named file under TemporaryPath. Its size then comes from
	/// the file itself instead of a separate measuring pass. The coroutine later streams that file
	/// to the request.
	/// </summary>
	public static bool CreateHttpMultiPartAsyncJson(string url, string p, ref Dictionary<string, JALTAROBinaryReader> octets, int timeout, RequestHandler handler, bool a_encryption=false)
	{
		int seqNo = NextRequestSeqNo();
		dbg(string.Format("DoCreateHttpMultiPartAsync(#{0}) - Begin", seqNo));
		string post = p;
		if (NetworkSettings.USE_LOG) {
			log(string.Format("ASYNC REQUEST[MULTI](#{0}) : {1}?{2}", seqNo, url, post));
		}
		// バウンダリを作成
		string boundary = System.Guid.NewGuid().ToString().Replace("-", string.Empty);
		// 一時ファイル
		string temporaryPath = Path.Combine(TemporaryPath, Path.GetRandomFileName());
		JALTAROBinaryWriter temp = null;
		string charset = "utf-8";
		Encoding encoding = Encoding.GetEncoding(charset);
		bool success = true;
		try {
			dbg(string.Format("DoCreateHttpMultiPartAsync(#{0}) - 1", seqNo));
			// 一時ファイルを作る
			temp = new JALTAROFileBinaryWriter(temporaryPath, encoding, false, true);
			dbg(string.Format("DoCreateHttpMultiPartAsync(#{0}) - 2 path=", seqNo, temp.Path));
			byte[] postData;
			// ヘッダ部を作る
			if (post.Length > 0)
			{
				String greet = String.Format("--{0}\r\nContent-Type: application/json\r\nContent-disposition: form-data; name=\"{1}\"\r\n\r\n", boundary, "json");
				postData = encoding.GetBytes(greet);
				temp.WriteRaw(postData, 0, postData.Length);
				postData = encoding.GetBytes(post);
				temp.WriteRaw(postData, 0, postData.Length);
				postData = encoding.GetBytes("\r\n");
				temp.WriteRaw(postData, 0, postData.Length);
			}

			// 添付品を作る
			if (octets.Count > 0)
			{
				byte[] buf = new byte[4096];
				int len = 0;
				
				foreach (KeyValuePair<string, JALTAROBinaryReader> pair in octets)
				{
					JALTAROBinaryReader octet = pair.Value;
					string greet = String.Format("--{0}\r\nContent-Type: application/octet-stream\r\nContent-disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\n\r\n", boundary, pair.Key, Path.GetFileName(octet.Path));
					postData = encoding.GetBytes(greet);
					temp.WriteRaw(postData, 0, postData.Length);
					
					// Copies each attachment into the temporary file in 4096-byte chunks until
					// ReadRaw returns 0.
					while ((len = octet.ReadRaw(buf, 0, buf.Length)) != 0)
					{
						temp.WriteRaw(buf, 0, len);
					}
					
					postData = encoding.GetBytes("\r\n");
					temp.WriteRaw(postData, 0, postData.Length);
				}
			}
			postData = encoding.GetBytes(string.Format("--{0}--\r\n", boundary));
			temp.WriteRaw(postData, 0, postData.Length);
		} catch (Exception e) {
			JALTAROLog.W("DoCreateHttpMultiPartAsync temporary request failed.", e);
			success = false;
			throw e;
		} finally {
			try {
				temp.Flush();
				temp.Close();
			} catch {
			}
			if (!success && temp != null) {
				try {
					if (File.Exists(temp.Path)) {
						File.Delete(temp.Path);
					}
				} catch {
				}
			}
		}
		
		// The reader is closed by GetPostRequestStreamCallback in its finally block after
		// streaming, whether the write succeeded or failed. deleteOnClose is passed as its third
		// argument.
		bool deleteOnClose = true;
		JALTAROBinaryReader data = new JALTAROFileBinaryReader(temporaryPath, encoding, deleteOnClose);
		long contentsLength = 0;
		// The length comes from seeking to the end of the finished file and back to the start. If
		// seeking throws, the exception is swallowed and contentsLength stays 0, which then
		// becomes ContentLength.
		try {
			data.Seek(0, SeekOrigin.Begin);
			contentsLength = data.Seek(0, SeekOrigin.End);
			data.Seek(0, SeekOrigin.Begin);
		} catch {
		}
		
		dbg(string.Format("DoCreateHttpMultiPartAsync(#{0}) - 3 contentsLength={1}", seqNo, contentsLength));
		
		HttpWebRequest req = CreateNewHttpRequest(url);
		// カスタムヘッダを追加
		var headers = new Dictionary<string, string>();
		GetCommonHeader(ref headers);
		dbg("CommonHeader ="+headers.Count);
		foreach (KeyValuePair<string, string> pair in headers)
		{
			req.Headers.Add(pair.Key, pair.Value);
			dbg(string.Format("Custom Header key={0} value={1}", pair.Key, pair.Value));
		}
		req.Method = "POST";
		req.ContentType = string.Format("multipart/form-data; boundary=\"{0}\"", boundary);
		req.ContentLength = contentsLength;

		dbg(string.Format("DoCreateHttpMultiPartAsync(#{0}) - 4", seqNo));
		// From here the flow matches the async form POST: the coroutine waits for the callback
		// that streams the reader into the request, then calls handler.
		Coroutine coroutine = Network.Instance.StartCoroutine(CreatePostRequestStreamAsync(seqNo, req, timeout, data, handler));
		
		dbg(string.Format("DoCreateHttpMultiPartAsync(#{0}) - End : {1}", seqNo, coroutine));
		return true;
	}

	private static bool DoCreateHttpMultiPartAsyncJson(string url, ref Dictionary<string, object> p, int timeout, RequestHandler handler, bool a_encryption=false)
	{
		var octets = new Dictionary<string, JALTAROBinaryReader>();
		var contents = new Dictionary<string, object>();
		if (p != null && p.Count > 0)
		{
			foreach (KeyValuePair<string, object> pair in p)
			{
				JALTAROBinaryReader octet = pair.Value as JALTAROBinaryReader;
				if (octet != null)
				{
					octets[pair.Key] = octet;
				}
				else
				{
					contents[pair.Key] = pair.Value;
				}
			}
		}
		
		string post = string.Empty;
		if (contents.Count > 0)
		{
			post = new MiniJSONSerializer(null).Serialize<Dictionary<string, object>>(contents);
			JALTAROLog.I("Multi JSON ="+post);
			if (a_encryption)
			{
				StringBuilder contentsCode = new StringBuilder(post);
				contentsCode.Append(NetworkConstants.NETWORK_SALT);
				BIJMD5 cryptoMd5 = new BIJMD5(contentsCode.ToString());
				string hash = cryptoMd5.ToString();
				string originalJson = post;
				JsonEncryption data = new JsonEncryption()
				{
					Hash    = hash,
					OriginalJson = originalJson,
				};
				post = (new MiniJSONSerializer(null)).Serialize<JsonEncryption>(data);
				JALTAROLog.I("Multi encryption JSON ="+post);
			}
		}
		throw new NotImplementedException("No Implementation Multi Async Method to use Dictionary in Json");
	}

	/// <summary>
	/// Return the UUID of the device that is using the game.
	/// </summary>
	public static string UniqueDeviceIdentifier
	{
		// The identifier is cached in a static field after the first non-empty answer. While
		// getDeviceID keeps returning null or empty, it is asked again on every read.
		get
		{
			if (string.IsNullOrEmpty(mUniqueDeviceIdentifierCache))
			{
				mUniqueDeviceIdentifierCache = JALTAROUnity.getDeviceID();
			}
			return mUniqueDeviceIdentifierCache;
		}
	}
	
	/// <summary>
	/// Return the registered GUID of the player.
	/// </summary>
	public static string RegisteredGUID
	{
		get
		{
			// Returns an empty string rather than null when NetworkInterface or its Player is not
			// set yet, so callers can put the value straight into parameter dictionaries.
			return (NetworkInterface != null) && (NetworkInterface.Player != null) ? NetworkInterface.Player.RegisteredGUID : string.Empty;
		}
	}
	
	/// <summary>
	/// ユーザー固有の問い合わせ用ID.
	/// </summary>
	/// <value>The support I.</value>
	public static string SupportID
	{
		get
		{
			return (NetworkInterface != null) && (NetworkInterface.Player != null) ? NetworkInterface.Player.SupportID : string.Empty;
		}
	}
	
	/// <summary>
	/// Return the device model.
	/// </summary>
	public static string DeviceModel
	{
		get
		{
			string result = string.Empty;
			result = UnityEngine.SystemInfo.deviceModel;
			return result;
		}
	}

	public static string GraphicsDeviceSpec
	{
		get
		{
			return UnityEngine.SystemInfo.graphicsDeviceVersion;
		}
	}

	/// <summary>
	/// Reduces reachability to a number for the "ic" parameter: 1 for local-area network, 2 for
	/// carrier data, and 0 for anything else, including no connection.
	/// </summary>
	public static int InternetConnectionMode
	{
		get
		{
			int mode = 0;
			if (InternetReachability.Status == NetworkReachability.ReachableViaLocalAreaNetwork)
			{
				mode = 1;
			} else if (InternetReachability.Status == NetworkReachability.ReachableViaCarrierDataNetwork) {
				mode = 2;
			}
			return mode;
		}
	}
	
	//--------------------------------------------------------------
	// Simple post support.
	//--------------------------------------------------------------

	/// <summary>
	/// Server通信用の共通パラメータを取得.
	/// </summary>
	/// <param name="p">P.</param>
	public static void GetCommonHeader(ref Dictionary<string, string> p)
	{
		// Writes three headers into p, each key prefixed with HEADER_PREFIX. Existing entries with
		// the same keys are overwritten, not duplicated. Network.Instance must exist, because
		// every value is read through it.
		p[Network.Instance.HEADER_PREFIX + "APPVER"] = Network.Instance.AppVer;
		p[Network.Instance.HEADER_PREFIX + "CC"] = Network.Instance.COUNTRY_CODE;
		p[Network.Instance.HEADER_PREFIX + "DEVICE"] = Network.DeviceModel;
	}
	
	/// <summary>
	/// Server通信用の共通パラメータを取得.
	/// </summary>
	/// <param name="p">P.</param>
	public static void GetCommonParams(ref Dictionary<string, object> p)
	{
		// Fills p with the general server parameters, overwriting keys already present. Unlike the
		// CRAM variant, GameMain.Instance is used without a null check, so it must exist when this
		// is called. A missing player only yields an empty "guid".
		string udid                     = UniqueDeviceIdentifier;
		string hiveId                   = Network.Instance.HiveId;
		string uuidValue                = Network.Instance.UUID;

		p["ud"] = udid;
		p["hiveid"] = hiveId;
		p["ou"] = JALTAROUnity.getOriginalUniqueId();
		p["oid"] = JALTAROUnity.getOpenUDID();
		p["guid"] = (GameMain.Instance.mPlayer != null) ? GameMain.Instance.mPlayer.GUID : string.Empty;
		p["vid"] = JALTAROUnity.getVendorID();
		p["adid"] = "android";
		p["uuid"] = uuidValue;
		p["appname"] = Network.Instance.AppName;
		p["appcode"] = Network.Instance.AppCode;
		p["appver"] = Network.Instance.AppVer;
		p["srvver"] = Network.Instance.SrvVer;
		p["datver"] = Network.Instance.DatVer;
		p["cc"] = Network.Instance.COUNTRY_CODE;
		p["im"] = JALTAROUnity.getIMEI();
		p["aid"] = JALTAROUnity.getAndroidID();
	}

	/// <summary>
	/// Server通信用の共通パラメータを取得(CRAM).
	/// </summary>
	/// <param name="p">Parameters</param>
	public static void GetCRAMCommonParams(ref Dictionary<string, object> p)
	{
		_GetCRAMCommonParams(false, ref p);
	}

	public static void GetCRAMDAUCommonParams(ref Dictionary<string, object> p)
	{
		_GetCRAMCommonParams(true, ref p);
	}

	/// <summary>
	/// Shared builder for both CRAM parameter sets. detail true adds app name, version, vendor id
	/// and ad-id fields up front, plus OS version, memory, connection mode, graphics version and
	/// gender at the end. detail false uses the short keys "v" and "appName" instead. Numbers are
	/// turned into strings with "" +, except "vip", which is stored as the integer 0.
	/// </summary>
	private static void _GetCRAMCommonParams(bool detail, ref Dictionary<string, object> p)
	{
		string uuidValue = Network.Instance.UUID;
		string deviceModel = Network.DeviceModel;
		string osVersion = UnityEngine.SystemInfo.operatingSystem;
		int memSize = UnityEngine.SystemInfo.systemMemorySize;
		int IC = Network.InternetConnectionMode;
		string gdv = GraphicsDeviceSpec;
		int levelValue = Network.Instance.Level;
		int masterCurrencyValue = Network.Instance.MasterCurrency;
		int secondaryCurrencyValue = Network.Instance.SecondaryCurrency;
		int experienceValue = Network.Instance.Experience;
		string fbidValue = Network.Instance.Fbid;
		string gpidValue = Network.Instance.Gpid;
		string gender = Network.Instance.Gender;
		string gcid = "";
		int idfaState = 0;
		// Without a GameMain instance, gcid stays empty and idfaState stays 0. Then "gcid" and, in
		// detail mode, "idfa" are sent empty with "idfa_state" "0".
		if(GameMain.Instance != null)
		{
			gcid = GameMain.Instance.GetAdId();
			idfaState = GameMain.Instance.GetAdIdState();
		}
		
		p["udid"] = uuidValue;
		p["hiveid"] = Network.Instance.InitialHiveId;
		p["guid"] = Network.RegisteredGUID;
		p["supportid"] = Network.SupportID;
		p["now_hiveid"] = Network.Instance.HiveId;
		if (detail)
		{
			p["appname"] = Network.Instance.AppName;
			p["appver"] = Network.Instance.AppVer;
			p["vid"] = JALTAROUnity.getVendorID();
			p["idfa"] = gcid;
			p["idfa_state"] = "" + idfaState;
		}
		else
		{
			p["v"] = Network.Instance.AppVer;
			p["appName"] = Network.Instance.AppName;
		}
		p["device_id"] = deviceModel;
		p["lvl"] = "" + levelValue;
		p["mc"] = "" + masterCurrencyValue;
		p["sc"] = "" + secondaryCurrencyValue;
		p["xp"] = "" + experienceValue;
		p["fbid"] = fbidValue;
		p["gcid"] = gcid;
		p["gpid"] = gpidValue;
		p["vip"] = 0;
		p["cc"] = Network.Instance.COUNTRY_CODE;
		if (detail)
		{
			p["osver"] = osVersion;
			p["mem"] = "" + memSize;
			p["ic"] = "" + IC;
			p["gdv"] = gdv;
			p["gender"] = gender;
		}
		// The date key uses the device's local clock, so two devices on either side of midnight in
		// different zones send different keys at the same instant.
		p["dateKey"] = DateTime.Now.ToString("yyyyMMdd");
	}
	
	/// <summary>
	/// Return URL-encoded parameters for support.
	/// </summary>
	/// <param name="p">Parameters</param>
	public static string GetSupportParams(Dictionary<string, object> p)
	{
		// Fills p with the support fields and returns them as a URL-encoded query string. The
		// caller's dictionary is changed as well.
		return GetSupportParamsV1330(p);
	}

	/// <summary>
	/// V1.3.3で独自webViwerを使用した場合のパラメータ.
	/// </summary>
	/// <returns>The support parameters V1330.</returns>
	/// <param name="p">P.</param>
	public static string GetSupportParamsV1330(Dictionary<string, object> p)
	{
		// deviceId and devCarrier are always empty strings, so "deviceid" and "ca" are always sent
		// empty. The other device values come from the platform bridge at call time.
		string supportId = SupportID;
		string nickName = Network.Instance.NickName;
		
		string velnorixAppName = Network.Instance.AppName;
		string velnorixAppVer = Def.AppVersionStr;
		
		string cc = Network.Instance.COUNTRY_CODE;
		string deviceId = string.Empty;
		string devImei = JALTAROUnity.getIMEI();
		string devAndroidId = JALTAROUnity.getAndroidID();
		
		string devSerial = JALTAROUnity.getSerial();
		string devCarrier = string.Empty;
		string devOriginalUniqueId = JALTAROUnity.getOriginalUniqueId();

		string myAppName = Network.Instance.SupportPageApp;
		p["your-id"] = supportId;
		p["deviceid"] = deviceId;
		p["serial"] = devSerial;
		p["ca"] = devCarrier;
		p["apriname"] = velnorixAppName;
		p["ou"] = devOriginalUniqueId;
		p["im"] = devImei;
		p["aid"] = devAndroidId;
		p["your-name"] = nickName;
		p["appver"] = velnorixAppVer;
		p["cc"] = cc;
		p["your-app"] = myAppName;


		return Network.URLEncode(ref p);
	}

	/// <summary>
	/// Campaignへの URLを返します.
	/// </summary>
	/// <returns>The help URL.</returns>
	public static string GetCampaignURL()
	{
		// Campaign_URL is joined directly with the page name, so it must end with a slash for the
		// path to be correct.
		StringBuilder url = new StringBuilder();
		url.Append(Network.Instance.Campaign_URL);
		url.Append("campaign_top.php");

		Dictionary<string, object> p = new Dictionary<string, object>();
		// ユーザー固有の登録ID
		string guid = RegisteredGUID;
		// hive-id
		string hiveId = Network.Instance.HiveId;
		// UUID
		string uuidValue = Network.Instance.UUID;
		string velnorixAppName = Network.Instance.AppName;
		string velnorixAppVer = Def.AppVersionStr;
		int levelValue = Network.Instance.Level;
		int masterCurrencyValue = Network.Instance.MasterCurrency;
		int secondaryCurrencyValue = Network.Instance.SecondaryCurrency;
		int experienceValue = Network.Instance.Experience;
		string fbidValue = Network.Instance.Fbid;
		string gcidValue = Network.Instance.Gcid;
		string gpidValue = Network.Instance.Gpid;

		// "ou", "oid", "vid" and "adid" are sent as a literal "-". "appcode" gets the same app
		// name as "appname", not the AppCode property.
		p["udid"] = guid;
		p["ou"] = "-";
		p["oid"] = "-";
		p["vid"] = "-";
		p["adid"] = "-";
		p["im"] = JALTAROUnity.getIMEI();
		p["aid"] = JALTAROUnity.getAndroidID();
		p["uuid"] = uuidValue;
		p["hiveid"] = hiveId;
		p["appname"] = velnorixAppName;
		p["appcode"] = velnorixAppName;
		p["appver"] = velnorixAppVer;
		p["lvl"] = "" + levelValue;
		p["mc"] = "" + masterCurrencyValue;
		p["sc"] = "" + secondaryCurrencyValue;
		p["xp"] = "" + experienceValue;
		p["fbid"] = fbidValue;
		p["gcid"] = gcidValue;
		p["gpid"] = gpidValue;
		// p always holds entries at this point, so the "?" and the encoded query are always
		// appended.
		if (p.Count > 0)
		{
			url.Append("?");
			url.Append(Network.URLEncode(ref p));
		}
		return url.ToString();
	}

#region [--● Network Post はこちら(Dictionary > to > encoding-urld-string > to > post) ●--]
	/// <summary>
	/// HttpHeadを送信.
	/// </summary>
	/// <returns>The http head.</returns>
	/// <param name="url">URL.</param>
	/// <param name="p">P.</param>
	/// <param name="timeout">Timeout.</param>
	private static HttpAsync DoCreateHttpHead(string url, ref Dictionary<string, object> p, int timeout)
	{
		// If url already contains a '?' after its first character, the parameters are joined with
		// '&'. Otherwise they are joined with '?'. For example, "path/a?x=1" with {k: v} becomes
		// "path/a?x=1&k=v". An empty or null dictionary leaves the URL unchanged.
		string parameter = Network.URLEncode(ref p);
		StringBuilder get = new StringBuilder(url);
		if (!string.IsNullOrEmpty(parameter)) {
			if (url.IndexOf('?') > 0) {
				get.Append('&');
			} else {
				get.Append('?');
			}
			get.Append(parameter);
		}
		
		HttpWebRequest req = CreateNewHttpRequest(get.ToString());
		req.Method = "HEAD";
		
		HttpAsync async = new HttpAsync(NextRequestSeqNo(), req, timeout);
		log(string.Format("URL[HEAD](#{0}) {1}", async.SeqNo, get.ToString()));
		return async;
	}

	/// <summary>
	/// Simple GET Http Request
	/// 
	/// Please update URLEncode(Dictionary) method  when you change this arguments.
	/// </summary>
	/// <param name="url"></param>
	/// <param name="parameter"></param>
	/// <returns></returns>
	private static HttpAsync DoCreateHttpGet(string url, ref Dictionary<string, object> parameter, int timeout)
	{
		// Same query-joining rule as the HEAD builder. Because the test is IndexOf('?') > 0, a '?'
		// at the very first character counts as no query.
		StringBuilder get = new StringBuilder(url);
		string postfields = Network.URLEncode(ref parameter);
		if (string.IsNullOrEmpty(postfields) == false)
		{
			if (url.IndexOf('?') > 0)
			{
				get.Append('&');
			}
			else
			{
				get.Append('?');
			}
			get.Append(postfields);
		}

		HttpWebRequest req = CreateNewHttpRequest(get.ToString());
		req.Method = "GET";

		HttpAsync async = new HttpAsync(NextRequestSeqNo(), req, timeout);
		log(string.Format("URL[GET](#{0}) {1}", async.SeqNo, get.ToString()));
		return async;
	}

	/// <summary>
	/// 非同期GET通信.
	/// </summary>
	/// <returns>The http get async.</returns>
	/// <param name="url">URL.</param>
	/// <param name="parameter">Parameter.</param>
	/// <param name="timeout">Timeout.</param>
	/// <param name="didEndEvent">Did end event.</param>
	/// <param name="isReadBytes">If set to <c>true</c> is read bytes.</param>
	private static HttpAsync DoCreateHttpGetAsync(string url, ref Dictionary<string, object> parameter, int timeout, System.Action<HttpAsync> didEndEvent, bool isReadBytes)
	{
		return Network.DoCreateHttpGetAsync(Network.Instance, url, parameter, timeout, didEndEvent, isReadBytes);
	}

	/// <summary>
	/// co is the MonoBehaviour that runs the task, so the request stops if co is destroyed.
	/// Server.ManualConnecting is raised before the task starts and lowered only after didEndEvent
	/// returns, so the callback still sees it raised. didEndEvent receives null when the request
	/// cannot be built or GetResponseAsync gives no task. In the second case the HttpAsync is
	/// disposed first.
	/// </summary>
	public static HttpAsync DoCreateHttpGetAsync(MonoBehaviour co, string url, Dictionary<string, object> parameter, int timeout, System.Action<HttpAsync> didEndEvent, bool isReadBytes=true)
	{
		log("[Network.URLEncode] DoCreateHttpGetAsync begin");

		HttpAsync async = DoCreateHttpGet(url, ref parameter, timeout);
		if (async == null) {
			didEndEvent(null);
			return null;
		}
		Server.ManualConnecting = true;
		CielaSpike.Task task = async.GetResponseAsync(delegate(HttpAsync res) {
			log(string.Format("[Network.URLEncode] DoCreateHttpGetAsync end : #{0},  result = {1}", res.SeqNo, res.Result));
			didEndEvent(res);
			Server.ManualConnecting = false;
		}, null, isReadBytes);
		if (task == null) {
			async.Dispose();
			didEndEvent(null);
			return null;
		}
		co.StartCoroutine(task);
		return async;
	}

	/// <summary>
	/// Simple POST https Request
	/// This function doesn't support bytes response.  All response is String
	/// </summary>
	/// <returns>The http post.</returns>
	/// <param name="url">URL.</param>
	/// <param name="p">Parameter.</param>
	/// <param name="timeout">Timeout.</param>
	private static HttpAsync DoCreateHttpPost(string url, ref Dictionary<string, object> p, int timeout)
	{
		// パラメータのエンコード
		string parameter = Network.URLEncode(ref p);
		// The form-encoded string is converted to UTF-8 bytes, matching the charset declared in
		// ContentType. ContentLength is the byte count, so escaped multi-byte text is counted
		// correctly.
		byte[] postData = Encoding.UTF8.GetBytes(parameter);
		
		HttpWebRequest req = CreateNewHttpRequest(url);
		req.Method = "POST";
		req.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
		req.ContentLength = postData.LongLength;
		
		Stream stm = req.GetRequestStream();
		stm.Write(postData, 0, postData.Length);
		stm.Close();
		
		HttpAsync async = new HttpAsync(NextRequestSeqNo(), req, timeout);
		log(string.Format("URL[POST](#{0}) {1}?{2}", async.SeqNo, url, parameter));
		return async;
	}

	/// <summary>
	/// Asynchronous simple POST https Request
	/// This function doesn't support bytes response.  All response is String
	/// </summary>
	/// <returns>The http post.</returns>
	/// <param name="handler">Handler.</param>
	/// <param name="url">URL.</param>
	/// <param name="p">Parameter.</param>
	/// <param name="timeout">Timeout.</param>
	private static bool DoCreateHttpPostAsync(string url, ref Dictionary<string, object> p, int timeout, RequestHandler handler)
	{
		// Same flow as the async JSON post but with a form-encoded body and no common headers. The
		// body bytes are handed to the coroutine, and the result arrives only through handler.
		int seqNo = NextRequestSeqNo();
		dbg(string.Format("DoCreateHttpPostAsync(#{0}) - Begin", seqNo));

		// パラメータのエンコード
		string parameter = Network.URLEncode(ref p);
		byte[] postData = Encoding.UTF8.GetBytes(parameter);

		log(string.Format("ASYNC REQUEST[POST](#{0}) : {1}?{2}", seqNo, url, parameter));
		
		dbg(string.Format("DoCreateHttpPostAsync(#{0}) - 1", seqNo));

		HttpWebRequest req = CreateNewHttpRequest(url);
		req.Method = "POST";
		req.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
		req.ContentLength = postData.LongLength;

		dbg(string.Format("DoCreateHttpPostAsync(#{0}) - 2", seqNo));
		Coroutine coroutine = Network.Instance.StartCoroutine(CreatePostRequestStreamAsync(seqNo, req, timeout, postData, handler));

		dbg(string.Format("DoCreateHttpPostAsync(#{0}) - End : {1}", seqNo, coroutine));
		return true;
	}

	#endregion

	//--------------------------------------------------------------
	#region [--● MULTI PART Post はこちら ■バイナリファイルなどのアップロード可能■ ●--]

	/// <summary>
	/// Make MULTIPART HttpRequest.
	/// </summary>
	/// <param name="url"></param>
	/// <param name="p">Parameters; JALTAROBinaryReader values are sent as attachments.</param>
	/// <returns></returns>
	public static HttpAsync DoCreateHttpMultiPart(string url, ref Dictionary<string, object> p, int timeout)
	{
		// Splits p by value type. JALTAROBinaryReader values become application/octet-stream file
		// parts. Every other value becomes a text/plain part holding its ToSS text. With a null or
		// empty p, the body is just the closing delimiter, so ContentLength is 38 bytes.
		string charset = "utf-8";
		Encoding encoding = Encoding.GetEncoding(charset);
		byte[] postData;
		string boundary = System.Guid.NewGuid().ToString().Replace("-", string.Empty);

		var octets = new Dictionary<string, JALTAROBinaryReader>();
		var contents = new Dictionary<string, object>();
		if (p != null && p.Count > 0)
		{
			foreach (KeyValuePair<string, object> pair in p)
			{
				JALTAROBinaryReader octet = pair.Value as JALTAROBinaryReader;
				if (octet != null)
				{
					octets[pair.Key] = octet;
				}
				else
				{
					contents[pair.Key] = pair.Value;
				}
			}
		}
		long length = 0;
		byte[] headerData = null;
		using (MemoryStream hd = new MemoryStream())
		{
			// headerData stays null when there are no text parts. The length step and the writing
			// step both check for null and skip it.
			if (contents.Count > 0)
			{
				foreach (KeyValuePair<string, object> pair in contents)
				{
					// Each text part declares charset utf-8 to match the encoding used for its
					// bytes. Its value is ToSS(value), so null becomes an empty part rather than
					// being left out.
					string greet = String.Format("--{0}\r\nContent-Type: text/plain; charset=\"{1}\"\r\nContent-disposition: form-data; name=\"{2}\"\r\n\r\n", boundary, charset, pair.Key);
					postData = encoding.GetBytes(greet);
					hd.Write(postData, 0, postData.Length);
					postData = encoding.GetBytes(ToSS(pair.Value));
					hd.Write(postData, 0, postData.Length);
					postData = encoding.GetBytes("\r\n");
					hd.Write(postData, 0, postData.Length);
				}
				// ボディをバイナリ形式で持っておく
				headerData = hd.ToArray();
			}
		}
		if (headerData != null) {
			length += headerData.LongLength;
		}
		if (octets.Count > 0)
		{
			foreach (KeyValuePair<string, JALTAROBinaryReader> pair in octets)
			{
				JALTAROBinaryReader octet = pair.Value;
				string greet = String.Format("--{0}\r\nContent-Type: application/octet-stream\r\nContent-disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\n\r\n", boundary, pair.Key, Path.GetFileName(octet.Path));
				postData = encoding.GetBytes(greet);
				length += postData.LongLength;

				// Same measure-and-rewind as the JSON multipart. The file size is added, and the
				// reader is left at position zero for the writing pass below.
				octet.Seek(0, SeekOrigin.Begin);
				length += octet.Seek(0, SeekOrigin.End);
				octet.Seek(0, SeekOrigin.Begin);
				postData = encoding.GetBytes("\r\n");
				length += postData.LongLength;
			}
		}
		postData = encoding.GetBytes(string.Format("--{0}--\r\n", boundary));
		length += postData.LongLength;

		HttpWebRequest req = CreateNewHttpRequest(url);
		req.Method = "POST";
		req.ContentType = string.Format("multipart/form-data; boundary=\"{0}\"", boundary);
		req.ContentLength = length;

		Stream stm = req.GetRequestStream();
		JALTAROTempFileBinaryWriter temp = null;
		try {
			// ヘッダ部を書く
			if (headerData != null)
			{
				stm.Write(headerData, 0, headerData.Length);
				if (temp != null) {
					temp.WriteRaw(headerData, 0, headerData.Length);
				}
			}

			// 添付品を書く
			if (octets.Count > 0)
			{
				byte[] buf = new byte[4096];
				int len = 0;

				// Writes attachments in the same enumeration order used for measuring, so the
				// bytes sent equal ContentLength.
				foreach (KeyValuePair<string, JALTAROBinaryReader> pair in octets)
				{
					JALTAROBinaryReader octet = pair.Value;
					string greet = String.Format("--{0}\r\nContent-Type: application/octet-stream\r\nContent-disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\n\r\n", boundary, pair.Key, Path.GetFileName(octet.Path));
					postData = encoding.GetBytes(greet);
					stm.Write(postData, 0, postData.Length);
					if (temp != null) {
						temp.WriteRaw(postData, 0, postData.Length);
					}

					while ((len = octet.ReadRaw(buf, 0, buf.Length)) != 0) {
						stm.Write(buf, 0, len);
						if (temp != null) {
							temp.WriteRaw(buf, 0, len);
						}
					}

					postData = encoding.GetBytes("\r\n");
					stm.Write(postData, 0, postData.Length);
					if (temp != null) {
						temp.WriteRaw(postData, 0, postData.Length);
					}
				}
			}

			// 締めを書く
			postData = encoding.GetBytes(string.Format("--{0}--\r\n", boundary));
			stm.Write(postData, 0, postData.Length);
			if (temp != null) {
				temp.WriteRaw(postData, 0, postData.Length);
			}
		} finally {
			if (temp != null) {
				temp.Flush();
				temp.Close();
			}
		}
		stm.Close();
		
		HttpAsync async = new HttpAsync(NextRequestSeqNo(), req, timeout);
		log(string.Format("URL[MULTI](#{0}) {1} path={2} size={3}", new object[]{async.SeqNo, url, (temp == null) ? string.Empty : temp.Path, length}));
		return async;
	}

	/// <summary>
	/// Make asynchronous MULTIPART HttpRequest.
	/// </summary>
	/// <param name="url"></param>
	/// <param name="p">Parameters; JALTAROBinaryReader values are sent as attachments.</param>
	/// <returns></returns>
	private static bool DoCreateHttpMultiPartAsync(string url, ref Dictionary<string, object> p, int timeout, RequestHandler handler)
	{
		// Asynchronous form multipart built through a temporary file, with the same split of p
		// into text parts and attachments as the synchronous version. Parameters are logged as
		// "<hidden>" unless DEBUG_MODE is on, because they may hold device identifiers.
		int seqNo = NextRequestSeqNo();
		dbg(string.Format("DoCreateHttpMultiPartAsync(#{0}) - Begin", seqNo));

		if (NetworkSettings.USE_LOG) {
			string parameter = "<hidden>";
			if (NetworkSettings.DEBUG_MODE) {
				parameter = Network.URLEncode(ref p);
			}
			log(string.Format("ASYNC REQUEST[MULTI](#{0}) : {1}?{2}", seqNo, url, parameter));
		}

		// バウンダリを作成
		string boundary = System.Guid.NewGuid().ToString().Replace("-", string.Empty);
		// 一時ファイル
		string temporaryPath = Path.Combine(TemporaryPath, Path.GetRandomFileName());
		JALTAROBinaryWriter temp = null;
		string charset = "utf-8";
		Encoding encoding = Encoding.GetEncoding(charset);
		bool success = true;
		try {
			dbg(string.Format("DoCreateHttpMultiPartAsync(#{0}) - 1", seqNo));
			// 一時ファイルを作る
			temp = new JALTAROFileBinaryWriter(temporaryPath, encoding, false, true);
			dbg(string.Format("DoCreateHttpMultiPartAsync(#{0}) - 2 path=", seqNo, temp.Path));
			byte[] postData;
			var octets = new Dictionary<string, JALTAROBinaryReader>();
			var contents = new Dictionary<string, object>();
			if (p != null && p.Count > 0)
			{
				foreach (KeyValuePair<string, object> pair in p)
				{
					JALTAROBinaryReader octet = pair.Value as JALTAROBinaryReader;
					if (octet != null)
					{
						octets[pair.Key] = octet;
					}
					else
					{
						contents[pair.Key] = pair.Value;
					}
				}
			}
			// ヘッダ部を作る
			if (contents.Count > 0)
			{
				foreach (KeyValuePair<string, object> pair in contents)
				{
					String greet = String.Format("--{0}\r\nContent-Type: text/plain; charset=\"{1}\"\r\nContent-disposition: form-data; name=\"{2}\"\r\n\r\n", boundary, charset, pair.Key);
					postData = encoding.GetBytes(greet);
					temp.WriteRaw(postData, 0, postData.Length);
					postData = encoding.GetBytes(ToSS(pair.Value));
					temp.WriteRaw(postData, 0, postData.Length);
					postData = encoding.GetBytes("\r\n");
					temp.WriteRaw(postData, 0, postData.Length);
				}
			}
			// 添付品を作る
			if (octets.Count > 0)
			{
				byte[] buf = new byte[4096];
				int len = 0;

				foreach (KeyValuePair<string, JALTAROBinaryReader> pair in octets)
				{
					JALTAROBinaryReader octet = pair.Value;
					string greet = String.Format("--{0}\r\nContent-Type: application/octet-stream\r\nContent-disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\n\r\n", boundary, pair.Key, Path.GetFileName(octet.Path));
					postData = encoding.GetBytes(greet);
					temp.WriteRaw(postData, 0, postData.Length);

					while ((len = octet.ReadRaw(buf, 0, buf.Length)) != 0)
					{
						temp.WriteRaw(buf, 0, len);
					}

					postData = encoding.GetBytes("\r\n");
					temp.WriteRaw(postData, 0, postData.Length);
				}
			}
			postData = encoding.GetBytes(string.Format("--{0}--\r\n", boundary));
			temp.WriteRaw(postData, 0, postData.Length);
		} catch (Exception e) {
			JALTAROLog.W("DoCreateHttpMultiPartAsync temporary request failed.", e);
			success = false;
			throw new Exception("temporary request failed", e);
		} finally {
			try {
				temp.Flush();
				temp.Close();
			} catch {
			}
			if (!success && temp != null) {
				try {
					if (File.Exists(temp.Path)) {
						File.Delete(temp.Path);
					}
				} catch {
				}
			}
		}

		bool deleteOnClose = true;
		// The body is now read back from the file just written. Length measurement and coroutine
		// start follow the same steps as the JSON async multipart.
		JALTAROBinaryReader data = new JALTAROFileBinaryReader(temporaryPath, encoding, deleteOnClose);
		long contentsLength = 0;
		try {
			data.Seek(0, SeekOrigin.Begin);
			contentsLength = data.Seek(0, SeekOrigin.End);
			data.Seek(0, SeekOrigin.Begin);
		} catch {
		}
		
		dbg(string.Format("DoCreateHttpMultiPartAsync(#{0}) - 3 contentsLength={1}", seqNo, contentsLength));

		HttpWebRequest req = CreateNewHttpRequest(url);
		req.Method = "POST";
		req.ContentType = string.Format("multipart/form-data; boundary=\"{0}\"", boundary);
		req.ContentLength = contentsLength;

		dbg(string.Format("DoCreateHttpMultiPartAsync(#{0}) - 4", seqNo));
		Coroutine coroutine = Network.Instance.StartCoroutine(CreatePostRequestStreamAsync(seqNo, req, timeout, data, handler));

		dbg(string.Format("DoCreateHttpMultiPartAsync(#{0}) - End : {1}", seqNo, coroutine));
		return true;
	}
#endregion
	//--------------------------------------------------------------

	//===========================================================================
	//Instance

	private static string mUniqueDeviceIdentifierCache = null;

	/// <summary>
	/// Used as a set: key and value are the same uppercased string. It holds every non-blank entry
	/// of SSL_ACCEPT_CERTS after trimming, and is matched against a certificate's hash or
	/// public-key hex string.
	/// </summary>
	private static readonly IDictionary<string, string> Certificates = new Dictionary<string, string>();
	
	/// <summary>
	/// Base instant for time(). Log timestamps are milliseconds counted from it, which keeps the
	/// numbers shorter than full tick counts.
	/// </summary>
	private static readonly DateTime _BASE_TIME = new DateTime(2014, 1, 1);

	/// <summary>
	/// Shared by every request builder through NextRequestSeqNo. It starts at zero, so the first
	/// request is number 1.
	/// </summary>
	static int mRequestSeqNoCounter = 0;

	private const string TEMP_DIR = "temp";
	private const UnityEngine.ThreadPriority ACTIVE_THREAD_PRIORITY = UnityEngine.ThreadPriority.High;

	/// <summary>
	/// Makes shutdown run once whether OnDestroy or OnApplicationQuit comes first.
	/// </summary>
	private bool isTerminating;

	public static INetworkConstants NetworkConstants { get; set; }
	public static NetworkInterface NetworkInterface { get; set; }
	public static Server Server { get; private set; }
	public static ServerCram ServerCram { get; private set; }
	public static PlaySessionManager PlaySessionManager { get; private set; }
	public static SocialManager SocialManager { get; private set; }
	public static NotificationManager NotificationManager { get; private set; }

	/// <summary>
	/// Set in AwakeSingleton to a "temp" folder under the platform temp path. The async multipart
	/// builders create their body files here.
	/// </summary>
	private static string TemporaryPath { get; set; }

	/// <summary>
	/// Milliseconds from the base instant to now in UTC. Adding 0.5 before the cast rounds to the
	/// nearest millisecond, so 1.4 becomes 1 and 1.6 becomes 2.
	/// </summary>
	private static long time()
	{
		return (long)((DateTime.Now.ToUniversalTime() - _BASE_TIME).TotalMilliseconds + 0.5);
	}
	
	
	/// <summary>
	/// for Android Logging.
	/// </summary>
	/// <param name="msg"></param>
	private static void log(string msg)
	{
		// Only logs when USE_LOG is on. Any exception while formatting or writing is swallowed so
		// logging can never abort a request.
		if (NetworkSettings.USE_LOG) {
			try {
				long dt = time();
				JALTAROLog.I(string.Format("@@@ Network({0}): {1}", dt, msg));
			} catch (Exception) {
			}
		}
	}
	
	/// <summary>
	/// for Android Logging.
	/// </summary>
	/// <param name="msg"></param>
	private static void dbg(string msg)
	{
		// Needs both USE_LOG and DEBUG_MODE, so the many step-by-step dbg calls cost only the
		// string formatting at their call sites when debugging is off.
		if (NetworkSettings.USE_LOG && NetworkSettings.DEBUG_MODE) {
			try {
				long dt = time();
				JALTAROLog.I(string.Format("@@@ Network({0}): {1}", dt, msg));
			} catch (Exception) {
			}
		}
	}
	
	private static void assert(bool exp, string msg)
	{
		if (NetworkSettings.DEBUG_MODE) {
			try {
				long dt = time();
			} catch (Exception) {
			}
		}
	}
	
	#region Network methods.
	
	/// <summary>
	/// CreateInstances this Network instance.
	/// </summary>
	/// <param name="parent"></param>
	/// <returns></returns>
	public static Network CreateInstance(GameObject parent)
	{
		// Creates a child GameObject named "Network" under parent with Util.CreateGameObject and
		// adds this component to it. Awake then runs through the singleton base.
		GameObject gameObject = Util.CreateGameObject("Network", parent);
		return gameObject.AddComponent<Network>();
	}
	
	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Startup sequence. First the pinned certificate strings are loaded. Then the validation
	/// callback is registered. The temporary folder from any earlier run is deleted recursively.
	/// Finally the timeouts are set and the companion components are added. Each failing
	/// certificate entry, the callback registration and the folder deletion are caught separately,
	/// so one failure does not stop the later steps.
	/// </summary>
	private void AwakeSingleton()
	{
		log("@@@ Network AwakeSingleton");

		// initialize certificate pins
		try {
			for (int c = 0; c < NetworkConstants.SSL_ACCEPT_CERTS.Length; ++c) {
				try {
					string cert = NetworkConstants.SSL_ACCEPT_CERTS[c];
					if (string.IsNullOrEmpty(cert)) {
						continue;
					}
					// Trimming CR, LF and spaces and uppercasing makes each pin match the
					// uppercase hex that the callback builds from the presented certificate. An
					// entry that is only whitespace is skipped.
					cert = cert.Trim(new char[]{'\r', '\n', ' '}).ToUpper();
					if (string.IsNullOrEmpty(cert)) {
						continue;
					}
					JALTAROLog.I(string.Format("Certificate#{0} = {1}", c + 1, cert));
					Certificates[cert] = cert;
				} catch {
				}
			}
		} catch {
		}
		
		// register to callback request.
		try {
			JALTAROLog.I("ServerCertificateValidationCallback 1: " + ServicePointManager.SecurityProtocol);
			// ServicePointManager's callback is process-wide, so this decides certificate
			// acceptance for every HttpWebRequest in the app, not only for this class. Term
			// removes it again.
			ServicePointManager.ServerCertificateValidationCallback += OnRemoteCertificateValidationCallback;
		} catch (Exception e) {
			JALTAROLog.I(@"ServerCertificateValidationCallback not resgistered.", e);
		}
		JALTAROLog.I("ServerCertificateValidationCallback 2");
		// temporaryファイルのクリア
		try {
			// Deleting the whole folder at startup removes body files that an earlier session left
			// behind. An error here is ignored, and TemporaryPath keeps the combined path either
			// way.
			TemporaryPath = Path.Combine(JALTAROUnity.getTempPath(), TEMP_DIR);
			if (Directory.Exists(TemporaryPath)) {
				Directory.Delete(TemporaryPath, true);
			}
		} catch {
		}
		// 通信タイムアウトのデフォルト設定を変更
		Server.Timeout = 5000;
		ServerCram.Timeout = 5000;

		//Server 作成
		Server         = this.gameObject.AddComponent<Server>();
		ServerCram     = this.gameObject.AddComponent<ServerCram>();
		SocialManager        = this.gameObject.AddComponent<SocialManager>();
		PlaySessionManager   = this.gameObject.AddComponent<PlaySessionManager>();
		NotificationManager  = this.gameObject.AddComponent<NotificationManager>();
	}

	/// <summary>
	/// Security 用Callback.
	/// </summary>
	/// <returns></returns>
	/// <param name="sender">Sender.</param>
	/// <param name="certificate">Certificate.</param>
	/// <param name="chain">Chain.</param>
	/// <param name="sslPolicyErrors">Ssl policy errors.</param>
	private bool OnRemoteCertificateValidationCallback(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
	{
		// A certificate with no policy errors is accepted at once. Otherwise it is accepted only
		// if its hash hex string or its public-key hex string, uppercased, is one of the pinned
		// entries. A null certificate with errors, or one matching no pin, is rejected.
		if (sslPolicyErrors == SslPolicyErrors.None) {
			return true;
		}
		if (certificate != null
			&& (Certificates.ContainsKey(certificate.GetCertHashString().ToUpper())
				|| Certificates.ContainsKey(certificate.GetPublicKeyString().ToUpper()))) {
			return true;
		}
		dbg("OnRemoteCertificateValidationCallback: REJECTED " + sslPolicyErrors);
		return false;
	}

	/// <summary>
	/// CreateInstances a child GameObject.
	/// </summary>
	/// <param name="name"></param>
	/// <returns></returns>
	private GameObject CreateGameObject(string name)
	{
		// Creates a child under this GameObject on the same layer, with local position zero, unit
		// scale and no rotation, so it starts exactly at the parent's origin.
		GameObject gameObject = new GameObject(name);
		gameObject.transform.parent = this.gameObject.transform;
		gameObject.layer = this.gameObject.layer;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localRotation = Quaternion.identity;
		return gameObject;
	}

	protected override void OnDestroy()
	{
		// The flag check lets whichever of OnDestroy and OnApplicationQuit comes first run Term.
		// The second one just returns.
		JALTAROLog.I("[TERM]@@@ Network OnDestroy: " + isTerminating);
		if (isTerminating) {
			return;
		}
		isTerminating = true;
		Term();
		base.OnDestroy();
	}

	public void OnApplicationQuit()
	{
		JALTAROLog.I("[TERM]@@@ Network OnApplicationQuit: " + isTerminating);
		if (isTerminating) {
			return;
		}
		// The flag is set before SendMessage on purpose. SendMessage also calls this same method
		// on this component, and that nested call must return at once instead of recursing.
		isTerminating = true;
		SendMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver);
		Term();
	}

	public void Term()
	{
		JALTAROLog.I("[TERM]@@@ Network Term");
		// Security 用Callback解除
		ServicePointManager.ServerCertificateValidationCallback -= OnRemoteCertificateValidationCallback;
	}

	private void OnApplicationPause(bool pauseStatus)
	{
	}
	
	#endregion network

	/// <summary>
	/// Asks the platform for the country code on each read. A thrown exception, an empty result, or
	/// "unknown" in any letter case falls back to NetworkConstants.COUNTRY_CODE.
	/// </summary>
	public string COUNTRY_CODE
	{
		get
		{
			string countryCode = null;
			try {
				countryCode = JALTAROUnity.getCountryCode();
			} catch {
				countryCode = null;
			}
			if (string.IsNullOrEmpty(countryCode) || 0 == string.Compare(@"unknown", countryCode, System.StringComparison.OrdinalIgnoreCase)) {
				countryCode = NetworkConstants.COUNTRY_CODE;
			}
			return countryCode;
		}
	}

	public string NETWORK_SALT
	{
		get
		{
			return NetworkConstants.NETWORK_SALT;
		}
	}

	/// <value>The name of the app.</value>
	public string AppName
	{
		get
		{
			return NetworkConstants.APPNAME;
		}
	}

	/// <value>The name of the app.</value>
	public string SupportPageApp
	{
		get
		{
			return NetworkConstants.SUPPORT_PAGE_APP;
		}
	}

	public string AppBase_URL
	{
		get
		{
			return NetworkConstants.AppBase_URL;
		}
	}

	public string ClientData_URL
	{
		get
		{
			return NetworkConstants.ClientData_URL;
		}
	}

	public string Social_URL
	{
		get
		{
			return NetworkConstants.Social_URL;
		}
	}

	/// <summary>
	/// URL for Nickname service.
	/// </summary>
	public string NICKNAME_URL
	{
		get
		{
			return NetworkConstants.NICKNAME_URL;
		}
	}

	/// <summary>
	/// BIJIN TARGET.
	/// </summary>
	public string BIJIN_URL
	{
		get
		{
			return NetworkConstants.BIJIN_URL;
		}
	}

	public string RANKING_URL
	{
		get
		{
			return NetworkConstants.RANKING_URL;
		}
	}

	/// <summary>
	/// CRAM main URL.
	/// </summary>
	public string CRAM_URL
	{
		get
		{
			return NetworkConstants.CRAM_URL;
		}
	}

	/// <summary>
	/// CRAM 2nd URL.
	/// </summary>
	public string CRAM_URL_2
	{
		get
		{
			return NetworkConstants.CRAM_URL_2;
		}
	}

	/// <summary>
	/// CRAM DAU URL.
	/// </summary>
	public string CRAM_DAU_URL
	{
		get
		{
			return NetworkConstants.CRAM_DAU_URL;
		}
	}

	/// <summary>
	/// A host name of campaign service page.
	/// </summary>
	public string Campaign_URL
	{
		get
		{
			return NetworkConstants.Campaign_URL;
		}
	}

	/// <summary>
	/// A host name of help service page.
	/// </summary>
	public string Help_URL
	{
		get
		{
			return NetworkConstants.HELP_URL;
		}
	}

	public string MoreGames_URL
	{
		get
		{
			return NetworkConstants.MoreGames_URL;
		}
	}

	public string Store_URL
	{
		get
		{
			return NetworkConstants.STORE_URL;
		}
	}

	public string Reward_URL
	{
		get
		{
			return NetworkConstants.Reward_URL;
		}
	}

	/// <summary>
	/// 引越し画面
	/// </summary>
	/// <value>The transfer base URL.</value>
	public string TransferBase_URL
	{
		get
		{
			return NetworkConstants.TransferBase_URL;
		}
	}
	public string CDNServer_EdgeHostName
	{
		get
		{
			string edgeHostName = NetworkConstants.CDNServer_EdgeHostName;
			return edgeHostName;
		}
	}
	public string CDNServer_OriginHostName
	{
		get
		{
			string originHostName = "asset-origin.example";
			return originHostName;
		}
	}
	/// <summary>
	/// Builds an https base with a trailing slash from the edge host name, so asset paths can be
	/// appended directly.
	/// </summary>
	public string CDNServer_AssetBaseURL
	{
		get
		{
			string edgeHostName = CDNServer_EdgeHostName;
			return  string.Format("https://{0}/",edgeHostName);
		}
	}
	/// <summary>
	/// EULAのURL
	/// </summary>
	/// <value>The EUL a_ UR.</value>
	public string EULA_URL
	{
		get
		{
			return NetworkConstants.EULA_URL;
		}
	}
	
	public string HEADER_PREFIX
	{
		get
		{
			return NetworkConstants.HEADER_PREFIX;
		}
	}

	/// <summary>
	/// プライバシーポリシー
	/// </summary>
	/// <value>The tos UR.</value>
	public string PRIVACYPOLICY_URL
	{
		get
		{
			return NetworkConstants.PRIVACTPOLICY_URL;
		}
	}

	/// <summary>
	/// Points at a page bundled in the Android package's assets, so the help manual loads without
	/// network access.
	/// </summary>
	public string Help_FileURL
	{
		get
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("file:///android_asset/");
			sb.Append("help_manual.html");
			return sb.ToString();
		}
	}

	/// <summary>
	/// Specified Commercial 遷移用ローカルアセットのURl取得.
	/// </summary>
	/// <returns>The specified comercial_ file UR.</returns>
	public string SpecifiedCommercial_FileURL
	{
		get
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("file:///android_asset/");
			sb.Append("specifiedcommercial_android.html");
			return sb.ToString();
		}
	}

	public string AppCode
	{
		get
		{
			return "sd";
		}
	}

	public string AppVer
	{
		get
		{
			return Def.AppVersionStr;
		}
	}
	
	public string SrvVer
	{
		get
		{
			return Def.SrvVersionStr;
		}
	}
	
	public string DatVer
	{
		get
		{
			return Def.VersionStr;
		}
	}

	public string HiveId
	{
		get
		{
			// ToSS turns the player's value into text, and null into an empty string. A missing
			// NetworkInterface or Player also gives an empty string.
			return (NetworkInterface != null) && (NetworkInterface.Player != null) ? ToSS(NetworkInterface.Player.HiveId) : string.Empty;
		}
	}

	public string InitialHiveId
	{
		get
		{
			return (NetworkInterface != null) && (NetworkInterface.Player != null) ? ToSS(NetworkInterface.Player.InitialHiveId) : string.Empty;
		}
	}

	/// <summary>
	/// HiveIdの有無をBOOLで返します.
	/// </summary>
	/// <returns><c>true</c>, if hive identifier was checked, <c>false</c> otherwise.</returns>
	/// <param name="_hiveId">Hive identifier.</param>
	public static bool CheckHiveId(string _hiveId)
	{
		// Only null, empty and exactly "0" count as no id. Values such as "00" or " 0" are treated
		// as present.
		if (string.IsNullOrEmpty(_hiveId)) {
			return false;
		}

		if (_hiveId.CompareTo("0") == 0) {
			return false;
		}
		return true;
	}

	public string UUID
	{
		get
		{
			return (NetworkInterface != null) && (NetworkInterface.Player != null) ? ToSS(NetworkInterface.Player.UUID) : string.Empty;
		}
	}
	
	public string NickName
	{
		get
		{
			return (NetworkInterface != null) && (NetworkInterface.Player != null) ? ToSS(NetworkInterface.Player.NickName) : string.Empty;
		}
	}
	
	public int Level
	{
		get
		{
			return (NetworkInterface != null) && (NetworkInterface.Player != null) ? NetworkInterface.Player.Level : 0;
		}
	}
	
	public int MasterCurrency
	{
		get
		{
			return (NetworkInterface != null) && (NetworkInterface.Player != null) ? NetworkInterface.Player.MasterCurrency : 0;
		}
	}
	
	public int SecondaryCurrency
	{
		get
		{
			return (NetworkInterface != null) && (NetworkInterface.Player != null) ? NetworkInterface.Player.SecondaryCurrency : 0;
		}
	}
	
	public int Experience
	{
		get
		{
			return (NetworkInterface != null) && (NetworkInterface.Player != null) ? NetworkInterface.Player.Experience : 0;
		}
	}

	public string Fbid
	{
		get
		{
			return (NetworkInterface != null) && (NetworkInterface.Options != null) ? ToSS(NetworkInterface.Options.Fbid) : string.Empty;
		}
	}
	
	public string Gcid
	{
		get
		{
			return (NetworkInterface != null) && (NetworkInterface.Options != null) ? ToSS(NetworkInterface.Options.Gcid) : string.Empty;
		}
	}
	
	public string Gpid
	{
		get
		{
			return (NetworkInterface != null) && (NetworkInterface.Options != null) ? ToSS(NetworkInterface.Options.Gpid) : string.Empty;
		}
	}
	
	public string Twid
	{
		get
		{
			return (NetworkInterface != null) && (NetworkInterface.Options != null) ? ToSS(NetworkInterface.Options.Twid) : string.Empty;
		}
	}
	
	public string Gpgsid
	{
		get
		{
			return (NetworkInterface != null) && (NetworkInterface.Options != null) ? ToSS(NetworkInterface.Options.Gpgsid) : string.Empty;
		}
	}

	public string Gender
	{
		get
		{
			return (NetworkInterface != null) && (NetworkInterface.Options != null) ? ToSS(NetworkInterface.Options.Gender) : string.Empty;
		}
	}

	public string UserSegment
	{
		get
		{
			// Falls back to "1" when the profile is missing or its useg value is null or converts
			// to an empty string.
			return (NetworkInterface != null) && (NetworkInterface.NetworkProfile != null) ? ToASS(NetworkInterface.NetworkProfile.useg, "1") : "1";
		}
	}

	/// <summary>
	/// Returns the next request sequence number.
	/// </summary>
	/// <returns></returns>
	public static int NextRequestSeqNo()
	{
		// Pre-increment, so numbers start at 1 and rise by one per call. Several callers take a
		// number before their request exists, so numbers can be skipped in the logs.
		++mRequestSeqNoCounter;
		return mRequestSeqNoCounter;
	}
	
	/// <returns></returns>
	/// <param name="_obj"></param>
	public static string ToSS(object _obj)
	{
		// Null becomes an empty string. Any other object becomes its ToString result, for example
		// 42 becomes "42".
		return _obj == null ? string.Empty : _obj.ToString();
	}
	
	/// <returns></returns>
	/// <param name="_obj"></param>
	/// <param name="_alt"></param>
	public static string ToASS(object _obj, string _alt)
	{
		// Returns _alt when the value is null or its text is empty. ToASS(null, "1") and ToASS("",
		// "1") both give "1", and ToASS(3, "1") gives "3".
		return string.IsNullOrEmpty(ToSS(_obj)) ? _alt : _obj.ToString();
	}

	/// <summary>
	/// URL EiNeird 文字列にエンコードする(key=val&key=val)
	/// </summary>
	/// <returns>UR Leeincariable.</returns>
	/// <param name="p">Parameter.</param>
	public static string URLEncode(ref Dictionary<string, object> p)
	{
		// Joins the pairs as key=value with '&', in dictionary enumeration order. Both sides are
		// escaped with EscapeDataString, then "%20" is turned into '+'. For example, {"a b":
		// "x&y"} becomes "a+b=x%26y". A real '+' is escaped to %2B, so it stays distinct from a
		// space. A null or empty dictionary gives an empty string, which the GET and HEAD builders
		// take to mean no query.
		if (p == null)
		{
			return string.Empty;
		}
		StringBuilder sb = new StringBuilder();
		if (p.Count > 0)
		{
			int i = 0;
			foreach (KeyValuePair<string, object> pair in p)
			{
				if (i > 0)
				{
					sb.Append('&');
				}
				sb.Append(Uri.EscapeDataString(pair.Key).Replace("%20", "+"));
				sb.Append('=');
				sb.Append(Uri.EscapeDataString(ToSS(pair.Value)).Replace("%20", "+"));
				++i;
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// 文字列をURLにデコードする
	/// </summary>
	/// <returns>The decode.</returns>
	/// <param name="p">P.</param>
	/// <param name="url">URL.</param>
	public static int URLDecode(ref Dictionary<string, object> p, string url)
	{
		// Reads everything after the first '?', or the whole string when there is none, because
		// IndexOf gives -1 and adding 1 gives 0. '+' is restored to a space before unescaping. A
		// field without '=', or starting with '=', becomes a key with an empty value. For example,
		// "x?a=1&b&=c" stores a="1", b="" and "=c"="", and returns 3. Repeated keys overwrite
		// earlier ones but are still counted.
		if (string.IsNullOrEmpty(url)) {
			return 0;
		}
		int getCount = 0;

		string queryString = url.Substring(url.IndexOf('?') + 1);
		foreach (string field in queryString.Split(new char[]{'&'}, StringSplitOptions.None)) {
			if (string.IsNullOrEmpty(field)) {
				continue;
			}
			int separatorIndex = field.IndexOf('=');
			string key = string.Empty;
			string value = string.Empty;
			if (separatorIndex > 0) {
				key = Uri.UnescapeDataString(field.Substring(0, separatorIndex).Replace("+", "%20"));
				value = Uri.UnescapeDataString(field.Substring(separatorIndex + 1).Replace("+", "%20"));
			} else {
				key = Uri.UnescapeDataString(field.Replace("+", "%20"));
				value = string.Empty;
			}
			if (string.IsNullOrEmpty(key)) {
				continue;
			}
			p[key] = value;
			++getCount;
		}
		return getCount;
	}
	
	/// <summary>
	/// int32 value for Http request timeout in milliseconds.
	/// </summary>
	public static int Timeout {
		// Applied to each new request only when above zero. Zero or a negative value leaves
		// HttpWebRequest's own defaults. IOTimeout does the same for ReadWriteTimeout.
		get;
		set;
	}
	public static int IOTimeout {
		get;
		set;
	}

	/// <summary>
	/// Make a HttpWebRequest.
	/// </summary>
	/// <returns>The new http request.</returns>
	/// <param name="url">の文字列.</param>
	private static HttpWebRequest CreateNewHttpRequest(string url)
	{
		// Returns null instead of throwing when the URL cannot be turned into an HttpWebRequest,
		// for example when it is malformed. The failure is logged as a warning.
		HttpWebRequest req = null;
		try {
			req = (HttpWebRequest)WebRequest.Create(url);
			req.KeepAlive = true;
			// Timeout
			if (Timeout > 0) {
				req.Timeout = Timeout;
			}
			if (IOTimeout > 0) {
				req.ReadWriteTimeout = IOTimeout;
			}
		} catch (Exception e) {
			JALTAROLog.W("@@@CreateNewHttpRequest failed.", e);
			req = null;
		}
		return req;
	}
	
	/// <summary>
	/// Request の待ち時間
	/// </summary>
	private static int GetRequestWaitTimeMillis()
	{
		// The coroutine blocks the main thread for at most this many milliseconds per frame while
		// waiting for the request-stream callback.
		return 10;
	}
	/// <summary>
	/// Create request stream holding for POST.
	/// </summary>
	/// <param name="seqNo"></param>
	/// <param name="req"></param>
	/// <param name="timeout"></param>
	/// <param name="postData"></param>
	/// <param name="handler"></param>
	/// <returns></returns>
	private static IEnumerator CreatePostRequestStreamAsync(int seqNo, HttpWebRequest req, int timeout, byte[] postData, RequestHandler handler)
	{
		// Wraps the byte array in a memory reader so in-memory bodies and temporary-file bodies
		// both go through the same reader-based streaming.
		return CreatePostRequestStreamAsync(seqNo, req, timeout, new JALTAROMemoryBinaryReader(postData), handler);
	}
	
	/// <summary>
	/// State object passed through BeginGetRequestStream to the callback. Sync is the event the
	/// callback sets when it has finished, whether it succeeded or failed.
	/// </summary>
	private class RequestAsync {
		public ManualResetEvent Sync { get; set; }
		public int SeqNo { get; set; }
		public HttpWebRequest Request { get; set; }
		public JALTAROBinaryReader RequestData { get; set; }
		public bool IsPost { get { return RequestData != null; } }
	}

	/// <summary>
	/// POST延胴のリクエストストリームに非同期書き込み用
	/// </summary>
	/// <param name="req"></param>
	/// <returns></returns>
	private static IEnumerator CreatePostRequestStreamAsync(int seqNo, HttpWebRequest req, int timeout, JALTAROBinaryReader postData, RequestHandler handler)
	{
		// Starts an asynchronous request-stream open, then polls the event once per frame with a
		// 10 ms wait. The wait limit in seconds is twice timeout, so 5000 ms allows 10 s, and a
		// timeout of 0 gives up on the first frame the event is not yet set. On expiry, handler
		// receives an error-flagged HttpAsync and the coroutine ends. The callback may still run
		// later and write the body.
		dbg(string.Format("CreatePostRequestStreamAsync(#{0}) - th={1} Begin",
							seqNo,
							System.Threading.Thread.CurrentThread.GetHashCode().ToString()));

		RequestAsync reqAsync = new RequestAsync();
		reqAsync.Sync = new ManualResetEvent(false);
		reqAsync.SeqNo   = seqNo;
		reqAsync.Request = req;
		reqAsync.RequestData = postData;

		dbg(string.Format("CreatePostRequestStreamAsync(#{0}) - 1 : sync start", seqNo));
		reqAsync.Sync.Reset();

		dbg(string.Format("CreatePostRequestStreamAsync(#{0}) - 2 : send post data", seqNo));
		req.BeginGetRequestStream (new AsyncCallback(GetPostRequestStreamCallback), reqAsync);
		
		float _start = Time.realtimeSinceStartup;
		float REQ_TIMEOUT = (timeout / 1000f) * 2f;	//2 times
		while (!reqAsync.Sync.WaitOne(GetRequestWaitTimeMillis())) {
			float span_time = Time.realtimeSinceStartup - _start;
			//応答不能となるとHttpAsync.Resultでは解放処理できないので、Networkクラスの管理下で解放処理する
			if (span_time > REQ_TIMEOUT) {
				HttpAsync httpAsync = new HttpAsync(seqNo, req, timeout, true);	//Error = true
				if (handler != null) {
					handler(httpAsync);
				}
				yield break;
			}
			yield return null;	//次のフレームまで待機
		}
		// Reaching here only means the callback finished. Write errors are logged there and not
		// passed on, so handler gets a normal HttpAsync even if the body was not fully sent.
		dbg(string.Format("CreatePostRequestStreamAsync(#{0}) - 3 : get response data", seqNo));
		
		HttpAsync async = new HttpAsync(seqNo, req, timeout);
		dbg(string.Format("URL[POST](#{0}) {1} len={2}", async.SeqNo, req.RequestUri.ToString(), req.ContentLength));
		
		dbg(string.Format("CreatePostRequestStreamAsync(#{0}) - 4", seqNo));
		if (handler != null) {
			handler(async);
		}
		dbg(string.Format("CreatePostRequestStreamAsync(#{0}) - th={1} End",
							seqNo,
							System.Threading.Thread.CurrentThread.GetHashCode().ToString()));

		yield break;
	}
	
	/// <param name="asyncResult"></param>
	private static void GetPostRequestStreamCallback(IAsyncResult asyncResult)
	{
		// Runs on a background thread, not Unity's main thread, so only thread-independent work
		// happens here. The body is copied from the reader into the request stream in 4096-byte
		// chunks until ReadRaw returns 0.
		RequestAsync reqAsync = asyncResult.AsyncState as RequestAsync;
		assert(reqAsync == null, "FATAL GetPostRequestStreamCallback reqAsync is nothing!!");
		ManualResetEvent sync = reqAsync.Sync;
		int seqNo = reqAsync.SeqNo;

		dbg(string.Format("GetRequestStreamCallback(#{0}) - th={1} Begin",
							seqNo,
							System.Threading.Thread.CurrentThread.GetHashCode().ToString()));

		JALTAROBinaryReader postData = null;
		Stream stm = null;
		JALTAROBinaryWriter tempPostData = null;
		try {
			HttpWebRequest req = reqAsync.Request;
			postData = reqAsync.RequestData;

			dbg(string.Format("GetPostRequestStreamCallback(#{0}) - 1", seqNo));
			stm = req.EndGetRequestStream (asyncResult);
			tempPostData = Debug_PostDataInit();

			dbg(string.Format("GetPostRequestStreamCallback(#{0}) - 2", seqNo));
			if (postData != null) {
				byte[] buf = new byte[4096];
				int l = 0;
				int i = 0;
				while ((l = postData.ReadRaw(buf, 0, buf.Length)) != 0) {
					stm.Write(buf, 0, l);
					Debug_PostDataOut(tempPostData, buf, l);
					dbg(string.Format("GetRequestStreamCallback(#{0}) - 3-{1} : thunk {2} bytes write", seqNo, i, l));
					++i;
				}
			}
		} catch (Exception e) {
			JALTAROLog.W("GetRequestStreamCallback failed.", e);
		} finally {
			// Cleanup order: close the request stream, then the body reader (which, for
			// temporary-file bodies, ends that file's use), and only then set the event. Setting
			// it last means the coroutine never continues while the reader or stream is still
			// open. It is set even after a failure, so the coroutine never waits until its timeout
			// for a callback that already ended.
			Debug_PostDataTerm(tempPostData);
			tempPostData = null;
			dbg(string.Format("GetPostRequestStreamCallback(#{0}) - 4", seqNo));
			if (stm != null) {
				try {stm.Close();} catch {}
				stm = null;
			}
			dbg(string.Format("GetPostRequestStreamCallback(#{0}) - 5", seqNo));
			if (postData != null) {
				try {postData.Close();} catch {}
				postData = null;
			}
			dbg(string.Format("GetPostRequestStreamCallback(#{0}) - 6", seqNo));
			sync.Set();	//待受終了
			dbg(string.Format("GetRequestStreamCallback(#{0}) - th={1} End",
								seqNo,
								System.Threading.Thread.CurrentThread.GetHashCode().ToString()));
		}
	}
	
	/// <returns></returns>
	private static JALTAROBinaryWriter Debug_PostDataInit()
	{
		return null;
	}
	
	/// <param name="temp"></param>
	/// <param name="data"></param>
	/// <param name="length"></param>
	private static void Debug_PostDataOut(JALTAROBinaryWriter temp, byte[] data, int length = 0)
	{
	}
	
	/// <param name="temp"></param>
	private static void Debug_PostDataTerm(JALTAROBinaryWriter temp)
	{
	}
	
	// These methods are wrapper method for making HTTP request.
	
	/// <summary>
	/// Make HEAD HttpRequest with response.
	/// </summary>
	/// <param name="url"></param>
	/// <param name="p"></param>
	/// <param name="timeout"></param>
	/// <returns></returns>
	public static HttpAsync CreateHttpHead(string url, ref Dictionary<string, object> p, int timeout, bool a_useJson=false, bool a_encryption=false)
	{
		dbg("CreateHttpHead - Begin");
		HttpAsync async;
		if (a_useJson) {
			async = DoCreateHttpGetJson(url, ref p, timeout, a_encryption);
		} else {
			async = DoCreateHttpHead(url, ref p, timeout);
		}
		dbg("CreateHttpHead - End");
		return async;
	}
	
	/// <summary>
	/// Make GET HttpRequest with response.
	/// </summary>
	/// <param name="url"></param>
	/// <param name="parameter"></param>
	/// <param name="timeout"></param>
	/// <returns></returns>
	public static HttpAsync CreateHttpGet(string url, ref Dictionary<string, object> parameter, int timeout, bool a_useJson=false, bool a_encryption=false)
	{
		dbg("CreateHttpGet - Begin");
		HttpAsync async;
		if (a_useJson) {
			async = DoCreateHttpGetJson(url, ref parameter, timeout, a_encryption);
		} else {
			async = DoCreateHttpGet(url, ref parameter, timeout);
		}
		dbg("CreateHttpGet - End");
		return async;
	}
	
	/// <summary>
	/// Make asynchronous GET HttpRequest with response.
	/// </summary>
	/// <param name="url"></param>
	/// <param name="parameter"></param>
	/// <param name="timeout"></param>
	/// <param name="didEndEvent"></param>
	/// <returns></returns>
	public static void ConnectHttpGetAsync(string url, ref Dictionary<string, object> parameter, int timeout, RequestHandler didEndEvent, bool isReadBytes=true)
	{
		// Adapts the RequestHandler to the Action form used by the GET coroutine. didEndEvent
		// receives null when the request could not be created.
		DoCreateHttpGetAsync(url, ref parameter, timeout, delegate(HttpAsync res) {
			didEndEvent(res);
		}, isReadBytes);
	}
	
	/// <summary>
	/// Make POST HttpRequest with response.
	/// </summary>
	/// <param name="url"></param>
	/// <param name="p"></param>
	/// <param name="timeout"></param>
	/// <returns></returns>
	public static HttpAsync CreateHttpPost(string url, ref Dictionary<string, object> p, int timeout, bool a_useJson=false, bool a_encryption=false)
	{
		// The form branch writes the body synchronously on the calling thread and returns the
		// HttpAsync without fetching a response.
		dbg("CreateHttpPost - Begin");
		HttpAsync async;
		if (a_useJson)
		{
			async = DoCreateHttpPostJson(url, ref p, timeout, a_encryption);
		}
		else
		{
			async = DoCreateHttpPost(url, ref p, timeout);
		}
		dbg("CreateHttpPost - End");
		return async;
	}
	
	/// <summary>
	/// Make asynchronous POST HttpRequest with response.
	/// </summary>
	/// <param name="url"></param>
	/// <param name="p"></param>
	/// <param name="timeout"></param>
	/// <param name="handler"></param>
	/// <returns></returns>
	public static bool CreateHttpPostAsync(string url, ref Dictionary<string, object> p, int timeout, RequestHandler handler, bool a_useJson=false, bool a_encryption=false)
	{
		// Any exception from building the request, such as a temporary-file failure or a URL that
		// yields no request, is caught and logged with the URL, and false is returned. In that
		// case handler is never called.
		dbg("CreateHttpPostAsync - Begin");
		bool b = false;
		try {
			if (a_useJson) {
				b = DoCreateHttpPostAsyncJson(url, ref p, timeout, handler, a_encryption);
			} else {
				b = DoCreateHttpPostAsync(url, ref p, timeout, handler);
			}
		} catch {
			JALTAROLog.W("CreateHttpPostAsync failed: " + url);
			b = false;
		}
		dbg("CreateHttpPostAsync - End => " + b);
		return b;
	}
	
	/// <summary>
	/// Make MULTIPART HttpRequest with response.
	/// </summary>
	/// <param name="url"></param>
	/// <param name="p"></param>
	/// <param name="timeout"></param>
	/// <returns></returns>
	public static HttpAsync CreateHttpMultiPart(string url, ref Dictionary<string, object> p, int timeout, bool a_useJson=false, bool a_encryption=false)
	{
		dbg("CreateHttpMultiPart - Begin");
		HttpAsync async;
		if (a_useJson) {
			async = DoCreateHttpMultiPartJson(url, ref p, timeout, a_encryption);
		} else {
			// The form branch returns after the whole body has been written on the calling thread.
			// Exceptions from opening or writing the stream reach the caller.
			async = DoCreateHttpMultiPart(url, ref p, timeout);
		}
		dbg("CreateHttpMultiPart - End");
		return async;
	}
	
	/// <summary>
	/// Make asynchronous MULTIPART HttpRequest with response.
	/// </summary>
	/// <param name="url"></param>
	/// <param name="p"></param>
	/// <param name="timeout"></param>
	/// <param name="handler"></param>
	/// <returns></returns>
	public static bool CreateHttpMultiPartAsync(string url, ref Dictionary<string, object> p, int timeout, RequestHandler handler, bool a_useJson=false, bool a_encryption=false)
	{
		// Same catch-all as the async POST wrapper: a build failure returns false and handler is
		// not called. A true result means only that the coroutine started.
		dbg("CreateHttpMultiPartAsync - Begin");
		bool b = false;
		try {
			if (a_useJson) {
				b = DoCreateHttpMultiPartAsyncJson(url, ref p, timeout, handler, a_encryption);
			} else {
				b = DoCreateHttpMultiPartAsync(url, ref p, timeout, handler);
			}
		} catch {
			JALTAROLog.W("CreateHttpMultiPartAsync failed: " + url);
			b = false;
		}
		dbg("CreateHttpMultiPartAsync - End => " + b);
		return b;
	}
}
