// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm, fetching http(s) and file:// URLs for real in the background.

namespace UnityEngine
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Net;
	using System.Net.Http;
	using System.Text;
	using System.Threading.Tasks;

	public class WWWForm
	{
		readonly List<KeyValuePair<string, byte[]>> mFields = new List<KeyValuePair<string, byte[]>>();
		public void AddField(string fieldName, string value) { mFields.Add(new KeyValuePair<string, byte[]>(fieldName, Encoding.UTF8.GetBytes(value ?? ""))); }
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, byte[]> f in mFields) {
					if (sb.Length > 0) sb.Append('&');
					sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(Encoding.UTF8.GetString(f.Value)));
				}
				return Encoding.ASCII.GetBytes(sb.ToString());
			}
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		static HttpClient sClient;
		static HttpClient Client
		{
			get
			{
				if (sClient == null) {
					HttpClientHandler h = new HttpClientHandler();
					// only the local content server (self-signed certificate) is trusted without a valid certificate
					h.ServerCertificateCustomValidationCallback = (req, cert, chain, errors) =>
						errors == System.Net.Security.SslPolicyErrors.None || IsLoopback(req.RequestUri);
					sClient = new HttpClient(h);
				}
				return sClient;
			}
		}
		static bool IsLoopback(Uri u) { return u != null && (u.Host == "127.0.0.1" || u.Host == "localhost" || u.Host == "[::1]"); }

		readonly string mUrl;
		volatile bool mDone;
		byte[] mBytes = new byte[0];
		string mError;
		Dictionary<string, string> mHeaders = new Dictionary<string, string>();
		Texture2D mTexture;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			mUrl = url;
			Task.Run(() => Fetch(postData, headers));
		}

		async Task Fetch(byte[] post, Dictionary<string, string> headers)
		{
			try {
				Uri u = new Uri(mUrl);
				if (u.Scheme == "file") {
					mBytes = File.ReadAllBytes(u.LocalPath);
					return;
				}
				if (u.Scheme != "http" && u.Scheme != "https") { mError = "Unsupported URL"; return; }
				HttpRequestMessage req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, u);
				if (post != null) req.Content = new ByteArrayContent(post);
				if (headers != null)
					foreach (KeyValuePair<string, string> kv in headers)
						if (!req.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && req.Content != null) {
							req.Content.Headers.Remove(kv.Key);
							req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
						}
				using (HttpResponseMessage res = await Client.SendAsync(req)) {
					mBytes = await res.Content.ReadAsByteArrayAsync();
					Dictionary<string, string> h = new Dictionary<string, string>();
					h["STATUS"] = "HTTP/" + res.Version + " " + (int)res.StatusCode + " " + res.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> kv in res.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
					foreach (KeyValuePair<string, IEnumerable<string>> kv in res.Content.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
					mHeaders = h;
					if (!res.IsSuccessStatusCode) mError = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			} catch (Exception e) {
				mError = e.GetBaseException().Message;
			} finally {
				mDone = true;
			}
		}

		public override bool keepWaiting { get { return !mDone; } }
		public bool isDone { get { return mDone; } }
		/// <summary>
		/// Progress goes straight from 0 to 1 when the fetch ends, unlike Unity, which reports the
		/// fraction downloaded so far.
		/// </summary>
		public float progress { get { return mDone ? 1f : 0f; } }
		public string url { get { return mUrl; } }
		public string error { get { return mDone ? mError : null; } }
		public byte[] bytes { get { return mDone ? mBytes : new byte[0]; } }
		public string text { get { return mDone ? Encoding.UTF8.GetString(mBytes) : ""; } }
		public Dictionary<string, string> responseHeaders { get { return mDone ? mHeaders : new Dictionary<string, string>(); } }
		public Texture2D texture
		{
			get
			{
				// Made once and kept, so a read before the fetch ends leaves a blank 2x2 texture
				// for good; Unity allocates a new Texture2D on each read.
				if (mTexture == null) { mTexture = new Texture2D(2, 2); if (mDone) mTexture.LoadImage(mBytes); }
				return mTexture;
			}
		}
		public AudioClip audioClip { get { return GetAudioClip(); } }
		/// <summary>
		/// No audio is decoded: the clip is empty, named from the URL's file name, whereas Unity
		/// builds it from the downloaded data.
		/// </summary>
		public AudioClip GetAudioClip() { AudioClip c = new AudioClip(); c.name = Path.GetFileNameWithoutExtension(mUrl); return c; }
		public AudioClip GetAudioClipCompressed() { return GetAudioClip(); }
		public AssetBundle assetBundle { get { return mDone ? AssetBundle.LoadFromMemory(mBytes) : null; } }
		/// <summary>
		/// Does nothing, so a fetch in flight runs on; Unity's Dispose aborts a download in
		/// progress.
		/// </summary>
		public void Dispose() { }

	}
}
